/*
 * Draws and drives a horizontal band-pass slider: a track with a high-cut handle and a low-cut
 * handle, placed from App.AppFile.analyResult.HighPass and LowPass scaled against fMaxPass. Size
 * changes and changes to SampleOption-marked properties queue a single RefreshStaff on the
 * dispatcher. RefreshStaff captures the size and paints track, handles and pass band into a
 * WriteableBitmap through System.Drawing, and OnRender shows that bitmap. Pressing near a handle
 * selects it in PressType; moving then turns the cursor x into a new value for MainWindow's
 * SetHighPass or SetLowPass, and releasing or leaving the control ends the drag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using OBDATEC.Draw;

namespace OBDATEC.CustomCtrl
{
    internal class CustomSlider : FrameworkElement
    {
        /// <summary>
        /// Set while a RefreshStaff call is queued, so further property changes do not queue
        /// another one; RefreshStaff clears it.
        /// </summary>
        private bool _bsampleStatusDirty = false;
        /// <summary>
        /// Full scale of the slider: a pass value of fMaxPass maps to the right edge of WaveRect
        /// and 0 maps to its left edge.
        /// </summary>
        private int fMaxPass = 100000;
        /// <summary>
        /// Size captured at the last refresh; drawing and hit tests use these values, not the live
        /// ActualWidth and ActualHeight.
        /// </summary>
        private double _FactualHeight = 0;
        private double _FactualWidth = 0;
        /// <summary>
        /// Inset of the track from each edge in pixels; it is also the handle size and the core of
        /// the hit zone.
        /// </summary>
        private int fSliderWidth = 10;
        /// <summary>
        /// Track rectangle in control coordinates, rebuilt by each DrawWaves call and read by mouse
        /// handling.
        /// </summary>
        private System.Drawing.RectangleF WaveRect = new System.Drawing.RectangleF();
        private System.Windows.Media.Imaging.WriteableBitmap _waveBitmap = null;
        /// <summary>
        /// Pixel x positions of the high-cut and low-cut handles from the last draw, used by the
        /// mouse-down hit test.
        /// </summary>
        private float fHigh, fLow;

        /// <summary>
        /// Setting this to true queues a redraw; RefreshStaff sets it back to false, and
        /// OnPropertyChanged ignores that change.
        /// </summary>
        public static readonly DependencyProperty IsReDrawProperty = DependencyProperty.Register("IsReDraw", typeof(Boolean), typeof(CustomSlider), new SampleMetadata(false, SampleMetadataOptions.SampleOption));       //是否必须重绘，主要指按缩放比例大小
        public bool IsReDraw
        {
            get { return (bool)GetValue(IsReDrawProperty); }
            set { SetValue(IsReDrawProperty, value); }
        }

        /// <summary>
        /// Carries SampleOption metadata, so any change queues a redraw, even though drawing does
        /// not read it.
        /// </summary>
        public static readonly DependencyProperty CurrentDisplayViewProperty = DependencyProperty.Register("CurrentDisplayView", typeof(DisplayView), typeof(CustomSlider), new SampleMetadata(DisplayView.Main, SampleMetadataOptions.SampleOption));      //当前界面是哪个View
        public DisplayView CurrentDisplayView
        {
            get { return (DisplayView)GetValue(CurrentDisplayViewProperty); }
            set { SetValue(CurrentDisplayViewProperty, value); }
        }

        /// <summary>
        /// -1 means no handle is being dragged.
        /// </summary>
        private int PressType = -1;                         //0为高切,1为低切

        static CustomSlider()
        {
            // Points the default style key at this type, so a theme style keyed by CustomSlider
            // applies.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomSlider), new FrameworkPropertyMetadata(typeof(CustomSlider)));
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.NewValue == e.OldValue)
                return;

            string strPropertyName = e.Property.Name;
            // A size change always queues a refresh. It then falls through to the metadata check,
            // where the dirty flag stops a second queueing.
            if (string.Compare(strPropertyName, "ActualHeight") == 0 || string.Compare(strPropertyName, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
            }
            else if (string.Compare(strPropertyName, "IsReDraw") == 0)
            {
                if (!IsReDraw)      //系统自己发出设置false的命令，由自己来执行IsReDraw返回false，不需要重绘
                    return;
            }
            // Any other property triggers a refresh only if it is registered with SampleMetadata
            // carrying SampleOption, and only when no refresh is already pending.
            SampleMetadata metadata = e.Property.GetMetadata(typeof(CustomSlider)) as SampleMetadata;
            if (metadata != null && metadata.Options.HasFlag(SampleMetadataOptions.SampleOption) && !_bsampleStatusDirty)
            {
                _bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            // This local shadows the field: x spans from the track's left edge to one pixel short
            // of its right edge, and y spans from 1 to the stored height.
            Rect WaveRect = new Rect(this.WaveRect.Left, 1, this.WaveRect.Width - 1, _FactualHeight - 1);
            Rect EntireRect = new Rect(0, 0, _FactualWidth, _FactualHeight);
            Point pt = e.GetPosition(this);
            if(WaveRect.Contains(pt) && PressType >= 0)
            {
                MainWindow window=Application.Current.MainWindow as MainWindow;
                // Maps x within the track to 0..fMaxPass. For example, a 300 px wide control has
                // track Left 10 and Width 280, so x = 150 gives (150 - 10) / 280 * 100000 = 50000.
                int iPass = (int)((pt.X - WaveRect.Left) / this.WaveRect.Width * fMaxPass);          //新的高低切
                // The high cut-off stays below the low cut-off and is capped at half the scale;
                // dragging past either or outside the allowed range drops the handle
                // (PressType = -1) until the next press.
                if (PressType == 0 && iPass < App.AppFile.analyResult.LowPass && iPass <= 50000)       //高切
                {
                    window.SetHighPass(iPass);
                }
                else if (PressType == 1 && iPass > App.AppFile.analyResult.HighPass && iPass <= fMaxPass)   //低切
                {
                    window.SetLowPass(iPass);
                }
                else
                    PressType = -1;
            }
            else if(!EntireRect.Contains(pt))   //光标移出控件，则退出
            {
                PressType = -1;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            Rect EntireRect = new Rect(0, 0, _FactualWidth, _FactualHeight);
            Point pt = e.GetPosition(this);
            if (EntireRect.Contains(pt))
            {
                // The hit zone reaches fSliderWidth + 2 = 12 px either side of the handle x from
                // the last draw.
                if (pt.X >= fHigh - fSliderWidth - 2 && pt.X <= fHigh + fSliderWidth + 2)   //高切
                {
                    PressType = 0;
                }
                // This test runs after the high-cut test, so when the two zones overlap the
                // low-cut handle wins.
                if (pt.X >= fLow - fSliderWidth - 2 && pt.X <= fLow + fSliderWidth + 2)     //低切
                {
                    PressType = 1;
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            // Releasing the button anywhere ends the drag.
            PressType = -1;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Nothing is drawn until DrawWaves has produced a bitmap, which is then scaled to the
            // stored size.
            if (_waveBitmap != null)
                drawingContext.DrawImage(_waveBitmap, new Rect(0, 0, _FactualWidth, _FactualHeight));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        #region 绘图

        /// <summary>
        /// Runs on the dispatcher after being queued. It clears the pending flag first, captures
        /// the current size, repaints the bitmap, asks WPF to render it and resets IsReDraw.
        /// </summary>
        private void RefreshStaff()
        {
            _bsampleStatusDirty = false;
            _FactualHeight = this.ActualHeight;
            _FactualWidth = this.ActualWidth;
            DrawWaves();
            this.InvalidateVisual();
            this.IsReDraw = false;
        }

        public event ChangeIndex ChangeWaveIndex;    //一级同步事件

        /// <summary>
        /// Rounds to the nearest integer via tenths: 2.46 gives 24, remainder 4, stepped down to
        /// 20, result 2; 2.57 gives 25, stepped up to 30, result 3. Digits past the first decimal
        /// are dropped first, so 2.449 gives 2.
        /// </summary>
        private int GetInt(double v)
        {
            int iv = (int)(v * 10);
            if (iv % 10 >= 5)
            {
                while (iv % 10 != 0)
                {
                    iv++;
                }
            }
            else
            {
                while (iv % 10 != 0)
                {
                    iv--;
                }
            }
            return iv / 10;
        }

        private void DrawWaves()
        {
            // Needs at least 2 px of height and 4 px of width; otherwise it returns and the
            // previous bitmap, if any, stays.
            if ((int)(_FactualHeight - 1) < 1 || (int)(_FactualWidth - 1) < 3)
                return;

            _waveBitmap = null;
            // A new bitmap is created on every draw at 96 DPI, matching the stored size.
            _waveBitmap = DrawImageTool.CreateWriteableBitmap((int)(_FactualWidth), (int)(_FactualHeight), 96, 96);
            if (_waveBitmap == null)
            {
                return;
            }

            MainWindow window = Application.Current.MainWindow as MainWindow;

            int M, N;
            M = (int)(_FactualWidth);
            N = (int)(_FactualHeight);

            System.Drawing.Pen penWave = new System.Drawing.Pen(System.Drawing.Color.Black, 0.5f);
            System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            // The back buffer stays locked while a System.Drawing bitmap wraps it directly, so
            // GDI+ drawing writes into the WPF bitmap's pixels.
            _waveBitmap.Lock();
            using (var bitmap = new System.Drawing.Bitmap(M, N, _waveBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _waveBitmap.BackBuffer))
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    // Track inset by fSliderWidth on every side: a 300 x 60 control gives (10, 10,
                    // 280, 40).
                    WaveRect = new System.Drawing.RectangleF(fSliderWidth, fSliderWidth, M - fSliderWidth * 2, N - fSliderWidth * 2);
                    g.DrawRectangle(penWave, WaveRect.Left, WaveRect.Top, WaveRect.Width, WaveRect.Height);
                    // Cut-off values scale linearly onto the track: HighPass 20000 on a 280 px
                    // track gives 10 + 0.2 * 280 = 66.
                    fHigh = WaveRect.Left + App.AppFile.analyResult.HighPass * 1.0f / fMaxPass * WaveRect.Width;
                    fLow = WaveRect.Left + App.AppFile.analyResult.LowPass * 1.0f / fMaxPass * WaveRect.Width;
                    System.Drawing.Brush brushPartten = new System.Drawing.SolidBrush(System.Drawing.Color.WhiteSmoke);
                    // High handle: a quadrilateral left of fHigh whose vertical edge at fHigh runs
                    // fSliderWidth above and below the track.
                    System.Drawing.PointF[] HighPartten = new System.Drawing.PointF[4]{new System.Drawing.PointF(fHigh - fSliderWidth, WaveRect.Top),new System.Drawing.PointF(fHigh, WaveRect.Top - fSliderWidth),
                        new System.Drawing.PointF(fHigh,WaveRect.Bottom + fSliderWidth),new System.Drawing.PointF(fHigh - fSliderWidth, WaveRect.Bottom)};
                    g.DrawPolygon(penWave, HighPartten);
                    g.FillPolygon(brushPartten, HighPartten);

                    // The low handle mirrors it to the right of fLow.
                    System.Drawing.PointF[] LowPartten = new System.Drawing.PointF[4]{new System.Drawing.PointF(fLow + fSliderWidth, WaveRect.Top),new System.Drawing.PointF(fLow, WaveRect.Top - fSliderWidth),
                        new System.Drawing.PointF(fLow,WaveRect.Bottom + fSliderWidth),new System.Drawing.PointF(fLow + fSliderWidth, WaveRect.Bottom)};
                    g.DrawPolygon(penWave, LowPartten);
                    g.FillPolygon(brushPartten, LowPartten);

                    System.Drawing.Brush brushdrop = new System.Drawing.SolidBrush(System.Drawing.Color.CadetBlue);
                    // The band between the two handles is filled as the pass region, fLow - fHigh
                    // wide.
                    System.Drawing.RectangleF PassRect = new System.Drawing.RectangleF(fHigh, WaveRect.Top, fLow - fHigh, WaveRect.Height);
                    g.FillRectangle(brushdrop, PassRect);

                    g.Flush();
                    g.Dispose();
                    brushPartten.Dispose();
                    brushdrop.Dispose();
                }
            }

            // Marking the whole area dirty before Unlock makes WPF pick up the new pixels.
            _waveBitmap.AddDirtyRect(new Int32Rect(0, 0, M, N));
            _waveBitmap.Unlock();
            penWave.Dispose();
            brush.Dispose();
        }
        #endregion
    }
}
