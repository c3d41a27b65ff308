/*
 * Declares the WCF REST service contract that maps HTTP routes onto operations for events, repair
 * cases and work bills, workflow steps, GIS gathering, material libraries, construction follow-up
 * and statistics. Each operation pairs OperationContract with a WebGet or WebInvoke binding and a
 * CityOperationInterceptor; every one uses InterceptionType.Authorized except GetPatrolEventList,
 * which uses Authenticated. Routes are grouped by prefix (EventManage, CaseManage, WorkFlow,
 * GisGather, MaterialLibManage, BizMaterialManage, StatisticManage, StatisticReportManage), and
 * many come as a plain and a V2 pair. The using aliases EventItem, CaseInfo and PatrolEventItem
 * fix which library supplies those types, so the contract's signatures compile against one
 * definition each.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Web;
using MelveTec.EgovInterface;
using MapgisCity_WorkFlowForm.Code.Entity;
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using MapgisCity_WorkFlowForm.Code.IBLL.SystemManage;
using MapgisCity_WorkFlowForm.Code.BLLFactory;
using MapgisCity_WorkFlowForm.Code.IBLL.App;
using MapgisCity_WorkFlowForm.Code.BLL.SystemManage;
using MapgisCity_WorkFlowForm.Code.BLL.App;
using MapgisCity_WorkFlowForm.Code.Entity.App;
using MapgisCity_WorkFlowForm.Code.IBLL.Base;
using MapgisCity_WorkFlowForm.Code;
using MapgisCity_WorkFlowForm.Code.BLL.Base;
using MapgisCity_WorkFlowForm.Code.Entity.Base;
using Newtonsoft.Json.Linq;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
// using MelveTec.WorkFlow; (no part declares it, and a namespace MelveTec.WorkFlow would hide the engine's class WorkFlow from MelveTec's namespaces)
// using MelveTec.WorkFlow.BLL; (as MelveTec.WorkFlow)
// using MelveTec.WorkFlow.WFInstance; (as MelveTec.WorkFlow)
using CityWorkFlow;
using CityWorkFlow.Model;
// using CityWorkFlow.WorkFlow; (no part declares it, and a namespace CityWorkFlow.WorkFlow would hide the engine's class WorkFlow from CityWorkFlow's namespaces)
using Robot;
using CityServer.Lawer;
using TelnoDex;
using EventItem = GalroRex.EventItem;
using CaseInfo = GalroRex.CaseInfo;
using PatrolEventItem = RalveNia.DAL.PRINOTO_Model.MobileDataModel.PatrolEventItem;
using MapgisCity_BRITENIX_Product.Common;
using Newtonsoft.Json;
using MapgisCity_WorkFlowForm.Code.BLL.SystemManage.CommonArea;
using NPOI.HSSF.UserModel;
using MelveTec.WorkFlowDotNet.Utility;
using DatabaseDAL;using DatabaseDAL.Database;
using CitySupport;
using System.Web.UI;
using Peldavia.MapGISCitySvr.Lawer.Map.Client;
using Peldavia.MapGISCitySvr.Lawer.Map.Client.WebAPI;
using RalveNia.DAL.Common.Base;
using RalveNia.DAL.Common_Model;
using System.IO.Compression;
using Image = System.Drawing.Image;
using CityServer.LogManager;
using static System.Net.Mime.MediaTypeNames;
using System.Security.Cryptography.X509Certificates;

namespace MapgisCity_BRITENIX_Product
{
    //依赖业务层接口定义
    #region 远程技术支持业务层接口定义
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface ICaseManageREST
    {
        /// <summary>
        /// 为了发布测试，建立的一个空的REST接口（test）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/test")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string test();
        /// <summary>
        /// 获取所有事件列表（GetEventBoxWithPaging）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventState={eventState}&eventType={eventType}&eventInfo={eventInfo}&eventDepart={eventDepart}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventState, string eventType, string eventInfo, string eventDepart, string dateFrom, string dateTo);

        /// <summary>
        /// 获取所有事件列表（GetEventBoxWithPagingForQZ）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="eventReporter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/GetEventBoxWithPagingForQZ?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}&eventReporter={eventReporter}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventItemV2> GetEventBoxWithPagingForQZ(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter);

        /// <summary>
        /// 获取事件列表（按发生日期查询）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="eventReporter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}&eventReporter={eventReporter}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventItemV2> GetEventBoxWithPagingV2(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter);

        /// <summary>
        /// 获取办结事件列表（按发生日期查询）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="eventReporter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/GetVerifyEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventItemV2> GetVerifyEventBoxWithPagingV2(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventType, string eventClass, string eventInfo, string eventDepart);

        /// <summary>
        /// 按发生时间查询各状态事件数（按发生日期查询）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="eventReporter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/GetEventStateNum?dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}&eventReporter={eventReporter}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventItemState> GetEventStateNum(string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter);


        /// <summary>
        /// 通过事件编号获取案件对象
        /// </summary>
        /// <param name="eventID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetCaseInfoByEventID?eventID={eventID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetCaseInfoByEventID(int eventID);

        /// <summary>
        ///  保存事件对象(SaveCaseInfo)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/SaveCaseInfo")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> SaveCaseInfo(CaseItem item);

        /// <summary>
        /// 保存事件案件对象(SaveEventInfo 仅保存事件案件表)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManageV2/SaveEventInfo")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status SaveEventInfo(CaseItemV2 item);


        /// <summary>
        /// 保存案件对象
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManageV2/SaveCaseInfo")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItemV2> SaveCaseInfoV2(CaseItemV2 item);

        /// <summary>
        /// 编辑案件内容(EditCaseInfo)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/EditCaseInfo")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status EditCaseInfo(CaseItem item);

        /// <summary>
        /// 编辑案件内容(EditCaseInfo)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManageV2/EditCaseInfo")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status EditCaseInfoV2(CaseItemV2 item);

        /// <summary>
        /// 修改事件状态
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventState"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/EditEventState?eventID={eventID}&eventState={eventState}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status EditEventState(int eventID, string eventState, string opinion);

        /// <summary>
        /// 修改事件状态
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventState"></param>
        /// <param name="opinion"></param>
        /// <param name="name"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/EditEventStateForQZ?eventID={eventID}&eventState={eventState}&opinion={opinion}&name={name}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status EditEventStateForQZ(int eventID, string eventState, string opinion, string name, string depart);

        /// <summary>
        /// 退回工作人员
        /// </summary>
        /// <param name="dispatchMan">派遣人员的名称</param>
        /// <param name="dispatchManID">派遣人员关联的UserID</param>
        /// <param name="flowName">发起的流程类型，参数类似于“案卷类型-流程名称”的格式，可参考基础数据库flow_list表的flowName字段，如“工单案件-应急工单流程”</param>
        /// <param name="eventID">事件对象的ID</param>
        /// <param name="opinion">移交意见，将会存入留言表liuyan中</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GiveBackToWorker?dispatchMan={dispatchMan}&dispatchManID={dispatchManID}&flowName={flowName}&eventID={eventID}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status GiveBackToWorker(string dispatchMan, string dispatchManID, string flowName, string eventID, string opinion);

        /// <summary>
        /// 发起维修流程（LaunchWXFlow）
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="flowName"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="caseID"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/LaunchWXFlow?dispatchMan={dispatchMan}&dispatchManID={dispatchManID}&flowName={flowName}&underTakeMan={underTakeMan}&caseID={caseID}&eventID={eventID}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion);

        /// <summary>
        /// 发起维修流程（LaunchWXFlowV2）
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="flowName"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="caseID"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/LaunchWXFlow?dispatchMan={dispatchMan}&dispatchManID={dispatchManID}&flowName={flowName}&underTakeMan={underTakeMan}&caseID={caseID}&eventID={eventID}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status LaunchWXFlowV2(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion);


        /// <summary>
        /// Deletes events through a GET request on EventManage/DelEvents, so clients use the route
        /// name DelEvents, not the method name. The ID value arrives as an unparsed string straight
        /// from the query string. Any splitting into several IDs or conversion to numbers is left
        /// to the implementing class, and nothing here limits its format. The result is wrapped in
        /// Results&lt;int&gt;; this contract does not fix what the integer counts. Changing the
        /// UriTemplate or the ID key breaks existing callers even when the method name stays the
        /// same.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/DelEvents?ID={ID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> DeleteEventsByEventID(string ID);

        #region 导出相关
        /// <summary>
        /// 导出表格(ExportEventTable)
        /// </summary>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="exportHead">0不导出处置过程中产生的数据（视客户要求而定）
        /// 1导出处置过程中产生的数据
        /// </param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/ExportEventTable?eventState={eventState}&eventType={eventType}&eventInfo={eventInfo}&eventDepart={eventDepart}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportEventTableV1(string eventState, string eventType, string eventInfo, string eventDepart, string dateFrom, string dateTo);

        /// <summary>
        /// 导出表格(ExportEventTable)
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="eventReporter"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/ExportEventTable?dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}&eventReporter={eventReporter}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportEventTable(string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter);

        #endregion

        /// <summary>
        /// 获取验收案件基础数据
        /// </summary>
        /// <param name="eventID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/GetCaseVerifyInfo?eventID={eventID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseVerifyItem> GetCaseVerifyInfo(string eventID);

        /// <summary>
        /// Records a read state for one event, keyed by the EventID query value, which binds to the
        /// EventID string parameter with no conversion. The route is a GET on
        /// EventManage/AddEventReadState even though the name suggests a write, so the operation
        /// responds to plain URL requests and needs no body. It returns Results&lt;string&gt;, and
        /// this contract gives no fixed meaning to the string. GetEventUnreadNum, declared next,
        /// reads a count from the same read-state area under the same EventManage prefix.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/AddEventReadState?EventID={EventID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> AddEventReadState(string EventID);

        /// <summary>
        /// Returns an unread-event count as Results&lt;string&gt; from a GET on
        /// EventManage/GetEventUnreadNum. The method takes no parameters at all, so no user,
        /// department or date filter can be passed through the route. Any narrowing of the count
        /// must come from outside the URI, such as the request context the interceptor sees or the
        /// implementing class. The count is carried as a string rather than an int, so callers that
        /// need a number must parse it on their side.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventUnreadNum")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetEventUnreadNum();

        /// <summary>
        /// 获取部件管理-进行中案件(GetMaintenanceDoingCase)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName">案件办理进程名称</param>
        /// <param name="eventType">案件所属类型</param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/DoingCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&reportInfo={reportInfo}&dispatchMan={dispatchMan}&isRead={isRead}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetMaintenanceDoingCase(string UserID, string pageIndex, string pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo);

        /// <summary>
        /// Variant of the DoingCase route at CaseManage/{UserID}/DoingCaseForValtaza. It has the
        /// same twelve parameters in the same order and returns the same Results&lt;CaseItem&gt;,
        /// so only the path segment separates the two. UserID is a path segment, and WCF binds
        /// path-segment variables only to string parameters, so it stays a string. All paging and
        /// date values are also plain strings here, so parsing them and handling empty or malformed
        /// values is up to the implementation. The V2 route instead takes int pageIndex and
        /// pageSize.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/DoingCaseForValtaza?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&reportInfo={reportInfo}&dispatchMan={dispatchMan}&isRead={isRead}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetMaintenanceDoingCaseForValtaza(string UserID, string pageIndex, string pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo);

        /// <summary>
        /// 进行中案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{userID}/DoingCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&isRead={isRead}&state={state}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItemV2> GetMaintenanceDoingCaseV2(string userID, int pageIndex, int pageSize
                                    , string sortFields, string direction, string activeName
                                    , string eventType, string eventClass, string reportInfo
                                    , string dateFrom, string dateTo, string dispatchDateFrom
                                    , string dispatchDateTo, string dispatchMan, string isRead, string state);

        /// <summary>
        /// 获取部件管理-办结案件(GetMaintenanceDoneCase)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName">案件办理进程名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/DoneCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&reportInfo={reportInfo}&dispatchMan={dispatchMan}&isRead={isRead}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetMaintenanceDoneCase(string UserID, string pageIndex, string pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo);

        /// <summary>
        /// Variant of the DoneCase route that adds a feedbackDepart filter between dispatchMan and
        /// isRead, at CaseManage/{UserID}/DoneCaseForValtaza. Query values bind to parameters by
        /// name rather than by position, so the template order and the parameter order may differ
        /// without harm. Any parameter added here, however, needs both a template variable and a
        /// matching parameter, or WCF rejects the contract when the service starts. As with the
        /// other CaseManage routes, paging and dates are strings and reach the implementation
        /// unvalidated.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/DoneCaseForValtaza?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&reportInfo={reportInfo}&dispatchMan={dispatchMan}&feedbackDepart={feedbackDepart}&isRead={isRead}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetMaintenanceDoneCaseForValtaza(string UserID, string pageIndex, string pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string feedbackDepart, string isRead, string dateFrom, string dateTo);
        
        /// <summary>
        /// 获取办结案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{userID}/DoneCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&isRead={isRead}&state={state}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItemV2> GetMaintenanceDoneCaseV2(string userID, int pageIndex, int pageSize
                            , string sortFields, string direction, string activeName
                            , string eventType, string eventClass, string reportInfo
                            , string dateFrom, string dateTo, string dispatchDateFrom
                            , string dispatchDateTo, string dispatchMan, string isRead, string state);

        /// <summary>
        /// 获取部件管理-进行中工单(GetAllWorkBill)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="workBillCode"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/AllWorkBill?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&workBillCode={workBillCode}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchMan={dispatchMan}&isRead={isRead}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetAllWorkBill(string UserID, string pageIndex, string pageSize, string sortFields, string direction, string activeName, string eventType, string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead);

        /// <summary>
        /// Same as AllWorkBill, plus a trailing depart filter. As with the other ForValtaza
        /// routes, all paging and date values are passed through as unparsed strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/AllWorkBillForValtaza?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&workBillCode={workBillCode}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchMan={dispatchMan}&isRead={isRead}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetAllWorkBillForValtaza(string UserID, string pageIndex, string pageSize, string sortFields, string direction, string activeName, string eventType, string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead,string depart);
        
        /// <summary>
        /// 获取所有工单
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="depart"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{userID}/AllWorkBill?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&depart={depart}&isRead={isRead}&state={state}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItemV2> GetAllWorkBillV2(string userID, int pageIndex, int pageSize
                                            , string sortFields, string direction, string activeName
                                            , string eventType, string eventClass, string reportInfo
                                            , string dateFrom, string dateTo, string dispatchDateFrom
                                            , string dispatchDateTo, string dispatchMan, string depart, string isRead, string state);

        /// <summary>
        /// 获取所有工单各个状态数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="depart"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{userID}/AllWorkBillState?activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&depart={depart}&isRead={isRead}&state={state}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItemState> GetAllWorkBillState(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state);

        /// <summary>
        /// 获取进行中工单各个状态数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{userID}/DoingWorkBillState?activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&isRead={isRead}&state={state}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItemState> GetDoingWorkBillState(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state);

        /// <summary>
        /// 获取办结工单各个状态数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{userID}/DoneWorkBillState?activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&isRead={isRead}&state={state}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItemState> GetDoneBillState(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state);

        #region 导出 工单
        /// <summary>
        /// 导出工单信息   
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/ExportWorkBillInfo?sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&workBillCode={workBillCode}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchMan={dispatchMan}&isRead={isRead}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportWorkBillInfoV1(string UserID, string sortFields, string direction, string activeName, string eventType, string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead);

        /// <summary>
        /// 导出部件信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="activeName"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dispatchDateFrom"></param>
        /// <param name="dispatchDateTo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="depart"></param>
        /// <param name="isRead"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{userID}/ExportWorkBillInfo?activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&depart={depart}&isRead={isRead}&state={state}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportWorkBillInfo(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state);

        #endregion

        /// <summary>
        /// 巡查员上报部件事件(ReportPatrolEvent)
        /// </summary>
        /// <param name="pEvent"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/PatrolEvent")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> ReportPatrolEvent(PatrolEvent pEvent);

        /// <summary>
        /// 巡查员上报部件事件(数据库存储方式，ReportPatrolEventV2)
        /// </summary>
        /// <param name="pEvent"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManageV2/PatrolEvent")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> ReportPatrolEventV2(PatrolEvent pEvent);

        /// <summary>
        /// 案件移交（CaseHandOver）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="toUserName"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <returns>"OK"表示正常生成下一步骤表单并自动跳转,"ERR"表示出现异常,其余均为下一步骤的表单链接</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CaseHandOver(CaseInfo caseInfo);

        /// <summary>
        /// 案件移交(CaseHandOverV2)
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="toUserName"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlowV2/CaseHandOver")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CaseHandOverV2(CaseInfo caseInfo);

        /// <summary>
        /// 办结案件通过(EventVerifyPass)
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="userID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlowV2/EventVerifyPass?eventID={eventID}&userID={userID}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string EventVerifyPass(string eventID, string userID, string opinion);

        /// <summary>
        /// 办结案件不通过(EventVerifyNoPass)
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="userID"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlowV2/EventVerifyNoPass?caseID={caseID}&userID={userID}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string EventVerifyNoPass(string caseID, string userID, string opinion);

        /// <summary>
        /// 办结案件单人通过(EventVerifyOnePass)
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="userID"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlowV2/EventVerifyOnePass?caseID={caseID}&userID={userID}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string EventVerifyOnePass(string caseID, string userID, string opinion);


        /// <summary>
        /// 案件退回（CaseHandBack）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="toUserName"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <returns>"OK"表示正常生成下一步骤表单并自动跳转,"ERR"表示出现异常,其余均为下一步骤的表单链接</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandBack")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CaseHandBack(CaseInfo caseInfo);

        /// <summary>
        /// 案件退回（CaseHandBackV2）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="toUserName"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlowV2/CaseHandBack")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CaseHandBackV2(CaseInfo caseInfo);

        /// <summary>
        /// 案件归档（CaseFinish）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <param name="thumbJson"></param>
        /// <returns>"OK"表示正常生成下一步骤表单并自动跳转,"ERR"表示出现异常,其余均为下一步骤的表单链接</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinish")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CaseFinish(CaseInfo caseInfo);

        /// <summary>
        /// 案件归档（CaseFinishV2）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <param name="thumbJson"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlowV2/CaseFinish")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CaseFinishV2(CaseInfo caseInfo);

        /// <summary>
        /// 案件归档撤销（CaseDrawBack）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <param name="thumbJson"></param>
        /// <returns>"OK"表示正常生成下一步骤表单并自动跳转,"ERR"表示出现异常,其余均为下一步骤的表单链接</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseDrawBack")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CaseDrawBack(CaseInfo caseInfo);

        /// <summary>
        /// 案件归档撤销（CaseDrawBackV2）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <param name="thumbJson"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlowV2/CaseDrawBack")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CaseDrawBackV2(CaseInfo caseInfo);


        /// <summary>
        /// 获取移交案件可选择的人员集合(GetStepHandoverToUsers)
        /// </summary>
        /// <param name="stepId"></param>
        /// <param name="eventAssessmentGrade"></param>
        /// <returns>返回选项树，<see cref="TreeNodeSerializable"/></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo);
        
        /// <summary>
        /// 获取工单基本信息(GetGongDanBasicInfo)
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GongDanInfo?CaseID={CaseID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetGongDanBasicInfo(string CaseID);

        /// <summary>
        /// 获取工单基本信息(GetGongDanBasicInfoV2)
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/GongDanInfo?CaseID={CaseID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItemV2> GetGongDanBasicInfoV2(string CaseID);

        /// <summary>
        /// 获取工单基本状态信息
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/WorkBillState?CaseID={CaseID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<WorkBillProcess> GetWorkBillStateInfo(string CaseID);

        /// <summary>
        /// 获取工单基本状态信息
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/WorkBillState?CaseID={CaseID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<WorkBillProcess> GetWorkBillStateInfoV2(string CaseID);

        /// <summary>
        /// 获取案卷进程名(GetActiveNamesByWhereType)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="whereType">案卷类型：All、Done、Doing</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/ActiveNames?whereType={whereType}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetActiveNamesByWhereType(string UserID, string whereType);

        /// <summary>
        /// 根据用户ID，返回首页上各菜单的编报案件（事件）数量及名称(GetHomePageCountInfo)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="menuInfos"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HomePage")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        List<MenuInfoReturns> GetHomePageCountInfo(List<HomePage> menuInfos);

        /// <summary>
        /// 根据用户ID，返回首页上各菜单的编报案件（事件）数量及名称(GetHomePageCountInfoV2)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="menuInfos"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HomePageV2")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        List<MenuInfoReturns> GetHomePageCountInfoV2(List<HomePage> menuInfos); 

        /// <summary>
        /// 获取现有的派遣人信息(GetDispatchManExisted)
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/DispatchMans")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetDispatchManExisted(string UserID);

        /// <summary>
        /// 获取现有的处置人信息(GetFeedbackDepartExisted)
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/FeedbackDepart")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetFeedbackDepartExisted(string UserID);

        /// <summary>
        /// 获取现有的派遣人信息(GetDispatchManExistedV2)
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{UserID}/DispatchMans")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetDispatchManExistedV2(string UserID);

        /// <summary>
        /// 获取维修组现有的处置人信息(GetRepairManExistedV2)
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{UserID}/RepairMans?depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetRepairManExistedV2(string UserID, string depart);

        /// <summary>
        /// 获取现有的维修组信息(GetRepairGroupExistedV2)
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/{UserID}/RepairGroup")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetRepairGroupExistedV2(string UserID);

        /// <summary>
        /// 查询指定地图指定图层上的地理要素（一般用于获取对象的属性信息）(MapQueryLayer)
        /// </summary>
        /// <param name="geometry">查询的几何图形信息（WKT字符串）</param>
        /// <param name="inSR">范围查询的地理坐标系</param>
        /// <param name="geometryType">查询的几何图形的类型，参考类型MapGISClient.Map.Client.GeoObjType</param>
        /// <param name="bufdistance">缓冲距离，目前只支持点作为中心（其他类型直接传"-1"）</param>
        /// <param name="where">属性筛选条件</param>
        /// <param name="spatialRel">空间关系</param>
        /// <param name="returnGeometry">是否返回要素的几何图形</param>
        /// <param name="outSR">返回要素的坐标系</param>
        /// <param name="outFields">指定返回字段</param>
        /// <param name="paging">是否分页</param>
        /// <param name="orderby">排序字段</param>
        /// <param name="sortType">排序方式</param>
        /// <param name="f">数据格式，目前支持“xml”，"json"</param>
        /// <param name="text">文本匹配</param>
        /// <param name="limitPolygon">查询边界，目前只支持WKT字符串格式</param>
        /// <param name="limitType">查询边界的类型，参考类型MapGISClient.Map.Client.GeoObjType</param>
        /// <param name="limitSR">查询边界的坐标系</param>
        /// <param name="ExportFlag">是否导出几何坐标</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "MapServer/query?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&bufdistance={bufdistance}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&sortType={sortType}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&ExportFlag={ExportFlag}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        FindResult MapQueryLayer(string geometryType, string geometry, int inSR, double bufdistance,
             string text, string where, string spatialRel, bool returnGeometry, int outSR,
             string outFields, string paging, string orderby, string sortType, string f, string limitPolygon,
             string limitType, int limitSR, short ExportFlag);



        // <summary>
        /// 查询巡查在途事件列表
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">截止日期</param>   
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolEventList?pageSize={pageSize}&pageIndex={pageIndex}&startTime={startTime}&endTime={endTime}&reporterName={reporterName}&departName={departName}")]
        [CityOperationInterceptor(InterceptionType.Authenticated)]
        Results<PatrolEventItem> GetPatrolEventList(string pageSize, string pageIndex, string startTime, string endTime, string reporterName, string departName);

        /// <summary>
        /// 查询要素的专业属性表
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<string> GetProjectElement(int ID);

        /// <summary>
        /// 采集（扫街）改版，任务列表接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<string> FetchGatherHistoryList(int userID, int startIndex, int endIndex);

        /// <summary>
        /// Lists in-progress gathering tasks as a ResultDataTable. WebGet has no UriTemplate, so
        /// WCF's default applies: the path is the operation name FetchGatherDoingList, and each
        /// parameter is read from a query key of the same name. userID, pageIndex and pageSize are
        /// int. WCF converts them before the method runs, so a non-numeric or missing value fails
        /// the request instead of reaching the code as an empty string. The other filters stay
        /// strings, and the list mirrors the CaseManage DoingCase filter set.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultDataTable FetchGatherDoingList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo);

        /// <summary>
        /// Counterpart of FetchGatherDoingList for finished tasks, with an identical parameter list
        /// and ResultDataTable return. It relies on the same default WebGet addressing: path
        /// FetchGatherDoneList, one query key per parameter. Int conversion for userID, pageIndex
        /// and pageSize happens before dispatch, so a bad value fails the call. Renaming the method
        /// or any parameter changes the public URL, because no explicit template pins it. By
        /// contrast, FetchGatherHistoryList pages with startIndex and endIndex, not pageIndex and
        /// pageSize.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultDataTable FetchGatherDoneList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo);

        /// <summary>
        /// Lists all gathering tasks. It differs from the doing and done lists in taking
        /// workBillCode where they take reportInfo, matching the CaseManage AllWorkBill filter set.
        /// The other parameters, the default WebGet addressing and the ResultDataTable return are
        /// the same. Because of that difference, a caller cannot send one query string to all three
        /// list routes: a reportInfo key here is not bound to any parameter. The int parameters
        /// userID, pageIndex and pageSize must parse as integers, or the request fails before the
        /// implementation is called.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultDataTable FetchGatherAllList(int userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string workBillCode, string dispatchMan, string isRead, string dateFrom, string dateTo);

        /// <summary>
        /// 采集（扫街）改版，任务详情接口
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultDataTable FetchGatherDetail(int id);

        /// <summary>
        /// 采集（扫街）改版，采集工程录入接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string CreateGatherCase();

        /// <summary>
        /// 采集（扫街）改版，汇报人员列表接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<string> FetchGatherReporters();

        /// <summary>
        /// 采集（扫街）改版，任务提交接口
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<string> CommitProject(int id);

        /// <summary>
        /// 采集（扫街）改版，任务删除接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultWithoutData DeleteGatherDataProject(string CaseNO);

        /// <summary>
        /// 采集（扫街）改版，获取人员列表接口（供采集器和web端）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        TreeNodeSerializable GetHandOverUser();

        /// <summary>
        /// 采集（扫街）改版，数据上报接口（供web端）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GatherDataReport?userID={userID}&Position={Position}&Desc={Desc}&Addr={Addr}&imgUrls={imgUrls}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultWithoutData GatherDataReport(GatherProjectBean bean, int userID, string Position, string Desc, string Addr, string imgUrls);

        /// <summary>
        /// 采集（扫街）改版，采集任务修改接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultWithoutData GatherDataUpdateReport(GatherProjectBean bean);

        /// <summary>
        /// 采集（扫街）改版，获取扫街信息状态和信息替换单位
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<string> GetFeedbackAttr(string Type);

        /// <summary>
        /// 采集（扫街）改版，获取所有图层信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<GatherDataLayer> GetGatherDataLayer();

        /// <summary>
        /// 采集（扫街）改版，获取所有正在进行中的任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<GatherProjectBean> GetGatherDataProject(int UserID);

        /// <summary>
        /// 采集（扫街）改版，获取所有的登记过的任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<GatherProjectBean> GetGatherDataProjectDone(int UserID);

        #region GIS采集相关接口

        /// <summary>
        /// 采集事件列表（按发生日期查询）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/GetGisGatherEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventState={eventState}&dateFrom={dateFrom}&dateTo={dateTo}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<GisGahterEventItem> GetGisGatherEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
                                                string eventState, string eventClass, string eventInfo, string eventDepart, string dateFrom, string dateTo);

        /// <summary>
        /// 按发生时间查询采集各状态事件数（按发生日期查询）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventClass"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/GetGisGatherEventStateNum?dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventItemState> GetGisGatherEventStateNum(string dateFrom, string dateTo,
        string eventState, string eventType, string eventClass, string eventInfo, string eventDepart);

        /// <summary>
        /// 根据项目主键ID，获取采集包括的专题信息列表
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/GetElementInfoList?ProjectID={ProjectID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<GisGahterElementItem> GetElementInfoList(string projectID);

        /// <summary>
        /// 发起采集（发起任务）流程（LaunchGisGatherFlow）
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="flowName"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="projectID"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/LaunchGisGatherFlow?dispatchMan={dispatchMan}&dispatchManID={dispatchManID}&flowName={flowName}&underTakeMan={underTakeMan}&projectID={projectID}&eventID={eventID}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status LaunchGisGatherFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string projectID, string eventID, string opinion);


        /// <summary>
        /// 获取采集（探勘）进行中工单(GetGisGatherDoingCase)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/{UserID}/DoingCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<GisGahterCaseItem> GetGisGatherDoingCase(string UserID, string pageIndex, string pageSize,
                                                    string sortFields, string direction, string activeName,
                                                    string eventClass,
                                                    string reportInfo, string dateFrom, string dateTo);
       
        /// <summary>
        /// 获取采集（探勘）办结工单(GetGisGatherDoneCase)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/{UserID}/DoneCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<GisGahterCaseItem> GetGisGatherDoneCase(string UserID, string pageIndex, string pageSize,
                                                    string sortFields, string direction, string activeName,
                                                    string eventClass,
                                                    string reportInfo, string dateFrom, string dateTo);

        /// <summary>
        /// 获取采集（探勘）所有工单(GetGisGatherAllCase)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="activeName"></param>
        /// <param name="eventClass"></param>
        /// <param name="reportInfo"></param>
        /// <param name="dispatchMan"></param>
        /// <param name="isRead"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/{UserID}/AllCase?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<GisGahterCaseItem> GetGisGatherAllCase(string UserID, string pageIndex, string pageSize,
                                                    string sortFields, string direction, string activeName,
                                                    string eventClass,
                                                    string reportInfo, string dateFrom, string dateTo);

        /// <summary>
        /// 获取采集（探勘）案卷进程名(GetGisGatherActiveNamesByWhereType)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="whereType">案卷类型：All、Done、Doing</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/{UserID}/ActiveNames?whereType={whereType}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<GisGahterCaseItem> GetGisGatherActiveNamesByWhereType(string UserID, string whereType);

        /// <summary>
        /// 采集工单详情(GetGisGatherBasicInfo)
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/GetGisGatherBasicInfo?CaseID={CaseID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<GisGahterCaseItem> GetGisGatherBasicInfo(string CaseID);

        /// <summary>
        /// 采集案件移交（GisGatherCaseHandOver）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="toUserName"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <returns>"OK"表示正常生成下一步骤表单并自动跳转,"ERR"表示出现异常,其余均为下一步骤的表单链接</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GisGather/GisGatherCaseHandOver")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string GisGatherCaseHandOver(CaseInfo caseInfo);

        /// <summary>
        /// 采集案件撤销（GisGatherCaseDrawBack）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <param name="thumbJson"></param>
        /// <returns>"OK"表示正常生成下一步骤表单并自动跳转,"ERR"表示出现异常,其余均为下一步骤的表单链接</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GisGather/GisGatherCaseDrawBack")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string GisGatherCaseDrawBack(CaseInfo caseInfo);

        /// <summary>
        /// 采集案件退回（GisGatherCaseHandBack）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="toUserName"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <returns>"OK"表示正常生成下一步骤表单并自动跳转,"ERR"表示出现异常,其余均为下一步骤的表单链接</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GisGather/GisGatherCaseHandBack")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string GisGatherCaseHandBack(CaseInfo caseInfo);


        /// <summary>
        /// 采集案件归档（GisGatherCaseFinish）
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="caseJson"></param>
        /// <param name="liuyanJson"></param>
        /// <param name="thumbJson"></param>
        /// <returns>"OK"表示正常生成下一步骤表单并自动跳转,"ERR"表示出现异常,其余均为下一步骤的表单链接</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GisGather/GisGatherCaseFinish")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        string GisGatherCaseFinish(CaseInfo caseInfo);
        
        /// <summary>
        /// GIS数据入库（GisDataCommit）
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="depart"></param>
        /// <param name="caseCode"></param>
        /// <param name="toWebFormData"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GisGather/GisDataCommit?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status GisDataCommit(string projectID);

        #endregion GIS采集相关接口

        /// <summary>
        /// 获取现有的上报事件部门信息(GetResportEventsDepartExisted)
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/{UserID}/EventsDepart")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetResportEventsDepartExisted(string UserID);

        /// <summary>
        /// 获取上报事件部门的人员列表(GetReportDepartUserList)
        /// </summary>
        /// <param name="depart"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/EventsDepartUser?depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetReportDepartUserList(string depart);

        /// <summary>
        /// 案件查询相关(统计)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <param name="name"></param>
        /// <param name="onTimeDeadline"></param>
        /// <param name="replyTimeDeadline"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/GetCaseReportInfoList?CaseID={CaseID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseReportInfo> GetCaseReportInfoList(string caseID);
        /// <summary>
        /// Returns the delay records of one case as Results&lt;CaseDelayInfo&gt;. The template
        /// variable CaseID is bound to the caseID parameter, so the query key clients send is
        /// CaseID. The value stays a string, and WCF does no numeric check on it. It sits between
        /// GetCaseReportInfoList and GetCaseBackInfoList, which use the same CaseManageV2 prefix
        /// and the same single CaseID key, so a client can fetch report, delay and return histories
        /// for one case with the same query value.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/GetCaseDelayInfoList?CaseID={CaseID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseDelayInfo> GetCaseDelayInfoList(string caseID);
        /// <summary>
        /// Returns the return (send-back) records of one case as Results&lt;CaseBackInfo&gt;, from
        /// a GET on CaseManageV2/GetCaseBackInfoList. Like its two neighbours, it binds the CaseID
        /// query key to the caseID string parameter without conversion. An empty or absent key
        /// therefore reaches the implementation as an empty or null string rather than failing in
        /// WCF. Handling those cases is left to the implementing class; this contract neither
        /// checks nor defaults the value.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/GetCaseBackInfoList?CaseID={CaseID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseBackInfo> GetCaseBackInfoList(string caseID);

        /// <summary>
        /// Pages through cases waiting for delay verification, filtered by verifyState, reportType
        /// and caseCode. Every argument, including pageIndex and pageSize, is a string, so the
        /// implementation must parse the paging values and choose a fallback for blanks. The result
        /// rows are CaseDelayVerifyInfo. UpdateDelayVerifyState, declared next, takes a delayID
        /// together with a state, verifyMan and verifyGroup, so a client typically reads this list
        /// to get the delay ID it then submits. Sorting is driven by the free-text sortFields and
        /// direction values.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/GetDelayVerifyCaseList?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&verifyState={verifyState}&reportType={reportType}&caseCode={caseCode}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseDelayVerifyInfo> GetDelayVerifyCaseList(string pageIndex, string pageSize, string sortFields, string direction, string verifyState, string reportType, string caseCode);

        /// <summary>
        /// 超期审核
        /// </summary>
        /// <param name="delayID"></param>
        /// <param name="state"></param>
        /// <param name="verifyMan"></param>
        /// <param name="verifyGroup"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/UpdateDelayVerifyState?delayID={delayID}&state={state}&verifyMan={verifyMan}&verifyGroup={verifyGroup}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Status UpdateDelayVerifyState(string delayID, string state, string verifyMan, string verifyGroup);


        /// <summary>
        /// 随行物料库物料列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="Type"></param>
        /// <param name="Name"></param>
        /// <param name="Spec"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialLibManage/GetMaterialLibList?UserID={UserID}&Type={Type}&Name={Name}&Spec={Spec}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<MaterialLib> GetMaterialLibList(string UserID, string Type, string Name, string Spec, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 随行物料库新增
        /// </summary>
        /// <param name="ml">MaterialLib对象实体</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MaterialLibManage/AddMaterial")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> AddMaterial(MaterialLib ml);
               
        /// <summary>
        /// 随行物料库修改
        /// </summary>
        /// <param name="ml">MaterialLib对象实体</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MaterialLibManage/EditMaterial")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> EditMaterial(MaterialLib ml);

        /// <summary>
        /// 随行物料库删除物料
        /// </summary>
        /// <param name="isRealDeleted">是否真实删除(0-仅仅是修改状态;1-物理删除)</param>
        /// <param name="DeleteIds">删除的Id（多个用英文逗号相连）</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialLibManage/DeleteMaterial?isRealDeleted={isRealDeleted}&DeleteIds={DeleteIds}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> DeleteMaterial(int isRealDeleted, string DeleteIds);

        /// <summary>
        /// 上报随行物料（根据Excel的物料表）
        /// </summary>
        /// <param name="userID">操作用户ID</param>
        /// <param name="userName">操作用户名称</param>
        /// <param name="fileName">操作文件名称</param>
        /// <param name="filePath">操作文件路径+文件名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialLibManage/ImportMaterial?userID={userID}&userName={userName}&fileName={fileName}&filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> ImportMaterial(string userID, string userName, string fileName, string filePath);

        /// <summary>
        /// 获取随行物料库（提取所有的分组信息--存储名称和图片路径）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialLibManage/GetRepositoryList")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<MaterialLib> GetRepositoryList();

        /// <summary>
        /// 生成物料库模板.xls文件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialLibManage/GenerateMaterialXlsTemplate")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GenerateMaterialXlsTemplate();

        /// <summary>
        /// Looks up material-library entries by the Type, Name and Spec query keys, which bind to
        /// the lowercase type, name and spec parameters. Unlike GetMaterialLibList, it has no
        /// UserID and no paging or sort arguments, so the whole matching set comes back in one
        /// Results&lt;MaterialLib&gt;. All three filters are strings that reach the implementation
        /// as sent, with empty values passed on unchanged. The BizMaterialManage route
        /// GetBizMaterialByLevel has the same shape plus a CaseId key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialLibManage/GetMaterialByLevel?Type={type}&Name={name}&Spec={spec}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<MaterialLib> GetMaterialByLevel(string type,string name,string spec);



        /// <summary>
        /// 消防-个性化设置 ： 随行物料库物料列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="Type"></param>
        /// <param name="Name"></param>
        /// <param name="Spec"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BizMaterialManage/GetBizMaterialList?UserID={UserID}&CaseId={CaseId}&Type={Type}&Name={Name}&Spec={Spec}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<BizMaterial> GetBizMaterialList(string UserID, string CaseId, string Type, string Name, string Spec, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 消防-个性化设置 ： 随行物料库新增
        /// </summary>
        /// <param name="ml">MaterialLib对象实体</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BizMaterialManage/AddBizMaterial")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> AddBizMaterial(BizMaterial ml);

        /// <summary>
        /// 消防-个性化设置 ： 随行物料库修改
        /// </summary>
        /// <param name="ml">MaterialLib对象实体</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BizMaterialManage/EditBizMaterial")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> EditBizMaterial(BizMaterial ml);

        /// <summary>
        /// 消防-个性化设置 ： 随行物料库删除物料
        /// </summary>
        /// <param name="isRealDeleted">是否真实删除(0-仅仅是修改状态;1-物理删除)</param>
        /// <param name="DeleteIds">删除的Id（多个用英文逗号相连）</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BizMaterialManage/DeleteBizMaterial?isRealDeleted={isRealDeleted}&DeleteIds={DeleteIds}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<int> DeleteBizMaterial(int isRealDeleted, string DeleteIds);

        /// <summary>
        /// 消防-个性化设置 ： 获取随行物料库（提取所有的分组信息--存储名称和图片路径）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BizMaterialManage/GetBizRepositoryList?CaseId={CaseId}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<BizMaterial> GetBizRepositoryList(string CaseId);


        /// <summary>
        /// Case-scoped copy of GetMaterialByLevel for the BizMaterial tables. The CaseId key
        /// selects the case, and Type, Name and Spec bind to the lowercase type, name and spec
        /// parameters. There is no paging, so all matches return in one Results&lt;BizMaterial&gt;.
        /// Its route lives under the BizMaterialManage prefix, next to the add, edit and delete
        /// routes that take BizMaterial bodies or comma-joined ID lists. Like GetBizRepositoryList,
        /// this lookup is keyed by CaseId, while the MaterialLibManage routes have no case at all.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BizMaterialManage/GetBizMaterialByLevel?CaseId={CaseId}&Type={type}&Name={name}&Spec={spec}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<BizMaterial> GetBizMaterialByLevel(string CaseId, string type, string name, string spec);

        /// <summary>
        /// Returns every BizMaterial entry for a UserID and CaseId pair without paging, sorting or
        /// type, name or spec filters. GetBizMaterialList, by contrast, pages and filters the same
        /// kind of entries. Both values are strings taken straight from the query string, so absent
        /// keys arrive as null or empty and are handled, if at all, by the implementing class. A
        /// caller wanting the full list for a case uses this route instead of walking pages.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BizMaterialManage/GetAllBizMaterialList?UserID={UserID}&CaseId={CaseId}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<BizMaterial> GetAllBizMaterialList(string UserID, string CaseId);

       /// <summary>
        /// 获取事件管理-事件类型树形列表
        /// </summary>
        /// <param name="parentName"></param>
        /// <param name="leafName"></param>
        /// <returns>JSON:[{parentName,[{leafName,caseType,bType,eventB_cbDef,eventAssessmentGrade},...]},...]</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/GetEventTypeTree?parentName={parentName}&leafName={leafName}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<TreeData> GetEventTypeTree(string parentName, string leafName);


        /// <summary>
        /// 城管相关接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        DepartListResult GetPatrolDeparts();
        /// <summary>
        /// Lists patrol users of one department as a DepartUserListResult. With WebGet and no
        /// template, the URL is GetPatrolUserListByDepartID and the department is read from a
        /// departID query key. The key must match the parameter name, since no template maps it.
        /// departID is a string, so any numeric check falls to the implementation.
        /// GetPatrolDeparts, declared just above, takes no arguments and returns a
        /// DepartListResult.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        DepartUserListResult GetPatrolUserListByDepartID(string departID);
        /// <summary>
        /// Fetches construction entries under default WebGet addressing: path FetchConstructList,
        /// one query key per parameter. Paging uses startIndex and endIndex ints, which WCF
        /// converts before dispatch, so a non-integer value fails the request. uid, type, the time
        /// range, key and reportName remain strings passed on unchecked. Results come back as
        /// ResultData&lt;ThreePartConstructionEntity&gt;. Renaming the method or any parameter
        /// changes the public URL or its query keys.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<ThreePartConstructionEntity> FetchConstructList(string uid, string type, string startTime, string endTime, int startIndex, int endIndex, string key, string reportName);
        /// <summary>
        /// Accepts a form submission. WebInvoke without a Method uses POST, so the request needs a
        /// body. The table name comes from the table query key in the template. The controls list
        /// is the only parameter left out of the template, so WCF reads it from the request body as
        /// a serialized List&lt;GDControlBase&gt;. Moving controls into the template, or adding a
        /// second body parameter, would change how the request must be sent. The route name is kept
        /// exactly as the method name.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ReportThreePartGDFormForBRARILIN?table={table}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<string> ReportThreePartGDFormForBRARILIN(string table, List<GDControlBase> controls);
        /// <summary>
        /// Fetches construction base records, filtered by departID, userID, state, a key text and a
        /// time range. All six arguments are strings bound by default WebGet addressing, with path
        /// FetchConstructBaseList and one query key per parameter. There is no paging argument, so
        /// the whole filtered set comes back in one ResultData&lt;ConstructionBaseEntity&gt;.
        /// FetchConstructList, by contrast, pages with startIndex and endIndex. Empty or missing
        /// keys reach the implementation as null or empty strings rather than failing in WCF.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<ConstructionBaseEntity> FetchConstructBaseList(string departID, string userID, string state, string key, string startTime, string endTime);
        /// <summary>
        /// Returns one construction's details as a ConstructionDetailResult, addressed by an id
        /// query key. With no UriTemplate, the URL path is the method name exactly as spelled,
        /// GetConstructionDetaiByID. Correcting the spelling would therefore change the route and
        /// break existing callers. id is a string, so WCF does not reject a non-numeric value;
        /// handling it is up to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ConstructionDetailResult GetConstructionDetaiByID(string id);
        /// <summary>
        /// Lists follow-up records for one construction within a time range, returned as
        /// ResultData&lt;ConstructionFollowEntity&gt;. The query keys are constructionID, startTime
        /// and endTime, all strings. The date format is not fixed by this contract, so it depends
        /// on how the implementing class parses them. GetLastFollowInfo returns the same entity
        /// type but names its key constructID, so a client switching between the two routes must
        /// rename the key as well.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<ConstructionFollowEntity> GetConstructFollowList(string constructionID, string startTime, string endTime);
        /// <summary>
        /// Returns follow-up information for one construction, selected by the constructID query
        /// key, as ResultData&lt;ConstructionFollowEntity&gt;. The key differs from the
        /// constructionID key used by GetConstructFollowList. Because default WebGet addressing
        /// binds query keys to parameter names, sending constructionID here leaves constructID
        /// unbound. The wrapper is a ResultData, the same type as the list route, even though no
        /// time range is taken.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultData<ConstructionFollowEntity> GetLastFollowInfo(string constructID);
        /// <summary>
        /// Accepts a follow-up report. WebInvoke has no Method, so it is a POST to FollowReport,
        /// and the single followEntity parameter is not in the template, so its
        /// ConstructionFollowEntity comes from the request body. The answer is a ResultWithoutData,
        /// which carries only an outcome. The same entity type is returned by
        /// GetConstructFollowList and GetLastFollowInfo, so clients can post back the shape those
        /// routes return.
        /// </summary>
        [OperationContract]
        /// <summary>
        /// 巡查人员跟踪上报
        /// </summary>
        /// <param name="table">跟踪表名称</param>
        /// <param name="gpsFollow">跟踪点</param>
        /// <returns></returns>
        [WebInvoke(UriTemplate = "FollowReport")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        ResultWithoutData FollowReport(ConstructionFollowEntity followEntity);



        #region 统计分析
        /// <summary>
        /// 查询事件分类统计
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="depart">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetEventTypeStatList?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventTypeStatModel> GetEventTypeStatList(string dateFrom, string dateTo, string depart);



        /// <summary>
        /// 查询某一个人的所有的统计数据
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryOnePersonDetailInfo?userName={userName}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventTypeStatModel> QueryOnePersonDetailInfo(string userName, string dateFrom, string dateTo);

        /// <summary>
        /// 查询某一个人的日志
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryOnePersonDayReportInfo?depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventTypeStatModel> QueryOnePersonDayReportInfo(string depart);


        /// <summary>
        /// 导出事件统计分析
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="depart">部门</param>
        /// <param name="bExportAllHead">导出所有表头</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/ExportEventStatic?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}&bExportAllHead={bExportAllHead}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportEventStatic(string dateFrom, string dateTo, string depart, int bExportAllHead);

        /// <summary>
        /// 查询部门列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetDepartmentList")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> GetDepartmentList();

        /// <summary>
        /// 养护模块：01 案件查询（按日期区间统计）
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <param name="name"></param>
        /// <param name="onTimeDeadline"></param>
        /// <param name="replyTimeDeadline"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryCaseListV1?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}&name={name}&onTimeDeadline={onTimeDeadline}&replyTimeDeadline={replyTimeDeadline}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        StatisticResults<MaintanceCase> QueryCaseListV1(int pageIndex, int pageSize, string sortFields, string direction, string dateFrom, string dateTo, string depart, string name, string onTimeDeadline, string replyTimeDeadline);




        /// <summary>
        /// 养护模块：01 案件查询（按日期区间统计）：导出数据
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/ExportCaseListV1?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}&name={name}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportCaseListV1(int pageIndex, int pageSize, string sortFields, string direction, string dateFrom, string dateTo, string depart, string name);


        /// <summary>
        /// 养护模块：02 按部门统计（按时间倒序 QueryCaseDealDepartV1：接口查询）
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryCaseDealDepartV1")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> QueryCaseDealDepartV1();

        /// <summary>
        /// 养护模块：03 按人员统计（按时间倒序：QueryCaseDealPerson）
        /// </summary>
        /// <param name="depart">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryCaseDealPersonV1?depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> QueryCaseDealPersonV1(string depart);

        /// <summary>
        /// 养护模块：04 10 月案件处置总数
        /// </summary>
        /// <param name="dateFrom">终止日期</param>
        /// <param name="dateTo">开始日期</param>
        /// <param name="depart">部门</param>
        /// <param name="doneTimeDeadline">办结时效</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryCaseTotalNumV1?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}&doneTimeDeadline={doneTimeDeadline}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<MaintanceDealNum> QueryCaseTotalNumV1(string dateFrom, string dateTo, string depart, string doneTimeDeadline);

        /// <summary>
        /// 养护模块；04 查看某部门或负责人的案件处置基本情况
        /// </summary>
        /// <param name="dateFrom">终止日期</param>
        /// <param name="dateTo">开始日期</param>
        /// <param name="depart">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryCaseDealNumV1?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<MaintanceDealNum> QueryCaseNumByPersonV1(string dateFrom, string dateTo, string depart);


        /// <summary>
        /// 获取所有(四个)市政的数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryOnlineStatDepart")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> QueryOnlineStatDepart();

        /// <summary>
        /// 05-巡查员线上事件处置到场率
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryPatrolOnlineRate?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<PatrolOnlineRateModel> QueryPatrolOnlineRate(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// 养护模块：05 导出巡查员线上事件处置人员到场率
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <param name="depart">部门</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/ExportPatrolOnlineRate?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportPatrolOnlineRate(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// 养护模块：05 导出某一个养护人员的信息（到场率 - 人员详细）
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <param name="patrolerID">人员ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/ExportPersonOnlineRate?dateFrom={dateFrom}&dateTo={dateTo}&patrolerID={patrolerID}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportPersonOnlineRate(string dateFrom, string dateTo, string patrolerID);

        /// <summary>
        /// 养护模块：06-巡查员场到率和反馈率
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryPatrolArriveAndFeedbackRate?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<PatrolOnlineRateModel> QueryPatrolArriveAndFeedbackRate(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// 养护模块：06 导出巡查人员到场率和反馈率
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/ExportPatrolArriveAndFeedbackRate?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportPatrolArriveAndFeedbackRate(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// 养护模块：08-巡查距离统计
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/QueryPatrolDistanceStat?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<PatrolDistanceModel> QueryPatrolDistanceStat(string dateFrom, string dateTo, string depart);


        /// <summary>
        /// 养护模块：08-导出巡查距离统计
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/ExportPatrolDistanceStat?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<string> ExportPatrolDistanceStat(string dateFrom, string dateTo, string depart);

        #endregion

        #region 养护模块 - 统计报表

        /// <summary>
        /// 09 - 案件处置统计报表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReportManage/GetCaseDealReportList?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseDealReportModel> GetCaseDealReportList(string dateFrom, string dateTo);

        /// <summary>
        /// 10 - 案件上报统计报表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReportManage/GetEventReportList?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<EventReportModel> GetEventReportList(string dateFrom, string dateTo);

        /// <summary>
        /// 11 - 按处置人统计报表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReportManage/GetCaseDealByManList?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseDealByManModel> GetCaseDealByManList(string dateFrom, string dateTo);

        /// <summary>
        /// 12 - 巡查工作量统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticReportManage/GetPatrolWorkloadList?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<PatrolWorkloadModel> GetPatrolWorkloadList(string dateFrom, string dateTo);
        #endregion

        #region 定时案件事件接口区分
        /// <summary>
        /// Lists timer-driven maintenance events at EventManage/{UserID}/TimerEvent, returned as
        /// Results&lt;CaseItem&gt;. The parameter list repeats the CaseManage DoingCase route
        /// exactly, but the path sits under the EventManage prefix. UserID is a path segment, so it
        /// must be a string. The other eleven values are also strings, including paging and dates,
        /// so parsing, defaults and empty-value handling all rest with the implementing class.
        /// Changing the path prefix would separate this route from CaseManage clients that build
        /// URLs from the same parameter set.
        /// </summary>
        [OperationContract]
        //获取工作计划未来30天某条路的养护工单列表
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/{UserID}/TimerEvent?pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&reportInfo={reportInfo}&dispatchMan={dispatchMan}&isRead={isRead}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Authorized)]
        Results<CaseItem> GetMaintenanceTimerEventList(string UserID, string pageIndex, string pageSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo);
        #endregion
    }

    #endregion

}
