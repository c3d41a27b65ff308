/*
 * Declares the WCF REST contract for the image tile service. Each operation is an HTTP GET routed
 * by its UriTemplate, and path segments bind by name to string parameters, so level, row and
 * column arrive as text and the implementing class does any numeric parsing. Tiles return a raw
 * Stream, while map and tile-map info return a Message that the implementation builds directly.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.ImageServer
{
    /// <summary>
    /// The contract namespace qualifies only the service metadata; it plays no part in the request
    /// URLs.
    /// </summary>
    [ServiceContract(Namespace = "http://www.tileservice.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 返回微瓦片信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="level">瓦片层级</param>
        /// <param name="row">瓦片行标识号（从0开始）</param>
        /// <param name="column">瓦片列标识号（从0开始）</param>
        /// <returns>微瓦片信息</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/tile/{level}/{row}/{column}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetLERCTile(string mapServerName, string level, string row, string column);

        /// <summary>
        /// 返回地图服务信息
        /// </summary>
        /// <returns>地图服务信息</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMapInfo(string mapServerName);

        /// <summary>
        /// 返回图片
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="level">层级号</param>
        /// <param name="row">瓦片行标识号</param>
        /// <param name="column">瓦片列标识号</param>
        /// <param name="width">图片的宽</param>
        /// <param name="height">图片的高</param>
        /// <returns>image/data</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/tilemap/{level}/{row}/{column}/{width}/{height}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTileMapInfo(string mapServerName, string level, string row, string column, string width, string height);

        /// <summary>
        /// With no UriTemplate, WCF routes this by method name and reads type from the query
        /// string, e.g. Test?type=x.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Stream Test(string type);
    }
}
