using Microsoft.Win32;

namespace OBDATEC
{
    /// <summary>
    /// 本机 Office 信息
    /// </summary>
    public static class LocalMachineOfficeInfo
    {
        /// <summary>
        /// 本机是否装有 Word：安装 Word 时注册其 COM 程序标识 Word.Application。
        /// </summary>
        public static bool IsInstallOffice()
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("Word.Application"))
            {
                return key != null;
            }
        }
    }
}
