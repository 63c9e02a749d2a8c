using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Drawing.Text;
using System.Linq.Expressions;
using System.Windows.Markup;
using Pen = System.Drawing.Pen;
namespace OBDATEC.Draw
{
    class StructView : FrameworkElement
    {
        #region 变量
        private bool _bsampleStatusDirty;       //数据刷新标识
        private double _FactualHeight;
        private double _FactualWidth;
        private System.Drawing.RectangleF WaveRect;

        private WriteableBitmap _waveBitmap;     //波形显示bitmap
        #endregion

        #region 字段
        private ContextMenu _contextMenu;
        #endregion
        /// <summary>
        /// 线数量
        /// </summary>
        public int Lines { get; set; }
        /// <summary>
        /// 点数量
        /// </summary>
        public int Points { get; set; }
        /// <summary>
        /// 线间距
        /// </summary>
        public int LineDis { get; set; }
        /// <summary>
        /// 点间距
        /// </summary>
        public int PointDis { get; set; }

        /// <summary>
        /// 测点分析状态
        /// </summary>
        public CheckState[,] checkState { get; set; }

        /// <summary>
        /// 鼠标点击定位线
        /// </summary>
        public int curLine { get; set; }
        
        /// <summary>
        /// 鼠标点击定位点
        /// </summary>
        public int curPoint { get; set; }

