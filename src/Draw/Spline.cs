/*
 * Builds a cubic interpolating spline through ascending sample points, then evaluates it at single
 * points, at caller-supplied points, or at evenly spaced points across the sample range. The
 * constructor records the x range and solves a tridiagonal system once for the curve coefficient
 * at each knot, using either given end slopes or given end values of that coefficient. Every
 * evaluation method reads those stored coefficients, so no interpolation happens unless
 * construction succeeded. The x array is kept by reference, so later changes by the caller affect
 * results without any recomputation.
 */
using System.Collections.Generic;

namespace OBDATEC.Draw
{
    /// <summary>
    /// 三次样条插值函数
    /// x0是已知插值离散点的横坐标数组，用户修改后，目前代码中没有重新进行排序
    /// y0是已知插值离散点的纵坐标数组
    /// num是数组的长度
    /// BC是边界条件，默认给定二阶微商
    /// leftboundary和rightboundary是左右边界条件，根据BC参数判断是一阶微商或者二阶微商
    /// </summary>
    internal class Spline
    {
        /// <summary>
        /// Knot abscissas; the binary search in SinglePointInterp assumes they are in ascending
        /// order.
        /// </summary>
        private float[] GivenX;
        private float[] GivenY;
        /// <summary>
        /// Number of knots actually used, which may be fewer than the array lengths; it stays 0
        /// when the constructor rejects its input.
        /// </summary>
        private int GivenNum;

        public enum BoundaryCondition
        {
            GivenFirstOrder = 1,
            GivenSecondOrder = 2
        }

        private BoundaryCondition Bc = BoundaryCondition.GivenFirstOrder;
        private List<double> SplineX = new List<double>();
        private List<double> SplineY = new List<double>();
        /// <summary>
        /// Read as end slopes when Bc is GivenFirstOrder, and as the end values of the knot
        /// coefficients otherwise.
        /// </summary>
        private double LeftB, RightB;       // 左右边界条件
        private double[] PartialDerivative;         // 各样条点x处的微商 Mi
        /// <summary>
        /// Bounds of the accepted x range; both stay 0 when construction is rejected.
        /// </summary>
        private double MaxX, MinX;

        /// <summary>
        /// 样条曲线的构造函数
        /// </summary>
        /// <param name="x0">已知离散点的横坐标</param>
        /// <param name="y0">已知离散点的纵坐标</param>
        /// <param name="num">已知离散点的数量</param>
        /// <param name="bc">边界条件是一阶微商还是二阶微商</param>
        /// <param name="leftBoundary">起始点的微商值</param>
        /// <param name="rightBoundary">结束点的微商值</param>
        public Spline(float[] x0, float[] y0, int num, BoundaryCondition bc = BoundaryCondition.GivenSecondOrder, double leftBoundary = 0, double rightBoundary = 0)
        {
            // Rejected input leaves GivenNum at 0 and PartialDerivative null, so every later
            // SinglePointInterp call returns false.
            if (x0 == null || y0 == null || num < 2)
            {
                return;
            }
            GivenX = x0;
            GivenY = y0;

            GivenNum = num;
            MaxX = myAlgorithm.GetMaxValue(this.GivenX, GivenNum);    // 获取User_x的最大值
            MinX = myAlgorithm.GetMinValue(this.GivenX, GivenNum);// 获取User_x的最小值
            Bc = bc;
            LeftB = leftBoundary;
            RightB = rightBoundary;
            // With the default arguments (second order, 0, 0), both end coefficients are zero.
            if (Bc == BoundaryCondition.GivenFirstOrder)
            {
                PartialDerivative1();           // 计算边界条件已知的情况下 样条曲线上各个点的微商 Mi
            }
            else if (Bc == BoundaryCondition.GivenSecondOrder)
            {
                PartialDerivative2();           // 计算边界条件已知的情况下 样条曲线上各个点的微商 Mi
            }
        }

        /// <summary>
        /// 单个数据点的插值
        /// </summary>
        /// <param name="x">未知数据点的横坐标</param>
        /// <param name="y">未知数据点的纵坐标</param>
        /// <returns>横坐标是否在已知数据范围内</returns>

