using System.Windows;

namespace OBDATEC
{
    /// <summary>
    /// MessageBox-like calls handed on to EvMessageBox/EvMessageWin, owned by the main window.
    /// </summary>
    public static class myMessageBox
    {
        public static MessageBoxResult Show(string content, string caption = null, MessageBoxButton button = MessageBoxButton.OK)
        {
            // EvMessageWin: the first button gives true, the second false, the third (or closing
            // the window) null.
            switch (button)
            {
                case MessageBoxButton.YesNo:
                    return EvMessageBox.Show(null, content, caption, EvMessageButton.YesNo, EvMessageImage.None) == true ? MessageBoxResult.Yes : MessageBoxResult.No;
                case MessageBoxButton.YesNoCancel:
                    bool? result = EvMessageBox.Show(null, content, caption, EvMessageButton.YesNoCancel, EvMessageImage.None);
                    return result == true ? MessageBoxResult.Yes : (result == false ? MessageBoxResult.No : MessageBoxResult.Cancel);
                default:
                    EvMessageBox.Show(null, content, caption, EvMessageImage.None);
                    return MessageBoxResult.OK;
            }
        }
    }
}
