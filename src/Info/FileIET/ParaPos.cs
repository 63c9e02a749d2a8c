/*
 * Holds five integer offsets, one per stored section, each behind a plain get/set property with no
 * checks; all start at 0.
 */
namespace OBDATEC.Info.FileIET
{
    /// <summary>
    /// 各个配置数据的文件偏移地址
    /// </summary>
    public class ParaPos
    {
        #region property
        /// <summary>
        /// The backing fields drop the Pos suffix that their properties carry.
        /// </summary>
        private int proInfo;
        private int samplePara;
        private int channelPara;
        private int sampleData;
        private int analyResult;

        public int ProInfoPos
        {
            get { return proInfo; }
            set { proInfo = value; }
        }
        public int SampleParaPos
        {
            get { return samplePara; }
            set { samplePara = value; }
        }
        public int ChannelParaPos
        {
            get { return channelPara; }
            set { channelPara = value; }
        }

        public int SampleDataPos
        {
            get { return this.sampleData; }
            set { this.sampleData = value; }
        }

        public int AnalyResultPos
        {
            get { return analyResult; }
            set { analyResult = value; }
        }


        #endregion
    }

    
}
