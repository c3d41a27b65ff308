/*
 * Declares the HTTP contract for a server that several regional deployments share: each operation
 * maps a URL route and HTTP verb onto a method, and the class implementing this interface does the
 * work. Query-string and path variables in each UriTemplate bind to method parameters by name, not
 * by position. A parameter that is not named in the template is read from the request body. GET
 * operations carry all their input in the URL, and POST operations take either one typed body
 * object or a raw Stream. The SMSSend route exists twice: a GET that reads phone, content and an
 * integer from the query, and a POST that passes the raw request body as a Stream.
 */
using CityServer.DataTypes.WorkflowModel;
using CityServer.GeneralPorject.Model;
using CityServer.Lawer;
using Robot;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using Peldavia.MapGISCitySvr.GPServer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;
using TelnoDex.MessageInfo;
using Status = CityServer.Lawer.Status;

namespace CityServer.GeneralPorject
{
    /// <summary>
    /// The contract namespace shapes service metadata and message namespaces only. The HTTP paths
    /// clients call come from each UriTemplate, resolved relative to the endpoint's base address.
    /// Operations that set ResponseFormat to Json serialize their return value as JSON. Operations
    /// without that setting use the WCF default format unless the endpoint configuration changes
    /// it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface IREST
    {
        // 2015-11-17 short msg method
        [OperationContract]
        [WebGet(UriTemplate = "SMSSend?phoneNumberField={phoneNumberField}&content={content}&objectIds={objectIds}",ResponseFormat=WebMessageFormat.Json)]
        Status SMSSend(string phoneNumberField, string content,int objectIds);
        // 2015-11-17 短信发送接口
        [OperationContract]
        [WebInvoke(UriTemplate = "SMSSend", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Status SendMessagePost(Stream requestStream);

        /// <summary>
        /// WebInvoke with Method GET behaves like WebGet, so IMEI arrives only from the query
        /// string and no request body is read. A request that leaves IMEI out binds the parameter
        /// as null instead of failing the route match.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "BindDevice?IMEI={IMEI}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status BindDevice(string IMEI);

        /// <summary>
        /// Takes the same query-only IMEI input as BindDevice. The route differs only in its
        /// literal path, so clients select binding or unbinding by path alone.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UnbindDevice?IMEI={IMEI}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UnbindDevice(string IMEI);

        /// <summary>
        /// 园区安防小时报
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncHisAlarm", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncHisAlarm();
        /// <summary>
        /// This parameterless GET returns a typed Results wrapper, not a Status. It is therefore
        /// the read side of the alarm routes, and the sync operation above it only reports an
        /// outcome.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRealTimeAlarm", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<AlarmData> GetRealTimeAlarm();
        #region 陕西 西安市 爆管预警监控平台
        /// <summary>
        /// A parameterless GET whose whole effect happens inside the implementation. A plain HTTP
        /// request to the route is enough to trigger it, and the caller sees only the returned
        /// Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncSensor", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensor();

        /// <summary>
        /// Shares its shape with SyncSensor: no input and a Status result. The two routes are told
        /// apart only by their literal path text.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncSensorRealTime", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncSensorRealTime();

        /// <summary>
        /// mapServerName is a path segment, so it cannot be empty without changing the route.
        /// Paging and date values arrive as strings, and the implementation parses them. For
        /// example, pageIndex=2&amp;pageSize=20 reaches the method as the strings "2" and "20".
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/StatisticsSquibData?dateFrom={dateFrom}&dateTo={dateTo}&frequency={frequency}&type={type}&pageIndex={pageIndex}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        Results<SquibInfo> StatisticsSquibData(string mapServerName, string dateFrom, string dateTo, string frequency, string type, string pageIndex, string pageSize);

        /// <summary>
        /// eventid comes from the query string. The list parameter is absent from the template, so
        /// it is deserialized from the POST body. With the default bare body style, only one such
        /// body parameter is allowed per operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddValveOrderInfo?eventid={eventid}", ResponseFormat = WebMessageFormat.Json)]
        Status AddValveOrderInfo(string eventid, List<ValveModel> items);

        /// <summary>
        /// eventId and eventTable come from the query. The ValveSwitchModel list is the single bare
        /// body parameter, so clients must send the list itself as the body, not wrapped in an
        /// object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddValveInfo?eventId={eventId}&eventTable={eventTable}", ResponseFormat = WebMessageFormat.Json)]
        Status AddValveInfo(string eventId, string eventTable, List<ValveSwitchModel> items);

        /// <summary>
        /// Returns ValveSwitchModel records, the same type that AddValveInfo accepts in its body.
        /// This route is keyed by eventCode and caseNo, not by the eventId/eventTable pair used
        /// when writing.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetValveInfo?eventCode={eventCode}&caseNo={caseNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<ValveSwitchModel> GetValveInfo(string eventCode, string caseNo);

        /// <summary>
        /// Returns the ValveModel records that AddValveOrderInfo stores. Here the event is looked
        /// up through eventCode, while the writer receives it as eventid.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetValveOrderInfo?eventCode={eventCode}", ResponseFormat = WebMessageFormat.Json)]
        Results<ValveModel> GetValveOrderInfo(string eventCode);

        #endregion

        #region S100 主机抓取 爆管监控
        /// <summary>
        /// （主机专用）获取爆管监控报表数据
        /// </summary> 
        /// <param name="state">爆管单状态(0新上报;1施工中;2挂起;3已完成)</param>
        /// <param name="startTime">开始时间(yyyy-MM-ddThh:mm:ss)</param>
        /// <param name="endTime">结束时间(yyyy-MM-ddThh:mm:ss)</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRepairOrderStatisticOfGalreMex?startTime={startTime}&endTime={endTime}&state={state}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetRepairOrderStatisticOfGalreMex(string startTime, string endTime, string state);

        /// <summary>
        /// This sits under the ZJProject path prefix, unlike the statistic route just above it, and
        /// adds a source filter. All four filters are strings taken from the query without
        /// conversion.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ZJProject/GetRepairTypeOfGalreMex?startTime={startTime}&endTime={endTime}&state={state}&source={source}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetRepairTypeOfGalreMex(string startTime, string endTime, string state, string source);

        /// <summary>
        /// The raw string result is serialized as a JSON string, so clients receive it quoted and
        /// escaped, not as a JSON object or array. tableName and fieldName are passed from the
        /// query as given.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ZJProject/GetRepairSourceOfGalreMex?tableName={tableName}&fieldName={fieldName}", ResponseFormat = WebMessageFormat.Json)]
        string GetRepairSourceOfGalreMex(string tableName, string fieldName);

        #endregion

        #region 河南 审批接口 省台备用

        /// <summary>
        /// The route text ends with a suffix that the method name lacks. Clients must call the
        /// route, not the method name. A raw Message return is written out as the implementation
        /// builds it, so ResponseFormat does not reshape its body.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetTokenByThreeTokenForEldeTor?token={token}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTokenByThreeToken(string token);
        #endregion

        /// <summary>
        /// A parameterless GET that returns a plain string. Under the Json response format, that
        /// string reaches the client as a quoted JSON string literal.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserAddData", ResponseFormat = WebMessageFormat.Json)]
        string SyncUserAddData();

        /// <summary>
        /// No ResponseFormat is set, so the Status result uses the default format, unlike the
        /// Json-formatted routes above. This and the operations that follow carry the interceptor
        /// attribute with InterceptionType.All, which the earlier routes lack.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AgainSubmitFlowInfoOfEldeTor")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status AgainSubmitFlowInfoOfEldeTor();

        /// <summary>
        /// Another parameterless GET that triggers work and returns only a Status. It also carries
        /// the interceptor attribute and the default response format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncPatrolTaskInfoOfEldeTor")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status SyncPatrolTaskInfoOfEldeTor();

        /// <summary>
        /// The TableValue list is the single bare POST body. Because no ResponseFormat is set, the
        /// reply format follows the default, while the request body format follows the request's
        /// content type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostBackCaseInfo")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status PostBackCaseInfo(List<TableValue> data);

        /// <summary>
        /// Same shape as AgainSubmitFlowInfoOfEldeTor: a GET with no input, the interceptor
        /// attribute, and a Status result in the default format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AgainSubmitFlowInfoToGuoDe")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status AgainSubmitFlowInfoToGuoDe();

        /// <summary>
        /// Unlike the other token routes, this one uses WebInvoke with the interceptor attribute.
        /// The token travels in the query string and the result is a raw Message.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTokenByThreeTokenForXinShao?token={token}")]
        [CityOperationInterceptor(InterceptionType.All)]
        System.ServiceModel.Channels.Message GetTokenByThreeTokenForXinShao(string token);

        /// <summary>
        /// Both values come from the query. The returned Message bypasses typed serialization, so
        /// the Json setting has no effect on what the implementation writes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "HGY/GetDocumentByNumber?number={number}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDocumentByNumber(string number, string type);

        /// <summary>
        /// loginName is the only input and comes from the query. The response is a raw Message, so
        /// its content type and body are set by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "HGY/GenerateTokenByLoginName?loginName={loginName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GenerateTokenByLoginName(string loginName);

        /// <summary>
        /// road, sdh and bdh are all query-string strings. A missing one binds as null, so the
        /// route still matches. The raw Message return lets the implementation send non-JSON
        /// content.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCCTVImages?road={road}&sdh={sdh}&bdh={bdh}")]
        [CityOperationInterceptor(InterceptionType.All)]
        System.ServiceModel.Channels.Message GetCCTVImages(string road, string sdh, string bdh);

        /// <summary>
        /// Takes the same three location keys as GetCCTVImages plus type. The result is again a raw
        /// Message, so the media or payload format is decided by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCCTVVideo?road={road}&sdh={sdh}&bdh={bdh}&type={type}")]
        [CityOperationInterceptor(InterceptionType.All)]
        System.ServiceModel.Channels.Message GetCCTVVideo(string road, string sdh, string bdh, string type);

        /// <summary>
        /// A third token route, placed under the WDProject prefix. Its path ends in
        /// GetTokenByThreeToken like others, but the prefix keeps it distinct from the root-level
        /// route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "WDProject/GetTokenByThreeToken?token={token}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTokenByThreeTokenForWuDa(string token);

        /// <summary>
        /// A parameterless GET returning a string, which the Json format turns into a quoted JSON
        /// string literal.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "WDProject/SyncUserAddGroupData", ResponseFormat = WebMessageFormat.Json)]
        string SyncUserAddGroupDataForWuDa();

        /// <summary>
        /// Mirrors the WDProject token route under the HFProject prefix. Only the path prefix and
        /// the bound method differ.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "HFProject/GetTokenByThreeToken?token={token}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTokenByThreeTokenForPelraVo(string token);

        /// <summary>
        /// Both url and authorization arrive as query-string values, so clients must URL-encode
        /// them. An unencoded &amp; or = in url would split it into separate query parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CDKGProject/CallMoJingAPIOfGetOfKG?url={url}&authorization={authorization}")]
        [CityOperationInterceptor(InterceptionType.All)]
        System.ServiceModel.Channels.Message CallMoJingAPIOfGetOfKG(string url, string authorization);

        /// <summary>
        /// The POST body is handed over as an unparsed Stream. Any parsing of its content, and any
        /// choice of encoding, happens in the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CDKGProject/POSTCallMoJingAPIOfGetOfKG")]
        [CityOperationInterceptor(InterceptionType.All)]
        System.ServiceModel.Channels.Message POSTCallMoJingAPIOfGetOfKG(Stream requestStream);

        /// <summary>
        /// Also reads the raw POST body as a Stream and returns a raw Message. Neither direction
        /// goes through WCF serialization.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CDKGProject/GetVideoPlayUrlOfKG")]
        [CityOperationInterceptor(InterceptionType.All)]
        System.ServiceModel.Channels.Message GetVideoPlayUrlOfKG(Stream requestStream);

        /// <summary>
        /// All nineteen filters, including paging, are strings bound by name from the query. The
        /// parameter order in the signature has no effect on binding. Each filter the client omits
        /// arrives as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGDexportBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<CaseItemGD> GetGDexportBox(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId);

        /// <summary>
        /// Its template and parameter list are identical to GetGDexportBox. Only the path and the
        /// CaseItemBG result type differ, so both must be changed together if the filter set
        /// changes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetBGexportBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<CaseItemBG> GetBGexportBox(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId);

        #region 临汾
        /// <summary>
        /// Reads the whole list of entries with no paging or filter input. The add, delete and
        /// update routes below return the same Results type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetBurstShowList")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<BurstShowBG> GetBurstShowList();

        /// <summary>
        /// Creates an entry through a GET request. burstmax and burstmin are strings, so any
        /// numeric check or comparison between them is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AddBurstShowItem?burstmax={burstmax}&burstmin={burstmin}&color={color}&remark={remark}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<BurstShowBG> AddBurstShowItem(string burstmax, string burstmin, string color, string remark);

        /// <summary>
        /// Deletes by ID through a GET and returns the same Results type as the list call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteBurstShowItem?ID={ID}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<BurstShowBG> DeleteBurstShowItem(string ID);

        /// <summary>
        /// The signature lists color before burstmax, while the template has the reverse order.
        /// Binding is by name, so each value still reaches the parameter with the matching name,
        /// and the mismatch is harmless.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateBurstShowItem?ID={ID}&burstmax={burstmax}&burstmin={burstmin}&color={color}&remark={remark}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<BurstShowBG> UpdateBurstShowItem(string ID, string color, string burstmax, string burstmin, string remark);

        /// <summary>
        /// 获取催办事件
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="area"></param>
        /// <param name="sysType"></param>
        /// <param name="timeType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNotifyMessage?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventItem> GetNotifyMessage(string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter,
            string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// A POST whose every parameter is named in the template. No body parameter exists, so any
        /// request body is not bound to a parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveCloseMan?EventCode={EventCode}&EventMainTable={EventMainTable}&userName={userName}", ResponseFormat = WebMessageFormat.Json)]
        Status SaveCloseMan(string EventCode, string EventMainTable, string userName);

        #endregion

        #region 宿迁

        #region 稳定

        /// <summary>
        /// Sixteen string filters are bound from the query, among them sameStation. The path prefix
        /// EventManage is literal and must match exactly for the route to resolve.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventItemXY> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sameStation, string sysType);

        #region 稳定_报告打印

        /// <summary>
        /// 根据报告ID获取事件号
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "XYProjcet/GetEventCodeForBGEvent?report={report}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string GetEventCodeForBGEvent(string report);
        #endregion
        #region 稳定_导交班表
        /// <summary>
        /// The blank line before the method does not detach these attributes. They still apply to
        /// GetFMexportBox, whose filter set matches the GD and BG export routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "XYProjcet/GetFMexportBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.All)]

        Results<CaseItemFM> GetFMexportBox(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId);

        #endregion

        #region 稳定_主页报表
        /// <summary>
        /// 根据流程名称和环节名称来确定交办类型
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">流程环节</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "XYProjcet/GetHandOverType?flowName={flowName}&nodeName={nodeName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string GetHandOverType(string flowName, string nodeName);

        /// <summary>
        /// This path is spelled XYProject, while the routes above use XYProjcet. Both spellings are
        /// literal route text, and clients must send each one exactly as written.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "XYProject/EventManage/GetEventAndCaseStatistic?userID={userID}&sysType={sysType}&reporter={reporter}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventCaseStatModel> GetEventAndCaseStatisticForXy(string userID, string sysType, string reporter);

        /// <summary>
        /// 数据统计数量_稳定_20160105
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "XYProject/EventManage/GetEventStatesOverviewNum?userID={userID}&eventName={eventName}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&station={station}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventItemState> GetEventStatesOverviewNumForXy(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station);


        #region 稳定_获取委办局类型

        /// <summary>
        /// This route shares its path with GetEventStatesOverviewNumForXy but uses POST. WCF
        /// dispatches on the verb together with the template, so both coexist. Here the filters
        /// come from a raw Stream body instead of the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "XYProject/EventManage/GetEventStatesOverviewNum")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventItemState> GetEventStatesOverviewNumPostForXy(Stream stream);

        #endregion

        #region 稳定_获取token（关联从三方获取的token和citylawer内部生成的token对应）

        /// <summary>
        /// The UserModalXY object is the bare POST body. The reply is a raw Message built by the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "XYProject/GetTokenByThreeToken")]
        [CityOperationInterceptor(InterceptionType.All)]
        System.ServiceModel.Channels.Message GetTokenByThreeTokenForXY(UserModalXY user);
        #endregion

        #endregion

        #endregion

        /// <summary>
        /// The whole string list is the POST body. With the bare style, the client sends a JSON or
        /// XML array directly, not an object holding the array.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DownProjectDoingData")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> DownProjectDoingData(List<string> data);

        #region 北京
        /// <summary>
        /// lat and lng are doubles, so WCF converts them from the query before the method runs. A
        /// value like lat=abc makes the request fail without reaching the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "BJ/CreateCutReportWater?lat={lat}&lng={lng}&level={level}&mapServerName={mapServerName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message CreateCutReportWater(double lat, double lng, string level, string mapServerName);
        #endregion

        #region 巡检

        /// <summary>
        /// A parameterless GET under the ZLB prefix. Its raw Message result carries whatever the
        /// implementation writes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ZLB/SendPatrolTaskInfo", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SendPatrolTaskInfo();
        #endregion

        #region 车辆巡检

        /// <summary>
        /// The return type is fully qualified from another namespace, so it is serialized with that
        /// type's own contract. The route name ends in ForZJ while the method name does not.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAllPatrolCarInfoForZJ", ResponseFormat = WebMessageFormat.Json)]
        Peldavia.MapGISCitySvr.NewPatrol.CarInfoResult GetAllPatrolCarInfo();

        /// <summary>
        /// startTime and endTime are plain strings. Parsing them, and rejecting a badly formed
        /// range, is up to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSingleCarTraceForZJ?carCode={carCode}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Peldavia.MapGISCitySvr.NewPatrol.CarHistoryResult GetSingleCarTrace(string carCode, string startTime, string endTime);


        #endregion

        /// <summary>
        /// 调取第三方项目 用户数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ThirdParty/SyncUserData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncUserData();

        /// <summary>
        /// filePath is taken from the query string as given and must be URL-encoded by the client.
        /// The result is serialized as a JSON string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UploadCLData?filePath={filePath}", ResponseFormat = WebMessageFormat.Json)]
        string UploadCLData(string filePath);
        #endregion

        #region 视频列表
        /// <summary>
        /// pageIndex and pageSize are ints, so non-numeric values fail conversion before dispatch.
        /// An omitted value arrives as 0, the default for int.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetVideoList?info={info}&pageIndex={pageIndex}&pageSize={pageSize}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetVideoList(string info, int pageIndex, int pageSize);
        #endregion

        #region 租界分公司
        /// <summary>
        /// A GET with no input that returns a plain string, serialized as a JSON string under the
        /// Json format.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ZJProject/CreateCZTask", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string CreateCZTask();

        /// <summary>
        /// 反馈
        /// </summary>
        /// <param name="flowNodeMeta">报告表单数据</param>
        /// <param name="taskNo">巡检任务号</param> 
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MaintenanceZJ/{userID}/DeviceFeedback?taskNo={taskNo}", ResponseFormat = WebMessageFormat.Json)]
        Status DeviceFeedback(FlowNodeMeta flowNodeMeta, string userID, string taskNo);


        /// <summary>
        /// 获取当前用户具有的反馈表单及数据
        /// </summary>
        /// <param name="taskNo">巡检任务号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaintenanceZJ/GetFeedbackSchemaByDeviceId?taskNo={taskNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowNodeMeta> GetFeedbackSchemaByDeviceId(string taskNo);

        /// <summary>
        /// Uses the same nineteen-filter paging shape as the export-box routes. The path prefix
        /// here is CaseManageZJ.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageZJ/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<CaseItem> GetCaseOverviewBoxWithPaging(
           string pageSize, string pageIndex, string sortFields, string direction,
           string sysType, string eventType, string businessType, string operType, string station
            , string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo
            , string flowName, string flowNodeName, string caseState, string userId);


        /// <summary>
        /// Takes the same filters as GetCaseOverviewBoxWithPaging, but its path prefix is written
        /// CaseManageZj. Keep the two filter lists in step when either one changes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageZj/ExportCaseOverViewData?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportCaseOverViewData(
            string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station
            , string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo
            , string flowName, string flowNodeName, string caseState, string userId);



        /// <summary>
        /// 获取维修单列表
        /// </summary>
        /// <param name="fault">故障类别</param>
        /// <param name="sys">专业类别</param>
        /// <param name="all">全部数据</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="param">查询参数，【口径】、【维修部位】、【保证维修时间】</param>
        /// <param name="info">查询信息</param>
        /// <param name="startTimeBF">爆发开始时间</param>
        /// <param name="endTimeBF">爆发结束时间</param>
        /// <param name="status">处理状态设置为000是进行故障结果查询</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页数据条数</param>
        /// <param name="fj">文件类型</param>
        /// <param name="userName">当前用户名</param>
        /// <param name="sortFields">排序数据名</param>
        /// <param name="direction">排序规则</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MaintenanceZJ/GetAccountList?fault={fault}&sys={sys}&all={all}&startTime={startTime}&endTime={endTime}&startTimeBF={startTimeBF}&endTimeBF={endTimeBF}&status={status}&info={info}&pageIndex={pageIndex}&pageSize={pageSize}&fj={fj}&userName={userName}&sortFields={sortFields}&direction={direction}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetAccountListZJ(string fault, string sys,
            bool all, string startTime, string endTime, string startTimeBF, string endTimeBF, string status, string info, CityServer.Maintenance.Model.maintenanceInfo.AccountParams param, string pageIndex, string pageSize, string fj, string userName, string sortFields, string direction);
        #endregion

        #region 租界获取相同事件
        /// <summary>
        /// address and phone come from the query string and must be URL-encoded by the client. The
        /// result is serialized as a JSON string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ZJProject/GetSameEventByInfo?address={address}&phone={phone}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string GetSameEventByInfo(string address, string phone);
        #endregion
        #region 临沂
        /// <summary>
        /// 获取井盖内设备详情
        /// </summary>
        /// <param name="meterBoxBizNo">井盖编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetMeterBoxInnerDevice?meterBoxBizNo={meterBoxBizNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<MeterBoxInnerDevice> GetMeterBoxInnerDevice(string meterBoxBizNo);
        /// <summary>
        /// 更新井内设备数量
        /// </summary>
        /// <param name="meterBoxBizNo">井盖编号</param>
        /// <param name="meterCount">表数量</param>
        /// <param name="valveCount">阀门数量</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateMeterBoxInnerDeviceCount?meterBoxBizNo={meterBoxBizNo}&meterCount={meterCount}&valveCount={valveCount}", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateMeterBoxInnerDeviceCount(string meterBoxBizNo, string meterCount, string valveCount);
        /// <summary>
        /// 删除水表设备
        /// </summary>
        /// <param name="bizNo">井编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteWaterMeterDevice?bizNo={bizNo}", ResponseFormat = WebMessageFormat.Json)]
        Status DeleteWaterMeterDevice(string bizNo);
        /// <summary>
        /// 删除阀门设备
        /// </summary>
        /// <param name="bizNo">井编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteValveDevice?bizNo={bizNo}", ResponseFormat = WebMessageFormat.Json)]
        Status DeleteValveDevice(string bizNo);
        #endregion
        #region GIS坐标核查
        /// <summary>
        /// GIS坐标核查
        /// </summary>
        /// <params name="param">参数(x坐标，y坐标，核查状态(0-无法核查 1-核查异常 2-核查正常)，当前操作流程环节，当前派工流程环节)</params>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GisUpdateReport", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.All)]
        Status GisUpdateReport(EventInfoPostParam param);
        /// <summary>
        ///  查询待核查数据
        /// </summary>
        /// <params name="x">坐标</params>
        /// <params name="y">坐标</params>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryGisUpdateData?x={x}&y={y}", ResponseFormat = WebMessageFormat.Json)]
        Results<GisData> QueryGisUpdateData(string x, string y);
        /// <summary>
        /// 完成核查任务
        /// </summary>
        /// <params name="id">任务id</params>
        /// <params name="userId">人员id</params>
        /// <params name="flowNodeMeta">流程节点元</params>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditGisUpdateData?id={id}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.All)]
        Status EditGisUpdateData(string id, string userId, FlowNodeMeta flowNodeMeta);
        #endregion

        #region 临沂 管材更换
        /// <summary>
        /// serverIp and serverPort bind to the parameters ip and port, because binding uses the
        /// template variable names. userId and mapServerName are path segments and must be present
        /// for the route to match.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "WelroNia/{userId}/{mapServerName}/GatherData2GISOfWelroNia?pojNo={pojNo}&serverIp={ip}&serverPort={port}&targetServerName={targetServerName}", ResponseFormat = WebMessageFormat.Json)]
        Status GatherData2GISOfWelroNia(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port);

        /// <summary>
        /// Performs an update through a GET. ID and userID come from the query as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GisPropertyUpdateOfWelroNia?ID={ID}&userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        Status GisPropertyUpdateOfWelroNia(string ID, string userID);

        /// <summary>
        /// type and code come from the query. The raw Message result is written as the
        /// implementation builds it.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoxDetial?type={type}&code={code}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoxDetial(string type, string code);

        /// <summary>
        /// The signature lists gisProjectInfo before gisProjectIds, the reverse of the template.
        /// Name binding still routes each value correctly. isDXB is a bool, so only values that
        /// convert to a boolean are accepted.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "WelroNiaProject/GetProjectListYX?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&gisProjectIds={gisProjectIds}&gisProjectInfo={gisProjectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&isDXB={isDXB}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectInfoYX> GetProjectListYX(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, bool isDXB, string type);

        /// <summary>
        /// Takes the same type-plus-key lookup as GetBoxDetial, with the key sent as ID under the
        /// YXProject prefix.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "YXProject/GetBoxNewDetail?type={type}&ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoxNewDetail(string type, string ID);

        /// <summary>
        /// The TableValue array is the bare POST body, and ID and type come from the query. No
        /// ResponseFormat is set, so the ResultWithoutData reply uses the default format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "YXProject/EditGISAttrsYX?ID={ID}&type={type}")]
        [CityOperationInterceptor(InterceptionType.All)]
        ResultWithoutData EditGISAttrsYX(string ID, string type, TableValue[] attrs);

        /// <summary>
        /// The only input is code from the query. The result is a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "YXProject/GetBoxCaseNo?code={code}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetBoxCaseNo(string code);

        /// <summary>
        /// Returns StatusEx, not the Status used by the neighbouring update routes. caseNo and
        /// userID come from the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GisPropertyCloseOfWelroNia?caseNo={caseNo}&userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        StatusEx GisPropertyCloseOfWelroNia(string caseNo, string userID);

        /// <summary>
        /// Reads by ID. GisPropertyUpdateOfWelroNia takes the same ID parameter.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGisPropertyUpdateDataOfWelroNia?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Results<GisProperty> GetGisPropertyUpdateDataOfWelroNia(string ID);

        /// <summary>
        /// caseNO and xy come from the query, and the TableValue array is the bare body. Unlike
        /// EditGISAttrsYX, this route sets the Json response format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditGISAttrsOfWelroNia?caseNO={caseNO}&xy={xy}", ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData EditGISAttrsOfWelroNia(string caseNO, string xy, TableValue[] attrs);

        /// <summary>
        /// Performs a state change through a GET, with userId in the path and pojNo and oPinion in
        /// the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "YXGisPorject/{userId}/YXProjectRemove?pojNo={pojNo}&oPinion={oPinion}", ResponseFormat = WebMessageFormat.Json)]
        Status YXProjectRemove(string userId, string pojNo, string oPinion);

        /// <summary>
        /// Shares the YXGisPorject/{userId} path shape with YXProjectRemove. Only the final segment
        /// and the second query value differ.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "YXGisPorject/{userId}/CommitProject?pojNo={pojNo}&auditDept={auditDept}", ResponseFormat = WebMessageFormat.Json)]
        Status CommitProject(string userId, string pojNo, string auditDept);
        #endregion


        #region 青岛
        /// <summary>
        /// 从第三方系统拉取用户组数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/SyncGroups", ResponseFormat = WebMessageFormat.Json)]
        Status SyncGroups();

        /// <summary>
        /// 根据登录信息返回token
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/SingleLogin?code={code}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SingleLogin(string code);

        /// <summary>
        /// 获取人员工作汇总
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/PersonnelWorkReport?station={station}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&UserID={UserID}&sortFields={sortFields}&direction={direction}&department={department}&role={role}&patrolType={patrolType}", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<CityServer.GeneralPorject.Model.青岛.PersonnelWorkSumInfoQD> PersonnelWorkReport(string station, string dateFrom, string dateTo, string sysType, string UserID, string sortFields, string direction, string department, string role, string patrolType);
        /// <summary>
        /// 导出人员工作汇总
        /// </summary>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="UserID"></param>
        /// <param name="showType"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="department"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/ExportPersonnelWorkReportForQD?station={station}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&UserID={UserID}&showType={showType}&sortFields={sortFields}&direction={direction}&department={department}&role={role}&mileageType={mileageType}", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<string> ExportPersonnelWorkReportForQD(string station, string dateFrom, string dateTo, string sysType, string UserID, string showType, string sortFields, string direction, string department, string role, string mileageType);
        /// <summary>
        /// 导出任务统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/ExportTaskStatisticalReport?dept={dept}&taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&patrolType={patrolType}", ResponseFormat = WebMessageFormat.Json)]
        ResultsEx<string> ExportTaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string patrolType);


