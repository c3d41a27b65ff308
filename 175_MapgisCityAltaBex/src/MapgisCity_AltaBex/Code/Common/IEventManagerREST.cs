/*
 * Declares the WCF REST contract for event management. Each HTTP route maps to an operation that
 * deletes or pages through work orders, hotline, patrol, delayed and dispatch cases, builds
 * statistics lists, exports Excel files and returns a string, updates case device status, or binds
 * cases to map features. GET operations take every input from the URI: WCF matches the {name}
 * variables in each UriTemplate to parameters by name, and converts the text to int where the
 * parameter is an int. POST operations have no variables in their templates, so their single
 * parameter is read from the request body. Paged queries take pageSize, pageIndex, sortFields and
 * direction together.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using RalveNia.DAL.ValdaLia;
using Microsoft.Office.Interop.Excel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
using RalveNia.DAL.IxroVex;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.RealEstate;



namespace MapgisCity_AltaBex.Code.Common
{
    /// <summary>
    /// Every operation in this contract carries OperationContract plus
    /// CityOperationInterceptorAttribute with InterceptionType.Inbound, so a new operation needs
    /// OperationContract to be exposed at all and the interceptor attribute to be handled like the
    /// others. Routes come in three shapes. Plain EventManage/ paths are the first.
    /// EventManage/{userId}/ paths put the user id in a path segment rather than the query string.
    /// A few routes sit at the root: QueryCaseBindInfo, BindRelationShipOper and GetCaseSource. The
    /// Namespace value sets the XML namespace of the contract's metadata and messages, so changing
    /// it changes what generated clients expect.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface IEventManagerREST
    {
        /// <summary>
        /// 根据caseid删除工单
        /// </summary>
        /// <param name="caseID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/DeleteCaseByCaseID?caseID={caseID}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        Rnt DeleteCaseByCaseID(string caseID);
        /// <summary>
        /// 根据编号查询客户
        /// </summary>
        /// <param name="customerNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/QueryCustomerByNo?customerNo={customerNo}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryCustomerResult QueryCustomerByNo(string customerNo);
        /// <summary>
        /// 根据热线用户编号查询热线记录（分页查询）
        /// </summary>
        /// <param name="customerNo">热线用户编号</param>
        /// <param name="pageSize">单页长度</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetHotlineEvents?customerNo={customerNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryHotlineEventResult GetHotlineEvents(string customerNo, int pageSize, int pageIndex, string sortFields, string direction);


        /// <summary>
        /// Unlike most operations here, this one sets no UriTemplate, so WCF's default applies. The
        /// path is the method name, GetPatrolEvents, directly under the service base address rather
        /// than under EventManage/, and every parameter becomes a query-string variable of the same
        /// name, for example
        /// GetPatrolEvents?customerNo=A1&amp;pageSize=20&amp;pageIndex=1&amp;sortFields=ID&amp;direction=asc.
        /// A non-numeric pageSize or pageIndex cannot be converted, and the call fails before
        /// reaching the implementation. The reply is a QueryPatrolEventResult, which pairs
        /// totalRcdNum and currentPageIndex with the page's PatrolEventList.
        /// ChangePatrolEventStateById below uses the same default routing.
        /// </summary>
        [OperationContract]
        [WebGet, CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryPatrolEventResult GetPatrolEvents(string customerNo, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据热线ID暂存/取消暂存热线记录
        /// </summary>
        /// <param name="hotId">热线ID</param>
        /// <param name="stateId">状态ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/{userId}/ChangeHotlineEventStateById?hotId={hotId}&stateId={stateId}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        Rnt ChangeHotlineEventStateById(string userid, string hotId, string stateId);

        /// <summary>
        /// 根据巡检ID暂存/取消暂存巡检记录
        /// </summary>
        /// <param name="eventID">巡检ID</param>
        /// <param name="stateID">状态ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet, CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        Rnt ChangePatrolEventStateById(string eventID, string stateID);

        /// <summary>
        /// 根据客户编号查询对应的延时办件列表（分页查询）
        /// </summary>
        /// <param name="customerNo">客户编号 -1代表查询全部延时办件</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/{userId}/GetDelayCaseList?customerNo={customerNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryDelayCaseResult GetDelayCaseList(string userId, string customerNo, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据工单id查询对应的延时办件子表
        /// </summary>
        /// <param name="caseId">工单id</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/{userId}/GetDelayCaseSubList?caseId={caseId}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        List<DelayCase> GetDelayCaseSubList(string userId, string caseId);

        /// <summary>
        /// 根据客户编号查询对应的待派单工单列表（分页查询）
        /// </summary>
        /// <param name="customerNo">客户编号 -1代表查询全部待派件</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/{userId}/GetDispatchCaseList?customerNo={customerNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryCaseResult GetDispatchCaseList(string userId, string customerNo, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据相关检索条件查询对应的工单列表（分页查询）
        /// </summary>
        /// <param name="fixStartTime">检索条件：抢修时间开始时间</param>
        /// <param name="fixEndTime">检索条件：抢修时间结束时间</param>
        /// <param name="fixMan">检索条件：抢修人姓名</param>
        /// <param name="CaseNo">检索条件：工单编号</param>
        /// <param name="hotReceiver">检索条件：热线接收人</param>
        /// <param name="sendDpt">检索条件：派发部门</param>
        /// <param name="startDate">检索条件：上报开始日期</param>
        /// <param name="endDate">检索条件：上报结束日期</param>
        /// <param name="customerphone">检索条件：客户电话</param>
        /// <param name="customeraddr">检索条件：客户地址</param>
        /// <param name="userId">用户ID</param>
        /// <param name="eventcategory">检索条件：事件类别</param>
        /// <param name="activityname">检索条件：节点名称</param>
        /// <param name="customerno">检索条件：客户编号</param>
        /// <param name="customername">检索条件：客户姓名</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/{userId}/GetSearchCaseList?externalCondition={externalCondition}&configValue={configValue}&fixStartTime={fixStartTime}&fixEndTime={fixEndTime}&fixMan={fixMan}&CaseNo={CaseNo}&hotReceiver={hotReceiver}&sendDpt={sendDpt}&startDate={startDate}&endDate={endDate}&customerphone={customerphone}&customeraddr={customeraddr}&eventcategory={eventcategory}&activityname={activityname}&customerno={customerno}&customername={customername}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryCaseResult GetSearchCaseList(string externalCondition, string configValue, string fixStartTime, string fixEndTime, string fixMan, string CaseNo, string hotReceiver, string sendDpt, string startDate, string endDate, string customerphone, string customeraddr, string userId, string eventcategory, string activityname, string customerno, string customername, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据客户编号查询对应的正在办理工单列表（分页查询）
        /// </summary>
        /// <param name="CustomerNo">客户编号</param>
        /// <param name="FlowNo">流程编号</param>
        /// <param name="transactionManId">办件人id</param>
        /// <param name="flowId">流程环节id</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetDoingCaseList?CustomerNo={CustomerNo}&FlowNo={FlowNo}&transactionManId={transactionManId}&flowId={flowId}&activeId={activeId}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryCaseResult GetDoingCaseList(string CustomerNo, string FlowNo, string transactionManId, string flowId, string activeId, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据用户的权限配置查询对应的已办件列表（分页查询）
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="CustomerNo">客户编号</param>
        /// <param name="FlowNo">流程编号</param>
        /// <param name="flowId">流程节点ID</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetFinishCaseList?userId={userId}&CustomerNo={CustomerNo}&FlowNo={FlowNo}&flowId={flowId}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeId={activeId}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryCaseResult GetFinishCaseList(string userId, string CustomerNo, string FlowNo, string flowId, int pageSize, int pageIndex, string sortFields, string direction, string activeId);

        /// <summary>
        /// 根据用户的权限配置查询对应的受理列表（分页查询）
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="CustomerNo">客户编号</param>
        /// <param name="FlowNo">流程编号</param>
        /// <param name="flowId">流程节点ID</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetSuperviseFinishCaseList?userId={userId}&CustomerNo={CustomerNo}&FlowNo={FlowNo}&flowId={flowId}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryCaseResult GetSuperviseFinishCaseList(string userId, string CustomerNo, string FlowNo, string flowId, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据gridview获取到的DataTable生成Excel，返回路径
        /// </summary>
        /// <param name="sqlStr"></param>
        /// <param name="templateName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportDataGrid?sqlStr={sqlStr}&templateName={templateName}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        String ExportDataGrid(string sqlStr, string templateName);

        /// <summary>
        /// 根据gridview获取到的DataTable生成Excel,支持多表导出，返回路径
        /// </summary>
        /// <param name="sqlStr"></param>
        /// <param name="templateName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportMultiSheet?sqlStr={sqlStr}&templateName={templateName}&exportIds={exportIds}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        String ExportMultiSheet(string sqlStr, string templateName, string exportIds);

        /// <summary>
        /// 统计报表导出功能：POST方式导出excle
        /// </summary>
        /// <param name="statisticParameter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/ExportStatistic"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        String ExportStatistic(StatisticParameter statisticParameter);

        /// <summary>
        /// 检索事件统计列表（分页查询）
        /// </summary>
        /// <param name="hasMaterial">是否填写物料</param>
        /// <param name="wxlx">消息类型</param>
        /// <param name="sspq">所属片区</param>
        /// <param name="date1">受理开始时间</param>
        /// <param name="date2">受理结束时间</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetSearchStatisticCaseList?hasMaterial={hasMaterial}&wxlx={wxlx}&sspq={sspq}&date1={date1}&date2={date2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryStatisticCaseResult GetSearchStatisticCaseList(string hasMaterial, string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 统计导出所有详单
        /// </summary>
        /// <param name="hasMaterial"></param>
        /// <param name="wxlx"></param>
        /// <param name="sspq"></param>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportStatisticCase?hasMaterial={hasMaterial}&wxlx={wxlx}&sspq={sspq}&date1={date1}&date2={date2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&templateName={templateName}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        String ExportStatisticCase(string hasMaterial, string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction,string templateName);


        /// <summary>
        /// 检索配套设施种类统计列表（分页查询）
        /// </summary>
        /// <param name="wxlx">消息类型</param>
        /// <param name="sspq">所属片区</param>
        /// <param name="date1">受理开始时间</param>
        /// <param name="date2">受理结束时间</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetInfoTypeStatisticCaseList?wxlx={wxlx}&sspq={sspq}&date1={date1}&date2={date2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryStatisticCaseResult GetInfoTypeStatisticCaseList(string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction);        
        
        
        
        /// <summary>
        /// 检索派发部门统计列表（分页查询）
        /// </summary>
        /// <param name="wxlx">消息类型</param>
        /// <param name="sspq">所属片区</param>
        /// <param name="date1">受理开始时间</param>
        /// <param name="date2">受理结束时间</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetSendDptStatisticCaseList?wxlx={wxlx}&sspq={sspq}&date1={date1}&date2={date2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryStatisticCaseResult GetSendDptStatisticCaseList(string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction);
        
        
        /// <summary>
        /// 检索抢修人工作量统计列表（分页查询）
        /// </summary>
        /// <param name="wxlx">消息类型</param>
        /// <param name="sspq">所属片区</param>
        /// <param name="date1">受理开始时间</param>
        /// <param name="date2">受理结束时间</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetFixManStatisticCaseList?wxlx={wxlx}&sspq={sspq}&date1={date1}&date2={date2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryStatisticCaseResult GetFixManStatisticCaseList(string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction);




        /// <summary>
        /// Takes the same POST body type as ExportStatistic. The whole request body is bound to the
        /// single StatisticParameter, whose fields are procName, MyParameter, templateName,
        /// exportJson and exportFileName. The template has no variables, so nothing is read from
        /// the URI, and the returned String is the only output the caller gets. BodyStyle,
        /// RequestFormat and ResponseFormat are left unset here, so the endpoint's defaults decide
        /// the wire format, and the body is bare rather than wrapped in an element named after the
        /// operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/ExportStatisticThroughJson"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        String ExportStatisticThroughJson(StatisticParameter statisticParameter);

        /// <summary>
        /// 检索历史事件统计列表（分页查询）
        /// </summary>
        /// <param name="wxlx">消息类型</param>
        /// <param name="sspq">所属片区</param>
        /// <param name="date1">受理开始时间</param>
        /// <param name="date2">受理结束时间</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetHistoryStatisticCaseList?wxlx={wxlx}&sspq={sspq}&date1={date1}&date2={date2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryStatisticCaseResult GetHistoryStatisticCaseList(string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 检索抢修时间达标率统计列表（分页查询）
        /// </summary>
        /// <param name="wxlx">消息类型</param>
        /// <param name="sspq">所属片区</param>
        /// <param name="date1">受理开始时间</param>
        /// <param name="date2">受理结束时间</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetFixManInTimePercentStatisticCaseList?wxlx={wxlx}&sspq={sspq}&date1={date1}&date2={date2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryStatisticCaseResult GetFixManInTimePercentStatisticCaseList(string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 检索派发时间达标率统计列表（分页查询）
        /// </summary>
        /// <param name="wxlx">消息类型</param>
        /// <param name="sspq">所属片区</param>
        /// <param name="date1">受理开始时间</param>
        /// <param name="date2">受理结束时间</param>
        /// <param name="pageSize">分页长度</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段集</param>
        /// <param name="direction">排序方向</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetSendDptInTimePercentStatisticCaseList?wxlx={wxlx}&sspq={sspq}&date1={date1}&date2={date2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryStatisticCaseResult GetSendDptInTimePercentStatisticCaseList(string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>
        /// 获取疑难任务，mobilevision项目需要的样子
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetDoingCase?userID={userID}&planID={planID}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        ResultData<MobileTask> GetDoingCase(int userID, int planID);

        /// <summary>
        /// SqlMiscOP => 使用一般的Sql语法操作任何数据库。杂项(数据操作，不包括，建库、建表等SQL语句)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/SqlMiscOp"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        MiscObj SqlMiscOp(MiscObj obj);


        /// <summary>
        /// 根据sql语句生成Excel
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/ExportFromSql"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        String ExportFromSql(MiscObj obj);

        #region 设备信息读取


        /// <summary>
        /// Both inputs arrive as raw query-string text, isLinked included, so any turning of it
        /// into a flag happens in the implementation rather than during WCF binding. A query value
        /// missing from the URI reaches the method as null, not as an empty string. The Int32 reply
        /// is sent as is, with no wrapper object carrying a success flag or message.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/UpdateCaseDeviceStatus?isLinked={isLinked}&caseNo={caseNo}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        Int32 UpdateCaseDeviceStatus(string isLinked, string caseNo);

        /// <summary>
        /// startDate, endDate and deviceType pass through as strings, with no type conversion at
        /// the contract level. Any checking of date format or of the order between the two dates
        /// therefore belongs to the implementing class. The result comes back as one String rather
        /// than a typed object, so callers receive its content as plain text.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetGisFixAttributes?startDate={startDate}&endDate={endDate}&deviceType={deviceType}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        String GetGisFixAttributes(String startDate, String endDate, String deviceType);

        #endregion



        /// <summary>
        /// Shares its request body type, StatisticParameter, with ExportStatistic and
        /// ExportStatisticThroughJson, so a property added to or renamed in that class changes the
        /// body accepted by all three routes at once. The POST body is bound whole to this one
        /// parameter, and only the returned String travels back.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/ExportDataTableThroughJson"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        String ExportDataTableThroughJson(StatisticParameter statisticParameter);


        #region 菜单定制
        /// <summary>
        /// 查询工单一对多绑定信息
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryCaseBindInfo?caseNo={caseNo}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        QueryCaseBindInfoResult QueryCaseBindInfo(String caseNo);


        /// <summary>
        /// 室内绑定操作
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="Guid"></param>
        /// <param name="layerName"></param>
        /// <param name="layerID"></param>
        /// <param name="repairCount"></param>
        /// <param name="auditor"></param>
        /// <param name="auditorID"></param>
        /// <param name="remark"></param>
        /// <param name="OID"></param>
        /// <param name="oper"></param>
        /// <param name="mapServerName"></param>
        /// <param name="geometry">选择的关系的几何信息</param>
        /// <param name="position"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BindRelationShipOper?caseNo={caseNo}&Guid={Guid}&layerName={layerName}&layerID={layerID}&repairCount={repairCount}&auditor={auditor}&auditorID={auditorID}&remark={remark}&OID={OID}&oper={oper}&mapServerName={mapServerName}&geometry={geometry}&position={position}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        Rnt BindRelationShipOper(string caseNo, string Guid, string layerName, string layerID, string repairCount, string auditor, string auditorID, string remark, string OID, string oper, string mapServerName, string geometry, string position);
        #endregion

        /// <summary>
        /// 来源分析
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="department"></param>
        /// <param name="repairMan"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseSource?startTime={startTime}&endTime={endTime}&department={department}&repairMan={repairMan}"), CityOperationInterceptorAttribute(InterceptionType.Inbound)]
        CaseInfoResult GetCaseSource(string startTime, string endTime, string department, string repairMan);
    }
}
