/*
 * Declares a WCF web-HTTP service contract that maps URL routes to operations for several areas.
 * These cover yearly projects and their money, fund and asset lists, Excel imports, event and case
 * boxes, per-state counts, patrol statistics, station and water-well maintenance tasks,
 * water-quality lists and data-sync triggers. Every operation is an HTTP GET except
 * MultiTentativeInfoSaveInfo, which is a POST. Deletes, imports, exports and syncs are all GETs,
 * so their effects are triggered by plain URLs. Paged lists share the string parameters pageSize,
 * pageIndex, sortFields and direction, and most results come wrapped in Results<T> or Status.
 * Nearly every parameter is a string, so the implementing class must parse numbers and dates
 * itself. The only WCF-converted values are the int ID and notStartTime.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer.Base;
using ObreRel.Code.Model;
using System.ComponentModel;

namespace ObreRel
{
    /// <summary>
    /// The Namespace value qualifies the contract's names in the metadata WCF publishes. Changing
    /// it changes the contract identity that generated clients see, even though the REST routes
    /// stay the same. Each UriTemplate below is resolved relative to the endpoint address. WCF
    /// dispatches on the path and the HTTP method. The query part only binds values to parameters
    /// of the same name, so a parameter renamed without its template placeholder breaks binding. A
    /// query key the caller leaves out binds as null for a string parameter. Every operation except
    /// the two patrol statistics, GetEventInfoList and GetGDByHXWebService carries the LogAll
    /// interceptor attribute.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IProjectManageREST
    {
        /// <summary>
        /// The route is a literal path under CaseManage with no variables or query part. It takes
        /// no input and returns a bare string rather than a Results wrapper. No ResponseFormat is
        /// set here, unlike the patrol and event-list operations, so the endpoint's configured or
        /// default web format decides how the string is written. It is the only operation in the
        /// contract whose name is lower case.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        string test();

        /// <summary>
        /// 年度项目信息列表
        /// </summary>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="eventInfo">项目信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns>年度项目信息列表</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetYearProjectWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<YearProjectModel> GetYearProjectWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// 导出年度项目信息列表
        /// </summary>
        /// <param name="eventState">案件状态(已立案，已办结，已作废，办理中)</param>
        /// <param name="eventInfo">项目信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="choseData">选择的记录</param>
        /// <returns>导出文件路径</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/ExportYearProjectInfo?eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&choseData={choseData}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<string> ExportYearProjectInfo(string eventState, string eventInfo, string dateFrom, string dateTo, string choseData);

        /// <summary>
        /// 删除年度项目信息
        /// </summary>
        /// <param name="ID">删除记录值</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/DeleteYearProjectInfo?ID={ID}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<string> DeleteYearProjectInfo(int ID);

        /// <summary>
        /// 年度项目收入信息列表
        /// </summary>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="info">项目信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns>年度项目收入信息列表</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetMoneyIncomeWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<MoneyIncomeModel> GetMoneyIncomeWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string info, string dateFrom, string dateTo);

        /// <summary>
        /// 年度项目支出信息列表
        /// </summary>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="info">项目信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns>年度项目支出信息列表</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetMoneyPayWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<MoneyPayModel> GetMoneyPayWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string info, string dateFrom, string dateTo);

        /// <summary>
        /// 科研经费列表
        /// </summary>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="info">项目信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns>科研经费列表</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetResearchFundWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<ResearchFundModel> GetResearchFundWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string info, string dateFrom, string dateTo);

        /// <summary>
        /// 固定资产清单
        /// </summary>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="info">项目信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns>固定资产清单</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetFixedAssetsWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<FixedAssetsModel> GetFixedAssetsWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string info, string dateFrom, string dateTo);

        /// <summary>
        /// 计划任务落实情况列表（导入Excel）
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="userName">用户名称</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/ImportPlanProjectInfoList?userID={userID}&userName={userName}&filePath={filePath}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<string> ImportPlanProjectInfoList(string userID, string userName, string filePath);
        /// <summary>
        /// 事件件件箱数据
        /// </summary>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param>
        /// <param name="userID">人员ID</param>
        /// <param name="businessType">业务类型分类</param>
        /// <param name="eventState">办理状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件内容</param>
        /// <param name="reportDepart">事件上报单位</param>
        /// <param name="reporter">事件上报人</param>
        /// <param name="dateFrom">上报时间-开始时间</param>
        /// <param name="dateTo">上报时间-结束时间</param>
        /// <param name="area">行政区划</param>
        /// <param name="sysType">台账类型，传recordtype</param>
        /// <returns>Results<EventItemInfo></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetEventBoxWithPagingForTJ?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<EventItemInfo> GetEventBoxWithPagingForTJ(string pageSize, string pageIndex, string sortFields, string direction,
           string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
           string dateFrom, string dateTo, string area, string sysType);

        /// <summary>
        /// 导出事件件件箱记录
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/ExportEventBoxInfoForTJ?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<string> ExportEventBoxInfoForTJ(string sortFields, string direction, string userID, string sysType,
          string businessType, string eventState,
          string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo);
        /// <summary>
        /// 台账各状态数量统计获取(天津)
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="businessType">业务类型分类</param>
        /// <param name="eventState">办理状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件内容</param>
        /// <param name="reportDepart">事件上报单位</param>
        /// <param name="reporter">事件上报人</param>
        /// <param name="dateFrom">上报时间-开始时间</param>
        /// <param name="dateTo">上报时间-结束时间</param>
        /// <param name="sysType">台账类型，传recordtype</param>
        /// <returns>台账各状态数量统计结果</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetEventBoxStateNumForTJ?userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<EventItemState> GetEventBoxStateNumForTJ(string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType);

        /// <summary>
        /// 天津台账案件总览页面件件箱数据
        /// </summary>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param>
        /// <param name="sysType">台帐类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型分类</param>
        /// <param name="operType">被操作人</param>
        /// <param name="station">场站</param>
        /// <param name="eventState">办理状态</param>
        /// <param name="eventInfo">事件内容</param>
        /// <param name="dateFrom">上报时间-开始时间</param>
        /// <param name="dateTo">上报时间-结束时间</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程阶段</param>
        /// <returns>Results<EventItemInfo></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<ProjectItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string eventType,string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName);

        /// <summary>
        /// 到位率统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns>统计记录</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetPatrolArriveStat?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        PatrolArriveStatResult GetPatrolArriveStat(string startTime, string endTime);

        /// <summary>
        /// 统计巡视里程的
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns>统计记录</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetPatrolDistanceStat?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        PatrolDistanceStatResult GetPatrolDistanceStat(string startTime, string endTime);

        /// <summary>
        /// 事件信息列表
        /// </summary>
        /// <param name="reporterID">上报人ID</param>
        /// <param name="dateFrom">上报开始时间</param>
        /// <param name="dateTo">上报结束时间</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="eventClass">事件分类</param>
        /// <param name="eventInfo">事件信息</param>
        /// <returns>Results<EventItem></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventManage/GetEventInfoList?reporterID={reporterID}&dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<EventItem> GetEventInfoList(string reporterID, string dateFrom, string dateTo, string eventType, string eventClass, string eventInfo);
        /// <summary>
        /// 同步挖断事件
        /// </summary>
        /// <returns>挖断事件</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetGDByHXWebService", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status GetGDByHXWebService();


        /// <summary>
        /// 按案件编号获取保存台账数据的表名和ID
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetTableRecordAndID?caseNo={caseNo}&tableName={tableName}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<TableAndIDModel> GetTableRecordAndID(string caseNo, string tableName);

        /// <summary>
        /// 按台账类型获取对应流程下所有流程阶段名称,台账流程显示时用
        /// </summary>
        /// <param name="flowName">流程名称，台账类型传流程名称</param>
        /// <returns>流程阶段名称</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetFlowNodeNameList?flowName={flowName}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        CityServer.Lawer.Results<string> GetFlowNodeNameList(string flowName);


        /// <summary>
        /// [WebGet] without a UriTemplate makes WCF use the method name as the relative path, so
        /// this operation answers GET requests to GetKFEventTypes with no query part. Renaming the
        /// method therefore changes the URL clients call. It returns a plain List&lt;string&gt;
        /// instead of the Results&lt;T&gt; wrapper most other operations use, so callers get no
        /// status fields alongside the values.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        List<string> GetKFEventTypes();

        /// <summary>
        /// With no UriTemplate, WCF's default template puts each parameter in the query string
        /// under its own name. The URL is therefore
        /// GetPageKFEvents?from=…&amp;to=…&amp;type=…&amp;state=…&amp;start=…&amp;end=…&amp;keyWord=…,
        /// and renaming any parameter changes the key callers must send. All seven values arrive as
        /// strings, and any key left out binds as null. Range checks and conversion of the from,
        /// to, start and end texts happen in the implementing class, not in WCF.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<KFEventInfo> GetPageKFEvents(string from, string to, string type, string state, string start, string end, string keyWord);

        /// <summary>
        /// The default template, as with the two operations above, gives
        /// GetKFEventCount?dateFrom=…&amp;dateTo=…. Both dates are passed through as raw strings,
        /// so an empty or missing value reaches the implementation as empty or null rather than
        /// failing at the binding stage. The result uses the same Results&lt;T&gt; wrapper as the
        /// paged operations, carrying KFEventCountInfo items.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<KFEventCountInfo> GetKFEventCount(string dateFrom, string dateTo);
        /// <summary>
        /// 获取所有工程案件办理过程
        /// </summary>
        /// <param name="caseNo">案号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetProjectProcessList?caseNo={caseNo}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("获取某个工程的详细办理过程")]
        CityServer.Lawer.Results<ProjectProcessModel> GetProjectProcessList(string caseNo);

        /// <summary>
        /// 所有流程汇总数量统计获取
        /// </summary>
        /// <param name="dateFrom">上报时间-开始时间</param>
        /// <param name="dateTo">上报时间-结束时间</param>
        /// <returns>台账各状态数量统计结果</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetFlowOverviewNum?dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<EventItemState> GetFlowOverviewNum(string dateFrom, string dateTo);

        /// <summary>
        /// 供排水片区(场站设备养护任务生成，供计划任务生成执行)
        /// </summary>
        /// <param name="userID">用户ID（可用'-1'）</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param> 
        /// <param name="stationType">场站类型</param>
        /// <param name="equipmentName">设备名称</param>
        /// <param name="equipmentType">养护设备类型</param>
        /// <param name="taskCode">任务编号</param>
        /// <param name="isFeedback">是否反馈</param>
        /// <param name="feedbackUserId">是否是我反馈的</param>
        /// <param name="dateFrom">完成时间-开始时间</param>
        /// <param name="dateTo">完成时间-结束时间</param>
        /// <param name="bizName">专业名称</param>
        /// <returns>Results<StationTaskInfo></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{userID}/StationCureTasks?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&stationType={stationType}&equipmentName={equipmentName}&equipmentType={equipmentType}&taskCode={taskCode}&isFeedback={isFeedback}&feedbackUserId={feedbackUserId}&dateFrom={dateFrom}&dateTo={dateTo}&bizName={bizName}")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("场站设备养护任务")]
        Results<StationTaskInfo> GetStationCureTasksList(string userID, string pageSize, string pageIndex,
            string sortFields, string direction, string stationType, string equipmentName, string equipmentType,
            string taskCode, string isFeedback, string feedbackUserId, string dateFrom, string dateTo, string bizName);





        /// <summary>
        /// 人员巡视统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="type">类型</param>
        /// <returns>统计巡视记录</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/StationFeedBackManTotal?dateFrom={dateFrom}&dateTo={dateTo}&type={type}")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<string> StationFeedBackManTotal(string dateFrom, string dateTo,string type);

        /// <summary>
        /// 年度计划情况
        /// </summary>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param>
        /// <param name="sysType">台帐类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型分类</param>
        /// <param name="operType">被操作人</param>
        /// <param name="station">场站</param>
        /// <param name="eventState">办理状态</param>
        /// <param name="eventInfo">事件内容</param>
        /// <param name="dateFrom">上报时间-开始时间</param>
        /// <param name="dateTo">上报时间-结束时间</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程阶段</param>
        /// <returns>Results<EventItemInfo></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetAnnualPlanBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&projectState={projectState}&isReport={isReport}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<AnnualPlan> GetAnnualPlanBoxWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string eventType, string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName,
            string caseState, string userId, string projectState, string isReport);

        
        /// <summary>
        /// 创建场站计划任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StationTask/AutoCreate")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("场站设备养护任务")]
        Status AutoCreateStationTask();

        /// <summary>
        /// 场站设备养护计划任务列表（【供排水片区】场站设备养护-查询设备养护任务列表(根据登录用户获取数据)）
        /// </summary>
        /// <param name="userID">用户ID（可用'-1'）</param>
        /// <param name="planType">任务类别</param>
        /// <param name="cureMan">维护人</param>
        /// <param name="taskInfo">任务名称</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param> 
        /// <param name="bizName">专业名称</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="endDateFrom">实际完成-开始时间</param>
        /// <param name="endDateTo">实际完成-结束时间</param>
        /// <param name="checkState">任务状态</param>
        /// <param name="station">场站编号</param>
        /// <param name="area">场站地址</param>
        /// <param name="gisCode">GIS位置编码</param>
        /// <param name="deviceID">设备ID</param>
        /// <param name="feedBackState">反馈状态</param>
        /// <param name="notStartTime">是否中止</param>
        /// <param name="id">任务单主键</param>
        /// <param name="typeValve">分类</param>
        /// <param name="normal">是否正常</param>
        /// <param name="filter">过滤</param>
        /// <returns>Results<ScheduleTask></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasks?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&id={id}&typeValve={typeValve}&normal={normal}&filter={filter}")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("场站设备养护任务")]
        Results<ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex,
        string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area,
        string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve, string normal, string filter);

        /// <summary>
        /// 场站设备养护计划任务数量统计（【供排水片区】场站设备养护-查询设备养护任务数量(根据登录用户获取数据)）
        /// </summary>
        /// <param name="userID">用户ID（可用'-1'）</param>
        /// <param name="planType">任务类别</param>
        /// <param name="cureMan">维护人</param>
        /// <param name="taskInfo">任务名称</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param> 
        /// <param name="bizName">专业名称</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="endDateFrom">实际完成-开始时间</param>
        /// <param name="endDateTo">实际完成-结束时间</param>
        /// <param name="checkState">任务状态</param>
        /// <param name="station">场站编号</param>
        /// <param name="area">场站地址</param>
        /// <param name="gisCode">GIS位置编码</param>
        /// <param name="notStartTime">是否中止</param>
        /// <param name="typeValve">分类</param>
        /// <param name="normal">是否正常</param>
        /// <param name="filter">过滤条件</param>
        /// <returns>Results<EventItemState></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetTaskBoxStateNum?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&notStartTime={notStartTime}&typeValve={typeValve}&normal={normal}&filter={filter}")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("设备养护-获取任务数量")]
        Results<EventItemState> GetTaskBoxStateNum(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex,
                string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area,
                string gisCode, int notStartTime, string typeValve, string normal, string filter);

        /// <summary>
        /// 场站设备养护计划任务列表（【供排水片区】场站设备养护-导出计划任务列表）
        /// </summary>
        /// <param name="userID">用户ID（可用'-1'）</param>
        /// <param name="planType">任务类别</param>
        /// <param name="cureMan">维护人</param>
        /// <param name="taskInfo">任务名称</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param> 
        /// <param name="bizName">专业名称</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="endDateFrom">实际完成-开始时间</param>
        /// <param name="endDateTo">实际完成-结束时间</param>
        /// <param name="checkState">任务状态</param>
        /// <param name="station">场站编号</param>
        /// <param name="area">场站地址</param>
        /// <param name="gisCode">GIS位置编码</param>
        /// <param name="normal">是否正常</param>
        /// <param name="filter">过滤条件(第二层查询中存在该操作，现目前还无法完善,建议忽略该参数即可!)</param>
        /// <returns>Results<string></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasksExport?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&normal={normal}&filter={filter}")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("场站设备养护任务")]
        Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex,
        string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area,
        string gisCode, string normal, string filter);

        /// <summary>
        /// 水质化验明细列表
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">场站</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param>
        /// <returns>CityServer.Lawer.Results<ProjectStatisticsModel></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/GetWaterQualityList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<ProjectStatisticsModel> GetWaterQualityList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station);

        /// <summary>
        /// 导出提升泵站进出水水质化验明细列表
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns>CityServer.Lawer.Results<string></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectManage/ExportWaterQualityList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<string> ExportWaterQualityList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station);

        /// <summary>
        /// 场站设备养护-添加后重新生成数据至计划任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StationTask/AddFeedBackToConfigure")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Status AddFeedBackToConfigure();

        /// <summary>
        /// 保存双频井测量数据
        /// </summary>
        /// <param name="info">水表读数数据</param>
        /// <returns>保存状态</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/MultiTentativeInfoSaveInfo")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Status MultiTentativeInfoSaveInfo(string userID, ScheduleAndParamsInfo_TJ info);
        /// <summary>
        /// 点位
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetWaterWellMainTasksList")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("楼宇水暖井主任务列表")]
        Results<WaterWellMainTaskModel> GetWaterWellMainTasksList(string userID);

        /// <summary>
        /// 手持获取楼宇水暖井养护任务列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">
        /// 专业名称，传:'3'
        /// </param>
        /// <param name="subTaskIDs">子分类ID(当前台账无子分类,对应出台的【一期方案上录表(所有表格)20230214更新.JPG】中的‘任务项目/花剪件’字段！)，modelType=2时，subTaskIDs值传入'372709376' or '372698025' or '372679704' or '372730274'</param>
        /// <param name="position">区分位置(当前台账无位置区分功能，即直接用for/foreach循环读取字典！,对应出台的【一期方案上录表(所有表格)20230214更新.JPG】中的‘日常管理/设备运维管理/检查内容’字段！)，modelType=1时，position值传入'2'</param>
        /// <param name="condition">正常情况分类(当前台账无正常或不正常情况区分功能,对应出台的【一期方案上录表(所有表格)20230214更新.JPG】中的‘日常管理/设备运维管理/检查内容’字段！)，modelType=2时，condition值传入'5'</param>
        /// <param name="taskType">任务类型(即专工分配的模块类型:传入值肯定为【1】or【2】,modelType值传入'1' or '2',对应出台的【一期方案上录表(所有表格)20230214更新.JPG】中的‘右边总分类’字段！)</param>
        /// <param name="sort">排序</param>
        /// <returns>Results<ScheduleTask></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetWaterWellTasksList?bizName={bizName}&subTaskIDs={subTaskIDs}&position={position}&condition={condition}&taskType={taskType}&sort={sort}")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("手持获取楼宇水暖井养护任务列表")]
        ResultTableData<ScheduleTask> GetWaterWellTasksList(string userID, string bizName, string subTaskIDs, string position, string condition, string taskType, string sort);
        /// <summary>
        /// 根据二维码标签中编号获取标签对应数据
        /// </summary>
        /// <param name="waterMeterNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetWaterWellTaskByWaterMeterNo?bizName={bizName}&waterMeterNo={waterMeterNo}&subTaskIDs={subTaskIDs}&position={position}&condition={condition}&taskType={taskType}&sort={sort}")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        [Description("根据水表号查询楼宇水暖井养护任务")]
        ResultTableData<ScheduleTask> GetWaterWellTaskByWaterMeterNo(string userID, string bizName, string waterMeterNo, string subTaskIDs, string position, string condition, string taskType, string sort);

        /// <summary>
        /// 设备养护-导入供排水片区设备养护明细模板数据
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">专业名称</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">场站类型</param>
        /// <param name="area">场站地点</param>
        /// <param name="filePath">传入文件路径</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ImportScheduleList?bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<string> ImportEquipmentMaintenanceScheduleList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string filePath);

        /// <summary>
        /// The route is a fixed two-segment path, so it never collides with the three-segment
        /// Maintenance/{userID}/… templates. WCF matches a literal segment before a variable one in
        /// any case. The operation takes no parameters and returns a bare string, so everything it
        /// works on must come from the implementation rather than the request. Because it is
        /// reachable by GET, a simple link or browser request is enough to invoke it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/User2GisMA29")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        string User2GisMA29();

        /// <summary>
        /// 已办结案件
        /// </summary>
        /// <param name="userID">人员ID</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段,多个用英文逗号隔开</param>
        /// <param name="direction">排序方向,多个用英文逗号隔开</param>
        /// <param name="sysType">台账类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程阶段</param>
        /// <param name="eventState">办理状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">上报开始时间</param>
        /// <param name="dateTo">上报结束时间</param>
        /// <param name="caseState">案件状态</param>
        /// <returns>Results<EventItemInfo></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Maintenance/{userID}/StardEventDoneBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&flowName={flowName}&flowNodeName={flowNodeName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&caseState={caseState}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Results<CaseItem> GetStardEventDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType,
                string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo, string caseState);

        /// <summary>
        /// 同步正式老网水数据
        /// </summary>
        /// <returns>同步成功或失败</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncZSWaterHisData")]
        [CityOperationInterceptor(InterceptionType.LogAll)]
        Status SyncZSWaterHisData();
    }
}
