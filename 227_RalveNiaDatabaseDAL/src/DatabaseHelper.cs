/*
 * Wraps ADO.NET access behind an IDefaultOperation chosen from a database type string, so the same
 * query methods can serve SQL Server or Oracle. Two lazily created static instances read their
 * type and connection string from appSettings. Each query method asks oper for a connection,
 * command or adapter built from connString, runs it, and reports failure through the ErrMsg out
 * parameter instead of throwing. ErrMsg is empty on success and holds the exception message on
 * failure, when the return value is null, -1 or false. The helpers in the last region build their
 * answers on ExecuteScalar.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
namespace RalveNia.DatabaseDAL
{
    /// <summary>
    /// 功能：数据库通用操作类。
    /// </summary>
    public class DatabaseHelper
    {
        private string connString = "";
        private static DatabaseHelper patrolDBInstance = null;
        /// <summary>
        /// 巡查数据连接
        /// </summary>
        public static DatabaseHelper PatrolDBInstance
        {
            get
            {
                // Built on the first read from the DataServerType and ConnectionString app
                // settings, then reused by every later read.
                if (patrolDBInstance == null)
                {
                    patrolDBInstance = new DatabaseHelper(System.Configuration.ConfigurationManager.AppSettings["DataServerType"], System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]);
                }
                return DatabaseHelper.patrolDBInstance;
            }
        }
        private static DatabaseHelper gisDBInstance = null;
        /// <summary>
        /// Gis数据连接
        /// </summary>
        public static DatabaseHelper GisDBInstance
        {
            get
            {
                if (gisDBInstance == null)
                {
                    // Same lazy pattern as PatrolDBInstance, but it reads the separate
                    // GisDataServerType and GisconnectionString keys.
                    gisDBInstance = new DatabaseHelper(System.Configuration.ConfigurationManager.AppSettings["GisDataServerType"], System.Configuration.ConfigurationManager.AppSettings["GisconnectionString"]);
                }
                return DatabaseHelper.gisDBInstance;
            }
        }

        /// <summary>
        /// Every query method dereferences this to get provider-specific connections, commands,
        /// adapters and SQL fragments.
        /// </summary>
        private IDefaultOperation oper;

        public IDefaultOperation Oper
        {
            get
            {
                return this.oper;
            }
            // Lets a caller supply or replace the provider after construction, which is needed
            // when the constructor left it null.
            set
            {
                this.oper = value;
            }
        }

        public DatabaseHelper(string dbType, string connString)
        {
            // Matching is case-insensitive, so "oracle" selects OracleOperation. Any other value
            // leaves oper null until Oper is set, and dbType itself must not be null.
            switch (dbType.ToUpper())
            {
                case "SQLSERVER":
                    this.oper = new SqlServerOperation();
                    break;
                case "ORACLE":
                    this.oper = new OracleOperation();
                    break;
                default:
                    this.oper = null;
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
                // Delegates to oper on every read. Nothing here opens or disposes the returned
                // connection.
                return this.oper.GetDefaultConnection(this.connString);
            }
        }

        /// 执行SQL语句，返回DataSet
        /// <param name="sql">SQL语句</param>
        /// <returns>DataSet</returns>
        public DataSet ExecuteDataSet(string sql, out string ErrMsg)
        {
            try
            {
                DataSet ds = new DataSet();
                // Trailing semicolons are trimmed before splitting. For example, "select 1;select
                // 2;" gives two statements and therefore two tables in order.
                foreach (string sqlItem in sql.Trim(';').Split(';'))
                {
                    DataTable dataTable = new DataTable();
                    // The adapter is built from the connection string, so Fill opens and closes
                    // its own connection for each statement.
                    using (DbDataAdapter dataAdapter = this.oper.GetDefaultDataAdapter(sqlItem, this.connString))
                    {
                        dataAdapter.Fill(dataTable);
                    }
                    ds.Tables.Add(dataTable);
                }
                ErrMsg = "";
                return ds;
            }
            catch (Exception ex)
            {
                // If any statement fails, tables already filled are discarded and the caller gets
                // null.
                ErrMsg = ex.Message;
                return null;
            }
        }
        public DataTable ExecuteDataTable(string sql, string tableName, out string ErrMsg)
        {
            try
            {
                DataTable dt = new DataTable(tableName);
                using (DbDataAdapter dataAdapter = this.oper.GetDefaultDataAdapter(sql, this.connString))
                {
                    dataAdapter.Fill(dt);
                }
                ErrMsg = "";
                return dt;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return null;
            }
        }

        public DataTable ExecuteDataTable(string sql, out string ErrMsg)
        {
            // Passes an empty table name, so the returned table is unnamed.
            return ExecuteDataTable(sql, "", out ErrMsg);
        }

        public int ExecuteNonQuery(string sql, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    DbCommand dbCommand = this.oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    ErrMsg = "";
                    // ADO.NET also returns -1 for statements that affect no rows, so callers
                    // should check ErrMsg to tell a failure apart.
                    return dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return -1;
            }
        }

        public int ExecuteNonQueryMul(string sql, out string ErrMsg)
        {
            try
            {
                int ret = 0;
                // Each statement runs on its own connection, with no transaction here. If a later
                // statement fails, earlier ones stay applied and the method still returns -1.
                string[] sqls = sql.Trim(';').Split(';');
                foreach (string sqlItem in sqls)
                {
                    using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                    {
                        DbCommand dbCommand = this.oper.GetDefaultCommand(sqlItem, conn);
                        conn.Open();
                        // The result is the sum of rows affected by all statements; for example, 2
                        // updated and then 3 deleted returns 5.
                        ret += dbCommand.ExecuteNonQuery();
                    }
                }
                ErrMsg = "";
                return ret;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return -1;
            }
        }

        public object ExecuteScalar(string sql, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    DbCommand dbCommand = this.oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    ErrMsg = "";
                    // A null result can mean either no rows or a failure, so ErrMsg is what tells
                    // them apart.
                    return dbCommand.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return null;
            }
        }

        public DataSet ParameterExecuteDataSet(string sql, DbParameter[] parameters, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    conn.Open();
                    DbCommand dbCommand = this.oper.GetDefaultCommand(sql, conn);
                    // A null parameters array throws here; the catch turns that into a null return
                    // with a message.
                    foreach (DbParameter param in parameters)
                    {
                        dbCommand.Parameters.Add(param);
                    }
                    DataSet dataSet = new DataSet();
                    DbDataAdapter da = this.oper.GetDefaultDataAdapter(dbCommand);
                    // The connection is already open, so Fill leaves it open, and the using block
                    // closes it afterwards.
                    da.Fill(dataSet);
                    ErrMsg = "";
                    return dataSet;
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// 执行参数化无返回值操作
        /// </summary>
        /// <param name="sql">执行语句</param>
        /// <param name="parameters">参数列表</param>
        /// <param name="ct">执行类型</param>
        /// <returns></returns>
        public int ParameterExecuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct, out string ErrMsg)
        {
            try
            {
                using (DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    conn.Open();
                    DbCommand dbCommand = this.oper.GetDefaultCommand(sql, conn);
                    // Setting ct to StoredProcedure lets sql be a procedure name instead of
                    // statement text.
                    dbCommand.CommandType = ct;
                    foreach (DbParameter param in parameters)
                    {
                        dbCommand.Parameters.Add(param);
                    }
                    ErrMsg = "";
                    return dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return -1;
            }

        }

        #region 常用函数

        public int GetRecordCount(string sql, out string ErrMsg)
        {
            // Wraps the query as a derived table. For example, "select * from t" becomes "select
            // count(*) from (select * from t) temp".
            string Sql = "select count(*) from (" + sql + ") temp";
            object l = ExecuteScalar(Sql, out ErrMsg);
            try
            {
                // A null scalar or a reported error falls through to -1, with ErrMsg keeping the
                // message from ExecuteScalar.
                if (l != null && ErrMsg == "")
                {
                    return Convert.ToInt32(l);
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
            }
            return -1;
        }

        public bool ExistTable(string TableName, out string ErrMsg)
        {
            // Outside the try, so an exception from the provider while building the SQL reaches
            // the caller.
            string Sql = oper.GetExistTableSql(TableName);
            try
            {
                // A null scalar converts to 0, so a query that returns no row reads as "table
                // absent".
                int flag = Convert.ToInt32(ExecuteScalar(Sql, out ErrMsg));
                if (ErrMsg == "")
                {
                    return flag > 0;
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
            }
            return false;
        }

        public bool ExistColumn(string TableName, string ColumnName, out string ErrMsg)
        {
            string Sql = oper.GetExistColumnSql(TableName, ColumnName);
            try
            {
                // As in ExistTable, a null scalar or a count of 0 means the column is absent, and
                // any error also yields false.
                int flag = Convert.ToInt32(ExecuteScalar(Sql, out ErrMsg));
                if (ErrMsg == "")
                {
                    return (flag > 0);
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
            }
            return false;
        }
        #endregion
    }
}
