/*
 * Lets the user choose one of three modes. Each button handler stores a SoftType value and a
 * matching display name on the shared App.FileProject object, then sets DialogResult to true. When
 * the window was opened with ShowDialog, that closes it and returns true to the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace OBDATEC
{
    /// <summary>
    /// Interaction logic for DlgSoftType.xaml
    /// </summary>
    public partial class DlgSoftType : Window
    {
        public DlgSoftType()
        {
            InitializeComponent();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }
        /// <summary>
        /// Setting Owner keeps the dialog above that window and ties it to the owner's minimise and
        /// close.
        /// </summary>
        public DlgSoftType(Window myOwner)
        {
            InitializeComponent();
            this.Owner = myOwner;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        private void OnThinkness(object sender, RoutedEventArgs e)
        {
            App.FileProject.softType = SoftType.Thickness;
            App.FileProject.SoftName = "灌浆质量检测";
            this.DialogResult = true;
            // Marks the click handled so it stops bubbling to parent elements.
            e.Handled = true;
        }

        private void OnQuality(object sender, RoutedEventArgs e)
        {
            App.FileProject.softType = SoftType.Quality;
            App.FileProject.SoftName = "内部质量检测";
            this.DialogResult = true;
            e.Handled = true;
        }

        private void OnCombination(object sender, RoutedEventArgs e)
        {
            App.FileProject.softType = SoftType.Combination;
            App.FileProject.SoftName = "结合面质量检测";
            this.DialogResult = true;
            e.Handled = true;
        }
    }
}
