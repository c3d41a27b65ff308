using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using MelveTec.WorkFlowDotNet;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;
using TordaNia.Code.Model;
using CityServer.Lawer;

namespace TordaNia
{
    /// <summary>
    /// 本文件试定位通用模块的REST服务接口定义文件
    /// </summary>
    [System.ServiceModel.ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface ICaseManageREST
    {
        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "CaseManage/test")]
        [CityOperationInterceptor(InterceptionType.All)]
        string test();

        #region 案件台账报表

        /// <summary>
        /// 管道维修台账(报表)
        /// </summary>
        /// <param name="pageSize">请求的数据分页数量值</param>
        /// <param name="pageIndex">请求的分页码值</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="dateFrom">起始日期1</param>
        /// <param name="dateTo">截至日期1</param>
        /// <param name="dateFrom1">起始日期2</param>
        /// <param name="dateTo1">截至日期2</param>
        /// <param name="department">管理部门</param>
        /// <param name="subDepart">分部</param>
        /// <param name="maintenanceType">维修类型</param>
        /// <param name="team">维修队伍</param>
        /// <param name="pipeSizeMin">管径起始</param>
        /// <param name="pipeSizeMax">管径结束</param>
        /// <param name="leakageArea">漏损区域</param>
        /// <param name="dateFromTD">停单起始时间</param>
        /// <param name="dateToTD">停单截止时间</param>
        /// <param name="dateFromPG">派工起始时间</param>
        /// <param name="dateToPG">派工截至时间</param>
        /// <param name="eventInfo">抢修地址或事故地点</param>
        /// <returns>管线维修台账报表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetPipelineAccountList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom1={dateFrom1}&dateTo1={dateTo1}&department={department}&subDepart={subDepart}&maintenanceType={maintenanceType}&team={team}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&leakageArea={leakageArea}&dateFromTD={dateFromTD}&dateToTD={dateToTD}&dateFromPG={dateFromPG}&dateToPG={dateToPG}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintenanceAccountInfo> GetPipelineAccountList(string pageSize, string pageIndex, string sortFields, string direction, string year,
               string month, string dateFrom, string dateTo, string dateFrom1, string dateTo1, string department, string subDepart,string maintenanceType,
                string team, string pipeSizeMin,string pipeSizeMax, string leakageArea, string dateFromTD, string dateToTD, string dateFromPG, string dateToPG, string eventInfo);

        /// <summary>
        /// 管道维修台账详情(报表导出)
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="dateFrom">起始日期1</param>
        /// <param name="dateTo">截至日期1</param>
        /// <param name="dateFrom1">起始日期2</param>
        /// <param name="dateTo1">截至日期2</param>
        /// <param name="department">管理部门</param>
        /// <param name="subDepart">分部</param>
        /// <param name="maintenanceType">维修类型</param>
        /// <param name="team">维修队伍</param>
        /// <param name="pipeSizeMin">管径起始</param>
        /// <param name="pipeSizeMax">管径结束</param>
        /// <param name="leakageArea">漏损区域</param>
        /// <param name="dateFromTD">停单起始时间</param>
        /// <param name="dateToTD">停单截止时间</param>
        /// <param name="dateFromPG">派工起始时间</param>
        /// <param name="dateToPG">派工截至时间</param>
        /// <param name="eventInfo">抢修地址或事故地点</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportPipelineAccountList?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom1={dateFrom1}&dateTo1={dateTo1}&department={department}&subDepart={subDepart}&maintenanceType={maintenanceType}&team={team}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&leakageArea={leakageArea}&dateFromTD={dateFromTD}&dateToTD={dateToTD}&dateFromPG={dateFromPG}&dateToPG={dateToPG}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintenanceAccountDetailInfo> ExportPipelineAccountList( string sortFields, string direction, string year,
               string month, string dateFrom, string dateTo, string dateFrom1, string dateTo1, string department, string subDepart, string maintenanceType,
                string team, string pipeSizeMin, string pipeSizeMax, string leakageArea, string dateFromTD, string dateToTD, string dateFromPG, string dateToPG, string eventInfo);

        /// <summary>
        /// 管道维修管理-维修工作单（分页显示）
        /// </summary>
        /// <param name="pageSize">请求的数据分页数量值</param>
        /// <param name="pageIndex">请求的分页码值</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <param name="dispatchDateFrom">派工开始时间</param>
        /// <param name="dispatchDateTo">派工截至时间</param>
        /// <param name="feedbackDateFrom">反馈起始时间</param>
        /// <param name="feedbackDateTo">反馈截至时间</param>
        /// <param name="recoveryDateFrom">停气起始时间</param>
        /// <param name="recoveryDateTo">停气截至时间</param>
        /// <param name="fillDateFrom">复工起始时间</param>
        /// <param name="fillDateTo">复工截至时间</param>
        /// <param name="visaDateFrom">销单起始时间</param>
        /// <param name="visaDateTo">销单截至时间</param>
        /// <param name="feedbackMan">反馈人</param>
        /// <param name="caseStatus">案件状态</param>
        /// <param name="orderState">退单状态</param>
        /// <param name="tubeStock">棒存否</param>
        /// <param name="pipeDiameterMin">管径起始</param>
        /// <param name="pipeDiameterMax">管径截止</param>
        /// <param name="department">管理部门</param>
        /// <param name="maintainType">维修类型</param>
        /// <param name="reportWay">上报方式</param>
        /// <param name="leakageArea">漏损区域</param>
        /// <param name="leakageReason">漏损原因</param>
        /// <param name="attachmentTeam">维修队伍</param>
        /// <param name="eventInfo">抢修地址或事故地点</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetPipeMaintenanceCaseListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&feedbackDateFrom={feedbackDateFrom}&feedbackDateTo={feedbackDateTo}&recoveryDateFrom={recoveryDateFrom}&recoveryDateTo={recoveryDateTo}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&visaDateFrom={visaDateFrom}&visaDateTo={visaDateTo}&feedbackMan={feedbackMan}&caseStatus={caseStatus}&orderState={orderState}&tubeStock={tubeStock}&pipeDiameterMin={pipeDiameterMin}&pipeDiameterMax={pipeDiameterMax}&department={department}&maintainType={maintainType}&reportWay={reportWay}&leakageArea={leakageArea}&leakageReason={leakageReason}&attachmentTeam={attachmentTeam}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PipeMaintenanceCaseOverviewInfo> GetPipeMaintenanceCaseListWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
           string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo, string recoveryDateFrom, string recoveryDateTo,
            string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus, string orderState,
            string tubeStock, string pipeDiameterMin, string pipeDiameterMax, string department, string maintainType, string reportWay, string leakageArea,
            string leakageReason, string attachmentTeam, string eventInfo);

        /// <summary>
        /// 管道维修工作单列表导出(Excel)
        /// </summary>
        /// <param name="dispatchDateFrom">派工开始时间</param>
        /// <param name="dispatchDateTo">派工截至时间</param>
        /// <param name="feedbackDateFrom">反馈起始时间</param>
        /// <param name="feedbackDateTo">反馈截至时间</param>
        /// <param name="recoveryDateFrom">停气起始时间</param>
        /// <param name="recoveryDateTo">停气截至时间</param>
        /// <param name="fillDateFrom">复工起始时间</param>
        /// <param name="fillDateTo">复工截至时间</param>
        /// <param name="visaDateFrom">销单起始时间</param>
        /// <param name="visaDateTo">销单截至时间</param>
        /// <param name="feedbackMan">反馈人</param>
        /// <param name="caseStatus">案件状态</param>
        /// <param name="orderState">退单状态</param>
        /// <param name="tubeStock">棒存否</param>
        /// <param name="pipeDiameterMin">管径起始</param>
        /// <param name="pipeDiameterMax">管径截止</param>
        /// <param name="department">管理部门</param>
        /// <param name="maintainType">维修类型</param>
        /// <param name="reportWay">上报方式</param>
        /// <param name="leakageArea">漏损区域</param>
        /// <param name="leakageReason">漏损原因</param>
        /// <param name="attachmentTeam">维修队伍</param>
        /// <param name="eventInfo">抢修地址或事故地点</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportPipeMaintenanceCaseListInfo?dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&feedbackDateFrom={feedbackDateFrom}&feedbackDateTo={feedbackDateTo}&recoveryDateFrom={recoveryDateFrom}&recoveryDateTo={recoveryDateTo}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&visaDateFrom={visaDateFrom}&visaDateTo={visaDateTo}&feedbackMan={feedbackMan}&caseStatus={caseStatus}&orderState={orderState}&tubeStock={tubeStock}&pipeDiameterMin={pipeDiameterMin}&pipeDiameterMax={pipeDiameterMax}&department={department}&maintainType={maintainType}&reportWay={reportWay}&leakageArea={leakageArea}&leakageReason={leakageReason}&attachmentTeam={attachmentTeam}&eventInfo={eventInfo}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportPipeMaintenanceCaseListInfo(string sortFields, string direction,
           string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo, string recoveryDateFrom, string recoveryDateTo,
           string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus, string orderState,
           string tubeStock, string pipeDiameterMin, string pipeDiameterMax, string department, string maintainType, string reportWay, string leakageArea,
           string leakageReason, string attachmentTeam, string eventInfo);

        /// <summary>
        /// 管道维修工作单导出(Excel)
        /// </summary>
        /// <param name="dispatchDateFrom">派工开始时间</param>
        /// <param name="dispatchDateTo">派工截至时间</param>
        /// <param name="feedbackDateFrom">反馈起始时间</param>
        /// <param name="feedbackDateTo">反馈截至时间</param>
        /// <param name="recoveryDateFrom">停气起始时间</param>
        /// <param name="recoveryDateTo">停气截至时间</param>
        /// <param name="fillDateFrom">复工起始时间</param>
        /// <param name="fillDateTo">复工截至时间</param>
        /// <param name="visaDateFrom">销单起始时间</param>
        /// <param name="visaDateTo">销单截至时间</param>
        /// <param name="feedbackMan">反馈人</param>
        /// <param name="caseStatus">案件状态</param>
        /// <param name="orderState">退单状态</param>
        /// <param name="tubeStock">棒存否</param>
        /// <param name="pipeDiameterMin">管径起始</param>
        /// <param name="pipeDiameterMax">管径截止</param>
        /// <param name="department">管理部门</param>
        /// <param name="maintainType">维修类型</param>
        /// <param name="reportWay">上报方式</param>
        /// <param name="leakageArea">漏损区域</param>
        /// <param name="leakageReason">漏损原因</param>
        /// <param name="attachmentTeam">维修队伍</param>
        /// <param name="eventInfo">抢修地址或事故地点</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportPipeMaintenanceWorkSheetListInfo?dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&feedbackDateFrom={feedbackDateFrom}&feedbackDateTo={feedbackDateTo}&recoveryDateFrom={recoveryDateFrom}&recoveryDateTo={recoveryDateTo}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&visaDateFrom={visaDateFrom}&visaDateTo={visaDateTo}&feedbackMan={feedbackMan}&caseStatus={caseStatus}&orderState={orderState}&tubeStock={tubeStock}&pipeDiameterMin={pipeDiameterMin}&pipeDiameterMax={pipeDiameterMax}&department={department}&maintainType={maintainType}&reportWay={reportWay}&leakageArea={leakageArea}&leakageReason={leakageReason}&attachmentTeam={attachmentTeam}&eventInfo={eventInfo}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportPipeMaintenanceWorkSheetListInfo(string sortFields, string direction,
          string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo, string recoveryDateFrom, string recoveryDateTo,
          string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus, string orderState,
          string tubeStock, string pipeDiameterMin, string pipeDiameterMax, string department, string maintainType, string reportWay, string leakageArea,
          string leakageReason, string attachmentTeam, string eventInfo);
        #endregion
        
        #region 已办列表
        /// <summary>
        /// 已办箱
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">请求的数据分页数量值</param>
        /// <param name="pageIndex">请求的分页码值</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <param name="sysType">系统标志</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">事件大类型</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件名称</param>
        /// <param name="dateFrom">业务起始日期</param>
        /// <param name="dateTo">业务结束日期</param>
        /// <param name="caseStatus">案件状态</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "PipeMaintenanceEventDoneBox?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&flowName={flowName}&flowNodeName={flowNodeName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&caseStatus={caseStatus}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<CaseItem_JN> GetPipeMaintenanceEventDoneBox(string userID,
             string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string flowName,
            string flowNodeName, string eventState, string eventInfo,
            string dateFrom, string dateTo,string caseStatus);

        /// <summary>
        /// 导出已办数据至excel
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统标志</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">事件大类型</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="caseStatus">案件状态</param>
        /// <param name="eventInfo">事件名称</param>
        /// <param name="dateFrom">业务起始日期</param>
        /// <param name="dateTo">业务结束日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportDoneBox?userID={userID}&sysType={sysType}&eventType={eventType}&businessType={businessType}&flowName={flowName}&flowNodeName={flowNodeName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&caseStatus={caseStatus}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportDoneBox(string sortFields, string direction,
            string userID, string sysType, string eventType, string businessType, string flowName,
            string flowNodeName, string eventState, string eventInfo,
            string dateFrom, string dateTo, string caseStatus);
        #endregion

        #region 统计报表
        /// <summary>
        /// 安全运行保障绩效统计分析
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="dept">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetMaintainAssessMangeInfo?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintainAssessModel> GetMaintainAssessMangeInfo(
          string dateFrom, string dateTo, string dept);

        /// <summary>
        /// 安全运行保障绩效统计分析(按部门、类型统计)
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="dept">部门</param>
        /// <param name="assess">保障类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetMaintainAssessMangeInfoAL?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}&assess={assess}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintainAssessModel> GetMaintainAssessMangeInfoAL(string dateFrom, string dateTo, string dept,string assess,string timeType);

        /// <summary>
        /// 安全运行保障绩效统计分析(按部门、类型统计)
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="dept">部门</param>
        /// <param name="assess">保障类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetMaintainAssessMangeInfoJL?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}&assess={assess}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintainAssessModel> GetMaintainAssessMangeInfoJL(string dateFrom, string dateTo, string dept, string assess, string timeType);

        /// <summary>
        /// 安全运行保障绩效统计分析(单击详情)
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetMaintainAssessEventInfoJL?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&sort={sort}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventModal> GetMaintainAssessEventInfoJL(string pageSize, string pageIndex, string sortFields, string direction,
          string dateFrom, string dateTo, string sort);

        /// <summary>
        /// 安全运行保障绩效统计分析返回施工部门列表
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetMaintainDept?flowName={flowName}&assess={assess}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetMaintainDept(string flowName, string assess);

        /// <summary>
        /// 安全运行保障绩效统计分析(管线维修、管线隐患、管道停气)-单击详情列表
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">站点</param>
        /// <param name="sort">单位</param>
        /// <param name="timely">是否及时</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetPipeCaseListInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&sort={sort}&flowName={flowName}&assess={assess}&timely={timely}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PipeMaintenanceCaseOverviewInfo> GetPipeCaseListInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
        string dateFrom, string dateTo, string station, string sort, string flowName, string assess, string timely,string timeType);

        /// <summary>
        /// 安全运行保障绩效统计分析(阀井维修保障)
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="dept">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetGateAssessMangeInfo?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintainAssessModel> GetGateAssessMangeInfo(
          string dateFrom, string dateTo, string dept);

        /// <summary>
        /// 安全运行保障绩效统计分析(阀井维修保障)-列表详情
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">站点</param>
        /// <param name="sort">单位</param>
        /// <param name="timely">是否及时</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetGateCaseListInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&sort={sort}&flowName={flowName}&eventType={eventType}&timely={timely}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PipeMaintenanceCaseOverviewInfo> GetGateCaseListInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
        string dateFrom, string dateTo, string station, string sort, string flowName, string eventType,string timely);

        /// <summary>
        /// 安全运行保障绩效统计分析(附属设施保障)
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="dept">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetAffiliateFacilitieMangeInfo?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintainAssessModel> GetAffiliateFacilitieMangeInfo(
          string dateFrom, string dateTo, string dept);

        /// <summary>
        /// 安全运行保障绩效统计分析(附属设施保障)-列表详情
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">站点</param>
        /// <param name="sort">单位</param>
        /// <param name="timely">是否及时</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetFacilitieListInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&sort={sort}&flowName={flowName}&timely={timely}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PipeMaintenanceCaseOverviewInfo> GetFacilitieListInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
        string dateFrom, string dateTo, string station, string sort, string flowName,string timely);

        /// <summary>
        /// 安全运行保障绩效统计分析(调压设施保障)
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="dept">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetPipeTransforMangeInfo?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PipeMangeModel> GetPipeTransforMangeInfo(string dateFrom, string dateTo, string dept);

        /// <summary>
        /// 安全运行保障绩效统计分析(管道维修保障-列表)
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">站点</param>
        /// <param name="sort">单位</param>
        /// <param name="timely">是否及时</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "StaticManage/GetPipeListInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&sort={sort}&flowName={flowName}&timely={timely}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PipeMaintenanceCaseOverviewInfo> GetPipeListInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
        string dateFrom, string dateTo, string station, string sort, string flowName,string timely);
        #endregion

        #region 材料上报
        /// <summary>
        /// 材料领用
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "FetchProcessingMaterial?caseNo={caseNo}&flowName={flowName}&user={user}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaterialInfo> FetchProcessingMaterial(string caseNo, string flowName, string user);

        /// <summary>
        /// 材料退料
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "FetchReceivedMaterial?caseNo={caseNo}&flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaterialInfo> FetchReceivedMaterial(string caseNo, string flowName);

        /// <summary>
        /// 退、领料确认
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="infos"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [Description("确认领料情况")]
        [OperationContract]
        [WebInvoke(Method = "POST",
           UriTemplate = "PostConfirmMaterials?caseNo={caseNo}&state={state}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status PostConfirmMaterials(string caseNo, System.Collections.Generic.List<MaterialInfo> infos, string state);

        /// <summary>
        /// 查询库存材料
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "FetchMaterialKu")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaterialInfo> FetchMaterialKu();

        /// <summary>
        /// 实际使用材料
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "FetchUsedMaterials?caseNo={caseNo}&flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaterialInfo> FetchUsedMaterials(string caseNo,string flowName);

        /// <summary>
        /// 提交材料
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="materials"></param>
        /// <returns>操作状态</returns>
        [Description("上报材料使用情况")]
        [OperationContract]
        [WebInvoke(Method = "POST",
           UriTemplate = "PostMaterials?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status PostMaterials(string caseNo, MaterialInfo materials);

        /// <summary>
        /// 实际使用材料(分页显示列表)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="flowName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <param name="texture"></param>
        /// <param name="spec"></param>
        /// <param name="num"></param>
        /// <param name="supplyMode"></param>
        /// <param name="eventInfo"></param>
        /// <param name="leakageArea"></param>
        /// <param name="firm"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="team"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "FetchUsedMaterialsWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&flowName={flowName}&dateFrom={dateFrom}&dateTo={dateTo}&type={type}&texture={texture}&spec={spec}&num={num}&supplyMode={supplyMode}&eventInfo={eventInfo}&leakageArea={leakageArea}&firm={firm}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&maintenanceType={maintenanceType}&team={team}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaterialInfo> FetchUsedMaterialsWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string flowName,
             string dateFrom, string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string leakageArea,
             string firm, string pipeSizeMin, string pipeSizeMax, string maintenanceType, string team);

        /// <summary>
        /// 实际使用材料(分页显示列表)
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="flowName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <param name="texture"></param>
        /// <param name="spec"></param>
        /// <param name="num"></param>
        /// <param name="supplyMode"></param>
        /// <param name="eventInfo"></param>
        /// <param name="leakageArea"></param>
        /// <param name="firm"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="flag"></param>
        /// <param name="team"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportUsedMaterialsInfo?sortFields={sortFields}&direction={direction}&flowName={flowName}&dateFrom={dateFrom}&dateTo={dateTo}&type={type}&texture={texture}&spec={spec}&num={num}&supplyMode={supplyMode}&eventInfo={eventInfo}&leakageArea={leakageArea}&firm={firm}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&maintenanceType={maintenanceType}&flag={flag}&team={team}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportUsedMaterialsInfo(string sortFields, string direction, string flowName,
             string dateFrom, string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string leakageArea,
             string firm, string pipeSizeMin, string pipeSizeMax, string maintenanceType,string flag,string team);

        /// <summary>
        /// Looks up values by a flow name and a field name, both taken from the query string, and
        /// returns them as a string list wrapped in Results. The route has no CaseManage/ prefix,
        /// so it resolves directly under the endpoint's base address, like the other material
        /// operations in this region.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetFieldValueFromTable?flowName={flowName}&fieldName={fieldName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetFieldValueFromTable(string flowName, string fieldName);

        /// <summary>
        /// 领料or退料 材料情况录入
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="eventID"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        [Description("领料or退料 材料情况录入")]
        [OperationContract]
        [WebInvoke(Method = "POST",
           UriTemplate = "PostGetOrBackMaterials?flowName={flowName}&eventID={eventID}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status PostGetOrBackMaterials(string flowName,string eventID,System.Collections.Generic.List<MaterialInfo> infos);

        /// <summary>
        /// 完工后退料信息关闭
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="eventID"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
           UriTemplate = "closeMaterialsList?flowName={flowName}&eventID={eventID}&userID={userID}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status closeMaterialsList(string flowName, string eventID, System.Collections.Generic.List<MaterialInfo> infos, string userID);

        #endregion

        #region 停气统计

        /// <summary>
        /// 查询停气工单（分页）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="visaDateFrom"></param>
        /// <param name="visaDateTo"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="caseState"></param>
        /// <param name="leakUnit"></param>
        /// <param name="reportType"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetWaterLeakCaseListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&reportDateFrom={reportDateFrom}&reportDateTo={reportDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&visaDateFrom={visaDateFrom}&visaDateTo={visaDateTo}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&caseStatus={caseStatus}&caseState={caseState}&leakUnit={leakUnit}&reportType={reportType}&maintenanceType={maintenanceType}&leakageReason={leakageReason}&pipeDiameterMin={pipeDiameterMin}&pipeDiameterMax={pipeDiameterMax}&material={material}&leakageArea={leakageArea}&attachmentTeam={attachmentTeam}&eventInfo={eventInfo}&isWork={isWork}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<WaterLeakCaseOverviewInfo> GetWaterLeakCaseListWithPaging(
            string pageSize, string pageIndex, string sortFields, string direction,
         string reportDateFrom, string reportDateTo, string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo,
          string fillDateFrom, string fillDateTo, string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType,
        string leakageReason, string pipeDiameterMin, string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, string eventInfo,string isWork);

        /// <summary>
        /// 查询停气工单详情(2015-9-11)(报表导出)
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="visaDateFrom"></param>
        /// <param name="visaDateTo"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="caseState"></param>
        /// <param name="leakUnit"></param>
        /// <param name="reportType"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportWaterLeakCaseListInfo?reportDateFrom={reportDateFrom}&reportDateTo={reportDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&visaDateFrom={visaDateFrom}&visaDateTo={visaDateTo}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&caseStatus={caseStatus}&caseState={caseState}&leakUnit={leakUnit}&reportType={reportType}&maintenanceType={maintenanceType}&leakageReason={leakageReason}&pipeDiameterMin={pipeDiameterMin}&pipeDiameterMax={pipeDiameterMax}&material={material}&leakageArea={leakageArea}&attachmentTeam={attachmentTeam}&eventInfo={eventInfo}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportWaterLeakCaseListInfo(string sortFields, string direction,
            string reportDateFrom, string reportDateTo, string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo,
            string fillDateFrom, string fillDateTo, string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType,
            string leakageReason, string pipeDiameterMin, string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, string eventInfo);

        /// <summary>
        /// 导出停气工作单(报表导出)
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="visaDateFrom"></param>
        /// <param name="visaDateTo"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="caseState"></param>
        /// <param name="leakUnit"></param>
        /// <param name="reportType"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportWaterLeakWorkSheetListInfo?reportDateFrom={reportDateFrom}&reportDateTo={reportDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&visaDateFrom={visaDateFrom}&visaDateTo={visaDateTo}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&caseStatus={caseStatus}&caseState={caseState}&leakUnit={leakUnit}&reportType={reportType}&maintenanceType={maintenanceType}&leakageReason={leakageReason}&pipeDiameterMin={pipeDiameterMin}&pipeDiameterMax={pipeDiameterMax}&material={material}&leakageArea={leakageArea}&attachmentTeam={attachmentTeam}&eventInfo={eventInfo}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportWaterLeakWorkSheetListInfo(string sortFields, string direction,
            string reportDateFrom, string reportDateTo, string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo,
            string fillDateFrom, string fillDateTo, string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType,
            string leakageReason, string pipeDiameterMin, string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, string eventInfo);

        /// <summary>
        /// 查询各状态停气工单个数
        /// </summary>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="visaDateFrom"></param>
        /// <param name="visaDateTo"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="caseState"></param>
        /// <param name="leakUnit"></param>
        /// <param name="reportType"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetWaterLeakCaseListStateNum?reportDateFrom={reportDateFrom}&reportDateTo={reportDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&visaDateFrom={visaDateFrom}&visaDateTo={visaDateTo}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&caseStatus={caseStatus}&caseState={caseState}&leakUnit={leakUnit}&reportType={reportType}&maintenanceType={maintenanceType}&leakageReason={leakageReason}&pipeDiameterMin={pipeDiameterMin}&pipeDiameterMax={pipeDiameterMax}&material={material}&leakageArea={leakageArea}&attachmentTeam={attachmentTeam}&eventInfo={eventInfo}&isWork={isWork}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventItemState> GetWaterLeakCaseListStateNum(
     string reportDateFrom, string reportDateTo, string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo,
      string fillDateFrom, string fillDateTo, string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType,
    string leakageReason, string pipeDiameterMin, string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, string eventInfo, string isWork);

        #endregion

        #region 暗漏检测台账信息

        /// <summary>
        /// 暗漏检测台账(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="faultType"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakDepartment"></param>
        /// <param name="taskInfo"></param>
        /// <returns>暗漏检测</returns>
        [Description("暗漏检测台账")]
        [OperationContract]
        [WebInvoke(Method = "GET",
          UriTemplate = "GetDarkLeakDetectionAccountList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&faultType={faultType}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&maintenanceType={maintenanceType}&leakDepartment={leakDepartment}&taskInfo={taskInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<leakDetectInfo> GetDarkLeakDetectionAccountList(string pageSize, string pageIndex,
          string sortFields, string direction, string year, string month, string dateFrom,
            string dateTo, string faultType, string pipeSizeMin, string pipeSizeMax, string maintenanceType, string leakDepartment,
            string taskInfo);

        /// <summary>
        /// Export partner of GetDarkLeakDetectionAccountList: it takes the same twelve filters in
        /// the same order, but without pageSize and pageIndex, so it applies the filters a user has
        /// been paging through. Unlike the many exports that return Results&lt;string&gt;, it
        /// returns the same leakDetectInfo element type as the paged list. Any change to the list's
        /// filters should be mirrored in both the signature and the template here, or the export
        /// and the screen will disagree.
        /// </summary>
        [Description("导出暗漏检测台账")]
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "ExportDarkLeakDetectionAccountList?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&faultType={faultType}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&maintenanceType={maintenanceType}&leakDepartment={leakDepartment}&taskInfo={taskInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<leakDetectInfo> ExportDarkLeakDetectionAccountList(string sortFields, string direction, string year, string month, string dateFrom,
           string dateTo, string faultType, string pipeSizeMin, string pipeSizeMax, string maintenanceType, string leakDepartment,
           string taskInfo);

        #endregion

        #region 事件工单过程统计报表
        /// <summary>
        /// 事件工单过程统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="leakageArea"></param>
        /// <param name="leakageUnit"></param>
        /// <returns></returns>
        [Description("事件工单过程统计报表")]
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetEventOrderStatisticReport?dateFrom={dateFrom}&dateTo={dateTo}&leakageArea={leakageArea}&leakageUnit={leakageUnit}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventOrderStatisticSumInfo> GetEventOrderStatisticReport(
          string dateFrom, string dateTo, string leakageArea, string leakageUnit);


        /// <summary>
        /// Takes exactly the four filters of GetEventOrderStatisticReport, so an export can be
        /// requested with the same inputs that produced the on-screen summary. It returns
        /// Results&lt;string&gt; rather than the EventOrderStatisticSumInfo rows the report
        /// operation returns.
        /// </summary>
        [Description("导出事件工单过程统计报表")]
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetEventOrderStatisticReportExportUrl?dateFrom={dateFrom}&dateTo={dateTo}&leakageArea={leakageArea}&leakageUnit={leakageUnit}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetEventOrderStatisticReportExportUrl(
            string dateFrom, string dateTo, string leakageArea, string leakageUnit);


        /// <summary>
        /// Drill-down for the event order statistics: it takes an extra param value ahead of the
        /// report's four filters and returns WaterLeakCaseOverviewInfo, the same row type as
        /// GetWaterLeakCaseListWithPaging. Its signature has no pageSize or pageIndex, so no paging
        /// inputs reach the implementation from this route.
        /// </summary>
        [Description("事件工单过程统计报表详情")]
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetEventOrderStatisticDatailInfo?param={param}&dateFrom={dateFrom}&dateTo={dateTo}&leakageArea={leakageArea}&leakageUnit={leakageUnit}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<WaterLeakCaseOverviewInfo> GetEventOrderStatisticDatailInfo(
            string param, string dateFrom, string dateTo, string leakageArea, string leakageUnit);


        /// <summary>
        /// Export partner of GetEventOrderStatisticDatailInfo, with the same five inputs in the
        /// same order. The two routes should stay in step so the exported detail matches what the
        /// drill-down showed. Like the report export above, it answers with Results&lt;string&gt;
        /// instead of the detail rows.
        /// </summary>
        [Description("导出事件工单过程统计报表详情")]
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetEventOrderStatisticDatailInfoExportUrl?param={param}&dateFrom={dateFrom}&dateTo={dateTo}&leakageArea={leakageArea}&leakageUnit={leakageUnit}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetEventOrderStatisticDatailInfoExportUrl(
            string param, string dateFrom, string dateTo, string leakageArea, string leakageUnit);

        #endregion

        #region 维修台账信息
        /// <summary>管道维修台账数据(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="department"></param>
        /// <param name="subDepart"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="team"></param>
        /// <param name="eventInfo"></param>
        /// <returns>管道维修台账信息</returns>
        [Description("暗漏维修台账")]
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "GetMaintenanceAccountList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&department={department}&subDepart={subDepart}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&maintenanceType={maintenanceType}&team={team}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintenanceAccountInfo> GetMaintenanceAccountList(string pageSize, string pageIndex,
        string sortFields, string direction, string year, string month, string dateFrom,
        string dateTo, string department, string subDepart, string pipeSizeMin, string pipeSizeMax, string maintenanceType,
        string team, string eventInfo);

        /// <summary>
        /// Export partner of GetMaintenanceAccountList, with the same thirteen filters in the same
        /// order and without pageSize and pageIndex. It returns MaintenanceAccountDetailInfo rather
        /// than the list's MaintenanceAccountInfo, which mirrors the GetPipelineAccountList and
        /// ExportPipelineAccountList pair earlier in the contract. Renaming a parameter requires
        /// changing the matching {name} in the template too, because WCF binds by name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "ExportMaintenanceAccountList?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&department={department}&subDepart={subDepart}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&maintenanceType={maintenanceType}&team={team}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaintenanceAccountDetailInfo> ExportMaintenanceAccountList( string sortFields, string direction, string year, string month, string dateFrom,
        string dateTo, string department, string subDepart, string pipeSizeMin, string pipeSizeMax, string maintenanceType,
        string team, string eventInfo);
        #endregion

        #region 部门与分部关联
        /// <summary>
        /// 根据部门名称查找对应的分部（JavaScript 分部与部门的列表接口）
        /// </summary>
        /// <param name="department">部门名称</param>
        /// <returns>返回相应的分部列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetSubdepartments?department={department}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetSubdepartments(string department);

        #endregion

        #region 阀井操作台账

        /// <summary>
        /// 阀井操作台账(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1"></param>
        /// <param name="dateTo1"></param>
        /// <param name="dateFrom2"></param>
        /// <param name="dateTo2"></param>
        /// <param name="infoSource"></param>
        /// <param name="operationType"></param>
        /// <param name="operationReason"></param>
        /// <param name="gateSizeMin"></param>
        /// <param name="gateSizeMax"></param>
        /// <param name="department"></param>
        /// <param name="gateType"></param>
        /// <param name="faultType"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetGateOperationAccountList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom1={dateFrom1}&dateTo1={dateTo1}&dateFrom2={dateFrom2}&dateTo2={dateTo2}&infoSource={infoSource}&operationType={operationType}&operationReason={operationReason}&gateSizeMin={gateSizeMin}&gateSizeMax={gateSizeMax}&department={department}&gateType={gateType}&faultType={faultType}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GateInfo> GetGateOperationAccountList(string pageSize, string pageIndex,
            string sortFields, string direction, string year, string month, string dateFrom,
            string dateTo, string dateFrom1, string dateTo1, string dateFrom2, string dateTo2, string infoSource, string operationType,
            string operationReason, string gateSizeMin, string gateSizeMax, string department, string gateType, string faultType,
            string eventInfo);

        /// <summary>
        /// Export partner of GetGateOperationAccountList: it takes all nineteen filters, including
        /// the three date ranges (dateFrom/dateTo, dateFrom1/dateTo1, dateFrom2/dateTo2), but drops
        /// pageSize and pageIndex. It returns the same GateInfo element type as the paged list
        /// rather than a string result.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportGateOperationAccountList?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom1={dateFrom1}&dateTo1={dateTo1}&dateFrom2={dateFrom2}&dateTo2={dateTo2}&infoSource={infoSource}&operationType={operationType}&operationReason={operationReason}&gateSizeMin={gateSizeMin}&gateSizeMax={gateSizeMax}&department={department}&gateType={gateType}&faultType={faultType}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GateInfo> ExportGateOperationAccountList(string sortFields, string direction, string year, string month, string dateFrom,
           string dateTo, string dateFrom1, string dateTo1, string dateFrom2, string dateTo2, string infoSource, string operationType,
           string operationReason, string gateSizeMin, string gateSizeMax, string department, string gateType, string faultType,
           string eventInfo);
        #endregion  

        #region 工单编号专用
        /// <summary>
        /// 案件工单编号转换成AB模式
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/CodeConvertInfo_DQ?startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string CodeConvertInfo_DQ(string startTime, string endTime);

        /// <summary>
        /// 案件工单编号转换成AB模式
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/CodeConvertInfo?startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string CodeConvertInfo(string startTime, string endTime);

        /// <summary>
        /// 案件工单编号转换成AB模式
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
UriTemplate = "CaseManage/GatesCodeConvertInfo?startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string GatesCodeConvertInfo(string startTime, string endTime);

        /// <summary>
        /// 删除案件过程
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
UriTemplate = "CaseManage/deleteLateCase")]
        [CityOperationInterceptor(InterceptionType.All)]
        string deleteLateCase();
        #endregion

        #region 阀井操作工单列表
        /// <summary>
        /// 阀井操作工单列表(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="checkDateFrom"></param>
        /// <param name="checkDateTo"></param>
        /// <param name="operateDateFrom"></param>
        /// <param name="operateDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="flowName"></param>
        /// <param name="caseState"></param>
        /// <param name="responsibleDepart"></param>
        /// <param name="faultType"></param>
        /// <param name="infoSource"></param>
        /// <param name="gateState"></param>
        /// <param name="gateType"></param>
        /// <param name="operateReason"></param>
        /// <param name="operateType"></param>
        /// <param name="gateDiameterMin"></param>
        /// <param name="gateDiameterMax"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetGateCaseListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&checkDateFrom={checkDateFrom}&checkDateTo={checkDateTo}&operateDateFrom={operateDateFrom}&operateDateTo={operateDateTo}&caseStatus={caseStatus}&flowName={flowName}&caseState={caseState}&responsibleDepart={responsibleDepart}&faultType={faultType}&infoSource={infoSource}&gateState={gateState}&gateType={gateType}&operateReason={operateReason}&operateType={operateType}&gateDiameterMin={gateDiameterMin}&gateDiameterMax={gateDiameterMax}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GateCaseOverviewInfo> GetGateCaseListWithPaging(string pageSize, string pageIndex,
         string sortFields, string direction,
         string fillDateFrom, string fillDateTo, string dispatchDateFrom, string dispatchDateTo, string checkDateFrom, string checkDateTo,
         string operateDateFrom, string operateDateTo, string caseStatus, string flowName, string caseState, string responsibleDepart, string faultType, string infoSource, string gateState, string gateType,
         string operateReason, string operateType, string gateDiameterMin, string gateDiameterMax, string eventInfo);

        /// <summary>
        /// 阀井操作工单列表(分页显示)(导出 Excel)
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="checkDateFrom"></param>
        /// <param name="checkDateTo"></param>
        /// <param name="operateDateFrom"></param>
        /// <param name="operateDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="flowName"></param>
        /// <param name="caseState"></param>
        /// <param name="responsibleDepart"></param>
        /// <param name="faultType"></param>
        /// <param name="infoSource"></param>
        /// <param name="gateState"></param>
        /// <param name="gateType"></param>
        /// <param name="operateReason"></param>
        /// <param name="operateType"></param>
        /// <param name="gateDiameterMin"></param>
        /// <param name="gateDiameterMax"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportGateCaseListInfo?fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&checkDateFrom={checkDateFrom}&checkDateTo={checkDateTo}&operateDateFrom={operateDateFrom}&operateDateTo={operateDateTo}&caseStatus={caseStatus}&flowName={flowName}&caseState={caseState}&responsibleDepart={responsibleDepart}&faultType={faultType}&infoSource={infoSource}&gateState={gateState}&gateType={gateType}&operateReason={operateReason}&operateType={operateType}&gateDiameterMin={gateDiameterMin}&gateDiameterMax={gateDiameterMax}&eventInfo={eventInfo}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportGateCaseListInfo(string sortFields, string direction,
        string fillDateFrom, string fillDateTo, string dispatchDateFrom, string dispatchDateTo, string checkDateFrom, string checkDateTo,
        string operateDateFrom, string operateDateTo, string caseStatus, string flowName, string caseState, string responsibleDepart, string faultType, string infoSource, string gateState, string gateType,
        string operateReason, string operateType, string gateDiameterMin, string gateDiameterMax, string eventInfo);

        /// <summary>
        /// 导出阀井操作工单
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="checkDateFrom"></param>
        /// <param name="checkDateTo"></param>
        /// <param name="operateDateFrom"></param>
        /// <param name="operateDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="flowName"></param>
        /// <param name="caseState"></param>
        /// <param name="responsibleDepart"></param>
        /// <param name="faultType"></param>
        /// <param name="infoSource"></param>
        /// <param name="gateState"></param>
        /// <param name="gateType"></param>
        /// <param name="operateReason"></param>
        /// <param name="operateType"></param>
        /// <param name="gateDiameterMin"></param>
        /// <param name="gateDiameterMax"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportGateWorkSheetListInfo?fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&checkDateFrom={checkDateFrom}&checkDateTo={checkDateTo}&operateDateFrom={operateDateFrom}&operateDateTo={operateDateTo}&caseStatus={caseStatus}&flowName={flowName}&caseState={caseState}&responsibleDepart={responsibleDepart}&faultType={faultType}&infoSource={infoSource}&gateState={gateState}&gateType={gateType}&operateReason={operateReason}&operateType={operateType}&gateDiameterMin={gateDiameterMin}&gateDiameterMax={gateDiameterMax}&eventInfo={eventInfo}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportGateWorkSheetListInfo(string sortFields, string direction,
        string fillDateFrom, string fillDateTo, string dispatchDateFrom, string dispatchDateTo, string checkDateFrom, string checkDateTo,
        string operateDateFrom, string operateDateTo, string caseStatus, string flowName, string caseState, string responsibleDepart, string faultType, string infoSource, string gateState, string gateType,
        string operateReason, string operateType, string gateDiameterMin, string gateDiameterMax, string eventInfo);
        #endregion

        #region 阀井操作记录
        /// <summary>
        /// 查询阀井操作记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="gateType"></param>
        /// <param name="gateStatus"></param>
        /// <param name="gateDiameterMax"></param>
        /// <param name="gateDiameterMin"></param>
        /// <param name="operateReason"></param>
        /// <param name="operateType"></param>
        /// <param name="faultType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="isSynSuccess"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetGateOperationRecordWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&gateType={gateType}&gateStatus={gateStatus}&gateDiameterMax={gateDiameterMax}&gateDiameterMin={gateDiameterMin}&operateReason={operateReason}&operateType={operateType}&faultType={faultType}&eventInfo={eventInfo}&reportDepart={reportDepart}&isSynSuccess={isSynSuccess}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GateOperationRecord> GetGateOperationRecordWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
          string dateFrom, string dateTo, string gateType, string gateStatus, string gateDiameterMax, string gateDiameterMin, string operateReason,
          string operateType, string faultType, string eventInfo, string reportDepart, string isSynSuccess);

        /// <summary>
        /// 阀井操作记录导出(Excel)
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="gateType"></param>
        /// <param name="gateStatus"></param>
        /// <param name="gateDiameterMax"></param>
        /// <param name="gateDiameterMin"></param>
        /// <param name="operateReason"></param>
        /// <param name="operateType"></param>
        /// <param name="faultType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="isSynSuccess"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "ExportGateOperationRecord?dateFrom={dateFrom}&dateTo={dateTo}&gateType={gateType}&gateStatus={gateStatus}&gateDiameterMax={gateDiameterMax}&gateDiameterMin={gateDiameterMin}&operateReason={operateReason}&operateType={operateType}&faultType={faultType}&eventInfo={eventInfo}&reportDepart={reportDepart}&isSynSuccess={isSynSuccess}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportGateOperationRecord( string dateFrom, string dateTo, string gateType, string gateStatus, string gateDiameterMax, 
            string gateDiameterMin, string operateReason, string operateType, string faultType, string eventInfo, string reportDepart, string isSynSuccess);
        #endregion

        #region 附属设施工程费用
        /// <summary>
        /// 附属设施工程费用
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="content">维护位置</param>
        /// <param name="pipeSize">管径</param>
        /// <param name="deviceType">设施类型</param>
        /// <param name="department">部门</param>
        /// <param name="trainSet"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "FetchAttachmentList?sortFields={sortFields}&direction={direction}&deviceType={deviceType}&content={content}&pipeSize={pipeSize}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}&trainSet={trainSet}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<AttachmentInfo> FetchAttachmentList(string sortFields,string direction, string deviceType,string content, string pipeSize, 
            string department,  string dateFrom, string dateTo, string trainSet);
        #endregion

        #region  附属设施案卷归档打包调用接口
        /// <summary>
        /// 提交附属设施案卷归档打包数据
        /// </summary>
        /// <param name="info">信息包</param>
        /// <returns>操作状态</returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "TakePakagewithRecords")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status TakePakagewithRecords(AttachmentPakageInfo info);
        #endregion

        #region 附属设施工程费用查询
        /// <summary>
        /// 分页显示附属设施预算列表
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段。（NULL 或“”时为默认排序）</param>
        /// <param name="direction">记录排序方向ASC 或 DESCT。（NULL 或“”时为默认排序）</param>
        /// <param name="dateFrom">事件创建开始时间</param>
        /// <param name="dateTo">事件创建截至时间</param>
        /// <param name="caseState">案件状态。 “”默认为全部案件</param>
        /// <param name="taskInfo">项目名称</param>
        /// <returns>分页数据</returns>        
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetBudgetAttachmentListInfoWithPage?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&caseState={caseState}&taskInfo={taskInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<AttachmentBudgetInfo> GetBudgetAttachmentListInfoWithPage(string pageSize, string pageIndex,
            string sortFields, string direction, string dateFrom, string dateTo,string caseState,string taskInfo);

        /// <summary>
        /// 获取案件工程清单明细List(新增情况下获取空表，修改情况下获得相应案件清单List)
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>        
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetAttachmentListInfo?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<AttachmentInfo> GetAttachmentListInfo(string caseNo);

        /// <summary>
        /// 现场工程量清单导出（EXCEL）
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>        
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ExportCoverInfo?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportCoverInfo(string caseNo);

        /// <summary>
        /// 附属设施工程费用计算单导出（EXCEL）
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>        
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ExportAttachmentAccountList?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<AttachmentAccountDetail> ExportAttachmentAccountList(string caseNo);

        /// <summary>
        /// 附属设施套餐清单查询
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>        
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetAttachmentPakageListInfo?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<AttachmentInfo> GetAttachmentPakageListInfo(string caseNo);
        #endregion

        #region 附属设施实际使用材料

        /// <summary>
        /// 实际使用材料(分页显示)
        /// </summary>
        /// <param name="pageSize">请求的数据分页数量值</param>
        /// <param name="pageIndex">请求的分页码值</param>
        /// <param name="sortFields">排序字段。（NULL 或 ”“ 时为默认排序）</param>
        /// <param name="direction">记录排序方向ASC 或 DESCT。（NULL 或 ”“ 时为默认排序）</param>
        /// <param name="flowName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <param name="texture"></param>
        /// <param name="spec"></param>
        /// <param name="num"></param>
        /// <param name="supplyMode"></param>
        /// <param name="eventInfo"></param>
        /// <param name="firm"></param>
        /// <param name="dealStation"></param>
        /// <param name="maintenanceContent"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <returns>案件材料信息</returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "FetchAttachmentUsedMaterials?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&flowName={flowName}&dateFrom={dateFrom}&dateTo={dateTo}&type={type}&texture={texture}&spec={spec}&num={num}&supplyMode={supplyMode}&eventInfo={eventInfo}&firm={firm}&dealStation={dealStation}&maintenanceContent={maintenanceContent}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MaterialInfo> FetchAttachmentUsedMaterials(string pageSize, string pageIndex, string sortFields, string direction, string flowName,
             string dateFrom, string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string firm, 
             string dealStation,string maintenanceContent,string pipeSizeMin, string pipeSizeMax);

        /// <summary>
        /// 实际使用材料(分页显示)
        /// </summary>
        /// <param name="sortFields">排序字段。（NULL 或 ”“ 时为默认排序）</param>
        /// <param name="direction">记录排序方向ASC 或 DESCT。（NULL 或 ”“ 时为默认排序）</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <param name="texture"></param>
        /// <param name="spec"></param>
        /// <param name="num"></param>
        /// <param name="supplyMode"></param>
        /// <param name="eventInfo"></param>
        /// <param name="firm"></param>
        /// <param name="dealStation"></param>
        /// <param name="maintenanceContent"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <returns>案件材料信息</returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ExportAttachmentMaterialsInfo?sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&type={type}&texture={texture}&spec={spec}&num={num}&supplyMode={supplyMode}&eventInfo={eventInfo}&firm={firm}&dealStation={dealStation}&maintenanceContent={maintenanceContent}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportAttachmentMaterialsInfo(string sortFields, string direction, string dateFrom, string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string firm,string dealStation,
            string maintenanceContent,string pipeSizeMin,string pipeSizeMax);
        #endregion

        #region 事件已办箱(报表导出)

        /// <summary>
        /// 待办箱
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">请求的数据分页数量值</param>
        /// <param name="pageIndex">请求的分页码值</param>
        /// <param name="sortFields">排序字段。（NULL 或  ”“ 时为默认排序）</param>
        /// <param name="direction">记录排序方向ASC 或 DESCT 。（NULL 或  ”“  时为默认排序）</param>
        /// <param name="sysType">系统标志</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="eventInfo">事件名称</param>
        /// <param name="dateFrom">业务起始日期</param>
        /// <param name="dateTo">业务结束日期</param>
        /// <param name="modifyReason">改造原因</param>
        /// <param name="department">部门名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventDoingBox?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&modifyReason={modifyReason}&department={department}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<ModificationCaseItem> GetEventDoingBox(
             string userID, string pageSize, string pageIndex, string sortFields, string direction,
            string sysType,string flowName, string flowNodeName,  string eventInfo,
            string dateFrom, string dateTo,string modifyReason,string department);

        /// <summary>
        /// 待办箱(导出Excel)
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统标志</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="eventInfo">事件名称</param>
        /// <param name="dateFrom">业务起始日期</param>
        /// <param name="dateTo">业务结束日期</param>
        /// <param name="modifyReason">改造原因</param>
        /// <param name="department">部门名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ExportEventDoingBoxInfo?userID={userID}&sysType={sysType}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&modifyReason={modifyReason}&department={department}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportEventDoingBoxInfo(string userID,
            string sysType, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string modifyReason,
            string department);

        #endregion

        #region 工程总览
        /// <summary>
        /// 获取案件总览箱列表(分页)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="department"></param>
        /// <param name="modifyReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&dateFrom={dateFrom}&dateTo={dateTo}&department={department}&modifyReason={modifyReason}&eventInfo={eventInfo}&flowName={flowName}&flowNodeName={flowNodeName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<ModificationCaseItem> GetCaseOverviewBoxWithPaging(
             string pageSize, string pageIndex,string sortFields, string direction,
            string sysType, string dateFrom, string dateTo,string department,
            string modifyReason, string eventInfo,string flowName, string flowNodeName);
        
        /// <summary>
        /// 导出案件总览箱列表
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="department"></param>
        /// <param name="modifyReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ExportCaseOverviewBoxList?sysType={sysType}&dateFrom={dateFrom}&dateTo={dateTo}&department={department}&modifyReason={modifyReason}&eventInfo={eventInfo}&flowName={flowName}&flowNodeName={flowNodeName}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> ExportCaseOverviewBoxList(string sortFields, string direction,
            string sysType,  string dateFrom, string dateTo,
            string department, string modifyReason,
            string eventInfo, string flowName,string flowNodeName);


        #endregion
        #region 预算清单查询
        /// <summary>
        /// 获得管道改造预算清单查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="department"></param>
        /// <param name="modifyReason"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetProjectBudgetDocumentListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&dateFrom={dateFrom}&dateTo={dateTo}&department={department}&modifyReason={modifyReason}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<ModificationCaseItem> GetProjectBudgetDocumentListWithPaging(
             string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string dateFrom, string dateTo, string department,
            string modifyReason, string eventInfo);
        #endregion

         #region 局部改造台账

        /// <summary>
        /// 局部改造台账(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="appDepart"></param>
        /// <param name="conDepart"></param>
        /// <param name="projectType"></param>
        /// <param name="eventInfo"></param>
        /// <returns>案件数据列表</returns>
        [Description("局部改造台账")]
        [OperationContract]
        [WebInvoke(Method = "GET",
          UriTemplate = "GetPartialModificationAccountList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&appDepart={appDepart}&conDepart={conDepart}&projectType={projectType}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PartialModificationAccountInfo> GetPartialModificationAccountList(string pageSize, string pageIndex,
          string sortFields, string direction, string dateFrom,string dateTo,string appDepart, string conDepart,string projectType,string eventInfo);
#endregion

        #region 局部改造 物料情况
        /// <summary>
        /// 局部改造 物料情况查询服务(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1"></param>
        /// <param name="dateTo1"></param>
        /// <param name="type"></param>
        /// <param name="eventInfo"></param>
        /// <returns>预付工单列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetPartialModificationMaterialsInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom1={dateFrom1}&dateTo1={dateTo1}&type={type}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PartialModifyMaterialsInfo> GetPartialModificationMaterialsInfo(string pageSize, string pageIndex, string sortFields, string direction,
             string dateFrom,string dateTo, string dateFrom1, string dateTo1,string type, string eventInfo);
        #endregion

        #region 统计分析报表
        /// <summary>
        /// 分页显示修改工单列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="constructName"></param>
        /// <param name="department"></param>
        /// <param name="modifyReason"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>        
        [OperationContract]
        [WebInvoke(Method = "GET",
                  UriTemplate = "StaticManage/GetPtialStatisticMangeInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&constructName={constructName}&department={department}&modifyReason={modifyReason}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PtialStatisticModel> GetPtialStatisticMangeInfo(string pageSize, string pageIndex,
                    string sortFields, string direction, string dateFrom, string dateTo, string constructName, string department,
                    string modifyReason, string eventInfo);

        /// <summary>
        /// 导出报表EXCEL
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="constructName"></param>
        /// <param name="department"></param>
        /// <param name="modifyReason"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>        
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetPtialStatisticMangeExportInfo?dateFrom={dateFrom}&dateTo={dateTo}&constructName={constructName}&department={department}&modifyReason={modifyReason}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetPtialStatisticMangeExportInfo(
            string dateFrom, string dateTo, string constructName, string department,  string modifyReason, string eventInfo);
        #endregion

        #region 调压设施计划台账

        /// <summary>
        /// 获取调压设施台账历史记录(2018-5-25)
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "FetchGatesHistoryRecord?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GatesHistoryModel> FetchGatesHistoryRecord(string caseNo);

        /// <summary>
        /// 添加调压设施台账历史记录(2018-5-25)
        /// </summary>
        /// <param name="materials"></param>
        /// <returns>操作状态</returns>
        [Description("上报材料使用情况")]
        [OperationContract]
        [WebInvoke(Method = "POST",
           UriTemplate = "AddGatesHistoryRecord")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status AddGatesHistoryRecord(GatesHistoryModel materials);

        /// <summary>
        /// 获取施工部分树
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
           UriTemplate = "WorkFlow/GetHandoverTreeForWeb")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> GetHandoverTreeForWeb(CaseInfo caseInfo);

        /// <summary>
        /// 获取案件对应的区域人员
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
                UriTemplate = "GetAreaPersonOfGD?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetAreaPersonOfGD(string caseNo);

        /// <summary>
        /// 删除非安管平台案件
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
                UriTemplate = "DelNoSelfANLCase?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> DelNoSelfANLCase(string caseNo);

        /// <summary>
        /// 获取过程信息列表
        /// </summary>
        /// <param name="id">过程信息ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
                UriTemplate = "GetProcessListInfo?caseNo={caseNo}&id={id}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PartialModifyProcessInfo> GetProcessListInfo(string caseNo, string id);

        #endregion

        #region 水压试验记录

        /// <summary>
        /// 获取水压试验详细记录
        /// </summary>
        /// <returns></returns>
        [OperationContract]             
        [WebInvoke(Method = "GET",
            UriTemplate = "GetWaterPressureTestListInfo?caseNo={caseNo}&id={id}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<WaterPressureTestInfo> GetWaterPressureTestListInfo(string caseNo, string id);

        /// <summary>
        /// 水压试验验收列表(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="status"></param>
        /// <returns></returns>        
        [Description("水压试验验收列表")]
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetWaterPressureTestCheckList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&status={status}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<WaterPressureTestInfo> GetWaterPressureTestCheckList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string status);
        
        /// <summary>
        /// 获取含有附属设施预算的案件列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "QueryBudgetAttachmentListInfoWithPage?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&deviceType={deviceType}&content={content}&caseState={caseState}&department={department}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<AttachmentBudgetInfo> QueryBudgetAttachmentListInfoWithPage(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string deviceType, string content, string caseState, string department,string eventInfo);

        /// <summary>
        /// 获取维修工作单详情
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetWorkSheetDetailInfo?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetWorkSheetDetailInfo(string caseNo);

        /// <summary>
        /// 获取停气工作单详情
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetWaterLeakWorkSheetDetailInfo?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetWaterLeakWorkSheetDetailInfo(string caseNo);

        /// <summary>
        /// 待办箱(分页)
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "StardEventDoingBoxForJN?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isHandback={isHandback}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PipeCaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo,
            string dateFrom, string dateTo, string isReaded, string isHandback);

        /// <summary>
        /// 暗漏检测待办箱(分页)
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "DarkLeakStardEventDoingBoxForJN?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom1={dateFrom1}&dateTo1={dateTo1}&isReaded={isReaded}&isHandback={isHandback}&facilityType={facilityType}&trainSet={trainSet}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<CaseItem_JN> DarkLeakStardEventDoingBoxForJN(string userID, string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo,
            string dateFrom, string dateTo, string dateFrom1, string dateTo1, string isReaded, string isHandback, string facilityType, string trainSet);

        /// <summary>
        /// 获取漏损原因列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetleakageReasonList")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetleakageReasonList();

        /// <summary>
        /// 获取案件归档箱列表(分页)
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/GetCaseDepositBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&businessType={businessType}&station={station}&projectState={projectState}&depositMan={depositMan}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&fileCode={fileCode}&meterNo={meterNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<ProjectItem> GetCaseDepositBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string businessType, string station, string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo,
            string fileCode, string meterNo);

        /// <summary>
        /// 附属设施案件总览箱列表(分页)
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging_subDevice?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&reportDep={reportDep}&deviceType={deviceType}&pgdateFrom={pgdateFrom}&pgdateTo={pgdateTo}&tddateFrom={tddateFrom}&tddateTo={tddateTo}&qzdateFrom={qzdateFrom}&qzdateTo={qzdateTo}&hfdateFrom={hfdateFrom}&hfdateTo={hfdateTo}&isfinish={isfinish}&sskj={sskj}&wxlb={wxlb}&trainSet={trainSet}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<SubDeviceCaseItem> GetCaseOverviewBoxWithPaging_subDevice(string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reportDep, string deviceType,
            string pgdateFrom, string pgdateTo, string tddateFrom, string tddateTo, string qzdateFrom, string qzdateTo, string hfdateFrom, string hfdateTo,
            string isfinish, string sskj, string wxlb, string trainSet);

        /// <summary>
        /// 附属设施工程费用计算单导出（EXCEL）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ExportAttachmentAccountListV2?reportDep={reportDep}&sskj={sskj}&wxlb={wxlb}&eventInfo={eventInfo}&pgdateFrom={pgdateFrom}&pgdateTo={pgdateTo}&qzdateFrom={qzdateFrom}&qzdateTo={qzdateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<AttachmentAccountDetail> ExportAttachmentAccountListV2(string reportDep, string sskj, string wxlb, string eventInfo,
            string pgdateFrom, string pgdateTo, string qzdateFrom, string qzdateTo);

        /// <summary>
        /// 获取上报部门列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/GetReportDepList")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetReportDepList();

        /// <summary>
        /// 获取设施类型列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/GetDeviceTypeList")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetDeviceTypeList();

        /// <summary>
        /// 导出附属设施案件列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/ExportCase_subDevice?sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&reportDep={reportDep}&deviceType={deviceType}&pgdateFrom={pgdateFrom}&pgdateTo={pgdateTo}&tddateFrom={tddateFrom}&tddateTo={tddateTo}&qzdateFrom={qzdateFrom}&qzdateTo={qzdateTo}&hfdateFrom={hfdateFrom}&hfdateTo={hfdateTo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string ExportCase_subDevice(string sortFields, string direction, string sysType, string eventType, string businessType, string operType,
            string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState,
            string userId, string reportDep, string deviceType, string pgdateFrom, string pgdateTo, string tddateFrom, string tddateTo,
            string qzdateFrom, string qzdateTo, string hfdateFrom, string hfdateTo);

        /// <summary>
        /// 附属设施数据修复
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/FSSSDATAFIX")]
        [CityOperationInterceptor(InterceptionType.All)]
        string FSSSDATAFIX();
        
        /// <summary>
        /// 查询变更情况
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetXiuZhengInfo?caseNo={caseNo}&flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        System.Collections.Generic.List<TableValue> GetXiuZhengInfo(string caseNo,  string flowName);
        
        /// <summary>
        /// 物料更换上报情况信息详情
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetPartialModifyMaterialsInfo?caseNo={caseNo}&flowName={flowName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PartialModifyGetAndReturnInfo> GetPartialModifyMaterialsInfo(string caseNo, string flowName);
        /// <summary>
        /// 查看物料更换详细信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "GetDetailMaterialsInfo?caseNo={caseNo}&type={type}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<PartialModifyMaterialDetail> GetDetailMaterialsInfo(string caseNo, string type);

        #endregion

        #region 安管平台 事件
        /// <summary>
        /// 事件总览-各状态数量查询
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
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventManage/GetEventOverviewStateNumJN?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&sameStation={sameStation}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventItemState> GetEventOverviewStateNumJN(string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation);

        /// <summary>
        /// 事件总览-分页显示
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
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventManage/GetEventOverviewWithPagingJN?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<EventItem> GetEventOverviewWithPagingJN(string pageSize, string pageIndex, string sortFields, string direction,
            string userID, string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);
        
        /// <summary>
        /// 事件：事件状态查询
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="evenTable"></param>
        /// <param name="caseNo"></param>
        /// <param name="eventCode"></param>
        /// <param name="activeName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventManage/GetEventOrCaseInfo?flowName={flowName}&evenTable={evenTable}&caseNo={caseNo}&eventCode={eventCode}&activeName={activeName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<GetEventOrCase> GetEventOrCaseInfo(string flowName, string evenTable, string caseNo, string eventCode, string activeName);
        
        /// <summary>
        /// OA派工单数据同步接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GISDataSynchronization")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status GISDataSynchronization();
        
        /// <summary>
        /// 暗漏检测对接OA数据写入
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "PostDarkLeakEventData?reporterName={reporterName}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> PostDarkLeakEventData(string reporterName,EventInfoPostParam param);

        /// <summary>
        /// 删除一个小时未派工的管道维修案件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "deletePipeEventByTime")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status deletePipeEventByTime();

        /// <summary>
        /// 导入案件信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/ImportCaseInfo?filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status ImportCaseInfo(string filePath);

        /// <summary>
        /// 同步部件属性信息到IIS库数据表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "SyncFMInFoToOperTable")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status SyncFMInFoToOperTable();

        /// <summary>
        /// 修订燃气信息
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/FixMLCase?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string FixMLCase(string caseNo);

        /// <summary>
        /// 修订强制燃气信息
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/FixMLCaseQZ?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string FixMLCaseQZ(string caseNo);

        /// <summary>
        /// 修订设备上的燃气信息
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/FixMLCase_SJSB?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string FixMLCase_SJSB(string caseNo);

        /// <summary>
        /// 暗漏检测已封堵设施数据同步上图
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="layerId">图层id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventManage/HistoryDataUpdate?date={date}&layerId={layerId}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string HistoryDataUpdate(string date,string layerId);

        /// <summary>
        /// 附属设施暗漏预算同步
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "AffiliatedBudgetSync")]
        [CityOperationInterceptor(InterceptionType.All)]
        string AffiliatedBudgetSync();

        /// <summary>
        /// 记录当前装置发生的过程详细信息 
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "IISCaseManage/RecordCIV_NOW_LANDFLOWGLOB")]
        [CityOperationInterceptor(InterceptionType.All)]
        string RecordCIV_NOW_LANDFLOWGLOB();

        /// <summary>
        /// 更新维修派工表的效率  
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "UpdateWXPGTime")]
        [CityOperationInterceptor(InterceptionType.All)]
        string UpdateWXPGTime();
        #endregion

        #region 工单委外
        /// <summary>
        /// 获取委外人员(同单位的)
        /// </summary>
        /// <param name="userID">当前操作的用户ID</param>
        /// <param name="status">单位类型</param>
        /// <param name="taskTableName">部件要素名称(如暗漏检测：CIV_CASEINFO_AL_TASK)</param>
        /// <param name="station">部件台账号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Maintenance/{userID}/GetTaskCureMan?status={status}&taskTableName={taskTableName}&station={station}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<string> GetTaskCureMan(string userID,string status,string taskTableName,string station);

        #endregion

        #region 历史数据进行更新
        /// <summary>
        /// 暗漏检测数据更新
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "uploadDataForGDByExcel?filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string uploadDataForGDByExcel(string filePath);
        #endregion

        #region 统计
        #region 无权案件数据统计更新
        /// <summary>
        /// 执行所有无权案件的历史统计数据更新操作
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "UpdateLsTjData")]
        [CityOperationInterceptor(InterceptionType.All)]
        string UpdateLsTjData();

        /// <summary>
        /// 统计包含指定案件编号的无权案件数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "UpdateCaseTjData?caseNo={caseNo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        string UpdateCaseTjData(string caseNo);
        #endregion
        #endregion

        #region 指定暗漏和阀井工单列表
        /// <summary>
        /// 指定的暗漏和阀井数据列表(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="maintanceTimes"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetDarkLeakAndGateMaintanceWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&leakageReason={leakageReason}&maintanceTimes={maintanceTimes}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<DarkLeakAndGateMaintanceInfo> GetDarkLeakAndGateMaintanceWithPaging(string pageSize, string pageIndex,
        string sortFields, string direction, string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo, string leakageReason,
        string maintanceTimes, string eventInfo);

        /// <summary>
        /// 指定的暗漏和阀井数据详情
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="GISNo"></param>
        /// <param name="GISLayer"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetDarkLeakAndGateDetailWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&leakageReason={leakageReason}&eventInfo={eventInfo}&GISNo={GISNo}&GISLayer={GISLayer}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetailWithPaging(string pageSize, string pageIndex,
        string sortFields, string direction, string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo, string leakageReason,
        string eventInfo, string GISNo, string GISLayer);

        /// <summary>
        /// 指定的暗漏和阀井数据列表(导出excel)
        /// </summary>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="GISNo"></param>
        /// <param name="GISLayer"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetDarkLeakAndGateDetail?fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&leakageReason={leakageReason}&eventInfo={eventInfo}&GISNo={GISNo}&GISLayer={GISLayer}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetail(string fillDateFrom,
            string fillDateTo, string finishDateFrom, string finishDateTo, string leakageReason,
        string eventInfo, string GISNo, string GISLayer);

        #region 指定暗漏和阀井未完单工单列表
        /// <summary>
        /// 未完单 指定的暗漏和阀井数据列表(分页显示)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="maintanceTimes"></param>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetDarkLeakAndGateMaintanceWithPagingOfUnfinish?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&leakageReason={leakageReason}&maintanceTimes={maintanceTimes}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<DarkLeakAndGateMaintanceInfo> GetDarkLeakAndGateMaintanceWithPagingOfUnfinish(string pageSize, string pageIndex,
        string sortFields, string direction, string fillDateFrom, string fillDateTo, string leakageReason,
        string maintanceTimes, string eventInfo);

        /// <summary>
        /// 未完单 指定的暗漏和阀井数据详情
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="GISNo"></param>
        /// <param name="GISLayer"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetDarkLeakAndGateDetailWithPagingOfUnfinish?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&fillDateFrom={fillDateFrom}&fillDateTo={fillDateTo}&leakageReason={leakageReason}&eventInfo={eventInfo}&GISNo={GISNo}&GISLayer={GISLayer}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetailWithPagingOfUnfinish(string pageSize, string pageIndex,
        string sortFields, string direction, string fillDateFrom, string fillDateTo, string leakageReason,
        string eventInfo, string GISNo, string GISLayer);

        #endregion

        #endregion

        #region 外部系统接口
        /// <summary>
        /// 更新案件信息并扭转流程
        /// </summary>
        /// <param name="reportSingleEvent">是否上报事件</param>
        /// <param name="param">流程参数</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "PostFlowNodeData?reportSingleEvent={reportSingleEvent}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Status PostFlowNodeData(FlowInfoPostParam param,string reportSingleEvent);
        #endregion

        #region 案卷查询的删除功能
        /// <summary>
        /// 获取案件总览箱列表-根据操作人进行过滤查询（用于删除功能）
        /// </summary>
        /// <param name="pageSize">请求的数据分页数量值</param>
        /// <param name="pageIndex">请求的分页码值</param>
        /// <param name="sortFields">排序字段。（NULL 或 ”“ 时为默认排序）</param>
        /// <param name="direction">记录排序方向ASC 或 DESCT。（NULL 或 ”“ 时为默认排序）</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">事件大类型</param>
        /// <param name="operType">事件小类型</param>
        /// <param name="station">事发地点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">图上位置</param>
        /// <param name="dateFrom">业务起始日期</param>
        /// <param name="dateTo">业务结束日期</param>
        /// <param name="reporDateFrom">上报起始日期</param>
        /// <param name="reporDateTo">上报结束日期</param>
        /// <param name="flowName">案件流转到的流程类型</param>
        /// <param name="flowNodeName">案件流转到的流程节点</param>
        /// <param name="caseState">案件状态</param>
        /// <param name="userId">操作人的ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/GetCaseOverviewBoxWithPagingForDel?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<CaseItem> GetCaseOverviewBoxWithPagingForDel(
             string pageSize, string pageIndex,
            string sortFields, string direction,
            string sysType, string eventType,
            string businessType, string operType, string station,
            string eventState, string eventInfo,
            string dateFrom, string dateTo, string reporDateFrom, string reporDateTo,
            string flowName, string flowNodeName, string caseState, string userId);
        #endregion
        #region 案卷查询 供地产调用
        /// <summary>
        /// 获取案件总览箱列表(分页)
        /// </summary>
        /// <param name="stream">查询条件</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "CaseManage/GetCaseOverviewBoxWithPagingForDel")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<CaseItem> GetCaseOverviewBoxWithPagingForDelPost(
     System.IO.Stream stream);
        #endregion

        #region 维修费用管理
        /// <summary>
        /// 维修台账取得服务
        /// </summary>
        /// <param name="pageSize">请求的数据分页数量值</param>
        /// <param name="pageIndex">请求的分页码值</param>
        /// <param name="sortFields">排序字段。（NULL 或 ”“ 时为默认排序）</param>
        /// <param name="direction">记录排序方向ASC 或 DESCT。（NULL 或 ”“ 时为默认排序）</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="dateFrom">事件发生起始时间</param>
        /// <param name="dateTo">事件发生终止时间</param>
        /// <param name="department">部门</param>
        /// <param name="equipType">设施类型</param>
        /// <param name="maintenanceType">维修类型</param>
        /// <param name="team">队伍</param>
        /// <param name="eventInfo">事发场所</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetFuShuAccountList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&department={department}&equipType={equipType}&maintenanceType={maintenanceType}&team={team}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&dateFromTD={dateFromTD}&dateToTD={dateToTD}&dateFromQZ={dateFromQZ}&dateToQZ={dateToQZ}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<FuShuAccountModal> GetFuShuAccountList(string pageSize, string pageIndex,
            string sortFields, string direction, string year, string month, string dateFrom,
            string dateTo, string department, string equipType, string maintenanceType, string team, string pipeSizeMin,
            string pipeSizeMax, string dateFromTD, string dateToTD, string dateFromQZ, string dateToQZ,  string eventInfo);

        /// <summary>
        /// Export partner of GetFuShuAccountList, with the same seventeen filters in the same order
        /// (including pipeSizeMin/pipeSizeMax and the TD and QZ date ranges) and without pageSize
        /// and pageIndex. Its element type is FuShuAccountDetailModal, where the paged list uses
        /// FuShuAccountModal. The list's XML comment leaves out several of these parameters, but
        /// the signature and template here are what actually bind them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ExportFuShuAccountList?sortFields={sortFields}&direction={direction}&year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}&department={department}&equipType={equipType}&maintenanceType={maintenanceType}&team={team}&pipeSizeMin={pipeSizeMin}&pipeSizeMax={pipeSizeMax}&dateFromTD={dateFromTD}&dateToTD={dateToTD}&dateFromQZ={dateFromQZ}&dateToQZ={dateToQZ}&eventInfo={eventInfo}")]
        [CityOperationInterceptor(InterceptionType.All)]
        Results<FuShuAccountDetailModal> ExportFuShuAccountList(string sortFields, string direction, string year, string month, string dateFrom,
           string dateTo, string department, string equipType, string maintenanceType, string team, string pipeSizeMin,
           string pipeSizeMax, string dateFromTD, string dateToTD, string dateFromQZ, string dateToQZ, string eventInfo);
        #endregion
    } //~interface
}
