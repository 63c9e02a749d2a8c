/*
 * Holds one numbered file entry as settable properties, with no behavior of its own.
 */
namespace OBDATEC
{
    public  class SpeedFileInfo
    {
       

      public int No { get; set; }//序号
      public string FileName { get; set; }//文件名

      public int FileSpeed { get; set; }//波速

       public string FileTime { get; set; }//创建时间
    }
}
