// Stand-in for Aspose.Words (paid, not used): a plain page renderer drawn with WPF. Each section is
// one page of its page size: its header at the header distance, its body within the margins
// (paragraphs, table cells and images top to bottom; what does not fit is cut off) and its footer
// above the footer distance. A section without a header or footer shows the previous section's.
// XpsSaveOptions writes all pages as an XPS document; ImageSaveOptions writes page PageIndex as a
// Png, Bmp or Jpeg picture at 96 dpi.
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using Aspose.Words.Drawing;
using Aspose.Words.Saving;
using Aspose.Words.Tables;
using WControls = System.Windows.Controls;
using WDocuments = System.Windows.Documents;

namespace Aspose.Words
{
    /// <summary>
    /// Builds WPF pages with Page, which turns a section's body, header and footer into StackPanels
    /// placed on a FixedPage. Point sizes are scaled by Dip (96/72), so an A4 width of 595.3 points
    /// becomes about 793.7 units. For XPS, every page goes into a FixedDocument written through an
    /// XpsDocument package; for image formats, one page is measured, arranged and rendered into a
    /// bitmap. Story maps paragraphs to TextBlocks and tables to Grids, and field results are
    /// worked out from the page index at draw time instead of being read from stored text. A footer
    /// is measured first, so that its bottom edge, not its top, sits at the footer distance.
    /// </summary>
    internal static class PageRenderer
    {
        // WPF units (1/96 inch) per point.
        private const double Dip = 96.0 / 72.0;

        public static void Save(Document doc, Stream stream, SaveOptions options)
        {
            if (options.SaveFormat == SaveFormat.Xps)
            {
                SaveXps(doc, stream);
                return;
            }
            BitmapEncoder encoder;
            switch (options.SaveFormat)
            {
                case SaveFormat.Png: encoder = new PngBitmapEncoder(); break;
                case SaveFormat.Bmp: encoder = new BmpBitmapEncoder(); break;
                case SaveFormat.Jpeg: encoder = new JpegBitmapEncoder(); break;
                // Emf, which SaveFormat lists, also ends up here, whereas Aspose can render a page
                // as an EMF picture.
                default: throw new NotSupportedException("This stand-in draws pages as Png, Bmp or Jpeg, not " + options.SaveFormat);
            }
            var page = Page(doc, ((ImageSaveOptions)options).PageIndex);
            var size = new Size(page.Width, page.Height);
            page.Measure(size);
            page.Arrange(new Rect(size));
            page.UpdateLayout();
            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(page);
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }

        private static void SaveXps(Document doc, Stream stream)
        {
            var fixedDocument = new WDocuments.FixedDocument();
            for (int i = 0; i < doc.PageCount; i++)
            {
                var content = new WDocuments.PageContent();
                ((IAddChild)content).AddChild(Page(doc, i));
                fixedDocument.Pages.Add(content);
            }
            var package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            var xps = new XpsDocument(package);
            XpsDocument.CreateXpsDocumentWriter(xps).Write(fixedDocument);
            xps.Close();
            package.Close();
        }

        private static WDocuments.FixedPage Page(Document doc, int index)
        {
            var setup = doc.Sections[index].PageSetup;
            var page = new WDocuments.FixedPage { Width = setup.PageWidth * Dip, Height = setup.PageHeight * Dip, Background = Brushes.White };
            double width = (setup.PageWidth - setup.LeftMargin - setup.RightMargin) * Dip;

            var body = Story(doc.Sections[index].Body, index, doc.PageCount);
            body.Width = width;
            body.Height = Math.Max(0, (setup.PageHeight - setup.TopMargin - setup.BottomMargin) * Dip);
            body.ClipToBounds = true;
            Place(page, body, setup.LeftMargin * Dip, setup.TopMargin * Dip);

            var header = FindHeaderFooter(doc, index, HeaderFooterType.HeaderPrimary);
            if (header != null)
            {
                var panel = Story(header, index, doc.PageCount);
                panel.Width = width;
                Place(page, panel, setup.LeftMargin * Dip, setup.HeaderDistance * Dip);
            }
            var footer = FindHeaderFooter(doc, index, HeaderFooterType.FooterPrimary);
            if (footer != null)
            {
                var panel = Story(footer, index, doc.PageCount);
                panel.Width = width;
                panel.Measure(new Size(width, double.PositiveInfinity));
                Place(page, panel, setup.LeftMargin * Dip, (setup.PageHeight - setup.FooterDistance) * Dip - panel.DesiredSize.Height);
            }
            return page;
        }

        private static HeaderFooter FindHeaderFooter(Document doc, int index, HeaderFooterType type)
        {
            for (int i = index; i >= 0; i--)
            {
                var headerFooter = doc.Sections[i].GetHeaderFooter(type);
                if (headerFooter != null)
                    return headerFooter;
            }
            return null;
        }

        private static void Place(WDocuments.FixedPage page, UIElement element, double left, double top)
        {
            WDocuments.FixedPage.SetLeft(element, left);
            WDocuments.FixedPage.SetTop(element, top);
            page.Children.Add(element);
        }

        private static WControls.StackPanel Story(CompositeNode story, int pageIndex, int pageCount)
        {
            var panel = new WControls.StackPanel();
            foreach (var node in story.ChildNodes)
            {
                if (node is Paragraph)
                    panel.Children.Add(ParagraphBlock((Paragraph)node, pageIndex, pageCount));
                else if (node is Table)
                    panel.Children.Add(TableGrid((Table)node, pageIndex, pageCount));
            }
            return panel;
        }

