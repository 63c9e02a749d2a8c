/*
 * Turns each record's raw WaveData into a display trace (DataRet) and an amplitude spectrum
 * (DataSep and DataChromatogramSep), and from a chosen or peak spectrum bin derives a frequency
 * and a Thickness. The editing methods act on the record at CurIndex or at a given index: they
 * update its offsets, spans or filter cutoffs, then call GetShowData, which rebuilds the trace,
 * the spectrum and m_fFmax in one pass. Filtering rewrites WaveData itself by running it through a
 * second-order recurrence, shifting it back into place and applying the Exp gain. SampleLen and
 * Inteval are shared by every method and must be set first.
 */
using System;
using System.Collections.Generic;
using System.Windows;



namespace OBDATEC.Info
{
    public class DataOperate
    {

        /// <summary>
        /// One record per waveform; every method indexes it directly, so an index outside the list
        /// throws.
        /// </summary>
        public List<Data> datas;
        #region property
        /// <summary>
        /// Length of each WaveData buffer, the FFT size, and the bound that reads past a shift are
        /// clamped to.
        /// </summary>
        public int SampleLen
        {
            get;
            set;
        }

        /// <summary>
        /// Sample spacing. fTime / Inteval gives a point count, and 1e6 / Inteval is the rate that
        /// spectrum bins are scaled by; zero would divide by zero.
        /// </summary>
        public float Inteval
        {
            get;
            set;
        }
        public int DelayPoints
        {
            get;
            set;
        }

        public bool bAnaly
        {
            get;
            set;
        }
        /// <summary>
        /// Each editing method sets this to true once it has applied a change; nothing in this
        /// class clears it.
        /// </summary>
        public bool bOprate
        {
            get;
            set;
        }
        /// <summary>
        /// The record that the editing methods without an index argument act on.
        /// </summary>
        public int CurIndex
        {
            get;
            set;
        }
        public int AnalyIndex
        {
            get;
            set;
        }

        public int Direction
        {
            get;
            set;
        }
      
        public int SuspiciousPointStatus
        {
            get;
            set;
        }
        public float Compactness
        {
            get;
            set;
        }

        public int GroutingLevel
        {
            get;
            set;
        }
        #endregion

        #region interface
        /// <summary>
        /// DataRet gets fTime / Inteval points, truncated, and GetShowData's loop computes the same
        /// count, so the two stay in step; fTime 1000 with Inteval 2 gives 500 points.
        /// </summary>
        public void SetTimeExpend(float fTime)
        {
            datas[CurIndex].TimeExpend = fTime;
            int len = (int)(fTime / Inteval);
            datas[CurIndex].DataRet = new float[len];
            GetShowData(CurIndex);
            bOprate = true;
        }
        /// <summary>
        /// CalSpectrumData turns this span into a bin count and reallocates DataSep to match.
        /// </summary>
        public void SetSpecturmExpend(int specturm)
        {
            datas[CurIndex].SpectrumExpend = specturm;
            CalSpectrumData(CurIndex);
            bOprate = true;
        }

        /// <summary>
        /// Stores myAlgorithm.GetAbsMaxValue over SampleLen samples in fMaxY, the scale for the
        /// MoveV offset.
        /// </summary>
        public void GetMax(int index)
        {
            datas[index].fMaxY=myAlgorithm.GetAbsMaxValue(datas[index].WaveData, SampleLen);
  
        }

        /// <summary>
        /// The shift is subtracted because MoveH is added to the output index when reading
        /// WaveData: type 1 with 10 points lowers MoveH by 10, so point i shows WaveData[i - 10]
        /// and the trace moves right.
        /// </summary>
        public void SetMoveH(int type, int points)
        {
            datas[CurIndex].MoveH -= (type * points);
            GetShowData(CurIndex);
            bOprate = true;
        }
        /// <summary>
        /// MoveV is a percent of fMaxY: MoveV 20 with fMaxY 5 adds 20 / 100 * 5 = 1 to every point.
        /// </summary>
        public void SetMoveV(int type,int fMove)
        {
            datas[CurIndex].MoveV += (type * fMove);
            GetShowData(CurIndex);
            bOprate = true;
        }
        public void SetReverse()
        {
            // Toggles between -1 and 1; any other stored value, 0 included, becomes -1.
            datas[CurIndex].Reverce = datas[CurIndex].Reverce == -1 ? 1 : -1;
            GetShowData(CurIndex);
            bOprate = true;
        }
        /// <summary>
        /// Pins the user's bin, recomputes frequency and thickness from it, then has App.AppFile
        /// refresh its analysis result.
        /// </summary>
        public void SetSpecturm(int index, int indexPoint)
        {
            datas[index].IndexSpecturm = indexPoint;
            SetSpecturmValue(index);
            App.AppFile.GetAnalyResult();
            bOprate = true;
        }

