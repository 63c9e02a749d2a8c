/*
 * Code-behind for the dialog that EvMessageBox fills and shows: each button sets DialogResult,
 * btn1 gets keyboard focus on load, and a close command closes the window without choosing a
 * result.
 */
using System.Windows.Controls;

namespace OBDATEC

{
    /// <summary>
    /// EvMessageWin.xaml 的交互逻辑
    /// </summary>
    internal partial class EvMessageWin : EvWindow
    {
        public EvMessageWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The three checks run in turn on the same sender, giving true for btn1, false for btn2
        /// and null for btn3; Close is called after every click.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender.Equals(btn1))
            {
                this.DialogResult = true;
            }
            if (sender.Equals(btn2))
            {
                this.DialogResult = false;
            }
            if (sender.Equals(btn3))
            {
                this.DialogResult = null;
            }
            this.Close();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Input.Keyboard.Focus(btn1);
        }

        private void Close_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.Close();
        }
    }
}
