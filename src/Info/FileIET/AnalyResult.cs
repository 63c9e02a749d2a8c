/*
 * A bindable record of one analysis: project and inspection text, wave-processing settings such as
 * filter cutoffs and spectrum and time spans, and results such as Thickness, FF, Compactness and
 * GroutingLevel. Each setter stores its value and raises PropertyChanged under the property's own
 * name. Nothing compares against the old value, so assigning an equal value still notifies. The
 * copy constructor and Copy carry over only the two filter cutoffs.
 */
using System.ComponentModel;


namespace OBDATEC.Info.FileIET
{
    public class AnalyResult:INotifyPropertyChanged
    {
       
        #region property
        public string StrProName
        {
            get { return _strProName; }
            set { _strProName = value; OnPropertyChanged("StrProName"); }
        }

        public string ItemName
        {
            get { return _itemName; }
            set { _itemName = value; OnPropertyChanged("ItemName"); }
        }
        public string Builder
        {
            get { return _builder; }
            set { _builder = value; OnPropertyChanged("Builder"); }
        }
        public string CheckCompany
        {
            get { return _checkCompany; }
            set { _checkCompany = value; OnPropertyChanged("CheckCompany"); }
        }
        public int CheckBase
        {
            get { return _checkBase; }
            set { _checkBase = value; OnPropertyChanged("CheckBase"); }
        }

        public int InstrumentType
        {
            get { return _instrumentType; }
            set { _instrumentType = value; OnPropertyChanged("InstrumentType"); }
        }

        public string BuildDay
        {
            get { return _buildDay; }
            set { _buildDay = value; OnPropertyChanged("BuildDay"); }
        }

        public string CheckDay
        {
            get { return _checkDay; }
            set { _checkDay = value; OnPropertyChanged("CheckDay"); }
        }

        public string CheckRangeNo
        {
            get { return _checkRangeNo; }
            set { _checkRangeNo = value; OnPropertyChanged("CheckRangeNo"); }
        }
        public string StructureNo
        {
            get { return _structureNo; }
            set { _structureNo = value; OnPropertyChanged("StructureNo"); }
        }
        public string CheckNo
        {
            get { return _checkNo; }
            set { _checkNo = value; OnPropertyChanged("CheckNo"); }
        }
        public string Note
        {
            get { return _note; }
            set { _note = value; OnPropertyChanged("Note"); }
        }
        /// <summary>
        /// Read by DataOperate.SetSpecturmValue, which sets a record's Thickness to Speed * 1000 /
        /// 2 / fF; with the default 1 and fF 9766, that truncates to 0.
        /// </summary>
        public int Speed
        {
            get { return _speed; }
            set { _speed = value; OnPropertyChanged("Speed"); }
        }
        public int SampleParaThickness
        {
            get { return _sampleParaThickness; }
            set { _sampleParaThickness = value; OnPropertyChanged("SampleParaThickness"); }
        }
        /// <summary>
        /// Filter cutoffs, the only values the copy constructor and Copy transfer.
        /// </summary>
        public int LowPass
        {
            get { return _lowPass; }
            set { _lowPass = value; OnPropertyChanged("LowPass"); }
        }
        public int HighPass
        {
            get { return _highPass; }
            set { _highPass = value; OnPropertyChanged("HighPass"); }
        }
        public int SpectrumExpend
        {
            get { return _spectrumExpend; }
            set { _spectrumExpend = value; OnPropertyChanged("SpectrumExpend"); }
        }
        public float TimeExpend
        {
            get { return _timeExpend; }
            set { _timeExpend = value; OnPropertyChanged("TimeExpend"); }
        }

        public int Thickness
        {
            get { return _thickness; }
            set { _thickness = value; OnPropertyChanged("Thickness"); }
        }
        public float FF
        {
            get { return _fF; }
            set { _fF = value; OnPropertyChanged("FF"); }
        }

        public string ChannelNo
        {
            get { return _channelNo; }
            set { _channelNo = value; OnPropertyChanged("ChannelNo"); }
        }

        public float ChannelLength
        {
            get { return _channelLength; }
            set { _channelLength = value; OnPropertyChanged("ChannelLength"); }
        }
        public int ChannelDepth
        {
            get { return _channelDepth; }
            set { _channelDepth = value; OnPropertyChanged("ChannelDepth"); }
        }
        public int ChannelDiameter
        {
            get { return _channelDiameter; }
            set { _channelDiameter = value; OnPropertyChanged("ChannelDiameter"); }
        }

        public int DisplayMaxthickness
        {
            get { return _displayMaxthickness; }
            set { _displayMaxthickness = value; OnPropertyChanged("DisplayMaxthickness"); }
        }

        public float Compactness
        {
            get { return _compactness; }
            set { _compactness = value; OnPropertyChanged("Compactness"); }
        }

        public int GroutingLevel
        {
            get { return _groutingLevel; }
            set { _groutingLevel = value; OnPropertyChanged("GroutingLevel"); }
        }

        public string HollowingResult
        {
            get { return _hollowingResult; }
            set { _hollowingResult = value; OnPropertyChanged("HollowingResult"); }
        }


        /// <summary>
        /// String fields start as empty strings, except _channelNo and _hollowingResult, which
        /// start null.
        /// </summary>
        private string _strProName = "";
        private string _itemName = "";
        private string _builder = "";
        private string _checkCompany = "";
        private int _checkBase;
        private int _instrumentType;
        private string _buildDay = "";
        private string _checkDay = "";
        private string _checkRangeNo = "";
        private string _structureNo = "";
        private string _checkNo = "";
        private string _note = "";
        /// <summary>
        /// Starts at 1, not 0, so a fresh result gives a nonzero numerator in the thickness
        /// formula.
        /// </summary>
        private int _speed = 1;
        /// <summary>
        /// -1 is the starting value; nothing in this class changes it.
        /// </summary>
        private int _sampleParaThickness = -1;
        private int _lowPass;
        private int _highPass;
        private int _spectrumExpend;
        private float _timeExpend;
        private int _thickness;
        private float _fF;
        private string _channelNo;
        private float _channelLength;
        /// <summary>
        /// Channel dimensions start at 0 here, while ProjectInfo starts its matching fields at 20
        /// and 100.
        /// </summary>
        private int _channelDepth ;
        private int _channelDiameter;
        private int _displayMaxthickness;
        private float _compactness;
        private int _groutingLevel;
        private string _hollowingResult;
        #endregion


        #region method
        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="other"></param>
        public AnalyResult(AnalyResult other)
        {
            // Only the cutoffs are taken from other; every other field keeps its initializer, such
            // as Speed 1 and empty strings. A null other throws on the first dereference.
            this._lowPass = other._lowPass;
            this._highPass = other._highPass;
        }

        public AnalyResult()
        {

        }

        /// <summary>
        /// 拷贝滤波参数
        /// </summary>
        /// <param name="other"></param>
        public void  Copy( AnalyResult other)
        {
            // Writes the fields directly, so no PropertyChanged is raised, and bound views won't
            // show the new cutoffs until they reread them.
            this._lowPass  = other._lowPass;
            this._highPass = other._highPass;
        }
        public event PropertyChangedEventHandler PropertyChanged;
       
        private void OnPropertyChanged(string PropertyName)
        {
            // Copying the delegate before the null test means a handler removed on another thread
            // between the test and the call can't leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new
                    System.ComponentModel.PropertyChangedEventArgs(PropertyName));
            }
        }
        #endregion
    }

    
}
