/*
 * Reads meter readings from the SCADA database and combines them with DMA area settings to produce
 * curves, volumes, minimum flows, pressure pass rates and a loss index. Most methods first read
 * area sensor rows from the CIV_ tables through DataBaseHelper's default connection. They then run
 * SQL against ConnectionStringManager.SCADAConnectionString on the daily HIS tables, HourCacheData
 * or DayCacheData. Volumes come from differences of cumulative PV readings: inlet sensors count as
 * positive and outlet sensors as negative. Every method except GetHistoryScada passes database
 * errors on as exceptions, built from the errinfo text that DataBaseHelper returns.
 */
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using CityWorkFlow;
using Newtonsoft.Json;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Activation;
namespace CityServer.DMA
{
    /// <summary>
    /// Stateless static helpers: nothing is shared between calls except the connection strings, so
    /// the methods can be called in any order. Higher-level methods such as GetDMASupplyByDate,
    /// QueryDMASupplyWaterByMonth and CalcDMAILI are built on the lower-level queries below them.
    /// </summary>
    public class BaseQuery
    {
        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // A null value becomes an empty string. Each single quote is doubled so the value
            // stays inside a quoted SQL literal; for example ab'c becomes ab''c.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 计算时间间隔类型
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        private static string GetTimeScale(string startTime, string endTime)
        {
            // Both strings must parse as DateTime or a FormatException is thrown. A span of 5 days
            // gives week, exactly 7.0 days still gives week, 20 days gives month and 45 days gives
            // year.
            TimeSpan ts = DateTime.Parse(endTime) - DateTime.Parse(startTime);
            if (ts.TotalDays <= 7)
                return "week";
            else if (ts.TotalDays <= 30)
                return "month";
            else
                return "year";
        }

