/*
 * Builds two Excel (.xls) workbook downloads from lists of supply-analysis rows, and runs database
 * queries behind the zone construction report, the per-level zone count chart and the
 * cumulative-flow reports. Both export methods share one layout: a bold two-row header with merged
 * cells, then one bordered data row per list item starting at row index 2. The workbook is then
 * streamed back with download headers set on the current web response. QueryConstructReport
 * assembles a SQL filter from request parameters, using the quote-escaping and operator-whitelist
 * helpers near the end, then joins per-zone sensor counts onto each result row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using Newtonsoft.Json;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace CityServer.DMA
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Writes a twelve-column multi-month summary sheet (columns 0 to 11) and returns it as the
        /// HTTP response body. It must run inside a WCF web operation, because it sets the
        /// Content-Disposition and content type through WebOperationContext.Current. An empty list
        /// still yields a valid file with only the two header rows.
        /// </summary>
        private Stream ExportSummaryMultiMonthReport(List<SupplyAnalysisStaData> list)
        {
            try
            {
                // Document properties go into the file's summary streams, and the creation time is
                // taken from the server clock when the export runs.
                DocumentSummaryInformation si = PropertySetFactory.CreateDocumentSummaryInformation();
                si.Company = "TalsaRa";
                SummaryInformation ssi = PropertySetFactory.CreateSummaryInformation();
                ssi.Author = "TalsaRa";
                ssi.LastAuthor = "TalsaRa";
                ssi.CreateDateTime = System.DateTime.Now;
                HSSFWorkbook book = new HSSFWorkbook();

                book.DocumentSummaryInformation = si;
                book.SummaryInformation = ssi;
                HSSFSheet sheet1 = book.CreateSheet("Sheet1") as HSSFSheet;

                // Header style: bold, centred both ways and thinly bordered on all four sides.
                // Every header cell in rows 0 and 1 shares this one style object.
                HSSFCellStyle cellStyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font = book.CreateFont() as HSSFFont;
                font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                cellStyle.SetFont(font);
                cellStyle.Alignment = HorizontalAlignment.Center;
                cellStyle.VerticalAlignment = VerticalAlignment.Center;
                cellStyle.BorderTop = BorderStyle.Thin;
                cellStyle.BorderBottom = BorderStyle.Thin;
                cellStyle.BorderLeft = BorderStyle.Thin;
                cellStyle.BorderRight = BorderStyle.Thin;

                // Data-cell style is created once and reused for every body cell. Sharing one
                // style keeps the workbook's style count fixed however many rows are written.
                HSSFCellStyle detailStyle = book.CreateCellStyle() as HSSFCellStyle;
                detailStyle.DataFormat = 49;
                IFont detailFont = book.CreateFont();
                detailFont.FontHeightInPoints = 10;
                detailFont.Boldweight = (short)500;
                detailFont.FontName = "宋体";
                detailStyle.SetFont(detailFont);
                detailStyle.BorderTop = BorderStyle.Thin;
                detailStyle.BorderBottom = BorderStyle.Thin;
                detailStyle.BorderLeft = BorderStyle.Thin;
                detailStyle.BorderRight = BorderStyle.Thin;

                // Row 0 cells 0-1 are merged into a zone-name group heading. The parent-zone and
                // current-zone sub-headings sit beneath it in row 1.
                HSSFRow rowFirst = sheet1.CreateRow(0) as HSSFRow;
                rowFirst.CreateCell(0).SetCellValue("分区名称");
                rowFirst.GetCell(0).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 0, 1));

                rowFirst.CreateCell(2).SetCellValue("供水量(m³)");
                rowFirst.GetCell(2).CellStyle = cellStyle;
                // CellRangeAddress takes (firstRow, lastRow, firstCol, lastCol), so (0,1,2,2)
                // merges column 2 down across both header rows. Columns 2 and 8-11 have no
                // sub-heading and span the full header height this way.
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 2, 2));

                rowFirst.CreateCell(3).SetCellValue("用水量");
                rowFirst.GetCell(3).CellStyle = cellStyle;
                // Columns 3-7 are merged across row 0 under a single water-usage heading. Their
                // individual sub-headings are written into row 1 below.
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 3, 7));

                rowFirst.CreateCell(8).SetCellValue("产销差(m³)");
                rowFirst.GetCell(8).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 8, 8));

                rowFirst.CreateCell(9).SetCellValue("产销差率(%)");
                rowFirst.GetCell(9).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 9, 9));

                rowFirst.CreateCell(10).SetCellValue("漏水量(m³)");
                rowFirst.GetCell(10).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 10, 10));

                rowFirst.CreateCell(11).SetCellValue("漏损率(%)");
                rowFirst.GetCell(11).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 11, 11));

                // Row 1 only fills cells 0, 1 and 3-7. Cells 2 and 8-11 are left uncreated because
                // the vertical merges above already cover them.
                HSSFRow rowSecond = sheet1.CreateRow(1) as HSSFRow;
                rowSecond.CreateCell(0).SetCellValue("父分区");
                rowSecond.GetCell(0).CellStyle = cellStyle;
                // NPOI column widths are in 1/256 of a character width, so 6400 is about 25
                // characters for the two zone-name columns. The 5120 used for the numeric columns
                // is about 20 characters.
                sheet1.SetColumnWidth(0, 6400);

                rowSecond.CreateCell(1).SetCellValue("当前分区");
                rowSecond.GetCell(1).CellStyle = cellStyle;
                sheet1.SetColumnWidth(1, 6400);

                rowSecond.CreateCell(3).SetCellValue("计费售水(m³)");
                rowSecond.GetCell(3).CellStyle = cellStyle;
                sheet1.SetColumnWidth(2, 5120);
                sheet1.SetColumnWidth(3, 5120);

                rowSecond.CreateCell(4).SetCellValue("占比(%)");
                rowSecond.GetCell(4).CellStyle = cellStyle;
                sheet1.SetColumnWidth(4, 5120);

                rowSecond.CreateCell(5).SetCellValue("免费用水(m³)");
                rowSecond.GetCell(5).CellStyle = cellStyle;
                sheet1.SetColumnWidth(5, 5120);

                rowSecond.CreateCell(6).SetCellValue("占比(%)");
                rowSecond.GetCell(6).CellStyle = cellStyle;
                sheet1.SetColumnWidth(6, 5120);

                rowSecond.CreateCell(7).SetCellValue("合计(m³)");
                rowSecond.GetCell(7).CellStyle = cellStyle;
                sheet1.SetColumnWidth(7, 5120);

                sheet1.SetColumnWidth(8, 5120);
                sheet1.SetColumnWidth(9, 5120);
                sheet1.SetColumnWidth(10, 5120);
                sheet1.SetColumnWidth(11, 5120);

                // Data rows start at index 2, below the two header rows. Item i goes to sheet row
                // i + 2, so a list of 3 items fills rows 2, 3 and 4.
                for (int i = 0; i < list.Count; i++)
                {
                    IRow row = sheet1.CreateRow(i + 2);
                    // Only the parent name goes through DBTool.ToString. areaName is written
                    // directly.
                    row.CreateCell(0).SetCellValue(DBTool.ToString(list[i].parentName));
                    sheet1.GetRow(i + 2).GetCell(0).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(1).SetCellValue(list[i].areaName);
                    sheet1.GetRow(i + 2).GetCell(1).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(2).SetCellValue(list[i].supply);//供水量
                    sheet1.GetRow(i + 2).GetCell(2).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(3).SetCellValue(list[i].sellWater);//计费售水
                    sheet1.GetRow(i + 2).GetCell(3).CellStyle = detailStyle;

                    // Ratio fields are scaled by 100 for the percent columns. A sellRatio of 0.25
                    // is written as 25.
                    sheet1.GetRow(i + 2).CreateCell(4).SetCellValue(list[i].sellRatio * 100);//计费售水占比
                    sheet1.GetRow(i + 2).GetCell(4).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(5).SetCellValue(list[i].freeWater);//免费用水
                    sheet1.GetRow(i + 2).GetCell(5).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(6).SetCellValue(list[i].freeRatio * 100);//免费用水占比
                    sheet1.GetRow(i + 2).GetCell(6).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(7).SetCellValue(list[i].useTotal);//合计
                    sheet1.GetRow(i + 2).GetCell(7).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(8).SetCellValue(list[i].nrw);//产销差
                    sheet1.GetRow(i + 2).GetCell(8).CellStyle = detailStyle;

                    // The loss-rate and leakage-rate percentages are scaled and then passed
                    // through DBTool.ToString before writing. The ratio columns 4 and 6 write the
                    // scaled double directly.
                    sheet1.GetRow(i + 2).CreateCell(9).SetCellValue(DBTool.ToString(list[i].nrwRate * 100));
                    sheet1.GetRow(i + 2).GetCell(9).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(10).SetCellValue(list[i].leakageWater);
                    sheet1.GetRow(i + 2).GetCell(10).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(11).SetCellValue(DBTool.ToString(list[i].leakageRate * 100));
                    sheet1.GetRow(i + 2).GetCell(11).CellStyle = detailStyle;
                }

                // The workbook is fully built before it is serialised, so any later cell changes
                // would not reach the output.
                MemoryStream ms = new MemoryStream();
                book.Write(ms);

                // The download name carries the current date in yyyy-MM-dd form and is UTF-8
                // percent-encoded for the filename* header parameter. That keeps the Chinese
                // characters intact. Path.GetFileName drops any directory part before encoding.
                string fileName = "DMA汇总统计多月报表_" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".xls";
                fileName = System.Web.HttpUtility.UrlEncode(Path.GetFileName(fileName), System.Text.Encoding.UTF8);
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";

                // After Write, the first stream's position sits at its end. Returning a fresh
                // stream over a copy of its bytes hands the caller a stream positioned at 0, so
                // the response body starts at the beginning of the file.
                return new MemoryStream(ms.ToArray());
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Builds the yearly variant of the same sheet, which is identical to the multi-month
        /// export plus a thirteenth column (index 12). That column holds the year-on-year leakage
        /// rate, read from leakageRateTb. It has the same response-context requirement and
        /// empty-list behaviour.
        /// </summary>
        private Stream ExportSummaryYearReport(List<SupplyAnalysisStaData> list)
        {
            try
            {
                DocumentSummaryInformation si = PropertySetFactory.CreateDocumentSummaryInformation();
                si.Company = "TalsaRa";
                SummaryInformation ssi = PropertySetFactory.CreateSummaryInformation();
                ssi.Author = "TalsaRa";
                ssi.LastAuthor = "TalsaRa";
                ssi.CreateDateTime = System.DateTime.Now;
                HSSFWorkbook book = new HSSFWorkbook();

                book.DocumentSummaryInformation = si;
                book.SummaryInformation = ssi;
                HSSFSheet sheet1 = book.CreateSheet("Sheet1") as HSSFSheet;

                HSSFCellStyle cellStyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font = book.CreateFont() as HSSFFont;
                font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                cellStyle.SetFont(font);
                cellStyle.Alignment = HorizontalAlignment.Center;
                cellStyle.VerticalAlignment = VerticalAlignment.Center;
                cellStyle.BorderTop = BorderStyle.Thin;
                cellStyle.BorderBottom = BorderStyle.Thin;
                cellStyle.BorderLeft = BorderStyle.Thin;
                cellStyle.BorderRight = BorderStyle.Thin;

                HSSFCellStyle detailStyle = book.CreateCellStyle() as HSSFCellStyle;
                detailStyle.DataFormat = 49;
                IFont detailFont = book.CreateFont();
                detailFont.FontHeightInPoints = 10;
                detailFont.Boldweight = (short)500;
                detailFont.FontName = "宋体";
                detailStyle.SetFont(detailFont);
                detailStyle.BorderTop = BorderStyle.Thin;
                detailStyle.BorderBottom = BorderStyle.Thin;
                detailStyle.BorderLeft = BorderStyle.Thin;
                detailStyle.BorderRight = BorderStyle.Thin;

                HSSFRow rowFirst = sheet1.CreateRow(0) as HSSFRow;
                rowFirst.CreateCell(0).SetCellValue("分区名称");
                rowFirst.GetCell(0).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 0, 1));

                rowFirst.CreateCell(2).SetCellValue("供水量(m³)");
                rowFirst.GetCell(2).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 2, 2));

                rowFirst.CreateCell(3).SetCellValue("用水量");
                rowFirst.GetCell(3).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 3, 7));

                rowFirst.CreateCell(8).SetCellValue("产销差(m³)");
                rowFirst.GetCell(8).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 8, 8));

                rowFirst.CreateCell(9).SetCellValue("产销差率(%)");
                rowFirst.GetCell(9).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 9, 9));

                rowFirst.CreateCell(10).SetCellValue("漏水量(m³)");
                rowFirst.GetCell(10).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 10, 10));

                rowFirst.CreateCell(11).SetCellValue("漏损率(%)");
                rowFirst.GetCell(11).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 11, 11));

                // Extra year-on-year leakage-rate header in column 12, merged down across both
                // header rows like columns 8-11.
                rowFirst.CreateCell(12).SetCellValue("漏损率同比(%)");
                rowFirst.GetCell(12).CellStyle = cellStyle;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 12, 12));

                HSSFRow rowSecond = sheet1.CreateRow(1) as HSSFRow;
                rowSecond.CreateCell(0).SetCellValue("父分区");
                rowSecond.GetCell(0).CellStyle = cellStyle;
                sheet1.SetColumnWidth(0, 6400);

                rowSecond.CreateCell(1).SetCellValue("当前分区");
                rowSecond.GetCell(1).CellStyle = cellStyle;
                sheet1.SetColumnWidth(1, 6400);

                rowSecond.CreateCell(3).SetCellValue("计费售水(m³)");
                rowSecond.GetCell(3).CellStyle = cellStyle;
                sheet1.SetColumnWidth(2, 5120);
                sheet1.SetColumnWidth(3, 5120);

                rowSecond.CreateCell(4).SetCellValue("占比(%)");
                rowSecond.GetCell(4).CellStyle = cellStyle;
                sheet1.SetColumnWidth(4, 5120);

                rowSecond.CreateCell(5).SetCellValue("免费用水(m³)");
                rowSecond.GetCell(5).CellStyle = cellStyle;
                sheet1.SetColumnWidth(5, 5120);

                rowSecond.CreateCell(6).SetCellValue("占比(%)");
                rowSecond.GetCell(6).CellStyle = cellStyle;
                sheet1.SetColumnWidth(6, 5120);

                rowSecond.CreateCell(7).SetCellValue("合计(m³)");
                rowSecond.GetCell(7).CellStyle = cellStyle;
                sheet1.SetColumnWidth(7, 5120);

                sheet1.SetColumnWidth(8, 5120);
                sheet1.SetColumnWidth(9, 5120);
                sheet1.SetColumnWidth(10, 5120);
                sheet1.SetColumnWidth(11, 5120);
                sheet1.SetColumnWidth(12, 5120);

                for (int i = 0; i < list.Count; i++)
                {
                    IRow row = sheet1.CreateRow(i + 2);
                    row.CreateCell(0).SetCellValue(DBTool.ToString(list[i].parentName));
                    sheet1.GetRow(i + 2).GetCell(0).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(1).SetCellValue(list[i].areaName);
                    sheet1.GetRow(i + 2).GetCell(1).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(2).SetCellValue(list[i].supply);//供水量
                    sheet1.GetRow(i + 2).GetCell(2).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(3).SetCellValue(list[i].sellWater);//计费售水
                    sheet1.GetRow(i + 2).GetCell(3).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(4).SetCellValue(list[i].sellRatio * 100);//计费售水占比
                    sheet1.GetRow(i + 2).GetCell(4).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(5).SetCellValue(list[i].freeWater);//免费用水
                    sheet1.GetRow(i + 2).GetCell(5).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(6).SetCellValue(list[i].freeRatio * 100);//免费用水占比
                    sheet1.GetRow(i + 2).GetCell(6).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(7).SetCellValue(list[i].useTotal);//合计
                    sheet1.GetRow(i + 2).GetCell(7).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(8).SetCellValue(list[i].nrw);//产销差
                    sheet1.GetRow(i + 2).GetCell(8).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(9).SetCellValue(DBTool.ToString(list[i].nrwRate * 100));
                    sheet1.GetRow(i + 2).GetCell(9).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(10).SetCellValue(list[i].leakageWater);
                    sheet1.GetRow(i + 2).GetCell(10).CellStyle = detailStyle;

                    sheet1.GetRow(i + 2).CreateCell(11).SetCellValue(DBTool.ToString(list[i].leakageRate * 100));
                    sheet1.GetRow(i + 2).GetCell(11).CellStyle = detailStyle;

                    // The year-on-year rate is scaled by 100 and written as a double, unlike
                    // columns 9 and 11. Those two pass through DBTool.ToString.
                    sheet1.GetRow(i + 2).CreateCell(12).SetCellValue(list[i].leakageRateTb * 100);
                    sheet1.GetRow(i + 2).GetCell(12).CellStyle = detailStyle;
                }

                MemoryStream ms = new MemoryStream();
                book.Write(ms);

                string fileName = "DMA汇总统计年报表_" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".xls";
                fileName = System.Web.HttpUtility.UrlEncode(Path.GetFileName(fileName), System.Text.Encoding.UTF8);
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";

                return new MemoryStream(ms.ToArray());
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Comparison operators that QueryConstructReport may copy directly into its SQL filter
        /// text. Both "&lt;&gt;" and "!=" are listed, so either spelling of not-equal is accepted.
        /// </summary>
        private static readonly string[] allowedCompareOperators = new string[] { "=", "<>", "!=", ">", ">=", "<", "<=" };

        /// <summary>
        /// Returns false for null. Otherwise it trims the input and checks for an exact match, so "
        /// &gt;= " passes, while "=&gt;" or "like" fail.
        /// </summary>
        private static bool IsAllowedCompareOperator(string op)
        {
            return op != null && allowedCompareOperators.Contains(op.Trim());
        }

        /// <summary>
        /// Doubles every single quote, so O'Neil becomes O''Neil inside a quoted SQL string
        /// literal. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the construction report rows for zones at the given level, narrowed by the
        /// optional filters. Each row carries a description of its linked flow and pressure
        /// sensors. Blank filter parameters add nothing to the query.
        /// </summary>
        public List<DMAreaItem> QueryConstructReport(string level, string buildStatus, string searchValue, string userOption, string userNum, string pipeOption, string pipeLength, string filterOffice)
        {
            List<DMAreaItem> ret = new List<DMAreaItem>();
            try
            {
                String errMsg = "";
                // Every clause begins with " and cte.", so the accumulated text is meant to be
                // appended to the query that FormatSqlByLevel builds from the cte alias.
                String filter = "";
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    filter += " and cte.完成状态='" + EscapeSqlLiteral(buildStatus) + "'";
                }

                if (!string.IsNullOrWhiteSpace(searchValue))
                {
                    filter += " and cte.区域名称 like '%" + EscapeSqlLiteral(searchValue) + "%'";
                }

                // The operator is inserted only if it is on the whitelist, and the count goes
                // through DBTool.ToInt. An unlisted operator silently drops this filter. Example:
                // ">=" with "50" appends " and isnull(cte.用户数量,0) >=50". isnull makes a missing
                // user count compare as 0.
                if (!string.IsNullOrWhiteSpace(userOption) && IsAllowedCompareOperator(userOption))
                {
                    filter += " and isnull(cte.用户数量,0) " + userOption.Trim() + DBTool.ToInt(userNum);
                }

                if (!string.IsNullOrWhiteSpace(pipeOption) && IsAllowedCompareOperator(pipeOption))
                {
                    filter += " and isnull(cte.管网长度,0)" + pipeOption.Trim() + DBTool.ToDouble(pipeLength);
                }

                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    filter += " and cte.营业所='" + EscapeSqlLiteral(filterOffice) + "'";
                }

                // DataBaseHelper reports failure through errMsg rather than an exception. Each
                // query is followed by a check that turns a non-empty errMsg into an exception.
                DataTable dtResult = DataBaseHelper.ExecuteDataTable(FormatSqlByLevel(level, filter), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                { throw new Exception(errMsg); }

                // Sensor counts for all zones, grouped by zone id, sensor type and metering
                // position. They are loaded once and then looked up in memory for each result row,
                // instead of querying once per zone.
                DataTable dtLink = DataBaseHelper.ExecuteDataTable(@"select 区域ID,SensorType,计量方位,COUNT(*) linkNum from CIV_DMA_SENSOR group by 区域ID,SensorType,计量方位", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                { throw new Exception(errMsg); }

                for (int i = 0; i < dtResult.Rows.Count; i++)
                {
                    // The build date is formatted as yyyy-MM-dd, and a database null becomes an
                    // empty string. User count, pipe length and child count go through DBTool
                    // conversions rather than direct casts.
                    DMAreaItem onearea = new DMAreaItem()
                    {
                        id = dtResult.Rows[i]["ID"].ToString(),
                        areaName = dtResult.Rows[i]["区域名称"].ToString(),
                        completionStatus = dtResult.Rows[i]["完成状态"].ToString(),
                        geometry = dtResult.Rows[i]["Geometry"].ToString(),
                        userNum = DBTool.ToInt(dtResult.Rows[i]["用户数量"]),
                        dutyPerson = dtResult.Rows[i]["负责人"].ToString(),
                        buildTime = dtResult.Rows[i]["建成时间"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(dtResult.Rows[i]["建成时间"]).ToString("yyyy-MM-dd"),
                        pipeLength = DBTool.ToDouble(dtResult.Rows[i]["管网长度"]),
                        childNum = DBTool.ToInt(dtResult.Rows[i]["childNum"])
                    };
                    // DataTable.Select filters the cached sensor counts by this zone's ID, which
                    // is concatenated unquoted into the filter expression.
                    DataRow[] linkRows = dtLink.Select("区域ID=" + dtResult.Rows[i]["ID"].ToString());
                    List<string> linkFlow = new List<string>();
                    List<string> linkPressure = new List<string>();
                    foreach (DataRow row in linkRows)
                    {
                        // Only the flow and pressure sensor types are collected. Rows of any other
                        // type are ignored. Each entry reads position, full-width colon, count.
                        if (DBTool.ToString(row["SensorType"]) == "流量")
                        {
                            linkFlow.Add(DBTool.ToString(row["计量方位"]) + "：" + DBTool.ToString(row["linkNum"]));
                        }
                        if (DBTool.ToString(row["SensorType"]) == "压力")
                        {
                            linkPressure.Add(DBTool.ToString(row["计量方位"]) + "：" + DBTool.ToString(row["linkNum"]));
                        }
                    }
                    // Entries are comma-joined, so two flow positions with counts 2 and 1 give
                    // "A：2,B：1". A zone with no sensors gets an empty string.
                    onearea.linkFlowDes = string.Join(",", linkFlow);
                    onearea.linkPressDes = string.Join(",", linkPressure);
                    ret.Add(onearea);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        #region DMA区域报表统计
        /// <summary>
        /// 统计DMA各级数量
        /// </summary>
        public List<CommonStaData> StatisLevelDMACount()
        {
            List<CommonStaData> ret = new List<CommonStaData>();
            try
            {
                String errMsg = "";
                // The recursive CTE starts from root zones (ParentID -1) and walks down one level
                // per step, counting depth from 1. It joins only non-deleted children to rows
                // already in the CTE. A deleted zone and its whole subtree are therefore left out
                // of the counts.
                String sql = string.Format(@";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA_AREA WHERE ParentID=-1 and 是否删除<>1 UNION ALL SELECT CIV_DMA_AREA.*,cte.level+1 FROM CIV_DMA_AREA JOIN cte ON cte.Id = CIV_DMA_AREA.ParentID where CIV_DMA_AREA.是否删除<>1) select COUNT(*) num,level from  cte group by level order by level");
                DataTable dtResult = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                { throw new Exception(errMsg); }
                foreach (DataRow row in dtResult.Rows)
                {
                    // Levels 2, 3 and 4 get their own labels. Level 1 and any depth beyond 4 fall
                    // through to the default first-level label.
                    int lvl = DBTool.ToInt(row["level"]);
                    string xAxis = "一级";
                    if (lvl == 2)
                    {
                        xAxis = "二级";
                    }
                    else if (lvl == 3)
                    {
                        xAxis = "三级";
                    }
                    else if (lvl == 4)
                    {
                        xAxis = "四级";
                    }
                    ret.Add(new CommonStaData() { xAxis = xAxis, yAxis = DBTool.ToDouble(row["num"]) });
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }
        #endregion

        #region DMA累计流量统计
        public List<CumFlowSta> QueryMonthCumFlowReport(string level, string searchValue, string queryMonth, string buildStatus, string filterOffice)
        {
            List<CumFlowSta> ret = new List<CumFlowSta>();
            try
            {
                // The query month is turned into the start and end of its supply cycle through
                // BaseParam. The shared QueryCumFlowReport then does the actual work.
                string startTime = BaseParam.StartMonthSupplyCycle(queryMonth);
                string endTime = BaseParam.EndMonthSupplyCycle(queryMonth);
                ret = QueryCumFlowReport(level, searchValue, startTime, endTime, buildStatus, filterOffice);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        public List<CumFlowSta> QueryMultiMonthCumFlowReport(string level, string searchValue, string fromMonth, string toMonth, string buildStatus, string filterOffice)
        {
            List<CumFlowSta> ret = new List<CumFlowSta>();
            try
            {
                // A multi-month range runs from the start of fromMonth's supply cycle to the end
                // of toMonth's. The same cumulative-flow query as the single-month report is then
                // reused.
                string startTime = BaseParam.StartMonthSupplyCycle(fromMonth);
                string endTime = BaseParam.EndMonthSupplyCycle(toMonth);
                ret = QueryCumFlowReport(level, searchValue, startTime, endTime, buildStatus, filterOffice);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        #endregion
    }
}
