/*
 * Paints a 3D color map of grid data onto a GDI+ Graphics surface. AddChart projects each Point3
 * of a series in place through an azimuth/elevation matrix and Point3.Transform, which scales it
 * to the DrawChart rectangle. It then fills one quadrilateral per grid cell, in a row order that
 * depends on the azimuth, coloured by AddColor from the CMap table. The ChromatogramData given to
 * the constructor supplies the value range, grid counts and hollowing flag, and CMap must be set
 * before drawing. Point4 pairs a Point3 with a separate float value.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using OBDATEC.Draw;
using System.Drawing.Drawing2D;


namespace OBDATEC.Draw3D
{
    /// <summary>
    /// 3D colormap
    /// </summary>
    [Serializable]
    public class DrawChart : ISerializable
    {
        private Rectangle rectangle;       // 数据的显示区域；
        private OBDATEC.Draw.ChromatogramData data;
        /// <summary>
        /// Colour table read by AddColor: each row holds alpha, red, green and blue in that column
        /// order, and the row count sets how many colour steps the value range is split into.
        /// </summary>
        private int[,] cmap;   

        private bool _misColorMap = true;      // 是否有色彩基准条，有则显示
        private bool _misHiddenLine = false;
        private int _mnumberContours = 10;     // 等高线层数

        /// <summary>
        /// Only the rectangle's Width and Height are used later, so projected points are relative
        /// to its top-left corner; the data object is kept by reference.
        /// </summary>
        public DrawChart(Rectangle _rect, OBDATEC.Draw.ChromatogramData _data)
        {
            rectangle = _rect;
            data = _data;

        }

        /// <summary>
        /// the number of Contours
        /// </summary>
        public int NumberContours
        {
            get
            {
                return _mnumberContours;
            }
            set
            {
                _mnumberContours = value;
            }
        }

        /// <summary>
        /// if hidden line
        /// </summary>
        public bool IsHiddenLine
        {
            get
            {
                return _misHiddenLine;
            }
            set
            {
                _misHiddenLine = value;
            }
        }

        public int[,] CMap
        {
            get
            {
                return cmap;
            }
            set
            {
                cmap = value;
            }
        }


        #region Serialization
        /// <summary>
        /// 序列化恢复
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected DrawChart(SerializationInfo info, StreamingContext context)
        {
            // Only these three flags are restored, so after this constructor the rectangle is
            // empty and data and cmap are null.
            _misColorMap = info.GetBoolean("isColorMap");
            _misHiddenLine = info.GetBoolean("isHiddenLine");
            _mnumberContours = info.GetInt32("numberContours");
        }

        /// <summary>
        /// 序列化mechanism
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Key names must match those read in the serialization constructor.
            info.AddValue("isColorMap", _misColorMap);
            info.AddValue("isHiddenLine", _misHiddenLine);
            info.AddValue("numberContours", _mnumberContours);
        }

        #endregion Serialization

        /// <summary>
        /// 绘制3D颜色图；
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ds"></param>
        /// <param name="cs"></param>
        /// <param name="cs2d"></param>
        /// 
        public void AddChart(System.Drawing.Graphics g, DataSeries ds, ChartStyle cs, ChartStyle2D cs2d)
        {
            Pen pen = new Pen(ds.LineStyle.LineColor, ds.LineStyle.Thickness);
            pen.DashStyle = ds.LineStyle.Pattern;
            SolidBrush sb = new SolidBrush(Color.White);

            Matrix3 viewMatrix = Matrix3.AzimuthElevation(cs.Elevation, cs.Azimuth);

            PointF[] pts = new PointF[4];
            Point3[,] data = ds.PointArray;
            Point3[,] tmp = new Point3[data.GetLength(0), data.GetLength(1)];
            // Point3 is a class, so this loop overwrites the points inside ds.PointArray itself
            // with pixel X/Y; Z keeps the data value that AddColor reads.
            for (int i = 0; i < data.GetLength(0); i++)
            {
                for (int j = 0; j < data.GetLength(1); j++)
                {
                    tmp[i, j] = new Point3(data[i, j].X, data[i, j].Y, data[i, j].Z, 1.0f);

                    // Type 1 makes Transform normalize against the ChromatogramData range and grid
                    // counts instead of the axis limits.
                    data[i, j].Transform(viewMatrix, rectangle, cs, 1, this.data);

                }
            }

            // 绘制3D彩图；
            for (int i = 0; i < data.GetLength(0) - 1; i++)
            {
                for (int j = 0; j < data.GetLength(1) - 1; j++)
                {
                    // For azimuths in [-180, 0) rows are filled last to first, and later fills
                    // paint over earlier ones; with 5 rows, i = 0 paints row 3 and i = 3 paints
                    // row 0.
                    int ti = i;
                    if (cs.Azimuth >= -180f && cs.Azimuth < 0)
                    {
                        ti = data.GetLength(0) - 2 - i;
                    }
                    // Corners go around the cell in order so the quadrilateral does not cross
                    // itself.
                    pts[0] = new PointF(data[ti, j].X, data[ti, j].Y);
                    pts[1] = new PointF(data[ti, j + 1].X, data[ti, j + 1].Y);
                    pts[2] = new PointF(data[ti + 1, j + 1].X, data[ti + 1, j + 1].Y);
                    pts[3] = new PointF(data[ti + 1, j].X, data[ti + 1, j].Y);
                    // A new brush is needed per cell, so the previous one is disposed first.
                    sb.Dispose();
                    // The whole cell takes the colour of its (ti, j) corner only.
                    sb = new SolidBrush(AddColor(data[ti, j], this.data.fMin, this.data.fMax));
                    g.FillPolygon(sb, pts);
                }
            }
            sb.Dispose();
            pen.Dispose();
        }



        ///功能：按坐标轴颜色设定填充区域的颜色
        /// <summary>
        /// 
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="zmin"></param>
        /// <param name="zmax"></param>
        /// <returns></returns>
        private Color AddColor(Point3 pt, float zmin, float zmax)
        {

            int len = CMap.GetLength(0);
            // Maps zmin to 1 and zmax to len; e.g. len 64, zmin 0, zmax 100, Z 25 gives (1600 +
            // 75) / 100 = 16.75, rounded to 17. With a flat range, zmax is the divisor, and Z
            // equal to zmax gives len.
            int index = zmin == zmax ? (int)Math.Round((double)((len * pt.Z + (zmax - pt.Z)) / zmax)) : (int)Math.Round((double)((len * (pt.Z - zmin) + (zmax - pt.Z)) / (zmax - zmin)));
            if (index > len)
            {
                index = len;
            }
            if (!this.data.IsHollowing)
            {
                // The table row is index - 1, so index is kept at least 1.
                if (index < 1)
                {
                    index = 1;
                }
             
                return Color.FromArgb(CMap[index - 1, 0], CMap[index - 1, 1], CMap[index - 1, 2], CMap[index - 1, 3]);

            }


            // The same mapping applied to the sample thickness gives the step at which hollowing
            // starts.
            int thicknessIndex = zmin == zmax ? (int)Math.Round((double)((len * App.AppFile.analyResult.SampleParaThickness + (zmax - App.AppFile.analyResult.SampleParaThickness)) / zmax)) : (int)Math.Round((double)((len * (App.AppFile.analyResult.SampleParaThickness - zmin) + (zmax - App.AppFile.analyResult.SampleParaThickness)) / (zmax - zmin)));
            // Cells whose step is below the thickness step keep their map colour.
            if (index < thicknessIndex)
            {
                return Color.FromArgb(CMap[index - 1, 0], CMap[index - 1, 1], CMap[index - 1, 2], CMap[index - 1, 3]);

            }
            // An ARGB value of 0 has alpha 0, so FillPolygon leaves the cell visibly unpainted.
            return Color.FromArgb(0);
        }

    }



    /// <summary>
    /// Point3d
    /// </summary>
    public class Point3
    {
        /// <summary>
        /// x
        /// </summary>
        public float X;
        /// <summary>
        /// y
        /// </summary>
        public float Y;
        /// <summary>
        /// z
        /// </summary>
        public float Z;
        /// <summary>
        /// w
        /// </summary>
        public float W = 1.0f;

        public Point3()
        {

        }

        public Point3(float x, float y, float z, float w)
        {

            X = x;
            Y = y;
            Z = z;
            W = w;

        }

        /// <summary>
        /// Multiplies the full homogeneous vector and overwrites all four components, W included.
        /// </summary>
        public void Transform(Matrix3 m)
        {
            float[] arr = m.VectorMultiply(new float[] { X, Y, Z, W });
            X = arr[0];
            Y = arr[1];
            Z = arr[2];
            W = arr[3];
        }

        /// <summary>
        /// 裁剪变换到[-1,1]
        /// </summary>
        /// <param name="m"></param>
        /// <param name="rectangle"></param>
        /// <param name="cs"></param>
        public void Transform(Matrix3 m, Rectangle rectangle, ChartStyle cs, int type = 0, OBDATEC.Draw.ChromatogramData data = null)
        {
            //裁剪变换
            float xx = (X - cs.XMin) / (cs.XMax - cs.XMin) - 0.5f;
            // xx and yy map the axis limits to -0.5..0.5, e.g. X 75 with XMin 0 and XMax 100 gives
            // 0.25; Z stays 0 on a zero range, while the X and Y ranges must be nonzero.
            float yy = (Y - cs.YMin) / (cs.YMax - cs.YMin) - 0.5f;
            float zz = 0;

            if (cs.ZMax - cs.ZMin != 0)
            {
                zz = (Z - cs.ZMin) / (cs.ZMax - cs.ZMin) - 0.5f;
            }

            // X and Y are divided by the m_iXNum and m_iYNum entries at m_iType, and Z is
            // normalized over fMin..fMax, staying 0 on flat data.
            if (type == 1)
            {

                float dt = data.fMax - data.fMin == 0 ? 1 : data.fMax - data.fMin;
                xx = X / data.m_iXNum[data.m_iType] - 0.5f;
                yy = Y / data.m_iYNum[data.m_iType] - 0.5f;
                zz = 0;
                if (data.fMax - data.fMin != 0)
                {
                    zz = (Z - data.fMin) / dt - 0.5f;
                }

            }

            //4b 透视投影变换
            float[] arr = m.VectorMultiply(new float[] { xx, yy, zz, W });
            // Only X and Y are taken from the product; Z and W keep their values from before
            // projection.
            X = arr[0];
            Y = arr[1];

            //裁剪变换
            float a = 1.05f;
            // a and b scale X, c and d scale Y; with the defaults, X from -1 to 1 lands between
            // 0.025 and 1.025 of the width.
            float b = 1f;
            float c = 1.05f;
            float d = 0.90f;
            // Without a title, Y uses c 0.95 and d 1, moving the plot upward.
            if (cs.Title == "No Title")
            {
                c = 0.95f;
                d = 1.00f;
            }

            // With a colour bar, X = 1 lands at 0.925 of the width, leaving room on the right.
            if (cs.IsColorBar)
            {
                a = 0.95f;
                b = 0.90f;
            }

            X = (a + b * X) * rectangle.Width / 2;
            // Y is negated because screen y grows downward; with the defaults, Y = 1 gives 0.075
            // and Y = -1 gives 0.975 of the height.
            Y = (c - d * Y) * rectangle.Height / 2;

        }
    }

    /// <summary>
    /// point4
    /// </summary>
    /// 
    public class Point4
    {
        public float _mV;
        public Point3 _mpoint3 = new Point3();

        public Point4()
        {

        }

        public Point4(Point3 pt3, float v)
        {
            // The Point3 is stored by reference, so later changes to it show through this Point4.
            _mpoint3 = pt3;
            _mV = v;
        }
        
    }


}
