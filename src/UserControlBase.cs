/*
 * Base for user controls: its constructor assigns the UserControlStaticStyle resource from
 * application resources, so that key must already be merged when a derived control is built for
 * the style to take effect.
 */
using System.Windows.Controls;
using System.Windows;

namespace OBDATEC
{
    public class UserControlBase:UserControl
    {
        public UserControlBase()
        {
            InitializeStyle();
            this.Loaded += (s, e) => { InitializeEvent(); };
        }

        private void InitializeStyle()
        {
            this.Style = (Style)Application.Current.Resources["UserControlStaticStyle"];
        }

        private void InitializeEvent()
        {
            ControlTemplate controlTemplate = (ControlTemplate)Application.Current.Resources["UserControlBaseTemplate"];
           

        }
       
        
      
    }
}
