/*
 * Plain holders for patrol statistics: per-department event report counts, and per-area patrolled
 * versus total pipe lengths.
 */
namespace CityServer.PatrolServer.supportClasses
{
    /// <summary>
    /// 上报统计：一个上报部门某类事件的上报数
    /// </summary>
    public class EventReportItem
    {
        public string dept;
        public string eventName;
        public int count;
    }

    /// <summary>
    /// 巡查管段统计：一个片区巡查到的管长与管线总长
    /// </summary>
    public class PipeItem
    {
        public string area;
        public double patrolMile;
        public double lineMile;
    }
}
