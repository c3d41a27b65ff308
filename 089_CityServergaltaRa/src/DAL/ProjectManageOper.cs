/*
 * Builds the monthly patrol statistics and the patroller position lists that the REST service
 * returns. Each public method fills a list of small model objects and sets statusCode and errMsg
 * through out parameters. The four statistics methods share one pattern. With no time range they
 * use the current month (plus the six before it, for mileage and case counts). Otherwise they
 * split timeStart to timeEnd into month-long buckets, run one external report or SQL count per
 * bucket, and label each result with the bucket's "first last" dates. The two position methods
 * call NewPatrolREST, parse its delimited coordinate text and pass each point through
 * GpsToGaoDe.Gps84ToGcj02.
 */
using CityServer.Lawer;
using CityServer.galtara.DAL;
using CityServer.galtara.Model;
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.NewPatrol;
using TelnoDex;
using static MapGISCitySvr_Patrol_Standard.Module.MyPlan;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.galtaRa.DAL
{
    /// <summary>
    /// Has no fields: each result depends only on the arguments, the clock and the external calls,
    /// so calls do not affect one another.
    /// </summary>
    public class ProjectManageOper
    {
        /// <summary>
        /// 获取巡线里程
        /// </summary>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<values> getMileageDatas(string timeStart, string timeEnd, out string statusCode, out string errMsg)
        {
            // Both outs are set first so they hold the success values on every exit; the failure
            // branches overwrite them with "0" and a message before returning null.
            statusCode = "1";
            errMsg = "";
            List<values> getMe = new List<values>();
            // Null and empty are treated alike: if either bound is missing, the default
            // seven-month view below is used, even when the other bound was given.
            if (timeStart == null)
                timeStart = "";
            if (timeEnd == null)
                timeEnd = "";
            if (timeStart == "" || timeEnd == "")
            {
                // The year and month are cut from today's yyyy-MM-dd text so the loop can rebuild
                // the first day of the current month.
                string str = DateTime.Now.ToString("yyyy-MM-dd");
                string[] numarr = str.Split('-');
                int year = int.Parse(numarr[0]);
                int month = int.Parse(numarr[1]);
                // i runs from 6 down to 0, so the buckets come out oldest first and the last one
                // is the current month: seven entries in all.
                for (int i = 6; i >= 0; i--)
                {
                    values value = new values();
                    // Steps back whole months from the first of the current month, and AddMonths
                    // rolls the year. For example, i = 6 in month 3 gives the first day of month 9
                    // of the previous year.
                    DateTime data = Convert.ToDateTime(year + "-" + month + "-01").AddMonths(-i);
                    //当月的最后一天(当月的天数) ： 获取月末的最后一天,然后再减去1天
                    DateTime monthlastday = data.AddMonths(1).AddDays(-1);
                    // Each bucket runs from midnight on its first day to 23:59:59 on its last day.
                    // time is the display label: the two dates, date parts only, separated by one
                    // space.
                    string monthfirstdayStr = DBTool.ToDateString(data, "yyyy-MM-dd") + " 00:00:00";
                    string monthlastdayStr = DBTool.ToDateString(monthlastday, "yyyy-MM-dd") + " 23:59:59";
                    string time = DBTool.ToDateString(data, "yyyy-MM-dd") + " " + DBTool.ToDateString(monthlastday, "yyyy-MM-dd");


                    // A fixed comma-separated list of ten station names; the report is asked for
                    // all of them together for each month.
                    var stations = "站点_松陵,站点_平望,站点_汾湖,站点_盛泽,站点_震泽,站点_桃源,站点_七都,站点_管网部,站点_工程部,站点_二次供水运营部";
                    // PersonnelWorkReportByStation runs once per month with its remaining filters
                    // empty; only the first row's onLineRoadSumTotal is read, and it is stored as
                    // text.
                    var V_ResultsEx_getMe = MapGISCitySvr_Patrol_Standard.Module.MyPlan.PersonnelWorkReportByStation(stations, monthfirstdayStr,
                                                                                            monthlastdayStr, "", "", "", "");
                    value.time = time;
                    value.value = (V_ResultsEx_getMe.getMe[0].onLineRoadSumTotal).ToString();
                    getMe.Add(value);
                }
            }
            else
            {
                // Both strings go through Convert.ToDateTime, which throws on text it cannot
                // parse, and nothing here catches that. A start later than the end is rejected
                // with statusCode "0" and a null list.
                if (Convert.ToDateTime(timeStart) > Convert.ToDateTime(timeEnd))
                {
                    errMsg = "开始时间timeStart要小于结束时间timeEnd！";
                    statusCode = "0";
                    return null;
                }
                DateTime ttimeStart = Convert.ToDateTime(timeStart);
                DateTime ttimeEnd = Convert.ToDateTime(timeEnd);
                int betweenYear = ttimeEnd.Year - ttimeStart.Year;
                // Counts calendar-month steps and ignores days. For example, a start in November
                // and an end in the following February give 1 * 12 + (2 - 11) = 3.
                int months = (ttimeEnd.Year - ttimeStart.Year) * 12 + (ttimeEnd.Month - ttimeStart.Month);  //从年月得到月
                // A difference above 6 is rejected, so at most seven buckets (i = 0 through 6) are
                // produced, the same count as the default view.
                if (months > 6)
                {
                    errMsg = "查询时间最大跨度7个月！";
                    statusCode = "0";
                    return null;
                }
                // The bound is inclusive, so months = 3 yields four buckets. Each bucket starts at
                // timeStart shifted by i months and keeps timeStart's day of month. A start on the
                // 15th gives buckets from the 15th to the 14th of the next month, so the last
                // bucket can end after timeEnd.
                for (int i = 0; i <= months; i++)
                {
                    values value = new values();
                    DateTime data = ttimeStart.AddMonths(i);
                    //当月的最后一天(当月的天数) ： 获取月末的最后一天,然后再减去1天
                    DateTime monthlastday = data.AddMonths(1).AddDays(-1);
                    string monthfirstdayStr = DBTool.ToDateString(data, "yyyy-MM-dd") + " 00:00:00";
                    string monthlastdayStr = DBTool.ToDateString(monthlastday, "yyyy-MM-dd") + " 23:59:59";
                    string time = DBTool.ToDateString(data, "yyyy-MM-dd") + " " + DBTool.ToDateString(monthlastday, "yyyy-MM-dd");

                    var stations = "站点_松陵,站点_平望,站点_汾湖,站点_盛泽,站点_震泽,站点_桃源,站点_七都,站点_管网部,站点_工程部,站点_二次供水运营部";
                    var V_ResultsEx_getMe = MapGISCitySvr_Patrol_Standard.Module.MyPlan.PersonnelWorkReportByStation(stations, monthfirstdayStr,
                                                                                            monthlastdayStr, "", "", "", "");
                    value.time = time;
                    value.value = (V_ResultsEx_getMe.getMe[0].onLineRoadSumTotal).ToString();
                    getMe.Add(value);
                }
            }
            // Reached only on success; both outs are set back to the success values.
            statusCode = "1";
            errMsg = "";
            return getMe;
        }

        /// <summary>
        /// 巡线上报数量
        /// </summary>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<values> getCaseNums(string timeStart, string timeEnd, out string statusCode, out string errMsg)
        {
            statusCode = "1";
            errMsg = "";
            if (timeStart == null)
                timeStart = "";
            if (timeEnd == null)
                timeEnd = "";
            List<values> getMe = new List<values>();
            if (timeStart == "" || timeEnd == "")
            {
                string str = DateTime.Now.ToString("yyyy-MM-dd");
                string[] numarr = str.Split('-');
                int year = int.Parse(numarr[0]);
                int month = int.Parse(numarr[1]);
                // The same seven-month default as getMileageDatas, oldest month first, but each
                // value here is a record count instead of a report figure.
                for (int i = 6; i >= 0; i--)
                {
                    values value = new values();
                    DateTime data = Convert.ToDateTime(year + "-" + month + "-01").AddMonths(-i);
                    //当月的最后一天(当月的天数) ： 获取月末的最后一天,然后再减去1天
                    DateTime monthlastday = data.AddMonths(1).AddDays(-1);
                    string monthfirstdayStr = DBTool.ToDateString(data, "yyyy-MM-dd") + " 00:00:00";
                    string monthlastdayStr = DBTool.ToDateString(monthlastday, "yyyy-MM-dd") + " 23:59:59";
                    string time = DBTool.ToDateString(data, "yyyy-MM-dd") + " " + DBTool.ToDateString(monthlastday, "yyyy-MM-dd");

                    // Builds a case-count SQL query for the business-system source, the same ten
                    // stations and five named flow types, bounded by this month's first and last
                    // moment; all other filters are passed empty.
                    string sql = TelnoDex.EventMethod.GetCaseOverviewBoxSqlV2("业务系统", "", "", "", "站点_松陵,站点_平望,站点_汾湖,站点_盛泽,站点_震泽,站点_桃源,站点_七都,站点_管网部,站点_工程部,站点_二次供水运营部", "",
                                                                        "", monthfirstdayStr, monthlastdayStr,
                                                                        "巡线上报处理流程,热线派单流程,施工区域监管流程,阀门启闭更新流程,测绘流程", "", "", "", "", "");
                    // GetRecordCount returns the number of records the SQL selects. It writes
                    // errMsg, which is not checked here and is cleared by the reset at the end of
                    // the method.
                    int OverviewNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
                    value.value = OverviewNum.ToString();
                    value.time = time;
                    getMe.Add(value);
                }
            }
            else
            {
                if (Convert.ToDateTime(timeStart) > Convert.ToDateTime(timeEnd))
                {
                    errMsg = "开始时间timeStart要小于结束时间timeEnd！";
                    statusCode = "0";
                    return null;
                }
                DateTime ttimeStart = Convert.ToDateTime(timeStart);
                DateTime ttimeEnd = Convert.ToDateTime(timeEnd);
                int betweenYear = ttimeEnd.Year - ttimeStart.Year;
                int months = (ttimeEnd.Year - ttimeStart.Year) * 12 + (ttimeEnd.Month - ttimeStart.Month);  //从年月得到月
                // The same month arithmetic and seven-bucket limit as in getMileageDatas.
                if (months > 6)
                {
                    errMsg = "查询时间最大跨度7个月！";
                    statusCode = "0";
                    return null;
                }
                for (int i = 0; i <= months; i++)
                {
                    values value = new values();
                    DateTime data = ttimeStart.AddMonths(i);
                    //当月的最后一天(当月的天数) ： 获取月末的最后一天,然后再减去1天
                    DateTime monthlastday = data.AddMonths(1).AddDays(-1);
                    string monthfirstdayStr = DBTool.ToDateString(data, "yyyy-MM-dd") + " 00:00:00";
                    string monthlastdayStr = DBTool.ToDateString(monthlastday, "yyyy-MM-dd") + " 23:59:59";
                    string time = DBTool.ToDateString(data, "yyyy-MM-dd") + " " + DBTool.ToDateString(monthlastday, "yyyy-MM-dd");

                    string sql = TelnoDex.EventMethod.GetCaseOverviewBoxSqlV2("业务系统", "", "", "", "站点_松陵,站点_平望,站点_汾湖,站点_盛泽,站点_震泽,站点_桃源,站点_七都,站点_管网部,站点_工程部,站点_二次供水运营部", "",
                                                                        "", monthfirstdayStr, monthlastdayStr,
                                                                        "巡线上报处理流程,热线派单流程,施工区域监管流程,阀门启闭更新流程,测绘流程", "", "", "", "", "");
                    int OverviewNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
                    value.time = time;
                    value.value = OverviewNum.ToString();
                    getMe.Add(value);
                }
            }
            // Every path that reaches this point reports success, whatever the per-month counts
            // left in errMsg.
            statusCode = "1";
            errMsg = "";
            return getMe;
        }

        /// <summary>
        /// 在线巡线率
        /// </summary>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<values> getAvailabilityRates(string timeStart, string timeEnd, out string statusCode, out string errMsg)
        {
            // Only this one station is reported, unlike the ten-station list used by the mileage
            // and case statistics.
            string stationName = "站点_管网部";
            statusCode = "1";
            errMsg = "";
            if (timeStart == null)
                timeStart = "";
            if (timeEnd == null)
                timeEnd = "";
            List<values> getMe = new List<values>();
            // Unlike mileage and case counts, the default here is a single bucket for the current
            // month, not seven.
            if (timeStart == "" || timeEnd == "")
            {
                string str = DateTime.Now.ToString("yyyy-MM-dd");
                string[] numarr = str.Split('-');
                int year = int.Parse(numarr[0]);
                int month = int.Parse(numarr[1]);
                values value = new values();
                DateTime data = Convert.ToDateTime(year + "-" + month + "-01");
                DateTime monthlastday = data.AddMonths(1).AddDays(-1);
                string monthfirstdayStr = DBTool.ToDateString(data, "yyyy-MM-dd") + " 00:00:00";
                string monthlastdayStr = DBTool.ToDateString(monthlastday, "yyyy-MM-dd") + " 23:59:59";
                string time = DBTool.ToDateString(data, "yyyy-MM-dd") + " " + DBTool.ToDateString(monthlastday, "yyyy-MM-dd");
                // TaskStatisticalReport is reached through the static import of MyPlan. Its first
                // row's arriveRateSum is returned as given, with null turned into an empty string.
                var V_ResultsEx_getMe = TaskStatisticalReport("", stationName, monthfirstdayStr, monthlastdayStr, "", "", "", "");
                value.time = time;
                value.value = V_ResultsEx_getMe.getMe[0].arriveRateSum ?? "";
                getMe.Add(value);
            }
            else
            {
                if (Convert.ToDateTime(timeStart) > Convert.ToDateTime(timeEnd))
                {
                    errMsg = "开始时间timeStart要小于结束时间timeEnd！";
                    statusCode = "0";
                    return null;
                }
                DateTime ttimeStart = Convert.ToDateTime(timeStart);
                DateTime ttimeEnd = Convert.ToDateTime(timeEnd);
                int betweenYear = ttimeEnd.Year - ttimeStart.Year;
                int months = (ttimeEnd.Year - ttimeStart.Year) * 12 + (ttimeEnd.Month - ttimeStart.Month);  //从年月得到月
                // The same seven-bucket limit as the other range queries.
                if (months > 6)
                {
                    errMsg = "查询时间最大跨度7个月！";
                    statusCode = "0";
                    return null;
                }
                for (int i = 0; i <= months; i++)
                {
                    values value = new values();
                    DateTime data = ttimeStart.AddMonths(i);
                    //当月的最后一天(当月的天数) ： 获取月末的最后一天,然后再减去1天
                    DateTime monthlastday = data.AddMonths(1).AddDays(-1);
                    string monthfirstdayStr = DBTool.ToDateString(data, "yyyy-MM-dd") + " 00:00:00";
                    string monthlastdayStr = DBTool.ToDateString(monthlastday, "yyyy-MM-dd") + " 23:59:59";
                    string time = DBTool.ToDateString(data, "yyyy-MM-dd") + " " + DBTool.ToDateString(monthlastday, "yyyy-MM-dd");

                    // Called once per bucket with this one station and that bucket's bounds; the
                    // other filters are empty.
                    var V_ResultsEx_getMe = TaskStatisticalReport("", stationName, monthfirstdayStr,
                                                                                           monthlastdayStr, "", "", "", "");
                    value.time = time;
                    value.value = V_ResultsEx_getMe.getMe[0].arriveRateSum ?? "";
                    getMe.Add(value);
                }
            }
            statusCode = "1";
            errMsg = "";
            return getMe;
        }

        /// <summary>
        /// 事件及时处置率
        /// </summary>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<values> getTimelyRates(string timeStart, string timeEnd, out string statusCode, out string errMsg)
        {
            statusCode = "1";
            errMsg = "";
            if (timeStart == null)
                timeStart = "";
            if (timeEnd == null)
                timeEnd = "";
            List<values> getMe = new List<values>();
            // One EventManageOper instance serves every month's query in this call.
            EventManageOper eventOper = new EventManageOper();
            if (timeStart == "" || timeEnd == "")
            {
                string str = DateTime.Now.ToString("yyyy-MM-dd");
                string[] numarr = str.Split('-');
                int year = int.Parse(numarr[0]);
                int month = int.Parse(numarr[1]);
                // The default view is one bucket for the current month, as in
                // getAvailabilityRates.
                values value = new values();
                DateTime data = Convert.ToDateTime(year + "-" + month + "-01");
                DateTime monthlastday = data.AddMonths(1).AddDays(-1);
                string monthfirstdayStr = DBTool.ToDateString(data, "yyyy-MM-dd") + " 00:00:00";
                string monthlastdayStr = DBTool.ToDateString(monthlastday, "yyyy-MM-dd") + " 23:59:59";
                string time = DBTool.ToDateString(data, "yyyy-MM-dd") + " " + DBTool.ToDateString(monthlastday, "yyyy-MM-dd");
                // statusCode and errMsg are passed straight to GetEventStatesOverviewNum, so they
                // hold its outcome until the final reset. A null list is reported as "0%", not as
                // an error.
                var V_ResultsEx_getMe = eventOper.GetEventStatesOverviewNum("", "", monthfirstdayStr, monthlastdayStr, "业务系统", "", out statusCode, out errMsg);
                if (V_ResultsEx_getMe == null)
                {
                    value.time = time;
                    value.value = "0%";
                    getMe.Add(value);
                }
                else
                {
                    int resolveNum = 0;
                    int sumNum = 0;
                    // Only the in-progress and processed statuses are used. The denominator adds
                    // both rows' Num, the numerator takes the processed row's Num, and rows with
                    // any other status are ignored.
                    for (int k = 0; k < V_ResultsEx_getMe.Count; k++)
                    {
                        if (V_ResultsEx_getMe[k].Status == "处理中")
                        {
                            sumNum += V_ResultsEx_getMe[k].Num;
                        }
                        else if (V_ResultsEx_getMe[k].Status == "已处理")
                        {
                            resolveNum = V_ResultsEx_getMe[k].Num;
                            sumNum += V_ResultsEx_getMe[k].Num;
                        }
                    }
                    // Zero is guarded: with nothing counted the rate is 0, formatted as "0.00%",
                    // while the null branch above writes "0%". For example, processed 3 and in
                    // progress 1 give 3 / 4 = 0.75, shown as "75.00%".
                    double timely = sumNum == 0 ? 0 : Convert.ToDouble(resolveNum) / Convert.ToDouble(sumNum);
                    string timewindow = string.Format("{0:0.00%}", timely);

                    value.time = time;
                    value.value = timewindow;
                    getMe.Add(value);
                }
            }
            else
            {
                if (Convert.ToDateTime(timeStart) > Convert.ToDateTime(timeEnd))
                {
                    errMsg = "开始时间timeStart要小于结束时间timeEnd！";
                    statusCode = "0";
                    return null;
                }
                DateTime ttimeStart = Convert.ToDateTime(timeStart);
                DateTime ttimeEnd = Convert.ToDateTime(timeEnd);
                int betweenYear = ttimeEnd.Year - ttimeStart.Year;
                int months = (ttimeEnd.Year - ttimeStart.Year) * 12 + (ttimeEnd.Month - ttimeStart.Month);  //从年月得到月
                if (months > 116)
                {
                    errMsg = "查询时间最大跨度7个月！";
                    statusCode = "0";
                    return null;
                }
                for (int i = 0; i <= months; i++)
                {
                    values value = new values();
                    DateTime data = ttimeStart.AddMonths(i);
                    //当月的最后一天(当月的天数) ： 获取月末的最后一天,然后再减去1天
                    DateTime monthlastday = data.AddMonths(1).AddDays(-1);
                    string monthfirstdayStr = DBTool.ToDateString(data, "yyyy-MM-dd") + " 00:00:00";
                    string monthlastdayStr = DBTool.ToDateString(monthlastday, "yyyy-MM-dd") + " 23:59:59";
                    string time = DBTool.ToDateString(data, "yyyy-MM-dd") + " " + DBTool.ToDateString(monthlastday, "yyyy-MM-dd");

                    // Each month queries the business-system source with its own bounds, and the
                    // returned list is folded into one percentage exactly as in the default
                    // branch.
                    List<EventItemState> V_ResultsEx_getMe = eventOper.GetEventStatesOverviewNum("", "", monthfirstdayStr, monthlastdayStr, "业务系统", "", out statusCode, out errMsg);
                    if (V_ResultsEx_getMe == null)
                    {
                        value.time = time;
                        value.value = "0%";
                        getMe.Add(value);
                    }
                    else
                    {
                        int resolveNum = 0;
                        int sumNum = 0;
                        for (int k = 0; k < V_ResultsEx_getMe.Count; k++)
                        {
                            if (V_ResultsEx_getMe[k].Status == "处理中")
                            {
                                sumNum += V_ResultsEx_getMe[k].Num;
                            }
                            else if (V_ResultsEx_getMe[k].Status == "已处理")
                            {
                                resolveNum = V_ResultsEx_getMe[k].Num;
                                sumNum += V_ResultsEx_getMe[k].Num;
                            }
                        }
                        double timely = sumNum == 0 ? 0 : Convert.ToDouble(resolveNum) / Convert.ToDouble(sumNum);
                        string timewindow = string.Format("{0:0.00%}", timely);

                        value.time = time;
                        value.value = timewindow;
                        getMe.Add(value);
                    }
                }
            }
            // Clears whatever the last GetEventStatesOverviewNum call left in the outs, so callers
            // always see success here.
            statusCode = "1";
            errMsg = "";
            return getMe;
        }

        /// <summary>
        /// 巡线员轨迹
        /// </summary>
        /// <param name="patrolId"></param>
        /// <param name="date"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PatrolLocation> getPatrolerLocations(string patrolId, string date, out string statusCode, out string errMsg)
        {
            statusCode = "1";
            errMsg = "";
            List<PatrolLocation> getMe = new List<PatrolLocation>();
            // An empty patrolId fails with statusCode "0" and a null list before any remote call
            // is made.
            if (patrolId == "")
            {
                errMsg = "查找用户的patrolId不能为空！";
                statusCode = "0";
                return null;
            }
            // A null or empty date means today; the query window covers that whole day, from
            // 00:00:00 to 23:59:59.
            if (date == null || date == "")
            {
                date = DateTime.Now.ToString("yyyy-MM-dd");
            }
            string startTime = date + " 00:00:00";
            string endTime = date + " 23:59:59";
            NewPatrolREST npOper = new NewPatrolREST();
            // Only the first entry of result.Ppoint is read. Its Ppoint text holds all the day's
            // points as records separated by '|'.
            PatrolerHisPosition result = npOper.GetPerHisPosition(patrolId, startTime, endTime, "", "", "", "", false, true);
            string Position = result.Ppoint[0].Ppoint;
            string[] pos = Position.Split('|');
            for (int i = 0; i < pos.Length; i++)
            {
                // Empty pieces, such as the one after a trailing '|', are skipped.
                if (pos[i] != "")
                {
                    PatrolLocation loc = new PatrolLocation();
                    // Each record is comma-separated. Field 0 is kept as the time, and field 7 is
                    // split on '_' with parts 2 and 3 parsed into lon and lat. For example, a
                    // field 7 of "a_b_12.5_3.25" gives lon 12.5 and lat 3.25.
                    string[] arr = pos[i].Split(',');
                    loc.time = arr[0];
                    double lon = double.Parse(arr[7].Split('_')[2]);
                    double lat = double.Parse(arr[7].Split('_')[3]);
                    // lat is passed before lon, and the two outputs are joined in the order
                    // returned as "first,second" text.
                    double[] lonlat = GpsToGaoDe.Gps84ToGcj02(lat, lon);   //经纬度转换
                    loc.pos = lonlat[0] + "," + lonlat[1];
                    getMe.Add(loc);
                }
            }
            statusCode = "1";
            errMsg = "";
            return getMe;
        }

        /// <summary>
        /// 巡线员实时位置
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<RealtimeLocation> getPatrolerRealtimeLocations(out string statusCode, out string errMsg)
        {
            statusCode = "1";
            errMsg = "";
            List<RealtimeLocation> getMe = new List<RealtimeLocation>();
            NewPatrolREST npOper = new NewPatrolREST();
            // Both filter arguments are passed empty.
            var result = npOper.GetPatrolerPosition("", "");
            // Any non-empty rntinfo.Msg counts as failure and is passed on as errMsg with a null
            // list.
            if (result.rntinfo.Msg != "")
            {
                errMsg = result.rntinfo.Msg;
                statusCode = "0";
                return null;
            }
            // Builds one RealtimeLocation per returned entry, in the same order; the id, name and
            // time are copied unchanged.
            for (int i = 0; i < result.Ppoint.Count; i++)
            {
                RealtimeLocation loc = new RealtimeLocation();
                loc.patrolId = result.Ppoint[i].Perinfo.USERID;
                loc.name = result.Ppoint[i].Perinfo.name;
                loc.time = result.Ppoint[i].point.time;
                // Position is "x,y" text. It is parsed, run through CoorTransBackward, and the
                // resulting lat and lon go to Gps84ToGcj02 before being joined like the track
                // points.
                if (result.Ppoint[i].point.Position != "")
                {
                    string[] lonlat = result.Ppoint[i].point.Position.Split(',');
                    double lon = double.Parse(lonlat[0]);
                    double lat = double.Parse(lonlat[1]);
                    double resultLat, resultLon;
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(lon, lat, out resultLat, out resultLon);  //坐标反算
                    double[] ll = GpsToGaoDe.Gps84ToGcj02(resultLat, resultLon); 
                    loc.pos = ll[0] + "," + ll[1];
                }
                else
                {
                    // A patroller without a position is still listed, with an empty pos.
                    loc.pos = "";
                }
                getMe.Add(loc);
            }
            statusCode = "1";
            errMsg = "";
            return getMe;
        }
    }
}
