/*
 * Builds two kinds of report from the plant databases. The yearly process-parameter query averages
 * fourteen sensors per calendar month from the history table and adds a closing average/total row.
 * The export method picks the day, month or year query, fills a first-sheet .xls template through
 * NPOI and returns it as a download stream. The pump query runs a stored procedure, then comNoEnd
 * fills duration and flow for detail rows lacking a start or stop time, then sumFlow writes
 * per-pump totals into summary rows. That order matters, because sumFlow adds up the values
 * comNoEnd writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CityServer.DalriTra
{
    using CityServer.DalriTra.supportClasses;
    using CityServer.DalriTra.util;
    using Newtonsoft.Json;
    using System.Data.SqlClient;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;

    public partial class REST : IREST
    {
        /// <summary>
        /// 工艺参数报表查询-年报4
        /// </summary>
        /// <param name="queryYear">查询年</param>
        /// <returns></returns>
        public List<ProcessParamReportItem4> ProcessParamYearReport4Query(string queryYear)
        {
            // Blank input and an empty result both give an empty list, never null; callers such as
            // the export rely on that.
            List<ProcessParamReportItem4> o = new List<ProcessParamReportItem4>();
            try
            {
                // A non-blank but non-numeric year gets past this check and fails later in
                // Convert.ToInt32; the catch below rethrows it.
                if (String.IsNullOrWhiteSpace(queryYear))
                    return o;
                // The fourteen sensor IDs here must match the IDs used in the per-month Select
                // filters and the summary calls below; adding a sensor means touching all three
                // places.
                string sids = "272,273,274,275,276,277,278,279,280,281,282,283,284,285";//综合数据传感器id
                sids = QuickConvert.ToCommaString(sids, "");
                // The SQL groups by month(ValueTime), so each result row is one sensor's average
                // over one calendar month, and ValueTime holds a month number from 1 to 12, not a
                // date.
                string sql = @"select d.ID,c.Name,d.ShortName,avg(e.Value) as Value,month(e.ValueTime) as 
                            ValueTime from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in (" + sids + @") 
                            and e.ValueTime>='{0}' and e.ValueTime<'{1}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            month(e.ValueTime),d.ID,c.Name,d.ShortName order by month(e.ValueTime)";

                // Builds a half-open year range: for queryYear "Y" the filter becomes ValueTime >=
                // 'Y-1-1' and < '(Y+1)-1-1', so the whole year is covered and nothing of the next
                // year.
                sql = string.Format(sql, queryYear + "-1-1", Convert.ToInt32(queryYear) + 1 + "-1-1");

                DataTable DTable = GetScadaTable(sql);

                if (DTable == null || DTable.Rows.Count <= 0)
                    return o;

                // Collects the distinct month numbers as strings. Because the SQL orders by month,
                // the list comes out ascending, e.g. "1","2","3".
                List<string> cTime = new List<string>();
                for (int a = 0; a < DTable.Rows.Count; a++)
                {
                    string aa = DTable.Rows[a]["ValueTime"].ToString();
                    if (!cTime.Contains(aa))
                        cTime.Add(aa);
                }

                // One report row per month that has any data. Sensors with no reading in that
                // month still appear, with the value "0".
                for (int b = 0; b < cTime.Count; b++)
                {
                    ProcessParamReportItem4 rrr = new ProcessParamReportItem4();
                    rrr.time = cTime.ElementAt(b);

                    // The filter compares ValueTime as text against the month string taken from
                    // the same table, so the match is exact. Only the first matching row is used;
                    // the grouping yields at most one per sensor and month. An average of 7.456 is
                    // stored as "7.46".
                    DataRow[] rows = DTable.Select("ID=272 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.swc_ado = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=273 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.swc_aorp = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=274 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.swc_bdo = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=275 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.swc_borp = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=276 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.swc_cdo = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=277 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.swc_corp = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=278 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.swc_ddo = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=279 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.swc_dorp = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=280 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.nsts_awnll = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=281 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.nsts_ajyll = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=282 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.nsts_bwnll = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=283 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.nsts_bjyll = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=284 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.nsts_cwnll = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = DTable.Select("ID=285 and ValueTime='" + cTime.ElementAt(b) + "'");
                    rrr.nsts_cjyll = rows.Length != 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    o.Add(rrr);
                }


                // The summary row is appended after all month rows, so it is always last; the
                // export writes it directly below the final month.
                if (o.Count > 0)
                {
                    ProcessParamReportItem4 r = new ProcessParamReportItem4();
                    r.time = "平均/累计";

                    double sum_swc_ado = 0, sum_swc_aorp = 0, sum_swc_bdo = 0, sum_swc_borp = 0, sum_swc_cdo = 0, sum_swc_corp = 0, sum_swc_ddo = 0, sum_swc_dorp = 0,
                        sum_nsts_awnll = 0, sum_nsts_ajyll = 0, sum_nsts_bwnll = 0, sum_nsts_bjyll = 0, sum_nsts_cwnll = 0, sum_nsts_cjyll = 0;

                    // The sums re-parse the already rounded month strings, so totals are built
                    // from two-decimal monthly values, and months missing a sensor add 0.
                    for (int c = 0; c < o.Count; c++)
                    {
                        sum_swc_ado = sum_swc_ado + QuickConvert.ToDouble(o.ElementAt(c).swc_ado, 0);
                        sum_swc_aorp = sum_swc_aorp + QuickConvert.ToDouble(o.ElementAt(c).swc_aorp, 0);
                        sum_swc_bdo = sum_swc_bdo + QuickConvert.ToDouble(o.ElementAt(c).swc_bdo, 0);
                        sum_swc_borp = sum_swc_borp + QuickConvert.ToDouble(o.ElementAt(c).swc_borp, 0);
                        sum_swc_cdo = sum_swc_cdo + QuickConvert.ToDouble(o.ElementAt(c).swc_cdo, 0);
                        sum_swc_corp = sum_swc_corp + QuickConvert.ToDouble(o.ElementAt(c).swc_corp, 0);
                        sum_swc_ddo = sum_swc_ddo + QuickConvert.ToDouble(o.ElementAt(c).swc_ddo, 0);
                        sum_swc_dorp = sum_swc_dorp + QuickConvert.ToDouble(o.ElementAt(c).swc_dorp, 0);
                        sum_nsts_awnll = sum_nsts_awnll + QuickConvert.ToDouble(o.ElementAt(c).nsts_awnll, 0);
                        sum_nsts_ajyll = sum_nsts_ajyll + QuickConvert.ToDouble(o.ElementAt(c).nsts_ajyll, 0);
                        sum_nsts_bwnll = sum_nsts_bwnll + QuickConvert.ToDouble(o.ElementAt(c).nsts_bwnll, 0);
                        sum_nsts_bjyll = sum_nsts_bjyll + QuickConvert.ToDouble(o.ElementAt(c).nsts_bjyll, 0);
                        sum_nsts_cwnll = sum_nsts_cwnll + QuickConvert.ToDouble(o.ElementAt(c).nsts_cwnll, 0);
                        sum_nsts_cjyll = sum_nsts_cjyll + QuickConvert.ToDouble(o.ElementAt(c).nsts_cjyll, 0);
                    }

                    // Each summary cell is whatever AvgOverSensorHours returns for the table, the
                    // sensor ID and that sensor's monthly sum, rounded to two places. Any
                    // weighting or divisor is decided inside that call, not here.
                    r.swc_ado = Math.Round(AvgOverSensorHours(DTable, 272, sum_swc_ado), 2).ToString();
                    r.swc_aorp = Math.Round(AvgOverSensorHours(DTable, 273, sum_swc_aorp), 2).ToString();
                    r.swc_bdo = Math.Round(AvgOverSensorHours(DTable, 274, sum_swc_bdo), 2).ToString();
                    r.swc_borp = Math.Round(AvgOverSensorHours(DTable, 275, sum_swc_borp), 2).ToString();
                    r.swc_cdo = Math.Round(AvgOverSensorHours(DTable, 276, sum_swc_cdo), 2).ToString();
                    r.swc_corp = Math.Round(AvgOverSensorHours(DTable, 277, sum_swc_corp), 2).ToString();
                    r.swc_ddo = Math.Round(AvgOverSensorHours(DTable, 278, sum_swc_ddo), 2).ToString();
                    r.swc_dorp = Math.Round(AvgOverSensorHours(DTable, 279, sum_swc_dorp), 2).ToString();
                    r.nsts_awnll = Math.Round(AvgOverSensorHours(DTable, 280, sum_nsts_awnll), 2).ToString();
                    r.nsts_ajyll = Math.Round(AvgOverSensorHours(DTable, 281, sum_nsts_ajyll), 2).ToString();
                    r.nsts_bwnll = Math.Round(AvgOverSensorHours(DTable, 282, sum_nsts_bwnll), 2).ToString();
                    r.nsts_bjyll = Math.Round(AvgOverSensorHours(DTable, 283, sum_nsts_bjyll), 2).ToString();
                    r.nsts_cwnll = Math.Round(AvgOverSensorHours(DTable, 284, sum_nsts_cwnll), 2).ToString();
                    r.nsts_cjyll = Math.Round(AvgOverSensorHours(DTable, 285, sum_nsts_cjyll), 2).ToString();
                    o.Add(r);
                }

            }
            catch (Exception ex)
            {
                // Any failure reaches the caller as a plain Exception carrying only the original
                // message text.
                throw new Exception(ex.Message);
            }
            return o;
        }

        /// <summary>
        /// reportType "day" or "month" picks those queries; any other value, null included, falls
        /// through to the yearly query. time is passed on unchanged and also appears in the sheet
        /// title and the file name.
        /// </summary>
        public System.IO.Stream ExportProcessParam4Report(string reportType, string time)
        {
            List<ProcessParamReportItem4> o;
            string str1 = "";

            if (reportType == "day")
            {
                o = this.ProcessParamDailyReport4Query(time);
                str1 = "查询日期：" + time;
            }
            else if (reportType == "month")
            {
                o = this.ProcessParamMonthReport4Query(time);
                str1 = "查询月份：" + time;
            }
            else
            {
                o = this.ProcessParamYearReport4Query(time);
                str1 = "查询年份：" + time;
            }

            // The template folder is built from configuration values. The template is opened
            // read-only and closed as soon as NPOI has loaded it, so edits happen only in memory
            // and the file on disk is never changed.
            string str2 = CityServer.Lawer.AppHome.ConfigCenter + "\\" + CityServer.Lawer.AppConfigXml.SolutionName + "\\ExcelTemplet"; 
            NPOI.HSSF.UserModel.HSSFWorkbook workbook = null;
            using (System.IO.FileStream fileStream = new System.IO.FileStream(str2 + "\\监管平台\\天津生态城污水处理厂工艺参数报表-4.xls", System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(fileStream);
            }
            NPOI.HSSF.UserModel.HSSFSheet sheetAt = (NPOI.HSSF.UserModel.HSSFSheet)workbook.GetSheetAt(0);

            // Two styles share one font: style (no borders) is used for the title cell, and
            // cellStyle (medium borders, text format) for every data cell.
            NPOI.HSSF.UserModel.HSSFCellStyle cellStyle = (NPOI.HSSF.UserModel.HSSFCellStyle)workbook.CreateCellStyle();
            NPOI.HSSF.UserModel.HSSFCellStyle style = (NPOI.HSSF.UserModel.HSSFCellStyle)workbook.CreateCellStyle();
            //不要边框 但是有背景色
            style.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            style.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            style.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            style.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            style.FillForegroundColor = 9;


            cellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle.FillForegroundColor = 9;
            // "@" is Excel's text number format, so the string values written below display
            // exactly as formatted, e.g. "7.46", and are not converted back to numbers.
            cellStyle.DataFormat = workbook.CreateDataFormat().GetFormat("@");//设置单元格文本格式



            NPOI.SS.UserModel.IFont font = workbook.CreateFont();
            font.FontHeightInPoints = 10;
            font.Boldweight = 500;
            font.FontName = "宋体";
            cellStyle.SetFont(font);
            style.SetFont(font);

            try
            {
                // Row and column indexes are zero-based, so the query caption lands in the third
                // row, second column of the template.
                sheetAt.CreateRow(2).CreateCell(1).SetCellValue(str1);
                sheetAt.GetRow(2).GetCell(1).CellStyle = style;
                // Data begins at zero-based row 7, and item i goes to row i+7, columns 1 through
                // 15 in field order. A full year of 12 months plus the summary fills rows 7 to 19.
                for (int index = 0; index < o.Count; ++index)
                {
                    sheetAt.CreateRow(index + 7).CreateCell(1).SetCellValue(o[index].time);
                    sheetAt.GetRow(index + 7).GetCell(1).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(2).SetCellValue(o[index].swc_ado);
                    sheetAt.GetRow(index + 7).GetCell(2).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(3).SetCellValue(o[index].swc_aorp);
                    sheetAt.GetRow(index + 7).GetCell(3).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(4).SetCellValue(o[index].swc_bdo);
                    sheetAt.GetRow(index + 7).GetCell(4).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(5).SetCellValue(o[index].swc_borp);
                    sheetAt.GetRow(index + 7).GetCell(5).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(6).SetCellValue(o[index].swc_cdo);
                    sheetAt.GetRow(index + 7).GetCell(6).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(7).SetCellValue(o[index].swc_corp);
                    sheetAt.GetRow(index + 7).GetCell(7).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(8).SetCellValue(o[index].swc_ddo);
                    sheetAt.GetRow(index + 7).GetCell(8).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(9).SetCellValue(o[index].swc_dorp);
                    sheetAt.GetRow(index + 7).GetCell(9).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(10).SetCellValue(o[index].nsts_awnll);
                    sheetAt.GetRow(index + 7).GetCell(10).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(11).SetCellValue(o[index].nsts_ajyll);
                    sheetAt.GetRow(index + 7).GetCell(11).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(12).SetCellValue(o[index].nsts_bwnll);
                    sheetAt.GetRow(index + 7).GetCell(12).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(13).SetCellValue(o[index].nsts_bjyll);
                    sheetAt.GetRow(index + 7).GetCell(13).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(14).SetCellValue(o[index].nsts_cwnll);
                    sheetAt.GetRow(index + 7).GetCell(14).CellStyle = cellStyle;
                    sheetAt.GetRow(index + 7).CreateCell(15).SetCellValue(o[index].nsts_cjyll);
                    sheetAt.GetRow(index + 7).GetCell(15).CellStyle = cellStyle;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // Writing into one stream and returning a new stream over its bytes gives the caller a
            // stream positioned at 0. Returning the written stream directly would leave its
            // position at the end.
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            workbook.Write(memoryStream);
            // The file name is URL-encoded as UTF-8 and sent in the filename*=UTF-8'' form, so the
            // non-ASCII name survives in the download header.
            string str3 = System.Web.HttpUtility.UrlEncode(System.IO.Path.GetFileName("示范新区污水处理厂工艺参数报表-4_" + time + ".xls"), System.Text.Encoding.UTF8);
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + str3);
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            return new System.IO.MemoryStream(memoryStream.ToArray());
        }

        /// <summary>
        /// 泵车启停报表查询
        /// </summary>
        /// <param name="pumpType">bx</param>
        /// <param name="begin">2016-9-10</param>
        /// <param name="end">2016-9-10</param>
        /// <returns></returns>
        public List<PumpOpenToStopReportItem> PumpOpenToStopReportQuery(string pumpType, string begin, string end)
        {
            // Returns an empty list, never null, when the dates are blank or the procedure returns
            // no rows.
            List<PumpOpenToStopReportItem> o = new List<PumpOpenToStopReportItem>();
            try
            {
                // Only begin and end are checked; pumpType goes to the procedure as given, null
                // included.
                if (string.IsNullOrWhiteSpace(begin) || string.IsNullOrWhiteSpace(end))
                    return o;

                DataTable dt = new DataTable();
                using (SqlConnection conn = new SqlConnection(CityServer.Lawer.ConnectionStringManager.GetConnString("wsReport")))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // Real_PumpStateOfDate receives begin and end as DateTime parameters, so
                        // the strings are converted when the command runs; an unparsable date
                        // fails there and is rethrown by the catch.
                        cmd.CommandText = "Real_PumpStateOfDate";
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;

                        System.Data.Common.DbParameter param1 = new SqlParameter("@begindate", System.Data.SqlDbType.DateTime);
                        param1.Value = begin;

                        System.Data.Common.DbParameter param2 = new SqlParameter("@enddate", System.Data.SqlDbType.DateTime);
                        param2.Value = end;

                        System.Data.Common.DbParameter param3 = new SqlParameter("@PumpType", System.Data.SqlDbType.VarChar, 10);
                        param3.Value = pumpType;

                        cmd.Parameters.Add(param1);
                        cmd.Parameters.Add(param2);
                        cmd.Parameters.Add(param3);

                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(dt);
                        }

                        cmd.Dispose();
                    }
                    conn.Close();
                    conn.Dispose();
                }

                // comNoEnd must run before sumFlow: it fills col06–col08 of incomplete detail
                // rows, and sumFlow then adds up col06 and col07 of those same rows into the
                // summary text.
                if (dt != null && dt.Rows.Count > 0)
                {
                    dt = comNoEnd(dt, pumpType, begin, end);
                    dt = sumFlow(dt);

                    for (int a = 0; a < dt.Rows.Count; a++)
                    {
                        PumpOpenToStopReportItem rrr = new PumpOpenToStopReportItem();

                        // Columns col01 to col08 map by position onto the item fields. A null cell
                        // becomes "" rather than throwing.
                        rrr.bh = QuickConvert.ToStringSafe(dt.Rows[a]["col01"], "");
                        rrr.kbsj = QuickConvert.ToStringSafe(dt.Rows[a]["col02"], "");
                        rrr.kbyw = QuickConvert.ToStringSafe(dt.Rows[a]["col03"], "");
                        rrr.tbsj = QuickConvert.ToStringSafe(dt.Rows[a]["col04"], "");
                        rrr.tbyw = QuickConvert.ToStringSafe(dt.Rows[a]["col05"], "");
                        rrr.bcts = QuickConvert.ToStringSafe(dt.Rows[a]["col06"], "");
                        rrr.bcpsl = QuickConvert.ToStringSafe(dt.Rows[a]["col07"], "");
                        rrr.bcgl = QuickConvert.ToStringSafe(dt.Rows[a]["col08"], "");

                        o.Add(rrr);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return o;
        }

        /// <summary>
        /// 统计流量
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private DataTable sumFlow(DataTable dt)
        {
            // Rows with mark "1" are summary rows and rows with mark "0" are detail rows. For each
            // summary row the whole table is scanned again, so the cost grows with the square of
            // the row count.
            foreach (DataRow row in dt.Rows)
            {
                if (row["mark"].ToString() == "1")//同类泵，第一条，显示开泵频次：
                {
                    // Only the first character of col is compared, so detail rows are grouped
                    // under a summary row by that single character.
                    string bh = row["col"].ToString().Substring(0, 1);//泵编号类型：1号泵，2号泵
                    int pc = 0;
                    decimal ll = 0;
                    decimal jl = 0;
                    foreach (DataRow _row in dt.Rows)
                    {
                        if (_row["mark"].ToString() == "0" && _row["col"].ToString().Substring(0, 1) == bh)//基本元素，同类同编号泵
                        {
                            pc++;
                            // Exactly "-99.00" in col06 and "-99.000" in col07 count as 0. Any
                            // other non-numeric text, an empty cell included, makes decimal.Parse
                            // throw. Example: two matching rows with col06 "1.50" and "-99.00" and
                            // col07 "0.200" and "0.300" give pc 2, ll 1.50, jl 0.500.
                            ll = decimal.Parse(_row["col06"].ToString() == "-99.00" ? "0" : _row["col06"].ToString()) + ll;
                            jl = decimal.Parse(_row["col07"].ToString() == "-99.000" ? "0" : _row["col07"].ToString()) + jl;
                        }
                    }
                    // With the example above the text reads "当前2次，1.50小时，0.500Km³". It overwrites
                    // col04 of the summary row, so on mark "1" rows col04 holds this text, not a
                    // stop time.
                    string ss = "当前" + pc.ToString() + "次，" + ll.ToString() + "小时，" + jl + "Km³";
                    row["col04"] = ss;

                }
            }
            return dt;
        }

        /// <summary>
        /// Detail rows are handled by which of col02 and col04 is blank: only col04 blank, only
        /// col02 blank, or both blank. Rows with both filled keep the values the procedure
        /// returned. Summary rows are never changed here.
        /// </summary>
        private DataTable comNoEnd(DataTable dt, string pump, string begin, string end)
        {
            foreach (DataRow row in dt.Rows)
            {
                if (row["mark"].ToString() == "0" && row["col04"].ToString() == "" && row["col02"].ToString() != "")//异常泵
                {
                    // The start time is parsed and formatted again with the current culture before
                    // being passed on. A value that cannot be parsed throws, and the catch in the
                    // query rethrows it.
                    string fbeg = DateTime.Parse(row["col02"].ToString()).ToString();
                    // The first character of col picks the pump, the same key sumFlow later groups
                    // by.
                    string m_fend = row["col"].ToString().Substring(0, 1);
                    decimal m_ll;
                    decimal m_jl;
                    decimal m_gl;
                    comFlowHK(begin, end, pump, fbeg, m_fend, out m_ll, out m_jl, out m_gl);
                    // col06 and col08 are rounded to two places and col07 to three, e.g. 1.23456
                    // becomes 1.23 and 1.235 respectively. The decimals replace the original cell
                    // contents.
                    row["col06"] = Decimal.Round(m_ll, 2);
                    row["col07"] = Decimal.Round(m_jl, 3);
                    row["col08"] = Decimal.Round(m_gl, 2);
                }
                else if (row["mark"].ToString() == "0" && row["col02"].ToString() == "" && row["col04"].ToString() != "")//异常泵
                {
                    string m_comFend = row["col"].ToString().Substring(0, 1);
                    decimal m_com_ll;
                    decimal m_com_jl;
                    decimal m_com_gl;
                    // Unlike the other two branches, this call receives the row itself, not a
                    // start time.
                    comFlowQK(begin, end, pump, m_comFend, row, out m_com_ll, out m_com_jl, out m_com_gl);
                    // Only this branch clamps negative results to 0, e.g. -0.4 becomes 0 and 1.234
                    // becomes 1.23.
                    row["col06"] = m_com_ll >= 0 ? Decimal.Round(m_com_ll, 2) : 0;
                    row["col07"] = m_com_jl >= 0 ? Decimal.Round(m_com_jl, 3) : 0;
                    row["col08"] = m_com_gl >= 0 ? Decimal.Round(m_com_gl, 2) : 0;
                }
                else if (row["mark"].ToString() == "0" && row["col02"].ToString() == "" && row["col04"].ToString() == "")
                {
                    string m_wFend = row["col"].ToString().Substring(0, 1);
                    decimal m_wll;
                    decimal m_wjl;
                    decimal m_wgl;
                    // With neither time present, only the query range, the pump type and the pump
                    // key are passed.
                    comFlow(begin, end, pump, m_wFend, out m_wll, out m_wjl, out m_wgl);
                    row["col06"] = Decimal.Round(m_wll, 2);
                    row["col07"] = Decimal.Round(m_wjl, 3);
                    row["col08"] = Decimal.Round(m_wgl, 2);

                }
            }
            return dt;
        }

        /// <summary>
        /// Returns the whole days between the two times regardless of order, truncated: times 36
        /// hours apart give 1, and times 23 hours apart give 0.
        /// </summary>
        private int DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
            TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
            TimeSpan ts = ts1.Subtract(ts2);
            ts = ts.Duration();
            return ts.Days;
        }

    }
}
