// Stand-in for Aspose.Cells (paid, not used): hands on to ClosedXML, which writes the .xlsx.
// Only the members CMyExcel calls. Rows and columns are 0-based here, 1-based in ClosedXML.
using System.Globalization;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Worksheet
    {
        private readonly IXLWorksheet _sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            _sheet = sheet;
            Cells = new Cells(sheet);
        }

        public string Name
        {
            get { return _sheet.Name; }
            set { _sheet.Name = value; }
        }

        public Cells Cells { get; private set; }

        public void AutoFitColumn(int column)
        {
            _sheet.Column(column + 1).AdjustToContents();
        }
    }

    public class Cells
    {
        private readonly IXLWorksheet _sheet;

        internal Cells(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        public Cell this[int row, int column]
        {
            get { return new Cell(_sheet.Cell(row + 1, column + 1)); }
        }

        public void SetColumnWidth(int column, double width)
        {
            _sheet.Column(column + 1).Width = width;
        }
    }

    public class Cell
    {
        private readonly IXLCell _cell;

        internal Cell(IXLCell cell)
        {
            _cell = cell;
        }

        public void PutValue(string value)
        {
            _cell.Value = value;
        }

        public void PutValue(int value)
        {
            _cell.Value = value;
        }

        // A float is stored as the shortest decimal that reads back as it (0.1f gives 0.1).
        public void PutValue(float value)
        {
            _cell.Value = double.Parse(value.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        public void PutValue(double value)
        {
            _cell.Value = value;
        }
    }
}
