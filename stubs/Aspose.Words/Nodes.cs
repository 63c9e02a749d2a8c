// Stand-in for Aspose.Words (paid, not used): the document model that CMyWord builds, written from
// its callers (members called only). A document is a tree of nodes: sections (body, headers and
// footers), paragraphs with runs and image shapes, tables of rows and cells. Save writes a real
// WordprocessingML package (DocxWriter) or draws the pages with WPF (PageRenderer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Saving;

namespace Aspose.Words
{
    /// <summary>
    /// Each node keeps its parent and a child list. NodeCollection and its typed subclasses filter
    /// that list, one level or the whole subtree in document order, on every access rather than
    /// caching it. Clone copies a node member-wise, clears its parent, gives it its own format
    /// objects through CopyFormats, and then rebuilds its child list, either deep or empty.
    /// AppendChild detaches a node from its old parent before adding it, so a moved node sits in
    /// one place only. Document.Save sends Doc and Docx to the package writer and every other
    /// format to the page renderer.
    /// </summary>
    public enum NodeType { Any, Document, Section, Body, HeaderFooter, Paragraph, Run, Table, Row, Cell, Shape }

    public enum HeaderFooterType { HeaderPrimary, FooterPrimary }

    public abstract class Node
    {
        private readonly Document _doc;

        protected Node(Document doc) { _doc = doc; }

        public Document Document { get { return _doc ?? (Document)this; } }
        public CompositeNode ParentNode { get; internal set; }
        public abstract NodeType NodeType { get; }

        // Copies the node with its own formats; children too when isCloneChildren.
        public Node Clone(bool isCloneChildren)
        {
            var node = (Node)MemberwiseClone();
            node.ParentNode = null;
            node.CopyFormats();
            var composite = node as CompositeNode;
            if (composite != null)
                composite.CloneChildren((CompositeNode)this, isCloneChildren);
            return node;
        }

        internal virtual void CopyFormats() { }

        public void Remove()
        {
            if (ParentNode != null)
            {
                ParentNode.Children.Remove(this);
                ParentNode = null;
            }
        }
    }

    public abstract class CompositeNode : Node
    {
        internal List<Node> Children = new List<Node>();

        protected CompositeNode(Document doc) : base(doc) { }

        public NodeCollection ChildNodes { get { return new NodeCollection(this, NodeType.Any, false); } }

        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            return new NodeCollection(this, nodeType, isDeep);
        }

        public Node AppendChild(Node newChild)
        {
            return Insert(newChild, Children.Count);
        }

        internal Node Insert(Node newChild, int index)
        {
            // Any node is accepted here, whereas Aspose throws ArgumentException for a node
            // created from another document, which must be imported first.
            newChild.Remove();
            newChild.ParentNode = this;
            Children.Insert(Math.Min(index, Children.Count), newChild);
            return newChild;
        }

        internal IEnumerable<Node> Descendants(bool isDeep)
        {
            foreach (var child in Children.ToList())
            {
                yield return child;
                var composite = child as CompositeNode;
                if (isDeep && composite != null)
                    foreach (var node in composite.Descendants(true))
                        yield return node;
            }
        }

