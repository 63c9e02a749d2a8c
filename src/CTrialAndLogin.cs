using System;
using Microsoft.Win32;

namespace OBDATEC
{
    /// <summary>
    /// 试用期判断：试用起始日期取自应用注册表项下的 BaseSetting 子项
    /// </summary>
    public class CTrialAndLogin
    {
        /// <summary>
        /// 试用天数
        /// </summary>
        public const int TrialDays = 30;

        /// <summary>
        /// True while today lies within TrialDays of the trial start date. Nothing is written: a
        /// missing "Date" value keeps the default of CRegeditOpt.GetProductRegestryInfo, and an
        /// unreadable date is never in trial.
        /// </summary>
        public bool IsInTrial()
        {
            string strMode, strDate, strId;
            if (!CRegeditOpt.GetProductRegestryInfo(out strMode, out strDate, out strId))
            {
                return false;
            }
            RegistryKey regApp = CRegeditOpt.GetCurrentAppRegistryKey();
            RegistryKey regBase = regApp.OpenSubKey("BaseSetting");
            if (regBase != null)
            {
                strDate = regBase.GetValue("Date", strDate) as string;
                regBase.Close();
            }
            regApp.Close();

            TimeSpan span = ShareElement.GetTimeSpan(ShareElement.DateTimeToStr(DateTime.Now, 0), strDate);
            return span.TotalDays >= 0 && span.TotalDays < TrialDays;
        }
    }
}
