namespace CityServer.CaseCenter
{
    /// <summary>
    /// 舆情数据模型
    /// </summary>
    public class PublicOpinion
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 舆情内容
        /// </summary>
        public string Opinion { get; set; }
    }
}
