/*
 * Draws the axis box of a 3D surface chart with GDI+. Elevation and Azimuth give a rotation
 * matrix, and every corner and tick is projected through Point3.Transform with the target
 * rectangle and this style. Grid, frame, tick labels and title are drawn in that order. Axis
 * ranges come from the public X/Y/Z fields, which ChartFunctions.GetData sets from the data, so
 * GetData runs before AddChartStyle. X and Y tick counts follow the data's line and point counts;
 * Z ticks use a 1-2-5 step. ChartStyle2D only stores a rectangle.
 */
using System;
using System.Drawing;
using OBDATEC.Draw3D;

namespace OBDATEC.Draw
{
    /// <summary>
    /// 3D图的坐标框：坐标轴、网格、刻度与标题，按仰角、方位角旋转
    /// </summary>
    public class ChartStyle
    {
        private Rectangle rectangle;
        private ChromatogramData data;

        public ChartLineStyle GridStyle = new ChartLineStyle();
        public string Title = "No Title";
        public float Elevation = 30;
        public float Azimuth = -37.5f;
        public float XMin = 0, XMax = 1;
        public float YMin = 0, YMax = 1;
        public float ZMin = 0, ZMax = 1;
        /// <summary>
        /// 右侧是否留出色标位置(Point3.Transform 据此缩小绘图区)
        /// </summary>
        public bool IsColorBar = false;

        public ChartStyle(Rectangle rect, ChromatogramData _data)
        {
            rectangle = rect;
            data = _data;
        }

        /// <summary>
        /// 绘制坐标框：底面与两个远侧面的边框和网格，X(测线)、Y(测点)、Z(厚度)刻度，标题
        /// </summary>
        public void AddChartStyle(Graphics g)
        {
            Matrix3 m = Matrix3.AzimuthElevation(Elevation, Azimuth);
            Pen axisPen = new Pen(Color.Black, 1f);
            Pen gridPen = new Pen(GridStyle.LineColor, GridStyle.Thickness);
            gridPen.DashStyle = GridStyle.Pattern;
            Font font = new Font("微软雅黑", 9);
            SolidBrush brush = new SolidBrush(Color.Black);

            // 深度(矩阵第2行)小的一侧离观察者远，网格画在远侧面上
            float xFar = m.M[2, 0] > 0 ? XMin : XMax;
            // Example with the defaults (elevation 30, azimuth -37.5): M[2,0] = cos30·sin(-37.5) <
            // 0 and M[2,1] = -cos30·cos(-37.5) < 0, so the grids go on the x = XMax and y = YMax
            // walls.
            float xNear = m.M[2, 0] > 0 ? XMax : XMin;
            float yFar = m.M[2, 1] > 0 ? YMin : YMax;
            float yNear = m.M[2, 1] > 0 ? YMax : YMin;

            float[] xTicks = GridTicks(data.Lines, XMax);
            float[] yTicks = GridTicks(data.Points, YMax);
            float[] zTicks = ValueTicks(ZMin, ZMax);

            // 网格
            foreach (float x in xTicks)
            {
                Line(g, gridPen, m, x, YMin, ZMin, x, YMax, ZMin);
                Line(g, gridPen, m, x, yFar, ZMin, x, yFar, ZMax);
            }
            foreach (float y in yTicks)
            {
                Line(g, gridPen, m, XMin, y, ZMin, XMax, y, ZMin);
                Line(g, gridPen, m, xFar, y, ZMin, xFar, y, ZMax);
            }
            foreach (float z in zTicks)
            {
                Line(g, gridPen, m, XMin, yFar, z, XMax, yFar, z);
                Line(g, gridPen, m, xFar, YMin, z, xFar, YMax, z);
            }

            // 坐标框：底面四边、远侧两面的竖边与顶边
            Line(g, axisPen, m, XMin, YMin, ZMin, XMax, YMin, ZMin);
            Line(g, axisPen, m, XMin, YMax, ZMin, XMax, YMax, ZMin);
            Line(g, axisPen, m, XMin, YMin, ZMin, XMin, YMax, ZMin);
            Line(g, axisPen, m, XMax, YMin, ZMin, XMax, YMax, ZMin);
            Line(g, axisPen, m, xFar, yFar, ZMin, xFar, yFar, ZMax);
            Line(g, axisPen, m, xNear, yFar, ZMin, xNear, yFar, ZMax);
            Line(g, axisPen, m, xFar, yNear, ZMin, xFar, yNear, ZMax);
            Line(g, axisPen, m, XMin, yFar, ZMax, XMax, yFar, ZMax);
            Line(g, axisPen, m, xFar, YMin, ZMax, xFar, YMax, ZMax);

            // 刻度：X、Y标在底面近侧边上，Z标在远侧面的近侧竖边上
            int xStep = LabelStep(data.Lines);
            for (int k = 0; k < xTicks.Length; k += xStep)
            {
                // Labels count lines from 1, not grid positions.
                Label(g, font, brush, m, xTicks[k], yNear, ZMin, (k + 1).ToString());
            }
            int yStep = LabelStep(data.Points);
            for (int k = 0; k < yTicks.Length; k += yStep)
            {
                Label(g, font, brush, m, xNear, yTicks[k], ZMin, (k + 1).ToString());
            }
            foreach (float z in zTicks)
            {
                Label(g, font, brush, m, xFar, yNear, z, z.ToString("0.##"));
            }

            // The title "No Title" marks an absent title and suppresses drawing it.
            if (Title != "No Title")
            {
                SizeF size = g.MeasureString(Title, font);
                g.DrawString(Title, font, brush, rectangle.Left + (rectangle.Width - size.Width) / 2, rectangle.Top + 2);
            }
        }

