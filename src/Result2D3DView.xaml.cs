/*
 * Shows detection results as a 2D or 3D drawing plus a colour scale card, all fed from one
 * ChromatogramData field that each refresh hands to the controls. Handlers for smoothing,
 * hollowing, the line toggle and the view switch change that data or the layout, then redraw only
 * the views that need it. Several handlers are also driven in code by raising a Click event on a
 * button, which runs its handlers against the button's current checked state without toggling it.
 * The project type read in the constructor decides which panels and grid rows take space at all.
 */
using OBDATEC.Draw;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



namespace OBDATEC
{
    /// <summary>
    /// Result2D3DView.xaml 的交互逻辑
    /// </summary>
    public partial class Result2D3DView : UserControl
    {
        bool b2D = true;      //true时为2d,false时为3d
        private int type = 1; //平滑处理1为无，2为有
        /// <summary>
        /// Handed to Draw2D, Draw3D and ColorSpectrumCard on each refresh; the handlers change it
        /// first and refresh afterwards.
        /// </summary>
        ChromatogramData data = new ChromatogramData();
        private ColorMap cm = new ColorMap();
        private int Th = 45;  //彩虹色谱的阈值

        /// <summary>
        /// Bounds passed to the four Delta colour maps; with cmin left at its default, those maps
        /// receive 100 and 0.
        /// </summary>
        private decimal cmax = 100;
        private decimal cmin;

        public Result2D3DView()
        {
            InitializeComponent();

            // Only Combination shows the hollowing controls; every other type zeroes row 1 of
            // gridCard so it takes no space.
            if (App.FileProject.softType == SoftType.Combination)
            {
                HollowingPanel.Visibility = Visibility.Visible;
                HollowingResult.Visibility = Visibility.Visible;
            }
            else
            {
                gridCard.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);  //孔道类型在本gridCard只有第0行和第2行，其第0行要加上第1行的0高度
            }

