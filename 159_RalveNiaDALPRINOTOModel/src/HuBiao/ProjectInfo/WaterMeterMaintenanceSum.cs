namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Aggregated maintenance usage per material. SumCount totals the Count of the matching
    /// WaterMeterMaintenance rows, for example 3 + 5 = 8.
    /// </summary>
    public class WaterMeterMaintenanceSum
    {
        public WaterMeterMaintenanceSum() { }

        /// <summary>
        /// 项目ID
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// 自增ID
        /// </summary>
        public string ID { get; set; }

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
        /// 价格
        /// </summary>
        public float Price { get; set; }

        /// <summary>
        /// 生产厂家
        /// </summary>
        public string Maker { get; set; }

        /// <summary>
        /// 确定价格的时间
        /// </summary>
        public string SurePriceTime { get; set; }

        /// <summary>
        /// 总的数量
        /// </summary>
        public int SumCount { get; set; }


    }
}
