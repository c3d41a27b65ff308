/*
 * Wraps SQL Server access for the server and implements organisation and user maintenance on
 * flow_groups, flow_users and flow_user_role. There are three core executors: non-query,
 * scalar-as-string and DataTable. Each has optional connection-string and SqlParameter overloads,
 * defaults to ConnectionStringManager.WorkflowConnectionString, and follows one path: tag the log
 * with the caller's method name, log the statement with the password masked, run it on a fresh
 * connection, and on failure write the error log and rethrow. The maintenance methods store their
 * statement in the shared sql member and then run it through those executors. The unit hierarchy
 * lives in 编码 as dash-joined IDs, with 级别 equal to the number of dashes in a unit's own code;
 * AddOU writes it that way and DeleteOU relies on it. Some reads add missing columns to flow_users
 * before querying.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using System.Data.SqlClient;
using System.Data;
using PeldaviaCommonFun;
using CityServer.Lawer;

namespace CityServer.OMS
{
    /// <summary>
    /// 数据库操作类
    /// </summary>
    public partial class DbOper
    {
        /// <summary>
        /// 隐藏连接字符串中的密码（用于日志）
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        private static string HidePassword(string connString)
        {
            // Parses the string, masks a non-empty password and returns the rebuilt text; any
            // parse failure yields an empty string, so a malformed connection string shows up
            // blank in the logs instead of throwing from the logging path.
            try
            {
                // SqlConnectionStringBuilder maps keyword synonyms such as pwd onto Password, so
                // one check covers all spellings.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connString);
                if (!string.IsNullOrEmpty(builder.Password)) builder.Password = "******";
                return builder.ConnectionString;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string sql)
        {
            // Caller name used in the log tag; it stays "?" if the stack walk fails, and the empty
            // catch keeps this logging aid from ever blocking the query.
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                // Frame 0 is this method and frame 1 its caller, so log entries are tagged with
                // the name of whoever called the executor.
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(ConnectionStringManager.WorkflowConnectionString));

            // The operation-log entry above is written before the connection opens, so statements
            // that later fail or hang still appear there; failures are also written to ErrorLoger.
            try
            {
                // Each call opens and disposes its own connection, so no connection or state is
                // kept between calls.
                using (SqlConnection sqlcon = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    // Open failures such as an unreachable server or bad credentials land in the
                    // same catch as query errors and are logged with the masked string.
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        // Returns the row count SQL Server reports for INSERT, UPDATE or DELETE;
                        // for other statements such as DDL the value is -1.
                        return comm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(ConnectionStringManager.WorkflowConnectionString));
                // Callers receive a plain Exception carrying only the message, so the original
                // SqlException type and stack are not available upstream.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行单条sql语句，返回object对象
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static string ExecuteScalar(string sql)
        {
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                // Same caller lookup as above; the tag names the method that asked for the scalar.
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(ConnectionStringManager.WorkflowConnectionString));

            try
            {
                using (SqlConnection sqlcon = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        object obj = comm.ExecuteScalar();
                        // A missing row (null) and a SQL NULL (DBNull) both come back as null;
                        // otherwise the first column of the first row is returned as text.
                        // Convert.ToInt32 turns null into 0, while int.Parse throws on it.
                        if (obj != null && obj != DBNull.Value) return obj.ToString();
                        else return null;
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(ConnectionStringManager.WorkflowConnectionString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行单条sql语句，返回DataTable对象
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string sql)
        {
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(ConnectionStringManager.WorkflowConnectionString));

            try
            {
                // The table is created before connecting; a query with no rows still returns it
                // with the result's columns and zero rows.
                DataTable table = new DataTable();
                using (SqlConnection sqlcon = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        using (SqlDataAdapter sda = new SqlDataAdapter(comm))
                        {
                            // Fill on an already open connection leaves it open, and the enclosing
                            // using closes it.
                            sda.Fill(table);
                        }
                    }
                }
                return table;
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(ConnectionStringManager.WorkflowConnectionString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string sql, string connString)
        {
            // Same flow as the default-connection overload, but against a caller-supplied
            // connection string and under the "SQL2|" tag, which separates these calls in the
            // logs.
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL2|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));

            try
            {
                // A null or malformed connString fails here or at Open and ends in the catch,
                // where HidePassword logs an unparsable string as empty.
                using (SqlConnection sqlcon = new SqlConnection(connString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        return comm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL2|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行单条sql语句，返回object对象
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static string ExecuteScalar(string sql, string connString)
        {
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL2|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));

            try
            {
                // No parameter list here, so any value must already be written into the SQL text.
                using (SqlConnection sqlcon = new SqlConnection(connString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        object obj = comm.ExecuteScalar();
                        if (obj != null && obj != DBNull.Value) return obj.ToString();
                        else return null;
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL2|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行单条sql语句，返回DataTable对象
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string sql, string connString)
        {
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL2|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));

            try
            {
                DataTable table = new DataTable();
                using (SqlConnection sqlcon = new SqlConnection(connString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        using (SqlDataAdapter sda = new SqlDataAdapter(comm))
                        {
                            sda.Fill(table);
                        }
                    }
                }
                return table;
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL2|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行sql语句(带参数)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string sql, SqlParameter[] sqlParameters)
        {
            // Delegates with the workflow connection. Because the overload below reads frame 1 for
            // its tag, calls routed through this wrapper are logged under "SQL2|" with this
            // wrapper's name as the caller.
            return ExecuteNonQuery(sql, ConnectionStringManager.WorkflowConnectionString, sqlParameters);
        }
        /// <summary>
        /// 执行单条sql语句(带参数)，返回object对象
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static string ExecuteScalar(string sql, SqlParameter[] sqlParameters)
        {
            // Same delegation as the non-query wrapper; null and DBNull results still map to null.
            return ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, sqlParameters);
        }
        /// <summary>
        /// 执行单条sql语句(带参数)，返回DataTable对象
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string sql, SqlParameter[] sqlParameters)
        {
            // Same delegation; the DataTable comes back empty, not null, when nothing matches.
            return ExecuteDataTable(sql, ConnectionStringManager.WorkflowConnectionString, sqlParameters);
        }
        /// <summary>
        /// 执行sql语句(带参数)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connString"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string sql, string connString, SqlParameter[] sqlParameters)
        {
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL2|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));

            try
            {
                using (SqlConnection sqlcon = new SqlConnection(connString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        // A null array throws here and is reported through the catch. Null entries
                        // are skipped, which lets a caller pre-size an array and fill some slots
                        // later, as AddOU does.
                        foreach(SqlParameter parameter in sqlParameters)
                        {
                            // Contains(object) compares the object itself, not its name, so one
                            // instance listed twice is added once.
                            if(parameter != null && !comm.Parameters.Contains(parameter))
                            {
                                // SqlClient treats a C# null value as a missing argument, so it is
                                // replaced with DBNull.Value to send SQL NULL; this writes into
                                // the caller's SqlParameter object.
                                if (parameter.Value == null) parameter.Value = DBNull.Value;
                                comm.Parameters.Add(parameter);
                            }
                        }

                        int result = comm.ExecuteNonQuery();
                        // A SqlParameter can belong to only one parameter collection at a time.
                        // Clearing detaches the caller's objects so the same array can be passed
                        // to a later call, as EditOneOUInfo and GetSite do.
                        comm.Parameters.Clear();
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL2|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行单条sql语句，返回object对象(带参数)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connString"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static string ExecuteScalar(string sql, string connString, SqlParameter[] sqlParameters)
        {
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL2|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));

            try
            {
                using (SqlConnection sqlcon = new SqlConnection(connString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        foreach (SqlParameter parameter in sqlParameters)
                        {
                            if (parameter != null && !comm.Parameters.Contains(parameter))
                            {
                                if (parameter.Value == null) parameter.Value = DBNull.Value;
                                comm.Parameters.Add(parameter);
                            }
                        }

                        object obj = comm.ExecuteScalar();
                        // Cleared before the result is checked, so the parameters are released
                        // whether the value is null or not.
                        comm.Parameters.Clear();
                        if (obj != null && obj != DBNull.Value) return obj.ToString();
                        else return null;
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL2|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行单条sql语句，返回DataTable对象(带参数)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connString"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string sql, string connString, SqlParameter[] sqlParameters)
        {
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            //服务流程日志
            OperationLoger.WriteLog("SQL2|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));

            try
            {
                DataTable table = new DataTable();
                using (SqlConnection sqlcon = new SqlConnection(connString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand(sql, sqlcon))
                    {
                        foreach (SqlParameter parameter in sqlParameters)
                        {
                            if (parameter != null && !comm.Parameters.Contains(parameter))
                            {
                                if (parameter.Value == null) parameter.Value = DBNull.Value;
                                comm.Parameters.Add(parameter);
                            }
                        }
                        using (SqlDataAdapter sda = new SqlDataAdapter(comm))
                        {
                            sda.Fill(table);
                        }
                        // Cleared only after Fill, because the adapter runs the command and needs
                        // the parameters bound until then.
                        comm.Parameters.Clear();
                    }
                }
                return table;
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL2|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行sql语句列表
        /// </summary>
        /// <param name="sqlList"></param>
        public static void ExecuteNonQuery(List<string> sqlList)
        {
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            // All statements share one connection but no transaction, so each commits on its own:
            // if statement 3 of 5 fails, statements 1 and 2 stay applied and 4 and 5 never run.
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand())
                    {
                        comm.Connection = sqlcon;
                        for (int i = 0; i < sqlList.Count; i++)
                        {
                            // Each statement is logged just before it runs, and the shared sql
                            // member then holds the one being executed, which the catch writes to
                            // the error log. An empty list opens the connection and runs nothing.
                            sql = sqlList[i];
                            //服务流程日志
                            OperationLoger.WriteLog("SQL|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(ConnectionStringManager.WorkflowConnectionString));
                            // One command object is reused by swapping CommandText; it carries no
                            // parameters, so every entry must be complete literal SQL.
                            comm.CommandText = sql;
                            comm.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(ConnectionStringManager.WorkflowConnectionString));
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 执行sql语句列表
        /// </summary>
        /// <param name="sqlList"></param>
        /// <param name="connString"></param>
        public static void ExecuteNonQuery(List<string> sqlList, string connString, out string errMsg)
        {
            // errMsg starts empty and is set only in the catch, so an empty value after return
            // means every statement ran. This overload reports failures through errMsg instead of
            // throwing.
            errMsg = "";
            string methodName = "?";
            try
            {
                StackTrace ss = new StackTrace();
                methodName = ss.GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }

            try
            {
                using (SqlConnection sqlcon = new SqlConnection(connString))
                {
                    sqlcon.Open();
                    using (SqlCommand comm = new SqlCommand())
                    {
                        comm.Connection = sqlcon;
                        for (int i = 0; i < sqlList.Count; i++)
                        {
                            sql = sqlList[i];
                            //服务流程日志
                            OperationLoger.WriteLog("SQL2|" + methodName, "SQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));
                            comm.CommandText = sql;
                            comm.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                ErrorLoger.WriteLog("SQL2|" + methodName, "错误信息：\r\n" + ex.Message + "\r\n\r\nSQL语句：\r\n" + sql + "\r\n\r\n连接字符串：\r\n" + HidePassword(connString));
                // Only the message is handed back; the failing statement and connection details go
                // to the error log.
                errMsg = ex.Message;
            }
        }

        /// <summary>
        /// 执行sql语句列表
        /// </summary>
        /// <param name="sqlList"></param>
        /// <param name="connString"></param>
        public static void ExecuteNonQuery(List<string> sqlList, string connString)
        {
            string errMsg;

            // Turns the errMsg result back into an exception, so callers of this overload get
            // throw-on-failure like the other executors; statements that ran before the failure
            // remain applied.
            ExecuteNonQuery(sqlList, connString, out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new Exception(errMsg);
            }
        }
        /// <summary>
        /// 获取系统管理员（弃用）
        /// </summary>
        /// <returns></returns>
        public static DataTable GetOMSManager()
        {
            // Active users in the group named '运维管理登录权限', one row per matching role link, ordered
            // by user ID.
            sql = @"select t1.* from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3
                                where t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID and t1.状态 = '正常'
                                and t3.名称 = '运维管理登录权限'
                                order by t1.用户ID";
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 运维管理用户验证
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public static int CheckUser(string loginName, string password, string role)
        {
            // All three parameters are always sent; the query without a role does not reference
            // @role, and SQL Server accepts an unused parameter.
            SqlParameter param1 = new SqlParameter("@loginName", loginName);
            SqlParameter param2 = new SqlParameter("@password", password);
            SqlParameter param3 = new SqlParameter("@role", role);

            // FixTables runs before every check.
            FixTables();

            // With a role, the user must also be linked to a group of 类型 2 with that exact name;
            // without one, only 工号, password and 状态 '正常' are checked.
            if (!string.IsNullOrEmpty(role))
                sql = @"select COUNT(*) from flow_users t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3
                        where t1.工号 = @loginName and t1.PASSWORD = @password
                        and t3.名称 = @role
                        and t1.用户ID = t2.用户ID
                        and t2.机构ID = t3.机构ID
                        and t3.类型 = 2
                        and t1.状态 = '正常'";
            else
                sql = @"select COUNT(*) from flow_users where 工号 = @loginName and PASSWORD = @password and 状态 = '正常'";
            // Returns the match count, so 0 means no match; with a role the value can exceed 1
            // when the user is linked to more than one group matching that name.
            return Convert.ToInt32(ExecuteScalar(sql, new SqlParameter[] { param1, param2, param3 }));
        }
        /// <summary>
        /// 获取站点资源
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public static DataTable GetSite(string loginName)
        {
            // Starts as an empty table without columns, which is what callers get when the
            // extension table is absent.
            DataTable temp = new DataTable();
            SqlParameter[] prams = new SqlParameter[2];
            prams[0] = new SqlParameter("@name", "CIV_门户_用户信息扩展表");
            prams[1] = new SqlParameter("@工号", loginName);

            // sysobjects type 'U' limits the check to user tables, so the portal join below runs
            // only on databases that contain CIV_门户_用户信息扩展表.
            sql = @"select count(*) from sysobjects where name = @name and type = 'U'";
            if (int.Parse(ExecuteScalar(sql, prams)) > 0)
            {
                sql = "select t4.用户ID,t3.* from CIV_门户_用户信息扩展表 t1,CIV_门户_企业信息表 t2,CIV_门户_站点资源表 t3,flow_users t4 where t1.所属企业ID = t2.ID and t2.站点ID = t3.ID and t1.用户ID = t4.用户ID and t4.工号 = @工号 and t4.状态 = '正常'";
                // Reuses the same array, including @name, which this query does not use; reuse
                // works because each executor clears its parameters after running. Rows hold 用户ID
                // plus every site-resource column.
                temp = ExecuteDataTable(sql, prams);
            }

            return temp;
        }

        /// <summary>
        /// 获取机构树状结构
        /// </summary>
        /// <returns></returns>
        public static DataTable GetOUTree()
        {
            // Only 类型 1 rows, the same type AddOU inserts. Rows are ordered by indexorder then ID,
            // and the hierarchy itself is read from 编码 and 级别.
            sql = "select 机构ID,名称,编码,级别,visible from flow_groups t where 类型 = 1 order by indexorder,机构ID";
            return ExecuteDataTable(sql);
        }
        /// <summary>
        /// 获取机构列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetOUList()
        {
            // Same rows as GetOUTree but ordered by 级别 first, so every shallower unit precedes
            // deeper ones.
            sql = "select 机构ID,名称,编码,级别,visible from flow_groups t where 类型 = 1 order by 级别,indexorder,机构ID";
            return ExecuteDataTable(sql);
        }
        /// <summary>
        /// 新增机构
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="OUName"></param>
        /// <param name="description"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public static int AddOU(string pid, string OUName, string description, string comment)
        {
            // The new ID is used both as the row's 机构ID and as the last segment of its 编码.
            int MaxID = GetMaxPlusOne("flow_groups", "机构ID");
            int vargFlowId = MaxID;
            string vargOUCode = "";
            string curProcessNum = "";
            // A pid of -1 is treated as parent 1 before the parent lookup.
            if (pid == "-1")
            {
                pid = "1";
            }
            // Five slots, but slot 4 stays null until after the parent-code query; the executor
            // skips null entries, so that query runs with the first four.
            SqlParameter[] prams = new SqlParameter[5];
            prams[0] = new SqlParameter("@pid", pid);
            prams[1] = new SqlParameter("@OUName", OUName);
            prams[2] = new SqlParameter("@description", description);
            prams[3] = new SqlParameter("@comment", comment);

            // The parent must exist: if no row matches, vargOUCode is null and the depth
            // calculation on the next line throws.
            vargOUCode = ExecuteScalar(@"select 编码 from flow_groups where 机构ID = @pid", prams);
            // Depth is the number of '-' in the parent code. For example, parent code "1-5" has
            // one dash, so with MaxID 12 the new unit gets code "1-5-12" and 级别 2. This keeps 级别
            // equal to the dash count of a unit's own code.
            curProcessNum = ((vargOUCode.Length - vargOUCode.Replace("-", "").Length)).ToString();
            prams[4] = new SqlParameter("@OUCode", vargOUCode + "-" + MaxID);
            sql = @"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible) values({0},@OUName,'1'," +
                "@OUCode,@description,'{1}',@comment,'9999','all')";
            // Only the integer ID and level go through string.Format, and text values stay
            // parameters; {1} sits inside quotes, so the level is written as a literal such as
            // '2'.
            sql = string.Format(sql, MaxID, Convert.ToInt32(curProcessNum) + 1);
            ExecuteNonQuery(sql, prams);

            // Runs only after the insert succeeded, because a failed insert throws out of
            // ExecuteNonQuery first.
            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", vargFlowId);

            return vargFlowId;
        }
        /// <summary>
        /// 获取机构信息详情
        /// </summary>
        /// <param name="OUID"></param>
        /// <returns></returns>
        public static DataTable GetOneOUInfo(string OUID)
        {
            SqlParameter[] prams = new SqlParameter[1];
            prams[0] = new SqlParameter("@pid", OUID);
            // One row for an existing ID, an empty table otherwise.
            sql = @"select * from flow_groups t where 机构ID = @pid";
            return ExecuteDataTable(sql, prams);
        }

        /// <summary>
        /// 根据机构名称获取机构ID
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetOUID(string name)
        {
            SqlParameter[] prams = new SqlParameter[1];
            prams[0] = new SqlParameter("@name", name);
            // Matches 名称 in any flow_groups row regardless of 类型. With duplicate names the first
            // returned row's ID wins, and no match yields "".
            sql = @"select 机构ID from flow_groups t where 名称=@name";
            object result = ExecuteScalar(sql, prams);
            if (result == null) return "";
            return result.ToString();
        }
        /// <summary>
        /// 编辑机构信息
        /// </summary>
        /// <param name="OUID"></param>
        /// <param name="OUName"></param>
        /// <param name="description"></param>
        /// <param name="comment"></param>
        public static void EditOneOUInfo(string OUID, string OUName, string description, string comment)
        {
            SqlParameter[] parameters = new SqlParameter[4];
            parameters[0] = new SqlParameter("@OUID", OUID);
            parameters[1] = new SqlParameter("@OUName", OUName);
            parameters[2] = new SqlParameter("@description", description);
            parameters[3] = new SqlParameter("@comment", comment);

            // The old name is read before the update because it is the value searched for when
            // rewriting names stored in the configured work-order tables below; the same array is
            // then reused for the update.
            string oldOUName = ExecuteScalar("select 名称 from flow_groups where 机构ID = @OUID", parameters);

            sql = "update flow_groups set 名称 = @OUName,描述 = @description,备注 = @comment where 机构ID = @OUID";
            // The rename stands on its own; the follow-up rewrites are best effort and their
            // failures do not undo it.
            ExecuteNonQuery(sql, parameters);

            List<TableFieldName> tableFieldNames = new List<TableFieldName>();

            try
            {
                // Each config row names a table and column with 形态 '本人部门'. A row that cannot be
                // read is logged with its index and skipped, and if the whole query fails the list
                // stays empty, so only the flow_groups rename happens.
                DataTable dtConfig = ExecuteDataTable("select 表名,字段名 from 工单表字段配置表 where 形态 = '本人部门'");
                for (int i = 0; i < dtConfig.Rows.Count; i++)
                {
                    try
                    {
                        tableFieldNames.Add(new TableFieldName(dtConfig.Rows[i]["表名"].ToString(), dtConfig.Rows[i]["字段名"].ToString()));
                    }
                    catch (Exception ex)
                    {
                        ErrorLoger.WriteLog("SQL|EditOneOUInfo-1-" + i.ToString() + "-Error", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLoger.WriteLog("SQL|EditOneOUInfo-2-Error", ex.Message);
            }

            //根据上述数据修改工单表内容
            for (int k = 0; k < tableFieldNames.Count; k++)
            {
                // ExistField filters out config entries whose table or column is not present.
                // FixNameSQL builds the statement from the table, column, old name and new name.
                if (ExistField(tableFieldNames[k].tableName, tableFieldNames[k].fieldName))
                {
                    sql = FixNameSQL(tableFieldNames[k].tableName, tableFieldNames[k].fieldName, oldOUName, OUName);
                    try
                    {
                        ExecuteNonQuery(sql);
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged with its SQL and index k and does not stop the
                        // remaining tables.
                        ErrorLoger.WriteLog("SQL|EditOneOUInfo-3-" + k.ToString() + "-Error", sql + "，错误信息是：" + ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// 删除机构
        /// </summary>
        /// <param name="oldOUID"></param>
        /// <returns></returns>
        public static int DeleteOU(string oldOUID)
        {
            // Accepts a comma-separated list; IDs are handled in order, and each is checked and
            // deleted before the next is read.
            string[] ouIDArr = oldOUID.Split(',');
            for (int i = 0; i < ouIDArr.Length; i++)
            {
                string ouid = ouIDArr[i];
                SqlParameter[] prams = new SqlParameter[1];
                prams[0] = new SqlParameter("@OUID", ouid);
                string oldOUCode = "";
                // An unknown ID leaves oldOUCode null, which throws on the next line.
                oldOUCode = ExecuteScalar(@"select 编码 from flow_groups where 机构ID = @OUID", prams);
                // Depth equals the unit's own 级别 under AddOU's rule, so direct children have 级别
                // depth+1 and a code starting with this code plus '-'. For example, code "1-5-12"
                // gives depth 2 and counts 级别 3 rows matching "1-5-12-%".
                int depth = (oldOUCode.Length - oldOUCode.Replace("-", "").Length);
                sql = string.Format(@"select count(*) from flow_groups where 类型 = 1 and 级别 = {0} and 编码 like @OUCodePattern", depth + 1);
                int num = 0;
                // A separate parameter array is built because the pattern parameter has its own
                // name and value.
                num = Convert.ToInt32(ExecuteScalar(sql, new SqlParameter[] { new SqlParameter("@OUCodePattern", oldOUCode + "-%") }));
                if (num > 0)
                {
                    // Returns 1 when child units exist and 2 when members remain, at the first
                    // blocked ID; IDs earlier in the list are already deleted and stay deleted.
                    return 1;
                }
                sql = @"select count(*) from flow_user_role where 机构ID = @OUID";
                int num2 = 0;
                num2 = Convert.ToInt32(ExecuteScalar(sql, prams));
                if (num2 > 0)
                {
                    return 2;
                }
                sql = @"delete flow_groups where 机构ID = @OUID";
                ExecuteNonQuery(sql, prams);
            }
            // Reached only when every listed ID passed both checks and was deleted.
            return 0;
        }
        /// <summary>
        /// 获取机构用户列表
        /// </summary>
        /// <param name="OUID"></param>
        /// <returns></returns>
        public static DataTable GetOneOUUserList(string OUID)
        {
            SqlParameter[] prams = new SqlParameter[1];
            prams[0] = new SqlParameter("@OUID", OUID);
            // Before listing users, adds the ddid, wxid and mark columns to flow_users if they are
            // missing; the account in the workflow connection string therefore needs ALTER rights
            // the first time.
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='ddid'";
            object obj = ExecuteScalar(sql);
            if (int.Parse(obj.ToString()) == 0)
            {
                sql = @"alter table [dbo].[flow_users] add ddid varchar(50)";
                ExecuteNonQuery(sql);
            }

            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='wxid'";
            obj = ExecuteScalar(sql);
            if (int.Parse(obj.ToString()) == 0)
            {
                sql = @"alter table [dbo].[flow_users] add wxid varchar(50)";
                ExecuteNonQuery(sql);
            }

            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='mark'";
            obj = ExecuteScalar(sql);
            if (int.Parse(obj.ToString()) == 0)
            {
                sql = @"alter table [dbo].[flow_users] add mark varchar(2000)";
                ExecuteNonQuery(sql);
            }

            string condition = "";
            // The 状态 filter is added only when that column exists. COUNT(*) always returns a
            // number, so int.Parse gets a value here.
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='状态'";
            obj = ExecuteScalar(sql);
            if (int.Parse(obj.ToString()) > 0)
                condition = " and t1.状态 = '正常'";

            // An empty OUID lists users of all units; @OUID is still sent and goes unused.
            if (!string.IsNullOrEmpty(OUID))
            {
                condition += " and 机构ID = @OUID";
            }
            DataTable dtTemp = ExecuteDataTable("select t1.* from flow_users t1,flow_user_role t2  where t1.用户ID = t2.用户ID " + condition + " and INDEXORDER=0", prams);
            // If any listed user still has INDEXORDER 0, every such user in flow_users, not only
            // this unit's, gets INDEXORDER = 用户ID, so the final sort places them by ID.
            if (dtTemp.Rows.Count > 0)
            {
                ExecuteNonQuery("update flow_users set INDEXORDER = 用户ID  where INDEXORDER=0");
            }

            // Queried again after that update so the returned rows carry the new INDEXORDER; one
            // row per user-role link.
            sql = "select t1.* from flow_users t1,flow_user_role t2  where t1.用户ID = t2.用户ID " + condition + " order by t1.INDEXORDER ,t1.用户ID";
            return ExecuteDataTable(sql, prams);
        }


        /// <summary>
        /// 获取机构用户列表翻页查询
        /// </summary>
        /// <param name="OUID"></param>
        /// <returns></returns>
        public static DataTable GetOneOUUserListNew(string OUID, string start, string limit)
        {
            SqlParameter[] prams = new SqlParameter[1];
            prams[0] = new SqlParameter("@OUID", OUID);
            // Same missing-column additions as GetOneOUUserList, run on every page request.
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='ddid'";
            object obj = ExecuteScalar(sql);
            if (int.Parse(obj.ToString()) == 0)
            {
                sql = @"alter table [dbo].[flow_users] add ddid varchar(50)";
                ExecuteNonQuery(sql);
            }

            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='wxid'";
            obj = ExecuteScalar(sql);
            if (int.Parse(obj.ToString()) == 0)
            {
                sql = @"alter table [dbo].[flow_users] add wxid varchar(50)";
                ExecuteNonQuery(sql);
            }
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='mark'";
            obj = ExecuteScalar(sql);
            if (int.Parse(obj.ToString()) == 0)
            {
                sql = @"alter table [dbo].[flow_users] add mark varchar(2000)";
                ExecuteNonQuery(sql);
            }

            // start and limit are concatenated into the SQL text, so each must first parse as an
            // Int32; the parsed value is discarded and the original string is what gets inserted.
            try
            {
                Convert.ToInt32(start);
            }
            catch (Exception ex)
            {
                throw new Exception("start不是数值类型！");
            }

            try
            {
                Convert.ToInt32(limit);
            }
            catch (Exception ex)
            {
                throw new Exception("limit不是数值类型！");
            }

            // Rows are numbered by 用户ID among the unit's active members; start is how many rows to
            // skip and limit the page size. For example, start 20 and limit 10 return rows 21 to
            // 30.
            sql = @"select top " + limit + " * from (select ROW_NUMBER()over (order by t1.用户ID) n,t1.* from flow_users t1,flow_user_role t2 where 机构ID = @OUID and t1.用户ID = t2.用户ID and t1.状态 = '正常')t where t.n > " + start;

            return ExecuteDataTable(sql, prams);
        }
        /// <summary>
        /// 获取机构用户列表的总和（翻页查询使用）
        /// </summary>
        /// <param name="OUID"></param>
        /// <returns></returns>
        public static int GetOneOUUserListTotalProperty(string OUID)
        {
            SqlParameter[] prams = new SqlParameter[1];
            prams[0] = new SqlParameter("@OUID", OUID);
            // Counts the same inner set the paging query numbers, so the total matches the pages;
            // the ROW_NUMBER column does not affect the count.
            sql = @"select count(*) from (select ROW_NUMBER()over (order by t1.用户ID) n,t1.* from flow_users t1,flow_user_role t2 where 机构ID = @OUID and t1.用户ID = t2.用户ID and t1.状态 = '正常')t";
            return Convert.ToInt32(ExecuteScalar(sql, prams));
        }
        /// <summary>
        /// 根据关键字查询用户
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static DataTable FindUser(string key)
        {
            key = key.Replace("'", "''");
            SqlParameter[] prams = new SqlParameter[1];
            // Wrapped in % for a contains match on either 工号 or 名称.
            prams[0] = new SqlParameter("@key", "%" + key + "%");
            // Only 类型 1 units and active users; a user linked to several units appears once per
            // unit.
            sql = @"select t3.机构ID OUID,t3.名称 OUName,t1.工号 loginName,t1.名称 userName,t1.用户ID userID
                    from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3
                    where (t1.工号 like @key or t1.名称 like @key)
                    and t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 and t1.状态 = '正常'
                    order by OUID,userID";
            return ExecuteDataTable(sql, prams);
        }

        public static DataTable GetUserList()
        {
            // Active users only; GetUserListAll below returns users of every status.
            sql = "select 用户ID,名称,工号 from flow_users where 状态 = '正常'";
            return ExecuteDataTable(sql);
        }

        public static DataTable GetUserListAll()
        {
            sql = "select 用户ID,名称,工号 from flow_users";
            return ExecuteDataTable(sql);
        }

        public static DataTable GetLockUserList(string key)
        {
            // Both failNumber and openTime are read by the query below, so the count must be
            // exactly 2; otherwise an empty table without columns is returned.
            sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and (name = 'failNumber' or name = 'openTime')";
            if (int.Parse(ExecuteScalar(sql)) != 2) return new DataTable();

            SqlParameter[] prams = new SqlParameter[1];
            // Always created and sent, but referenced only when key is non-empty, so an empty key
            // lists every active user of 类型 1 units.
            prams[0] = new SqlParameter("@key", "%" + key + "%");

            string condition = "";
            if (!string.IsNullOrEmpty(key))
            {
                key = key.Replace("'", "''");
                condition = " and (t1.工号 like @key or t1.名称 like @key)";
            }


            sql = @"select 
                        t3.机构ID OUID, t3.名称 OUName, t1.工号 loginName, t1.名称 userName, t1.用户ID userID,t1.failNumber,t1.openTime
                    from FLOW_USERS t1,FLOW_USER_ROLE t2, FLOW_GROUPS t3
                    where t1.用户ID = t2.用户ID
                    and t2.机构ID = t3.机构ID
                    and t3.类型 = 1
                    and t1.状态 = '正常'                    
                    " + condition + @"
                    order by OUID,userID";
            return ExecuteDataTable(sql, prams);
        }

        /// <summary>
        /// 清除锁定
        /// </summary>
        /// <param name="userID"></param>
        public static void ClearLock(string userID)
        {
            SqlParameter param = new SqlParameter("@用户ID", userID);

            // Resets the failure counter and clears openTime. Users whose 状态 is not '正常' are left
            // untouched, and an unknown ID updates nothing without raising an error.
            sql = "update flow_users set failNumber = 0 ,openTime = NULL where 用户ID = @用户ID and 状态 = '正常'";

            ExecuteNonQuery(sql, new SqlParameter[]{param});
        }
    }
}
