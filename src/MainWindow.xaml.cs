/*
 * Hosts the main view and routes each command to the open project file and its views. The
 * detection type is fixed first, either from the command-line file name or from a dialog. Settings
 * in Setting.xml beside the program are read at startup and written when the window closes. Wave
 * commands act on the hammer selected by App.AppFile's LastLine, LastPoint and CurIndexWave and
 * then redraw it. Report commands collect their files through SetOutFileList. The bReportView and
 * bCopyWave flags feed the CanExecute handlers, and a successful OpenFile resets both.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using System.Xml;
using Microsoft.Win32;
using OBDATEC.Info;
using OBDATEC.WordOffice;

namespace OBDATEC
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：选择检测类型，承载MainView，并把CustomCommands的每个命令接到已有的代码上
    /// </summary>
    public partial class MainWindow : Window
    {
        //设置文件，与程序放在一起
        private static readonly string SettingFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setting.xml");
        /// <summary>
        /// Status bar slots: 0 holds messages, 1 the software name and 2 the open file's path.
        /// UpdateStatusInfo throws for any other index.
        /// </summary>
        private TextBlock[] statusInfo;
        private bool bReportView = false;   //报告视图（文件表格）
        private bool bCopyWave = false;     //已复制波形处理

        public MainWindow()
        {
            // The controls read softType in their constructors, so the type is chosen before
            // InitializeComponent builds them.
            SetSoftType();
            // This suffix builds the filters of the open and save-as dialogs.
            App.FileProject.fileSuffixName = App.FileProject.GetFileSuffixName();
            App.PrintContentSetting = new PrintContentSetting();

            InitializeComponent();
            // The array can only be built after InitializeComponent creates the named text blocks,
            // so UpdateStatusInfo must not run before this line.
            statusInfo = new TextBlock[] { StatusInfo0, StatusInfo1, StatusInfo2 };
            Title = myAppVersionInfo.AppName + " - " + App.FileProject.SoftName;
            UpdateStatusInfo(App.FileProject.SoftName, 1);
        }

        //命令行文件按扩展名定类型（同ReportWindow），否则由用户选择
        private void SetSoftType()
        {
            // Matching is a case-sensitive substring test on the whole path, in the order IETH,
            // IETN, IETJ, so the first marker found wins. A path with none of them keeps the
            // default type.
            if (App.IsArgsOpenFile)
            {
                if (App.ArgsOpenFile.Contains("IETH"))
                {
                    App.FileProject.softType = SoftType.Thickness;
                    App.FileProject.SoftName = "灌浆质量检测";
                }
                else if (App.ArgsOpenFile.Contains("IETN"))
                {
                    App.FileProject.softType = SoftType.Quality;
                    App.FileProject.SoftName = "内部质量检测";
                }
                else if (App.ArgsOpenFile.Contains("IETJ"))
                {
                    App.FileProject.softType = SoftType.Combination;
                    App.FileProject.SoftName = "结合面质量检测";
                }
                // The dialog is skipped for every command-line file, whether or not it matched.
                return;
            }
            // Not owned: this window is not shown yet. Closing the dialog keeps the default type.
            new DlgSoftType().ShowDialog();
        }

        #region 设置的读写
        //App启动时读取（主窗口与报告模式都用）
        public static void ReadSetting()
        {
            // Without a settings file, every part keeps its defaults.
            if (!File.Exists(SettingFile))
            {
                return;
            }
            // Only malformed XML is ignored. Load fails before any Read runs, so no part changes
            // in that case; other exceptions from the Read calls propagate.
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(SettingFile);
                XmlNodeList nodes = xml.DocumentElement.ChildNodes;
                // Every part receives the same full list of Item nodes and finds its own among
                // them.
                App.FileProject.SystemSet.Read(nodes);
                App.FileProject.DisplaySet.Read(nodes);
                App.FileProject.Read(nodes);
            }
            catch (XmlException)
            {
            }
        }

        private void SaveSetting()
        {
            // The whole file is rebuilt on each save: a Setting root with one Item for SystemSet,
            // one for DisplaySet and one for the project.
            XmlDocument xml = new XmlDocument();
            XmlElement root = xml.CreateElement("Setting");
            xml.AppendChild(root);
            // Each Read picks the node whose last child is its own element, so every part is
            // saved under a node of its own.
            App.FileProject.SystemSet.Save(xml, AddNode(xml, root));
            App.FileProject.DisplaySet.Save(xml, AddNode(xml, root));
            App.FileProject.Save(xml, AddNode(xml, root));
            // IO and access failures are dropped, so the window still closes, but that session's
            // settings are not written.
            try
            {
                xml.Save(SettingFile);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private static XmlElement AddNode(XmlDocument xml, XmlElement root)
        {
            // Appends an empty Item to the root and returns it for one part's Save to fill.
            XmlElement node = xml.CreateElement("Item");
            root.AppendChild(node);
            return node;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Settings are written once, after the window has closed.
            SaveSetting();
            base.OnClosed(e);
        }
        #endregion

        #region 供各控件调用
        public void UpdateStatusInfo(string strInfo, int index)
        {
            statusInfo[index].Text = strInfo;
        }

        /// <summary>
        /// The folder scan reloads App.AppFile for every file it reads, so the chosen file is
        /// opened last and App.AppFile ends holding it.
        /// </summary>
        public bool OpenFile(string filePath)
        {
            // The previous path is kept so it can be restored if the new file fails to load.
            string oldFile = App.FileProject.OpenFile;
            // OpenFile is set before GetPath and before the read, so both use the new path.
            App.FileProject.OpenFile = filePath;
            App.FileProject.GetPath();
            if (!App.AppFile.OpenFile(filePath))
            {
                // The scan has reloaded App.AppFile: the file shown before is read again.
                App.FileProject.OpenFile = oldFile;
                // An empty old path means nothing was open before, so nothing is reloaded.
                if (oldFile != string.Empty)
                {
                    App.FileProject.UpdateOpenIndex();
                    App.AppFile.OpenFile(oldFile);
                }
                UpdateStatusInfo("打开工程文件失败", 0);
                return false;
            }
            // CopyChanNo and CopyIndex point into the previous file's operate grid, so paste is
            // disabled for the new file.
            bCopyWave = false;
            // Loading a file always leaves the report view and returns to the wave view.
            if (bReportView)
            {
                myMainView.Switch(0);
                bReportView = false;
            }
            myMainView.SetHandle();
            myMainView.paraBar.InitialTreeNode(App.FileProject.FileDocumentPath, App.FileProject.FilePath, App.FileProject.IsFileAnalyse);
            UpdateStatusInfo(filePath, 2);
            // Makes the CanExecute handlers run now, so commands that need an open file update
            // without waiting for user input.
            CommandManager.InvalidateRequerySuggested();
            return true;
        }

        //命令行给出的文件
        public void OpenFileByClickDocument()
        {
            // The command-line path goes through the parameter bar, just as a file chosen in the
            // open dialog does.
            myMainView.paraBar.SwitchItemPro(App.ArgsOpenFile);
        }

        public void SetHighPass(int highPass)
        {
            // With no open file, the value is ignored. Otherwise only the current hammer of the
            // current point is filtered and then redrawn.
            if (!App.AppFile.IsOpen)
            {
                return;
            }
            App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].SetHighPass(App.AppFile.CurIndexWave, highPass);
            RedrawCurWave();
        }

        public void SetLowPass(int lowPass)
        {
            if (!App.AppFile.IsOpen)
            {
                return;
            }
            App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].SetLowPass(App.AppFile.CurIndexWave, lowPass);
            RedrawCurWave();
        }

        //读取波速文件(*.IETS)，列入StructInfo的波速列表
        public void ReadSpeed()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "波速文件(*.IETS)|*.IETS";
            dlg.Multiselect = true;
            if (dlg.ShowDialog(this) != true)
            {
                return;
            }
            // A file of its own reads each header, so App.AppFile keeps the open file.
            CAppFile speedFile = new CAppFile();
            // The list is cleared only after the dialog is confirmed; cancelling keeps the
            // previous list.
            App.FileProject.speedFiles.Clear();
            foreach (string fileName in dlg.FileNames)
            {
                int speed;
                // Files that OpenFileIETS rejects are skipped. No counts accepted files only, so
                // if three are chosen and the second is rejected, the numbers are 1 and 2.
                if (speedFile.OpenFileIETS(fileName, out speed))
                {
                    App.FileProject.speedFiles.Add(new SpeedFileInfo
                    {
                        No = App.FileProject.speedFiles.Count + 1,
                        FileName = Path.GetFileName(fileName),
                        FileSpeed = speed,
                        FileTime = File.GetCreationTime(fileName).ToString("yyyy-MM-dd HH:mm:ss")
                    });
                }
            }
            // The list is shown even when no file was accepted.
            myMainView.Info.LoadData(App.FileProject.speedFiles);
        }
        #endregion

        #region CanExecute
        private void IsFileOpen(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled while App.AppFile is null or has nothing open.
            e.CanExecute = App.AppFile != null && App.AppFile.IsOpen;
        }

        private void HasRecent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = App.FileProject != null && App.FileProject.strCurPath != string.Empty;
        }

        private void HasCopyWave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = bCopyWave && App.AppFile.IsOpen;
        }

        private void IsReportView(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = bReportView && App.AppFile.IsOpen;
        }

        private void HasResultView(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when a file is open and the curve view's result button is enabled.
            e.CanExecute = App.AppFile.IsOpen && myMainView.curveStaff.ResultViewBT.IsEnabled;
        }
        #endregion

        #region 文件
        private void OnOpenFile(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // The filter lists only files with the current type's suffix.
            dlg.Filter = string.Format("{0}(*.{1})|*.{1}", App.FileProject.SoftName, App.FileProject.fileSuffixName);
            if (App.FileProject.strCurPath != string.Empty)
            {
                // Starts in the folder of the last opened file, when one is known.
                dlg.InitialDirectory = Path.GetDirectoryName(App.FileProject.strCurPath);
            }
            if (dlg.ShowDialog(this) == true)
            {
                // The chosen file goes to the parameter bar, not straight to OpenFile.
                myMainView.paraBar.SwitchItemPro(dlg.FileName);
            }
        }

        private void OnRecent(object sender, ExecutedRoutedEventArgs e)
        {
            myMainView.paraBar.SwitchItemPro(App.FileProject.strCurPath);
        }

        private void OnSaveFile(object sender, ExecutedRoutedEventArgs e)
        {
            // SaveInfo runs before the file is written back to the path it was opened from.
            myMainView.SaveInfo();
            App.AppFile.SaveFile(App.FileProject.OpenFile, true);
            // The current point's bOprate flag is cleared only after the write. The tree is then
            // rebuilt with the file's updated analysis state.
            App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = false;
            App.FileProject.SetCurrentOpenFileAnalyse();
            myMainView.paraBar.InitialTreeNode(App.FileProject.FileDocumentPath, App.FileProject.FilePath, App.FileProject.IsFileAnalyse);
            UpdateStatusInfo("保存完毕", 0);
        }

        //另存后打开新文件
        private void OnSaveAs(object sender, ExecutedRoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = string.Format("{0}(*.{1})|*.{1}", App.FileProject.SoftName, App.FileProject.fileSuffixName);
            dlg.InitialDirectory = Path.GetDirectoryName(App.FileProject.OpenFile);
            dlg.FileName = Path.GetFileName(App.FileProject.OpenFile);
            if (dlg.ShowDialog(this) != true)
            {
                return;
            }
            myMainView.SaveInfo();
            // The copy is written first and then opened through the parameter bar, so later edits
            // go to the new file.
            App.AppFile.SaveFile(dlg.FileName, true);
            myMainView.paraBar.SwitchItemPro(dlg.FileName);
        }

        private void OnExportExcel(object sender, ExecutedRoutedEventArgs e)
        {
            string fileName = GetSaveName("Excel文件(*.xlsx)|*.xlsx");
            if (fileName == null)
            {
                return;
            }
            CMyExcel excel = new CMyExcel();
            // CreateExcel followed by SaveExcel writes the export. The count report below differs
            // only in calling DoCountInfo instead.
            excel.CreateExcel(fileName);
            excel.SaveExcel();
            UpdateStatusInfo("导出完毕：" + fileName, 0);
        }

        private void OnGenerateCountInfo(object sender, ExecutedRoutedEventArgs e)
        {
            string fileName = GetSaveName("Excel文件(*.xlsx)|*.xlsx");
            if (fileName == null)
            {
                return;
            }
            CMyExcel excel = new CMyExcel();
            excel.CreateExcel(fileName);
            excel.DoCountInfo();
            UpdateStatusInfo("导出完毕：" + fileName, 0);
        }

        private void OnPrintSettings(object sender, ExecutedRoutedEventArgs e)
        {
            new PropertyWindow("打印设置", App.PrintPageInfo, App.PrintContentSetting).ShowDialog();
        }

        private void OnPrintPre(object sender, ExecutedRoutedEventArgs e)
        {
            MemoryStream ms = new MemoryStream();
            // The XPS export into ms and the preview run only when SetOutFileList yields files and
            // the export succeeds.
            if (SetOutFileList() && new CMyWord().DoExportXps(ref ms))
            {
                new PrintPreviewWindow(ms).ShowDialog();
            }
        }

        private void OnPrint(object sender, ExecutedRoutedEventArgs e)
        {
            MemoryStream ms = new MemoryStream();
            if (!SetOutFileList() || !new CMyWord().DoExportXps(ref ms))
            {
                return;
            }
            // The printer dialog appears only after the XPS document has been built.
            PrintDialog dlg = new PrintDialog();
            if (dlg.ShowDialog() != true)
            {
                return;
            }
            // As PrintPreviewWindow.LoadXps: the XPS package is read from the stream.
            Package package = Package.Open(ms, FileMode.Open, FileAccess.Read);
            Uri uri = new Uri("pack://PrintDocument.xps");
            // PackageStore.AddPackage throws when the URI is already registered, so any earlier
            // entry is removed first.
            PackageStore.RemovePackage(uri);
            PackageStore.AddPackage(uri, package);
            XpsDocument xps = new XpsDocument(package, CompressionOption.SuperFast, uri.AbsoluteUri);
            dlg.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, App.FileProject.SoftName);
            // After printing, the document is closed and its URI unregistered, so the next print
            // can register it again.
            xps.Close();
            PackageStore.RemovePackage(uri);
        }

        private void OnExit(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region 波形
        private void OnRecoverCurChannel(object sender, ExecutedRoutedEventArgs e)
        {
            // Calls SetDataPara with the same arguments that OnRecoverChannels uses for every
            // point, here for the current point only.
            App.AppFile.SetDataPara(App.AppFile.LastLine, App.AppFile.LastPoint, 1, -1);
            myMainView.SetHandle();
        }

        private void OnRecoverChannels(object sender, ExecutedRoutedEventArgs e)
        {
            for (int line = 0; line < App.AppFile.projectInfo.Lines; line++)
            {
                for (int point = 0; point < App.AppFile.projectInfo.Points; point++)
                {
                    // Cells of the line-by-point grid can be null, and those points are skipped.
                    if (App.AppFile.operate[line, point] != null)
                    {
                        App.AppFile.SetDataPara(line, point, 1, -1);
                    }
                }
            }
            myMainView.SetHandle();
        }

        /// <summary>
        /// CopyChanNo keeps the test point (line * Points + point) and CopyIndex its hammer;
        /// PasteWave gives the current hammer that wave's processing.
        /// </summary>
        private void OnCopyWave(object sender, ExecutedRoutedEventArgs e)
        {
            App.AppFile.CopyChanNo = App.AppFile.LastLine * App.AppFile.projectInfo.Points + App.AppFile.LastPoint;
            App.AppFile.CopyIndex = App.AppFile.CurIndexWave;
            bCopyWave = true;
        }

        private void OnPasteWave(object sender, ExecutedRoutedEventArgs e)
        {
            int points = App.AppFile.projectInfo.Points;
            // Only the processing settings are copied; the target hammer keeps its own wave data.
            Data src = App.AppFile.operate[App.AppFile.CopyChanNo / points, App.AppFile.CopyChanNo % points].datas[App.AppFile.CopyIndex];
            DataOperate dst = App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint];
            int index = App.AppFile.CurIndexWave;
            // Filters go through SetHighPass and SetLowPass for the target hammer, while shifts,
            // inversion and cuts are assigned to its Data directly.
            dst.SetHighPass(index, src.HighPass);
            dst.SetLowPass(index, src.LowPass);
            dst.datas[index].MoveH = src.MoveH;
            dst.datas[index].MoveV = src.MoveV;
            dst.datas[index].Reverce = src.Reverce;
            dst.datas[index].LeftCut = src.LeftCut;
            dst.datas[index].RightCut = src.RightCut;
            // The time and spectrum ranges go through DataOperate setters, which take no hammer
            // index.
            dst.SetTimeExpend(src.TimeExpend);
            dst.SetSpecturmExpend(src.SpectrumExpend);
            RedrawCurWave();
        }

        private void OnMoveUp(object sender, ExecutedRoutedEventArgs e)
        {
            // Up and down shift by +1 or -1 steps of MoveProportion; left and right use MovePoints
            // instead.
            myMainView.curveStaff.SetMoveV(1, App.FileProject.SystemSet.MoveProportion);
        }

        private void OnMoveDown(object sender, ExecutedRoutedEventArgs e)
        {
            myMainView.curveStaff.SetMoveV(-1, App.FileProject.SystemSet.MoveProportion);
        }

        private void OnMoveLeft(object sender, ExecutedRoutedEventArgs e)
        {
            myMainView.curveStaff.SetMoveH(-1, App.FileProject.SystemSet.MovePoints);
        }

        private void OnMoveRigth(object sender, ExecutedRoutedEventArgs e)
        {
            myMainView.curveStaff.SetMoveH(1, App.FileProject.SystemSet.MovePoints);
        }

        private void OnReverce(object sender, ExecutedRoutedEventArgs e)
        {
            App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].SetReverse();
            RedrawCurWave();
        }

        //截取开关：显示数据按截取线重算
        private void OnCut(object sender, ExecutedRoutedEventArgs e)
        {
            // bCut applies project-wide, but only the hammers of the current point are recomputed
            // and redrawn here. The analysis result is refreshed once, after the loop.
            App.FileProject.bCut = !App.FileProject.bCut;
            CutItem.IsChecked = App.FileProject.bCut;
            DataOperate operate = App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint];
            for (int i = 0; i < operate.datas.Count; i++)
            {
                operate.GetShowData(i);
                myMainView.curveStaff.RedrawWave(i);
            }
            App.AppFile.GetAnalyResult();
        }

        private void OnOrgWave(object sender, ExecutedRoutedEventArgs e)
        {
            // The original-wave flag applies project-wide, so every wave is redrawn.
            App.FileProject.bOrgWave = !App.FileProject.bOrgWave;
            OrgWaveItem.IsChecked = App.FileProject.bOrgWave;
            myMainView.curveStaff.RedrawAll();
        }

        private void OnFillUp(object sender, ExecutedRoutedEventArgs e)
        {
            SetFill(FillMode.Forwardfill);
        }

        private void OnFillDown(object sender, ExecutedRoutedEventArgs e)
        {
            SetFill(FillMode.Backfill);
        }

        private void OnFillAll(object sender, ExecutedRoutedEventArgs e)
        {
            SetFill(FillMode.TwoWayfill);
        }

        private void OnNoFill(object sender, ExecutedRoutedEventArgs e)
        {
            SetFill(FillMode.Nofill);
        }

        private void SetFill(FillMode fill)
        {
            // Up maps to Forwardfill, down to Backfill and all to TwoWayfill. The mode applies
            // project-wide, and every wave is redrawn.
            App.FileProject.Fill = fill;
            myMainView.curveStaff.RedrawAll();
        }

        //时间细化：显示时长减半（恢复测点回到全长）
        private void OnTimeRefinement(object sender, ExecutedRoutedEventArgs e)
        {
            DataOperate operate = App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint];
            float fTime = operate.datas[operate.CurIndex].TimeExpend / 2;
            // Halving is refused once fewer than two sample intervals would remain. TimeExpend 10
            // with Inteval 2 gives 5 / 2, truncated to 2, so it is allowed; TimeExpend 6 gives 3 /
            // 2, truncated to 1, so it is refused.
            if ((int)(fTime / operate.Inteval) > 1)
            {
                operate.SetTimeExpend(fTime);
                RedrawCurWave();
            }
        }

        //频谱细化：频谱范围减半（恢复测点回到80000Hz）
        private void OnSpecturmRefinement(object sender, ExecutedRoutedEventArgs e)
        {
            DataOperate operate = App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint];
            // SpectrumExpend is halved by integer division, so 80000 becomes 40000 and 5 becomes
            // 2.
            if (operate.datas[operate.CurIndex].SpectrumLen >= 4)
            {
                operate.SetSpecturmExpend(operate.datas[operate.CurIndex].SpectrumExpend / 2);
                RedrawCurWave();
            }
        }

        //滤波：按StructInfo中的高通、低通频率滤波（同在其中按回车）
        private void OnPass(object sender, ExecutedRoutedEventArgs e)
        {
            int highPass, lowPass;
            // Each field is parsed on its own. A field that is not an integer is skipped while the
            // other is still applied, and each applied value triggers its own redraw.
            if (int.TryParse(myMainView.Info.FMin.Text, out highPass))
            {
                SetHighPass(highPass);
            }
            if (int.TryParse(myMainView.Info.FMax.Text, out lowPass))
            {
                SetLowPass(lowPass);
            }
        }

        private void RedrawCurWave()
        {
            // The analysis result is recomputed before the current hammer is redrawn, and then the
            // slider is flagged to repaint.
            App.AppFile.GetAnalyResult();
            myMainView.curveStaff.RedrawWave(App.AppFile.CurIndexWave);
            myMainView.Info.Slider.IsReDraw = true;
        }
        #endregion

        #region 视图
        private void OnMainView(object sender, ExecutedRoutedEventArgs e)
        {
            myMainView.curveStaff.SetView(ViewType.MainView);
        }

        private void OnSpectum(object sender, ExecutedRoutedEventArgs e)
        {
            myMainView.curveStaff.SetView(ViewType.SpecturmView);
        }

        private void OnAnalyView(object sender, ExecutedRoutedEventArgs e)
        {
            myMainView.curveStaff.SetView(ViewType.AnalyView);
        }

        //厚度分布图（结果视图）
        private void OnThinkness(object sender, ExecutedRoutedEventArgs e)
        {
            myMainView.curveStaff.SetView(ViewType.ResultView);
        }

        private void OnView2D(object sender, ExecutedRoutedEventArgs e)
        {
            SetResultView(true);
        }

        private void OnView3D(object sender, ExecutedRoutedEventArgs e)
        {
            SetResultView(false);
        }

        //结果视图切到2D或3D：与点击其切换按钮相同
        private void SetResultView(bool b2D)
        {
            // The result view is selected first in every case.
            myMainView.curveStaff.SetView(ViewType.ResultView);
            Result2D3DView view = myMainView.curveStaff.Draw2D3D;
            // The button is clicked only when the visible view differs from the one requested, for
            // example when 2D is showing and 3D is wanted. Raising Click runs the button's own
            // handler.
            if ((view.Draw2D.Visibility == Visibility.Visible) != b2D)
            {
                view.SwitchViewBT.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        #endregion

        #region 报告
        private void OnReport(object sender, ExecutedRoutedEventArgs e)
        {
            // The flag is set before switching, so SetOutFileList and the CanExecute handlers
            // already see the report view.
            bReportView = true;
            myMainView.Switch(1);
        }

        private void OnExitReport(object sender, ExecutedRoutedEventArgs e)
        {
            bReportView = false;
            myMainView.Switch(0);
        }

        private void OnWord(object sender, ExecutedRoutedEventArgs e)
        {
            string fileName = GetSaveName("Word文件(*.doc)|*.doc");
            // The file name is asked for first; cancelling skips SetOutFileList and its empty-list
            // prompt.
            if (fileName != null && SetOutFileList())
            {
                new CMyWord().DoExportWord(fileName);
                UpdateStatusInfo("输出完毕：" + fileName, 0);
            }
        }

        private void OnPic(object sender, ExecutedRoutedEventArgs e)
        {
            string fileName = GetSaveName("图片(*.bmp)|*.bmp");
            if (fileName != null && SetOutFileList())
            {
                new CMyWord().DoExportBmp(fileName);
                UpdateStatusInfo("输出完毕：" + fileName, 0);
            }
        }

        /// <summary>
        /// The report view exports the files ticked in its grid; the single-file view exports
        /// the open file. Reports read the files from disk.
        /// </summary>
        private bool SetOutFileList()
        {
            if (bReportView)
            {
                myMainView.gridStaff.OutFile();
            }
            else
            {
                // The list is replaced, not appended to, so only the open file is output.
                App.FileProject.OutFileList.Clear();
                App.FileProject.OutFileList.Add(App.FileProject.OpenFile);
            }
            // An empty list stops every export with a prompt.
            if (App.FileProject.OutFileList.Count == 0)
            {
                myMessageBox.Show("请选择要输出的文件！");
                return false;
            }
            return true;
        }

        private string GetSaveName(string filter)
        {
            // Returns null when the dialog is cancelled, and every caller checks for it.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = filter;
            if (dlg.ShowDialog(this) != true)
            {
                return null;
            }
            return dlg.FileName;
        }
        #endregion

        #region 设置、关于
        private void OnSystemSet(object sender, ExecutedRoutedEventArgs e)
        {
            new PropertyWindow("系统设置", App.FileProject.SystemSet).ShowDialog();
        }

        private void OnDisplaySetting(object sender, ExecutedRoutedEventArgs e)
        {
            new DisplaySettingWindow(this).ShowDialog();
            // Redraws only when a file is open.
            if (App.AppFile.IsOpen)
            {
                myMainView.curveStaff.RedrawAll();
            }
        }

        private void OnAbout(object sender, ExecutedRoutedEventArgs e)
        {
            myMessageBox.Show(myAppVersionInfo.AppName + "\n版本日期：" + myAppVersionInfo.AppVersionDate, "关于");
        }
        #endregion
    }
}
