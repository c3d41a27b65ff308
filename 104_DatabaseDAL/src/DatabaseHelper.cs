/*
 * Runs SQL text and parameterized commands against a SQL Server or Oracle database chosen by
 * configuration. Three static instances are created on first use and read the database type and
 * connection string from appSettings. Each instance picks an IDefaultOperation whose factory
 * methods supply connections, commands and data adapters, and every query method opens its own
 * connection per call. Methods come in pairs: one form catches errors and returns null or -1, the
 * other also reports the exception message through ErrMsg, which is the empty string on success.
 * GetRecordCount, ExistTable and ExistColumn build their SQL and then run it through ExecuteScalar
 * with ErrMsg.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Configuration;
using CityServer.Lawer.Database;

using CityServer.LogManager;

namespace DatabaseDAL
{
    /// <summary>
    /// Keeps no open connection between calls; its only state is the operation object and the
    /// connection string fixed at construction.
    /// </summary>
    public class DatabaseHelper
    {
        /// <summary>
        /// Created on the first read of PatrolDBInstance and reused afterwards, so later changes to
        /// appSettings do not reach an instance already built.
        /// </summary>
        private static DatabaseHelper patrolDBInstance = null;
        public static DatabaseHelper PatrolDBInstance
        {
            get
            {
                if (patrolDBInstance == null)
                {
                    patrolDBInstance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], ConfigurationManager.AppSettings["ConnectionString"]);
                }
                return patrolDBInstance;
            }
        }

        /// <summary>
        /// Reads its own keys, GisDataServerType and GisconnectionString, so this instance can
        /// point at another server and even another database type than the other two.
        /// </summary>
        private static DatabaseHelper gisDBInstance = null;
        public static DatabaseHelper GisDBInstance
        {
            get
            {
                if (gisDBInstance == null)
                {
                    gisDBInstance = new DatabaseHelper(ConfigurationManager.AppSettings["GisDataServerType"], ConfigurationManager.AppSettings["GisconnectionString"]);
                }
                return gisDBInstance;
            }
        }
        /// <summary>
        /// Reads the same two keys as PatrolDBInstance but is a separate object, so assigning Oper
        /// on one leaves the other unchanged.
        /// </summary>
        private static DatabaseHelper businessDBInstance = null;
        public static DatabaseHelper BusinessDBInstance
        {
            get
            {
                if (businessDBInstance == null)
                {
                    businessDBInstance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], ConfigurationManager.AppSettings["ConnectionString"]);
                }
                return businessDBInstance;
            }
        }

        /// <summary>
        /// Supplies every provider-specific object; assigning a new one through Oper switches all
        /// later calls to that provider while connString stays the same.
        /// </summary>
        private IDefaultOperation oper = null;
        public IDefaultOperation Oper
        {
            set { this.oper = value; }
            get { return this.oper; }
        }
        private string connString = "";

        /// <summary>
        /// dbType is upper-cased before matching, so "oracle" and "Oracle" both select
        /// OracleOperation, and any unrecognized value falls back to SQL Server; a null dbType
        /// throws here because ToUpper is called on it.
        /// </summary>
        public DatabaseHelper(string dbType, string connString)
        {
            switch (dbType.ToUpper())
            {
                case "SQLSERVER":
                    this.oper = new SqlServerOperation();
                    break;
                case "ORACLE":
                    this.oper = new OracleOperation();
                    break;
                // For MYSQL no operation object is built, so oper stays null until something
                // assigns Oper.
                case "MYSQL":
                    this.oper = null;
                    break;
                default:
                    this.oper = new SqlServerOperation();
                    break;
            }
            this.connString = connString;
        }

        public DbConnection DefaultConnection
        {
            // Returns whatever connection the operation object builds from connString, without
            // opening it; the caller opens and disposes it.
            get { return this.oper.GetDefaultConnection(this.connString); }
        }

        /// <summary>
        /// 查询多表数据
        /// </summary>
        /// <param name="sql">多个查询组合成的sql语句(select语句用;相隔)</param>
        /// <returns>包含多个数据表的数据集</returns>
        public DataSet ExcuteDataSet(string sql)
        {
            // Any failure, including one in a later statement, discards the tables already filled
            // and yields null.
            try
            {
                DataSet ds = new DataSet();
                // Trimming the outer semicolons first keeps a trailing ';' from producing an empty
                // last statement: "select a from x;select b from y;" gives two statements and two
                // tables, added in that order.
                foreach (string selectStr in sql.Trim(';').Split(';'))
                {
                    DataTable dt = new DataTable();
                    // Each statement gets its own adapter built from the connection string, and
                    // the adapter opens and closes a connection around its Fill, so the statements
                    // share no connection or session.
                    using (DbDataAdapter dda = this.oper.GetDefaultDataAdapter(selectStr, this.connString))
                    {
                        dda.Fill(dt);
                    }
                    ds.Tables.Add(dt);
                }
                return ds;
            }
            catch { return null; }
        }
        /// <summary>
        /// Splits and fills exactly like ExcuteDataSet; on failure ErrMsg carries the exception
        /// message and null is returned.
        /// </summary>
        public DataSet ExecuteDataSet(string sql, out string ErrMsg)
        {
            try
            {
                DataSet ds = new DataSet();
                foreach (string selectStr in sql.Trim(';').Split(';'))
                {
                    DataTable dt = new DataTable();
                    using (DbDataAdapter dda = this.oper.GetDefaultDataAdapter(selectStr, this.connString))
                    {
                        dda.Fill(dt);
                    }
                    ds.Tables.Add(dt);
                }
                ErrMsg = "";
                return ds;
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return null;
            }
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="tableName">表名</param>
        /// <returns>获取的数据</returns>
        public DataTable ExcuteDataTable(string sql, string tableName)
        {
            try
            {
                DataTable dt = new DataTable(tableName);
                using (DbDataAdapter dda = this.oper.GetDefaultDataAdapter(sql, this.connString))
                {
                    // 1800 seconds gives the select up to thirty minutes; ExcuteDataSet sets no
                    // timeout, so its statements run with the provider default.
                    dda.SelectCommand.CommandTimeout = 1800;
                    dda.Fill(dt);
                }
                return dt;
            }
            catch (Exception e) {
                // Logs the message together with the failing SQL before returning null; the ErrMsg
                // overload below does not log.
                CityServer.LogManager.Logger.Append("查询错误", "Robot.Database", 0, "tip", "err:"+e.Message+"sql:"+sql, "");
                return null; }
        }
        public DataTable ExecuteDataTable(string sql, string tableName, out string ErrMsg)
        {
            try
            {
                DataTable dt = new DataTable(tableName);
                using (DbDataAdapter dda = this.oper.GetDefaultDataAdapter(sql, this.connString))
                {
                    dda.SelectCommand.CommandTimeout = 1800;
                    dda.Fill(dt);
                }
                ErrMsg = "";
                return dt;
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return null;
            }
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>获取的数据</returns>
        public DataTable ExcuteDataTable(string sql)
        {
            // An empty tableName leaves the returned table without a name.
            return this.ExcuteDataTable(sql, "");
        }
        public DataTable ExecuteDataTable(string sql, out string ErrMsg)
        {
            return this.ExecuteDataTable(sql, "", out ErrMsg);
        }

        /// <summary>
        /// 执行非查询操作
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>影像行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            // Returns -1 for any failure, including a failure to open the connection.
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    // The command is built before Open; it needs only the connection object, not
                    // an open connection.
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
            catch { return -1; }
        }
        public int ExecuteNonQuery(string sql, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // ErrMsg is set before the statement runs; if ExecuteNonQuery throws, the
                    // catch block overwrites it with the exception message.
                    ErrMsg = "";
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// 执行多条sql语句
        /// </summary>
        /// <param name="sql">包含多条sql语句的串,使用“;”隔开</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns>影响的行数</returns>
        public int ExecuteNonQueryMul(string sql, out string ErrMsg)
        {
            try
            {
                int result = 0;
                // Splits on ';' like ExcuteDataSet, e.g. "update a set x=1;delete from b" gives
                // two commands whose affected-row counts are summed into result.
                string[] arrSql = sql.Trim(';').Split(';');
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    // Unlike the single-statement methods, all statements share one opened
                    // connection and run in array order; no transaction is opened here, and an
                    // exception in any statement makes the method return -1 instead of the partial
                    // sum.
                    conn.Open();
                    foreach (string s in arrSql)
                    {
                        DbCommand cmd = this.oper.GetDefaultCommand(s, conn);
                        result += cmd.ExecuteNonQuery();
                    }
                    conn.Close();
                    conn.Dispose();
                }
                ErrMsg = "";
                return result;
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// 执行查询第一行第一列的语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>object类型结果</returns>
        public object ExecuteScalar(string sql)
        {
            // The start time is taken before the try, so the finally block measures failed and
            // successful runs alike, including the time to open the connection.
            System.DateTime now = System.DateTime.Now;
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    return cmd.ExecuteScalar();
                }
            }
            catch(Exception er)
            {
                // On failure the message and SQL are logged and null is returned; ExecuteScalar
                // itself also returns null when the query yields no rows.
                Logger.Append(System.DateTime.Now, "ExecuteScalar", "Robot", 1, "ExecuteScalar", er.Message + ":" + sql, "");
                return null;
            }
            finally
            {
                //写入数据库执行语句超过 8 秒的耗时查询记录
                double val = System.DateTime.Now.Subtract(now).TotalSeconds;
                // Runs whether the try returned or threw: a query taking 9.5 seconds logs one
                // entry carrying 9.5, while one taking 7.9 seconds logs nothing.
                if (val >= 8)
                    Logger.Append("耗时查询", "Robot.Database", val, "tip", "耗时查询：" + val + "秒；SQL语句：" + sql, "");
            }
        }

        public object ExecuteScalar(string sql, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // The timeout is set after Open but before the command executes, which is when
                    // it takes effect; only this overload raises it to 1800 seconds, and the
                    // overload above uses the provider default.
                    cmd.CommandTimeout = 1800;
                    ErrMsg = "";
                    return cmd.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return null;
            }
        }

        /// <summary>
        /// 带反参数的查询结果集，如查询存储过程等
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="parameters">反参数集合</param>
        /// <returns>DataSet查询结果集</returns>
        public DataSet ParameterExcuteDataSet(string sql, DbParameter[] parameters)
        {
            // A null parameters array throws inside the try and yields null. The connection is
            // opened before Fill, so the adapter leaves it open and the using block closes it.
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    conn.Open();
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    foreach (DbParameter p in parameters)
                    {
                        cmd.Parameters.Add(p);
                    }
                    DataSet ds = new DataSet();
                    DbDataAdapter dda = this.oper.GetDefaultDataAdapter(cmd);
                    // Fill on a DataSet creates one table per result set the command returns, so a
                    // command that returns several results yields several tables.
                    dda.Fill(ds);
                    return ds;
                }
            }
            catch { return null; }
        }
        public DataSet ParameterExcuteDataSet(string sql, DbParameter[] parameters,CommandType ct)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    conn.Open();
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    // ct decides how sql is read; for example, CommandType.StoredProcedure makes
                    // sql the procedure name instead of statement text.
                    cmd.CommandType = ct;
                    foreach (DbParameter p in parameters)
                    {
                        cmd.Parameters.Add(p);
                    }
                    DataSet ds = new DataSet();
                    DbDataAdapter dda = this.oper.GetDefaultDataAdapter(cmd);
                    dda.Fill(ds);
                    return ds;
                }
            }
            catch { return null; }
        }
        /// <summary>
        /// Leaves CommandType at its default of Text, like the first overload, and adds the ErrMsg
        /// reporting.
        /// </summary>
        public DataSet ParameterExecuteDataSet(string sql, DbParameter[] parameters, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    conn.Open();
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    foreach (DbParameter p in parameters)
                    {
                        cmd.Parameters.Add(p);
                    }
                    DataSet ds = new DataSet();
                    DbDataAdapter dda = this.oper.GetDefaultDataAdapter(cmd);
                    dda.Fill(ds);
                    ErrMsg = "";
                    return ds;
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return null;
            }
        }

        /// <summary>
        /// 带反参数的执行非查询语句，如增、删、改
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="parameters">反参数集合</param>
        /// <returns>影像行数</returns>
        public int ParameterExcuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct)
        {
            // The caller's DbParameter objects themselves are added to the command, so any output
            // values they receive can be read from them after the call returns.
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    conn.Open();
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    cmd.CommandType = ct;
                    foreach (DbParameter p in parameters)
                    {
                        cmd.Parameters.Add(p);
                    }
                    return cmd.ExecuteNonQuery();
                }
            }
            catch { return -1; }
        }
        public int ParameterExecuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    conn.Open();
                    DbCommand cmd = this.oper.GetDefaultCommand(sql, conn);
                    cmd.CommandType = ct;
                    foreach (DbParameter p in parameters)
                    {
                        cmd.Parameters.Add(p);
                    }
                    ErrMsg = "";
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// 获取查询记录数
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <returns>记录数</returns>
        public int GetRecordCount(string sql, out string ErrMsg)
        {
            // Wraps the caller's query as a derived table, e.g. "select id from t where x=1"
            // becomes "select count(*) from (select id from t where x=1) temp"; the alias is
            // needed because SQL Server requires derived tables to be named.
            string select = "select count(*) from (" + sql + ") temp";
            object obj = this.ExecuteScalar(select, out ErrMsg);
            try
            {
                // The count is converted only when ExecuteScalar reported no error;
                // Convert.ToInt32 accepts a count returned as int, long or decimal, and every
                // other path ends at -1.
                if (obj != null && ErrMsg == "")
                {
                    return Convert.ToInt32(obj);
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
            }
            return -1;
        }

        /// <summary>
        ///  判断表是否存在
        /// </summary>
        /// <param name="TableName">表名称</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns>存在/不存在</returns>
        public bool ExistTable(string TableName, out string ErrMsg)
        {
            // The operation object builds the catalog query, so the check follows that database's
            // system tables and its rules for the case of names.
            string select = this.oper.GetExistTableSql(TableName);
            try
            {
                // When ExecuteScalar fails it returns null with ErrMsg set; Convert.ToInt32(null)
                // yields 0 without throwing, and the ErrMsg test below then returns false.
                int cout = Convert.ToInt32(this.ExecuteScalar(select, out ErrMsg));
                if (ErrMsg == "")
                {
                    return cout > 0;
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
            }
            return false;
        }

        /// <summary>
        ///  判断列是否存在
        /// </summary>
        /// <param name="TableName">表名称</param>
        /// <param name="ColumnName">列名称</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns>存在/不存在</returns>
        public bool ExistColumn(string TableName, string ColumnName, out string ErrMsg)
        {
            string select = this.oper.GetExistColumnSql(TableName, ColumnName);
            try
            {
                // As in ExistTable, a count above zero means the column exists, and any error
                // returns false with ErrMsg set.
                int cout = Convert.ToInt32(this.ExecuteScalar(select, out ErrMsg));
                if (ErrMsg == "")
                {
                    return cout > 0;
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
            }
            return false;
        }
    }
}
