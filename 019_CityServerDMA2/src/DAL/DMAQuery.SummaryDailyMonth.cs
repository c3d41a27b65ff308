/*
 * Builds water-supply report data for metering areas from two databases, reached through the SCADA
 * and DMA connections. The trend method turns each sensor's PV readings into differences between
 * consecutive readings, bucketed by hour, day or month. It adds min, max, average and an
 * offset-adjusted total, and returns a JObject that carries statusCode and errMsg. The daily and
 * monthly summaries first list areas through FormatSqlByLevel, which builds one recursive
 * area-tree query filtered by level plus an optional where fragment. They then run further queries
 * per area and fill one model each. The trend method reports failures inside its result, while the
 * other public methods throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using CityServer.DMA.SupportClasses;
namespace CityServer.DMA2.DAL
{
    /// <summary>
    /// DMA查询相关的数据访问类
    /// </summary>
    public partial class DMAQuery
    {
        /// <summary>
        /// Returns, per sensor ID in the comma-separated IDs, the per-bucket increments and their
        /// statistics. type "day" buckets by hour, "month" by calendar day and "year" by month.
        /// </summary>
        public JObject GetSensorValueCurveOfTrend(string IDs, string startTime, string endTime, string type)
        {
            // Defaults describe success with empty data. Each early return below overwrites only
            // errMsg and statusCode.
            JObject result = new JObject();
            result["errMsg"] = "";
            result["statusCode"] = "0000";
            result["data"] = new JObject();
            JObject data = new JObject();
            string errMsg = "";

            try
            {
                string[] split = IDs.Split(',');
                //获取传感器对应站点
                DataTable dt = DataBaseHelper.ExecuteDataTable("select st.Name,s.ID from Station st join Sensor s on st.ID = s.StationID where s.ID in ('" + string.Join("','", split.Select(s => EscapeSqlLiteral(s))) + "')", SCADA, out errMsg);
                Dictionary<string, string> dicSensorSt = new Dictionary<string, string>();
                foreach (DataRow dr in dt.Rows)
                {
                    dicSensorSt[DBTool.ToString(dr["ID"])] = DBTool.ToString(dr["Name"]);
                }

                // Only "day" reads the hourly cache. "month", "year" and any other type read the
                // daily cache.
                string tableName = "HourCacheData";
                if (type == "day") { tableName = "HourCacheData"; }
                else { tableName = "DayCacheData"; }
                // The extra hour, day, month and year columns are what the bucket keys below are
                // built from.
                string sql = "select *,DATEPART(HOUR,PT) as h,DATEPART(DAY,PT) as d,DATEPART(MONTH,PT) as m,DATEPART(YEAR,PT) as y from " + tableName + " where 1=1";
                // An empty ID list stops here with status 0001 before any cache query runs.
                if (string.IsNullOrWhiteSpace(IDs))
                {
                    result["errMsg"] = "请选择传感器！";
                    result["statusCode"] = "0001";
                    return result;
                }
                else
                {
                    sql = sql + " and SensorID in ('" + string.Join("','", split.Select(s => EscapeSqlLiteral(s))) + "')";
                }
                //判断开始结束时间
                if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
                {
                    startTime = DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd");
                    endTime = DateTime.Now.ToString("yyyy-MM-dd");
                }
                //查询开始结束时间
                sql = sql + " and PT between '" + EscapeSqlLiteral(startTime) + "' and '" + EscapeSqlLiteral(endTime) + "'";

                // Sorting by sensor then time is the order the difference loops below read the
                // rows in.
                sql += " order by SensorID,PT";
                dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result["errMsg"] = errMsg;
                    result["statusCode"] = "0001";
                    return result;
                }

                // An offset row only matches when its start_time and end_time equal the query's
                // bounds exactly, after any defaulting above.
                sql = "select * from CIV_DMA2_SENSOR_OFFSET_VALUE where 1=1 and sensor_id in ('" + string.Join("','", split.Select(s => EscapeSqlLiteral(s))) + "') and start_time = '" + EscapeSqlLiteral(startTime) + "' and end_time = '" + EscapeSqlLiteral(endTime) + "'";
                DataTable dtSensorOffset = DataBaseHelper.ExecuteDataTable(sql, DMA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result["errMsg"] = errMsg;
                    result["statusCode"] = "0001";
                    return result;
                }
                // Iterates the requested IDs, not the returned rows, so a sensor with no data
                // still gets an entry with zeros.
                foreach (string id in split)
                {
                    JObject temp = new JObject();
                    temp["指标值"] = new JObject();
                    JObject target = new JObject();
                    // Sentinel starting values. They are replaced by the first increment or reset
                    // to 0 further down.
                    double min = Double.MaxValue;
                    string minTime = "";
                    double max = Double.MinValue;
                    string maxTime = "";
                    double avg = 0;
                    double sum = 0;
                    double offsetValue = 0;
                    int offsetId = 0;

                    string mapName = id;
                    if (dicSensorSt.ContainsKey(id))
                    {
                        mapName = dicSensorSt[id];
                    }

                    if (type != "year")
                    {
                        DataRow[] drEach = dt.Select("SensorID='" + id + "'");
                        int count = 0;
                        // n rows give n-1 increments, each labelled with the earlier row's time.
                        // For PV 100, 104.5, 110 at hours 8, 9, 10, this gives "08:00~09:00"=4.5
                        // and "09:00~10:00"=5.5, with sum 10, count 2 and average 5.
                        for (int i = 0; i < drEach.Length - 1; i++)
                        {
                            DataRow dr = drEach[i];
                            double cz = DBTool.ToDouble(drEach[i + 1]["PV"]) - DBTool.ToDouble(dr["PV"]);
                            string key = "";
                            count++;
                            if (type == "day")
                            {
                                int h = DBTool.ToInt(dr["h"]);
                                // Hour 23 gives the label "23:00~24:00".
                                key = h.ToString().PadLeft(2, '0') + ":00~" + (h + 1).ToString().PadLeft(2, '0') + ":00";
                            }
                            if (type == "month")
                            {
                                int d = DBTool.ToInt(dr["d"]);
                                int m = DBTool.ToInt(dr["m"]);
                                // Keys have no year, so the same day in two years shares a key.
                                // The later value wins in target, but both still count toward sum
                                // and count.
                                key = m + "月" + d + "号";
                            }
                            target[key] = Math.Round(cz, 3, MidpointRounding.AwayFromZero);
                            // Strict comparisons mean ties keep the earliest bucket as minTime or
                            // maxTime.
                            if (cz > max) { max = cz; maxTime = key; }
                            if (cz < min) { min = cz; minTime = key; }
                            sum += cz;
                        }

                        // Only the first matching offset row is used. With none, the offset stays
                        // 0 and its id stays 0.
                        DataRow[] drO = dtSensorOffset.Select("sensor_id='" + id + "'");
                        if (drO != null && drO.Length > 0)
                        {
                            DataRow dr1 = drO[0];
                            offsetValue = DBTool.ToDouble(dr1["offset_value"]);
                            offsetId = DBTool.ToInt(dr1["id"]);
                        }

                        // With fewer than two rows no increment exists, so the sentinels fall back
                        // to 0 and the time labels stay empty.
                        min = min == Double.MaxValue ? 0 : min;
                        max = max == Double.MinValue ? 0 : max;
                        avg = count == 0 ? 0 : Math.Round(sum / count, 3);
                        temp["指标值"] = target;
                        temp["最小值"] = Math.Round(min, 3, MidpointRounding.AwayFromZero);
                        temp["最小值时间"] = minTime;
                        temp["最大值"] = Math.Round(max, 3, MidpointRounding.AwayFromZero);
                        temp["最大值时间"] = maxTime;
                        temp["平均值"] = avg;
                        // The total is the raw sum plus the stored offset. For example, sum 10
                        // with offset -0.5 reports 9.5.
                        temp["合计值"] = Math.Round((sum + offsetValue), 3, MidpointRounding.AwayFromZero);
                        temp["偏差值"] = offsetValue;
                        temp["偏差值id"] = offsetId;
                    }
                    else
                    {
                        int count = 0;
                        // Steps one month at a time from startTime, including any step that lands
                        // on or before endTime. Buckets start on startTime's own day, so a start
                        // on the 15th gives windows running from the 15th to the 15th.
                        for (DateTime dt1 = DateTime.Parse(startTime); dt1 <= DateTime.Parse(endTime); dt1 = dt1.AddMonths(1))
                        {
                            count++;
                            string endDt = dt1.ToString("yyyy-MM-dd");
                            string endDt1 = dt1.AddMonths(1).ToString("yyyy-MM-dd");
                            string key = dt1.Year + "年" + dt1.Month + "月";
                            // PT is compared against yyyy-MM-dd strings. Each window includes its
                            // first day and excludes the next window's first day.
                            DataRow[] drEach = dt.Select("SensorID='" + id + "' and PT>='" + endDt + "' and PT<'" + endDt1 + "'");
                            // A month's value is its last PV minus its first PV. A bucket with
                            // no rows or a single row gives 0.
                            double cz = drEach.Length == 0 ? 0 : DBTool.ToDouble(drEach[drEach.Length - 1]["PV"]) - DBTool.ToDouble(drEach[0]["PV"]);
                            // Each month is rounded before it is summed. The non-year branch sums
                            // unrounded increments instead.
                            cz = Math.Round(cz, 3, MidpointRounding.AwayFromZero);
                            sum += cz;
                            if (cz > max) { max = cz; maxTime = key; }
                            if (cz < min) { min = cz; minTime = key; }
                            target[key] = cz;
                        }
                        DataRow[] drO = dtSensorOffset.Select("sensor_id='" + id + "'");
                        if (drO != null && drO.Length > 0)
                        {
                            DataRow dr1 = drO[0];
                            offsetValue = DBTool.ToDouble(dr1["offset_value"]);
                            offsetId = DBTool.ToInt(dr1["id"]);
                        }

                        // count is the number of month windows, including empty ones that
                        // contribute 0. The average is therefore spread over every month in the
                        // range.
                        avg = Math.Round(sum / count, 3);
                        temp["指标值"] = target;
                        temp["最小值"] = Math.Round(min, 3, MidpointRounding.AwayFromZero);
                        temp["最小值时间"] = minTime;
                        temp["最大值"] = Math.Round(max, 3, MidpointRounding.AwayFromZero);
                        temp["最大值时间"] = maxTime;
                        temp["平均值"] = avg;
                        temp["合计值"] = Math.Round((sum + offsetValue), 3, MidpointRounding.AwayFromZero); ;
                        temp["偏差值"] = offsetValue;
                        temp["偏差值id"] = offsetId;
                    }
                    // Keyed by station name, so two sensors on one station write to the same key
                    // and the later one wins.
                    data[mapName] = temp;
                }
                result["data"] = data;
            }
            catch (Exception ex)
            {
                // Any exception, including a bad date in the year branch, is returned as status
                // 0001 with its message.
                result["errMsg"] = ex.Message;
                result["statusCode"] = "0001";
                return result;
            }
            return result;
        }

        /// <summary>
        /// 供水日报汇总查询
        /// </summary>
        /// <param name="level">层级</param>
        /// <param name="queryDate">时间</param>
        /// <param name="buildStatus">建成状态</param>
        /// <param name="filterOffice">分公司</param>
        /// <returns></returns>
        public List<DailySupplyWaterStaData> QuerySummaryDailyReport(string level, string queryDate, string buildStatus, string filterOffice)
        {
            // Produces one DailySupplyWaterStaData per area at the chosen level. Its fields are
            // filled from the previous month's balance, the query day and the day before it, and
            // the hourly flows of the query day.
            List<DailySupplyWaterStaData> result = new List<DailySupplyWaterStaData>();
            try
            {
                string sql = "", error = "";
                string where = "";
                // Each filter starts with " and " so it can follow FormatSqlByLevel's own WHERE
                // condition.
                if (!string.IsNullOrWhiteSpace(buildStatus)) { where = where + " and cte.AreaState='" + EscapeSqlLiteral(buildStatus) + "'"; }
                if (!string.IsNullOrWhiteSpace(filterOffice)) { where = where + " and cte.BusinessOffice='" + EscapeSqlLiteral(filterOffice) + "'"; }
                sql = FormatSqlByLevel(level, where);
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, DMA, out error);
                if (!string.IsNullOrEmpty(error))
                    throw new Exception(error);
                if (dt.Rows.Count <= 0)
                    return result;
                // Uses the first day of the month before queryDate. AddMonths rolls a January
                // query back to December of the prior year.
                string startime = Convert.ToDateTime(queryDate).AddMonths(-1).ToString("yyyy-MM") + "-01";
                string startSaleM = BaseParam.StartMonthSaleCycle(startime);
                string endSaleM = BaseParam.EndMonthSaleCycle(startime);
                // Number of whole days in the previous month's sales cycle. It divides the month's
                // supply total below.
                int difDays = (Convert.ToDateTime(endSaleM) - Convert.ToDateTime(startSaleM)).Days;
                foreach (DataRow dr in dt.Rows)
                {
                    DailySupplyWaterStaData model = new DailySupplyWaterStaData()
                    {
                        id = DBTool.ToString(dr["ID"]),
                        areaName = DBTool.ToString(dr["AreaName"]),
                        parentName = string.IsNullOrWhiteSpace(DBTool.ToString(dr["ParentName"])) ? "无" : DBTool.ToString(dr["ParentName"])
                    };
                    //上月平均日供水量
                    sql = string.Format("select top 1 * from CIV_DMA2_AREA_WATER_BALANCE where AreaID={0} and 年月='{1}' and 供水总量 is not null ", DBTool.ToString(dr["ID"]), startime);
                    DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, DMA, out error);
                    if (!string.IsNullOrEmpty(error))
                        throw new Exception(error);
                    if (dt1.Rows.Count > 0)
                    {
                        // Average daily supply for last month. For example, a total of 9000 over
                        // 30 days gives 300.
                        model.lastAveSupply = Math.Round(DBTool.ToDouble(dt1.Rows[0]["供水总量"]) / difDays, 2);
                    }

                    //基础指标
                    sql = "select aveFlow,MNF from CIV_DMA2_Day_HIS where AreaId=" + DBTool.ToString(dr["ID"]) + " and DayTime='" + Convert.ToDateTime(queryDate).AddDays(-1).ToString("yyyy-MM-dd") + "';";//上日平均日供量
                    // Three statements go in one batch, so ds.Tables[0], [1] and [2] hold the
                    // previous day, the query day and the cycle's average MNF, in that order.
                    sql = sql + "select aveFlow from CIV_DMA2_Day_HIS where AreaId=" + DBTool.ToString(dr["ID"]) + " and DayTime='" + EscapeSqlLiteral(queryDate) + "';";//今日平均日供量
                    sql = sql + "select avg(MNF) 平均最小夜间流量 from CIV_DMA2_Day_HIS where AreaId=" + DBTool.ToString(dr["ID"]) + " and DayTime>='" + startSaleM + "' and DayTime<'" + endSaleM + "'";//上月平均最小夜间流量
                    DataSet ds = DataBaseHelper.ExecuteDataSet(sql, DMA, out error);
                    if (!string.IsNullOrEmpty(error))
                        throw new Exception(error);
                    //上日平均日供水量
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // aveFlow is scaled by 24 to get a daily volume. For example, 12.5 becomes
                        // 300.
                        model.eveSupply = Math.Round(DBTool.ToDouble(ds.Tables[0].Rows[0]["aveFlow"]) * 24, 2);
                        model.eveMnf = Math.Round(DBTool.ToDouble(ds.Tables[0].Rows[0]["MNF"]), 2);
                    }
                    //今日平均日供水量
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        model.currentSupply = Math.Round((DBTool.ToDouble(ds.Tables[1].Rows[0]["aveFlow"]) * 24), 2);
                    }
                    //环比（今日区域平均日供水量-最近一日区域平均日供水量）/最近一日区域平均日供水量
                    if (model.eveSupply > 0)
                    {
                        // Ratio change against the previous day. For example, 330 against 300
                        // gives 0.1. When the previous day is 0 or missing, zjl keeps its default.
                        model.zjl = Math.Round((model.currentSupply - model.eveSupply) / model.eveSupply, 4);
                    }
                    //上月区域平均最小夜间流量
                    if (ds.Tables[2].Rows.Count > 0)
                    {
                        model.lastAveMnf = Math.Round(DBTool.ToDouble(ds.Tables[2].Rows[0]["平均最小夜间流量"]), 2);
                    }

                    //当前区域时间段均值流量
                    Dictionary<string, double> dic = QueryDMATimeFlow(DBTool.ToString(dr["ID"]), queryDate);
                    if (dic.Count > 0)
                    {
                        string startMnfT = BaseParam.StartMNFTime;
                        string endMnfT = BaseParam.EndMNFTime;
                        double currentMnf = Double.MaxValue;
                        string appearTime = "";
                        // Checks each whole hour from the start hour to the end hour inclusive.
                        // For 02:00 to 04:00 it checks 02时, 03时 and 04时 and skips any that are
                        // missing. A start hour later than the end hour checks nothing.
                        for (int i = DateTime.Parse(startMnfT).Hour; i <= DateTime.Parse(endMnfT).Hour; i++)
                        {
                            double val;
                            if (dic.TryGetValue(DBTool.ToString(i).PadLeft(2, '0') + "时", out val))
                                if (currentMnf > val)
                                {
                                    currentMnf = val;
                                    appearTime = DBTool.ToString(i).PadLeft(2, '0') + "时";
                                }
                        }
                        //最小夜间流量
                        model.currentMnf = currentMnf == Double.MaxValue ? 0 : Math.Round(currentMnf, 2);
                        model.appearTime = appearTime;
                        if (model.eveMnf > 0)
                        {
                            // Compares against the previous day's MNF. This can use the 0 fallback
                            // above as currentMnf.
                            model.zjlMnf = Math.Round((model.currentMnf - model.eveMnf) / model.eveMnf, 4);
                        }
                    }
                    result.Add(model);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Returns the area query for a level. The where fragment is spliced in at {0}, so it must
        /// be empty or begin with " and ".
        /// </summary>
        private string FormatSqlByLevel(string level, string where = "")
        {
            // A blank level becomes 全部, which lists every area.
            if (string.IsNullOrWhiteSpace(level)) { level = "全部"; }
            string sql = "";
            switch (level)
            {
                case "全部":
                case "":
                    // The recursive CTE starts from undeleted root areas (ParentID -1) at level 1
                    // and adds undeleted children one level deeper. Each row is joined with its
                    // undeleted child count and its parent's name; both are null for leaves and
                    // roots respectively.
                    sql = @";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA2_AREA WHERE ParentID=-1 
                            and IsDel<>1 UNION ALL SELECT CIV_DMA2_AREA.*,cte.level+1 FROM CIV_DMA2_AREA JOIN cte 
                            ON cte.Id = CIV_DMA2_AREA.ParentID where CIV_DMA2_AREA.isDel<>1) 
                            SELECT cte.*,x.childNum,k.AreaName ParentName,cte.level FROM cte 
                            left join (select ParentID,count(*) childNum from CIV_DMA2_AREA where isDel<>1 group by ParentID) x on cte.ID=x.ParentID 
                            left join (select ID,AreaName from CIV_DMA2_AREA where isDel<>1) k on cte.ParentID=k.ID 
                            WHERE 1=1 {0} order by cte.SORT,cte.ID";
                    break;
                case "一级":
                    // The 一级 to 四级 cases differ only in the tree depth they keep.
                    sql = @";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA2_AREA WHERE ParentID=-1 
                            and IsDel<>1 UNION ALL SELECT CIV_DMA2_AREA.*,cte.level+1 FROM CIV_DMA2_AREA JOIN cte 
                            ON cte.Id = CIV_DMA2_AREA.ParentID where CIV_DMA2_AREA.isDel<>1) 
                            SELECT cte.*,x.childNum,k.AreaName ParentName,cte.level FROM cte 
                            left join (select ParentID,count(*) childNum from CIV_DMA2_AREA where isDel<>1 group by ParentID) x on cte.ID=x.ParentID 
                            left join (select ID,AreaName from CIV_DMA2_AREA where isDel<>1) k on cte.ParentID=k.ID 
                            WHERE cte.level=1 {0} order by cte.SORT,cte.ID";
                    break;
                case "二级":
                    sql = @";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA2_AREA WHERE ParentID=-1 
                            and IsDel<>1 UNION ALL SELECT CIV_DMA2_AREA.*,cte.level+1 FROM CIV_DMA2_AREA JOIN cte 
                            ON cte.Id = CIV_DMA2_AREA.ParentID where CIV_DMA2_AREA.isDel<>1) 
                            SELECT cte.*,x.childNum,k.AreaName ParentName,cte.level FROM cte 
                            left join (select ParentID,count(*) childNum from CIV_DMA2_AREA where isDel<>1 group by ParentID) x on cte.ID=x.ParentID 
                            left join (select ID,AreaName from CIV_DMA2_AREA where isDel<>1) k on cte.ParentID=k.ID 
                            WHERE cte.level=2 {0} order by cte.SORT,cte.ID";
                    break;
                case "三级":
                    sql = @";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA2_AREA WHERE ParentID=-1 
                            and IsDel<>1 UNION ALL SELECT CIV_DMA2_AREA.*,cte.level+1 FROM CIV_DMA2_AREA JOIN cte 
                            ON cte.Id = CIV_DMA2_AREA.ParentID where CIV_DMA2_AREA.isDel<>1) 
                            SELECT cte.*,x.childNum,k.AreaName ParentName,cte.level FROM cte 
                            left join (select ParentID,count(*) childNum from CIV_DMA2_AREA where isDel<>1 group by ParentID) x on cte.ID=x.ParentID 
                            left join (select ID,AreaName from CIV_DMA2_AREA where isDel<>1) k on cte.ParentID=k.ID 
                            WHERE cte.level=3 {0} order by cte.SORT,cte.ID";
                    break;
                case "四级":
                    sql = @";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA2_AREA WHERE ParentID=-1 
                            and IsDel<>1 UNION ALL SELECT CIV_DMA2_AREA.*,cte.level+1 FROM CIV_DMA2_AREA JOIN cte 
                            ON cte.Id = CIV_DMA2_AREA.ParentID where CIV_DMA2_AREA.isDel<>1) 
                            SELECT cte.*,x.childNum,k.AreaName ParentName,cte.level FROM cte 
                            left join (select ParentID,count(*) childNum from CIV_DMA2_AREA where isDel<>1 group by ParentID) x on cte.ID=x.ParentID 
                            left join (select ID,AreaName from CIV_DMA2_AREA where isDel<>1) k on cte.ParentID=k.ID 
                            WHERE cte.level=4 {0} order by cte.SORT,cte.ID";
                    break;
                default:
                    // Any level string not listed above returns only leaf areas, those with no
                    // undeleted children, at any depth.
                    sql = @";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA2_AREA WHERE ParentID=-1 
                            and IsDel<>1 UNION ALL SELECT CIV_DMA2_AREA.*,cte.level+1 FROM CIV_DMA2_AREA JOIN cte 
                            ON cte.Id = CIV_DMA2_AREA.ParentID where CIV_DMA2_AREA.isDel<>1) 
                            SELECT cte.*,x.childNum,k.AreaName ParentName,cte.level FROM cte 
                            left join (select ParentID,count(*) childNum from CIV_DMA2_AREA where isDel<>1 group by ParentID) x on cte.ID=x.ParentID 
                            left join (select ID,AreaName from CIV_DMA2_AREA where isDel<>1) k on cte.ParentID=k.ID 
                            WHERE (x.childNum is null or x.childNum=0) {0} order by cte.SORT,cte.ID";
                    break;
            }
            sql = string.Format(sql, where);
            return sql;
        }

        /// <summary>
        /// 供水分析报表汇总查询
        /// </summary>
        /// <param name="level">层级</param>
        /// <param name="queryMonth">月份</param>
        /// <param name="buildStatus">建成状态</param>
        /// <param name="filterOffice">分公司</param>
        /// <returns></returns>
        public List<SupplyAnalysisStaData> QuerySummaryMonthReport(string level, string queryMonth, string buildStatus, string filterOffice)
        {
            // Produces one SupplyAnalysisStaData per area that has a water-balance row for
            // queryMonth. It derives sales, free-use, non-revenue and leakage figures from that
            // row.
            List<SupplyAnalysisStaData> result = new List<SupplyAnalysisStaData>();
            try
            {
                string sql = "", error = "";

                string where = "";
                if (!string.IsNullOrWhiteSpace(buildStatus)) { where = where + " and cte.AreaState='" + EscapeSqlLiteral(buildStatus) + "'"; }
                if (!string.IsNullOrWhiteSpace(filterOffice)) { where = where + " and cte.BusinessOffice='" + EscapeSqlLiteral(filterOffice) + "'"; }
                //查询分区
                List<DMABaseData> dmaList = QueryBaseDMAByLevel(level, where);
                if (dmaList.Count <= 0)
                    return result;
                //查询各DMA基础指标
                foreach (DMABaseData dmaModel in dmaList)
                {
                    // queryMonth is expected as yyyy-MM and is matched against the first of that
                    // month. Areas without a positive supply total are left out of the result.
                    sql = "select * from CIV_DMA2_AREA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + dmaModel.id + " and 年月='" + EscapeSqlLiteral(queryMonth) + "-01';";
                    DataTable storeDt = DataBaseHelper.ExecuteDataTable(sql, DMA, out error);
                    if (!string.IsNullOrEmpty(error))
                        throw new Exception(error);
                    if (storeDt.Rows.Count > 0)
                    {
                        // For example, 600 metered plus 100 unmetered billed gives sellWater 700.
                        // Free use of 50 then makes useTotal 750, sellRatio 0.9333 and freeRatio
                        // 0.0667.
                        double sellWater = DBTool.ToDouble(storeDt.Rows[0]["计费计量用水量"]) + DBTool.ToDouble(storeDt.Rows[0]["计费未计量用水量"]);//计收水量   计费计量用水量+计费未计量用水量
                        double freeWater = DBTool.ToDouble(storeDt.Rows[0]["免费计量用水量"]) + DBTool.ToDouble(storeDt.Rows[0]["免费未计量用水量"]);//免费用水量     免费计量用水量+免费未计量用水量
                        double useTotal = sellWater + freeWater;//用水量合计

                        SupplyAnalysisStaData model = new SupplyAnalysisStaData()
                        {
                            id = dmaModel.id,
                            parentName = dmaModel.parentName == "" ? "无" : dmaModel.parentName,
                            areaName = dmaModel.areaName,
                            supply = DBTool.ToDouble(storeDt.Rows[0]["供水总量"]),//供水量
                            sellWater = sellWater,//售水量       计费计量用水量   计费未计量用水量
                            sellRatio = useTotal == 0 ? 0 : Math.Round(sellWater * 1.0 / useTotal, 4),//售水量/用水量
                            freeWater = freeWater,//免费用水量   免费计量用水量    免费未计量用水量
                            freeRatio = useTotal == 0 ? 0 : Math.Round(freeWater * 1.0 / useTotal, 4),//免费用水量/用水量
                            useTotal = useTotal//用水量合计
                        };
                        //NRW=供水量-售水量
                        model.nrw = Math.Round(model.supply - model.sellWater, 2);
                        //NRW比率=NRW/供水量
                        model.nrwRate = model.supply == 0 ? 0 : Math.Round(model.nrw * 1.0 / model.supply, 4);
                        //漏损量=供水量-售水量  -  免费用水量（免费计量用水量+免费未计量用水量）
                        model.leakageWater = Math.Round(model.supply - model.sellWater - model.freeWater, 2);
                        //r1居民使用量 = 居民抄表到户水量 / 供水量
                        double r1 = LeakCorrect.CalcR1(DBTool.ToDouble(storeDt.Rows[0]["居民抄表到户水量"]), model.supply);
                        //r2管线长度 = 区域主管线长度 / 供水量
                        double r2 = LeakCorrect.CalcR2(dmaModel.mainPipeLength, model.supply);
                        //r3平均供水压力 = 每年的年平均出厂水压力
                        int ye = DateTime.Parse(queryMonth + "-01").Year;
                        double r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(ye.ToString()));
                        //r4 = 每年最大冻土深度
                        double r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(ye.ToString()));
                        //漏损指标(百分之)
                        //=漏损量 / 供水量（售水量 + 免费用水量）  -  (r1 + r2 + r3 + r4)
                        model.leakageRate = model.supply == 0 ? 0 : Math.Round(model.leakageWater * 1.0 / model.supply - r1 - r2 - r3 - r4, 4);
                        //漏损趋势
                        TrendRateData trdModel = QueryLeakTrendRateData(dmaModel.id, dmaModel.mainPipeLength, queryMonth);
                        model.leakageRateHb = trdModel.hbRate;
                        model.leakageRateTb = trdModel.tbRate;
                        result.Add(model);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        ///  查询基础分区数据
        /// </summary>
        /// <param name="level">全部、一级、二级、三级、四级</param>
        /// <param name="where">附加查询条件</param>
        /// <returns></returns>
        public List<DMABaseData> QueryBaseDMAByLevel(string level, string where = "")
        {
            // Runs the level query and maps each area row into a DMABaseData. Database errors are
            // rethrown as exceptions.
            List<DMABaseData> result = new List<DMABaseData>();
            try
            {
                string sql = "", errStr = "";
                // A null or blank where becomes empty, so the {0} slot in the level query gets
                // nothing.
                if (string.IsNullOrWhiteSpace(where))
                { where = ""; }
                sql = FormatSqlByLevel(level, where);
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, DMA, out errStr);
                if (!string.IsNullOrEmpty(errStr))
                    throw new Exception(errStr);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DMABaseData m = new DMABaseData()
                    {
                        id = dt.Rows[i]["ID"].ToString(),
                        parentName = dt.Rows[i]["ParentName"].ToString(),
                        areaName = dt.Rows[i]["AreaName"].ToString(),
                        completionStatus = dt.Rows[i]["AreaState"].ToString(),
                        geometry = dt.Rows[i]["AreaPos"].ToString(),
                        userNum = DBTool.ToInt(dt.Rows[i]["AreaUserCount"]),
                        buildTime = dt.Rows[i]["AreaBuildEndTime"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(dt.Rows[i]["AreaBuildEndTime"]).ToString("yyyy-MM-dd"),
                        pipeLength = DBTool.ToDouble(dt.Rows[i]["AreaLineLen"]),
                        childNum = DBTool.ToInt(dt.Rows[i]["childNum"]),
                        mainPipeLength = DBTool.ToDouble(dt.Rows[i]["AreaLineLen75"]),
                        serviceBranchPipeNum = 0
                    };
                    result.Add(m);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
    }
}
