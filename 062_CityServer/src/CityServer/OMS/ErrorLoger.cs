/*
 * Records OMS errors in two places: WriteLog inserts a row into the ErrorLog table of the SQLite
 * database at OMSFile.fileOMSErrorLog, and Log_ErrorLog appends a timestamped line to a daily text
 * file under OMSPath.pathOMSLog. When the database insert fails, WriteLog falls back to the text
 * file, and InitErrorDB reports each of its own steps there too. InitErrorDB rebuilds the database
 * by backing up the current file, deleting it and copying a fresh one from the OMS resource
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Peldavia.MapGISCitySvr;
using Peldavia.MapGISCitySvr.Lawer;
using System.IO;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.Web;

namespace CityServer.OMS
{
    public class ErrorLoger
    {
        #region 方法

        public static void WriteLog(string index, string message)
        {
            // All callers serialize on one shared lock object, so rows are inserted one at a time.
            lock (typeof(LockClass))
            {
                try
                {
                    if (message == null)
                        message = "";
                    bool consoleMode = false;
                    if (!consoleMode)
                    {
                        SQLiteHelper sh = new SQLiteHelper(OMSFile.fileOMSErrorLog);
                        System.Diagnostics.StackTrace ss = new System.Diagnostics.StackTrace();
                        // Frame 1 is the method that called WriteLog; its name goes into the
                        // Function column, and the full stack text goes into Stack.
                        string Function = ss.GetFrame(1).GetMethod().Name;

                        //ShotInfo数据，截断到100
                        string shotInfo = message.Length > 100 ? message.Substring(0, 100) : message;
                        // A 150-character message keeps its first 100 characters plus an ellipsis,
                        // 101 in all; a message of 100 characters or fewer is used unchanged.
                        if (shotInfo.Length != message.Length)
                            shotInfo += "…";

                        //处理英文引号'，在sql中把'2替换成''，这样在英文引号''里的'英文引号'2能显示正常
                        message = message.Replace("'", "''");
                        shotInfo = shotInfo.Replace("'", "''");
                        // Every value placed inside quotes in the SQL text has its single quotes
                        // doubled, including the label, client IP and stack, because the statement
                        // is built by string formatting.
                        string label = (index ?? "").Replace("'", "''");
                        string clientIP = (Utility.GetClientIP() ?? "").Replace("'", "''");
                        string stack = ss.ToString().Replace("'", "''");

                        // LogTime uses the sortable "s" format, yyyy-MM-ddTHH:mm:ss, in local
                        // time.
                        sh.ExecuteNonQuery(string.Format("insert into ErrorLog(ID,LogTime,IP,Function,Label,ShortInfo,Info,Stack) values(null, '{0}','{1}','{2}','{3}','{4}','{5}','{6}')", 
                            DateTime.Now.ToString("s"), clientIP, Function, label, shotInfo, message, stack));
                    }
                }
                catch (Exception exception)
                {
                    // On the fallback path the same insert statement is rebuilt only so it can be
                    // written to the text log with the exception message; nothing is retried
                    // against the database.
                    if (message == null)
                        message = "";
                    System.Diagnostics.StackTrace ss = new System.Diagnostics.StackTrace();
                    string Function = ss.GetFrame(1).GetMethod().Name;

                    string shotInfo = message.Length > 100 ? message.Substring(0, 100) : message;
                    if (shotInfo.Length != message.Length)
                        shotInfo += "…";

                    //处理英文引号'，在sql中把'2替换成''，这样在英文引号''里的'英文引号'2能显示正常
                    message = message.Replace("'", "''");
                    shotInfo = shotInfo.Replace("'", "''");

                    string str = string.Format("insert into ErrorLog(ID,LogTime,IP,Function,Label,ShortInfo,Info,Stack) values(null, '{0}','{1}','{2}','{3}','{4}','{5}','{6}')", DateTime.Now.ToString("s"), Utility.GetClientIP(), Function, index, shotInfo, message, ss.ToString());
                    Log_ErrorLog("OMSLog.cs-WriteLog-记录错误日志时遇到错误：" + exception.Message + "。执行的SQL语句是：" + str + "\r\n");
                }
            }
        }

        /// <summary>
        /// 异常错误库初始化,创建日志数据库
        /// </summary>
        public static void InitErrorDB(string message)
        {
            #region 备份并创建日志数据库
            // Any failure in the backup, delete or copy steps jumps to the single catch and skips
            // every later step. For example, File.Copy without overwrite throws when a backup with
            // the same second-resolution name already exists, and then the old database is neither
            // deleted nor replaced.
            try
            {
                Log_ErrorLog("提示信息：" + message);
                Log_ErrorLog("检查日志文件是否存在");
                if (System.IO.File.Exists(OMSFile.fileOMSErrorLog))
                {
                    Log_ErrorLog("日志文件存在，开始备份");

                    //取当前时间用于文件备份,2012-3-14_14-57-53 yyyy-MM-dd_HH-mm-ss
                    string nowtimeyear = DateTime.Now.Year.ToString();
                    string nowtimemonth = DateTime.Now.Month.ToString().PadLeft(2, '0');
                    string nowtimeday = DateTime.Now.Day.ToString().PadLeft(2, '0');
                    string nowtimehour = DateTime.Now.Hour.ToString().PadLeft(2, '0');
                    string nowtimeminute = DateTime.Now.Minute.ToString().PadLeft(2, '0');
                    string nowtimesecond = DateTime.Now.Second.ToString().PadLeft(2, '0');
                    string nowtime = nowtimeyear + "-" + nowtimemonth + "-" + nowtimeday + "_" + nowtimehour + "-" + nowtimeminute + "-" + nowtimesecond;

                    //数据库复制到备份文件
                    string filenameErrorLogBak = OMSPath.pathOMSLog + "OMSErrorLog_back_" + nowtime + ".sqlite";
                    System.IO.File.Copy(OMSFile.fileOMSErrorLog, filenameErrorLogBak);
                    Log_ErrorLog("完成日志文件备份，备份文件是：" + filenameErrorLogBak);

                    //删除错误日志文件
                    Log_ErrorLog("开始删除日志文件");
                    // Runs only after the backup copy has succeeded, so the old data is not
                    // deleted without a copy.
                    System.IO.File.Delete(OMSFile.fileOMSErrorLog);
                    Log_ErrorLog("完成日志文件删除");
                }
                else
                {
                    Log_ErrorLog("日志文件不存在");
                }


                Log_ErrorLog("开始创建错误日志数据库文件");
                // The template is copied with overwrite enabled, so this step also succeeds when
                // the target file still exists.
                System.IO.File.Copy(OMSPath.pathOMSResource + "OMSErrorLog.sqlite", OMSFile.fileOMSErrorLog, true);
                Log_ErrorLog("完成创建错误日志数据库文件\r\n");
            }
            catch (Exception ex)
            {
                Log_ErrorLog("创建日志文件时遇到错误:" + ex.Message + "\r\n");
            }
            #endregion

        }

        /// <summary>
        /// 接收一个字符串，写入系统日志文件，日志生成在OMS日志目录下，文件名是Log_OMSErrorLog_yyyy_MM_dd.log
        /// </summary>
        /// <param name="message"></param>
        public static void Log_ErrorLog(string message)
        {
            // Every exception is swallowed, so a missing log folder or a locked file silently
            // drops the message, and this method never throws back to WriteLog or InitErrorDB.
            try
            {
                // FileMode.Append creates the day's file when it is missing and otherwise writes
                // at its end; each entry starts with the time to the millisecond.
                string datetime = string.Format("{0:yyyy}_{0:MM}_{0:dd}", DateTime.Now);
                string app = OMSPath.pathOMSLog + "\\Log_OMSErrorLog_" + datetime + ".log";
                using (FileStream fs = new FileStream(app, FileMode.Append))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine("[{0:HH:mm:ss.fff}] {1}", DateTime.Now, message);
                        sw.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
