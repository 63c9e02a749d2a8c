using OBDATEC;
using OBDATEC.WordOffice;
using Xunit;

namespace OBDATEC.Tests
{
    public class ReportsTests
    {
        // Word report footer with the footer text and the page number at different positions:
        // CMyWord writes blank1, left item, blank2, right item on one left-aligned line.
        // 210 mm page less 20 + 20 mm margins = 170 mm = 481.9 pt; 12 pt font gives 6 pt per
        // half-width cell, so the line holds 80 cells (a Chinese character takes two).
        [Theory]
        [InlineData("ABCD", 0, 2, 0, 0, 75)]      // footer left, "1" right: 80 - 1 - 4
        [InlineData("检测报告", 1, 0, 3, 0, 31)]   // "第1页" left, footer centred at (80 - 8) / 2 = 36
        [InlineData("AB", 1, 2, 4, 39, 29)]       // footer centred at 39, "第1页共1页" (10 cells) at 70
        [InlineData("ABCDEFGHIJABCDEFGHIJABCDEFGHIJABCDEFGHIJABCDEFGHIJABCDEFGHIJABCDEFGHIJABCDEFGHIJABCDE", 0, 2, 0, 0, 1)] // too long: still one blank between
        public void FooterBlanksPlaceFooterAndPageNumber(string foot, int footPos, int numberPos, int numType, int first, int second)
        {
            var info = new PrintPageInfo
            {
                PageWidth = 210, LeftMargin = 20, RightMargin = 20, FootHeight = 12,
                FootContent = foot, FootPosIndex = footPos, NumberPosIndex = numberPos, PageNumType = numType
            };

            info.GetBlankString(out string firstBlank, out string secondBlank);

            Assert.Equal(first, firstBlank.Length);
            Assert.Equal(second, secondBlank.Length);
            Assert.Equal("", firstBlank.Trim());
        }

        // Excel export saved with no workbook (before CreateExcel): nothing to write, no throw.
        [Fact]
        public void SaveExcelWithoutWorkbookWritesNothing()
        {
            new CMyExcel().SaveExcel();
        }
    }
}
