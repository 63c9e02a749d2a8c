/*
 * Supplies the fixed theme folder name and the flag gating InitializeTheme's one-time dictionary
 * merge.
 */
namespace OBDATEC
{
    public class ConfigManage
    {

        public static string CurrentTheme
        {
            get
            {
                return "Black";
            }

      }
        public static bool IsLoadTheme
        {
            get;
            set;
        }
    }
}
