/*
 * Holds one row of event-report statistics for a reporter and event type, with every value kept as
 * a string.
 */
namespace CityServer.Maintenance.Zallato
{
    public class EventTypeStatModel
    {
        /// <summary>
        /// Sets every property to an empty string so a new instance never holds null, and StatNum
        /// starts as empty text rather than zero.
        /// </summary>
        public EventTypeStatModel()
        {
            ReporterID = "";
            ReporterName = "";
            StatNum = "";
            EventType = "";
            ReportTime = "";
        }

        /// <summary>
        /// 上报人
        /// </summary>
        public string ReporterID { get; set; }

        /// <summary>
        /// 上报人
        /// </summary>
        public string ReporterName { get; set; }

        /// <summary>
        /// 上报次数
        /// </summary>
        public string StatNum { get; set; }

        /// <summary>
        /// 事件类型
        /// </summary>
        public string EventType { get; set; }

        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime { get; set; }
    }
}
