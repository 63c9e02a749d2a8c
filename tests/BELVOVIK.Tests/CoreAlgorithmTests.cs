using System;
using Xunit;

namespace OBDATEC.Tests
{
    public class CoreAlgorithmTests
    {
        [Fact]
        public void FFTS_FindsSinePeakBinAndDc()
        {
            // DataOperate.CalSpectrumData: magnitude of the in-place forward FFT of the wave.
            const int n = 1024, bin = 37;
            float[] re = new float[n];
            float[] im = new float[n];
            for (int i = 0; i < n; i++)
            {
                re[i] = 0.5f + 3f * (float)Math.Sin(2 * Math.PI * bin * i / n);
            }
            myAlgorithm.FFTS(ref re, ref im, n);
            float[] mag = new float[n];
            for (int i = 0; i < n; i++)
            {
                mag[i] = (float)Math.Sqrt(re[i] * re[i] + im[i] * im[i]);
            }

            int peak = 1;
            for (int i = 1; i < n / 2; i++)
            {
                if (mag[i] > mag[peak]) peak = i;
            }
            Assert.Equal(bin, peak);
            Assert.Equal(3f * n / 2, mag[bin], 1);       // unnormalised forward transform
            Assert.Equal(0.5f * n, re[0], 1);            // DC bin
            Assert.True(im[bin] < 0);                    // forward sign: sin -> -j
            Assert.Equal(3f * n / 2, myAlgorithm.GetAbsMaxValue(mag, n / 2), 1);
        }

        [Fact]
        public void GetAbsMaxValue_TakesMagnitudeOfFirstNOnly()
        {
            float[] d = { 1f, -7f, 2f, 100f };
            Assert.Equal(7f, myAlgorithm.GetAbsMaxValue(d, 3));
            Assert.Equal(-7f, myAlgorithm.GetMinValue(d, 3));
            Assert.Equal(2f, myAlgorithm.GetMaxValue(d, 3));
        }
    }
}
