/*
 * Draws a grid of measured values as a colored map, with grid lines and axis labels, into a WPF
 * WriteableBitmap by painting with System.Drawing directly on the bitmap's back buffer. It can
 * also export the same map, with a color bar, into a bitmap the caller supplies. A change of the
 * element's actual size, of IsReDraw to true, or of another property whose SampleMetadata carries
 * the SampleOption flag queues RefreshStaff on the dispatcher. RefreshStaff copies the size into
 * data and redraws through DrawWaves, and OnRender then paints the stored bitmap. In the line view
 * a left click inside the map shows a popup with the values under the cursor, computed from the
 * rectangle and pixel steps that DrawWaves left in fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Documents;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Threading;

namespace OBDATEC.Draw
{
    /// <summary>
    /// The drawing state lives in the fields below, and DrawWaves alone sets it. The mouse handlers
    /// and OnRender only read what the last redraw left there.
    /// </summary>
    class Draw2D : FrameworkElement
    {
        public Draw2D()
        {
           

        }
        /// <summary>
        /// Shared by both drawing paths. RefreshStaff writes the on-screen size into it, DrawWaves
        /// and ExportAnalyseWave read the value grid, its range and the view flags from it, and
        /// OnRender takes the display size from it.
        /// </summary>
        public ChromatogramData data = new ChromatogramData();

        #region Dependency Properties

        /// <summary>
        /// Setting this to true asks for a redraw through OnPropertyChanged. RefreshStaff sets it
        /// back to false, so each later true value is a real change.
        /// </summary>
        public static readonly DependencyProperty IsReDrawProperty =
            DependencyProperty.Register("IsReDraw", typeof(bool), typeof(Draw2D),
                                            new SampleMetadata(false, SampleMetadataOptions.SampleOption));
        public bool IsReDraw
        {
            get { return (bool)GetValue(IsReDrawProperty); }
            set { SetValue(IsReDrawProperty, value); }
        }
        /// <summary>
        /// Registered with the SampleOption flag, so a change of view also queues a redraw through
        /// OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty CurrentDisplayViewProperty =
  DependencyProperty.Register("CurrentDisplayView", typeof(DisplayView), typeof(Draw2D),
                                  new SampleMetadata(DisplayView.Main, SampleMetadataOptions.SampleOption));
        public DisplayView CurrentDisplayView
        {
            get { return (DisplayView)GetValue(CurrentDisplayViewProperty); }
            set { SetValue(CurrentDisplayViewProperty, value); }
        }
        #endregion
        static Draw2D()
        {
           
            // Points the default style key at this type, so a style keyed to Draw2D is the one
            // applied to it.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Draw2D),
                new FrameworkPropertyMetadata(typeof(Draw2D)));
        }
        /// <summary>
        /// Renders the same map into a caller-supplied bitmap for export. With type 1 the picture
        /// is drawn at twice the given size, so labels and lines come out relatively finer. The
        /// export size is kept in locals, so data._FactualWidth and _FactualHeight, which OnRender
        /// uses as the on-screen size, stay as they are.
        /// </summary>
        public void ExportAnalyseWave(ref WriteableBitmap waveBitmap, double width, double height,int type=0)
        {
            // Starts from the on-screen size. For a type other than 0 or 1, width and height are
            // ignored and that size is kept.
            double _FactualWidth = data._FactualWidth, _FactualHeight = data._FactualHeight;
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
            // Rejects tiny targets: after truncation the height must be at least 2 and the width
            // at least 4. A width of 3.9 gives (int)2.9 = 2 and returns here, leaving the caller's
            // bitmap untouched.
            if ((int)(_FactualHeight - 1) < 1 || (int)(_FactualWidth - 1) < 3)
            {
                return;
            }
            // From this point the caller's reference is replaced. If the helper returns null, the
            // caller gets null back.
            waveBitmap = null;
            waveBitmap = DrawImageTool.CreateWriteableBitmap((int)(_FactualWidth), (int)(_FactualHeight), 96, 96);
            if (waveBitmap == null) { return; }
            int width1 = (int)(_FactualWidth);
            int height1 = (int)(_FactualHeight);
            //主线
            Pen pLine = new Pen(Color.Black, 2);
            //刻度线
            SolidBrush sbLine = new SolidBrush(System.Drawing.Color.Black);
            //锁定
            waveBitmap.Lock();
            // Wraps the locked back buffer, using its own stride, as a GDI+ bitmap, so everything
            // drawn through graphics lands straight in the WPF bitmap. The 24-bit format here has
            // to match the buffer's layout.
            using (System.Drawing.Bitmap memBitmap = new System.Drawing.Bitmap(width1, height1, waveBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, waveBitmap.BackBuffer))
            {
                using (Graphics graphics = Graphics.FromImage(memBitmap))
                {
                    // Only the second SmoothingMode assignment stays in effect.
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                    // The font size comes from the project settings, so margins and label boxes
                    // below scale with it.
                    Font font = new Font("微软雅黑", App.FileProject.fViewFontSize);
                    #region 绘制基准面
                    // The widest expected left label sets the left margin, and its height sets the
                    // top and bottom margins. That label is the point count in grid view or the
                    // grouting row count in line view.
                    string str = !data.drawLineView ? "" + data.Points.ToString() : "" + data.GroutingYNum.ToString("f2");
                    SizeF fSize = graphics.MeasureString(str, font);
                    float dis = 5;
                    string strU = "(mm)";
                    SizeF fSizeU = graphics.MeasureString(strU, font);
                    // Keeps 88% of the width for type 0 and 80% otherwise, leaving room on the
                    // right for the color bar. For example, 1000 px gives 880 or 800.
                    float MeasureImageWidth = type == 0 ? width1 * 0.88f : width1 * 0.8f;
          
                    // In Grouting mode the margins come from the unit label size and
                    // MeasureImageWidth is unused. This local rectangle is separate from the
                    // bmpRect field that click tests read.
                    System.Drawing.RectangleF bmpRect = App.FileProject.softType == SoftType.Grouting ? (new System.Drawing.RectangleF(fSizeU.Width + dis, fSize.Height + fSizeU.Height, width1 - fSizeU.Width * 2 - fSize.Width, height1 - 2 * fSize.Height - fSizeU.Height-dis)) : (new System.Drawing.RectangleF(fSize.Width + dis, fSize.Height, MeasureImageWidth- fSize.Width - dis, height1 - 2 * fSize.Height - dis));
                    ColorMap cm = new ColorMap();
                    // The export colors come from the Jet table of ColorMap, while DrawWaves uses
                    // the project's Colortype table.
                    int[,] _Cmap = cm.Jet();
                    // Each data cell becomes one pixel of bmp1, which DrawImage then stretches
                    // over the plot rectangle.
                    int DataX = data.m_iXNum[data.m_iType];
                    int DataY = data.m_iYNum[data.m_iType];
                    Bitmap bmp1 = new Bitmap(DataX, DataY, PixelFormat.Format24bppRgb);
                    for (int iXi = 0; iXi < data.m_iXNum[data.m_iType]; iXi++)
                    {
                        for (int iYi = 0; iYi < data.m_iYNum[data.m_iType]; iYi++)
                        {
                            int _iC = 0;

                            // Maps a value linearly onto a color index from 0 to FieldmapLength -
                            // 1. With fMin 0, fMax 10 and 64 colors, a value of 5 gives (int)(0.5
                            // * 63) = 31. When fMax equals fMin, the value is scaled against fMax
                            // alone.
                            _iC = data.fMax - data.fMin == 0 ? (int)((data.m_PThicknessData[iXi][iYi] * 1.0f) / (data.fMax) * (App.FileProject.FieldmapLength - 1)) : (int)(((data.m_PThicknessData[iXi][iYi] - data.fMin) * 1.0f) / (data.fMax - data.fMin) * (App.FileProject.FieldmapLength - 1));
                            // Clamping at both ends keeps values outside fMin..fMax on the first
                            // or last color instead of past the table.
                            if (_iC > App.FileProject.FieldmapLength - 1)
                            {
                                _iC = App.FileProject.FieldmapLength - 1;
                            }
                            if (_iC < 0)
                            {
                                _iC = 0;
                            }
                            Color _color = Color.FromArgb(_Cmap[_iC, 0], _Cmap[_iC, 1], _Cmap[_iC, 2], _Cmap[_iC, 3]);
                            // Flips rows so the first Y index lands on the bottom pixel row,
                            // matching an axis that grows upward.
                            bmp1.SetPixel(iXi, DataY - iYi - 1, _color);
                        }
                    }
                    graphics.DrawImage(bmp1, bmpRect.X, bmpRect.Y, bmpRect.Width, bmpRect.Height);
                 

                    #endregion
                    #region 网格线
              
                    // The short dashes keep the grid light over the colored map.
                    Pen penL = new Pen(Color.SlateGray);
                    penL.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    penL.DashPattern = new float[] { 2, 2, 2 };
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, fSize.Width, fSize.Height);
                    // Grid view: one vertical line per survey line and one horizontal line per
                    // point, numbered from 1.
                    if (!data.drawLineView)
                    {
                        // Splits the width into Lines - 1 gaps so the first and last lines sit on
                        // the rectangle edges. For example, 5 lines over 400 px are 100 px apart.
                        float sizeX = bmpRect.Width / (data.Lines - 1);
                        for (int iLines = 0; iLines < data.Lines; iLines++)
                        {
                            graphics.DrawLine(penL, new System.Drawing.PointF(bmpRect.Left + iLines * sizeX, bmpRect.Bottom), new System.Drawing.PointF(bmpRect.Left + iLines * sizeX, bmpRect.Top));
                            str = "" + (iLines + 1).ToString() + "";
                            fSize = graphics.MeasureString(str, font);
                            // The first X label is pushed entirely left of the corner, while the
                            // others are centered on their line.
                            if (iLines == 0) { rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Bottom, fSize.Width, fSize.Height); }
                            else
                            {
                                rect = new System.Drawing.RectangleF(bmpRect.Left + iLines * sizeX - fSize.Width / 2, bmpRect.Bottom, fSize.Width, fSize.Height);
                            }
                            graphics.DrawString(str, font, sbLine, rect);
                            
                        }
                        // Same edge-to-edge spacing for rows: Points - 1 gaps over the height.
                        float sizeY = bmpRect.Height / (data.Points - 1);
                      
                        for (int iPoints = 0; iPoints < data.Points; iPoints++)
                        {
                          
                            graphics.DrawLine(penL, new System.Drawing.PointF(bmpRect.Left, bmpRect.Bottom - iPoints * sizeY), new System.Drawing.PointF(bmpRect.Right, bmpRect.Bottom - iPoints * sizeY));
                            str = "" + (iPoints + 1).ToString() + "";
                            fSize = graphics.MeasureString(str, font);
                            // Row 1 gets no label, which leaves the corner to the first X label.
                            if (iPoints > 0)
                            {
                                rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Bottom - iPoints * sizeY - fSize.Height/2, fSize.Width, fSize.Height);
                                graphics.DrawString(str, font, sbLine, rect);
                            }
                        }
                    }
                    else
                    {
                   

                        // Here the X axis spans the first to the last value of GroutingXData.
                        float distanceEnd = data.GroutingXData[data.GroutingXData.Length-1];
                        float distanceStart = data.GroutingXData[0];

                        int iStartX = (int)distanceStart;
                        // Ticks fall on about eight intervals rounded down to a multiple of 5. For
                        // example, a span of 0..400 gives 50 and ticks at 0, 50, ..., 400. A span
                        // shorter than 40 keeps its step under 5, at least 1, so the loop ends.
                        float fDetal = (distanceEnd - distanceStart)/8;
                        int iDetal = (int)fDetal;
                        iDetal = iDetal >= 5 ? iDetal - iDetal % 5 : Math.Max(iDetal, 1);
                        List<int> itemX = new List<int>();
                        do
                        {
                            itemX.Add(iStartX);
                            iStartX+= iDetal;

                        }while(iStartX<=distanceEnd);
                        // Pixels per X unit, so a tick value lands at Left + (value - start) *
                        // sizeX.
                        float sizeX = bmpRect.Width / (distanceEnd-distanceStart);
                      
                        for (int iLines = 0; iLines < itemX.Count; iLines++)
                        {
                            graphics.DrawLine(penL, new System.Drawing.PointF(bmpRect.Left + (itemX[iLines]- distanceStart) * sizeX, bmpRect.Bottom), new System.Drawing.PointF(bmpRect.Left + (itemX[iLines] - distanceStart) * sizeX, bmpRect.Top));
                            str = "" + itemX[iLines].ToString() + "";
                            fSize = graphics.MeasureString(str, font);
                            
                            rect = new System.Drawing.RectangleF(bmpRect.Left + (itemX[iLines] - distanceStart) * sizeX- fSize.Width/2, bmpRect.Bottom, fSize.Width, fSize.Height);
                            graphics.DrawString(str, font, sbLine, rect);
                            
                        }
                        // Puts the unit just right of the plot, offset by half the width of the
                        // last tick label measured in the loop.
                        rect = new System.Drawing.RectangleF(bmpRect.Right + fSize.Width/2, bmpRect.Bottom, fSizeU.Width, fSizeU.Height);
                        graphics.DrawString(strU, font, sbLine, rect);
                        // Rows are evenly spaced, with the first on the bottom edge. Each label is
                        // (row + 1) * GroutingYDistance * 0.01, so a distance of 50 gives 0.5, 1,
                        // 1.5 and so on.
                        float sizeY = bmpRect.Height / (data.GroutingYNum - 1);
                        for (int iPoints = 0; iPoints < data.GroutingYNum; iPoints++)
                        {

                            graphics.DrawLine(penL, new System.Drawing.PointF(bmpRect.Left, bmpRect.Bottom - iPoints * sizeY), new System.Drawing.PointF(bmpRect.Right, bmpRect.Bottom - iPoints * sizeY));
                            str = "" + ((iPoints+1)* data.GroutingYDistance * 0.01);
                            fSize = graphics.MeasureString(str, font);
                            // The bottom label is lifted by its full height instead of centered,
                            // so it stays above the X labels under the rectangle.
                            if (iPoints == 0)
                            {
                                rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Bottom- fSize.Height, fSize.Width, fSize.Height);
                                graphics.DrawString(str, font, sbLine, rect); 
                            }
                            else
                            {
                                rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Bottom - iPoints * sizeY-fSize.Height/2, fSize.Width, fSize.Height);
                                graphics.DrawString(str, font, sbLine, rect);
                            }
                         
                        }
                        str = "(m)";
                        fSize = graphics.MeasureString(str, font);
                        // Puts the Y unit above the top-left corner, using the box size of the
                        // (mm) label.
                        rect = new System.Drawing.RectangleF(bmpRect.Left - fSizeU.Width, bmpRect.Top - fSize.Height/2- fSizeU.Height, fSizeU.Width, fSizeU.Height);
                        graphics.DrawString(str, font, sbLine, rect);

                    }

                    #endregion
                    #region 色标

                    // The top value, fMax, sets the width kept free for labels to the right of the
                    // color bar.
                    str = data.drawLineView ? data.fMax.ToString("f1") : data.fMax.ToString("f2");
                    fSize = graphics.MeasureString(str, font);
                    // The bar starts 15 px right of the map and runs to the image edge, minus that
                    // label width.
                    System.Drawing.RectangleF rectColor = new System.Drawing.RectangleF(bmpRect.Right + 3 * dis, bmpRect.Top, width1 - fSize.Width - bmpRect.Right - 3 * dis, bmpRect.Height);

                    // A label is written every iItem colors: eight steps in grid view, five in
                    // line view.
                    int iItem = data.drawLineView ? App.FileProject.FieldmapLength / 5 : App.FileProject.FieldmapLength / 8;
                    for (int iColor = 0; iColor < App.FileProject.FieldmapLength; iColor++)
                    {
                        // Strips are stacked upward from the bottom. Each is 1.8 steps tall, so
                        // each strip overlaps its neighbour and no gaps appear.
                        System.Drawing.RectangleF rectF1 = (new System.Drawing.RectangleF(rectColor.Left, rectColor.Bottom - iColor * rectColor.Height / App.FileProject.FieldmapLength, rectColor.Width, rectColor.Height * 1.8f / App.FileProject.FieldmapLength));
                        Color cPen = Color.FromArgb(_Cmap[iColor, 0], _Cmap[iColor, 1], _Cmap[iColor, 2], _Cmap[iColor, 3]);
                        // When both ends of the range are zero, the whole bar shows the first
                        // color.
                        if (data.fMax == data.fMin && data.fMax == 0) { cPen = Color.FromArgb(_Cmap[0, 0], _Cmap[0, 1], _Cmap[0, 2], _Cmap[0, 3]); }
                        SolidBrush brush = new SolidBrush(cPen);
                        graphics.FillRectangle(brush, rectF1);
                        // Labels fall at index 0 and every iItem-th color. With 64 colors and
                        // iItem 8 that is 0, 7, 15, ..., 63, where i runs 0 to 8, so the top label
                        // equals fMax.
                        if (iColor == 0 || (iColor + 1) % iItem == 0)
                        {
                            int i = iColor == 0 ? 0 : (iColor + 1) / iItem;
                            if (!data.drawLineView)
                            {
                                // Follows the color mapping: with fMax equal to fMin the labels
                                // run from 0 to fMax.
                                float labelValue = (data.fMax - data.fMin == 0) ? i * 1.0f * (data.fMax) / 8 : data.fMin + i * 1.0f * (data.fMax - data.fMin) / 8;
 
                                str = labelValue.ToString("f2");
                            }
                            else
                            {
                                str = (data.fMin + i * 1.0f * (data.fMax - data.fMin) / 5).ToString("f1");
                            }
                            fSize = graphics.MeasureString(str, font);
                            rect = new System.Drawing.RectangleF(rectColor.Right, rectColor.Bottom - iColor * rectColor.Height / App.FileProject.FieldmapLength - fSize.Height/2, fSize.Width, fSize.Height);
                            graphics.DrawString(str, font, sbLine, rect);
                        }

                    }
                      #endregion
                    graphics.Flush();
                    graphics.Dispose();
                }
            }
            //绘制位图脏区域
            waveBitmap.AddDirtyRect(new Int32Rect(0, 0, width1, height1));
            //解锁
            waveBitmap.Unlock();

        }
        /// <summary>
        /// Coalesces redraw requests. A size change always queues RefreshStaff, but other flagged
        /// changes queue it only when none is pending, so many changes in one dispatcher pass cause
        /// one redraw.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.NewValue == e.OldValue)
                return;

            string propertyName = e.Property.Name;
            if (string.Compare(propertyName, "ActualHeight") == 0 ||
                string.Compare(propertyName, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));

                return;
            }
            // RefreshStaff itself resets IsReDraw to false. Ignoring that change stops a redraw
            // from queuing another one.
            if (string.Compare(propertyName, "IsReDraw") == 0 && !IsReDraw)

            {
                return;
            }
            // Only properties registered on this type with SampleMetadata and the SampleOption
            // flag pass this test.
            SampleMetadata sampleReferenceMetadata = e.Property.GetMetadata(typeof(Draw2D)) as SampleMetadata;
            if (sampleReferenceMetadata != null)
            {
                if (sampleReferenceMetadata.Options.HasFlag(SampleMetadataOptions.SampleOption) && !_bsampleStatusDirty)
                {
                    _bsampleStatusDirty = true;
                    this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
                }
            }
        }
        /// <summary>
        /// Plot rectangle from the last DrawWaves. The bitmap is shown at the element's size, so
        /// its pixels line up with element coordinates for click tests.
        /// </summary>
        System.Drawing.RectangleF bmpRect;
        /// <summary>
        /// True while a RefreshStaff call is queued but has not yet run.
        /// </summary>
        bool _bsampleStatusDirty;
        private WriteableBitmap _waveBitmap;
        /// <summary>
        /// Pixels per X unit and per Y row from the last line-view draw. The click handler divides
        /// by them to turn a position back into values.
        /// </summary>
        float fXStep;
        float fYStep;
        /// <summary>
        /// Click position and popup text. While strPopup is null, DrawWaves draws no popup.
        /// </summary>
        float pointX;
        float pointY;
        string strPopup;
  

        /// <summary>
        /// In line view, a click inside the map turns the cursor position into axis values. X is
        /// (px - Left) / fXStep plus the first X value, printed as a whole number. Y follows the
        /// row labels: with fYStep 40, GroutingYDistance 50 and a click 80 px above the bottom,
        /// 0.01 * (2 * 50 + 50) = 1.50, the third row's label.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            Rect rcMap = new Rect(bmpRect.Left, bmpRect.Top, bmpRect.Width, bmpRect.Height);
            System.Windows.Point point = e.GetPosition(this);
            if (rcMap.Contains(point) && data.drawLineView)
            {
                pointX = (float)point.X;
                pointY = (float)point.Y;
                string strX = ((point.X- rcMap.Left)/fXStep + data.GroutingXData[0]).ToString("0");
                string strY = (0.01*((rcMap.Bottom- point.Y) / fYStep* data.GroutingYDistance + data.GroutingYDistance)).ToString("f2");
                // Direction 0 names the second axis Y, and any other value names it X.
                strPopup = App.AppFile.Direction==0?string.Format("H:{0}mm，Y:{1}m",strX, strY):string.Format("H:{0}mm，X:{1}m", strX, strY);
                // Queues the redraw that paints the popup.
                IsReDraw = true;

            }
        }
        /// <summary>
        /// Releasing the button clears the popup and redraws, whether or not a popup was shown.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            strPopup = null;
            IsReDraw = true;

        }
        /// <summary>
        /// Only paints the stored bitmap, stretched to the size saved in data; all drawing happens
        /// in DrawWaves.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_waveBitmap != null)
                drawingContext.DrawImage(_waveBitmap, new Rect(0, 0, data._FactualWidth, data._FactualHeight));

        }
        protected override void OnInitialized(EventArgs e)
        {

            base.OnInitialized(e);
          
        }
        /// <summary>
        /// This runs on the dispatcher. It takes the current actual size, skips drawing when
        /// data.CheckOK fails, and in both cases sets IsReDraw to false so the next true value
        /// counts as a change.
        /// </summary>
        private void RefreshStaff()
        {
            _bsampleStatusDirty = false;
            // The size is read here rather than when the change was queued, so queued changes draw
            // at the latest size.
            data._FactualHeight = ActualHeight;
            data._FactualWidth = ActualWidth;
            if (!data.CheckOK()) { IsReDraw = false; return; }
            DrawWaves();
            // DrawWaves only fills the bitmap. InvalidateVisual makes WPF call OnRender to show
            // it.
            this.InvalidateVisual();
            IsReDraw = false;
        }

        private void DrawWaves()
        {
            // Same minimum size as the export: height 2 and width 4 after truncation.
            if ((int)(data._FactualHeight - 1) < 1 || (int)(data._FactualWidth - 1) < 3)
            {
                return;
            }
            _waveBitmap = null;
            // Each redraw creates a new bitmap at the current size.
            _waveBitmap = DrawImageTool.CreateWriteableBitmap((int)(data._FactualWidth), (int)(data._FactualHeight), 96, 96);
            if (_waveBitmap == null) { return; }
            var window = Application.Current.MainWindow;
            int width = (int)(data._FactualWidth);
            int height = (int)(data._FactualHeight);
            //主线
            Pen pLine = new Pen(System.Drawing.Color.Black, 0.5f);
            //刻度线
            SolidBrush sbLine = new SolidBrush(System.Drawing.Color.Black);
            //锁定
            _waveBitmap.Lock();
            using (System.Drawing.Bitmap memBitmap = new System.Drawing.Bitmap(width, height, _waveBitmap.BackBufferStride,
                System.Drawing.Imaging.PixelFormat.Format24bppRgb, _waveBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(memBitmap))
                {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    // The font is released at the end of this block, after the labels and popup
                    // are drawn.
                    Font font = new Font("微软雅黑", App.FileProject.fViewFontSize);
                    #region 绘制基准面
                    string str = !data.drawLineView ? "" + data.Points.ToString() : "" + data.GroutingYNum.ToString("f2");
                    float dis = 5;
                    SizeF fSize = graphics.MeasureString(str, font);
                    string strU = "(mm)";
                    SizeF fSizeU = graphics.MeasureString(strU, font);
                    // Line view keeps an extra label height on top for the unit label and three
                    // label widths on the right. The result is stored in the field that click
                    // tests use.
                    bmpRect = !data.drawLineView ? (new System.Drawing.RectangleF(fSize.Width + dis, fSize.Height, width - fSize.Width * 2 - dis, height - 2 * fSize.Height - dis)) : (new System.Drawing.RectangleF(fSize.Width + dis, fSize.Height * 2, width - fSize.Width * 3  - dis, height - 2 * fSize.Height - fSize.Height- dis));
                    int DataX = data.m_iXNum[data.m_iType];
                    int DataY = data.m_iYNum[data.m_iType];
                    Bitmap bmp1 = new Bitmap(DataX, DataY, PixelFormat.Format24bppRgb);
                    // Counts cells drawn as hollow. It stays 0 when hollowing is off.
                    int fAirCount = 0;
                    for (int iXi = 0; iXi < data.m_iXNum[data.m_iType]; iXi++)
                    {
                        for (int iYi = 0; iYi < data.m_iYNum[data.m_iType]; iYi++)
                        {
                            int _iC = 0;

                            _iC = data.fMax - data.fMin == 0 ? (int)((data.m_PThicknessData[iXi][iYi] * 1.0f) / (data.fMax) * (App.FileProject.FieldmapLength - 1)) : (int)(((data.m_PThicknessData[iXi][iYi] - data.fMin) * 1.0f) / (data.fMax - data.fMin) * (App.FileProject.FieldmapLength - 1));
                            if (_iC > App.FileProject.FieldmapLength - 1)
                            {
                                _iC = App.FileProject.FieldmapLength - 1;
                            }
                            // Without hollowing, every cell gets its color and negative indexes
                            // are clamped to 0.
                            if (!data.IsHollowing)
                            {
                                if (_iC < 0)
                                {
                                    _iC = 0;
                                }
                                // Same index as in the export, but looked up in the project's
                                // Colortype table.
                                System.Drawing.Color _color = System.Drawing.Color.FromArgb(App.FileProject.Colortype[_iC, 0], App.FileProject.Colortype[_iC, 1], App.FileProject.Colortype[_iC, 2], App.FileProject.Colortype[_iC, 3]);
                                bmp1.SetPixel(iXi, DataY - iYi - 1, _color);
                            }
                            else
                            {
                                // With fMax equal to fMin this scales against fMax alone, as _iC does.
                                int thicknessIndex = data.fMax - data.fMin == 0 ? (int)((App.AppFile.analyResult.SampleParaThickness * 1.0f) / (data.fMax) * (App.FileProject.FieldmapLength - 1)) : (int)(((App.AppFile.analyResult.SampleParaThickness- data.fMin) * 1.0f) / (data.fMax - data.fMin) * (App.FileProject.FieldmapLength - 1));
                                // A cell whose index is below the threshold index from
                                // SampleParaThickness is colored and counted as hollow, and any
                                // other cell is painted white. With a threshold index of 20, a
                                // cell at 12 counts and one at 25 turns white.
                                if (_iC < thicknessIndex)
                                {
                                    fAirCount += 1;
                                    System.Drawing.Color _color = System.Drawing.Color.FromArgb(App.FileProject.Colortype[_iC, 0], App.FileProject.Colortype[_iC, 1], App.FileProject.Colortype[_iC, 2], App.FileProject.Colortype[_iC, 3]);
                                    bmp1.SetPixel(iXi, DataY - iYi - 1, _color);
                                }
                                else
                                {
                                    System.Drawing.Color _color = System.Drawing.Color.FromArgb(255, 255, 255);
                                    bmp1.SetPixel(iXi, DataY - iYi - 1, _color);
                                }
                            }
                            
                        }
                    }

                    // The share is hollow cells over all cells, formatted as a percentage: 30 of
                    // 200 gives 0.15. It is written on every redraw, so with hollowing off it
                    // reports zero.
                    App.AppFile.analyResult.HollowingResult = string.Format("空鼓分布占整个区域的面积百分比：{0}", ((float)fAirCount/(float)(data.m_iXNum[data.m_iType]* data.m_iYNum[data.m_iType])).ToString("P") );
                    graphics.DrawImage(bmp1, bmpRect.X, bmpRect.Y, bmpRect.Width, bmpRect.Height);

                    #endregion
                    #region 网格线

                    // Solid black dashes here, slate gray in the export.
                    Pen penL = new Pen(System.Drawing.Color.Black);
                    penL.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    penL.DashPattern = new float[] { 2,2, 2 };
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, fSize.Width, fSize.Height);
                    if (!data.drawLineView)
                    {
                        float sizeX = bmpRect.Width / (data.Lines - 1);
                        for (int iLines = 0; iLines < data.Lines; iLines++)
                        {
                            graphics.DrawLine(penL, new System.Drawing.PointF(bmpRect.Left + iLines * sizeX, bmpRect.Bottom), new System.Drawing.PointF(bmpRect.Left + iLines * sizeX, bmpRect.Top));
                            str = "" + (iLines + 1).ToString() + "";
                            fSize = graphics.MeasureString(str, font);
                            if (iLines == 0) { rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Bottom, fSize.Width, fSize.Height); }
                            else
                            {
                                rect = new System.Drawing.RectangleF(bmpRect.Left + iLines * sizeX - fSize.Width / 2, bmpRect.Bottom, fSize.Width, fSize.Height);
                            }
                            graphics.DrawString(str, font, sbLine, rect);
          
                        }

                        float sizeY = bmpRect.Height / (data.Points - 1);
                    
                        for (int iPoints = 0; iPoints < data.Points; iPoints++)
                        {

                            graphics.DrawLine(penL, new System.Drawing.PointF(bmpRect.Left, bmpRect.Bottom - iPoints * sizeY), new System.Drawing.PointF(bmpRect.Right, bmpRect.Bottom - iPoints * sizeY));
                            str = "" + (iPoints + 1).ToString() + "";
                            fSize = graphics.MeasureString(str, font);
                            if (iPoints > 0)
                            {
                                rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Bottom - iPoints * sizeY - fSize.Height / 2, fSize.Width, fSize.Height);
                                graphics.DrawString(str, font, sbLine, rect);
                            }
                        }
                    }
                    else
                    {
                         float distanceStart = data.GroutingXData[0];
                        float distanceEnd = data.GroutingXData[data.GroutingXData.Length - 1];

                        int iStartX = (int)distanceStart;
                        float fDetal = (distanceEnd - distanceStart)/8;
                        int iDetal = (int)fDetal;
                        iDetal = iDetal >= 5 ? iDetal - iDetal % 5 : Math.Max(iDetal, 1);
                        List<int> itemX = new List<int>();
                        do
                        {
                            itemX.Add(iStartX);
                            iStartX += iDetal;

                        } while (iStartX <= distanceEnd);
                        float sizeX = bmpRect.Width / (distanceEnd - distanceStart);
                        // Kept for the click handler, which turns pixels back into X values.
                        fXStep = sizeX;
                        for (int iLines = 0; iLines < itemX.Count; iLines++)
                        {
                            graphics.DrawLine(penL, new System.Drawing.PointF(bmpRect.Left + (itemX[iLines] - distanceStart) * sizeX, bmpRect.Bottom), new System.Drawing.PointF(bmpRect.Left + (itemX[iLines] - distanceStart) * sizeX, bmpRect.Top));
                            str = "" + itemX[iLines].ToString() + "";
                            fSize = graphics.MeasureString(str, font);

                            rect = new System.Drawing.RectangleF(bmpRect.Left + (itemX[iLines] - distanceStart) * sizeX - fSize.Width / 2, bmpRect.Bottom, fSize.Width, fSize.Height);
                            graphics.DrawString(str, font, sbLine, rect);
                          
                        }
                        rect = new System.Drawing.RectangleF(bmpRect.Right + fSize.Width / 2, bmpRect.Bottom, fSizeU.Width, fSizeU.Height);
                        graphics.DrawString(strU, font, sbLine, rect);
                        float sizeY = bmpRect.Height / (data.GroutingYNum - 1);
                        // Kept for the click handler's Y calculation.
                        fYStep = sizeY;
                        for (int iPoints = 0; iPoints < data.GroutingYNum; iPoints++)
                        {

                            graphics.DrawLine(penL, new System.Drawing.PointF(bmpRect.Left, bmpRect.Bottom - iPoints * sizeY), new System.Drawing.PointF(bmpRect.Right, bmpRect.Bottom - iPoints * sizeY));
                            str = "" + ((iPoints+1)* data.GroutingYDistance * 0.01);
                            fSize = graphics.MeasureString(str, font);
                            if (iPoints == 0)
                            {
                                rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Bottom - fSize.Height, fSize.Width, fSize.Height);
                                graphics.DrawString(str, font, sbLine, rect);
                            }
                            else
                            {
                                rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Bottom - iPoints * sizeY - fSize.Height / 2, fSize.Width, fSize.Height);
                                graphics.DrawString(str, font, sbLine, rect);
                            }
                        }
                        str = "(m)";
                        fSize = graphics.MeasureString(str, font);
                        // Unlike the export, this box is sized from the (m) text itself.
                        rect = new System.Drawing.RectangleF(bmpRect.Left - fSize.Width, bmpRect.Top - fSize.Height / 2 - fSize.Height, fSize.Width, fSize.Height);
                        graphics.DrawString(str, font, sbLine, rect);
                        // The popup is drawn into the bitmap itself: a white box whose bottom-left
                        // corner is the click point, with the text inset by 2 px.
                        if (strPopup != null)
                        {
                            SizeF strSize = graphics.MeasureString(strPopup, font);
                            SolidBrush sbDraw = new SolidBrush(System.Drawing.Color.White);
                            System.Drawing.RectangleF rcPopup = new System.Drawing.RectangleF(pointX, pointY - strSize.Height-4, strSize.Width+4, strSize.Height + 4);
                            graphics.FillRectangle(sbDraw, rcPopup);
                            rect = new System.Drawing.RectangleF(pointX +2, pointY - strSize.Height - 2, strSize.Width + 4, strSize.Height + 4);
                            graphics.DrawString(strPopup, font, sbLine, rect);
                            sbDraw.Dispose();
                        }

                    }


                        #endregion
                    graphics.Flush();
                    graphics.Dispose();
                    // bmp1, the font and the dashed pen are released once drawing ends.
                    bmp1.Dispose();
                    font.Dispose();
                    penL.Dispose();
                }

            }
            //绘制位图脏区域
            _waveBitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
            //解锁
            _waveBitmap.Unlock();
            pLine.Dispose();
            sbLine.Dispose();
           
        }

    }
}