        internal void CloneChildren(CompositeNode source, bool isCloneChildren)
        {
            Children = new List<Node>();
            if (isCloneChildren)
                foreach (var child in source.Children)
                    AppendChild(child.Clone(true));
        }
    }

    // A live view: it reads the container's children of the given type each time it is used.
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly CompositeNode _container;
        private readonly NodeType _nodeType;
        private readonly bool _isDeep;

        internal NodeCollection(CompositeNode container, NodeType nodeType, bool isDeep)
        {
            _container = container;
            _nodeType = nodeType;
            _isDeep = isDeep;
        }

        private List<Node> Items
        {
            get { return _container.Descendants(_isDeep).Where(n => _nodeType == NodeType.Any || n.NodeType == _nodeType).ToList(); }
        }

        public int Count { get { return Items.Count; } }

        // null past the end.
        public Node this[int index]
        {
            get
            {
                var items = Items;
                // A negative index gives null here, whereas Aspose counts it from the end, with -1
                // being the last node.
                return index >= 0 && index < items.Count ? items[index] : null;
            }
        }

        public void Add(Node node) { _container.AppendChild(node); }
        public void RemoveAt(int index) { this[index].Remove(); }
        public IEnumerator<Node> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SectionCollection : NodeCollection
    {
        internal SectionCollection(Document doc) : base(doc, NodeType.Section, false) { }
        public new Section this[int index] { get { return (Section)base[index]; } }
    }

    public class Document : CompositeNode
    {
        // A new document holds one section with an empty paragraph, where a builder starts.
        public Document() : base(null)
        {
            Styles = new StyleCollection();
            var section = (Section)AppendChild(new Section(this));
            section.AppendChild(new Body(this));
            section.Body.AppendChild(new Paragraph(this));
        }

        // Reads the text and tables of a WordprocessingML file into one section.
        public Document(string fileName) : base(null)
        {
            Styles = new StyleCollection();
            DocxWriter.Read(this, fileName);
        }

        public override NodeType NodeType { get { return NodeType.Document; } }
        public StyleCollection Styles { get; private set; }
        public SectionCollection Sections { get { return new SectionCollection(this); } }

        // The page layout of this stand-in is one page per section.
        public int PageCount { get { return Sections.Count; } }

        // Nothing to lay out ahead: the pages are drawn when they are saved.
        public void UpdatePageLayout() { }

        // Stores the result of each PAGE and NUMPAGES field: the page of its section and the count.
        public void UpdateFields()
        {
            int count = PageCount;
            for (int i = 0; i < count; i++)
                foreach (Run run in Sections[i].GetChildNodes(NodeType.Run, true))
                    if (run.FieldCode != null)
                        run.Text = FieldResult(run.FieldCode, i, count);
        }

        internal static string FieldResult(string fieldCode, int pageIndex, int pageCount)
        {
            return (fieldCode == "NUMPAGES" ? pageCount : pageIndex + 1).ToString();
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            Save(fileName, new SaveOptions(saveFormat));
        }

        public void Save(string fileName, SaveOptions saveOptions)
        {
            using (var stream = File.Create(fileName))
                Save(stream, saveOptions);
        }

        public void Save(Stream stream, SaveOptions saveOptions)
        {
            // Doc is written as a WordprocessingML package as well, whereas Aspose writes the
            // binary Word 97-2003 format for it.
            if (saveOptions.SaveFormat == SaveFormat.Doc || saveOptions.SaveFormat == SaveFormat.Docx)
                DocxWriter.Write(this, stream);
            else
                PageRenderer.Save(this, stream, saveOptions);
        }
    }

    public class Section : CompositeNode
    {
        public Section(Document doc) : base(doc) { PageSetup = new PageSetup(); }

        public override NodeType NodeType { get { return NodeType.Section; } }
        public PageSetup PageSetup { get; private set; }
        public Body Body { get { return Children.OfType<Body>().FirstOrDefault(); } }

        public Section Clone() { return (Section)Clone(true); }

        internal HeaderFooter GetHeaderFooter(HeaderFooterType type)
        {
            return Children.OfType<HeaderFooter>().FirstOrDefault(h => h.HeaderFooterType == type);
        }

        internal override void CopyFormats() { PageSetup = PageSetup.Copy(); }
    }

    public class Body : CompositeNode
    {
        public Body(Document doc) : base(doc) { }
        public override NodeType NodeType { get { return NodeType.Body; } }
        // Add takes a paragraph or a table.
        public NodeCollection Paragraphs { get { return GetChildNodes(NodeType.Paragraph, false); } }
    }

    // A section without its own header or footer shows the one of the section before it.
    public class HeaderFooter : CompositeNode
    {
        public HeaderFooter(Document doc, HeaderFooterType headerFooterType) : base(doc) { HeaderFooterType = headerFooterType; }
        public override NodeType NodeType { get { return NodeType.HeaderFooter; } }
        public HeaderFooterType HeaderFooterType { get; private set; }
    }

    public class Paragraph : CompositeNode
    {
        public Paragraph(Document doc) : base(doc) { ParagraphFormat = new ParagraphFormat(); }

        public override NodeType NodeType { get { return NodeType.Paragraph; } }
        public ParagraphFormat ParagraphFormat { get; internal set; }
        // Add takes a run or a shape.
        public NodeCollection Runs { get { return GetChildNodes(NodeType.Run, false); } }

        internal override void CopyFormats() { ParagraphFormat = ParagraphFormat.Copy(); }
    }

    public class Run : Node
    {
        public Run(Document doc) : this(doc, "") { }
        public Run(Document doc, string text) : base(doc) { Font = new Font(); Text = text; }

        public override NodeType NodeType { get { return NodeType.Run; } }
        public Font Font { get; internal set; }
        public string Text { get; set; }
        // Set for a field (PAGE, NUMPAGES) inserted by DocumentBuilder.InsertField; Text is its result.
        internal string FieldCode;

        internal override void CopyFormats() { Font = Font.Copy(); }
    }
}

