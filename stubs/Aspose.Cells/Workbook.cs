// Stand-in for Aspose.Cells (paid, not used): hands on to ClosedXML, which writes the .xlsx.
// Only the members CMyExcel calls.
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public enum SaveFormat
    {
        Xlsx
    }

    public class Workbook
    {
        private readonly XLWorkbook _book;

        public Workbook()
        {
            _book = new XLWorkbook();
            Worksheets = new WorksheetCollection(_book.AddWorksheet("Sheet1"));
        }

        public WorksheetCollection Worksheets { get; private set; }

        public Style CreateStyle()
        {
            return new Style();
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            _book.SaveAs(fileName);
        }
    }

    public class WorksheetCollection
    {
        private readonly Worksheet _first;

        internal WorksheetCollection(IXLWorksheet first)
        {
            _first = new Worksheet(first);
        }

        // The workbook holds one sheet, as a new Aspose workbook does.
        public Worksheet this[int index]
        {
            get { return index == 0 ? _first : null; }
        }
    }
}
