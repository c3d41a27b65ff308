/*
 * Serves the tile operations over WCF web HTTP by lowercasing the service name taken from the URL
 * and handing every call to the matching TileService helper, which loads the plugin factory and
 * returns its result. The class holds no fields of its own. ConcurrencyMode.Multiple lets requests
 * run on it concurrently.
 */
namespace Peldavia.MapGISCitySvr.Sample
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Dispatcher;
    using Peldavia.MapGISCitySvr.Lawer.Base;
    using Peldavia.MapGISCitySvr.Lawer.Map;
    using System.ServiceModel.Description;
    using System.ServiceModel.Web;
    using System.ServiceModel.Channels;

    /// <summary>
    /// 切片服务接口实现类
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TileREST : TileService, ITileREST
    {
        /// <summary>
        /// 获取切片服务地图信息
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <returns></returns>
        public MapInfo GetTileInfo(string tileServerName)
        {
            // A caller's "Roads" arrives as "roads"; a null name throws here before any lookup is
            // tried.
            return _GetTileInfo(tileServerName.ToLower());
        }

        /// <summary>
        /// 提供瓦片。
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <param name="level">级别</param>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <returns>图像数据流</returns>
        public Stream GetTile(string tileServerName, string level, string row, string col)
        {
            // Level, row and column reach the factory as raw URL strings, unparsed and unchecked
            // here.
            return _GetTile(tileServerName.ToLower(), level, row, col);
        }

        /// <summary>
        /// 提供瓦片。
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <returns>图像数据流</returns>
        public Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            // The query-string values reach this method already converted to bool, int and
            // ExportEnum; only the name is altered.
            return _GetTileByBound(tileServerName.ToLower(), bbox, size, format, transparent, imageSR, bboxSR, f);
        }
    }
}