        #region 依赖属性定义
        public static readonly DependencyProperty IsReDrawProperty = DependencyProperty.Register("IsReDraw", typeof(bool), typeof(StructView), new SampleMetadata(false, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// 是否刷新波形状态
        /// </summary>
        public bool IsReDraw
        {
            get 
            {
                return (bool)GetValue(IsReDrawProperty); ; 
            }
            set
            {
                SetValue(IsReDrawProperty, value); ;
            }
        }
        /// <summary>
        /// 设置当前测点的的状态
        /// </summary>
        /// <param name="line"></param>
        /// <param name="point"></param>
        /// <param name="state"></param>
        public void SetState(int line, int point, CheckState state)
        {
            checkState[line, point] = state;
        }

        public static readonly DependencyProperty CurrentDisplayViewProperty = DependencyProperty.Register("CurrentDisplayView", typeof(DisplayView), typeof(StructView), new SampleMetadata(DisplayView.Main, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// 当前显示波形
        /// </summary>
        public DisplayView CurrentDisplayView
        {
            get { return (DisplayView)GetValue(CurrentDisplayViewProperty); }
            set { SetValue(CurrentDisplayViewProperty, value); }
        }
        #endregion

        /// <summary>
        /// 程序段的构造函数,依赖属性在构造函数里被初始化。
        /// </summary>
        static StructView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StructView), new FrameworkPropertyMetadata(typeof(StructView)));
        }

        #region 导出波形
        /// <summary>
        /// 函数说明：导出波形
        /// </summary>
        /// <param name="waveBitmap">传入的图片</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="type">0：后期 1：前期</param>
        public void ExportAnalyseWave(ref WriteableBitmap waveBitmap, double width, double height, CAppFile app, int type = 0)
        {
            // Locals, so the on-screen geometry that MouseClick and OnRender use stays as it is.
            double _FactualWidth = this._FactualWidth, _FactualHeight = this._FactualHeight;
            System.Drawing.RectangleF WaveRect;
            float fXStep, fYStep, fStep;
            // Type 1 draws at twice the given size, giving a higher-resolution image. Type 0 uses
            // the size as given.
            if (type == 0)
            {
                _FactualWidth = width;
                _FactualHeight = height;
            }
            if (type == 1)
            {
                _FactualWidth = width * 2;
                _FactualHeight = height * 2;
            }
            // A bitmap smaller than about 2x4 pixels is not drawn. This check also keeps
            // Lines/Points divisions away from a collapsed layout.
            if ((int)_FactualHeight - 1 < 1 || (int)_FactualWidth - 1 < 3)
            {
                return;
            }
            // The caller's reference is replaced, so whatever bitmap it passed in is not drawn on.
            waveBitmap = null;
            waveBitmap = DrawImageTool.CreateWriteableBitmap((int)_FactualWidth, (int)_FactualHeight, 96, 96);
            if (waveBitmap == null)
            {
                return;
            }
            int nWidth = (int)_FactualWidth;            //获取子件可完整绘制图的大小
            int nHeight = (int)_FactualHeight;          //获取子件可完整绘制图的大小
            Pen pen = new Pen(System.Drawing.Color.Black, 2);
            SolidBrush blackbrush = new SolidBrush(System.Drawing.Color.Black);

            //锁定_waveBitmap写入锁
            waveBitmap.Lock();

            //操作图片
            using (Bitmap waveRectBitmap = new Bitmap(nWidth, nHeight, waveBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, waveBitmap.BackBuffer))
            {
                using (Graphics g = Graphics.FromImage(waveRectBitmap))
                {

                    #region 画布抗锯齿
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;                                //抗锯齿绘画质量
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;              //较高的插值质量
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;                   //较高的合成质量  
                    g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;                                         //ClearType文字抗锯齿
                    #endregion

                    #region 画画笔

                    SolidBrush brushblue = new SolidBrush(System.Drawing.Color.FromArgb(5, 109, 184));
                    SolidBrush whitebrush = new SolidBrush(System.Drawing.Color.White);
                    SolidBrush greenbrush = new SolidBrush(System.Drawing.Color.FromArgb(122, 188, 36));
                    #endregion


                    #region 计算坐标范围
                    System.Drawing.RectangleF staffRect = new System.Drawing.RectangleF(0, 0, nWidth, nHeight);
                    float m_fontSize = 14;                                                                                     //初始字体大小
                    System.Drawing.Font font = new System.Drawing.Font("微软雅黑", m_fontSize);                                 //微软雅黑字体

                    string str = "0.00";
                    SizeF strSize = g.MeasureString(str, font);                                 //字符Size
                    float wordWith = staffRect.Width * 0.1f;
                    float wordHeight = strSize.Height;
                    // The font shrinks in 0.5 pt steps, not below 1 pt, until "0.00" fits in a
                    // tenth of the width.
                    // The resulting text height sets every margin of the grid. For example, at a
                    // width of 400 the label must be at most 40 px wide.
                    while (strSize.Width > wordWith && m_fontSize > 1)                                            //动态调整字符大小
                    {
                        m_fontSize -= 0.5f;
                        font = new System.Drawing.Font("微软雅黑", m_fontSize);                 //微软雅黑字体
                        strSize = g.MeasureString(str, font);
                    }
                    wordWith = strSize.Width;
                    wordHeight = strSize.Height;

                    int CoordinateHeight = 10;
                    // Margins: two text heights plus 5 on the left for the rotated Y labels, and
                    // one text height plus the tick height plus 5 on top for the line numbers. The
                    // right side reserves room for the point numbers, and the bottom reserves two
                    // text rows for distances and the X(m) caption.
                    WaveRect = new System.Drawing.RectangleF(staffRect.Left + wordHeight * 2 + 5, staffRect.Top + CoordinateHeight + wordHeight + 5, staffRect.Width - wordHeight * 3 - 5 - CoordinateHeight, staffRect.Height - wordHeight * 3 - CoordinateHeight - 5);

                    #endregion

                    #region 2画坐标轴
                    //坐标轴
                    Pen p = new Pen(System.Drawing.Color.Black, 2);
                    p.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                    p.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    g.DrawLine(p, new PointF(WaveRect.Left, WaveRect.Bottom), new PointF(WaveRect.Left, staffRect.Top));
                    g.DrawLine(p, new PointF(WaveRect.Left, WaveRect.Bottom), new PointF(staffRect.Right, WaveRect.Bottom));

                    //竖型长虚线
                    Pen lineRedPen = new Pen(System.Drawing.Color.Red, 2);
                    Pen dashPen = new Pen(System.Drawing.Color.Black, 1.5f);
                    dashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    dashPen.DashPattern = new float[] { 1.5f, 1.5f, 1.5f };

                    // Line i sits at (i+1)*fXStep, so the last line touches the right edge and no
                    // line sits on the Y axis itself. Lines of 0 would make the step infinite.
                    fXStep = WaveRect.Width / Lines;                   //X轴间隔
                    float lastDisEdge = 0;                             //上一个距离标注的边界
                    float lastIndexEdge = 0;                           //上一个序号标注的边界
                    //X轴
                    for (int i = 0; i < Lines; i++)
                    {
                        g.DrawLine(dashPen, new PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Bottom), new PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Top - CoordinateHeight));          //竖型长虚线
                        // The current line is highlighted only in softType 0. Direction 0 means
                        // ShowLine counts vertical lines, and 1 means it counts horizontal rows.
                        if (app.Direction == 0 && i == app.ShowLine && App.FileProject.softType == SoftType.Grouting)
                        {
                            g.DrawLine(lineRedPen, new PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Bottom), new PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Top - CoordinateHeight));          //当前线标记
                        }

                        str = (i + 1).ToString();
                        strSize = g.MeasureString(str, font);
                        //顶部坐标轴
                        System.Drawing.RectangleF rectT = new System.Drawing.RectangleF(WaveRect.Left + (i + 1) * fXStep - strSize.Width / 2, WaveRect.Top - CoordinateHeight - wordHeight, strSize.Width, wordHeight);
                        // The export version skips any label that would start within 2 px of the
                        // previous one. On-screen drawing uses a fixed interval instead.
                        if (lastIndexEdge + 2 < rectT.Left)                                     //避免标注重叠
                        {
                            lastIndexEdge = rectT.Right;
                            g.DrawString(str, font, blackbrush, rectT);
                        }

                        // LineDis is divided by 100, so it is stored in centimetres while the
                        // label is in metres. For example, with LineDis 50, line 3 is labelled
                        // 1.5.
                        str = ((i + 1) * LineDis / 100.0f).ToString();
                        strSize = g.MeasureString(str, font);
                        //底部坐标轴
                        System.Drawing.RectangleF rectH = new System.Drawing.RectangleF(WaveRect.Left + (i + 1) * fXStep - strSize.Width / 2, WaveRect.Bottom, strSize.Width, wordHeight);
                        if (lastDisEdge + 2 < rectH.Left)                                       //避免标注重叠
                        {
                            g.DrawString(str, font, blackbrush, rectH);
                            lastDisEdge = rectH.Right;
                        }

                    }

                    str = "X(m)";
                    strSize = g.MeasureString(str, font);
                    //位置坐标轴
                    System.Drawing.RectangleF xRect = new System.Drawing.RectangleF(WaveRect.Left, WaveRect.Bottom + wordHeight, WaveRect.Width, wordHeight);
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Center;
                    g.DrawString(str, font, blackbrush, xRect, stringFormat);

                    //Y轴

