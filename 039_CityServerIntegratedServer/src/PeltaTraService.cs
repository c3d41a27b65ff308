/*
 * Serves gas-company reporting queries and edits as static methods. Each returns a ProductResults
 * envelope: a success flag, a statusCode string ("0000" on success, negative codes naming the step
 * that failed) and a data list. Every method builds SQL, runs it through
 * DataBaseHelper.ExecuteDataTable, treats a non-empty errMsg as failure and otherwise maps
 * DataRows to UserCount, XqlItem or JObject entries. Exceptions are caught inside each method and
 * reported by message, never thrown. GetUserCount and GetGasByKhlxAndFgs read the SCADA connection
 * and the rest use the "gas" connection. BuildInParameters and ToDbParameterValue turn caller
 * strings and JSON tokens into SQL parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CityServer.Lawer;

namespace CityServer.IntegratedServer
{
    public static partial class PeltaTra
    {
        /// <summary>
        /// Returns one UserCount per branch row of 用户统计表 for a single year and month, followed by a
        /// summary row named "合计" that holds the column sums.
        /// </summary>
        public static object GetUserCount(string year, string month)
        {
            ProductResults<UserCount> results = new ProductResults<UserCount>();
            string errMsg = "";
            try
            {
                SqlParameter[] parameters = new SqlParameter[2];
                // A null year or month becomes DBNull, so the equality tests in the WHERE clause
                // match nothing and the result holds only the summary row.
                parameters[0] = new SqlParameter("@year", (object)year ?? DBNull.Value);
                parameters[1] = new SqlParameter("@month", (object)month ?? DBNull.Value);
                // Each row of 用户统计表 is paired with the fgs row whose mc starts with 分公司 after '营销'
                // is removed, and t1.id of that row sets the output order. A branch matching
                // several fgs rows appears once per match, and a branch matching none is dropped.
                // isnull turns missing counts into 0, so the Convert.ToInt32 calls below never see
                // DBNull. The date column is year and month joined by '-' with no zero padding.
                string sql = @"select 
                                    [分公司],isnull([总入册合计],0)总入册合计,isnull([工商],0)工商,isnull([居民],0)居民,convert(varchar,年) +'-'+convert(varchar,月) date,
                                    isnull([壁挂炉],0)壁挂炉,isnull([低保],0)低保,isnull([工业],0)工业,isnull([公福],0)公福,isnull([加气站],0)加气站,isnull([民用],0)民用,isnull([商业],0)商业,
                                    isnull([小商业],0)小商业,isnull([直供],0)直供
                                from 用户统计表 t,fgs t1 
                                where 年 = @year and 月 = @month
                                and t1.mc like replace(t.分公司,'营销','')+'%'
                                order by t1.id";
                // The helper reports query failures through errMsg rather than by throwing, so a
                // non-empty message is the only failure signal checked here; it maps to -1001.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters, out errMsg);
            	if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }

                // Accumulates the sums across all rows and is appended after the loop, so it is
                // always the last entry. With an empty result it is still appended with zero
                // counts, but its name and date stay unset, because they are only assigned inside
                // the loop.
                UserCount totalRow = new UserCount();
                foreach (DataRow row in dt.Rows)
                {
                    UserCount obj = new UserCount();
                    obj.name = row["分公司"].ToString();
                    // Convert.ToInt32 throws on non-numeric or out-of-range values, which the
                    // catch reports as -1002.
                    obj.total = Convert.ToInt32(row["总入册合计"]);
                    obj.gsCount = Convert.ToInt32(row["工商"]);
                    obj.jmCount = Convert.ToInt32(row["居民"]);
                    obj.bglCount = Convert.ToInt32(row["壁挂炉"]);
                    obj.dbCount = Convert.ToInt32(row["低保"]);
                    obj.gyCount = Convert.ToInt32(row["工业"]);
                    obj.gfCount = Convert.ToInt32(row["公福"]);
                    obj.jqzCount = Convert.ToInt32(row["加气站"]);
                    obj.myCount = Convert.ToInt32(row["民用"]);
                    obj.syCount = Convert.ToInt32(row["商业"]);
                    obj.xsyCount = Convert.ToInt32(row["小商业"]);
                    obj.zgCount = Convert.ToInt32(row["直供"]);
                    obj.date = row["date"].ToString();

                    // Assigned on every iteration, but only the first assignment has any effect.
                    totalRow.name = "合计";
                    // Each total is the running sum of its column. For example, two branches with
                    // 总入册合计 100 and 250 give the summary row 350.
                    totalRow.total += obj.total;
                    totalRow.gsCount += obj.gsCount;
                    totalRow.jmCount += obj.jmCount;
                    totalRow.bglCount += obj.bglCount;
                    totalRow.dbCount += obj.dbCount;
                    totalRow.gyCount += obj.gyCount;
                    totalRow.gfCount += obj.gfCount;
                    totalRow.jqzCount += obj.jqzCount;
                    totalRow.myCount += obj.myCount;
                    totalRow.syCount += obj.syCount;
                    totalRow.xsyCount += obj.xsyCount;
                    totalRow.zgCount += obj.zgCount;
                        
                    results.data.Add(obj);
                }
                results.data.Add(totalRow);
            }
            catch (Exception ex)
            {
                // -1002 separates exceptions (conversion, missing column, connection) from the
                // -1001 query errors reported through errMsg.
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Returns gas volume per branch (fgs) and customer type (khlx) for one year and month,
        /// scaled down by 10000 and rounded to two decimals.
        /// </summary>
        public static object GetGasByKhlxAndFgs(string year, string month)
        {
            ProductResults<XqlItem> results = new ProductResults<XqlItem>();
            string errMsg = "";
            try
            {
                SqlParameter[] parameters = new SqlParameter[2];
                parameters[0] = new SqlParameter("@year", (object)year ?? DBNull.Value);
                parameters[1] = new SqlParameter("@month", (object)month ?? DBNull.Value);
                // The left joins, together with the 'is not null' filters, keep only detail rows
                // whose fgs_id and khlx pair both resolve to names. They therefore act like inner
                // joins. The grouping includes khlxdl_id, so the same khlx name under different
                // khlxdl_id values yields separate rows. khlx_id is selected but never read below.
                string sql = @"select sum(c.ql) as ql,c.khlx_id,t.mc fgs,k.mc khlx,convert(varchar,c.nian) +'-'+convert(varchar,c.yue) date
                                from chanzhi_mx c
                                left join fgs t on c.fgs_id = t.fgs_idx
                                left join kehulx k on c.khlx_id = k.khlx_idx and c.khlxdl_id = k.khlxdl_id
                                where c.nian = @year
                                and c.yue = @month
                                and t.mc is not null
                                and k.mc is not null
                                group by c.fgs_id,c.khlx_id,k.khlxdl_id,t.mc,k.mc,convert(varchar,c.nian) +'-'+convert(varchar,c.yue)";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, parameters, out errMsg);
            	if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }

                foreach (DataRow row in dt.Rows)
                {
                    XqlItem obj = new XqlItem();
                    obj.fgs = row["fgs"].ToString();
                    obj.khlx = row["khlx"].ToString();
                    obj.xql = Math.Round(Convert.ToDouble(row["ql"]) / 10000, 2, MidpointRounding.AwayFromZero);
                    obj.date = row["date"].ToString();

                    results.data.Add(obj);
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Lists id and name pairs from the table named by tableName in the gas database,
        /// optionally filtered by fgs_dl_id.
        /// </summary>
        public static object GetGasNameList(string tableName, string dlId)
        {
            ProductResults<JObject> results = new ProductResults<JObject>();
            string errMsg = "";
            try
            {
                // tableName is concatenated into the SQL text, so it is limited to word characters
                // and dots, such as schema.table. Anything else returns -1001 before any query
                // runs. errMsg is still empty here, so that response carries no message text.
                if (string.IsNullOrEmpty(tableName) || !Regex.IsMatch(tableName, @"^[\w.]+$"))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }
                List<SqlParameter> parameters = new List<SqlParameter>();
                // @dlId is only added when the clause that references it is also appended, which
                // keeps the parameter list and the SQL in step.
                if (!string.IsNullOrEmpty(dlId))
                {
                    parameters.Add(new SqlParameter("@dlId", dlId));
                }
                // 'where 1=1' lets the optional filter always begin with 'and'.
                string sql = "select * from " + tableName + " where 1=1 " + (string.IsNullOrEmpty(dlId) ? "" : " and fgs_dl_id = @dlId");
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters.ToArray(), out errMsg);
            	if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1002";
                    results.errMsg = errMsg;
                    return results;
                }
                foreach (DataRow row in dt.Rows)
                {
                    JObject obj = new JObject();
                    // The chosen table must have ID and name columns. A missing column throws and
                    // is reported as -1003.
                    obj["id"] = row["ID"].ToString();
                    obj["name"] = row["name"].ToString();
                    results.data.Add(obj);
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1003";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Upserts each object of the JSON array in data into a monthly table (monthPlan, monthUse,
        /// monthXianQuUse) or into dailyUse, running one MERGE statement per element.
        /// </summary>
        public static object EditGasData(string tableName, string data)
        {
            ProductResults<JObject> results = new ProductResults<JObject>();
            string errMsg = "";
            try
            {
                // An empty tableName returns -1001 with an empty message. Any tableName other than
                // the four handled names skips every element and still reports success.
                if (string.IsNullOrEmpty(tableName))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }
                // A null or malformed data string, a JSON object instead of an array, or an array
                // element that is not an object all throw. Each of these is reported as -1004.
                JArray dataArray = JsonConvert.DeserializeObject<JArray>(data);
                foreach (JObject item in dataArray)
                {
                    string sql = "";
                    if (tableName == "monthPlan" || tableName == "monthUse" || tableName == "monthXianQuUse")
                    {
                        //月控数据添加和编辑
                        sql = string.Format(@"merge into {0} local
                                 using(select @ID ID, @s_id fgs_id,@name name,@ql ql,@year year,@month month,@editTime editTime) remote
                                 on local.ID = remote.ID
                                 when matched then update set
                                     ql = remote.ql,
                                     editTime = remote.editTime
                                 when not matched then insert(fgs_id,name,ql,year,month,editTime)
                                 values(remote.fgs_id,remote.name,remote.ql,remote.year,remote.month,remote.editTime);", tableName);
                        SqlParameter[] parameters = new SqlParameter[7];
                        // Absent properties and JSON nulls both become DBNull through
                        // ToDbParameterValue. Other values are sent as text, and the server
                        // converts them to the column types.
                        parameters[0] = new SqlParameter("@ID", ToDbParameterValue(item["id"]));
                        parameters[1] = new SqlParameter("@s_id", ToDbParameterValue(item["s_id"]));
                        parameters[2] = new SqlParameter("@name", ToDbParameterValue(item["name"]));
                        parameters[3] = new SqlParameter("@ql", ToDbParameterValue(item["ql"]));
                        parameters[4] = new SqlParameter("@year", ToDbParameterValue(item["year"]));
                        parameters[5] = new SqlParameter("@month", ToDbParameterValue(item["month"]));
                        parameters[6] = new SqlParameter("@editTime", ToDbParameterValue(item["editTime"]));
                        // Each element runs as its own statement. When one fails, the statements
                        // for earlier elements have already run and are not undone here, and the
                        // loop stops with -1002.
                        DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            results.success = false;
                            results.statusCode = "-1002";
                            results.errMsg = errMsg;
                            return results;
                        }
                    }
                    else if (tableName == "dailyUse")
                    {
                        //用量统计中日用气量添加和编辑
                        sql = string.Format(@"merge into {0} local
                                 using(select @ID ID, @s_id zq_id,@name name,@ql ql,@date date,@editTime editTime) remote
                                 on local.ID = remote.ID
                                 when matched then update set
                                     ql = remote.ql,
                                     editTime = remote.editTime
                                 when not matched then insert(zq_id,name,ql,date,editTime)
                                 values(remote.zq_id,remote.name,remote.ql,remote.date,remote.editTime);", tableName);
                        SqlParameter[] parameters = new SqlParameter[6];
                        parameters[0] = new SqlParameter("@ID", ToDbParameterValue(item["id"]));
                        parameters[1] = new SqlParameter("@s_id", ToDbParameterValue(item["s_id"]));
                        parameters[2] = new SqlParameter("@name", ToDbParameterValue(item["name"]));
                        parameters[3] = new SqlParameter("@ql", ToDbParameterValue(item["ql"]));
                        parameters[4] = new SqlParameter("@date", ToDbParameterValue(item["date"]));
                        parameters[5] = new SqlParameter("@editTime", ToDbParameterValue(item["editTime"]));
                        DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            results.success = false;
                            results.statusCode = "-1003";
                            results.errMsg = errMsg;
                            return results;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1004";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Reads rows of a monthly table or of dailyUse within an inclusive date range and returns
        /// name, ql, date and id as strings.
        /// </summary>
        public static object GetGasList(string tableName, string startDate, string endDate)
        {
            ProductResults<JObject> results = new ProductResults<JObject>();
            string errMsg = "";
            try
            {
                // All three arguments are required. A tableName other than the four handled names
                // runs no query and returns success with an empty list.
                if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(startDate) || string.IsNullOrEmpty(endDate))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = "参数不能为空！";
                    return results;
                }
                string sql = "";
                if (tableName == "monthPlan" || tableName == "monthUse" || tableName == "monthXianQuUse")
                {
                    //月控数据中需要根据时间取值
                    sql = "select *,convert(varchar,year)+'-'+RIGHT('00'+CAST(convert(varchar,month) AS nvarchar(50)),2) date from " + tableName + @" 
                             where convert(varchar,year)+'-'+RIGHT('00'+CAST(convert(varchar,month) AS nvarchar(50)),2) >= @startDate 
                             and convert(varchar,year)+'-'+RIGHT('00'+CAST(convert(varchar,month) AS nvarchar(50)),2) <= @endDate
                             order by year,month,fgs_id";
                    SqlParameter[] parameters = new SqlParameter[2];
                    parameters[0] = new SqlParameter("@startDate", startDate);
                    parameters[1] = new SqlParameter("@endDate", endDate);
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        results.success = false;
                        results.statusCode = "-1002";
                        results.errMsg = errMsg;
                        return results;
                    }
                    foreach (DataRow row in dt.Rows)
                    {
                        JObject obj = new JObject();
                        obj["name"] = row["name"].ToString();
                        // A DBNull ql or date becomes an empty string through ToString rather than
                        // throwing.
                        obj["ql"] = row["ql"].ToString();
                        obj["date"] = row["date"].ToString();
                        obj["id"] = row["ID"].ToString();
                        results.data.Add(obj);
                    }
                }
                else if (tableName == "dailyUse")
                {
                    //用量统计中日用气量，直接根据时间取值
                    sql = "select * from " + tableName + " where [date] >= @startDate and [date] <= @endDate order by date,zq_id";
                    SqlParameter[] parameters = new SqlParameter[2];
                    parameters[0] = new SqlParameter("@startDate", startDate);
                    parameters[1] = new SqlParameter("@endDate", endDate);
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        results.success = false;
                        results.statusCode = "-1002";
                        results.errMsg = errMsg;
                        return results;
                    }
                    foreach (DataRow row in dt.Rows)
                    {
                        JObject obj = new JObject();
                        obj["name"] = row["name"].ToString();
                        obj["ql"] = row["ql"].ToString();
                        obj["date"] = row["date"].ToString();
                        obj["id"] = row["ID"].ToString();
                        results.data.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1003";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Returns every row of the area table as id, departId, departName and dept_out_code.
        /// </summary>
        public static object GetPdsAreaList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>();
            string errMsg = "";
            try
            {
                string sql = "select * from area";
                // Uses the ExecuteDataTable overload without parameters, since this query has
                // none.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }
                foreach (DataRow row in dt.Rows)
                {
                    JObject obj = new JObject();
                    obj["id"] = row["ID"].ToString();
                    obj["departId"] = row["dept_id"].ToString();
                    obj["departName"] = row["dept_name"].ToString();
                    obj["dept_out_code"] = row["dept_out_code"].ToString();
                    results.data.Add(obj);
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Lists villages from jmxqmx with per-village reading totals and a usage coefficient for
        /// one billing month. Optional filters are department names, community text, whether area
        /// is filled in, and a meter reader.
        /// </summary>
        public static object GetVillageList(string departName, string community, string hasArea,string date,string reader)
        {
            ProductResults<JObject> results = new ProductResults<JObject>();
            string errMsg = "";
            try
            {
                //处理参数
                List<SqlParameter> parameters = new List<SqlParameter>();
                // Collects extra filters on jmxqmx (t1). Each begins with 'and' and is appended
                // after the outer 'where 1=1'.
                string condition = "";
                if (!string.IsNullOrEmpty(departName))
                {
                    // departName is a comma-separated list that becomes one parameter per name.
                    // For example, 'A,B' turns into 'in (@dept0,@dept1)'.
                    condition += " and t1.dept_name in (" + BuildInParameters(parameters, "dept", departName) + ")";
                }
                if (!string.IsNullOrEmpty(community))
                {
                    // The value is wrapped in '%' inside the SQL, so this is a substring match,
                    // and any '%' or '_' inside community also acts as a wildcard.
                    condition += " and t1.community like '%' + @community + '%'";
                    parameters.Add(new SqlParameter("@community", community));
                }
                if (!string.IsNullOrEmpty(hasArea))
                {
                    // "0" keeps villages with no area and "1" keeps those with one. Any other
                    // value adds no filter.
                    if (hasArea == "0")
                    {
                        condition += " and (t1.area is null or t1.area = '')";
                    }
                    else if (hasArea == "1")
                    {
                        condition += " and t1.area is not null and t1.area <> ''";
                    }
                }
                // Without a date, the billing month follows today's date: on days 1 to 16 the
                // previous month is used, and from day 17 the current one, both as yyyyMM. On day
                // 10 of January, AddMonths rolls back to December of the prior year.
                if (string.IsNullOrEmpty(date))
                {
                    //下月初到16日之间自动更新上个月的数据
                    if (DateTime.Now.Day <= 16)
                    {
                        date = DateTime.Now.AddMonths(-1).ToString("yyyyMM");
                    }
                    else
                    {
                        date = DateTime.Now.ToString("yyyyMM");
                    }
                }
                parameters.Add(new SqlParameter("@date", date));
                // qtCond and szqCond select the same month and cust_type '2' but split rows by
                // whether dept_id is in the listed set. The SQL treats the listed set as 市区 with a
                // 60-day divisor and the rest with a 30-day divisor. Each '--' comment ends at the
                // line break inside the string, so later text must be appended after the last
                // line, as it is here.
                string qtCond = @"and left(t.read_period,6)=@date -- 具体月份 					
										and cust_type='2'
			                            and t.dept_id in ('4430','4289','4410','4411')";
                string szqCond = @"and left(t.read_period,6)=@date -- 具体月份 					
			                            and cust_type='2'
			                            and t.dept_id not in ('4430','4289','4410','4411')";
                // With a reader, the join keyword below becomes a plain inner join, so villages
                // without matching readings drop out. Without one, the left join keeps them, and
                // isnull reports their yc, ql and xs as 0. The reader filter goes into both branch
                // conditions, so it narrows the branch averages as well as the per-village rows.
                if (!string.IsNullOrEmpty(reader))
                {
                    qtCond += " and staff_name = @reader";
                    szqCond += " and staff_name = @reader";
                    parameters.Add(new SqlParameter("@reader", reader));
                }
                // Each branch computes a per-village xs as sum(billing_qty) divided by the day
                // count and then by sum(real_num), and attaches its branch-wide average as xs1
                // through an 'on 1=1' join. The outer xs is xs/xs1, which puts each village
                // relative to its branch average. For example, 6000 billed over 10 households in
                // the 60-day branch gives xs 10, and against an average of 8 reports 1.25.
                string sql = @"SELECT
                                    t1.id,
                                    t1.street,
                                    t1.area,
	                                t1.dept_id,
	                                t1.dept_name,
	                                t1.community,
	                                isnull(t.xs/t.xs1,0) xs,
                                    isnull(t.yc,0) yc,
                                    isnull(t.ql,0) ql
                                FROM jmxqmx t1
                                " + (string.IsNullOrEmpty(reader) ? "left" : "") + @" join(
                                    --市区
		                            select 
			                            t.dept_id,
			                            t.street,
			                            t.community,
			                            sum(real_num) as  yc, -- 应抄
			                            sum(billing_qty) as ql, --气量
			                            sum(billing_qty)/60/sum(real_num) xs,	-- 系数算法  总气量/月份天数（市区是两个月抄一次所以是两个月的月份天数）/应抄户数
			                            t1.xs xs1
		                            from [cbbc] t
		                            left join (
			                            --先算市区的平均系数
			                            select 	
				                            sum(billing_qty)/60/sum(real_num) xs
			                            from [cbbc] t
			                            where 1=1
			                            "+qtCond+@"
		                            )t1 on 1=1
		                            where 1=1
			                        "+qtCond+@"
		                            GROUP BY
		                            t.street,
		                            t.dept_id,
		                            t.community,
		                            t1.xs
		                            union all
		                            --非市区
		                            select 
			                            t.dept_id,
			                            t.street,
			                            t.community,
			                            sum(real_num) as  yc, -- 应抄
			                            sum(billing_qty) as ql, --气量
			                            sum(billing_qty)/30/sum(real_num) xs,	-- 系数算法  总气量/月份天数（市区是两个月抄一次所以是两个月的月份天数）/应抄户数
			                            t1.xs xs1
		                            from [cbbc] t
		                            left join (
			                            --非市区平均系数
			                            select 	
				                            sum(billing_qty)/30/sum(real_num) xs	-- 系数算法  总气量/月份天数（市区是两个月抄一次所以是两个月的月份天数）/应抄户数
			                            from [cbbc] t
			                            where 1=1
			                            "+szqCond+@"
		                            )t1 on 1=1
		                            where 1=1
		                            "+szqCond+@"
		                            GROUP BY
		                            t.street,
		                            t.dept_id,
		                            t.community,
		                            t1.xs	                                
                                )t 
                                on t.dept_id = t1.dept_id
	                                and t.street = t1.street
	                                and t.community = t1.community
                                where 1=1	          
                                    " + condition;    
                // @date, and @reader when present, appear several times in the SQL but are
                // supplied once each, since SqlParameters bind by name and each name may appear
                // only once in the list.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }
                foreach (DataRow row in dt.Rows)
                {
                    JObject obj = new JObject();
                    obj["id"] = row["ID"].ToString();
                    obj["departId"] = row["dept_id"].ToString();
                    obj["departName"] = row["dept_name"].ToString();
                    obj["street"] = row["street"].ToString();
                    obj["community"] = row["community"].ToString();
                    obj["area"] = row["area"].ToString();

                    // yc is returned as a number, while ql and xs are strings with two decimals in
                    // the current culture. For example, 1.25 gives "1.25" and 3 gives "3.00".
                    obj["yc"] = Convert.ToDouble(row["yc"]);
                    obj["ql"] = Convert.ToDouble(row["ql"]).ToString("0.00");
                    obj["xs"] = Convert.ToDouble(row["xs"]).ToString("0.00");
                    results.data.Add(obj);
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Sets or replaces the area text of the single jmxqmx row identified by ID.
        /// </summary>
        public static object EditVillageArea(string ID, string area)
        {
            ProductResults<JObject> results = new ProductResults<JObject>();
            string errMsg = "";
            try
            {
                // Only ID is required. An empty area string is stored as it is, which makes
                // GetVillageList's hasArea filter count that village as having no area.
                if (string.IsNullOrEmpty(ID))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = "参数不能为空！";
                    return results;
                }
                SqlParameter[] parameters = new SqlParameter[2];
                parameters[0] = new SqlParameter("@ID" ,ID);
                parameters[1] = new SqlParameter("@area" ,area);
                string sql = "update [jmxqmx] set area = @area where ID = @ID";
                // The affected row count is not read, so an ID that matches no row still reports
                // success.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1002";
                    results.errMsg = errMsg;
                    return results;
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1003";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Counts security-check records per safecheck_name across the yearly ajjlx_ tables
        /// covering the requested period. Filters are customer type, departments, check time range,
        /// ajname and community.
        /// </summary>
        public static object GetSecurityCheck(string departName, string community, string checkStartDate, string checkEndDate,string cust_type,string name)
        {
            ProductResults<JObject> results = new ProductResults<JObject>();
            string errMsg = "";
            try
            {
                //安检查询
                int yearStart = string.IsNullOrEmpty(checkStartDate) ? DateTime.Now.Year : DBTool.ToInt(DateTime.Parse(checkStartDate).ToString("yyyy"));
                int yearEnd = string.IsNullOrEmpty(checkEndDate) ? DateTime.Now.Year : DBTool.ToInt(DateTime.Parse(checkEndDate).ToString("yyyy"));
                List<string> sqlList = new List<string>();
                // Builds one select per year and joins them with ' union all ', so a range
                // spanning three calendar years reads three ajjlx_ tables. Because of select *,
                // the yearly tables must share a column layout for the union to succeed.
                for (int i = yearStart; i <= yearEnd; i++)
                {
                    string item = string.Format("select * from ajjlx_{0}", i);
                    sqlList.Add(item);
                }
                string sqlSub = string.Join(" union all ", sqlList);
                List<SqlParameter> parameters = new List<SqlParameter>();
                string condition = "";
                if (!string.IsNullOrEmpty(cust_type))
                {
                    condition += " and t1.cust_type = @cust_type";
                    parameters.Add(new SqlParameter("@cust_type", cust_type));
                }
                if (!string.IsNullOrEmpty(departName))
                {
                    // Department parameters are named @dept0, @dept1 and so on, so one
                    // BuildInParameters call per query keeps the names unique.
                    condition += " and t2.dept_name in (" + BuildInParameters(parameters, "dept", departName) + ")";
                }
                if (!string.IsNullOrEmpty(checkStartDate))
                {
                    // The start bound is inclusive and the end bound exclusive, so passing the
                    // first day of the following month as checkEndDate covers a whole month.
                    condition += " and t.exec_time >= @checkStartDate";
                    parameters.Add(new SqlParameter("@checkStartDate", checkStartDate));
                }
                if (!string.IsNullOrEmpty(checkEndDate))
                {
                    condition += " and t.exec_time < @checkEndDate ";
                    parameters.Add(new SqlParameter("@checkEndDate", checkEndDate));
                }
                if (!string.IsNullOrEmpty(name))
                {
                    condition += " and t.ajname = @name ";
                    parameters.Add(new SqlParameter("@name", name));
                }
                if (!string.IsNullOrEmpty(community))
                {
                    condition += " and t2.community = @community";
                    parameters.Add(new SqlParameter("@community", community));
                }
                // The first subquery lists every safecheck_name found in the unioned tables, with
                // no filters applied. The left join then attaches the filtered counts, so every
                // known name appears and names without matching records get 0 through isnull. A
                // record is counted only when its user_no exists in both bjmx and dzmx and
                // bjmx.addr_status is '1002'.
                string sql = @"select t.safecheck_name,isnull(t1.num,0)num from (
	                                select distinct safecheck_name FROM (" + sqlSub + @")aj
                                )t left join (
	                                select t.safecheck_name,count(0) num
	                                from (" + sqlSub + @") t,[bjmx] t1,dzmx t2
	                                where t.user_no = t1.user_no
	                                and t.user_no = t2.user_no
	                                and t1.addr_status = '1002'
                                    " + condition + @"
	                                group by t.safecheck_name
                                )t1 on t.safecheck_name = t1.safecheck_name
                                order by t.safecheck_name";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }
                //分类统计
                //设置分类名称，查询数量
                foreach (DataRow row in dt.Rows)
                {
                    JObject obj = new JObject();
                    // Echoes the community argument into every row, which is a JSON null when no
                    // community was given.
                    obj["community"] = community;
                    obj["safecheck_name"] = row["safecheck_name"].ToString();
                    // The count is returned as a string, not a number.
                    obj["count"] = row["num"].ToString();
                    results.data.Add(obj);
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        /// <summary>
        /// Uses the same record set and filters as GetSecurityCheck, but counts records per
        /// calendar month of exec_time instead of per check name.
        /// </summary>
        public static object GetSecurityCheckByMonth(string departName, string community, string checkStartDate, string checkEndDate,string cust_type,string name)
        {
            ProductResults<JObject> results = new ProductResults<JObject>();
            string errMsg = "";
            try
            {
                //安检查询
                int yearStart = string.IsNullOrEmpty(checkStartDate) ? DateTime.Now.Year : DBTool.ToInt(DateTime.Parse(checkStartDate).ToString("yyyy"));
                int yearEnd = string.IsNullOrEmpty(checkEndDate) ? DateTime.Now.Year : DBTool.ToInt(DateTime.Parse(checkEndDate).ToString("yyyy"));
                List<string> sqlList = new List<string>();
                for (int i = yearStart; i <= yearEnd; i++)
                {
                    string item = string.Format("select * from ajjlx_{0}", i);
                    sqlList.Add(item);
                }
                string sqlSub = string.Join(" union all ", sqlList);
                List<SqlParameter> parameters = new List<SqlParameter>();
                string condition = "";
                if (!string.IsNullOrEmpty(departName))
                {
                    condition += " and t2.dept_name in (" + BuildInParameters(parameters, "dept", departName) + ")";
                }
                if (!string.IsNullOrEmpty(community))
                {
                    condition += " and t2.community = @community";
                    parameters.Add(new SqlParameter("@community", community));
                }
                if (!string.IsNullOrEmpty(checkStartDate))
                {
                    condition += " and t.exec_time >= @checkStartDate";
                    parameters.Add(new SqlParameter("@checkStartDate", checkStartDate));
                }
                if (!string.IsNullOrEmpty(checkEndDate))
                {
                    condition += " and t.exec_time < @checkEndDate ";
                    parameters.Add(new SqlParameter("@checkEndDate", checkEndDate));
                }
                if (!string.IsNullOrEmpty(name))
                {
                    condition += " and t.ajname = @name ";
                    parameters.Add(new SqlParameter("@name", name));
                }
                if (!string.IsNullOrEmpty(cust_type))
                {
                    condition += " and t1.cust_type = @cust_type ";
                    parameters.Add(new SqlParameter("@cust_type", cust_type));
                }
                // CONVERT style 120 formats exec_time as yyyy-mm-dd hh:mi:ss, and truncating to
                // varchar(7) keeps the yyyy-MM prefix as the group key. Months without matching
                // records produce no row, and with no ORDER BY the row order is not guaranteed.
                string sql = @"select count(0)num,CONVERT(varchar(7),exec_time,120) date
                                from (" + sqlSub + @") t,[bjmx] t1,dzmx t2
                                where t.user_no = t1.user_no
                                and t.user_no = t2.user_no
                                and t1.addr_status = '1002'
                                " + condition + @"
                                group by CONVERT(varchar(7),exec_time,120)";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), parameters.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }
                //分类统计
                //设置分类名称，查询数量
                foreach (DataRow row in dt.Rows)
                {
                    JObject obj = new JObject();
                    obj["date"] = row["date"].ToString();
                    obj["count"] = row["num"].ToString();
                    results.data.Add(obj);
                }
            }
            catch (Exception ex)
            {
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = ex.Message;
                return results;
            }
            results.success = true;
            results.statusCode = "0000";
            return results;
        }

        private static string BuildInParameters(List<SqlParameter> parameters, string prefix, string values)
        {
            string[] items = values.Split(',');
            List<string> names = new List<string>();
            for (int i = 0; i < items.Length; i++)
            {
                string paramName = "@" + prefix + i;
                parameters.Add(new SqlParameter(paramName, items[i]));
                names.Add(paramName);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Turns a JSON property into a SqlParameter value. An absent property (a null token) or a
        /// JSON null becomes DBNull, and any other token becomes its ToString text. String tokens
        /// come out without quotes, while objects and arrays come out as their JSON text.
        /// </summary>
        private static object ToDbParameterValue(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return DBNull.Value;
            }
            return token.ToString();
        }
    }
}
