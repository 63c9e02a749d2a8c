/*
 * Holds waveform drawing settings as bindable properties and writes them to and reads them from
 * XML. The settings are the wave colour and thickness, the middle-line colour and thickness, and a
 * decimal count. Each setter raises PropertyChanged only when the value really changes. The copy
 * constructor, Copy and Read write the backing fields directly and raise nothing. Save appends one
 * DisplaySetting element under a caller-supplied root, and Read looks for the node whose last
 * child has that name and reads the same element names back, so the two methods must keep their
 * names in step.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace OBDATEC {
    public class DisplaySet : INotifyPropertyChanged {
        private Color _waveClr = Colors.Black;
        private int _waveThin;
        private Color _midLineClr = Colors.Black;
        private int _midLineThin;
        /// <summary>
        /// Starts at 2 and keeps that value when Read finds no DisplaySetting node.
        /// </summary>
        private int _decimal = 2;

        public Color WaveClr {
            get { return _waveClr; }
            set {
                if (_waveClr != value) {
                    _waveClr = value;
                    OnPropertyChanged("WaveClr");
                }
            }
        }

        public int WaveThin {
            get { return _waveThin; }
            set {
                if (_waveThin != value) {
                    _waveThin = value;
                    OnPropertyChanged("WaveThin");
                }
            }
        }

        public Color MidLineClr {
            get { return _midLineClr; }
            set {
                if (_midLineClr != value) {
                    _midLineClr = value;
                    OnPropertyChanged("MidLineClr");
                }
            }
        }

        public int MidLineThin {
            get { return _midLineThin; }
            set {
                if (_midLineThin != value) {
                    _midLineThin = value;
                    OnPropertyChanged("MidLineThin");
                }
            }
        }

        public int Decimal {
            get { return _decimal; }
            set {
                if (_decimal != value) {
                    _decimal = value;
                    OnPropertyChanged("Decimal");
                }
            }
        }

        public DisplaySet() {
        }

        public DisplaySet(DisplaySet other) {
            _waveClr = other.WaveClr;
            _waveThin = other.WaveThin;
            _midLineClr = other.MidLineClr;
            _midLineThin = other.MidLineThin;
            _decimal = other.Decimal;
        }

        /// <summary>
        /// Overwrites every field from other without raising PropertyChanged, so bound views are
        /// not told about the new values.
        /// </summary>
        public void Copy(DisplaySet other) {
            _waveClr = other.WaveClr;
            _waveThin = other.WaveThin;
            _midLineClr = other.MidLineClr;
            _midLineThin = other.MidLineThin;
            _decimal = other.Decimal;
        }

        public void Save(XmlDocument xml, XmlElement xmlRoot) {
            XmlElement root = xml.CreateElement("DisplaySetting");
            xmlRoot.AppendChild(root);

            // The element names written here are the ones Read looks up; renaming one on only one
            // side loses that value on reload.
            Tools.XmlHelper.CreateElement(xml, root, "WaveClr", _waveClr);
            Tools.XmlHelper.CreateElement(xml, root, "WaveThin", _waveThin);
            Tools.XmlHelper.CreateElement(xml, root, "MidLineClr", _midLineClr);
            Tools.XmlHelper.CreateElement(xml, root, "MidLineThin", _midLineThin);
            Tools.XmlHelper.CreateElement(xml, root, "Decimal", _decimal);
        }

        public void Read(XmlNodeList nodes) {
            XmlElement root = nodes[0] as XmlElement;
            bool bFound = false;
            // Takes the first node whose last child is named DisplaySetting and reads values
            // relative to that node; with no match every field keeps its current value.
            for (int i = 0; i < nodes.Count; i++) {
                var node = nodes[i] as XmlElement;
                if (node.LastChild.Name == "DisplaySetting") {
                    root = nodes[i] as XmlElement;
                    bFound = true;
                    break;
                }
            }
            if (bFound) {
                Tools.XmlHelper.GetElementValue(root, "WaveClr", out _waveClr);
                Tools.XmlHelper.GetElementValue(root, "WaveThin", out _waveThin);
                Tools.XmlHelper.GetElementValue(root, "MidLineClr", out _midLineClr);
                Tools.XmlHelper.GetElementValue(root, "MidLineThin", out _midLineThin);
                Tools.XmlHelper.GetElementValue(root, "Decimal", out _decimal);
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event to a local first, so a handler removed on another thread between the
        /// check and the call cannot leave a null delegate to invoke.
        /// </summary>
        private void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler temp = PropertyChanged;
            if (temp != null) {
                temp(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
