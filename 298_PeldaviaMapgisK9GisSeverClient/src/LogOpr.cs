/*
 * Appends timestamped lines to text logs in a given directory, creating the directory first.
 * Operation lines go to a daily file named WebSvrOprLog_ plus yyyyMMdd, and exception lines go to
 * a monthly file named WebSvrExcLog_ plus yyyyMM.
 */
using System;
using System.Text;
using System.IO;

namespace Peldavia.MapgisK9.GisSever.Client
{
    // 操作日志类，提供日志的记录功能
    public class LogOpr
    {
        // 写入操作日志
        public static void WriteOprLog(String LogFilePath, String logdata)
        {
            string LogFileName = "WebSvrOprLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            //判断目录是否存在
            if (!Directory.Exists(LogFilePath))
            {
                Directory.CreateDirectory(LogFilePath);
            }
            LogFileName = LogFilePath + "\\" + LogFileName;
            WriteLog(LogFileName, logdata);
        }
        public static void WriteExcLog(String LogFilePath, String logdata)
        {
            string LogFileName = "WebSvrExcLog_" + DateTime.Now.ToString("yyyyMM") + ".txt";
            //判断目录是否存在
            if (!Directory.Exists(LogFilePath))
            {
                Directory.CreateDirectory(LogFilePath);
            }
            LogFileName = LogFilePath + "\\" + LogFileName;
            WriteLog(LogFileName, logdata);
        }
        /// <summary>
        /// Each line is prefixed with the current time in brackets. The file is opened with read
        /// and write sharing so other writers can append, and any I/O failure drops the line
        /// silently. Directory creation happens outside this try, so its errors reach the caller.
        /// </summary>
        public static void WriteLog(String LogFileName, String logdata)
        {
            try
            {
                string strwdata = "[" + System.DateTime.Now.ToString() + "]" + logdata;
                FileStream fs = new FileStream(LogFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                fs.Seek(0, System.IO.SeekOrigin.End);
                StreamWriter sw = new StreamWriter(fs, Encoding.Default);
                sw.WriteLine(strwdata);
                sw.Flush();
                fs.Close();
            }
            catch (System.Exception)
            {
                return;
            }
        }

    };
}
