/*
 * Code-behind for a panel that shows structure and test information for the current file. The
 * constructor binds text boxes, date pickers and combo boxes to properties of
 * App.AppFile.analyResult and App.AppFile, and fills the combo lists from App.FileProject. The
 * numeric parameter boxes are not bound. SetProInfo pushes values into them, and OnKeyDown applies
 * the focused box's value on Enter, marks the current point (LastLine, LastPoint) as operated and
 * recomputes results with SetTestInfoResult(false). Keystroke filters and TextChanged handlers
 * keep typed values in range, and speed changes from either the box or the speed-file list go
 * through SetSpeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace OBDATEC
{
    /// <summary>
    /// structinfo.xaml 的交互逻辑
    /// </summary>
    public partial class StructInfo : UserControlBase
    {
        /// <summary>
        /// App.AppFile, its analyResult and App.FileProject must already exist when this control is
        /// built. Each binding keeps the object passed in as its Source, so replacing analyResult
        /// later leaves these controls bound to the old object.
        /// </summary>
        public StructInfo()
        {
            InitializeComponent();
            // The date pickers bind their Text to CheckDay and BuildDay. OnChangedDay and
            // OnChangedBuildDay also write those same fields from Value, in a dash-separated form.
            SetDefaultBinding(this.testDay,
                            Xceed.Wpf.Toolkit.DateTimePicker.TextProperty,
                            App.AppFile.analyResult,
                            "CheckDay");
            SetDefaultBinding(this.BuildTime,
                            Xceed.Wpf.Toolkit.DateTimePicker.TextProperty,
                            App.AppFile.analyResult,
                            "BuildDay");

            SetDefaultBinding(txtProName, TextBox.TextProperty, App.AppFile.analyResult, "StrProName");
            SetDefaultBinding(txtItemName, TextBox.TextProperty, App.AppFile.analyResult, "ItemName");
            SetDefaultBinding(txtBuilder, TextBox.TextProperty, App.AppFile.analyResult, "Builder");
            SetDefaultBinding(txtCheckCompany, TextBox.TextProperty, App.AppFile.analyResult, "CheckCompany");

            // The lists are assigned before the SelectedIndex bindings, so the bound index falls
            // inside the items when the binding first applies. The model stores positions in these
            // lists, not the item text.
            CheckBase.ItemsSource = App.FileProject.CheckBase;
            Equepment.ItemsSource = App.FileProject.Equepment;
            Level.ItemsSource = App.FileProject.Level;
            SetDefaultBinding(CheckBase, ComboBox.SelectedIndexProperty, App.AppFile.analyResult, "CheckBase");
            SetDefaultBinding(Equepment, ComboBox.SelectedIndexProperty, App.AppFile.analyResult, "InstrumentType");
            // GetAnalyResult refreshes GroutingLevel and Compactness for the current point, so the
            // level SaveProInfo passes on is the one shown.
            SetDefaultBinding(Level, ComboBox.SelectedIndexProperty, App.AppFile.analyResult, "GroutingLevel");
            SetDefaultBinding(txtCompactness, TextBox.TextProperty, App.AppFile.analyResult, "Compactness");
            // Unlike the other fields, the result text binds to App.AppFile itself rather than to
            // analyResult.
            SetDefaultBinding(testResult, TextBox.TextProperty, App.AppFile, "SuspiciousResult");
            // The caption reads surface-layer thickness for the Combination type and test-area
            // thickness for any other type.
            txtThickness.Content = (App.FileProject.softType == SoftType.Combination) ? "表层厚度(mm)" : "测区厚度(mm)";

            // Only the Channel type makes the four grouting controls visible here and relabels the
            // result caption as a result description.
            if (App.FileProject.softType == SoftType.Channel)
            {
                Grouting1.Visibility = Visibility.Visible;
                Grouting2.Visibility = Visibility.Visible;
                Grouting3.Visibility = Visibility.Visible;
                Grouting4.Visibility = Visibility.Visible;
                txtResult.Content = "结果描述";
            }
        }

        /// <summary>
        /// Builds fresh SpeedFileInfo copies of the four shown fields, so the combo never holds the
        /// caller's objects. OnSpeedInfo reads the speed by index from App.FileProject.speedFiles,
        /// not from these copies, so an index maps to the right speed only when listInfo is in that
        /// list's order.
        /// </summary>
        public void LoadData(List<SpeedFileInfo> listInfo)
        {
            speedFileCombo.ItemsSource = null;
            IList<SpeedFileInfo> myList = new List<SpeedFileInfo>();
            for (int i = 0; i < listInfo.Count; i++)
            {
                myList.Add(new SpeedFileInfo
                {
                    No = listInfo[i].No,
                    FileName = listInfo[i].FileName,
                    FileSpeed = listInfo[i].FileSpeed,
                    FileTime = listInfo[i].FileTime
                });
            }

            speedFileCombo.ItemsSource = myList;
        }

        /// <summary>
        /// Removes items from the last index down, so a removal never shifts an index still to be
        /// visited. It then adds one centered ComboBoxItem with font size 12 for each string.
        /// </summary>
        private void AddComboData(ComboBox combo, List<string> data)
        {
            for (int i = combo.Items.Count - 1; i >= 0; i--)
            {
                combo.Items.RemoveAt(i);
            }

            for (int i = 0; i < data.Count; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.HorizontalContentAlignment = HorizontalAlignment.Center;
                item.VerticalContentAlignment = VerticalAlignment.Center;
                item.FontSize = 12;
                item.Content = data[i];
                combo.Items.Add(item);
            }
        }

        /// <summary>
        /// Creates a binding with the given property path on obj, using the default mode and update
        /// trigger. For TextBox.Text, that means the source updates when focus leaves the box.
        /// </summary>
        private void SetDefaultBinding(
                DependencyObject textBox,
                DependencyProperty dependencyProperty,
                object obj,
                string name)
        {
            Binding binding = new Binding(name) { Source = obj };
            BindingOperations.SetBinding(textBox, dependencyProperty, binding);
        }

        /// <summary>
        /// A one-way push into the unbound numeric boxes. Edits there reach the model only through
        /// Enter in OnKeyDown, so calling this again discards any text not yet applied.
        /// </summary>
        public void SetProInfo()
        {
            SampleParaThickness.Text = App.AppFile.analyResult.SampleParaThickness.ToString();
            ChannelLength.Text = App.AppFile.analyResult.ChannelLength.ToString();
            ChannelDepth.Text = App.AppFile.analyResult.ChannelDepth.ToString();
            ChannelDiameter.Text = App.AppFile.analyResult.ChannelDiameter.ToString();
            Speed.Text = App.AppFile.analyResult.Speed.ToString();
            // FMin shows HighPass and FMax shows LowPass, the same pairing OnKeyDown uses when it
            // calls SetHighPass for FMin and SetLowPass for FMax.
            FMin.Text = App.AppFile.analyResult.HighPass.ToString();
            FMax.Text = App.AppFile.analyResult.LowPass.ToString();
            X.Text = App.AppFile.projectInfo.Lines.ToString();
            XStep.Text = App.AppFile.projectInfo.LineDis.ToString();
            Y.Text = App.AppFile.projectInfo.Points.ToString();
            YStep.Text = App.AppFile.projectInfo.PointDis.ToString();
        }

        /// <summary>
        /// Writing the four texts here also saves text whose binding has not updated yet, since
        /// TextBox.Text bindings update only on focus loss.
        /// </summary>
        public void SaveProInfo()
        {
            App.AppFile.analyResult.StrProName = txtProName.Text;
            App.AppFile.analyResult.ItemName = txtItemName.Text;
            App.AppFile.analyResult.Builder = txtBuilder.Text;
            App.AppFile.analyResult.CheckCompany = txtCheckCompany.Text;
            // The grouting level goes through ModifyGroutingLevel for the current line and point
            // rather than straight into analyResult.
            App.AppFile.ModifyGroutingLevel(App.AppFile.LastLine, App.AppFile.LastPoint, Level.SelectedIndex);
        }

        /// <summary>
        /// Enter applies only the box that holds focus. Each branch runs only when the text
        /// parses, so empty or non-numeric text leaves the value as it was.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
            {
                // The application's main window is cast to MainWindow; the FMax, FMin, thickness
                // and speed branches call into it.
                MainWindow mainWnd = System.Windows.Application.Current.MainWindow as MainWindow;
                int value;
                float length;

                // The branches are separate ifs, but only the focused box passes its IsFocused
                // test, so one Enter applies one value.
                if (FMax.IsFocused && int.TryParse(FMax.Text, out value))
                {
                    mainWnd.SetLowPass(value);
                }

                if (FMin.IsFocused && int.TryParse(FMin.Text, out value))
                {
                    mainWnd.SetHighPass(value);
                }

                if (SampleParaThickness.IsFocused && int.TryParse(SampleParaThickness.Text, out value))
                {
                    App.AppFile.analyResult.SampleParaThickness = value;

                    // The current line and point are marked as operated before the results are
                    // recomputed at the end of the branch.
                    App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = true;

                    // The 2D/3D view is rebuilt only while its result button is enabled.
                    if (mainWnd.myMainView.curveStaff.ResultViewBT.IsEnabled)
                    {
                        mainWnd.myMainView.curveStaff.Draw2D3D.InitialView();
                    }

                    // Depth and diameter limits depend on thickness but are only checked while
                    // typing, so the stored values and their boxes are pulled down to
                    // thickness - 1 here; thickness 300 with depth 350 gives depth 299.
                    if (App.AppFile.analyResult.ChannelDepth >= App.AppFile.analyResult.SampleParaThickness)
                    {
                        App.AppFile.analyResult.ChannelDepth = App.AppFile.analyResult.SampleParaThickness - 1;
                        ChannelDepth.Text = (App.AppFile.analyResult.SampleParaThickness - 1).ToString();
                    }
                    if (App.AppFile.analyResult.ChannelDiameter >= App.AppFile.analyResult.SampleParaThickness)
                    {
                        App.AppFile.analyResult.ChannelDiameter = App.AppFile.analyResult.SampleParaThickness - 1;
                        ChannelDiameter.Text = (App.AppFile.analyResult.SampleParaThickness - 1).ToString();
                    }

                    // This runs after the depth and diameter clamps, so the recompute sees the
                    // adjusted values.
                    App.AppFile.SetTestInfoResult(false);
                }

                if (Speed.IsFocused && int.TryParse(Speed.Text, out value))
                {
                    SetSpeed(value, mainWnd);
                }

                // A typed length such as 0.005 is raised to "0.01" in the box. The model then
                // reads the box text back, so it stores 0.01.
                if (ChannelLength.IsFocused && float.TryParse(ChannelLength.Text, out length))
                {
                    if (length < 0.01f)
                    {
                        ChannelLength.Text = "0.01";
                    }
                    App.AppFile.analyResult.ChannelLength = Convert.ToSingle(ChannelLength.Text);

                    App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = true;
                    App.AppFile.SetTestInfoResult(false);
                }

                if (ChannelDepth.IsFocused && int.TryParse(ChannelDepth.Text, out value))
                {
                    App.AppFile.analyResult.ChannelDepth = value;

                    App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = true;
                    App.AppFile.SetTestInfoResult(false);
                }

                if (ChannelDiameter.IsFocused && int.TryParse(ChannelDiameter.Text, out value))
                {
                    App.AppFile.analyResult.ChannelDiameter = value;
                    
                    App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = true;

                    App.AppFile.SetTestInfoResult(false);
                }

                
            }
        }

        /// <summary>
        /// Keeps only the part of the picker value's text before the first space and swaps '/' for
        /// '-', so text shaped Y/M/D h:mm:ss becomes Y-M-D. The exact text follows the current
        /// culture's date format, because Value.ToString() uses that culture.
        /// </summary>
        private void OnChangedBuildDay(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            string[] dateParts = BuildTime.Value.ToString().Split(' ');
            if (dateParts != null && dateParts.Length != 0)
            {
                App.AppFile.analyResult.BuildDay = dateParts[0].Replace("/", "-");
            }
        }

        /// <summary>
        /// Same conversion as OnChangedBuildDay, applied to the test day and CheckDay.
        /// </summary>
        private void OnChangedDay(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            string[] dateParts = testDay.Value.ToString().Split(' ');
            if (dateParts != null && dateParts.Length != 0)
            {
                App.AppFile.analyResult.CheckDay = dateParts[0].Replace("/", "-");
            }
        }

        // 正则表达式里的加号：+   表示前面的字符必须至少出现一次( [1,遇到非数字或遇到小数点结束] ).
        // 正则表达式里的星号：*   表示前面的字符可以不出现， 也可以出现一次或者多次( [0,遇到非数字或遇到小数点结束] ).
        // 正则表达式里的问号：？  表示前面的字符最多出现一次( [0,1] ).

        private void InputInt(object sender, TextCompositionEventArgs e)
        {
            // Rejects typed text that holds any non-digit, so a minus sign or a dot never reaches
            // the box. Only the newly typed characters are checked, not the whole text.
            Regex myPattern = new Regex("[^0-9]+");
            e.Handled = myPattern.IsMatch(e.Text);
        }

        private void InputFloat(object sender, TextCompositionEventArgs e)
        {
            // Accepts a typed chunk of digits with at most one dot, or a dot followed by digits.
            // For example, "7" and "." pass while "a" and "-" are rejected. Each keystroke is
            // checked on its own.
            Regex myPattern = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");

            e.Handled = !myPattern.IsMatch(e.Text);
        }

        /// <summary>
        /// This is the shared pattern for the integer boxes. Empty text is left alone; otherwise
        /// the text is parsed, raised to the minimum and written back in plain form, so "007"
        /// becomes "7" and "0" becomes "1". Above the maximum, the last character is dropped and
        /// the caret moved to the end, so "10000" becomes "1000". Writing Text raises this handler
        /// again on the new text. Parse errors, including numbers too large for int, are caught and
        /// shown in a message box.
        /// </summary>
        private void Speed_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            int maxValue = 9999;
            int minValue = 1;

            try
            {
                string sBuf = textBox.Text;
                if ("" == sBuf || null == sBuf)
                {
                    return;
                }
                else
                {
                    int curValue = int.Parse(textBox.Text);

                    if (curValue < minValue)
                    {
                        curValue = minValue;
                    }

                    textBox.Text = curValue.ToString();

                    if (curValue > maxValue)
                    {
                        textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern as Speed_TextChanged with range 0..500000; "500001" becomes
        /// "50000".
        /// </summary>
        private void FMax_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            int maxValue = 500000;
            int minValue = 0;

            try
            {
                string sBuf = textBox.Text;
                if ("" == sBuf || null == sBuf)
                {
                    return;
                }
                else
                {
                    int curValue = int.Parse(textBox.Text);

                    if (curValue < minValue)
                    {
                        curValue = minValue;
                    }

                    textBox.Text = curValue.ToString();

                    if (curValue > maxValue)
                    {
                        textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern with a range of 0..50000, so "50001" becomes "5000".
        /// </summary>
        private void FMin_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            int maxValue = 50000;
            int minValue = 0;

            try
            {
                string sBuf = textBox.Text;
                if ("" == sBuf || null == sBuf)
                {
                    return;
                }
                else
                {
                    int curValue = int.Parse(textBox.Text);

                    if (curValue < minValue)
                    {
                        curValue = minValue;
                    }

                    textBox.Text = curValue.ToString();

                    if (curValue > maxValue)
                    {
                        textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern with a range of 1..5000, so "0" becomes "1" and "5001" becomes "500".
        /// </summary>
        private void SurfaceThickness_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            int maxValue = 5000;
            int minValue = 1;
            try
            {
                string sBuf = textBox.Text;
                if ("" == sBuf || null == sBuf)
                {
                    return;
                }
                else
                {
                    int curValue = int.Parse(textBox.Text);

                    if (curValue < minValue)
                    {
                        curValue = minValue;
                    }

                    textBox.Text = curValue.ToString();

                    if (curValue > maxValue)
                    {
                        textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Limits the length to 100 and to two decimals by dropping the last typed character, so
        /// "100.5" becomes "100." and "1.234" becomes "1.23". There is no lower limit here;
        /// ChannelLength_LostFocus and Enter raise small values to 0.01.
        /// </summary>
        private void ChannelLength_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            int maxValue = 100;

            try
            {
                string sBuf = textBox.Text;
                if ("" == sBuf || null == sBuf)
                {
                    return;
                }
                else
                {
                    if (Convert.ToSingle(textBox.Text) > maxValue)
                    {
                        textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                    else
                    {
                        if (textBox.Text.Contains('.') &&
                            (textBox.Text.Substring(textBox.Text.IndexOf('.')).Length - 1 > 2))
                        {
                            textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                            textBox.SelectionStart = textBox.Text.Length;
                        }

                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Raises values below 0.01 to 0.01 when leaving the box; empty or non-numeric text is left
        /// as is.
        /// </summary>
        private void ChannelLength_LostFocus(object sender, RoutedEventArgs e)
        {
            float length;
            if (float.TryParse(ChannelLength.Text, out length) && length < 0.01f)
            {
                ChannelLength.Text = "0.01";
            }
        }

        /// <summary>
        /// The upper limit follows the thickness in the model at each change. With thickness 300
        /// the maximum is 299, so "300" becomes "30". A thickness of 1 leaves only 0 allowed.
        /// </summary>
        private void ChannelDepth_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            int maxValue = App.AppFile.analyResult.SampleParaThickness - 1;
            int minValue = 0;

            try
            {
                string sBuf = textBox.Text;
                if ("" == sBuf || null == sBuf)
                {
                    return;
                }
                else
                {
                    int curValue = int.Parse(textBox.Text);

                    if (curValue < minValue)
                    {
                        curValue = minValue;
                    }

                    textBox.Text = curValue.ToString();

                    if (curValue > maxValue)
                    {
                        textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Same rule as ChannelDepth_TextChanged: from 0 up to thickness - 1.
        /// </summary>
        private void ChannelDiameter_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            int maxValue = App.AppFile.analyResult.SampleParaThickness - 1;
            int minValue = 0;

            try
            {
                string sBuf = textBox.Text;
                if ("" == sBuf || null == sBuf)
                {
                    return;
                }
                else
                {
                    int curValue = int.Parse(textBox.Text);

                    if (curValue < minValue)
                    {
                        curValue = minValue;
                    }

                    textBox.Text = curValue.ToString();

                    if (curValue > maxValue)
                    {
                        textBox.Text = textBox.Text.Substring(0, textBox.Text.Length - 1);
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Delegates to MainWindow.ReadSpeed; nothing in this control changes.
        /// </summary>
        private void ReadSpeed(object sender, RoutedEventArgs e)
        {
            (System.Windows.Application.Current.MainWindow as MainWindow).ReadSpeed();
        }

        private void OnSpeedInfo(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, for example after LoadData clears the
            // items, and then nothing is applied.
            int index = speedFileCombo.SelectedIndex;
            if (index < 0 || index >= App.FileProject.speedFiles.Count)
            {
                return;
            }

            // Applied as Enter in the Speed box.
            SetSpeed(App.FileProject.speedFiles[index].FileSpeed, System.Windows.Application.Current.MainWindow as MainWindow);
        }

        //波速用于所有波形（Speed框回车与波速文件列表共用）
        private void SetSpeed(int speed, MainWindow mainWnd)
        {
            // The model speed is written and the current point marked before SetAllPointSpeed and
            // the redraws run.
            App.AppFile.analyResult.Speed = speed;

            App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = true;

            App.AppFile.SetAllPointSpeed();

            // Redraws one wave for each data entry of the current point, indexes 0 to datas.Count
            // - 1.
            for (int i = 0; i < App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].datas.Count; i++)
            {
                mainWnd.myMainView.curveStaff.RedrawWave(i);
            }

            // Results are recomputed last, after every wave has been redrawn.
            App.AppFile.SetTestInfoResult(false);
        }
    }
}
