/*
 * Toggles the WPF application-wide wait cursor; calls are not counted, so one Stop ends any number
 * of Starts.
 */
using System.Windows.Input;

namespace OBDATEC
{
    /// <summary>
    /// 忙碌指示：Start 后整个程序显示等待光标，Stop 后恢复。
    /// </summary>
    public static class CustomWait
    {
        public static void Start()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public static void Stop()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
