/*
 * Two bindable containers for measured values. ChannelData keeps a list of float arrays plus
 * Hammers, MarkLine, MarkPoint and three integer values, and SampleData keeps a Checks count and a
 * two-dimensional array of ChannelData. Neither creates its collection, so SampleData and
 * ChannelDatas start null until assigned.
 */
using System.ComponentModel;


namespace OBDATEC.Info.FileIET
{
    /// <summary>
    /// 各个通道值
    /// </summary>
    public class ChannelData : INotifyPropertyChanged
    {
        /// <summary>
        /// Must be assigned before arrays can be added. Changes to the list or its arrays raise no
        /// PropertyChanged.
        /// </summary>
        public System.Collections.Generic.List<float []> SampleData
        {
            get;
            set;
        } 
        private int _hammers;
        private int _markLine;
        private int _markPoint;
        private int _thinkness1;
        private int _thinkness2;
        private int _thinkness3;
        public int Hammers
        {
            get { return _hammers; }
            set { _hammers = value; OnPropertyChanged("Hammers"); }
        }
        public int MarkLine
        {
            get { return _markLine; }
            set { _markLine = value;  OnPropertyChanged("MarkLine"); }
        }
        public int MarkPoint
        {
            get { return _markPoint; }
            set { _markPoint = value; OnPropertyChanged("MarkPoint"); }
        }

        public int Thinkness1
        {
            get { return _thinkness1; }
            set { _thinkness1 = value; OnPropertyChanged("Thinkness1"); }
        }
        public int Thinkness2
        {
            get { return _thinkness2; }
            set { _thinkness2 = value; OnPropertyChanged("Thinkness2"); }
        }
        public int Thinkness3
        {
            get { return _thinkness3; }
            set { _thinkness3 = value; OnPropertyChanged("Thinkness3"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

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
    /// <summary>
    /// 测点数据
    /// </summary>
    public class SampleData : INotifyPropertyChanged
    {      
        /// <summary>
        /// This field is public, so writing it directly skips the notification that Checks raises.
        /// </summary>
        public int _checks;
        public int Checks
        {
            get { return _checks; }
            set { _checks = value; OnPropertyChanged("Checks"); }
        }

        /// <summary>
        /// Assigning the array raises nothing; in this class only Checks notifies.
        /// </summary>
        public ChannelData[,] ChannelDatas
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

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
