/*
 * Runs database work through an IDefaultOperation chosen by a type string: SqlServerOperation for
 * SQL Server, OracleOperation for Oracle. Each query method asks that object for provider-specific
 * connections, commands and adapters built from the stored connection string, and each call opens
 * and closes its own connection. Instance builds one shared helper from the DataServerType and
 * ConnectionString app settings on first use. Failures come back as return values (null, -1 or
 * false). The overloads with an out parameter also put the exception message in err, which is
 * empty on success. GetRecordCount, ExistTable and ExistColumn build on ExecuteScalar.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Data.Common;
using System.Configuration;
using System.Data.SqlTypes;

namespace Peldavia.MapGISCitySvr.OfflineTaskEdit
{
    /// <summary>
    /// 数据库访问帮助类
    /// </summary>
    public class DatabaseHelper
    {
        /// <summary>
        /// 实例
        /// </summary>
        private static DatabaseHelper instance;
        /// <summary>
        /// 静态实例属性
        /// </summary>
        public static DatabaseHelper Instance
        {
            // Builds the helper on the first read and returns the same object afterwards. A
            // missing DataServerType setting makes the constructor throw on ToUpper; the field
            // then stays null, so the next read tries again.
            get
            {
                if (instance == null)
                {
                    instance = new DatabaseHelper(System.Configuration.ConfigurationManager.AppSettings["DataServerType"], System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]);
                }
                return instance;
            }
        }

        /// <summary>
        /// 数据库操作接口
        /// </summary>
        private IDefaultOperation oper;
        /// <summary>
        /// 数据库操作接口属性
        /// </summary>
        public IDefaultOperation Oper
        {
            // Replacing the operation object changes the provider for every later call on this
            // helper, including the shared Instance, while connString stays the same.
            get { return oper; }
            set { oper = value; }
        }

        /// <summary>
        /// 数据库连接串
        /// </summary>
        private string connString = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbType">数据库类型</param>
        /// <param name="connString">连接串</param>
        public DatabaseHelper(string dbType, string connString)
        {
            // Matching is case-insensitive through ToUpper, so "SqlServer" and "sqlserver" both
            // select SqlServerOperation. Any other value leaves oper null. The query methods then
            // fail inside their try blocks and return their failure values, while
            // DefaultConnection, ExistTable and ExistColumn throw, because they use oper outside a
            // try.
            switch (dbType.ToUpper())
            {
                case "SQLSERVER":
                    oper = new SqlServerOperation();
                    break;
                case "ORACLE":
                    oper = new OracleOperation();
                    break;
                default:
                    oper = null;
                    break;
            }

            // The string is stored as is and only used when a connection or adapter is built, so a
            // bad connection string shows up at the first query, not here.
            this.connString = connString;
        }


        /// <summary>
        /// 默认数据库连接
        /// </summary>
        public DbConnection DefaultConnection
        {
            // Each read builds a new, unopened connection; the caller opens and disposes it.
            get { return oper.GetDefaultConnection(connString); }
        }


        /// <summary>
        /// 执行返回DataSet的SQL语句
        /// </summary>
        /// <param name="sql">Sql语句字符串</param>
        /// <returns>查询结果DataSet</returns>
        public DataSet ExecuteDataSet(string sql)
        {
            try
            {
                DataSet retSet = new DataSet();


                // Leading and trailing semicolons are trimmed first, so "a;b;" gives two
                // statements rather than a third empty one. Each piece is filled into its own
                // DataTable, so Tables[i] holds the result of the i-th statement.
                string[] sqlArr = sql.Trim(';').Split(';');

                foreach (string sqlStr in sqlArr)
                {
                    DataTable tmpDt = new DataTable();

                    // The adapter is built from the SQL and the connection string, so each Fill
                    // opens and closes a connection of its own for that statement instead of
                    // sharing one.
                    using (DbDataAdapter da = oper.GetDefaultDataAdapter(sqlStr, connString))
                    {
                        da.Fill(tmpDt);
                    }
                    retSet.Tables.Add(tmpDt);
                }
                return retSet;
            }
            catch
            {
                // A failure in any statement drops the tables already filled; the caller gets
                // null, never a partial DataSet.
                return null;
            }

        }

        /// <summary>
        /// 执行返回DataSet的SQL语句
        /// </summary>
        /// <param name="sql">Sql语句字符串</param>
        /// <param name="err">执行消息</param>
        /// <returns>查询结果DataSet</returns>
        public DataSet ExecuteDataSet(string sql, out string err)
        {
            try
            {
                DataSet retSet = new DataSet();


                string[] sqlArr = sql.Trim(';').Split(';');

                foreach (string sqlStr in sqlArr)
                {
                    DataTable tmpDt = new DataTable();

                    using (DbDataAdapter da = oper.GetDefaultDataAdapter(sqlStr, connString))
                    {
                        da.Fill(tmpDt);
                    }
                    retSet.Tables.Add(tmpDt);
                }
                // err is set only after every statement has filled, so an empty err always comes
                // with a returned set.
                err = "";
                return retSet;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return null;
            }

        }
        /// <summary>
        /// 执行返回DataTable的SQL语句
        /// </summary>
        /// <param name="sql">Sql语句字符串</param>
        /// <returns>查询结果DataTable</returns>
        public DataTable ExecuteDataTable(string sql, string tableName)
        {

            try
            {
                // tableName becomes the DataTable's TableName; the overloads without it pass an
                // empty string.
                DataTable retTable = new DataTable(tableName);

                using (DbDataAdapter da = oper.GetDefaultDataAdapter(sql, connString))
                {
                    // Fill opens the adapter's own connection and closes it afterwards, and only
                    // the first result set of the statement lands in retTable.
                    da.Fill(retTable);
                }

                return retTable;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 执行返回DataTable的SQL语句
        /// </summary>
        /// <param name="sql">Sql语句字符串</param>
        /// <param name="err">执行消息</param>
        /// <returns>查询结果DataTable</returns>
        public DataTable ExecuteDataTable(string sql, string tableName, out string err)
        {
            try
            {
                DataTable retTable = new DataTable(tableName);

                using (DbDataAdapter da = oper.GetDefaultDataAdapter(sql, connString))
                {
                    da.Fill(retTable);
                }
                // err is cleared only after Fill succeeds; any exception from building the adapter
                // or filling goes to the catch instead.
                err = "";
                return retTable;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 执行返回DataTable的SQL语句
        /// </summary>
        /// <param name="sql">Sql语句字符串</param>
        /// <returns>查询结果DataTable</returns>
        public DataTable ExecuteDataTable(string sql)
        {
            // Delegates with an unnamed table, keeping the null-on-failure behaviour of the named
            // overload.
            return ExecuteDataTable(sql, "");
        }

        /// <summary>
        /// 执行返回DataTable的SQL语句
        /// </summary>
        /// <param name="sql">Sql语句字符串</param>
        /// <param name="err">执行消息</param>
        /// <returns>查询结果DataTable</returns>
        public DataTable ExecuteDataTable(string sql, out string err)
        {
            // Same as the named overload with an empty table name; err carries the exception
            // message on failure.
            return ExecuteDataTable(sql, "", out err);
        }

        /// <summary>
        /// 执行SQL语句查询，返回影响行数
        /// </summary>
        /// <param name="sql">Sql语句字符串</param>
        /// <returns>执行SQL影响行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    // Open comes after the command is built because the command only needs the
                    // connection when it executes. The using block closes the connection on both
                    // the return and the exception path.
                    conn.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                // -1 stands for failure here; otherwise the count comes straight from the
                // provider.
                return -1;
            }
        }

        /// <summary>
        /// 执行SQL语句查询，返回影响行数
        /// </summary>
        /// <param name="err">执行消息</param>
        /// <param name="sql">Sql语句字符串</param>
        /// <returns>执行SQL影响行数</returns>
        public int ExecuteNonQuery(string sql, out string err)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // err is cleared before execution, so it is empty on success; if
                    // ExecuteNonQuery throws, the catch overwrites it with the message.
                    err = "";
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// 执行多个Sql语句查询，返回影响总行数
        /// </summary>
        /// <param name="err">执行消息</param>
        /// <param name="sql">多个Sql语句字符串</param>
        /// <returns>执行SQL影响总行数</returns>
        public int ExecuteNonQueryMul(string sql, out string err)
        {
            try
            {
                int resultCnt = 0;
                // The statements run one after another on a single opened connection, and their
                // affected-row counts are added up. For example, an update hitting 3 rows followed
                // by a delete hitting 2 returns 5. There is no transaction around them, so if a
                // later statement throws, earlier ones stay applied while the method returns -1.
                string[] sqlArr = sql.Trim(';').Split(';');
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    foreach (string tempSql in sqlArr)
                    {
                        DbCommand cmd = oper.GetDefaultCommand(tempSql, conn);
                        resultCnt += cmd.ExecuteNonQuery();
                    }
                    // These calls repeat what the end of the using block does; disposing an
                    // already closed connection again has no further effect.
                    conn.Close(); conn.Dispose();
                }
                err = "";
                return resultCnt;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// 执行一个Sql语句查询，返回第一行第一列结果
        /// </summary>
        /// <param name="sql">Sql语句字符串</param>
        /// <returns>第一行第一列结果</returns>
        public object ExecuteScalar(string sql)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // ExecuteScalar gives the first column of the first row. It returns null when
                    // there are no rows and DBNull.Value when that cell is SQL NULL, so a null
                    // return does not by itself mean failure.
                    return cmd.ExecuteScalar();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 执行一个Sql语句查询，返回第一行第一列结果
        /// </summary>
        /// <param name="err">执行消息</param>
        /// <param name="sql">Sql语句字符串</param>
        /// <returns>第一行第一列结果</returns>
        public object ExecuteScalar(string sql, out string err)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // Clearing err before execution keeps it empty on success, and ExistTable,
                    // ExistColumn and GetRecordCount rely on that to tell success from failure.
                    err = "";
                    return cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return null;
            }

        }



        /// <summary>
        /// 执行带参数的SQL查询返回DataSet
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <returns>查询结果DataSet</returns>
        public DataSet ParameterExecuteDataSet(string sql, DbParameter[] parameters)
        {

            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    // The connection is opened before Fill, so the adapter leaves it open and the
                    // using block closes it.
                    conn.Open();
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    // parameters must not be null: a null array throws in this foreach, and the
                    // catch turns that into a null return. The command type stays at the provider
                    // default, plain text.
                    foreach (DbParameter pr in parameters)
                    {
                        cmd.Parameters.Add(pr);
                    }
                    DataSet ds = new DataSet();
                    // Fill on a DataSet adds one table for each result set the command returns.
                    oper.GetDefaultDataAdapter(cmd).Fill(ds);
                    return ds;
                }
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 执行带参数命令类型返回DataSet
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <param name="ct">命令类型</param>
        /// <returns>查询结果DataSet</returns>
        public DataSet ParameterExecuteDataSet(string sql, DbParameter[] parameters, CommandType ct)
        {
            // The message in err is discarded, so callers of this overload see only a null DataSet
            // on failure.
            string err = "";
            return ParameterExecuteDataSet(sql, parameters, ct, out err);
        }

        /// <summary>
        /// 执行存储过程返回DataSet
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="err">执行消息：当为""时执行成功</param>
        /// <returns>查询结果DataSet</returns>
        public DataSet ParameterExecuteDataSet(string sql, out string err)
        {
            // sql is treated as a stored procedure name and called with no parameters.
            return ParameterExecuteDataSet(sql, null, CommandType.StoredProcedure, out err);
        }


        /// <summary>
        /// 执行存储过程返回DataSet
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <param name="ct">命令类型</param>
        /// <param name="err">执行消息</param>
        /// <returns>查询结果DataSet</returns>
        public DataSet ParameterExecuteDataSet(string sql, DbParameter[] parameters, CommandType ct, out string err)
        {
            // err is assigned before the try, which keeps it empty on every successful path.
            err = "";
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    // ct lets the same method run either plain SQL text or a stored procedure.
                    cmd.CommandType = ct;
                    // Unlike the two-argument overload, this one accepts a null or empty array and
                    // then adds no parameters.
                    if (parameters != null && parameters.Length > 0)
                    {
                        foreach (DbParameter pr in parameters)
                        {
                            cmd.Parameters.Add(pr);
                        }
                    }
                    DataSet ds = new DataSet();
                    oper.GetDefaultDataAdapter(cmd).Fill(ds);
                    return ds;
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 执行带参数SQL语句或存储过程返回受影响行数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <param name="ct">命令类型</param>
        /// <returns>查询结果受影响行数</returns>
        public int ParameterExecuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct)
        {
            // Parameters arrive as a List here, but as an array in ParameterExecuteDataSet; the
            // message in err is discarded.
            string err = "";
            return ParameterExecuteNoQuery(sql, parameters, ct, out err);
        }

        /// <summary>
        /// 执行带参数SQL语句或存储过程返回受影响行数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <param name="ct">命令类型</param>
        /// <param name="err">执行消息</param>
        /// <returns>执行受影响行数</returns>
        public int ParameterExecuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct, out string err)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    cmd.CommandType = ct;
                    // A null or empty list adds no parameters, so a parameterless procedure can be
                    // called with null.
                    if (parameters != null && parameters.Count > 0)
                    {
                        foreach (DbParameter pr in parameters)
                        {
                            cmd.Parameters.Add(pr);
                        }
                    }
                    // err is cleared before execution; an exception from ExecuteNonQuery replaces
                    // it with the message and the method returns -1.
                    err = "";
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return -1;
            }
        }


        /// <summary>
        /// 获取查询返回的记录数
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="err">执行信息</param>
        /// <returns>记录数</returns>
        public int GetRecordCount(string sql, out string err)
        {
            // The query is wrapped as a derived table, so "select id from t" becomes "select
            // count(*) from (select id from t) temp". The alias is needed because SQL Server
            // requires one for a subquery in FROM.
            string tempSql = "select count(*) from (" + sql + ") temp";

            // Both a failed query (obj null) and a failed count conversion end up returning -1,
            // with the reason in err.
            object obj = ExecuteScalar(tempSql, out err);
            try
            {
                // obj is null when ExecuteScalar failed, and err is checked too because that
                // overload fills it with the exception message. A value that Convert.ToInt32
                // cannot convert goes to the catch.
                if (obj != null && err == "")
                    return Convert.ToInt32(obj);
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }

            return -1;

        }


        /// <summary>
        /// 获取指定的表是否存在
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="err">执行信息</param>
        /// <returns>true存在、false不存在</returns>
        public bool ExistTable(string TableName, out string err)
        {
            // oper builds the catalog query for the active database. This call sits outside the
            // try, so a null oper throws to the caller.
            string sql = oper.GetExistTableSql(TableName);
            try
            {
                // When ExecuteScalar fails it returns null, which Convert.ToInt32 turns into 0.
                // err already holds the message, so the err check returns false rather than
                // relying on that zero.
                int cnt = Convert.ToInt32(this.ExecuteScalar(sql, out err));
                if (err == "")
                {
                    // Any positive count counts as existing; on SQL Server the sysobjects query
                    // matches objects of every kind with that name, not only tables.
                    return cnt > 0;
                }
                return false;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 获取指定的列是否存在
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columnName">列名</param>
        /// <param name="err">执行信息</param>
        /// <returns>true存在、false不存在</returns>
        public bool ExistColumn(string TableName, string ColumnName, out string err)
        {
            // The table and column names are escaped inside the operation class, so names
            // containing a single quote still form a valid literal.
            string sql = oper.GetExistColumnSql(TableName, ColumnName);
            try
            {
                // As in ExistTable, a failed query gives null, then 0 from Convert.ToInt32, and a
                // non-empty err, so the method returns false.
                int cnt = Convert.ToInt32(this.ExecuteScalar(sql, out err));
                if (err == "")
                {
                    return cnt > 0;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }
    }
}
