/*
 * Declares the HTTP endpoints a WCF web host exposes for this service, binding each operation to a
 * URI template and a verb. Most operations come in pairs on the same route. The GET form takes
 * every argument from the path and query string. The POST form receives the raw request body as a
 * Stream for the implementation to parse. Most operations return a Message so the implementation
 * builds the response itself, while those with typed returns are serialized as JSON as
 * ResponseFormat asks.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.ServiceModel.Channels;
using CityServer.Lawer;
using CityServer.GalneBex.Model;

namespace CityServer.GalneBex
{
    /// <summary>
    /// Every template variable below must match a method parameter name, and WCF rejects the
    /// contract when the host is built if one does not, so rename both together.
    /// </summary>
    [ServiceContract(Namespace = "http://services.example/civ")]
    public interface IREST
    {
        #region 案件管理

        /// <summary>
        /// Uses WebInvoke with an explicit GET, so it answers GET just as a WebGet would, and its
        /// string result is written out as a JSON string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        #endregion

        #region IMSServer

        /// <summary>
        /// The two path segments pick the map server and layer. A query-string variable the caller
        /// leaves out arrives as null, and flags such as returnGeometry or returnIdsOnly come in as
        /// strings, so the implementation must treat all 26 query values as optional text to parse.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/query?f={f}&text={text}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&spatialRel={spatialRel}&relationParam={relationParam}&where={where}&objectIds={objectIds}&time={time}&outFields={outFields}&returnGeometry={returnGeometry}&maxAllowableOffset={maxAllowableOffset}&geometryPrecision={geometryPrecision}&outSR={outSR}&returnIdsOnly={returnIdsOnly}&returnCountOnly={returnCountOnly}&orderByFields={orderByFields}&outStatistics={outStatistics}&groupByFieldsForStatistics={groupByFieldsForStatistics}&subsectionFieldsForStatistics={subsectionFieldsForStatistics}&returnZ={returnZ}&returnM={returnM}&gdbVersion={gdbVersion}&returnDistinctValues={returnDistinctValues}&encryption={encryption}", ResponseFormat = WebMessageFormat.Json)]
        Message Query(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption);

        /// <summary>
        /// Shares the path of Query and differs only by the POST verb. The arguments come in as the
        /// unparsed body stream instead of separate parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/query", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// Only the map server and layer come from the path. The geometry and the fieldName, text
        /// and exmatch values come in as raw strings from the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/queryBy1LikeCondition?geometry={geometry}&geometryType={geometryType}&fieldName={fieldName}&text={text}&exmatch={exmatch}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryBy1LikeCondition(string mapServerName, string layerId, string geometry, string geometryType, string fieldName, string text, string exmatch);

        /// <summary>
        /// POST twin of QueryBy1LikeCondition on the same path, with the arguments carried in the
        /// body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/queryBy1LikeCondition", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryBy1LikeConditionPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// Statistic field, type and group field arrive as plain strings, and nothing in the
        /// contract limits them to a set of values.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/simpleStatistics?statisticField={statisticField}&statisticType={statisticType}&groupField={groupField}&geometry={geometry}&geometryType={geometryType}&where={where}", ResponseFormat = WebMessageFormat.Json)]
        Message SimpleStatistics(string mapServerName, string layerId, string statisticField, string statisticType, string groupField, string geometry, string geometryType, string where);

        /// <summary>
        /// WebInvoke without a Method defaults to POST, so this is the POST twin of
        /// SimpleStatistics on the same path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/simpleStatistics", ResponseFormat = WebMessageFormat.Json)]
        Message SimpleStatisticsPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// Takes just a geometry and its type besides the map server and layer in the path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/equipmentCollect?geometryType={geometryType}&geometry={geometry}", ResponseFormat = WebMessageFormat.Json)]
        Message EquipmentCollect(string mapServerName, string layerId, string geometryType, string geometry);

        /// <summary>
        /// Also POST by WebInvoke's default, with the geometry arguments in the body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/equipmentCollect", ResponseFormat = WebMessageFormat.Json)]
        Message EquipmentCollectPost(string mapServerName, string layerId, Stream requestStream);

        #endregion

        #region 阀门启闭

        /// <summary>
        /// 获取最近的阀门启闭记录
        /// </summary>
        /// <param name="valveNoSearchKeyword">阀门编号关键字</param>
        /// <param name="userName">用户名</param>
        /// <param name="station">职务</param>
        [OperationContract]
        [WebGet(UriTemplate = "ValveSwitch/getValveSwitchRecord?valveNoSearchKeyword={valveNoSearchKeyword}&userName={userName}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        Results<ValveSwitch> GetValveSwitchRecord(string valveNoSearchKeyword, string userName, string station);

        #endregion

        #region 二张图_图上标记（不纵向走权限)

        /// <summary>
        /// Adds a mark through a GET request, with all of its data, the geometry included, carried
        /// in the query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AddMapMark2?gonghao={gonghao}&markName={markName}&geometry={geometry}&geometryType={geometryType}&symbol={symbol}&permission={permission}", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapMark2(string gonghao, string markName, string geometry, string geometryType, string symbol, string permission);

        /// <summary>
        /// POST form of AddMapMark2 on the same path, reading the mark from the body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddMapMark2", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddMapMark2Post(Stream requestStream);

        /// <summary>
        /// Filters by user, gonghao, keywords and an optional geometry, and any of these left off
        /// arrives as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMapMarkList2?userName={userName}&gonghao={gonghao}&keyWords={keyWords}&geometry={geometry}&geometryType={geometryType}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkList2(string userName, string gonghao, string keyWords, string geometry, string geometryType);

        /// <summary>
        /// POST form of GetMapMarkList2 on the same path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMapMarkList2", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapMarkList2Post(Stream requestStream);

        /// <summary>
        /// Returns a typed Status rather than a Message, so the framework serializes the result to
        /// JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SendOutMessage?phones={phones}&message={message}", ResponseFormat = WebMessageFormat.Json)]
        Status SendOutMessage(string phones, string message);

        [OperationContract]
        [WebGet(UriTemplate = "SendMessage?userInfos={userInfos}&content={content}", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessage(string userInfos, string content);

        /// <summary>
        /// POST twin of SendMessage on the same path, with the recipients and content in the body
        /// stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SendMessage", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessagePost(Stream requestStream);

        /// <summary>
        /// Takes no arguments from the request, since the template has neither path variables nor a
        /// query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "MapMarkMove", ResponseFormat = WebMessageFormat.Json)]
        Status MapMarkMove();

        #endregion
    }
}
