/*
 * Serves the duty-shift, shift-change, dispatch-log and rules-catalogue endpoints of the REST
 * service. Each public method opens its own connection from the SCADA connection string, runs one
 * or two SQL statements, maps the rows into result objects, and reports failure through a msg
 * field or a null list instead of throwing. Writes that touch several rows run in a transaction
 * and commit only when the affected-row count equals the number of ids supplied. Comma-separated
 * id lists are turned into numbered parameters by ListParameterNames and AddListParameters, which
 * must be given the same prefix and string. The catalogue methods work on folders under the rules
 * directory and check every target path with IsInsideFolder before changing anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Text;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.IO;
using CityServer.Lawer;
using CityServer.MapServer;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
	{
        // 当班人员
        public DutyResult GetOnDuty(string business)
        {
            // A fresh result object is returned on every path, and only a completed read sets
            // success, so callers can tell an empty shift from a failed query.
            DutyResult dutyResult = new DutyResult();
            // The business name is required because it filters both the shift rows and the
            // subquery that picks the two latest change times; an empty value returns a message
            // without touching the database.
            if(string.IsNullOrEmpty(business))
            {
                dutyResult.msg = "business为必需参数";
                return dutyResult;
            }
            // Declared outside the try so the catch block can still reach the connection.
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // The innermost subquery takes the two most recent distinct 换班时间 values for
                    // this business. Only 当班信息 rows at those two times are kept, joined to the
                    // business type and to 当班人员 for name and department, then sorted newest first.
                    // For example, with change times 08:00, 20:00 and an older one, only the 20:00
                    // and 08:00 rows come back, 20:00 rows first. The reading loop below depends
                    // on this descending order.
                    string sqlText = @"SELECT
	                                                t4.[编号] AS 人员编号,
                                                    t3.角色,
	                                                t4.[姓名],
	                                                t4.[部门],
	                                                t3.换班时间,
	                                                t3.业务编号,
	                                                t3.业务 AS 业务类型
                                                FROM
	                                                当班人员 t4
                                                JOIN (
	                                                SELECT
		                                                *
	                                                FROM
		                                                当班信息 t1
	                                                JOIN (
		                                                SELECT
			                                                编号 AS 业务编号,
			                                                业务类型 AS 业务
		                                                FROM
			                                                业务类型
		                                                WHERE
			                                                业务类型 = @business
	                                                ) t2 ON t1.[业务类型] = t2.[业务编号]
	                                                WHERE
		                                                t1.[换班时间] IN (
			                                                SELECT DISTINCT
				                                                TOP 2 t5.[换班时间]
			                                                FROM
				                                                当班信息 t5,
				                                                业务类型 t6
			                                                WHERE
				                                                t5.业务类型 = t6.编号
			                                                AND t6.[业务类型] = @business
			                                                ORDER BY
				                                                t5.[换班时间] DESC
		                                                )
                                                ) t3 ON t4.编号 = t3.当班人员
                                                ORDER BY
	                                                t3.[换班时间] DESC";
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        // One parameter serves both places where the query filters by business
                        // name.
                        cmd.Parameters.AddWithValue("@business", business);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            List<DutyMan> currentMen = new List<DutyMan>();
                            List<DutyMan> lastMen = new List<DutyMan>();
                            // Holds the change time of the first row read; because rows arrive
                            // newest first, that time marks the current shift.
                            string currentTime = null;
                            while (reader.Read())
                            {
                                DutyMan man = new DutyMan()
                                {
                                    role = reader["角色"].ToString(),
                                    id = QuickConvert.ToInt32(reader["人员编号"],0),
                                    name = reader["姓名"].ToString(),
                                    department = reader["部门"].ToString(),
                                    business = new BusinessType()
                                    {
                                        id = QuickConvert.ToInt32(reader["业务编号"],0),
                                        type = reader["业务类型"].ToString()
                                    }
                                };
                                string time = reader["换班时间"].ToString();
                                // Rows that share the first row's time go to current and every
                                // other row goes to last. For example, rows with times T2, T2, T1
                                // put two people in current and one in last. With only one
                                // distinct change time, last stays empty; with no rows at all,
                                // both lists are empty but success is still set.
                                if (currentTime == null || currentTime == time)
                                {
                                    // Reassigns the same column value already held in time, so the
                                    // comparison key stays the first row's time.
                                    currentTime = reader["换班时间"].ToString();
                                    currentMen.Add(man);
                                }
                                else
                                {
                                    lastMen.Add(man);
                                }
                            }
                            dutyResult.success = true;
                            dutyResult.last = lastMen;
                            dutyResult.current = currentMen;
                        }
                    }
                    // Closing here happens before the using block disposes the connection;
                    // disposing alone would also close it.
                    conn.Close();
                }
                return dutyResult;
            }
            catch(Exception ex)
            {
                // Any error from opening, querying or mapping ends up in msg, with success left
                // unset and the lists not filled.
                if(conn != null) conn.Close();
                dutyResult.msg = ex.Message;
                return dutyResult;
            }
        }
        // 设置下一班次
        public OperResult SetOnDuty(string user, string dutymen, string business)
        {
            // Success stays unset on every early return, so only a committed insert reports
            // success.
            OperResult result = new OperResult();            
            // dutymen is a comma-separated list whose entries are either "role:id" or just "id".
            if (string.IsNullOrEmpty(dutymen) || string.IsNullOrEmpty(business))
            {
                result.msg = "参数错误";
                return result;
            }
            string[] men = dutymen.Split(',');
            if (men.Length == 0)
            {
                result.msg = "参数错误";
                return result;
            }
            SqlConnection conn = null;
            SqlTransaction trans = null;
            try
            {
                // One timestamp is taken before the loop so every row of this shift gets the same
                // 换班时间; GetOnDuty relies on that shared value to group people into one shift.
                string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // The lookup and the multi-row insert share this transaction so a partial
                    // insert can be rolled back.
                    using (trans = conn.BeginTransaction())
                    {
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            string sqlText = "select 编号 from 业务类型 where 业务类型 = @business";
                            cmd.CommandText = sqlText;
                            cmd.Parameters.AddWithValue("@business", business);
                            // ExecuteScalar yields null when no business type has this name, which
                            // ends the call before anything is inserted.
                            object businessId = cmd.ExecuteScalar();
                            //判断数据库里是否存在这个业务
                            if (businessId == null)
                            {
                                result.msg = "不存在该业务类型";
                                return result;
                            }
                            // A single INSERT with one value tuple per person is built, so all
                            // rows succeed or fail together.
                            sqlText = "insert into 当班信息(换班时间,当班人员,登录名,业务类型,角色) values";
                            // @time, @user and @businessId are shared by every value tuple; only
                            // the id and role placeholders are numbered per person.
                            cmd.Parameters.AddWithValue("@time", time);
                            cmd.Parameters.AddWithValue("@user", user ?? string.Empty);
                            cmd.Parameters.AddWithValue("@businessId", businessId.ToString());
                            List<string> insertList = new List<string>();
                            for (int i = 0; i < men.Length; i++)
                            {
                                // Example: "班长:12,15" gives entries "班长:12" and "15"; the first
                                // yields role 班长 and id 12, the second an empty role and id 15. An
                                // entry with two or more colons yields an empty role and an empty
                                // id.
                                string[] dutyMan = men[i].Split(':');
                                string role = dutyMan.Length == 2 ? dutyMan[0] : string.Empty;
                                string id = dutyMan.Length == 2 ? dutyMan[1] : (dutyMan.Length == 1 ? dutyMan[0] : string.Empty);
                                // The index ties each tuple to its own parameters; for i = 1 the
                                // tuple is (@time,@id1,@user,@businessId,@role1), and the two
                                // AddWithValue calls below create exactly those names.
                                insertList.Add(string.Format("(@time,@id{0},@user,@businessId,@role{0})", i));
                                cmd.Parameters.AddWithValue("@id" + i, id);
                                cmd.Parameters.AddWithValue("@role" + i, role);
                            }
                            sqlText += string.Join(",",insertList);
                            cmd.CommandText = sqlText;
                            // The row count is compared with the number of entries, so the insert
                            // is kept only when every person was stored.
                            int num = cmd.ExecuteNonQuery();
                            if (num == men.Length)
                            {
                                trans.Commit();
                                result.success = true;
                            }
                            else
                            {
                                // A short count rolls back the whole shift; success is false and
                                // msg stays empty in this case.
                                trans.Rollback();
                                result.success = false;
                            }
                        }
                        // The connection is closed while the transaction block is still open,
                        // after the commit or rollback has already run.
                        conn.Close();
                    }
                }
                return result;
            }
            catch(Exception ex)
            {
                // Connection on a transaction becomes null once it is committed or rolled back, so
                // this check rolls back only one that is still pending.
                if (trans != null && trans.Connection != null) trans.Rollback();
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        //当班交换班
        public List<ChangeDuty> GetChangeDutys()
        {
            // Stays null when the connection or query fails, so callers get null for an error and
            // an empty list when no open records exist.
            List<ChangeDuty> result = null;
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // Returns only records that are not soft-deleted (是否删除 is null) and not
                    // completed (是否完成 is 0 or null). DeleteChangeDuty sets 是否删除 to 1 and
                    // UpadteChangeDuty sets 是否完成, and either one removes a record from this list.
                    string sqlText = string.Format("select 编号,创建时间,创建人部门,创建人,类型,详情,是否完成,可见部门 from 交换班 where 是否删除 is null and (是否完成 =0 or 是否完成 is null)");
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            result = new List<ChangeDuty>();
                            ChangeDuty duty = null;
                            while(reader.Read())
                            {
                                // isno carries the completion flag, with 0 passed as the fallback
                                // for conversion.
                                duty = new ChangeDuty()
                                {
                                    id = QuickConvert.ToInt32(reader["编号"], 0),
                                    name = reader["创建人"].ToString(),
                                    time = reader["创建时间"].ToString(),
                                    department = reader["创建人部门"].ToString(),
                                    type = reader["类型"].ToString(),
                                    item = reader["详情"].ToString(),
                                    isno = QuickConvert.ToInt32(reader["是否完成"],0),
                                    visibleDeparts= reader["可见部门"].ToString()
                                };
                                // Rows are added in the order the server returns them, because the
                                // query has no ORDER BY.
                                result.Add(duty);
                            }
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch
            {
                // Exceptions are swallowed here; because the list is created before the loop, a
                // failure while reading returns the rows read up to that point.
                if (conn != null) conn.Close();
                return result;
            }
        }
        /// <summary>
        /// Inserts one shift-change record. Unlike SendLog, the creation time comes from the caller
        /// rather than the server clock. Success needs exactly one affected row; otherwise msg
        /// holds the failure text.
        /// </summary>
        public OperResult AddChangeDutys(string time, string user , string depart , string item, string type, string visibleDeparts)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sqlText = "insert into  交换班 (创建时间,创建人,创建人部门,详情,类型,可见部门) values (@time, @user ,@depart,@item,@type,@visibleDeparts)";
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        // A parameter whose Value is null counts as not supplied in ADO.NET, so
                        // null arguments are stored as empty strings.
                        cmd.Parameters.AddWithValue("@time", time ?? string.Empty);
                        cmd.Parameters.AddWithValue("@user", user ?? string.Empty);
                        cmd.Parameters.AddWithValue("@depart", depart ?? string.Empty);
                        cmd.Parameters.AddWithValue("@item", item ?? string.Empty);
                        cmd.Parameters.AddWithValue("@type", type ?? string.Empty);
                        cmd.Parameters.AddWithValue("@visibleDeparts", visibleDeparts ?? string.Empty);
                        if (cmd.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                        else
                        {
                            result.msg = "插入记录失败";
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch(Exception ex )
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Soft-deletes one or more shift-change records by setting 是否删除, which hides them from
        /// GetChangeDutys without removing the rows.
        /// </summary>
        public OperResult DeleteChangeDuty(string id)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // For id "3,7" the clause becomes "in (@id0,@id1)"; the names are built from
                    // the comma count alone.
                    string sqlText = string.Format("update 交换班 set 是否删除 = 1 where 编号 in ({0})", ListParameterNames("id", id));
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        // Must use the same prefix and string as ListParameterNames above, or the
                        // placeholder names and the added parameters will not match.
                        AddListParameters(cmd, "id", id);
                        // Succeeds when at least one record changed, so a list with some unknown
                        // ids still counts as a success, unlike DeleteLog, which needs every id to
                        // match.
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            result.success = true;
                        }
                        else
                        {
                            result.msg = "删除记录失败";
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch(Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Writes type into 是否完成 for every listed record; any value other than 0 makes
        /// GetChangeDutys stop returning that record.
        /// </summary>
        public OperResult UpadteChangeDuty(string id, string type)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sqlText = string.Format("update 交换班 set 是否完成 = @type where 编号 in ({0})", ListParameterNames("id", id));
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        // type is passed through as given and converted by the server to the
                        // column type.
                        cmd.Parameters.AddWithValue("@type", type);
                        AddListParameters(cmd, "id", id);
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            result.success = true;
                        }
                        else
                        {
                            result.msg = "更改记录失败";
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Lists every person registered for one business type; returns null for an empty business
        /// name or a failed query, and an empty list when nobody matches.
        /// </summary>
        public List<DutyMan> GetDutyMen(string business)
        {
            List<DutyMan> result = null;
            if (string.IsNullOrEmpty(business))
            {
                return result;
            }
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // The role column is not selected, so role is left unset on each returned
                    // DutyMan.
                    string sqlText = "select t1.编号,t1.姓名,t1.部门,t1.业务类型 as 业务编号,t2.业务类型 from 当班人员 t1 join 业务类型 t2 on t1.业务类型 = t2.编号 where t2.业务类型 = @business";
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        cmd.Parameters.AddWithValue("@business", business);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            result = new List<DutyMan>();
                            DutyMan man = null;
                            while (reader.Read())
                            {
                                man = new DutyMan()
                                {
                                    id = QuickConvert.ToInt32(reader["编号"], 0),
                                    name = reader["姓名"].ToString(),
                                    department = reader["部门"].ToString(),
                                    business = new BusinessType()
                                    {
                                        id= QuickConvert.ToInt32(reader["业务编号"], 0),
                                        type = reader["业务类型"].ToString()
                                    }
                                };
                                result.Add(man);
                            }
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch
            {
                if (conn != null) conn.Close();
                return result;
            }
        }

        // 查询日志
        public List<LogInfo> GetLogInfo(string business , string user  , string time)
        {
            // Stays null when user is missing or the query fails; callers get an empty list only
            // when the query ran and found nothing.
            List<LogInfo> result = null;
            string timeSql = string.Empty;
            string typeSql = string.Empty;
            string userSql = string.Empty;

            // 参数验证
            if (string.IsNullOrEmpty(user) ) {
                return result;
            }
            // time 为空或者为 null , 设置 time 默认时间为当天 00:00:00
           if(string.IsNullOrEmpty(time) || time == "null")
            {
                DateTime now = DateTime.Now;
                // The time of day is dropped; a call at 14:30 gives a lower bound of 00:00:00 on
                // the same day, so only today's logs are returned.
                now = new DateTime(now.Year,now.Month,now.Day,0,0,0);
                // The third argument is passed as false in both branches, so the given time builds
                // the same kind of lower-bound clause on 发布时间.
                timeSql = QuickSql.AndMoreThan(now.ToString("yyyy/MM/dd HH:mm:ss"), "t5.发布时间", false);
            }
           else
            {
                timeSql = QuickSql.AndMoreThan(time, "t5.发布时间", false);
            }
            // 根据业务类型构造 typeSql
            if (!string.IsNullOrEmpty(business))
            {
                // Two names select groups by suffix: 生产运行 matches every business type ending in
                // 水厂, and 管网运行 matches every one ending in 营业所. Any other non-empty value goes
                // through QuickSql.AndInQuot on the business type column. An empty business adds
                // no type filter.
                if(business == "生产运行")
                {
                    typeSql = " and t5.业务类型 like '%水厂' ";
                }
                else if(business == "管网运行")
                {
                    typeSql = " and t5.业务类型 like '%营业所' ";
                }
                else
                {
                    typeSql = QuickSql.AndInQuot(business, "t5.业务类型");
                }
            }
            // This clause goes into the t6 subquery, not the outer WHERE, so it limits the hide
            // entries to this login rather than the logs themselves; a log hidden by one user
            // still appears to others with hidden false.
            userSql = QuickSql.AndInQuot(user, "登录名");
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // t3 joins 调度日志 to 日志类型, t5 adds the business type name, and t6 left-joins
                    // this user's hide entries so each log row appears even without one.
                    // Soft-deleted logs are excluded by 是否删除 = 0, and the results are ordered
                    // oldest first. The first format argument goes into t6; the type and time
                    // clauses are appended to the outer WHERE.
                    string sqlText = string.Format(@"select t5.*,t6.日志编号 as 隐藏编号 from 
                                                    (select t3.*,t4.业务类型 from 
                                                    (select t1.编号,t1.发布内容,t1.发布时间,t1.发布人,t1.可见部门,t1.交接班编号,t1.当班人员,t1.日志类型 as 日志编号,t2.日志类型,t2.业务类型 as 业务编号,t1.是否置顶,t1.是否删除 from 调度日志 t1 JOIN
                                                    日志类型 t2 
                                                    on t1.日志类型 = t2.编号) t3 join 业务类型 t4 
                                                    on t3.业务编号 = t4.编号) t5 
                                                    left join 
                                                    (select * from 日志置顶隐藏 
                                                    where 1=1 {0}) t6 
                                                    on t5.编号 = t6.日志编号 
                                                    where 1=1 and t5.是否删除 = 0 {1} {2}  
                                                    order by t5.发布时间", userSql, typeSql, timeSql);
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            result = new List<LogInfo>();
                            LogInfo log = null;
                            while (reader.Read())
                            {
                                // hidden is true only when the left join found a hide row for this
                                // user, and isTop only when 是否置顶 is 1.
                                log = new LogInfo()
                                {
                                    id = QuickConvert.ToInt64(reader["编号"], 0),
                                    info = reader["发布内容"].ToString(),
                                    time = reader["发布时间"].ToString(),
                                    reporter = reader["发布人"].ToString(),
                                    onDuty = reader["当班人员"].ToString(),
                                    dutyID = QuickConvert.ToInt32(reader["交接班编号"],0),
                                    departs= reader["可见部门"].ToString(),
                                    isTop = QuickConvert.ToInt32(reader["是否置顶"], 0) == 1 ? true : false,
                                    hidden = string.IsNullOrEmpty(reader["隐藏编号"].ToString()) ? false : true,
                                    type = new LogType()
                                    {
                                        id = QuickConvert.ToInt32(reader["日志编号"], 0),
                                        type = reader["日志类型"].ToString(),
                                        business = new BusinessType()
                                        {
                                            id = QuickConvert.ToInt32(reader["业务编号"], 0),
                                            type = reader["业务类型"].ToString()
                                        }
                                    }
                                };
                                result.Add(log);
                            }
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch
            {
                if (conn != null) conn.Close();
                return result;
            }
        }
        // 查询历史查询
        public HisLogResult GetHisLogInfo(string business, string user, string isTop, string hidden, string start, string end, string from, string to)
        {
            // total and logList are filled only after both queries succeed; on any error the
            // result carries msg and success stays unset.
            HisLogResult result = new HisLogResult();
            List<LogInfo> list = null;
            int total = 0;
            string typeSql = string.Empty;
            string userSql = string.Empty;
            string isTopSql = string.Empty;
            string hiddenSql = string.Empty;
            string pageLimit = string.Empty;
            string timeSql = string.Empty;
            // The time range and page bounds have no defaults here, unlike GetLogInfo, which falls
            // back to today.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end)
                || string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
            {
                result.msg = "user,start,end,from,to为必需参数";
                return result;
            }
            // 根据业务类型构造 typeSql
            if (!string.IsNullOrEmpty(business))
            {
                // The same business-to-filter mapping as in GetLogInfo, so both queries select the
                // same business types for a given name.
                if (business == "生产运行")
                {
                    typeSql = " and t5.业务类型 like '%水厂' ";
                }
                else if (business == "管网运行")
                {
                    typeSql = " and t5.业务类型 like '%营业所' ";
                }
                else
                {
                    typeSql = QuickSql.AndInQuot(business, "t5.业务类型");
                }
            }
            // As in GetLogInfo, this clause lands in the t6 subquery and only scopes the hide
            // entries to this login.
            userSql = QuickSql.AndInQuot(user, "登录名");
            if (!string.IsNullOrEmpty(isTop))
            {
                // An empty isTop adds no filter, so pinned and unpinned logs are both returned.
                isTopSql = QuickSql.Equal(isTop, "t5.是否置顶");
            }
            if (!string.IsNullOrEmpty(hidden))
            {
                // hidden "1" keeps logs with no hide entry for this user, and any other non-empty
                // value keeps logs that do have one; an empty value adds no filter.
                hiddenSql = hidden == "1" ? " and t6.日志编号 is null" : " and t6.日志编号 is not null";
            }
            // from and to are inclusive row positions after sorting newest first; from=1,to=20
            // gives the first page of twenty and from=21,to=40 the second.
            pageLimit = "pageIndex between @from and @to";
            // BETWEEN is inclusive at both ends, so logs published exactly at start or end are
            // included.
            timeSql = " and t5.发布时间 between @start and @end";

            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // The count query uses the same joins and filters as the page query but no
                    // paging, so total is the full number of matches across all pages.
                    string sqlText = string.Format(@"select count(*) from 
                                                    (select t3.*,t4.业务类型 from 
                                                    (select t1.编号,t1.发布内容,t1.发布时间,t1.发布人,t1.当班人员,t1.日志类型 as 日志编号,t2.日志类型,t2.业务类型 as 业务编号,t1.是否置顶,t1.是否删除 from 调度日志 t1 JOIN
                                                    日志类型 t2 
                                                    on t1.日志类型 = t2.编号) t3 join 业务类型 t4 
                                                    on t3.业务编号 = t4.编号) t5 
                                                    left join 
                                                    (select * from 日志置顶隐藏 
                                                    where 1=1 {0}) t6 
                                                    on t5.编号 = t6.日志编号 
                                                    where 1=1 and t5.是否删除 = 0 {1} {2} {3} {4}"
                                                , userSql, typeSql, isTopSql, hiddenSql, timeSql);
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        cmd.Parameters.AddWithValue("@start", start);
                        cmd.Parameters.AddWithValue("@end", end);
                        cmd.Parameters.AddWithValue("@from", from);
                        cmd.Parameters.AddWithValue("@to", to);
                        // The count runs first on the same command, so the parameters added above
                        // carry over to the page query when only CommandText changes.
                        total = QuickConvert.ToInt32(cmd.ExecuteScalar(),0);
                        // row_number numbers the filtered rows newest first, and the outer WHERE
                        // keeps only positions from..to. This query does not select 可见部门 or 交接班编号,
                        // so departs and dutyID stay unset in the history results.
                        sqlText = string.Format(@"select * from
                                            (select row_number() over(ORDER BY t7.发布时间 desc) AS pageIndex,* from 
                                            (select t5.*,t6.日志编号 as 隐藏编号 from 
                                            (select t3.*,t4.业务类型 from 
                                            (select t1.编号,t1.发布内容,t1.发布时间,t1.发布人,t1.当班人员,t1.日志类型 as 日志编号,t2.日志类型,t2.业务类型 as 业务编号,t1.是否置顶,t1.是否删除 from 调度日志 t1 JOIN
                                            日志类型 t2 
                                            on t1.日志类型 = t2.编号) t3 join 业务类型 t4 
                                            on t3.业务编号 = t4.编号) t5 
                                            left join 
                                            (select * from 日志置顶隐藏 
                                            where 1=1 {0}) t6 
                                            on t5.编号 = t6.日志编号 
                                            where 1=1 and t5.是否删除 = 0 {1} {2} {3} {4}) t7) t8
                                            where {5}"
                                                , userSql, typeSql, isTopSql, hiddenSql, timeSql, pageLimit);
                        cmd.CommandText = sqlText;
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            list = new List<LogInfo>();
                            LogInfo log = null;
                            while (reader.Read())
                            {
                                log = new LogInfo()
                                {
                                    id = QuickConvert.ToInt64(reader["编号"], 0),
                                    info = reader["发布内容"].ToString(),
                                    time = reader["发布时间"].ToString(),
                                    reporter = reader["发布人"].ToString(),
                                    onDuty = reader["当班人员"].ToString(),
                                    isTop = QuickConvert.ToInt32(reader["是否置顶"], 0) == 1 ? true : false,
                                    hidden = string.IsNullOrEmpty(reader["隐藏编号"].ToString()) ? false : true,
                                    type = new LogType()
                                    {
                                        id = QuickConvert.ToInt32(reader["日志编号"], 0),
                                        type = reader["日志类型"].ToString(),
                                        business = new BusinessType()
                                        {
                                            id = QuickConvert.ToInt32(reader["业务编号"], 0),
                                            type = reader["业务类型"].ToString()
                                        }
                                    }
                                };
                                list.Add(log);
                            }
                        }
                    }
                    conn.Close();
                }
                // Set only after the reader and connection are done, so a failure partway leaves
                // logList and total unset.
                result.logList = list;
                result.total = total;
                result.success = true;
                return result;
            }
            catch(Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        // 取消日志隐藏
        public OperResult ShowTopLogs(string logIds, string user)
        {
            // Removes this user's hide entries for the listed logs so they show again in this
            // user's queries.
            OperResult result = new OperResult();

            if(string.IsNullOrEmpty(logIds)|| string.IsNullOrEmpty(user))
            {
                result.msg = "logIds,user为必需参数";
                return result;
            }

            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // Entries are matched on both login and log id, so one user can never unhide
                    // logs for another.
                    string sqlText = string.Format("delete from 日志置顶隐藏 where 登录名 = @user and 日志编号 in ({0})", ListParameterNames("id", logIds));
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        cmd.Parameters.AddWithValue("@user", user);
                        AddListParameters(cmd, "id", logIds);
                        // The affected count is ignored; ids without a hide entry are skipped and
                        // the call still succeeds.
                        cmd.ExecuteNonQuery();
                        result.success = true;
                    }
                    conn.Close();
                }
                return result;
            }
            catch(Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Adds one hide entry per listed log for this user, all in one insert inside a
        /// transaction.
        /// </summary>
        public OperResult HideTopLogs(string logIds, string user)
        {
            OperResult result = new OperResult();
            if (string.IsNullOrEmpty(logIds) || string.IsNullOrEmpty(user))
            {
                result.msg = "logIds,user为必需参数";
                return result;
            }
            string valueSql = string.Empty;
            // The split here only counts entries; the values themselves are trimmed and bound by
            // AddListParameters.
            string[] ids = logIds.Split(new char[] { ',' });
            int index = 0;
            foreach (string id in ids) {
                // For "5,9" this builds "(@id0,@user),(@id1,@user)"; the comma is skipped after
                // the last tuple. The numbering must match the "@id"+i names that
                // AddListParameters creates.
                valueSql += string.Format("(@id{0},@user)", index);
                if (index != ids.Length - 1) valueSql += ",";
                index++;
            }
            SqlConnection conn = null;
            SqlTransaction trans = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sqlText = string.Format("insert into 日志置顶隐藏(日志编号,登录名) values{0}", valueSql);
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The transaction starts after the command exists, so it is attached
                        // through cmd.Transaction rather than by creating the command from it.
                        using (trans = conn.BeginTransaction())
                        {
                            cmd.Transaction = trans;
                            cmd.CommandText = sqlText;
                            cmd.Parameters.AddWithValue("@user", user);
                            AddListParameters(cmd, "id", logIds);
                            // Committed only when every id produced a row; otherwise the whole
                            // batch is rolled back.
                            if (cmd.ExecuteNonQuery() == ids.Length)
                            {
                                trans.Commit();
                                result.success = true;
                            }
                            else
                            {
                                trans.Rollback();
                                result.msg = "插入记录失败";
                            }
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch(Exception ex)
            {
                // Rolls back only a transaction that has not yet been committed or rolled back.
                if (trans != null && trans.Connection != null) trans.Rollback();
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        // 发表日志
        public OperResult SendLog(Stream stream)
        {
            // Reads a form-encoded request body, not query-string arguments, and inserts one log
            // at the server's current time.
            OperResult result = new OperResult();
            SqlConnection conn = null;
            try
            {
                string info, logTypeId, business, isTop, user , onDuty , departs, dutyID;
                // The body is decoded with Encoding.Default before ParseQueryString splits it into
                // fields, so the client's bytes must match that encoding.
                using (StreamReader reader = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection requesParams = HttpUtility.ParseQueryString(reader.ReadToEnd());
                    info = requesParams["info"];
                    logTypeId = requesParams["logTypeId"];
                    business = requesParams["business"];
                    isTop = requesParams["isTop"];
                    user = requesParams["user"];
                    onDuty = requesParams["onDuty"];
                    departs = requesParams["departs"];
                    dutyID = requesParams["dutyID"];
                }
                // A missing dutyID is stored as -1.
                if (string.IsNullOrEmpty(dutyID))
                {
                    dutyID = "-1";
                }
                // info, user, onDuty and departs are optional and stored as empty strings when
                // absent; these three fields are not.
                if (string.IsNullOrEmpty(logTypeId) || string.IsNullOrEmpty(business) || string.IsNullOrEmpty(isTop))
                {
                    result.msg = "logTypeId,business,isTop为必需参数";
                    return result;
                }
                // Only "1" and "0" are accepted, which matches the == 1 test GetLogInfo uses to
                // set isTop.
                if(isTop != "1" && isTop != "0")
                {
                    result.msg = "isTop值为1 或 0";
                    return result;
                }
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // 是否删除 is fixed at 0 so a new log passes the 是否删除 = 0 filter of both read
                    // queries.
                    string sqlText = @"insert into 调度日志(发布内容,发布时间,发布人,当班人员,日志类型,是否置顶,是否删除,可见部门,交接班编号) values(@info,@time,@user,@onDuty,@logTypeId,@isTop,0,@departs,@dutyID)";
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        cmd.Parameters.AddWithValue("@info", info ?? string.Empty);
                        cmd.Parameters.AddWithValue("@time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        cmd.Parameters.AddWithValue("@user", user ?? string.Empty);
                        cmd.Parameters.AddWithValue("@onDuty", onDuty ?? string.Empty);
                        cmd.Parameters.AddWithValue("@logTypeId", logTypeId);
                        cmd.Parameters.AddWithValue("@isTop", isTop);
                        cmd.Parameters.AddWithValue("@departs", departs ?? string.Empty);
                        cmd.Parameters.AddWithValue("@dutyID", dutyID);
                        // Exactly one affected row counts as success; anything else leaves the
                        // failure text in msg.
                        if(cmd.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                        else
                        {
                            result.msg = "插入记录失败";
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch(Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        // 删除日志
        public OperResult DeleteLog(string logIds)
        {
            // Soft-deletes logs by setting 是否删除, which removes them from GetLogInfo and
            // GetHisLogInfo without deleting rows.
            OperResult result = new OperResult();
            if (string.IsNullOrEmpty(logIds))
            {
                result.msg = "logIds为必需参数";
                return result;
            }
            // ids is used only for the count check below; the bound values come from
            // AddListParameters.
            string[] ids = logIds.Split(new char[] { ',' });
            SqlConnection conn = null;
            SqlTransaction trans = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sqlText = string.Format( @"update 调度日志 set 是否删除 = 1 where 编号 in ({0})", ListParameterNames("id", logIds) );
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        AddListParameters(cmd, "id", logIds);
                        // Parameters are added before the transaction begins; they are attached to
                        // the command, so the order does not matter.
                        using (trans = conn.BeginTransaction())
                        {
                            cmd.Transaction = trans;
                            // All or nothing: every listed id must update a row. For example,
                            // "4,4" updates one row against a count of two and is rolled back, and
                            // so is any list containing an unknown id.
                            if (cmd.ExecuteNonQuery() == ids.Length)
                            {
                                trans.Commit();
                                result.success = true;
                            }
                            else
                            {
                                trans.Rollback();
                                result.msg = "删除记录失败";
                            }
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch(Exception ex)
            {
                // Rolls back only a transaction that has not yet been committed or rolled back.
                if (trans != null && trans.Connection != null) trans.Rollback();
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        // 得到日志类型,业务类型
        public List<LogType> GetLogTypes(string business)
        {
            // Stays null when the query fails; an empty list means the query ran and found no
            // types.
            List<LogType> result = null;

            // Without a business name the filter is the always-true "1 = 1", so every log type of
            // every business is returned.
            string businessSql = "1 = 1";
            if (!string.IsNullOrEmpty(business))
            {
                businessSql = "t2.业务类型 = @business";
            }
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sqlText = string.Format("select t1.编号 as 日志编号,t1.日志类型,t2.编号 as 业务编号,t2.业务类型 from 日志类型 t1 join 业务类型 t2 on t1.业务类型 = t2.编号 where {0}", businessSql);
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlText;
                        // The parameter is added in both cases; with the "1 = 1" filter the query
                        // text does not refer to it.
                        cmd.Parameters.AddWithValue("@business", business ?? string.Empty);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            result = new List<LogType>();
                            LogType log = null;
                            while (reader.Read())
                            {
                                log = new LogType()
                                {
                                    id = QuickConvert.ToInt32(reader["日志编号"], 0),
                                    type = reader["日志类型"].ToString(),
                                    business = new BusinessType()
                                    {
                                        id = QuickConvert.ToInt32(reader["业务编号"], 0),
                                        type = reader["业务类型"].ToString()
                                    }
                                };
                                result.Add(log);
                            }
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch
            {
                if (conn != null) conn.Close();
                return result;
            }
        }
        /// <summary>
        /// Builds a two-level tree: the folders directly under the rules directory, each with the
        /// files directly inside it. Files at the top level and deeper subfolders are not listed.
        /// </summary>
        public CategoryResult GetRulesCategory()
        {
            CategoryResult result = new CategoryResult();
            try
            {
                string relativePath = "企业管理/规章制度";
                // The rules directory sits under the application's temp root and solution name,
                // the same base that RenameCategory and AddCategory use.
                string absolutePath = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, relativePath);

                // Folders are sorted by full path; they share one parent, so this orders them by
                // folder name.
                string[] directories = Directory.GetDirectories(absolutePath).OrderBy(x => x).ToArray();

                List<Category> categories = new List<Category>();
                foreach (string directory in directories)
                {
                    Category category = new Category();
                    category.name = Path.GetFileName(directory);
                    category.type = "folder";
                    category.path = directory;
                    // relativePath is relative to the solution folder, while path is absolute;
                    // RenameCategory expects the absolute path back.
                    category.relativePath = Path.Combine(relativePath, category.name);
                    category.children = new List<Category>();
                    string[] files = Directory.GetFiles(directory).OrderBy(x => x).ToArray();
                    foreach(string filepath in files)
                    {
                        Category fileCategory = new Category();
                        fileCategory.name = Path.GetFileNameWithoutExtension(filepath);
                        fileCategory.extension = Path.GetExtension(filepath);
                        fileCategory.path = filepath;
                        // For folder A and file x.pdf this gives "企业管理/规章制度/A/x.pdf", while name
                        // holds "x" and extension ".pdf".
                        fileCategory.relativePath = Path.Combine(relativePath, category.name, Path.GetFileName(filepath));
                        fileCategory.type = "file";
                        category.children.Add(fileCategory);
                    }
                    categories.Add(category);
                }
                result.success = true;
                result.categories = categories;
                return result;
            }
            catch(Exception ex)
            {
                // A missing rules directory makes GetDirectories throw, so the error text reaches
                // msg with success false.
                result.success = false;
                result.msg = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Renames a folder or a file given its absolute path. A file keeps its extension, so name
        /// is only the new base name.
        /// </summary>
        public CategoryResult RenameCategory(string type, string path, string name)
        {
            CategoryResult result = new CategoryResult();
            try
            {
                string rulesFolder = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "企业管理/规章制度");
                // The source must resolve to a location below the rules folder; the folder itself
                // and anything outside it are refused.
                if (!IsInsideFolder(rulesFolder, path))
                {
                    result.msg = "路径无效";
                    return result;
                }
                // dir keeps the trailing separator; for ".../规章制度/A/x.pdf" filename is "x.pdf" and
                // dir is ".../规章制度/A/".
                string filename = Path.GetFileName(path);
                string dir = path.Substring(0, path.Length - filename.Length);
                string newPath = "";
                if (type == "folder")
                {
                    // name may itself hold separators or "..", so the combined path is checked
                    // again before any move.
                    newPath = dir + name;
                    if (!IsInsideFolder(rulesFolder, newPath))
                    {
                        result.msg = "路径无效";
                        return result;
                    }
                    // An existing folder of the new name is reported rather than overwritten.
                    if(Directory.Exists(newPath))
                    {
                        result.msg = "已存在同名文件夹";
                        return result;
                    }
                    Directory.Move(path, newPath);
                }
                if(type == "file")
                {
                    string extension = Path.GetExtension(path);
                    // Continuing the example, renaming to "y" gives ".../规章制度/A/y.pdf".
                    newPath = dir + name + extension;
                    if (!IsInsideFolder(rulesFolder, newPath))
                    {
                        result.msg = "路径无效";
                        return result;
                    }
                    // An existing file of the new name is reported rather than overwritten.
                    if (File.Exists(newPath))
                    {
                        result.msg = "已存在同名文件";
                        return result;
                    }
                    File.Move(path, newPath);
                }
                result.success = true;
                result.categories = new List<Category>();
                // The returned entry carries only name, type and new path, with no relativePath or
                // children.
                result.categories.Add(new Category() { name = name, type = type, path = newPath });
                return result;
            }
            catch(Exception ex)
            {
                result.msg = ex.Message;
                return result;
            }

        }
        /// <summary>
        /// Creates one folder directly under the rules directory and returns it as an empty folder
        /// entry.
        /// </summary>
        public CategoryResult AddCategory(string name)
        {
            CategoryResult result = new CategoryResult();
            try
            {
                string rulesFolder = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "企业管理/规章制度");
                // Path.Combine returns name unchanged when name is rooted, so an absolute name
                // would point outside the rules folder; the check below refuses that.
                string newPath = Path.Combine(rulesFolder, name);
                if (!IsInsideFolder(rulesFolder, newPath))
                {
                    result.msg = "路径无效";
                    return result;
                }
                // An existing folder of that name is reported as a conflict rather than treated as
                // success.
                if(Directory.Exists(newPath))
                {
                    result.msg = "已存在同名文件夹";
                    return result;
                }
                Directory.CreateDirectory(newPath);
                result.success = true;
                result.categories = new List<Category>();
                // children is set to an empty list so the new entry has the same shape as the
                // folder entries GetRulesCategory returns.
                result.categories.Add(new Category() { name = name, type = "folder", path = newPath, children = new List<Category>() });
                return result;
            }
            catch (Exception ex)
            {
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// GetFullPath resolves ".." segments in both paths before comparing. The root gets exactly
        /// one trailing separator, so a sibling such as "规章制度2" fails the prefix test, and so does
        /// the root itself. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string candidate)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(candidate);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static string ListParameterNames(string prefix, string values)
        {
            string[] items = (values ?? string.Empty).Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = "@" + prefix + i;
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Creates the parameters that ListParameterNames names, using the same split so the counts
        /// match. Each value is trimmed, so " 8" is bound as "8", and values are bound as strings.
        /// </summary>
        private static void AddListParameters(SqlCommand cmd, string prefix, string values)
        {
            string[] items = (values ?? string.Empty).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                cmd.Parameters.AddWithValue("@" + prefix + i, items[i].Trim());
            }
        }
    }
}
