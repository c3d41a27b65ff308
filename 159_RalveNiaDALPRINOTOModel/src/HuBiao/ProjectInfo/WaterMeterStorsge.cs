namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Meter stock row. All fields except ID are strings, and they start as null.
    /// </summary>
    public class WaterMeterStorsge
    {
        public WaterMeterStorsge() { }

        /// <summary>
        /// 自增ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 物料代码
        /// </summary>
        public string MaterialCode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string Count { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 参考价格（元）
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 生产厂家
        /// </summary>
        public string Maker { get; set; }

        /// <summary>
        /// 确定价格的时间
        /// </summary>
        public string SurePriceTime { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public string UNIT { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Mark { get; set; }

    }
}
