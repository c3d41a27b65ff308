/*
 * Declares the REST contract for this service's event and case operations, with WCF's web HTTP
 * binding mapping each route to a method. Route and method name often differ
 * (GetGongDanBasicInfoV2 answers CaseManageV2/GongDanInfo), so clients use the UriTemplate path,
 * not the method name. Most filters are plain query strings, where an absent value binds as null
 * and no format is checked. Only typed parameters, such as the int paging values in the case
 * lists, are converted and rejected on bad input before the service runs. POST operations read
 * their one object parameter as the unwrapped JSON body.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using MapgisCity_BRITENIX_Product;

namespace MapgisCity_BRITENIX_Garlevex
{
    /// <summary>
    /// The contract of 177's case service (CaseManageREST), which no part holds: one operation for each public
    /// method of the service class, at Services/MapgisCity_BRITENIX_Garlevex/REST/CaseManageREST.svc/..., JSON.
    /// The operations that 179's contract holds by the same name take 179's URL (EventManage/..., EventManageV2/...,
    /// CaseManage/..., CaseManageV2/..., WorkFlow/..., WorkFlowV2/...), the others their own name. Parameters of a
    /// plain type go in the query; an object parameter is the POST body.
    /// </summary>
    [ServiceContract]
    public interface ICaseManageREST
    {
        /// <summary>
        /// Returns a bare string, which the JSON formatter sends as a quoted JSON string rather
        /// than inside a Results wrapper.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/test", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// The route says PatrolEvent while the method is ReportPatrolEvent; the PatrolEvent object
        /// is the whole body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/PatrolEvent", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Results<int> ReportPatrolEvent(PatrolEvent pEvent);

        /// <summary>
        /// Has no prefix segment, so its path is just UserInfoQuery.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UserInfoQuery?infoCode={infoCode}", ResponseFormat = WebMessageFormat.Json)]
        Results<UserInfo> UserInfoQuery(string infoCode);

        /// <summary>
        /// pageSize and pageIndex are strings here, so "abc" reaches the method unparsed; in
        /// SelectDoingCaseList the same values are ints and WCF rejects that input.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}&eventReporter={eventReporter}", ResponseFormat = WebMessageFormat.Json)]
        Results<TelnoDex.EventItemV2> GetEventBoxWithPagingV2(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter);

        /// <summary>
        /// Takes the same query as GetEventBoxWithPagingV2 minus eventState and eventReporter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/GetVerifyEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}", ResponseFormat = WebMessageFormat.Json)]
        Results<TelnoDex.EventItemV2> GetVerifyEventBoxWithPagingV2(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string eventType, string eventClass, string eventInfo, string eventDepart);

        /// <summary>
        /// Takes eventID as a string and returns CaseItemV2 results, the same item type the
        /// GongDanInfo route returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseDispatchInfo?eventID={eventID}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItemV2> GetCaseDispatchInfo(string eventID);

        /// <summary>
        /// Takes the same filters as GetEventBoxWithPagingV2 but no paging or sorting values.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManageV2/GetEventStateNum?dateFrom={dateFrom}&dateTo={dateTo}&eventState={eventState}&eventType={eventType}&eventClass={eventClass}&eventInfo={eventInfo}&eventDepart={eventDepart}&eventReporter={eventReporter}", ResponseFormat = WebMessageFormat.Json)]
        Results<TelnoDex.EventItemState> GetEventStateNum(string dateFrom, string dateTo, string eventState, string eventType, string eventClass, string eventInfo, string eventDepart, string eventReporter);

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManageV2/GongDanInfo?CaseID={CaseID}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItemV2> GetGongDanBasicInfoV2(string CaseID);

        /// <summary>
        /// SaveCaseInfo and Feedback both take a CaseItemV2 body, but they sit on different routes
        /// and return different wrappers.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EventManage/SaveCaseInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Results<int> SaveCaseInfo(CaseItemV2 item);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Feedback", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData Feedback(CaseItemV2 item);

        /// <summary>
        /// All eight inputs, including opinion and the ids, are query strings, so free text must be
        /// URL-encoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/LaunchWXFlow?dispatchMan={dispatchMan}&dispatchManID={dispatchManID}&flowName={flowName}&underTakeMan={underTakeMan}&caseID={caseID}&eventID={eventID}&opinion={opinion}&level={level}", ResponseFormat = WebMessageFormat.Json)]
        Status LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion, string level);

        /// <summary>
        /// CaseHandOver and CaseHandover are distinct methods because C# names are case-sensitive.
        /// The first answers WorkFlow/CaseHandOver with a string, and the second answers
        /// CaseHandover with a ResultWithoutData, for the same CaseInfo body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseHandOver(GalroRex.CaseInfo caseInfo);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseHandover", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseHandover(GalroRex.CaseInfo caseInfo);

        /// <summary>
        /// Returns a string under WorkFlow/CaseHandBack; CaseHanback below is its twin on its own
        /// route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandBack", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseHandBack(GalroRex.CaseInfo caseInfo);

        /// <summary>
        /// Pairs with CaseHandBack as CaseHandover pairs with CaseHandOver, returning a
        /// ResultWithoutData instead of a string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseHanback", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ResultWithoutData CaseHanback(GalroRex.CaseInfo caseInfo);

        /// <summary>
        /// CaseDrawBack has only the WorkFlow route returning a string; no ResultWithoutData twin
        /// is declared.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseDrawBack", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseDrawBack(GalroRex.CaseInfo caseInfo);

        /// <summary>
        /// POST lets the CaseInfo input travel in the body, and the tree comes back as the JSON
        /// response.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetHandOverTree", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandOverTree(GalroRex.CaseInfo caseInfo);

        /// <summary>
        /// pageIndex and pageSize are ints, so a missing value binds as 0 and a non-numeric one
        /// fails before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SelectDoingCaseList?userID={userID}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&isRead={isRead}&state={state}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItemV2> SelectDoingCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state);

        /// <summary>
        /// Has the same parameter list and result as SelectDoingCaseList; only the route differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SelectDoneCaseList?userID={userID}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&isRead={isRead}&state={state}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItemV2> SelectDoneCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state);

        /// <summary>
        /// Adds depart between dispatchMan and isRead; otherwise it matches the two lists above.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SelectCaseList?userID={userID}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&depart={depart}&isRead={isRead}&state={state}", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItemV2> SelectCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state);

        /// <summary>
        /// Takes SelectCaseList's filters without paging or sorting values and returns a
        /// Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCaseList?userID={userID}&activeName={activeName}&eventType={eventType}&eventClass={eventClass}&reportInfo={reportInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dispatchDateFrom={dispatchDateFrom}&dispatchDateTo={dispatchDateTo}&dispatchMan={dispatchMan}&depart={depart}&isRead={isRead}&state={state}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportCaseList(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state);

        /// <summary>
        /// The only route under WorkFlowV2; all three inputs, including opinion, come from the
        /// query as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlowV2/EventVerifyPass?eventID={eventID}&userID={userID}&opinion={opinion}", ResponseFormat = WebMessageFormat.Json)]
        string EventVerifyPass(string eventID, string userID, string opinion);
    }
}
