using System;

namespace CityServer.LogManager.supportClasses
{
    /// <summary>
    /// Custom log data
    /// </summary>
    public abstract class LogData
    {
        /// <summary>
        /// The shared base, so one queue can carry both log rows and control commands.
        /// </summary>
        protected LogData()
        {

        }
    }

    /// <summary>
    /// 日志数据元素
    /// </summary>
    public class LoggerRow : LogData
    {
        /// <summary>
        /// 日志发送时间
        /// </summary>
        public DateTime Time;
        /// <summary>
        /// 客户端IP
        /// </summary>
        public string ClientIP;
        /// <summary>
        /// 请求的方法
        /// </summary>
        public string RequestMethod;
        /// <summary>
        /// 请求的DLL文件名
        /// </summary>
        public string DLLName;
        /// <summary>
        /// 操作耗时
        /// </summary>
        public double ProcessCost;
        /// <summary>
        /// 日志类型
        /// </summary>
        public string LogType;
        /// <summary>
        /// 日志信息
        /// </summary>
        public string LogMessage;
    }

    /// <summary>
    /// A control item in the log queue. The consumer only acts on the Command value "Deliver" and
    /// ignores any other value.
    /// </summary>
    public class LoggerCommand : LogData
    {
        public string Command;
    }
}
