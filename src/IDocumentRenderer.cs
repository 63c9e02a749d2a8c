namespace OBDATEC
{
    /// <summary>
    /// 声明获得打印参数的接口
    /// </summary>
    public interface IDocumentRenderer
    {
        /// <summary>
        /// object 代表了一条记录的对象
        /// </summary>
        void Render(System.Windows.Documents.FlowDocument doc,object data);
    }
}
