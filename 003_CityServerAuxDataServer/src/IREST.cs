/*
 * Declares the web-HTTP service contract of the aux data server, binding each operation to a URL
 * template. Most operations come in pairs at the same path: a GET form whose arguments come from
 * path segments and query-string values, and a POST form that takes the same path segments but
 * receives everything else as a raw body stream. The framework matches each incoming URL against
 * all templates, converts query values to the declared parameter types and calls the implementing
 * class. That class returns either a Message it builds itself or a typed result that the framework
 * serializes as JSON; the contract itself holds no state.
 */
using CityServer.AuxDataServer.supportClasses;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using System.Collections.Generic;
using CityServer.AuxDataServer.Model;

namespace CityServer.AuxDataServer
{
    /// <summary>
    /// The contract namespace qualifies the service metadata and message names only; it has no part
    /// in the REST URLs, which come from the UriTemplate strings below.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// Placeholders in a UriTemplate are bound to parameters by name, ignoring letter case. A
        /// query value the client leaves out arrives as null for a string parameter, so
        /// implementations see null rather than an empty string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetAuxLinkLayers?auxTableName={auxTableName}",ResponseFormat = WebMessageFormat.Json)]
        Message GetAuxLinkLayers(string mapServerName,string auxTableName);
        /// <summary>
        /// Because the POST form has a Stream parameter, the request body is handed over unparsed
        /// and unformatted, so the implementation must read and decode it itself. ResponseFormat
        /// still governs only typed return values.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/GetAuxLinkLayers", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetAuxLinkLayersPost(string mapServerName, Stream requestStream);

          /// <summary>
          /// A literal segment such as GetRelationshipList is matched before a variable segment, so
          /// a path like "srv/GetRelationshipList" reaches this operation and not the two-segment
          /// "{ServerName}/{layerid}" template further down.
          /// </summary>
          [OperationContract]
          [WebGet(UriTemplate = "{mapServerName}/GetRelationshipList", ResponseFormat = WebMessageFormat.Json)]
          Message GetRelationshipList(string mapServerName);

