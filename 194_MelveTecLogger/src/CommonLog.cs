/*
 * Wraps two log4net loggers, one for informational text and one for errors, and forwards user
 * operation records to an IOperatorLog store. The store is a SysOperateLog that is built on first
 * use and shared by all instances through a static field. Failures while writing to the database
 * are caught, written to the error logger, and returned as false rather than thrown.
 */
using System;
using log4net;

namespace MelveTec.Logger
{
    public class CommonLog
    {
        /// <summary>
        /// Both loggers are looked up once per process by name, so info and error output can be
        /// routed separately in the log4net configuration.
        /// </summary>
        private static log4net.ILog log = getLogger("MelveTec.Info");
        private static log4net.ILog logError = getLogger("MelveTec.Error");
        private static log4net.ILog getLogger(string logName)
        {
            return log4net.LogManager.GetLogger(logName);
        }
        private static IOperatorLog s_log = null;
        /// <summary>
        /// Creates the SysOperateLog on first access and returns that same instance on every later
        /// call.
        /// </summary>
        private static IOperatorLog olog
        {
            get
            {
                if (s_log == null)
                    s_log = new SysOperateLog();
                return s_log;
            }
        }
        public void Info(string strInfo)
        {
            if (log.IsInfoEnabled)
                log.Info(strInfo);
        }

        public void Info(string strInfo, Exception ex)
        {
            if (log.IsInfoEnabled)
            {
                // A null exception falls back to the message-only overload.
                if (ex != null)
                {
                    log.Info(strInfo, ex);
                }
                else
                {
                    log.Info(strInfo);
                }
            }
        }
        public void Error(string strError)
        {
            if (logError.IsErrorEnabled)
                logError.Error(strError);
        }
        public void Error(string strError, Exception ex)
        {
            if (logError.IsErrorEnabled)
            {
                if (ex == null)
                    logError.Error(strError);
                else
                    logError.Error(strError, ex);
            }
        }
        /// <summary>
        /// 把用户操作日志记录到数据库
        /// </summary> 
        /// <param name="UserGroupCode">平台客户的编码</param>
        /// <param name="LogContent">记录的日志内容</param>
        public bool addOperatorLog(int UserGroupCode, string Username, string LogContent)
        {
            // Passes an empty module name, so the stored record carries no module.
            try
            {
                return olog.AddLogToSysDB(UserGroupCode, Username, LogContent,"");
            }
            catch (Exception ex)
            {
                // Any exception from the store, including database errors, ends up here and
                // becomes a false result.
                Error("添到操作日志到数据库出错", ex);
                return false;
            }
        }

        /// <summary>
        /// 把用户操作日志记录到数据库
        /// </summary> 
        /// <param name="UserGroupCode">平台客户的编码</param>
        /// <param name="LogContent">记录的日志内容</param>
        public bool addOperatorLog(int UserGroupCode, string Username, string LogContent,string ModuleName)
        {
            try
            {
                return olog.AddLogToSysDB(UserGroupCode, Username, LogContent, ModuleName);
            }
            catch (Exception ex)
            {
                Error("添到操作日志到数据库出错", ex);
                return false;
            }
        }
      
    }
}
