/*
 * Opens one SQL Server connection from a shared connection string, runs ad hoc queries on it, and
 * resolves a GIS class name to the name of the table that holds its data. The constructor creates
 * and opens the connection, and it stays open for every call until Dispose; GetTableName reopens
 * it if it is not open. Name resolution takes two lookups, first the schema that owns the class
 * catalog table, then the class ID by name, and combines them into a three-part table name.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using Peldavia.MapGISCitySvr.NewPatrol;
namespace CityServer.Lawer.GISServerK9.directOperateGISDatabase
{
    public class GisDataHelp:IDisposable
    {
        SqlConnection sqlConnect = null;
        public GisDataHelp()
        {
            // The connection string comes from ConnectionStringManager; failures to open surface
            // from EnsureOpened as exceptions from SqlConnection.Open.
            string constr = ConnectionStringManager.GDBConnectionString;
            if (!ConnectSql(constr))
                throw new Exception("GIS数据连接失败");
            
            EnsureOpened();
        }
        public void EnsureOpened()
        {
            // Only a Closed connection is reopened; a Broken one is left as it is.
            if(sqlConnect.State==ConnectionState.Closed)
                sqlConnect.Open();
        }
        #region//连接数据库
        /// <summary>
        /// 连接数据库
        /// </summary>
        /// <param name="svrName"></param>
        /// <param name="userName"></param>
        /// <param name="userPassword"></param>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        private bool ConnectSql(string svrName, string userName, string userPassword, string databaseName)
        {
            // Builds a SQL Server login string from the four parts and only creates the connection
            // without opening it.
            string strCon = string.Format("server={0};uid={1};pwd={2};database={3}",svrName, userName, userPassword, databaseName);
            sqlConnect = new SqlConnection(strCon);
            if (sqlConnect == null)
                return false;
            else 
                return true;
        }
        /// <summary>
        /// 按连接字符串连接数据库
        /// </summary>
        /// <param name="strCon"></param>
        /// <returns></returns>
        private bool ConnectSql(string strCon)
        {
            sqlConnect = new SqlConnection(strCon);
            if (sqlConnect == null)
                return false;
            else return true;

        }

        #endregion

        #region//查询
        /// <summary>
        /// 查询数据库，得到数据集
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public DataSet Query(string command)
        {
            // The command text runs as given. Fill leaves the already-open connection open and
            // returns one table per result set.
            SqlDataAdapter sda = new SqlDataAdapter(command, sqlConnect);
            DataSet ds = new DataSet();
            sda.Fill(ds);
            return ds;
        }

        //查询数据库，得到读取器
        public DbDataReader QueryReader(string command)
        {
            // Callers must dispose the returned reader before running another command on this
            // shared connection. SingleResult limits it to the first result set.
            SqlCommand com = new SqlCommand(command, sqlConnect);
            return com.ExecuteReader(CommandBehavior.SingleResult);
        }
        #endregion

        /// <summary>
        /// The attribute table of the feature class of that name.
        /// </summary>
        public string GetTableName(string clsName)
        {
            // Shortcut for SFCLS classes and the MA table.
            return GetTableName(clsName, ClsType.SFCLS, TableType.MA);
        }

        public string GetTableName(string clsName, ClsType clsType, TableType tblType)
        {
            if (sqlConnect == null)
                return null;
            #region//判断是否已经打开
            if (sqlConnect.State != System.Data.ConnectionState.Open)
                sqlConnect.Open();
            #endregion
            string baseName = string.Empty;//数据库名称
            string tableName = string.Empty;//表名称
            using (SqlCommand command = new SqlCommand())
            {
                // Each case finds the schema that owns the matching catalog table (MPDB_FCLS,
                // MPDB_ACLS or MPDB_OCLS) and prepares a parameterized ID query against it. If the
                // catalog table is absent, ExecuteScalar returns null and ToString throws outside
                // any try. An unlisted clsType leaves the query empty, which fails below and
                // returns null.
                switch (clsType)
                {
                    case ClsType.SFCLS:
                        command.Connection = sqlConnect;
                        command.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                        baseName = command.ExecuteScalar().ToString();
                        tableName = string.Format("select FCLSID from [{0}].[MPDB_FCLS] where Name = @clsName", baseName);
                        break;
                    case ClsType.ANN:
                        command.Connection = sqlConnect;
                        command.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_ACLS' and o.schema_id = s.schema_id";
                        baseName = command.ExecuteScalar().ToString();
                        tableName = string.Format("select ACLSID from [{0}].[MPDB_ACLS] where Name = @clsName", baseName);
                        break;
                    case ClsType.OCLS:
                        command.Connection = sqlConnect;
                        command.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_OCLS' and o.schema_id = s.schema_id";
                        baseName = command.ExecuteScalar().ToString();
                        tableName = string.Format("select OCLSID from [{0}].[MPDB_OCLS] where Name = @clsName", baseName);
                        break;
                }
            }
            string clsID;
            using (SqlCommand command1 = new SqlCommand())
            {
                command1.Connection = sqlConnect;
                try
                {
                    command1.CommandText = tableName;
                    // The class name is passed as a parameter, and null becomes DBNull, which
                    // matches no row. With no match ExecuteScalar returns null, ToString throws,
                    // and null is returned.
                    command1.Parameters.AddWithValue("@clsName", (object)clsName ?? DBNull.Value);
                    clsID = command1.ExecuteScalar().ToString();
                }
                catch
                {
                    return null;
                }
            }
            // IDs below 1 are rejected with null.
            if (Convert.ToInt32(clsID) < 1)
                return null;
            string resultTblName = string.Empty;
            switch (tblType)
            {
                case TableType.MA:
                    // For example, schema gdb and ID 15 give [gdb].[dbo].[MA15], with the schema
                    // name filling the first part of the three-part name. An unlisted tblType
                    // returns an empty string.
                    resultTblName = string.Format("[{0}].[dbo].[MA{1}]", baseName, clsID);
                    break;
                case TableType.MF:
                    resultTblName = string.Format("[{0}].[dbo].[MF{1}]", baseName, clsID);
                    break;
            }
            return resultTblName;
        }

        public void Dispose()
        {
            // A second call finds the field null and does nothing. Afterwards GetTableName returns
            // null, and the other members fail for lack of a connection.
            if (sqlConnect != null)
            {
                sqlConnect.Dispose();
                sqlConnect = null;

            }
            GC.SuppressFinalize(this);
        }

    }
}
