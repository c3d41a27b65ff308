namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Material used in a maintenance job, one row per material entry.
    /// </summary>
    public class WaterMeterMaintenance
    {
        /// <summary>
        /// Every field has no default, so strings start as null and numbers start at 0.
        /// </summary>
        public WaterMeterMaintenance() { }

        /// <summary>
        /// ID
        /// </summary>
        public int IDO { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// 申请编号
        /// </summary>
        public string ApplyNumber { get; set; }

        /// <summary>
        /// 受理编号
        /// </summary>
        public string AcceptNumber { get; set; }

        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public float Price { get; set; }

        /// <summary>
        /// 生产厂家
        /// </summary>
        public string Maker { get; set; }

        /// <summary>
        /// 确定的价格时间
        /// </summary>
        public string SurePriceTime { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifyMan { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public string ModifyTime { get; set; }

    }
}