namespace Aspose.Words.Tables
{
    public class Table : CompositeNode
    {
        public Table(Document doc) : base(doc)
        {
            AllowAutoFit = true;
            PreferredWidth = PreferredWidth.Auto;
        }

        public override NodeType NodeType { get { return NodeType.Table; } }
        public RowCollection Rows { get { return new RowCollection(this); } }
        public double LeftPadding { get; set; }
        public double TopPadding { get; set; }
        public double RightPadding { get; set; }
        public double BottomPadding { get; set; }
        public TableAlignment Alignment { get; set; }
        public bool AllowAutoFit { get; set; }
        public PreferredWidth PreferredWidth { get; set; }
        public TableStyleOptions StyleOptions { get; set; }
        public Style Style { get; set; }

        public void AutoFit(AutoFitBehavior behavior)
        {
            // Only the flag changes here, whereas Aspose also recomputes the column widths for the
            // chosen behaviour.
            AllowAutoFit = behavior != AutoFitBehavior.FixedColumnWidths;
        }

        public void ClearBorders()
        {
            foreach (Cell cell in GetChildNodes(NodeType.Cell, true))
                cell.CellFormat.Borders.LineStyle = LineStyle.None;
        }
    }

    public class Row : CompositeNode
    {
        public Row(Document doc) : base(doc) { RowFormat = new RowFormat(); }

        public override NodeType NodeType { get { return NodeType.Row; } }
        public RowFormat RowFormat { get; private set; }
        public CellCollection Cells { get { return new CellCollection(this); } }

        internal override void CopyFormats() { RowFormat = RowFormat.Copy(); }
    }

    public class Cell : CompositeNode
    {
        public Cell(Document doc) : base(doc) { CellFormat = new CellFormat(); }

        public override NodeType NodeType { get { return NodeType.Cell; } }
        public CellFormat CellFormat { get; private set; }

        internal override void CopyFormats() { CellFormat = CellFormat.Copy(); }
    }

    public class RowCollection : NodeCollection
    {
        internal RowCollection(Table table) : base(table, NodeType.Row, false) { }
        public new Row this[int index] { get { return (Row)base[index]; } }
    }

    public class CellCollection : NodeCollection
    {
        internal CellCollection(Row row) : base(row, NodeType.Cell, false) { }
        public new Cell this[int index] { get { return (Cell)base[index]; } }
    }
}

namespace Aspose.Words.Drawing
{
    public enum ShapeType { Image }
    public enum HorizontalAlignment { None, Left, Center, Right }
    public enum VerticalAlignment { None, Top, Center, Bottom }
    public enum WrapSide { Both, Left, Right, Largest }
    public enum WrapType { None, Inline, TopBottom, Square, Tight, Through }
    public enum RelativeHorizontalPosition { Margin, Page, Column, Character, LeftMargin, RightMargin }
    public enum RelativeVerticalPosition { Margin, Page, Paragraph, Line, TopMargin, BottomMargin }

    // An image shape, in points; it is laid out in line with the text of its paragraph.
    public class Shape : Node
    {
        public Shape(Document doc, ShapeType shapeType) : base(doc)
        {
            ShapeType = shapeType;
            ImageData = new ImageData();
            WrapType = WrapType.Inline;
        }

        public override NodeType NodeType { get { return NodeType.Shape; } }
        public ShapeType ShapeType { get; private set; }
        public ImageData ImageData { get; private set; }
        public bool HasImage { get { return ImageData.ImageBytes != null; } }
        public double Width { get; set; }
        public double Height { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool IsLayoutInCell { get; set; }
        public WrapSide WrapSide { get; set; }
        public WrapType WrapType { get; set; }

        internal override void CopyFormats() { ImageData = new ImageData { ImageBytes = ImageData.ImageBytes }; }
    }

    public class ImageData
    {
        internal byte[] ImageBytes;

        // The whole stream is read, wherever its position stands.
        public void SetImage(Stream stream)
        {
            var copy = new MemoryStream();
            if (stream.CanSeek)
                stream.Position = 0;
            stream.CopyTo(copy);
            ImageBytes = copy.ToArray();
        }

        public void SetImage(string fileName)
        {
            ImageBytes = File.ReadAllBytes(fileName);
        }
    }
}