        /// <summary>
        /// 第k条测线(测点)所在的网格序号：插值网格 0..count-1 均匀覆盖第1..n条
        /// </summary>
        private static float[] GridTicks(int n, float count)
        {
            if (n < 2)
            {
                return new float[] { 0 };
            }
            float[] ticks = new float[n];
            for (int k = 0; k < n; k++)
            {
                // Spreads n lines over grid positions 0..count-1. Example n = 5, count (XMax) =
                // 101: ticks 0, 25, 50, 75, 100. Fewer than two lines give a single tick at 0.
                ticks[k] = k * (count - 1) / (n - 1);
            }
            return ticks;
        }

        /// <summary>
        /// 约10个以内的标注
        /// </summary>
        private static int LabelStep(int n)
        {
            // Ceiling of n/10: 25 lines give 3, which labels ticks 0, 3, …, 24 (9 labels).
            return Math.Max(1, (n + 9) / 10);
        }

        /// <summary>
        /// 厚度刻度：步长取1、2、5乘10的幂，约5格
        /// </summary>
        private static float[] ValueTicks(float min, float max)
        {
            if (max <= min)
            {
                return new float[] { min };
            }
            double raw = (max - min) / 5.0;
            double pow = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            // Picks 1, 2, 5 or 10 times the power of ten at or below raw. Example 0..37: raw 7.4,
            // pow 1, ratio 7.4 < 7.5 → step 5; first is 0 and count is floor(7.4 + 1e-6) + 1 = 8
            // ticks, 0 to 35. The 1e-6 keeps max itself when rounding leaves the quotient just
            // under a whole number.
            double step = raw / pow < 1.5 ? pow : (raw / pow < 3.5 ? 2 * pow : (raw / pow < 7.5 ? 5 * pow : 10 * pow));
            double first = Math.Ceiling(min / step) * step;
            int count = (int)Math.Floor((max - first) / step + 1e-6) + 1;
            float[] ticks = new float[count];
            for (int i = 0; i < count; i++)
            {
                ticks[i] = (float)(first + i * step);
            }
            return ticks;
        }

        private PointF Project(Matrix3 m, float x, float y, float z)
        {
            Point3 pt = new Point3(x, y, z, 1);
            pt.Transform(m, rectangle, this);
            return new PointF(pt.X, pt.Y);
        }

        private void Line(Graphics g, Pen pen, Matrix3 m, float x1, float y1, float z1, float x2, float y2, float z2)
        {
            g.DrawLine(pen, Project(m, x1, y1, z1), Project(m, x2, y2, z2));
        }

        /// <summary>
        /// 标注放在坐标点外侧(远离绘图区中心的方向)
        /// </summary>
        private void Label(Graphics g, Font font, Brush brush, Matrix3 m, float x, float y, float z, string text)
        {
            PointF pt = Project(m, x, y, z);
            // Centre of the box at the label's own height. The label is pushed outward along the
            // line from that centre by 0.8 of its text size, and is centred on the point when the
            // two coincide.
            PointF center = Project(m, (XMin + XMax) / 2, (YMin + YMax) / 2, z);
            SizeF size = g.MeasureString(text, font);
            float dx = pt.X - center.X;
            float dy = pt.Y - center.Y;
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            if (len > 0)
            {
                dx = dx / len * size.Width * 0.8f;
                dy = dy / len * size.Height * 0.8f;
            }
            g.DrawString(text, font, brush, pt.X + dx - size.Width / 2, pt.Y + dy - size.Height / 2);
        }
    }

    /// <summary>
    /// 2D图区
    /// </summary>
    public class ChartStyle2D
    {
        private Rectangle rectangle;

        public ChartStyle2D(Rectangle rect)
        {
            rectangle = rect;
        }
    }
}
