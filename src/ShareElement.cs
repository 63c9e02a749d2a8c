/*
 * Static helpers with no shared state. They cover WPF validation and binding refresh, C-style byte
 * copy and fill, date text and 1970-based timestamp conversions, and a length-prefixed UTF-16
 * string format for FileStream. Other groups handle number formatting and decimal-place counting,
 * Roman numerals, and text measurement with WPF FormattedText or GDI+ Graphics. WriteString and
 * ReadString form a pair: each string is a four-byte byte count followed by that many UTF-16
 * bytes. The timestamp helpers count from 1970-01-01 midnight in local time, not UTC.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Data;
using System.IO;
using System.Drawing;

namespace OBDATEC
{
    public class ShareElement
    {
        public const int BYTE_LEN = 200;

        /// <summary>
        /// Clearing the lowest set bit leaves zero only for a single-bit value: 8 &amp; 7 is 0, but
        /// 6 &amp; 5 is 4; an input of 0 also returns true.
        /// </summary>
        public static bool IsPower2(int iValue)
        {
            return ((iValue & (iValue - 1)) == 0);
        }
        /// <summary>
        /// 验证数据绑定时是否合法
        /// </summary>
        public static bool IsValid(DependencyObject node)
        {
            // Depth-first over the logical tree: the first element whose bindings report an error
            // gets keyboard focus if it can take it, and the search stops with false.
            if (node != null && Validation.GetHasError(node))
            {
                if (node is IInputElement)
                    Keyboard.Focus((IInputElement)node);
                return false;
            }
            foreach (object child in LogicalTreeHelper.GetChildren(node))
            {
                if (child is DependencyObject)
                {
                    if (!IsValid((DependencyObject)child))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Always returns a fresh 200-byte (BYTE_LEN) buffer whose first len bytes come from
        /// orgBuffer starting at indexStart; len must not exceed BYTE_LEN, and indexStart plus len
        /// must stay within orgBuffer.
        /// </summary>
        public static byte[] memcpy(byte[] orgBuffer, int indexStart, int len)
        {
            byte[] buffer = new byte[BYTE_LEN];
            memset(buffer, 0, BYTE_LEN);
            for (int i = 0; i < len; ++i)
            {
                buffer[i] = orgBuffer[indexStart + i];
            }
            return buffer;
        }
        /// <summary>
        /// Buffer.SetByte addresses raw bytes, so bytessize counts bytes rather than elements: a
        /// four-element int array is covered by 16.
        /// </summary>
        public static void memset(Array buffer, int c, int bytessize)
        {
            for (int i = 0; i < bytessize; i++)
                Buffer.SetByte(buffer, i, (byte)c);
        }

        /// <summary>
        /// 字符串转时间
        /// </summary>
        /// <returns>转换后的时间或DateTime.MinValue(字符串非法)</returns>
        public static DateTime StrToDateTime(string sDate)
        {
            // Parses with the current culture; text that does not parse, including null or empty,
            // yields DateTime.MinValue instead of an exception.
            CultureInfo[] temloc = new CultureInfo[] { (new CultureInfo("en-US")), (new CultureInfo("zh-CN")) };
            DateTime testResult;
            bool vld = DateTime.TryParse(sDate, out testResult);
            if (vld == true)
            {
                return testResult;
            }
            return DateTime.MinValue;
        }
        /// <summary>
        /// 时间转字符串
        /// </summary>
        /// <param name="iType">0：只有年月日; 1:年月日时分秒; 其他：年月日时分秒毫秒</param>
        public static string DateTimeToStr(DateTime _date, int iType = 2)
        {
            CultureInfo[] temloc = new CultureInfo[] { (new CultureInfo("en-US")), (new CultureInfo("zh-CN")) };
            // Only 0 and 1 select the shorter formats; every other value, including the default 2,
            // adds milliseconds, as in 2012-05-08 16:25:50.123.
            if (iType == 0)
            {
                string sDate = _date.ToString("yyyy-MM-dd");
                return sDate;
            }
            else if (iType == 1)
            {
                string sDate = _date.ToString("yyyy-MM-dd HH:mm:ss");
                return sDate;
            }
            string sDate2 = _date.ToString("yyyy-MM-dd HH:mm:ss.fff");
            return sDate2;
        }

        /// <summary>
        /// 获取指定时间的n天后的日期
        /// </summary>
        /// <param name="time">指定时间</param>
        /// <param name="day">指定天数</param>
        /// <param name="hour">指定小时</param>
        /// <param name="minute">指定分钟</param>
        /// <param name="seconds">指定秒数</param>
        /// <returns>往后时间</returns>
        public static DateTime GetDayToTime(DateTime time, int day, int hour, int minute, int seconds)
        {
            // Any part may be negative or exceed its usual range because each Add carries over: 90
            // minutes advances by 1 h 30 min.
            DateTime dt = time.AddDays(day);
            dt = dt.AddHours(hour);
            dt = dt.AddMinutes(minute);
            dt = dt.AddSeconds(seconds);
            return dt;
        }

        /// <summary>
        /// 获取时间间隔
        /// </summary>
        /// <param name="_curTime">当前时间</param>
        /// <param name="_baseTime">标准时间</param>
        public static TimeSpan GetTimeSpan(string _curTime, string _baseTime)
        {
            // Returns the current time minus the base time; a string that fails to parse becomes
            // DateTime.MinValue, so the span then measures from year 1.
            DateTime startTime = ShareElement.StrToDateTime(_curTime);
            DateTime endTime = ShareElement.StrToDateTime(_baseTime);
            TimeSpan ts1 = new TimeSpan(startTime.Ticks);
            TimeSpan ts2 = new TimeSpan(endTime.Ticks);
            TimeSpan ts3 = ts1.Subtract(ts2);
            return ts3;
        }

        /// <summary>
        /// 获取时间戳(时间转成秒)
        /// </summary>
        /// <param name="strTime">2012-05-08 16:25:50</param>
        /// <returns>秒</returns>
        public static long GetSeconds(string strTime)
        {
            // Unparseable input falls back to the current time. The base is the text of 1970-01-01
            // midnight formatted from DateTime.Now and parsed as local time, so 1970-01-02
            // 00:00:00 gives 86400 whatever the time zone.
            DateTime tm1;
            if (!DateTime.TryParse(strTime, out tm1))
                tm1 = DateTime.Now;
            TimeSpan ts = tm1 - DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00"));
            return ((long)(ts.TotalSeconds));
        }

        /// <summary>
        /// // 获取时间戳(时间转成毫秒)
        /// </summary>
        ///<param name="strTime">2012-05-08 16:25:50</param>
        /// <returns>毫秒</returns>
        public static long GetMilliSeconds(string strTime)
        {
            DateTime tm1;
            if (!DateTime.TryParse(strTime, out tm1))
                tm1 = DateTime.Now;
            // Same local 1970 basis and fallback as GetSeconds, counted in milliseconds; the cast
            // drops any fraction.
            TimeSpan ts = tm1 - DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00"));
            return ((long)(ts.TotalMilliseconds));
        }

        /// <summary>
        /// 时间戳(时间戳转成时间)
        /// </summary>
        public static DateTime ltime2DateTime(long MilliSecond)
        {
            // Inverse of GetMilliSeconds on the same local basis; a negative value returns the
            // current time rather than a date before 1970.
            if (MilliSecond < 0)
                return System.DateTime.Now;
            DateTime start = DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00"));
            return start.Add(TimeSpan.FromMilliseconds(MilliSecond));
        }

        /// <summary>
        /// 读取字符串
        /// </summary>
        public static void ReadString(ref FileStream fs, out string __str)
        {
            // Reads the four-byte count that WriteString writes, then that many bytes as UTF-16;
            // only the leading bytes of the oversized buffers are used.
            __str = "";
            if (fs == null || fs.CanRead == false)
                return;
            int iLen = 0;

            byte[] buf = new byte[10];
            fs.Read(buf, 0, 4);
            iLen = BitConverter.ToInt32(buf, 0);
            // Rejects a negative count or one larger than the bytes left in the file, so a damaged
            // prefix cannot size a huge buffer.
            if (iLen < 0 || iLen > fs.Length - fs.Position)
                throw new InvalidDataException("String length out of range.");
            byte[] chByte = new byte[iLen + 2];
            fs.Read(chByte, 0, iLen);
            __str = System.Text.Encoding.Unicode.GetString(chByte, 0, iLen);
            buf = null;
            chByte = null;
        }

        /// <summary>
        /// 写入字符串
        /// </summary>
        public static void WriteString(ref FileStream fs, string __str)
        {
            if (fs == null || fs.CanWrite == false)
                return;
            // A null or empty string is stored as two NUL characters (count 4, then 4 bytes), so
            // reading it back gives a two-character string, not an empty one.
            if (String.IsNullOrEmpty(__str))//防止字符串没值读取出现异常
                __str = "\0\0";
            int iLen = __str.Length;                                                //字符串长度
            // Room for the text plus one character and never under 4 bytes, so the prefix always
            // fits: "ab" makes a 6-byte buffer and a prefix value of 4.
            int iBufLen = (iLen + 1) * 2;
            iBufLen = (iBufLen < 4) ? 4 : iBufLen;
            byte[] chByte = new byte[iBufLen];
            MyBitConvert.Int32InBytes(iLen * 2, chByte, 0);
            // The prefix is the byte count of the UTF-16 text that follows, which is the count
            // ReadString consumes.
            fs.Write(chByte, 0, 4);
            System.Text.Encoding.Unicode.GetBytes(__str, 0, iLen, chByte, 0);
            fs.Write(chByte, 0, iLen * 2);
        }

        //以下实现混凝土强度与界面数组的对应（十进制数对应；c15=0;c34=3）
        public static int ConcreteGradeToIndex(int ConcreteGrade)
        {
            // Grades step by 5 from 15, so 15 maps to 0 and 35 to 4. Integer division truncates
            // toward zero, so 34 maps to 3 and 11 through 14 also map to 0.
            return (ConcreteGrade - 15) / 5;
        }

        public static int IndexToConreteGrade(int nIndex)
        {
            // Inverse for whole indices: index 3 gives 30.
            return nIndex * 5 + 15;
        }

        public static System.Drawing.Color ConvertClr(System.Windows.Media.Color _clr)
        {
            return System.Drawing.Color.FromArgb(_clr.A, _clr.R, _clr.G, _clr.B);
        }

        //求小数点后面的位数
        public static int GetDecimalNum(double dvalue)
        {
            // Counts places up to the first nonzero fractional digit: 2.05 gives 2 and 0.25 gives
            // 1. A fraction below the threshold, including any negative value, gives 0. The
            // multiplier is a double, so a residue such as 4e-16 cannot overflow it.
            double dw = dvalue - (int)dvalue;
            if (dw < float.Epsilon)
                return 0;
            int k = 0, j = 0;
            double i = 1;
            do
            {
                k = (int)(i * dw);
                if (k < 1)
                {
                    i *= 10;
                    j++;
                }
            } while (k < 1);
            return j;
        }

        public static int GetDecimalNum(float fvalue)
        {
            // Same first-nonzero-digit count as the double version. The 1e-7 cutoff means the
            // smallest admitted fraction reaches 1 by i = 10^7, inside int range; 3.25f gives 1.
            float fw = fvalue - (int)fvalue;
            if (fw < 0.0000001)
                return 0;
            int k = 0, i = 1, j = 0;
            do
            {
                k = (int)(i * fw);
                if (k < 1)
                {
                    i *= 10;
                    j++;
                }
            } while (k < 1);
            return j;
        }

        public static string ToString(double dValue, int idecimal)
        {
            // Builds a pattern with exactly idecimal zeros, so 2 gives 0.00 and 3.14159 prints as
            // 3.14; 0 rounds to a whole number, and more than 15 uses default formatting.
            if (idecimal == 0)
            {
                return dValue.ToString("0");
            }
            else if (idecimal > 15)//C#的小数显示最好在15位左右
            {
                return dValue.ToString();
            }
            string sFormat = "0.";
            for (int i = 0; i < idecimal; i++)
            {
                sFormat += "0";
            }
            return dValue.ToString(sFormat);
        }

        public static string ToString(float fValue, int idecimal)
        {
            // Same scheme as the double overload, with a limit of 6 places for float.
            if (idecimal == 0)
            {
                return fValue.ToString("0");
            }
            else if (idecimal > 6)
            {
                return fValue.ToString();
            }
            string sFormat = "0.";
            for (int i = 0; i < idecimal; i++)
            {
                sFormat += "0";
            }
            return fValue.ToString(sFormat);
        }

        //十进制转罗马数
        public static string DecToRoman(int iDecimal)
        {
            // List of roman values
            string[] Romans = new string[] { "I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M" };
            // List of decimal values
            int[] Decimals = new int[] { 1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000 };

            // Greedy from the largest value down: 1994 takes M, CM, XC and IV to give MCMXCIV.
            // Zero or a negative input gives an empty string, and there is no upper limit, so 4000
            // gives MMMM.
            string numeral = "";
            int i = 12;

            while (i >= 0)
            {
                while (iDecimal >= Decimals[i])
                {
                    iDecimal -= Decimals[i];
                    numeral += Romans[i];
                }
                i--;
            }
            return numeral;
        }
        /// <summary>
        /// 罗马字母转十进制
        /// </summary>
        public static int RomanToDec(string iRoman)
        {
            // Counts by deletion, not by scanning left to right. From CM downward, each two-letter
            // form is removed before its single letter, so MCM loses CM (900) and then M (1000),
            // giving 1900. Characters that match nothing stay and add nothing.
            int Result = 0;
            string[] rom = new string[] { "I", "V", "IV", "X", "IX", "L", "XL", "C", "XC", "D", "CD", "M", "CM" };
            int[] arab = new int[] { 1, 5, 4, 10, 9, 50, 40, 100, 90, 500, 400, 1000, 900 };

            for (int i = 12; i >= 0; i--)
            {
                if (iRoman.Length > 0)
                    ConvertDigit(ref iRoman, ref Result, rom[i], arab[i]);
                else
                    break;
            }
            return Result;
        }

        public static void ConvertDigit(ref string AText, ref int IntRes, string Rom, int Arab)
        {
            // Uppercases the text, then removes the first occurrence of Rom and adds Arab on each
            // pass until none remains; both refs carry the shorter text and the running total back
            // to the caller.
            int FPos;
            AText = AText.ToUpper();
            do
            {
                FPos = AText.IndexOf(Rom);
                if (FPos == -1)//如果没有输入内容，则中止 
                    break;
                IntRes = IntRes + Arab;
                AText = AText.Remove(FPos, Rom.Length);
            } while (FPos != -1 && AText.Length > 0);
        }

        public static void swap<T>(ref T val1, ref T val2)
        {
            T temp = val1;
            val1 = val2;
            val2 = temp;
        }

        /// <summary>
        /// 计算文本给定字号和字体下对应宽度下的 有几行（以TEXTBOX为准）
        /// </summary>
        public static int MeasureLineCount(string strValue, int fontsize, string fontFamily, double dw, double dh)
        {
            //strValue：要显示的文本;fontsize：字号;fontfamily：字体;g控件的宽;g控件的高
            // 1。首先，计算要显示的文本共多少次 m
            FormattedText ft = new FormattedText(strValue, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.ToString()), (double)fontsize, System.Windows.Media.Brushes.Black);
            // Rounds the single-line width up to whole multiples of dw: text 250 wide in a width
            // of 100 gives 3.
            int m = (int)Math.Ceiling(ft.WidthIncludingTrailingWhitespace / dw);
            // Empty text gives 0, and any non-empty text with a positive width gives at least 1.
            return m;
        }

        /// <summary>
        /// 计算文本给定字号和字体下对应宽度下的 有几行（以TextBlock为准）
        /// </summary>
        public static int MeasureLineCount(string strValue, float fontsize, string fontFamily, double dw)
        {
            // True only when dw is exactly 0, which returns 1 without measuring.
            if (Math.Abs(dw - 0.0) <= 0)
                return 1;

            FormattedText ft = new FormattedText(strValue, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.ToString()), fontsize, System.Windows.Media.Brushes.Black);
            ft.MaxTextWidth = dw;
            ft.Trimming = TextTrimming.WordEllipsis;
            // Wraps the text to dw, then divides the total extent by the first line's baseline and
            // truncates: an extent of 60 with a baseline of 16 gives 3.
            int m = (int)Math.Truncate(ft.Extent / ft.Baseline);
            return m;
        }

        /// <summary>
        /// 更新数据绑定（所有关联的控件）
        /// </summary>
        public static void UpdateTargetData(DependencyObject target, DependencyProperty dp, bool bSaveAndValidate = true)
        {
            // target must have a binding on dp, since be is used without a null check; true pushes
            // the control value to the source, false refreshes the control from the source.
            BindingExpression be = BindingOperations.GetBindingExpression(target, dp);
            if (bSaveAndValidate)
                be.UpdateSource();
            else
                be.UpdateTarget();
        }

        /// <summary>
        /// 测量文字宽度
        /// </summary>
        public static double MeasureTextWidth(string text, double fontSize, string fontFamily)
        {
            FormattedText ft = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.ToString()), fontSize, System.Windows.Media.Brushes.Black);
            return ft.WidthIncludingTrailingWhitespace;
        }

        //获取字符串的宽度
        public static double MeasureStringWidth(string strValue, float fontsize, string fontFamily)
        {
            // Uses the current culture through GetFormattedText, whereas MeasureTextWidth measures
            // with the invariant culture.
            FormattedText ft = ShareElement.GetFormattedText(strValue, fontsize, fontFamily);
            return ft.WidthIncludingTrailingWhitespace;
        }

        public static string GenerateBlankString(float fontsize, string fontFamily, double dBlankW)
        {
            // Adds spaces one at a time and returns the longest run no wider than dBlankW: with a
            // space 4 wide and dBlankW 10, it returns two spaces (8), because three (12) are too
            // wide. If one space is already too wide, it returns "".
            if (dBlankW == 0)
                return "";
            string sValue = "";
            string sValue2 = " ";
            while (true)
            {
                FormattedText ft = ShareElement.GetFormattedText(sValue2, fontsize, fontFamily);
                if (ft.WidthIncludingTrailingWhitespace > dBlankW)
                {
                    return sValue;
                }
                sValue = sValue2;
                sValue2 = sValue + " ";
            }
        }

        public static FormattedText GetFormattedText(string text, double fontSize, string fontFamily,
            FlowDirection flowd = FlowDirection.LeftToRight)
        {
            // The black brush only affects drawing; width and height measurements do not depend on
            // it.
            return new FormattedText(text, CultureInfo.CurrentCulture, flowd, new Typeface(fontFamily.ToString()), fontSize, System.Windows.Media.Brushes.Black);
        }

        /// <summary>
        /// 根据Rectangle/Graph的宽度和高度调整字体大小合适的字体大小.
        /// </summary>
        /// <param name="rectangle">传入一个Rectrangle结构大小</param> 
        public static float GetSuitableFontSize(Graphics g, string fontname, string content, System.Drawing.Rectangle rectangle)
        {
            // Starts at 16 and steps down by 0.5 until the measured width and height both fit the
            // rectangle; text that already fits returns 16, never anything larger. Each replaced
            // Font is disposed.
            float fontSize = 16;
            Font MyFont = new Font(fontname, fontSize);
            float strSize = g.MeasureString(content, MyFont).Width;
            float strHeight = g.MeasureString(content, MyFont).Height;
            while (strSize > rectangle.Width || strHeight > rectangle.Height)
            {
                MyFont.Dispose();
                fontSize -= 0.5f;
                MyFont = new Font(fontname, fontSize);
                strSize = g.MeasureString(content, MyFont).Width;
                strHeight = g.MeasureString(content, MyFont).Height;
            }
            MyFont.Dispose();
            return fontSize;
        }
    }
}
