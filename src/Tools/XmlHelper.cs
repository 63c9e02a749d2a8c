using System.Xml;
using System.Windows.Media;

namespace OBDATEC.Tools
{
    /// <summary>
    /// 设置文件的读写：每个值保存为一个以其名称命名的元素
    /// </summary>
    public class XmlHelper
    {
        public static XmlElement CreateElement(XmlDocument xml, XmlElement parent, string name, string value)
        {
            XmlElement element = xml.CreateElement(name);
            element.InnerText = value ?? string.Empty;
            parent.AppendChild(element);
            return element;
        }

        public static XmlElement CreateElement(XmlDocument xml, XmlElement parent, string name, int value)
        {
            return CreateElement(xml, parent, name, value.ToString());
        }

        public static XmlElement CreateElement(XmlDocument xml, XmlElement parent, string name, Color value)
        {
            // Color.ToString writes the #AARRGGBB form, which the Color overload of
            // GetElementValue parses back.
            return CreateElement(xml, parent, name, value.ToString());
        }

        /// <summary>
        /// 在node之下查找名为name的元素；找不到时返回类型的缺省值
        /// </summary>
        public static bool GetElementValue(XmlElement node, string name, out string value)
        {
            value = string.Empty;
            // GetElementsByTagName searches all descendants, not only direct children; the first
            // match in document order wins.
            XmlNodeList list = node.GetElementsByTagName(name);
            if (list.Count == 0)
            {
                return false;
            }
            value = list[0].InnerText;
            return true;
        }

        public static bool GetElementValue(XmlElement node, string name, out int value)
        {
            string text;
            value = 0;
            // Returns false with value 0 when the element is missing or its text is not an
            // integer.
            return GetElementValue(node, name, out text) && int.TryParse(text, out value);
        }

        public static bool GetElementValue(XmlElement node, string name, out Color value)
        {
            string text;
            value = Colors.Black;
            // A missing or empty element leaves the value black and returns false.
            if (!GetElementValue(node, name, out text) || text == string.Empty)
            {
                return false;
            }
            // Text that is neither a colour name nor a hex form throws here instead of returning
            // false.
            value = (Color)ColorConverter.ConvertFromString(text);
            return true;
        }
    }
}
