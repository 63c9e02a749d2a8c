/*
 * Renders a frequency spectrum held in FAYData as a line chart. GDI+ draws into the back buffer of
 * a WriteableBitmap, and OnRender only paints that cached bitmap. Size changes, setting IsReDraw
 * to true, and changes to other properties registered with the SampleOption flag mark the control
 * dirty and queue RefreshStaff on the dispatcher; RefreshStaff reads the sample interval, captures
 * the actual size and calls DrawWaves. DrawWaves lays out WaveRect, calls CalculateRadio for
 * scales and the frequency unit, then draws the axes, the curve, the MaxF/F/C strip, the hover
 * readout and the clicked cursor. Mouse moves and clicks inside WaveRect store a position or bin
 * and set IsReDraw, and ExportAnalyseWave draws a similar chart into a caller's bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Drawing.Imaging;
using System.Drawing;
namespace OBDATEC.Draw
{
    public class DrawSpectrum : FrameworkElement
    {
        /// <summary>
        /// Spectrum magnitudes, one value per bin, where bin i sits i * _LFpixelRadioX pixels right
        /// of WaveRect.X; ChangeDatas replaces it with a copy and sets DataLen at the same time.
        /// </summary>
        public float[] FAYData;
        private float[] FAXData;
        /// <summary>
        /// Frequency in Hz of the largest bin, written by CalSpectrumData and printed as MaxF in
        /// the info strip.
        /// </summary>
        float m_fFmax =0;
        /// <summary>
        /// Frequency in Hz of the selected bin MouseIndex, written by CalSpectrumData and printed
        /// as F.
        /// </summary>
        public float m_fF{get;set;}
        /// <summary>
        /// Copied from Speed on each CalSpectrumData call and printed as the C value on screen.
        /// </summary>
        public int m_fC { get; set; }
        public float Section { get; set; }
        /// <summary>
        /// Printed as C in the screen strip through m_fC, and directly in the export strip.
        /// </summary>
        public int Speed { get; set; }
        public int SpectrumValue { get; set; }
        /// <summary>
        /// Full-scale frequency of the X axis, copied from App.AppFile.analyResult.SpectrumExpend
        /// in CalculateRadio; GetSpectrumUnit picks the unit from it, and the ten tick labels
        /// divide it evenly.
        /// </summary>
        private float _SpectrumMaxX = 0;
        /// <summary>
        /// Largest absolute magnitude, recomputed in CalculateRadio; it is the top Y-axis label,
        /// the step between Y labels is this value divided by iCellNum, and the hover marker
        /// measures the point's height from it.
        /// </summary>
        public float _SpectrumMaxY=0;
        /// <summary>
        /// Divisor that turns tick frequencies into the chosen unit (1, 1000 or 1000000); only
        /// GetSpectrumUnit sets it, so CalculateRadio has to run before any tick label is
        /// formatted, which both drawing paths do.
        /// </summary>
        private float fenmu;
        //绘制波形
        private bool _bsampleStatusDirty = false;
        /// <summary>
        /// Size in pixels captured by RefreshStaff; DrawWaves sizes the bitmap from it, OnRender
        /// stretches the bitmap to it and the click handler hit-tests against it.
        /// </summary>
        private double _FactualHeight;
        private double _FactualWidth;
        /// <summary>
        /// Pixels per bin on the X axis: the WaveRect width divided by DataLen, so 701 px over 1024
        /// bins gives about 0.685; it is 1 when DataLen is 0.
        /// </summary>
        double _LFpixelRadioX = 1;
        /// <summary>
        /// Pixels per unit of magnitude; CalculateRadio sets it to 0 when there is no usable data,
        /// and both curve drawers then skip the curve.
        /// </summary>
        double _LFpixelRadioY = 1;
        //坐标轴上最大的值
        private float _FmaxY = 20;
        private float _FmaxX = 40;
        /// <summary>
        /// Plot area of the on-screen chart, set by DrawWaves; the mouse handlers hit-test and
        /// convert positions against the most recently drawn layout.
        /// </summary>
        private System.Drawing.RectangleF WaveRect;
        private int _indexZeroPoint = 0;
        public int IndexZeroPoint
        {
            get { return _indexZeroPoint; }
            set { _indexZeroPoint = value; }
        }
        /// <summary>
        /// Chart drawn by DrawWaves; it is null when there is no data, and OnRender then paints
        /// nothing.
        /// </summary>
        private WriteableBitmap _waveBitmap = null;
        private int _Int32Pinhua = 1;
        private string _SpectrumUnit = "Hz";
        //坐标轴划分的列数
        private int iCellNum = 4;
        /// <summary>
        /// Raised with (CurIndex, 0) on every left button press inside the cached size, before the
        /// plot-area hit test.
        /// </summary>
        public event ChangeIndex ChangeWaveIndex;
        private void CaculateXUnit()
        {
        }
        /// <summary>
        /// Setting this to true schedules a redraw; RefreshStaff sets it back to false when it
        /// finishes, and OnPropertyChanged ignores that change so the redraw does not loop.
        /// </summary>
        public static readonly DependencyProperty IsReDrawProperty =
        DependencyProperty.Register("IsReDraw", typeof(bool),
         typeof(DrawSpectrum), new SampleMetadata(false, SampleMetadataOptions.SampleOption));
        /// <summary>
        /// Registered with the SampleOption flag, so changing the view schedules a redraw the same
        /// way IsReDraw does.
        /// </summary>
        public static readonly DependencyProperty CurrentDisplayViewProperty =
        DependencyProperty.Register("CurrentDisplayView", typeof(DisplayView),
         typeof(DrawSpectrum), new SampleMetadata(DisplayView.Main, SampleMetadataOptions.SampleOption));

        static DrawSpectrum()
        {
            // Points the default style key at this type so that a style keyed to DrawSpectrum
            // applies to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DrawSpectrum), new FrameworkPropertyMetadata(typeof(DrawSpectrum)));
        }

        public bool IsReDraw
        {
            get { return (bool)GetValue(IsReDrawProperty); }
            set { base.SetValue(IsReDrawProperty, value); }
        }

        public DisplayView CurrentDisplayView
        {
            get { return (DisplayView)GetValue(CurrentDisplayViewProperty); }
            set { base.SetValue(CurrentDisplayViewProperty, value); }
        }

        private System.Drawing.RectangleF unitRect;
        /// <summary>
        /// Selected bin for the red cursor and the F readout; -1 hides the cursor, and
        /// CalSpectrumData clamps the value before computing F.
        /// </summary>
        private int MouseIndex;
        private float fXMouse { get; set; }
        /// <summary>
        /// Last hover X in control pixels; DrawWaves draws the hover line and frequency label only
        /// while this lies inside WaveRect, so the last position stays shown after the pointer
        /// leaves the plot.
        /// </summary>
        private double _DFMouseMoveX = 0;
        /// <summary>
        /// Only stores the bin; the chart shows it after the next redraw, for example once IsReDraw
        /// is set to true.
        /// </summary>
        public void SetMouseIndex(int index)
        {
            this.MouseIndex = index;
        }
        public void SetRefinement(int Refinement)
        {
            this._Int32Pinhua = Refinement;
        }

        private int Integral = -1;
        public void SetIntegral(int integral)
        {
            this.Integral = integral;
        }

        
        /// <summary>
        /// Number of bins to plot; ChangeDatas sets it to the array length, and CheckParaOK treats
        /// 0 or less as no data.
        /// </summary>
        public int DataLen { get; set; }
        /// <summary>
        /// Sample interval, read from App.AppFile.samplePara.Inteval by SetValue on every refresh;
        /// the frequencies use a sampling rate of 1000000 / Interval, so an Interval of 2 gives
        /// 500000.
        /// </summary>
        public float Interval { get; set; }
        /// <summary>
        /// Passed as the first argument of ChangeWaveIndex on each press.
        /// </summary>
        public int CurIndex { get; set; }

        public void InitData()
        {
            InitSpectrum();
        }
        private void InitSpectrum()
        {
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Compares the boxed values as object references, so this early return fires only when
            // both are the same instance or both are null.
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            string propertyName = e.Property.Name;
            // ActualHeight and ActualWidth always queue a refresh, even when one is already
            // pending, so a layout change is drawn at the final size.
            if (string.Compare(propertyName, "ActualHeight") == 0 || string.Compare(propertyName, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;
                // BeginInvoke runs RefreshStaff after the current dispatcher work, so ActualWidth
                // and ActualHeight have settled by the time it reads them.
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff), new object[0]);
                return;
            }
            // RefreshStaff resets IsReDraw to false itself; returning here keeps that reset from
            // queuing yet another refresh.
            if (string.Compare(propertyName, "IsReDraw") == 0 && !IsReDraw)
            {
                return;
            }
            // Only properties registered with SampleMetadata carrying SampleOption, such as
            // IsReDraw and CurrentDisplayView, lead to a redraw; any other property change ends
            // here.
            SampleMetadata metadata = e.Property.GetMetadata(typeof(DrawSpectrum)) as SampleMetadata;
            if (metadata != null && metadata.Options.HasFlag(SampleMetadataOptions.SampleOption) && !_bsampleStatusDirty)
            {
                _bsampleStatusDirty = true;
                this.Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff), new object[0]);
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            Rect rectWave = new Rect(WaveRect.Left, WaveRect.Top, WaveRect.Width, WaveRect.Height);
            System.Windows.Point pos = e.GetPosition(this);
            // Only moves over the plot area count. While a refresh is pending IsReDraw is already
            // true, so further moves only update the X that the pending redraw will use.
            if (rectWave.Contains(pos))
            {
                _DFMouseMoveX = pos.X;
                IsReDraw = true;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            System.Windows.Point pos = e.GetPosition(this);
            // Any press within the cached size raises ChangeWaveIndex, whether or not it hits the
            // plot area.
            Rect rectAll = new Rect(0, 0, _FactualWidth, _FactualHeight);
            if (rectAll.Contains(pos))
            {
                ChangeWaveIndex(CurIndex, 0);
            }
            if (WaveRect.Contains((float)pos.X, (float)pos.Y))
            {
                _DFMouseMoveX = pos.X;
                // Converts the press to a bin by its fraction across WaveRect: with WaveRect.X at
                // 79, a width of 701 and a DataLen of 1024, a press at X 429.5 gives (350.5 / 701)
                // * 1024 = bin 512.
                MouseIndex = (int)((_DFMouseMoveX - WaveRect.X) / WaveRect.Width * DataLen);
                // The bin is stored on the current operate entry for the active wave, and the main
                // view's curveStaff recomputes its result before this control redraws.
                App.AppFile.operate[App.AppFile.LastLine, App.AppFile.LastPoint].SetSpecturm(App.AppFile.CurIndexWave, MouseIndex);
                (Application.Current.MainWindow as MainWindow).myMainView.curveStaff.UpdateReslut();
                IsReDraw = true;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Painting only stretches the cached bitmap over the cached size; the chart itself is
        /// redrawn by RefreshStaff, never here.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_waveBitmap != null)
            {
                drawingContext.DrawImage(_waveBitmap, new Rect(0, 0, _FactualWidth, _FactualHeight));
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        private void RefreshStaff()
        {
            // Cleared first, so that changes made while drawing can queue a fresh refresh.
            _bsampleStatusDirty = false;
            // Interval has to be read before DrawWaves, because CalculateRadio and the frequency
            // readouts use it.
            SetValue();
            _FactualHeight = ActualHeight;
            _FactualWidth = ActualWidth;

            DrawWaves();
            // InvalidateVisual makes WPF call OnRender, which paints the new bitmap.
            InvalidateVisual();//触发OnRender
            // Reset so that the next assignment of true is a real change that OnPropertyChanged
            // sees.
            IsReDraw = false;
        }
        private void SetZero(int zero)
        {
            _indexZeroPoint = zero;
        }
        private void ClearValue()
        {
        }

        private void SetValue()
        {
            Interval = App.AppFile.samplePara.Inteval;
        }
        private void CalculateRadio(System.Drawing.RectangleF RectAxis, int type)
        {
            //纵坐标
            if (CheckParaOK() == true)
            {
                // With data present, the Y scale runs from 0 at the bottom to the largest absolute
                // magnitude at the top; a float.MaxValue result is treated as no data.
                _FmaxY = myAlgorithm.GetAbsMaxValue(FAYData, DataLen);
                if (_FmaxY == float.MaxValue)
                {
                    _FmaxY = 0;
                }
            }
            else
            {
                // Without data, 1e-9 falls into the branch below, which gives a 0-to-20 axis and a
                // zero Y ratio.
                _FmaxY = 1e-9f;
            }

            if (_FmaxY <= 1e-9)
            {
                _FmaxY = 20;
                _LFpixelRadioY = 0;
            }
            else
            {
                // For example, a 300 px plot with a maximum of 0.5 gives 600 px per unit, so a
                // value of 0.25 lands 150 px below the top.
                _LFpixelRadioY = (double)(RectAxis.Height) / (double)_FmaxY;
            }

            if (DataLen != 0 && Interval > 1e-9)
            {
                // For example, 1024 points at an Interval of 2 give 2.048.
                _FmaxX = DataLen * Interval / 1000;
            }
            else
            {
                _FmaxX = 40;
            }

            //横坐标
            if (DataLen != 0)
            {
                // One bin per X step: 1024 bins across 701 px gives about 0.685 px each, so the
                // last bin sits just short of the right edge.
                _LFpixelRadioX = (double)(RectAxis.Width) * 1.0f / DataLen;
            }
            else
            {
                _LFpixelRadioX = 1;
            }
            // Taken straight from GetAbsMaxValue, without the substitutions made for _FmaxY above;
            // this is the value the Y labels show.
            _SpectrumMaxY = myAlgorithm.GetAbsMaxValue(FAYData, DataLen);
            _SpectrumMaxX = App.AppFile.analyResult.SpectrumExpend;
            // Must follow the SpectrumExpend copy, because GetSpectrumUnit reads _SpectrumMaxX and
            // sets fenmu from it.
            _SpectrumUnit = GetSpectrumUnit();
        }

        /// <summary>
        /// Draws an export copy into a new bitmap of the requested size. If the size is too small,
        /// the method returns before replacing the caller's bitmap, so the caller keeps whatever it
        /// passed in. The export's size and WaveRect are locals, so the control's own, which
        /// OnRender and the clicks use, stay as they are.
        /// </summary>
        public void ExportAnalyseWave(ref WriteableBitmap waveBitmap, double width, double height)
        {
            double _FactualWidth = width;
            double _FactualHeight = height;
            this.ClearValue();
            // Needs at least 2 px of height and 4 px of width; a width of 3.9 truncates to
            // (int)2.9 = 2, which is below 3.
            if (((int)(_FactualHeight - 1) < 1) || (((int)(_FactualWidth - 1)) < 3))
            {
                return;
            }
            // From here on the caller's bitmap is released; if creation fails, the caller receives
            // null.
            waveBitmap = null;
            waveBitmap = DrawImageTool.CreateWriteableBitmap((int)_FactualWidth, (int)_FactualHeight, 96, 96);
            if (waveBitmap == null)
            {

                return;
            }

            int Width = (int)_FactualWidth;
            int Height = (int)_FactualHeight;
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            waveBitmap.Lock();
            // The GDI+ Bitmap shares the WriteableBitmap's stride and back buffer pointer, so
            // drawing writes straight into its pixels as 24-bit RGB; this only works between Lock
            // and Unlock.
            using (Bitmap myBitMap = new Bitmap(Width, Height, waveBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, waveBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics backBufferGraphics = System.Drawing.Graphics.FromImage(myBitMap))
                {
                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    backBufferGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    //波形线
                    System.Drawing.Pen pen1 = new System.Drawing.Pen(System.Drawing.Color.Black);
                    pen1.Width = 0.5f;

                    // Leaves 10 px on the right of the image for the X-axis arrow and the unit
                    // label.
                    System.Drawing.RectangleF rectAxis = new System.Drawing.RectangleF(0, 0, Width - 10, Height);
                    float fontSize = 13;
                    System.Drawing.Font font = new System.Drawing.Font("微软雅黑", fontSize);
                    string strTest = "m/s²";
                    // The sample unit string is measured only to get a line height for the layout
                    // below.
                    System.Drawing.SizeF sizeText = backBufferGraphics.MeasureString(strTest, font);//width<height
                    float spaceLefttoText = 5;
                    float widthText = rectAxis.Width;
                    widthText = sizeText.Height;
                    float heightText = sizeText.Width;

                    // heightText ends up as that line height; it sizes the top info strip and the
                    // gaps above and below the plot.
                    heightText = sizeText.Height;
                    //四周边界
                    System.Drawing.RectangleF WaveRect = new System.Drawing.RectangleF(rectAxis.Width * 0.1f, rectAxis.Top + 10 + heightText, rectAxis.Width * 0.9f - 10, rectAxis.Height - 20 - heightText * 2);

                    //右上角信息小框
                    System.Drawing.RectangleF rectDisplayMsg = new System.Drawing.RectangleF(WaveRect.Left, rectAxis.Top, WaveRect.Width, 10 + heightText);
                    // The local WaveRect starts at 10% of the rectAxis width and ends 10 px short
                    // of 90% of it, so an 800 px export gives a rectAxis width of 790, an X of 79
                    // and a width of 701. CalculateRadio then writes the shared scale and unit
                    // fields for this size, and they keep these values until DrawWaves recomputes
                    // them.
                    this.CalculateRadio(WaveRect, 0);

                    //绘制坐标系
                    System.Drawing.Pen axisPen = new System.Drawing.Pen(System.Drawing.Color.Black);
                    axisPen.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                    axisPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    // The Y axis rises from the plot's bottom-left corner to the top of the image,
                    // and the X axis runs to the right edge of rectAxis; each ends in an
                    // arrowhead.
                    backBufferGraphics.DrawLine(axisPen, new System.Drawing.PointF(WaveRect.Left, WaveRect.Bottom), new System.Drawing.PointF(WaveRect.Left, rectAxis.Top));
                    backBufferGraphics.DrawLine(axisPen, new System.Drawing.PointF(WaveRect.Left, WaveRect.Bottom), new System.Drawing.PointF(rectAxis.Right, WaveRect.Bottom));

                    //入射波最大频率
                    System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
                    sf.Alignment = System.Drawing.StringAlignment.Far;
                    sizeText = backBufferGraphics.MeasureString(_SpectrumUnit, font);
                    // The unit label sits right-aligned under the end of the X axis, 5 px below
                    // the plot.
                    System.Drawing.RectangleF rf = new System.Drawing.RectangleF(rectAxis.Right - sizeText.Width, WaveRect.Bottom + spaceLefttoText, sizeText.Width, heightText);
                    backBufferGraphics.DrawString(_SpectrumUnit, font, brush, rf);

                    //横坐标
                    float f4BigStick = WaveRect.Width / 10.0f;
                    float f4SmallStick = f4BigStick / 5;
                    // There are ten major ticks with four minor ticks between each pair. Tick i
                    // reads SpectrumExpend / 10 * i / fenmu, so a SpectrumExpend of 5000 with
                    // fenmu 1000 labels tick 3 as 1.50. Position i = 10 gets neither a tick nor a
                    // label, which leaves the end of the axis to the arrow and the unit.
                    float f4BigStickNum = App.AppFile.analyResult.SpectrumExpend / 10;
                    string stringText = string.Empty;
                    for (int i = 0; i <= 10; i++)//横坐标
                    {
                        if (i != 10)
                        {
                            backBufferGraphics.DrawLine(pen1, new System.Drawing.PointF(WaveRect.X + f4BigStick * i, WaveRect.Y + WaveRect.Height), new System.Drawing.PointF(WaveRect.X + f4BigStick * i, WaveRect.Y + WaveRect.Height + 4));
                        }
                        if (i != 10)
                        {

                            for (int j = 1; j < 5; j++)
                            {

                                backBufferGraphics.DrawLine(pen1, new System.Drawing.PointF(WaveRect.X + f4BigStick * i + f4SmallStick * j, WaveRect.Y + WaveRect.Height), new System.Drawing.PointF(WaveRect.X + f4BigStick * i + f4SmallStick * j, WaveRect.Y + WaveRect.Height + 2));
                            }
                        }

                        stringText = ((f4BigStickNum * i) / fenmu).ToString("f2");
                        if (i != 10)
                        {
                            // Each label is drawn starting 14 px left of its tick and 5 px below
                            // the plot.
                            backBufferGraphics.DrawString(stringText, font, brush, WaveRect.X + f4BigStick * i - 14, WaveRect.Bottom + 5);
                        }
                    }


                    float f4bigLineAxisY = (float)(WaveRect.Height / (this.iCellNum * 1.0));
                    // The Y labels fall from _SpectrumMaxY at the top to 0 at the bottom in
                    // iCellNum equal steps, so a maximum of 2.4 gives 2.4, 1.8, 1.2, 0.6 and 0.0;
                    // ticks are drawn only at the three inner positions.
                    float f4numLineAxisY = _SpectrumMaxY / iCellNum;
                    for (int i = 0; i <= iCellNum; i++)//纵坐标
                    {
                        float f4text = WaveRect.Y + i * f4bigLineAxisY;
                        if (i != 0 && i != iCellNum)
                        {
                            backBufferGraphics.DrawLine(pen1, new System.Drawing.PointF(WaveRect.X - 5, f4text), new System.Drawing.PointF(WaveRect.X, f4text));
                        }
                        string stringFomateString = string.Empty;
                        // The format depends only on the maximum: above 1000 or below 0.1 uses
                        // one-decimal scientific notation (0.05 prints as 5.0E-002), below 1 uses
                        // two decimals, and anything else uses one decimal.
                        if (Math.Abs(_SpectrumMaxY) > 1000 || Math.Abs(_SpectrumMaxY) < 0.1)
                        {
                            stringFomateString = "E1";
                        }
                        else if (Math.Abs(_SpectrumMaxY) < 1)
                        {
                            stringFomateString = "F2";
                        }
                        else
                        {
                            stringFomateString = "F1";
                        }
                        stringText = (_SpectrumMaxY - f4numLineAxisY * i).ToString(stringFomateString);
                        // Each label is right-aligned by sf in the left margin, in a box 10 px
                        // narrower than the 10% strip and centred on its row.
                        System.Drawing.RectangleF rectFText = new System.Drawing.RectangleF(rectAxis.Left, f4text - heightText / 2, rectAxis.Width * 0.1f - 10, heightText);
                        backBufferGraphics.DrawString(stringText, font, brush, rectFText, sf);
                    }


                    // Consecutive bins are joined by straight segments, and a point's Y is
                    // WaveRect.Y + (_FmaxY - value) * _LFpixelRadioY; with _FmaxY at 2 and 150 px
                    // per unit, a value of 0.5 lies 225 px below the top.
                    if (_LFpixelRadioY > 1e-9)
                    {
                        int iInterval = 1;
                        List<System.Drawing.PointF> FFTPoints = new List<System.Drawing.PointF>();
                        //波线
                        FFTPoints.Clear();
                        // With a DataLen of 1 the loop does not run, and no curve is drawn.
                        for (int i = iInterval; i < DataLen; )
                        {
                            int preindex = i - iInterval;
                            int laterindex = i;
                            System.Drawing.PointF pointPre = new System.Drawing.PointF((float)(WaveRect.X + _LFpixelRadioX * (i - iInterval)), (float)(WaveRect.Y + (_FmaxY - FAYData[preindex]) * _LFpixelRadioY));
                            System.Drawing.PointF pointLater = new System.Drawing.PointF((float)(WaveRect.X + _LFpixelRadioX * i), (float)(WaveRect.Y + (_FmaxY - FAYData[laterindex]) * _LFpixelRadioY));

                            pointPre.Y = pointPre.Y;
                            pointLater.Y = pointLater.Y;
                            FFTPoints.Add(pointPre);
                            if (i + iInterval >= DataLen)
                            {
                                FFTPoints.Add(pointLater);
                            }
                            backBufferGraphics.DrawLine(pen, pointPre, pointLater);
                            i += iInterval;
                        }
                    }

                    // Refreshes m_fFmax and m_fF from the current MouseIndex and data before the
                    // strip below prints them.
                    this.CalSpectrumData(MouseIndex);
                    //鼠标从波形窗点击的游标位置重新计算频谱图
                    if (MouseIndex != -1)
                    {
                        System.Drawing.Pen tpen = new System.Drawing.Pen(System.Drawing.Color.Red);
                        // The cursor X uses the same fraction as the click handler: bin 512 of
                        // 1024 across 701 px, starting at X 79, lands at 429.5.
                        float xPos = MouseIndex * WaveRect.Width / DataLen + WaveRect.X;
                        backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(xPos, WaveRect.Y), new System.Drawing.PointF(xPos, WaveRect.Y + WaveRect.Height));
                    }
                    //绘制右上角信息小框
                    System.Drawing.RectangleF rectleft = new System.Drawing.RectangleF(rectDisplayMsg.Left, rectDisplayMsg.Top, rectDisplayMsg.Width / 3, rectDisplayMsg.Height);
                    System.Drawing.RectangleF rectMID = new System.Drawing.RectangleF(rectleft.Right, rectDisplayMsg.Top, rectDisplayMsg.Width / 3, rectDisplayMsg.Height);
                    System.Drawing.RectangleF rectRight = new System.Drawing.RectangleF(rectMID.Right, rectDisplayMsg.Top, rectDisplayMsg.Width / 3, rectDisplayMsg.Height);
                    // The strip is split into three equal cells; the export prints the frequencies
                    // with two decimals and takes C directly from Speed.
                    stringText = string.Format("MaxF:{0:F2}Hz", m_fFmax);
                    backBufferGraphics.DrawString(stringText, font, brush, rectleft);
                    stringText = string.Format("F:{0:F2}Hz", m_fF);
                    backBufferGraphics.DrawString(stringText, font, brush, rectMID);
                    stringText = "C:" + Speed.ToString() + "m/s";
                    backBufferGraphics.DrawString(stringText, font, brush, rectRight);

                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                }
            }
            // The whole image is marked dirty before Unlock so that WPF picks up the pixels GDI+
            // wrote.
            waveBitmap.AddDirtyRect(new Int32Rect(0, 0, Width, Height));
            waveBitmap.Unlock();
        }

        /// <summary>
        /// Copies the data, so later changes to the caller's array do not alter the chart.
        /// BlockCopy counts bytes at 4 per float, so 1024 values copy 4096 bytes. This method does
        /// not redraw by itself.
        /// </summary>
        public void ChangeDatas(float[] datas)
        {
            this.DataLen = datas.Length;
            FAYData = new float[datas.Length];
            Buffer.BlockCopy(datas, 0, FAYData, 0, datas.Length * 4);
        }
        //检查数据有效性
        private bool CheckParaOK()
        {
            // No array, or a DataLen of 0 or less, counts as no data for both scaling and drawing.
            if (FAYData == null || DataLen <= 0)
            {
                return false;
            }
            return true;
        }
        private void DrawWaves()
        {
            // A size that is too small returns before _waveBitmap is cleared, so the previous
            // chart stays on screen. Missing data, checked next, clears the bitmap, so nothing is
            // painted.
            if (((int)(_FactualHeight - 1) < 1) || (((int)(_FactualWidth - 1)) < 3))
            {
                return;
            }
            _waveBitmap = null;
            if (this.CheckParaOK() == false)
            {
                return;
            }
            _waveBitmap = DrawImageTool.CreateWriteableBitmap((int)(_FactualWidth), (int)(_FactualHeight), 96, 96);
            if (_waveBitmap == null)
            {

                return;
            }
            Window MainWin= Application.Current.MainWindow;
            int Width = (int)(_FactualWidth);
            int Height = (int)(_FactualHeight);
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 0.5f);
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            _waveBitmap.Lock();
            using (Bitmap myBitMap = new Bitmap(Width, Height, _waveBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, _waveBitmap.BackBuffer))
            {
                using (System.Drawing.Graphics backBufferGraphics = System.Drawing.Graphics.FromImage(myBitMap))
                {
                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    backBufferGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    backBufferGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    //绘制框线
                    System.Drawing.Pen borderPen = new System.Drawing.Pen(System.Drawing.Color.SlateGray);
                    // The grey border is inset 1 px from the top-left and stops 7 px short of the
                    // right and bottom edges.
                    System.Drawing.RectangleF rectBigAxis = new System.Drawing.RectangleF(1, 1, Width - 8, Height - 8);
                    backBufferGraphics.DrawRectangle(borderPen, rectBigAxis.Left, rectBigAxis.Top, rectBigAxis.Width, rectBigAxis.Height);
                    //波形线
                    System.Drawing.Pen pen1 = new System.Drawing.Pen(System.Drawing.Color.Black);
                    pen1.Width = 0.5f;

                    System.Drawing.RectangleF rectAxis = new System.Drawing.RectangleF(0, 0, Width - 10, Height);
                    //字体大小
                    System.Drawing.Font font = new System.Drawing.Font("微软雅黑", App.FileProject.fViewFontSize);
                    // The font size comes from App.FileProject.fViewFontSize. The sample unit
                    // string is measured for a line height and for a text width that is reserved
                    // to the right of the plot.
                    string strTest = "m/s²";
                    System.Drawing.SizeF sizeText = backBufferGraphics.MeasureString(strTest, font);//width<height
                    float spaceLefttoText = 5;
                    float widthText = rectAxis.Width;
                    float heightText = sizeText.Height;
                    //四周边界
                    WaveRect = new System.Drawing.RectangleF(rectAxis.Width * 0.1f, rectAxis.Top + 10 + heightText, rectAxis.Width * 0.9f - sizeText.Width, rectAxis.Height - 20 - heightText * 2 - 10);

                    //右上角信息小框
                    System.Drawing.RectangleF rectDisplayMsg = new System.Drawing.RectangleF(WaveRect.Left, rectAxis.Top, WaveRect.Width, 10 + heightText);
                    // WaveRect is kept in the field for the mouse handlers. It spans from 10% of
                    // the rectAxis width to 90% of it minus the sample text width, leaving room
                    // above for the info strip and below for the tick labels. CalculateRadio must
                    // run before the three drawing calls, which use its ratios, maxima, unit and
                    // fenmu.
                    this.CalculateRadio(WaveRect, 0);

                    // The axes, curve and info strip are drawn first, and the hover and cursor
                    // lines after them, so the lines lie on top.
                    this.DrawSpectrumCoordinate(backBufferGraphics, pen, WaveRect, font, brush);
                    this.DrawSpectrumWave(backBufferGraphics, pen, WaveRect);
                    this.DrawDisplayMsg(backBufferGraphics, pen, rectDisplayMsg, font, brush);
                    System.Drawing.Pen CursorPen = new System.Drawing.Pen(System.Drawing.Color.Red);
                    // The hover line is drawn at the stored X with the thin black pen.
                    if (_DFMouseMoveX >= WaveRect.Left && _DFMouseMoveX <= WaveRect.Right)
                    {
                        backBufferGraphics.DrawLine(pen, new System.Drawing.PointF((float)(this._DFMouseMoveX), WaveRect.Top), new System.Drawing.PointF((float)(this._DFMouseMoveX), WaveRect.Bottom));

                        //指定点的数值
                        int index = (int)(((this._DFMouseMoveX - WaveRect.X) / _LFpixelRadioX));
                        // The hover X maps to a bin by dividing by pixels per bin: with X at 79,
                        // 0.5 px per bin and a hover at 179, the result is bin 200. Positions
                        // outside 0 to DataLen-1 get no label.
                        if (index >= 0 && index < DataLen)
                        {
                            //绘制指针
                            int yValue = (int)(WaveRect.Y + ((_SpectrumMaxY - FAYData[index]) * _LFpixelRadioY));
                            int nWidth=100;
                            // A 100 by 24 label box starts at the hover line and is centred on the
                            // point's height, which is computed from _SpectrumMaxY; it is then
                            // pushed back inside the plot vertically.
                            System.Drawing.RectangleF rectF = new System.Drawing.RectangleF((float)_DFMouseMoveX, yValue - 12, nWidth, 24);
                            if (rectF.Y < WaveRect.Y)
                            {
                                rectF.Y = WaveRect.Y;
                            }
                            if (rectF.Y + rectF.Height > WaveRect.Bottom)
                            {
                                rectF.Y = WaveRect.Bottom - rectF.Height;
                            }

                            int sampleLen = App.AppFile.samplePara.SampleLen;
                            float fFs = (1.0f / Interval) * 1000 * 1000;
                            // The label shows the bin's frequency, index / SampleLen * fFs,
                            // rounded to whole Hz: an Interval of 1 gives an fFs of 1000000, so
                            // bin 200 with a SampleLen of 2048 reads 97656Hz.
                            float fFv = index * 1.0f / sampleLen * fFs;
                            string strValue = fFv.ToString("f0");
                            strValue += "Hz";
                            System.Drawing.StringFormat sf = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap);
                            sf.LineAlignment = System.Drawing.StringAlignment.Near;
                            sf.Alignment = System.Drawing.StringAlignment.Near;
                            // Within 80 px of the right edge, the box moves to the left of the
                            // line and the text aligns right and bottom, so it stays inside the
                            // plot.
                            if ((WaveRect.X + WaveRect.Width - _DFMouseMoveX) < 80)
                            {
                                rectF = new System.Drawing.RectangleF((float)_DFMouseMoveX - nWidth, yValue - 12, nWidth, 24);
                                sf.LineAlignment = System.Drawing.StringAlignment.Far;
                                sf.Alignment = System.Drawing.StringAlignment.Far;

                            }
                            // The label's font size comes from ShareElement.GetSuitableFontSize
                            // for this text and box.
                            float fSize = ShareElement.GetSuitableFontSize(backBufferGraphics, "微软雅黑", strValue, new System.Drawing.Rectangle((int)rectF.X, (int)rectF.Y, (int)rectF.Width, (int)rectF.Height));
                            using (System.Drawing.Font valueFont = new System.Drawing.Font("微软雅黑",fSize, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))
                            using (SolidBrush valueBrush = new SolidBrush(System.Drawing.Color.Red))
                            {
                                backBufferGraphics.DrawString(strValue, valueFont, valueBrush, rectF, sf);
                            }

                        }
                    }
                    // The clicked cursor is a red line at the same X that the click formula
                    // produced.
                    if (MouseIndex != -1)
                    {
                        System.Drawing.Pen tpen = new System.Drawing.Pen(System.Drawing.Color.Red);
                        float xPos = MouseIndex * WaveRect.Width / DataLen + WaveRect.X;
                        backBufferGraphics.DrawLine(CursorPen, new System.Drawing.PointF(xPos, WaveRect.Y), new System.Drawing.PointF(xPos, WaveRect.Y + WaveRect.Height));
                    }
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                    pen.Dispose();
                    brush.Dispose();
                    borderPen.Dispose();
                    pen1.Dispose();
                    font.Dispose();
                    CursorPen.Dispose();
                }
            }
            _waveBitmap.AddDirtyRect(new Int32Rect(0, 0, Width, Height));
            _waveBitmap.Unlock();
        }

        private void DrawSpectrumWave(System.Drawing.Graphics backBufferGraphics, System.Drawing.Pen pen, System.Drawing.RectangleF RectAxis)
        {
            // Nothing is drawn when there is no data or the Y ratio is zero; positions come from
            // the WaveRect field, which is the rectangle DrawWaves passes in.
            if (this.CheckParaOK() && _LFpixelRadioY > 1e-9 && _LFpixelRadioY > 1e-9)
            {
                int iInterval = 1;
                List<System.Drawing.PointF> FFTPoints = new List<System.Drawing.PointF>();
                //波线
                FFTPoints.Clear();

                System.Drawing.Pen pen1;
                // The line width is 0.5 when DisplaySet.WaveThin is 0 and 2 otherwise; the colour
                // comes from DisplaySet.WaveClr through myAlgorithm.GetDrawColor.
                float waveThick = App.FileProject.DisplaySet.WaveThin == 0 ? 0.5f : 2;
                pen1 = new System.Drawing.Pen(myAlgorithm.GetDrawColor(App.FileProject.DisplaySet.WaveClr), waveThick);

                for (int i = iInterval; i < DataLen;)
                {
                    int preindex = i - iInterval;
                    int laterindex = i;
                    // Uses the same point formula as the export curve, with _FmaxY at the top edge
                    // of the plot.
                    System.Drawing.PointF pointPre = new System.Drawing.PointF((float)(WaveRect.X + _LFpixelRadioX * (i - iInterval)), (float)(WaveRect.Y + (_FmaxY - FAYData[preindex]) * _LFpixelRadioY));
                    System.Drawing.PointF pointLater = new System.Drawing.PointF((float)(WaveRect.X + _LFpixelRadioX * i), (float)(WaveRect.Y + (_FmaxY - FAYData[laterindex]) * _LFpixelRadioY));

                    pointPre.Y = pointPre.Y;
                    pointLater.Y = pointLater.Y;
                    FFTPoints.Add(pointPre);
                    if (i + iInterval >= DataLen)
                    {
                        FFTPoints.Add(pointLater);
                    }
                    backBufferGraphics.DrawLine(pen1, pointPre, pointLater);
                    i += iInterval;
                }

                
            }
        }
        private string GetSpectrumUnit()
        {
            string unit = string.Empty;
            // The thresholds are inclusive: 1000000 becomes MHz, 5000 becomes kHz with fenmu at
            // 1000 so a tick at 1500 reads 1.50, and 999 stays Hz. fenmu is set here alongside the
            // returned unit.
            if (_SpectrumMaxX >= 1e6)
            {
                unit = "MHz";
                fenmu = 1000000;
            }
            else if (_SpectrumMaxX >= 1000.0)
            {
                unit = "kHz";
                fenmu = 1000;
            }
            else
            {
                unit = "Hz";
                fenmu = 1;
            }
            return unit;
        }
        private void DrawSpectrumCoordinate(System.Drawing.Graphics backBufferGraphics, System.Drawing.Pen pen, System.Drawing.RectangleF RectAxis, System.Drawing.Font font, System.Drawing.SolidBrush br)
        {
            float spaceLefttoText = 5;
            //绘制坐标系
            System.Drawing.Pen axisPen = new System.Drawing.Pen(System.Drawing.Color.Black);
            axisPen.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
            axisPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            // Draws from the WaveRect field; both axes extend 10 px past the plot and end in
            // arrows.
            backBufferGraphics.DrawLine(axisPen, new System.Drawing.PointF(WaveRect.Left, WaveRect.Bottom), new System.Drawing.PointF(WaveRect.Left, WaveRect.Top - 10));
            backBufferGraphics.DrawLine(axisPen, new System.Drawing.PointF(WaveRect.Left, WaveRect.Bottom), new System.Drawing.PointF(WaveRect.Right + 10, WaveRect.Bottom));

            //入射波最大频率
            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            sf.Alignment = System.Drawing.StringAlignment.Far;
            System.Drawing.SizeF sizeText = backBufferGraphics.MeasureString(_SpectrumUnit, font);
            // The unit label sits just right of the plot's bottom-right corner, 5 px below the X
            // axis, in the width DrawWaves reserved.
            System.Drawing.RectangleF rf = new System.Drawing.RectangleF(WaveRect.Right, WaveRect.Bottom + spaceLefttoText, sizeText.Width, sizeText.Height);
            backBufferGraphics.DrawString(_SpectrumUnit, font, br, rf);

            //横坐标
            float f4BigStick = WaveRect.Width / 10.0f;
            float f4SmallStick = f4BigStick / 5;
            // Tick values come from _SpectrumMaxX / 10 and are scaled by fenmu, as in the export.
            float f4BigStickNum = _SpectrumMaxX / 10.0f;
            string stringText = string.Empty;
            for (int i = 0; i <= 10; i++)//横坐标
            {
                if (i != 10)
                {
                    backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(WaveRect.X + f4BigStick * i, WaveRect.Y + WaveRect.Height), new System.Drawing.PointF(WaveRect.X + f4BigStick * i, WaveRect.Y + WaveRect.Height + 4));
                }
                if (i != 10)
                {
                    for (int j = 1; j < 5; j++)
                    {

                        backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(WaveRect.X + f4BigStick * i + f4SmallStick * j, WaveRect.Y + WaveRect.Height), new System.Drawing.PointF(WaveRect.X + f4BigStick * i + f4SmallStick * j, WaveRect.Y + WaveRect.Height + 2));
                    }
                }

                stringText = ((f4BigStickNum * i) / fenmu).ToString("f2");
                if (i != 10)
                {
                    backBufferGraphics.DrawString(stringText, font, br, WaveRect.X + f4BigStick * i - 14, WaveRect.Bottom + 5);
                }
            }


            float f4bigLineAxisY = (float)(WaveRect.Height / (this.iCellNum * 1.0));
            float f4numLineAxisY = _SpectrumMaxY / iCellNum;
            for (int i = 0; i <= iCellNum; i++)//纵坐标
            {
                float f4text = WaveRect.Y + i * f4bigLineAxisY;
                if (i != 0 && i != this.iCellNum)
                {
                    backBufferGraphics.DrawLine(pen, new System.Drawing.PointF(WaveRect.X - spaceLefttoText, f4text), new System.Drawing.PointF(WaveRect.X, f4text));
                }
                string stringFomateString = string.Empty;
                if (Math.Abs(_SpectrumMaxY) > 1000 || Math.Abs(_SpectrumMaxY) < 0.1)
                {
                    stringFomateString = "E1";
                }
                else if (Math.Abs(_SpectrumMaxY) < 1)
                {
                    stringFomateString = "F2";
                }
                else
                {
                    stringFomateString = "F1";
                }
                stringText = (_SpectrumMaxY - f4numLineAxisY * i).ToString(stringFomateString);
                sizeText = backBufferGraphics.MeasureString(stringText, font);
                // Each Y label is measured and placed so that its right edge is 7 px left of the
                // plot, which clears the 5 px tick; sf right-aligns it in a box exactly its own
                // size.
                System.Drawing.RectangleF rectFText = new System.Drawing.RectangleF(WaveRect.Left - spaceLefttoText - sizeText.Width - 2, f4text - sizeText.Height / 2, sizeText.Width, sizeText.Height);
                backBufferGraphics.DrawString(stringText, font, br, rectFText, sf);
            }

        }
        private void DrawDisplayMsg(System.Drawing.Graphics backBufferGraphics, System.Drawing.Pen pen, System.Drawing.RectangleF rectDisplayMsg, System.Drawing.Font font, System.Drawing.SolidBrush br)
        {
            // Recomputes the readouts first, so MaxF and F match the current data and MouseIndex.
            CalSpectrumData(MouseIndex);
            for (int i = 0; i < 3; i++)
            {
                // The strip is cut into three equal cells; a 600 px strip gives cells starting at
                // 0, 200 and 400.
                System.Drawing.RectangleF rf = new System.Drawing.RectangleF(rectDisplayMsg.Left + rectDisplayMsg.Width / 3 * i, rectDisplayMsg.Top, rectDisplayMsg.Width / 3, rectDisplayMsg.Height);
                string msg = string.Empty;
                switch (i)
                {
                    case 0:
                        // On screen, both frequencies are rounded to whole Hz.
                        msg = "MaxF: " + m_fFmax.ToString("f0") + "Hz";
                        break;
                    case 1:
                        msg = "F: " + m_fF.ToString("f0") + "Hz";
                        break;
                    case 2:
                        msg = "C: " + m_fC.ToString() + "m/s";
                        break;
                }
                backBufferGraphics.DrawString(msg, font, new SolidBrush(System.Drawing.Color.Black), rf);
            }
        }
        private void CalSpectrumData(int index)
        {
            // Negative indices such as -1 become bin 0, and an index equal to DataLen is lowered
            // by one, so 1024 with a DataLen of 1024 becomes 1023.
            if (index < 0)
            {
                index = 0;
            }else if (index >= this.DataLen)
            {
                index -= 1;
            }
            
            int maxIndex = this.GetMaxSpectrumPoint();
            // A peak at bin 0 is reported as bin 1, so MaxF is never 0 Hz when the peak lies in
            // the DC bin; so is a spectrum with no bin above 0 (-1), never a negative MaxF.
            if (maxIndex <= 0)
                maxIndex = 1;
            int sampleLen = App.AppFile.samplePara.SampleLen;
            // The frequency of bin k is k / SampleLen * fFs: an Interval of 0.5 gives an fFs of
            // 2000000, so a maxIndex of 100 with a SampleLen of 4096 yields a MaxF of 48828.125
            // Hz.
            float fFs = (1.0f / Interval) * 1000 * 1000;
            this.m_fFmax = maxIndex * 1.0f / sampleLen * fFs;
            this.m_fF = index * 1.0f / sampleLen * fFs;
            this.m_fC = Speed;
        }

        private int GetMaxSpectrumPoint()
        {
            // Starting from 0 with a strict > keeps the earliest of equal peaks and passes over
            // non-positive values: [0, 3, 5, 5, 1] returns 2, and a spectrum with no positive
            // value returns -1.
            float maxValue = 0;
            int maxIndex = -1;
            for (int i = 0; i < DataLen; i++)
            {
                if (FAYData[i] > maxValue)
                {
                    maxIndex = i;
                    maxValue = FAYData[i];
                }
            }
            return maxIndex;
        }
        /// <summary>
        /// Fills the areas between the curve and the plot's horizontal centre line. Forwardfill
        /// fills runs above the centre line, Backfill fills runs below it, and TwoWayfill fills
        /// both.
        /// </summary>
        private void FillWave(System.Drawing.Graphics backBufferGraphics, System.Drawing.RectangleF RectAxis, List<System.Drawing.PointF> pointFs, FillMode _EfillMode)
        {
            // These hold start and end indices in pairs, one pair per run above the centre line
            // (firstIndex) or below it (secondIndex).
            List<int> firstIndex = new List<int>();
            List<int> secondIndex = new List<int>();
            // Nofill draws nothing.
            if (_EfillMode != FillMode.Nofill)
            {
                int start = -1;
                int end = -1;
                System.Drawing.SolidBrush fillBrush = new System.Drawing.SolidBrush(System.Drawing.Color.DeepSkyBlue);
                if (_EfillMode == FillMode.Forwardfill || _EfillMode == FillMode.TwoWayfill)
                {
                    //查找所有的填充区间
                    for (int i = 0; i < pointFs.Count; i++)
                    {
                        // Screen Y grows downward, so a point above the centre line has a Y
                        // smaller than RectAxis.Y + RectAxis.Height / 2.
                        if (pointFs[i].Y < RectAxis.Y + RectAxis.Height / 2)
                        {
                            if (start == -1)
                            {
                                start = i;
                            }
                            // A run that is still open at the last point is closed there.
                            if (start != -1 && i == pointFs.Count - 1)
                            {
                                end = i;
                                firstIndex.Add(start);
                                firstIndex.Add(end);
                            }
                        }
                        else
                        {
                            if (start != -1)
                            {
                                // A run ends at the first point that is not above the line if that
                                // point lies on the line within 1e-6, and otherwise at the point
                                // before it; points 1 to 3 above with point 4 below give the pair
                                // (1, 3).
                                if (Math.Abs(pointFs[i].Y - (RectAxis.Y + RectAxis.Height / 2)) < 1e-6)
                                {
                                    end = i;
                                }
                                else
                                {
                                    end = i - 1;
                                }

                                firstIndex.Add(start);
                                firstIndex.Add(end);
                                start = -1;
                                end = -1;
                            }
                        }
                    }

                    List<System.Drawing.PointF> arrayPoints = new List<System.Drawing.PointF>();
                    for (int i = 0; i < firstIndex.Count / 2; i++)
                    {
                        for (int j = firstIndex[i * 2]; j <= firstIndex[i * 2 + 1]; j++)
                        {
                            System.Drawing.PointF point = new System.Drawing.PointF();
                            if (j == firstIndex[i * 2])
                            {
                                // Each polygon starts on the centre line: a start point already on
                                // the line is used as it is, and otherwise the crossing is
                                // interpolated from the previous point.
                                if (Math.Abs(pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) > 1e-6)
                                {
                                    if (j != 0)
                                    {
                                        float k = (pointFs[j].Y - pointFs[j - 1].Y) / (pointFs[j].X - pointFs[j - 1].X);
                                        // The crossing X solves the segment for Y equal to the
                                        // centre: from (0, 110) to (10, 90) with the centre at
                                        // 100, k is -2 and newX is 10 - (-10 / -2) = 5.
                                        float newX = pointFs[j].X - ((pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) / k);
                                        arrayPoints.Add(new System.Drawing.PointF(newX, RectAxis.Y + RectAxis.Height / 2));
                                    }
                                    else
                                    {
                                        // A run starting at the first point begins on the centre
                                        // line at that point's X.
                                        arrayPoints.Add(new System.Drawing.PointF(pointFs[j].X, RectAxis.Y + RectAxis.Height / 2));
                                    }
                                }
                                else
                                {
                                    point.X = pointFs[j].X;
                                    point.Y = pointFs[j].Y;
                                    arrayPoints.Add(point);
                                }

                            }
                            else if (j == firstIndex[i * 2 + 1])
                            {
                                // A run ending at the last point closes onto the centre line at
                                // that point's X; otherwise the crossing toward the next point is
                                // interpolated in the same way.
                                if (j == pointFs.Count - 1)
                                {
                                    arrayPoints.Add(new System.Drawing.PointF(pointFs[j].X, RectAxis.Y + RectAxis.Height / 2));
                                }
                                else
                                {
                                    if (Math.Abs(pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) > 1e-6)
                                    {
                                        float k = (pointFs[j].Y - pointFs[j + 1].Y) / (pointFs[j].X - pointFs[j + 1].X);
                                        float newX = pointFs[j].X - ((pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) / k);
                                        arrayPoints.Add(new System.Drawing.PointF(newX, RectAxis.Y + RectAxis.Height / 2));
                                    }
                                    else
                                    {
                                        point.X = pointFs[j].X;
                                        point.Y = pointFs[j].Y;
                                        arrayPoints.Add(point);
                                    }
                                }

                            }
                            else
                            {
                                // Interior points above the top of RectAxis are clamped to its top
                                // edge, so the fill stays inside the plot.
                                if (pointFs[j].Y < RectAxis.Y)
                                {
                                    point.X = pointFs[j].X;
                                    point.Y = RectAxis.Y;
                                }
                                else
                                {
                                    point.X = pointFs[j].X;
                                    point.Y = pointFs[j].Y;
                                }
                                arrayPoints.Add(point);
                            }
                        }
                        // The outline runs from the start crossing through the interior points to
                        // the end crossing, and FillPolygon closes it along the centre line.
                        backBufferGraphics.FillPolygon(fillBrush, arrayPoints.ToArray(), System.Drawing.Drawing2D.FillMode.Alternate);
                        arrayPoints.Clear();
                    }
                }

                // The pass below the line mirrors the pass above, with Y compared the other way;
                // in TwoWayfill it runs after the pass above.
                if (_EfillMode == FillMode.Backfill || _EfillMode == FillMode.TwoWayfill)
                {
                    start = -1;
                    end = -1;
                    for (int i = 0; i < pointFs.Count; i++)
                    {
                        if (pointFs[i].Y > RectAxis.Y + RectAxis.Height / 2)
                        {
                            if (start == -1)
                            {
                                start = i;
                            }
                            if (start != -1 && i == pointFs.Count - 1)
                            {

                                end = i;
                                secondIndex.Add(start);
                                secondIndex.Add(end);
                            }
                        }
                        else
                        {
                            if (start != -1)
                            {
                                if (Math.Abs(pointFs[i].Y - (RectAxis.Y + RectAxis.Height / 2)) < 1e-6)
                                {
                                    end = i;
                                }
                                else
                                {
                                    end = i - 1;
                                }

                                secondIndex.Add(start);
                                secondIndex.Add(end);
                                start = -1;
                                end = -1;
                            }
                        }
                    }
                    List<System.Drawing.PointF> arrayPoints = new List<System.Drawing.PointF>();
                    for (int i = 0; i < secondIndex.Count / 2; i++)
                    {
                        for (int j = secondIndex[i * 2]; j <= secondIndex[i * 2 + 1]; j++)
                        {
                            System.Drawing.PointF point = new System.Drawing.PointF();
                            if (j == secondIndex[i * 2])
                            {
                                if (Math.Abs(pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) > 1e-6)
                                {
                                    if (j != 0)
                                    {
                                        float k = (pointFs[j].Y - pointFs[j - 1].Y) / (pointFs[j].X - pointFs[j - 1].X);
                                        float newX = pointFs[j].X - ((pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) / k);
                                        arrayPoints.Add(new System.Drawing.PointF(newX, RectAxis.Y + RectAxis.Height / 2));
                                    }
                                    else
                                    {
                                        arrayPoints.Add(new System.Drawing.PointF(pointFs[j].X, RectAxis.Y + RectAxis.Height / 2));
                                    }
                                }
                                else
                                {
                                    point.X = pointFs[j].X;
                                    point.Y = pointFs[j].Y;
                                    arrayPoints.Add(point);
                                }

                            }
                            else if (j == secondIndex[i * 2 + 1])
                            {
                                if (j == pointFs.Count - 1)
                                {
                                    arrayPoints.Add(new System.Drawing.PointF(pointFs[j].X, RectAxis.Y + RectAxis.Height / 2));
                                }
                                else
                                {
                                    if (Math.Abs(pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) > 1e-6)
                                    {
                                        float k = (pointFs[j].Y - pointFs[j + 1].Y) / (pointFs[j].X - pointFs[j + 1].X);
                                        // A flat segment toward the next point gives no crossing,
                                        // so the crossing is taken from the segment after it, or
                                        // the run closes at j's X when the next point is the last
                                        // one.
                                        if (Math.Abs(k - 0) < 1e-6)
                                        {
                                            if (j + 1 == pointFs.Count - 1)
                                            {
                                                arrayPoints.Add(new System.Drawing.PointF(pointFs[j].X, RectAxis.Y + RectAxis.Height / 2));
                                            }
                                            else
                                            {
                                                k = (pointFs[j + 1].Y - pointFs[j + 2].Y) / (pointFs[j + 1].X - pointFs[j + 2].X);
                                                float newX = pointFs[j + 1].X - ((pointFs[j + 1].Y - (RectAxis.Y + RectAxis.Height / 2)) / k);
                                                arrayPoints.Add(new System.Drawing.PointF(newX, RectAxis.Y + RectAxis.Height / 2));
                                            }
                                        }
                                        else
                                        {
                                            float newX = pointFs[j].X - ((pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) / k);
                                            arrayPoints.Add(new System.Drawing.PointF(newX, RectAxis.Y + RectAxis.Height / 2));
                                        }

                                    }
                                    else
                                    {
                                        point.X = pointFs[j].X;
                                        point.Y = pointFs[j].Y;
                                        arrayPoints.Add(point);
                                    }
                                }

                            }
                            else
                            {
                                // Interior points below the bottom of RectAxis are clamped to its
                                // bottom edge.
                                if (pointFs[j].Y > RectAxis.Y + RectAxis.Height)
                                {
                                    point.X = pointFs[j].X;
                                    point.Y = RectAxis.Y + RectAxis.Height;
                                }
                                else
                                {
                                    point.X = pointFs[j].X;
                                    point.Y = pointFs[j].Y;
                                }
                                arrayPoints.Add(point);
                            }
                        }
                        // Each run below the line is filled with the same DeepSkyBlue brush.
                        backBufferGraphics.FillPolygon(fillBrush, arrayPoints.ToArray(), System.Drawing.Drawing2D.FillMode.Alternate);
                        arrayPoints.Clear();
                    }
                }

            }
        }
    }
}
