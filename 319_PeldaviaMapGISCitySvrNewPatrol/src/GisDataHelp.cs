/*
 * Wraps one SqlConnection, built from the GisConnectString app setting, and runs SQL text over it
 * for GIS data. The constructor creates and opens the connection. Query and QueryReader run
 * caller-supplied text on it. GetTableName resolves a class name to a table name with two lookups
 * on that same connection. Dispose releases the connection and clears the field, after which
 * GetTableName returns null.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 地理信息表操作对应的数据类型
    /// </summary>
    public enum ClsType
    {
        /// <summary>
        /// 普通要素类
        /// </summary>
        SFCLS,
        /// <summary>
        /// 图形类
        /// </summary>
        OCLS,
        /// <summary>
        /// 注记类
        /// </summary>
        ANN
    }

    /// <summary>
    /// 地理信息数据库连接类
    /// </summary>
    public class GisDataHelp : IDisposable
    {
        public GisDataHelp()
        {
            // ConfigurationManager.AppSettings returns null for a missing key, so this line throws
            // before any connection is made.
            string connectString = System.Configuration.ConfigurationManager.AppSettings["GisConnectString"].ToString();
            var flag = ConnectSql(connectString);
            if (!flag) throw new Exception("GIS数据连接失败");
            // Opening here means a new instance is ready for QueryReader, which needs an open
            // connection.
            EnsureOpened();
        }

        public void EnsureOpened()
        {
            // Only a Closed connection is reopened; an open one is left as is, so calling this
            // before each use costs little.
            if (sqlConnect.State == ConnectionState.Closed)
                sqlConnect.Open();
        }

        /// <summary>
        /// 登录到sql数据库连接
        /// </summary>
        /// <param name="svrName"></param>
        /// <param name="userName"></param>
        /// <param name="userPassword"></param>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        private bool ConnectSql(string svrName, string userName, string userPassword, string databaseName)
        {
            string connectStr = string.Format("server={0};uid={1};pwd={2};database={3}", svrName, userName, userPassword, databaseName);
            this.sqlConnect = new SqlConnection(connectStr);
            if (this.sqlConnect == null) return false;

            return true;
        }

        private bool ConnectSql(string strCon)
        {
            this.sqlConnect = new SqlConnection(strCon);
            if (this.sqlConnect == null) return false;

            return true;
        }

        /// <summary>
        /// 查询的内容为DataSet
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public DataSet Query(string command)
        {
            // The adapter opens the connection itself if it is closed and closes it again after
            // filling; if it is already open, as after the constructor, it stays open.
            SqlDataAdapter sda = new SqlDataAdapter(command, this.sqlConnect);
            DataSet ds = new DataSet();
            sda.Fill(ds);
            return ds;
        }

        /// <summary>
        /// 查询内容为DataReader
        /// </summary>
        /// <param name="command"></param>
        public System.Data.Common.DbDataReader QueryReader(string command)
        {
            SqlCommand cmd = new SqlCommand(command, this.sqlConnect);

            // SingleResult exposes only the first result set. The caller owns the reader and must
            // dispose it before other commands run on this shared connection, unless the
            // connection string enables multiple active result sets.
            System.Data.Common.DbDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleResult);
            return dr;
        }

        /// <summary>
        /// 获取要素类的表名称
        /// </summary>
        /// <param name="clsName">要素类名</param>
        /// <param name="clsType">要素类型</param>
        /// <param name="tblType">表类型</param>
        /// <returns>返回表名称</returns>
        public string GetTableName(string clsName, ClsType clsType, TableType tblType)
        {
            // After Dispose the field is null, so this returns null instead of throwing.
            if (this.sqlConnect == null) return null;
            if (this.sqlConnect.State != ConnectionState.Open)
                this.sqlConnect.Open();
            //获取数据库拥有者
            string ownerName = string.Empty;
            string command = string.Empty;
            using (SqlCommand cmd = new SqlCommand())
            {
                // Each class type has its own catalogue table. The first query finds the schema
                // that owns it in sys.objects, where type 'u' is a user table. The second query is
                // built against that schema with the matching ID column.
                switch (clsType)
                {
                    case ClsType.SFCLS:
                        cmd.Connection = this.sqlConnect;
                        cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where " + "o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";

                        ownerName = cmd.ExecuteScalar().ToString();
                        command = string.Format("select FCLSID from [{0}].[MPDB_FCLS] where Name = @name", ownerName);
                        break;
                    case ClsType.ANN:
                        cmd.Connection = this.sqlConnect;
                        cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where " + "o.[type] = 'u' and o.[name] = 'MPDB_ACLS' and o.schema_id = s.schema_id";
                        ownerName = cmd.ExecuteScalar().ToString();
                        command = string.Format("select ACLSID from [{0}].[MPDB_ACLS] where Name = @name", ownerName);
                        break;
                    case ClsType.OCLS:
                        cmd.Connection = this.sqlConnect;
                        cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where " + "o.[type] = 'u' and o.[name] = 'MPDB_OCLS' and o.schema_id = s.schema_id";
                        ownerName = cmd.ExecuteScalar().ToString();
                        command = string.Format("select OCLSID from [{0}].[MPDB_OCLS] where Name = @name", ownerName);
                        break;
                }
            }

            string fid;

            //获取图层ID
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = this.sqlConnect;
                try
                {
                    cmd.CommandText = command;
                    // The name goes in as a parameter; a null name becomes DBNull so the command
                    // still runs.
                    cmd.Parameters.AddWithValue("@name", (object)clsName ?? DBNull.Value);
                    // With no matching row ExecuteScalar returns null, and ToString on it throws.
                    // The catch below turns that, or an empty command from an unmatched class
                    // type, into a null result.
                    fid = cmd.ExecuteScalar().ToString();
                }
                catch
                {
                    return null;
                }
            }

            // IDs below 1 count as not found.
            if (Convert.ToInt32(fid) < 1) return null;

            string tbalename = string.Empty;
            // The owner name fills the database position of a three-part name: owner gis, ID 12
            // and TableType.MA give [gis].[dbo].[MA12]. Any other table type returns the empty
            // string.
            switch (tblType)
            {
                case TableType.MA:
                    tbalename = string.Format("[{0}].[dbo].[MA{1}]", ownerName, fid);
                    break;
                case TableType.MF:
                    tbalename = string.Format("[{0}].[dbo].[MF{1}]", ownerName, fid);
                    break;
            }

            return tbalename;
        }

        public void Dispose()
        {
            // The null check makes a second Dispose do nothing.
            if (sqlConnect != null)
            {
                sqlConnect.Dispose();
                sqlConnect = null;
            }

            GC.SuppressFinalize(this);
        }

        #region 成员

        /// <summary>
        /// The one connection shared by every method, set in the constructor and cleared by
        /// Dispose.
        /// </summary>
        private SqlConnection sqlConnect = null;

        #endregion


    }
}
