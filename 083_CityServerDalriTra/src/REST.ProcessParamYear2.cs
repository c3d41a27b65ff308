/*
 * Builds a yearly trend report for nineteen fixed sensors and exports it, or its daily or monthly
 * counterpart, as an Excel download. ProcessParamYearReport2Query runs one grouped SQL query over
 * the history table for the chosen year. It then pivots the per-sensor, per-month rows into
 * ProcessParamReportItem2 objects whose fields are preformatted strings, one object per month plus
 * a closing summary. ExportProcessParam2Report picks the daily, monthly or yearly query by report
 * type, fills a template workbook loaded from the config directory, sets the WCF response headers
 * and returns the file as a stream. Both methods rethrow any failure as a plain Exception that
 * carries only the original message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Activation;
using System.ServiceModel.Configuration;
using System.Xml.XPath;
using System.Data.OleDb;
using System.IO;
using System.Web;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
using NPOI.HPSF;
using NPOI.SS.UserModel;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        #region 趋势报表

        #region 年份查询
        /// <summary>
        /// Returns an empty list for a blank year or when no history rows match. A non-numeric year
        /// makes Convert.ToInt32 throw, and that reaches the caller through the catch below.
        /// Otherwise the result holds month rows in ascending month order, followed by one summary
        /// row.
        /// </summary>
        public List<ProcessParamReportItem2> ProcessParamYearReport2Query(string queryYear)
        {
            List<ProcessParamReportItem2> resList = new List<ProcessParamReportItem2>();
            try
            {
                if (string.IsNullOrWhiteSpace(queryYear))
                {
                    return resList;
                }
                // These 19 sensor IDs pair one-to-one with the 19 fields filled in the pivot and
                // the summary. Adding or removing a sensor means changing this list, the pivot
                // lookups and the AvgOverSensorHours calls together.
                string ids = "239,240,241,242,243,244,245,246,247,248,249,251,252,253,254,255,256,257,258";
                ids = QuickConvert.ToCommaString(ids);
                // For each sensor and calendar month, sensors whose type name is '累计流量' report the
                // spread between the highest and lowest reading of the month. Every other sensor
                // reports the monthly mean. ValueTime is month(...), so it holds a month number
                // from 1 to 12, not a date. The NOLOCK hints let the query read rows that other
                // transactions have not yet committed.
                string sql = @"select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then 
                            MAX(e.Value)-MIN(e.Value) else avg(e.Value) end as Value,month(e.ValueTime) as ValueTime 
                            from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in (" + ids + @") 
                            and e.ValueTime>='{0}' and e.ValueTime<'{1}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            month(e.ValueTime),d.ID,c.Name,d.ShortName order by month(e.ValueTime)";
                int year = Convert.ToInt32(queryYear);
                // A year Y gives the half-open range 'Y-1-1' inclusive to '(Y+1)-1-1' exclusive,
                // so every reading of year Y is counted and none from the following January 1. The
                // ID list is already spliced in, so only the two date placeholders remain for
                // Format.
                sql = string.Format(sql, year + "-1-1", (year + 1) + "-1-1");
                var dt = this.GetScadaTable(sql);
                // A null table and an empty table both end in the empty list, so a year with no
                // data produces no summary row either.
                if (dt == null || dt.Rows.Count <= 0)
                {
                    return resList;
                }
                // Collects the distinct month numbers in first-seen order. Because the query
                // orders by month, this list ascends. A month with no reading from any of the
                // sensors gets no row at all, rather than a row of zeros.
                List<string> timeList = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string time = dt.Rows[i]["ValueTime"].ToString();
                    if (!timeList.Contains(time))
                    {
                        timeList.Add(time);
                    }
                }
                for (int i = 0; i < timeList.Count; i++)
                {
                    ProcessParamReportItem2 item = new ProcessParamReportItem2();
                    item.time = timeList.ElementAt(i);
                    // Each lookup scans the whole table by sensor ID and month number and takes
                    // the first match. The GROUP BY yields at most one row per pair. A sensor with
                    // no reading that month shows "0", and the summary below adds that "0" into
                    // its sum like a real reading.
                    var rows = dt.Select("ID=239 and ValueTime='" + timeList.ElementAt(i) + "'");
                    // Only the two flow sensors 239 and 240 are divided by 1000 before rounding;
                    // for example, a monthly value of 123456 becomes "123.46". All other sensors
                    // are only rounded to two decimal places.
                    item.yhg_ll1 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble() / 1000.0, 2).ToString() : "0";
                    rows = dt.Select("ID=240 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.yhg_ll2 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble() / 1000.0, 2).ToString() : "0";
                    rows = dt.Select("ID=241 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.yhg_ss1 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=242 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.yhg_ss2 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=243 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.yhg_ss3 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=244 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.yhg_ss4 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=245 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.yhg_yw = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=246 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.yhg_ph = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=247 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.yhg_t = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=248 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.ecc_yw = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=249 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.ecc_ll1 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=251 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.ecc_ll2 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=252 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jmy_jm1 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=253 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jmy_jm2 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=254 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jmy_jm3 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=255 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jmy_jm4 = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=256 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.ysbf_yw = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=257 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.xfbf_yw = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    rows = dt.Select("ID=258 and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.qpbf_yw = rows.Length > 0 ? Math.Round(rows[0]["Value"].ToDouble(), 2).ToString() : "0";
                    resList.Add(item);
                }
                // This always holds here, because a non-empty table yields at least one month and
                // so at least one row.
                if (resList.Count > 0)
                {
                    // The summary row is labelled with a fixed text instead of a month number.
                    // Export writes it like any other row.
                    ProcessParamReportItem2 itemAvg = new ProcessParamReportItem2();
                    itemAvg.time = "平均/累计";
                    double yhg_ll1 = 0, yhg_ll2 = 0,
                           yhg_ss1 = 0, yhg_ss2 = 0, yhg_ss3 = 0, yhg_ss4 = 0, yhg_yw = 0, yhg_ph = 0, yhg_t = 0,
                           ecc_yw = 0, ecc_ll1 = 0, ecc_ll2 = 0, jmy_jm1 = 0, jmy_jm2 = 0, jmy_jm3 = 0, jmy_jm4 = 0,
                           ysbf_yw = 0, xfbf_yw = 0, qpbf_yw = 0;
                    // The sums parse back the already rounded strings. The summary therefore
                    // builds on the two-place values shown in the month rows, and the totals for
                    // 239 and 240 stay in the divided-by-1000 unit.
                    for (int i = 0; i < resList.Count; i++)
                    {
                        yhg_ll1 = yhg_ll1 + resList.ElementAt(i).yhg_ll1.ToDouble();
                        yhg_ll2 = yhg_ll2 + resList.ElementAt(i).yhg_ll2.ToDouble();
                        yhg_ss1 = yhg_ss1 + resList.ElementAt(i).yhg_ss1.ToDouble();
                        yhg_ss2 = yhg_ss2 + resList.ElementAt(i).yhg_ss2.ToDouble();
                        yhg_ss3 = yhg_ss3 + resList.ElementAt(i).yhg_ss3.ToDouble();
                        yhg_ss4 = yhg_ss4 + resList.ElementAt(i).yhg_ss4.ToDouble();
                        yhg_yw = yhg_yw + resList.ElementAt(i).yhg_yw.ToDouble();
                        yhg_ph = yhg_ph + resList.ElementAt(i).yhg_ph.ToDouble();
                        yhg_t = yhg_t + resList.ElementAt(i).yhg_t.ToDouble();
                        ecc_yw = ecc_yw + resList.ElementAt(i).ecc_yw.ToDouble();
                        ecc_ll1 = ecc_ll1 + resList.ElementAt(i).ecc_ll1.ToDouble();
                        ecc_ll2 = ecc_ll2 + resList.ElementAt(i).ecc_ll2.ToDouble();
                        jmy_jm1 = jmy_jm1 + resList.ElementAt(i).jmy_jm1.ToDouble();
                        jmy_jm2 = jmy_jm2 + resList.ElementAt(i).jmy_jm2.ToDouble();
                        jmy_jm3 = jmy_jm3 + resList.ElementAt(i).jmy_jm3.ToDouble();
                        jmy_jm4 = jmy_jm4 + resList.ElementAt(i).jmy_jm4.ToDouble();
                        ysbf_yw = ysbf_yw + resList.ElementAt(i).ysbf_yw.ToDouble();
                        xfbf_yw = xfbf_yw + resList.ElementAt(i).xfbf_yw.ToDouble();
                        qpbf_yw = qpbf_yw + resList.ElementAt(i).qpbf_yw.ToDouble();
                    }
                    // The first two columns are totals across months; all the others are averages
                    // over the months that have a reading for that sensor. For example, months of
                    // 10 and 20 and one month with no reading give a total of 30 and an average
                    // of 15.
                    itemAvg.yhg_ll1 = Math.Round(yhg_ll1, 2).ToString();
                    itemAvg.yhg_ll2 = Math.Round(yhg_ll2, 2).ToString();
                    // Each average passes the raw table and the sensor ID along with the month
                    // sum. These IDs must stay in step with the ID list and the pivot lookups
                    // above.
                    itemAvg.yhg_ss1 = Math.Round(AvgOverSensorHours(dt, 241, yhg_ss1), 2).ToString();
                    itemAvg.yhg_ss2 = Math.Round(AvgOverSensorHours(dt, 242, yhg_ss2), 2).ToString();
                    itemAvg.yhg_ss3 = Math.Round(AvgOverSensorHours(dt, 243, yhg_ss3), 2).ToString();
                    itemAvg.yhg_ss4 = Math.Round(AvgOverSensorHours(dt, 244, yhg_ss4), 2).ToString();
                    itemAvg.yhg_yw = Math.Round(AvgOverSensorHours(dt, 245, yhg_yw), 2).ToString();
                    itemAvg.yhg_ph = Math.Round(AvgOverSensorHours(dt, 246, yhg_ph), 2).ToString();
                    itemAvg.yhg_t = Math.Round(AvgOverSensorHours(dt, 247, yhg_t), 2).ToString();
                    itemAvg.ecc_yw = Math.Round(AvgOverSensorHours(dt, 248, ecc_yw), 2).ToString();
                    itemAvg.ecc_ll1 = Math.Round(AvgOverSensorHours(dt, 249, ecc_ll1), 2).ToString();
                    itemAvg.ecc_ll2 = Math.Round(AvgOverSensorHours(dt, 251, ecc_ll2), 2).ToString();
                    itemAvg.jmy_jm1 = Math.Round(AvgOverSensorHours(dt, 252, jmy_jm1), 2).ToString();
                    itemAvg.jmy_jm2 = Math.Round(AvgOverSensorHours(dt, 253, jmy_jm2), 2).ToString();
                    itemAvg.jmy_jm3 = Math.Round(AvgOverSensorHours(dt, 254, jmy_jm3), 2).ToString();
                    itemAvg.jmy_jm4 = Math.Round(AvgOverSensorHours(dt, 255, jmy_jm4), 2).ToString();
                    itemAvg.ysbf_yw = Math.Round(AvgOverSensorHours(dt, 256, ysbf_yw), 2).ToString();
                    itemAvg.xfbf_yw = Math.Round(AvgOverSensorHours(dt, 257, xfbf_yw), 2).ToString();
                    itemAvg.qpbf_yw = Math.Round(AvgOverSensorHours(dt, 258, qpbf_yw), 2).ToString();
                    // The summary row is added last, so callers and the export always find it as
                    // the final list item.
                    resList.Add(itemAvg);
                }
            }
            catch (Exception ex)
            {
                // Rethrowing only ex.Message replaces the original exception type and stack trace
                // with a generic Exception.
                throw new Exception(ex.Message);
            }
            return resList;
        }
        #endregion

        /// <summary>
        /// Any reportType other than "day" or "month", including null, falls through to the yearly
        /// query. The time string goes unchanged to the chosen query and into the download file
        /// name. This method must run inside a WCF web operation, because it writes headers through
        /// WebOperationContext.Current.
        /// </summary>
        public Stream ExportProcessParam2Report(string reportType, string time)
        {
            List<ProcessParamReportItem2> list;
            string queryStr = "";
            if (reportType == "day")
            {
                list = this.ProcessParamDailyReport2Query(time);
                queryStr = "查询日期：" + time;
            }
            else if (reportType == "month")
            {
                list = this.ProcessParamMonthReport2Query(time);
                queryStr = "查询月份：" + time;
            }
            else
            {
                list = this.ProcessParamYearReport2Query(time);
                queryStr = "查询年份：" + time;
            }
            // The template sits under the config center in the solution's ExcelTemplet folder.
            // FileMode.Open throws if the file is missing. The using block closes the file right
            // after loading, because HSSFWorkbook reads the whole file into memory in its
            // constructor.
            string strPath = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\ExcelTemplet";
            HSSFWorkbook hssfworkbook;
            using (FileStream file = new FileStream((strPath + @"\监管平台\天津生态城污水处理厂工艺参数报表-2.xls"), FileMode.Open, FileAccess.Read))
            {
                hssfworkbook = new HSSFWorkbook(file);
            }
            HSSFSheet sheet = (HSSFSheet)hssfworkbook.GetSheetAt(0);
            HSSFCellStyle headCellStyle, headNoBorderCellStyle;
            // Two styles share one font. The bordered style is for data cells and the borderless
            // one is for the query label. The "@" format marks bordered cells as text.
            headCellStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            headNoBorderCellStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            headNoBorderCellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            headNoBorderCellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            headNoBorderCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            headNoBorderCellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            headNoBorderCellStyle.FillForegroundColor = HSSFColor.White.Index;
            headCellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Medium;
            headCellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Medium;
            headCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Medium;
            headCellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Medium;
            headCellStyle.FillForegroundColor = HSSFColor.White.Index;
            headCellStyle.DataFormat = hssfworkbook.CreateDataFormat().GetFormat("@");
            //主标题字体
            IFont font = hssfworkbook.CreateFont();
            font.FontHeightInPoints = 10;
            // A Boldweight of 500 sits between normal (400) and bold (700).
            font.Boldweight = 500;
            font.FontName = "宋体";
            headCellStyle.SetFont(font);
            headNoBorderCellStyle.SetFont(font);
            try
            {
                // The query label goes in row index 2, column index 1, which is cell B3 in Excel.
                sheet.CreateRow(2).CreateCell(1).SetCellValue(queryStr);
                sheet.GetRow(2).GetCell(1).CellStyle = headNoBorderCellStyle;
                // Data starts at row index 7, which is Excel row 8, with one row per list item
                // including the summary. Columns B through U map in fixed order to the 19 sensor
                // fields after the time column. An empty list leaves only the label written.
                for (int i = 0; i < list.Count; i++)
                {
                    sheet.CreateRow(i + 7).CreateCell(1).SetCellValue(list[i].time);
                    sheet.GetRow(i + 7).GetCell(1).CellStyle = headCellStyle;
                    // The values are written as strings, so Excel stores them as text rather than
                    // numbers.
                    sheet.GetRow(i + 7).CreateCell(2).SetCellValue(list[i].yhg_ll1);
                    sheet.GetRow(i + 7).GetCell(2).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(3).SetCellValue(list[i].yhg_ll2);
                    sheet.GetRow(i + 7).GetCell(3).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(4).SetCellValue(list[i].yhg_ss1);
                    sheet.GetRow(i + 7).GetCell(4).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(5).SetCellValue(list[i].yhg_ss2);
                    sheet.GetRow(i + 7).GetCell(5).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(6).SetCellValue(list[i].yhg_ss3);
                    sheet.GetRow(i + 7).GetCell(6).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(7).SetCellValue(list[i].yhg_ss4);
                    sheet.GetRow(i + 7).GetCell(7).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(8).SetCellValue(list[i].yhg_yw);
                    sheet.GetRow(i + 7).GetCell(8).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(9).SetCellValue(list[i].yhg_ph);
                    sheet.GetRow(i + 7).GetCell(9).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(10).SetCellValue(list[i].yhg_t);
                    sheet.GetRow(i + 7).GetCell(10).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(11).SetCellValue(list[i].ecc_yw);
                    sheet.GetRow(i + 7).GetCell(11).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(12).SetCellValue(list[i].ecc_ll1);
                    sheet.GetRow(i + 7).GetCell(12).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(13).SetCellValue(list[i].ecc_ll2);
                    sheet.GetRow(i + 7).GetCell(13).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(14).SetCellValue(list[i].jmy_jm1);
                    sheet.GetRow(i + 7).GetCell(14).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(15).SetCellValue(list[i].jmy_jm2);
                    sheet.GetRow(i + 7).GetCell(15).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(16).SetCellValue(list[i].jmy_jm3);
                    sheet.GetRow(i + 7).GetCell(16).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(17).SetCellValue(list[i].jmy_jm4);
                    sheet.GetRow(i + 7).GetCell(17).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(18).SetCellValue(list[i].ysbf_yw);
                    sheet.GetRow(i + 7).GetCell(18).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(19).SetCellValue(list[i].xfbf_yw);
                    sheet.GetRow(i + 7).GetCell(19).CellStyle = headCellStyle;
                    sheet.GetRow(i + 7).CreateCell(20).SetCellValue(list[i].qpbf_yw);
                    sheet.GetRow(i + 7).GetCell(20).CellStyle = headCellStyle;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            //写Excel
            MemoryStream ms = new System.IO.MemoryStream();
            // Write leaves ms positioned at its end. The return copies the bytes into a fresh
            // stream at position zero, so that WCF sends the file from the start.
            hssfworkbook.Write(ms);
            //生成文件名
            string fileName = HttpUtility.UrlEncode(Path.GetFileName("天津生态城污水处理厂工艺参数报表-2_" + time + ".xls"), Encoding.UTF8);
            //设置文件头
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
            // The name is UTF-8 URL-encoded and sent with the filename*=UTF-8'' form, so that
            // non-ASCII characters survive the header. Path.GetFileName keeps only the text after
            // the last slash or backslash; for example, a time of "a/b" leaves just "b.xls".
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            // The returned stream is not disposed here; the WCF host reads it to build the
            // response body.
            return new System.IO.MemoryStream(ms.ToArray());
        }
        #endregion
    }
}
