/*
 * Bindable project header: names, dates, people and notes as strings, a line and point layout as
 * counts and spacings, and channel dimensions. Each setter stores its value and raises
 * PropertyChanged under the property's own name, also when the value hasn't changed.
 */
using System.ComponentModel;

namespace OBDATEC.Info.FileIET
{
    /// <summary>
    /// 工程文件主体.IET
    /// </summary>
    public class ProjectInfo : INotifyPropertyChanged
    {
        #region property
        /// <summary>
        /// Text fields start as empty strings rather than null, so readers see "" until something
        /// assigns null.
        /// </summary>
        private string _strProName = "";
        private string _savePath = "";
        private string _structureNo = "";
        private string _checkRangeNo = "";
        private string _note = "";
        private string _checkDay = "";
        private string _checkDate = "";
        private string _checker = "";                   
        private string _checkCompany = "";
        private string _builder="";
        private string _buildDay="";       
        /// <summary>
        /// Counts and spacings start at 0 until set.
        /// </summary>
        private int _lines;        
        private int _points;        
        private int _lineDis;       
        private int _pointDis;
        /// <summary>
        /// Channel length starts at 20, and depth and diameter at 100, while AnalyResult's matching
        /// fields start at 0.
        /// </summary>
        private float _channelLength = 20.0f;
        private int _channelDepth=100;
        private int _channelDiameter=100;


        public string StrProName
        {
            get { return _strProName; }
            set { _strProName = value; OnPropertyChanged("StrProName"); }
        }

        public string SavePath
        {
            get { return _savePath; }
            set { _savePath = value; OnPropertyChanged("SavePath"); }
        }
        public string StructureNo
        {
            get { return _structureNo; }
            set { _structureNo = value; OnPropertyChanged("StructureNo"); }
        }
        public string CheckRangeNo
        {
            get { return _checkRangeNo; }
            set { _checkRangeNo = value; OnPropertyChanged("CheckRangeNo"); }
        }
        public int Lines
        {
            get { return _lines; }
            set { _lines = value; OnPropertyChanged("Lines"); }
        }
        public int Points
        {
            get { return _points; }
            set { _points = value; OnPropertyChanged("Points"); }
        }
        public int LineDis
        {
            get { return _lineDis; }
            set { _lineDis = value; OnPropertyChanged("LineDis"); }
        }
        public int PointDis
        {
            get { return _pointDis; }
            set { _pointDis = value; OnPropertyChanged("PointDis"); }
        }       
        public string Note
        {
            get { return _note; }
            set { _note = value; OnPropertyChanged("Note"); }
        }
        public string CheckDay
        {
            get { return _checkDay; }
            set { _checkDay = value; OnPropertyChanged("CheckDay"); }
        }
        /// <summary>
        /// CheckDay and CheckDate are separate fields; setting one leaves the other as it was.
        /// </summary>
        public string CheckDate
        {
            get { return _checkDate; }
            set { _checkDate = value; OnPropertyChanged("CheckDate"); }
        }
        public string Checker
        {
            get { return _checker; }
            set { _checker= value; OnPropertyChanged("Checker"); }
        }       
        public string CheckCompany
        {
            get { return _checkCompany; }
            set { _checkCompany = value; OnPropertyChanged("CheckCompany"); }
        }
        public string Builder
        {
            get { return _builder; }
            set { _builder = value; OnPropertyChanged("Builder"); }
        }
        public string BuildDay
        {
            get { return _buildDay; }
            set { _buildDay= value; OnPropertyChanged("BuildDay"); }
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
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate before the null test, so a handler removed between the test and the
        /// call can't leave a null to invoke.
        /// </summary>
        private void OnPropertyChanged(string PropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new
                    System.ComponentModel.PropertyChangedEventArgs(PropertyName));
            }
        }
    }
}
