/*
 * Lists a service's layers, each with layerID, layerName and relayerName, plus a count, extending
 * BaseResult.
 */
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// GetLayerListResult 的摘要说明
    /// </summary>
    public class GetLayerListResult:BaseResult
    {
        /// <summary>
        /// 服务图层的个数
        /// </summary>
        public int totalProperty;
        /// <summary>
        /// 这是一个图层对象的集合
        /// </summary>
        public List<GetLayerListItem> root;

        /// <summary>
        /// root starts empty and is never null; totalProperty is not tied to its count.
        /// </summary>
        public GetLayerListResult()
        {
            this.root = new List<GetLayerListItem>();
        }
    }

    /// <summary>
    /// 视图图层
    /// </summary>
    public class GetLayerListItem
    {
        /// <summary>
        /// 地图图层标识
        /// </summary>
        public string layerID;
        /// <summary>
        /// 地图图层名称
        /// </summary>
        public string layerName;
        /// <summary>
        /// 地图图层重名名称
        /// </summary>
        public string relayerName;

    }
}
