/*
 * Builds a yearly process-parameter report from monthly aggregates of seventeen fixed sensors, and
 * exports the day, month or year variant of that report as an .xls download.
 * ProcessParamYearReport3Query queries the history table through GetScadaTable and pivots the
 * result into one item per month. It then appends a closing item of totals and averages.
 * ExportProcessParam3Report chooses the daily, monthly or yearly query method from reportType and
 * writes each returned item as one row of the first sheet of an NPOI template workbook. It returns
 * the workbook bytes as a stream and sets download headers on the current WCF web response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using CityServer.DalriTra.util;
using System.Web;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 工艺参数年报表-3查询
        /// </summary>
        /// <param name="queryYear"></param>
        /// <returns></returns>
        public List<supportClasses.ProcessParamReportItem3> ProcessParamYearReport3Query(string queryYear)
        {
            // The list is returned as is when the year is blank or the query yields no rows, so
            // callers always get a non-null list.
            List<supportClasses.ProcessParamReportItem3> list = new List<supportClasses.ProcessParamReportItem3>();
            try
            {
                // A null, empty or whitespace year stops here, before any query is built or any
                // parse is attempted.
                if (string.IsNullOrWhiteSpace(queryYear))
                {
                    return list;
                }
                // Each of these seventeen sensor IDs feeds exactly one field of the report item
                // below. An ID added here only shows up if a matching Select and field assignment
                // are added too.
                string ids = "259,260,261,262,263,265,266,267,268,269,270,271,2,12,4,8,32";
                ids = QuickConvert.ToCommaString(ids, "");
                // The joins tie each reading to its sensor, sensor type, station and station type,
                // and the query groups by sensor and calendar month. For the sensor type whose
                // Name equals the cumulative-flow label, the monthly value is the spread of the
                // counter, MAX minus MIN. Every other type uses the monthly average. ValueTime in
                // the result is the month number, not a timestamp.
                string sql = @"select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then 
                            MAX(e.Value)-MIN(e.Value) else avg(e.Value) end as Value,month(e.ValueTime) as 
                            ValueTime from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in ({0}) 
                            and e.ValueTime>='{1}' and e.ValueTime<'{2}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            month(e.ValueTime),d.ID,c.Name,d.ShortName order by month(e.ValueTime)";
                // The range is half-open over one calendar year: for year Y it is ValueTime >=
                // 'Y-1-1' and < '(Y+1)-1-1', so readings at midnight on the next New Year's Day
                // are excluded.
                sql = string.Format(sql, ids, queryYear + "-1-1", (Convert.ToInt32(queryYear) + 1) + "-1-1");
                // The result is checked for null as well as for zero rows before use.
                DataTable tb = GetScadaTable(sql);
                if (tb != null && tb.Rows.Count > 0)
                {
                    // Collects the distinct month numbers as strings, in the ascending order the
                    // query sorts them. A month in which none of the seventeen sensors has a
                    // reading gets no row at all.
                    List<string> times = new List<string>();
                    for (int i = 0; i < tb.Rows.Count; i++)
                    {
                        string time = tb.Rows[i]["ValueTime"].ToString();
                        if (!times.Contains(time))
                        {
                            times.Add(time);
                        }
                    }
                    // Builds one report item per month. Each Select below picks the single grouped
                    // row for one sensor in that month.
                    for (int i = 0; i < times.Count; i++)
                    {
                        supportClasses.ProcessParamReportItem3 item = new supportClasses.ProcessParamReportItem3();
                        item.time = times.ElementAt(i);
                        // When a sensor has no row for the month, the field is the string "0".
                        // Otherwise it is the value rounded to 2 places and stored as text.
                        DataRow[] rows = tb.Select("ID=259 and ValueTime='" + times.ElementAt(i) + "'");
                        item.jyj_ll1 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=260 and ValueTime='" + times.ElementAt(i) + "'");
                        item.jyj_ll2 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=261 and ValueTime='" + times.ElementAt(i) + "'");
                        item.jyj_yw1 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=262 and ValueTime='" + times.ElementAt(i) + "'");
                        item.jyj_yw2 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=263 and ValueTime='" + times.ElementAt(i) + "'");
                        item.jyj_yw3 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=265 and ValueTime='" + times.ElementAt(i) + "'");
                        item.jyj_yw4 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=266 and ValueTime='" + times.ElementAt(i) + "'");
                        item.wsyrb_wsll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=267 and ValueTime='" + times.ElementAt(i) + "'");
                        item.wsyrb_wswd = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=268 and ValueTime='" + times.ElementAt(i) + "'");
                        item.wsyrb_xtsy = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=269 and ValueTime='" + times.ElementAt(i) + "'");
                        item.wsyrb_xtsw = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=270 and ValueTime='" + times.ElementAt(i) + "'");
                        item.wsyrb_shrsy = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=271 and ValueTime='" + times.ElementAt(i) + "'");
                        item.wsyrb_shrsw = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=2 and ValueTime='" + times.ElementAt(i) + "'");
                        // Only this flow column is scaled down by 1000 before rounding. For
                        // example, 123456.789 becomes 123.46.
                        item.cc_ll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d) / 1000, 2).ToString() : "0";
                        rows = tb.Select("ID=12 and ValueTime='" + times.ElementAt(i) + "'");
                        item.cc_ph = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=4 and ValueTime='" + times.ElementAt(i) + "'");
                        item.cc_cod = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=8 and ValueTime='" + times.ElementAt(i) + "'");
                        item.cc_nh = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        rows = tb.Select("ID=32 and ValueTime='" + times.ElementAt(i) + "'");
                        item.cc_t = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0d), 2).ToString() : "0";
                        // Monthly items are appended in month order, ahead of the summary item
                        // added below.
                        list.Add(item);
                    }
                    // This builds the closing summary row, which goes after the monthly rows. The
                    // flow columns (jyj_ll1, jyj_ll2, wsyrb_wsll, cc_ll) are summed over the
                    // months. All other columns are averaged over the months in which that sensor
                    // has a reading.
                    if (list.Count > 0)
                    {
                        // The time field of the summary item holds the average/cumulative label
                        // instead of a month number.
                        supportClasses.ProcessParamReportItem3 item = new supportClasses.ProcessParamReportItem3();
                        item.time = "平均/累计";
                        double jyj_ll1 = 0, jyj_ll2 = 0, jyj_yw1 = 0, jyj_yw2 = 0, jyj_yw3 = 0, jyj_yw4 = 0,
                            wsyrb_wsll = 0, wsyrb_wswd = 0, wsyrb_xtsy = 0, wsyrb_xtsw = 0, wsyrb_shrsy = 0, wsyrb_shrsw = 0,
                            cc_ll = 0, cc_ph = 0, cc_cod = 0, cc_nh = 0, cc_t = 0;
                        // The totals are built from the strings already rounded to 2 places, not
                        // from the raw query values. A month whose value defaulted to "0" adds
                        // nothing to the sum and is not counted in the divisor.
                        for (int i = 0; i < list.Count; i++)
                        {
                            jyj_ll1 += QuickConvert.ToDouble(list.ElementAt(i).jyj_ll1, 0d);
                            jyj_ll2 += QuickConvert.ToDouble(list.ElementAt(i).jyj_ll2, 0d);
                            jyj_yw1 += QuickConvert.ToDouble(list.ElementAt(i).jyj_yw1, 0d);
                            jyj_yw2 += QuickConvert.ToDouble(list.ElementAt(i).jyj_yw2, 0d);
                            jyj_yw3 += QuickConvert.ToDouble(list.ElementAt(i).jyj_yw3, 0d);
                            jyj_yw4 += QuickConvert.ToDouble(list.ElementAt(i).jyj_yw4, 0d);
                            wsyrb_wsll += QuickConvert.ToDouble(list.ElementAt(i).wsyrb_wsll, 0d);
                            wsyrb_wswd += QuickConvert.ToDouble(list.ElementAt(i).wsyrb_wswd, 0d);
                            wsyrb_xtsy += QuickConvert.ToDouble(list.ElementAt(i).wsyrb_xtsy, 0d);
                            wsyrb_xtsw += QuickConvert.ToDouble(list.ElementAt(i).wsyrb_xtsw, 0d);
                            wsyrb_shrsy += QuickConvert.ToDouble(list.ElementAt(i).wsyrb_shrsy, 0d);
                            wsyrb_shrsw += QuickConvert.ToDouble(list.ElementAt(i).wsyrb_shrsw, 0d);
                            cc_ll += QuickConvert.ToDouble(list.ElementAt(i).cc_ll, 0d);
                            cc_ph += QuickConvert.ToDouble(list.ElementAt(i).cc_ph, 0d);
                            cc_cod += QuickConvert.ToDouble(list.ElementAt(i).cc_cod, 0d);
                            cc_nh += QuickConvert.ToDouble(list.ElementAt(i).cc_nh, 0d);
                            cc_t += QuickConvert.ToDouble(list.ElementAt(i).cc_t, 0d);
                        }
                        // These flow columns are totals, so they are rounded but never divided.
                        item.jyj_ll1 = Math.Round(jyj_ll1, 2).ToString();
                        item.jyj_ll2 = Math.Round(jyj_ll2, 2).ToString();
                        // The divisor is the number of months with a row for that sensor, and is
                        // at least 1 so it cannot divide by zero.
                        item.jyj_yw1 = Math.Round(jyj_yw1 / Math.Max(1, tb.Select("ID=261").Length), 2).ToString();
                        // For example, two months with 10.5 and 11.3 for this sensor give 21.8 / 2
                        // = 10.9.
                        item.jyj_yw2 = Math.Round(jyj_yw2 / Math.Max(1, tb.Select("ID=262").Length), 2).ToString();
                        item.jyj_yw3 = Math.Round(jyj_yw3 / Math.Max(1, tb.Select("ID=263").Length), 2).ToString();
                        item.jyj_yw4 = Math.Round(jyj_yw4 / Math.Max(1, tb.Select("ID=265").Length), 2).ToString();
                        // This is another flow column, so it is a straight total like the ones
                        // above.
                        item.wsyrb_wsll = Math.Round(wsyrb_wsll, 2).ToString();
                        item.wsyrb_wswd = Math.Round(wsyrb_wswd / Math.Max(1, tb.Select("ID=267").Length), 2).ToString();
                        item.wsyrb_xtsy = Math.Round(wsyrb_xtsy / Math.Max(1, tb.Select("ID=268").Length), 2).ToString();
                        item.wsyrb_xtsw = Math.Round(wsyrb_xtsw / Math.Max(1, tb.Select("ID=269").Length), 2).ToString();
                        item.wsyrb_shrsy = Math.Round(wsyrb_shrsy / Math.Max(1, tb.Select("ID=270").Length), 2).ToString();
                        item.wsyrb_shrsw = Math.Round(wsyrb_shrsw / Math.Max(1, tb.Select("ID=271").Length), 2).ToString();
                        // This total is built from the monthly values that were already divided by
                        // 1000, so it is in the same scaled unit.
                        item.cc_ll = Math.Round(cc_ll, 2).ToString();
                        item.cc_ph = Math.Round(cc_ph / Math.Max(1, tb.Select("ID=12").Length), 2).ToString();
                        item.cc_cod = Math.Round(cc_cod / Math.Max(1, tb.Select("ID=4").Length), 2).ToString();
                        item.cc_nh = Math.Round(cc_nh / Math.Max(1, tb.Select("ID=8").Length), 2).ToString();
                        item.cc_t = Math.Round(cc_t / Math.Max(1, tb.Select("ID=32").Length), 2).ToString();
                        // Added last so it becomes the final row written by the export.
                        list.Add(item);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure, including a queryYear that does not parse as an integer, reaches
                // the caller as a new Exception carrying only the original message.
                throw new Exception(exp.Message);
            }
            return list;
        }

        /// <summary>
        ///导出工艺参数报表-3
        /// </summary>
        /// <returns></returns>
        public Stream ExportProcessParam3Report(string reportType, string time)
        {
            // Any reportType other than "day" or "month", including null, falls through to the
            // yearly query. In each branch, time is passed unchanged to the chosen query.
            List<supportClasses.ProcessParamReportItem3> list;
            string queryType = "";
            if (reportType == "day")
            {
                list = ProcessParamDailyReport3Query(time);
                // queryType becomes the label text written into the sheet header row further down.
                queryType = "查询日期：" + time;
            }
            else if (reportType == "month")
            {
                list = ProcessParamMonthReport3Query(time);
                queryType = "查询月份：" + time;
            }
            else
            {
                list = ProcessParamYearReport3Query(time);
                queryType = "查询年份：" + time;
            }

            // Template folder path, built from the config root and solution name held by Lawer.
            string templateFile = Lawer.AppHome.ConfigCenter + "\\" + Lawer.AppConfigXml.SolutionName + "\\ExcelTemplet";
            NPOI.HSSF.UserModel.HSSFWorkbook hssfworkbook = null;
            #region 打开模板文件
            // The template is opened read-only, and the using block closes the file once NPOI has
            // loaded the workbook into memory. The file on disk is never modified.
            using (FileStream fs = new FileStream(templateFile + "\\监管平台\\天津生态城污水处理厂工艺参数报表-3.xls", FileMode.Open, FileAccess.Read))
            {
                hssfworkbook = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
            }
            #endregion
            // Only the first sheet of the template is filled.
            NPOI.HSSF.UserModel.HSSFSheet sheet0 = (NPOI.HSSF.UserModel.HSSFSheet)hssfworkbook.GetSheetAt(0);
            // cellStyle0 is for data cells, with medium borders on all sides. cellStyle2 is for
            // the borderless query label. Both share font1.
            NPOI.HSSF.UserModel.HSSFCellStyle cellStyle0 = (NPOI.HSSF.UserModel.HSSFCellStyle)hssfworkbook.CreateCellStyle();
            NPOI.HSSF.UserModel.HSSFCellStyle cellStyle2 = (NPOI.HSSF.UserModel.HSSFCellStyle)hssfworkbook.CreateCellStyle();
            cellStyle2.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle2.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle2.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle2.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle2.FillForegroundColor = 9;
            cellStyle0.BorderBottom = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle0.BorderTop = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle0.BorderLeft = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle0.BorderRight = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle0.FillForegroundColor = 9;
            // The "@" format marks data cells as text, which matches the string values written
            // into them.
            cellStyle0.DataFormat = hssfworkbook.CreateDataFormat().GetFormat("@");
            NPOI.SS.UserModel.IFont font1 = (NPOI.SS.UserModel.IFont)hssfworkbook.CreateFont();
            font1.FontHeightInPoints = 10;
            font1.Boldweight = 500;
            font1.FontName = "宋体";
            cellStyle0.SetFont(font1);
            cellStyle2.SetFont(font1);
            try
            {
                #region 第3行
                // The label goes into row index 2, column index 1, above the template's column
                // headers.
                sheet0.CreateRow(2).CreateCell(1).SetCellValue(queryType);
                sheet0.GetRow(2).GetCell(1).CellStyle = cellStyle2;

                #endregion
                // Data starts at row index 7 and uses column indexes 1 through 18, in the item's
                // field order. With a yearly query, the summary item lands in the row after the
                // last month.
                for (int i = 0; i < list.Count; i++)
                {
                    sheet0.CreateRow(i + 7).CreateCell(1).SetCellValue(list[i].time);
                    sheet0.GetRow(i + 7).GetCell(1).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(2).SetCellValue(list[i].jyj_ll1);
                    sheet0.GetRow(i + 7).GetCell(2).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(3).SetCellValue(list[i].jyj_ll2);
                    sheet0.GetRow(i + 7).GetCell(3).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(4).SetCellValue(list[i].jyj_yw1);
                    sheet0.GetRow(i + 7).GetCell(4).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(5).SetCellValue(list[i].jyj_yw2);
                    sheet0.GetRow(i + 7).GetCell(5).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(6).SetCellValue(list[i].jyj_yw3);
                    sheet0.GetRow(i + 7).GetCell(6).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(7).SetCellValue(list[i].jyj_yw4);
                    sheet0.GetRow(i + 7).GetCell(7).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(8).SetCellValue(list[i].wsyrb_wsll);
                    sheet0.GetRow(i + 7).GetCell(8).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(9).SetCellValue(list[i].wsyrb_wswd);
                    sheet0.GetRow(i + 7).GetCell(9).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(10).SetCellValue(list[i].wsyrb_xtsy);
                    sheet0.GetRow(i + 7).GetCell(10).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(11).SetCellValue(list[i].wsyrb_xtsw);
                    sheet0.GetRow(i + 7).GetCell(11).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(12).SetCellValue(list[i].wsyrb_shrsy);
                    sheet0.GetRow(i + 7).GetCell(12).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(13).SetCellValue(list[i].wsyrb_shrsw);
                    sheet0.GetRow(i + 7).GetCell(13).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(14).SetCellValue(list[i].cc_ll);
                    sheet0.GetRow(i + 7).GetCell(14).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(15).SetCellValue(list[i].cc_ph);
                    sheet0.GetRow(i + 7).GetCell(15).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(16).SetCellValue(list[i].cc_cod);
                    sheet0.GetRow(i + 7).GetCell(16).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(17).SetCellValue(list[i].cc_nh);
                    sheet0.GetRow(i + 7).GetCell(17).CellStyle = cellStyle0;
                    sheet0.GetRow(i + 7).CreateCell(18).SetCellValue(list[i].cc_t);
                    sheet0.GetRow(i + 7).GetCell(18).CellStyle = cellStyle0;
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
            // The workbook is serialized into memory only. No file is written to disk.
            MemoryStream ms = new MemoryStream();
            hssfworkbook.Write(ms);
#region 设置输出文件名称
            // Path.GetFileName keeps only the last path segment, so separator characters in time
            // cannot add folders to the suggested name. The result is then URL-encoded as UTF-8.
            string fileName = HttpUtility.UrlEncode(Path.GetFileName("示例厂工艺参数报表-3" + "_" + time + ".xls"), System.Text.Encoding.UTF8);
            // The filename*=UTF-8'' form of Content-Disposition carries the percent-encoded
            // non-ASCII name.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
  #endregion
            // After Write, ms is positioned at its end. Copying its bytes into a new MemoryStream
            // hands back a stream that starts at position 0 for the response to read.
            return new MemoryStream(ms.ToArray());
        }
    }
}
