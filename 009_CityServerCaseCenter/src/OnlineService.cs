namespace CityServer.CaseCenter
{
    /// <summary>
    /// The counts are strings, so they have to be parsed before any arithmetic.
    /// </summary>
    public class OnlineService
    {
        /// <summary>
        /// 案件类别
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 直办事件个数
        /// </summary>
        public string Direct { get; set; }

        /// <summary>
        /// 下发件数
        /// </summary>
        public string Redirect { get; set; }

        /// <summary>
        /// 满意
        /// </summary>
        public string Satisfy { get; set; }

        /// <summary>
        /// 按时件数
        /// </summary>
        public string Intime { get; set; }
    }
}
