/*
 * Holds the program's shared state in static members and handles process start and exit. OnStartup
 * calls base.OnStartup, refuses a second running instance, and parses the raw command line. A
 * -report argument selects ReportWindow and records a txt path and a second path. Otherwise the
 * first segment containing IETN, IETH or IETJ becomes ArgsOpenFile. OnStartup also sets
 * appfilePath, the folder AnalyseSaveRecord combines with Record.xml. App_Startup sets the
 * registry key path, the trial flag, the theme dictionaries and fresh global objects, then reads
 * settings; App_Exit sets the globals back to null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

namespace OBDATEC
{
    public partial class App : Application
    {
        /// <summary>
        /// Initial value only; SetRegistryKey replaces it with a path built from its argument and
        /// the assembly name, and AppRegistryKey returns whichever value is current.
        /// </summary>
        private string _strAppRegistryKey = @"Software\calritra\IXREMEX_IET";

        public static readonly int Max_Hammer = 3;
        public static TestDayConverter testDataConverter = new TestDayConverter();
        public static FloatToStringConverter floatToStringConverter = new FloatToStringConverter();
        public static Int32ToStringConverter int32ToStringConverter = new Int32ToStringConverter();
        /// <summary>
        /// ShowWindow from user32 changes the show state of a window handle; OnStartup applies it
        /// to the main window of the instance that is already running.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        /// <summary>
        /// The global objects are created by InitializeGlobal and set to null by Close, so reads
        /// before InitializeGlobal or after App_Exit return null.
        /// </summary>
        public static CAppFile AppFile
        {
            get;
            set;
        }
        public static CAppFile AnalyApp
        {
            get;
            set;
        }
        public static CAppFile ExportApp
        {
            get;
            set;
        }

        public static CFileProject FileProject
        {
            get;
            set;
        }

        public static DislaySetting DisplaySetting
        {
            get;
            set;
        }
        public static PrintPageInfo PrintPageInfo
        {
            get;
            set;
        }
        public static PrintContentSetting PrintContentSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Assigned only in App_Startup, on both of its branches.
        /// </summary>
        public static bool IsTrialTimeOut
        {
            get;
            set;
        }
        /// <summary>
        /// 当前程序集名字
        /// </summary>
        public static String CurrentAssemblyName
        {
            get
            {
                // Names the assembly containing this code, which SetRegistryKey appends as the
                // last part of the registry path.
                return Assembly.GetExecutingAssembly().GetName().Name;
            }

        }
        public string AppRegistryKey
        {
            get
            {
                return _strAppRegistryKey;
            }
        }
        /// <summary>
        /// 加载编辑器主题
        /// </summary>
        private void InitializeTheme()
        {
            // App_Startup sets the flag just before calling, and this method clears it after
            // merging, so a repeated call does not add a second copy of the dictionaries.
            if (ConfigManage.IsLoadTheme)
            {
               string theme = ConfigManage.CurrentTheme;
                // The three dictionaries come from Theme/<CurrentTheme>/ and are merged in this
                // order; where two define the same key, WPF resolves it from the later one.
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(
                                  System.Windows.Application.LoadComponent(
                                   new System.Uri(string.Format("../Theme/{0}/GrayTheme.xaml", theme),
                                      System.UriKind.Relative))
                                   as ResourceDictionary);
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(
                                System.Windows.Application.LoadComponent(
                                 new System.Uri(string.Format("../Theme/{0}/WindowBaseStyle.xaml", theme),
                                 System.UriKind.Relative)) 
                                 as ResourceDictionary);
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(
                                  System.Windows.Application.LoadComponent(
                                  new System.Uri(string.Format("../Theme/{0}/UserControlBaseStyle.xaml", theme),
                                  System.UriKind.Relative))
                                  as ResourceDictionary);
                ConfigManage.IsLoadTheme = false; //只需要加载一次
             } 

        }
        /// <summary>
        /// 全局类初始化
        /// </summary>
        public void InitializeGlobal()
        {
            // Each call replaces all seven objects with new instances and discards whatever state
            // the previous ones held.
            AppFile = new CAppFile();
            AnalyApp = new CAppFile();
            ExportApp = new CAppFile();
            FileProject = new CFileProject();
            DisplaySetting = new DislaySetting();
            PrintPageInfo = new PrintPageInfo();
            PrintContentSetting = new PrintContentSetting();
        }
        private void Close()
        {
            AppFile = null;
            AnalyApp = null;
            ExportApp = null;
            FileProject = null;
            DisplaySetting = null;
            PrintPageInfo = null;
            PrintContentSetting = null;
        }
        /// <summary>
        /// 创建应用程序的注册表树
        /// </summary>
        /// <param name="RegistryKey">父级节点名</param>
        private void SetRegistryKey(string RegistryKey)
        {
            // With parent name P and assembly name A, the result is Software\P\A; CRegeditOpt is
            // then asked to create the parent key.
            _strAppRegistryKey = @"Software\" + RegistryKey + @"\" + CurrentAssemblyName;
            //创建父级注册表节点

            CRegeditOpt.CreateAppRegistryKey(RegistryKey);
        }

        //创建基本设置子项
        private bool CreateBaseSettingKey()
        {
            return CRegeditOpt.CreateRegistrySubKey("BaseSetting");
        }
        
        private bool IsTimeOutForTrial()
        {
            CTrialAndLogin trialtimeout = new CTrialAndLogin();
            trialtimeout.IsInTrial();
            return false;
      
        }

        /// <summary>
        /// 应用程序启动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            SetRegistryKey("calritra");
            // The trial check runs only when the BaseSetting subkey could be created; otherwise
            // the flag is set to false directly.
            if(CreateBaseSettingKey())
            {
                IsTrialTimeOut = IsTimeOutForTrial();
            }
            else
            {
                IsTrialTimeOut = false;
            }

            ConfigManage.IsLoadTheme = true;
            InitializeTheme();
            InitializeGlobal();
            OBDATEC.MainWindow.ReadSetting();
        }
        /// <summary>
        /// Results of command-line parsing in OnStartup; in report mode IsArgsOpenFile stays false
        /// and ArgsOpenFile stays empty.
        /// </summary>
        public static bool IsArgsOpenFile = false;
        public static string ArgsOpenFile = string.Empty;
        public static bool IsReportMode = false;
        public static string ReportProjectFileTxtPath = string.Empty;
        public static string ReportModeFilePath = string.Empty;
        /// <summary>
        /// Stays empty when no command-line segment contains the executable name, and Record.xml
        /// then resolves against the current directory.
        /// </summary>
        public static string appfilePath = "";
        protected override void OnStartup(StartupEventArgs e)
        {
            // base.OnStartup raises the Startup event, so any Startup handlers run before the
            // instance check and argument parsing below.
            base.OnStartup(e);
            string curfilename = string.Empty;
            Process instance = Process.GetCurrentProcess();
            // Any other process with the same process name counts as a running instance; finding
            // one shuts this application down and acts on that process's window.
            foreach (Process process in Process.GetProcessesByName(instance.ProcessName))
            {
                if (process.Id != instance.Id)
                {
                    MessageBox.Show("程序已启动!");
                    // Shutdown does not leave this method, so ShowWindow still runs; the return
                    // then skips all argument parsing.
                    System.Windows.Application.Current.Shutdown();
                    // 取得窗口显示模式  
                    ShowWindow(process.MainWindowHandle, 3);
                    return;
                }
            }
            if (e.Args.Length != 0)
            {
                #region 获取程序参数
                // Only an exact -report argument switches modes, and finding it also rules out
                // opening a file from the arguments.
                for (int i = 0; i < e.Args.Length; i++)
                {
                    if (e.Args[i] == "-report")
                    {
                        IsReportMode = true;
                        IsArgsOpenFile = false;
                        break;
                    }
                }
                // The raw command line keeps the quotes that e.Args strips, and splitting on the
                // quote character separates quoted paths from the text between them: "C:\a\X.exe"
                // -report "D:\r.txt" "D:\m.dat" gives an empty part, C:\a\X.exe, -report padded
                // with spaces, D:\r.txt, a single space, D:\m.dat, and an empty part.
                string parameter = Environment.CommandLine;
                if (IsReportMode)
                {
                    string strReportFileTxt = string.Empty;
                    string strModeFilePath = string.Empty;
                    string[] strPath = parameter.Split(new char[] { '\"' });
                    for (int i = 0; i < strPath.Length; i++)
                    {
                        if (strPath[i].Contains("txt"))
                        {
                            strReportFileTxt = strPath[i];
                        }
                        // strModeFilePath ends as the last non-empty segment at or after the txt
                        // segment: D:\m.dat in that example, and the txt path itself when no later
                        // path follows. A segment of spaces also counts as non-empty.
                        if (strReportFileTxt != string.Empty && strPath[i] != "")
                        {
                            strModeFilePath = strPath[i];
                        }
                    }
                    ReportProjectFileTxtPath = strReportFileTxt;
                    ReportModeFilePath = strModeFilePath;
                    // Replacing StartupUri here makes ReportWindow the first window shown.
                    this.StartupUri = new System.Uri("ReportWindow/ReportWindow.xaml", UriKind.Relative);
                }
                else
                {
                    string[] strPath = parameter.Split(new char[] { '\"' });
                    for (int i = 0; i < strPath.Length; i++)
                    {
                        // The first segment containing IETN, IETH or IETJ anywhere wins and ends
                        // the loop, so an exe segment after it is never examined.
                        if (strPath[i].Contains("IETN") || strPath[i].Contains("IETH") || strPath[i].Contains("IETJ"))
                        {
                            curfilename = strPath[i].TrimStart();
                            IsArgsOpenFile = true;
                            break;
                        }
                        if (strPath[i].Contains("BELVOVIK.exe"))
                        {
                            // Cuts the exe segment at its last backslash, so C:\a\X.exe gives
                            // C:\a.
                            appfilePath = strPath[i].Remove(strPath[i].LastIndexOf("\\"));
                        }
                    }
                    // An unquoted command line leaves the exe and the file in one segment.
                    // Dropping everything through ".exe" and the following separator keeps the
                    // file path: "C:\a\BELVOVIK.exe D:\f.IETN" gives "D:\f.IETN".
                    int index = curfilename.IndexOf(".exe");
                    if (index != -1)
                    {
                        curfilename = curfilename.Remove(0, index + 5);
                    }
                    ArgsOpenFile = curfilename;
                }
                #endregion
            }
            // With no file argument, report mode included, appfilePath becomes the current
            // directory whenever a segment contains the executable name. This overrides any folder
            // taken from the exe path above.
            if(!IsArgsOpenFile)
            {
                string[] str = Environment.CommandLine.Split(new char[] { '\"' });
                foreach(string strpath in str)
                {
                    if (strpath.Contains("BELVOVIK.exe"))
                    {
                        appfilePath = Environment.CurrentDirectory;
                    }
                }
            }
          
        }
        private void App_Exit(object sender, ExitEventArgs e)
        {
            // Sets the static globals back to null on exit.
            Close();
        }
    }
}
