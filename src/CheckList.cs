using System.Windows;

namespace OBDATEC
{
}
