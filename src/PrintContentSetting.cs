/*
 * Builds three checklists of print columns and graphs, where each entry is a name plus a flag that
 * starts checked or unchecked, and exposes them as lists a view can bind to. The constructor fills
 * all three lists from App.FileProject.softType, so that project must exist and carry its type
 * before an instance is created. The initializers write the backing fields directly and raise no
 * PropertyChanged; only assigning a different list through a property setter does. Grouting
 * projects get their own column and graph sets, while every other type shares one layout with
 * small additions.
 */
using System.Collections.Generic;

namespace OBDATEC
{
    public class PrintContentSetting : System.ComponentModel.INotifyPropertyChanged
    {
        private List<sTableItem> _proTableItems;
        public List<sTableItem> ProTableItems
        {
            get { return _proTableItems; }
            // The check is by reference, so assigning the same list instance again raises nothing,
            // and edits inside the list are reported only by each item's own events.
            set { if (_proTableItems != value) { _proTableItems = value; OnPropertyChanged("ProTableItems"); } }
        }

        private List<sTableItem> _testTableItems;
        public List<sTableItem> TestTableItems
        {
            get { return _testTableItems; }
            set { if ( _testTableItems != value) { _testTableItems = value; OnPropertyChanged("TestTableItems"); } }
        }

        private List<sTableItem> _graphTableItems;
        public List<sTableItem> GraphTableItems
        {
            get { return _graphTableItems; }
            set { if (_graphTableItems != value) { _graphTableItems = value; OnPropertyChanged("GraphTableItems"); } }
        }

        public PrintContentSetting()
        {
            InitializedProTable();
            InitializedTestTable();
            InitializedGraphTable();
        }

        private void InitializedProTable()
        {
            // Fixed eight project-level entries, all checked, independent of the project type.
            _proTableItems = new List<sTableItem>
            {
            new sTableItem{Name="工程名称",IsChecked=true},
            new sTableItem{Name="项目名称",IsChecked=true},
            new sTableItem{Name="施工单位",IsChecked=true},
            new sTableItem{Name="检测单位",IsChecked=true},
            new sTableItem{Name="施工日期",IsChecked=true},
            new sTableItem{Name="检测日期",IsChecked=true},
            new sTableItem{Name="检测依据",IsChecked=true},
            new sTableItem{Name="仪器型号",IsChecked=true},
            };

        }

        /// <summary>
        /// Public so the list can be rebuilt after the project type changes; the rebuild replaces
        /// the field without raising PropertyChanged, so a binding to TestTableItems is not told of
        /// the new list.
        /// </summary>
        public void InitializedTestTable()
        {
            if (App.FileProject.softType != SoftType.Grouting)
            {
                _testTableItems = new List<sTableItem>
                {
                new sTableItem{Name="构件编号",IsChecked=true},
                new sTableItem{Name="测区编号",IsChecked=true},
                new sTableItem{Name="表观波速(m/s)",IsChecked=true},
                };

                // Non-Grouting types start with three columns; Quality and Combination each add
                // one different column here, giving eight entries after the four line and step
                // columns below, while any other non-Grouting type ends with seven.
                if (App.FileProject.softType == SoftType.Quality)
                {
                    _testTableItems.Add(new sTableItem { Name = "测区厚度(mm)", IsChecked = true });
                }
                else if (App.FileProject.softType == SoftType.Combination)
                {
                    _testTableItems.Add(new sTableItem { Name = "表层厚度(mm)", IsChecked = true });
                }

                _testTableItems.AddRange(
                    new List<sTableItem>
                    {
                    new sTableItem{Name="X测线数",IsChecked=true},
                    new sTableItem{Name="X步距(cm)",IsChecked=true},
                    new sTableItem{Name="Y测线数",IsChecked=true},
                    new sTableItem{Name="Y步距(cm)",IsChecked=true},
                    }
                    );
            }
            else
            {
                // Grouting uses twelve entries, and the last four line and step columns start
                // unchecked.
                _testTableItems = new List<sTableItem>
                {
                new sTableItem{Name="构件编号",IsChecked=true},
                new sTableItem{Name="测区编号",IsChecked=true},
                new sTableItem{Name="孔道编号",IsChecked=true},
                new sTableItem{Name="孔道长度(m)",IsChecked=true},
                new sTableItem{Name="孔道深度(mm)",IsChecked=true},
                new sTableItem{Name="孔道直径(mm)",IsChecked=true},
                new sTableItem{Name="测区厚度(mm)",IsChecked=true},
                new sTableItem{Name="表观波速(m/s)",IsChecked=true},
                new sTableItem{Name="X测线数",IsChecked=false},
                new sTableItem{Name="X步距(cm)",IsChecked=false},
                new sTableItem{Name="Y测线数",IsChecked=false},
                new sTableItem{Name="Y步距(cm)",IsChecked=false},
                };
            }
        }
        /// <summary>
        /// Public for the same reason as InitializedTestTable, and it replaces the list without
        /// notification in the same way.
        /// </summary>
        public void InitializedGraphTable()
        {
            if (App.FileProject.softType != SoftType.Grouting)
            {
                _graphTableItems = new List<sTableItem>
                {
                    new sTableItem{Name="测区示意图",IsChecked=true},
                    new sTableItem{Name="色谱图",IsChecked=true},
                    new sTableItem{Name="XX距离厚度图",IsChecked=true},
                    new sTableItem{Name="YY距离厚度图",IsChecked=true},
                };
            }
            else
            {
                // Grouting starts with two of the five graphs checked; the first, fourth and fifth
                // entries start unchecked, while other types get four graphs that are all checked.
                _graphTableItems = new List<sTableItem>
                {
                    new sTableItem{Name="测区示意图",IsChecked=false},
                    new sTableItem{Name="孔道色谱图",IsChecked=true},
                    new sTableItem{Name="孔道示意图",IsChecked=true},
                    new sTableItem{Name="XX距离厚度图",IsChecked=false},
                    new sTableItem{Name="YY距离厚度图",IsChecked=false},
                };
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string PropertyName)
        {
            // The null check skips raising when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
            }
        }
    }
}
