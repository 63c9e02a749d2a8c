/*
 * Implements IDocumentRenderer by reading table and cell styles from a FlowDocument's resources.
 * It also sizes a header table and a graph area from the document's line height and
 * App.PrintPageInfo. Private helpers build tables, rows and cells with those styles and sizes.
 * Render must run before any of them for the fields to hold the document's values rather than the
 * defaults.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OBDATEC {
	public class ReportDocument1Renderer:IDocumentRenderer {
		#region variables
		/// <summary>
		/// Defaults used until Render replaces them from the document and page info.
		/// </summary>
		double _docLineHeight=21;
		double _headerTableH=42;
		int    _headerTableW=554;
		int    _graphHeight=888;
		int    _graphWidth=554;
		int    _htableRowCount=2;//表头达到的行数

        Style _pageTableStyle; 
        Style _headerTableStyle;
        Style _boderCellStyle;
        Style _noBorderCellStyle;
        Style _titleCellStyle;
		#endregion

		#region ctor(s)

		public ReportDocument1Renderer() {
		}

		#endregion

        /// <summary>
        /// 渲染接口
        /// </summary>
        /// <param name="doc">绑定了文本框数量数据的doc对象</param>
        /// <param name="data">报表数据</param>
        public void Render(FlowDocument doc,object data) {
            // With a null document or data nothing is set, and every field keeps its previous
            // value.
            if (doc == null || data == null)
                return;

            // styles
            _pageTableStyle = doc.Resources["PageTableStyle"] as Style;
            // Each style is looked up by key in the document's resources; a resource that is not a
            // Style leaves its field null.
            _headerTableStyle = doc.Resources["HeaderTableStyle"] as Style;
            _boderCellStyle = doc.Resources["BorderedCellStyle"] as Style;
            _noBorderCellStyle = doc.Resources["NoBorderCellStyle"] as Style;
            _titleCellStyle = doc.Resources["TitleCellStyle"] as Style;



            _docLineHeight = doc.LineHeight;
            // Example: a line height of 21 gives a two-row header 42 high. A usable height of 930
            // then leaves (int)(930 - 42 + 0.5) = 888 for the graph, with the 0.5 making the
            // truncation round. A usable width of 558 gives 554 for both the header table and the
            // graph, matching the defaults.
            _headerTableH  = _htableRowCount * _docLineHeight;
            _headerTableW  = (int)App.PrintPageInfo.UsedPageWidth - 4;
            _graphWidth    = _headerTableW;
            _graphHeight   = (int)(App.PrintPageInfo.UsedPageHeight - _headerTableH + 0.5);
		}

		private Table NewPageTable() {
            return new Table() {
				LineHeight=_docLineHeight,
				Style=_pageTableStyle
			};
		}

        /// <summary>
        /// 将图片包装为BlockUIContainer
        /// </summary>
        /// <param name="bitmap"></param>
		private BlockUIContainer Bitmap2BlockUI(WriteableBitmap bitmap) {
			if(bitmap==null) {
				return null;
			}

			// The image is stretched to exactly the graph size with Stretch.Fill, so the bitmap's
			// aspect ratio is not kept.
			return new BlockUIContainer(
				new System.Windows.Controls.Image {
					Width=_graphWidth,
					Height=_graphHeight,
					Margin=new Thickness(0,0,0,0),
					Stretch=Stretch.Fill,
					Source=bitmap
				}
            );
		}

        /// <summary>
        /// 插入一个图片行
        /// </summary>
        /// <param name="bitmap"></param>
        private TableRow InsertPictureToTable(WriteableBitmap bitmap) {
            TableRow row = new TableRow();

            // A null bitmap still yields a row, but one with no cells.
            if (bitmap != null) {
                row.Cells.Add(
                    new TableCell(Bitmap2BlockUI(bitmap)) {
                        LineHeight = this._docLineHeight,
                        ColumnSpan = 1,
                        Style = this._noBorderCellStyle
                    }
                );
            }

            return row;
        }

        /// <summary>
        /// 插入一个子table
        /// </summary>
        /// <param name="newTable"></param>
        private TableRow InsertTableToTable(Table newTable) {
            return 
            new TableRow() {
                Cells = {
                    new TableCell(newTable) {
                        LineHeight=_docLineHeight,
                        ColumnSpan=1,
                        Style=_noBorderCellStyle
					}
				}
			};
		}

		/// <summary>
		/// 表格标题行
		/// </summary>
		/// <param name="szTitle"></param>
		/// <returns></returns>
		private TableRow TableTitleRow(string szTitle) {
			return new TableRow() {
				Cells={
					new TableCell(new Paragraph(new Run(szTitle))) {
						TextAlignment=TextAlignment.Center,
						LineHeight=_docLineHeight,
                        Style=_titleCellStyle
					}
				}
			};
		}

		/// <summary>
		/// 返回带表头的总行数
		/// </summary>
		/// <returns></returns>
		private int getTotalRowPerPage() {
			// Counts the rows that fit the graph height, allowing 1.3 extra per line, plus the two
			// header rows, truncated. Example: 888 / (21 + 1.3) ≈ 39.8, plus 2 gives 41.
			return (int)(_graphHeight*1.0/(_docLineHeight+1.3)+_htableRowCount);
		}

		private TableCell NewTableCell(string sText) {
			TableCell cell=new TableCell(
				new Paragraph(
					new Run(sText)) {
					KeepTogether=true,
					KeepWithNext=true,
					Padding=new Thickness(0)
				}
			);
			cell.LineHeight=_docLineHeight;
            cell.Style=this._boderCellStyle;

            return cell;
		}

		/// <summary>
        /// 生成一个新的带缺省形式的表格
		/// </summary>
		/// <param name="rowcount"></param>
		/// <param name="colcount"></param>
		/// <returns></returns>
		private Table NewTable(int rowcount,int colcount,Style _style) {
			Table table=new Table() {
				LineHeight=_docLineHeight,
				Style=_style
			}; ;

            // BeginInit and EndInit bracket the column and row setup as one batch of
            // initialization.
            table.BeginInit();

			//初始化Columns
			for(int i=0;i<colcount;i++) {
				// Every column gets one star unit, so columns share the width equally until
				// SetCellWidth fixes one in pixels.
				table.Columns.Add(new TableColumn() {
					Width=new GridLength(1,GridUnitType.Star)
				});
			}

			//初始化Rows
			TableRowGroup rowgroup=new TableRowGroup();
			for(int i=0;i<rowcount;i++) {
				TableRow row=new TableRow();
				for(int j=0;j<colcount;j++) {
					row.Cells.Add(new TableCell() {
						LineHeight=_docLineHeight,
                        Style=this._boderCellStyle
					});
				}
				rowgroup.Rows.Add(row);
			}
			table.RowGroups.Add(rowgroup);
			table.EndInit();
			return table;
		}

        /// <summary>
        /// 设置表格单元格的文本，可选择是否换行
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="strValue"></param>
        /// <param name="_allowWrap"></param>
        private void SetCellText(TableCell cell, string strValue, bool _allowWrap = false) {
            if (cell == null)
                return;

            TextBlock block = new TextBlock() {
                LineHeight=_docLineHeight,
                Background=new SolidColorBrush(Colors.White),
                Text=strValue,
                TextWrapping=_allowWrap? TextWrapping.Wrap:TextWrapping.NoWrap,
                LineStackingStrategy=LineStackingStrategy.BlockLineHeight
            };

            // Each call appends another paragraph, so calling twice on a cell shows both texts
            // rather than replacing the first.
            cell.Blocks.Add(new Paragraph(new InlineUIContainer(block)){
                Padding=new Thickness(0)
            });
        }

		/// <summary>
		/// 为表格单元格设置宽度
		/// </summary>
		/// <param name="table"></param>
		/// <param name="col"></param>
		/// <param name="width"></param>
		private void SetCellWidth(Table table,int col,double width) {
			if(table == null || table.Columns==null)
				return;

			// An out-of-range column index is ignored silently.
			if(col<0 || col>=table.Columns.Count)
				return;

			TableColumn tclm=table.Columns[col];
			if(tclm == null)
				return;
			tclm.Width=new GridLength(width,GridUnitType.Pixel);
		}
	}
}