                    fYStep = WaveRect.Height / Points;                //Y轴间隔
                    // Y labels are placed from the bottom up, so the overlap edge moves upward and
                    // is compared against the label bottom.
                    lastIndexEdge = WaveRect.Bottom;
                    //平行长虚线
                    for (int i = 0; i < Points; i++)
                    {
                        g.DrawLine(dashPen, new PointF(WaveRect.Left, WaveRect.Bottom - (i + 1) * fYStep), new PointF(WaveRect.Right + CoordinateHeight, WaveRect.Bottom - (i + 1) * fYStep));          //水平长虚线
                        if (app.Direction == 1 && i == app.ShowLine && App.FileProject.softType == SoftType.Grouting)
                        {
                            g.DrawLine(lineRedPen, new PointF(WaveRect.Left, WaveRect.Bottom - (i + 1) * fYStep), new PointF(WaveRect.Right + CoordinateHeight, WaveRect.Bottom - (i + 1) * fYStep));          //当前线标记
                        }
                        str = (i + 1).ToString();
                        strSize = g.MeasureString(str, font);

                        //侧面坐标轴
                        System.Drawing.RectangleF rectS = new System.Drawing.RectangleF(WaveRect.Right + CoordinateHeight, WaveRect.Bottom - (i + 1) * fYStep - strSize.Height / 2, strSize.Width, wordHeight);

                        if (lastIndexEdge + 2 > rectS.Bottom)                                   //避免标注重叠
                        {
                            lastIndexEdge = rectS.Top;
                            g.DrawString(str, font, blackbrush, rectS);
                        }
                    }
                    lastDisEdge = WaveRect.Bottom;
                    //位置坐标轴
                    for (int i = 0; i < Points; i++)
                    {
                        str = ((i + 1) * PointDis / 100.0f).ToString();
                        strSize = g.MeasureString(str, font);

                        //侧面坐标轴
                        System.Drawing.RectangleF rectZ = new System.Drawing.RectangleF(WaveRect.Left - strSize.Width / 2 - wordHeight / 2, WaveRect.Bottom - (i + 1) * fYStep - strSize.Height / 2, strSize.Width, strSize.Height);

                        // The distance labels are rotated, so their vertical extent is their text
                        // width. Overlap is therefore checked with half the width above and below
                        // the tick.
                        if (lastDisEdge + 2 > WaveRect.Bottom - (i + 1) * fYStep + strSize.Width / 2)     //避免标注重叠
                        {
                            lastDisEdge = WaveRect.Bottom - (i + 1) * fYStep - strSize.Width / 2;
                            // Both variables receive separate copies of the transform. Restoring
                            // the saved copy undoes only this rotation.
                            System.Drawing.Drawing2D.Matrix rotateBack = g.Transform;
                            System.Drawing.Drawing2D.Matrix rotate = g.Transform;
                            rotate.RotateAt(270, new PointF(rectZ.Left + rectZ.Width / 2, rectZ.Top + rectZ.Height / 2));
                            g.Transform = rotate;
                            g.DrawString(str, font, blackbrush, rectZ);
                            g.Transform = rotateBack;     //旋转回去
                        }
                    }
                    str = "Y(m)";
                    strSize = g.MeasureString(str, font);
                    System.Drawing.RectangleF yRect = new System.Drawing.RectangleF(WaveRect.Left - wordHeight / 2 * 3 - strSize.Width / 2, WaveRect.Bottom - WaveRect.Height / 2 - strSize.Width / 2, strSize.Width, strSize.Height);
                    System.Drawing.Drawing2D.Matrix matrix = g.Transform;
                    System.Drawing.Drawing2D.Matrix matrix1 = g.Transform;
                    matrix1.RotateAt(270, new PointF(yRect.Left + yRect.Width / 2, yRect.Top + yRect.Height / 2));
                    g.Transform = matrix1;
                    g.DrawString(str, font, blackbrush, yRect);
                    g.Transform = matrix;     //旋转回去
                    #endregion

                    //方形球步长
                    fStep = fXStep > fYStep ? fXStep / 3 : fYStep / 3;     //方型步长
                    float maxStep = 8;
                    if (fStep > maxStep)
                    {
                        fStep = maxStep;
                    }

