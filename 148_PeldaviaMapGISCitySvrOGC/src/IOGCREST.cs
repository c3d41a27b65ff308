/*
 * Declares the REST contract through which WMS and WMTS GET requests reach the service. The first
 * path segment names the map service, and the query string is matched against each UriTemplate to
 * choose GetCapabilities, GetMap or GetTile. Every operation returns a raw Stream, so the
 * implementing class sets the content type itself and can answer with either image bytes or XML.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.OGC;
using GeoIntelligenceServer.ImsBaseOper;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Config;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Lawer.Log;
namespace Peldavia.MapGISCitySvr.OGC
{
    [ServiceContract]
    public interface IOGCREST
    {
        
        /// <summary>
        /// The request value in the template is a literal, so this operation is chosen only when
        /// request=GetCapabilities. WMS and WMTS requests are told apart by the wms or wmts path
        /// segment.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/wms/?request=GetCapabilities")]
        [CityOperationInterceptor(InterceptionType.None)]
        Stream WMS_GetCapabilities(string mapServerName);

        //http://localhost/resource/n/wms/?request=GetMap&format=image/png&bgcolor=0xF0F0&transparent=false&crs=EPSG:102113&layers=11,12,13
        //&bbox=84044071.2768042,637081.394342051,84046058.9455868,639067.434940137&height=256&width=256&dpi=96
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/wms/?request=GetMap&format={format}&bgcolor={bgcolor}&transparent={transparent}&crs={crs}&layers={layers}&BBOX={BBOX}&height={height}&width={width}&dpi={dpi}")]
        [CityOperationInterceptor(InterceptionType.None)]
        Stream WMS_GetMap(string mapServerName, string format, string bgcolor, string transparent, string crs, string layers, string BBOX, string height, string width, string dpi);

        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/wmts/?request=GetCapabilities")]
        [CityOperationInterceptor(InterceptionType.None)]
        Stream WMTS_GetCapabilities(string mapServerName);

        /// <summary>
        /// Query variables bind by name to the parameters of the same name, and each one arrives as
        /// a string that the implementation must validate and convert.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/wmts/?request=GetTile&TileMatrixSet={TileMatrixSet}&TileMatrix={TileMatrix}&TileRow={TileRow}&TileCol={TileCol}")]
        [CityOperationInterceptor(InterceptionType.None)]
        Stream WMTS_GetTile(string mapServerName, string TileMatrixSet, string TileMatrix, string TileRow, string TileCol);
    }
}
