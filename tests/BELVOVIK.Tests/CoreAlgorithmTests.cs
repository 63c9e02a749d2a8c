/*
 * Exercises DataOperate's spectrum, thickness, first-peak and low-pass steps, and the myAlgorithm
 * FFT and extremum helpers, on synthetic waves. Waves builds every DataOperate and on each call
 * replaces the static App.FileProject and App.AppFile, setting the analysis speed beside each
 * wave's own. The App collection keeps these tests from running in parallel with CoreFileTests,
 * which replaces the same statics.
 */
using System;
using System.Collections.Generic;
using OBDATEC.Info;
using Xunit;

namespace OBDATEC.Tests
{
    [Collection("App")]
    public class CoreAlgorithmTests
    {
        // A DataOperate as SetDataPara builds it: each wave sampled every 2 us, gain 1, speed 4000.
        static DataOperate Waves(params float[][] waves)
        {
            App.FileProject = new CFileProject();
            App.AppFile = new CAppFile();
            App.AppFile.analyResult.Speed = 4000;
            var op = new DataOperate { datas = new List<Data>(), SampleLen = waves[0].Length, Inteval = 2 };
            foreach (float[] w in waves)
            {
                op.datas.Add(new Data { WaveData = w, DataRet = new float[w.Length], TimeExpend = 2 * w.Length,
                    Exp = 1, Reverce = 1, SpectrumExpend = 80000, LowPass = 100000, Speed = 4000 });
            }
            return op;
        }

        static float[] Sine(int n)
        {
            float[] w = new float[n];
            // At the 2 us interval Waves uses, 0.02 cycles per sample is 500000 samples/s × 0.02 =
            // 10 kHz.
            for (int i = 0; i < n; i++) w[i] = (float)Math.Sin(2 * Math.PI * 0.02 * i);
            return w;
        }

        [Fact]
        public void Spectrum_OfGainedWave_KeepsBinsOfItsRate()
        {
            DataOperate op = Waves(Sine(256));
            // A gain of 8 scales amplitudes only, so both asserted bin figures must match what
            // gain 1 gives; 40 is 40.96 truncated.
            op.datas[0].Exp = 8;
            op.GetShowData(0);
            Assert.Equal(40, op.datas[0].ChromatogramSpectrumLen);    // 80000 Hz of 500000 Hz over 256 bins
            Assert.Equal(5, op.datas[0].IndexSpecturm);               // 10 kHz = bin 5.12
        }

        [Fact]
        public void Thickness_WithSpectrumPeakAtBinZero_TakesBinOne()
        {
            float[] flat = new float[256];
            // A constant wave puts its spectrum peak in bin 0. The asserted 1024 is the figure for
            // bin 1, whose width is 1953.125 Hz at 256 samples every 2 us.
            for (int i = 0; i < flat.Length; i++) flat[i] = 1f;
            DataOperate op = Waves(flat);
            op.GetShowData(0);
            Assert.Equal(1024, op.datas[0].Thickness);                 // 4000000 / 2 / 1953.125
        }

        [Fact]
        public void FirstPeak_OnWaveRisingToItsEnd_StaysInRecord()
        {
            float[] ramp = new float[64];
            for (int i = 0; i < ramp.Length; i++) ramp[i] = i;
            // There is no assertion here. The test passes as long as the first-peak search throws
            // nothing when the maximum is the last sample, 63.
            Waves(ramp).GetFirstMaxIndex();
        }

        [Fact]
        public void LowPass_OnOtherHammer_FiltersAndStoresThatHammer()
        {
            DataOperate op = Waves(Sine(256), Sine(256));
            // Filters hammer 1 at 5000 Hz. Hammer 0 must keep its LowPass of 100000 and its
            // samples, which are compared element by element with a fresh Sine(256).
            op.SetLowPass(1, 5000);
            Assert.Equal(100000, op.datas[0].LowPass);
            Assert.Equal(5000, op.datas[1].LowPass);
            Assert.Equal(Sine(256), op.datas[0].WaveData);
        }

        [Fact]
        public void FFTS_FindsSinePeakBinAndDc()
        {
            // DataOperate.CalSpectrumData: magnitude of the in-place forward FFT of the wave.
            const int n = 1024, bin = 37;
            float[] re = new float[n];
            float[] im = new float[n];
            for (int i = 0; i < n; i++)
            {
                // Bin 37 fits a whole number of cycles into 1024 samples, so no energy leaks into
                // other bins, and the 0.5 offset fills only bin 0.
                re[i] = 0.5f + 3f * (float)Math.Sin(2 * Math.PI * bin * i / n);
            }
            myAlgorithm.FFTS(ref re, ref im, n);
            float[] mag = new float[n];
            for (int i = 0; i < n; i++)
            {
                mag[i] = (float)Math.Sqrt(re[i] * re[i] + im[i] * im[i]);
            }

            int peak = 1;
            // The search starts at 1 to skip the DC bin and stops at n/2, since for real input the
            // upper half mirrors the lower.
            for (int i = 1; i < n / 2; i++)
            {
                if (mag[i] > mag[peak]) peak = i;
            }
            // With amplitude 3 the expected peak magnitude is 3 × 1024 / 2 = 1536, and the DC
            // value is 0.5 × 1024 = 512.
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
            // Only indexes 0 to 2 count, so the 100 at index 3 is ignored. The absolute maximum 7
            // comes from -7 and is returned as a magnitude.
            Assert.Equal(7f, myAlgorithm.GetAbsMaxValue(d, 3));
            Assert.Equal(-7f, myAlgorithm.GetMinValue(d, 3));
            Assert.Equal(2f, myAlgorithm.GetMaxValue(d, 3));
        }
    }
}
