/*
 * Builds DMA supply-and-loss summary reports. Two query methods aggregate water-balance rows per
 * area into SupplyAnalysisStaData records, and the export methods turn client-posted lists of
 * records into .xls workbooks returned as downloads. Both queries first fetch the area list
 * through QueryBaseDMAByLevel, with an optional completion-status and office filter, then run SQL
 * per area through DataBaseHelper; a non-empty error string from it is raised as an exception.
 * Derived figures follow one scheme: non-revenue water is supply minus billed use, leakage is
 * supply minus billed and free use, and each rate is divided by supply and rounded to four places.
 * ExportSummaryReport is the single export entry and picks a layout by report type; the export
 * helpers write HTTP headers through WebOperationContext.Current, so they must run inside a WCF
 * web request.
 */
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using CityServer.LogManager;
using Newtonsoft.Json;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Web;
using System.Text;
using System.Web;

namespace CityServer.DMA
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Sums each area's water-balance rows over an inclusive month range into one record per
        /// area. Areas with no matching rows are left out of the result rather than reported as
        /// zero.
        /// </summary>
        public List<SupplyAnalysisStaData> QuerySummaryMultiMonthReport(string level, string fromMonth, string toMonth, string buildStatus, string filterOffice)
        {
            List<SupplyAnalysisStaData> resultList = new List<SupplyAnalysisStaData>();

            try
            {
                // Receives the error message from DataBaseHelper through its out parameter; an
                // empty value means the query succeeded.
                string fitlerStr = "";
                string filterStr1 = "";
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    // Single quotes are doubled so the value stays inside its SQL string literal.
                    // The fragment begins with "and" and refers to the alias cte, so it only makes
                    // sense appended to a query that exposes that alias.
                    filterStr1 += " and cte.完成状态='" + buildStatus.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    filterStr1 += " and cte.营业所='" + filterOffice.Replace("'", "''") + "'";
                }
                List<DMABaseData> baseInfoList = QueryBaseDMAByLevel(level, filterStr1);
                // No areas means no water-balance queries are run and an empty list is returned.
                if (baseInfoList.Count <= 0)
                {
                    return resultList;
                }
                // Each missing bound defaults to the previous calendar month, so with both omitted
                // the report covers just the month before the current one.
                if (string.IsNullOrWhiteSpace(fromMonth))
                {
                    fromMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                if (string.IsNullOrWhiteSpace(toMonth))
                {
                    toMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                foreach (DMABaseData baseInfo in baseInfoList)
                {
                    // 年月 is stored as yyyy-MM; appending -01 lets it be compared as a date, with
                    // both bounds inclusive. Rows flagged deleted are skipped, and a null flag
                    // counts as not deleted. SUM over zero rows still yields one row of NULLs, so
                    // the outer "is not null" filter empties the table when no month matched, and
                    // the area is skipped below.
                    DataTable dataTable = DataBaseHelper.ExecuteDataTable("select * from (select sum(ISNULL(供水总量,0)) 供水总量,sum(ISNULL(计费计量用水量,0)) 计费计量用水量,sum(ISNULL(计费未计量用水量,0)) 计费未计量用水量,sum(ISNULL(免费计量用水量,0)) 免费计量用水量,sum(ISNULL(免费未计量用水量,0)) 免费未计量用水量 from CIV_DMA_WATER_BALANCE where AreaID=" + baseInfo.id + " and CONVERT(datetime,年月+'-01')>='" + fromMonth.Replace("'", "''") + "-01' and CONVERT(datetime,年月+'-01')<='" + toMonth.Replace("'", "''") + "-01' and (是否删除=0 or 是否删除 is null)) x where x.供水总量 is not null;", out fitlerStr);
                    // Any database error aborts the whole report instead of returning a partial
                    // list.
                    if (!string.IsNullOrEmpty(fitlerStr))
                    {
                        throw new Exception(fitlerStr);
                    }

                    if (dataTable.Rows.Count > 0)
                    {
                        // Worked example: supply 1000, billed metered 600, billed unmetered 100,
                        // free metered 50, free unmetered 50 gives useCount 700, freeCount 100,
                        // totalUse 800, sellRatio 0.875 and freeRatio 0.125.
                        double useCount = DBTool.ToDouble(dataTable.Rows[0]["计费计量用水量"]) + DBTool.ToDouble(dataTable.Rows[0]["计费未计量用水量"]);
                        double freeCount = DBTool.ToDouble(dataTable.Rows[0]["免费计量用水量"]) + DBTool.ToDouble(dataTable.Rows[0]["免费未计量用水量"]);
                        double totalUse = useCount + freeCount;
                        SupplyAnalysisStaData staData = new SupplyAnalysisStaData()
                        {
                            id = baseInfo.id,
                            parentName = baseInfo.parentName == "" ? "无" : baseInfo.parentName,
                            areaName = baseInfo.areaName,
                            supply = DBTool.ToDouble(dataTable.Rows[0]["供水总量"]),
                            sellWater = useCount,
                            sellRatio = totalUse == 0 ? 0 : Math.Round(useCount * 1.0 / totalUse, 4),
                            freeWater = freeCount,
                            freeRatio = totalUse == 0 ? 0 : Math.Round(freeCount * 1.0 / totalUse, 4),
                            useTotal = totalUse
                        };
                        // Continuing the example: nrw = 1000 - 700 = 300 and nrwRate 0.3;
                        // leakageWater = 1000 - 700 - 100 = 200 and leakageRate 0.2. A zero supply
                        // gives both rates 0 instead of dividing by zero. Supply is not rounded
                        // first here, unlike the yearly report.
                        staData.nrw = Math.Round(staData.supply - staData.sellWater, 2);
                        staData.nrwRate = staData.supply == 0 ? 0 : Math.Round(staData.nrw * 1.0 / staData.supply, 4);
                        staData.leakageWater = Math.Round(staData.supply - staData.sellWater - staData.freeWater, 2);
                        staData.leakageRate = staData.supply == 0 ? 0 : Math.Round(staData.leakageWater * 1.0 / staData.supply, 4);
                        resultList.Add(staData);
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Totals each area's twelve monthly rows for queryYear and also compares its leakage rate
        /// with the previous year's. Both years are fetched in one database batch per area.
        /// </summary>
        public List<SupplyAnalysisStaData> QuerySummaryYearReport(string level, string queryYear, string buildStatus, string filterOffice)
        {
            List<SupplyAnalysisStaData> resultList = new List<SupplyAnalysisStaData>();
            try
            {
                string fitlerStr = "";
                string sql = "";
                string filterStr1 = "";
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    filterStr1 += " and cte.完成状态='" + buildStatus.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    filterStr1 += " and cte.营业所='" + filterOffice.Replace("'", "''") + "'";
                }
                List<DMABaseData> baseInfoList = QueryBaseDMAByLevel(level, filterStr1);
                if (baseInfoList.Count <= 0)
                {
                    return resultList;
                }
                foreach (DMABaseData baseInfo in baseInfoList)
                {
                    // Lists the twelve months of queryYear as quoted yyyy-MM literals for the IN
                    // clause. A queryYear that Convert.ToDateTime cannot parse throws
                    // FormatException, which ends the whole call.
                    DateTime dBegin = Convert.ToDateTime(queryYear + "-01-01");
                    DateTime dEnd = Convert.ToDateTime(queryYear + "-12-01");
                    List<string> dateStrList = new List<string>();
                    while (dBegin <= dEnd)
                    {
                        dateStrList.Add("'" + dBegin.ToString("yyyy-MM") + "'");
                        dBegin = dBegin.AddMonths(1);
                    }
                    // The first statement reads current-year rows. Only months with a positive
                    // supply are counted, so empty or zero months add nothing to the totals.
                    sql = "select * from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + baseInfo.id + " and 年月 in (" + string.Join(",", dateStrList) + ") and (是否删除=0 or 是否删除 is null);";


                    // The same twelve months shifted back one year feed the second statement,
                    // which serves the comparison figure.
                    dBegin = Convert.ToDateTime(queryYear + "-01-01").AddYears(-1);
                    dEnd = Convert.ToDateTime(queryYear + "-12-01").AddYears(-1);
                    dateStrList.Clear();
                    while (dBegin <= dEnd)
                    {
                        dateStrList.Add("'" + dBegin.ToString("yyyy-MM") + "'");
                        dBegin = dBegin.AddMonths(1);
                    }
                    sql += "select * from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + baseInfo.id + " and 年月 in (" + string.Join(",", dateStrList) + ") and (是否删除=0 or 是否删除 is null);";

                    // One batch returns two result sets: Tables[0] holds the current year and
                    // Tables[1] the previous year. The order of the two SQL statements above must
                    // match this indexing.
                    DataSet dataSet = DataBaseHelper.ExecuteDataSet(sql, out fitlerStr);
                    if (!string.IsNullOrEmpty(fitlerStr))
                    {
                        throw new Exception(fitlerStr);
                    }
                    double totalSupply = 0, sellTotal = 0, freeTotal = 0, totalUse = 0;
                    // An area enters the result only if it has current-year rows. Previous-year
                    // data alone produces no record.
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr1 in dataSet.Tables[0].Rows)
                        {
                            totalSupply += DBTool.ToDouble(dr1["供水总量"]);
                            sellTotal += DBTool.ToDouble(dr1["计费计量用水量"]) + DBTool.ToDouble(dr1["计费未计量用水量"]);
                            freeTotal += DBTool.ToDouble(dr1["免费计量用水量"]) + DBTool.ToDouble(dr1["免费未计量用水量"]);
                        }
                        totalUse = sellTotal + freeTotal;
                        // The totals are rounded to two places before nrw and leakage are derived
                        // from them, so the derived figures come from the rounded values.
                        SupplyAnalysisStaData staData = new SupplyAnalysisStaData()
                        {
                            id = baseInfo.id,
                            parentName = baseInfo.parentName == "" ? "无" : baseInfo.parentName,
                            areaName = baseInfo.areaName,
                            supply = Math.Round(totalSupply, 2),
                            sellWater = Math.Round(sellTotal, 2),
                            sellRatio = totalUse == 0 ? 0 : Math.Round(sellTotal * 1.0 / totalUse, 4),
                            freeWater = Math.Round(freeTotal, 2),
                            freeRatio = totalUse == 0 ? 0 : Math.Round(freeTotal * 1.0 / totalUse, 4),
                            useTotal = Math.Round(totalUse, 2)
                        };
                        staData.nrw = Math.Round(staData.supply - staData.sellWater, 2);
                        staData.nrwRate = staData.supply == 0 ? 0 : Math.Round(staData.nrw * 1.0 / staData.supply, 4);
                        staData.leakageWater = Math.Round(staData.supply - staData.sellWater - staData.freeWater, 2);
                        staData.leakageRate = staData.supply == 0 ? 0 : Math.Round(staData.leakageWater * 1.0 / staData.supply, 4);

                        //计算同比
                        double tbSupply = 0, tbSellTotal = 0, tbFreeTotal = 0, tbTotalUse = 0;
                        // The previous year's loss ratio uses all use, billed plus free, the same
                        // way leakageRate does, so the two are comparable. Example: a current
                        // leakageRate of 0.12 against last year's 0.10 gives (0.12 - 0.10) / 0.10
                        // = 0.2. With no prior rows or a ratio of 0 or less, leakageRateTb is not
                        // assigned here.
                        if (dataSet.Tables[1].Rows.Count > 0)
                        {
                            foreach (DataRow dr1 in dataSet.Tables[1].Rows)
                            {
                                tbSupply += DBTool.ToDouble(dr1["供水总量"]);
                                tbSellTotal += DBTool.ToDouble(dr1["计费计量用水量"]) + DBTool.ToDouble(dr1["计费未计量用水量"]) + DBTool.ToDouble(dr1["免费计量用水量"]) + DBTool.ToDouble(dr1["免费未计量用水量"]);
                            }
                            double lossRatioLastYear = tbSupply == 0 ? 0 : (tbSupply - tbSellTotal) * 1.0 / tbSupply;
                            if (lossRatioLastYear > 0)
                            {
                                staData.leakageRateTb = Math.Round((staData.leakageRate - lossRatioLastYear) / lossRatioLastYear, 4);
                            }
                        }

                        resultList.Add(staData);
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads a form-encoded request body whose listDataStr field holds a JSON array of report
        /// rows, and returns the matching workbook stream. The client sends back the data it
        /// already displays, so exporting runs no database queries.
        /// </summary>
        public Stream ExportSummaryReport(string reportType, string multiMonthStatus, Stream stream)
        {
            // The body is decoded with the system default encoding before the form fields are
            // parsed. Disposing the reader also closes the incoming request stream.
            using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.Default))
            {
                string jsonStr = System.Web.HttpUtility.ParseQueryString(sr.ReadToEnd())["listDataStr"];
                // 日报 selects the daily layout with DailySupplyWaterStaData rows. 月报 and every
                // other report type deserialize SupplyAnalysisStaData.
                if (reportType == "日报")
                {
                    List<DailySupplyWaterStaData> dataList = JsonConvert.DeserializeObject<List<DailySupplyWaterStaData>>(jsonStr);
                    return ExportSummaryDailyReport(dataList);
                }
                else if (reportType == "月报")
                {
                    List<SupplyAnalysisStaData> dataList = JsonConvert.DeserializeObject<List<SupplyAnalysisStaData>>(jsonStr);
                    // Only the exact value "single" picks the single-month layout; any other
                    // value, including null, goes to the multi-month export.
                    if (multiMonthStatus == "single") { 
                        return ExportSummaryMonthReport(dataList);
                    }
                    else
                    {
                        return ExportSummaryMultiMonthReport(dataList);
                    }
                }
                else
                {
                    // Any reportType other than the two above, null included, is exported as a
                    // yearly report.
                    List<SupplyAnalysisStaData> dataList = JsonConvert.DeserializeObject<List<SupplyAnalysisStaData>>(jsonStr);
                    return ExportSummaryYearReport(dataList);
                }
            }
        }

        /// <summary>
        /// 导出日报表到文件流
        /// </summary>
        private Stream ExportSummaryDailyReport(List<DailySupplyWaterStaData> list)
        {
            // Builds a ten-column daily workbook with a two-row grouped header and one row per
            // list item, then sets download headers on the current web response.
            try
            {
                // Stamps the workbook's document properties (company, author, creation time) so
                // they appear in the file's metadata.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                // 创建HSSFWorkBook对象(excel的文档对象)
                HSSFWorkbook excelTemplateWB = new HSSFWorkbook();
                excelTemplateWB.DocumentSummaryInformation = dsi;
                excelTemplateWB.SummaryInformation = si;
                //建立sheet对象（excel的表）
                HSSFSheet sheet1 = excelTemplateWB.CreateSheet("Sheet1") as HSSFSheet;
                //创建表头样式
                HSSFCellStyle style0 = excelTemplateWB.CreateCellStyle() as HSSFCellStyle;
                // Bold font and thin borders on all sides mark the header cells apart from the
                // body cells.
                HSSFFont font = excelTemplateWB.CreateFont() as HSSFFont;
                font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                style0.SetFont(font);
                style0.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                style0.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                style0.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                style0.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                style0.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;

                //创建表体样式
                HSSFCellStyle style2 = excelTemplateWB.CreateCellStyle() as HSSFCellStyle;
                //字体样式设置
                style2.DataFormat = 49;//49代表文本格式
                // Body cells use a 10-point 宋体 font with the same thin borders as the header.
                NPOI.SS.UserModel.IFont font3 = excelTemplateWB.CreateFont();
                font3.FontHeightInPoints = 10;
                font3.Boldweight = 500;
                font3.FontName = "宋体";
                style2.SetFont(font3);
                style2.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                style2.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                style2.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                style2.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;

                //创建表头
                HSSFRow headerRow1 = sheet1.CreateRow(0) as HSSFRow;
                // Row 0 holds group titles merged across their sub-columns: columns 0-1, 2-5 and
                // 6-9. Row 1 holds the individual column titles.
                headerRow1.CreateCell(0).SetCellValue("分区名称");
                headerRow1.GetCell(0).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 0, 1));
                headerRow1.CreateCell(2).SetCellValue("日供水量");
                headerRow1.GetCell(2).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 2, 5));
                headerRow1.CreateCell(6).SetCellValue("夜间最小流量");
                headerRow1.GetCell(6).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 6, 9));

                HSSFRow headerRow2 = sheet1.CreateRow(1) as HSSFRow;
                headerRow2.CreateCell(0).SetCellValue("父分区");
                headerRow2.GetCell(0).CellStyle = style0;
                // NPOI column widths are in 1/256 of a character, so 6400 is about 25 characters.
                sheet1.SetColumnWidth(0, 6400);
                headerRow2.CreateCell(1).SetCellValue("当前分区");
                headerRow2.GetCell(1).CellStyle = style0;
                sheet1.SetColumnWidth(1, 6400);
                headerRow2.CreateCell(2).SetCellValue("上月平均(m³)");
                headerRow2.GetCell(2).CellStyle = style0;
                sheet1.SetColumnWidth(2, 6400);
                headerRow2.CreateCell(3).SetCellValue("前日(m³)");
                headerRow2.GetCell(3).CellStyle = style0;
                sheet1.SetColumnWidth(3, 6400);
                headerRow2.CreateCell(4).SetCellValue("当日(m³)");
                headerRow2.GetCell(4).CellStyle = style0;
                sheet1.SetColumnWidth(4, 6400);
                headerRow2.CreateCell(5).SetCellValue("增减率(%)");
                headerRow2.GetCell(5).CellStyle = style0;
                sheet1.SetColumnWidth(5, 6400);
                headerRow2.CreateCell(6).SetCellValue("上月平均(m³/h)");
                headerRow2.GetCell(6).CellStyle = style0;
                sheet1.SetColumnWidth(6, 6400);
                headerRow2.CreateCell(7).SetCellValue("前日(m³/h)");
                headerRow2.GetCell(7).CellStyle = style0;
                sheet1.SetColumnWidth(7, 6400);
                headerRow2.CreateCell(8).SetCellValue("当日(m³/h)");
                headerRow2.GetCell(8).CellStyle = style0;
                sheet1.SetColumnWidth(8, 6400);
                headerRow2.CreateCell(9).SetCellValue("出现时间");
                headerRow2.GetCell(9).CellStyle = style0;
                sheet1.SetColumnWidth(9, 6400);
                //填充表格数据
                for (int i = 0; i < list.Count; i++)
                {
                    // Data starts at row 2, below the two header rows. Only column 0 creates the
                    // row; later columns fetch it with GetRow, so column 0 must be written first.
                    sheet1.CreateRow(i + 2).CreateCell(0).SetCellValue(DBTool.ToString(list[i].parentName));
                    sheet1.GetRow(i + 2).GetCell(0).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(1).SetCellValue(list[i].areaName);
                    sheet1.GetRow(i + 2).GetCell(1).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(2).SetCellValue(list[i].lastAveSupply);
                    sheet1.GetRow(i + 2).GetCell(2).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(3).SetCellValue(list[i].eveSupply);
                    sheet1.GetRow(i + 2).GetCell(3).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(4).SetCellValue(list[i].currentSupply);
                    sheet1.GetRow(i + 2).GetCell(4).CellStyle = style2;
                    // zjl is multiplied by 100 to match the percentage header of column 5.
                    sheet1.GetRow(i + 2).CreateCell(5).SetCellValue(list[i].zjl * 100);
                    sheet1.GetRow(i + 2).GetCell(5).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(6).SetCellValue(list[i].lastAveMnf);
                    sheet1.GetRow(i + 2).GetCell(6).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(7).SetCellValue(list[i].eveMnf);
                    sheet1.GetRow(i + 2).GetCell(7).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(8).SetCellValue(list[i].currentMnf);
                    sheet1.GetRow(i + 2).GetCell(8).CellStyle = style2;
                    // appearTime goes through DBTool.ToString, so this cell holds text rather than
                    // a date value.
                    sheet1.GetRow(i + 2).CreateCell(9).SetCellValue(DBTool.ToString(list[i].appearTime));
                    sheet1.GetRow(i + 2).GetCell(9).CellStyle = style2;
                }
                // The workbook is written into one buffer and copied into a fresh MemoryStream.
                // The returned stream therefore starts at position 0, while the first buffer is
                // left at its end after Write.
                MemoryStream ms = new MemoryStream();
                excelTemplateWB.Write(ms);
                // The file name carries the export date. It is URL-encoded as UTF-8 and sent in
                // the filename*=UTF-8'' form so the Chinese characters survive in the
                // Content-Disposition header.
                string fileName = HttpUtility.UrlEncode(Path.GetFileName("DMA汇总统计日报表_" + DateTime.Now.ToString("yyyy-MM-dd") + ".xls"), Encoding.UTF8);
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                Stream stream = new MemoryStream(ms.ToArray());
                return stream;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds a fourteen-column monthly workbook from SupplyAnalysisStaData rows, using the
        /// same styling and streaming steps as the daily export.
        /// </summary>
        private Stream ExportSummaryMonthReport(List<SupplyAnalysisStaData> list)
        {
            try
            {
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                // 创建HSSFWorkBook对象(excel的文档对象)
                HSSFWorkbook excelTemplateWB = new HSSFWorkbook();
                excelTemplateWB.DocumentSummaryInformation = dsi;
                excelTemplateWB.SummaryInformation = si;
                //建立sheet对象（excel的表）
                HSSFSheet sheet1 = excelTemplateWB.CreateSheet("Sheet1") as HSSFSheet;
                //创建表头样式
                HSSFCellStyle style0 = excelTemplateWB.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font = excelTemplateWB.CreateFont() as HSSFFont;
                font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                style0.SetFont(font);
                style0.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                // Vertical centering matters here because several header cells are merged down
                // across both header rows.
                style0.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                style0.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                style0.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                style0.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                style0.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;

                //创建表体样式
                HSSFCellStyle style2 = excelTemplateWB.CreateCellStyle() as HSSFCellStyle;
                //字体样式设置
                style2.DataFormat = 49;//49代表文本格式
                NPOI.SS.UserModel.IFont font3 = excelTemplateWB.CreateFont();
                font3.FontHeightInPoints = 10;
                font3.Boldweight = 500;
                font3.FontName = "宋体";
                style2.SetFont(font3);
                style2.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                style2.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                style2.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                style2.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;

                //创建表头
                HSSFRow headerRow1 = sheet1.CreateRow(0) as HSSFRow;
                headerRow1.CreateCell(0).SetCellValue("分区名称");
                headerRow1.GetCell(0).CellStyle = style0;
                // Only 分区名称 (columns 0-1) and 用水量 (columns 3-7) span columns and get sub-titles in
                // row 1. Every other header merges rows 0-1 in its own column.
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 0, 1));
                headerRow1.CreateCell(2).SetCellValue("供水量(m³)");
                headerRow1.GetCell(2).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 2, 2));
                headerRow1.CreateCell(3).SetCellValue("用水量");
                headerRow1.GetCell(3).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 3, 7));
                headerRow1.CreateCell(8).SetCellValue("产销差(m³)");
                headerRow1.GetCell(8).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 8, 8));
                headerRow1.CreateCell(9).SetCellValue("产销差率(%)");
                headerRow1.GetCell(9).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 9, 9));
                headerRow1.CreateCell(10).SetCellValue("漏水量(m³)");
                headerRow1.GetCell(10).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 10, 10));
                headerRow1.CreateCell(11).SetCellValue("漏损率(%)");
                headerRow1.GetCell(11).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 11, 11));
                headerRow1.CreateCell(12).SetCellValue("漏损率环比(%)");
                headerRow1.GetCell(12).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 12, 12));
                headerRow1.CreateCell(13).SetCellValue("漏损率同比(%)");
                headerRow1.GetCell(13).CellStyle = style0;
                sheet1.AddMergedRegion(new CellRangeAddress(0, 1, 13, 13));

                HSSFRow headerRow2 = sheet1.CreateRow(1) as HSSFRow;
                headerRow2.CreateCell(0).SetCellValue("父分区");
                headerRow2.GetCell(0).CellStyle = style0;
                sheet1.SetColumnWidth(0, 6400);
                headerRow2.CreateCell(1).SetCellValue("当前分区");
                headerRow2.GetCell(1).CellStyle = style0;
                sheet1.SetColumnWidth(1, 6400);
                // Column 2 gets no row-1 cell because its header is merged down from row 0.
                headerRow2.CreateCell(3).SetCellValue("计费售水(m³)");
                headerRow2.GetCell(3).CellStyle = style0;
                // 1024 * 5 = 5120 units, about 20 characters, which is narrower than the 6400 used
                // for the two name columns.
                sheet1.SetColumnWidth(2, 1024 * 5);
                sheet1.SetColumnWidth(3, 1024 * 5);
                headerRow2.CreateCell(4).SetCellValue("占比(%)");
                headerRow2.GetCell(4).CellStyle = style0;
                sheet1.SetColumnWidth(4, 1024 * 5);
                headerRow2.CreateCell(5).SetCellValue("免费用水(m³)");
                headerRow2.GetCell(5).CellStyle = style0;
                sheet1.SetColumnWidth(5, 1024 * 5);
                headerRow2.CreateCell(6).SetCellValue("占比(%)");
                headerRow2.GetCell(6).CellStyle = style0;
                sheet1.SetColumnWidth(6, 1024 * 5);
                headerRow2.CreateCell(7).SetCellValue("合计(m³)");
                headerRow2.GetCell(7).CellStyle = style0;
                sheet1.SetColumnWidth(7, 1024 * 5);
                sheet1.SetColumnWidth(8, 1024 * 5);
                sheet1.SetColumnWidth(9, 1024 * 5);
                sheet1.SetColumnWidth(10, 1024 * 5);
                sheet1.SetColumnWidth(11, 1024 * 5);
                sheet1.SetColumnWidth(12, 1024 * 5);
                sheet1.SetColumnWidth(13, 1024 * 5);
                //填充表格数据
                for (int i = 0; i < list.Count; i++)
                {
                    // Same row pattern as the daily export: column 0 creates row i + 2 and later
                    // columns reuse it.
                    sheet1.CreateRow(i + 2).CreateCell(0).SetCellValue(DBTool.ToString(list[i].parentName));
                    sheet1.GetRow(i + 2).GetCell(0).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(1).SetCellValue(list[i].areaName);
                    sheet1.GetRow(i + 2).GetCell(1).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(2).SetCellValue(list[i].supply);
                    sheet1.GetRow(i + 2).GetCell(2).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(3).SetCellValue(list[i].sellWater);
                    sheet1.GetRow(i + 2).GetCell(3).CellStyle = style2;
                    // Ratios are stored as fractions and scaled by 100 to match the percentage
                    // headers.
                    sheet1.GetRow(i + 2).CreateCell(4).SetCellValue(list[i].sellRatio * 100);
                    sheet1.GetRow(i + 2).GetCell(4).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(5).SetCellValue(list[i].freeWater);
                    sheet1.GetRow(i + 2).GetCell(5).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(6).SetCellValue(list[i].freeRatio * 100);
                    sheet1.GetRow(i + 2).GetCell(6).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(7).SetCellValue(list[i].useTotal);
                    sheet1.GetRow(i + 2).GetCell(7).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(8).SetCellValue(list[i].nrw);
                    sheet1.GetRow(i + 2).GetCell(8).CellStyle = style2;
                    // nrwRate, leakageRate and leakageRateTb are passed through DBTool.ToString,
                    // so those three cells hold text, while the other figures are written as
                    // numbers.
                    sheet1.GetRow(i + 2).CreateCell(9).SetCellValue(DBTool.ToString(list[i].nrwRate * 100));
                    sheet1.GetRow(i + 2).GetCell(9).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(10).SetCellValue(list[i].leakageWater);
                    sheet1.GetRow(i + 2).GetCell(10).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(11).SetCellValue(DBTool.ToString(list[i].leakageRate * 100));
                    sheet1.GetRow(i + 2).GetCell(11).CellStyle = style2;
                    // leakageRateHb comes straight from the posted data; neither query method in
                    // this file assigns it.
                    sheet1.GetRow(i + 2).CreateCell(12).SetCellValue((list[i].leakageRateHb) * 100);
                    sheet1.GetRow(i + 2).GetCell(12).CellStyle = style2;
                    sheet1.GetRow(i + 2).CreateCell(13).SetCellValue(DBTool.ToString(list[i].leakageRateTb * 100));
                    sheet1.GetRow(i + 2).GetCell(13).CellStyle = style2;
                }
                // Same buffering, file naming and header steps as the daily export. Only the file
                // name prefix differs.
                MemoryStream ms = new MemoryStream();
                excelTemplateWB.Write(ms);
                string fileName = HttpUtility.UrlEncode(Path.GetFileName("DMA汇总统计月报表_" + DateTime.Now.ToString("yyyy-MM-dd") + ".xls"), Encoding.UTF8);
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                Stream stream = new MemoryStream(ms.ToArray());
                return stream;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
