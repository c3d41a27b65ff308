/*
 * Declares the case-management REST contract: an interface whose operations the WCF web
 * programming model exposes as HTTP routes, each with [OperationContract], a
 * CityOperationInterceptor set to HandleAll, and a WebInvoke that fixes the verb and a
 * UriTemplate. GET operations take all their input from the query string (one route also uses a
 * path segment) as raw strings, so any conversion to numbers, dates or flags is left to the
 * implementing class. POST operations set no BodyStyle, so under the Bare default the request body
 * is deserialized straight into their single CaseInfo or FlowInfoPostParam argument. No
 * RequestFormat or ResponseFormat is given anywhere, so the endpoint behaviour's defaults decide
 * the wire format of every reply. The interface holds no state and needs no order of calls.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Common;
using Newtonsoft.Json;
using Robot;
using CityWorkFlow.FlowProcesser;
using TelnoDex.Business;
using TelnoDex;
using Peldavia_MapGISCitySvr_city.ELBEVELInterface;
using System.IO.Compression;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.Security.Auth;
using Peldavia_MapGISCitySvr_city.ELBEVELInterface_New;
using CityServer.LogManager;
using System.Json;
using System.Web;

namespace MelsaRio
{
    /// <summary>
    ///  案件管理
    /// </summary>
    [ServiceContract(Namespace = @"http://www.citysvr.example/civ")]    // REST 服务
    public interface ICaseManageREST
    {
        #region 测试方法

        /// <summary>
        /// GET CaseManage/test takes no arguments and returns a bare string rather than a Results
        /// or Status wrapper. A caller can use it to confirm that routing and the interceptor
        /// pipeline answer before trying the data routes.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test")]
        string test();
        #endregion

        /// <summary>
        /// Query variables bind to parameters by name, not by position. Every placeholder in this
        /// template must match a parameter name, or WCF rejects the contract when it builds the
        /// operation description. A key left out of the request reaches the method as null, and an
        /// empty key reaches it as an empty string. Compared with GetCaseOverviewBoxWithPaging,
        /// this variant adds userName and has no eventType. pageSize and pageIndex arrive as text,
        /// so a non-numeric value fails only where the implementation parses it, not at binding.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = @"CaseManage/GetCaseOverviewBoxWithPagingForCZ?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&userName={userName}")]
        CityServer.Lawer.Results<CaseItem> GetCaseOverviewBoxWithPagingForCZ(string pageSize,
                                                              string pageIndex,
                                                              string sortFields,
                                                              string direction,
                                                              string sysType,
                                                              string businessType,
                                                              string operType,
                                                              string station,
                                                              string eventState,
                                                              string eventInfo,
                                                              string dateFrom,
                                                              string dateTo,
                                                              string flowName,
                                                              string flowNodeName,
                                                              string userName);


        /// <summary>
        /// 用户待办箱分页异步方法
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo">事件关键词（联合查询）</param>
        /// <returns></returns>

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = @"EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}")]
        CityServer.Lawer.Results<EventItem> GetEventBoxWithPaging(string pageSize,
                                                           string pageIndex,
                                                           string sortFields,
                                                           string direction,
                                                           string userID,
                                                           string businessType,
                                                           string eventState,
                                                           string eventName,
                                                           string eventInfo,
                                                           string reportDepart,
                                                           string reporter,
                                                           string dateFrom,
                                                           string dateTo,
                                                           string area,
                                                           string sysType);

        /// <summary>
        /// 结案操作  接口专用
        /// </summary>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="eventState"></param>
        /// <param name="opinion"></param>
        /// <param name="operateMan"></param>
        /// <param name="responsibleMan"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "EventColseInfo?eventMainTable={eventMainTable}&eventCode={eventCode}&eventState={eventState}&opinion={opinion}&operateMan={operateMan}&responsibleMan={responsibleMan}")]
        string EventColseInfo(string eventMainTable,
                                string eventCode,
                                string eventState,
                                string opinion,
                                string operateMan,
                                string responsibleMan);

        /// <summary>
        /// Only one query variable, eventCode, is bound. The answer comes back as a plain string,
        /// so a caller cannot tell a status word from an error message by type alone. It has to
        /// compare the text the implementation returns.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "EventIsAssignInfo?eventCode={eventCode}")]
        string EventIsAssignInfo(
            string eventCode);

        /// <summary>
        /// 获取办案信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetProcessInfo?caseNo={caseNo}")]
        CityServer.Lawer.ResultData<string> GetProcessInfo(string caseNo);

        /// <summary>
        /// 获取反馈信息结果
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackInfo?caseNo={caseNo}")]
        CityServer.Lawer.ResultData<string> GetFeedbackInfo(string caseNo);

        /// <summary>
        /// Binds eventName and eventCode from the query string and returns a plain string. Either
        /// key may be missing and then arrives as null, so the implementation has to handle a
        /// lookup with only one of the two values present.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "EventIsHotlineInfo?eventName={eventName}&eventCode={eventCode}")]
        string EventIsHotlineInfo(string eventName, string eventCode);

        /// <summary>
        /// The route sits under the EventManage/ prefix, unlike the neighbouring top-level routes.
        /// The method name starts with a lower-case letter, while the path segment is taken from
        /// the template and not from the name. It returns Results&lt;string&gt;, so the reply is a
        /// wrapped set of strings and not the bare string used by EventIsHotlineInfo.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/getTrueFlowInfo?flowName={flowName}&eventCode={eventCode}")]
        CityServer.Lawer.Results<string> getTrueFlowInfo(string flowName, string eventCode);


        #region 案件办理历史信息 - 针对Web端

        /// <summary>
        /// 提供EasyUI中的Tree的json格式版本
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTreeForWeb")]
        CityServer.Lawer.Results<TreeNodeSerializable> GetHandoverTreeForWeb(TelnoDex.CaseInfo caseInfo);

        #endregion

        #region 案件办理历史信息 - 针对Mobile端

        /// <summary>
        /// 获取办案过程，用于Mobile
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns>json格式字符串</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTreeForMobile")]
        TreeNodeSerializable GetHandoverTreeForMobile(TelnoDex.CaseInfo caseInfo);

        #endregion


        /// <summary>
        /// 代码转换
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/CodeConvertInfo")]
        string CodeConvertInfo();


        /// <summary>
        /// 获取督办拉取文件信息
        /// </summary>
        /// <param name="hotCase"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/FetchHotCaseFile?hotCase={hotCase}&beginTime={beginTime}")]
        string FetchHotCaseFile(string hotCase, string beginTime);

        /// <summary>
        /// 热线更新  外网 2018-05-10
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/HotLineSyncFix?startTime={startTime}&endTime={endTime}")]
        string HotLineSyncFix( string startTime, string endTime);


        /// <summary>
        /// 案件同步修正
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/FixSyncData")]
        string FixSyncData();


        /// <summary>
        /// 在办数据修改无效数据问题
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/FixDoingData")]
        string FixDoingData();


        /// <summary>
        /// 调用市局接口进行流转转派数据传送
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "PostFlowNodeHandoverData?caseNO={caseNO}&options={options}")]
        string PostFlowNodeHandoverData(string caseNO, string options);

        /// <summary>
        /// 添加申请退回信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="applyMan"></param>
        /// <param name="applyReason"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "ApplyBackInfo?caseNo={caseNo}&applyMan={applyMan}&applyReason={applyReason}")]
        string ApplyBackInfo(string caseNo, string applyMan, string applyReason);

        /// <summary>
        /// 添加申请延期信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="applyMan"></param>
        /// <param name="applyReason"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "ApplyPostponeInfo?caseNo={caseNo}&applyMan={applyMan}&applyReason={applyReason}&dealyTo={dealyTo}")]
        string ApplyPostponeInfo(string caseNo, string applyMan, string applyReason,string dealyTo);

        /// <summary>
        /// 热线申请延期
        /// </summary>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="opinion"></param>
        /// <param name="delayTo"></param>
        /// <param name="applyMan"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "HotlineApplyDelayInfo?eventMainTable={eventMainTable}&eventCode={eventCode}&opinion={opinion}&delayTo={delayTo}&applyMan={applyMan}")]
        string HotlineApplyDelayInfo(string eventMainTable,
                                        string eventCode,
                                        string opinion,
                                        string delayTo,
                                        string applyMan);


        /// <summary>
        /// 插入超期案件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/InsertTimeOutCaseInfo")]
        string InsertTimeOutCaseInfo();

        /// <summary>
        /// 退回申请列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetApplyBackListInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<ApplyBackModel> GetApplyBackListInfo(string pageSize,
                                                        string pageIndex,
                                                        string sortFields,
                                                        string direction,
                                                        string eventInfo,
                                                        string dateFrom,
                                                        string dateTo);

        /// <summary>
        /// 延期申请列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetApplyPostponeListInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<ApplyPostponeModel> GetApplyPostponeListInfo(string pageSize,
                                                        string pageIndex,
                                                        string sortFields,
                                                        string direction,
                                                        string eventInfo,
                                                        string dateFrom,
                                                        string dateTo);

        /// <summary>
        /// 同意退回申请
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="assess"></param>
        /// <param name="assessDept"></param>
        /// <param name="Opinion"></param>
        /// <param name="isAgree"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "AgreeApplyBackInfo?ID={ID}&assess={assess}&assessDept={assessDept}&Opinion={Opinion}&isAgree={isAgree}")]
        string AgreeApplyBackInfo(string ID, string assess, string assessDept, string Opinion, string isAgree);

        /// <summary>
        /// 同意延期申请
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="assess"></param>
        /// <param name="assessDept"></param>
        /// <param name="Opinion"></param>
        /// <param name="isAgree"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "AgreeApplyPostponeInfo?ID={ID}&assess={assess}&assessDept={assessDept}&Opinion={Opinion}&isAgree={isAgree}")]
        string AgreeApplyPostponeInfo(string ID, string assess, string assessDept, string Opinion, string isAgree);

        /// <summary>
        /// GET案件超期列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetTimeOutCaseInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<CaseTimeOutModel> GetTimeOutCaseInfo(string pageSize,
                                                        string pageIndex,
                                                        string sortFields,
                                                        string direction,
                                                        string eventInfo,
                                                        string dateFrom,
                                                        string dateTo);

        /// <summary>
        /// 回退至街道待办箱
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/Back2JDY")]
        CityServer.Lawer.Status Back2JDY(TelnoDex.FlowInfoPostParam param);

        /// <summary>
        /// 返回任意节点可选择的列表
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetRollbackArbitrarilyNodeInfo?caseNo={caseNo}&flowName={flowName}")]
        CityServer.Lawer.Results<string> GetRollbackArbitrarilyNodeInfo(string caseNo, string flowName);

        /// <summary>
        /// 返回任意节点
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "POST", UriTemplate = "BackToEveryNodeData")]
        CityServer.Lawer.Status BackToEveryNodeData(TelnoDex.FlowInfoPostParam param);

        /// <summary>
        /// 获取区级管理员案件签收情况
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetAreaAdministratorAcceptCaseInfo?dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<AreaAdministratorAccept> GetAreaAdministratorAcceptCaseInfo(
                                                              string dateFrom,
                                                              string dateTo);



        /// <summary>
        /// This is the first of a group of date-range report routes (427 to 451) that share the
        /// same two inputs, dateFrom and dateTo, and the same Results&lt;string&gt; return type.
        /// The dates are unparsed strings, so their format and whether the bounds are inclusive are
        /// decided entirely by the implementation.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetRepairRecordStaticsList?dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<string> GetRepairRecordStaticsList(string dateFrom,
                                                                string dateTo);

        /// <summary>
        /// Same inputs and return type as GetRepairRecordStaticsList but on its own route, so a
        /// client chooses the export form by path alone. The contract does not tell the two replies
        /// apart, and any difference in content comes only from the implementation.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetRepairRecordStaticsListExport?dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<string> GetRepairRecordStaticsListExport(string dateFrom,
                                                                string dateTo);

        /// <summary>
        /// Takes the same dateFrom/dateTo pair as the other report routes and returns
        /// Results&lt;string&gt;. Neither bound is required by the template, and an omitted one
        /// arrives as null rather than as a default date.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolReportEventList?dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<string> GetPatrolReportEventList(string dateFrom,
                                                                string dateTo);

        /// <summary>
        /// Date-range route with the same shape as its neighbours. Items come back as strings
        /// inside Results, so a client that needs structured fields has to parse each element
        /// itself.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotlineEventTypeList?dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<string> GetHotlineEventTypeList(string dateFrom,
                                                                string dateTo);

        /// <summary>
        /// Takes the same two date strings as GetHotlineEventTypeList and differs only in its
        /// route. Changing one of these signatures does not change the other, so keep their
        /// parameter names matched to their own templates.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotlineEventByAreaList?dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<string> GetHotlineEventByAreaList(string dateFrom,
                                                                string dateTo);

        /// <summary>
        /// This is a paged listing that returns typed HotlineCase items instead of strings.
        /// timeType is passed as a separate string beside dateFrom/dateTo, so the meaning of the
        /// range depends on how the implementation reads timeType. keyInfo carries free-text
        /// filtering, and sortFields and direction are passed through unchecked by the contract.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotlineCaseList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&timeType={timeType}&dateFrom={dateFrom}&dateTo={dateTo}&keyInfo={keyInfo}")]
        CityServer.Lawer.Results<HotlineCase> GetHotlineCaseList(string pageSize,
                                                                string pageIndex,
                                                                string sortFields,
                                                                string direction,
                                                                string timeType,
                                                                string dateFrom,
                                                                string dateTo,
                                                                string keyInfo);

        /// <summary>
        /// Uses the same filters as GetHotlineCaseList (timeType, dateFrom, dateTo, keyInfo) but
        /// has no pageSize, pageIndex, sortFields or direction. The contract therefore gives the
        /// caller no way to limit or order the exported rows.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "ExportHotlineCaseList?timeType={timeType}&dateFrom={dateFrom}&dateTo={dateTo}&keyInfo={keyInfo}")]
        CityServer.Lawer.Results<HotlineCase> ExportHotlineCaseList(string timeType,
                                                                string dateFrom,
                                                                string dateTo,
                                                                string keyInfo);

        /// <summary>
        /// The parameter set overlaps GetCaseOverviewBoxWithPagingForCZ except that this route has
        /// eventType where that one has userName. With 15 bound names, a misspelled placeholder or
        /// parameter breaks the service description as a whole, not just this route.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}")]
        CityServer.Lawer.Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize,
                                                              string pageIndex,
                                                              string sortFields,
                                                              string direction,
                                                              string sysType,
                                                              string eventType,
                                                              string businessType,
                                                              string operType,
                                                              string station,
                                                              string eventState,
                                                              string eventInfo,
                                                              string dateFrom,
                                                              string dateTo,
                                                              string flowName,
                                                              string flowNodeName);

        /// <summary>
        /// Takes the same 15 filters as GetCaseOverviewBoxWithPaging plus isDelay as a 16th query
        /// variable. isDelay is a string, so values such as "true", "1" or an empty string reach
        /// the implementation unchanged, and a missing key arrives as null.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewForDelayBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&isDelay={isDelay}")]
        CityServer.Lawer.Results<CaseItem> GetCaseOverviewForDelayBoxWithPaging(string pageSize,
                                                              string pageIndex,
                                                              string sortFields,
                                                              string direction,
                                                              string sysType,
                                                              string eventType,
                                                              string businessType,
                                                              string operType,
                                                              string station,
                                                              string eventState,
                                                              string eventInfo,
                                                              string dateFrom,
                                                              string dateTo,
                                                              string flowName,
                                                              string flowNodeName,
                                                              string isDelay);

        /// <summary>
        /// Compared with GetEventBoxWithPaging, this route adds station and sameStation and drops
        /// area, and both return Results&lt;EventItem&gt;. sameStation is a string and not a bool,
        /// so how it narrows the result is left to the implementation. Template order matches
        /// signature order here, but binding would still work by name if the two differed.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = @"EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}")]
        CityServer.Lawer.Results<EventItem> GetEventOverviewWithPaging(string pageSize,
                                                           string pageIndex,
                                                           string sortFields,
                                                           string direction,
                                                           string userID,
                                                           string station,
                                                           string businessType,
                                                           string eventState,
                                                           string eventName,
                                                           string eventInfo,
                                                           string reportDepart,
                                                           string reporter,
                                                           string dateFrom,
                                                           string dateTo,
                                                           string sameStation,
                                                           string sysType);


        /// <summary>
        /// 用户待办箱分页异步方法
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo">事件关键词（联合查询）</param>
        /// <returns></returns>

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = @"CaseBox/{userID}/StardEventDoingBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}")]
        CityServer.Lawer.Results<CaseItem> GetStardEventDoingBox(string userID,
                                                            string pageSize,
                                                            string pageIndex,
                                                            string sortFields,
                                                            string direction,
                                                            string sysType,
                                                            string businessType,
                                                            string operType,
                                                            string eventState,
                                                            string flowName,
                                                            string flowNodeName,
                                                            string eventInfo,
                                                            string dateFrom,
                                                            string dateTo,
                                                            string isReaded);


        /// <summary>
        /// 用户已办箱分页方法
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.HandleAll)]
        [WebInvoke(Method = "GET", UriTemplate = @"CaseBox/{userID}/StardEventDoneBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&flowName={flowName}&flowNodeName={flowNodeName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}")]
        CityServer.Lawer.Results<CaseItem> GetStardEventDoneBox(string userID,
                                                            string pageSize,
                                                            string pageIndex,
                                                            string sortFields,
                                                            string direction,
                                                            string sysType,
                                                            string eventType,
                                                            string businessType,
                                                            string flowName,
                                                            string flowNodeName,
                                                            string eventState,
                                                            string eventInfo,
                                                            string dateFrom,
                                                            string dateTo);
    }
}
