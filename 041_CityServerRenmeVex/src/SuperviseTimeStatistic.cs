namespace CityServer.RenmeVex
{
    /// <summary>
    /// Per-station patrol durations for today, this month and last month, kept as strings.
    /// </summary>
    public class SuperviseTimeStatistic
    {
        /// <summary>
        /// 营业所
        /// </summary>
        public string station { get; set; }
        /// <summary>
        /// 当天
        /// </summary>
        public string todayHourLen { get; set; }
        /// <summary>
        /// 本月的长度
        /// </summary>
        public string monthHourLen { get; set; }
        /// <summary>
        /// 上个月的时长
        /// </summary>
        public string lastMonthHourLen { get; set; }
    }
}
