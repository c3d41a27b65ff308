/*
 * Turns one year of sensor history into a monthly process-parameter report, and writes such
 * reports into an Excel template for download. ProcessParamYearReport1Query runs one grouped SQL
 * query over eighteen sensors through GetScadaTable. It pivots the rows into one
 * ProcessParamReportItem1 per month that has data, then appends a summary row.
 * ExportProcessParam1Report picks the daily, monthly or yearly query by reportType, fills the
 * first sheet of a template workbook from row index 7 downward, and returns the workbook as an
 * attachment stream. Values travel as strings from the queries into text cells, so the export does
 * no number formatting of its own.
 */
using CityServer.DalriTra.supportClasses;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CityServer.DalriTra.util;
using System.ServiceModel;
using System.Web;
using System.Linq;
using System.ServiceModel.Web;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using CityServer.DataTypes;
using CityServer.Lawer;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Returns either an empty list or the months in ascending order followed by one summary
        /// row. A non-numeric year fails at Convert.ToInt32 and reaches the caller through the
        /// rethrow at the end.
        /// </summary>
        public List<ProcessParamReportItem1> ProcessParamYearReport1Query(string queryYear) //工艺参数报表查询
        {
            List<ProcessParamReportItem1> result = new List<ProcessParamReportItem1>();
            try
            {
                // A null, empty or whitespace year returns the empty list before any query runs.
                if (string.IsNullOrWhiteSpace(queryYear))
                {
                    return result;
                }
                // These IDs must stay in step with the dt.Select filters below. A sensor that is
                // selected but never read is ignored. A sensor that is read but not selected
                // always comes out as "0".
                string sensorCodes = "1,34,11,5,3,7,31,227,228,229,230,231,232,233,234,236,237,238";
                sensorCodes = QuickConvert.ToCommaString(sensorCodes, "");
                // Station type, station, sensor type and sensor are inner-joined to the history
                // table, so a sensor whose station has no matching StationType row drops out.
                // Grouping by month and sensor gives each sensor at most one row per month. For
                // the sensor type named 累计流量 the value is the largest minus the smallest reading
                // in the month; every other type gets the monthly mean. ValueTime here holds the
                // month number 1 to 12, not a date.
                string querysql = @"select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then 
                            MAX(e.Value)-MIN(e.Value) else avg(e.Value) end as Value,month(e.ValueTime) as ValueTime 
                            from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in (" + sensorCodes + @") 
                            and e.ValueTime>='{0}' and e.ValueTime<'{1}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            month(e.ValueTime),d.ID,c.Name,d.ShortName order by month(e.ValueTime)";
                // Fills the half-open range of one calendar year: for year N the filter is
                // ValueTime >= 'N-1-1' and < '(N+1)-1-1', so a reading stamped exactly at the
                // start of the next year is excluded.
                querysql = string.Format(querysql, queryYear + "-1-1", (Convert.ToInt32(queryYear) + 1) + "-1-1");
                DataTable dt = GetScadaTable(querysql);
                // A null or empty table returns the empty list, with no summary row.
                if (dt == null || dt.Rows.Count <= 0)
                {
                    return result;
                }
                // Collects the distinct month numbers as strings in the order the rows arrive.
                // Because the query orders by month, the list is ascending. A month with no
                // reading from any selected sensor gets no report row at all.
                List<string> dateList = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string time = dt.Rows[i]["ValueTime"].ToString();
                    if (!dateList.Contains(time))
                    {
                        dateList.Add(time);
                    }
                }
                // Running total behind jc_ljll. It adds the already divided and rounded monthly
                // flow values, not the raw query values.
                double ljll = 0;
                for (int i = 0; i < dateList.Count; i++)
                {
                    ProcessParamReportItem1 processItem = new ProcessParamReportItem1();
                    processItem.time = dateList.ElementAt(i);
                    // Each column is looked up with a DataTable.Select filter on sensor ID and
                    // month. Only the first match is used, and a missing sensor-month gives the
                    // string "0" rather than an empty cell.
                    var findRows = dt.Select("ID=1 and ValueTime='" + dateList.ElementAt(i) + "'");
                    // Sensor 1 is divided by 1000 before rounding, so a monthly value of 123456
                    // becomes "123.46".
                    processItem.jc_ll = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0) / 1000, 2).ToString() : "0";
                    // Example: monthly jc_ll values of 120.5 and then 100.25 give jc_ljll "120.5"
                    // and then "220.75".
                    ljll += Math.Round(QuickConvert.ToDouble(processItem.jc_ll, 0), 2);
                    processItem.jc_ljll = ljll.ToString();
                    findRows = dt.Select("ID=34 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.jc_t = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=11 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.jc_ph = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=5 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.jc_ss = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=3 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.jc_cod = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=7 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.jc_nh = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=31 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.jc_tds = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=227 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.cgs_yw1 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=228 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.cgs_yw2 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=229 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.cgs_ywc1 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=230 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.cgs_ywc2 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=231 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.cgs_ywc3 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=232 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.xgs_yw = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=233 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.xgs_ywc1 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=234 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.xgs_ywc2 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=236 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.xgs_ywc3 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=237 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.mcc_dl1 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    findRows = dt.Select("ID=238 and ValueTime='" + dateList.ElementAt(i) + "'");
                    processItem.mcc_dl2 = findRows.Length > 0 ? Math.Round(QuickConvert.ToDouble(findRows[0]["Value"], 0), 2).ToString() : "0";
                    // Rows are added in dateList order, so the summary loop and the export see the
                    // months in ascending order.
                    result.Add(processItem);
                }
                // The summary row sums jc_ll and averages every other column over the months
                // that have a reading for that sensor. For example, pH 7 and 8 plus one missing
                // month gives 7.5.
                if (result.Count > 0)
                {
                    // The summary row's label names both operations used below: a total for flow
                    // and averages for the other columns.
                    ProcessParamReportItem1 jz = new ProcessParamReportItem1();
                    jz.time = "平均/累计";
                    double jc_ll = 0;
                    double jc_t = 0;
                    double jc_ph = 0;
                    double jc_ss = 0;
                    double jc_cod = 0;
                    double jc_nh = 0;
                    double jc_tds = 0;
                    double cgs_yw1 = 0;
                    double cgs_yw2 = 0;
                    double cgs_ywc1 = 0;
                    double cgs_ywc2 = 0;
                    double cgs_ywc3 = 0;
                    double xgs_yw = 0;
                    double xgs_ywc1 = 0;
                    double xgs_ywc2 = 0;
                    double xgs_ywc3 = 0;
                    double mcc_dl1 = 0;
                    double mcc_dl2 = 0;
                    // The sums parse back the strings stored above, so a "0" written for a missing
                    // month adds nothing to the column total.
                    for (int i = 0; i < result.Count; i++)
                    {
                        jc_ll += QuickConvert.ToDouble(result.ElementAt(i).jc_ll, 0);
                        jc_t += QuickConvert.ToDouble(result.ElementAt(i).jc_t, 0);
                        jc_ph += QuickConvert.ToDouble(result.ElementAt(i).jc_ph, 0);
                        jc_ss += QuickConvert.ToDouble(result.ElementAt(i).jc_ss, 0);
                        jc_cod += QuickConvert.ToDouble(result.ElementAt(i).jc_cod, 0);
                        jc_nh += QuickConvert.ToDouble(result.ElementAt(i).jc_nh, 0);
                        jc_tds += QuickConvert.ToDouble(result.ElementAt(i).jc_tds, 0);
                        cgs_yw1 += QuickConvert.ToDouble(result.ElementAt(i).cgs_yw1, 0);
                        cgs_yw2 += QuickConvert.ToDouble(result.ElementAt(i).cgs_yw2, 0);
                        cgs_ywc1 += QuickConvert.ToDouble(result.ElementAt(i).cgs_ywc1, 0);
                        cgs_ywc2 += QuickConvert.ToDouble(result.ElementAt(i).cgs_ywc2, 0);
                        cgs_ywc3 += QuickConvert.ToDouble(result.ElementAt(i).cgs_ywc3, 0);
                        xgs_yw += QuickConvert.ToDouble(result.ElementAt(i).xgs_yw, 0);
                        xgs_ywc1 += QuickConvert.ToDouble(result.ElementAt(i).xgs_ywc1, 0);
                        xgs_ywc2 += QuickConvert.ToDouble(result.ElementAt(i).xgs_ywc2, 0);
                        xgs_ywc3 += QuickConvert.ToDouble(result.ElementAt(i).xgs_ywc3, 0);
                        mcc_dl1 += QuickConvert.ToDouble(result.ElementAt(i).mcc_dl1, 0);
                        mcc_dl2 += QuickConvert.ToDouble(result.ElementAt(i).mcc_dl2, 0);
                    }
                    // The flow total is the sum of the scaled monthly values, which is the same
                    // quantity the last month's jc_ljll accumulated.
                    jz.jc_ll = Math.Round(jc_ll, 2).ToString();
                    // The cumulative column is left empty in the summary row, and the export
                    // writes it as an empty cell.
                    jz.jc_ljll = "";
                    // Each remaining column passes the table, its sensor ID and its column sum to
                    // AvgOverSensorHours, and rounds the returned value to two places. The ID
                    // given here must be the same one used for that column in the month loop
                    // above, or the sum and the lookup describe different sensors.
                    jz.jc_t = Math.Round(AvgOverSensorHours(dt, 34, jc_t), 2).ToString();
                    jz.jc_ph = Math.Round(AvgOverSensorHours(dt, 11, jc_ph), 2).ToString();
                    jz.jc_ss = Math.Round(AvgOverSensorHours(dt, 5, jc_ss), 2).ToString();
                    jz.jc_cod = Math.Round(AvgOverSensorHours(dt, 3, jc_cod), 2).ToString();
                    jz.jc_nh = Math.Round(AvgOverSensorHours(dt, 7, jc_nh), 2).ToString();
                    jz.jc_tds = Math.Round(AvgOverSensorHours(dt, 31, jc_tds), 2).ToString();
                    jz.cgs_yw1 = Math.Round(AvgOverSensorHours(dt, 227, cgs_yw1), 2).ToString();
                    jz.cgs_yw2 = Math.Round(AvgOverSensorHours(dt, 228, cgs_yw2), 2).ToString();
                    jz.cgs_ywc1 = Math.Round(AvgOverSensorHours(dt, 229, cgs_ywc1), 2).ToString();
                    jz.cgs_ywc2 = Math.Round(AvgOverSensorHours(dt, 230, cgs_ywc2), 2).ToString();
                    jz.cgs_ywc3 = Math.Round(AvgOverSensorHours(dt, 231, cgs_ywc3), 2).ToString();
                    jz.xgs_yw = Math.Round(AvgOverSensorHours(dt, 232, xgs_yw), 2).ToString();
                    jz.xgs_ywc1 = Math.Round(AvgOverSensorHours(dt, 233, xgs_ywc1), 2).ToString();
                    jz.xgs_ywc2 = Math.Round(AvgOverSensorHours(dt, 234, xgs_ywc2), 2).ToString();
                    jz.xgs_ywc3 = Math.Round(AvgOverSensorHours(dt, 236, xgs_ywc3), 2).ToString();
                    jz.mcc_dl1 = Math.Round(AvgOverSensorHours(dt, 237, mcc_dl1), 2).ToString();
                    jz.mcc_dl2 = Math.Round(AvgOverSensorHours(dt, 238, mcc_dl2), 2).ToString();
                    result.Add(jz);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a non-numeric year or an SQL error, reaches the caller as a
                // plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Any reportType other than "day" or "month", null included, is treated as a year. The
        /// time argument goes unchanged to the chosen query, into the caption, and into the
        /// download file name.
        /// </summary>
        public Stream ExportProcessParam1Report(string reportType, string time) //导出工艺参数报表1
        {
            List<ProcessParamReportItem1> tableData;
            string time1 = "";
            if (reportType == "day")
            {
                tableData = ProcessParamDailyReport1Query(time);
                time1 = "查询日期：" + time;
            }
            else if (reportType == "month")
            {
                tableData = ProcessParamMonthReport1Query(time);
                time1 = "查询月份：" + time;
            }
            else
            {
                tableData = ProcessParamYearReport1Query(time);
                time1 = "查询年份：" + time;
            }
            // The template path is built from configuration. If the file is not at this location,
            // the FileStream constructor throws before any row is written, and it does so outside
            // the try block.
            string rootPath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";
            HSSFWorkbook workbook = null;
            // HSSFWorkbook parses the whole stream when it is constructed, so the file is closed
            // before the sheet is edited. The file is opened read-only, and the template on disk
            // is not changed.
            using (FileStream excel = new FileStream(rootPath + "\\监管平台\\天津生态城污水处理厂工艺参数报表-1.xls", FileMode.Open, FileAccess.Read))
            {
                workbook = new HSSFWorkbook(excel);
            }
            HSSFSheet sheet = (HSSFSheet)workbook.GetSheetAt(0);
            // cellStyle4 has no borders and is used only for the caption. cellStyle2 has medium
            // borders on all four sides and is used for every table cell. Both share font2.
            var cellStyle2 = (HSSFCellStyle)workbook.CreateCellStyle();
            var cellStyle4 = (HSSFCellStyle)workbook.CreateCellStyle();
            cellStyle4.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle4.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle4.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle4.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle4.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            cellStyle2.BorderBottom = NPOI.SS.UserModel.BorderStyle.Medium;  
            cellStyle2.BorderTop = NPOI.SS.UserModel.BorderStyle.Medium;  
            cellStyle2.BorderLeft = NPOI.SS.UserModel.BorderStyle.Medium; 
            cellStyle2.BorderRight = NPOI.SS.UserModel.BorderStyle.Medium; 
            cellStyle2.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            // The "@" format marks the cells as text, in line with the string values written into
            // them below.
            cellStyle2.DataFormat = workbook.CreateDataFormat().GetFormat("@");//文本格式
            var font2 = workbook.CreateFont();
            font2.FontHeightInPoints = 10;
            // A weight of 500 lies between the normal weight of 400 and the bold weight of 700.
            font2.Boldweight = 500;
            font2.FontName = "宋体";
            cellStyle2.SetFont(font2);
            cellStyle4.SetFont(font2);
            try
            {
                // Row index 2, column index 1 (cell B3) receives the caption, such as "查询年份："
                // followed by the time argument.
                sheet.CreateRow(2).CreateCell(1).SetCellValue(time1);
                sheet.GetRow(2).GetCell(1).CellStyle = cellStyle4;
                for (int i = 0; i < tableData.Count; i++)
                {
                    // Data starts at row index 7 (Excel row 8), one row per item. A full year of
                    // twelve months plus the summary fills indexes 7 to 19. Column indexes 1 to 20
                    // (B to U) follow the field order written here, and that order decides which
                    // template column each field lands in.
                    sheet.CreateRow(i + 7).CreateCell(1).SetCellValue(tableData[i].time);
                    sheet.GetRow(i + 7).GetCell(1).CellStyle = cellStyle2;
                    // Every value is written with the string overload of SetCellValue, so numbers
                    // such as "0" or "123.46" are stored as text cells.
                    sheet.GetRow(i + 7).CreateCell(2).SetCellValue(tableData[i].jc_ll);
                    sheet.GetRow(i + 7).GetCell(2).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(3).SetCellValue(tableData[i].jc_ljll);
                    sheet.GetRow(i + 7).GetCell(3).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(4).SetCellValue(tableData[i].jc_t);
                    sheet.GetRow(i + 7).GetCell(4).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(5).SetCellValue(tableData[i].jc_ph);
                    sheet.GetRow(i + 7).GetCell(5).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(6).SetCellValue(tableData[i].jc_ss);
                    sheet.GetRow(i + 7).GetCell(6).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(7).SetCellValue(tableData[i].jc_cod);
                    sheet.GetRow(i + 7).GetCell(7).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(8).SetCellValue(tableData[i].jc_nh);
                    sheet.GetRow(i + 7).GetCell(8).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(9).SetCellValue(tableData[i].jc_tds);
                    sheet.GetRow(i + 7).GetCell(9).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(10).SetCellValue(tableData[i].cgs_yw1);
                    sheet.GetRow(i + 7).GetCell(10).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(11).SetCellValue(tableData[i].cgs_yw2);
                    sheet.GetRow(i + 7).GetCell(11).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(12).SetCellValue(tableData[i].cgs_ywc1);
                    sheet.GetRow(i + 7).GetCell(12).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(13).SetCellValue(tableData[i].cgs_ywc2);
                    sheet.GetRow(i + 7).GetCell(13).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(14).SetCellValue(tableData[i].cgs_ywc3);
                    sheet.GetRow(i + 7).GetCell(14).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(15).SetCellValue(tableData[i].xgs_yw);
                    sheet.GetRow(i + 7).GetCell(15).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(16).SetCellValue(tableData[i].xgs_ywc1);
                    sheet.GetRow(i + 7).GetCell(16).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(17).SetCellValue(tableData[i].xgs_ywc2);
                    sheet.GetRow(i + 7).GetCell(17).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(18).SetCellValue(tableData[i].xgs_ywc3);
                    sheet.GetRow(i + 7).GetCell(18).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(19).SetCellValue(tableData[i].mcc_dl1);
                    sheet.GetRow(i + 7).GetCell(19).CellStyle = cellStyle2;
                    sheet.GetRow(i + 7).CreateCell(20).SetCellValue(tableData[i].mcc_dl2);
                    sheet.GetRow(i + 7).GetCell(20).CellStyle = cellStyle2;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // Writing leaves ms positioned at its end. Copying its bytes into a new MemoryStream
            // gives the response a stream positioned at 0.
            MemoryStream ms = new MemoryStream();
            workbook.Write(ms);
            // Path.GetFileName keeps only the part after the last path separator, so a time
            // containing '/' or '\' would shorten the name. The result is URL-encoded as UTF-8 for
            // the header.
            string fileName = HttpUtility.UrlEncode(Path.GetFileName("示例污水处理厂工艺参数报表-1_" + time + ".xls"), Encoding.UTF8);
            // The filename* form with the UTF-8'' prefix carries the encoded non-ASCII name.
            // WebOperationContext.Current must be non-null, so this line only succeeds inside a
            // WCF web request.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            return new MemoryStream(ms.ToArray());
        }
    }
}
