namespace CityServer.MelveVel
{
    /// <summary>
    /// One row of the statistics table: a year or a month, keyed by date.
    /// </summary>
    public class TableResult
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string date;

        /// <summary>
        /// 供水量
        /// </summary>
        public double supply;

        /// <summary>
        /// 售水量
        /// </summary>
        public double sale;

        /// <summary>
        /// 供销差
        /// </summary>
        public double diff;

        /// <summary>
        /// 供销差率
        /// </summary>
        public string waterRate;

        /// <summary>
        /// 应收金额
        /// </summary>
        public double shouldCharge;

        /// <summary>
        /// 实收金额
        /// </summary>
        public double actualCharge;

        /// <summary>
        /// 收费率
        /// </summary>
        public string chargeRate;
    }
}
