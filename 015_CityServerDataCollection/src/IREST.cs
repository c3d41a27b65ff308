using CityServer.DataCollection.Model;
using CityServer.Lawer;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using TelnoDex;

namespace CityServer.DataCollection
{
    /// <summary>
    /// 数据收集归档接口
    /// </summary>
    [ServiceContract(Namespace = "http://gisvendor.example/civ")]
    public interface IREST 
    {
        /// <summary>
        /// 测试
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();
        /// <summary>
        /// 综合指挥巡逻 路径数据收集入库
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolTraceDataCollection?year={year}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string PatrolTraceDataCollection(string year);
        /// <summary>
        /// 综合指挥巡逻 点数据收集入库
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolTaskPointDataCollection?year={year}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string PatrolTaskPointDataCollection(string year);

        /// <summary>
        /// 归档
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseFlowDataCollection?year={year}&eventName={eventName}", ResponseFormat = WebMessageFormat.Json)]
        Status CaseFlowDataCollection(string year, string eventName);
        /// <summary>
        /// 根据事件编号 获取事件基本信息 （编号，名称，状态，上报，会签状态）
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventDataCollection?eventName={eventName}", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowEventModal> GetEventDataCollection(string eventName);
        /// <summary>
        /// 归档
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SaveOperationDataCollection?operateMan={operateMan}&archivedData={archivedData}&archivedTime={archivedTime}&remark={remark}", ResponseFormat = WebMessageFormat.Json)]
        Status SaveOperationDataCollection(string operateMan, string archivedData, string archivedTime, string remark);
        /// <summary>
        /// 归档
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCollectionList?dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&archivedMan={archivedMan}&info={info}", ResponseFormat = WebMessageFormat.Json)]
        Results<ArchivedList> GetCollectionList(string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction, string archivedMan, string info);
        /// <summary>
        /// 获取当前人
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPersonCollection", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status GetPersonCollection();
        /// <summary>
        /// 事件概览查询（分页）
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="station">岗位ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件简介</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报起始时间</param>
        /// <param name="dateTo">上报终止时间</param>
        /// <param name="sameStation">是否显示本岗处理</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="sortFields">排序栏位，格式：field1,asc/field2,desc</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageIndex">页码</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);

        /// <summary>
        /// 根据系统类型获取案件详情
        /// </summary>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventCode">事件编码</param>
        /// <param name="caseNo">案件编号</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventManage/GetCurCaseDetailInfo?sysType={sysType}&eventCode={eventCode}&caseNo={caseNo}&year={year}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItem> GetCurCaseDetailInfo(string sysType, string eventCode, string caseNo,string year);

        /// <summary>
        /// 获取当前用户可见事件列表 POST方式传递参数
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/GetEventOverviewWithPaging", ResponseFormat = WebMessageFormat.Json)]
        Results<EventItem> GetEventOverviewWithPagingPost(Stream requestStream);

        /// <summary>
        /// 获取事件的元数据信息
        /// </summary>
        /// <param name="item">事件</param>
        /// <param name="userID">当前用户</param>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "GetEventMetaData?userID={userID}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<DealFlowInfo> GetEventMetaData(EventItem item, string userID);

        /// <summary>
        /// 获取事件流转日志
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="year">事件年份</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "GetEventFlowLog?eventCode={eventCode}&year={year}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<EventFlowItem> GetEventFlowLog(string eventCode, string year);

        /// <summary>
        /// 获取事件流转表数据
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">环节名称</param>
        /// <param name="reportTime">上报时间</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "WorkFlow/GetFlowTableInfo?eventCode={eventCode}&caseNo={caseNo}&flowName={flowName}&nodeName={nodeName}&reportTime={reportTime}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName, string reportTime);

        /// <summary>
        /// 根据案件编号获取处理环节
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "FetchCaseProcedure?caseNo={caseNo}&year={year}",
            ResponseFormat = WebMessageFormat.Json)]
        ResultDataTable FetchCaseProcedure(string caseNo, string year);

        /// <summary>
        /// 根据流程环节信息转换为地图对象和已发生次数
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="userId">用户Id，用户判断服务权限</param>
        /// <param name="isAll">是否对个数和面积进行合并</param>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseBox/GetFlowMapDataForCaseNoWithBranch?year={year}&caseNo={caseNo}&userId={userId}&isAll={isAll}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<FlowMapData> GetFlowMapDataForCaseNoWithBranch(string year, string caseNo, string userId, string isAll);

        /// <summary>
        /// 事件概览导出
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "EventManage/ExportEventOverviewInfo?year={year}&sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<String> ExportEventOverviewInfo(string year,string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation);
        /// <summary>
        /// 获取事件类型
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxType?eventName={eventName}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventTypeList> GetEventBoxType(string eventName);
    }
}
