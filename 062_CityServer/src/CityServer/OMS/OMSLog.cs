/*
 * Records operation-log rows in a SQLite file, and uses a dated text log for setup messages and
 * for failed inserts. The two-argument WriteLog checks the RecordOperationLog flag, takes its
 * caller's method name from the stack and inserts a row on the calling thread. The three-argument
 * WriteLog reads the client IP on the calling thread, then runs the same insert in WriteLogMethod
 * through a delegate's BeginInvoke. Both insert paths lock on the LockClass type, so writes to the
 * shared database file are serialised. InitOperationDB backs up and deletes any existing database,
 * then copies in a fresh one from the resource folder.
 */
using DataProcess;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.XPath;
using CityServer.Lawer;

namespace CityServer.OMS
{
    /// <summary>
    /// 操作日志记录。
    /// </summary>
    public class OperationLoger
    {
        /// <summary>
        /// 保存操作日志。
        /// </summary>
        /// <param name="index">日志标识。</param>
        /// <param name="message">日志信息。</param>
        public static void WriteLog(string index, string message)
        {
            //判断是否需要记录操作日志
            if (OMSState.state["RecordOperationLog"] == "1")
            {
                // Locking on typeof(LockClass) gives one process-wide lock, shared with
                // WriteLogMethod, so only one insert uses the SQLite file at a time.
                lock (typeof(LockClass))
                {
                    try
                    {
                        //去空处理
                        if (message == null)
                            message = "";

                        //测试用的东西
                        bool test = false;
                        // With test set to false the insert always runs; setting it to true skips
                        // the insert but still passes through the lock.
                        if (!test)
                        {
                            //创建数据库连接类实例
                            SQLiteHelper sqldata = new SQLiteHelper(OMSFile.fileOMSOperationLog);

                            //获取调用这个方法方法的名字
                            StackTrace ss = new StackTrace();
                            // Frame 0 is WriteLog itself, so frame 1 is the method that called it;
                            // that name is stored in the Function column.
                            string fn = ss.GetFrame(1).GetMethod().Name;

                            //截取content的部分内容
                            string shortContent = message.Length > 100 ? message.Substring(0, 100) : message;
                            // Only the first 100 characters are kept: a 150-character message
                            // gives 100 characters plus "…", while a message of exactly 100
                            // characters is kept whole with no mark.
                            if (shortContent.Length != message.Length)
                                shortContent += "…";

                            //添加单引号的转义，把<换为“< ”
                            message = message.Replace("'", "''");
                            // Truncation happens before escaping, so a doubled quote pair is never
                            // split, though doubling can make ShortInfo longer than 101
                            // characters; "<" becomes "< " only in the short text.
                            shortContent = shortContent.Replace("'", "''").Replace("<", "< ");

                            // Values are formatted into the statement text rather than bound as
                            // parameters, so each string column must already have its quotes
                            // doubled. ID is null so SQLite assigns it, Stack is always null, and
                            // LogTime uses the sortable yyyy-MM-ddTHH:mm:ss form.
                            sqldata.ExecuteNonQuery(string.Format("insert into OperationLog(ID,LogTime,IP,Function,Label,ShortInfo,Info,Stack) values(null, '{0}','{1}','{2}','{3}','{4}','{5}',null)"
                                , DateTime.Now.ToString("s"), EscapeSql(Utility.GetClientIP()), EscapeSql(fn), EscapeSql(index), shortContent, message));
                        }
                    }
                    catch (Exception error)
                    {
                        //去空处理
                        if (message == null)
                            message = "";

                        //获取调用这个方法方法的名字
                        StackTrace ss = new StackTrace();
                        // If the exception was thrown after message was escaped in the try block,
                        // message here already holds the escaped text, and its quotes are doubled
                        // again.
                        string fn = ss.GetFrame(1).GetMethod().Name;

                        //截取content的部分内容
                        string shortContent = message.Length > 100 ? message.Substring(0, 100) : message;
                        if (shortContent.Length != message.Length)
                            shortContent += "…";

                        //添加单引号的转义，把<换为“< ”
                        message = message.Replace("'", "''");
                        shortContent = shortContent.Replace("'", "''").Replace("<", "< ");

                        string sqlStr = string.Format("insert into OperationLog(ID,LogTime,IP,Function,Label,ShortInfo,Info,Stack) values(null, '{0}','{1}','{2}','{3}','{4}','{5}',null)"
                                , DateTime.Now.ToString("s"), EscapeSql(Utility.GetClientIP()), EscapeSql(fn), EscapeSql(index), shortContent, message);
                        // The failure goes to the dated text log together with the rebuilt
                        // statement, so the row that was lost can still be read there.
                        Log_OperationLog("OMSLog.cs-WriteLog-记录操作日志时遇到错误1：" + error.Message + "。执行的SQL语句是：" + sqlStr + "\r\n");
                    }
                }
            }
        }

