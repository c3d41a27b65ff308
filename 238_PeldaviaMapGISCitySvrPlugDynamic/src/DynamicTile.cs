using System;
using System.Net;
using System.IO;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Sample;  // 146's tile service holds ITileFactory

namespace Peldavia.MapGISCitySvr.Plug.DynamicTile
{
    /// <summary>
    /// 动态瓦片资料。
    /// </summary>
    public class DynamicTile : ITileFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 克隆一个实例。
        /// </summary>
        /// <returns>克隆的实例。</returns>
        public object Clone()
        {
            // No state is held, so a fresh instance serves as the clone.
            return new DynamicTile();
        }

        /// <summary>
        /// 返回地图服务器中的地图资料。
        /// </summary>
        /// <param name="tileServerName">地图名。</param>
        /// <returns>地图资料。</returns>
        public MapInfo GetTileInfo(string tileServerName)
        {
            return SvrTool.GetMapInfo(tileServerName);
        }

        /// <summary>
        /// 返回此工参数描述的地形图瓦片资料。
        /// </summary>
        /// <param name="tileName">地形图服务名。</param>
        /// <param name="level">层级。</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <returns>瓦片流。</returns>
        public Stream GetTile(string tileName, string level, string row, string col)
        {
            var mapInfo = SvrTool.GetMapInfo(tileName);

            // An unknown map name is a fault, unlike a failed forward, which returns null.
            if (mapInfo == null)
                throw new FaultException("服务不存在");
            // Each part is escaped before concatenation so a "/" or "?" in level, row or col
            // cannot add segments or a query to the forwarded URL.
            if (!TryEscapeSegment(ref level) || !TryEscapeSegment(ref row) || !TryEscapeSegment(ref col))
                return null;
            // DSN is the host, Aux1 the port and Aux2 the remote tile service name.
            var url = "http://" + mapInfo.MapTileInfo.TileDataSource.DSN + ":" +
                      mapInfo.MapTileInfo.TileDataSource.Aux1 +
                      "/cityInterface/services/peldavia_mapgiscitysvr_tile/rest/tilerest.svc/" +
                      mapInfo.MapTileInfo.TileDataSource.Aux2 + "/mapserver/tile/" + level + "/" + row + "/" +
                      col;
            var request = WebRequest.Create(url);
            request.Credentials = CredentialCache.DefaultCredentials;
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch
            {
                return null;
            }
            // Only a status description of exactly "OK" returns the body; the response is
            // otherwise closed here.
            if (response.StatusDescription == "OK")
                return response.GetResponseStream();
            response.Close();
            return null;
        }

        /// <summary>
        /// 将参数编码为单个URL路径段。
        /// </summary>
        /// <param name="segment">路径段。</param>
        /// <returns>是否为有效的路径段。</returns>
        private static bool TryEscapeSegment(ref string segment)
        {
            // A null part becomes an empty path segment instead of failing, so the URL still gets
            // built, e.g. ".../tile/3//7".
            if (segment == null)
            {
                segment = string.Empty;
                return true;
            }
            // Dot segments are refused because EscapeDataString leaves "." and ".." unchanged, so
            // they would act as path navigation in the built URL; the caller then gets null.
            if (segment == "." || segment == "..")
                return false;
            segment = Uri.EscapeDataString(segment);
            return true;
        }

        /// <summary>
        /// 取得指定瓦片的指定范围的image。
        /// </summary>
        /// <param name="tileServerName">服务名。</param>
        /// <param name="bbox">输出范围。</param>
        /// <param name="size">输出图的大小。</param>
        /// <param name="format">输出格式。</param>
        /// <param name="transparent">是否透明。</param>
        /// <param name="imageSR">返回图像投影坐标系。</param>
        /// <param name="bboxSR">输出范围投影坐标系代码。</param>
        /// <returns>输出图像流。</returns>
        public Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent,
                                     int imageSR, int bboxSR, ExportEnum f)
        {
            return null;
        }
    }
}