        public bool SinglePointInterp(ref float x, ref float y)
        {
            // Points outside [MinX, MaxX] are not extrapolated, and y is left unchanged; nor is
            // anything interpolated when fewer than two points were given.
            if (GivenNum < 2 || x < MinX || x > MaxX)
                return false;
            int low = 0;
            int high = GivenNum - 1;
            int mid;
            // Narrows to the interval GivenX[low] <= x <= GivenX[high]. For knots {0,1,2,3} and
            // x=1.5: mid=1 sets low=1, then mid=2 sets high=2.
            while ((high - low) > 1)
            {
                mid = (high + low) >> 1;
                if (GivenX[mid] > x)
                    high = mid;
                else
                    low = mid;
            }
            // Adjacent equal x values make h zero, and the double divisions then give infinity or
            // NaN instead of throwing.
            double h = GivenX[high] - GivenX[low];
            double alpha;
            double theta = (float)((GivenX[high] - x) / h);
            alpha = (float)((x - GivenX[low]) / h);

            // theta and alpha are the weights of the two ends; at a knot one of them is 1 and the
            // cubic terms vanish, so y equals the given value. For x=1.5 in [1,2], theta=alpha=0.5
            // and each cubic factor is 0.125-0.5=-0.375.
            y = (float)(theta * GivenY[low] + alpha * GivenY[high] + ((theta * theta * theta - theta) * PartialDerivative[low] + (alpha * alpha * alpha - alpha) * PartialDerivative[high]) * h * h / 6);
            return true;
        }
        /// <summary>
        /// 批量数据插值计算
        /// </summary>
        /// <param name="x">未知数据的横坐标</param>
        /// <param name="num">未知数据点的数量</param>
        /// <param name="y">未知数据点的纵坐标</param>
        public bool MultiPointInterp(float[] x, int num, float[] y)
        {
            // Each point's return value is ignored, so y entries whose x lies outside the range
            // keep their previous contents; x and y must hold at least num entries.
            for (int i = 0; i < num; i++)
            {
                SinglePointInterp(ref x[i], ref y[i]);
            }
            return true;
        }

        public bool AutoInterp(int num, ref float[] x, ref float[] y)
        {
            if (num <= 1)
                return false;
            // Spreads num points evenly from MinX to MaxX, e.g. MinX=0, MaxX=3, num=4 gives step 1
            // and x = 0,1,2,3.
            double step = (MaxX - MinX) / (num - 1);
            for (int i = 0; i < num; i++)
            {
                x[i] = (float)(MinX + i * step);

                SinglePointInterp(ref x[i], ref y[i]);
            }
            return true;
        }

        #region 私有函数

        /// <summary>
        /// 给定一阶微商边界条件下求三次样条插值微商方程的解
        /// </summary>
        private void PartialDerivative1()
        {
            // Aa, Bb and Cc are the sub-diagonal, diagonal and super-diagonal, Dd is the right
            // side, Ee holds the interval slopes, Hh the interval widths, and Ff and Gg hold
            // forward-sweep results.
            double[] Aa = new double[GivenNum];
            double[] Bb = new double[GivenNum];
            double[] Cc = new double[GivenNum];
            double[] Dd = new double[GivenNum];
            double[] Ee = new double[GivenNum];
            double[] Ff = new double[GivenNum];
            double[] Gg = new double[GivenNum];
            double[] Hh = new double[GivenNum];

            this.PartialDerivative = new double[GivenNum];
            // 赋值系数矩阵的对角矩阵
            for (int i = 0; i < GivenNum; i++)
            {
                Bb[i] = 2;
            }
            // 赋值H向量
            for (int i = 0; i < GivenNum - 1; i++)
            {
                Hh[i] = GivenX[i + 1] - GivenX[i];
            }
            // 赋值A, C向量
            for (int j = 1; j < GivenNum - 1; j++)
            {
                Aa[j] = Hh[j - 1] / (Hh[j - 1] + Hh[j]);
            }
            // The first and last rows use 1 off the diagonal, which couples the end coefficients
            // to the given end slopes.
            Aa[GivenNum - 1] = 1;
            Cc[0] = 1;
            for (int k = 1; k < GivenNum - 1; k++)
            {
                Cc[k] = Hh[k] / (Hh[k - 1] + Hh[k]);
            }
            // 赋值熄向量
            for (int m = 0; m < GivenNum - 1; m++)
            {
                Ee[m] = (GivenY[m + 1] - GivenY[m]) / (GivenX[m + 1] - GivenX[m]);
            }
            // The end rows compare the given end slopes with the slopes of the first and last
            // intervals.
            Dd[0] = 6 * (Ee[0] - LeftB) / Hh[0];
            Dd[GivenNum - 1] = 6 * (RightB - Ee[GivenNum - 2]) / Hh[GivenNum - 2];
            for (int m = 1; m < GivenNum - 1; m++)
            {
                Dd[m] = 6 * (Ee[m] - Ee[m - 1]) / (Hh[m - 1] + Hh[m]);
            }
            // 通过系数矩阵和熄向量求解向量M

            // 求Gamma数组，公式22
            Ff[0] = Cc[0] / Bb[0];
            // Forward sweep of the tridiagonal (Thomas) elimination; Ff[GivenNum-1] is never
            // needed because only Ff[i-1] is read below.
            for (int i = 1; i < GivenNum - 1; i++)
            {
                Ff[i] = Cc[i] / (Bb[i] - Aa[i] * Ff[i - 1]);
            }
            // 求Beta数组，公式24
            Gg[0] = Dd[0] / Bb[0];
            // This runs through GivenNum-1, so the last row is eliminated too and seeds the back
            // substitution.
            for (int i = 1; i <= GivenNum - 1; i++)
            {
                Gg[i] = (Dd[i] - Aa[i] * Gg[i - 1]) / (Bb[i] - Aa[i] * Ff[i - 1]);
            }
            // 求Dertial Derivative数组，公式26
            this.PartialDerivative[GivenNum - 1] = Gg[GivenNum - 1];
            // Back substitution from the last knot to the first gives every coefficient.
            for (int i = GivenNum - 2; i >= 0; i--)
            {
                this.PartialDerivative[i] = Gg[i] - Ff[i] * this.PartialDerivative[i + 1];
            }

        }