        /// <summary>
        /// 保存操作日志（需要用到异步方法时调用该函数）。
        /// serviceName代表服务名。
        /// </summary>
        /// <param name="serviceName">服务名。</param>
        /// <param name="index">日志标识。</param>
        /// <param name="message">日志信息。</param>
        public static void WriteLog(string serviceName, string index, string message)
        {
            //判断是否需要记录操作日志
            if (OMSState.state["RecordOperationLog"] == "1" || (OMSState.state["RecordOperationLog"] == "0" && OperationLoger.IsModifyService(serviceName)))
            {
                // The IP travels to WriteLogMethod as an argument, because the async body runs on
                // another thread.
                string IP = Utility.GetClientIP();//必须在该异步函数外获取ip，不然抛出异常

                // Flag "1" logs every service, and flag "0" logs only those that IsModifyService
                // accepts; any other flag value logs nothing.
                MyDelegate myDelegate = new MyDelegate(WriteLogMethod);
                // BeginInvoke returns at once and WriteLogMethod runs on a pool thread; the
                // IAsyncResult is not used and WriteLogCallback is empty, so WriteLogMethod
                // handles its own errors.
                IAsyncResult ar = myDelegate.BeginInvoke(IP, serviceName, index, message, WriteLogCallback, "Callback Param");
            }
        }

        /// <summary>
        /// 判断是否是会产生数据扰动的服务。
        /// </summary>
        /// <param name="serviceName">服务名。</param>
        /// <returns>相应操作的类别。</returns>
        private static bool IsModifyService(string serviceName)
        {
            // A name containing "CM_" anywhere counts as a read-only service and is not logged.
            if (serviceName.Contains("CM_"))//过滤检视服务
                return false;

            if (serviceName.Contains('_'))
            {
                int index = serviceName.LastIndexOf('_');//最后一个下划线的位置
                // With "A_Go" the length is 4 and the index is 1, so 4-1-1=2 is less than 3 and
                // the service is treated as non-modifying.
                if (serviceName.Length - index - 1 < 3)//检查后面是否还有更多字符
                    return false;

                // For "Pipe_GetList" the three characters after the last underscore are "Get",
                // giving false; "Pipe_SetList" gives true. The comparison is case-sensitive.
                if (serviceName.Substring(serviceName.LastIndexOf('_') + 1, 3) == "Get")//后面是Get，是检索服务
                    return false;
                else
                    return true;
            }
            else//不包含下划线
            {
                // Names with no underscore count as modifying and are logged under flag "0".
                return true;
            }
        }

