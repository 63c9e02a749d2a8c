/*
 * Hosts the curve panel, the model grid and the GridStaff file table, and Switch chooses which
 * group is visible. The constructor subscribes to curveStaff's line and wave events and binds the
 * structure and range number boxes two-way to App.AppFile.analyResult. SetModel copies the line
 * and point layout from App.AppFile.projectInfo into Model and classifies every cell into a
 * CheckState; SetHandle and each line change from curveStaff run it. Changing the sort mode
 * re-sorts App.FileProject's files and rebuilds the folder tree in paraBar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Diagnostics;

namespace OBDATEC
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
            curveStaff.ChangeLine += new ChangeLine(OnChangeLine);
            curveStaff.ChangeIndexWave += new ChangeIndexWave(OnChangeIndexWave);

            SetTextBinding(structureNo, TextBox.TextProperty, App.AppFile.analyResult, "StructureNo");
            SetTextBinding(checkRangeNo, TextBox.TextProperty, App.AppFile.analyResult, "CheckRangeNo");
            // Starts in the curve view (type 0).
            Switch();
        }
        private void OnChangeIndexWave()
        {
            // Only sets the redraw flag on Info.Slider; the redraw itself happens elsewhere.
            Info.Slider.IsReDraw = true;
        }
        private void SetTextBinding(DependencyObject textBox, DependencyProperty dependencyProperty, object obj, string name)
        {
            Binding binding = new Binding(name);
            binding.Source = obj;
            binding.Mode = BindingMode.TwoWay;
            // PropertyChanged pushes each keystroke to the source at once, rather than waiting
            // until the box loses focus.
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(textBox, dependencyProperty, binding);
        }

        private void SwitchDisplayMode(object sender, EventArgs e)
        {
        }

        public void SaveInfo()
        {
            // Copies the box text into the result explicitly before the info panel and the 2D/3D
            // view save their own state.
            App.AppFile.analyResult.StructureNo = structureNo.Text;
            App.AppFile.analyResult.CheckRangeNo = checkRangeNo.Text;

            Info.SaveProInfo();

            curveStaff.Draw2D3D.SaveInfo();
        }

        private void RankMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Does nothing until a file is open. Indexes 0, 1 and 2 map to the three sort types;
            // any other index keeps the previous type but still re-sorts and rebuilds the tree.
            if (App.AppFile.IsOpen == true)
            {
                if (RankMode.SelectedIndex == 0)
                {
                    //主工程文件名
                    App.FileProject.m_FileSortType = FileSortType.BaseProName;
                }
                if (RankMode.SelectedIndex == 1)
                {
                    //数据文件名
                    App.FileProject.m_FileSortType = FileSortType.BaseFileName;
                }
                if (RankMode.SelectedIndex == 2)
                {
                    //测试时间
                    App.FileProject.m_FileSortType = FileSortType.BaseTeseDate;
                }
                //排序后的文件列表
                App.FileProject.SortFile();
                //更新目录树显示
                paraBar.InitialTreeNode(App.FileProject.FileDocumentPath, App.FileProject.FilePath, App.FileProject.IsFileAnalyse);
            }
        }
        //更新数据
        public void SetHandle()
        {
            SetModel();
            curveStaff.SetValue();
            App.AppFile.SetTestInfoResult(true);
        }

        //视图大小变化
        private void OnSizeChange(object sender, SizeChangedEventArgs e)
        {
        }
        
        //更新拼板视图
        public void SetModel()
        {
                Model.Lines = App.AppFile.projectInfo.Lines;
                Model.Points = App.AppFile.projectInfo.Points;
                Model.PointDis = App.AppFile.projectInfo.PointDis;
                Model.LineDis = App.AppFile.projectInfo.LineDis;
                Model.curLine = App.AppFile.LastLine;
                Model.curPoint = App.AppFile.LastPoint;
                // A new array sized Lines by Points is made on every call; App.AppFile.operate
                // must be at least that size.
                Model.checkState = new CheckState[Model.Lines, Model.Points];
                for (int line = 0; line < Model.Lines; line++)
                {
                    for (int point = 0; point < Model.Points; point++)
                    {
                        // A missing entry gives NoCheck. An analysed entry with suspicious status
                        // 1, 2 or 3 gives Suspicious, and any other analysed entry gives Analy. An
                        // entry that is present but not analysed gives Checked. Example: bAnaly
                        // true with status 2 gives Suspicious; status 0 gives Analy.
                        if (App.AppFile.operate[line, point] == null)
                        {
                            Model.checkState[line, point] = CheckState.NoCheck;
                        }
                        else if (App.AppFile.operate[line, point].bAnaly == true)
                        {
                            if ((App.AppFile.operate[line, point].SuspiciousPointStatus == 1)
                                || (App.AppFile.operate[line, point].SuspiciousPointStatus == 2)
                                || (App.AppFile.operate[line, point].SuspiciousPointStatus == 3))
                            {
                                Model.checkState[line, point] = CheckState.Suspicious;
                            }
                            else
                            {
                                Model.checkState[line, point] = CheckState.Analy;
                            }
                        }
                        else
                        {
                            Model.checkState[line, point] = CheckState.Checked;
                        }
                    }
                }

                // Only flags Model for redrawing after all cells are set.
                Model.IsReDraw = true;
        }

        //切换视图
        public void Switch(int type = 0)
        {
            // Type 0 shows the curve panels and type 1 shows the analysis table, which Update
            // refills; any other value changes nothing.
            if (type == 0)
            {
                gridleft1.Visibility = Visibility.Visible;
                curveStaff.Visibility = Visibility.Visible;

                Analy.Visibility = Visibility.Hidden;
                gridStaff.Visibility = Visibility.Hidden;
            }
            if (type == 1)
            {
                Analy.Visibility = Visibility.Visible;
                gridStaff.Visibility = Visibility.Visible;
                gridStaff.Update();

                gridleft1.Visibility = Visibility.Hidden;
                curveStaff.Visibility = Visibility.Hidden;
            }
        }

        public void OnChangeLine(int indexLine)
        {
            // indexLine is not used; the whole model is rebuilt from App.AppFile.
            SetModel();
        }
    }
}
