/*
 * Wraps database access behind a MarshalByRefObject, so a remote caller can hold a reference to
 * one handle. Every query, command and delete method forwards to the shared data helpers with the
 * connection string and server type from ConfigInfo. The parameter and naming helpers adapt names
 * and parameters to the configured server. Most methods read ConfigInfo.DATASERVER_TYPE on each
 * call. GetDbType, the is-checks and FixTableName use the copy stored when the handle was created.
 * Dispose releases nothing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.OracleClient;

using MelveTec.DBBase;
using MelveTec.WebSysModule;

namespace MelveTec.DbHandler
{
    /// <summary>
    /// Distribute数据库操作类。
    /// 
    /// 异常类不跨越.NET操作，在MelveTec.DbHandler中声明异常类
    /// 
    /// 库专用，进程B调用，远程名：DistributeDbHandle
    /// </summary>
    public class DistributeDbHandle:MarshalByRefObject,IDisposable
    {
        /// <summary>
        /// Field initializers read ConfigInfo once, at construction, so a later configuration
        /// change does not reach this copy.
        /// </summary>
        private MelveTec.DBBase.DataServerType m_dtType = ConfigInfo.DATASERVER_TYPE;
        /// <summary>
        /// The owner comes from the Oracle owner setting whatever the server type is. Only
        /// FixTableName uses it.
        /// </summary>
        private string m_dbOwner = ConfigInfo.ORACLE_DBOWNER;

        /// <summary>
        /// Internal, so only code in this assembly, such as DbHandlerFactory.CreateLocalObject, can
        /// create a handle.
        /// </summary>
        internal DistributeDbHandle()
        {
        }

        /// <summary>
        /// 根据SQL，获取数据库对应的DataSet
        /// </summary>
        /// <param name="SQL">String, SQL语句</param>
        /// <returns>DataSet</returns>
        public DataSet GetDataSetBy(string SQL)
        {
            // The result table is named Table_0. Whatever the helper returns, null included, is
            // passed straight back.
            DataSet ds = WebDataHelper.ExecuteQuery(SQL, ConfigInfo.CONNECTION_STRING, "Table_0");
            return ds;
        }

        /// <summary>
        /// 根据SQL，获取数据库对应的DataTable
        /// </summary>
        /// <param name="SQL">String, SQL语句</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataTableBy(string SQL)
        {
            DataSet ds = WebDataHelper.ExecuteQuery(SQL, ConfigInfo.CONNECTION_STRING, "Table_0");
            // Returns null both when no DataSet comes back and when it holds no tables, so callers
            // must check before reading rows.
            if ((ds != null) && (ds.Tables.Count > 0))
            {
                return ds.Tables[0];
            }
            return null;
        }

        /// <summary>
        /// 执行SQL语句,返回行数
        /// </summary>
        /// <param name="SQL">SQL语句</param>
        /// <returns>执行后影响的行数</returns>
        public int ExecuteNonQuery(string SQL)
        {
            // Unlike GetDataSetBy, this routes through BaseDataHelper and passes the configured
            // server type.
            return BaseDataHelper.ExecuteNonQuery(ConfigInfo.DATASERVER_TYPE, SQL, ConfigInfo.CONNECTION_STRING,null);
        }

        /// <summary>
        /// 执行一条计算查询结果语句，返回查询结果
        /// </summary>
        /// <param name="SQL">查询语句</param>
        /// <returns>查询结果</returns>
        public object ExecuteScalarBase(string SQL)
        {
            return BaseDataHelper.ExecuteScalarBase(ConfigInfo.DATASERVER_TYPE,SQL, ConfigInfo.CONNECTION_STRING,null);
        }

        /// <summary>
        /// 执行删除
        /// </summary>
        /// <param name="tblName">表名</param>
        /// <param name="Keyword">条件字段</param>
        /// <param name="KeywordValue">条件字段值</param>
        /// <returns>执行删除指定的表和关键字的记录：true：成功；其|false:失败</returns>
        public bool DeleteBase(string tblName, string Keyword, string KeywordValue)
        {
            return WebDataHelper.DeleteBase(ConfigInfo.CONNECTION_STRING, tblName, Keyword, KeywordValue, null);
        }
               
        /// <summary>
        /// 使用SQL返回一个DataReader
        /// </summary>
        /// <param name="Sql">SQl语句</param>
        /// <param name="commandParameters">参数数组</param>
        /// <returns></returns>
        public IDataReader ExecuteReader(string Sql, params IDataParameter[] commandParameters)
        {
            // Readers are produced only for SqlServer and Oracle. For OleDB or any other
            // configured type the method returns null.
            if (ConfigInfo.DATASERVER_TYPE == DataServerType.SqlServer)
            {
                // The open reader goes back to the caller, which must close or dispose it.
                return BaseDataHelper.ExecuteReaderOfSql(CommandType.Text, Sql, ConfigInfo.CONNECTION_STRING, null, commandParameters);
            }
            else if (ConfigInfo.DATASERVER_TYPE == DataServerType.Oracle)
            {
                return BaseDataHelper.ExecuteReaderOfOra(CommandType.Text, Sql, ConfigInfo.CONNECTION_STRING, null, commandParameters);
            }

            return null;
        }

        /// <summary>
        /// 取得SQL查询的数据记录集合
        /// </summary>
        /// <param name="Sql">SQL语句</param>
        /// <param name="parakey">参数键</param>
        /// <param name="paravalue">参数值</param>
        /// <returns>数据表</returns>
        public DataTable GetDataTableBy(string Sql, string parakey, string paravalue)
        {
            
            // Wraps the single key and value in a TblStru so that they reach the helper as its
            // Parameters collection. Only one pair is supported.
            WebBaseTable.TblStru tbl = new WebBaseTable.TblStru();
            tbl.AddQueryParameterValue(parakey, paravalue);
            DataSet ds = null;
            // The result table is named A here, not Table_0, and the helper's return code is
            // dropped.
            BaseDataHelper.ExecuteQuery(out ds, ConfigInfo.DATASERVER_TYPE, Sql, ConfigInfo.CONNECTION_STRING, "A", null, tbl.Parameters);
            if (ds == null) return null;
            // Only a null DataSet gives null. A returned DataSet is assumed to hold at least one
            // table.
            return ds.Tables[0];
        }

        /// <summary>
        /// 执行SQL语句,返回行数
        /// </summary>
        /// <param name="Sql"></param>
        /// <param name="commandParameters"></param>
        /// <returns>返回-1表示执行失败，其他表示成功！运行失败产生错误日志</returns>
        public int ExecuteNonQuery(string Sql, params IDataParameter[] commandParameters)
        {
          
            // Parameters are passed through unchanged, so they should match the configured
            // provider, for example by building them with FixDataParameter.
            return BaseDataHelper.ExecuteNonQuery(ConfigInfo.DATASERVER_TYPE, Sql, ConfigInfo.CONNECTION_STRING,null, commandParameters);
          
        }

        /// <summary>
        /// 执行SQL语句返回DataSet,Api中DataSet内表名为表名
        /// </summary>
        /// <param name="Ds">查询结果</param>
        /// <param name="Sql">SQL语句</param>
        /// <param name="commandParameters">SQL参数</param>
        /// <returns>-1：错误；-2未指定数据库类型；其他查询记录行号</returns>
        public int ExecuteQuery(out DataSet Ds, string Sql, params IDataParameter[] commandParameters)
        {
            // Uses the same Table_0 name as GetDataSetBy, so code reading the table by name works
            // for both.
            return BaseDataHelper.ExecuteQuery(out Ds,ConfigInfo.DATASERVER_TYPE, Sql, ConfigInfo.CONNECTION_STRING, "Table_0", null, commandParameters);
        }

        /// <summary>
        /// 取得SQL无参数化适配的参数名
        /// </summary>
        /// <param name="paraName">参数名</param>
        /// <returns>适配的参数名[加前缀]</returns>
        public virtual string GetAdaptParameter(string paraName)
        {
            // WebDataParameter chooses the prefix from the configured server type. The same
            // logical name can then be written into SQL for whichever server is in use.
            return WebDataParameter.GetAdaptParameter(paraName, ConfigInfo.DATASERVER_TYPE);
        }

        /// <summary>
        /// 取得字段名,DBOwner作为前缀，如Oracle
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <returns>DBOwner.fieldName</returns>
        public virtual string FixFieldNameInSql(string fieldName)
        {
            // Passes null as owner, unlike FixTableName, and reads the current configured type
            // rather than m_dtType.
            return BaseTblStruHelper.FixFieldNameInSql(ConfigInfo.DATASERVER_TYPE, fieldName, null);
        }

        /// <summary>
        /// 取得用于SQL的表名,DBOwner作为前缀，如Oracle
        /// </summary>
        /// <param name="TblName">表名</param>
        /// <returns>DBOwner.TableName</returns>
        public virtual string FixTableName(string TblName)
        {
            // Uses the type and owner stored at construction.
            return BaseTblStruHelper.GetTableName(m_dtType, TblName, m_dbOwner);
        }

        /// <summary>
        /// 添加SQL参数
        /// </summary>
        /// <param name="paraName">参数名</param>
        /// <param name="Value">参数值</param>
        /// <param name="dataType">参数类型</param>
        /// <returns>参数指针</returns>
        public virtual IDataParameter FixDataParameter(string paraName, object Value, DbType dataType)
        {
            // An empty name or a null value is rejected before the type check. To send a database
            // NULL, pass DBNull.Value, which is not null and passes this test.
            if ((paraName == null) || (paraName.Length <= 0) || (Value == null))
            {
                throw new ArgumentException(" Argument Error！paraName OR Value is NULL！");
            }
            // Only these three types are mapped. Any other DbType fails here rather than leaving
            // the switches below to return null.
            if (dataType != DbType.String && dataType != DbType.DateTime && dataType != DbType.Int32)
            {
                throw new ArgumentException("Argument Error！This Method is  Support 'String'、'DateTime'、'Int32' only！");
            }
            
            // Each server gets its own provider parameter. For example, DbType.Int32 becomes
            // SqlDbType.Int for SqlServer, OracleType.Int32 for Oracle and OleDbType.Integer for
            // OleDB.
            if (ConfigInfo.DATASERVER_TYPE == DataServerType.SqlServer)
            {
                SqlParameter a = null;
                switch (dataType)
                {
                    case DbType.String:
                        a = new SqlParameter(paraName, SqlDbType.VarChar);
                        a.Value = Value;
                        break;
                    case DbType.DateTime:
                        a = new SqlParameter(paraName, SqlDbType.DateTime);
                        a.Value = Value;
                        break;
                    case DbType.Int32:
                        a = new SqlParameter(paraName, SqlDbType.Int);
                        a.Value = Value;
                        break;
                }
                return a;
            }
            if (ConfigInfo.DATASERVER_TYPE == DataServerType.Oracle)
            {
                OracleParameter a = null;
                switch (dataType)
                {
                    case DbType.String:
                        a = new OracleParameter(paraName, OracleType.VarChar);
                        a.Value = Value;
                        break;
                    case DbType.DateTime:
                        a = new OracleParameter(paraName, OracleType.DateTime);
                        a.Value = Value;
                        break;
                    case DbType.Int32:
                        a = new OracleParameter(paraName, OracleType.Int32);
                        a.Value = Value;
                        break;
                }
                return a;
            }

            if (ConfigInfo.DATASERVER_TYPE == DataServerType.OleDB)
            {
                OleDbParameter a = null;
                switch (dataType)
                {
                    case DbType.String:
                        a = new OleDbParameter(paraName, OleDbType.VarChar);
                        a.Value = Value;
                        break;
                    case DbType.DateTime:
                        // For OleDB, DateTime maps to OleDbType.Date.
                        a = new OleDbParameter(paraName, OleDbType.Date);
                        a.Value = Value;
                        break;
                    case DbType.Int32:
                        a = new OleDbParameter(paraName, OleDbType.Integer);
                        a.Value = Value;
                        break;
                }
                return a;
            }
            // A configured server type other than the three above yields null, not an exception.
            return null;
        }

        /// <summary>
        /// 添加SQL参数，字段类型固定为字符型
        /// </summary>
        /// <param name="paraName">参数名</param>
        /// <param name="Value">参数值</param>
        /// <returns>参数指针</returns>
        public virtual IDataParameter FixDataParameter(string paraName, string Value)
        {
            // Repeats the checks of the general overload, so either entry point raises the same
            // ArgumentException.
            if ((paraName == null) || (paraName.Length <= 0) || (Value == null))
            {
                throw new ArgumentException(" Argument Error！paraName OR Value is NULL！");
            }
            // Always builds a string parameter, so the value is sent as VarChar on every supported
            // server.
            return FixDataParameter(paraName,Value,DbType.String);
        }
        #region 属性设置和获取

        /// <summary>
        /// 获取数据库类型
        /// </summary>
        /// <returns>数据库类型</returns>
        public virtual DataServerType GetDbType()
        {
            // Returns the type stored when this handle was created, which may differ from the
            // value the query methods read live.
            return m_dtType;
        }

        /// <summary>
        /// 判断数据库类型是否为Oracle
        /// </summary>
        public virtual bool isOracle()
        {
            return m_dtType == DataServerType.Oracle;
        }

        /// <summary>
        /// 判断数据库类型是否为SqlServer
        /// </summary>
        public virtual bool isSqlServer()
        {
            return m_dtType == DataServerType.SqlServer;
        }

        /// <summary>
        /// 判断数据库类型是否为OleDB
        /// </summary>
        public virtual bool isOleDB()
        {
            return m_dtType == DataServerType.OleDB;
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// The handle keeps no connection or reader, so there is nothing to release. Readers
        /// returned by ExecuteReader must be closed by their callers.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
