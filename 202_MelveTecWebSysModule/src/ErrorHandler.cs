/*
 * Appends error and log text to date-stamped text files. HandlerFinallyError formats an exception
 * with a timestamp and a user code and passes it to AddMsgToLogFile. AddMsgToLogFile adds the
 * current date to the file name, places bare names under a SysLogFile folder and appends UTF-8
 * text under a process-wide lock.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace MelveTec.WebSysModule
{
	[Obsolete("请使用Logger")]
	public abstract class ErrorHandler
	{
        #region 处理系统错误
        public static void HandlerFinallyError(Exception Err, string Filelogname, string LogOnUserCode)
        {
            // A missing exception or file name makes the call a silent no-op.
            if ((Err == null) || (Filelogname == null))
            {
                return;
            }

            // The message is a newline, a separator row, the current time, ";User GroupCode:" with
            // the code, and then the exception text.
            string ErrMsg =
                Environment.NewLine +
                "===========================================================================" +
                Environment.NewLine +
                DateTime.Now.ToString(NumberFormatInfo.CurrentInfo) +
                ";User GroupCode:" + LogOnUserCode +
                GetAllErrMsg(Err);

            AddMsgToLogFile(ErrMsg, Filelogname);
        }
        #endregion

        #region 将异常日志写入文件重载

        /// <summary>
        /// Serializes directory creation and file writes among the threads of this AppDomain.
        /// </summary>
        private static object m_lockFlag = new object();

        public static void AddMsgToSysLogFile(string ErrMsg)
        {
            AddMsgToLogFile(ErrMsg, "SysLogFile");
        }

        public static void AddMsgToLogFile(string ErrMsg, string Filelogname)
        {
            if (Filelogname == null)
            {
                return;
            }

            //  获取带有完整路径的目录名
            int byteFind = Filelogname.LastIndexOf(".");
            // Inserts the yyyyMMdd stamp before the last dot, so "err.log" becomes "err", then the
            // stamp, then ".log". A name without a dot gets the stamp plus ".txt".
            if (byteFind != -1)
                Filelogname = Filelogname.Substring(0, byteFind) + DateTime.Now.ToString("yyyyMMdd", NumberFormatInfo.CurrentInfo) + Filelogname.Substring(byteFind);
            else
                Filelogname += DateTime.Now.ToString("yyyyMMdd", NumberFormatInfo.CurrentInfo) + ".txt";
            lock(m_lockFlag) {
                string errFileDir = Path.GetDirectoryName(Filelogname);
                // A name with no directory part is placed in SysLogFile under the application base
                // directory.
                if ((errFileDir == null) || (errFileDir.Length == 0))
                {
                    errFileDir = AppDomain.CurrentDomain.BaseDirectory + "\\SysLogFile";
                    Filelogname = Path.Combine(errFileDir, Filelogname);
                }

                if (!Directory.Exists(errFileDir))
                {
                    Directory.CreateDirectory(errFileDir);
                }

                // 覆盖只读文件
                MyFunctionLib.CoverReadOnlyFile(Filelogname);

                // 创建或打开日志文件
                using (StreamWriter errWriter = new StreamWriter(Filelogname, true, Encoding.UTF8))
                {
                    // 写入日志
                    errWriter.Write(ErrMsg);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty string for null; otherwise returns Exception.ToString, which includes
        /// the stack trace and any inner exceptions.
        /// </summary>
        public static string GetAllErrMsg(Exception Err)
        {
            if (Err == null)
            {
                return "";
            }

            return Err.ToString();
        }


	}
}
