/*
 * Two data types used around project files. FilesInfo is a plain record for one file row: a check
 * flag, a running number, several text fields and a path, with a parameterless constructor that
 * fills neutral defaults. FileVersion reads and writes a fixed 40-byte version header.
 * ParseFileVersion splits the header text into company, machine, dotted version and date, then
 * stores the version parts. GetVersionBytes writes the running application's version into a
 * buffer, and Default restores the built-in values.
 */
using System;
using System.Text;

namespace OBDATEC
{
    public class FilesInfo
    {
        bool _checkData;
        int _no;
        string _name;
        string _structureNo;
        string _checkRangeNo;
        string _checkDay;
        string _checkResult;
        string _strPath;

        public FilesInfo(Boolean checkData, int no, string name, string structureNo, string checkRangeNo, string checkDay, string checkResult, string path)
        {
            this.CheckData = checkData;
            this.NO = no;
            this.Name = name;
            this.StructureNo = structureNo;
            this.CheckRangeNo = checkRangeNo;
            this.CheckDay = checkDay;
            this.CheckResult = checkResult;
            this.StrPath = path;
        }

        /// <summary>
        /// Defaults are checked, number 1, and empty (not null) strings for every text field and
        /// the path.
        /// </summary>
        public FilesInfo()
        {
            this.CheckData = true;
            this.NO = 1;
            this.Name = "";
            this.StructureNo = "";
            this.CheckRangeNo = "";
            this.CheckDay = "";
            this.CheckResult = "";
            this.StrPath = "";
        }

        public bool CheckData
        {
            get { return _checkData; }
            set { _checkData = value; }
        }

        public int NO
        {
            get { return _no; }
            set { _no = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string StructureNo
        {
            get { return _structureNo; }
            set { _structureNo = value; }
        }

        public string CheckRangeNo
        {
            get { return _checkRangeNo; }
            set { _checkRangeNo = value; }
        }

        public string CheckDay
        {
            get { return _checkDay; }
            set { _checkDay = value; }
        }

        public string CheckResult
        {
            get { return _checkResult; }
            set { _checkResult = value; }
        }

        public string StrPath
        {
            get { return _strPath; }
            set { _strPath = value; }
        }
    }

    public class FileVersion
    {
        /// <summary>
        /// Company and machine are the expected first two tokens of a header. ParseFileVersion
        /// compares against them but never changes them, and only Default writes them again.
        /// </summary>
        string szCompany = "IXREMEX";
        string szMachine = "PST";
        string szVersion = "5.0.0";
        string szDate = "20160901";
        /// <summary>
        /// These hold the numeric parts of the dotted version, one byte each, so each part must
        /// parse within 0..255.
        /// </summary>
        byte _fileSourceNum = 5;
        byte _importantNum = 0;
        byte _minorNum = 0;

        public string VersionString
        {
            get { return szVersion; }
        }

        public string DateString
        {
            get { return szDate; }
        }

        public byte FileSourceNum
        {
            get { return _fileSourceNum; }
        }

        public byte ImportantNum
        {
            get { return _importantNum; }
        }

        public byte MinorNum
        {
            get { return _minorNum; }
        }

        public FileVersion()
        {
        }

        /// <summary>
        /// The first 40 bytes are decoded as UTF-8 and split at '-' into at most four parts, so any
        /// further dashes, and the NUL padding, stay in the date part. For a header of
        /// company-machine-5.0.0-date padded with zero bytes, part 2 gives version "5.0.0" with the
        /// bytes 5, 0 and 0, and part 3 gives the date once its NULs are trimmed.
        /// </summary>
        public bool ParseFileVersion(byte[] bytes, int bytelen = 40)
        {
            //格式：  "IXREMEX-PST-5.0.0-20160901"
            string str = Encoding.UTF8.GetString(bytes, 0, 40);
            char[] rgStr = { '-', '-', '-' };
            string[] newStrArray = str.Split(rgStr, 4);

            if (null == newStrArray) return false;
            // A company or machine token that does not match returns false before any field is
            // changed.
            if (newStrArray[0].CompareTo(this.szCompany) != 0) return false;
            if (newStrArray[1].CompareTo(this.szMachine) != 0) return false;

            // The same separator array is reused with '.', so the version splits into at most
            // three parts. Fewer than three parts, or fewer than four dash parts, make the
            // indexing throw instead of returning false.
            rgStr[0] = rgStr[1] = rgStr[2] = '.';
            string[] newStr1 = newStrArray[2].Split(rgStr, 3);
            if (null == newStr1) return false;

            // szVersion is stored before the byte parses. If a part is not a number from 0 to 255,
            // byte.Parse throws with the version text already replaced.
            szVersion = newStrArray[2];
            _fileSourceNum = byte.Parse(newStr1[0]);
            _importantNum = byte.Parse(newStr1[1]);
            _minorNum = byte.Parse(newStr1[2]);

            // Only the zero-byte padding of the fixed-size header is stripped; other trailing
            // characters are kept.
            szDate = newStrArray[3].TrimEnd((char)(0));

            return true;
        }

        /// <summary>
        /// A buffer shorter than 40 bytes is left untouched. The text comes from
        /// GenerateNewVersion, not from this object's fields, so the header carries the running
        /// application's version.
        /// </summary>
        public void GetVersionBytes(ref byte[] bytes, int bytelen)
        {
            if (bytelen < 40) return;
            // Zeroing the 40 bytes first leaves NUL padding after the text, and ParseFileVersion
            // trims that padding when it reads the header back.
            ShareElement.memset(bytes, 0, 40);
            string newStr = GenerateNewVersion();
            Encoding.UTF8.GetBytes(newStr, 0, newStr.Length, bytes, 0);
        }

        public string GenerateNewVersion()
        {
            // This builds the same four dash-separated tokens that ParseFileVersion expects, with
            // company and machine written as literals rather than taken from the fields.
            return "IXREMEX-PST-" + myAppVersionInfo.AppVersion + "-" + myAppVersionInfo.AppVersionDate;
        }

        /// <summary>
        /// Restores the values the field initializers give, undoing any earlier ParseFileVersion.
        /// </summary>
        public void Default()
        {
            szCompany = "IXREMEX";
            szMachine = "PST";
            szVersion = "5.0.0";
            szDate = "20160901";
            _fileSourceNum = 5;
            _importantNum = 0;
            _minorNum = 0;
        }

    }
}
