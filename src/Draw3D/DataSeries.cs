/*
 * Holds the line style and surface points of the 3D chart and fills them from the current
 * thickness grid: GetData sets the ChartStyle axis ranges and samples m_PThicknessData into
 * DataSeries.PointArray.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using OBDATEC.Draw3D;

namespace OBDATEC.Draw
{
    /// <summary>
    /// 线型
    /// </summary>
    public class ChartLineStyle
    {
        public Color LineColor = Color.Black;
        public float Thickness = 1f;
        public DashStyle Pattern = DashStyle.Solid;
    }

    /// <summary>
    /// 3D曲面数据：PointArray[i,j] 的X、Y为网格序号，Z为厚度
    /// </summary>
    public class DataSeries
    {
        public ChartLineStyle LineStyle = new ChartLineStyle();
        public Point3[,] PointArray;
    }

    /// <summary>
    /// 3D图数据准备
    /// </summary>
    public class ChartFunctions
    {
        /// <summary>
        /// 每个方向最多取的网格数，超出时按等间隔抽取(曲面每格一个多边形)
        /// </summary>
        private const int MaxCells = 100;

        /// <summary>
        /// 由当前平面数据(m_PThicknessData)填充 ds.PointArray，并设定坐标轴范围：
        /// X、Y为网格序号 0..m_iXNum/m_iYNum(与 Point3.Transform 的 type 1 一致)，Z为 fMin..fMax。
        /// </summary>
        public void GetData(ChromatogramData data, DataSeries ds, ChartStyle cs)
        {
            int nx = data.m_iXNum[data.m_iType];
            int ny = data.m_iYNum[data.m_iType];
            cs.XMin = 0;
            cs.XMax = nx;
            cs.YMin = 0;
            cs.YMax = ny;
            cs.ZMin = data.fMin;
            cs.ZMax = data.fMax;

            // step thins the grid to about MaxCells samples per axis, and the last index is
            // clamped to nx-1 or ny-1 so the edge is kept. Example nx = 250: step 3, cx = 251/3 +
            // 1 = 84, columns 0, 3, …, 246, 249.
            int step = Math.Max(1, (Math.Max(nx, ny) + MaxCells - 1) / MaxCells);
            int cx = (nx - 2 + step) / step + 1;
            int cy = (ny - 2 + step) / step + 1;
            ds.PointArray = new Point3[cx, cy];
            for (int i = 0; i < cx; i++)
            {
                int x = Math.Min(i * step, nx - 1);
                for (int j = 0; j < cy; j++)
                {
                    int y = Math.Min(j * step, ny - 1);
                    ds.PointArray[i, j] = new Point3(x, y, data.m_PThicknessData[x][y], 1);
                }
            }
        }
    }
}
