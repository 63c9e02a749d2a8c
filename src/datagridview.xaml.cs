/*
 * Lists results in a DataGrid. RefreshGridView walks every line and point of App.AppFile.operate
 * and turns each non-null cell into a myGridData row. It then binds the new collection as the
 * grid's items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
namespace OBDATEC
{
    /// <summary>
    /// Interaction logic for DataGridView.xaml
    /// </summary>
    public partial class DataGridView : UserControl
    {
        private ObservableCollection<myGridData> ObservableObj;
        public DataGridView()
        {
            InitializeComponent();
        }
        public void RefreshGridView()
        {
            // A fresh collection is built on each call, so the grid drops earlier rows instead of
            // accumulating them.
            ObservableObj = new ObservableCollection<myGridData>();
            for (int i = 0; i < App.AppFile.projectInfo.Lines; i++ )
                for (int j = 0; j < App.AppFile.projectInfo.Points; j++)
                {
                    if (App.AppFile.operate[i, j] != null)
                    {
                        // Coordinates and positions are 1-based: cell i=0, j=2 with LineDis 50 and
                        // PointDis 20 gives "1,3", XPosition 0.5 and YPosition about 0.6 after
                        // float division. Speed is the single project-wide value, while
                        // BasicFrequency and Thickness come from the cell's datas entry at
                        // CurIndex.
                        ObservableObj.Add(new myGridData() { Coordinate = String.Format("{0},{1}", i + 1, j + 1),
                            XPosition = (i + 1) * App.AppFile.projectInfo.LineDis / 100.0f,
                            YPosition = (j + 1) * App.AppFile.projectInfo.PointDis / 100.0f,
                            Speed = App.AppFile.analyResult.Speed,
                            BasicFrequency = App.AppFile.operate[i, j].datas[App.AppFile.operate[i, j].CurIndex].fSpecturmValue,
                            Thickness = App.AppFile.operate[i, j].datas[App.AppFile.operate[i, j].CurIndex].Thickness
                        });

                    }
                }
            dataGrid.ItemsSource = ObservableObj;
        }
    }
    
}
