/*
 * Renders the element's data as a 3D chart into a WPF WriteableBitmap, painting with
 * System.Drawing directly on the bitmap's back buffer. Redraws follow the same path as Draw2D: a
 * change of actual size, of IsReDraw to true or of another property with the SampleOption flag
 * queues RefreshStaff on the dispatcher. RefreshStaff stores the size in data, checks it, calls
 * DrawWaves and invalidates the visual so OnRender paints the bitmap. DrawWaves rebuilds every
 * chart object through Initial on each pass, using the current size and view angles.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Threading;
using OBDATEC.Draw3D;
using System.Windows.Documents.Serialization;

namespace OBDATEC.Draw
{
    class Draw3D : FrameworkElement
    {
        public Draw3D()
        {
        }
        /// <summary>
        /// Holds the values handed to the chart objects, plus the on-screen size that RefreshStaff
        /// writes and OnRender uses.
        /// </summary>
        public ChromatogramData data = new ChromatogramData();

        #region Dependency Properties

        public static readonly DependencyProperty IsReDrawProperty =
            DependencyProperty.Register("IsReDraw", typeof(bool), typeof(Draw3D),
                                            new SampleMetadata(false, SampleMetadataOptions.SampleOption));
        public bool IsReDraw
        {
            get { return (bool)GetValue(IsReDrawProperty); }
            set { SetValue(IsReDrawProperty, value); }
        }
        public static readonly DependencyProperty CurrentDisplayViewProperty =
  DependencyProperty.Register("CurrentDisplayView", typeof(DisplayView), typeof(Draw3D),
                                  new SampleMetadata(DisplayView.Main, SampleMetadataOptions.SampleOption));
        public DisplayView CurrentDisplayView
        {
            get { return (DisplayView)GetValue(CurrentDisplayViewProperty); }
            set { SetValue(CurrentDisplayViewProperty, value); }
        }
        #endregion
        static Draw3D()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Draw3D),
                new FrameworkPropertyMetadata(typeof(Draw3D)));


        }

        /// <summary>
        /// A size change always queues RefreshStaff. Other flagged changes queue it only when none
        /// is pending, so a burst of changes costs one redraw.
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
            // Ignores the reset to false made by RefreshStaff, which would otherwise queue redraw
            // after redraw.
            if (string.Compare(propertyName, "IsReDraw") == 0 && !IsReDraw)

            {
                return;
            }
            SampleMetadata sampleReferenceMetadata = e.Property.GetMetadata(typeof(Draw3D)) as SampleMetadata;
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
        /// Set while a RefreshStaff call waits on the dispatcher.
        /// </summary>
        bool _bsampleStatusDirty;
        private WriteableBitmap _waveBitmap;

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
        private void RefreshStaff()
        {
            _bsampleStatusDirty = false;
            data._FactualHeight = ActualHeight;
            data._FactualWidth = ActualWidth;
            // When data.CheckOK fails, the previous bitmap stays on screen and IsReDraw is still
            // reset.
            if (!data.CheckOK()) { IsReDraw = false; return; }
            DrawWaves();
            this.InvalidateVisual();
            IsReDraw = false;
        }

        ChartStyle cs;
        ChartStyle2D cs2d;
        DataSeries ds;
        DrawChart dc;
        ChartFunctions cf;
        /// <summary>
        /// View angles read by Initial, so a new value takes effect on the next redraw.
        /// </summary>
        public float azimuth = 53;
        public float elevation = 20;
        /// <summary>
        /// Creates fresh chart objects for the given area on every draw, handing data to two of
        /// them, then sets the grid look, title, angles, hidden-line mode and the project's color
        /// table.
        /// </summary>
        private void Initial(System.Drawing.Rectangle rectangle)
        {
            //画图属性
            cs = new ChartStyle(rectangle, data);
            cs2d = new ChartStyle2D(rectangle);
            //数据
            ds = new DataSeries();
            //散点图
            dc = new DrawChart(rectangle, data);
            //功能类
            cf = new ChartFunctions();

            cs.GridStyle.LineColor = System.Drawing.Color.LightGray;
            cs.GridStyle.Pattern = System.Drawing.Drawing2D.DashStyle.Dash;

            cs.Title = "No Title";
            cs.Elevation = elevation;
            cs.Azimuth = azimuth;
            dc.IsHiddenLine = true;
            dc.CMap = App.FileProject.Colortype;
        }
        private void DrawWaves()
        {
            // Needs a height of at least 2 and a width of at least 4 after truncation.
            if ((int)(data._FactualHeight - 1) < 1 || (int)(data._FactualWidth - 1) < 3)
            {
                return;
            }
            _waveBitmap = null;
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
            using (System.Drawing.Bitmap memBitmap = new System.Drawing.Bitmap(width, height, _waveBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _waveBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(memBitmap))
                {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                    // The chart covers the whole bitmap. Initial must run before the next three
                    // calls, since it creates the objects they use.
                    System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, width,height);
                    Initial(rectangle);
                    cf.GetData(data, ds, cs);
                    cs.AddChartStyle(graphics);
                    dc.AddChart(graphics, ds, cs, cs2d);
                    graphics.Flush();
                    graphics.Dispose();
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