        /// <summary>
        /// A point of zero or below means none is chosen, and the spectrum peak is used instead; a
        /// peak at bin zero, or none, counts as bin 1. fF = IndexSpecturm / SampleLen * 1e6 /
        /// Inteval. With Inteval 2, SampleLen 1024 and index 20, fF is about 9766 Hz, and Speed
        /// 4000 gives a thickness of 4000000 / 2 / 9766, about 204.
        /// </summary>
        public void SetSpecturmValue(int index)
        {
            if (datas[index].IndexSpecturm <= 0)
            {
                // The search also writes the bin itself. If no bin is above zero it yields -1,
                // which the Math.Max below treats as bin 1, and the next call searches again.
                datas[index].IndexSpecturm = GetMaxSpectrumPoint(index);
            }
            float sampleRate = 1.0f / Inteval * 1000f * 1000f;
            float fF = Math.Max(datas[index].IndexSpecturm, 1) * 1f / SampleLen * sampleRate;

            // In report mode, Speed comes from App.ExportApp's result, otherwise from
            // App.AppFile's; the int cast truncates the quotient toward zero.
            if (!App.IsReportMode)
            {
                datas[index].Thickness = (int)(App.AppFile.analyResult.Speed * 1000 / 2 / fF);
            }
            else
            {
                datas[index].Thickness = (int)(App.ExportApp.analyResult.Speed * 1000 / 2 / fF);
            }

            datas[index].fSpecturmValue = fF;
        }

        #endregion

