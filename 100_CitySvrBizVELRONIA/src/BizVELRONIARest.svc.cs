/*
 * REST contract for the event-management service. It covers paged event lists, event counts by
 * state, event state edits, hidden-danger SMS and arrival tracking with batch jobs, guard fence
 * reports, attribute edits, rectification lists, leak-check calculation from traces, repair GIS
 * lookup, valve work orders and pump-station fault statistics. Each operation is marked
 * [OperationContract] and intercepted with
 * CityOperationInterceptorAttribute(InterceptionType.Context). Every query value arrives as a raw
 * string, so the implementing class must parse and validate page sizes, dates and states. Paged
 * lists are paired with export routes that take the same filters without paging. Several GET
 * routes change state, such as EditEventState, UpdateArriveStatus and the parameterless sync and
 * auto-send jobs.
 */
using CityServer.LogManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using CitySvr_Biz_VELRONIA.DAL;
using CitySvr_Biz_VELRONIA.Entity;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.CoorTrans;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia_MapGISCitySvr_Audit;
using TelnoDex;

namespace CitySvr_Biz_VELRONIA
{
    /// <summary>
    /// Routes come from each UriTemplate, not from method names. For example, ExportEventBoxInfoV1
    /// answers at EventManage/ExportEventBoxInfo, and GetAllDoingCaseCoor reads userID from a path
    /// segment. Operations with a bare [WebGet] get the WCF default route, which is the method name
    /// with each parameter as a query argument of the same name, so renaming such a method or
    /// parameter changes the public URL. WCF requires every template variable to match a parameter
    /// name, so the long filter lists in a template and its signature must be kept in step.
    /// </summary>
    [ServiceContract(Namespace = "http://services.example/civ")]
    public interface IBizVELRONIARest
    {
        #region 基础管理
        /// <summary>
        /// 获取事件列表 分页
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="updateDateFrom"></param>
        /// <param name="updateDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventType={eventType}&eventName={eventName}&eventInfo={eventInfo}&reportDateFrom={reportDateFrom}&reportDateTo={reportDateTo}&updateDateFrom={updateDateFrom}&updateDateTo={updateDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<EventItem> GetEventBoxWithPaging(
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string userID,
            string businessType,
            string eventState,
            string eventType,
            string eventName,
            string eventInfo,
            string reportDateFrom,
            string reportDateTo,
            string updateDateFrom,
            string updateDateTo,
            string finishDateFrom,
            string finishDateTo);


