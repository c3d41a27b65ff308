/*
 * WCF REST contract for the mobile case client. Each operation ties an HTTP verb and URI template
 * to a method. Query-string placeholders such as {UserID} bind to parameters of the same name, and
 * a POST's remaining complex parameter, such as EventItem or ReportItem, is read from the request
 * body. Read-only GETs carry the parameter-check interceptor, while state-changing POSTs carry the
 * permission check. Clients address operations by the template text, so templates and parameter
 * names must stay in step.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Robot;
using CityServer.Lawer;
using MapgisCity_BRITENIX_Product;
using MapgisCity_BRITENIX_GL_Mobile;
using CityWorkFlow;
using CityWorkFlow.Entity;
using CityWorkFlow.Business;

namespace MapgisCity_BRITENIX_GL_Mobile
{
    [ServiceContract(Namespace = "http://www.gisplatform.example/civ")]
    public interface ICaseManagerREST
    {
        //Get请求；OperationContract接口中的方法的 Attribute：用于指定该方法可用于 WCF服务
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNewMsgCount?UserID={UserID}")]
        [CityOperationInterceptor(InterceptionType.CheckParameters)]
        ResultData<TipMessage> GetNewMsgCount(string UserID);

        /// <summary>
        /// No parameters, so the path is just the name; returns the dictionary tree built by
        /// EventManage.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventType")]
        [CityOperationInterceptor(InterceptionType.CheckParameters)]
        Result<EventType> GetEventType();

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetContentType")]
        [CityOperationInterceptor(InterceptionType.CheckParameters)]
        Result<EventType> GetContentType();

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReportEvent")]
        [CityOperationInterceptor(InterceptionType.CheckPermission)]
        Result<string> ReportEvent(EventItem item);

        /// <summary>
        /// dispatchMan and dispatchManID come from the query string and the EventItem from the
        /// body. ResultCode is the new event id or a negative failure code.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReportSelfCase?dispatchMan={dispatchMan}&dispatchManID={dispatchManID}")]
        [CityOperationInterceptor(InterceptionType.CheckPermission)]
        Result<string> ReportSelfCase(string dispatchMan, string dispatchManID, EventItem item);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetWXCaseList?UserID={UserID}&NodeName={NodeName}")]
        [CityOperationInterceptor(InterceptionType.CheckParameters)]
        Result<CaseItem> GetWXCaseList(string UserID, string NodeName);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReadGD")]
        [CityOperationInterceptor(InterceptionType.CheckPermission)]
        Result<string> ReadGD(ReportItem item);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Accept")]
        [CityOperationInterceptor(InterceptionType.CheckPermission)]
        Result<string> Accept(ReportItem item);

        /// <summary>
        /// WCF converts CaseID and ID0 from query text to int and long, and text that does not
        /// parse fails the request before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseHandBack?CaseID={CaseID}&ID0={ID0}&option={option}")]
        [CityOperationInterceptor(InterceptionType.CheckPermission)]
        Result<string> CaseHandBack(int CaseID, long ID0, string option);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReportArrive")]
        [CityOperationInterceptor(InterceptionType.CheckPermission)]
        Result<string> ReportArrive(ReportItem item);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReportProcess")]
        [CityOperationInterceptor(InterceptionType.CheckPermission)]
        Result<string> ReportProcess(ReportItem item);

        /// <summary>
        /// Mixes both binding sources: ID0 comes from the query string and the ReportItem from the
        /// body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseHandOver?ID0={ID0}")]
        [CityOperationInterceptor(InterceptionType.CheckPermission)]
        Result<string> CaseHandOver(long ID0, ReportItem item);

        /// <summary>
        /// With no UriTemplate, [WebGet] uses the default form: the operation name as the path and
        /// every parameter, including the two int indexes, as a query value of the same name.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.CheckParameters)]
        ResultData<string> FetchPatrolList2(string uid, string type, string startTime, string endTime, int startIndex, int endIndex);
    }
}