        #region operate
        public void GetShowData(int index)
        {
            // fMaxY must be current before the loop, since the vertical offset is a percent of it.
            GetMax(index);
            int len,i;
            // Same count as in SetTimeExpend, so DataRet must have been sized with the same
            // TimeExpend and Inteval.
            len = (int)(datas[index].TimeExpend / Inteval);
            for (i = 0; i < len; i++)
            {
                datas[index].DataRet[i] = 0;
                // With cutting on, points up to LeftCut and from RightCut onward stay zero; a cut
                // of zero or below turns that side off.
                if (App.FileProject.bCut && datas[index].LeftCut > 0 && i <= datas[index].LeftCut) continue;
                if (App.FileProject.bCut && datas[index].RightCut > 0 && i >= datas[index].RightCut) continue;
                // Reads past either end of WaveData are clamped to the first or last sample, so a
                // shift pads with edge values. With MoveH -10, points 0 to 10 all take
                // WaveData[0].
                if (i + datas[index].MoveH <= 0)
                {
                    datas[index].DataRet[i] = ( datas[index].WaveData[0] * datas[index].Reverce + datas[index].MoveV / 100f * datas[index].fMaxY);
                    continue;
                }
                if (i + datas[index].MoveH >= SampleLen)
                {
                    datas[index].DataRet[i] = (datas[index].WaveData[SampleLen-1] * datas[index].Reverce + datas[index].MoveV / 100.0f * datas[index].fMaxY);
                    continue;
                }
                datas[index].DataRet[i] = (datas[index].WaveData[i + datas[index].MoveH] * datas[index].Reverce + datas[index].MoveV / 100f * datas[index].fMaxY);
            }
            Burg(500, 0.0001f, 10);
            // The spectrum is rebuilt from the same cut, shifted and flipped data, and its peak
            // bin, searched over the lower half of the displayed bins, sets m_fFmax.
            CalSpectrumData(index);
            int maxIndex = GetMaxSpectrumPoint(index);
            // An index of zero or below is raised to 1. m_fFmax = maxIndex * 1e6 / (Inteval *
            // (SampleLen - 1)).
            if (maxIndex <= 0)
                maxIndex = 1;
            // With bin 20, Inteval 2 and SampleLen 1024: 20e6 / (2 * 1023), about 9775.
            datas[index].m_fFmax = maxIndex * 1000000.0f / (Inteval * (SampleLen - 1));

        }
        /// <summary>
        /// The frequency step per bin is 1e6 / Inteval / SampleLen, whatever the gain Exp. With
        /// Inteval 2 and SampleLen 1024, a SpectrumExpend of 50000 gives 50000 / 500000 * 1024 =
        /// 102 bins, and the fixed 80000 gives 163 bins. Both lengths are copied out of a SampleLen buffer.
        /// </summary>
        public void CalSpectrumData(int index)
        {
            float sampleRate = 1e6f / Inteval;
            // Truncated toward zero; a span below one bin's width gives a zero-length DataSep.
            datas[index].SpectrumLen = (int)(datas[index].SpectrumExpend / sampleRate * SampleLen);      
            
            datas[index].DataSep = new float[datas[index].SpectrumLen];

            // The copies below stay inside buffRe only while SpectrumExpend and 80000 are below
            // 1e6 / Inteval; for 80000 that means Inteval under 12.5.
            datas[index].ChromatogramSpectrumLen = (int)(80000f / sampleRate * SampleLen);
            datas[index].DataChromatogramSep = new float[datas[index].ChromatogramSpectrumLen];

            // The imaginary part starts at zero, and the real part is built as GetShowData builds
            // DataRet, but over all SampleLen points instead of the TimeExpend window.
            float[] buffIm = new float[SampleLen];
            float[] buffRe = new float[SampleLen];
            for (int i = 0; i < SampleLen; i++)
            {
                buffIm[i] = 0.0f;
                buffRe[i] = 0.0f;
                if (App.FileProject.bCut && datas[index].LeftCut > 0 && i <= datas[index].LeftCut) continue;
                if (App.FileProject.bCut && datas[index].RightCut > 0 && i >= datas[index].RightCut) continue;
                if (i + datas[index].MoveH <= 0)
                {
                    buffRe[i] = (datas[index].WaveData[0] * datas[index].Reverce + datas[index].MoveV / 100.0f * datas[index].fMaxY);
                    continue;
                }
                if (i + datas[index].MoveH >= SampleLen)
                {
                    buffRe[i] = (datas[index].WaveData[SampleLen-1] * datas[index].Reverce + datas[index].MoveV / 100.0f * datas[index].fMaxY);
                    continue;
                }
                buffRe[i] = (datas[index].WaveData[i + datas[index].MoveH] * datas[index].Reverce + datas[index].MoveV / 100.0f * datas[index].fMaxY);
            }
            // Both buffers go in by ref; the loop below reads the transform back out of them.
            myAlgorithm.FFTS(ref buffRe, ref buffIm, SampleLen);

            for (int i = 0; i < SampleLen; i++)
            {
                // Each bin's magnitude divided by 314; re 3 and im 4 give 5 / 314.
                buffRe[i] = (float)Math.Sqrt(buffRe[i] * buffRe[i] + buffIm[i] * buffIm[i]) / 314f;
            }
            for (int i = 0; i < datas[index].SpectrumLen; i++)
            {
                datas[index].DataSep[i] = buffRe[i];
            }
            for (int i = 0; i < datas[index].ChromatogramSpectrumLen; i++)
            {
                datas[index].DataChromatogramSep[i] = buffRe[i];
            }
            // Every spectrum rebuild also resets Thickness and fSpecturmValue from the current
            // IndexSpecturm.
            SetSpecturmValue(index);
            // Covers all SampleLen magnitudes, including bins beyond the displayed span.
            datas[index].SpectrumMaxY = myAlgorithm.GetAbsMaxValue(buffRe, SampleLen);


        }
        /// <summary>
        /// Scans only the first half of DataSep and keeps the first bin that holds the largest
        /// value above zero, returning -1 if none is above zero. SpectrumLen 102 scans bins 0 to
        /// 50. If no bin is set yet, it also stores the result in IndexSpecturm.
        /// </summary>
        private int GetMaxSpectrumPoint(int index)
        {
            float max = 0f;
            int maxindex = -1;
            for (int i = 0; i < datas[index].SpectrumLen/2; i++)
            {
                if (datas[index].DataSep[i] > max)
                {
                    maxindex = i;
                    max = datas[index].DataSep[i];
                }
            }
            if (datas[index].IndexSpecturm <= 0)
            {
                    datas[index].IndexSpecturm = maxindex;
            }
            
            return maxindex;
        }


