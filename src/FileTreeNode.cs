/*
 * Represents one node of a file tree for data binding, with a name, display text, icon, analysis
 * flag and a list of child nodes. Each of the four strings raises PropertyChanged when its value
 * changes, and equality compares those strings and the child list position by position.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace OBDATEC {
    public class FileTreeNode : INotifyPropertyChanged {
        private string _name = "";
        private string _displayName = "";
        private string _icon = "";
        /// <summary>
        /// This is a public field: assigning it directly bypasses AnalysizeFlag's setter, so no
        /// change notification is raised.
        /// </summary>
        public string _analysizedflag = "";

        public string Name {
            get { return _name; }
            set {
                if (_name != value) {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string DispayName {
            get { return _displayName; }
            set {
                if (_displayName != value) {
                    _displayName = value;
                    // The event name matches the property's spelling, DispayName, which bindings
                    // must use.
                    OnPropertyChanged("DispayName");
                }
            }
        }

        public string Icon {
            get { return _icon; }
            set {
                if (_icon != value) {
                    _icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }

        public string AnalysizeFlag {
            get { return _analysizedflag; }
            set {
                if (_analysizedflag != value) {
                    _analysizedflag = value;
                    OnPropertyChanged("AnalysizeFlag");
                }
            }
        }

        /// <summary>
        /// The constructor sets an empty list, but the setter allows null, which HasChildren treats
        /// as having no children.
        /// </summary>
        public List<FileTreeNode> Children { get; set; }

        public FileTreeNode() {
            Children = new List<FileTreeNode>();
        }

        public bool HasChildren() {
            if (Children == null || Children.Count == 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two nodes are equal only when all four strings match and the child lists have the same
        /// length with each pair equal under ==; childless nodes with the same strings are equal.
        /// </summary>
        public override bool Equals(object obj) {

            bool ret = false;
            FileTreeNode other = obj as FileTreeNode;
            if (other == null) {
                return ret;
            }
            if (other.Name == Name &&
                other.DispayName == DispayName &&
                other.Icon == Icon &&
                other.AnalysizeFlag == AnalysizeFlag &&
                other.Children.Count == Children.Count) {
                ret = true;
                // Children are compared with ==, and because this class declares no == operator
                // that is reference equality: equal-looking but separate child instances make the
                // parents unequal. Two empty lists skip the loop and leave ret true.
                for (int i = 0; i < other.Children.Count; i++) {
                    if (other.Children[i] == Children[i]) {
                        if (i == (other.Children.Count - 1)) {
                            ret = true;
                            continue;
                        }
                    }
                    else {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the node; it empties and drops the child list.
        /// </summary>
        ~FileTreeNode() {
            if (Children.Count > 0) {
                Children.Clear();
            }
            Children = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads the event into a local before the null check, so the delegate invoked is the one
        /// that was checked.
        /// </summary>
        private void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler temp = PropertyChanged;
            if (temp != null) {
                temp(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
