namespace TelnoDex
{
    /// <summary>
    /// 事件类型统计实体类，供中间层调用使用
    /// </summary>
    public class EventTypeStaticModel
    {
        /// <summary>
        /// StatNum is a string, so any totalling has to parse it first. An empty string is the
        /// default, and it does not parse as a number.
        /// </summary>
        public EventTypeStaticModel()
        {
            ReporterID = "";
            ReporterName = "";
            StatNum = "";
            // ReportTime holds a month, going by its doc comment, and is not a full timestamp.
            EventType = "";
            ReportTime = "";
        }
        /// <summary>
        /// 上报人ID
        /// </summary>
        public string ReporterID { get; set; }
        /// <summary>
        /// 上报人名称
        /// </summary>
        public string ReporterName { get; set; }
        /// <summary>
        /// 统计数量
        /// </summary>
        public string StatNum { get; set; }
        /// <summary>
        /// 事件类型
        /// </summary>
        public string EventType { get; set; }
        /// <summary>
        /// 上报月份
        /// </summary>
        public string ReportTime { get; set; }
    }
}
