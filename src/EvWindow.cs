/*
 * A WPF window base with its own default style, a class-wide close handler, and a re-measure after
 * handle creation when sized to content under window chrome.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;

namespace OBDATEC
{
    public class EvWindow : Window
    {
        static EvWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EvWindow), new FrameworkPropertyMetadata(typeof(EvWindow)));
            // Bound per class, so each instance handles close without a binding of its own.
            CommandManager.RegisterClassCommandBinding(typeof(EvWindow), new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow(s as Window)));
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            if (this.SizeToContent == SizeToContent.WidthAndHeight && WindowChrome.GetWindowChrome(this) != null)
            {
                // Measures again now that the native window exists.
                this.InvalidateMeasure();
            }
        }
    }
}
