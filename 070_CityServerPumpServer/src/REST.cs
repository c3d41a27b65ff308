/*
 * Serves the pump-station web API: monitoring lists, statistics, alarms and station management all
 * run through a small set of shared helpers over DataBaseHelper and ADO.NET DataTables. Query
 * endpoints first validate their text arguments and reject bad ones with ParamError. They then run
 * their database work inside Try, which turns any exception into a DataError result, and Json
 * writes the outcome into the current WCF web response. Statistics endpoints use their own result
 * types, filled through Statis and Refuse, and report through success and msg instead of a status.
 * Meter figures come from Readings, which loads cumulative meter columns, and Usages, which turns
 * each unit's consecutive readings into the amounts used between them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.Lawer.Data;
using CityServer.PumpServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.PumpServer
{
    /// <summary>
    /// 泵站服务: the stations a user watches (PUMP_USER), their units (PUMP_JZ), the readings the
    /// units' DTUs report (PUMP_JZ_DATA: the newest is the real-time data, all of them the run log
    /// and the statistics), alarms (PUMP_ALARM), files and video equipment. Readings and alarms are
    /// written by the data collection, users' stations by the rights management.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Status code that Fail puts in say by default, used for input rejected before any
        /// database work is done.
        /// </summary>
        private const string ParamError = "0001";
        /// <summary>
        /// Status code that Try puts in say when the database work throws; the exception's message
        /// becomes the text.
        /// </summary>
        private const string DataError = "0010";

        #region 泵站监控

        public Message GetBasePumpList(string userID)
        {
            // A blank or whitespace user ID is rejected before the database is touched.
            if (string.IsNullOrWhiteSpace(userID)) return Json(Fail<BasePump>("用户ID不能为空"));
            // Stations come with isOnLine from PumpSql, narrowed by UserPumps to those linked to
            // the user in PUMP_USER; no order by is given here.
            return Json(Try(() => new Results<BasePump> { getMe = ToList<BasePump>(Query(PumpSql + " and " + UserPumps, DbPara.New("userID", userID))) }));
        }

        public Message GetMapRealData(string userID)
        {
            if (string.IsNullOrWhiteSpace(userID)) return Json(Fail<PumpRealTimeData>("用户ID不能为空"));
            return Json(Try(() =>
            {
                var result = new Results<PumpRealTimeData>();
                // The newest readings of all the user's units come from one query, and
                // RealTimeData then splits them by station, so a station without readings still
                // appears with an empty jzRealData.
                List<PumpJZRealTimeData> latest = LatestData(" and j.pumpID in (select pumpID from PUMP_USER where userID=@userID)", DbPara.New("userID", userID));
                // Stations come in id order, and each one costs one Units query inside
                // RealTimeData.
                foreach (BasePump pump in ToList<BasePump>(Query(PumpSql + " and " + UserPumps + " order by p.id", DbPara.New("userID", userID))))
                    result.getMe.Add(RealTimeData(pump.id, latest));
                return result;
            }));
        }

        public Message GetPumpRunLogData(string userId, string pumpID, string jzName, int pageIndex, int pageSize, string startDate, string endDate)
        {
            int pump;
            DateTime start, end;
            if (string.IsNullOrWhiteSpace(userId)) return Json(Fail<PumpJZRealTimeData>("用户ID不能为空"));
            if (!int.TryParse(pumpID, out pump)) return Json(Fail<PumpJZRealTimeData>("泵站ID无效"));
            // ParseRange makes end exclusive and fails when either end is missing or the ends are
            // reversed.
            if (!ParseRange(startDate, endDate, out start, out end)) return Json(Fail<PumpJZRealTimeData>("时间范围无效"));
            return Json(Try(() =>
            {
                // The ownership check queries the database, so it runs inside Try; a user with no
                // PUMP_USER row for the station gets a ParamError result instead of rows.
                if (!UserSeesPump(userId, pump)) return Fail<PumpJZRealTimeData>("无权查看该泵站");
                // Each reading row carries its unit's area and its pump and converter counts; the
                // unit-name condition is added only when jzName is given.
                string sql = "select d.*, j.jzArea pumpJZArea, j.pumpNum, j.bianPinQiNum from PUMP_JZ_DATA d join PUMP_JZ j on d.pumpJZID=j.id"
                    + " where j.pumpID=@pumpID and d.cjTime>=@start and d.cjTime<@end"
                    + (string.IsNullOrEmpty(jzName) ? "" : " and j.jzName=@jzName");
                // Results are newest first, with pumpJZID breaking ties between units read at the
                // same moment; jzName is passed as an empty string when absent, and only the SQL
                // built above decides whether it is used.
                return Page<PumpJZRealTimeData>(sql, "cjTime desc, pumpJZID", pageIndex, pageSize,
                    DbPara.New("pumpID", pump), DbPara.New("start", start), DbPara.New("end", end), DbPara.New("jzName", jzName ?? ""));
            }));
        }

        public Message GetPagePumpRunListRealData(string userID, string pumpName, string pumpType, int pageIndex, int pageSize)
        {
            if (string.IsNullOrWhiteSpace(userID)) return Json(Fail<object>("用户ID不能为空"));
            return Json(Try(() =>
            {
                // The name filter is a substring match, so pumpName east becomes %east%; an empty
                // pumpType adds no condition.
                string sql = PumpSql + " and " + UserPumps
                    + (string.IsNullOrEmpty(pumpName) ? "" : " and p.pumpName like @pumpName")
                    + (string.IsNullOrEmpty(pumpType) ? "" : " and p.pumpType=@pumpType");
                // Paging is by station id, and totalRcdNum counts every matching station, not just
                // those on this page.
                Results<BasePump> pumps = Page<BasePump>(sql, "id", pageIndex, pageSize, DbPara.New("userID", userID),
                    DbPara.New("pumpName", "%" + pumpName + "%"), DbPara.New("pumpType", pumpType ?? ""));
                // RunList attaches the newest unit readings to each station on the page.
                return RunList(pumps);
            }));
        }

        public Message GetPumpRunListRealDataByID(string userID, string pumpIds)
        {
            List<int> ids;
            if (string.IsNullOrWhiteSpace(userID)) return Json(Fail<object>("用户ID不能为空"));
            // pumpIds such as "3, 7,,9" parse to 3, 7 and 9; a single non-number rejects the whole
            // call.
            if (!ParseIds(pumpIds, out ids)) return Json(Fail<object>("泵站ID无效"));
            return Json(Try(() =>
            {
                var paras = new List<DbPara> { DbPara.New("userID", userID) };
                // UserPumps still applies, so ids of stations the user is not linked to are
                // dropped without an error; the in-list text comes from BuildWhereInSQL, which is
                // given the ids and the paras list that is then passed to Query.
                string sql = PumpSql + " and " + UserPumps + " and p.id in (" + DataBaseHelper.BuildWhereInSQL(ids.Cast<object>().ToArray(), paras, "id") + ") order by p.id";
                return RunList(new Results<BasePump> { getMe = ToList<BasePump>(Query(sql, paras.ToArray())) });
            }));
        }

        public Message GetPumpJZDetail(string pumpID, string pumpJZID)
        {
            int pump, jz;
            if (!int.TryParse(pumpID, out pump) || !int.TryParse(pumpJZID, out jz)) return Json(Fail<object>("泵站ID或机组ID无效"));
            return Json(Try(() =>
            {
                // The unit is matched on both id and pumpID, so a unit id that belongs to another
                // station counts as missing.
                PumpJZInfo info = ToList<PumpJZInfo>(Query("select * from PUMP_JZ where id=@id and pumpID=@pumpID", DbPara.New("id", jz), DbPara.New("pumpID", pump))).FirstOrDefault();
                if (info == null) return Fail<object>("该泵站下没有此机组");
                var result = new Results<object>();
                // realData is null when the unit has no reading yet, because LatestData only
                // returns units with at least one row in PUMP_JZ_DATA.
                result.getMe.Add(new { jz = info, realData = LatestData(" and j.id=@id", DbPara.New("id", jz)).FirstOrDefault() });
                return result;
            }));
        }

        public Message GetPumpNumStatic(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId)) return Json(Fail<object>("用户ID不能为空"));
            return Json(Try(() =>
            {
                List<BasePump> pumps = ToList<BasePump>(Query(PumpSql + " and " + UserPumps, DbPara.New("userID", userId)));
                // This counts stations, not alarms: a station with three open (status 0) alarms
                // adds one.
                int alarm = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(distinct pumpID) from PUMP_ALARM where status=0 and pumpID in (select pumpID from PUMP_USER where userID=@userID)", DbPara.New("userID", userId)));
                var result = new Results<object>();
                // offLine is total minus onLine, so a station with no DTU, or an unknown one,
                // counts as offline because PumpSql gives it isOnLine 0.
                int onLine = pumps.Count(p => p.isOnLine);
                result.getMe.Add(new { total = pumps.Count, onLine, offLine = pumps.Count - onLine, alarm });
                return result;
            }));
        }

        public Message GetPumpFile(string pumpID, string pumpJZID)
        {
            int pump, jz = 0;
            // pumpJZID is optional. Empty leaves jz at 0 and returns every file of the station,
            // including files tied to units; a given value that is not a number is rejected.
            if (!int.TryParse(pumpID, out pump) || (!string.IsNullOrEmpty(pumpJZID) && !int.TryParse(pumpJZID, out jz))) return Json(Fail<PumpFile>("泵站ID或机组ID无效"));
            return Json(Try(() => new Results<PumpFile>
            {
                getMe = ToList<PumpFile>(Query("select * from PUMP_FILE where pumpID=@pumpID" + (jz == 0 ? "" : " and pumpJZID=@pumpJZID") + " order by id",
                    DbPara.New("pumpID", pump), DbPara.New("pumpJZID", jz)))
            }));
        }

        public Message GetPumpVQListResult(string userID, string keyWord)
        {
            if (string.IsNullOrWhiteSpace(userID)) return Json(Fail<PumpVQListData>("用户ID不能为空"));
            return Json(Try(() =>
            {
                var result = new Results<PumpVQListData>();
                // keyWord narrows stations by a substring of their name, but the equipment list
                // below is loaded for all of the user's stations.
                string sql = PumpSql + " and " + UserPumps + (string.IsNullOrEmpty(keyWord) ? "" : " and p.pumpName like @keyWord") + " order by p.id";
                // One query fetches the equipment of all the user's stations, and the loop below
                // matches it to stations in memory.
                List<PumpVQ> vqs = ToList<PumpVQ>(Query("select * from PUMP_VQ where pumpID in (select pumpID from PUMP_USER where userID=@userID)", DbPara.New("userID", userID)));
                foreach (BasePump pump in ToList<BasePump>(Query(sql, DbPara.New("userID", userID), DbPara.New("keyWord", "%" + keyWord + "%"))))
                {
                    // PumpVQ.pumpID is compared with the string form of the station id, and
                    // fOrderBy is sorted as a number through DBTool.ToInt, so "10" comes after
                    // "9".
                    result.getMe.Add(new PumpVQListData
                    {
                        pump = pump,
                        vqList = vqs.Where(v => v.pumpID == pump.id.ToString()).OrderBy(v => DBTool.ToInt(v.fOrderBy)).ToList()
                    });
                }
                return result;
            }));
        }

        public Message GetPumpRealTimeData(string pumpID, string pumpJZID)
        {
            int pump, jz = 0;
            // jz stays 0 when pumpJZID is empty, which means every unit of the station.
            if (!int.TryParse(pumpID, out pump) || (!string.IsNullOrEmpty(pumpJZID) && !int.TryParse(pumpJZID, out jz))) return Json(Fail<PumpRealTimeData>("泵站ID或机组ID无效"));
            return Json(Try(() =>
            {
                var result = new Results<PumpRealTimeData>();
                // The id parameter is passed even when the unit condition is absent; RealTimeData
                // then keeps only readings of units listed under this station.
                result.getMe.Add(RealTimeData(pump, LatestData(" and j.pumpID=@pumpID" + (jz == 0 ? "" : " and j.id=@id"), DbPara.New("pumpID", pump), DbPara.New("id", jz))));
                return result;
            }));
        }

        #endregion

        #region 统计

        public Message GetTodayPressStatisByJZID(string pumpJZID)
        {
            // TodayStatis supplies slots from 00:00 up to the current hour, and this lambda
            // averages each hour's readings: 0.30 and 0.34 in hour 9 give 0.32 in the 09:00 slot.
            return Json(TodayStatis(pumpJZID, "MPa", (readings, result) =>
            {
                // Only the outlet pressure (yl) is read; the inlet slot stays 0.
                foreach (var hour in readings.GroupBy(r => r.Time.Hour))
                    Item(result, hour.Key).outValue = Math.Round(hour.Average(r => r.Value("yl")), 3);
            }, "yl"));
        }

        public Message GetTodayFlowStatisByJZID(string pumpJZID)
        {
            return Json(TodayStatis(pumpJZID, "m³", (readings, result) =>
            {
                // Each usage is the step from one reading to the next, credited to the hour of the
                // later reading: 1000 at 08:50 and 1012 at 09:05 add 12 to the 09:00 slot.
                foreach (Usage u in Usages(readings, "inLJLL")) Item(result, u.Time.Hour).inValue += u.Amount;
                foreach (Usage u in Usages(readings, "outLJLL")) Item(result, u.Time.Hour).outValue += u.Amount;
            }, "inLJLL", "outLJLL"));
        }

        public Message GetPumpAlarmNumberStatis(string userID, string pumpID, string from, string to)
        {
            // pump stays 0 when pumpID is empty, which leaves out the station condition and counts
            // alarms across all of the user's stations.
            int pump = 0;
            DateTime start, end;
            // Statistics results carry msg and success instead of say, and Refuse sets only msg.
            var result = new CommonStatisItemResult();
            if (string.IsNullOrWhiteSpace(userID)) return Json(Refuse(result, "用户ID不能为空"));
            if (!string.IsNullOrEmpty(pumpID) && !int.TryParse(pumpID, out pump)) return Json(Refuse(result, "泵站ID无效"));
            if (!ParseRange(from, to, out start, out end)) return Json(Refuse(result, "时间范围无效"));
            return Json(Statis(result, () =>
            {
                result.unit = "次";
                DataTable dt = Query("select alarmTime from PUMP_ALARM where alarmTime>=@start and alarmTime<@end and pumpID in (select pumpID from PUMP_USER where userID=@userID)"
                    + (pump == 0 ? "" : " and pumpID=@pumpID"), DbPara.New("start", start), DbPara.New("end", end), DbPara.New("userID", userID), DbPara.New("pumpID", pump));
                // Alarms are grouped by the calendar day of alarmTime, with .Date dropping the
                // time so the keys match the days produced by Days.
                var perDay = dt.Rows.Cast<DataRow>().GroupBy(r => Convert.ToDateTime(r["alarmTime"]).Date).ToDictionary(g => g.Key, g => g.Count());
                // Every day of the range gets a point, and TryGetValue leaves count at 0 for days
                // with no alarm.
                foreach (DateTime day in Days(start, end))
                {
                    int count;
                    perDay.TryGetValue(day, out count);
                    result.pData.Add(new CommonStatisItem { xAxisValue = day.ToString("yyyy-MM-dd"), countValue = count, value = count });
                }
            }));
        }

        public Message GetPumpEleUseStatis(string userID, string from, string to)
        {
            DateTime start, end;
            var result = new CommonStatisItemResult();
            if (string.IsNullOrWhiteSpace(userID)) return Json(Refuse(result, "用户ID不能为空"));
            if (!ParseRange(from, to, out start, out end)) return Json(Refuse(result, "时间范围无效"));
            return Json(Statis(result, () =>
            {
                result.unit = "kW·h";
                // ljDL is a cumulative electricity meter per unit; Usages turns it into amounts
                // between consecutive readings, and each day sums those amounts over all the
                // user's units.
                List<Usage> usages = Usages(Readings(" and j.pumpID in (select pumpID from PUMP_USER where userID=@userID)", start, end, new[] { "ljDL" }, DbPara.New("userID", userID)), "ljDL");
                // The first reading of each unit in the range yields no usage, because no earlier
                // reading is loaded to compare it with.
                foreach (DateTime day in Days(start, end))
                    result.pData.Add(new CommonStatisItem { xAxisValue = day.ToString("yyyy-MM-dd"), value = Math.Round(usages.Where(u => u.Time.Date == day).Sum(u => u.Amount), 3) });
            }));
        }

        public Message GetPumpWaterUseStatis(string userID, string from, string to)
        {
            DateTime start, end;
            var result = new InOutStatisDataResult();
            if (string.IsNullOrWhiteSpace(userID)) return Json(Refuse(result, "用户ID不能为空"));
            if (!ParseRange(from, to, out start, out end)) return Json(Refuse(result, "时间范围无效"));
            return Json(Statis(result, () =>
            {
                result.unit = "m³";
                // Both flow meters are read in one query and then split into inlet and outlet
                // usage.
                List<Reading> readings = Readings(" and j.pumpID in (select pumpID from PUMP_USER where userID=@userID)", start, end, new[] { "inLJLL", "outLJLL" }, DbPara.New("userID", userID));
                List<Usage> inUse = Usages(readings, "inLJLL"), outUse = Usages(readings, "outLJLL");
                // Each day sums inlet and outlet amounts over all of the user's units and rounds
                // them to three decimals.
                foreach (DateTime day in Days(start, end))
                {
                    result.pData.Add(new InOutStatisItem
                    {
                        xAxisValue = day.ToString("yyyy-MM-dd"),
                        inValue = Math.Round(inUse.Where(u => u.Time.Date == day).Sum(u => u.Amount), 3),
                        outValue = Math.Round(outUse.Where(u => u.Time.Date == day).Sum(u => u.Amount), 3)
                    });
                }
            }));
        }

        public Message GetSinglePumpEleAndWaterStatis(string pumpID, string from, string to)
        {
            int pump;
            DateTime start, end;
            var result = new CommonStatisItemResult();
            if (!int.TryParse(pumpID, out pump)) return Json(Refuse(result, "泵站ID无效"));
            if (!ParseRange(from, to, out start, out end)) return Json(Refuse(result, "时间范围无效"));
            return Json(Statis(result, () =>
            {
                // Per unit: FirstValue the electricity used (kW·h), SecondValue the water supplied (m³).
                List<Reading> readings = Readings(" and j.pumpID=@pumpID", start, end, new[] { "ljDL", "outLJLL" }, DbPara.New("pumpID", pump));
                // Electricity and outlet water are each turned into per-step usage from the same
                // readings.
                List<Usage> ele = Usages(readings, "ljDL"), water = Usages(readings, "outLJLL");
                // Every unit of the station gets an entry, 0 when it has no readings in the range;
                // unlike UseStatis there is no six-unit limit here, and both jzAreaList and
                // xAxisValue hold the unit's area.
                foreach (PumpJZInfo jz in Units(pump))
                {
                    result.jzAreaList.Add(jz.jzArea);
                    result.pData.Add(new CommonStatisItem
                    {
                        xAxisValue = jz.jzArea,
                        FirstValue = Math.Round(ele.Where(u => u.JZ == jz.id).Sum(u => u.Amount), 3),
                        SecondValue = Math.Round(water.Where(u => u.JZ == jz.id).Sum(u => u.Amount), 3)
                    });
                }
            }));
        }

        public Message GetDailyWaterUseStatis(string pumpID, string from, string to)
        {
            // outLJLL is the outlet cumulative flow, and day sums the usage of each calendar day.
            return Json(UseStatis(pumpID, from, to, "outLJLL", "m³", "day", null));
        }

        public Message GetHourlyWaterUseStatis(string pumpID, string from, string to)
        {
            // The hours of the day are taken across the whole range, so usage at 08:xx on
            // different days adds up in slot 08.
            return Json(UseStatis(pumpID, from, to, "outLJLL", "m³", "hour", null));
        }

        public Message GetDailyWaterAddUpUseStatis(string pumpID, string from, string to)
        {
            // Each unit gets a running total carried from day to day.
            return Json(UseStatis(pumpID, from, to, "outLJLL", "m³", "addUp", null));
        }

        public Message GetTimeIntervalWaterUseStatis(string pumpID, string from, string to, string interval)
        {
            // interval is a number of minutes, and UseStatis checks it.
            return Json(UseStatis(pumpID, from, to, "outLJLL", "m³", "interval", interval));
        }

        public Message GetDailyEleUseStatis(string pumpID, string from, string to)
        {
            // The same four views as above, over ljDL, the cumulative electricity meter.
            return Json(UseStatis(pumpID, from, to, "ljDL", "kW·h", "day", null));
        }

        public Message GetHourlyEleUseStatis(string pumpID, string from, string to)
        {
            return Json(UseStatis(pumpID, from, to, "ljDL", "kW·h", "hour", null));
        }

        public Message GetDailyEleAddUpUseStatis(string pumpID, string from, string to)
        {
            return Json(UseStatis(pumpID, from, to, "ljDL", "kW·h", "addUp", null));
        }

        public Message GetTimeIntervalEleUseStatis(string pumpID, string from, string to, string interval)
        {
            return Json(UseStatis(pumpID, from, to, "ljDL", "kW·h", "interval", interval));
        }

        #endregion

        #region 报警

        public Message GetAlarmTimely(string userID)
        {
            if (string.IsNullOrWhiteSpace(userID)) return Json(Fail<PumpAlarm>("用户ID不能为空"));
            // Open alarms are those with status 0, the state that MarkAlarmDeal moves to 1; they
            // are listed newest first with the station name from AlarmSql.
            return Json(Try(() => new Results<PumpAlarm>
            {
                getMe = ToList<PumpAlarm>(Query(AlarmSql + " and a.status=0 and a.pumpID in (select pumpID from PUMP_USER where userID=@userID) order by a.alarmTime desc", DbPara.New("userID", userID)))
            }));
        }

        public Message GetHisAlarm(string key, string from, string to, string status, string isOnlyFocusMonitor)
        {
            DateTime start, end;
            // state -1 means no status filter and is kept when status is empty.
            int state = -1;
            if (!ParseRange(from, to, out start, out end)) return Json(Fail<PumpAlarm>("时间范围无效"));
            if (!string.IsNullOrEmpty(status) && !int.TryParse(status, out state)) return Json(Fail<PumpAlarm>("报警状态无效"));
            return Json(Try(() =>
            {
                // key is matched as a substring of either the station name or the alarm text;
                // isOnlyFocusMonitor counts only for "1" or "true" in any case.
                string sql = AlarmSql + " and a.alarmTime>=@start and a.alarmTime<@end"
                    + (string.IsNullOrEmpty(key) ? "" : " and (p.pumpName like @key or a.alarmContent like @key)")
                    + (state < 0 ? "" : " and a.status=@status")
                    + (IsTrue(isOnlyFocusMonitor) ? " and p.isFocusMonitor=1" : "")
                    + " order by a.alarmTime desc";
                return new Results<PumpAlarm>
                {
                    getMe = ToList<PumpAlarm>(Query(sql, DbPara.New("start", start), DbPara.New("end", end), DbPara.New("key", "%" + key + "%"), DbPara.New("status", state)))
                };
            }));
        }

        public Message MarkAlarmDeal(string alarmIds)
        {
            List<int> ids;
            if (!ParseIds(alarmIds, out ids)) return Json(Fail<int>("报警ID无效"));
            return Json(Try(() =>
            {
                // Every alarm marked in one call shares one dealTime read once from the server
                // clock.
                var paras = new List<DbPara> { DbPara.New("dealTime", DateTime.Now) };
                // status=0 in the where clause leaves alarms already dealt with, and their first
                // dealTime, unchanged, so the count returned covers only newly marked alarms and a
                // repeated call gives 0.
                string sql = "update PUMP_ALARM set status=1, dealTime=@dealTime where status=0 and id in (" + DataBaseHelper.BuildWhereInSQL(ids.Cast<object>().ToArray(), paras, "id") + ")";
                var result = new Results<int>();
                result.getMe.Add(Execute(sql, paras.ToArray()));
                return result;
            }));
        }

        #endregion

        #region 泵站管理

        public Results<PumpProLib> GetPumpLibs()
        {
            // The methods in this region return the Results object itself rather than a Message
            // built by Json.
            return Try(() => new Results<PumpProLib> { getMe = ToList<PumpProLib>(Query("select * from PUMP_PROLIB order by id")) });
        }

        public Results<DTUInfo> GetFreeDTUs(string pumpID)
        {
            int pump = 0;
            // An empty pumpID leaves pump at 0, so the query then excludes the DTUs held by every
            // station whose id is not 0. The dtuCode is not null condition keeps NULLs out of the
            // not in list, where a single NULL would make the test unknown and return no DTU.
            if (!string.IsNullOrEmpty(pumpID) && !int.TryParse(pumpID, out pump)) return Fail<DTUInfo>("泵站ID无效");
            // The DTUs in use that no other station holds; a station's own DTU stays in its list.
            return Try(() => new Results<DTUInfo>
            {
                getMe = ToList<DTUInfo>(Query("select 终端登录号码 dtuCode, DTU厂家 factor, DTU型号 model, DTU工作方式 workWay, 是否在线 isOnLine from PandaDTU"
                    + " where 是否使用=1 and 终端登录号码 not in (select dtuCode from PUMP_INFO where dtuCode is not null and id<>@pumpID) order by 终端登录号码", DbPara.New("pumpID", pump)))
            });
        }

        public Results<PumpInfo> GetPumps(string keyWord, string isOnlyFocusMonitor, int pageIndex, int pageSize)
        {
            return Try(() =>
            {
                // Unlike the monitoring lists, no user condition applies here: all stations are
                // listed, optionally narrowed by a name substring and the focus flag.
                string sql = PumpSql + (string.IsNullOrEmpty(keyWord) ? "" : " and p.pumpName like @keyWord") + (IsTrue(isOnlyFocusMonitor) ? " and p.isFocusMonitor=1" : "");
                return Page<PumpInfo>(sql, "id", pageIndex, pageSize, DbPara.New("keyWord", "%" + keyWord + "%"));
            });
        }

        public Results<PumpInfo> AddPump(PumpInfo pump)
        {
            // CheckPump needs no database and runs before Try, so its message comes back with
            // ParamError.
            string err = CheckPump(pump, false);
            if (err != null) return Fail<PumpInfo>(err);
            return Try(() =>
            {
                // Station names must be unique and a DTU may serve only one station; id<>@id
                // leaves the station itself out, using whatever id the caller sent.
                err = CheckPumpUnique(pump);
                if (err != null) return Fail<PumpInfo>(err);
                // createBy and createOn are added only on insert; UpdatePump adds updateBy and
                // updateOn instead.
                var paras = PumpParas(pump).ToList();
                paras.Add(DbPara.New("createBy", pump.createBy));
                paras.Add(DbPara.New("createOn", DateTime.Now));
                // The new row is read back through PumpSql, so the result carries isOnLine from
                // the DTU table.
                return PumpResult(DataBaseHelper.InsertAndReturnID("PUMP_INFO", paras.ToArray()));
            });
        }

        public Results<PumpInfo> UpdatePump(PumpInfo pump)
        {
            string err = CheckPump(pump, true);
            if (err != null) return Fail<PumpInfo>(err);
            return Try(() =>
            {
                // A missing id fails here, before the uniqueness checks run.
                if (!Exists("PUMP_INFO", pump.id)) return Fail<PumpInfo>("泵站不存在");
                err = CheckPumpUnique(pump);
                if (err != null) return Fail<PumpInfo>(err);
                var paras = PumpParas(pump).ToList();
                paras.Add(DbPara.New("updateBy", pump.updateBy));
                paras.Add(DbPara.New("updateOn", DateTime.Now));
                paras.Add(DbPara.New("id", pump.id));
                // The set list is built from the parameter names minus id, for example
                // pumpName=@pumpName,…,updateOn=@updateOn where id=@id; createBy and createOn are
                // not in it and keep their inserted values.
                Execute("update PUMP_INFO set " + string.Join(",", paras.Where(p => p.Name != "id").Select(p => p.Name + "=@" + p.Name)) + " where id=@id", paras.ToArray());
                return PumpResult(pump.id);
            });
        }

        public Results<string> DeletePump(string pumpIDS)
        {
            List<int> ids;
            if (!ParseIds(pumpIDS, out ids)) return Fail<string>("泵站ID无效");
            return Try(() =>
            {
                var paras = new List<DbPara>();
                // One in-list and one parameter list serve all five delete statements.
                string inList = DataBaseHelper.BuildWhereInSQL(ids.Cast<object>().ToArray(), paras, "id");
                // Rows that name the stations in these four tables are deleted before the stations
                // themselves.
                foreach (string table in new[] { "PUMP_JZ", "PUMP_FILE", "PUMP_VQ", "PUMP_USER" })
                    Execute("delete from " + table + " where pumpID in (" + inList + ")", paras.ToArray());
                // count is the number of stations removed, which can be lower than the number of
                // ids when some did not exist.
                int count = Execute("delete from PUMP_INFO where id in (" + inList + ")", paras.ToArray());
                var result = new Results<string>();
                result.getMe.Add(count.ToString());
                return result;
            });
        }

        public Results<PumpJZInfo> GetPumpJZs(int pumpID, int pageIndex, int pageSize)
        {
            // pumpID arrives as an int, so there is no parse check; a station that does not exist
            // simply yields an empty page.
            return Try(() => Page<PumpJZInfo>("select * from PUMP_JZ where pumpID=@pumpID", "id", pageIndex, pageSize, DbPara.New("pumpID", pumpID)));
        }

        public Results<PumpJZInfo> AddPumpJZ(PumpJZInfo jzInfo)
        {
            string err = CheckJZ(jzInfo);
            if (err != null) return Fail<PumpJZInfo>(err);
            return Try(() =>
            {
                // Only the parent station is checked; unit names are not checked for uniqueness.
                if (!Exists("PUMP_INFO", jzInfo.pumpID)) return Fail<PumpJZInfo>("泵站不存在");
                // The unit is inserted from JZParas and read back by its new id.
                return JZResult(DataBaseHelper.InsertAndReturnID("PUMP_JZ", JZParas(jzInfo)));
            });
        }

        public Results<PumpJZInfo> UpdatePumpJZ(PumpJZInfo jzInfo)
        {
            string err = CheckJZ(jzInfo);
            if (err != null) return Fail<PumpJZInfo>(err);
            return Try(() =>
            {
                // Both the unit and its station must exist; JZParas includes pumpID, so an update
                // can move a unit to another station.
                if (!Exists("PUMP_JZ", jzInfo.id)) return Fail<PumpJZInfo>("机组不存在");
                if (!Exists("PUMP_INFO", jzInfo.pumpID)) return Fail<PumpJZInfo>("泵站不存在");
                var paras = JZParas(jzInfo).ToList();
                paras.Add(DbPara.New("id", jzInfo.id));
                // The set list is built the same way as in UpdatePump, so every JZParas column is
                // overwritten.
                Execute("update PUMP_JZ set " + string.Join(",", paras.Where(p => p.Name != "id").Select(p => p.Name + "=@" + p.Name)) + " where id=@id", paras.ToArray());
                return JZResult(jzInfo.id);
            });
        }

        public Results<string> DeletePumpJZ(string pumpJZID)
        {
            int jz;
            if (!int.TryParse(pumpJZID, out jz)) return Fail<string>("机组ID无效");
            return Try(() =>
            {
                // The unit's files are deleted before the unit.
                Execute("delete from PUMP_FILE where pumpJZID=@id", DbPara.New("id", jz));
                var result = new Results<string>();
                // The result is the number of units deleted, as text; an unknown id gives "0" and
                // is not treated as an error, unlike in DeletePumpFile.
                result.getMe.Add(Execute("delete from PUMP_JZ where id=@id", DbPara.New("id", jz)).ToString());
                return result;
            });
        }

        public Results<PumpFile> GetPumpFiles(string pumpID, int pageIndex, int pageSize)
        {
            int pump;
            if (!int.TryParse(pumpID, out pump)) return Fail<PumpFile>("泵站ID无效");
            return Try(() => Page<PumpFile>("select * from PUMP_FILE where pumpID=@pumpID", "id", pageIndex, pageSize, DbPara.New("pumpID", pump)));
        }

        public Results<PumpVQ> GetPumpVideoQuipments(string pumpID, int pageIndex, int pageSize)
        {
            int pump;
            if (!int.TryParse(pumpID, out pump)) return Fail<PumpVQ>("泵站ID无效");
            // Ordering is by fOrderBy and then id in SQL, whereas GetPumpVQListResult sorts
            // fOrderBy numerically in memory.
            return Try(() => Page<PumpVQ>("select * from PUMP_VQ where pumpID=@pumpID", "fOrderBy, id", pageIndex, pageSize, DbPara.New("pumpID", pump)));
        }

        public Results<int> DeletePumpFile(string fileID)
        {
            int id;
            if (!int.TryParse(fileID, out id)) return Fail<int>("文件ID无效");
            return Try(() =>
            {
                int count = Execute("delete from PUMP_FILE where id=@id", DbPara.New("id", id));
                // When no row is deleted, the file is reported missing with ParamError.
                if (count == 0) return Fail<int>("文件不存在");
                var result = new Results<int>();
                result.getMe.Add(count);
                return result;
            });
        }

        public Results<PumpFile> AddPumpFile(PumpFile file)
        {
            if (file == null || string.IsNullOrWhiteSpace(file.fileName)) return Fail<PumpFile>("文件名不能为空");
            return Try(() =>
            {
                if (!Exists("PUMP_INFO", file.pumpID)) return Fail<PumpFile>("泵站不存在");
                // pumpJZID 0 marks a file of the station as a whole; any other value must be a
                // unit of that same station.
                if (file.pumpJZID != 0 && DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from PUMP_JZ where id=@id and pumpID=@pumpID", DbPara.New("id", file.pumpJZID), DbPara.New("pumpID", file.pumpID))) == 0)
                    return Fail<PumpFile>("该泵站下没有此机组");
                int id = DataBaseHelper.InsertAndReturnID("PUMP_FILE", DbPara.New("pumpID", file.pumpID), DbPara.New("pumpJZID", file.pumpJZID),
                    DbPara.New("fileName", file.fileName), DbPara.New("fileType", file.fileType), DbPara.New("filePath", file.filePath),
                    DbPara.New("createBy", file.createBy), DbPara.New("createOn", DateTime.Now));
                // The file is read back by the id the insert returned.
                return new Results<PumpFile> { getMe = ToList<PumpFile>(Query("select * from PUMP_FILE where id=@id", DbPara.New("id", id))) };
            });
        }

        #endregion

        #region 支持方法

        /// <summary>Stations with their DTU's online state; callers add " and ..." conditions.</summary>
        private const string PumpSql = "select p.*, case when d.是否在线=1 then 1 else 0 end isOnLine from PUMP_INFO p left join PandaDTU d on p.dtuCode=d.终端登录号码 where 1=1";

        /// <summary>The stations of user @userID.</summary>
        private const string UserPumps = "p.id in (select pumpID from PUMP_USER where userID=@userID)";

        /// <summary>
        /// The inner join drops alarms whose station row no longer exists; callers append
        /// conditions after where 1=1 and add their own order by.
        /// </summary>
        private const string AlarmSql = "select a.*, p.pumpName from PUMP_ALARM a join PUMP_INFO p on a.pumpID=p.id where 1=1";

        /// <summary>
        /// Writes the serialized value as the body of the current WCF web operation's response, so
        /// it only works while WebOperationContext.Current is set.
        /// </summary>
        private static Message Json(object value)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(value), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Builds a Results with an empty getMe and a status; callers return it without running any
        /// database work.
        /// </summary>
        private static Results<T> Fail<T>(string errMsg, string statusCode = ParamError)
        {
            var result = new Results<T>();
            result.say = new Status(statusCode, errMsg);
            return result;
        }

        /// <summary>
        /// Any exception from job, including the ones Query and Execute raise on failed calls,
        /// becomes a Results with DataError and the exception's message; nothing is rethrown.
        /// </summary>
        private static Results<T> Try<T>(Func<Results<T>> job)
        {
            try
            {
                return job();
            }
            catch (Exception e)
            {
                return Fail<T>(e.Message, DataError);
            }
        }

        /// <summary>
        /// The two statistics result types keep an error in msg; any other T is returned unchanged.
        /// </summary>
        private static T Refuse<T>(T result, string msg)
        {
            if (result is InOutStatisDataResult) (result as InOutStatisDataResult).msg = msg;
            if (result is CommonStatisItemResult) (result as CommonStatisItemResult).msg = msg;
            return result;
        }

        /// <summary>
        /// success is set only after job returns. When job throws, msg gets the message, success is
        /// left as it was, and any pData rows added before the throw stay in the result.
        /// </summary>
        private static T Statis<T>(T result, Action job)
        {
            try
            {
                job();
                if (result is InOutStatisDataResult) (result as InOutStatisDataResult).success = true;
                if (result is CommonStatisItemResult) (result as CommonStatisItemResult).success = true;
            }
            catch (Exception e)
            {
                Refuse(result, e.Message);
            }
            return result;
        }

        /// <summary>
        /// A null DataTable from DataBaseHelper becomes an exception, so Try or Statis reports it.
        /// </summary>
        private static DataTable Query(string sql, params DbPara[] paras)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, paras);
            if (dt == null) throw new Exception("数据库查询失败");
            return dt;
        }

        /// <summary>
        /// A negative count from ExecuteNonQuery is taken as a failure and thrown, while 0 is a
        /// valid result.
        /// </summary>
        private static int Execute(string sql, params DbPara[] paras)
        {
            int count = DataBaseHelper.ExecuteNonQuery(sql, paras);
            if (count < 0) throw new Exception("数据库操作失败");
            return count;
        }

        /// <summary>
        /// table goes into the SQL text as it is, and only constant table names are passed in this
        /// class.
        /// </summary>
        private static bool Exists(string table, int id)
        {
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from " + table + " where id=@id", DbPara.New("id", id))) > 0;
        }

        /// <summary>
        /// Returns true when a PUMP_USER row links the user to the station.
        /// </summary>
        private static bool UserSeesPump(string userID, int pumpID)
        {
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from PUMP_USER where userID=@userID and pumpID=@pumpID", DbPara.New("userID", userID), DbPara.New("pumpID", pumpID))) > 0;
        }

        /// <summary>
        /// Only "1" and "true" in any case count as true; null, "0", "yes" and everything else are
        /// false.
        /// </summary>
        private static bool IsTrue(string flag)
        {
            return flag == "1" || string.Equals(flag, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Comma-separated whole numbers, at least one.</summary>
        private static bool ParseIds(string text, out List<int> ids)
        {
            // ids is assigned on every path, but callers use it only when true is returned; "1,x"
            // gives false with ids holding 1.
            ids = new List<int>();
            foreach (string part in (text ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int id;
                if (!int.TryParse(part.Trim(), out id)) return false;
                ids.Add(id);
            }
            // Empty, null or commas-only input gives an empty list and returns false.
            return ids.Count > 0;
        }

        /// <summary>Both ends given and in order; an end given as a day (no time) takes the whole day.</summary>
        private static bool ParseRange(string from, string to, out DateTime start, out DateTime end)
        {
            // end must be assigned before TryParse can short-circuit on an invalid from.
            end = DateTime.MinValue;
            if (!DateTime.TryParse(from, out start) || !DateTime.TryParse(to, out end)) return false;
            // Midnight is read as a bare day: to = D becomes D+1 00:00, so all of D is included,
            // while to = D 08:30 stays as given and excludes 08:30 itself; a to written explicitly
            // as D 00:00 also moves on a day.
            if (end.TimeOfDay == TimeSpan.Zero) end = end.AddDays(1);
            // Equal or reversed ends fail.
            return start < end;
        }

        private static IEnumerable<DateTime> Days(DateTime start, DateTime end)
        {
            // Starts at midnight of start's day even when start has a time: start D 10:00 with end
            // D+2 00:00 yields D and D+1, and a last day that only partly fits is included
            // whenever end lies after its midnight.
            for (DateTime day = start.Date; day < end; day = day.AddDays(1)) yield return day;
        }

        /// <summary>Rows to objects: each column fills the property of its name (any case).</summary>
        private static List<T> ToList<T>(DataTable dt) where T : new()
        {
            var list = new List<T>();
            // Properties without a matching column, and columns without a property, are ignored;
            // the match list is built once per table.
            var props = typeof(T).GetProperties().Where(p => p.CanWrite && dt.Columns.Contains(p.Name)).ToList();
            foreach (DataRow row in dt.Rows)
            {
                T item = new T();
                foreach (var p in props)
                {
                    object value = row[p.Name];
                    // A NULL value leaves the property at whatever new T() gave it.
                    if (value == DBNull.Value) continue;
                    // String properties receive DateTime values formatted as yyyy-MM-dd HH:mm:ss
                    // and all other values through ToString; other property types go through
                    // Convert.ChangeType, so an integer 1 becomes true for a bool property.
                    if (p.PropertyType == typeof(string))
                        p.SetValue(item, value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value.ToString());
                    else
                        p.SetValue(item, Convert.ChangeType(value, p.PropertyType));
                }
                list.Add(item);
            }
            return list;
        }

        private static Results<T> Page<T>(string sql, string order, int pageIndex, int pageSize, params DbPara[] paras) where T : new()
        {
            var result = new Results<T>();
            // The total is counted over the unpaged query with the same parameters.
            result.totalRcdNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from (" + sql + ") c", paras));
            // currentPageIndex echoes the request even when paging is skipped below.
            result.currentPageIndex = pageIndex;
            // Page 3 of size 10 asks GetPagedQuerySql2 for rows 21 to 30 in the given order; a
            // pageIndex or pageSize of 0 or less returns every row, ordered.
            if (pageIndex > 0 && pageSize > 0)
                sql = DataBaseHelper.GetPagedQuerySql2(sql, order, (pageIndex - 1) * pageSize + 1, pageIndex * pageSize);
            else
                sql = "select * from (" + sql + ") t order by " + order;
            result.getMe = ToList<T>(Query(sql, paras));
            return result;
        }

        /// <summary>The newest reading of each unit that has one, with the unit's area and counts.</summary>
        private static List<PumpJZRealTimeData> LatestData(string where, params DbPara[] paras)
        {
            // The correlated subquery keeps, for each unit, the row at its newest cjTime, and
            // units without readings drop out through the inner join; where must start with " and
            // " and get its parameters through paras.
            return ToList<PumpJZRealTimeData>(Query("select d.*, j.jzArea pumpJZArea, j.pumpNum, j.bianPinQiNum from PUMP_JZ j join PUMP_JZ_DATA d on d.pumpJZID=j.id"
                + " where d.cjTime=(select max(cjTime) from PUMP_JZ_DATA where pumpJZID=j.id)" + where + " order by j.id", paras));
        }

        private static PumpRealTimeData RealTimeData(int pumpID, List<PumpJZRealTimeData> latest)
        {
            // pumpID and pumpJZID are strings in these result types, so unit ids are compared in
            // string form.
            var data = new PumpRealTimeData { pumpID = pumpID.ToString() };
            // Each call runs one Units query to find which readings belong to this station.
            var units = new HashSet<string>(Units(pumpID).Select(j => j.id.ToString()));
            data.jzRealData.AddRange(latest.Where(d => units.Contains(d.pumpJZID)));
            return data;
        }

        private static Results<object> RunList(Results<BasePump> pumps)
        {
            // The paging figures carry over from the station page.
            var result = new Results<object> { totalRcdNum = pumps.totalRcdNum, currentPageIndex = pumps.currentPageIndex };
            // An empty page returns early, before an in-list with no values would have to be
            // built.
            if (pumps.getMe.Count == 0) return result;
            var paras = new List<DbPara>();
            string inList = DataBaseHelper.BuildWhereInSQL(pumps.getMe.Select(p => (object)p.id).ToArray(), paras, "pump");
            // One LatestData query covers every station on the page.
            List<PumpJZRealTimeData> latest = LatestData(" and j.pumpID in (" + inList + ")", paras.ToArray());
            foreach (BasePump pump in pumps.getMe)
                result.getMe.Add(new { pump, RealTimeData(pump.id, latest).jzRealData });
            return result;
        }

        private static List<PumpJZInfo> Units(int pumpID)
        {
            // Units come in id order, and UseStatis relies on this order when it assigns the six
            // slots.
            return ToList<PumpJZInfo>(Query("select * from PUMP_JZ where pumpID=@pumpID order by id", DbPara.New("pumpID", pumpID)));
        }

        private static string CheckPump(PumpInfo pump, bool update)
        {
            // These checks need no database; an update also requires a positive id.
            if (pump == null) return "泵站信息不能为空";
            if (update && pump.id <= 0) return "泵站ID无效";
            if (string.IsNullOrWhiteSpace(pump.pumpName)) return "泵站名称不能为空";
            return null;
        }

        private static string CheckPumpUnique(PumpInfo pump)
        {
            // Returns the first conflict message or null; an empty dtuCode skips the DTU check.
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from PUMP_INFO where pumpName=@pumpName and id<>@id", DbPara.New("pumpName", pump.pumpName), DbPara.New("id", pump.id))) > 0)
                return "泵站名称已存在";
            if (!string.IsNullOrEmpty(pump.dtuCode) && DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from PUMP_INFO where dtuCode=@dtuCode and id<>@id", DbPara.New("dtuCode", pump.dtuCode), DbPara.New("id", pump.id))) > 0)
                return "该DTU已被其他泵站使用";
            return null;
        }

        private static DbPara[] PumpParas(PumpInfo pump)
        {
            // An empty dtuCode is stored as NULL, which GetFreeDTUs' dtuCode is not null filter
            // and the DTU uniqueness check leave aside; isFocusMonitor is stored as 1 or 0.
            return new[]
            {
                DbPara.New("pumpName", pump.pumpName), DbPara.New("pumpType", pump.pumpType), DbPara.New("address", pump.address),
                DbPara.New("x", pump.x), DbPara.New("y", pump.y), DbPara.New("dtuCode", string.IsNullOrEmpty(pump.dtuCode) ? null : pump.dtuCode),
                DbPara.New("proLibID", pump.proLibID), DbPara.New("isFocusMonitor", pump.isFocusMonitor ? 1 : 0), DbPara.New("mark", pump.mark)
            };
        }

        private static Results<PumpInfo> PumpResult(int id)
        {
            // Reads the station back through PumpSql, with isOnLine included.
            return new Results<PumpInfo> { getMe = ToList<PumpInfo>(Query(PumpSql + " and p.id=@id", DbPara.New("id", id))) };
        }

        /// <summary>PumpJZRealTimeData has slots for six pumps and six converters.</summary>
        private static string CheckJZ(PumpJZInfo jz)
        {
            if (jz == null) return "机组信息不能为空";
            if (string.IsNullOrWhiteSpace(jz.jzName)) return "机组名称不能为空";
            // A count of 7 or of -1 is rejected; 0 is allowed for both pumps and converters.
            if (jz.pumpNum < 0 || jz.pumpNum > 6 || jz.bianPinQiNum < 0 || jz.bianPinQiNum > 6) return "水泵和变频器数量须在0到6之间";
            return null;
        }

        private static DbPara[] JZParas(PumpJZInfo jz)
        {
            // There is no id here; UpdatePumpJZ adds it, and these names become the columns of its
            // set list.
            return new[]
            {
                DbPara.New("pumpID", jz.pumpID), DbPara.New("jzName", jz.jzName), DbPara.New("jzArea", jz.jzArea),
                DbPara.New("pumpNum", jz.pumpNum), DbPara.New("bianPinQiNum", jz.bianPinQiNum), DbPara.New("mark", jz.mark)
            };
        }

        private static Results<PumpJZInfo> JZResult(int id)
        {
            return new Results<PumpJZInfo> { getMe = ToList<PumpJZInfo>(Query("select * from PUMP_JZ where id=@id", DbPara.New("id", id))) };
        }

        /// <summary>One reading of a unit: its time and the named columns.</summary>
        private class Reading
        {
            /// <summary>
            /// The unit's PUMP_JZ id.
            /// </summary>
            public int JZ;
            public DateTime Time;
            /// <summary>
            /// Only the columns requested from Readings are present, so Value throws
            /// KeyNotFoundException for any other name.
            /// </summary>
            public Dictionary<string, double> Values = new Dictionary<string, double>();
            public double Value(string column) { return Values[column]; }
        }

        /// <summary>What a cumulative meter advanced between a unit's reading and the one before it.</summary>
        private class Usage
        {
            public int JZ;
            /// <summary>
            /// The time of the later of the two readings, which decides the hour, day or interval
            /// the amount is counted in.
            /// </summary>
            public DateTime Time;
            public double Amount;
        }

        /// <summary>The readings of the units matched by where, between start and end, oldest first.</summary>
        private static List<Reading> Readings(string where, DateTime start, DateTime end, string[] columns, params DbPara[] paras)
        {
            // start and end are added after the caller's parameters, so where must not use those
            // two names for anything else.
            var all = paras.Concat(new[] { DbPara.New("start", start), DbPara.New("end", end) }).ToArray();
            // Column names go into the SQL text, and only constant names are passed in this class;
            // rows are ordered by unit and then by time.
            DataTable dt = Query("select d.pumpJZID, d.cjTime, " + string.Join(", ", columns.Select(c => "d." + c)) + " from PUMP_JZ_DATA d join PUMP_JZ j on d.pumpJZID=j.id"
                + " where d.cjTime>=@start and d.cjTime<@end" + where + " order by d.pumpJZID, d.cjTime", all);
            return dt.Rows.Cast<DataRow>().Select(r =>
            {
                // pumpJZID and cjTime are converted once per row, and each requested column is
                // stored under its own name.
                var reading = new Reading { JZ = DBTool.ToInt(r["pumpJZID"]), Time = Convert.ToDateTime(r["cjTime"]) };
                foreach (string c in columns) reading.Values[c] = DBTool.ToDouble(r[c]);
                return reading;
            }).ToList();
        }

        /// <summary>A meter that went back (reset or replaced) counts nothing for that step.</summary>
        private static List<Usage> Usages(List<Reading> readings, string column)
        {
            var usages = new List<Usage>();
            foreach (var unit in readings.GroupBy(r => r.JZ))
            {
                Reading previous = null;
                // Within each unit, readings are taken oldest first whatever order the list
                // arrived in.
                foreach (Reading r in unit.OrderBy(r => r.Time))
                {
                    if (previous != null)
                        usages.Add(new Usage { JZ = r.JZ, Time = r.Time, Amount = Math.Max(0, r.Value(column) - previous.Value(column)) });
                    previous = r;
                }
            }
            return usages;
        }

        private static InOutStatisItem Item(InOutStatisDataResult result, int hour)
        {
            // pData holds one item per hour starting at 0, so index and hour coincide, and an hour
            // beyond the last item throws.
            return result.pData[hour];
        }

        /// <summary>Today's readings of one unit, hour by hour up to the current hour.</summary>
        private static InOutStatisDataResult TodayStatis(string pumpJZID, string unit, Action<List<Reading>, InOutStatisDataResult> fill, params string[] columns)
        {
            int jz;
            var result = new InOutStatisDataResult();
            if (!int.TryParse(pumpJZID, out jz)) return Refuse(result, "机组ID无效");
            return Statis(result, () =>
            {
                result.unit = unit;
                // One slot per hour from 00:00 up to now, so at 14:20 there are 15 slots, 00:00 to
                // 14:00.
                for (int hour = 0; hour <= DateTime.Now.Hour; hour++)
                    result.pData.Add(new InOutStatisItem { xAxisValue = hour.ToString("00") + ":00" });
                // The whole day's readings are loaded and then cut to hours up to the current one,
                // so Item never indexes past the end of pData.
                fill(Readings(" and j.id=@id", DateTime.Today, DateTime.Today.AddDays(1), columns, DbPara.New("id", jz)).Where(r => r.Time.Hour <= DateTime.Now.Hour).ToList(), result);
                // Rounding happens once, after all sums, so the fill lambdas can add unrounded
                // amounts.
                foreach (var item in result.pData)
                {
                    item.inValue = Math.Round(item.inValue, 3);
                    item.outValue = Math.Round(item.outValue, 3);
                }
            });
        }

        /// <summary>
        /// A station's use of water (outLJLL) or electricity (ljDL), one series per unit (at most the
        /// six slots First..Sixth, named in jzAreaList) and value the station's total: by day, by hour
        /// of the day, added up day by day, or in steps of interval minutes.
        /// </summary>
        private static CommonStatisItemResult UseStatis(string pumpID, string from, string to, string column, string unit, string by, string interval)
        {
            int pump, minutes = 0;
            DateTime start, end;
            var result = new CommonStatisItemResult();
            if (!int.TryParse(pumpID, out pump)) return Refuse(result, "泵站ID无效");
            if (!ParseRange(from, to, out start, out end)) return Refuse(result, "时间范围无效");
            // interval is read only when by is interval, and then it must be a positive number of
            // minutes.
            if (by == "interval" && (!int.TryParse(interval, out minutes) || minutes <= 0)) return Refuse(result, "时间间隔无效");
            return Statis(result, () =>
            {
                result.unit = unit;
                // Only the first six units by id get a slot, so a seventh unit's use appears in no
                // slot and not in value either.
                List<PumpJZInfo> units = Units(pump).Take(6).ToList();
                result.jzAreaList.AddRange(units.Select(u => u.jzArea));
                // Usages turns this meter's readings into per-step amounts for every unit of the
                // station.
                List<Usage> usages = Usages(Readings(" and j.pumpID=@pumpID", start, end, new[] { column }, DbPara.New("pumpID", pump)), column);
                var keys = new List<string>();
                Func<DateTime, string> key;
                if (by == "hour")
                {
                    // Hour keys ignore the date, so over a range of several days each day's 08:xx
                    // usage adds into 08.
                    key = t => t.Hour.ToString("00");
                    for (int hour = 0; hour < 24; hour++) keys.Add(hour.ToString("00"));
                }
                else if (by == "interval")
                {
                    // With minutes 15, a usage at start + 37 min falls floor(37/15) = 2 steps in,
                    // under key start + 30 min; keys count from start, not from the clock hour, so
                    // start 08:07 gives 08:07, 08:22 and so on.
                    key = t => start.AddMinutes(Math.Floor((t - start).TotalMinutes / minutes) * minutes).ToString("yyyy-MM-dd HH:mm");
                    // The last key is the last step that begins before end, even if that step runs
                    // past end.
                    for (DateTime t = start; t < end; t = t.AddMinutes(minutes)) keys.Add(t.ToString("yyyy-MM-dd HH:mm"));
                }
                else
                {
                    // Both day and addUp use calendar-day keys.
                    key = t => t.ToString("yyyy-MM-dd");
                    keys.AddRange(Days(start, end).Select(d => d.ToString("yyyy-MM-dd")));
                }
                // sums holds, for each unit, either the current key's amount or, for addUp, the
                // running total.
                var sums = new double[units.Count];
                foreach (string k in keys)
                {
                    var item = new CommonStatisItem { xAxisValue = k };
                    for (int i = 0; i < units.Count; i++)
                    {
                        // amount is one unit's usage within key k, found by applying the same key
                        // function to each usage's time.
                        double amount = usages.Where(u => u.JZ == units[i].id && key(u.Time) == k).Sum(u => u.Amount);
                        // For addUp, daily amounts of 5, 3 and 4 give 5, 8 and 12; every other
                        // mode takes each key's own amount.
                        sums[i] = by == "addUp" ? sums[i] + amount : amount;
                        SetSlot(item, i, Math.Round(sums[i], 3));
                    }
                    // value is the station total of the unrounded slots rounded once, so it can
                    // differ in the last digit from the sum of the rounded slots.
                    item.value = Math.Round(sums.Sum(), 3);
                    result.pData.Add(item);
                }
            });
        }

        private static void SetSlot(CommonStatisItem item, int slot, double value)
        {
            // Slots past 5 are ignored, and UseStatis never passes more than six.
            switch (slot)
            {
                case 0: item.FirstValue = value; break;
                case 1: item.SecondValue = value; break;
                case 2: item.ThirdValue = value; break;
                case 3: item.FourthValue = value; break;
                case 4: item.FifthValue = value; break;
                case 5: item.SixthValue = value; break;
            }
        }

        #endregion
    }
}
