/*
 * Serves statistics over the HOTLINE_CASE table, monthly company KPIs, and pass-through calls to
 * the hotline system's HTTP interface. All case statistics share one path. Cases validates the
 * range and loads the rows, and Statistics turns a projection into a Results list with its count.
 * Each public method supplies only the LINQ grouping. The sync methods pull data through
 * HotLineApi and HotLineData and write it to HOTLINE_CASE or, through ScadaDbOper, to the
 * monitoring database. They report counts in Status.info.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Common.supportClasses;
using CityServer.CommonDbMethods;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.Common
{
    /// <summary>
    /// 大屏展示：热线工单（HOTLINE_CASE，由 peltatra/SyncHotLineData 从热线系统同步）一段时间内的统计；
    /// 公司KPI（COMPANY_KPI）；热线与服务统计（热线系统的接口，设置 HotLineApiUrl）。
    /// </summary>
    public partial class REST
    {
        #region 大屏展示

        /// <summary>
        /// In-memory copy of one HOTLINE_CASE row; the nullable fields mark columns that may be
        /// NULL or unparsable.
        /// </summary>
        private class HotLineCase
        {
            public string caseNo;
            public string source;
            public string region;
            public string caseType;
            public string address;
            public double? x;
            public double? y;
            public DateTime reportTime;
            public DateTime? limitTime;
            public DateTime? finishTime;
            public string state;
        }

        private static DateTime? ToTime(object value)
        {
            DateTime time;
            // Parses the value's string form with the current culture, so both datetime and text
            // columns work. Null, DBNull or unparsable text gives null.
            return value == null || value == DBNull.Value || !DateTime.TryParse(Convert.ToString(value), out time) ? (DateTime?)null : time;
        }

        /// <summary>
        /// 上报时间在起止时间内的工单；时间不正确时 error 为原因
        /// </summary>
        private static List<HotLineCase> Cases(string startTime, string endTime, out string error)
        {
            DateTime start, end;
            // Both bounds must parse and are inclusive. An end earlier than start is rejected;
            // equal bounds are allowed.
            if (!DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || end < start)
            {
                error = "起止时间不正确";
                return null;
            }
            error = null;
            // The bounds are passed as yyyy-MM-dd HH:mm:ss text. An end given as a bare date
            // therefore means its midnight and leaves out the rest of that day.
            DataTable dt = Query("select * from HOTLINE_CASE where REPORT_TIME >= @start and REPORT_TIME <= @end order by REPORT_TIME",
                P("@start", start.ToString("yyyy-MM-dd HH:mm:ss")), P("@end", end.ToString("yyyy-MM-dd HH:mm:ss")));
            return dt.Rows.Cast<DataRow>().Select(r => new HotLineCase
            {
                caseNo = DBTool.ToString(r["CASE_NO"]),
                source = DBTool.ToString(r["SOURCE"]),
                region = DBTool.ToString(r["REGION"]),
                caseType = DBTool.ToString(r["CASE_TYPE"]),
                address = DBTool.ToString(r["ADDRESS"]),
                x = r["X"] == DBNull.Value ? (double?)null : DBTool.ToDouble(r["X"]),
                y = r["Y"] == DBNull.Value ? (double?)null : DBTool.ToDouble(r["Y"]),
                reportTime = ToTime(r["REPORT_TIME"]).Value,
                limitTime = ToTime(r["LIMIT_TIME"]),
                finishTime = ToTime(r["FINISH_TIME"]),
                state = DBTool.ToString(r["STATE"])
            }).ToList();
        }

        /// <summary>
        /// On a bad range, getMe is not assigned and say carries the error. Otherwise getMe is the
        /// materialized projection and totalRcdNum is its length.
        /// </summary>
        private static Results<T> Statistics<T>(string startTime, string endTime, Func<List<HotLineCase>, IEnumerable<T>> statistics)
        {
            var results = new Results<T>();
            string error;
            List<HotLineCase> cases = Cases(startTime, endTime, out error);
            if (cases == null)
            {
                results.say = Failed(error);
                return results;
            }
            results.getMe = statistics(cases).ToList();
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        /// <summary>
        /// Rounds to two decimals with invariant formatting, so 1 of 3 gives "33.33". A zero whole
        /// gives an empty string instead of a division by zero.
        /// </summary>
        private static string Percent(int part, int whole)
        {
            return whole == 0 ? "" : Math.Round(part * 100.0 / whole, 2).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A case is on time when it has a finish time and either has no deadline or finished no
        /// later than the deadline. Unfinished cases are never on time.
        /// </summary>
        private static bool Timely(HotLineCase c)
        {
            return c.finishTime != null && (c.limitTime == null || c.finishTime <= c.limitTime);
        }

        public Results<AggregateTrend> GetAggregateTrendData(string startTime, string endTime)
        {
            // Groups by the calendar day of the report time. finished counts that day's reported
            // cases that have any finish time, whenever the finish happened.
            return Statistics(startTime, endTime, cases => cases.GroupBy(c => c.reportTime.Date).OrderBy(g => g.Key)
                .Select(g => new AggregateTrend { date = g.Key.ToString("yyyy-MM-dd"), total = g.Count(), finished = g.Count(c => c.finishTime != null) }));
        }

        public Results<RegionalDistribution> GetRegionalDistribution(string startTime, string endTime)
        {
            // Largest groups come first, with ties ordered by name. Grouping uses the exact text,
            // so spelling variants form separate groups.
            return Statistics(startTime, endTime, cases => cases.GroupBy(c => c.region).OrderByDescending(g => g.Count()).ThenBy(g => g.Key)
                .Select(g => new RegionalDistribution { region = g.Key, count = g.Count() }));
        }

        public Results<SourceDistribution> GetSourceDistribution(string startTime, string endTime)
        {
            return Statistics(startTime, endTime, cases => cases.GroupBy(c => c.source).OrderByDescending(g => g.Count()).ThenBy(g => g.Key)
                .Select(g => new SourceDistribution { source = g.Key, count = g.Count() }));
        }

        public Results<CaseType> GetCaseTypeInfo(string startTime, string endTime)
        {
            // The rate divides by all cases in the range, so the rates of all types add up to
            // about 100.
            return Statistics(startTime, endTime, cases => cases.GroupBy(c => c.caseType).OrderByDescending(g => g.Count()).ThenBy(g => g.Key)
                .Select(g => new CaseType { type = g.Key, count = g.Count(), rate = Percent(g.Count(), cases.Count) }));
        }

        /// <summary>
        /// 每天（按上报日期）办结的工单中在限办时间内办结的比例
        /// </summary>
        public Results<TimelyRate> GetCaseTimelyRate(string startTime, string endTime)
        {
            // Only finished cases enter, so each day's denominator is at least one and the rate is
            // never empty. For example, 4 finished cases with 3 on time gives "75".
            return Statistics(startTime, endTime, cases => cases.Where(c => c.finishTime != null).GroupBy(c => c.reportTime.Date).OrderBy(g => g.Key)
                .Select(g => new TimelyRate { date = g.Key.ToString("yyyy-MM-dd"), timelyRate = Percent(g.Count(Timely), g.Count()) }));
        }

        public Results<PointCase> GetPointCases(string startTime, string endTime)
        {
            // Cases missing either coordinate are left out, so totalRcdNum can be lower than the
            // number of cases in the range.
            return Statistics(startTime, endTime, cases => cases.Where(c => c.x != null && c.y != null).Select(c => new PointCase
            {
                caseNo = c.caseNo, caseType = c.caseType, source = c.source, address = c.address, state = c.state,
                reportTime = c.reportTime.ToString("yyyy-MM-dd HH:mm:ss"), x = c.x.Value, y = c.y.Value
            }));
        }

        public Results<CaseTypeCount> GetCaseTypeCount(string startTime, string endTime)
        {
            // Ordered by type name, unlike the count-ordered distributions.
            return Statistics(startTime, endTime, cases => cases.GroupBy(c => c.caseType).OrderBy(g => g.Key).Select(g => new CaseTypeCount
            {
                type = g.Key, total = g.Count(), finished = g.Count(c => c.finishTime != null), unfinished = g.Count(c => c.finishTime == null)
            }));
        }

        /// <summary>
        /// 工单总数、已办结、在办、按时办结率（%）、平均办结时长（小时）
        /// </summary>
        public Results<KeyIndicators> GetKeyIndicators(string startTime, string endTime)
        {
            return Statistics(startTime, endTime, cases =>
            {
                var finished = cases.Where(c => c.finishTime != null).ToList();
                // Averages the hours from report to finish over finished cases only, so cases
                // finished after 2 h and 5 h give "3.5". The value is empty when nothing is
                // finished.
                string hours = finished.Count == 0 ? "" : Math.Round(finished.Average(c => (c.finishTime.Value - c.reportTime).TotalHours), 2).ToString(CultureInfo.InvariantCulture);
                return new[]
                {
                    new KeyIndicators { name = "工单总数", value = cases.Count.ToString() },
                    new KeyIndicators { name = "已办结", value = finished.Count.ToString() },
                    new KeyIndicators { name = "在办", value = (cases.Count - finished.Count).ToString() },
                    new KeyIndicators { name = "按时办结率", value = Percent(finished.Count(Timely), finished.Count) },
                    new KeyIndicators { name = "平均办结时长", value = hours }
                };
            });
        }

        public Results<Location> GetCaseLocations(string startTime, string endTime)
        {
            return Statistics(startTime, endTime, cases => cases.Where(c => c.x != null && c.y != null).Select(c => new Location { x = c.x.Value, y = c.y.Value }));
        }

        #endregion

        #region 公司KPI

        /// <summary>
        /// 日期所在月的各项KPI
        /// </summary>
        public Results<CompanyKpiResult> GetCompanyKpiData(string date)
        {
            var results = new Results<CompanyKpiResult>();
            DateTime day;
            if (!DateTime.TryParse(date, out day))
            {
                results.say = Failed("日期不正确");
                return results;
            }
            // KPI_MONTH is matched as yyyy-MM text, so any date inside a month selects the same
            // rows.
            string month = day.ToString("yyyy-MM");
            results.getMe = Query("select * from COMPANY_KPI where KPI_MONTH=@month order by ORDERID, ID", P("@month", month)).Rows.Cast<DataRow>().Select(r =>
            {
                double value = DBTool.ToDouble(r["KPI_VALUE"]), target = DBTool.ToDouble(r["TARGET_VALUE"]);
                return new CompanyKpiResult
                {
                    month = month,
                    name = DBTool.ToString(r["KPI_NAME"]),
                    unit = DBTool.ToString(r["UNIT"]),
                    value = value,
                    target = target,
                    rate = target == 0 ? "" : Math.Round(value * 100 / target, 2).ToString(CultureInfo.InvariantCulture)
                };
            }).ToList();
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        #endregion

        #region 热线与服务统计

        /// <summary>
        /// 热线系统接口：GET 设置 HotLineApiUrl 下的方法，返回JSON文本
        /// </summary>
        private static string HotLineApi(string method, string query)
        {
            string url = ConfigurationManager.AppSettings["HotLineApiUrl"];
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new Exception("没有配置热线系统接口地址（HotLineApiUrl）");
            }
            // Trailing slashes are trimmed before the method is appended, so a base address with
            // or without a final slash yields exactly one separator.
            return OuterApi.Get(url.TrimEnd('/') + "/" + method + (string.IsNullOrEmpty(query) ? "" : "?" + query), null);
        }

        /// <summary>
        /// 热线接口的 BaseResult（ret 为 0 时成功）中 data 的内容
        /// </summary>
        private static T HotLineData<T>(string method, string query)
        {
            BaseResult result = JsonConvert.DeserializeObject<BaseResult>(HotLineApi(method, query));
            if (result == null || result.ret != 0)
            {
                throw new Exception(result == null ? "热线系统没有回复" : result.message);
            }
            // data is itself a JSON string that is deserialized a second time. A missing data
            // field becomes JSON null, so T gets its default value.
            return JsonConvert.DeserializeObject<T>(result.data ?? "null");
        }

        /// <summary>
        /// 同步某天的热线工单（按工单编号写入或更新）
        /// </summary>
        public Status SyncHotLineData_peltatra(string date)
        {
            DateTime day;
            if (!DateTime.TryParse(date, out day))
            {
                return Failed("日期不正确");
            }
            try
            {
                List<JObject> cases = HotLineData<List<JObject>>("GetHotLineData", "date=" + day.ToString("yyyy-MM-dd"));
                foreach (JObject c in cases)
                {
                    // The explicit JToken casts yield null for missing fields, and P turns those
                    // nulls into DBNull.
                    var parameters = new[]
                    {
                        P("@no", (string)c["caseNo"]), P("@source", (string)c["source"]), P("@region", (string)c["region"]), P("@type", (string)c["caseType"]),
                        P("@address", (string)c["address"]), P("@x", (double?)c["x"]), P("@y", (double?)c["y"]), P("@report", (string)c["reportTime"]),
                        P("@limit", (string)c["limitTime"]), P("@finish", (string)c["finishTime"]), P("@state", (string)c["state"])
                    };
                    // Items without a case number are skipped and not written.
                    if (string.IsNullOrEmpty((string)c["caseNo"]))
                    {
                        continue;
                    }
                    // Upserts by case number: the update runs first, and the insert runs only when
                    // no row matched.
                    if (Execute(@"update HOTLINE_CASE set SOURCE=@source, REGION=@region, CASE_TYPE=@type, ADDRESS=@address, X=@x, Y=@y, REPORT_TIME=@report,
                                  LIMIT_TIME=@limit, FINISH_TIME=@finish, STATE=@state where CASE_NO=@no", parameters) == 0)
                    {
                        Execute(@"insert into HOTLINE_CASE(CASE_NO,SOURCE,REGION,CASE_TYPE,ADDRESS,X,Y,REPORT_TIME,LIMIT_TIME,FINISH_TIME,STATE)
                                  values (@no,@source,@region,@type,@address,@x,@y,@report,@limit,@finish,@state)", parameters.Select(p => P(p.ParameterName, p.Value)).ToArray());
                    }
                }
                // info is the number of items received, including any that were skipped.
                return new Status { info = cases.Count.ToString() };
            }
            catch (Exception ex)
            {
                return Failed(ex.Message);
            }
        }

        /// <summary>
        /// 当天的呼入、未接和坐席、排队、已服务数
        /// </summary>
        public Message callServiceDaily()
        {
            try
            {
                // Makes two separate calls. A non-zero responseCode in either one fails the whole
                // reply, and the daily message takes precedence.
                CallServiceDailyRes daily = JsonConvert.DeserializeObject<CallServiceDailyRes>(HotLineApi("callServiceDaily", null));
                AccountRes account = JsonConvert.DeserializeObject<AccountRes>(HotLineApi("callServiceAccount", null));
                if (daily.responseCode != "0" || account.responseCode != "0")
                {
                    return Fault(daily.responseCode != "0" ? daily.message : account.message);
                }
                // Both results are combined into one JSON object with daily and account members.
                return Json(new { daily = daily.result, account = account.result });
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        /// <summary>
        /// 某时间（日期或月份）的话务趋势
        /// </summary>
        public Message callServiceTrend(string time)
        {
            if (string.IsNullOrWhiteSpace(time))
            {
                return Fault("时间不能为空");
            }
            try
            {
                // time is checked only for being non-blank, then URL-escaped and passed through.
                TrendRes trend = JsonConvert.DeserializeObject<TrendRes>(HotLineApi("callServiceTrend", "time=" + Uri.EscapeDataString(time)));
                return trend.responseCode == "0" ? Json(trend.result) : Fault(trend.message);
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        /// <summary>
        /// 测压点的历史数据：写入监测库已有的传感器（历史表和实时值），没有的传感器略过
        /// </summary>
        public Status SyncCYHistoryData_Peltatra(string startDate, string endDate)
        {
            DateTime start, end;
            if (!DateTime.TryParse(startDate, out start) || !DateTime.TryParse(endDate, out end) || end < start)
            {
                return Failed("起止日期不正确");
            }
            try
            {
                var db = new ScadaDbOper();
                // All sensor IDs are loaded once, so each reading is matched in memory rather than
                // with a query per row.
                HashSet<string> sensors = new HashSet<string>(db.Query("select ID from Sensor").Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["ID"])));
                List<JObject> rows = HotLineData<List<JObject>>("GetCYHistoryData", "startDate=" + start.ToString("yyyy-MM-dd") + "&endDate=" + end.ToString("yyyy-MM-dd"));
                int saved = 0;
                foreach (JObject row in rows.Where(r => sensors.Contains((string)r["sensorID"] ?? "")))
                {
                    // Each value goes through SaveValue, so the day's history table is created
                    // when needed and the real-time row only moves forward in time.
                    db.SaveValue((string)row["sensorID"], (double)row["value"], (DateTime)row["time"]);
                    saved++;
                }
                // info reads saved/received, so "120/150" means 30 readings had no matching
                // sensor.
                return new Status { info = saved + "/" + rows.Count };
            }
            catch (Exception ex)
            {
                return Failed(ex.Message);
            }
        }

        #endregion
    }
}
