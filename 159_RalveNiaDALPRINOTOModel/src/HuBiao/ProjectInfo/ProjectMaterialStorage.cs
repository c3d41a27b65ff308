namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Material catalogue and stock row. The constructor is empty, so all strings start as null.
    /// </summary>
    public class ProjectMaterialStorage
    {
        public ProjectMaterialStorage() { }

        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 材料类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public string UNIT { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 市场参考价格（元）
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 确定价格的时间
        /// </summary>
        public string SurePriceTime { get; set; }

        /// <summary>
        /// 生产厂家
        /// </summary>
        public string Maker { get; set; }

        /// <summary>
        /// 物料代码
        /// </summary>
        public string MATERIALCODE { get; set; }

        /// <summary>
        /// 是否存在
        /// </summary>
        public int EXIST { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Mark { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string Count { get; set; }

        /// <summary>
        /// 操作员名称
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public int OperatorId { get; set; }
    }
}
