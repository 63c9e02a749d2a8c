using System.Xml;
using OBDATEC.Tools;
using Xunit;

namespace OBDATEC.Tests
{
    public class CoreSettingsTests
    {
        // The settings file holds one wrapper element per section; Read picks the wrapper whose
        // last child is the section.
        static XmlElement Wrapper(XmlDocument xml, XmlElement root, string name)
        {
            XmlElement e = xml.CreateElement(name);
            root.AppendChild(e);
            return e;
        }

        [Fact]
        public void SystemSet_SaveThenRead_RoundTripsThroughXml()
        {
            var xml = new XmlDocument();
            XmlElement root = xml.CreateElement("Config");
            xml.AppendChild(root);
            var saved = new SystemSet { MovePoints = 3, MoveProportion = 25, ValueExpend = 7, Age = 28 };
            saved.Save(xml, Wrapper(xml, root, "System"));
            Wrapper(xml, root, "Other").AppendChild(xml.CreateElement("DisplaySetting"));

            var text = xml.OuterXml;
            var reread = new XmlDocument();
            reread.LoadXml(text);
            var read = new SystemSet();
            read.Read(reread.DocumentElement.ChildNodes);

            Assert.Equal(3, read.MovePoints);
            Assert.Equal(25, read.MoveProportion);
            Assert.Equal(7, read.ValueExpend);
            Assert.Equal(28, read.Age);
        }

        [Fact]
        public void SystemSet_Read_WithoutItsSection_KeepsValues()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<Config><Display><DisplaySetting><Age>99</Age></DisplaySetting></Display></Config>");
            var set = new SystemSet();
            set.Read(xml.DocumentElement.ChildNodes);
            Assert.Equal(14, set.Age);
        }

        [Fact]
        public void XmlHelper_GetElementValue_FindsNestedElement_AndGivesDefaultWhenAbsent()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<W><FileProject><LastFile>C:\\d\\a.IETN</LastFile><N>12</N><Bad>x</Bad></FileProject></W>");
            string s;
            int i;
            Assert.True(XmlHelper.GetElementValue(xml.DocumentElement, "LastFile", out s));
            Assert.Equal("C:\\d\\a.IETN", s);
            Assert.True(XmlHelper.GetElementValue(xml.DocumentElement, "N", out i));
            Assert.Equal(12, i);
            Assert.False(XmlHelper.GetElementValue(xml.DocumentElement, "Missing", out s));
            Assert.Equal(string.Empty, s);
            Assert.False(XmlHelper.GetElementValue(xml.DocumentElement, "Bad", out i));
            Assert.Equal(0, i);
        }
    }
}
