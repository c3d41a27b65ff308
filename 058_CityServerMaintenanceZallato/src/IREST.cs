/*
 * Declares the HTTP surface of a WCF web service. Each operation pairs an HTTP verb with a
 * UriTemplate, and WCF's web binding dispatches a matching request to the implementing class and
 * serializes the value it returns. Query-string variables bind to parameters by name, so a
 * variable left out of the request reaches the method as null. Every value except notStartTime
 * arrives as text, which the implementation must convert itself. Several searches and exports come
 * in pairs: a GET that spells out every filter in the query string, and a POST at the same path
 * that passes the raw request body as a Stream for the implementation to parse. Most results
 * travel inside the Results<T> or Status wrappers, and many search operations also carry the
 * CityOperationInterceptor attribute with InterceptionType.SearchAll.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CityWS = Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// Marks the interface as a WCF service contract. The Namespace value sets the XML namespace
    /// used for the contract's messages and metadata, so changing it changes what generated clients
    /// and metadata consumers see. Only members that also carry OperationContract become callable
    /// operations, and every member here does. Operation names must be unique within a contract.
    /// That is why each POST twin has its own method name, such as one with a Post suffix, even
    /// when it shares a path with its GET counterpart.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-vendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// GET with no inputs. The response format is JSON and the return type is a plain string,
        /// so WCF serializes the result as a JSON string literal. The client receives the text
        /// wrapped in quotes, with any embedded quotes escaped, rather than a raw JSON document. A
        /// caller that expects an object must parse the string a second time. The same applies to
        /// every other string-returning operation in the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// eventCode is a query variable, so a request without it still matches this template and
        /// the method receives null. The reply is a string serialized as a JSON string literal,
        /// like the other string-returning operations. Any structure inside it is the
        /// implementation's own encoding, not something WCF produces.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RePort2Hotline?eventCode={eventCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string RePort2Hotline(string eventCode);

        /// <summary>
        /// Returns a Results&lt;SuperviseInfo&gt; for one eventCode, read from the query string. As
        /// with the other query variables, an omitted eventCode binds as null instead of failing
        /// the match, so the implementation sees the missing value.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeilySuperviseInfo?eventCode={eventCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<SuperviseInfo> DeilySuperviseInfo(string eventCode);

        /// <summary>
        /// No parameters, and the template is a bare path. WCF template matching tolerates extra
        /// query-string entries, so a caller that appends parameters still reaches this operation,
        /// and those values are never bound to anything.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getLeakReportor", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string getLeakReportor();

        /// <summary>
        /// The result is a Results&lt;string&gt;, so each element is a plain string rather than a
        /// structured record. Method comes before UriTemplate here, unlike the neighbouring
        /// attributes, but both are named attribute arguments, so their order has no effect.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDepartList", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDepartList();

        /// <summary>
        /// 返回业务统计数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "gisStatistics?dateFrom={dateFrom}&dateTo={dateTo}&department={department}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<GISUpdateModel> gisStatistics(string dateFrom, string dateTo, string department);


        /// <summary>
        /// Takes the department through the depart query variable and returns
        /// Results&lt;EventTypeStatModel&gt;. DealSithEventStatistics below has the same single
        /// parameter, element type and response format, so a client can render both results with
        /// one code path. Only the path differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReportingEventsStatistics?depart={depart}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<EventTypeStatModel> ReportingEventsStatistics(string depart);

        /// <summary>
        /// Mirrors ReportingEventsStatistics: same parameter name, return type and attributes, at
        /// its own path. Keep each parameter name in step with its template variable. If a template
        /// variable matches no method parameter, WCF rejects the contract when the service starts,
        /// not when the first request arrives.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DealSithEventStatistics?depart={depart}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<EventTypeStatModel> DealSithEventStatistics(string depart);

        #region 2016-3-18 漏损台账
        /// <summary>
        /// 根据时间段、搜索条件返回查询结果
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="searchInfo"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="reportMan"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetLeakAccountInfo?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&station={station}&dateTo={dateTo}&searchInfo={searchInfo}&sortFields={sortFields}&direction={direction}&reportMan={reportMan}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<LeakAccountModel> GetLeakAccountInfo(string pageSize, string pageIndex, string station, string dateFrom, string dateTo, string searchInfo, string sortFields, string direction,string reportMan);

        /// <summary>
        /// 维抢单关联阀门信息
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddValveOrderInfo?eventid={eventid}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddValveOrderInfo(string eventid, List<ValveModel> items);

        /// <summary>
        /// 获取与维抢单关联的阀门信息
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetValveOrderInfo?eventCode={eventCode}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<ValveModel> GetValveOrderInfo(string eventCode);

        /// <summary>供中心城市附属物关联漏损事件</summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AttachValveWithEvent?eventTable={eventTable}&eventId={eventId}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddValveWithEvent(string eventTable, string eventId, List<ValveModel> items);
        #endregion

        #region  2016 04 29 关注设备
        /// <summary>
        /// 隐式创建关注设备数据表
        /// </summary>
        [OperationContract]
        [WebGet]
        void EstablishTable();
        /// <summary>
        /// 新添加关注设备
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "AddFollowEquipment?item={item}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddFollowEquipment(string item);

        /// <summary>
        /// POST twin of the AddFollowEquipment GET, which takes its item as a query variable. Both
        /// templates resolve to the same path, and WCF tells them apart only by HTTP method, so the
        /// two must keep different verbs. Because the parameter is a Stream, WCF performs no
        /// deserialization: the implementation gets the unparsed request body and decides its
        /// format. This lets callers send an item too long or too awkward to escape in a URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddFollowEquipment", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddFollowEquipmentPost(Stream requestStream);
        /// <summary>
        /// 关注设备查询
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryFollowEquipment?ID={ID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<FollowEquipmentModel> QueryFollowEquipment(string ID);
        /// <summary>
        /// 设备删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteFollowEquipment?ID={ID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteFollowEquipment(string ID);

        /// <summary>
        /// 根据被叫人的辖区，查询维修员
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMaintenanceMan?station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetMaintenanceMan(string station);
        #endregion

        #region 地下管线请求
        /// <summary>
        /// 获取案卷查看列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="condition"></param>
        /// <param name="maintenMananger"></param>
        /// <param name="caseStatus"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&condition={condition}&maintenMananger={maintenMananger}&caseStatus={caseStatus}&department={department}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string condition, string maintenMananger, string caseStatus, string department);

        /// <summary>
        ///获取案卷查看列表-POST特殊字符
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPagingPost(Stream stream);

        /// <summary>
        /// 获取站点列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetStationDepartment?userID={userID}&sysType={sysType}&isAll={isAll}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventType> GetStationDepartment(string userID, string sysType, string isAll);

        /// <summary>
        /// 获取站点辖区
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetStationByDepartment?station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string GetStationByDepartment(string station);

        /// <summary>
        /// 上传热线电话信息
        /// </summary>
        /// <param name="hotline"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetHotlineInfo", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status GetHotlineInfo(Hotline hotline);

        /// <summary>
        /// IIS_掉线数据延时处理
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotlineInfoIIS?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status GetHotlineInfoIIS(string startTime, string endTime);


        /// <summary>
        /// 热线电话信息转移
        /// </summary>
        /// <param name="hotline"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateHotlineInfo", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status TransformInset(Hotline hotline);

        /// <summary>
        /// 上传延时回复信息
        /// </summary>
        /// <param name="replyInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDelayReplyInfo", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status GetDelayReplyInfo(HotDelay replyInfo);

        /// <summary>
        /// 同意或拒绝延时申请
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="isAgree"></param>
        /// <param name="oPinion"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AgreeApplyDelay?ID={ID}&isAgree={isAgree}&oPinion={oPinion}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> AgreeApplyDelay(string ID, string isAgree, string oPinion);

        /// <summary>
        /// 获取案卷查看列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="repairName"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="eventCode"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging_WJ?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&repairName={repairName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&eventCode={eventCode}&department={department}&readingTime={readingTime}&reportTimeFrom={reportTimeFrom}&reportTimeTo={reportTimeTo}", Method = "GET")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<CaseItemNew> GetCaseOverviewBoxWithPaging_WJ(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string repairName,
            string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string eventCode, string department, string readingTime, string reportTimeFrom, string reportTimeTo);

        /// <summary>
        /// POST form of GetCaseOverviewBoxWithPaging_WJ. The GET twin lists 23 filters in the query
        /// string, from pageSize to reportTimeTo. Here they all arrive together in the raw body, so
        /// the implementation must parse the Stream itself, and WCF binds or checks none of them.
        /// Both verbs share the path and carry the same SearchAll interceptor attribute. No
        /// ResponseFormat is set, so the WebInvoke default of XML applies unless the endpoint
        /// behavior selects another format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging_WJ")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<CaseItemNew> GetCaseOverviewBoxWithPaging_WJPost(Stream stream);

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="repairName"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="eventCode"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/ExportData_WJ?sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&repairName={repairName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&eventCode={eventCode}&department={department}&readingTime={readingTime}&reportTimeFrom={reportTimeFrom}&reportTimeTo={reportTimeTo}&bbName={bbName}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        Stream ExportData_WJ(string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string repairName,
            string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string eventCode, string department, string readingTime, string reportTimeFrom, string reportTimeTo, string bbName);

        /// <summary>
        /// POST twin of ExportData_WJ, whose GET form has 22 query variables ending with bbName.
        /// Both return a Stream, which WCF writes to the response as raw bytes without
        /// serialization. The implementation is therefore responsible for the file content and any
        /// content-type or download headers. The request body is also a raw Stream that only the
        /// implementation reads.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/ExportData_WJ")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        Stream ExportData_WJPost(Stream stream);

        /// <summary>
        ///获取施工单位列表
        /// </summary>
        /// <param name="citeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetRepairNameList?citeName={citeName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetRepairNameList(string citeName);

        /// <summary>
        /// 批量设置超时审核
        /// </summary>
        /// <param name="applyInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "setMultApplyOverTime", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> setMultApplyOverTime(List<TelnoDex.ApplyModel> applyInfo);

        /// <summary>
        /// 延时维修历史数据同步
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BatchMaintenanceDelayHistoryData?action={action}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<string> BatchMaintenanceDelayHistoryData(string action);

        /// <summary>
        /// 获取回复延时的申请信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="applyInfo"></param>
        /// <param name="applyStates"></param>
        /// <param name="whereSql"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetApplyOverTimeInfo?userId={userId}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&applyInfo={applyInfo}&applyStates={applyStates}&whereSql={whereSql}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.ApplyModel> GetApplyOverTimeInfo(string userId, string pageSize, string pageIndex, string sortFields, string direction,
            string dateFrom, string dateTo, string applyInfo, string applyStates, string whereSql);

        /// <summary>
        /// 获取设备保养及检修计划管理
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="deviceID"></param>
        /// <param name="feedBackState"></param>
        /// <param name="notStartTime">超时任务筛选</param>
        /// <param name="belongToarea">辖区</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasks?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&belongToarea={belongToarea}&isUnusual={isUnusual}&id={id}&typeValve={typeValve}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex,
            string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string belongToarea,
            string isUnusual, string id, string typeValve);

        /// <summary>
        /// 获取设备保养及检修计划管理POST
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="deviceID"></param>
        /// <param name="feedBackState"></param>
        /// <param name="notStartTime"></param>
        /// <param name="belongToarea"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/ScheduleTasks?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&belongToarea={belongToarea}&isUnusual={isUnusual}&id={id}&typeValve={typeValve}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasksPOST(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex,
            string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string belongToarea,
            string isUnusual, string id, string typeValve);

        /// <summary>
        /// 获取未接单、已接单、已完成、已归档任务状态数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="notStartTime"></param>
        /// <param name="belongToarea"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetTaskBoxStateNum?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&notStartTime={notStartTime}&typeValve={typeValve}&belongToarea={belongToarea}&isUnusual={isUnusual}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetTaskBoxStateNum(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction,
            string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, int notStartTime, string typeValve, string belongToarea, string isUnusual);

        /// <summary>
        /// 导出设备保养及检修计划管理
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="belongToarea"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasksExport?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&belongToarea={belongToarea}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex,
            string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string belongToarea);

        /// <summary>
        /// 导出设备保养及检修计划管理POST导出
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/ScheduleTasksExport")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<string> EquipmentMaintenanceScheduleTasksExportPost(string userID, Stream data);
        #endregion

        #region 巡检模块请求
        /// <summary>
        /// 获取toten----get
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getToken?token={token}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetToken(string token);
        /// <summary>
        /// 获取toten----post
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "getToken", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetTokenPost(Stream requestStream); 

        /// <summary>
        /// 注销----get
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "loginOut?token={token}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message LoginOut(string token);

        /// <summary>
        /// 注销----post
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "loginOut", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message LoginOutPost(Stream requestStream);

        /// <summary>
        /// 获取管网数据表
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getPipeData?layerName={layerName}&year={year}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PipeData> GetPipeData(string layerName, string year);

        /// <summary>
        ///  保存受理事件
        /// </summary>
        /// <param name="year"></param>
        /// <param name="pipiManageData"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "savePipeData?year={year}&pipiManageData={pipiManageData}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SavePipeData(string year, string pipiManageData);

        /// <summary>--post
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "savePipeData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SavePipeDataPost(Stream requestStream);

        /// <summary>
        /// 更新管龄
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateTubeAge", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateTubeAge();

        /// <summary>
        /// Receives a GisInfoModel that WCF deserializes from the POST body. BodyStyle is not set,
        /// so the default Bare style applies: the body is the object itself, not wrapped in an
        /// element or property named after the parameter. Unlike the Stream-based POST operations,
        /// WCF does the parsing here, so a body that cannot be read as GisInfoModel fails before
        /// the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisInfoBatchUpdate", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status GisInfoBatchUpdate(GisInfoModel GisInfo);
        /// <summary>
        ///  导出数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/WJ_ExportEventOverviewInfo?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<string> WJ_ExportEventOverviewInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState,
            string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation);
        /// <summary>
        /// 设备保养及检修计划派发计划
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="checkState"></param>
        /// <param name="taskCodes"></param>
        /// <param name="bizName"></param>
        /// <param name="area"></param>
        /// <param name="content"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="taskInfo"></param>
        /// <param name="cureMan"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/ScheduleTasksDispatch?checkState={checkState}&taskCodes={taskCodes}&bizName={bizName}&area={area}&content={content}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&taskInfo={taskInfo}&cureMan={cureMan}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<string> ScheduleTasksDispatch(string userID, string checkState, string taskCodes, string bizName, string area, string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo,
            string taskInfo, string cureMan, string station);

        /// <summary>
        /// 06导出
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WJ_BatchExport")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<AllCodeList> WJ_BatchExport();

        /// <summary>
        /// 派发案卷查询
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
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<CityServer.Maintenance.Zallato.DAL.EventItemInfo> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// 根据管线ID获取阀门养护信息
        /// </summary>
        /// <param name="gisCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFmCuring?gisCode={gisCode}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.Maintenance.Zallato.DAL.FmCuring> GetFmCuring(string gisCode);
        /// <summary>
        /// 任务参与人变更
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "JLOper/ChangeRoundPatrolArea", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string ChangeRoundPatrolArea();

        /// <summary>
        /// 巡查工单派单分配
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "JLOper/DisPatchTask", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string DisPatchTask();

        /// <summary>
        /// 删除变压器
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteTransformate?ID={ID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        //删除变压器
        CityServer.Lawer.Status DeleteTransformate(string ID);

        /// <summary>
        /// 获取变压器信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="name"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="changeDetail"></param>
        /// <param name="protypes"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTransformate?pageSize={pageSize}&pageIndex={pageIndex}&name={name}&startDate={startDate}&endDate={endDate}&sortFields={sortFields}&direction={direction}&changeDetail={changeDetail}&protypes={protypes}", ResponseFormat = WebMessageFormat.Json)]
        //变压器信息
        CityServer.Lawer.Results<TransList> GetTransformate(string pageSize, string pageIndex, string sortFields, string direction, string name, string startDate, string endDate, string changeDetail, string protypes);

        /// <summary>
        /// 插入变压器记录
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TransformInset", ResponseFormat = WebMessageFormat.Json)]
        //插入变压器记录
        CityServer.Lawer.Status TransformateInset(TransList items);


        /// <summary>
        /// 阀门开关监控
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ValveStateChangeRecord?OID={OID}&valveID={valveID}&geometry={geometry}&position={position}&caliber={caliber}&oldState={oldState}&newState={newState}&updateMan={updateMan}&valveType={valveType}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status ValveStateChangeRecord(string OID, string valveID, string geometry, string position, string caliber, string oldState, string newState, string updateMan,string valveType);

        /// <summary>
        /// 阀门开关变更
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetValveStateChangeRecord?time={time}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<ValveStateChangeModel> GetValveStateChangeRecord(string time);

        /// <summary>
        /// 阀门开关变更关闭
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CloseValveStateChangeWarn?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status CloseValveStateChangeWarn(string ID);

        /// <summary>
        /// 按时间查询阀门开关记录
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetValveStateChangeAllRecord?dateFrom={dateFrom}&dateTo={dateTo}&man={man}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<ValveStateChangeAllModel> GetValveStateChangeAllRecord(string dateFrom, string dateTo, string man);

        /// <summary>
        /// 阀门更换
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AddChangeHistoryOfValve?OID={OID}&No={No}&position={position}&type={type}&action={action}&firm={firm}&time={time}&man={man}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddChangeHistoryOfValve(string OID, string No, string position, string type, string action, string firm, string time, string man);

        /// <summary>
        /// 一件事阀门生命周期
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLifeCycleOfValve?No={No}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.Maintenance.Model.maintenanceInfo.LifeCycleModel> GetLifeCycleOfValve(string No);

        /// <summary>
        /// 阀门巡查情况
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolHistroyOfValve?No={No}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<PatrolHistroy> GetPatrolHistroyOfValve(string No);

        /// <summary>
        /// 阀门养护情况
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCuringHistroyOfValve?No={No}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CuringHistroy> GetCuringHistroyOfValve(string No);

        /// <summary>
        /// 阀门开关执行情况
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetSwitchHistroyOfValve?No={No}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<ValveStateChangeAllModel> GetSwitchHistroyOfValve(string No);

        /// <summary>
        /// 阀门更换情况
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetChangeHistroyOfValve?No={No}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<ChangeHistroy> GetChangeHistroyOfValve(string No);

        /// <summary>
        /// 导出报表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportTable?No={No}&tableName={tableName}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportTable(string No, string tableName);
        /// <summary>
        /// 同步初始数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncInitialData?type={type}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SyncInitialData(string type, string time);

        /// <summary>
        /// 更新所有热线信息的 受理用时 字段
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateUndertakingTime", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateUndertakingTime();

        /// <summary>
        /// 根据时间，查询热线表的数据，发送给客户端
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotlineInfoForSS", ResponseFormat = WebMessageFormat.Json)]
        string GetHotlineInfoForSS();

        /// <summary>
        /// 根据时间，查询救援队用户表的数据，发送给客户端
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SynscUserInfoForSS", ResponseFormat = WebMessageFormat.Json)]
        string SynscUserInfoForSS();

        /// <summary>
        /// 发送 关闭失败 的漏损案卷给客户端
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotlineInfoForFailCase", ResponseFormat = WebMessageFormat.Json)]
        string GetHotlineInfoForFailCase();

        /// <summary>
        /// 发送 关闭成功 的漏损案卷给客户端
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotlineInfoForForRxCase", ResponseFormat = WebMessageFormat.Json)]
        string GetHotlineInfoForForRxCase();

        /// <summary>
        /// 接受客户端 是否有效和原因
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateYQInfoFroSSCase", ResponseFormat = WebMessageFormat.Json)]
        string UpdateYQInfoFroSSCase();

        /// <summary>
        /// 弹框传值：获取巡检反馈表接口
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="caseNo"></param>
        /// <param name="projectNo"></param>
        /// <param name="type"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetJLFeedbackTableList?bizName={bizName}&caseNo={caseNo}&projectNo={projectNo}&type={type}&eventCode={eventCode}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<string> GetJLFeedbackTableList(string bizName, string caseNo, string projectNo, string type, string eventCode);

        /// <summary>
        /// 导出任务信息
        /// </summary>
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
        [WebInvoke(Method = "GET", UriTemplate = "ExportTaskInfo?sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}", ResponseFormat = WebMessageFormat.Json)]
        //导出任务信息
        CityServer.Lawer.Results<string> ExportTaskInfo(string sortFields, string direction, string userID, string businessType, string eventState, string eventName,
            string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        ///  导出任务关联案卷信息
        /// </summary>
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
        [WebInvoke(Method = "GET", UriTemplate = "ExportAssociation?sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}", ResponseFormat = WebMessageFormat.Json)]
        //导出任务关联案卷
        CityServer.Lawer.Results<string> ExportAssociation(string sortFields, string direction, string userID, string businessType, string eventState, string eventName,
            string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// 一张图：管道统计分析
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetOneMapLineAnalysis?dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<LineAnalysis> GetOneMapLineAnalysis(string dateFrom, string dateTo, string userID);

        /// <summary>
        /// 一张图：管道统计分析
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTransformAnalysis")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<Transform> GetTransformAnalysis();


        /// <summary>
        /// 获取案卷查看列表S
        /// </summary>
        /// <param name="pageSize">记录数大小</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="sortFields">排序字段列表，以逗号隔开</param>
        /// <param name="direction">排序方向 asc | desc</param>
        /// <param name="userID">登录人员 ID</param>
        /// <param name="businessType">业务类型名称</param>
        /// <param name="eventState">事件状态名称</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件描述模糊查询</param>
        /// <param name="station">站点名称</param>
        /// <param name="reportDepart">上报单位</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">输入查询时间段从</param>
        /// <param name="dateTo">输入查询时间段到</param>
        /// <param name="area">属地</param>
        /// <param name="sysType">判断系统类型 1、供水；2、雨水；3、污水</param>
        /// <param name="timeType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPagingOfWJ?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<CityServer.Maintenance.Zallato.DAL.EventItemInfo> GetEventBoxWithPagingOfWJ(string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// Both leading path segments are template variables, so this template matches any two
        /// segments followed by the literal queryName. For example, a path ending in
        /// roads/3/queryName binds mapServerName to "roads" and layerId to "3". WCF requires
        /// path-segment variables to be strings, so layerId stays textual even when it holds a
        /// number. Another GET template with variables in the same positions and the same literal
        /// tail would be equivalent to this one, which WCF rejects.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "{mapServerName}/{layerId}/queryName", ResponseFormat = WebMessageFormat.Json)]
        string QueryName(string mapServerName, string layerId);

        /// <summary>
        /// The only operation in the contract whose wrapper is ProductResults&lt;SummaryData&gt;
        /// rather than Results&lt;T&gt; or Status. Client code written for the other responses
        /// should not assume the same shape here. WebGet with a fixed path and no inputs, so any
        /// query string sent with the request is not bound.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getCollectData", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ProductResults<CityServer.IntegratedServer.SummaryData> GetCollectData();
        #endregion

        #region 案卷请求
        /// <summary>
        /// 根据查询条件和分页，返回指定页数的数据和当前页数
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);

        /// <summary>
        /// POST twin of GetEventOverviewWithPaging, whose GET form binds 16 query variables, from
        /// pageSize through sameStation and sysType. The POST version receives the request body
        /// unparsed, so long or special-character filters avoid URL encoding. Every filter must
        /// then be extracted from the Stream by the implementation. Both verbs share the path and
        /// the SearchAll interceptor attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/GetEventOverviewWithPaging")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewWithPagingPost(Stream requestStream);

        /// <summary>
        /// 获取受理事件晾晒的未接单、已接单、已完成、已归档任务状态数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="sameStation"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewStateNum?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&sameStation={sameStation}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation);

        /// <summary>
        /// POST form of GetEventOverviewStateNum, whose GET form takes 12 filters, including
        /// sameStation and sysType. Both return Results&lt;EventItemState&gt;, the same element
        /// type as GetTaskBoxStateNum and the other overview counters, so state counts come back in
        /// one shape whichever counter is called.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/GetEventOverviewStateNum")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewStateNumPost(Stream requestStream);

        /// <summary>
        /// 案卷及其关联的一件事流程信息统计
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="reporter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventAndCaseStatistic?userID={userID}&sysType={sysType}&reporter={reporter}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventCaseStatModel> GetEventAndCaseStatistic(string userID, string sysType, string reporter);

        /// <summary>
        /// 案卷statusOverview-概览统计
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewNum?userID={userID}&eventName={eventName}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&station={station}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station);

        /// <summary>
        /// POST twin of GetEventOverviewNum, whose GET form takes six filters: userID, eventName,
        /// dateFrom, dateTo, sysType and station. The body arrives unread as a Stream and the
        /// method parses it itself. Keep the field names it expects in step with the GET parameter
        /// names so that clients can switch between the two verbs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/GetEventOverviewNum")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewNumPost(Stream stream);

        /// <summary>
        /// 案卷状态统计
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventStatesOverviewNum?userID={userID}&eventName={eventName}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&station={station}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventStatesOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station);

        /// <summary>
        /// POST twin of GetEventStatesOverviewNum. Its GET form takes the same six filters and
        /// returns the same Results&lt;EventItemState&gt; type as GetEventOverviewNum, so the two
        /// pairs differ only by path. A client that calls the wrong path still receives counts of
        /// the expected type, with nothing in the response type to flag the mistake.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/GetEventStatesOverviewNum")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventStatesOverviewNumPost(Stream stream);

        /// <summary>
        /// 事件风暴No.1整合我的工作箱已上报和已办箱事件（分页）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseBox/{userID}/StardEventDoneBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&flowName={flowName}&flowNodeName={flowNodeName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityWS.CityOperationInterceptor(CityWS.InterceptionType.SearchAll)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetStardEventDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType,
            string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo);
        #endregion

        #region R3热线接口
        /// <summary>
        /// 市政热线系统接收滨运行系统的反馈结果
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "RxCaseStatusUpdate", ResponseFormat = WebMessageFormat.Json)]
        string RxCaseStatusUpdate(List<string> datas);

        /// <summary>
        /// 超过72小时无工作方案把案件归档为无效案件，写入    HANDLE_STATE  无人解决，写入   CLOSE_USER  BC_Administrator
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "RxCaseOverTimeUpdate", ResponseFormat = WebMessageFormat.Json)]
        string RxCaseOverTimeUpdate();

        /// <summary>
        /// 把转交处理超过了72小时的案件归档为无效案件，  HANDLE_STATE   转交处理超时，
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "RxCaseHandBackUpdate", ResponseFormat = WebMessageFormat.Json)]
        string RxCaseHandBackUpdate();
        #endregion
    }
}
