/*
 * Serves water-related report endpoints of the REST service. Some build their series from random
 * numbers or from a fixed in-memory user list; others query hourly meter readings from the SCADA
 * database and shape the rows into result objects. The green-project query takes each meter's
 * daily usage as its largest reading minus its smallest. Its list feeds both a direct result and
 * an Excel export, which fills an .xls template and returns it as a download stream. The daily
 * report pairs each hourly reading with the one an hour earlier to get per-hour consumption, and
 * the time-stepped generators share one step chosen from GetTimeScale.
 */
using CityServer.Lawer;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 获取传感器历史数据
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public GetHistorySensorValueList GetHistoryShuiZhiMonitor_old(string stationID, string zhibiao, string from, string to)
        {
            // Returns random water-quality series for the indicator in zhibiao: four fixed
            // stations when stationID is blank, otherwise one series. Any exception, such as an
            // unparseable from or to, is caught and reported through success and message instead
            // of being thrown.
            GetHistorySensorValueList result = new GetHistorySensorValueList();
            try
            { 
                // The scale picks the sampling step used below: "day" gives 5-minute points,
                // "week" gives hourly points, and any other value gives daily points.
                string timeScale = GetTimeScale(from, to);

                // Both bounds must parse as dates; a failure jumps straight to the catch block
                // with an empty list.
                DateTime fromTime = Convert.ToDateTime(from);
                DateTime toTime = Convert.ToDateTime(to);
                // One Random instance is shared by every generated point, so values within one
                // call come from a single sequence rather than from repeatedly reseeded
                // generators.
                Random ran = new Random();

                // Null, empty or whitespace stationID all take this branch and produce series for
                // all four stations. Each station gets its own independent random value at every
                // timestamp.
                if (string.IsNullOrWhiteSpace(stationID))
                {
                    HistorySensorValue item1 = new HistorySensorValue();
                    item1.stationName = "公共服务中心";

                    HistorySensorValue item2 = new HistorySensorValue();
                    item2.stationName = "中生大道";

                    HistorySensorValue item3 = new HistorySensorValue();
                    item3.stationName = "中新大道";

                    HistorySensorValue item4 = new HistorySensorValue();
                    item4.stationName = "静湖西路";

                    if (timeScale == "day")
                    {
                        result.minPeriod = "mm";//默认每小时分钟间隔

                        // The loop stops before toTime, so the end instant itself is never
                        // sampled. For example, 00:00 to 01:00 yields 12 points, from 00:00
                        // through 00:55, for each station.
                        for (DateTime time = fromTime; time < toTime; time = time.AddMinutes(5))
                        {
                            //历史数据值对象
                            var temp1 = new HistoryScadaItem();
                            var temp2 = new HistoryScadaItem();
                            var temp3 = new HistoryScadaItem();
                            var temp4 = new HistoryScadaItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.value = GetRandomValue(ran, zhibiao);
                            temp2.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp2.value = GetRandomValue(ran, zhibiao);
                            temp3.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp3.value = GetRandomValue(ran, zhibiao);
                            temp4.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp4.value = GetRandomValue(ran, zhibiao);

                            item1.list.Add(temp1);
                            item2.list.Add(temp2);
                            item3.list.Add(temp3);
                            item4.list.Add(temp4);
                        }
                    }
                    else if (timeScale == "week")
                    {
                        result.minPeriod = "hh";//默认按整点

                        for (DateTime time = fromTime; time < toTime; time = time.AddHours(1))
                        {
                            //历史数据值对象
                            var temp1 = new HistoryScadaItem();
                            var temp2 = new HistoryScadaItem();
                            var temp3 = new HistoryScadaItem();
                            var temp4 = new HistoryScadaItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.value = GetRandomValue(ran, zhibiao);
                            temp2.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp2.value = GetRandomValue(ran, zhibiao);
                            temp3.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp3.value = GetRandomValue(ran, zhibiao);
                            temp4.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp4.value = GetRandomValue(ran, zhibiao);

                            item1.list.Add(temp1);
                            item2.list.Add(temp2);
                            item3.list.Add(temp3);
                            item4.list.Add(temp4);
                        }
                    }
                    else
                    {
                        result.minPeriod = "DD";//默认1天

                        for (DateTime time = fromTime; time < toTime; time = time.AddDays(1))
                        {
                            //历史数据值对象
                            var temp1 = new HistoryScadaItem();
                            var temp2 = new HistoryScadaItem();
                            var temp3 = new HistoryScadaItem();
                            var temp4 = new HistoryScadaItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.value = GetRandomValue(ran, zhibiao);
                            temp2.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp2.value = GetRandomValue(ran, zhibiao);
                            temp3.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp3.value = GetRandomValue(ran, zhibiao);
                            temp4.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp4.value = GetRandomValue(ran, zhibiao);

                            item1.list.Add(temp1);
                            item2.list.Add(temp2);
                            item3.list.Add(temp3);
                            item4.list.Add(temp4);
                        }
                    }
                    // The stations are appended in a fixed order, so the position of a series in
                    // result.list identifies its station.
                    HistorySensorValue[] temps = { item1, item2, item3, item4 };
                    result.list.AddRange(temps);
                }
                else
                {
                    // Only IDs "1" to "4" map to a name; any other non-blank ID still gets a
                    // generated series, but with an empty station name.
                    string stationName = "";
                    if (stationID == "1")
                    {
                        stationName = "公共服务中心";
                    }
                    else if (stationID == "2")
                    {
                        stationName = "中生大道";
                    }
                    else if (stationID == "3")
                    {
                        stationName = "中新大道";
                    }
                    else if (stationID == "4")
                    {
                        stationName = "静湖西路";
                    }

                    HistorySensorValue item1 = new HistorySensorValue();
                    item1.stationName = stationName;

                    if (timeScale == "day")
                    {
                        result.minPeriod = "mm";//默认每小时分钟间隔

                        // The steps match the all-stations branch, so one station's series has the
                        // same timestamps it would have there.
                        for (DateTime time = fromTime; time < toTime; time = time.AddMinutes(5))
                        {
                            //历史数据值对象
                            var temp1 = new HistoryScadaItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.value = GetRandomValue(ran, zhibiao);

                            item1.list.Add(temp1);
                        }
                    }
                    else if (timeScale == "week")
                    {
                        result.minPeriod = "hh";//默认按整点

                        for (DateTime time = fromTime; time < toTime; time = time.AddHours(1))
                        {
                            //历史数据值对象
                            var temp1 = new HistoryScadaItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.value = GetRandomValue(ran, zhibiao);

                            item1.list.Add(temp1);
                        }
                    }
                    else
                    {
                        result.minPeriod = "DD";//默认1天

                        for (DateTime time = fromTime; time < toTime; time = time.AddDays(1))
                        {
                            //历史数据值对象
                            var temp1 = new HistoryScadaItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.value = GetRandomValue(ran, zhibiao);

                            item1.list.Add(temp1);
                        }
                    }
                    result.list.Add(item1);
                }

                // The unit is set only for the three indicators GetRandomValue recognizes; for any
                // other indicator it stays at whatever GetHistorySensorValueList defaults to, and
                // every value is 0.
                if (zhibiao == "COD")
                {
                    result.unit = "mg/L";
                }
                else if (zhibiao == "SS")
                {
                    result.unit = "mg/L";
                }
                else if (zhibiao == "NH3-N")
                {
                    result.unit = "mg/L";
                }
                

                // Success is flagged only after both the series and the unit have been filled.
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取随机化数据值
        /// </summary>
        /// <param name="ran"></param>
        /// <param name="zhibiao"></param>
        /// <returns></returns>
        double GetRandomValue(Random ran, string zhibiao)
        {
            // Returned unchanged for any indicator other than the three handled below, so an
            // unknown indicator yields 0.0 rather than an error.
            double value = 0.0;

            // Random.Next excludes its upper bound, so the whole part is 18 to 29 and the fraction
            // is 0.00 to 0.99. If the draws are 22 and 37, the result is 22 + 0.37 = 22.37, which
            // gives the range 18.00 to 29.99.
            if (zhibiao == "COD")
            {
                //18 - 30
                return Math.Round((double)(ran.Next(18,30) + ran.Next(0, 100)*1.0/100), 2);
            }
            else if (zhibiao == "SS")
            {
                // The same construction gives values from 5.00 to 14.99.
                return Math.Round((double)(ran.Next(5,15) + ran.Next(0, 100)*1.0/100), 2);
            }
            else if (zhibiao == "NH3-N")
            {
                // 4-8
                return Math.Round((double)(ran.Next(4,8) + ran.Next(0, 100)*1.0/100), 2);
            }

            // Reached only when zhibiao matches none of the indicators above.
            return value;
        }
        #region 绿化项目年度用水
        /// <summary>
        /// 获取绿化项目年度用水
        /// </summary>
        /// <param name="area"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public List<GreenWaterUsageItem> GetGreenProjectWaterUsage(string area, string projectName,string date)
        {
            // Receives any database error text; the method does not return it and signals a
            // failure only by an empty list.
            string errMsg = "";
            List<GreenWaterUsageItem> list = new List<GreenWaterUsageItem>();
            string where = "";
            // Each optional filter doubles single quotes before being concatenated into SQL text,
            // so a value containing an apostrophe stays inside its string literal. Area matches
            // exactly, while projectName matches as a substring through LIKE.
            if (!string.IsNullOrEmpty(area))
                where += " and a.分区编码='" + area.Replace("'", "''") + "'";
            if (!string.IsNullOrEmpty(projectName))
                where += " and a.项目名称 like '%"+projectName.Replace("'", "''")+"%'";
            // The window covers the whole calendar day given in date, from midnight to 23:59:59;
            // date is used as text and is not parsed here.
            string begin = (date + " 00:00:00").Replace("'", "''");
            string end = (date + " 23:59:59").Replace("'", "''");
            // Two copies of the same joined rows are numbered per meter, one by ascending and one
            // by descending reading. Joining the first row of each gives the smallest and largest
            // reading of the day, and usage is their difference. For example, readings of 100,
            // 105.5 and 112.25 give 12.25. The second copy compares PT with "<" rather than "<="
            // against the end time.
            DataTable dt = DataBaseHelper.ExecuteDataTable(
                        @"select t1.*,(t2.PV-t1.PV) usage from 
                          (select d.分区名称 area,a.项目名称 projectName,a.绿化面积 greenArea,b.水表编号 meterCode,b.sensorId,c.PV,
		                        ROW_NUMBER()over(partition by 水表编号 order by pv asc) num 
		                        from [绿化项目表] a, [绿化项目与大表关系表] b, HourCacheData c,分区表 d where a.分区编码=d.分区编码 and a.编号=b.编号 
	                        and b.sensorid= c.SensorID 
	                        and c.PT>='" + begin + @"' and c.PT<='" + end + "' " + where + @")t1 
	                        join 
	                         (select d.分区名称 area,a.项目名称 projectName,a.绿化面积 greenArea,b.水表编号 meterCode,b.sensorId,c.PV,
		                        ROW_NUMBER()over(partition by 水表编号 order by pv desc) num 
		                        from [绿化项目表] a, [绿化项目与大表关系表] b, HourCacheData c,分区表 d where a.分区编码=d.分区编码 and a.编号=b.编号 
	                        and b.sensorid= c.SensorID  
	                        and c.PT>='" + begin + @"' and c.PT<'" + end + "' " + where + @")t2 on t1.meterCode=t2.meterCode
	                         where t1.num = 1 and t2.num=1", ConnectionStringManager.SCADAConnectionString, out errMsg);
            // On a database error the empty list is returned, so callers cannot tell a failure
            // from a day with no readings.
            if (!string.IsNullOrEmpty(errMsg))
            {
                return list;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // The usage is rounded to two decimals here, so the export and its total work from
                // rounded values.
                list.Add(new GreenWaterUsageItem
                {
                    area=DBTool.ToString(dr["area"]),
                    projectName=DBTool.ToString(dr["projectName"]),
                    greenArea = DBTool.ToDouble(dr["greenArea"]),
                    meterCode=DBTool.ToString(dr["meterCode"]),
                    sensorId=DBTool.ToString(dr["sensorId"]),
                    usage=Math.Round(DBTool.ToDouble(dr["usage"]),2)
                });
            }
            return list;
        }

        /// <summary>
        /// 根据条件导出用户用水分布报表
        /// </summary>
        /// <param name="area"></param>
        /// <param name="projectName"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public Stream ExportGreenProjectWaterUsage(string area, string projectName, string date)
        {
            // Reuses the query method, so the export shows exactly the rows that
            // GetGreenProjectWaterUsage returns for the same filters. If that query fails, the
            // sheet still gets produced, with no data rows and a total of 0.
            List<GreenWaterUsageItem> list = GetGreenProjectWaterUsage(area, projectName, date);

            #region 输出Excel格式
            // The template folder is built from configuration values. The template file has to
            // exist there, or the FileStream constructor throws before any sheet work starts.
            string templatePath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";
            NPOI.HSSF.UserModel.HSSFWorkbook hssfworkbook = null;
            // The stream is only needed while NPOI reads the workbook into memory, so it is closed
            // right after construction.
            using (System.IO.FileStream fileStream = new System.IO.FileStream(templatePath + @"\非居民用户用水分布表.xls", FileMode.Open,
                          FileAccess.Read))
            {
                hssfworkbook = new NPOI.HSSF.UserModel.HSSFWorkbook(fileStream);
            }
            // Only the first sheet of the template is filled.
            NPOI.HSSF.UserModel.HSSFSheet sheet1 = (NPOI.HSSF.UserModel.HSSFSheet)hssfworkbook.GetSheetAt(0);
            // style1 is used for the header cells and data cells, and style2 for the date value
            // cell.
            NPOI.HSSF.UserModel.HSSFCellStyle style1 = (NPOI.HSSF.UserModel.HSSFCellStyle)hssfworkbook.CreateCellStyle();
            NPOI.HSSF.UserModel.HSSFCellStyle style2 = (NPOI.HSSF.UserModel.HSSFCellStyle)hssfworkbook.CreateCellStyle();
            style2.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            style2.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
            style2.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            style1.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            style1.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            style1.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            style1.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            style1.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            // The "@" format marks cells as text; the numeric columns are still written with
            // numeric SetCellValue overloads.
            style1.DataFormat = hssfworkbook.CreateDataFormat().GetFormat("@");
            style1.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            style1.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            NPOI.SS.UserModel.IFont font = hssfworkbook.CreateFont();
            font.FontHeightInPoints = 10;
            font.Boldweight = 500;
            font.FontName = "宋体";
            style1.SetFont(font);
            try
            {
                // Row index 2 and its first cell are taken with GetRow and GetCell, so the
                // template must already contain them; otherwise the null result throws inside the
                // try.
                sheet1.GetRow(2).GetCell(0).CellStyle = style1;
                sheet1.GetRow(2).CreateCell(1).SetCellValue(date);
                sheet1.GetRow(2).GetCell(1).CellStyle = style2;  
                // Data starts at zero-based row 4, the fifth sheet row, leaving the template's
                // header rows above it untouched.
                int start=4;
                int currentRow=0;
                double totalUsage = 0;
                for(int i=0;i<list.Count;i++)
                {
                    currentRow = i + start;
                    // CreateRow is called once per item, and the following cells are reached
                    // through GetRow on the same index. Column 0 holds a 1-based sequence number,
                    // so the first item shows 1 on sheet row 5.
                    sheet1.CreateRow(currentRow).CreateCell(0).SetCellValue(i + 1);
                    sheet1.GetRow(currentRow).GetCell(0).CellStyle = style1;
                    sheet1.GetRow(currentRow).CreateCell(1).SetCellValue(list[i].area);
                    sheet1.GetRow(currentRow).GetCell(1).CellStyle = style1;
                    sheet1.GetRow(currentRow).CreateCell(2).SetCellValue(list[i].projectName);
                    sheet1.GetRow(currentRow).GetCell(2).CellStyle = style1;
                    sheet1.GetRow(currentRow).CreateCell(3).SetCellValue(list[i].greenArea);
                    sheet1.GetRow(currentRow).GetCell(3).CellStyle = style1;
                    sheet1.GetRow(currentRow).CreateCell(4).SetCellValue(list[i].meterCode);
                    sheet1.GetRow(currentRow).GetCell(4).CellStyle = style1;
                    sheet1.GetRow(currentRow).CreateCell(5).SetCellValue(list[i].usage);
                    sheet1.GetRow(currentRow).GetCell(5).CellStyle = style1;
                    // The running total sums the already rounded usage values. For example, 12.25
                    // and 3.5 give 15.75 in the summary cell.
                    totalUsage += list[i].usage;
                }
                // The total label and value go into the same header row as the date, in columns 3
                // and 4, after all data rows are written.
                sheet1.GetRow(2).CreateCell(3).SetCellValue("总计");
                sheet1.GetRow(2).GetCell(3).CellStyle = style1;
                sheet1.GetRow(2).CreateCell(4).SetCellValue(totalUsage);
                sheet1.GetRow(2).GetCell(4).CellStyle = style1;

            }
            catch (Exception ex)
            {
                // The original exception is replaced by a new one that carries only its message,
                // so its type and stack trace do not reach the caller.
                throw new Exception(ex.Message);
            }
            // The workbook is serialized into memory first because the response body is returned
            // as a Stream rather than written to the HTTP output directly.
            MemoryStream ms = new MemoryStream();
            hssfworkbook.Write(ms);
            // The file name embeds the raw date string and is UTF-8 URL-encoded. It is sent
            // through the filename* parameter with the UTF-8'' prefix, so the Chinese characters
            // survive in the download name.
            string fileName = HttpUtility.UrlEncode(Path.GetFileName("非用户用水分布报表_" + date + ".xls"), Encoding.UTF8);
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            // A new stream built over the bytes starts at position 0, so the WCF host reads the
            // whole file from the beginning.
            return new MemoryStream(ms.ToArray());
            #endregion
        }
        #endregion
        #region 绿化项目用水统计
        /// <summary>
        /// 绿化用水睇报表，查询某一天的24个小最小到最大甲乙
        /// </summary>
        /// <returns></returns>
        public Results<GreenWaterUsageStat> GetDayWaterUsage(string sensorId,string date)
        {
            // Filled by the list method through its out parameter and copied into the response, so
            // callers get the database error text.
            string errMsg = "";
            Results<GreenWaterUsageStat> Results = new Results<GreenWaterUsageStat>();
            // A null or empty sensorId returns at once with only the error message set; the query
            // is never run.
            if (string.IsNullOrEmpty(sensorId))
            {
                Results.say.errMsg = "sensorId不能为空";
                return Results;
            }
            // A date that DateTime.Parse cannot read throws inside the list method, and that
            // exception is not caught here.
            Results.getMe=GetDayWaterUsageList(sensorId, date, out errMsg);
            Results.say.errMsg = errMsg;
            return Results;
        }
        /// <summary>
        /// 绿化用水睇报表业务逻辑，查询某一天的24个小最小到最大甲乙
        /// </summary>
        /// <param name="sensorId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<GreenWaterUsageStat> GetDayWaterUsageList(string sensorId, string date, out string err)
        {
            // Returns one entry per hour of the given day, holding the meter's consumption over
            // that hour, with err set to the database error text, if any.
            List<GreenWaterUsageStat> list = new List<GreenWaterUsageStat>();

            // Null becomes an empty string, and single quotes are doubled before the ID is placed
            // inside the SQL literals.
            string safeSensorId = (sensorId ?? "").Replace("'", "''");
            // The window begins one hour before midnight, so the previous day's 23:00 reading can
            // pair with 00:00 and the first hour of the day gets a value.
            string begin = DBTool.ToString(DateTime.Parse(date).AddHours(-1));
            // The end bound is the last second of the given day, so at most 24 pairs are produced,
            // ending at 23:00.
            string end = (date + " 23:59:59").Replace("'", "''");
            // The table is joined with itself on the same sensor, where one reading's time is
            // exactly one hour after the other's. Each row is the absolute difference between
            // consecutive hourly readings. For example, 500 at 23:00 and 503.4 at 00:00 give value
            // 3.4 at 00:00. Any hour whose preceding hourly reading is missing produces no row.
            DataTable dt = DataBaseHelper.ExecuteDataTable(
                        @"select a.PT,abs(a.PV-b.PV) PV from
                              (select t.PT,t.PV,t.SensorID from [HourCacheData] t where t.PT>='" + begin + @"' and t.PT<='" + end + @"' and SensorID='"+safeSensorId+"') a " + @"
                              join
                              (select t.PT,t.PV,t.SensorID from [HourCacheData] t where t.PT>='" + begin + @"' and t.PT<='" + end + @"' and SensorID='" + safeSensorId + @"') b " + @"
                              on a.SensorID=b.SensorID and a.PT= DATEADD(HOUR,1,b.PT)  
                              order by a.PT", ConnectionStringManager.SCADAConnectionString, out err);
            // On a database error the list is returned empty and err carries the message to
            // GetDayWaterUsage.
            if (!string.IsNullOrEmpty(err))
            {
                return list;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Rows arrive ordered by time, so the list is chronological, and each value is
                // rounded to two decimals.
                list.Add(new GreenWaterUsageStat
                {
                    time = DBTool.ToString(dr["PT"]),
                    value = Math.Round(DBTool.ToDouble(dr["PV"]) ,2)
                });
            }
            return list;
        }
	#endregion

        /// <summary>
        /// Searches a fixed in-memory list of eight users, matching key as a substring of name,
        /// address, user type, region or phone. The match is case-sensitive and uses the current
        /// culture.
        /// </summary>
        public UserListResult GetQueryUserListResult(string key, int startRcd, int endRcd)
        {
            UserListResult result = new UserListResult();
            result.success = true;

            // The list is rebuilt on every call, so nothing is cached or shared between requests.
            List<UserData> userList = new List<UserData>(){ 
    new UserData(){userID="1",userName="示例用户甲",address="示例小区一",userType="民用户",region="生态核心片区",tel="10000000001"},
    new UserData(){userID="2",userName="示例用户乙",address="示例别墅",userType="民用户",region="生态核心片区",tel="10000000002"},
    new UserData(){userID="3",userName="示例用户丙",address="示例路127号",userType="民用户",region="生态核心片区",tel="10000000001"},
    new UserData(){userID="4",userName="示例用户丁",address="示例小区二",userType="民用户",region="生态核心片区",tel="10000000004"},
    new UserData(){userID="5",userName="示例用户戊",address="示例路126号",userType="商用户",region="生态核心片区",tel="10000000005"},
    new UserData(){userID="6",userName="示例用户己",address="示例路226号",userType="工业用户",region="北部综合片区",tel="10000000006"},
    new UserData(){userID="7",userName="示例用户庚",address="示例街23号",userType="服务用户",region="南部综合片区",tel="10000000007"},
    new UserData(){userID="8",userName="示例用户辛",address="示例花园",userType="民用户",region="生态核心片区",tel="10000000008"}
            };

            // An empty key matches every user, because IndexOf("") returns 0. A null key makes
            // IndexOf throw ArgumentNullException, which this method does not catch.
            result.list = userList.FindAll(t => t.userName.IndexOf(key) >= 0 || t.address.IndexOf(key) >= 0 ||
                t.userType.IndexOf(key) >= 0 || t.region.IndexOf(key) >= 0 || t.tel.IndexOf(key) >= 0);
            // The total is the number of matching users, counted after filtering.
            result.total = result.list.Count;
                
            return result;
        }

        /// <summary>
        /// 获取用户统计对象列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public UserStatisListResult GetUserStatisByType(string type, string from, string to)
        {
            // Builds random user counts per period, either by user category or by region. Every
            // exception, such as a date that cannot be parsed, is caught into success and message.
            UserStatisListResult result = new UserStatisListResult();
            try
            {
                // Only the "year" scale is handled separately; any other scale falls through to
                // 3-day steps.
                string timeScale = GetTimeScale(from, to);

                DateTime fromTime = Convert.ToDateTime(from);
                DateTime toTime = Convert.ToDateTime(to);
                // Random.Next(a, b) excludes b, so each range below yields whole numbers from a to
                // b - 1; for example, Next(20, 40) gives 20 to 39.
                Random ran = new Random();

                if (timeScale == "year")
                {
                    result.minPeriod = "MM";

                    // Monthly steps stop before toTime. For example, January 1 to July 1 yields
                    // six months, and under the category type that makes 6 × 3 = 18 items.
                    for (DateTime time = fromTime; time < toTime; time = time.AddMonths(1))
                    {
                        // The type must equal this exact category string to get three category
                        // items per period; any other value, including null, produces six region
                        // items.
                        if (type == "用户分类")
                        {
                             //历史数据值对象
                             var temp1 = new UserStatisItem();
                             var temp2 = new UserStatisItem();
                             var temp3 = new UserStatisItem();
                             temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                             temp1.statisName = "工业用户"; 
                             temp1.value = ran.Next(20,40);
                             temp2.valueTime = QuickConvert.ToStringSafe(time, "");
                             temp2.statisName = "民用户";
                             temp2.value = ran.Next(200,450);
                             temp3.valueTime = QuickConvert.ToStringSafe(time, "");
                             temp3.statisName = "工商用户";
                             temp3.value = ran.Next(40,50);

                             // All items go into one flat list, so consumers must group entries by
                             // valueTime and statisName to rebuild each series.
                             UserStatisItem[] temps ={temp1,temp2,temp3};
                             result.list.AddRange(temps);
                        }
                        else
                        {
                            //历史数据值对象
                            var temp1 = new UserStatisItem();
                            var temp2 = new UserStatisItem();
                            var temp3 = new UserStatisItem();
                            var temp4 = new UserStatisItem();
                            var temp5 = new UserStatisItem();
                            var temp6 = new UserStatisItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.statisName = "东北部综合片区";
                            temp1.value = ran.Next(20, 40);
                            temp2.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp2.statisName = "北部综合片区";
                            temp2.value = ran.Next(100,120);
                            temp3.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp3.statisName = "生态核心片区";
                            temp3.value = ran.Next(200,450);
                            temp4.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp4.statisName = "中部综合片区";
                            temp4.value = ran.Next(100,150);
                            temp5.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp5.statisName = "西南部部综合片区";
                            temp5.value = ran.Next(40,50);
                            temp6.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp6.statisName = "南部综合片区";
                            temp6.value = ran.Next(40,50);
                            UserStatisItem[] temps = { temp1, temp2, temp3, temp4, temp5, temp6 };
                            result.list.AddRange(temps);
                        }
                    }
                }
                else
                {
                    result.minPeriod = "DD";

                    // Points are spaced three days apart, so a 30-day range yields 10 periods,
                    // each with three or six items.
                    for (DateTime time = fromTime; time < toTime; time = time.AddDays(3))
                    {
                        if (type == "用户分类")
                        {
                            //历史数据值对象
                            var temp1 = new UserStatisItem();
                            var temp2 = new UserStatisItem();
                            var temp3 = new UserStatisItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.statisName = "工业用户"; 
                            temp1.value = ran.Next(20, 40);
                            temp2.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp2.statisName = "民用户";
                            temp2.value = ran.Next(200, 450);
                            temp3.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp3.statisName = "工商用户";
                            temp3.value = ran.Next(40, 50);

                            UserStatisItem[] temps = { temp1, temp2, temp3 };
                            result.list.AddRange(temps);
                        }
                        else
                        {
                            //历史数据值对象
                            var temp1 = new UserStatisItem();
                            var temp2 = new UserStatisItem();
                            var temp3 = new UserStatisItem();
                            var temp4 = new UserStatisItem();
                            var temp5 = new UserStatisItem();
                            var temp6 = new UserStatisItem();
                            temp1.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp1.statisName = "东北部综合片区";
                            temp1.value = ran.Next(20, 40);
                            temp2.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp2.statisName = "北部综合片区";
                            temp2.value = ran.Next(100, 120);
                            temp3.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp3.statisName = "生态核心片区";
                            temp3.value = ran.Next(200, 450);
                            temp4.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp4.statisName = "中部综合片区";
                            temp4.value = ran.Next(100, 150);
                            temp5.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp5.statisName = "西南部部综合片区";
                            temp5.value = ran.Next(40, 50);
                            temp6.valueTime = QuickConvert.ToStringSafe(time, "");
                            temp6.statisName = "南部综合片区";
                            temp6.value = ran.Next(40, 50);
                            UserStatisItem[] temps = { temp1, temp2, temp3, temp4, temp5, temp6 };
                            result.list.AddRange(temps);
                        }
                    }
                }
               

                // Reached only when every period was generated without an exception.
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        #region 开阀报警类型报表

        /// <summary>
        /// 输出开阀报警类型报表字段
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<WaterAlarmData> GetOpenWaterUsage(DataTable dt)
        {
            // Maps alarm query rows to WaterAlarmData; a null table or one with no rows yields an
            // empty list.
            List<WaterAlarmData> list = new List<WaterAlarmData>();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    WaterAlarmData result = new WaterAlarmData();
                    // The table must contain columns named date, 用户编号, 用户名称, usage and 小区名称; the
                    // DataRow indexer throws ArgumentException for a missing column, and a DBNull
                    // value turns into an empty string through ToString.
                    string date = dt.Rows[i]["date"].ToString();

                    string userCode = dt.Rows[i]["用户编号"].ToString();
                    result.userID = userCode;
                    result.userName = dt.Rows[i]["用户名称"].ToString();

                    result.usage = QuickConvert.ToDouble(dt.Rows[i]["usage"], 0);

                    result.date = date;

                    result.houseAreaName = dt.Rows[i]["小区名称"].ToString();

                    list.Add(result);
                }
            }
            return list;
        }

        #endregion

    }
}
