// Stand-in for Aspose.Words (paid, not used): the formats, styles, enums and save options that
// CMyWord and CFileProject name, written from their callers. Sizes are in points.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words
{
    /// <summary>
    /// Plain property bags for fonts, paragraph, page, cell and row formats, borders, styles and
    /// save options, with defaults set in constructors. The internal Copy methods give member-wise
    /// copies, which nodes use when cloned so that a clone owns its formats; BorderCollection
    /// copies each of its four borders, and CellFormat copies its border collection with it.
    /// Setting PageSetup.PaperSize also resets PageWidth and PageHeight, so a size set before it is
    /// overwritten: A4 gives 595.3 by 841.9 points, and any other value gives 612 by 792.
    /// </summary>
    public enum SaveFormat { Doc, Docx, Xps, Png, Bmp, Emf, Jpeg }
    public enum PaperSize { A4, Letter }
    public enum LineSpacingRule { AtLeast, Exactly, Multiple }
    public enum ParagraphAlignment { Left, Center, Right, Justify }
    public enum StyleIdentifier { Normal, PlainText }
    public enum StyleType { Paragraph, Character, Table }
    public enum OutlineLevel { Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, BodyText }
    public enum LineStyle { None, Single }
    public enum HeightRule { AtLeast, Exactly, Auto }

    public class Font
    {
        public Font()
        {
            Name = "Times New Roman";
            Size = 12;
        }

        public string Name { get; set; }
        public double Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }

        internal Font Copy() { return (Font)MemberwiseClone(); }
    }

    public class ParagraphFormat
    {
        public ParagraphFormat()
        {
            StyleIdentifier = StyleIdentifier.Normal;
            StyleName = "Normal";
            OutlineLevel = OutlineLevel.BodyText;
            LineSpacingRule = LineSpacingRule.Multiple;
            LineSpacing = 12;
            AddSpaceBetweenFarEastAndAlpha = true;
            AddSpaceBetweenFarEastAndDigit = true;
            WordWrap = true;
        }

        public ParagraphAlignment Alignment { get; set; }
        public StyleIdentifier StyleIdentifier { get; set; }
        public string StyleName { get; set; }
        public OutlineLevel OutlineLevel { get; set; }
        public LineSpacingRule LineSpacingRule { get; set; }
        // Points; with Multiple, 12 is a single line.
        public double LineSpacing { get; set; }
        public bool AddSpaceBetweenFarEastAndAlpha { get; set; }
        public bool AddSpaceBetweenFarEastAndDigit { get; set; }
        public bool WordWrap { get; set; }

        internal ParagraphFormat Copy() { return (ParagraphFormat)MemberwiseClone(); }
    }

    public class PageSetup
    {
        public PageSetup()
        {
            PaperSize = PaperSize.A4;
            TopMargin = BottomMargin = LeftMargin = RightMargin = 72;
            HeaderDistance = FooterDistance = 36;
        }

        private PaperSize _paperSize;
        public PaperSize PaperSize
        {
            get { return _paperSize; }
            set
            {
                _paperSize = value;
                PageWidth = value == PaperSize.A4 ? 595.3 : 612;
                PageHeight = value == PaperSize.A4 ? 841.9 : 792;
            }
        }

        public double PageWidth { get; set; }
        public double PageHeight { get; set; }
        public double TopMargin { get; set; }
        public double LeftMargin { get; set; }
        public double BottomMargin { get; set; }
        public double RightMargin { get; set; }
        public double HeaderDistance { get; set; }
        public double FooterDistance { get; set; }
        public int LineStartingNumber { get; set; }

        internal PageSetup Copy() { return (PageSetup)MemberwiseClone(); }
    }

    public class Style
    {
        internal Style(StyleType type, string name)
        {
            Type = type;
            Name = name;
            ParagraphFormat = new ParagraphFormat();
            Font = new Font();
        }

        public string Name { get; private set; }
        public StyleType Type { get; private set; }
        public ParagraphFormat ParagraphFormat { get; private set; }
        public Font Font { get; private set; }
    }

    // A new document has the default paragraph style "Normal" and table style "Table Normal".
    public class StyleCollection : IEnumerable<Style>
    {
        private readonly List<Style> _styles = new List<Style>
        {
            new Style(StyleType.Paragraph, "Normal"),
            new Style(StyleType.Table, "Table Normal")
        };

        public int Count { get { return _styles.Count; } }

        public Style Add(StyleType type, string name)
        {
            var style = new Style(type, name);
            _styles.Add(style);
            return style;
        }

        internal bool Contains(string name) { return _styles.Any(s => s.Name == name); }
        public IEnumerator<Style> GetEnumerator() { return _styles.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Border
    {
        public LineStyle LineStyle { get; set; }
        public System.Drawing.Color Color { get; set; }
        public double LineWidth { get; set; }

        internal Border Copy() { return (Border)MemberwiseClone(); }
    }

    // Setting LineStyle or Color sets all four sides.
    public class BorderCollection
    {
        public BorderCollection()
        {
            Left = new Border { LineWidth = 0.5 };
            Right = new Border { LineWidth = 0.5 };
            Top = new Border { LineWidth = 0.5 };
            Bottom = new Border { LineWidth = 0.5 };
        }

        public Border Left { get; private set; }
        public Border Right { get; private set; }
        public Border Top { get; private set; }
        public Border Bottom { get; private set; }

        private IEnumerable<Border> All { get { return new[] { Left, Right, Top, Bottom }; } }

        public LineStyle LineStyle
        {
            get { return Left.LineStyle; }
            set { foreach (var border in All) border.LineStyle = value; }
        }

        public System.Drawing.Color Color
        {
            get { return Left.Color; }
            set { foreach (var border in All) border.Color = value; }
        }

        internal BorderCollection Copy()
        {
            return new BorderCollection { Left = Left.Copy(), Right = Right.Copy(), Top = Top.Copy(), Bottom = Bottom.Copy() };
        }
    }
}

namespace Aspose.Words.Tables
{
    public enum CellMerge { None, First, Previous }
    public enum CellVerticalAlignment { Top, Center, Bottom }
    public enum TableAlignment { Left, Center, Right }
    public enum AutoFitBehavior { AutoFitToContents, AutoFitToWindow, FixedColumnWidths }

    [System.Flags]
    public enum TableStyleOptions
    {
        None = 0, FirstRow = 1, LastRow = 2, FirstColumn = 4, LastColumn = 8, RowBands = 16, ColumnBands = 32
    }

    // A width in points; Auto (0) lets the content decide.
    public sealed class PreferredWidth
    {
        private PreferredWidth(double value) { Value = value; }

        public static readonly PreferredWidth Auto = new PreferredWidth(0);
        public static PreferredWidth FromPoints(double value) { return new PreferredWidth(value); }
        public double Value { get; private set; }
    }

    public class CellFormat
    {
        public CellFormat()
        {
            Borders = new BorderCollection();
            PreferredWidth = PreferredWidth.Auto;
            WrapText = true;
        }

        public BorderCollection Borders { get; private set; }
        public PreferredWidth PreferredWidth { get; set; }
        public CellMerge VerticalMerge { get; set; }
        public CellMerge HorizontalMerge { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }
        public double LeftPadding { get; set; }
        public double TopPadding { get; set; }
        public double RightPadding { get; set; }
        public double BottomPadding { get; set; }
        public bool WrapText { get; set; }
        public bool FitText { get; set; }

        internal CellFormat Copy()
        {
            var copy = (CellFormat)MemberwiseClone();
            copy.Borders = Borders.Copy();
            return copy;
        }
    }

    // Height is the least height of the row unless HeightRule is Exactly.
    public class RowFormat
    {
        public RowFormat() { AllowBreakAcrossPages = true; }

        public HeightRule HeightRule { get; set; }
        public double Height { get; set; }
        public bool AllowBreakAcrossPages { get; set; }
        public bool HeadingFormat { get; set; }

        internal RowFormat Copy() { return (RowFormat)MemberwiseClone(); }
    }
}

namespace Aspose.Words.Saving
{
    public class SaveOptions
    {
        internal SaveOptions(SaveFormat saveFormat) { SaveFormat = saveFormat; }
        public SaveFormat SaveFormat { get; private set; }
    }

    // The whole document as one XPS document, one page per section.
    public class XpsSaveOptions : SaveOptions
    {
        public XpsSaveOptions() : base(SaveFormat.Xps) { }
    }

    // One page (PageIndex, from 0) as a Png, Bmp or Jpeg picture.
    public class ImageSaveOptions : SaveOptions
    {
        public ImageSaveOptions(SaveFormat saveFormat) : base(saveFormat) { }
        public int PageIndex { get; set; }
    }
}
