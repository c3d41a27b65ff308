namespace CityServer.CaseCenter
{
    /// <summary>
    /// 供水数据模型
    /// </summary>
    public class WaterSupply
    {
        /// <summary>
        /// 供水所名字
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 完好余度
        /// </summary>
        public double InWater { get; set; }

        /// <summary>
        /// 外供余度
        /// </summary>
        public double OutWater { get; set; }
    }
}
