/*
 * Wraps one lazily opened ADO.NET connection to Oracle or SQL Server, picked by the DataServerType
 * given to the constructor. Every method that runs SQL first calls OpenConnection, which creates
 * and opens the connection on first use and reuses it for the rest of the object's life, until
 * Dispose closes it. The owner string is kept only for Oracle, and GetTblName uses it to qualify
 * bare table names. The parameterised ExeSQL rewrites the parameter marker to the prefix the
 * provider expects, while GetDataTable fills a DataSet and hands back its first table.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Data;
using MelveTec.DBBase;

namespace MelveTec.DbConfig
{
    /// <summary>
    /// 基础数据访问对象
    /// </summary>
    public class DbBaseSimple:IDisposable
    {
        /// <summary>
        /// Null until the first statement runs; after that, every command and adapter of this
        /// object shares it.
        /// </summary>
        private DbConnection m_Connection;
        private DataServerType m_DbType;
        /// <summary>
        /// Non-null only for Oracle, because the constructor drops the owner for every other type.
        /// </summary>
        private string m_DbOwner;
        private string m_DbConnectString;
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        /// <returns>数据库连接字符串</returns>
        public string GetDbConnectionString()
        {
            return m_DbConnectString;
        }
        /// <summary>
        /// 返回数据库类型
        /// </summary>
        /// <returns>返回数据库类型</returns>
        public DataServerType GetDbType()
        {
            return m_DbType;
        }
        /// <summary>
        /// 返回数据库所有者
        /// </summary>
        /// <returns>数据库所有者</returns>
        public string GetDbOwner()
        {
            return m_DbOwner;
        }
        /// <summary>
        /// 打开数据库连接
        /// </summary>
        private void OpenConnection()
        {
            // Once a connection object exists, it is reused as it is for every later call.
            if (m_Connection != null)
                return;
             // Any type other than Oracle gets a SqlConnection here, including types that the
             // parameterised ExeSQL rejects.
             if (m_DbType == DataServerType.DataServerOracle)
             {
                 m_Connection = new OracleConnection(m_DbConnectString);
             }
             else
             {
                 m_Connection = new SqlConnection(m_DbConnectString);
             }
             m_Connection.Open();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strConnection">数据库连接字符串</param>
        /// <param name="dbType">数据库类型</param>
        /// <param name="strDbOwner">数据库表所有者</param>
        public DbBaseSimple(string strConnection, DataServerType dbType, string strDbOwner)
        {
            m_DbType = dbType;
            m_DbConnectString = strConnection;
            // Cleared first, so strDbOwner is ignored unless the type is Oracle.
            m_DbOwner = null;
            if (dbType == DataServerType.DataServerOracle)
                m_DbOwner = strDbOwner;
        }
        /// <summary>
        /// 返回数据库表在执行SQL语句中的表名，包括表名的所有者
        /// </summary>
        /// <param name="strTblName">表名</param>
        /// <returns>包含所有者的表名</returns>
        public string GetTblName(string strTblName)
        {
            // Qualifies only Oracle names that contain no dot. For example, owner "SCOTT" turns
            // "FwSetting" into "SCOTT.FwSetting", but "X.T" is returned unchanged.
            if (!string.IsNullOrEmpty(m_DbOwner) && m_DbType == DataServerType.DataServerOracle && strTblName.IndexOf('.') < 0)
                return m_DbOwner + "." + strTblName;
            return strTblName;
        }
        //执行非查询sql语句。
        /// <summary>
        /// 根据指定的sql语句插入大对象信息
        /// </summary>
        /// <param name="strSQL">sql语句</param>
        /// <param name="strParaName">大对象的变量名称(可以是BLOB CLOB NCLOB)</param>
        /// <param name="strParaValue">大对象的变量值</param>
        /// <returns>sql语句执行结果</returns>
        public bool ExeSQL(string strSQL, string strParaName, string strParaValue)
        {
            OpenConnection();
            if(m_DbType==DataServerType.DataServerOracle)
            {
                // Oracle binds named parameters with ':', so every "@ABC" in the text becomes
                // ":ABC". Callers can therefore write '@' for both providers.
                strSQL = strSQL.Replace("@" + strParaName, ":" + strParaName);
                OracleCommand oraCmd = new OracleCommand(strSQL);
                oraCmd.Parameters.AddWithValue(strParaName, strParaValue);
                oraCmd.Connection = m_Connection as OracleConnection;
                oraCmd.ExecuteNonQuery();
            }
            else if(m_DbType==DataServerType.DataServerSQLServer)
            {
                // The reverse rewrite lets SQL written with ':' markers run on SQL Server.
                strSQL = strSQL.Replace(":" + strParaName, "@" + strParaName);
                SqlCommand sqlCmd= new SqlCommand(strSQL);
                sqlCmd.Parameters.AddWithValue(strParaName, strParaValue);
                sqlCmd.Connection = m_Connection as SqlConnection;
                sqlCmd.ExecuteNonQuery();
            }
            else
            {
                // Other types throw here, after OpenConnection has already opened a SqlConnection
                // for them.
                throw new NotSupportedException();
            }
            // Returns true whenever the statement runs; a failing statement raises an exception
            // from ExecuteNonQuery instead of returning false.
            return true;
        }
        /// <summary>
        /// 根据指定的sql语句进行访问
        /// </summary>
        /// <param name="strSQL">sql语句</param>
        /// <returns>sql语句执行结果</returns>
        public bool ExeSQL(string strSQL)
        {
            OpenConnection();
            DbCommand cmd;
            if (m_DbType == DataServerType.DataServerOracle)
            {
                cmd = new OracleCommand(strSQL);
            }
            else
            {
                cmd = new SqlCommand(strSQL);
            }
            // The base DbCommand accepts the shared connection without a cast.
            cmd.Connection = m_Connection;
            cmd.ExecuteNonQuery();
            return true;
        }
        /// <summary>
        /// 根据指定的sql语句进行查询
        /// </summary>
        /// <param name="strSQL">sql语句</param>
        /// <returns>查询结果</returns>
        internal DataTable GetDataTable(string strSQL)
        {
            OpenConnection();
            DataAdapter adp;
            if (m_DbType == DataServerType.DataServerOracle)
            {
                adp = new OracleDataAdapter(strSQL, m_Connection as OracleConnection);
            }
            else
            {
                adp = new SqlDataAdapter(strSQL, m_Connection as SqlConnection);
            }
            DataSet dsResult = new DataSet();
            adp.Fill(dsResult);
            // Yields null when the statement produces no result set, for example a statement that
            // is not a select.
            if (dsResult.Tables.Count > 0)
                return dsResult.Tables[0];
            return null;
        }
        #region  IDisposable
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Does nothing when no statement has run yet, because the connection is only created
            // on first use.
            if (m_Connection != null)
            {
                m_Connection.Close();
                m_Connection.Dispose();
            }
        }
        #endregion
    }
}
