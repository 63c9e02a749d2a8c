using System.Windows.Controls;
using System.Text;
