using System.Windows;
using System.Windows.Controls;

namespace OBDATEC
{
    /// <summary>
    /// Dialog window whose template (Theme/{theme}/WindowBaseStyle.xaml) holds the 确定/取消
    /// buttons below the content; the buttons exist once the template is applied.
    /// </summary>
    public class WindowBase : Window
    {
        public Button YesButton { get; private set; }
        public Button NoButton { get; private set; }

        public WindowBase()
        {
            // Like UserControlBase, the theme must already be merged into application resources.
            this.Style = (Style)Application.Current.Resources["WindowBaseStyle"];
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            YesButton = GetTemplateChild("YesButton") as Button;
            NoButton = GetTemplateChild("NoButton") as Button;
        }
    }
}
