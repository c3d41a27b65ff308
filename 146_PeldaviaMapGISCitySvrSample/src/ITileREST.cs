namespace Peldavia.MapGISCitySvr.Sample
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Peldavia.MapGISCitySvr.Lawer.Base;
    using Peldavia.MapGISCitySvr.Lawer.Map;

    /// <summary>
    /// REST切片服务接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface ITileREST
    {
        /// <summary>
        /// /{tileServerName}/MapServer
        /// 获得切片服务基本信息
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <returns>地图信息对象</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{tileServerName}/MapServer/")]
        [CityOperationInterceptor(InterceptionType.ServiceInteception)]
        MapInfo GetTileInfo(string tileServerName);

        /// <summary>
        /// /{tileServerName}/MapServer/Tile/{level}/{row}/{col}
        /// function GetTile(tileServerName, level, row, col);
        /// 获得切片
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <param name="level">级别</param>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <returns>图像数据流</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{tileServerName}/MapServer/Tile/{level}/{row}/{col}/")]
        [CityOperationInterceptor(InterceptionType.ServiceInteception)]
        Stream GetTile(string tileServerName, string level, string row, string col);

        /// <summary>
        /// /{tileServerName}/MapServer/export
        /// function GetTileByBound(tileServerName, bbox, size, format, transparent, imageSR, bboxSR, f);
        /// 获得切片
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <returns>图像数据流</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{tileServerName}/MapServer/export?bbox={bbox}&size={size}&format={format}&transparent={transparent}&imageSR={imageSR}&bboxSR={bboxSR}&f={f}")]
        [CityOperationInterceptor(InterceptionType.ServiceInteception)]
        Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f);
    }
}