        /// <summary>
        /// 保存操作日志（需要用到异步方法时调用）。
        /// </summary>
        /// <param name="index">日志标识。</param>
        /// <param name="message">日志信息。</param>
        public static void WriteLogMethod(string IP, string serviceName, string index, string message)
        {
            // This is the same lock as the synchronous WriteLog, so async and sync inserts never
            // overlap.
            lock (typeof(LockClass))
            {
                try
                {
                    //去空处理
                    if (message == null)
                        message = "";

                    //创建数据库连接类实例
                    SQLiteHelper sqldata = new SQLiteHelper(OMSFile.fileOMSOperationLog);

                    //截取content的部分内容
                    string shortContent = message.Length > 100 ? message.Substring(0, 100) : message;
                    // This path appends "……" where the synchronous path appends "…".
                    if (shortContent.Length != message.Length)
                        shortContent += "……";

                    //添加单引号的转义，把<换为“< ”
                    shortContent = shortContent.Replace("'", "''").Replace("<", "< ");
                    message = message.Replace("'", "''");

                    // The Function column holds serviceName here, not a method name taken from the
                    // stack.
                    sqldata.ExecuteNonQuery(string.Format("insert into OperationLog(ID,LogTime,IP,Function,Label,ShortInfo,Info,Stack) values(null, '{0}','{1}','{2}','{3}','{4}','{5}',null)"
                        , DateTime.Now.ToString("s"), EscapeSql(IP), EscapeSql(serviceName), EscapeSql(index), shortContent, message));
                }
                catch (Exception error)
                {
                    //去空处理
                    if (message == null)
                        message = "";

                    //截取content的部分内容
                    string shortContent = message.Length > 100 ? message.Substring(0, 100) : message;
                    if (shortContent.Length != message.Length)
                        shortContent += "……";

                    //添加单引号的转义，把<换为“< ”
                    message = message.Replace("'", "''");
                    shortContent = shortContent.Replace("'", "''").Replace("<", "< ");

                    string sqlStr = string.Format("insert into OperationLog(ID,LogTime,IP,Function,Label,ShortInfo,Info,Stack) values(null, '{0}','{1}','{2}','{3}','{4}','{5}',null)"
                                        , DateTime.Now.ToString("s"), EscapeSql(IP), EscapeSql(serviceName), EscapeSql(index), shortContent, message);
                    // The tag "错误2" tells these failures apart from the synchronous path's "错误1".
                    Log_OperationLog("OMSLog.cs-WriteLog-记录操作日志时遇到错误2：" + error.Message + "。执行的SQL语句是：" + sqlStr + "\r\n");
                }
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号。
        /// </summary>
        /// <param name="value">原始字符串。</param>
        /// <returns>转义后的字符串。</returns>
        private static string EscapeSql(string value)
        {
            // A null value stays null, and string.Format renders null as empty, so the column gets
            // ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 异步的调用结束函数。
        /// </summary>
        /// <param name="data"></param>
        public static void WriteLogCallback(IAsyncResult data)
        {
        }

        #region 操作日志数据库

        /// <summary>
        /// 初始化操作日志数据库。
        /// </summary>
        public static void InitOperationDB(string message)
        {
            // Each step is written to the text log, so a failure shows which step was reached; any
            // exception is caught and logged.
            try
            {
                Log_OperationLog("提示信息：" + message);

                Log_OperationLog("检查日志文件是否存在");
                if (File.Exists(OMSFile.fileOMSOperationLog))
                {
                    Log_OperationLog("日志文件存在，开始备份");

                    //工具信息
                    string month = DateTime.Now.Month.ToString().PadLeft(2, '0');
                    string day = DateTime.Now.Day.ToString().PadLeft(2, '0');
                    string hour = DateTime.Now.Hour.ToString().PadLeft(2, '0');
                    string minute = DateTime.Now.Minute.ToString().PadLeft(2, '0');
                    string second = DateTime.Now.Second.ToString().PadLeft(2, '0');

                    //时间戳
                    string year = DateTime.Now.Year.ToString();
                    // The stamp has the form yyyy-MM-dd_HH-mm-ss, and each part is a separate read
                    // of DateTime.Now.
                    string timeSpan = year + "-" + month + "-" + day + "_" + hour + "-" + minute + "-" + second;

                    //执行备份
                    string fileBackup = OMSPath.pathOMSLog + "OMSOperationLog_back_" + timeSpan + ".sqlite";
                    // This copy does not overwrite, so a backup with the same second-level name
                    // throws; the delete and the fresh copy are then skipped and the error is
                    // logged.
                    File.Copy(OMSFile.fileOMSOperationLog, fileBackup);
                    Log_OperationLog("完成日志文件备份，备份文件是：" + fileBackup);

                    Log_OperationLog("开始删除日志文件");
                    File.Delete(OMSFile.fileOMSOperationLog);
                    Log_OperationLog("完成日志文件删除");
                }
                else
                {
                    Log_OperationLog("日志文件不存在");
                }

                Log_OperationLog("开始创建操作日志数据库文件");
                // Overwrite is true. pathOMSResource resolves the OMS folder, which throws when
                // zero or several clients are found, and that error lands in the catch.
                System.IO.File.Copy(OMSPath.pathOMSResource + "OMSOperationLog.sqlite",
                    OMSFile.fileOMSOperationLog, true);
                Log_OperationLog("完成创建操作日志数据库文件\r\n");
            }
            catch (Exception error)
            {
                Log_OperationLog("创建日志文件时遇到错误:" + error.Message + "\r\n");
            }
        }

        #endregion

        #region 文本日志

        /// <summary>
        /// 记录操作日志。
        /// </summary>
        /// <param name="message">日志的信息。</param>
        public static void Log_OperationLog(string message)
        {
            // Every error is swallowed, so text logging never throws into callers, including the
            // catch blocks above.
            try
            {
                // There is one file per day under pathOMSLog, named
                // Log_OMSOperationLog_yyyy_MM_dd.log.
                string LogFile = string.Format(@"{0}\Log_OMSOperationLog_{1:yyyy}_{1:MM}_{1:dd}.log", OMSPath.pathOMSLog, System.DateTime.Now);
                // FileMode.Append creates the file if it is missing, but the folder must already
                // exist, or the write fails silently.
                using (FileStream fileStream = new FileStream(LogFile, FileMode.Append))
                {
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        // Each line is stamped with the time of day to the millisecond.
                        writer.WriteLine("[{0:HH:mm:ss.fff}] {1}", System.DateTime.Now, message);
                        writer.Close();
                    }
                }
            }
            catch { }
        }

        #endregion
    }

    /// <summary>
    /// LockClass has no members; only its Type object is used, as the shared lock target.
    /// </summary>
    public class LockClass
    {

    }
}
