/*
 * Builds an Excel 97-2003 (.xls) workbook of pipe network statistics, saves it in a new GUID-named
 * folder and returns its relative download path. It fetches records through GetPipeStatisticsInfo
 * using the same six filter strings. It then lays out a five-row merged header over 21 columns (0
 * to 20) and writes one block per record: the record's fixed columns are merged over three rows,
 * and each detail entry gets its own row. Status comes back through the out parameters: whatever
 * the query set on success, 0001 when there are no records, or 13002 with the exception message if
 * building or saving throws. The returned list holds at most one path and is empty in the last two
 * cases.
 */
using Newtonsoft.Json;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
//using CityServer.DataTypes.Maintenance.PeldaVex;
//using CityServer.DataTypes.Maintenance.PeldaVex.Inspection;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel.Web;
//using ZR.Data.BaseData;
//using CityServer.Tools;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
       /// <summary>
       /// 导出管网信息统计数额
       /// </summary>
        public List<string> ExportPipeStatisticsInfo(string roadRange,string rainSection,string sewageSection, 
            string combineSection,string checkWell, string IntoWsterWell, out string statusCode, out string errMsg)
        {
            // These defaults are overwritten at once, because the out arguments are passed
            // straight on to GetPipeStatisticsInfo, so on success the caller gets whatever status
            // and message that query left.
            statusCode = "0000";
            errMsg = "";
            // Stays empty unless the file is written, since the only Add is the last step of the
            // try block.
            List<string> fileNames = new List<string>();
            List<PipeStatisticsInfo> info = GetPipeStatisticsInfo(roadRange, rainSection, sewageSection, combineSection, checkWell, IntoWsterWell, out statusCode, out errMsg);

            // With no records, no folder or file is created: 0001 replaces the query's status and
            // the empty list is returned.
            if (info.Count == 0)
            {
                statusCode = "0001";
                return fileNames;
            }

            string zipFilePath = "";
            // A fresh GUID per call gives each export its own folder, so repeated exports that
            // share the fixed file name do not land on the same path.
            string zipGuidId = Guid.NewGuid().ToString();
            // This relative path starts with a backslash. It is appended to the physical root
            // below and is also the prefix of the path returned to the caller.
            string DownloadFiles = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + zipGuidId;
            // The physical root comes from applying Directory.GetParent twice to the application
            // base directory; the relative path is then concatenated onto it.
            zipFilePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + DownloadFiles;
            // Directory creation sits outside the try block, so an I/O or permission error here
            // reaches the caller as an exception instead of producing status 13002.
            if (!Directory.Exists(zipFilePath))
            {
                Directory.CreateDirectory(zipFilePath);
            }
            // saveFilePath is the physical target opened by the FileStream, while fileDownLoadPath
            // names the same file relative to the root and is what the method returns.
            string saveFilePath = zipFilePath + "\\" + "管网汇总统计" + ".xls";
            string fileDownLoadPath = DownloadFiles + "\\" + "管网汇总统计" + ".xls";
             
            try
            {
                //创建工作簿
                HSSFWorkbook book = new HSSFWorkbook();

                // Document properties stored inside the .xls: a fixed company and author, and the
                // export time as the creation date.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;
                //创建工作表
                HSSFSheet _sheet = book.CreateSheet("Sheet1") as HSSFSheet;
                // mCellStyle is the header style: bold 12-point font, centred horizontally and
                // vertically, wrapped text and thin borders.
                HSSFCellStyle mCellStyle = book.CreateCellStyle() as HSSFCellStyle;//合并内容单元格样式
                HSSFFont hssfFont = book.CreateFont() as HSSFFont;//内容
                hssfFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                hssfFont.FontName = "宋体";
                hssfFont.FontHeightInPoints = 12;
                mCellStyle.Alignment = HorizontalAlignment.Center;
                mCellStyle.VerticalAlignment = VerticalAlignment.Center;
                mCellStyle.WrapText = true;
                mCellStyle.SetFont(hssfFont);
                // sCellStyle and lCellStyle refer to the same object as mCellStyle rather than
                // copies, so the chained assignment below sets all four borders on mCellStyle
                // itself.
                HSSFCellStyle sCellStyle = mCellStyle;
                HSSFCellStyle lCellStyle = mCellStyle;
                mCellStyle.BorderBottom = mCellStyle.BorderLeft = lCellStyle.BorderRight = sCellStyle.BorderTop = BorderStyle.Thin;

                // CloneStyleFrom gives cellStyle0 its own copy of the header settings, so the fill
                // set next affects only the copy; cellStyle1 is a further copy whose borders are
                // then cleared through the references tempCellStyle and tarCell.
                HSSFCellStyle cellStyle0 = book.CreateCellStyle() as HSSFCellStyle;
                cellStyle0.CloneStyleFrom(mCellStyle);
                cellStyle0.FillForegroundColor = 22;
                cellStyle0.FillPattern = FillPattern.LeastDots;
                cellStyle0.FillBackgroundColor = 22;
                HSSFCellStyle cellStyle1 = book.CreateCellStyle() as HSSFCellStyle;
                cellStyle1.CloneStyleFrom(cellStyle0);
                HSSFCellStyle tempCellStyle = cellStyle1;
                HSSFCellStyle tarCell = tempCellStyle;
                tarCell.BorderBottom = tarCell.BorderLeft = tarCell.BorderRight = tarCell.BorderTop = BorderStyle.None;

                // cellStyle is the body style applied to every data cell: 10-point non-bold font,
                // thin borders on all four sides (tt and ttt refer to the same object), centred
                // and wrapped.
                HSSFCellStyle cellStyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont hssfFont1 = book.CreateFont() as HSSFFont;
                hssfFont1.FontName = "仿宋";
                hssfFont1.FontHeightInPoints = 10;
                HSSFCellStyle tt = cellStyle;
                HSSFCellStyle ttt = cellStyle;
                cellStyle.BorderBottom = cellStyle.BorderLeft = ttt.BorderRight = tt.BorderTop = BorderStyle.Thin;
                cellStyle.WrapText = true;
                cellStyle.Alignment = HorizontalAlignment.Center;
                cellStyle.VerticalAlignment = VerticalAlignment.Center;
                cellStyle.SetFont(hssfFont1);
                // cellStyle2 copies the body style and then clears its borders through the
                // references tempa and tary, leaving cellStyle itself unchanged.
                HSSFCellStyle cellStyle2 = book.CreateCellStyle() as HSSFCellStyle;
                cellStyle2.CloneStyleFrom(cellStyle);
                HSSFCellStyle tempa = cellStyle2;
                HSSFCellStyle tary = tempa;
                tary.BorderBottom = tary.BorderLeft = tary.BorderRight = tary.BorderTop = BorderStyle.None;



                // cur_row is the next free row index. Each header row is created, filled with 21
                // styled cells and labelled, then cur_row advances, so the header occupies rows 0
                // to 4.
                int cur_row = 0;
                _sheet.CreateRow(cur_row);//标题
                // All 21 cells are created before any label is set, because NPOI's GetCell returns
                // null for a cell that was never created; giving every cell the style also gives
                // merged areas their interior formatting.
                for (int i = 0; i <= 20; i++)
                {
                    _sheet.GetRow(cur_row).CreateCell(i).CellStyle = mCellStyle;
                }
                // Row height is measured in twentieths of a point, so 500 gives a 25-point title
                // row.
                _sheet.GetRow(cur_row).Height = 500;
                _sheet.GetRow(cur_row).GetCell(0).SetCellValue("示例排水设施公司设施量表(管网部分)");
                // The title spans columns 0 to 20, the full width of the table.
                _sheet.AddMergedRegion(new CellRangeAddress(cur_row, cur_row, 0, 20));
                cur_row++;
                _sheet.CreateRow(cur_row);//标题
                for (int i = 0; i <= 20; i++)
                {
                    _sheet.GetRow(cur_row).CreateCell(i).CellStyle = mCellStyle;
                }
                _sheet.GetRow(cur_row).GetCell(0).SetCellValue("序号");
                // CellRangeAddress takes first row, last row, first column and last column, so
                // this merges column 0 across header rows 1 to 4.
                CellRangeAddress mCellRangeAddress1 = new CellRangeAddress(cur_row, cur_row + 3, 0, 0);
                _sheet.AddMergedRegion(mCellRangeAddress1);
                // Draws a thin black outline around the whole merged block; the same pair of calls
                // follows every merge in this method.
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress1, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                _sheet.GetRow(cur_row).GetCell(1).SetCellValue("所在道路名称");
                CellRangeAddress mCellRangeAddress2 = new CellRangeAddress(cur_row, cur_row + 3, 1, 1);
                _sheet.AddMergedRegion(mCellRangeAddress2);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress2, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                _sheet.GetRow(cur_row).GetCell(2).SetCellValue("道路起止点");
                // The road start/end heading covers columns 2 and 3 over rows 1 and 2, and the
                // separate start and end labels sit beneath it in row 3.
                CellRangeAddress mCellRangeAddress3 = new CellRangeAddress(cur_row, cur_row + 1, 2, 3);
                _sheet.AddMergedRegion(mCellRangeAddress3);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress3, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                _sheet.GetRow(cur_row).GetCell(4).SetCellValue("道路长度");
                CellRangeAddress mCellRangeAddress4 = new CellRangeAddress(cur_row, cur_row + 3, 4, 4);
                _sheet.AddMergedRegion(mCellRangeAddress4);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress4, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                _sheet.GetRow(cur_row).GetCell(5).SetCellValue("排水性质");
                CellRangeAddress mCellRangeAddress5 = new CellRangeAddress(cur_row, cur_row + 3, 5, 5);
                _sheet.AddMergedRegion(mCellRangeAddress5);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress5, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                _sheet.GetRow(cur_row).GetCell(6).SetCellValue("排水管沟");
                // The group heading spans columns 6 to 20 in row 1 only, above every size,
                // subtotal, total, well, material, year and remark column.
                CellRangeAddress mCellRangeAddress6 = new CellRangeAddress(cur_row, cur_row, 6, 20);
                _sheet.AddMergedRegion(mCellRangeAddress6);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress6, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                cur_row++;
                _sheet.CreateRow(cur_row);//标题
                for (int i = 0; i <= 20; i++)
                {
                    _sheet.GetRow(cur_row).CreateCell(i).CellStyle = mCellStyle;
                }

                _sheet.GetRow(cur_row).GetCell(6).SetCellValue("管径或断面（mm）及长度（m）");
                // The sizes-and-lengths heading covers columns 6 to 13, which row 3 splits into
                // round pipe (6 to 9) and box culvert (10 to 13).
                CellRangeAddress mCellRangeAddress7 = new CellRangeAddress(cur_row, cur_row, 6, 13);
                _sheet.AddMergedRegion(mCellRangeAddress7);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress7, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                _sheet.GetRow(cur_row).GetCell(14).SetCellValue("小计");
                // Subtotal, total, material, construction year and remark each merge rows 2 to 4
                // of their own column, whereas the two well columns merge only rows 2 and 3 and
                // leave row 4 as its own cell.
                CellRangeAddress mCellRangeAddress8 = new CellRangeAddress(cur_row, cur_row + 2, 14, 14);
                _sheet.AddMergedRegion(mCellRangeAddress8);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress8, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(15).SetCellValue("总计");
                CellRangeAddress mCellRangeAddress9 = new CellRangeAddress(cur_row,cur_row + 2,15,15);
                _sheet.AddMergedRegion(mCellRangeAddress9);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress9, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(16).SetCellValue("检查井");
                CellRangeAddress mCellRangeAddress10 = new CellRangeAddress(cur_row, cur_row + 1, 16, 16);
                _sheet.AddMergedRegion(mCellRangeAddress10);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress10, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(17).SetCellValue("进水井");
                CellRangeAddress mCellRangeAddress11 = new CellRangeAddress(cur_row, cur_row + 1, 17, 17);
                _sheet.AddMergedRegion(mCellRangeAddress11);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress11, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(18).SetCellValue("管道材质");
                CellRangeAddress mCellRangeAddress12 = new CellRangeAddress(cur_row, cur_row + 2, 18, 18);
                _sheet.AddMergedRegion(mCellRangeAddress12);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress12, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(19).SetCellValue("建设年代");
                CellRangeAddress mCellRangeAddress13 = new CellRangeAddress(cur_row, cur_row + 2, 19, 19);
                _sheet.AddMergedRegion(mCellRangeAddress13);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress13, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(20).SetCellValue("备注");
                CellRangeAddress mCellRangeAddress14 = new CellRangeAddress(cur_row, cur_row + 2, 20, 20);
                _sheet.AddMergedRegion(mCellRangeAddress14);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress14, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                cur_row++;
                _sheet.CreateRow(cur_row);//标题
                for (int i = 0; i <= 20; i++)
                {
                    _sheet.GetRow(cur_row).CreateCell(i).CellStyle = mCellStyle;
                }
                _sheet.GetRow(cur_row).GetCell(2).SetCellValue("起点");
                // Start and end labels merge rows 3 and 4, completing the columns 2 and 3 block
                // under the road start/end heading.
                CellRangeAddress mCellRangeAddress15 = new CellRangeAddress(cur_row, cur_row + 1, 2, 2);
                _sheet.AddMergedRegion(mCellRangeAddress15);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress15, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(3).SetCellValue("止点");
                CellRangeAddress mCellRangeAddress16 = new CellRangeAddress(cur_row, cur_row + 1, 3, 3);
                _sheet.AddMergedRegion(mCellRangeAddress16);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress16, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(6).SetCellValue("圆管");
                CellRangeAddress mCellRangeAddress17 = new CellRangeAddress(cur_row, cur_row, 6, 9);
                _sheet.AddMergedRegion(mCellRangeAddress17);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress17, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                _sheet.GetRow(cur_row).GetCell(10).SetCellValue("方沟");
                CellRangeAddress mCellRangeAddress18 = new CellRangeAddress(cur_row, cur_row , 10 , 13 );
                _sheet.AddMergedRegion(mCellRangeAddress18);
                _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress18, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                cur_row++;
                _sheet.CreateRow(cur_row);//标题
                for (int i = 0; i <= 20; i++)
                {
                    _sheet.GetRow(cur_row).CreateCell(i).CellStyle = mCellStyle;
                }
                // Row 4 holds four size bands (below 600, 600 to 1000, 1000 to 1500, and 1500 or
                // more), repeated for round pipe in columns 6 to 9 and box culvert in 10 to 13.
                // Detail fields 圆管1 to 圆管4 and 方沟1 to 方沟4 are written to these columns in the same
                // order.
                _sheet.GetRow(cur_row).GetCell(6).SetCellValue("<600");
                _sheet.GetRow(cur_row).GetCell(7).SetCellValue("600-1000");
                _sheet.GetRow(cur_row).GetCell(8).SetCellValue("1000-1500");
                _sheet.GetRow(cur_row).GetCell(9).SetCellValue(">=1500");
                _sheet.GetRow(cur_row).GetCell(10).SetCellValue("<600");
                _sheet.GetRow(cur_row).GetCell(11).SetCellValue("600-1000");
                _sheet.GetRow(cur_row).GetCell(12).SetCellValue("1000-1500");
                _sheet.GetRow(cur_row).GetCell(13).SetCellValue(">=1500");
                _sheet.GetRow(cur_row).GetCell(16).SetCellValue("");
                _sheet.GetRow(cur_row).GetCell(17).SetCellValue("");
                // After this increment cur_row is 5, the first data row.
                cur_row++;
                
                // Each record opens a block at cur_row. Its fixed columns are merged over three
                // rows, while the detail loop below advances cur_row once per detail entry.
                for (int i = 0; i < info.Count; i++)
                {
                    // The sequence number is 1-based, so the third record shows 3.
                    string dbh = (i + 1).ToString();
                    PipeStatisticsInfo pipe = info[i];


                    _sheet.CreateRow(cur_row);
                    for (int l = 0; l <= 20; l++)
                    {
                        // Data cells use the 10-point body style rather than the bold header
                        // style.
                        _sheet.GetRow(cur_row).CreateCell(l).CellStyle = cellStyle;
                    }
                    _sheet.GetRow(cur_row).GetCell(0).SetCellValue(dbh);
                    // Columns 0 to 4 and 15 to 17 are merged from cur_row to cur_row + 2, a fixed
                    // three rows however many detail entries the record has. Blocks line up when
                    // each record has exactly three entries: for example, two records fill rows 5
                    // to 7 and 8 to 10.
                    CellRangeAddress mCellRangeAddress19 = new CellRangeAddress(cur_row, cur_row + 2, 0, 0);
                    _sheet.AddMergedRegion(mCellRangeAddress19);
                    _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress19, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                    _sheet.GetRow(cur_row).GetCell(1).SetCellValue(pipe.道路名称);
                    CellRangeAddress mCellRangeAddress20 = new CellRangeAddress(cur_row, cur_row + 2, 1, 1);
                    _sheet.AddMergedRegion(mCellRangeAddress20);
                    _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress20, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                    _sheet.GetRow(cur_row).GetCell(2).SetCellValue(pipe.起点);
                    CellRangeAddress mCellRangeAddress21 = new CellRangeAddress(cur_row, cur_row + 2, 2, 2);
                    _sheet.AddMergedRegion(mCellRangeAddress21);
                    _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress21, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                    _sheet.GetRow(cur_row).GetCell(3).SetCellValue(pipe.止点);
                    CellRangeAddress mCellRangeAddress22 = new CellRangeAddress(cur_row, cur_row + 2, 3, 3);
                    _sheet.AddMergedRegion(mCellRangeAddress22);
                    _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress22, BorderStyle.Thin, (short)(HSSFColor.Black.Index));
                    _sheet.GetRow(cur_row).GetCell(4).SetCellValue(pipe.道路长度);
                    CellRangeAddress mCellRangeAddress23 = new CellRangeAddress(cur_row, cur_row + 2, 4, 4);
                    _sheet.AddMergedRegion(mCellRangeAddress23);
                    _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress23, BorderStyle.Thin, (short)(HSSFColor.Black.Index));


                    _sheet.GetRow(cur_row).GetCell(15).SetCellValue(pipe.总计);
                    CellRangeAddress mCellRangeAddress24 = new CellRangeAddress(cur_row, cur_row + 2, 15, 15);
                    _sheet.AddMergedRegion(mCellRangeAddress24);
                    _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress24, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                    _sheet.GetRow(cur_row).GetCell(16).SetCellValue(pipe.检查井);
                    CellRangeAddress mCellRangeAddress25 = new CellRangeAddress(cur_row, cur_row + 2, 16, 16);
                    _sheet.AddMergedRegion(mCellRangeAddress25);
                    _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress25, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                    _sheet.GetRow(cur_row).GetCell(17).SetCellValue(pipe.进水井);
                    CellRangeAddress mCellRangeAddress26 = new CellRangeAddress(cur_row, cur_row + 2, 17, 17);
                    _sheet.AddMergedRegion(mCellRangeAddress26);
                    _sheet.SetEnclosedBorderOfRegion(mCellRangeAddress26, BorderStyle.Thin, (short)(HSSFColor.Black.Index));

                    // Material, construction year and remark are written as empty text for every
                    // record.
                    _sheet.GetRow(cur_row).GetCell(18).SetCellValue("");
                    _sheet.GetRow(cur_row).GetCell(19).SetCellValue("");
                    _sheet.GetRow(cur_row).GetCell(20).SetCellValue("");



                    // Each detail entry fills columns 5 to 14 of one row and cur_row increments
                    // after it, so the next record starts right after the last detail row of this
                    // one.
                    for (int j = 0; j < pipe.道路信息.Count; j++)
                    {
                        pipeDetail deatail = pipe.道路信息[j];
                        // The first entry reuses the row already created for the record's fixed
                        // columns. Later entries first create a new row with 21 body-styled cells
                        // so that GetCell finds them.
                        if (j == 0)
                        {
                            _sheet.GetRow(cur_row).GetCell(5).SetCellValue(deatail.排水性质);
                        }
                        if (j != 0)
                        {
                            _sheet.CreateRow(cur_row);
                            for (int L = 0; L <= 20; L++)
                            {
                                _sheet.GetRow(cur_row).CreateCell(L).CellStyle = cellStyle;
                            }
                            _sheet.GetRow(cur_row).GetCell(5).SetCellValue(deatail.排水性质);
                        }

                        // Round pipe sizes go in columns 6 to 9 and box culvert sizes in 10 to 13,
                        // matching the size-band labels of header row 4.
                        _sheet.GetRow(cur_row).GetCell(6).SetCellValue(deatail.圆管1);
                        _sheet.GetRow(cur_row).GetCell(7).SetCellValue(deatail.圆管2);
                        _sheet.GetRow(cur_row).GetCell(8).SetCellValue(deatail.圆管3);
                        _sheet.GetRow(cur_row).GetCell(9).SetCellValue(deatail.圆管4);

                        _sheet.GetRow(cur_row).GetCell(10).SetCellValue(deatail.方沟1);
                        _sheet.GetRow(cur_row).GetCell(11).SetCellValue(deatail.方沟2);
                        _sheet.GetRow(cur_row).GetCell(12).SetCellValue(deatail.方沟3);
                        _sheet.GetRow(cur_row).GetCell(13).SetCellValue(deatail.方沟4);


                        // Column 14 takes the detail's own subtotal; the record-level total in
                        // column 15 comes from pipe.总计 and is not computed in this method.
                        _sheet.GetRow(cur_row).GetCell(14).SetCellValue(deatail.小计);

                        cur_row++;

                    }


                }
                // FileMode.Create replaces any existing file at this path, although the GUID
                // folder makes the path new for each call.
                FileStream file = new FileStream(saveFilePath, System.IO.FileMode.Create);

                book.Write(file);
                // The stream is closed before the path is recorded, so a returned path names a
                // file that has been fully written and released.
                file.Close();

                // The entry added is the relative download path, not the physical save path.
                fileNames.Add(fileDownLoadPath);
            }
            catch (System.Exception er)
            {
                // Any exception while building or saving the workbook sets 13002 and the exception
                // message; fileNames is still empty then, because the Add is the last step of the
                // try block.
                statusCode = "13002";
                errMsg = er.Message;

            }
            return fileNames;
        }
    }
}
