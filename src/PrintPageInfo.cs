/*
 * Holds the page size and margins in millimetres and the header, footer and page-number options,
 * and derives the printable area in WPF units. GetBlankString lays out a footer and a page number
 * that share one left-aligned line by counting character cells. It sizes the line from the usable
 * width and the footer font size, measures both texts with GetCellCount, places each with
 * GetStartCell and returns the runs of spaces that go before and between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBDATEC
{
    /// <summary>
    /// 打印页面设置：页面与边距（毫米）、页眉页脚与页码（字号为磅）。
    /// Word 报告（CMyWord）、打印预览（PrintPreviewWindow、PaginatorHeaderFooter）和报表渲染读取它。
    /// </summary>
    public class PrintPageInfo
    {
        //页面尺寸与边距，单位毫米（A4；左右边距容得下报告 500 磅宽的表格）
        public double PageWidth { get; set; } = 210;
        public double PageHeight { get; set; } = 297;
        public double TopMargin { get; set; } = 25.4;
        public double BottomMargin { get; set; } = 25.4;
        public double LeftMargin { get; set; } = 15;
        public double RightMargin { get; set; } = 15;
        //行高，单位毫米
        public double LineHeight { get; set; } = 5.5;

        //页面去掉边距后的可用宽高，单位 1/96 英寸
        public double UsedPageWidth
        {
            // Millimetres divided by 25.4 give inches, and times 96 give device-independent units.
            // The default width of 210 - 15 - 15 = 180 mm becomes about 680.3.
            get { return (PageWidth - LeftMargin - RightMargin) / 25.4 * 96; }
        }
        public double UsedPageHeight
        {
            // The default height of 297 - 25.4 - 25.4 = 246.2 mm becomes about 930.5.
            get { return (PageHeight - TopMargin - BottomMargin) / 25.4 * 96; }
        }

        //页眉
        public bool IsCheckHead { get; set; } = false;
        public string HeadContent { get; set; } = string.Empty;
        public int HeadPosIndex { get; set; } = 1;   //0 左, 1 中, 2 右
        public double HeadHeight { get; set; } = 10.5;
        public int HeadFontIndex { get; set; } = 0;

        //页脚
        public bool IsCheckFoot { get; set; } = false;
        public string FootContent { get; set; } = string.Empty;
        /// <summary>
        /// Footer and page-number positions use the same 0/1/2 scheme that GetStartCell reads, and
        /// any value other than 0 or 1 places the item at the right.
        /// </summary>
        public int FootPosIndex { get; set; } = 0;
        public double FootHeight { get; set; } = 10.5;
        public int FootFontIndex { get; set; } = 0;

        //页码
        public bool IsPrintNumber { get; set; } = true;
        public int NumberPosIndex { get; set; } = 1;
        public double PageNumHeight { get; set; } = 10.5;
        //0 阿拉伯数字；Word 报告中 1 为.N.，2 为-N-，3 为第N页，4 为第N页共M页
        public int PageNumType { get; set; } = 0;
        public int StartPageNum { get; set; } = 0;

        //页眉页脚字体，与 PaginatorHeaderFooter 的字体序号一致
        public List<string> FontFamilyNames { get; set; } = new List<string> { "宋体", "黑体", "隶书", "仿宋_GB2312", "楷体_GB2312" };

        /// <summary>
        /// 页脚与页码位置不同而写在同一行（左对齐）时，求出行首到左边一项、两项之间的空格串。
        /// 按页脚字号计：半角字符（含空格）宽为字号的一半，汉字占两个半角。
        /// </summary>
        public void GetBlankString(out string firstBlank, out string secondBlank)
        {
            // The usable width in points, divided by half the font size, gives the number of
            // cells. 180 mm is about 510.2 pt, and at 10.5 pt each cell is 5.25 pt, so the line
            // holds 97 cells.
            int lineCells = (int)((PageWidth - LeftMargin - RightMargin) / 25.4 * 72 / (FootHeight / 2));
            int footCells = GetCellCount(FootContent);
            int numCells = GetCellCount(GetPageNumberPattern());
            //页码在左时先写页码，否则先写页脚（与 CMyWord.InsertFooters 相同）
            bool numberFirst = NumberPosIndex < FootPosIndex;
            int leftCells = numberFirst ? numCells : footCells;
            int rightCells = numberFirst ? footCells : numCells;
            // With the defaults and the footer "ABC", the footer starts at cell 0 and the number
            // is centred at (97 - 1) / 2 = 48. firstBlank is then empty and secondBlank holds 48 -
            // 0 - 3 = 45 spaces.
            int leftStart = GetStartCell(Math.Min(FootPosIndex, NumberPosIndex), leftCells, lineCells);
            int rightStart = GetStartCell(Math.Max(FootPosIndex, NumberPosIndex), rightCells, lineCells);
            firstBlank = new string(' ', leftStart);
            // At least one space is kept between the items, even when they would overlap or share
            // a position.
            secondBlank = new string(' ', Math.Max(1, rightStart - leftStart - leftCells));
        }

        private static int GetStartCell(int posIndex, int cells, int lineCells)
        {
            if (posIndex == 0)
                return 0;
            // Integer division rounds a centred start down, and a text wider than the line starts
            // at 0.
            if (posIndex == 1)
                return Math.Max(0, (lineCells - cells) / 2);
            return Math.Max(0, lineCells - cells);
        }

        private static int GetCellCount(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            // For example, "第1页" counts 2 + 1 + 2 = 5 cells.
            return text.Sum(c => c < 0x80 ? 1 : 2);
        }

        //页码文字的样式（页码按一位数计）
        private string GetPageNumberPattern()
        {
            // Any PageNumType outside 1 to 4 is measured as a plain number.
            switch (PageNumType)
            {
                case 1:
                    return ".1.";
                case 2:
                    return "-1-";
                case 3:
                    return "第1页";
                case 4:
                    return "第1页共1页";
                default:
                    return "1";
            }
        }
    }
}
