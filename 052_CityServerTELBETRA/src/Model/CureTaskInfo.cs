namespace CityServer.TELBETRA.Model
{
    /// <summary>
    /// 旧养护任务model
    /// </summary>
    public class CureTaskInfo
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 养护人
        /// </summary>
        public string 养护人;
        /// <summary>
        /// 养护类型
        /// </summary>
        public string 养护类型;
        /// <summary>
        /// 计划名称
        /// </summary>
        public string planName;
    }

}
