/*
 * Builds Excel workbooks with Aspose.Cells from the application's shared `App.AppFile` data and
 * saves them as xlsx. `CreateExcel` must be called first: it creates the workbook, keeps its first
 * sheet and remembers the target path. Every export method returns silently while no workbook
 * exists. `SaveExcel` writes one measuring point's raw record and keeps the workbook.
 * `DoCountInfo`, `DoTest` and `DoDemo` each fill the first sheet, save it, then drop the workbook,
 * so a new `CreateExcel` call is needed before the next export.
 */
using System.Collections.Generic;
using Aspose.Cells;

namespace OBDATEC.WordOffice
{
    public class CMyExcel
    {
        /// <summary>
        /// Null until `CreateExcel` runs, and null again after any of the three `Do` methods saves.
        /// </summary>
        private Workbook book;
        /// <summary>
        /// The first worksheet of `book`; `AutoFitColumn` calls act on it even when another sheet
        /// is passed in.
        /// </summary>
        private Worksheet sheet;
        private Style _normalCellStyle;
        /// <summary>
        /// Cells collection of whichever sheet the last export method wrote to; each method
        /// reassigns it before use.
        /// </summary>
        private Aspose.Cells.Cells cell;

        /// <summary>
        /// Destination for every save; set only by `CreateExcel`.
        /// </summary>
        private string _strExcelPath = string.Empty;

        public CMyExcel()  //构造函数  
        {
        }
        ~CMyExcel()  //析构函数  
        {
        }

        /// <summary>
        /// 创建通用格式
        /// </summary>
        private void CreateNormalStyle()
        {
            // Reuses an existing style and only resets its alignment and font, here centred text
            // at size 9.
            if (_normalCellStyle == null)
            {
                _normalCellStyle = new Style();
            }
            _normalCellStyle.HorizontalAlignment = TextAlignmentType.Center;
            _normalCellStyle.Font.Name = "宋体";
            _normalCellStyle.Font.Size = 9;
        }

        /// <summary>
        /// Returns true when the name ends with an upper- or lower-case "xls" or "xlsx" extension;
        /// mixed case such as "Xls" is rejected.
        /// </summary>
        private bool CheckExtNameVaild(string fileName)
        {
            int nLen = fileName.Length;
            // `IndexOf` with a start index searches only the tail, so "a.xlsx" (length 6) fails
            // the first test on "lsx" but finds "xlsx" at index 2. With fewer than four characters
            // and no xls ending, a start index goes negative and `IndexOf` throws
            // `ArgumentOutOfRangeException`.
            if (fileName.IndexOf("xls", nLen - 3) != -1 ||
                fileName.IndexOf("XLS", nLen - 3) != -1 ||
                fileName.IndexOf("xlsx", nLen - 4) != -1 ||
                fileName.IndexOf("XLSX", nLen - 4) != -1)
            {
                return true;
            }
            return false;
        }
        public void CreateExcel(string strFilePath)
        {
            // A new workbook replaces any unsaved one; nothing is written to disk until a save
            // method runs.
            book = new Workbook();
            sheet = book.Worksheets[0];
            _strExcelPath = strFilePath;
        }

