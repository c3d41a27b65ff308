/*
 * Serves SCADA sensor history, a daily pressure report, water-supply reports, flow-report
 * recalculation, report sign-off records, and alarm listing, SMS notification and closing. Apart
 * from alarm recipients, which come from the workflow database, all data is in the SCADA SQL
 * Server database. Raw readings live in per-year tables named HIS plus a four-digit year; the
 * hourcachedata and daycachedata tables are picked instead according to how long the requested
 * range is. UpdateFlowReport writes: it replaces rows in a report table and then cascades merges
 * into the month and year reports, the real-time table, the year's HIS table and both cache
 * tables. CloseAlarm records closures in SensorALarmCLosedData, which GetCurrentAlarmList creates
 * when absent; SendAlarmMsg skips SMS for a sensor closed within the last 30 minutes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Data;
using System.Web;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// Holds no fields, so calls share no in-memory state. Each method opens its own connections
    /// through DataBaseHelper or a local SqlConnection, and the methods coordinate only through
    /// database tables.
    /// </summary>
    public static  class QinGarleVex
    {
        /// <summary>
        /// 获取历史数据
        /// </summary>
        public static CityServer.DataTypes.HistoryScadaData GetHistoryScada(string sensorID, string startTime, string endTime, int flag)
        {
            string errMsg = "";
            CityServer.DataTypes.HistoryScadaData hsd = new CityServer.DataTypes.HistoryScadaData();
            List<CityServer.DataTypes.HistoryScadaItem> hsis = new List<CityServer.DataTypes.HistoryScadaItem>();
            // The item list is attached before any query runs and is filled in place, so every
            // return, including the early ones, carries a non-null list that is empty when nothing
            // was read.
            hsd.historyItemList = hsis;
            hsd.message = errMsg;

            string sql = string.Empty;
            DataTable dt;
            // These three parameters serve whichever query is built below. Null inputs become
            // empty strings because a SqlParameter whose value is null is sent as not supplied.
            SqlParameter[] ps = new SqlParameter[3];
            ps[0] = new SqlParameter("@sensorID", sensorID ?? "");
            ps[1] = new SqlParameter("@startTime", startTime ?? "");
            ps[2] = new SqlParameter("@endTime", endTime ?? "");
            // With flag 1, raw readings are read straight from the yearly HIS tables over the
            // exact range. Any other flag picks a table from the length of the range through
            // GetTimeScale.
            if (flag == 1)
            {
                List<string> sqls = new List<string>();
                // Starting from January 1 of the start year makes the loop visit every calendar
                // year the range touches. Example: start 2022-06-01 and end 2024-03-01 give d =
                // 2022-01-01, 2023-01-01 and 2024-01-01, so HIS2022, HIS2023 and HIS2024 are
                // tried.
                DateTime newstartTime = new DateTime(DateTime.Parse(startTime).Year, 1, 1);
                DateTime endDate = DateTime.Parse(endTime);
                for (DateTime d = newstartTime; d <= endDate; d = d.AddYears(1))
                {
                    string tableName = "HIS" + d.ToString("yyyy");
                    // A year whose table does not exist is skipped, so gaps in the yearly tables
                    // only yield fewer rows. Each yearly SELECT returns just PV and PT for the
                    // sensor within the exact start and end bounds.
                    if (ScadaHelper.ExistTable(tableName))
                    {
                        sqls.Add(string.Format("select PV,PT from {0} where sensorID=@sensorID and PT>=@startTime and PT<=@endTime", tableName));
                    }
                }
                // Finding no yearly table at all is not treated as an error: the result is a
                // success with an empty list.
                if (sqls.Count == 0)
                {
                    hsd.success = true;
                    return hsd;
                }
                // UNION, unlike UNION ALL, drops rows whose PV and PT are identical across tables.
                // The trailing ORDER BY sorts the combined result by PT.
                sql = string.Join(" union ", sqls) + " order by PT";
            }
            else
            {
                // GetTimeScale returns week, month or year here, so each label selects a cache
                // table and the minPeriod that tells the caller the resolution of the returned
                // points.
                string timeScale = GetTimeScale(startTime, endTime);
                switch (timeScale)
                {
                    case "day":
                        hsd.minPeriod = "mm";
                        DateTime dtime = DateTime.Parse(startTime);
                        string tableName = "HIS" + dtime.Year.ToString();
                        sql = string.Format(@"select * from [{0}] where sensorID = @sensorID order by PT", tableName);
                        break;
                    // Spans of up to 7 days read hourcachedata, bounded by the same start and end
                    // parameters, and report minPeriod hh.
                    case "week":
                        hsd.minPeriod = "hh";
                        sql = @"select * from hourcachedata where sensorID = @sensorID and PT>=@startTime and PT<=@endTime order by PT";
                        break;
                    // Spans over 7 days share the daily cache with minPeriod DD, whether
                    // GetTimeScale labelled them month or year.
                    case "month":
                    case "year":
                        hsd.minPeriod = "DD";
                        sql = @"select * from daycachedata where sensorID = @sensorID and PT>=@startTime and PT<=@endTime order by PT";

                        break;
                    default:
                        break;
                }
            }
            // Exactly one call runs whichever SQL was built. A non-empty errMsg from the helper is
            // the failure signal; the method then returns with success false and that text in
            // message.
            dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, ps, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                hsd.message = errMsg;
                hsd.success = false;
                return hsd;
            }
            // Only PV and PT are read from each row, so every branch's query must return columns
            // with those names.
            foreach (DataRow dr in dt.Rows)
            {
                CityServer.DataTypes.HistoryScadaItem hsi = new CityServer.DataTypes.HistoryScadaItem();
                hsi.value = DBTool.ToDouble(dr["PV"]);
                hsi.valueTime = DBTool.ToString(dr["PT"]);
                hsis.Add(hsi);
            }
            hsd.success = true;
            return hsd;
        }
        /// <summary>
        /// 获取时间跨度
        /// </summary>
        private static string GetTimeScale(string startTime, string endTime)
        {
            // Both strings go through DateTime.Parse, so a null or unparsable time throws here
            // instead of yielding a scale. Example: 2023-01-01 to 2023-01-20 is 19 days, more than
            // 7 but at most 30, which gives month.
            TimeSpan timeSpan = DateTime.Parse(endTime) - DateTime.Parse(startTime);
            // A reversed range has negative TotalDays and so also falls into week.
            if (timeSpan.TotalDays <= 7)
                return "week";
            else if (timeSpan.TotalDays <= 30)
                return "month";
            return "year";

        }

        /// <summary>
        /// 获取监测点的历史数据(新接口for web5)
        /// </summary>
        /// <param name="sensorID">监测点id</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public static CityServer.DataTypes.HistoryScadaDataWeb5 GetHistoryScadaWeb5(string sensorID, string startTime, string endTime)
        {
            // Unlike GetHistoryScada, every database step sits inside one try block. Any
            // exception, including a bad date or a failing query, ends as success false with the
            // exception text in message.
            CityServer.DataTypes.HistoryScadaDataWeb5 hd = new CityServer.DataTypes.HistoryScadaDataWeb5();
            List<CityServer.DataTypes.HistoryScadaItem> hsis = new List<CityServer.DataTypes.HistoryScadaItem>();
            hd.historyItemList = hsis;
            hd.message = "";
            string sql = "";
            string errMsg = string.Empty;

            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // The scale is computed right after the connection opens and before any
                    // command text is set, so a malformed time goes to the catch without running a
                    // query.
                    string timeScale = GetTimeScaleWeb5(startTime, endTime);
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The same three parameters stay on the command for all three texts it
                        // runs: the sensor info, the decimal places and the readings. The first
                        // two texts carry @startTime and @endTime without using them.
                        cmd.Parameters.AddWithValue("@sensorID", sensorID ?? "");
                        cmd.Parameters.AddWithValue("@startTime", startTime ?? "");
                        cmd.Parameters.AddWithValue("@endTime", endTime ?? "");
                        // Station and sensor names and the sensor's upper and lower limits come
                        // from a join of Sensor and Station. If several rows came back, the last
                        // one read would win; with none, these fields keep their defaults.
                        cmd.CommandText = "select sta.Name stationName,sen.Name sensorName,sen.Uplimit,sen.Lowlimit from Sensor sen,Station sta where sen.stationID = sta.ID and sen.ID  = @sensorID";
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                hd.uplimit = reader["Uplimit"].ToString();
                                hd.lowlimit = reader["Lowlimit"].ToString();

                                hd.stationName = reader["stationName"].ToString();

                                hd.sensorName = reader["sensorName"].ToString();
                            }
                        }
                        // ISNULL gives a sensor type with no DecimalPoint 2 digits. If the sensor
                        // has no type row at all, the scalar is null and Convert.ToInt32 turns it
                        // into 0, so values are rounded to whole numbers.
                        cmd.CommandText = "select ISNULL(t2.DecimalPoint,2) digit from Sensor t1,sensorType t2 where t1.ID = @sensorID and t1.sensorTypeID = t2.ID";
                        int digit = Convert.ToInt32(cmd.ExecuteScalar());
                        switch (timeScale)
                        {
                            // Spans of up to 31 days read raw rows, minPeriod mm, from every
                            // yearly HIS table the range touches.
                            case "week":
                                hd.minPeriod = "mm";
                                // Both ends are reduced to January 1 of their year so the loop
                                // steps through whole years. Example: start 2022-12-20 and end
                                // 2023-01-10 give 2022-01-01 and 2023-01-01, so HIS2022 and
                                // HIS2023 are both queried if they exist.
                                DateTime startyear = Convert.ToDateTime(DateTime.Parse(startTime).Year.ToString() + "-01-01");
                                DateTime endyear = Convert.ToDateTime(DateTime.Parse(endTime).Year.ToString() + "-01-01");
                                while (startyear <= endyear)
                                {
                                    string hisTableName = "HIS" + startyear.Year.ToString();
                                    // Only the boolean result decides anything here; a year
                                    // without a table adds no SELECT.
                                    bool exist = DataBaseHelper.ExistTable(hisTableName,ConnectionStringManager.SCADAConnectionString,out errMsg);
                                    if (exist)
                                    {
                                        // The first existing table starts the statement and later
                                        // ones are appended with UNION ALL, which keeps duplicate
                                        // rows rather than removing them.
                                        if (string.IsNullOrEmpty(sql))
                                            sql = string.Format("select * from [{0}] where sensorID=@sensorID and PT>=@startTime and PT<=@endTime ",
                                                hisTableName);
                                        else
                                            sql += string.Format(" union all select * from [{0}] where sensorID=@sensorID and PT>=@startTime and PT<=@endTime ",
                                                hisTableName);
                                    }
                                    startyear = startyear.AddYears(1);
                                }
                                // ORDER BY is added only when at least one table was found. An
                                // empty sql therefore means no readings, and the read below is
                                // skipped.
                                if (!string.IsNullOrEmpty(sql))
                                {
                                    sql += " order by PT asc";
                                }
                                break;
                            // Spans of more than 31 and at most 366 days read hourly cache rows.
                            case "month":
                                hd.minPeriod = "hh";
                                sql = @"select * from hourcachedata where sensorID = @sensorID and PT>=@startTime and PT<=@endTime order by PT";
                                break;
                            // Spans over 366 days read daily cache rows.
                            case "year":
                                hd.minPeriod = "DD";
                                sql = @"select * from daycachedata t1 where sensorID = @sensorID and PT>=@startTime and PT<=@endTime order by PT";
                                break;
                            default:
                                break;
                        }
                        // When no yearly table existed, sql stays empty, the item list stays
                        // empty, and success still ends up true.
                        if (!string.IsNullOrEmpty(sql))
                        {
                            cmd.CommandText = sql;
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    CityServer.DataTypes.HistoryScadaItem hsi = new CityServer.DataTypes.HistoryScadaItem();
                                    hsi.value = Math.Round(QuickConvert.ToDouble(reader["PV"], 0), digit);
                                    hsi.valueTime = Convert.ToDateTime(reader["PT"]).ToString("yyyy-MM-dd HH:mm:ss");
                                    hsis.Add(hsi);
                                }
                            }
                        }
                    }
                }
                //上下限设置
                if (ScadaHelper.ExistTable("SensorLimitValue"))
                {
                    // Limit rows are read only when the SensorLimitValue table exists. They are
                    // fetched on a separate connection after the reading connection has closed,
                    // ordered by StartDate and then StartTime.
                    SqlParameter[] limitParams = new SqlParameter[] { new SqlParameter("@sensorID", sensorID ?? "") };
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select * from SensorLimitValue where SensorID = @sensorID order by StartDate,StartTime", ConnectionStringManager.SCADAConnectionString, limitParams, out errMsg);
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Every column is stored in its string form, so a null database value
                        // becomes an empty string.
                        hd.limits.Add(new CityServer.DataTypes.SensorLimit()
                        {
                            startDate = dr["StartDate"].ToString(),
                            startTime = dr["StartTime"].ToString(),
                            endDate = dr["EndDate"].ToString(),
                            endTime = dr["EndTime"].ToString(),
                            uplimit = dr["Uplimit"].ToString(),
                            lowlimit = dr["Lowlimit"].ToString()
                        });
                    }
                }
                // success is set only after both the readings stage and the limits stage have
                // finished without throwing.
                hd.success = true;
            }
            catch (Exception ex)
            {
                hd.success = false;
                hd.message = ex.Message;
            }

            return hd;
        }

        /// <summary>
        /// 获取时间跨度
        /// </summary>
        private static string GetTimeScaleWeb5(string startTime, string endTime)
        {
            // The thresholds here are wider than in GetTimeScale, and each label means a different
            // table: up to 31 days is week (raw HIS rows), up to 366 days is month (hourly cache),
            // and anything longer is year (daily cache). Example: a 90-day range gives month. A
            // reversed range is negative and gives week.
            TimeSpan timeSpan = DateTime.Parse(endTime) - DateTime.Parse(startTime);

            if (timeSpan.TotalDays <= 31)
                return "week";
            else if (timeSpan.TotalDays <= 366)
                return "month";
            return "year";
        }

        /// <summary>
        /// 获取监测点列表
        /// </summary>
        /// <returns></returns>
        public static CityServer.DataTypes.SensorHistoryResult GetSensorHistory(
            string stationTypeName, string stationName, string sensorTypeName, string sensorName,
            string stime, string etime,
            string start, string limit)
        {
            // Only the start time's year chooses the base table name. ScadaGetSensorHistoryCount
            // and ScadaGetSensorHistoryData add the later years' tables themselves when the end
            // falls in a different year.
            CityServer.DataTypes.SensorHistoryResult sr = new CityServer.DataTypes.SensorHistoryResult();
            try
            {
                DateTime dt = Convert.ToDateTime(stime);
                string tableName = "HIS" + dt.Year.ToString();
                // The total comes from a separate COUNT over the same joins and filters, so
                // totalProperty describes all matching rows while root holds only the requested
                // page.
                sr.totalProperty = ScadaGetSensorHistoryCount(
                                 stationTypeName, stationName, sensorTypeName, sensorName,
                                 tableName,
                                 stime, etime);
                DataTable dtResult = ScadaGetSensorHistoryData(
                    stationTypeName, stationName, sensorTypeName, sensorName,
                    tableName,
                    stime, etime,
                    start, limit);
                // PV and PT fill lastValue and lastTime, so each returned item is one stored
                // reading together with its station and sensor context.
                foreach (DataRow dr in dtResult.Rows)
                {
                    sr.root.Add(new CityServer.DataTypes.SensorHistoryData()
                    {
                        stationTypeID = dr["stationTypeID"].ToString(),
                        stationTypeName = dr["stationTypeName"].ToString(),
                        stationID = dr["stationID"].ToString(),
                        stationName = dr["stationName"].ToString(),
                        sensorName = dr["sensorName"].ToString(),
                        sensorTypeName = dr["sensorTypeName"].ToString(),
                        sensorID = dr["sensorID"].ToString(),
                        lastValue = dr["PV"].ToString(),
                        lastTime = dr["PT"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                sr.success = false;
                sr.message = ex.Message;
                // When the exception message equals the localized key-not-found text exactly, it
                // is replaced by a hint that the connection configuration has no scada entry.
                if (ex.Message == "给定关键字不在字典中。")
                {
                    sr.message = "数据库连接配置中未配置“scada”标签";
                }
                return sr;
            }
            // Success and its message are set only after the count, the page query and the row
            // mapping have all finished.
            sr.success = true;
            sr.message = "成功!";
            return sr;
        }

        /// <summary>
        /// 获取所有监测数据值
        /// </summary>
        public static DataTable ScadaGetSensorHistoryData(string stationTypeName, string stationName,
            string sensorTypeName, string sensorName,string tableName,
            string stime, string etime, string start, string limit)
        {
            // A table name that still contains a space after trimming is rejected. Apart from
            // that, the name is used as given.
            if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" "))
                throw new Exception("表名：" + tableName + "不合法");
            string sql = "";
            string sql1 = "";
            string errMsg = "";
            //j结束年份
            DateTime stimeDT = Convert.ToDateTime(stime);
            DateTime etimeDT = Convert.ToDateTime(etime);
            // When start and end fall in different years, the FROM source becomes a derived table
            // that combines the base table with the HIS table of each following year through UNION
            // ALL. Example: tableName HIS2022, stime in 2022 and etime in 2024 give (select * from
            // (select * from [dbo].[HIS2022] union all select * from [dbo].[HIS2023] union all
            // select * from [dbo].[HIS2024])sqlTable).
            if (Convert.ToInt32(stimeDT.Year.ToString()) != Convert.ToInt32(etimeDT.Year.ToString()))
            {
                sql = "(select * from (select * from [dbo].[" + tableName + "]";
                for (int i = Convert.ToInt32(stimeDT.Year.ToString()) + 1; i <= Convert.ToInt32(etimeDT.Year.ToString()); i++)
                {
                     string newtableName = string.Format("HIS{0}", i);
                    if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" "))
                    {
                        throw new Exception("表名：" + tableName + "不合法");
                    }
                    sql += " union all select * from [dbo].[" + newtableName + "]";
                }
                sql += ")sqlTable)";
            }
            else
            {
                // A range within a single year reads the bracketed base table directly.
                sql = "[dbo].[" + tableName + "]";
            }
            SqlParameter[] ss = new SqlParameter[9];
            ss[0] = new SqlParameter("@stationTypeName", stationTypeName);
            ss[1] = new SqlParameter("@stationName", stationName);
            ss[2] = new SqlParameter("@sensorTypeName", sensorTypeName);
            ss[3] = new SqlParameter("@sensorName", sensorName);
            // @tableName carries the bracketed base name for OBJECT_ID in the existence check
            // below, and that check looks only at user tables (type U).
            ss[4] = new SqlParameter("@tableName", "[dbo].[" + tableName + "]");
            ss[5] = new SqlParameter("@stime", stime);
            ss[6] = new SqlParameter("@etime", etime);
            ss[7] = new SqlParameter("@start", start);
            ss[8] = new SqlParameter("@limit", limit);
            sql1 = "SELECT count(*) FROM sys.objects WHERE object_id = OBJECT_ID(@tableName) AND type in (N'U')";
            // Without the base table the method returns an empty DataTable instead of raising an
            // error.
            if (Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql1, ConnectionStringManager.SCADAConnectionString, ss, out errMsg)) <= 0)
            {
                return new DataTable();
            }
            // ROW_NUMBER numbers the filtered rows by station type, station and sensor IDs, and
            // then reading time; paging counts against this sequence. The left joins keep catalog
            // rows, but the PT filters appended below need a reading, so with stime or etime given
            // only sensors that have readings in range remain.
            sql1 = string.Format(@"select 
                        ROW_NUMBER()over(order by t1.ID,t2.ID,t3.ID,t5.PT)num,
                        t1.ID stationTypeID, t1.Name stationTypeName,
                        t2.ID stationID, t2.Name stationName,
                        t3.ID sensorID, t3.Name sensorName,
                        t4.Name sensorTypeName,
                        t5.PT,t5.PV
                    from StationType t1
                    left join Station t2
                    on t1.ID = t2.StationTypeID
                    left join Sensor t3
                    on t2.ID = t3.StationID
                    left join SensorType t4
                    on t3.SensorTypeID = t4.ID
                    left join {0} t5
                    on t3.ID = t5.SensorID
                    where 1=1"
                   ,sql);
            try
            {
                // limit is parsed only to prove it is an integer, because it is pasted into the
                // TOP clause as text. A non-number throws with a message saying limit is not
                // numeric.
                Convert.ToInt32(limit);
            }
            catch (Exception)
            {
                throw new Exception("limit不是数值类型！");
            }
            // Each filter is appended only for a non-empty argument, so an empty string means no
            // restriction on that column. All filter values travel as parameters.
            if (!string.IsNullOrEmpty(stationTypeName))
                sql1 += @" and t1.Name = @stationTypeName";
            if (!string.IsNullOrEmpty(stationName))
                sql1 += " and t2.Name = @stationName";
            if (!string.IsNullOrEmpty(sensorTypeName))
                sql1 += @" and t4.Name = @sensorTypeName";
            if (!string.IsNullOrEmpty(sensorName))
                sql1 += @" and t3.Name = @sensorName";
            if (!string.IsNullOrEmpty(stime))
                sql1 += @" and t5.PT >= @stime";
            if (!string.IsNullOrEmpty(etime))
                sql1 += @" and t5.PT <= @etime";
            // Paging wraps the numbered query. Example: start 20 and limit 10 return rows numbered
            // 21 to 30. Paging happens only when both start and limit are non-empty; otherwise
            // every matching row is returned.
            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(limit))
                sql1 = "select top " + limit + " * from(" + sql1 + ")t where t.num > @start";
            return DataBaseHelper.ExecuteDataTable(sql1, ConnectionStringManager.SCADAConnectionString, ss, out errMsg);
        }

        /// <summary>
        /// 获取监测点总数
        /// </summary>
        public static int ScadaGetSensorHistoryCount(string stationTypeName,string stationName, 
            string sensorTypeName, string sensorName,
            string tableName,string stime, string etime)
        {
            // Repeats ScadaGetSensorHistoryData's name check, year expansion, joins and filters
            // without row numbering or paging. For the same arguments, the count therefore equals
            // the number of rows that method pages over.
            if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" "))
                throw new Exception("表名：" + tableName + "不合法");
            string sql = "";
            string sql1 = "";
            string errMsg = "";
            //j结束年份
            DateTime stimeDT = Convert.ToDateTime(stime);
            DateTime etimeDT = Convert.ToDateTime(etime);
            if (Convert.ToInt32(stimeDT.Year.ToString()) != Convert.ToInt32(etimeDT.Year.ToString()))
            {
                sql = "(select * from (select * from [dbo].[" + tableName + "]";
                for (int i = Convert.ToInt32(stimeDT.Year.ToString()) + 1; i <= Convert.ToInt32(etimeDT.Year.ToString()); i++)
                {
                    string newtableName = string.Format("HIS{0}", i);
                    if (!string.IsNullOrEmpty(tableName) && tableName.Trim().Contains(" "))
                    {
                        throw new Exception("表名：" + tableName + "不合法");
                    }
                    sql += " union all select * from [dbo].[" + newtableName + "]";
                }
                sql += ")sqlTable)";
            }
            else
            {
                sql = "[dbo].[" + tableName + "]";
            }
            SqlParameter[] ss = new SqlParameter[7];
            ss[0] = new SqlParameter("@stationTypeName", stationTypeName);
            ss[1] = new SqlParameter("@stationName", stationName);
            ss[2] = new SqlParameter("@sensorTypeName", sensorTypeName);
            ss[3] = new SqlParameter("@sensorName", sensorName);
            ss[4] = new SqlParameter("@stime", stime);
            ss[5] = new SqlParameter("@etime", etime);
            ss[6] = new SqlParameter("@tableName", "[dbo].["+tableName+"]");
            sql1 = "SELECT count(*) FROM sys.objects WHERE object_id = OBJECT_ID(@tableName) AND type in (N'U')";
            // A missing base table counts as zero rows.
            if (Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql1, ConnectionStringManager.SCADAConnectionString, ss, out errMsg)) <= 0)
            {
                return 0;
            }
            // count(t1.ID) counts joined rows, one per matching reading, not distinct sensors.
            sql1 =string.Format(@"select 
                        count(t1.ID)
                    from StationType t1
                    left join Station t2
                    on t1.ID = t2.StationTypeID
                    left join Sensor t3
                    on t2.ID = t3.StationID
                    left join SensorType t4
                    on t3.SensorTypeID = t4.ID
                    left join {0} t5
                    on t3.ID = t5.SensorID
                    where 1=1"
                    ,sql);
            if (!string.IsNullOrEmpty(stationTypeName))
                sql1 += @" and t1.Name = @stationTypeName";
            if (!string.IsNullOrEmpty(stationName))
                sql1 += " and t2.Name = @stationName";
            if (!string.IsNullOrEmpty(sensorTypeName))
                sql1 += @" and t4.Name = @sensorTypeName";
            if (!string.IsNullOrEmpty(sensorName))
                sql1 += @" and t3.Name = @sensorName";
            if (!string.IsNullOrEmpty(stime))
                sql1 += @" and t5.PT >= @stime";
            if (!string.IsNullOrEmpty(etime))
                sql1 += @" and t5.PT <= @etime";
            return Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql1, ConnectionStringManager.SCADAConnectionString, ss, out errMsg));
        }

        /// <summary>
        /// 秦皇岛每日压力和实时压力数据
        /// </summary>
        public static object GetDailyPressureData(string startTime, string endTime)
        {
            string errMsg = "";
            string sql = "";
            string sql1 = "";

            // Only the start time's year picks the HIS table for the daily max and min. A range
            // that crosses into a new year takes those figures from the start year's table only.
            DateTime dt = Convert.ToDateTime(startTime);
            string tableName = "HIS" + dt.Year.ToString();

            ProductResults<DailyPressureItem> prs = new ProductResults<DailyPressureItem>();
            // The base list holds every sensor with SensorTypeID 1 whose station's 是否停用 flag is
            // not 1 (null counts as 0). It carries the station name and two station columns as
            // stakeMark and pipeElevation. Left joins add the max and min PV in the range and the
            // max and min alert Value of alerts starting in the range, so sensors without data
            // still appear, with null figures.
            sql = @"select t3.*,t4.dailyMax,t4.dailyMin,t5.alarmMax,t5.alarmMin from   
(SELECT  t1.[ID] SensorID,t1.Name sensorName,StationID,t2.Name stationName,t2.桩号 stakeMark,t2.Z pipeElevation
FROM [Sensor] t1
left join [Station] t2 
on t1.[StationID] = t2.ID
where t1.SensorTypeID = 1 and ISNULL(t2.是否停用,0) <> 1) t3
left join 
(SELECT  SensorID ,max(pv) dailyMax,min(pv) dailyMin
FROM " + tableName + @"
where pt  between @startTime  and  @endTime
group by SensorID) t4
on t3.SensorID = t4.SensorID
left join 
(SELECT  SensorID ,max(Value) alarmMax,min(Value) alarmMin
FROM SensorAlertHistory
where StartTime  between @startTime  and  @endTime
group by SensorID) t5
on t3.SensorID = t5.SensorID
order by StationID,SensorID";
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@startTime", startTime ?? "");
            ps[1] = new SqlParameter("@endTime", endTime ?? "");
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, ps, out errMsg);
            // A query failure returns status -1003 with the helper's message and no data.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1003";
                prs.errMsg = errMsg;
                return prs;
            }
            // The hourly points of every sensor in the range come back in one query, with PT
            // formatted by style 120 as yyyy-mm-dd hh:mi:ss. They are split per sensor in memory
            // below.
            sql1 = "select [SensorID] ,PV, convert(varchar(100),pt,120) PT from [HourCacheData]  where PT  between @startTime  and  @endTime";
            // A second array is built because a SqlParameter can belong to only one command's
            // parameter collection at a time.
            SqlParameter[] ps1 = new SqlParameter[2];
            ps1[0] = new SqlParameter("@startTime", startTime ?? "");
            ps1[1] = new SqlParameter("@endTime", endTime ?? "");
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql1, ConnectionStringManager.SCADAConnectionString, ps1, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1003";
                prs.errMsg = errMsg;
                return prs;
            }
            foreach (DataRow dr in dt1.Rows)
            {
                DailyPressureItem dpi = new DailyPressureItem();
                dpi.stationName = DBTool.ToString(dr["stationName"]);
                dpi.stationID = DBTool.ToString(dr["stationID"]);
                dpi.stakeMark = DBTool.ToString(dr["stakeMark"]);
                dpi.pipeElevation = DBTool.ToString(dr["pipeElevation"]);
                dpi.sensorID = DBTool.ToString(dr["sensorID"]);
                dpi.sensorName = DBTool.ToString(dr["sensorName"]);
                dpi.dailyMax = DBTool.ToString(dr["dailyMax"]);
                dpi.dailyMin = DBTool.ToString(dr["dailyMin"]);
                dpi.alarmMax = DBTool.ToString(dr["alarmMax"]);
                dpi.alarmMin = DBTool.ToString(dr["alarmMin"]);
                //数据
                DataRow[] drs = dt2.Select("SensorID = '" + dpi.sensorID + "'");
                // DataTable.Select keeps only this sensor's hourly rows, matched on SensorID as a
                // quoted string. A sensor with no hourly rows gets an empty data list.
                foreach (DataRow dr1 in drs)
                {
                    ValueItem vi = new ValueItem();
                    vi.time = DBTool.ToString(dr1["PT"]);
                    vi.value = DBTool.ToString(dr1["PV"]);
                    dpi.data.Add(vi);
                }
                // Items are added in the base query's order, by StationID and then SensorID.
                prs.data.Add(dpi);
            }
            prs.success = true;
            return prs;
        }

        #region 供水日报

        /// <summary>
        /// 秦皇岛日供水量数据
        /// </summary>
        public static object GetWaterSupplyDataQhd(string startTime, string endTime, string tableName)
        {
            string sql = "";
            string errMsg = "";

            ProductResults<DailyWaterSupplyItem> prs = new ProductResults<DailyWaterSupplyItem>();
            // The table name is pasted into SQL text, so it must be non-empty and made only of
            // letters, digits and underscores; char.IsLetterOrDigit also accepts non-Latin
            // letters. Anything else returns -1001 before the database is touched.
            if (string.IsNullOrEmpty(tableName) || !tableName.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                prs.success = false;
                prs.statusCode = "-1001";
                prs.errMsg = "表名：" + tableName + "不合法";
                return prs;
            }
            //1.表是否存在，不存在则创建

            bool isExist = DataBaseHelper.ExistTable(tableName, ConnectionStringManager.SCADAConnectionString, out errMsg);
            // An error from the existence check returns -1001. A missing table is created with an
            // identity ID, StationID, StationName, PT as varchar, PV as float, and a primary key
            // named after the table; a failure to create it returns -1002.
            if (!string.IsNullOrEmpty(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1001";
                prs.errMsg = errMsg;
                return prs;
            }
            if (!isExist)
            {
                sql = @"CREATE TABLE " + tableName + @"(
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [StationID] [int] NULL,
	                            [StationName] [varchar](50) NULL,
	                            [PT] [varchar](50) NULL,
	                            [PV] [float] NULL,
                             CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    prs.success = false;
                    prs.statusCode = "-1002";
                    prs.errMsg = errMsg;
                    return prs;
                }
            }
            //2.数据内容
            sql = @"select t1.*,t.pv,t.PT from(
                        select distinct stationID,stationName from " + tableName + @" where stationID in (select ID from Station where 是否停用 = 0)
                     )t1
                     left join(
	                    select StationID,stationName,PV, convert(varchar(100),pt,120) PT 
	                    from " + tableName + @" t
                        where PT >= @startTime and PT <= @endTime
                        and exists (select 0 from Station t1 where t1.是否停用 = 0 and t.StationID = t1.ID)
                     )t on t1.stationID = t.stationID and t1.stationName = t.stationName
                     order by t1.stationID,t1.stationName";
            // The query above lists each distinct station already in the table whose ID is a
            // Station with 是否停用 equal to 0. The left join attaches that station's rows in the
            // range, so a station with none still yields one row with null PV and PT. In the
            // created schema PT is text, so the range test compares strings and needs both sides
            // in the same zero-padded format.
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@startTime", startTime ?? "");
            ps[1] = new SqlParameter("@endTime", endTime ?? "");
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, ps, out errMsg);
            // A query failure returns status -1003 with the helper's message.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1003";
                prs.errMsg = errMsg;
                return prs;
            }
            // Rows arrive sorted by station, so consecutive rows with the same station name are
            // folded into one item by reusing the last one added. Example: rows (1,A,t1,v1),
            // (1,A,t2,v2) and (2,B,null,null) yield A with two values and B with an empty data
            // list.
            string stationNameBefore = "";
            foreach (DataRow dr in dt.Rows)
            {
                DailyWaterSupplyItem dpi = new DailyWaterSupplyItem();
                string stationName = dr["stationName"].ToString();
                if (stationName == stationNameBefore)
                {
                    dpi = prs.data[prs.data.Count - 1];
                }
                else
                {
                    dpi.stationName = DBTool.ToString(dr["stationName"]);
                    dpi.stationID = DBTool.ToString(dr["stationID"]);
                    prs.data.Add(dpi);
                }
                //数据
                if (!string.IsNullOrEmpty(DBTool.ToString(dr["PT"])) && !string.IsNullOrEmpty(DBTool.ToString(dr["PV"])))
                {
                    // The placeholder row that the left join produces for a station without
                    // readings has empty PT and PV, so it is never turned into a value.
                    ValueItem vi = new ValueItem();
                    // The ValueItem is added before its fields are set; the list holds a
                    // reference, so the assignments below still show in the result.
                    dpi.data.Add(vi);
                    vi.time = DBTool.ToString(dr["PT"]);
                    vi.value = DBTool.ToString(dr["PV"]);
                }
                stationNameBefore = stationName;
            }
            prs.success = true;
            return prs;
        }

        /// <summary>
        /// 秦皇岛日供水量数据
        /// </summary>
        public static object GetWaterSupplyDataQhd_discard(string startTime, string endTime, string tableName)
        {
            // Uses the same create-if-missing step and per-station folding as
            // GetWaterSupplyDataQhd. Its data query reads the table alone, with no Station join,
            // so only stations with rows in the range appear and no 是否停用 filter applies.
            string sql = "";
            string errMsg = "";

            ProductResults<DailyWaterSupplyItem> prs = new ProductResults<DailyWaterSupplyItem>();
            //1.表是否存在，不存在则创建

            bool isExist = DataBaseHelper.ExistTable(tableName, ConnectionStringManager.SCADAConnectionString, out errMsg);
            // An existence-check error returns -1001, and a failed table creation below returns
            // -1002.
            if (!string.IsNullOrEmpty(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1001";
                prs.errMsg = errMsg;
                return prs;
            }
            if (!isExist)
            {
                sql = @"CREATE TABLE " + tableName + @"(
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [StationID] [int] NULL,
	                            [StationName] [varchar](50) NULL,
	                            [PT] [varchar](50) NULL,
	                            [PV] [float] NULL,
                             CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    prs.success = false;
                    prs.statusCode = "-1002";
                    prs.errMsg = errMsg;
                    return prs;
                }
            }
            //2.数据内容
            sql = @"select StationID,stationName,PV,convert(varchar(100),pt,120) PT 
	                 from " + tableName + @"
                     where PT >= @startTime and PT <= @endTime
                     order by stationID,stationName";
            // The query is ordered by station so the folding loop sees each station's rows
            // together; a failure returns -1003.
            SqlParameter[] ps = new SqlParameter[2];
            ps[0] = new SqlParameter("@startTime", startTime ?? "");
            ps[1] = new SqlParameter("@endTime", endTime ?? "");
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, ps, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1003";
                prs.errMsg = errMsg;
                return prs;
            }
            // A repeated station name appends to the previous item, exactly as in
            // GetWaterSupplyDataQhd.
            string stationNameBefore = "";
            foreach (DataRow dr in dt.Rows)
            {
                DailyWaterSupplyItem dpi = new DailyWaterSupplyItem();
                string stationName = dr["stationName"].ToString();
                if (stationName == stationNameBefore)
                {
                    dpi = prs.data[prs.data.Count-1];
                }
                else
                {
                    dpi.stationName = DBTool.ToString(dr["stationName"]);
                    dpi.stationID = DBTool.ToString(dr["stationID"]);
                    prs.data.Add(dpi);
                }
                //数据
                if (!string.IsNullOrEmpty(DBTool.ToString(dr["PT"])) && !string.IsNullOrEmpty(DBTool.ToString(dr["PV"])))
                {
                    ValueItem vi = new ValueItem();
                    dpi.data.Add(vi);
                    vi.time = DBTool.ToString(dr["PT"]);
                    vi.value = DBTool.ToString(dr["PV"]);
                }
                stationNameBefore = stationName;
            }
            prs.success = true;
            return prs;
        }

        #endregion

        #region 供水流量日报表

        /// <summary>
        /// 更新供水流量日报数据
        /// </summary>
        /// <param name="tableData">日报数据</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static object UpdateFlowReport(Stream tableData, string startTime, string endTime, string tableName)
        {
            // prs.success drives the final statusCode. Each failing step below clears it and
            // writes its own status and message, yet later steps still run, so the last failure's
            // text is the one returned.
            ProductResults<string> prs = new ProductResults<string>();
            string sql = "";
            string errMsg = "";

            // The target table follows the caller's table name: FlowMonthCacheData maps to
            // FlowMonthReport, FlowYearCacheData to FlowYearReport, and any other value, including
            // null, to FlowDayReport. Only these three fixed names reach the SQL text.
            string finalTable = "FlowDayReport";
            if (tableName == "FlowMonthCacheData")
            {
                finalTable = "FlowMonthReport";
            }
            else if (tableName == "FlowYearCacheData")
            {
                finalTable = "FlowYearReport";
            }

            // An existence-check error returns -1001. A missing target is created with the
            // StationID, StationName, PT and PV report schema; a failure to create it returns
            // -1002.
            bool isExist = DataBaseHelper.ExistTable(finalTable, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1001";
                prs.errMsg = errMsg;
                return prs;
            }
            if (!isExist)
            {
                sql = @"CREATE TABLE " + finalTable + @"(
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [StationID] [int] NULL,
	                            [StationName] [varchar](50) NULL,
	                            [PT] [varchar](50) NULL,
	                            [PV] [float] NULL,
                             CONSTRAINT [PK_" + finalTable + @"] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    prs.success = false;
                    prs.statusCode = "-1002";
                    prs.errMsg = errMsg;
                    return prs;
                }
            }
            // Rows of the target table whose PT falls in the range are deleted first, so the
            // inserts below replace that span instead of adding to it.
            sql = "delete from " + finalTable + " where PT >= @startTime and PT <= @endTime";
            ExecuteFlowNonQuery(sql, new SqlParameter[] { new SqlParameter("@startTime", startTime ?? ""), new SqlParameter("@endTime", endTime ?? "") }, out errMsg);
            // success starts out true here, and each later step can only clear it.
            prs.success = true;

            try
            {
                // The body is read with Encoding.Default and parsed as a URL-encoded form. Its
                // params field holds a JSON array of entries, each with stationID, stationName and
                // a data list of time and value pairs.
                using (StreamReader reader = new StreamReader(tableData, Encoding.Default))
                {
                    NameValueCollection pnvc = HttpUtility.ParseQueryString(reader.ReadToEnd());

                    // Malformed JSON throws and ends in the catch with status -1002.
                    List<CityServer.DataTypes.dailyReportData> list = JsonConvert.DeserializeObject<List<CityServer.DataTypes.dailyReportData>>(pnvc["params"]);
                    // Each time and value pair becomes one row of the target table, inserted by
                    // its own command.
                    sql = "insert into " + finalTable + @"(StationID,StationName,PT,PV) values(@StationID,@StationName,@PT,@PV)";
                    int insertedRows = 0;
                    string insertErr = "";
                    foreach (CityServer.DataTypes.dailyReportData drd in list)
                    {
                        foreach (CityServer.DataTypes.timeValue tv in drd.data)
                        {
                            // After an insert fails, insertErr stays set, so this check ends every
                            // remaining inner loop on its first pass and no further rows are
                            // inserted. Rows inserted earlier stay in the table.
                            if (!string.IsNullOrEmpty(insertErr))
                                break;
                            // Values are passed as strings through Convert.ToString, which turns
                            // null into an empty string; the server converts them to the column
                            // types.
                            SqlParameter[] rowParams = new SqlParameter[]
                            {
                                new SqlParameter("@StationID", Convert.ToString((object)drd.stationID)),
                                new SqlParameter("@StationName", Convert.ToString((object)drd.stationName)),
                                new SqlParameter("@PT", Convert.ToString((object)tv.time)),
                                new SqlParameter("@PV", Convert.ToString((object)tv.value))
                            };
                            int rows = ExecuteFlowNonQuery(sql, rowParams, out insertErr);
                            if (rows > 0)
                                insertedRows += rows;
                        }
                    }
                    // The insert failure becomes status -1001, but the recalculation merges below
                    // still run.
                    errMsg = insertErr;
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        prs.success = false;
                        prs.statusCode = "-1001";
                        prs.errMsg = errMsg;
                    }
                    //更新月报表，年报表
                    sql = @"
                            merge into [FlowMonthReport] local
                            using (
                            select StationID,StationName ,PT,((sum(PV)*24)/24)*60*60 PV
	                            from (
		                            SELECT [ID],[StationID],[StationName],convert(varchar(10),dateadd(hour,-1,convert(datetime,PT)),120) PT,PV 
		                            FROM [QHDSCADA].[dbo].[FlowDayReport]
		                            where PT >= @startTime and pt < @endTime
	                            )t	
	                            group by StationID,StationName,PT
                             )remote on local.stationName = remote.stationName and local.PT = remote.PT
                             when matched then update set stationID = remote.stationID, PV = remote.PV
                             when not matched then insert(stationID,stationName,PT,PV)
                             values(remote.stationID,remote.stationName,remote.PT,remote.PV);";
                    // The MERGE rebuilds FlowMonthReport from QHDSCADA's FlowDayReport over
                    // [startTime, endTime). Each PT is moved back one hour and cut to its date, so
                    // a row stamped 00:00 counts for the previous day: 2023-05-02 00:00:00 becomes
                    // 2023-05-01. PV is the group sum times 3600, because the *24 and /24 cancel;
                    // values 1.5 and 2 give 12600. Rows are matched on station name and date,
                    // updating existing ones and inserting the rest.
                    if (ExecuteFlowNonQuery(sql, new SqlParameter[] { new SqlParameter("@startTime", startTime ?? ""), new SqlParameter("@endTime", endTime ?? "") }, out errMsg) < 0 && !string.IsNullOrEmpty(errMsg))
                    {
                        prs.success = false;
                        prs.statusCode = "-1001";
                        prs.errMsg = errMsg;
                    }
                    //年报表
                    sql = @"
                            merge into [FlowYearReport] local
                                using (
	                                select stationID,stationName,PT,sum(pv) PV
	                                from
	                                (
		                                SELECT [ID]
			                                  ,[StationID]
			                                  ,[StationName]
			                                  ,CONVERT(varchar(7),DATEADD(day,-20,PT),120) PT
			                                  ,PV,PT PT1
		                                FROM [QHDSCADA].[dbo].[FlowMonthReport]
		                                where PT >= LEFT(@startTime,8)+'21' and pt < @nextMonth+'-21'
	                                )t 
	                                group by stationID,stationName,PT
                                )remote on local.stationName = remote.stationName and local.PT = remote.PT
                                when matched then update set stationID = remote.stationID, PV = remote.PV
                                when not matched then insert(stationID,stationName,PT,PV)
                                values(remote.stationID,remote.stationName,remote.PT,remote.PV);";
                    // The MERGE sums FlowMonthReport rows from the 21st of startTime's month up
                    // to, but not including, the 21st of the next month. Each PT is moved back 20
                    // days and cut to yyyy-MM. Example: startTime 2023-05-10 makes @nextMonth
                    // 2023-06, giving the range 2023-05-21 to 2023-06-21, and both 2023-05-21 and
                    // 2023-06-20 map to 2023-05. LEFT(@startTime,8) needs startTime to begin with
                    // yyyy-MM-.
                    SqlParameter[] yearParams = new SqlParameter[]
                    {
                        new SqlParameter("@startTime", startTime ?? ""),
                        new SqlParameter("@nextMonth", Convert.ToDateTime(startTime).AddMonths(1).ToString("yyyy-MM"))
                    };
                    // A step counts as failed only when ExecuteFlowNonQuery returns a negative
                    // value together with a message.
                    if (ExecuteFlowNonQuery(sql, yearParams, out errMsg) < 0 && !string.IsNullOrEmpty(errMsg))
                    {
                        prs.success = false;
                        prs.statusCode = "-1001";
                        prs.errMsg = errMsg;
                    }
                    sql = "";
                    // The real-time table is refreshed only when startTime's date is yesterday by
                    // the server clock, so an upload for an older day changes history but not
                    // current values.
                    if (DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd").Equals(Convert.ToDateTime(startTime).ToString("yyyy-MM-dd")))
                    {
                        // Totals one day per station from FlowDayReport: PT strictly after
                        // startDay 00:00:00 and strictly before endDay 01:00:00, compared as text.
                        // The sum times 3600, rounded to a whole number, is stamped at endDay
                        // midnight. SensorID is the station ID plus _zrgsl, or plus _zrgsl1 for
                        // the one station name singled out in the CASE. Example: startDay
                        // 2023-05-01 and endDay 2023-05-02 take hourly rows from 01:00 on the 1st
                        // through 00:00 on the 2nd.
                        sql = @"
                            merge into SensorRealTime local
                            using ( 
                                select 
                                case stationName when '(开)自来水' then convert(varchar(10),stationID)+'_zrgsl1' else convert(varchar(10),stationID)+'_zrgsl' end  SensorID,
                                convert(decimal(18,4),ROUND(sum(pv)*3600, 0)) LastValue,convert(datetime,CONVERT(varchar(10),@endDay,120)) LastTime
                                FROM [FlowDayReport]
                                where PT > @startDay + ' 00:00:00'
                                and PT < @endDay + ' 01:00:00'
                                group by StationName,StationID
                            ) remote 
                            on local.SensorID = remote.SensorID
                            when matched then update set
                            LastValue = remote.LastValue,
                            LastTime = remote.LastTime
                            when not matched then insert(SensorID,LastValue,LastTime)
                            values(remote.SensorID,remote.LastValue,remote.LastTime);";
                        // GetFlowDayParams runs again for every merge, so each command gets its
                        // own parameter objects.
                        if (ExecuteFlowNonQuery(sql, GetFlowDayParams(startTime, endTime), out errMsg) < 0 && !string.IsNullOrEmpty(errMsg))
                        {
                            prs.success = false;
                            prs.statusCode = "-1001";
                            prs.errMsg = errMsg;
                        }
                    }
                    // The first four characters of startTime name the HIS table to merge into, and
                    // they must all be digits. Otherwise a FormatException ends the method through
                    // the catch with -1002; a startTime shorter than four characters throws from
                    // Substring with the same result.
                    string hisYear = startTime.Substring(0, 4);
                    if (!hisYear.All(c => char.IsDigit(c)))
                        throw new FormatException("startTime");
                    // Writes the same daily totals into that year's HIS table as readings. Rows
                    // are matched on SensorID and PT, so uploading the same day again updates the
                    // value instead of adding a row.
                    sql = @"
                            merge into HIS" + hisYear + @" local
                            using ( 
                                select 
                                case stationName when '(开)自来水' then convert(varchar(10),stationID)+'_zrgsl1' else convert(varchar(10),stationID)+'_zrgsl' end  SensorID,
                                convert(decimal(18,4),ROUND(sum(pv)*3600, 0)) LastValue,convert(datetime,CONVERT(varchar(10),@endDay,120)) LastTime
                                FROM [FlowDayReport]
                                where PT > @startDay + ' 00:00:00'
                                and PT < @endDay + ' 01:00:00'
                                group by StationName,StationID
                            ) remote 
                            on local.SensorID = remote.SensorID and local.PT = remote.LastTime
                            when matched then update set
                                PV = remote.LastValue
                            when not matched then insert(SensorID,PV,PT)
                            values(remote.SensorID,remote.LastValue,remote.LastTime);";
                    if (ExecuteFlowNonQuery(sql, GetFlowDayParams(startTime, endTime), out errMsg) < 0 && !string.IsNullOrEmpty(errMsg))
                    {
                        prs.success = false;
                        prs.statusCode = "-1001";
                        prs.errMsg = errMsg;
                    }
                    //小时缓存数据和数据缓存数据
                    sql = @"
                            merge into [HourCacheData] local
                            using ( 
                                select 
                                case stationName when '(开)自来水' then convert(varchar(10),stationID)+'_zrgsl1' else convert(varchar(10),stationID)+'_zrgsl' end  SensorID,
                                convert(decimal(18,4),ROUND(sum(pv)*3600, 0)) LastValue,convert(datetime,CONVERT(varchar(10),@endDay,120)) LastTime
                                FROM [FlowDayReport]
                                where PT > @startDay + ' 00:00:00'
                                and PT < @endDay + ' 01:00:00'
                                group by StationName,StationID
                            ) remote 
                            on local.SensorID = remote.SensorID and local.PT = remote.LastTime
                            when matched then update set
                                PV = remote.LastValue
                            when not matched then insert(SensorID,PV,PT)
                            values(remote.SensorID,remote.LastValue,remote.LastTime);";
                    // The same daily totals are merged into HourCacheData here and into
                    // DayCacheData next, keyed on SensorID and PT, so history readers that use
                    // those caches see the uploaded day.
                    if (ExecuteFlowNonQuery(sql, GetFlowDayParams(startTime, endTime), out errMsg) < 0 && !string.IsNullOrEmpty(errMsg))
                    {
                        prs.success = false;
                        prs.statusCode = "-1001";
                        prs.errMsg = errMsg;
                    }
                    // The source is identical to the previous merges; only the target table
                    // differs.
                    sql = @"
                            merge into [DayCacheData] local
                            using ( 
                                select 
                                case stationName when '(开)自来水' then convert(varchar(10),stationID)+'_zrgsl1' else convert(varchar(10),stationID)+'_zrgsl' end  SensorID,
                                convert(decimal(18,4),ROUND(sum(pv)*3600, 0)) LastValue,convert(datetime,CONVERT(varchar(10),@endDay,120)) LastTime
                                FROM [FlowDayReport]
                                where PT > @startDay + ' 00:00:00'
                                and PT < @endDay + ' 01:00:00'
                                group by StationName,StationID
                            ) remote 
                            on local.SensorID = remote.SensorID and local.PT = remote.LastTime
                            when matched then update set
                                PV = remote.LastValue
                            when not matched then insert(SensorID,PV,PT)
                            values(remote.SensorID,remote.LastValue,remote.LastTime);";
                    if (ExecuteFlowNonQuery(sql, GetFlowDayParams(startTime, endTime), out errMsg) < 0 && !string.IsNullOrEmpty(errMsg))
                    {
                        prs.success = false;
                        prs.statusCode = "-1001";
                        prs.errMsg = errMsg;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from form parsing, deserialising or bad time strings end the method
                // here with -1002 and skip any steps that had not yet run.
                prs.success = false;
                prs.statusCode = "-1002";
                prs.errMsg = ex.Message;
                return prs;
            }
            // 0000 is written only when no step failed; otherwise the status and message of the
            // last failing step stand.
            if (prs.success)
                prs.statusCode = "0000";
            return prs;
        }

        /// <summary>
        /// Runs one statement on its own connection and returns the number of affected rows, or -1
        /// with the exception text in errMsg. ExecuteNonQuery can itself return -1 without failing,
        /// which is why callers also require a non-empty errMsg before treating a step as failed. A
        /// SqlParameter can belong to only one command's collection, so every call needs a fresh
        /// array.
        /// </summary>
        private static int ExecuteFlowNonQuery(string sql, SqlParameter[] ps, out string errMsg)
        {
            errMsg = "";
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = sql;
                    cmd.Parameters.AddRange(ps);
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Takes the first ten characters of each time, the yyyy-MM-dd date: 2023-05-01 00:00:00
        /// gives 2023-05-01. A string shorter than ten characters throws
        /// ArgumentOutOfRangeException, which UpdateFlowReport's catch turns into -1002.
        /// </summary>
        private static SqlParameter[] GetFlowDayParams(string startTime, string endTime)
        {
            return new SqlParameter[]
            {
                new SqlParameter("@startDay", startTime.Substring(0, 10)),
                new SqlParameter("@endDay", endTime.Substring(0, 10))
            };
        }

        #endregion


        #region 供水日报新增表 秦皇岛

        /// <summary>
        /// 更新编制人，审核人设置
        /// </summary>
        public static object UpdateFlowCheckInfo(string PersonOnDuty, string PersonOnCheck, string reviewer, string remarks, string time)
        {
            // Keeps at most one sign-off record per time value in FlowCheckInfo and creates the
            // table on first use.
            ProductResults<string> prs = new ProductResults<string>();
            string sql = "";
            string errMsg = "";

            // An existence-check error returns -1001. A missing table is created with a
            // varchar(50) time column and four varchar(50) text columns; a failure to create it
            // returns -1002.
            bool isExist = DataBaseHelper.ExistTable("FlowCheckInfo", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1001";
                prs.errMsg = errMsg;
                return prs;
            }
            if (!isExist)
            {
                sql = @"CREATE TABLE [dbo].[FlowCheckInfo](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [time] [varchar](50) NULL,
	                            [制表人] [varchar](50) NULL,
	                            [复核人] [varchar](50) NULL,
	                            [审核人] [varchar](50) NULL,
	                            [备注] [varchar](50) NULL,
                             CONSTRAINT [PK_FlowCheckInfo] PRIMARY KEY CLUSTERED  
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    prs.success = false;
                    prs.statusCode = "-1002";
                    prs.errMsg = errMsg;
                    return prs;
                }
            }
            //2.数据内容
            try
            {
                // MERGE on the time column updates the matching record or inserts a new one, so
                // repeated saves for the same time overwrite instead of adding rows. Null
                // arguments are stored as empty strings.
                sql = @"merge into[FlowCheckInfo]local
                    using (select @time as time,@PersonOnDuty as 制表人,@PersonOnCheck as 复核人,@reviewer as 审核人,@remarks as 备注 )remote
                    on local.time = remote.time
                    when matched then update set
                    制表人 = remote.制表人,
                    复核人 = remote.复核人,
                    审核人 = remote.审核人,
                    备注 = remote.备注
                    when not matched then insert(time, 制表人, 复核人, 审核人, 备注)
                    values(remote.time, remote.制表人, remote.复核人, remote.审核人, remote.备注);";
                SqlParameter[] ps = new SqlParameter[5];
                ps[0] = new SqlParameter("@time", time ?? "");
                ps[1] = new SqlParameter("@PersonOnDuty", PersonOnDuty ?? "");
                ps[2] = new SqlParameter("@PersonOnCheck", PersonOnCheck ?? "");
                ps[3] = new SqlParameter("@reviewer", reviewer ?? "");
                ps[4] = new SqlParameter("@remarks", remarks ?? "");

                // Database errors come back in errMsg and return -1001; thrown exceptions go to
                // the catch and return -1002.
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, ps, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    prs.success = false;
                    prs.statusCode = "-1001";
                    prs.errMsg = errMsg;
                    return prs;
                }
            }
            catch (Exception ex)
            {
                prs.success = false;
                prs.statusCode = "-1002";
                prs.errMsg = ex.Message;
                return prs;
            }
            prs.statusCode = "0000";
            prs.success = true;
            return prs;
        }

        /// <summary>
        /// 获取复核人，审核人，备注信息
        /// </summary>
        public static object GetFlowCheckInfo(string time)
        {
            string errMsg = "";
            string sql = "";

            ProductResults<checkInfoItem> prs = new ProductResults<checkInfoItem>();
            // Reads every record for the given time; when there are none the result is a success
            // with an empty data list. The table is not created here, so a query error, such as a
            // missing table, returns -1003.
            sql = @"select 制表人,复核人,审核人,备注 from [FlowCheckInfo] where time = @time";
            SqlParameter[] ps = new SqlParameter[] { new SqlParameter("@time", time ?? "") };
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, ps, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                prs.success = false;
                prs.statusCode = "-1003";
                prs.errMsg = errMsg;
                return prs;
            }
            foreach (DataRow dr in dt1.Rows)
            {
                checkInfoItem dpi = new checkInfoItem();
                dpi.PersonOnDuty = dr["制表人"].ToString();
                dpi.reviewer = dr["审核人"].ToString();
                dpi.PersonOnCheck = dr["复核人"].ToString();
                dpi.remarks = dr["备注"].ToString();
                prs.data.Add(dpi);
            }
            prs.success = true;
            return prs;
        }


        #endregion


        #region 当前报警,关闭报警,发送报警短信

        /// <summary>
        /// Lists current alarms, optionally paged, after making sure SensorALarmCLosedData exists.
        /// isExist is a string that receives each helper's error text; a non-empty value ends the
        /// call with a step-specific status: -200 for the first count, -201 or -202 for the
        /// recount, -203 for the fetch, and -202 for exceptions as well.
        /// </summary>
        public static CityServer.Lawer.Results<CityServer.DataTypes.AlarmData> GetCurrentAlarmList(string area, string stationTypeName, string sensorTypeName, string stationName, string sensorID, string startTime, string endTime, int pageSize, int pageIndex)
        {
           
            string statusCode = "0000";
            string errMsg = "";
            var rs = new CityServer.Lawer.Results<CityServer.DataTypes.AlarmData>();
            List<CityServer.DataTypes.AlarmData> root = new List<CityServer.DataTypes.AlarmData>();
            string isExist = string.Empty;
            string sql = string.Empty;
            try
            {
                // The closure table that CloseAlarm writes and SendAlarmMsg reads is created here
                // when it is missing.
                if (!DataBaseHelper.ExistTable("SensorALarmCLosedData", ConnectionStringManager.SCADAConnectionString, out isExist))
                {
                    sql = @"CREATE TABLE [dbo].[SensorALarmCLosedData](
	                                [ID] [int] IDENTITY(1,1) NOT NULL,
	                                [alarmID] [int] NULL,
	                                [StationName] [varchar](50) NULL,
	                                [SensorID] [varchar](50) NOT NULL,
	                                [SensorName] [varchar](50) NULL,
	                                [CloseUser] [varchar](50) NULL,
	                                [CloseTime] [datetime] NULL
                                ) ON [PRIMARY]";
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out isExist);
                }
                // ScadaHelper.GetCurrentAlarmSql builds the unsorted base query from the filters;
                // the count and the page are both derived from this same text.
                string firstSQL = ScadaHelper.GetCurrentAlarmSql(area, stationTypeName, sensorTypeName, stationName, startTime, endTime, sensorID);

                //计算总数
                rs.totalRcdNum = DataBaseHelper.GetRecordCount(firstSQL, ConnectionStringManager.SCADAConnectionString, out isExist);
                if (!string.IsNullOrEmpty(isExist))
                {
                    rs.say.errMsg = isExist;
                    rs.say.statusCode = "-200";
                    return rs;
                }
                // Both branches page the same way; when a time bound is given, the count is taken
                // again from the same query text before paging or sorting.
                if (string.IsNullOrEmpty(startTime) && string.IsNullOrEmpty(endTime))
                {
                    // A positive pageSize and pageIndex are both needed for paging; otherwise all
                    // rows come back sorted by station type, station, sensor and last time.
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        // Page bounds are row positions counted from 1: pageSize 20 and pageIndex
                        // 3 give start 41 and end 61, which go to GetPagedQuerySql2 with the sort
                        // columns.
                        int start = pageSize * (pageIndex - 1) + 1;
                        int end = pageSize * pageIndex + 1;
                        firstSQL = CityServer.Lawer.DataBaseHelper.GetPagedQuerySql2(firstSQL, "stationTypeName,stationName,sensorName,lastTime", start, end, true);
                    }
                    else
                        firstSQL += @" order by stationTypeName,stationName,sensorName,lastTime asc";
                }
                else
                {
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        rs.totalRcdNum = DataBaseHelper.GetRecordCount(firstSQL, ConnectionStringManager.SCADAConnectionString, out isExist);
                        if (!string.IsNullOrEmpty(isExist))
                        {
                            rs.say.errMsg = isExist;
                            rs.say.statusCode = "-201";
                            return rs;
                        }
                        int start = pageSize * (pageIndex - 1) + 1;
                        int end = pageSize * pageIndex + 1;
                        firstSQL = CityServer.Lawer.DataBaseHelper.GetPagedQuerySql2(firstSQL, "stationTypeName,stationName,sensorName,lastTime", start, end, true);
                    }
                    else
                    {
                        rs.totalRcdNum = DataBaseHelper.GetRecordCount(firstSQL, ConnectionStringManager.SCADAConnectionString, out isExist);
                        if (!string.IsNullOrEmpty(isExist))
                        {
                            rs.say.errMsg = isExist;
                            rs.say.statusCode = "-202";
                            return rs;
                        }
                        firstSQL += (" order by " + "stationTypeName,stationName,sensorName,lastTime" + " asc");
                    }
                }

                // The final SQL, paged or sorted, runs once, and ScadaHelper.GetAlarm turns its
                // rows into AlarmData items.
                DataTable dt = DataBaseHelper.ExecuteDataTable(firstSQL, ConnectionStringManager.SCADAConnectionString, out isExist);
                if (!string.IsNullOrEmpty(isExist))
                {
                    rs.say.errMsg = isExist;
                    rs.say.statusCode = "-203";
                    return rs;
                }
                root = ScadaHelper.GetAlarm(dt, false);
            }
            catch (Exception ex)
            {
                rs.say.errMsg = ex.Message;
                rs.say.statusCode = "-202";
                return rs;
            }
            // The result list is attached only on success; every failure return leaves getMe
            // unset.
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            rs.getMe = root;
            return rs;
        }

        /// <summary>
        /// 发送报警短信
        /// </summary>
        public static object SendAlarmMsg()
        {
            // Sends one SMS per pending alarm to every valid phone in a configured user group and
            // then updates each alarm's Status, which takes it out of the query that selected it
            // so a later run does not send it again.
            string errMsg = "";
            string sql = "";
            ProductResults prs = new ProductResults();
            try
            {
                //获取要发送报警信息的用户列表
                sql = "select config from SYSMENUTREE where PAGEURL = '/' and visible='dispatch_config'";
                // The recipient group comes from the config JSON of a SYSMENUTREE row in the
                // workflow database. With an empty config, or without a sendAlarmMsgUser key,
                // nothing is sent and the call still succeeds.
                object configValue = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    prs.success = false;
                    prs.statusCode = "-1001";
                    prs.errMsg = errMsg;
                    return prs;
                }
                if(!string.IsNullOrWhiteSpace(configValue.ToString()))
                {
                    JObject jo = JsonConvert.DeserializeObject<JObject>(configValue.ToString());
                    if (jo["sendAlarmMsgUser"] != null)
                    {
                        string groupName = jo["sendAlarmMsgUser"].ToString();
                        // Recipients are the users whose status column reads 正常 and who belong to
                        // the group named in the config, selected together with their phone
                        // numbers.
                        sql = @"select t1.用户ID,t1.名称 as XingMing,t1.EMAIL,t1.UserImge ,t1.phone ,t3.机构ID, t3.名称, t3.编码, t3.类型,t1.工号,t1.tokenexpiration 
                             from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 
                             where t1.用户ID = t2.用户ID 
                             and t2.机构ID = t3.机构ID 
                             and t1.状态 = '正常' 
                             and t3.名称 = '" + groupName + "'";
                        DataTable dtUserList = DataBaseHelper.ExecuteDataTable(sql, CityServer.Lawer.ConnectionStringManager.WorkflowConnectionString, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            prs.success = false;
                            prs.statusCode = "-1002";
                            prs.errMsg = errMsg;
                            return prs;
                        }
                        //时间仅到天
                        string usedAlarmCloseCondition = "";
                        // When the closure table exists, alarms of sensors closed within the last
                        // 30 minutes by CloseAlarm are left out of both alarm queries.
                        if (DataBaseHelper.ExistTable("SensorALarmCLosedData", ConnectionStringManager.SCADAConnectionString, out errMsg))
                        {
                            usedAlarmCloseCondition = " and t.sensorID not in(select sensorID from SensorALarmCLosedData where DATEDIFF(MINUTE,CloseTime,GETDATE()) <= 30)";
                        }
                        string today = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                        sql = @"SELECT t.flag,t.startTime,t1.Name sensorName,t2.Name stationName,t.ID,t.Status,t.SensorID,t.Value,t.EndTime,t.LimitValue
                             FROM SensorAlertHistory t,Sensor t1,Station t2 
                             where EndTime IS NULL AND (Status IS NULL OR Status = 0)
                             and t.SensorID = t1.ID
                             and t1.StationID = t2.ID
                             and (t1.是否停用 = 0 or t1.是否停用 is null)
                             and (t2.是否停用 = 0 or t2.是否停用 is null)
                             " + usedAlarmCloseCondition;
                        // Pending alarms are alerts that started today, from local midnight, with
                        // Status null or 0, at sensors and stations whose 是否停用 flag is 0 or null.
                        sql = @"SELECT t.flag,t.startTime,t1.Name sensorName,t2.Name stationName,t.ID,t.Status,t.SensorID,t.Value,t.EndTime,t.LimitValue
                             FROM SensorAlertHistory t,Sensor t1,Station t2 
                             where startTime >= '" + today + @"' AND (Status IS NULL OR Status = 0)
                             and t.SensorID = t1.ID
                             and t1.StationID = t2.ID
                             and (t1.是否停用 = 0 or t1.是否停用 is null)
                             and (t2.是否停用 = 0 or t2.是否停用 is null)
                             " + usedAlarmCloseCondition;
                        // The second source adds ended alerts with Flag 3 and Status 1; these
                        // receive a separate reminder and are then moved to Status 2.
                        string sql2 = @"SELECT t.flag,t.startTime,t1.Name sensorName,t2.Name stationName,t.ID,t.Status,t.SensorID,t.Value,t.EndTime,t.LimitValue
                             FROM SensorAlertHistory t,Sensor t1,Station t2 
                             where (EndTime IS not NULL and EndTime <> '') and Flag = '3' and Status = '1'
                             and t.SensorID = t1.ID
                             and t1.StationID = t2.ID
                             and (t1.是否停用 = 0 or t1.是否停用 is null)
                             and (t2.是否停用 = 0 or t2.是否停用 is null)
                             " + usedAlarmCloseCondition;
                        sql += @" union all " + sql2;
                        // Both sets are combined and sent in StartTime order.
                        sql = @"select * from (" + sql + ") T order by StartTime";
                        DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            prs.success = false;
                            prs.statusCode = "-1001";
                            prs.errMsg = errMsg;
                            return prs;
                        }
                        //拼发送信息
                        int alarmNum = 1;
                        foreach (DataRow dr in dt.Rows)
                        {
                            // num tells the recipient the alarm's position in this batch, for
                            // example 2/5 for the second of five.
                            string num = string.Format("{0}/{1}",alarmNum++,dt.Rows.Count);
                            string stationName = dr["stationName"].ToString();
                            string sensorName = dr["sensorName"].ToString();
                            string flag = ScadaHelper.GetAlarmState(dr["flag"].ToString())+"报警";
                            string startTime = dr["startTime"].ToString();
                            string alarmState = DBTool.ToString(dr["flag"]);
                            string status = DBTool.ToString(dr["Status"]);
                            string alarmID = DBTool.ToString(dr["ID"]);
                            string sensorID = DBTool.ToString(dr["SensorID"]);
                            double alarmVal = DBTool.ToDouble(dr["Value"]);
                            // For Flag 3 rows with Status 1, the message time is the alert's
                            // EndTime and the text becomes a timeout-recovery reminder instead of
                            // the alarm state.
                            if (alarmState == "3" && status == "1")
                            {
                                startTime = DBTool.ToString(dr["EndTime"]);
                                flag = "超时恢复提醒";
                            }
                            double UpLimit = DBTool.ToDouble(dr["LimitValue"]);
                            //判断高报是否已经变警
                            if(alarmState=="2")
                            {
                                // Flag 2 alarms carry their value in the text and are muted when
                                // an earlier alert of the same sensor falls in the same round
                                // without being clearly lower.
                                flag += ",报警值："+alarmVal.ToString();

                                // The comparison point is the latest earlier alert of this sensor
                                // by StartTime, whatever its flag.
                                string sql1 = "select top 1 Value,StartTime from SensorAlertHistory where SensorID = '" + sensorID + @"'
                                and StartTime < '"+ startTime + @"' order by StartTime desc";
                                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, ConnectionStringManager.SCADAConnectionString, out errMsg);
                                //以每天12点为界
                                DateTime dtNow = DateTime.Now;
                                // Rounds run from noon to noon. From 12:00 today the round began
                                // at today 12:00, before that at yesterday 12:00, and the earlier
                                // alert is in the same round when it started after that boundary.
                                // Example: at 15:00 an earlier alert at 13:10 today is in the
                                // round, one at 11:00 is not.
                                string today12 = dtNow.ToString("yyyy-MM-dd") + " 12:00:00";
                                dtNow = DateTime.Now.AddDays(-1);
                                string yesterday12 = dtNow.ToString("yyyy-MM-dd") + " 12:00:00";
                                if (dt1 != null && dt1.Rows.Count > 0)
                                {
                                    string prevAlarmTime = DBTool.ToString(dt1.Rows[0]["StartTime"]);
                                    //比较前一个高报时间
                                    bool bSameRound = false;
                                    if(DateTime.Now >= Convert.ToDateTime(today12) && Convert.ToDateTime(prevAlarmTime) > Convert.ToDateTime(today12))
                                    {
                                        bSameRound = true;
                                    }
                                    else if (DateTime.Now < Convert.ToDateTime(today12) && Convert.ToDateTime(prevAlarmTime) > Convert.ToDateTime(yesterday12))
                                    {
                                        bSameRound = true;
                                    }
                                    if(bSameRound)
                                    {
                                        //如果上一个高报比这个高报高指定的比例就不再报警
                                        double prevAlarmVal = DBTool.ToDouble(dt1.Rows[0]["Value"]);
                                        // Values are compared in truncated hundredths, and the
                                        // alarm is muted unless it is at least 0.01 above the
                                        // earlier one. Example: an earlier 0.45 sets the threshold
                                        // at 46, so a new 0.45 (45) is muted and a new 0.47 (47)
                                        // is sent.
                                        int percent = (int)(prevAlarmVal * 100) + 1;
                                        if ((int)(alarmVal * 100) < percent)
                                        {
                                            // A muted alarm is still set to Status 1, so it leaves
                                            // the pending set without any SMS being sent.
                                            string updateSql = "update SensorAlertHistory set status = '1' where ID = '" + alarmID + "'";
                                            DataBaseHelper.ExecuteNonQuery(updateSql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                                            continue;
                                        }
                                    }
                                }
                            }
                            // A 200 ms pause comes before each alarm's messages, spacing out calls
                            // to the SMS service.
                            System.Threading.Thread.Sleep(200);
                            foreach (DataRow dr2 in dtUserList.Rows)
                            {
                                // Only numbers of 11 digits that start with 1 followed by 3, 5 or
                                // 8 receive a message; other users in the group are skipped. Send
                                // results go into smsStatusCode and errMsg and do not change the
                                // status update below.
                                if (dr2["phone"] != null && !string.IsNullOrWhiteSpace(dr2["phone"].ToString())
                                       && System.Text.RegularExpressions.Regex.IsMatch(dr2["phone"].ToString(), @"^[1][358]\d{9}$"))
                                {
                                    new CityServer.AlSMSService.ShortMessageService().SendScadaAlarmInfo(dr2["phone"].ToString(), num, stationName, sensorName, startTime, flag, out string smsStatusCode, out errMsg);
                                }
                            }
                            // After sending, a normal alarm moves to Status 1 and a Flag 3, Status
                            // 1 reminder moves to Status 2, taking each out of the query that
                            // selected it.
                            string updateSql1 = "update SensorAlertHistory set status = '1' where ID = '" + alarmID + "'";
                            if(alarmState=="3" && !string.IsNullOrWhiteSpace(status) && status=="1")//超时的状态1并且短信已发送
                            {
                                updateSql1 = "update SensorAlertHistory set status = '2' where ID = '" + alarmID + "'";
                            }
                            DataBaseHelper.ExecuteNonQuery(updateSql1, ConnectionStringManager.SCADAConnectionString, out errMsg);
                        }
                    }
                }
                // Reaching this point means no exception occurred; the messages from individual
                // sends and updates are not folded into the result.
                prs.success = true;
                return prs;
            }
            catch (Exception ex)
            {
                // Any exception, for example a config that is not valid JSON, returns status 1008.
                prs.success = false;
                prs.errMsg = ex.Message;
                prs.statusCode = "1008";
                return prs;
            }
        }
        /// <summary>
        /// 关闭当前报警(应该登记到记录表，页面重载的时候应该排除这些报警)
        /// </summary>
        /// <param name="alarmId"></param>
        /// <returns></returns>
        public static object CloseAlarm(string alarmId, string sensorID, string stationName, string sensorName, string user)
        {
            // Records who closed which sensor's alarm, stamped by the server's GetDate().
            // SendAlarmMsg then leaves that sensor's alarms out for 30 minutes. The row identifies
            // the sensor, so the closure covers all of that sensor's alarms rather than a single
            // one.
            string errMsg=string.Empty;
            var rs = new CityServer.Lawer.ProductResults();
            string sql = string.Empty;
            sql = "insert into SensorALarmCLosedData(stationName,sensorID,sensorName,CloseUser,CloseTime) values(@stationName,@sensorID,@sensorName,@user,GetDate())";
            SqlParameter[] ps = new SqlParameter[4];
            ps[0] = new SqlParameter("@stationName", stationName ?? "");
            ps[1] = new SqlParameter("@sensorID", sensorID ?? "");
            ps[2] = new SqlParameter("@sensorName", sensorName ?? "");
            ps[3] = new SqlParameter("@user", user ?? "");
            CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, ps, out errMsg);
            // A helper error returns -1001; a successful call sets success without a statusCode.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                rs.success = false;
                rs.statusCode = "-1001";
                rs.errMsg = errMsg;
                return rs;
            }
            rs.success = true;
            return rs;
        }
        #endregion
    }
}
