using System.Collections.Generic;

namespace OBDATEC
{
    /// <summary>
    /// The program's App is a WPF Application, and its CFileProject needs WPF at run time (the
    /// DisplaySet colours, a value converter), so neither is linked. These hold only the members
    /// that CAppFile and DataOperate read; each test sets them as the program does at its start.
    /// </summary>
    public static class App
    {
        public static CAppFile AppFile { get; set; }
        public static CAppFile ExportApp { get; set; }
        public static CFileProject FileProject { get; set; }
        public static bool IsTrialTimeOut { get; set; }
        public static bool IsReportMode { get; set; }
    }

    public class CFileProject
    {
        public string fileSuffixName;
        public SoftType softType;
        public List<string> Equepment = new List<string>();
        public List<string> CheckBase = new List<string>();
        public List<string> Level = new List<string>();
        public SystemSet SystemSet = new SystemSet();
        public bool bCut;
    }
}
