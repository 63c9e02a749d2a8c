/*
 * Draws the vertical colour legend for the map held in data: a column of bands from the palette
 * App.FileProject.Colortype, labelled from fMin at the bottom to fMax at the top. Size changes,
 * and changes of properties registered with the SampleOption flag, set a dirty flag and queue one
 * RefreshStaff on the dispatcher, so several changes in a row cause one redraw. RefreshStaff
 * checks data.CheckOK, paints the legend into a WriteableBitmap through GDI+ and invalidates the
 * element. OnRender then draws that bitmap at the captured size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Threading; //增加线程控制头文件

namespace OBDATEC.Draw
{
    /// <summary>
    /// 上色谱图框的设计
    /// </summary>
    class ColorSpectrumCard : FrameworkElement
    {
        /// <summary>
        /// Size captured by RefreshStaff. DrawWaves sizes the bitmap from these values, and
        /// OnRender sizes its drawing rectangle from them.
        /// </summary>
        public double _FactualHeight;
        public double _FactualWidth;
        public static readonly DependencyProperty IsReDrawProperty;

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

        public static readonly DependencyProperty CurrentDisplayViewProperty;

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
        /// CheckOK on this data decides whether anything is drawn, and its fMin, fMax and
        /// drawLineView drive the labels.
        /// </summary>
        public ChromatogramData data = new ChromatogramData();

        static ColorSpectrumCard()
        {
            IsReDrawProperty = DependencyProperty.Register("IsReDraw", typeof(bool), typeof(ColorSpectrumCard), new
                        SampleMetadata(false, SampleMetadataOptions.SampleOption));

            CurrentDisplayViewProperty = DependencyProperty.Register("CurrentDisplayView",
                       typeof(DisplayView), typeof(ColorSpectrumCard),
                       new SampleMetadata(DisplayView.Main,
                       SampleMetadataOptions.SampleOption));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorSpectrumCard),
                        new FrameworkPropertyMetadata(typeof(ColorSpectrumCard)));
        }

        /// <summary>
        /// True while a RefreshStaff is queued and has not yet run.
        /// </summary>
        private bool _bsampleStatusDirty = false;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.NewValue == e.OldValue)
            {
                return;
            }

            string strPropName = e.Property.Name;
            // Size changes always queue a refresh, even if one is already pending.
            if (string.Compare(strPropName, "ActualHeight") == 0 || string.Compare(strPropName, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;

                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));

                return;
            }

            // Setting IsReDraw back to false, as RefreshStaff does, must not queue another
            // refresh.
            if (string.Compare(strPropName, "IsReDraw") == 0 && IsReDraw == false)
            {
                return;
            }

            // Only properties whose metadata carries SampleOption trigger a redraw, and at most
            // one refresh is queued while the dirty flag is set.
            SampleMetadata sampleStatus = e.Property.GetMetadata(typeof(ColorSpectrumCard)) as SampleMetadata;

            if (sampleStatus != null && sampleStatus.Options.HasFlag(SampleMetadataOptions.SampleOption))
            {
                if (!_bsampleStatusDirty)
                {
                    _bsampleStatusDirty = true;

                    this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
                }
            }
        }

        private WriteableBitmap _waveBitmap;

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (_waveBitmap != null)
            {
                drawingContext.DrawImage(_waveBitmap,
                    new Rect(0, 0, _FactualWidth, _FactualHeight));
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        private void RefreshStaff()
        {
            // Clears the dirty flag first, so a change made during drawing queues a new refresh.
            _bsampleStatusDirty = false;

            _FactualHeight = ActualHeight;
            _FactualWidth = ActualWidth;

            if (!data.CheckOK())
            {
                // IsReDraw is reset even when nothing is drawn, so a later true value counts as a
                // change again.
                IsReDraw = false;
                return;
            }

            DrawWaves();

            this.InvalidateVisual();//使控件刷新

            IsReDraw = false;
        }

        private void DrawWaves()
        {
            // Skips drawing when the height is under 2 or the width under 4 pixels; the previous
            // bitmap then stays.
            if (((int)(_FactualHeight - 1) < 1) || ((_FactualWidth - 1) < 3))
                return;
            _waveBitmap = null;
            //让控件显示背景图
            _waveBitmap = DrawImageTool.CreateWriteableBitmap((int)_FactualWidth, (int)_FactualHeight, 96, 96);
            if (_waveBitmap == null)
            {
                return;
            }

            var mainWindow = App.Current.MainWindow;
            int bitMapWidth = (int)(_FactualWidth);
            int bitMapHeight = (int)(_FactualHeight);
            System.Drawing.Pen _gridPen = new System.Drawing.Pen(System.Drawing.Color.Black, 0.5f);
            System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);


            _waveBitmap.Lock();

            // The GDI+ bitmap is laid over the WPF back buffer as 24-bit RGB with the same stride,
            // so drawing through g writes straight into _waveBitmap while it is locked. The bitmap
            // from CreateWriteableBitmap must use that pixel layout.
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(bitMapWidth, bitMapHeight, _waveBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _waveBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                    //绘制刻度
                    System.Drawing.Font font = new System.Drawing.Font("微软雅黑", App.FileProject.fViewFontSize);
                    string strLabel = data.drawLineView ? data.fMax.ToString("f1") : data.fMax.ToString("f2");
                    System.Drawing.SizeF sizeF = g.MeasureString(strLabel, font);
                    // The bar is 20 pixels wide and leaves one text height free at top and bottom,
                    // so the edge labels fit.
                    System.Drawing.RectangleF rectF = new System.Drawing.RectangleF(0, sizeF.Height, 20, bitMapHeight - sizeF.Height * 2);
                    // Line view labels 5 divisions with one decimal, grid view 8 divisions with
                    // two. With FieldmapLength 64 the grid step is 8, so labels fall at bands 0,
                    // 7, 15, …, 63 for divisions 0 to 8.
                    int labelStep = data.drawLineView ? App.FileProject.FieldmapLength / 5 : App.FileProject.FieldmapLength / 8;
                    for (int i = 0; i < App.FileProject.FieldmapLength; ++i)
                    {
                        // Band i is drawn upward from the bottom and is 1.8 band heights tall, so
                        // neighbours overlap and rounding leaves no gaps.
                        System.Drawing.RectangleF rectF1 = new System.Drawing.RectangleF(rectF.Left, rectF.Bottom - i * rectF.Height / App.FileProject.FieldmapLength,
                            rectF.Width, rectF.Height * (float)1.8 / App.FileProject.FieldmapLength);
                        System.Drawing.Color color = System.Drawing.Color.FromArgb(App.FileProject.Colortype[i, 0], App.FileProject.Colortype[i, 1], App.FileProject.Colortype[i, 2], App.FileProject.Colortype[i, 3]);
                        // When both bounds are 0, the whole bar takes the first palette colour.
                        if (data.fMax == data.fMin && data.fMax==0)
                        {
                            color= System.Drawing.Color.FromArgb(App.FileProject.Colortype[0, 0], App.FileProject.Colortype[0, 1], App.FileProject.Colortype[0, 2], App.FileProject.Colortype[0, 3]);
                        }
                        System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color);
                        g.FillRectangle(brush, rectF1);
                        brush.Dispose();

                        if (i == 0 || (i + 1) % (labelStep) == 0)
                        {
                            int index = i == 0 ? 0 : (i + 1) / labelStep;
                            if (!data.drawLineView)
                            {
                                // Grid view: equal nonzero bounds are labelled from 0 up to fMax;
                                // otherwise each label is fMin plus index eighths of the range.
                                // For example, fMin 2, fMax 10 and index 3 give 5.00.
                                float labelValue = data.fMax - data.fMin == 0 ? (index) * 1f * data.fMax / 8f :
                                     data.fMin + (index) * 1f * (data.fMax - data.fMin) / 8;
                                strLabel = labelValue.ToString("f2");
                            }
                            else
                            {
                                strLabel = (data.fMin + (float)(index) * 1f * (data.fMax - data.fMin) / 5).ToString("f1");
                            }
                            sizeF = g.MeasureString(strLabel, font);
                            // The label sits to the right of the bar, centred vertically on the
                            // band's lower edge.
                            System.Drawing.RectangleF rectFScreen = new System.Drawing.RectangleF(rectF.Right,
                                rectF.Bottom - i * rectF.Height / App.FileProject.FieldmapLength - sizeF.Height / 2,
                                sizeF.Width, sizeF.Height);
                            g.DrawString(strLabel, font, textBrush, rectFScreen);
                        }
                    }

                    g.Flush();
                    g.Dispose();
                    font.Dispose();
                }
            }

            // Marks the whole bitmap as changed before Unlock, so WPF shows the new pixels.
            _waveBitmap.AddDirtyRect(new Int32Rect(0, 0, bitMapWidth, bitMapHeight));

            _waveBitmap.Unlock();
            _gridPen.Dispose();
            textBrush.Dispose();
        }
    }
}
