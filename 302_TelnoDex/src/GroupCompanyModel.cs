namespace TelnoDex
{
    /// <summary>
    /// 集团公司督导明细表
    /// </summary>
    public class GroupCompanyModel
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
        /// 事件类型
        /// </summary>
        public string 事件类型 { get; set; }
        /// <summary>
        /// 上阶段遗留
        /// </summary>
        public int 上阶段遗留 { get; set; }
        /// <summary>
        /// 新增事件
        /// </summary>
        public int 新增事件 { get; set; }
        /// <summary>
        /// 已完成
        /// </summary>
        public int 已完成 { get; set; }
        /// <summary>
        /// 未完成
        /// </summary>
        public int 未完成 { get; set; }
        /// <summary>
        /// 消耗物料金额
        /// </summary>
        public double 消耗物料金额 { get; set; }
        /// <summary>
        /// 采购订单金额
        /// </summary>
        public double 采购订单金额 { get; set; }
    }
}