        private static WControls.TextBlock ParagraphBlock(Paragraph paragraph, int pageIndex, int pageCount)
        {
            var format = paragraph.ParagraphFormat;
            var firstRun = paragraph.ChildNodes.OfType<Run>().FirstOrDefault();
            var block = new WControls.TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                FontSize = (firstRun != null ? firstRun.Font.Size : 12) * Dip,
                TextAlignment = format.Alignment == ParagraphAlignment.Center ? TextAlignment.Center
                    : format.Alignment == ParagraphAlignment.Right ? TextAlignment.Right
                    : format.Alignment == ParagraphAlignment.Justify ? TextAlignment.Justify : TextAlignment.Left
            };
            if (format.LineSpacingRule != LineSpacingRule.Multiple && format.LineSpacing > 0)
            {
                block.LineHeight = format.LineSpacing * Dip;
                block.LineStackingStrategy = format.LineSpacingRule == LineSpacingRule.Exactly ? LineStackingStrategy.BlockLineHeight : LineStackingStrategy.MaxHeight;
            }
            foreach (var node in paragraph.ChildNodes)
            {
                var run = node as Run;
                var shape = node as Shape;
                if (run != null)
                {
                    string text = run.FieldCode != null ? Document.FieldResult(run.FieldCode, pageIndex, pageCount) : run.Text;
                    block.Inlines.Add(new WDocuments.Run(text ?? "")
                    {
                        FontFamily = new FontFamily(run.Font.Name),
                        FontSize = run.Font.Size * Dip,
                        FontWeight = run.Font.Bold ? FontWeights.Bold : FontWeights.Normal,
                        FontStyle = run.Font.Italic ? FontStyles.Italic : FontStyles.Normal
                    });
                }
                else if (shape != null && shape.HasImage)
                {
                    var image = new WControls.Image { Source = Bitmap(shape.ImageData.ImageBytes), Width = shape.Width * Dip, Height = shape.Height * Dip, Stretch = Stretch.Fill };
                    block.Inlines.Add(new WDocuments.InlineUIContainer(image));
                }
            }
            return block;
        }

        private static BitmapSource Bitmap(byte[] bytes)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(bytes);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        // Columns take the cell widths of the row with most cells; a cell merged into the one
        // before it (CellMerge.Previous) widens that one.
        private static WControls.Grid TableGrid(Table table, int pageIndex, int pageCount)
        {
            var grid = new WControls.Grid { HorizontalAlignment = System.Windows.HorizontalAlignment.Left };
            var rows = table.Rows.Cast<Row>().ToList();
            var widest = rows.OrderByDescending(r => r.Cells.Count).FirstOrDefault();
            if (widest != null)
                foreach (Cell cell in widest.Cells)
                {
                    double width = cell.CellFormat.PreferredWidth.Value;
                    grid.ColumnDefinitions.Add(new WControls.ColumnDefinition { Width = width > 0 ? new GridLength(width * Dip) : GridLength.Auto });
                }
            for (int r = 0; r < rows.Count; r++)
            {
                var format = rows[r].RowFormat;
                grid.RowDefinitions.Add(format.HeightRule == HeightRule.Exactly
                    ? new WControls.RowDefinition { Height = new GridLength(format.Height * Dip) }
                    : new WControls.RowDefinition { Height = GridLength.Auto, MinHeight = Math.Max(0, format.Height * Dip) });
                WControls.Border last = null;
                var cells = rows[r].Cells.Cast<Cell>().ToList();
                for (int c = 0; c < cells.Count; c++)
                {
                    if (cells[c].CellFormat.HorizontalMerge == CellMerge.Previous && last != null)
                    {
                        WControls.Grid.SetColumnSpan(last, WControls.Grid.GetColumnSpan(last) + 1);
                        continue;
                    }
                    last = CellBorder(cells[c], pageIndex, pageCount);
                    WControls.Grid.SetRow(last, r);
                    WControls.Grid.SetColumn(last, c);
                    grid.Children.Add(last);
                }
            }
            return grid;
        }

        private static WControls.Border CellBorder(Cell cell, int pageIndex, int pageCount)
        {
            var format = cell.CellFormat;
            var borders = format.Borders;
            var content = Story(cell, pageIndex, pageCount);
            content.VerticalAlignment = format.VerticalAlignment == CellVerticalAlignment.Top ? System.Windows.VerticalAlignment.Top
                : format.VerticalAlignment == CellVerticalAlignment.Bottom ? System.Windows.VerticalAlignment.Bottom : System.Windows.VerticalAlignment.Center;
            var color = borders.Color;
            return new WControls.Border
            {
                Child = content,
                ClipToBounds = true,
                BorderBrush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B)),
                BorderThickness = new Thickness(Side(borders.Left), Side(borders.Top), Side(borders.Right), Side(borders.Bottom)),
                Padding = new Thickness(format.LeftPadding * Dip, format.TopPadding * Dip, format.RightPadding * Dip, format.BottomPadding * Dip)
            };
        }

        private static double Side(Border border)
        {
            return border.LineStyle == LineStyle.None ? 0 : border.LineWidth * Dip;
        }
    }
}