          /// <summary>
          /// All ids in auxObjectIds travel as one string, so splitting and validating the list is
          /// left to the implementation.
          /// </summary>
          [OperationContract]
          [WebGet(UriTemplate = "{mapServerName}/{layerId}/GetAuxAttByAuxIDs?auxTblName={auxTblName}&auxObjectIds={auxObjectIds}&axtField={axtField}",
             ResponseFormat = WebMessageFormat.Json)]
          Message GetAuxAttByAuxIDs(string mapServerName, string layerId, string auxTblName, string auxObjectIds, string axtField);
          [OperationContract]
          [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/GetAuxAttByAuxIDs", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
          Message GetAuxAttByAuxIDsPost(string mapServerName, string layerId, Stream requestStream);

          /// <summary>
          /// objectId is an int, so the framework converts the query text before the call. For
          /// example, "objectId=42" becomes 42, while a non-numeric value makes the request fail
          /// before the method body runs.
          /// </summary>
          [OperationContract]
          [WebGet(UriTemplate = "{mapServerName}/{layerId}/AddAuxRecord?objectId={objectId}&auxTblName={auxTblName}&civObject={civObject}", ResponseFormat = WebMessageFormat.Json)]
          Message AddAuxRecord(string mapServerName, string layerId, int objectId, string auxTblName, string civObject);
          /// <summary>
          /// The POST twin of AddAuxRecord has no typed objectId, so the int conversion above does
          /// not happen for body input; the implementation parses it.
          /// </summary>
          [OperationContract]
          [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/AddAuxRecord", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
          Message AddAuxRecordPost(string mapServerName, string layerId,  Stream requestStream);

          [OperationContract]
          [WebGet(UriTemplate = "{mapServerName}/{layerId}/DelAuxRecord?auxTblName={auxTblName}&auxObjectId={auxObjectId}",ResponseFormat = WebMessageFormat.Json)]
          Message DelAuxRecord(string mapServerName, string layerId, string auxTblName, string auxObjectId);
          [OperationContract]
          [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/DelAuxRecord", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
          Message DelAuxRecordPost(string mapServerName, string layerId, Stream requestStream);

          /// <summary>
          /// civObject is passed as a query-string value on GET, so its full content has to be
          /// URL-encoded by the client and is subject to URL length limits; the POST form carries
          /// it in the body instead.
          /// </summary>
          [OperationContract]
          [WebGet(UriTemplate = "{mapServerName}/{layerId}/UpdateAuxRecord?auxTblName={auxTblName}&civObject={civObject}",
            ResponseFormat = WebMessageFormat.Json)]
          Message UpdateAuxRecord(string mapServerName, string layerId, string auxTblName, string civObject);

          [OperationContract]
          [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/UpdateAuxRecord", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
          Message UpdateAuxRecordPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// Unlike the Message-returning operations, this returns a List&lt;long&gt; that the
        /// framework serializes to a JSON array, for example [12,15,20]. The implementation
        /// therefore has no control over the response envelope.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/GetNotLinkAuxDataOID?auxTblName={auxTblName}&whereStr={whereStr}&sortFieldName={sortFieldName}&sortType={sortType}&encryption={encryption}",
            ResponseFormat = WebMessageFormat.Json)]
        List<long> GetNotLinkAuxDataOID(string mapServerName, string layerId, string auxTblName, string whereStr, string sortFieldName, string sortType, string encryption);

        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/GetNotLinkAuxDataOID", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<long> GetNotLinkAuxDataOIDPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// objectId is a string here but an int in AddAuxRecord, so conversion and error handling
        /// for this id lie with the implementation, not the framework.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/GetBindAuxDataByObject?objectId={objectId}&auxTblName={auxTblName}&auxDataFlds={auxDataFlds}",
            ResponseFormat = WebMessageFormat.Json)]
        Message GetBindAuxDataByObject(string mapServerName, string layerId, string objectId, string auxTblName, string auxDataFlds);
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/GetBindAuxDataByObject", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetBindAuxDataByObjectPost(string mapServerName, string layerId, Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/GetAuxDataTblStruct?auxTblName={auxTblName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetAuxDataTblStruct(string mapServerName, string layerId, string auxTblName);

        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/GetAuxDataTblStruct", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetAuxDataTblStructPost(string mapServerName, string layerId,  Stream requestStream);

