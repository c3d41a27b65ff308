namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// 水表客户统计
    /// </summary>
    public class MeterCustomerStat
    {
        /// <summary>
        /// Count per meter bore. Both values are strings and start empty, so they must be parsed
        /// before any totals are made.
        /// </summary>
        public MeterCustomerStat()
        {
            Bore = "";
            Count = "";
        }
        /// <summary>
        /// 表径
        /// </summary>
        public string Bore { get; set; }

        /// <summary>
        /// 表规格型号数量
        /// </summary>
        public string Count { get; set; }
    }
}