        /// <summary>
        /// 获取历史曲线数据
        /// </summary>
        public static HistoryScadaData GetHistoryScada(string sensorID, string startTime, string endTime)
        {
            HistoryScadaData result = new HistoryScadaData();
            List<HistoryScadaItem> plotList = new List<HistoryScadaItem>();
            // The list is attached to the result before any query runs, so rows that are read
            // before an exception stay in the returned result.
            result.historyItemList = plotList;
            result.message = "";

            string sql1 = String.Empty;
            string errinfo = "";
            try
            {
                // Both commands below share this one SCADA connection and the same SqlCommand
                // object, which is reused for each query in turn.
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string timeType = GetTimeScale(startTime, endTime);
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        //1.获取当前测点报警线                 
                        cmd.CommandText = String.Format("select * from Sensor where ID  = '{0}'", SqlText(sensorID));
                        // If several Sensor rows match, the last row read wins. If none match, the
                        // limit and name fields keep their default values.
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                result.uplimit = dr["Uplimit"].ToString();
                                result.lowlimit = dr["Lowlimit"].ToString();
                                result.sensorName = dr["Name"].ToString();
                                result.sensorShortName = dr["ShortName"].ToString();
                            }
                        }
                        // The span picks the source table and the minPeriod marker: raw daily
                        // tables up to a week, the hour cache up to a month, and the day cache
                        // beyond that.
                        switch (timeType)
                        {
                            case "week":    //时间跨度在一周以内，查询实时历史数据
                                result.minPeriod = "mm";
                                DateTime dtStart = DateTime.Parse(startTime);
                                DateTime dtEnd = DateTime.Parse(endTime);
                                // Walks every calendar day from the start date to the end date,
                                // both included. A span from 23:00 on one day to 01:00 on the next
                                // therefore touches two day tables.
                                while (dtStart.Date <= dtEnd.Date)
                                {
                                    // The day table name is HIS followed by the four-digit year
                                    // and a two-digit month and day, in the same layout as the
                                    // yyyyMMdd format used elsewhere in this class.
                                    string tablename = "HIS" + dtStart.Year.ToString() + dtStart.Month.ToString().PadLeft(2, '0') + dtStart.Day.ToString().PadLeft(2, '0');
                                    // Days without a table are skipped, so gaps in the archive
                                    // leave gaps in the curve rather than causing an error.
                                    if (DataBaseHelper.ExistTable(tablename, ConnectionStringManager.SCADAConnectionString, out errinfo))
                                    {
                                        // The first existing table starts the SELECT, and each
                                        // later one is appended with UNION ALL. This branch
                                        // filters only by sensor, so each day table contributes
                                        // all of its readings for that sensor, not only those
                                        // between the times given.
                                        if (string.IsNullOrEmpty(sql1))
                                            sql1 = String.Format("select * from [{0}] where sensorID = '{1}'", tablename, SqlText(sensorID));
                                        else
                                            sql1 += String.Format(" union all select * from [{0}] where sensorID = '{1}'", tablename, SqlText(sensorID));
                                    }
                                    dtStart = dtStart.AddDays(1);
                                }
                                // The ORDER BY is appended once, after all unions, so it sorts the
                                // combined result by PT.
                                sql1 += " order by PT asc";
                                break;
                            case "month":   //时间跨度在一月以内，查询小时缓存
                                result.minPeriod = "hh";
                                // The time bounds are compared as text in the SQL, so startTime
                                // and endTime must be in a format that SQL Server can convert to
                                // PT's type.
                                sql1 = String.Format("select * from hourcachedata where sensorID = '{0}' and PT>='{1}' and PT<='{2}' order by PT", SqlText(sensorID), SqlText(startTime), SqlText(endTime));
                                break;
                            default:    //其他情况查询日缓存
                                result.minPeriod = "DD";
                                sql1 = String.Format("select * from daycachedata where sensorID = '{0}' and PT>='{1}' and PT<='{2}' order by PT", SqlText(sensorID), SqlText(startTime), SqlText(endTime));
                                break;
                        }
                        cmd.CommandText = sql1;
                        // Each row becomes one point: PV as the value and PT as the time text, in
                        // the order returned by the query.
                        using (SqlDataReader dr2 = cmd.ExecuteReader())
                        {
                            while (dr2.Read())
                            {
                                HistoryScadaItem plotItem = new HistoryScadaItem();
                                plotItem.value = DBTool.ToDouble(dr2["PV"]);
                                plotItem.valueTime = DBTool.ToString(dr2["PT"]);
                                plotList.Add(plotItem);
                            }
                        }
                    }
                }
                result.success = true;
            }
            catch (Exception ex)
            {
                // Failures are not thrown here: the caller gets success false and the exception
                // message, with any points read so far.
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 是否落在闭合区域
        /// </summary>
        /// <param name="rings">闭合区域坐标点字符串</param>
        /// <param name="x">经度</param>
        /// <param name="y">纬度</param>
        /// <returns></returns>
        public static bool IsPtInPoly(string rings, double x, double y)
        {
            try
            {
                // A null, empty or blank ring string counts as outside.
                if (string.IsNullOrWhiteSpace(rings))
                    return false;
                // The expected JSON is an object with a rings key that holds a list of rings. Each
                // ring is a list of [x, y] pairs, and only the first ring is tested. A missing key
                // or empty list throws, and the exception is passed on.
                Dictionary<string, List<List<List<double>>>> ringsList = JsonConvert.DeserializeObject<Dictionary<string, List<List<List<double>>>>>(rings);
                List<List<double>> dict = ringsList["rings"][0];
                // Fewer than three vertices cannot enclose an area, so the answer is false.
                if (dict.Count < 3)
                    return false;
                // Appends the first vertex again to close the ring. The edge between this copy and
                // the original first vertex never counts as a crossing, because both ends are on
                // the same side of y.
                dict.Add(dict[0]);
                int polySides = 0;
                // Ray casting: j trails i by one vertex, starting at the last one, so every
                // consecutive edge, including the closing edge, is tested once.
                for (int i = 0, n = dict.Count, j = n - 1; i < n; j = i++)
                {
                    // Counts the edge only when its two ends lie on opposite sides of the
                    // horizontal line through y and the crossing point lies to the right of x.
                    // Because of the short-circuit, the division runs only when the two y values
                    // differ.
                    if (dict[i][1] > y != dict[j][1] > y && x < (dict[j][0] - dict[i][0]) * (y - dict[i][1]) / (dict[j][1] - dict[i][1]) + dict[i][0])
                    {
                        polySides++;
                    }
                }
                // An odd count means inside. For the square (0,0),(10,0),(10,10),(0,10), point
                // (5,5) crosses only the x=10 edge, giving 1 and true. Point (15,5) crosses
                // nothing, giving 0 and false.
                if (polySides % 2 != 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any parse or index error is passed on to the caller.
                throw ex;
            }
        }

        /// <summary>
        /// 根据上水传感器ID查询区域用水量
        /// </summary>
        /// <param name="sensorid"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        private static double QueryWaterBySensorID(string sensorid, string from, string to)
        {
            double totalWater = 0;
            try
            {
                // The hour cache is the default source when the span covers more than one date and
                // does not run from midnight to midnight.
                string tablename = "HourCacheData";
                DateTime dtFrom = Convert.ToDateTime(from);
                DateTime dtTo = Convert.ToDateTime(to);
                // When both ends fall on the same date, that day's raw HIS table is used, which
                // has finer readings.
                if (dtFrom.ToString("yyyyMMdd") == dtTo.ToString("yyyyMMdd"))
                {
                    tablename = "HIS" + dtFrom.ToString("yyyyMMdd");
                }
                else
                {
                    // When both ends are at midnight on different dates, the day cache is used. A
                    // range from one midnight to the next therefore reads DayCacheData, while
                    // 08:00 to 08:00 on the next day reads HourCacheData.
                    if (dtFrom.ToString("HH:mm:ss") == dtTo.ToString("HH:mm:ss") && dtFrom.ToString("HH:mm:ss") == "00:00:00")
                        tablename = "DayCacheData";
                }
                // The upper bound is moved 3 seconds later and reformatted, so a reading stamped
                // up to 3 seconds after to is still included. The from value is used as passed in.
                to = dtTo.AddSeconds(3).ToString("yyyy-MM-dd HH:mm:ss");
                from = SqlText(from);
                sensorid = SqlText(sensorid);
                string errinfo = "";
                // If the chosen table does not exist, the volume stays 0 and no error is raised.
                if (DataBaseHelper.ExistTable(tablename, ConnectionStringManager.SCADAConnectionString, out errinfo))
                {
                    // t1 is the earliest reading in range and t2 the latest one for the same
                    // sensor. For a cumulative meter, last PV minus first PV is the volume over
                    // the period; for example, 1350.25 - 1200.5 = 149.75.
                    DataTable dt_shuiliang = DataBaseHelper.ExecuteDataTable("select t2.PV-t1.PV supply from (SELECT TOP 1 * FROM " + tablename + " WHERE SensorID='" + sensorid + "' and PT>='" + from + "' and PT<='" + to + "' ORDER BY PT) t1,(SELECT TOP 1 * FROM " + tablename + " WHERE SensorID='" + sensorid + "' and PT>='" + from + "' and PT<='" + to + "' ORDER BY PT DESC) t2 where t1.SensorID=t2.SensorID", ConnectionStringManager.SCADAConnectionString, out errinfo);
                    if (!string.IsNullOrEmpty(errinfo))
                    {
                        throw new Exception(errinfo);
                    }
                    if (dt_shuiliang.Rows.Count > 0)
                    {
                        // With no readings in range, the join returns no rows and the result stays
                        // 0. Otherwise the difference is rounded to 2 decimals.
                        totalWater = Math.Round(DBTool.ToDouble(dt_shuiliang.Rows[0]["supply"]), 2);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalWater;
        }

        /// <summary>
        /// Uses the same table choice and the same 3-second widening as QueryWaterBySensorID, but
        /// returns both readings instead of their difference.
        /// </summary>
        public static SummaryInfo QueryWaterBySensorID2(string sensorid, string from, string to)
        {
            SummaryInfo info = new SummaryInfo();
            try
            {
                string tablename = "HourCacheData";
                DateTime dtFrom = Convert.ToDateTime(from);
                DateTime dtTo = Convert.ToDateTime(to);
                if (dtFrom.ToString("yyyyMMdd") == dtTo.ToString("yyyyMMdd"))
                {
                    tablename = "HIS" + dtFrom.ToString("yyyyMMdd");
                }
                else
                {
                    if (dtFrom.ToString("HH:mm:ss") == dtTo.ToString("HH:mm:ss") && dtFrom.ToString("HH:mm:ss") == "00:00:00")
                        tablename = "DayCacheData";
                }
                to = dtTo.AddSeconds(3).ToString("yyyy-MM-dd HH:mm:ss");
                from = SqlText(from);
                sensorid = SqlText(sensorid);
                string errinfo = "";
                if (DataBaseHelper.ExistTable(tablename, ConnectionStringManager.SCADAConnectionString, out errinfo))
                {
                    // Here max is the latest reading by time and min is the earliest reading,
                    // whatever their sizes. Both stay at their SummaryInfo defaults when there are
                    // no readings.
                    DataTable dt_shuiliang = DataBaseHelper.ExecuteDataTable("select t2.PV max,t1.PV min from (SELECT TOP 1 * FROM " + tablename + " WHERE SensorID='" + sensorid + "' and PT>='" + from + "' and PT<='" + to + "' ORDER BY PT) t1,(SELECT TOP 1 * FROM " + tablename + " WHERE SensorID='" + sensorid + "' and PT>='" + from + "' and PT<='" + to + "' ORDER BY PT DESC) t2 where t1.SensorID=t2.SensorID", ConnectionStringManager.SCADAConnectionString, out errinfo);
                    if (!string.IsNullOrEmpty(errinfo))
                    {
                        throw new Exception(errinfo);
                    }
                    if (dt_shuiliang.Rows.Count > 0)
                    {
                        info.max= Math.Round(DBTool.ToDouble(dt_shuiliang.Rows[0]["max"]), 2);
                        info.min = Math.Round(DBTool.ToDouble(dt_shuiliang.Rows[0]["min"]), 2);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return info;

        }

        /// <summary>
        /// 根据DMA和时间段计算供水量
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static double QueryDMASupplyWaterByTimeSpan(string dmaid, string from, string to)
        {
            double totalWater = 0;
            try
            {
                string errinfo = "";
                // Selects this area's cumulative flow sensors that are placed at an inlet (入口) or
                // an outlet (出口).
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID='{2}' and (计量方位='入口' or 计量方位='出口')", "流量", "累计", SqlText(dmaid)), out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        // Inlet volumes are added and outlet volumes subtracted. For example, an
                        // inlet of 500 and an outlet of 120 give a net supply of 380 into the
                        // area.
                        int IorO = 1;
                        if (r["计量方位"].ToString() == "出口")
                            IorO = -1;
                        totalWater += QueryWaterBySensorID(r["SensorID"].ToString(), from, to) * IorO;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalWater;
        }

        /// <summary>
        /// DMA日供水量
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static double GetDMASupplyByDate(string dmaid, string date)
        {
            double totalWater = 0;
            try
            {
                // The day becomes the range from that date's midnight to the next date's midnight.
                // As both ends fall at midnight on different dates, QueryWaterBySensorID reads
                // DayCacheData.
                DateTime dtime0 = DateTime.Parse(date);
                string from = dtime0.ToString("yyyy-MM-dd");
                dtime0 = DateTime.Parse(date);
                dtime0 = dtime0.AddDays(1);
                string to = dtime0.ToString("yyyy-MM-dd");
                // Any time part of date is dropped, so a value such as a date at 15:30 still
                // covers the whole day.
                totalWater = QueryDMASupplyWaterByTimeSpan(dmaid, from, to);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalWater;
        }

        /// <summary>
        /// 后台程序计算的DMA日供水量
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static double GetDMASupplyByDate2(string dmaid, string date)
        {
            double totalWater = 0;
            try
            {
                string errinfo = "";
                // Reads a value already stored in the daily statistics table instead of computing
                // it from readings. It returns 0 when there is no row for that area and date.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select 累计供水量 from CIV_DMA_OPER_DAYSTAT where AreaID='" + SqlText(dmaid) + "' and 日期='" + SqlText(date) + "'", out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt.Rows.Count > 0)
                {
                    totalWater = DBTool.ToDouble(dt.Rows[0]["累计供水量"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalWater;
        }

        /// <summary>
        /// 获取下级DMA日供水量
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static double GetChildDMASupplyByDate(string dmaid, string date)
        {
            double totalWater = 0;
            try
            {

                string errinfo = "";
                // Only child areas whose delete flag is 0 or NULL are included.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select ID from CIV_DMA_AREA where ParentID='" + SqlText(dmaid) + "' and (是否删除=0 or 是否删除 is null)", out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                // With no child areas the method returns 0 before date is parsed, so an invalid
                // date does not fail in that case.
                if (dt.Rows.Count <= 0)
                    return totalWater;
                DateTime dtime0 = DateTime.Parse(date);
                string from = dtime0.ToString("yyyy-MM-dd");
                dtime0 = DateTime.Parse(date);
                dtime0 = dtime0.AddDays(1);
                string to = dtime0.ToString("yyyy-MM-dd");
                foreach (DataRow r in dt.Rows)
                {
                    // Each child's net inlet-minus-outlet supply for the day is added, so every
                    // child runs its own sensor and volume queries.
                    totalWater += QueryDMASupplyWaterByTimeSpan(r["ID"].ToString(), from, to);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalWater;
        }

        /// <summary>
        /// 后台程序计算的DMA日供水量
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static double GetChildDMASupplyByDate2(string dmaid, string date)
        {
            double totalWater = 0;
            try
            {
                string errinfo = "";
                // Sums the stored daily totals of all non-deleted children in one query. An
                // aggregate without GROUP BY always returns one row, even when no child matches.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select sum(累计供水量) supply from CIV_DMA_OPER_DAYSTAT a where 日期='" + SqlText(date) + "' and exists (select ID from CIV_DMA_AREA b where a.AreaID=b.ID and b.ParentID='" + SqlText(dmaid) + "' and (b.是否删除=0 or b.是否删除 is null))", out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt.Rows.Count > 0)
                {
                    totalWater = DBTool.ToDouble(dt.Rows[0]["supply"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalWater;
        }

        /// <summary>
        /// 查询DMA日最小流量
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static HistoryScadaItem QueryDMAMnfByDate(string dmaid, string date)
        {
            HistoryScadaItem item = new HistoryScadaItem();
            try
            {
                string errinfo = "";
                // Uses the instantaneous (瞬时) flow sensors at inlets and outlets. It returns null
                // when the area has none.
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID='{2}' and (计量方位='入口' or 计量方位='出口')", "流量", "瞬时", SqlText(dmaid)), out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt1.Rows.Count <= 0)
                    return null;
                // Only that date's raw HIS table is searched, within the window set by
                // BaseParam.StartMNFTime and BaseParam.EndMNFTime on that date.
                string tb = "HIS" + Convert.ToDateTime(date).ToString("yyyyMMdd");
                string from = Convert.ToDateTime(date).ToString("yyyy-MM-dd") + " " + BaseParam.StartMNFTime;
                string to = Convert.ToDateTime(date).ToString("yyyy-MM-dd") + " " + BaseParam.EndMNFTime;
                // A missing day table gives null rather than an error.
                if (DataBaseHelper.ExistTable(tb, ConnectionStringManager.SCADAConnectionString, out errinfo))
                {
                    List<string> v1 = new List<string>();
                    List<string> v2 = new List<string>();
                    foreach (DataRow r in dt1.Rows)
                    {
                        int IorO = 1;
                        if (r["计量方位"].ToString() == "出口")
                            IorO = -1;
                        // Builds one signed term per sensor. MAX picks that sensor's PV at each
                        // PT, and ISNULL turns a missing reading into 0. For example, inlet PV 40
                        // and outlet PV 12 at the same PT give 40*1 + 12*-1 = 28.
                        v1.Add("ISNULL(MAX(case SensorID when '" + r["SensorID"].ToString() + "' then PV*" + IorO.ToString() + " else null end),0) ");
                        v2.Add("SensorID='" + r["SensorID"].ToString() + "'");
                    }
                    // Grouping by PT gives one row per timestamp, with V as the net flow into the
                    // area at that moment. The rows come back in no set order.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select PT,{0} V from {1} where pt>='{2}' and pt<='{3}' and ({4}) group by PT",
                        string.Join("+", v1),
                        tb,
                        from,
                        to,
                        string.Join(" or ", v2)), ConnectionStringManager.SCADAConnectionString, out errinfo);
                    if (!string.IsNullOrEmpty(errinfo))
                    {
                        throw new Exception(errinfo);
                    }
                    // Starts from the first row and keeps the smallest V. For V values 35.2, 28.7
                    // and 30.1, the result is 28.7 with the second row's time.
                    if (dt.Rows.Count > 0)
                    {
                        item.valueTime = DBTool.ToDateString(dt.Rows[0]["PT"]);
                        item.value = Math.Round(DBTool.ToDouble(dt.Rows[0]["V"]), 2);
                        foreach (DataRow r in dt.Rows)
                        {
                            // The strict greater-than keeps the first row found on a tie. Each new
                            // value is compared against the already rounded current minimum.
                            if (item.value > DBTool.ToDouble(r["V"]))
                            {
                                item.value = Math.Round(DBTool.ToDouble(r["V"]), 2);
                                item.valueTime = DBTool.ToDateString(r["PT"]);
                            }
                        }
                    }
                    else
                        return null;
                }
                else
                    return null;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return item;
        }

        /// <summary>
        /// 计算DMA压力合格率
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="month"></param>
        /// <param name="standardPressure"></param>
        /// <returns></returns>
        public static HistoryScadaItem CalcDMAPressPassRate(string dmaid, string month = "", double standardPressure = 0)
        {
            HistoryScadaItem mapr = new HistoryScadaItem();
            try
            {
                string errinfo = "";
                // Selects all instantaneous pressure (压力) sensors of the area, wherever they are
                // placed.
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID='{2}'", "压力", "瞬时", SqlText(dmaid)), out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt1.Rows.Count <= 0)
                    return null;
                Dictionary<string, double> pressdict = new Dictionary<string, double>();
                // The caller's standardPressure is used only when it is positive and the area has
                // exactly one pressure sensor, placed at an inlet. In every other case each
                // sensor's own 最小值 is the threshold.
                if (standardPressure > 0 && dt1.Rows.Count == 1 && DBTool.ToString(dt1.Rows[0]["计量方位"]) == "入口")
                    pressdict[DBTool.ToString(dt1.Rows[0]["SensorID"])] = standardPressure;
                else
                {
                    foreach (DataRow r in dt1.Rows)
                    {
                        // Sensors whose 最小值 is not positive are left out of both counts. A
                        // repeated SensorID keeps the last threshold.
                        if (DBTool.ToDouble(r["最小值"]) > 0)
                            pressdict[DBTool.ToString(r["SensorID"])] = DBTool.ToDouble(r["最小值"]);
                    }
                }
                // With no sensor that has a threshold, there is no rate and null is returned.
                if (pressdict.Count <= 0)
                    return null;
                if (string.IsNullOrEmpty(month))
                {
                    // An empty month means the previous calendar month, in yyyy-MM form.
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                string from = month + "-01";
                // Covers the whole calendar month: for a 30-day month, from day 01 up to 23:59:59
                // on day 30.
                string to = DateTime.Parse(from).AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59";
                List<string> v1 = new List<string>();
                List<string> v2 = new List<string>();
                foreach (string k in pressdict.Keys)
                {
                    v1.Add("SensorID='" + k + "'");
                    // A reading passes when its PV is at least that sensor's own threshold.
                    v2.Add("(SensorID='" + k + "' and PV>=" + pressdict[k].ToString() + ")");
                }
                // Counts every hour-cache reading of the chosen sensors in the month. This count
                // is the denominator.
                int total = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(*) from HourCacheData where pt>='{0}' and pt<='{1}' and ({2})"
                    , SqlText(from), SqlText(to), string.Join(" or ", v1)),
                     ConnectionStringManager.SCADAConnectionString, out errinfo));
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                // No readings gives null, which also avoids dividing by zero below.
                if (total <= 0)
                {
                    return null;
                }
                int passNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(*) from HourCacheData where pt>='{0}' and pt<='{1}' and ({2})"
                    , SqlText(from), SqlText(to), string.Join(" or ", v2)),
                     ConnectionStringManager.SCADAConnectionString, out errinfo));
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                // The pass rate is the share of passing readings, rounded to 3 decimals. For
                // example, 684 of 720 gives 0.95.
                mapr.value = Math.Round(passNum * 1.0 / total, 3);
                mapr.valueTime = month;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return mapr;
        }

        /// <summary>
        /// DMA内平均压力
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static double CalcAvgInPress(string dmaid, string from, string to)
        {
            double avgpress = 0;
            try
            {
                string errinfo = "";
                // Only inlet (入口) instantaneous pressure sensors are averaged.
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID='{2}' and 计量方位='{3}'",
                    "压力", "瞬时", SqlText(dmaid), "入口"), out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt1.Rows.Count <= 0)
                    return avgpress;
                List<string> v1 = new List<string>();
                foreach (DataRow r in dt1.Rows)
                {
                    v1.Add("SensorID='" + r["SensorID"].ToString() + "'");
                }
                // Averages PV over all matching hour-cache rows of all these sensors together, so
                // a sensor with more rows has more weight.
                avgpress = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(string.Format("select avg(pv) press from HourCacheData where PT>='{0}' and PT<='{1}' and ({2})"
                    , SqlText(from), SqlText(to), string.Join(" or ", v1)),
                     ConnectionStringManager.SCADAConnectionString, out errinfo));
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                // A zero or negative average is reported as 0. Callers such as CalcDMAILI treat 0
                // as no data.
                if (avgpress <= 0)
                    return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return avgpress;
        }

        /// <summary>
        /// 按月统计总供水量
        /// </summary>
        /// <param name="queryMonth"></param>
        /// <returns></returns>
        public static double QueryWholeSupplyWaterByMonth(string queryMonth)
        {
            double totalWater = 0;
            try
            {
                if (string.IsNullOrEmpty(queryMonth))
                {
                    // An empty month means the previous calendar month.
                    queryMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                // The range comes from BaseParam's supply-cycle bounds for the month, not from the
                // calendar month's first and last day.
                string from = BaseParam.StartMonthSupplyCycle(queryMonth);
                string to = BaseParam.EndMonthSupplyCycle(queryMonth);
                string errinfo = "";
                // Selects cumulative outflow (出水累流) sensors at stations of the water-plant (水厂)
                // type, and skips sensors whose name contains 反向 (reverse).
                DataTable dt1 = DataBaseHelper.ExecuteDataTable("select c.* from stationtype a,station b,sensor c,sensortype d where a.name='水厂' and a.id=b.stationtypeid and b.id=c.stationid and c.sensortypeid=d.id and d.name='出水累流' and c.name not like '%反向%'", ConnectionStringManager.SCADAConnectionString, out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                foreach (DataRow r in dt1.Rows)
                {
                    // Plant outflows are added without any sign, and each sensor picks its own
                    // table through QueryWaterBySensorID.
                    totalWater += QueryWaterBySensorID(r["ID"].ToString(), from, to);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalWater;
        }

        /// <summary>
        /// DMA按月统计供水量
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="queryMonth"></param>
        /// <returns></returns>
        public static double QueryDMASupplyWaterByMonth(string dmaid, string queryMonth)
        {
            double totalWater = 0;
            try
            {
                // Unlike QueryWholeSupplyWaterByMonth, an empty queryMonth gets no default here
                // and is passed to BaseParam as it is.
                string from = BaseParam.StartMonthSupplyCycle(queryMonth);
                string to = BaseParam.EndMonthSupplyCycle(queryMonth);
                totalWater = QueryDMASupplyWaterByTimeSpan(dmaid, from, to);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalWater;
        }

        /// <summary>
        /// 计算月DMA漏损率
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public static HistoryScadaItem CalcDMAILI(string dmaid, string month = "")
        {
            HistoryScadaItem item = new HistoryScadaItem();
            try
            {
                if (string.IsNullOrEmpty(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                DateTime dtime = Convert.ToDateTime(month + "-01");
                // The average inlet pressure is taken over the calendar month. Without inlet
                // pressure data the method returns null.
                double avgpress = CalcAvgInPress(dmaid, month + "-01", dtime.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59");
                if (avgpress <= 0)
                    return null;
                string errinfo = "";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_AREA where ID='{0}'", SqlText(dmaid)), out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt1.Rows.Count <= 0)
                    return null;
                // 管网长度 is the total network length, 干管长度 the trunk main length and 服务支管个数 a count
                // of service connections. The total length must be positive to continue.
                double gwlength = DBTool.ToDouble(dt1.Rows[0]["管网长度"]);
                double ggwlength = DBTool.ToDouble(dt1.Rows[0]["干管长度"]);
                int fwzglength = DBTool.ToInt(dt1.Rows[0]["服务支管个数"]);
                if (gwlength <= 0)
                    return null;
                // The month's water balance row must exist, must not be deleted, and must give a
                // positive 漏损总量 (loss total).
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_WATER_BALANCE where AreaID='{0}' and 年月='{1}' and (是否删除=0 or 是否删除 is null)", SqlText(dmaid), SqlText(month)), out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt.Rows.Count <= 0)
                    return null;
                double losssupply = DBTool.ToDouble(dt.Rows[0]["漏损总量"]);
                if (losssupply <= 0)
                    return null;
                // Example: trunk 2, connections 100, total length 5, avgpress 0.3 gives (36 + 80 +
                // 75) * 0.3 * 100 / 1000 = 5.73.
                double estimatedloss = (18 * ggwlength + 0.8 * fwzglength + 25 * (gwlength - ggwlength)) * avgpress * 100 / 1000;
                if (estimatedloss == 0)
                    return null;
                // The per-day estimate is scaled by the days in the month. In the example, 5.73 *
                // 30 = 171.9, and a loss of 860 gives 860 / 171.9, which rounds to 5.0.
                double iliValue = losssupply * 1.0 / (estimatedloss * DateTime.DaysInMonth(dtime.Year, dtime.Month));
                item.value = Math.Round(iliValue, 2);
                item.valueTime = month;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return item;
        }

        /// <summary>
        /// DMA小时供水量
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="date">查询日期</param>
        /// <param name="beginTime">起始时间 00:00:00</param>
        /// <returns></returns>
        public static Dictionary<string, double> QueryDMATimeFlow(string dmaid, string date, string beginTime)
        {
            Dictionary<string, double> timeflows = new Dictionary<string, double>();
            try
            {
                string sql = "";
                string errinfo = "";
                sql = string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID='{2}' and (计量方位='入口' or 计量方位='出口')", "流量", "累计", SqlText(dmaid));
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                if (dt1.Rows.Count <= 0)
                    return timeflows;
                // The range runs from beginTime on date up to the following midnight. Only hours
                // from beginTime onward get a slot.
                DateTime from = DateTime.Parse(date + " " + beginTime);
                DateTime to = DateTime.Parse(date).AddDays(1);
                string from1 = from.ToString("yyyy-MM-dd HH:mm:ss");
                string to1 = to.ToString("yyyy-MM-dd");
                // Pre-fills one zero-valued key per hour, written as a two-digit hour followed by
                // 时. A beginTime of 06:00:00 gives the keys 06时 to 23时, so hours without data
                // still appear.
                while (from < to)
                {
                    timeflows[from.Hour.ToString().PadLeft(2, '0') + "时"] = 0;
                    from = from.AddHours(1);
                }
                List<string> v1 = new List<string>();
                List<string> v2 = new List<string>();
                foreach (DataRow r in dt1.Rows)
                {
                    int IorO = 1;
                    if (r["计量方位"].ToString() == "出口")
                        IorO = -1;
                    // The CASE branch maps each SensorID to its signed hourly volume, with inlets
                    // positive and outlets negative.
                    v2.Add("when '" + r["SensorID"].ToString() + "' then ysl*" + IorO.ToString());
                    v1.Add("b.SensorID='" + r["SensorID"].ToString() + "'");
                }
                // Pairs each reading b with the same sensor's reading a exactly one hour later, so
                // a.pv - b.pv is the volume for the hour starting at b.pt. ROW_NUMBER keeps only
                // the earliest such pair per sensor and hour of day.
                sql = "select * from (select a.SensorID,a.pv-b.pv ysl,DATEPART(hh,b.pt) h,ROW_NUMBER() over (partition by b.SensorID,DATEPART(hh,b.pt) order by b.pt) r from HourCacheData a,HourCacheData b where a.SensorID=b.SensorID and a.pt=DATEADD(hh, 1, b.pt) and (" + string.Join(" or ", v1) + ") and b.pt>='" + from1 + "' and b.pt<'" + to1 + "') x where x.r<=1";
                // Adds the signed volumes of all sensors for each hour. For example, an inlet
                // going from 1000 to 1042 and an outlet adding 10 give 32 for that hour.
                sql = string.Format("select sum(case SensorID {0} end) sum_ysl,h from ({1}) x group by x.h order by x.h", string.Join(" ", v2), sql);
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Query results overwrite the zero placeholders. Hours missing a reading pair
                    // keep 0.
                    timeflows[dt.Rows[i]["h"].ToString().PadLeft(2, '0') + "时"] = Math.Round(DBTool.ToDouble(dt.Rows[i]["sum_ysl"]), 2);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return timeflows;
        }

        /// <summary>
        /// 传感器小时供水量
        /// </summary>
        /// <param name="sensorid"></param>
        /// <param name="date"></param>
        /// <param name="beginTime"></param>
        /// <returns></returns>
        public static Dictionary<string, double> QuerySensorTimeFlow(string sensorid, string date, string beginTime)
        {
            Dictionary<string, double> timeflows = new Dictionary<string, double>();
            try
            {
                string errinfo = "";
                DateTime from = DateTime.Parse(date + " " + beginTime);
                DateTime to = DateTime.Parse(date).AddDays(1);
                string from1 = from.ToString("yyyy-MM-dd HH:mm:ss");
                string to1 = to.ToString("yyyy-MM-dd");
                while (from < to)
                {
                    timeflows[from.Hour.ToString().PadLeft(2, '0') + "时"] = 0;
                    from = from.AddHours(1);
                }
                // The same one-hour self-join as QueryDMATimeFlow, but for one sensor and without
                // a sign, keeping the earliest pair in each hour of day.
                string sql = "select * from (select a.pv-b.pv sum_ysl,DATEPART(hh,b.pt) h,ROW_NUMBER() over (partition by DATEPART(hh,b.pt) order by b.pt) r from HourCacheData a,HourCacheData b where a.SensorID=b.SensorID and a.pt=DATEADD(hh, 1, b.pt) and a.SensorID='" + SqlText(sensorid) + "' and b.pt>='" + from1 + "' and b.pt<'" + to1 + "') x where x.r<=1";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errinfo);
                if (!string.IsNullOrEmpty(errinfo))
                {
                    throw new Exception(errinfo);
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each hour's volume replaces its zero placeholder, rounded to 2 decimals.
                    timeflows[dt.Rows[i]["h"].ToString().PadLeft(2, '0') + "时"] = Math.Round(DBTool.ToDouble(dt.Rows[i]["sum_ysl"]), 2);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return timeflows;
        }
    }
}