        /// <summary>
        /// 根据几何路段获取区域名称和权属单位编码
        /// </summary>
        /// <param name="position"></param>
        /// <param name="BusinessType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/GetAreaNameAndGroupNo?position={position}&BusinessType={BusinessType}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAreaNameAndGroupNoOfQD(string position, string BusinessType);

        /// <summary>
        /// 根据登录名获取科室负责人或一级负责人
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/GetDepartMentMan?name={name}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDepartMentMan(string name);

        /// <summary>
        /// userID is a path segment, so the route does not match without it. The two file paths and
        /// other options arrive as query strings, and only a Status is returned.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QDProject/ProjectImport/{userID}/ImportPointAndLine?pointPath={pointPath}&linePath={linePath}&client={client}&netWork={netWork}&shUserId={shUserId}", ResponseFormat = WebMessageFormat.Json)]
        Status ImportPointAndLine(string userID, string pointPath, string linePath, string client, string netWork, string shUserId);

        /// <summary>
        /// 分页排序检索 工程列表 项目管理
        ///</summary>
        /// <param name="userId"></param>  当前用户ID
        /// <param name="gisProjectStatus"></param>
        /// <param name="station"></param> 站点ID
        /// <param name="gisGatherMan">登陆名</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="gisProjectInfo"></param> 
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>   
        /// <param name="gisProjectIds">项目编号</param>   
        /// <param name="type">工程类型 0 道路 1 排水（排水的时候Add门盖）</param>            
        /// <returns></returns> 
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/GisPorject/GetProjectList?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&gisProjectIds={gisProjectIds}&gisProjectInfo={gisProjectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageIndex={pageIndex}&pageSize={pageSize}&isDXB={isDXB}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<CityServer.GeneralPorject.Model.青岛.ProjectInfoQd> GetProjectList(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds,
         string dateFrom, string dateTo, string pageIndex, string pageSize, bool isDXB, string type);

        /// <summary>
        /// 任务统计
        /// </summary>
        /// <param name="dept"></param>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="sysType"></param>
        /// <param name="UserID"></param>
        /// <param name="patrolType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/TaskStatisticalReport?dept={dept}&taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&UserID={UserID}&patrolType={patrolType}", ResponseFormat = WebMessageFormat.Json)]
        string QDTaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string UserID, string patrolType);

