namespace CityServer.TELBETRA.Model
{
    /// <summary>
    /// 试探式排班任务类
    /// </summary>
    public class TentativeScheduleTask
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string bizType { get; set; }
        /// <summary>
        /// 保养类型
        /// </summary>
        public string keepType { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 开始时间，格式：2015-03-10 14:18:49
        /// </summary>
        public string dateFrom { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string dateEnd { get; set; }
        /// <summary>
        /// 计划名称
        /// </summary> 
        public string planName { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// gis图层编码
        /// </summary>   
        public string gisCode { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string taskName { get; set; }
        /// <summary>
        /// 创建时间，格式：2015-03-10 14:18:49
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 创建者
        /// </summary>
        public string createPeople { get; set; }
    }
}
