/*
 * Static application name and version strings. AppName is built from AppVersionString, which is
 * set first because it is declared above it.
 */
namespace OBDATEC
{
    public class myAppVersionInfo
    {
        public myAppVersionInfo()
        {

        }
        public static string AppVersion = "1.0.0";
        public static string AppVersionDate = "20200108";
        public static string AppVersionString = "1.0.00903";
        public static string AppName = "BELVOVIK V" + AppVersionString;
    }
}
