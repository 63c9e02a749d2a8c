// Stand-in for Aspose.Words (paid, not used): DocumentBuilder, written from CMyWord's calls. The
// cursor is a paragraph; text, fields and images are added at its end. Font is the builder's own
// font for what it writes next, kept across moves; ParagraphFormat and PageSetup are those of the
// paragraph and section where the cursor stands.
using System.Collections.Generic;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        private readonly Document _doc;
        private readonly Stack<Font> _fonts = new Stack<Font>();
        private Paragraph _paragraph;
        private Paragraph _tableAnchor;
        private Table _table;
        private Row _row;

        public DocumentBuilder(Document doc)
        {
            _doc = doc;
            Font = new Font();
            MoveToDocumentStart();
        }

        public Font Font { get; private set; }
        public ParagraphFormat ParagraphFormat { get { return _paragraph.ParagraphFormat; } }
        public PageSetup PageSetup { get { return CurrentSection.PageSetup; } }

        public Section CurrentSection
        {
            get
            {
                Node node = _paragraph;
                while (!(node is Section))
                    node = node.ParentNode;
                return (Section)node;
            }
        }

        public void MoveToDocumentStart() { MoveTo(_doc.Sections[0].Body, false); }
        public void MoveToDocumentEnd() { MoveTo(_doc.Sections[_doc.Sections.Count - 1].Body, true); }
        public void MoveToSection(int sectionIndex) { MoveTo(_doc.Sections[sectionIndex].Body, false); }

        // The current section's header or footer, made when it has none.
        public void MoveToHeaderFooter(HeaderFooterType headerFooterType)
        {
            var section = CurrentSection;
            var headerFooter = section.GetHeaderFooter(headerFooterType)
                ?? (HeaderFooter)section.AppendChild(new HeaderFooter(_doc, headerFooterType));
            MoveTo(headerFooter, true);
        }

        // tableIndex counts the tables of the current section's body; the cursor goes to the
        // cell's first paragraph.
        public void MoveToCell(int tableIndex, int rowIndex, int columnIndex, int characterIndex)
        {
            var table = (Table)CurrentSection.Body.GetChildNodes(NodeType.Table, true)[tableIndex];
            MoveTo(table.Rows[rowIndex].Cells[columnIndex], false);
        }

        private void MoveTo(CompositeNode story, bool toEnd)
        {
            var paragraphs = story.GetChildNodes(NodeType.Paragraph, false);
            _paragraph = paragraphs.Count == 0
                ? (Paragraph)story.AppendChild(new Paragraph(_doc))
                : (Paragraph)paragraphs[toEnd ? paragraphs.Count - 1 : 0];
        }

        public void PushFont() { _fonts.Push(Font.Copy()); }

        // With nothing pushed the font stays as it is.
        public void PopFont()
        {
            if (_fonts.Count > 0)
                Font = _fonts.Pop();
        }

        public void Write(string text) { AddRun(text); }

        public void Writeln(string text)
        {
            Write(text);
            Writeln();
        }

        // Ends the paragraph: the cursor goes to a new one after it with the same format.
        public void Writeln()
        {
            var next = new Paragraph(_doc) { ParagraphFormat = _paragraph.ParagraphFormat.Copy() };
            var parent = _paragraph.ParentNode;
            parent.Insert(next, parent.Children.IndexOf(_paragraph) + 1);
            _paragraph = next;
        }

        // A field such as "Page" or "NumPages"; Document.UpdateFields and the page drawing give its result.
        public void InsertField(string fieldCode)
        {
            AddRun("1").FieldCode = fieldCode.Trim().ToUpperInvariant();
        }

        private Run AddRun(string text)
        {
            var run = new Run(_doc, text) { Font = Font.Copy() };
            _paragraph.AppendChild(run);
            return run;
        }

        // The table goes before the cursor's paragraph, where the cursor returns at EndTable.
        public Table StartTable()
        {
            _tableAnchor = _paragraph;
            _table = new Table(_doc);
            var parent = _paragraph.ParentNode;
            parent.Insert(_table, parent.Children.IndexOf(_paragraph));
            _row = null;
            return _table;
        }

        public Cell InsertCell()
        {
            if (_row == null)
                _row = (Row)_table.AppendChild(new Row(_doc));
            var cell = (Cell)_row.AppendChild(new Cell(_doc));
            _paragraph = (Paragraph)cell.AppendChild(new Paragraph(_doc));
            return cell;
        }

        public Row EndRow()
        {
            var row = _row;
            _row = null;
            return row;
        }

        public Table EndTable()
        {
            _paragraph = _tableAnchor;
            return _table;
        }

        public Shape InsertImage(string fileName, double width, double height)
        {
            var shape = new Shape(_doc, ShapeType.Image) { Width = width, Height = height };
            shape.ImageData.SetImage(fileName);
            _paragraph.AppendChild(shape);
            return shape;
        }

        // The position is not kept: the image is laid out in line with the text.
        public Shape InsertImage(string fileName, RelativeHorizontalPosition horzPos, double left,
            RelativeVerticalPosition vertPos, double top, double width, double height, WrapType wrapType)
        {
            var shape = InsertImage(fileName, width, height);
            shape.WrapType = wrapType;
            return shape;
        }
    }
}
