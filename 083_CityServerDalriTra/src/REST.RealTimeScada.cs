/*
 * Serves real-time sensor data from a SCADA database and exports a water quality comparison report
 * as an Excel download. The query methods build SQL text, pass it to GetScadaTable, and fold the
 * flat rows into nested results. Those results are either sensors grouped by sensor type for a
 * station category, or sensors grouped by station, each with an alarm code. The category "监测点"
 * goes to separate builders before any SQL is built. The query methods report failure through a
 * success flag and a message. The Excel export instead lets an exception escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel.Web;
using CityServer.DalriTra.supportClasses;
using System.Transactions;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Data;
using Common.OperatingCenter;
using System.Data.SqlClient;
using System.Data.OracleClient;
using CityServer.DalriTra.util;
using Newtonsoft.Json.Linq;
using CityServer.Lawer;
using System.IO;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

namespace CityServer.DalriTra
{
    public partial class REST:IREST
    {
        /// <summary>
        /// Fills an in-memory copy of an .xls template with the rows that WaterQualityReportQuery
        /// returns for queryDate. It returns the workbook bytes with headers that mark the response
        /// as an attachment. The template file on disk is only read; every edit goes to the
        /// in-memory workbook.
        /// </summary>
        public System.IO.Stream ExportWaterQualityReport(string queryDate)
        {
            List<CityServer.DalriTra.supportClasses.WaterQualityReportItem> data = WaterQualityReportQuery(queryDate);

            // The template folder is built from the configuration root and the solution name. The
            // file name in the FileStream call below is relative to this folder.
            string solutionPath = CityServer.Lawer.AppHome.ConfigCenter + "\\" + CityServer.Lawer.AppConfigXml.SolutionName + "\\ExcelTemplet";

            HSSFWorkbook wk = null;
            // The workbook is parsed fully inside the using block, so the file handle is released
            // before any cell is written.
            using (FileStream stream = new FileStream(solutionPath + "\\监管平台\\实时数据对比分析报表.xls", System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                wk = new HSSFWorkbook(stream);
            }

            // Only the first sheet is written to; any other sheets in the template are written
            // back as loaded.
            HSSFSheet HSSFsheet = (HSSFSheet)(wk.GetSheetAt(0));

            // Both styles share one font. cellStyle1 has no borders and is used only for the date
            // caption. cellStyle has medium borders on all sides and the text format, and is used
            // for every data cell.
            HSSFCellStyle cellStyle = (HSSFCellStyle)wk.CreateCellStyle();
            HSSFCellStyle cellStyle1 = (HSSFCellStyle)wk.CreateCellStyle();
            cellStyle1.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle1.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle1.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle1.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            cellStyle1.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;

            cellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Medium;
            cellStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            // "@" is the Excel text format, so data cells are shown as entered rather than
            // reformatted as numbers or dates.
            cellStyle.DataFormat = wk.CreateDataFormat().GetFormat("@");
            HSSFFont font = (HSSFFont)wk.CreateFont();
            font.FontHeightInPoints = 10;
            font.Boldweight = 500;
            font.FontName = "宋体";
            cellStyle.SetFont(font);
            cellStyle1.SetFont(font);
            try
            {
                // Row 3 and column 1 are zero-based, so the caption "日期：" followed by the query
                // date lands in cell B4.
                HSSFsheet.CreateRow(3).CreateCell(1).SetCellValue("日期：" + queryDate);
                HSSFsheet.GetRow(3).GetCell(1).CellStyle = cellStyle1;
                // Report item i goes to zero-based row i + 8. For example, the first item fills
                // row 8 (Excel row 9) and the third fills row 10. An empty list leaves only the
                // date caption filled in.
                for (int i = 0; i < data.Count; i++)
                {
                    // Column 1 holds the time. The row is created here and fetched with GetRow for
                    // every later cell, so this call must stay first in the loop body.
                    HSSFsheet.CreateRow(i + 8).CreateCell(1).SetCellValue(data[i].time);
                    HSSFsheet.GetRow(i + 8).GetCell(1).CellStyle = cellStyle;

                    // Columns 2 to 9 take the bz_ fields in the order toc, cod, nh3, tp, ss, ph,
                    // tds, flow. Columns 10 to 17 and 18 to 25 repeat that order for the js_ and
                    // cs_ fields. A new measure must be added to all three groups and the later
                    // column numbers shifted to keep them aligned with the template.
                    HSSFsheet.GetRow(i + 8).CreateCell(2).SetCellValue(data[i].bz_toc);
                    HSSFsheet.GetRow(i + 8).GetCell(2).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(3).SetCellValue(data[i].bz_cod);
                    HSSFsheet.GetRow(i + 8).GetCell(3).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(4).SetCellValue(data[i].bz_nh3);
                    HSSFsheet.GetRow(i + 8).GetCell(4).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(5).SetCellValue(data[i].bz_tp);
                    HSSFsheet.GetRow(i + 8).GetCell(5).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(6).SetCellValue(data[i].bz_ss);
                    HSSFsheet.GetRow(i + 8).GetCell(6).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(7).SetCellValue(data[i].bz_ph);
                    HSSFsheet.GetRow(i + 8).GetCell(7).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(8).SetCellValue(data[i].bz_tds);
                    HSSFsheet.GetRow(i + 8).GetCell(8).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(9).SetCellValue(data[i].bz_flow);
                    HSSFsheet.GetRow(i + 8).GetCell(9).CellStyle = cellStyle;

                    // The js_ group starts at column 10, directly after bz_flow in column 9.
                    HSSFsheet.GetRow(i + 8).CreateCell(10).SetCellValue(data[i].js_toc);
                    HSSFsheet.GetRow(i + 8).GetCell(10).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(11).SetCellValue(data[i].js_cod);
                    HSSFsheet.GetRow(i + 8).GetCell(11).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(12).SetCellValue(data[i].js_nh3);
                    HSSFsheet.GetRow(i + 8).GetCell(12).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(13).SetCellValue(data[i].js_tp);
                    HSSFsheet.GetRow(i + 8).GetCell(13).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(14).SetCellValue(data[i].js_ss);
                    HSSFsheet.GetRow(i + 8).GetCell(14).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(15).SetCellValue(data[i].js_ph);
                    HSSFsheet.GetRow(i + 8).GetCell(15).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(16).SetCellValue(data[i].js_tds);
                    HSSFsheet.GetRow(i + 8).GetCell(16).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(17).SetCellValue(data[i].js_flow);
                    HSSFsheet.GetRow(i + 8).GetCell(17).CellStyle = cellStyle;

                    // The cs_ group starts at column 18, directly after js_flow in column 17.
                    HSSFsheet.GetRow(i + 8).CreateCell(18).SetCellValue(data[i].cs_toc);
                    HSSFsheet.GetRow(i + 8).GetCell(18).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(19).SetCellValue(data[i].cs_cod);
                    HSSFsheet.GetRow(i + 8).GetCell(19).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(20).SetCellValue(data[i].cs_nh3);
                    HSSFsheet.GetRow(i + 8).GetCell(20).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(21).SetCellValue(data[i].cs_tp);
                    HSSFsheet.GetRow(i + 8).GetCell(21).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(22).SetCellValue(data[i].cs_ss);
                    HSSFsheet.GetRow(i + 8).GetCell(22).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(23).SetCellValue(data[i].cs_ph);
                    HSSFsheet.GetRow(i + 8).GetCell(23).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(24).SetCellValue(data[i].cs_tds);
                    HSSFsheet.GetRow(i + 8).GetCell(24).CellStyle = cellStyle;

                    HSSFsheet.GetRow(i + 8).CreateCell(25).SetCellValue(data[i].cs_flow);
                    HSSFsheet.GetRow(i + 8).GetCell(25).CellStyle = cellStyle;

                }

            }
            catch (Exception e)
            {
                // Any failure while writing cells is raised again as a plain Exception carrying
                // only the original message. Callers see that text but not the original exception
                // type.
                throw new Exception(e.Message);
            }



            // The workbook is serialized into one stream, then its bytes are copied into a fresh
            // MemoryStream at position zero. This lets the service host read the file from its
            // start.
            MemoryStream ms = new MemoryStream();
            wk.Write(ms);
            // Path.GetFileName drops any directory part that slashes in queryDate would add. The
            // name is then URL-encoded as UTF-8 so its Chinese characters survive the filename*
            // header form.
            string p_FileName = HttpUtility.UrlEncode(Path.GetFileName("实时数据对比分析报表_" + queryDate + ".xls"), Encoding.UTF8);
            // The headers are set on WebOperationContext.Current, so this method relies on running
            // inside a WCF web request.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + p_FileName);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";

            return new MemoryStream(ms.ToArray());
        }

        /// <summary>
        /// Splits a comma-separated list of category names and collects one SensorClassList per
        /// non-empty name, in input order. For "A,,B" the empty middle entry is skipped and two
        /// lists are returned. A null argument, or any exception from one category, sets success to
        /// false and copies the exception message. Lists added before the failure stay in the
        /// result.
        /// </summary>
        public GetClassByCategoryResult GetClassByCategory(string Categorys)
        {
            
            GetClassByCategoryResult result = new GetClassByCategoryResult();
            try
            {
                string[] categorys = Categorys.Split(',');
                for (int i = 0; i < categorys.Length; i++)
                {
                    if (!string.IsNullOrEmpty(categorys[i]))
                    {
                        SensorClassList list = GetClassByCategorySingle(categorys[i]);
                        // Each list is added in the same position as its name in the input.
                        result.sensorClassResult.Add(list);
                    }
                }
                // success is set only after every category has been processed without an
                // exception.
                result.success = true;
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
            }
            return result;
        }

        /// <summary>
        /// Groups the sensors of every station whose station type name equals category into one
        /// SensorClass per sensor type name. Rows come back ordered by sensor type OrderIndex, then
        /// sensor ID, so groups appear in the order their type is first seen. For example, rows (A,
        /// T1), (B, T2), (C, T1) give T1 holding A and C, then T2 holding B.
        /// </summary>
        private SensorClassList GetClassByCategorySingle(string category)
        {
            // This category skips the database and gets a fixed list built in memory.
            if (category == "监测点")
            {
                return GetClassByCategorySingle1(category);
            }
            SensorClassList list = new SensorClassList();
            list.category = category;
            string sql = @"select t3.ID sensorID,t3.Name sensorName,t3.ShortName,
                                            t4.Name sensorTypeName,t4.Style,t4.Format from Station t1,StationType t2,Sensor t3,
                                            SensorType t4 where t2.Name='{0}' and t2.ID=t1.StationTypeID and t1.ID=
                                            t3.StationID and t3.SensorTypeID=t4.ID order by t4.OrderIndex,t3.ID";
            // Single quotes are doubled to keep the name inside the SQL string literal, so A'B
            // becomes 'A''B'. A null category is treated as an empty name.
            sql = string.Format(sql, (category ?? "").Replace("'", "''"));
            DataTable sourceTable = GetScadaTable(sql);
            // With no matching rows, the list is returned with only its category set and no
            // groups.
            if (sourceTable.Rows.Count == 0)
            {
                return list;
            }
            // strlist records the type names that already have a group. It gains one entry per
            // row, duplicates included, which Contains handles without trouble.
            List<string> strlist = new List<string>();
            for (int i = 0; i < sourceTable.Rows.Count; i++)
            {
                string sensorID = QuickConvert.ToStringSafe(sourceTable.Rows[i]["sensorID"], "");
                string sensorName = QuickConvert.ToStringSafe(sourceTable.Rows[i]["sensorName"], "");
                string sensorTypeName = QuickConvert.ToStringSafe(sourceTable.Rows[i]["sensorTypeName"], "");
                string ShortName = QuickConvert.ToStringSafe(sourceTable.Rows[i]["ShortName"], "");
                string style = QuickConvert.ToStringSafe(sourceTable.Rows[i]["Style"], "");
                string format = QuickConvert.ToStringSafe(sourceTable.Rows[i]["Format"], "");

                // Only one SensorClass is ever created per type name, so the scan below adds the
                // sensor to exactly that group.
                if (strlist.Contains(sensorTypeName))
                {
                    for (int j = 0; j < list.list.Count; j++)
                    {
                        if (list.list.ElementAt(j).sensorType == sensorTypeName)
                        {
                            SensorData item = new SensorData();
                            item.sensorID = sensorID;
                            item.sensorName = sensorName;
                            item.sensorTypeName = sensorTypeName;
                            item.sensorEnglishName = ShortName;
                            item.style = style;
                            item.format = format;
                            list.list.ElementAt(j).sensorList.Add(item);
                        }
                    }
                }
                else
                {
                    SensorClass cla = new SensorClass();
                    cla.sensorType = sensorTypeName;
                    SensorData item = new SensorData();
                    item.sensorID = sensorID;
                    item.sensorName = sensorName;
                    item.sensorTypeName = sensorTypeName;
                    item.sensorEnglishName = ShortName;
                    item.style = style;
                    item.format = format;
                    cla.sensorList.Add(item);
                    list.list.Add(cla);
                }
                // The name is recorded after both branches, so the next row of the same type takes
                // the append branch.
                strlist.Add(sensorTypeName);
            }

            return list;
        }

        /// <summary>
        /// Builds a fixed result for the special category without any query. It holds six type
        /// names, each with two sensors named with the prefixes "1#" and "2#".
        /// </summary>
        private SensorClassList GetClassByCategorySingle1(string category)
        {
            SensorClassList list = new SensorClassList();
            list.category = category;
            string[] sensortype = { "压力", "瞬流", "PH", "浊度", "余氯", "液位" };
            for (int i = 0; i < sensortype.Length; i++)
            {
                string typenma = sensortype[i];
                SensorClass cla = new SensorClass();
                cla.sensorType = typenma;
                SensorData item = new SensorData();
                // IDs are 1000 + i for the first sensor and 1010 + i for the second, so the third
                // type gets 1002 and 1012. The two ranges stay apart only while the array holds at
                // most ten names.
                item.sensorID = (1000 + i).ToString();
                item.sensorName = "1#" + typenma;
                item.sensorTypeName = typenma;
                item.sensorEnglishName = "1#" + typenma;
                item.style = "标签";
                item.format = "";
                SensorData item1 = new SensorData();
                item1.sensorID = (1010 + i).ToString();
                item1.sensorName = "2#" + typenma;
                item1.sensorTypeName = typenma;
                item1.sensorEnglishName = "2#" + typenma;
                item1.style = "标签";
                item1.format = "";
                cla.sensorList.Add(item);
                cla.sensorList.Add(item1);
                list.list.Add(cla);
            }
            return list;
        }


        //根据监测站ID列表获取实时数据
        public GetRealTimeScadaResult GetRealTimeScadaByStationids(string stationids)
        {
            // Returns the latest readings of visible sensors (TipVisible = 1) for the listed
            // stations, grouped by station, with an alarm code on each sensor.
            GetRealTimeScadaResult realtime = new GetRealTimeScadaResult();
            try
            {
                // ifDelay is -1 when the sensor has no Delay, 1 when at least Delay minutes have
                // passed since LastTime, and 0 otherwise. A null LastTime makes the comparison
                // unknown, which also yields 0. Rows are ordered by sensor type OrderIndex, then
                // station ID, so one station's sensors can be spread across the table.
                string sql = @"select t2.ID stationID,t2.Name stationName,t2.StationNo stationNo,
                                        t2.X,t2.Y,t3.ID sensorID,t3.Name sensorName,t3.ShortName,t4.Name sensorTypeName,
                                        case when (t3.Delay is null) then -1 ELSE (case when DATEDIFF(minute,t5.LastTime,getdate()) >= t3.Delay then 1 else 0 end) END ifDelay,
                                        t3.LowLimit,t3.UpLimit,t4.Unit,t4.DecimalPoint,t4.Style,t4.Format,t5.LastTime,t5.LastValue,
                                        t5.AlarmFlag,t5.State from Station t2,Sensor t3,SensorType t4,SensorRealTime t5 where  
                                        t3.TipVisible=1 and t2.ID in ({0}) and t2.ID=t3.StationID and t3.SensorTypeID
                                        =t4.ID and t3.ID=t5.SensorID order by t4.OrderIndex,t2.ID";
                // Only entries that parse as integers are kept, each rewritten from its parsed
                // value. For example, "3, 7,abc,,12" becomes the IN list 3,7,12. Whitespace around
                // ids is trimmed and non-numeric entries are dropped without notice.
                List<string> safeIds = new List<string>();
                foreach (string id in (stationids ?? "").Split(','))
                {
                    int parsedId;
                    if (int.TryParse(id.Trim(), out parsedId))
                    {
                        safeIds.Add(parsedId.ToString());
                    }
                }
                sql = string.Format(sql, string.Join(",", safeIds));
                DataTable table = GetScadaTable(sql);
                // An empty result is reported as a failure with a message, not as an empty
                // success.
                if (table.Rows.Count == 0)
                {
                    realtime.success = false;
                    realtime.message = "查询结果为空";
                    return realtime;
                }
                // intlist remembers the station IDs that already have a RealTimeScadaStation.
                // Station name, number and coordinates come from the first row seen for each
                // station.
                List<int> intlist = new List<int>();
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    int stationID = QuickConvert.ToInt32(table.Rows[i]["stationID"], 0);
                    string stationName = QuickConvert.ToStringSafe(table.Rows[i]["stationName"], "");
                    string stationNo = QuickConvert.ToStringSafe(table.Rows[i]["stationNo"], "");
                    // Coordinates and the reading are read with a fallback of 0.
                    double disX = QuickConvert.ToDouble(table.Rows[i]["X"], 0);
                    double disY = QuickConvert.ToDouble(table.Rows[i]["Y"], 0);
                    string sensorID = QuickConvert.ToStringSafe(table.Rows[i]["sensorID"], "");
                    string sensorName = QuickConvert.ToStringSafe(table.Rows[i]["sensorName"], "");
                    string ShortName = QuickConvert.ToStringSafe(table.Rows[i]["ShortName"], "");
                    string sensorTypeName = QuickConvert.ToStringSafe(table.Rows[i]["sensorTypeName"], "");
                    string LowLimit = QuickConvert.ToStringSafe(table.Rows[i]["LowLimit"], "");
                    string UpLimit = QuickConvert.ToStringSafe(table.Rows[i]["UpLimit"], "");
                    string unit = QuickConvert.ToStringSafe(table.Rows[i]["Unit"], "");
                    string lastTime = QuickConvert.ToStringSafe(table.Rows[i]["LastTime"], "");
                    double lastValue = QuickConvert.ToDouble(table.Rows[i]["LastValue"], 0);
                    string style = QuickConvert.ToStringSafe(table.Rows[i]["Style"], "");
                    string format = QuickConvert.ToStringSafe(table.Rows[i]["Format"], "");
                    int ifDelay = QuickConvert.ToInt32(table.Rows[i]["ifDelay"], 0);
                    // On a repeated station, the scan below finds its existing entry by ID and
                    // appends the sensor there.
                    if (intlist.Contains(stationID))
                    {
                        for (int j = 0; j < realtime.stationItemList.Count; j++)
                        {
                            if (stationID == realtime.stationItemList.ElementAt(j).stationID)
                            {
                                SensorData item = new SensorData();
                                item.sensorID = sensorID;
                                item.sensorName = sensorName;
                                item.sensorEnglishName = ShortName;
                                item.sensorTypeName = sensorTypeName;
                                // A blank limit is stored as 0, but the alarm checks below test
                                // the original string. So a blank limit never raises an alarm,
                                // even when lastValue is below 0.
                                item.lowerLimit = string.IsNullOrWhiteSpace(LowLimit) ? 0 : QuickConvert.ToDouble(LowLimit, 0);
                                item.upperLimit = string.IsNullOrWhiteSpace(UpLimit) ? 0 : QuickConvert.ToDouble(UpLimit, 0);
                                item.unit = unit;
                                item.lastTime = lastTime;
                                item.lastValue = lastValue;
                                item.style = style;
                                item.format = format;
                                // Alarm precedence is 3 for a stale reading, else 1 below the
                                // lower limit, else 2 above the upper limit; otherwise alarm keeps
                                // its constructed value. For example, with limits 0.2 and 4.0, a
                                // value of 0.15 gives 1 and 4.5 gives 2. Either value gives 3 when
                                // ifDelay is 1, because staleness is checked first.
                                if (ifDelay == 1)
                                {
                                    item.alarm = 3;
                                }
                                else if (!string.IsNullOrWhiteSpace(LowLimit) && lastValue < item.lowerLimit)
                                {
                                    item.alarm = 1;
                                }
                                else if (!string.IsNullOrWhiteSpace(UpLimit) && lastValue > item.upperLimit)
                                {
                                    item.alarm = 2;
                                }

                                realtime.stationItemList.ElementAt(j).sensorItemList.Add(item);
                            }

                        }
                    }
                    else
                    {
                        // The first row for a station creates the station entry with its first
                        // sensor. Later rows for that station take the branch above.
                        RealTimeScadaStation station = new RealTimeScadaStation();
                        station.stationID = stationID;
                        station.stationName = stationName;
                        station.stationNo = stationNo;
                        station.x = disX;
                        station.y = disY;
                        SensorData item = new SensorData();
                        item.sensorID = sensorID;
                        item.sensorName = sensorName;
                        item.sensorEnglishName = ShortName;
                        item.sensorTypeName = sensorTypeName;
                        item.lowerLimit = string.IsNullOrWhiteSpace(LowLimit) ? 0 : QuickConvert.ToDouble(LowLimit, 0);
                        item.upperLimit = string.IsNullOrWhiteSpace(UpLimit) ? 0 : QuickConvert.ToDouble(UpLimit, 0);
                        item.unit = unit;
                        item.lastTime = lastTime;
                        item.lastValue = lastValue;
                        item.style = style;
                        item.format = format;
                        // These are the same alarm rules as in the branch above; a change to one
                        // must be copied to the other.
                        if (ifDelay == 1)
                        {
                            item.alarm = 3;
                        }
                        else if (!string.IsNullOrWhiteSpace(LowLimit) && lastValue < item.lowerLimit)
                        {
                            item.alarm = 1;
                        }
                        else if (!string.IsNullOrWhiteSpace(UpLimit) && lastValue > item.upperLimit)
                        {
                            item.alarm = 2;
                        }
                        station.sensorItemList.Add(item);
                        realtime.stationItemList.Add(station);
                    }
                    intlist.Add(stationID);
                }
                realtime.success = true;
            }
            catch (Exception e)
            {
                // Any exception, database errors included, is reported through success and message
                // instead of being thrown.
                realtime.success = false;
                realtime.message = e.Message;
            }
            return realtime;
        }

        /// <summary>
        /// Produces the same shape of result as GetRealTimeScadaByStationids, but selects stations
        /// by station type name instead of an ID list. The special category is handed to
        /// GetRealTimeScada1 before any query is built.
        /// </summary>
        public GetRealTimeScadaResult GetRealTimeScada(string category)
        {
            if (category == "监测点")
            {
                return GetRealTimeScada1(category);
            }
            GetRealTimeScadaResult realtime = new GetRealTimeScadaResult();
            try
            {
                // This SQL differs from the station-ID version only by joining StationType and
                // filtering on its Name. The ifDelay rule and the ordering are the same.
                string sql = @"select t2.ID stationID,t2.Name stationName,t2.StationNo stationNo,
                                        t2.X,t2.Y,t3.ID sensorID,t3.Name sensorName,t3.ShortName,t4.Name sensorTypeName,
                                        case when (t3.Delay is null) then -1 ELSE (case when DATEDIFF(minute,t5.LastTime,getdate()) >= t3.Delay then 1 else 0 end) END ifDelay,
                                        t3.LowLimit,t3.UpLimit,t4.Unit,t4.DecimalPoint,t4.Style,t4.Format,t5.LastTime,t5.LastValue,
                                        t5.AlarmFlag,t5.State from StationType t1,Station t2,Sensor t3,SensorType t4,SensorRealTime t5 where 
                                        t1.Name='{0}' and t3.TipVisible=1 and t1.ID=t2.StationTypeID and t2.ID=t3.StationID and t3.SensorTypeID
                                        =t4.ID and t3.ID=t5.SensorID order by t4.OrderIndex,t2.ID";
                // Quotes are doubled as in GetClassByCategorySingle, and a null category becomes
                // an empty name.
                sql = string.Format(sql, (category ?? "").Replace("'", "''"));
                DataTable table = GetScadaTable(sql);
                // No matching rows gives success false with a message, as in the station-ID
                // version.
                if (table.Rows.Count == 0)
                {
                    realtime.success = false;
                    realtime.message = "查询结果为空";
                    return realtime;
                }
                List<int> intlist = new List<int>();
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    int stationID = QuickConvert.ToInt32(table.Rows[i]["stationID"], 0);
                    string stationName = QuickConvert.ToStringSafe(table.Rows[i]["stationName"], "");
                    string stationNo = QuickConvert.ToStringSafe(table.Rows[i]["stationNo"], "");
                    double disX = QuickConvert.ToDouble(table.Rows[i]["X"], 0);
                    double disY = QuickConvert.ToDouble(table.Rows[i]["Y"], 0);
                    string sensorID = QuickConvert.ToStringSafe(table.Rows[i]["sensorID"], "");
                    string sensorName = QuickConvert.ToStringSafe(table.Rows[i]["sensorName"], "");
                    string ShortName = QuickConvert.ToStringSafe(table.Rows[i]["ShortName"], "");
                    string sensorTypeName = QuickConvert.ToStringSafe(table.Rows[i]["sensorTypeName"], "");
                    string LowLimit = QuickConvert.ToStringSafe(table.Rows[i]["LowLimit"], "");
                    string UpLimit = QuickConvert.ToStringSafe(table.Rows[i]["UpLimit"], "");
                    string unit = QuickConvert.ToStringSafe(table.Rows[i]["Unit"], "");
                    string lastTime = QuickConvert.ToStringSafe(table.Rows[i]["LastTime"], "");
                    double lastValue = QuickConvert.ToDouble(table.Rows[i]["LastValue"], 0);
                    string style = QuickConvert.ToStringSafe(table.Rows[i]["Style"], "");
                    string format = QuickConvert.ToStringSafe(table.Rows[i]["Format"], "");
                    int ifDelay = QuickConvert.ToInt32(table.Rows[i]["ifDelay"], 0);
                    // A station already seen gets the sensor appended to its existing entry;
                    // otherwise the else branch creates the entry.
                    if (intlist.Contains(stationID))
                    {
                        for (int j = 0; j < realtime.stationItemList.Count; j++)
                        {
                            if (stationID == realtime.stationItemList.ElementAt(j).stationID)
                            {
                                SensorData item = new SensorData();
                                item.sensorID = sensorID;
                                item.sensorName = sensorName;
                                item.sensorEnglishName = ShortName;
                                item.sensorTypeName = sensorTypeName;
                                item.lowerLimit = string.IsNullOrWhiteSpace(LowLimit) ? 0 : QuickConvert.ToDouble(LowLimit, 0);
                                item.upperLimit = string.IsNullOrWhiteSpace(UpLimit) ? 0 : QuickConvert.ToDouble(UpLimit, 0);
                                item.unit = unit;
                                item.lastTime = lastTime;
                                item.lastValue = lastValue;
                                item.style = style;
                                item.format = format;
                                // The alarm order here must stay the same as in the new-station
                                // branch and in GetRealTimeScadaByStationids.
                                if (ifDelay == 1)
                                {
                                    item.alarm = 3;
                                }
                                else if (!string.IsNullOrWhiteSpace(LowLimit) && lastValue < item.lowerLimit)
                                {
                                    item.alarm = 1;
                                }
                                else if (!string.IsNullOrWhiteSpace(UpLimit) && lastValue > item.upperLimit)
                                {
                                    item.alarm = 2;
                                }

                                realtime.stationItemList.ElementAt(j).sensorItemList.Add(item);
                            }

                        }
                    }
                    else
                    {
                        RealTimeScadaStation station = new RealTimeScadaStation();
                        station.stationID = stationID;
                        station.stationName = stationName;
                        station.stationNo = stationNo;
                        station.x = disX;
                        station.y = disY;
                        SensorData item = new SensorData();
                        item.sensorID = sensorID;
                        item.sensorName = sensorName;
                        item.sensorEnglishName = ShortName;
                        item.sensorTypeName = sensorTypeName;
                        item.lowerLimit = string.IsNullOrWhiteSpace(LowLimit) ? 0 : QuickConvert.ToDouble(LowLimit, 0);
                        item.upperLimit = string.IsNullOrWhiteSpace(UpLimit) ? 0 : QuickConvert.ToDouble(UpLimit, 0);
                        item.unit = unit;
                        item.lastTime = lastTime;
                        item.lastValue = lastValue;
                        item.style = style;
                        item.format = format;
                        // Same alarm rules as the branch above: staleness first, then the lower
                        // limit, then the upper limit.
                        if (ifDelay == 1)
                        {
                            item.alarm = 3;
                        }
                        else if (!string.IsNullOrWhiteSpace(LowLimit) && lastValue < item.lowerLimit)
                        {
                            item.alarm = 1;
                        }
                        else if (!string.IsNullOrWhiteSpace(UpLimit) && lastValue > item.upperLimit)
                        {
                            item.alarm = 2;
                        }
                        station.sensorItemList.Add(item);
                        realtime.stationItemList.Add(station);
                    }
                    // The station ID is recorded on every row, so repeated IDs pile up in intlist
                    // without changing the result.
                    intlist.Add(stationID);
                }
                realtime.success = true;
            }
            catch (Exception e)
            {
                // Failures are reported through success and message, so callers must check success
                // before reading stationItemList.
                realtime.success = false;
                realtime.message = e.Message;
            }
            return realtime;
        }
    }
}
