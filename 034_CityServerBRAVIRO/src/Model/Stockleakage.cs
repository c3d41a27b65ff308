namespace CityServer.BRAVIRO.Model
{
    /// <summary>
    /// One value of a water-loss indicator for a metering district. aBLimit and bCLimit are the
    /// grade boundaries the value is compared against.
    /// </summary>
    public class Stockleakage
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int id;
        /// <summary>
        /// 数值
        /// </summary>
        public float value;
        /// <summary>
        /// 日期
        /// </summary>
        public string date;
        /// <summary>
        /// 备注
        /// </summary>
        public string score;
        /// <summary>
        /// 名称
        /// </summary>
        public string indexName;
        /// <summary>
        /// 分区名称
        /// </summary>
        public string areaName;
        /// <summary>
        /// AB标准值
        /// </summary>
        public float aBLimit;
        /// <summary>
        /// BC标准值
        /// </summary>
        public float bCLimit;
        /// <summary>
        /// 分区编号
        /// </summary>
        public int areaId;
    }
}
