/*
 * Keeps a log of analysis runs in Record.xml under App.appfilePath. Each save builds a list with
 * the new entries first, appends whatever the file already holds through XMLHelper.DecodeXML, and
 * rewrites the whole file with XMLHelper.SaveObjAsXml. The file therefore stays ordered newest
 * first. Record is the serialized entry, and its AnalysisTime is stamped when the object is
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace OBDATEC
{
    public class Record
    {
        /// <summary>
        /// XmlSerializer writes and reads back these public fields; ProjectType keeps its default
        /// unless a caller sets it.
        /// </summary>
        public string ProjectType = "冲击回波";
        public string InstrumentNo = string.Empty;//仪器编号由3个参数组成
        public string ProjectName = string.Empty;
        public string PileName = string.Empty;
        public string OriginalFile = string.Empty;
        public string AnalysisFile = string.Empty;
        /// <summary>
        /// Stamped as text when the Record object is constructed, not when it is saved, so a record
        /// built earlier keeps the earlier time.
        /// </summary>
        public string AnalysisTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        public int FileType = 1;
    }

    public class AnalyseSaveRecord
    {
        /// <summary>
        /// 记录文件：程序所在目录下的Record.xml
        /// </summary>
        static private string RecordFile
        {
            // Resolved on each access, so it follows App.appfilePath at call time; while that
            // field is empty, Path.Combine yields just Record.xml, which resolves against the
            // current directory.
            get { return Path.Combine(App.appfilePath, "Record.xml"); }
        }
        /// <summary>
        /// 自动保存分析记录
        /// </summary>
        static private void AutoSave(Record record)
        {
            string recordFile = RecordFile;
            List<Record> records = new List<Record>();
            // The new record goes in before the stored ones are appended, which keeps the newest
            // entry at the head of the file.
            records.Add(record);
            DirectoryInfo recordinfo = new DirectoryInfo(recordFile);
            if (System.IO.File.Exists(recordFile))
            {
                records.AddRange(XMLHelper.DecodeXML<List<Record>>(recordFile)); ;

            }
            // The full list is rewritten, so every save reads and writes the whole history.
            XMLHelper.SaveObjAsXml<List<Record>>(records, recordFile);
        }
        /// <summary>
        /// 保存记录
        /// </summary>
        /// <param name="InstrumentNo">仪器编号</param>
        /// <param name="ProjectName">工程名称</param>
        /// <param name="PileName">桩号</param>
        /// <param name="srcfile">原始文件</param>
        /// <param name="dstfile">分析文件</param>
        static public void SaveRecord(string InstrumentNo, string ProjectName, string PileName, string srcfile, string dstfile, int type)
        {
            Record record = new Record() { InstrumentNo = InstrumentNo,
                                            ProjectName = ProjectName, 
                                            PileName = PileName,
                                            OriginalFile = srcfile, 
                                            AnalysisFile = dstfile,
                                            FileType = type };
            AutoSave(record);
        }
        /// <summary>
        /// 保存一组文件记录
        /// </summary>
        /// <param name="records">记录集合</param>
        static public void SaveRecord(List<Record> records)
        {
            string recordFile = RecordFile;
            // Copying into a fresh list keeps the caller's list from receiving the stored history
            // through AddRange.
            List<Record> list = new List<Record>();
            for (int i = 0; i < records.Count; i++)
            {
                list.Add(records[i]);
            }
            DirectoryInfo recordinfo = new DirectoryInfo(recordFile);
            if (System.IO.File.Exists(recordFile))
            {
                // The batch ends up ahead of all older entries, in the caller's order.
                list.AddRange(XMLHelper.DecodeXML<List<Record>>(recordFile)); ;
            }
            XMLHelper.SaveObjAsXml<List<Record>>(list, recordFile);
        }

    }
}
