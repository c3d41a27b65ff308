/*
 * Each method builds one or more SQL queries from optional date and name filters, runs them
 * through DataBaseHelper.ExecuteDataTable and copies result rows into JObjects added to a
 * ProductResults<JObject>. The queries cover SCADA daily supply, work-order counts by type and by
 * station, household counts by area, and one user's gas use across yearly tables. The methods
 * share no state, and each call stands alone. On the success path the status code is "0000", and
 * "-1001" marks an error message reported by the helper or, in the user gas query, a missing
 * argument. The four methods with a try block return "-1002" with the exception message when an
 * exception is caught.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace CityServer.IntegratedServer
{
    public static partial class PeltaTra
    {
        /// <summary>
        /// 供气量走势
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static object GetScadaSupplyData(string startDate, string endDate)
        {
            ProductResults<JObject> result = new ProductResults<JObject>();
            string errMsg = "";
            if (string.IsNullOrEmpty(startDate))
            {
                // With no start date, the start becomes the last day of the previous month: the
                // first of the current month is built as text and one day is taken off, so in
                // March it yields the last day of February.
                startDate = DateTime.Now.ToString("yyyy-MM") + "-01";
                startDate = Convert.ToDateTime(startDate).AddDays(-1).ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(endDate))
            {
                // With no end date, the range ends today, and the query below includes readings
                // dated today.
                endDate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                // Daily supply is a difference of cumulative meter readings. The outer set starts
                // one day after startDate and the joined set starts at startDate. Each outer row
                // pairs with the same sensor's inner row dated one day earlier, the previous
                // day's reading. Example: readings 1000 on the 1st and
                // 1250 on the 2nd give 250, dated the 1st.
                string sql = "select sum(t.PV-t1.PV) value,convert(varchar(10),t1.PT,120)date,t.name from(" +
                                "SELECT t.*,ROW_NUMBER()over(partition by sensorID order by pt) num,t2.Name+'('+REPLACE(t1.Name,'标况累计流量','')+')' name" +
                                " FROM [PDSSCADA].[dbo].[DayCacheData] t,Sensor t1,Station t2 " +
                                "where t.SensorID = t1.id" +
                                " and t2.ID = t1.StationID" +
                                " and t1.SensorTypeID = 1 " +
                                "and t.PT >= '" + Convert.ToDateTime(startDate).AddDays(1).ToString("yyyy-MM-dd") + "' and t.PT < '" + Convert.ToDateTime(endDate).AddDays(1).ToString("yyyy-MM-dd") + "'" +
                                " and t1.StationID in(1,126,131)" +
                                ")t" +
                                " join(" +
                                "SELECT t.*,ROW_NUMBER()over(partition by sensorID order by pt) num,t2.Name+'('+REPLACE(t1.Name,'标况累计流量','')+')' name" +
                                " FROM [PDSSCADA].[dbo].[DayCacheData] t,Sensor t1,Station t2  " +
                                "where t.SensorID = t1.id" +
                                " and t2.ID = t1.StationID" +
                                " and t1.SensorTypeID = 1 " +
                                "and t.PT >= @startDate and t.PT < '" + Convert.ToDateTime(endDate).AddDays(1).ToString("yyyy-MM-dd") + "'" +
                                " and t1.StationID in(1,126,131)" +
                                ") t1 on t.SensorID = t1.SensorID and datediff(day, t1.PT, t.PT) = 1" +
                                " group by convert(varchar(10),t1.PT,120),t.name";
                // Only startDate goes in as a parameter. The other bounds are written into the SQL
                // as yyyy-MM-dd text, and the upper bound is the day after endDate with a strict
                // "<", so every reading dated on endDate is kept.
                SqlParameter[] paras = new SqlParameter[] { new SqlParameter("@startDate", startDate) };
                // This query runs on the SCADA connection, not on the "gas" database used by the
                // other methods.
                var tb = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paras, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                    return result;
                }
                // Each row holds one station-sensor label, one day and the summed difference, all
                // passed on as strings.
                foreach (DataRow dr in tb.Rows)
                {
                    var jobject = new JObject();

                    jobject["name"] = dr["name"].ToString();
                    jobject["date"] = dr["date"].ToString();
                    jobject["value"] = dr["value"].ToString();
                    result.data.Add(jobject);
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }

        /// <summary>
        /// 工单({startDate},{endDate},{departName})
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="departName"></param>
        /// <returns></returns>
        public static object GetCisNumByType(string startDate, string endDate, string departName)
        {
            string errMsg = "";
            string strWhere = "";
            ProductResults<JObject> result = new ProductResults<JObject>();
            List<SqlParameter> paras = new List<SqlParameter>();
            // The date filter is added only when both bounds are given, so a single bound is
            // ignored. Both bounds are inclusive and compared against create_time as given.
            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                strWhere += "AND c.create_time >= @startDate AND c.create_time <= @endDate";
                paras.Add(new SqlParameter("@startDate", startDate));
                paras.Add(new SqlParameter("@endDate", endDate));
            }
            if (!string.IsNullOrEmpty(departName))
            {
                // A comma list becomes one parameter per entry, so "A,B" yields "in
                // (@dept0,@dept1)" with the two values bound in order. Empty or repeated entries
                // are bound unchanged.
                string[] departs = departName.Split(',');
                strWhere += " and a.dept_name in (" + string.Join(",", departs.Select((a, idx) => "@dept" + idx)) + ")";
                for (int i = 0; i < departs.Length; i++)
                {
                    paras.Add(new SqlParameter("@dept" + i, departs[i]));
                }
            }
            try
            {
                // The area join matches when ownership begins with dept_out_code. An order whose
                // ownership fits several area codes appears once per matching area before the
                // count. HAVING removes type ids with no workorder_type name.
                string sql = @"SELECT
	                            c.type_id,
	                            w.name,
	                            COUNT (c.user_no) count
                            FROM
	                            [dbo].[cisgd] c

                            left join [dbo].[workorder_type] w on w.id=c.type_id
                            left join [dbo].[area] a on c.ownership LIKE a.dept_out_code+'%'
                            WHERE
	                            1 = 1 
	                           " + strWhere + @"
                            GROUP BY
	                            c.type_id,
	                            w.name
	                            HAVING w.name is not null";
                // Parameter names in strWhere match the list built above, so the list must stay in
                // step with the text added to strWhere.
                var tb = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), paras.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                    return result;
                }
                foreach (DataRow dr in tb.Rows)
                {
                    var jobject = new JObject();
                    // The count goes out as a string here, unlike the integer counts produced by
                    // the station method.
                    jobject["id"] = dr["type_id"].ToString();
                    jobject["name"] = dr["name"].ToString();
                    jobject["count"] = dr["count"].ToString();
                    result.data.Add(jobject);
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }

        /// <summary>
        /// 各站待处理工单数量({startDate},{endDate},{station})
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static object GetworkNumByStaion(string startDate, string endDate, string station)
        {
            string errMsg = "";
            string strWhere = "";
            ProductResults<JObject> result = new ProductResults<JObject>();
            string strWhere3 = "";
            List<SqlParameter> paras = new List<SqlParameter>();

            // These filters apply only to the second query below (sql2), which reads the cisgd
            // table.
            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                strWhere3 = " and c.create_time>=@startDate and c.create_time<= @endDate ";
                paras.Add(new SqlParameter("@startDate", startDate));
                paras.Add(new SqlParameter("@endDate", endDate));
            }
            if (!string.IsNullOrEmpty(station))
            {
                string[] stations = station.Split(',');
                strWhere3 = strWhere3 + " and a.dept_name in (" + string.Join(",", stations.Select((a, idx) => "@station" + idx)) + ")";
                for (int i = 0; i < stations.Length; i++)
                {
                    paras.Add(new SqlParameter("@station" + i, stations[i]));
                }
            }
            try
            {
                // A configuration table lists the event tables. Each name read from it becomes a
                // select of the same four columns, and the selects are joined with "union all" so
                // that rows from all tables are counted.
                string sql = "select 事件主表 from [工单事件配置表]";
                // This overload takes no connection string, so the event tables are read through
                // the helper's default connection.
                var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                var sdlist = new List<string>();
                foreach (DataRow item in dt.Rows)
                {
                    sdlist.Add("select 事件编号,处理站点,上报站点,上报时间 from " + item["事件主表"].ToString());
                }
                // The first source counts events whose flow state has 是否结束=0 and whose handling
                // station is non-empty. It joins the flow-state table to the united event rows by
                // event number and groups by handling station.
                var sqlstr = "select T.处理站点 站点,count(1) count from [工单流程状态表] C join (" + string.Join(" union all ", sdlist) + ") T on C.事件编号=T.事件编号 \r\n                            where C.是否结束=0 and len(T.处理站点)>0 " + strWhere + " group by T.处理站点";

                // The second source counts cisgd work orders per dept_name from the "gas"
                // database, filtered by the date and station parameters built above.
                var sql2 = @"SELECT
	                            a.dept_name,
	                            COUNT (c.user_no) count
                            FROM
	                            [dbo].[cisgd] c

                            left join [dbo].[workorder_type] w on w.id=c.type_id
                            left join [dbo].[area] a on c.ownership LIKE a.dept_out_code+'%'
                            WHERE
	                            1 = 1 
	                           " + strWhere3 + @"
                            GROUP BY
	                            a.dept_name
	                            HAVING a.dept_name is not null";
                // The first query reports its error through errMsg, and the second call then
                // writes errMsg again.
                var worktb = DataBaseHelper.ExecuteDataTable(sqlstr, out errMsg);
                var giworktb = DataBaseHelper.ExecuteDataTable(sql2, ConnectionStringManager.GetConnString("gas"), paras.ToArray(), out errMsg);

                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                    return result;
                }
                // These four names are left out of the output. A request for "市区" instead sums the
                // second source's counts for all four.
                var ShiQuStationArr = new string[] { "湛南营销", "卫东营销", "新华营销", "新城营销" };
                // The output follows the order of the requested list and gives one object per
                // entry not in the list above. An entry with no matching rows still appears, with
                // count 0.
                foreach (var item in station.Split(','))
                {

                    if (Array.IndexOf(ShiQuStationArr, item) == -1)
                    {
                        var rows = 0;
                        var jobject = new JObject();
                        // Single quotes are doubled so the value can sit inside a quoted literal
                        // in DataTable.Select filter syntax.
                        var filterItem = item.Replace("'", "''");
                        if (worktb != null && worktb.Rows.Count > 0)
                        {
                            // This matches every station whose name contains "站点_" followed by the
                            // entry, and adds up all the matching counts. For example, entry X
                            // matches both "A站点_X" and "B站点_X1".
                            var sdr = worktb.Select(" 站点 like '%站点_" + filterItem + "%'");
                            foreach (var sds in sdr)
                            {
                                rows += DBTool.ToInt(sds["count"]);
                            }
                        }
                        if (giworktb != null && giworktb.Rows.Count > 0)
                        {
                            // For any other entry, only rows whose dept_name equals the entry
                            // exactly are added, on top of the first source's total.
                            var sdrr = item == "市区" ? giworktb.Select(" dept_name = '湛南营销' or dept_name = '卫东营销' or dept_name = '新华营销' or dept_name = '新城营销'") : giworktb.Select(" dept_name = '" + filterItem + "'");

                            foreach (var sdss in sdrr)
                            {
                                rows += DBTool.ToInt(sdss["count"]);
                            }
                        }

                        jobject["station"] = item;
                        // The count is stored as a number, the sum from both sources.
                        jobject["count"] = rows;
                        result.data.Add(jobject);
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }

        public static object GetCisCount(string startDate, string endDate, string station)
        {
            string errMsg = "";
            string strWhere = "";
            ProductResults<JObject> result = new ProductResults<JObject>();
            List<SqlParameter> paras = new List<SqlParameter>();
            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                strWhere = " and c.create_time>=@startDate and c.create_time<= @endDate ";
                paras.Add(new SqlParameter("@startDate", startDate));
                paras.Add(new SqlParameter("@endDate", endDate));
            }
            // The station list filters on the address record's dept_name (alias d), not on the
            // area table.
            if (!string.IsNullOrEmpty(station))
            {
                string[] stations = station.Split(',');
                strWhere = strWhere + " and d.dept_name in (" + string.Join(",", stations.Select((a, idx) => "@station" + idx)) + ")";
                for (int i = 0; i < stations.Length; i++)
                {
                    paras.Add(new SqlParameter("@station" + i, stations[i]));
                }
            }
            try
            {
                // Households are counted per department, street, community and area. Orders must
                // join an address row with addr_status '1002', and rows with no matching or an
                // empty area are dropped.
                string sql = @"SELECT j.area,d.community,d.street,d.dept_name,COUNT(c.user_no) 户数 FROM  cisgd c
                                join dzmx d on c.user_no = d.user_no
                                left join jmxqmx j on j.dept_name= d.dept_name and j.street=d.street and j.community=d.community
                                where 1=1
                                and addr_status = '1002'
                                and area is not null and area!=''
                                " + strWhere + @"
                                group by d.dept_name,d.street,d.community,j.area";

                var tb = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), paras.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                    return result;
                }
                // Department and street are not copied, so one area and community can appear in
                // several objects when they come from different streets or departments.
                foreach (DataRow dr in tb.Rows)
                {
                    var jobject = new JObject();
                    jobject["Point"] = dr["area"].ToString();
                    // DBTool converts the count and community cells, while area goes through plain
                    // ToString.
                    jobject["count"] = DBTool.ToInt(dr["户数"]);
                    jobject["community"] = DBTool.ToString(dr["community"]);
                    result.data.Add(jobject);
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }




        /// <summary>
        /// 创源用户历史用气查询
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="dpid">企业gsdpid</param>
        /// <param name="startTime">开始时间：2017-08-11</param>
        /// <param name="endTime">结束时间：2017-08-11</param>
        /// <returns></returns>
        public static Object GetCYUserGasUseData(string userID, string dpid, string startTime, string endTime)
        {
            ProductResults<JObject> result = new ProductResults<JObject>();
            string statusCode = "0000";//默认为0000
            string errMsg = "";
            string tableName = "", sql = "";
            //跨年的开始时间到结束时间查询
            DataTable dtData = new DataTable();
            // All four arguments are required. If any is null or empty, the method returns "-1001"
            // before any database call.
            if (string.IsNullOrEmpty(startTime) || string.IsNullOrEmpty(endTime) || string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(dpid))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "参数不能为空";
                return result;
            }

            // The same four parameters serve every yearly subquery, because each one uses the same
            // names.
            SqlParameter[] paras = new SqlParameter[]{ 
                                new SqlParameter("@userID", userID),
                                new SqlParameter("@startTime", startTime),
                                 new SqlParameter("@endTime", endTime),
                                new SqlParameter("@dpid", dpid)
                            };

            // These conversions sit outside any try block, so an unparseable start or end time
            // throws to the caller instead of producing an error status.
            DateTime sTime = Convert.ToDateTime(startTime), eTime = Convert.ToDateTime(endTime);

            List<string> lstSql = new List<string>();
            // The loop adds one subquery per calendar year, from the start year to the end year,
            // each on the table named with that year. A start in 2016 and an end in 2018 give
            // chanzhi_mx_cy2016, chanzhi_mx_cy2017 and chanzhi_mx_cy2018. If the start year is
            // after the end year, no subquery is built.
            while (sTime.Year <= eTime.Year)//年份小于等于
            {
                sql = string.Format(" select 'synomex' fgs,[ql],[yhh],[yhm],'工业' cust_type_name,[drtime],[DPID] from chanzhi_mx_cy{0} where drtime >= @startTime and drtime <= @endTime and yhh = @userID and [DPID] = @dpid", sTime.Year);

                lstSql.Add(sql);
                // AddYears keeps the month and day, and only Year is compared, so the loop runs
                // once per calendar year whatever the start day is.
                sTime = sTime.AddYears(1);
            }
            if (lstSql.Count > 0) 
            {
                // The subqueries are joined with "union", which also removes rows that are
                // identical across all seven selected columns.
                dtData = DataBaseHelper.ExecuteDataTable(string.Join(" union ", lstSql.ToArray()), ConnectionStringManager.GetConnString("gas"), paras,out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) 
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg; 
                    return result;
                }
            }
            // When no subquery was built, dtData is still the empty table created above, so the
            // result is a success with no data.
            foreach (DataRow r in dtData.Rows) 
            {
                var jobject = new JObject();
                jobject["yhh"] = r["yhh"].ToString();
                jobject["yhm"] = r["yhm"].ToString();
                // Quantity and time go through DBTool.ToString, while user number and name use
                // plain ToString.
                jobject["ql"] = DBTool.ToString(r["ql"]);
                jobject["time"] = DBTool.ToString(r["drtime"]);
                result.data.Add(jobject);
            }

            result.success = true;
            result.statusCode = statusCode;
            // errMsg is empty at this point, because a non-empty value has already returned above.
            result.errMsg = errMsg;
            return result;
        }
    }
}
