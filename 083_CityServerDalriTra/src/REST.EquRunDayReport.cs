/*
 * Serves report data through the REST service: a production-log query filtered in memory, an
 * equipment run-parameter report read from a stored procedure and exported into an Excel template,
 * and three daily run reports mapped column by column. The export path is ExportEquRunParam, which
 * calls EquRunParamReport, which calls GetParamData. It then fills {name} placeholders in a
 * template workbook and streams the result as an .xls download. The three daily reports share one
 * shape: reject a blank date, fetch a DataTable from GetDayData for report number 1, 2 or 3, and
 * copy InspectDate plus numbered colNN columns into typed row objects. Failures in the daily
 * reports and the template fill are rethrown as plain Exceptions carrying only the original
 * message.
 */
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using CityServer.Lawer;
using System.ServiceModel;
using System.IO;
using System.IO.Compression;
using System.Data.SqlClient;
using System.Data;
using CityServer.DalriTra.supportClasses;
using System.ServiceModel.Activation;
using CityServer.Lawer.dbsModel;
using System.Data.Common;
using System.ServiceModel.Web;
using System.Web;
using System.Text;
using CityServer.DalriTra.util;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        #region 生产日志
        /// <summary>
        /// 生产日志
        /// </summary>
        /// <param name="logType">日志类型</param>
        /// <param name="reporter">报告者</param>
        /// <param name="key">日志关键字</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="startRcd">起始数据</param>
        /// <param name="endRcd">结束数据</param>
        /// <returns></returns>
        public ProductionLogData GetProductionLog(string logType, string reporter, string key, string dateFrom, string dateTo, int startRcd, int endRcd)
        {
            // The result always reports success with an empty message; only the log list changes
            // with the arguments.
            ProductionLogData result = new ProductionLogData();
            List<ProductionLogItem> logList = new List<ProductionLogItem>();
            ProductionLogItem logItem1 = new ProductionLogItem()
            {
                reporter = "测试员甲",
                reportTime = "2016-8-1 10:00:00",
                logType = "巡查日志",
                logContent = "设备已巡完"
            };
            ProductionLogItem logItem2 = new ProductionLogItem()
            {
                reporter = "测试员乙",
                reportTime = "2016-8-2 13:30:00",
                logType = "值班日志",
                logContent = "已接班"
            };
            ProductionLogItem logItem3 = new ProductionLogItem()
            {
                reporter = "测试员丙",
                reportTime = "2016-8-4 14:10:00",
                logType = "巡查日志",
                logContent = "3#阀门故障"
            };
            ProductionLogItem logItem4 = new ProductionLogItem()
            {
                reporter = "测试员丁",
                reportTime = "2016-8-4 18:00:00",
                logType = "值班日志",
                logContent = "交班"
            };
            // The source list is four items built in code. The filters below narrow it one after
            // another, so every supplied criterion must hold at once, and a null or empty argument
            // skips its filter.
            ProductionLogItem[] testList = new ProductionLogItem[] { logItem1, logItem2, logItem3, logItem4 };
            logList.AddRange(testList);
            if (!string.IsNullOrEmpty(logType))
            {
                // The log type must match exactly, while the reporter and keyword filters below
                // are substring tests using string.Contains, which is ordinal and case-sensitive.
                logList = logList.FindAll(t => t.logType == logType);
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                logList = logList.FindAll(t => t.reporter.Contains(reporter));
            }
            if (!string.IsNullOrEmpty(key))
            {
                logList = logList.FindAll(t => t.logContent.Contains(key));
            }
            if (!string.IsNullOrEmpty(dateFrom))
            {
                DateTime dtFrom = new DateTime();
                // If parsing fails, dtFrom stays DateTime.MinValue and the filter keeps every
                // item. The comparison is strict, so an item stamped exactly at the start instant
                // is dropped.
                DateTime.TryParse(dateFrom, out dtFrom);
                // Each item's reportTime is parsed again for every comparison with DateTime.Parse,
                // which throws if a stored time string cannot be parsed.
                logList = logList.FindAll(t => DateTime.Parse(t.reportTime) > dtFrom);
            }
            if (!string.IsNullOrEmpty(dateTo))
            {
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateTo, out dtTo);
                // Moving the bound to 00:00 of the following day makes the whole end date count.
                // An item at 18:00 on the end date is earlier than the next midnight and passes.
                // If parsing failed, the bound becomes MinValue plus one day and every item is
                // filtered out.
                dtTo = dtTo.AddDays(1);  //包含0点
                logList = logList.FindAll(t => DateTime.Parse(t.reportTime) < dtTo);
            }
            result.logList = logList;
            result.message = "";
            result.success = true;
            return result;
        }
        #endregion

        #region 设备运行参数报表
        /// <summary>
        /// 设备运行参数报表
        /// </summary>
        /// <param name="queryDate">查询日期</param>
        /// <returns></returns>
        public List<EquRunParamReportItem> EquRunParamReport(string queryDate)
        {
            // A null or empty date returns an empty list without touching the database; a
            // whitespace-only date still goes on to GetParamData.
            List<EquRunParamReportItem> result = new List<EquRunParamReportItem>();
            if (string.IsNullOrEmpty(queryDate))
            {
                return result;
            }
            EquRunParamReportItem item = null;
            // The result table must expose colName and colValue columns. Each row becomes one
            // label/value pair, kept in row order, which the export matches against template
            // placeholders.
            DataTable dt = GetParamData(queryDate);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                item = new EquRunParamReportItem();
                // DBNull.ToString returns an empty string, so a null value in the table becomes a
                // blank label or value rather than an error.
                item.lablName = dt.Rows[i]["colName"].ToString();
                item.lablValue = dt.Rows[i]["colValue"].ToString();
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 导出设备运行参数报表
        /// </summary>
        /// <param name="queryDate"></param>
        /// <returns></returns>
        public Stream ExportEquRunParam(string queryDate)
        {
            // This list drives the placeholder replacement below. If it is empty, the innermost
            // loop never runs and every {name} placeholder is left as written in the template.
            List<EquRunParamReportItem> list = EquRunParamReport(queryDate);
            string fileName = "污水厂设备运行参数报表";
            // The template folder is built from configuration: ConfigCenter, then the solution
            // name, then ExcelTemplet, with the file in its 监管平台 subfolder.
            string excelDir = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";

            HSSFWorkbook workbook = null;
            // The template is opened read-only and its stream is closed as soon as NPOI has loaded
            // it, so all edits happen in memory and the file on disk is not changed.
            using (FileStream fs = new FileStream(excelDir + "\\监管平台\\污水厂设备运行参数报表.xls", FileMode.Open, FileAccess.Read))
            {
                workbook = new HSSFWorkbook(fs);
            }
            // Only the first sheet of the template is scanned and filled.
            HSSFSheet sheet = (HSSFSheet)workbook.GetSheetAt(0);
            HSSFCellStyle rcDataStyle = (HSSFCellStyle)workbook.CreateCellStyle();
            HSSFCellStyle cellHeaders = (HSSFCellStyle)workbook.CreateCellStyle();
            HSSFCellStyle mainTitle = (HSSFCellStyle)workbook.CreateCellStyle();
            cellHeaders.BorderBottom = BorderStyle.None;
            cellHeaders.BorderTop = BorderStyle.None;
            cellHeaders.BorderLeft = BorderStyle.None;
            cellHeaders.BorderRight = BorderStyle.None;
            cellHeaders.FillForegroundColor = HSSFColor.White.Index;
            mainTitle.BorderBottom = BorderStyle.None;
            mainTitle.BorderTop = BorderStyle.None;
            mainTitle.BorderLeft = BorderStyle.None;
            mainTitle.BorderRight = BorderStyle.None;
            mainTitle.FillForegroundColor = HSSFColor.White.Index;
            mainTitle.Alignment = HorizontalAlignment.Center;
            // rcDataStyle is the style given to every filled placeholder cell and to the date
            // cell: medium borders on all sides, white fill, the 10-point font and text format.
            rcDataStyle.BorderBottom = BorderStyle.Medium;
            rcDataStyle.BorderTop = BorderStyle.Medium;
            rcDataStyle.BorderLeft = BorderStyle.Medium;
            rcDataStyle.BorderRight = BorderStyle.Medium;
            rcDataStyle.FillForegroundColor = HSSFColor.White.Index;
            rcDataStyle.DataFormat = workbook.CreateDataFormat().GetFormat("@"); //设置单元格格式为文本
            IFont font10 = workbook.CreateFont();
            font10.FontHeightInPoints = (short)10;
            font10.Boldweight = 500;
            font10.FontName = "宋体";
            IFont font18 = workbook.CreateFont();
            font18.FontHeightInPoints = (short)18;
            font18.Boldweight = 500;
            font18.FontName = "宋体";
            rcDataStyle.SetFont(font10);
            cellHeaders.SetFont(font10);
            mainTitle.SetFont(font18);
            try
            {
                string cellStrVal = "";            //单元格取值
                // Scans a fixed block of rows 0–49 and columns 0–13 (A–N). Placeholders outside
                // this block are never inspected, and the null checks skip rows or cells the
                // template does not define.
                for (int i = 0; i < 50; i++)
                {
                    for (int j = 0; j < 14; j++)
                    {
                        if (sheet.GetRow(i) != null && sheet.GetRow(i).GetCell(j) != null)
                        {
                            // Cells are read through StringCellValue, which NPOI does not allow on
                            // numeric cells, so the scanned block is expected to hold text or
                            // blank cells.
                            cellStrVal = sheet.GetRow(i).GetCell(j).StringCellValue;
                            // A placeholder is any non-empty value that starts with { and ends
                            // with }. Its inner text is compared with lablName, so {X} matches the
                            // label X. TrimStart and TrimEnd remove every leading and trailing
                            // brace, so {{X}} matches X as well.
                            if (!string.IsNullOrEmpty(cellStrVal) && cellStrVal.Substring(0, 1) == "{" && cellStrVal.Substring(cellStrVal.Length - 1, 1) == "}") //单元格内容形如{x}，则需要替换
                            {
                                //从数据列表中查询匹配记录替换
                                for (int k = 0; k < list.Count; k++)
                                {
                                    //遍历sheet匹配的单元格
                                    if (cellStrVal.TrimStart('{').TrimEnd('}') == list[k].lablName)
                                    {
                                        // On a match, the placeholder cell is recreated with the
                                        // label's value and the search stops. Each earlier
                                        // non-matching label has already blanked the cell, so a
                                        // placeholder whose name is in no label ends up empty
                                        // instead of showing {name}.
                                        sheet.GetRow(i).CreateCell(j).SetCellValue(list[k].lablValue.ToString());
                                        sheet.GetRow(i).GetCell(j).CellStyle = rcDataStyle;
                                        break;
                                    }
                                    else
                                    {
                                        sheet.GetRow(i).CreateCell(j).SetCellValue(string.Empty);
                                        sheet.GetRow(i).GetCell(j).CellStyle = rcDataStyle;
                                    }
                                }
                            }
                        }
                    }
                }
                // The query date is written as text into row 1, column L (index 11). The template
                // must already define row 1, or GetRow returns null and this line throws.
                sheet.GetRow(1).CreateCell(11).SetCellValue(queryDate);
                sheet.GetRow(1).GetCell(11).CellStyle = rcDataStyle;
            }
            catch (Exception ex)
            {
                // Only the message survives the rethrow; the original exception type and stack
                // trace are not passed on.
                throw new Exception(ex.Message);
            }
            MemoryStream ms = new MemoryStream();
            // The workbook is serialized into memory. The returned stream is a fresh copy of those
            // bytes positioned at 0, while ms itself is left at its end after writing.
            workbook.Write(ms);
            // The download name is the base name plus an underscore, the query date and .xls,
            // URL-encoded as UTF-8 so the Chinese characters survive in the filename* form of the
            // header. Path.GetFileName keeps only the part after the last separator, so a query
            // date of x/y yields the name y.xls.
            string fileNameEncode = HttpUtility.UrlEncode(Path.GetFileName(fileName + "_" + queryDate + ".xls"), System.Text.Encoding.UTF8);
            // The headers are set through WebOperationContext.Current, so this method needs an
            // active web HTTP operation to run.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileNameEncode);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            return new MemoryStream(ms.ToArray());
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public DataTable GetParamData(string date)
        {
            DataTable dt = new DataTable();
            // The connection string is looked up by the name wsReport. The using blocks close the
            // command and the connection even when Fill throws.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("wsReport")))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "Real_RunReportEquipmentSearch";
                    cmd.CommandType = CommandType.StoredProcedure;
                    DbParameter para1 = new SqlParameter("@QueryDate", SqlDbType.DateTime);
                    // The raw date string is stored in a DateTime-typed parameter. ADO.NET
                    // converts it when the command executes, so an unparseable date surfaces as an
                    // exception from Fill and not here.
                    para1.Value = date;
                    cmd.Parameters.Add(para1);
                    using (SqlDataAdapter adap = new SqlDataAdapter(cmd))
                    {
                        // Fill loads every row the procedure returns. With no rows, the empty
                        // table makes EquRunParamReport return an empty list.
                        adap.Fill(dt);
                    }
                    cmd.Dispose();
                }
                conn.Close();
                conn.Dispose();
            }
            return dt;
        }

        #endregion

        #region 运行日报表
        /// <summary>
        /// 运行日报表1
        /// </summary>
        /// <param name="queryDate">时间12-01</param>
        /// <returns></returns>
        public List<EquRunReportData1> EquRunDayReport1(string queryDate)
        {
            List<EquRunReportData1> dataList = new List<EquRunReportData1>();
            try
            {
                // A null, empty or whitespace-only date returns an empty list and no query is
                // made.
                if (string.IsNullOrWhiteSpace(queryDate))
                {
                    return dataList;
                }
                // The rows GetDayData returns for report number 1 must carry InspectDate and col01
                // through col27. A missing column makes the DataRow indexer throw, and the catch
                // below rethrows that failure.
                DataTable dt = GetDayData(queryDate, 1);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData1 data = new EquRunReportData1();
                        // Columns map in fixed order: col01–03 to chuGeShan1–3, col04 to
                        // cShuSongJi, col05 to yaShiJi, col06–09 to jinShuiBeng1–4, col10–12 to
                        // xiGeShan1–3, col13 to xShuSongJi, and the remaining pairs and the final
                        // four to xiNiJi1–4.
                        data.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        data.chuGeShan1 = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");
                        data.chuGeShan2 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");
                        data.chuGeShan3 = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");
                        data.cShuSongJi = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");
                        data.yaShiJi = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");
                        data.jinShuiBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");
                        data.jinShuiBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");
                        data.jinShuiBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");
                        data.jinShuiBeng4 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");
                        data.xiGeShan1 = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");
                        data.xiGeShan2 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");
                        data.xiGeShan3 = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");
                        data.xShuSongJi = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");
                        data.xiCongXiBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");
                        data.xiCongXiBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");
                        data.chenShaJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");
                        data.chenShaJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");
                        data.fenLiQi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col18"], "");
                        data.fenLiQi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col19"], "");
                        data.xuanGuFengJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col20"], "");
                        data.xuanGuFengJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col21"], "");
                        data.xuanCongXiBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col22"], "");
                        data.xuanCongXiBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col23"], "");
                        data.xiNiJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col24"], "");
                        data.xiNiJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col25"], "");
                        data.xiNiJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col26"], "");
                        data.xiNiJi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col27"], "");
                        // One data object is added per table row, in the table's row order; an
                        // empty or null table gives an empty list.
                        dataList.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the message, so callers cannot tell a
                // conversion failure from a missing column by type.
                throw new Exception(ex.Message);
            }
            return dataList;
        }

        /// <summary>
        /// 运行日报表2
        /// </summary>
        /// <param name="queryDate">时间12-01</param>
        /// <returns></returns>
        public List<EquRunReportData2> EquRunDayReport2(string queryDate)
        {
            List<EquRunReportData2> dataList = new List<EquRunReportData2>();
            try
            {
                if (string.IsNullOrWhiteSpace(queryDate))
                {
                    return dataList;
                }
                // Report number 2 expects col01 to col28: col01–col12 fill yangHuaGouBiaoBaoJi1–12
                // and col13–col28 fill yangHuaGouTuiJinQi1–16.
                DataTable dt = GetDayData(queryDate, 2);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData2 data = new EquRunReportData2();
                        // As in the first report, InspectDate becomes the row's time and each
                        // colNN value is passed through QuickConvert.ToStringSafe with an empty
                        // string as its second argument.
                        data.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        data.yangHuaGouBiaoBaoJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");
                        data.yangHuaGouBiaoBaoJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");
                        data.yangHuaGouBiaoBaoJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");
                        data.yangHuaGouBiaoBaoJi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");
                        data.yangHuaGouBiaoBaoJi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");
                        data.yangHuaGouBiaoBaoJi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");
                        data.yangHuaGouBiaoBaoJi7 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");
                        data.yangHuaGouBiaoBaoJi8 = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");
                        data.yangHuaGouBiaoBaoJi9 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");
                        data.yangHuaGouBiaoBaoJi10 = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");
                        data.yangHuaGouBiaoBaoJi11 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");
                        data.yangHuaGouBiaoBaoJi12 = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");
                        data.yangHuaGouTuiJinQi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");
                        data.yangHuaGouTuiJinQi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");
                        data.yangHuaGouTuiJinQi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");
                        data.yangHuaGouTuiJinQi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");
                        data.yangHuaGouTuiJinQi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");
                        data.yangHuaGouTuiJinQi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col18"], "");
                        data.yangHuaGouTuiJinQi7 = QuickConvert.ToStringSafe(dt.Rows[i]["col19"], "");
                        data.yangHuaGouTuiJinQi8 = QuickConvert.ToStringSafe(dt.Rows[i]["col20"], "");
                        data.yangHuaGouTuiJinQi9 = QuickConvert.ToStringSafe(dt.Rows[i]["col21"], "");
                        data.yangHuaGouTuiJinQi10 = QuickConvert.ToStringSafe(dt.Rows[i]["col22"], "");
                        data.yangHuaGouTuiJinQi11 = QuickConvert.ToStringSafe(dt.Rows[i]["col23"], "");
                        data.yangHuaGouTuiJinQi12 = QuickConvert.ToStringSafe(dt.Rows[i]["col24"], "");
                        data.yangHuaGouTuiJinQi13 = QuickConvert.ToStringSafe(dt.Rows[i]["col25"], "");
                        data.yangHuaGouTuiJinQi14 = QuickConvert.ToStringSafe(dt.Rows[i]["col26"], "");
                        data.yangHuaGouTuiJinQi15 = QuickConvert.ToStringSafe(dt.Rows[i]["col27"], "");
                        data.yangHuaGouTuiJinQi16 = QuickConvert.ToStringSafe(dt.Rows[i]["col28"], "");
                        dataList.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                // Same rethrow as the other daily reports: only the message reaches the caller.
                throw new Exception(ex.Message);
            }
            return dataList;
        }

        /// <summary>
        /// 运行日报表3
        /// </summary>
        /// <param name="queryDate">时间12-01</param>
        /// <returns></returns>
        public List<EquRunReportData3> EquRunDayReport3(string queryDate)
        {
            List<EquRunReportData3> dataList = new List<EquRunReportData3>();
            try
            {
                if (string.IsNullOrWhiteSpace(queryDate))
                {
                    return dataList;
                }
                // Report number 3 has the widest row, col01 to col32: six xuanZheChiJiaoBanQi,
                // eight yanYangChiJiaoBanQi, twelve yangHuaGouZhouLiuFengJi, then three each of
                // huiLiuBeng and shenYuBeng.
                DataTable dt = GetDayData(queryDate, 3);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData3 data = new EquRunReportData3();
                        data.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        data.xuanZheChiJiaoBanQi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");
                        data.xuanZheChiJiaoBanQi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");
                        data.xuanZheChiJiaoBanQi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");
                        data.xuanZheChiJiaoBanQi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");
                        data.xuanZheChiJiaoBanQi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");
                        data.xuanZheChiJiaoBanQi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");
                        data.yanYangChiJiaoBanQi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");
                        data.yanYangChiJiaoBanQi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");
                        data.yanYangChiJiaoBanQi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");
                        data.yanYangChiJiaoBanQi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");
                        data.yanYangChiJiaoBanQi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");
                        data.yanYangChiJiaoBanQi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");
                        data.yanYangChiJiaoBanQi7 = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");
                        data.yanYangChiJiaoBanQi8 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");
                        data.yangHuaGouZhouLiuFengJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");
                        data.yangHuaGouZhouLiuFengJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");
                        data.yangHuaGouZhouLiuFengJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");
                        data.yangHuaGouZhouLiuFengJi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col18"], "");
                        data.yangHuaGouZhouLiuFengJi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col19"], "");
                        data.yangHuaGouZhouLiuFengJi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col20"], "");
                        data.yangHuaGouZhouLiuFengJi7 = QuickConvert.ToStringSafe(dt.Rows[i]["col21"], "");
                        data.yangHuaGouZhouLiuFengJi8 = QuickConvert.ToStringSafe(dt.Rows[i]["col22"], "");
                        data.yangHuaGouZhouLiuFengJi9 = QuickConvert.ToStringSafe(dt.Rows[i]["col23"], "");
                        data.yangHuaGouZhouLiuFengJi10 = QuickConvert.ToStringSafe(dt.Rows[i]["col24"], "");
                        data.yangHuaGouZhouLiuFengJi11 = QuickConvert.ToStringSafe(dt.Rows[i]["col25"], "");
                        data.yangHuaGouZhouLiuFengJi12 = QuickConvert.ToStringSafe(dt.Rows[i]["col26"], "");
                        data.huiLiuBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col27"], "");
                        data.huiLiuBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col28"], "");
                        data.huiLiuBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col29"], "");
                        data.shenYuBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col30"], "");
                        data.shenYuBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col31"], "");
                        data.shenYuBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col32"], "");
                        // Rows are appended in table order, so the list order follows whatever
                        // order GetDayData returns.
                        dataList.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                // As above, only the message of the original failure is passed on to the caller.
                throw new Exception(ex.Message);
            }
            return dataList;
        }
        #endregion
    }
}
