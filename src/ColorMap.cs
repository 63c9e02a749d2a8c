/*
 * Builds 512-row colour lookup tables for mapping values to colours. Each public method returns a
 * new int[512,4] whose columns are alpha, red, green and blue, with row 0 for the lowest value.
 * Rows come either from a per-row formula of the row's position GetRowPosition(i) in 0..1, or from
 * Stops, which interpolates evenly spaced colour stops. Scale, Reverse and the threshold lift in
 * Rainbow then post-process a table built within the same call, so no table is shared between
 * calls. Set sends every channel through ToColorValue, which clamps before rounding, so formulas
 * may overshoot 0..1.
 */
using System;

namespace OBDATEC
{
    /// <summary>
    /// 色谱：每个方法返回 int[长度,4]，各行依次为 alpha、R、G、B，第0行对应最小值
    /// </summary>
    public class ColorMap
    {
        private readonly int colormapLength = 512;   //与 App.FileProject.FieldmapLength 一致
        private readonly int alphaValue = 255;

        /// <summary>
        /// 第i行在0..1上的位置
        /// </summary>
        private float GetRowPosition(int i)
        {
            // Dividing by length-1 makes the first row exactly 0 and the last exactly 1; with 512
            // rows, row 256 sits at 256/511 ≈ 0.501.
            return (float)i / (colormapLength - 1);
        }

        private static int ToColorValue(float v)
        {
            // Clamping lets callers such as Hot and Jet pass ramps that run below 0 or above 1;
            // these saturate at 0 or 255. Example: 0.2 gives round(51.0) = 51.
            if (v < 0) v = 0;
            if (v > 1) v = 1;
            return (int)Math.Round(v * 255);
        }

        private void Set(int[,] cmap, int i, float r, float g, float b)
        {
            cmap[i, 0] = alphaValue;
            cmap[i, 1] = ToColorValue(r);
            cmap[i, 2] = ToColorValue(g);
            cmap[i, 3] = ToColorValue(b);
        }

        /// <summary>
        /// 在等距颜色节点(每行r,g,b, 0..1)之间线性插值
        /// </summary>
        private int[,] Stops(float[,] stops)
        {
            int[,] cmap = new int[colormapLength, 4];
            // n is the number of segments between stops, so at least two stops are needed; Mix4's
            // three stops give n = 2.
            int n = stops.GetLength(0) - 1;
            for (int i = 0; i < colormapLength; i++)
            {
                float p = GetRowPosition(i) * n;
                // Clamping k to n-1 keeps the last row (p = n) inside the final segment with f =
                // 1, instead of indexing past the stops. Example with five stops (n = 4): row 511
                // gives p = 4, k = 3, f = 1, the last stop; row 128 gives p ≈ 1.002, k = 1, f ≈
                // 0.002, just past the second stop.
                int k = Math.Min((int)p, n - 1);
                float f = p - k;
                Set(cmap, i, stops[k, 0] + (stops[k + 1, 0] - stops[k, 0]) * f,
                    stops[k, 1] + (stops[k + 1, 1] - stops[k, 1]) * f,
                    stops[k, 2] + (stops[k + 1, 2] - stops[k, 2]) * f);
            }
            return cmap;
        }

        public int[,] Spring()
        {
            int[,] cmap = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                Set(cmap, i, 1, GetRowPosition(i), 1 - GetRowPosition(i));
            }
            return cmap;
        }

