using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;

namespace OBDATEC {
	/// <summary>
	/// PrintPreviewWindow.xaml 的交互逻辑
	/// 
	/// 页面属性
	/// 页面的上下左右边界由 PagePadding 决定
	/// 页面的大小由 App.PrintPageInfo.PageWidth 和 App.PrintPageInfo.PageHeight 属性决定，单位是毫米
	/// </summary>
	public partial class PrintPreviewWindow:Window {
		private readonly object m_data;
		private readonly FlowDocument m_doc;
		private readonly MemoryStream m_ms;
		private delegate void LoadXpsMethod();

		/// <summary>
		/// 使用模板文件和数据构造FlowDocument，并绑定渲染方法
		/// </summary>
		/// <param name="strTmplName">模板文件</param>
		/// <param name="data">数据</param>
		/// <param name="renderer">外部渲染方法</param>
		/// <returns>数据渲染完成的FlowDocument</returns>
		public static FlowDocument LoadDocumentAndRender( string strTmplName,object data,IDocumentRenderer renderer=null ) {
			//载入数据
			FlowDocument doc=(FlowDocument)System.Windows.Application.LoadComponent(new Uri(strTmplName,UriKind.RelativeOrAbsolute));


            //页面物理尺寸设置,设定左，右，上，下四个方向的边距.
            //根据显示器的分辨率，在WPF中，一英寸（1inch=2.54cm）约等于96像素（与系统DPI设置有关，默认设置是96DPI）。
            //1 pt = 1/72 in = 2^4/3^2 px = 1.33 px (surface pixel).Strangely, in Hi-DPI this corresponds to 2.66px in real pixels…

            //左，右，上，下四个方向的边距
            //WPF默认是96dpi，可以通过修改系统设置为120dpi等，以在一个固定尺寸的面积之内容纳更多的像素，提供更高的显示质量。 
            double pMarginl = App.PrintPageInfo.LeftMargin / 25.4 * 96;
            double pMarginr = App.PrintPageInfo.RightMargin / 25.4 * 96;
            double pPaddingt = App.PrintPageInfo.TopMargin  / 25.4 * 96; 
            double pPaddingb = App.PrintPageInfo.BottomMargin / 25.4 * 96;

            if (App.PrintPageInfo.IsCheckHead) {
                // Header height is in points; 12 pt becomes 12 / 72 * 96 = 16 device-independent
                // units.
                pPaddingt += App.PrintPageInfo.HeadHeight / 72 * 96;
            }
            if (App.PrintPageInfo.IsPrintNumber) {
                //页码显示区域的宽度是底部预留2行
                pPaddingb += App.PrintPageInfo.PageNumHeight * 2;
            }
            if (App.PrintPageInfo.IsCheckFoot) {
                pPaddingb += App.PrintPageInfo.FootHeight / 72 * 96;
            }

            //初始化文档
            doc.ColumnGap = 0; 
            // Millimetres to 1/96 inch units: 210 mm gives 210 / 25.4 * 96 ≈ 793.7.
            doc.PageWidth = App.PrintPageInfo.PageWidth / 25.4 * 96;
            doc.PageHeight = App.PrintPageInfo.PageHeight / 25.4 * 96;
            doc.PagePadding = new Thickness(pMarginl, pPaddingt, pMarginr, pPaddingb);
            doc.LineHeight = App.PrintPageInfo.LineHeight / 25.4 * 96;
            // BlockLineHeight makes every line use LineHeight exactly, so rows line up with the
            // renderer's row count.
            doc.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            doc.DataContext = data;

			//外部渲染方法
			if(renderer!=null) {
				renderer.Render(doc, data);  
			}

			return doc;
		}

		/// <summary>
		/// 构造自定义文档paginator
		/// </summary>
		/// <param name="doc">FlowDocument</param>
		/// <returns>返回自定义文档paginator</returns>
		public static DocumentPaginator GetPaginator(FlowDocument doc) {
            return new PaginatorHeaderFooter(((IDocumentPaginatorSource)doc).DocumentPaginator);
        }

		/// <summary>
		/// 构造报表预览对话框
		/// </summary>
		/// <param name="strTmplName">模板文件</param>
		/// <param name="data">数据</param>
		/// <param name="renderer">外部渲染方法,可为空表示自绘</param>
		public PrintPreviewWindow( string strTmplName,object data,IDocumentRenderer renderer=null ) {
			Owner=Application.Current.MainWindow;
			InitializeComponent();

			// save data
			m_data=data;

			//转换为FlowDocument
			m_doc=PrintPreviewWindow.LoadDocumentAndRender(strTmplName,data,renderer);

            // The rendered document, with header and footer, is written as XPS for LoadXps to show.
            m_ms = new MemoryStream();
            Package docPackage = Package.Open(m_ms, FileMode.Create, FileAccess.ReadWrite);
            XpsDocument docXps = new XpsDocument(docPackage);
            XpsDocument.CreateXpsDocumentWriter(docXps).Write(GetPaginator(m_doc));
            docXps.Close();
            docPackage.Close();

			//页面有一定的延迟
            this.Dispatcher.BeginInvoke(new LoadXpsMethod(LoadXps), DispatcherPriority.ApplicationIdle);
		}

        /// <summary>
        /// 构造报表预览对话框
        /// </summary>
        /// <param name="ms">Xps文档数据流</param>
        public PrintPreviewWindow(MemoryStream ms) {
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;

            m_ms = ms;

            //页面有一定的延迟
            this.Dispatcher.BeginInvoke(new LoadXpsMethod(LoadXps), DispatcherPriority.ApplicationIdle);
        }

        //加载Xps文档
       public void LoadXps() {
            // m_ms is the stream given to the MemoryStream constructor, or the XPS the template
            // constructor wrote.
            Package package = Package.Open(m_ms, FileMode.Open,FileAccess.ReadWrite);
            Uri   uriInMemoryDocument = new Uri("pack://InMemoryDocument.xps");

            // Make sure the uri is unused and add an XPS package at that path
            PackageStore.RemovePackage(uriInMemoryDocument);
            PackageStore.AddPackage(uriInMemoryDocument, package);

            // Open package as an XpsDocument
            XpsDocument xpsDocumentUsingPackageAPI = new XpsDocument(package, CompressionOption.SuperFast,uriInMemoryDocument.AbsoluteUri);
            // Use the XpsDocument to open a document

            docViewer.Document = xpsDocumentUsingPackageAPI.GetFixedDocumentSequence();

            xpsDocumentUsingPackageAPI.Close();
            // The viewer reads the package while it shows it; it is released with the window.
            Closed += delegate { PackageStore.RemovePackage(uriInMemoryDocument); package.Close(); };
        }
	}
}
