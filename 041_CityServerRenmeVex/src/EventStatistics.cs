namespace CityServer.RenmeVex
{
    /// <summary>
    /// 事件统计类-单事件统计
    /// </summary>
    public class EventCount
    {
        /// <summary>
        /// 事件类型名称
        /// </summary>
        public string eventName;
        /// <summary>
        /// 事件的数量
        /// </summary>
        public int eventCount;
    }

    /// <summary>
    /// 事件统计类-单事件统计
    /// </summary>
    public class EventCountForYear
    {
        /// <summary>
        /// 年份
        /// </summary>
        public string year;
        /// <summary>
        /// 月份
        /// </summary>
        public string month;
        /// <summary>
        /// 事件的数量
        /// </summary>
        public int count;
    }

    /// <summary>
    /// 事件统计类-单事件统计
    /// </summary>
    public class EventPosition
    {
        /// <summary>
        /// 事件类型名称
        /// </summary>
        public string eventName;
        /// <summary>
        /// 事件编号
        /// </summary>
        public string eventNo;
        /// <summary>
        /// 事件的位置
        /// </summary>
        public string eventPosition;

    }
}