        /// <summary>
        /// 获取事件列表 分页 完成图层渲染
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="updateDateFrom"></param>
        /// <param name="updateDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPagingByMap?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventType={eventType}&eventName={eventName}&eventInfo={eventInfo}&reportDateFrom={reportDateFrom}&reportDateTo={reportDateTo}&updateDateFrom={updateDateFrom}&updateDateTo={updateDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&station={station}&hiddenTroubleLevel={hiddenTroubleLevel}&constructStatus={constructStatus}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<EventItem> GetEventBoxWithPagingByMap(
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string userID,
            string businessType,
            string eventState,
            string eventType,
            string eventName,
            string eventInfo,
            string reportDateFrom,
            string reportDateTo,
            string updateDateFrom,
            string updateDateTo,
            string finishDateFrom,
            string finishDateTo,
            string station,
            string hiddenTroubleLevel,
            string constructStatus);


        /// <summary>
        /// 导出事件列表
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="updateDateFrom"></param>
        /// <param name="updateDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportEventBoxInfo?sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventType={eventType}&eventName={eventName}&eventInfo={eventInfo}&reportDateFrom={reportDateFrom}&reportDateTo={reportDateTo}&updateDateFrom={updateDateFrom}&updateDateTo={updateDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<string> ExportEventBoxInfoV1(
            string sortFields,
            string direction,
            string userID,
            string businessType,
            string eventState,
            string eventType,
            string eventName,
            string eventInfo,
            string reportDateFrom,
            string reportDateTo,
            string updateDateFrom,
            string updateDateTo,
            string finishDateFrom,
            string finishDateTo);


        /// <summary>
        /// 获取各事件状态事件数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="updateDateFrom"></param>
        /// <param name="updateDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventStateNum?userID={userID}&businessType={businessType}&eventState={eventState}&eventType={eventType}&eventName={eventName}&eventInfo={eventInfo}&reportDateFrom={reportDateFrom}&reportDateTo={reportDateTo}&updateDateFrom={updateDateFrom}&updateDateTo={updateDateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<EventItemState> GetEventStateNum(
            string userID,
            string businessType,
            string eventState,
            string eventType,
            string eventName,
            string eventInfo,
            string reportDateFrom,
            string reportDateTo,
            string updateDateFrom,
            string updateDateTo,
            string finishDateFrom,
            string finishDateTo);


        /// <summary>
        /// 获取事件流程 自定义PostData
        /// </summary>
        /// <param name="item"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        [WebInvoke(Method = "POST", UriTemplate = "GetEventMetaData?userID={userID}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<DealFlowInfo> GetEventMetaData(EventItem item, string userID);



        /// <summary>
        /// 修改事件状态
        /// </summary>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="eventState"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/EditEventState?eventMainTable={eventMainTable}&eventCode={eventCode}&eventState={eventState}&opinion={opinion}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Status EditEventState(
            string eventMainTable,
            string eventCode,
            string eventState,
            string opinion);


        /// <summary>
        /// 获取事件类型
        /// </summary>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxType")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<String> GetEventBoxType();





        #endregion


        #region 隐患上报接口
        /// <summary>
        /// 隐患 短信到位
        /// </summary>
        /// <param name="id">To_HiddenMessage的Id</param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerArriveInfo?id={id}&eventCode={eventCode}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<HiddenArrive> GetHiddenDangerArriveInfo(string id, string eventCode);


        /// <summary>
        /// 获取隐患上报点的短信相信反馈信息
        /// </summary>
        /// <param name="id">To_HiddenMessage的Id</param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenMessageInfo?id={id}&eventCode={eventCode}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<HiddenMessage> GetHiddenMessageInfo(string id, string eventCode);


        /// <summary>
        /// 获取隐患巡检对应的短信和反馈信息
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenMessageandFeedbackInfo?eventCode={eventCode}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<HiddenMessageFeedback> GetHiddenMessageandFeedbackInfo(string eventCode);


        /// <summary>
        /// 更新隐患到位状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="arriveStatus"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "UpdateArriveStatus?id={id}&arriveStatus={arriveStatus}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Status UpdateArriveStatus(string id, string arriveStatus);


        /// <summary>
        /// 更新隐患到位短信反馈状态
        /// </summary>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "UpdateArriveFeedState")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Status UpdateArriveFeedState();


        /// <summary>
        /// 根据隐患反馈的数据创建相应隐患事件
        /// </summary>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "SyncHiddenDangerEvent")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Status SyncHiddenDangerEvent();


        /// <summary>
        /// 超时无人处理自动创建改造事件
        /// </summary>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "AutoCreateReformEvent")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Status AutoCreateReformEvent();



        /// <summary>
        /// 事件超时未到位，自动发送RTX和短信提醒
        /// </summary>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "AutoSendRtxAndMessage")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Status AutoSendRtxAndMessage();

        /// <summary>
        /// 获取处理中的护管员数据
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "{userID}/GetAllDoingCaseCoor")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.ResultData<CaseCoordinate> GetAllDoingCaseCoor(string userID);


        /// <summary>
        /// 护管员到位围栏上报
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [WebInvoke(Method = "POST", UriTemplate = "ReportInFence")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.ResultWithoutData ReportInFence(ArriveInRecord data);

        /// <summary>
        /// 获取事件定位信息 
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "GetSinglePointLocate?userID={userID}&eventCode={eventCode}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<EventItem> GetSinglePointLocate(string userID, string eventCode);

        #endregion



        #region 编辑图形
        /// <summary>
        /// With neither Method nor UriTemplate set, WCF defaults this operation to POST at the
        /// route InsertAttr. Because the body style defaults to bare, the request body is
        /// deserialized directly into the single AttEditInfo parameter.
        /// </summary>
        [WebInvoke]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.ResultWithoutData InsertAttr(AttEditInfo info);
        #endregion


        #region 整治信息处理

        /// <summary>
        /// 获取整治信息列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetRectificationInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userId={userId}&station={station}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<CaseRectificationModel> GetRectificationInfoList(
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string userId,
            string station,
            string eventInfo,
            string dateFrom,
            string dateTo);

        /// <summary>
        /// 导出整治信息列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="station"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/ExportCaseBoxInfo?userId={userId}&station={station}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<string> ExportCaseBoxInfo(string userId, string station, string eventInfo, string dateFrom, string dateTo);
        #endregion



        #region 检漏统计
        /// <summary>
        /// 根据轨迹自动计算未到位检漏点到位情况，默认当天所有计划
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        [Description(@"根据轨迹自动计算未到位检漏点到位情况，默认当天所有计划")]
        [WebGet]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.ResultData<string> CheckByTraceForLeak(string day);
        #endregion

        #region 抢修突发

        /// <summary>
        /// 根据抢修事件id获取对应的管网图层和编号
        /// </summary>
        /// <param name="eventid"></param>
        /// <returns></returns>
        [Description(@"根据抢修事件id获取对应的管网图层和编号")]
        [WebGet]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.ResultData<RepairGis> GetRepairGis(string eventid);
        #endregion

        #region 抢修统计反馈

        /// <summary>
        /// 获取阀门巡检反馈报表信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description(@"获取阀门巡检反馈报表信息")]
        [WebGet]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<string> GetRepairGisStatisticsInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo);


        /// <summary>
        /// 导出阀门巡检反馈报表信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [Description(@"导出阀门巡检反馈报表信息")]
        [WebGet]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<string> ExportRepairGisStatisticsInfo(string dateFrom, string dateTo);


        #endregion

        #region 阀门工单
        /// <summary>
        /// 通过抢修事件Code查询阀门工单信息
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "GetValveOrderInfo?eventCode={eventCode}&info={info}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<ValveModel> GetValveOrderInfo(string eventCode, string info);



        /// <summary>
        /// 阀门工单管理：分页列表展示
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventCode"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [WebInvoke(Method = "GET", UriTemplate = "GetValveOrderInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventCode={eventCode}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<ValveModel> GetValveOrderInfoWithPaging(
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string eventCode,
            string info,
            string dateFrom,
            string dateTo);
        #endregion

        #region 事件记录
        /// <summary>
        /// 添加事件抢修数据
        /// </summary>
        /// <param name="eventid"></param>
        /// <returns></returns>
        [WebInvoke(Method = "POST", UriTemplate = "AddValveOrderInfo?eventid={eventid}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Status AddValveOrderInfo(string eventid, List<ValveModel> items);



        /// <summary>
        /// Unlike the other operations, this one returns a plain string instead of a Results or
        /// Status wrapper, so clients receive only the serialized string and no status fields.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "SyncData2OldSys?eventCode={eventCode}")]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        string SyncData2OldSys(string eventCode);

        #endregion

        #region 泵站故障统计


        /// <summary>
        /// 获取故障泵站列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="eventType"></param>
        /// <param name="area"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [Description(@"获取故障泵站列表")]
        [WebGet]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<Booster> GetBoosterTroubleInfoWithPaging(string pageSize, string pageIndex, string eventType, string area, string startTime, string endTime);

        /// <summary>
        /// 导出故障泵站列表
        /// </summary>
        /// <param name="area"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [Description(@"导出故障泵站列表")]
        [WebGet]
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Context)]
        CityServer.Lawer.Results<String> ExportBoosterTroubleInfo(string area, string startTime, string endTime);
        #endregion
    }
}
