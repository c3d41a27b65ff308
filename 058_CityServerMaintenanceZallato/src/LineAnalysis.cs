namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// GIS巡线分析
    /// </summary>
    public class LineAnalysis
    {
        /// <summary>
        /// 大包线在线率
        /// </summary>
        public double online;

        /// <summary>
        /// 巡线里程
        /// </summary>
        public double patrolMileage;

        /// <summary>
        /// 到达率
        /// </summary>
        public string arriveRate;

        /// <summary>
        /// 月份
        /// </summary>
        public int month;
    }
}
