namespace CityServer.OMS
{
    /// <summary>
    /// GetTileServiceListForCombinedResult 的摘要说明
    /// </summary>
    public class TileServiceListForCombinedItem
    {
        /// <summary>
        /// 瓦片服务的显示描述
        /// </summary>
        public string text;

        /// <summary>
        /// 图层的显示标识
        /// </summary>
        public string value;
    }
}
