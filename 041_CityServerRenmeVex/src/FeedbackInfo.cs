namespace CityServer.RenmeVex
{
    /// <summary>
    /// 反馈统计查询
    /// </summary>
    public class FeedbackInfo
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID;
        /// <summary>
        /// 开始时间
        /// </summary>
        public string STTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime;
    }
}
