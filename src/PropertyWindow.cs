using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace OBDATEC
{
    /// <summary>
    /// 设置对话框：每个设置对象一页，用Windows Forms的PropertyGrid直接修改对象本身
    /// </summary>
    public class PropertyWindow : Window
    {
        public PropertyWindow(string title, params object[] settings)
        {
            Title = title;
            Width = 420;
            Height = 520;
            // The application's main window becomes the owner, and the dialog opens centred over
            // it.
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            TabControl tabs = new TabControl();
            foreach (object setting in settings)
            {
                WindowsFormsHost host = new WindowsFormsHost();
                // The grid edits the passed object itself, so changes apply without any confirm
                // step.
                host.Child = new System.Windows.Forms.PropertyGrid { SelectedObject = setting };
                // Tabs are titled by type name, so two settings of one type get identical headers.
                tabs.Items.Add(new TabItem { Header = setting.GetType().Name, Content = host });
            }
            Content = tabs;
        }
    }
}
