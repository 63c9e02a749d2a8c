/*
 * Draws a row of numbered markers for one line or column of scan points into a WriteableBitmap.
 * The current point is filled red, and points whose suspicious-point status is 2 or 3 get a half
 * or whole ellipse in the band below. SetSuspiciousPoint copies the count, the current index and
 * the statuses from a CAppFile into private state. A size change or a sample-option property
 * change queues RefreshStaff on the dispatcher; it redraws _waveBitmap through DrawWaves and
 * invalidates the element so OnRender shows it. ExportAnalyseWave repeats the same layout at
 * triple size into a caller's bitmap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OBDATEC.Draw
{
    class ChannelAnalysisView : FrameworkElement
    {
        #region 字段

        /// <summary>
        /// Set when a RefreshStaff call has been queued and cleared when it runs; while set,
        /// further sample-option changes queue no extra refresh.
        /// </summary>
        private bool _bsampleStatusDirty;
        /// <summary>
        /// Size copied from ActualWidth/ActualHeight at the last refresh; DrawWaves sizes the
        /// bitmap from it and OnRender draws at it, so a resize shows only after RefreshStaff has
        /// run.
        /// </summary>
        private double _FactualHeight;
        private double _FactualWidth;
        /// <summary>
        /// Replaced on each redraw that passes the size check; kept as before when the check fails,
        /// and null if bitmap creation returns null.
        /// </summary>
        private WriteableBitmap _waveBitmap;

        /// <summary>
        /// Zero until SetSuspiciousPoint runs, so the drawing loops draw no markers before then.
        /// </summary>
        private int Numbers { get; set; }//总点数
        /// <summary>
        /// Zero-based and compared with the loop index, while labels show i + 1, so curNumber 0
        /// turns the marker labelled "1" red.
        /// </summary>
        private int curNumber { get; set; }//当前点
        /// <summary>
        /// One status per marker, length Numbers; the drawing code acts only on the values 2 and 3.
        /// </summary>
        private int[] SuspiciousList { get; set; }  //疑点

        /// <summary>
        /// Both are registered with SampleMetadata carrying SampleOption, so changing either goes
        /// through the sample-option branch of OnPropertyChanged and queues a redraw.
        /// </summary>
        public static readonly DependencyProperty IsReDrawProperty;
        public static readonly DependencyProperty CurrentDisplayViewProperty;
        #endregion
        #region DependencyProperty
       
        /// <summary>
        /// 重绘
        /// </summary>
        public bool IsReDraw
        {
            get
            {
                return (bool)GetValue(IsReDrawProperty);
            }
            set
            {
                SetValue(IsReDrawProperty, value);
            }
        }
      
        /// <summary>
        /// 当前显示视图
        /// </summary>
        public DisplayView CurrentDisplayView
        {
            get
            {
                return (DisplayView)GetValue(CurrentDisplayViewProperty);
            }
            set
            {
                SetValue(CurrentDisplayViewProperty, value);
            }
        }
        /// <summary>
        /// 静态构造函数，初始化依赖属性
        /// </summary>
        static ChannelAnalysisView()
        {
             // Defaults to false; RefreshStaff sets it back to false after drawing, so the next
             // assignment of true is a real change and triggers another redraw.
             IsReDrawProperty =
              DependencyProperty.Register("IsReDraw", typeof(bool), typeof(ChannelAnalysisView),
                              new SampleMetadata(false, SampleMetadataOptions.SampleOption));
             CurrentDisplayViewProperty =
               DependencyProperty.Register("CurrentDisplayView", typeof(DisplayView), typeof(ChannelAnalysisView),
                               new SampleMetadata(DisplayView.Main, SampleMetadataOptions.SampleOption));
            // Makes WPF look up a default style keyed by this type instead of by FrameworkElement.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ChannelAnalysisView),
                new FrameworkPropertyMetadata(typeof(ChannelAnalysisView)));
        }
        #endregion

        #region 导出
        /// <summary>
        /// Uses the current Numbers, curNumber and SuspiciousList, so SetSuspiciousPoint must have
        /// run first. Compared with DrawWaves, it draws at three times the given size with a
        /// 2-pixel pen and a fixed 12-point font. Example: width 200 and height 80 give a 600 by
        /// 240 bitmap. When the scaled size fails the guard, waveBitmap is left as passed in; when
        /// creation returns null, waveBitmap comes back null.
        /// </summary>
        public void ExportAnalyseWave(ref WriteableBitmap waveBitmap,double width,double height)
        {
            // Locals, so the sizes OnRender uses for the on-screen image stay as they are.
            double _FactualWidth = width * 3;
            double _FactualHeight = height * 3;
            // (int)(h - 1) < 1 rejects heights below 2 and (int)(w - 1) < 3 rejects widths below
            // 4, checked after scaling: width 1 becomes 3 and is rejected, width 1.5 becomes 4.5
            // and passes.
            if ((int)(_FactualHeight - 1) < 1 || (int)(_FactualWidth - 1) < 3)
            {
                return;
            }
            waveBitmap = null;
            waveBitmap = DrawImageTool.CreateWriteableBitmap((int)_FactualWidth, (int)_FactualHeight, 96, 96);
            if (waveBitmap == null)
            {
                return;
            }
            int sizeX = (int)_FactualWidth;
            int sizeY = (int)_FactualHeight;

            System.Drawing.Pen mypen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
            System.Drawing.SolidBrush mybrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            System.Drawing.SolidBrush mybrushl = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(240, 240, 240));
            System.Drawing.SolidBrush mybrushw= new System.Drawing.SolidBrush(System.Drawing.Color.White);
            // Lock before GDI+ wraps the back buffer with its stride, so drawing writes straight
            // into the WPF bitmap's memory. GDI+ reads the buffer as 3 bytes per pixel, so the
            // created bitmap must use that layout. AddDirtyRect and Unlock afterwards publish the
            // pixels.
            waveBitmap.Lock();
            using (System.Drawing.Bitmap tmpImg = new System.Drawing.Bitmap(sizeX, sizeY, waveBitmap.BackBufferStride,
                                                                System.Drawing.Imaging.PixelFormat.Format24bppRgb, waveBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tmpImg))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    // Height sizeY - 1 keeps the bottom pixel row out of the layout.
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, sizeX, sizeY - 1);

                    System.Drawing.Font font = new System.Drawing.Font("微软雅黑", 12);
                    // Only sf.Height is used from this measurement: it sets the height of the
                    // label row above the markers.
                    string strSize = Numbers.ToString();
                    System.Drawing.SizeF sf = g.MeasureString(strSize, font);
                    // Example with 600 by 240: br = 3 and radius = 24, so rectT starts at x 16
                    // with width 600 - 12 - 20 = 568, top sf.Height + 24, height 239 - 5 -
                    // sf.Height - 24.
                    float br = 0.005f * sizeX;
                    float radius = 0.1f * sizeY;
                    System.Drawing.RectangleF rectT = new System.Drawing.RectangleF(br*2+10, sf.Height + radius , rect.Width-br*4-20 , rect.Height - 5 - sf.Height - radius);

                    g.DrawRectangle(mypen, rectT.Left, rectT.Top, rectT.Width, rectT.Height);
                    g.FillRectangle(mybrushl, rectT.Left, rectT.Top, rectT.Width, rectT.Height);

                   System.Drawing.SolidBrush mybrush2 = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                    System.Drawing.SolidBrush mybrush1 = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
                    // Each marker gets an equal slot of width lenX, centred at Left + (i + 0.5) *
                    // lenX; with width 568 and 8 markers, lenX is 71 and the first centre is 51.5.
                    // With Numbers 0 the division yields infinity, but the loop then never runs.
                    float lenX = rectT.Width / Numbers;

                    for (int i = 0; i < Numbers; i++)
                    {
                        strSize = (i + 1).ToString();
                        sf = g.MeasureString(strSize, font);
                        // Label box is centred on the slot and placed at the top edge, y 0.
                        System.Drawing.RectangleF rectN = new System.Drawing.RectangleF(rectT.Left + (i + 0.5f) * lenX - sf.Width / 2, 0, sf.Width,sf.Height);
                        g.DrawString(strSize, font, mybrush, rectN);
                        // Dot centre sits radius / 2 below the label row, in the gap above rectT;
                        // the dot's diameter equals radius.
                        System.Drawing.PointF pt = new System.Drawing.PointF(rectT.Left + (i + 0.5f) * lenX, sf.Height + radius / 2);
                        if (i == curNumber)
                        {
                           g.FillEllipse(mybrush1, pt.X - radius / 2, pt.Y - radius / 2, radius, radius);
                        }
                        else
                        {
                            g.FillEllipse(mybrush2, pt.X - radius / 2, pt.Y - radius / 2, radius, radius);
                        }
                        // The ellipse box is radius wide, with its top on the 30% line and height
                        // rectT.Height / 2 - radius / 2. GDI+ angles run clockwise from the right,
                        // so start 180 and sweep 180 pass from the left through the top to the
                        // right: the upper half is outlined, then filled white.
                        if (SuspiciousList[i] == 2)
                        {
                            var inRect = new System.Drawing.Rectangle((int)(pt.X - radius / 2),(int)( rectT.Top + rectT.Height * 0.3f), (int)radius, (int)(rectT.Height/2 - radius / 2));
                            g.DrawArc(mypen, inRect, 180, 180);
                            g.FillPie(mybrushw, inRect, 180, 180);
                        }
                        // Adding the sweep of -180 covers the lower half too, giving a whole
                        // ellipse. The white fills come after the arcs, so they paint over the
                        // inner half of the outline stroke.
                        if (SuspiciousList[i] == 3)
                        {
                            var inRect = new System.Drawing.Rectangle((int)(pt.X - radius / 2),(int)( rectT.Top + rectT.Height * 0.3f), (int)radius, (int)(rectT.Height/2 - radius / 2));
                            g.DrawArc(mypen, inRect, 180, 180);
                            g.DrawArc(mypen, inRect, 180, -180);
                            g.FillPie(mybrushw, inRect, 180, 180);
                            g.FillPie(mybrushw, inRect, 180, -180);
                        }
                    }
                    // Two black vertical bars, 40% of rectT tall and centred on it: one at x 10 +
                    // br left of rectT, one just past rectT.Right. A horizontal bar 2 * br thick
                    // crosses the middle from x 10, past both ends of rectT.
                    System.Drawing.RectangleF upRectF = new System.Drawing.RectangleF(10 + br, rectT.Top + rectT.Height * 0.3f, br, rectT.Height * 0.4f);
                    g.FillRectangle(mybrush, upRectF.Left, upRectF.Top, upRectF.Width, upRectF.Height);
                    System.Drawing.RectangleF downRectF = new System.Drawing.RectangleF(rectT.Right, rectT.Top + rectT.Height * 0.3f, br, rectT.Height * 0.4f);
                    g.FillRectangle(mybrush, downRectF.Left, downRectF.Top, downRectF.Width, downRectF.Height);
                    System.Drawing.RectangleF midRectF = new System.Drawing.RectangleF(10, rectT.Top + rectT.Height / 2f - br, rectT.Width + br * 4, br * 2);
                    g.FillRectangle(mybrush, midRectF.Left, midRectF.Top, midRectF.Width, midRectF.Height);

                    // Three guide lines across rectT: at 30% from the top, at 30% from the bottom
                    // (the 70% line), and at the middle.
                    g.DrawLine(mypen, new System.Drawing.PointF(rectT.Left, rectT.Top + rectT.Height * 0.3f), new System.Drawing.PointF(rectT.Right, rectT.Top + rectT.Height * 0.3f));
                    g.DrawLine(mypen, new System.Drawing.PointF(rectT.Left, rectT.Bottom - rectT.Height * 0.3f), new System.Drawing.PointF(rectT.Right, rectT.Bottom - rectT.Height * 0.3f));
                    g.DrawLine(mypen, new System.Drawing.PointF(rectT.Left, rectT.Top + rectT.Height / 2), new System.Drawing.PointF(rectT.Right, rectT.Top + rectT.Height / 2));
                    // Flush completes pending GDI+ drawing before the wrapper bitmap is disposed
                    // and the buffer unlocked.
                    g.Flush();
                    font.Dispose();
                    mybrush1.Dispose();
                    mybrush2.Dispose();
                }
            }
            waveBitmap.AddDirtyRect(new Int32Rect(0, 0, sizeX, sizeY));
            waveBitmap.Unlock();
            mypen.Dispose();
            mybrush.Dispose();
            mybrushl.Dispose();
            mybrushw.Dispose();
        }
      
        #endregion
        #region 重写FrameworkElement的函数
        /// <summary>
        /// Schedules a redraw when the size or a sample option changes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Redraws are never done inline here; they go through the dispatcher so several
            // property changes in one pass can share a single RefreshStaff.
            base.OnPropertyChanged(e);

            // == on object compares references, so this skips only changes where both values are
            // the same object or both null; boxed values that are equal but in separate boxes go
            // on.
            if (e.NewValue == e.OldValue) return;
            string name = e.Property.Name;
            // A size change always queues a refresh, even when one is already queued, and marks
            // the state dirty.
            if (string.Compare(name, "ActualHeight") == 0 || string.Compare(name, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
                return;
            }
            // A change of IsReDraw to false is ignored; this includes RefreshStaff's own reset,
            // which would otherwise queue refreshes without end.
            if (string.Compare(name, "IsReDraw") == 0 && !IsReDraw)
            {
                return;
            }
            // Properties not registered with SampleMetadata, or registered without the
            // SampleOption flag, never trigger a redraw here.
            SampleMetadata sampleMetadata = e.Property.GetMetadata(typeof(ChannelAnalysisView)) as SampleMetadata;
            if (sampleMetadata != null && sampleMetadata.Options.HasFlag(SampleMetadataOptions.SampleOption)
                && !_bsampleStatusDirty)
            {
                _bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
            }
        }
        /// <summary>
        /// A function required by the FrameWorkElement class
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            // Nothing is drawn before the first refresh that creates a bitmap; afterwards the
            // image is stretched to the size stored at that refresh.
            base.OnRender(drawingContext);
            if (_waveBitmap != null)
            drawingContext.DrawImage(_waveBitmap, new Rect(0,0,_FactualWidth,_FactualHeight));
        }
        /// <summary>
        /// Raises the System.Windows.FrameworkElement.Initialized event. This method is invoked whenever
        /// System.Windows.FrameworkElement.IsInitialized is set to true internally.
        /// </summary>
        /// <param name="e">A System.Windows.RoutedEventArgs that contains the event data.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }


        /// <summary>
        /// Draw the waveline
        /// </summary>
        private void RefreshStaff()
        {
            // Clearing the flag first lets any later option change queue a fresh refresh.
            _bsampleStatusDirty = false;
            _FactualHeight = this.ActualHeight;
            _FactualWidth = this.ActualWidth;
            // DrawWaves fills _waveBitmap, InvalidateVisual makes WPF call OnRender to show it,
            // and IsReDraw is reset so setting it true again works.
            DrawWaves();
            this.InvalidateVisual();
            IsReDraw = false;
        }
        /// <summary>
        /// On-screen version of ExportAnalyseWave's layout, at the element's own size with a 0.5
        /// pen and the project's font size. The two share no code, so a layout change made in one
        /// does not reach the other.
        /// </summary>
        private void DrawWaves()
        {
            if ((int)(_FactualHeight - 1) < 1 || (int)(_FactualWidth - 1) < 3)
            {
                return;
            }
            // The old bitmap is dropped only after the size guard passes.
            _waveBitmap = null;
            _waveBitmap = DrawImageTool.CreateWriteableBitmap((int)_FactualWidth, (int)_FactualHeight, 96, 96);
            if (_waveBitmap == null)
            {
                return;
            }
            int sizeX = (int)_FactualWidth;
            int sizeY = (int)_FactualHeight;

            System.Drawing.Pen mypen = new System.Drawing.Pen(System.Drawing.Color.Black, 0.5f);
            System.Drawing.SolidBrush mybrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            System.Drawing.SolidBrush mybrushl = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(240, 240, 240));
            System.Drawing.SolidBrush mybrushw = new System.Drawing.SolidBrush(System.Drawing.Color.White);
            _waveBitmap.Lock();
            using (System.Drawing.Bitmap tmpImg = new System.Drawing.Bitmap(sizeX, sizeY, _waveBitmap.BackBufferStride,
                                                                System.Drawing.Imaging.PixelFormat.Format24bppRgb, _waveBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tmpImg))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, sizeX, sizeY - 1);

                    // The font size is read from the project setting on every redraw, so a new
                    // size takes effect at the next refresh.
                    System.Drawing.Font font = new System.Drawing.Font("微软雅黑", App.FileProject.fViewFontSize);
                    string strSize = Numbers.ToString();
                    System.Drawing.SizeF sf = g.MeasureString(strSize, font);
                    float br = 0.005f * sizeX;
                    float radius = 0.1f * sizeY;
                    System.Drawing.RectangleF rectT = new System.Drawing.RectangleF(br * 2 + 10, sf.Height + radius, rect.Width - br * 4 - 20, rect.Height - 5 - sf.Height - radius);

                    g.DrawRectangle(mypen, rectT.Left, rectT.Top, rectT.Width, rectT.Height);
                    g.FillRectangle(mybrushl, rectT.Left, rectT.Top, rectT.Width, rectT.Height);

                    System.Drawing.SolidBrush mybrush2 = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                    System.Drawing.SolidBrush mybrush1 = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
                    float lenX = rectT.Width / Numbers;

                    for (int i = 0; i < Numbers; i++)
                    {
                        strSize = (i + 1).ToString();
                        sf = g.MeasureString(strSize, font);
                        System.Drawing.RectangleF rectN = new System.Drawing.RectangleF(rectT.Left + (i + 0.5f) * lenX - sf.Width / 2, 0, sf.Width, sf.Height);
                        g.DrawString(strSize, font, mybrush, rectN);
                        System.Drawing.PointF pt = new System.Drawing.PointF(rectT.Left + (i + 0.5f) * lenX, sf.Height + radius / 2);
                        if (i == curNumber)
                        {
                            g.FillEllipse(mybrush1, pt.X - radius / 2, pt.Y - radius / 2, radius, radius);
                        }
                        else
                        {
                            g.FillEllipse(mybrush2, pt.X - radius / 2, pt.Y - radius / 2, radius, radius);
                        }
                        if (SuspiciousList[i] == 2)
                        {
                            var inRect = new System.Drawing.Rectangle((int)(pt.X - radius / 2), (int)(rectT.Top + rectT.Height * 0.3f), (int)radius, (int)(rectT.Height / 2 - radius / 2));
                            g.DrawArc(mypen, inRect, 180, 180);
                            g.FillPie(mybrushw, inRect, 180, 180);
                        }
                        if (SuspiciousList[i] == 3)
                        {
                            var inRect = new System.Drawing.Rectangle((int)(pt.X - radius / 2), (int)(rectT.Top + rectT.Height * 0.3f), (int)radius, (int)(rectT.Height / 2 - radius / 2));
                            g.DrawArc(mypen, inRect, 180, 180);
                            g.DrawArc(mypen, inRect, 180, -180);
                            g.FillPie(mybrushw, inRect, 180, 180);
                            g.FillPie(mybrushw, inRect, 180, -180);
                        }
                    }
                    System.Drawing.RectangleF upRectF = new System.Drawing.RectangleF(10 + br, rectT.Top + rectT.Height * 0.3f, br, rectT.Height * 0.4f);
                    g.FillRectangle(mybrush, upRectF.Left, upRectF.Top, upRectF.Width, upRectF.Height);
                    System.Drawing.RectangleF downRectF = new System.Drawing.RectangleF(rectT.Right, rectT.Top + rectT.Height * 0.3f, br, rectT.Height * 0.4f);
                    g.FillRectangle(mybrush, downRectF.Left, downRectF.Top, downRectF.Width, downRectF.Height);
                    System.Drawing.RectangleF midRectF = new System.Drawing.RectangleF(10, rectT.Top + rectT.Height / 2f - br, rectT.Width + br * 4, br * 2);
                    g.FillRectangle(mybrush, midRectF.Left, midRectF.Top, midRectF.Width, midRectF.Height);

                    g.DrawLine(mypen, new System.Drawing.PointF(rectT.Left, rectT.Top + rectT.Height * 0.3f), new System.Drawing.PointF(rectT.Right, rectT.Top + rectT.Height * 0.3f));
                    g.DrawLine(mypen, new System.Drawing.PointF(rectT.Left, rectT.Bottom - rectT.Height * 0.3f), new System.Drawing.PointF(rectT.Right, rectT.Bottom - rectT.Height * 0.3f));
                    g.DrawLine(mypen, new System.Drawing.PointF(rectT.Left, rectT.Top + rectT.Height / 2), new System.Drawing.PointF(rectT.Right, rectT.Top + rectT.Height / 2));
                    g.Flush();
                    font.Dispose();
                    mybrush1.Dispose();
                    mybrush2.Dispose();
                }
            }
            _waveBitmap.AddDirtyRect(new Int32Rect(0, 0, sizeX, sizeY));
            _waveBitmap.Unlock();
            mypen.Dispose();
            mybrush.Dispose();
            mybrushl.Dispose();
            mybrushw.Dispose();
        }
        /// <summary>
        /// 设置疑点
        /// </summary>
        /// <param name="app"></param>
        public void SetSuspiciousPoint(CAppFile app)
        {
            // Direction 0 takes the row App.LastLine across all points and marks LastPoint as
            // current; any other value takes the column LastPoint across all lines and marks
            // LastLine. operate is indexed [line, point] in both cases. This only stores state;
            // the view redraws after IsReDraw is set true or its size changes.
            if (app.Direction == 0)
            {
                curNumber = app.LastPoint;
                Numbers = app.projectInfo.Points;
                SuspiciousList = new int[Numbers];
                for (int i = 0; i < Numbers; i++)
                {
                    SuspiciousList[i] = app.operate[app.LastLine, i].SuspiciousPointStatus;
                }
            }
            else
            {
                curNumber = app.LastLine;
                Numbers =app.projectInfo.Lines;
                SuspiciousList = new int[Numbers];
                for (int i = 0; i < Numbers; i++)
                {
                    SuspiciousList[i] =app.operate[i,app.LastPoint].SuspiciousPointStatus;
                }
            }
        }

        #endregion
    }
}
