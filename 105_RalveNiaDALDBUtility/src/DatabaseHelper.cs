/*
 * Runs SQL text against SQL Server or Oracle through an IDefaultOperation picked by a type string,
 * and returns DataSets, DataTables, scalars or affected-row counts. Every call opens its own
 * connection from the stored connection string and disposes it before returning, so no connection
 * or transaction spans two calls. Most methods catch every exception and report failure with null
 * or -1, and some also report it through an ErrMsg out parameter. GetRecordCount, ExistTable and
 * ExistColumn build count queries and send them through ExecuteScalar. BusinessDBInstance exposes
 * a shared instance configured from application settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace RalveNia.DAL.DBUtility
{
    public class DatabaseHelper
    {
        //connect string
        string connString = "server=192.168.12.250;database='ProjectManage';User id=sa;password=<password>;Integrated Security=false";
        
        /// <summary>
        /// Holds the shared instance and stays null until BusinessDBInstance is first read.
        /// </summary>
        private static DatabaseHelper businessDBInstance = null;
        public static DatabaseHelper BusinessDBInstance
        {
            get
            {
                // The instance is built on first access from the DataServerType and
                // ConnectionString app settings. Every later read returns that same object, so
                // changing those settings afterwards doesn't affect it.
                if (businessDBInstance == null)
                {
                    businessDBInstance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], ConfigurationManager.AppSettings["ConnectionString"]);
                }

                return businessDBInstance;
            }
        }

        /// <summary>
        /// Provider object that every method delegates connection, command and adapter creation to.
        /// It is null when the constructor got an unrecognised type, and the setter lets callers
        /// replace it after construction.
        /// </summary>
        private IDefaultOperation oper;
        public IDefaultOperation Oper
        {
            get
            {
                return oper;
            }
            set
            {
                oper = value;
            }
        }

        public DatabaseHelper(string dbType, string connString)
        {
            // The match ignores case, so "sqlserver" works. A null dbType throws here, and any
            // other value leaves oper null. In that case later calls fail inside their try blocks
            // and return null or -1, while DefaultConnection throws.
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
            this.connString = connString;
        }

        /// <summary>
        /// 默认连接
        /// </summary>
        public DbConnection DefaultConnection
        {
            get
            {
                // Returns a new, unopened connection on every read. The caller owns it and must
                // open and dispose it.
                return oper.GetDefaultConnection(connString);
            }
        }

        public DataSet ExcuteDataSet(string sql)
        {
            try
            {
                DataSet ds = new DataSet();
                //应对分号分隔的多条SQL
                string[] arrSql = sql.Trim(';').Split(';');
                // Trimming first drops leading and trailing semicolons, so "a;b;" yields two
                // statements rather than an empty third. Every remaining ';' splits, including one
                // inside a quoted literal, and each piece becomes one table, in order.
                foreach (string curSql in arrSql)
                {
                    DataTable dt = new DataTable();

                    // Each statement gets its own adapter built from the connection string, and
                    // Fill opens and closes that connection itself.
                    using (DbDataAdapter adapter = oper.GetDefaultDataAdapter(curSql, connString))
                    {
                        adapter.Fill(dt);
                    }

                    ds.Tables.Add(dt);
                }
                return ds;
            }
            catch
            {
                // A failure in any statement, even the second or a later one, discards the tables
                // already filled and returns null.
                return null;
            }
        }
        /// <summary>
        ///查询,返回DataTable.
        /// adapter/sql statement.data table.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        /// 
        public DataTable ExcuteDataTable(string sql, string tableName)
        {
            try
            {
                // tableName only names the returned table; the empty name passed by the
                // one-argument overload is accepted.
                DataTable dt = new DataTable(tableName);

                using (DbDataAdapter adapter = oper.GetDefaultDataAdapter(sql, connString))
                {
                    adapter.Fill(dt);
                }

                return dt;
            }
            catch
            {
                // Failure is signalled by null, not by an empty table, so callers must check the
                // result before reading Rows.
                return null;
            }
        }

        /// <summary>
        ///查询,返回DataTable.
        /// adapter/sql statement.data table.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable ExcuteDataTable(string sql)
        {
            return ExcuteDataTable(sql, "");
        }

        /// <summary>
        ///单条SQL语句查询操作
        /// command/sql statement.execute query
        /// </summary>
        /// <param name="sql"></param>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand command = oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // The driver also returns -1 for statements that report no row count, so -1 on
                    // its own doesn't prove an exception occurred.
                    return command.ExecuteNonQuery();
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        ///多条SQL语句查询操作,以分号分隔
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ErrMsg"></param>
        /// <returns></returns>
        public int ExecuteNonQueryMul(string sql, out string ErrMsg)
        {
            try
            {
                int numSum = 0;
                //应对分号分隔的多条SQL
                string[] arrSql = sql.Trim(';').Split(';');
                // Statements run one after another, each on a fresh connection with no shared
                // transaction. If the third of three fails, the first two stay applied, numSum is
                // dropped, and -1 is returned with the message.
                for (int i = 0; i < arrSql.Length; i++)
                {
                    string curSql = arrSql[i];
                    using (DbConnection conn = oper.GetDefaultConnection(connString))
                    {
                        DbCommand command = oper.GetDefaultCommand(curSql, conn);
                        conn.Open();
                        // Example: counts of 3, 0 and 5 sum to 8.
                        numSum += command.ExecuteNonQuery();
                    }
                }
                ErrMsg = "";
                return numSum;
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return -1;
            }
        }

        public object ExecuteScalar(string sql)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand command = oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // The result is the first column of the first row, null when no row comes
                    // back, or DBNull for a NULL cell. The catch also returns null, so null alone
                    // doesn't tell an empty result from an error.
                    return command.ExecuteScalar();
                }
            }
            catch
            {
                return null;
            }
        }
        public object ExecuteScalar(string sql, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand command = oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // Out parameters must be assigned on every path, so ErrMsg is cleared before
                    // executing. If the query throws, the catch overwrites it.
                    ErrMsg = "";
                    return command.ExecuteScalar();
                }
            }
            catch (Exception err)
            {
                ErrMsg = err.Message;
                return null;
            }
        }

        public DataSet ParameterExcuteDataSet(string sql, DbParameter[] parameters)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    // The connection is already open when Fill runs, so the adapter leaves it open
                    // and the using block closes it.
                    conn.Open();
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);

                    // 添加这个命令的参数 
                    foreach (DbParameter parameter in parameters)
                    {
                        // Parameters are attached as given, and their names must match the
                        // placeholders in sql. A null array throws in the loop and, like any other
                        // error, makes the method return null.
                        comm.Parameters.Add(parameter);
                    }

                    DataSet sds = new DataSet();
                    // When the command returns several result sets, Fill adds one table per set to
                    // sds.
                    oper.GetDefaultDataAdapter(comm).Fill(sds);

                    return sds;
                }
            }
            catch
            {
                return null;
            }
        }

        public int ParameterExcuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);
                    // Passing CommandType.StoredProcedure lets this path run a procedure, with sql
                    // holding the procedure name.
                    comm.CommandType = ct;
                    
                    // 添加这个命令的参数 
                    foreach (DbParameter parameter in parameters)
                    {
                        comm.Parameters.Add(parameter);
                    }

                    return comm.ExecuteNonQuery();
                }
            }
            catch
            {
                return -1;
            }
        }

        #region 获取记录行数
        /// <summary>
        /// 获取记录行数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int GetRecordCount(string sql, ref string ErrMsg)
        {
            // Wraps the query as a derived table named temp, so sql must be a single SELECT with
            // no trailing semicolon. For example, "select id from t" becomes "select count(*) from
            // (select id from t) temp".
            string newsql = "select count(*) from (" + sql + ") temp";
            // Whatever ErrMsg held on entry is replaced by the scalar call's message.
            object orj = ExecuteScalar(newsql, out ErrMsg);

            try
            {
                // Only a non-null result with an empty message is converted. A DBNull result makes
                // Convert throw, and that message is recorded; every other path returns -1.
                if (orj != null && ErrMsg == "")
                {
                    return Convert.ToInt32(orj);
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
            }
            return -1;
        }
        #endregion

        #region 表和列检查
        /// <summary>
        /// 检查数据库是否存在某个表
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <returns></returns>
        public bool ExistTable(string TableName, out string ErrMsg)
        {
            // The provider builds a count query against its own catalogue and turns a null name
            // into an empty literal.
            string sql = oper.GetExistTableSql(TableName);
            try
            {
                // Convert.ToInt32(null) is 0, so when ExecuteScalar fails and returns null the
                // conversion still succeeds, and the ErrMsg check below decides the result.
                int count = Convert.ToInt32(ExecuteScalar(sql, out ErrMsg));

                if (ErrMsg == "")
                {
                    return count > 0;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return false;
            }
        }

        /// <summary>
        /// 检查数据库是否存在某个表的某个字段
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columnName">列名称</param>
        /// <returns></returns>
        public bool ExistColumn(string TableName, string ColumnName, out string ErrMsg)
        {
            string sql = oper.GetExistColumnSql(TableName, ColumnName);
            try
            {
                // Follows the same flow as ExistTable, using the column-count query from the
                // provider.
                int count = Convert.ToInt32(ExecuteScalar(sql, out ErrMsg));

                if (ErrMsg == "")
                {
                    return count > 0;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                ErrMsg = e.Message;
                return false;
            }
        }
        #endregion
    }
}
