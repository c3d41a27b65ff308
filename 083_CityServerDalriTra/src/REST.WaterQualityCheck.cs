/*
 * Reads water usage, flow, water-quality and service-ticket data and turns the rows into the
 * supportClasses objects the REST service returns. Daily usage per user comes from the gap between
 * the earliest cumulative-flow readings on consecutive days. The requested state decides which row
 * mapper handles the result. Water-quality queries keep only the newest record of each monitoring
 * point, and the manual-test path counts how many indicators pass fixed limits. The statistics
 * methods report failure through success and message on the result object, whereas the
 * list-returning methods either rethrow or return an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Activation;
using System.Data;
using System.ServiceModel;
using System.Data.SqlClient;
using CityServer.Lawer;
using CityServer.DalriTra.util;
using System.Runtime.CompilerServices;
namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        #region 数据表转换实体对象
        /// <summary>
        /// Maps the usage rows from GetWaterUsageAlarm and pairs each row with the same user's row
        /// from the day before, looked up in the same table. For a row dated D with usage 50, if
        /// the table also holds that user on D-1 with usage 42, hisusage becomes 42. If there is no
        /// D-1 row, hisusage becomes -1. A null or empty table gives an empty list. Each row runs a
        /// Select over the whole table, so the cost grows with the square of the row count.
        /// </summary>
        private List<supportClasses.WaterAlarmData> GetUnopenWaterUsage(DataTable dt)
        {
            List<supportClasses.WaterAlarmData> list = new List<supportClasses.WaterAlarmData>();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // DateTime.Parse throws if this text is not a date, and nothing here catches
                    // the error, so it reaches the caller of GetWaterUsageAlarm.
                    string dd = dt.Rows[i]["date"].ToString();
                    // The query builds date with CONVERT style 23 (yyyy-mm-dd), so the previous
                    // day is formatted with the same yyyy-MM-dd pattern. Otherwise the equality in
                    // the filter below would never match.
                    string d = DBTool.ToDateString(DateTime.Parse(dd).AddDays(-1), "yyyy-MM-dd");
                    string userid = dt.Rows[i]["用户编号"].ToString();
                    // This is a DataTable filter expression, not SQL sent to the server. The user
                    // id is inserted between single quotes as it stands.
                    string sql = string.Format("用户编号='{0}' and date='{1}'", userid, d);
                    DataRow[] drs = dt.Select(sql);//通过指定的查询语句(过滤条件)来进行查询
                    supportClasses.WaterAlarmData item = new supportClasses.WaterAlarmData();
                    item.userID = userid;
                    item.userName = dt.Rows[i]["用户名称"].ToString();
                    item.usage = QuickConvert.ToDouble(dt.Rows[i]["usage"], 0.0);
                    item.houseAreaName = dt.Rows[i]["小区名称"].ToString();
                    // -1 marks "no previous-day row in this result", so it cannot be confused with
                    // a real usage of zero. If several rows match, the first one is used.
                    item.hisusage = drs.Length > 0 ? QuickConvert.ToDouble(drs[0]["usage"], 0.0) : -1;
                    item.date = dd;
                    list.Add(item);
                }
            }
            return list;
        }

        #endregion

        #region 再生水效能
        /// <summary>
        /// Computes daily usage per user from cumulative-flow readings. strHB keeps each user's
        /// first reading of each day. The CTE t joins those readings with the MA29 user table and
        /// applies the optional filters. The outer self-join pairs day b with day a = b + 1, and
        /// reports a.flow - b.flow under b's date. Example: first readings of 1200 on D and 1250 on
        /// D+1 yield usage 50 for D.
        /// </summary>
        public List<supportClasses.WaterAlarmData> GetWaterUsageAlarm(string state, string xqName, string start, string end)
        {
            List<supportClasses.WaterAlarmData> list = new List<supportClasses.WaterAlarmData>();
            // Starting from 1=1 lets every optional condition below be appended with a leading
            // "and".
            string where = " where 1=1 ";
            if (!string.IsNullOrEmpty(state))
            {
                where = where + " and t1.使用状态=@state";
            }
            // start is inclusive and end is exclusive on 采集时间. These bounds filter t itself, so
            // the last day inside the range has no following day to pair with and produces no
            // usage row.
            if (!string.IsNullOrEmpty(start))
            {
                where = where + " and t2.采集时间>=@start";
            }
            if (!string.IsNullOrEmpty(end))
            {
                where = where + " and t2.采集时间<@end";
            }
            // ROW_NUMBER restarts for each calendar day (style 23 text) and user, ordered by 采集时间,
            // so r=1 keeps the earliest reading. The join matches a user number that begins with
            // an area code followed by a hyphen. A user matching more than one area code appears
            // once per match.
            string strHB = @"select h1.*,h2.小区名称 from (select *,ROW_NUMBER() over(partition  by 
                    CONVERT(varchar(10), 采集时间,23),用户编号 order by 采集时间,用户编号) r from WASTEWATER_HB WITH (NOLOCK)) h1 
                    left join 小区编码对应表 h2 WITH (NOLOCK) on h1.用户编号 like h2.小区编号+'-%' where h1.r=1";
            if (!string.IsNullOrEmpty(xqName))
            {
                // Filtering on h2 after the left join drops users with no matching area, so the
                // join behaves as an inner join whenever xqName is given.
                strHB = strHB + " and h2.小区名称=@xqName";
            }
            // {0} receives the per-day first-reading query and {1} the optional where clause. The
            // @-placeholders in both are filled from command parameters, not by string formatting.
            string strSql = string.Format(@"with t as (select t2.用户编号,t2.累计流量 flow,CONVERT(varchar(10), t2.采集时间,23) date, t1.用户名称,t2.小区名称  from 
                            [STCSWGW].[dbo].[MA29] t1 join ({0}) t2 on t1.用户编号=t2.用户编号 {1}) 
                            select b.用户编号,b.用户名称,a.flow-b.flow usage,b.date,b.小区名称 from
                            (select t.* from t) a join (select t.*, DATEADD(DAY,1,t.date) date2 from t) b on a.用户编号 = b.用户编号 and a.date = b.date2
                            order by b.用户名称,b.date ", strHB, where);
            DataTable dt = new DataTable();
            try
            {
                // Each call opens its own connection, and the using blocks close it and dispose
                // the command and adapter even when Fill throws.
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd2 = new SqlCommand(strSql, conn))
                    {
                        // Every @placeholder appended to the SQL above has a matching parameter
                        // added here under the same test. If one is dropped, SQL Server fails with
                        // an undeclared-variable error, and the catch below turns that into an
                        // empty list.
                        if (!string.IsNullOrEmpty(state))
                        {
                            cmd2.Parameters.AddWithValue("@state", state);
                        }
                        if (!string.IsNullOrEmpty(start))
                        {
                            cmd2.Parameters.AddWithValue("@start", start);
                        }
                        if (!string.IsNullOrEmpty(end))
                        {
                            cmd2.Parameters.AddWithValue("@end", end);
                        }
                        if (!string.IsNullOrEmpty(xqName))
                        {
                            cmd2.Parameters.AddWithValue("@xqName", xqName);
                        }
                        using (SqlDataAdapter dap = new SqlDataAdapter(cmd2))
                        {
                            // SqlCommand times out after 30 seconds by default. The windowed query
                            // with the self-join is given up to 180 seconds.
                            dap.SelectCommand.CommandTimeout = 180;
                            dap.Fill(dt);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Connection errors, timeouts and SQL errors all produce an empty list, which the
                // caller cannot tell apart from a range with no data.
                return list;
            }

            // Only the exact text 已开通 takes the GetOpenWaterUsage path. Any other state, including
            // null or empty, is mapped by GetUnopenWaterUsage.
            if (state == "已开通")
            {
                return GetOpenWaterUsage(dt);
            }
            else
            {
                return GetUnopenWaterUsage(dt);
            }
        }

        /// <summary>
        /// Returns the distinct community names used as the xqName filter of GetWaterUsageAlarm. A
        /// null name becomes an empty string, because DBNull.ToString returns one.
        /// </summary>
        public List<string> GetCommunityNameList()
        {
            List<string> list = new List<string>();
            try
            {
                string strErrMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct 小区名称 from 小区编码对应表", ConnectionStringManager.SCADAConnectionString, out  strErrMsg);
                // The helper reports failure through strErrMsg rather than by throwing, so a
                // non-empty message is turned into an exception here. The catch then rethrows it
                // to the caller.
                if (!string.IsNullOrEmpty(strErrMsg))
                {
                    throw new Exception(strErrMsg);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(dr["小区名称"].ToString());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return list;
        }
        #endregion

        #region 水量周期表
        /// <summary>
        /// For each day and each sensor named 累计流量, the value is the highest reading minus the
        /// lowest within a time-of-day window. Readings of 500, 520 and 560 inside the window on
        /// one day give 60 for that day. Rows are ordered by Category, the day as yyyy/mm/dd text.
        /// </summary>
        public supportClasses.WaterCycleData GetWaterCycleData(string type, string dateFrom, string dateTo, string startTime, string endTime)
        {
            supportClasses.WaterCycleData item = new supportClasses.WaterCycleData();
            // The type chooses which Station ids go into the IN list. This text is inserted
            // unescaped, and it only ever comes from these two literals.
            string value = type == "用户类型" ? "10,11,12" : "10,11,12,13,14,15";
            // DATEDIFF(DAY, day, {0}) <= 0 means day >= dateFrom, and DATEDIFF(DAY, day, {1}) >= 0
            // means day <= dateTo, so both ends are inclusive. The MINUTE tests on the style-108
            // time text do the same with startTime and endTime. The window is therefore applied to
            // every day separately.
            string strSql = @"select t.*, b.StationID,c.Name,c.statName from 
                                (select max(Value)-MIN(Value) as Value,convert(varchar(10),ValueTime, 111)as Category,SensorID from HIS 
                               where DATEDIFF(DAY,convert(varchar(10),ValueTime, 111),'{0}')<=0 and DATEDIFF(DAY,convert(varchar(10),ValueTime, 111),'{1}')>=0 
                               and DATEDIFF(MINUTE,convert(varchar(12),ValueTime, 108),'{2}')<=0 and DATEDIFF(MINUTE,convert(varchar(12),ValueTime, 108),'{3}')>=0
                                group by convert(varchar(10),ValueTime, 111),SensorID) t join Sensor b on t.SensorID = b.ID 
                              join (select *, case id when 10 then '工业用户' when 11 then '民用户' when 12 then '工商用户' else '其它' end as statName from Station)c
                             on b.StationID = c.ID where b.StationID in({4}) and b.Name='累计流量' order by Category";
            // Single quotes are doubled so each value stays inside its quoted literal, and null
            // becomes an empty string before Replace.
            strSql = string.Format(strSql, (dateFrom ?? "").Replace("'", "''"), (dateTo ?? "").Replace("'", "''"), (startTime ?? "").Replace("'", "''"), (endTime ?? "").Replace("'", "''"), value);
            try
            {
                DataTable dt = GetScadaTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        supportClasses.WaterCycleItem dateItem = new supportClasses.WaterCycleItem();
                        dateItem.value = QuickConvert.ToDouble(dt.Rows[i]["Value"], 0.0);
                        dateItem.category = QuickConvert.ToStringSafe(dt.Rows[i]["Category"], "");
                        // For 用户类型 the label is the CASE result, which maps ids 10, 11 and 12 to
                        // user groups and any other id to 其它. For any other type the label is the
                        // station Name.
                        dateItem.statName = type == "用户类型" ? QuickConvert.ToStringSafe(dt.Rows[i]["statName"], "") : QuickConvert.ToStringSafe(dt.Rows[i]["Name"], "");
                        dateItem.sensorID = dt.Rows[i]["SensorID"].ToString();
                        item.list.Add(dateItem);
                    }
                }
                // success is true even when no rows match, and the list is then empty.
                item.success = true;
            }
            catch (Exception ex)
            {
                item.success = false;
                item.message = ex.Message;
            }
            return item;
        }


        #endregion

        #region  查询手动水质检测数据
        /// <summary>
        /// Returns the newest manual-test record of each point with PointType 0, chosen by
        /// ROW_NUMBER over CheckTime descending. level is raised once for each indicator outside
        /// its limit. Example: pH 9.5 and COD 35, with everything else within limits, raise level
        /// twice. Temperature and TDS are copied but not graded.
        /// </summary>
        public List<supportClasses.WaterQualityCheckData> QueryManualTestWaterData()
        {
            List<supportClasses.WaterQualityCheckData> list = new List<supportClasses.WaterQualityCheckData>();
            try
            {
                string strSql = @"select * from (select x.*,y.GisCode,y.Name,y.WaterBody,y.X,y.Y,ROW_NUMBER() 
                        over (Partition By x.PointID order by x.CheckTime desc) as row from WaterMonitorData x,
                        WaterMonitorPoint y where x.PointID=y.ID and y.PointType=0) a where a.row=1 order by a.PointID";
                DataTable dt = GetScadaTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        supportClasses.WaterQualityCheckData item = new supportClasses.WaterQualityCheckData();
                        item.pointID = QuickConvert.ToStringSafe(dt.Rows[i]["PointID"], "");
                        item.checkPointName = QuickConvert.ToStringSafe(dt.Rows[i]["Name"], "");
                        item.gisCode = QuickConvert.ToStringSafe(dt.Rows[i]["GisCode"], "");
                        item.x = QuickConvert.ToStringSafe(dt.Rows[i]["X"], "");
                        item.y = QuickConvert.ToStringSafe(dt.Rows[i]["Y"], "");
                        item.waterBody = QuickConvert.ToStringSafe(dt.Rows[i]["waterBody"], "");
                        // Manual tests show the date only, while the online query keeps the full
                        // time down to seconds.
                        item.checkTime = QuickConvert.ToDateTime(dt.Rows[i]["CheckTime"]).ToString("yyyy-MM-dd");
                        item.t = QuickConvert.ToStringSafe(dt.Rows[i]["Temperature"], "");
                        item.ph = QuickConvert.ToStringSafe(dt.Rows[i]["PH"], "");
                        item.udo = QuickConvert.ToStringSafe(dt.Rows[i]["UDO"], "");
                        item.cod = QuickConvert.ToStringSafe(dt.Rows[i]["COD"], "");
                        item.bod5 = QuickConvert.ToStringSafe(dt.Rows[i]["BOD5"], "");
                        item.nh3 = QuickConvert.ToStringSafe(dt.Rows[i]["NH3"], "");
                        item.tp = QuickConvert.ToStringSafe(dt.Rows[i]["TP"], "");
                        item.ylz = QuickConvert.ToStringSafe(dt.Rows[i]["阴离子表面活性剂"], "");
                        item.fdcjq = QuickConvert.ToStringSafe(dt.Rows[i]["粪大肠菌群"], "");
                        item.tds = QuickConvert.ToStringSafe(dt.Rows[i]["TDS"], "");
                        item.yls = QuickConvert.ToStringSafe(dt.Rows[i]["叶绿素"], "");
                        // pH counts as in range from 6 through 9 inclusive, and a value below or
                        // above that range adds one. A blank value is never graded.
                        if (!string.IsNullOrWhiteSpace(item.ph))
                        {
                            if (QuickConvert.ToSingle(item.ph, 0) < 6 || QuickConvert.ToSingle(item.ph, 0) > 9)
                            {
                                item.level++;
                            }

                        }
                        // The dissolved-oxygen check is the only one that fires when a value is
                        // below its limit (3). Every check after it fires when a value is above
                        // its limit.
                        if (!string.IsNullOrWhiteSpace(item.udo) && QuickConvert.ToSingle(item.udo, 0) < 3)
                        {
                            item.level++;
                        }
                        if (!string.IsNullOrWhiteSpace(item.cod) && QuickConvert.ToSingle(item.cod, 0) > 30)
                        {
                            item.level++;
                        }
                        if (!string.IsNullOrWhiteSpace(item.bod5) && QuickConvert.ToSingle(item.bod5, 0) > 6)
                        {
                            item.level++;
                        }
                        if (!string.IsNullOrWhiteSpace(item.nh3) && QuickConvert.ToSingle(item.nh3, 0) > 1.5f)
                        {
                            item.level++;
                        }
                        if (!string.IsNullOrWhiteSpace(item.tp) && QuickConvert.ToSingle(item.tp, 0) > 0.3f)
                        {
                            item.level++;
                        }
                        if (!string.IsNullOrWhiteSpace(item.ylz) && QuickConvert.ToSingle(item.ylz, 0) > 0.3f)
                        {
                            item.level++;
                        }
                        // The limits are COD 30, BOD5 6, NH3 1.5, TP 0.3, 阴离子表面活性剂 0.3, 粪大肠菌群
                        // 20000 and 叶绿素 200. Each comparison is strict, so a value equal to its
                        // limit does not add to level.
                        if (!string.IsNullOrWhiteSpace(item.fdcjq) && QuickConvert.ToSingle(item.fdcjq, 0) > 20000)
                        {
                            item.level++;
                        }
                        if (!string.IsNullOrWhiteSpace(item.yls) && QuickConvert.ToSingle(item.yls, 0) > 200)
                        {
                            item.level++;
                        }
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message. This
                // includes the error thrown when a named column is missing from the result.
                throw new Exception(ex.Message);
            }
            return list;
        }
        #endregion

    #region  查询在线检测数据
        /// <summary>
        /// Uses the same newest-record-per-point query as the manual path, but for PointType 1. It
        /// maps seven more indicator columns and does not compute level. Each of those column names
        /// must exist in WaterMonitorData, since row indexing by an absent name throws.
        /// </summary>
        public List<supportClasses.WaterQualityCheckData> QueryRealMonitorWaterData()
        {
            List<supportClasses.WaterQualityCheckData> list = new List<supportClasses.WaterQualityCheckData>();
            try
            {
                string strSql = @"select * from (select x.*,y.GisCode,y.Name,y.WaterBody,y.X,y.Y,ROW_NUMBER() 
                        over (Partition By x.PointID order by x.CheckTime desc) as row from WaterMonitorData x,
                        WaterMonitorPoint y where x.PointID=y.ID and y.PointType=1) a where a.row=1 order by a.PointID";
                DataTable dt = GetScadaTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        supportClasses.WaterQualityCheckData item = new supportClasses.WaterQualityCheckData();
                        item.pointID = QuickConvert.ToStringSafe(dt.Rows[i]["PointID"], "");
                        item.checkPointName = QuickConvert.ToStringSafe(dt.Rows[i]["Name"], "");
                        item.gisCode = QuickConvert.ToStringSafe(dt.Rows[i]["GisCode"], "");
                        item.x = QuickConvert.ToStringSafe(dt.Rows[i]["X"], "");
                        item.y = QuickConvert.ToStringSafe(dt.Rows[i]["Y"], "");
                        item.waterBody = QuickConvert.ToStringSafe(dt.Rows[i]["waterBody"], "");
                        item.checkTime = QuickConvert.ToDateTime(dt.Rows[i]["CheckTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                        item.t = QuickConvert.ToStringSafe(dt.Rows[i]["Temperature"], "");
                        item.ph = QuickConvert.ToStringSafe(dt.Rows[i]["PH"], "");
                        item.udo = QuickConvert.ToStringSafe(dt.Rows[i]["UDO"], "");
                        item.cod = QuickConvert.ToStringSafe(dt.Rows[i]["COD"], "");
                        item.bod5 = QuickConvert.ToStringSafe(dt.Rows[i]["BOD5"], "");
                        item.nh3 = QuickConvert.ToStringSafe(dt.Rows[i]["NH3"], "");
                        item.tp = QuickConvert.ToStringSafe(dt.Rows[i]["TP"], "");
                        item.ylz = QuickConvert.ToStringSafe(dt.Rows[i]["阴离子表面活性剂"], "");
                        item.fdcjq = QuickConvert.ToStringSafe(dt.Rows[i]["粪大肠菌群"], "");
                        item.tds = QuickConvert.ToStringSafe(dt.Rows[i]["TDS"], "");
                        item.yls = QuickConvert.ToStringSafe(dt.Rows[i]["叶绿素"], "");
                        item.tds_yd = QuickConvert.ToStringSafe(dt.Rows[i]["TDS盐度"], "");
                        item.xfw = QuickConvert.ToStringSafe(dt.Rows[i]["悬浮物"], "");
                        item.hno3 = QuickConvert.ToStringSafe(dt.Rows[i]["HNO3"], "");
                        item.toc = QuickConvert.ToStringSafe(dt.Rows[i]["TOC"], "");
                        item.cond = QuickConvert.ToStringSafe(dt.Rows[i]["COND"], "");
                        item.ss = QuickConvert.ToStringSafe(dt.Rows[i]["SS"], "");
                        item.xd = QuickConvert.ToStringSafe(dt.Rows[i]["硝氮"], "");
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }
        #endregion


        #region 再生水回用分析统计结果
        /// <summary>
        /// GetTimeScale decides the step size. A year scale steps one month at a time with
        /// minPeriod MM, and any other scale steps three days at a time with minPeriod DD. Each
        /// step adds three user-group items for 用户类型, or six district items for any other type.
        /// Each value is a Random draw in the range 0 to 100, rounded to two decimals.
        /// </summary>
        public supportClasses.WaterRecoverStatisListResult GetWaterRecoverStatis(string type, string from, string to)
        {
            supportClasses.WaterRecoverStatisListResult result = new supportClasses.WaterRecoverStatisListResult();
            try
            {
                string vtimescale = GetTimeScale(from, to);
                // Convert.ToDateTime throws on text it cannot parse. The catch below reports that
                // as success false with the exception message.
                DateTime start = Convert.ToDateTime(from);
                DateTime end = Convert.ToDateTime(to);
                result.minPeriod = vtimescale == "year" ? "MM" : "DD";
                // A single Random instance serves the whole call, so every value is drawn from one
                // sequence.
                Random random = new Random();
                if (vtimescale == "year")
                {
                    // The loop stops before end. If to is three months after from, the steps fall
                    // on from, +1 and +2 months, which gives 9 items for 用户类型 or 18 for districts.
                    for (DateTime dt = start; dt < end; dt = dt.AddMonths(1))
                    {

                        if (type == "用户类型")
                        {
                            supportClasses.WaterRecoverRateStatisItem item1 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "工业用户", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item2 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "民用户", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item3 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "工商用户", value = Math.Round(random.NextDouble() * 100, 2) };
                            result.list.AddRange(new supportClasses.WaterRecoverRateStatisItem[] { item1, item2, item3 });
                        }
                        else
                        {
                            //片区
                            supportClasses.WaterRecoverRateStatisItem item1 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "东北部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item2 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "北部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item3 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "生态核心片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item4 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "中部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item5 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "西南部部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item6 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "南部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            result.list.AddRange(new supportClasses.WaterRecoverRateStatisItem[] { item1, item2, item3, item4, item5, item6 });
                        }
                    }
                }
                else
                {
                    // With from and to 10 days apart, the steps fall on days 0, 3, 6 and 9, which
                    // gives 4 steps.
                    for (DateTime dt = start; dt < end; dt = dt.AddDays(3))
                    {
                        if (type == "用户类型")
                        {
                            supportClasses.WaterRecoverRateStatisItem item1 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "工业用户", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item2 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "民用户", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item3 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "工商用户", value = Math.Round(random.NextDouble() * 100, 2) };
                            result.list.AddRange(new supportClasses.WaterRecoverRateStatisItem[] { item1, item2, item3 });
                        }
                        else
                        {
                            //片区
                            supportClasses.WaterRecoverRateStatisItem item1 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "东北部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item2 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "北部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item3 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "生态核心片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item4 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "中部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item5 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "西南部部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            supportClasses.WaterRecoverRateStatisItem item6 = new supportClasses.WaterRecoverRateStatisItem() { valueTime = QuickConvert.ToStringSafe(dt, ""), statisName = "南部综合片区", value = Math.Round(random.NextDouble() * 100, 2) };
                            result.list.AddRange(new supportClasses.WaterRecoverRateStatisItem[] { item1, item2, item3, item4, item5, item6 });
                        }
                    }
                }
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }
        #region 热线工单统计结果
        /// <summary>
        /// Counts 客服事件表 rows grouped by 工单类别 when type is 事件类型. Any other type, including null,
        /// groups by 事件状态 instead. Each group becomes one item holding its count, and the rows are
        /// read through GetPatrolTable.
        /// </summary>
        public supportClasses.EventStatisListResult GetHotlineStatisResult(string type, string from, string to)
        {
            supportClasses.EventStatisListResult result = new supportClasses.EventStatisListResult();
            try
            {
                // The 1=1 base lets either bound join with AND. A blank bound is simply left out,
                // so that side of the range stays open.
                string where = "1=1";
                if (!string.IsNullOrWhiteSpace(from))
                {
                    where += string.Format(" AND 来电时间>='{0}'", from.Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(to))
                {
                    where += string.Format(" AND 来电时间<='{0}'", to.Replace("'", "''"));
                }
                if (type == "事件类型")
                {
                    string strSql = string.Format("select 工单类别,count(*) as 数量 from 客服事件表 where {0} group by 工单类别", where);
                    DataTable dt = GetPatrolTable(strSql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            supportClasses.EventStatisItem item = new supportClasses.EventStatisItem();
                            item.statisName = QuickConvert.ToStringSafe(dt.Rows[i]["工单类别"], "");
                            // The value 0 passed with each count is used for conversion when the
                            // 数量 column cannot be read as an integer.
                            item.value = QuickConvert.ToInt32(dt.Rows[i]["数量"], 0);
                            result.list.Add(item);
                        }
                    }
                }
                else
                {
                    string strSql = string.Format("select 事件状态,count(*) as 数量 from 客服事件表 where {0} group by 事件状态", where);
                    DataTable dt = GetPatrolTable(strSql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            supportClasses.EventStatisItem item = new supportClasses.EventStatisItem();
                            item.statisName = QuickConvert.ToStringSafe(dt.Rows[i]["事件状态"], "");
                            item.value = QuickConvert.ToInt32(dt.Rows[i]["数量"], 0);
                            result.list.Add(item);
                        }
                    }
                }
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        #endregion

        #region 投诉工单统计结果
        /// <summary>
        /// Returns a fixed list chosen by type alone. 事件类型 gives four ticket categories, 所属片区 gives
        /// six districts, and any other value, including null, gives five handling states. Every
        /// value comes from the literals below, and success is set to true after the list is
        /// assigned.
        /// </summary>
        public supportClasses.EventStatisListResult GetComplaintStatisResult(string type, string from, string to)
        {
            supportClasses.EventStatisListResult result = new supportClasses.EventStatisListResult();
            try
            {
                if (type == "事件类型")
                {
                    result.list = new List<supportClasses.EventStatisItem>()
                    {
                        new supportClasses.EventStatisItem(){statisName="再生水开通",value=20},
                        new supportClasses.EventStatisItem(){statisName="水表不准",value=29},
                        new supportClasses.EventStatisItem(){statisName="水管破裂",value=76},
                        new supportClasses.EventStatisItem(){statisName="停水",value=15}
                    };
                }
                else if (type == "所属片区")
                {
                    result.list = new List<supportClasses.EventStatisItem>()
                    {
                        new supportClasses.EventStatisItem(){statisName="东北部综合片区",value=20},
                         new supportClasses.EventStatisItem(){statisName="北部综合片区",value=29},
                          new supportClasses.EventStatisItem(){statisName="生态核心片区",value=76},
                          new supportClasses.EventStatisItem(){statisName="中部综合片区",value=15},
                           new supportClasses.EventStatisItem(){statisName="西南部综合片区",value=9},
                            new supportClasses.EventStatisItem(){statisName="南部综合片区",value=28}
                    };
                }
                else
                {
                    //state
                    result.list = new List<supportClasses.EventStatisItem>()
                    {
                        new supportClasses.EventStatisItem(){statisName="已解决",value=10},
                         new supportClasses.EventStatisItem(){statisName="已延期",value=40},
                          new supportClasses.EventStatisItem(){statisName="超期未解决",value=40},
                          new supportClasses.EventStatisItem(){statisName="超期未处理",value=5},
                          new supportClasses.EventStatisItem(){statisName="误报",value=20}
                    };

                }
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }
        #endregion
        #endregion
    }
}
