/*
 * Checks SystemSet saving to and reading from XML, XmlHelper element lookup, XMLHelper's failure
 * on broken XML, ShareElement string storage and decimal counting, FileTreeNode equality and ASTAT
 * marshalling. Each test builds its own XML, temporary file or native buffer and sets no App
 * state, so the class stands outside the App collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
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
            // Age 28 differs from the default of 14 seen in the next test, so reading it back
            // shows that the value came from the XML.
            var saved = new SystemSet { MovePoints = 3, MoveProportion = 25, ValueExpend = 7, Age = 28 };
            saved.Save(xml, Wrapper(xml, root, "System"));
            // A second wrapper ends in DisplaySetting rather than the SystemSet section, so Read
            // must pass over it.
            Wrapper(xml, root, "Other").AppendChild(xml.CreateElement("DisplaySetting"));

            // Serialising and reparsing makes Read work on parsed text, as it does with the
            // settings file.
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
            // Only a Display wrapper is present, so Read finds no section of its own. Age keeps
            // its default of 14 rather than the 99 under DisplaySetting.
            Assert.Equal(14, set.Age);
        }

        [Fact]
        public void XmlHelper_GetElementValue_FindsNestedElement_AndGivesDefaultWhenAbsent()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<W><FileProject><LastFile>C:\\d\\a.IETN</LastFile><N>12</N><Bad>x</Bad></FileProject></W>");
            string s;
            int i;
            // LastFile sits under FileProject, so the search reaches below the root's direct
            // children.
            Assert.True(XmlHelper.GetElementValue(xml.DocumentElement, "LastFile", out s));
            Assert.Equal("C:\\d\\a.IETN", s);
            Assert.True(XmlHelper.GetElementValue(xml.DocumentElement, "N", out i));
            Assert.Equal(12, i);
            Assert.False(XmlHelper.GetElementValue(xml.DocumentElement, "Missing", out s));
            Assert.Equal(string.Empty, s);
            // A value that does not parse as an int gives false and 0, just as a missing string
            // element gives false and an empty string.
            Assert.False(XmlHelper.GetElementValue(xml.DocumentElement, "Bad", out i));
            Assert.Equal(0, i);
        }

        [Fact]
        public void XMLHelper_DecodeXML_MalformedFile_ThrowsAndLeavesFileFree()
        {
            string path = Path.GetTempFileName();
            // The root element is never closed, so deserialising must fail.
            File.WriteAllText(path, "<ArrayOfString><string>a</string>");
            Assert.ThrowsAny<Exception>(() => XMLHelper.DecodeXML<List<string>>(path));
            // Opening with FileShare.None throws if DecodeXML still held the file open after it
            // threw.
            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(path);
        }

        [Fact]
        public void ShareElement_WriteString_ThenReadString_GivesWholeString()
        {
            string path = Path.GetTempFileName();
            var fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            // Mixes Chinese and ASCII characters, so the test fails if multi-byte characters are
            // cut or altered on the way through the file.
            ShareElement.WriteString(ref fs, "测点A-12");
            // Rewinds so that ReadString starts at the first byte WriteString wrote.
            fs.Position = 0;
            string s;
            ShareElement.ReadString(ref fs, out s);
            fs.Dispose();
            File.Delete(path);
            Assert.Equal("测点A-12", s);
        }

        [Fact]
        public void ShareElement_GetDecimalNum_TinyResidue_Ends()
        {
            // 3.0000000000000004 is the double just above 3, a residue of about 4.4e-16. Running
            // it in a task with a 5 s wait turns an endless loop into a failure instead of a hang.
            var t = Task.Run(() => ShareElement.GetDecimalNum(3.0000000000000004));
            Assert.True(t.Wait(5000));
            Assert.Equal(16, t.Result);
            Assert.Equal(2, ShareElement.GetDecimalNum(2.05));
        }

        [Fact]
        public void FileTreeNode_Equals_LeafNodeMatchesItselfAndItsCopy()
        {
            var a = new FileTreeNode { Name = "C:\\d\\a.IETN", DispayName = "a.IETN" };
            var list = new List<FileTreeNode> { a };
            // Contains uses Equals, so a separate node with the same Name and DispayName must
            // count as equal, and one with other values must not.
            Assert.Contains(new FileTreeNode { Name = "C:\\d\\a.IETN", DispayName = "a.IETN" }, list);
            Assert.DoesNotContain(new FileTreeNode { Name = "C:\\d\\b.IETN", DispayName = "b.IETN" }, list);
            Assert.True(list.Remove(a));
        }

        [Fact]
        public void ASTAT_MarshalsFromTheNativeAdapterBuffer()
        {
            // Only the first 6 bytes are set, and the rest of the block holds whatever
            // AllocHGlobal returned. The test reads only adapt.adapter_address.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ASTAT)));
            byte[] mac = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };
            Marshal.Copy(mac, 0, p, 6);
            var astat = (ASTAT)Marshal.PtrToStructure(p, typeof(ASTAT));
            Marshal.FreeHGlobal(p);
            // Assert.Equal on arrays needs equal lengths, so adapter_address holds exactly 6 bytes
            // taken from offset 0 of ASTAT.
            Assert.Equal(mac, astat.adapt.adapter_address);
        }
    }
}
