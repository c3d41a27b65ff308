/*
 * Answers water-plant queries against the SCADA database for a caller that gets back a
 * ProductResults envelope holding success, statusCode, errMsg and a data list. Each public method
 * builds SQL text, runs it through DataBaseHelper with the SCADA connection string and turns the
 * resulting rows into item objects. On any reported error it returns early with a negative status
 * code that names the failing step. GetFactoryWaterSupply, GetFactoryMontiorData and
 * GetFactoryMajorData first probe syscolumns for a '是否停用' column on Station and Sensor, and add
 * the matching filters only when it exists. GetStationSensorData instead adds missing columns
 * before it queries. GetFormatValue turns raw sensor values into display text, and ToSqlLiteral
 * quotes the IDs that callers pass in before they go into SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using CityServer.DataTypes;
using System.Data;
namespace CityServer.SCADAServer
{
    /// <summary>
    /// 水厂服务接口
    /// </summary>
    public static partial class Product
    {
        /// <summary>
        /// 获取工厂日供水量
        /// </summary>
        /// <param name="type">day=按日 month=按月</param>
        /// <param name="stationID">站点ID(可传可不传)</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public static object GetFactoryWaterSupply(string type, string stationID, string startTime, string endTime)
        {
            ProductResults<HistoryItem> backData = new ProductResults<HistoryItem>();
            string sqlstr = "";
            string errMsg = "";
            string timeStr = "";
            string stationStr = "";
            // Sets how many characters of a style-120 datetime are kept when grouping: 10 gives
            // "yyyy-MM-dd" and 7 gives "yyyy-MM". Any type other than "month" is treated as daily.
            // The grouped keys must match the time strings of the pre-filled items, because the
            // loop at the end matches rows to items by exact text.
            int strlength = 10;
            if (type == "month") strlength = 7;
            // Only startTime is required. Convert.ToDateTime throws on text it cannot parse, and
            // that exception is not caught here.
            if (string.IsNullOrEmpty(startTime))
            {
                backData.success = false;
                backData.statusCode = "-1001";
                backData.errMsg = "开始时间不正确！";
                return backData;
            }
            DateTime time = Convert.ToDateTime(startTime);
            // An empty endTime means "up to now".
            DateTime time2 = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            // Equal start and end times pass this check, so a zero-length range still yields one
            // pre-filled period.
            if (time2 < time)
            {
                backData.success = false;
                backData.statusCode = "-1002";
                backData.errMsg = "传入时间不正确！";
                return backData;
            }
            // timeStr is a subquery over the hourly cache that is pasted three times into the
            // difference query. It uses the unsnapped start time, so data before the start hour of
            // the first day or month is not read.
            timeStr = "select * from HourCacheData where PT >= '" + time.ToString("yyyy-MM-dd HH:mm:ss") + "' and PT <= '" + time2.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            // Pre-fills every day or month in the range with zero so periods with no data still
            // appear in the result. Stepping starts from the first day of the month or the start
            // of the day, so the final period is always included.
            time = type == "month" ? new DateTime(time.Year, time.Month, 1) : time.Date;
            // Worked example, daily: a start at 10:00 on day D snaps to midnight of D, and an end
            // at 09:00 on day D+2 gives items for D, D+1 and D+2, all 0. Monthly: a start on the
            // 15th of one month and an end on the 2nd of the month two later gives three items.
            while (time2 >= time)
            {
                if (type == "month")
                {
                    backData.data.Add(new HistoryItem()
                    {
                        time = time.ToString("yyyy-MM"),
                        value = 0
                    });
                    time = time.AddMonths(1);
                }
                else
                {
                    backData.data.Add(new HistoryItem()
                    {
                        time = time.ToString("yyyy-MM-dd"),
                        value = 0
                    });
                    time = time.AddDays(1);
                }
            }
            // The conditions gathered in stationStr use alias t5 for Station and t3 for Sensor, as
            // named inside the difference query. Each starts with "and", which works because it
            // follows "where 1=1".
            if (!string.IsNullOrEmpty(stationID))
                stationStr = "and t5.ID = " + ToSqlLiteral(stationID) + " ";
            // count(*) over syscolumns is greater than 0 only when the Station table has a '是否停用'
            // column. When it does, disabled stations (value not 0 and not NULL) are excluded.
            sqlstr = "select count(*) from syscolumns where id = OBJECT_ID('Station') and name = '是否停用'";
            object obj = DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1003";
                backData.errMsg = errMsg;
                return backData;
            }
            if (Convert.ToInt32(obj) > 0)
                stationStr += "and (t5.是否停用 = 0 or t5.是否停用 is NULL) ";
            // Does the same probe for Sensor, so that disabled accumulated-flow sensors are left
            // out too.
            sqlstr = "select count(*) from syscolumns where id = OBJECT_ID('Sensor') and name = '是否停用'";
            obj = DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1004";
                backData.errMsg = errMsg;
                return backData;
            }
            if (Convert.ToInt32(obj) > 0)
                stationStr += "and (t3.是否停用 = 0 or t3.是否停用 is NULL) ";

            //计算差量
            sqlstr = string.Format(@"select
                        isnull(sum(t2.PV - t1.PV),0) dailySupply,date 
                     from (
	                    select 
		                    t1.SensorID,
                            case when max(t1.PT) = convert(varchar(14),GETDATE(),120) + '00.000' then max(t1.PT) else DateAdd(hh,1,MAX(t1.PT)) end maxTime,
                            MIN(t1.PT) minTime,convert(varchar({0}),t1.PT,120) date 
	                    from ({1}) t1
	                    left join Sensor t3 on t1.SensorID = t3.ID
	                    where exists(select 0 from SensorType t4 where t4.Name = '累计流量' and t4.ID = t3.SensorTypeID)
	                    and exists(
                            select 0 from Station t5 where 1=1 {2} and exists(
                                select 0 from StationType t6 where t6.Name = '水厂' and t5.StationTypeID = t6.ID
                            ) 
                            and t5.ID = t3.StationID
                        )		   
	                    group by t1.SensorID,convert(varchar({3}),t1.PT,120)
                     )t
                     left join ({4}) t1  
                     on t1.SensorID = t.SensorID and t1.PT = t.minTime
                     left join ({5}) t2  
                     on t2.SensorID = t.SensorID and t2.PT = t.maxTime
                     group by date", strlength, timeStr, stationStr, strlength, timeStr, timeStr);
            // The inner query groups hourly cache rows of '累计流量' sensors at '水厂' stations by
            // sensor and period, and takes each group's first and last PT. The last PT is moved
            // one hour later unless it equals the current hour ("yyyy-MM-dd HH:" plus "00.000").
            // PV is then read at both ends, and the differences are summed over all sensors per
            // period. Example: readings of 100 at 00:00 and 160 at the following midnight give 60
            // for that day. When an end row is missing, its difference is NULL and drops out of
            // the sum, and isnull turns an all-NULL sum into 0.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1005";
                backData.errMsg = errMsg;
                return backData;
            }
            // Only periods already pre-filled receive values; any other date key is ignored.
            // Values are rounded to two decimals.
            foreach (DataRow dr in dt.Rows)
            {
                HistoryItem item = backData.data.Find(r => r.time == dr["date"].ToString());
                if (item != null)
                    item.value = Math.Round(Convert.ToDouble(dr["dailySupply"]), 2);
            }
            backData.success = true;
            return backData;
        }

        /// <summary>
        /// 获取工厂实时监测数据
        /// </summary>
        /// <returns></returns>
        public static object GetFactoryMontiorData()
        {
            // Returns one item per '水厂' station, with its live sensors and the level history of
            // its level sensors over the last 24 hours.
            ProductResults<ScadaDataItem> backData = new ProductResults<ScadaDataItem>();
            string errMsg = "";
            string where = "";
            string sqlstr = "";
            sqlstr = "select count(*) from syscolumns where id = OBJECT_ID('Station') and name = '是否停用'";
            object obj = DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1001";
                backData.errMsg = errMsg;
                return backData;
            }
            // The aliases here differ from the supply query: t3 is Station and t1 is Sensor. The
            // filters must match the aliases of the query they are pasted into.
            if (Convert.ToInt32(obj) > 0)
                where += "and (t3.是否停用 = 0 or t3.是否停用 is NULL) ";
            sqlstr = "select count(*) from syscolumns where id = OBJECT_ID('Sensor') and name = '是否停用'";
            obj = DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1002";
                backData.errMsg = errMsg;
                return backData;
            }
            if (Convert.ToInt32(obj) > 0)
                where += "and (t1.是否停用 = 0 or t1.是否停用 is NULL) ";

            // Inner joins mean that only sensors with a SensorType and a SensorRealTime row are
            // listed. func_checkValue computes a status flag from the rounded last value, the last
            // time, the limits, delay, mutation and firstValue. DataKind is left-joined, so Format
            // may be empty.
            sqlstr = @"select 
                        t1.StationID,t1.ID SensorID,t1.Name SensorName,t1.SensorTypeID,t1.Uplimit,t1.Lowlimit,ISNULL(t2.DecimalPoint,2) digit,
	                    dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,
	                    t2.Name SensorTypeName,t2.Unit,t3.Name StationName,t3.X,t3.Y,t4.LastValue,t4.LastTime,t5.Format
                     from Station t3 
                     join Sensor t1 on t1.stationID = t3.ID
                     join SensorType t2 on t2.ID = t1.sensorTypeID
                     join SensorRealTime t4 on t1.ID = t4.sensorID                   
                     left join DataKind t5 on t5.ID = t2.DataKindID
                     where 1=1
                     and exists(select 0 from StationType t6 where t6.Name = '水厂' and t3.StationTypeID = t6.ID)
                     " + where + @"
                     order by t3.ID,t1.ID";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1003";
                backData.errMsg = errMsg;
                return backData;
            }
            // The 24-hour window is measured back from the latest PT anywhere in HourCacheData,
            // not from the current time, so stale data still yields a series. Rows are ordered by
            // station and time, so each series is chronological.
            sqlstr = @"select t1.*,t3.stationID,t3.Name from HourCacheData t1
                     left join Sensor t3 on t1.SensorID = t3.ID
                     where pt > (select DATEADD(hh, -24, max(pt)) from HourCacheData)
                     and exists(select 0 from SensorType t4 where t4.Name = '液位' and t4.ID = t3.SensorTypeID)
                     and exists(
                        select 0 from Station t5 where 1 = 1 and exists(
                            select 0 from StationType t6 where t6.Name = '水厂' and t5.StationTypeID = t6.ID
	                    ) 
	                    and t5.ID = t3.StationID
                    )
                    order by t3.StationID,t1.PT";
            DataTable dtLevels = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1004";
                backData.errMsg = errMsg;
                return backData;
            }
            // comIDList records stations already added. The first row of a station creates its
            // item and attaches its level series; later rows find that item again by stationID.
            var comIDList = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                string stationID = QuickConvert.ToStringSafe(dr["StationID"], "");
                ScadaDataItem sItem = new ScadaDataItem();
                if (!comIDList.Contains(stationID))
                {
                    sItem.stationName = QuickConvert.ToStringSafe(dr["StationName"], "");
                    sItem.stationID = stationID;
                    // Selects this station's level rows from the table already loaded, instead of
                    // running another query per station.
                    DataRow[] drs = dtLevels.Select("stationID = '" + stationID + "'");
                    foreach(DataRow dr2 in drs)
                    {
                        string sensorName = dr2["Name"].ToString();
                        // Level series are keyed by sensor name, so two level sensors with the
                        // same name at one station are merged into one series.
                        if(!sItem.levels.ContainsKey(sensorName))
                            sItem.levels.Add(sensorName, new List<HistoryItem>());
                        sItem.levels[sensorName].Add(new HistoryItem()
                        {
                            time = dr2["PT"].ToString(),
                            value = Math.Round(Convert.ToDouble(dr2["PV"]), 2)
                        });
                    }
                    backData.data.Add(sItem);
                    comIDList.Add(stationID);
                }
                else
                    sItem = backData.data.Find(r => r.stationID == stationID);

                // Every sensor row, first or not, is appended to its station's sensor list.
                // formatValue holds display text from the DataKind format, or is empty.
                var s = ScadaHelper.GetSensorInfo(dr);
                s.formatValue = GetFormatValue(s.lastValue, dr["Format"].ToString());
                sItem.sensors.Add(s);
            }
            backData.success = true;
            return backData;
        }
        /// <summary>
        /// 格式化数据
        /// </summary>
        /// <param name="value">数据</param>
        /// <param name="format">格式</param>
        /// <returns></returns>
        public static string GetFormatValue(string value, string format)
        {
            // Returns an empty string when the format is empty or no entry matches the value.
            string formatValue = "";
            if (!string.IsNullOrEmpty(format))
            {
                // Two encodings are accepted. If the format contains '*', entries are separated by
                // '#' and written "*value:text"; leading asterisks are trimmed, and because there
                // is no break the last matching entry wins. For example, "*0:Off#*1:On" with value
                // "1" gives "On".
                if (format.Contains("*"))
                {
                    var arr = format.Split('#').ToList();
                    for (int i = 0; i < arr.Count; i++)
                    {
                        var arr2 = arr[i].TrimStart('*').Split(':').ToList();
                        if (value == arr2[0])
                            formatValue = arr2[1];
                    }
                }
                else
                {
                    // Otherwise entries are comma-separated "value-text" pairs, and the first
                    // match wins. For example, "0-Closed,1-Open" with value "0" gives "Closed".
                    var arr = format.Split(',').ToList();
                    for (int i = 0; i < arr.Count; i++)
                    {
                        var arr2 = arr[i].Split('-').ToList();
                        if (value == arr2[0])
                        {
                            formatValue = arr2[1];
                            break;
                        }
                    }
                }
            }
            return formatValue;
        }
        /// <summary>
        /// 获取水厂关键数据
        /// </summary>
        /// <param name="stationID">站点ID</param>
        /// <returns></returns>
        public static object GetFactoryMajorData(string stationID)
        {
            ProductResults<FactoryMajorData> backData = new ProductResults<FactoryMajorData>();
            // A single FactoryMajorData item collects the results of the three sections below. If
            // a later step fails, the item is returned partly filled, with success false.
            backData.data.Add(new FactoryMajorData());
            string errMsg = "";
            string where = "";
            string sqlstr = "";
            sqlstr = "select count(*) from syscolumns where id = OBJECT_ID('Station') and name = '是否停用'";
            object obj = DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1001";
                backData.errMsg = errMsg;
                return backData;
            }
            // In these queries t1 is Station and t2 is Sensor.
            if (Convert.ToInt32(obj) > 0)
                where += "and (t1.是否停用 = 0 or t1.是否停用 is NULL) ";
            sqlstr = "select count(*) from syscolumns where id = OBJECT_ID('Sensor') and name = '是否停用'";
            obj = DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                backData.success = false;
                backData.statusCode = "-1002";
                backData.errMsg = errMsg;
                return backData;
            }
            if (Convert.ToInt32(obj) > 0)
                where += "and (t2.是否停用 = 0 or t2.是否停用 is NULL) ";
            try
            {
                #region 进水流量
                // Lists the station's '瞬时流量' sensors. maxPV is each sensor's value at the latest
                // PT of the daily history table, whose name is "HIS" followed by the server's
                // current date as yyyyMMdd. Left joins keep sensors that have no live or history
                // row, and the NULL values then become 0 below.
                sqlstr = @"select t1.Name staName,t2.Name senName,t2.ID sensorID,t3.LastTime,t3.LastValue,t4.PV maxPV 
                         from Station t1
                         left join Sensor t2 on t1.ID = t2.StationID
                         left join SensorRealTime t3 on t2.ID = t3.SensorID
                         left join (select * from HIS" + DateTime.Now.ToString("yyyyMMdd") + " where PT = (select max(PT) from HIS" + DateTime.Now.ToString("yyyyMMdd") + @")) t4 on t2.ID = t4.SensorID
                         where t1.ID = " + ToSqlLiteral(stationID) + " " + where + @"
                         and exists(select 0 from SensorType t6 where t2.SensorTypeID = t6.ID and t6.Name = '瞬时流量')";
                DataTable dt3 = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    backData.success = false;
                    backData.statusCode = "-1003";
                    backData.errMsg = errMsg;
                    return backData;
                }
                foreach (DataRow dr in dt3.Rows)
                {
                    var fm = new FlowMonitor()
                    {
                        maxFlow = Convert.IsDBNull(dr["maxPV"]) ? 0 : Math.Round(Convert.ToDouble(dr["maxPV"]), 2),
                        currentFlow = Convert.IsDBNull(dr["LastValue"]) ? 0 : Math.Round(Convert.ToDouble(dr["LastValue"]), 2)
                    };
                    // Keeps maxFlow from ever being below the current flow.
                    fm.maxFlow = Math.Max(fm.maxFlow, fm.currentFlow);
                    backData.data[0].inComingWaterFlow.Add(fm);
                }
                #endregion

                #region 清水池液位
                // Uses the same 24-hour window as the monitor query, but for the one requested
                // station and without the '水厂' type check. Clear-well sensors are picked out by
                // name in the loop.
                sqlstr = @"select t1.*,t3.stationID,t3.Name from HourCacheData t1
                         left join Sensor t3 on t1.SensorID = t3.ID
                         where pt > (select DATEADD(hh, -24, max(pt)) from HourCacheData)
                         and exists(select 0 from SensorType t4 where t4.Name = '液位' and t4.ID = t3.SensorTypeID)
                         and exists(select 0 from Station t5 where t5.ID = " + ToSqlLiteral(stationID) + @" and t5.ID = t3.StationID)
                         order by t3.StationID,t1.PT";//清水池液位
                DataTable dtLevels = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    backData.success = false;
                    backData.statusCode = "-1004";
                    backData.errMsg = errMsg;
                    return backData;
                }
                // clearWellIDList grows in step with clearWellLevel, so a sensor's index in the
                // list is also the index of its level entry.
                List<string> clearWellIDList = new List<string>();
                foreach (DataRow dt in dtLevels.Rows)
                {
                    var wellID = dt["sensorID"].ToString();
                    var wellName = dt["Name"].ToString();
                    // Only sensors whose name contains "清水池" are kept; other level sensors at the
                    // station are skipped.
                    if (!wellName.Contains("清水池"))
                        continue;
                    level l = new level();
                    if (clearWellIDList.Contains(wellID))
                        l = backData.data[0].clearWellLevel[clearWellIDList.IndexOf(wellID)];
                    else
                    {
                        l.sensorID = wellID;
                        l.sensorName = wellName;
                        backData.data[0].clearWellLevel.Add(l);
                        clearWellIDList.Add(wellID);
                    }
                    l.levels.Add(new HistoryItem()
                    {
                        time = dt["PT"].ToString(),
                        value = Math.Round(Convert.ToDouble(dt["PV"]), 2)
                    });
                }
                #endregion
                #region 出厂水质
                // Returns live values of sensors whose DataKind name is one of the three listed.
                // The filter on t5.Name also drops sensors that have no DataKind, even though
                // DataKind is left-joined. The same '水厂' check and disable filters apply.
                sqlstr = @"select 
                             t2.StationID,t2.ID SensorID,t2.Name SensorName,t2.SensorTypeID,t2.Uplimit,t2.Lowlimit,ISNULL(t3.DecimalPoint,2) digit,
	                         dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,
	                         t3.Name SensorTypeName,t3.Unit,t1.Name StationName,t1.X,t1.Y,t4.LastValue,t4.LastTime,t5.Format
                         from Station t1 
                         join Sensor t2 on t2.stationID = t1.ID
                         join SensorType t3 on t3.ID = t2.sensorTypeID
                         join SensorRealTime t4 on t2.ID = t4.sensorID                   
                         left join DataKind t5 on t5.ID = t3.DataKindID
                         where 1=1
                         and t1.ID = " + ToSqlLiteral(stationID) + @"
                         and t5.Name in ('浊度','余氯','ph')
                         and exists(select 0 from StationType t6 where t6.Name = '水厂' and t1.StationTypeID = t6.ID)
                         " + where +
                         @" order by t1.ID,t2.ID";
                DataTable dtWater = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    backData.success = false;
                    backData.statusCode = "-1005";
                    backData.errMsg = errMsg;
                    return backData;
                }
                foreach (DataRow dr in dtWater.Rows)
                {
                    var s = ScadaHelper.GetSensorInfo(dr);
                    s.formatValue = GetFormatValue(s.lastValue, dr["Format"].ToString());
                    backData.data[0].waterQuality.Add(s);
                }
                #endregion
            }
            catch (Exception ex)
            {
                backData.success = false;
                backData.statusCode = "-1006";
                backData.errMsg = ex.Message;
                return backData;
            }
            backData.success = true;
            return backData;
        }

        public static object GetStationSensorData(string stationTypeID, bool hasDisable)
        {
            // Adds missing columns to SensorLimitValue, Station and Sensor before the main query,
            // which selects several of them. errMsg from these checks and ALTERs is replaced by
            // each following call, so none of them stops the method.
            ProductResults<SSensors> backData = new ProductResults<SSensors>();
            string errMsg = "";
            string sqlstr = "";
            bool hasTable = DataBaseHelper.ExistColumn("SensorLimitValue", "ShortName", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if(!hasTable)
            {
                sqlstr = "alter Table SensorLimitValue add ShortName [varchar](100) null";
                DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            hasTable = DataBaseHelper.ExistColumn("SensorLimitValue", "stationID", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!hasTable)
            {
                sqlstr = "alter Table SensorLimitValue add stationID [varchar](100) null";
                DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            hasTable = DataBaseHelper.ExistColumn("SensorLimitValue", "sensorTypeID", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!hasTable)
            {
                sqlstr = "alter Table SensorLimitValue add sensorTypeID [varchar](100) null";
                DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            hasTable = DataBaseHelper.ExistColumn("Station", "SiteImg", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!hasTable)
            {
                sqlstr = "alter Table Station add SiteImg [varchar](100) null";
                DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            // ConName is never added. It is only selected, and only copied to sensors, when it
            // already exists.
            bool hasColumn = DataBaseHelper.ExistColumn("Sensor", "ConName", ConnectionStringManager.SCADAConnectionString, out errMsg);
            bool hasColumn2 = DataBaseHelper.ExistColumn("Sensor", "alarmState", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if(!hasColumn2)
            {
                sqlstr = "alter Table Sensor add alarmState varchar(max) null";
                DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            hasTable = DataBaseHelper.ExistColumn("Station", "AliasName", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if(!hasTable)
            {
                sqlstr = "alter Table Station add AliasName varchar(200) null";
                DataBaseHelper.ExecuteScalar(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            try
            {
                // Left joins return every station, filtered by type when stationTypeID is given,
                // with one row per sensor. A station with no sensors yields one row whose sensor
                // columns are NULL. hasDisable true removes disabled sensors and stations.
                // Ordering by StationID keeps each station's rows together, which the grouping
                // loop relies on.
                sqlstr = @"select 
                                    t2.ID stationID,t2.Name StationName,t2.SiteImg,t2.X,t2.Y,t2.Address,t2.AliasName,t2.stationNo,t1.是否停用,t1.alarmState alarmSt,t1.ID,t1.Name,
                                    t1.ShortName,t2.stationTypeID," + (hasColumn ? "t1.ConName," : "") + @"
                                    t1.Uplimit,t1.Lowlimit,t1.delay,t1.mutation,t1.sensorTypeID,t1.TipVisible,t3.Name sensorTypeName
                                from Station t2
                                left join (select * from Sensor where 1=1 "+ (hasDisable ? " and (是否停用 = 0 or 是否停用 is NULL)" : "") + @") t1 on t1.stationID = t2.ID
                                left join SensorType t3 on t1.sensorTypeID = t3.ID
                                where 1=1 
                                " + (string.IsNullOrEmpty(stationTypeID) ? "" : " and t2.stationTypeID = " + ToSqlLiteral(stationTypeID) + " ") + @"
                                " + (hasDisable ? " and (t2.是否停用 = 0 or t2.是否停用 is NULL) " : "") + @"
                                order by StationID";
                DataTable dtDev = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    backData.success = false;
                    backData.statusCode = "-1001";
                    backData.errMsg = errMsg;
                    return backData;
                }
                // Stays an empty table when SensorLimitValue does not exist, so the limit lookup
                // below is skipped.
                DataTable dtSensorLimit = new DataTable();

                bool hasTable3 = DataBaseHelper.ExistTable("SensorLimitValue", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (hasTable3)
                {
                    dtSensorLimit = DataBaseHelper.ExecuteDataTable("select * from SensorLimitValue", ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        backData.success = false;
                        backData.statusCode = "-1002";
                        backData.errMsg = errMsg;
                        return backData;
                    }
                }

                // deviceID holds the station currently being filled. A new SSensors is started
                // whenever the row's station ID differs from it.
                string deviceID = "";
                for (int i = 0; i < dtDev.Rows.Count; i++)
                {
                    string devName = dtDev.Rows[i]["StationName"].ToString().Trim();
                    string devID = dtDev.Rows[i]["stationID"].ToString().Trim();
                    string devSiteImg = dtDev.Rows[i]["SiteImg"].ToString().Trim();
                    string sensorID = dtDev.Rows[i]["ID"].ToString().Trim();
                    SensorInfo sensor = new SensorInfo();
                    // alarmState becomes "否" only for a stored "0"; any other value, including
                    // NULL or empty, becomes "是".
                    sensor = new SensorInfo()
                    {
                        sensorID = dtDev.Rows[i]["ID"].ToString().Trim(),
                        sensorName = dtDev.Rows[i]["Name"].ToString().Trim(),
                        sensorTypeName = dtDev.Rows[i]["sensorTypeName"].ToString().Trim(),
                        uplimit = dtDev.Rows[i]["uplimit"].ToString().Trim(),
                        lowlimit = dtDev.Rows[i]["lowlimit"].ToString().Trim(),
                        delay = dtDev.Rows[i]["delay"].ToString().Trim(),
                        mutation = dtDev.Rows[i]["mutation"].ToString().Trim(),
                        disable = DBTool.ToInt(dtDev.Rows[i]["是否停用"]),
                        alarmState = (dtDev.Rows[i]["alarmSt"].ToString().Trim() == "0" ? "否" : "是"),
                        shortSensorName = dtDev.Rows[i]["ShortName"].ToString().Trim(),
                        stationID = dtDev.Rows[i]["stationID"].ToString().Trim(),
                        sensorTypeID = dtDev.Rows[i]["sensorTypeID"].ToString().Trim(),
                    };
                    if (hasColumn)
                    {
                        sensor.conName = dtDev.Rows[i]["conName"].ToString().Trim();
                    }
                    if (dtSensorLimit.Rows.Count > 0)
                    {
                        // Each limit row of this sensor also copies the sensor's disable, alarm,
                        // short-name, station and type fields.
                        DataRow[] drlimits = dtSensorLimit.Select("SensorID = '" + sensor.sensorID + "'");
                        foreach (DataRow drlimit in drlimits)
                        {
                            sensor.limits.Add(new SensorLimitValues()
                            {
                                ID = Convert.ToInt32(drlimit["ID"]),
                                sensorID = drlimit["SensorID"].ToString(),
                                startDate = drlimit["StartDate"].ToString(),
                                endDate = drlimit["EndDate"].ToString(),
                                startTime = drlimit["StartTime"].ToString(),
                                endTime = drlimit["EndTime"].ToString(),
                                uplimit = drlimit["Uplimit"].ToString(),
                                lowlimit = drlimit["Lowlimit"].ToString(),
                                disable = sensor.disable,
                                alarmState = sensor.alarmState,
                                shortSensorName = sensor.shortSensorName,
                                stationID = sensor.stationID,
                                sensorTypeID = sensor.sensorTypeID,
                            });
                        }
                    }

                    if (deviceID != devID)
                    {
                        deviceID = devID;
                        SSensors dev = new SSensors()
                        {
                            name = devName,
                            id = devID,
                            siteImg = devSiteImg,
                            x = dtDev.Rows[i]["x"].ToString().Trim(),
                            y = dtDev.Rows[i]["y"].ToString().Trim(),
                            stationNo = dtDev.Rows[i]["stationNo"].ToString().Trim(),
                            address = dtDev.Rows[i]["address"].ToString().Trim(),
                            stationTypeID = dtDev.Rows[i]["stationTypeID"].ToString().Trim(),
                            aliasName = dtDev.Rows[i]["AliasName"].ToString().Trim(),
                        };
                        // A station row without a sensor (empty ID) does not get the placeholder
                        // sensor built above.
                        if (!string.IsNullOrEmpty(sensorID))
                        {
                            dev.sensors = new List<SensorInfo>() { sensor };
                        }
                        backData.data.Add(dev);
                    }
                    else
                    {
                        // Rows after the first for a station add their sensor to the last station
                        // added, which is correct only because the rows are sorted by station.
                        backData.data[backData.data.Count - 1].sensors.Add(sensor);
                    }
                }
            }
            catch (Exception ex)
            {
                backData.success = false;
                backData.statusCode = "-1003";
                backData.errMsg = ex.Message;
                return backData;
            }
            backData.success = true;
            return backData;
        }

        /// <summary>
        /// 转为SQL字符串常量
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            // Doubles each single quote and wraps the text in quotes, so a'b becomes 'a''b'. A
            // null value gives ''.
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }
    }
}
