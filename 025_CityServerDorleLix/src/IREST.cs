/*
 * Declares a WCF web contract that maps HTTP routes onto operations for events, cases, inspection
 * and maintenance tasks, staffing and exports. WCF binds each route's query-string and path
 * variables to the method parameter of the same name, so the order of variables in a template
 * never has to match the parameter order. Most parameters are strings; the few int parameters are
 * converted by WCF, and a value that does not parse is rejected before any implementation runs.
 * POST operations take their single argument from the request body. Operations marked WebGet with
 * no template are reached at the method's own name, with each parameter as a query key. Replies
 * are wrapped in Status, Results or ResultsEx.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using TelnoDex;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.DorleLix
{
    /// <summary>
    /// The Namespace value names the contract in generated metadata and messages. It appears in
    /// none of the REST routes, so changing it leaves every URL the same but alters the contract
    /// identity that metadata-based clients see. Only methods carrying OperationContract are
    /// exposed. WCF checks every UriTemplate against its method's parameters when the host opens.
    /// If a variable has no parameter of that name, or two operations share an equivalent template
    /// and HTTP method, the service fails to start.
    /// </summary>
    [ServiceContract(Namespace = "http://www.city-service.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// Takes no input and sets ResponseFormat to Json, so a string result goes out as a quoted
        /// JSON string literal. It is one of the few operations here without the
        /// CityOperationInterceptor attribute. Whatever that attribute adds to the other operations
        /// does not apply to this one.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

       
        /// <summary>
        /// Both values come only from the query string, and WCF URL-decodes them before binding.
        /// For example, CaseManage/InvalidTouchPass?EventCode=E1&amp;invalidReason=a%20b delivers
        /// "E1" and "a b". A query key left out of the request reaches the method as null, not as
        /// an empty string. Like test, this operation has no interceptor attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/InvalidTouchPass?EventCode={EventCode}&invalidReason={invalidReason}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status InvalidTouchPass(string EventCode, string invalidReason);

        /// <summary>
        /// The template variable EventCode matches the parameter name, which WCF needs in order to
        /// bind the value. Renaming either one without the other makes the host refuse to open. The
        /// reply is a Status in JSON, and the operation carries no interceptor attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/EventRecovery?EventCode={EventCode}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status EventRecovery(string EventCode);

        /// <summary>
        /// All 18 filters, including page size, page index and date bounds, arrive as raw strings.
        /// Any parsing or defaulting is left to the implementation. No ResponseFormat is set, so
        /// the reply uses the endpoint's default format, which is XML unless the endpoint's web
        /// behaviour chooses otherwise. Binding is by name, so a client may send the keys in any
        /// order. For example, ...?pageIndex=2&amp;pageSize=20 binds pageSize to "20" and pageIndex
        /// to "2". Keys the client leaves out bind as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventManage/GetPTEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&userName={userName}&ptEventState={ptEventState}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<EventItemNew> GetPTEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo,string sameStation,string sysType,string userName,string ptEventState);

        /// <summary>
        /// Here station is the first parameter in both the template and the signature, whereas the
        /// PT overview takes it in the middle. HTTP clients are unaffected because they send named
        /// keys. Code that calls an implementation of this interface directly must pass arguments
        /// in this order. This variant also takes projectState, and its result items are ConstItem,
        /// not EventItemNew.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "EventManage/GetSGEventOverviewWithPaging?station={station}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&projectState={projectState}&userName={userName}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<ConstItem> GetSGEventOverviewWithPaging(string station, string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation,string sysType,string projectState,string userName);

        /// <summary>
        /// Takes a single station key and answers in JSON. Like the other CaseManage operations
        /// before the overview queries, it has no interceptor attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetStationUserName?station={station}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetStationUserName(string station);

        /// <summary>
        /// The route segment is GetEventFeedbackTableList while the method is named
        /// GetSGEventFeedbackTableList. Clients call the route, so renaming the method does not
        /// change the URL as long as this explicit template stays. Changing the template does
        /// change the URL. The date bounds arrive as strings, and no ResponseFormat is set, so the
        /// endpoint's default format applies.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventFeedbackTableList?bizName={bizName}&eventCode={eventCode}&projectNo={projectNo}&type={type}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<string> GetSGEventFeedbackTableList(string bizName, string eventCode, string projectNo, string type,string dateFrom,string dateTo);

        /// <summary>
        /// Looks up by eventCode alone and returns items of the type exportJsonData, whose name is
        /// used here as it stands. The reply is in the endpoint's default format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetSGInfo?eventCode={eventCode}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<exportJsonData> GetSGInfo(string eventCode);

        /// <summary>
        /// Both the table name and the event code come straight from the query string as strings.
        /// The reply items are of type enentTableInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventInfo?tableName={tableName}&eventCode={eventCode}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<enentTableInfo> GetEventInfo(string tableName, string eventCode);


        /// <summary>
        /// userID is taken from a path segment, not the query string. WCF only allows string
        /// parameters for path variables, so its type cannot become int without moving it into the
        /// query. A request must supply that segment to match this template at all. The remaining
        /// fifteen filters, including isReaded and isFav, are optional query keys that bind as null
        /// when absent.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseBox/{userID}/GetGHEventDoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<CaseItemNew> GetGHEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName,string eventInfo,
            string dateFrom, string dateTo, string isReaded, string isFav
            );

        /// <summary>
        /// Unlike the CaseBox operations, the user is passed as the query key userId, not as a path
        /// segment. The method takes both caseState and state as separate filters, and the result
        /// items are CaseItemTyqAndFm. With 18 string parameters, a new filter needs a new template
        /// variable and a parameter of the same name. Without both, the host fails to start.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/GetPTCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&state={state}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<CaseItemTyqAndFm> GetPTCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
                string sysType, string eventType, string businessType, string operType, string station,
                string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string state, string userId);

        /// <summary>
        /// This template has the same shape and parameter list as GetGHEventDoingBox and
        /// GetTyqZgEventDoingBox; only the last literal segment and the result item type differ.
        /// WCF's dispatcher tells the three apart by that segment alone. Giving two of them the
        /// same segment would make the templates equivalent, and the service would not open.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseBox/{userID}/GetTyqKtEventDoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<CaseItemTyqKt> GetTyqKtEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo,
            string dateFrom, string dateTo, string isReaded, string isFav
            );

        /// <summary>
        /// Matches GetTyqKtEventDoingBox key for key. Only the GetTyqZgEventDoingBox segment and
        /// the CaseItemTyqZg result type differ, so a new filter added to one of these box queries
        /// must be added to each template and signature separately.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
          UriTemplate = "CaseBox/{userID}/GetTyqZgEventDoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<CaseItemTyqZg> GetTyqZgEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo,
            string dateFrom, string dateTo, string isReaded, string isFav
            );

        /// <summary>
        /// 获取触控操作票任务列表
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="projectName"></param>
        /// <param name="fuzzyMatch"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetTouchPassTaskList?userName={userName}&projectName={projectName}&fuzzyMatch={fuzzyMatch}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<TouchPassEventItem> GetTouchPassTaskList(string userName,string projectName,string fuzzyMatch);

        /// <summary>
        /// Takes the same three query keys as GetTouchPassTaskList and returns the same
        /// TouchPassEventItem type. The reply is JSON. fuzzyMatch is passed as a string, so any
        /// reading of it as a flag happens in the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetTouchPassValveTaskList?userName={userName}&projectName={projectName}&fuzzyMatch={fuzzyMatch}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<TouchPassEventItem> GetTouchPassValveTaskList(string userName, string projectName, string fuzzyMatch);

        /// <summary>
        /// The third of the touch-pass task list queries. Its keys, result type and JSON format are
        /// identical to the two before it, and only the route segment selects which one the
        /// dispatcher runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetTouchPassTYQTaskList?userName={userName}&projectName={projectName}&fuzzyMatch={fuzzyMatch}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<TouchPassEventItem> GetTouchPassTYQTaskList(string userName, string projectName, string fuzzyMatch);
        /// <summary>
        /// 获取流程信息
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventCode"></param>
        /// <param name="flowName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetTouchPassEventFlowInfo?eventName={eventName}&eventCode={eventCode}&flowName={flowName}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<TouchPassEventFlowInfo> GetTouchPassEventFlowInfo(string eventName,string eventCode,string flowName,int userId);
        /// <summary>
        /// 同步巡视记录状态
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="checkType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/SyncTouchPassCheckState?eventCode={eventCode}&checkType={checkType}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status SyncTouchPassCheckState(string eventCode, int checkType);

        /// <summary>
        /// 更新停电隔离任务操作完成的状态到Feedback_Work表中去
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <param name="type">反馈类型 1-停电 2-隔离</param>
        /// <param name="state">反馈状态 3-已执行</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/UpdateTouchPassFeedbackState?eventCode={eventCode}&type={type}&state={state}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<bool> UpdateTouchPassFeedbackState(string eventCode, string type, string state);

        /// <summary>
        /// 获取排查项类型
        /// </summary>
        /// <param name="gisCode">设备gis编码</param>
        /// <param name="userId">当前用户ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeviceManage/GetTYQDeviceCorrectiveItems?gisCode={gisCode}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<Model.CorrectiveItem> GetTYQDeviceCorrectiveItems(string gisCode,int userId);
  
        /// <summary>
        /// 获取编号
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetCaseNO?EventCode={EventCode}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<string> GetCaseNO(string EventCode);
        
        /// <summary>
        /// 获取监防系统巡视任务
        /// </summary>
        /// <param name="pageIndex">页号（从0开始）</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sortFields">排序字段(多个则以,隔开)</param>
        /// <param name="direction">排序方向（0为升序，1为降序，多个则以,隔开）</param>
        /// <param name="myUser">当前用户</param>
        /// <param name="type">类型(all.mypart.other)</param>
        /// <param name="name">巡视任务名</param>
        /// <param name="regName">巡视路线名</param>
        /// <param name="filter">实例ID</param>
        /// <param name="cycleName">巡视周期名（0-每天,1-每周,2-每月）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">变电站</param>
        /// <param name="description">描述</param>
        /// <param name="creator">创建者</param>
        /// <param name="patroler">巡视员</param>
        /// <param name="checkState">审核状态 0：未审核 1：通过 2：驳回 3：自动审核</param>
        /// <param name="sqlWhere">前端传话的筛选条件</param>
        /// <param name="Team"></param>
        /// <param name="PatrolType"></param>
        /// <param name="Patrolstate"></param>
        /// <param name="sysType">系统来源</param>
        /// <param name="isSend">是否下传</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/FetchTasklist?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&myUser={myUser}&type={type}&name={name}&regName={regName}&filter={filter}&cycleName={cycleName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&description={description}&creator={creator}&patroler={patroler}&checkState={checkState}&sqlWhere={sqlWhere}&Team={Team}&PatrolType={PatrolType}&Patrolstate={Patrolstate}&sysType={sysType}&isSend={isSend}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        ResultsEx<TaskInfoNew> FetchTasklist(int pageIndex, int pageSize, string sortFields, string direction,
            string myUser, string type, string name, string regName, string filter, string cycleName,
            string dateFrom, string dateTo, string station, string description, string creator, string patroler, string checkState, string sqlWhere, string Team, string PatrolType, string Patrolstate, string sysType, string isSend);

        /// <summary>
        ///  巡视任务审核
        /// </summary>
        /// <param name="models"></param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TaskExamination")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status TaskExamination(List<string> models);

        /// <summary>
        /// 修改任务自动审核后状态为审核通过(消息队列调用)
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateTaskState")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status UpdateTaskState();

        /// <summary>
        /// 获取变电运维检修任务列表
        /// </summary>
        /// <param name="userID">用户</param>
        /// <param name="planType">媒体类型</param>
        /// <param name="cureMan">任务负责人</param>
        /// <param name="taskInfo">任务名称</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="sortFields">排序字段1</param>
        /// <param name="direction">排序方式0升序，1降序</param>
        /// <param name="bizName">接收人</param>
        /// <param name="dateFrom">开始时间（开始时间）</param>
        /// <param name="dateTo">结束时间（开始时间）</param>
        /// <param name="endDateFrom">开始时间（结束时间）</param>
        /// <param name="endDateTo">结束时间（结束时间）</param>
        /// <param name="checkState">0 未审核 1 审核通过 2 审核不通过</param>
        /// <param name="station">所属变电站</param>
        /// <param name="area">变电站所属地市</param>
        /// <param name="gisCode">GIS编码</param>
        /// <param name="deviceID">工单中保护设备编码集合（用;隔开）</param>
        /// <param name="feedBackState">上传状态bit:第1位代表-巡视 第2位代表-操票,值：0代表未上传 1代表已上传</param>
        /// <param name="notStartTime">是否超过开始时间未执行  1 代表是,0代表否</param>
        /// <param name="id">任务编码</param>
        /// <param name="typeValve">0 巡视 1 操作票</param>
        /// <param name="taskCheckState">发送方式0现场审核1线上审核</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasks?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&id={id}&typeValve={typeValve}&taskCheckState={taskCheckState}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve, string taskCheckState);

        /// <summary>
        /// 运行维护智能巡检盒审核方法
        /// </summary>
        /// <param name="data">审核参数1</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TaskYHExamination")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status TaskYHExamination(TaskCheckInfo data);

        /// <summary>
        /// 修改任务自动审核后状态为审核通过(消息队列调用)
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateYHTaskState")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status UpdateYHTaskState();

        /// <summary>
        /// 创建应急事件
        /// </summary>
        /// <param name="FlowName">流程名称</param>
        /// <param name="ActiveName">活动名称</param>
        /// <param name="CaseNo">case编号16位</param>
        /// <param name="userName">用户名</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/AddEmergencyCase?FlowName={FlowName}&ActiveName={ActiveName}&CaseNo={CaseNo}&userName={userName}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status AddEmergencyCase(string FlowName, string ActiveName, string CaseNo, string userName);

        /// <summary>
        /// 获取案件运检检修任务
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
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(
          Method = "GET",
          UriTemplate =
              "CaseManage/GetCaseOverviewBoxYAWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}"
          )]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Read)]
        Results<CaseItem> GetCaseOverviewBoxYAWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId);

        /// <summary>
        /// 获取计划新编
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetCaseNewPlan?CaseNo={CaseNo}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<string> GetCaseNewPlan(string CaseNo);

        /// <summary>
        /// 新业务任务
        /// </summary>
        /// <param name="time">生成时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetBizTask?time={time}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<Model.BizTaskModel> GetBizTask(string time);

        /// <summary>
        /// 根据FlowID，用邮件发送中标消息
        /// </summary>
        /// <param name="flowIDs"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status SendMailByDoingTable(string flowIDs);

        /// <summary>
        /// 把PatrolPoint转到关键性点
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Read)]
        string PatrolPoint2KeyPoint();

        /// <summary>
        /// 把排查类型的老事件 转到新事件EVENT_NewType
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Read)]
        string OldEvent2NewEvent();

        /// <summary>
        /// 删除错误的excel表中错误任务主表事件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Read)]
        string DelErrEvent();

        /// <summary>
        /// 获取人员列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPersonnelInfo")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<TouchpassEventPel> GetPersonnelInfo();

        /// <summary>
        /// 获取GIS视图的案件总览(分页查询)
        /// </summary>
        /// <param name="pageSize">一页多少条数据</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">案件车间</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件名称</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="reporDateFrom">上报的开始</param>
        /// <param name="reporDateTo">上报的结束</param>
        /// <param name="flowName">当前流程的名称</param>
        /// <param name="flowNodeName">当前流程节点的名称</param>
        /// <param name="caseState">案件状态</param>
        /// <param name="userId">登陆者的ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverGISviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<CaseGISItem> GetCaseOverGISviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
                string sysType, string eventType, string businessType, string operType, string station,
                string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName,
                 string flowNodeName, string caseState, string userId);

        /// <summary>
        /// 批量同意接口
        /// </summary>
        /// <param name="data">配置计划的数组</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PlanMaintainBatchAgree")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<string> PlanMaintainBatchAgree(List<PlanMaintainModel> data);

        /// <summary>
        /// 获取事件箱列表（分页）
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向(0正序1反序)</param>
        /// <param name="userID">意见指向人ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">模糊查询内容</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报者</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="area">地区</param>
        /// <param name="sysType">系统对应表后缀</param>
        /// <param name="timeType">时间类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<EventItemGH> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string userID, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string area,string sysType,string timeType);

        /// <summary>
        /// 导出事件箱列表
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向(0正序1反序)</param>
        /// <param name="userID">意见指向人ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">模糊查询内容</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报者</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="area">地区</param>
        /// <param name="sysType">系统对应表后缀</param>
        /// <param name="timeType">时间类型</param>
        /// <param name="exportPageIndex">开始页</param>
        /// <param name="exportPageSize">导出的条数</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportEventBoxInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}&exportPageIndex={exportPageIndex}&exportPageSize={exportPageSize}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<string> ExportEventBoxInfo(string pageSize, string pageIndex, string sortFields, string direction,
            string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, string exportPageIndex, string exportPageSize);

        /// <summary>
        /// 修改事件是否删除字段
        /// </summary>
        /// <param name="eventMainTable">事件主表</param>
        /// <param name="eventCode">事件编码</param>
        /// <param name="isDelete">是否删除 0为未删除 1为已删除</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/UpdateEventWhetherDelete?eventMainTable={eventMainTable}&eventCode={eventCode}&isDelete={isDelete}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status UpdateEventWhetherDelete(string eventMainTable, string eventCode, string isDelete);

        /// <summary>
        /// 修改台账台区信息
        /// </summary>
        /// <param name="name">修改的名称</param>
        /// <param name="tableName">拆分表的名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/UpdateTable?name={name}&tableName={tableName}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Status UpdateTable(string name, string tableName);

        /// <summary>
        /// 导出变电运维检修任务列表
        /// </summary>
        /// <param name="userID">用户</param>
        /// <param name="planType">媒体类型</param>
        /// <param name="cureMan">任务负责人</param>
        /// <param name="taskInfo">任务名称</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="sortFields">排序字段1</param>
        /// <param name="direction">排序方式0升序，1降序</param>
        /// <param name="bizName">接收人</param>
        /// <param name="dateFrom">开始时间（开始时间）</param>
        /// <param name="dateTo">结束时间（开始时间）</param>
        /// <param name="endDateFrom">开始时间（结束时间）</param>
        /// <param name="endDateTo">结束时间（结束时间）</param>
        /// <param name="checkState">0 未审核 1 审核通过 2 审核不通过</param>
        /// <param name="station">所属变电站</param>
        /// <param name="area">变电站所属地市</param>
        /// <param name="gisCode">GIS编码</param>
        /// <param name="pageType">页面类型</param>
        /// <param name="taskField">多选导出字段</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasksExport?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&pageType={pageType}&taskField={taskField}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan, string taskInfo,
            string pageSize, string pageIndex, string sortFields, string direction, string bizName,
            string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string pageType, string taskField);

        /// <summary>
        /// 设备数据导出
        /// </summary>
        /// <param name="isAll">是否是全量（0-增量（以前没同步过）；1-全量）</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncEquipDataForDYQ?isAll={isAll}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        string SyncEquipDataForDYQ(string isAll);

        /// <summary>
        /// 员工到岗情况按员工和变电站统计
        /// </summary>
        /// <param name="sttime">开始时间</param>
        /// <param name="endtime">结束时间</param>
        /// <param name="departID">部门id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StaticArriveByPerGH?sttime={sttime}&endtime={endtime}&departID={departID}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<StaticArriveModel> StaticArriveByPerGH(string sttime, string endtime, string departID);

        /// <summary>
        /// 到岗情况统计报警输出
        /// </summary>
        /// <param name="sttime">开始时间</param>
        /// <param name="endtime">结束时间</param>
        /// <param name="userid">登录人id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "OneArrive?sttime={sttime}&endtime={endtime}&userid={userid}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<OneArriveModel> OneArrive(string sttime, string endtime, string userid);

        /// <summary>
        /// 变电站到岗统计导出
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportToXlsArriveGH?sttime={sttime}&endtime={endtime}&departID={departID}")]
        [CityOperationInterceptor(InterceptionType.Read)]
        Results<string> ExportToXlsArriveGH(string sttime, string endtime, string departID);
    }
}
