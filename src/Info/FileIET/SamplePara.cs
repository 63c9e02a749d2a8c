/*
 * Holds the settings of one acquisition as integer codes plus a float interval. Each property
 * setter stores the value and then raises PropertyChanged with the property's name, so bound views
 * update. Setters neither compare with the old value nor check ranges, so assigning the same value
 * still notifies and any integer is accepted. bAnaly is an auto-property and raises no
 * notification.
 */
using System.ComponentModel;

namespace OBDATEC.Info.FileIET
{
    public class SamplePara : INotifyPropertyChanged
    {
        #region 构造和析构函数
        /// <summary>
        /// Does nothing itself; the starting values come from the field initializers.
        /// </summary>
        public SamplePara()
        {
        }
        #region 事件申明
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region 事件函数
        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot leave a null delegate. The name passed must match the property name
        /// exactly for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string PropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                //将要触发的事件扔掉，然后申请这个事件的订阅者来响应此事件
                handler(this, new PropertyChangedEventArgs(PropertyName));

            }
        }
        #endregion
        #endregion
        #region 字段
        /// <summary>
        /// Defaults: most settings start at 1 and the type codes at 0. By the property comments,
        /// this means repeated sampling, continuous acquisition, driven sensor, manual hammer
        /// excitation and point testing.
        /// </summary>
        private int _sampleModel = 1;
        private int _chanCount = 1;
        private int _intevalType = 1;
        /// <summary>
        /// The only non-integer setting; the others are whole numbers or codes.
        /// </summary>
        private float _inteval = 1;
        private int _sampleLen = 1;
        private int _lowPass = 1;
        private int _highPass = 1;
        private int _exp = 1;
        private int _sampleType = 0;
        private int _sensorNo = 0;
        private int _excitationType = 0;
        private int _delayPoints = 0;
        private int _pointDis = 0;
        private int _modelType = 0;
        private int _thickness = 0;
        private int _speed = 1;
        private int _testType = 0;
        #endregion

        #region 属性
        /// <summary>
        /// 取样模式(0:单次，1:重复)
        /// </summary>
        public int SampleModel
        {
            // The field is assigned before the event is raised, so handlers that read SampleModel
            // already see the new value; every setter below follows the same order.
            set
            {
                _sampleModel = value;
                OnPropertyChanged("SampleModel");
            }
            get { return _sampleModel; }
        }
        /// <summary>
        /// 同时采集通道数
        /// </summary>
        public int ChanCount
        {
            set
            {
                _chanCount = value;
                OnPropertyChanged("ChanCount");
            }
            get { return _chanCount; }
        }
        /// <summary>
        /// 采样间隔类型(0:时间，1:频率)
        /// </summary>
        public int IntevalType
        {
            set
            {
                _intevalType = value;
                OnPropertyChanged("IntevalType");
            }
            get { return _intevalType; }
        }
        /// <summary>
        /// 采样间隔
        /// </summary>
        public float Inteval
        {
            set
            {
                _inteval = value;
                OnPropertyChanged("Inteval");
            }
            get { return _inteval; }
        }
        /// <summary>
        /// 采样长度
        /// </summary>
        public int SampleLen
        {
            set
            {
                _sampleLen = value;
                OnPropertyChanged("SampleLen");
            }
            get { return _sampleLen; }
        }
        /// <summary>
        /// 低截止频率
        /// </summary>
        public int LowPass
        {
            set
            {
                _lowPass = value;
                OnPropertyChanged("LowPass");
            }
            get { return _lowPass; }
        }
        /// <summary>
        /// 高截止频率
        /// </summary>
        public int HighPass
        {
            set
            {
                _highPass = value;
                OnPropertyChanged("HighPass");
            }
            get { return _highPass; }
        }
        /// <summary>
        /// 采样间隔取指数(0:取反2的指数，1:不取指数)
        /// </summary>
        public int Exp
        {
            set
            {
                _exp = value;
                OnPropertyChanged("Exp");
            }
            get { return _exp; }
        }
        /// <summary>
        /// 采集类型（0：连续采集，1：触发采集）
        /// </summary>
        public int SampleType
        {
            set
            {
                _sampleType = value;
                OnPropertyChanged("SampleType");
            }
            get { return _sampleType; }
        }

        /// <summary>
        /// 采样传感器类型（0：驱动采集，1：穿透采集,2:水下采集）
        /// </summary>
        public int SensorNo
        {
            set
            {
                _sensorNo = value;
                OnPropertyChanged("SensorNo");
            }
            get { return _sensorNo; }
        }

        /// <summary>
        /// 激发类型（0：小锤子手动激发，1：钢珠自动激发，2：冲击回波）
        /// </summary>
        public int ExcitationType
        {
            set
            {
                _excitationType = value;
                OnPropertyChanged("ExcitationType");
            }
            get { return _excitationType; }
        }

        /// <summary>
        /// 延迟点个数
        /// </summary>
        public int DelayPoints
        {
            set
            {
                _delayPoints = value;
                OnPropertyChanged("DelayPoints");
            }
            get { return _delayPoints; }
        }
        /// <summary>
        /// 扫描点间距
        /// </summary>
        public int PointDis
        {
            set
            {
                _pointDis = value;
                OnPropertyChanged("PointDis");
            }
            get { return _pointDis; }
        }
        /// <summary>
        /// ModelType, Thickness and Speed carry no code tables; Speed starts at 1, the other two at
        /// 0.
        /// </summary>
        public int ModelType//modelType
        {
            set
            {
                _modelType = value;
                OnPropertyChanged("ModelType");
            }
            get { return _modelType; }
        }

        public int Thickness
        {
            set
            {
                _thickness = value;
                OnPropertyChanged("Thickness");
            }
            get { return _thickness; }
        }

        public int Speed
        {
            set
            { 
                _speed = value;
                OnPropertyChanged("Speed"); 
            }
            get { return _speed; }
        }

        /// <summary>
        ///  检测过程类型（0：点检测，1：线检测类型,2:单点工作）
        /// </summary>
        public int TestType
        {
            set
            {
                _testType = value;
                OnPropertyChanged("TestType");
            }
            get { return _testType; }
        }
      /// <summary>
      /// Has no backing field and no notification, so bindings are not told when it changes; it
      /// starts false.
      /// </summary>
      public  bool bAnaly{ get;set;} 
        #endregion
    }
}
