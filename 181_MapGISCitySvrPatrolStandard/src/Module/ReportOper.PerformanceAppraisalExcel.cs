/*
 * Builds a performance appraisal spreadsheet in the legacy .xls format for a date range and
 * station, saves it under a new GUID folder, and returns the download path relative to the
 * application root. GetPerformanceAppraisalReportFromUrl gets its records from
 * GetPerformanceAppraisalReport and returns early with status 0001 when there are none. Otherwise
 * it builds cell styles, a three-row header (title, grouped task names, per-column units) and one
 * body row per record across columns 0 to 27, then writes the workbook with a FileStream. Status
 * code and error text reach the caller through out parameters, and any failure inside the export
 * block sets 13002.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data.SqlClient;


using ICSharpCode.SharpZipLib.Zip;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 获取绩效考核报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetPerformanceAppraisalReportFromUrl(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            // 0000 means success and is only overwritten by the empty-result branch or the catch
            // block, so callers should check statusCode before using the list.
            statusCode = "0000";
            errMsg = "";
            List<string> retUrlList = new List<string>();
            // Runs outside the try block, so an exception from the query, or from creating the
            // directory below, reaches the caller rather than becoming status 13002.
            List<Entity.PerformanceAppraisal> doc = GetPerformanceAppraisalReport(dateFrom, dateTo, station).getMe;
            if (doc.Count == 0)
            {
                // An empty result still returns an empty list rather than null, and no folder or
                // file is created.
                statusCode = "0001";
                return retUrlList;
            }

            string exportExcelOutDir = "";
            string newGuid = System.Guid.NewGuid().ToString();
            // This relative path serves both as the folder suffix on disk and as the prefix of the
            // returned URL, so both share the same GUID segment and each call gets its own folder.
            string guid = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + newGuid;
            // The output root is found through two GetParent calls starting from the application
            // base directory, so the export folder sits outside the folder that holds the running
            // binaries.
            exportExcelOutDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + guid;
            if (!Directory.Exists(exportExcelOutDir))
            {
                // CreateDirectory also creates any missing BufFile, OutFiles and DownLoadFiles
                // levels of the path.
                Directory.CreateDirectory(exportExcelOutDir);
            }
            //1文件存储临时查询路径
            string exportFile = exportExcelOutDir + "\\绩效统计报表.xls";
            // The returned URL is the same path without R, for example
            // \BufFile\OutFiles\DownLoadFiles\ExportExcel\<guid>\绩效统计报表.xls, and it is only added
            // to the list once the write succeeds.
            string dowloadURL = guid + "\\绩效统计报表.xls";
            string urlStr = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";

            try
            {
                // Everything from creating the workbook to writing the file runs inside this try,
                // so a failure in styling, filling cells or saving leaves retUrlList empty and
                // reports 13002.
                HSSFWorkbook workbook = new HSSFWorkbook();
                // The document and summary property sets only fill in the file metadata (company,
                // author, creation time) and do not affect the sheet contents.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;
                HSSFSheet worksheet = workbook.CreateSheet("Sheet1") as HSSFSheet;
                #region style初始化
                // Title style: bold 12-point 宋体, centered both ways, with text wrapping. It is
                // used for the merged title cell and is the base that the header and left-aligned
                // styles are cloned from.
                HSSFCellStyle titleCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont titleFont = workbook.CreateFont() as HSSFFont;
                // The bold enum value is converted to short because the Boldweight property takes
                // a short.
                titleFont.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                titleFont.FontName = "宋体";
                titleFont.FontHeightInPoints = 12;
                titleCellStyle.Alignment = HorizontalAlignment.Center;
                titleCellStyle.VerticalAlignment = VerticalAlignment.Center;
                titleCellStyle.WrapText = true;
                titleCellStyle.SetFont(titleFont);
                // These three variables hold references to the same style object, not copies, so
                // anything set through any of them changes titleCellStyle itself.
                HSSFCellStyle timeTitleCellStyle = titleCellStyle;
                HSSFCellStyle finalTitleCellStyle = titleCellStyle;
                HSSFCellStyle lastTitleCellStyle = titleCellStyle;
                // The chained assignment sets all four borders to thin on the single title style,
                // including BorderRight, which is set through the lastTitleCellStyle alias.
                titleCellStyle.BorderLeft = titleCellStyle.BorderBottom = lastTitleCellStyle.BorderRight = titleCellStyle.BorderTop = BorderStyle.Thin;

                HSSFCellStyle thCenterCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                // CloneStyleFrom runs after the borders were set, so this style gets the thin
                // borders and the bold font, and only its horizontal alignment is changed to left.
                thCenterCellStyle.CloneStyleFrom(titleCellStyle);
                thCenterCellStyle.Alignment = HorizontalAlignment.Left;


                // Header style used for every cell in rows 1 and 2. It is cloned from the title
                // style, so it keeps the bold font, centering, wrapping and thin borders, and adds
                // a LeastDots pattern fill.
                HSSFCellStyle tbTitleCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                tbTitleCellStyle.CloneStyleFrom(titleCellStyle);
                tbTitleCellStyle.FillForegroundColor = (short)22;
                tbTitleCellStyle.FillPattern = FillPattern.LeastDots;
                tbTitleCellStyle.FillBackgroundColor = (short)22;


                HSSFCellStyle thTitleCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                // Cloned from the header style, so it starts with its fill. The three variables
                // that follow are aliases of this one object, not copies.
                thTitleCellStyle.CloneStyleFrom(tbTitleCellStyle);
                HSSFCellStyle evTitleCellStyle = thTitleCellStyle;
                HSSFCellStyle secTitleCellStyle = thTitleCellStyle;
                HSSFCellStyle fourTitleCellStyle = thTitleCellStyle;
                // Removes all four borders from the cloned style only. The clone is a separate
                // object, so tbTitleCellStyle keeps its thin borders.
                thTitleCellStyle.BorderLeft = thTitleCellStyle.BorderBottom = fourTitleCellStyle.BorderRight = thTitleCellStyle.BorderTop = BorderStyle.None;


                // Body base style: 10-point 宋体, centered, wrapped, with thin borders. It serves as
                // the clone source for the style that body cells actually use.
                HSSFCellStyle bodyCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont bodyFont = workbook.CreateFont() as HSSFFont;
                bodyFont.FontName = "宋体";
                bodyFont.FontHeightInPoints = 10;
                // Like the other alias groups, these names all point to bodyCellStyle, so the
                // border assignment below sets the borders on that one object.
                HSSFCellStyle oneTitleCellStyle = bodyCellStyle;
                HSSFCellStyle fiveTitleCellStyle = bodyCellStyle;
                HSSFCellStyle eightTitleCellStyle = bodyCellStyle;
                bodyCellStyle.BorderLeft = bodyCellStyle.BorderBottom = eightTitleCellStyle.BorderRight = bodyCellStyle.BorderTop = BorderStyle.Thin;
                bodyCellStyle.WrapText = true;
                bodyCellStyle.Alignment = HorizontalAlignment.Center;
                bodyCellStyle.VerticalAlignment = VerticalAlignment.Center;
                bodyCellStyle.SetFont(bodyFont);

                // This is the style applied to every body cell. It is a clone of bodyCellStyle, so
                // it keeps the 10-point font, centering and wrapping, but the line below removes
                // its borders.
                HSSFCellStyle bodyLeftCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                bodyLeftCellStyle.CloneStyleFrom(bodyCellStyle);
                HSSFCellStyle sixCellStyle = bodyLeftCellStyle;
                HSSFCellStyle sevTitleCellStyle = bodyLeftCellStyle;
                HSSFCellStyle nineTitleCellStyle = bodyLeftCellStyle;
                bodyLeftCellStyle.BorderLeft = bodyLeftCellStyle.BorderBottom = nineTitleCellStyle.BorderRight = bodyLeftCellStyle.BorderTop = BorderStyle.None;
                #endregion
                #region 报表标题行
                int rowIndex = 0;
                //第一行格式调整
                worksheet.CreateRow(0).CreateCell(0).CellStyle = titleCellStyle;
                worksheet.GetRow(0).GetCell(0).SetCellValue("绩效统计报表");
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 27));
                // rowIndex keeps track of the next free sheet row: 1 for the group headers, 2 for
                // the unit row, and 3 for the first record.
                rowIndex++;

                worksheet.CreateRow(rowIndex).CreateCell(0).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(0).SetCellValue("序号");
                // 序号 and 姓名 are merged vertically over rows 1 and 2, which is why the unit row
                // below leaves columns 0 and 1 empty.
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + 1, 0, 0));

                worksheet.GetRow(rowIndex).CreateCell(1).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(1).SetCellValue("姓名");
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + 1, 1, 1));

                worksheet.GetRow(rowIndex).CreateCell(2).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(2).SetCellValue("第三方施工管控");

                worksheet.GetRow(rowIndex).CreateCell(3).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(3).SetCellValue("第三方施工监护");

                worksheet.GetRow(rowIndex).CreateCell(4).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(4).SetCellValue("值守临时供气点");

                worksheet.GetRow(rowIndex).CreateCell(5).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(5).SetCellValue("巡线");
                // Group headers that span several unit columns are merged horizontally within row
                // 1 only. 巡线 covers 5 to 6, 工商户安检 7 to 8, 工商户抄表 9 to 10, 表具检定 11 to 13, 阀门养护 14 to
                // 15, and 调压器养护 16 to 17. Only the top-left cell of each merge is created and
                // given a value.
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 5, 6));

                worksheet.GetRow(rowIndex).CreateCell(7).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(7).SetCellValue("工商户安检");
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 7, 8));

                worksheet.GetRow(rowIndex).CreateCell(9).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(9).SetCellValue("工商户抄表");
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 9, 10));

                worksheet.GetRow(rowIndex).CreateCell(11).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(11).SetCellValue("表具检定");
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 11, 13));

                worksheet.GetRow(rowIndex).CreateCell(14).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(14).SetCellValue("阀门养护");
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 14, 15));

                worksheet.GetRow(rowIndex).CreateCell(16).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(16).SetCellValue("调压器养护");
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 16, 17));

                worksheet.GetRow(rowIndex).CreateCell(18).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(18).SetCellValue("碰接置换");

                worksheet.GetRow(rowIndex).CreateCell(19).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(19).SetCellValue("工商户点火");

                worksheet.GetRow(rowIndex).CreateCell(20).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(20).SetCellValue("故障维修");

                worksheet.GetRow(rowIndex).CreateCell(21).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(21).SetCellValue("小型拆改移");

                worksheet.GetRow(rowIndex).CreateCell(22).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(22).SetCellValue("临时任务");

                worksheet.GetRow(rowIndex).CreateCell(23).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(23).SetCellValue("隐患处理");

                worksheet.GetRow(rowIndex).CreateCell(24).CellStyle = tbTitleCellStyle;
                worksheet.GetRow(rowIndex).GetCell(24).SetCellValue("事件上报");
                // 事件上报 spans columns 24 to 27, which match the four event-type counts written last
                // in each body row. A change to this span must stay in step with the unit array
                // and the body columns.
                worksheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 24, 27));



                rowIndex++;

                // The array index equals the sheet column, so entry i labels column i. Entries 0
                // and 1 are placeholders for the vertically merged 序号 and 姓名 cells, and the length
                // of 28 matches columns 0 to 27.
                string[] detailTitleIndex = new string[]{"","","次",
                                                         "小时",
                                                         "小时",
                                                         "覆盖管线长度(公里)",
                                                         "覆盖率",
                                                         "完成数",
                                                         "完成率",
                                                         "完成数",
                                                         "完成率",
                                                         "拆表次",
                                                         "装表次",
                                                         "检定次",
                                                         "完成数",
                                                         "完成率",
                                                         "完成数",
                                                         "完成率",
                                                         "次",
                                                         "次",
                                                         "次",
                                                         "次",
                                                         "次",
                                                         "次",
                                                         "隐患上报",
                                                         "故障上报",
                                                         "第三方上报",
                                                         "其他上报"
                                                         };

                worksheet.CreateRow(rowIndex);
                // The loop starts at 2 because columns 0 and 1 of this row are covered by the
                // merges from row 1, so it creates exactly the cells 2 to 27.
                for (int i = 2; i < detailTitleIndex.Length; i++)
                {
                    worksheet.GetRow(rowIndex).CreateCell(i).CellStyle = tbTitleCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(i).SetCellValue(detailTitleIndex[i]);

                }

                rowIndex++;
                #endregion
                #region 报表主体行
                //报表主体行
                for (int i = 0; i < doc.Count; i++)
                {
                    // The row number is written as a string, so the cell holds text ("1", "2", and
                    // so on) rather than a numeric value.
                    string newIndex = (i+1).ToString();

                    Entity.PerformanceAppraisal docList = doc[i];
                    // CreateRow starts a fresh row for each record. Because body rows begin at
                    // rowIndex 3, record i goes to sheet row i + 3.
                    worksheet.CreateRow(rowIndex).CreateCell(0).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(0).SetCellValue(newIndex);

                    worksheet.GetRow(rowIndex).CreateCell(1).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(1).SetCellValue(docList.UserName);


                    worksheet.GetRow(rowIndex).CreateCell(2).CellStyle = bodyLeftCellStyle;
                    // The body columns follow the header layout exactly: 2 to 4 single-value
                    // tasks, 5 to 17 the paired or tripled groups, 18 to 23 per-task counts, and
                    // 24 to 27 event reports. Any change to the column order must also move the
                    // matching header cells and merges.
                    worksheet.GetRow(rowIndex).GetCell(2).SetCellValue(docList.ThirdPartyGKNum);

                    worksheet.GetRow(rowIndex).CreateCell(3).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(3).SetCellValue(docList.ThirdPartyGKTime);

                    worksheet.GetRow(rowIndex).CreateCell(4).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(4).SetCellValue(docList.ZSTempAirSupplyTime);

                    worksheet.GetRow(rowIndex).CreateCell(5).CellStyle = bodyLeftCellStyle;
                    // Columns 5 and 6 hold the two values shown under 巡线: the covered pipeline
                    // length in kilometres and its coverage rate, matching the unit labels at
                    // array indexes 5 and 6.
                    worksheet.GetRow(rowIndex).GetCell(5).SetCellValue(docList.CoverLineLength);

                    worksheet.GetRow(rowIndex).CreateCell(6).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(6).SetCellValue(docList.CoverLineRate);

                    worksheet.GetRow(rowIndex).CreateCell(7).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(7).SetCellValue(docList.GSHSecurityCheckFinishNum);

                    worksheet.GetRow(rowIndex).CreateCell(8).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(8).SetCellValue(docList.GSHSecurityCheckFinishRate);

                    worksheet.GetRow(rowIndex).CreateCell(9).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(9).SetCellValue(docList.GSHMeterReadFinishNum);

                    worksheet.GetRow(rowIndex).CreateCell(10).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(10).SetCellValue(docList.GSHMeterReadFinishRate);

                    worksheet.GetRow(rowIndex).CreateCell(11).CellStyle = bodyLeftCellStyle;
                    // The three meter-inspection counts fill columns 11 to 13 under the 表具检定
                    // merge, in the order of their unit labels: meters removed, meters installed,
                    // and inspections.
                    worksheet.GetRow(rowIndex).GetCell(11).SetCellValue(docList.BJSecurityCheckDownNum);

                    worksheet.GetRow(rowIndex).CreateCell(12).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(12).SetCellValue(docList.BJSecurityCheckOnNum);

                    worksheet.GetRow(rowIndex).CreateCell(13).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(13).SetCellValue(docList.BJSecurityCheckNum);

                    worksheet.GetRow(rowIndex).CreateCell(14).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(14).SetCellValue(docList.ValveMaintenanceFinishNum);

                    worksheet.GetRow(rowIndex).CreateCell(15).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(15).SetCellValue(docList.ValveMaintenanceFinishRate);

                    worksheet.GetRow(rowIndex).CreateCell(16).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(16).SetCellValue(docList.TYQMaintenanceFinishNum);

                    worksheet.GetRow(rowIndex).CreateCell(17).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(17).SetCellValue(docList.TYQMaintenanceFinishRate);

                    worksheet.GetRow(rowIndex).CreateCell(18).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(18).SetCellValue(docList.CollisionReplaceNum);

                    worksheet.GetRow(rowIndex).CreateCell(19).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(19).SetCellValue(docList.GSHIgniteNum);

                    worksheet.GetRow(rowIndex).CreateCell(20).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(20).SetCellValue(docList.BreakdownMaintenceNum);

                    worksheet.GetRow(rowIndex).CreateCell(21).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(21).SetCellValue(docList.SmallSizeCGYNum);

                    worksheet.GetRow(rowIndex).CreateCell(22).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(22).SetCellValue(docList.TempTaskNum);

                    worksheet.GetRow(rowIndex).CreateCell(23).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(23).SetCellValue(docList.HiddenDangerNum);

                    worksheet.GetRow(rowIndex).CreateCell(24).CellStyle = bodyLeftCellStyle;
                    // Columns 24 to 27 split event reports into hidden danger, breakdown, third
                    // party and other, in the same order as the unit labels under 事件上报.
                    worksheet.GetRow(rowIndex).GetCell(24).SetCellValue(docList.EventReportHidderDangerNum);

                    worksheet.GetRow(rowIndex).CreateCell(25).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(25).SetCellValue(docList.EventReportBreakdownNum);

                    worksheet.GetRow(rowIndex).CreateCell(26).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(26).SetCellValue(docList.EventReportThirdPartyNum);

                    worksheet.GetRow(rowIndex).CreateCell(27).CellStyle = bodyLeftCellStyle;
                    worksheet.GetRow(rowIndex).GetCell(27).SetCellValue(docList.EventReportOtherNum);

                    // Advances one row per record, so after the loop rowIndex equals 3 plus the
                    // number of records.
                    rowIndex++;
                }

                // FileMode.Create creates the file or truncates an existing one. The workbook is
                // serialized in full by Write before the stream is closed.
                FileStream reader = new FileStream(exportFile, FileMode.Create);
                workbook.Write(reader);
                reader.Close();
                #endregion
                // The URL is added only after the write above has finished, so a non-empty list
                // means the file exists on disk.
                retUrlList.Add(dowloadURL);
            }
            catch (Exception ex)
            {

                // Any exception in the export block is turned into status 13002 with the exception
                // message, and the method still returns normally with an empty list.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return retUrlList;
        }
    }
}
