/*
 * Builds gas-business statistics (volume by unit, call traffic, charges, large-user coefficients,
 * planned vs actual use, case counts, meter inspection age, monthly use by customer type) as lists
 * of JObjects wrapped in a ProductResults envelope. Each public method defaults or checks its
 * inputs, builds SQL text with every caller-supplied value passed through EscapeSqlValue, and runs
 * it through DataBaseHelper. Most queries use the "gas" connection string. The methods share no
 * state and can be called in any order. A database message sets success false with a
 * method-specific negative code, a caught exception sets the next code, and success ends with
 * "0000".
 */
using CityServer.AICares;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// 定制开发
    /// </summary>
    public static partial class PeltaTra
    {

        /// <summary>
        /// 气费统计
        /// </summary>
        /// <param name="year"></param>
        /// <param name="departName"></param>
        /// <returns></returns>
        public static object GetGasQlData(string year, string departName)
        {
            // The envelope is filled in step by step and returned as object; callers read success,
            // statusCode, errMsg and data.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string msg = "";
            string where = "";
            // An empty year falls back to the current calendar year, so the query always has a
            // year to match.
            if (string.IsNullOrEmpty(year)) year = DateTime.Now.Year.ToString();
            // A comma list such as "A,B" becomes " and dept_name in ('A','B')", with each name
            // escaped on its own. An empty departName adds no filter, so every department is
            // returned.
            if (!string.IsNullOrEmpty(departName))
            {
                //匹配所有 穿的的部门
                where = " and dept_name in (" + string.Join(",", departName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";
            }
            try
            {
                // Sums ql per department for the year, excluding KHLX_ID 103, sorted by department
                // name.
                string sql = @$"SELECT
	                                dept_name,
	                                SUM ( ql ) AS ql 
                                FROM
	                                [chanzhi] c 
                                WHERE
	                                nian = '{EscapeSqlValue(year)}'  
	                                AND KHLX_ID <> '103' 
                                    {where}
                                GROUP BY
	                                dept_name
                                ORDER BY
	                                dept_name";
                // ExecuteDataTable reports database errors through msg rather than by throwing, so
                // msg has to be checked before dt is used.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    // A database message returns -1001 here, while an exception below returns
                    // -1002.
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = msg;
                    return result;
                }
                // Each row becomes {name, value}, with the sum kept as the database's string form.
                foreach (DataRow row in dt.Rows)
                {
                    JObject jo = new JObject();
                    jo["name"] = row["dept_name"].ToString();
                    jo["value"] = row["ql"].ToString();
                    result.data.Add(jo);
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
        /// 工单各月来电量
        /// </summary>
        /// <returns></returns>
        public static object GetTrafficData(string startDate, string endDate)
        {
            // Both dates are required. A missing one fails at once with -1001 before any query
            // runs.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string msg = "";
            if (string.IsNullOrEmpty(startDate) || string.IsNullOrEmpty(endDate))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "参数不能为空";
                return result;
            }
            try
            {
                // The SQL text is passed inside OPENQUERY as a quoted literal, so each value sits
                // two literals deep. That is why it is escaped twice: a'b becomes a''''b, the
                // outer literal reads it as a''b, and the remote server reads that as a'b. The
                // first branch counts only ORDERSTATUS 1 events and labels them with the constant
                // 'status'. The second counts every direction. Both group by the first seven
                // characters of CREATETIME, and the start bound is inclusive while the end bound
                // is exclusive.
                string sql = @$"select CREATETIME,'status' DIRECTION,SL 
                                from openquery(PDSCIS,
                                    'SELECT 
	                                    left (CREATETIME,7) as CREATETIME,
	                                    count(id) as SL
	                                FROM pdshj.cc_callcenter_event where 
	                                CREATETIME >= ''{EscapeSqlValue(EscapeSqlValue(startDate))}''
	                                AND CREATETIME < ''{EscapeSqlValue(EscapeSqlValue(endDate))}''
	                                and agentname <> ''''
	                                and CALLBACK =''0''
	                                and misscall=''0''
	                                and ORDERSTATUS = ''1''
	                                GROUP BY
		                                left (CREATETIME,7),
		                                DIRECTION')
                                union all
                                select CREATETIME,DIRECTION,SL 
                                from openquery(PDSCIS,
                                    'SELECT 
	                                    left (CREATETIME,7) as CREATETIME,
	                                    DIRECTION,
	                                    count(id) as SL
	                                FROM pdshj.cc_callcenter_event where 
	                                CREATETIME >= ''{EscapeSqlValue(EscapeSqlValue(startDate))}''
	                                AND CREATETIME < ''{EscapeSqlValue(EscapeSqlValue(endDate))}''
	                                and agentname <> ''''
	                                and CALLBACK =''0''
	                                and misscall=''0''
	                                GROUP BY
		                                left (CREATETIME,7),
		                                DIRECTION')";
                // msg failures map to -1002 here, and exceptions map to -1003.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = msg;
                    return result;
                }
                foreach (DataRow row in dt.Rows)
                {
                    // Each row becomes {type, date, value}. The "status" rows and the real
                    // DIRECTION rows arrive mixed in one list, so the type field tells them apart.
                    JObject jo = new JObject();
                    jo["type"] = row["DIRECTION"].ToString();
                    jo["date"] = row["CREATETIME"].ToString();
                    jo["value"] = row["SL"].ToString();
                    result.data.Add(jo);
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
        /// 燃气收费情况
        /// </summary>
        /// <returns></returns>
        public static object GetGasChargeDataNew(string startDate, string endDate, string departName)
        {
            // The parameter check sits inside the try but still returns -1001 before any query
            // runs.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string msg = "";
            try
            {
                if (string.IsNullOrEmpty(startDate) || string.IsNullOrEmpty(endDate))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = "参数不能为空";
                    return result;
                }
                // Both bounds are escaped once and reused in every placeholder below. Both range
                // ends are inclusive.
                string start = EscapeSqlValue(startDate);
                string end = EscapeSqlValue(endDate);
                // t sums payable_amt per department by cost_produce_date. t1 sums the same field
                // only for the listed states and requires pay_time, cost_produce_date and
                // begin_pay_date all inside the range. The left join keeps departments that have
                // charges but no recovered amount.
                string sql = @$"select t.dept_name,t.shouldCharge,t1.actualCharge from(
	                                SELECT
		                                sum(ISNULL( c.payable_amt, 0 )) AS shouldCharge,
		                                a.dept_name 
	                                FROM
		                                cost_record c,area a 
	                                WHERE
		                                c.dept_id = a.dept_id
		                                and c.business_type IN ( '1', '3' ) 
		                                AND c.tenant_id = '73Ziryu2oq9Wg2WQkC11Q6H6BAAjQb9b' 
		                                AND c.cust_type = '1'
		                                AND c.cost_produce_date >= '{start}' -- 开始时间	
		                                AND c.cost_produce_date <= '{end}' -- 结束时间

	                                group by 
		                                a.dept_name
                                )t left join(
	                                -- 回收查询
	                                SELECT
		                                sum(ISNULL( c.payable_amt, 0 )) AS actualCharge,
		                                a.dept_name 
	                                FROM
		                                cost_record c,area a  
	                                WHERE
		                                c.dept_id = a.dept_id
		                                and c.business_type IN ( '1', '3' ) 
		                                AND c.state IN ( '12', '21', '22' ) 
		                                AND c.tenant_id = '73Ziryu2oq9Wg2WQkC11Q6H6BAAjQb9b' 
		                                -- AND c.org_id LIKE '%'
		                                AND c.cust_type='1'
		                                AND c.pay_time >= '{start}' -- 开始时间	
		                                AND c.pay_time <= '{end}' -- 结束时间
		                                AND c.cost_produce_date >= '{start}' -- 开始时间	
		                                AND c.cost_produce_date <= '{end}' -- 结束时间
		                                AND c.begin_pay_date >= '{start}' -- 开始时间	
		                                AND c.begin_pay_date <= '{end}' -- 结束时间
	                                group by 
		                                a.dept_name
                                )t1 on t.dept_name = t1.dept_name where 1=1
	
	                                ";
                // The department filter is appended after "where 1=1" and acts on t.dept_name, so
                // it narrows the joined result rather than either subquery.
                if (!string.IsNullOrEmpty(departName)) sql += " and t.dept_name in (" + string.Join(",", departName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";


                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = msg;
                    return result;
                }
                foreach (DataRow row in dt.Rows)
                {
                    JObject jo = new JObject();
                    jo["deptName"] = row["dept_name"].ToString();
                    jo["shouldCharge"] = row["shouldCharge"].ToString();
                    // When the left join found no payments, actualCharge is DBNull and ToString()
                    // yields an empty string, not "0".
                    jo["actualCharge"] = row["actualCharge"].ToString();
                    result.data.Add(jo);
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
        /// 月度大户系数
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object GetJmLargeGasData(string year, string month, string type)
        {
            // Gives a per-community coefficient for customer type 2: billed gas divided by the
            // days in the billing period and by the number of meters due to be read.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string msg = "";
            bool isFilter = false;
            if (string.IsNullOrEmpty(year)) year = DateTime.Now.Year.ToString();
            // Empty year or month falls back to the current date. PadLeft turns "3" into "03", so
            // year+month is six characters, matching left(read_period,6).
            if (string.IsNullOrEmpty(month)) month = DateTime.Now.Month.ToString();
            month = month.PadLeft(2, '0');
            //判断是计算全部还是仅显示超过1.2的大户
            if (!string.IsNullOrEmpty(type) && type == "filter") isFilter = true;
            //月用气总量∕月份天数∕大户总用户数
            try
            {
                // For the four listed dept_ids the divisor is 60 instead of 30. For example, ql
                // 900 with real_num 10 gives 900/30/10 = 3 normally and 900/60/10 = 1.5 for those
                // ids. Rows join jmxqmx on department, street and community, and rows whose area
                // is null are dropped.
                string sql = $@"-- 总系数
                                SELECT
	                                t.dept_id,
                                    t1.street,
	                                stores_name,
	                                t.community,
	                                sum(real_num) as  yc, -- 应抄
	                                sum(billing_qty) as ql, --气量
	                                case 
		                                when t.dept_id in ('4430','4289','4410','4411') then sum(billing_qty)/60/sum(real_num)
	                                else sum(billing_qty)/30/sum(real_num)
	                                end as xs	-- 系数算法  总气量/月份天数（市区是两个月抄一次所以是两个月的月份天数）/应抄户数
                                FROM
	                                [dbo].[cbbc] t,jmxqmx t1 
                                where 1=1
	                                and t.dept_id = t1.dept_id
	                                and t.street = t1.street
	                                and t.community = t1.community
	                                and left(read_period,6)='{EscapeSqlValue(year)}{EscapeSqlValue(month)}' -- 具体月份
	                                --and left(read_period,4)='2023' -- 全年
	                                --and dept_id in ('4430','4289','4410','4411') -- 市区的系数
	                                --and dept_id not in ('4430','4289','4410','4411') -- 县区区的系数
	                                -- and community=''
	                                and cust_type='2'
	                                and t1.area is not null
                                GROUP BY
	                                t.dept_id,
	                                stores_name,
	                                t.community,
                                    t1.street
                               ";
                if (isFilter)
                {
                    // The filter wraps the whole query as a subquery so the computed xs alias can
                    // be compared. A community with xs 1.5 is kept and one with 1.1 is dropped.
                    sql = $"select * from({sql}) t where xs >= 1.2";
                }

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = msg;
                    return result;
                }
                foreach (DataRow row in dt.Rows)
                {
                    JObject jo = new JObject();
                    // departName is taken from stores_name, not from dept_id.
                    jo["departName"] = row["stores_name"].ToString();
                    jo["street"] = row["street"].ToString();
                    jo["community"] = row["community"].ToString();
                    jo["yc"] = row["yc"].ToString();
                    jo["ql"] = row["ql"].ToString();
                    jo["xs"] = row["xs"].ToString();
                    result.data.Add(jo);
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
        /// 各单位年度用气情况
        /// </summary>
        /// <returns></returns>
        public static object GetGasUseByYear(string year, string departName)
        {
            // Returns one row per planned month: planned volume, actual volume scaled down by
            // 10000, and the percentage reached.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string msg = "";
            string where = "";
            string where2 = "";
            if (string.IsNullOrEmpty(year)) year = DateTime.Now.Year.ToString();
            // A list of exactly ten names adds no filter, the same as an empty value. Otherwise
            // "A,B" is escaped as one string and becomes ('A','B'). The plan query filters on f.mc
            // and the actual query on dept_name.
            if (!string.IsNullOrEmpty(departName) && departName.Split(',').Length != 10)
            {
                where = " and f.mc in ('" + EscapeSqlValue(departName).Replace(",", "','") + "')";
                where2 = " and dept_name in ('" + EscapeSqlValue(departName).Replace(",", "','") + "')";
            }
            try
            {
                // Plan volume is khlxdl_id 1 (excluding khlx_id 9101 and 5101) plus khlxdl_id 2,
                // summed per month through the UNION ALL. Actual volume is left-joined by month,
                // so a month with a plan but no actual use shows sjql 0. Months missing from the
                // plan are not listed at all.
                string sql = @$"select
	                                t2.jh_yue,
	                                t2.jhdyql,
	                                isnull( t3.sjql, 0 ) / 10000 sjql
	                            from(
                                    select 
                                        t.jh_yue as jh_yue,
                                        sum(jhdyql) as jhdyql
                                    from(	
                                        SELECT
	                                        y.jh_yue as jh_yue,-- 月
	                                        SUM ( y.jhdyql ) AS jhdyql 
                                        FROM [dbo].[jihua_y] y
	                                    LEFT JOIN fgs f ON f.fgs_id= y.fgs_id 
                                        WHERE
	                                        1 = 1 
	                                        AND y.jh_nian = '{EscapeSqlValue(year)}' 
	                                        and y.khlxdl_id='1'
	                                        and y.khlx_id NOT IN (9101, 5101) 
	                                        {where}
	                                        AND y.khlxdl_id IS NOT NULL 
	                                        AND y.fgs_id IS NOT NULL 
                                        GROUP BY y.jh_yue
                                        UNION ALL
                                        SELECT
	                                        y.jh_yue as jh_yue,-- 月
	                                        SUM ( y.jhdyql ) AS jhdyql 
                                        FROM
	                                        [dbo].[jihua_y] y
	                                        LEFT JOIN fgs f ON f.fgs_id= y.fgs_id 
                                        WHERE
	                                        1 = 1 
	                                        AND y.jh_nian = '{EscapeSqlValue(year)}' 
	                                        and y.khlxdl_id='2'
	                                        {where}
	                                        AND y.khlxdl_id IS NOT NULL 
	                                        AND y.fgs_id IS NOT NULL 
                                        GROUP BY y.jh_yue
	                                )t
		                            GROUP BY t.jh_yue
		                        ) t2		
                                LEFT JOIN ( 
                                    SELECT yue, 
                                    SUM ( ql ) AS sjql 
                                    FROM [dbo].[chanzhi] 
                                    WHERE 
                                    1=1
                                    AND nian = '{EscapeSqlValue(year)}' 
                                    AND KHLX_ID <> '103' 
                                    {where2}
                                    GROUP BY yue 
                                ) t3 ON t3.yue= t2.jh_yue
	                            ORDER BY t2.jh_yue
                               ";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = msg;
                    return result;
                }
                foreach (DataRow row in dt.Rows)
                {
                    JObject jo = new JObject();
                    // The month number is zero-padded, so 3 becomes "yyyy-03" using the requested
                    // year.
                    jo["name"] = year.ToString() +"-"+ row["jh_yue"].ToString().PadLeft(2, '0');
                    jo["jhql"] = Math.Round(Convert.ToDouble(row["jhdyql"]), 2, MidpointRounding.AwayFromZero);
                    jo["sjql"] = Math.Round(Convert.ToDouble(row["sjql"]), 2, MidpointRounding.AwayFromZero);
                    // The rate divides the unrounded sjql by the rounded plan. For example, sjql
                    // 45 and jhql 60 give 45*100/60 = "75%". A zero plan gives "0%", which avoids
                    // dividing by zero.
                    jo["rate"] = (jo["jhql"].ToString() == "0" || string.IsNullOrEmpty(jo["jhql"].ToString()) ? "0%" : (Math.Round((Convert.ToDouble(row["sjql"]) * 100) / Convert.ToDouble(jo["jhql"].ToString()), 2, MidpointRounding.AwayFromZero)).ToString()+"%");
                    result.data.Add(jo);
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
        /// 案件按类型分类
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="flowName"></param>
        /// <param name="departName"></param>
        /// <returns></returns>
        public static object GetCaseManageNum(string startDate, string endDate,string flowName,string departName)
        {
            // Counts three case sources over a date range: CIS work orders, inspection cases (the
            // overview total minus the flow-specific count), and the flowName count.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string msg = "";
            if (string.IsNullOrEmpty(startDate) || string.IsNullOrEmpty(endDate))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "参数不能为空";
                return result;
            }
            try
            {
                // CIS orders are tied to a department when ownership starts with the area's
                // dept_out_code. The range is start-inclusive and end-exclusive on the raw dates.
                string sql = @$"SELECT COUNT (c.id) FROM [cisgd] c left join area a on c.ownership like a.dept_out_code+'%'
                WHERE 1 = 1 AND c.create_time >= '{EscapeSqlValue(startDate)}' AND c.create_time < '{EscapeSqlValue(endDate)}' ";
                if (!string.IsNullOrEmpty(departName)) sql += " and a.dept_name in (" + string.Join(",", departName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";
                //cis工单量 dbo.cisgd根据受理时间查询
                var countA = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), out msg));
                // For the case overview the range is widened to run from the start of the start
                // day through 23:59:59 of the end day. The end day is included here, unlike in the
                // CIS count above.
                string startTimeStr = startDate + " 00:00:00";
                string endTimeStr = endDate + " 23:59:59";
                if (!string.IsNullOrEmpty(departName))
                {
                    var name = departName.Split(',');
                    // If any of the four named sales units is selected, "市区" is appended to the
                    // list passed to the overview query.
                    if (name.Contains("卫东营销") || name.Contains("新城营销") || name.Contains("新华营销")  || name.Contains("湛南营销"))
                    {
                        departName += ",市区";
                    }
                }


                // The two overview queries differ only in flowName. sqlA counts all matching cases
                // and sqlB counts only that flow.
                var sqlA = EventMethod.GetCaseOverviewBoxSqlV2("业务系统", "", "", "", departName, "", "", startTimeStr, endTimeStr, "", "", "", "", "", "");
                var countB = DataBaseHelper.GetRecordCount(sqlA, out msg);
                var sqlB = EventMethod.GetCaseOverviewBoxSqlV2("业务系统", "", "", "", departName, "", "", startTimeStr, endTimeStr, flowName, "", "", "", "", "");
                var countC = DataBaseHelper.GetRecordCount(sqlB, out msg);

                // For example, countB 50 and countC 12 give countD 38. When countB is 0 or less,
                // countD is 0 instead of going negative.
                int countD = countB > 0 ? countB - countC : 0;
                // msg holds whatever the last query left in it, which is the sqlB count.
                if (!string.IsNullOrEmpty(msg))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = msg;
                    return result;
                }
                // name1 and val2 are parallel arrays: CIS gets countA, 巡检系统 gets countD, and
                // 第三方施工管理 gets countC, in that fixed order.
                var name1 = new string[] { "CIS", "巡检系统", "第三方施工管理" };
                var val2 = new int[] { countA, countD, countC };
                for (int i = 0; i < 3; i++)
                {
                    JObject jo = new JObject();
                    jo["name"] = name1[i];
                    jo["value"] = val2[i];
                    result.data.Add(jo);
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
        /// 燃气表检测数量
        /// </summary>
        /// <param name="type"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static object GetGasmeterData(string type, string station)
        {
            // Counts meters by how long ago they were last inspected, split into three age bands
            // whose bounds depend on type.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string msg = "";
            var now = DateTime.Now;
            // Converting the formatted date back with Convert.ToDateTime drops the time of day, so
            // every bound below falls at midnight.
            var nowStr = now.ToString("yyyy-MM-dd");
            //一年之内
            var oneYear = Convert.ToDateTime(nowStr).AddYears(-1).ToString("yyyy-MM-dd");

            var z3Year = Convert.ToDateTime(nowStr).AddYears(-3).ToString("yyyy-MM-dd");
            var ofYear = Convert.ToDateTime(nowStr).AddYears(-7).ToString("yyyy-MM-dd");
            var tenYear = Convert.ToDateTime(nowStr).AddYears(-10).ToString("yyyy-MM-dd");//工商业 - 十年前日期

            string year = "";
            string year2 = "";
            string year3 = "";
            string[] name1;
            try
            {
                //居民
                if (type == "1")
                {
                    // The resident bands are [today-1y, today], [today-3y, today-1y) and
                    // everything older than today-3y, with no lower limit.
                    year = $@"SELECT count(*) val FROM [dbo].[bjmx] where last_docimasy_date <= '{nowStr}' and last_docimasy_date >= '{oneYear}' and cust_type = '1' ";
                    year2 = $@"SELECT count(*) val FROM [dbo].[bjmx] where last_docimasy_date < '{oneYear}' and last_docimasy_date >= '{z3Year}'and cust_type = '1' ";
                    year3 = $@"SELECT count(*) val FROM [dbo].[bjmx] where last_docimasy_date < '{z3Year}' and cust_type = '1' ";
                    name1 = new string[] { "[0,1]", "[2,3]", "[3,∞)" };
                }
                else//商店
                {
                    // The other bands are [today-3y, today], [today-7y, today-3y) and [today-10y,
                    // today-7y). Meters older than ten years are not counted.
                    year = $@"SELECT count(*) val FROM [dbo].[bjmx] where last_docimasy_date <= '{nowStr}' and last_docimasy_date >= '{z3Year}' and cust_type = '2' ";

                    year2 = $@"SELECT count(*) val FROM [dbo].[bjmx] where last_docimasy_date < '{z3Year}' and last_docimasy_date >= '{ofYear}'and cust_type = '2' ";
                    year3 = $@"SELECT count(*) val FROM [dbo].[bjmx] where last_docimasy_date < '{ofYear}' and last_docimasy_date >= '{tenYear}' and cust_type = '2' ";
                    name1 = new string[] { "[0,3]", "[4,7]", "(7,10]" };
                }
                string[] arr = new string[] { year, year2, year3 };
                int val = 0;
                for (int i = 0; i < 3; i++)
                {
                    string sql = arr[i];
                    string post = " GROUP BY cust_type";
                    List<string> wheresArr = new List<string>();
                    // Each comma-separated station name becomes an escaped dept_name equality
                    // joined with "or". A null station fails at Split and ends in the -1002 catch,
                    // even for "全区".
                    for (int j = 0; j < station.Split(',').Length; j++)
                    {
                        wheresArr.Add("dept_name = '" + EscapeSqlValue(station.Split(',')[j]) + "'");
                    }
                    
                    string post2 = " and (" + string.Join(" or ", wheresArr.ToArray()) + ") GROUP BY cust_type , dept_name";
                    //市区包括
                    string post3 = "and (dept_name = '卫东营销' or dept_name = '新华营销' or dept_name = '新城营销' or dept_name = '湛南营销') GROUP BY cust_type, dept_name";
                    // "全区" groups by cust_type only, and since one cust_type is filtered, that
                    // leaves a single row. "市区" and any other list group per department and are
                    // wrapped in sum(val), which totals the chosen departments.
                    if (station == "全区") sql += post;
                    else if (station == "市区")
                    {
                        sql += post3;
                        sql = "select sum(val) from (" + sql + ") t ";
                    }
                    else
                    {
                        sql += post2;
                        sql = "select sum(val) from (" + sql + ") t ";
                    }
                    // The loop runs the three band queries in order. A database message on any of
                    // them stops the loop and returns -1001, discarding bands already added.
                    val = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), out msg));
                    if (!string.IsNullOrEmpty(msg))
                    {
                        result.success = false;
                        result.statusCode = "-1001";
                        result.errMsg = msg;
                        return result;
                    }
                    JObject jo = new JObject();
                    // The band label at index i matches the query at index i in arr.
                    jo["name"] = name1[i];
                    jo["value"] = val;
                    result.data.Add(jo);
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
        /// 用气情况填报统计表
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="departName"></param>
        /// <returns></returns>
        public static object GetGasUseReportData(string year, string month, string departName)
        {
            // Sums ql per department and customer-type description for a single month, again
            // excluding KHLX_ID 103.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string msg = "";
            if (string.IsNullOrEmpty(year)) year = DateTime.Now.Year.ToString();
            // Unlike GetJmLargeGasData, month is not padded here, so "3" is compared as '3'
            // against yue.
            if (string.IsNullOrEmpty(month)) month = DateTime.Now.Month.ToString();
            string where = "";
            // An empty departName returns every department. Otherwise each comma-separated name is
            // escaped and quoted into an IN list.
            if (!string.IsNullOrEmpty(departName))
            {
                //匹配所有 穿的的部门
                where = " and dept_name in (" + string.Join(",", departName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";
            }
            try
            {
                string sql = @$"SELECT
                                  dept_name,
	                                KHLXDL_DES,
	                                SUM ( ql ) AS ql 
                                FROM
	                                [dbo].[chanzhi] 
                                WHERE
	                                1 = 1 
	                                AND nian = '{EscapeSqlValue(year)}' 
	                                AND yue  = '{EscapeSqlValue(month)}' 
	                                AND KHLX_ID <> '103' 
                                    {where}
                                GROUP BY
	                                nian,
	                                yue,
	                                dept_name,
	                                KHLXDL_DES
                                ORDER BY
	                                nian,
	                                yue,
	                                dept_name,
	                                KHLXDL_DES
                               ";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = msg;
                    return result;
                }
                foreach (DataRow row in dt.Rows)
                {
                    JObject jo = new JObject();
                    jo["name"] = row["dept_name"].ToString();
                    jo["khlx"] = row["KHLXDL_DES"].ToString();
                    // ql is rounded to two decimals with midpoints away from zero. A DBNull sum
                    // would throw and end in the -1002 catch.
                    jo["ql"] = Math.Round(Convert.ToDouble(row["ql"]), 2, MidpointRounding.AwayFromZero); 
                    result.data.Add(jo);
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
        /// SQL 字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal: a'b
            // becomes a''b. A null comes back as null, which interpolates as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
