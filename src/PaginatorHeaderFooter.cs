/*
 * Wraps another DocumentPaginator and layers a header, a footer and a page number, drawn with WPF
 * visuals, over each page it returns. Page count, validity, size and source are passed through to
 * the wrapped paginator, so only GetPage changes what is printed. Which parts appear, and their
 * text, fonts, sizes and horizontal placement, come from App.PrintPageInfo, read afresh on every
 * GetPage call. The header sits above the content box, and the page number and footer sit below
 * it, in the page padding that LoadDocumentAndRender reserves.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace OBDATEC {
    /// <summary>
    /// 页眉和页脚
    /// </summary>
    public class PaginatorHeaderFooter : DocumentPaginator {
        private readonly DocumentPaginator m_paginator;

        public PaginatorHeaderFooter(DocumentPaginator paginator) {
            m_paginator = paginator;
        }

        /// <summary>
        /// 计算页面总数
        /// </summary>
        public override void ComputePageCount() {
            // Calls the base class rather than the wrapped paginator.
            base.ComputePageCount();
        }

        /// <summary>
        /// 获取指定页面。
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public override DocumentPage GetPage(int pageNumber) {
            // pageNumber is zero-based here; the text shown later adds 1.
            DocumentPage page = m_paginator.GetPage(pageNumber);
            //ContainerVisual 是 Visual 的派生类，可用来创建可视化内容的可重用组合。
            ContainerVisual cv = new ContainerVisual();
            double dHeadHeight = 0;
            double dPageNumHeight = 0;
            DrawingVisual vheadPage = null;
            DrawingVisual vfootPage = null;
            DrawingVisual vpageNum = null;

            if (App.PrintPageInfo.IsCheckHead && App.PrintPageInfo.HeadContent!=null) {
                vheadPage = new DrawingVisual(); //DrawingVisual用于呈现矢量图形

                using (DrawingContext dc = vheadPage.RenderOpen()) {
                    // Position index 0 aligns left, 1 centres and 2 aligns right; only index 2
                    // lays the text out right-to-left.
                    FlowDirection direction = (App.PrintPageInfo.HeadPosIndex == 2) ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    double fontsize = App.PrintPageInfo.HeadHeight;
                    FormattedText header = new FormattedText(App.PrintPageInfo.HeadContent,
                                                             System.Globalization.CultureInfo.CurrentCulture,
                                                             direction,
                                                             new Typeface(GetFontFamilyName(App.PrintPageInfo.HeadFontIndex)),
                                                             fontsize, Brushes.Black);

                    double xposition = GetTextPosX(App.PrintPageInfo.HeadPosIndex,page);
                    // GetTextPosX gives the midpoint for centring, so half the text width is
                    // subtracted to centre the text on it. Example: a content box from 96 to 700
                    // gives 398, and a 100-wide header then starts at 348.
                    if (App.PrintPageInfo.HeadPosIndex == 1) {
                        xposition -= header.Width / 2;
                    }
                    // The header text is placed two font sizes above the content box's top, and a
                    // rule is drawn along that top edge. Example: font size 12 draws the text 24
                    // above ContentBox.Top.
                    dHeadHeight = fontsize * 2;
                    dc.DrawText(header, new Point(xposition, page.ContentBox.Top - dHeadHeight));
                    dc.DrawLine(new Pen(Brushes.Black, 0.5), new Point(page.ContentBox.Left, page.ContentBox.Top), new Point(page.ContentBox.Right, page.ContentBox.Top));
                }
            }

            if (App.PrintPageInfo.IsPrintNumber) {
                //页码显示
                vpageNum = new DrawingVisual();
                using (DrawingContext dc = vpageNum.RenderOpen()) {
                    FlowDirection direction = (App.PrintPageInfo.NumberPosIndex == 2) ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    double fontsize = App.PrintPageInfo.PageNumHeight;
                    // pageNumber + 1 turns the zero-based index into a one-based page number
                    // before StartPageNum is added.
                    FormattedText pageNumText = new FormattedText(GetPageNumberText(pageNumber+1),
                                                             System.Globalization.CultureInfo.CurrentCulture,
                                                             direction,
                                                             new Typeface("SimSun"),
                                                             fontsize, Brushes.Black);

                    double xposition = GetTextPosX(App.PrintPageInfo.NumberPosIndex, page);
                    if (App.PrintPageInfo.NumberPosIndex == 1) {
                        xposition -= pageNumText.Width / 2;
                    }
                    // Twice the font size is reserved below the content box for the number, and
                    // the footer rule and text are shifted down by this height. With no page
                    // number it stays 0, and the footer starts right at the content bottom.
                    dPageNumHeight = fontsize * 2;
                    dc.DrawText(pageNumText, new Point(xposition, page.ContentBox.Bottom));
                }
            }

            if (App.PrintPageInfo.IsCheckFoot && App.PrintPageInfo.FootContent!=null) {
                vfootPage = new DrawingVisual(); //DrawingVisual用于呈现矢量图形
                using (DrawingContext dc = vfootPage.RenderOpen()) {
                    FlowDirection direction = (App.PrintPageInfo.FootPosIndex == 2) ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    double fontsize = App.PrintPageInfo.FootHeight;

                    // footer line
                    dc.DrawLine(new Pen(Brushes.Black, 0.5), new Point(page.ContentBox.Left, page.ContentBox.Bottom+ dPageNumHeight),
                            new Point(page.ContentBox.Right, page.ContentBox.Bottom + dPageNumHeight));

                    // footer text
                    FormattedText footer = new FormattedText(App.PrintPageInfo.FootContent,
                                                             System.Globalization.CultureInfo.CurrentCulture,
                                                             direction,
                                                             new Typeface(GetFontFamilyName(App.PrintPageInfo.FootFontIndex)),
                                                             fontsize, Brushes.Black);

                    double xposition = GetTextPosX(App.PrintPageInfo.FootPosIndex, page);
                    if (App.PrintPageInfo.FootPosIndex == 1) {
                        xposition -= footer.Width / 2;
                    }

                    dc.DrawLine(new Pen(Brushes.Black, 0.5), new Point(page.ContentBox.Left, page.ContentBox.Bottom + dPageNumHeight),
                            new Point(page.ContentBox.Right, page.ContentBox.Bottom + dPageNumHeight));
                    dc.DrawText(footer, new Point(xposition, page.ContentBox.Bottom + dPageNumHeight));
                }
            }

            // The wrapped page's visual goes into the container first, so it is the bottom layer
            // beneath the header, footer and number.
            ContainerVisual childvisual = new ContainerVisual();
            childvisual.Children.Add(page.Visual);
            cv.Children.Add(childvisual);

            // The visuals are added only when the same flag that created them is set, so none of
            // the added ones is null, except the header or footer when its text is null.
            if (App.PrintPageInfo.IsCheckHead) {
                cv.Children.Add(vheadPage);
            }
            if (App.PrintPageInfo.IsCheckFoot) {
                cv.Children.Add(vfootPage);
            }
            if (App.PrintPageInfo.IsPrintNumber) {
                cv.Children.Add(vpageNum);
            }
            // The new page keeps the wrapped page's size, bleed box and content box, so the header
            // and footer are drawn outside the reported content box.
            return new DocumentPage(cv, page.Size, page.BleedBox, page.ContentBox);
        }

        /// <summary>
        /// Gets a value indicating whether the PageCount property has been definitively determined.
        /// </summary>
        public override bool IsPageCountValid {
            get { return m_paginator.IsPageCountValid; }
        }

        /// <summary>
        /// Gets a count of the number of pages that are currently formatted.
        /// </summary>
        public override int PageCount {
            get { return m_paginator.PageCount; }
        }

        /// <summary>
        /// Gets or sets the size of the pages.
        /// PageSize的单位是1/96英寸，1毫米对应0.0393701英寸，因此1毫米对应3.779527559 PageSize。
        /// </summary>
        public override System.Windows.Size PageSize {
            get { return m_paginator.PageSize; }
            // Forwarded to the wrapped paginator; this class keeps no size of its own.
            set { m_paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source {
            get { return m_paginator.Source; }
        }

        /// <summary>
        /// Font indexes 0 through 4 map to fixed family names; any other index falls back to
        /// SimSun, the face the page number always uses.
        /// </summary>
        private string GetFontFamilyName(int nIndex) {
            switch (nIndex) {
                case 0:
                    return "宋体";
                case 1:
                    return "黑体";
                case 2:
                    return "隶书";
                case 3:
                    return "仿宋_GB2312";
                case 4:
                    return "楷体_GB2312";
                default:
                    return "SimSun";
            }
        }

        /// <summary>
        /// Index 0 returns the content box's left edge, 2 its right edge, and any other value its
        /// midpoint, which callers shift by half the text width.
        /// </summary>
        private double GetTextPosX(int nPosIndex, DocumentPage page) {
            if (nPosIndex == 0) {
                return page.ContentBox.Left;
            }
            else if (nPosIndex == 2) {
                return page.ContentBox.Right;
            }
            else {
                return page.ContentBox.Left + (page.ContentBox.Right - page.ContentBox.Left) / 2;
            }
        }

        private string GetPageNumberText(int pagenumber) {
            // Both Arabic and Roman numbering add StartPageNum.
            int shownNumber = App.PrintPageInfo.StartPageNum + pagenumber;
            // PageNumType 0 gives Arabic digits; any other value passes the number to
            // ShareElement.DecToRoman. Example: StartPageNum 4 on the first page gives 5, or the
            // result of DecToRoman(5).
            if (App.PrintPageInfo.PageNumType == 0) {
                return shownNumber.ToString();
            }
            return ShareElement.DecToRoman(shownNumber);
        }
    }
}