        /// <summary>
        /// ArcGIS坐标转换成 北京54 
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/GetCoorTransToBL?X={X}&Y={Y}", ResponseFormat = WebMessageFormat.Json)]
        string GetCoorTransToBLOfQD(string X, string Y);
        /// <summary>
        /// 发送图片
        /// </summary>
        /// <param name="number"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QDProject/SentImgUrl?number={number}&path={path}", ResponseFormat = WebMessageFormat.Json)]
        string SentImgUrlQD(string number, string path);

        /// <summary>
        /// 从三方获取案卷状态并更新
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "QDProject/CaseStatusUpdate", ResponseFormat = WebMessageFormat.Json)]
        CityServer.GeneralPorject.Model.青岛.ProjectInfoQd.QD_CaseStatusModal CaseStatusUpdate(CityServer.GeneralPorject.Model.青岛.ProjectInfoQd.QD_CaseInfoModal data);

        /// <summary>
        /// 根据事件号获取案件号
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QDProject/GetCaseNumberByEventNo", ResponseFormat = WebMessageFormat.Json)]
        string GetCaseNumberByEventNo();

        /// <summary>
        /// Five comma-free string filters are bound from the query under the QDManage prefix.
        /// Splitting any multi-value lists such as eventTypes or stations is left to the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QDManage/GetEventCount?eventTypes={eventTypes}&stations={stations}&startTime={startTime}&endTime={endTime}&stationField={stationField}", ResponseFormat = WebMessageFormat.Json)]
        Results<CityServer.GeneralPorject.Model.青岛.StatisticDataQD> GetEventCount(string eventTypes, string stations, string startTime, string endTime, string stationField);
        #endregion
    }
}
