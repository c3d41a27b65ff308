/*
 * Builds a legacy .xls report of per-date operation statistics with NPOI and returns where it was
 * saved. GetOperationManagementPlatformDataStatisticsFromUrl gets a list of
 * OperationManagementPlatformDataStatisticsInfo for the date range from
 * GetOperationManagementPlatformDataStatisticsInfo. If that list is empty it stops with status
 * "0001"; otherwise it creates a fresh GUID-named folder below a directory reached by two
 * GetParent steps from the application base directory. It then lays out one sheet: a title row,
 * three header rows that group columns 0 through 80 into business categories and their
 * sub-columns, and one data row per list entry in list order. The workbook is written to disk and
 * its relative path becomes the only element of the returned list, while an exception during the
 * export becomes status "13002" with the message in errMsg.
 */
using System;
using System.Collections.Generic;

using System.Data.Common;
using System.Data.SqlClient;
using System.IO;

using NPOI.HSSF.Util;

using Peldavia.MapgisK9.GisSever.Client;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 报表管理接口
    /// </summary>
    partial class ReportOper
    {
        /// <summary>
        /// Both out parameters are assigned before any work is done, so a caller can read them on
        /// every exit path. dateFrom and dateTo are plain strings and are forwarded as given, with
        /// no parsing or range check in this method.
        /// </summary>
        public List<string> GetOperationManagementPlatformDataStatisticsFromUrl(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // statusCode is overwritten only on the empty-list path and the exception path, so a
            // caller that sees "0000" has also received one path in the list.
            statusCode = "0000";
            errMsg = "";

            // This same list is returned on every exit. It is empty on the "0001" and "13002"
            // paths and holds exactly one entry on success.
            List<string> returnPath = new List<string>();

            // The result is read only for its getMe member, which supplies the rows of the report.
            var result = GetOperationManagementPlatformDataStatisticsInfo(dateFrom, dateTo);
            List<OperationManagementPlatformDataStatisticsInfo> operationManagementPlatformDataStatisticsInfoList = result.getMe;
            // This check runs before the try block, so an exception from the fetch or from a null
            // getMe reaches the caller directly instead of becoming a status code. An empty list
            // returns at once, and no folder or file is created.
            if (operationManagementPlatformDataStatisticsInfoList.Count == 0)
            {
                // errMsg stays empty on this path, which is how a caller can tell "no data" apart
                // from the exception path that fills errMsg.
                statusCode = "0001";
                return returnPath;
            }

            string fileDir = "";
            // A new GUID on each call gives every export its own folder. Two exports running at
            // once, or one after another, therefore never write the same file, even though the
            // file name is fixed.
            string guid = System.Guid.NewGuid().ToString();
            // The relative path uses backslashes and begins with one. That leading separator is
            // what lets it be joined to a root by plain string concatenation, both for the server
            // path below and for the relative path that is returned.
            string relativePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + guid;
            // GetParent is applied twice to AppDomain.CurrentDomain.BaseDirectory, and the
            // relative path is appended as a string. No Path.Combine is needed because
            // relativePath already carries the leading separator.
            fileDir = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + relativePath;

            // CreateDirectory also creates any missing parent folders, such as BufFile or
            // ExportExcel, on first use. This runs outside the try, so an IO or permission error
            // here propagates to the caller rather than producing "13002".
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }

            // serverFilePath and relativeFilePath repeat the same file name. Changing it in only
            // one of them would return a path to a file that was never written.
            string serverFilePath = fileDir + @"\运营管理平台业务数据统计报表.xls";

            string relativeFilePath = relativePath + @"\运营管理平台业务数据统计报表.xls";

            // Only building and writing the workbook are guarded. Errors from fetching data or
            // creating the folder, above, are not converted into status "13002".
            try
            {
                #region 填充Excel

                #region 创建Excel文件
                // HSSFWorkbook writes the binary .xls format that matches the file extension. That
                // format allows 256 columns and 65536 rows per sheet, so the 81 columns fit, and
                // after the four header rows at most 65532 entries can each get a row.
                NPOI.HSSF.UserModel.HSSFWorkbook wk = new NPOI.HSSF.UserModel.HSSFWorkbook();
                // The document and summary property sets fill the file metadata that spreadsheet
                // programs show under file properties. They do not affect any cell.
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "Example Software";
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "Example Software";
                si.LastAuthor = "Example Software";
                // The creation time is the server's local time at the moment of export, not any
                // date from the report range.
                si.CreateDateTime = DateTime.Now;
                wk.DocumentSummaryInformation = dsi;
                wk.SummaryInformation = si;
                #endregion

                #region 
                // Every row goes onto this single sheet; the report is never split across sheets,
                // whatever the length of the list.
                NPOI.HSSF.UserModel.HSSFSheet sheet = wk.CreateSheet("Sheet1") as NPOI.HSSF.UserModel.HSSFSheet;

                #region 标题栏
                #region 图纸名称
                // Styles and fonts are created once on the workbook and then shared by reference
                // by many cells. Creating one per cell would add a style record per cell, and .xls
                // files allow only about 4000 of them.
                NPOI.HSSF.UserModel.HSSFCellStyle headStyle = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                NPOI.HSSF.UserModel.HSSFFont headFont = wk.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                headFont.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                headFont.FontName = "宋体";
                headFont.FontHeightInPoints = 12;
                headStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                headStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                headStyle.WrapText = true;
                headStyle.SetFont(headFont);
                headStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                // headStyle gets a thin border on all four sides. As a cell style it is used only
                // for the title cell, and it is also the base from which the grey header style is
                // cloned.
                headStyle.BorderBottom = headStyle.BorderRight = headStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                #endregion

                #region 标题样式前五行
                NPOI.HSSF.UserModel.HSSFCellStyle dataStyle1 = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                dataStyle1.CloneStyleFrom(headStyle);
                dataStyle1.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;

                // dataStyle2 is used for every header cell in rows 1 to 3. It copies headStyle's
                // bold 12-point centred font, wrapping and borders, then adds a grey fill.
                NPOI.HSSF.UserModel.HSSFCellStyle dataStyle2 = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                dataStyle2.CloneStyleFrom(headStyle);
                // With a pattern fill such as LeastDots, the foreground colour draws the dots and
                // the background colour shows behind them. Setting both to 25% grey makes the fill
                // look uniformly grey.
                dataStyle2.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                dataStyle2.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                dataStyle2.FillBackgroundColor = HSSFColor.Grey25Percent.Index;
                #endregion

                #region 标题样式中间
                NPOI.HSSF.UserModel.HSSFCellStyle dataStyle3 = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                dataStyle3.CloneStyleFrom(dataStyle2);
                dataStyle3.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                dataStyle3.BorderBottom = dataStyle3.BorderRight = dataStyle3.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                #endregion

                #region 标题样式后三行
                // dataStyle4 is built from scratch rather than cloned, so it carries only what is
                // set here: a non-bold 10-point font, thin borders, wrapping and centring.
                NPOI.HSSF.UserModel.HSSFCellStyle dataStyle4 = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                NPOI.HSSF.UserModel.HSSFFont dataFont4 = wk.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                dataFont4.FontName = "宋体";
                dataFont4.FontHeightInPoints = 10;
                dataStyle4.BorderLeft = dataStyle4.BorderBottom = dataStyle4.BorderRight = dataStyle4.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                dataStyle4.WrapText = true;
                dataStyle4.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                dataStyle4.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                dataStyle4.SetFont(dataFont4);
                #endregion

                #region 标题样式内容
                // contentStyle is applied to every data cell. It is dataStyle4 with all four
                // borders set to None, so data cells keep the 10-point centred, wrapped text but
                // show no borders.
                NPOI.HSSF.UserModel.HSSFCellStyle contentStyle = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                contentStyle.CloneStyleFrom(dataStyle4);

                contentStyle.BorderLeft = contentStyle.BorderBottom = contentStyle.BorderRight = contentStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                #endregion
                #endregion

                #region 内容
                #region 标头
                //标头用 0行 1行 2行 前几个非空列
                int excelRowIndex = 0;
                // Only cell 0 of the title row is created and given a value. The merge below
                // stretches it across the full width of the table.
                sheet.CreateRow(excelRowIndex).CreateCell(0).CellStyle = (headStyle);
                sheet.GetRow(excelRowIndex).GetCell(0).SetCellValue("运营管理平台业务数据统计报表");
                // The range (0, 0, 0, 80) covers row 0, columns 0 through 80. That is 81 columns,
                // the same width as the data rows, so the last column here must grow if columns
                // are added at the end.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 80));//合并单元格
                excelRowIndex = excelRowIndex + 1;

                // Row 1 is created fresh and gets two labelled cells: the date label in column 0
                // and the business-name label in column 1.
                sheet.CreateRow(excelRowIndex).CreateCell(0).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(0).SetCellValue("日期");
                // The date label is merged from row 1 down to row 3 (excelRowIndex + 2). For that
                // reason rows 2 and 3 never create a cell in column 0.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex + 2, 0, 0));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(1).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(1).SetCellValue("业务名称");
                // The business-name label spans columns 1 to 80, above all the category groups
                // that row 2 places beneath it.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 1, 80));//合并单元格
                excelRowIndex = excelRowIndex + 1;

                // Row 2 holds one label per category, each merged across the columns its
                // sub-headers take in row 3. Every group starts one column after the previous one
                // ends, so the 19 ranges cover columns 1 to 80 with no gap or overlap.
                sheet.CreateRow(excelRowIndex).CreateCell(1).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(1).SetCellValue("管网巡视");
                // This group spans columns 1 to 3, three columns, matching the three sub-headers
                // that row 3 writes at columns 1, 2 and 3.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 1, 3));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(4).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(4).SetCellValue("第三方施工管控");
                // Groups of four columns, such as 4 to 7 here, hold a total, pending, in-progress
                // and processed set of order counts.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 4, 7));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(8).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(8).SetCellValue("第三方施工确认");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 8, 11));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(12).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(12).SetCellValue("调压设备养护");
                // Five-column groups, such as 12 to 16 here, put a ledger total and a task total
                // before three task-state counts. A group's span must equal the number of
                // sub-headers written under it in row 3.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 12, 16));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(17).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(17).SetCellValue("阀门养护");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 17, 21));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(22).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(22).SetCellValue("工商户安检");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 22, 26));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(27).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(27).SetCellValue("工商户表具检定");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 27, 31));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(32).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(32).SetCellValue("故障上报");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 32, 35));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(36).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(36).SetCellValue("工商户置换");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 36, 39));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(40).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(40).SetCellValue("碰接申请");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 40, 43));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(44).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(44).SetCellValue("险情上报");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 44, 47));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(48).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(48).SetCellValue("隐患上报");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 48, 51));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(52).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(52).SetCellValue("小型拆改移");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 52, 55));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(56).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(56).SetCellValue("其他上报");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 56, 59));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(60).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(60).SetCellValue("场站设备");
                // This is the only two-column group, 60 to 61. It sits above the station-count and
                // equipment-count sub-headers.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 60, 61));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(62).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(62).SetCellValue("场站故障上报");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 62, 65));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(66).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(66).SetCellValue("场站设备养护");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 66, 70));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(71).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(71).SetCellValue("场站设备检定");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 71, 75));//合并单元格

                sheet.GetRow(excelRowIndex).CreateCell(76).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(76).SetCellValue("阴极保护桩");
                // The last group ends at column 80, the same column where the title and
                // business-name merges end. Moving one of these without the others leaves the
                // header misaligned.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(excelRowIndex, excelRowIndex, 76, 80));//合并单元格

                // excelRowIndex moves from 2 to 3, the row of per-column sub-headers.
                excelRowIndex = excelRowIndex + 1;
                #endregion

                // Row 3 starts at column 1 because column 0 is covered by the date label merged
                // down from row 1. Each cell here sits under its group in row 2 and above the data
                // cell that receives the matching property.
                sheet.CreateRow(excelRowIndex).CreateCell(1).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(1).SetCellValue("人均在线时长");
                sheet.GetRow(excelRowIndex).CreateCell(2).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(2).SetCellValue("人均在线里程");
                sheet.GetRow(excelRowIndex).CreateCell(3).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(3).SetCellValue("累计覆盖管线里程");

                // Columns 4 to 7 and 8 to 11 repeat the same four labels. Only the merged label
                // above them in row 2 tells the two groups apart.
                sheet.GetRow(excelRowIndex).CreateCell(4).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(4).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(5).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(5).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(6).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(6).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(7).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(7).SetCellValue("已处理");

                sheet.GetRow(excelRowIndex).CreateCell(8).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(8).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(9).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(9).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(10).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(10).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(11).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(11).SetCellValue("已处理");

                // The five labels at columns 12 to 16 recur at 17 to 21, 66 to 70 and 71 to 75,
                // while 22 to 26 and 27 to 31 change only the second label.
                sheet.GetRow(excelRowIndex).CreateCell(12).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(12).SetCellValue("台账总数");
                sheet.GetRow(excelRowIndex).CreateCell(13).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(13).SetCellValue("养护任务数");
                sheet.GetRow(excelRowIndex).CreateCell(14).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(14).SetCellValue("待分派");
                sheet.GetRow(excelRowIndex).CreateCell(15).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(15).SetCellValue("已分派");
                sheet.GetRow(excelRowIndex).CreateCell(16).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(16).SetCellValue("已完成");

                sheet.GetRow(excelRowIndex).CreateCell(17).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(17).SetCellValue("台账总数");
                sheet.GetRow(excelRowIndex).CreateCell(18).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(18).SetCellValue("养护任务数");
                sheet.GetRow(excelRowIndex).CreateCell(19).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(19).SetCellValue("待分派");
                sheet.GetRow(excelRowIndex).CreateCell(20).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(20).SetCellValue("已分派");
                sheet.GetRow(excelRowIndex).CreateCell(21).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(21).SetCellValue("已完成");

                sheet.GetRow(excelRowIndex).CreateCell(22).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(22).SetCellValue("台账总数");
                sheet.GetRow(excelRowIndex).CreateCell(23).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(23).SetCellValue("安检任务数");
                sheet.GetRow(excelRowIndex).CreateCell(24).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(24).SetCellValue("待分派");
                sheet.GetRow(excelRowIndex).CreateCell(25).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(25).SetCellValue("已分派");
                sheet.GetRow(excelRowIndex).CreateCell(26).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(26).SetCellValue("已完成");

                sheet.GetRow(excelRowIndex).CreateCell(27).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(27).SetCellValue("台账总数");
                sheet.GetRow(excelRowIndex).CreateCell(28).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(28).SetCellValue("检定任务数");
                sheet.GetRow(excelRowIndex).CreateCell(29).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(29).SetCellValue("待分派");
                sheet.GetRow(excelRowIndex).CreateCell(30).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(30).SetCellValue("已分派");
                sheet.GetRow(excelRowIndex).CreateCell(31).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(31).SetCellValue("已完成");

                sheet.GetRow(excelRowIndex).CreateCell(32).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(32).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(33).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(33).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(34).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(34).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(35).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(35).SetCellValue("已处理");

                sheet.GetRow(excelRowIndex).CreateCell(36).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(36).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(37).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(37).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(38).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(38).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(39).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(39).SetCellValue("已处理");

                sheet.GetRow(excelRowIndex).CreateCell(40).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(40).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(41).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(41).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(42).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(42).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(43).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(43).SetCellValue("已处理");

                sheet.GetRow(excelRowIndex).CreateCell(44).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(44).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(45).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(45).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(46).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(46).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(47).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(47).SetCellValue("已处理");

                sheet.GetRow(excelRowIndex).CreateCell(48).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(48).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(49).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(49).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(50).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(50).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(51).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(51).SetCellValue("已处理");

                sheet.GetRow(excelRowIndex).CreateCell(52).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(52).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(53).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(53).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(54).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(54).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(55).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(55).SetCellValue("已处理");

                sheet.GetRow(excelRowIndex).CreateCell(56).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(56).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(57).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(57).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(58).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(58).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(59).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(59).SetCellValue("已处理");

                // Columns 60 and 61 fill the two-column group with one label each.
                sheet.GetRow(excelRowIndex).CreateCell(60).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(60).SetCellValue("场站数");
                sheet.GetRow(excelRowIndex).CreateCell(61).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(61).SetCellValue("设备数");

                sheet.GetRow(excelRowIndex).CreateCell(62).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(62).SetCellValue("工单总量");
                sheet.GetRow(excelRowIndex).CreateCell(63).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(63).SetCellValue("待处理");
                sheet.GetRow(excelRowIndex).CreateCell(64).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(64).SetCellValue("处理中");
                sheet.GetRow(excelRowIndex).CreateCell(65).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(65).SetCellValue("已处理");

                sheet.GetRow(excelRowIndex).CreateCell(66).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(66).SetCellValue("台账总数");
                sheet.GetRow(excelRowIndex).CreateCell(67).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(67).SetCellValue("养护任务数");
                sheet.GetRow(excelRowIndex).CreateCell(68).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(68).SetCellValue("待分派");
                sheet.GetRow(excelRowIndex).CreateCell(69).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(69).SetCellValue("已分派");
                sheet.GetRow(excelRowIndex).CreateCell(70).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(70).SetCellValue("已完成");

                sheet.GetRow(excelRowIndex).CreateCell(71).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(71).SetCellValue("台账总数");
                sheet.GetRow(excelRowIndex).CreateCell(72).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(72).SetCellValue("养护任务数");
                sheet.GetRow(excelRowIndex).CreateCell(73).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(73).SetCellValue("待分派");
                sheet.GetRow(excelRowIndex).CreateCell(74).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(74).SetCellValue("已分派");
                sheet.GetRow(excelRowIndex).CreateCell(75).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(75).SetCellValue("已完成");

                sheet.GetRow(excelRowIndex).CreateCell(76).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(76).SetCellValue("台账总数");
                sheet.GetRow(excelRowIndex).CreateCell(77).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(77).SetCellValue("养护任务数");
                sheet.GetRow(excelRowIndex).CreateCell(78).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(78).SetCellValue("待分派");
                sheet.GetRow(excelRowIndex).CreateCell(79).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(79).SetCellValue("已分派");
                sheet.GetRow(excelRowIndex).CreateCell(80).CellStyle = dataStyle2;
                sheet.GetRow(excelRowIndex).GetCell(80).SetCellValue("已完成");

                // After the header rows, excelRowIndex is 4, so the first list entry lands on row
                // 4, the fifth row of the sheet.
                excelRowIndex = excelRowIndex + 1;
                #endregion

                #region 内容
                // Entries are written in list order, one row each, with no sorting or grouping by
                // date here. Entry i goes to row 4 + i; for example, the third entry (i = 2) lands
                // on row 6.
                for (int i = 0; i < operationManagementPlatformDataStatisticsInfoList.Count; i++)
                {
                    OperationManagementPlatformDataStatisticsInfo operationManagementPlatformDataStatisticsInfo = operationManagementPlatformDataStatisticsInfoList[i];

                    // Each data row is created new, and its 81 cells are then created one by one
                    // with contentStyle. Column c must hold the value whose sub-header sits at
                    // column c in row 3.
                    sheet.CreateRow(excelRowIndex).CreateCell(0).CellStyle = (contentStyle);
                    // SetCellValue picks its overload from the property's declared type, and that
                    // choice decides whether the cell is stored as text, a number or a date.
                    sheet.GetRow(excelRowIndex).GetCell(0).SetCellValue(operationManagementPlatformDataStatisticsInfo.Date);

                    sheet.GetRow(excelRowIndex).CreateCell(1).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(1).SetCellValue(operationManagementPlatformDataStatisticsInfo.OnlineTime);

                    sheet.GetRow(excelRowIndex).CreateCell(2).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(2).SetCellValue(operationManagementPlatformDataStatisticsInfo.OnlineMileage);

                    sheet.GetRow(excelRowIndex).CreateCell(3).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(3).SetCellValue(operationManagementPlatformDataStatisticsInfo.CoverMileage);

                    sheet.GetRow(excelRowIndex).CreateCell(4).CellStyle = (contentStyle);
                    // Order-count fields with suffix Type1 fill columns 4 to 7 and those with
                    // Type2 fill 8 to 11. The Type3 order fields do not appear until column 32, so
                    // suffixes do not follow column order.
                    sheet.GetRow(excelRowIndex).GetCell(4).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType1);

                    sheet.GetRow(excelRowIndex).CreateCell(5).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(5).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType1);

                    sheet.GetRow(excelRowIndex).CreateCell(6).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(6).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType1);

                    sheet.GetRow(excelRowIndex).CreateCell(7).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(7).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType1);

                    sheet.GetRow(excelRowIndex).CreateCell(8).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(8).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType2);

                    sheet.GetRow(excelRowIndex).CreateCell(9).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(9).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType2);

                    sheet.GetRow(excelRowIndex).CreateCell(10).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(10).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType2);

                    sheet.GetRow(excelRowIndex).CreateCell(11).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(11).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType2);


                    sheet.GetRow(excelRowIndex).CreateCell(12).CellStyle = (contentStyle);
                    // Columns 12 to 31 take the MachineAccount, MachineTask, PendingAccountTask,
                    // BeingProcessTask and ProcessedTask fields with suffixes Type1 to Type4, five
                    // columns per suffix. Suffix n starts at 12 + (n − 1) × 5; for example, Type3
                    // starts at 12 + 10 = 22.
                    sheet.GetRow(excelRowIndex).GetCell(12).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineAccountAmountType1);

                    sheet.GetRow(excelRowIndex).CreateCell(13).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(13).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineTaskAmountType1);

                    sheet.GetRow(excelRowIndex).CreateCell(14).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(14).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingAccountTaskAmountType1);

                    sheet.GetRow(excelRowIndex).CreateCell(15).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(15).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessTaskAmountType1);

                    sheet.GetRow(excelRowIndex).CreateCell(16).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(16).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedTaskAmountType1);


                    sheet.GetRow(excelRowIndex).CreateCell(17).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(17).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineAccountAmountType2);

                    sheet.GetRow(excelRowIndex).CreateCell(18).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(18).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineTaskAmountType2);

                    sheet.GetRow(excelRowIndex).CreateCell(19).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(19).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingAccountTaskAmountType2);

                    sheet.GetRow(excelRowIndex).CreateCell(20).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(20).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessTaskAmountType2);

                    sheet.GetRow(excelRowIndex).CreateCell(21).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(21).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedTaskAmountType2);


                    sheet.GetRow(excelRowIndex).CreateCell(22).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(22).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineAccountAmountType3);

                    sheet.GetRow(excelRowIndex).CreateCell(23).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(23).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineTaskAmountType3);

                    sheet.GetRow(excelRowIndex).CreateCell(24).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(24).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingAccountTaskAmountType3);

                    sheet.GetRow(excelRowIndex).CreateCell(25).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(25).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessTaskAmountType3);

                    sheet.GetRow(excelRowIndex).CreateCell(26).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(26).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedTaskAmountType3);


                    sheet.GetRow(excelRowIndex).CreateCell(27).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(27).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineAccountAmountType4);

                    sheet.GetRow(excelRowIndex).CreateCell(28).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(28).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineTaskAmountType4);

                    sheet.GetRow(excelRowIndex).CreateCell(29).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(29).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingAccountTaskAmountType4);

                    sheet.GetRow(excelRowIndex).CreateCell(30).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(30).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessTaskAmountType4);

                    sheet.GetRow(excelRowIndex).CreateCell(31).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(31).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedTaskAmountType4);




                    sheet.GetRow(excelRowIndex).CreateCell(32).CellStyle = (contentStyle);
                    // The order fields resume here. Suffix n, for n from 3 to 9, starts at column
                    // 32 + (n − 3) × 4; for example, Type7 starts at 32 + 16 = 48 and Type9 at 56.
                    sheet.GetRow(excelRowIndex).GetCell(32).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType3);

                    sheet.GetRow(excelRowIndex).CreateCell(33).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(33).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType3);

                    sheet.GetRow(excelRowIndex).CreateCell(34).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(34).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType3);

                    sheet.GetRow(excelRowIndex).CreateCell(35).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(35).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType3);


                    sheet.GetRow(excelRowIndex).CreateCell(36).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(36).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType4);

                    sheet.GetRow(excelRowIndex).CreateCell(37).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(37).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType4);

                    sheet.GetRow(excelRowIndex).CreateCell(38).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(38).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType4);

                    sheet.GetRow(excelRowIndex).CreateCell(39).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(39).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType4);


                    sheet.GetRow(excelRowIndex).CreateCell(40).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(40).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType5);

                    sheet.GetRow(excelRowIndex).CreateCell(41).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(41).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType5);

                    sheet.GetRow(excelRowIndex).CreateCell(42).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(42).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType5);

                    sheet.GetRow(excelRowIndex).CreateCell(43).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(43).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType5);


                    sheet.GetRow(excelRowIndex).CreateCell(44).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(44).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType6);

                    sheet.GetRow(excelRowIndex).CreateCell(45).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(45).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType6);

                    sheet.GetRow(excelRowIndex).CreateCell(46).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(46).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType6);

                    sheet.GetRow(excelRowIndex).CreateCell(47).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(47).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType6);


                    sheet.GetRow(excelRowIndex).CreateCell(48).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(48).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType7);

                    sheet.GetRow(excelRowIndex).CreateCell(49).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(49).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType7);

                    sheet.GetRow(excelRowIndex).CreateCell(50).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(50).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType7);

                    sheet.GetRow(excelRowIndex).CreateCell(51).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(51).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType7);


                    sheet.GetRow(excelRowIndex).CreateCell(52).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(52).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType8);

                    sheet.GetRow(excelRowIndex).CreateCell(53).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(53).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType8);

                    sheet.GetRow(excelRowIndex).CreateCell(54).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(54).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType8);

                    sheet.GetRow(excelRowIndex).CreateCell(55).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(55).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType8);


                    sheet.GetRow(excelRowIndex).CreateCell(56).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(56).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType9);

                    sheet.GetRow(excelRowIndex).CreateCell(57).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(57).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType9);

                    sheet.GetRow(excelRowIndex).CreateCell(58).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(58).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType9);

                    sheet.GetRow(excelRowIndex).CreateCell(59).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(59).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType9);



                    sheet.GetRow(excelRowIndex).CreateCell(60).CellStyle = (contentStyle);
                    // StationAmount and EquipmentAmount are the only counts without a suffix, and
                    // they fill the two-column group at columns 60 and 61.
                    sheet.GetRow(excelRowIndex).GetCell(60).SetCellValue(operationManagementPlatformDataStatisticsInfo.StationAmount);

                    sheet.GetRow(excelRowIndex).CreateCell(61).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(61).SetCellValue(operationManagementPlatformDataStatisticsInfo.EquipmentAmount);


                    sheet.GetRow(excelRowIndex).CreateCell(62).CellStyle = (contentStyle);
                    // OrderAmountType10 and its three companion fields fill columns 62 to 65.
                    // Across the sheet, the order suffixes therefore run 1, 2, then 3 to 9, then
                    // 10.
                    sheet.GetRow(excelRowIndex).GetCell(62).SetCellValue(operationManagementPlatformDataStatisticsInfo.OrderAmountType10);

                    sheet.GetRow(excelRowIndex).CreateCell(63).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(63).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingOrderAmountType10);

                    sheet.GetRow(excelRowIndex).CreateCell(64).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(64).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessedOrderAmountType10);

                    sheet.GetRow(excelRowIndex).CreateCell(65).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(65).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedOrderAmountType10);

                    sheet.GetRow(excelRowIndex).CreateCell(66).CellStyle = (contentStyle);
                    // The five-field machine sets continue here with suffix 5. Suffix n, for n
                    // from 5 to 7, starts at 66 + (n − 5) × 5, so Type7 starts at 76 and ends at
                    // column 80.
                    sheet.GetRow(excelRowIndex).GetCell(66).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineAccountAmountType5);

                    sheet.GetRow(excelRowIndex).CreateCell(67).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(67).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineTaskAmountType5);

                    sheet.GetRow(excelRowIndex).CreateCell(68).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(68).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingAccountTaskAmountType5);

                    sheet.GetRow(excelRowIndex).CreateCell(69).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(69).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessTaskAmountType5);

                    sheet.GetRow(excelRowIndex).CreateCell(70).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(70).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedTaskAmountType5);


                    sheet.GetRow(excelRowIndex).CreateCell(71).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(71).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineAccountAmountType6);

                    sheet.GetRow(excelRowIndex).CreateCell(72).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(72).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineTaskAmountType6);

                    sheet.GetRow(excelRowIndex).CreateCell(73).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(73).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingAccountTaskAmountType6);

                    sheet.GetRow(excelRowIndex).CreateCell(74).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(74).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessTaskAmountType6);

                    sheet.GetRow(excelRowIndex).CreateCell(75).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(75).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedTaskAmountType6);


                    sheet.GetRow(excelRowIndex).CreateCell(76).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(76).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineAccountAmountType7);

                    sheet.GetRow(excelRowIndex).CreateCell(77).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(77).SetCellValue(operationManagementPlatformDataStatisticsInfo.MachineTaskAmountType7);

                    sheet.GetRow(excelRowIndex).CreateCell(78).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(78).SetCellValue(operationManagementPlatformDataStatisticsInfo.PendingAccountTaskAmountType7);

                    sheet.GetRow(excelRowIndex).CreateCell(79).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(79).SetCellValue(operationManagementPlatformDataStatisticsInfo.BeingProcessTaskAmountType7);

                    sheet.GetRow(excelRowIndex).CreateCell(80).CellStyle = (contentStyle);
                    sheet.GetRow(excelRowIndex).GetCell(80).SetCellValue(operationManagementPlatformDataStatisticsInfo.ProcessedTaskAmountType7);

                    // Advancing after each entry keeps the data rows contiguous. After the loop,
                    // excelRowIndex equals 4 plus the number of entries.
                    excelRowIndex = excelRowIndex + 1;
                }
                #endregion
                #endregion

                #region 写Excel数据
                // FileMode.Create makes a new file or truncates an existing one at that path. Here
                // the GUID folder was created during this call.
                FileStream file = new FileStream(serverFilePath, FileMode.Create);
                // Write serialises the whole workbook into the stream in one call, including
                // styles, merged regions and metadata.
                wk.Write(file);
                // Close flushes the stream and releases the file so it can be read afterwards. It
                // runs only when Write returned without throwing.
                file.Close();
                #endregion

                // The relative path is added only after the file has been written and closed, so
                // an exception anywhere earlier in the try leaves the list empty.
                returnPath.Add(relativeFilePath);
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the try ends up here, and the caller receives
                // "13002" together with the exception's message.
                statusCode = "13002";
                errMsg = ex.Message;
                // returnPath is still empty here because adding the path is the last step of the
                // try.
                return returnPath;
            }

            // Reached only on success, with statusCode still "0000" and exactly one relative path
            // in the list.
            return returnPath;
        }
    }
}
