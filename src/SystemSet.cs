/*
 * Holds four integer settings as bindable properties and saves them to and restores them from XML.
 * Each setter raises PropertyChanged on every assignment, even when the value is unchanged. The
 * copy paths and Read assign the fields directly and raise no event.
 */
using System.ComponentModel;
using System.Xml;

namespace OBDATEC {
    public class SystemSet : INotifyPropertyChanged {

        private int _movePoints = 10; // 搜索峰值点的移动范围
        private int _moveProportion = 10; // 门限值的移动范围比例
        private int _valueExpend = 10; // 回波的展开范围
        private int _age = 14; // 年龄设置

        public int MovePoints {
            get { return _movePoints; }
            set {
                _movePoints = value;
                OnPropertyChanged("MovePoints");
            }
        }

        public int MoveProportion {
            get { return _moveProportion; }
            set {
                _moveProportion = value;
                OnPropertyChanged("MoveProportion");
            }
        }

        public int ValueExpend {
            get { return _valueExpend; }
            set {
                _valueExpend = value;
                OnPropertyChanged("ValueExpend");
            }
        }

        public int Age {
            get { return _age; }
            set {
                _age = value;
                OnPropertyChanged("Age");
            }
        }

        public SystemSet() {
        }

        /// <summary>
        /// Reads other's private fields directly, which C# allows within the same class; a null
        /// other throws.
        /// </summary>
        public SystemSet(SystemSet other) {
            _movePoints = other._movePoints;
            _moveProportion = other._moveProportion;
            _valueExpend = other._valueExpend;
            _age = other._age;
        }

        public void Copy(SystemSet other) {
            _movePoints = other._movePoints;
            _moveProportion = other._moveProportion;
            _valueExpend = other._valueExpend;
            _age = other._age;
        }

        public void Save(XmlDocument xml,XmlElement xmlRoot) {
            XmlElement root = xml.CreateElement("SystemSetting");
            xmlRoot.AppendChild(root);

            // The first two names start in lower case and the other two in upper case; Read uses
            // the same spellings, and any rename must change both.
            Tools.XmlHelper.CreateElement(xml, root, "movePoints", _movePoints);
            Tools.XmlHelper.CreateElement(xml, root, "moveProportion", _moveProportion);
            Tools.XmlHelper.CreateElement(xml, root, "ValueExpend", _valueExpend);
            Tools.XmlHelper.CreateElement(xml, root, "Age", _age);
        }

        public void Read(XmlNodeList nodes) {
            XmlElement root = nodes[0] as XmlElement;
            bool bFound = false;
            // As in the display-settings reader, the first node whose last child is named
            // SystemSetting is used; if none matches, the fields keep their defaults or earlier
            // values.
            for (int i=0;i<nodes.Count;i++) {
                var node = nodes[i] as XmlElement;
                if (node.LastChild.Name == "SystemSetting") {
                    root = nodes[i] as XmlElement;
                    bFound = true;
                    break;
                }
            }
            if (bFound) {
                Tools.XmlHelper.GetElementValue(root, "movePoints", out _movePoints);
                Tools.XmlHelper.GetElementValue(root, "moveProportion", out _moveProportion);
                Tools.XmlHelper.GetElementValue(root, "ValueExpend", out _valueExpend);
                Tools.XmlHelper.GetElementValue(root, "Age", out _age);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event to a local before the null check, so the delegate invoked is the one
        /// tested.
        /// </summary>
        private void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler temp = PropertyChanged;
            if (temp != null) {
                temp(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
