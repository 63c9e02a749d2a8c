// Stand-in for Aspose.Cells (paid, not used): hands on to ClosedXML, which writes the .xlsx.
// Only the members CMyExcel calls; CMyExcel sets a style's values but applies it to no cell.
namespace Aspose.Cells
{
    public enum TextAlignmentType
    {
        Left,
        Center
    }

    public class Style
    {
        public Style()
        {
            Font = new Font();
        }

        public TextAlignmentType HorizontalAlignment { get; set; }

        public Font Font { get; private set; }
    }

    public class Font
    {
        public string Name { get; set; }

        public double Size { get; set; }
    }
}