            if (App.FileProject.softType == SoftType.Grouting)
            {
                Line2DPanel.Visibility = Visibility.Visible;
            }
            else
            {
                gridCard.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Pixel);  //若类型不是孔道,第2行高度设为0
            }
        }

        public void InitialView()
        {
            // When this changes the selection, it fires Cmbcolortype_SelectionChanged, which
            // stores the colour map and redraws before the Line2D click picks the model to show.
            cmbcolortype.SelectedIndex = 16;

            // Raising Click leaves Line2D's checked state unchanged, so the handler it reaches
            // decides the model from the state already set.
            Line2D.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void InitialData()
        {
            // Loads the analysis model and redraws both views and the card, even though only one
            // drawing is visible at a time.
            data.SetAnalyModel(App.AppFile);

            RefreshDraw2D();
            RefreshDraw3D();
            RefreshColorSpectrumCard();
        }

        public void GroutingView()
        {
            // The grouting model is only drawn in 2D and on the card, so Draw3D keeps whatever it
            // last received.
            data.SetGroutingModel(App.AppFile);

            RefreshDraw2D();
            RefreshColorSpectrumCard();
        }

        private void OnSmooth(object sender, RoutedEventArgs e)
        {
            // The smoothing mode is stored in data before the redraw; only the visible view is
            // refreshed, and the hidden one catches up when OnSwitchView re-raises this handler.
            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked == true)
            {
                type = 2;
                data.SetType(type);
            }
            else
            {
                type = 1;
                data.SetType(type);
            }

            if (b2D == true)
            {
                RefreshDraw2D();
            }
            else
            {
                RefreshDraw3D();
            }

        }

        private void OnHollowing(object sender, RoutedEventArgs e)
        {
            // Same pattern as OnSmooth: the flag goes into data and only the active view is
            // redrawn, which also re-evaluates the hollowing result panel.
            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked == true)
            {
                this.data.IsHollowing = true;
            }
            else
            {
                this.data.IsHollowing = false;
            }

            if (b2D == true)
            {
                RefreshDraw2D();
            }
            else
            {
                RefreshDraw3D();
            }
        }

        private void OnSwitchView(object sender, RoutedEventArgs e)
        {
            // Each branch flips b2D, swaps which drawing and controls are shown, and relabels the
            // button with the view it will switch to next.
            if (b2D == true)
            {
                SwitchViewBT.Content = "2D视图";
                b2D = false;

                Draw2D.Visibility = Visibility.Hidden;
                Draw3D.Visibility = Visibility.Visible;
                Control3DView.Visibility = Visibility.Visible;
                // The line panel is collapsed in 3D, which makes OnDrawLine2D fall back to the
                // analysis model when it is re-raised below.
                this.Line2DPanel.Visibility = Visibility.Collapsed;
            }
            else if (b2D == false)
            {
                SwitchViewBT.Content = "3D视图";
                b2D = true;

                Draw2D.Visibility = Visibility.Visible;
                Draw3D.Visibility = Visibility.Hidden;
                Control3DView.Visibility = Visibility.Hidden;
                this.Line2DPanel.Visibility = Visibility.Visible;
            }

            // Re-raising these clicks replays smoothing, hollowing and the line choice against the
            // newly active view with the current toggle states; Line2D goes last, so its model
            // load and redraw come after the other settings.
            this.Smooth.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            this.HollowingDistribution.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            this.Line2D.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //绘制测线色谱图
        private void OnDrawLine2D(object sender, RoutedEventArgs e)
        {
            // The grouting line view needs both the toggle checked and the panel visible; in 3D
            // the panel is collapsed, so any click lands in the else branch and reloads the
            // analysis model.
            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked == true && this.Line2DPanel.Visibility == Visibility.Visible)
            {
                this.Title.Text = "测线色谱图";
                GrootingPanel.Visibility = Visibility.Visible;
                GroutingView();
            }
            else
            {
                this.Title.Text = "厚度分布图";
                GrootingPanel.Visibility = Visibility.Collapsed;
                InitialData();
            }

        }

        public void SaveInfo()
        {
            // Text that is not an integer keeps the previous maximum.
            int maxThickness;
            if (int.TryParse(this.txtLineMaxThickness.Text, out maxThickness))
                App.AppFile.analyResult.DisplayMaxthickness = maxThickness;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both drawings leave 150 pixels of the control's width free; for an ActualWidth of
            // 1000, each becomes 850 wide.
            Draw2D.Width = this.ActualWidth - 150;
            Draw3D.Width = this.ActualWidth - 150;
        }

        public void RefreshDraw2D()
        {
            Draw2D.data = this.data;
            // The data is assigned before IsReDraw is set, and the hollowing result panel is then
            // updated because its visibility depends on the view mode.
            Draw2D.IsReDraw = true;

            SetHollowingResult();
        }

        public void RefreshDraw3D()
        {
            Draw3D.data = this.data;
            // Elevation comes from txtAlpha and azimuth from txtBeta. Non-numeric text keeps the
            // previous angle.
            float angle;
            if (float.TryParse(this.txtAlpha.Text, out angle))
                Draw3D.elevation = angle;
            if (float.TryParse(this.txtBeta.Text, out angle))
                Draw3D.azimuth = angle;
            // Parsing uses float, so a decimal angle such as 12.5 is accepted here even though the
            // spin buttons only work on whole numbers.
            Draw3D.IsReDraw = true;

            SetHollowingResult();
        }

        public void RefreshColorSpectrumCard()
        {
            ColorSpectrumCard.data = this.data;
            ColorSpectrumCard.IsReDraw = true;
        }

        private void OnBtnSpinAlpha(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            int num;
            // Text that is not a whole number makes the spin do nothing and skips the redraw; for
            // example, 12.5 is ignored here although RefreshDraw3D would accept it.
            if (!int.TryParse(txtAlpha.Text, out num))
                return;
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease)
            {
                // Decreasing stops at 0, so 0 stays 0, while increasing has no upper limit; the 3D
                // view redraws even when the value did not change.
                if (num > 0)
                {
                    num--;
                }
            }
            else
            {
                num++;
            }
            txtAlpha.Text = num.ToString();
            RefreshDraw3D();
        }

        private void OnBtnSpinBeta(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            int num;
            if (!int.TryParse(txtBeta.Text, out num))
                return;
            // Same rules as OnBtnSpinAlpha, applied to the azimuth text: decrease stops at 0,
            // increase is unbounded, and non-integer text returns early.
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease)
            {
                if (num > 0)
                {
                    num--;
                }
            }
            else
            {
                num++;
            }

            txtBeta.Text = num.ToString();
            RefreshDraw3D();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first; Enter then refreshes the 3D view when either angle
            // field has focus, so typed angles apply without a spin click.
            base.OnKeyDown(e);

            if (e.Key == Key.Enter)
            {
                if (txtAlpha.IsFocused == true)
                {
                    RefreshDraw3D();
                }

                if (txtBeta.IsFocused == true)
                {
                    RefreshDraw3D();
                }

                int maxThickness;
                if (this.txtLineMaxThickness.IsFocused == true && int.TryParse(this.txtLineMaxThickness.Text, out maxThickness))
                {
                    // The new maximum is stored and the entry at LastLine, LastPoint flagged
                    // before SetGroutingModel rebuilds the data. Only the 2D view is redrawn.
                    // Text that is not an integer changes nothing.
                    App.AppFile.analyResult.DisplayMaxthickness = maxThickness;
                    App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = true;

                    this.data.SetGroutingModel(App.AppFile);
                    RefreshDraw2D();
                }
            }
        }

        /// <summary>
        /// 设置探伤结果栏是否显示
        /// </summary>
        private void SetHollowingResult()
        {
            // The panel shows only when the hollowing toggle is checked and the 2D view is active;
            // the 3D view always hides it.
            if (this.HollowingDistribution.IsChecked == true && this.b2D == true)
                this.HollowingResult.Visibility = Visibility.Visible;
            else
                this.HollowingResult.Visibility = Visibility.Collapsed;
        }


        //cmbcolortype的选择事件：对色谱的类型进行选择
        private void Cmbcolortype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem colorItem = (ComboBoxItem)(cmbcolortype.SelectedItem);
            // The item's text selects the colour map written to App.FileProject.Colortype; text
            // matching no case leaves the previous map in place, but all views are still redrawn.
            switch (colorItem.Content.ToString())
            {
                case "Autumn":
                    App.FileProject.Colortype = cm.Autumn();
                    break;
                case "Cool":
                    App.FileProject.Colortype = cm.Cool();
                    break;
                case "Gray":
                    App.FileProject.Colortype = cm.Gray();
                    break;
                case "Hot":
                    App.FileProject.Colortype = cm.Hot();
                    break;
                case "Jet":
                    App.FileProject.Colortype = cm.Jet();
                    break;
                case "Spring":
                    App.FileProject.Colortype = cm.Spring();
                    break;
                case "Summer":
                    App.FileProject.Colortype = cm.Summer();
                    break;
                case "Winter":
                    App.FileProject.Colortype = cm.Winter();
                    break;
                case "Mix1":
                    App.FileProject.Colortype = cm.Mix1();
                    break;
                case "Mix2":
                    App.FileProject.Colortype = cm.Mix2();
                    break;
                case "Mix3":
                    App.FileProject.Colortype = cm.Mix3();
                    break;
                case "Mix4":
                    App.FileProject.Colortype = cm.Mix4();
                    break;
                case "Rainbow":
                    // Rainbow takes the Th threshold, the Cool variants a fixed 255 and the Delta
                    // maps the cmax and cmin bounds; the other maps take no argument.
                    App.FileProject.Colortype = cm.Rainbow(Th);
                    break;
                case "FallGrYl":
                    App.FileProject.Colortype = cm.FallGrYl();
                    break;
                case "FallRdGr":
                    App.FileProject.Colortype = cm.FallRdGr();
                    break;
                case "Cool1":
                    App.FileProject.Colortype = cm.Cool1(255);
                    break;
                case "Cool11":
                    App.FileProject.Colortype = cm.Cool11(255);
                    break;
                case "Cool2":
                    App.FileProject.Colortype = cm.Cool2(255);
                    break;
                case "Cool22":
                    App.FileProject.Colortype = cm.Cool22(255);
                    break;
                case "DeltaRdGr":
                    App.FileProject.Colortype = cm.DeltaRdGr(cmax, cmin);
                    break;
                case "DeltaRdBl":
                    App.FileProject.Colortype = cm.DeltaRdBl(cmax, cmin);
                    break;
                case "DeltaGrBl":
                    App.FileProject.Colortype = cm.DeltaGrBl(cmax, cmin);
                    break;
                case "DeltaGrRd":
                    App.FileProject.Colortype = cm.DeltaGrRd(cmax, cmin);
                    break;
                case "Hot1":
                    App.FileProject.Colortype = cm.Hot1();
                    break;
                case "Hot2":
                    App.FileProject.Colortype = cm.Hot2();
                    break;
                default:
                    break;
            }
            // All three outputs are refreshed regardless of which view is visible, so the hidden
            // view already uses the new map when switched to.
            RefreshDraw2D();
            RefreshDraw3D();
            RefreshColorSpectrumCard();
        }

    }
}
