/*
 * Declares the WCF REST contract of a map server. Each operation pairs an HTTP method and a URI
 * template with a method signature, and the web HTTP dispatcher binds path and query variables to
 * parameters by name, converting int, double and bool parameters from text before the call. Most
 * routes begin with a {mapServerName} segment. Many GET operations have a POST twin on the same
 * path whose extra input is usually a raw requestStream, which leaves the implementation to parse
 * the options that the GET form reads from the query string. Results come back as raw Message
 * objects the implementation composes, as unserialized Stream bodies for images, tiles and files,
 * or as typed objects serialized to JSON. The interface holds no state and imposes no call order.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;


using Robot;
using Peldavia.Net;
using Peldavia.Common;

using PeldaviaS_H_C_Svr.HCCheckFile;
using Newtonsoft.Json;
using CityServer.DataTypes;
using CityServer.Lawer;
using Peldavia_MapGISCitySvr_Media;
using Peldavia.CtlWebResult;
using Peldavia.PatrolManage.PersonMMgr;
using MongoDB.Driver;
using MongoDB.Bson;
using System.Data.SQLite;
using Peldavia.CampusAdjustManage.PersonMgr;
using System.Collections.Concurrent;
using CityServerV5.MapServer.Common.SQLiteHelper;
using Peldavia.BuildingManage.SpUserMgr;
using Peldavia.CoalMining.PersonMgr;
using Peldavia.Common.UserBehaviour;

namespace CityServer.MapServer
{
    /// <summary>
    /// Exposes the interface as one WCF service contract under the given XML namespace. The WebGet
    /// and WebInvoke attributes below take effect only on an endpoint that uses the web HTTP
    /// behavior, which dispatches each request by matching its method and URI against these
    /// templates. Template variables bind to parameters of the same name regardless of declaration
    /// order, so renaming a parameter means renaming its template variable too.
    /// </summary>
    [ServiceContract(Namespace = "http://contracts.example/civ")]
    public interface IREST
    {
        #region MapServer

        //*********************************************3/4文档REST接口*******************************************/
        // 1.1地图服务元数据操作
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}?callback={callback}&client={client}&token={token}&f={f}&annotation={annotation}",
            ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMapInfo(string mapServerName, string callback, string client, string token, string f, string annotation);

        /// <summary>
        /// POST twin of GetMapInfo on the same single-segment path, and the HTTP method is what
        /// separates the two. The template has no query variables, so callback, client, token, f
        /// and annotation can arrive only inside requestStream, which the implementation must read
        /// and parse itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}", Method = "POST",
            ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMapInfoPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Takes the same parameters as GetMapInfo but with a trailing slash after the server name,
        /// so a URL written as name/?f=... also binds. When a query value is added to or removed
        /// from one of this pair, the other template needs the same change to stay equivalent.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/?callback={callback}&client={client}&token={token}&f={f}&annotation={annotation}",
            ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMapInfo2(string mapServerName, string callback, string client, string token, string f, string annotation);
        /// <summary>
        /// The literal MapServer segment takes precedence over the {layerId} variable of
        /// GetLayerDetails. A two-segment GET ending in MapServer therefore lands here with no
        /// query values bound, rather than being read as a layer whose id is MapServer.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer",
            ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMapInfoforOpenLayers(string mapServerName);
        /// <summary>
        /// Shares the path name/WMTS with GetTileWMTS. The two are told apart only by the literal
        /// query pairs they require, REQUEST=GetCapabilities here against REQUEST=GetTile there,
        /// together with SERVICE=WMTS and VERSION=1.0.0. With no ResponseFormat and a Stream
        /// result, the returned bytes go out unserialized.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WMTS?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetCapabilities")]
        Stream GetMapInfoWMTS(string mapServerName);
        /// <summary>
        /// Extends GetMapInfo's query set with superIp, superPort and superRestName. All three are
        /// bound as plain strings with no validation at the contract level, so any parsing of the
        /// port or checking of the address happens in the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/SuperMap?callback={callback}&client={client}&token={token}&f={f}&annotation={annotation}" + "&superIp={superIp}&superPort={superPort}&superRestName={superRestName}",
            ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetMapInfoSuperMap(string mapServerName, string callback, string client, string token, string f, string annotation, string superIp, string superPort, string superRestName);

        // 1.2图层元数据操作
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}?f={f}", ResponseFormat = WebMessageFormat.Json)]
        LayerDetails GetLayerDetails(string mapServerName, string layerId, string f);

        /// <summary>
        /// POST counterpart of GetLayerDetails in which the f value moves into requestStream. The
        /// typed LayerDetails result is serialized to JSON by the WCF formatter, unlike the raw
        /// Message operations around it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        LayerDetails GetLayerDetailsPost(string mapServerName, string layerId, Stream requestStream);
        /// <summary>
        /// The literal Legend segment wins over the {layerId} variable of GetLayerDetails, so a
        /// layer with the id Legend cannot be fetched through that route. Only f is bound from the
        /// query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/Legend?f={f}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message Legend(string mapServerName, string f);


        // 2.3 执行地图导出
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/export?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}&token={token}")]
        Stream Export(string mapServerName, string f, string bbox,
            string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs,
            string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache, string token);

        /// <summary>
        /// POST form of Export. None of the eighteen query values of the GET form appear in this
        /// template, so bbox, size, format, token and the rest must be decoded from requestStream
        /// by the implementation before an image can be produced.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/export", Method = "POST")]
        Stream ExportPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Binds the same query set as Export minus token and is served under
        /// name/MapServer/export. The literal MapServer and export segments keep this three-segment
        /// route apart from the {layerId}/query family, whose third segment differs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/export?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}")]
        Stream ExportforOpenLayers(string mapServerName, string f, string bbox,
       string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs,
       string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache);
        /// <summary>
        /// Mirrors the seventeen query values of ExportforOpenLayers, again without token, on the
        /// exportBaidu path. At the contract level the export variants differ only by path, so any
        /// coordinate handling specific to this route lives in the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportBaidu?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}")]
        Stream ExportBaidu(string mapServerName, string f, string bbox,
            string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs,
            string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache);

        /// <summary>
        /// POST twin of ExportBaidu. As with ExportPost, only the server name comes from the URI,
        /// and every rendering option must be parsed from requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/exportBaidu", Method = "POST")]
        Stream ExportBaiduPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Binds the same seventeen query values as ExportBaidu on the exportGCJ02 path, without
        /// token. A parameter added to one export variant has to be added to each template that
        /// should accept it, because every template lists its query names explicitly.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportGCJ02?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}")]
        Stream ExportGCJ02(string mapServerName, string f, string bbox,
            string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs,
            string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache);

        /// <summary>
        /// POST twin of ExportGCJ02, in which the server name is the only value taken from the URI
        /// and the rendering options arrive in requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/exportGCJ02", Method = "POST")]
        Stream ExportGCJ02Post(string mapServerName, Stream requestStream);





        //扩展出图接口  
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ExportEx?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&token={token}")]
        Stream ExportEx(string mapServerName, string f, string bbox,
       string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs,
       string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string token);

        /// <summary>
        /// POST twin of ExportEx. The GET form ExportEx binds token but not disableCache, so its
        /// query set differs from Export's by that one value, and a body parsed here only needs to
        /// carry what ExportEx accepts.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/ExportEx", Method = "POST")]
        Stream ExportExPost(string mapServerName, Stream requestStream);

        //2.6 查询点击，即地图Identify操作
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/identify?f={f}&geometry={geometry}&geometryType={geometryType}&sr={sr}&layerDefs={layerDefs}&time={time}&layerTimeOptions={layerTimeOptions}&layers={layers}&tolerance={tolerance}&mapExtent={mapExtent}&imageDisplay={imageDisplay}&returnGeometry={returnGeometry}&dynamicLayers={dynamicLayers}&returnZ={returnZ}&returnM={returnM}&gdbVersion={gdbVersion}&callback={callback}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message Identify(string mapServerName, string f,
            string geometry, string geometryType, int sr, string layerDefs, string time, string layerTimeOptions,
            string layers, int tolerance, string mapExtent, string imageDisplay,
            string returnGeometry, string dynamicLayers,
            string returnZ, string returnM, string gdbVersion, string callback);

        /// <summary>
        /// POST form of Identify. In the GET form, sr and tolerance are int parameters, so a
        /// non-numeric query value fails conversion before Identify runs. Here the body arrives
        /// unconverted, and any such check falls to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/identify", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message IdentifyPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Minimal identify variant that binds only x and y, both as strings, so parsing and range
        /// checks on the coordinates happen in the implementation. The contract declares no POST
        /// form of it.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/identify2?x={x}&y={y}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message Identify2(string mapServerName, string x, string y);

        // 2.2 多图层查询操作
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/mutiLayerQuery?layerIds={layerIds}&where={where}&outFields={outFields}&returnIdsOnly={returnIdsOnly}&elementIds={elementIds}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message MutiLayerQuery(string mapServerName, string layerIds, string where,
        string outFields, string returnIdsOnly, string elementIds);

        /// <summary>
        /// POST twin of MutiLayerQuery. The values layerIds, where, outFields, returnIdsOnly and
        /// elementIds must come from requestStream, which keeps long id lists and where clauses out
        /// of the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/mutiLayerQuery", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message MutiLayerQueryPost(string mapServerName, Stream requestStream);


        // 3.2.2查询数据操作
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/query?f={f}&text={text}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&spatialRel={spatialRel}&relationParam={relationParam}&where={where}&objectIds={objectIds}&time={time}&outFields={outFields}&returnGeometry={returnGeometry}&maxAllowableOffset={maxAllowableOffset}&geometryPrecision={geometryPrecision}&outSR={outSR}&returnIdsOnly={returnIdsOnly}&returnCountOnly={returnCountOnly}&orderByFields={orderByFields}&outStatistics={outStatistics}&groupByFieldsForStatistics={groupByFieldsForStatistics}&subsectionFieldsForStatistics={subsectionFieldsForStatistics}&returnZ={returnZ}&returnM={returnM}&gdbVersion={gdbVersion}&returnDistinctValues={returnDistinctValues}&encryption={encryption}&getAll={getAll}&sortType={sortType}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message Query(string mapServerName, string layerId,
            string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam,
            string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset,
            string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, string getAll, string sortType);

        /// <summary>
        /// POST twin of Query with layerId kept in the path. The twenty-eight query values of the
        /// GET form, f through sortType, move into requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/query", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// Unlike Query, unMerge is bound as bool and encryption as int, so WCF converts them from
        /// the query string before the call. For example, unMerge=true binds true, while
        /// encryption=abc fails conversion and never reaches the method. gdbName is bound as a
        /// plain string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/queryFlow?outFields={outFields}&where={where}&unMerge={unMerge}&encryption={encryption}&gdbName={gdbName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryFlow(string mapServerName, string layerId, string outFields, string where, bool unMerge, int encryption, string gdbName);

        /// <summary>
        /// POST twin of QueryFlow. Values read from the body lose the contract-level bool and int
        /// conversion that the GET form applies to unMerge and encryption, so the implementation
        /// parses them.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/queryFlow", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryFlowPost(string mapServerName, string layerId, Stream requestStream);


        /// <summary>
        /// Takes Query's parameter list up to encryption, drops getAll and sortType, and adds
        /// pageIndex and pageSize as int plus dataSource as a string. Paging values must therefore
        /// be numeric text; for example, pageIndex=2&amp;pageSize=50 binds 2 and 50.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/queryAll?f={f}&text={text}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&spatialRel={spatialRel}&relationParam={relationParam}&where={where}&objectIds={objectIds}&time={time}&outFields={outFields}&returnGeometry={returnGeometry}&maxAllowableOffset={maxAllowableOffset}&geometryPrecision={geometryPrecision}&outSR={outSR}&returnIdsOnly={returnIdsOnly}&returnCountOnly={returnCountOnly}&orderByFields={orderByFields}&outStatistics={outStatistics}&groupByFieldsForStatistics={groupByFieldsForStatistics}&subsectionFieldsForStatistics={subsectionFieldsForStatistics}&returnZ={returnZ}&returnM={returnM}&gdbVersion={gdbVersion}&returnDistinctValues={returnDistinctValues}&encryption={encryption}&pageIndex={pageIndex}&pageSize={pageSize}&dataSource={dataSource}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryAll(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam,
            string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset,
            string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, int pageIndex, int pageSize, string dataSource);

        /// <summary>
        /// Binds only the first eight query values of Query, f through where, under its own literal
        /// third segment. The other Query options cannot be passed on this route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/QueryIdsOnlyHasAux?f={f}&text={text}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&spatialRel={spatialRel}&relationParam={relationParam}&where={where}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryIdsOnlyHasAux(string mapServerName, string layerId,
            string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam,
            string where);

        /// <summary>
        /// POST twin of QueryIdsOnlyHasAux. System.IO.Stream here is the same type as the Stream
        /// used elsewhere through the System.IO import.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/QueryIdsOnlyHasAux", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryIdsOnlyHasAuxPost(string mapServerName, string layerId, System.IO.Stream requestStream);

        // 2.4地图切片/地图缓存
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/tile/{level}/{row}/{col}?blankTile={blankTile}")]
        Stream GetTile(string mapServerName, string level, string row, string col, string blankTile);

        /// <summary>
        /// POST on the tile path, but with no Stream parameter and no blankTile. A request body is
        /// bound to nothing, and only level, row and col from the path reach the method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/tile/{level}/{row}/{col}", Method = "POST")]
        Stream GetTilePost(string mapServerName, string level, string row, string col);
        /// <summary>
        /// Trailing-slash twin of GetTile with the same path variables and blankTile, following the
        /// GetMapInfo2 pattern. Level, row and col stay strings, so numeric parsing of tile
        /// coordinates is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/tile/{level}/{row}/{col}/?blankTile={blankTile}")]
        Stream GetTile2(string mapServerName, string level, string row, string col, string blankTile);
        // WMTS方式访问切片
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WMTS?Layer={layer}&SERVICE=WMTS&TileRow={tileRow}&TileCol={tileCol}&VERSION=1.0.0&TileMatrixSet={tileMatrixSet}&STYLE=default&TileMatrix={tileMatrix}&REQUEST=GetTile")]
        Stream GetTileWMTS(string mapServerName, string layer, string tileRow, string tileCol, string tileMatrixSet, string tileMatrix);

        // WMTS方式访问矢量切片
        [OperationContract]
        [WebGet(UriTemplate = "WMTS_MUT10?mapServerName={mapServerName}&Layer={layer}&Version=1.0.0&Format={Format}&TileMatrixSet={tileMatrixSet}&Request=GetTile&Service=WMTS&TileMatrix={TileMatrix}&TileRow={TileRow}&TileCol={TileCol}")]
        Stream GetTileWMTS_MUT10(string mapServerName, string layer, string Format,
            string TileRow, string TileCol, string tileMatrixSet, string TileMatrix);

        //直接输出wmts矢量瓦片
        [OperationContract]
        [WebGet(UriTemplate = "WMTS_MUVT10/{z}/{y}/{x}?mapServerName={mapServerName}")]
        Stream GetTileWMTS_MUVT10(string z,
           string y, string x, string mapServerName);


        // 超图SuperWMTS方式访问切片
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/SuperWMTS?Layer={layer}&SERVICE=WMTS&TileRow={tileRow}&TileCol={tileCol}&VERSION=1.0.0&TileMatrixSet={tileMatrixSet}&STYLE=default&TileMatrix={tileMatrix}&REQUEST=GetTile")]
        Stream GetTileSuperWMTS(string mapServerName, string layer, string tileRow, string tileCol, string tileMatrixSet, string tileMatrix);

        // 超图SuperMap方式访问切片
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/SuperMap/tile/{level}/{row}/{col}?blankTile={blankTile}" + "&superIp={superIp}&superPort={superPort}&superRestName={superRestName}")]
        Stream GetTileSuperMap(string mapServerName, string level, string row, string col, string blankTile, string superIp, string superPort, string superRestName);

        //相关类查询
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/queryRelatedRecords?objectIds={objectIds}&relationshipId={relationshipId}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&outFields={outFields}&outSR={outSR}&returnGeometry={returnGeometry}&definitionExpression={definitionExpression}&f={f}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryRelatedRecords(string mapServerName, string layerId, string objectIds,
            string relationshipId, string geometry, string geometryType, int inSR, string outFields, int outSR, bool returnGeometry, string definitionExpression, string f);

        /// <summary>
        /// POST twin of QueryRelatedRecords. The GET form binds inSR and outSR as int and
        /// returnGeometry as bool, so it rejects non-numeric or non-boolean text at conversion.
        /// Values read from requestStream get no such check from the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/queryRelatedRecords", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryRelatedRecordsPost(string mapServerName, string layerId, Stream requestStream);

        // 2.5媒体数据
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/{objectId}/attachments?f={f}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAttachmentsInfo(string mapServerName, string layerId, string objectId, string f);

        /// <summary>
        /// POST twin of GetAttachmentsInfo that keeps layerId and objectId in the path; only f
        /// moves into the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/{objectId}/attachments", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAttachmentsInfoPost(string mapServerName, string layerId, string objectId, Stream requestStream);

        /// <summary>
        /// Returns the attachment content as a raw Stream with no ResponseFormat, so the bytes go
        /// out unserialized. All four identifiers are path segments bound as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/{objectId}/attachments/{attachmentId}")]
        Stream GetAttachment(string mapServerName, string layerId, string objectId, string attachmentId);

        /// <summary>
        /// POST twin of GetAttachment. It also receives a requestStream, although every identifier
        /// is already bound from the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/{objectId}/attachments/{attachmentId}", Method = "POST")]
        Stream GetAttachmentPost(string mapServerName, string layerId, string objectId, string attachmentId, Stream requestStream);

        // 媒体多媒体附件入库
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/UpLoadMediaFile?layerName={layerName}&fldName={fldName}&elemGuid={elemGuid}&path={path}&uploader={uploader}", ResponseFormat = WebMessageFormat.Json)]
        Status UpLoadMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string path, string uploader);

        // 2.1.1 根据层Id列表，查询图层指定字段值
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/queryFieldValues?fieldName={fieldName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message queryFieldValues(string mapServerName, string layerId, string fieldName);

        // 3.18.根据层Id列表，查询图层指定字段值，带查询条件
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerIds}/queryFieldValuesEX?fieldName={fieldName}&condition={condition}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message queryFieldValuesEX(string mapServerName, string layerIds, string fieldName, string condition);

        // 批量数据注记
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportDynamicAnnotation?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&layers={layers}&gdbVersion={gdbVersion}&mapScale={mapScale}")]
        Stream ExportDynamicAnnotation(string mapServerName, string f, string bbox,
            string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs,
            string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale);

        /// <summary>
        /// POST twin of ExportDynamicAnnotation. The GET form binds fourteen query values and,
        /// compared with Export, lacks dynamicLayers, annotation, disableCache and token. Its
        /// signature lists layers after layerTimeOptions, which has no effect because binding goes
        /// by name.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/exportDynamicAnnotation", Method = "POST")]
        Stream ExportDynamicAnnotationPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Binds the same fourteen query values as ExportDynamicAnnotation on the
        /// exportDynamicAnnotationBaidu path; at the contract level only the path differs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportDynamicAnnotationBaidu?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&layers={layers}&gdbVersion={gdbVersion}&mapScale={mapScale}")]
        Stream ExportDynamicAnnotationBaidu(string mapServerName, string f, string bbox,
            string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs,
            string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale);
        /// <summary>
        /// POST twin of ExportDynamicAnnotationBaidu, with every rendering option carried in
        /// requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/exportDynamicAnnotationBaidu", Method = "POST")]
        Stream ExportDynamicAnnotationBaiduPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Binds the same fourteen query values as ExportDynamicAnnotation on the
        /// exportDynamicAnnotationGCJ02 path, so the three annotation exports share one query list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportDynamicAnnotationGCJ02?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&layers={layers}&gdbVersion={gdbVersion}&mapScale={mapScale}")]
        Stream ExportDynamicAnnotationGCJ02(string mapServerName, string f, string bbox,
            string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs,
            string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale);
        /// <summary>
        /// POST twin of ExportDynamicAnnotationGCJ02, with only the server name taken from the URI.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/exportDynamicAnnotationGCJ02", Method = "POST")]
        Stream ExportDynamicAnnotationGCJ02Post(string mapServerName, Stream requestStream);
        /// <summary>
        /// Returns a typed List&lt;LayerInfo&gt;, so the JSON ResponseFormat drives serialization
        /// here. Its POST twin returns a raw Message without a ResponseFormat, so that
        /// implementation writes the response body itself.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetDynamicAnnotationList?client={client}&token={token}&f={f}", ResponseFormat = WebMessageFormat.Json)]
        List<LayerInfo> GetDynamicAnnotationList(string mapServerName, string client, string token, string f);
        /// <summary>
        /// POST twin of GetDynamicAnnotationList. The client, token and f values of the GET form
        /// must be read from requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/GetDynamicAnnotationList", Method = "POST")]
        System.ServiceModel.Channels.Message GetDynamicAnnotationListPost(string mapServerName, Stream requestStream);

        #endregion


        /// <summary>
        /// The template variable bufdistance binds to the parameter bufDistance because UriTemplate
        /// variable names match parameters without regard to case. The parameters inSR and outSR
        /// are int and bufDistance is double, so bufdistance=12.5 binds 12.5, while non-numeric
        /// text fails before the call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{id}/queryExport?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&bufdistance={bufdistance}&text={text}&where={where}&spatialRel={spatialRel}&outSR={outSR}&outFields={outFields}&orderby={orderby}&encryption={encryption}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryExportToExcel(string mapServerName, string id,
            string geometryType, string geometry, int inSR, double bufDistance, string text, string where,
            string spatialRel, int outSR, string outFields, string orderby, string encryption);

        /// <summary>
        /// POST twin of QueryExportToExcel, with id kept in the path. The values geometryType
        /// through encryption arrive in requestStream, and the numeric inSR, bufDistance and outSR
        /// lose contract-level conversion.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/{id}/queryExport", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryExportToExcelPost(string mapServerName, string id,
            Stream requestStream);
        /// <summary>
        /// Four-segment GET whose final path segment is bound as fileName. The result is a raw
        /// Stream, unlike the Message returned by the two queryExport operations above, so file
        /// bytes are sent unserialized.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{id}/queryExport/{fileName}")]
        Stream QueryExportToExcelFile(string mapServerName, string id, string fileName);

        /// <summary>
        /// Binds geometry, geometryType, fieldName, text and exmatch as strings. Matching depends
        /// on the literal queryBy1LikeCondition segment after layerId, not on the layer id value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/queryBy1LikeCondition?geometry={geometry}&geometryType={geometryType}&fieldName={fieldName}&text={text}&exmatch={exmatch}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryBy1LikeCondition(string mapServerName, string layerId,
           string geometry, string geometryType, string fieldName, string text, string exmatch);

        /// <summary>
        /// POST twin of QueryBy1LikeCondition, in which layerId stays in the path and the five
        /// search values move into requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/queryBy1LikeCondition", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryBy1LikeConditionPost(string mapServerName, string layerId, Stream requestStream);
        /// <summary>
        /// The path has no layer segment. The values mapPoint0, mapPoint1, mapExtent and
        /// imageDisplay are all plain strings, so the formats of the two points and the extent are
        /// fixed only by the implementation's parser.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/queryFollowLine?mapPoint0={mapPoint0}&mapPoint1={mapPoint1}&mapExtent={mapExtent}&imageDisplay={imageDisplay}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryFollowLine(string mapServerName, string mapPoint0,
           string mapPoint1, string mapExtent, string imageDisplay);

        /// <summary>
        /// POST twin of QueryFollowLine, in which both points, the extent and the display size come
        /// from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/queryFollowLine", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryFollowLinePost(string mapServerName, Stream requestStream);
        /// <summary>
        /// The literal queryHydrant segment follows the server name directly, so it is matched
        /// ahead of GetLayerDetails' {layerId} for GET requests. The values geometryType, geometry,
        /// outFields and returnIdsOnly are bound as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/queryHydrant?geometryType={geometryType}&geometry={geometry}&outFields={outFields}&returnIdsOnly={returnIdsOnly}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryHydrant(string mapServerName, string geometryType,
            string geometry, string outFields, string returnIdsOnly);

        /// <summary>
        /// POST twin of QueryHydrant, which moves the geometry and output options into
        /// requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/queryHydrant", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryHydrantPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Binds a single objectIds string from the query, so any splitting of the id list happens
        /// in the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/queryGeometryByObjectIds?objectIds={objectIds}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryGeometryByObjectIds(string mapServerName, string layerId, string objectIds);

        /// <summary>
        /// Declared with WebInvoke but no Method, which WCF treats as POST, so this is the
        /// body-carrying twin of QueryGeometryByObjectIds. The same default applies to the later
        /// WebInvoke attributes that omit Method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/queryGeometryByObjectIds", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryGeometryByObjectIdsPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// Binds six string query values. The statisticType value arrives as free text, so the
        /// contract does not restrict which statistic kinds are accepted.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/simpleStatistics?statisticField={statisticField}&statisticType={statisticType}&groupField={groupField}&geometry={geometry}&geometryType={geometryType}&where={where}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SimpleStatistics(string mapServerName, string layerId,
            string statisticField, string statisticType, string groupField, string geometry, string geometryType, string where);

        /// <summary>
        /// WebInvoke without Method, so this is POST. It is the twin of SimpleStatistics, with
        /// layerId still in the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/simpleStatistics", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SimpleStatisticsPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// The path sits directly under the server name with no layer segment. The layer lists come
        /// instead from linLayerIds and pntLayerIds in the query, along with their field lists
        /// linStatFlds and pntStatFlds.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MulitStatistics?linLayerIds={linLayerIds}&linStatFlds={linStatFlds}&pntLayerIds={pntLayerIds}&pntStatFlds={pntStatFlds}&geometry={geometry}&geometryType={geometryType}&where={where}&outStatistics={outStatistics}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message MulitStatistics(string mapServerName,
            string linLayerIds, string linStatFlds, string pntLayerIds, string pntStatFlds,
            string geometry, string geometryType, string where, string outStatistics);

        /// <summary>
        /// POST by the WebInvoke default. Every MulitStatistics option except the server name comes
        /// from requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/MulitStatistics", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message MulitStatisticsPost(string mapServerName, Stream requestStream);

        //设备收集（名称）
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/equipmentCollect?geometryType={geometryType}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EquipmentCollect(string mapServerName, string layerId, string geometryType, string geometry);

        /// <summary>
        /// Default-POST twin of EquipmentCollect, in which geometryType and geometry move into the
        /// body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/equipmentCollect", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EquipmentCollectPost(string mapServerName, string layerId, Stream requestStream);
        //设备收集【关联巡检区域】
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/equipmentCollect2?areaServerName={areaServerName}&areaLayerName={areaLayerName}&areaNameField={areaNameField}&isPatrolArea={isPatrolArea}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EquipmentCollect2(string mapServerName, string layerId, string areaServerName, string areaLayerName, string areaNameField, string isPatrolArea);

        /// <summary>
        /// Default-POST twin of EquipmentCollect2. The four area options must be read from
        /// requestStream, and isPatrolArea is a string in the GET form too, so the contract never
        /// converts it to a bool.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/equipmentCollect2", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EquipmentCollect2Post(string mapServerName, string layerId, Stream requestStream);
        /// <summary>
        /// 设备收集3
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/equipmentCollect3", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EquipmentCollect3(string mapServerName);
        /// <summary>
        /// 设备收集4 4号屏
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/equipmentCollect4?startTime={startTime}&endTime={endTime}&geometryType={geometryType}&geometry={geometry}&staDateField={staDateField}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EquipmentCollect4(string mapServerName, string layerId, string startTime, string endTime, string geometryType, string geometry, string staDateField);

        /// <summary>
        /// Default-POST twin of EquipmentCollect4. The values startTime, endTime, geometryType,
        /// geometry and staDateField are strings in both forms, so date parsing belongs to the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/equipmentCollect4", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EquipmentCollect4Post(string mapServerName, string layerId, Stream requestStream);
        /// <summary>
        /// 巡检轨迹总里程出图服务接口
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="mapExtent"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportPatrolLinCover?startTime={startTime}&endTime={endTime}&mapExtent={mapExtent}&width={width}&height={height}&bCoverd={bCoverd}&projectName={projectName}")]
        Stream ExportPatrolLinCover(string mapServerName, string startTime, string endTime,
          string mapExtent, int width, int height, string bCoverd, string projectName
            );
        /// <summary>
        /// 巡检轨迹总里程出图服务接口，已将原PC端的变成web4.0端的
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="bbox"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/PatrolLinCover/Export?startTime={startTime}&endTime={endTime}&bbox={bbox}&size={size}&bCoverd={bCoverd}&projectName={projectName}")]
        Stream ExportPatrolLinCoverForWeb4(string mapServerName, string startTime, string endTime, string bbox, string size, string bCoverd, string projectName);
        /// <summary>
        /// 管网健康度出图服务接口
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="mapExtent"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/exportPipeNetHealth?mapExtent={mapExtent}&width={width}&height={height}")]
        Stream ExportPipeNetHealth(string mapServerName, string mapExtent, int width, int height);
        /// <summary>
        /// 管网健康度出图服务接口，已将原PC端的变成web4.0端的
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="bbox"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/PipeNetHealth/Export?bbox={bbox}&size={size}")]
        Stream ExportPipeNetHealthForWeb4(string mapServerName, string bbox, string size);

        /// <summary>
        /// Binds the same query set as ExportPipeNetHealth, mapExtent plus int width and height, on
        /// a separate path. For example, width=800&amp;height=600 binds 800 and 600, while
        /// non-numeric text fails conversion before the call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ExportPipeNetHealthNew?mapExtent={mapExtent}&width={width}&height={height}")]
        Stream ExportPipeNetHealthNew(string mapServerName, string mapExtent, int width, int height);
        /// <summary>
        /// 积水评估等值面出图服务接口
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="mapExtent"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="vtime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ExportIsoband?mapExtent={mapExtent}&width={width}&height={height}&vtime={vtime}")]
        Stream ExportIsoband(string mapServerName, string mapExtent, int width, int height,
            string vtime);

        /// <summary>
        /// 积水评估等值面出图服务接口，已将原PC端的变成web4.0端的
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="bbox"></param>
        /// <param name="size"></param>
        /// <param name="vtime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/Isoband/Export?bbox={bbox}&size={size}&vtime={vtime}")]
        Stream ExportIsobandForWeb4(string mapServerName, string bbox, string size, string vtime);
        /// <summary>
        /// 积水评估等值面成果出图服务接口，由于成果表和运行时的等值面表不一致
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="bbox"></param>
        /// <param name="size"></param>
        /// <param name="vtime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/IsobandNew/Export?bbox={bbox}&size={size}&vtime={vtime}")]
        Stream ExportIsobandProduct(string mapServerName, string bbox, string size, string vtime);
        /// <summary>
        /// 积水评估等值线出图服务接口
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="mapExtent"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="vtime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ExportIsoline?mapExtent={mapExtent}&width={width}&height={height}&vtime={vtime}")]
        Stream ExportIsoline(string mapServerName, string mapExtent, int width, int height,
            string vtime);
        //获取积水评估等值线配置信息
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetContourInfo", ResponseFormat = WebMessageFormat.Json)]
        ContourInfo GetContourInfo(string mapServerName);
        /// <summary>
        /// POST twin of GetContourInfo. Both forms return the typed ContourInfo, so the JSON
        /// formatter serializes the result either way.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/GetContourInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        ContourInfo GetContourInfoPost(string mapServerName, Stream requestStream);
        /// <summary>
        // 统计设备总数 
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerIds">各图层ID 以逗号分割</param>
        /// <param name="geometry">查询范围 几何定义</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DevCollect?layerIds={layerIds}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DevCollect(string mapServerName, string layerIds, string geometry);
        /// <summary>
        /// POST twin of DevCollect, in which layerIds and geometry come from the body instead of
        /// the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/DevCollect", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DevCollectPost(string mapServerName, Stream requestStream);
        //根据图层（网络名）及指定字段大类统计设备总数
        /// <summary>
        /// 按管理所统计设备总数
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="netNames">网络名 以逗号分割</param>
        /// <param name="fields">maptype（图层类型）：线/点图层 以逗号分割</param>
        /// <param name="geometry">查询范围 几何定义</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DevCollectByNetComField?netNames={netNames}&fields={fields}&geometry={geometry}&geometryType={geometryType}&where={where}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DevCollectByNetComField(string mapServerName, string netNames, string fields, string geometry, string geometryType, string where);

        /// <summary>
        /// POST twin of DevCollectByNetComField. The values netNames, fields, geometry,
        /// geometryType and where move into requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/DevCollectByNetComField", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DevCollectByNetComFieldPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Unlike GetFieldLimit, layerId here is a query value rather than a path segment, so the
        /// route is name/GetStatFieldInfo with layerId, geometry and field in the query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetStatFieldInfo?layerId={layerId}&geometry={geometry}&field={field}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetStatFieldInfo(string mapServerName, string layerId, string geometry, string field);
        /// <summary>
        /// POST twin with only the server name in the path, so layerId travels in the body together
        /// with geometry and field.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/GetStatFieldInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetStatFieldInfoPost(string mapServerName, Stream requestStream);
        //统计指定字段的类型
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/GetFieldLimit?geometry={geometry}&geometryType={geometryType}&fields={fields}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetFieldLimit(string mapServerName, string layerId, string geometry, string geometryType, string fields);
        /// <summary>
        /// POST twin of GetFieldLimit that keeps layerId in the path; geometry, geometryType and
        /// fields come from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/GetFieldLimit", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetFieldLimitPost(string mapServerName, string layerId, Stream requestStream);
        //根据元素GUID查询属性信息
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/QueryAttByGUIDs?GUIDs={GUIDs}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryAttByGUIDs(string mapServerName, string layerId, string GUIDs);
        /// <summary>
        /// POST twin of QueryAttByGUIDs, which lets a long GUID list travel in requestStream
        /// instead of the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/QueryAttByGUIDs", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryAttByGUIDsPost(string mapServerName, string layerId, Stream requestStream);
        //3.问题上报接口
        //--1.提交问题，上报，具体单项内容为 编辑什么属性，给哪些人，存入网络名+图层名 
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/EditRegInfo?layerName={layerName}&layerKeyFld={layerKeyFld}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message EditRegInfo(string mapServerName, string layerName, string layerKeyFld);
        //-2.路线操作，保存路线，获取路线，删除路线 

        //——1）保存路线 融入上传轨迹存储的格式：精度,纬度,G,速度,时间；精度,纬度,速度,时间
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/SavePathOperate?pathname={pathname}&strightSpeed={strightSpeed}&angleSpeed={angleSpeed}&leanAngle={leanAngle}&height={height}&heightlightPoint={heightlightPoint}&lineInfo={lineInfo}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SavePathOperate(string mapServerName, string pathname, string strightSpeed, string angleSpeed, string leanAngle, string height, string heightlightPoint, string lineInfo);

        /// <summary>
        /// POST twin of SavePathOperate. The pathname and the six route settings, strightSpeed
        /// through lineInfo, arrive in requestStream, which keeps a long lineInfo out of the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/SavePathOperate", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SavePathOperatePost(string mapServerName, Stream requestStream);
        //——2）获取路线
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetPathList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPathList(string mapServerName);

        /// <summary>
        /// POST twin of GetPathList. The GET form takes no query values, so requestStream is the
        /// only extra input.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/GetPathList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetPathListPost(string mapServerName, Stream requestStream);
        //——3）删除路线
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DeletePathOperate?pathname={pathname}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeletePathOperate(string mapServerName, string pathname);

        /// <summary>
        /// POST twin of DeletePathOperate, in which pathname is read from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/DeletePathOperate", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeletePathOperatePost(string mapServerName, Stream requestStream);
        //——4）存储漫游调度路线
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/RoamSavePathOperate?pathname={pathname}&Speed={Speed}&model={model}&sightDirection={sightDirection}&pointInfo={pointInfo}&height={height}&distance={distance}", ResponseFormat = WebMessageFormat.Json)]
        Message RoamSavePathOperate(string mapServerName, string pathname, string Speed, string model, string sightDirection,
            string pointInfo, string height, string distance);
        /// <summary>
        /// POST twin of RoamSavePathOperate. The values pathname, Speed, model, sightDirection,
        /// pointInfo, height and distance move into the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/RoamSavePathOperate", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message RoamSavePathOperatePost(string mapServerName, Stream requestStream);
        //——5）漫游路线列表
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/RoamGetPathList", ResponseFormat = WebMessageFormat.Json)]
        Message RoamGetPathList(string mapServerName);

        /// <summary>
        /// POST twin of RoamGetPathList, whose GET form binds nothing beyond the server name.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/RoamGetPathList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message RoamGetPathListPost(string mapServerName, Stream requestStream);
        //——6）漫游路线删除
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/RoamDeletePathOperate?pathname={pathname}", ResponseFormat = WebMessageFormat.Json)]
        Message RoamDeletePathOperate(string mapServerName, string pathname);

        /// <summary>
        /// POST twin of RoamDeletePathOperate, in which pathname is read from requestStream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/RoamDeletePathOperate", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message RoamDeletePathOperatePost(string mapServerName, Stream requestStream);
        /// <summary>
        /// Binds three string query values. The hasUNVisible value is not bound as bool, so its
        /// interpretation rests entirely with the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/QueryPipeNetToalFields?pipenetNames={pipenetNames}&layerType={layerType}&hasUNVisible={hasUNVisible}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryPipeNetToalFields(string mapServerName, string pipenetNames, string layerType, string hasUNVisible);
        /// <summary>
        /// POST twin of QueryPipeNetToalFields, in which pipenetNames, layerType and hasUNVisible
        /// come from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/QueryPipeNetToalFields", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryPipeNetToalFieldsPost(string mapServerName, Stream requestStream);


        /// <summary>
        /// Binds only state from the query string under the server name. The service-place
        /// operations that take serviceName or geometry follow below.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetServicePlaceInfo?state={state}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetServicePlaceInfo(string mapServerName, string state);

        /// <summary>
        /// Takes serviceName, state and geometry in the query string of a GET, so the size of the
        /// geometry is bounded by URL length. AddServicePlacePost is the body-carrying alternative.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AddServicePlace?serviceName={serviceName}&state={state}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddServicePlace(string mapServerName, string serviceName, string state, string geometry);

        /// <summary>
        /// The template has no server-name segment, unlike the GET form. As a literal single
        /// segment it takes precedence over GetMapInfoPost's {mapServerName} template, so a POST to
        /// AddServicePlace lands here.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddServicePlace", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message AddServicePlacePost(Stream requestStream);

        /// <summary>
        /// GET that carries only id in the query. With no body, the whole request is expressed in
        /// the URL.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DeleteServicePlace?id={id}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message DeleteServicePlace(string mapServerName, string id);

        /// <summary>
        /// Binds id, serviceName, state and geometry from the query string of a GET, so a long
        /// geometry shares the URL length limit.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/UpdateServicePlace?id={id}&serviceName={serviceName}&state={state}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message UpdateServicePlace(string mapServerName, string id, string serviceName, string state, string geometry);
        /// <summary>
        /// Like AddServicePlacePost, this is a literal single-segment POST with no server name. It
        /// takes precedence over GetMapInfoPost's variable template for the path
        /// UpdateServicePlace.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateServicePlace", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message UpdateServicePlacePost(Stream requestStream);
        // 查询3d模型对应管段
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/Query3DFlowInfo", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message Query3DFlowInfo(string mapServerName);
        //  暴露隐患点预测
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/queryDamagePointCoordinate?area={area}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message queryDamagePointCoordinate(string mapServerName, string area);
        //  暴露隐患管段预测
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/queryDamagePipeCoordinate?area={area}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message queryDamagePipeCoordinate(string mapServerName, string area);

        #region 统计相关接口

        /// <summary>
        /// 2.20.1.统计区域内管理所道路接口
        /// </summary>
        /// <param name="areaName">区域名称 必须</param>
        /// <param name="layerNames">网络名 必填</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "StatisticsMngArea?areaName={areaName}&layerNames={layerNames}", ResponseFormat = WebMessageFormat.Json)]
        Message StatisticsMngArea(string areaName, string layerNames);
        /// <summary>
        /// 统计区域公用字段接口
        /// </summary>
        /// <param name="gfld">分组依据字段</param>
        /// <param name="sfld">统计依据字段</param>
        /// <param name="stype">统计类型</param>
        /// <param name="sections">字段数值范围，如0-9,10-99,等</param>
        /// <param name="layerName">网络名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "Statistics?gfld={gfld}&sfld={sfld}&stype={stype}&sections={sections}&layerName={layerName}", ResponseFormat = WebMessageFormat.Json)]
        Message Statistics(string gfld, string sfld, string stype, string sections, string layerName);
        /// <summary>
        /// 统计区域新增和报废管线接口
        /// </summary>
        /// <param name="layerNames">网络名</param>
        /// <param name="groupFields">分组字段</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "StatAddAndScrap?layerNames={layerNames}&groupFields={groupFields}", ResponseFormat = WebMessageFormat.Json)]
        Message StatAddAndScrap(string layerNames, string groupFields);

        //******************* 管网分析统计：新增和报废管线统计、管网基础统计

        /// <param name="mapServerName">服务名</param>
        /// <param name="type">统计方式，分组或分组区间统计</param>
        /// <param name="sections">分组区间的范围</param>
        /// <param name="staDateField">统计日期的字段</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">停止时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/StatisticsPipenet?type={type}&sections={sections}&staDateField={staDateField}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message StatisticsPipenet(string mapServerName, string layerId,
            string type, string sections, string staDateField, string startTime, string endTime);
        /// <summary>
        /// Uses the same path variables and filters as StatisticsPipenet, except that sections is
        /// not bound. The values type, staDateField, startTime and endTime stay strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/StatisticsPipenetCount?type={type}&staDateField={staDateField}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message StatisticsPipenetCount(string mapServerName, string layerId, string type,
            string staDateField, string startTime, string endTime);
        #endregion

        #region 调度相关接口
        /// <summary>
        /// Binds geometry and geometryType as strings under a layerId path segment.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/QueryMediaInfo?geometry={geometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryMediaInfo(string mapServerName, string layerId, string geometry, string geometryType);
        /// <summary>
        /// POST twin of QueryMediaInfo, which keeps layerId in the path and moves geometry and
        /// geometryType into the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/QueryMediaInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryMediaInfoPost(string mapServerName, string layerId, Stream requestStream);
        #endregion

        #region 离线地图相关接口
        /// <summary>
        /// The offline-task operations all use GET with only taskName in the query. Each one is
        /// told apart solely by its literal path segment.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/CreateOfflineTask?taskName={taskName}", ResponseFormat = WebMessageFormat.Json)]
        Message CreateOfflineTask(string mapServerName, string taskName);
        /// <summary>
        /// Binds only taskName, so any other task state must already be known to the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ReplyOfflineTask?taskName={taskName}", ResponseFormat = WebMessageFormat.Json)]
        Message ReplyOfflineTask(string mapServerName, string taskName);
        /// <summary>
        /// Declared with a JSON ResponseFormat and a Message result. Any download content therefore
        /// goes out inside the Message the implementation builds, not as a raw Stream like the
        /// export routes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DownloadOfflineTask?taskName={taskName}", ResponseFormat = WebMessageFormat.Json)]
        Message DownloadOfflineTask(string mapServerName, string taskName);
        /// <summary>
        /// A GET with no Stream parameter, so no request body is bound and only taskName arrives.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/UploadOfflineTask?taskName={taskName}", ResponseFormat = WebMessageFormat.Json)]
        Message UploadOfflineTask(string mapServerName, string taskName);
        #endregion
        /// <summary>
        /// 给规划区域的服务提供接口查询点图层的对应字段的值和坐标信息
        /// </summary>
        /// <param name="mapServerName">点图层的服务名称</param>
        /// <param name="layerId">图层名称</param>
        /// <param name="geometry">区域范围</param>
        /// <param name="geometryType">区域类型</param>
        /// <param name="fields">字段名称链 以逗号隔开</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/QueryPointGeometrys?layerId={layerId}&geometry={geometry}&geometryType={geometryType}&fields={fields}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryPointGeometrys(string mapServerName,
           string layerId, string geometry, string geometryType, string fields);
        // 查询管段上相邻的管段
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/QueryAdjoinLine?layerId={layerId}&where={where}&geometry={geometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryAdjoinLine(string mapServerName, string layerId, string where, string geometry, string geometryType);

        // 统计并返回选择面范围内的公用字段值(替换糅合好的web端的方法)
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/QueryPublicFields?layerNames={layerNames}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryPublicFields(string mapServerName, string layerNames);
    }
}
