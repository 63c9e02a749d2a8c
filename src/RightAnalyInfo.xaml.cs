/*
 * Holds a WPF user control whose inputs are bound to the shared analysis result and project info
 * on App.AnalyApp, plus a static helper that keeps per-user registry keys under
 * HKCU\Software\<company>\<assembly name>. The constructor first fills the combo lists from
 * App.FileProject, then binds each control by property path and adjusts labels for the project
 * type. CreateAppRegistryKey has to run first, because it stores the company name. The other
 * registry methods build the application key path from that name and return false when the key is
 * missing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Printing;
using Xceed.Wpf.Toolkit;

namespace OBDATEC
{
    public partial class AnalyInfo : System.Windows.Controls.UserControl
    {
        public AnalyInfo()
        {
            InitializeComponent();

            // The combo lists are assigned before the SelectedIndex bindings below, so each bound
            // index selects an entry from a list that is already in place.
            checkBase.ItemsSource = App.FileProject.CheckBase;
            equepment.ItemsSource = App.FileProject.Equepment;
            Level.ItemsSource = App.FileProject.Level;
            SetDefaultBinding(testDay, DateTimePicker.TextProperty, App.AnalyApp.analyResult, "CheckDay");
            SetDefaultBinding(BuildTime, DateTimePicker.TextProperty, App.AnalyApp.analyResult, "BuildDay");
            // Only the check number uses SetTextBinding, so it writes back to analyResult on every
            // keystroke; the TextBox fields bound through SetDefaultBinding use the Text
            // property's default of updating the source when focus leaves.
            SetTextBinding(crackNo, TextBox.TextProperty, App.AnalyApp.analyResult, "CheckNo");
            // The other fields follow the file GridStaff opens into App.AnalyApp (same objects,
            // refilled by each OpenFile).
            SetDefaultBinding(structureNo, TextBox.TextProperty, App.AnalyApp.analyResult, "StructureNo");
            SetDefaultBinding(checkRangeNo, TextBox.TextProperty, App.AnalyApp.analyResult, "CheckRangeNo");
            SetDefaultBinding(SampleParaThickness, TextBox.TextProperty, App.AnalyApp.analyResult, "SampleParaThickness");
            SetDefaultBinding(Speed, TextBox.TextProperty, App.AnalyApp.analyResult, "Speed");
            // These combos store the selected position rather than the item, so CheckBase,
            // InstrumentType and GroutingLevel hold indexes into the lists set above, and
            // reordering a list changes what a stored number selects.
            SetDefaultBinding(checkBase, ComboBox.SelectedIndexProperty, App.AnalyApp.analyResult, "CheckBase");
            SetDefaultBinding(equepment, ComboBox.SelectedIndexProperty, App.AnalyApp.analyResult, "InstrumentType");
            SetDefaultBinding(Level, ComboBox.SelectedIndexProperty, App.AnalyApp.analyResult, "GroutingLevel");
            // The grid count and spacing fields bind to projectInfo rather than analyResult.
            SetDefaultBinding(X, TextBox.TextProperty, App.AnalyApp.projectInfo, "Lines");
            SetDefaultBinding(XStep, TextBox.TextProperty, App.AnalyApp.projectInfo, "LineDis");
            SetDefaultBinding(Y, TextBox.TextProperty, App.AnalyApp.projectInfo, "Points");
            SetDefaultBinding(YStep, TextBox.TextProperty, App.AnalyApp.projectInfo, "PointDis");
            // Bound on App.AnalyApp itself, not on one of its sub-objects.
            SetDefaultBinding(testResult, TextBox.TextProperty, App.AnalyApp, "SuspiciousResult");
            // Combination projects label the thickness box as surface-layer thickness; every other
            // type labels it as test-area thickness.
            txtThickness.Content = App.FileProject.softType == SoftType.Combination ? "表层厚度(mm)" : "测区厚度(mm)";
            // Grouting projects make the grouting-only rows visible here; for other types those
            // rows keep the visibility set in the markup.
            if (App.FileProject.softType == SoftType.Grouting)
            {
                Grouting1.Visibility = Grouting2.Visibility = Grouting3.Visibility = Grouting4.Visibility = Visibility.Visible;
                txtResult.Content = "结果描述";
            }
        }
        /// <summary>
        /// Two-way binding with the PropertyChanged trigger pushes each edit to the source at once
        /// instead of waiting for focus loss.
        /// </summary>
        private void SetTextBinding(DependencyObject textBox, DependencyProperty dependencyProperty, object obj, string name)
        {
            Binding binding = new Binding(name);
            binding.Source = obj;//Binding的源(需要被绑定的对象)
            binding.Mode = BindingMode.TwoWay;//双向绑定模式 
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(textBox, dependencyProperty, binding);
        }

        /// <summary>
        /// Mode and trigger are left unset, so each target property's registered defaults decide
        /// whether and when edits flow back to the source.
        /// </summary>
        private void SetDefaultBinding(DependencyObject textBox, DependencyProperty dependencyProperty, object obj, string name)
        {
            Binding binding = new Binding(name);
            binding.Source = obj;
            BindingOperations.SetBinding(textBox, dependencyProperty, binding);
        }
    }
    public class CRegeditOpt
    {
        /// <summary>
        /// Set only by CreateAppRegistryKey and stays false until that call creates the application
        /// key.
        /// </summary>
        public static bool HasRegedited = false;//表示是否做过注册(默认注册表中的注册名，之前是否注册过)
        public static string CompanyName { get; set; }//外界可设置的公司名

        /// <summary>
        /// CompanyName is replaced only by CreateAppRegistryKey, so GetCurrentAppRegistryKey calls
        /// made before that do not look under any company key.
        /// </summary>
        static CRegeditOpt()
        {
            CompanyName = "";
        }

        /// <summary>
        /// 在设置注册表项的子项前，先设置注册表的根项目(本应用管理的注册表项的根源)
        /// </summary>
        /// <param name="strCompanyName"></param>
        /// <returns></returns>
        public static bool CreateAppRegistryKey(string strCompanyName)
        {
            //检测strCompanyName是否为空
            if (string.IsNullOrEmpty(strCompanyName)) return false;
            //获取当前用户的(注册表的)根目录
            Microsoft.Win32.RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
            //(在当前用户中，)打开Software注册表下的名为strCompanyName的子项
            Microsoft.Win32.RegistryKey regLocalMachine = regCU.OpenSubKey("Software", true);
            // Each early return below closes every key opened so far before returning false.
            if (regLocalMachine == null) return false;
            // CreateSubKey also opens the company key when it already exists, so repeated calls
            // reuse it.
            Microsoft.Win32.RegistryKey regCompanyName = regLocalMachine.CreateSubKey(strCompanyName);
            if (regCompanyName == null)
            {
                regLocalMachine.Close();
                return false;
            }
            string strAppName = App.CurrentAssemblyName;
            if (string.IsNullOrEmpty(strAppName))
            {
                regCompanyName.Close();
                regLocalMachine.Close();
                return false;
            }
            Microsoft.Win32.RegistryKey regAppName = regCompanyName.CreateSubKey(strAppName);
            HasRegedited = (regAppName == null) ? false : true;
            if (regAppName != null) regAppName.Close();
            regCompanyName.Close();
            regLocalMachine.Close();
            // CompanyName is stored even when the application key could not be created, while the
            // return value still reports that failure.
            CompanyName = strCompanyName;
            return HasRegedited;
        }

        public static Microsoft.Win32.RegistryKey GetCurrentAppRegistryKey()
        {
            Microsoft.Win32.RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
            string strAppName = App.CurrentAssemblyName;
            // Opens the application key for writing and returns null when it doesn't exist; the
            // caller owns the returned key and must close it.
            Microsoft.Win32.RegistryKey regCompany = regCU.OpenSubKey("Software\\" + CompanyName + "\\" + strAppName, true);
            return regCompany;
        }
        //在当前用户的注册表中的应用项下创建子项（向本应用项中添加记录信息，应用前提是先创建应用项）
        public static bool CreateRegistrySubKey(string strRegistryKey)
        {
            Microsoft.Win32.RegistryKey regCompanyName = GetCurrentAppRegistryKey();
            if (regCompanyName == null) return false;
            // The name is taken relative to the application key.
            Microsoft.Win32.RegistryKey regSubKey = regCompanyName.CreateSubKey(strRegistryKey);
            if (regSubKey == null)
            {
                regCompanyName.Close();
                return false;
            }
            regSubKey.Close();
            regCompanyName.Close();
            return true;
        }

        /// <summary>
        /// Every out value is assigned before the registry check, so callers get these defaults on
        /// both returns; the result only tells whether the application key exists.
        /// </summary>
        public static bool GetProductRegestryInfo(out string strMode, out string strDate, out string strId)
        {
            strMode = "a";
            strDate = ShareElement.DateTimeToStr(DateTime.Now,0);
            strId = "";

            Microsoft.Win32.RegistryKey regCompanyName = GetCurrentAppRegistryKey();
            if (regCompanyName == null) return false;
            return true;
        }
    }
}
