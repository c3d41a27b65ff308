/*
 * Runs SQL against a configured database through an IDefaultOperation provider object, which is
 * picked from a type string and supplies connections, commands, adapters and parameters. A few
 * lazily created shared instances cover the default, locus-cache, GIS, patrol and case
 * connections. Every execute method opens its own connection from the stored connection string,
 * runs one statement or a list of statements, and disposes the connection again, so no connection
 * stays open between calls. Most failures are caught and logged together with the SQL text, and
 * then reported as null, -1, 0 or false, often with an out error string. Elapsed time is compared
 * with timeOutValue for writes and selectTimeOutValue for reads so that slow statements are logged
 * as tips.
 */
using System;
using CityServer.Lawer.Database;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using CityServer.Lawer;
using CityServer.LogManager;


namespace Robot
{
    /// <summary>
    /// 数据库访问类
    /// </summary>
	public class DatabaseHelper
	{
		/// <summary>
		/// Provider object that every execute method dereferences to build connections, commands,
		/// adapters and parameters. The methods read no other database-specific state, so swapping
		/// it through Oper changes how every later call is built.
		/// </summary>
		private IDefaultOperation oper=null;
		/// <summary>
		/// Upper-cased provider name set by the constructors. The DbPara overloads only compare it
		/// with "ORACLE", to decide whether @ placeholders are rewritten to colons.
		/// </summary>
		private string dbType="";
		/// <summary>
		/// Handed to oper on every call, so each operation gets a fresh connection built from this
		/// string instead of a shared open one.
		/// </summary>
		private string connString="";
		/// <summary>
		/// Backing field for Instance. It stays null until the first get reads the configuration.
		/// </summary>
		private static DatabaseHelper instance = null;

        /// <summary>
        /// 处理请求总共花费时间判断的阀值；
        /// </summary>
        public static double timeOutValue = 5;

        /// <summary>
        /// 查询请求总共花费时间判断的阀值；
        /// </summary>
        public static double selectTimeOutValue = 8;


        /// <summary>
        /// 获得默认全局唯一实例，使用默认的DataServerType和ConnectionString配置项
        /// </summary>
        public static DatabaseHelper Instance
		{
			// The configuration is read only once. Later changes to DataServerType or
			// ConnectionString in appSettings do not affect an instance that already exists.
			get
			{
				if (instance == null)
					instance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"],ConfigurationManager.AppSettings["ConnectionString"]);
				return instance;
			}
		}

		/// <summary>
		/// Backing field for LocusCacheInstance. It is filled on first access and reused
		/// afterwards.
		/// </summary>
		private static DatabaseHelper locusCacheInstance = null;
		/// <summary>
		/// Always uses the SQL Server provider, whatever DataServerType says, with the connection
		/// string that ConnectionStringManager resolves for the name "locusCache".
		/// </summary>
		public static DatabaseHelper LocusCacheInstance
		{
			get
			{
				if (locusCacheInstance == null)
					locusCacheInstance = new DatabaseHelper("SQLSERVER", ConnectionStringManager.GetConnString("locusCache"));
				return locusCacheInstance;
			}
		}

		/// <summary>
		/// Backing field for GisInstance. Whichever source is chosen on first access stays in use
		/// for the rest of the process.
		/// </summary>
		private static DatabaseHelper gisInstance = null;
		public static DatabaseHelper GisInstance
		{
			get
			{
				if (gisInstance == null)
				{
					// The GDB connection from ConnectionStringManager wins when it is non-blank.
					// Otherwise the GISDataServerType and GISConnectionString app settings are
					// used. An empty or whitespace string counts as absent.
					if (!string.IsNullOrWhiteSpace(ConnectionStringManager.GDBConnectionString))
					{
						gisInstance = new DatabaseHelper(ConnectionStringManager.GDBDbType, ConnectionStringManager.GDBConnectionString);
					}
					else
					{
						gisInstance = new DatabaseHelper(ConfigurationManager.AppSettings["GISDataServerType"], ConfigurationManager.AppSettings["GISConnectionString"]);
					}
				}
				return gisInstance;
			}
		}

