/*
 * A named checkbox entry that raises PropertyChanged only when its name or checked state actually
 * changes, so list views can bind to each item.
 */
namespace OBDATEC
{
    public class sTableItem : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _isChecked;
        private string _name = "";

        public sTableItem()
        {

        }

        /// <summary>
        /// Copies both values into the fields directly, so no change events fire; a null other
        /// throws NullReferenceException.
        /// </summary>
        public sTableItem(sTableItem other)
        {
            _name = other.Name;
            _isChecked = other.IsChecked;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value here, so setting an equal name raises nothing.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
            }
        }
    }
}
