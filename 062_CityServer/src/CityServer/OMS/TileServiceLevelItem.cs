namespace CityServer.OMS
{
    /// <summary>
    /// TileServiceLevelResult 的摘要说明
    /// </summary>
    public class TileServiceLevelItem
    {
        /// <summary>
        /// 级别值
        /// </summary>
        public string text;
        /// <summary>
        /// 级别对应值
        /// </summary>
        public string value;
    }
}
