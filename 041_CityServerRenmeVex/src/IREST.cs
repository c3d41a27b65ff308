/*
 * Declares the REST routes of a city-service WCF contract. Each operation pairs an HTTP verb with
 * a UriTemplate, and the webHttp dispatcher binds every {name} placeholder in the path or query to
 * the parameter of the same name, converting it to int or bool where the signature asks. Results,
 * Robot.ResultsEx, Lawer.Status and string returns pass through the serializer, as JSON where
 * ResponseFormat says so, while Message and Stream returns carry a response the implementation
 * builds itself. POST bodies arrive as a typed object, a list or a raw Stream. No shared state or
 * call order lives here; an implementing class supplies all behavior.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// 城市服务WCF接口，该类型定义了城市服务RESTful服务契约
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-vendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// A parameterless GET under the CaseManage prefix that many routes here share. Because
        /// ResponseFormat is Json and the return type is string, the serializer emits a quoted JSON
        /// string literal, not raw text, so a caller sees the value wrapped in double quotes. WCF
        /// requires each verb and UriTemplate pair to be unique within the contract, so a new route
        /// added under CaseManage must not reuse this literal path with GET.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test", ResponseFormat = WebMessageFormat.Json)]
        string test();
        /// <summary>
        /// 解密token
        /// </summary>
        /// <param name="text"></param>
        /// <param name="sys"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/AESDecryptToken?text={text}&sys={sys}", ResponseFormat = WebMessageFormat.Json)]
        string AESDecryptToken(string text, string sys);

        /// <summary>
        /// 返回APP区域状态信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "areaInfo", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status areaInfo();

        /// <summary>
        /// 获取案管日志数据
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/getCustodyLog?caseNo={caseNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<SuperviseLogInfo> GetCustodyLog(string caseNo);
        /// <summary>
        /// 获取案件催办数据
        /// </summary>
        /// <param name="count">条数</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCustodyScrollLog?count={count}", ResponseFormat = WebMessageFormat.Json)]
        Results<SuperviseScrollLogInfo> GetCustodyScrollLog(int count);
        /// <summary>
        /// 获取案件督办数据
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向asc/desc</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">部门自定义类型</param>
        /// <param name="operType">催办类型</param>
        /// <param name="station">岗位类型</param>
        /// <param name="eventState">案件状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">超时时长（起）</param>
        /// <param name="dateTo">超时时长（止）</param>
        /// <param name="flowName">作业流程</param>
        /// <param name="flowNodeName">作业节点</param>
        /// <param name="caseState">督办状态</param>
        /// <param name="userId">用户ID</param>
        /// <param name="eventInfo_JG">督办--搜索内容</param>
        /// <param name="dateFrom_JG">督办--日期搜索最早日期：yyyy-MM-dd</param>
        /// <param name="dateTo_JG">督办--日期搜索最晚日期：yyyy-MM-dd</param>
        /// <param name="userName">督办--督办人</param>
        /// <param name="caseState_JG">督办--督办状态：全部，待督办，已督办</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetSuperviseLogWithPaging?sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&eventInfo_JG={eventInfo_JG}&dateFrom_JG={dateFrom_JG}&dateTo_JG={dateTo_JG}&userName={userName}&caseState_JG={caseState_JG}", ResponseFormat = WebMessageFormat.Json)]
        Results<SuperviseLog> GetSuperviseLogWithPaging(string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string eventInfo_JG, string dateFrom_JG, string dateTo_JG, string userName, string caseState_JG);

        /// <summary>
        /// 月巡查养护报表统计
        /// </summary>
        /// <param name="taskType">任务类型（设备巡查、设备养护、井盖巡视、消防栓巡查）</param>
        /// <param name="station">岗位（班组长、计划员、养护员、审核员）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="userName">姓名</param>
        /// <param name="cycle">备用字段（巡检模式）</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="workTime">工时</param>
        /// <param name="UserID">UserId</param>
        /// <returns>返回统计结果</returns> 
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/MonthTaskStatisticalReport?taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&workTime={workTime}&UserID={UserID}", ResponseFormat = WebMessageFormat.Json)]
        string MonthTaskStatisticalReport(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime, string UserID);
        /// <summary>
        /// 导出月巡查养护报表
        /// </summary>
        /// <param name="taskType">任务类型（设备巡查、设备养护、井盖巡视、消防栓巡查）</param>
        /// <param name="station">岗位（班组长、计划员、养护员、审核员）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="userName">姓名</param>
        /// <param name="cycle">备用字段（巡检模式）</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="workTime">工时</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/ExportMonthTaskStatisticalReportV1?taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&workTime={workTime}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> ExportMonthTaskStatisticalReportV1(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime);

        /// <summary>
        /// 导出月巡查考核报表
        /// </summary>
        /// <param name="taskType">任务类型（设备巡查、设备养护、井盖巡视、消防栓巡查）</param>
        /// <param name="station">岗位（班组长、计划员、养护员、审核员）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="userName">姓名</param>
        /// <param name="cycle">备用字段（巡检模式）</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="workTime">工时</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/ExportUserMontEvaluateV1?taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&workTime={workTime}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> ExportUserMontEvaluateV1(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime);
        /// <summary>
        /// 部门月方量统计
        /// </summary>
        /// <param name="taskType">任务类型（设备巡查、设备养护、井盖巡视、消防栓巡查）</param>
        /// <param name="station">岗位（班组长、计划员、养护员、审核员）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="userName">姓名</param>
        /// <param name="cycle">备用字段（巡检模式）</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="workTime">工时</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/DeptTaskStatisticalReport?taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&workTime={workTime}&UserID={UserID}", ResponseFormat = WebMessageFormat.Json)]
        string DeptTaskStatisticalReport(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime, string UserID);
        /// <summary>
        /// 导出部门月方量统计
        /// </summary>
        /// <param name="taskType">任务类型（设备巡查、设备养护、井盖巡视、消防栓巡查）</param>
        /// <param name="station">岗位（班组长、计划员、养护员、审核员）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="userName">姓名</param>
        /// <param name="cycle">备用字段（巡检模式）</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="workTime">工时</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/ExportDeptTaskStatisticalReportV1?taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&workTime={workTime}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> ExportDeptTaskStatisticalReportV1(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime);
        /// <summary>
        /// 获取案件未读信息
        /// </summary>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向asc/desc</param>
        /// <param name="station">岗位类型</param>
        /// <param name="dateFrom">超时时长（起）</param>
        /// <param name="dateTo">超时时长（止）</param>
        /// <param name="caseState">案件状态</param>
        /// <param name="userName">用户名</param>
        /// <param name="pipeChange">是否是实施更改：1是实施更改，0否</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCustodyViewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&caseState={caseState}&userName={userName}&pipeChange={pipeChange}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<CustodyInfo> GetCustodyViewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string station, string dateFrom, string dateTo, string caseState, string userName, string pipeChange);
        /// <summary>
        /// 获取调压箱养护任务统计数据
        /// </summary>
        /// <param name="bizName">业务名</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetAreaValveTaskStatistic?bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<MaintenanceTaskStatistic> AreaValveTaskStatistic(string bizName, string dateFrom, string dateTo);
        /// <summary>
        /// 获取调压箱巡检任务统计数据
        /// </summary>
        /// <param name="bizName">业务名</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetAreaTakerTaskStatistic?bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<MaintenanceTaskStatistic> AreaTakerTaskStatistic(string bizName, string dateFrom, string dateTo);
        /// <summary>
        /// 获取事件汇报统计数据
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetEventReportStatistic?eventName={eventName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<Dictionary<string, string>> EventReportStatistic(string eventName, string dateFrom, string dateTo);
        /// <summary>
        /// 获取流程任务结果统计数据
        /// </summary>
        /// <param name="flowName">流程名</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetFlowTaskStatistic?flowName={flowName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<CaseTaskStatistic> FlowTaskStatistic(string flowName, string dateFrom, string dateTo);
        /// <summary>
        /// 获取督办超时统计数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetSuperviseTimeStatistic")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<SuperviseTimeStatistic> SuperviseTimeStatistic();
        /// <summary>
        /// 消火栓养护任务统计数据
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetHydrantTaskStatistic?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<MaintenanceTaskStatistic> HydrantTaskStatistic(string dateFrom, string dateTo);
        /// <summary>
        /// 阀门养护任务统计数据
        /// </summary>
        /// <param name="bizName">业务名</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetValveTaskStatistic?bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<MaintenanceTaskStatistic> ValveTaskStatistic(string bizName, string dateFrom, string dateTo);

        /// <summary>
        /// 工作流相关统计信息
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseTaskStatistic?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<CaseTaskStatistic> CaseTaskStatistic(string dateFrom, string dateTo);
        /// <summary>
        /// 获取消防栓工作统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="oneLevelAreaName">1级区域</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FirePlug/GetFirePlugTaskStatistic?dateFrom={dateFrom}&dateTo={dateTo}&oneLevelAreaName={oneLevelAreaName}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<FirePlugTask> GetFirePlugTaskStatistic(string dateFrom, string dateTo, string oneLevelAreaName);

        /// <summary>
        /// 获取消防栓、阀门的人员工作量统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="oneLevelAreaName">1级区域</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FirePlug/GetFirePlugPersonTaskStatistic?dateFrom={dateFrom}&dateTo={dateTo}&oneLevelAreaName={oneLevelAreaName}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<FirePlugManTask> GetFirePlugPersonTaskStatistic(string dateFrom, string dateTo, string oneLevelAreaName);

        /// <summary>
        /// 获取消防栓fb工作数据详细统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="oneLevelAreaName">1级区域</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FirePlug/GetFirePlugTaskFBDetailStatistic?dateFrom={dateFrom}&dateTo={dateTo}&oneLevelAreaName={oneLevelAreaName}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> GetFirePlugTaskFBDetailStatistic(string dateFrom, string dateTo, string oneLevelAreaName);
        /// <summary>
        /// 获取阀门fb工作数据详细统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="oneLevelAreaName">1级区域</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Valve/GetValveTaskFBDetailStatistic?dateFrom={dateFrom}&dateTo={dateTo}&oneLevelAreaName={oneLevelAreaName}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> GetValveTaskFBDetailStatistic(string dateFrom, string dateTo, string oneLevelAreaName);

        /// <summary>
        /// 获取岗位人员信息
        /// </summary>
        /// <param name="station">岗位</param>
        /// <param name="department">部门</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="userName">用户名</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetStationPeople?station={station}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}", ResponseFormat = WebMessageFormat.Json)]
        Results<Stationpeople> GetStationPeople(string station, string department, string dateFrom, string dateTo, string userName);

        /// <summary>
        /// POST with no UriTemplate variables and a single complex parameter, so the whole request
        /// body is deserialized into the list. BodyStyle is not set, which leaves it at the WCF
        /// default of Bare: the body must be the list itself, such as a JSON array of objects, not
        /// an object wrapping a dataInfo property. The element type is the same Stationpeople that
        /// GetStationPeople returns, so a client can read records with that call and send them back
        /// here.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/setSelfReportingInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status setSelfReportingInfo(List<Stationpeople> dataInfo);
        /// <summary>
        /// 月巡查养护考核统计
        /// </summary>
        /// <param name="taskType">任务类型（设备巡查、设备养护、井盖巡视、消防栓巡查）</param>
        /// <param name="station">岗位（班组长、计划员、养护员、审核员）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="userName">姓名</param>
        /// <param name="cycle">备用字段（巡检模式）</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="workTime">工时</param>
        /// <param name="UserID">UserId</param>
        /// <returns>返回统计结果</returns> 
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/UserMontEvaluate?taskType={taskType}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}&userName={userName}&cycle={cycle}&sysType={sysType}&workTime={workTime}&UserID={UserID}", ResponseFormat = WebMessageFormat.Json)]
        string UserMontEvaluate(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string workTime, string UserID);

        /// <summary>
        /// 获取阀门操作记录
        /// </summary>
        /// <param name="guids">阀门Guid</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeviceManagement/GetValueOperRecords?guids={guids}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> GetValueOperRecords(string guids);
        /// <summary>
        /// 获取阀门维修记录
        /// </summary>
        /// <param name="guids">阀门Guid</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeviceManagement/GetValueRepaireRecords?guids={guids}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> GetValueRepaireRecords(string guids);
        /// <summary>
        /// 获取消防栓维修记录
        /// </summary>
        /// <param name="guids">消防栓Guid</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeviceManagement/GetFirePlugRepaireRecords?guids={guids}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> GetFirePlugRepaireRecords(string guids);

        /// <summary>
        /// 获取POJ统计
        /// </summary>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PojManage/GetPojList?startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<PojStatu> GetPojList(string startTime, string endTime);

        /// <summary>
        ///保存表格数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/SaveTableInfo?userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Lawer.Status SaveTableInfo(int userID, List<TelnoDex.TableValue> list);
        /// <summary>
        /// 获取区域漏点信息
        /// </summary>
        /// <param name="areaID">当前区域编码</param>
        /// <param name="reportUnitName">上报单位</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <returns></returns>

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAreaLeakPointWithPaging?areaID={areaID}&reportUnitName={reportUnitName}&startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<Model.LeakPoint> GetAreaLeakPointWithPaging(string areaID, string reportUnitName, string startTime, string endTime);

        /// <summary>
        /// Takes the same four filters as GetAreaLeakPointWithPaging, though in a different order
        /// in both the URL and the signature. WCF binds query values by name, so their order in the
        /// URL does not matter, and a request with
        /// startTime=a&amp;endTime=b&amp;areaID=c&amp;reportUnitName=d fills the parameters exactly
        /// as the paged query would. Like the other Export operations it returns Robot.ResultsEx of
        /// string as JSON, and unlike the paged query it carries no CityOperationInterceptor
        /// attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportLeakPoint?startTime={startTime}&endTime={endTime}&areaID={areaID}&reportUnitName={reportUnitName}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> ExportLeakPoint(string startTime, string endTime, string areaID, string reportUnitName);

        /// <summary>
        /// 上报单位
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReportManDepartment", ResponseFormat = WebMessageFormat.Json)]
        Results<String> ReportManDepartment();

        /// <summary>
        /// 获取消防栓记录    
        /// </summary>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="pageIndex">页码 </param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升降序</param>
        /// <param name="dateFrom">开始起始时间</param>
        /// <param name="dateTo">开始终止时间</param>
        /// <param name="department">所属单位</param>
        /// <param name="person">上报人</param>
        /// <param name="eventInfo">搜索内容</param>
        /// <param name="nature">使用性质</param>
        /// <param name="situation">匹配情况</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetHydrantRecord?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&department={department}&person={person}&eventInfo={eventInfo}&nature={nature}&situation={situation}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> GetHydrantRecord(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string department, string person, string eventInfo, string nature, string situation);

        /// <summary>
        /// 获取阀门操作记录
        /// </summary>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升降序</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="regionName">区域名称</param>
        /// <param name="userName">姓名</param>
        /// <param name="eventInfo">搜索内容</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetValveRecord?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&regionName={regionName}&userName={userName}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> GetValveRecord(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string regionName, string userName, string eventInfo);
        /// <summary>
        /// 获取月度运行评价
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="company">公司</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMonthlyEvaluation?dateFrom={dateFrom}&dateTo={dateTo}&company={company}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<Model.MonthlyEvaluation> GetMonthlyEvaluation(string dateFrom, string dateTo, string company);

        /// <summary>
        /// Takes the same dateFrom, dateTo and company filters as GetMonthlyEvaluation above, so a
        /// client can pass one set of values to both the query and this export. The route sits at
        /// the root with no CaseManage prefix, and the result comes back as Robot.ResultsEx of
        /// string in JSON, matching the other Export operations that end in V1.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportMonthlyEvaluationReportV1?dateFrom={dateFrom}&dateTo={dateTo}&company={company}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> ExportMonthlyEvaluationReportV1(string dateFrom, string dateTo, string company);

        /// <summary>
        /// 获取漏点区域列表 
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLeakAreaList", ResponseFormat = WebMessageFormat.Json)]
        Results<String> GetLeakAreaList();
        /// <summary>
        /// 获取漏点统计列表
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="company">上报单位</param>
        /// <param name="area">查询区域</param>
        /// <returns></returns> 
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLeakTaskStaticList?dateFrom={dateFrom}&dateTo={dateTo}&company={company}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        Results<LeakTaskStaticInfo> GetLeakTaskStaticList(string dateFrom, string dateTo, string company, string area);


        /// <summary>
        /// 按非标准扩展属性条件统计要素数量（统计单个要素图层）
        /// </summary>
        /// <param name="startTime">起始日期</param>
        /// <param name="endTime">结束日期</param>
        /// <param name="eventNames">选中要统计的种类（0漏点，1爆管）</param>
        /// <param name="area">选中的区域</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventStatics/GetEventCount?startTime={startTime}&endTime={endTime}&eventNames={eventNames}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventCount> GetEventCount(string startTime, string endTime, string eventNames, string area);

        /// <summary>
        /// 事件管理统计数据-漏损爆管具体位置
        /// </summary>
        /// <param name="startTime">起始日期</param>
        /// <param name="endTime">结束日期</param>
        /// <param name="eventNames">选中要统计的种类（0漏点，1爆管）</param>
        /// <param name="area">选中的区域</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventStatics/GetEventPosition?startTime={startTime}&endTime={endTime}&eventNames={eventNames}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventPosition> GetEventPosition(string startTime, string endTime, string eventNames, string area);
        /// <summary>
        /// 事件管理统计数据-近4年漏损统计
        /// </summary>
        /// <param name="startTime">起始日期</param>
        /// <param name="endTime">结束日期</param>
        /// <param name="eventNames">选中要统计的种类（0漏点，1爆管）</param>
        /// <param name="area">选中的区域</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventStatics/GetEventCountForYear?startTime={startTime}&endTime={endTime}&eventNames={eventNames}&area={area}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventCountForYear> GetEventCountForYear(string startTime, string endTime, string eventNames, string area);

        /// <summary>
        /// 获取阀门 维护保养 信息
        /// </summary>
        /// <param name="GUID">阀门GUID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetValveMaintenanceInfo?GUID={GUID}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.ValveMaintenanceRecords> GetValveMaintenanceInfo(string GUID);
        /// <summary>
        /// 获取消防栓 维护保养 信息
        /// </summary>
        /// <param name="GUID">消防栓GUID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/GetHydrantsMaintenanceInfo?GUID={GUID}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.HydrantsMaintenanceRecords> GetHydrantsMaintenanceInfo(string GUID);

        /// <summary>
        /// 获取反馈信息
        /// </summary>
        /// <param name="CaseNo">案主单编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackInfo?CaseNo={CaseNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<FeedbackInfo> GetFeedbackInfo(string CaseNo);

        /// <summary>
        /// 获取区域案件分析
        /// </summary>
        /// <param name="rings">图形位置坐标</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRegionAnalysisCase?rings={rings}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.RegionAnalysisCase> GetRegionAnalysisCase(string rings);
        /// <summary>
        /// 获取DMA评价数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SynDailyDmaEvalInfo", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SynDailyDmaEvalInfo();
        /// <summary>
        /// 获取DMA评价数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDmaEvalInfo", ResponseFormat = WebMessageFormat.Json)]
        DmaEvalInfo GetDmaEvalInfo();
        /// <summary>
        /// 查询DMA分析数据
        /// </summary>
        /// <param name="dmaid">DMA</param>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryDmaAnalysisData?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<DmaAnalysisData> QueryDmaAnalysisData(string dmaid, string from, string to);
        /// <summary>
        /// 获取抢修统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAssessmentInfo?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<AssessmentInfo> GetAssessmentInfo(string dateFrom, string dateTo);
        /// <summary>
        /// 绩效评定
        /// </summary>
        /// <param name="dataInfo">绩效集合</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/setAssessmentInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status setAssessmentInfo(List<AssessmentInfo> dataInfo);

        /// <summary>
        /// 管线更改统计
        /// </summary>
        /// <param name="addLayerName">实施图层</param>
        /// <param name="addTimeFiled">实施时间</param>
        /// <param name="scrapLayerName">废弃图层</param>
        /// <param name="scrapTimeField">废弃时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetPipeLineChangeCurve?addLayerName={addLayerName}&addTimeFiled={addTimeFiled}&scrapLayerName={scrapLayerName}&scrapTimeField={scrapTimeField}", ResponseFormat = WebMessageFormat.Json)]
        Results<PipeLineChangeCurve> GetPipeLineChangeCurve(string addLayerName, string addTimeFiled, string scrapLayerName, string scrapTimeField);
        /// <summary>
        /// 更新图层和图斑
        /// </summary>
        /// <param name="areaName">区域名</param>
        /// <param name="changeId">变化编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "setAreaMergeInfo?areaName={areaName}&changeId={changeId}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status setAreaMergeInfo(string areaName, string changeId);

        /// <summary>
        /// 查询抢修单统计列表
        /// </summary>
        /// <param name="caseState">案件状态</param>
        /// <param name="reportDet">上报单位</param>
        /// <param name="eventinfo">搜索框内容</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升降方向</param>
        /// <param name="leakArea">漏损区段</param>
        /// <param name="reportType">上报类型</param>
        /// <param name="faultType">故障类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetLeakRepairCaseList?caseState={caseState}&reportDet={reportDet}&eventinfo={eventinfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&leakArea={leakArea}&reportType={reportType}&faultType={faultType}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<LeakRepair> GetLeakRepairCaseList(string caseState, string reportDet, string eventinfo, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string leakArea, string reportType, string faultType);
        /// <summary>
        /// 统一查询字段值接口
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="filter">约束</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommonService/GetFieldValueFromTable?tableName={tableName}&fieldName={fieldName}&filter={filter}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> GetFieldValueFromTable(string tableName, string fieldName, string filter);

        /// <summary>
        /// 导出抢修单统计
        /// </summary>
        /// <param name="caseState">案件状态</param>
        /// <param name="reportDet">上报单位</param>
        /// <param name="eventinfo">搜索框内容</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升降方向</param>
        /// <param name="leakArea">漏点区段</param>
        /// <param name="reportType">上报类型</param>
        /// <param name="faultType">故障类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportLeakRepairCase?caseState={caseState}&reportDet={reportDet}&eventinfo={eventinfo}&dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&leakArea={leakArea}&reportType={reportType}&faultType={faultType}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> ExportLeakRepairCase(string caseState, string reportDet, string eventinfo, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string leakArea, string reportType, string faultType);

        /// <summary>
        /// 获取公司考核数据
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns> 
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCompanyKPIData?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<CompanyKPI> GetCompanyKPIData(string dateFrom, string dateTo);

        /// <summary>
        /// 获取区域列表
        /// </summary>
        /// <param name="userID">当前用户</param>
        /// <param name="areaType">区域类型</param>
        /// <param name="flag">是否分页</param>
        /// <param name="AreaIDs">区域 id集合</param>
        /// <param name="findNoExist"></param>
        /// <param name="station">岗位</param>
        /// <param name="filter">条件过滤</param>
        /// <returns></returns> 
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchAreaList?userID={userID}&areaType={areaType}&flag={flag}&AreaIDs={AreaIDs}&findNoExist={findNoExist}&station={station}&filter={filter}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.AreaInfo> FetchAreaList(string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station, string filter);

        /// <summary>
        /// 电子围栏，人员在围栏内数量统计
        /// </summary>
        /// <param name="statDate">统计日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "TraceFence/InFenceDailyStatistic?statDate={statDate}", ResponseFormat = WebMessageFormat.Json)]
        Results<int> InFenceDailyStatistic(string statDate);
        /// <summary>
        /// 获取上报单位PQ参数
        /// </summary>
        /// <param name="company">公司</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MonthlyEvaluation/GetCompanyPQ?company={company}", ResponseFormat = WebMessageFormat.Json)]
        string GetCompanyPQ(string company);
        /// <summary>
        /// 添加/编辑上报单位PQ参数
        /// </summary>
        /// <param name="companyData">公司</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "MonthlyEvaluation/EditCompanyPQ", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status EditCompanyPQ(string companyData);

        /// <summary>
        /// 井盖巡检铁标跳转
        /// </summary>
        /// <param name="gisNode"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "JN_TabPushTest?gisNode={gisNode}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.TabPushTestCase> JN_TabPushTest(string gisNode, string dateFrom, string dateTo);
        /// <summary>
        /// 获取部门列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "JN_GetDepartMent", ResponseFormat = WebMessageFormat.Json)]
        Results<string> JN_GetDepartMent();
        /// <summary>
        /// 井盖巡检——按照上报单位名称和月份获取指标。
        /// </summary>
        /// <param name="mon"></param>
        /// <param name="company"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Patrol/GetCompanyMonEvaluation?mon={mon}&company={company}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.CompanyMonEvaluation> GetCompanyMonEvaluation(string mon, string company);
        /// <summary>
        /// 井盖巡检——添加/编辑月度考核指标
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Patrol/EditCompanyMonEvaluation?flag={flag}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        string EditCompanyMonEvaluation(string flag, Model.CompanyMonEvaluation data);
        /// <summary>
        /// 绩效评定
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "JN_GetMonthlyEvaluation?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.MonthlyEfficiency> JN_GetMonthlyEvaluation(string dateFrom, string dateTo);

        /// <summary>
        /// 统计督导评分-300m统计资源层
        /// </summary>
        /// <param name="layerName">统计要素</param>
        /// <param name="yearFieldName">按照年统计，字段名</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "StatisticalScore?layerName={layerName}&yearFieldName={yearFieldName}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status StatisticalScore(string layerName, string yearFieldName);
        /// <summary>
        /// 获取督导评分统计的数据
        /// </summary>
        /// <param name="layerName">统计要素</param>
        /// <param name="outFields">输出的字段</param>
        /// <param name="where">约束条件</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageCount">每页个数</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStatisticalScoreData?layerName={layerName}&outFields={outFields}&where={where}&pageIndex={pageIndex}&pageCount={pageCount}", ResponseFormat = WebMessageFormat.Json)]
        Message GetStatisticalScoreData(string layerName, string outFields, string where, int pageIndex, int pageCount);
        /// <summary>
        /// 获取指挥中心问题上报的详细列表
        /// </summary>
        /// <param name="layerName">问题上报图层名</param>
        /// <param name="gisCode">当前区域gis编码</param>
        /// <param name="guid">当前区域guid</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetPCTaskDetail?layerName={layerName}&gisCode={gisCode}&guid={guid}", ResponseFormat = WebMessageFormat.Json)]
        Model.PCTaskDetailModal GetPCTaskDetail(string layerName, string gisCode, string guid);
        /// <summary>
        /// 排查监督任务分配
        /// </summary>
        /// <param name="userID">处理人</param>
        /// <param name="eventCode">案件事件编号</param> 
        /// <param name="station">岗位</param>
        /// <param name="userids"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "pcAassign?eventCode={eventCode}&userID={userID}&station={station}&userids={userids}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status pcAassign(string eventCode, string userID, string station, string userids);
        /// <summary>
        /// 排查监督-批量任务分配
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(UriTemplate = "pcAassignMult", Method = "POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
        Lawer.Status pcAassignMult(Model.PcEventMultModal datas);
        /// <summary>
        /// 指挥中心问题上报处理人分岗位组织树节点获取
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(UriTemplate = "PcWFGetSecondNodeMenTreeByStation?flowName={flowName}&userID={userID}&station={station}", Method = "POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable PcWFGetSecondNodeMenTreeByStation(string flowName, string userID, string station, List<TelnoDex.TableValue> values);
        /// <summary>
        /// 将表node_wF_ProcessInfo里的CaseNo、FlowName根据node_wF_ProcessInfo表中的ProcessID与node_wF_AOAttr表中的ProcessID匹配后update到表node_wF_AOAttr中
        /// </summary>
        /// <param name="isUpdateAll">是否更新全部数据1：全部，2：最近10000条</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePCAccountInfo?isUpdateAll={isUpdateAll}", ResponseFormat = WebMessageFormat.Json)]
        string UpdatePCAccountInfo(bool isUpdateAll);
        /// <summary>
        /// 将表node_wF_ProcessInfo里的CaseNo、FlowName根据node_wF_ProcessInfo表中的ProcessID与node_wF_AOAttr表中的ProcessID匹配后update到表node_wF_AOAttr中
        /// </summary>
        /// <param name="isUpdateAll">是否更新全部数据1：全部，2：最近10000条</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePCAccountInfoForAreaName?isUpdateAll={isUpdateAll}", ResponseFormat = WebMessageFormat.Json)]
        string UpdatePCAccountInfoForAreaName(bool isUpdateAll);

        /// <summary>
        /// 获取台账事件列表（根据流程状态类型跳转）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="userId"></param>
        /// <param name="faultState"></param>
        /// <param name="procesState"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetAccountPageList?type={type}&dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}&faultState={faultState}&procesState={procesState}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<TelnoDex.AccountModel> GetAccountPageList(string type, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info,
            string sqlWhere, string userId, string faultState, string procesState);

        /// <summary>
        /// 按部门统计-查询详细数据
        /// </summary>
        /// <param name="dept">单位</param>
        /// <param name="type">类型（1：发现，2未完成，3：已完成）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "PC/FaultByDept?dept={dept}&type={type}&dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<Model.PCFaultModal> FaultByDept(string dept, string type, string dateFrom, string dateTo,
            string pageSize, string pageIndex, string sortFields, string direction);
        /// <summary>
        /// 导出台账事件列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportAccountList?type={type}&accountName={accountName}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}&IDArrs={IDArrs}&sqlWhere={sqlWhere}&faultState={faultState}&procesState={procesState}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> ExportAccountList(string type, string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere, string faultState, string procesState);

        /// <summary>
        /// 工作流程与组织机构同步
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkContextSync")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Lawer.Status WorkContextSync();
        /// <summary>
        /// 导出盒子数据格式
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventManage/PcExportEventBoxInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.PCFaultModal> PcExportEventBoxInfo(Stream stream);

        /// <summary>
        /// 公司考核数据
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SetCompanyKpiData?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SetCompanyKpiData(string dateFrom, string dateTo);

        /// <summary>
        /// 处理工管理系统与GC系统对应的数据数据
        /// </summary>
        /// <param name="mysqlCon">mysql的连接字符串</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncGslAndHs?mysqlCon={mysqlCon}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SyncGslAndHs(string mysqlCon);

        /// <summary>
        /// 将表node_wF_AOAttr里的WFFinishState、FlowNodeName根据node_wF_ProcessInfo表中ProcessID的步骤变化处理后更新到表node_wF_AOAttr中
        /// </summary>
        /// <param name="isUpdateAll">是否更新全部数据1：全部，2：最近两万条</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateFaultAndProcess?isUpdateAll={isUpdateAll}", ResponseFormat = WebMessageFormat.Json)]
        string UpdateFaultAndProcess(bool isUpdateAll);

        /// <summary>
        ///  获取图层的要素
        /// </summary> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisManage/GetRegionData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<RegionModel> GetRegionData();

        /// <summary>
        /// 综合事件（根据流程状态类型跳转）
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
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<Model.PCEventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// 设备养护任务查询
        /// </summary>
        /// <param name="userID">当前用户</param>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向：asc,desc</param>
        /// <param name="bizName">业务名</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="station">岗位</param>
        /// <param name="area">区域</param>
        /// <param name="planStatus">计划状态：0,全部;1,计划中;2,已计划;3,已关闭;4,已完结;</param>
        /// <param name="useStatus">使用状态：0,全部;1,未完成;2,已完成</param>
        /// <param name="taskInfo">条件查询内容</param>
        /// <param name="typeValve">阀门类型</param>
        /// <param name="filter">条件过滤</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&typeValve={typeValve}&filter={filter}&hasCode={hasCode}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus
            , string useStatus, string taskInfo, string typeValve, string filter, string hasCode);

        /// <summary>
        /// 进度查询，导出EXCEL
        /// </summary> 
        /// <param name="userID">当前用户</param>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向：asc,desc</param>
        /// <param name="bizName">业务名</param>
        /// <param name="dateFrom">起始时间</param> 
        /// <param name="dateTo">终止时间</param>
        /// <param name="station">岗位</param>
        /// <param name="area">区域</param>
        /// <param name="taskInfo">条件查询内容</param>
        /// <param name="typeValve">阀门类型</param>
        /// <param name="filter">条件过滤</param>
        /// <param name="planStatus">计划状态：0,全部;1,计划中;2,已计划;3,已关闭;4,已完结;</param>
        /// <param name="useStatus">使用状态：0,全部;1,未完成;2,已完成</param> 
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ExportScheduleList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&taskInfo={taskInfo}&planStatus={planStatus}&useStatus={useStatus}&typeValve={typeValve}&filter={filter}&hasCode={hasCode}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<string> ExportEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string taskInfo, string typeValve, string filter, string planStatus, string useStatus, string hasCode);

        /// <summary>
        /// WebInvoke names no Method here, so WCF falls back to its default of POST, which is what
        /// the Description text relies on. The three query placeholders bind by name, and the
        /// Stream parameter receives the raw request body without deserialization; WCF allows a
        /// Stream body only as the single body parameter, which is why every other input travels in
        /// the URL. Returning Message bypasses the serializer, so the implementation alone decides
        /// the content type and bytes of the response.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("下载 HTML，仅支持 POST 调用")]
        [WebInvoke(UriTemplate = "ReportCenter/QueryReportResult?schemeName={schemeName}&userid={userid}&orderWhere={orderWhere}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Message QueryReportResult(string schemeName,
            string userid, string orderWhere, Stream stream);

        /// <summary>
        /// Also a default POST, and it keys on schemeName and userid just as QueryReportResult
        /// does, reading its body from the raw Stream. The return value is a Stream written
        /// straight to the response. Unless the implementation sets the outgoing content type, WCF
        /// sends a Stream as application/octet-stream, so the implementation is where any
        /// spreadsheet content type and download file name taken from fileName must be set.
        /// </summary>
        [OperationContract]
        [System.ComponentModel.Description("配置报表导出excel")]
        [WebInvoke(UriTemplate = "ReportCenter/ExportExcel?schemeName={schemeName}&fileName={fileName}&userid={userid}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        System.IO.Stream ReportCenterExportExcel(string schemeName, string fileName, string userid, Stream stream);
        /// <summary>
        /// 获取区域信息
        /// </summary>
        /// <param name="userID">当前用户</param>
        /// <param name="areaType">此参数已废弃</param>
        /// <param name="flag">是否分页</param>
        /// <param name="AreaIDs">区域 id集合</param>
        /// <param name="findNoExist">区域 id集合</param>
        /// <param name="station">岗位</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchAreaListForPC?userID={userID}&areaType={areaType}&flag={flag}&AreaIDs={AreaIDs}&findNoExist={findNoExist}&station={station}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.AreaInfo> FetchAreaListForPC(string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station);

        /// <summary>
        /// 新增区域
        /// </summary> 
        /// <param name="stream">区域数据</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddNewAreaForPC", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.AreaInfo> AddNewAreaForPC(Stream stream);

        /// <summary>
        /// 用户信息统一STRU接口(新增)
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="auxTable">辅助表</param>
        /// <param name="data">用户信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/GisManage/UserInfoImport?auxTable={auxTable}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status UserInfoImport(string mapServerName, string layerId, string auxTable, List<UserInfo> data);

        /// <summary>
        ///按照故障方式导出台账数据 
        /// </summary>
        /// <param name="schemeName"></param>
        /// <param name="userid"></param>
        /// <param name="orderWhere"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="info"></param>
        /// <param name="type"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetFaultAccountPageList?schemeName={schemeName}&userid={userid}&orderWhere={orderWhere}&dateFrom={dateFrom}&dateTo={dateTo}&info={info}&type={type}&pageSize={pageSize}&pageIndex={pageIndex}&caseStatus={caseStatus}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<FaultAccountModel> GetFaultAccountPageList(string schemeName, string userid, string orderWhere, string dateFrom, string dateTo, string info, string type, int pageSize, int pageIndex, string caseStatus);
        /// <summary>
        /// A GET keyed only by schemeName, the same scheme parameter that GetFaultAccountPageList
        /// and ExportFaultAccountList take. It returns Results of string as JSON, and it has no
        /// interceptor attribute, unlike the export beside it.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetFaultAccountTypeList?schemeName={schemeName}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetFaultAccountTypeList(string schemeName);
        /// <summary>
        /// Takes the filters of GetFaultAccountPageList minus pageSize and pageIndex, plus label
        /// and tempId, and every parameter is a string, so no query value can fail numeric
        /// conversion here. No ResponseFormat is set, so the response format falls to the WCF
        /// default and the endpoint configuration rather than the explicit Json used on the
        /// page-list call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportFaultAccountList?schemeName={schemeName}&userid={userid}&orderWhere={orderWhere}&dateFrom={dateFrom}&dateTo={dateTo}&info={info}&type={type}&label={label}&tempId={tempId}&caseStatus={caseStatus}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<String> ExportFaultAccountList(string schemeName, string userid, string orderWhere, string dateFrom, string dateTo, string info, string type, string label, string tempId, string caseStatus);

        /// <summary>
        /// 获取地图信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}?callback={callback}&client={client}&token={token}&f={f}&annotation={annotation}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapInfo(string mapServerName, string callback, string client, string token, string f, string annotation);

        /// <summary>
        /// 查询图片
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="f">参数用于指定返回的应答格式：html,json,image,kmz。在html网页中，会采用网页的格式显示返回内容，如果地图服务允许，将内容以json显示在页面上，图片会以img方式显示在页面上，kmz文件会以超链接的形式列出，可以下载查看。</param>
        /// <param name="bbox">地图范围，采用地图坐标。由左小角长度，右上角点纬度组成用逗号分隔，例如：18800000,1100000,18810000,1120000</param>
        /// <param name="size">图片大小，用宽长表示，例如400,400表示长和宽都为400个象素。</param>
        /// <param name="dpi">每英寸象素数，可以省略</param>
        /// <param name="imageSR">图片所采用的坐标参考系统，如果为空的话，认为和地图坐标一致</param>
        /// <param name="bboxSR">地图范围坐标系统，如果为空，则认为和地图坐标一致</param>
        /// <param name="format">查询图片格式如png</param>
        /// <param name="layerDefs">图层定义：对图层做一个过滤操作，只返回符合条件的要素等</param>
        /// <param name="layers">实际显示的图层,如果为空，则显示所有图层。当layers参数的值为： show:layer 则表示只有指定图层可见，其他图层隐藏，如果为hide:layer表示指定图层隐藏，其他图层显示，参数中的layer为图层ID.</param>
        /// <param name="transparent">是否透明，true：底图会保留，false；地图将底部的所有图层全部重绘，底图将看不见，默认为：true</param>
        /// <param name="time">时间范围，如果有时态数据，可以根据时间过滤</param>
        /// <param name="layerTimeOptions">图层处理时间选项：描述了图层使用时间（startTime,endTime),如果没有该参数，则使用time的时间</param>
        /// <param name="dynamicLayers">动态图层定义</param>
        /// <param name="gdbVersion">如果有数据版本，可以改参数设置数据库版本</param>
        /// <param name="mapScale">设置地图的比例尺（1:mapScale),如果没有改参数，则用bbox和size计算默认比例尺</param>
        /// <param name="annotation">true：标注和图像在一起返回，false；标注和图像将分别返回。</param>
        /// <param name="disableCache">是否允许读取缓存：true:不使用缓存，直接请求数据库。默认：false:</param>
        /// <param name="token">授权码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/export?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}&token={token}")]
        Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format,
            string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers,
            string gdbVersion, string mapScale, string annotation, string disableCache, string token);

        /// <summary>
        /// WMS地图服务实现
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="wms">wms目前只支持1.1.1版本，固定参数wms</param>
        /// <param name="request">请求，目前只支持GetMap</param>
        /// <param name="version">版本目前只支持1.1.1</param>
        /// <param name="format">响应的格式，目前支持image/png,image/jpeg,image/gif</param>
        /// <param name="layers">图层ID列表，多个图层用","分隔，图层ID从0开始</param>
        /// <param name="styles">配置的固定参数，不起作用，忽略</param>
        /// <param name="bbox">查询的范围,用左下角x,左下角y,右上角x,又上角y组成，例如：18300000,1300000,18310000,1310000</param>
        /// <param name="crs">配置的固定参数，不起作用，忽略</param>
        /// <param name="width">图片的宽度，默认256</param>
        /// <param name="height">图片的高度，默认256</param>
        /// <param name="transparent">当值为true是，值为空的地方背景色是透明的，false：背景色公用</param>
        /// <param name="bgcolor">设置背景参数，当transparent为false时有效，背景色取值为：0xRRGGBB </param>
        /// <param name="time">配置的固定参数，不起作用，忽略</param>
        /// <param name="elevation">配置的固定参数，不起作用，忽略</param>
        /// <param name="size">查询的检索，这非常重要，决定了WMS接口性能的好坏，如果不设置，将检索整个图层</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "WMS/{mapServerName}?service={wms}&request={request}&version={version}&format={format}&layers={layers}&styles={styles}&bbox={bbox}&crs={crs}&width={width}&height={height}&transparent={transparent}&bgcolor={bgcolor}&time={time}&elevation={elevation}&size={size}")]
        Stream WMS(string mapServerName, string wms, string request, string version, string format, string layers, string styles, string bbox, string crs, string width, string height, string transparent, string bgcolor, string time, string elevation, string size);

        /// <summary> 
        /// 更新SFSNumber字段值
        /// </summary>
        /// <param name="layerName">要素名</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateSFSNumberOnTime?layerName={layerName}", ResponseFormat = WebMessageFormat.Json)]
        string UpdateSFSNumberOnTime(string layerName);

        /// <summary> 
        /// 更新是否允许上报井盖到台账
        /// </summary>
        /// <param name="layerName">要素名</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateSFSArea?layerName={layerName}", ResponseFormat = WebMessageFormat.Json)]
        string UpdateSFSArea(string layerName);

        /// <summary>
        /// userID comes from the path segment, not the query string. Every other filter except
        /// notStartTime is a string. notStartTime is an int, so the query string converter must
        /// parse it before the operation runs, and a value that is not a valid integer makes the
        /// request fail at binding. The filter set matches
        /// GetEquipmentMaintenanceScheduleTasksForXFS below without deviceID, feedBackState and id,
        /// so a client can send the same filter values to both calls.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/GetTaskBoxStateNumForXFS?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&notStartTime={notStartTime}&typeValve={typeValve}&pageType={pageType}&taskField={taskField}&isFangshui={isFangshui}")]
        [Description("设备养护-获取任务数量")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<TelnoDex.EventItemState> GetTaskBoxStateNumForXFS(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode,int notStartTime, string typeValve, string pageType, string taskField, string isFangshui);

        /// <summary>
        /// Shares the Maintenance/{userID}/ prefix and the filter set of GetTaskBoxStateNumForXFS,
        /// adding deviceID, feedBackState and id. notStartTime again binds as an int, while the
        /// rest stay strings. The POST operation below, on Maintenance/{userID}/ScheduleTasks,
        /// returns the same Results of ScheduleTask but reads its conditions from a raw request
        /// Stream, which is how a caller avoids putting this long filter list in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Maintenance/{userID}/ScheduleTasksForXFS?planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&id={id}&typeValve={typeValve}&pageType={pageType}&taskField={taskField}&isFangshui={isFangshui}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasksForXFS(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve, string pageType, string taskField, string isFangshui);

        /// <summary>
        /// 前台查询的任务信息
        /// </summary>
        /// <param name="request">查询条件</param>
        /// <param name="userID">当前用户</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/ScheduleTasks")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasksForXFSPOST(Stream request, string userID);


        /// <summary>
        /// POST with one complex parameter, so the request body is deserialized into
        /// Model.UploadModal, while name binds from the query string. With BodyStyle left at its
        /// Bare default, the body must be the UploadModal object itself, not wrapped in a data
        /// property. No ResponseFormat is given, so the returned string follows the WCF default
        /// format and endpoint configuration.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UploadXFSQrcode?name={name}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        string UploadXFSQrcode(Model.UploadModal data, string name);

        /// <summary>
        /// 导出xfs二维码
        /// </summary>
        /// <param name="userID">当前用户</param>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向：asc,desc</param>
        /// <param name="bizName">业务名</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="station">岗位</param>
        /// <param name="area">区域</param>
        /// <param name="planStatus">计划状态：0,全部;1,计划中;2,已计划;3,已关闭;4,已完结;</param>
        /// <param name="useStatus">使用状态：0,全部;1,未完成;2,已完成</param>
        /// <param name="taskInfo">条件查询内容</param>
        /// <param name="typeValve">阀门类型</param>
        /// <param name="filter">条件过滤</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Maintenance/{userID}/ExportXFSQrcode?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&typeValve={typeValve}&filter={filter}&hasCode={hasCode}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Stream ExportXFSQrcode(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter, string hasCode);

        /// <summary>
        /// 区使用性质类别
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetNatureOfUseKind")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<string> GetNatureOfUseKind();
        /// <summary>
        /// 获取匹配情况
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Statistics/GetMatchingSituationKind")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Results<string> GetMatchingSituationKind();
        /// <summary>
        /// 统一身份认证-获取用户信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getUserInfo?token={token}", ResponseFormat = WebMessageFormat.Json)]
        List<Model.UserInfoLogin> GetUserInfo(string token);

        /// <summary>
        /// The single literal segment GetWebSiteConfig could also match the {mapServerName}
        /// template of GetMapInfo. WCF's UriTemplate matching prefers a literal segment over a
        /// variable one, so this route wins, and renaming it to a different literal keeps that
        /// behavior. Because it returns Message, the serializer does not run, and the Json
        /// ResponseFormat has no effect on what the implementation writes. isShowAllMenu is a
        /// string, not a bool, so any text binds without conversion errors.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWebSiteConfig?client={client}&token={token}&isShowAllMenu={isShowAllMenu}", ResponseFormat = WebMessageFormat.Json)]
        Message GetWebSiteConfig(string client, string token,string isShowAllMenu);

        /// <summary>
        /// 门户->子系统用户信息同步（为了获取app的权限等）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncUserForSonSystem", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SyncUserForSonSystem();
        /// <summary>
        /// 生成设备/阀门维保计划，每一条生成，暂时弃用用
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "MaintainEquipRuningLife?mapName={mapName}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status MaintainEquipRuningLife(string mapName);

        /// <summary>
        /// 新巡检图-统计查询
        /// </summary>
        /// <param name="parentID">区域ID</param>
        /// <param name="areaType">区域类型：公司名、部门名、或者小类</param>     
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetPCStatisticsInfo?parentID={parentID}&areaType={areaType}&dateFrom={dateFrom}&dateTo={dateTo}",
           ResponseFormat = WebMessageFormat.Json)]
        Results<Model.PCStatisticsModel> GetPCStatisticsInfo(string parentID, string areaType, string dateFrom, string dateTo);

        /// <summary>
        /// 新巡检图-统计查询详细数据
        /// </summary>
        /// <param name="parentID">区域ID</param>
        /// <param name="areaType">区域类型：公司名、部门名、或者小类</param>  
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">分页第几页</param>
        /// <param name="areaName">所属区域</param>
        /// <param name="state">流程状态</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetPCStatisticsDetailInfo?parentID={parentID}&areaType={areaType}&dateFrom={dateFrom}&dateTo={dateTo}&areaName={areaName}&state={state}&type={type}&pageSize={pageSize}&pageIndex={pageIndex}",
           ResponseFormat = WebMessageFormat.Json)]
        Results<TelnoDex.AccountModel> GetPCStatisticsDetailInfo(string parentID, string areaType, string dateFrom, string dateTo, string areaName, string state, string type, int pageSize, int pageIndex);

        /// <summary>
        /// 更新巡检历史记录表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePatrolPlanHistory", ResponseFormat = WebMessageFormat.Json)]
        string UpdatePatrolPlanHistory();

        /// <summary>
        /// 消火栓反馈同步
        /// </summary> 
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncHydrantsFeedBack?startTime={startTime}&endTime={endTime}&isAll={isAll}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SyncHydrantsFeedBack(string startTime, string endTime, string isAll);
        /// <summary>
        /// 同步管理单位到本地数据库
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncGroupsAndUserForDaData", ResponseFormat = WebMessageFormat.Json)]
        string SyncGroupsAndUserForDaData();
        /// <summary>
        /// 从owner数据库到业务数据库
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SyncGroupsAndUserForLocal", ResponseFormat = WebMessageFormat.Json)]
        string SyncGroupsAndUserForLocal();
        /// <summary>
        /// 获取复核记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userId"></param>
        /// <param name="recheckMan"></param>
        /// <param name="recheckDateFrom"></param>
        /// <param name="recheckDateTo"></param>
        /// <param name="isRecheck"></param>
        /// <param name="isGIS"></param>
        /// <param name="reportMan">上报人</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGISBoxWithPaging_JN?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&dateFrom={dateFrom}&dateTo={dateTo}&userId={userId}&recheckMan={recheckMan}&recheckDateFrom={recheckDateFrom}&recheckDateTo={recheckDateTo}&isRecheck={isRecheck}&isGIS={isGIS}&reportMan={reportMan}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseRecheck> GetGISBoxWithPaging_JN(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string dateFrom, string dateTo, string userId, string recheckMan, string recheckDateFrom, string recheckDateTo, string isRecheck, string isGIS, string reportMan);
        /// <summary>
        /// 获取GIS统计上报的复核率
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userId"></param>
        /// <param name="reportMan"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGisRecheck?sysType={sysType}&eventType={eventType}&dateFrom={dateFrom}&dateTo={dateTo}&userId={userId}&reportMan={reportMan}", ResponseFormat = WebMessageFormat.Json)]
        Results<ReviewRate> GetGisRecheck(string sysType, string eventType, string dateFrom, string dateTo, string userId, string reportMan);

        /// <summary>
        /// 删除阀门操作记录
        /// </summary>
        /// <param name="recordId">记录ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteValveStateChangeRecord?recordId={recordId}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status DeleteValveStateChangeRecord(string recordId);

        /// <summary>
        /// 获取阀门操作记录
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetValveStateChangeRecord?caseNo={caseNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.ValveStateChangeRecord> GetValveStateChangeRecord(string caseNo);
        /// <summary>
        /// 获取区域信息
        /// </summary>
        /// <param name="userID">当前用户</param>
        /// <param name="areaType">此参数已废弃</param>
        /// <param name="flag">是否分页</param>
        /// <param name="AreaIDs">区域 id集合</param>
        /// <param name="findNoExist">区域 id集合</param>
        /// <param name="station">岗位</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchAreaList_JN?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&areaType={areaType}&flag={flag}&AreaIDs={AreaIDs}&findNoExist={findNoExist}&station={station}")]
        [CityOperationInterceptor(InterceptionType.Runtime)]
        Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.AreaInfo> FetchAreaList_JN(string pageSize, string pageIndex, string sortFields, string direction,string userID, string areaType, bool flag, string AreaIDs, bool findNoExist,string station);
    }
}
