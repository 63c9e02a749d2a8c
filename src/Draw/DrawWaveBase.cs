/*
 * Renders a sampled waveform as a WPF element by drawing with GDI+ straight into a
 * WriteableBitmap's back buffer, then painting that bitmap in OnRender. Size changes, and changes
 * to properties registered with SampleOption metadata (IsReDraw, CurrentDisplayView), queue
 * RefreshStaff on the dispatcher. RefreshStaff recomputes the vertical full scale (SetValue), the
 * time unit (CaculateXUnit) and the control size. DrawWaves then lays out the labels and plot
 * rectangle and calls DrawCoordinateAxis, DrawWave (which also calls FillWave) and DrawDisplayMsg.
 * The mouse handlers use the WaveRect and fXStep left by the last draw to turn a pixel into a
 * sample index, both for the hover readout and for dragging the left and right cut markers, whose
 * indices go to the main window's curveStaff. ExportAnalyseWave draws a similar plot into a
 * caller's bitmap with a fixed layout of its own.
 */
#define TRACE
namespace OBDATEC.Draw
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Color = System.Drawing.Color;
    using DashStyle = System.Drawing.Drawing2D.DashStyle;
    using FontFamily = System.Drawing.FontFamily;
    using Pen = System.Drawing.Pen;
    using PixelFormat = System.Drawing.Imaging.PixelFormat;
    using Point = System.Drawing.Point;
    using Rectangle = System.Drawing.Rectangle;
    using SmoothingMode = System.Drawing.Drawing2D.SmoothingMode;
    using TextRenderingHint = System.Drawing.Text.TextRenderingHint;

    public class DrawWaveBase : FrameworkElement
    {
        private readonly double _LFpixelRadioX = 1;


        private readonly double _LFpixelRadioY = 1;

        /// <summary>
        /// Time-axis unit names, indexed by iUnit, which CaculateXUnit sets to 0, 1 or 2 as the
        /// record's total duration grows past 1000 us and then past 1000 ms.
        /// </summary>
        private static readonly string[] strXUnits = {
            "us", "ms", "s"
        };
        /// <summary>
        /// Vertical unit names, indexed by Integral, which must be 0, 1 or 2 before any drawing.
        /// SetIntegral is the only setter shown here.
        /// </summary>
        private static readonly string[] strUnits = {
            "m/s²", "m/s", "m"
        };
        /// <summary>
        /// Set when a RefreshStaff call has been queued, and cleared as RefreshStaff starts. While
        /// it is set, further SampleOption property changes do not queue another refresh, so a
        /// burst of changes collapses into one redraw.
        /// </summary>
        private bool _bsampleStatusDirty;


        /// <summary>
        /// Control size captured by RefreshStaff from ActualHeight/ActualWidth. DrawWaves sizes the
        /// bitmap from it, OnRender draws the bitmap at this size, and the mouse-down hit area uses
        /// it.
        /// </summary>
        private double _FactualHeight;
        private double _FactualWidth;


        /// <summary>
        /// Sample index where time zero sits on the exported time axis. The on-screen axis in
        /// DrawCoordinateAxis always puts zero at the left edge of the plot instead.
        /// </summary>
        private int _indexZeroPoint;


        /// <summary>
        /// Bitmap that OnRender paints. DrawWaves sets it to null once the size check passes and
        /// before checking the data, so with no data nothing is rendered. A control that is too
        /// small keeps its previous bitmap.
        /// </summary>
        private WriteableBitmap _waveBitmap;


        private bool bMark;
        /// <summary>
        /// Horizontal pixels per sample. DrawWave sets it to WaveRect.Width / (DataLen - 1),
        /// ClearValue resets it to 20, and the mouse handlers divide pixel offsets by it to get
        /// sample indices.
        /// </summary>
        private float fXStep = 20; //每个像素与实际时间的比，20个像素才一个U;
        /// <summary>
        /// Pixels from the midline to full scale, so a sample equal to fYMax plots fYStep pixels
        /// above the midline when fExpend is 1.
        /// </summary>
        private float fYStep = 40; //每个像素与实际单位的比


        /// <summary>
        /// Index into strUnits for the vertical unit label. It starts at -1 and is set through
        /// SetIntegral.
        /// </summary>
        private int Integral = -1;


        /// <summary>
        /// Vertical gain applied to every plotted sample after it is normalised by fYMax. With
        /// values above 1, peaks pass the plot edge and DrawWave clamps them.
        /// </summary>
        public float fExpend = 1f;
        private int iUnit;
        /// <summary>
        /// Microseconds per displayed time unit: 1 for us, 1000 for ms, 1000000 for s.
        /// CaculateXUnit sets it together with iUnit.
        /// </summary>
        private int m_ndividedby = 1;
        public int PressType = -1; //-1不处理，0处理左光标，1处理右光标
        /// <summary>
        /// Tick spacing in microseconds for the exported time axis. The export draws no ticks or
        /// labels while it is zero or negative.
        /// </summary>
        private int stepTime;
        private float fSpeed;

        /// <summary>
        /// Largest absolute sample value, computed by SetValue and shown as the Max readout.
        /// </summary>
        public float fABSMax;
        private float fMax;
        /// <summary>
        /// Sample value under the mouse, set on hover and shown as the A readout.
        /// </summary>
        public float fCurAmplitude;

        /// <summary>
        /// Pixel X positions of the left and right cut markers. DrawWaves recomputes them from
        /// LeftCut/RightCut, and mouse-down compares the click against them to pick which marker to
        /// drag.
        /// </summary>
        private float fLeftMouse = -1f; //当前选中的

        private float fRightMouse = -1f;
        /// <summary>
        /// Time of the hovered sample, computed as its index times Interval and shown as the t
        /// readout. The export also uses it to place its dashed analysis cursor.
        /// </summary>
        public float analyT;

        /// <summary>
        /// Raised with curIndex and 0 on every left press inside the control.
        /// </summary>
        public event ChangeIndex ChangeWaveIndex;
        /// <summary>
        /// Number of valid samples in waveData. ChangeDatas sets it to the new array length.
        /// </summary>
        public int DataLen { get; set; }

        /// <summary>
        /// Time between samples. CaculateXUnit treats DataLen * Interval as a total in
        /// microseconds.
        /// </summary>
        public float Interval { get; set; }

        /// <summary>
        /// Vertical full scale. SetValue sets it to the larger absolute peak of the wave and (when
        /// overlaid) the original data, or to 20 when that peak is zero.
        /// </summary>
        public float fYMax { get; set; }

        public int curIndex { get; set; }

        public bool bAnaly { get; set; }

        public int IndexZeroPoint
        {
            get => _indexZeroPoint;
            set => _indexZeroPoint = value;
        }

        /// <summary>
        /// Pixel X of the hover cursor line. It stays in place after the mouse leaves the plot and
        /// is drawn whenever it still lies within WaveRect.
        /// </summary>
        private float fXMouse { get; set; }
        /// <summary>
        /// Frequency shown as the MaxF readout outside the spectrum view. Only SetFMax writes it.
        /// </summary>
        public float m_fFmax;

        private readonly LookMode _eLookMode;
        /// <summary>
        /// Plot area from the last DrawWaves pass. Mouse handlers test hits and convert pixels to
        /// samples against it, so it must match fXStep from the same pass.
        /// </summary>
        private RectangleF WaveRect;
        /// <summary>
        /// Top-left box holding strMark, sized to the wider of strMark and the vertical unit label.
        /// </summary>
        private RectangleF unitRect;

        /// <summary>
        /// Total duration rounded up in the unit chosen by CaculateXUnit. DrawCoordinateAxis then
        /// scales and lowers it in place, so CaculateXUnit must run again before each axis draw, as
        /// RefreshStaff does.
        /// </summary>
        private int MaxTime;
        public float[] waveData;
        /// <summary>
        /// Optional original samples drawn in grey under waveData when the project's bOrgWave is
        /// set and the array has at least DataLen values. Its peak also feeds fYMax.
        /// </summary>
        public float[] orgData;
        /// <summary>
        /// Sample indices of the cut markers, or -1 for no cut on that side. The mouse handlers set
        /// them while dragging, and DrawWaves turns them back into marker pixels.
        /// </summary>
        public int LeftCut = -1;
        public int RightCut = -1;
        public bool bMain = false;

        public string strMark { get; set; }

        /// <summary>
        /// When true, the mouse handlers that move the cursor, change cuts and raise
        /// ChangeWaveIndex do nothing. SetMark clears it.
        /// </summary>
        public bool OutReport
        {
            get;
            set;
        }

        /// <summary>
        /// Redraw trigger. Setting it to true raises a property change that queues RefreshStaff,
        /// and RefreshStaff sets it back to false at the end, ready for the next request.
        /// </summary>
        public bool IsReDraw
        {
            get => (bool) GetValue(IsReDrawProperty);
            set => SetValue(IsReDrawProperty, value);
        }
        /// <summary>
        /// Only stores the text. It is drawn in unitRect at the next redraw, which this call does
        /// not request.
        /// </summary>
        public void SetStringMark(string mark)
        {
            strMark = mark;
        }

        /// <summary>
        /// Switches the red background behind unitRect, requests a redraw and re-enables mouse
        /// interaction.
        /// </summary>
        public void SetMark(bool mark)
        {
            bMark = mark;
            IsReDraw = true;
            OutReport = false;
        }

        /// <summary>
        /// Selects which strUnits entry labels the vertical axis. Values outside 0 to 2 make the
        /// next draw fail on the array index.
        /// </summary>
        public void SetIntegral(int integral)
        {
            Integral = integral;
        }

        public void SetFMax(float fMax)
        {
            m_fFmax = fMax;
        }

        public void SetExpend(float expend)
        {
            fExpend = expend;
        }

        /// <summary>
        /// Because the property is registered with SampleOption metadata, changing it queues a
        /// redraw through OnPropertyChanged.
        /// </summary>
        public DisplayView CurrentDisplayView
        {
            get => (DisplayView) GetValue(CurrentDisplayViewProperty);
            set => SetValue(CurrentDisplayViewProperty, value);
        }

        /// <summary>
        ///     自动更新 IsReDraw
        /// </summary>
        public static readonly DependencyProperty IsReDrawProperty =
            DependencyProperty.Register("IsReDraw", typeof(bool), typeof(DrawWaveBase),
                new SampleMetadata(false, SampleMetadataOptions.SampleOption));

        /// <summary>
        ///     CurrentDisplayView DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CurrentDisplayViewProperty =
            DependencyProperty.Register("CurrentDisplayView", typeof(DisplayView), typeof(DrawWaveBase),
                new SampleMetadata(DisplayView.Main, SampleMetadataOptions.SampleOption));

        /// <summary>
        /// Points the default style key at this type so a style keyed to DrawWaveBase applies to
        /// it.
        /// </summary>
        static DrawWaveBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DrawWaveBase),
                new FrameworkPropertyMetadata(typeof(DrawWaveBase)));
        }

        /// <summary>
        /// The export draws into the caller's bitmap with its own fixed layout: a 13 pt font, six Y
        /// divisions and stepTime-based time ticks. The on-screen layout is not used, and the control's
        /// size and WaveRect are not overwritten: the export's are locals, as is its fXStep.
        /// </summary>
        public void ExportAnalyseWave(ref WriteableBitmap waveBitmap, double width, double height)
        {
            // These locals hide the size fields, so the export never changes the size used by
            // on-screen drawing and mouse hit tests.
            double _FactualWidth = width;
            double _FactualHeight = height;
            // Resets the field fXStep to 20. The export computes its own local fXStep below, but
            // the mouse handlers keep using the field until the next on-screen draw.
            ClearValue();
            // Below 2 pixels high or 4 pixels wide, nothing is drawn and the caller's bitmap is
            // left as it was.
            if ((int)_FactualHeight - 1 < 1 || (int)_FactualWidth - 1 < 3)
            {
                return;
            }
            // The caller's reference is replaced with a fresh bitmap of the requested size, so any
            // bitmap passed in is not drawn on.
            waveBitmap = null;
            waveBitmap = DrawImageTool.CreateWriteableBitmap((Int32)_FactualWidth, (Int32)_FactualHeight, 96, 96);
            if (waveBitmap == null)
            {
                return;
            }
            var W = (int)_FactualWidth;
            var H = (int)_FactualHeight;
            new Pen(Color.Black, 2);
            var myBrush1 = new SolidBrush(Color.Black);
            // The GDI+ bitmap shares the WriteableBitmap's back buffer and stride, so every draw
            // call writes the pixels directly. The buffer stays locked until Unlock after the
            // dirty rectangle is added.
            waveBitmap.Lock();
            using (var backBitmap = new System.Drawing.Bitmap(W, H, waveBitmap.BackBufferStride,
                PixelFormat.Format24bppRgb, waveBitmap.BackBuffer))
            {
                using (var backBufferGraphics = Graphics.FromImage(backBitmap))
                {
                    // CaculateXUnit picks iUnit and m_ndividedby for the time labels, and SetValue
                    // fixes fYMax, which every tick label and sample position depends on.
                    CaculateXUnit();
                    SetValue();
                    backBufferGraphics.SmoothingMode = SmoothingMode.HighQuality;
                    backBufferGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                    backBufferGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                    var myPen1 = new Pen(Color.Black);
                    myPen1.Width = 0.5F;
                    // Layout works inside the full height and the width minus 10 pixels.
                    // Everything else is derived from the measured text.
                    var RectAxis = new RectangleF(0, 0, W - 10, H);

                    var fontSize = 13;
                    var font = new System.Drawing.Font("微软雅黑", fontSize);
                    var str = strUnits[Integral];// "m/s²";
                    var size = backBufferGraphics.MeasureString(str, font);
                    var margin = 5;
                    var XWordHeight = size.Height;
                    var sizeMarkStr = backBufferGraphics.MeasureString(strMark, font);
                    var size2 = backBufferGraphics.MeasureString(strUnits[Integral], font);
                    var sizeWordMax = sizeMarkStr.Width > size2.Width ? sizeMarkStr : size2;
                    var sizestr = backBufferGraphics.MeasureString(str, font);
                    // The widest vertical label is assumed to be the negative full scale, so its
                    // measured width sets the label column width.
                    var ymaxStr = string.Format("-{0:F2}", fYMax);
                    sizeMarkStr = backBufferGraphics.MeasureString(ymaxStr, font);

                    unitRect = new RectangleF(1, 1, sizeWordMax.Width + 1, sizeWordMax.Height + 1);
                    var axisRect = new RectangleF(unitRect.Right, RectAxis.Top + size.Height, sizeMarkStr.Width + margin,
                        RectAxis.Height - XWordHeight);
                    // Plot area to the right of the label column. For example, with W = 600
                    // (RectAxis width 590), a 50 px unitRect and a 60 px axisRect, the plot is 590
                    // - 50 - 60 - 2 = 478 px wide. Its height leaves room for one text line above
                    // and two below plus the margin.
                    var WaveRect = new RectangleF(axisRect.Right, RectAxis.Top + size.Height,
                        RectAxis.Width - unitRect.Width - axisRect.Width - 2,
                        RectAxis.Height - margin - XWordHeight * 2);
                    backBufferGraphics.DrawRectangle(myPen1, WaveRect.Left, WaveRect.Top, WaveRect.Width,
                        WaveRect.Height);
                    var unit2Rect = new RectangleF(axisRect.Left, WaveRect.Bottom, WaveRect.Width, margin + XWordHeight);

                    var stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Center;
                    // The mark text goes centred in the top-left box, and the unit label sits at
                    // the same left edge, vertically centred on the plot.
                    backBufferGraphics.DrawString(strMark, font, myBrush1, unitRect, stringFormat);
                    var markRect = new RectangleF(unitRect.Left,
                        WaveRect.Top + WaveRect.Height / 2 - sizeWordMax.Height / 2, unitRect.Width,
                        sizeWordMax.Height);
                    backBufferGraphics.DrawString(strUnits[Integral], font, myBrush1, markRect);

                    //画水平轴
                    var count = 6;
                    // Ticks start offsetY pixels inside the top and bottom of the plot. For
                    // example, a plot 220 px high gives (220 - 20) / 6 ≈ 33.3 px between ticks,
                    // and with fYMax = 3 the labels run 3.00, 2.00, … down to -3.00.
                    var offsetY = 10;
                    var dis = (WaveRect.Height - offsetY * 2) * 1f / count;
                    var disStr = fYMax * 2 / count;
                    for (var i = 0; i <= count; i++)
                    {
                        var startptr = new PointF(axisRect.Right, WaveRect.Top + offsetY + i * dis);
                        var endptr = new PointF(axisRect.Right - margin, WaveRect.Top + offsetY + i * dis);
                        backBufferGraphics.DrawLine(myPen1, startptr, endptr);
                        ymaxStr = string.Format("{0:F2}", fYMax - disStr * i);
                        var yStrRect = new RectangleF(axisRect.Left, WaveRect.Top + offsetY + i * dis - XWordHeight / 2,
                            axisRect.Width - 5, XWordHeight);
                        // Labels that would stick out above the label column or below the plot are
                        // moved to sit flush with that edge.
                        if (yStrRect.Top < axisRect.Top)
                        {
                            yStrRect = new RectangleF(axisRect.Left, axisRect.Top, axisRect.Width - 5, XWordHeight);
                        }
                        if (yStrRect.Bottom > WaveRect.Bottom)
                        {
                            yStrRect = new RectangleF(axisRect.Left, WaveRect.Bottom - XWordHeight, axisRect.Width - 5, XWordHeight);
                        }
                        var sformat2 = new StringFormat();
                        sformat2.Alignment = StringAlignment.Far;
                        backBufferGraphics.DrawString(ymaxStr, font, myBrush1, yStrRect, sformat2);
                    }

                    // Midline at value zero, in the project's colour. It is dashed 3-on/3-off when
                    // MidLineThin is 1.
                    var myPen2 = new System.Drawing.Pen(myAlgorithm.GetDrawColorFromMediaColor(
                        App.FileProject.DisplaySet.MidLineClr)); //输出真实数据中线画笔
                    if (App.FileProject.DisplaySet.MidLineThin == 1)
                    {
                        myPen2.DashStyle = DashStyle.Custom;
                        myPen2.DashPattern = new float[] { 3, 3 };
                    }
                    var startpt2 = new PointF(WaveRect.Left, WaveRect.Top + WaveRect.Height / 2);
                    var endpt2 = new PointF(WaveRect.Right, WaveRect.Top + WaveRect.Height / 2);
                    backBufferGraphics.DrawLine(myPen2, startpt2, endpt2);

                    var interval = this.Interval;
                    var length = this.DataLen;
                    // Local pixels-per-sample for this export only. For example, a 478 px plot and
                    // 240 samples give 478 / 239 = 2 px per sample.
                    var fXStep = WaveRect.Width / (DataLen - 1);
                    // This writes the shared fYStep field: half the plot height after the two
                    // offsets. A sample equal to fYMax then lands offsetY pixels below the top.
                    fYStep = (WaveRect.Height - 2f * offsetY) / 2f;
                    // Export line width: 1 px when WaveThin is 0, otherwise 0.5 px.
                    var waveThick = App.FileProject.DisplaySet.WaveThin == 0 ? 1f : 0.5f;
                    var myPenWave = new Pen(
                        myAlgorithm.GetDrawColorFromMediaColor(
                            App.FileProject.DisplaySet.WaveClr),
                        waveThick);
                    var pointFs = new List<PointF>();
                    // The first point is added to pointFs without clamping. Later points are
                    // clamped to the plot edges before being stored, so FillWave works on on-plot
                    // coordinates.
                    var pt = new PointF(WaveRect.Left,
                        WaveRect.Top + WaveRect.Height / 2 - fYStep * waveData[0] / fYMax * fExpend);
                    pointFs.Add(pt);
                    for (var i = 1; i < DataLen; i++)
                    {
                        var pt1 = new PointF(WaveRect.Left + fXStep * (i - 1),
                            WaveRect.Top + WaveRect.Height / 2 - fYStep * waveData[i - 1] / fYMax * fExpend);
                        var pt2 = new PointF(WaveRect.Left + fXStep * i,
                            WaveRect.Top + WaveRect.Height / 2 - fYStep * waveData[i] / fYMax * fExpend);
                        if (pt1.Y < WaveRect.Top)
                        {
                            pt1.Y = WaveRect.Top;
                        }
                        if (pt1.Y > WaveRect.Bottom)
                        {
                            pt1.Y = WaveRect.Bottom;
                        }
                        if (pt2.Y < WaveRect.Top)
                        {
                            pt2.Y = WaveRect.Top;
                        }
                        if (pt2.Y > WaveRect.Bottom)
                        {
                            pt2.Y = WaveRect.Bottom;
                        }
                        // Only pt2 is stored, so pointFs ends up with exactly one point per
                        // sample, in sample order.
                        pointFs.Add(pt2);
                        backBufferGraphics.DrawLine(myPenWave, pt1, pt2);
                    }
                    // FillWave shades the areas between the curve and the midline according to the
                    // project's fill mode.
                    FillWave(backBufferGraphics, WaveRect, pointFs, App.FileProject.Fill);
                    {
                        // Time zero is drawn at the sample IndexZeroPoint. Negative times are
                        // ticked to its left and positive times to its right.
                        var curPos = WaveRect.Left + IndexZeroPoint * fXStep;
                        backBufferGraphics.DrawLine(myPen1, new PointF(curPos, WaveRect.Bottom),
                            new PointF(curPos, WaveRect.Bottom + count));
                        ymaxStr = "0";
                        sizeMarkStr = backBufferGraphics.MeasureString(ymaxStr, font);
                        var rTemp = new RectangleF(curPos - sizeMarkStr.Width / 2, WaveRect.Bottom + count,
                            sizeMarkStr.Width, sizeMarkStr.Height);
                        if (rTemp.Left <= WaveRect.Left)
                        {
                            rTemp = new RectangleF(WaveRect.Left + 1, WaveRect.Bottom + count, sizeMarkStr.Width,
                                sizeMarkStr.Height);
                        }
                        backBufferGraphics.DrawString(ymaxStr, font, myBrush1, rTemp);
                        // The time unit name is pinned to the right edge of the image at the
                        // plot's bottom.
                        size2 = backBufferGraphics.MeasureString(strXUnits[iUnit], font);
                        rTemp = new RectangleF(W - size2.Width, WaveRect.Bottom, size2.Width, size2.Height);
                        backBufferGraphics.DrawString(strXUnits[iUnit], font, myBrush1, rTemp);
                        var index = 1;
                        while (true)
                        {
                            // A minor tick falls every stepTime / 5 microseconds, i.e. stepTime /
                            // Interval / 5 samples. For example, stepTime = 500 and Interval = 10
                            // give 10 samples, which is 20 px at 2 px per sample, and every fifth
                            // tick (100 px) is a labelled major tick.
                            float tempPos = curPos - stepTime / Interval / 5 * index * fXStep;
                            if (tempPos <= WaveRect.Left || stepTime <= 0)
                            {
                                break;
                            }
                            if (index % 5 == 0)
                            {
                                backBufferGraphics.DrawLine(myPen1, new PointF(tempPos, WaveRect.Bottom),
                                    new PointF(tempPos, WaveRect.Bottom + count));
                                // Integer division: a major tick at index 5 with stepTime 500 in
                                // ms (m_ndividedby 1000) gives 500 / 1000 = 0, so fractional
                                // labels drop to zero.
                                ymaxStr = string.Format("-{0:D}", index / 5 * stepTime / m_ndividedby);
                                sizeMarkStr = backBufferGraphics.MeasureString(ymaxStr, font);
                                rTemp = new RectangleF(tempPos - sizeMarkStr.Width / 2, WaveRect.Bottom + count,
                                    sizeMarkStr.Width, sizeMarkStr.Height);
                                if (rTemp.Left <= WaveRect.Left)
                                {
                                    rTemp = new RectangleF(WaveRect.Left + 1, WaveRect.Bottom + count,
                                        sizeMarkStr.Width, sizeMarkStr.Height);
                                }
                                backBufferGraphics.DrawString(ymaxStr, font, myBrush1, rTemp);
                            }
                            else
                            {
                                backBufferGraphics.DrawLine(myPen1, new PointF(tempPos, WaveRect.Bottom),
                                    new PointF(tempPos, WaveRect.Bottom + count / 2));
                            }
                            index++;
                        }
                        //画后面剩下的刻度
                        index = 1;
                        while (true)
                        {
                            float tempPos = curPos + stepTime / Interval / 5 * index * fXStep;
                            if (tempPos > WaveRect.Right || stepTime <= 0)
                            {
                                break;
                            }
                            if (index % 5 == 0)
                            {
                                backBufferGraphics.DrawLine(myPen1, new PointF(tempPos, WaveRect.Bottom),
                                    new System.Drawing.PointF(tempPos, WaveRect.Bottom + count));
                                var temp = index / 5 * stepTime;
                                // Labels are integers in us, so dividing by 1000 or 1000000 for ms
                                // or s truncates any fraction. The labels left of zero divide the same.
                                if (iUnit == 1)
                                {
                                    temp /= 1000;
                                }
                                else if (iUnit == 2)
                                {
                                    temp = temp / 1000 / 1000;
                                }
                                ymaxStr = string.Format("{0:D}", temp);
                                sizeMarkStr = backBufferGraphics.MeasureString(ymaxStr, font);
                                rTemp = new RectangleF(tempPos - sizeMarkStr.Width / 2, WaveRect.Bottom + count,
                                    sizeMarkStr.Width, sizeMarkStr.Height);
                                if (rTemp.Left <= WaveRect.Left)
                                {
                                    rTemp = new RectangleF(WaveRect.Left + 1, WaveRect.Bottom + count,
                                        sizeMarkStr.Width, sizeMarkStr.Height);
                                }
                                // Labels that would run into the unit name are pushed left to end
                                // just before it.
                                if (rTemp.Right > W - size2.Width)
                                {
                                    rTemp = new RectangleF(W - size2.Width - sizeMarkStr.Width - 1,
                                        WaveRect.Bottom + count, sizeMarkStr.Width, sizeMarkStr.Height);
                                }

                                // Labels whose tick lies inside the unit name's width at the right
                                // are not drawn at all, though the tick is.
                                if (tempPos <= RectAxis.Width - size2.Width)
                                {
                                    backBufferGraphics.DrawString(ymaxStr, font, myBrush1, rTemp);
                                }
                            }
                            else
                            {
                                backBufferGraphics.DrawLine(myPen1, new PointF(tempPos, WaveRect.Bottom),
                                    new PointF(tempPos, WaveRect.Bottom + count / 2));
                            }
                            index++;
                        }
                    }
                    //绘制光标参数;
                    var myPen3 = new Pen(Color.Black, 0.5f);
                    myPen3.DashStyle = DashStyle.Custom;
                    myPen3.DashPattern = new float[] { 3.0f, 3.0f };
                    // Three readouts across the top of the plot, each a third of its width:
                    // hovered time, hovered amplitude and absolute peak.
                    ymaxStr = string.Format("t:{0:F1}us", analyT);
                    var rMsg = new RectangleF(WaveRect.Left, WaveRect.Top - XWordHeight, WaveRect.Width / 3, XWordHeight);
                    backBufferGraphics.DrawString(ymaxStr, font, myBrush1, rMsg);
                    ymaxStr = string.Format("A:{0:F2}", fCurAmplitude);
                    rMsg = new RectangleF(rMsg.Right, WaveRect.Top - XWordHeight, WaveRect.Width / 3, XWordHeight);
                    backBufferGraphics.DrawString(ymaxStr, font, myBrush1, rMsg);
                    ymaxStr = string.Format("Max:{0:F2}", fABSMax);
                    rMsg = new RectangleF(rMsg.Right, WaveRect.Top - XWordHeight, WaveRect.Width / 3, XWordHeight);
                    backBufferGraphics.DrawString(ymaxStr, font, myBrush1, rMsg);

                    // The hover line uses fXMouse from on-screen interaction, which only lines up
                    // here when the export's layout matches the control's.
                    if (fXMouse >= WaveRect.Left && fXMouse <= WaveRect.Right)
                    {
                        backBufferGraphics.DrawLine(myPen1, new PointF(fXMouse, WaveRect.Top),
                            new PointF(fXMouse, WaveRect.Bottom));
                    }

                    // Dashed cursor at the analysed time: analyT / Interval gives its sample
                    // index, and the local fXStep turns that into pixels.
                    backBufferGraphics.DrawLine(myPen3,
                        new PointF(WaveRect.Left + analyT / Interval * fXStep, WaveRect.Top),
                        new PointF(WaveRect.Left + analyT / Interval * fXStep, WaveRect.Bottom));
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                }
            }

            // WPF only presents back-buffer changes after a dirty rectangle is added while the
            // bitmap is locked, so this comes before Unlock.
            waveBitmap.AddDirtyRect(new Int32Rect(0, 0, W, H));
            waveBitmap.Unlock();
        }

        /// <summary>
        /// Copies the samples into a new array, so later changes to the caller's array do not show.
        /// It does not request a redraw.
        /// </summary>
        public void ChangeDatas(float[] datas)
        {
            DataLen = datas.Length;
            waveData = new float[datas.Length];
            // BlockCopy counts bytes, hence 4 bytes per float.
            Buffer.BlockCopy(datas, 0, waveData, 0, datas.Length * 4);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.NewValue == e.OldValue) //新老值一样
            {
                return;
            }
            var propertyName = e.Property.Name;

            // A size change always queues a refresh and marks it dirty, even if one is already
            // queued, so that RefreshStaff reads the new ActualWidth/ActualHeight.
            if (string.Compare(propertyName, "ActualHeight") == 0 || string.Compare(propertyName, "ActualWidth") == 0)
            {
                _bsampleStatusDirty = true;
                Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
                return;
            }
            // RefreshStaff ends by setting IsReDraw to false. Ignoring that change keeps the reset
            // from queuing yet another refresh.
            if (string.Compare(propertyName, "IsReDraw") == 0)
            {
                if (!IsReDraw)
                {
                    return;
                }
            }

            // Only properties registered with SampleOption metadata queue a refresh, and only
            // while none is pending. The flag is cleared at the start of RefreshStaff.
            var sampleMetadata = e.Property.GetMetadata(typeof(DrawWaveBase)) as SampleMetadata;
            //判断是否设置了SampleOption
            if (sampleMetadata != null && sampleMetadata.Options.HasFlag(SampleMetadataOptions.SampleOption)
                                       && !_bsampleStatusDirty)
            {
                _bsampleStatusDirty = true;
                Dispatcher.BeginInvoke(new SampleOptionChangedDelegate(RefreshStaff));
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (OutReport)
            {
                return;
            }
            // Hit tests use the plot area from the last on-screen draw, not the current layout.
            var rAxis = new Rect(WaveRect.Left, WaveRect.Top, WaveRect.Width, WaveRect.Height);
            var point = e.GetPosition(this);
            // PressType 0 or 1 means a marker is being dragged. The marker follows the mouse, and
            // its sample index is floor((x - left) / fXStep).
            if (rAxis.Contains(point) && PressType >= 0)
            {
                fXMouse = (float)point.X;
                var frame = Application.Current.MainWindow as MainWindow;
                if (PressType == 0)
                {
                    fLeftMouse = (float)point.X;
                    // For example, 101 px into the plot at 2 px per sample gives LeftCut 50.
                    LeftCut = (int)((point.X - rAxis.Left) / fXStep);
                    // A left marker at the very left edge means no left cut (-1).
                    if (point.X - rAxis.Left < 0.00001f)
                    {
                        LeftCut = -1;
                    }
                    // The new cut index goes to the main window's curveStaff right away on every
                    // move.
                    frame.myMainView.curveStaff.SetCut(0, LeftCut);
                }
                if (PressType == 1)
                {
                    fRightMouse = (float)point.X;
                    RightCut = (int)((point.X - rAxis.Left) / fXStep);
                    // A right marker exactly on the right edge means no right cut (-1).
                    if (Math.Abs(point.X - rAxis.Right) < 0.00001f)
                    {
                        RightCut = -1;
                    }
                    frame.myMainView.curveStaff.SetCut(1, RightCut);
                }
                // When the cut would leave 5 samples or fewer between the markers, the drag ends
                // and no redraw is requested. No right cut (-1) leaves the whole record after LeftCut.
                if ((RightCut < 0 ? DataLen : RightCut) - LeftCut <= 5)
                {
                    // Ending the drag here means the marker stays where this move put it, but the
                    // control is not redrawn for this move.
                    PressType = -1;
                    return;
                }

                // Requests a redraw so DrawWaves moves the marker lines to the new cut indices.
                IsReDraw = true;
            }
            else if (rAxis.Contains(point) && PressType < 0)
            {
                // With no drag active, hovering selects the sample under the mouse: its value
                // becomes the A readout and index * Interval becomes t. For example, 40 px in at 2
                // px per sample with Interval 10 gives index 20 and t = 200.
                var i = (int)((point.X - rAxis.Left) / fXStep);
                fCurAmplitude = waveData[i];
                fXMouse = (float)point.X;
                analyT = (int)((point.X - rAxis.Left) / fXStep) * Interval;
                IsReDraw = true;
            }
            // Leaving the plot area cancels any marker drag.
            if (!rAxis.Contains(point))
            {
                PressType = -1;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (OutReport)
            {
                return;
            }
            var rAxis = new Rect(WaveRect.Left, WaveRect.Top, WaveRect.Width, WaveRect.Height);

            // Any press inside the control's last drawn size raises ChangeWaveIndex, whether or
            // not it lands on the plot.
            var updateRect = new Rect(0, 0, _FactualWidth, _FactualHeight);

            var point = e.GetPosition(this);
            if (updateRect.Contains(point))
            {
                ChangeWaveIndex(curIndex, 0);
            }

            // In cut mode, a press grabs a marker if it falls in the outer third of the span
            // between the markers. For example, markers at 100 and 400 give len = 100, so x < 200
            // grabs the left marker, x > 300 grabs the right one, and presses in between grab
            // neither. When the zones overlap, the left marker wins because it is tested first.
            if (rAxis.Contains(point) && App.FileProject.bCut)
            {
                var len = (fRightMouse - fLeftMouse) / 3;
                if (point.X < fLeftMouse + len)
                {
                    PressType = 0;
                    return;
                }
                if (point.X > fRightMouse - len)
                {
                    PressType = 1;
                    return;
                }
                PressType = -1;
            }
            else
            {
                PressType = -1;
            }
        }

        /// <summary>
        /// Releasing the button always ends any marker drag.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            PressType = -1;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Draws the cached bitmap at the stored control size. All the actual drawing happens
        /// earlier, in DrawWaves.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_waveBitmap == null)
            {
                return;
            }
            drawingContext.DrawImage(_waveBitmap, new Rect(0, 0, _FactualWidth, _FactualHeight));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// Clearing the dirty flag first lets a property change made during drawing queue a fresh
        /// refresh. Size is read before DrawWaves because DrawWaves allocates the bitmap from it.
        /// </summary>
        private void RefreshStaff()
        {
            _bsampleStatusDirty = false;
            SetValue();
            CaculateXUnit();
            _FactualHeight = ActualHeight;
            _FactualWidth = ActualWidth;
            DrawWaves();
            // InvalidateVisual makes WPF call OnRender with the new bitmap, and resetting IsReDraw
            // re-arms it as a trigger.
            InvalidateVisual();
            IsReDraw = false;
        }

        private void SetZero(int zero)
        {
            _indexZeroPoint = zero;
        }

        private void ClearValue()
        {
            fXStep = 20;
        }

        /// <summary>
        /// Computes the vertical scale. It resets fXStep first and returns early, leaving fYMax
        /// unchanged, when there is no data.
        /// </summary>
        private void SetValue()
        {
            ClearValue();
            if (!CheckParaOK())
            {
                return;
            }
            fABSMax = myAlgorithm.GetAbsMaxValue(waveData, DataLen);
            var waveMax = myAlgorithm.GetAbsMaxValue(waveData, DataLen);
            float orgMax = 0;
            // The original data's peak is included only when it will actually be overlaid, so both
            // curves share one scale.
            if (orgData != null && orgData.Length >= DataLen && App.FileProject.bOrgWave)
            {
                orgMax = myAlgorithm.GetAbsMaxValue(orgData, DataLen);
            }
            fYMax = waveMax > orgMax ? waveMax : orgMax;
            fMax = myAlgorithm.GetAbsMaxValue(waveData, DataLen);
            // A peak of float.MaxValue is treated as no peak.
            if (fYMax == float.MaxValue)
            {
                fYMax = 0;
            }
            // A zero (all-silent) or negative peak falls back to 20, so the plotting code never
            // divides by zero.
            if (fYMax <= 0.000000001)
            {
                fYMax = 20f;
            }
        }

        /// <summary>
        /// 计算时间轴显示单位 自动调整 us ms s
        /// </summary>
        private void CaculateXUnit()
        {
            // Divides the total duration by 1000 for each step from us to ms to s. For example,
            // 2000 samples at 2.5 us give 5000 us, which becomes 5 ms (iUnit 1, m_ndividedby
            // 1000).
            float total = DataLen * Interval; //总共多少us
            iUnit = 0;
            m_ndividedby = 1;
            while (total >= 1000)
            {
                total = total / 1000;
                if (iUnit == 0)
                {
                    iUnit = 1;
                    m_ndividedby *= 1000;
                }
                else if (iUnit == 1)
                {
                    iUnit = 2;
                    m_ndividedby *= 1000;
                }
                else
                {
                    break;
                }
            }
            MaxTime = (int)total;
            // Rounds up, with a 0.005 tolerance. For example, 5.0004 ms stays 5, while 5.3 ms
            // becomes 6.
            if (Math.Abs(MaxTime - total) > 0.005)
            {
                MaxTime++;
            }
        }

        private void CalculateRadio(Rectangle RectAxis, int type)
        {
        }

        /// <summary>
        /// Drawing needs a data array and a positive DataLen. The array's length itself is not
        /// checked here.
        /// </summary>
        private bool CheckParaOK()
        {
            if (waveData == null || DataLen <= 0)
            {
                return false;
            }
            return true;
        }

        private void DrawWaves()
        {
            // Below 2 px high or 4 px wide, the previous bitmap is kept and nothing is redrawn.
            if ((int)_FactualHeight - 1 < 1 || (int)_FactualWidth - 1 < 3)
            {
                return;
            }
            _waveBitmap = null;
            if (!CheckParaOK())
            {
                return;
            }
            // A fresh bitmap is made on every redraw, at the size RefreshStaff captured.
            _waveBitmap = DrawImageTool.CreateWriteableBitmap((Int32)_FactualWidth, (Int32)_FactualHeight, 96, 96);
            if (_waveBitmap == null)
            {
                return;
            }
            var curparentWindow = Application.Current.MainWindow;
            var W = (int)_FactualWidth;
            var H = (int)_FactualHeight;
            var myPen = new Pen(Color.Black, 0.5f);
            var myBrush1 = new SolidBrush(Color.Black);
            _waveBitmap.Lock();

            using (var backBitmap = new System.Drawing.Bitmap(W, H, _waveBitmap.BackBufferStride,
                PixelFormat.Format24bppRgb,
                _waveBitmap.BackBuffer))
            {
                using (var backBufferGraphics = Graphics.FromImage(backBitmap))
                {
                    backBufferGraphics.SmoothingMode = SmoothingMode.HighQuality;
                    backBufferGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                    var myPen1 = new Pen(Color.Black, 0.5f);
                    // Grey frame around the whole control, inset so the right and bottom edges
                    // stay inside the bitmap.
                    var drawCadRect = new RectangleF(1, 1, W - 8, H - 8);
                    backBufferGraphics.DrawRectangle(new Pen(Color.SlateGray), drawCadRect.Left, drawCadRect.Top, drawCadRect.Width,
                        drawCadRect.Height);
                    var RectAxis = new RectangleF(0, 0, W - 10, H);

                    // On-screen text uses the project's view font size, so the measured text
                    // drives the whole layout.
                    var font = new System.Drawing.Font("微软雅黑", App.FileProject.fViewFontSize);
                    var str = strUnits[Integral]; // "m/s²";
                    var size = backBufferGraphics.MeasureString(str, font);
                    var margin = 5;
                    var XWordHeight = size.Height;

                    var sizeMarkStr = backBufferGraphics.MeasureString(strMark, font);
                    var size2 = backBufferGraphics.MeasureString(strUnits[Integral], font);
                    var sizeWordMax = sizeMarkStr.Width > size2.Width ? sizeMarkStr : size2;
                    unitRect = new RectangleF(1, 1, sizeWordMax.Width + 1, sizeWordMax.Height + 1);
                    var ymaxStr = string.Format("-{0:F2}", fYMax);
                    var size3 = backBufferGraphics.MeasureString(ymaxStr, font);
                    // The label column takes 10% of the width minus the mark box, but never less
                    // than the widest label. For example, 790 px gives 79 - 51 = 28, raised to 45
                    // if "-fYMax" measures 45 px.
                    var axisWidth = RectAxis.Width * 0.1f - unitRect.Right;
                    if (axisWidth < size3.Width)
                    {
                        axisWidth = size3.Width;
                    }

                    str = strXUnits[iUnit]; // "us";
                    var sizestr = backBufferGraphics.MeasureString(str, font);
                    var axisRect = new RectangleF(unitRect.Right, RectAxis.Top + size3.Height, axisWidth,
                        RectAxis.Height - XWordHeight);
                    // This sets the WaveRect field that the mouse handlers use. The width leaves
                    // room at the right for the time unit name, and the height reserves a text
                    // line above plus two lines, the margin and 10 px below.
                    WaveRect = new RectangleF(axisRect.Right, RectAxis.Top + size3.Height,
                        RectAxis.Right - axisRect.Right - sizestr.Width,
                        RectAxis.Height - margin - XWordHeight * 2 - 10);
                    backBufferGraphics.DrawRectangle(myPen1, WaveRect.Left, WaveRect.Top, WaveRect.Width,
                        WaveRect.Height);
                    var unit2Rect = new RectangleF(axisRect.Left, WaveRect.Bottom, WaveRect.Width, margin + XWordHeight);
                    backBufferGraphics.DrawRectangle(myPen, unitRect.Left, unitRect.Top, unitRect.Width,
                        unitRect.Height);

                    // The red fill is drawn before the text so the mark stays readable on top of
                    // it.
                    if (bMark)
                    {
                        var brush2 = new SolidBrush(Color.Red);
                        backBufferGraphics.FillRectangle(brush2, unitRect);
                    }

                    var stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Center;
                    backBufferGraphics.DrawString(strMark, font, myBrush1, unitRect, stringFormat);

                    var markRect = new RectangleF(unitRect.Left,
                        WaveRect.Top + WaveRect.Height / 2 - sizeWordMax.Height / 2, unitRect.Width,
                        sizeWordMax.Height);
                    backBufferGraphics.DrawString(strUnits[Integral], font, myBrush1, markRect);

                    // The axis is drawn before the wave so the curve paints over the midline and
                    // ticks. DrawWave also sets fXStep, which the marker positions below depend
                    // on.
                    DrawCoordinateAxis(backBufferGraphics, font, myBrush1, myPen, margin, WaveRect);
                    DrawWave(backBufferGraphics, WaveRect);
                    DrawDisplayMsg(backBufferGraphics, font, myBrush1, myPen, WaveRect);
                    //绘制鼠标移动到的光标线;
                    if (fXMouse >= WaveRect.Left && fXMouse <= WaveRect.Right)
                    {
                        backBufferGraphics.DrawLine(myPen1, new PointF(fXMouse, WaveRect.Top),
                            new PointF(fXMouse, WaveRect.Bottom));
                    }
                    var myPen2 = new Pen(Color.Red, 0.5f);
                    var myPen3 = new Pen(Color.Blue, 0.5f);
                    // Marker pixels come from the cut indices. For example, LeftCut 50 at 2 px per
                    // sample sits 100 px into the plot. A missing or zero cut puts the marker on
                    // the plot edge, and right markers past the end are clamped to the right edge.
                    fLeftMouse = fXStep * LeftCut + WaveRect.Left;
                    if (LeftCut <= 0)
                    {
                        fLeftMouse = WaveRect.Left;
                    }
                    fRightMouse = fXStep * RightCut + WaveRect.Left;
                    if (RightCut <= 0)
                    {
                        fRightMouse = WaveRect.Right;
                    }
                    if (fRightMouse > WaveRect.Right)
                    {
                        fRightMouse = WaveRect.Right;
                    }

                    //绘制选中光标线
                    if (App.FileProject.bCut)
                    {
                        backBufferGraphics.DrawLine(myPen2, new PointF(fLeftMouse, WaveRect.Top),
                            new PointF(fLeftMouse, WaveRect.Bottom));
                        backBufferGraphics.DrawLine(myPen3, new PointF(fRightMouse, WaveRect.Top),
                            new PointF(fRightMouse, WaveRect.Bottom));
                    }
                    backBufferGraphics.Flush();
                    backBufferGraphics.Dispose();
                }
            }

            _waveBitmap.AddDirtyRect(new Int32Rect(0, 0, W, H));
            _waveBitmap.Unlock();
        }

        private void DrawHScale(Graphics backBufferGraphics, Pen pen, Rectangle RectAxis)
        {
            var curparentWindow = Application.Current.MainWindow;
            var drawFormat = new StringFormat(StringFormatFlags.NoWrap)
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Far
            };
            // In length mode, an "m" unit label is drawn just past the bottom-right corner of the
            // given rectangle.
            if (_eLookMode == LookMode.Length)
            {
                var drawRect =
                    new RectangleF(RectAxis.X + RectAxis.Width, RectAxis.Y + RectAxis.Height + 4, 30, 20); //水平坐标 单位mm
                backBufferGraphics.DrawString("m", new System.Drawing.Font("微软雅黑", 11f),
                    new SolidBrush(Color.Black), drawRect, drawFormat);
            }

            if (_eLookMode == LookMode.Time)
            {
                var drawRect = new RectangleF(RectAxis.X + RectAxis.Width, RectAxis.Y + RectAxis.Height, 30, 20);
            }
        }

        private void ComputeUnit()
        {
        }
        /// <summary>
        /// Here RectAxis is the plot area passed from DrawWaves, and fScale is the tick length into
        /// the label column. Five vertical labels run from fYMax to -fYMax. For example, fYMax = 2
        /// gives 2.00, 1.00, 0.00, -1.00, -2.00, right-aligned 4 px left of the plot.
        /// </summary>
        private void DrawCoordinateAxis(Graphics backBufferGraphics, System.Drawing.Font font, SolidBrush br,
            Pen pen,
            float fScale, RectangleF RectAxis)
        {
            string text;
            var count = 4;
            var offsetY = 10;
            var dis = (WaveRect.Height - offsetY * 2) * 1f / count;
            var disStr = fYMax * 2 / count;
            for (var i = 0; i <= count; i++)
            {
                var startptr = new PointF(RectAxis.Left, WaveRect.Top + offsetY + i * dis);
                var endptr = new PointF(RectAxis.Left - fScale, WaveRect.Top + offsetY + i * dis);
                backBufferGraphics.DrawLine(pen, startptr, endptr);
                text = string.Format("{0:F2}", fYMax - disStr * i);
                var txtsize = backBufferGraphics.MeasureString(text, font);
                float height = backBufferGraphics.MeasureString(text, font).Height;
                var rect = new RectangleF(RectAxis.Left - count - txtsize.Width,
                    WaveRect.Top + offsetY + i * dis - height / 2, txtsize.Width, height);
                // Labels are clamped so they never stick out above the plot's top edge or below
                // its bottom edge.
                if (rect.Top < RectAxis.Top)
                {
                    rect = new RectangleF(RectAxis.Left - count - txtsize.Width, RectAxis.Top,
                        txtsize.Width, height);
                }
                if (rect.Bottom > WaveRect.Bottom)
                {
                    rect = new RectangleF(RectAxis.Left - count - txtsize.Width, WaveRect.Bottom - height,
                        txtsize.Width, height);
                }
                backBufferGraphics.DrawString(text, font, br, rect);
            }

            //绘制0线叠加效果
            var curPos = WaveRect.Left;
            var size = backBufferGraphics.MeasureString("0", font);
            var rTxt = new RectangleF(curPos - size.Width, WaveRect.Bottom + count, size.Width, size.Height);
            backBufferGraphics.DrawString("0", font, br, rTxt);

            //画横坐标

            var index = 10; //先取计算x轴步长打10sa
            // index starts at 10 and drops until (index + 5) copies of the widest label fit across
            // the plot, but not below 1. This keeps the time labels from overlapping on narrow controls.
            text = MaxTime.ToString("f2");
            while (true)
            {
                var txtsize = backBufferGraphics.MeasureString(text, font);
                if (txtsize.Width * (index + 5) <= WaveRect.Width || index == 1)
                {
                    break;
                }
                index--;
            }
            // Scales MaxTime to tenths, then lowers it until the label count index divides it
            // evenly. For example, MaxTime 7 with index 8 goes 70, 69, … 64. Then totalStep = 64 /
            // 8 / 5 / 10 = 0.16 units per minor tick, with major labels at 0.8, 1.6, and so on.
            MaxTime *= 10;
            while (true)
            {
                if (MaxTime % index == 0)
                {
                    break;
                }
                MaxTime -= 1;
            }
            float totalStep = MaxTime * 1f / index / 5 / 10;
            var size2 = backBufferGraphics.MeasureString(strXUnits[iUnit], font);
            // Total record time in microseconds, the scale that tick times are converted to pixels
            // against.
            var axisTotalTime = DataLen * Interval;
            index = 1;
            //画前面的坐标刻度
            while (true)
            {
                float tempPos = curPos - totalStep * index * m_ndividedby / axisTotalTime * WaveRect.Width;
                if (tempPos <= WaveRect.Left)
                {
                    break;
                }
                if (tempPos > WaveRect.Right)
                {
                    index++;
                    continue;
                }
                if (index % 5 == 0)
                {
                    backBufferGraphics.DrawLine(pen, new PointF(tempPos, WaveRect.Bottom),
                        new PointF(tempPos, WaveRect.Bottom + count));
                    text = "-" + (totalStep * index).ToString("f1");
                    var txtsize = backBufferGraphics.MeasureString(text, font);
                    rTxt = new RectangleF(tempPos - txtsize.Width / 2, WaveRect.Bottom + count,
                        txtsize.Width, txtsize.Height);
                    if (rTxt.Left <= WaveRect.Left)
                    {
                        rTxt = new RectangleF(WaveRect.Left + 1, WaveRect.Bottom + count, txtsize.Width,
                            txtsize.Height);
                    }
                    backBufferGraphics.DrawString(text, font, br, rTxt);
                }
                else
                {
                    backBufferGraphics.DrawLine(pen, new PointF(tempPos, WaveRect.Bottom),
                        new PointF(tempPos, WaveRect.Bottom + count / 2));
                }
                index++;
            }
            //画后面剩下的刻度
            index = 1;
            while (true)
            {
                // The tick time in display units is multiplied by m_ndividedby to get
                // microseconds, then taken as a fraction of the total width. For example, 0.1 ms
                // ticks on a 5000 us record 500 px wide land every 0.1 * 1000 / 5000 * 500 = 10
                // px, with labels every 50 px.
                float tempPos = curPos + totalStep * index * m_ndividedby / axisTotalTime * WaveRect.Width;
                if (tempPos > WaveRect.Right)
                {
                    break;
                }
                if (tempPos < WaveRect.Left)
                {
                    index++;
                    continue;
                }
                if (index % 5 == 0)
                {
                    backBufferGraphics.DrawLine(pen, new PointF(tempPos, WaveRect.Bottom),
                        new PointF(tempPos, WaveRect.Bottom + count));
                    text = (totalStep * index).ToString("f1");
                    var txtsize = backBufferGraphics.MeasureString(text, font);
                    rTxt = new RectangleF(tempPos - txtsize.Width / 2, WaveRect.Bottom + count,
                        txtsize.Width, txtsize.Height);
                    if (rTxt.Left <= WaveRect.Left)
                    {
                        rTxt = new RectangleF(WaveRect.Left + 1, WaveRect.Bottom + count, txtsize.Width,
                            txtsize.Height);
                    }
                    // Labels near the right edge are kept out of the space where the unit name is
                    // drawn, and labels whose tick falls within that space are skipped entirely.
                    if (rTxt.Right > WaveRect.Right)
                    {
                        rTxt = new RectangleF(WaveRect.Right, WaveRect.Bottom + count, txtsize.Width,
                            txtsize.Height);
                    }
                    if (tempPos <= WaveRect.Right - size2.Width)
                    {
                        backBufferGraphics.DrawString(text, font, br, rTxt);
                    }
                }
                else
                {
                    backBufferGraphics.DrawLine(pen, new PointF(tempPos, WaveRect.Bottom),
                        new PointF(tempPos, WaveRect.Bottom + count / 2));
                }
                index++;
            }
            //等待绘制时间单位
            size2 = backBufferGraphics.MeasureString(strXUnits[iUnit], font);
            // The unit name goes just past the plot's bottom-right corner.
            rTxt = new RectangleF(RectAxis.Right, RectAxis.Bottom + count, size2.Width, size2.Height);
            backBufferGraphics.DrawString(strXUnits[iUnit], font, br, rTxt);
            // Midline at value zero, in the project's colour, dashed when MidLineThin is 1. It is
            // drawn after the ticks, so it lies over them.
            var myPen2 = new Pen(
                myAlgorithm.GetDrawColorFromMediaColor(App.FileProject.DisplaySet.MidLineClr)); //输出真实数据中线画笔
            if (App.FileProject.DisplaySet.MidLineThin == 1)
            {
                myPen2.DashStyle = DashStyle.Custom;
                myPen2.DashPattern = new float[] { 3, 3 };
            }
            var startpt2 = new PointF(RectAxis.Left, RectAxis.Top + RectAxis.Height / 2);
            var endpt2 = new PointF(RectAxis.Right, RectAxis.Top + RectAxis.Height / 2);
            backBufferGraphics.DrawLine(myPen2, startpt2, endpt2);
        }

        private void DrawWave(Graphics backBufferGraphics, RectangleF RectAxis)
        {
            // Maps sample i to x = Left + i * fXStep and y = mid - fYStep * value / fYMax *
            // fExpend, so the samples span the full plot width from first to last.
            var offsetY = 10;
            var interval = this.Interval;
            var length = this.DataLen;
            fYStep = RectAxis.Height / 2;
            // Any exception thrown while drawing ends this method quietly, leaving whatever had
            // already been drawn in the bitmap.
            try
            {
                // Writes the shared fXStep that mouse hit tests and marker positions use
                // afterwards.
                fXStep = RectAxis.Width / (DataLen - 1);
                fYStep = (RectAxis.Height - 2f * offsetY) / 2f;
                // On-screen line width: 0.5 px when WaveThin is 0, otherwise 2 px.
                var waveThick = App.FileProject.DisplaySet.WaveThin == 0 ? 0.5f : 2f;
                var myPenWave = new Pen(
                    myAlgorithm.GetDrawColorFromMediaColor(App.FileProject.DisplaySet.WaveClr),
                    waveThick);
                // The grey original curve is drawn first and is not clamped, so it can run past
                // the plot edges under the main curve.
                if (App.FileProject.bOrgWave && orgData != null && orgData.Length >= DataLen)
                {
                    var orgPen = new Pen(Color.LightSlateGray, 0.5f);
                    // The original wave is read over DataLen samples, so it is overlaid only when
                    // orgData is at least as long as waveData.
                    for (var i = 1; i < DataLen; i++)
                    {
                        var pt1 = new PointF(RectAxis.Left + fXStep * (i - 1),
                            RectAxis.Top + RectAxis.Height / 2 - fYStep * orgData[i - 1] / fYMax * fExpend);
                        var pt2 = new PointF(RectAxis.Left + fXStep * i,
                            RectAxis.Top + RectAxis.Height / 2 - fYStep * orgData[i] / fYMax * fExpend);
                        backBufferGraphics.DrawLine(orgPen, pt1, pt2);
                    }
                }

                // Collects one clamped point per sample for FillWave. The first point is added
                // without clamping.
                var pointFs = new List<PointF>();
                var pt = new PointF(RectAxis.Left,
                    RectAxis.Top + RectAxis.Height / 2 - fYStep * waveData[0] / fYMax * fExpend);
                pointFs.Add(pt);
                for (var i = 1; i < DataLen; i++)
                {
                    var pt1 = new PointF(RectAxis.Left + fXStep * (i - 1),
                        RectAxis.Top + RectAxis.Height / 2 - fYStep * waveData[i - 1] / fYMax * fExpend);
                    var pt2 = new PointF(RectAxis.Left + fXStep * i,
                        RectAxis.Top + RectAxis.Height / 2 - fYStep * waveData[i] / fYMax * fExpend);
                    if (pt1.Y < RectAxis.Top)
                    {
                        pt1.Y = RectAxis.Top;
                    }
                    if (pt1.Y > RectAxis.Bottom)
                    {
                        pt1.Y = RectAxis.Bottom;
                    }
                    if (pt2.Y < RectAxis.Top)
                    {
                        pt2.Y = RectAxis.Top;
                    }
                    if (pt2.Y > RectAxis.Bottom)
                    {
                        pt2.Y = RectAxis.Bottom;
                    }
                    pointFs.Add(pt2);
                    backBufferGraphics.DrawLine(myPenWave, pt1, pt2);
                }
                FillWave(backBufferGraphics, RectAxis, pointFs, App.FileProject.Fill);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the readouts in a row just above the plot. The spectrum view splits the width
        /// into thirds (t, A, Max), and every other view uses quarters and adds the MaxF frequency.
        /// </summary>
        private void DrawDisplayMsg(Graphics backBufferGraphics, System.Drawing.Font font, SolidBrush br,
            Pen pen,
            RectangleF RectAxis)
        {
            var size = backBufferGraphics.MeasureString("0", font);
            var lineHeight = size.Height;
            var text = String.Empty;
            if (App.FileProject.viewType == ViewType.SpecturmView)
            {
                //绘制 t A Max 参数
                text = string.Format("t:{0:F1}us", analyT);
                var rMsg = new RectangleF(RectAxis.Left, RectAxis.Top - lineHeight, RectAxis.Width / 3, lineHeight);
                backBufferGraphics.DrawString(text, font, br, rMsg);
                text = string.Format("A:{0:F2}", fCurAmplitude);
                rMsg = new RectangleF(rMsg.Right, RectAxis.Top - lineHeight, RectAxis.Width / 3, lineHeight);
                backBufferGraphics.DrawString(text, font, br, rMsg);
                text = string.Format("Max:{0:F2}", fABSMax);
                rMsg = new RectangleF(rMsg.Right, RectAxis.Top - lineHeight, RectAxis.Width / 3, lineHeight);
                backBufferGraphics.DrawString(text, font, br, rMsg);
            }
            else
            {
                var divid = 4;
                //绘制 t A Max 参数
                text = string.Format("t:{0:F1}us", analyT);
                var rMsg = new RectangleF(RectAxis.Left, RectAxis.Top - lineHeight, RectAxis.Width / divid, lineHeight);
                backBufferGraphics.DrawString(text, font, br, rMsg);
                text = string.Format("A:{0:F2}", fCurAmplitude);
                rMsg = new RectangleF(rMsg.Right, RectAxis.Top - lineHeight, RectAxis.Width / divid, lineHeight);
                backBufferGraphics.DrawString(text, font, br, rMsg);
                text = string.Format("Max:{0:F2}", fABSMax);
                rMsg = new RectangleF(rMsg.Right, RectAxis.Top - lineHeight, RectAxis.Width / divid, lineHeight);
                backBufferGraphics.DrawString(text, font, br, rMsg);
                text = string.Format("MaxF:{0:F0}Hz", m_fFmax);
                rMsg = new RectangleF(rMsg.Right, RectAxis.Top - lineHeight, RectAxis.Width / divid, lineHeight);
                backBufferGraphics.DrawString(text, font, br, rMsg);
            }
        }

        /// <summary>
        /// Shades the regions between the curve and the midline. Runs of points above the midline
        /// (smaller Y) are filled for Forwardfill, runs below for Backfill, and both for
        /// TwoWayfill. Each run is recorded as a pair of start and end indices, then filled as a
        /// polygon whose ends are moved onto the midline, so the shading meets the axis where the
        /// curve crosses it.
        /// </summary>
        private void FillWave(Graphics backBufferGraphics, RectangleF RectAxis, List<PointF> pointFs, FillMode _EfillMode)
        {
            var firstIndex = new List<int>();
            var secondIndex = new List<int>();
            if (_EfillMode != FillMode.Nofill)
            {
                int index1 = -1, index2 = -1, i, j;
                var FillBrush = new SolidBrush(System.Drawing.Color.DeepSkyBlue);

                if (_EfillMode == FillMode.Forwardfill || _EfillMode == FillMode.TwoWayfill)
                {
                    for (i = 0; i < pointFs.Count; i++)
                    {
                        if (pointFs[i].Y < RectAxis.Y + RectAxis.Height / 2)
                        {
                            if (index1 == -1)
                            {
                                index1 = i;
                            }
                            // A run still open at the last point is closed there.
                            if (index1 != -1 && i == pointFs.Count - 1)
                            {
                                index2 = i;
                                firstIndex.Add(index1);
                                firstIndex.Add(index2);
                            }
                        }
                        else
                        {
                            if (index1 != -1)
                            {
                                // When the point that ends a run lies exactly on the midline it is
                                // included in the run; otherwise the run ends at the previous
                                // point.
                                if (Math.Abs(pointFs[i].Y - (RectAxis.Y + RectAxis.Height / 2)) < 0.000001)
                                {
                                    index2 = i;
                                }
                                else
                                {
                                    index2 = i - 1;
                                }

                                firstIndex.Add(index1);
                                firstIndex.Add(index2);
                                index1 = -1;
                                index2 = -1;
                            }
                        }
                    }

                    var linePointsLimit = new List<PointF>(); //用来保存可控制 Fill区域的点
                    for (i = 0; i < firstIndex.Count / 2; i++)
                    {
                        for (j = firstIndex[i * 2]; j <= firstIndex[i * 2 + 1]; j++)
                        {
                            var curPt = new PointF();
                            if (j == firstIndex[i * 2])
                            {
                                if (Math.Abs(pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) >= 0.000001)
                                {
                                    // The start is moved to where the segment from the previous
                                    // point crosses the midline. For example, (10, 110) to (12,
                                    // 90) with the midline at 100 has slope -10, so x = 12 - (90 -
                                    // 100) / -10 = 11. A run starting at the first sample has no
                                    // previous point and starts straight below it on the midline.
                                    if (j != 0)
                                    {
                                        //y=ax+b
                                        var k = (pointFs[j].Y - pointFs[j - 1].Y) /
                                                (pointFs[j].X - pointFs[j - 1].X);
                                        //x= X0-(Y0-Y)/K
                                        var x = pointFs[j].X - (pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) / k;
                                        linePointsLimit.Add(new PointF(x,
                                            RectAxis.Y + RectAxis.Height / 2));
                                    }
                                    else
                                    {
                                        linePointsLimit.Add(new PointF(pointFs[j].X, RectAxis.Y + RectAxis.Height / 2));
                                    }
                                }
                                else
                                {
                                    curPt.X = pointFs[j].X;
                                    curPt.Y = pointFs[j].Y;
                                    linePointsLimit.Add(curPt);
                                }
                            }
                            else if (j == firstIndex[i * 2 + 1])
                            {
                                // A run ending at the last sample drops straight to the midline.
                                // Otherwise the end is interpolated on the segment to the next
                                // point, the same way as the start.
                                if (j == pointFs.Count - 1)
                                {
                                    linePointsLimit.Add(
                                        new PointF(pointFs[j].X, RectAxis.Y + RectAxis.Height / 2));
                                }
                                else if (Math.Abs(pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) >= 0.000001)
                                {
                                    var k = (pointFs[j].Y - pointFs[j + 1].Y) /
                                            (pointFs[j].X - pointFs[j + 1].X);
                                    //x= X0-(Y0-Y)/K
                                    var x = pointFs[j].X - (pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) / k;
                                    linePointsLimit.Add(new PointF(x,
                                        RectAxis.Y + RectAxis.Height / 2));
                                }
                                else
                                {
                                    curPt.X = pointFs[j].X;
                                    curPt.Y = pointFs[j].Y;
                                    linePointsLimit.Add(curPt);
                                }
                            }
                            else
                            {
                                // Interior points above the plot's top are held at the top edge.
                                if (pointFs[j].Y < RectAxis.Y)
                                {
                                    curPt.X = pointFs[j].X;
                                    curPt.Y = RectAxis.Y;
                                }
                                else
                                {
                                    curPt.X = pointFs[j].X;
                                    curPt.Y = pointFs[j].Y;
                                }
                                linePointsLimit.Add(curPt);
                            }
                        }
                        // One polygon per run. The point list is cleared and reused for the next
                        // run.
                        backBufferGraphics.FillPolygon(FillBrush, linePointsLimit.ToArray(), System.Drawing.Drawing2D.FillMode.Alternate);
                        linePointsLimit.Clear();
                    }
                }
                if (_EfillMode == FillMode.Backfill || _EfillMode == FillMode.TwoWayfill)
                {
                    index1 = -1;
                    index2 = -1;
                    //下半个波形
                    for (i = 0; i < pointFs.Count; i++)
                    {
                        // Same scan as above for points below the midline (larger Y), collecting
                        // pairs into secondIndex.
                        if (pointFs[i].Y > RectAxis.Y + RectAxis.Height / 2)
                        {
                            if (index1 == -1)
                            {
                                index1 = i;
                            }
                            if (index1 != -1 && i == pointFs.Count - 1)
                            {
                                index2 = i;
                                secondIndex.Add(index1);
                                secondIndex.Add(index2);
                            }
                        }
                        else
                        {
                            if (index1 != -1)
                            {
                                if (Math.Abs(pointFs[i].Y - (RectAxis.Y + RectAxis.Height / 2)) < 0.000001)
                                {
                                    index2 = i;
                                }
                                else
                                {
                                    index2 = i - 1;
                                }
                                secondIndex.Add(index1);
                                secondIndex.Add(index2);
                                index1 = -1;
                                index2 = -1;
                            }
                        }
                    }

                    var linePointsLimit = new List<PointF>(); //用来保存可控制 Fill区域的点
                    for (i = 0; i < secondIndex.Count / 2; i++)
                    {
                        for (j = secondIndex[i * 2]; j <= secondIndex[i * 2 + 1]; j++)
                        {
                            var curPt = new PointF();
                            if (j == secondIndex[i * 2])
                            {
                                if (Math.Abs(pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) >= 0.000001)
                                {
                                    if (j != 0)
                                    {
                                        //y=ax+b
                                        var k = (pointFs[j].Y - pointFs[j - 1].Y) /
                                                (pointFs[j].X - pointFs[j - 1].X);
                                        //x= X0-(Y0-Y)/K
                                        var x = pointFs[j].X - (pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) / k;
                                        linePointsLimit.Add(new PointF(x,
                                            RectAxis.Y + RectAxis.Height / 2));
                                    }
                                    else
                                    {
                                        linePointsLimit.Add(new PointF(pointFs[j].X,
                                            RectAxis.Y + RectAxis.Height / 2));
                                    }
                                }
                                else
                                {
                                    curPt.X = pointFs[j].X;
                                    curPt.Y = pointFs[j].Y;
                                    linePointsLimit.Add(curPt);
                                }
                            }
                            else if (j == secondIndex[i * 2 + 1])
                            {
                                if (j == pointFs.Count - 1)
                                {
                                    linePointsLimit.Add(
                                        new PointF(pointFs[j].X, RectAxis.Y + RectAxis.Height / 2));
                                }
                                else if (Math.Abs(pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) >= 0.000001)
                                {
                                    var k = (pointFs[j].Y - pointFs[j + 1].Y) /
                                            (pointFs[j].X - pointFs[j + 1].X);
                                    // A flat segment has no crossing to interpolate. The end then
                                    // drops straight down from this point when the next point is
                                    // the last one; otherwise it uses the crossing of the segment
                                    // after the next point.
                                    if (Math.Abs(k - 0) < 0.000001)
                                    {
                                        if (j + 1 == pointFs.Count - 1)
                                        {
                                            linePointsLimit.Add(new PointF(pointFs[j].X,
                                            RectAxis.Y + RectAxis.Height / 2));
                                        }
                                        else
                                        {
                                            k = (pointFs[j + 1].Y - pointFs[j + 2].Y) /
                                                (pointFs[j + 1].X - pointFs[j + 2].X);
                                            var x2 = pointFs[j + 1].X - (pointFs[j + 1].Y - (RectAxis.Y + RectAxis.Height / 2)) / k;
                                            linePointsLimit.Add(new PointF(x2,
                                            RectAxis.Y + RectAxis.Height / 2));
                                        }
                                    }
                                    else
                                    {
                                        var x = pointFs[j].X - (pointFs[j].Y - (RectAxis.Y + RectAxis.Height / 2)) / k;
                                        linePointsLimit.Add(new PointF(x,
                                            RectAxis.Y + RectAxis.Height / 2));
                                    }
                                }
                                else
                                {
                                    curPt.X = pointFs[j].X;
                                    curPt.Y = pointFs[j].Y;
                                    linePointsLimit.Add(curPt);
                                }
                            }
                            else
                            {
                                // Interior points below the plot's bottom are held at the bottom
                                // edge.
                                if (pointFs[j].Y > RectAxis.Y + RectAxis.Height)
                                {
                                    curPt.X = pointFs[j].X;
                                    curPt.Y = RectAxis.Y + RectAxis.Height;
                                }
                                else
                                {
                                    curPt.X = pointFs[j].X;
                                    curPt.Y = pointFs[j].Y;
                                }
                                linePointsLimit.Add(curPt);
                            }
                        }
                        backBufferGraphics.FillPolygon(FillBrush, linePointsLimit.ToArray(), System.Drawing.Drawing2D.FillMode.Alternate);
                        linePointsLimit.Clear();
                    }
                }
            }
        }
    }

}
