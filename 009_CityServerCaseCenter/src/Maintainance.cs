namespace CityServer.CaseCenter
{
    /// <summary>
    /// 养护任务数据模型
    /// </summary>
    public class Maintainance
    {
        /// <summary>
        /// 街道
        /// </summary>
        public string OfficeName { get; set; }

        /// <summary>
        /// 处理件数
        /// </summary>
        public string TotalCaseNum { get; set; }

        /// <summary>
        /// 已完成件数
        /// </summary>
        public string DoneCaseNum { get; set; }

        /// <summary>
        /// 处理率
        /// </summary>
        public double ProcRate { get; set; }
    }
}
