/*
 * Checks numeric text box input against a ParaValue range. The int, float and double overloads
 * each parse the text and reject it if parsing throws or the value falls outside the inclusive Min
 * to Max range. On rejection they show a message, put the default value back in the box, select it
 * and return false. On success the parsed number is returned through the out value. A null TextBox
 * returns false with no message.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OBDATEC
{
    /// <summary>
    /// Holds a default value and inclusive lower and upper bounds. Nothing checks that MinValue is
    /// no more than MaxValue or that DefaultValue lies between them.
    /// </summary>
    public class ParaValue<T>
    {
        public T DefaultValue
        {
            get;
            set;
        }

        public T MinValue
        {
            get;
            set;
        }

        public T MaxValue
        {
            get;
            set;
        }
    }

    public class ParaOuput
    {
        /// <summary>
        /// 整数参数校验
        /// </summary>
        public static bool ParaValidate(TextBox msgInput, ParaValue<int> para, out int value)
        {
            value = 0;
            if (msgInput == null)
                return false;
            int nValue = 0;
            try
            {
                // Convert.ToInt32 throws on empty text, non-numeric text, or a value outside the
                // Int32 range, and all of these land in the catch.
                nValue = Convert.ToInt32(msgInput.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("参数输入不合法，请重新输入");
                msgInput.Text = para.DefaultValue.ToString();
                msgInput.SelectAll();
                return false;
            }


            // Bounds are inclusive: with Min 1 and Max 10, 10 is accepted and 11 is rejected.
            if ((nValue > para.MaxValue) || (nValue < para.MinValue))
            {
                MessageBox.Show("参数输入不合法，请重新输入");
                msgInput.Text = para.DefaultValue.ToString();
                msgInput.SelectAll();
                return false;
            }
            value = nValue;
            return true;
        }

        public static bool ParaValidate(TextBox msgInput, ParaValue<float> para, out float value)
        {
            value = 0;

            if (msgInput == null)
                return false;
            float fValue = 0;
            try
            {
                // Parsed as a double, then narrowed to float. A value beyond float's range becomes
                // infinity and then fails the upper-bound check.
                fValue = (float)Convert.ToDouble(msgInput.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("参数输入不合法，请重新输入");
                msgInput.Text = para.DefaultValue.ToString();
                msgInput.SelectAll();
                return false;
            }


            if ((fValue > para.MaxValue) || (fValue < para.MinValue))
            {
                MessageBox.Show("参数输入不合法，请重新输入");
                msgInput.Text = para.DefaultValue.ToString();
                msgInput.SelectAll();
                return false;
            }
            value = fValue;
            return true;
        }

        public static bool ParaValidate(TextBox msgInput, ParaValue<double> para, out double value)
        {
            value = 0;

            if (msgInput == null)
                return false;
            double dValue = 0;
            try
            {
                dValue = Convert.ToDouble(msgInput.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("参数输入不合法，请重新输入");
                msgInput.Text = para.DefaultValue.ToString();
                msgInput.SelectAll();
                return false;
            }


            // Same inclusive test as the int overload; on failure the box is reset to the default
            // and selected.
            if ((dValue > para.MaxValue) || (dValue < para.MinValue))
            {
                MessageBox.Show("参数输入不合法，请重新输入");
                msgInput.Text = para.DefaultValue.ToString();
                msgInput.SelectAll();
                return false;
            }
            value = dValue;
            return true;
        }
    }
}
