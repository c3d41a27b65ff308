/*
 * Runs SQL against SQL Server through ADO.NET and reports failures through return values and an
 * out error string instead of exceptions. Nearly every entry point first passes its SQL through
 * format, which turns [$name$].[dbo]. references into real database names taken from
 * ConnectionStringManager. It then opens a short-lived connection, runs one command, and logs
 * errors and slow statements through Logger together with the client address from DBTool.
 * Overloads without a connection string fall back to bizConnString, and the DbPara overloads build
 * connections, commands and parameters through the static oper object. The failure value depends
 * on the method: -1, null, an empty DataTable or DataSet, or false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using CityServer.LogManager;
using System.Data.OracleClient;
using CityServer.Lawer.Database;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace CityServer.Lawer
{
    /// <summary>
    /// Holds no instance state. The only shared state is the static oper, dbType and the two public
    /// slow-log thresholds at the end of the class, which every call reads.
    /// </summary>
    public class DataBaseHelper
    {
        /// <summary>
        /// 核心数据库连接串
        /// </summary>
        private static string bizConnString
        {
            // Read on every access, never cached, so the next call sees any change in
            // ConnectionStringManager. An exception yields an empty string, and callers then fail
            // at Open, which they report through their own catch blocks.
            get
            {
                try
                {

                    return ConnectionStringManager.WorkflowConnectionString;

                }
                catch
                {
                    return "";

                }
            }
        }
        /// <summary>
        /// 把SQL中的数据库引用替换成实际的数据库名称
        /// 如：SELECT * FROM [$380224010001$].[dbo].[20180124141852] ==>
        /// SELECT * FROM [default].[dbo].[20180124141852]
        /// </summary>
        /// <param name="sql"></param>
        private  static void format(ref string sql)
        {
            try
            {
                // Null or empty SQL is returned unchanged, so the later empty-SQL checks in the
                // DbPara overloads still see it.
                if (string.IsNullOrEmpty(sql)) return;
                
                // Group 1 captures the name between the dollar signs, and the non-greedy match
                // keeps two references on one line separate. The reference only matches when
                // .[dbo]. follows it directly.
                string strregex = @"(?i)\[\$(.*?)\$\]\.\[dbo\]\.";

                
                MatchCollection mc = Regex.Matches(sql, strregex, RegexOptions.IgnoreCase);
         
                // When there is no reference, the SQL is left exactly as passed and nothing is
                // logged.
                if (mc.Count <= 0) return;

                // Replacements go into a copy, and only the final assignment hands the rewrite
                // back. If any lookup throws, the catch leaves the caller's SQL untouched.
                string newSql = sql;
                foreach (Match m in mc)
                {
                    
                    string currentdb = m.Groups[1].Value;
                    // Each captured name is looked up as a configuration key. A missing entry
                    // throws, the catch below turns that into a log line, and the statement then
                    // runs with its reference unchanged.
                    string connstring = ConnectionStringManager.GetConnString(currentdb);
                    if (string.IsNullOrEmpty(connstring))
                        throw new Exception("没有找到数据库连接配置项：" + currentdb + "，SQL：" + sql);

                    strregex = @";database='(.*?)';";
                    // The real name is the quoted value of a database='...' item with a semicolon
                    // on both sides in the connection string. For example, ...;database='Biz1';...
                    // gives Biz1. Brackets are trimmed so that they are not doubled when the name
                    // is wrapped again.
                    string truedb = Regex.Match(connstring, strregex, RegexOptions.IgnoreCase).Groups[1].Value;
                    truedb = truedb.Trim(new char[] { '[', ']' });
                    strregex = @"(?i)\[\$" + currentdb + @"\$\]\.\[dbo\]\.";
                    // Worked example: [$abc$].[dbo].T, with abc configured as database='Biz1',
                    // becomes [Biz1].[dbo].T. All occurrences of one reference are replaced at
                    // once, so when a name appears twice, the second pass finds nothing left to
                    // replace.
                    newSql = Regex.Replace(newSql, strregex, "[" + truedb + "].[dbo].", RegexOptions.IgnoreCase);

                }
                // A successful rewrite is logged as a tip showing the text before and after.
                Logger.Append("format", "DataBaseHelper", 1d, "tip", sql + "==>" + newSql, DBTool.GetClientIP());
                sql = newSql;
            }
            catch (Exception er)
            {
                // The error is swallowed here, so callers get no sign of it except the log entry.
                Logger.Append("format", "DataBaseHelper", 1d, "err", er.Message, DBTool.GetClientIP());
            }

        }
        /// <summary>
        /// 查询总记录数(SQLSERVER和ORACLE都适合)；采用核心库连接串
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static int GetRecordCount(string sql, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            // Wraps the query as a derived table, so select id from T becomes select count(*) from
            // (select id from T) temp. SQL Server rejects ORDER BY inside a derived table without
            // TOP, so such a query ends as -1. format has already run, so the second pass inside
            // ExecuteScalar finds nothing to replace.
            string sqlSTR = "select count(*) from (" + sql + ") temp";
            object scal = DataBaseHelper.ExecuteScalar(sqlSTR, out err);

            try
            {
                // A value counts only when the scalar is not null and no error text was set.
                // Otherwise the method falls through to -1, so -1 means failure while 0 is a real
                // empty count.
                if (scal != null && err == "")
                {
                    // COUNT(*) comes back as an int. Any conversion exception is turned into err
                    // and the -1 return.
                    return Convert.ToInt32(scal);
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return -1;
        }
        /// <summary>
        ///  查询总记录数(SQLSERVER和ORACLE都适合)；采用核心库连接串
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters">参数</param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static int GetRecordCount(string sql, System.Data.SqlClient.SqlParameter[] sqlParameters, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            string sqlSTR = "select count(*) from (" + sql + ") temp";
            // Same counting as above, against the core database. The parameterised ExecuteScalar
            // sends parameters whose values are null or empty strings as DBNull.
            object scal = DataBaseHelper.ExecuteScalar(sqlSTR, sqlParameters, out err);

            try
            {
                if (scal != null && err == "")
                {
                    return Convert.ToInt32(scal);
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return -1;
        }
        /// <summary>
        /// 查询总记录数(SQLSERVER和ORACLE都适合)；指定连接串
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="err"></param>
        /// <param name="connString">连接串</param>
        /// <returns></returns>
        public static int GetRecordCount(string sql, string connString, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            string sqlSTR = "select count(*) from (" + sql + ") temp";
            // Same counting, run on the given connection string without parameters and with
            // ExecuteScalar's 1800-second timeout.
            object scal = DataBaseHelper.ExecuteScalar(sqlSTR, connString, out err);

            try
            {
                if (scal != null && err == "")
                {
                    return Convert.ToInt32(scal);
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return -1;
        }
        /// <summary>
        /// 查询总记录数(SQLSERVER和ORACLE都适合)；指定连接串
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connString">连接串</param>
        /// <param name="sqlParameters">参数</param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static int GetRecordCount(string sql, string connString, System.Data.SqlClient.SqlParameter[] sqlParameters, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            string sqlSTR = "select count(*) from (" + sql + ") temp";
            // Same counting on the given connection string. Null or empty-string parameter values
            // are sent as DBNull, and the caller's SqlParameter objects are changed in place.
            object scal = DataBaseHelper.ExecuteScalar(sqlSTR, connString, sqlParameters, out err);

            try
            {
                if (scal != null && err == "")
                {
                    return Convert.ToInt32(scal);
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return -1;
        }
        /// <summary>
        /// 获取分页数据查询SQL语句：升序，起始数和结束数都包含
        /// </summary>
        public static string GetPagedQuerySql2(string sql, string orderField, int startNum, int endNum)
        {
            // Turns the inclusive end into the exclusive bound used by the five-argument overload.
            // startNum 11 and endNum 20 pass 21, giving rows 11 to 20. The order here is always
            // ascending.
            return GetPagedQuerySql2(sql, orderField, startNum, endNum + 1, false);
        }
        /// <summary>
        /// 获取分页数据查询SQL语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="orderField">排序字段</param>
        /// <param name="startNum">起始数</param>
        /// <param name="endNum">结束数</param>
        /// <param name="isDesc">是否降序</param>
        /// <returns>返回SQL语句</returns>
        public static string GetPagedQuerySql2(string sql, string orderField, int startNum, int endNum, Boolean isDesc)
        {

            /// 替换掉引用的数据库
            format(ref sql);

            string sqlSTR = "";
            string orderSTR = "";
            if (isDesc)
            {
                orderSTR = " desc ";
            }
            // row_number numbers the wrapped query by orderField, with desc appended when isDesc
            // is set. The outer filter keeps rows where r >= startNum and r < endNum, so startNum
            // 1 and endNum 11 return rows 1 to 10. Numbering starts at 1, and each result row
            // gains a leading column r.
            sqlSTR = "select * from (select row_number() over ( order by " + orderField + orderSTR + " ) r,* from (" + sql + ") t) t where t.r >= " + startNum + " and t.r < " + endNum;
            return sqlSTR;
        }

        public static bool ExcuteByDataTable(DataTable dt,  string tableName)
        {
            // Bulk-loads dt into the core database.
            return ExcuteByDataTable(dt, bizConnString, tableName);

        }
        public static bool ExcuteByDataTable(DataTable dt, string connString, string tableName)
        {
            try
            {
                // SqlBulkCopy is given an open connection it does not own. The using closes that
                // connection after the copy, whether WriteToServer succeeds or throws.
                using (SqlConnection destinationConnection = new SqlConnection(connString))
                {
                    destinationConnection.Open();

                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(destinationConnection))
                    {
                        // Rows are sent in batches of 1000 within a 60-second limit. With no
                        // column mappings, SqlBulkCopy matches DataTable columns to the
                        // destination by ordinal position, so dt's column order must match the
                        // table's.
                        bulkCopy.BatchSize = 1000;
                        bulkCopy.BulkCopyTimeout = 60;
                        bulkCopy.NotifyAfter = 10000;
                        // The name is wrapped in brackets, so pass a bare table name. A schema
                        // prefix would be bracketed together with the table name as a single
                        // identifier.
                        bulkCopy.DestinationTableName = "[" + tableName + "]";

                        bulkCopy.WriteToServer(dt);
                    }

                    return true;
                }
            }
            catch (Exception )
            {
                // Any failure, such as a missing table or a type mismatch, gives false with no
                // message and no log entry.
                return false;

            }
        }


        /// <summary>
        /// 执行SQL查询, 返回DataTable(ExecuteDataTable);使用of(string sql, out string err)-采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <returns>DataTable</returns>
        public static System.Data.DataTable ExecuteDataTable(string sql, out string err)
        {
            // Uses the core connection string and, through the three-argument overload, a
            // 90-second command timeout.
            return ExecuteDataTable(sql, bizConnString, out err);
        }

        /// <summary>
        /// 执行SQL查询，返回DataTable；可指定命令超时时间
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connString"></param>
        /// <param name="CommandTimeout">设置命令执行的超时时间（单位：秒）</param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static System.Data.DataTable ExecuteDataTable(string sql, string connString, int CommandTimeout, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            // err starts empty, so callers can test err == "" for success.
            err = "";
           
            try
            {
                // The clock starts before Open, so connection time counts toward the slow-query
                // threshold.
                DateTime begin = System.DateTime.Now;
                System.Data.DataTable dt = new DataTable();

                using (SqlConnection tempConn = new SqlConnection(connString))
                {
                    tempConn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, tempConn))
                    {
                        cmd.CommandTimeout = CommandTimeout;
                        /// 执行查询，填充输出表
                        using (System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd))
                        {
                            // Fill builds columns from the result schema, so a query with no rows
                            // still gives a table that has columns.
                            da.Fill(dt);
                        }
                    }
                }
                DateTime end = System.DateTime.Now;
                double times = end.Subtract(begin).TotalSeconds;
                // A slow query is logged only on success, measured against selectTimeOutValue (8
                // seconds unless changed). For example, a 9.2-second fill writes a tip.
                if (times >= selectTimeOutValue)
                {
                    Logger.Append("耗时查询", "CityServer.Lawer", 0d, "tip", "查询耗时：" + times + "秒；SQL语句：" + sql, DBTool.GetClientIP());
                }

              
                return dt;
            }
            catch (Exception er)
            {
                ///获取调用当前调用方法名称入库；事实上此函数一般用于打印错误日志，自己打印自己也没多大的意义
                #region
                //变量 MethodName 用于存贮调用此函数的方法名称，调用函数在引发异常后方便知道是哪里出的                
                string MethodName = "?";
                // Frame 0 is this method and frame 1 its direct caller. When the call comes
                // through a delegating overload, that caller is the overload itself, so the logged
                // name is often this same method name. If the frame lookup fails, the name stays
                // ?.
                try
                {
                    ///  打印调用堆栈，这是系统自带的功能; 创建调用堆栈实例
                    StackTrace st = new StackTrace();
                    ///调用堆栈获取此函数调用方法名称，也就是调用者
                    MethodName = st.GetFrame(1).GetMethod().Name;
                }
                catch
                {
                }
                #endregion

                err = er.Message;
                string str = "SQL ERROR | 调用函数 : " + MethodName + " | 错误信息 : " + er.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0d, "error", str, DBTool.GetClientIP());
               
                // Failure returns an empty table, not null. Only err tells an error apart from a
                // query that matched no rows.
                return new System.Data.DataTable();
            }
        }

        /// <summary>
        /// 执行SQL查询, 返回DataTable(ExecuteDataTable);使用of(string sql, out string err)-采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <returns>DataTable</returns>
        public static System.Data.DataTable ExecuteDataTable(string sql, string connString, out string err)
        {
            // 90 seconds is the timeout for every unparameterised DataTable query that does not
            // choose its own.
            return ExecuteDataTable(sql, connString, 90, out err);

        }

        #region of(string sql, List<SqlParameter> sqlParameters) 参数化
        /// <summary>
        /// 执行SQL查询, 返回DataTable(ExecuteDataTable);使用of(string sql, List<SqlParameter> sqlParameters, out string err)采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="sqlParameters">带参数的SQL语句</param>
        /// <returns>DataTable</returns>
        public static System.Data.DataTable ExecuteDataTable(string sql, List<System.Data.SqlClient.SqlParameter> sqlParameters)
        {
            string err = "";
            // ToArray runs before the call and outside any try, so a null list throws to the
            // caller. The error text is dropped, so an empty table is the only sign of failure.
            return ExecuteDataTable(sql, bizConnString, sqlParameters.ToArray(), out err);
        }
        /// <summary>
        /// 执行SQL查询, 返回DataTable(ExecuteDataTable);使用of(string sql, SqlParameter[] sqlParameters, out string err)采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="sqlParameters">带参数的SQL语句</param>
        /// <returns>DataTable</returns>
        public static System.Data.DataTable ExecuteDataTable(string sql, System.Data.SqlClient.SqlParameter[] sqlParameters)
        {
            string err = "";
            // The error text is dropped here too, so an empty table is the only sign of failure.
            return ExecuteDataTable(sql, bizConnString, sqlParameters, out err);
        }

        public static System.Data.DataTable ExecuteDataTable(string sql, System.Data.SqlClient.SqlParameter[] sqlParameters,out string err)
        {
            // Keeps err for the caller and targets the core database.
            return ExecuteDataTable(sql, bizConnString, sqlParameters, out err);
        }
        /// <summary>
        /// 执行带参数的SQL，返回执行结果集
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connString"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static System.Data.DataTable ExecuteDataTable(string sql, string connString, System.Data.SqlClient.SqlParameter[] sqlParameters, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            err = "";
           
            try
            {
                DateTime begin = System.DateTime.Now;
                System.Data.DataTable dt = new DataTable();

                using (SqlConnection tempConn = new SqlConnection(connString))
                {
                    tempConn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, tempConn))
                    {
                        /// 为Command赋予sqlParameters参数
                        foreach (System.Data.SqlClient.SqlParameter sp in sqlParameters)
                        {
                            // Null entries are skipped, and a parameter already in this command's
                            // collection is not added again. A null Value is replaced with DBNull
                            // in the caller's own SqlParameter object, because ADO.NET treats a
                            // null Value as a parameter that was not supplied.
                            if (sp != null
                                && !(cmd.Parameters.Contains(sp))) //避免有些连贯操作导致多次添加
                            {
                                if (sp.Value == null) sp.Value = System.DBNull.Value;
                                cmd.Parameters.Add(sp);
                            }
                        }

                        /// 执行查询，填充输出表
                        using (System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd))
                        {
                            // After Fill, the parameters are cleared from cmd. A SqlParameter can
                            // belong to only one collection, so clearing lets the caller reuse the
                            // same array in a later call.
                            da.Fill(dt);
                        }
                        /// 清除参数集，否则出错。
                        cmd.Parameters.Clear();
                    }
                   
                }
                DateTime end = System.DateTime.Now;
                double times = end.Subtract(begin).TotalSeconds;
                // Slow-query logging works as in the unparameterised overload. It runs only on
                // success and does not include the parameter values.
                if (times >= selectTimeOutValue)
                {
                    Logger.Append("耗时查询", "CityServer.Lawer", 0d, "tip", "查询耗时：" + times + "秒；SQL语句：" + sql ,DBTool.GetClientIP() );
                }
                return dt;
            }
            catch (Exception er)
            {
                ///获取调用当前调用方法名称入库；事实上此函数一般用于打印错误日志，自己打印自己也没多大的意义
                #region
                //变量 MethodName 用于存贮调用此函数的方法名称，调用函数在引发异常后方便知道是哪里出的                
                string MethodName = "?";
                try
                {
                    ///  打印调用堆栈，这是系统自带的功能; 创建调用堆栈实例
                    StackTrace st = new StackTrace();
                    ///调用堆栈获取此函数调用方法名称，也就是调用者
                    MethodName = st.GetFrame(1).GetMethod().Name;
                }
                catch
                {
                }
                #endregion

                err = er.Message;
                string str = "SQL ERROR | 调用函数 : " + MethodName + " | 错误信息 : " + er.Message + " | SQL语句 : " + sql;
               
                Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0d, "error", str,DBTool.GetClientIP());
                // As in the other DataTable overloads, failure yields an empty table with err set.
                return new System.Data.DataTable();
            }
        }


        #endregion

        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteNonQuery);使用ExecuteNonQuery(string sql, out string err)-采用核心库连接串
        /// <para>说明，开发中的核心数据包连接字符串即核心库，也叫做主数据库，一般业务SQL执行，多是指此主数据库连接串</para>
        /// <para>和主数据库相对应的概念是业务数据库，比如申请业务一条申请数据或周界报警一条多段信息，都会产生以此申请或周界报警命名的数据库</para>
        /// <para>此时使用的连接串属于业务数据库连接串，也就是多数据库状态下各自的连接串</para>
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <returns>DataTable</returns>
        public static int ExecuteNonQuery(string sql, out string err)
        {
            // Runs on the core database. This path sets no timeout, so the SqlCommand default of
            // 30 seconds applies.
            return ExecuteNonQuery(sql, bizConnString, out err);
        }

        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteNonQuery)；使用ExecuteNonQuery(string sql, string connString, out string err)
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="connString">连接字符串</param>
        /// <returns>DataTable</returns>
        public static int ExecuteNonQuery(string sql, string connString, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            err = "";
            // begin is taken before the try so that the finally can time every outcome, including
            // failures.
            System.DateTime begin = System.DateTime.Now;
            try
            {
                using (SqlConnection tempConn = new SqlConnection(connString))
                {
                    tempConn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, tempConn))
                    {
                        // Returns the number of affected rows. For statements such as DDL, ADO.NET
                        // also returns -1, the same value as the failure return, so only err tells
                        // the two apart.
                        return cmd.ExecuteNonQuery();
                    }
                  
                }
            }
            catch (Exception er)
            {
                ///获取调用当前调用方法名称入库；事实上此函数一般用于打印错误日志，自己打印自己也没多大的意义
                #region
                //变量 MethodName 用于存贮调用此函数的方法名称，调用函数在引发异常后方便知道是哪里出的                
                string MethodName = "?";
                try
                {
                    ///  打印调用堆栈，这是系统自带的功能; 创建调用堆栈实例
                    StackTrace st = new StackTrace();
                    ///调用堆栈获取此函数调用方法名称，也就是调用者
                    MethodName = st.GetFrame(1).GetMethod().Name;
                }
                catch
                {
                }
                #endregion

                err = er.Message;
                string str = "SQL ERROR | 调用函数 : " + MethodName + " | 错误信息 : " + er.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteNonQuery", "CityServer.Lawer", 0d, "error", str, DBTool.GetClientIP());
                // Failure is marked by -1 together with a non-empty err.
                return -1;
            }
            finally
            {
                System.DateTime end = System.DateTime.Now;
                double scm = end.Subtract(begin).TotalSeconds;
                // The finally runs after both the return and the error path. A slow failing
                // statement is therefore logged twice, once as an error and once as slow, measured
                // against timeOutValue (5 seconds unless changed).
                if (scm >= timeOutValue)
                { 
                    Logger.Append("耗时执行", "CityServer.Lawer", 0d, "tip", "执行耗时：" + scm + "秒；SQL语句：" + sql,DBTool.GetClientIP());
                }
            }
        }
        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteNonQuery);使用of(string sql, SqlParameter[] sqlParameters, out string err)-采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <returns>DataTable</returns>
        public static int ExecuteNonQuery(string sql, System.Data.SqlClient.SqlParameter[] sqlParameters)
        {
            string err = "";
            // The error text is discarded, so -1 is the only failure signal.
            return ExecuteNonQuery(sql, bizConnString, sqlParameters, out err);
        }


        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteNonQuery)；使用 ExecuteNonQuery(string sql, SqlParameter[] sqlParameters, out string err)-采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="sqlParameters">带参数的SQL，如$"insert [Role中文 测试表](ID,Name) values (@ID , @Name)"</param>
        /// <returns>DataTable</returns>
        public static int ExecuteNonQuery(string sql, System.Data.SqlClient.SqlParameter[] sqlParameters, out string err)
        {
            // Keeps err for the caller and targets the core database.
            return ExecuteNonQuery(sql, bizConnString, sqlParameters, out err);
        }



        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteNonQuery)
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="connString">带连接字符串SQL</param>
        /// <param name="sqlParameters">带参数的SQL，如$"insert [Role中文 测试表](ID,Name) values (@ID , @Name)"</param>
        /// <returns>DataTable</returns>
        public static int ExecuteNonQuery(string sql, string connString, System.Data.SqlClient.SqlParameter[] sqlParameters, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            err = "";
            System.DateTime begin = System.DateTime.Now;
            try
            {
                using (SqlConnection tempConn = new SqlConnection(connString))
                {
                    tempConn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, tempConn))
                    {
                        /// 为Command赋予sqlParameters参数
                        foreach (System.Data.SqlClient.SqlParameter sp in sqlParameters)
                        {
                            // Same binding rules as the DataTable overload: null entries are
                            // skipped, duplicates are not added again, and a null Value becomes
                            // DBNull in the caller's object.
                            if (sp != null
                                && !(cmd.Parameters.Contains(sp))) //避免有些连贯操作导致多次添加
                            {
                                if (sp.Value == null) sp.Value = System.DBNull.Value;
                                cmd.Parameters.Add(sp);
                            }
                        }

                        /// 增加批量参数场景下的SQL处理效率
                        cmd.CommandTimeout = 1800;

                        // Runs under the 1800-second timeout set just above.
                        return cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception er)
            {
                ///获取调用当前调用方法名称入库；事实上此函数一般用于打印错误日志，自己打印自己也没多大的意义
                #region
                //变量 MethodName 用于存贮调用此函数的方法名称，调用函数在引发异常后方便知道是哪里出的                
                string MethodName = "?";
                try
                {
                    ///  打印调用堆栈，这是系统自带的功能; 创建调用堆栈实例
                    StackTrace st = new StackTrace();
                    ///调用堆栈获取此函数调用方法名称，也就是调用者
                    MethodName = st.GetFrame(1).GetMethod().Name;
                }
                catch
                {
                }
                #endregion

                err = er.Message;
                string str = "SQL ERROR | 调用函数 : " + MethodName + " | 错误信息 : " + er.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteNonQuery", "CityServer.Lawer", 0d, "error", str,DBTool.GetClientIP());
                return -1;
            }
            finally
            {
                System.DateTime end = System.DateTime.Now;
                double scm = end.Subtract(begin).TotalSeconds;
                if (scm >= timeOutValue)
                {
                    // The slow-statement log serialises the parameter array with Json.NET so that
                    // the bound values show in the log.
                    Logger.Append("耗时执行", "CityServer.Lawer", 0d, "tip", "执行耗时：" + scm + "秒；SQL语句：" + sql +"参数："+JsonConvert.SerializeObject(sqlParameters),DBTool.GetClientIP());
                }
            }
        }

        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteNonQuery);使用ExecuteNonQuery(string sql, out string err)-采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <returns>DataTable</returns>
        public static object ExecuteScalar(string sql)
        {
            string err = "";
            // err is discarded. A null return is all the caller sees of a failure, and a query
            // that returns no rows also gives null.
            return ExecuteScalar(sql,out err);
        }

        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteScalar)；使用ExecuteScalar(string sql, string connString, out string err)-采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <returns>DataTable</returns>
        public static object ExecuteScalar(string sql, out string err)
        {
           
            // Runs on the core database with no parameters.
            return ExecuteScalar(sql, bizConnString, out err);
        }

        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteScalar)
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="connString">连接字符串</param>
        /// <returns>DataTable</returns>
        public static object ExecuteScalar(string sql, string connString, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            err = "";
            System.DateTime begin = System.DateTime.Now;
            try
            {
                using (SqlConnection tempConn = new SqlConnection(connString))
                {
                    tempConn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, tempConn))
                    {
                        // Every unparameterised scalar query gets an 1800-second timeout.
                        cmd.CommandTimeout = 1800;
                        // ExecuteScalar returns the first column of the first row. It returns null
                        // when there are no rows and DBNull.Value when that cell is SQL NULL.
                        return cmd.ExecuteScalar();
                    }
                  
                }
            }
            catch (Exception er)
            {
                ///获取调用当前调用方法名称入库；事实上此函数一般用于打印错误日志，自己打印自己也没多大的意义
                #region
                //变量 MethodName 用于存贮调用此函数的方法名称，调用函数在引发异常后方便知道是哪里出的                
                string MethodName = "?";
                try
                {
                    ///  打印调用堆栈，这是系统自带的功能; 创建调用堆栈实例
                    StackTrace st = new StackTrace();
                    ///调用堆栈获取此函数调用方法名称，也就是调用者
                    MethodName = st.GetFrame(1).GetMethod().Name;
                }
                catch
                {
                }
                #endregion

                err = er.Message;
                string str = "SQL ERROR | 调用函数 : " + MethodName + " | 错误信息 : " + er.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteScalar", "CityServer.Lawer", 0d, "error", str,DBTool.GetClientIP());
                // Returns null on failure, the same as a result with no rows, so err must be
                // checked.
                return null;
            }
            finally
            {
                System.DateTime end = System.DateTime.Now;
                double scm = end.Subtract(begin).TotalSeconds;
                // Scalar queries are timed against selectTimeOutValue, not timeOutValue.
                if (scm >= selectTimeOutValue)
                {
                    Logger.Append("耗时执行", "CityServer.Lawer", 0d, "tip", "执行耗时：" + scm + "秒；SQL语句：" + sql , DBTool.GetClientIP());
                }
            }
        }
        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteScalar);使用ExecuteScalar(string sql, string connString, out string err)-采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <returns>DataTable</returns>
        public static object ExecuteScalar(string sql, System.Data.SqlClient.SqlParameter[] sqlParameters)
        {
            string err = "";
            // err is discarded, so null is the only failure signal.
            return ExecuteScalar(sql, bizConnString, sqlParameters, out err);
        }

        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteScalar)；使用 ExecuteScalar(string sql, string connString, out string err)-采用核心库连接串
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="sqlParameters">带参数的SQL，如$"insert [Role中文 测试表](ID,Name) values (@ID , @Name)"</param>
        /// <returns>DataTable</returns>
        public static object ExecuteScalar(string sql, System.Data.SqlClient.SqlParameter[] sqlParameters, out string err)
        {
            return ExecuteScalar(sql, bizConnString, sqlParameters, out err);
        }
        /// <summary>
        /// 返回指定SQL语句所影响的行数(ExecuteScalar)
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="connString">带连接字符串SQL</param>
        /// <param name="sqlParameters">带参数的SQL，如$"insert [Role中文 测试表](ID,Name) values (@ID , @Name)"</param>
        /// <returns>DataTable</returns>
        public static object ExecuteScalar(string sql, string connString, System.Data.SqlClient.SqlParameter[] sqlParameters, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            err = "";
            try
            {
                using (SqlConnection tempConn = new SqlConnection(connString))
                {
                    tempConn.Open();
                    // Here timing starts after Open, so connection time is not counted toward the
                    // threshold.
                    DateTime begin = System.DateTime.Now;
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, tempConn))
                    {
                        
                        /// 因对某些情况做顾虑，统一控制交由SQl的配置即可
                        cmd.CommandTimeout = 1800;

                        /// 为Command赋予sqlParameters参数
                        foreach (System.Data.SqlClient.SqlParameter sp in sqlParameters)
                        {
                            // Stricter than the other overloads: an empty-string value is also
                            // sent as NULL, so a parameter with Value "" reaches the server as
                            // NULL. The change is made on the caller's SqlParameter object.
                            if (sp != null
                                && !(cmd.Parameters.Contains(sp))) //避免有些连贯操作导致多次添加
                            {
                                if (sp.Value == null || string.IsNullOrEmpty(sp.Value.ToString()))
                                    sp.Value = System.DBNull.Value;
                                cmd.Parameters.Add(sp);
                            }
                        }

                        var scalar = cmd.ExecuteScalar();
                        // Parameters are cleared as soon as the command has run, so the same
                        // SqlParameter objects can be attached to another command afterwards.
                        cmd.Parameters.Clear();
                        DateTime end = System.DateTime.Now;
                        double times = end.Subtract(begin).TotalSeconds;
                        // The slow-statement entry is written only on success and includes the
                        // serialised parameters.
                        if (times >= selectTimeOutValue)
                        {
                            Logger.Append("耗时执行", "CityServer.Lawer", 0d, "tip", "执行耗时：" + times + "秒；SQL语句：" + sql + "参数：" + JsonConvert.SerializeObject(sqlParameters), DBTool.GetClientIP());
                        }

                        return scalar;
                    }
                }
            }
            catch (Exception er)
            {
                ///获取调用当前调用方法名称入库；事实上此函数一般用于打印错误日志，自己打印自己也没多大的意义
                #region
                //变量 MethodName 用于存贮调用此函数的方法名称，调用函数在引发异常后方便知道是哪里出的                
                string MethodName = "?";
                try
                {
                    ///  打印调用堆栈，这是系统自带的功能; 创建调用堆栈实例
                    StackTrace st = new StackTrace();
                    ///调用堆栈获取此函数调用方法名称，也就是调用者
                    MethodName = st.GetFrame(1).GetMethod().Name;
                }
                catch
                {
                }
                #endregion

                err = er.Message;
                string str = "SQL ERROR | 调用函数 : " + MethodName + " | 错误信息 : " + er.Message + " | SQL语句 : " + sql;
              
                Logger.Append("ExecuteScalar", "CityServer.Lawer", 0d, "error", str, DBTool.GetClientIP());
                return null;
            }
           
        }

        //用来获取数据库系统时间的数据库通用性方法
        public static string GetDbSystemDate()
        {
            ///SQlServer和ORACLE
            return "getdate()";
        }


        /// <summary> -针对核心数据库
        /// 判断数据表是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public static bool ExistTable(string TableName)
        {
            string err = "";
            // err is discarded, so false can mean either that the table is absent or that the
            // lookup failed.
            return ExistTable(TableName,bizConnString,out err);
        }

        /// <summary> -针对核心数据库
        /// 判断数据表是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool ExistTable(string TableName, out string err)
        {
            return ExistTable(TableName, bizConnString, out err);
        }
        /// <summary>
        /// 判断数据表是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="connString"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool ExistTable(string TableName, string connString, out string err)
        {
            // sysobjects lists objects of every type, so a view or procedure with this name also
            // counts. The name is matched without a schema.
            string sql = "select count(name) from sysobjects where name = @TableName";
            try
            {
                SqlParameter[] sps = new SqlParameter[] { new SqlParameter("@TableName", TableName) };
                // A failed query leaves err set, and the method returns false without using the
                // count.
                int num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, connString, sps, out err));
                if (err == "")
                {
                    return num > 0;
                }
                return false;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }


        public static System.Collections.Generic.HashSet<string> GetTableColumnNames(string tableName, out string errMsg)
        {
            return GetTableColumnNames(tableName, bizConnString, out errMsg);
        }
        public static System.Collections.Generic.HashSet<string> GetTableColumnNames(string tableName, string connString, out string errMsg)
        {

            // The set is created up front, so every path returns a set that is not null, including
            // errors and unknown tables.
            System.Collections.Generic.HashSet<string> list = new System.Collections.Generic.HashSet<string>();

            try
            {
                // object_id resolves the name as written, so a schema-qualified name also works.
                // An unknown table gives NULL and therefore no rows.
                string sql = "select name from syscolumns where id = object_id(@TableName)";
                SqlParameter[] sps = new SqlParameter[] { new SqlParameter("@TableName", tableName) };

                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connString, sps, out errMsg);
                // An error and an empty result both return the empty set, and only errMsg tells
                // them apart.
                if (!string.IsNullOrWhiteSpace(errMsg) || DBTool.IsEmpty(dt))
                {
                    return list;
                }

                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // HashSet drops duplicates and uses the default string comparer, so lookups in
                    // it are case-sensitive.
                    list.Add(DBTool.ToString(dr["name"]));
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return list;
        }

        /// <summary>
        /// 检查字段值是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <param name="columnValue"></param>
        /// <param name="constraints">约束条件</param>
        /// <returns></returns>
        public static bool CheckColumnValueExist(string tableName, string columnName, string columnValue, params KeyValuePair<string, string>[] constraints)
        {
            string errMsg = "";
            try
            {
                /// {0}可能为sql注入攻击点需甄别表名与约束的字段名是否可控
                string sql = string.Format("SELECT 1 FROM {0} WHERE {1} = @{1}", tableName, columnName);
                /// 拼接约束条件
                int constraintLenth = constraints == null ? 0 : constraints.Length;
                // The array has one slot per constraint plus a final slot for the checked column.
                // Example: table T, column Code and constraint (Org, A) give SELECT 1 FROM T WHERE
                // Code = @Code AND Org = @Org, with @Org at index 0 and @Code at index 1.
                SqlParameter[] sps = new SqlParameter[constraintLenth + 1];
                if (constraintLenth > 0)
                {
                    for (int i = 0; i < constraintLenth; i++)
                    {
                        KeyValuePair<string, string> constraint = constraints[i];
                        // Each constraint key serves as both the column name and the parameter
                        // name, so keys must be plain identifiers.
                        sql += string.Format(" AND {0} = @{0}", constraint.Key);
                        sps[i] = new SqlParameter("@" + constraint.Key, constraint.Value);
                    }
                }
                // The checked column always takes the last slot, so the array is full even when
                // there are no constraints.
                sps[constraintLenth] = new SqlParameter("@" + columnName, columnValue);

                // Runs on the core database through the overload that sends null or empty strings
                // as NULL, so an empty columnValue is compared with NULL. When nothing matches,
                // ExecuteScalar returns null, Convert.ToInt32 turns that into 0, and the method
                // returns false.
                int result = Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql, sps, out errMsg));
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    return result > 0;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            // Any error ends as false, the same result as a value that does not exist.
            return false;
        }

        
        /// <summary> -针对核心数据库
        /// 判断表字段是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool ExistColumn(string TableName, string ColumnName, out string err)
        {
            return ExistColumn(TableName, ColumnName,bizConnString, out err);
        }

        /// <summary> 
        /// 判断表字段是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="connString"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool ExistColumn(string TableName, string ColumnName, string connString, out string err)
        {
            string sql = "select count(name) from syscolumns where id = object_id(@TableName) and name=@ColumnName";
            try
            {
                SqlParameter[] sps = new SqlParameter[] { new SqlParameter("@TableName", TableName), new SqlParameter("@ColumnName", ColumnName) };
                // Counts columns with this name on the object that object_id finds. Both names are
                // passed as parameters.
                int num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, connString, sps, out err));
                if (err == "")
                {
                    return num > 0;
                }
                return false;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        /// <summary> -针对核心数据库
        /// 判断存储过程是否存在
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool ExistStoredProcedure(string procName, out string err)
        {
            return ExistStoredProcedure(procName, bizConnString, out err);
        }
        /// <summary>
        /// 判断存储过程是否存在
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="connString"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool ExistStoredProcedure(string procName, string connString, out string err)
        {
            // xtype 'P' limits the search to SQL stored procedures. The name comes back when a
            // match exists and null otherwise.
            string sql = "SELECT name FROM sysobjects WHERE xtype = 'P' and name = @ProcName ";
            try
            {
                SqlParameter[] sps = new SqlParameter[] { new SqlParameter("@ProcName", procName) };
                object scalar = ExecuteScalar(sql, connString, sps, out err);
                if (err == "")
                {
                    // The query's own result decides only when err is empty, so a failed lookup is
                    // never reported as true.
                    return scalar != null;
                }
                return false;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }
        /// <summary>-针对核心数据库
        /// 缺字段插入对应字段
        /// </summary>
        /// <param name="TableNames">支持批量；但是记得尽量传入不同的表；如果相同的表名传入两次那么就可能重复附加不存在的字段</param>
        /// <param name="ColumnNames"></param>
        /// <param name="ColumnTypes"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool InsertColumn(string[] TableNames, string[] ColumnNames, string[] ColumnTypes, out string err)
        {
            err = "";
            // A null array throws here, outside any try.
            if (TableNames.Length < 1)
            {
                err = "表名不能为空";
                return false;
            }

            // Names and types pair by index, and at least one column is required.
            if (ColumnNames.Length != ColumnTypes.Length || ColumnNames.Length < 1)
            {
                err = "字段与类型不匹配";
                return false;
            }

            for (int i = 0; i < TableNames.Length; i++)
            {
                // Builds one ALTER per table. Tables {T}, columns {A, B} and types {int,
                // nvarchar(50)} give alter table T add A int , B nvarchar(50). Types are inserted
                // as text, so each must be a full SQL type declaration.
                string sql = string.Format("alter table {0} add  ", TableNames[i]);
                for (int j = 0; j < ColumnNames.Length; j++)
                {
                    if (j == 0)
                    {
                        sql += string.Format(" {0} {1}", ColumnNames[j], ColumnTypes[j]);
                    }
                    else
                    {
                        sql += string.Format(" , {0} {1}", ColumnNames[j], ColumnTypes[j]);
                    }
                }

                try
                {
                    // Each table is altered in a separate statement with no transaction. If the
                    // second table fails, the first keeps its new columns and the method returns
                    // false. A repeated table name makes the second ALTER add columns that already
                    // exist; the server rejects that, and the method returns false.
                    int result = Convert.ToInt32(DataBaseHelper.ExecuteNonQuery(sql, out err));
                    if (!string.IsNullOrEmpty(err)) return false;
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 缺字段插入对应字段
        /// </summary>
        /// <param name="TableNames">支持批量；但是记得尽量传入不同的表；如果相同的表名传入两次那么就可能重复附加不存在的字段</param>
        /// <param name="ColumnNames"></param>
        /// <param name="ColumnTypes"></param>
        /// <param name="connString"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool InsertColumn(string[] TableNames, string[] ColumnNames, string[] ColumnTypes,string connString, out string err)
        {
            err = "";
            if (TableNames.Length < 1)
            {
                err = "表名不能为空";
                return false;
            }

            if (ColumnNames.Length != ColumnTypes.Length || ColumnNames.Length < 1)
            {
                err = "字段与类型不匹配";
                return false;
            }

            for (int i = 0; i < TableNames.Length; i++)
            {
                string sql = string.Format("alter table {0} add  ", TableNames[i]);
                for (int j = 0; j < ColumnNames.Length; j++)
                {
                    if (j == 0)
                    {
                        sql += string.Format(" {0} {1}", ColumnNames[j], ColumnTypes[j]);
                    }
                    else
                    {
                        sql += string.Format(" , {0} {1}", ColumnNames[j], ColumnTypes[j]);
                    }
                }

                try
                {
                    // Same steps as the core-database overload, run against connString.
                    int result = Convert.ToInt32(DataBaseHelper.ExecuteNonQuery(sql, connString, out err));
                    if (!string.IsNullOrEmpty(err)) return false;
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 执行事务  - 针对核心数据库的执行SQL语句集合；感觉更适合SQLSERVER吧
        /// 
        /// 不过暂时IDBtransation的事务优化来说，如果执行的SQL中包含由结果集的SQL的话；就无法使用默认的DbTransation
        /// 而是BeginTransation方法变为了DbHelperSQLP的
        /// </summary>
        /// <param name="sqlList">SQL语句</param>
        /// <returns>是否成功</returns>
        public static bool ExecuteTransation(ArrayList sqlList)
        {
            ///从应用服务器配置文件中找到核心库链接字符串
            return ExecuteTransation(sqlList, bizConnString);
        }
        
        /// <summary>
        /// 执行事务  - 针对核心数据库的执行SQL语句集合；感觉更适合SQLSERVER吧 ; ps：建议多用ExecuteTransation(List<string> SQLList)这种重载
        /// 
        /// 不过暂时IDBtransation的事务优化来说，如果执行的SQL中包含由结果集的SQL的话；就无法使用默认的DbTransation
        /// 而是BeginTransation方法变为了DbHelperSQLP的
        /// </summary>
        /// <param name="sqlList">SQL语句</param>
        /// <returns>是否成功</returns>
        public static bool ExecuteTransation(ArrayList sqlList,string connString)
        {
            // One connection and one command carry every statement. The transaction covers all of
            // them, so they commit or roll back together.
            using (SqlConnection tempConn = new SqlConnection(connString))
            {
                tempConn.Open();
                DateTime begin = System.DateTime.Now;
                System.Data.IDbCommand cmd = tempConn.CreateCommand();
                cmd.Connection = tempConn;
                // The 300-second limit applies to each statement separately.
                cmd.CommandTimeout = 300;
                System.Data.IDbTransaction tx = tempConn.BeginTransaction();
                cmd.Transaction = tx;
                try
                {
                   
                    for (int n = 0; n < sqlList.Count; n++)
                    {
                        // Items become text through ToString, so any object is accepted. A null
                        // item throws inside the try and rolls the batch back.
                        string strsql = sqlList[n].ToString();
                        // Statements of one character or less after trimming, including empty
                        // ones, are skipped.
                        if (strsql.Trim().Length > 1)
                        {
                            /// 替换掉引用的数据库
                            format(ref strsql);

                            // Each statement is rewritten separately. format does not throw, so an
                            // unresolved reference fails only when the server runs the statement.
                            cmd.CommandText = strsql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();

                }
                catch (Exception E)
                {
                    LogManager.Logger.Append("ExecuteTransation", "CityServer.Lawer", 0d, "error", E.Message, DBTool.GetClientIP());
                    // The error is logged before the rollback, and the method then returns false.
                    // The finally block still checks the timing.
                    tx.Rollback();
                    return false;
                }
                finally
            {
                DateTime end = System.DateTime.Now;
                double times = end.Subtract(begin).TotalSeconds;
                // The timing covers the whole batch against selectTimeOutValue, and the log lists
                // every statement as JSON.
                if (times >= selectTimeOutValue)
                {
                    Logger.Append("耗时执行", "CityServer.Lawer", 0d, "tip", "执行耗时：" + times + "秒；SQL语句：" + JsonConvert.SerializeObject(sqlList), DBTool.GetClientIP());
                }
            }
            }
            return true;
        }

        public static bool ExecuteStoredProcedure(string sql, Dictionary<string, object> paramList, out string err)
        {
            return ExecuteStoredProcedure(sql, bizConnString, paramList, out err);
        }
        public static bool ExecuteStoredProcedure(string sql, string connString, Dictionary<string, object> paramList, out string err)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            
            /************由于oracle不能直接在VARCHAR类型参数上赋NULL值时导致后面参数赋值不起作用； 全部改造***************/
            err = "";
            try
            {
                using (SqlConnection tempConn = new SqlConnection(connString))
                {
                    tempConn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, tempConn))
                    {
                    // With CommandType.StoredProcedure, sql is the procedure name rather than a
                    // batch. format changes it only when the name carries a [$...$].[dbo]. prefix.
                    cmd.CommandType = CommandType.StoredProcedure;
                    /// 为Command赋予sqlParameters参数
                    if (paramList != null)
                    {
                        foreach (var sp in paramList)
                        {
                            // Every dictionary entry becomes an NVarChar parameter named @ plus
                            // its key, whatever the value's CLR type.
                            SqlParameter para = new SqlParameter("@" + sp.Key, SqlDbType.NVarChar);
                            para.Value = sp.Value;
                            cmd.Parameters.Add(para);
                        }
                    }

                    // Returns true when the procedure yields at least one row. A NULL first cell
                    // arrives as DBNull, which still counts. A procedure that selects nothing
                    // returns false with err empty, which tells that case apart from an error.
                    return cmd.ExecuteScalar() != null;
                    }
                }
            }
            catch (Exception er)
            {
                ///获取调用当前调用方法名称入库；事实上此函数一般用于打印错误日志，自己打印自己也没多大的意义
                #region
                //变量 MethodName 用于存贮调用此函数的方法名称，调用函数在引发异常后方便知道是哪里出的                
                string MethodName = "?";
                try
                {
                    ///  打印调用堆栈，这是系统自带的功能; 创建调用堆栈实例
                    StackTrace st = new StackTrace();
                    ///调用堆栈获取此函数调用方法名称，也就是调用者
                    MethodName = st.GetFrame(1).GetMethod().Name;
                }
                catch
                {
                }
                #endregion

                err = er.Message;
                string str = "SQL ERROR | 调用函数 : " + MethodName + " | 错误信息 : " + er.Message + " | 存储过程 : " + sql;
                Logger.Append("ExecuteStoredProcedure", "CityServer.Lawer", 0d, "error", str, DBTool.GetClientIP());
                return false;
            }
            
        }

        public static DataSet ExecuteDataSet(string sql, out string err)
        {
            return ExecuteDataSet(sql, bizConnString, out err);
        }
         /// <summary>
        /// 执行SQL查询, 返回DataSet
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <returns>DataSet</returns>
         public static DataSet ExecuteDataSet(string sql, string connString, out string err)
         {
             /// 替换掉引用的数据库
             format(ref sql);

            err = "";
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection sqlCon = new SqlConnection(connString))
                {
                    // The adapter opens and closes the connection itself during Fill. Each result
                    // set of a multi-statement batch becomes a separate table in ds. No timeout is
                    // set here and no slow log is written.
                    SqlDataAdapter sda = new SqlDataAdapter(sql, sqlCon);
                    sda.Fill(ds);
                    return ds;
                }
            }
            catch (Exception er)
            {
                ///获取调用当前调用方法名称入库；事实上此函数一般用于打印错误日志，自己打印自己也没多大的意义
                #region
                //变量 MethodName 用于存贮调用此函数的方法名称，调用函数在引发异常后方便知道是哪里出的                
                string MethodName = "?";
                try
                {
                    ///  打印调用堆栈，这是系统自带的功能; 创建调用堆栈实例
                    StackTrace st = new StackTrace();
                    ///调用堆栈获取此函数调用方法名称，也就是调用者
                    MethodName = st.GetFrame(1).GetMethod().Name;
                }
                catch
                {
                }
                #endregion

                err = er.Message;
                string str = "SQL ERROR | 调用函数 : " + MethodName + " | 错误信息 : " + er.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0d, "error", str, DBTool.GetClientIP());
                return new DataSet();
            }
        }

        /// <summary>
        /// 构建为DbParameter组织的insertSQL
        /// </summary>
        /// <param name="table"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        static string buildInsertSQL(string table, params DbPara[] paras)
        {
            // cs and vs grow together, so column i pairs with placeholder i.
            List<string> cs = new List<string>();
            List<string> vs = new List<string>();

            foreach (DbPara p in paras)
            {
                cs.Add(p.Name);
                // The placeholder text comes from oper for the column's name, so every DbPara name
                // must be a column name.
                vs.Add(oper.GetDbParameter(p.Name));
            }

            // Example: table T with paras A and B gives INSERT INTO T(A,B) VALUES(x,y), where x
            // and y are the placeholders oper returns for A and B.
            string sql = string.Format("INSERT INTO {0}({1}) VALUES({2})", table, string.Join(",", cs), string.Join(",", vs));

            return sql;
        }

        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="paras">字段名-值对集合</param>
        /// <returns>受影响的行数</returns>
        public static int Insert(string table, params DbPara[] paras)
        {
            string sql = buildInsertSQL(table, paras);
            // Runs on the core database and returns the affected row count, or -1 on error; the
            // error itself appears only in the log.
            int r = ExecuteNonQuery(sql, paras);

            return r;
        }
        /// <summary>
        /// 新增记录并返回新记录的ID值
        /// </summary>
        /// <param name="table"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static int InsertAndReturnID(string table, params DbPara[] paras)
        {
            string sql = buildInsertSQL(table, paras);
            // SCOPE_IDENTITY returns the identity value created by this INSERT in the same batch,
            // and is not affected by triggers that insert into other tables.
            sql += ";SELECT SCOPE_IDENTITY()";
            object result = ExecuteScalar(sql, paras);
            // null means the DbPara ExecuteScalar failed and logged the error. Here the failure
            // becomes an exception.
            if (result == null)
                throw new Exception("新增记录失败");

            int r = -1;
            // SCOPE_IDENTITY comes back as a decimal, and Convert.ToString followed by TryParse
            // turns 42 into 42. A table without an identity column returns DBNull, which becomes
            // an empty string, fails to parse and throws. Values of 0 or less, or above
            // Int32.MaxValue, also throw.
            if (!int.TryParse(Convert.ToString(result), out r) || r <= 0)
                throw new Exception("新增记录失败,获取到的ID值无效");

            return r;
        }
        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="table"></param>
        /// <param name="where"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static int Update(string table, string where, params DbPara[] paras)
        {
            string sql = "UPDATE " + table + " SET ";
            foreach (DbPara p in paras)
            {
                // Every element of paras becomes a SET assignment, so a value meant only for the
                // WHERE clause cannot be passed as a DbPara without also being assigned.
                sql += p.Name + "=" + oper.GetDbParameter(p.Name) + ",";
            }
            // The trailing comma is trimmed. WHERE is prepended unless where already starts with
            // it in any letter case, so ID=5 gives UPDATE T SET A=x WHERE ID=5, while where ID=5
            // is kept as given. A null where throws.
            sql = sql.TrimEnd(',') + " " + (where.Trim().ToUpper().StartsWith("WHERE") ? where : ("WHERE " + where));

            return ExecuteNonQuery(sql, paras);
        }

        public static int Update(string table, string where,string con, params DbPara[] paras)
        {
            string sql = "UPDATE " + table + " SET ";
            foreach (DbPara p in paras)
            {
                sql += p.Name + "=" + oper.GetDbParameter(p.Name) + ",";
            }
            sql = sql.TrimEnd(',') + " " + (where.Trim().ToUpper().StartsWith("WHERE") ? where : ("WHERE " + where));

            // Builds the same SQL, but runs it on con through the SqlClient overload, which binds
            // every DbPara without looking for a placeholder in the SQL.
            return ExecuteNonQuery(sql,con, paras);
        }


        /// <summary>
        /// 执行不返回结果集的SQL 比如update、delete、insert等等
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string sql, params DbPara[] paras)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            // The empty check runs after format and outside the try, so empty SQL reaches the
            // caller as an exception instead of -1.
            if (string.IsNullOrEmpty(sql)) throw new Exception("SQL语句为空");
            // Every @ becomes : only when dbType is ORACLE and parameters exist. With dbType at
            // its initial value of SQLSERVER, the SQL is left unchanged.
            if (dbType == "ORACLE" && sql.Contains("@") && paras != null && paras.Length > 0)
                sql = sql.Replace("@", ":");

            try
            {
                /////核心数据库链接字符串
                using (System.Data.Common.DbConnection conn = oper.GetDefaultConnection( bizConnString ) )
                {
                   // oper built this connection from the core connection string.
                   conn.Open();
                    System.DateTime begin = System.DateTime.Now;
                   System.Data.Common.DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    // Parameters are bound only when the SQL contains the marker that
                    // oper.GetDbParameter() returns. SQL without that marker runs with no
                    // parameters, even when paras is not empty.
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara p in paras)
                        {
                            // convertDbParameter chooses a sized string, text or general parameter
                            // for each DbPara.
                            cmd.Parameters.Add(convertDbParameter(p));
                        }
                    }

                    int i = cmd.ExecuteNonQuery();
                    System.DateTime end = System.DateTime.Now;
                    double scm = end.Subtract(begin).TotalSeconds;
                    // Timing starts after Open, counts only on success, and is measured against
                    // timeOutValue.
                    if (scm >= timeOutValue)
                    {
                        Logger.Append("耗时执行", "CityServer.Lawer", 0d, "tip", "执行耗时：" + scm + "秒；SQL语句：" + sql + "参数：" + JsonConvert.SerializeObject(paras),DBTool.GetClientIP());
                    }
                    return i;
                }
            }
            catch (System.Exception ex)
            {
                string str = "SQL ERROR | 调用函数 :  ExecuteNonQuery  | 错误信息 : " + ex.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteNonQuery", "CityServer.Lawer", 0d, "error", str,DBTool.GetClientIP());
                return -1;
            }
        }

        public static int ExecuteNonQuery(string sql, string con, params DbPara[] paras)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            if (string.IsNullOrEmpty(sql)) throw new Exception("SQL语句为空");
            if (dbType == "ORACLE" && sql.Contains("@") && paras != null && paras.Length > 0)
                sql = sql.Replace("@", ":");

            try
            {
                ///已经处理多数据库中的一个用于访问业务数据库的连接字符串了
                using (System.Data.SqlClient.SqlConnection conn =
                    new System.Data.SqlClient.SqlConnection( con))
                {
                    conn.Open();
                    System.DateTime begin = System.DateTime.Now;
                    using (System.Data.SqlClient.SqlCommand cmd =
                        new System.Data.SqlClient.SqlCommand(sql, conn))
                    {
                        // paras is iterated without a null check, so a null array throws inside
                        // the try and the method returns -1.
                        foreach (DbPara p in paras)
                        {
                            cmd.Parameters.Add(convertDbParameter(p));
                        }
                        int i = cmd.ExecuteNonQuery();
                        System.DateTime end = System.DateTime.Now;
                        double scm = end.Subtract(begin).TotalSeconds;
                        if (scm >= timeOutValue)
                        {
                            Logger.Append("耗时执行", "CityServer.Lawer", 0d, "tip", "执行耗时：" + scm + "秒；SQL语句：" + sql + "参数：" + JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                        }
                        return i;
                    }
                }
            }
            catch (Exception ex)
            {
                string str = "SQL ERROR | 调用函数 :  ExecuteNonQuery  | 错误信息 : " + ex.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteNonQuery", "CityServer.Lawer", 0d, "error", str, DBTool.GetClientIP());
                return -1;
            }
        }

        /// <summary>
        /// 执行带返回结果集的SQL
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static System.Data.DataTable ExecuteDataTable(string sql, params DbPara[] paras)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            if (string.IsNullOrEmpty(sql)) throw new Exception("SQL语句为空");
            if (dbType == "ORACLE" && sql.Contains("@") && paras != null && paras.Length > 0)
                sql = sql.Replace("@", ":");

            try
            {
                using (System.Data.Common.DbConnection conn = oper.GetDefaultConnection(bizConnString))
                {
                    conn.Open();
                    System.DateTime begin = System.DateTime.Now;
                    System.Data.Common.DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara p in paras)
                        {
                            cmd.Parameters.Add(convertDbParameter(p));
                        }
                    }

                    System.Data.Common.DbDataReader dr = cmd.ExecuteReader();
                    System.Data.DataTable dt = new System.Data.DataTable();
                    // Load copies the whole reader into a new table. The reader is closed after
                    // Load, and the using closes the connection.
                    dt.Load(dr);
                    dr.Close();
                    System.DateTime end = System.DateTime.Now;
                    double scm = end.Subtract(begin).TotalSeconds;
                    if (scm >= selectTimeOutValue)
                    {
                        Logger.Append("耗时查询", "CityServer.Lawer", 0d, "tip", "查询耗时：" + scm + "秒；SQL语句：" + sql + "参数：" + JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                    }
                    return dt;
                }
            }
            catch (System.Exception ex)
            {
                string str = "SQL ERROR | 调用函数 :  ExecuteDataTable  | 错误信息 : " + ex.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0d, "error", str, DBTool.GetClientIP());
                // Unlike the SqlParameter overloads, failure here returns null rather than an
                // empty table, so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// 执行带返回结果集的SQL
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static object ExecuteScalar(string sql, params DbPara[] paras)
        {
            /// 替换掉引用的数据库
            format(ref sql);

            if (string.IsNullOrEmpty(sql)) throw new Exception("SQL语句为空");
            if (dbType == "ORACLE" && sql.Contains("@") && paras != null && paras.Length > 0)
                sql = sql.Replace("@", ":");

            try
            {
                using (System.Data.Common.DbConnection conn = oper.GetDefaultConnection(bizConnString))
                {
                    conn.Open();
                    System.DateTime begin = System.DateTime.Now;
                    System.Data.Common.DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    // The same marker rule decides whether parameters are bound. The result is
                    // null both on failure and when no row comes back.
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara p in paras)
                        {
                            cmd.Parameters.Add(convertDbParameter(p));
                        }
                    }

                    object x = cmd.ExecuteScalar();
                    System.DateTime end = System.DateTime.Now;
                    double scm = end.Subtract(begin).TotalSeconds;
                    if (scm >= selectTimeOutValue)
                    {
                        Logger.Append("耗时执行", "CityServer.Lawer", 0d, "tip", "执行耗时：" + scm + "秒；SQL语句：" + sql + "参数：" + JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                    } return x;
                }
            }
            catch (System.Exception ex)
            {
                string str = "SQL ERROR | 调用函数 :  ExecuteScalar  | 错误信息 : " + ex.Message + " | SQL语句 : " + sql;
                Logger.Append("ExecuteScalar", "CityServer.Lawer", 0d, "error", str, DBTool.GetClientIP());
                // Failure is visible only as null and in the log.
                return null;
            }
        }

        /// <summary>
        /// 构建WHERE IN 语句生成的字符串
        /// </summary>
        /// <param name="args"></param>
        /// <param name="paras"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string BuildWhereInSQL(object[] args, List<DbPara> paras, string name)
        {
            string where = "";
            // Example: args {5, 7} with name id give @id0,@id1 and add DbPara id0 = 5 and id1 = 7
            // to paras, ready for IN (...). Numbering restarts at 0 on every call, so two lists in
            // one statement need different names. An empty args yields an empty string.
            for (int i = 0; i < args.Length; i++)
            {
                where += "@" + name + i + ",";
                paras.Add(DbPara.New(name + i, args[i]));
            }
            where = where.TrimEnd(',');

            return where;
        }


        /// <summary>
        /// 统一转化为对应长度的参数
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static System.Data.Common.DbParameter convertDbParameter(DbPara para)
        {
            // A null Value is not a string, so it takes the general branch.
            if (para.Value is string)
            {
                System.Data.Common.DbParameter sp = null;

                // A Length of int.MaxValue selects an unbounded text parameter. Any other length
                // gives a string parameter of that size, so Length 50 gives a 50-character
                // parameter.
                if (para.Length == int.MaxValue)
                    sp = oper.GetTextDbParameter(para.Name);
                else
                    sp = oper.GetStringDbParameter(para.Name, para.Length);

                sp.Value = para.Value;
                return sp;
            }
            else
            {
                return oper.GetDbParameter(para.Name, para.Value);
            }
        }

        /// <summary>
        /// 获取移动端配置参数值，手持参数表
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetMobileConfig(string key,out string err)
        {
            err = "";
            try
            {
                // Reads the NODEVALUE of the row named key whose parent is a dictionary node with
                // the fixed NODENAME in the query. IN allows several such parents, and
                // ExecuteScalar keeps the first row.
                string sql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置') AND NODENAME=@NodeName";
                SqlParameter[] sps = new SqlParameter[] { new SqlParameter("@NodeName", key) };
                // Uses the overload that sends an empty key as NULL, and DBTool.ToString turns the
                // scalar into text. An exception returns an empty string.
                string value = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, sps, out err));
                return value;
            }
            catch
            {
                return "";
            }
        }

        public static double GetMobileConfig(string key, double defaultValue, out string err)
        {
            err = "";
            try
            {
                string value =  DataBaseHelper.GetMobileConfig(key, out err);
                double dValue = 0;
                // Example: a stored value of 2.5 returns 2.5, while a missing, empty or
                // non-numeric value returns defaultValue, with err carrying any query error.
                // TryParse uses the current culture.
                if (double.TryParse(value, out dValue)) return dValue;

            }
            catch
            {
            }
            return defaultValue;
        }
        //执行sql默认数据库
        static CityServer.Lawer.Database.IDefaultOperation oper = new CityServer.Lawer.Database.SqlServerOperation();
        /// <summary>
        /// In the code shown, dbType is read only to decide whether the DbPara overloads rewrite @
        /// to :.
        /// </summary>
        static string dbType = "SQLSERVER";


        /// <summary>
        /// 超时自动记录阈值时间
        /// </summary>
        public static double timeOutValue = 5;

        ///耗时查询过滤时间
        public static double selectTimeOutValue = 8;

    }
}
