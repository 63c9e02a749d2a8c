/*
 * Builds an inspection report with Aspose.Words, with one report per file in
 * App.FileProject.OutFileList, and writes it as an XPS stream, a Word .doc file or one BMP per
 * page. The constructor creates a blank A4 document whose first section carries the margins and
 * line spacing from App.PrintPageInfo. Each DoExport method loads every file into App.ExportApp,
 * then fills arrProValues and arrTestValues from it. ExportCurInfo then clones that first section
 * into new report sections and appends them to the document. Inside ExportCurInfo, the Calculate
 * methods must run after the value arrays are filled, because they copy the values into ParaTable
 * cells and render the bitmaps that the tables embed. After saving, doc and builder are set to
 * null, so an instance exports once unless ReadDot loads a new document. The template helpers
 * (ReadDot, AddTable, InsertShape, SaveImage, Save) work on a loaded document's existing tables
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Saving;
using Aspose.Words.Tables;
using OBDATEC.Draw;
using HorizontalAlignment = Aspose.Words.Drawing.HorizontalAlignment;
using ShapeType = Aspose.Words.Drawing.ShapeType;
using VerticalAlignment = Aspose.Words.Drawing.VerticalAlignment;

namespace OBDATEC.WordOffice
{
    /// <summary>
    /// Keeps one Aspose document and its builder together with the per-file layout state that
    /// ExportCurInfo and the Calculate methods share.
    /// </summary>
    public class CMyWord
    {
        #region Initial

        /// <summary>
        /// The document every method writes into; it is null after any export or Save until ReadDot
        /// loads another.
        /// </summary>
        private Document doc;
        /// <summary>
        /// Positioned at the document start by Initilized, so builder.CurrentSection stays the
        /// first section and acts as the clone template for every report section.
        /// </summary>
        private DocumentBuilder builder;

        #region TableStype

        /// <summary>
        /// Table style given to every table by SetTableFormat; CreateTableStyle reuses "Table
        /// Normal" when the document has it, otherwise it adds its own.
        /// </summary>
        Style _tableStyle;

        #endregion

        /// <summary>
        /// One cell of the parameter tables: its text, its row and column in the four-column grid,
        /// and its width in points (90 for a label, 160 for a value).
        /// </summary>
        public class ParaTable
        {
            public ParaTable(string display, int curRow, int curCol, int cellWidth)
            {
                Display = display;
                CurRow = curRow;
                CurCol = curCol;
                CellWidth = cellWidth;
            }

            public string Display { get; set; }
            public int CurRow { get; set; }
            public int CurCol { get; set; }
            public int CellWidth { get; set; }
        }
        #region 成员变量
        /// <summary>
        /// Cells built by CalculateProTableRow and read by ExportCurInfo through a lookup on
        /// (CurRow, CurCol).
        /// </summary>
        private List<ParaTable> proParaTableList;
        private List<ParaTable> testParaTableList;
        /// <summary>
        /// Holds zero, one or two bitmaps (structure diagram, chromatogram) for the graph row, in
        /// that order when both are checked.
        /// </summary>
        private List<WriteableBitmap> graphTableList;
        /// <summary>
        /// Channel picture, rendered only for Grouting when its graph item is checked;
        /// ExportCurInfo skips the channel row while it is null.
        /// </summary>
        private WriteableBitmap ChannelwriteableBitmap;
        /// <summary>
        /// One 96-point-wide thickness graph per survey line (X) or per point (Y), laid out five
        /// per row in the appendix tables.
        /// </summary>
        private List<WriteableBitmap> XDistanceThickList;
        private List<WriteableBitmap> YDistanceThickList;
        /// <summary>
        /// After CalculateProTableRow this holds the number of table rows, not the number of
        /// checked items.
        /// </summary>
        private int proParaRowCount = 0;
        private int testParaRowCount = 0;
        /// <summary>
        /// Image width for the graph row: 470 points for one graph, 235 for each of two
        /// side-by-side graphs.
        /// </summary>
        private int graphWidth = 0;
        /// <summary>
        /// Indexed by the position of each item in ProTableItems, not by the order of the checked
        /// items.
        /// </summary>
        private string[] arrProValues;
        private string[] arrTestValues;
        #endregion
        #region 常量
        /// <summary>
        /// Width in points of each thickness graph and of its table cell; five cells of 96 make 480
        /// points.
        /// </summary>
        private int addGraphWidth = 96;
        #endregion

        #endregion 

        #region 构造析构函数
        /// <summary>
        /// Leaves the object with a blank A4 document, page setup and table style ready for a
        /// DoExport call.
        /// </summary>
        public CMyWord()
        {
            Initilized();
        }

        /// <summary>
        /// Only drops the two references; it does not save or release any Aspose resource
        /// explicitly.
        /// </summary>
        ~CMyWord()
        {
            doc = null;
            builder = null;
        }
        #endregion 

        #region 初始化WORD

        /// <summary>
        /// Page setup has to come before the table style and the cursor move, since the first
        /// section set up here is what ExportCurInfo later clones.
        /// </summary>
        private void Initilized()
        {
            //对象的开头位置
            doc = new Document();
            builder = new DocumentBuilder(doc);

            SetPageSetup(builder);
            CreateTableStyle();
            builder.MoveToDocumentStart();
           
        }
        /// <summary>
        /// Converts the millimetre margins from App.PrintPageInfo to points (mm / 25.4 * 72); for
        /// example a 20 mm margin becomes about 56.7 points.
        /// </summary>
        private void SetPageSetup(DocumentBuilder builder)
        {
            builder.PageSetup.PaperSize = PaperSize.A4;
            builder.PageSetup.TopMargin = (App.PrintPageInfo.TopMargin / 25.4) * 72;
            builder.PageSetup.LeftMargin = (App.PrintPageInfo.LeftMargin / 25.4) * 72;
            builder.PageSetup.BottomMargin = (App.PrintPageInfo.BottomMargin / 25.4) * 72;
            builder.PageSetup.RightMargin = (App.PrintPageInfo.RightMargin / 25.4) * 72;
            // These two distances are assigned in points directly, not converted from millimetres;
            // ExportCurInfo then sets HeaderDistance to 10 on every cloned section.
            builder.PageSetup.FooterDistance = 25.4;
            builder.PageSetup.HeaderDistance = 25.4;

            // AtLeast lets lines grow beyond the configured height for larger fonts or inline
            // images while never shrinking below it.
            builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.AtLeast;
            builder.ParagraphFormat.LineSpacing = (App.PrintPageInfo.LineHeight / 25.4) * 72;

            SetPageInfo();
        }
        //表格风格
        private void CreateTableStyle()
        {
            // Returns without a style if the document is not ready; SetTableFormat then assigns a
            // null style to every table.
            if (doc == null || builder == null)
                return;

            _tableStyle = null;
            // An ordinal string comparison against each style name picks up the built-in table
            // style if the new document contains one.
            string tempStr = "Table Normal";

            StyleCollection styles = doc.Styles;
            if (styles != null && styles.Count > 0)
            {
                foreach (Style style in styles)
                {
                    if (string.Compare(style.Name, tempStr) == 0)
                    {
                        _tableStyle = style;
                        break;
                    }
                }
            }

            // Fallback style: left aligned, 12-point 宋体, so table text keeps the same font as the
            // runs added by AddRunToParagraph.
            if (_tableStyle == null)
            {
                tempStr = "myTableStyle";
                _tableStyle = styles.Add(StyleType.Table, tempStr);
                _tableStyle.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                _tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.AtLeast;
                _tableStyle.Font.Size = 12;
                _tableStyle.Font.Name = "宋体";
            }
        }

        #endregion

        #region 输出WORD

        /// <summary>
        /// Writes the whole report as XPS into the caller's stream; the stream position after
        /// saving is left where Aspose leaves it, so a reader may need to rewind it.
        /// </summary>
        public bool DoExportXps(ref MemoryStream ms)
        {
            bool ret = true;
            // Forces a collection before building, since every report renders several bitmaps and
            // PNG streams in memory.
            GC.Collect();

            // Each pass loads one file into App.ExportApp, refills both value arrays for it and
            // appends that file's sections, so the output has one report after another in
            // OutFileList order.
            for (int i = 0; i < App.FileProject.OutFileList.Count; i++)
            {
                App.ExportApp.OpenFile(App.FileProject.OutFileList[i], true);
                // The arrays are sized to the current item lists on every pass, so a change to the
                // print settings between files is picked up.
                arrProValues = new string[App.PrintContentSetting.ProTableItems.Count];
                ProValuesFromFile();
                arrTestValues = new string[App.PrintContentSetting.TestTableItems.Count];
                TestValuesFromFile();
                var curExportPages = ExportCurInfo();
                curExportPages.ForEach((section) =>
                {
                    doc.Sections.Add(section);
                });
            }
            // Drops the constructor's initial section, which only served as the clone template;
            // the first report section becomes section 0.
            doc.Sections.RemoveAt(0);
            // Headers and footers have to be added after the template section is removed, because
            // HeadersFooters writes into section 0.
            HeadersFooters();
            var saveOptions = new XpsSaveOptions();
            doc.Save(ms, saveOptions);
            // The document is released after saving, so another export from this instance fails
            // until ReadDot loads a new document.
            builder = null;
            doc = null;
            return ret;
        }
        /// <summary>
        /// Same build as DoExportXps, but saves in .doc format whatever extension fileName has,
        /// then logs the save and may open the result.
        /// </summary>
        public bool DoExportWord(string fileName,string orignalPath = null)
        {
            bool ret = true;
            GC.Collect();
            for (int i = 0; i < App.FileProject.OutFileList.Count; i++)
            {
                App.ExportApp.OpenFile(App.FileProject.OutFileList[i], true);
                arrProValues = new string[App.PrintContentSetting.ProTableItems.Count];
                ProValuesFromFile();
                arrTestValues = new string[App.PrintContentSetting.TestTableItems.Count];
                TestValuesFromFile();
                var curExportPages = ExportCurInfo();
                curExportPages.ForEach((section) =>
                {
                    doc.Sections.Add(section);
                });
            }
            doc.Sections.RemoveAt(0);
            HeadersFooters();
            doc.Save(fileName, SaveFormat.Doc);
            builder = null;
            doc = null;
            // The save record reads App.ExportApp, the last file opened in the loop, for the
            // instrument type and the names.
            string instru = App.FileProject.Equepment[App.ExportApp.analyResult.InstrumentType];
            string strname = App.ExportApp.analyResult.StrProName;
            string itemname = App.ExportApp.analyResult.ItemName;
            // The source path logged is orignalPath when given, otherwise the project's currently
            // open file.
            if (orignalPath == null)
            {
                AnalyseSaveRecord.SaveRecord(instru, strname, itemname, App.FileProject.OpenFile, fileName,1);
            }
            else
            {
                AnalyseSaveRecord.SaveRecord(instru, strname, itemname, orignalPath, fileName, 1);
            }
            
            // Opens the result only in interactive mode; report mode and a missing file both skip
            // it.
            if (File.Exists(fileName) && !App.IsReportMode)
            {
                OpenCurWord(fileName);
            }
            return ret;
        }
        /// <summary>
        /// Renders each page of the finished report into its own BMP named after fileName.
        /// </summary>
        public bool DoExportBmp(string fileName)
        {
            bool ret = true;
            GC.Collect();
            for (int i = 0; i < App.FileProject.OutFileList.Count; i++)
            {
                App.ExportApp.OpenFile(App.FileProject.OutFileList[i], true);
                arrProValues = new string[App.PrintContentSetting.ProTableItems.Count];
                ProValuesFromFile();
                arrTestValues = new string[App.PrintContentSetting.TestTableItems.Count];
                TestValuesFromFile();
                var curExportPages = ExportCurInfo();
                curExportPages.ForEach((section) =>
                {
                    doc.Sections.Add(section);
                });
            }
            doc.Sections.RemoveAt(0);
            HeadersFooters();
            var saveOptions = new ImageSaveOptions(SaveFormat.Bmp);
            // The extension is cut at the last dot; a name with no dot gives -1 here and Substring
            // throws.
            var extPos = fileName.LastIndexOf('.');
            var realFileName = fileName.Substring(0, extPos);
            // With fileName "out.bmp" and three pages, this writes out_0.bmp, out_1.bmp and
            // out_2.bmp; PageCount triggers the page layout needed to know how many there are.
            for (int i = 0; i < doc.PageCount; i++)
            {
                string file = "_{0}.bmp";
                file = string.Format(file, i);
                file = realFileName + file;
                saveOptions.PageIndex = i;
                doc.Save(file, saveOptions);
            }
            builder = null;
            doc = null;
            return ret;
        }
        /// <summary>
        /// Builds the sections for the file now in App.ExportApp: a main section with title,
        /// project table and test table, then up to two appendix sections with the thickness
        /// graphs.
        /// </summary>
        private List<Section> ExportCurInfo()
        {
            List<Section> sectionList = new List<Section>();
            // Cloning the first section copies its A4 page setup and margins into every report
            // section.
            Section currentSection = builder.CurrentSection.Clone();
            currentSection.PageSetup.LineStartingNumber = 0;//重置WORD行数
            currentSection.PageSetup.HeaderDistance = 10;
            // The report title depends on the software type; any type other than Quality or
            // Combination gets the grouting title.
            Paragraph titleP = new Paragraph(doc);
            SetParaFormat(titleP);
            if (App.FileProject.softType == SoftType.Quality)
                AddRunToParagraph(titleP, "内部缺陷检测报告", "宋体", 16, true, false);
            else if (App.FileProject.softType == SoftType.Combination)
                AddRunToParagraph(titleP, "结合面质量检测报告", "宋体", 16, true, false);
            else
                AddRunToParagraph(titleP, "灌浆质量检测报告", "宋体", 16, true, false);
            currentSection.Body.Paragraphs.Add(titleP);

            // An empty bold paragraph used as a spacer between the title and the project table.
            Paragraph paragraph = new Paragraph(doc);
            AddRunToParagraph(paragraph, "", "宋体", 12, true, false);
            currentSection.Body.Paragraphs.Add(paragraph);

            Table tableInfo = new Table(doc);
            // Must run after ProValuesFromFile, because the cells it builds copy arrProValues.
            CalculateProTableRow();
            for (int i = 0; i < proParaRowCount; i++)
            {
                var row = new Row(doc);
                SetRowFormat(row, 20);
                // Each row always has four cells so that 90 + 160 + 90 + 160 = 500 points matches
                // the 500-point table width set in SetTableFormat.
                for (int j = 0; j < 4; j++)
                {
                    var cell = new Cell(doc);
                    var par = new Paragraph(doc);
                    SetParaFormat(par);
                    // Columns 0 and 1 are always found, since every row in the list starts with a
                    // label/value pair; only columns 2 and 3 can be missing, in the last row when
                    // the item count is odd.
                    var paraTable = proParaTableList.Where(c => c.CurRow == i && c.CurCol == j).FirstOrDefault();
                    if (paraTable != null)
                    {
                        SetCellFormat(cell, paraTable.CellWidth);
                        AddRunToParagraph(par, paraTable.Display, "宋体", 12, false, false);
                    }
                    else
                    {
                        // A missing second pair is filled by merging cells 2 and 3 into the value
                        // cell on their left, so the last value spans the rest of the row.
                        if (j == 2)
                        {
                            SetCellFormat(cell, 90, CellMerge.Previous);
                            AddRunToParagraph(par, "", "宋体", 12, false, false);
                        }
                        if (j == 3)
                        {
                            SetCellFormat(cell, 160, CellMerge.Previous);
                            AddRunToParagraph(par, "", "宋体", 12, false, false);
                        }
                    }
                    cell.ChildNodes.Add(par);
                    row.Cells.Add(cell);
                }
                tableInfo.Rows.Add(row);
            }

            // The project table is finished here, while the test table stays open because graph,
            // channel and conclusion rows are appended to it below.
            SetTableFormat(tableInfo, false);
            currentSection.Body.Paragraphs.Add(tableInfo);
            Paragraph paragraph1 = new Paragraph(doc);
            AddRunToParagraph(paragraph1, "", "宋体", 12, true, false);
            currentSection.Body.Paragraphs.Add(paragraph1);

            Table tableTestInfo = new Table(doc);
            // Must run after TestValuesFromFile for the same reason as CalculateProTableRow.
            CalculateTestTableRow();
            for (int i = 0; i < testParaRowCount; i++)
            {
                var row = new Row(doc);
                SetRowFormat(row, 20);
                for (int j = 0; j < 4; j++)
                {
                    var cell = new Cell(doc);
                    var par = new Paragraph(doc);
                    SetParaFormat(par);
                    var paraTable = testParaTableList.Where(c => c.CurRow == i && c.CurCol == j).FirstOrDefault();
                    if (paraTable != null)
                    {
                        SetCellFormat(cell, paraTable.CellWidth);
                        AddRunToParagraph(par, paraTable.Display, "宋体", 12, false, false);
                    }
                    else
                    {
                        if (j == 2)
                        {
                            SetCellFormat(cell, 90, CellMerge.Previous);
                            AddRunToParagraph(par, "", "宋体", 12, false, false);
                        }
                        if (j == 3)
                        {
                            SetCellFormat(cell, 160, CellMerge.Previous);
                            AddRunToParagraph(par, "", "宋体", 12, false, false);
                        }
                    }
                    cell.ChildNodes.Add(par);
                    row.Cells.Add(cell);
                }
                tableTestInfo.Rows.Add(row);
            }

            // Renders the graph bitmaps and thickness lists for this file; the graph row, channel
            // row and appendix all depend on its results.
            CalculateGraphTable();
            int graphTableHeight = 0;
            if (graphTableList.Count > 0)
            {
                // Row heights are also kept in local variables so the conclusion row can use up
                // the remaining page height.
                graphTableHeight = 340;
                var row = new Row(doc);
                SetRowFormat(row, graphTableHeight);
                for (int i = 0; i < 4; i++)
                {
                    var cell = new Cell(doc);
                    var par = new Paragraph(doc);

                    // Cell 0 starts a horizontal merge; with one graph, cells 1 to 3 all merge
                    // into it, and with two graphs it covers columns 0 and 1 while cell 2 starts a
                    // second merge.
                    if (i == 0)
                    {
                        string graphString = null;
                        // When only the chromatogram is checked, graphTableList[0] is the
                        // chromatogram, so the title switches to it.
                        if (App.PrintContentSetting.GraphTableItems[0].IsChecked)
                        {
                            graphString = "测区示意图";
                        }
                        else
                        {
                            graphString = App.FileProject.softType == SoftType.Grouting ? "孔道色谱图":"厚度分布图";
                        }
                        Paragraph titleG = new Paragraph(doc);
                        SetParaFormat(titleG);
                        AddRunToParagraph(titleG, graphString, "宋体", 12, false, false);
                        cell.ChildNodes.Add(titleG);

                        // The WPF bitmap is encoded to PNG in memory because Aspose takes image
                        // data from a stream.
                        var encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(graphTableList[0]));
                        var msPic1 = new MemoryStream();
                        encoder.Save(msPic1);
                        SetCellFormat(cell, 90, CellMerge.First);
                        SetParaFormat(par, ParagraphAlignment.Justify, StyleIdentifier.Normal, "Normal");
                        var shape1 = new Shape(doc, ShapeType.Image);
                        shape1.ImageData.SetImage(msPic1);
                        // The image size is graphWidth by 300 points, so two 235-wide images share
                        // the row while one 470-wide image spans it.
                        SetShapeFormat(shape1, graphWidth, 300);
                        par.Runs.Add(shape1);
                        cell.ChildNodes.Add(par);
                    }
                    // Cell 2 holds the chromatogram only when both graphs exist; otherwise it
                    // joins the merge started in cell 0.
                    if (i == 2)
                    {
                        if (graphTableList.Count > 1)
                        {
                            Paragraph titleG = new Paragraph(doc);
                            SetParaFormat(titleG);
                            var graphString = App.FileProject.softType == SoftType.Grouting ? "孔道色谱图" : "厚度分布图";
                            AddRunToParagraph(titleG, graphString, "宋体", 12, false, false);
                            cell.ChildNodes.Add(titleG);

                            var encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(graphTableList[1]));
                            var msPic2 = new MemoryStream();
                            encoder.Save(msPic2);
                            SetCellFormat(cell, 90, CellMerge.First);
                            SetParaFormat(par, ParagraphAlignment.Justify, StyleIdentifier.Normal, "Normal");
                            var shape2 = new Shape(doc, ShapeType.Image);
                            shape2.ImageData.SetImage(msPic2);
                            SetShapeFormat(shape2, graphWidth, 300);
                            par.Runs.Add(shape2);
                            cell.ChildNodes.Add(par);
                        }
                        else
                        {
                            SetParaFormat(par);
                            SetCellFormat(cell, 90, CellMerge.Previous);
                            AddRunToParagraph(par, "", "宋体", 12, false, false);
                            cell.ChildNodes.Add(par);
                        }
                    }
                    // Cells 1 and 3 always merge into the cell on their left, so cell 3 joins cell
                    // 2's merge when there is a second graph.
                    if (i == 1 || i == 3)
                    {
                        SetParaFormat(par);
                        SetCellFormat(cell, 160, CellMerge.Previous);
                        AddRunToParagraph(par, "", "宋体", 12, false, false);
                        cell.ChildNodes.Add(par);
                    }
                    row.Cells.Add(cell);
                }
                tableTestInfo.Rows.Add(row);
            }

            int channelTableHeight = 0;
            // The channel picture row exists only for Grouting reports that rendered a channel
            // bitmap; all four cells merge into one 490 by 60 image.
            if (App.FileProject.softType == SoftType.Grouting && ChannelwriteableBitmap != null)
            {
                channelTableHeight = 80;
                var row = new Row(doc);
                SetRowFormat(row, channelTableHeight);
                for (int i = 0; i < 4; i++)
                {
                    var cell = new Cell(doc);
                    var par = new Paragraph(doc);
                    if (i == 0)
                    {
                        Paragraph titleG = new Paragraph(doc);
                        SetParaFormat(titleG,ParagraphAlignment.Left);
                        AddRunToParagraph(titleG, "孔道示意图：", "宋体", 12, false, false);
                        cell.ChildNodes.Add(titleG);

                        var encoderChannel = new PngBitmapEncoder();
                        encoderChannel.Frames.Add(BitmapFrame.Create(ChannelwriteableBitmap));
                        var msChannelPic = new MemoryStream();
                        encoderChannel.Save(msChannelPic);
                        SetCellFormat(cell, 90, CellMerge.First);
                        SetParaFormat(par, ParagraphAlignment.Justify, StyleIdentifier.Normal, "Normal");
                        var shapeChannel = new Shape(doc, ShapeType.Image);
                        shapeChannel.ImageData.SetImage(msChannelPic);
                        SetShapeFormat(shapeChannel, 490, 60);
                        par.Runs.Add(shapeChannel);
                        cell.ChildNodes.Add(par);
                    }
                    if (i == 1 || i == 3)
                    {
                        SetCellFormat(cell, 160, CellMerge.Previous);
                        AddRunToParagraph(par, "", "宋体", 12, false, false);
                        cell.ChildNodes.Add(par);
                    }
                    if (i == 2)
                    {
                        SetCellFormat(cell, 90, CellMerge.Previous);
                        AddRunToParagraph(par, "", "宋体", 12, false, false);
                        cell.ChildNodes.Add(par);
                    }
                    row.Cells.Add(cell);
                }
                tableTestInfo.Rows.Add(row);
            }

            var conclusionRow = new Row(doc);
            // The conclusion row takes the height left from 550 points; for example, 4 test rows,
            // a graph row and a channel row give 550 - 80 - 340 - 80 = 50, and 4 rows with no
            // pictures give 470.
            double resultTableHeight = 550 - testParaRowCount * 20 - graphTableHeight - channelTableHeight;
            SetRowFormat(conclusionRow, resultTableHeight);
            for (int i = 0; i < 4; i++)
            {
                var cell = new Cell(doc);
                var par = new Paragraph(doc);
                SetParaFormat(par, alignment:ParagraphAlignment.Left);
                if (i == 0)
                {
                    // Top alignment keeps the heading and the conclusion text at the top of this
                    // tall merged cell.
                    SetCellFormat(cell, 90, CellMerge.First, CellVerticalAlignment.Top);
                    Paragraph titleG = new Paragraph(doc);
                    SetParaFormat(titleG, alignment: ParagraphAlignment.Left);
                    AddRunToParagraph(titleG, "检测结论：", "宋体", 12, false, false);
                    cell.ChildNodes.Add(titleG);

                    // The conclusion text is read from App.ExportApp, so it belongs to the file
                    // loaded last by the export loop.
                    AddRunToParagraph(par, App.ExportApp.SuspiciousResult, "宋体", 12, false, false);
                    cell.ChildNodes.Add(par);
                }
                if (i == 1 || i == 3)
                {
                    SetCellFormat(cell, 160, CellMerge.Previous);
                    AddRunToParagraph(par, "", "宋体", 12, false, false);
                    cell.ChildNodes.Add(par);
                }
                if (i == 2)
                {
                    SetCellFormat(cell, 90, CellMerge.Previous);
                    AddRunToParagraph(par, "", "宋体", 12, false, false);
                    cell.ChildNodes.Add(par);
                }
                conclusionRow.Cells.Add(cell);
            }
            tableTestInfo.Rows.Add(conclusionRow);

            SetTableFormat(tableTestInfo, false);
            currentSection.Body.Paragraphs.Add(tableTestInfo);

            // The main section is finished here; the thickness appendix below goes into separate
            // sections.
            sectionList.Add(currentSection);

            // X方向距离厚度图
            Paragraph xGraphTitle = new Paragraph(doc);
            // Both tables and their title paragraphs are created even when empty, but they are
            // added to a section only if their list has images.
            Table xGraphTable = new Table(doc);
            if (XDistanceThickList.Count > 0)
            {
                SetParaFormat(xGraphTitle, alignment: ParagraphAlignment.Left);
                AddRunToParagraph(xGraphTitle, "X方向上距离厚度图", "宋体", 12, false, false);
                var graphTableCol = 5;
                // Rounds up to whole rows of five; 12 graphs give 3 rows, and the last row holds 2
                // images and 3 empty cells.
                int graphTableRow = XDistanceThickList.Count % graphTableCol == 0 ? XDistanceThickList.Count / graphTableCol : XDistanceThickList.Count / graphTableCol + 1;
                for (int j = 0; j < graphTableRow; j++)
                {
                    var row = new Row(doc);
                    SetRowFormat(row, 125);
                    for (int i = 0; i < graphTableCol; i++)
                    {
                        var cell = new Cell(doc);
                        var par = new Paragraph(doc);
                        SetParaFormat(par, ParagraphAlignment.Justify, StyleIdentifier.Normal, "Normal");

                        // Index j * 5 + i walks the list row by row; positions past the end get an
                        // empty 96-point cell so every row keeps five columns.
                        if (XDistanceThickList.Count > j * graphTableCol + i)
                        {
                            var encoder1 = new PngBitmapEncoder();
                            encoder1.Frames.Add(BitmapFrame.Create(XDistanceThickList[j*graphTableCol + i]));
                            var msPic1 = new MemoryStream();
                            encoder1.Save(msPic1);

                            var shape1 = new Shape(doc, ShapeType.Image);
                            shape1.ImageData.SetImage(msPic1);
                            // Each graph is placed at 96 by 320 points, the same size it was
                            // rendered at in CalculateGraphTable.
                            SetShapeFormat(shape1, addGraphWidth, 320);
                            SetCellFormat(cell, 96);
                            par.Runs.Add(shape1);
                        }
                        else
                        {
                            SetCellFormat(cell, 96);
                            AddRunToParagraph(par, "", "宋体", 12, false, false);
                        }

                        cell.ChildNodes.Add(par);
                        row.Cells.Add(cell);
                    }
                    xGraphTable.Rows.Add(row);
                }
                SetTableFormat(xGraphTable, false);
            }
            
            // Y方向距离厚度图
            Paragraph yGraphTitle = new Paragraph(doc);
            Table yGraphTable = new Table(doc);
            if (YDistanceThickList.Count > 0)
            {
                SetParaFormat(yGraphTitle, alignment: ParagraphAlignment.Left);
                AddRunToParagraph(yGraphTitle, "Y方向上距离厚度图", "宋体", 12, false, false);
                var graphTableCol = 5;
                int graphTableRow = YDistanceThickList.Count % graphTableCol == 0 ? YDistanceThickList.Count / graphTableCol : YDistanceThickList.Count / graphTableCol + 1;
                for (int j = 0; j < graphTableRow; j++)
                {
                    var row = new Row(doc);
                    SetRowFormat(row, 125);
                    for (int i = 0; i < graphTableCol; i++)
                    {
                        var cell = new Cell(doc);
                        var par = new Paragraph(doc);
                        SetParaFormat(par, ParagraphAlignment.Justify, StyleIdentifier.Normal, "Normal");

                        if (YDistanceThickList.Count > j * graphTableCol + i)
                        {
                            var encoder1 = new PngBitmapEncoder();
                            encoder1.Frames.Add(BitmapFrame.Create(YDistanceThickList[j * graphTableCol + i]));
                            var msPic1 = new MemoryStream();
                            encoder1.Save(msPic1);

                            var shape1 = new Shape(doc, ShapeType.Image);
                            shape1.ImageData.SetImage(msPic1);
                            SetShapeFormat(shape1, addGraphWidth, 320);
                            SetCellFormat(cell, 96);
                            par.Runs.Add(shape1);
                        }
                        else
                        {
                            SetCellFormat(cell, 96);
                            AddRunToParagraph(par, "", "宋体", 12, false, false);
                        }

                        cell.ChildNodes.Add(par);
                        row.Cells.Add(cell);
                    }
                    yGraphTable.Rows.Add(row);
                }
                SetTableFormat(yGraphTable, false);
            }

            // The appendix section is added to the result only when at least one of the two lists
            // has images.
            Section appendixSection = builder.CurrentSection.Clone();
            appendixSection.PageSetup.LineStartingNumber = 0;//重置WORD行数
            appendixSection.PageSetup.HeaderDistance = 10;

            Paragraph graphExtra = new Paragraph(doc);
            SetParaFormat(graphExtra, alignment: ParagraphAlignment.Left);
            AddRunToParagraph(graphExtra, "附：距离厚度图", "宋体", 12, false, false);
            appendixSection.Body.Paragraphs.Add(graphExtra);

            // X graphs go into the appendix section; Y graphs use it only when there are no X
            // graphs.
            if (XDistanceThickList.Count > 0)
            {
                appendixSection.Body.Paragraphs.Add(xGraphTitle);
                appendixSection.Body.Paragraphs.Add(xGraphTable);
                sectionList.Add(appendixSection);
            }

            if (XDistanceThickList.Count == 0 && YDistanceThickList.Count > 0)
            {
                appendixSection.Body.Paragraphs.Add(yGraphTitle);
                appendixSection.Body.Paragraphs.Add(yGraphTable);
                sectionList.Add(appendixSection);
            }

            // When both directions exist, the Y graphs get their own cloned section after the X
            // appendix.
            if (XDistanceThickList.Count > 0 && YDistanceThickList.Count > 0)
            {
                Section yGraphSection = builder.CurrentSection.Clone();
                yGraphSection.PageSetup.LineStartingNumber = 0;//重置WORD行数
                yGraphSection.PageSetup.HeaderDistance = 10;
                yGraphSection.Body.Paragraphs.Add(yGraphTitle);
                yGraphSection.Body.Paragraphs.Add(yGraphTable);
                sectionList.Add(yGraphSection);
            }
            return sectionList;
        }
        #endregion 

        #region Aspose 操作

        #region 页眉/页脚

        /// <summary>
        /// Adds the configured header, footer and page numbers to section 0, then refreshes layout
        /// and fields so the PAGE and NUMPAGES values are computed before saving.
        /// </summary>
        protected void HeadersFooters()
        {
            // Nothing is changed when header, footer and page numbers are all switched off.
            if (!App.PrintPageInfo.IsCheckHead &&
                !App.PrintPageInfo.IsCheckFoot &&
                !App.PrintPageInfo.IsPrintNumber)
                return;
            builder.MoveToSection(0);
            InsertHeaders();
            InsertFooters();
            builder.MoveToDocumentEnd();
            doc.UpdatePageLayout();
            doc.UpdateFields();
        }
        /// <summary>
        /// Writes HeadContent into the primary header with the configured alignment, size and font;
        /// the font name is looked up by HeadFontIndex in FontFamilyNames.
        /// </summary>
        private void InsertHeaders()
        {
            //-----页眉
            if (App.PrintPageInfo.IsCheckHead)
            {
                builder.MoveToHeaderFooter(HeaderFooterType.HeaderPrimary);
                builder.PopFont();
                builder.PushFont();
                // 0 maps to left, 1 to center, and every other value to right, through
                // IntConvertAlignment.
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.HeadPosIndex);
                builder.Font.Size = App.PrintPageInfo.HeadHeight;
                builder.Font.Name = App.PrintPageInfo.FontFamilyNames[App.PrintPageInfo.HeadFontIndex];
                builder.Write(App.PrintPageInfo.HeadContent);
            }
        }
        /// <summary>
        /// Builds the primary footer from the footer text, the page number, or both, choosing
        /// between one aligned block and a left-aligned line padded with blanks.
        /// </summary>
        private void InsertFooters()
        {
            //-----页脚
            if (!App.PrintPageInfo.IsCheckFoot && !App.PrintPageInfo.IsPrintNumber)
                return;
            // The footer size and font are set before PushFont, so the pushed font carries the
            // footer settings.
            builder.PopFont();
            builder.Font.Size = App.PrintPageInfo.FootHeight;
            builder.Font.Name = App.PrintPageInfo.FontFamilyNames[App.PrintPageInfo.FootFontIndex];
            builder.PushFont();
            builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
            if (App.PrintPageInfo.IsCheckFoot && App.PrintPageInfo.IsPrintNumber) //页脚和页码都设置             
            {
                //起始位置相同
                if (App.PrintPageInfo.FootPosIndex == App.PrintPageInfo.NumberPosIndex)
                {
                    // With both items at the same position, the footer text is ended by Writeln,
                    // so the page number goes on its own paragraph with the same alignment.
                    builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.FootPosIndex);
                    builder.Writeln(App.PrintPageInfo.FootContent);
                    InsertPageNumber();
                }
                else
                {
                    // With different positions, both items go on one left-aligned line and
                    // GetBlankString supplies the leading and middle padding that places them.
                    builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;

                    var firstBlankstr = "";
                    var SecondBlankstr = "";
                    App.PrintPageInfo.GetBlankString(out firstBlankstr, out SecondBlankstr);
                    builder.Write(firstBlankstr);

                    // The lower position index comes first; for example, number at 0 (left) and
                    // footer at 2 (right) gives blank1, page number, blank2, footer text.
                    if (App.PrintPageInfo.NumberPosIndex < App.PrintPageInfo.FootPosIndex)
                    {
                        InsertPageNumber();
                        builder.Write(SecondBlankstr);
                        builder.Write(App.PrintPageInfo.FootContent);
                    }
                    else
                    {
                        builder.Write(App.PrintPageInfo.FootContent);
                        builder.Write(SecondBlankstr);
                        InsertPageNumber();
                    }
                }
            }
            else if (App.PrintPageInfo.IsCheckFoot)
            {
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.FootPosIndex);
                builder.Write(App.PrintPageInfo.FootContent);
            }
            else if (App.PrintPageInfo.IsPrintNumber)
            {
                builder.ParagraphFormat.Alignment = IntConvertAlignment(App.PrintPageInfo.NumberPosIndex);
                InsertPageNumber();
            }
        }
        /// <summary>
        /// Wraps a PAGE field in the separators chosen by PageNumType: 1 gives ".3.", 2 gives
        /// "-3-", 3 gives "第3页", 4 gives "第3页共10页", and any other value gives only "3".
        /// </summary>
        private void InsertPageNumber()
        {
            var beginStr = "";
            var endStr = "";
            if (1 == App.PrintPageInfo.PageNumType)
            {
                beginStr = endStr = ".";
            }
            else if (2 == App.PrintPageInfo.PageNumType)
            {
                beginStr = endStr = "-";
            }
            else if (3 == App.PrintPageInfo.PageNumType ||
                     4 == App.PrintPageInfo.PageNumType)
            {
                beginStr = "第";
                endStr = "页";
            }
            // Types without separators write only the field, without empty runs around it.
            if (!string.IsNullOrEmpty(beginStr))
                builder.Write(beginStr);
            builder.InsertField("Page");
            if (!string.IsNullOrEmpty(endStr))
                builder.Write(endStr);
            if (4 == App.PrintPageInfo.PageNumType)
            {
                builder.Write("共");
                builder.InsertField("NumPages");
                builder.Write("页");
            }
        }

        #endregion
        private void SetPageInfo()
        {
        }
        /// <summary>
        /// Defaults to centered Plain Text; callers pass Justify with the Normal style for image
        /// paragraphs and Left for headings and the conclusion text.
        /// </summary>
        private void SetParaFormat(Paragraph paragraph, ParagraphAlignment alignment = ParagraphAlignment.Center, 
            StyleIdentifier styleIdentifier = StyleIdentifier.PlainText,string styleName = "Plain Text")
        {
            paragraph.ParagraphFormat.Alignment = alignment;
            paragraph.ParagraphFormat.StyleIdentifier = styleIdentifier;
            paragraph.ParagraphFormat.StyleName = styleName;
            paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
            // Under the Multiple rule Aspose counts LineSpacing in points of a 12-point line, so
            // 12.0 here means single spacing.
            paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            paragraph.ParagraphFormat.LineSpacing = 12.0;
            paragraph.ParagraphFormat.AddSpaceBetweenFarEastAndAlpha = true;
            paragraph.ParagraphFormat.AddSpaceBetweenFarEastAndDigit = true;
            paragraph.ParagraphFormat.WordWrap = true;
        }
        /// <summary>
        /// Sizes the shape in points and makes it inline, so it flows inside its cell's paragraph
        /// like a character instead of floating over the page.
        /// </summary>
        private void SetShapeFormat(Shape shape, double width, double height)
        {
            shape.Width = width;
            shape.Height = height;
            shape.HorizontalAlignment = HorizontalAlignment.Center;
            shape.VerticalAlignment = VerticalAlignment.Center;
            shape.IsLayoutInCell = true;
            shape.WrapSide = WrapSide.Both;
            shape.WrapType = WrapType.Inline;
        }
        /// <summary>
        /// Wraps a single image file in a one-cell table; the cell is picW + 4 wide to allow for
        /// the 2-point left and right padding from SetCellFormat, for example 204 for a 200-point
        /// image.
        /// </summary>
        private bool InsertImage(string fileName, int picW, int picH)
        {
            builder.StartTable();
            var cell = builder.InsertCell();
            builder.InsertImage(fileName, picW, picH);
            SetCellFormat(cell, picW + 4);
            builder.EndRow();
            var table = builder.EndTable();
            SetTableFormat(table, false);
            return true;
        }
        /// <summary>
        /// IndexOf with a start index looks for the extension only in the last three or four
        /// characters.
        /// </summary>
        private bool CheckExtNameVaild(string fileName)
        {
            int nameLen = fileName.Length;
            // "a.doc" matches "doc" at index 2 and "a.docx" matches "docx" at index 2; mixed case
            // such as ".Doc" does not match, and a name shorter than four characters that fails
            // the first two tests gives a negative start index, so IndexOf throws.
            if (fileName.IndexOf("doc", nameLen - 3) != -1 || fileName.IndexOf("DOC", nameLen - 3) != -1 ||
               fileName.IndexOf("docx", nameLen - 4) != -1 || fileName.IndexOf("DOCX", nameLen - 4) != -1)
                return true;
            return false;
        }
        /// <summary>
        /// Converts the 0/1/other position index from the print settings to a paragraph alignment.
        /// </summary>
        private ParagraphAlignment IntConvertAlignment(int headerfooterpos)
        {
            if (headerfooterpos == 0)//left
                return ParagraphAlignment.Left;
            if (headerfooterpos == 1)
                return ParagraphAlignment.Center;
            return ParagraphAlignment.Right;

        }

        /// <summary>
        /// Gives every table cell the same look: a single 0.6-point black border, 2-point side
        /// padding, no top or bottom padding, and the given preferred width.
        /// </summary>
        private void SetCellFormat(Cell cell, double cellW, CellMerge hCellMerge = CellMerge.None, CellVerticalAlignment VAlignment = CellVerticalAlignment.Center)
        {
            cell.CellFormat.Borders.LineStyle = LineStyle.Single;
            cell.CellFormat.Borders.Color = Color.Black;
            cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(cellW);
            // Vertical merging is always cleared; only horizontal merges are used, where First
            // starts a run and Previous joins the cell to its left.
            cell.CellFormat.VerticalMerge = CellMerge.None;
            cell.CellFormat.HorizontalMerge = hCellMerge;
            cell.CellFormat.VerticalAlignment = VAlignment;
            cell.CellFormat.LeftPadding = 2;
            cell.CellFormat.TopPadding = 0;
            cell.CellFormat.RightPadding = 2;
            cell.CellFormat.BottomPadding = 0;
            cell.CellFormat.WrapText = true;
            cell.CellFormat.FitText = true;

            cell.CellFormat.Borders.Left.LineWidth = 0.6;
            cell.CellFormat.Borders.Right.LineWidth = 0.6;
            cell.CellFormat.Borders.Top.LineWidth = 0.6;
            cell.CellFormat.Borders.Bottom.LineWidth = 0.6;
        }
        /// <summary>
        /// Sets the given height on the row and lets the row split across pages.
        /// </summary>
        private void SetRowFormat(Row row, double height)
        {
            row.RowFormat.HeightRule = HeightRule.Auto;
            row.RowFormat.Height = height;
            row.RowFormat.AllowBreakAcrossPages = true;
            row.RowFormat.HeadingFormat = true;
        }
        /// <summary>
        /// Fixes the table at 500 points with fixed column widths, so the per-cell preferred widths
        /// set by SetCellFormat decide the column layout.
        /// </summary>
        private void SetTableFormat(Table table, bool ispageTable)
        {
            table.LeftPadding = (0);
            table.TopPadding = (0);
            table.RightPadding = (0);
            table.BottomPadding = (0);
            table.Alignment = TableAlignment.Left;
            table.AllowAutoFit = false;
            table.AutoFit(AutoFitBehavior.FixedColumnWidths);
            table.PreferredWidth = PreferredWidth.FromPoints(500);
            //用户定义
            table.StyleOptions = TableStyleOptions.RowBands | TableStyleOptions.ColumnBands;
            table.Style = _tableStyle;

            // Only a page-layout table drops its borders; the callers in this class all pass
            // false.
            if (ispageTable)
                table.ClearBorders();
        }
        /// <summary>
        /// Opens the saved file in a maximized window, but only when LocalMachineOfficeInfo reports
        /// that Office is installed.
        /// </summary>
        private void OpenCurWord(string wordPath)
        {
            if (LocalMachineOfficeInfo.IsInstallOffice())
            {
                Process p = new Process()
                {
                    StartInfo = { FileName = wordPath, WindowStyle = ProcessWindowStyle.Maximized }
                };
                p.Start();

            }
        }

        //添加表格
        private Table InsertTable(int row, int col, double rowHeight, double colWidth)
        {
            // Builds a row by col grid at the builder's position, with every cell the same width
            // and every row the same height, and returns the finished table.
            builder.StartTable();
            for (var r = 0; r < row; r++)
            {
                for (var c = 0; c < col; c++)
                {
                    var cell = builder.InsertCell();
                    SetCellFormat(cell, colWidth);
                }
                var rowf = builder.EndRow();
                SetRowFormat(rowf, rowHeight);
            }
            return builder.EndTable();
        }
        //获得表格中表格单元
        private Cell GetCell(Table table, int row, int col)
        {
            // Returns the cell at (row, col) of the given table, or null when the table has no row
            // collection or the row is null.
            if (table.Rows != null)
            {
                var rowx = table.Rows[row];
                if (rowx != null) return rowx.Cells[col];
            }
            return null;
        }
        //压入文本到表格
        private void SetCellText(int index, int row, int col, string strText)
        {
            // Moves to character 0 of the cell, so the text goes at the start of any existing cell
            // content.
            builder.MoveToCell(index, row, col, 0);
            builder.Write(strText);
        }
        //压入表格标题
        private void AddParagraph(Table table, string title, string name, float fSize, bool bold)
        {
            //移动文档到锋尾位置
            builder.MoveToDocumentEnd();
            // The paragraph is appended to the end of the table's parent node, after everything
            // already there, not directly after the table itself.
            var paragraph = new Paragraph(doc);
            var paragraphrun = new Run(doc, title);
            paragraphrun.Font.Name = name;
            paragraphrun.Font.Size = fSize;
            paragraphrun.Font.Bold = bold;
            paragraph.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            paragraph.AppendChild(paragraphrun);
            table.ParentNode.AppendChild(paragraph);
        }
        //删除表格中从start行到end行末尾的所有行
        private void DeleteRow(Table table, int start, int end)
        {
            // Removes rows from end down to start inclusive; going backwards keeps the lower
            // indices valid, so start 2 and end 4 removes rows 4, 3 and 2.
            RowCollection rows = table.Rows;
            for (int i = end; i >= start; --i) rows.RemoveAt(i);
        }
        /// <summary>
        /// Writes the file's report fields into column 1 (and column 3 for paired fields) of rows 0
        /// to 7 of table indexTable; CheckBase and InstrumentType are indices into the
        /// App.FileProject lookup arrays.
        /// </summary>
        private void DataAdd(CAppFile cAppFile, int indexTable, int type)
        {
            SetCellText(indexTable, 0, 1, cAppFile.analyResult.StrProName);
            SetCellText(indexTable, 1, 1, cAppFile.analyResult.ItemName);
            SetCellText(indexTable, 2, 1, cAppFile.analyResult.Builder);
            SetCellText(indexTable, 3, 1, cAppFile.analyResult.CheckCompany);
            SetCellText(indexTable, 4, 1, cAppFile.analyResult.StructureNo);
            SetCellText(indexTable, 4, 3, cAppFile.analyResult.CheckRangeNo);
            SetCellText(indexTable, 5, 1, cAppFile.analyResult.CheckNo);
            SetCellText(indexTable, 6, 1, App.FileProject.CheckBase[cAppFile.analyResult.CheckBase]);
            SetCellText(indexTable, 6, 3, App.FileProject.Equepment[cAppFile.analyResult.InstrumentType]);
            SetCellText(indexTable, 7, 1, cAppFile.analyResult.BuildDay);
            SetCellText(indexTable, 7, 3, cAppFile.analyResult.CheckDay);
            var temptable1 = (Table)doc.GetChildNodes(NodeType.Table, true)[indexTable];
        }
        //删除表格中的图片
        private void DeleteShaps(Table table)
        {
            //WORD文档中所有的图片（..还有其他的：公式图片,，水印形状图片等）
            NodeCollection shapList = table.GetChildNodes(NodeType.Shape, true);

            // After each removal the scan restarts from index 0, because the collection shrinks
            // when a shape is removed; it stops after a full pass finds no shape with an image, so
            // shapes without images stay.
            int indexDelShap;
            do
            {
                indexDelShap = -1;
                for (int i = 0; i < shapList.Count; i++)
                {
                    var curShape = shapList[i] as Shape;
                    if (curShape.HasImage)
                    {
                        indexDelShap = i;
                        curShape.Remove();
                        break;
                    }
                }
            } while (indexDelShap >= 0);
        }
        /// <summary>
        /// 插入图片
        /// </summary>
        /// <param name="appFile">插入影像对应的文件</param>
        /// <param name="indexTable">第几个表格</param>
        /// <param name="type">0:插入当前测线的示波图 1:插入影像图 其他:插入台带图</param>
        private void InsertShape(CAppFile appFile, int indexTable, int type)
        {
            // Type 0 targets row 8, column 2 of the chosen table and type 2 targets its first
            // cell; type 1 keeps the builder's current position.
            var temptable1 = (Table)doc.GetChildNodes(NodeType.Table, true)[indexTable];
            if (type == 0)
                builder.MoveToCell(indexTable, 8, 2, 0);
            else if (type == 2)
            {
                builder.MoveToCell(indexTable, 0, 0, 0);
            }
            // Default size in points for type 0; type 1 uses the printable page width at a 3.8:1
            // ratio, for example about 481.9 by 126.8 on A4 with 20 mm margins, and type 2 uses
            // 480 by 170.
            float shapeW = 200, shapeH = 150;
            
            if (type == 1)
            {
                shapeW = (float)(builder.PageSetup.PageWidth - builder.PageSetup.LeftMargin - builder.PageSetup.RightMargin);
                shapeH = shapeW / 3.8F; 
            }
            else if (type == 2)
            {
                shapeW = 480;
                shapeH = 170;
            }
            // The bitmap is created at the chosen size and 96 dpi, and nothing is drawn on it
            // before it is saved.
            WriteableBitmap memoryBitmap = DrawImageTool.CreateWriteableBitmap((int)shapeW, (int)shapeH, 96, 96);

            int imageCnt = 1;
            List<string> filePicList = new List<string>();
            filePicList.Clear();
            if (type == 0)
            {
                // Type 0 writes the picture to a fixed path, deleting any earlier file there
                // first, and then inserts that file.
                string tempStr = @"C:\pic\pic.jpg";
                myAlgorithm.DeleteFile(tempStr);
                DrawImageTool.SavePic(memoryBitmap, tempStr);
                filePicList.Add(tempStr);
            }
            else if (type == 1 || type == 2)
            {
                imageCnt = 2 ;
            }
            // Types 1 and 2 save no picture file, so only the pictures in the list are inserted.
            for (int i = 0; i < imageCnt && i < filePicList.Count; i++)
            {
                string tempStr = filePicList[i];
                builder.InsertImage(tempStr, RelativeHorizontalPosition.LeftMargin, 1, RelativeVerticalPosition.TopMargin, 1, shapeW, shapeH, WrapType.Inline);
            }
        }
        /// <summary>
        /// Copies the eight project fields of the loaded file into fixed slots, so ProTableItems
        /// must have at least eight entries in this order.
        /// </summary>
        void ProValuesFromFile()
        {
            arrProValues[0] = App.ExportApp.analyResult.StrProName;
            arrProValues[1] = App.ExportApp.analyResult.ItemName;
            arrProValues[2] = App.ExportApp.analyResult.Builder;
            arrProValues[3] = App.ExportApp.analyResult.CheckCompany;
            arrProValues[4] = App.ExportApp.analyResult.BuildDay;
            arrProValues[5] = App.ExportApp.analyResult.CheckDay;
            arrProValues[6] = App.FileProject.CheckBase[App.ExportApp.analyResult.CheckBase];
            arrProValues[7] = App.FileProject.Equepment[App.ExportApp.analyResult.InstrumentType];
        }
        void TestValuesFromFile()
        {
            // Non-grouting reports fill eight test values; Grouting fills twelve, with the channel
            // fields first and the survey grid values in slots 8 to 11.
            if (App.FileProject.softType != SoftType.Grouting)
            {
                arrTestValues[0] = App.ExportApp.analyResult.StructureNo;
                arrTestValues[1] = App.ExportApp.analyResult.CheckRangeNo;
                arrTestValues[2] = App.ExportApp.analyResult.Speed.ToString();
                arrTestValues[3] = App.ExportApp.analyResult.SampleParaThickness.ToString();
                arrTestValues[4] = App.ExportApp.projectInfo.Lines.ToString();
                arrTestValues[5] = App.ExportApp.projectInfo.LineDis.ToString();
                arrTestValues[6] = App.ExportApp.projectInfo.Points.ToString();
                arrTestValues[7] = App.ExportApp.projectInfo.PointDis.ToString();
            }
            else
            {
                arrTestValues[0] = App.ExportApp.analyResult.StructureNo;
                arrTestValues[1] = App.ExportApp.analyResult.CheckRangeNo;
                arrTestValues[2] = App.ExportApp.analyResult.ChannelNo;
                arrTestValues[3] = App.ExportApp.analyResult.ChannelLength.ToString();
                arrTestValues[4] = App.ExportApp.analyResult.ChannelDepth.ToString();
                arrTestValues[5] = App.ExportApp.analyResult.ChannelDiameter.ToString();
                arrTestValues[6] = App.ExportApp.analyResult.SampleParaThickness.ToString();
                arrTestValues[7] = App.ExportApp.analyResult.Speed.ToString();

                arrTestValues[8] = App.ExportApp.projectInfo.Lines.ToString();
                arrTestValues[9] = App.ExportApp.projectInfo.LineDis.ToString();
                arrTestValues[10] = App.ExportApp.projectInfo.Points.ToString();
                arrTestValues[11] = App.ExportApp.projectInfo.PointDis.ToString();
            }
        }

        /// <summary>
        /// Lays the checked project items into a grid with two label/value pairs per row, where
        /// each label is 90 points wide and each value 160.
        /// </summary>
        public void CalculateProTableRow()
        {
            int curRow = 0, curCol = 0;
            proParaRowCount = 0;
            proParaTableList = new List<ParaTable>();
            // With items 0, 2, 3, 5 and 6 checked, the pairs go to row 0 columns 0-1 and 2-3, row
            // 1 columns 0-1 and 2-3, then row 2 columns 0-1.
            for (int i = 0; i < App.PrintContentSetting.ProTableItems.Count; i++)
            {
                if (App.PrintContentSetting.ProTableItems[i].IsChecked)
                {
                    proParaRowCount++;
                    if (curCol < 4)
                    {
                        proParaTableList.Add(new ParaTable(App.PrintContentSetting.ProTableItems[i].Name, curRow, curCol, 90));
                        curCol++;
                        proParaTableList.Add(new ParaTable(arrProValues[i], curRow, curCol, 160));
                        curCol++;
                    }
                    else
                    {
                        // curCol reaches 4 after two pairs, so the next checked item starts a new
                        // row at column 0.
                        curCol = 0;
                        curRow++;
                        proParaTableList.Add(new ParaTable(App.PrintContentSetting.ProTableItems[i].Name, curRow, curCol, 90));
                        curCol++;
                        proParaTableList.Add(new ParaTable(arrProValues[i], curRow, curCol, 160));
                        curCol++;
                    }    
                }
                    
            }

            // Converts the count of checked items to rows by rounding up: 5 items give 3 rows, 4
            // give 2 and 0 give 0.
            if (proParaRowCount % 2 == 0)
                proParaRowCount = proParaRowCount / 2;
            else
                proParaRowCount = proParaRowCount / 2 + 1;
        }
        /// <summary>
        /// Same two-pairs-per-row layout as CalculateProTableRow, applied to the test items and
        /// arrTestValues.
        /// </summary>
        public void CalculateTestTableRow()
        {
            int curRow = 0, curCol = 0;
            testParaTableList = new List<ParaTable>();
            testParaRowCount = 0;
            for (int i = 0; i < App.PrintContentSetting.TestTableItems.Count; i++)
            {
                if (App.PrintContentSetting.TestTableItems[i].IsChecked)
                {
                    testParaRowCount++;
                    if (curCol < 4)
                    {
                        testParaTableList.Add(new ParaTable(App.PrintContentSetting.TestTableItems[i].Name, curRow, curCol, 90));
                        curCol++;
                        // arrTestValues is indexed by the item's position in TestTableItems;
                        // TestValuesFromFile fills 8 slots, or 12 for Grouting, so the item list
                        // must be at least that long.
                        testParaTableList.Add(new ParaTable(arrTestValues[i], curRow, curCol, 160));
                        curCol++;
                    }
                    else
                    {
                        curCol = 0;
                        curRow++;
                        testParaTableList.Add(new ParaTable(App.PrintContentSetting.TestTableItems[i].Name, curRow, curCol, 90));
                        curCol++;
                        testParaTableList.Add(new ParaTable(arrTestValues[i], curRow, curCol, 160));
                        curCol++;
                    }          
                }
                    
            }

            if (testParaRowCount % 2 == 0)
                testParaRowCount = testParaRowCount / 2;
            else
                testParaRowCount = testParaRowCount / 2 + 1;
        }
        /// <summary>
        /// Renders every picture the report needs for the loaded file and stores the results in the
        /// shared fields that ExportCurInfo reads.
        /// </summary>
        public void CalculateGraphTable()
        {
            // The width is halved when both graphs are checked so that they fit side by side in
            // the 470-point graph row.
            graphWidth = 470;
            if (App.PrintContentSetting.GraphTableItems[0].IsChecked && App.PrintContentSetting.GraphTableItems[1].IsChecked)
            {
                graphWidth = graphWidth / 2;
            }
            graphTableList = new List<WriteableBitmap>();
            // Structure diagram first, then chromatogram, so graphTableList keeps that order when
            // both are present.
            if (App.PrintContentSetting.GraphTableItems[0].IsChecked)
            {
                WriteableBitmap structBitmap = null;
                var UCStructView = new StructView();
                UCStructView.SetAnalyModel(App.ExportApp);
                UCStructView.ExportAnalyseWave(ref structBitmap, graphWidth, 300, App.ExportApp, 1);
                graphTableList.Add(structBitmap);
            }
            if (App.PrintContentSetting.GraphTableItems[1].IsChecked)
            {
                WriteableBitmap chromatogramBitmap = null;
                var cData = new ChromatogramData();
                var UCThingView = new Draw2D();
                // The chromatogram data is loaded through SetAnalyModel for non-grouting types and
                // through SetGroutingModel for Grouting.
                if (App.FileProject.softType != SoftType.Grouting)
                {
                    cData.SetAnalyModel(App.ExportApp);
                    UCThingView.data = cData;
                }
                else
                {
                    cData.SetGroutingModel(App.ExportApp);
                    UCThingView.data = cData;
                }
                UCThingView.ExportAnalyseWave(ref chromatogramBitmap, graphWidth, 300, 1);
                graphTableList.Add(chromatogramBitmap);
            }

            // GraphTableItems is laid out as [structure, chromatogram, channel (Grouting only), X
            // thickness, Y thickness]; tempOffset skips the channel slot when the software type is
            // not Grouting.
            int tempOffset = 2;
            if (App.FileProject.softType == SoftType.Grouting)
            {
                // Cleared before rendering so that an unchecked channel item leaves no picture
                // from a previous file.
                ChannelwriteableBitmap = null;
                if (App.PrintContentSetting.GraphTableItems[tempOffset].IsChecked)
                {
                    var ucChannelAnalysisView = new ChannelAnalysisView();
                    ucChannelAnalysisView.SetSuspiciousPoint(App.ExportApp);
                    ucChannelAnalysisView.ExportAnalyseWave(ref ChannelwriteableBitmap, 490, 60);
                }
                tempOffset += 1;
            }
            XDistanceThickList = new List<WriteableBitmap>();
            YDistanceThickList = new List<WriteableBitmap>();
            if (App.PrintContentSetting.GraphTableItems[tempOffset].IsChecked)
            {
                // One graph per survey line: it walks all points on line i with step PointDis and
                // marks points without data as -1.
                for (int i = 0; i < App.ExportApp.projectInfo.Lines; i++)
                {
                    int thickCount = 0;
                    var UCGLDistanceView = new ResultView();
                    UCGLDistanceView.Step = App.ExportApp.projectInfo.PointDis;
                    UCGLDistanceView.fThinkness = new int[App.ExportApp.projectInfo.Points];
                    for (int j = 0; j < App.ExportApp.projectInfo.Points; j++)
                    {
                        // A point with data uses the thickness of its entry selected by CurIndex.
                        if (App.ExportApp.operate[i, j] == null)
                            UCGLDistanceView.fThinkness[thickCount] = -1;
                        else
                            UCGLDistanceView.fThinkness[thickCount] = App.ExportApp.operate[i, j].datas[App.ExportApp.operate[i, j].CurIndex].Thickness;
                        thickCount++;
                    }

                    WriteableBitmap distanceBitmap = null;
                    // Titles are numbered from 1, so line index 0 is titled 测线X1.
                    UCGLDistanceView.title = "测线X" + (i + 1);
                    UCGLDistanceView.CaculateFM();
                    UCGLDistanceView.ExportAnalyseWave(ref distanceBitmap, addGraphWidth, 320);

                    XDistanceThickList.Add(distanceBitmap);
                }
            }
            tempOffset += 1;
            // The Y graphs run the other way: one graph per point, walking all lines at that point
            // with step LineDis.
            if (App.PrintContentSetting.GraphTableItems[tempOffset].IsChecked)
            {
                for (int i = 0; i < App.ExportApp.projectInfo.Points; i++)
                {
                    int thickCount = 0;
                    var UCGLDistanceView = new ResultView();
                    UCGLDistanceView.Step = App.ExportApp.projectInfo.LineDis;
                    UCGLDistanceView.fThinkness = new int[App.ExportApp.projectInfo.Lines];
                    for (int j = 0; j < App.ExportApp.projectInfo.Lines; j++)
                    {
                        if (App.ExportApp.operate[j, i] == null)
                            UCGLDistanceView.fThinkness[thickCount] = -1;
                        else
                            UCGLDistanceView.fThinkness[thickCount] = App.ExportApp.operate[j, i].datas[App.ExportApp.operate[j, i].CurIndex].Thickness;
                        thickCount++;
                    }
                    WriteableBitmap distanceBitmap = null;
                    UCGLDistanceView.title = "测线Y" + (i + 1);
                    UCGLDistanceView.CaculateFM();
                    UCGLDistanceView.ExportAnalyseWave(ref distanceBitmap, addGraphWidth,320);
                    
                    YDistanceThickList.Add(distanceBitmap);
                }
            }
        }
        #region 公共函数

        /// <summary>
        /// Saves the current document to path and then releases it like the export methods; an
        /// empty or null path leaves everything untouched.
        /// </summary>
        public void Save(string path, SaveFormat saveFormat = SaveFormat.Doc, bool bOpen = false)
        {
            if (string.IsNullOrEmpty(path))
                return;

            doc.Save(path, saveFormat);
            builder = null;
            doc = null;
            if (bOpen)
            {
                OpenCurWord(path);
            }
        }
        /// <summary>
        /// Replaces the document and builder with a loaded template; a null path keeps the current
        /// ones.
        /// </summary>
        public void ReadDot(string path)
        {
            if (path != null)
            {
                doc = new Document(path);
                builder = new DocumentBuilder(doc);
            }

        }
        #endregion

        #endregion

        /// <summary>
        /// Grows the document to count tables by appending count - 1 deep copies of the first
        /// table, each preceded by a centered bold title paragraph.
        /// </summary>
        public void AddTable(int count)
        {
            if (doc == null || builder == null)
                return;

            // Both the title paragraph and the copy are appended to the parent of the last table,
            // after whatever that parent already holds; count 0 or 1 adds nothing.
            for (int i = 0; i < count - 1; i++)
            {
                // The copy is taken from the first table on every pass, so each new table starts
                // from the template contents, not from earlier filled tables.
                Node curNode = doc.GetChildNodes(NodeType.Table, true)[0].Clone(true);
                NodeCollection tableList = doc.GetChildNodes(NodeType.Table, true);
                var tempTable = tableList[tableList.Count - 1] as Table;
                builder.MoveToDocumentEnd();
                var paragraph = new Paragraph(doc);
                var paragraphrun = new Run(doc, "冲击回波检测报告");
                paragraphrun.Font.Size = 14;
                paragraphrun.Font.Name = "微软雅黑";
                paragraphrun.Font.Bold = true;
                paragraph.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                paragraph.AppendChild(paragraphrun);
                tempTable.ParentNode.AppendChild(paragraph);
                tempTable.ParentNode.AppendChild(curNode);
            }
        }
        /// <summary>
        /// Makes one table per path, then loads each file in turn and inserts its pictures into the
        /// table with the same index.
        /// </summary>
        public void AddTable(List<string> pathList)
        {
            if (doc == null || builder == null)
                return; 

            AddTable(pathList.Count);

            // One CAppFile object is reused and reloaded for each path.
            CAppFile curFile = new CAppFile(); 
            NodeCollection tableList = doc.GetChildNodes(NodeType.Table, true); 
            for (int i = 0; i < pathList.Count; i++)
            {
                curFile.OpenFile(pathList[i], true);
                var curTable = tableList[0] as Table;
                // Type 0 places a picture in row 8, column 2 of table i; type 1 inserts at the
                // builder position left by that call.
                InsertShape(curFile, i, 0);
                InsertShape(curFile, i, 1);
            }
        }
        /// <summary>
        /// Loads the file and inserts the type 2 picture into the first cell of table 0; writing
        /// the document to disk is left to Save.
        /// </summary>
        public void SaveImage(string FilePath)
        {
            CAppFile curFile = new CAppFile();
            curFile.OpenFile(FilePath, true);
            InsertShape(curFile, 0, 2);
        }
        /// <summary>
        /// Appends one formatted run; callers pass an empty string to put a run with the report
        /// font into placeholder and merged cells.
        /// </summary>
        private void AddRunToParagraph(Paragraph paragraph, string str, string fontName, double fontsize, bool isBold, bool isItalic)
        {
            var curRun = new Run(doc);
            curRun.Font.Name = fontName;           
            curRun.Font.Size = fontsize;
            curRun.Font.Bold = isBold;
            curRun.Font.Italic = isItalic;
            curRun.Text = str;
            paragraph.Runs.Add(curRun);
        }
    }
}
