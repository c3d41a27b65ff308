/*
 * Declares the service's web contract, in which each operation is an HTTP GET bound to a URI
 * template and answered as JSON. The address lookups take a map service name as the first path
 * segment. The coordinate operations use the default template, so their parameters arrive in the
 * query string. Operations that return Message let the implementation write its own response text
 * and content type, while FindAddressCandidates returns a data contract that the framework
 * serializes.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.GeocodeServer
{
    /// <summary>
    /// 说明：此服务可以RESTful方式进行调用
    /// </summary>
    [ServiceContract(Namespace = "http://www.civgis-cn.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// Example: GET .../city?f=json calls GeocodeInfo with mapServerName "city" and f "json".
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}?f={f}")]
        Message GeocodeInfo(string mapServerName, string f);

        /// <summary>
        /// The query key LOC_NAME binds to the SingleLine parameter, and page_size and page_num
        /// arrive as unparsed strings.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/findAddressCandidates?f={f}&LOC_NAME={SingleLine}&layerName={layerName}&page_size={page_size}&page_num={page_num}")]
        GeocodeResult FindAddressCandidates(string mapServerName, string f, string SingleLine, string layerName, string page_size, string page_num);

        /// <summary>
        /// keyfield comes from the query string, and the implementation URL-decodes it again before
        /// the name search.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}/GetLocline?keyfield={keyfield}")]
        Message GetLocline(string mapServerName, string keyfield);

        #region "仅输入坐标"
        /// <summary>
        /// 将自然坐标转换为城建坐标
        /// </summary>
        /// <param name="B"></param>
        /// <param name="L"></param>
        /// <returns></returns>
       [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message CoordinateTrans(double B, double L);
       /// <summary>
       /// With no UriTemplate, the default template uses the method name as the path and each
       /// parameter name as a query key, for example CoordinateTrans_App?B=30.5&amp;L=120.2. Values
       /// that do not parse as double fail the request.
       /// </summary>
       [OperationContract]
       [WebGet(ResponseFormat = WebMessageFormat.Json)]
       Message CoordinateTrans_App(double B, double L);

       
       /// <summary>
       /// Takes projected x and y and replies with B and L keys.
       /// </summary>
       [OperationContract]
       [WebGet(ResponseFormat = WebMessageFormat.Json)]
       Message CoordinateTransReverse_APP(double x, double y);
        /// <summary>
        /// 将城建坐标转换为自然坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message CoordinateTransReverse(double x, double y);

        /// <summary>
        /// 将请求的范围转换为google系的范围
        /// </summary>
        /// <param name="pipenetExtentJson"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message ToGoogleExtent(string pipenetExtentJson);

        /// <summary>
        /// bbox is one comma-separated string of four numbers: x then y of one corner, followed by
        /// x then y of the other.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message ToGooglebboxExtent(string bbox);

        /// <summary>
        /// lonlat is a comma-separated list of latitude, longitude pairs in degrees. callback is
        /// optional; when it is given, the reply is wrapped in a call to that name.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GaussProjectForward(string ellipsoidType, string middleLine, string lonlat, string callback);

        /// <summary>
        /// xy is a comma-separated list of northing, easting pairs, and the reply lists latitude,
        /// longitude pairs in degrees.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GaussProjectBackward(string ellipsoidType, string middleLine, string xy, string callback);


        #endregion


        #region "WGS84测试接口"
        /// <summary>
        /// LALTOWEBmMAP
        /// </summary>
        /// <param name="B"></param>
        /// <param name="L"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message WGS84ToGCJ02Mercator(double B, double L);

        /// <summary>
        /// LALTOGCJ
        /// </summary>
        /// <param name="B"></param>
        /// <param name="L"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message WGS84ToGCJ02(double B, double L);

        /// <summary>
        /// Mercator转经纬度
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GCJ02MercatorToWGS84(double x, double y);

        /// <summary>
        /// x and y pass through Mercator2BD09 and then Bd2gcj, and the reply holds the Bd2gcj
        /// output under L and B keys.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message BD09MercatorToGCjWGS(double x,double y);
        #endregion
    } 
}
