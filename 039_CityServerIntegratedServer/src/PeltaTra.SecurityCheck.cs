/*
 * Produces gas-business reports (annual safety-inspection coverage, meter breakdowns, read and
 * inspection household counts, monthly gas volume, monthly read status and monthly payable
 * amounts) as lists of JSON rows. Every public method follows the same path: it turns the optional
 * arguments into SQL filter fragments, runs the assembled statement through
 * DataBaseHelper.ExecuteDataTable on the "gas" connection string, treats a non-empty out message
 * as failure, and copies each DataRow into a JObject appended to a ProductResults<JObject>.
 * Results carry statusCode "0000" on success, or "-1001"/"-1002" with errMsg on failure. String
 * arguments pass through EscapeSqlLiteral before concatenation, and a comma-separated departName
 * becomes a SQL IN list. The methods share no state and can be called in any order.
 */
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// 项目相关接口
    /// </summary>
    public static partial class PeltaTra
    {

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles every single quote so the value stays inside one quoted SQL Server literal,
            // e.g. O'Neil becomes O''Neil. Null returns null, but every caller first checks the
            // argument with IsNullOrEmpty, so in practice it only ever receives non-empty strings.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取某年的安检数
        /// </summary>
        /// <returns></returns>
        public static object GetSecurityCheckByYear(string checkYear)
        {
        
            // Rows are appended to result.data in the loop below; every exit path sets success and
            // statusCode on this same object before returning it.
            ProductResults<JObject> result = new ProductResults<JObject> { };
            //返回数据List集合
            try
            {
                // Falls back to the current year when checkYear is empty, but that case returns at
                // the next check before the table name is used. The table name therefore always
                // comes from the supplied year.
                string yearStr = string.IsNullOrEmpty(checkYear) ? DateTime.Now.Year.ToString() : checkYear;
                // Inspection records are stored in one table per year, named "ajjlx_" plus the
                // year text. A year with no such table makes the query fail, and that failure is
                // reported through _message or the catch block.
                string securityTableName = "ajjlx_" + yearStr;
                if (string.IsNullOrEmpty(checkYear))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = "参数不能为空！";
                    return result;
                }
                int parsedYear;
                // This check only confirms that the text parses as an Int32. parsedYear is never
                // read afterwards; the raw checkYear string is what goes into both the table name
                // and the literals.
                if (!int.TryParse(checkYear, out parsedYear))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = "参数格式不正确！";
                    return result;
                }
                //查询当前应执行的安检数
                string sql = @"select isnull(t.shouldExec,0) shouldExec,t.[year],t.[dept_name],isnull(t1.actualExec,0)actualExec from(
	                                select isnull(count(0),0) shouldExec,'" + checkYear+@"' [year],[dept_name] from [bjmx] 
	                                where fired_date < '" + checkYear + @"-01-01'
	                                and cust_type = 2
	                                and addr_status = '1002'
	                                group by [dept_name]
                                ) t left join (
	                                select isnull(count(0),0) actualExec,'" + checkYear + @"' [year],stores_name
	                                from " + securityTableName+ @" t
	                                where CONVERT(varchar(4),[exec_time],120) = '" + checkYear + @"'
	                                group by CONVERT(varchar(4),[exec_time],120),[stores_name]
                                ) t1 on t.year = t1.year and t.[dept_name] = t1.[stores_name]";
                string _message;
                // Expected count: for each dept_name, the bjmx rows with fired_date before January
                // 1 of the year, cust_type 2 and addr_status '1002'. Actual count: rows in that
                // year's table whose exec_time starts with the year, grouped by stores_name. The
                // left join matches dept_name to stores_name. A department with no inspections
                // gets actualExec 0 through isnull, and store names with no matching department
                // are dropped.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out _message);
                // In this method a database message is reported as "-1002", while the other
                // methods use "-1001" for the same case.
                if (!string.IsNullOrEmpty(_message))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = _message;
                    return result;
                }
                //将数据返回集合
                foreach (DataRow dr in dt.Rows)
                {
                    JObject row = new JObject();
                    row["dept_name"] = dr["dept_name"].ToString();
                    row["shouldExec"] = dr["shouldExec"].ToString();
                    row["actualExec"] = dr["actualExec"].ToString();
                    // The rate is actual×100/expected, rounded to two places away from zero, with
                    // a "%" suffix. For example, 37 of 120 gives 30.8333… and becomes "30.83%",
                    // and 1 of 8 gives "12.5%" because ToString drops trailing zeros. An expected
                    // count of zero yields "0" with no percent sign, which avoids division by
                    // zero. Actual counts above expected give values over 100%.
                    row["rate"] = Convert.ToInt32(dr["shouldExec"]) == 0 ? "0" : Math.Round(Convert.ToDouble(dr["actualExec"]) * 100 / Convert.ToDouble(dr["shouldExec"]), 2, MidpointRounding.AwayFromZero).ToString() + "%";
                    result.data.Add(row);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including a failed Convert on a row, lands here. Rows already
                // added to result.data stay in the returned object even though success is false.
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            // Reached only when no early return fired, so an empty table still counts as success
            // with an empty data list.
            result.success = true;
            result.statusCode = "0000";
            return result;
        }

        /// <summary>
        /// 获取使用客户的用户表表、表型、安装部位
        /// </summary>
        /// <param name="departName"></param>
        /// <param name="community"></param>
        /// <param name="cust_type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static object GetUserData(string departName, string community,string cust_type,string name)
        {

            ProductResults<JObject> result = new ProductResults<JObject> { };
            //返回数据List集合
           
            try
            {
                // There are two filter strings. where_dzmx holds cust_type and staff_name and is
                // appended to all three subqueries, so both dzmx and bjmx must have those columns.
                // where_bjmx holds department and community and applies only to the aliased bjmx
                // count subquery t1.
                string where_bjmx = "";
                string where_dzmx = "";
                if (!string.IsNullOrEmpty(cust_type))
                {
                    where_dzmx += " and cust_type = '" + EscapeSqlLiteral(cust_type) + "'";
                }
                if (!string.IsNullOrEmpty(departName))
                {
                    // Escaping runs before the comma replacement, so the quotes added for the IN
                    // list are not doubled. For example, "A,B" becomes " and t1.dept_name in
                    // ('A','B')". Reversing the two steps would double those quotes and turn the
                    // list into a single literal.
                    where_bjmx += " and t1.dept_name in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                }
                if (!string.IsNullOrEmpty(community))
                {
                    where_bjmx += " and t1.community = '" + EscapeSqlLiteral(community) + "'";
                }
                if (!string.IsNullOrEmpty(name))
                {
                    where_dzmx += " and staff_name = '" + EscapeSqlLiteral(name) + "'";
                }
                // The distinct subtypes from dzmx are paired with every distinct meter_type from
                // bjmx (a join on 1=1), so every combination appears. The counted bjmx rows are
                // then left-joined onto that grid, and isnull gives 0 where nothing matched. The
                // grid is not narrowed by department or community, so a combination absent from a
                // department still appears with count 0. A combination spread over several install
                // positions produces one row per position.
                string sql = @"select t.cust_subtype_name,t1.meter_type,t2.install_position_name,isnull(t2.num,0)num from(
	                                select distinct cust_subtype_name from [dzmx] where 1=1 " + where_dzmx + @"
                                )t left join(
	                                select distinct meter_type from bjmx where 1=1 " + where_dzmx + @"
                                )t1 on 1=1
                                left join (
	                                select t1.cust_subtype_name,t1.meter_type,t1.install_position_name,count(0)num from [bjmx] t1
	                                where 1=1
	                                and t1.addr_status = '1002'
                                    " + where_bjmx + @"
                                    " + where_dzmx+ @"
	                                group by t1.cust_subtype_name,t1.meter_type,t1.install_position_name
                                )t2 on t.cust_subtype_name = t2.cust_subtype_name and t1.meter_type = t2.meter_type
                                order by t.cust_subtype_name,t1.meter_type";
                string _message;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out _message);
                // An empty DataTable is not an error; only a non-empty message stops the method
                // here.
                if (!string.IsNullOrEmpty(_message))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = _message;
                    return result;
                }
                //将数据返回集合
                foreach (DataRow dr in dt.Rows)
                {
                    JObject row = new JObject();
                    // A combination with no counted rows has a DBNull install_position_name, which
                    // ToString turns into an empty string.
                    row["cust_subtype_name"] = dr["cust_subtype_name"].ToString();
                    row["meter_type"] = dr["meter_type"].ToString();
                    row["install_position_name"] = dr["install_position_name"].ToString();
                    // The JSON key is "count", although the SQL column is num.
                    row["count"] = dr["num"].ToString();
                    result.data.Add(row);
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
        /// 按小区或人员名查询抄表和安检数
        /// </summary>
        /// <param name="departName">分公司</param>
        /// <param name="community">小区名</param>
        /// <param name="checkStartDate">开始时间</param>
        /// <param name="checkEndDate">结束时间</param>
        /// <param name="type">查询类型安检或抄表-标识</param>
        /// <param name="cust_type">用户类型-标识</param>
        /// <returns></returns>
        public static object GetReadAndSecurityCheckData(string departName, string community, string checkStartDate, string checkEndDate, string cust_type,string type)
        {
            ProductResults<JObject> result = new ProductResults<JObject> { };
            //返回数据List集合
            try
            {
                // Only the year of each date is used to choose which yearly inspection tables to
                // scan. An empty date means the current year. An unparseable date makes
                // DateTime.Parse throw, and the catch block returns "-1002".
                int startDateYear = string.IsNullOrEmpty(checkStartDate)? DateTime.Now.Year:DBTool.ToInt(DateTime.Parse(checkStartDate).ToString("yyyy"));
                int endDateYear = string.IsNullOrEmpty(checkEndDate) ? DateTime.Now.Year : DBTool.ToInt(DateTime.Parse(checkEndDate).ToString("yyyy"));

                List<string> sqlUnionList = new List<string>();
                // Builds one "select * from ajjlx_N" per year from the start year to the end year
                // inclusive. A range spanning three years yields three selects joined with union
                // all, which requires the yearly tables to share one column layout. If the start
                // year is after the end year, the list stays empty and the inspection subquery
                // text is empty.
                for (int i = startDateYear; i <= endDateYear; i++)
                {
                    string unionSqlStr = string.Format(@"select * from ajjlx_{0}", i);
                    sqlUnionList.Add(unionSqlStr);
                }

                string _aqSql= string.Join(" union all ", sqlUnionList);
                string where_aq = "";
                string where_cb = "";
                // Each filter is written twice because the inspection query uses alias a, the read
                // query uses alias c, and both join dzmx as d. Start dates are inclusive and end
                // dates exclusive in both queries.
                if (!string.IsNullOrEmpty(cust_type))
                {
                    where_aq += " and cust_type = '" + EscapeSqlLiteral(cust_type) + "'";
                    where_cb += " and c.cust_type = '" + EscapeSqlLiteral(cust_type) + "'";
                }
                if (!string.IsNullOrEmpty(departName))
                {
                    where_aq += " and d.dept_name in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                    where_cb += " and d.dept_name in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                }
                if (!string.IsNullOrEmpty(community))
                {
                    where_aq += " and d.community = '" + EscapeSqlLiteral(community) + "'";
                    where_cb += " and d.community = '" + EscapeSqlLiteral(community) + "'";
                }
                if (!string.IsNullOrEmpty(checkStartDate))
                {
                    where_aq += " and a.exec_time >= '" + EscapeSqlLiteral(checkStartDate) + "'";
                    where_cb += " and c.real_read_date >= '" + EscapeSqlLiteral(checkStartDate) + "'";
                }
                if (!string.IsNullOrEmpty(checkEndDate))
                {
                    where_aq += " and a.exec_time < '" + EscapeSqlLiteral(checkEndDate) + "' ";
                    where_cb += " and c.real_read_date < '" + EscapeSqlLiteral(checkEndDate) + "'";
                }
                
                string sql_str = "";
                string _sql_aq = "";
                string _sql_cb = "";
                // Only cust_type "1" takes this branch. Inspections are grouped by a.ajname and
                // a.user_name, and reads by staff_name and cust_name, with the name column exposed
                // as community. Any other cust_type, including empty, takes the else branch.
                if ("1".Equals(cust_type))
                {
                    //非居民按小区统计
                    _sql_aq = @"  SELECT
                                    '安检' type,
	                                a.ajname name,
                                    a.user_name community,
	                                count(distinct  a.user_no) as hs
                                FROM
                                    ("+_aqSql+@") a
                                    LEFT JOIN[dbo].[dzmx] d ON d.user_no = a.user_no
                                WHERE 1 = 1
                                    "+ where_aq+ @"
                                GROUP BY
                                    a.ajname,a.user_name";
                    _sql_cb = @" SELECT
                                    '抄表' type,
	                                c.staff_name name,
                                    c.cust_name community,
	                                count( distinct  c.user_no) as hs
                                FROM	
	                                [dbo].[cbmx] c
                                left join [dbo].[dzmx] d on d.user_no=c.user_no
                                WHERE 1 = 1 
	                                " + where_cb + @"
                                GROUP BY
	                                c.staff_name,c.cust_name";
                }
                else
                {
                    //居民按人员名统计 
                    if (string.IsNullOrEmpty(checkStartDate) && string.IsNullOrEmpty(checkEndDate))
                    {
                        //日期为空时，按应执行数统计
                        string twhere = "";
                        // With both dates empty, only a read query is built, counting dzmx users
                        // per department, community and staff with cust_type fixed to '2' whatever
                        // argument was passed. _sql_aq stays empty, so the ORDER BY in this query
                        // is never placed before a union all.
                        if (!string.IsNullOrEmpty(departName))
                        {
                            twhere += " and dept_name in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                        }
                        if (!string.IsNullOrEmpty(community))
                        {
                            twhere += " and community = '" + EscapeSqlLiteral(community) + "'";
                        }
                        // The extra 分公司 column is returned by SQL but not copied into the JSON
                        // rows.
                        _sql_cb= @" SELECT
                                '抄表' type,
                                dept_name as 分公司,
                                community as community,
                                  staff_name as name,
                                COUNT(user_no) as hs
                                FROM
                                [dbo].[dzmx]
                                WHERE
                                1 = 1
                                and cust_type = '2'
                                "+ twhere + @"
                                GROUP BY
                                dept_name,
                                community,
                                staff_name
                                 order by
                                dept_name,
                                community,
                                staff_name";

                    }
                    else
                    {
                        // With at least one date given for non-"1" customer types, both queries
                        // group by the dzmx community instead of the customer name, counting
                        // distinct user_no per person and community.
                        _sql_aq = @"  SELECT
                                    '安检' type,
	                                a.ajname name,
                                    d.community,
	                                count(distinct  a.user_no) as hs
                                FROM
                                    (" + _aqSql + @") a
                                    LEFT JOIN[dbo].[dzmx] d ON d.user_no = a.user_no
                                WHERE 1 = 1
                                    " + where_aq + @"
                                GROUP BY
                                     a.ajname,d.community";
                        _sql_cb = @" SELECT
                                    '抄表' type,
	                                c.staff_name name,
                                    d.community,
	                                count( distinct  c.user_no) as hs
                                FROM	
	                                [dbo].[cbmx] c
                                left join [dbo].[dzmx] d on d.user_no=c.user_no
                                WHERE 1 = 1 
	                                " + where_cb + @"
                                GROUP BY
	                                c.staff_name,d.community";
                    }
                }
                // An empty type returns read rows followed by inspection rows, or read rows alone
                // when no inspection query was built. "安检" selects only the inspection query, and
                // any other non-empty value selects only the read query.
                if (string.IsNullOrEmpty(type))
                {
                    sql_str = string.IsNullOrEmpty(_sql_aq) ? _sql_cb : _sql_cb + " union all " + _sql_aq;
                }
                else
                {
                    sql_str= type == "安检" ? _sql_aq : _sql_cb;
                }
                // This happens when type is "安检" in the branch that builds no inspection query.
                // The method then reports success with no rows and never touches the database.
                if (string.IsNullOrEmpty(sql_str))
                {
                    result.success = true;
                    result.statusCode = "0000";
                    return result;
                }

                string _message;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql_str, ConnectionStringManager.GetConnString("gas"), out _message);
                if (!string.IsNullOrEmpty(_message))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = _message;
                    return result;
                }
                //将数据返回集合
                foreach (DataRow dr in dt.Rows)
                {
                    JObject row = new JObject();
                    // Every query variant exposes type, community, name and hs, so the same four
                    // columns can be read whichever SQL ran.
                    row["type"] = dr["type"].ToString();
                    row["community"] = dr["community"].ToString();
                    row["name"] = dr["name"].ToString();
                    row["hs"] = dr["hs"].ToString();
                    result.data.Add(row);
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
        /// 按月查询抄表户数统计（所有数据）
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="departName">分公司</param>
        /// <returns></returns>
        public static object GetCBHS(string startDate, string endDate, string departName) {
            ProductResults<JObject> result = new ProductResults<JObject> { };
            //返回数据List集合
            try
            { 
                string where_cb = "";
                if (!string.IsNullOrEmpty(departName))
                {
                    // The same comma-split IN list used elsewhere, applied to the department from
                    // dzmx.
                    where_cb += " and d.dept_name in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                } 
                // The date range applies only when both dates are present; a single date is
                // ignored. Each date gets a time appended, "00:00:00" for the start and "23:59:59"
                // for the end, so day strings cover the whole end day with both bounds inclusive.
                if (!string.IsNullOrEmpty(startDate)&& !string.IsNullOrEmpty(endDate))
                {
                    where_cb += " and c.real_read_date >= '" + EscapeSqlLiteral(startDate) + " 00:00:00' and c.real_read_date <= '"+ EscapeSqlLiteral(endDate) + " 23:59:59'";
                }

                // Counts distinct read users with cust_type 2 per community, department and
                // street. Read rows with no matching dzmx record group under null keys, which
                // become empty strings in the JSON.
                string sql_cb = @" SELECT
                                    d.community,
									d.dept_name,
									d.street,
	                                count( distinct  c.user_no) as hs
                                FROM	
	                                [dbo].[cbmx] c
                                left join [dbo].[dzmx] d on d.user_no=c.user_no
                                WHERE 1 = 1 and c.cust_type=2
	                               " + where_cb + @"
                                GROUP BY d.community,d.dept_name,d.street"; 

                string _message;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql_cb, ConnectionStringManager.GetConnString("gas"), out _message);
                if (!string.IsNullOrEmpty(_message))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = _message;
                    return result;
                }
                //将数据返回集合
                foreach (DataRow dr in dt.Rows)
                {
                    JObject row = new JObject();
                    // Copies the three grouping columns and the distinct-user count unchanged as
                    // strings.
                    row["community"] = dr["community"].ToString();
                    row["dept_name"] = dr["dept_name"].ToString();
                    row["street"] = dr["street"].ToString();
                    row["hs"] = dr["hs"].ToString();
                    result.data.Add(row);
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
        /// 获取各分公司小区月气量统计
        /// </summary>  
        /// <param name="departName">分公司</param>
        /// <param name="community">小区</param>
        /// <returns></returns>
        public static object GetGasUseData(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name)
        {

            ProductResults<JObject> result = new ProductResults<JObject> { };
            //返回数据List集合

            try
            {
                // These filters apply only to the pre-aggregated GasUseData table used when name
                // is empty. The start date is inclusive and the end date exclusive.
                string where = "";
                if (!string.IsNullOrEmpty(departName))
                {
                    where += " and dept_name in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                }
                if (!string.IsNullOrEmpty(community))
                {
                    where += " and community = '" + EscapeSqlLiteral(community) + "'";
                }
                if (!string.IsNullOrEmpty(checkStartDate))
                {
                    where += " and rq >= '" + EscapeSqlLiteral(checkStartDate) + "'";
                }
                if (!string.IsNullOrEmpty(checkEndDate))
                {
                    where += " and rq < '" + EscapeSqlLiteral(checkEndDate) + "' ";
                }
                // Sums ql per bj label and per month. Style 120 cut to varchar(7) gives a
                // "yyyy-mm" key, and rows are ordered by that key.
                string sql = @"SELECT
                                    t.bj,
	                                convert(varchar(7),t.rq,120) rq,
	                                SUM(ql) gas
                                FROM [GasUseData] t 
                                where 1=1 " + (string.IsNullOrEmpty(cust_type)? "": " and cust_type = '" + EscapeSqlLiteral(cust_type) + "'") + @"
                                " + where + @"
                                GROUP BY
                                    t.bj,
                                    convert(varchar(7),t.rq,120)
                                ORDER BY
                                    convert(varchar(7),t.rq,120) asc";
                // With a staff name, the query built above is discarded and where is rebuilt by
                // assignment, not appended. The rebuilt filter uses the read table's
                // real_read_date with an inclusive end date, unlike the exclusive end used for
                // GasUseData.
                if (!string.IsNullOrEmpty(name))
                {
                    where = " and c.staff_name = '"+EscapeSqlLiteral(name)+"'";
                    if (!string.IsNullOrEmpty(departName))
                    {
                        where += " and [dept_name] in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                    }
                    if (!string.IsNullOrEmpty(community))
                    {
                        where += " and community = '" + EscapeSqlLiteral(community) + "'";
                    }
                    if (!string.IsNullOrEmpty(checkStartDate))
                    {
                        where += " and c.real_read_date >= '" + EscapeSqlLiteral(checkStartDate) + "'";
                    }
                    if (!string.IsNullOrEmpty(checkEndDate))
                    {
                        where += " and c.real_read_date <= '" + EscapeSqlLiteral(checkEndDate) + "'";
                    }
                    // The two meter-type-17 branches join bjmx and dzmx with their own filters.
                    // They match staff on bjmx.staff_name, filter on CREATE_TIME with an exclusive
                    // end date, and do not use the rebuilt where.
                    string where_wlw = string.IsNullOrEmpty(departName) ? "" : " and d.dept_name in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                    where_wlw += string.IsNullOrEmpty(community) ? "" : " and d.community = '" + EscapeSqlLiteral(community) + "'";
                    // Four sources are stacked with union all, each tagged with its bj label: read
                    // rows for meter_typeid '11' and '12', and two tables filtered to bjmx
                    // meter_typeid '17'. Each source keys its month as the first seven characters
                    // plus "-01" before grouping. The outer query applies cust_type, converts the
                    // month back to seven characters, and sums per label and month.
                    sql = @"SELECT
                                    t.bj,
	                                convert(varchar(7),t.rq,120) rq,
	                                SUM(ql) gas
                                FROM (
                                    SELECT
		                            '普表' as bj,
		                            LEFT (c.real_read_date, 7)+'-01' as rq ,d.dept_name,d.community,
		                            sum(c.billing_qty) as ql, --本次结算量
		                            d.cust_type
	                            FROM	
		                            [dbo].[cbmx] c
	                            left join [dbo].[dzmx] d on d.user_no=c.user_no
	                            WHERE
		                            1 = 1 		                                
		                            and c.meter_typeid = '11'
		                            "+ where + @"
	                            GROUP BY
		                            LEFT (c.real_read_date, 7),
		                            d.dept_name,d.community,d.cust_type

	                            UNION ALL
	                            -- 分公司小区用户卡表抄表统计气量
	                            SELECT
		                            '卡表' AS bj,
		                            LEFT (c.real_read_date, 7)+'-01' AS rq,d.dept_name,d.community,
		                            SUM (c.billing_qty) AS ql, --本次结算量
		                            d.cust_type	
	                            FROM
		                            [dbo].[cbmx] c
		                            LEFT JOIN [dbo].[dzmx] d ON d.user_no= c.user_no 
	                            WHERE
		                            1 = 1 
		                            AND c.meter_typeid = '12'
		                            "+ where + @"
	                            GROUP BY
		                            LEFT (c.real_read_date, 7),
		                            d.dept_name,d.community,d.cust_type 

	                            UNION ALL
	                            -- 分公司小区用户中心计费物联表用气量
	                            SELECT
		                            '物联网中心' AS bj,
		                            LEFT (w.CREATE_TIME, 7)+'-01' AS rq,
		                            d.dept_name,d.community, 
		                            SUM (w.CREDIT_QTY) AS ql, --本次结算量
		                            d.cust_type	
	                            FROM
		                            wlw_zxjf w
		                            LEFT JOIN [dbo].[bjmx] b ON b.meter_no= w.meter_no AND b.dept_out_code= w.ORG_ID
		                            LEFT JOIN [dbo].[dzmx] d ON d.user_no= b.user_no 
	                            WHERE
		                            1 = 1 
		                            AND b.meter_typeid = '17'
                                        and b.staff_name = '"+EscapeSqlLiteral(name)+"'" + where_wlw + @"
		                            " + (string.IsNullOrEmpty(checkStartDate) ? "" : " and CREATE_TIME >= '" + EscapeSqlLiteral(checkStartDate) + "'") + @"
				                        " + (string.IsNullOrEmpty(checkEndDate) ? "" : " and CREATE_TIME < '" + EscapeSqlLiteral(checkEndDate) + "'") + @"
	                            GROUP BY
		                            LEFT (w.CREATE_TIME, 7),
		                            d.dept_name,d.community,d.cust_type 

	                            UNION ALL			
	                            -- 分公司小区用户表端计费物联表用气量
	                            SELECT
		                            '物联网表端' AS bj,
		                            LEFT (w.CREATE_TIME, 7)+'-01' AS rq,
		                            d.dept_name,d.community ,
		                            sum(w.cumulate_qty)  AS ql, --本次结算量
		                            d.cust_type		
	                            FROM
		                            [dbo].[wlw_bdjf] w
		                            LEFT JOIN [dbo].[bjmx] b ON b.meter_no= w.meter_no 
		                            AND b.dept_out_code= w.ORG_ID
		                            LEFT JOIN [dbo].[dzmx] d ON d.user_no= b.user_no 
	                            WHERE
		                            1 = 1 
		                            AND b.meter_typeid = '17' 
		                            " + (string.IsNullOrEmpty(checkStartDate) ? "" : " and CREATE_TIME >= '" + EscapeSqlLiteral(checkStartDate) + "'") + @"
				                        " + (string.IsNullOrEmpty(checkEndDate) ? "" : " and CREATE_TIME < '" + EscapeSqlLiteral(checkEndDate) + "'") + @" 
                                        and b.staff_name = '" + EscapeSqlLiteral(name) + "'" + where_wlw + @"
	                            GROUP BY
		                            LEFT (w.CREATE_TIME, 7),
		                            d.dept_name,d.community,d.cust_type  
                                ) t 
                                where 1=1 " + (string.IsNullOrEmpty(cust_type) ? "" : " and cust_type = '" + EscapeSqlLiteral(cust_type) + "'") + @"
                                GROUP BY
                                    t.bj,
                                    convert(varchar(7),t.rq,120)
                                ORDER BY
                                    convert(varchar(7),t.rq,120) asc";
                }
                // Whichever of the two queries was built last runs here against the same "gas"
                // connection.
                string _message;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out _message);
                if (!string.IsNullOrEmpty(_message))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = _message;
                    return result;
                }
                //将数据返回集合
                foreach (DataRow dr in dt.Rows)
                {
                    JObject row = new JObject();
                    // The SQL month column rq is exposed under the JSON key "date" in "yyyy-mm"
                    // form.
                    row["bj"] = dr["bj"].ToString();
                    row["gas"] = dr["gas"].ToString();
                    row["date"] = dr["rq"].ToString();
                    result.data.Add(row);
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
        /// 获取按月抄表状态数据
        /// </summary>
        /// <param name="departName">分公司</param>
        /// <param name="community">小区</param>
        /// <returns></returns>
        public static object GetReadDataByMonth(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name)
        {

            ProductResults<JObject> result = new ProductResults<JObject> { };
            //返回数据List集合

            try
            {
                // These filters serve the pre-aggregated GasReadData path. Both date bounds on
                // [date] are inclusive.
                string where = "";
                if (!string.IsNullOrEmpty(departName))
                {
                    where += " and [dept_name] in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                }
                if (!string.IsNullOrEmpty(community))
                {
                    where += " and community = '" + EscapeSqlLiteral(community) + "'";
                }
                if (!string.IsNullOrEmpty(checkStartDate))
                {
                    where += " and [date] >= '" + EscapeSqlLiteral(checkStartDate) + "'";
                }
                if (!string.IsNullOrEmpty(checkEndDate))
                {
                    where += " and [date] <= '" + EscapeSqlLiteral(checkEndDate) + "'";
                }
                // Sums household counts and volume per month, zt and state, ordered by zt first so
                // that each category's months stay together.
                string sql = @"SELECT
                                    convert(varchar(7),[date],120) date,
	                                zt,[state],
	                                sum(hs) AS hs,
	                                SUM(ql) AS ql -- 本次计量量
                                FROM
	                                [GasReadData]
                                WHERE
	                                1 = 1  " + (string.IsNullOrEmpty(cust_type) ? "" : " and cust_type = '" + EscapeSqlLiteral(cust_type) + "'") + @"
                                    " + where + @"
                                GROUP BY
                                    convert(varchar(7),[date],120),zt,[state]
                                order by 
                                    zt,convert(varchar(7),[date],120),[state]";
                // With a staff name, where is replaced, not extended, with filters on the read and
                // dzmx tables. The dept_name and community columns carry no alias, and both date
                // bounds are inclusive.
                if (!string.IsNullOrEmpty(name))
                {
                    where = " and c.staff_name = '" + EscapeSqlLiteral(name) + "'";
                    if (!string.IsNullOrEmpty(departName))
                    {
                        where += " and [dept_name] in ('" + EscapeSqlLiteral(departName).Replace(",", "','") + "')";
                    }
                    if (!string.IsNullOrEmpty(community))
                    {
                        where += " and community = '" + EscapeSqlLiteral(community) + "'";
                    }
                    if (!string.IsNullOrEmpty(checkStartDate))
                    {
                        where += " and c.real_read_date >= '" + EscapeSqlLiteral(checkStartDate) + "'";
                    }
                    if (!string.IsNullOrEmpty(checkEndDate))
                    {
                        where += " and c.real_read_date <= '" + EscapeSqlLiteral(checkEndDate) + "'";
                    }
                    // Each read is split by whether this_qty equals '0.00', labelled 0立方户 or 有立方户.
                    // Each side counts distinct users per month, condition, community, department
                    // and cust_type. The outer query then sums those counts per month, label and
                    // state, so one user is counted once per state in a month.
                    sql = @"SELECT
                                    convert(varchar(7),[date],120) date,
	                                zt,[state],
	                                sum(hs) AS hs,
	                                SUM(ql) AS ql -- 本次计量量
                                FROM(
                                    SELECT
	                                    convert(varchar(7),c.real_read_date,120)+'-01' date,
	                                    [this_read_condition] state,
	                                    '0立方户' AS zt,
	                                    COUNT ( DISTINCT c.user_no ) AS hs,d.community,d.dept_name,
	                                    SUM ( c.this_qty ) AS ql, -- 本次计量量
	                                    d.cust_type
                                    FROM
	                                    [cbmx] c
	                                    LEFT JOIN [dbo].[dzmx] d ON d.user_no= c.user_no 
                                    WHERE
	                                    1 = 1 
	                                    AND c.this_qty= '0.00' 
	                                    " + where + @"
                                    GROUP BY
	                                    convert(varchar(7),c.real_read_date,120),d.community,d.dept_name,[this_read_condition],d.cust_type
	                                    -- 分公司小区用户普表抄表明细			
                                    UNION ALL
                                    SELECT
	                                    convert(varchar(7),c.real_read_date,120)+'-01' date,
	                                    [this_read_condition] state,
	                                    '有立方户' AS zt,
	                                    COUNT ( DISTINCT c.user_no ) AS hs,d.community,d.dept_name,
	                                    SUM ( c.this_qty ) AS ql, -- 本次计量量
	                                    d.cust_type
                                    FROM
	                                    [dbo].[cbmx] c
	                                    LEFT JOIN [dbo].[dzmx] d ON d.user_no= c.user_no 
                                    WHERE
	                                    1 = 1 		
	                                    AND c.this_qty<> '0.00' 
	                                    " + where + @"
                                    GROUP BY
	                                    convert(varchar(7),c.real_read_date,120),d.community,d.dept_name,[this_read_condition],d.cust_type
                                )t
                                WHERE
	                                1 = 1  " + (string.IsNullOrEmpty(cust_type) ? "" : " and cust_type = '" + EscapeSqlLiteral(cust_type) + "'") + @"
                                GROUP BY
                                    convert(varchar(7),[date],120),zt,[state]
                                order by 
                                    zt,convert(varchar(7),[date],120),[state]
                            ";
                }
                string _message;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out _message);
                if (!string.IsNullOrEmpty(_message))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = _message;
                    return result;
                }
                //将数据返回集合
                foreach (DataRow dr in dt.Rows)
                {
                    // The zt label is exposed as "type" so that both query paths produce the same
                    // JSON shape.
                    JObject row = new JObject();
                    row["date"] = dr["date"].ToString();
                    row["type"] = dr["zt"].ToString();
                    row["state"] = dr["state"].ToString();
                    row["hs"] = dr["hs"].ToString();
                    row["ql"] = dr["ql"].ToString();
                    result.data.Add(row);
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
        /// 获取待收天然气收费金额（月）
        /// </summary>
        /// <returns></returns>
        public static object GetGasChargeDataByMonth(string startDate, string endDate)
        {
            ProductResults<JObject> result = new ProductResults<JObject> { };
            //返回数据List集合
            try
            {
                // Both bounds on real_read_date are inclusive. These fragments have no leading
                // space before "and", so each relies on the preceding text (the whitespace of the
                // SQL layout, or the closing quote of the previous fragment) to keep tokens apart.
                string where = "";
                if (!string.IsNullOrEmpty(startDate))
                {
                    where += "and real_read_date >= '" + EscapeSqlLiteral(startDate) + "'";
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    where += "and real_read_date <= '" + EscapeSqlLiteral(endDate) + "'";
                }
                // Groups payable_amt sums by numeric year and month, so the month arrives without
                // zero padding.
                string sql = @"select
                                    year(real_read_date) year, month(real_read_date) month, sum(payable_amt) value
                                    from cbmx
                                    where 1=1
                                    " + where + @"
                                    group by year(real_read_date), month(real_read_date)
                                    order by year(real_read_date), month(real_read_date)";
                string _message;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out _message);
                if (!string.IsNullOrEmpty(_message))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = _message;
                    return result;
                }
                //将数据返回集合
                foreach (DataRow dr in dt.Rows)
                {
                    JObject row = new JObject();
                    string month = dr["month"].ToString();
                    // Pads one-digit months to match the "yyyy-mm" keys used by the other monthly
                    // reports. For example, month 3 in year N becomes "N-03", while month 11 stays
                    // "11".
                    month = month.Length == 1 ? "0" + month : month;
                    row["date"] = dr["year"].ToString() + "-" + month;
                    row["value"] = dr["value"].ToString();
                    result.data.Add(row);
                }

            }
            catch (Exception ex)
            {
                // Rows added before a conversion error remain in data, with success false and code
                // "-1002".
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            // Only this path marks success, after every row has been copied.
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
    }
}
