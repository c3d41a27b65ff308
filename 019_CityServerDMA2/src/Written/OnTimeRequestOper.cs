/*
 * Scheduled jobs that derive water-network figures from stored readings and write them back to the
 * DMA, SCADA and user-charge databases. Each public job first checks its day, month or year
 * argument and returns a "-1001" status on bad input. It then runs its body through Run, which
 * turns any exception into a "-1002" status carrying the message. The helpers P, Table and Execute
 * build parameters and raise database error messages as exceptions, so a failure stops a job with
 * its earlier writes kept. Data moves in stages: UpdateDayHIS fills the daily flows that the
 * index, night-flow alarm, monthly balance and NRW form jobs read; monthly balance rows feed the
 * yearly balance and the area leakage figures; CalAreaMNFLimit sets the AreaMNFMax that
 * UpdateMinFlowAlarmInfo compares against. Most jobs delete before inserting or update in place,
 * so rerunning one for the same period replaces its rows rather than duplicating them.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;

namespace CityServer.DMA2.DAL
{
    /// <summary>
    /// The service's timed jobs (DmaOper/...), which no file of the part holds, written from the tables their
    /// readers in the part read: each day's flow (CIV_DMA2_Day_HIS) from the areas' hourly flows
    /// (DMAQuery.QueryDMADailyFlow), the night flow indexes and their grades
    /// (CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS, by the limits of CIV_DMA2_AREA_STOCKLEAKAGE_INDEX), the night
    /// flow alarms (CIV_DMA2_MNF_ALARM), the month's and the year's water balance, the yearly NRW forms
    /// (CIV_DMA2_SaleForms_HIS), the areas' figures, the meters' links and places and the sensors' alarms
    /// (SensorAlertHistory). The indexes are 018's (单位管长夜间净流量 = (MNF − 居民夜间用水量定额 × users) / pipe
    /// km); a month's sale is the linked meters' readings of the year's WaterUseInfo&lt;yyyy&gt; table (018's);
    /// a meter's place is its feature's in the GIS database's class table (备注 = 水表号), as 045 reads it.
    /// </summary>
    public class OnTimeRequestOper
    {
        /// <summary>
        /// Read once when the type is first used. connect is the DMA database; scada holds Sensor,
        /// SensorRealTime, SensorAlertHistory and Station; usercharge holds the meters, their
        /// readings and their links to areas, as the queries below use them.
        /// </summary>
        public static string connect = ConnectionStringManager.GetConnString("dma");
        public static string scada = ConnectionStringManager.GetConnString("scada");
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");

        /// <summary>
        /// These strings are written as IndexName and matched against the limits table's IndexName,
        /// so they must equal those rows exactly; with no match the index is stored ungraded and
        /// CalAreaMNFLimit skips the area.
        /// </summary>
        private const string NightRatioIndex = "夜间最小流量/日平均流量";
        private const string PipeNetFlowIndex = "单位管长夜间净流量";

        /// <summary>
        /// A null value becomes DBNull.Value, because ADO.NET treats a parameter whose Value is
        /// null as not supplied; with this, an ungraded score or a missing limit is stored as SQL
        /// NULL.
        /// </summary>
        private static SqlParameter P(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// DataBaseHelper reports failure through an out message rather than an exception; Table
        /// and Execute turn a non-empty message into an exception so that Run's catch reports it as
        /// the job's status.
        /// </summary>
        private static DataTable Table(string sql, string conn, params SqlParameter[] ps)
        {
            string errMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, conn, ps, out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
            return dt;
        }

        private static void Execute(string sql, string conn, params SqlParameter[] ps)
        {
            string errMsg;
            DataBaseHelper.ExecuteNonQuery(sql, conn, ps, out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
        }

        /// <summary>The areas not deleted (only the DMA ones unless all; or the one named).</summary>
        private static DataTable Areas(bool all = true, string areaName = "")
        {
            // A null IsDel counts as not deleted.
            string sql = "select * from CIV_DMA2_AREA where (IsDel<>1 or IsDel is null)";
            if (!all) sql += " and ISDMAArea=1";
            if (!string.IsNullOrWhiteSpace(areaName)) sql += " and AreaName=@name";
            // @name is always passed even when the SQL does not use it; a null areaName is sent as
            // an empty string.
            return Table(sql, connect, P("@name", areaName ?? ""));
        }

        /// <summary>
        /// Nothing is rolled back on failure: rows written before the exception stay, and the
        /// caller only gets "-1002" with the exception's message.
        /// </summary>
        private static Status Run(Func<Status> job)
        {
            try
            {
                return job();
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        /// <summary>
        /// An empty day means yesterday at midnight; otherwise the text must parse as a date. The
        /// result is false only for unparseable text, which callers report as "-1001".
        /// </summary>
        private static bool Day(string day, out DateTime date)
        {
            if (string.IsNullOrWhiteSpace(day))
            {
                date = DateTime.Now.Date.AddDays(-1);
                return true;
            }
            return DateTime.TryParse(day, out date);
        }

        #region 日统计
        /// <summary>Each day's mean flow and night minimum of the areas (all, or the DMA ones) from startTime to endTime (yesterday when none).</summary>
        public Status UpdateDayHIS(string startTime, string endTime, bool isAll)
        {
            DateTime from, to;
            // An empty endTime falls back to startTime, so both empty means yesterday alone and a
            // single startTime means that one day. Both bounds are checked before any database
            // work.
            if (!Day(startTime, out from) || !Day(string.IsNullOrWhiteSpace(endTime) ? startTime : endTime, out to)) return new Status("-1001", "日期无效");
            return Run(() =>
            {
                DMAQuery query = new DMAQuery();
                // With isAll false only areas with ISDMAArea=1 are processed.
                foreach (DataRow area in Areas(isAll).Rows)
                {
                    string id = DBTool.ToString(area["ID"]);
                    // Each entry from QueryDMADailyFlow is one day of the area, carrying its date,
                    // mean flow and night minimum. DayTime is stored as the date plus " 00:00:00",
                    // the exact form the readers of this table match on.
                    foreach (var d in query.QueryDMADailyFlow(id, from.ToString("yyyy-MM-dd"), to.ToString("yyyy-MM-dd")))
                    {
                        // Delete and insert go in one batch keyed on area and day, so rerunning a
                        // range replaces each day's row.
                        Execute("delete from CIV_DMA2_Day_HIS where AreaId=@id and DayTime=@day;insert into CIV_DMA2_Day_HIS(AreaId,DayTime,AveFlow,MNF) values(@id,@day,@ave,@mnf)", connect,
                            P("@id", DBTool.ToInt(id)), P("@day", d.date + " 00:00:00"), P("@ave", d.avgFlow), P("@mnf", d.mnfFlow));
                    }
                }
                return new Status();
            });
        }

        /// <summary>The day's figures of every area (UpdateDayHIS of the one day).</summary>
        public Status InsertDayHIS(string day)
        {
            // Always covers every area, not only the DMA ones.
            return UpdateDayHIS(day, day, true);
        }

        /// <summary>
        /// Rows are grouped by IndexName and only the first of each group is kept, so duplicate
        /// limit rows for one index do not make ToDictionary throw. Each value is [ABLimit,
        /// BCLimit].
        /// </summary>
        private static Dictionary<string, double[]> IndexLimits(int areaId)
        {
            return Table("select IndexName,ABLimit,BCLimit from CIV_DMA2_AREA_STOCKLEAKAGE_INDEX where AreaId=@id", connect, P("@id", areaId)).Rows.Cast<DataRow>()
                .GroupBy(r => DBTool.ToString(r["IndexName"])).ToDictionary(g => g.Key, g => new[] { DBTool.ToDouble(g.First()["ABLimit"]), DBTool.ToDouble(g.First()["BCLimit"]) });
        }

        /// <summary>The day's night flow indexes of each area with figures that day, graded A (up to the A-B limit), B (up to the B-C limit) or C.</summary>
        public Status UpdateSTOCKLEAKAGEWithDay(string day)
        {
            DateTime date;
            if (!Day(day, out date)) return new Status("-1001", "日期无效");
            return Run(() =>
            {
                // The per-user night use allowance subtracted from the night minimum.
                double quota = BaseParam.NightUseQuota;
                // Same string form UpdateDayHIS wrote into DayTime, so the join finds the day's
                // rows.
                string time = date.ToString("yyyy-MM-dd 00:00:00");
                foreach (DataRow dr in Table("select A.AveFlow,A.MNF,B.ID,B.AreaLineLen,B.AreaUserCount from CIV_DMA2_Day_HIS A join CIV_DMA2_AREA B on A.AreaId=B.ID where A.DayTime=@day and (B.IsDel<>1 or B.IsDel is null)", connect, P("@day", time)).Rows)
                {
                    int id = DBTool.ToInt(dr["ID"]);
                    // AreaLineLen is divided by 1000 to give the pipe kilometres the pipe index is
                    // measured per.
                    double ave = DBTool.ToDouble(dr["AveFlow"]), mnf = DBTool.ToDouble(dr["MNF"]), km = DBTool.ToDouble(dr["AreaLineLen"]) / 1000;
                    Dictionary<string, double> values = new Dictionary<string, double>();
                    // The ratio is stored only when the mean flow is positive. Example: night
                    // minimum 12 and mean 40 give 0.3.
                    if (ave > 0) values[NightRatioIndex] = Math.Round(mnf / ave, 4);
                    // Stored only when the pipe length is positive. Example: night minimum 20,
                    // quota times users 5, and 3 km give (20-5)/3 = 5.
                    if (km > 0) values[PipeNetFlowIndex] = Math.Round((mnf - quota * DBTool.ToInt(dr["AreaUserCount"])) / km, 4);
                    // Limits are read once per area and used for both indexes.
                    Dictionary<string, double[]> limits = IndexLimits(id);
                    foreach (var v in values)
                    {
                        double[] limit = limits.ContainsKey(v.Key) ? limits[v.Key] : null;
                        // A value up to the A-B limit is A, up to the B-C limit B, above it C;
                        // with no limits for the index the score is null. Example: limits 2 and 4
                        // with value 3 give B.
                        string score = limit == null ? null : v.Value <= limit[0] ? "A" : v.Value <= limit[1] ? "B" : "C";
                        // The limits in force are stored beside the value and grade, so later
                        // limit changes do not alter how a past day reads.
                        Execute("delete from CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS where AreaId=@id and IndexName=@name and IndexTime=@time;"
                            + "insert into CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS(AreaId,IndexName,IndexVal,score,IndexTime,ABLimit,BCLimit,State) values(@id,@name,@val,@score,@time,@ab,@bc,1)", connect,
                            P("@id", id), P("@name", v.Key), P("@val", v.Value), P("@score", score), P("@time", time), P("@ab", limit == null ? (object)null : limit[0]), P("@bc", limit == null ? (object)null : limit[1]));
                    }
                }
                return new Status();
            });
        }

        /// <summary>An alarm for each area whose night minimum of the day passed its most (AreaMNFMax).</summary>
        public Status UpdateMinFlowAlarmInfo(string day)
        {
            DateTime date;
            if (!Day(day, out date)) return new Status("-1001", "日期无效");
            return Run(() =>
            {
                string time = date.ToString("yyyy-MM-dd 00:00:00");
                // The comparison happens in SQL: only areas with a positive AreaMNFMax whose night
                // minimum exceeds it return rows, so an area never given a maximum by
                // CalAreaMNFLimit never raises an alarm.
                foreach (DataRow dr in Table("select A.MNF,B.ID,B.AreaMNFMax from CIV_DMA2_Day_HIS A join CIV_DMA2_AREA B on A.AreaId=B.ID where A.DayTime=@day and B.AreaMNFMax>0 and A.MNF>B.AreaMNFMax and (B.IsDel<>1 or B.IsDel is null)", connect, P("@day", time)).Rows)
                {
                    // The delete before insert keeps one alarm row per area and day when the job
                    // is rerun.
                    Execute("delete from CIV_DMA2_MNF_ALARM where AreaID=@id and Date=@time;insert into CIV_DMA2_MNF_ALARM(AreaID,Date,MNF,AreaMNFMax,State) values(@id,@time,@mnf,@max,1)", connect,
                        P("@id", DBTool.ToInt(dr["ID"])), P("@time", time), P("@mnf", DBTool.ToDouble(dr["MNF"])), P("@max", DBTool.ToDouble(dr["AreaMNFMax"])));
                }
                return new Status();
            });
        }

        /// <summary>
        /// Each area's night flow most and target from its limits of 单位管长夜间净流量 (B-C and A-B) over its
        /// pipe km, with its users' allowed night use.
        /// </summary>
        public Status CalAreaMNFLimit()
        {
            return Run(() =>
            {
                // The limits are turned back into flows by inverting the pipe index: flow = limit
                // × km + quota × users. A night minimum equal to AreaMNFMax therefore grades
                // exactly at the B-C limit.
                double quota = BaseParam.NightUseQuota;
                foreach (DataRow area in Areas().Rows)
                {
                    int id = DBTool.ToInt(area["ID"]);
                    double km = DBTool.ToDouble(area["AreaLineLen"]) / 1000;
                    Dictionary<string, double[]> limits = IndexLimits(id);
                    // Areas with no pipe length or no limit row for the pipe index are skipped and
                    // keep their earlier target and maximum.
                    if (km <= 0 || !limits.ContainsKey(PipeNetFlowIndex)) continue;
                    double users = quota * DBTool.ToInt(area["AreaUserCount"]);
                    // Example: A-B limit 1.5, B-C limit 3, 2 km and quota × users 4 give target 7
                    // and maximum 10.
                    Execute("update CIV_DMA2_AREA set AreaMNFTarget=@target,AreaMNFMax=@max where ID=@id", connect,
                        P("@target", Math.Round(limits[PipeNetFlowIndex][0] * km + users, 2)), P("@max", Math.Round(limits[PipeNetFlowIndex][1] * km + users, 2)), P("@id", id));
                }
                return new Status();
            });
        }

        /// <summary>
        /// An alarm (SensorAlertHistory, Flag 1 above its upper limit, 2 below its lower) opened for each sensor
        /// mounted in an area whose last value (SensorRealTime) is out of its limits, and the open one
        /// closed when it is back.
        /// </summary>
        public Status UpdateAlarmInfo()
        {
            return Run(() =>
            {
                // distinct makes each sensor checked once even when it is mounted in several
                // areas; the placeholder value marks a mount with no sensor.
                List<string> ids = Table("select distinct sensorId from CIV_DMA2_AREA_SENSOR where sensorId<>'无传感器'", connect).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["sensorId"])).ToList();
                foreach (string id in ids)
                {
                    DataTable dt = Table("select s.Uplimit,s.Lowlimit,r.LastValue,r.LastTime from Sensor s join SensorRealTime r on r.SensorID=s.ID where s.ID=@id", scada, P("@id", id));
                    // Sensors without a joined real-time row are skipped; only the first row is
                    // used.
                    if (dt.Rows.Count == 0) continue;
                    DataRow dr = dt.Rows[0];
                    double value = DBTool.ToDouble(dr["LastValue"]);
                    // A blank limit disables the check on that side.
                    bool hasUp = !string.IsNullOrWhiteSpace(DBTool.ToString(dr["Uplimit"])), hasLow = !string.IsNullOrWhiteSpace(DBTool.ToString(dr["Lowlimit"]));
                    // The upper limit is tested first. Example: limits 10 and 2 give flag 1 for
                    // 11, flag 2 for 1 and flag 0 for 5.
                    int flag = hasUp && value > DBTool.ToDouble(dr["Uplimit"]) ? 1 : hasLow && value < DBTool.ToDouble(dr["Lowlimit"]) ? 2 : 0;
                    // Alarm start and end times come from the sensor's last reading time, not from
                    // when the job runs.
                    string time = DBTool.ToDateString(dr["LastTime"], "yyyy-MM-dd HH:mm:ss");
                    // An open alarm is one whose EndTime is still null.
                    DataTable open = Table("select ID,Flag from SensorAlertHistory where SensorID=@id and EndTime is null", scada, P("@id", id));
                    // Any change of state, including a return to 0, closes the open alarm at the
                    // reading's time; an unchanged flag leaves it open and untouched.
                    if (open.Rows.Count > 0 && DBTool.ToInt(open.Rows[0]["Flag"]) != flag)
                    {
                        Execute("update SensorAlertHistory set EndTime=@time where SensorID=@id and EndTime is null", scada, P("@time", time), P("@id", id));
                    }
                    // A new alarm opens only when out of range and no open alarm has the same
                    // flag, so a jump from above to below closes one alarm and opens another in
                    // the same pass.
                    if (flag != 0 && (open.Rows.Count == 0 || DBTool.ToInt(open.Rows[0]["Flag"]) != flag))
                    {
                        // LimitValue records whichever limit was crossed.
                        Execute("insert into SensorAlertHistory(SensorID,StartTime,Flag,Value,LimitValue,Status) values(@id,@time,@flag,@value,@limit,1)", scada,
                            P("@id", id), P("@time", time), P("@flag", flag), P("@value", value), P("@limit", DBTool.ToDouble(dr[flag == 1 ? "Uplimit" : "Lowlimit"])));
                    }
                }
                return new Status();
            });
        }
        #endregion

        #region 水平衡
        private static readonly string[] BalanceColumns = { "自供产水量", "外购供水量", "供水总量", "注册总量", "计费计量用水量", "计费未计量用水量", "免费计量用水量", "免费未计量用水量",
            "明漏水量", "暗漏水量", "背景漏失", "水箱水池渗漏水量", "居民用户总分表差损失水量", "非居民用户表具误差损失水量", "未知因素损失水量", "居民抄表到户水量" };

        /// <summary>The area's balance row of the month (月表) or the year (年表), made when missing; its ID.</summary>
        private static int BalanceRow(int areaId, string monthStart, string dataType)
        {
            // Month rows are those typed '月表', empty or null; a year row must be typed '年表'.
            string typeWhere = dataType == "年表" ? "dataType='年表'" : "(dataType='月表' or dataType='' or dataType is null)";
            DataTable dt = Table("select ID from CIV_DMA2_AREA_WATER_BALANCE where AreaID=@id and 年月=@month and " + typeWhere, connect, P("@id", areaId), P("@month", monthStart));
            // An existing row is reused; otherwise one is inserted and SCOPE_IDENTITY returns its
            // ID for the updates that follow.
            if (dt.Rows.Count > 0) return DBTool.ToInt(dt.Rows[0]["ID"]);
            string errMsg;
            object id = DataBaseHelper.ExecuteScalar("insert into CIV_DMA2_AREA_WATER_BALANCE(AreaID,年月,dataType,创建人,创建日期) values(@id,@month,@type,'定时任务',@now);select SCOPE_IDENTITY()", connect,
                new[] { P("@id", areaId), P("@month", monthStart), P("@type", dataType), P("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) }, out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
            return DBTool.ToInt(id);
        }

        /// <summary>
        /// The month's (yyyy-MM) supply of the areas (or the one named): their daily flows (CIV_DMA2_Day_HIS, mean ×
        /// 24) over the supply cycle; with updateSell also their sale: the linked meters' readings of the sale
        /// cycle, charged ones billed and the rest free, the residents' apart, and the registered total.
        /// </summary>
        public Status UpdateWaterBalanceInfo(string month, string areaName, bool updateSell)
        {
            DateTime m;
            // month must be "yyyy-MM"; "-01" is appended before parsing.
            if (string.IsNullOrWhiteSpace(month) || !DateTime.TryParse(month + "-01", out m)) return new Status("-1001", "月份无效");
            return Run(() =>
            {
                DataTable areas = Areas(true, areaName);
                if (areas.Rows.Count == 0) return new Status("-1001", "区域不存在");
                string ym = m.ToString("yyyy-MM");
                // Supply and sale windows come from BaseParam's cycles rather than calendar
                // months, and both are read as from inclusive, to exclusive.
                string supplyFrom = BaseParam.StartMonthSupplyCycle(ym), supplyTo = BaseParam.EndMonthSupplyCycle(ym);
                string saleFrom = BaseParam.StartMonthSaleCycle(ym), saleTo = BaseParam.EndMonthSaleCycle(ym);
                // Only the reading table of the sale cycle's starting year is queried.
                string useTable = "WaterUseInfo" + Convert.ToDateTime(saleFrom).Year;
                string errMsg;
                // Checked only when sale is to be updated, and before any area is written.
                if (updateSell && !DataBaseHelper.ExistTable(useTable, usercharge, out errMsg)) return new Status("0001", "未找到用水量表" + useTable);
                foreach (DataRow area in areas.Rows)
                {
                    int id = DBTool.ToInt(area["ID"]);
                    // The month row is found or created even when the area has no daily flows.
                    int row = BalanceRow(id, ym + "-01", "月表");
                    // Multiplying each day's mean flow by 24 gives a day's volume before summing.
                    // Example: two days with means 10 and 12 give 528.
                    double supply = DBTool.ToDouble(Table("select sum(AveFlow)*24 v from CIV_DMA2_Day_HIS where AreaId=@id and DayTime>=@from and DayTime<@to", connect,
                        P("@id", id), P("@from", supplyFrom), P("@to", supplyTo)).Rows[0]["v"]);
                    Execute("update CIV_DMA2_AREA_WATER_BALANCE set 供水总量=@supply,最近修改人='定时任务',最近修改日期=@now where ID=@row", connect,
                        P("@supply", Math.Round(supply, 2)), P("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), P("@row", row));
                    // Without updateSell only supply and the modifier fields change; sale columns
                    // keep their values.
                    if (!updateSell) continue;
                    // Only meters linked to this area with LinkState=1 count. A reading with
                    // ISCHARGE=1 is billed, any other value free; resident use is counted by user
                    // type whatever the charge flag.
                    DataRow sale = Table("select sum(case when u.ISCHARGE=1 then u.WATERVOLUME else 0 end) billed,sum(case when u.ISCHARGE=1 then 0 else u.WATERVOLUME end) free,"
                        + "sum(case when w.用户类型 like '%居民%' then u.WATERVOLUME else 0 end) resident from " + useTable + " u join WaterMeterInfo w on u.USERID=w.用户号 "
                        + "join CIV_DMA2_AREA_WATERMETER l on l.WmUserNo=w.用户号 and l.LinkState=1 and l.AreaId=@id where u.READDATE>=@from and u.READDATE<@to", usercharge,
                        P("@id", id), P("@from", saleFrom), P("@to", saleTo)).Rows[0];
                    // 注册总量 is recomputed from the new metered figures plus the existing unmetered
                    // columns, which this job never writes; isnull treats a missing unmetered
                    // value as 0.
                    Execute("update CIV_DMA2_AREA_WATER_BALANCE set 计费计量用水量=@billed,免费计量用水量=@free,居民抄表到户水量=@resident,"
                        + "注册总量=@billed+@free+isnull(计费未计量用水量,0)+isnull(免费未计量用水量,0) where ID=@row", connect,
                        P("@billed", Math.Round(DBTool.ToDouble(sale["billed"]), 2)), P("@free", Math.Round(DBTool.ToDouble(sale["free"]), 2)), P("@resident", Math.Round(DBTool.ToDouble(sale["resident"]), 2)), P("@row", row));
                }
                return new Status();
            });
        }

        /// <summary>The year's balance (年表, 年月 yyyy-01-01) of the areas (or the one named): the sums of their month rows.</summary>
        public Status UpdateWaterBalanceInfoOfYear(string year, string areaName)
        {
            int y;
            // The year must be an integer from 1900 on.
            if (!int.TryParse(year, out y) || y < 1900) return new Status("-1001", "年份无效");
            return Run(() =>
            {
                DataTable areas = Areas(true, areaName);
                if (areas.Rows.Count == 0) return new Status("-1001", "区域不存在");
                // Builds one "sum(isnull(col,0)) col" term per balance column.
                string sums = string.Join(",", BalanceColumns.Select(c => "sum(isnull(" + c + ",0)) " + c));
                foreach (DataRow area in areas.Rows)
                {
                    int id = DBTool.ToInt(area["ID"]);
                    // 年月 is compared from the year's first month up to, not including, the next
                    // year's; n counts the month rows found.
                    DataRow total = Table("select count(*) n," + sums + " from CIV_DMA2_AREA_WATER_BALANCE where AreaID=@id and 年月>=@from and 年月<@to and (dataType='月表' or dataType='' or dataType is null)", connect,
                        P("@id", id), P("@from", y + "-01-01"), P("@to", (y + 1) + "-01-01")).Rows[0];
                    // An area with no month rows gets no year row.
                    if (DBTool.ToInt(total["n"]) == 0) continue;
                    int row = BalanceRow(id, y + "-01-01", "年表");
                    // Parameter @c{i} carries column i's sum, matching the col=@c{i} pairs built
                    // below.
                    List<SqlParameter> ps = BalanceColumns.Select((c, i) => P("@c" + i, DBTool.ToDouble(total[c]))).ToList();
                    ps.Add(P("@row", row));
                    Execute("update CIV_DMA2_AREA_WATER_BALANCE set " + string.Join(",", BalanceColumns.Select((c, i) => c + "=@c" + i)) + " where ID=@row", connect, ps.ToArray());
                }
                return new Status();
            });
        }

        /// <summary>
        /// Each area's present production-sale difference and leakage rate from its last month's balance:
        /// (supply − billed) / supply, and (supply − registered) / supply less the corrections R1..R4 (LeakCorrect).
        /// </summary>
        public Status UpdateAreaLeakageInfo()
        {
            return Run(() =>
            {
                foreach (DataRow area in Areas().Rows)
                {
                    int id = DBTool.ToInt(area["ID"]);
                    // Only the latest month with positive supply is used, so gs is above zero in
                    // the divisions below.
                    DataTable dt = Table("select top 1 * from CIV_DMA2_AREA_WATER_BALANCE where AreaID=@id and 供水总量>0 and (dataType='月表' or dataType='' or dataType is null) order by 年月 desc", connect, P("@id", id));
                    if (dt.Rows.Count == 0) continue;
                    DataRow b = dt.Rows[0];
                    double gs = DBTool.ToDouble(b["供水总量"]);
                    double billed = DBTool.ToDouble(b["计费计量用水量"]) + DBTool.ToDouble(b["计费未计量用水量"]);
                    // The R3 and R4 corrections use that month's year.
                    string year = Convert.ToDateTime(b["年月"]).Year.ToString();
                    // The pipe correction takes AreaLineLen75 divided by 1000.
                    double r = LeakCorrect.CalcR1(DBTool.ToDouble(b["居民抄表到户水量"]), gs) + LeakCorrect.CalcR2(DBTool.ToDouble(area["AreaLineLen75"]) / 1000, gs)
                        + LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(year)) + LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(year));
                    // Example: supply 1000, billed 800, registered 900 and corrections summing to
                    // 0.02 give a difference of 0.2 and a rate of 0.08.
                    Execute("update CIV_DMA2_AREA set AreaCurProductionSaleDIff=@diff,AreaCurLeakageRate=@rate where ID=@id", connect,
                        P("@diff", Math.Round((gs - billed) / gs, 4)), P("@rate", Math.Round((gs - DBTool.ToDouble(b["注册总量"])) / gs - r, 4)), P("@id", id));
                }
                return new Status();
            });
        }

        /// <summary>
        /// The year's NRW forms (CIV_DMA2_SaleForms_HIS): for each first level area and each area right below
        /// it, its monthly supply, sale, NRW, NRW rate (%) and least night minimum, comma-separated by month.
        /// </summary>
        public Status UpdateNrwFormsData(string year)
        {
            int y;
            if (!int.TryParse(year, out y) || y < 1900) return new Status("-1001", "年份无效");
            return Run(() =>
            {
                DataTable areas = Areas();
                // The whole year is deleted before rebuilding, so a failure partway leaves only
                // the areas already written.
                Execute("delete from CIV_DMA2_SaleForms_HIS where yearTime=@year", connect, P("@year", year));
                // ParentId=-1 marks a first-level area; Select applies a DataTable filter to the
                // rows already loaded.
                foreach (DataRow first in areas.Select("ParentId=-1"))
                {
                    // The first-level area gets its own row, then each direct child, all carrying
                    // the first-level area's name.
                    List<DataRow> rows = new List<DataRow> { first };
                    rows.AddRange(areas.Select("ParentId=" + DBTool.ToInt(first["ID"])));
                    foreach (DataRow area in rows)
                    {
                        List<string> supply = new List<string>(), sales = new List<string>(), nrw = new List<string>(), rate = new List<string>(), mnf = new List<string>();
                        // Every list gets twelve entries; a month with no balance row contributes
                        // zeros.
                        for (int month = 1; month <= 12; month++)
                        {
                            DateTime from = new DateTime(y, month, 1);
                            DataTable b = Table("select 供水总量,计费计量用水量,计费未计量用水量 from CIV_DMA2_AREA_WATER_BALANCE where AreaID=@id and 年月=@month and (dataType='月表' or dataType='' or dataType is null)", connect,
                                P("@id", DBTool.ToInt(area["ID"])), P("@month", from.ToString("yyyy-MM-dd")));
                            double gs = b.Rows.Count > 0 ? DBTool.ToDouble(b.Rows[0]["供水总量"]) : 0;
                            double sale = b.Rows.Count > 0 ? DBTool.ToDouble(b.Rows[0]["计费计量用水量"]) + DBTool.ToDouble(b.Rows[0]["计费未计量用水量"]) : 0;
                            supply.Add(Math.Round(gs, 2).ToString());
                            sales.Add(Math.Round(sale, 2).ToString());
                            nrw.Add(Math.Round(gs - sale, 2).ToString());
                            // The rate is a percentage. Example: supply 1000 and sale 850 give 15.
                            rate.Add(gs == 0 ? "0" : Math.Round((gs - sale) / gs * 100, 2).ToString());
                            // The night minimum is the least over the calendar month, not the
                            // supply cycle.
                            mnf.Add(Math.Round(DBTool.ToDouble(Table("select min(MNF) v from CIV_DMA2_Day_HIS where AreaId=@id and DayTime>=@from and DayTime<@to", connect,
                                P("@id", DBTool.ToInt(area["ID"])), P("@from", from.ToString("yyyy-MM-dd")), P("@to", from.AddMonths(1).ToString("yyyy-MM-dd"))).Rows[0]["v"]), 2).ToString());
                        }
                        // yearTime is stored as the text passed in.
                        Execute("insert into CIV_DMA2_SaleForms_HIS(fisrtAreaName,AreaName,yearTime,supplyWater,salesWater,Nrw,NrwRate,minMNF) values(@first,@name,@year,@supply,@sales,@nrw,@rate,@mnf)", connect,
                            P("@first", DBTool.ToString(first["AreaName"])), P("@name", DBTool.ToString(area["AreaName"])), P("@year", year), P("@supply", string.Join(",", supply)),
                            P("@sales", string.Join(",", sales)), P("@nrw", string.Join(",", nrw)), P("@rate", string.Join(",", rate)), P("@mnf", string.Join(",", mnf)));
                    }
                }
                return new Status();
            });
        }

        /// <summary>The settings of this year kept in the settings' history (CIV_DMA2_SYSCONFIG_HIS), as LeakEvalParamSet keeps them.</summary>
        public Status UpdateSysConfigHIS()
        {
            return Run(() =>
            {
                // Rows of the current year are overwritten from the live settings and missing ones
                // added; history rows whose setting no longer exists stay.
                Execute(@"merge into CIV_DMA2_SYSCONFIG_HIS t
                      using CIV_DMA2_SYSCONFIG s
                      on t.ID=s.ID and t.Year=@year
                      when matched then update set t.ParentId=s.ParentId,t.ConfigName=s.ConfigName,t.ConfigDes=s.ConfigDes,t.ConfigVal=s.ConfigVal
                      when not matched then insert (ID,ParentId,ConfigName,ConfigDes,ConfigVal,Year) values(s.ID,s.ParentId,s.ConfigName,s.ConfigDes,s.ConfigVal,@year);", connect, P("@year", DateTime.Now.Year));
                return new Status();
            });
        }
        #endregion

        #region 分区、站点与用户
        /// <summary>Each area's inlet/outlet counts of its mounted flow and pressure sensors ("入口：1,出口：2"), which the construction report shows.</summary>
        public Status UpdateBindStationInfo()
        {
            return Run(() =>
            {
                // All mounts are loaded once and filtered per area in memory.
                DataTable mounts = Table("select AreaId,MeterPosition,DMASensorType from CIV_DMA2_AREA_SENSOR", connect);
                foreach (DataRow area in Areas().Rows)
                {
                    int id = DBTool.ToInt(area["ID"]);
                    // Mounts whose type contains the word are grouped by position and written as
                    // "position：count" joined by commas; an area with none gets an empty string.
                    Func<string, string> count = kind => string.Join(",", mounts.Select("AreaId=" + id).Where(r => DBTool.ToString(r["DMASensorType"]).Contains(kind))
                        .GroupBy(r => DBTool.ToString(r["MeterPosition"])).Select(g => g.Key + "：" + g.Count()));
                    Execute("update CIV_DMA2_AREA set AreaFlowCount=@flow,AreaPressureCount=@press where ID=@id", connect, P("@flow", count("流量")), P("@press", count("压力")), P("@id", id));
                }
                return new Status();
            });
        }

        /// <summary>The area's (every one's) figures: the DMA areas below it and its linked meters.</summary>
        public Status SyncAreaTotalData(string areaID)
        {
            return Run(() =>
            {
                DataTable areas = Areas();
                // An empty areaID means every area.
                DataRow[] rows = string.IsNullOrWhiteSpace(areaID) ? areas.Select() : areas.Select("ID=" + DBTool.ToInt(areaID));
                if (rows.Length == 0) return new Status("-1001", "区域不存在");
                foreach (DataRow area in rows)
                {
                    int id = DBTool.ToInt(area["ID"]);
                    string below = CommonOper.GetChildAreaID(id.ToString(), "1");
                    // The list CommonOper.GetChildAreaID returns is split on commas with empty
                    // entries dropped, so an empty list counts as 0.
                    int dmaCount = below.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length;
                    string errMsg;
                    // The user count reads the link table through the usercharge connection,
                    // counting only active links.
                    int users = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from CIV_DMA2_AREA_WATERMETER where AreaId=@id and LinkState=1", usercharge, new[] { P("@id", id) }, out errMsg));
                    Execute("update CIV_DMA2_AREA set AreaDMACount=@dma,AreaUserCount=@users where ID=@id", connect, P("@dma", dmaCount), P("@users", users), P("@id", id));
                }
                return new Status();
            });
        }

        /// <summary>Each mounted station's area (the SCADA Station's areaName): the deepest area it is mounted in.</summary>
        public Status SyncAreaToSensor()
        {
            return Run(() =>
            {
                foreach (var g in Table("select A.StationId,B.AreaName,B.AreaLevel from CIV_DMA2_AREA_SENSOR A join CIV_DMA2_AREA B on A.AreaId=B.ID where (B.IsDel<>1 or B.IsDel is null)", connect)
                    .Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["StationId"])))
                {
                    // A station mounted in several areas takes the name of the one with the
                    // highest AreaLevel; among equal levels the first row returned wins.
                    DataRow deepest = g.OrderByDescending(r => DBTool.ToInt(r["AreaLevel"])).First();
                    Execute("update Station set areaName=@name where ID=@id", scada, P("@name", DBTool.ToString(deepest["AreaName"])), P("@id", DBTool.ToInt(g.Key)));
                }
                return new Status();
            });
        }

        /// <summary>The meters whose place lies inside an area's boundary (every area's, or the one named) linked to it; its user count updated.</summary>
        public Status UpdateUserToArea(string areaName)
        {
            return Run(() =>
            {
                DataTable areas = Areas(true, areaName);
                if (areas.Rows.Count == 0) return new Status("-1001", "区域不存在");
                // Meters without both coordinates are never placed.
                DataTable meters = Table("select OID,用户号,X,Y from WaterMeterInfo where X is not null and Y is not null", usercharge);
                foreach (DataRow area in areas.Rows)
                {
                    string pos = DBTool.ToString(area["AreaPos"]);
                    // Areas whose AreaPos lacks "rings" are skipped.
                    if (!pos.Contains("rings")) continue;
                    int id = DBTool.ToInt(area["ID"]);
                    // Already linked meters are keyed by OID so a rerun inserts no duplicates;
                    // links of meters outside the boundary are not removed.
                    HashSet<string> linked = new HashSet<string>(Table("select LinkId from CIV_DMA2_AREA_WATERMETER where AreaId=@id and LinkState=1", usercharge, P("@id", id)).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["LinkId"])));
                    foreach (DataRow m in meters.Rows)
                    {
                        string oid = DBTool.ToString(m["OID"]);
                        // The point is passed as "x,y" together with the area's boundary text.
                        if (linked.Contains(oid) || !CommonOper.IsPolygonContainPoint(DBTool.ToDouble(m["X"]) + "," + DBTool.ToDouble(m["Y"]), pos)) continue;
                        Execute("insert into CIV_DMA2_AREA_WATERMETER(AreaId,LinkId,WmUserNo,LinkState,CreateMan,CreateTime) values(@id,@link,@no,1,'定时任务',@now)", usercharge,
                            P("@id", id), P("@link", oid), P("@no", DBTool.ToString(m["用户号"])), P("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    // The count is taken after the inserts so it includes the new links.
                    int users = Table("select LinkId from CIV_DMA2_AREA_WATERMETER where AreaId=@id and LinkState=1", usercharge, P("@id", id)).Rows.Count;
                    Execute("update CIV_DMA2_AREA set AreaUserCount=@n where ID=@id", connect, P("@n", users), P("@id", id));
                }
                return new Status();
            });
        }

        /// <summary>The class tables (MA&lt;FCLSID&gt;) of the GIS database's layers named (comma-separated).</summary>
        private static List<string> ClassTables(string layerNames, string gdb)
        {
            // A null or empty list returns no tables without querying, which callers report as
            // "-1001".
            List<string> layers = (layerNames ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (layers.Count == 0) return new List<string>();
            // Each layer name is sent as its own parameter; the class table name is "MA" followed
            // by the FCLSID.
            return Table("select FCLSID from MPDB_FCLS where Name in (" + string.Join(",", layers.Select((l, i) => "@l" + i)) + ")", gdb, layers.Select((l, i) => P("@l" + i, l)).ToArray())
                .Rows.Cast<DataRow>().Select(r => "MA" + DBTool.ToInt(r["FCLSID"])).ToList();
        }

        /// <summary>The meters' places (X, Y) from their features (备注 = 水表号) in the layers; forceUpdatePos 1/true: every meter's, else those without one.</summary>
        public Status UpdateUserPosition(string mapName, string layerNames, string forceUpdatePos)
        {
            return Run(() =>
            {
                string gdb = ConnectionStringManager.GDBConnectionString;
                List<string> tables = ClassTables(layerNames, gdb);
                if (tables.Count == 0) return new Status("-1001", "图层不存在");
                // Only "1" or "true" in any case forces every meter.
                bool force = forceUpdatePos == "1" || string.Equals(forceUpdatePos, "true", StringComparison.OrdinalIgnoreCase);
                int n = 0;
                foreach (DataRow m in Table("select OID,水表号 from WaterMeterInfo" + (force ? "" : " where X is null or Y is null"), usercharge).Rows)
                {
                    // The first layer with a matching feature wins and the rest are skipped; n
                    // counts meters updated, not features found.
                    foreach (string table in tables)
                    {
                        DataTable xy = Table("select 横坐标,纵坐标 from " + table + " where 备注=@no", gdb, P("@no", DBTool.ToString(m["水表号"])));
                        if (xy.Rows.Count == 0) continue;
                        Execute("update WaterMeterInfo set X=@x,Y=@y where OID=@oid", usercharge, P("@x", DBTool.ToDouble(xy.Rows[0]["横坐标"])), P("@y", DBTool.ToDouble(xy.Rows[0]["纵坐标"])), P("@oid", m["OID"]));
                        n++;
                        break;
                    }
                }
                // info returns that count.
                return new Status { info = n.ToString() };
            });
        }

        /// <summary>
        /// The stations bound to a GIS device (gisNum) placed at their device: the feature of the layer's class
        /// table whose gisNumField holds the number, in the GIS database (dbName: a connection of the solution,
        /// else the GIS database).
        /// </summary>
        public Status SyncStationBindInfo(string dbName, string layerName, string gisNumField)
        {
            // Checked before Run because the field name becomes part of the SQL.
            if (string.IsNullOrWhiteSpace(gisNumField)) return new Status("-1001", "编号字段不能为空");
            return Run(() =>
            {
                // An empty dbName, or one with no connection string, falls back to the GIS
                // database.
                string gdb = string.IsNullOrWhiteSpace(dbName) || string.IsNullOrEmpty(ConnectionStringManager.GetConnString(dbName)) ? ConnectionStringManager.GDBConnectionString : ConnectionStringManager.GetConnString(dbName);
                List<string> tables = ClassTables(layerName, gdb);
                if (tables.Count == 0) return new Status("-1001", "图层不存在");
                int n = 0;
                foreach (DataRow st in Table("select ID,gisNum from Station where gisNum is not null and gisNum<>''", scada).Rows)
                {
                    // Only the first layer's class table is searched. The field name is bracketed
                    // with any "]" doubled, so it stays a single identifier.
                    DataTable xy = Table("select 横坐标,纵坐标 from " + tables[0] + " where [" + gisNumField.Replace("]", "]]") + "]=@num", gdb, P("@num", DBTool.ToString(st["gisNum"])));
                    if (xy.Rows.Count == 0) continue;
                    // gisLayer receives layerName exactly as passed.
                    Execute("update Station set gisLayer=@layer,X=@x,Y=@y where ID=@id", scada, P("@layer", layerName), P("@x", DBTool.ToDouble(xy.Rows[0]["横坐标"])), P("@y", DBTool.ToDouble(xy.Rows[0]["纵坐标"])), P("@id", DBTool.ToInt(st["ID"])));
                    n++;
                }
                return new Status { info = n.ToString() };
            });
        }

        /// <summary>Which of a layer's features give an area's base data (name, level, boundary) no file of the tree shows: not yet written.</summary>
        public Status UpdateAreaBaseInfo(string mapName, string layerNames)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>Which field of the layers holds the meters' GIS number no file of the tree shows: not yet written.</summary>
        public Status UpdateUserPositionForGisNumberChange(string mapName, string layerNames)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }
        #endregion
    }
}
