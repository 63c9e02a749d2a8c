/*
 * Lists the analysed files of the currently open folder of App.FileProject as grid rows with check
 * boxes. The user can reorder the rows and tick which ones to export, and the control draws a
 * structure image and a 2D waveform for the selected file. Update refills the rows through
 * GetNumber, which opens each analysed file through App.AnalyApp to read its result fields, then
 * selects the row for App.FileProject.strCurPath and draws. checkedCount and allCheck mirror the
 * tick state so CheckBoxStatus can set the header box to checked, unchecked or indeterminate.
 * OutFile copies the ticked rows' full paths into App.FileProject.OutFileList in their current
 * grid order.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Xps.Packaging;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace OBDATEC
{
    public partial class GridStaff : UserControl
    {
        public event SwitchPileType PileType;

        //传入数据
        List<FilesInfo> fileInfoList = new List<FilesInfo>();
        //传入速度值
        List<float> speedList = new List<float>();

        private int checkedCount = new int();
        private bool allCheck = new bool();

        public GridStaff()
        {
            InitializeComponent();
        }

        //更新单元格数据
        public void Update()
        {
            // Detach first, because GetNumber refills the same list instance and the grid would
            // not otherwise rebuild its rows.
            dataGrid.ItemsSource = null;
            AllCheck.IsChecked = true;
            allCheck = true;
            dataGrid.ItemsSource = GetNumber();

            if (fileInfoList.Count() <= 0)
            {
                AllCheck.IsEnabled = false;
                AllCheck.IsChecked = false;
            }
            else
            {
                AllCheck.IsEnabled = true;
                if (fileInfoList.Count() > 0)
                {
                    // GetNumber leaves the last analysed file open in App.AnalyApp, so the first
                    // file is opened again before a row is chosen.
                    App.AnalyApp.OpenFile(fileInfoList[0].StrPath + "\\" + fileInfoList[0].Name, true);
                    // A row whose path matches the current file is selected and the loop stops;
                    // every non-matching row resets the selection to 0. If no row matches, row 0
                    // stays selected. Example: with three rows and the current file in row 2, the
                    // index goes 0, 0, then 2.
                    for (int i = 0; i < fileInfoList.Count; i++)
                    {
                        if (fileInfoList[i].StrPath + "\\" + fileInfoList[i].Name == App.FileProject.strCurPath)
                        {
                            dataGrid.SelectedIndex = i;
                            break;
                        }
                        else
                        {
                            dataGrid.SelectedIndex = 0;
                        }
                    }
                    // GetNumber ticks every row, so the count starts equal to the row count and
                    // the header box shows checked.
                    checkedCount = fileInfoList.Count();
                    ShowView();
                    CheckBoxStatus();
                }
            }
        }

        public void OutFile()
        {
            App.FileProject.OutFileList.Clear();
            for (int i = 0; i < fileInfoList.Count(); i++)
            {
                if (fileInfoList[i].CheckData)
                {
                    App.FileProject.OutFileList.Add(fileInfoList[i].StrPath + "\\" + fileInfoList[i].Name);
                }
            }
        }
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The row index and the selected item refer to the same entry, because the grid's
            // source is fileInfoList itself.
            FilesInfo info = dataGrid.SelectedItem as FilesInfo;
            int index = dataGrid.SelectedIndex;
            if (info != null)
            {
                App.AnalyApp.OpenFile(fileInfoList[index].StrPath + "\\" + info.Name, true);
                ShowView();
            }
        }

        /// <summary>
        /// Three-state header: all rows ticked gives true, some gives null (indeterminate), none
        /// gives false. Example: 5 rows with 2 ticked gives null.
        /// </summary>
        private void CheckBoxStatus()
        {
            if (checkedCount == fileInfoList.Count)
            {
                AllCheck.IsChecked = true;
                allCheck = true;
            }
            else if (checkedCount > 0)
            {
                AllCheck.IsChecked = null;
                allCheck = false;
            }
            else
            {
                AllCheck.IsChecked = false;
                allCheck = false;
            }
        }

        private void OnCheckData(object sender, RoutedEventArgs e)
        {
            // The count is rebuilt from scratch on each tick event rather than adjusted, so it
            // always matches the rows' CheckData flags.
            checkedCount = 0;
            for (int i = 0; i < fileInfoList.Count(); i++)
            {
                if (fileInfoList[i].CheckData)
                {
                    checkedCount++;
                }
            }
            CheckBoxStatus();
        }

        private void AllCheckFile(object sender, RoutedEventArgs e)
        {
            // Any state other than true, including the indeterminate null, is treated as "untick
            // all".
            if (AllCheck.IsChecked == true)
            {
                allCheck = true;
                checkedCount = fileInfoList.Count();
            }
            else
            {
                allCheck = false;
                checkedCount = 0;
            }
            // Detaching and reattaching the source makes every row re-read its changed CheckData
            // value.
            dataGrid.ItemsSource = null;
            for (int i = 0; i < fileInfoList.Count(); i++)
            {
                fileInfoList[i].CheckData = allCheck;
            }
            dataGrid.ItemsSource = fileInfoList;
            CheckBoxStatus();
        }

        //上移到头
        private void OnSelUpTop(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedIndex > 0)
            {
                // Moves the row within the underlying list; Items.Refresh is needed because a List
                // raises no change notifications. NO values keep their original numbers.
                FilesInfo file = dataGrid.SelectedItem as FilesInfo;
                fileInfoList.Remove(file);
                fileInfoList.Insert(0, file);
                dataGrid.Items.Refresh();
            }
        }

        //下移到底
        private void OnSelDownBottom(object sender, RoutedEventArgs e)
        {
            // Acts only when a row is selected and it is not already the last one.
            if (dataGrid.SelectedIndex >= 0 && dataGrid.SelectedIndex != fileInfoList.Count - 1)
            {
                FilesInfo file = dataGrid.SelectedItem as FilesInfo;
                fileInfoList.Remove(file);
                fileInfoList.Add(file);
                dataGrid.Items.Refresh();
            }
        }

        //上移
        private void OnSelUp(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedIndex > 0)
            {
                FilesInfo file = dataGrid.SelectedItem as FilesInfo;
                fileInfoList.Remove(file);
                // The insert position is SelectedIndex - 1, read after the removal from the list.
                fileInfoList.Insert(dataGrid.SelectedIndex - 1, file);
                dataGrid.Items.Refresh();
            }
        }

        //下移
        private void OnSelDown(object sender, RoutedEventArgs e)
        {
            // Requires a selection that is not the last row, so the row has a place below it to
            // move to.
            if (dataGrid.SelectedIndex >= 0 && dataGrid.SelectedIndex < fileInfoList.Count - 1)
            {
                FilesInfo file = dataGrid.SelectedItem as FilesInfo;
                fileInfoList.Remove(file);
                fileInfoList.Insert(dataGrid.SelectedIndex + 1, file);
                dataGrid.Items.Refresh();
            }
        }

        //获取初始值
        private List<FilesInfo> GetNumber()
        {
            fileInfoList.Clear();
            // count advances only for analysed files, so NO runs without gaps. Example: flags
            // [true, false, true] give NO 1 and 2.
            int count = 0;
            // FileOpenDocumentIndex counts folders from 1, so one is subtracted to index the
            // per-folder lists.
            int FileOpenDocumentIndex = App.FileProject.FileOpenDocumentIndex - 1;

            for (int i = 0; i < App.FileProject.FilePath[FileOpenDocumentIndex].Length; i++)
            {
                if (App.FileProject.IsFileAnalyse[FileOpenDocumentIndex][i])
                {
                    count++;
                    FilesInfo value = new FilesInfo();
                    // Each file is opened only to read its result fields from App.AnalyApp. This
                    // leaves the last analysed file open when the loop ends.
                    App.AnalyApp.OpenFile(App.FileProject.FileDocumentPath[FileOpenDocumentIndex] + "\\" + App.FileProject.FilePath[FileOpenDocumentIndex][i], true);
                    value.CheckData = true;
                    value.NO = count;
                    value.Name = App.FileProject.FilePath[FileOpenDocumentIndex][i];
                    value.StructureNo = App.AnalyApp.analyResult.StructureNo;
                    value.CheckRangeNo = App.AnalyApp.analyResult.CheckRangeNo;
                    value.CheckDay = App.AnalyApp.analyResult.CheckDay;
                    value.CheckResult = App.AnalyApp.SuspiciousResult;
                    value.StrPath = App.FileProject.FileDocumentPath[FileOpenDocumentIndex];
                    fileInfoList.Add(value);
                }
            }
            return fileInfoList;
        }

        //绘制模型视图
        public void SetModelView()
        {
            drawStructModel.Source = null;
            OBDATEC.Draw.StructView structView = new OBDATEC.Draw.StructView();
            structView.SetAnalyModel(App.AnalyApp);
            WriteableBitmap wb = null;
            // The bitmap is sized from the Image element's Width and Height, cast to int.
            structView.ExportAnalyseWave(ref wb, (int)drawStructModel.Width, (int)drawStructModel.Height, App.AnalyApp, 0);
            drawStructModel.Source = wb;
        }
        //绘制2d视图
        public void Set2DView()
        {
            draw2DView.Source = null;
            OBDATEC.Draw.ChromatogramData lineData = new OBDATEC.Draw.ChromatogramData();//处理
            OBDATEC.Draw.Draw2D draw2d = new OBDATEC.Draw.Draw2D();
            // The GF software type feeds the grouting model to the chart; every other type feeds
            // the analysis model.
            if (App.FileProject.softType != SoftType.GF)
            {
                lineData.SetAnalyModel(App.AnalyApp);
                draw2d.data = lineData;
            }

            else if (App.FileProject.softType == SoftType.GF)
            {
                lineData.SetGroutingModel(App.AnalyApp);
                draw2d.data = lineData;
            }
            WriteableBitmap wb = null;
            draw2d.ExportAnalyseWave(ref wb, (int)draw2DView.Width, (int)draw2DView.Height, 0);
            draw2DView.Source = wb;
        }

        /// <summary>
        /// Both views render whatever file App.AnalyApp has open, so a file must be opened before
        /// this is called.
        /// </summary>
        public void ShowView()
        {
            MainWindow main = Application.Current.MainWindow as MainWindow;
            SetModelView();
            Set2DView();
        }
    }
}
