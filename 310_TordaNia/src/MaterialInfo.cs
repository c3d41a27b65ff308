namespace TordaNia
{
    /// <summary>
    /// One issued material line, tied to a repair case through CaseNo with its leak address, area
    /// and handling station. There is no constructor body, so every string starts null and every
    /// double starts 0.
    /// </summary>
    public class MaterialInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 所属大类
        /// </summary>
        public string MType { get; set; }
        /// <summary>
        /// 所属小类
        /// </summary>
        public string MName { get; set; }
        /// <summary>
        /// 代码
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 材质
        /// </summary>
        public string Texture { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Specifications { get; set; }
        /// <summary>
        /// 预算单价
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 库存量
        /// </summary>
        public double Stock { get; set; }
        /// <summary>
        /// 供货方
        /// </summary>
        public string Firm { get; set; }
        /// <summary>
        /// 供市方式
        /// </summary>
        public string SupplyMode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double Num { get; set; }
        /// <summary>
        /// 领取人
        /// </summary>
        public string AddMan { get; set; }
        /// <summary>
        /// 领取时间
        /// </summary>
        public string AddTime { get; set; }
        /// <summary>
        /// 合计金额
        /// </summary>
        public double TotalPrice { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo { get; set; }
        /// <summary>
        /// 漏水地址
        /// </summary>
        public string LeakageAddress { get; set; }
        /// <summary>
        /// 漏水区域
        /// </summary>
        public string LeakageArea { get; set; }
        /// <summary>
        /// 处理日期
        /// </summary>
        public string PassTime { get; set; }
        /// <summary>
        /// 处置单位
        /// </summary>
        public string dealStation { get; set; }
        /// <summary>
        /// 维修内容
        /// </summary>
        public string maintenanceContent { get; set; }
        /// <summary>
        /// 管道口径
        /// </summary>
        public string pipeSize{ get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public MaterialInfo()
        {
        }
    }
}
