/*
 * Holds one hammer blow's waveform arrays along with the filter, display and analysis settings for
 * it. MainWindow's paste copies the filter, shift, inversion, cut and range fields from one
 * instance to another, and each hammer keeps its own arrays. Time and spectrum refinement halve
 * TimeExpend and SpectrumExpend.
 */
namespace OBDATEC.Info
{
    /// <summary>
    /// 单次锤击的波形数据及其分析参数
    /// </summary>
    public class Data
    {
        public float[] OrgData;                 //原始波形
        public float[] WaveData;                //滤波后的波形
        public float[] DataRet;                 //显示波形
        public float[] DataSep;                 //频谱
        public float[] DataChromatogramSep;     //色谱用频谱
        public int HighPass;                    //高通
        public int LowPass;                     //低通
        /// <summary>
        /// Spectrum refinement halves SpectrumExpend only while SpectrumLen is at least 4.
        /// </summary>
        public int SpectrumLen;
        public int ChromatogramSpectrumLen;
        public int Integral;                    //增益
        public int MoveH;                       //水平位移
        public int MoveV;                       //垂直位移
        public int Reverce;                     //倒相 1/-1
        public int Thickness;                   //厚度
        public int Speed;                       //波速
        public int Exp;                         //振幅
        public int IndexSpecturm;               //选择频谱点
        public int SpectrumExpend;              //频谱范围
        /// <summary>
        /// LeftCut and RightCut are used only while the project-wide cut switch is on.
        /// </summary>
        public int LeftCut;                     //左剪切
        public int RightCut;                    //右剪切
        public float TimeExpend;                //时间范围
        public float m_fFmax;                   //最大频谱点的频率
        public float fSpecturmValue;            //选择频谱点的频率
        public float fMaxY;                     //波形最大绝对值
        public float SpectrumMaxY;              //频谱最大值
    }
}