        /// <summary>
        /// 给定二阶微商边界条件下求三次样条插值微商方程的解
        /// </summary>
        private void PartialDerivative2()
        {
            double[] Aa = new double[GivenNum];
            double[] Bb = new double[GivenNum];
            double[] Cc = new double[GivenNum];
            double[] Dd = new double[GivenNum];
            double[] Ee = new double[GivenNum];
            double[] Ff = new double[GivenNum];
            double[] Gg = new double[GivenNum];
            double[] Hh = new double[GivenNum];

            this.PartialDerivative = new double[GivenNum];
            // 赋值系数矩阵的对角矩阵
            for (int i = 0; i < GivenNum; i++)
            {
                Bb[i] = 2;
            }
            // 赋值H向量
            for (int i = 0; i < GivenNum - 1; i++)
            {
                Hh[i] = GivenX[i + 1] - GivenX[i];
            }
            // 赋值A, C向量
            for (int j = 1; j < GivenNum - 1; j++)
            {
                Aa[j] = Hh[j - 1] / (Hh[j - 1] + Hh[j]);
            }
            Aa[GivenNum - 1] = 1;
            Cc[0] = 1;
            for (int k = 1; k < GivenNum - 1; k++)
            {
                Cc[k] = Hh[k] / (Hh[k - 1] + Hh[k]);
            }
            // 赋值熄向量
            for (int m = 0; m < GivenNum - 1; m++)
            {
                Ee[m] = (GivenY[m + 1] - GivenY[m]) / (GivenX[m + 1] - GivenX[m]);
            }
            for (int m = 1; m < GivenNum - 1; m++)
            {
                Dd[m] = 6 * (Ee[m] - Ee[m - 1]) / (Hh[m - 1] + Hh[m]);
            }
            // The end coefficients are known here, so their terms move to the right side of the
            // first and last interior rows, leaving a system for indices 1..GivenNum-2 only.
            Dd[1] = Dd[1] - Aa[1] * LeftB;
            Dd[GivenNum - 2] = Dd[GivenNum - 2] - Cc[GivenNum - 2] * RightB;
            // 通过系数矩阵和熄向量求解向量M

            // 求Gamma数组，公式22
            Ff[1] = Cc[1] / Bb[1];
            // Ff stops before GivenNum-2, because the last interior row's super-diagonal entry is
            // never used.
            for (int i = 2; i < GivenNum - 2; i++)
            {
                Ff[i] = Cc[i] / (Bb[i] - Aa[i] * Ff[i - 1]);
            }
            // 求Beta数组，公式24
            Gg[1] = Dd[1] / Bb[1];
            for (int i = 2; i <= GivenNum - 2; i++)
            {
                Gg[i] = (Dd[i] - Aa[i] * Gg[i - 1]) / (Bb[i] - Aa[i] * Ff[i - 1]);
            }
            // 求Dertial Derivative数组，公式26
            this.PartialDerivative[GivenNum - 2] = Gg[GivenNum - 2];
            // Back substitution covers only the interior knots.
            for (int i = GivenNum - 3; i >= 1; i--)
            {
                this.PartialDerivative[i] = Gg[i] - Ff[i] * this.PartialDerivative[i + 1];
            }
            // The given end values are written last; with two knots these overwrite everything the
            // sweep produced.
            this.PartialDerivative[0] = LeftB;
            this.PartialDerivative[GivenNum - 1] = RightB;
        }
        #endregion
    }
}