        /// <summary>
        /// The string[] result is serialized by the framework as a plain JSON array of strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/GetAuxDataFldValues?auxTblName={auxTblName}&fldName={fldName}&strCon={strCon}",
        ResponseFormat = WebMessageFormat.Json)]
        string[] GetAuxDataFldValues(string mapServerName, string layerId, string auxTblName, string fldName, string strCon);

        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/GetAuxDataFldValues", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        string[] GetAuxDataFldValuesPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// oper is passed through untyped as a string; the contract places no limit on its values.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/AddAuxLinkInfo?objectId={objectId}&auxTblName={auxTblName}&auxOID={auxOID}&oper={oper}",
        ResponseFormat = WebMessageFormat.Json)]
        Message AddAuxLinkInfo(string mapServerName, string layerId, string objectId, string auxTblName, string auxOID, string oper);

        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/AddAuxLinkInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddAuxLinkInfoPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// The query key must be spelled aux0ID exactly as in the template, with a zero digit; only
        /// letter case is ignored when binding. A client that sends a different spelling gets null
        /// for that parameter.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/DelAuxLinkInfo?objectId={objectId}&auxTblName={auxTblName}&aux0ID={aux0ID}",
        ResponseFormat = WebMessageFormat.Json)]
        Message DelAuxLinkInfo(string mapServerName, string layerId, string objectId, string auxTblName, string aux0ID);

        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/DelAuxLinkInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DelAuxLinkInfoPost(string mapServerName, string layerId, Stream requestStream);


        /// <summary>
        /// No ResponseFormat is set, so the default Xml format applies to this operation. Because
        /// the result is a Message, the implementation still decides the actual body. record is a
        /// short, so values outside the range -32768 to 32767 fail conversion before the call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/DevQueryByAuxInfo?auxTableName={auxTableName}&auxObjectIds={auxObjectIds}&record={record}")]
        Message DevQueryByAuxInfo(string mapServerName, string layerId, string auxTableName, string auxObjectIds, short record);

        /// <summary>
        /// ExportDataResult is serialized by the framework to JSON; this GET form exposes the
        /// export parameters as query values, while the POST form below reads them from the body.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/ExportAuxAttByIDs?auxTableName={auxTableName}&auxObjectIds={auxObjectIds}&outFields={outFields}&outName={outName}",
        ResponseFormat = WebMessageFormat.Json)]
        ExportDataResult ExportAuxAttByIDs(string mapServerName, string layerId, string auxTableName, string auxObjectIds, string outFields, string outName);
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/ExportAuxAttByIDs", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        ExportDataResult ExportAuxAttByIDsPost(string mapServerName, string layerId, Stream requestStream);
        /// <summary>
        /// This template has no mapServerName or layerId segment, so the route is a single literal
        /// segment. When isGisDb is left out of the query, the bool arrives as false, which also
        /// matches the declared default.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExportAuxAttByIDsFromGdb?auxTableName={auxTableName}&auxObjectIds={auxObjectIds}&outFields={outFields}&outName={outName}&isGisDb={isGisDb}",
        ResponseFormat = WebMessageFormat.Json)]
        ExportDataResult ExportAuxAttByIDsFromGdb(string auxTableName, string auxObjectIds, string outFields, string outName, bool isGisDb = false);
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportAuxAttByIDsFromGdb", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        ExportDataResult ExportAuxAttByIDsFromGdbPost(Stream requestStream);



        /// <summary>
        /// A typed result, GetAuxLayersResult, is serialized to JSON. A request to "name/Layers"
        /// binds here because the literal Layers segment outranks the variable layerid segment of
        /// the next template.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/Layers", ResponseFormat = WebMessageFormat.Json)]
        GetAuxLayersResult GetAuxLayerList(string ServerName);

        /// <summary>
        /// This template matches any two-segment path that no literal template claims. For example,
        /// "srv/7?tag=a&amp;f=json" binds ServerName="srv", layerid="7", tag="a", f="json". Both
        /// query values are optional and arrive as null when absent.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/{layerid}?tag={tag}&f={f}", ResponseFormat = WebMessageFormat.Json)]
        AuxDataList GetAuxDataList(string ServerName, string layerid, string tag, string f);

        #region 多媒体数据
        /// <summary>
        /// The template spells the segment LayerID and the parameter is layerID; binding ignores
        /// case, so they match. OID is an int and is converted by the framework before the call.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{LayerID}/GetMediaFileList?OID={OID}",
        ResponseFormat = WebMessageFormat.Json)]
        GetMediaFileListResult GetMediaFileList(string mapServerName, string layerID, int OID);
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{LayerID}/GetMediaFileList",
                    Method = "POST",
                    ResponseFormat = WebMessageFormat.Json)]
        GetMediaFileListResult GetMediaFileListPost(string mapServerName, string LayerID, Stream requestStream);

        /// <summary>
        /// OID and fileName are path segments, so a file name containing a slash would not match a
        /// single segment and must be URL-encoded by the client. Returning Message lets the
        /// implementation write the file content and headers directly.
        /// </summary>
        [WebGet(UriTemplate = "{mapServerName}/{layerID}/DownloadMediaFile/{OID}/{fileName}",
        ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Message DownloadMediaFile(string mapServerName, string layerID, string OID, string fileName);
        #endregion

        #region 查询
        /// <summary>
        /// Geometry, where and whereAuxData all travel as query values on GET, so large geometries
        /// are bound by URL length limits. The POST twin below carries them in the body.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/QueryObjectIds?relationshipTableName={relationshipTableName}&objectIds={objectIds}&geometryType={geometryType}&geometry={geometry}&where={where}&whereAuxData={whereAuxData}&encryption={encryption}",
            ResponseFormat = WebMessageFormat.Json)]
        Message QueryObjectIds(string mapServerName, string layerId, string relationshipTableName, string objectIds, string geometryType, string geometry, string where, string whereAuxData, string encryption);
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/QueryObjectIds", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryObjectIdsPost(string mapServerName, string layerId, Stream requestStream);
        #endregion



        #region 根据关联关系查询
        /// <summary>
        /// Only the relationship table name and the id list are taken here, with no geometry or
        /// where filter as in QueryObjectIds.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/QueryByObjectIds?relationshipTableName={relationshipTableName}&objectIds={objectIds}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryByObjectIds(string mapServerName, string layerId, string relationshipTableName, string objectIds);
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/QueryByObjectIds", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryByObjectIdsPost(string mapServerName, string layerId, Stream requestStream);
        #endregion

        #region 查询管线上视频
        /// <summary>
        /// The template key MediaKeyWord binds to the parameter mediaKeyWord because name matching
        /// ignores case.
        /// </summary>
        [WebGet(UriTemplate = "{mapServerName}/{layerID}/GetMediaFileListByGeom?geometryType={geometryType}&geometry={geometry}&MediaKeyWord={MediaKeyWord}&strDevCon={strDevCon}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Message GetMediaFileListByGeom(string mapServerName, string layerID, string geometryType, string geometry, string mediaKeyWord, string strDevCon);
        [WebInvoke(UriTemplate = "{mapServerName}/{layerID}/GetMediaFileListByGeom", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Message GetMediaFileListByGeomPost(string mapServerName, string layerID, Stream requestStream);
        #endregion

        /// <summary>
        /// Every argument, including the message content and the exportSMSTxt flag, is a string;
        /// the contract does no conversion, so the implementation interprets each value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/SendMessageByAuxData?phoneNumberField={phoneNumberField}&objectIds={objectIds}&relationshipTableName={relationshipTableName}&systemName={systemName}&sender={sender}&content={content}&exportSMSTxt={exportSMSTxt}", ResponseFormat = WebMessageFormat.Json)]
        Message SendMessageByAuxData(string mapServerName, string layerId, string phoneNumberField, string objectIds, string relationshipTableName, string systemName, string sender, string content, string exportSMSTxt);

        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/SendMessageByAuxData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Message SendMessageByAuxDataPost(string mapServerName, string layerId, Stream requestStream);
        #region 水表定制

        /// <summary>
        /// This route has no server or layer segment; userId, year and tablePrefix come only from
        /// the query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterUseInfo?userId={userId}&year={year}&tablePrefix={tablePrefix}", ResponseFormat = WebMessageFormat.Json)]
        Message GetWaterUseInfo(string userId, string year, string tablePrefix);
        [OperationContract]
        [WebInvoke(UriTemplate = "GetWaterUseInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetWaterUseInfoPost(Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/GetWaterByRange?relationshipTableName={relationshipTableName}&geometry={geometry}&startYear={startYear}&startMonth={startMonth}&endYear={endYear}&endMonth={endMonth}&keyField={keyField}",
            ResponseFormat = WebMessageFormat.Json)]
        Message GetWaterByRange(string mapServerName, string layerId, string relationshipTableName,string geometry,string startYear, string startMonth, string endYear, string endMonth, string keyField);
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/GetWaterByRange", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetWaterByRangePost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// WebInvoke with Method set to GET behaves like WebGet. This operation has no POST twin,
        /// so all of its arguments must fit in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetWaterUseData?userId={userId}&startTime={startTime}&endTime={endTime}&tablePrefix={tablePrefix}&dbName={dbName}",
           Method = "GET",
           ResponseFormat = WebMessageFormat.Json)]
        Message GetWaterUseData(string userId, string startTime, string endTime, string tablePrefix, string dbName);

        /// <summary>
        /// Also a GET declared through WebInvoke; its POST twin follows at the bare path
        /// StatisticWaterUseMonthData, and the two templates differ only by verb.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "StatisticWaterUseMonthData?auxObjectIds={auxObjectIds}&startTime={startTime}&endTime={endTime}&tablePrefix={tablePrefix}&dbName={dbName}&userWhere={userWhere}",
            Method = "GET",
            ResponseFormat = WebMessageFormat.Json)]
        Message StatisticWaterUseMonthData(string auxObjectIds, string startTime, string endTime, string tablePrefix, string dbName, string userWhere);
        [OperationContract]
        [WebInvoke(UriTemplate = "StatisticWaterUseMonthData",
           Method = "POST",
           ResponseFormat = WebMessageFormat.Json)]
        Message StatisticWaterUseMonthDataPost(Stream requestStream);
        #endregion

        #region 附属数据查询

        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataQuery?geometryType={geometryType}&geometry={geometry}&auxTblName={auxTblName}&devName={devName}&devAttCon={devAttCon}&auxAttCon={auxAttCon}",
            ResponseFormat = WebMessageFormat.Json)]
        Message AuxDataQuery(string mapServerName, string geometryType, string geometry, string auxTblName, string devName, string devAttCon, string auxAttCon);
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/AuxDataQuery", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AuxDataQueryPost(string mapServerName, Stream requestStream);


        #endregion

        #region 附属数据数量查询

        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/QueryCount?geometryType={geometryType}&geometry={geometry}&auxTblNames={auxTblNames}",ResponseFormat=WebMessageFormat.Json)]
        Message QueryCount(string mapServerName, string geometryType, string geometry, string auxTblNames);
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/QueryCount", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryCountPost(string mapServerName, Stream requestStream);
        #endregion

        #region 模拟数据收发系统

        /// <summary>
        /// Paging values are strings, so a non-numeric pageSize or pageIndex reaches the
        /// implementation unconverted. The result is a generic Results&lt;MessageData&gt;
        /// serialized to JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetShortMessageRecord?pageSize={pageSize}&pageIndex={pageIndex}&userInfo={userInfo}&dateFrom={dateFrom}&dateTo={dateTo}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<MessageData> GetShortMessageRecord(string pageSize, string pageIndex, string userInfo, string dateFrom, string dateTo);
        #endregion

        #region ----审核相关------
        /// <summary>
        /// The literal AuxEdit prefix and the literal second segment outrank the variable
        /// "{ServerName}/{layerid}" template, so these audit routes are never bound as a layer
        /// request.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AuxEdit/GetUnAuditAuxEditRecord?layerId={layerId}&featureOID={featureOID}&auxTableName={auxTableName}&auxRecordOID={auxRecordOID}"
            , ResponseFormat = WebMessageFormat.Json)]
        Results<AuxEditEntity> GetUnAuditAuxEditRecord(string layerId, string featureOID, string auxTableName, string auxRecordOID);

        [OperationContract]
        [WebGet(UriTemplate = "AuxEdit/GetAuditedAuxEditRecord?layerId={layerId}&featureOID={featureOID}&auxTableName={auxTableName}&operateType={operateType}"
            , ResponseFormat = WebMessageFormat.Json)]
        Results<AuxEditEntity> GetAuditedAuxEditRecord(string layerId, string featureOID, string auxTableName, string operateType);

        /// <summary>
        /// Here the body is a typed AuxEditEntity parameter rather than a Stream, so the framework
        /// deserializes the request body into the entity before the call. The outcome is returned
        /// as a Status object.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AuxEdit/ReportAuxEditRecord"
            , Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status ReportAuxEditRecord(AuxEditEntity auxEditEntity);
        #endregion
    }
}
