/*
 * Builds and shows a modal EvMessageWin in place of a standard message box. It picks an owner
 * window, sets title and text, and reveals and labels the extra buttons for YesNo and YesNoCancel.
 * It then shows an icon from the window's resources and returns the ShowDialog result.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace OBDATEC
{
    public static class EvMessageBox
    {
        /// <summary>
        /// Passes EvMessageButton.OK, which falls to the default branch, so btn1 keeps the caption
        /// its markup gives it; the nullable result is discarded.
        /// </summary>
        public static void Show(DependencyObject owner, string content, string caption = null, EvMessageImage ico = EvMessageImage.None)
        {
            try
            {
                Show(owner, content, caption, EvMessageButton.OK, ico);
            }
            catch
            {
                throw;
            }
        }

        public static bool? Show(DependencyObject owner, string content, string caption, EvMessageButton button, EvMessageImage ico)
        {
            EvMessageWin win = new EvMessageWin();
            try
            {
                // Null falls back to the application's main window, a Window is used directly, and
                // any other DependencyObject is traced to its containing window; if none is found
                // a NotSupportedException is thrown before the dialog is shown.
                if (owner == null) 
                    win.Owner = Application.Current.MainWindow;
                else if (owner is Window)
                    win.Owner = (Window)owner;
                else
                    win.Owner = Window.GetWindow(owner) ?? throw new NotSupportedException("不支持当前传入的Owner。");
            }
            catch
            {
                throw;
            }
            // A null caption becomes an empty title.
            win.Title = caption ?? string.Empty;
            win.content.Text = content;
            // For YesNo, btn1 and btn2 get the yes and no captions, and YesNoCancel also shows
            // btn3; EvMessageWin's click handler maps these buttons to true, false and null.
            switch (button)
            {
                case EvMessageButton.YesNo:
                    win.btn1.Content = "是";
                    win.btn2.Visibility = Visibility.Visible;
                    win.btn2.Content = "否";
                    break;
                case EvMessageButton.YesNoCancel: 
                    win.btn1.Content = "是";
                    win.btn2.Visibility = Visibility.Visible;
                    win.btn2.Content = "否";
                    win.btn2.Visibility = Visibility.Visible;
                    win.btn3.Content = "取消";
                    win.btn3.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
            // Icons are looked up by key in the window's own resources; if a resource is not a
            // BitmapImage the as cast yields null and the image shows nothing.
            switch (ico)
            {
                case EvMessageImage.Info:
                    win.img.Visibility = Visibility.Visible;
                    win.img.Source = win.Resources["infoImg"] as System.Windows.Media.Imaging.BitmapImage;
                    break;
                case EvMessageImage.Warning:
                    win.img.Visibility = Visibility.Visible;
                    win.img.Source = win.Resources["warningImg"] as System.Windows.Media.Imaging.BitmapImage;
                    break;
                case EvMessageImage.Error:
                    win.img.Visibility = Visibility.Visible;
                    win.img.Source = win.Resources["errImg"] as System.Windows.Media.Imaging.BitmapImage;
                    break;
                default: break;
            }
            try
            {
                // Blocks until the window closes and returns its DialogResult.
                return win.ShowDialog();
            }
            catch
            {
                throw;
            }
        }
    }
}