        /// <summary>
        /// Public and writable, so other code can preset or replace the patrol instance before
        /// PatrolInstance is first read.
        /// </summary>
        public static DatabaseHelper patrolInstance = null;
        public static DatabaseHelper PatrolInstance
        {
            get
            {
                if (patrolInstance == null)
                {
                    // Looks up a connection named "patrol" but keeps the default DataServerType.
                    // When none is configured, this falls back to the default ConnectionString and
                    // reaches the same database as Instance through a separate object.
                    string connstring = CityServer.Lawer.ConnectionStringManager.GetConnString("patrol");
                    if (!string.IsNullOrWhiteSpace(connstring))
                    {
                        patrolInstance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], connstring);
                    }
                    else
                    {
                        patrolInstance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], ConfigurationManager.AppSettings["ConnectionString"]);
                    }
                }
                return patrolInstance;
            }
        }


        /// <summary>
        /// Public and writable like patrolInstance, so it can be assigned directly before
        /// CaseInstance is read.
        /// </summary>
        public static DatabaseHelper caseInstance = null;
        public static DatabaseHelper CaseInstance
        {
            get
            {
                // Resolved on every get, but the value matters only while caseInstance is still
                // null. After that the cached instance is returned unchanged.
                string connstring = CityServer.Lawer.ConnectionStringManager.GetConnString("case");
                if (caseInstance == null)
                {
                    if (!string.IsNullOrWhiteSpace(connstring))
                    {
                        caseInstance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], connstring);
                    }
                    else
                    {
                        caseInstance = new DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], ConfigurationManager.AppSettings["ConnectionString"]);
                    }
                }
                return caseInstance;
            }
        }

        /// <summary>
        /// Setting this replaces the provider for all later calls without updating dbType, so the
        /// Oracle placeholder rewrite keeps following the type given at construction.
        /// </summary>
        public IDefaultOperation Oper
        {
            get { return oper; }
            set { oper = value; }
        }

		/// <summary>
		/// 创建一个新的数据库访问实例
		/// </summary>
		/// <param name="dbType">数据库类型：SQLSERVER ORACLE MYSQL</param>
		/// <param name="connString">数据库连接字符串</param>
        public DatabaseHelper(string dbType, string connString)
		{
            
            // The type string must not be null, because ToUpper is called on it. A missing
            // appSettings key would throw here rather than fall through to the default case.
            this.dbType = dbType.ToUpper();
            // Matching is case-insensitive: "oracle" selects OracleOperation. Any unrecognised
            // value, including an empty string, gets SqlServerOperation through the default
            // branch. For "MYSQL" no operation object is created.
            switch (dbType.ToUpper())
			{
				case "SQLSERVER":
					oper=new SqlServerOperation();
					break;
				case "ORACLE":
					oper=new OracleOperation();
					break;
				case "MYSQL":
					oper=null;
					break;
				default:
					oper=new SqlServerOperation();
					break;
			}
            this.connString = connString;


        }


		/// <summary>
		/// Resolves a named connection through ConnectionStringManager and always uses SQL Server.
		/// Because isLabel is optional, new DatabaseHelper(x) binds to the single-string
		/// constructor, so this one is reached only when a bool is passed explicitly.
		/// </summary>
		public DatabaseHelper(string name, bool isLabel = true)
		{
			dbType = "SQLSERVER".ToUpper();
			string connstring = CityServer.Lawer.ConnectionStringManager.GetConnString(name);
			oper = new SqlServerOperation();
			connString = connstring;
		}


        /// <summary>
        /// 创建一个新的数据库访问实例
        /// </summary>
        /// <param name="connString">数据库连接字符串 SQLSERVER类型</param>
        public DatabaseHelper(string connString)
            :this("SQLSERVER",connString)
        {

        }


        #region 基础常用方法

        /// <summary>
        /// 返回默认的(保存有连接字符串的)数据库连接对象
        /// </summary>
        public DbConnection DefaultConnection
        {
            // Nothing here opens or disposes the connection, so whoever reads this property has to
            // manage its lifetime.
            get
            {
                return oper.GetDefaultConnection(connString);
            }
        }


        /// <summary>
        /// 执行一个SQL脚本返回DataSet结果集
        /// </summary>
        /// <param name="sql">SQL脚本</param>
        /// <returns>结果集</returns>
        public DataSet ExecuteDataSet(string sql)
        {
            try
            {
                // Each statement gets its own table, added in the order the statements appear in
                // the script.
                DataSet ds = new DataSet();
                // Trimming outer semicolons first keeps a trailing ';' from producing an empty
                // last statement. For example, "select 1; select 2;" becomes "select 1" and "
                // select 2", which fill two tables.
                string[] sqlList = sql.Trim(';').Split(';');
                foreach (var item in sqlList)
                {
                    DataTable dt = new DataTable();
                    // A separate adapter is built per statement, so the statements do not share a
                    // transaction or a connection object.
                    using (DbDataAdapter da = oper.GetDefaultDataAdapter(item, connString))
                    {
                        da.Fill(dt);
                    }
                    ds.Tables.Add(dt);
                }
                return ds;
            }
            catch
            {
                // Any failure drops the tables already filled and returns null, with no log entry
                // and no message.
                return null;
            }
        }


        /// <summary>
        /// 执行一个SQL脚本返回DataSet结果集
        /// </summary>
        /// <param name="sql">SQL脚本</param>
        /// <param name="err">输出错误信息</param>
        /// <returns>结果集</returns>
        public DataSet ExecuteDataSet(string sql, out string err)
        {
            // Same splitting and filling as the overload above. The difference is that the
            // exception message is passed back through err.
            try
            {
                DataSet ds = new DataSet();
                string[] sqlList = sql.Trim(';').Split(';');
                foreach (var item in sqlList)
                {
                    DataTable dt = new DataTable();
                    using (DbDataAdapter da = oper.GetDefaultDataAdapter(item, connString))
                    {
                        da.Fill(dt);
                    }
                    ds.Tables.Add(dt);
                }
                err = "";
                return ds;
            }
            catch (Exception ex)
            {
                // err holds only the exception text. Tables filled before the failing statement
                // are discarded.
                err = ex.Message;
                return null;
            }
        }


        /// <summary>
        /// 执行一个SQL查询语句
        /// </summary>
        /// <param name="sql">SQL脚本</param>
        /// <param name="tableName">数据表的名字</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteDataTable(string sql,string tableName)
        {
            try
            {
                // The start time is taken before the adapter is created, so connection setup is
                // counted in the logged duration.
                DateTime beginTime = DateTime.Now;

                DataTable dt = new DataTable(tableName);
                using (DbDataAdapter da = oper.GetDefaultDataAdapter(sql, connString))
                {
                    //增加查询超时设置，以处理查询超时问题 20170109
                    da.SelectCommand.CommandTimeout = 180;//<!--默认查询超时时间3分钟-->
                    // The timeout is set on the SelectCommand that oper attached to the adapter,
                    // so Fill runs with a 180-second limit.
                    da.Fill(dt);
                }

                DateTime endTime = DateTime.Now;
                double timeSpan = endTime.Subtract(beginTime).TotalSeconds;
                // With selectTimeOutValue at its default of 8, a query that takes 9.2 seconds
                // writes a tip entry with the duration and the full SQL. A failing query never
                // gets here, because the catch returns first.
                if (timeSpan >= selectTimeOutValue)
                {
                    Logger.Append("耗时查询", "Robot.Database", 0, "tip", "查询耗时：" + timeSpan + "秒；SQL语句：" + sql, DBTool.GetClientIP());
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Callers only see a null return. The message and the SQL go to the log alone.
                string errRecord = "SQL ERROR | 调用函数 : ExecuteDataTable | 错误信息 : " + ex.Message + " | SQL语句 : " + sql;
                CityServer.LogManager.Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
                return null;
            }
        }

        /// <summary>
        /// 执行一个SQL查询语句
        /// </summary>
        /// <param name="sql">SQL脚本</param>
        /// <param name="tableName">数据表的名字</param>
        /// <param name="err">输出错误信息</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteDataTable(string sql, string tableName, out string err)
        {
            // The ExecuteDataTable(sql, out err) wrapper calls this overload, so it inherits the
            // 1800-second command timeout set below. The tableName-only overload allows 180
            // seconds.
            try
            {
                DateTime beginTime = DateTime.Now;

                DataTable dt = new DataTable(tableName);
                using (DbDataAdapter da = oper.GetDefaultDataAdapter(sql, connString))
                {
                    //增加查询超时设置，以处理查询超时问题 20170109
                    da.SelectCommand.CommandTimeout = 1800;//<!--默认查询超时时间3分钟，批量操作30分钟  20180127-->
                    da.Fill(dt);
                }
                // err is cleared only after Fill succeeds. On failure it carries the whole
                // formatted record, including the SQL text.
                err = "";

                DateTime endTime = DateTime.Now;
                double timeSpan = endTime.Subtract(beginTime).TotalSeconds;
                if (timeSpan >= selectTimeOutValue)
                {
                    Logger.Append("耗时查询", "Robot.Database", 0, "tip", "查询耗时：" + timeSpan + "秒；SQL语句：" + sql, DBTool.GetClientIP());
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Unlike the DbPara overloads, the text passed back here keeps the function name
                // and SQL, not just the exception message.
                err = "SQL ERROR | 调用函数 : ExecuteDataTable | 错误信息 : " + ex.Message + " | SQL语句 : " + sql;
                CityServer.LogManager.Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0, "error", err, DBTool.GetClientIP());
                return null;
            }
        }


        /// <summary>
        /// 执行一个带参数SQL查询，获取数据表
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="dbParams">参数</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteDataTable(string paramterizedSql, out string errMsg, List<DbParam> dbParams)
        {
            // DbParam values are converted to provider parameters and forwarded with an empty
            // table name to the DbParameter overload below.
            return this.ExecuteDataTable(paramterizedSql, string.Empty, out errMsg, DbParam.ConvertToDbParameters(dbParams));
        }
        /// <summary>
        /// 执行一个带参数SQL查询，获取数据表
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="dbParams">参数</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteDataTable(string paramterizedSql, out string errMsg, params DbParam[] dbParams)
        {
            // Same forwarding as the List overload, for a params array of DbParam.
            return this.ExecuteDataTable(paramterizedSql, string.Empty, out errMsg, DbParam.ConvertToDbParameters(dbParams));
        }
        /// <summary>
        /// 执行一个带参数SQL查询，获取数据表
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="tableName">表名</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="sqlParameters">参数</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteDataTable(string paramterizedSql,string tableName, out string errMsg, params System.Data.Common.DbParameter[] sqlParameters)
        {
            // 如果传入的参数数组为null，则创建一个空的数据库参数数组。
            if (sqlParameters == null)
            {
                // The fallback to an empty array means AddRange below always gets an array, so
                // calls with no parameters still work.
                sqlParameters = new System.Data.Common.DbParameter[0];
            }
            // 初始化错误信息输出。
            errMsg = string.Empty;

            // Created outside the try, but it is returned only from inside, so a failure always
            // yields null rather than a partly filled table.
            DataTable dataTable = new DataTable(tableName);
            try
            {
                DateTime startTime = DateTime.Now;

                // The nested using blocks dispose the adapter, the command and the connection in
                // reverse order, even when the method returns from inside them.
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    using (System.Data.Common.DbCommand comm = oper.GetDefaultCommand(paramterizedSql, conn))
                    {
                        // The adapter is built from comm and then SelectCommand is set to the same
                        // command again. The parameters and timeout are applied before Fill runs.
                        using (DbDataAdapter adapter = oper.GetDefaultDataAdapter(comm))
                        {
                            // 设置数据库连接的状态为打开。
                            conn.Open();
                            // 将数据库参数数组添加到数据库命令对象中。
                            comm.Parameters.AddRange(sqlParameters);
                            //增加查询超时设置，以处理查询超时问题 20170109
                            comm.CommandTimeout = 180;//<!--默认查询超时时间3分钟-->
                            // 设置命令语句为非存储过程。
                            comm.CommandType = CommandType.Text;
                            // 为数据库适配器绑定待执行的查询SQL语句。
                            adapter.SelectCommand = comm;
                            // 填充数据表。
                            adapter.Fill(dataTable);

                            // The duration covers opening the connection, binding the parameters
                            // and filling the table.
                            double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                            if (timeSpan >= selectTimeOutValue)
                            {
                                Logger.Append("耗时查询", "Robot.Database", 0, "tip", "查询耗时：" + timeSpan + "秒；SQL语句：" + paramterizedSql, DBTool.GetClientIP());
                            }

                            // 返回结果集。
                            return dataTable;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // errMsg stays as the empty string set earlier. The caller learns of the failure
                // only through the null return, and the message goes to the log.
                string errRecord = "SQL ERROR | 调用函数 : ExecuteDataTable | 错误信息 : " + ex.Message + " | SQL语句 : " + paramterizedSql;
                CityServer.LogManager.Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
            }
            return null;
        }


        
        /// <summary>
        /// 执行一个带参数的SQL操作语句
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="dbParams">参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string paramterizedSql, out string errMsg, List<DbParam> dbParams)
        {
            // Converts the DbParam list and forwards it to the DbParameter overload, which does
            // the work.
            return this.ExecuteNonQuery(paramterizedSql, out errMsg, DbParam.ConvertToDbParameters(dbParams));
        }
        /// <summary>
        /// 执行一个带参数的SQL操作语句
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="dbParams">参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string paramterizedSql, out string errMsg, params DbParam[] dbParams)
        {
            // Same forwarding for a params array of DbParam.
            return this.ExecuteNonQuery(paramterizedSql, out errMsg, DbParam.ConvertToDbParameters(dbParams));
        }
        /// <summary>
        /// 执行一个带参数的SQL操作语句
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="sqlParameters">数据库命令参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string paramterizedSql, out string errMsg, params System.Data.Common.DbParameter[] sqlParameters)
        {
            // 如果传入的参数数组为null，则创建一个空的数据库参数数组。
            if (sqlParameters == null)
            {
                // An empty array keeps AddRange from receiving null when a caller passes no
                // parameters.
                sqlParameters = new System.Data.Common.DbParameter[0];
            }
            // 初始化错误信息输出。
            errMsg = string.Empty;
            // 获取执行的起始时间。
            DateTime start = System.DateTime.Now;
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    using (System.Data.Common.DbCommand comm = oper.GetDefaultCommand(paramterizedSql, conn))
                    {
                        // 设置数据库连接的状态为打开。
                        conn.Open();
                        // 将数据库参数数组添加到数据库命令对象中。
                        comm.Parameters.AddRange(sqlParameters);
                        // 设置命令语句为非存储过程。
                        comm.CommandType = CommandType.Text;
                        //增加查询超时设置，以处理查询超时问题 20170109
                        comm.CommandTimeout = 180;//<!--默认查询超时时间3分钟-->
                        
                        // 返回影响的行数
                        return comm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // When the SqlException number is 2627, the message gets a "[unique key
                // violation]" prefix, so callers can spot that case by the start of errMsg.
                errMsg = ex.Message;
                //尝试捕获唯一键冲突错误 20170109
                if (ex is SqlException && ((SqlException)ex).Number == 2627)
                {
                    errMsg = "[unique key violation] " + ex.Message;
                }
                string errRecord = "SQL ERROR | 调用函数 : ExecuteNonQuery | 错误信息 : " + ex.Message + " | SQL语句 : " + paramterizedSql;
                CityServer.LogManager.Logger.Append("ExecuteNonQuery", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
            }
            finally
            {
                // Runs after both success and failure, so a failed statement that took at least
                // timeOutValue seconds (5 by default) is logged as slow too.
                double timeSpan = DateTime.Now.Subtract(start).TotalSeconds;
                if (timeSpan >= timeOutValue)
                {
                    Logger.Append("耗时查询", "Robot.Database", 0, "tip", "查询耗时：" + timeSpan + "秒；SQL语句：" + paramterizedSql, DBTool.GetClientIP());
                }
            }
            // Reached only through the catch. -1 tells a failure apart from a successful statement
            // that affected 0 rows.
            return -1;
        }



        /// <summary>
        /// 执行一个带参数SQL查询，获取第一行，第一列的值
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="dbParams">参数</param>
        /// <returns></returns>
        public object ExecuteScalar(string paramterizedSql, out string errMsg, List<DbParam> dbParams)
        {
            // Converts the DbParam list and forwards to the DbParameter overload. GetRecordCount
            // and ExistColumn both come through here.
            return this.ExecuteScalar(paramterizedSql, out errMsg, DbParam.ConvertToDbParameters(dbParams));
        }
        /// <summary>
        /// 执行一个带参数SQL查询，获取第一行，第一列的值
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="dbParams">参数</param>
        /// <returns></returns>
        public object ExecuteScalar(string paramterizedSql, out string errMsg, params DbParam[] dbParams)
        {
            // Forwarding for a params array of DbParam. The DbParam-based GetRecordCount overload
            // calls this one.
            return this.ExecuteScalar(paramterizedSql, out errMsg, DbParam.ConvertToDbParameters(dbParams));
        }
        /// <summary>
        /// 执行一个带参数SQL查询，获取第一行，第一列的值
        /// </summary>
        /// <param name="paramterizedSql">带参数的SQL</param>
        /// <param name="errMsg">错误信息输出</param>
        /// <param name="sqlParameters">参数</param>
        /// <returns></returns>
        public object ExecuteScalar(string paramterizedSql, out string errMsg, params DbParameter[] sqlParameters)
        {
            // ExecuteScalar gives null both when the query returns no rows and when it fails, so
            // errMsg is what tells the two apart.
            if (sqlParameters == null)
            {
                sqlParameters = new DbParameter[0];
            }
            errMsg = string.Empty;
            DateTime start = System.DateTime.Now;
            try
            {
                using (System.Data.Common.DbConnection conn = this.oper.GetDefaultConnection(this.connString))
                {
                    using (System.Data.Common.DbCommand comm = this.oper.GetDefaultCommand(paramterizedSql, conn))
                    {
                        conn.Open();
                        comm.Parameters.AddRange(sqlParameters);
                        //增加查询超时设置，以处理查询超时问题 20170109
                        comm.CommandTimeout = 180;//<!--默认查询超时时间3分钟-->
                        comm.CommandType = CommandType.Text;
                        // The slow-query check in finally uses selectTimeOutValue, the read
                        // threshold, even though the statement may also write.
                        return comm.ExecuteScalar();
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                //尝试捕获唯一键冲突错误 20170109
                if (ex is SqlException && ((SqlException)ex).Number == 2627)
                {
                    errMsg = "[unique key violation] " + ex.Message;
                }
                string errRecord = "SQL ERROR | 调用函数 : ExecuteScalar | 错误信息 : " + ex.Message + " | SQL语句 : " + paramterizedSql;
                CityServer.LogManager.Logger.Append("ExecuteScalar", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
            }
            finally
            {
                double timeSpan = DateTime.Now.Subtract(start).TotalSeconds;
                if (timeSpan >= selectTimeOutValue)
                {
                    Logger.Append("耗时查询", "Robot.Database", 0, "tip", "查询耗时：" + timeSpan + "秒；SQL语句：" + paramterizedSql, DBTool.GetClientIP());
                }
            }
            // Reached only after an exception. errMsg then holds the message, prefixed when the
            // SqlException number is 2627.
            return null;
        }
        /// <summary>
        /// 执行事务
        /// </summary>
        /// <param name="paramSqlList"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool ExecuteTransation(List<KeyValuePair<string,List<DbParam>>> paramSqlList,out string errMsg)
        {
            errMsg = string.Empty;

            // A null or empty list returns false with a message and opens no connection.
            if(paramSqlList==null || paramSqlList.Count==0)
            {
                errMsg = "事务为空";
                return false;
            }

            // Opening the connection and starting the transaction happen outside the try, so
            // failures at those steps reach the caller as exceptions instead of a false return.
            using (DbConnection conn = oper.GetDefaultConnection(connString))
            {
                conn.Open();
                using (DbTransaction tran = conn.BeginTransaction())
                {
                    DateTime startTime = System.DateTime.Now;
                    try
                    {
                        // Each pair holds a SQL text as key and its parameters as value. The
                        // statements run in list order on one connection, all enlisted in tran,
                        // and the first one that fails stops the loop.
                        foreach (var item in paramSqlList)
                        {
                            using (System.Data.Common.DbCommand comm = oper.GetDefaultCommand(item.Key, conn))
                            {
                                //设置参数
                                comm.Parameters.AddRange(DbParam.ConvertToDbParameters(item.Value));
                                //执行以文本的形式解析sql
                                comm.CommandType = CommandType.Text;
                                //开启事务
                                comm.Transaction = tran;
                                // The affected-row count is ignored. A statement that changes
                                // nothing still counts as success inside the transaction.
                                comm.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        // The whole list, parameter values included, is serialized to JSON for the
                        // log entry.
                        string errRecord = "SQL ERROR | 调用函数 : ExecuteScalar | 错误信息 : " + ex.Message + " | SQL语句 : " + Newtonsoft.Json.JsonConvert.SerializeObject(paramSqlList);
                        CityServer.LogManager.Logger.Append("ExecuteScalar", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
                        // Rolling back undoes every statement already run in this call, so either
                        // all pairs apply or none do.
                        tran.Rollback();
                        return false;
                    }
                    finally
                    {
                        // This slow check runs after both commit and rollback. The duration is
                        // also passed as the numeric log field here.
                        double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                        if (timeSpan >= timeOutValue)
                        {
                            Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "ExecuteTransation,执行多条数据耗时执行：" + timeSpan + "秒；SQL语句：" + Newtonsoft.Json.JsonConvert.SerializeObject(paramSqlList), DBTool.GetClientIP());
                        }
                    }
                }
            }
            // Reached only after Commit, because the catch returns false first.
            return true;
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="paramSql"></param>
        /// <param name="errMsg"></param>
        /// <param name="dbParams"></param>
        /// <returns></returns>
        public int GetRecordCount(string paramSql,out string errMsg,params DbParam[] dbParams)
        {
            // A null, empty or whitespace query is rejected before anything runs.
            if (string.IsNullOrWhiteSpace(paramSql))
            {
                errMsg = "sql脚本为空";
                return -1;
            }
            // The query is wrapped as a derived table: "select id from t where a=@a" becomes
            // "select count(*) from (select id from t where a=@a) temp". The inner text must
            // therefore be valid as a subquery; SQL Server, for example, refuses ORDER BY there
            // without TOP.
            string sql = "select count(*) from (" + paramSql + ") temp";
            var obj = this.ExecuteScalar(sql, out errMsg, dbParams);
            // The count is used only when the scalar is non-null and errMsg is blank. If
            // conversion throws, its message replaces errMsg and -1 is returned.
            if (obj != null && string.IsNullOrWhiteSpace(errMsg))
            {
                try
                {
                    return Convert.ToInt32(obj);
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                }
            }
            return -1;
        }

        #endregion

        #region 参考实现方法
        #region 常用基础方法


        /// <summary>
		/// 执行一个SQL查询语句
		/// </summary>
		/// <param name="sql">SQL脚本</param>
		/// <returns>结果集</returns>
		public DataTable ExecuteDataTable(string sql)
		{
			// Goes to the tableName overload with an empty name, and so to its 180-second command
			// timeout.
			return ExecuteDataTable(sql,"");
		}

		/// <summary>
		/// 执行一个SQL查询语句
		/// </summary>
		/// <param name="sql">SQL脚本</param>
		/// <param name="err">输出错误信息</param>
		/// <returns>结果集</returns>
		public DataTable ExecuteDataTable(string sql,out string err)
		{
			// Goes to the tableName-and-err overload, so it gets the 1800-second timeout and the
			// full formatted error record.
			return ExecuteDataTable(sql,"",out err);
		}
        
      
		/// <summary>
		/// 执行一个简单的SQL操作语句
		/// </summary>
		/// <param name="sql">Sql语句</param>
		/// <returns>影响的记录行数</returns>
		public int ExecuteNonQuery(string sql)
		{

            // No CommandTimeout is set here, so the command keeps whatever default oper gives it,
            // unlike the err overload below.
            DateTime startTime = DateTime.Now;

            try
			{
				using (DbConnection conn=oper.GetDefaultConnection(connString))
				{
					DbCommand comm=oper.GetDefaultCommand(sql,conn);
					conn.Open();
					return comm.ExecuteNonQuery();
				}
			}
			catch(Exception exp)
			{
				Logger.Append(DateTime.Now, "ExecuteNonQuery", "Robot", 1, "ExecuteNonQuery", exp.Message+":"+sql, DBTool.GetClientIP());
				// Failure is logged through the Logger.Append overload that takes a timestamp
				// first. -1 separates a failure from 0 affected rows.
				return -1;
			}
            finally
            {
                // Runs on every path, so a slow failed statement is logged as slow as well as
                // logged as an error.
                double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                if (timeSpan >= timeOutValue)
                {
                    Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + sql, DBTool.GetClientIP());
                }
            }

		}
		/// <summary>
		/// 执行一个简单的SQL操作语句
		/// </summary>
		/// <param name="sql">Sql语句</param>
		/// <param name="err">输出错误信息</param>
		/// <returns>影响的记录行数</returns>
		public int ExecuteNonQuery(string sql,out string err)
		{

            DateTime startTime = DateTime.Now;
            try
			{
				using (DbConnection conn=oper.GetDefaultConnection(connString))
				{
					DbCommand comm=oper.GetDefaultCommand(sql,conn);
                    //增加查询超时设置，以处理查询超时问题 20170109
                    comm.CommandTimeout = 180;//<!--默认查询超时时间3分钟-->
					conn.Open();
					// err is cleared before the command runs, so a successful call always leaves
					// it as the empty string.
					err="";
					return comm.ExecuteNonQuery();
				}
			}
			catch(Exception exp)
			{
				err=exp.Message;
				Logger.Append(DateTime.Now, "ExecuteNonQuery", "Robot", 1, "ExecuteNonQuery", err+":"+sql, DBTool.GetClientIP());
				return -1;
			}
            finally
            {
                double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                if (timeSpan >= timeOutValue)
                {
                    Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + sql, DBTool.GetClientIP());
                }
            }
		}



		/// <summary>
		/// 执行一个SQL多条操作语句
		/// </summary>
		/// <param name="sql">Sql语句</param>
		/// <param name="err">输出错误信息</param>
		/// <returns>影响的行数</returns>
		public int ExecuteNonQueryMul(string sql, out string err)
		{
            // The statements share one open connection but no transaction. If a later statement
            // fails, the earlier ones stay applied even though -1 is returned.
            DateTime startTime = DateTime.Now;
            try
            {
				int result = 0;
				// Split in the same way as ExecuteDataSet: "update a ...; delete b ...;" yields
				// two commands, run in that order.
				var sqlArr = sql.Trim(';').Split(';');
				using (DbConnection conn = oper.GetDefaultConnection(connString))
				{
					conn.Open();
					foreach (var item in sqlArr)
					{
						DbCommand comm = oper.GetDefaultCommand(item, conn);
						// The counts are summed. An update hitting 3 rows and a delete hitting 2
						// give 5. Statements for which the provider reports -1 lower the total.
						result += comm.ExecuteNonQuery();
					}
					conn.Close();
					conn.Dispose();
				}
				err = "";
				return result;
			}
			catch (Exception exp)
			{
				// err gets the whole formatted record, with the complete script, instead of only
				// the exception message.
				err = "SQL ERROR | 调用函数 : ExecuteNonQueryMul | 错误信息 : " + exp.Message + " | SQL语句 : " + sql;
				CityServer.LogManager.Logger.Append("ExecuteNonQueryMul", "CityServer.Lawer", 0, "error", err, DBTool.GetClientIP());
				return -1;
			}
            finally
            {
                double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                if (timeSpan >= timeOutValue)
                {
                    Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "ExecuteNonQueryMul，耗时执行：" + timeSpan + "秒；SQL语句：" + sql, DBTool.GetClientIP());
                }
            }
		}

		/// <summary>
		/// 执行一个SQL查询语句，获取第一行，第一列的值
		/// </summary>
		/// <param name="sql">SQL脚本</param>
		/// <returns>结果值</returns>
		public object ExecuteScalar(string sql)
		{
            // This overload allows 120 seconds and passes back no error. A null result can mean no
            // rows or a logged failure.
            DateTime startTime = DateTime.Now;
            try
			{
				using (DbConnection conn= oper.GetDefaultConnection(connString))
				{
					conn.Open();
					DbCommand comm=oper.GetDefaultCommand(sql,conn);
                    //增加查询超时设置，以处理查询超时问题 20170109
                    comm.CommandTimeout = 120;//<!--默认查询超时时间2分钟-->
					return comm.ExecuteScalar();
				}
			}
			catch(Exception exp)
			{
				Logger.Append(DateTime.Now, "ExecuteScalar", "Robot", 1, "ExecuteScalar", exp.Message+":"+sql, DBTool.GetClientIP());
				return null;
			}
            finally
            {
                double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                if (timeSpan >= selectTimeOutValue)
                {
                    Logger.Append("耗时查询", "Robot.Database", timeSpan, "tip", "耗时查询：" + timeSpan + "秒；SQL语句：" + sql, DBTool.GetClientIP());
                }
            }
		}
		/// <summary>
		/// 执行一个SQL查询语句，获取第一行，第一列的值
		/// </summary>
		/// <param name="sql">SQL脚本</param>
		/// <param name="err">输出错误信息</param>
		/// <returns>结果值</returns>
		public object ExecuteScalar(string sql,out string err)
		{
            // ExistTable and the parameterless GetRecordCount call this overload and depend on err
            // being exactly "" on success.
            DateTime startTime = DateTime.Now;
            try
			{
				using (DbConnection conn=oper.GetDefaultConnection(connString))
				{
					DbCommand comm=oper.GetDefaultCommand(sql,conn);
                    //增加查询超时设置，以处理查询超时问题 20170109
                    comm.CommandTimeout = 180;//<!--默认查询超时时间3分钟-->
					conn.Open();
					err="";
					return comm.ExecuteScalar();
				}
			}
			catch(Exception exp)
			{
				err=exp.Message;
                //尝试捕获唯一键冲突错误 20170109
                if (exp is SqlException && ((SqlException)exp).Number == 2627)
                {
                    err = "[unique key violation] " + exp.Message;
                }
				Logger.Append(DateTime.Now, "ExecuteScalar", "Robot", 1, "ExecuteScalar", exp.Message+":"+sql, DBTool.GetClientIP());
				return null;
			}
            finally
            {
                double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                if (timeSpan >= selectTimeOutValue)
                {
                    Logger.Append("耗时查询", "ExecuteScalar", timeSpan, "tip", "查询耗时：" + timeSpan + "秒；SQL语句：" + sql, DBTool.GetClientIP());
                }
            }

		}
		#endregion

        #region 参数化方法
        /// <summary>
        /// 执行一个SQL查询语句
        /// </summary>
        /// <param name="sql">SQL脚本</param>
        /// <param name="parameters">参数</param>
        /// <returns>结果集</returns>
        public DataSet ParameterExecuteDataSet(string sql,DbParameter[] parameters)
        {
            // CommandType is left as oper built the command. A null parameters array throws inside
            // the foreach and ends as a null return.
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DbCommand comm=oper.GetDefaultCommand(sql,conn);
                    foreach (DbParameter para in parameters)
                    {
                        comm.Parameters.Add(para);
                    }
                    DataSet ds=new DataSet();
                    DbDataAdapter da = oper.GetDefaultDataAdapter(comm);
                    // Fill on a DataSet makes one table for each result set the command returns.
                    da.Fill(ds);
                    return ds;
                }
            }
            catch
            {
                return null;
            }
		}
        /// <summary>
        /// 执行一个SQL查询语句
        /// </summary>
        /// <param name="sql">SQL脚本</param>
        /// <param name="parameters">参数</param>
        /// <param name="ct">命令类型</param>
        /// <returns>结果集</returns>
        public DataSet ParameterExecuteDataSet(string sql,DbParameter[] parameters,CommandType ct)
        {
			string err="";
			// Any error text is dropped, so a caller sees only the null return.
			return ParameterExecuteDataSet(sql,parameters,ct,out err);
        }

        /// <summary>
        /// 执行无参数SP语句
        /// </summary>
        /// <param name="sql">SQL脚本</param>
        /// <param name="err">输出错误信息</param>
        /// <returns>结果集</returns>
        public DataSet ParameterExecuteDataSet(string sql,out string err)
        {
            // With StoredProcedure and no parameters, sql is taken as the name of a procedure.
            return ParameterExecuteDataSet(sql, null, CommandType.StoredProcedure, out err);
        }

        /// <summary>
        /// 执行一个SQL查询语句
        /// </summary>
        /// <param name="sql">SQL脚本</param>
        /// <param name="parameters">参数</param>
        /// <param name="ct">命令类型</param>
        /// <param name="err">输出错误信息</param>
        /// <returns>结果集</returns>
        public DataSet ParameterExecuteDataSet(string sql,DbParameter[] parameters,CommandType ct,out string err)
        {
			err="";
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DbCommand comm=oper.GetDefaultCommand(sql,conn);
                    comm.CommandType = ct;
                    // Null or empty parameters are skipped, so this overload also runs commands
                    // that take no arguments.
                    if (parameters != null && parameters.Length > 0)
                    {
                        foreach (DbParameter para in parameters)
                        {
                            comm.Parameters.Add(para);
                        }
                    }
                    DataSet ds=new DataSet();
                    DbDataAdapter da = oper.GetDefaultDataAdapter(comm);
                    da.Fill(ds);
                    return ds;
                }
            }
			catch(Exception exp)
			{
				err=exp.Message;
				return null;
			}
            
		}

        /// <summary>
        /// 执行一个SQL操作语句
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="parameters">Sql语句参数</param>
        /// <param name="ct">命令类型</param>
        /// <returns>影响的记录行数</returns>
        public int ParameterExecuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct)
        {
			// Forwards to the err overload and throws the error text away. -1 is the only failure
			// signal.
			string err="";
			return ParameterExecuteNoQuery(sql,parameters,ct,out err);
            
        }
        /// <summary>
        /// 执行一个SQL操作语句
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="parameters">Sql语句参数</param>
        /// <param name="ct">命令类型</param>
        /// <param name="err">输出错误信息</param>
        /// <returns>影响的记录行数</returns>
        public int ParameterExecuteNoQuery(string sql, List<DbParameter> parameters, CommandType ct,out string err)
        {
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);
                    comm.CommandType = ct;
                    // As in ParameterExecuteDataSet, a null or empty list simply binds no
                    // parameters.
                    if (parameters != null && parameters.Count > 0)
                    {
                        foreach (DbParameter para in parameters)
                        {
                            comm.Parameters.Add(para);
                        }
                    }
					err="";
                    // err is cleared before execution. On failure the catch replaces it with the
                    // exception message and returns -1.
                    return comm.ExecuteNonQuery();
                }
            }
			catch(Exception exp)
			{
				err=exp.Message;
				return -1;
			}
        }

        /// <summary>
        /// 获取记录条数
        /// </summary>
        /// <param name="sql">脚本，例如select u.* from t_user u where xx=@xx and age=@age</param>
        /// <param name="err">出错则为错误信息否则为空字符串</param>
        /// <returns>成功则为大于等于0的数字否则为-1</returns>
        public int GetRecordCount(string sql, out string err)
        {
            if (string.IsNullOrWhiteSpace(sql))
            {
                err = "sql脚本为空";
                return -1;
            }
            // No parameters are bound on this path. Queries containing placeholders need the
            // DbParam-list overload below.
            string sql2 = "select count(*) from (" + sql + ") temp";
            object o = this.ExecuteScalar(sql2, out err);
            // Relies on the plain ExecuteScalar overload setting err to exactly "" on success. Any
            // other text means failure.
            if (o != null && err == "")
            {
                try
                {
                    return Convert.ToInt32(o);
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                }
            }
            return -1;
        }


        /// <summary>
        /// 获取记录条数
        /// </summary>
        /// <param name="sql">脚本，例如select u.* from t_user u where xx=@xx and age=@age</param>
        /// <param name="err">出错则为错误信息否则为空字符串</param>
        /// <param name="dbParams">参数</param>
        /// <returns>成功则为大于等于0的数字否则为-1</returns>
        public int GetRecordCount(string sql, out string err,List<DbParam> dbParams)
        {
            if (string.IsNullOrWhiteSpace(sql))
            {
                err = "sql脚本为空";
                return -1;
            }
            string sql2 = "select count(*) from (" + sql + ") temp";
            // Binds the parameters through the List<DbParam> ExecuteScalar overload. The count
            // wrapping is the same as in the overload above.
            object o = this.ExecuteScalar(sql2, out err,dbParams);
            if (o != null && err == "")
            {
                try
                {
                    return Convert.ToInt32(o);
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                }
            }
            return -1;
        }

        #endregion

    
		#endregion

        /// <summary>
        /// 数据表是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public bool ExistTable(string TableName, out string err)
        {
            // oper supplies the provider-specific SQL that checks whether the table exists. This
            // method only reads the scalar it returns.
            string sql = this.oper.GetExistTableSql(TableName);
            try
            {
                // Convert.ToInt32 turns a null scalar into 0. A failed query, which returns null
                // and sets err, therefore ends in the false branch.
                int iCount = Convert.ToInt32(this.ExecuteScalar(sql, out err));
                if (err == "")
                    return iCount > 0;
                else
                    return false;
            }
            catch(Exception exp)
            {
                err = exp.Message;
                return false;
            }
        }
        /// <summary>
        /// 列是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public bool ExistColumn(string TableName, string ColumnName, out string err)
        {
            List<DbParam> parms = new List<DbParam>();
            parms.Add(DbParam.New("TableName", TableName));
            parms.Add(DbParam.New("ColumnName", ColumnName));
            // Queries syscolumns and object_id, which belong to the SQL Server catalog, whatever
            // provider dbType names. Both names are passed as parameters.
            string sql = "select count(name) from syscolumns where id = object_id(@TableName) and name=@ColumnName";
            try
            {
                int iCount = Convert.ToInt32(this.ExecuteScalar(sql, out err, parms));
                if (err == "")
                    return iCount > 0;
                else
                    return false;
            }
            catch(Exception exp)
            {
                err = exp.Message;
                return false;
            }
            
            
        }
        /// <summary>
        /// 批量增加列
        /// </summary>
        /// <param name="TableNames"></param>
        /// <param name="ColumnNames"></param>
        /// <param name="ColumnTypes"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public bool InsertColumn(string[] TableNames,string[] ColumnNames,string[] ColumnTypes, out string err)
        {
            err = "";
            // TableNames must contain at least one entry, and the column name and type arrays must
            // be the same non-zero length. Pairs are matched by index.
            if (TableNames.Length < 1)
            {
                err = "表名不能为空";
                return false;
            }
            if(ColumnNames.Length != ColumnTypes.Length || ColumnNames.Length < 1)
            {
                err = "字段与类型不匹配";
                return false;
            }
            for(int k=0;k<TableNames.Length;k++)
            {
                //alter table 表名 add  字段 类型
                string sql = string.Format("alter table {0} add  ", TableNames[k]);
                // All columns go into one ALTER per table. For columns c1 and c2 with types int
                // and varchar(10), table A gets "alter table A add   c1 int , c2 varchar(10)".
                for(int i=0;i<ColumnNames.Length;i++)
                {
                    if(i==0)
                    {
                        sql += string.Format(" {0} {1}", ColumnNames[i], ColumnTypes[i]);
                    }
                    else
                    {
                        sql += string.Format(" , {0} {1}", ColumnNames[i], ColumnTypes[i]);
                    }
                }
                try
                {
                    // Success is judged by err, not by the returned count. The loop stops at the
                    // first failing table, and tables already altered keep their new columns.
                    int reset = Convert.ToInt32(this.ExecuteNonQuery(sql, out err));
                    if (!string.IsNullOrEmpty(err)) return false;
                }
                catch(Exception exp)
                {
                    err = exp.Message;
                    return false;
                }
            }
            
            return true;

        }
		/// <param name="SQLArrayList"></param>
		/// <returns></returns>
		public bool ExecuteTransation(ArrayList SQLArrayList)
		{
			// Opening the connection and beginning the transaction sit outside the try, so
			// failures there reach the caller as exceptions.
			using(DbConnection conn=oper.GetDefaultConnection(connString))
			{
				conn.Open();
				// One command object is reused for every statement, only its CommandText changes,
				// and it is enlisted in myTran once.
				IDbCommand mycom=conn.CreateCommand();
				mycom.Connection=conn;
				IDbTransaction myTran=conn.BeginTransaction();
				mycom.Transaction=myTran;
                DateTime startTime = DateTime.Now;
				try
				{
					for (int i=0;i<SQLArrayList.Count;i++)
					{
						string sql=SQLArrayList[i].ToString();
						// Items whose trimmed text is at most one character long, such as "" or
						// ";", are skipped. A null element throws in ToString and leads to a
						// rollback.
						if(sql.Trim().Length>1)
						{
							mycom.CommandText=sql;    
							mycom.ExecuteNonQuery();  
						}
					}
					myTran.Commit();            
				}
				catch(Exception exp)
				{   
					myTran.Rollback(); 
					// After the rollback, the statements are logged joined with spaces. The caller
					// gets only false, with no message.
					Logger.Append(DateTime.Now, "ExecuteTransation", "Robot", 1, "ExecuteTransation", exp.Message+":"+string.Join(" ",SQLArrayList.ToArray()), DBTool.GetClientIP());
					return false;
				}
                finally
                {
                    double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                    if (timeSpan >= timeOutValue)
                    {
                        Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + string.Join(" ", SQLArrayList.ToArray()), DBTool.GetClientIP());
                    }
                }
				
			}
			
			return true;
        }
		/// <param name="SQLArrayList"></param>
		/// <param name="errMsg"></param>
		/// <param name="dbParam"></param>
		/// <returns></returns>
		public bool ExecuteTransation(ArrayList SQLArrayList, out string errMsg,List<DbParam>dbParam)
		{
			// Works like the ArrayList overload above, but also passes back the error text and
			// binds one shared parameter list.
			errMsg = "";
			using(DbConnection conn=oper.GetDefaultConnection(connString))
			{
				conn.Open();
				IDbCommand mycom=conn.CreateCommand();
				mycom.Connection=conn;
				IDbTransaction myTran=conn.BeginTransaction();
				mycom.Transaction=myTran;
                DateTime startTime = DateTime.Now;
				try
				{
					for (int i=0;i<SQLArrayList.Count;i++)
					{
						string sql=SQLArrayList[i].ToString();
						if(sql.Trim().Length>1)
						{
							mycom.CommandText=sql;
							// The same DbParam list is converted again for each statement and
							// bound after a Clear, so every statement gets all the parameters, not
							// only the ones its text uses.
							mycom.Parameters.Clear();
							var ps=DbParam.ConvertToDbParameters(dbParam);
							if(ps!=null)
								foreach(var p in ps)
									mycom.Parameters.Add(p);
							mycom.ExecuteNonQuery();
						}
					}
					myTran.Commit();            
				}
				catch(Exception exp)
				{   
					myTran.Rollback(); 
					errMsg=exp.Message;
					Logger.Append(DateTime.Now, "ExecuteTransation", "Robot", 1, "ExecuteTransation", exp.Message+":"+string.Join(" ",SQLArrayList.ToArray()), DBTool.GetClientIP());
					return false;
				}
                finally
                {
                    double timeSpan = DateTime.Now.Subtract(startTime).TotalSeconds;
                    if (timeSpan >= timeOutValue)
                    {
                        Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + string.Join(" ", SQLArrayList.ToArray()), DBTool.GetClientIP());
                    }
                }
				
			}
			return true;
		}
        /// <summary>
        /// 获取数据库参数
        /// </summary>
        /// <returns></returns>
        public string GetDbParameter()
        {
            // The DbPara overloads search the SQL for this string to decide whether their
            // parameters should be bound.
            return oper.GetDbParameter();
        }

        /// <summary>
        /// 获取数据库参数
        /// </summary>
        /// <param name="name">数据库参数名称</param>
        /// <param name="value">数据库参数值</param>
        /// <returns></returns>
        public DbParameter GetDbParameter(string name, object value)
        {
            // Builds a provider-specific parameter from a name and a value by delegating to oper.
            return oper.GetDbParameter(name, value);
        }


        #region 防止SQL注入方法


        /// <summary>
        /// Columns come from each DbPara name, and placeholders come from oper.GetDbParameter for
        /// that name. For names A and B this gives "INSERT INTO t(A,B) VALUES(pA,pB)", where pA is
        /// the placeholder text oper returns for A. Order follows paras.
        /// </summary>
        private string buildInsertSQL(string table, DbPara[] paras)
        {
            List<string> filds = new List<string>();
            List<string> parms = new List<string>();
            foreach (DbPara para in paras)
            {
                filds.Add(para.Name);
                parms.Add(oper.GetDbParameter(para.Name));
            }
            string sql = string.Format("INSERT INTO {0}({1}) VALUES({2})", table, string.Join(",", filds), string.Join(",", parms));
            return sql;
        }

        /// <summary>
        /// 安全新增SQL行为(防止sql注入)
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="paras">参数</param>
        /// <returns></returns>
        public int Insert(string table, params DbPara[] paras)
        {
            string sql = this.buildInsertSQL(table, paras);
            // Uses the DbPara ExecuteNonQuery, so a failure is logged and comes back as -1 rather
            // than an exception.
            int effectNumber = this.ExecuteNonQuery(sql, paras);
            return effectNumber;
        }

        /// <summary>
        /// 新增SQL并返回ID (唯一参数化且防止sql注入)
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="paras">参数</param>
        /// <returns></returns>
        public int InsertAndReturnID(string table, params DbPara[] paras)
        {
            string sql = this.buildInsertSQL(table, paras);
            // SCOPE_IDENTITY is a SQL Server function. Running it in the same batch as the insert
            // returns the identity created by this insert.
            sql += ";SELECT SCOPE_IDENTITY()";
            object result = this.ExecuteScalar(sql, paras);
            if (result == null)
                throw new Exception("新增记录失败");
            int id = -1;
            // The scalar comes back as a number and is parsed from its string form, so "42"
            // becomes 42. A null, non-integer, zero or negative value throws instead of returning.
            if (!int.TryParse(Convert.ToString(result), out id) || id <= 0)
                throw new Exception("新增记录失败,获取到的ID值无效");
            return id;
        }

        /// <summary>
        /// 安全更新SQL行为(防止sql注入)
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="where">WHERE条件,不用其实是update tablename set xx,xx where ???</param>
        /// <param name="paras">参数</param>
        /// <returns></returns>
        public int Update(string table, string where, params DbPara[] paras)
        {
            string sql = "UPDATE " + table + " SET ";
            foreach (DbPara para in paras)
            {
                // Every entry in paras becomes an assignment, joined by commas that are trimmed at
                // the end. Values used only by the where text therefore also appear in SET.
                sql = sql + para.Name + "=" + oper.GetDbParameter(para.Name) + ",";
            }
            // The where text is used as given when it already starts with WHERE, in any case and
            // after trimming. Otherwise "WHERE " is put in front, so "id=@id" becomes "... WHERE
            // id=@id".
            sql = sql.TrimEnd(',') + " " + (where.Trim().ToUpper().StartsWith("WHERE") ? where : ("WHERE " + where));
            int effectNumber = this.ExecuteNonQuery(sql, paras);
            return effectNumber;
        }

        /// <summary>
        /// 执行SQL操作语句(防止SQL注入)
        /// </summary>
        /// <param name="sql">不含参数的sql</param>
        /// <param name="paras">参数</param>
        /// <returns>影响记录数</returns>
        public int ExecuteNonQuery(string sql, params DbPara[] paras)
        {
            // This check is outside the try, so an empty SQL string throws to the caller. The err
            // overload below turns the same case into an error string instead.
            if (string.IsNullOrEmpty(sql))
                throw new Exception("SQL语句为空");

            // For Oracle, every @ in the SQL becomes a colon, for example "where id=@id" becomes
            // "where id=:id". This happens only when parameters are supplied, so BuildWhereInSQL
            // output also works on Oracle.
            if (dbType == "ORACLE")
            {
                if (sql.Contains("@") && paras != null && paras.Length > 0)
                    sql = sql.Replace("@", ":");
            }

            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    // Timing starts after the connection is open, so only command building and
                    // execution count toward the slow threshold.
                    DateTime begin = DateTime.Now;
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);
                    comm.CommandType = CommandType.Text;
                    // Parameters are bound only when the SQL contains oper's placeholder marker.
                    // If it does not, paras is ignored and the text runs as it stands.
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara para in paras)
                        {
                            comm.Parameters.Add(ConvertDbParameter(para));
                        }
                    }
                    int result = comm.ExecuteNonQuery();
                    DateTime end = DateTime.Now;
                    double timeSpan = end.Subtract(begin).TotalSeconds;
                    if (timeSpan >= timeOutValue)
                    {
                        CityServer.LogManager.Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                    }
                    return result;
                }
            }
            catch (Exception exp)
            {
                string errRecord = "SQL ERROR | 调用函数 : ExecuteNonQuery | 错误信息 : " + exp.Message + " | SQL语句 : " + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras);
                CityServer.LogManager.Logger.Append("ExecuteNonQuery", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
                // Failure gives -1 here, while the err overload below gives 0 on failure.
                return -1;
            }
        }

        /// <summary>
        /// 执行SQL操作语句(防止SQL注入)
        /// </summary>
        /// <param name="sql">不含参数的sql</param>
        /// <param name="err">错误信息</param>
        /// <param name="paras">参数</param>
        /// <returns>影响记录数</returns>
        public int ExecuteNonQuery(string sql, out string err, params DbPara[] paras)
        {
            err = "";
            try
            {
                if (string.IsNullOrEmpty(sql))
                    throw new Exception("SQL语句为空");

                // The same Oracle placeholder rewrite as above. Because it is inside the try here,
                // problems with the input become err text.
                if (dbType == "ORACLE")
                {
                    if (sql.Contains("@") && paras != null && paras.Length > 0)
                        sql = sql.Replace("@", ":");
                }
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DateTime begin = DateTime.Now;
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);
                    comm.CommandType = CommandType.Text;
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara para in paras)
                        {
                            comm.Parameters.Add(ConvertDbParameter(para));
                        }
                    }
                    int result = comm.ExecuteNonQuery();
                    DateTime end = DateTime.Now;
                    double timeSpan = end.Subtract(begin).TotalSeconds;
                    if (timeSpan >= timeOutValue)
                    {
                        CityServer.LogManager.Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                    }
                    return result;
                }
            }
            catch (Exception exp)
            {
                err = "SQL ERROR | 调用函数 : ExecuteNonQuery | 错误信息 : " + exp.Message + " | SQL语句 : " + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras);
                CityServer.LogManager.Logger.Append("ExecuteNonQuery", "CityServer.Lawer", 0, "error", err, DBTool.GetClientIP());
                err=exp.Message;
                // On failure this returns 0, the same as a successful statement that changed no
                // rows, so callers must check err. The full record is logged first, and err is
                // then cut down to the bare message.
                return 0;
            }
        }

        /// <summary>
        /// 执行SQL查询用于获取数据(防止注入)
        /// </summary>
        /// <param name="sql">不含参数的sql</param>
        /// <param name="paras">参数</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteDataTable(string sql, params DbPara[] paras)
        {
            if (string.IsNullOrEmpty(sql))
                throw new Exception("SQL语句为空");
            // Empty SQL throws to the caller. For Oracle the same @-to-colon rewrite is applied
            // before the command is built.
            if (dbType == "ORACLE")
            {
                if (sql.Contains("@") && paras != null && paras.Length > 0)
                    sql = sql.Replace("@", ":");
            }
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DateTime begin = DateTime.Now;
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);
                    comm.CommandType = CommandType.Text;
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara para in paras)
                        {
                            comm.Parameters.Add(ConvertDbParameter(para));
                        }
                    }
                    // The reader is loaded into an unnamed table and closed before the connection
                    // is disposed. The slow threshold here is selectTimeOutValue.
                    DbDataReader reader = comm.ExecuteReader();
                    DataTable dt = new DataTable();
                    dt.Load(reader);
                    reader.Close();
                    DateTime end = DateTime.Now;
                    double timeSpan = end.Subtract(begin).TotalSeconds;
                    if (timeSpan >= selectTimeOutValue)
                    {
                        CityServer.LogManager.Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                    }
                    return dt;
                }
            }
            catch (Exception exp)
            {
                string errRecord = "SQL ERROR | 调用函数 : ExecuteDataTable | 错误信息 : " + exp.Message + " | SQL语句 : " + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras);
                CityServer.LogManager.Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
                // Failure and an empty result differ here: a query with no rows still returns an
                // empty table, and only failure returns null.
                return null;
            }
        }

        /// <summary>
        /// 执行SQL查询用于获取数据(防止注入)
        /// </summary>
        /// <param name="sql">不含参数的sql</param>
        /// <param name="err">错误信息</param>
        /// <param name="paras">参数</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteDataTable(string sql, out string err, params DbPara[] paras)
        {
            err = "";
            try
            {
                if (string.IsNullOrEmpty(sql))
                    throw new Exception("SQL语句为空");
                if (dbType == "ORACLE")
                {
                    if (sql.Contains("@") && paras != null && paras.Length > 0)
                        sql = sql.Replace("@", ":");
                }
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DateTime begin = DateTime.Now;
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);
                    comm.CommandType = CommandType.Text;
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara para in paras)
                        {
                            comm.Parameters.Add(ConvertDbParameter(para));
                        }
                    }
                    DbDataReader reader = comm.ExecuteReader();
                    DataTable dt = new DataTable();
                    dt.Load(reader);
                    reader.Close();
                    DateTime end = DateTime.Now;
                    double timeSpan = end.Subtract(begin).TotalSeconds;
                    if (timeSpan >= selectTimeOutValue)
                    {
                        CityServer.LogManager.Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                    }
                    return dt;
                }
            }
            catch (Exception exp)
            {
                err = "SQL ERROR | 调用函数 : ExecuteDataTable | 错误信息 : " + exp.Message + " | SQL语句 : " + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras);
                CityServer.LogManager.Logger.Append("ExecuteDataTable", "CityServer.Lawer", 0, "error", err, DBTool.GetClientIP());
                // The log gets the full record with SQL and serialized parameters, while err goes
                // back to the bare exception message.
                err=exp.Message;
                return null;
            }
        }

        /// <summary>
        /// 执行SQL查询用于获取单个数据(防止注入)
        /// </summary>
        /// <param name="sql">不含参数的sql</param>
        /// <param name="paras">参数</param>
        /// <returns>还回首行首列的值</returns>
        public object ExecuteScalar(string sql, params DbPara[] paras)
        {
            if (string.IsNullOrEmpty(sql))
                throw new Exception("SQL语句为空");

            // The same Oracle rewrite as the other DbPara overloads. Empty SQL throws before the
            // try.
            if (dbType == "ORACLE")
            {
                if (sql.Contains("@") && paras != null && paras.Length > 0)
                    sql = sql.Replace("@", ":");
            }
            try
            {
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DateTime begin = DateTime.Now;
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);
                    comm.CommandType = CommandType.Text;
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara para in paras)
                        {
                            comm.Parameters.Add(ConvertDbParameter(para));
                        }
                    }
                    // A null result can mean no rows or, through the catch below, a logged
                    // failure. This overload passes back no message to tell them apart.
                    object result = comm.ExecuteScalar();
                    DateTime end = DateTime.Now;
                    double timeSpan = end.Subtract(begin).TotalSeconds;
                    if (timeSpan >= selectTimeOutValue)
                    {
                        CityServer.LogManager.Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                string errRecord = "SQL ERROR | 调用函数 : ExecuteScalar | 错误信息 : " + ex.Message + " | SQL语句 : " + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras);
                CityServer.LogManager.Logger.Append("ExecuteScalar", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
                return null;
            }
        }

        /// <summary>
        /// 执行SQL查询用于获取单个数据(防止注入)
        /// </summary>
        /// <param name="sql">不含参数的sql</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="paras">参数</param>
        /// <returns>还回首行首列的值</returns>
        public object ExecuteScalar(string sql,out string errMsg, params DbPara[] paras)
        {
            errMsg = "";
            try
            {
                if (string.IsNullOrEmpty(sql))
                    throw new Exception("SQL语句为空");

                // InsertAndReturnID does not use this overload. GetMobileConfig does, and it reads
                // errMsg for the reason behind a null.
                if (dbType == "ORACLE")
                {
                    if (sql.Contains("@") && paras != null && paras.Length > 0)
                        sql = sql.Replace("@", ":");
                }
                using (DbConnection conn = oper.GetDefaultConnection(connString))
                {
                    conn.Open();
                    DateTime begin = DateTime.Now;
                    DbCommand comm = oper.GetDefaultCommand(sql, conn);
                    comm.CommandType = CommandType.Text;
                    if (paras != null && sql.Contains(oper.GetDbParameter()))
                    {
                        foreach (DbPara para in paras)
                        {
                            comm.Parameters.Add(ConvertDbParameter(para));
                        }
                    }
                    object result = comm.ExecuteScalar();
                    DateTime end = DateTime.Now;
                    double timeSpan = end.Subtract(begin).TotalSeconds;
                    if (timeSpan >= selectTimeOutValue)
                    {
                        CityServer.LogManager.Logger.Append("耗时执行", "Robot.Database", timeSpan, "tip", "耗时执行：" + timeSpan + "秒；SQL语句：" + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras), DBTool.GetClientIP());
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                string errRecord = "SQL ERROR | 调用函数 : ExecuteScalar | 错误信息 : " + ex.Message + " | SQL语句 : " + sql + "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(paras);
                CityServer.LogManager.Logger.Append("ExecuteScalar", "CityServer.Lawer", 0, "error", errRecord, DBTool.GetClientIP());
                errMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 如果字段不存在则插入
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="colName"></param>
        /// <param name="colType"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int ColExistAndInsert(string tableName, string colName, string colType, out string errMsg)
        {
            errMsg = "";
            // The existence check and the ALTER form one T-SQL batch, so the column is added only
            // when syscolumns has no entry for it. When the column already exists, nothing is
            // changed.
            string sql = string.Format(@"if not exists (select * from syscolumns where id=object_id('{0}') and name='{1}') alter table {0} add {1} {2}", tableName, colName, colType);
            // The count from this kind of statement says little, so errMsg is the signal that
            // matters.
            return this.ExecuteNonQuery(sql, out errMsg);
        }

        /// <summary>
        /// 创建WhereIN条件SQL
        /// </summary>
        /// <param name="args">条件数组</param>
        /// <param name="paras">参数集合</param>
        /// <param name="name">参数名前缀</param>
        /// <returns>@name0,@name1</returns>
        public static string BuildWhereInSQL(object[] args, List<DbPara> paras, string name)
        {
            // For args [5, 7] and name "id", this returns "@id0,@id1" and appends DbPara entries
            // id0=5 and id1=7 to paras. Empty args give an empty string. paras must not be null.
            string result = "";
            for (int i = 0; i < args.Length; i++)
            {
                result += "@" + name + i + ",";
                paras.Add(DbPara.New(name + i, args[i]));
            }
            result = result.TrimEnd(',');
            return result;
        }
        #endregion

        #region 跨数据库参数化
        /// <summary>
        /// 创建数据库参数 适应sqlserver和oracle类型参数
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public DbParameter ConvertDbParameter(DbPara para)
        {
            // Only string values get a sized parameter. Other values, including null, take the
            // generic path through oper.GetDbParameter(name, value).
            if (para.Value is string)
            {
                DbParameter p = null;
                // int.MaxValue marks an unbounded text parameter. Any other positive Length is
                // used as the size.
                if (para.Length == int.MaxValue)
                {
                    p = oper.GetTextDbParameter(para.Name);//varchar(max)
                }
                else
                {
                    // With no positive Length, the size is the string's own length, so "abc"
                    // becomes a parameter of size 3.
                    int l = para.Length > 0 ? para.Length : ((string)para.Value).Length;
                    p=oper.GetStringDbParameter(para.Name, l);
                }
                p.Value = para.Value;
                return p;
            }
            else
            {
                return oper.GetDbParameter(para.Name, para.Value);
            }
        }


        /// <summary>
        /// 创建数据库参数 适应sqlserver和oracle类型参数
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public DbParameter ConvertDbParameter(DbParam para)
        {
            // The same sizing rules as the DbPara overload, read from Size instead of Length.
            if (para.Value is string)
            {
                DbParameter p = null;
                if (para.Size == int.MaxValue)
                {
                    p = oper.GetTextDbParameter(para.Name);//varchar(max)
                }
                else
                {
                    int l = para.Size > 0 ? para.Size : ((string)para.Value).Length;
                    p = oper.GetStringDbParameter(para.Name, l);
                }
                p.Value = para.Value;
                return p;
            }
            else
            {
                return oper.GetDbParameter(para.Name, para.Value);
            }
        }
        #endregion

        #region 从数据库读取需要的特殊配置
        /// <summary>
        /// 从数据库获取手持端需要的配置
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetMobileConfig(string key,out string err)
        {
            err = "";
            try
            {
				string sql= "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置') AND NODENAME=@key";
                // The lookup always goes through the default Instance, whichever helper this
                // method is called on. Convert.ToString turns a missing value into an empty
                // string.
                string str = Convert.ToString(Instance.ExecuteScalar(sql, out err, DbPara.New("key", key)));
                return str;
            }
            catch
            {
                // Only exceptions that escape ExecuteScalar end up here. Ordinary query failures
                // are already caught there and come back as an empty string with err set.
                return "";
            }
        }

        /// <summary>
        /// 从数据库获取手持端需要的配置，并尝试转换为数字
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="err">转换错误信息</param>
        /// <returns></returns>
        public double GetMobileConfig(string key,double defaultValue, out string err)
        {
            err = "";
            try
            {
                // A failed or empty lookup leaves an empty string, which does not parse, so
                // defaultValue is returned. For example, "15" gives 15 and "" gives the default.
                string d = GetMobileConfig(key,out err);
                double t = 0;
                bool isNum = double.TryParse(d, out t);
                if (isNum)
                    return t;
            }
            catch
            {
            }
            // Also reached when the stored text is not a number. err then keeps whatever the
            // lookup reported, which is "" when the lookup itself succeeded.
            return defaultValue;
        }
        #endregion
    }
}