                    #region 画方型球与球体状态
                    //画方型球
                    for (int i = 0; i < Lines; i++)
                    {
                        for (int j = 0; j < Points; j++)
                        {
                            System.Drawing.PointF pt = new System.Drawing.PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Bottom - (j + 1) * fYStep);
                            // Suspicious markers are drawn 4 px wider, as ovals, so they stand out
                            // at the same height.
                            if (checkState[i, j] == CheckState.Suspicious)
                            {
                                g.DrawEllipse(pen, pt.X - fStep / 2 - 2, pt.Y - fStep / 2, fStep + 4, fStep);
                            }
                            else
                            {
                                g.DrawEllipse(pen, pt.X - fStep / 2, pt.Y - fStep / 2, fStep, fStep);
                            }
                            if (checkState[i, j] == CheckState.NoCheck)
                            {
                                g.FillEllipse(whitebrush, pt.X - fStep / 2, pt.Y - fStep / 2, fStep, fStep);
                            }
                            else if (checkState[i, j] == CheckState.Checked || checkState[i, j] == CheckState.Analy)
                            {
                                g.FillEllipse(brushblue, pt.X - fStep / 2, pt.Y - fStep / 2, fStep, fStep);
                            }
                            else if (checkState[i, j] == CheckState.Suspicious)
                            {
                                g.FillEllipse(greenbrush, pt.X - fStep / 2 - 2, pt.Y - fStep / 2, fStep + 4, fStep);
                            }
                        }
                    }
                    #endregion
                    g.Flush();
                    // The using block disposes g again. Dispose is allowed to be called more than
                    // once.
                    g.Dispose();
                }
            }

            // WPF shows the back-buffer changes only after the whole area is marked dirty, and it
            // must be marked before Unlock.
            waveBitmap.AddDirtyRect(new Int32Rect(0, 0, nWidth, nHeight));

            //解除写入锁
            waveBitmap.Unlock();
        }
        #endregion

        #region 函数重载
        /// <summary>
        /// 属性更改事件，依赖属性更改时由属性系统调用。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Boxed values are compared by reference, so this check does not filter out equal
            // value-type changes.
            if (e.NewValue == e.OldValue)
                return;
            string propertyName = e.Property.Name;
            // A size change always schedules a redraw, even while another redraw is pending,
            // because the bitmap has to be recreated at the new size.
            if (string.Compare(propertyName, "ActualHeight") == 0 || string.Compare(propertyName, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;
                Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
                return;
            }
            // Setting IsReDraw back to false (as RefreshStaff does) must not trigger another
            // redraw, or the view would loop.
            if (string.Compare(propertyName, "IsReDraw") == 0 && !IsReDraw)
            {
                return;
            }
            SampleMetadata metadata = e.Property.GetMetadata(typeof(StructView)) as SampleMetadata;
            // The dirty flag merges several property changes made before the dispatcher runs into
            // a single RefreshStaff call.
            if (metadata != null && metadata.Options.HasFlag(SampleMetadataOptions.SampleOption) && !_bsampleStatusDirty)  //如果要求重绘
            {
                _bsampleStatusDirty = true;
                Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
            }


        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (MouseClick(e))
            {
                //更新网格测点选择状态
                MainWindow mWindows = Application.Current.MainWindow as MainWindow;
                mWindows.myMainView.curveStaff.ChangeChecks(curLine, curPoint, false);
            }
        }
        /// <summary>
        /// 是否显示右键菜单
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            MainWindow mWindows = Application.Current.MainWindow as MainWindow;
            // The suspicious-point prompt is used for every softType except 0. softType 0 gets the
            // defect context menu further down instead.
            if (MouseClick(e) && App.FileProject.softType != SoftType.Grouting)
            {
                mWindows.myMainView.curveStaff.ChangeChecks(curLine, curPoint, false);
                MessageBoxResult result = myMessageBox.Show("是否标注为可疑测点?", "询问", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    // The analysed hammer is the one the user chose, the point's CurIndex.
                    App.AppFile.operate[curLine, curPoint].AnalyIndex = App.AppFile.operate[curLine, curPoint].CurIndex;
                    App.AppFile.operate[curLine, curPoint].bAnaly = true;
                    // Status 1 is the plain suspicious mark. The defect menu writes 2, 3 or 4
                    // instead.
                    App.AppFile.operate[curLine, curPoint].SuspiciousPointStatus = 1;
                    mWindows.myMainView.SetModel();
                    App.AppFile.SetTestInfoResult(true);
                    // The file is written only when BSaved is set. After saving, the bOprate flag
                    // of the last operated point is cleared.
                    if (App.AppFile.BSaved)
                    {
                        App.AppFile.SaveFile(App.FileProject.OpenFile, true);
                        App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = false;
                    }
                    App.FileProject.SetCurrentOpenFileAnalyse();
                    mWindows.myMainView.paraBar.InitialTreeNode(App.FileProject.FileDocumentPath, App.FileProject.FilePath, App.FileProject.IsFileAnalyse);  //树状图的刷新
                }
                else if (result == MessageBoxResult.No)
                {
                    // Answering No leaves the data untouched. The return also skips the softType 0
                    // branch below, although that branch could not run here anyway because
                    // softType differs from 0.
                    return;
                }
            }
            // MouseClick is called again here. It recomputes the same curLine/curPoint from the
            // same event position.
            if (MouseClick(e) && App.FileProject.softType == SoftType.Grouting)                      //注浆增加注浆管理
            {
                mWindows.myMainView.curveStaff.ChangeChecks(curLine, curPoint, false);
                // A new menu is built on each right-click, so handlers never accumulate on a
                // reused menu.
                InitializedContextMenu();
                _contextMenu.IsOpen = true;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }
        #endregion
        private void InitializedContextMenu()
        {
            _contextMenu = new ContextMenu();
            MenuItem Item1 = new MenuItem();
            Item1.Header = "轻微缺陷";
            Item1.Click += new RoutedEventHandler(MinorDefect_Click);
            _contextMenu.Items.Add(Item1);
            MenuItem Item2 = new MenuItem();
            Item2.Header = "严重缺陷";
            Item2.Click += new RoutedEventHandler(SeriousDefect_Click);
            _contextMenu.Items.Add(Item2);
            MenuItem Item3 = new MenuItem();
            Item3.Header = "撤销缺陷";
            Item3.Click += new RoutedEventHandler(RevokeDefect_Click);
            _contextMenu.Items.Add(Item3);
        }
        /// <summary>
        /// 轻微缺陷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinorDefect_Click(object sender, RoutedEventArgs e)
        {
            // 2 marks a minor defect. SetAnalyModel shows 2 and 3 as suspicious, and 4 as not
            // suspicious.
            App.AppFile.operate[curLine, curPoint].SuspiciousPointStatus = 2;
            RefreshGroutingView();
        }
        /// <summary>
        /// 严重缺陷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SeriousDefect_Click(object sender, RoutedEventArgs e)
        {
            App.AppFile.operate[curLine, curPoint].SuspiciousPointStatus = 3;
            RefreshGroutingView();
        }
        /// <summary>
        /// 撤销缺陷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RevokeDefect_Click(object sender, RoutedEventArgs e)
        {
            // 4 records the revoke as its own status instead of resetting to 0.
            App.AppFile.operate[curLine, curPoint].SuspiciousPointStatus = 4;
            RefreshGroutingView();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void RefreshGroutingView()
        {
            MainWindow mWindows = Application.Current.MainWindow as MainWindow;
            App.AppFile.operate[curLine, curPoint].AnalyIndex = App.AppFile.operate[curLine, curPoint].CurIndex;
            App.AppFile.operate[curLine, curPoint].bAnaly = true;
            mWindows.myMainView.SetModel();

            // Passes false here, whereas the suspicious prompt passes true.
            App.AppFile.SetTestInfoResult(false);
            if (App.AppFile.BSaved)
            {
                App.AppFile.SaveFile(App.FileProject.OpenFile, true);
                App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].bOprate = false;
            }
            //刷新视图
            mWindows.myMainView.curveStaff.Channel.SetSuspiciousPoint(App.AppFile);
            mWindows.myMainView.curveStaff.Channel.IsReDraw = true;
            App.FileProject.SetCurrentOpenFileAnalyse();
            mWindows.myMainView.paraBar.InitialTreeNode(App.FileProject.FileDocumentPath, App.FileProject.FilePath, App.FileProject.IsFileAnalyse);
        }
        /// <summary>
        /// 鼠标点击
        /// </summary>
        /// <param name="e"></param>
        private bool MouseClick(MouseButtonEventArgs e)
        {
            Focusable = true;
            // The hit area runs from the Y axis to the bitmap's right edge and from the top to the
            // X axis. This includes the label margins above and to the right of the grid, which
            // the clamps below pull back onto the outermost points. This line reads _waveBitmap,
            // so DrawWaves must have produced a bitmap before any click is handled.
            Rect rc = new Rect(WaveRect.Left, 0,
                _waveBitmap.Width - WaveRect.Left,
                WaveRect.Bottom);
            System.Windows.Point point = e.GetPosition(this);
            if (!rc.Contains(point))
            {
                return false;
            }
            if (point.X > WaveRect.Right)
            {
                point.X = WaveRect.Right;
            }
            if (point.Y < WaveRect.Top)
            {
                point.Y = WaveRect.Top;
            }
            // The hit-test rounds the offset to the nearest grid step and then clamps it to
            // 1..Lines and 1..Points. Grid point k lies at (k)*step from the axis, so the index is
            // For example, with fXStep 40 and a click 95 px right of the axis, 95/40 is
            // 2.375. That rounds to 2, which gives line index 1.
            int X = GetInt((point.X - rc.Left) / fXStep);
            int Y = GetInt((rc.Bottom - point.Y) / fYStep);
            // Clicks past the last line snap to the last line instead of indexing out of range.
            if (X > Lines - 1)
            {
                X = Lines;
            }
            // A rounded index of 0 (a click near the axis) snaps to the first line.
            if (X < 1)
            {
                X = 1;
            }
            if (Y > Points - 1)
            {
                Y = Points;
            }
            if (Y < 1)
            {
                Y = 1;
            }
            curLine = X - 1;
            curPoint = Y - 1;

            // Clicks on a point that has no data report false, so callers neither change the
            // selection nor open a menu. A null checkState also reports false, but only after
            // curLine/curPoint have already been overwritten.
            if (checkState == null || checkState[curLine, curPoint] == CheckState.NoCheck)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 调整子控件大小后刷新子控件
        /// </summary>
        private void RefreshStaff()
        {
            // The flag is cleared first, so changes made during the redraw can schedule a new one.
            _bsampleStatusDirty = false;
            _FactualHeight = ActualHeight;
            _FactualWidth = ActualWidth;

            DrawWaves();
            InvalidateVisual();
            // This reset is ignored by OnPropertyChanged. Setting IsReDraw to true again later
            // will therefore trigger the next redraw.
            IsReDraw = false;
        }

        private float fXStep, fYStep, fStep;
        /// <summary>
        /// 函数说明：按照数据设置各测点的状态
        /// </summary>
        /// <param name="app"></param>
        public void SetAnalyModel(CAppFile app)
        {
            Lines = app.projectInfo.Lines;
            Points = app.projectInfo.Points;
            PointDis = app.projectInfo.PointDis;
            LineDis = app.projectInfo.LineDis;
            curLine = app.LastLine;
            curPoint = app.LastPoint;
            // The array is rebuilt at the current project size, so Lines and Points must be set
            // before it. Every index used later by drawing and hit-testing depends on this shape.
            // A point is marked Suspicious only when it is already analysed and its status is 1, 2
            // or 3. Status 4 (revoked) and any other value are shown as plain analysed.
            checkState = new CheckState[Lines, Points];                         //可疑测点必定为已分析的测点
            for (int i = 0; i < Lines; i++)
            {
                for (int j = 0; j < Points; j++)
                {
                    // A null operate entry means no data was collected at that point.
                    if (app.operate[i, j] == null)
                    {
                        checkState[i, j] = CheckState.NoCheck;
                    }
                    else if (app.operate[i, j].bAnaly)
                    {
                        if (app.operate[i, j].SuspiciousPointStatus == 1 || app.operate[i, j].SuspiciousPointStatus == 2 || app.operate[i, j].SuspiciousPointStatus == 3)
                        {
                            checkState[i, j] = CheckState.Suspicious;
                        }
                        else
                        {
                            checkState[i, j] = CheckState.Analy;
                        }
                    }
                    else
                    {
                        checkState[i, j] = CheckState.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// Rounds half up for non-negative values at one decimal of precision. The fraction is
        /// truncated to tenths first, so 2.45 becomes 24 and then 2, while 2.5 becomes 25 and then
        /// 3. For negative input, % is negative, so the value is truncated toward zero instead.
        /// </summary>
        private int GetInt(double v)
        {
            int vn = (int)(v * 10);
            if (vn % 10 >= 5)
            {
                // This loop is entered only when the tenths digit is 5..9. It carries the value up
                // to the next multiple of 10, so the loop below does nothing afterwards.
                for (; vn % 10 != 0; vn++) ;
            }
            // This loop drops the tenths digit 1..4 by stepping down to the lower multiple of 10.
            for (; vn % 10 != 0; vn--) ;
            return vn / 10;
        }

        #region 绘画波形
        /// <summary>
        /// 函数说明：绘画波形
        /// </summary>
        private void DrawWaves()
        {
            // Same size guard as the export: a view that is too small keeps no bitmap. MouseClick
            // then depends on _waveBitmap still existing from an earlier draw.
            if ((int)_FactualHeight - 1 < 1 || (int)_FactualWidth - 1 < 3)
            {
                return;
            }
            _waveBitmap = null;
            _waveBitmap = DrawImageTool.CreateWriteableBitmap((int)_FactualWidth, (int)_FactualHeight, 96, 96);
            if (_waveBitmap == null)
            {
                return;
            }
            int nWidth = (int)_FactualWidth;            //获取子件可完整绘制图的大小
            int nHeight = (int)_FactualHeight;          //获取子件可完整绘制图的大小
            Pen pen = new Pen(System.Drawing.Color.Black, 0.5f);
            SolidBrush blackbrush = new SolidBrush(System.Drawing.Color.Black);

            //锁定_waveBitmap写入锁
            _waveBitmap.Lock();

            //操作图片
            using (Bitmap waveRectBitmap = new Bitmap(
                nWidth,
                nHeight,
                _waveBitmap.BackBufferStride,
                System.Drawing.Imaging.PixelFormat.Format24bppRgb,
                _waveBitmap.BackBuffer))
            {
                using (Graphics g = Graphics.FromImage(waveRectBitmap))
                {

                    #region 画布抗锯齿
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;              //高质量的抗锯齿绘画质量
                    g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;                                         //ClearType文字抗锯齿
                    #endregion

                    #region 画画笔

                    SolidBrush brushblue = new SolidBrush(System.Drawing.Color.FromArgb(5, 109, 184));
                    SolidBrush brushred = new SolidBrush(System.Drawing.Color.Red);
                    SolidBrush brushwhite = new SolidBrush(System.Drawing.Color.White);
                    SolidBrush brushgreen = new SolidBrush(System.Drawing.Color.FromArgb(122, 188, 36));
                    #endregion


                    #region 计算坐标范围
                    System.Drawing.RectangleF staffRect = new System.Drawing.RectangleF(0, 0, nWidth, nHeight);
                    float m_fontSize = 14;                                                                                     //初始字体大小
                    System.Drawing.Font font = new System.Drawing.Font("微软雅黑", m_fontSize);                                 //微软雅黑字体

                    string str = "0.00";
                    SizeF strSize = g.MeasureString(str, font);                                 //字符Size
                    float wordWith = staffRect.Width * 0.1f;
                    float wordHeight = strSize.Height;
                    while (strSize.Width > wordWith && m_fontSize > 1)                                            //动态调整字符大小
                    {
                        m_fontSize -= 0.5f;
                        font.Dispose();
                        font = new System.Drawing.Font("微软雅黑", m_fontSize);                 //微软雅黑字体
                        strSize = g.MeasureString(str, font);
                    }
                    wordWith = strSize.Width;
                    wordHeight = strSize.Height;

                    // The legend uses a fixed 10 pt font. Its swatch radius is limited to 10 px or
                    // the text height minus 2, whichever is smaller.
                    Font f = new Font("微软雅黑", 10);
                    str = "已分析";
                    strSize = g.MeasureString(str, f);
                    float radius = strSize.Height - 2;
                    if (radius > 10)
                    {
                        radius = 10;
                    }
                    //绘制说明
                    System.Drawing.RectangleF staffRectInfo = new System.Drawing.RectangleF(wordHeight * 2 + 5, 0, nWidth - wordHeight * 2 - 5, strSize.Height + 5);

                    for (int i = 0; i < 3; i++)
                    {
                        // The legend row is split into three equal cells, which start level with
                        // the grid's left margin.
                        System.Drawing.RectangleF rectBk = new System.Drawing.RectangleF(staffRectInfo.Left + staffRectInfo.Width / 3 * i, 0, staffRectInfo.Width / 3, strSize.Height);
                        System.Drawing.RectangleF rectStr = new System.Drawing.RectangleF(rectBk.Left, rectBk.Top, strSize.Width, rectBk.Height);
                        System.Drawing.RectangleF rectEllipse = new System.Drawing.RectangleF(rectStr.Right, rectBk.Top + rectBk.Height / 2 - radius / 2, radius, radius);
                        g.DrawEllipse(pen, rectEllipse);
                        if (i == 0)
                        {
                            g.DrawString("未采集", f, blackbrush, rectStr);
                            g.FillEllipse(brushwhite, rectEllipse);
                        }
                        else if (i == 1)
                        {
                            g.DrawString("已采集", f, blackbrush, rectStr);
                            g.FillEllipse(brushblue, rectEllipse);
                        }
                        else if (i == 2)
                        {
                            g.DrawString("已分析", f, blackbrush, rectStr);
                            g.FillEllipse(brushgreen, rectEllipse);
                        }
                    }

                    //绘制坐标轴
                    staffRect = new System.Drawing.RectangleF(0, staffRectInfo.Bottom, nWidth, nHeight - staffRectInfo.Height);
                    int CoordinateHeight = 10;
                    WaveRect = new System.Drawing.RectangleF(staffRect.Left + wordHeight * 2 + 5, staffRect.Top + CoordinateHeight + wordHeight + 5, staffRect.Width - wordHeight * 3 - 5 - CoordinateHeight, staffRect.Height - wordHeight * 3 - CoordinateHeight - 5);

                    #endregion

                    #region 2画坐标轴
                    //坐标轴
                    Pen p = new Pen(System.Drawing.Color.Black);
                    p.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                    p.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    g.DrawLine(p, new PointF(WaveRect.Left, WaveRect.Bottom), new PointF(WaveRect.Left, staffRect.Top));
                    g.DrawLine(p, new PointF(WaveRect.Left, WaveRect.Bottom), new PointF(staffRect.Right, WaveRect.Bottom));

                    //竖型长虚线
                    Pen lineRedPen = new Pen(System.Drawing.Color.Red);
                    Pen dashPen = new Pen(System.Drawing.Color.Black);
                    dashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    dashPen.DashPattern = new float[] { 1.5f, 1.5f, 1.5f };

                    fXStep = WaveRect.Width / Lines;                   //X轴间隔


                    //X轴
                    SizeF LinesWithSize = g.MeasureString(Lines.ToString(), font);             //最大Lines的宽度
                    SizeF LineDisSize = g.MeasureString((Lines * LineDis / 100.0f).ToString(), font);    //最大Lines区间值的宽度
                    // The labelling interval is the number of steps that one widest label needs,
                    // plus one. For example, a 25 px label with a 10 px step labels every third
                    // line.
                    int LinesInterval = (int)Math.Floor(LinesWithSize.Width / fXStep) + 1;       //Lines坐标向下取整,取得画图倍数
                    int LineDisInterval = (int)Math.Floor(LineDisSize.Width / fXStep) + 1;       //LineDis坐标向下取整,取得画图倍数
                    for (int i = 0; i < Lines; i++)
                    {
                        g.DrawLine(dashPen, new PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Bottom), new PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Top - CoordinateHeight));          //竖型长虚线
                        // Unlike the export, the on-screen view highlights the current line from
                        // the global App.AppFile and for every softType.
                        if (App.AppFile.Direction == 0 && i == App.AppFile.ShowLine)
                        {
                            g.DrawLine(lineRedPen, new PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Bottom), new PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Top - CoordinateHeight));          //当前线标记
                        }

                        if (i % LinesInterval == 0)
                        {
                            str = (i + 1).ToString();
                            strSize = g.MeasureString(str, font);
                            //顶部坐标轴
                            System.Drawing.RectangleF rectT = new System.Drawing.RectangleF(WaveRect.Left + (i + 1) * fXStep - strSize.Width / 2, WaveRect.Top - CoordinateHeight - wordHeight, strSize.Width, wordHeight);
                            g.DrawString(str, font, blackbrush, rectT);
                        }

                        if (i % LineDisInterval == 0)
                        {
                            str = ((i + 1) * LineDis / 100.0f).ToString();
                            strSize = g.MeasureString(str, font);
                            //底部坐标轴
                            System.Drawing.RectangleF rectH = new System.Drawing.RectangleF(WaveRect.Left + (i + 1) * fXStep - strSize.Width / 2, WaveRect.Bottom, strSize.Width, wordHeight);
                            g.DrawString(str, font, blackbrush, rectH);
                        }

                    }

                    str = "X(m)";
                    strSize = g.MeasureString(str, font);
                    //位置坐标轴
                    System.Drawing.RectangleF xRect = new System.Drawing.RectangleF(WaveRect.Left, WaveRect.Bottom + wordHeight, WaveRect.Width, wordHeight);
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Center;
                    g.DrawString(str, font, blackbrush, xRect, stringFormat);


                    //Y轴

                    fYStep = WaveRect.Height / Points;                //Y轴间隔
                    //平行长虚线
                    SizeF PointsWithSize = g.MeasureString(Points.ToString(), font);
                    int PointsInterval = (int)Math.Floor(PointsWithSize.Width / fYStep) + 1;       //Points坐标向下取整,取得画图倍数
                    for (int i = 0; i < Points; i++)
                    {
                        g.DrawLine(dashPen, new PointF(WaveRect.Left, WaveRect.Bottom - (i + 1) * fYStep), new PointF(WaveRect.Right + CoordinateHeight, WaveRect.Bottom - (i + 1) * fYStep));          //水平长虚线
                        if (App.AppFile.Direction == 1 && i == App.AppFile.ShowLine)
                        {
                            g.DrawLine(lineRedPen, new PointF(WaveRect.Left, WaveRect.Bottom - (i + 1) * fYStep), new PointF(WaveRect.Right + CoordinateHeight, WaveRect.Bottom - (i + 1) * fYStep));          //当前线标记
                        }
                        if (i % PointsInterval == 0)
                        {
                            str = (i + 1).ToString();
                            strSize = g.MeasureString(str, font);

                            //侧面坐标轴
                            System.Drawing.RectangleF rectS = new System.Drawing.RectangleF(WaveRect.Right + CoordinateHeight, WaveRect.Bottom - (i + 1) * fYStep - strSize.Height / 2, strSize.Width, wordHeight);


                            g.DrawString(str, font, blackbrush, rectS);
                        }
                    }

                    SizeF PointsDisSize = g.MeasureString((Points * PointDis / 100.0f).ToString(), font);
                    int PointDisInterval = (int)Math.Floor(PointsDisSize.Width / fYStep) + 1;       //PointDis坐标向下取整,取得画图倍数

                    //位置坐标轴
                    for (int i = 0; i < Points; i++)
                    {
                        if (i % PointDisInterval == 0)
                        {
                            str = ((i + 1) * PointDis / 100.0f).ToString();
                            strSize = g.MeasureString(str, font);

                            //侧面坐标轴
                            System.Drawing.RectangleF rectZ = new System.Drawing.RectangleF(WaveRect.Left - strSize.Width / 2 - wordHeight / 2, WaveRect.Bottom - (i + 1) * fYStep - strSize.Height / 2, strSize.Width, strSize.Height);

                            System.Drawing.Drawing2D.Matrix rotateBack = g.Transform;
                            System.Drawing.Drawing2D.Matrix rotate = g.Transform;
                            rotate.RotateAt(270, new PointF(rectZ.Left + rectZ.Width / 2, rectZ.Top + rectZ.Height / 2));
                            g.Transform = rotate;
                            g.DrawString(str, font, blackbrush, rectZ);
                            g.Transform = rotateBack;     //旋转回去
                        }
                    }
                    str = "Y(m)";
                    strSize = g.MeasureString(str, font);
                    System.Drawing.RectangleF yRect = new System.Drawing.RectangleF(WaveRect.Left - wordHeight / 2 * 3 - strSize.Width / 2, WaveRect.Bottom - WaveRect.Height / 2 - strSize.Width / 2, strSize.Width, strSize.Height);
                    System.Drawing.Drawing2D.Matrix matrix = g.Transform;
                    System.Drawing.Drawing2D.Matrix matrix1 = g.Transform;
                    matrix1.RotateAt(270, new PointF(yRect.Left + yRect.Width / 2, yRect.Top + yRect.Height / 2));
                    g.Transform = matrix1;
                    g.DrawString(str, font, blackbrush, yRect);
                    g.Transform = matrix;     //旋转回去
                    #endregion

                    //方形球步长
                    fStep = fXStep > fYStep ? fXStep / 3 : fYStep / 3;     //方型步长
                    float maxStep = 8;
                    if (fStep > maxStep)
                    {
                        fStep = maxStep;
                    }

                    #region 画方型球与球体状态
                    //画方型球
                    for (int i = 0; i < Lines; i++)
                    {
                        for (int j = 0; j < Points; j++)
                        {
                            System.Drawing.PointF pt = new System.Drawing.PointF(WaveRect.Left + (i + 1) * fXStep, WaveRect.Bottom - (j + 1) * fYStep);
                            if (checkState[i, j] == CheckState.Suspicious)
                            {
                                g.DrawEllipse(pen, pt.X - fStep / 2 - 2, pt.Y - fStep / 2, fStep + 4, fStep);
                            }
                            else
                            {
                                g.DrawEllipse(pen, pt.X - fStep / 2, pt.Y - fStep / 2, fStep, fStep);
                            }
                            if (checkState[i, j] == CheckState.NoCheck)
                            {
                                g.FillEllipse(brushwhite, pt.X - fStep / 2, pt.Y - fStep / 2, fStep, fStep);
                            }
                            else if (checkState[i, j] == CheckState.Checked)
                            {
                                g.FillEllipse(brushblue, pt.X - fStep / 2, pt.Y - fStep / 2, fStep, fStep);
                            }
                            else if (checkState[i, j] == CheckState.Analy)
                            {
                                g.FillEllipse(brushgreen, pt.X - fStep / 2, pt.Y - fStep / 2, fStep, fStep);
                            }
                            else if (checkState[i, j] == CheckState.Suspicious)
                            {
                                g.FillEllipse(brushgreen, pt.X - fStep / 2 - 2, pt.Y - fStep / 2, fStep + 4, fStep);
                            }
                            // The selected point is drawn last, as a red round marker over its
                            // status fill. It has the normal width, so a suspicious oval still
                            // shows at its sides.
                            if (i == curLine && j == curPoint)
                            {
                                g.FillEllipse(brushred, pt.X - fStep / 2, pt.Y - fStep / 2, fStep, fStep);
                            }
                        }
                    }
                    #endregion
                    g.Flush();
                    g.Dispose();
                    font.Dispose();
                    f.Dispose();
                    p.Dispose();
                    lineRedPen.Dispose();
                    dashPen.Dispose();
                    stringFormat.Dispose();
                    brushblue.Dispose();
                    brushred.Dispose();
                    brushwhite.Dispose();
                    brushgreen.Dispose();
                }
            }

            _waveBitmap.AddDirtyRect(new Int32Rect(0, 0, nWidth, nHeight));

            //解除写入锁
            _waveBitmap.Unlock();
            pen.Dispose();
            blackbrush.Dispose();
        }

        #endregion

        #region 重载Onrender函数,渲染视觉效果
        /// <summary>
        /// onrender方法，在这个方法中可以控制对象的绘图指令。
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_waveBitmap != null)
            {
                // The bitmap is stretched over the size it was drawn at, not the current size.
                // Each resize schedules a redraw that brings the two back together.
                drawingContext.DrawImage(_waveBitmap, new Rect(0, 0, _FactualWidth, _FactualHeight));
            }
        }
        #endregion

        #region 重载初始化函数
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
        #endregion
    }
}
