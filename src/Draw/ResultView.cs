/*
 * Draws one survey line's thickness profile as a WPF element: it paints with GDI+ into a cached
 * WriteableBitmap and draws that bitmap in OnRender. Callers fill Step, fThinkness and title, then
 * set IsReDraw to true. OnPropertyChanged, and any change of ActualWidth or ActualHeight, post
 * RefreshStaff to the dispatcher; RefreshStaff recomputes fMax, repaints the bitmap at the current
 * size and resets IsReDraw. _bsampleStatusDirty keeps property changes from queuing more than one
 * refresh before that refresh runs. ExportAnalyseWave paints the same profile at triple size into
 * the caller's bitmap and does not recompute fMax.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace OBDATEC.Draw
{
    /// <summary>
    /// 一条测线的厚度剖面：竖轴为沿测线的距离(第k点在(k+1)·Step，Step以cm计，标注为m)，
    /// 横轴为厚度(mm)，从表面0画到各测点厚度；未检测点(-1)不画。
    /// </summary>
    class ResultView : FrameworkElement
    {
        #region 字段
        /// <summary>
        /// Set while a RefreshStaff is queued; cleared at the start of RefreshStaff.
        /// </summary>
        private bool _bsampleStatusDirty;
        private double _FactualHeight;
        private double _FactualWidth;
        private WriteableBitmap _waveBitmap;
        /// <summary>
        /// Largest thickness from the last CaculateFM; DrawProfile takes the thickness-axis range
        /// from it.
        /// </summary>
        private float fMax;

        /// <summary>
        /// 测点间距
        /// </summary>
        public int Step;
        /// <summary>
        /// 各测点厚度，-1 为未检测
        /// </summary>
        public int[] fThinkness;
        public string title = "";

        public static readonly DependencyProperty IsReDrawProperty;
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

        static ResultView()
        {
            IsReDrawProperty =
              DependencyProperty.Register("IsReDraw", typeof(bool), typeof(ResultView),
                              new SampleMetadata(false, SampleMetadataOptions.SampleOption));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ResultView),
                new FrameworkPropertyMetadata(typeof(ResultView)));
        }
        #endregion

        /// <summary>
        /// 计算已检测点的最大厚度，决定厚度轴的范围
        /// </summary>
        public void CaculateFM()
        {
            // Starting at 0 means -1 entries never count; with no measured point fMax stays 0 and
            // DrawProfile falls back to a 100 mm axis.
            fMax = 0;
            if (fThinkness == null)
            {
                return;
            }
            for (int i = 0; i < fThinkness.Length; i++)
            {
                if (fThinkness[i] > fMax)
                {
                    fMax = fThinkness[i];
                }
            }
        }

        #region 导出
        /// <summary>
        /// 按给定大小的三倍绘制，供报告使用
        /// </summary>
        public void ExportAnalyseWave(ref WriteableBitmap waveBitmap, double width, double height)
        {
            // Uses fMax from the last CaculateFM (normally run by RefreshStaff), so call
            // CaculateFM first if fThinkness changed since. A result narrower than 4 or lower than
            // 2 pixels leaves waveBitmap unchanged.
            int sizeX = (int)(width * 3);
            int sizeY = (int)(height * 3);
            if (sizeY - 1 < 1 || sizeX - 1 < 3)
            {
                return;
            }
            waveBitmap = DrawImageTool.CreateWriteableBitmap(sizeX, sizeY, 96, 96);
            if (waveBitmap == null)
            {
                return;
            }
            DrawProfile(waveBitmap, sizeX, sizeY, 14, 2);
        }
        #endregion

        #region 重写FrameworkElement的函数
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.NewValue == e.OldValue) return;
            string name = e.Property.Name;
            // Size changes queue a refresh without checking _bsampleStatusDirty, so each resize is
            // repainted at its new size.
            if (string.Compare(name, "ActualHeight") == 0 || string.Compare(name, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
                return;
            }
            // Resetting IsReDraw to false, as RefreshStaff does, must not queue another refresh,
            // or refreshes would loop.
            if (string.Compare(name, "IsReDraw") == 0 && !IsReDraw)
            {
                return;
            }
            SampleMetadata sampleMetadata = e.Property.GetMetadata(typeof(ResultView)) as SampleMetadata;
            // Only properties registered with SampleOption metadata trigger a repaint, and only
            // one refresh is queued until it runs.
            if (sampleMetadata != null && sampleMetadata.Options.HasFlag(SampleMetadataOptions.SampleOption)
                && !_bsampleStatusDirty)
            {
                _bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
            }
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The bitmap is stretched to the stored size; this can differ from its pixel size when
            // RefreshStaff found the element too small to repaint.
            if (_waveBitmap != null)
                drawingContext.DrawImage(_waveBitmap, new Rect(0, 0, _FactualWidth, _FactualHeight));
        }

        private void RefreshStaff()
        {
            _bsampleStatusDirty = false;
            _FactualHeight = this.ActualHeight;
            _FactualWidth = this.ActualWidth;
            CaculateFM();
            // (int)(h-1) >= 1 and (int)(w-1) >= 3 require at least 2 pixels of height and 4 of
            // width; below that the previous bitmap is kept.
            if ((int)(_FactualHeight - 1) >= 1 && (int)(_FactualWidth - 1) >= 3)
            {
                _waveBitmap = DrawImageTool.CreateWriteableBitmap((int)_FactualWidth, (int)_FactualHeight, 96, 96);
                DrawProfile(_waveBitmap, (int)_FactualWidth, (int)_FactualHeight, App.FileProject.fViewFontSize, 1);
            }
            this.InvalidateVisual();
            IsReDraw = false;
        }
        #endregion

        /// <summary>
        /// 标注刻度的间隔，约n/count个一标
        /// </summary>
        private static int LabelStep(int n, int count)
        {
            // Ceiling of n/count, at least 1. Example n = 25, count = 10: 34/10 = 3, so every
            // third point is labelled.
            return Math.Max(1, (n + count - 1) / count);
        }

        private void DrawProfile(WriteableBitmap bitmap, int sizeX, int sizeY, float fontSize, float penWidth)
        {
            // Wraps the locked back buffer in a GDI+ bitmap with the same stride, so the drawing
            // writes straight into the WPF bitmap. The GDI+ view reads the buffer as 24-bit RGB,
            // so the WriteableBitmap must use 3 bytes per pixel. AddDirtyRect before Unlock
            // publishes the whole area.
            bitmap.Lock();
            using (System.Drawing.Bitmap tmpImg = new System.Drawing.Bitmap(sizeX, sizeY, bitmap.BackBufferStride,
                                                                System.Drawing.Imaging.PixelFormat.Format24bppRgb, bitmap.BackBuffer))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tmpImg))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    System.Drawing.Font font = new System.Drawing.Font("微软雅黑", fontSize);
                    System.Drawing.Pen axisPen = new System.Drawing.Pen(System.Drawing.Color.Black, penWidth);
                    System.Drawing.Pen linePen = new System.Drawing.Pen(System.Drawing.Color.Red, penWidth * 1.5f);
                    System.Drawing.Pen gridPen = new System.Drawing.Pen(System.Drawing.Color.LightGray, penWidth);
                    gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                    System.Drawing.SolidBrush fillBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(220, 220, 220));

                    int n = fThinkness == null ? 0 : fThinkness.Length;
                    // 厚度轴上限：最大厚度的1.2倍取整到50mm
                    float thickMax = fMax > 0 ? (float)Math.Ceiling(fMax * 1.2f / 50) * 50 : 100;
                    // thickMax, set on the line above, rounds 1.2·fMax up to a multiple of 50 mm:
                    // fMax 130 gives ceil(3.12)·50 = 200. distMax adds one Step past the last
                    // point, so point k sits at (k+1)/(n+1) of the height. With 9 points and Step
                    // 50 cm, distMax is 500 cm, labelled 5.0 m.
                    float distMax = (n + 1) * Step;

                    System.Drawing.SizeF sfTitle = g.MeasureString(title, font);
                    System.Drawing.SizeF sfNum = g.MeasureString(thickMax.ToString(), font);
                    System.Drawing.SizeF sfDist = g.MeasureString((distMax * 0.01f).ToString("0.0#"), font);
                    // Space above the plot holds the title line if there is one, one line for
                    // "(mm)" and one for the thickness tick labels. The left margin fits the
                    // widest distance label; the right keeps half a number width for the centred
                    // last tick.
                    float top = (string.IsNullOrEmpty(title) ? 0 : sfTitle.Height) + sfNum.Height * 2;
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(sfDist.Width + 4, top,
                        sizeX - sfDist.Width - 4 - sfNum.Width / 2 - 2, sizeY - top - sfNum.Height / 2 - 2);
                    // 太小则只留白底
                    if (rect.Width > 0 && rect.Height > 0)
                    {
                        if (!string.IsNullOrEmpty(title))
                        {
                            g.DrawString(title, font, brush, (sizeX - sfTitle.Width) / 2, 0);
                        }
                        g.DrawString("(mm)", font, brush, rect.Left, top - sfNum.Height * 2);

                        // 厚度轴(顶部)刻度
                        int thickTicks = Math.Max(1, Math.Min(4, (int)(rect.Width / (sfNum.Width * 1.5f))));
                        // Between 1 and 4 thickness intervals, as many as fit at 1.5 label widths
                        // each.
                        for (int i = 0; i <= thickTicks; i++)
                        {
                            float x = rect.Left + rect.Width * i / thickTicks;
                            g.DrawLine(gridPen, x, rect.Top, x, rect.Bottom);
                            string str = (thickMax * i / thickTicks).ToString();
                            System.Drawing.SizeF sf = g.MeasureString(str, font);
                            g.DrawString(str, font, brush, x - sf.Width / 2, rect.Top - sf.Height);
                        }

                        // 沿测线的位置及剖面
                        List<System.Drawing.PointF> points = new List<System.Drawing.PointF>();
                        // Distance labels are thinned so that each has about 1.5 text heights.
                        int labelStep = LabelStep(n, Math.Max(1, (int)(rect.Height / (sfDist.Height * 1.5f))));
                        for (int k = 0; k < n; k++)
                        {
                            float y = distMax > 0 ? rect.Top + (k + 1) * Step / distMax * rect.Height : rect.Top;
                            if (k % labelStep == 0)
                            {
                                g.DrawLine(gridPen, rect.Left, y, rect.Right, y);
                                string str = ((k + 1) * Step * 0.01f).ToString("0.0#");
                                System.Drawing.SizeF sf = g.MeasureString(str, font);
                                g.DrawString(str, font, brush, rect.Left - sf.Width - 2, y - sf.Height / 2);
                            }
                            // An unmeasured point ends the current run, which is drawn and
                            // cleared, so the profile shows a gap there; the point's distance grid
                            // line and label are still drawn.
                            if (fThinkness[k] < 0)
                            {
                                DrawSegment(g, linePen, fillBrush, rect, points);
                                points.Clear();
                                continue;
                            }
                            // Thickness maps linearly from the left edge (0 mm) to thickMax at the
                            // right edge.
                            points.Add(new System.Drawing.PointF(rect.Left + fThinkness[k] / thickMax * rect.Width, y));
                        }
                        DrawSegment(g, linePen, fillBrush, rect, points);

                        g.DrawRectangle(axisPen, rect.Left, rect.Top, rect.Width, rect.Height);
                    }
                    g.Flush();
                }
            }
            bitmap.AddDirtyRect(new Int32Rect(0, 0, sizeX, sizeY));
            bitmap.Unlock();
        }

        /// <summary>
        /// 一段连续的已检测点：表面到厚度之间填充，厚度连线并画点
        /// </summary>
        private static void DrawSegment(System.Drawing.Graphics g, System.Drawing.Pen pen, System.Drawing.Brush fill,
            System.Drawing.RectangleF rect, List<System.Drawing.PointF> points)
        {
            if (points.Count == 0)
            {
                return;
            }
            // Dot radius is twice the pen width; linePen is 1.5·penWidth, so the radius is 3 px on
            // screen and 6 px in exports. A single point gets only its dot.
            float r = pen.Width * 2;
            if (points.Count > 1)
            {
                List<System.Drawing.PointF> area = new List<System.Drawing.PointF>();
                // Closing the polygon at the left edge, at the first and last points' heights,
                // fills the band between the surface and the profile.
                area.Add(new System.Drawing.PointF(rect.Left, points[0].Y));
                area.AddRange(points);
                area.Add(new System.Drawing.PointF(rect.Left, points[points.Count - 1].Y));
                g.FillPolygon(fill, area.ToArray());
                g.DrawLines(pen, points.ToArray());
            }
            foreach (System.Drawing.PointF pt in points)
            {
                g.FillEllipse(pen.Brush, pt.X - r, pt.Y - r, r * 2, r * 2);
            }
        }
    }
}