        /// <summary>
        /// Writes a fixed layout: title and project rows 0–12, then line and point in rows 13–14.
        /// Per-record rows 15–20 put record k in column 2+k. A header is at row 22, and one wave
        /// sample per row follows from row 23.
        /// </summary>
        private void FillExcel(Worksheet worksheet, int line, int point)
        {
            if (book == null) return;
            _normalCellStyle = book.CreateStyle();
            _normalCellStyle.HorizontalAlignment = TextAlignmentType.Left;

            if (worksheet == null) return;
            cell = worksheet.Cells;
            if (cell == null) return;

            int row = 0;
            cell[row, 0].PutValue("冲击回波分析原始数据格式");
            row++;
            cell[row, 0].PutValue("项目");
            row++;
            cell[row, 0].PutValue("工程名称");
            cell[row, 1].PutValue(App.AppFile.projectInfo.StrProName);
            row++;
            cell[row, 0].PutValue("构建编号");
            cell[row, 1].PutValue(App.AppFile.projectInfo.StructureNo);
            row++;
            cell[row, 0].PutValue("测区编号");
            cell[row, 1].PutValue(App.AppFile.projectInfo.CheckRangeNo);
            row++;
            cell[row, 0].PutValue("裂缝编号");
            cell[row, 1].PutValue(App.AppFile.analyResult.CheckNo);
            row++;
            cell[row, 0].PutValue("施工单位");
            cell[row, 1].PutValue(App.AppFile.projectInfo.Builder);
            row++;
            cell[row, 0].PutValue("检测单位");
            cell[row, 1].PutValue(App.AppFile.projectInfo.CheckCompany);
            row++;
            cell[row, 0].PutValue("检测人员");
            cell[row, 1].PutValue(App.AppFile.projectInfo.Checker);
            row++;
            cell[row, 0].PutValue("检测日期");
            cell[row, 1].PutValue(App.AppFile.projectInfo.CheckDay);
            row++;
            cell[row, 0].PutValue("检测时间");
            cell[row, 1].PutValue(App.AppFile.projectInfo.CheckDate);
            row++;
            cell[row, 0].PutValue("施工日期");
            cell[row, 1].PutValue(App.AppFile.projectInfo.BuildDay);
            row++;
            cell[row, 0].PutValue("备注");
            cell[row, 1].PutValue(App.AppFile.analyResult.Note);

            row++;
            cell[row, 0].PutValue("测线");
            // `line` and `point` are zero-based array indexes; the sheet shows them one-based.
            cell[row, 1].PutValue(line + 1);
            row++;
            cell[row, 0].PutValue("测点");
            cell[row, 1].PutValue(point + 1);
            row++;
            cell[row, 0].PutValue("厚度(mm)");
            for (int k = 0; k < App.AppFile.operate[line, point].datas.Count; k++)
                cell[row, 2 + k].PutValue(App.AppFile.operate[line, point].datas[k].Thickness);
            // Runs after the loop, so column 2 of the thickness row holds the analysis result
            // instead of the first record's thickness.
            cell[row, 2].PutValue(App.AppFile.analyResult.Thickness);
            row++;
            cell[row, 0].PutValue("波速(m/s)");
            for (int k = 0; k < App.AppFile.operate[line, point].datas.Count; k++)
                cell[row, 2 + k].PutValue(App.AppFile.operate[line, point].datas[k].Speed);
            row++;
            cell[row, 0].PutValue("采样间隔(μs)");
            cell[row, 1].PutValue(App.AppFile.samplePara.Inteval);
            row++;
            cell[row, 0].PutValue("是否积分");
            // Every record is written with the same fixed text; no per-record integration flag is
            // read.
            string integral = "未积分";
            for (int k = 0; k < App.AppFile.operate[line, point].datas.Count; k++)
                cell[row, 2 + k].PutValue(integral);
            row++;
            cell[row, 0].PutValue("高通滤波");
            for (int k = 0; k < App.AppFile.operate[line, point].datas.Count; k++)
                cell[row, 2 + k].PutValue(App.AppFile.operate[line, point].datas[k].HighPass);
            row++;
            cell[row, 0].PutValue("低通滤波");
            for (int k = 0; k < App.AppFile.operate[line, point].datas.Count; k++)
                cell[row, 2 + k].PutValue(App.AppFile.operate[line, point].datas[k].LowPass);
            row++;
            row++;
            cell[row, 0].PutValue("点数序号");
            cell[row, 1].PutValue("对应时间(μs)");
            row++;
            // Each sample j gets its time as j times the interval, e.g. j = 5 with interval 2
            // gives 10 μs. Every record's `WaveData` needs at least `SampleLen` entries.
            for (int j = 0; j < App.AppFile.samplePara.SampleLen; j++)
            {
                cell[row + j, 0].PutValue(j);
                cell[row + j, 1].PutValue(j * App.AppFile.samplePara.Inteval);
                for (int k = 0; k < App.AppFile.operate[line, point].datas.Count; k++)
                    cell[row + j, 2 + k].PutValue(App.AppFile.operate[line, point].datas[k].WaveData[j]);
            }
            // Sizes column 0 for the labels and fixes column 1 at width 20 for the values and
            // times.
            sheet.AutoFitColumn(0);
            worksheet.Cells.SetColumnWidth(1, 20);
        }

        /// <summary>
        /// The sheet name uses the one-based last-selected line and point, e.g. `LastLine` 0 and
        /// `LastPoint` 2 give "1-3". The workbook stays in memory afterwards.
        /// </summary>
        public void SaveExcel()
        {
            if (book != null)
            {
                book.Worksheets[0].Name = (App.AppFile.LastLine + 1).ToString() + "-" + (App.AppFile.LastPoint + 1).ToString();
                FillExcel(book.Worksheets[0], App.AppFile.LastLine, App.AppFile.LastPoint);
                book.Save(_strExcelPath, Aspose.Cells.SaveFormat.Xlsx);
            }
        }

