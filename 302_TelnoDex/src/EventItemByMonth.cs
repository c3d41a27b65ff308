namespace TelnoDex
{
    /// <summary>
    /// 对应study-signIn-report Web服务接口返回结果
    /// </summary>
    public class EventItemByMonth
    {
        /// <summary>
        /// Year and month are strings, and percent is a string, not a number. The count field holds
        /// the only numeric value.
        /// </summary>
        public string year;
        public string month;
        /// <summary>
        /// 事件上报的站点信息
        /// </summary>
        public string station;
        public string percent;
        /// <summary>
        /// 案件类型（对应案件基本表PubCaseInfo的BusinessType字段）
        /// </summary>
        public string eventType;
        public int count;
    }
}
