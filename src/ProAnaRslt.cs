using System.Xml.Serialization;

namespace OBDATEC
{
}
