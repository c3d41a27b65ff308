namespace CityServer.RenmeVex
{
    /// <summary>
    /// Leak recheck figures per department, all held as doubles so ratios can be stored directly.
    /// </summary>
    public class ReviewRate
    {
        /// <summary>
        /// 部门
        /// </summary>
        public string department;
        /// <summary>
        /// 漏损抽查数
        /// </summary>
        public double recheckNum;
        /// <summary>
        /// 有效发现漏点数
        /// </summary>
        public double proNum;
        /// <summary>
        /// 抽查率
        /// </summary>
        public double reviewRate;
        /// <summary>
        /// 不合格数
        /// </summary>
        public double inconformity;
        /// <summary>
        /// 合格数
        /// </summary>
        public double conformity;
        /// <summary>
        /// 检漏准确率
        /// </summary>
        public double accuracyRate;


    }

}
