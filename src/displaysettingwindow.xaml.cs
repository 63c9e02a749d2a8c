/*
 * Dialog code for editing curve styles. On load it copies the project's wave color and line width
 * into the shared style item, backs up every item, and shows the live items in the list, so edits
 * change them directly. OK writes item 0 back to the project, while Cancel copies the backed-up
 * values over the live items. Both buttons then drop the backup.
 */
using System.Windows;
using System.Windows.Controls;

namespace OBDATEC
{
    /// <summary>
    /// DisplaySettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DisplaySettingWindow : WindowBase
    {
        private CurveStyleItem[] _curveStyleItemsBk = null;  // 用于取消操作加载原先设置
        /// <summary>
        /// This is the number of items backed up in Window_Loaded. The restore and clear loops use
        /// it, so it must match the length of the backup array.
        /// </summary>
        private int _ItemsCount = 1;
        public DisplaySettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets Owner so the dialog opens over that window. It stays out of the taskbar unless
        /// bShowTaskBar is true.
        /// </summary>
        public DisplaySettingWindow(Window myOwner,
            bool bShowTaskBar = false)
        {
            InitializeComponent();
            this.Owner = myOwner;
            ShowInTaskbar = bShowTaskBar;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The one curve item ("X-Y曲线") is the wave pen the drawing reads from
            // App.FileProject.DisplaySet: it starts from there and OK writes it back.
            App.DisplaySetting.CurveStyleItems[0].clrValue = App.FileProject.DisplaySet.WaveClr;
            App.DisplaySetting.CurveStyleItems[0].lineWidthIndex = App.FileProject.DisplaySet.WaveThin;
            _ItemsCount = App.DisplaySetting.CurveStyleItemCount;
            // Each backup entry is a new CurveStyleItem built from the live one, and Cancel
            // restores from these entries.
            _curveStyleItemsBk = new CurveStyleItem[_ItemsCount];

            for (int i = 0; i < _ItemsCount; i++)
            {
                _curveStyleItemsBk[i] = new CurveStyleItem(App.DisplaySetting.CurveStyleItems[i]);
            }

            // Clearing ItemsSource first makes the list rebuild even when the same array was
            // assigned before.
            listStyle.ItemsSource = null;
            listStyle.ItemsSource = App.DisplaySetting.CurveStyleItems;

            // The button handlers are attached here in code, and the null checks skip a button
            // that is absent.
            if (null != YesButton)
            {
                this.YesButton.Click += new RoutedEventHandler(OnOKClick);
            }
            if (null != NoButton)
            {
                this.NoButton.Click += new RoutedEventHandler(OnCancelClick);
            }
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            // Only item 0 is written back. Edits are already in App.DisplaySetting, because the
            // list is bound to those objects directly.
            App.FileProject.DisplaySet.WaveClr = App.DisplaySetting.CurveStyleItems[0].clrValue;
            App.FileProject.DisplaySet.WaveThin = App.DisplaySetting.CurveStyleItems[0].lineWidthIndex;
            DialogResult = true;
            e.Handled = true;

            Clear();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            e.Handled = true;

            // Copy restores each live item in place, so the list keeps the same objects while
            // their values return to those read on load.
            for (int i = 0; i < _ItemsCount; i++)
            {
                App.DisplaySetting.CurveStyleItems[i].Copy(_curveStyleItemsBk[i]);
            }

            Clear();
        }

        /// <summary>
        /// Releases the backup; OK and Cancel each call it as their last step.
        /// </summary>
        private void Clear()
        {
            for (int i = 0; i < _ItemsCount; i++)
            {
                _curveStyleItemsBk[i] = null;
            }

            _curveStyleItemsBk = null;
        }
    }
}
