/*
 * Holds one curve's display style (label text, line color, and integer indexes for line style and
 * width) and raises PropertyChanged only when a setter really changes a value, so WPF bindings
 * refresh. The copy constructor fills a new item quietly, while Copy updates an existing, possibly
 * bound item. Each setter compares before it assigns, so writing the same value again raises no
 * event.
 */
using System.Windows.Media;

namespace OBDATEC
{
    //曲线项目样式报告属性
    public class CurveStyleItem : System.ComponentModel.INotifyPropertyChanged
    {
        public CurveStyleItem()
        {
        }

        /// <summary>
        /// Assigns the backing fields directly, so a freshly built copy fires no change events;
        /// other must not be null.
        /// </summary>
        public CurveStyleItem(CurveStyleItem other)
        {
            this._sLabelContent = other.sLabelContent;
            this._clr = other.clrValue;
            this._styleIndex = other.lineStyleIndex;
            this._widthIndex = other.lineWidthIndex;
        }

        /// <summary>
        /// Writes through the properties, so bound views are notified of the new values.
        /// </summary>
        public void Copy(CurveStyleItem other)
        {
            this.sLabelContent = other.sLabelContent;
            this.clrValue = other.clrValue;
            this.lineStyleIndex = other.lineStyleIndex;
            this.lineWidthIndex = other.lineWidthIndex;
        }

        ////项目名称(标签内容)
        private string _sLabelContent = "";
        public string sLabelContent
        {
            get { return _sLabelContent; }
            set
            {
                // Equality guard: assigning an identical label raises no notification, so bound
                // views are not refreshed needlessly.
                if (this._sLabelContent != value)
                {
                    this._sLabelContent = value;
                    this.OnPropertyChanged("sLabelContent");
                }
            }
        }

        //线色
        private Color _clr = Colors.Black;
        public Color clrValue
        {
            get { return _clr; }
            set
            {
                // Color is a struct, so this compares channel values; re-applying an equal color
                // raises nothing.
                if (this._clr != value)
                {
                    this._clr = value;
                    this.OnPropertyChanged("clrValue");
                }
            }
        }

        ////线样式
        private int _styleIndex = 0;
        /// <summary>
        /// Stored as a plain index with no range check here; whatever list it indexes decides which
        /// values are valid.
        /// </summary>
        public int lineStyleIndex
        {
            get { return _styleIndex; }
            set
            {
                if (this._styleIndex != value)
                {
                    this._styleIndex = value;
                    this.OnPropertyChanged("lineStyleIndex");
                }
            }
        }
        //线宽
        private int _widthIndex = 0;
        public int lineWidthIndex
        {
            get { return _widthIndex; }
            set
            {
                if (this._widthIndex != value)
                {
                    this._widthIndex = value;
                    this.OnPropertyChanged("lineWidthIndex");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed in must match the property's name exactly, or bindings listening for
        /// that property will not update.
        /// </summary>
        private void OnPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
        }
    }
}