        public int[,] Summer()
        {
            int[,] cmap = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                Set(cmap, i, GetRowPosition(i), 0.5f + GetRowPosition(i) / 2, 0.4f);
            }
            return cmap;
        }

        public int[,] Autumn()
        {
            int[,] cmap = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                Set(cmap, i, 1, GetRowPosition(i), 0);
            }
            return cmap;
        }

        public int[,] Winter()
        {
            int[,] cmap = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                Set(cmap, i, 0, GetRowPosition(i), 1 - GetRowPosition(i) / 2);
            }
            return cmap;
        }

        public int[,] Gray()
        {
            int[,] cmap = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                Set(cmap, i, GetRowPosition(i), GetRowPosition(i), GetRowPosition(i));
            }
            return cmap;
        }

        public int[,] Cool()
        {
            int[,] cmap = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                Set(cmap, i, GetRowPosition(i), 1 - GetRowPosition(i), 1);
            }
            return cmap;
        }

        /// <summary>
        /// 黑-红-黄-白：红在前3/8升满，绿在其后3/8，蓝在最后1/4
        /// </summary>
        public int[,] Hot()
        {
            int[,] cmap = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                float t = GetRowPosition(i);
                // Each ramp is clamped by ToColorValue, so the channels saturate in turn. Example
                // t = 0.5: red 1.33 → 255, green 0.125/0.375 ≈ 0.333 → 85, blue is negative → 0.
                Set(cmap, i, t / 0.375f, (t - 0.375f) / 0.375f, (t - 0.75f) / 0.25f);
            }
            return cmap;
        }

        /// <summary>
        /// 深蓝-蓝-青-黄-红-深红
        /// </summary>
        public int[,] Jet()
        {
            int[,] cmap = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                float t = GetRowPosition(i) * 4;
                // Each channel is the smaller of a rising and a falling ramp, a trapezoid clamped
                // to 0..1 and shifted one unit of t per channel. At t = 0 only blue is lit, at 0.5
                // → 128. At t = 2 (middle) red is 0.5, green 1 and blue 0.5. At t = 4 only red is
                // lit, at 0.5, a dark red.
                Set(cmap, i, Math.Min(t - 1.5f, 4.5f - t), Math.Min(t - 0.5f, 3.5f - t), Math.Min(t + 0.5f, 2.5f - t));
            }
            return cmap;
        }

        /// <summary>
        /// 蓝-青-绿-黄-红
        /// </summary>
        public int[,] Mix1()
        {
            return Stops(new float[,] { { 0, 0, 1 }, { 0, 1, 1 }, { 0, 1, 0 }, { 1, 1, 0 }, { 1, 0, 0 } });
        }

        /// <summary>
        /// 黑-蓝-品红-红-黄-白
        /// </summary>
        public int[,] Mix2()
        {
            return Stops(new float[,] { { 0, 0, 0 }, { 0, 0, 1 }, { 1, 0, 1 }, { 1, 0, 0 }, { 1, 1, 0 }, { 1, 1, 1 } });
        }

        /// <summary>
        /// 红-黄-绿-青-蓝
        /// </summary>
        public int[,] Mix3()
        {
            return Stops(new float[,] { { 1, 0, 0 }, { 1, 1, 0 }, { 0, 1, 0 }, { 0, 1, 1 }, { 0, 0, 1 } });
        }

        /// <summary>
        /// 蓝-白-红
        /// </summary>
        public int[,] Mix4()
        {
            return Stops(new float[,] { { 0, 0, 1 }, { 1, 1, 1 }, { 1, 0, 0 } });
        }

        /// <summary>
        /// 彩虹(紫-蓝-青-绿-黄-红)，各分量不低于阈值threshold(0..255)
        /// </summary>
        public int[,] Rainbow(int threshold)
        {
            int[,] cmap = Stops(new float[,] { { 0.5f, 0, 1 }, { 0, 0, 1 }, { 0, 1, 1 }, { 0, 1, 0 }, { 1, 1, 0 }, { 1, 0, 0 } });
            for (int i = 0; i < colormapLength; i++)
            {
                for (int j = 1; j < 4; j++)
                {
                    // Maps 0..255 onto threshold..255 with integer division, leaving alpha (column
                    // 0) alone. Example threshold 64: 0 → 64, 128 → 64 + 24448/255 = 64 + 95 =
                    // 159, 255 → 255.
                    cmap[i, j] = threshold + cmap[i, j] * (255 - threshold) / 255;
                }
            }
            return cmap;
        }

        /// <summary>
        /// 绿-黄
        /// </summary>
        public int[,] FallGrYl()
        {
            return Stops(new float[,] { { 0, 0.5f, 0 }, { 1, 1, 0 } });
        }

        /// <summary>
        /// 红-黄-绿
        /// </summary>
        public int[,] FallRdGr()
        {
            return Stops(new float[,] { { 1, 0, 0 }, { 1, 1, 0 }, { 0, 0.5f, 0 } });
        }

        /// <summary>
        /// 冷色(青-品红)，分量最大值为max(0..255)
        /// </summary>
        public int[,] Cool1(int max)
        {
            return Scale(Cool(), max);
        }

        /// <summary>
        /// Cool1 的反序(品红-青)
        /// </summary>
        public int[,] Cool11(int max)
        {
            return Reverse(Cool1(max));
        }

        /// <summary>
        /// 深蓝-青-白，分量最大值为max
        /// </summary>
        public int[,] Cool2(int max)
        {
            return Scale(Stops(new float[,] { { 0, 0, 0.5f }, { 0, 1, 1 }, { 1, 1, 1 } }), max);
        }

        /// <summary>
        /// Cool2 的反序
        /// </summary>
        public int[,] Cool22(int max)
        {
            return Reverse(Cool2(max));
        }

        /// <summary>
        /// 差值色谱：负值红，零白，正值绿；零点在[min,max]中按比例定位
        /// </summary>
        public int[,] DeltaRdGr(decimal max, decimal min)
        {
            return Delta(max, min, new float[] { 1, 0, 0 }, new float[] { 0, 0.6f, 0 });
        }

        public int[,] DeltaRdBl(decimal max, decimal min)
        {
            return Delta(max, min, new float[] { 1, 0, 0 }, new float[] { 0, 0, 1 });
        }

        public int[,] DeltaGrBl(decimal max, decimal min)
        {
            return Delta(max, min, new float[] { 0, 0.6f, 0 }, new float[] { 0, 0, 1 });
        }

        public int[,] DeltaGrRd(decimal max, decimal min)
        {
            return Delta(max, min, new float[] { 0, 0.6f, 0 }, new float[] { 1, 0, 0 });
        }

        /// <summary>
        /// 黑-红-黄(不到白)
        /// </summary>
        public int[,] Hot1()
        {
            return Stops(new float[,] { { 0, 0, 0 }, { 1, 0, 0 }, { 1, 1, 0 } });
        }

        /// <summary>
        /// Hot 的反序(白-黄-红-黑)
        /// </summary>
        public int[,] Hot2()
        {
            return Reverse(Hot());
        }

        private int[,] Delta(decimal max, decimal min, float[] low, float[] high)
        {
            int[,] cmap = new int[colormapLength, 4];
            // zero is the row position of the value 0 within [min, max]; equal bounds put it in
            // the middle. Example min = -10, max = 30: zero = 10/40 = 0.25, so roughly the first
            // quarter of the rows shade toward low. The parameter order is max first.
            float zero = max == min ? 0.5f : (float)((0 - min) / (max - min));
            if (zero < 0) zero = 0;
            if (zero > 1) zero = 1;
            for (int i = 0; i < colormapLength; i++)
            {
                float t = GetRowPosition(i);
                // Rows below zero blend toward the low colour and the rest toward the high colour;
                // f runs from 0 at the zero row to 1 at the table's end. The t < zero branch only
                // occurs when zero > 0, and zero = 1 forces f = 0, so neither division is by zero.
                float[] end = t < zero ? low : high;
                // 在零点为白色，越远离零点越接近端点颜色
                float f = t < zero ? (zero - t) / zero : (zero < 1 ? (t - zero) / (1 - zero) : 0);
                Set(cmap, i, 1 + (end[0] - 1) * f, 1 + (end[1] - 1) * f, 1 + (end[2] - 1) * f);
            }
            return cmap;
        }

        private int[,] Scale(int[,] cmap, int max)
        {
            for (int i = 0; i < colormapLength; i++)
            {
                for (int j = 1; j < 4; j++)
                {
                    // Scales in place with integer division and leaves alpha unscaled. With max
                    // 128, a channel of 255 becomes 128 and 100 becomes 50.
                    cmap[i, j] = cmap[i, j] * max / 255;
                }
            }
            return cmap;
        }

        private int[,] Reverse(int[,] cmap)
        {
            int[,] rev = new int[colormapLength, 4];
            for (int i = 0; i < colormapLength; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Row i takes row 511-i, alpha included, into a new array; the input is left
                    // unchanged.
                    rev[i, j] = cmap[colormapLength - 1 - i, j];
                }
            }
            return rev;
        }
    }
}
