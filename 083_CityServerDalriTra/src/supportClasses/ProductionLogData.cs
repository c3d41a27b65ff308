using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// This is the result of fetching the log types. If success is false, the message explains why.
    /// </summary>
    public class LogTypeData
    {
        /// <summary>
        /// 结果状况
        /// </summary>
        public bool success;

        /// <summary>
        /// 结果消息
        /// </summary>
        public string message;

        /// <summary>
        /// 日志类型列表
        /// </summary>
        public List<string> logTypeList;

        /// <summary>
        /// The list starts empty rather than null, so a failed call still serializes an empty
        /// array.
        /// </summary>
        public LogTypeData()
        {
            logTypeList = new List<string>();
        }
    }

    /// <summary>
    /// 日志项信息
    /// </summary>
    public class ProductionLogItem
    {
        /// <summary>
        /// 填写人
        /// </summary>
        public string reporter;

        /// <summary>
        /// 填写时间
        /// </summary>
        public string reportTime;

        /// <summary>
        /// 日志类型
        /// </summary>
        public string logType;

        /// <summary>
        /// 日志内容
        /// </summary>
        public string logContent;
    }

    /// <summary>
    /// 生产日志数据
    /// </summary>
    public class ProductionLogData
    {
        /// <summary>
        /// 结果状况
        /// </summary>
        public bool success;

        /// <summary>
        /// 结果消息
        /// </summary>
        public string message;

        /// <summary>
        /// 生产日志项序列
        /// </summary>
        public List<ProductionLogItem> logList;

        /// <summary>
        /// The list starts empty, so callers can add items straight away and a result with no rows
        /// returns [] rather than null.
        /// </summary>
        public ProductionLogData()
        {
            logList = new List<ProductionLogItem>();
        }
    }
}
