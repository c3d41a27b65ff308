namespace TordaNia
{
    /// <summary>
    /// One requested material line. Nothing in this class keeps TotalPrice in step with Price and
    /// Num; it only holds what it is given.
    /// </summary>
    public class MaterialDetail
    {
        /// <summary>
        /// ID is an int here, but MaterialInfo uses a string ID, so values passed between the two
        /// need converting.
        /// </summary>
        public int ID { get; set; }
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
        /// 计量单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 预算单价
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 供货方
        /// </summary>
        public string Firm { get; set; }
        /// <summary>
        /// 供货方库存量
        /// </summary>
        public double Stock { get; set; }
        /// <summary>
        /// 申请数量
        /// </summary>
        public double Num { get; set; }
        /// <summary>
        /// 申请人
        /// </summary>
        public string AddMan { get; set; }
        /// <summary>
        /// 申请时间
        /// </summary>
        public string AddTime { get; set; }
        /// <summary>
        /// 合计金额
        /// </summary>
        public double TotalPrice { get; set; }
        /// <summary>
        /// 费用类型
        /// </summary>
        public string CostType { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public MaterialDetail()
        {
        }
    }
}
