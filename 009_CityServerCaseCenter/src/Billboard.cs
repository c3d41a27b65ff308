namespace CityServer.CaseCenter
{
    /// <summary>
    /// TOP10数据模型
    /// </summary>
    public class Billboard
    {
        /// <summary>
        /// 上报时间
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 事件位置
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 事件名称
        /// </summary>
        public string Eventname { get; set; }
        /// <summary>
        /// 事件内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 事件状态
        /// </summary>
        public string Eventstatus { get; set; }
    }
}
