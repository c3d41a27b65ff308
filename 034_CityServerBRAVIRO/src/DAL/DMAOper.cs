/*
 * Reads water-meter customer records for district (DMA) screens and rebuilds hourly and daily
 * cache tables of sensor readings from per-day SCADA history tables named HIS plus a yyyyMMdd
 * date. GetUsersTree and GetUsersMount follow the same path: build a parameterised query, count
 * its rows, optionally wrap it in a paged query, then map each row into a UserData.
 * SyncMissingHisData works out a date range when none is given, runs a stored procedure, and
 * passes the range to SyncCacheData. SyncCacheData calls SyncHourCacheData and then
 * SyncDayCacheData for each day. The day step copies rows produced by the hour step, so for any
 * given day the hour step must run first.
 */
using CityServer.Lawer;
using CityServer.IntegratedServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace CityServer.BRAVIRO.DAL
{
    public class DMAOper

    {
        /// <summary>
        /// Connection strings are looked up by key once, when the class is first used. usercharge
        /// serves the customer queries and SCADA serves the history and cache tables.
        /// </summary>
        public static string DMA = ConnectionStringManager.GetConnString("dma");
        public static string SCADA = ConnectionStringManager.GetConnString("scada");
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");

        /// <summary>
        /// One customer and meter row. Text columns are kept as strings, whatever their database
        /// type, and the coordinates are converted to double. index is filled from the paging row
        /// number column r only when a paged query produced it.
        /// </summary>
        public class UserData
        {
            public string index;
            public string OID;
            public string UserNo;
            public string GISLinkKey;
            public string UserName;
            public string TelMan;
            public string TelPhone;
            public string TelPhone2;
            public string UserWMState;
            public string UserNature;
            public string UserNatureID;
            public string WMFactor;
            public string WMType;
            public string WMCaliber;
            public string WMAddr;
            public string WMBookNo;
            public string WMBookAddr;
            public string WMBarCode;
            public string WMSteelSealNumber;
            public string MeterReadingType;
            public string MeterReadingTypeID;
            public string MeterReadingCycle;
            public string InstallDateTime;
            public string OpenDateTime;
            public string CancleDateTime;
            public string BusinessOffice;            
            public double X;
            public double Y;
            public double Lon;
            public double Lat;
            public int isChecked;
        }

        /// <summary>
        /// 获取用水户树
        /// </summary>
        /// <param name="areaID">dma分区ID</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="pageSize">一页有几个</param>
        /// <returns>结果集</returns>
        public Results<UserData> GetUsersTree(string areaID, string pageIndex, string pageSize,string info)
        {
            string errMsg = "";
            Results<UserData> result = new Results<UserData>();
            try
            {
                List<SqlParameter> listParam = new List<SqlParameter>();
                listParam.Add(new SqlParameter("@areaID", areaID));
                
                // Starts from every meter, optionally filtered, and removes with EXCEPT the meters
                // linked to this area with LinkState 1. The result is the set of meters not yet
                // attached to the area.
                string sqlText0 = "select distinct * from WaterMeterInfo";
                if (!string.IsNullOrWhiteSpace(info))
                {
                    sqlText0 += " where (用户号 like @info or 用户名 like @info or 用户地址 like @info)";
                    // The search text is wrapped in % for a substring match, so info "12" matches
                    // user number "A123", a name or an address containing it. It stays a parameter
                    // and is not concatenated into the SQL.
                    listParam.Add(new SqlParameter("@info", "%"+info+"%"));
                }
                sqlText0 += @" except
                select distinct t1.* from WaterMeterInfo t1
                join [CIV_DMA2_AREA_WATERMETER] t2 on t1.OID =t2.LinkId
                where t2.[AreaId] = @areaID and t2.LinkState = 1";

                // The count runs on the unpaged SQL, so totalRcdNum is the size of the whole
                // result and not of one page. On error the method returns status -0001 with an
                // empty list.
                int recordCount = DataBaseHelper.GetRecordCount(sqlText0, DAL.DMAOper.usercharge, listParam.ToArray(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.errMsg = errMsg;
                    result.say.statusCode = "-0001";
                    return result;
                }
                // No matching rows returns a result with an empty list and totalRcdNum left at its
                // default.
                if (recordCount < 1)
                {
                    return result;
                }
                result.totalRcdNum = recordCount;

                DataTable dtAll;
                if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
                {
                    // The bounds are one-based row numbers. pageIndex 2 with pageSize 10 gives
                    // start 11 and end 21. Paging happens only when both values are non-blank;
                    // otherwise every row is returned.
                    int start = pageSize.ToInt() * (pageIndex.ToInt() - 1) + 1;
                    int end = pageSize.ToInt() * (pageIndex.ToInt()) + 1;   
                    // Rows are ordered by OID for paging. The wrapped query adds the row-number
                    // column r, which later fills index.
                    sqlText0 = DataBaseHelper.GetPagedQuerySql2(sqlText0, "OID", start,end,true);
                }
                // The same parameters are used again for the data query, so @areaID and @info bind
                // the same values as in the count.
                dtAll = DataBaseHelper.ExecuteDataTable(sqlText0, DAL.DMAOper.usercharge, listParam.ToArray(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.errMsg = errMsg;
                    result.say.statusCode = "-0002";
                    return result;
                }
                foreach (DataRow dr in dtAll.Rows)
                {
                    // Columns are read by their database names. A missing column throws inside the
                    // try and surfaces through the catch below.
                    UserData ud = new UserData()
                    {
                        index = dtAll.Columns.Contains("r") ? DBTool.ToString(dr["r"]) : "",
                        OID = DBTool.ToString(dr["OID"]),
                        UserNo = DBTool.ToString(dr["用户号"]),
                        GISLinkKey = DBTool.ToString(dr["sys_GISLinkKey"]),
                        UserName = DBTool.ToString(dr["用户名"]),
                        TelMan = DBTool.ToString(dr["联系人"]),
                        TelPhone = DBTool.ToString(dr["主要联系电话"]),
                        TelPhone2 = DBTool.ToString(dr["备用联系电话"]),
                        UserWMState = DBTool.ToString(dr["用户状态"]),
                        UserNature = DBTool.ToString(dr["用户类型"]),
                        UserNatureID = DBTool.ToString(dr["用户类型ID"]),
                        WMFactor = DBTool.ToString(dr["水表厂家"]),
                        WMType = DBTool.ToString(dr["水表类型"]),
                        WMCaliber = DBTool.ToString(dr["水表口径"]),
                        WMAddr = DBTool.ToString(dr["用户地址"]),
                        WMBookNo = DBTool.ToString(dr["水表号"]),
                        WMBookAddr = DBTool.ToString(dr["水表地址"]),
                        WMBarCode = DBTool.ToString(dr["水表条形码"]),
                        WMSteelSealNumber = DBTool.ToString(dr["水表钢印号"]),
                        MeterReadingType = DBTool.ToString(dr["抄表方式"]),
                        X = dr["X"].ToDouble(),
                        Y = dr["Y"].ToDouble(),
                        MeterReadingTypeID = DBTool.ToString(dr["抄表方式ID"]),
                        MeterReadingCycle = DBTool.ToString(dr["抄表周期"]),
                        InstallDateTime = DBTool.ToString(dr["装表日期"]),
                        OpenDateTime = DBTool.ToString(dr["通水日期"]),
                        CancleDateTime = DBTool.ToString(dr["停用日期"]),
                        BusinessOffice = DBTool.ToString(dr["所属营业所"]),
                        Lon = dr["Lon"].ToDouble(),
                        Lat = dr["Lat"].ToDouble()
                    };
                    result.getMe.Add(ud);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so callers get a plain Exception without the
                // original type or stack trace.
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// 获取当前分区的水表
        /// </summary>
        /// <param name="areaID">分区id</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="pageSize">记录个数条数</param>
        /// <returns>水表属性</returns>
        public Results<UserData> GetUsersMount(string areaID, string pageIndex, string pageSize, string info)
        {
            string errMsg = "";
            Results<UserData> result = new Results<UserData>();
            try
            {
                List<SqlParameter> listParam = new List<SqlParameter>();
                listParam.Add(new SqlParameter("@areaID", areaID));

                // Mirror of GetUsersTree, but it selects only the meters linked to the area with
                // LinkState 1.
                string sqlText0 = @"select t1.* from WaterMeterInfo t1
                 join [CIV_DMA2_AREA_WATERMETER] t2 on t1.OID =t2.LinkId
                 where t2.[AreaId]=@AreaId and t2.LinkState=1";
                if (!string.IsNullOrWhiteSpace(info))
                {
                    // The base query already has a WHERE clause, so the search filter is joined
                    // with AND.
                    sqlText0 += " and (用户号 like @info or 用户名 like @info or 用户地址 like @info)";
                    listParam.Add(new SqlParameter("@info", "%" + info + "%"));
                }

                // Count, empty check, paging and the status codes -0001 and -0002 behave as in
                // GetUsersTree.
                int recordCount = DataBaseHelper.GetRecordCount(sqlText0, DAL.DMAOper.usercharge, listParam.ToArray(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.errMsg = errMsg;
                    result.say.statusCode = "-0001";
                    return result;
                }
                if (recordCount < 1)
                {
                    return result;
                }
                result.totalRcdNum = recordCount;

                DataTable dtAll;
                if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
                {
                    // Same row-number arithmetic as GetUsersTree: page 3 of size 20 gives 41 and
                    // 61.
                    int start = pageSize.ToInt() * (pageIndex.ToInt() - 1) + 1;
                    int end = pageSize.ToInt() * (pageIndex.ToInt()) + 1;
                    sqlText0 = DataBaseHelper.GetPagedQuerySql2(sqlText0, "OID", start, end, true);
                }
                dtAll = DataBaseHelper.ExecuteDataTable(sqlText0, DAL.DMAOper.usercharge, listParam.ToArray(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.errMsg = errMsg;
                    result.say.statusCode = "-0002";
                    return result;
                }

                foreach (DataRow dr in dtAll.Rows)
                {
                    // Same column mapping as GetUsersTree, so both methods return identically
                    // shaped records.
                    UserData ud = new UserData()
                    {
                        index = dtAll.Columns.Contains("r") ? DBTool.ToString(dr["r"]) : "",
                        OID = DBTool.ToString(dr["OID"]),
                        UserNo = DBTool.ToString(dr["用户号"]),
                        GISLinkKey = DBTool.ToString(dr["sys_GISLinkKey"]),
                        UserName = DBTool.ToString(dr["用户名"]),
                        TelMan = DBTool.ToString(dr["联系人"]),
                        TelPhone = DBTool.ToString(dr["主要联系电话"]),
                        TelPhone2 = DBTool.ToString(dr["备用联系电话"]),
                        UserWMState = DBTool.ToString(dr["用户状态"]),
                        UserNature = DBTool.ToString(dr["用户类型"]),
                        UserNatureID = DBTool.ToString(dr["用户类型ID"]),
                        WMFactor = DBTool.ToString(dr["水表厂家"]),
                        WMType = DBTool.ToString(dr["水表类型"]),
                        WMCaliber = DBTool.ToString(dr["水表口径"]),
                        WMAddr = DBTool.ToString(dr["用户地址"]),
                        WMBookNo = DBTool.ToString(dr["水表号"]),
                        WMBookAddr = DBTool.ToString(dr["水表地址"]),
                        WMBarCode = DBTool.ToString(dr["水表条形码"]),
                        WMSteelSealNumber = DBTool.ToString(dr["水表钢印号"]),
                        MeterReadingType = DBTool.ToString(dr["抄表方式"]),
                        X = dr["X"].ToDouble(),
                        Y = dr["Y"].ToDouble(),
                        MeterReadingTypeID = DBTool.ToString(dr["抄表方式ID"]),
                        MeterReadingCycle = DBTool.ToString(dr["抄表周期"]),
                        InstallDateTime = DBTool.ToString(dr["装表日期"]),
                        OpenDateTime = DBTool.ToString(dr["通水日期"]),
                        CancleDateTime = DBTool.ToString(dr["停用日期"]),
                        BusinessOffice = DBTool.ToString(dr["所属营业所"]),
                        Lon = dr["Lon"].ToDouble(),
                        Lat = dr["Lat"].ToDouble()
                    };
                    result.getMe.Add(ud);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reruns the missing-history procedure for a date range and then rebuilds the caches for
        /// it. Error codes: 0001 when the procedure fails, 0002 for any exception.
        /// </summary>
        public Status SyncMissingHisData(string startTime,string endTime)
        {
            Status result = new Status();
            string errMsg = "";
            try
            {
                // With a blank bound, the range is chosen from today's and yesterday's history
                // tables. If both tables exist, nothing is assigned here, a bound stays blank and
                // no work is done below.
                if(string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
                {
                    string tableTodayStr = "HIS" + DateTime.Now.ToString("yyyyMMdd");
                    string tableYesterdayStr = "HIS" + DateTime.Now.AddDays(-1).ToString("yyyyMMdd");

                    bool todayHaveTable = DataBaseHelper.ExistTable(tableTodayStr, SCADA, out errMsg);
                    bool yesterdayHaveTable = DataBaseHelper.ExistTable(tableYesterdayStr, SCADA, out errMsg);
                    if(!todayHaveTable || !yesterdayHaveTable)
                    {
                        // endTime is yesterday, or today when today's table is absent. The loop
                        // then walks back day by day from endTime to the newest existing table,
                        // and that date becomes startTime. Example: today's and yesterday's tables
                        // are missing and the one two days ago exists, so the range runs from two
                        // days ago to today.
                        endTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                        if(!todayHaveTable)
                        {
                            endTime = DateTime.Now.ToString("yyyy-MM-dd");
                        }

                        DateTime tempTime = DateTime.Parse(endTime);
                        string tableName = "HIS" + tempTime.ToString("yyyyMMdd");
                        while(!DataBaseHelper.ExistTable(tableName, SCADA, out errMsg))
                        {
                            tempTime = tempTime.AddDays(-1);
                            tableName = "HIS" + tempTime.ToString("yyyyMMdd");
                        }
                        startTime = tempTime.ToString("yyyy-MM-dd");
                    }
                }

                if(!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    // Single quotes are doubled so each date stays inside its SQL string literal.
                    DataBaseHelper.ExecuteNonQuery("exec GetMissingHisData '" + startTime.Replace("'", "''") + "','"+ endTime.Replace("'", "''") +"'", SCADA, out errMsg);
                    if(!string.IsNullOrWhiteSpace(errMsg))
                    {
                        result.statusCode = "0001";
                        result.errMsg = errMsg;
                        return result;
                    }

                    // On success, the status returned is the one from the cache rebuild.
                    result = SyncCacheData(startTime, endTime);
                }

                return result;
            }
            catch (Exception ex)
            {
                result.statusCode = "0002";
                result.errMsg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 按小时缓存实时的数据
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// </summary>
        public Status SyncCacheData(string startTime, string endTime)
        {
            Status result = new Status();

            // A blank bound defaults the range to yesterday through today.
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                startTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                endTime = DateTime.Now.ToString("yyyy-MM-dd");
            }

            // Days are walked inclusively by date, so a Monday-to-Wednesday range processes three
            // days. A malformed date makes DateTime.Parse throw, and this method does not catch
            // it.
            for (DateTime dt = DateTime.Parse(startTime); dt.Date <= DateTime.Parse(endTime).Date; dt = dt.AddDays(1))
            {
                // The hour cache goes first because SyncDayCacheData copies from HourCacheData.
                // The first error stops the loop, and later days are left untouched.
                result = SyncHourCacheData(dt.ToString("yyyy-MM-dd"));
                if (!string.IsNullOrWhiteSpace(result.errMsg))
                {
                    return result;
                }
                result = SyncDayCacheData(dt.ToString("yyyy-MM-dd"));
                if (!string.IsNullOrWhiteSpace(result.errMsg))
                {
                    return result;
                }
            }            
            return result;
        }

        /// <summary>
        /// 按小时缓存实时的数据
        /// <param name="day">日期</param>
        /// </summary>
        public Status SyncHourCacheData(string day)
        {
            Status result = new Status();

            try
            {
                string errMsg;
                // The day's own table plus the neighbouring days' tables. The neighbours provide
                // readings to interpolate across midnight.
                string tableName = "HIS" + DateTime.Parse(day).ToString("yyyyMMdd");
                string tableNameBefore = "HIS" + DateTime.Parse(day).AddDays(-1).ToString("yyyyMMdd");
                string tableNameAfter = "HIS" + DateTime.Parse(day).AddDays(1).ToString("yyyyMMdd");

                //保存当天的数据
                DataTable dt = DataBaseHelper.ExecuteDataTable("select *,DATEPART(HOUR,PT)as h from(select *,ROW_NUMBER() over(partition by SensorID,DATEPART(hour,PT) order by PT) r from " + tableName +
                ")t where r=1", SCADA, out errMsg);
                // dt holds, for each sensor and hour, the earliest reading in that hour, with the
                // hour exposed as h. So there is at most one row per sensor per hour, at most 24 a
                // day.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "0001";
                    return result;
                }

                // Every sensor present in the day's table gets its own INSERT below. Each one has
                // at least one row in dt, so the value list is never empty.
                DataTable dtTime = DataBaseHelper.ExecuteDataTable(@"select SensorID from " + tableName + " group by SensorID",
                    SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "0001";
                    return result;
                }

                //删除当天的数据
                DataBaseHelper.ExecuteNonQuery("delete from HourCacheData where PT>='" + day + " 00:00:00' and PT<='" + day + " 23:59:59'",
                    SCADA, out errMsg);

                // dtBefore keeps each sensor's earliest reading within its latest hour of the
                // previous day. dtAfter keeps each sensor's earliest reading of the next day.
                // Their error messages are not checked.
                DataTable dtBefore = DataBaseHelper.ExecuteDataTable("select *,DATEPART(HOUR,PT)as h from(select *,row_number() over(partition by SensorID order by DATEPART(HOUR,PT) desc,PT) r from "+ tableNameBefore
                    +")t where r=1", SCADA, out errMsg);
                DataTable dtAfter = DataBaseHelper.ExecuteDataTable("select *,DATEPART(HOUR,PT)as h from(select *,row_number() over(partition by SensorID order by DATEPART(HOUR,PT),PT) r from " + tableNameAfter
                + ")t where r=1", SCADA, out errMsg);

                foreach (DataRow time in dtTime.Rows)
                {
                    string addHourData = "";
                    string sensorId = DBTool.ToString(time["SensorID"]);
                    // The cases below treat these rows as consecutive hours in ascending order.
                    DataRow[] lastr = dt.Select("SensorID='" + sensorId + "'");

                    // All hourly values for one sensor go into a single multi-row INSERT.
                    addHourData += "insert into HourCacheData(SensorID,PV,PT)values";

                    for (int i = 0; i < lastr.Length; i++)
                    {
                        // First reading after midnight: hours before it are filled by linear
                        // interpolation from the previous day's last reading. Example: previous
                        // day hour 22 PV 100, today hour 2 PV 104, so z=2+(24-22)=4 and the step
                        // is 1. Hour 0 gets 102, hour 1 gets 103 and hour 2 keeps 104.
                        if (i == 0 && lastr[i]["h"].ToInt() != 0)
                        {
                            DataRow[] beforerow = dtBefore.Select("SensorID='" + sensorId + "'");
                            if (beforerow.Length != 0)
                            {
                                int h = lastr[i]["h"].ToInt();
                                //两者的时间相减就是当天的时间的小时数
                                int z = lastr[i]["h"].ToInt() + (24 - beforerow[0]["h"].ToInt());
                                //当天第一天减去前一天的最后一天除以小时数就是没小时的用量
                                double pv = Math.Round((lastr[i]["PV"].ToDouble() - beforerow[0]["PV"].ToDouble()) / z, 6);
                                for (int j = 0; j <= h - 1; j++)
                                {

                                    // The per-hour step is rounded to 6 decimals and each filled
                                    // value to 3; the measured PV itself is written unrounded.
                                    addHourData += $"('{sensorId}','{Math.Round(lastr[i]["PV"].ToDouble() - (h - j) * pv, 3)}','{day} {j.ToString().PadLeft(2, '0')}:00:00'),";
                                }
                                addHourData += $"('{sensorId}','{lastr[i]["PV"].ToDouble()}','{day} {h.ToString().PadLeft(2, '0')}:00:00'),";
                            }
                            else
                            {
                                // Without a previous-day reading, the hours before the first
                                // reading repeat its value.
                                int hlastr = lastr[i]["h"].ToInt();
                                for (int j = 0; j <= hlastr - 1; j++)
                                {
                                    addHourData += $"('{sensorId}','{lastr[i]["PV"].ToDouble()}','{day} {j.ToString().PadLeft(2, '0')}:00:00'),";
                                }
                                addHourData += $"('{sensorId}','{lastr[i]["PV"].ToDouble()}','{day} {hlastr.ToString().PadLeft(2, '0')}:00:00'),";

                            }

                        }
                        else if (i == lastr.Length - 1 && i != 23)
                        {
                            DataRow[] afterrow = dtAfter.Select("SensorID='" + sensorId + "'");
                            if (afterrow.Length != 0)
                            {
                                int h = lastr[i]["h"].ToInt();
                                int z = afterrow[0]["h"].ToInt() + (24 - lastr[i]["h"].ToInt());
                                double pv = Math.Round((afterrow[0]["PV"].ToDouble() - lastr[i]["PV"].ToDouble()) / z, 6);
                                for (int j = h + 1; j <= 23; j++)
                                {
                                    addHourData += $"('{sensorId}','{Math.Round(lastr[i]["PV"].ToDouble() + (j - h) * pv, 3)}','{day} {j.ToString().PadLeft(2, '0')}:00:00'),";
                                }
                                addHourData += $"('{sensorId}','{lastr[i]["PV"].ToDouble()}','{day} {h.ToString().PadLeft(2, '0')}:00:00'),";
                            }
                            else
                            {
                                // Without a next-day reading, the last value is repeated through
                                // hour 23.
                                int h = lastr[i]["h"].ToInt();
                                addHourData += $"('{sensorId}','{lastr[i]["PV"].ToDouble()}','{day} {h.ToString().PadLeft(2, '0')}:00:00'),";
                                for (int j = h + 1; j <= 23; j++)
                                {
                                    addHourData += $"('{sensorId}','{lastr[i]["PV"].ToDouble()}','{day} {j.ToString().PadLeft(2, '0')}:00:00'),";
                                }
                            }

                        }
                        else if (i >= 0 && i < lastr.Length - 1)
                        {

                            int h0 = lastr[i]["h"].ToInt();
                            int z = lastr[i + 1]["h"].ToInt() - lastr[i]["h"].ToInt();
                            double pv = Math.Round((lastr[i + 1]["PV"].ToDouble() - lastr[i]["PV"].ToDouble()) / z, 6);
                            addHourData += $"('{sensorId}','{lastr[i]["PV"].ToDouble()}','{day} {h0.ToString().PadLeft(2, '0')}:00:00'),";
                            for (int j = 1; j < z; j++)
                            {

                                addHourData += $"('{sensorId}','{Math.Round(lastr[i]["PV"].ToDouble() + (j * pv), 3)}','{day} {(h0 + j).ToString().PadLeft(2, '0')}:00:00'),";
                            }
                        }
                        else
                        {
                            // Reached only for the 24th row (index 23), which needs no filling and
                            // writes just its own value.
                            int hi = lastr[i]["h"].ToInt();
                            addHourData += $"('{sensorId}','{lastr[i]["PV"].ToDouble()}','{day} {hi.ToString().PadLeft(2, '0')}:00:00'),";
                        }
                    }
                    // The trailing comma left by the last tuple is removed before the statement
                    // runs.
                    addHourData = addHourData.TrimEnd(',') + ";";
                    DataBaseHelper.ExecuteNonQuery(addHourData, SCADA, out errMsg);
                    // The first failing sensor ends the method. The earlier delete and the rows
                    // inserted for earlier sensors remain.
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        result.errMsg = errMsg;
                        result.statusCode = "0002";
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an unparsable day, is reported as status 0001.
                result.errMsg = ex.Message;
                result.statusCode = "0001";
                return result;
            }

            return result;
        }

        /// <summary>
        /// The daily cache is each sensor's hourly-cache row at 06:00 of that day. Sensors with no
        /// hourly row at exactly that time get no daily row.
        /// </summary>
        public Status SyncDayCacheData(string day)
        {
            Status result = new Status();
            string errMsg;
            // A null day becomes an empty string, and quotes are doubled before the value is
            // concatenated into SQL.
            string safeDay = (day ?? "").Replace("'", "''");

            // Deleting the day's rows first lets the same day be rebuilt without duplicates.
            DataBaseHelper.ExecuteNonQuery("delete from DayCacheData where PT>='" + safeDay + " 00:00:00' and PT <='" + safeDay + " 23:59:59'", 
                SCADA, out errMsg);
            if(!string.IsNullOrWhiteSpace(errMsg))
            {
                result.statusCode = "0001";
                result.errMsg = errMsg;
                return result;
            }

            // Matches PT exactly at 06:00:00, relying on SyncHourCacheData writing whole-hour
            // timestamps.
            DataBaseHelper.ExecuteNonQuery("insert into DayCacheData(SensorID,PV,PT) select SensorID,PV,PT from HourCacheData where PT='" + safeDay + " 06:00:00'",
                SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.statusCode = "0001";
                result.errMsg = errMsg;
                return result;
            }

            return result;
        }
    }
}
