/*
 * Declares the HTTP contract for the case-box service. It has four GET operations bound through
 * UriTemplate: a connectivity probe, two paged case queries that return Results of ProCaseItem,
 * and a DeleteProjectItem call keyed by event code and case number that returns a Status.
 * Query-string values in a request are bound by name to the matching method parameters. The
 * implementing service does the work, and the result is serialized back to the caller. The
 * contract holds no state and needs no call order, since each operation stands alone.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.CaseManage;
using Peldavia.MapGISCitySvr.Lawer.MessageManage;
using Peldavia.MapGISCitySvr.Lawer.Database;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using Robot;

namespace MapgisCity_ProjectManage_JM
{
    /// <summary>
    /// The Namespace given here qualifies the contract's messages and metadata, so changing it
    /// changes the contract identity that existing clients and generated proxies expect. Every
    /// parameter below is declared as string, so each value arrives exactly as sent in the URL. A
    /// query variable left out of the request binds as null instead of failing. Any parsing or
    /// range checking of page sizes, page indexes, dates and flags happens after binding, in the
    /// implementation.
    /// </summary>
    [ServiceContract(Namespace = "http://www.city-platform.example/civ")]
    public interface IProjectManageREST
    {
        /// <summary>
        /// All four operations carry the same CityOperationInterceptor with InterceptionType.Log,
        /// so a new operation added here needs that attribute too if it is to be handled the same
        /// way. This one takes no input and maps to the fixed path CaseManage/test, unlike the
        /// query-string templates of the others. Only DeleteProjectItem sets ResponseFormat to
        /// Json, and the rest use the endpoint's configured default format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test")]
        [CityOperationInterceptor(InterceptionType.Log)]
        string test();

        /// <summary>
        /// 井盖可视化对象——获取正在办理的案件信息-分页版(案卷盒子查询)(ToPageSize/ToPageIndex)
        /// </summary>
        /// <param name="userID">用户名ID</param>
        /// <param name="pageSize">页面条数</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序</param>
        /// <param name="sysType">业务系统名</param>
        /// <param name="businessType">事件类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">步骤名称</param>
        /// <param name="flowNodeName">环节名称</param>
        /// <param name="eventInfo">事件信息组合</param>
        /// <param name="dateFrom">上报时间组合from(如果要下升序，需要前台转换。Robot.DateTimeHelper.DateFormat)</param>
        /// <param name="dateTo">上报时间组合to(如果要下升序，需要前台转换。Robot.DateTimeHelper.DateFormat)</param>
        /// <param name="isReaded">是否已阅</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StardEventDoingBoxForJM?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}")]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<ProCaseItem> StardEventDoingBoxForJM(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded);

        /// <summary>
        /// 井盖可视化——施工项目揽件监管,获取办理案件信息,分页版本
        /// </summary>
        /// <param name="pageSize">页面条数</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序</param>
        /// <param name="sysType">业务系统名</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">区划</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息组合查询</param>
        /// <param name="dateFrom">上报日期区间(开始时间)</param>
        /// <param name="dateTo">上报日期区间(结束时间)</param>
        /// <param name="flowName">步骤名称</param>
        /// <param name="flowNodeName">环节名称</param>
        /// <returns>返回工作流审批的记录结构列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOverviewBoxWithPagingForJM?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}")]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<ProCaseItem> GetCaseOverviewBoxWithPagingForJM(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName); //井盖可视化案件待办盒子查询

        /// <summary>
        /// 井盖拖拽功能接口
        /// </summary>
        /// <param name="eventCode">事件标签</param>
        /// <param name="caseNo">案件标签</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteProjectItem?eventCode={eventCode}&caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Status DeleteProjectItem(string eventCode, string caseNo);
    }
}
