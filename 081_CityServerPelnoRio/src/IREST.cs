/*
 * Declares the REST service contract for case-management and statistics calls. Each operation ties
 * an HTTP verb and URI template to a method, and the template's placeholders bind by name to that
 * method's parameters. Most operations return a Results wrapper. Those marked with
 * CityOperationInterceptorAttribute using InterceptionType.Parameters pass through that
 * interceptor.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;
using CityServer.LogManager;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace CityServer.PelnoRio
{
    /// <summary>
    /// The contract namespace is part of the service's published identity, so changing it changes
    /// what clients see.
    /// </summary>
    [ServiceContract(Namespace = "http://cityplatform.example/civ")]

    public interface IREST
    {
        #region "服务测试服务"
        /// <summary>
        /// This is a parameterless GET that returns a plain string as JSON, which makes it usable
        /// as a quick check that the endpoint is reachable.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();
        #endregion

        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetDeptInUser?deptName={deptName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDeptInUser(string deptName);

        /// <summary>
        /// No ResponseFormat is set, so the reply uses the endpoint's default web format rather
        /// than the JSON that the neighbouring operations force.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StatisticManage/GetMaintainOfDetailSpssInfo?dateFrom={dateFrom}&dateTo={dateTo}&deptName={deptName}&user={user}")]
        [CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Parameters)]
        CityServer.Lawer.Results<StatisticsModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string deptName, string user);

        /// <summary>
        /// userName and deptName bind from the query string. caseNos appears in no placeholder, so
        /// in this POST it is read from the request body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "StatisticManage/GetOneMaintainOfDetailSpssInfo?userName={userName}&deptName={deptName}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Parameters)]
        CityServer.Lawer.Results<MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo(string userName, string deptName, List<string> caseNos);

        /// <summary>
        /// Unlike the other routes, this one has no CaseManage or StatisticManage prefix.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolEvent2Web4?eventID={eventID}")]
        [CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Parameters)]
        string PatrolEvent2Web4(string eventID);

        /// <summary>
        /// 获取案件总览(带分页)
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&handleDeptName={handleDeptName}")]
        [CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Parameters)]
        Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string handleDeptName);

    }
}
