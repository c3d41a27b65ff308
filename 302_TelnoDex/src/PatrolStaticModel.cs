namespace TelnoDex
{
    /// <summary>
    /// 巡线事件
    /// </summary>
    public class PatrolStaticModel
    {
        /// <summary>
        /// 企业名称
        /// </summary>
        public string 企业名称 { get; set; }
        /// <summary>
        /// 巡线员数量
        /// </summary>
        public string 巡线员数量 { get; set; }
        /// <summary>
        /// 上线巡线员数量
        /// </summary>
        public string 上线巡线员数量 { get; set; }
        /// <summary>
        /// 计划管线长度
        /// </summary>
        public string 计划管线长度 { get; set; }
        /// <summary>
        /// 到位管线长度
        /// </summary>
        public string 到位管线长度 { get; set; }
        /// <summary>
        /// 覆盖率
        /// </summary>
        public string 覆盖率 { get; set; }
        /// <summary>
        /// 计划点数
        /// </summary>
        public string 计划点数 { get; set; }
        /// <summary>
        /// 到位数
        /// </summary>
        public string 到位数 { get; set; }
        /// <summary>
        /// 到位率
        /// </summary>
        public string 到位率 { get; set; }
        /// <summary>
        /// 反馈数
        /// </summary>
        public string 反馈数 { get; set; }
        /// <summary>
        /// 反馈率
        /// </summary>
        public string 反馈率 { get; set; }
    }
}
