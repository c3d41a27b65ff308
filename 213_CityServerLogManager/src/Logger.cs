/*
 * Queues request log entries in memory and writes them from one background consumer into a SQLite
 * database in the Log folder, and also reads solution settings from XML under ConfCenter, exposes
 * connection strings and writes plain text log files. Static initialization loads app.xml, then
 * the solution's connection list, then calls Start, which creates the MAIN table, launches the
 * consumer and arms a timer. Append feeds the queue. At local midnight the timer queues a Deliver
 * command, and the consumer runs it on its own connection, moving rows older than SeparationTime
 * into monthly history databases. Stop closes the queue and blocks until the consumer has drained
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CityServer.LogManager.supportClasses;
using System.Threading;
using System.Collections.Concurrent;
using System.Data.SQLite;
using System.Xml;
using System.Data.SqlClient;
using System.Xml.Linq;
using System.Configuration;

namespace CityServer.LogManager
{
    public static class Logger
    {
        #region Fields

        /// <summary>
        /// Main log database; the history databases from GetHistoryDbPath sit in the same Log
        /// folder.
        /// </summary>
        private static string _dbPath = Path.Combine(BaseDirectory, "Log", "CityServerLog.db");
        /// <summary>
        /// Set only by Start: true once the MAIN table exists. While false, Append and Stop return
        /// at once and the timer is not re-armed.
        /// </summary>
        private static Boolean _avalible = false;
        /// <summary>
        /// Shared by every caller of Append and the one consumer started in RunSqlite; it holds
        /// both log rows and LoggerCommand items, so commands run in order with the inserts.
        /// </summary>
        private static BlockingCollection<LogData> loggerQueue = new BlockingCollection<LogData>();
        /// <summary>
        /// Completion handle of the consumer delegate; Stop waits on it.
        /// </summary>
        private static IAsyncResult dequeueAsyncResult;
        private static Timer timerDelivery = null;
        private static bool _isDelivering = false;
        /// <summary>
        /// Static initializers run in textual order before the static constructor, so doc is loaded
        /// before LoadDic reads SolutionName from it. A failure in either one makes every later use
        /// of Logger throw a TypeInitializationException.
        /// </summary>
        private static XmlDocument doc = Load();	//应用程序配置文件
        private static Dictionary<string, ConnectionItem> connStringDic = LoadDic(); //不同的模块连接不同的数据库
        private static bool _isEncrypted = false;	//xml可以是base64加密

        #endregion

        #region Constructors

        /// <summary>
        /// Runs after all field initializers, so the configuration files are already read when
        /// logging starts.
        /// </summary>
        static Logger()
        {
            #region CityServer主要日志部分
            Start();
            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// Local midnight six days before today: if today is the 10th, this is 00:00 on the 4th.
        /// Deliver moves and deletes rows older than this.
        /// </summary>
        public static DateTime SeparationTime { get { return DateTime.Now.Date - TimeSpan.FromDays(6); } }

        /// <summary>
        /// True only while Deliver runs on the consumer thread.
        /// </summary>
        public static bool IsDelivering { get { return _isDelivering; } }

        #endregion

        #region Public Methods
        /// <summary>
        /// 开启日志服务
        /// </summary>
        public static void Start()
        {
            //avalible表示：主日志库是否初始化成功
            try { _avalible = InitializeSqlite(_dbPath); }
            catch { }
            //开启日志服务框架，并创建日志转移到历史库等工作的计时器“等待一段时间后，执行清理工作”
            if (_avalible)
            {
                // The consumer must be started before the timer, which feeds it commands through
                // the queue.
                RunSqlite();
                StartDelivery();
            }

        }

        /// <summary>
        /// 停止日志服务，不再接受新日志，等待后台线程处理完队列中的日志后才返回
        /// </summary>
        public static void Stop()
        {
            // Before a successful Start there is no consumer and dequeueAsyncResult is null.
            if (!_avalible)
            {
                return;
            }
            // After CompleteAdding the consuming loop ends once the remaining items are written,
            // and later Add calls throw InvalidOperationException.
            loggerQueue.CompleteAdding();
            dequeueAsyncResult.AsyncWaitHandle.WaitOne();
        }

        /// <summary>
        /// 添加日志，日志由后台线程写入数据库。
        /// </summary>
        /// <param name="time">操作时间</param>
        /// <param name="requestMethod">操作名称</param>
        /// <param name="dllName">程序集名称</param>
        /// <param name="processCost">耗时</param>
        /// <param name="logType">日志类型[DEBUG, ERROR]</param>
        /// <param name="logMessage">日志信息</param>
        public static void Append(DateTime time, string requestMethod, string dllName, double processCost, string logType, string logMessage = "", string clientIP = "")
        {
            if (!_avalible)
            {
                return;
            }
            // Once more than 4096 items are waiting, new entries are dropped without notice, which
            // caps memory if the consumer falls behind or has stopped.
            if (loggerQueue.Count > 4096)
            {
                return;
            }
            loggerQueue.Add(new LoggerRow { Time = time, ClientIP = clientIP, RequestMethod = requestMethod, DLLName = dllName, ProcessCost = processCost, LogType = logType, LogMessage = logMessage });
        }

        /// <summary>
        /// 添加日志，日志由后台线程写入数据库。
        /// </summary>
        /// <param name="requestMethod">操作名称</param>
        /// <param name="dllName">程序集名称</param>
        /// <param name="processCost">耗时</param>
        /// <param name="logType">日志类型[DEBUG, ERROR]</param>
        /// <param name="logMessage">日志信息</param>
        public static void Append(string requestMethod, string dllName, double processCost, string logType, string logMessage, string clientIP = "")
        {
            // Stamps the entry with the local time of the call.
            Append(DateTime.Now, requestMethod, dllName, processCost, logType, logMessage, clientIP);
        }

        #endregion

        #region Transfer Data from main database to our history database
        /// <summary>
        /// 用计时器，“等待一段时间，执行清理日志”
        /// </summary>
        private static void StartDelivery()
        {
            //启动计时器
            timerDelivery = new Timer((state) =>
            {
                DateTime now = DateTime.Now;
                // The callback runs about every 30 seconds, so within the 00:00 minute it can
                // queue the command twice; a second Deliver finds nothing older than
                // SeparationTime and only deletes and vacuums.
                if (now.Hour == 0 && now.Minute == 0)
                {
                    // The command goes through the log queue, not straight to Deliver, so it runs
                    // on the consumer thread that owns the main connection. Once Stop has completed
                    // the queue, the command is skipped.
                    try
                    {
                        loggerQueue.Add(new LoggerCommand() { Command = "Deliver" });				//在日志队列中插入一条“清理日志”日志
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                //日志服务可用，则计时30秒后，启动此计时器
                if (_avalible)
                {
                    // Period -1 makes the timer one-shot; each callback arms the next run 30
                    // seconds later, so callbacks never overlap.
                    timerDelivery.Change(30000, -1);
                }
            });
            if (_avalible)
                timerDelivery.Change(30000, -1);								//30000 =  30秒
        }
		
		/// <summary>
		/// 分发历史数据到历史数据库
		/// </summary>
		/// <param name="mainConnection">RunSqlite中创建</param>
		public static void Deliver(SQLiteConnection mainConnection)
		{
			// Deliver works backwards one calendar month per loop pass, copying rows into that
			// month's history file, and deletes from MAIN only after no rows remain before the
			// current month boundary.
			_isDelivering = true;
			try
			{

				//Step 1: Select data from Main table to a defined history table
				DateTime separateTime = SeparationTime;
				// Moving upper bound (exclusive) of the range still to copy; it starts at
				// SeparationTime and steps back to the first day of each earlier month.
				DateTime deliverEnd = separateTime;

				//每次转一个月的数据
				while (true)
				{
					//Step 2: Check if there is data need to be deliver
					using (SQLiteCommand mainCountCommand = mainConnection.CreateCommand())
					{
						// Times are stored as milliseconds since 1970 UTC, so both bounds are
						// converted the same way before comparing.
						mainCountCommand.CommandText = "SELECT COUNT(ID) FROM MAIN WHERE MAIN.请求时间 < " + deliverEnd.ToMilliseconds1970();
						if (Convert.ToInt32(mainCountCommand.ExecuteScalar()) < 1)
						{
							// Reached only when the loop has nothing left to copy; an exception
							// during copying skips this delete, and the rows stay in MAIN.
							mainCountCommand.CommandText = "DELETE FROM MAIN WHERE MAIN.请求时间 < " + separateTime.ToMilliseconds1970();
							mainCountCommand.ExecuteNonQuery();
							// Frees the file space left by the deleted rows.
							mainCountCommand.CommandText = "VACUUM";
							mainCountCommand.ExecuteNonQuery();
							break;
						}
					}

					//Step 3: Transfer data batch by batch
					DateTime transferBegin = deliverEnd.Subtract(TimeSpan.FromDays(1));			//deliverEnd往前1天
					// Going back one day makes a bound on the 1st pick the month before: from the
					// 4th the pass covers the 1st to the 4th of the same month, and from the 1st
					// it covers the whole previous month, after which deliverEnd becomes that
					// month's 1st.
					DateTime historyDate = new DateTime(transferBegin.Year, transferBegin.Month, 1); //transferBegin 年月 + 一月的第一天
					// For example, a historyDate in March of some year gives
					// CityServerLogHis_yyyy03.db for that year.
					string hisDbPath = GetHistoryDbPath(historyDate);								//Path\Log\CityServerLogHis_月份.db

					//presume a history table exists
					if (!InitializeSqlite(hisDbPath))												//创建历史库框架——“设计表单”
					{
						throw new Exception("无法初始化历史日志数据库: " + hisDbPath);
					}
					using (var cnn = OpenDbConnection(hisDbPath))
					{
						// All inserts for one month go into a single transaction, committed only
						// after the reader is exhausted.
						using (var hisTrans = cnn.BeginTransaction())
						{
							//Setp 3.2: Insert into history database table
							using (SQLiteCommand mainDataCommand = mainConnection.CreateCommand())
							{
								// Half-open range from historyDate (inclusive) to deliverEnd
								// (exclusive), so consecutive passes neither overlap nor skip
								// rows.
								mainDataCommand.CommandText = string.Format("SELECT 请求时间,客户端IP,操作名,模块名,响应耗时,日志类型,描述 FROM MAIN WHERE MAIN.请求时间 < {0} AND MAIN.请求时间 >= {1} ORDER BY MAIN.请求时间 ASC",
											deliverEnd.ToMilliseconds1970(), historyDate.ToMilliseconds1970());
								//begin transfer data in read mode
								using (SQLiteDataReader dataReader = mainDataCommand.ExecuteReader())
								{
									while (dataReader.Read())
									{
										// The ID column is not copied; the history table assigns
										// its own AUTOINCREMENT IDs.
										using (SQLiteCommand hisDataCommand = cnn.CreateCommand())
										{
											hisDataCommand.CommandText = string.Format("INSERT INTO MAIN (请求时间,客户端IP,操作名,模块名,响应耗时,日志类型,描述)VALUES (@请求时间, @客户端IP, @操作名, @模块名, @响应耗时, @日志类型, @描述)");
											hisDataCommand.Parameters.AddWithValue("@请求时间", dataReader.GetInt64(0));
											hisDataCommand.Parameters.AddWithValue("@客户端IP", dataReader[1]);
											hisDataCommand.Parameters.AddWithValue("@操作名", dataReader[2]);
											hisDataCommand.Parameters.AddWithValue("@模块名", dataReader[3]);
											hisDataCommand.Parameters.AddWithValue("@响应耗时", dataReader[4]);
											hisDataCommand.Parameters.AddWithValue("@日志类型", dataReader[5]);
											hisDataCommand.Parameters.AddWithValue("@描述", dataReader[6]);
											hisDataCommand.ExecuteNonQuery();
										}
									}
								}
							}
							// An exception before this line disposes the transaction without
							// committing, so that month's history file gets none of the rows.
							hisTrans.Commit();
						}
					}


					//step 5:
					deliverEnd = historyDate;
				}
			}
			catch
			{
				//do nothing
			}
			finally
			{
				// Cleared even when an exception has ended the transfer.
				_isDelivering = false;
			}
		}

        /// <summary>
        /// 由Path设置SQLiteConnection
        /// </summary>
        /// <param name="dbPath">数据库（配置）路径（文件名）</param>
        /// <returns></returns>
        public static SQLiteConnection CreateDbConnection(string dbPath)
        {
            // Only builds the connection; callers open it themselves or use OpenDbConnection.
            return new SQLiteConnection(string.Format("Data Source={0}", dbPath));
        }
        /// <summary>
        /// CreateDbConnection 并Open()
        /// </summary>
        /// <param name="dbPath"></param>
        /// <returns></returns>
        public static SQLiteConnection OpenDbConnection(string dbPath)
        {
            // The caller owns the returned open connection and must dispose it.
            var cnn = CreateDbConnection(dbPath);
            cnn.Open();
            return cnn;
        }

        /// <summary>
        /// 以日志分库的类型区分，得到日志库默认名
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private static string GetHistoryDbPath(DateTime date)
        {
            // One file per month, named by the year and month of the date, for example 202403 for
            // March of that year.
            return Path.Combine(BaseDirectory, "Log", string.Format("CityServerLogHis_{0:yyyyMM}.db", date));
        }

        /// <summary>
        /// Returns true when the MAIN table exists or was created, and false on any exception.
        /// Existing tables are left as they are.
        /// </summary>
        private static bool InitializeSqlite(string dbPath)
        {
            try
            {
                using (SQLiteConnection cnn = CreateDbConnection(dbPath))
                {
                    cnn.Open();
                    bool isTableExists = false;

                    //检查是否存在
                    using (SQLiteCommand tableTestCommand = cnn.CreateCommand())
                    {
                        tableTestCommand.CommandText = "SELECT NAME FROM sqlite_master WHERE type='table' AND NAME = 'MAIN'";
                        // ExecuteScalar returns null when no row matches, which means the table is
                        // missing.
                        isTableExists = (tableTestCommand.ExecuteScalar() != null);
                    }

                    //不存在就创新建
                    if (!isTableExists)
                    {
                        using (SQLiteCommand createTableCommand = cnn.CreateCommand())
                        {
                            // Request time is stored as INT64 milliseconds since 1970 UTC, and
                            // response time as REAL.
                            createTableCommand.CommandText = "CREATE TABLE 'MAIN' ('ID' INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,'请求时间'  INT64,'客户端IP'  TEXT,'操作名'  TEXT,'模块名'  TEXT,'响应耗时'  REAL,'日志类型'  TEXT,'描述'  TEXT)";
                            createTableCommand.ExecuteNonQuery();
                        }
                        using (SQLiteCommand createIndexCommand = cnn.CreateCommand())
                        {
                            // Indexes the request time that Deliver uses in its range queries.
                            createIndexCommand.CommandText = "CREATE INDEX 'IDX_REQUEST_TIME' ON 'MAIN' ('请求时间' DESC)";
                            createIndexCommand.ExecuteNonQuery();
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the single consumer that owns the only main-database connection used for writing;
        /// inserts and Deliver runs therefore never run at the same time.
        /// </summary>
        private static void RunSqlite()
        {
            Action LoggerProcessor = () =>
            {
                try
                {
                    // The connection stays open until the queue is completed and drained, or until
                    // an exception leaves the outer try.
                    using (SQLiteConnection cnn = CreateDbConnection(_dbPath))
                    {
                        cnn.Open();
                        // Runs one transfer at startup, before any queued entry is written.
                        Deliver(cnn);
                        // Blocks while the queue is empty and ends after Stop calls CompleteAdding
                        // and the queue is empty.
                        foreach (var ld in loggerQueue.GetConsumingEnumerable())
                        {
                            if (ld is LoggerCommand)
                            {
                                // Commands other than "Deliver" are taken from the queue and
                                // ignored.
                                switch ((ld as LoggerCommand).Command)
                                {
                                    case "Deliver":
                                        Deliver(cnn);
                                        break;
                                }
                            }
                            else
                            {
                                // A failed insert loses only that entry; the loop goes on with the
                                // next item.
                                try
                                {
                                    if (ld is LoggerRow)
                                    {
                                        LoggerRow dataLog = ld as LoggerRow;
                                        using (SQLiteCommand command = cnn.CreateCommand())
                                        {
                                            command.CommandText = string.Format("INSERT INTO MAIN (请求时间, 客户端IP, 操作名, 模块名, 响应耗时, 日志类型, 描述)VALUES (@请求时间, @客户端IP, @操作名, @模块名, @响应耗时, @日志类型, @描述)");
                                            // Stored as milliseconds since 1970 UTC, the same form
                                            // Deliver compares against.
                                            command.Parameters.AddWithValue("@请求时间", dataLog.Time.ToMilliseconds1970());
                                            command.Parameters.AddWithValue("@客户端IP", dataLog.ClientIP);
                                            command.Parameters.AddWithValue("@操作名", dataLog.RequestMethod);
                                            command.Parameters.AddWithValue("@模块名", dataLog.DLLName);
                                            command.Parameters.AddWithValue("@响应耗时", dataLog.ProcessCost);
                                            command.Parameters.AddWithValue("@日志类型", dataLog.LogType);
                                            // A null message is stored as an empty string; other
                                            // null fields are passed on as they are.
                                            command.Parameters.AddWithValue("@描述", dataLog.LogMessage == null ? "" : dataLog.LogMessage);
                                            command.ExecuteNonQuery();
                                        }
                                    }
                                }
                                catch
                                {
                                    //process next item
                                }
                            }
                        }
                    }
                }
                catch
                {
                    //swallow tread busy exception
                }
            };
            // Runs the consumer asynchronously; the returned IAsyncResult is what Stop waits on.
            dequeueAsyncResult = LoggerProcessor.BeginInvoke(null, null);
        }

        /// <summary>
        /// BaseDirectory normally ends with a separator, so the first GetParent only strips it; the
        /// result is the folder that contains the application folder, for example ...\Site\bin\
        /// gives ...\Site.
        /// </summary>
        private static string BaseDirectory
        {
            get
            {
                return Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            }
        }

        /// <summary>
        /// Converts to UTC first, so Local and Unspecified times are treated as local time; one
        /// second after the epoch gives 1000, and Convert.ToInt64 rounds the fractional
        /// milliseconds.
        /// </summary>
        private static long ToMilliseconds1970(this DateTime time)
        {
            DateTime d1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64((time.ToUniversalTime() - d1970).TotalMilliseconds);
        }
        #endregion

        /// <summary>
        /// Reads ConfCenter\app.xml with comments skipped and rethrows any failure with the file
        /// path added to the message.
        /// </summary>
        private static XmlDocument Load()
        {
            var doc = new XmlDocument();														//定义文件指针
            try
            {
                var settings = new XmlReaderSettings{IgnoreComments = true };

                using (var reader = XmlReader.Create(ConfigCenter + "\\app.xml", settings))         
                {
                    doc.Load(reader); 
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "，文件路径：" + ConfigCenter + "\\app.xml");
            }
            return doc;
        }
        /// <summary>
        /// Evaluates an XPath expression against app.xml and throws if nothing matches.
        /// </summary>
        internal static string GetStringInstance(string selectPattern)							
        {
            //获取select单结点或filter单功能
            var resDesInfo = string.Empty;
            var resNode = doc.SelectSingleNode(selectPattern);
            if (resNode != null)	//find res node
            {
                // InnerXml returns any child markup as text, not only the plain value.
                return resNode.InnerXml;    //得到动态链接库中定义的服务的描述信息
            }

            throw new Exception("没有获取到解决方案名称");
        }
        #region 数据库连接添加start
        /// <summary>
        /// 解决方案名称
        /// </summary>
        public static string SolutionName
        {
            get
            {
                // Read again from the loaded document on every access.
                return GetStringInstance("/configuration/solutionname");   //configuration下的solutionname【可以在外面传一个路径进来，取到解决方案名称】
            }
        }
        /// <summary>
        /// 连接数据库配置文件路径
        /// </summary>
        public static string ConfigCenter
        {
            get
            {
                // Built as a string with a backslash separator.
                return BaseDirectory + "\\ConfCenter";
            }
        }

        /// <summary>
        /// 从指定的解决方案配置中连接字符串
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, ConnectionItem> LoadDic()
        {
            // Maps each child element name of the root of
            // ConfCenter\<SolutionName>\ConnectionString.xml to its text and first attribute.
            var result = new Dictionary<string, ConnectionItem>();

            // A missing file or XML that fails to load throws, and the exception escapes static
            // initialization.
            string connectionString = ConfigCenter + "\\" + SolutionName + "\\ConnectionString.xml";        //解决方案的数据库连接字符串
            if (!File.Exists(connectionString))
            {
                throw new Exception("数据库配置文件不存在：" + connectionString);
            }

            XDocument document = null;
            try
            {
                //解析xml文件，得到各解决方案的数据库连接字符串
                document = XDocument.Load(connectionString);
            }
            catch (Exception ex)
            {
                throw new Exception("数据库配置文件加载失败，文件是：" + connectionString + "，错误信息是：" + ex.Message);
            }
            // Elements are read in document order; this matters for the encrypted flag below.
            foreach (var item in document.Root.Elements())
            {
                var connectionItem = new ConnectionItem();
                connectionItem.connString = item.Value;                     //连接字符串xxxx.Server=xxx.
                // Takes the first attribute, whatever its name; an element without attributes
                // gets no database type.
                connectionItem.dbType = item.FirstAttribute == null ? null : item.FirstAttribute.Value;          //数据类型SqlServer
                // An element named encrypted with the text true is a switch, not an entry: it
                // turns on Base64 decoding for the elements after it only.
                if (item.Name.LocalName == "encrypted" && connectionItem.connString == "true")
                {
                    _isEncrypted = true;
                }
                else
                {
                    //Base64稍微解密一下, 此方法能防止直接查看数据库连接字符串, 但是依旧能通过
                    //看内存得到数据库连接字符串
                    if (_isEncrypted)
                        connectionItem.connString = Base64Encode(connectionItem.connString);
                    // For a repeated element name, the first one is kept.
                    if (!result.ContainsKey(item.Name.LocalName))			//key为模块名
                        result.Add(item.Name.LocalName, connectionItem);	//连接字符串 = 或者 数据库类型=，对应模块和字符串
                }
            }
            return result;
        }
   
        /// <summary>
        /// 工作流数据库连接字符串
        /// </summary>
        public static string WorkflowConnectionString
        {
            get
            {
                // Returns null when appSettings has no ConnectionString key.
                return ConfigurationManager.AppSettings["ConnectionString"];
            }
        }

        /// <summary>
        /// mongodb数据库连接字符串
        /// </summary>
        public static string MongoConnectionString
        {
            get
            {
                try
                {
                    // Any failure, such as a missing appSettings key or an unreachable server,
                    // gives an empty string instead of an exception.
                    return GetMongodbUrl().Replace(";", "&");
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// 获取mongodbUrl
        /// </summary>
        /// <returns></returns>
        public static string GetMongodbUrl()
        {
            //获取当前引擎连接的数据库对象
            using (SqlConnection sqlConnection = new SqlConnection(WorkflowConnectionString))
            {
                sqlConnection.Open();
                using (SqlCommand command = sqlConnection.CreateCommand())
                {
                    command.CommandText = "select nodevalue from SYSDATADICTIONARY where nodename = '文件服务器地址' and PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='通用配置' AND PARENTID=-1)";
                    // The query returns the value of the child named '文件服务器地址' under the top-level
                    // node '通用配置' (PARENTID -1), or an empty string if there is no row, with
                    // semicolons turned into ampersands.
                    return command.ExecuteScalar() == null ? "" : command.ExecuteScalar().ToString().Replace(";", "&");
                }
            }
        }
        /// <summary>
        /// Despite its name, this converts text to Base64 using Encoding.Default, and only while
        /// _isEncrypted is set; otherwise the input comes back unchanged.
        /// </summary>
        public static string Base64Decode(string text)
        {
            if (_isEncrypted)
            {
                try
                {
                    byte[] bts = System.Text.Encoding.Default.GetBytes(text);
                    text = System.Convert.ToBase64String(bts);
                }
                catch (Exception)
                {
                }
            }
            return text;
        }

        /// <summary>
        /// Despite its name, this decodes Base64 back to text with Encoding.Default; input that is
        /// not valid Base64 is returned unchanged.
        /// </summary>
        public static string Base64Encode(string text)
        {
            if (_isEncrypted)
            {
                try
                {
                    byte[] bts = System.Convert.FromBase64String(text);
                    text = System.Text.Encoding.Default.GetString(bts);
                }
                catch (Exception)
                {

                }
            }
            return text;
        }

        /// <summary>
        /// 写日志
        /// </summary>
        public static void WriteLog(string msg)
        {
            // Appends one line with a timestamp prefix to a daily file in CityInterface\logs,
            // placed under the same parent folder as BaseDirectory; all errors are ignored.
            msg = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + msg + Environment.NewLine;
            string logParent = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            string logDir = Path.Combine(logParent, "CityInterface", "logs");

            try
            {
                if (!Directory.Exists(logDir))
                {
                    Directory.CreateDirectory(logDir);
                }

                // One file per day, for example 20240315.log.
                string logFile = Path.Combine(logDir, DateTime.Now.ToString("yyyyMMdd") + ".log");
                File.AppendAllText(logFile, msg);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        public static void WriteLog(string msg, string fileName)
        {
            msg = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + msg + Environment.NewLine;
            string logParent = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            string logDir = Path.Combine(logParent, "CityInterface", "logs");

            try
            {
                if (!Directory.Exists(logDir))
                {
                    Directory.CreateDirectory(logDir);
                }

                // Same as the daily overload, but the caller chooses the file name; the .log
                // extension is added.
                string logFile = Path.Combine(logDir, fileName + ".log");
                File.AppendAllText(logFile, msg);
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// One entry of the ConnectionString.xml map: the connection text and the value of the
        /// element's first attribute.
        /// </summary>
        public class ConnectionItem
        {
            public string connString;
            public string dbType;
        }
        /// <summary>
        /// Log record shape keyed by a MongoDB ObjectId, with every other value held as a string.
        /// </summary>
        public class ServiceLogItem
        {
            public MongoDB.Bson.ObjectId _id;
            public string logTime;
            public string IP;
            public string operation;
            public string module;
            public string useTime;
            public string logType;
            public string type;
            public string description;
        }
        #endregion
    }
}
