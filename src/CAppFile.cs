/*
 * Loads, holds and saves one measurement project kept in a binary layout. The layout is a 40-byte
 * text header, five int32 section offsets at bytes 40–59, then tagged sections for project info,
 * sample settings, channels, raw waveforms and an optional analysis block. OpenFile parses all of
 * it into the FileIET objects and builds the Lines × Points grid operate, with one DataOperate per
 * measured cell, through SetDataPara. It then restores saved analysis with either the version-200
 * reader or ReadAnaly. GetAnalyResult, SetTestInfoResult and ModifyGroutingLevel work on the cell
 * at LastLine/LastPoint and use the shared Direction. SaveFile replays the bytes captured by
 * OpenFile and appends an analysis block from SaveAnaly, whose layout must match ReadAnaly byte
 * for byte.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using OBDATEC.Info;
using FileIET = OBDATEC.Info.FileIET;

namespace OBDATEC
{
    /// <summary>
    /// Raises PropertyChanged only for ShowLine, InstrumentIndex, SuspiciousResult, Tw and Tz so
    /// bound views refresh; the other public properties and fields change silently.
    /// </summary>
    public class CAppFile:INotifyPropertyChanged
    {
        /// <summary>
        /// Four-byte section tags: the first four bytes of each section, decoded as GB2312 and
        /// trimmed, must equal the matching tag, or OpenFile returns false.
        /// </summary>
        const string proMark = "GCXX";
        const string sampleMark = "SYCS";
        const string channelMark = "TDCS";
        const string sampleDataMark = "SYSJ";
        /// <summary>
        /// Alternative analysis-block tags checked only by OpenFileIETS, each selecting a different
        /// fixed record layout.
        /// </summary>
        private const string SingleMark = "SYSS";
        private const string DoubleMark = "SYSD";
        private const string CrackMark = "SYLF";
        /// <summary>
        /// Tag that SaveFile writes at ParaPos.AnalyResultPos; when opening, a mismatch means "no
        /// analysis" and OpenFile returns true early.
        /// </summary>
        private const string AnalyMark = "SYCJ";
        /// <summary>
        /// Backing values for IsOpen and IsAnaly; the getters hide them while the trial has
        /// expired.
        /// </summary>
        private bool _bIsOpen;
        private bool _bIsAnaly;
         /// <summary>
         /// Index of the wave shown for the focused cell; set it through CurIndexWave so
         /// analyResult follows.
         /// </summary>
         private int _curIndexWave;
        /// <summary>
        /// Zero-based grid cell that the analysis focuses on; GetAnalyResult clamps negatives to 0,
        /// and SaveAnaly stores both values.
        /// </summary>
        public int LastLine = 0;
        public int LastPoint = 0;
        /// <summary>
        /// Analysis direction: 0 works along line LastLine using the point spacing, 1 along column
        /// LastPoint using the line spacing (saved as 0 horizontal, 1 vertical); other values match
        /// neither branch in ModifyGroutingLevel or the scan in SetTestInfoResult.
        /// </summary>
        public int Direction = 0;

        /// <summary>
        /// Row or column the view should display; OpenFile sets it to LastLine or LastPoint
        /// depending on Direction.
        /// </summary>
        private int _showLine;
        private int _instrumentIndex;

        /// <summary>
        /// Per-cell analysis state indexed [line, point] and sized Lines × Points by OpenFile;
        /// cells with no recorded waveform stay null, which is why loops over it check for null.
        /// </summary>
        public DataOperate[,] operate;
        /// <summary>
        /// The opened file's bytes up to where parsing stopped; SaveFile writes them unchanged
        /// before the new analysis block, so SaveFile relies on a prior OpenFile.
        /// </summary>
        byte[] orgBuff;
        int orgLen = 0;

        private string _suspiciousResult;
        /// <summary>
        /// Times computed by SetTestInfoResult in channel mode: Tw for the path around the channel,
        /// Tz for the straight path through the thickness.
        /// </summary>
        private double _tw;
        private double _tz;

        public bool IsOpen
        {
            get
            {
                // While the trial period has expired the project always reports closed, whatever
                // was loaded.
                if (App.IsTrialTimeOut) return false;
                return _bIsOpen;
            }
            set { _bIsOpen = value; }
        }
        public bool IsAnaly
        {
            get
            {
                if (App.IsTrialTimeOut) return false;
                return _bIsAnaly;
            }
            set { _bIsAnaly = value; }
        }

        public int CurIndexWave
        {
            get
            {
                return _curIndexWave;
            }
            set
            {
                // Setting the index re-reads that wave's parameters into analyResult at once, so
                // operate should already be built for the focused cell.
                _curIndexWave = value;
                GetAnalyResult();
            }
        }
        public int ShowLine
        {
            get { return _showLine; }
            set
            {
                _showLine = value;
                OnPropertyChanged("ShowLine");
            }
        }

        public int InstrumentIndex
        {
            get
            {
                return _instrumentIndex;
            }
            set
            {
                // OpenFile writes the instrument lookup straight into the field, which bypasses
                // this notification; SetDefault copies the value into analyResult.InstrumentType.
                _instrumentIndex = value;
                OnPropertyChanged("InstrumentIndex");
            }
        }
        /// <summary>
        /// Byte offsets of the five sections as read from the header; project info is read when its
        /// offset is non-zero and the others when positive; AnalyResultPos is also where SaveFile
        /// writes the analysis block.
        /// </summary>
        public FileIET.ParaPos ParaPos { get; set; }
        public FileIET.ProjectInfo projectInfo { get; set; }
        public FileIET.SamplePara samplePara { get; set; }
        public FileIET.ChanPara chanPara { get; set; }

        /// <summary>
        /// Raw waveforms per cell as loaded; SetDataPara copies from here, so a cell's Data can be
        /// rebuilt from the original samples at any time.
        /// </summary>
        public FileIET.SampleData sampleData { get; set; }
        /// <summary>
        /// Report values for the focused cell and the project, filled by SetDefault, ReadAnaly and
        /// GetAnalyResult; its Speed is also the value SetAllPointSpeed pushes into every wave.
        /// </summary>
        public FileIET.AnalyResult analyResult { get; set; }

        /// <summary>
        /// 复制通道数，复制通道的编号
        /// </summary>
        public int CopyChanNo { get; set; }
        public int CopyIndex { get; set; }


        /// <summary>
        /// 可疑数据判定结果
        /// </summary>
        public string SuspiciousResult
        {
            get { return _suspiciousResult; }
            set { _suspiciousResult = value; OnPropertyChanged("SuspiciousResult"); }
        }

        public double Tw
        {
            get { return _tw; }
            set { _tw = value; OnPropertyChanged("Tw"); }
        }

        public double Tz
        {
            get { return _tz; }
            set { _tz = value; OnPropertyChanged("Tz"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// False only while SaveFile runs; every exit from SaveFile sets it back to true.
        /// </summary>
        public bool BSaved = true;

        public CAppFile()
        {
            // All section objects are created up front so their properties are never null before
            // the first OpenFile.
            ParaPos = new FileIET.ParaPos();
            projectInfo = new FileIET.ProjectInfo();
            samplePara = new FileIET.SamplePara();
            chanPara = new FileIET.ChanPara();
            sampleData = new FileIET.SampleData();
            analyResult = new FileIET.AnalyResult();
        }

        ~CAppFile()
        {

        }

        /// <summary>
        /// Writes exactly len bytes: the UTF-8 bytes of str, zero-padded or cut at len. For
        /// example, "ab" with len 10 gives 2 bytes and 8 zeros; text longer than the 1000-byte
        /// scratch buffer makes BlockCopy throw.
        /// </summary>
        static void WriteToFileUtf8(FileStream writeFile, string str, int len)
        {
            byte[] strBuff = new byte[1000];
            ShareElement.memset(strBuff, 0, 1000);
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(str), 0, strBuff, 0,
                Encoding.UTF8.GetBytes(str).Length);

            writeFile.Write(strBuff, 0, len);
        }

        /// <summary>
        /// Same as WriteToFileUtf8 but in UTF-16, two bytes per code unit: a 100-byte field keeps
        /// at most the first 50 code units, and shorter text is padded with NULs.
        /// </summary>
        static void WriteToFileUnicode(FileStream writeFile, string str, int len)
        {
            byte[] strBuff = new byte[1000];
            ShareElement.memset(strBuff, 0, 1000);
            Buffer.BlockCopy(Encoding.Unicode.GetBytes(str), 0, strBuff, 0,
                Encoding.Unicode.GetBytes(str).Length);

            writeFile.Write(strBuff, 0, len);
        }

        /// <summary>
        /// Writes the four BitConverter bytes of iValue followed by zeros up to len, so
        /// WriteToFile(fs, 0, 124) produces a 124-byte zero block used as reserved padding.
        /// </summary>
        static void WriteToFile(FileStream writeFile, int iValue, int len = 4)
        {
            byte[] strBuff = new byte[1000];
            ShareElement.memset(strBuff, 0, 1000);
            Buffer.BlockCopy(BitConverter.GetBytes(iValue), 0, strBuff, 0,
                BitConverter.GetBytes(iValue).Length);
            writeFile.Write(strBuff, 0, len);
        }

        /// <summary>
        /// Float counterpart: the four bytes of fValue then zeros up to len; every caller passes 4.
        /// </summary>
        static void WriteToFile(FileStream writeFile, float fValue, int len)
        {
            byte[] strBuff = new byte[1000];
            ShareElement.memset(strBuff, 0, 1000);
            Buffer.BlockCopy(BitConverter.GetBytes(fValue), 0, strBuff, 0,
                BitConverter.GetBytes(fValue).Length);
            writeFile.Write(strBuff, 0, len);
        }

        /// <summary>
        /// Decodes len bytes as GB2312 and turns NUL padding into spaces before trimming, so a
        /// padded tag compares equal to its text.
        /// </summary>
        static string Byte2string(byte[] b, int len)
        {
            return Encoding.GetEncoding("gb2312").GetString(b, 0,
                     len).Replace('\0', ' ').Trim();
        }

        /// <summary>
        /// 读取最后一个分析结果
        /// </summary>
        public void GetAnalyResult()
        {
            // Negative indices are clamped to 0 and written back; an index past the grid returns
            // and leaves analyResult untouched.
            LastLine = LastLine < 0 ? 0 : LastLine;
            LastPoint = LastPoint < 0 ? 0 : LastPoint;
            if (LastLine >= projectInfo.Lines || LastPoint >= projectInfo.Points)
            {
                return;
            }
            // Copies values only when the focused cell exists and holds a wave at CurIndexWave;
            // otherwise the previous report values stay.
            if (operate[LastLine, LastPoint] != null && operate[LastLine, LastPoint].datas.Count > CurIndexWave)
            {
                analyResult.HighPass = operate[LastLine, LastPoint].datas[CurIndexWave].HighPass;
                analyResult.LowPass = operate[LastLine, LastPoint].datas[CurIndexWave].LowPass;
                // -1 marks the thickness as unset, and then the sample setting is used; any other
                // value, including one loaded by ReadAnaly, is kept.
                analyResult.SampleParaThickness = analyResult.SampleParaThickness == -1
                    ? samplePara.Thickness
                    : analyResult.SampleParaThickness;
                analyResult.Speed = operate[LastLine, LastPoint].datas[CurIndexWave].Speed;
                analyResult.TimeExpend = operate[LastLine, LastPoint].datas[CurIndexWave].TimeExpend;
                analyResult.Thickness = operate[LastLine, LastPoint].datas[CurIndexWave].Thickness;
                analyResult.FF = operate[LastLine, LastPoint].datas[CurIndexWave].fSpecturmValue;
                analyResult.SpectrumExpend = operate[LastLine, LastPoint].datas[CurIndexWave].SpectrumExpend;
                // Grouting level and compactness belong to the cell, not to an individual wave.
                analyResult.GroutingLevel = operate[LastLine, LastPoint].GroutingLevel;
                analyResult.Compactness = operate[LastLine, LastPoint].Compactness;
            }

        }

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool OpenFile(string filePath, bool bReadAll = true)
        {
            // Status is reset first, so any early false return leaves the object marked closed and
            // unanalysed, with empty channel results.
            IsOpen = false;
            IsAnaly = false;
            SuspiciousResult = null;
            Tw = 0;
            Tz = 0;
            if (filePath == null || filePath.Trim() == "")
            {
                return false;
            }
            if (File.Exists(filePath) == false)
            {
                return false;
            }
            //判断文件类型
            if (!filePath.Substring(filePath.Length - 5, 5).Contains(App.FileProject.fileSuffixName))
            {
                return false;
            }
            try
            {
                // The whole file is read into memory and all later parsing indexes this buffer; a
                // read past its end throws, and the catch below turns that into false.
                var file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                int iFileLen = (int)file.Length;
                var buffer = new byte[iFileLen];
                file.Read(buffer, 0, iFileLen);
                file.Close();
                var iValue = new byte[4];
                var strBuffer = new byte[200];


                //载入工程文件头部信息
                string str = Encoding.GetEncoding("gb2312").GetString(buffer, 0,
                    40).Replace('\0', ' ').Trim();
                int iPos = 40;

                string[] headerFields = str.Split('-');
                if (headerFields[0] != "IXREMEX")
                {
                    return false;
                }

                if (headerFields[1] != "IET")
                {
                    return false;
                }

                // FindIndex yields -1 when the instrument name is not in the list.
                _instrumentIndex = App.FileProject.Equepment.FindIndex(item => item.Equals("IXREMEX-IET(C)"));
                // Throws, and so fails the open, when the version field does not start with a
                // digit.
                int.Parse(headerFields[2].First().ToString());
                int iVersion = Convert.ToInt32(headerFields[2].Replace(".", ""));
                //读入数据长度
                ParaPos.ProInfoPos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;
                ParaPos.SampleParaPos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;
                ParaPos.ChannelParaPos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;
                ParaPos.SampleDataPos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;
                ParaPos.AnalyResultPos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;

                //读入工程参数
                #region 读入工程参数
                if (bReadAll)
                {
                    // Project-info layout after its tag: four 100-byte UTF-16 strings, four int32
                    // grid values, a 100-byte note, a 10-byte day and an 8-byte time in GB2312,
                    // three more 100-byte UTF-16 strings, a 10-byte build day, then a float and
                    // two int32.
                    if (ParaPos.ProInfoPos != 0)
                    {
                        iPos = ParaPos.ProInfoPos;
                        string sMark = Encoding.GetEncoding("gb2312").GetString(buffer, iPos,
                            4).Replace('\0', ' ').Trim();
                        iPos = iPos + 4;
                        if (sMark != proMark)
                        {
                            return false;
                        }
                        // Each UTF-16 field is 100 bytes, up to 50 characters, padded with NULs.
                        projectInfo.StrProName = Encoding.GetEncoding("Unicode").GetString(buffer, iPos,
                            100).Replace('\0', ' ').Trim();
                        iPos = iPos + 100;
                        projectInfo.SavePath = Encoding.GetEncoding("Unicode").GetString(buffer, iPos,
                            100).Replace('\0', ' ').Trim();
                        iPos = iPos + 100;
                        projectInfo.StructureNo = Encoding.GetEncoding("Unicode").GetString(buffer, iPos,
                            100).Replace('\0', ' ').Trim();
                        iPos = iPos + 100;
                        projectInfo.CheckRangeNo = Encoding.GetEncoding("Unicode").GetString(buffer, iPos,
                            100).Replace('\0', ' ').Trim();
                        iPos = iPos + 100;
                        // Lines and Points size both the waveform grid and operate, so this
                        // section has to be read for the grid to be usable.
                        projectInfo.Lines = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        projectInfo.Points = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        projectInfo.PointDis = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        projectInfo.LineDis = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        projectInfo.Note = Encoding.GetEncoding("Unicode").GetString(buffer, iPos,
                            100).Replace('\0', ' ').Trim();
                        iPos = iPos + 100;
                        projectInfo.CheckDay = Encoding.GetEncoding("gb2312").GetString(buffer, iPos,
                            10).Replace('\0', ' ').Trim();
                        iPos = iPos + 10;
                        projectInfo.CheckDate = Encoding.GetEncoding("gb2312").GetString(buffer, iPos,
                            8).Replace('\0', ' ').Trim();
                        iPos = iPos + 8;
                        projectInfo.Checker = Encoding.GetEncoding("Unicode").GetString(buffer, iPos,
                            100).Replace('\0', ' ').Trim();
                        iPos = iPos + 100;
                        projectInfo.CheckCompany = Encoding.GetEncoding("Unicode").GetString(buffer, iPos,
                            100).Replace('\0', ' ').Trim();
                        iPos = iPos + 100;
                        projectInfo.Builder = Encoding.GetEncoding("Unicode").GetString(buffer, iPos,
                            100).Replace('\0', ' ').Trim();
                        iPos = iPos + 100;
                        projectInfo.BuildDay = Encoding.GetEncoding("gb2312").GetString(buffer, iPos,
                            10).Replace('\0', ' ').Trim();
                        iPos = iPos + 10;
                        // A build day that does not parse is replaced by the check day and time
                        // shifted through ShareElement.GetDayToTime with the negated
                        // SystemSet.Age, then formatted back to text.
                        if (IsDate(projectInfo.BuildDay.Trim()) == false)
                        {
                            DateTime tPreTime = ShareElement.GetDayToTime(
                                ShareElement.StrToDateTime(projectInfo.CheckDay + " " + projectInfo.CheckDate),
                                -App.FileProject.SystemSet.Age, 0, 0, 0);
                            projectInfo.BuildDay = ShareElement.DateTimeToStr(tPreTime, 0);
                        }

                        projectInfo.ChannelLength = BitConverter.ToSingle(buffer, iPos);
                        iPos += 4;
                        projectInfo.ChannelDepth = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        projectInfo.ChannelDiameter = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                    }

                    // Sample settings mix int32 fields with single-byte fields; a single-byte
                    // field moves the cursor by one byte instead of four.
                    if (ParaPos.SampleParaPos > 0)
                    {
                        iPos = ParaPos.SampleParaPos;
                        string sMark = Encoding.GetEncoding("gb2312").GetString(buffer, iPos, 4)
                            .Replace('\0', ' ').Trim();
                        iPos = iPos + 4;
                        if (sMark != sampleMark)
                        {
                            return false;
                        }

                        samplePara.SampleModel = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        samplePara.ChanCount = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        iValue = ShareElement.memcpy(buffer, iPos, 1);
                        samplePara.IntevalType = BitConverter.ToInt32(iValue, 0);
                        iPos += 1;
                        samplePara.Inteval = BitConverter.ToSingle(buffer, iPos);
                        iPos += 4;
                        samplePara.SampleLen = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        int iLow = BitConverter.ToInt32(buffer, iPos);
                        // A stored low-pass of 0 is read as 100000; the version-200 analysis
                        // records apply the same default.
                        samplePara.LowPass = iLow == 0 ? 100000 : iLow;
                        iPos += 4;
                        samplePara.HighPass = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        samplePara.Exp = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        iValue = ShareElement.memcpy(buffer, iPos, 1);
                        samplePara.SampleType = BitConverter.ToInt32(iValue, 0);
                        iPos += 1;
                        iValue = ShareElement.memcpy(buffer, iPos, 1);
                        samplePara.SensorNo = BitConverter.ToInt32(iValue, 0);
                        iPos += 1;
                        iValue = ShareElement.memcpy(buffer, iPos, 1);
                        samplePara.ExcitationType = BitConverter.ToInt32(iValue, 0);
                        iPos += 1;
                        samplePara.DelayPoints = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        samplePara.PointDis = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        samplePara.ModelType = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        samplePara.Thickness = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        samplePara.Speed = BitConverter.ToInt32(buffer, iPos);
                        // Seeds analyResult.Speed with the sample speed, which version-200 records
                        // with a zero speed fall back to.
                        analyResult.Speed = samplePara.Speed;
                        iPos += 4;
                        samplePara.TestType = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        // bAnaly is one byte; any non-zero value reads as true.
                        samplePara.bAnaly = BitConverter.ToBoolean(buffer, iPos);
                        iPos += 1;
                    }

                    // Each channel record is 71 bytes: one GB2312 mark byte, a one-byte field, an
                    // int32, a one-byte Integral, then 64 reserved bytes.
                    if (ParaPos.ChannelParaPos > 0)
                    {
                        iPos = ParaPos.ChannelParaPos;
                        string sMark = Encoding.GetEncoding("gb2312").GetString(buffer, iPos, 4)
                            .Replace('\0', ' ').Trim();
                        iPos = iPos + 4;
                        if (sMark != channelMark)
                        {
                            return false;
                        }

                        chanPara.Channels = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        chanPara.Duration = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        // The list is cleared so reopening on the same object does not append to
                        // the old channels.
                        chanPara.Channel.Clear();
                        for (int i = 0; i < chanPara.Channels; i++)
                        {
                            FileIET.Channel channel = new FileIET.Channel();
                            channel.SensorMark = Encoding.GetEncoding("gb2312").GetString(buffer, iPos, 1)
                                .Replace('\0', ' ').Trim();
                            iPos += 1;
                            iValue = ShareElement.memcpy(buffer, iPos, 1);
                            channel.SensorType = BitConverter.ToInt32(iValue, 0);
                            iPos += 1;
                            channel.SensorType = BitConverter.ToInt32(buffer, iPos);
                            iPos += 4;
                            iValue = ShareElement.memcpy(buffer, iPos, 1);
                            channel.Integral = BitConverter.ToInt32(iValue, 0);
                            iPos += 1;
                            iPos += 64;
                            chanPara.Channel.Add(channel);
                        }
                    }

                    if (ParaPos.SampleDataPos > 0)
                    {
                        iPos = ParaPos.SampleDataPos;
                        string sMark = Encoding.GetEncoding("gb2312").GetString(buffer, iPos, 4)
                            .Replace('\0', ' ').Trim();
                        iPos = iPos + 4;
                        if (sMark != sampleDataMark)
                        {
                            return false;
                        }
                        // The grid is sized from the project info just read; each record then
                        // places itself by its stored coordinates.
                        sampleData.ChannelDatas = new FileIET.ChannelData[projectInfo.Lines, projectInfo.Points];
                        sampleData.Checks = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        // 64 reserved bytes follow the check count.
                        iPos += 64;
                        // Bounds check before allocating: each check record has a 152-byte header
                        // (six int32 plus 128 reserved), so 10 checks need at least 1520 bytes
                        // left. The products use long so large counts cannot overflow int.
                        if (sampleData.Checks < 0 || samplePara.SampleLen < 0 ||
                            (long)sampleData.Checks * (6 * 4 + 128) > (long)iFileLen - iPos)
                        {
                            return false;
                        }
                        for (int i = 0; i < sampleData.Checks; i++)
                        {
                            FileIET.ChannelData channel = new FileIET.ChannelData();
                            channel.Hammers = BitConverter.ToInt32(buffer, iPos);
                            iPos += 4;
                            // Coordinates are stored one-based; subtracting 1 gives array indices,
                            // so a stored 1 maps to index 0.
                            channel.MarkLine = BitConverter.ToInt32(buffer, iPos) - 1; //记录下 x
                            iPos += 4;
                            channel.MarkPoint = BitConverter.ToInt32(buffer, iPos) - 1; //记录下 Y
                            iPos += 4;
                            channel.Thinkness1 = BitConverter.ToInt32(buffer, iPos);
                            iPos += 4;
                            channel.Thinkness2 = BitConverter.ToInt32(buffer, iPos);
                            iPos += 4;
                            channel.Thinkness3 = BitConverter.ToInt32(buffer, iPos);
                            iPos += 4;
                            iPos += 128;
                            // Each hammer holds SampleLen floats, so 3 hammers of 1024 samples
                            // need 12288 bytes still in the buffer.
                            if (channel.Hammers < 0 ||
                                (long)channel.Hammers * samplePara.SampleLen * 4 > (long)iFileLen - iPos)
                            {
                                return false;
                            }
                            channel.SampleData = new List<float[]>();
                            for (int j = 0; j < channel.Hammers; j++)
                            {
                                float[] samples = new float[samplePara.SampleLen];
                                for (int k = 0; k < samplePara.SampleLen; k++)
                                {
                                    samples[k] = BitConverter.ToSingle(buffer, iPos);
                                    iPos += 4;
                                }
                                channel.SampleData.Add(samples);
                            }
                            // A later record with the same coordinates replaces an earlier one;
                            // coordinates outside the grid throw and fail the open.
                            sampleData.ChannelDatas[channel.MarkLine, channel.MarkPoint] = channel;
                        }
                    }

                    // operate is built only after every section is parsed and before CurIndexWave
                    // is set, because that setter reads the grid.
                    IsOpen = true;
                    operate = new DataOperate[projectInfo.Lines, projectInfo.Points];
                    LastPoint = 0;
                    LastLine = 0;
                    for (int i = 0; i < projectInfo.Lines; i++)
                    {
                        for (int j = 0; j < projectInfo.Points; j++)
                        {
                            if (sampleData.ChannelDatas[i, j] != null)
                            {
                                // Type -1 creates the DataOperate for the cell and adds one Data
                                // per stored hammer.
                                SetDataPara(i, j, -1, -1);
                            }
                        }
                    }

                    CurIndexWave = 0;
                    // Report defaults come from the project info here, so an analysis header that
                    // ReadAnaly reads later overrides them.
                    SetDefault();
                }
                #endregion

                // Snapshot of the bytes from the file start up to the cursor after the last
                // section parsed: normally the end of the sample data, or byte 60 when bReadAll is
                // false. SaveFile rewrites this prefix verbatim.
                orgBuff = new byte[iPos];
                orgLen = iPos;
                for (int i = 0; i < orgLen; i++)
                {
                    orgBuff[i] = buffer[i];
                }

                // The analysis block is optional; the +4 test makes sure its tag lies inside the
                // file.
                if (ParaPos.AnalyResultPos > 0 && ParaPos.AnalyResultPos + 4 < iFileLen)
                {
                    iPos = ParaPos.AnalyResultPos;
                    strBuffer = ShareElement.memcpy(buffer, iPos, 4);
                    iPos += 4;
                    if (Byte2string(strBuffer, 4) != AnalyMark)
                    {
                        // A wrong tag means no analysis: the open still succeeds but skips the
                        // focus selection and summary steps below.
                        return true;
                    }

                    int iAnalyCount = BitConverter.ToInt32(buffer, iPos);
                    iPos += 4;
                    // Quick mode used by IsFileAnalyse: only whether the record count is positive
                    // matters.
                    if (bReadAll == false)
                    {
                        if (iAnalyCount > 0)
                        {
                            IsAnaly = true;
                        }
                        else
                        {
                            IsAnaly = false;
                        }

                        return true;
                    }
                    // Version 200 uses the older per-record layout, read inline here; every other
                    // version goes through ReadAnaly.
                    if (iVersion == 200)
                    {
                        if (iAnalyCount > 0)
                        {
                            IsAnaly = true;
                            // This layout stores the point before the line, both one-based; values
                            // that come out below zero clamp to 0.
                            int lastPoint = BitConverter.ToInt32(buffer, iPos) - 1;
                            LastPoint = lastPoint > 0 ? lastPoint : 0;
                            iPos += 4;
                            int lastLine = BitConverter.ToInt32(buffer, iPos) - 1;
                            LastLine = lastLine > 0 ? lastLine : 0;
                            iPos += 4;
                            // After 64 reserved bytes, each record is nine int32 plus 128 reserved
                            // bytes, 164 bytes in total.
                            iPos += 64;
                            int iLine2 = 0;
                            int iPoint2 = 0;
                            for (int i = 0; i < iAnalyCount; i++)
                            {
                                // Records address cells one-based, and each addressed cell must
                                // exist in operate.
                                iPoint2 = BitConverter.ToInt32(buffer, iPos) - 1;
                                iPos += 4;
                                iLine2 = BitConverter.ToInt32(buffer, iPos) - 1;
                                iPos += 4;

                                int iCurIndex = BitConverter.ToInt32(buffer, iPos);
                                iPos += 4;
                                // A wave index beyond the cell's list falls back to wave 0; for
                                // example, index 3 on a cell with 3 waves becomes 0.
                                iCurIndex = iCurIndex >= operate[iLine2, iPoint2].datas.Count ? 0 : iCurIndex;
                                operate[iLine2, iPoint2].CurIndex = iCurIndex;
                                operate[iLine2, iPoint2].bAnaly = true;
                                operate[iLine2, iPoint2].AnalyIndex = iCurIndex;

                                int speed = BitConverter.ToInt32(buffer, iPos);
                                iPos += 4;
                                // A zero speed takes the current analyResult.Speed, which each
                                // record then updates, so analyResult ends with the last record's
                                // speed.
                                speed = speed == 0 ? analyResult.Speed : speed;
                                operate[iLine2, iPoint2].datas[iCurIndex].Speed = speed;
                                analyResult.Speed = speed;

                                operate[iLine2, iPoint2].datas[iCurIndex].Thickness =
                                    BitConverter.ToInt32(buffer, iPos);
                                iPos += 4;
                                int lowPass = BitConverter.ToInt32(buffer, iPos);
                                operate[iLine2, iPoint2].datas[iCurIndex].LowPass = lowPass == 0 ? 100000 : lowPass;
                                iPos += 4;
                                operate[iLine2, iPoint2].datas[iCurIndex].HighPass =
                                    BitConverter.ToInt32(buffer, iPos);
                                iPos += 4;
                                operate[iLine2, iPoint2].Direction = BitConverter.ToInt32(buffer, iPos);
                                iPos += 4;
                                operate[iLine2, iPoint2].datas[iCurIndex].IndexSpecturm =
                                    BitConverter.ToInt32(buffer, iPos);
                                iPos += 4;
                                iPos += 128;
                                // Rebuilds the display data of the chosen wave now that its filter
                                // and thickness changed.
                                operate[iLine2, iPoint2].GetShowData(iCurIndex);
                                operate[iLine2, iPoint2].bOprate = false;
                            }
                            // When the stored focus cell has no data, the focus moves to the last
                            // record's cell.
                            if (operate[LastLine, LastPoint] == null)
                            {
                                LastPoint = iPoint2;
                                LastLine = iLine2;
                            }

                            // Applies the final analyResult.Speed to every wave of every cell and
                            // recomputes their spectra.
                            SetAllPointSpeed();
                            CurIndexWave = operate[LastLine, LastPoint].CurIndex;
                            Direction = operate[LastLine, LastPoint].Direction;
                        }
                    }
                    else
                    {
                        if (iAnalyCount > 0)
                        {
                            // Newer layout: a shared header plus variable-length records, parsed
                            // to the end of the buffer.
                            ReadAnaly(buffer, iPos, iFileLen);
                        }
                    }
                }
                if (operate[LastLine, LastPoint] == null)
                {
                    for (int j = 0; j < projectInfo.Lines; j++)
                    {
                        for (int k = 0; k < projectInfo.Points; k++)
                        {
                            if (operate[j, k] != null)
                            {
                                LastLine = j;
                                LastPoint = k;
                            }
                        }
                    }
                }
                // Builds SuspiciousResult and the channel times for the chosen focus.
                SetTestInfoResult();

                if (Direction == 0)
                {
                    ShowLine = LastLine; //切片的状态下跳转到切片界面
                }
                else if (Direction == 1)
                {
                    ShowLine = LastPoint;//深度谱的状态下跳转到深度谱界面
                }
                // Without saved analysis the first wave is shown; the setter also refreshes
                // analyResult.
                if (IsAnaly == false)
                {
                    CurIndexWave = 0;
                }

                return true;
            }
            catch (Exception)
            {
                // Any parse or IO failure becomes a plain false; IsOpen stays true if the failure
                // happened after the grid was built.
                return false;
            }
        }

        /// <summary>
        /// 设置默认分析结果
        /// </summary>
        public void SetDefault()
        {
            // Copies project header fields into the report and resets report-only fields; runs on
            // each full open, before saved analysis is applied.
            analyResult.StrProName = projectInfo.StrProName;
            analyResult.Builder = projectInfo.Builder;
            analyResult.CheckCompany = projectInfo.CheckCompany;
            analyResult.BuildDay = projectInfo.BuildDay;
            analyResult.CheckDay = projectInfo.CheckDay;
            analyResult.CheckRangeNo = projectInfo.CheckRangeNo;
            analyResult.StructureNo = projectInfo.StructureNo;
            analyResult.ItemName = "";
            analyResult.CheckBase = 0;       //记录读取到的那份波形数据的 检测轮数
            analyResult.InstrumentType = _instrumentIndex;
            analyResult.Note = projectInfo.Note;
            analyResult.SampleParaThickness = samplePara.Thickness;
            analyResult.ChannelLength = projectInfo.ChannelLength;
            analyResult.ChannelDepth = projectInfo.ChannelDepth;
            analyResult.ChannelDiameter = projectInfo.ChannelDiameter;
            // Default display ceiling; ReadAnaly overrides it only with a non-zero stored value.
            analyResult.DisplayMaxthickness = 2000;
            analyResult.ChannelNo = "";
        }

        /// <summary>
        /// 设置数据参数
        /// </summary>
        /// <param name="line"></param>
        /// <param name="point"></param>
        /// <param name="type">-2,没有波形数组，-1新增数组，0,修改 1 编辑</param>
        /// <param name="curIndex">-1 所有波形,n为单个波形</param>
        public void SetDataPara(int line, int point, int type = -2, int curIndex = -1)
        {
            // The cell must have stored waveforms. For types other than -1, operate[line, point]
            // must already exist with a Data entry for each wave touched.
            for (int wave = 0; wave < sampleData.ChannelDatas[line, point].SampleData.Count; wave++)
            {
                // The DataOperate and its list are created at the first non-null wave of the cell.
                if (type == -1 && sampleData.ChannelDatas[line, point].SampleData[wave] != null &&
                    operate[line, point] == null)
                {
                    operate[line, point] = new DataOperate();
                    operate[line, point].datas = new List<Data>();
                }

                // Type 0 with a specific curIndex rebuilds only that wave; with -1 it rebuilds
                // every wave.
                if (type == 0 && curIndex != wave && curIndex != -1)
                {
                    continue;
                }

                // Type -2 builds no Data and only reaches the reset and refresh steps after the
                // loop.
                if (type == -2)
                {
                    continue;
                }
                Data data = new Data();
                operate[line, point].SampleLen = samplePara.SampleLen;
                // Three separate copies of the raw wave: WaveData is the one edited and saved,
                // while OrgData and DataRet start equal to it.
                data.OrgData = new float[samplePara.SampleLen];
                data.WaveData = new float[samplePara.SampleLen];
                data.DataRet = new float[samplePara.SampleLen];

                // BlockCopy counts bytes, hence SampleLen * 4 for float arrays.
                Buffer.BlockCopy(sampleData.ChannelDatas[line, point].SampleData[wave], 0, data.WaveData, 0,
                   samplePara.SampleLen * 4);
                Buffer.BlockCopy(sampleData.ChannelDatas[line, point].SampleData[wave], 0, data.OrgData, 0,
                   samplePara.SampleLen * 4);
                Buffer.BlockCopy(sampleData.ChannelDatas[line, point].SampleData[wave], 0, data.DataRet, 0,
                   samplePara.SampleLen * 4);
                data.HighPass = samplePara.HighPass;
                data.LowPass = samplePara.LowPass;
                // Integral comes from the channel selected by samplePara.SensorNo, which must be a
                // valid index into chanPara.Channel.
                data.Integral = chanPara.Channel[samplePara.SensorNo].Integral;
                data.MoveH = 0;
                data.MoveV = 0;
                data.Reverce = 1;
                data.LeftCut = -1;
                data.RightCut = -1;
                data.Speed = samplePara.Speed;
                data.IndexSpecturm = 0;
                operate[line, point].DelayPoints = samplePara.DelayPoints;
                // For example, 1024 samples at an interval of 2 give TimeExpend 2048.
                data.TimeExpend = samplePara.SampleLen * samplePara.Inteval;
                data.Exp = 1;
                operate[line, point].Inteval = samplePara.Inteval;
                data.SpectrumExpend = 80000;
                // The sample rate is 1000000 / Inteval / Exp. With Inteval 2 and Exp 1 it is
                // 500000, so SpectrumLen = 80000 / 500000 * 1024 = 163.84, truncated to 163.
                float sampleRate = 1000000 / samplePara.Inteval / data.Exp;
                data.SpectrumLen = (int)((data.SpectrumExpend / sampleRate) * samplePara.SampleLen);
                data.DataSep = new float[data.SpectrumLen];
                // The first three waves take the three stored thicknesses; any later wave keeps
                // Data's default.
                if (wave == 0)
                {
                    data.Thickness = sampleData.ChannelDatas[line, point].Thinkness1;
                }
                else if (wave == 1)
                {
                    data.Thickness = sampleData.ChannelDatas[line, point].Thinkness2;
                }
                else if (wave == 2)
                {
                    data.Thickness = sampleData.ChannelDatas[line, point].Thinkness3;
                }

                // Type -1 appends; the other types replace the entry at the same index.
                if (type == -1)
                {
                    operate[line, point].datas.Add(data);
                }
                else
                {
                    operate[line, point].datas[wave] = data;
                }

                operate[line, point].GetShowData(wave);
            }

            // New or edited cells lose their analysis: focus wave 0 on creation (kept on edit),
            // not analysed, not suspicious, compactness 1.0, which CalGroutLevel maps to level 0.
            if (type == -1 || type == 1)
            {
                operate[line, point].CurIndex = type == -1 ? 0 : operate[line, point].CurIndex;
                operate[line, point].AnalyIndex = 0;
                operate[line, point].bAnaly = false;
                operate[line, point].bOprate = false;
                operate[line, point].SuspiciousPointStatus = 0;
                operate[line, point].Compactness = 1.0f;
                operate[line, point].GroutingLevel = CalGroutLevel(operate[line, point].Compactness);
            }

            // Refreshes the report from whichever cell is focused, which need not be this one.
            GetAnalyResult();
        }

        /// <summary>
        /// Maps compactness to a level by thresholds: at least 0.95 gives 0, at least 0.85 gives 1,
        /// at least 0.75 gives 2, else 3. So 0.9 gives 1 and 0.5 gives 3; NaN fails every
        /// comparison and gives 3.
        /// </summary>
        public int CalGroutLevel(float compactness)
        {
            int groutLevel = 0;
            if (compactness >= 0.95)
            {
                groutLevel = 0;
            }
            else if (compactness < 0.95 && compactness >= 0.85)
            {
                groutLevel = 1;
            }
            else if (compactness < 0.85 && compactness >= 0.75)
            {
                groutLevel = 2;
            }
            else
            {
                groutLevel = 3;
            }
            return groutLevel;
        }

        /// <summary>
        /// Runs OpenFile in quick mode on this same object, so it resets IsOpen, IsAnaly,
        /// SuspiciousResult, Tw and Tz and overwrites ParaPos of any loaded project; returns false
        /// when the open fails.
        /// </summary>
        public bool IsFileAnalyse(string filepath)
        {
            bool bResult = false;
            if (File.Exists(filepath) && OpenFile(filepath, false))
            {
                bResult = IsAnaly;
            }

            return bResult;
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool SaveFile(string filePath = "", bool isAnaly = false)
        {
            // BSaved is false only during the write; an empty path fails before the disk is
            // touched.
            BSaved = false;
            if (filePath == null || filePath.Trim() == "")
            {
                BSaved = true;
                return false;
            }
            // New header version text; it is written only when analysis records are saved.
            string date = DateTime.Now.ToString("yyyyMMdd");
            string version = "IXREMEX-IET-5.0.0-" + date;
            int i = 0, j = 0;
            FileStream writeFile = null;
            try
            {
                // Create truncates any existing file, so the output is rebuilt from orgBuff rather
                // than edited in place.
                writeFile = new FileStream(filePath, FileMode.Create);
                byte[] strBuffer = new byte[1000];
                byte[] bInt = new byte[1000];
                ShareElement.memset(strBuffer, 0, 1000);
                ShareElement.memset(bInt, 0, 1000);
                // Original bytes first, then the analysis block at the original AnalyResultPos; an
                // offset past the copied prefix leaves a gap that reads back as zeros.
                writeFile.Write(orgBuff, 0, orgLen);
                writeFile.Seek(ParaPos.AnalyResultPos, SeekOrigin.Begin);
                WriteToFileUtf8(writeFile, AnalyMark, 4);

                // Counts analysed cells; with isAnaly false the count is written as 0, so a later
                // open treats the project as unanalysed.
                int iAnalyCount = 0;
                if (isAnaly)
                {
                    for (i = 0; i < projectInfo.Lines; i++)
                    {
                        for (j = 0; j < projectInfo.Points; j++)
                        {
                            if (operate[i, j] != null && operate[i, j].bAnaly)
                            {
                                iAnalyCount++;
                            }
                        }
                    }
                }

                WriteToFile(writeFile, iAnalyCount);
                if (isAnaly && iAnalyCount > 0)
                {
                    SaveAnaly(writeFile);
                    // Rewriting the 40-byte header to version 5.0.0 makes the next OpenFile use
                    // ReadAnaly rather than the version-200 reader.
                    writeFile.Seek(0, SeekOrigin.Begin);
                    WriteToFileUtf8(writeFile, version, 40);
                }
                writeFile.Close();
            }
            catch
            {
                // A write error closes the stream and reports failure, and a partly written file
                // can remain.
                if (writeFile != null) writeFile.Close();
                BSaved = true;
                return false;
            }
            BSaved = true;
            return true;
        }

        /// <summary>
        /// Parses the block SaveAnaly writes, starting after its tag and count. The 1080-byte
        /// header holds nine 100-byte UTF-16 strings, two 10-byte days, nine four-byte values and
        /// 124 reserved bytes, and must stay in step with SaveAnaly.
        /// </summary>
        int ReadAnaly(byte[] buff, int index, int len)
        {
            analyResult.StrProName = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.ItemName = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.Builder = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.CheckCompany = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.CheckBase = BitConverter.ToInt32(buff, index);
            index += 4;
            analyResult.InstrumentType = BitConverter.ToInt32(buff, index);
            index += 4;
            analyResult.BuildDay = Encoding.GetEncoding("gb2312").GetString(buff, index, 10)
                .Replace('\0', ' ').Trim();
            index += 10;
            analyResult.CheckDay = Encoding.GetEncoding("gb2312").GetString(buff, index, 10)
                .Replace('\0', ' ').Trim();
            index += 10;
            analyResult.CheckRangeNo = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.StructureNo = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.CheckNo = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.Note = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.SampleParaThickness = BitConverter.ToInt32(buff, index);
            index += 4;
            // The focus cell is stored zero-based here, line before point, unlike the version-200
            // layout.
            LastLine = BitConverter.ToInt32(buff, index);
            index += 4;
            LastPoint = BitConverter.ToInt32(buff, index);
            index += 4;
            analyResult.ChannelNo = Encoding.GetEncoding("Unicode").GetString(buff, index, 100)
                .Replace('\0', ' ').Trim();
            index += 100;
            analyResult.ChannelLength = BitConverter.ToSingle(buff, index);
            index += 4;
            analyResult.ChannelDepth = BitConverter.ToInt32(buff, index);
            index += 4;
            analyResult.ChannelDiameter = BitConverter.ToInt32(buff, index);
            index += 4;
            int displayMaxthickness = BitConverter.ToInt32(buff, index);
            if (displayMaxthickness != 0)
            {
                analyResult.DisplayMaxthickness = displayMaxthickness;
            }
            index += 4;
            index += 124;
            // IsAnaly becomes true if any record carries analysed flag 1.
            IsAnaly = false;
            // Records run until fewer than 11 bytes remain, so the stored count does not bound the
            // loop. Each record is 212 + 4 * SampleLen bytes, for example 4308 bytes for 1024
            // samples.
            while (index + 10 < len)
            {
                int wave = BitConverter.ToInt32(buff, index);
                index += 4;
                // A negative wave index is treated as wave 0.
                if (wave < 0)
                {
                    wave = 0;
                }

                int iLine = BitConverter.ToInt32(buff, index);
                index += 4;
                int iPoint = BitConverter.ToInt32(buff, index);
                index += 4;
                int iAnaly = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].bAnaly = iAnaly == 1 ? true : false;
                if (IsAnaly == false)
                {
                    IsAnaly = operate[iLine, iPoint].bAnaly;
                }
                operate[iLine, iPoint].CurIndex = wave;
                operate[iLine, iPoint].AnalyIndex = wave;
                // Each record also sets the shared Direction, so the last record's direction
                // remains.
                operate[iLine, iPoint].Direction = Direction = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].HighPass = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].LowPass = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].TimeExpend = BitConverter.ToSingle(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].Integral = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].MoveH = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].MoveV = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].Reverce = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].Thickness = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].Speed = BitConverter.ToInt32(buff, index);
                // analyResult.Speed tracks each record and ends as the last record's speed.
                analyResult.Speed = operate[iLine, iPoint].datas[wave].Speed;
                index += 4;
                operate[iLine, iPoint].datas[wave].Exp = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].IndexSpecturm = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].SpectrumExpend = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].LeftCut = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].datas[wave].RightCut = BitConverter.ToInt32(buff, index);
                index += 4;
                // The saved, edited waveform replaces WaveData; OrgData keeps the raw samples from
                // SetDataPara.
                for (int i = 0; i < samplePara.SampleLen; i++)
                {
                    operate[iLine, iPoint].datas[wave].WaveData[i] = BitConverter.ToSingle(buff, index);
                    index += 4;
                }
                operate[iLine, iPoint].GetShowData(wave);
                operate[iLine, iPoint].bOprate = false;

                operate[iLine, iPoint].SuspiciousPointStatus = BitConverter.ToInt32(buff, index);
                index += 4;
                operate[iLine, iPoint].GroutingLevel = BitConverter.ToInt32(buff, index);
                index += 4;
                // Spreads the stored level over the record's whole line or column, using the
                // Direction just read; later records overwrite any overlap.
                ModifyGroutingLevel(iLine, iPoint, operate[iLine, iPoint].GroutingLevel);
                index += 128;
            }
            // The focus wave follows the saved focus cell, which must exist in operate.
            CurIndexWave = operate[LastLine, LastPoint].CurIndex;
            return index;
        }

        /// <summary>
        /// Writes the analysis header and then one record per analysed cell in row-major order,
        /// mirroring ReadAnaly field for field; any change here needs the same change there.
        /// </summary>
        int SaveAnaly(FileStream fileStream)
        {
            WriteToFileUnicode(fileStream, analyResult.StrProName, 100);
            WriteToFileUnicode(fileStream, analyResult.ItemName, 100);
            WriteToFileUnicode(fileStream, analyResult.Builder, 100);
            WriteToFileUnicode(fileStream, analyResult.CheckCompany, 100);
            WriteToFile(fileStream, analyResult.CheckBase);
            WriteToFile(fileStream, analyResult.InstrumentType);
            // Days are written as UTF-8 but read back as GB2312; the two agree for ASCII text such
            // as digits and separators.
            WriteToFileUtf8(fileStream, analyResult.BuildDay, 10);
            WriteToFileUtf8(fileStream, analyResult.CheckDay, 10);
            WriteToFileUnicode(fileStream, analyResult.CheckRangeNo, 100);
            WriteToFileUnicode(fileStream, analyResult.StructureNo, 100);
            WriteToFileUnicode(fileStream, analyResult.CheckNo, 100);
            WriteToFileUnicode(fileStream, analyResult.Note, 100);
            WriteToFile(fileStream, analyResult.SampleParaThickness);
            // Saved zero-based, line then point, as ReadAnaly expects.
            WriteToFile(fileStream, LastLine);
            WriteToFile(fileStream, LastPoint);
            WriteToFileUnicode(fileStream, analyResult.ChannelNo, 100);
            WriteToFile(fileStream, analyResult.ChannelLength, 4);
            WriteToFile(fileStream, analyResult.ChannelDepth);
            WriteToFile(fileStream, analyResult.ChannelDiameter);
            WriteToFile(fileStream, analyResult.DisplayMaxthickness);
            // 124 zero bytes of reserved space close the 1080-byte header.
            WriteToFile(fileStream, 0, 124);
            for (int i = 0; i < projectInfo.Lines; i++)
            {
                for (int j = 0; j < projectInfo.Points; j++)
                {
                    if (operate[i, j] != null && operate[i, j].bAnaly)
                    {
                        // Saves the wave that was analysed, which need not be the one currently
                        // shown.
                        int iWave = operate[i, j].AnalyIndex;
                        WriteToFile(fileStream, iWave);
                        WriteToFile(fileStream, i);                //记录分析波形的线序号
                        WriteToFile(fileStream, j);              //记录分析波形的点序号
                        int iBanaly = operate[i, j].bAnaly == true ? 1 : 0;
                        WriteToFile(fileStream, iBanaly);               //记录该点是否被分析过
                        // Every record stores the shared Direction and, below, analyResult.Speed,
                        // so after a reload all cells share those two values.
                        WriteToFile(fileStream, Direction);      //记录测点的分析方向  0  水平  1  垂直
                        WriteToFile(fileStream, operate[i, j].datas[iWave].HighPass);  //记录高通值
                        WriteToFile(fileStream, operate[i, j].datas[iWave].LowPass);   //记录低通值
                        WriteToFile(fileStream, operate[i, j].datas[iWave].TimeExpend, 4);  //记录时间放大倍数
                        WriteToFile(fileStream, operate[i, j].datas[iWave].Integral);    //记录增益
                        WriteToFile(fileStream, operate[i, j].datas[iWave].MoveH);       //记录水平位移
                        WriteToFile(fileStream, operate[i, j].datas[iWave].MoveV);       //记录垂直位移

                        WriteToFile(fileStream, operate[i, j].datas[iWave].Reverce);     //记录是否倒相
                        WriteToFile(fileStream, operate[i, j].datas[iWave].Thickness); //记录厚度
                        WriteToFile(fileStream, analyResult.Speed);   //记录波速
                        WriteToFile(fileStream, operate[i, j].datas[iWave].Exp);   //记录振幅值
                        WriteToFile(fileStream, operate[i, j].datas[iWave].IndexSpecturm);  //记录选择频谱
                        WriteToFile(fileStream, operate[i, j].datas[iWave].SpectrumExpend);  //记录频谱范围
                        WriteToFile(fileStream, operate[i, j].datas[iWave].LeftCut); //左剪切
                        WriteToFile(fileStream, operate[i, j].datas[iWave].RightCut);  //右剪切
                        // Writes SampleLen floats, so WaveData must be at least that long.
                        for (int k = 0; k < samplePara.SampleLen; k++)
                        {
                            WriteToFile(fileStream,
                                        operate[i, j].datas[iWave].WaveData[k], 4);
                            //记录波形数据
                        }
                        WriteToFile(fileStream, operate[i, j].SuspiciousPointStatus); //记录该数据是否被判为可疑
                        WriteToFile(fileStream, operate[i, j].GroutingLevel);//当前分析点的密实度等级
                        // 128 reserved bytes end each record.
                        WriteToFile(fileStream, 0, 128);
                    }
                }
            }
            // Always returns 1.
            return 1;
        }

        /// <summary>
        /// Reads only the header and the analysis block to report a wave speed through iSpeed,
        /// which stays 0 when none is found. It builds no grid, leaves IsOpen false and does not
        /// check the path suffix the way OpenFile does.
        /// </summary>
        public bool OpenFileIETS(string filePath, out int iSpeed)
        {
            iSpeed = 0;
            IsOpen = false;
            IsAnaly = false;
            if (filePath == null || filePath.Trim() == "")
            {
                return false;
            }
            if (File.Exists(filePath) == false)
            {
                return false;
            }
            try
            {
                var file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                long iFileLen = file.Length;
                var buffer = new byte[iFileLen];
                file.Read(buffer, 0, (int)iFileLen);
                file.Close();
                int iPos = 0;
                var iValue = new byte[4];
                var strBuffer = new byte[200];


                //载入工程文件头部信息
                string str = Encoding.GetEncoding("gb2312").GetString(buffer, 0,
                    40).Replace('\0', ' ').Trim();
                iPos = 40;

                // Same header checks as OpenFile; a version field that is not numeric throws and
                // returns false.
                string[] headerFields = str.Split('-');
                if (headerFields[0] != "IXREMEX")
                {
                    return false;
                }

                if (headerFields[1] != "IET")
                {
                    return false;
                }
                int.Parse(headerFields[2].First().ToString());
                int iVersion = Convert.ToInt32(headerFields[2].Replace(".", ""));
                //读入数据长度
                int iPropos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;
                int iParapos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;
                int iChanpos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;
                int iSamplepos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;
                int iAnalyPos = BitConverter.ToInt32(buffer, iPos);
                iPos += 4;

                // Version 500 headers carry a sixth int32 at byte 60, the offset of a stored speed
                // value.
                int iSpeedPos = 0;
                if (iVersion == 500)
                {
                    iSpeedPos = BitConverter.ToInt32(buffer, iPos);
                }
                //读入工程参数
                #region 读入工程参数
                if (iAnalyPos > 0)
                {
                    iPos = iAnalyPos;

                    var byMark = ShareElement.memcpy(buffer, iPos, 4);
                    string sMark = Byte2string(byMark, 4);
                    iPos = iPos + 4;
                    // Single-tag layout: count, an analysed flag byte, index, speed, low and high
                    // pass, max thickness, then 128 reserved bytes; the low and high pass go
                    // straight into analyResult.
                    if (sMark == SingleMark)
                    {
                        //取额外波形数组的长度
                        int iSpareCount = BitConverter.ToInt32(buffer, iPos);
                        iPos = iPos + 4;
                        // One flag byte; any non-zero value reads as true.
                        IsAnaly = BitConverter.ToBoolean(buffer, iPos);
                        iPos += 1;
                        int index = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        int tSpeed = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        analyResult.LowPass = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        analyResult.HighPass = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        int iMaxThickness = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;

                        iPos += 128;
                        // The stored speed is reported only when the block says the data was
                        // analysed.
                        if (IsAnaly)
                        {
                            iSpeed = tSpeed;                                                       //更新波速
                        }

                    }
                    else if (sMark == DoubleMark)
                    {
                        //取额外波形数组的长度
                        int iSpareCount = BitConverter.ToInt32(buffer, iPos);
                        // Double-tag layout: count and analysed flag, then speed, move span and
                        // count, max and min thickness, index, a reserved int32, three floats and
                        // 128 bytes; only the speed is used.
                        iPos = iPos + 4;
                        IsAnaly = BitConverter.ToBoolean(buffer, iPos);
                        iPos += 1;
                        int tSpeed = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        float fMoveSpan = BitConverter.ToSingle(buffer, iPos);
                        iPos += 4;
                        int iMoveCount = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        int iMaxThickness = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        int iMinThickness = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        int index = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        int reserve = BitConverter.ToInt32(buffer, iPos);
                        iPos += 4;
                        float aOscope = BitConverter.ToSingle(buffer, iPos);
                        iPos += 4;
                        float bOscope = BitConverter.ToSingle(buffer, iPos);
                        iPos += 4;
                        float cOscope = BitConverter.ToSingle(buffer, iPos);
                        iPos += 4;

                        iPos += 128;
                        if (IsAnaly)
                        {
                            iSpeed = tSpeed;
                        }
                    }
                    // For version 500 the value at iSpeedPos overrides both layouts, even when the
                    // block is not marked analysed or neither tag matched.
                    if (iVersion == 500 && iPos < iFileLen && iSpeedPos > 0)
                    {
                        iPos = iSpeedPos;
                        iSpeed = BitConverter.ToInt32(buffer, iPos);
                    }
                }
                #endregion

                // Returns true even when the tag matched neither layout, leaving iSpeed at 0
                // unless the version-500 override applied.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when DateTime.Parse accepts the text under the current culture.
        /// </summary>
        public bool IsDate(string strDate)
        {
            try
            {
                DateTime.Parse(strDate);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 计算灌浆的密实度以及判定该测点附近 依次存在可疑空洞、偏小、偏大
        /// </summary>
        public void SetTestInfoResult(bool levelReadonly = true)
        {
            // Builds the result text for the focused cell: channel mode also computes Tw, Tz and
            // compactness, while the other modes list suspicious cells across the grid.
            switch (App.FileProject.softType)
            {
                case SoftType.Channel:
                    // The channel label is X plus the one-based line, or Y plus the one-based
                    // point, depending on Direction.
                    analyResult.ChannelNo = Direction == 0 ? string.Format("X{0}", LastLine + 1) : string.Format("Y{0}", LastPoint + 1);
                    int sampleParaThickness = analyResult.SampleParaThickness;
                    float channelLength = analyResult.ChannelLength;
                    int channelDiameter = analyResult.ChannelDiameter;
                    int channelDepth = analyResult.ChannelDepth;
                    int speed = analyResult.Speed;
                    // Path around a round channel, with r = diameter/2, d = depth and T =
                    // thickness. The two square roots are the tangent lengths from each face to
                    // the circle, and the last term is the arc r·(π − acos(r/(d+r)) −
                    // acos(r/(T−d−r))) between the tangent points.
                    double WL = Math.Sqrt(Math.Pow((channelDepth + channelDiameter / 2f), 2) - Math.Pow((channelDiameter / 2f), 2)) + Math.Sqrt(Math.Pow((sampleParaThickness - channelDepth - channelDiameter / 2f), 2) - Math.Pow((channelDiameter / 2f), 2)) + (Math.PI - Math.Acos(channelDiameter / (2f * channelDepth + channelDiameter)) - Math.Acos(channelDiameter / (2f * sampleParaThickness - 2f * channelDepth - channelDiameter))) * (channelDiameter / 2f);
                    // Two-way times are 2 × length × 10^-3 / speed × 10^6, so T = 300 and speed
                    // 4000 give Tz = 150; a zero speed yields infinity rather than an exception
                    // because the division is in double.
                    Tw = 2 * WL * Math.Pow(10, -3) / speed * Math.Pow(10, 6);
                    Tz = 2.0 * sampleParaThickness * Math.Pow(10, -3) / speed * Math.Pow(10, 6);
                    SuspiciousResult = string.Empty;
                    List<string> slightPoints = new List<string>();
                    List<string> seriousPoints = new List<string>();
                    int decrease = 0;
                    int interbal = 0;
                    // Scans only the focused row (Direction 0) or column (Direction 1). Status 2
                    // counts as slight and 3 as serious; the spacing used is the point distance or
                    // the line distance respectively.
                    for (int i = 0; i < projectInfo.Lines; i++)
                    {
                        for (int j = 0; j < projectInfo.Points; j++)
                        {
                            if (Direction == 0 && LastLine == i)
                            {
                                interbal = projectInfo.PointDis;
                                if (operate[i, j] != null && operate[i, j].SuspiciousPointStatus == 2)
                                {
                                    slightPoints.Add(string.Format("(x{0},y{1})", i + 1, j + 1));
                                }
                                if (operate[i, j] != null && operate[i, j].SuspiciousPointStatus == 3)
                                {
                                    seriousPoints.Add(string.Format("(x{0},y{1})", i + 1, j + 1));
                                }
                            }
                            if (Direction == 1 && LastPoint == j)
                            {
                                interbal = projectInfo.LineDis;
                                if (operate[i, j] != null && operate[i, j].SuspiciousPointStatus == 2)
                                {
                                    slightPoints.Add(string.Format("(x{0},y{1})", i + 1, j + 1));
                                }
                                if (operate[i, j] != null && operate[i, j].SuspiciousPointStatus == 3)
                                {
                                    seriousPoints.Add(string.Format("(x{0},y{1})", i + 1, j + 1));
                                }
                            }
                        }
                    }
                    // Every flagged cell counts the same toward the defect length, whatever its
                    // severity.
                    decrease += slightPoints.Count;
                    decrease += seriousPoints.Count;
                    string slightText = null;
                    string seriousText = null;
                    if (slightPoints.Count > 0)
                    {
                        slightText = string.Format("{0}附近存在轻微灌浆缺陷，", string.Join(",", slightPoints));
                    }
                    if (seriousPoints.Count > 0)
                    {
                        seriousText = string.Format("{0}附近存在严重灌浆缺陷，", string.Join(",", seriousPoints));
                    }
                    if (slightText != null || seriousText != null)
                    {
                        SuspiciousResult += "测点" + slightText + seriousText;
                    }

                    // Compactness = 1 − count × spacing × 0.01 / ChannelLength. For example, 2
                    // flagged cells, spacing 500 and length 20 give 1 − 10/20 = 0.5; with no
                    // flagged cells it is 1.
                    operate[LastLine, LastPoint].Compactness = 1 - (decrease * interbal) * 0.01f / channelLength;
                    SuspiciousResult += string.Format("灌浆密实度为{0}，", operate[LastLine, LastPoint].Compactness.ToString("P"));
                    // By default the stored level is kept; passing false recomputes it from
                    // compactness and spreads it along the whole hole.
                    if (levelReadonly == false)
                    {
                        ModifyGroutingLevel(LastLine, LastPoint, CalGroutLevel(operate[LastLine, LastPoint].Compactness));
                    }
                    // The level indexes App.FileProject.Level, so it must lie within that list's
                    // range.
                    SuspiciousResult += string.Format("密实度等级为{0}。", App.FileProject.Level[operate[LastLine, LastPoint].GroutingLevel]);
                    // Refreshes analyResult so it carries the new compactness and level.
                    GetAnalyResult();
                    break;
                default:
                    // Other modes count every grid position, measured or not, and list cells with
                    // status 1 as one-based (line,point) pairs.
                    SuspiciousResult = string.Format("测区范围内共计{0}个测点，", projectInfo.Lines * projectInfo.Points);
                    List<string> points = new List<string>();
                    for (int i = 0; i < projectInfo.Lines; i++)
                    {
                        for (int j = 0; j < projectInfo.Points; j++)
                        {
                            if (operate[i, j] != null && operate[i, j].SuspiciousPointStatus == 1)
                            {
                                points.Add(string.Format("({0},{1})", i + 1, j + 1));
                            }
                        }
                    }
                    if (points.Count > 0)
                    {
                        // A softType other than Quality or Combination adds no sentence, even when
                        // cells are flagged.
                        if (App.FileProject.softType == SoftType.Quality)
                        {
                            SuspiciousResult += string.Format("其中测点{0}为可疑测点。", string.Join(",", points));
                        }
                        else if (App.FileProject.softType == SoftType.Combination)
                        {
                            // Ratio of flagged cells to all grid positions in percent format; for
                            // example, 3 of 50 shows as 6.00% (culture spacing aside).
                            SuspiciousResult += string.Format("其中测点{0}附近存在空鼓，存在空鼓的测点比例为{1}", string.Join(",", points), (points.Count / ((float)(projectInfo.Lines * projectInfo.Points))).ToString("P"));
                        }
                    }
                    else
                    {
                        SuspiciousResult += "未发现可疑测点。";
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies one level to a whole hole: Direction 0 sets every existing cell on that line, 1
        /// every existing cell at that point, and other directions change nothing; the coordinate
        /// not used by the direction is ignored.
        /// </summary>
        public void ModifyGroutingLevel(int line, int point, int level)
        {
            if (Direction == 0)
            {
                for (int i = 0; i < projectInfo.Points; i++)
                {
                    if (operate[line, i] != null)
                    {
                        operate[line, i].GroutingLevel = level;
                    }
                }
            }
            if (Direction == 1)
            {
                for (int i = 0; i < projectInfo.Lines; i++)
                {
                    if (operate[i, point] != null)
                    {
                        operate[i, point].GroutingLevel = level;
                    }
                }
            }
        }//修改整个孔中密实度等级

        /// <summary>
        /// Pushes analyResult.Speed into every wave of every measured cell and recomputes each
        /// wave's spectrum value, so per-wave speeds read from the file do not survive this call.
        /// </summary>
        public void SetAllPointSpeed()
        {
            for (int i = 0; i < projectInfo.Lines; i++)
            {
                for (int j = 0; j < projectInfo.Points; j++)
                {
                    if (operate[i, j] != null && operate[i, j].datas.Count > 0)
                    {
                        for (int k = 0; k < operate[i, j].datas.Count; k++)
                        {
                            operate[i, j].datas[k].Speed = analyResult.Speed;
                            operate[i, j].SetSpecturmValue(k);
                        }
                    }
                }
            }

        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means an unsubscribe on another thread between the check
            // and the call cannot turn it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
