/*
 * Serves the DMA operation pages from the area table, the bound-sensor readings and the balance,
 * comment and like tables. Area lists are built once by DmaAreaItems, which both the tree and the
 * leaf-area endpoints shape. The pressure, flow and alarm endpoints share one path: the area is
 * checked, DmaPeriod turns the request's dates into an inclusive range, and AreaReadings fetches
 * the readings in time order, which LINQ then groups by month, day or direction. Water balance,
 * comments and likes write rows keyed by area and report time, and the paired getters read those
 * rows back by the same keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// The DMA operation pages (DMA分区新接口) beside GetDMAOperOverView and the others of REST.cs: the area tree,
    /// the water balance entered by hand, pressure pass rates, daily and night flows on the readings these
    /// pages read (SensorHistory), the abnormal alarms, and the reports' comments and likes.
    /// </summary>
    public partial class REST
    {
        #region 分区树

        /// <summary>
        /// Joins every area row with its bound sensors and its count of water meters, all three
        /// fetched up front and matched in memory by area ID. If an error message is left after the
        /// queries, it returns null, and both callers turn that null into a 1002 status.
        /// </summary>
        private static List<BaseDMAreaItem> DmaAreaItems(out string errMsg)
        {
            DataTable areas = DmaAreas(null, null, out errMsg);
            DataTable sensors = BoundSensors("", new List<SqlParameter>(), out errMsg);
            DataTable meters = DmaQuery("select AreaID,count(1) num from WaterMeterInfo where AreaID is not null and AreaID <> '' group by AreaID", new List<SqlParameter>(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return null;
            return areas.Rows.Cast<DataRow>().Select(r =>
            {
                DMAAreaDetail d = ToAreaDetail(r);
                // Gathers this area's sensors once, so the two per-type counts and the station
                // list below all work from the same rows.
                var mine = sensors.Rows.Cast<DataRow>().Where(s => DBTool.ToInt(s["areaID"]) == d.id).ToList();
                // The meter query is grouped by AreaID, so at most one row matches; an area with
                // no meters gets no row and a linkMeter of 0.
                DataRow meter = meters.Rows.Cast<DataRow>().FirstOrDefault(m => DBTool.ToInt(m["AreaID"]) == d.id);
                // Only sensors typed exactly 流量计 count as linkSensor and only 压力计 as linkGage.
                // Station names are joined by commas with blanks and repeats dropped, so two
                // gauges at one station give that name once.
                return new BaseDMAreaItem
                {
                    id = d.id, parentID = d.parentID, parentName = d.parentName, geometry = d.geometry, innerEncode = d.innerEncode, areaEncode = d.areaEncode,
                    areaName = d.areaName, office = d.office, materials = d.materials, userCount = d.userCount, gwLength = d.gwLength, dutyPerson = d.dutyPerson,
                    completionStatus = d.completionStatus, startTimne = d.startTimne, buildTime = d.buildTime, targetLeakageRate = d.targetLeakageRate,
                    creater = d.creater, createTime = d.createTime, standardPressure = DBTool.ToDouble(r["最小服务压力"]),
                    linkMeter = meter == null ? 0 : DBTool.ToInt(meter["num"]),
                    linkSensor = mine.Count(s => DBTool.ToString(s["SensorType"]) == "流量计"),
                    linkGage = mine.Count(s => DBTool.ToString(s["SensorType"]) == "压力计"),
                    station = string.Join(",", mine.Select(s => DBTool.ToString(s["stationName"])).Where(n => n != "").Distinct())
                };
            }).ToList();
        }

        /// <summary>
        /// Returns the areas as a forest: every item gets its direct children, and the roots are
        /// the items whose parentID matches no area's id.
        /// </summary>
        public Results<BaseDMAreaItem> GetDMAreasTree()
        {
            Results<BaseDMAreaItem> rs = new Results<BaseDMAreaItem>();
            List<BaseDMAreaItem> all = DmaAreaItems(out string errMsg);
            if (all == null)
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Children are set on every item, not only the roots, so nesting goes as deep as the
            // data. For example, with area 1 (parent 0) and area 2 (parent 1), item 1 gets [2]
            // and, since no area has id 0, item 1 is the only root.
            foreach (BaseDMAreaItem item in all)
                item.children = all.Where(c => c.parentID == item.id).ToList();
            rs.getMe = all.Where(a => !all.Any(p => p.id == a.parentID)).ToList();
            // Counts every area in the tree, not just the roots returned at the top level.
            rs.totalRcdNum = all.Count;
            return rs;
        }

        /// <summary>
        /// The least areas: those no area lies under.
        /// </summary>
        public Results<BaseDMAreaItem> GetPriorDMAreas()
        {
            Results<BaseDMAreaItem> rs = new Results<BaseDMAreaItem>();
            List<BaseDMAreaItem> all = DmaAreaItems(out string errMsg);
            if (all == null)
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // An area is kept when no other area names it as parent; a lone area with no children
            // counts as a leaf too.
            rs.getMe = all.Where(a => !all.Any(c => c.parentID == a.id)).ToList();
            rs.totalRcdNum = rs.getMe.Count;
            return rs;
        }

        #endregion

        #region 水平衡录入

        /// <summary>
        /// The body: an area's water balance of a month (WATERSTATISTIC's JSON, its month that of createDate,
        /// the current one when it has none); the month's row of the area is replaced.
        /// </summary>
        public Status WaterBalanceEntryPost(Stream s)
        {
            // Body errors that are not JSON errors, and a body of JSON null, end in the same 1001
            // reply as bad JSON.
            WATERSTATISTIC w;
            try
            {
                using (StreamReader reader = new StreamReader(s, Encoding.UTF8))
                    w = JsonConvert.DeserializeObject<WATERSTATISTIC>(reader.ReadToEnd());
            }
            catch (JsonException)
            {
                w = null;
            }
            if (w == null)
                return new Status("1001", "水平衡数据无效");
            if (DmaArea(w.areaID) == null)
                return new Status("1003", "区域不存在");
            // The month key comes from createDate when it parses, so a balance dated anywhere
            // inside a month lands on that month's yyyy-MM row. A missing or unreadable createDate
            // gives the current month.
            string month = DateTime.TryParse(w.createDate, out DateTime created) ? created.ToString("yyyy-MM") : DateTime.Today.ToString("yyyy-MM");
            // Keys are the table's column names. Their enumeration order drives both the column
            // list and the @p0, @p1 ... parameters below, so column i always pairs with @pi. Null
            // creator or modifier is stored as an empty string.
            var columns = new Dictionary<string, object>
            {
                { "AreaID", w.areaID }, { "年月", month }, { "分析时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                { "自供产水量", w.selfSupportWater }, { "外购供水量", w.otherSupportWater }, { "供水总量", w.allSupportWater }, { "注册总量", w.registerWater },
                { "实际漏损", w.leakageWater }, { "漏损总量", w.allLeakWater }, { "计费用水量", w.billingWater }, { "免费用水量", w.unBillingWater },
                { "漏失水量", w.lossWater }, { "计量损失水量", w.meteringLossWater }, { "其他损失水量", w.otherLossWater },
                { "计费计量用水量", w.meteringBillingWater }, { "计费未计量用水量", w.unMeteringBillingWater }, { "免费计量用水量", w.meteringUnBillingWater },
                { "免费未计量用水量", w.unMeteringUnBillingWater }, { "明漏水量", w.exposedLossWater }, { "暗漏水量", w.unExposedLossWater },
                { "背景漏失", w.backgroundLossWater }, { "水箱水池渗漏水量", w.containerLossWater }, { "居民用户总分表差损失水量", w.residentWatchError },
                { "非居民用户表具误差损失水量", w.unResidentWatchError }, { "未知因素损失水量", w.xFactorLossWater },
                { "产销差警戒值", w.diffSupplyAlarm }, { "可降漏空间警戒值", w.leakdownAlarm }, { "目标漏损率", w.targetLeakRatio },
                { "创建人", (object)w.creator ?? "" }, { "创建日期", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                { "最近修改人", (object)w.modifier ?? "" }, { "最近修改日期", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, { "是否删除", 0 }
            };
            string errMsg;
            // Marks earlier rows of the same area and month as deleted (是否删除 = 1) before
            // inserting, so a month keeps one live row per area and each post replaces it.
            DmaExecute("update CIV_DMA_WATER_BALANCE set 是否删除 = 1 where AreaID = @area and 年月 = @month",
                new List<SqlParameter> { new SqlParameter("@area", w.areaID), new SqlParameter("@month", month) }, out errMsg);
            // Builds one parameter per column by position, so adding a column only needs a new
            // dictionary entry.
            var ps = columns.Select((c, i) => new SqlParameter("@p" + i, c.Value)).ToList();
            DmaExecute("insert into CIV_DMA_WATER_BALANCE(" + string.Join(",", columns.Keys) + ") values(" + string.Join(",", ps.Select(p => p.ParameterName)) + ")", ps, out errMsg);
            // On success the status carries the month the balance was filed under, which can
            // differ from the one the client sent when createDate did not parse.
            return string.IsNullOrEmpty(errMsg) ? new Status { info = month } : new Status("1002", errMsg);
        }

        #endregion

        #region 压力、流量与报警

        /// <summary>
        /// The readings (SensorHistory) of an area's bound sensors of one kind and direction in the period.
        /// </summary>
        private static DataTable AreaReadings(string areaId, string sensorType, string direction, DateTime from, DateTime to, out string errMsg)
        {
            // Times are sent as yyyy-MM-dd HH:mm:ss strings, and both range ends are inclusive in
            // the query.
            var ps = new List<SqlParameter>
            {
                new SqlParameter("@area", DBTool.ToInt(areaId)), new SqlParameter("@type", sensorType),
                new SqlParameter("@from", from.ToString("yyyy-MM-dd HH:mm:ss")), new SqlParameter("@to", to.ToString("yyyy-MM-dd HH:mm:ss"))
            };
            string where = "";
            // A null direction leaves out the 计量方位 filter, so inlet and outlet meters come back
            // together, each row tagged with its direction.
            if (direction != null)
            {
                where = " and d.计量方位 = @direction";
                ps.Add(new SqlParameter("@direction", direction));
            }
            // Rows come back sorted by PT, which the callers' day and month groups inherit.
            return DmaQuery(@"select d.计量方位 direction,h.SensorID,h.PT,h.PV from CIV_DMA_SENSOR d join SensorHistory h on h.SensorID = d.SensorID
                                where d.区域ID = @area and d.SensorType = @type and h.PT >= @from and h.PT <= @to" + where + " order by h.PT", ps, out errMsg);
        }

        /// <summary>
        /// The period the DMA pages ask for: the two dates given (to the end of the last day), else the
        /// current month.
        /// </summary>
        private static void DmaPeriod(string stdate, string enddate, out DateTime from, out DateTime to)
        {
            if (DateTime.TryParse(stdate, out from) && DateTime.TryParse(enddate, out to))
            {
                // An end of more than seven characters, such as a full yyyy-MM-dd date, is pushed
                // to 23:59:59 of that day. A yyyy-MM end parses as the month's first day, so the
                // month's day count is added instead; in a 30-day month, 30 days minus one second
                // ends on its last day at 23:59:59. The start is used as parsed, with no
                // adjustment.
                to = to.Date.AddDays(enddate.Length > 7 ? 1 : DateTime.DaysInMonth(to.Year, to.Month)).AddSeconds(-1);
                return;
            }
            // If either date fails to parse, both are dropped and the range is the whole current
            // month, from the first at 00:00:00 to the last second of its last day.
            from = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            to = from.AddMonths(1).AddSeconds(-1);
        }

        /// <summary>
        /// By month, the share of the readings of the area's least favourable point (最不利点) pressure
        /// meters that reach its least service pressure (最小服务压力).
        /// </summary>
        public Results<SensorValue> GetWeakPressurePassedRate(string areaId, string stmonth, string endmonth)
        {
            Results<SensorValue> rs = new Results<SensorValue>();
            DataRow area = DmaArea(areaId);
            if (area == null)
            {
                rs.say = new Status("400", "区域参数无效");
                return rs;
            }
            DmaPeriod(stmonth, endmonth, out DateTime from, out DateTime to);
            // Only pressure gauges placed at 最不利点 are read; other gauges of the area are left out.
            DataTable dt = AreaReadings(areaId, "压力计", "最不利点", from, to, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("400", "服务调用失败");
                return rs;
            }
            double least = DBTool.ToDouble(area["最小服务压力"]);
            // Each month's value is the fraction of its readings at or above the least service
            // pressure, where equal counts as passing. For example, 3 of 4 readings passing gives
            // 0.75. Months with no readings make no group, so the division never has a zero count.
            rs.getMe = dt.Rows.Cast<DataRow>().GroupBy(r => Convert.ToDateTime(r["PT"]).ToString("yyyy-MM")).OrderBy(g => g.Key)
                .Select(g => new SensorValue { time = g.Key, value = Math.Round((double)g.Count(r => DBTool.ToDouble(r["PV"]) >= least) / g.Count(), 4) }).ToList();
            return rs;
        }

        /// <summary>
        /// The area's flow meters' readings summed by day, one list a direction (入口, 出口).
        /// </summary>
        public Results<StatItem<SensorValue>> GetDayAccumulateFlow(string areaId, string stdate, string enddate)
        {
            Results<StatItem<SensorValue>> rs = new Results<StatItem<SensorValue>>();
            if (DmaArea(areaId) == null)
            {
                rs.say = new Status("400", "区域参数无效");
                return rs;
            }
            DmaPeriod(stdate, enddate, out DateTime from, out DateTime to);
            DataTable dt = AreaReadings(areaId, "流量计", null, from, to, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("400", "服务调用失败");
                return rs;
            }
            // Readings are split by direction first and then summed by calendar day; the sum is
            // the plain total of PV values, rounded to 3 decimals.
            rs.getMe = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["direction"])).Select(g => new StatItem<SensorValue>
            {
                category = g.Key,
                list = g.GroupBy(r => Convert.ToDateTime(r["PT"]).ToString("yyyy-MM-dd")).OrderBy(d => d.Key)
                    .Select(d => new SensorValue { time = d.Key, value = Math.Round(d.Sum(r => DBTool.ToDouble(r["PV"])), 3) }).ToList()
            }).ToList();
            return rs;
        }

        /// <summary>
        /// By day, the least reading of the area's flow meters within the night (the MNF time range that
        /// 018's settings keep, 02:00-04:00 when they keep none), one list a direction.
        /// </summary>
        public Results<StatItem<SensorValue>> GetNightMinFlow(string areaId, string stdate, string enddate)
        {
            Results<StatItem<SensorValue>> rs = new Results<StatItem<SensorValue>>();
            if (DmaArea(areaId) == null)
            {
                rs.say = new Status("400", "区域参数无效");
                return rs;
            }
            DmaPeriod(stdate, enddate, out DateTime from, out DateTime to);
            // Unparsable or empty night settings fall back to the 02:00 to 04:00 window.
            TimeSpan st = TimeSpan.TryParse(CityServer.DMA.BaseParam.StartMNFTime, out st) ? st : new TimeSpan(2, 0, 0);
            TimeSpan et = TimeSpan.TryParse(CityServer.DMA.BaseParam.EndMNFTime, out et) ? et : new TimeSpan(4, 0, 0);
            DataTable dt = AreaReadings(areaId, "流量计", null, from, to, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("400", "服务调用失败");
                return rs;
            }
            // Both window ends are inclusive and compared on time of day only, so a reading at
            // exactly the end time still counts. Days with no reading inside the window are left
            // out of the list.
            rs.getMe = dt.Rows.Cast<DataRow>().Where(r => Convert.ToDateTime(r["PT"]).TimeOfDay >= st && Convert.ToDateTime(r["PT"]).TimeOfDay <= et)
                .GroupBy(r => DBTool.ToString(r["direction"])).Select(g => new StatItem<SensorValue>
                {
                    category = g.Key,
                    list = g.GroupBy(r => Convert.ToDateTime(r["PT"]).ToString("yyyy-MM-dd")).OrderBy(d => d.Key)
                        .Select(d => new SensorValue { time = d.Key, value = d.Min(r => DBTool.ToDouble(r["PV"])) }).ToList()
                }).ToList();
            return rs;
        }

        /// <summary>
        /// The areas' abnormal days in the period: type 最小流量, the night flows 018 found past their warning or
        /// alarm value (CIV_DMA_MNF_ALARM); type 压力, the days the least favourable point's pressure fell below
        /// the least service pressure; both when no type is given.
        /// </summary>
        public Results<AbnormalAlarm> GetAlarmInfo(string stdate, string enddate, string type)
        {
            Results<AbnormalAlarm> rs = new Results<AbnormalAlarm>();
            // An empty type asks for both kinds; any other text than the two names is refused
            // before any query runs.
            if (!string.IsNullOrWhiteSpace(type) && type != "最小流量" && type != "压力")
            {
                rs.say = new Status("400", "报警类型应为 最小流量 或 压力");
                return rs;
            }
            DmaPeriod(stdate, enddate, out DateTime from, out DateTime to);
            DataTable areas = DmaAreas(null, null, out string errMsg);
            // Covers both the 最小流量 request and the empty-type case, since an empty type matches
            // neither name.
            if (type != "压力")
            {
                // Compares whole dates, so the range's time parts are dropped and every alarm day
                // from start to end is included.
                DataTable mnf = DmaQuery("select * from CIV_DMA_MNF_ALARM where Date >= @from and Date <= @to order by Date",
                    new List<SqlParameter> { new SqlParameter("@from", from.ToString("yyyy-MM-dd")), new SqlParameter("@to", to.ToString("yyyy-MM-dd")) }, out errMsg);
                foreach (DataRow r in mnf.Rows)
                {
                    DataRow area = areas.Rows.Cast<DataRow>().FirstOrDefault(a => DBTool.ToInt(a["ID"]) == DBTool.ToInt(r["AreaID"]));
                    double value = DBTool.ToDouble(r["MNF"]), alarm = DBTool.ToDouble(r["报警阈值"]), warn = DBTool.ToDouble(r["警告阈值"]);
                    // Rows of unknown areas, and flows below the warning value, give no entry.
                    if (area == null || value < warn)
                        continue;
                    // A flow at or above the alarm value is 报警, else 警告. For example, with warning
                    // 5 and alarm 8, a flow of 6 gives 警告 and a flow of 9 gives 报警, and the reason
                    // names the threshold that was passed.
                    rs.getMe.Add(new AbnormalAlarm
                    {
                        areaName = DBTool.ToString(area["区域名称"]), type = "最小流量", status = value >= alarm ? "报警" : "警告",
                        reason = "最小夜间流量" + value + "超过" + (value >= alarm ? "报警阈值" + alarm : "警告阈值" + warn), time = DBTool.ToString(r["Date"])
                    });
                }
            }
            // Pressure entries follow all flow entries in the list, not merged by date.
            if (type != "最小流量")
            {
                foreach (DataRow area in areas.Rows)
                {
                    double least = DBTool.ToDouble(area["最小服务压力"]);
                    // Runs one readings query per area, so the cost grows with the number of areas
                    // and the length of the period.
                    DataTable dt = AreaReadings(DBTool.ToString(area["ID"]), "压力计", "最不利点", from, to, out errMsg);
                    foreach (var day in dt.Rows.Cast<DataRow>().GroupBy(r => Convert.ToDateTime(r["PT"]).ToString("yyyy-MM-dd")).OrderBy(d => d.Key))
                    {
                        // A day is flagged once when its lowest reading falls strictly below the
                        // area's least service pressure; a reading equal to it does not count.
                        double low = day.Min(r => DBTool.ToDouble(r["PV"]));
                        if (low < least)
                            rs.getMe.Add(new AbnormalAlarm { areaName = DBTool.ToString(area["区域名称"]), type = "压力", status = "报警", reason = "最不利点压力" + low + "低于最小服务压力" + least, time = day.Key });
                    }
                }
            }
            rs.totalRcdNum = rs.getMe.Count;
            return rs;
        }

        #endregion

        #region 评论与点赞

        /// <summary>
        /// A comment on an area's report of a time (CIV_DMA_COMMENT); commentId, when given, is the comment it answers.
        /// </summary>
        public Message PostComment(string areaId, string reportTime, string commentText, string commentTime, string commentName, string commentId)
        {
            if (DmaArea(areaId) == null)
                return DmaStatus("1003", "区域不存在");
            // Runs after the area check, so an unknown area is reported before empty fields.
            if (string.IsNullOrWhiteSpace(commentText) || string.IsNullOrWhiteSpace(reportTime))
                return DmaStatus("1001", "评论内容和报告时间不能为空");
            // The insert and SCOPE_IDENTITY run as one batch, so the scalar returned is the
            // identity of the new comment. A missing commentId is stored as an empty ReplyID.
            object id = DmaScalar(@"insert into CIV_DMA_COMMENT(AreaID,ReportTime,CommentText,CommentTime,CommentName,ReplyID)
                                    values(@area,@report,@text,@time,@name,@reply);select SCOPE_IDENTITY()", new List<SqlParameter>
            {
                new SqlParameter("@area", DBTool.ToInt(areaId)), new SqlParameter("@report", reportTime), new SqlParameter("@text", commentText),
                new SqlParameter("@time", string.IsNullOrWhiteSpace(commentTime) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : commentTime),
                new SqlParameter("@name", (object)commentName ?? ""), new SqlParameter("@reply", (object)commentId ?? "")
            }, out string errMsg);
            // On success the new comment's ID is returned in the status info, so the client can
            // answer or like it later.
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status { info = DBTool.ToString(id) }) : DmaStatus("1002", errMsg);
        }

        /// <summary>
        /// Reads one report's comments, oldest first, with ties broken by ID, and pages them in
        /// memory.
        /// </summary>
        public Results<CommentItem> GetComment(string areaId, string reportTime, string start, string limit)
        {
            Results<CommentItem> rs = new Results<CommentItem>();
            DataTable dt = DmaQuery("select * from CIV_DMA_COMMENT where AreaID = @area and ReportTime = @report order by CommentTime,ID",
                new List<SqlParameter> { new SqlParameter("@area", DBTool.ToInt(areaId)), new SqlParameter("@report", reportTime ?? "") }, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            var list = dt.Rows.Cast<DataRow>().Select(r => new CommentItem
            {
                areaId = DBTool.ToString(r["AreaID"]), reportTime = DBTool.ToString(r["ReportTime"]), commentText = DBTool.ToString(r["CommentText"]),
                commentTime = DBTool.ToString(r["CommentTime"]), commentName = DBTool.ToString(r["CommentName"]), commentId = DBTool.ToString(r["ID"])
            }).ToList();
            // The total is taken before paging, so it counts every comment on the report, not only
            // the page returned.
            rs.totalRcdNum = list.Count;
            // A negative or unreadable start becomes 0, and a limit of zero or below returns every
            // remaining comment. For example, start 10 with limit 5 gives the 11th to 15th
            // comments.
            int skip = Math.Max(0, DBTool.ToInt(start)), take = DBTool.ToInt(limit);
            rs.getMe = list.Skip(skip).Take(take > 0 ? take : int.MaxValue).ToList();
            return rs;
        }

        /// <summary>
        /// A like of a report's comment by one name (CIV_DMA_FABULOUS); the same name likes it once.
        /// </summary>
        public Status PostFabulous(DMAPostFabulous DMAFabulous)
        {
            if (DMAFabulous == null || string.IsNullOrWhiteSpace(DMAFabulous.CommentName) || DmaArea(DMAFabulous.AreaId) == null)
                return new Status("1001", "区域或点赞人无效");
            var ps = new List<SqlParameter>
            {
                new SqlParameter("@area", DBTool.ToInt(DMAFabulous.AreaId)), new SqlParameter("@report", DMAFabulous.ReportTime ?? ""),
                new SqlParameter("@comment", DMAFabulous.CommentId), new SqlParameter("@name", DMAFabulous.CommentName)
            };
            string errMsg;
            // A like counts as duplicate only when area, report time, comment and name all match,
            // so the same name may like different comments. The count runs before the insert, and
            // a repeat is refused with 1004.
            if (DBTool.ToInt(DmaScalar("select count(1) from CIV_DMA_FABULOUS where AreaID = @area and ReportTime = @report and CommentID = @comment and CommentName = @name", ps, out errMsg)) > 0)
                return new Status("1004", "已点赞");
            DmaExecute("insert into CIV_DMA_FABULOUS(AreaID,ReportTime,CommentID,CommentName) values(@area,@report,@comment,@name)", ps, out errMsg);
            return string.IsNullOrEmpty(errMsg) ? new Status() : new Status("1002", errMsg);
        }

        /// <summary>
        /// Counts likes of one comment across all names. ReportState shows whether any like exists,
        /// not whether a given person has liked it.
        /// </summary>
        public Results<DMAGetFabulous> GetFabulous(string ReportTime, string AreaId, string CommentId)
        {
            Results<DMAGetFabulous> rs = new Results<DMAGetFabulous>();
            int count = DBTool.ToInt(DmaScalar("select count(1) from CIV_DMA_FABULOUS where AreaID = @area and ReportTime = @report and CommentID = @comment", new List<SqlParameter>
            {
                new SqlParameter("@area", DBTool.ToInt(AreaId)), new SqlParameter("@report", ReportTime ?? ""), new SqlParameter("@comment", DBTool.ToInt(CommentId))
            }, out string errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe.Add(new DMAGetFabulous { ReportState = count > 0 ? "已点赞" : "未点赞", FabulousNum = count });
            return rs;
        }

        #endregion
    }
}
