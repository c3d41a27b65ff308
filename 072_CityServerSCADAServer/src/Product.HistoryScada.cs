/*
 * Builds and runs SQL Server queries for SCADA stations, sensors and history, and packs the rows
 * into result objects. GetScadaMonitorData first selects active stations, with optional paging. It
 * then reuses that station query as a subquery to fetch their active sensors, grouped by sensor
 * type under each station. The report and history methods call it with paging off and then attach
 * a history list to each sensor. History comes from daily tables named HIS plus a yyyyMMdd date,
 * or from hourcachedata and daycachedata, chosen by span length through GetTimeScale or
 * GetTimeScaleWeb5. The public methods other than OptimizeInSql and IgnoreTags catch exceptions
 * and report them through status codes or messages.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.SCADAServer
{
    public static partial class Product
    {
        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b. A null stays null, and string concatenation then renders it as nothing.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 优化的监测数据查询
        /// </summary>
        /// <param name="stationIDList">监测站ID集合</param>
        /// <param name="sensorTypes"></param>
        /// <returns></returns>
        public static DataTable OptimizeInSql(List<string> stationIDList, string sensorTypes, string sensorIdsFilter1)
        {
            // Returns null before any SQL is built, because an INSERT with an empty VALUES list
            // would not parse.
            if (stationIDList == null || stationIDList.Count == 0)
            {
                return null;
            }
            // The temporary table lives only in this connection's session, so its create, insert,
            // select and drop go out below as one batch on one connection.
            var sqlStr1 =
                @"CREATE TABLE #tempTable (
                            value varchar(50)
                          );";
            var sqlStr2 =
                @"INSERT INTO #tempTable (value)
                         VALUES";
            List<string> strValue = new List<string>();
            foreach (var item in stationIDList)
            {
                // Each ID becomes one row tuple, so IDs A and B give VALUES ('A'),('B'); after the
                // join below, only these stations remain.
                strValue.Add("('" + EscapeSqlLiteral(item) + "')");
            }
            sqlStr2 += string.Join(",", strValue) + ";";
            // sensorTypes is a comma list turned into an IN list, e.g. Flow,Pressure becomes in
            // ('Flow','Pressure'). sensorIdsFilter1 is appended as given, so it must be empty or
            // begin with its own and-clause.
            var sqlStrOn =
                @"select 
	                                t1.ID StationID,t3.ID SensorID,t3.Name SensorName,t3.ShortName SensorShortName,t3.SensorTypeID,t3.Uplimit,t3.Lowlimit,t3.mutation,t4.FirstValue,ISNULL(t2.DecimalPoint,2) digit,
	                                dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,
	                                t2.Name SensorTypeName,t2.Unit,t4.LastValue,t4.LastTime,t5.Format
                                from Station t1                         
                                left join Sensor t3 on t3.stationID = t1.ID
                                left join SensorType t2 on t2.ID = t3.sensorTypeID 
                                left join SensorRealTime t4 on t3.ID = t4.sensorID
                                left join DataKind t5 on t5.ID = t2.DataKindID
                                JOIN #tempTable tt ON t1.ID = tt.value
                                where t3.是否停用 = 0 
                                " + (!string.IsNullOrEmpty(sensorTypes) ? (" and t2.name in ('" + EscapeSqlLiteral(sensorTypes).Replace(",", "','") + "') ") : "") + @"
                                " + sensorIdsFilter1;
            // Orders rows station by station in station order, then by sensor order within each
            // station.
            sqlStrOn += @" order by t1.[order],t3.[Order]";
            var sqlStr2End = "drop table #tempTable;";
            var ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                // CREATE, INSERT and DROP yield no result sets, so the select is the only table
                // Fill adds to the DataSet.
                SqlDataAdapter da = new SqlDataAdapter(sqlStr1 + sqlStr2 + sqlStrOn + sqlStr2End, conn);
                da.Fill(ds);
            }
            // Returns null when the batch produced no table.
            if (ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
            return null;
        }

        /// <summary>
        ///  获取监测数据
        /// </summary>
        ///  <param name="area">区域</param>
        ///  <param name="stationName">监测站点名称</param>
        ///  <param name="sensorTypes">监测站指标名称</param>
        ///  <param name="stationTypes">监测站类型名称</param>
        ///  <param name="pageSize">每页大小</param>'
        /// <param name="pageIndex">页码</param>
        /// <returns></returns>
        public static Results<ScadaMonitorItem> GetScadaMonitorData(string area, string stationName, string sensorTypes, string stationTypes, int pageSize, string hideMaxMinAver,int pageIndex = 1)
        {
            // statusCode and msg are what a successful return reports. Each DataBaseHelper call
            // below reassigns msg, so its last value is what reaches errMsg.
            var statusCode = "0000";
            var msg = "";
            var stationIDList = new List<string>();
            var linkSensorIdFilter = "";
            var linkSensorIdFilter1 = "";
            var stationSqlStr = "";

            var results = new Results<ScadaMonitorItem>();
            try
            {
                // When ScadaHelper reports a group table, only sensors in
                // ScadaHelper.linkSensorIds count. An empty list returns at once with the success
                // code and no stations.
                if (ScadaHelper.existsGroupTable)
                {
                    if (ScadaHelper.linkSensorIds.Count > 0)
                    {
                        // The station filter keeps a station if any of its active sensors is
                        // linked. The second filter, used in the sensor query, keeps only the
                        // linked sensors themselves.
                        linkSensorIdFilter = " and exists(select * from Sensor t4 where t4.是否停用 = 0 and t4.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + "') and t4.stationID = t1.ID)";
                        linkSensorIdFilter1 = " and t3.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + "')";
                    }
                    else
                    {
                        results.say.statusCode = statusCode;
                        results.say.errMsg = msg;
                        return results;
                    }
                }
                //条件分页查询符合条件的监测站信息
                var stationNameFilter = "";
                // A comma in stationName means exact names, e.g. A,B becomes in ('A','B'). Without
                // a comma it is a substring match with like.
                if (!string.IsNullOrEmpty(stationName))
                {
                    if (stationName.Contains(","))
                    {
                        stationNameFilter = " and t1.name in ('" + EscapeSqlLiteral(stationName).Replace(",", "','") + "')";
                    }
                    else
                    {
                        stationNameFilter = " and t1.name like '%" + EscapeSqlLiteral(stationName) + "%' ";
                    }
                }
                var sqlStr = "";
                // Adds AliasName, Lon and Lat to Station when they are missing, because the
                // station query below selects all three and would fail without them.
                bool existAliasName = DataBaseHelper.ExistColumn("Station", "AliasName", ConnectionStringManager.SCADAConnectionString, out msg);
                if (!existAliasName)
                {
                    sqlStr = "alter table Station add AliasName varchar(200)";
                    DataBaseHelper.ExecuteScalar(sqlStr, ConnectionStringManager.SCADAConnectionString, out msg);
                }
                var existLon = DataBaseHelper.ExistColumn("Station", "Lon", ConnectionStringManager.SCADAConnectionString, out msg);
                if (!existLon)
                {
                    sqlStr = "alter table Station add Lon float null";
                    DataBaseHelper.ExecuteScalar(sqlStr, ConnectionStringManager.SCADAConnectionString, out msg);
                }
                var existLat = DataBaseHelper.ExistColumn("Station", "Lat", ConnectionStringManager.SCADAConnectionString, out msg);
                if (!existLat)
                {
                    sqlStr = "alter table Station add Lat float null";
                    DataBaseHelper.ExecuteScalar(sqlStr, ConnectionStringManager.SCADAConnectionString, out msg);
                }

                // Numbers active stations with row_number ordered by ID inside a derived table, so
                // paging can filter on num. No ORDER BY goes into this string because it is later
                // embedded as a subquery, where SQL Server rejects ORDER BY without TOP.
                stationSqlStr = @"select t.ID stationID,t.stationName,aliasName,X,Y,Z,num,stationTypeID,t.DivisionID,[Order],区域,stationTypeName,stationNo,[Address],t.Lon,t.Lat 
                               from (
		                                select 
                                            row_number()over(order by t1.ID) num,t1.ID,t1.Name stationName,t1.AliasName aliasName, t1.X,t1.Y,t1.Z,t2.name 区域,
                                            t1.DivisionID,t1.stationTypeID,t1.[Order],t3.Name stationTypeName,t1.stationNo,[Address],t1.Lon,t1.Lat 
		                                from Station t1
                                        left join StationDivision t2 on t1.DivisionID = t2.ID
                                        left join StationType t3 on t3.ID = t1.stationTypeID
		                                where t1.是否停用 = 0                        
                                        " + (!string.IsNullOrEmpty(area) ? (" and t2.name like '%" + EscapeSqlLiteral(area) + "%' ") : "") + @"
                                        " + stationNameFilter + @"
                                        " + (!string.IsNullOrEmpty(stationTypes) ? ( " and t3.name in ('" + EscapeSqlLiteral(stationTypes).Replace(",", "','") + "') ") : "") + @"
                                        " + linkSensorIdFilter + @"
	                               )t";
                // Paging applies only when both pageSize and pageIndex are positive; the report
                // methods pass 0 to get every station. totalRcdNum is counted before the num
                // filter is added, so it is the unpaged total.
                if (pageSize > 0 && pageIndex > 0)
                {

                    results.totalRcdNum = DataBaseHelper.GetRecordCount(stationSqlStr, ConnectionStringManager.SCADAConnectionString, out msg);
                    // Example: pageSize 20 and pageIndex 3 give startRow 41 and endRow 61, keeping
                    // num 41 through 60. Page membership follows ID order, while the final order
                    // by sorts each page by [Order].
                    var startRow = pageSize * (pageIndex - 1) + 1;
                    var endRow = pageSize * pageIndex + 1;
                    stationSqlStr += $@" where t.num >= {startRow} and t.num < {endRow} ";

                }
                // Any message from this query returns -1001 before any station is added.
                var stationInfo = DataBaseHelper.ExecuteDataTable(stationSqlStr + " order by t.[Order],t.ID", ConnectionStringManager.SCADAConnectionString, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    results.say.statusCode = "-1001";
                    results.say.errMsg = msg;
                    return results;
                }
                foreach (DataRow row in stationInfo.Rows)
                {
                    var stationID = QuickConvert.ToStringSafe(row["StationID"], "");
                    ScadaMonitorItem stationItem = new ScadaMonitorItem();
                    // stationIDList keeps each station once in getMe and later decides whether the
                    // sensor query runs at all.
                    if (!stationIDList.Contains(stationID))
                    {
                        stationItem = ScadaHelper.GetStationItem(row);
                        results.getMe.Add(stationItem);
                        stationIDList.Add(stationID);
                    }
                }
            }
            catch (Exception ex)
            {
                results.say.statusCode = "-1002";
                results.say.errMsg = ex.Message;
                return results;
            }

            // When no station matched, returns success with an empty list instead of running the
            // sensor query.
            if (stationIDList.Count == 0)
            {
                results.say.statusCode = statusCode;
                results.say.errMsg = msg;
                return results;
            }
            try
            {
                // Embeds stationSqlStr, page filter included, inside exists, so sensors are read
                // only for the stations just loaded. flag comes from the database function
                // func_checkValue, applied to the last value rounded to the type's DecimalPoint
                // (default 2).
                string sqlstr = @"select 
                                 t1.ID StationID,t3.ID SensorID,t3.Name SensorName,t3.ShortName SensorShortName,t3.SensorTypeID,t3.Uplimit,t3.Lowlimit,t3.mutation,t4.FirstValue,ISNULL(t2.DecimalPoint,2) digit,
                                 dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag,
                                 t2.Name SensorTypeName,t2.Unit,t4.LastValue,t4.LastTime,t5.Format
                                from Station t1                         
                                left join Sensor t3 on t3.stationID = t1.ID
                                left join SensorType t2 on t2.ID = t3.sensorTypeID 
                                left join SensorRealTime t4 on t3.ID = t4.sensorID
                                left join DataKind t5 on t5.ID = t2.DataKindID
                                where t3.是否停用 = 0 
                                and exists(
	                                select 0 from("+ stationSqlStr + @")t6 where t1.ID = t6.stationID
                                )
                                " + (!string.IsNullOrEmpty(sensorTypes) ? (" and t2.name in ('" + EscapeSqlLiteral(sensorTypes).Replace(",", "','") + "') ") : "") + @"
                                " + linkSensorIdFilter1;
                sqlstr += @" order by t1.[order],t3.[Order]";
                // -1004 marks a failure of this sensor query, apart from -1001 for the station
                // query and -1002 or -1005 for exceptions.
                var sensorInfo = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    results.say.statusCode = "-1004";
                    results.say.errMsg = msg;
                    return results;
                }
                List<string> stations = new List<string>();
                List<ScadaMonitorItem> getMeSort = new List<ScadaMonitorItem>();
                // scadaIgnoreTags is split on commas; when it is empty, ignores is null and no
                // sensor name is ignored.
                string[] ignores = !string.IsNullOrEmpty(scadaIgnoreTags) ? scadaIgnoreTags.Split(',') : null;
                foreach (DataRow row in sensorInfo.Rows)
                {
                    var stationID = QuickConvert.ToStringSafe(row["StationID"], "");
                    // Each sensor row is attached to the station item built from the first query;
                    // the exists clause limits rows to those stations.
                    ScadaMonitorItem scadaData = results.getMe.Find(g => { return g.stationID == stationID; });
                    var sensorItem = ScadaHelper.GetSensorInfo(row);
                    var sensorTypeName = QuickConvert.ToStringSafe(row["sensorTypeName"], "");
                    // Ignore tags apply unless hideMaxMinAver is exactly "0"; the report methods
                    // pass "0" and so keep every sensor.
                    if ("0" != hideMaxMinAver)
                    {
                        if (IgnoreTags(sensorItem.sensorName, ignores))
                        {
                            continue;
                        }
                    }
                    // Sensors are grouped by type name within their station in query order, e.g.
                    // two Pressure sensors share one list under the key Pressure.
                    if (scadaData.sensorItems.ContainsKey(sensorTypeName))
                        scadaData.sensorItems[sensorTypeName].Add(sensorItem);
                    else
                        scadaData.sensorItems.Add(sensorTypeName, new List<SensorInfo> { sensorItem });
                    // getMeSort records stations in the order their first sensor row appears,
                    // which follows t1.[order] from the sensor query.
                    if (!stations.Contains(stationID))
                    {
                        getMeSort.Add(scadaData);
                        stations.Add(stationID);
                    }
                }
                //后处理
                foreach (ScadaMonitorItem item in results.getMe)
                {
                    if (!stations.Contains(item.stationID))
                    {
                        getMeSort.Add(item);
                        stations.Add(item.stationID);
                    }
                }
                results.getMe = getMeSort;
                // With paging, the unpaged count from GetRecordCount is kept; without paging, the
                // total is the number of stations returned.
                results.totalRcdNum = (pageSize > 0 && pageIndex > 0) ? results.totalRcdNum : results.getMe.Count;
            }
            catch (Exception ex)
            {
                results.say.statusCode = "-1005";
                results.say.errMsg = ex.Message;
                return results;
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = msg;
            return results;
        }

        public static bool IgnoreTags(string sensorName, string[] ignores)
        {
            // Returns true when sensorName contains any entry as a substring; a null or empty
            // ignores array and a blank name give false. An empty entry, such as a trailing comma
            // in the tag list produces, matches every non-blank name.
            if (null != ignores && ignores.Length > 0)
            {
                if (!string.IsNullOrWhiteSpace(sensorName))
                {
                    foreach (var item in ignores)
                    {
                        if (sensorName.Contains(item))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取历史数据
        /// </summary>
        /// <param name="sensorID"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static HistoryScadaData GetHistoryScada(string sensorID, string startTime, string endTime, int flag)
        {
            var msg = "";
            var result = new HistoryScadaData();
            List<HistoryScadaItem> historyItemList = new List<HistoryScadaItem>();
            // The result holds the same list that is filled below, so rows added before a failure
            // stay in it.
            result.historyItemList = historyItemList;
            result.message = msg;

            var sqlstr = string.Empty;
            try
            {
                // flag 1 reads raw rows from every daily HIS table in the date range; other flags
                // pick one source from the span length.
                if (flag == 1)
                {
                    var hisTables = new List<string>();
                    // Steps by whole days and compares dates only, so a range ending in the
                    // morning still includes that day's table. Names that ScadaHelper.ExistTable
                    // does not find are skipped, e.g. a three-day span checks three table names.
                    for (DateTime startDate = DateTime.Parse(startTime); startDate.Date <= DateTime.Parse(endTime).Date; startDate = startDate.AddDays(1))
                    {
                        var hisTableName = "HIS" + startDate.ToString("yyyyMMdd");
                        if (ScadaHelper.ExistTable(hisTableName))
                        {
                            hisTables.Add($"select PV,PT from {hisTableName} where sensorID='{EscapeSqlLiteral(sensorID)}'");
                        }
                    }
                    // No existing day table means no data, reported as success with an empty list.
                    if (hisTables.Count == 0)
                    {
                        result.success = true;
                        return result;
                    }
                    // union, unlike union all, drops duplicate PV and PT pairs across days; the
                    // single order by then sorts the combined rows by time.
                    sqlstr = string.Join(" union ", hisTables) + " order by PT";
                }
                else
                {
                    // Spans under one whole day read only the HIS table of the start date. Spans
                    // up to 7 days use hourcachedata, and longer spans use daycachedata; both are
                    // bounded by the given times.
                    var timeScale = GetTimeScale(startTime, endTime);
                    switch (timeScale)
                    {
                        case "day":
                            result.minPeriod = "mm";
                            // Month and day are zero-padded by hand, e.g. month 3 becomes 03 and
                            // day 12 stays 12, to match the yyyyMMdd table names.
                            sqlstr = string.Format("select * from [HIS{0}{1}{2}] where sensorID = '{3}' order by PT", DateTime.Parse(startTime).Year, (DateTime.Parse(startTime).Month >= 10 ? DateTime.Parse(startTime).Month.ToString() : "0" + DateTime.Parse(startTime).Month), (DateTime.Parse(startTime).Day < 10 ? "0" + DateTime.Parse(startTime).Day : DateTime.Parse(startTime).Day.ToString()), EscapeSqlLiteral(sensorID));
                            break;
                        case "week":
                            result.minPeriod = "hh";
                            sqlstr = string.Format("select * from hourcachedata where sensorID = '{0}' and PT>='{1}' and PT<='{2}' order by PT", EscapeSqlLiteral(sensorID), EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime));
                            break;
                        case "month":
                        case "year":
                            result.minPeriod = "DD";
                            sqlstr = string.Format("select * from daycachedata where sensorID = '{0}' and PT>='{1}' and PT<='{2}' order by PT", EscapeSqlLiteral(sensorID), EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime));
                            break;
                    }
                }

                // Only PV and PT are read from each row, so the select * queries just need those
                // two columns.
                var ds = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.message = msg;
                    result.success = false;
                    return result;
                }
                foreach (DataRow row in ds.Rows)
                {
                    var historyItem = new HistoryScadaItem();
                    historyItem.value = DBTool.ToDouble(row["PV"]);
                    historyItem.valueTime = DBTool.ToString(row["PT"]);
                    historyItemList.Add(historyItem);
                }

            }
            catch (Exception ex)
            {
                result.message = ex.Message;
                result.success = false;
                return result;
            }
            result.success = true;
            return result;
        }

        public static HistoryScadaData GetHistoryScadaByDateType(string sensorID, string startTime, string endTime)
        {
            var msg = "";
            // Same flow as GetHistoryScada without the flag, except that the day scale reads
            // hourcachedata.
            var result = new HistoryScadaData();
            List<HistoryScadaItem> historyItemList = new List<HistoryScadaItem>();
            result.historyItemList = historyItemList;
            result.message = msg;

            var sqlstr = string.Empty;
            try
            {
                // Only the day and month scales from GetTimeScale have a case here.
                var timeScale = GetTimeScale(startTime, endTime);
                switch (timeScale)
                {
                    case "day":
                        result.minPeriod = "mm";
                        sqlstr = string.Format("select * from hourcachedata where sensorID = '{0}' and PT>='{1}' and PT<='{2}' order by PT", EscapeSqlLiteral(sensorID), EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime));
                        break;
                    case "month":
                        result.minPeriod = "DD";
                        sqlstr = string.Format("select * from daycachedata where sensorID = '{0}' and PT>='{1}' and PT<='{2}' order by PT", EscapeSqlLiteral(sensorID), EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime));
                        break;

                }


                var ds = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.message = msg;
                    result.success = false;
                    return result;
                }
                foreach (DataRow row in ds.Rows)
                {
                    var historyItem = new HistoryScadaItem();
                    historyItem.value = DBTool.ToDouble(row["PV"]);
                    historyItem.valueTime = DBTool.ToString(row["PT"]);
                    historyItemList.Add(historyItem);
                }

            }
            catch (Exception ex)
            {
                result.message = ex.Message;
                result.success = false;
                return result;
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// Loads cached history for all sensors in the time range at once and tags each item with
        /// its SensorID, so callers can split it per sensor. Spans up to 7 days read hourcachedata,
        /// and longer ones read daycachedata. On failure, msg holds the message and the list built
        /// so far is returned.
        /// </summary>
        public static List<HistoryScadaItem> GetHistoryScadaByDateType(string startTime, string endTime, out string msg)
        {
            msg = "";
            var historyItemList = new List<HistoryScadaItem>();


            var sqlstr = string.Empty;
            try
            {
                var timeScale = GetTimeScale(startTime, endTime);
                switch (timeScale)
                {
                    case "day":
                    case "week":
                        sqlstr = string.Format("select * from hourcachedata where PT>='{0}' and PT<='{1}' order by PT", EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime));
                        break;
                    case "month":
                    case "year":
                        sqlstr = string.Format("select * from daycachedata where PT>='{0}' and PT<='{1}' order by PT", EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime));
                        break;

                }


                var ds = DataBaseHelper.ExecuteDataTable(sqlstr, ConnectionStringManager.SCADAConnectionString, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    return historyItemList;
                }
                foreach (DataRow row in ds.Rows)
                {
                    var historyItem = new HistoryScadaItem();
                    historyItem.sensorID = DBTool.ToString(row["SensorID"]);
                    historyItem.value = DBTool.ToDouble(row["PV"]);
                    historyItem.valueTime = DBTool.ToString(row["PT"]);
                    historyItemList.Add(historyItem);
                }

            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return historyItemList;
            }
            return historyItemList;
        }
        /// <summary>
        /// Fills one sensor type's sensors with history from a single bulk query rather than one
        /// query per sensor. Stations come from GetScadaMonitorData with paging and ignore tags
        /// off.
        /// </summary>
        public static Results<ScadaMonitorItem> GetReportDataByDateType(string area, string stationTypeName, string stationName, string sensorTypeName, string startTime, string endTime, int flag)
        {
            var result = new Results<ScadaMonitorItem>();
            var msg = "";
            try
            {
                #region 获取站点、指标信息
                result = GetScadaMonitorData(area, stationName, sensorTypeName, stationTypeName, 0, "0", 0);
                // An empty station list is reported as -1003, replacing whatever status
                // GetScadaMonitorData set.
                if (result.getMe.Count == 0)
                {
                    result.say.statusCode = "-1003";
                    result.say.errMsg = "查询出错";
                    return result;
                }
                #endregion

                #region 获取历史数据
                var historyItems = GetHistoryScadaByDateType(startTime, endTime, out msg);
                // No history rows in the range also ends with -1003. It carries the query message,
                // which is empty when the query simply found nothing.
                if (historyItems.Count == 0)
                {
                    result.say.statusCode = "-1003";
                    result.say.errMsg = msg;
                    return result;
                }
                #endregion
                foreach (ScadaMonitorItem scadaMonitorItem in result.getMe)
                {
                    // sensorTypeName is used as a single dictionary key here, so a comma list
                    // matches no group.
                    if (scadaMonitorItem.sensorItems.ContainsKey(sensorTypeName))
                    {
                        foreach (SensorInfo sensorInfo in scadaMonitorItem.sensorItems[sensorTypeName])
                        {
                            // && binds tighter than ||. So history goes to sensors with a blank
                            // lastValue when flag is not 1, and to sensors with a lastValue when
                            // flag is 1; the others get an empty list.
                            if (string.IsNullOrWhiteSpace(sensorInfo.lastValue) && flag != 1 || (flag == 1 && !string.IsNullOrWhiteSpace(sensorInfo.lastValue)))
                            {


                                // The scale depends only on the two times, so it is the same one
                                // that chose the cache table in GetHistoryScadaByDateType.
                                var timeScale = GetTimeScale(startTime, endTime);

                                switch (timeScale)
                                {
                                    case "day":
                                    case "week":
                                    case "month":
                                        //直接赋值历史数据
                                        sensorInfo.historyItemList = historyItems.FindAll(historyItem => historyItem.sensorID == sensorInfo.sensorID);
                                        // For spans up to 31 days, the bulk rows are just filtered
                                        // to this sensor.
                                        break;

                                    case "year":
                                        {
                                            // The year case needs startTime in yyyy-MM form; any
                                            // other form throws and ends in -1005.
                                            var dateTime = DateTime.ParseExact(startTime, "yyyy-MM", System.Globalization.CultureInfo.CurrentCulture);

                                            var year = dateTime.Year;
                                            var nowTime = DateTime.Now;
                                            var nowYear = nowTime.Year;
                                            var nowMonth = nowTime.Month;
                                            // Months run from January to the current month in the
                                            // current year, or to December for any other year;
                                            // e.g. the current year while now is April yields four
                                            // items.
                                            var endMonth = nowYear == year ? nowMonth : 12;
                                            var monthItems = new List<HistoryScadaItem>();
                                            for (int i = 1; i <= endMonth; i++)
                                            {
                                                var startMonthDateTime = new DateTime(year, i, 1);
                                                var endMonthDateTime = startMonthDateTime.AddMonths(1).AddDays(-1);
                                                var startTime1 = startMonthDateTime.Date;
                                                // Each month spans its first day at 00:00:00 to its
                                                // last day at 23:59:59; for February of a non-leap
                                                // year, that is day 1 to day 28.
                                                var endTime1 = endMonthDateTime.Date.Add(new TimeSpan(23, 59, 59));
                                                // Each valueTime is parsed again for each month, and
                                                // one that DateTime.Parse rejects throws, ending in
                                                // -1005.
                                                var allOneMonthHistoryItem = historyItems.FindAll(historyItem => historyItem.sensorID == sensorInfo.sensorID && DateTime.Parse(historyItem.valueTime) >= startTime1 && DateTime.Parse(historyItem.valueTime) <= endTime1);
                                                var monthValue = 0d;
                                                foreach (HistoryScadaItem historyScadaItem in allOneMonthHistoryItem)
                                                {
                                                    // The month value is the sum of the matching rows; a
                                                    // month with no rows yields 0, still labelled with
                                                    // its yyyy-MM.
                                                    monthValue += historyScadaItem.value;
                                                }
                                                var oneMonthData = new HistoryScadaItem { sensorID = sensorInfo.sensorID, value = DBTool.ToDouble(monthValue), valueTime = DBTool.ToString(startTime1.ToString("yyyy-MM")) };
                                                monthItems.Add(oneMonthData);
                                            }
                                            sensorInfo.historyItemList = monthItems;

                                            break;
                                        }
                                }
                            }
                            else
                            {
                                sensorInfo.historyItemList = new List<HistoryScadaItem>();
                            }
                        }
                    }



                }

            }
            catch (Exception ex)
            {
                result.say.statusCode = "-1005";
                result.say.errMsg = ex.Message;
                return result;
            }
            return result;
        }

        /// <summary>
        /// 根据监测指标,获取指标的历史数据信息
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="stationTypes">站点类型,多个逗号分隔</param>
        /// <param name="stationName">监测站点名</param>
        /// <param name="sensorTypeName">指标类型名称,多个逗号分隔</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="flag">取值状态(0:历史,1:实时)</param>
        /// <returns></returns>
        public static Results<ScadaMonitorItem> GetHistoryDataBysensorType(string area, string stationTypeName, string stationName, string sensorTypeName, string startTime, string endTime, int flag)
        {
            var result = new Results<ScadaMonitorItem>();
            // A missing type name or time is rejected with -1001 before the database is touched.
            if (string.IsNullOrEmpty(sensorTypeName))
            {

                result.say.statusCode = "-1001";
                result.say.errMsg = "指标不能为空";
                return result;
            }
            if (string.IsNullOrEmpty(startTime) || string.IsNullOrEmpty(endTime))
            {

                result.say.statusCode = "-1001";
                result.say.errMsg = "请传入查询时间";
                return result;
            }
            try
            {
                #region 获取站点、指标信息
                // Paging and ignore tags are off, so every matching station and sensor is loaded;
                // an empty result becomes -1003.
                result = GetScadaMonitorData(area, stationName, sensorTypeName, stationTypeName, 0, "0", 0);
                if (result.getMe.Count == 0)
                {
                    result.say.statusCode = "-1003";
                    result.say.errMsg = "查询出错";
                    return result;
                }
                #endregion
                // sensorTypeName may list several types separated by commas; each is looked up as
                // its own group key.
                var sensorTypes = sensorTypeName.Split(',');
                #region 获取历史数据
                foreach (ScadaMonitorItem scadaMonitorItem in result.getMe)
                {
                    foreach (var sensorTypename in sensorTypes)
                    {
                        if (scadaMonitorItem.sensorItems.ContainsKey(sensorTypename))
                        {
                            foreach (SensorInfo sensorInfo in scadaMonitorItem.sensorItems[sensorTypename])
                            {
                                // Only sensors with a lastValue get history, with one
                                // GetHistoryScada query each. The first failure returns -1003, and
                                // sensors already filled keep their lists.
                                if (!string.IsNullOrWhiteSpace(sensorInfo.lastValue))
                                {
                                    var hitoryScadaData = GetHistoryScada(sensorInfo.sensorID, startTime, endTime, flag);
                                    if (!hitoryScadaData.success)
                                    {
                                        result.say.statusCode = "-1003";
                                        result.say.errMsg = hitoryScadaData.message;
                                        return result;
                                    }
                                    sensorInfo.historyItemList = hitoryScadaData.historyItemList;
                                }
                                else
                                {
                                    List<HistoryScadaItem> historyItems = new List<HistoryScadaItem>();
                                    sensorInfo.historyItemList = historyItems;
                                }
                            }

                        }

                    }

                }
                #endregion
            }
            catch (Exception ex)
            {
                result.say.statusCode = "-1005";
                result.say.errMsg = ex.Message;
                return result;
            }
            return result;
        }

        private static string GetTimeScale(string startTime, string endTime)
        {
            // Uses whole days of the span and drops the remainder: under 1 day gives day, 1 to 7
            // gives week, 8 to 31 gives month, more gives year. E.g. 7 days 20 hours has Days 7
            // and gives week. A time DateTime.Parse cannot read throws to the caller's catch.
            var span = DateTime.Parse(endTime) - DateTime.Parse(startTime);
            if (span.Days < 1)
                return "day";
            else if (span.Days <= 7)
                return "week";
            else if (span.Days <= 31)
                return "month";
            else
                return "year";
        }

        /// <summary>
        /// Reads one sensor's station name, sensor name, limits and decimal places. It then reads
        /// history at a resolution chosen by GetTimeScaleWeb5, and finally any time-bound limits
        /// from SensorLimitValue.
        /// </summary>
        public static HistoryScadaDataWeb5 GetHistoryScadaWeb5(string sensorID, string startTime, string endTime)
        {
            var result = new HistoryScadaDataWeb5();
            var historyItemList = new List<HistoryScadaItem>();
            result.historyItemList = historyItemList;
            result.message = "";

            var msg = "";
            var sqlstr = string.Empty;
            try
            {
                var sqlConnStr = ConnectionStringManager.SCADAConnectionString;
                using (SqlConnection oraCon = new SqlConnection(sqlConnStr))
                {
                    oraCon.Open();
                    var timeScale = GetTimeScaleWeb5(startTime, endTime);
                    // One command runs several statements in turn. Each reader is disposed before
                    // the next CommandText runs, because an open reader blocks further commands on
                    // the connection.
                    using (SqlCommand oraCmd = oraCon.CreateCommand())
                    {
                        oraCmd.CommandText = string.Format("select sta.Name stationName,sen.Name sensorName,sen.Uplimit,sen.Lowlimit from Sensor sen,Station sta where sen.stationID = sta.ID and sen.ID  = '{0}'", EscapeSqlLiteral(sensorID));

                        using (SqlDataReader dr1 = oraCmd.ExecuteReader())
                        {
                            // If several rows match, the last one read sets the fields; if none
                            // match, the fields keep their defaults.
                            while (dr1.Read())
                            {
                                result.uplimit = dr1["Uplimit"].ToString();
                                result.lowlimit = dr1["Lowlimit"].ToString();
                                result.stationName = dr1["stationName"].ToString();
                                result.sensorName = dr1["sensorName"].ToString();
                            }
                        }
                        //取小数点数
                        oraCmd.CommandText = "select ISNULL(t2.DecimalPoint,2) digit from Sensor t1,sensorType t2 where t1.ID = '" + EscapeSqlLiteral(sensorID) + "' and t1.sensorTypeID = t2.ID";
                        // ExecuteScalar gives null when no sensor matches, and Convert.ToInt32
                        // turns null into 0, so values would then round to whole numbers.
                        int digit = Convert.ToInt32(oraCmd.ExecuteScalar());

                        switch (timeScale)
                        {
                            // Spans up to 31 days read raw rows from each existing daily HIS table
                            // and combine them with union all, which keeps duplicates; e.g. a
                            // 3-day span gives up to three selects.
                            case "week":
                                result.minPeriod = "mm";
                                var StartDate = DateTime.Parse(startTime);
                                var EndDate = DateTime.Parse(endTime);
                                while (StartDate <= EndDate)
                                {
                                    var hisTableName = "HIS" + StartDate.Year.ToString() + StartDate.Month.ToString().PadLeft(2, '0') + StartDate.Day.ToString().PadLeft(2, '0');
                                    if (ScadaHelper.ExistTable(hisTableName))
                                    {
                                        if (string.IsNullOrEmpty(sqlstr))
                                            sqlstr = string.Format("select * from [{0}] where sensorID='{1}'", hisTableName, EscapeSqlLiteral(sensorID));
                                        else
                                            sqlstr += string.Format(" union all select * from [{0}] where sensorID='{1}'", hisTableName, EscapeSqlLiteral(sensorID));
                                    }
                                    StartDate = StartDate.AddDays(1);
                                }
                                // When no day table is found, sqlstr stays empty and no history
                                // query runs, leaving an empty list with success.
                                if (!string.IsNullOrEmpty(sqlstr))
                                {
                                    sqlstr += " order by PT asc";
                                }

                                break;
                            // Spans over 31 and up to 366 days use hourly cache rows; longer spans
                            // use daily cache rows.
                            case "month":
                                result.minPeriod = "hh";
                                sqlstr = string.Format("select * from hourcachedata where sensorID = '{0}' and PT>='{1}' and PT<='{2}' order by PT", EscapeSqlLiteral(sensorID), EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime));
                                break;
                            case "year":
                                result.minPeriod = "DD";
                                sqlstr = string.Format("select * from daycachedata t1 where sensorID = '{0}' and PT>='{1}' and PT<='{2}' order by PT", EscapeSqlLiteral(sensorID), EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime));
                                break;
                        }
                        if (!string.IsNullOrEmpty(sqlstr))
                        {
                            oraCmd.CommandText = sqlstr;
                            using (SqlDataReader dr2 = oraCmd.ExecuteReader())
                            {
                                while (dr2.Read())
                                {
                                    var historyItem = new HistoryScadaItem();
                                    // Values are rounded to the sensor type's decimal places, and
                                    // a PV that QuickConvert cannot convert falls back to 0; PT is
                                    // formatted with a 24-hour clock.
                                    historyItem.value = Math.Round(QuickConvert.ToDouble(dr2["PV"], 0.00d), digit);
                                    historyItem.valueTime = Convert.ToDateTime(dr2["PT"]).ToString("yyyy-MM-dd HH:mm:ss");
                                    historyItemList.Add(historyItem);
                                }
                            }
                        }
                    }
                }
                // Limit periods are added only when the SensorLimitValue table exists, sorted by
                // start date and then start time.
                var existTable = ScadaHelper.ExistTable("SensorLimitValue");
                if (existTable)
                {
                    var dt = DataBaseHelper.ExecuteDataTable("select * from SensorLimitValue where SensorID = '" + EscapeSqlLiteral(sensorID) + "' order by StartDate,StartTime", ConnectionStringManager.SCADAConnectionString, out msg);
                    foreach (DataRow row in dt.Rows)
                    {
                        result.limits.Add(new SensorLimit
                        {
                            startDate = row["StartDate"].ToString(),
                            startTime = row["StartTime"].ToString(),
                            endDate = row["EndDate"].ToString(),
                            endTime = row["EndTime"].ToString(),
                            uplimit = row["Uplimit"].ToString(),
                            lowlimit = row["Lowlimit"].ToString(),
                        });
                    }
                }
                result.success = true;

            }
            catch (Exception ex)
            {
                // An exception marks failure but keeps whatever rows and fields were already set.
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }


        private static string GetTimeScaleWeb5(string startTime, string endTime)
        {
            // Uses TotalDays with fractions: up to 31 days gives week, up to 366 gives month, more
            // gives year; e.g. 31.5 days gives month. These labels differ from GetTimeScale, where
            // week means at most 7 whole days.
            var span = DateTime.Parse(endTime) - DateTime.Parse(startTime);
            if (span.TotalDays <= 31)
                return "week";
            else if (span.TotalDays <= 366)
                return "month";
            else
                return "year";
        }
    }
}