        /// <summary>
        /// Writes a summary sheet: ten header rows, a column header at row 10, then one row per
        /// measured point from row 11.
        /// </summary>
        public void DoCountInfo()
        {
            if (book == null) return;
           _normalCellStyle = book.CreateStyle();
            _normalCellStyle.HorizontalAlignment = TextAlignmentType.Left;

            cell = book.Worksheets[0].Cells;
            if (cell == null) return;

            int row = 0;
            cell[row, 0].PutValue("工程名称");
            cell[row, 1].PutValue(App.AppFile.analyResult.StrProName);
            row++;
            cell[row, 0].PutValue("项目名称");
            cell[row, 1].PutValue(App.AppFile.analyResult.ItemName);
            row++;
            cell[row, 0].PutValue("施工单位");
            cell[row, 1].PutValue(App.AppFile.analyResult.Builder);
            row++;
            cell[row, 0].PutValue("检测单位");
            cell[row, 1].PutValue(App.AppFile.analyResult.CheckCompany);
            row++;
            cell[row, 0].PutValue("施工日期");
            cell[row, 1].PutValue(App.AppFile.analyResult.BuildDay);
            row++;
            cell[row, 0].PutValue("检测日期");
            cell[row, 1].PutValue(App.AppFile.analyResult.CheckDay);
            row++;
            cell[row, 0].PutValue("检测依据");
            // The stored `CheckBase` and `InstrumentType` values are used as indexes into the
            // project's lookup collections.
            cell[row, 1].PutValue(App.FileProject.CheckBase[App.AppFile.analyResult.CheckBase]);
            row++;
            cell[row, 0].PutValue("仪器型号");
            cell[row, 1].PutValue(App.FileProject.Equepment[App.AppFile.analyResult.InstrumentType]);
            row++;
            cell[row, 0].PutValue("构件编号");
            cell[row, 1].PutValue(App.AppFile.analyResult.StructureNo);
            row++;
            cell[row, 0].PutValue("测区编号");
            cell[row, 1].PutValue(App.AppFile.analyResult.CheckRangeNo);

            row++;
            cell[row, 0].PutValue("测点坐标");
            cell[row, 1].PutValue("X位置（m）");
            cell[row, 2].PutValue("Y位置（m）");
            cell[row, 3].PutValue("波速（m/s）");
            cell[row, 4].PutValue("分析主频（Hz）");
            cell[row, 5].PutValue("厚度（mm）");
            row++;
            // Null grid entries are skipped without advancing `row`, so the output rows have no
            // gaps.
            for (int line = 0; line < App.AppFile.projectInfo.Lines; line++)
            {
                for (int point = 0; point < App.AppFile.projectInfo.Points; point++)
                {
                    if (App.AppFile.operate[line, point] != null)
                    {
                        cell[row, 0].PutValue(string.Format("{0},{1}",line+1, point+1));
                        cell[row, 1].PutValue((float)(line + 1) * App.AppFile.projectInfo.LineDis / 100);
                        cell[row, 2].PutValue((float)(point + 1) * App.AppFile.projectInfo.PointDis / 100);
                        
                        // The speed column repeats the single overall analysis speed on every row.
                        cell[row, 3].PutValue(App.AppFile.analyResult.Speed);
                        // Frequency and thickness come from the record selected by that point's
                        // `CurIndex`.
                        cell[row, 4].PutValue(App.AppFile.operate[line, point].datas[App.AppFile.operate[line, point].CurIndex].fSpecturmValue);
                        cell[row, 5].PutValue(App.AppFile.operate[line, point].datas[App.AppFile.operate[line, point].CurIndex].Thickness);
                        row++;
                    }
                }
            }
            sheet.AutoFitColumn(0);
            book.Save(_strExcelPath, Aspose.Cells.SaveFormat.Xlsx);
            // Dropping the workbook makes later calls return early until `CreateExcel` is called
            // again.
            book = null;
            sheet = null;
        }

        /// <summary>
        /// Row i holds `sortIndex[i]` in column 0 and element i of spectrum j in column j+2,
        /// leaving column 1 empty. Each spectrum array needs at least `sortIndex.Length` entries.
        /// </summary>
        public void DoTest(float[] sortIndex, List<float[]> fSpectrumList)
        {
            if (book == null) return;
            _normalCellStyle = book.CreateStyle();
            _normalCellStyle.HorizontalAlignment = TextAlignmentType.Left;

            cell = book.Worksheets[0].Cells;
            if (cell == null) return;

            int row = 0;
            for (int i = 0; i < sortIndex.Length; i++)
            {
                cell[row, 0].PutValue(sortIndex[i]);
                for (int j = 0; j < fSpectrumList.Count; j++)
                {
                    float[] arr = fSpectrumList[j];
                    cell[row, j + 2].PutValue(arr[i]);
                }
                row++;
            }
            sheet.AutoFitColumn(0);
            book.Save(_strExcelPath, Aspose.Cells.SaveFormat.Xlsx);
            book = null;
            sheet = null;
        }

        /// <summary>
        /// Row 0 gets `xData[i]` in column 2i, and array i of `list` is written down column 2i from
        /// row 1, leaving odd columns empty.
        /// </summary>
        public void DoDemo(float[][] list, float[] xData)
        {
            if (book == null) return;
            _normalCellStyle = book.CreateStyle();
            _normalCellStyle.HorizontalAlignment = TextAlignmentType.Left;

            cell = book.Worksheets[0].Cells;
            if (cell == null) return;
            for (int i = 0; i < xData.Length; i++)
            {
                cell[0, i * 2].PutValue(xData[i]);
            }
            int col = 0;
            for (int i = 0; i < list.Length; i++)
            {
                // Every array is read up to the length of `list[0]`, so all arrays need at least
                // that many entries.
                for (int j = 0; j < list[0].Length; j++)
                {
                    cell[j + 1, col].PutValue(list[i][j]);
                }
                col += 2;
            }
            sheet.AutoFitColumn(0);
            book.Save(_strExcelPath, Aspose.Cells.SaveFormat.Xlsx);
            book = null;
            sheet = null;
        }
    }
}
