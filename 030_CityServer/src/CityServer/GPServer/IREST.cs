/*
 * Declares the HTTP contract of a WCF REST service for pipe-network GIS analysis, printing,
 * exports and checks. Each operation maps a URI template and an HTTP verb to a method that an
 * implementing class supplies. Many operations come in pairs: a GET that binds query-string text
 * to typed parameters, and a POST on the same path whose raw request body arrives as a Stream for
 * the implementation to parse. Most routes begin with a {mapServerName} segment that is passed to
 * the method; a few sit at the root. The return type decides the wire output: a Message is built
 * by the implementation, a Stream is sent as raw bytes, and any other type is serialized by WCF.
 * The interface holds no state.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ComponentModel;
using System.ServiceModel.Channels;
using System.IO;
using CityServer.GPServer.supportClasses;
using CityServer.GPServer.supportClasses.v2;
using CityServer.GPServer.PipeNetHealth.Result;
using CityServer.DataTypes;
using CityServer.FileDownload;


namespace CityServer.GPServer
{
    /// <summary>
    /// The Namespace value names the contract in service metadata and message XML. It plays no part
    /// in the HTTP routes, which come only from each operation's UriTemplate.
    /// </summary>
    [ServiceContract(Namespace = "http://pipenet.example/civ")]
    public interface IREST
    {
        //连通性判断服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/connectionJudge?geometryType={geometryType}&geometry1={geometry1}&geometry2={geometry2}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&tolerance={tolerance}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
        Message ConnectionJudge(string mapServerName, string geometryType, string geometry1, string geometry2, string imageDisplay, string mapExtent, int tolerance);
        /// <summary>
        /// POST twin of the GET above on the same path; WCF dispatches on verb plus template, so
        /// both coexist. A Stream parameter receives the whole raw body unparsed, and every other
        /// parameter must then be bound from the URI. The implementation therefore has to read both
        /// geometries, the display, the extent and the tolerance from the stream itself.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/connectionJudge", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ConnectionJudgePost(string mapServerName, Stream requestStream);
        //爆管分析服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/breakSurface?breaksurfacetype={breaksurfacetype}&geometryType={geometryType}&geometry1={geometry1}&geometry2={geometry2}&objectIds={objectIds}&lineSFName={lineSFName}", ResponseFormat = WebMessageFormat.Json)]
        Message BreakSurface(string mapServerName, string breaksurfacetype, string geometryType, string geometry1, string geometry2, string objectIds, string lineSFName);
        /// <summary>
        /// The path carries only the map server name. The six inputs that the GET reads from the
        /// query string must arrive inside the request body instead.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/breakSurface", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message BreakSurfacePost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Clients send the key break_Surface_As_Json, and the {breakSurfaceAsJson} variable binds
        /// its value to the parameter of that name. Unlike the plain breakSurface route, all inputs
        /// travel as one JSON text plus the f value.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/breakSurface/execute?f={f}&break_Surface_As_Json={breakSurfaceAsJson}", ResponseFormat = WebMessageFormat.Json)]
        Message BreakSurfaceTask(string mapServerName, string f, string breakSurfaceAsJson);
        /// <summary>
        /// Body-based form of the execute route. The extra /execute segment keeps it apart from the
        /// POST on {mapServerName}/breakSurface, which has one segment fewer.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/breakSurface/execute", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message BreakSurfaceTaskPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// {fileName} is a required path segment, so a request without a file name does not match
        /// this route. The returned Stream is written out as the response body and does not pass
        /// through the JSON serializer.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/breakSurface/imgs/{fileName}", ResponseFormat = WebMessageFormat.Json)]
        Stream BreakSurfaceImgs(string mapServerName, string fileName);
        //爆管分析服务（定制版）
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/TalmeRelbreakSurface?breaksurfacetype={breaksurfacetype}&geometryType={geometryType}&geometry1={geometry1}&geometry2={geometry2}&objectIds={objectIds}&lineSFName={lineSFName}", ResponseFormat = WebMessageFormat.Json)]
        Message TalmeRelBreakSurface(string mapServerName, string breaksurfacetype, string geometryType, string geometry1, string geometry2, string objectIds, string lineSFName);
        /// <summary>
        /// Mirrors the breakSurface POST under the TalmeRelbreakSurface literal. Because the
        /// literal segments differ, requests for the two variants always reach separate methods.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/TalmeRelbreakSurface", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message TalmeRelBreakSurfacePost(string mapServerName, Stream requestStream);
        /// <summary>
        /// As on the plain execute route, the client-facing query key is break_Surface_As_Json,
        /// while the bound parameter is breakSurfaceAsJson.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/TalmeRelbreakSurface/execute?f={f}&break_Surface_As_Json={breakSurfaceAsJson}", ResponseFormat = WebMessageFormat.Json)]
        Message TalmeRelBreakSurfaceTask(string mapServerName, string f, string breakSurfaceAsJson);
        /// <summary>
        /// POST form of the TalmeRel execute route; the request body replaces the f and JSON query
        /// values.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/TalmeRelbreakSurface/execute", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message TalmeRelBreakSurfaceTaskPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Image fetch for the TalmeRel variant. The file name comes from the final path segment,
        /// and the bytes go out exactly as returned.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/TalmeRelbreakSurface/imgs/{fileName}", ResponseFormat = WebMessageFormat.Json)]
        Stream TalmeRelBreakSurfaceImgs(string mapServerName, string fileName);
        //阀门分析服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/accidentHandling?layerIds={layerIds}&geometryType={geometryType}&geometry={geometry}&valveNods={valveNods}&isExact={isExact}&isExport={isExport}&f={f}&sr={sr}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&tolerance={tolerance}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Message AccidentHandling(string mapServerName, string layerIds, string geometryType, string geometry, string mapExtent, string valveNods, bool isExact, bool isExport, string imageDisplay, int sr, int tolerance, string type, string f);
        /// <summary>
        /// Body-based twin of AccidentHandling. The GET above lists its parameters in a different
        /// order from its query string. Binding goes by name, so signature order carries no
        /// meaning, but each GET parameter must match a template variable, or the service fails to
        /// open.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/accidentHandling", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AccidentHandlingPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Returns AccidentResultNew instead of Message, so WCF serializes the result object to
        /// JSON. The ints inSR, outSR, tolerance, limitSR and IsOpenFlg are converted from query
        /// text before the call. Text that does not convert fails the request before the method
        /// runs, and an omitted key yields 0. The string inputs arrive as null when omitted.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/accidentSX?layers={layers}&geometryType={geometryType}&geometry={geometry}&valveNods={valveNods}&f={f}&inSR={inSR}&outSR={outSR}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&tolerance={tolerance}&isexactAcc={isexactAcc}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&openValves={openValves}&closeValves={closeValves}&IsOpenFlg={IsOpenFlg}", ResponseFormat = WebMessageFormat.Json)]
        AccidentResultNew AccidentSearchSX(string mapServerName, string layers, string geometryType, string geometry,
          string valveNods, string f, int inSR, int outSR, string imageDisplay, string mapExtent, int tolerance, string isexactAcc, string limitPolygon, string limitType, int limitSR, string openValves, string closeValves, int IsOpenFlg);
        /// <summary>
        /// The template variable is {mapServerName} while the parameter is MapServerName; WCF
        /// matches these names without regard to case, so the value still binds. No ResponseFormat
        /// is set, so the behavior's default format applies instead of forced JSON. ExportFlag must
        /// convert to an int.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/QueryUserInfoByUserIds?AuxTableName={AuxTableName}&LayerID={LayerID}&IDs={IDs}&Fields={Fields}&ExportFlag={ExportFlag}")]
        SXUserInfosResult QueryUserInfoByUserIds(string MapServerName, string AuxTableName, string LayerID, string IDs, string Fields, int ExportFlag);
        /// <summary>
        /// POST twin whose raw body replaces AuxTableName, LayerID, IDs, Fields and ExportFlag.
        /// Like the GET it sets no ResponseFormat, so replies use the default format.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/QueryUserInfoByUserIds")]
        SXUserInfosResult QueryUserInfoByUserIdsPost(string MapServerName, Stream stream);
        /// <summary>
        /// Takes device IDs and returns user IDs as an SXUserIdsResult. Every input except the map
        /// server name is an optional query value and reads as null when missing.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/QueryUserIdsByDevIds?AuxTableName={AuxTableName}&LayerID={LayerID}&IDs={IDs}")]
        SXUserIdsResult QueryUserIdsByDevIds(string MapServerName, string AuxTableName, string LayerID, string IDs);
        /// <summary>
        /// Body-based form of the user-ID lookup. Like its GET twin it carries no ResponseFormat.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/QueryUserIdsByDevIds")]
        SXUserIdsResult QueryUserIdsByDevIdsPost(string MapServerName, Stream stream);
        //属性量算服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/{id}/queryExport?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&bufdistance={bufdistance}&text={text}&where={where}&spatialRel={spatialRel}&outSR={outSR}&outFields={outFields}&orderby={orderby}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryExportToExcel(string mapServerName, string id, string geometryType, string geometry, int inSR,
            double bufDistance, string text, string where, string spatialRel, int outSR, string outFields, string orderby);
        /// <summary>
        /// POST export route. Its second segment is named {layerId}, while the GET names it {id};
        /// both capture the same segment. The literal QueryExport differs from the GET's
        /// queryExport only in case, which UriTemplate matching ignores, so the two share a path
        /// and are told apart by verb.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/{layerId}/QueryExport", ResponseFormat = WebMessageFormat.Json)]
        Message QueryExportToExcelPost(string mapServerName, string layerId, Stream requestStream);
        /// <summary>
        /// Exports by explicit object IDs instead of a spatial or attribute filter. objectIds,
        /// outFields and orderby reach the method as text, exactly as sent.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/{layerId}/queryExportbyObjectIDs?objectIds={objectIds}&outFields={outFields}&orderby={orderby}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryExportToExcelbyObjectIDs(string mapServerName, string layerId, string objectIds, string outFields, string orderby);
        /// <summary>
        /// Body-based twin of the object-ID export; layerId still comes from the path segment, not
        /// from the body.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/{layerId}/QueryExportbyObjectIDs", ResponseFormat = WebMessageFormat.Json)]
        Message QueryExportToExcelbyObjectIDsPost(string mapServerName, string layerId, Stream requestStream);
        /// <summary>
        /// Fetches a file by the name given in the last segment. The four-segment path keeps it
        /// apart from the three-segment queryExport route. With a Stream return, the bytes go out
        /// unserialized.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/{id}/queryExport/{fileName}")]
        Stream QueryExportToExcelFile(string mapServerName, string id, string fileName);
        //mapDownload服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/mapDownload?geometryType={geometryType}&geometry={geometry}&bboxSR={bboxSR}&direction={direction}&layers={layers}&paperSize={papersize}&pageEdge={pageedge}&paperScale={paperScale}&printSR={printSR}&dpi={dpi}&printType={printType}&dScale={dScale}&isUnzip={isUnzip}&format={format}&tempvar={tempvar}&tileServerURL={tileServerURL}&screenSize={screenSize}&imgsize={imgsize}&framevar={framevar}&bRapidOut={bRapidOut}&mutPolygon={mutPolygon}&where={where}", ResponseFormat = WebMessageFormat.Json)]
        ExportResult MapDownload(string mapServerName, string geometryType, string geometry, int bboxSR, string direction, string layers, string paperSize, string pageEdge,
       string paperScale, int printSR, int dpi, string printType, string dScale, bool isUnzip, string format, string tempvar, string tileServerURL,
       string screenSize, string imgsize, string framevar, bool bRapidOut, string mutPolygon,string where);
        /// <summary>
        /// POST form of MapDownload. The GET's more than twenty query values, including int and
        /// bool ones that WCF converts there, must all be carried in the body and parsed by the
        /// implementation.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/mapDownload", ResponseFormat = WebMessageFormat.Json)]
        ExportResult MapDownloadPost(string mapServerName, Stream requestStream);
        //mapDownloadNew服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/mapDownloadNew?geometryType={geometryType}&geometry={geometry}&bboxSR={bboxSR}&direction={direction}&layers={layers}&paperSize={papersize}&pageEdge={pageedge}&paperScale={paperScale}&printSR={printSR}&dpi={dpi}&printType={printType}&dScale={dScale}&isUnzip={isUnzip}&format={format}&tempvar={tempvar}&tileServerURL={tileServerURL}&screenSize={screenSize}&imgsize={imgsize}&framevar={framevar}&bRapidOut={bRapidOut}&mapFrame={mapFrame}&labelText={labelText}&scaleText={scaleText}&unit={unit}&caption={caption}&subhead={subhead}&security={security}&authority={authority}&source={source}&person={person}&linkTable={linkTable}&manualLinkTable={manualLinkTable}&userID={userID}&recieverName={recieverName}&recieverDepart={recieverDepart}&recieverPhone={recieverPhone}&usage={usage}&layerNames={layerNames}", ResponseFormat = WebMessageFormat.Json)]
        ExportResult MapDownloadNew(string mapServerName, string geometryType, string geometry, int bboxSR, string direction, string layers, string paperSize, string pageEdge,
         string paperScale, int printSR, int dpi, string printType, string dScale, bool isUnzip, string format, string tempvar, string tileServerURL,
         string screenSize, string imgsize, string framevar, bool bRapidOut, int mapFrame, int labelText, int scaleText, int unit, string caption, string subhead, string security, string authority, string source,
         string person, string linkTable, int manualLinkTable, string userID, string recieverName, string recieverDepart, string recieverPhone, string usage,
         string layerNames);
        /// <summary>
        /// POST form of MapDownloadNew. Every print, frame, label and recipient field of the GET
        /// arrives in the body instead of the query string.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/mapDownloadNew", ResponseFormat = WebMessageFormat.Json)]
        ExportResult MapDownloadNewPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 专题图输出数据统计
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "getCADLog?where={where}", ResponseFormat = WebMessageFormat.Json)]
        List<CADLog> getCADLog(string where);
        /// <summary>
        /// Root route with no map server segment, so log queries do not depend on a map service
        /// path. The body replaces the where filter of the GET.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "getCADLog", ResponseFormat = WebMessageFormat.Json)]
        List<CADLog> getCADLogPost(Stream requestStream);
        //出图日志查询
        [OperationContract, WebGet(UriTemplate = "getCADLogNew?startDate={startDate}&endDate={endDate}&user={user}&departName={departName}&pageIndex={pageIndex}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        CADLogResult getCADLogNew(string startDate, string endDate, string user, string departName, int pageIndex, int pageSize);
        /// <summary>
        /// Body-based paged log query. pageIndex and pageSize, which the GET converts from text to
        /// ints, must be read from the stream here.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "getCADLogNew", ResponseFormat = WebMessageFormat.Json)]
        CADLogResult getCADLogNewPost(Stream requestStream);
        /// <summary>
        /// Parameter order (fileName before subFolder) differs from the path order
        /// {subFolder}/{fileName}. Binding goes by name, so a request to /m/fileDownload/a/b gets
        /// subFolder "a" and fileName "b". The Stream is returned as raw bytes.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/fileDownload/{subFolder}/{fileName}")]
        Stream FileDownload(string mapServerName, string fileName, string subFolder);
        /// <summary>
        /// Besides the map server name, the GET declares only the f value; no geometry or distance
        /// parameters are bound for it.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/bufferAnalyse?f={f}", ResponseFormat = WebMessageFormat.Json)]
        Message BufferAnalyse(string mapServerName, string f);
        /// <summary>
        /// POST twin on the same bufferAnalyse path; the raw body is passed through for the
        /// implementation to parse.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/bufferAnalyse", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message BufferAnalysePost(string mapServerName, Stream requestStream);
        /// <summary>
        /// The query key buffer_Analyse_As_Json is bound through {bufferAnalyseAsJson} to the
        /// parameter of that name, so clients must use the underscored key.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/bufferAnalyse/execute?f={f}&buffer_Analyse_As_Json={bufferAnalyseAsJson}", ResponseFormat = WebMessageFormat.Json)]
        Message BufferAnalyseTask(string mapServerName, string f, string bufferAnalyseAsJson);
        /// <summary>
        /// Body form of the buffer execute route; the extra /execute segment separates it from the
        /// plain bufferAnalyse POST.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/bufferAnalyse/execute", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message BufferAnalyseTaskPost(string mapServerName, Stream requestStream);
        //打印服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/printMap?bbox={bbox}&bboxSR={bboxSR}&layers={layers}&layerDefs={layerDefs}&format={format}&transparent={transparent}&dpi={dpi}&scale={scale}&pageEdge={pageEdge}&pageDirection={pageDirection}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        PrintMapResult PrintMap(string mapServerName, string bbox, int bboxSR, string layers, string layerDefs,
            string format, string transparent, int dpi, string scale, string pageEdge, int pageDirection, string pageSize);
        /// <summary>
        /// POST twin of PrintMap. Both verbs return PrintMapResult, serialized by WCF, so the reply
        /// shape is the same whichever verb is used.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/printMap", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        PrintMapResult PrintMapPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// scale and dpi are doubles converted from query text before the call, so a non-numeric
        /// value fails the request. The nested list becomes a JSON array of arrays of PageMapInfo.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/printMap/calcPage?geometry={geometry}&scale={scale}&paperSize={paperSize}&margin={margin}&dpi={dpi}&orientation={orientation}", ResponseFormat = WebMessageFormat.Json)]
        List<List<PageMapInfo>> CalcPage(string mapServerName, string geometry, double scale, string paperSize, string margin, double dpi, string orientation);
        /// <summary>
        /// Body form of CalcPage on the printMap/calcPage path; it returns the same nested page
        /// list.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/printMap/calcPage", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<List<PageMapInfo>> CalcPagePost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Returns a plain string, which the JSON response format sends as a quoted JSON string
        /// literal. The seven ints (dpi, width, height, the two paper pixel sizes, top and left)
        /// are converted from query text and must be valid integers.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/printMap/exportEx?layers={layers}&geometry={geometry}&format={format}&transparent={transparent}&dpi={dpi}&width={width}&height={height}&paperPixWidth={paperPixWidth}&paperPixHeight={paperPixHeight}&top={top}&left={left}", ResponseFormat = WebMessageFormat.Json)]
        string ExportEx(string mapServerName, string layers, string geometry, string format, string transparent, int dpi, int width, int height, int paperPixWidth, int paperPixHeight, int top, int left);
        /// <summary>
        /// POST twin of ExportEx; like the GET, it returns a string rather than a stream.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/printMap/exportEx", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        string ExportExPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes the same inputs as ExportEx, but the result is a Stream written directly as the
        /// response body, not a string.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/printMap/exportPrint?layers={layers}&geometry={geometry}&format={format}&transparent={transparent}&dpi={dpi}&width={width}&height={height}&paperPixWidth={paperPixWidth}&paperPixHeight={paperPixHeight}&top={top}&left={left}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportPrint(string mapServerName, string layers, string geometry, string format, string transparent, int dpi, int width, int height, int paperPixWidth, int paperPixHeight, int top, int left);
        /// <summary>
        /// Body form of ExportPrint; the returned Stream is still sent unserialized.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/printMap/exportPrint", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportPrintPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// tolerance and isOpenFlg are ints converted from query text. isexactAcc stays a string,
        /// so interpreting it is left to the implementation. Results come back as a list of
        /// IncidentResult serialized to JSON.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/IncidentOperNew?geometry={geometry}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&isexactAcc={isexactAcc}&tolerance={tolerance}&invalidateValves={invalidateValves}&isOpenFlg={isOpenFlg}&barrier={barrier}&layerIDs={layerIDs}", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> IncidentOperNew(string mapServerName, string geometry, string imageDisplay, string mapExtent, string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg, string barrier, string layerIDs);
        /// <summary>
        /// POST twin of IncidentOperNew, with the same IncidentResult list in the reply.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/IncidentOperNew", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> IncidentOperNewPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Starts from a feature identified by layerID and ObjID instead of a geometry with a
        /// display and extent, and takes no barrier or layerIDs.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/IncidentOperNew_SH?layerID={layerID}&ObjID={ObjID}&isexactAcc={isexactAcc}&tolerance={tolerance}&invalidateValves={invalidateValves}&isOpenFlg={isOpenFlg}", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> IncidentOperNew_SH(string mapServerName, string layerID, string ObjID, string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg);
        /// <summary>
        /// Body form of the _SH variant. Clients address it by the route IncidentOperNew_SH, so
        /// renaming the method would not change the URL.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/IncidentOperNew_SH", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> IncidentOperNewPost_SH(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes two geometries with separate extents, fGeometry with fMapExtent and sGeometry with
        /// sMapExtent, sharing one imageDisplay and tolerance.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/IncidentOperNew_AKS?fGeometry={fGeometry}&sGeometry={sGeometry}&imageDisplay={imageDisplay}&fMapExtent={fMapExtent}&sMapExtent={sMapExtent}&isexactAcc={isexactAcc}&tolerance={tolerance}&invalidateValves={invalidateValves}&isOpenFlg={isOpenFlg}&barrier={barrier}", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> IncidentOperNew_AKS(string mapServerName, string fGeometry, string sGeometry, string imageDisplay, string fMapExtent, string sMapExtent, string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg, string barrier);
        /// <summary>
        /// POST twin of the _AKS variant on the same path, returning the same IncidentResult list.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/IncidentOperNew_AKS", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> IncidentOperNewPost_AKS(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes the same query set as IncidentOperNew minus layerIDs.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/IncidentOperNew_SP?geometry={geometry}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&isexactAcc={isexactAcc}&tolerance={tolerance}&invalidateValves={invalidateValves}&isOpenFlg={isOpenFlg}&barrier={barrier}", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> IncidentOperNew_SP(string mapServerName, string geometry, string imageDisplay, string mapExtent, string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg, string barrier);
        /// <summary>
        /// Body form of the _SP variant. The method name puts Post after _SP, while the route stays
        /// IncidentOperNew_SP.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/IncidentOperNew_SP", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> IncidentOperNew_SPPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Starts from geoPoint rather than geometry. bControlPress is a string, not a bool, so no
        /// Boolean conversion happens before the call.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/MidPressOperEx?geoPoint={geoPoint}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&tolerance={tolerance}&invalidateValves={invalidateValves}&bControlPress={bControlPress}&layerIDs={layerIDs}", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> MidPressOperEx(string mapServerName, string geoPoint, string imageDisplay, string mapExtent, int tolerance, string invalidateValves, string bControlPress, string layerIDs);
        /// <summary>
        /// POST twin of MidPressOperEx, returning the same IncidentResult list.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/MidPressOperEx", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<IncidentResult> MidPressOperExPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Shares the incident inputs (geometry, display, extent, exactness, tolerance and invalid
        /// valves), but returns a Message built by the implementation rather than a typed list.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/exportMaintenanceMap?geometry={geometry}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&isexactAcc={isexactAcc}&tolerance={tolerance}&invalidateValves={invalidateValves}", ResponseFormat = WebMessageFormat.Json)]
        Message ExportMaintenanceMap(string mapServerName, string geometry, string imageDisplay, string mapExtent, string isexactAcc, int tolerance, string invalidateValves);
        /// <summary>
        /// Body form of the maintenance-map export on the same path.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/exportMaintenanceMap", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ExportMaintenanceMapPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// All six inputs are strings, so nothing is converted before the call, and any omitted key
        /// arrives as null.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/clipMap2Civproj?userName={userName}&geometry={geometry}&geometryType={geometryType}&caseNO={caseNO}&taskName={taskName}&quyu={quyu}", ResponseFormat = WebMessageFormat.Json)]
        Message ClipMap2Civproj(string mapServerName, string userName, string geometry, string geometryType, string caseNO, string taskName, string quyu);
        /// <summary>
        /// POST twin of ClipMap2Civproj on the same path.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/clipMap2Civproj", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ClipMap2CivprojPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// WebInvoke without a Method defaults to POST, so this upload expects POST. fileName and
        /// subFolder come from the query string, and the Stream, the only parameter not in the
        /// template, receives the raw request body. The route has no map server segment.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "fileUpload?fileName={fileName}&subFolder={subFolder}")]
        Message FileUpload(string fileName, string subFolder, Stream stream);
        /// <summary>
        /// Returns REST.NoticeExportResult, a type reached through a REST namespace name. layerId
        /// and objectIds are strings and are not converted.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/NoticeExport?layerId={layerId}&objectIds={objectIds}", ResponseFormat = WebMessageFormat.Json)]
        REST.NoticeExportResult NoticeExport(string mapServerName, string layerId, string objectIds);
        /// <summary>
        /// Body form of NoticeExport, with the same result type.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/NoticeExport", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        REST.NoticeExportResult NoticeExportPost(string mapServerName, Stream requestStream);
        //检修图V2
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/exportMaintenanceMap2", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        ExportMaintenanceMapResult ExportMaintenanceMap2Post(string mapServerName, Stream requestStream);
        /// <summary>
        /// GET on the same exportMaintenanceMap2 path as the POST above. It binds only the map
        /// server name, so it takes no other input from the request.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/exportMaintenanceMap2", ResponseFormat = WebMessageFormat.Json)]
        ExportMaintenanceMapResult ExportMaintenanceMap2(string mapServerName);
        //燃气专题图出图服服务
        /// <summary>
        /// 获取导出模板名称清单
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PrintMapNew/GetExportTemplateNameList", ResponseFormat = WebMessageFormat.Json)]
        GetExportTemplateNameListResult GetExportTemplateNameList(string mapServerName);
        /// <summary>
        /// POST form of the template-name listing. It accepts a body, although the GET needs no
        /// input beyond the map server name.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PrintMapNew/GetExportTemplateNameList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        GetExportTemplateNameListResult GetExportTemplateNameListPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 获取导出模板缩略图
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="templateName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PrintMapNew/GetExportTemplateThumbnail?templateName={templateName}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetExportTemplateThumbnail(string mapServerName, string templateName);
        /// <summary>
        /// Returns the thumbnail as a Stream sent as raw bytes. In this form, templateName travels
        /// in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PrintMapNew/GetExportTemplateThumbnail", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Stream GetExportTemplateThumbnailPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 获取模板内图面元素信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="templateName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PrintMapNew/GetTemplateFldsByName?templateName={templateName}", ResponseFormat = WebMessageFormat.Json)]
        GetTemplateFldsByNameResult GetTemplateFldsByName(string mapServerName, string templateName);
        /// <summary>
        /// Body form of GetTemplateFldsByName, with the same result type.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PrintMapNew/GetTemplateFldsByName", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        GetTemplateFldsByNameResult GetTemplateFldsByNamePost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 出图接口
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="paperName"></param>
        /// <param name="paperHigh"></param>
        /// <param name="paperWidth"></param>
        /// <param name="direction"></param>
        /// <param name="printQuality"></param>
        /// <param name="rect"></param>
        /// <param name="framType"></param>
        /// <param name="labelText"></param>
        /// <param name="scaleText"></param>
        /// <param name="unit"></param>
        /// <param name="caption"></param>
        /// <param name="subhead"></param>
        /// <param name="security"></param>
        /// <param name="authority"></param>
        /// <param name="source"></param>
        /// <param name="person"></param>
        /// <param name="tmplName"></param>
        /// <param name="tmplInfo"></param>
        /// <param name="printLayerInfo"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PrintMapNew/PrintDownload?paperName={paperName}&paperHigh={paperHigh}&paperWidth={paperWidth}&direction={direction}&printQuality={printQuality}&rect={rect}&framType={framType}&labelText={labelText}&scaleText={scaleText}&unit={unit}&caption={caption}&subhead={subhead}&security={security}&authority={authority}&source={source}&person={person}&linkTable={linkTable}&manualLinkTable={manualLinkTable}&tmplName={tmplName}&tmplInfo={tmplInfo}&printLayerInfo={printLayerInfo}", ResponseFormat = WebMessageFormat.Json)]
        PrintDownloadResult PrintDownload(string mapServerName, string paperName, string paperHigh, string paperWidth, string direction,
            string printQuality, string rect, string framType, string labelText, string scaleText, string unit, string caption,
            string subhead, string security, string authority, string source, string person, string linkTable, string manualLinkTable, string tmplName, string tmplInfo, string printLayerInfo);
        /// <summary>
        /// POST twin of PrintDownload. The GET's twenty-one print fields, all strings, move into
        /// the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PrintMapNew/PrintDownload", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        PrintDownloadResult PrintDownloadPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes the same twenty-one string fields as PrintDownload plus loadName. All are strings,
        /// so none are converted, and any omitted key is null.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PrintMapNew/PrintDownloadWatermark?paperName={paperName}&paperHigh={paperHigh}&paperWidth={paperWidth}&direction={direction}&printQuality={printQuality}&rect={rect}&framType={framType}&labelText={labelText}&scaleText={scaleText}&unit={unit}&caption={caption}&subhead={subhead}&security={security}&authority={authority}&source={source}&person={person}&linkTable={linkTable}&manualLinkTable={manualLinkTable}&tmplName={tmplName}&tmplInfo={tmplInfo}&printLayerInfo={printLayerInfo}&loadName={loadName}", ResponseFormat = WebMessageFormat.Json)]
        PrintDownloadResult PrintDownloadWatermark(string mapServerName, string paperName, string paperHigh, string paperWidth, string direction,
            string printQuality, string rect, string framType, string labelText, string scaleText, string unit, string caption,
            string subhead, string security, string authority, string source, string person, string linkTable, string manualLinkTable, string tmplName, string tmplInfo, string printLayerInfo, string loadName);
        /// <summary>
        /// Body form of the watermark download, returning the same PrintDownloadResult.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PrintMapNew/PrintDownloadWatermark", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        PrintDownloadResult PrintDownloadWatermarkPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 出图预览功能
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="paperName"></param>
        /// <param name="paperHigh"></param>
        /// <param name="paperWidth"></param>
        /// <param name="direction"></param>
        /// <param name="printQuality"></param>
        /// <param name="rect"></param>
        /// <param name="framType"></param>
        /// <param name="labelText"></param>
        /// <param name="scaleText"></param>
        /// <param name="unit"></param>
        /// <param name="caption"></param>
        /// <param name="subhead"></param>
        /// <param name="security"></param>
        /// <param name="authority"></param>
        /// <param name="source"></param>
        /// <param name="person"></param>
        /// <param name="tmplName"></param>
        /// <param name="tmplInfo"></param>
        /// <param name="printLayerInfo"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PrintMapNew/PrintPreview?paperName={paperName}&paperHigh={paperHigh}&paperWidth={paperWidth}&direction={direction}&printQuality={printQuality}&rect={rect}&framType={framType}&labelText={labelText}&scaleText={scaleText}&unit={unit}&caption={caption}&subhead={subhead}&security={security}&authority={authority}&source={source}&person={person}&linkTable={linkTable}&manualLinkTable={manualLinkTable}&tmplName={tmplName}&tmplInfo={tmplInfo}&printLayerInfo={printLayerInfo}", ResponseFormat = WebMessageFormat.Json)]
        Stream PrintPreview(string mapServerName, string paperName, string paperHigh, string paperWidth, string direction,
          string printQuality, string rect, string framType, string labelText, string scaleText, string unit, string caption,
          string subhead, string security, string authority, string source, string person, string linkTable, string manualLinkTable, string tmplName, string tmplInfo, string printLayerInfo);
        /// <summary>
        /// POST twin of PrintPreview. The preview comes back as a Stream written as raw bytes, not
        /// as a PrintDownloadResult.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PrintMapNew/PrintPreview", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Stream PrintPreviewPost(string mapServerName, Stream requestStream);
        //上游追踪分析v2
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/{layerID}/WaterFlowPathAnly?OID={OID}", ResponseFormat = WebMessageFormat.Json)]
        WaterFlowPathAnlyResult WaterFlowPathAnly(string mapServerName, string layerID, int OID);
        /// <summary>
        /// POST twin; layerID stays a path segment, while the OID that the GET converts to an int
        /// moves into the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/{layerID}/WaterFlowPathAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        WaterFlowPathAnlyResult WaterFlowPathAnlyPost(string mapServerName, string layerID, Stream requestStream);
        /// <summary>
        /// Has the same path shape and int OID as WaterFlowPathAnly under the WaterFlowPathAnlyNew
        /// literal. OID must convert to an int.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/{layerID}/WaterFlowPathAnlyNew?OID={OID}", ResponseFormat = WebMessageFormat.Json)]
        WaterFlowPathAnlyResult WaterFlowPathAnlyNew(string mapServerName, string layerID, int OID);
        /// <summary>
        /// Body form of the New variant; layerID again comes from the path.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/{layerID}/WaterFlowPathAnlyNew", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        WaterFlowPathAnlyResult WaterFlowPathAnlyNewPost(string mapServerName, string layerID, Stream requestStream);
        //停气通知服务
#region 停气通知服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PressBreakAnly?breakPointGeometry={breakPointGeometry}&layerId={layerId}&objectId={objectId}&invalidateValves={invalidateValves}&isExport={isExport}", ResponseFormat = WebMessageFormat.Json)]
        Message PressBreakAnly(string mapServerName, string breakPointGeometry, int layerId, int objectId, string invalidateValves, string isExport);
        /// <summary>
        /// POST form of PressBreakAnly. layerId and objectId, which are ints in the GET, must be
        /// parsed from the body here; isExport is a string in both.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PressBreakAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message PressBreakAnlyPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes the same query set as PressBreakAnly under the LowPressBreakAnly literal, with the
        /// same int conversions for layerId and objectId.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/LowPressBreakAnly?breakPointGeometry={breakPointGeometry}&layerId={layerId}&objectId={objectId}&invalidateValves={invalidateValves}&isExport={isExport}", ResponseFormat = WebMessageFormat.Json)]
        Message LowPressBreakAnly(string mapServerName, string breakPointGeometry, int layerId, int objectId, string invalidateValves, string isExport);
        /// <summary>
        /// Body form of the low-pressure variant.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/LowPressBreakAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message LowPressBreakAnlyPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes a single breakLineInfo text instead of a break point with a layer and object pair.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/MutPntPressBreakAnly?breakLineInfo={breakLineInfo}&isExport={isExport}", ResponseFormat = WebMessageFormat.Json)]
        Message MutPntPressBreakAnly(string mapServerName, string breakLineInfo, string isExport);
        /// <summary>
        /// POST twin of MutPntPressBreakAnly.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/MutPntPressBreakAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message MutPntPressBreakAnlyPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Root route without a map server segment. imgPath comes from the query string, and the
        /// image is returned as a raw Stream.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "GetAnlyResultImge?imgPath={imgPath}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAnlyResultImge(string imgPath);
#endregion
        //断面分析服务
        #region 断面分析服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/ProfileMapAnly?point0={point0}&point1={point1}", ResponseFormat = WebMessageFormat.Json)]
        Message ProfileMapAnly(string mapServerName, string point0, string point1);
        /// <summary>
        /// POST twin of ProfileMapAnly, carrying point0 and point1 in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/ProfileMapAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ProfileMapAnlyPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Adds layerIds to the two points; no POST twin is declared for this route.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/ProfileMapAnlySH?point0={point0}&point1={point1}&layerIds={layerIds}", ResponseFormat = WebMessageFormat.Json)]
        Message ProfileMapAnlySH(string mapServerName, string point0, string point1, string layerIds);
        #endregion
        #region 纵剖面分析服务
        //纵剖面分析服务
        /// <summary>
        /// 纵剖面分析服务
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="objectInfo"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/VertSurfaceAnly?objectInfo={objectInfo}", ResponseFormat = WebMessageFormat.Json)]
        [Description("纵剖面分析")]
        Message VertSurfaceAnly(string mapServerName, string objectInfo);
        /// <summary>
        /// 纵剖面分析服务
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/VertSurfaceAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        [Description("纵剖面分析")]
        Message VertSurfaceAnlyPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 排水纵剖面分析
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="objectInfo"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/DrainVertSurfaceAnly?objectInfo={objectInfo}", ResponseFormat = WebMessageFormat.Json)]
        [Description("纵剖面分析")]
        Message DrainVertSurfaceAnly(string mapServerName, string objectInfo);
        /// <summary>
        /// 排水纵剖面分析
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/DrainVertSurfaceAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        [Description("纵剖面分析")]
        Message DrainVertSurfaceAnlyPost(string mapServerName, Stream requestStream);
        #endregion
        ////燃气区域连通分析服务
        #region 燃气区域连通分析服务
        /// <summary>
        /// 连通性判断服务
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId0"></param>
        /// <param name="objectId0"></param>
        /// <param name="layerId1"></param>
        /// <param name="objectId1"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/ConnectionJudgeNew?layerId0={layerId0}&objectId0={objectId0}&layerId1={layerId1}&objectId1={objectId1}", ResponseFormat = WebMessageFormat.Json)]
        Message ConnectionJudgeNew(string mapServerName, int layerId0, int objectId0, int layerId1, int objectId1);
        /// <summary>
        /// POST twin of ConnectionJudgeNew. The GET's four ints, two layer and object pairs, must
        /// be read from the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/ConnectionJudgeNew", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ConnectionJudgeNewPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 三维连通性分析服司
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId0"></param>
        /// <param name="objectId0"></param>
        /// <param name="layerId1"></param>
        /// <param name="objectId1"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/ConnectionJudge3D?layerId0={layerId0}&objectId0={objectId0}&layerId1={layerId1}&objectId1={objectId1}", ResponseFormat = WebMessageFormat.Json)]
        Message ConnectionJudge3D(string mapServerName, int layerId0, int objectId0, int layerId1, int objectId1);
        /// <summary>
        /// Body form of ConnectionJudge3D, with the same two layer and object pairs.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/ConnectionJudge3D", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ConnectionJudge3DPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 燃气区域连通分析服务
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <param name="geometry"></param>
        /// <param name="useValveState"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/SelRegConnectionAnly?layerId={layerId}&objectId={objectId}&geometry={geometry}&useValveState={useValveState}", ResponseFormat = WebMessageFormat.Json)]
        [Description("燃气区域连通分析")]
        Message SelRegConnectionAnly(string mapServerName, int layerId, int objectId, string geometry, string useValveState);
        /// <summary>
        /// POST twin of SelRegConnectionAnly. useValveState is a string in the GET, so no Boolean
        /// conversion is applied there either.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/SelRegConnectionAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SelRegConnectionAnlyPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 查询孤立点服务
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometry"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <param name="requestXls"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/NetEndNodQuery?geometry={geometry}&where={where}&orderBy={orderBy}&requestXls={requestXls}", ResponseFormat = WebMessageFormat.Json)]
        [Description("燃气区域内孤立点分析包括端点")]
        Message NetEndNodQuery(string mapServerName, string geometry, string where, string orderBy, string requestXls);
        /// <summary>
        /// Body form of NetEndNodQuery; requestXls is a string in the GET, as are where and
        /// orderBy.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/NetEndNodQuery", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message NetEndNodQueryPost(string mapServerName, Stream requestStream);
        ////处理孤立点服务
        /// <summary>
        /// 处理孤立点服务
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <param name="dealMan"></param>
        /// <param name="dealManField"></param>
        /// <param name="dealTime"></param>
        /// <param name="dealTimeField"></param>
        /// <param name="dealState"></param>
        /// <param name="dealStateField"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/{layerId}/NetEndNodeHandle?objectId={objectId}&dealMan={dealMan}&dealManField={dealManField}&dealTime={dealTime}&dealTimeField={dealTimeField}&dealState={dealState}&dealStateField={dealStateField}", ResponseFormat = WebMessageFormat.Json)]
        [Description("孤立点分析处理")]
        Message NetEndNodeHandle(string mapServerName, string layerId, string objectId, string dealMan, string dealManField, string dealTime, string dealTimeField, string dealState, string dealStateField);
        /// <summary>
        /// POST twin. layerId stays in the path, while the object ID and the three name and field
        /// pairs move into the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/{layerId}/NetEndNodeHandle", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message NetEndNodeHandlePost(string mapServerName, string layerId, Stream requestStream);
        ////处理孤立点历史
        /// <summary>
        /// 处理孤立点历史
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/{layerId}/NetEndNodeHandleHistory?objectId={objectId}", ResponseFormat = WebMessageFormat.Json)]
        [Description("孤立点分析处理历史")]
        Message NetEndNodeHandleHistory(string mapServerName, string layerId, string objectId);
        /// <summary>
        /// Body form of the handling history; layerId again comes from the path.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/{layerId}/NetEndNodeHandleHistory", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message NetEndNodeHandleHistoryPost(string mapServerName, string layerId, Stream requestStream);
        #endregion
        //巡检分析服务
        #region 巡检分析服务
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PatrolAnly?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Message PatrolAnly(string mapServerName, string date);
        /// <summary>
        /// POST twin of PatrolAnly, with date in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PatrolAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message PatrolAnlyPost(string mapServerName, Stream requestStream);
        //累计巡检管道长度检查
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/TotalPatrolPipeLen?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        Message TotalPatrolPipeLen(string mapServerName, string startDate, string endDate);
        /// <summary>
        /// Body form of TotalPatrolPipeLen, carrying the start and end dates.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/TotalPatrolPipeLen", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message TotalPatrolPipeLenPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Adds areaName to the date range of TotalPatrolPipeLen.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/TotalPatrolPipeLen2?startDate={startDate}&endDate={endDate}&areaName={areaName}", ResponseFormat = WebMessageFormat.Json)]
        Message TotalPatrolPipeLen2(string mapServerName, string startDate, string endDate, string areaName);
        /// <summary>
        /// POST twin of TotalPatrolPipeLen2 on the same path.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/TotalPatrolPipeLen2", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message TotalPatrolPipeLen2Post(string mapServerName, Stream requestStream);
        /// <summary>
        /// GET with no input beyond the map server name.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/UpdatePatrolRegInfo", ResponseFormat = WebMessageFormat.Json)]
        Message UpdatePatrolRegInfo(string mapServerName);
        /// <summary>
        /// Unlike most POST twins, this path ends in UpdatePatrolRegInfoPost rather than repeating
        /// the GET path, so POST clients must use that literal.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/UpdatePatrolRegInfoPost", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdatePatrolRegInfoPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes the same query set as TotalPatrolPipeLen2 under a different literal; no POST twin
        /// is declared.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/TotalPatrolPipeLenByArea?startDate={startDate}&endDate={endDate}&areaName={areaName}", ResponseFormat = WebMessageFormat.Json)]
        Message TotalPatrolPipeLenByArea(string mapServerName, string startDate, string endDate, string areaName);
        /// <summary>
        /// Root route with no parameters at all.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "GetAreaNameList", ResponseFormat = WebMessageFormat.Json)]
        Message GetAreaNameList();
        #endregion
        //管网健康度-统计项自动赋值
        #region 管网健康度-统计项自动赋值
#region 管网健康度-统计项自动赋值
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/CreateHealthTbl", ResponseFormat = WebMessageFormat.Json)]
        Message CreateHealthTbl(string mapServerName);
        /// <summary>
        /// POST twin of CreateHealthTbl. It accepts a body, although the GET needs nothing beyond
        /// the map server name.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/CreateHealthTbl", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CreateHealthTblPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// The @ only escapes the identifier. The parameter is still named where, which matches the
        /// {where} variable.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/UpdateHealthTblRcd?fldValInfo={fldValInfo}&geometry={geometry}&layerId={layerId}&where={where}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateHealthTblRcd(string mapServerName, string fldValInfo, string geometry, string layerId, string @where);
        /// <summary>
        /// Body form of UpdateHealthTblRcd.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/UpdateHealthTblRcd", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateHealthTblRcdPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// layerId and nType are converted from query text to ints before the call, and fields
        /// stays a string.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/UpdateHealthTblStru?layerId={layerId}&nType={nType}&fields={fields}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateHealthTblStru(string mapServerName, int layerId, int nType, string fields);
        /// <summary>
        /// Body form of UpdateHealthTblStru.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/UpdateHealthTblStru", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateHealthTblStruPost(string mapServerName, Stream requestStream);
#endregion
        #region 管网健康度-风险分析
        /// <summary>
        /// 获取管网健康度结果
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PipeNetHealthStat", ResponseFormat = WebMessageFormat.Json)]
        Message PipeNetHealthStat(string mapServerName);
        /// <summary>
        /// 获取管网健康度结果（分区域统计）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PipeNetHealthStatByArea", ResponseFormat = WebMessageFormat.Json)]
        Message PipeNetHealthStatByArea(string mapServerName);
        /// <summary>
        /// 获取管网健康度结果（统计总计）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PipeNetHealthStatTotal", ResponseFormat = WebMessageFormat.Json)]
        Message PipeNetHealthStatTotal(string mapServerName);
#endregion
#region 管网健康度-风险分析-配置
        /// <summary>
        /// 添加风险分析统计项
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="itemInfo"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/AddPipeNetHealthItem?itemInfo={itemInfo}", ResponseFormat = WebMessageFormat.Json)]
        Message AddPipeNetHealthItem(string mapServerName, string itemInfo);
        /// <summary>
        /// POST twin of AddPipeNetHealthItem, with itemInfo in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/AddPipeNetHealthItem", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddPipeNetHealthItemPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 修改风险分析统计项
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="itemInfo"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/UpdatePipeNetHealthItem?itemInfo={itemInfo}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdatePipeNetHealthItem(string mapServerName, string itemInfo);
        /// <summary>
        /// POST twin of UpdatePipeNetHealthItem, with itemInfo in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/UpdatePipeNetHealthItem", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdatePipeNetHealthItemPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 获得风险分析统计项
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/GetPipeNetHealthItems", ResponseFormat = WebMessageFormat.Json)]
        Message GetPipeNetHealthItems(string mapServerName);
        /// <summary>
        /// POST form of GetPipeNetHealthItems.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/GetPipeNetHealthItems", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetPipeNetHealthItemsPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 风险分析统计项-保存计算公式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/SavePipeNetHealthExpress?info={info}", ResponseFormat = WebMessageFormat.Json)]
        Message SavePipeNetHealthExpress(string mapServerName, string info);
        /// <summary>
        /// Body form of SavePipeNetHealthExpress, with info in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/SavePipeNetHealthExpress", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SavePipeNetHealthExpressPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 风险分析统计项-获取计算公式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/GetPipeNetHealthExpress", ResponseFormat = WebMessageFormat.Json)]
        Message GetPipeNetHealthExpress(string mapServerName);
        /// <summary>
        /// POST form of GetPipeNetHealthExpress.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/GetPipeNetHealthExpress", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetPipeNetHealthExpressPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 管网健康度-风险统计区域配置-添加区域
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="areaInfo"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/AddPipeNetHealthAssiArea?areaInfo={areaInfo}", ResponseFormat = WebMessageFormat.Json)]
        Message AddPipeNetHealthAssiArea(string mapServerName, string areaInfo);
        /// <summary>
        /// POST twin of AddPipeNetHealthAssiArea, with areaInfo in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/AddPipeNetHealthAssiArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddPipeNetHealthAssiAreaPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 管网健康度-风险统计区域配置-更新区域
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="areaInfo"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/UpdatePipeNetHealthAssiArea?areaInfo={areaInfo}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdatePipeNetHealthAssiArea(string mapServerName, string areaInfo);
        /// <summary>
        /// POST twin of UpdatePipeNetHealthAssiArea, with areaInfo in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/UpdatePipeNetHealthAssiArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdatePipeNetHealthAssiAreaPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 管网健康度-风险统计区域配置-查询区域
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/GetPipeNetHealthAssiAreas?relatedMenuName={relatedMenuName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetPipeNetHealthAssiAreas(string mapServerName, string relatedMenuName);
        /// <summary>
        /// POST form of the area listing; relatedMenuName travels in the body here.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/GetPipeNetHealthAssiAreas", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetPipeNetHealthAssiAreasPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 删除区域
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="name"></param>
        /// <param name="relatedMenuName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/DeletePipeNetHealthAssiArea?name={name}&relatedMenuName={relatedMenuName}", ResponseFormat = WebMessageFormat.Json)]
        Message DeletePipeNetHealthAssiArea(string mapServerName, string name, string relatedMenuName);
#endregion
#region 管网健康度-风险分析-统计明细
        /// <summary>
        /// 管网健康度-风险分析-统计明细
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PipeNetHealthGetinfo?layerId={layerId}&guid={guid}", ResponseFormat = WebMessageFormat.Json)]
        Message PipeNetHealthGetinfo(string mapServerName, string layerId, string guid);
#endregion
#endregion
		//管网簇分析服务
        #region 管网簇分析服务
        /// <summary>
        /// 燃气管网簇分析服务
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/PipeRegConnectionAnly?geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        [Description("区域管网簇分析")]
        Message PipeRegConnectionAnly(string mapServerName, string geometry);
        /// <summary>
        /// POST twin of PipeRegConnectionAnly, with geometry in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/PipeRegConnectionAnly", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message PipeRegConnectionAnlyPost(string mapServerName, Stream requestStream);
        #endregion
        #region 碰撞分析和覆土埋深检测
        /// <summary>
        /// 碰撞分析
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="hitType"></param>
        /// <param name="ruleName"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/HitDetect?hitType={hitType}&ruleName={ruleName}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        [Description("碰撞分析")]
        Message HitDetect(string mapServerName, string hitType, string ruleName, string geometry);
        /// <summary>
        /// POST twin of HitDetect.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/HitDetect", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message HitDetectPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 获得碰撞分析规则
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="hitType"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/GetHitDetectRulInfo?hitType={hitType}", ResponseFormat = WebMessageFormat.Json)]
        [Description("碰撞分析规则")]
        Message GetHitDetectRulInfo(string mapServerName, string hitType);
        /// <summary>
        /// Body form of GetHitDetectRulInfo.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/GetHitDetectRulInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetHitDetectRulInfoPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 覆土埋深检测
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="hitType"></param>
        /// <param name="ruleName"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/DeepDetec?hitType={hitType}&ruleName={ruleName}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        [Description("覆土埋深检测")]
        Message DeepDetec(string mapServerName, string hitType, string ruleName, string geometry);
        /// <summary>
        /// POST twin of DeepDetec, which takes the same hitType, ruleName and geometry inputs as
        /// HitDetect.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/DeepDetec", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DeepDetecPost(string mapServerName, Stream requestStream);
#endregion
#region 获取管线相交
        /// <summary>
        /// 获取管线相交
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/GetPiplineintersection", ResponseFormat = WebMessageFormat.Json)]
        [Description("客户甲专用 - 获取管线相交")]
        Message GetPiplineintersection(string mapServerName);
#endregion
#region 风险评估结果表_21字段
        /// <summary>
        /// 风险评估结果表 运行年限 自动赋值
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/AutoUpdateRunYearHealth", ResponseFormat = WebMessageFormat.Json)]
        [Description("客户乙 - 风险评估结果表 运行年限 自动赋值")]
        Message AutoUpdateRunYearHealth(string mapServerName);

        /// <summary>
        /// 风险评估结果表 管道系统水压试验 自动赋值
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/AutoUpdatePressTestHealth", ResponseFormat = WebMessageFormat.Json)]
        [Description("客户乙 - 风险评估结果表 管道系统水压试验 自动赋值")]
        Message AutoUpdatePressTestHealth(string mapServerName);

        /// <summary>
        /// 风险评估结果表 覆盖层最小深度 自动赋值
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/AutoUpdateMinDeepHealth", ResponseFormat = WebMessageFormat.Json)]
        [Description("客户乙 - 风险评估结果表 覆盖层最小深度 自动赋值")]
        Message AutoUpdateMinDeepHealth(string mapServerName);
#endregion
        #region 管网拓扑检查
		/// <summary>
        /// 管网拓扑检查
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="LayerID"></param>
        /// <param name="dTolerance"></param>
        /// <param name="bCrossLayer"></param>
        /// <param name="bExcludeNeighbour"></param>
        /// <param name="bOnlyIsolated"></param>
        /// <param name="nGeomType"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/OverlapCheck?LayerID={LayerID}&dTolerance={dTolerance}&bCrossLayer={bCrossLayer}&bExcludeNeighbour={bExcludeNeighbour}&bOnlyIsolated={bOnlyIsolated}&nGeomType={nGeomType}", ResponseFormat = WebMessageFormat.Json)]
        [Description("重叠点检查")]
        Message OverlapCheck(string mapServerName, string LayerID, string dTolerance, string bCrossLayer, string bExcludeNeighbour, string bOnlyIsolated, string nGeomType);
        /// <summary>
        /// POST twin of OverlapCheck. In the GET, all six check options, including the b- and
        /// n-prefixed ones, are strings, so any parsing to numbers or flags is left to the
        /// implementation.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/OverlapCheck", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message OverlapCheckPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Line-overlap check. It takes a subset of OverlapCheck's options, without the neighbour
        /// and isolated flags.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/OverlapLineCheck?LayerID={LayerID}&dTolerance={dTolerance}&bCrossLayer={bCrossLayer}&nGeomType={nGeomType}", ResponseFormat = WebMessageFormat.Json)]
        [Description("重叠线检查")]
        Message OverlapLineCheck(string mapServerName, string LayerID, string dTolerance, string bCrossLayer, string nGeomType);
        /// <summary>
        /// Body form of OverlapLineCheck.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/OverlapLineCheck", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message OverlapLineCheckPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Checks one field of one layer; nlayerId is a string and is not converted.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/CheckRepeatValue?nlayerId={nlayerId}&strFieldName={strFieldName}", ResponseFormat = WebMessageFormat.Json)]
        [Description("字段值重复检查")]
        Message CheckRepeatValue(string mapServerName, string nlayerId, string strFieldName);
        /// <summary>
        /// POST twin of CheckRepeatValue.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/CheckRepeatValue", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CheckRepeatValuePost(string mapServerName, Stream requestStream);

        /// <summary>
        /// geometry is an optional query value and binds as null when the key is omitted.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/CheckiIsolatedPnt?nlayerId={nlayerId}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        [Description("孤立点检查")]
        Message CheckiIsolatedPnt(string mapServerName, string nlayerId, string geometry);
        /// <summary>
        /// POST twin of CheckiIsolatedPnt.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/CheckiIsolatedPnt", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CheckiIsolatedPntPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Takes the same layer and optional geometry inputs as the isolated-point check.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/CheckiIsolatedLine?nlayerId={nlayerId}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        [Description("悬挂线检查")]
        Message CheckiIsolatedLine(string mapServerName, string nlayerId, string geometry);
        /// <summary>
        /// POST twin of CheckiIsolatedLine.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/CheckiIsolatedLine", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CheckiIsolatedLinePost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Adds strFieldName to the layer and geometry inputs.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/CheckNullValue?nlayerId={nlayerId}&strFieldName={strFieldName}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        [Description("字段空值检查")]
        Message CheckNullValue(string mapServerName, string nlayerId, string strFieldName, string geometry);
        /// <summary>
        /// POST twin of CheckNullValue.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/CheckNullValue", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CheckNullValuePost(string mapServerName, Stream requestStream);

        /// <summary>
        /// The six option flags and the layer ID are all strings, so no Boolean conversion is done
        /// before the call.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/CheckPipeDiameter?strCheckLayerID={strCheckLayerID}&bConsiderCorner={bConsiderCorner}&bThree={bThree}&bFour={bFour}&bBigSmall={bBigSmall}&bEqualNo={bEqualNo}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        [Description("变径检查")]
        Message CheckPipeDiameter(string mapServerName, string strCheckLayerID, string bConsiderCorner, string bThree, string bFour, string bBigSmall, string bEqualNo, string geometry);
        /// <summary>
        /// POST twin of CheckPipeDiameter.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/CheckPipeDiameter", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CheckPipeDiameterPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// nLayerId, nOID and nLevel are strings despite the n prefix, so the call goes ahead even
        /// when they are not numeric.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/TopoDegreeCheck?nLayerId={nLayerId}&nOID={nOID}&nLevel={nLevel}", ResponseFormat = WebMessageFormat.Json)]
        [Description("拓扑连接检查")]
        Message TopoDegreeCheck(string mapServerName, string nLayerId, string nOID, string nLevel);
        /// <summary>
        /// POST twin of TopoDegreeCheck.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/TopoDegreeCheck", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message TopoDegreeCheckPost(string mapServerName, Stream requestStream);

#endregion
	//排水服务
        #region 溢水分析服务
        /// <summary>
        /// 溢水分析
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dWLevel"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/OverFlowInfo?dWLevel={dWLevel}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        [Description("溢水分析")]
        Message OverFlowInfo(string mapServerName, string dWLevel, string geometry);
        /// <summary>
        /// POST twin of OverFlowInfo; dWLevel is a string in the GET.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/OverFlowInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message OverFlowInfoPost(string mapServerName, Stream requestStream);

        #region 应急抢修服务
        [WebGet(UriTemplate = "{mapServerName}/RoutePlaning?nLayerId={nLayerId}&nOID={nOID}&personLocationPnt={personLocationPnt}&accidentLocationPnt={accidentLocationPnt}", ResponseFormat = WebMessageFormat.Json)]
        [Description("路线规划分析")]
        Message RoutePlaning(string mapServerName, string nLayerId, string nOID, string personLocationPnt, string accidentLocationPnt);
        /// <summary>
        /// POST form of RoutePlaning, taking the layer, the object and both points in the body.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/RoutePlaning", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message RoutePlaningPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes only the two points, without nLayerId and nOID; no POST twin is declared.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/RoutePlaning2?personLocationPnt={personLocationPnt}&accidentLocationPnt={accidentLocationPnt}", ResponseFormat = WebMessageFormat.Json)]
        [Description("路线规划分析_sql")]
        Message RoutePlaning2(string mapServerName, string personLocationPnt, string accidentLocationPnt);
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/WaterCloseCoverage?strValveInfo={strValveInfo}", ResponseFormat = WebMessageFormat.Json)]//模拟关阀分析
        Message WaterCloseCoverage(string mapServerName, string strValveInfo);
        /// <summary>
        /// Takes the same single strValveInfo input as WaterCloseCoverage under a different
        /// literal.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/WaterCloseSearch?strValveInfo={strValveInfo}", ResponseFormat = WebMessageFormat.Json)]
        Message WaterCloseSearch(string mapServerName, string strValveInfo);
#endregion
        /// <summary>
        /// The bounding box is given as four strings, which are not converted to numbers before the
        /// call.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/Flow3DInfoQuery?layerNames={layerNames}&xmin={xmin}&ymin={ymin}&xmax={xmax}&ymax={ymax}", ResponseFormat = WebMessageFormat.Json)]
        Message Flow3DInfoQuery(string mapServerName, string layerNames, string xmin, string ymin, string xmax, string ymax);
        /// <summary>
        /// POST twin of Flow3DInfoQuery.
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "{mapServerName}/Flow3DInfoQuery", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message Flow3DInfoQueryPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes a queryGeometry with a geometryType instead of the four box values.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/DDFlow3DInfoQuery?layerNames={layerNames}&queryGeometry={queryGeometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        Message DDFlow3DInfoQuery(string mapServerName, string layerNames, string queryGeometry, string geometryType);


        /// <summary>
        /// Takes no input but the map server name.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/CreatePlanTable", ResponseFormat = WebMessageFormat.Json)]
        Message CreatePlanTable(string mapServerName);
        /// <summary>
        /// All seven fields are strings and optional query values, arriving as null when omitted.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/InsertData?strName={strName}&strMetaData={strMetaData}&strSrcRoad={strSrcRoad}&strDesRoad={strDesRoad}&strCloseOID={strCloseOID}&strOpenOID={strOpenOID}&strPipeOID={strPipeOID}", ResponseFormat = WebMessageFormat.Json)]
        Message InsertData(string mapServerName, string strName, string strMetaData, string strSrcRoad, string strDesRoad, string strCloseOID, string strOpenOID, string strPipeOID);
        /// <summary>
        /// Takes a single strGUID key.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/DeleteData?strGUID={strGUID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteData(string mapServerName, string strGUID);
        /// <summary>
        /// Takes a single strOID key.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "{mapServerName}/QueryData?strOID={strOID}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryData(string mapServerName, string strOID);
        #endregion
    }
}
