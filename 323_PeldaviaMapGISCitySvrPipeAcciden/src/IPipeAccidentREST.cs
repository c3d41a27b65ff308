/*
 * Declares the WCF REST contract for the pipe burst (valve closing) service. Each operation binds
 * an HTTP method and a URI template under {mapServerName}/AccidentServer/ to a method, and each
 * carries CityOperationInterceptor(InterceptionType.ALL). GET operations take the map server name
 * from the path and every other input from named query variables. WCF matches these to parameters
 * by name and converts them to the parameter types, so parameter order and template order need not
 * agree: in AccidentSearchForGas, bIsExport is last in the query but seventh in the signature.
 * POST operations receive only the map server name and the raw request body. The return types
 * match those of the corresponding underscore-prefixed methods in IPipeAccidentFactory.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    /// <summary>
    /// 水务爆管服务接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.pipenet.example/civ")]
    public interface IPipeAccidentREST
    {
        /// <summary>
        /// Burst search by GET. The query carries the layers, the geometry and its type, the valve
        /// nodes, the output format f, the spatial reference codes inSR, outSR and limitSR, the
        /// display and extent strings, a tolerance, the exact-search flag, and a limiting polygon
        /// with its type. inSR, outSR, tolerance and limitSR are declared int, so WCF must convert
        /// their query text to integers before the method runs; a value such as "4326.0" or "abc"
        /// fails the request instead of reaching the code. The result is an AccidentResult, the
        /// same type _AccidentSearch returns.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/accident?" +
                "layers={layers}" +
                "&geometryType={geometryType}" +
                "&geometry={geometry}" +
                "&valveNods={valveNods}" +
                "&f={f}" +
                "&inSR={inSR}" +
                "&outSR={outSR}" +
                "&imageDisplay={imageDisplay}" +
                "&mapExtent={mapExtent}" +
                "&tolerance={tolerance}" +
                "&isexactAcc={isexactAcc}" +
                "&limitPolygon={limitPolygon}" +
                "&limitType={limitType}" +
                "&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        AccidentResult AccidentSearch(
            string mapServerName,
            string layers,
            string geometryType,
            string geometry,
            string valveNods,
            string f,
            int inSR,
            int outSR,
            string imageDisplay,
            string mapExtent,
            int tolerance,
            string isexactAcc,
            string limitPolygon,
            string limitType,
            int limitSR);
        
        /// <summary>
        /// Uses the same path as the GET accident operation. WCF tells the two apart by HTTP
        /// method, so a GET and a POST to .../AccidentServer/accident reach different methods. This
        /// method has no query parameters, so every search input beyond the map server name has to
        /// travel in the body. The body arrives as an unparsed Stream, so its format is set by the
        /// implementation, not by this contract. Both variants return AccidentResult, so a client
        /// can switch between them without changing how it reads the reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST", UriTemplate = "{mapServerName}/AccidentServer/accident")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        AccidentResult AccidentSearchPost(string mapServerName, Stream stream);

        /// <summary>
        /// Takes the same path variable and fourteen query variables as accident, with the same
        /// types, and differs only in the path segment accidentNew and in returning
        /// AccidentResultNew, the type _AccidentSearchNew returns. The two templates are separate,
        /// so adding a parameter to one search does not add it to the other. Each template must be
        /// edited together with its method signature, because a template variable with no parameter
        /// of that name makes WCF refuse to open the service.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/accidentNew?" +
                "layers={layers}" +
                "&geometryType={geometryType}" +
                "&geometry={geometry}" +
                "&valveNods={valveNods}" +
                "&f={f}" +
                "&inSR={inSR}" +
                "&outSR={outSR}" +
                "&imageDisplay={imageDisplay}" +
                "&mapExtent={mapExtent}" +
                "&tolerance={tolerance}" +
                "&isexactAcc={isexactAcc}" +
                "&limitPolygon={limitPolygon}" +
                "&limitType={limitType}" +
                "&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        AccidentResultNew AccidentSearchNew(
            string mapServerName,
            string layers,
            string geometryType,
            string geometry,
            string valveNods,
            string f,
            int inSR,
            int outSR,
            string imageDisplay,
            string mapExtent,
            int tolerance,
            string isexactAcc,
            string limitPolygon,
            string limitType,
            int limitSR);

        /// <summary>
        /// Extends the accidentNew query with four variables appended after limitSR: openValves,
        /// closeValves and barrier as strings, and IsOpenFlg as an int. These four are the same
        /// extra arguments _AccidentSearchSX takes besides PipeAccientInfo, and the result is the
        /// same AccidentResultNew type. IsOpenFlg must be plain integer text in the query; anything
        /// else fails conversion before the method runs, while the string variables reach the
        /// method as given.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/accidentSX?" +
                "layers={layers}" +
                "&geometryType={geometryType}" +
                "&geometry={geometry}" +
                "&valveNods={valveNods}" +
                "&f={f}" +
                "&inSR={inSR}" +
                "&outSR={outSR}" +
                "&imageDisplay={imageDisplay}" +
                "&mapExtent={mapExtent}" +
                "&tolerance={tolerance}" +
                "&isexactAcc={isexactAcc}" +
                "&limitPolygon={limitPolygon}" +
                "&limitType={limitType}" +
                "&limitSR={limitSR}" +
                "&openValves={openValves}" +
                "&closeValves={closeValves}" +
                "&IsOpenFlg={IsOpenFlg}" +
                "&barrier={barrier}")]//IsOpenFlg:是否向全上游
        [CityOperationInterceptor(InterceptionType.ALL)]
        AccidentResultNew AccidentSearchSX(
            string mapServerName,
            string layers,
            string geometryType,
            string geometry,
            string valveNods,
            string f,
            int inSR,
            int outSR,
            string imageDisplay,
            string mapExtent,
            int tolerance,
            string isexactAcc,
            string limitPolygon,
            string limitType,
            int limitSR,
            string openValves,
            string closeValves,
            int IsOpenFlg,
            string barrier);

        /// <summary>
        /// 燃气爆管（关阀）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layers"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="valveNods"></param>
        /// <param name="f"></param>
        /// <param name="inSR"></param>
        /// <param name="outSR"></param>
        /// <param name="imageDisplay"></param>
        /// <param name="mapExtent"></param>
        /// <param name="tolerance"></param>
        /// <param name="limitPolygon"></param>
        /// <param name="limitType"></param>
        /// <param name="limitSR"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/accidentForGas?" +
                "layers={layers}" +
                "&geometryType={geometryType}" +
                "&geometry={geometry}" +
                "&valveNods={valveNods}" +
                "&f={f}" +
                "&inSR={inSR}" +
                "&outSR={outSR}" +
                "&imageDisplay={imageDisplay}" +
                "&mapExtent={mapExtent}" +
                "&tolerance={tolerance}" +
                "&limitPolygon={limitPolygon}" +
                "&limitType={limitType}" +
                "&limitSR={limitSR}" +
                "&bIsExport={bIsExport}")]//1代表导出，0代表不导出
        [CityOperationInterceptor(InterceptionType.ALL)]
        AccidentForGasResultHF AccidentSearchForGas(
            string mapServerName,
            string layers,
            string geometryType,
            string geometry,
            string valveNods,
            string f,
            int bIsExport,
            int inSR,
            int outSR,
            string imageDisplay,
            string mapExtent,
            int tolerance,
            string limitPolygon,
            string limitType,
            int limitSR);

        /// <summary>
        /// 燃气爆管（关阀）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layers"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="valveNods"></param>
        /// <param name="f"></param>
        /// <param name="inSR"></param>
        /// <param name="outSR"></param>
        /// <param name="imageDisplay"></param>
        /// <param name="mapExtent"></param>
        /// <param name="tolerance"></param>
        /// <param name="limitPolygon"></param>
        /// <param name="limitType"></param>
        /// <param name="limitSR"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/accidentForGas2?" +
                "layers={layers}" +
                "&geometryType={geometryType}" +
                "&geometry={geometry}" +
                "&valveNods={valveNods}" +
                "&f={f}" +
                "&inSR={inSR}" +
                "&outSR={outSR}" +
                "&imageDisplay={imageDisplay}" +
                "&mapExtent={mapExtent}" +
                "&tolerance={tolerance}" +
                "&limitPolygon={limitPolygon}" +
                "&limitType={limitType}" +
                "&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        AccidentForGasResult AccidentSearchForGas2(
            string mapServerName,
            string layers,
            string geometryType,
            string geometry,
            string valveNods,
            string f,
            int inSR,
            int outSR,
            string imageDisplay,
            string mapExtent,
            int tolerance,
            string limitPolygon,
            string limitType,
            int limitSR);

        /// <summary>
        /// 生成爆管直单，生成为excel，返回文件地址
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="guid"></param>
        /// <param name="datetime"></param>
        /// <param name="userid"></param>
        /// <param name="addiinfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/accidentreport?" +
                "Guid={guid}" +
                "&Datetime={datetime}" +
                "&Userid={userid}" +
                "&Point={point}" +
                "&Additionalinformation={addiinfo}" +
                "&type={type}" +
                "&f={f}")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        AccReportResult AccReport(
            string mapServerName,
            string guid,
            string datetime,
            string userid,
            string point,
            string addiinfo,
            string type,
            ExportEnum f);
        

        /// <summary>
        /// 向数据中心发送爆管结果
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="sendStr"></param>
        /// <param name="sendText"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/sendAccidentResult?" +
                "sendStr={sendStr}" +
                "&sendText={sendText}")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        Rnt SendAccidentResult(
            string mapServerName, 
            string sendStr, 
            string sendText);

        //N94 向数据中心发送数据, post方式
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/AccidentServer/sendAccidentResult")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        Rnt SendAccidentResultPost(string mapServerName, Stream stream);

        //N95 由数据中心查询爆管结果
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/queryAccidentResult?" +
                "startTime={startTime}" +
                "&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        QueryAccResult queryAccidentResult(
            string mapServerName,
            string startTime,
            string endTime);

        //N65 根据设备id查询相关的用户id
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/QueryUserIdsByDevIds?" +
            "AuxTableName={AuxTableName}" +
            "&LayerID={LayerID}" +
            "&IDs={IDs}")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        SXUserIdsResult QueryUserIdsByDevIds(
            string MapServerName,
            string AuxTableName,
            string LayerID,
            string IDs);

        //用户id是单个字段或者多个字段组合（加“，”），且有部分用户一个设备对应多个用户，如阀门上接很多楼房用户，所以需post方式
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/AccidentServer/QueryUserIdsByDevIds")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        SXUserIdsResult QueryUserIdsByDevIdsPost(string MapServerName, Stream stream);

        //N66 根据用户id查询相关的详细信息
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AccidentServer/QueryUserInfoByUserIds?" +
            "AuxTableName={AuxTableName}" +
            "&LayerID={LayerID}" +
            "&IDs={IDs}" +
            "&Fields={Fields}" +
            "&ExportFlag={ExportFlag}")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        SXUserInfosResult QueryUserInfoByUserIds(
            string MapServerName,
            string AuxTableName,
            string LayerID,
            string IDs,
            string Fields,
            int ExportFlag);

        /// <summary>
        /// POST counterpart of QueryUserInfoByUserIds on the same path; WCF selects it by HTTP
        /// method. It has no parameters for AuxTableName, LayerID, IDs, Fields or ExportFlag.
        /// Whatever the operation needs beyond the map server name must therefore be read from the
        /// body Stream, whose layout is not fixed by this contract. Both variants return
        /// SXUserInfosResult.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/AccidentServer/QueryUserInfoByUserIds")]
        [CityOperationInterceptor(InterceptionType.ALL)]
        SXUserInfosResult QueryUserInfoByUserIdsPost(
            string MapServerName,
            Stream stream);
    }
}
