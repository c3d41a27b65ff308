/*
 * Runs SQL through an ADO.NET provider picked from a type string, and queries map layers through a
 * remote map service. DatabaseHelper passes each call to an IDefaultOperation (OracleOperation
 * here, or SqlServerOperation) along with its stored connection string. Two lazily created shared
 * helpers read their provider and connection string from app settings. Most of its methods catch
 * every exception and return null or -1. OracleGisDBOper downloads the map service description
 * once per process, caches a layer-name-to-id map and an extent, then runs each query
 * asynchronously and blocks until a completion or failure event fires.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Configuration;
using System.Net;
using System.Text.RegularExpressions;
using CIVClient;
using System.Threading;

namespace RENRILIN.DatabaseDAL
{
    /// <summary>
    /// 数据库访问临时处理类
    /// </summary>
    public class DatabaseHelper
    {
        #region Fields
        /// <summary>
        /// 不依赖具体数据库API  
        /// </summary>
        private IDefaultOperation oper = null;
        /// <summary>
        /// 数据库连接串
        /// </summary>
        private string connString = "";
        #endregion

        #region Properties

        /// <summary>
        /// Built on first read of PatrolDBInstance and then reused by every caller in the process.
        /// </summary>
        private static DatabaseHelper patrolDBInstance = null;

        /// <summary>
        /// 测试平台数据库单例
        /// </summary>
        public static DatabaseHelper PatrolDBInstance
        {
            get
            {
                // A missing DataServerType setting reaches ToUpper in the constructor as null and
                // throws from this getter, so nothing is cached and the next read tries again.
                if (patrolDBInstance == null)
                    patrolDBInstance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], ConfigurationManager.AppSettings["ConnectionString"]);
                return patrolDBInstance;
            }
        }

        private static DatabaseHelper gisDBInstance = null;

        /// <summary>
        /// GIS数据库单例
        /// </summary>
        public static DatabaseHelper GisDBInstance
        {
            get
            {
                // Same lazy pattern as PatrolDBInstance, but from the Gis-prefixed settings, so
                // the two instances can use different providers.
                if (gisDBInstance == null)
                    gisDBInstance = new DatabaseHelper(ConfigurationManager.AppSettings["GisDataServerType"], ConfigurationManager.AppSettings["GisconnectionString"]);
                return gisDBInstance;
            }
        }

        /// <summary>
        /// 不依赖具体的DB API,默认操作
        /// </summary>
        public IDefaultOperation Oper
        {
            get { return oper; }
            set { oper = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbType">为了数据库独立性而设置的：SQLSERVER为SQL server，ORACLE为Oracle数据库</param>
        /// <param name="connString">连接字符串</param>
        public DatabaseHelper(string dbType, string connString)
        {
            // The match ignores case, so "oracle" and "Oracle" both select OracleOperation.
            switch (dbType.ToUpper())
            {
                case "SQLSERVER": oper = new SqlServerOperation();
                    break;
                case "ORACLE": oper = new OracleOperation();
                    break;
                // With an unknown type oper stays null. The query methods then fail inside their
                // try blocks and return null or -1, while DefaultConnection throws to its caller.
                default: oper = null;
                    break;
            }
            // Only stored here; every method later hands it to oper to build a fresh connection or
            // adapter.
            this.connString = connString;
        }

        #endregion
        #region Functions


        /// <summary>
        /// 获取默认数据库的连接
        /// </summary>
        public DbConnection DefaultConnection
        {
            // Returns a new, unopened connection on each read; the caller must open and dispose
            // it.
            get { return oper.GetDefaultConnection(connString); }
        }

        /// <summary>
        /// 执行sql，返回结果数据集
        /// </summary>
        /// <param name="sql">执行语句</param>
        public DataSet ExcuteDataSet(string sql)
        {
            try
            {
                DataSet ds_fetch = new DataSet();

                // Leading and trailing semicolons are removed before splitting, so "select
                // a;select b;" gives two statements and no empty one. Each statement fills its own
                // table, in order.
                string[] sqls = sql.Trim(new char[] { ';' }).Split(new char[] { ';' });
                foreach (string subSql in sqls)
                {
                    DataTable dt = new DataTable();
                    // The adapter gets the connection string, not an open connection, so each
                    // statement opens and closes its own connection.
                    using (DbDataAdapter oda = oper.GetDefaultDataAdapter(subSql, connString))
                    {
                        oda.Fill(dt);
                    }
                    // Tables are added unnamed; callers find results by position (Tables[0],
                    // Tables[1]…).
                    ds_fetch.Tables.Add(dt);
                }

                return ds_fetch;
            }
            catch
            {
                // Any failure in any statement discards tables already filled and returns null,
                // not a partial DataSet.
                return null;
            }
        }

        /// <summary>
        /// 执行sql，返回结果数据集
        /// </summary>
        /// <param name="tableName">返回的DataTable的名称</param>
        public DataTable ExcuteDataTable(string sql, string tableName)
        {
            try
            {
                DataTable dt_fetch = new DataTable(tableName);
                // Fill opens and closes the connection itself because no open connection is passed
                // in.
                using (DbDataAdapter oda = oper.GetDefaultDataAdapter(sql, connString))
                {
                    oda.Fill(dt_fetch);
                }
                return dt_fetch;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 执行sql，返回结果数据集
        /// </summary>
        public DataTable ExcuteDataTable(string sql)
        {
            // An empty name gives an unnamed DataTable, matching the tables from ExcuteDataSet.
            return ExcuteDataTable(sql, "");
        }

        /// <summary>
        /// 执行sql语句（使用excuteNonQuery方法）；
        /// 一般用于更新或删除或插入操作
        /// </summary>
        /// <param name="sql">执行语句</param>
        /// <returns>sql语句执行结果：-1表示执行失败;
        /// 0-n表示影响的行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                // The using block closes the connection even when the return inside it leaves
                // early.
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                // Callers tell failure from success by this -1, since a successful call returns
                // the provider's row count.
                return -1;
            }
        }

        /// <summary>
        /// 执行一个返回单个记录的操作语句
        /// </summary>
        public object ExecuteScalar(string sql)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    conn.Open();
                    // Returns the first column of the first row; an exception also yields null, so
                    // null alone does not show which case happened.
                    return cmd.ExecuteScalar();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///已带参数的方式执行查询sql
        /// </summary>
        /// <returns>查询结果</returns>
        public DataSet ParameterExcuteDataSet(string sql, DbParameter[] parameters)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    // The connection is opened before Fill, so the adapter leaves it open and the
                    // using block closes it.
                    conn.Open();
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    // A null parameters array throws here and the method returns null. Parameter
                    // names must use the provider's prefix (see GetDbParameter).
                    foreach (DbParameter parameter in parameters)
                    {
                        cmd.Parameters.Add(parameter);
                    }
                    DataSet ds_fetch = new DataSet();
                    // Built from the command so the added parameters travel with the query.
                    DbDataAdapter oda = oper.GetDefaultDataAdapter(cmd);
                    oda.Fill(ds_fetch);
                    return ds_fetch;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 以参数的方式执行无查询的SQL
        /// </summary>
        public int ParameterExcuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DbCommand cmd = oper.GetDefaultCommand(sql, conn);
                    // Lets the same path run stored procedures when ct is
                    // CommandType.StoredProcedure; the default text type treats sql as a
                    // statement.
                    cmd.CommandType = ct;
                    foreach (DbParameter parameter in parameters)
                    {
                        cmd.Parameters.Add(parameter);
                    }
                    return cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                return -1;
            }
        }
        #endregion
    }

    /// <summary>
    /// Oracle数据库范围查询类
    /// </summary>
    public class OracleGisDBOper
    {
        /// <summary>
        /// Signals Query that one of the task event handlers has stored a result; it resets itself
        /// after releasing the waiting thread.
        /// </summary>
        private AutoResetEvent handle = null;

        /// <summary>
        /// Filled by the event handlers and copied to Query's out parameter. Because the result
        /// passes through instance fields and one event, calls to Query on the same instance must
        /// not overlap.
        /// </summary>
        private DataSet ds = null;

        /// <summary>
        /// Record total reported by the service for the whole query, not the count on the current
        /// page.
        /// </summary>
        private int total = 0;

        private static object syncRoot = new object();

        /// <summary>
        /// Maps layer name to layer id from the service description; shared by all instances and
        /// filled once under syncRoot.
        /// </summary>
        private static Dictionary<string, string> layers = null;

        private static Envelope extent = null;

        public OracleGisDBOper()
        {
            try
            {
                this.handle = new AutoResetEvent(false);
                // The unlocked first check skips the lock once both statics are set. The second
                // check inside the lock stops two threads that waited on it from both downloading.
                if (layers == null || extent == null)
                {
                    lock (syncRoot)
                    {
                        if (layers == null || extent == null)
                        {
                            // Both statics are assigned only after the download and parsing
                            // succeed, so if it throws they stay null and a later instance tries again.
                            Dictionary<string, string> newLayers = new Dictionary<string, string>();
                            Envelope newExtent = new Envelope();
                            // Captures, in order, wkid, xmin, ymin, xmax and ymax from the
                            // fullExtent object of the service JSON; the group numbers below
                            // follow this order.
                            string pattern = "\"fullExtent\"\\:\\{\"spatialReference\":\\{\"wkid\":(.*?)},\"xmin\":(.*?),\"ymin\":(.*?),\"xmax\":(.*?),\"ymax\":(.*?)}";
                            WebClient wc = new WebClient();
                            wc.Encoding = Encoding.UTF8;

                            // The same MapServiceUrl setting is the base for per-layer query URLs
                            // in Query.
                            string json = wc.DownloadString(ConfigurationManager.AppSettings["MapServiceUrl"]);

                            // Group 1 is the layer id and group 2 its name.
                            MatchCollection mc = Regex.Matches(json, "\"id\":\"(.*?)\",\"name\":\"(.*?)\"");

                            foreach (Match m in mc)
                            {
                                // Names that repeat keep the id of the last match, so layers named
                                // "Roads" with ids 3 then 7 map "Roads" to 7.
                                if (!newLayers.ContainsKey(m.Groups[2].Value))
                                    newLayers.Add(m.Groups[2].Value, m.Groups[1].Value);
                                else
                                    newLayers[m.Groups[2].Value] = m.Groups[1].Value;
                            }

                            Match match = Regex.Match(json, pattern);
                            // If no fullExtent is found, newExtent keeps the values its
                            // constructor gave and is still published.
                            if (match.Success)
                            {
                                newExtent.XMin = Convert.ToDouble(match.Groups[2].Value);
                                newExtent.XMax = Convert.ToDouble(match.Groups[4].Value);
                                newExtent.YMin = Convert.ToDouble(match.Groups[3].Value);
                                newExtent.YMax = Convert.ToDouble(match.Groups[5].Value);
                                newExtent.Wkid = Convert.ToInt32(match.Groups[1].Value);
                            }
                            // Makes the writes into newExtent and newLayers visible before their
                            // references are stored. Other threads read the statics without the
                            // lock at the first check.
                            Thread.MemoryBarrier();
                            extent = newExtent;
                            layers = newLayers;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public int Query(string layerName, string where, string returnEle, int pageSize, int pageIndex, out DataSet ds)
        {
            ds = null;
            try
            {
                // If the constructor could not load the layers, layers is null and this throws.
                // The catch then returns 0 with ds null, as for an unknown layer name.
                if (!layers.ContainsKey(layerName))
                    return 0; 

                // The query goes to the layer's own endpoint, base URL plus "/" plus the id looked
                // up by name.
                QueryTask task = new QueryTask(ConfigurationManager.AppSettings["MapServiceUrl"] + "/" + layers[layerName]);

                // Handlers are attached to this new task only, so each call's events reach this
                // instance's fields.
                task.ExecuteCompleted += new EventHandler<QueryEventArgs>(queryTask_ExecuteCompleted);

                task.Failed += new EventHandler<TaskFailedEventArgs>(queryTask_Failed);

                Query query = new Query();

                // A blank or whitespace-only list asks for all fields. Otherwise "NAME,CODE"
                // requests those two fields; spaces around names are kept as given.
                if (string.IsNullOrEmpty(returnEle.Trim()))
                    query.OutFields.Add("*");
                else
                    query.OutFields.AddRange(returnEle.Split(new char[] { ',' }));

                // Every query is limited to the full extent read from the service description.
                query.Geometry = extent;

                query.Where = where;

                query.ReturnGeometry = true;

                // Pages are 1-based and inclusive at both ends: pageIndex 3 with pageSize 20 gives
                // "mid:41,60".
                query.Paging = "mid:" + ((pageIndex - 1) * pageSize + 1) + "," + pageIndex * pageSize;

                task.ExecuteAsync(query);

                // Blocks with no timeout until queryTask_ExecuteCompleted or queryTask_Failed
                // calls Set.
                this.handle.WaitOne();

                // Read only after WaitOne, so this is the value the handler stored.
                ds = this.ds;

                return total;
            }
            catch
            {
                ds = null;

                return 0;
            }
        }

        private void queryTask_Failed(object sender, TaskFailedEventArgs e)
        {
            // A failed query reports no data and zero total, the same as an unknown layer.
            ds = null;

            total = 0;

            // Both fields are set before Set so Query reads them only after they are written.
            this.handle.Set();
        }

        private void queryTask_ExecuteCompleted(object sender, QueryEventArgs e)
        {
            // The feature set goes out unchanged as the DataSet through Query's out parameter.
            ds = e.FeatureSet;

            total = e.TotalRcdNum;

            this.handle.Set();
        }
    }

    /// <summary>
    /// 不依赖具体的数据库API：将所有调用依赖于具体DB API的函数全部实现，以方便可以适配不同的DB API；
    /// 此类及其继承类为内部类（仅当前程序集可见），避免直接在程序中使用它，应该使用DatabaseHelper类.
    /// </summary>
    class OracleOperation : IDefaultOperation
    {

        public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
        {
            // Adapter takes the connection string and manages its own connection during Fill.
            return new OracleDataAdapter(sql, connString);
        }

        public DbConnection GetDefaultConnection(string connString)
        {
            return new OracleConnection(connString);
        }

        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            // The cast gives null if conn is not an OracleConnection, so connections must come
            // from GetDefaultConnection of this class.
            return new OracleCommand(sql, conn as OracleConnection);
        }
        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new OracleDataAdapter(command as OracleCommand);
        }


        public DbParameter GetStringDbParameter(string name, int size)
        {
            return new OracleParameter(name, OracleType.VarChar, size);
        }

        public DbParameter GetIntDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.Int32);
        }

        public DbParameter GetImageDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.Blob);
        }

        public DbParameter GetDatetimeDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.DateTime);
        }

        public string ConvertDate(DateTime time)
        {
            // Builds an SQL literal, not a parameter: the .NET format and the Oracle mask describe
            // the same 24-hour layout, so the database parses it back to the same second.
            return ("To_date('" + time.ToString("yyyy-MM-dd HH:mm:ss") + "', 'yyyy-mm-dd hh24:mi:ss')");
        }

        /// <summary>
        /// 得到数据库系统的时间
        /// </summary>
        public string GetDbSystemDate()
        {
            return @"sysdate";
        }

        /// <summary>
        /// 数据库语言操作符替换
        /// </summary>
        public string GetDbParameter(string arg)
        {
            // Oracle bind variables use a colon prefix: "id" becomes ":id".
            return ":" + arg;
        }
    }

    //压缩结果
    public class GZipResult
    {
        /// <summary>
        /// Plain result holder for a compression run; fields start empty, zero or false and are set
        /// by the code that fills it.
        /// </summary>
        public GZipFileInfo[] Files = null;
        public int FileCount = 0;
        public long TempFileSize = 0;
        public long ZipFileSize = 0;
        public int CompressionPercent = 0;
        public string TempFile = null;
        public string ZipFile = null;
        public bool TempFileDeleted = false;
        public bool Errors = false;
    }
}
