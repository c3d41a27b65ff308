namespace TelnoDex
{
    /// <summary>
    /// 事件类，专供案件总表使用
    /// </summary>
    public class EventItemV2 : EventItem
    {
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo;
    }
}
