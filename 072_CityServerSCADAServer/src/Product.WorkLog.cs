/*
 * Builds shift-based work statistics and dispatch and handover listings from SQL Server tables
 * through DataBaseHelper, and reports each outcome through a ProductResults object's success,
 * statusCode, errMsg and data. GetSynWorkLogData walks the requested range one calendar month at a
 * time, gets one roster query per month from GetShiftDataByMonth, and unions them. For each person
 * on the roster it counts shifts and turns each shift's time window into OR'ed SQL predicates,
 * then queries dispatch timeliness, meter differences, manual adjustments and maintenance tasks.
 * GetDispatchInstructionByStation renders instructions and replies as short time-stamped messages.
 * GetDispatchLog returns instruction or handover rows as string dictionaries with derived shift
 * columns and adds unattended instructions from the SCADA connection.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.SCADAServer
{
    public static partial class Product
    {
        /// <summary>
        /// Fills result instead of returning a value. If the roster query reports an error it sets
        /// statusCode -1001 and adds nothing to data; otherwise it adds exactly one WorkLogResult.
        /// startTime and endTime must parse with Convert.ToDateTime. stationName selects both the
        /// sensor list and the calculation branch further down.
        /// </summary>
        public static void GetSynWorkLogData(string stationName, string startTime, string endTime, ProductResults<WorkLogResult> result)
        {
            //排班SQL
            string sql = "";
            //错误信息
            string errMsg = "";

            // 排班表监测点
            List<string> departmentList = new List<string>();
            // A quoted, comma-separated list that is placed inside an IN clause of the hour query.
            // It stays empty for any station not tested below, including 调度中心.
            string sensors = "";
            if (stationName == "历山水厂")
            {
                sensors = "'7-ljll','7-ljll1','7-dlz','7-dl','7-zmdl'";
            }
            if (stationName == "沂河水源地")
            {
                sensors = "'3-zmdl','3-dl'";
            }
            if (stationName == "开发区水厂")
            {
                sensors = "'14-ljll','14-dl'";
            }

            // 查询排班表
            DateTime dtStart = Convert.ToDateTime(startTime);
            // dtStart advances one month per pass and keeps its day of month. The loop condition
            // compares only the first day of each month.
            DateTime dtEnd = Convert.ToDateTime(endTime);
            string yesterdayTime;
            string monthFirstTime;
            // Runs once for every calendar month the range touches. For example, a range from the
            // 20th of one month to the 5th of the month two later runs three passes.
            while (Convert.ToDateTime(dtStart.ToString("yyyy-MM")+"-01") <= Convert.ToDateTime(dtEnd.ToString("yyyy-MM-01")))
            {
                // The end of dtStart's month, taken as the first of the next month minus one day,
                // at 23:59:59. For a 30-day month this gives the 30th.
                yesterdayTime = Convert.ToDateTime(dtStart.ToString("yyyy-MM") + "-01").AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59";
                monthFirstTime = dtStart.ToString("yyyy-MM") + "-01" + " 00:00:00";

                // 设置该月起止查询时间
                if (dtStart.ToString("yyyy-MM") == Convert.ToDateTime(startTime).ToString("yyyy-MM"))
                {
                    monthFirstTime = startTime;
                }
                if (dtStart.ToString("yyyy-MM") == Convert.ToDateTime(endTime).ToString("yyyy-MM"))
                {
                    yesterdayTime = endTime;
                }

                // Returns an empty sql when that month's roster query could not be built. That
                // month is then skipped.
                GetShiftDataByMonth(stationName, monthFirstTime, yesterdayTime, out sql);
                if(!string.IsNullOrEmpty(sql))
                    departmentList.Add(sql);
                dtStart = dtStart.AddMonths(1);
            }

            // Joins the month queries with union, which also removes duplicate roster rows, and
            // sorts them by dateFrom. Only this query's errMsg decides the error branch below.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Join(" union ", departmentList.ToArray()) + " order by dateFrom", out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                //出错
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = errMsg;
            }
            else
            {
                // The result holds one LogItem per distinct username. Items appear in the order of
                // each person's first shift.
                WorkLogResult log = new WorkLogResult()
                {
                    stationName = stationName,
                    list = new List<LogItem>()
                };
                foreach (DataRow dr in dt.Rows)
                {   
                    // Linear lookup by name. Shift counts start at zero here and are filled in the
                    // second pass.
                    LogItem item = log.list.Find(d => dr["username"].ToString() == d.name);
                    if (item == null)
                    {
                        item = new LogItem()
                        {
                            name = dr["username"].ToString(),
                            dayShiftCount = 0,
                            nightShiftCount = 0
                        };
                        log.list.Add(item);
                    }

                }

                // For each person: collect their shifts, build the window predicates, run four
                // queries, and write the rates and energy figures onto the item.
                foreach (LogItem item in log.list)
                {
                    ProductResults<DailyData> productResult = new ProductResults<DailyData>();
                    // Selects this person's roster rows from the in-memory table. The name goes
                    // through EscapeSqlText before it enters the filter expression.
                    DataRow[] drs = dt.Select("username = '" + EscapeSqlText(item.name) + "'");

                    // 调度中心
                    string sqlInstruction = @"SELECT count(1) totalCount,count(case when datediff(minute,上报时间,[回复时间])<15 then 1 else null end) count
                                 FROM 事件工单表调度指令
                                 " + (log.stationName == "调度中心" ? " where 1=1 " : " where 水站水源地 = '" + EscapeSqlText(log.stationName) + "'") + " and(";

                    // Counts the shifts handled so far. It decides when to prefix " or " and
                    // serves as the shift key in the CASE expression.
                    int drsIndex = 0;

                    // 当日供水时段
                    string dailySql = "";
                    // 吨水耗电量调整时段
                    string sqlHourCacheData = "";
                    // 传感器数据
                    string hourCacheDataSql = "";
                    // 当日吨水耗电量调整
                    string tsdhTzsql = "";
                    // 养护任务时段
                    string drsTzSql = "";
                    // 巡视养护
                    string inspection = "";
                    // 班次区分
                    string shiftKeySql = "";

                    // Each shift row adds the same window, from datefrom to datefrom plus hours,
                    // to every predicate being built.
                    foreach (DataRow dr in drs)
                    {
                        string shift = dr["shift"].ToString();
                        if (shift == "白班")
                        {
                            item.dayShiftCount++;
                        }

                        if (shift == "夜班")
                        {
                            item.nightShiftCount++;
                        }

                        // The window length depends on the shift. A 白班 starting at 08:00 runs to
                        // 18:00, and a 夜班 starting at 18:00 runs to 08:00 the next day, so a pair
                        // covers 24 hours.
                        int hours = shift == "白班" ? 10 : 14;

                        if (drsIndex > 0)
                        {
                            sqlInstruction += " or ";
                        }
                        // Appends one window per shift inside the "and(" opened above. The closing
                        // parenthesis is added when the query is executed.
                        sqlInstruction += string.Format(@" (上报时间 >= '{0}'  and 上报时间 <= '{1}')", dr["datefrom"], Convert.ToDateTime(dr["datefrom"]).AddHours(hours));

                        if (drsIndex > 0)
                        {
                            dailySql += " or ";
                        }
                        // The template is appended first and then the whole string is formatted.
                        // Earlier segments are already formatted datetime text with no braces, so
                        // only the new {0} and {1} get filled.
                        dailySql += @" (PT >= '{0}' and PT <= '{1}') ";
                        dailySql = string.Format(dailySql, dr["datefrom"], Convert.ToDateTime(dr["datefrom"]).AddHours(hours));


                        if (drsIndex > 0)
                        {
                            sqlHourCacheData += " or ";
                        }
                        // The same window, tested against the text column 日期 converted to
                        // datetime, for the adjustment table.
                        sqlHourCacheData += @" (convert(datetime,日期) >= '{0}' and convert(datetime,日期) <= '{1}') ";
                        sqlHourCacheData = string.Format(sqlHourCacheData, dr["datefrom"], Convert.ToDateTime(dr["datefrom"]).AddHours(hours));

                        if (drsIndex > 0)
                        {
                            drsTzSql += " or ";
                        }
                        // A maintenance task counts only if it both starts and ends inside the
                        // shift window.
                        drsTzSql += @" (任务开始时间 >= '{0}' and 任务结束时间 <= '{1}') ";
                        drsTzSql = string.Format(drsTzSql, dr["datefrom"], Convert.ToDateTime(dr["datefrom"]).AddHours(hours));
                        // Each CASE branch maps a reading time inside a window to that shift's
                        // index. This lets the hour query keep the readings of each shift apart.
                        shiftKeySql += string.Format(" when t1.PT >= '{0}' and t1.PT <= '{1}' then {2}", dr["datefrom"], Convert.ToDateTime(dr["datefrom"]).AddHours(hours), drsIndex);


                        // For 调度中心, supply figures come from GetDailySupplyData over the roster
                        // row's own dateFrom and dateTo rather than the computed window. The
                        // figures are collected for summing at the 调度中心 branch.
                        if (stationName == "调度中心")
                        {
                            string _startTime = dr["dateFrom"].ToString();
                            string _endTime = dr["dateTo"].ToString();
                            ProductResults<DailyData> _productResult = (ProductResults<DailyData>)GetDailySupplyData(_startTime, _endTime);
                            productResult.data.AddRange(_productResult.data);
                        }

                        drsIndex++;
                    }

                    // t1 takes the latest nonzero reading per sensor and shift, and t2 the
                    // earliest. The two are joined on sensor and shift key, and the differences
                    // are summed per sensor. For example, readings of 1000 to 1250 in shift 0 and
                    // 2000 to 2300 in shift 1 give 550. A shift with a single reading adds 0.
                    hourCacheDataSql = @"select 
	                            t1.SensorID,sum(isnull((t1.PV-t2.PV),0)) dailyWater,max(t1.PT) PT,convert(varchar(10),max(t1.PT),120) date  
                            from (
	                            select * from(
		                            select 
			                            row_number()over(partition by SensorID,(case" + shiftKeySql + @" end) order by t1.PT desc) num,
			                            t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date,(case" + shiftKeySql + @" end) shiftKey  
		                            from HourCacheData t1
		                            where (" + dailySql + @")
		                            and exists(
			                            select 0 from Sensor t3 where t1.SensorID = t3.ID                               
			                            and t3.ID in(" + sensors + @")     
		                            )
                                    and pv != 0
	                            )t where t.num = 1
                            ) t1
                            left join(
	                            select * from(
		                            select 
			                            row_number()over(partition by SensorID,(case" + shiftKeySql + @" end) order by t1.PT) num,
			                            t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date,(case" + shiftKeySql + @" end) shiftKey  
		                            from HourCacheData t1
		                            where (" + dailySql + @")
		                            and exists(
			                            select 0 from Sensor t3 where t1.SensorID = t3.ID                               
			                            and t3.ID in(" + sensors + @")         
		                            )
                                    and pv != 0
	                            )t where t.num = 1
                            )t2 on t1.sensorID = t2.sensorID and t1.shiftKey = t2.shiftKey group by t1.SensorID";

                    // Totals of manual production and power adjustments per 站点 over the same shift
                    // windows.
                    tsdhTzsql = "select [站点],sum(isnull([产水量调整],0))产水量调整,sum(isnull([耗电量调整],0))耗电量调整 from 吨水耗电量记录表 where " + sqlHourCacheData + " group by 站点";

                    // A selects undeleted tasks that have device points, whose 执行人 contains
                    // ",name," with the commas around it, and that lie inside a window. B selects
                    // device points with feedback whose 设备类别 equals the station. totalCount counts
                    // the joined rows, and count counts the rows matched in B.
                    inspection = @"select 
		                        count(1) totalCount, count(任务ID) count
	                        from (
		                        select ID 
		                        from 设备管理_养护任务表 t 
		                        where exists(select 0 from 设备管理_养护任务设备点表 t1 where t.ID = t1.任务ID) 
		                        and t.执行人 like '%," + EscapeSqlText(item.name) + @",%'
		                        and(
			                        " + drsTzSql + @"
		                        )
                                and (是否删除 = 0 or 是否删除 is null)
	                        ) A 
	                        left join (
		                        select 任务ID,设备类别 
		                        from 设备管理_养护任务设备点表 t 
		                        where exists(select 0 from 设备管理_设备巡查反馈表_1 t1 where t.ID = t1.任务设备点ID) 
		                        and 设备类别 = '" + EscapeSqlText(stationName) + @"'
	                        ) B on A.ID = B.任务ID";

                    // 调度指令及时率
                    DataTable dtPatrol = DataBaseHelper.ExecuteDataTable(sqlInstruction + " )", out errMsg);



                    // dispatchRate is the percentage of instructions answered within 15 minutes,
                    // rounded to two decimals, or 100 when there were none. For example, 7 on time
                    // out of 9 gives 77.78.
                    int count = QuickConvert.ToInt32(dtPatrol.Rows[0]["count"], 0);
                    int totalCount = QuickConvert.ToInt32(dtPatrol.Rows[0]["totalCount"], 0);
                    item.dispatchCount = totalCount;
                    item.dispatchRate = totalCount == 0 ? 100 : System.Math.Round(Convert.ToDouble(count) / Convert.ToDouble(totalCount) * 100, 2);


                    // 获取传感器数据
                    DataTable dtHourCacheData = DataBaseHelper.ExecuteDataTable(hourCacheDataSql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                    // 获取耗电量调整数据
                    DataTable dtTzs = DataBaseHelper.ExecuteDataTable(tsdhTzsql, out errMsg);

                    // The station tests below are separate ifs. Only the 调度中心 branch is an else,
                    // attached to the 开发区水厂 test.
                    if (stationName == "历山水厂")
                    {
                        // Supply volume is the sum of the values FillItem gives for the two flow
                        // sensors plus the production adjustment.
                        item.gsl = (QuickConvert.ToDouble(FillItem(dtHourCacheData, "7-ljll"), 0) + QuickConvert.ToDouble(FillItem(dtHourCacheData, "7-ljll1"), 0) + GetTzs(dtTzs, "历山水厂", "产水量调整")).ToString();
                        
                        // An exact "0" becomes an empty string; any other value is formatted with
                        // two decimals. An empty value later suppresses dh.
                        item.gsl = (item.gsl == "0" ? "" : QuickConvert.ToDouble(item.gsl, 0).ToString("0.00"));

                        // The two sub-meter values are summed first and then subtracted from
                        // 7-dlz's value, together with the adjustment, to give power use.
                        string zmdl = (QuickConvert.ToDouble(FillItem(dtHourCacheData, "7-dl"), 0) + QuickConvert.ToDouble(FillItem(dtHourCacheData, "7-zmdl"), 0)).ToString();
                        item.hdl = (QuickConvert.ToDouble(FillItem(dtHourCacheData, "7-dlz"), 0) - QuickConvert.ToDouble(zmdl, 0) + GetTzs(dtTzs, "历山水厂", "耗电量调整")).ToString();

                        item.hdl = (item.hdl == "0" ? "" : QuickConvert.ToDouble(item.hdl, 0).ToString("0.00"));

                        // Energy per unit water is hdl divided by gsl to four decimals, or empty
                        // when either is empty. For example, 1200 / 4800 gives 0.2500.
                        item.dh = (item.gsl == "" || item.hdl == "") ? "" : (Convert.ToDouble(item.hdl) / Convert.ToDouble(item.gsl)).ToString("0.0000");
                    }
                    // Power use is 3-dl's value minus 3-zmdl's, plus the power adjustment.
                    // Formatting follows the same rules as the first station.
                    if (stationName == "沂河水源地")
                    {
                        item.gsl = (QuickConvert.ToDouble(FillItem(dtHourCacheData, ""), 0) + GetTzs(dtTzs, "沂河水源地", "产水量调整")).ToString();
                        item.gsl = (item.gsl == "0" ? "" : QuickConvert.ToDouble(item.gsl, 0).ToString("0.00"));

                        string zmdl = FillItem(dtHourCacheData, "3-zmdl");
                        item.hdl = (QuickConvert.ToDouble(FillItem(dtHourCacheData, "3-dl"), 0) - QuickConvert.ToDouble(zmdl, 0) + GetTzs(dtTzs, "沂河水源地", "耗电量调整")).ToString();
                        item.hdl = (item.hdl == "0" ? "" : QuickConvert.ToDouble(item.hdl, 0).ToString("0.00"));

                        item.dh = (item.gsl == "" || item.hdl == "") ? "" : (Convert.ToDouble(item.hdl) / Convert.ToDouble(item.gsl)).ToString("0.0000");
                    }
                    // Uses the same scheme with the 14- sensors. gsl is 14-ljll plus the
                    // adjustment, and hdl is 14-dl minus the value FillItem returns for the empty
                    // ID, plus the adjustment.
                    if (stationName == "开发区水厂")
                    {
                        item.gsl = (QuickConvert.ToDouble(FillItem(dtHourCacheData, "14-ljll"), 0) + GetTzs(dtTzs, "开发区水厂", "产水量调整")).ToString();
                        item.gsl = (item.gsl == "0" ? "" : QuickConvert.ToDouble(item.gsl, 0).ToString("0.00"));

                        string zmdl = FillItem(dtHourCacheData, "");
                        item.hdl = (QuickConvert.ToDouble(FillItem(dtHourCacheData, "14-dl"), 0) - QuickConvert.ToDouble(zmdl, 0) + GetTzs(dtTzs, "开发区水厂", "耗电量调整")).ToString();

                        item.hdl = (item.hdl == "0" ? "" : QuickConvert.ToDouble(item.hdl, 0).ToString("0.00"));

                        item.dh = (item.gsl == "" || item.hdl == "") ? "" : (Convert.ToDouble(item.hdl) / Convert.ToDouble(item.gsl)).ToString("0.0000");
                    }
                    else if (stationName == "调度中心")
                    {
                        // Adds up the 总合计 rows returned for every shift. For example, two shifts
                        // with gsl 3000 and 5000 give 8000.
                        if (productResult.data.Count > 0)
                        {
                            foreach(DailyData result1 in productResult.data)
                            {
                                if(result1.stationName == "总合计")
                                {
                                    item.gsl = ((string.IsNullOrEmpty(item.gsl) ? 0 : Convert.ToDouble(item.gsl)) + (string.IsNullOrEmpty(result1.gsl) ? 0 : Convert.ToDouble(result1.gsl))).ToString();
                                    item.hdl = ((string.IsNullOrEmpty(item.hdl) ? 0 : Convert.ToDouble(item.hdl)) + (string.IsNullOrEmpty(result1.hdl) ? 0 : Convert.ToDouble(result1.hdl))).ToString();
                                    // Recomputed from the running totals on each addition, so the
                                    // value left at the end covers all shifts.
                                    item.dh = (string.IsNullOrEmpty(item.hdl) ? "0.000" : (Convert.ToDouble(item.hdl) / Convert.ToDouble(item.gsl)).ToString("0.0000"));
                                }
                            }
                        }
                    }

                    // 巡检养护
                    DataTable dtInspection = DataBaseHelper.ExecuteDataTable(inspection, out errMsg);
                    // Computed the same way as dispatchRate. If the query returns no rows,
                    // patrolCount and patrolRate keep their defaults.
                    if (dtInspection.Rows.Count > 0)
                    {
                        int patrolCount = QuickConvert.ToInt32(dtInspection.Rows[0]["count"], 0);
                        int pTotalCount = QuickConvert.ToInt32(dtInspection.Rows[0]["totalCount"], 0);
                        item.patrolCount = pTotalCount;
                        item.patrolRate = (pTotalCount == 0 ? 100 : System.Math.Round(Convert.ToDouble(patrolCount) / Convert.ToDouble(pTotalCount) * 100, 2));
                    }


                }

                // Added only after every person's figures are complete.
                result.data.Add(log);
            }
        }

        /// <summary>
        /// Builds one month's roster query into sql. Any exception, including a malformed
        /// configuration value, leaves sql empty so the caller skips that month.
        /// </summary>
        public static void GetShiftDataByMonth(string stationName, string date, string endTime, out string sql)
        {
            // Parallel lists built from the dictionary value. Index i of excludeList pairs with
            // index i of includeDepartment.
            List<string> excludeList = new List<string>();
            List<string> includeDepartment = new List<string>();
            sql = "";
            try
            {
                // Reads the dictionary node named "<month>月" under the 供水班组轮巡配置 node. Its value is
                // a comma-separated list of pairs joined by '_'.
                string searchSql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = '{0}月' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '供水班组轮巡配置')";
                // Only the month number of date is used. For example, any date in March looks up
                // '3月'.
                sql = string.Format(searchSql, Convert.ToDateTime(date).Month);
                string excludeResult = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                // A blank value still reaches the split below, where an entry without '_' throws.
                // The catch then returns an empty sql.
                if (string.IsNullOrWhiteSpace(excludeResult))
                {
                    sql = "";
                }

                string[] excludes = excludeResult.Split(',');
                foreach (string exclude in excludes)
                {
                    // A pair "A_B" puts A in excludeList and B in includeDepartment.
                    excludeList.Add(exclude.Split('_')[0]);
                    includeDepartment.Add(exclude.Split('_')[1]);
                }

                // The end is the earlier of endTime and date plus one month, formatted as
                // yyyy-MM-dd HH:mm:ss.
                string _endTime = Convert.ToDateTime(endTime) < Convert.ToDateTime(date).AddMonths(1) ? endTime : Convert.ToDateTime(date).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
                // ShiftNew marks rows whose dateFrom hour is 12 or less as 白班 and later rows as
                // 夜班.
                sql = "select *,case when datename(hour,dateFrom) <= 12 then '白班' else '夜班' end ShiftNew from 钉钉考勤排班表 where dateFrom >= '" + EscapeSqlText(date) + "' and dateFrom <= '" + EscapeSqlText(_endTime) + "'";
                // 调度中心 filters on its own department name. A station found in the configured pairs
                // filters on its paired department, and any other station gets no department
                // filter.
                if (stationName == "调度中心")
                {
                    sql += " and department = '" + stationName + "'";
                }
                else if (excludeList.IndexOf(stationName) > -1)
                {
                    // IndexOf returns the first matching pair when a station appears more than
                    // once.
                    sql += " and department = '" + includeDepartment[excludeList.IndexOf(stationName)] + "'";
                }
            }
            catch (Exception)
            {
                sql = "";
            }
        }

        /// <summary>
        /// Lists each matching instruction as one text line. An empty stationName covers all
        /// stations. The status codes are -1001 for a query error, -1003 for an exception and 0000
        /// for success.
        /// </summary>
        public static object GetDispatchInstructionByStation(string stationName, string startTime, string endTime)
        {
            ProductResults<string> result = new ProductResults<string>();
            string sql = "";
            string errMsg = "";
            DataTable dt = new DataTable();
            try
            {
                // The quantity is inserted right after the 增压 or 减压 keyword. The time filter keeps
                // replied instructions that overlap the range, plus unreplied ones reported inside
                // it.
                sql = @"select 
                            [上报时间],[水站水源地],
                            case when charindex('增压',[调度指令内容]) > 0 then REPLACE([调度指令内容],'增压','增压' + convert(varchar,增压数值))
		                        when charindex('减压',[调度指令内容]) > 0 then REPLACE([调度指令内容],'减压','减压' + convert(varchar,减压数值))
		                        else [调度指令内容] end 调度指令内容,
                            [内容回复],[回复时间] 
                         from 事件工单表调度指令 
                         where 1=1 " + (string.IsNullOrEmpty(stationName) ? "" : " and 水站水源地 = '" + EscapeSqlText(stationName) + "' ") + @"
                         and ((回复时间 >= '" + EscapeSqlText(startTime) + "' and 上报时间 <= '" + EscapeSqlText(endTime) + "') or (回复时间 is null and 上报时间 >= '" + EscapeSqlText(startTime) + "' and 上报时间 <= '" + EscapeSqlText(endTime) + "'))";

                dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    string message = "";
                    if (!string.IsNullOrEmpty(dr["上报时间"].ToString()))
                    {
                        // The line reads "HH:mm，指令：content；" and is followed by "HH:mm，处理：reply；"
                        // when a reply time exists. A row with neither time still adds an empty
                        // string.
                        message = Convert.ToDateTime(dr["上报时间"]).ToString("HH:mm") + "，指令：" + dr["调度指令内容"].ToString() + "；";
                    }
                    if (!string.IsNullOrEmpty(dr["回复时间"].ToString()))
                    {
                        DateTime dt1 = Convert.ToDateTime(dr["回复时间"]);
                        message += dt1.ToString("HH:mm") + "，处理：" + dr["内容回复"].ToString() + "；";
                    }
                    result.data.Add(message);
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }

        /// <summary>
        /// type selects either the instruction query or the handover query. Every non-empty filter
        /// argument adds a contains-style LIKE condition. The status codes are -1001 for a query
        /// error, -1002 for an exception and 0000 for success.
        /// </summary>
        public static object GetDispatchLog(string type, string startTime, string endTime, string station, string handoverMan, string receiveMan, string dispatch)
        {
            ProductResults<Dictionary<string, string>> result = new ProductResults<Dictionary<string, string>>();
            string sql = "";
            string errMsg = "";
            try
            {
                if (type == "调度指令查询")
                {
                    // Unlike GetDispatchInstructionByStation, this query appends the quantity to
                    // the end of the content. Rows with state 无效 are dropped, and a null 是否删除
                    // counts as not deleted.
                    sql = @"SELECT 
                                事件状态,[事件编号] 编号,[工单编号],[上报人名称] 发布人,上报时间 发布时间,回复人,
                                case when charindex('增压',[调度指令内容]) > 0 then [调度指令内容] + convert(varchar,增压数值)
                                when charindex('减压',[调度指令内容]) > 0 then [调度指令内容] + convert(varchar,减压数值)
                                else [调度指令内容] end 指令内容,内容回复 回复内容,
	                            [回复时间] 回复时间,备注,[水站水源地] 目标水站
                              FROM [事件工单表调度指令]  
                              where 上报时间 >= '" + EscapeSqlText(startTime) + "' and 上报时间 <= '" + EscapeSqlText(endTime) + "' and 事件状态 !='无效' and (是否删除 != 1 or 是否删除 is NULL)";
                    if (!string.IsNullOrEmpty(station))
                    {
                        sql += " and 水站水源地 like '%" + EscapeSqlText(station) + "%'";
                    }
                    if (!string.IsNullOrEmpty(handoverMan))
                    {
                        sql += " and 上报人名称 like '%" + EscapeSqlText(handoverMan) + "%'";
                    }
                    if (!string.IsNullOrEmpty(receiveMan))
                    {
                        sql += " and 回复人 like '%" + EscapeSqlText(receiveMan) + "%'";
                    }
                    if (!string.IsNullOrEmpty(dispatch))
                    {
                        sql += " and 调度指令内容 like '%" + EscapeSqlText(dispatch) + "%'";
                    }

                    sql += "  order by 上报时间 desc";
                }
                else if (type == "交接班")
                {
                    // Combines two handover tables into one column set with union all. The first
                    // takes 目标水厂 from 上报人部门 and the second takes it from 水站水源地.
                    sql = @"select * from (SELECT 
	                            事件编号,工单编号,事件名称,事件状态,计划接班人,上报站点 as 交接班站点,上报人部门 as 目标水厂,上报人名称 交班人,交班人1,上报时间 交班时间,case Isnull(len(交班签字),0) when 0 then '否' else '是' end 交班签字,case Isnull(len(交班图片),0) when 0 then '否' else '是' end 交班照片,
	                            接班人,接班人1,接班时间,case isnull(len(接班签字),0) when 0 then '否' else '是' end 接班签字,case isnull(len(接班图片),0) when 0 then '否' else '是' end 接班图片,
                                交班签字 交班签字图片,交班签字1 交班签字图片1,接班签字 接班签字图片,接班签字1 接班签字图片1
	                         FROM [事件工单表调度交接班] where 接班时间 >= '" + EscapeSqlText(startTime) + "' and 接班时间 <= '" + EscapeSqlText(endTime) + "' and 事件状态 != '无效' and (是否删除 != 1 or 是否删除 is NULl)";
                    sql += " union all ";
                    sql += @"SELECT 
	                                    事件编号,工单编号,事件名称,事件状态,计划接班人,上报站点 as 交接班站点,水站水源地 as 目标水厂,上报人名称 交班人,交班人1,上报时间 交班时间,case Isnull(len(交班签字),0) when 0 then '否' else '是' end 交班签字,case Isnull(len(交班图片),0) when 0 then '否' else '是' end 交班照片,
	                                    接班人, 接班人1,接班时间,case isnull(len(接班签字),0) when 0 then '否' else '是' end 接班签字,case isnull(len(接班图片),0) when 0 then '否' else '有' end 接班图片,
                                        交班签字 交班签字图片,交班签字1 交班签字图片1,接班签字 接班签字图片,接班签字1 接班签字图片1
                                       FROM [事件工单表交接班] where 接班时间 >= '" + EscapeSqlText(startTime) + "' and 接班时间 <= '" + EscapeSqlText(endTime) + "'  and 事件状态 != '无效' and (是否删除 != 1 or 是否删除 is NULl)";
                    // The outer wrapper lets the filters below refer to the aliased columns 目标水厂,
                    // 交班人 and 接班人.
                    sql += ") T where 1=1";
                    if (!string.IsNullOrEmpty(station))
                    {
                        sql += " and 目标水厂 like '%" + EscapeSqlText(station) + "%'";
                    }
                    if (!string.IsNullOrEmpty(handoverMan))
                    {
                        sql += " and 交班人 like '%" + EscapeSqlText(handoverMan) + "%'";
                    }
                    if (!string.IsNullOrEmpty(receiveMan))
                    {
                        sql += " and 接班人 like '%" + EscapeSqlText(receiveMan) + "%'";
                    }

                    sql += " order by 接班时间 desc";
                    
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                    return result;
                }

                // 计算班次
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row becomes a map from column name to string. The derived keys are
                    // added only where a non-empty 接班时间 exists, which only the handover query
                    // returns.
                    Dictionary<string, string> row = new Dictionary<string, string>();
                    foreach (DataColumn c in dt.Columns)
                    {
                        string columnName = c.ColumnName;
                        if (columnName == "接班时间" && dr[columnName].ToString() != "")
                        {
                            string datetime = Convert.ToDateTime(dr[columnName].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                            // An hour after 12 marks a day-to-night handover ("白-夜"). For example,
                            // 17:30 gives "白-夜" and 12:59 gives "夜-白".
                            string piece = datetime.Split(' ')[1].Split(':')[0];
                            if (Convert.ToInt32(piece) > 12)
                            {
                                row["班次"] = "白-夜";
                            }
                            else
                            {
                                row["班次"] = "夜-白";
                            }


                            // The bounds are built on the same date as 接班时间.
                            DateTime dt1 = Convert.ToDateTime(datetime.Split(' ')[0] + " 17:00:00");
                            DateTime dt2 = Convert.ToDateTime(datetime.Split(' ')[0] + " 18:00:00");
                            DateTime dt3 = Convert.ToDateTime(datetime.Split(' ')[0] + " 07:00:00");
                            DateTime dt4 = Convert.ToDateTime(datetime.Split(' ')[0] + " 08:00:00");
                            // A handover is on time when 接班时间 falls within 17:00 to 18:00 or 07:00
                            // to 08:00, both ends included. For example, 07:45 gives "是" and 08:01
                            // gives "否".
                            if (Convert.ToDateTime(dr[columnName]) >= dt1 && Convert.ToDateTime(dr[columnName]) <= dt2 || (Convert.ToDateTime(dr[columnName]) >= dt3 && Convert.ToDateTime(dr[columnName]) <= dt4))
                            {
                                row["按时交接班"] = "是";
                            }
                            else
                            {
                                row["按时交接班"] = "否";
                            }


                        }
                        // Every original column is copied as a string alongside the derived keys.
                        row[columnName] = dr[columnName].ToString();
                    }
                    result.data.Add(row);
                }

                // 无人值守指令
                if (type == "调度指令查询")
                {
                    // Unattended instructions come from the scada connection and are appended
                    // after the sorted instruction rows. The person filters are not applied to
                    // them.
                    string conn = CityServer.Lawer.ConnectionStringManager.GetConnString("scada");
                    string _sql = @"select * from [无人值守调度指令记录表] where 1=1 and  生成时间 >= '" + EscapeSqlText(startTime) + "' and 生成时间 <= '" + EscapeSqlText(endTime) + "'";
                    if (!string.IsNullOrEmpty(station))
                    {
                        _sql += " and 站点 like '%" + EscapeSqlText(station) + "%'";
                    }
                    if (!string.IsNullOrEmpty(dispatch))
                    {
                        _sql += " and 调度指令内容 like '%" + EscapeSqlText(dispatch) + "%'";
                    }

                    _sql += " order by 生成时间 desc";

                    DataTable _dt = DataBaseHelper.ExecuteDataTable(_sql, conn, out errMsg);
                    // These rows are added only when this query reports no error and returns rows.
                    // Failures here leave success unchanged.
                    if (errMsg == "" && _dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in _dt.Rows)
                        {
                            Dictionary<string, string> row = new Dictionary<string, string>();
                            row["目标水站"] = DBTool.ToString(dr["站点"]);
                            row["发布时间"] = DBTool.ToString(dr["生成时间"]);
                            // The reply time reuses the generation time, and 回复人 is fixed to "自动".
                            row["回复时间"] = DBTool.ToString(dr["生成时间"]);
                            row["指令内容"] = DBTool.ToString(dr["调度指令内容"]);
                            row["无人值守"] = "1";
                            row["回复内容"] = DBTool.ToString(dr["反馈内容"]);
                            row["回复人"] = "自动";
                            // The publisher is a 调度中心 roster user whose shift began before the
                            // generation time and ended less than 30 minutes before it. top 1
                            // takes the first such row the database returns.
                            string _sql1 = @"select top 1 userName from 钉钉考勤排班表 where department = '调度中心' and dateFrom < '" + dr["生成时间"].ToString() + @"'
                                                    and dateadd(MINUTE,30,dateTo) > '" + dr["生成时间"].ToString() + "'";
                            row["发布人"] = DBTool.ToString(DataBaseHelper.ExecuteScalar(_sql1));
                            result.data.Add(row);
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Any exception discards the partly filled data and reports -1002 with the
                // exception message.
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }

    }
}
