/*
 * Generic XmlSerializer wrappers for whole-object files, such as the list of analysis records.
 * SaveObjAsXml creates or truncates the file, writes obj in one pass and returns true. DecodeXML
 * returns default(T) when the file is missing; otherwise it deserializes through an XmlReader with
 * DTD processing prohibited and no resolver. Both print the exception to the console and rethrow
 * it, so callers still see every failure.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
namespace OBDATEC
{
    public class XMLHelper
    {
        //C#实现对xml文件的写操作  
        public static bool SaveObjAsXml<T>(T obj, string fileName)
        {
            try
            {
                //创建写入文件流  
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    // FileMode.Create empties an existing file before serializing, so an exception
                    // inside Serialize leaves that file truncated.
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    //序列化对象  
                    xs.Serialize(fs, obj);
                    //关闭写入文件流  
                    fs.Close();
                }
                //obj：需要序列化的对象  
                //fileName绝对路径的文件名称  
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
        public static T DecodeXML<T>(string fileName) 
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    return default(T);
                }
                //创建读取文件流  
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // With DTDs prohibited, a document that contains one throws instead of being
                    // processed, and the null resolver fetches no external resources.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    XmlReader reader = XmlReader.Create(fs, settings);
                    //反序列化对象  
                    T newObj = (T)xs.Deserialize(reader);
                    //关闭读取文件流  
                    reader.Close();
                    fs.Close();
                    return newObj;
                }

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
                throw;
            }
        }
    }
}
