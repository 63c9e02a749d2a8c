/*
 * Two settings holders: Channel describes one sensor, and ChanPara holds a channel count, a
 * duration and a list of Channel entries. Of all the setters in the file, only Channel.Sensitivity
 * raises PropertyChanged; the rest store their values without notifying, so bound views don't see
 * those changes.
 */
using System.ComponentModel;

namespace OBDATEC.Info.FileIET
{
    /// <summary>
    /// 通道配置信息
    /// </summary>
    public class Channel : INotifyPropertyChanged
    {
        private string _sensorMark;
        private int _sensorType = 0;
        /// <summary>
        /// Sensitivity starts at 1, the integer settings at 0 and SensorMark at null.
        /// </summary>
        private float _sensitivity = 1f;
        private int _integral = 0;

        public string SensorMark
        {
            get { return _sensorMark; }
            set { _sensorMark = value; }
        }
        public int SensorType
        {
            get { return _sensorType; }
            set { _sensorType = value; }
        }
        public float Sensitivity
        {
            get { return _sensitivity; }
            set { _sensitivity = value; OnPropertyChanged("Sensitivity"); }
        }
        public int Integral
        {
            get { return _integral; }
            set { _integral = value; }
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
    /// 通道设置信息
    /// </summary>
    public class ChanPara : INotifyPropertyChanged
    {
        #region property

        private int _channels;
        private int _duration;
      

        public int Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }
        public int Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }



        /// <summary>
        /// Created empty by the constructor; the setter can replace it, with null as well. Adding
        /// or removing entries raises no notification.
        /// </summary>
        public System.Collections.Generic.List<Channel> Channel
        {
            get;
            set;
        }

        #endregion
        public ChanPara()
        {
            // Gives callers a list to add to without checking for null first.
            this.Channel = new System.Collections.Generic.List<Channel>();          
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
