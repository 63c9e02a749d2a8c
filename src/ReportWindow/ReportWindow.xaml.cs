/*
 * Batch-exports Word reports for a list of data files whose paths are read, one per line, from the
 * text file at App.ReportProjectFileTxtPath. For each path, OK_click sets the shared
 * App.FileProject state and resets App.PrintContentSetting. It then checks the path with
 * App.AppFile.IsFileAnalyse, and if that passes, it hands the path to CMyWord to write a .doc
 * file. The outcome is written to the console as FAIL or END before the window closes.
 */
using OBDATEC.WordOffice;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace OBDATEC
{
    /// <summary>
    /// ReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReportWindow : Window
    {
        public ReportWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 从配置文件读取文件库路径
        /// </summary>
        /// <returns></returns>
        private System.Collections.Generic.List<string> GetProjectMessage()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            // If the list file is missing, an empty list is returned, and OK_click treats that as
            // failure.
            if (File.Exists(App.ReportProjectFileTxtPath))
            {
                using (FileStream fileStream = new FileStream(App.ReportProjectFileTxtPath, FileMode.Open, FileAccess.Read))
                {
                    // Passing true turns on byte order mark detection, so a BOM in the file
                    // overrides Encoding.Default.
                    using (StreamReader streamReader = new StreamReader(fileStream, System.Text.Encoding.Default, true))
                    {
                        streamReader.BaseStream.Seek(0L, SeekOrigin.Begin);
                        string item;
                        while ((item = streamReader.ReadLine()) != null)
                        {
                            list.Add(item);
                        }
                    }
                }
            }
            return list;
        }

        private void OK_click(object sender, RoutedEventArgs e)
        {
            System.Collections.Generic.List<string> ProjectMessage = GetProjectMessage();
            if (ProjectMessage.Count == 0)
            {
                Console.WriteLine("FAIL");
                this.Close();
                return;
            }
            CustomWait.Start();
            int exportedCount = 0;
            for (int i = 0; i < ProjectMessage.Count; i++)
            {
                // Clearing the list here means OutFileList holds only the current path when
                // DoExportWord runs.
                App.FileProject.OutFileList.Clear();
                // The first matching marker wins. If a line has none of the markers, it keeps the
                // softType and SoftName from the previous iteration.
                if (ProjectMessage[i].Contains("IETH"))
                {
                    App.FileProject.softType = SoftType.Thickness;
                    App.FileProject.SoftName = "灌浆质量检测";
                }
                else if (ProjectMessage[i].Contains("IETN"))
                {
                    App.FileProject.softType = SoftType.Quality;
                    App.FileProject.SoftName = "内部质量检测";
                }
                else if (ProjectMessage[i].Contains("IETJ"))
                {
                    App.FileProject.softType = SoftType.Combination;
                    App.FileProject.SoftName = "结合面质量检测";
                }
                // The suffix depends on softType, so it must be recomputed after softType is set
                // above.
                App.FileProject.fileSuffixName = App.FileProject.GetFileSuffixName();
                App.PrintContentSetting = new PrintContentSetting();
                if (App.AppFile.IsFileAnalyse(ProjectMessage[i]))
                {
                    exportedCount++;
                    App.FileProject.OutFileList.Add(ProjectMessage[i]);
                    // For "C:\d\a.b.x", this line leaves "a.b.x" and the next line trims it to
                    // "a.b". A path without a backslash is kept whole.
                    string reportName = ProjectMessage[i].Remove(0, ProjectMessage[i].LastIndexOf('\\') + 1);
                    reportName = reportName.Remove(reportName.LastIndexOf('.'));
                    CMyWord cMyWord = new CMyWord();
                    // Produces "<ReportModeFilePath>\a.b_yyyyMMddHHmmss.doc", with the timestamp
                    // taken to the second.
                    string strpath = App.ReportModeFilePath + "\\" + reportName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".doc";
                    cMyWord.DoExportWord(strpath, ProjectMessage[i]);
                }
            }
            // This is reached only when no entry was accepted by IsFileAnalyse.
            if (exportedCount == 0)
            {
                CustomWait.Stop();
                Console.WriteLine("FAIL");
                this.Close();
                return;
            }
            CustomWait.Stop();
            Console.WriteLine("END");
            this.Close();
        }

        private void Cancel_click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
