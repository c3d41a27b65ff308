/*
 * Builds daily and monthly water-production reports from SQL Server data and saves per-station
 * daily totals. GetReportData fills 25 hourly rows in stages. Each row gets on-duty staff from an
 * attendance roster, dispatch-instruction text from GetDispatchInstruction and hourly sensor
 * values. Max and min rows are then appended, along with the previous day's last reading per
 * sensor and the stored totals. Every stage returns early with its own status code when it fails.
 * SaveReportData creates the totals table if needed and upserts the row that GetReportData later
 * reads back. GetDailyWaterData walks day-named history tables and uses GetDailyData to add each
 * day's meter differences into two series. Text values go through EscapeSqlText before being
 * placed in SQL.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace CityServer.SCADAServer
{
    public static partial class Product
    {
        /// <summary>
        /// 获取生产日报表（带钉钉考勤）
        /// </summary>
        /// <param name="stationName"></param>
        /// <param name="date"></param>
        /// <param name="sensorIDs"></param>
        /// <returns></returns>
        public static object GetReportData(string stationName, string date, string sensorIDs)
        {
            // Both strings are reused by every stage. errMsg is overwritten by each query's out
            // parameter, so each check sees only the error of the query just run.
            string strSQL = "", errMsg = "";
            //返回结果
            JObject joResult = new JObject();
            //采集数据
            JArray jaData = new JArray();
            // The array goes into the result before it is filled. Rows added to jaData later
            // therefore show up in the returned object.
            joResult.Add("data", jaData);
            //昨日数据
            JArray jaYesterdayData = new JArray();
            // yesterdayData is an array holding one object, joYesterdayData, which is filled per
            // sensor in the yesterday stage.
            joResult.Add("yesterdayData", jaYesterdayData);
            //昨日采集数据
            JObject joYesterdayData = new JObject();
            jaYesterdayData.Add(joYesterdayData);
            //合计数据
            JObject joTotalData = new JObject {
                { "csltz",0},
                { "hdltz",0},
                { "dshdl",0},
            };
            // The totals start at 0 and stay 0 when no saved record exists for the station and
            // date.
            joResult.Add("totalData", joTotalData);

            DataTable dt = new DataTable();
            #region 获取时间段
            try
            {
                // The loop runs i = 0..24 inclusive and gives 25 rows. For example, i = 7 gives
                // "07:00", and the last row "24:00" stands for midnight at the end of the day.
                for (int i = 0; i <= 24; i++)
                {
                    JObject joItem = new JObject {
                        { "time",i.ToString().PadLeft(2,'0') + ":00"},
                        { "caretaker",""},
                        { "dispatcher",""},
                        { "dispatchInstruction",""},
                        { "remarks",""}
                    };
                    // Every requested sensor gets a key set to the empty string, which later means
                    // "no reading" in the max/min pass. A repeated ID just resets the same key,
                    // and a null sensorIDs throws and returns -1001.
                    foreach (string sensorID in sensorIDs.Split(','))
                    {
                        joItem[sensorID] = "";
                    }
                    jaData.Add(joItem);
                }
            }
            catch (Exception ex)
            {
                // On failure the partly built result is returned with success false and a
                // stage-specific code.
                joResult["success"] = false;
                joResult["statusCode"] = "-1001";
                joResult["errMsg"] = ex.Message;
                return joResult;
            }
            #endregion
            #region 获取排班信息
            List<string> stationList;
            List<string> parentNameList;
            try
            {
                stationList = new List<string>();
                parentNameList = new List<string>();
                // The dictionary entry is looked up by the month number plus "月". A date in month
                // 3, for example, looks for "3月" under the rota configuration node.
                strSQL = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = '" + Convert.ToDateTime(date).Month + "月' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '供水班组轮巡配置')";
                string mothConfig = DBTool.ToString(DataBaseHelper.ExecuteScalar(strSQL));
                if (string.IsNullOrWhiteSpace(mothConfig))
                {
                    joResult["success"] = false;
                    joResult["statusCode"] = "-1002";
                    joResult["errMsg"] = "获取当月供水班组轮巡配置失败";
                    return joResult;
                }
                // The config is a comma list of station_department pairs, and each item is split
                // on '_' into station (part 0) and department (part 1). An item without '_' throws
                // and ends this stage with -1004.
                foreach (string item in mothConfig.Split(','))
                {
                    stationList.Add(item.Split('_')[0]);
                    parentNameList.Add(item.Split('_')[1]);
                }
                // This keeps roster rows that overlap the report day: they start before the next
                // midnight and end at or after the date. The dispatch centre is always included,
                // and the station's own department is added when it is configured.
                strSQL = "select * from 钉钉考勤排班表 where dateFrom < '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + "' and dateTo >= '" + EscapeSqlText(date) + "' and (department = '调度中心'";
                // When the station appears more than once in the config, IndexOf picks its first
                // pair.
                if (stationList.IndexOf(stationName) > -1)
                {
                    strSQL += " or department = '" + EscapeSqlText(parentNameList[stationList.IndexOf(stationName)]) + "'";
                }
                strSQL += ")";
                dt = DataBaseHelper.ExecuteDataTable(strSQL, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    joResult["success"] = false;
                    joResult["statusCode"] = "-1003";
                    joResult["errMsg"] = "获取排班信息失败：" + errMsg;
                    return joResult;
                }
                // Each hourly label becomes a timestamp on the report date. "24:00" cannot be
                // parsed, so it is mapped to 00:00 of the next day.
                foreach (JToken item in jaData)
                {
                    DateTime dtTime = new DateTime();
                    if (item["time"].ToString() == "24:00")
                    {
                        dtTime = Convert.ToDateTime(Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00");
                    }
                    else
                        dtTime = Convert.ToDateTime(date + " " + item["time"].ToString() + ":00");

                    foreach (DataRow dr in dt.Rows)
                    {
                        string department = dr["department"].ToString();
                        string userName = dr["userName"].ToString();
                        DateTime dateFrom = Convert.ToDateTime(dr["dateFrom"]);
                        DateTime dateTo = Convert.ToDateTime(dr["dateTo"]);
                        // A shift covers the instant when dateFrom <= t < dateTo. A shift ending
                        // at 08:00 is listed up to the 07:00 row but not in the 08:00 row.
                        if (dtTime >= dateFrom && dtTime < dateTo)
                        {
                            // Dispatch-centre staff go into dispatcher, and everyone else goes
                            // into caretaker. Each name is followed by a comma.
                            if (department == "调度中心")
                            {
                                item["dispatcher"] = item["dispatcher"]?.ToString() + userName + ",";
                            }
                            else
                            {
                                // leader is set only when a matching row has position "组长". It is
                                // overwritten on every such match across all hours, so the last
                                // one seen wins.
                                if (DBTool.ToString(dr["position"]) == "组长")
                                {
                                    joResult["leader"] = userName;
                                }
                                item["caretaker"] = item["caretaker"]?.ToString() + userName + ",";
                            }
                        }
                    }
                    // The trailing separator left by the append is removed after all roster rows
                    // are checked, so "A,B," becomes "A,B".
                    item["caretaker"] = item["caretaker"].ToString().TrimEnd(',');
                    item["dispatcher"] = item["dispatcher"].ToString().TrimEnd(',');
                }
            }
            catch (Exception ex)
            {
                joResult["success"] = false;
                joResult["statusCode"] = "-1004";
                joResult["errMsg"] = ex.Message;
                return joResult;
            }
            #endregion
            #region 调度指令
            try
            {
                #region 有人值守
                // A manned instruction is included if it was answered on or after the date and
                // reported before the next day, or if it is unanswered and was reported within the
                // day. An instruction reported earlier but answered today is therefore listed, and
                // its reply lands in today's rows.
                strSQL = @"select [上报时间],[水站水源地],[调度指令内容],[内容回复],[回复时间] 
                         from 事件工单表调度指令 where 水站水源地 = '" + EscapeSqlText(stationName) + @"' 
                         and (
                            (回复时间 >= '" + EscapeSqlText(date) + "' and 上报时间 < '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + @"') 
                            or (回复时间 is null and 上报时间 >= '" + Convert.ToDateTime(date).ToString("yyyy-MM-dd") + "' and 上报时间 < '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + @"')
                        )";
                dt = DataBaseHelper.ExecuteDataTable(strSQL, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    joResult["success"] = false;
                    joResult["statusCode"] = "-1005";
                    joResult["errMsg"] = errMsg;
                    return joResult;
                }
                // The type string selects the manned column set (上报时间/回复时间) inside
                // GetDispatchInstruction.
                GetDispatchInstruction(dt, date, jaData, "有人值守");
                #endregion
                #region 无人值守
                string scadaConnectionString = ConnectionStringManager.SCADAConnectionString;
                // Unmanned records come from the SCADA database. The lower bound is strict, so a
                // record generated exactly at the date's midnight is not picked up.
                strSQL = @"select * from 无人值守调度指令记录表 where 站点 = '" + EscapeSqlText(stationName) + @"' 
                            and 生成时间 > '" + EscapeSqlText(date) + "' and 生成时间 < '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + @"'";
                dt = DataBaseHelper.ExecuteDataTable(strSQL, scadaConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    joResult["success"] = false;
                    joResult["statusCode"] = "-1006";
                    joResult["errMsg"] = errMsg;
                    return joResult;
                }
                // Unmanned text is appended after the manned text in the same rows, so within an
                // hour the manned entries come first.
                GetDispatchInstruction(dt, date, jaData, "无人值守");
                #endregion
            }
            catch (Exception ex)
            {
                joResult["success"] = false;
                joResult["statusCode"] = "-1007";
                joResult["errMsg"] = ex.Message;
                return joResult;
            }
            #endregion
            #region 时时数据
            try
            {
                // This reads hourly cache values from 00:00 on the date up to, but not including,
                // 01:00 next day. Style 120 truncated to 13 characters gives "yyyy-mm-dd hh", and
                // the next day's hour 00 is relabelled "<date> 24" so it lands in the 24:00 row.
                strSQL = @"select 
                            SensorID,PV,
                            case Convert(varchar(13),PT,120) when '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + @" 00' then '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + " 24' else Convert(varchar(13),PT,120) end time" +
                        @" from HourCacheData 
                         where sensorID in('" + EscapeSqlText(sensorIDs).Replace(",", "','") + @"') 
                         and PT >= '" + EscapeSqlText(date) + " 00:00:00' and PT < '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + @" 01:00:00' 
                         order by PT";
                dt = DataBaseHelper.ExecuteDataTable(strSQL, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    joResult["success"] = false;
                    joResult["statusCode"] = "-1008";
                    joResult["errMsg"] = errMsg;
                    return joResult;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    string sensorID = dr["sensorID"].ToString();
                    // Readings are rounded to two decimals and replace the empty-string
                    // placeholder. Rows come ordered by PT, so if one sensor has two readings in
                    // the same hour label, the later one wins.
                    double value = Math.Round(Convert.ToDouble(dr["PV"]), 2);
                    // The hour is the last two characters of the label: "… 07" gives "07", which
                    // matches the "07:00" row.
                    string time = dr["time"].ToString().Substring(dr["time"].ToString().Length - 2);
                    foreach (JToken jt in jaData)
                    {
                        // Only the row whose label matches gets the value. The separators are
                        // trimmed again, so instruction text loses its trailing '；' only in rows
                        // that receive at least one reading.
                        if (jt["time"].ToString() == time + ":00")
                        {
                            jt[sensorID] = value;
                            jt["caretaker"] = jt["caretaker"].ToString().TrimEnd(',');
                            jt["dispatcher"] = jt["dispatcher"].ToString().TrimEnd(',');
                            jt["dispatchInstruction"] = jt["dispatchInstruction"].ToString().TrimEnd('；');
                            break;
                        }
                    }
                }
                int i = 0;
                // Two rows without a time key are appended after the 25 hourly rows. Max sits at
                // Count-2 and min at Count-1.
                JObject maxData = new JObject();
                JObject minData = new JObject();
                jaData.Add(maxData);
                jaData.Add(minData);
                // The loop also visits the max and min rows themselves. Comparing them with each
                // other and with themselves leaves both unchanged.
                foreach (JToken item in jaData)
                {
                    foreach (string sensorID in sensorIDs.Split(','))
                    {
                        if (i == 0)
                        {
                            // The first row seeds max and min as they are, even when that value is
                            // the empty string. An empty max or min is seeded again from the first
                            // later non-empty value.
                            jaData[jaData.Count - 2][sensorID] = item[sensorID];
                            jaData[jaData.Count - 1][sensorID] = item[sensorID];
                        }
                        else
                        {
                            // Trace for one sensor with hourly values "", 5, 3, 8. Row 0 seeds
                            // both with "". Row 1 reseeds both to 5. Row 2 gives max 5 and min 3.
                            // Row 3 gives max 8 and min 3. A sensor with no readings keeps "" in
                            // both.
                            if (!string.IsNullOrEmpty(item[sensorID].ToString()) && (string.IsNullOrEmpty(jaData[jaData.Count - 2][sensorID].ToString()) || string.IsNullOrEmpty(jaData[jaData.Count - 1][sensorID].ToString())))
                            {
                                jaData[jaData.Count - 2][sensorID] = item[sensorID];
                                jaData[jaData.Count - 1][sensorID] = item[sensorID];
                            }
                            // This runs after the reseed, so on the row that reseeds it just
                            // compares the value with itself.
                            if (!string.IsNullOrEmpty(item[sensorID].ToString()) && !string.IsNullOrEmpty(jaData[jaData.Count - 2][sensorID].ToString()) && !string.IsNullOrEmpty(jaData[jaData.Count - 1][sensorID].ToString()))
                            {
                                jaData[jaData.Count - 2][sensorID] = Math.Max(Convert.ToDouble(item[sensorID]), Convert.ToDouble(jaData[jaData.Count - 2][sensorID]));
                                jaData[jaData.Count - 1][sensorID] = Math.Min(Convert.ToDouble(item[sensorID]), Convert.ToDouble(jaData[jaData.Count - 1][sensorID]));
                            }
                        }
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                joResult["success"] = false;
                joResult["statusCode"] = "-1009";
                joResult["errMsg"] = ex.Message;
                return joResult;
            }
            #endregion
            #region 昨日数据
            try
            {
                // This takes the previous calendar day and keeps only each sensor's latest
                // reading, because ROW_NUMBER orders by PT descending and num = 1 is kept.
                strSQL = @"select * from(
                            select SensorID,PV,Convert(varchar(13),PT,120) time,ROW_NUMBER()over(partition by SensorID order by PT desc)num 
                            from HourCacheData 
                            where sensorID in('" + EscapeSqlText(sensorIDs).Replace(",", "','") + @"') 
                            and PT >= '" + Convert.ToDateTime(date).AddDays(-1).ToString("yyyy-MM-dd") + @" 00:00:00' 
                            and PT <= '" + Convert.ToDateTime(date).AddDays(-1).ToString("yyyy-MM-dd") + @" 23:59:59'
                         )t where t.num = 1";
                dt = DataBaseHelper.ExecuteDataTable(strSQL, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    joResult["success"] = false;
                    joResult["statusCode"] = "-1009";
                    joResult["errMsg"] = errMsg;
                    return joResult;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    string sensorID = dr["sensorID"].ToString();
                    double value = Math.Round(Convert.ToDouble(dr["PV"]), 2);
                    string time = dr["time"].ToString().Substring(dr["time"].ToString().Length - 2) + ":00";
                    // Sensors with no reading on the previous day get no key in the yesterday
                    // object.
                    joYesterdayData[sensorID] = value;
                }
            }
            catch (Exception ex)
            {
                joResult["success"] = false;
                joResult["statusCode"] = "-1010";
                joResult["errMsg"] = ex.Message;
                return joResult;
            }
            #endregion
            #region 合计数据
            try
            {
                // The date is matched as the same text SaveReportData stored, so it must be passed
                // in the same format.
                strSQL = "select * from 吨水耗电量记录表 where 站点 = '" + EscapeSqlText(stationName) + "' and 日期 = '" + EscapeSqlText(date) + "'";
                dt = DataBaseHelper.ExecuteDataTable(strSQL, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    joResult["success"] = false;
                    joResult["statusCode"] = "-1011";
                    joResult["errMsg"] = errMsg;
                    return joResult;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    joTotalData["csltz"] = Convert.ToDouble(dr["产水量调整"]);
                    joTotalData["hdltz"] = Convert.ToDouble(dr["耗电量调整"]);
                    joTotalData["dshdl"] = Convert.ToDouble(dr["吨水耗电量"]);
                }
            }
            catch (Exception ex)
            {
                joResult["success"] = false;
                joResult["statusCode"] = "-1012";
                joResult["errMsg"] = ex.Message;
                return joResult;
            }
            #endregion

            // Success is reported only after every stage has passed without returning early.
            joResult["success"] = true;
            joResult["statusCode"] = "0000";
            return joResult;
        }

        /// <summary>
        /// 获取调度指令信息
        /// </summary>
        public static void GetDispatchInstruction(DataTable dt, string date, JArray array, string type)
        {
            // This appends instruction text to hourly rows. Each row takes entries whose time
            // falls in [hour, hour+1), and the loop stops at "24:00", so only rows 00:00–23:00 are
            // filled.
            foreach (JToken item in array)
            {
                if (item["time"].ToString() == "24:00")
                    break;
                // The row's start time is built from the date text and the label, for example
                // "<date> 07:00:00".
                DateTime dtItem = Convert.ToDateTime(date + " " + item["time"].ToString() + ":00");
                foreach (DataRow dr in dt.Rows)
                {
                    // Any type other than "有人值守" is read with the unmanned columns, which use
                    // 生成时间.
                    if (type == "有人值守")
                    {
                        if (!string.IsNullOrEmpty(dr["上报时间"].ToString()))
                        {
                            DateTime dtReport = Convert.ToDateTime(dr["上报时间"]);
                            // An instruction reported at 07:15 adds "07:15，指令：<content>；" to the
                            // 07:00 row.
                            if (dtReport >= dtItem && dtReport < dtItem.AddHours(1))
                                item["dispatchInstruction"] = item["dispatchInstruction"]?.ToString() + dtReport.ToString("HH:mm") + "，指令：" + dr["调度指令内容"].ToString() + "；";
                        }
                        if (!string.IsNullOrEmpty(dr["回复时间"].ToString()))
                        {
                            DateTime dtFinish = Convert.ToDateTime(dr["回复时间"]);
                            // The reply is placed by its own time. A reply at 09:40 to a 07:15
                            // instruction goes into the 09:00 row, not the 07:00 row.
                            if (dtFinish >= dtItem && dtFinish < dtItem.AddHours(1))
                                item["dispatchInstruction"] = item["dispatchInstruction"]?.ToString() + dtFinish.ToString("HH:mm") + "，处理：" + dr["内容回复"].ToString() + "；";
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(dr["生成时间"].ToString()))
                        {
                            DateTime dtReport = Convert.ToDateTime(dr["生成时间"]);
                            if (dtReport >= dtItem && dtReport < dtItem.AddHours(1))
                            {
                                // Each unmanned record adds two entries stamped with its
                                // generation time: the instruction and a fixed "已处理" entry.
                                item["dispatchInstruction"] = item["dispatchInstruction"]?.ToString() + dtReport.ToString("HH:mm") + "，指令：" + dr["调度指令内容"].ToString() + "；";
                                item["dispatchInstruction"] = item["dispatchInstruction"]?.ToString() + dtReport.ToString("HH:mm") + ":，处理：已处理；";

                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 保存生产日报表数据
        /// </summary>
        /// <param name="stationName"></param>
        /// <param name="date"></param>
        /// <param name="csl"></param>
        /// <param name="hdzl"></param>
        /// <param name="zmdhdzl"></param>
        /// <param name="csltz"></param>
        /// <param name="hdltz"></param>
        /// <param name="dshdl"></param>
        /// <returns></returns>
        public static object SaveReportData(string stationName, string date, float csl, float hdzl, float zmdhdzl, float csltz, float hdltz, float dshdl)
        {
            string errMsg = "", strSQL = "";
            // 返回结果
            ProductResults<string> jr = new ProductResults<string>();
            // Every failure returns a ProductResults with success false and a step-specific code.
            try
            {
                string tableName = "吨水耗电量记录表";

                //  判断表是否存在，不存在则新增
                bool ifExist = DataBaseHelper.ExistTable(tableName, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    jr.success = false;
                    jr.statusCode = "-1001";
                    jr.errMsg = errMsg;
                    return jr;
                }
                // The table created here holds every column that the merge below writes to.
                if (!ifExist)
                {
                    strSQL = @"CREATE TABLE [dbo].[吨水耗电量记录表](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [站点] [varchar](50) NULL,
	                            [日期] [varchar](50) NULL,
	                            [产水量] [float] NULL,
	                            [耗电量] [float] NULL,
	                            [照明电] [float] NULL,
	                            [产水量调整] [float] NULL,
	                            [耗电量调整] [float] NULL,
	                            [吨水耗电量] [float] NULL,
                             CONSTRAINT [PK_吨水耗电量记录表] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                    // ExecuteScalar is used only to run the CREATE TABLE statement, and its return
                    // value is ignored.
                    DataBaseHelper.ExecuteScalar(strSQL, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        jr.success = false;
                        jr.statusCode = "-1002";
                        jr.errMsg = errMsg;
                        return jr;
                    }
                }
                #region Insert or Update
                // The MERGE matches on station plus date text. A matching row has all its columns
                // overwritten, and with no match a single row is inserted. Saving the same station
                // and date again updates that row in place.
                strSQL = string.Format(@"merge into 吨水耗电量记录表 local
                         using (select '{0}' 站点,'{1}' 日期,{2} 产水量,{3} 耗电量,{4} 照明电,{5} 产水量调整,{6} 耗电量调整,{7} 吨水耗电量) remote
                         on local.站点 = remote.站点 and local.日期 = remote.日期
                         when matched then update set
                            站点 = remote.站点,
                            日期 = remote.日期,
                            产水量 = remote.产水量,
                            耗电量 = remote.耗电量,
                            照明电 = remote.照明电,
                            产水量调整 = remote.产水量调整,
                            耗电量调整 = remote.耗电量调整,
                            吨水耗电量 = remote.吨水耗电量
                        when not matched then insert(站点,日期,产水量,耗电量,照明电,产水量调整,耗电量调整,吨水耗电量) 
                        values(remote.站点,remote.日期,remote.产水量,remote.耗电量,remote.照明电,remote.产水量调整,remote.耗电量调整,remote.吨水耗电量);"
                    , EscapeSqlText(stationName), EscapeSqlText(date), csl, hdzl, zmdhdzl, csltz, hdltz, dshdl);
                DataBaseHelper.ExecuteScalar(strSQL, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    jr.success = false;
                    jr.statusCode = "-1003";
                    jr.errMsg = errMsg;
                    return jr;
                }
                #endregion
            }
            catch (Exception)
            {
                // The caught exception's message is not reported. errMsg holds whatever the last
                // helper call left, which may be empty.
                jr.success = false;
                jr.statusCode = "-1004";
                jr.errMsg = errMsg;
                return jr;
            }

            jr.success = true;
            jr.statusCode = "0000";
            return jr;
        }

        /// <summary>
        /// 获取月度水量数据
        /// </summary>
        public static object GetDailyWaterData(string time)
        {
            string strSQL = "", errMsg = "";
            // 返回结果
            ProductResults<DailyWater> jr = new ProductResults<DailyWater>();
            List<string> tableNameList = new List<string>();
            #region 传感器ID列表
            // 出水设备
            // 流量计表名 ZJ_Z_flowadd=取水量
            List<string> qsPointList = new List<string>() {
                "ZJ_Z_flowadd","ZQIOSERVER_ZQSZ_10#LJLL","ZQIOSERVER_ZQSZ_11#LJLL",
                "ZQIOSERVER_ZQSZ_12#LJLL","ZQIOSERVER_ZQSZ_13#LJLL","ZQIOSERVER_ZQSZ_14#LJLL",
                "ZQIOSERVER_北院DN500流量计_累计流量","ZQIOSERVER_ZQSZ_1#LJLL",
                "ZQIOSERVER_ZQSZ_2#LJLL","ZQIOSERVER_ZQSZ_3#LJLL","ZQIOSERVER_ZQSZ_4#LJLL",
                "ZQIOSERVER_ZQSZ_5#LJLL","ZQIOSERVER_ZQSZ_6#LJLL","ZQIOSERVER_ZQSZ_7#LJLL",
                "DJ2_DJ21_Tags_LJLL1","DJ2_DJ21_Tags_LJLL2","DJ2_DJ21_Tags_LJLL3","DJ2_DJ21_Tags_LJLL4",
                "DJ2_DJ21_Tags_LJLL5","DJ2_DJ21_Tags_LJLL6","DJ3_DJ31_Tags_LJLL11","DJ3_DJ31_Tags_LJLL2",
                "DJ3_DJ31_Tags_LJLL3","DJ3_DJ31_Tags_LJLL4","DJ3_DJ31_Tags_LJLL5","DJ3_DJ31_Tags_LJLL6"
            };
            // These are the supply (供水量) meter IDs. The 北院DN500 meter also appears in the intake
            // list, so it counts toward both series.
            List<string> gsPointList = new List<string>() {
                "KF1_琅沟流量3正累计流量","KF1_琅沟流量2正累计流量","KF1_琅沟流量1正累计流量",
                "KF2_KFQ2_FLOWADDH","KF2_KFQ2_FLOWADDL","替代贺套DN800流量计_累计流量",
                "ZQIOSERVER_HT_正累计流量","ZQIOSERVER_北院DN500流量计_累计流量"
            };
            #endregion
            // 予以展示的数据
            DailyWater traking = new DailyWater
            {
                type = "取水量",
                data = new List<double>()
            };
            DailyWater usage = new DailyWater
            {
                type = "供水量",
                data = new List<double>()
            };
            // 返回数据初始化
            jr.data.Add(traking);
            jr.data.Add(usage);

            try
            {
                DateTime dateStart = Convert.ToDateTime(time + "-01");
                DateTime dateEnd = Convert.ToDateTime(time + "-01").AddMonths(1);
                //对每天的数据先进行初始化
                for (int i = 0; i < (dateEnd - dateStart).Days; i++)
                {
                    traking.data.Add(0);
                    usage.data.Add(0);
                }
                //如果年月时间超过当前时间，则取到当前时间
                if (dateEnd > DateTime.Now)
                    dateEnd = DateTime.Now;
                //抓取历史数据表名
                strSQL = "select name + ',' from sysobjects where name like 'HIS" + dateStart.ToString("yyyyMM") + "%' or name = 'HIS" + dateStart.AddMonths(1).ToString("yyyyMMdd") + "' for xml path('')";
                object objResult = DataBaseHelper.ExecuteScalar(strSQL, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    jr.success = false;
                    jr.statusCode = "-1001";
                    jr.errMsg = errMsg;
                    return jr;
                }
                // A null result leaves the list empty, and the method then returns success with
                // the zero-filled series.
                if (objResult != null)
                {
                    tableNameList = objResult.ToString().TrimEnd(',').Split(',').ToList();
                }
                if(tableNameList.Count == 0)
                {
                    jr.success = true;
                    return jr;
                }
                // Each day of the month is visited up to dateEnd. Days without their own history
                // table are skipped and keep 0.
                while (dateStart < dateEnd)
                {
                    string tableNameS = "HIS" + dateStart.ToString("yyyyMMdd");
                    if (!tableNameList.Contains(tableNameS))
                    {
                        dateStart = dateStart.AddDays(1);
                        continue;
                    }
                    // The same day and tables are queried twice, once per meter list. Each call
                    // adds into its own series.
                    GetDailyData(dateStart, tableNameS, qsPointList, traking, tableNameList, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        jr.success = false;
                        jr.statusCode = "-1002";
                        jr.errMsg = errMsg;
                        return jr;
                    }
                    GetDailyData(dateStart, tableNameS, gsPointList, usage, tableNameList, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        jr.success = false;
                        jr.statusCode = "-1003";
                        jr.errMsg = errMsg;
                        return jr;
                    }
                    dateStart = dateStart.AddDays(1);
                }                
            }
            catch (Exception ex)
            {
                jr.success = false;
                jr.statusCode = "-1004";
                jr.errMsg = ex.Message;
                return jr;
            }
            jr.success = true;
            return jr;
        }

        // 获取日取水量、供水量数据
        public static void GetDailyData(DateTime dtStart, string tableNameS, List<string> sensorIDs, DailyWater dailyWater, List<string> tableNameList, out string errMsg)
        {
            // This adds one day's metered volume into dailyWater at index day-1. Each sensor's
            // start reading is its earliest nonzero value between 08:00 and 09:00 on that day.
            string strSQL = "";
            errMsg = "";
            List<double> xList = dailyWater.data;
            //没有跨表记录则使用当天的差值
            string tableNameE = "HIS" + dtStart.AddDays(1).ToString("yyyyMMdd");
            //取明天的表里早上8点到9点之间最早的数据
            string tableSqlE = @"select *,ROW_NUMBER()OVER(partition by sensorID order by pt) num 
	                              from " + tableNameE + @" t
	                              where sensorID in('" + string.Join("','", sensorIDs) + @"')
	                              and t.PT >= '" + dtStart.AddDays(1).ToString("yyyy-MM-dd") + @" 08:00:00' 
                                  and t.PT <= '" + dtStart.AddDays(1).ToString("yyyy-MM-dd") + @" 09:00:00'
                                  and t.PV is not null and t.PV <> 0";
            //表不存在时，使用当天最后一份数据
            if (!tableNameList.Contains(tableNameE))
            {
                tableNameE = "HIS" + dtStart.ToString("yyyyMMdd");
                tableSqlE = @"select *,ROW_NUMBER()OVER(partition by sensorID order by pt desc) num 
	                           from " + tableNameE + @" t
	                           where sensorID in('" + string.Join("','", sensorIDs) + @"')
                               and t.PV is not null and t.PV <> 0";
            }
            // This sums end minus start over all sensors. Because the WHERE clause requires t1.num
            // = 1, sensors with no end reading drop out. For example, 1000→1250 and 500→480 give
            // 250 + (-20) = 230.
            strSQL = @"select 	                            
                        ISNULL(Sum(ISNULL(t1.PV,0) - ISNULL(t.PV,0)),0) dailyWater	
                     from(
	                    select *,ROW_NUMBER()OVER(partition by sensorID order by pt) num 
	                    from " + tableNameS + @" t
	                    where sensorID in('" + string.Join("','", sensorIDs) + @"')
	                    and t.PT >= '" + dtStart.ToString("yyyy-MM-dd") + @" 08:00:00' and PT <= '" + dtStart.ToString("yyyy-MM-dd") + @" 09:00:00'
                        and t.PV is not null and t.PV <> 0
                     ) t
                     left join (" + tableSqlE + @")t1 on t.SensorID = t1.SensorID
                     where t.num = 1 and t1.num = 1";
            object objLL = DataBaseHelper.ExecuteScalar(strSQL, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                // On a query error the series is left untouched, and the caller reads errMsg.
                return;
            }
            if (objLL != null)
            {
                // The result is added to the existing slot, and a total that is not positive adds
                // 0. For day 5 the value goes into index 4.
                xList[dtStart.Day - 1] = xList[dtStart.Day - 1] + (Convert.ToDouble(objLL) > 0 ? Convert.ToDouble(objLL) : 0);
            }         
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Each single quote is doubled so a value stays inside its SQL string literal, so a'b
            // becomes a''b. null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
