/*
 * Turns a grid of measured values into a smoothed colour-map grid at up to four resolutions, and
 * tracks the value range that the colour scale uses. SetAnalyModel builds a Lines×Points thickness
 * grid from the scan file. SetGroutingModel builds one resampled spectrum for each recorded point
 * of a line or column. Both then call SetDefault, then a Set…ChromatogramData method that stores
 * the raw grid with its per-axis sizes and coordinates, then SetType(1). SpineChormatogramData
 * builds level n by spline-interpolating level n−1 along y and then along x, caching each level,
 * so level n can only be built once level n−1 exists. SetThicknessData copies the chosen level
 * into m_PThicknessData and sets fMin and fMax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBDATEC.Info;

namespace OBDATEC.Draw
{
    /// <summary>
    /// 计算三维数据及冲击回波波谱图数据
    /// </summary>
    public class ChromatogramData
    {
        public double _FactualHeight;
        public double _FactualWidth;
        //数据类型
        public int m_iType;

        //x轴方向数据数量为第一个元素，填充数据为后续元素
        public int[] m_iXNum;
        //y轴方向数据数量为第一个元素，填充数据为后续元素
        public int[] m_iYNum;
        //原始数据填充（柱状）
        private float[][] m_pfRowData;
        //原始数据填充处理（平面）
        private float[][] m_pfChromatogramDataTypeOne;
        //原始数据进一步处理（平面）
        private float[][] m_pfChromatogramDataTypeTwo;
        //原始数据进一步处理（平面）
        private float[][] m_pfChromatogramDataTypeThree;
        //原始数据进一步处理（平面）
        private float[][] m_pfChromatogramDataTypeFour;

        //trace线 根据数据分布x轴方向坐标值
        public float[] m_pfXSpineBase_XDir;
        //trace线 根据数据分布y轴方向坐标值
        private float[] m_pfXSpineBase_YDir;
        /// <summary>
        /// Colour-scale bounds, set by SetThicknessData from the grid of the current level.
        /// </summary>
        public float fMax = 0;
        public float fMin = 0;

        ////x轴方向距离
        private int m_iXDistance;
        ////y轴方向距离
        private int m_iYDistance;

        /// <summary>
        /// Holds the current level's grid as it is shown. In line view each spectrum is normalised
        /// and raised to the fourth power here, while the cached level keeps the interpolated
        /// values.
        /// </summary>
        public float[][] m_PThicknessData;

        /// <summary>
        /// Scan grid size, set by SetAnalyModel. CheckOK tests both values when drawLineView is
        /// false.
        /// </summary>
        public int Lines
        {
            get;
            set;
        }
        public int Points
        {
            get;
            set;
        }

        /// <summary>
        /// 根据type设置不同平面图显示方式
        /// </summary>
        /// <param name="type">数据类型</param>
        public void SetType(int type)
        {
            // Builds level type if it is missing, then copies it into m_PThicknessData. For type n
            // the levels below n must already exist, so step up through 1, 2, 3 in order.
            m_iType = type;
            SpineChormatogramData();
            SetThicknessData();
        }

        /// <summary>
        /// 所有内容初始化
        /// </summary>
        public void SetDefault()
        {
            // SetDefault must run before any Set…ChromatogramData call, because ReleaseAllData
            // indexes m_iXNum and m_iYNum.
            m_iType = 1;
            m_iXNum = new int[5];
            m_iYNum = new int[5];
            for (int i = 0; i < 5; i++)
            {
                m_iXNum[i] = 0;
                m_iYNum[i] = 0;
            }

            m_pfChromatogramDataTypeOne = null;
            m_pfChromatogramDataTypeTwo = null;
            m_pfChromatogramDataTypeThree = null;
            m_pfChromatogramDataTypeFour = null;

            m_pfRowData = null;

            m_pfXSpineBase_XDir = null;
            m_pfXSpineBase_YDir = null;
        }

        /// <summary>
        /// 根据统计数据 通过坐标点绘制成图形
        /// </summary>
        /// <param name="data">根据坐标点获得的数据集</param>
        /// <param name="xNum">x轴方向数据量</param>
        /// <param name="yNum">y轴方向数据量</param>
        /// <param name="xDistance">x轴方向坐标点间隔</param>
        /// <param name="yDistance">y轴方向坐标点间隔</param>
        public void SetChromatogramData(float[][] data, int xNum, int yNum, int xDistance, int yDistance)
        {
            // Discards all cached levels and coordinates and sets m_iType back to 1 before the new
            // data is stored.
            ReleaseAllData();

            // Level 1 aims at about 400 by 300 cells, rounded down to a multiple of the raw count.
            // For 7 raw x values, 400 % 7 = 1, so m_iXNum[1] = 399. For 20 raw y values, 300 % 20
            // = 0, so m_iYNum[1] = 300. A raw count above 400 gives 400 % n = 400 and a level size
            // of 0. A count of 0 throws DivideByZeroException.
            int wxNum = 400;
            int wyNum = 300;

            int wx = wxNum % xNum;
            if (wx != 0)
            {
                m_iXNum[1] = wxNum - wx;
            }
            else
            {
                m_iXNum[1] = wxNum;
            }

            wx = wyNum % yNum;
            if (wx != 0)
            {
                m_iYNum[1] = wyNum - wx;
            }
            else
            {
                m_iYNum[1] = wyNum;
            }


            // Values are copied into new rows, so later changes to the caller's array do not reach
            // the map. data must hold at least xNum rows of yNum values each.
            m_pfRowData = new float[xNum][];
            for (int i = 0; i < xNum; i++)
            {
                m_pfRowData[i] = new float[yNum];
            }

            for (int i = 0; i < xNum; i++)
            {
                for (int j = 0; j < yNum; j++)
                {
                    m_pfRowData[i][j] = data[i][j];
                }
            }

            m_iXNum[0] = xNum;
            m_iYNum[0] = yNum;

            // Each further level doubles the one before it: for x that gives 399, 798, 1596 and
            // 3192.
            for (int i = 2; i < 5; i++)
            {
                m_iYNum[i] = m_iYNum[i - 1] * 2;
                m_iXNum[i] = m_iXNum[i - 1] * 2;
            }

            m_iXDistance = xDistance;
            m_iYDistance = yDistance;

            m_pfXSpineBase_XDir = new float[xNum];
            m_pfXSpineBase_YDir = new float[yNum];


            // Raw sample k (0-based) sits at distance × (k+1), so with xDistance 10 the x
            // coordinates are 10, 20, …, 10·xNum. These arrays are the spline knots for level 1.
            for (int i = 1; i <= xNum; i++)
            {
                m_pfXSpineBase_XDir[i - 1] = xDistance * i;
            }

            for (int i = 1; i <= yNum; i++)
            {
                m_pfXSpineBase_YDir[i - 1] = yDistance * i;
            }

            SpineChormatogramData();
        }

        /// <summary>
        /// Record the inputs of the last line-view build; only SetLineChromatogramData sets them.
        /// </summary>
        public int GroutingYNum;
        public float GroutingYDistance;

        public float[] GroutingXData;
        public void SetLineChromatogramData(float[] fXData, int yNum, int yDistance,List<float[]> fSpectrumList)
        {
            ReleaseAllData();
            int wxNum = 400;
            int wyNum = 300;

            int wx;
            // With more than 400 spectrum points px is 0, and level 1 keeps the raw x count
            // instead of rounding down to 0.
            int px = wxNum / fXData.Length;
            if (px <= 0)
                m_iXNum[1] = fXData.Length;
            else
            {
                wx = wxNum % fXData.Length;
                if (wx != 0)
                {
                    m_iXNum[1] = wxNum - wx;
                }
                else
                {
                    m_iXNum[1] = wxNum;
                }
            }

            wx = wyNum % yNum;
            if (wx != 0)
            {
                m_iYNum[1] = wyNum - wx;
            }
            else
            {
                m_iYNum[1] = wyNum;
            }
            m_pfRowData = new float[fXData.Length][];
            for (int i = 0; i < fXData.Length; i++)
            {
                m_pfRowData[i] = new float[yNum];
            }

            // Each fSpectrumList entry is one spectrum along x and is stored as column i. Rows
            // index x and columns index the point, as in SetChromatogramData.
            for (int i = 0; i < yNum; i++)
            {
                float[] dp = fSpectrumList[i];
                for (int j = 0; j < fXData.Length; j++)
                {
                    m_pfRowData[j][i] = dp[j];  //行线射线图上的数据点
                }
            }

            m_iXNum[0] = fXData.Length;
            m_iYNum[0] = yNum;

            // Here y doubles at each level, while every x level from 2 to 4 is set to twice
            // m_iXNum[1].
            for (int i = 2; i < 5; i++)
            {
                m_iYNum[i] = m_iYNum[i - 1] * 2;
                m_iXNum[i] = m_iXNum[1] * 2;
            }

            // The spectrum axis array itself becomes the x knots, held by reference. Its values
            // are the coordinates, not multiples of a distance.
            m_pfXSpineBase_XDir = fXData;  //频谱X轴
            m_pfXSpineBase_YDir = new float[yNum];
            for (int i = 1; i <= yNum; i++)
            {
                m_pfXSpineBase_YDir[i - 1] = yDistance * i;     //line数
            }

            GroutingYNum = yNum;
            GroutingYDistance = yDistance;
            GroutingXData = fXData;
            SpineChormatogramData();
        }

        /// <summary>
        /// 光谱图样条插值
        /// </summary>
        public void SpineChormatogramData()
        {
            if (m_pfRowData == null)
            {
                return;
            }
            // A level already built for the current m_iType is kept, so repeated SetType calls
            // reuse it.
            if (m_iType == 1 && m_pfChromatogramDataTypeOne != null)
            {
                return;
            }
            if (m_iType == 2 && m_pfChromatogramDataTypeTwo != null)
            {
                return;
            }

            if (m_iType == 3 && m_pfChromatogramDataTypeThree != null)
            {
                return;
            }

            if (m_iType == 4 && m_pfChromatogramDataTypeFour != null)
            {
                return;
            }

            float[][] data = null;
            float[][] tData = null;
            // Level n is interpolated from level n−1, and level 1 from the raw grid. If that
            // source level is null, or m_iType is outside 1 to 4, tData stays null and no level is
            // produced. For example, SetType(3) before level 2 was built does nothing.
            if (m_iType == 1 && m_pfChromatogramDataTypeOne == null)
            {
                tData = m_pfRowData;
            }
            else if (m_iType == 2 && m_pfChromatogramDataTypeTwo == null)
            {
                tData = m_pfChromatogramDataTypeOne;
            }
            else if (m_iType == 3 && m_pfChromatogramDataTypeThree == null)
            {
                tData = m_pfChromatogramDataTypeTwo;
            }
            else if (m_iType == 4 && m_pfChromatogramDataTypeFour == null)
            {
                tData = m_pfChromatogramDataTypeThree;
            }

            if (tData == null)
            {
                return;
            }
            data = new float[m_iXNum[m_iType]][];
            for (int i = 0; i < m_iXNum[m_iType]; i++)
            {
                data[i] = new float[m_iYNum[m_iType]];
            }

            float[] xData = null;
            float[] yData = null;
            // First pass: each source row, one for each source x, is splined along y over the
            // source y count and resampled to the target y count. The result replaces data[i].
            // Rows from the source x count up to the target x count keep their empty arrays until
            // the second pass fills them.
            for (int i = 0; i < m_iXNum[m_iType - 1]; i++)
            {
                // The spline is given the GivenSecondOrder boundary condition with both end values
                // 0.
                Spline fSpineBase_YDir = new Spline(m_pfXSpineBase_YDir, tData[i], m_iYNum[m_iType - 1], Spline.BoundaryCondition.GivenSecondOrder, 0, 0);

                xData = new float[m_iYNum[m_iType]];
                yData = new float[m_iYNum[m_iType]];
                fSpineBase_YDir.AutoInterp(m_iYNum[m_iType],ref xData,ref yData);
                data[i] = yData;

                // The y knots are replaced only after the last row's spline is built, so every row
                // is splined over the same old knots. The positions returned for that last row
                // become the y coordinates for the next level.
                if (i == m_iXNum[m_iType - 1] - 1)
                {
                    m_pfXSpineBase_YDir = xData;
                }
                else
                {
                    xData = null;
                }
            }

            float[] xDataTow = null;
            // Second pass: for each target y column, the values of the source-x rows are gathered
            // into yDataTow. They are splined along x over m_pfXSpineBase_XDir and resampled to
            // the target x count, then written back across all target rows.
            float[] yDataTow = new float[m_iXNum[m_iType - 1]];
            for (int i = 0; i < m_iYNum[m_iType]; i++)
            {
                for (int j = 0; j < m_iXNum[m_iType - 1]; j++)
                {
                    yDataTow[j] = data[j][i];
                }
                Spline fSpineBase_XDir = new Spline(m_pfXSpineBase_XDir, yDataTow, m_iXNum[m_iType - 1], Spline.BoundaryCondition.GivenSecondOrder, 0, 0);

                xDataTow = new float[m_iXNum[m_iType]];
                yData = new float[m_iXNum[m_iType]];
                fSpineBase_XDir.AutoInterp(m_iXNum[m_iType],ref xDataTow,ref yData);

                // As in the first pass, the x knots are swapped for the resampled positions only
                // after the final column.
                if (i == m_iYNum[m_iType] - 1)
                {
                    m_pfXSpineBase_XDir = xDataTow;
                }
                else
                {
                    xDataTow = null;
                }

                for (int j = 0; j < m_iXNum[m_iType]; j++)
                {
                    data[j][i] = yData[j];
                }

                if (yData != null)
                {
                    yData = null;
                }

                if (fSpineBase_XDir != null)
                {
                    fSpineBase_XDir = null;
                }
            }

            if (yDataTow != null)
            {
                yDataTow = null;
            }

            // The finished grid is cached by level. SetDefault and ReleaseAllData clear these
            // caches.
            if (m_iType == 1)
            {
                m_pfChromatogramDataTypeOne = data;
            }
            else if (m_iType == 2)
            {
                m_pfChromatogramDataTypeTwo = data;
            }
            else if (m_iType == 3)
            {
                m_pfChromatogramDataTypeThree = data;
            }
            else if (m_iType == 4)
            {
                m_pfChromatogramDataTypeFour = data;
            }
        }

        /// <summary>
        /// 释放原始数据
        /// </summary>
        private void ReleaseAllData()
        {
            if (m_pfRowData != null)
            {
                // The row loops read the stored counts in m_iXNum, so they run before the counts
                // are zeroed below.
                for (int i = 0; i < m_iXNum[0]; i++)
                {
                    m_pfRowData[i] = null;
                }
                m_pfRowData = null;
            }
            if (m_pfChromatogramDataTypeOne != null)
            {
                for (int i = 0; i < m_iXNum[1]; i++)
                {
                    m_pfChromatogramDataTypeOne[i] = null;
                }
                m_pfChromatogramDataTypeOne = null;
            }
            if (m_pfChromatogramDataTypeTwo != null)
            {
                for (int i = 0; i < m_iXNum[2]; i++)
                {
                    m_pfChromatogramDataTypeTwo[i] = null;
                }
                m_pfChromatogramDataTypeTwo = null;
            }
            if (m_pfChromatogramDataTypeThree != null)
            {
                for (int i = 0; i < m_iXNum[3]; i++)
                {
                    m_pfChromatogramDataTypeThree[i] = null;
                }
                m_pfChromatogramDataTypeThree = null;
            }
            if (m_pfChromatogramDataTypeFour != null)
            {
                for (int i = 0; i < m_iXNum[4]; i++)
                {
                    m_pfChromatogramDataTypeFour[i] = null;
                }
                m_pfChromatogramDataTypeFour = null;
            }

            for (int i = 0; i < 5; i++)
            {
                m_iXNum[i] = 0;
                m_iYNum[i] = 0;
            }

            if (m_pfXSpineBase_XDir != null)
            {
                m_pfXSpineBase_XDir = null;
            }

            if (m_pfXSpineBase_YDir != null)
            {
                m_pfXSpineBase_YDir = null;
            }

            // Resets the level to 1, so the SpineChormatogramData call that ends each
            // Set…ChromatogramData builds level 1.
            m_iType = 1;
        }

        /// <summary>
        /// 检测绘制平面图的所有扫描数据是否完成
        /// </summary>
        /// <returns>true 完成 false 未完成</returns>
        public bool CheckOK()
        {
            // Grid view is ready once Lines and Points are positive, and SetAnalyModel sets both.
            // Line view needs more than one coordinate on each axis.
            if (!drawLineView)
            {
                if (Lines <= 0 || Points <= 0)
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (m_pfXSpineBase_YDir != null && m_pfXSpineBase_YDir != null &&
                        m_pfXSpineBase_YDir.Length > 1 && m_pfXSpineBase_XDir.Length > 1)
                {
                    return true;
                }
                return false;
            }
        }

        public bool drawLineView = false;
        public bool IsHollowing = false;//是否为空壳

        private void CopyArray(float[][] ChromatogramData)
        {
            // Allocates m_PThicknessData at the current level's size and copies it value by value,
            // so the normalisation in SetThicknessData leaves the cached level untouched. The
            // source must be the built level for m_iType.
            m_PThicknessData = new float[m_iXNum[m_iType]][];
            for (int i = 0; i < m_iXNum[m_iType]; i++)
            {
                m_PThicknessData[i] = new float[m_iYNum[m_iType]];
            }

            for (int i = 0; i < m_iXNum[m_iType]; i++)
            {
                for (int j = 0; j < m_iYNum[m_iType]; j++)
                {
                    m_PThicknessData[i][j] = ChromatogramData[i][j];
                }
            }
        }
        public void SetThicknessData()
        {
            // Copies the grid for m_iType, then scans it for fMin and fMax, both seeded from cell
            // [0][0].
            if (m_iType == 1)
            {
                CopyArray(m_pfChromatogramDataTypeOne);
            }
            if (m_iType == 2)
            {
                CopyArray(m_pfChromatogramDataTypeTwo);
            }
            if (m_iType == 3)
            {
                CopyArray(m_pfChromatogramDataTypeThree);
            }
            if (m_iType == 4)
            {
                CopyArray(m_pfChromatogramDataTypeFour);
            }

            if (m_PThicknessData == null)
            {
                return;
            }

            fMax = m_PThicknessData[0][0];
            fMin = m_PThicknessData[0][0];

            // In line view each column j, one spectrum, is divided by its own peak and raised to
            // the fourth power. Values 2, 4 and 1 become 0.5, 1 and 0.25, then 0.0625, 1 and about
            // 0.0039. This sharpens peaks and puts each spectrum's peak at 1.
            if (drawLineView)
            {
                //找到每根线的最大值，用来对称
                for (int j = 0; j < m_iYNum[m_iType]; j++)
                {
                    float fmax=m_PThicknessData[0][j];
                    for (int i = 0; i < m_iXNum[m_iType]; i++)
                    {
                        if (fmax < m_PThicknessData[i][j])
                            fmax = m_PThicknessData[i][j];
                    }
                    for (int i = 0; i < m_iXNum[m_iType]; i++)
                    {
                        m_PThicknessData[i][j] = m_PThicknessData[i][j] / fmax;
                    }
                }
                for (int i = 0; i < m_iXNum[m_iType]; i++)
                {
                    for (int j = 0; j < m_iYNum[m_iType]; j++)
                    {
                        m_PThicknessData[i][j] = (float)Math.Pow(m_PThicknessData[i][j], 4);
                        if (fMax < m_PThicknessData[i][j])
                            fMax = m_PThicknessData[i][j];
                        if (fMin > m_PThicknessData[i][j])
                            fMin = m_PThicknessData[i][j];
                    }
                }
                // The scale top is fixed at 1, and the bottom is the smallest value found, floored
                // at 0.
                fMax = 1;
                float minRatio = fMin / fMax;
                fMin = minRatio<0? 0 : minRatio;
            }
            else
            {
                for (int i = 0; i < m_iXNum[m_iType]; i++)
                {
                    for (int j = 0; j < m_iYNum[m_iType]; j++)
                    {
                        if (fMax < m_PThicknessData[i][j])
                            fMax = m_PThicknessData[i][j];
                        if (fMin > m_PThicknessData[i][j])
                            fMin = m_PThicknessData[i][j];
                    }
                }
            }
        }
        /// <summary>
        /// 根据检测参数信息确定扫查面大小
        /// </summary>
        /// <param name="app">扫查文件</param>
        public void SetAnalyModel(CAppFile app)
        {
            // Grid view: one cell for each scan line and point, holding the thickness of the
            // record selected by CurIndex.
            drawLineView = false;
            float[][] data = new float[app.projectInfo.Lines][];
            for (int i = 0; i < app.projectInfo.Lines; i++)
            {
                data[i] = new float[app.projectInfo.Points];
            }
            for (int i = 0; i < app.projectInfo.Lines; i++)
            {
                for (int j = 0; j < app.projectInfo.Points; j++)
                {
                    // Points with no record, or with a thickness below 0.00001, take
                    // SampleParaThickness, so the map has no gaps.
                    if (app.operate[i, j] == null)
                    {
                        data[i][j] = app.analyResult.SampleParaThickness;
                    }
                    else
                    {
                        int index = app.operate[i, j].CurIndex;
                        if (app.operate[i, j].datas[index].Thickness < 0.00001)
                        {
                            data[i][j] = app.analyResult.SampleParaThickness;
                        }
                        else
                        {
                            data[i][j] = (float)app.operate[i, j].datas[index].Thickness;
                        }
                    }
                }
            }
            Lines = app.projectInfo.Lines;
            Points = app.projectInfo.Points;
            // SetDefault must come before SetChromatogramData, whose ReleaseAllData indexes
            // m_iXNum. SetType(1) then finds level 1 already built, copies it and computes the
            // range.
            SetDefault();
            SetChromatogramData(data, Lines, Points, app.projectInfo.LineDis, app.projectInfo.PointDis);
            SetType(1);
        }

        /// <summary>
        /// Builds the spectrum map for the line (Direction 0) or the column (Direction 1) that
        /// contains the last selected point. Points with no record are skipped, so the map holds
        /// one row per recorded point.
        /// </summary>
        public void SetGroutingModel(CAppFile app)//Line
        {
            drawLineView = true;

            // The spectrum length comes from the current record of the last selected point, so
            // that record must exist. Every other point is resampled with this same length.
            DataOperate dataOperate = app.operate[app.LastLine, app.LastPoint];
            int SpectrumLen = dataOperate.datas[dataOperate.CurIndex].ChromatogramSpectrumLen;
            // Scale constant passed to GetSpectrumDatas: bin i maps to depth 80000 / SpectrumLen ×
            // i.
            int SpectrumExpend = 80000;
            if (app.Direction == 0) //line
            {
                float[] RowData = null;
                int yDistance = app.projectInfo.PointDis;
                List<float[]> fSpectrumList = new List<float[]>();
                for (int i = 0; i < app.projectInfo.Points; i++)
                {
                    if (app.operate[app.LastLine, i] != null)
                    {
                        DataOperate pointOperate = app.operate[app.LastLine, i];
                        float[] fx = null;
                        // RowData is overwritten on each call, so the x axis passed on is the axis
                        // of the last recorded point. SetLineChromatogramData reads every spectrum
                        // up to that axis's length.
                        GetSpectrumDatas(pointOperate.datas[pointOperate.CurIndex],
                            SpectrumLen, SpectrumExpend, Convert.ToInt32(app.analyResult.DisplayMaxthickness),
                           ref RowData, ref fx,app);
                        fSpectrumList.Add(fx);
                    }
                }
                SetDefault();
                // The y count is the number of recorded points, not Points, because a missing
                // point adds no spectrum.
                SetLineChromatogramData(RowData, fSpectrumList.Count, yDistance,fSpectrumList);
                SetType(1);
            }

            if (app.Direction == 1)//column
            {
                // These preallocated arrays are replaced inside GetSpectrumDatas by arrays sized
                // to the clipped axis.
                float[] RowData = new float[SpectrumLen];
                int yDistance = app.projectInfo.LineDis;
                List<float[]> fSpectrumList = new List<float[]>();
                for (int i = 0; i < app.projectInfo.Lines; i++)
                {
                    if (app.operate[i, app.LastPoint] != null)
                    {
                        DataOperate pointOperate = app.operate[i, app.LastPoint];
                        float[] fx = new float[SpectrumLen];
                        GetSpectrumDatas(pointOperate.datas[pointOperate.CurIndex],
                            SpectrumLen, SpectrumExpend, Convert.ToInt32(app.analyResult.DisplayMaxthickness),
                           ref RowData, ref fx, app);
                        fSpectrumList.Add(fx);
                    }
                }
                SetDefault();
                SetLineChromatogramData(RowData, fSpectrumList.Count, yDistance, fSpectrumList);
                SetType(1);
            }
        }

        /// <summary>
        /// Converts one record's spectrum into an ascending thickness axis (Index) and matching
        /// normalised amplitudes (DataSep), clipped at MaxDisplayThick. Bin i gets Speed / (2 ×
        /// 80000 / SpectrumLen × i). For Speed 4000 and SpectrumLen 1024, bin 10 gives 4000 /
        /// 1562.5 = 2.56, stored on the axis as 2560. Values are sorted ascending, so high bins
        /// come first, and each is mapped back to its bin for its amplitude. The first value whose
        /// ×1000 exceeds MaxDisplayThick adds one last point at MaxDisplayThick with the previous
        /// amplitude and ends the list.
        /// </summary>
        public void GetSpectrumDatas(Data data,int SpectrumLen,int SpectrumExpend,
            int MaxDisplayThick,ref float[] Index, ref float[] DataSep,CAppFile app)
        {
            float MAX = data.SpectrumMaxY;
            float[] vy = new float[SpectrumLen];
            float[] DataVy = new float[SpectrumLen];
            float[] DataY = new float[SpectrumLen];
            vy[0] = 0;
            DataVy[0] = 0;
            DataY[0] = 0;
            // Bin 0 is skipped so its zero depth is never divided by. The loop bound is the
            // record's own ChromatogramSpectrumLen.
            for (int i = 1; i < data.ChromatogramSpectrumLen; i++)
            {
                // The division is done in float: 80000 / 1024 steps by 78.125, not 78.
                float deep = (float)SpectrumExpend / SpectrumLen * i;
                vy[i] = (float)app.analyResult.Speed / (2 * deep);
                DataVy[i] = (float)app.analyResult.Speed / (2 * deep);
                DataY[i] = data.DataChromatogramSep[i] / MAX;
            }
            // Only DataVy is sorted; vy keeps bin order, so IndexOf can find each value's bin.
            // Zeros, from bin 0 and from any unfilled bins, sort to the front and map to bin 0.
            Array.Sort(DataVy);
            List<float> DicVy = new List<float>();
            List<float> DicIndex = new List<float>();
            float LastDataY = 0;
            for (int i = 0; i < DataVy.Length; i++)  
            {
                // IndexOf returns the first matching bin, so equal values all take that bin's
                // amplitude.
                int IndexOf = vy.ToList().IndexOf(DataVy[i]);   
                if (DataVy[i] * 1000 <= MaxDisplayThick)  
                {
                    DicVy.Add(DataY[IndexOf]);
                    DicIndex.Add(DataVy[i] * 1000);
                    LastDataY = DataY[IndexOf];
                }
                else
                {
                    DicVy.Add(LastDataY);
                    DicIndex.Add(MaxDisplayThick);
                    break;
                }
            }
            // Copies the lists into new arrays, which replace the caller's references.
            Index = new float[DicIndex.Count];
            DataSep = new float[DicVy.Count];
            for (int i = 0; i < DicIndex.Count; i++)
            {
                Index[i] = DicIndex[i];
                DataSep[i] = DicVy[i];
            }
        }
    }
}
