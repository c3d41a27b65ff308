namespace TelnoDex
{
    /// <summary>
    /// 按事件类型统计实体
    /// </summary>
    public class StaticEventReportModel
    {
        /// <summary>
        /// 企业名称
        /// </summary>
        public string 企业名称 { get; set; }
        /// <summary>
        /// 站点
        /// </summary>
        public string 站点 { get; set; }
        /// <summary>
        /// 片区
        /// </summary>
        public string 片区 { get; set; }
        /// <summary>
        /// 事件总数
        /// </summary>
        public int 事件总数 { get; set; }
        /// <summary>
        /// 隐患事件
        /// </summary>
        public int 隐患事件 { get; set; }
        /// <summary>
        /// 小型拆改
        /// </summary>
        public int 小型拆改 { get; set; }
        /// <summary>
        /// 故障事件
        /// </summary>
        public int 故障事件 { get; set; }
        /// <summary>
        /// 险情事件
        /// </summary>
        public int 险情事件 { get; set; }
        /// <summary>
        /// 第三方施工事件
        /// </summary>
        public int 第三方施工事件 { get; set; }
        /// <summary>
        /// 碰接置换事件
        /// </summary>
        public int 碰接置换事件 { get; set; }
        /// <summary>
        /// 其他事件
        /// </summary>
        public int 其他事件 { get; set; }
    }
}