        public void SetIndex(int type, int indexPoint)
        {
            App.AppFile.GetAnalyResult();

        }
      
        /// <summary>
        /// A cutoff outside 0 to 100000 is rejected only when WaveData exists. Filtering and gain
        /// both rewrite WaveData, so repeated calls compound: each one works on the output of the
        /// ones before it. The trace is rebuilt last so that it shows the new data.
        /// </summary>
        public bool SetLowPass(int index, int lowPass)
        {
            if (datas[index].WaveData != null)
            {
                if (lowPass < 0 || lowPass > 100000)
                {
                    return false;
                }
                datas[index].LowPass = lowPass;               
            }
            FilterAmend(index,true);
           
            Fn_IndexEnlarge(index);
          
            
            GetShowData(index);
            
           bOprate = true;
            return true;
            
        }
        public void SetHighPass(int index, int highPass)
        {
            // An out-of-range cutoff returns without changing anything, bOprate included.
            if (highPass < 0 || highPass > 50000)
            {
                return;
            }
            datas[index].HighPass = highPass;      
            FilterAmend(index, false);
           
            Fn_IndexEnlarge(index);
           
           
            GetShowData(index);
            
            bOprate = true;
        }
        /// <summary>
        /// Looks in CurIndex's WaveData for a local maximum that beats both neighbours on each side
        /// and the current candidate, and stops once a candidate reaches a third of the largest
        /// sample in the first half. The limit comes from App.AppFile.samplePara.DelayPoints plus
        /// 330, not from this class's DelayPoints.
        /// </summary>
        public void GetFirstMaxIndex()
        {
            float max_MaxInt = 0f;
            int FistMaxI = 0;
            int pointid = 0;
            pointid = App.AppFile.samplePara.DelayPoints + 30 + 300;
            // Capping at SampleLen - 2 keeps i + 2 inside the array, since i stays below pointid.
            if (pointid > SampleLen - 2)
            {
                pointid = SampleLen - 2;
            }
            for (int i = 0; i < (SampleLen / 2); i++)
            {
                if (max_MaxInt < datas[CurIndex].WaveData[i])
                {
                    max_MaxInt = datas[CurIndex].WaveData[i];
                }
            }
            for (int i = 3; i < pointid; i++)
            {
                if (datas[CurIndex].WaveData[FistMaxI] < datas[CurIndex].WaveData[i])
                {
                    if ((datas[CurIndex].WaveData[i] > datas[CurIndex].WaveData[i - 1] &&
                        datas[CurIndex].WaveData[i] > datas[CurIndex].WaveData[i - 2]) &&
                        (datas[CurIndex].WaveData[i] > datas[CurIndex].WaveData[i + 1] &&
                        datas[CurIndex].WaveData[i] > datas[CurIndex].WaveData[i + 2]))
                    {
                        FistMaxI = i;
                        // With max_MaxInt 9, a peak of 3 ends the search, because 3 * 3 >= 9.
                        if ((datas[CurIndex].WaveData[i] * 3) >= max_MaxInt)
                        {
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds the largest absolute sample among the first 255 * SampleLen / 1024 points and
        /// filters a padded copy. It writes the middle back, finds the same-signed extreme within
        /// 200 points of the old peak, and shifts the data so that extreme returns to the old
        /// index.
        /// </summary>
        private void FilterAmend(int index, bool bLowFiter)
        {
            int start = 0;
            // end is a count: the search covers indices 0 to end - 1, which is 0 to 254 for
            // SampleLen 1024.
            int end = 255 * SampleLen / 1024;
            
            if (datas[index].WaveData != null)
            {
                float[] data = new float[SampleLen * 2];
                float[] data2 = new float[SampleLen * 2];
                int peak = 0;
                int filteredPeak = 0;
                float max;
                int start2, end2;
                max = Math.Abs(datas[index].WaveData[0]);
                for (int i = start; i < start + end; i++)
                {
                    if (Math.Abs(datas[index].WaveData[i]) > max)
                    {
                        max = Math.Abs(datas[index].WaveData[i]);
                        peak = i;
                    }
                }
                // A low-pass cutoff below 1 is raised to 1 and kept in the record.
                if (bLowFiter)
                {
                    if (datas[index].LowPass < 1)
                    {
                        datas[index].LowPass = 1;
                    }
                }
                
                // Work buffer layout: half a length of WaveData[0], then the signal, then zeros,
                // so the recurrence starts up over constant values instead of the signal.
                for (int i = 0; i < SampleLen / 2; i++)
                {
                    data[i] = datas[index].WaveData[0];
                }

                for (int i = SampleLen / 2; i < SampleLen * 3 / 2; i++)
                {
                    data[i] = datas[index].WaveData[i - SampleLen / 2];
                }

                for (int i = SampleLen * 3 / 2; i < SampleLen * 2; i++)
                {
                    data[i] = 0f;
                }
                for (int i = 0; i < SampleLen * 2; i++)
                {
                    data2[i] = 0.0f;
                }
                if (bLowFiter)
                {
                    LowpassFilter(data, data2, SampleLen * 2, Inteval, datas[index].LowPass);

                }
                else
                {
                    HighpassFilter(data, data2, SampleLen * 2, Inteval, datas[index].HighPass);

                }

                // Only the middle SampleLen points come back, which undoes the padding offset.
                for (int i = SampleLen / 2; i < SampleLen * 3 / 2; i++)
                {
                    datas[index].WaveData[i - SampleLen / 2] = data2[i];
                }

                // The window reaches 200 points to each side of the old peak and is clamped to the
                // array; end2 is exclusive.
                start2 = peak - 200;
                end2 = peak + 200;
                if (start2 < 0)
                {
                    start2 = 0;
                }
                if (end2 >= SampleLen)
                {
                    end2 = SampleLen - 1;
                }

                // The sign of the filtered sample at the old peak chooses between a maximum search
                // and a minimum search.
                if (datas[index].WaveData[peak] >= 0.0f)
                {
                    max = datas[index].WaveData[0];
                    for (int i = start2; i < end2; i++)
                    {
                        if (datas[index].WaveData[i] > max)
                        {
                            max = datas[index].WaveData[i];
                            filteredPeak = i;
                        }
                    }
                }
                else
                {
                    max = datas[index].WaveData[0];
                    for (int i = start2; i < end2; i++)
                    {
                        if (datas[index].WaveData[i] < max)
                        {
                            max = datas[index].WaveData[i];
                            filteredPeak = i;
                        }
                    }
                }
                // Moves the data by filteredPeak - peak: peak 100 and filteredPeak 104 shift
                // everything 4 points left.
                FilterRevise(datas[index].WaveData, SampleLen, peak, filteredPeak);
                data = null;
                data2 = null;
            }          
        }
       
        /// <summary>
        /// Second-order recurrence: each output takes the two previous outputs plus the current and
        /// two previous inputs weighted 1, 2, 1, with coefficients from a = 1e6 / Time and the
        /// cutoff L. The first two samples pass through unchanged. A cutoff out of range returns
        /// and leaves Dest as it was.
        /// </summary>
        private void LowpassFilter(float[] Sour, float[] Dest, int DatLen, float Time, long FiltL)
        {
            if (FiltL < 0 || FiltL > 100000) return;
            int N = DatLen - 1;
            double a;
            float Pi;
            double T;
            double L;
            float B0, B1, B2, a0;
            int i;
            float ii;
            float jj;
            Pi = 3.1415925f;
            L = FiltL;
            a = 1e6f / Time;
            T = a * a + Pi * Pi * L * L + 1.41421356 * Pi * L * a;
            B0 = (float)((2 * a * a - 2.0 * Pi * Pi * L * L) / T);
            B1 = (float)((a * a + Pi * Pi * L * L - 1.41421356 * Pi * L * a) / T);
            B2 = (float)(Pi * Pi * L * L / T);
            for (i = 0; i <= N; i++)
            {
                Dest[i] = Sour[i];
            }
            a0 = Dest[0];
            ii = Dest[1];
            for (i = 2; i <= N; i++)
            {
                jj = Dest[i];
                Dest[i] = -B1 * Dest[i - 2] + B0 * Dest[i - 1] + B2 * (a0 + 2 * ii + jj);
                a0 = ii;
                ii = jj;
            }
        }
        /// <summary>
        /// Uses a = tan(pi * FiltH * Time / 1e6), about 0.00628 for 1000 and 2, and input weights
        /// 1, -2, 1, so a constant input settles to zero output. The first two outputs are built
        /// from zero history.
        /// </summary>
        private void HighpassFilter(float[] Sour, float[] Dest, int DatLen, float Time, long FiltH)
        {
            if (FiltH < 0 || FiltH > 50000) return;

            float a;
            float Pi;
            float B;
            float T;
            float C;
            float a0, a1;
            float b1, b2, b3;
            int N = DatLen - 1;
            int i;
            Pi = (float)Math.PI;
            B = FiltH;
            a = (float)Math.Tan((double)(Pi * B * Time / 1e6f));
            T = (float)(a * a + 1.41421356 * a + 1.0);
            C = -1 * (2 * a * a - 2) / T;
            a1 = (float)((a * a + 1 - 1.41421356 * a) / T);
            a0 = 1 / T;
            for (i = 0; i <= N; i++)
            {
                Dest[i] = Sour[i];
            }
            b1 = Dest[0];
            b2 = Dest[1];
            Dest[0] = a0 * Dest[0];
            Dest[1] = C * Dest[0] + a0 * (Dest[1] - 2 * b1);

            for (i = 2; i <= N; i++)
            {
                b3 = Dest[i];
                Dest[i] = -a1 * Dest[i - 2] + C * Dest[i - 1] + a0 * (b1 - 2 * b2 + b3);
                b1 = b2;
                b2 = b3;
            }

        }
        /// <summary>
        /// Shifts data left when MaxPoint2 - MaxPoint1 is positive and right when it is negative,
        /// filling the vacated end with the edge sample; shifts over 200 are skipped. For -3,
        /// data[i] = data[i - 3] from the end down to i = 4, then indices 3 to 0 take data[0].
        /// </summary>
        private void FilterRevise(float[] data, int dataLen, int MaxPoint1, int MaxPoint2)
        {
            if (Math.Abs(MaxPoint1 - MaxPoint2) > 200) return;
            int ReviseLen = 0;
            int i;
            ReviseLen = MaxPoint2 - MaxPoint1;
            if (ReviseLen > 0)
            {
                for (i = 0; i < dataLen - ReviseLen; i++)
                {
                    data[i] = data[i + ReviseLen];
                }
                for (i = dataLen - ReviseLen; i < dataLen; i++)
                {
                    data[i] = data[dataLen - 1];
                }
            }
            else if (ReviseLen < 0)
            {
                ReviseLen = -ReviseLen;
                for (i = dataLen - 1; i > ReviseLen; i--)
                {
                    data[i] = data[i - ReviseLen];
                }
                for (i = ReviseLen; i >= 0; i--)
                {
                    data[i] = data[0];
                }
            }
        }
        
        private void Fn_IndexEnlarge(int index)
        {
            // Applies the record's Exp gain across the whole of WaveData.
            ExpAmplify(datas[index].WaveData, SampleLen, 0, SampleLen - 1, datas[index].Exp);

        }
        /// <summary>
        /// The gain grows exponentially across firstpoint to lastpoint - 1, and samples from
        /// lastpoint on are multiplied by iExp. With iExp 4 over 0 to 1023, point 0 gets about
        /// 1.0014, point 1022 about 3.997, and point 1023 gets 4. An iExp of 1 or below does
        /// nothing.
        /// </summary>
        void ExpAmplify(float[] data, int len, int firstpoint, int lastpoint, int iExp)
        {
            if (iExp <= 1) return;
            if (lastpoint <= firstpoint) return;
            if (firstpoint < 0) return;

            float index = (float)Math.Log(iExp) / (lastpoint - firstpoint + 1);
            for (int i = firstpoint; i < lastpoint; i++)
            {
                int m = i - firstpoint + 1;
                float gain = (float)Math.Exp(index * m);
                data[i] = data[i] * gain;
            }

            for (int i = lastpoint; i < len; i++)
            {
                data[i] = data[i] * iExp;
            }
        }
        private void Burg(int order, float fStep, int max)
        {

        }

        #endregion
    }
}
