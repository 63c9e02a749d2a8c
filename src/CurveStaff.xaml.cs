/*
 * Shows the hammer-strike waveforms and spectra of the selected test cell (App.AppFile.LastLine,
 * LastPoint), along with a thickness profile along one line of the grid, in four switchable views.
 * The constructor builds MaxWaves wave plots and MaxWaves spectrum plots once. SetValue then loads
 * a cell: it takes a snapshot of the cell's DataOperate and analysis values, fills the first
 * Hammers plots through WaveDataSet, SetWaveView and SetSpecturmView, lays out the view, and
 * rebuilds the profile through SetResult and UpdateReslut. Edits to a strike (cuts, shifts,
 * choosing the strike) are written into App.AppFile.operate and followed by RedrawWave. RedrawWave
 * refreshes the small plots and, for the selected strike, the large analysis plots, data grid,
 * 2D/3D view and profile. State is shared through App.AppFile and App.FileProject: Direction
 * chooses whether the profile runs along an X line or a Y point column, and ShowLine picks which
 * one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using OBDATEC.Info;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using OBDATEC.Draw;
using System.Drawing;

namespace OBDATEC
{
    /// <summary>
    /// CurveStaff.xaml 的交互逻辑
    /// </summary>
    public partial class CurveStaff : UserControl
    {
        /// <summary>
        /// One small waveform plot per strike slot, created in the constructor and placed one per
        /// row of the Waves grid; only the first Hammers slots carry data, the rest are cleared by
        /// WaveDataSet.
        /// </summary>
        public DrawWaveBase[] drawWave;
        /// <summary>
        /// Spectrum plots parallel to drawWave, with the same index per strike, placed one per row
        /// of the Specturms grid.
        /// </summary>
        public DrawSpectrum[] spectrumAnaly;

        /// <summary>
        /// Fixed number of plot slots; Hammers must not exceed it, since every per-strike loop
        /// indexes drawWave and spectrumAnaly directly with 0..Hammers-1.
        /// </summary>
        private static int MaxWaves = 63; //the max wave numbers
        private bool bAnaly;

        /// <summary>
        /// Index of the selected strike for the current cell. It is copied from
        /// App.AppFile.CurIndexWave in SetValue and updated by OnChangeIndex, and it decides which
        /// strike RedrawWave treats as the selected one.
        /// </summary>
        public int CurIndexWave;

        /// <summary>
        /// Number of strikes in the current cell, read from sampleData in SetValue; it bounds all
        /// per-strike loops and is the denominator of each plot's "i/Hammers" label.
        /// </summary>
        public int Hammers { get; set; }
        /// <summary>
        /// Starts at -1 and holds the sample thickness as it was when SetValue last loaded a cell.
        /// </summary>
        private int oldSampleThickness = -1;

        /// <summary>
        /// Deep copy of the current cell's DataOperate, made by copy() in SetValue with bOprate
        /// reset to false; edits go to App.AppFile.operate, not to this copy.
        /// </summary>
        private OBDATEC.Info.DataOperate operate;

        /// <summary>
        /// These old* fields record the channel and display parameters from analyResult at the
        /// moment SetValue ran.
        /// </summary>
        private float oldChannelLength;
        private int oldChannelDepth;
        private int oldChannelDiameter;
        private int oldDisplayMaxthickness;


        public CurveStaff()
        {
            // All MaxWaves plots are created here up front, so loading a cell later only changes
            // data, widths and heights, and never adds controls.
            InitializeComponent();
            drawWave = new DrawWaveBase[MaxWaves];
            spectrumAnaly = new DrawSpectrum[MaxWaves];

            for (int i = 0; i < MaxWaves; i++)
            {
                drawWave[i] = new DrawWaveBase();

                RowDefinition rowWave = new RowDefinition();
                // Each row starts at one star, so until explicit heights are set the rows share
                // the grid height equally.
                rowWave.Height = new GridLength(1, GridUnitType.Star);
                this.Waves.RowDefinitions.Add(rowWave);
                this.Waves.Children.Add(drawWave[i]);
                // The grid row number equals the array index, so plot i sits in row i of its grid.
                drawWave[i].SetValue(Grid.RowProperty, i);

                spectrumAnaly[i] = new DrawSpectrum();
                RowDefinition rowAnaly = new RowDefinition();
                rowAnaly.Height = new GridLength(1, GridUnitType.Star);
                this.Specturms.RowDefinitions.Add(rowAnaly);
                this.Specturms.Children.Add(spectrumAnaly[i]);
                spectrumAnaly[i].SetValue(Grid.RowProperty, i);

            }
        }

        /// <summary>
        /// Records the requested view in App.FileProject and shows the matching panel: MainWave for
        /// the main and spectrum views, AnalyGrid for analysis, Draw2D3D for results. The selected
        /// view's button turns white and the rest light gray; a view type not matched below leaves
        /// all four buttons gray.
        /// </summary>
        public void SetView(ViewType viewType)
        {
            App.FileProject.viewType = viewType;

            SolidColorBrush[] colorButton = new SolidColorBrush[4];

            // A grid with only one line or only one point disables the result button; the
            // ResultView branch then skips InitialView.
            if (App.AppFile.projectInfo.Lines == 1 || App.AppFile.projectInfo.Points == 1)
            {
                ResultViewBT.IsEnabled = false;
            }
            else
            {
                ResultViewBT.IsEnabled = true;
            }

            for (int i = 0; i < 4; i++)
            {
                colorButton[i] = System.Windows.Media.Brushes.LightGray;
            }

            if (App.FileProject.viewType == ViewType.MainView)
            {
                this.MainWave.Visibility = Visibility.Visible;
                this.AnalyGrid.Visibility = Visibility.Hidden;
                this.Draw2D3D.Visibility = Visibility.Hidden;

                // Main view gives the wave column the full CrackWave width and collapses the
                // spectrum column to 0 px.
                this.View.ColumnDefinitions[0].Width = new GridLength(this.CrackWave.ActualWidth, GridUnitType.Pixel);
                this.View.ColumnDefinitions[1].Width = new GridLength(0.0, GridUnitType.Pixel);
                this.Specturms.Visibility = Visibility.Hidden;
                for (int i = 0; i < drawWave.Length; i++)
                {
                    drawWave[i].Width = this.CrackWave.ActualWidth;
                    spectrumAnaly[i].Width = 0;
                }

                colorButton[0] = System.Windows.Media.Brushes.White;
            }
            else if (App.FileProject.viewType == ViewType.SpecturmView)
            {
                this.MainWave.Visibility = Visibility.Visible;
                this.AnalyGrid.Visibility = Visibility.Hidden;
                this.Draw2D3D.Visibility = Visibility.Hidden;

                // Spectrum view splits the width evenly, e.g. ActualWidth 1000 gives a 500 px wave
                // column and a 500 px spectrum column, with every plot sized to match.
                this.View.ColumnDefinitions[0].Width = new GridLength(this.CrackWave.ActualWidth / 2, GridUnitType.Pixel);
                this.View.ColumnDefinitions[1].Width = new GridLength(this.CrackWave.ActualWidth / 2, GridUnitType.Pixel);
                this.Specturms.Visibility = Visibility.Visible;
                for (int i = 0; i < drawWave.Length; i++)
                {
                    drawWave[i].Width = this.CrackWave.ActualWidth / 2;
                    spectrumAnaly[i].Width = this.CrackWave.ActualWidth / 2;
                }

                colorButton[1] = System.Windows.Media.Brushes.White;

            }
            else if (App.FileProject.viewType == ViewType.AnalyView)
            {
                this.MainWave.Visibility = Visibility.Hidden;
                this.AnalyGrid.Visibility = Visibility.Visible;
                this.Draw2D3D.Visibility = Visibility.Hidden;
                // The large Wave and Specturm plots are reloaded with the current strike before
                // being flagged for redraw.
                SetWaveView(Wave, CurIndexWave);
                Wave.IsReDraw = true;
                SetSpecturmView(Specturm, CurIndexWave);
                Specturm.IsReDraw = true;
                if (App.FileProject.softType == SoftType.SuspiciousPointAnalyView)
                {
                    Channel.Visibility = Visibility.Visible;
                    Channel.SetSuspiciousPoint(App.AppFile);
                    Channel.IsReDraw = true;
                }
                else
                {
                    // Outside suspicious-point mode, row 2 of gridPanel is collapsed to 0 px.
                    gridPanel.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Pixel);
                }
                dataGrid.RefreshGridView();

                colorButton[2] = System.Windows.Media.Brushes.White;
            }
            else if (App.FileProject.viewType == ViewType.ResultView)
            {
                this.MainWave.Visibility = Visibility.Hidden;
                this.AnalyGrid.Visibility = Visibility.Hidden;
                this.Draw2D3D.Visibility = Visibility.Visible;


                if (ResultViewBT.IsEnabled)
                {
                    this.Draw2D3D.InitialView();
                }

                colorButton[3] = System.Windows.Media.Brushes.White;

            }

            // The buttons are painted only after the view branch, so exactly one is white whenever
            // the view type matched a branch.
            this.MainViewBT.Background = colorButton[0];
            this.SpecturmViewBT.Background = colorButton[1];
            this.AnalyViewBT.Background = colorButton[2];
            this.ResultViewBT.Background = colorButton[3];
        }

        /// <summary>
        /// Recomputes the shared view font size for the new size, resizes the columns and plots for
        /// the current view, and redraws everything when a file is open.
        /// </summary>
        void OnWindowSizeChange(object sender, SizeChangedEventArgs e)
        {
            // Restarting at 14 pt on every resize lets the size grow back when the window becomes
            // wider.
            App.FileProject.fViewFontSize = 14f;
            string fontFamily = "微软雅黑";

            Font font = new System.Drawing.Font(fontFamily, App.FileProject.fViewFontSize);
            string str = "m/s²";
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(
                0, 0, (float)(this.CrackWave.ActualWidth - 10), (float)(this.CrackWave.ActualHeight / 3));

            // The bitmap is wrapped around the WriteableBitmap's back buffer only to get a
            // Graphics object for MeasureString; nothing is drawn onto it.
            WriteableBitmap binTemp = DrawImageTool.CreateWriteableBitmap((int)this.CrackWave.ActualWidth, (int)this.CrackWave.ActualHeight, 96, 96);
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap((int)this.CrackWave.ActualWidth, (int)this.CrackWave.ActualHeight, binTemp.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, binTemp.BackBuffer);
            System.Drawing.Graphics gh = System.Drawing.Graphics.FromImage(bmp);

            SizeF sizeMeasure = gh.MeasureString(str, font);


            float fw = rect.Width * 0.03f;
            float fh = sizeMeasure.Height;

            // Shrinks from 14 pt in 0.5 pt steps until "m/s²" fits in 3% of the usable width,
            // but not below 0.5 pt. Example: ActualWidth 1010 gives rect width 1000 and a 30 px
            // limit. The final size is left in App.FileProject.fViewFontSize.
            while (sizeMeasure.Width > fw && App.FileProject.fViewFontSize > 0.5f)
            {
                App.FileProject.fViewFontSize = App.FileProject.fViewFontSize - 0.5f;
                font.Dispose();
                font = new System.Drawing.Font(fontFamily, App.FileProject.fViewFontSize);
                sizeMeasure = gh.MeasureString(str, font);
            }
            fw = sizeMeasure.Width;
            fh = sizeMeasure.Height;
            // The GDI font, Graphics and Bitmap are released here once measuring is done.
            font.Dispose();
            gh.Dispose();
            bmp.Dispose();




            // These branches repeat SetView's column split so the plots follow the new CrackWave
            // width.
            if (App.FileProject.viewType == ViewType.MainView)
            {
                this.View.ColumnDefinitions[0].Width = new GridLength(this.CrackWave.ActualWidth, GridUnitType.Pixel);
                this.View.ColumnDefinitions[1].Width = new GridLength(0.0, GridUnitType.Pixel);
                for (int i = 0; i < drawWave.Length; i++)
                {
                    drawWave[i].Width = this.CrackWave.ActualWidth;
                    spectrumAnaly[i].Width = 0;
                }
            }
            else if (App.FileProject.viewType == ViewType.SpecturmView)
            {
                this.View.ColumnDefinitions[0].Width = new GridLength(this.CrackWave.ActualWidth / 2, GridUnitType.Pixel);
                this.View.ColumnDefinitions[1].Width = new GridLength(this.CrackWave.ActualWidth / 2, GridUnitType.Pixel);
                for (int i = 0; i < drawWave.Length; i++)
                {
                    drawWave[i].Width = this.CrackWave.ActualWidth / 2;
                    spectrumAnaly[i].Width = this.CrackWave.ActualWidth / 2;
                }
            }
            else if (App.FileProject.viewType == ViewType.AnalyView)
            {
                // The analysis view reserves 320 px, e.g. ActualWidth 1000 leaves 680 px each for
                // Wave, Specturm, Channel and dataGrid.
                Wave.Width = this.CrackWave.ActualWidth - 320;
                Specturm.Width = this.CrackWave.ActualWidth - 320;
                Channel.Width = this.CrackWave.ActualWidth - 320;
                dataGrid.Width = this.CrackWave.ActualWidth - 320;
            }

            // Redrawing is skipped until a file is open.
            if (App.AppFile.IsOpen)
            {
                this.RedrawAll();
            }
        }

        /// <summary>
        /// Binds the text of a TextBox two-way to the property name on obj, updating the source on
        /// each keystroke. Type 0 uses the int converter and type 1 the float converter; any other
        /// type leaves the box unbound.
        /// </summary>
        private void SetTextBinding(TextBox textBox, object obj, string name, int type)
        {
            if (type == 0)
            {
                textBox.SetBinding(TextBox.TextProperty,
                    new Binding(name)
                    {
                        Source = obj,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = App.int32ToStringConverter
                    });
            }
            else if (type == 1)
            {
                textBox.SetBinding(TextBox.TextProperty,
                    new Binding(name)
                    {
                        Source = obj,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = App.floatToStringConverter
                    });
            }
        }

        /// <summary>
        /// Empties the combo from the last item down, then adds one centered item per string in
        /// list order, so item index i shows data[i]; this is what lets LinesCombo.SelectedIndex
        /// line up with ShowLine.
        /// </summary>
        private void AddComboData(System.Windows.Controls.ComboBox combo, List<string> data)
        {
            for (int i = combo.Items.Count - 1; i >= 0; i--)
            {
                combo.Items.RemoveAt(i);
            }

            for (int i = 0; i < data.Count; i++)
            {


                ComboBoxItem item = new ComboBoxItem();
                item.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                item.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                item.Content = data[i];
                combo.Items.Add(item);
            }
        }

        /// <summary>
        /// Loads the current cell into the control. It returns without change when there is no
        /// operate grid or no sampled channel at (LastLine, LastPoint). CurIndexWave and Hammers
        /// are set before WaveDataSet and MainView, because both loop over Hammers; SetResult runs
        /// last to rebuild the profile and line list.
        /// </summary>
        public void SetValue()
        {
            if (App.AppFile.operate == null || App.AppFile.sampleData.ChannelDatas[App.AppFile.LastLine, App.AppFile.LastPoint] == null)
            {
                return;
            }
            // Direction 0 labels the toggle "X方向" and 1 labels it "Y方向"; any other value keeps the
            // old label.
            if (App.AppFile.Direction == 0)
            {
                Change.Content = "X方向";
            }
            else if (App.AppFile.Direction == 1)
            {
                Change.Content = "Y方向";
            }
            CurIndexWave = App.AppFile.CurIndexWave;
            Hammers = App.AppFile.sampleData.ChannelDatas[App.AppFile.LastLine, App.AppFile.LastPoint].Hammers;

            // The snapshot in operate is a separate deep copy, so later edits to
            // App.AppFile.operate do not reach it.
            copy(App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint], out operate);


            oldSampleThickness = App.AppFile.analyResult.SampleParaThickness;
            oldChannelLength = App.AppFile.analyResult.ChannelLength;
            oldChannelDepth = App.AppFile.analyResult.ChannelDepth;
            oldChannelDiameter = App.AppFile.analyResult.ChannelDiameter;
            oldLevel = App.AppFile.analyResult.GroutingLevel;
            oldDisplayMaxthickness = App.AppFile.analyResult.DisplayMaxthickness;
            // The 2D/3D maximum-thickness box gets the same value that was just stored in
            // oldDisplayMaxthickness.
            Draw2D3D.txtLineMaxThickness.Text = App.AppFile.analyResult.DisplayMaxthickness.ToString();
            WaveDataSet();
            this.MainView();
            SetResult();
        }
        /// <summary>
        /// Holds the grouting level from analyResult at the last SetValue; -1 until then.
        /// </summary>
        int oldLevel = -1;

        /// <summary>
        /// Sizes the profile from the grid: Direction 0 gives Points entries spaced PointDis,
        /// Direction 1 gives Lines entries spaced LineDis. It then refills the profile, rebuilds
        /// the line list in LinesCombo, selects ShowLine, refreshes the project info panel and sets
        /// the channel name.
        /// </summary>
        public void SetResult()
        {
            if (App.AppFile.Direction == 0)
            {
                ThickResult.Step = App.AppFile.projectInfo.PointDis;
                ThickResult.fThinkness = new int[App.AppFile.projectInfo.Points];
                App.FileProject.LinesStr = new List<string>();
            }
            else if (App.AppFile.Direction == 1)
            {
                ThickResult.Step = App.AppFile.projectInfo.LineDis;
                ThickResult.fThinkness = new int[App.AppFile.projectInfo.Lines];
                App.FileProject.LinesStr = new List<string>();
            }

            // Direction 0 lists one entry per line, e.g. 3 lines give "X:1/3", "X:2/3", "X:3/3";
            // otherwise one "Y:i/Points" entry per point.
            if (App.AppFile.Direction == 0)
            {
                for (int i = 0; i < App.AppFile.projectInfo.Lines; i++)
                {
                    App.FileProject.LinesStr.Add("X:" + (i + 1).ToString() + "/" + App.AppFile.projectInfo.Lines.ToString());
                }
            }
            else
            {
                for (int i = 0; i < App.AppFile.projectInfo.Points; i++)
                {
                    App.FileProject.LinesStr.Add("Y:" + (i + 1).ToString() + "/" + App.AppFile.projectInfo.Points.ToString());
                }
            }

            // The profile values are filled before the combo is refilled and reselected.
            UpdateReslut();
            this.AddComboData(this.LinesCombo, App.FileProject.LinesStr);

            LinesCombo.SelectedIndex = App.AppFile.ShowLine;
            (Application.Current.MainWindow as MainWindow).myMainView.Info.SetProInfo();
            {
                // The channel name is 1-based, e.g. Direction 0 with LastLine 0 gives "X1", and
                // Direction 1 with LastPoint 4 gives "Y5".
                App.AppFile.analyResult.ChannelNo = App.AppFile.Direction == 0 ? string.Format("X{0}", App.AppFile.LastLine + 1) : string.Format("Y{0}", App.AppFile.LastPoint + 1);
            }
        }

        /// <summary>
        /// Fills ThickResult.fThinkness with the thickness of each profile cell's selected strike
        /// (datas[CurIndex]), or -1 for a cell with no operate data. Example: Direction 0, ShowLine
        /// 2 and 4 points map cells (2,0)..(2,3) to entries 0..3. The profile is then flagged for
        /// redraw.
        /// </summary>
        public void UpdateReslut()
        {
            int profileIndex = 0;
            for (int i = 0; i < App.AppFile.projectInfo.Lines; i++)
            {
                for (int j = 0; j < App.AppFile.projectInfo.Points; j++)
                {
                    // Walks the grid row by row and keeps only cells on ShowLine, so profileIndex counts
                    // along the profile. For Direction 0 that is Points cells and for Direction 1
                    // it is Lines cells, which matches the length SetResult gives fThinkness.
                    if (App.AppFile.Direction == 0 && i == App.AppFile.ShowLine)
                    {
                        if (App.AppFile.operate[i, j] == null)
                        {
                            ThickResult.fThinkness[profileIndex] = -1;
                        }
                        else
                        {
                            ThickResult.fThinkness[profileIndex] = App.AppFile.operate[i, j].datas[App.AppFile.operate[i, j].CurIndex].Thickness;
                        }
                        profileIndex++;

                    }
                    else if (App.AppFile.Direction == 1 && j == App.AppFile.ShowLine)
                    {
                        if (App.AppFile.operate[i, j] == null)
                        {
                            ThickResult.fThinkness[profileIndex] = -1;
                        }
                        else
                        {
                            ThickResult.fThinkness[profileIndex] = App.AppFile.operate[i, j].datas[App.AppFile.operate[i, j].CurIndex].Thickness;
                        }
                        profileIndex++;
                    }
                }
            }

            this.ThickResult.IsReDraw = true;
        }

        /// <summary>
        /// Handler for the plots' ChangeWaveIndex event. It writes the chosen strike index into
        /// App.AppFile, this control and the cell's CurIndex, so UpdateReslut and SetWaveView read
        /// the same selection afterwards.
        /// </summary>
        public void OnChangeIndex(int index, int type)
        {
            App.AppFile.CurIndexWave = index;
            CurIndexWave = index;
            App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].CurIndex = index;
            // Only the chosen plot among the first Hammers is marked, and each of them is flagged
            // for redraw so the old mark disappears.
            for (int i = 0; i < Hammers; i++)
            {
                if (i == App.AppFile.CurIndexWave)
                {
                    drawWave[i].SetMark(true);
                }
                else
                {
                    drawWave[i].SetMark(false);
                }
                drawWave[i].IsReDraw = true;
            }
            // 剖面显示各点所选锤击的厚度
            UpdateReslut();
            // Subscribers to ChangeIndexWave are notified only after the profile has been updated.
            ChangeIndexWave();
        }

        /// <summary>
        /// Passes a horizontal shift to the current cell's DataOperate, then redraws only the
        /// selected strike.
        /// </summary>
        public void SetMoveH(int type, int points)
        {
            App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].SetMoveH(type, points);
            RedrawWave(this.CurIndexWave);
        }

        /// <summary>
        /// Passes a vertical shift to the current cell's DataOperate, then redraws only the
        /// selected strike.
        /// </summary>
        public void SetMoveV(int type, int points)
        {
            App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].SetMoveV(type, points);
            RedrawWave(this.CurIndexWave);
        }

        /// <summary>
        /// Reloads one strike's small wave and spectrum plots from App.AppFile.operate. When that
        /// strike is the selected one, it also refreshes the large plots, the Channel plot in
        /// suspicious-point mode, the data grid, the 2D/3D view when enabled, and the profile.
        /// </summary>
        public void RedrawWave(int markWave)
        {
            SetWaveView(drawWave[markWave], markWave);
            drawWave[markWave].IsReDraw = true;
            SetSpecturmView(spectrumAnaly[markWave], markWave);
            spectrumAnaly[markWave].IsReDraw = true;

            if (markWave == this.CurIndexWave)
            {
                SetWaveView(Wave, markWave);
                Wave.IsReDraw = true;
                SetSpecturmView(Specturm, markWave);
                Specturm.IsReDraw = true;
                if (App.FileProject.softType == SoftType.SuspiciousPointAnalyView)
                {
                    Channel.SetSuspiciousPoint(App.AppFile);
                    Channel.IsReDraw = true;
                }
                dataGrid.RefreshGridView();
                if (ResultViewBT.IsEnabled)
                {
                    this.Draw2D3D.InitialView();
                }

                UpdateReslut();

            }
        }

        /// <summary>
        /// Sets every loaded plot to a third of the CrackWave height, so three rows fill the
        /// visible area, and flags all views for redraw.
        /// </summary>
        public void RedrawAll()
        {
            float heght = (float)this.CrackWave.ActualHeight / 3f;
            for (int i = 0; i < Hammers; i++)
            {
                drawWave[i].Height = heght;
                drawWave[i].IsReDraw = true;
                spectrumAnaly[i].Height = heght;
                spectrumAnaly[i].IsReDraw = true;
                // The shared views are refreshed inside the loop, so they are refreshed once per
                // strike, and not at all when Hammers is 0.
                Wave.IsReDraw = true;
                Specturm.IsReDraw = true;
                if (App.FileProject.softType == SoftType.SuspiciousPointAnalyView)
                {
                    Channel.IsReDraw = true;
                }
                dataGrid.RefreshGridView();
                if (ResultViewBT.IsEnabled)
                {
                    this.Draw2D3D.InitialView();
                }

            }
        }

        /// <summary>
        /// Resets row heights for the loaded strikes and reapplies the view stored in
        /// App.FileProject.viewType; it does not switch the view to MainView.
        /// </summary>
        public void MainView()
        {
            this.SetScrollHeight();

            bAnaly = false;
            float heght = (float)this.CrackWave.ActualHeight / 3f;
            for (int i = 0; i < Hammers; i++)
            {
                drawWave[i].Height = heght;
                drawWave[i].IsReDraw = true;
                spectrumAnaly[i].Height = heght;
                spectrumAnaly[i].IsReDraw = true;
            }

            SetView(App.FileProject.viewType);
        }

        /// <summary>
        /// Appends MaxWaves rows of default height to the Waves grid: Hammers rows in the first
        /// loop and the remainder in the second.
        /// </summary>
        private void SetScrollHeight()
        {
            float heght = (float)this.CrackWave.ActualHeight / 3f;

            for (int i = 0; i < Hammers; i++)
            {
                RowDefinition rowWave = new RowDefinition();
                this.Waves.RowDefinitions.Add(rowWave);
            }

            for (int i = Hammers; i < MaxWaves; i++)
            {
                RowDefinition rowWave = new RowDefinition();
                this.Waves.RowDefinitions.Add(rowWave);
            }
        }

        /// <summary>
        /// Writes a left cut (type 0) or right cut (type 1) sample position into the selected
        /// strike of the current cell. It marks the cell as edited through bOprate, recomputes the
        /// displayed data with GetShowData, and redraws. Any other type still marks the cell and
        /// recomputes.
        /// </summary>
        public void SetCut(int type, int point)
        {
            int posx = App.AppFile.LastLine;
            int posy = App.AppFile.LastPoint;

            if (type == 0)
            {
                App.AppFile.operate[posx, posy].datas[App.AppFile.CurIndexWave].LeftCut = point;
            }
            else if (type == 1)
            {
                App.AppFile.operate[posx, posy].datas[App.AppFile.CurIndexWave].RightCut = point;
            }
            App.AppFile.operate[posx, posy].bOprate = true;
            App.AppFile.operate[posx, posy].GetShowData(App.AppFile.CurIndexWave);
            RedrawWave(App.AppFile.CurIndexWave);
        }

        /// <summary>
        /// Loads strikes 0..Hammers-1 into their plots.
        /// </summary>
        public void WaveDataSet()
        {
            for (int i = 0; i < Hammers; i++)
            {
                SetWaveView(drawWave[i], i);
                SetSpecturmView(spectrumAnaly[i], i);
            }

            // Slots from Hammers to MaxWaves are cleared, so none keeps the previous cell's data.
            for (int i = Hammers; i < MaxWaves; i++)
            {
                drawWave[i].waveData = null;
                drawWave[i].IsReDraw = true;
                spectrumAnaly[i].FAYData = null;
                spectrumAnaly[i].IsReDraw = true;
            }
        }

        /// <summary>
        /// Copies one strike of the current cell into a wave plot: length, sample interval, label,
        /// mark, cut positions, fresh copies of the original and processed samples, and Fmax.
        /// </summary>
        private void SetWaveView(DrawWaveBase wave, int index)
        {
            int line = App.AppFile.LastLine;
            int point = App.AppFile.LastPoint;
            // The sample count is the strike's duration divided by the sample interval, truncated,
            // e.g. TimeExpend 10 and Inteval 0.5 give 20. OrgData and DataRet must hold at least
            // that many floats for the block copies below.
            wave.DataLen = (int)(App.AppFile.operate[line, point].datas[index].TimeExpend / App.AppFile.operate[line, point].Inteval);
            wave.Interval = App.AppFile.operate[line, point].Inteval;
            wave.curIndex = index;
            wave.bAnaly = false;
            wave.SetIntegral(App.AppFile.operate[line, point].datas[index].Integral);


            // The label is 1-based, e.g. index 0 of 5 strikes reads "1/5".
            string indexString = string.Format("{0:D}/{1:D}", index + 1, Hammers);
            wave.SetStringMark(indexString);


            // Removing the handler before adding it keeps exactly one OnChangeIndex subscription
            // per plot, even though this runs on every reload.
            wave.ChangeWaveIndex -= OnChangeIndex;
            wave.ChangeWaveIndex += new ChangeIndex(OnChangeIndex);

            bool bMark = (index == App.AppFile.operate[line, point].CurIndex ? true : false);

            // Loading the selected strike also publishes its thickness and spectrum value to
            // analyResult, so whichever path reloads it keeps the result in step.
            if (bMark == true)
            {
                App.AppFile.analyResult.Thickness = App.AppFile.operate[line, point].datas[index].Thickness;
                App.AppFile.analyResult.FF = App.AppFile.operate[line, point].datas[index].fSpecturmValue;
            }
            wave.SetMark(bMark);

            wave.LeftCut = App.AppFile.operate[line, point].datas[index].LeftCut;
            wave.RightCut = App.AppFile.operate[line, point].datas[index].RightCut;

            // New arrays are made for each load, so the plot never shares a buffer with the cell
            // data.
            wave.waveData = new float[wave.DataLen];
            wave.orgData = new float[wave.DataLen];
            wave.OutReport = false;

            // Buffer.BlockCopy counts bytes, which is why the length is DataLen times
            // sizeof(float).
            Buffer.BlockCopy(App.AppFile.operate[line, point].datas[index].OrgData, 0,
                wave.orgData, 0, wave.DataLen * sizeof(float));
            Buffer.BlockCopy(App.AppFile.operate[line, point].datas[index].DataRet, 0,
                wave.waveData, 0, wave.DataLen * sizeof(float));
            wave.SetExpend(1);

            wave.SetFMax(App.AppFile.operate[line, point].datas[index].m_fFmax);
        }

        /// <summary>
        /// Loads one strike's speed, spectrum scale, cursor position and spectrum data into a
        /// spectrum plot; the handler is re-subscribed the same way as in SetWaveView.
        /// </summary>
        private void SetSpecturmView(DrawSpectrum wave, int index)
        {
            int line = App.AppFile.LastLine;
            int point = App.AppFile.LastPoint;
            wave.CurIndex = index;
            wave.ChangeWaveIndex -= OnChangeIndex;
            wave.ChangeWaveIndex += new ChangeIndex(OnChangeIndex);
            wave.Speed = App.AppFile.operate[line, point].datas[index].Speed;
            wave.SpectrumValue = App.AppFile.operate[line, point].datas[index].SpectrumExpend;
            wave.SetMouseIndex(App.AppFile.operate[line, point].datas[index].IndexSpecturm);
            wave.ChangeDatas(App.AppFile.operate[line, point].datas[index].DataSep);
        }

        /// <summary>
        /// 显示主波形视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMainView(object sender, RoutedEventArgs e)
        {
            // Clicking the button of the view already shown does nothing, which avoids redoing the
            // layout and redraw.
            if (App.FileProject.viewType == ViewType.MainView)
            {
                return;
            }
            SetView(ViewType.MainView);
        }

        /// <summary>
        /// 显示频谱视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSpecturmView(object sender, RoutedEventArgs e)
        {
            if (App.FileProject.viewType == ViewType.SpecturmView)
            {
                return;
            }
            SetView(ViewType.SpecturmView);
        }

        /// <summary>
        /// 显示精细分析视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAnalyView(object sender, RoutedEventArgs e)
        {
            if (App.FileProject.viewType == ViewType.AnalyView)
            {
                return;
            }
            SetView(ViewType.AnalyView);
        }

        /// <summary>
        /// 显示结果视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResultView(object sender, RoutedEventArgs e)
        {
            if (App.FileProject.viewType == ViewType.ResultView)
            {
                return;
            }
            SetView(ViewType.ResultView);
        }

        /// <summary>
        /// 前一根线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLast(object sender, RoutedEventArgs e)
        {
            // Moves the line selection one entry back through SetChangeLine.
            SetChangeLine(false);
        }

        /// <summary>
        /// 转换方向
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChangeDirection(object sender, RoutedEventArgs e)
        {
            // Toggles Direction between 0 and 1 and makes the profile run through the current
            // cell: switching to Y uses LastPoint as ShowLine, and switching to X uses LastLine.
            if (App.AppFile.Direction == 0)
            {
                App.AppFile.Direction = 1;
                Change.Content = "Y方向";
                App.AppFile.ShowLine = App.AppFile.LastPoint;
            }
            else if (App.AppFile.Direction == 1)
            {
                App.AppFile.Direction = 0;
                Change.Content = "X方向";
                App.AppFile.ShowLine = App.AppFile.LastLine;
            }
            // SetResult rebuilds the profile and line list for the new direction before ChangeLine
            // is raised with the new ShowLine.
            SetResult();
            if (App.FileProject.softType == SoftType.SuspiciousPointAnalyView)
            {
                Channel.SetSuspiciousPoint(App.AppFile);
                Channel.IsReDraw = true;
            }
            this.ChangeLine(App.AppFile.ShowLine);

            App.AppFile.SetTestInfoResult(true);
        }

        /// <summary>
        /// 切换波线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChangeLine(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (index -1) is ignored.
            int index = LinesCombo.SelectedIndex;
            if (index < 0)
            {
                return;
            }

            // For Direction 0 the cell checked is the current point on the chosen line; for
            // Direction 1 it is the current line at the chosen point. An untested cell shows a
            // message and restores the previous selection.
            if (App.AppFile.Direction == 0 && App.AppFile.operate[index, App.AppFile.LastPoint] == null)
            {
                myMessageBox.Show("未检测!", "提示");
                LinesCombo.SelectedIndex = App.AppFile.ShowLine;
                return;
            }
            if (App.AppFile.Direction == 1 && App.AppFile.operate[App.AppFile.LastLine, index] == null)
            {
                myMessageBox.Show("未检测!", "提示");
                LinesCombo.SelectedIndex = App.AppFile.ShowLine;
                return;
            }

            App.AppFile.ShowLine = index;
            this.ChangeLine(App.AppFile.ShowLine);
            MainWindow mainWin = Application.Current.MainWindow as MainWindow;
            // When the chosen line does not contain the current cell, the current cell moves onto
            // it through ChangeChecks without a forced reload, and the model is refreshed.
            if (App.AppFile.Direction == 0 && App.AppFile.LastLine != index)
            {
                this.ChangeChecks(index, App.AppFile.LastPoint,false);
                mainWin.myMainView.SetModel();
            }
            if (App.AppFile.Direction == 1 && App.AppFile.LastPoint != index)
            {
                this.ChangeChecks(App.AppFile.LastLine, index,false);
                mainWin.myMainView.SetModel();
            }
            App.AppFile.SetTestInfoResult(true);
        }

        /// <summary>
        /// 下一根线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNext(object sender, RoutedEventArgs e)
        {
            SetChangeLine(true);
        }

        /// <summary>
        /// ChangeLine is raised with the new ShowLine; ChangeIndexWave is raised after the selected
        /// strike changes.
        /// </summary>
        public event ChangeLine ChangeLine;
        public event ChangeIndexWave ChangeIndexWave;

        /// <summary>
        /// 选择测点：设为当前点，取其选中的锤击，重读分析结果并刷新波形、频谱、剖面和模型。
        /// bReload 为 false 时，再次选择当前点不重读。
        /// </summary>
        public void ChangeChecks(int line, int point, bool bReload)
        {
            if (!bReload && App.AppFile.LastLine == line && App.AppFile.LastPoint == point)
            {
                return;
            }
            App.AppFile.LastLine = line;
            App.AppFile.LastPoint = point;
            // 剖面跟随所选点所在的线，SetResult 重设 LinesCombo 时不会再把点改回去
            App.AppFile.ShowLine = App.AppFile.Direction == 0 ? line : point;
            // The strike index is read from the cell itself, so operate[line, point] must be
            // non-null here; OnChangeLine checks this before calling.
            App.AppFile.CurIndexWave = App.AppFile.operate[line, point].CurIndex;
            (Application.Current.MainWindow as MainWindow).myMainView.SetHandle();
        }

        /// <summary>
        /// 前一条(next 为 false)或后一条测线
        /// </summary>
        public void SetChangeLine(bool next)
        {
            // Example: SelectedIndex 0 with next false gives -1, which is out of range, so nothing
            // changes; likewise, next at the last item does nothing.
            int index = LinesCombo.SelectedIndex + (next ? 1 : -1);
            if (index >= 0 && index < LinesCombo.Items.Count)
            {
                LinesCombo.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Makes a deep copy of a DataOperate: each sample array is copied element by element into
        /// a new array, and scalar fields are copied directly. Only the fields listed here carry
        /// over, and bOprate starts as false, so the copy counts as unedited. Every strike in srt
        /// must have non-null OrgData, WaveData, DataRet, DataSep and DataChromatogramSep, since
        /// their lengths are read.
        /// </summary>
        private void copy(DataOperate srt, out DataOperate dst)
        {
            dst = null;
            dst = new DataOperate();
            dst.SampleLen = srt.SampleLen;
            dst.Inteval = srt.Inteval;
            dst.DelayPoints = srt.DelayPoints;
            dst.bAnaly = srt.bAnaly;
            dst.bOprate = false;
            dst.CurIndex = srt.CurIndex;
            dst.AnalyIndex = srt.AnalyIndex;
            dst.Direction = srt.Direction;
            dst.SuspiciousPointStatus = srt.SuspiciousPointStatus;
            dst.GroutingLevel = srt.GroutingLevel;

            dst.datas = new List<Data>();
            for (int i = 0; i < srt.datas.Count; i++)
            {
                Data data = new Data();
                data.OrgData = new float[srt.datas[i].OrgData.Length];
                for (int j = 0; j < srt.datas[i].OrgData.Length; j++)
                {
                    data.OrgData[j] = srt.datas[i].OrgData[j];
                }
                data.WaveData = new float[srt.datas[i].WaveData.Length];
                for (int j = 0; j < srt.datas[i].WaveData.Length; j++)
                {
                    data.WaveData[j] = srt.datas[i].WaveData[j];
                }
                data.DataRet = new float[srt.datas[i].DataRet.Length];
                for (int j = 0; j < srt.datas[i].DataRet.Length; j++)
                {
                    data.DataRet[j] = srt.datas[i].DataRet[j];
                }
                data.DataSep = new float[srt.datas[i].DataSep.Length];
                for (int j = 0; j < srt.datas[i].DataSep.Length; j++)
                {
                    data.DataSep[j] = srt.datas[i].DataSep[j];
                }
                data.DataChromatogramSep = new float[srt.datas[i].DataChromatogramSep.Length];
                for (int j = 0; j < srt.datas[i].DataChromatogramSep.Length; j++)
                {
                    data.DataChromatogramSep[j] = srt.datas[i].DataChromatogramSep[j];
                }
                data.HighPass = srt.datas[i].HighPass;
                data.LowPass = srt.datas[i].LowPass;
                data.SpectrumLen = srt.datas[i].SpectrumLen;
                data.ChromatogramSpectrumLen = srt.datas[i].ChromatogramSpectrumLen;
                data.TimeExpend = srt.datas[i].TimeExpend;
                data.Integral = srt.datas[i].Integral;
                data.MoveH = srt.datas[i].MoveH;
                data.MoveV = srt.datas[i].MoveV;
                data.Reverce = srt.datas[i].Reverce;
                data.Thickness = srt.datas[i].Thickness;
                data.Speed = srt.datas[i].Speed;
                data.Exp = srt.datas[i].Exp;
                data.m_fFmax = srt.datas[i].m_fFmax;
                data.IndexSpecturm = srt.datas[i].IndexSpecturm;
                data.fSpecturmValue = srt.datas[i].fSpecturmValue;
                data.SpectrumExpend = srt.datas[i].SpectrumExpend;
                data.fMaxY = srt.datas[i].fMaxY;
                data.LeftCut = srt.datas[i].LeftCut;
                data.RightCut = srt.datas[i].RightCut;
                data.SpectrumMaxY = srt.datas[i].SpectrumMaxY;
                dst.datas.Add(data);
            }
        }
    }
}
