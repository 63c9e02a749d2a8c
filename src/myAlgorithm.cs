using System;
using System.IO;

namespace OBDATEC
{
    /// <summary>
    /// 常用算法：最值、FFT、颜色转换、文件删除
    /// </summary>
    public static class myAlgorithm
    {
        /// <summary>
        /// 前n个数据的最大绝对值
        /// </summary>
        public static float GetAbsMaxValue(float[] data, int n)
        {
            // Starting at 0 makes n ≤ 0 return 0; NaN entries never compare greater and are
            // skipped.
            float max = 0f;
            for (int i = 0; i < n; i++)
            {
                if (Math.Abs(data[i]) > max)
                {
                    max = Math.Abs(data[i]);
                }
            }
            return max;
        }

        public static float GetMaxValue(float[] data, int n)
        {
            // data[0] is read even when n is 0, so an empty array throws.
            float max = data[0];
            for (int i = 1; i < n; i++)
            {
                if (data[i] > max)
                {
                    max = data[i];
                }
            }
            return max;
        }

        public static float GetMinValue(float[] data, int n)
        {
            float min = data[0];
            for (int i = 1; i < n; i++)
            {
                if (data[i] < min)
                {
                    min = data[i];
                }
            }
            return min;
        }

        /// <summary>
        /// 原位正向FFT（基2，n为2的幂），结果的实部与虚部写回re、im
        /// </summary>
        public static void FFTS(ref float[] re, ref float[] im, int n)
        {
            //位反转重排
            for (int i = 1, j = 0; i < n; i++)
            {
                // j counts in bit-reversed order: for n = 8, i = 1 gives j = 4 and i = 3 gives j =
                // 6.
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                // Swapping only when i < j keeps each pair from being swapped back on its second
                // visit.
                if (i < j)
                {
                    float t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            //蝶形运算
            for (int len = 2; len <= n; len <<= 1)
            {
                // A negative angle gives the forward transform; no 1/n scaling is applied.
                double ang = -2.0 * Math.PI / len;
                int half = len >> 1;
                for (int k = 0; k < half; k++)
                {
                    float wr = (float)Math.Cos(ang * k);
                    float wi = (float)Math.Sin(ang * k);
                    // Each twiddle factor is computed once per k and reused across every block of
                    // this length.
                    for (int i = k; i < n; i += len)
                    {
                        int j = i + half;
                        float tr = re[j] * wr - im[j] * wi;
                        float ti = re[j] * wi + im[j] * wr;
                        // re[j] and im[j] must be written before re[i] and im[i] change, since
                        // both results use the original i values.
                        re[j] = re[i] - tr;
                        im[j] = im[i] - ti;
                        re[i] += tr;
                        im[i] += ti;
                    }
                }
            }
        }

        public static System.Drawing.Color GetDrawColorFromMediaColor(System.Windows.Media.Color clr)
        {
            return ShareElement.ConvertClr(clr);
        }

        public static System.Drawing.Color GetDrawColor(System.Windows.Media.Color clr)
        {
            return ShareElement.ConvertClr(clr);
        }

        public static void DeleteFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
    }
}
