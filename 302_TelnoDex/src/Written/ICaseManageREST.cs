/*
 * Declares, as a WCF contract, every HTTP endpoint of the case management service. Each operation
 * pairs an HTTP verb and a UriTemplate with a method signature. WebHttp dispatch picks the
 * operation by the template's literal path, URL-decodes each query value and binds it to the
 * parameter of the same name. A body parameter, if any, is filled from JSON. Replies are written
 * as bare JSON of the declared return type, except for Stream and Message returns, whose bytes the
 * method writes itself. The contract holds no state and imposes no order of calls; each request is
 * bound on its own.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace TelnoDex
{
    /// <summary>
    /// The contract of the case management service (CaseManageREST), which no part holds: one
    /// operation for each public method of the service class, at
    /// Services/TelnoDex/REST/CaseManageREST.svc/&lt;method&gt; (the workflow's WF* methods under
    /// WorkFlow/, the one URL that the code names: 041 calls
    /// WorkFlow/WFGetSecondNodeMenTreeByStation?flowName=&amp;userID=&amp;station=). Parameters of a plain type go
    /// in the query; a Stream or an object parameter is the POST body (JSON).
    /// </summary>
    [ServiceContract]
    public interface ICaseManageREST
    {
        /// <summary>
        /// The request body arrives as a raw Stream, so WCF does no JSON binding here and
        /// RequestFormat has no effect. The method must read and parse the body itself. Filters
        /// therefore are not limited by URL length, unlike the GET GetEventOverviewWithPaging,
        /// which carries the same kind of query in its query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEventOverviewWithPagingPost", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewWithPagingPost(System.IO.Stream requestStream);

        /// <summary>
        /// All thirteen keys are strings, so WCF never rejects a value. An absent key reaches the
        /// method as null, and a present but empty one, such as groupType=, arrives as "". Parsing
        /// of dateFrom, dateTo or sameStation is left entirely to the method.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewByGroupType?groupType={groupType}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemByMonth> GetEventOverviewByGroupType(string groupType, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);

        /// <summary>
        /// Takes the same twelve filters as GetEventOverviewByGroupType, minus groupType. It has no
        /// pageSize or pageIndex keys, so the contract gives the caller no way to page through this
        /// result.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviews?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviews(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);

        /// <summary>
        /// pageSize and pageIndex travel as text. For example, pageSize=20&amp;pageIndex=1 binds
        /// "20" and "1", and pageSize=abc is also accepted at binding, leaving validation to the
        /// method. caseNo and reportTime add to the overview filter set.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventSubprocessviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&caseNo={caseNo}&reportTime={reportTime}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventSubprocessviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string caseNo, string reportTime);

        /// <summary>
        /// Only three keys are used here, and the reply type is EventItemV2 rather than EventItem.
        /// A caller that shares its parsing with the other overview reads must therefore map a
        /// different shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewForOuterCaseNo?businessType={businessType}&eventName={eventName}&outerCaseNo={outerCaseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemV2> GetEventOverviewForOuterCaseNo(string businessType, string eventName, string outerCaseNo);

        /// <summary>
        /// Takes the overview filter keys plus eventCode. Query values are URL-decoded before
        /// binding, so an eventCode containing &amp; or = must be sent percent-encoded, or it
        /// splits into separate keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewDetailByEventCode?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewDetailByEventCode(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string eventCode);

        /// <summary>
        /// Adds finishDateFrom/finishDateTo and auditingDateFrom/auditingDateTo ranges to the paged
        /// filters but has no sysType key. A sysType sent anyway matches no parameter and is not
        /// bound.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOutLeakWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&auditingDateFrom={auditingDateFrom}&auditingDateTo={auditingDateTo}&sameStation={sameStation}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOutLeakWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string finishDateFrom, string finishDateTo, string auditingDateFrom, string auditingDateTo, string sameStation);

        /// <summary>
        /// The key is spelled userId, with a lowercase d, unlike userID elsewhere in this contract.
        /// Query keys bind by name, so a caller must use the spelling each template declares.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLeakEventReporterList?userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetLeakEventReporterList(string userId);

        /// <summary>
        /// This is the export counterpart of the overview reads: it takes the same filters plus
        /// sortFields and direction, but no paging keys. The reply is a Results&lt;string&gt;
        /// rather than rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventOverviewInfo?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventOverviewInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation);

        /// <summary>
        /// Takes the same keys as ExportEventOverviewInfo plus ChoiceEvent, written with a capital
        /// C in the template. The selection is passed as one string whose format the contract does
        /// not fix.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportChoiceEvent?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&ChoiceEvent={ChoiceEvent}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportChoiceEvent(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string ChoiceEvent);

        /// <summary>
        /// This is the count companion of GetEventOutLeakWithPaging, with the same date ranges but
        /// no paging, sorting or sameStation keys. It returns EventItemState entries instead of
        /// event rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOutLeakStateNum?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&finishDateFrom={finishDateFrom}&finishDateTo={finishDateTo}&auditingDateFrom={auditingDateFrom}&auditingDateTo={auditingDateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOutLeakStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string finishDateFrom, string finishDateTo, string auditingDateFrom, string auditingDateTo);

        /// <summary>
        /// Here sysType precedes sameStation, while other templates list them the other way round.
        /// Binding is by name, so the order of keys in the URL does not matter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewStateNum?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&sameStation={sameStation}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation);

        /// <summary>
        /// A Stream body again, as in GetEventOverviewWithPagingPost. The JSON must be parsed by
        /// the method, and WCF only checks that the request is a POST to this path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEventOverviewStateNumPost", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewStateNumPost(System.IO.Stream requestStream);

        /// <summary>
        /// Takes the same sixteen keys as the paged overview and returns EventItem rows. Only the
        /// path literal GetEventOverviewNoFlowWithPaging differs, so the client selects the variant
        /// by path alone.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewNoFlowWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewNoFlowWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);

        /// <summary>
        /// This is the NoFlow count read. Unlike GetEventOverviewStateNum it declares no
        /// sameStation key, so that filter cannot reach this method.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewNoFlowStateNum?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewNoFlowStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType);

        /// <summary>
        /// The NoFlow export takes exactly the keys of ExportEventOverviewInfo in the same order. A
        /// client can reuse one query string and change only the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventOverviewNoFlowInfo?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventOverviewNoFlowInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation);

        /// <summary>
        /// Takes a single userID key. When it is omitted, the method receives null rather than an
        /// empty string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchEventDepartList?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> FetchEventDepartList(string userID);

        /// <summary>
        /// Two string keys. Because matching ignores key order, ?userID=5&amp;station=A binds the
        /// same as ?station=A&amp;userID=5.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchEventDepartMenList?station={station}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> FetchEventDepartMenList(string station, string userID);

        /// <summary>
        /// userId has a C# default of "", but that default only applies to callers that invoke the
        /// interface directly. Over HTTP a missing userId reaches the method as null, so the method
        /// has to treat null and "" alike.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EditEventState?eventMainTable={eventMainTable}&eventCode={eventCode}&eventID={eventID}&eventStatus={eventStatus}&opinion={opinion}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditEventState(string eventMainTable, string eventCode, string eventID, string eventStatus, string opinion, string userId = "");

        /// <summary>
        /// Instead of naming events by code, this variant carries the event-box filters (area,
        /// timeType, sysType) along with the new eventStatus and opinion. The events affected are
        /// therefore those the method selects by filter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EditEventState2?eventStatus={eventStatus}&opinion={opinion}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditEventState2(string eventStatus, string opinion, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// Like EditEventState but without an eventID key, and userId has no default here. A
        /// request that omits userId gives null either way.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MultiEditEventState?eventMainTable={eventMainTable}&eventCode={eventCode}&eventStatus={eventStatus}&opinion={opinion}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status MultiEditEventState(string eventMainTable, string eventCode, string eventStatus, string opinion, string userId);

        /// <summary>
        /// Takes one eventCode and returns EventFlowItem entries inside the Results wrapper.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventFlowLog?eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventFlowItem> GetEventFlowLog(string eventCode);

        /// <summary>
        /// Has the same signature and result type as GetEventFlowLog. Only the path literal
        /// GetEventFlowLogForLordazo decides which method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventFlowLogForLordazo?eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventFlowItem> GetEventFlowLogForLordazo(string eventCode);

        /// <summary>
        /// A POST whose single body parameter is CaseInfo. With the default bare body style, the
        /// JSON sent must be the CaseInfo object itself, not an object wrapping it under a caseInfo
        /// key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateEventFlowStatus", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateEventFlowStatus(TelnoDex.CaseInfo caseInfo);

        /// <summary>
        /// The JSON array in the body binds to the list, while reason and userId come from the
        /// query. The userId default of "" does not apply over HTTP, so an omitted userId arrives
        /// as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MultiCloseSameTypeEvents?reason={reason}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> MultiCloseSameTypeEvents(System.Collections.Generic.List<TelnoDex.EventItem> list, string reason, string userId = "");

        /// <summary>
        /// This GET variant has no body. The events to close are described by the same filter keys
        /// as the event box, so the selection depends on how the method applies those filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MultiCloseSameTypeEvents2?reason={reason}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> MultiCloseSameTypeEvents2(string reason, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// The body is a bare JSON array of EventItem. Sending [] binds an empty list, which the
        /// method receives as a list with Count 0 rather than null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MultiDeleteSameTypeEvents", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> MultiDeleteSameTypeEvents(System.Collections.Generic.List<TelnoDex.EventItem> list);

        /// <summary>
        /// The body is a JSON array of CaseItem, and operID comes from the query. The reply is a
        /// single Status, not a per-item result.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MultiDeleteCases?operID={operID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status MultiDeleteCases(System.Collections.Generic.List<TelnoDex.CaseItem> list, string operID);

        /// <summary>
        /// The user key here is named uid, not userID. Keys bind by exact template name, so a
        /// userID value sent to this path is not bound.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AbleDrawbackEvent?eventCode={eventCode}&uid={uid}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> AbleDrawbackEvent(string eventCode, string uid);

        /// <summary>
        /// Takes eventCode, eventName, eventMainTable and uid from the query and returns one Status
        /// for the whole request.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DrawbackEvent?eventCode={eventCode}&eventName={eventName}&eventMainTable={eventMainTable}&uid={uid}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DrawbackEvent(string eventCode, string eventName, string eventMainTable, string uid);

        /// <summary>
        /// Takes an eventCode and an eventName. The answer comes back inside a Status envelope
        /// rather than as a bare boolean.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "IsEventHasDoingSonEvent?eventCode={eventCode}&eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status IsEventHasDoingSonEvent(string eventCode, string eventName);

        /// <summary>
        /// Takes userID, eventCode and eventName and returns related events as EventItem rows, the
        /// same row type as the overview reads.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRelateEventsList?userID={userID}&eventCode={eventCode}&eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetRelateEventsList(string userID, string eventCode, string eventName);

        /// <summary>
        /// Has the same three keys and result type as GetRelateEventsList. The path literal selects
        /// which method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRelateParentEventsList?userID={userID}&eventCode={eventCode}&eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetRelateParentEventsList(string userID, string eventCode, string eventName);

        /// <summary>
        /// eventID and reporterId are ints, so WCF converts them before the method runs.
        /// eventID=abc fails the request there, and an absent eventID binds 0.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "RelateEventToTask?bizType={bizType}&taskCode={taskCode}&eventName={eventName}&eventTable={eventTable}&eventID={eventID}&reporterId={reporterId}&taskSource={taskSource}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status RelateEventToTask(string bizType, string taskCode, string eventName, string eventTable, int eventID, int reporterId, string taskSource);

        /// <summary>
        /// The template has no query part and the method takes no arguments. Any query string sent
        /// is not bound to anything.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetReportDeptList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetReportDeptList();

        /// <summary>
        /// pName and cName are independent string keys. Sending only pName leaves cName null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventType?pName={pName}&cName={cName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventType> GetEventType(string pName, string cName);

        /// <summary>
        /// Takes a single userID and returns the list as strings inside Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStation?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetStation(string userID);

        /// <summary>
        /// Returns a TreeNodeSerializable directly, with no Results envelope. The JSON reply is the
        /// tree object itself and carries no separate status field.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMenTreeByRole?role={role}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetMenTreeByRole(string role, string userID);

        /// <summary>
        /// Returns a bare List&lt;string&gt;, so the response body is a plain JSON array such as
        /// ["a","b"], with no envelope around it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMenListByRole?role={role}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        System.Collections.Generic.List<string> GetMenListByRole(string role, string userID);

        /// <summary>
        /// The int return is written as a bare JSON number, for example 42, with no wrapper, so a
        /// client reads the whole body as the ID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetReporterID?eventCode={eventCode}&caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int GetReporterID(string eventCode, string caseNo);

        /// <summary>
        /// Like GetReporterID, the answer is a bare JSON number. This variant takes eventTable
        /// instead of caseNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventReporterID?eventCode={eventCode}&eventTable={eventTable}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int GetEventReporterID(string eventCode, string eventTable);

        /// <summary>
        /// The template starts with the literal segment WorkFlow/. A request to
        /// WFGetSecondNodeMenTreeByStation without that segment matches no operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WorkFlow/WFGetSecondNodeMenTreeByStation?flowName={flowName}&userID={userID}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetSecondNodeMenTreeByStation(string flowName, string userID, string station);

        /// <summary>
        /// A POST that mixes sources: flowName, userID and station come from the query, while the
        /// body must be a bare JSON array that binds to the TableValue list.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WFGetSecondNodeMenTreeByStationPOST?flowName={flowName}&userID={userID}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetSecondNodeMenTreeByStationPOST(string flowName, string userID, string station, System.Collections.Generic.List<TelnoDex.TableValue> values);

        /// <summary>
        /// The body binds to CaseInfoManTree. The tree comes back wrapped in Results, unlike
        /// GetStepHandoverToUsers, which returns it bare.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetHandoverTreeForWeb", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> GetHandoverTreeForWeb(TelnoDex.CaseInfoManTree caseInfo);

        /// <summary>
        /// Posts the same CaseInfoManTree body as GetHandoverTreeForWeb, but the tree is returned
        /// without an envelope.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetStepHandoverToUsers", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(TelnoDex.CaseInfoManTree caseInfo);

        /// <summary>
        /// The string return is JSON-serialized, so the client receives a quoted JSON string, for
        /// example "ok" arrives as "\"ok\"", and must JSON-decode it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseHandBack", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseHandBack(TelnoDex.CaseInfo caseInfo);

        /// <summary>
        /// Posts the same CaseInfo body shape as the other Case* actions and gets back a
        /// JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseDrawBack", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseDrawBack(TelnoDex.CaseInfo caseInfo);

        /// <summary>
        /// A CaseInfo body in, a JSON-quoted string out. The contract puts no structure on that
        /// string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseFinish", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseFinish(TelnoDex.CaseInfo caseInfo);

        /// <summary>
        /// Has the same body and return shape as CaseFinish. Only the path literal CaseDeposit
        /// decides which action runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseDeposit", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseDeposit(TelnoDex.CaseInfo caseInfo);

        /// <summary>
        /// Takes the same CaseInfo body and returns a quoted string, like CaseDeposit. Only the
        /// path differs between the two.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseUnDeposit", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseUnDeposit(TelnoDex.CaseInfo caseInfo);

        /// <summary>
        /// Posts a CaseInfo body and returns a JSON-quoted string, the same as the other Case*
        /// operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseCancel", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CaseCancel(TelnoDex.CaseInfo caseInfo);

        /// <summary>
        /// isReaded and isFav are strings, so isReaded=1, =true and =yes all bind unchanged. The
        /// meaning of each value is decided by the method.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStardEventDoingBox?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&caseStatus={caseStatus}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string caseStatus, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav);

        /// <summary>
        /// Takes userID and sysType and returns flow names as strings inside Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDoingBoxFlowNameList?userID={userID}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDoingBoxFlowNameList(string userID, string sysType);

        /// <summary>
        /// The count read for the doing box takes fewer filters than GetStardEventDoingBox. It has
        /// no sysType, flowName, caseStatus, isReaded or isFav key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDoingEventStateNum?userID={userID}&businessType={businessType}&operType={operType}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetDoingEventStateNum(string userID, string businessType, string operType, string eventState, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// The done box takes an eventType key that the doing box lacks, and it has no operType,
        /// caseStatus, isReaded or isFav keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStardEventDoneBox?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&flowName={flowName}&flowNodeName={flowNodeName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetStardEventDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// The done-box count takes six filters and no paging keys, and returns EventItemState
        /// entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDoneEventStateNum?userID={userID}&businessType={businessType}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetDoneEventStateNum(string userID, string businessType, string eventState, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// The report-date keys are spelled reporDateFrom and reporDateTo in the template. A client
        /// must send exactly those names, or the values stay null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId);

        /// <summary>
        /// The body is a raw Stream named stream, so the JSON is parsed by the method. It reads the
        /// same CaseItem rows as the GET form.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCaseOverviewBoxWithPagingPost", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPagingPost(System.IO.Stream stream);

        /// <summary>
        /// Takes the case-overview keys without the report-date range and returns CopyGiveInfo
        /// entries instead of CaseItem.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCopyGiveOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CopyGiveInfo> GetCopyGiveOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId);

        /// <summary>
        /// Declares both stationName and station as separate keys. Each binds independently, and
        /// either may be null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOverdueBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&stationName={stationName}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverdueBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string stationName, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId);

        /// <summary>
        /// This favourites variant spells the user key userID, while GetCaseOverviewBoxWithPaging
        /// uses userId. It also adds isFav.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOverviewBoxWithPagingForFav?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userID={userID}&isFav={isFav}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPagingForFav(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userID, string isFav);

        /// <summary>
        /// The received box filters on eventName, receivedState and eventInfo plus a date range,
        /// and uses userId as its user key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseReceivedBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventName={eventName}&userId={userId}&receivedState={receivedState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseReceivedBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventName, string userId, string receivedState, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// The export keeps pageSize and pageIndex from the paged read. The export request
        /// therefore carries whatever page values the client sends.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCaseReceivedBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventName={eventName}&userId={userId}&receivedState={receivedState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportCaseReceivedBox(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventName, string userId, string receivedState, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// Takes no parameters and returns event names as strings inside Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseReceivedEventName", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetCaseReceivedEventName();

        /// <summary>
        /// The count companion of the received box has the same filters minus the paging and
        /// sorting keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseReceivedBoxStateNum?sysType={sysType}&eventName={eventName}&userId={userId}&receivedState={receivedState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetCaseReceivedBoxStateNum(string sysType, string eventName, string userId, string receivedState, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// Takes one sysType key and returns station names as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOverviewStationName?sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetCaseOverviewStationName(string sysType);

        /// <summary>
        /// Takes userID, eventCode, caseNo and flowName and returns FlowTableInfo entries in
        /// Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAllowCorrectInfoByCaseNo?userID={userID}&eventCode={eventCode}&caseNo={caseNo}&flowName={flowName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> GetAllowCorrectInfoByCaseNo(string userID, string eventCode, string caseNo, string flowName);

        /// <summary>
        /// The done-box export keeps the paging keys of the read. Note that it declares no sysType,
        /// flowName or flowNodeName keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportDoneBox?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&businessType={businessType}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string businessType, string eventState, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// boxType picks the box within one shared count operation. Its values are plain strings
        /// that the contract does not enumerate.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventStateNum?userID={userID}&businessType={businessType}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&boxType={boxType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventStateNum(string userID, string businessType, string eventState, string eventInfo, string dateFrom, string dateTo, string boxType);

        /// <summary>
        /// The key is spelled excludeStates here. A single string must carry however many states
        /// the client wants excluded, in whatever form the method parses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxStateNum?userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&excludeStates={excludeStates}&area={area}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType);

        /// <summary>
        /// Takes the same fourteen keys as GetEventBoxStateNum. Only the NoFlow path literal
        /// differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxStateNumNoFlow?userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&excludeStates={excludeStates}&area={area}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventBoxStateNumNoFlow(string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType);

        /// <summary>
        /// The path literal is bulkCloseProject, with a lowercase b. The body is a bare JSON array
        /// of CaseItem, and userID comes from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "bulkCloseProject?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> bulkCloseProject(System.Collections.Generic.List<TelnoDex.CaseItem> models, string userID);

        /// <summary>
        /// The search text travels in searchKeywords. As a URL-decoded query value, a space must be
        /// sent as %20 or +.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetUnCheckCaseList?userId={userId}&flowName={flowName}&flowNodeName={flowNodeName}&searchKeywords={searchKeywords}&dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetUnCheckCaseList(string userId, string flowName, string flowNodeName, string searchKeywords, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// Takes one flowName and returns FlowCheckConfig, a type from the Model.EventManage
        /// namespace rather than the TelnoDex root.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseCheckConfig?flowName={flowName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.Model.EventManage.FlowCheckConfig> GetCaseCheckConfig(string flowName);

        /// <summary>
        /// isAll is an int with a C# default of 0. Over HTTP an absent isAll also binds 0, since
        /// that is default(int), while isAll=x fails conversion before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowCenterData?userID={userID}&type={type}&sysType={sysType}&isAll={isAll}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowCenterData> GetFlowCenterData(string userID, string type, string sysType, int isAll = 0);

        /// <summary>
        /// userIds is plural and a single string. The type key is named systemType here, not
        /// sysType, and isAll is again an int that defaults to 0.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "RefreshFlowCenterDataCache?userIds={userIds}&type={type}&systemType={systemType}&isAll={isAll}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> RefreshFlowCenterDataCache(string userIds, string type, string systemType, int isAll = 0);

        /// <summary>
        /// Uses systemType instead of sysType and has no isAll key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowCenterDataForRelateEvent?userID={userID}&type={type}&systemType={systemType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowCenterData> GetFlowCenterDataForRelateEvent(string userID, string type, string systemType);

        /// <summary>
        /// Takes only eventName and eventType, with no user key. The result is not tied to any
        /// caller identity passed in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowCenterDataAppointEventName?eventName={eventName}&eventType={eventType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowCenterData> GetFlowCenterDataAppointEventName(string eventName, string eventType);

        /// <summary>
        /// isAll is a string here, unlike the int isAll of GetFlowCenterData. isAll=yes binds here
        /// but would fail there.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowMapDataForCaseNo?caseNo={caseNo}&userId={userId}&isAll={isAll}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowMapData> GetFlowMapDataForCaseNo(string caseNo, string userId, string isAll);

        /// <summary>
        /// Takes the same three keys as GetFlowMapDataForCaseNo. The WithBranch path selects the
        /// other method.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowMapDataForCaseNoWithBranch?caseNo={caseNo}&userId={userId}&isAll={isAll}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowMapData> GetFlowMapDataForCaseNoWithBranch(string caseNo, string userId, string isAll);

        /// <summary>
        /// Takes caseNo and userId and returns Node entries inside Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseFlowMap?caseNo={caseNo}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.Node> GetCaseFlowMap(string caseNo, string userId);

        /// <summary>
        /// A single caseNo key. An absent caseNo reaches the method as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventLogQuery?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseLogItem> EventLogQuery(string caseNo);

        /// <summary>
        /// Takes userID, sysType and a string isAll. As with the other string flags, WCF accepts
        /// any value for isAll.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationListByUserID?userID={userID}&sysType={sysType}&isAll={isAll}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetStationListByUserID(string userID, string sysType, string isAll);

        /// <summary>
        /// Returns ResultData&lt;string&gt;, not Results&lt;string&gt;, so clients parsing this
        /// reply need the ResultData shape. queryCondition and the order keys arrive as raw text.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTableList?tableName={tableName}&queryCondition={queryCondition}&orderField={orderField}&orderMode={orderMode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<string> GetTableList(string tableName, string queryCondition, string orderField, string orderMode);

        /// <summary>
        /// Seven string keys, including includeFields, excludeFields and allowNoValue. Each one is
        /// bound separately and is null when omitted.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTableDataInfo?tableName={tableName}&id={id}&key={key}&value={value}&includeFields={includeFields}&excludeFields={excludeFields}&allowNoValue={allowNoValue}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetTableDataInfo(string tableName, string id, string key, string value, string includeFields, string excludeFields, string allowNoValue);

        /// <summary>
        /// Takes a table name with include and exclude field lists and returns FlowNodeMeta.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTableGroupMetaByFields?tableName={tableName}&includeFields={includeFields}&excludeFields={excludeFields}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetTableGroupMetaByFields(string tableName, string includeFields, string excludeFields);

        /// <summary>
        /// tableName and userId come from the query, and the FlowNodeMeta body is bound from bare
        /// JSON. The reply wraps an int.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTableDataInfo?tableName={tableName}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> SaveTableDataInfo(string tableName, string userId, TelnoDex.FlowNodeMeta data);

        /// <summary>
        /// eventCode and eventTableName ride in the query next to tableName. The body is a
        /// FlowNodeMeta, and the reply is Results&lt;int&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTableDataAndSyncInfo?tableName={tableName}&eventCode={eventCode}&eventTableName={eventTableName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> SaveTableDataAndSyncInfo(string tableName, string eventCode, string eventTableName, TelnoDex.FlowNodeMeta data);

        /// <summary>
        /// Five query keys and one FlowNodeMeta body. id, key and value are all strings, so none of
        /// them is type-checked by WCF.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditTableDataInfo?tableName={tableName}&key={key}&value={value}&id={id}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> EditTableDataInfo(string tableName, string key, string value, string id, string userId, TelnoDex.FlowNodeMeta data);

        /// <summary>
        /// A GET that returns Results&lt;int&gt;. id is a string, so a non-numeric id is passed to
        /// the method unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteTableData?tableName={tableName}&id={id}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> DeleteTableData(string tableName, string id, string userId);

        /// <summary>
        /// Takes the same three keys as DeleteTableData but returns a Status instead of
        /// Results&lt;int&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LogicalDeleteTableData?tableName={tableName}&id={id}&userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status LogicalDeleteTableData(string tableName, string id, string userId);

        /// <summary>
        /// Takes one accountName key and returns AccountConfig entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountConfigInfo?accountName={accountName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.AccountConfig> GetAccountConfigInfo(string accountName);

        /// <summary>
        /// dateField names which date the range applies to. sqlWhere and device are further string
        /// keys, and the whole query is bound by name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountPageList?dateFrom={dateFrom}&dateTo={dateTo}&dateField={dateField}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&accountName={accountName}&info={info}&sqlWhere={sqlWhere}&userId={userId}&device={device}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.AccountModel> GetAccountPageList(string dateFrom, string dateTo, string dateField, string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, string device);

        /// <summary>
        /// IDArrs, with this capitalisation, carries the selected IDs as one string. Its format is
        /// not fixed by the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportAccountList?accountName={accountName}&info={info}&dateFrom={dateFrom}&dateTo={dateTo}&IDArrs={IDArrs}&sqlWhere={sqlWhere}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere);

        /// <summary>
        /// Returns Results&lt;string&gt;. Any JSON the method places in that string arrives as an
        /// escaped JSON string inside the reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetJsonDataFromTable?tableName={tableName}&caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetJsonDataFromTable(string tableName, string caseNo);

        /// <summary>
        /// Five keys: bizName, caseNo, projectNo, type and eventCode. Each is bound independently
        /// from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackTableList?bizName={bizName}&caseNo={caseNo}&projectNo={projectNo}&type={type}&eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetFeedbackTableList(string bizName, string caseNo, string projectNo, string type, string eventCode);

        /// <summary>
        /// Has the keys of GetFeedbackTableList minus type, and returns FlowNodeMeta instead of
        /// strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackTableListDetail?bizName={bizName}&caseNo={caseNo}&projectNo={projectNo}&eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetFeedbackTableListDetail(string bizName, string caseNo, string projectNo, string eventCode);

        /// <summary>
        /// Takes bizName, eventCode, projectNo and type, but no caseNo, and returns strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventFeedbackTableList?bizName={bizName}&eventCode={eventCode}&projectNo={projectNo}&type={type}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetEventFeedbackTableList(string bizName, string eventCode, string projectNo, string type);

        /// <summary>
        /// Takes eventName, eventCode and type and returns CaseFeedbackData entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackTableListFromEvent?eventName={eventName}&eventCode={eventCode}&type={type}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseFeedbackData> GetFeedbackTableListFromEvent(string eventName, string eventCode, string type);

        /// <summary>
        /// Takes layerName, flowName, nodeName, feedbackID and defaultParam, and returns
        /// FlowNodeMeta.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackTableInfo?layerName={layerName}&flowName={flowName}&nodeName={nodeName}&feedbackID={feedbackID}&defaultParam={defaultParam}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetFeedbackTableInfo(string layerName, string flowName, string nodeName, string feedbackID, string defaultParam);

        /// <summary>
        /// ID is taken from the query and the FeedbackData from the body. The reply carries an int
        /// inside Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateFeedbackData?ID={ID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> UpdateFeedbackData(string ID, TelnoDex.FeedbackData data);

        /// <summary>
        /// The only parameter is the FeedbackData body, so the request URL is just the path
        /// SaveFeedbackData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveFeedbackData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> SaveFeedbackData(TelnoDex.FeedbackData data);

        /// <summary>
        /// Takes tableName, caseNo and eventCode and returns FlowNodeMeta entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackInfoList?tableName={tableName}&caseNo={caseNo}&eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetFeedbackInfoList(string tableName, string caseNo, string eventCode);

        /// <summary>
        /// The body is a single bare FlowInfoPostParam, and the reply is a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FeedbackEventData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status FeedbackEventData(TelnoDex.FlowInfoPostParam data);

        /// <summary>
        /// The FlowInfoPostParam body comes with table, group and baseEncrypt query keys, all bound
        /// as plain strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FeedbackCaseData?table={table}&group={group}&baseEncrypt={baseEncrypt}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status FeedbackCaseData(TelnoDex.FlowInfoPostParam data, string table, string group, string baseEncrypt);

        /// <summary>
        /// Takes one caseNo and returns ConstructSupervision entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetConstructSupervisionData?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ConstructSupervision> GetConstructSupervisionData(string caseNo);

        /// <summary>
        /// Returns the same ConstructSupervision type as GetConstructSupervisionData, but looked up
        /// by eventCode.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetSupervisionDataByEventCode?eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ConstructSupervision> GetSupervisionDataByEventCode(string eventCode);

        /// <summary>
        /// Takes taskCode, accountID and bizType and returns HiddenDangerEventModel entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenEventListByTaskCode?taskCode={taskCode}&accountID={accountID}&bizType={bizType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.HiddenDangerEventModel> GetHiddenEventListByTaskCode(string taskCode, string accountID, string bizType);

        /// <summary>
        /// A paged read keyed by userID. The paging values are strings that WCF does not check.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetSupervisionDataByUserID?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ConstructSupervision> GetSupervisionDataByUserID(string pageSize, string pageIndex, string sortFields, string direction, string userID);

        /// <summary>
        /// Takes one caseNo and returns GisProperty entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGisPropertyUpdateData?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisProperty> GetGisPropertyUpdateData(string caseNo);

        /// <summary>
        /// caseNO, with this casing, and xy come from the query, and the body must be a JSON array
        /// that binds to TableValue[]. A comma inside xy needs no escaping, but &amp; does.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditGISAttrs?caseNO={caseNO}&xy={xy}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData EditGISAttrs(string caseNO, string xy, TelnoDex.TableValue[] attrs);

        /// <summary>
        /// Takes six string filters, including constructCycle and area, and returns
        /// ThirdConstructionReport entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetThirdConsPipeControlDayReport?userID={userID}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&constructCycle={constructCycle}&area={area}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ThirdConstructionReport> GetThirdConsPipeControlDayReport(string userID, string dateFrom, string dateTo, string station, string constructCycle, string area);

        /// <summary>
        /// Takes exactly the six keys of GetThirdConsPipeControlDayReport and returns
        /// Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetThirdConsDayReportExportUrl?userID={userID}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&constructCycle={constructCycle}&area={area}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetThirdConsDayReportExportUrl(string userID, string dateFrom, string dateTo, string station, string constructCycle, string area);

        /// <summary>
        /// Takes one eventName and returns areas as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAreaListByEventName?eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetAreaListByEventName(string eventName);

        /// <summary>
        /// Takes one eventName, like GetAreaListByEventName, but returns station names.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationListByEventName?eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetStationListByEventName(string eventName);

        /// <summary>
        /// Takes bizType and eventName, with no paging keys, and returns EventItem rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAllEventInfoList?bizType={bizType}&eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetAllEventInfoList(string bizType, string eventName);

        /// <summary>
        /// fieldGroup is bound as an opaque string next to tableName, eventName and eventCode.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventDetailInfo?tableName={tableName}&eventName={eventName}&eventCode={eventCode}&fieldGroup={fieldGroup}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetEventDetailInfo(string tableName, string eventName, string eventCode, string fieldGroup);

        /// <summary>
        /// Takes type, userID and a date range and returns EventItem rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventHistoryByUserID?type={type}&userID={userID}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventHistoryByUserID(string type, string userID, string dateFrom, string dateTo);

        /// <summary>
        /// Takes one caseNo and returns FlowNodeMeta entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventDetailInfoFromCase?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetEventDetailInfoFromCase(string caseNo);

        /// <summary>
        /// Takes one roleName key and returns department names as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolPersonDepartmentList?roleName={roleName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetPatrolPersonDepartmentList(string roleName);

        /// <summary>
        /// A paged read filtered by roleName, state, department and a date range, returning
        /// PatrolPersonInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolPersonWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&roleName={roleName}&state={state}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.PatrolPersonInfo> GetPatrolPersonWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string roleName, string state, string department, string dateFrom, string dateTo);

        /// <summary>
        /// tableName, typeField and DNField come from the caller, so the same operation serves any
        /// table the method accepts. DNField keeps its capitalisation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLeakEventWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&leakType={leakType}&dealStation={dealStation}&verifyDN={verifyDN}&dateFrom={dateFrom}&dateTo={dateTo}&tableName={tableName}&typeField={typeField}&DNField={DNField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.LeakEventInfo> GetLeakEventWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string leakType, string dealStation, string verifyDN, string dateFrom, string dateTo, string tableName, string typeField, string DNField);

        /// <summary>
        /// Takes the same tableName and DNField keys as GetLeakEventWithPaging and returns DN
        /// values as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPipeDNList?tableName={tableName}&DNField={DNField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetPipeDNList(string tableName, string DNField);

        /// <summary>
        /// Like GetLeakEventWithPaging but without the verifyDN and DNField keys, and it returns
        /// PatrolEventInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolEventWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&leakType={leakType}&dealStation={dealStation}&dateFrom={dateFrom}&dateTo={dateTo}&tableName={tableName}&typeField={typeField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.PatrolEventInfo> GetPatrolEventWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string leakType, string dealStation, string dateFrom, string dateTo, string tableName, string typeField);

        /// <summary>
        /// tableName and typeField select the source and returns type names as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolEventTypeList?tableName={tableName}&typeField={typeField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetPatrolEventTypeList(string tableName, string typeField);

        /// <summary>
        /// Takes the same two keys as GetPatrolEventTypeList. Only the path decides which method
        /// answers.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLeakEventTypeList?tableName={tableName}&typeField={typeField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetLeakEventTypeList(string tableName, string typeField);

        /// <summary>
        /// The table key is named tbName here, not tableName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDealStationList?eventType={eventType}&tbName={tbName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDealStationList(string eventType, string tbName);

        /// <summary>
        /// Takes one role key and returns PatrolPersonInfo entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolerPositionByRole?role={role}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.PatrolPersonInfo> GetPatrolerPositionByRole(string role);

        /// <summary>
        /// reporterIDs and fieldNames each carry a list inside one string. Their separator is not
        /// fixed by the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventListWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventName={eventName}&eventCode={eventCode}&dateFrom={dateFrom}&dateTo={dateTo}&reporterIDs={reporterIDs}&fieldNames={fieldNames}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventInfoList> GetEventListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventName, string eventCode, string dateFrom, string dateTo, string reporterIDs, string fieldNames);

        /// <summary>
        /// Takes userID, events, gisCode and deviceCode and returns EventItem rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDeviceRelateEvent?userID={userID}&events={events}&gisCode={gisCode}&deviceCode={deviceCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetDeviceRelateEvent(string userID, string events, string gisCode, string deviceCode);

        /// <summary>
        /// A single id string. An absent id binds null, and a non-numeric id is not rejected by
        /// WCF.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRegulatorList?id={id}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.RegulatorModel> GetRegulatorList(string id);

        /// <summary>
        /// Takes the same single id key as GetRegulatorList and returns MeterModel entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMeterList?id={id}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MeterModel> GetMeterList(string id);

        /// <summary>
        /// Takes one bizName and returns MaintanceConfig entries; the type keeps this spelling.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenceConfig?bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaintanceConfig> GetMaintenceConfig(string bizName);

        /// <summary>
        /// Takes one bizName and returns FlowNodeMeta entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenceQueryConfig?bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetMaintenceQueryConfig(string bizName);

        /// <summary>
        /// Takes bizName, userID and sysType and returns station names as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenceStationList?bizName={bizName}&userID={userID}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetMaintenceStationList(string bizName, string userID, string sysType);

        /// <summary>
        /// Returns Results&lt;UserInfo&gt;, while GetUserDepartTree returns a bare tree node.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDepartTree?bizName={bizName}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.UserInfo> GetDepartTree(string bizName, string userID);

        /// <summary>
        /// The tree comes back bare, with no Results envelope. departID and userRole narrow the
        /// request.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetUserDepartTree?bizName={bizName}&userID={userID}&departID={departID}&userRole={userRole}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetUserDepartTree(string bizName, string userID, string departID, string userRole);

        /// <summary>
        /// Takes userID, id and taskTableName and returns a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DrawBackCheckInfo?userID={userID}&id={id}&taskTableName={taskTableName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DrawBackCheckInfo(string userID, string id, string taskTableName);

        /// <summary>
        /// A fifteen-key paged read. typeValve and filter are extra free-text strings beside the
        /// station and area filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEquipmentMaintenanceScheduleList?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&typeValve={typeValve}&filter={filter}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter);

        /// <summary>
        /// userID comes from the query, and the MaintenanceParam body is bound from JSON. The
        /// filters therefore sit in the body rather than the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEquipmentMaintenanceQueryConfigScheduleList?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceQueryConfigScheduleList(string userID, TelnoDex.MaintenanceParam param);

        /// <summary>
        /// idArray is one string holding every ID to delete. Its separator is not fixed by the
        /// contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteRecords?userID={userID}&idArray={idArray}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteRecords(string userID, string idArray, string bizName);

        /// <summary>
        /// The records to delete are chosen by filter keys rather than IDs, and a single Status is
        /// returned.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteRecordList?userID={userID}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}&typeValve={typeValve}&filter={filter}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteRecordList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter);

        /// <summary>
        /// Like DeleteRecordList but without the typeValve and filter keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteRecordsOfCondition?userID={userID}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&planStatus={planStatus}&useStatus={useStatus}&taskInfo={taskInfo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteRecordsOfCondition(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo);

        /// <summary>
        /// A paged read with myUser and bizName keys, returning CureTaskCheckInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchCheckInfoList?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&myUser={myUser}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CureTaskCheckInfo> FetchCheckInfoList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string myUser, string bizName);

        /// <summary>
        /// Takes userID, eventCode, caseNo and tableName and returns CureTaskCheckInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchPlanCheckInfo?userID={userID}&eventCode={eventCode}&caseNo={caseNo}&tableName={tableName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CureTaskCheckInfo> FetchPlanCheckInfo(string userID, string eventCode, string caseNo, string tableName);

        /// <summary>
        /// A paged read filtered by a date range, bizType and taskCode, returning StopGasTask.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchStopGasTaskList?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&bizType={bizType}&taskCode={taskCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.StopGasTask> FetchStopGasTaskList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string bizType, string taskCode);

        /// <summary>
        /// The export has no paging and no taskCode key, unlike FetchStopGasTaskList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportStopGasTaskList?userID={userID}&dateFrom={dateFrom}&dateTo={dateTo}&bizType={bizType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportStopGasTaskList(string userID, string dateFrom, string dateTo, string bizType);

        /// <summary>
        /// The export keeps pageSize and pageIndex, and its keys appear in an order different from
        /// the read. Binding is by name, so the order does not matter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEquipmentMaintenanceScheduleList?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&taskInfo={taskInfo}&typeValve={typeValve}&filter={filter}&planStatus={planStatus}&useStatus={useStatus}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string taskInfo, string typeValve, string filter, string planStatus, string useStatus);

        /// <summary>
        /// Has the body and query shape of GetEquipmentMaintenanceQueryConfigScheduleList and
        /// returns Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ExportEquipmentByQueryConfig?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEquipmentByQueryConfig(string userID, TelnoDex.MaintenanceParam param);

        /// <summary>
        /// filePath is a URL-decoded query string. Characters such as &amp; or # in a path must be
        /// percent-encoded by the caller.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportEquipmentMaintenanceScheduleList?userID={userID}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&area={area}&filePath={filePath}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ImportEquipmentMaintenanceScheduleList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string filePath);

        /// <summary>
        /// Takes userID and station and returns areas as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationAreaList?userID={userID}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetStationAreaList(string userID, string station);

        /// <summary>
        /// Takes userID, status and taskTableName and returns names as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTaskCureMan?userID={userID}&status={status}&taskTableName={taskTableName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetTaskCureMan(string userID, string status, string taskTableName);

        /// <summary>
        /// Takes the same three keys as GetTaskCureMan but returns ManTree entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTaskCureManAndDepart?userID={userID}&status={status}&taskTableName={taskTableName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ManTree> GetTaskCureManAndDepart(string userID, string status, string taskTableName);

        /// <summary>
        /// taskCodes names the tasks in one string, and the other keys describe a filter; both
        /// reach the method together.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ScheduleTasksVerify?userID={userID}&taskCodes={taskCodes}&bizName={bizName}&station={station}&area={area}&content={content}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&taskInfo={taskInfo}&cureMan={cureMan}&checkState={checkState}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ScheduleTasksVerify(string userID, string taskCodes, string bizName, string station, string area, string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string taskInfo, string cureMan, string checkState);

        /// <summary>
        /// Takes stationName, equipmentType and partType instead of the station and area keys of
        /// ScheduleTasksVerify.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CarUseTasksVerify?userID={userID}&taskCodes={taskCodes}&bizName={bizName}&stationName={stationName}&equipmentType={equipmentType}&partType={partType}&content={content}&dateFrom={dateFrom}&dateTo={dateTo}&taskInfo={taskInfo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> CarUseTasksVerify(string userID, string taskCodes, string bizName, string stationName, string equipmentType, string partType, string content, string dateFrom, string dateTo, string taskInfo);

        /// <summary>
        /// checkState comes second in this template, but it binds by name like every other key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ScheduleTasksConfirm?userID={userID}&checkState={checkState}&taskCodes={taskCodes}&bizName={bizName}&station={station}&area={area}&content={content}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&taskInfo={taskInfo}&cureMan={cureMan}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ScheduleTasksConfirm(string userID, string checkState, string taskCodes, string bizName, string station, string area, string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string taskInfo, string cureMan);

        /// <summary>
        /// Takes the same thirteen keys as ScheduleTasksConfirm, under the path
        /// ScheduleTasksDispatch.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ScheduleTasksDispatch?userID={userID}&checkState={checkState}&taskCodes={taskCodes}&bizName={bizName}&station={station}&area={area}&content={content}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&taskInfo={taskInfo}&cureMan={cureMan}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ScheduleTasksDispatch(string userID, string checkState, string taskCodes, string bizName, string station, string area, string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string taskInfo, string cureMan);

        /// <summary>
        /// A Stream body plus a userID query key. WCF hands over the raw body, so the method parses
        /// it while userID arrives already bound.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ScheduleTasksDispatchPOST?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ScheduleTasksDispatchPOST(System.IO.Stream request, string userID);

        /// <summary>
        /// Takes the same keys as CarUseTasksVerify, under the dispatch path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CarUseTasksDispatch?userID={userID}&taskCodes={taskCodes}&bizName={bizName}&stationName={stationName}&equipmentType={equipmentType}&partType={partType}&content={content}&dateFrom={dateFrom}&dateTo={dateTo}&taskInfo={taskInfo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> CarUseTasksDispatch(string userID, string taskCodes, string bizName, string stationName, string equipmentType, string partType, string content, string dateFrom, string dateTo, string taskInfo);

        /// <summary>
        /// Takes the same ten keys as CarUseTasksDispatch. Only the path literal differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "NoVerifyCarUseTasksDispatch?userID={userID}&taskCodes={taskCodes}&bizName={bizName}&stationName={stationName}&equipmentType={equipmentType}&partType={partType}&content={content}&dateFrom={dateFrom}&dateTo={dateTo}&taskInfo={taskInfo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> NoVerifyCarUseTasksDispatch(string userID, string taskCodes, string bizName, string stationName, string equipmentType, string partType, string content, string dateFrom, string dateTo, string taskInfo);

        /// <summary>
        /// notStartTime is an int: notStartTime=1 binds 1, an absent key binds 0, and a non-numeric
        /// value fails before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTaskBoxStateNum?userID={userID}&planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&notStartTime={notStartTime}&typeValve={typeValve}&pageType={pageType}&taskField={taskField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetTaskBoxStateNum(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, int notStartTime, string typeValve, string pageType, string taskField);

        /// <summary>
        /// Every key here is a string, including periodTypes. This count read has no int
        /// parameters, so WCF rejects none of its values.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationTaskBoxStateNum?userID={userID}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&stationType={stationType}&equipmentType={equipmentType}&partType={partType}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&checkState={checkState}&stationName={stationName}&periodTypes={periodTypes}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetStationTaskBoxStateNum(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string dateFrom, string dateTo, string station, string checkState, string stationName, string periodTypes);

        /// <summary>
        /// id, typeValve, pageType and taskField default to "" for direct callers only. Over HTTP
        /// an omitted one is null, and notStartTime, an int, is 0.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEquipmentMaintenanceScheduleTasks?userID={userID}&planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&id={id}&typeValve={typeValve}&pageType={pageType}&taskField={taskField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id = "", string typeValve = "", string pageType = "", string taskField = "");

        /// <summary>
        /// A raw Stream body plus a userID query key. The filters of the GET form move into the
        /// body, which the method parses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEquipmentMaintenanceScheduleTasksPOST?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceScheduleTasksPOST(System.IO.Stream request, string userID);

        /// <summary>
        /// Takes userID, bizName, gisCode and gisLayer and returns ScheduleTask entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHistoryMaintenanceScheduleTasks?userID={userID}&bizName={bizName}&gisCode={gisCode}&gisLayer={gisLayer}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetHistoryMaintenanceScheduleTasks(string userID, string bizName, string gisCode, string gisLayer);

        /// <summary>
        /// Has the filters of GetEquipmentMaintenanceScheduleTasks minus the paging and sorting
        /// keys, and returns strings rather than tasks.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEquipmentMaintenanceScheduleTasksID?userID={userID}&cureMan={cureMan}&taskInfo={taskInfo}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&id={id}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetEquipmentMaintenanceScheduleTasksID(string userID, string cureMan, string taskInfo, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id = "");

        /// <summary>
        /// ids packs every ID into one string, and the reply is a single Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MultiDeleteTasks?userID={userID}&bizName={bizName}&ids={ids}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status MultiDeleteTasks(string userID, string bizName, string ids);

        /// <summary>
        /// Takes the exact key set of GetEquipmentMaintenanceScheduleTasks, including the paging
        /// keys and the "" defaults. Over HTTP those defaults give null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MultiDeleteAllTasks?userID={userID}&planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}&notStartTime={notStartTime}&id={id}&typeValve={typeValve}&pageType={pageType}&taskField={taskField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status MultiDeleteAllTasks(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id = "", string typeValve = "", string pageType = "", string taskField = "");

        /// <summary>
        /// An export that keeps the paging keys and has no deviceID, feedBackState or notStartTime
        /// keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EquipmentMaintenanceScheduleTasksExport?userID={userID}&planType={planType}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&checkState={checkState}&station={station}&area={area}&gisCode={gisCode}&pageType={pageType}&taskField={taskField}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string pageType, string taskField);

        /// <summary>
        /// userID is the first parameter and comes from the query. The Stream named data is the raw
        /// body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EquipmentMaintenanceScheduleTasksExportPost?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> EquipmentMaintenanceScheduleTasksExportPost(string userID, System.IO.Stream data);

        /// <summary>
        /// Takes eighteen string keys and returns EventItemState counts.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FbkTaskNumTip?userID={userID}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&endDateFrom={endDateFrom}&endDateTo={endDateTo}&station={station}&checkState={checkState}&area={area}&gisCode={gisCode}&deviceID={deviceID}&feedBackState={feedBackState}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> FbkTaskNumTip(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string station, string checkState, string area, string gisCode, string deviceID, string feedBackState);

        /// <summary>
        /// Takes nineteen string keys covering stations, equipment and parts. No key is typed, so
        /// WCF passes every value through.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationMaintenanceScheduleTasks?userID={userID}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&stationType={stationType}&equipmentType={equipmentType}&partType={partType}&deviceID={deviceID}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&checkState={checkState}&feedBackState={feedBackState}&stationName={stationName}&periodTypes={periodTypes}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetStationMaintenanceScheduleTasks(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes);

        /// <summary>
        /// The path literal starts with a lowercase s, as written. The keys are the same nineteen
        /// as GetStationMaintenanceScheduleTasks.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "stationMaintenanceScheduleTasksExport?userID={userID}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&stationType={stationType}&equipmentType={equipmentType}&partType={partType}&deviceID={deviceID}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&checkState={checkState}&feedBackState={feedBackState}&stationName={stationName}&periodTypes={periodTypes}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> stationMaintenanceScheduleTasksExport(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes);

        /// <summary>
        /// Takes the same nineteen keys as GetStationMaintenanceScheduleTasks and returns
        /// EventItemState counts.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationFbkTasksNumTips?userID={userID}&cureMan={cureMan}&taskInfo={taskInfo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&stationType={stationType}&equipmentType={equipmentType}&partType={partType}&deviceID={deviceID}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&checkState={checkState}&feedBackState={feedBackState}&stationName={stationName}&periodTypes={periodTypes}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetStationFbkTasksNumTips(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes);

        /// <summary>
        /// The body type shares its name with this operation. The JSON posted binds to
        /// TelnoDex.EditTaskInfo, and userID comes from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditTaskInfo?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditTaskInfo(string userID, TelnoDex.EditTaskInfo infos);

        /// <summary>
        /// A paged read keyed by userID and caseNo, returning ScheduleTask.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEquipmentNeedVerifyTasks?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentNeedVerifyTasks(string userID, string pageSize, string pageIndex, string sortFields, string direction, string caseNo);

        /// <summary>
        /// isPass is a string, so its accepted values are set by the method. opinion arrives
        /// URL-decoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EquipmentVerifyTasksResult?userID={userID}&caseNo={caseNo}&eventCode={eventCode}&flowName={flowName}&eventTable={eventTable}&stepID={stepID}&isPass={isPass}&opinion={opinion}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> EquipmentVerifyTasksResult(string userID, string caseNo, string eventCode, string flowName, string eventTable, string stepID, string isPass, string opinion);

        /// <summary>
        /// orderTime and position are strings, and position is carried in whatever text form the
        /// client sends.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEquipmentMaintenanceTasksToMobile?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&station={station}&orderTime={orderTime}&position={position}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetEquipmentMaintenanceTasksToMobile(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string orderTime, string position);

        /// <summary>
        /// Takes userID, bizName and id and returns FlowTableInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountTableInfo?userID={userID}&bizName={bizName}&id={id}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> GetAccountTableInfo(string userID, string bizName, string id);

        /// <summary>
        /// Swaps id for gisCode and gisLayer and returns FlowTableInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountTableDetailInfo?userID={userID}&bizName={bizName}&gisCode={gisCode}&gisLayer={gisLayer}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> GetAccountTableDetailInfo(string userID, string bizName, string gisCode, string gisLayer);

        /// <summary>
        /// Takes only userID and bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountTableInfo2?userID={userID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> GetAccountTableInfo2(string userID, string bizName);

        /// <summary>
        /// Takes userID, bizName, gisCode and id and returns one Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteAccountTableInfo?userID={userID}&bizName={bizName}&gisCode={gisCode}&id={id}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteAccountTableInfo(string userID, string bizName, string gisCode, string id);

        /// <summary>
        /// taskTableName is passed in from the caller next to bizName and taskCode.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteTaskTableInfo?userID={userID}&taskTableName={taskTableName}&bizName={bizName}&taskCode={taskCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteTaskTableInfo(string userID, string taskTableName, string bizName, string taskCode);

        /// <summary>
        /// Takes five string keys, including deviceID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateStatus?userID={userID}&bizName={bizName}&gisCode={gisCode}&taskCode={taskCode}&deviceID={deviceID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateStatus(string userID, string bizName, string gisCode, string taskCode, string deviceID);

        /// <summary>
        /// Takes userID, bizName and taskCode and returns FlowTableInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTaskTableInfo?userID={userID}&bizName={bizName}&taskCode={taskCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> GetTaskTableInfo(string userID, string bizName, string taskCode);

        /// <summary>
        /// station defaults to "" for direct callers. Over HTTP an omitted station binds null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAreaNameRelateToBiz?userID={userID}&bizName={bizName}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetAreaNameRelateToBiz(string userID, string bizName, string station = "");

        /// <summary>
        /// Takes userID and bizName and returns strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BizTableName?userID={userID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> BizTableName(string userID, string bizName);

        /// <summary>
        /// Takes userID and bizName and returns its answer as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "IsShowDrawbackButt?userID={userID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> IsShowDrawbackButt(string userID, string bizName);

        /// <summary>
        /// Takes the same two keys as IsShowDrawbackButt.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStopTaskType?userID={userID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetStopTaskType(string userID, string bizName);

        /// <summary>
        /// The body binds to ScheduleTaskSaveInfo, and userID comes from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveAccountInfo?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SaveAccountInfo(string userID, TelnoDex.ScheduleTaskSaveInfo sto);

        /// <summary>
        /// Takes the same body type and query key as SaveAccountInfo, under the AddAccountInfo
        /// path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddAccountInfo?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddAccountInfo(string userID, TelnoDex.ScheduleTaskSaveInfo sto);

        /// <summary>
        /// The body is a bare JSON array of TentativeScheduleTask.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TentativeInfoSave?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status TentativeInfoSave(string userID, System.Collections.Generic.List<TelnoDex.TentativeScheduleTask> infos);

        /// <summary>
        /// Despite the Multi prefix, the body is a single TentativeScheduleTask object, not an
        /// array.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MultiTentativeInfoSave?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status MultiTentativeInfoSave(string userID, TelnoDex.TentativeScheduleTask info);

        /// <summary>
        /// The body binds to ScheduleAndParamsInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MultiTentativeInfoSaveInfo?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status MultiTentativeInfoSaveInfo(string userID, TelnoDex.ScheduleAndParamsInfo info);

        /// <summary>
        /// Takes the same ScheduleAndParamsInfo body as MultiTentativeInfoSaveInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MultiCreateTaskAndVerifyInfo?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status MultiCreateTaskAndVerifyInfo(string userID, TelnoDex.ScheduleAndParamsInfo info);

        /// <summary>
        /// Takes fbID, deviceID, bizType, userID and userName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CreateMaintenanceTask?fbID={fbID}&deviceID={deviceID}&bizType={bizType}&userID={userID}&userName={userName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status CreateMaintenanceTask(string fbID, string deviceID, string bizType, string userID, string userName);

        /// <summary>
        /// Takes one bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenancePlanCureType?bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetMaintenancePlanCureType(string bizName);

        /// <summary>
        /// Takes one bizName and returns MaintenanceFeedBack entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenanceFBConfigList?bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaintenanceFeedBack> GetMaintenanceFBConfigList(string bizName);

        /// <summary>
        /// Takes five keys, including carePersonID and carePersonName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateYHDeviceFBID?bizName={bizName}&taskNO={taskNO}&fbID={fbID}&carePersonID={carePersonID}&carePersonName={carePersonName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateYHDeviceFBID(string bizName, string taskNO, string fbID, string carePersonID, string carePersonName);

        /// <summary>
        /// bizTaskTable and bizFeedBackTable name the tables to use.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenanceFeedBackInformation?userID={userID}&bizTaskTable={bizTaskTable}&bizFeedBackTable={bizFeedBackTable}&taskCode={taskCode}&bizName={bizName}&feedBackType={feedBackType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> GetMaintenanceFeedBackInformation(string userID, string bizTaskTable, string bizFeedBackTable, string taskCode, string bizName, string feedBackType);

        /// <summary>
        /// Takes six keys, including sysType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenanceFeedBackInfoList?userID={userID}&bizName={bizName}&feedBackType={feedBackType}&bizFeedBackTable={bizFeedBackTable}&taskCode={taskCode}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetMaintenanceFeedBackInfoList(string userID, string bizName, string feedBackType, string bizFeedBackTable, string taskCode, string sysType);

        /// <summary>
        /// Takes userID, bizName and taskCode.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenanceMaterialUserList?userID={userID}&bizName={bizName}&taskCode={taskCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetMaintenanceMaterialUserList(string userID, string bizName, string taskCode);

        /// <summary>
        /// Takes one role key and returns UserInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRoleInfo?role={role}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.UserInfo> GetRoleInfo(string role);

        /// <summary>
        /// Takes dateFrom, dateTo, region and cycle as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCommeicalStatisticalReport?dateFrom={dateFrom}&dateTo={dateTo}&region={region}&cycle={cycle}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CommeicalStatisticalReport> GetCommeicalStatisticalReport(string dateFrom, string dateTo, string region, string cycle);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRegionList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetRegionList();

        /// <summary>
        /// Takes the same four keys as GetCommeicalStatisticalReport and returns
        /// Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCommeicalStatisticalReport?dateFrom={dateFrom}&dateTo={dateTo}&region={region}&cycle={cycle}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportCommeicalStatisticalReport(string dateFrom, string dateTo, string region, string cycle);

        /// <summary>
        /// A single id key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CommeicalStatisticalReportDetailInfo?id={id}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CommeicalRecord> CommeicalStatisticalReportDetailInfo(string id);

        /// <summary>
        /// id and digit are both strings, so digit=abc reaches the method unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EditDigitInfo?id={id}&digit={digit}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditDigitInfo(string id, string digit);

        /// <summary>
        /// Takes schemaName and returns ReportConfig entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetQueryCondition?schemaName={schemaName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ReportConfig> GetQueryCondition(string schemaName);

        /// <summary>
        /// Returns a raw Message, so neither Results nor ResponseFormat applies. The method builds
        /// the whole reply, while the body Stream carries the request criteria.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "QueryReportResult?schemaName={schemaName}&userid={userid}&orderWhere={orderWhere}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message QueryReportResult(string schemaName, string userid, string orderWhere, System.IO.Stream stream);

        /// <summary>
        /// The key is spelled schemeName here, unlike schemaName in QueryReportResult. The Stream
        /// return means the method writes the response bytes directly.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DownloadWordOrExcel?schemeName={schemeName}&userid={userid}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        System.IO.Stream DownloadWordOrExcel(string schemeName, string userid, System.IO.Stream stream);

        /// <summary>
        /// A raw Stream goes in and a raw Stream comes out. fileName comes from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReportCenterExportExcel?schemeName={schemeName}&fileName={fileName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        System.IO.Stream ReportCenterExportExcel(string schemeName, string fileName, System.IO.Stream stream);

        /// <summary>
        /// The body binds to EventLinkDeviceItem.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostEventDeviceData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status PostEventDeviceData(TelnoDex.EventLinkDeviceItem eventLinkDevice);

        /// <summary>
        /// The node key is named flowNode here, not flowNodeName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStardEventDoingBoxByEventID?userID={userID}&flowName={flowName}&flowNode={flowNode}&eventID={eventID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetStardEventDoingBoxByEventID(string userID, string flowName, string flowNode, string eventID);

        /// <summary>
        /// The body parameter is named GisData, like its type. projectID comes from the query, and
        /// the reply returns GisData in Results.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostSingleGISData?projectID={projectID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisData> PostSingleGISData(string projectID, TelnoDex.GisData GisData);

        /// <summary>
        /// The body is a bare JSON array of GisData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostGISDatas?projectID={projectID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status PostGISDatas(string projectID, System.Collections.Generic.List<TelnoDex.GisData> GisData);

        /// <summary>
        /// mapUpdateTime is a string, parsed by the method.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNativeNoExistGISData?mapUpdateTime={mapUpdateTime}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetNativeNoExistGISData(string mapUpdateTime);

        /// <summary>
        /// Takes one caseNo and returns GisProjectWithGisData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGisProject?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisProjectWithGisData> GetGisProject(string caseNo);

        /// <summary>
        /// Looks up by eventCode instead of caseNo and returns the same result type as
        /// GetGisProject.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGisProjectByEventCode?eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisProjectWithGisData> GetGisProjectByEventCode(string eventCode);

        /// <summary>
        /// Paged by string pageSize and pageIndex, with a reporter filter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetUnfinishedGisProjectWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&reporter={reporter}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisProject> GetUnfinishedGisProjectWithPaging(string pageSize, string pageIndex, string reporter);

        /// <summary>
        /// Takes ID and BoundRect, both capitalised in the template.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SetPoj2Finished?ID={ID}&BoundRect={BoundRect}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData SetPoj2Finished(string ID, string BoundRect);

        /// <summary>
        /// The body binds to GisData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateGISData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData UpdateGISData(TelnoDex.GisData gisData);

        /// <summary>
        /// Takes one recordId and returns GisData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ChangePipeLineDirection?recordId={recordId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisData> ChangePipeLineDirection(string recordId);

        /// <summary>
        /// Takes one ID key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteGISData?ID={ID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData DeleteGISData(string ID);

        /// <summary>
        /// Here the case key is spelled caseno, lowercase, and from is a plain string key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteGisPoj?caseno={caseno}&pojID={pojID}&from={from}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData DeleteGisPoj(string caseno, string pojID, string from);

        /// <summary>
        /// Takes one caseno key, lowercase.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SetGisPojHasExported?caseno={caseno}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData SetGisPojHasExported(string caseno);

        /// <summary>
        /// Takes caseno and pojID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelPojAllGisData?caseno={caseno}&pojID={pojID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData DelPojAllGisData(string caseno, string pojID);

        /// <summary>
        /// Takes five keys naming the output files and the templates, and returns
        /// ResultData&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCSV?caseno={caseno}&dotFileName={dotFileName}&lineFileName={lineFileName}&dotTemplate={dotTemplate}&lineTemplate={lineTemplate}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<string> ExportCSV(string caseno, string dotFileName, string lineFileName, string dotTemplate, string lineTemplate);

        /// <summary>
        /// The node key is nodeName here, and this doing-box variant has no sysType or isFav key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStardEventDoingBoxForGISMobile?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&nodeName={nodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetStardEventDoingBoxForGISMobile(string userID, string pageSize, string pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded);

        /// <summary>
        /// Takes one layerName key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportGISInfoList?layerName={layerName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportGISInfoList(string layerName);

        /// <summary>
        /// Takes one id key and returns a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateGISInfo?id={id}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateGISInfo(string id);

        /// <summary>
        /// Adds updateState, operation and a date range to layerName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportGISInfoListByQuery?layerName={layerName}&updateState={updateState}&operation={operation}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportGISInfoListByQuery(string layerName, string updateState, string operation, string dateFrom, string dateTo);

        /// <summary>
        /// Takes eleven string keys, including info and userID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGISInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&layerName={layerName}&updateState={updateState}&info={info}&operation={operation}&dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisInfoModel> GetGISInfoList(string pageSize, string pageIndex, string sortFields, string direction, string layerName, string updateState, string info, string operation, string dateFrom, string dateTo, string userID);

        /// <summary>
        /// Has no layerName or paging keys, and adds editType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGISInfoListNum?updateState={updateState}&info={info}&operation={operation}&dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}&editType={editType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetGISInfoListNum(string updateState, string info, string operation, string dateFrom, string dateTo, string userID, string editType);

        /// <summary>
        /// Takes one userId key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGISDeviceConfigList?userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisDeviceConfig> GetGISDeviceConfigList(string userId);

        /// <summary>
        /// Takes userID, deviceName, parentDevice, bizName and level.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetSpecialDeviceCollection?userID={userID}&deviceName={deviceName}&parentDevice={parentDevice}&bizName={bizName}&level={level}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DeviceModel> GetSpecialDeviceCollection(string userID, string deviceName, string parentDevice, string bizName, string level);

        /// <summary>
        /// Takes the keys of GetSpecialDeviceCollection plus deviceID, and returns FlowTableInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDevicePropertyCollection?userID={userID}&deviceName={deviceName}&parentDevice={parentDevice}&deviceID={deviceID}&bizName={bizName}&level={level}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> GetDevicePropertyCollection(string userID, string deviceName, string parentDevice, string deviceID, string bizName, string level);

        /// <summary>
        /// deviceTable is passed in by the caller.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteDeviceItems?userID={userID}&deviceTable={deviceTable}&deviceID={deviceID}&deviceType={deviceType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> DeleteDeviceItems(string userID, string deviceTable, string deviceID, string deviceType);

        /// <summary>
        /// Takes userID, deviceName, equipName and stationName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BatchDeleteDeviceItems?userID={userID}&deviceName={deviceName}&equipName={equipName}&stationName={stationName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> BatchDeleteDeviceItems(string userID, string deviceName, string equipName, string stationName);

        /// <summary>
        /// The body binds to DevicePostInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveDeviceInfo?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SaveDeviceInfo(string userID, TelnoDex.DevicePostInfo dpi);

        /// <summary>
        /// Takes userID, bizName and taskCode and returns FlowNodeMeta.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationTaskTableInfo?userID={userID}&bizName={bizName}&taskCode={taskCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetStationTaskTableInfo(string userID, string bizName, string taskCode);

        /// <summary>
        /// Takes userID, bizName, parentDevice and level.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDeviceNamesByType?userID={userID}&bizName={bizName}&parentDevice={parentDevice}&level={level}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDeviceNamesByType(string userID, string bizName, string parentDevice, string level);

        /// <summary>
        /// Takes the same four keys as GetDeviceNamesByType and returns DeviceRelationModel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDeviceRelationByType?userID={userID}&bizName={bizName}&parentDevice={parentDevice}&level={level}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DeviceRelationModel> GetDeviceRelationByType(string userID, string bizName, string parentDevice, string level);

        /// <summary>
        /// Takes userID, bizName and level.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationNamesByBizName?userID={userID}&bizName={bizName}&level={level}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetStationNamesByBizName(string userID, string bizName, string level);

        /// <summary>
        /// Takes the same keys as GetSpecialDeviceCollection.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetSpecialStationCollection?userID={userID}&deviceName={deviceName}&parentDevice={parentDevice}&bizName={bizName}&level={level}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DeviceModel> GetSpecialStationCollection(string userID, string deviceName, string parentDevice, string bizName, string level);

        /// <summary>
        /// Adds deviceID to the station collection keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationEquipmentsCollection?userID={userID}&deviceName={deviceName}&parentDevice={parentDevice}&deviceID={deviceID}&bizName={bizName}&level={level}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DeviceModel> GetStationEquipmentsCollection(string userID, string deviceName, string parentDevice, string deviceID, string bizName, string level);

        /// <summary>
        /// Uses deviceType where the read uses bizName and level.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportStationEquipmentsCollection?userID={userID}&deviceName={deviceName}&parentDevice={parentDevice}&deviceID={deviceID}&deviceType={deviceType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportStationEquipmentsCollection(string userID, string deviceName, string parentDevice, string deviceID, string deviceType);

        /// <summary>
        /// Takes the export keys plus filePath, which arrives URL-decoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportStationEquipmentsList?userID={userID}&deviceName={deviceName}&parentDevice={parentDevice}&deviceID={deviceID}&deviceType={deviceType}&filePath={filePath}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ImportStationEquipmentsList(string userID, string deviceName, string parentDevice, string deviceID, string deviceType, string filePath);

        /// <summary>
        /// The body is a bare JSON array of StationTaskInfo, with userID and bizName in the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateStationTasks?userID={userID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status CreateStationTasks(string userID, string bizName, System.Collections.Generic.List<TelnoDex.StationTaskInfo> list);

        /// <summary>
        /// Takes the same body and query shape as CreateStationTasks.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateStationTempTasks?userID={userID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status CreateStationTempTasks(string userID, string bizName, System.Collections.Generic.List<TelnoDex.StationTaskInfo> list);

        /// <summary>
        /// isFeedback is a string flag.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationCureTasksList?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&stationType={stationType}&equipmentType={equipmentType}&taskCode={taskCode}&isFeedback={isFeedback}&dateFrom={dateFrom}&dateTo={dateTo}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.StationTaskInfo> GetStationCureTasksList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationType, string equipmentType, string taskCode, string isFeedback, string dateFrom, string dateTo, string bizName);

        /// <summary>
        /// Adds stationName, equipmentName and equipmentID to the task list filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationCureHistoryList?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&stationName={stationName}&stationType={stationType}&equipmentName={equipmentName}&equipmentType={equipmentType}&equipmentID={equipmentID}&taskCode={taskCode}&isFeedback={isFeedback}&dateFrom={dateFrom}&dateTo={dateTo}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.StationTaskInfo> GetStationCureHistoryList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationName, string stationType, string equipmentName, string equipmentType, string equipmentID, string taskCode, string isFeedback, string dateFrom, string dateTo, string bizName);

        /// <summary>
        /// Takes seven string keys, including configDeviceName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateStationTaskFeedBackID?userID={userID}&taskCode={taskCode}&feedBackID={feedBackID}&feedBackType={feedBackType}&feedBackTable={feedBackTable}&bizName={bizName}&configDeviceName={configDeviceName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> UpdateStationTaskFeedBackID(string userID, string taskCode, string feedBackID, string feedBackType, string feedBackTable, string bizName, string configDeviceName);

        /// <summary>
        /// Adds configPartName to the keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationTaskFeedBackDetail?userID={userID}&bizName={bizName}&configDeviceName={configDeviceName}&configPartName={configPartName}&feedBackType={feedBackType}&taskCode={taskCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetStationTaskFeedBackDetail(string userID, string bizName, string configDeviceName, string configPartName, string feedBackType, string taskCode);

        /// <summary>
        /// periodTypes carries a list inside one string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationAccountList?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&stationType={stationType}&equipmentType={equipmentType}&partType={partType}&dateFrom={dateFrom}&dateTo={dateTo}&bizName={bizName}&stationName={stationName}&periodTypes={periodTypes}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DeviceModel> GetStationAccountList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationType, string equipmentType, string partType, string dateFrom, string dateTo, string bizName, string stationName, string periodTypes);

        /// <summary>
        /// Takes the same thirteen keys as GetStationAccountList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCureContentViaDynamicColumn?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&stationType={stationType}&equipmentType={equipmentType}&partType={partType}&dateFrom={dateFrom}&dateTo={dateTo}&bizName={bizName}&stationName={stationName}&periodTypes={periodTypes}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportCureContentViaDynamicColumn(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationType, string equipmentType, string partType, string dateFrom, string dateTo, string bizName, string stationName, string periodTypes);

        /// <summary>
        /// Takes userID and bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPeriodTypesByBizName?userID={userID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetPeriodTypesByBizName(string userID, string bizName);

        /// <summary>
        /// Takes seven keys, including parentDeviceType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGasStationEquipmentsList?userID={userID}&deviceName={deviceName}&deviceID={deviceID}&deviceType={deviceType}&parentDevice={parentDevice}&parentDeviceType={parentDeviceType}&partType={partType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DeviceModel> GetGasStationEquipmentsList(string userID, string deviceName, string deviceID, string deviceType, string parentDevice, string parentDeviceType, string partType);

        /// <summary>
        /// Takes userID and deviceName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDevicePartDictionary?userID={userID}&deviceName={deviceName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDevicePartDictionary(string userID, string deviceName);

        /// <summary>
        /// The PID key is capitalised as written in the template.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetExportCarUsePartsList?userID={userID}&deviceName={deviceName}&deviceType={deviceType}&parentDevice={parentDevice}&parentDeviceType={parentDeviceType}&PID={PID}&partType={partType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetExportCarUsePartsList(string userID, string deviceName, string deviceType, string parentDevice, string parentDeviceType, string PID, string partType);

        /// <summary>
        /// Takes the PID and filePath keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportCarUseParts?userID={userID}&deviceName={deviceName}&parentDevice={parentDevice}&deviceType={deviceType}&PID={PID}&filePath={filePath}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ImportCarUseParts(string userID, string deviceName, string parentDevice, string deviceType, string PID, string filePath);

        /// <summary>
        /// The body is a bare JSON array of CarUseTaskInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CreateCarUseTasks?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status CreateCarUseTasks(string userID, System.Collections.Generic.List<TelnoDex.CarUseTaskInfo> list);

        /// <summary>
        /// Adds partID to the car-use filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCarUseTaskLists?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&stationName={stationName}&equipmentType={equipmentType}&partType={partType}&taskCode={taskCode}&isFeedback={isFeedback}&dateFrom={dateFrom}&dateTo={dateTo}&partID={partID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CarUseTaskInfo> GetCarUseTaskLists(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationName, string equipmentType, string partType, string taskCode, string isFeedback, string dateFrom, string dateTo, string partID);

        /// <summary>
        /// Takes userID, taskCode, feedBackID and bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateCarUseTaskFeedBackID?userID={userID}&taskCode={taskCode}&feedBackID={feedBackID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> UpdateCarUseTaskFeedBackID(string userID, string taskCode, string feedBackID, string bizName);

        /// <summary>
        /// Takes one bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "InitStationDeviceItem?bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status InitStationDeviceItem(string bizName);

        /// <summary>
        /// The case key is caseNO, with NO in capitals. applyEndTime is parsed by the method.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelayStopGas?caseNO={caseNO}&applyEndTime={applyEndTime}&reason={reason}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DelayStopGas(string caseNO, string applyEndTime, string reason);

        /// <summary>
        /// pos carries the position as one string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateCrashPointEventPosition?caseNO={caseNO}&pos={pos}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData UpdateCrashPointEventPosition(string caseNO, string pos);

        /// <summary>
        /// A paged read keyed by caseNO.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCrashPointWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNO={caseNO}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CrashPointRecord> GetCrashPointWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNO);

        /// <summary>
        /// Takes one eventCode and returns FlowNodeMeta.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCrashPointList?eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetCrashPointList(string eventCode);

        /// <summary>
        /// Takes the same single key as GetCrashPointList but returns CrashPointRecord.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCrashPointByEventCode?eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CrashPointRecord> GetCrashPointByEventCode(string eventCode);

        /// <summary>
        /// Takes one ID key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteCrashPoint?ID={ID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteCrashPoint(string ID);

        /// <summary>
        /// crashState, eventInfo, station and a date range filter the pages.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCrashReplaceProjectWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&crashState={crashState}&eventInfo={eventInfo}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CrashReplaceProject> GetCrashReplaceProjectWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string crashState, string eventInfo, string station, string dateFrom, string dateTo);

        /// <summary>
        /// Takes the five filters of the paged read, with no paging keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCrashReplaceProjectListForDG?crashState={crashState}&eventInfo={eventInfo}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportCrashReplaceProjectListForDG(string crashState, string eventInfo, string station, string dateFrom, string dateTo);

        /// <summary>
        /// Takes the same five keys as ExportCrashReplaceProjectListForDG, under a different path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCrashReplaceProjectList?crashState={crashState}&eventInfo={eventInfo}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportCrashReplaceProjectList(string crashState, string eventInfo, string station, string dateFrom, string dateTo);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCrashReplaceProjectStation", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetCrashReplaceProjectStation();

        /// <summary>
        /// The count read uses the same five filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCrashProjectStateNum?crashState={crashState}&eventInfo={eventInfo}&station={station}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetCrashProjectStateNum(string crashState, string eventInfo, string station, string dateFrom, string dateTo);

        /// <summary>
        /// The key is spelled replaceMeida in the template. replaceNum is a string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ApplyReplace?ID={ID}&startEndPoint={startEndPoint}&replaceMeida={replaceMeida}&replaceNum={replaceNum}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status ApplyReplace(string ID, string startEndPoint, string replaceMeida, string replaceNum);

        /// <summary>
        /// Takes one ID key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateCrashPointNO?ID={ID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData UpdateCrashPointNO(string ID);

        /// <summary>
        /// callWay is an extra string key beside the config filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDeviceAccountLists?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&configName={configName}&parentConfigName={parentConfigName}&configType={configType}&level={level}&filter={filter}&callWay={callWay}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DeviceModel> GetDeviceAccountLists(string userID, string pageSize, string pageIndex, string sortFields, string direction, string configName, string parentConfigName, string configType, string level, string filter, string callWay);

        /// <summary>
        /// Returns ResultData&lt;TableValue&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTableValuesByFilter?tableName={tableName}&filter={filter}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<TelnoDex.TableValue> GetTableValuesByFilter(string tableName, string filter);

        /// <summary>
        /// The path literal is spelled PlatfromLinkGis. The body binds to GisLinkInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PlatfromLinkGis?tableName={tableName}&taskKey={taskKey}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData PlatfromLinkGis(string tableName, string taskKey, TelnoDex.GisLinkInfo gisLinkInfo);

        /// <summary>
        /// The path literal is GetTiggerEventData, while the result type is TriggerEventData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTiggerEventData?userID={userID}&eventName={eventName}&eventFieldGroup={eventFieldGroup}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.TriggerEventData> GetTiggerEventData(string userID, string eventName, string eventFieldGroup);

        /// <summary>
        /// Takes bizName, taskCode and feedbackType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackTableSchema?bizName={bizName}&taskCode={taskCode}&feedbackType={feedbackType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetFeedbackTableSchema(string bizName, string taskCode, string feedbackType);

        /// <summary>
        /// The body parameter comes first in the signature, but binding ignores parameter order.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveOrUpdateFeedbackData?bizName={bizName}&taskCode={taskCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> SaveOrUpdateFeedbackData(TelnoDex.FeedbackData data, string bizName, string taskCode);

        /// <summary>
        /// Takes the FeedbackData body plus four query keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DoneFeedback?bizName={bizName}&taskCode={taskCode}&carePersonID={carePersonID}&carePersonName={carePersonName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> DoneFeedback(TelnoDex.FeedbackData data, string bizName, string taskCode, string carePersonID, string carePersonName);

        /// <summary>
        /// Returns ResultData&lt;int&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchYangHuTaskOpers?bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<int> FetchYangHuTaskOpers(string bizName);

        /// <summary>
        /// Takes bizName, caseNo, time, reason and man.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelayStopGasForTask?bizName={bizName}&caseNo={caseNo}&time={time}&reason={reason}&man={man}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData DelayStopGasForTask(string bizName, string caseNo, string time, string reason, string man);

        /// <summary>
        /// Takes the same five keys as DelayStopGasForTask.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelayTask?bizName={bizName}&caseNo={caseNo}&time={time}&reason={reason}&man={man}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData DelayTask(string bizName, string caseNo, string time, string reason, string man);

        /// <summary>
        /// Takes the same five keys again.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "RollbackTask?bizName={bizName}&caseNo={caseNo}&time={time}&reason={reason}&man={man}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData RollbackTask(string bizName, string caseNo, string time, string reason, string man);

        /// <summary>
        /// userID, pageSize and pageIndex are ints: pageSize=abc fails before the method runs, and
        /// an absent pageIndex binds 0. Returns ResultTableData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchYHTaskList?bizName={bizName}&userID={userID}&position={position}&condition={condition}&taskType={taskType}&pageSize={pageSize}&pageIndex={pageIndex}&sort={sort}&dateFrom={dateFrom}&dateTo={dateTo}&accountFilterFields={accountFilterFields}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultTableData<TelnoDex.ScheduleTask> FetchYHTaskList(string bizName, int userID, string position, string condition, string taskType, int pageSize, int pageIndex, string sort, string dateFrom, string dateTo, string accountFilterFields);

        /// <summary>
        /// userID is a string here, unlike the int userID of FetchYHTaskList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchYHTaskByGisCode?bizName={bizName}&userID={userID}&gisCode={gisCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<TelnoDex.CareTaskInfo> FetchYHTaskByGisCode(string bizName, string userID, string gisCode);

        /// <summary>
        /// Takes caseNo, bizName, filterValue and deviceType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchMaterials?caseNo={caseNo}&bizName={bizName}&filterValue={filterValue}&deviceType={deviceType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<TelnoDex.Material> FetchMaterials(string caseNo, string bizName, string filterValue, string deviceType);

        /// <summary>
        /// Takes caseNo and bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchUsedMaterials?caseNo={caseNo}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<TelnoDex.Material> FetchUsedMaterials(string caseNo, string bizName);

        /// <summary>
        /// The body is a bare JSON array of Material.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostMaterials?caseNo={caseNo}&man={man}&time={time}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData PostMaterials(string caseNo, string man, string time, System.Collections.Generic.List<TelnoDex.Material> materials);

        /// <summary>
        /// Takes userID, bizName and level.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchStationList?userID={userID}&bizName={bizName}&level={level}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<TelnoDex.Station> FetchStationList(string userID, string bizName, string level);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchYHBizNames", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<string> FetchYHBizNames();

        /// <summary>
        /// Takes caseNo and bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportMaterialInfo?caseNo={caseNo}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportMaterialInfo(string caseNo, string bizName);

        /// <summary>
        /// The CostType key is capitalised.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchMaterialKu?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&CostType={CostType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.Material> FetchMaterialKu(string pageSize, string pageIndex, string sortFields, string direction, string CostType);

        /// <summary>
        /// Takes sortFields, direction and CostType, with no paging keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportMaterialKu?sortFields={sortFields}&direction={direction}&CostType={CostType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportMaterialKu(string sortFields, string direction, string CostType);

        /// <summary>
        /// The body binds to Material.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditMaterialInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditMaterialInfo(TelnoDex.Material info);

        /// <summary>
        /// Takes the same Material body as EditMaterialInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddMaterialInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddMaterialInfo(TelnoDex.Material info);

        /// <summary>
        /// filePath arrives URL-decoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportMaterialInfoList?filePath={filePath}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ImportMaterialInfoList(string filePath);

        /// <summary>
        /// Returns a bare string, so the reply is a JSON-quoted string. The taskt key is spelled as
        /// written.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CreateTaskCode?taskt={taskt}&deviceId={deviceId}&taskMan={taskMan}&taskCodePre={taskCodePre}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string CreateTaskCode(string taskt, string deviceId, string taskMan, string taskCodePre);

        /// <summary>
        /// userID is an int, so userID=abc fails before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchSZDTableMeta?userID={userID}&bar={bar}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultData<TelnoDex.BizFlowNodeMeta> FetchSZDTableMeta(int userID, string bar);

        /// <summary>
        /// userID is an int, and the other keys are strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateYHFeedback?userID={userID}&bizName={bizName}&taskNo={taskNo}&fbID={fbID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData UpdateYHFeedback(int userID, string bizName, string taskNo, string fbID);

        /// <summary>
        /// Takes six string keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CheckMaterial?caseNo={caseNo}&bizName={bizName}&filterValue={filterValue}&deviceType={deviceType}&man={man}&time={time}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.ResultWithoutData CheckMaterial(string caseNo, string bizName, string filterValue, string deviceType, string man, string time);

        /// <summary>
        /// The body binds to FlowInfoPostParam.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveALLFlowNodeDataForChangeMan", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SaveALLFlowNodeDataForChangeMan(TelnoDex.FlowInfoPostParam param);

        /// <summary>
        /// Takes the same body type as SaveALLFlowNodeDataForChangeMan.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostAllFlowNodeDataForChangeMan", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status PostAllFlowNodeDataForChangeMan(TelnoDex.FlowInfoPostParam param);

        /// <summary>
        /// Takes ten string keys, including flowName and reporter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetThirdConsRecordWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userId={userId}&flowName={flowName}&reporter={reporter}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ThirdConstructionRecord> GetThirdConsRecordWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// Adds the care, mark, place, manageArea and subArea keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetThirdConsRecordWithPagingDG?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userId={userId}&care={care}&mark={mark}&reporter={reporter}&place={place}&dateFrom={dateFrom}&dateTo={dateTo}&manageArea={manageArea}&subArea={subArea}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ThirdConstructionRecordDG> GetThirdConsRecordWithPagingDG(string pageSize, string pageIndex, string sortFields, string direction, string userId, string care, string mark, string reporter, string place, string dateFrom, string dateTo, string manageArea, string subArea);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowNameList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetFlowNameList();

        /// <summary>
        /// Takes one userId key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetReporterList?userId={userId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetReporterList(string userId);

        /// <summary>
        /// Has no userId key, unlike the paged read.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportThirdConsRecord?sortFields={sortFields}&direction={direction}&flowName={flowName}&reporter={reporter}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportThirdConsRecord(string sortFields, string direction, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// Has no manageArea or subArea keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportThirdConsRecordDG?sortFields={sortFields}&direction={direction}&userId={userId}&care={care}&mark={mark}&reporter={reporter}&place={place}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportThirdConsRecordDG(string sortFields, string direction, string userId, string care, string mark, string reporter, string place, string dateFrom, string dateTo);

        /// <summary>
        /// The second date range is passed as dateFrom_2 and dateTo_2.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerEventWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&eventState={eventState}&station={station}&level={level}&type={type}&eClass={eClass}&rectifyMain={rectifyMain}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom_2={dateFrom_2}&dateTo_2={dateTo_2}&userID={userID}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.HiddenDangerEvent> GetHiddenDangerEventWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventState, string station, string level, string type, string eClass, string rectifyMain, string eventInfo, string dateFrom, string dateTo, string dateFrom_2, string dateTo_2, string userID, string sysType);

        /// <summary>
        /// Has no eClass key and no second date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportHiddenDangerEvent?sortFields={sortFields}&direction={direction}&eventState={eventState}&station={station}&level={level}&type={type}&rectifyMain={rectifyMain}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportHiddenDangerEvent(string sortFields, string direction, string eventState, string station, string level, string type, string rectifyMain, string eventInfo, string dateFrom, string dateTo, string userID, string sysType);

        /// <summary>
        /// Takes userID and sysType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerStation?userID={userID}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetHiddenDangerStation(string userID, string sysType);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerLevel", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetHiddenDangerLevel();

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerType", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetHiddenDangerType();

        /// <summary>
        /// Takes one type key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerClass?type={type}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetHiddenDangerClass(string type);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerRectifyMain", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetHiddenDangerRectifyMain();

        /// <summary>
        /// The count read uses the same thirteen filters as the paged read.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerEventStateNum?eventState={eventState}&station={station}&level={level}&type={type}&eClass={eClass}&rectifyMain={rectifyMain}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&dateFrom_2={dateFrom_2}&dateTo_2={dateTo_2}&userID={userID}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetHiddenDangerEventStateNum(string eventState, string station, string level, string type, string eClass, string rectifyMain, string eventInfo, string dateFrom, string dateTo, string dateFrom_2, string dateTo_2, string userID, string sysType);

        /// <summary>
        /// Takes five keys, including deviceID and taskInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCommericalEquipmentList?userID={userID}&deviceID={deviceID}&bizName={bizName}&station={station}&taskInfo={taskInfo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ScheduleTask> GetCommericalEquipmentList(string userID, string deviceID, string bizName, string station, string taskInfo);

        /// <summary>
        /// Takes userID, bizName and deviceID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteCommericalEquipment?userID={userID}&bizName={bizName}&deviceID={deviceID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteCommericalEquipment(string userID, string bizName, string deviceID);

        /// <summary>
        /// Takes userID and bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "InitCommericalTable?userID={userID}&bizName={bizName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status InitCommericalTable(string userID, string bizName);

        /// <summary>
        /// Takes one eventCode.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCommeicalChangeDataByEventCode?eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CommeicalChangeInfo> GetCommeicalChangeDataByEventCode(string eventCode);

        /// <summary>
        /// Takes one recordId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteCommeicalChangeDataByID?recordId={recordId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteCommeicalChangeDataByID(string recordId);

        /// <summary>
        /// The path literal spells Commercial, while the body type is CommeicalChangeInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateCommercialChangeData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateCommercialChangeData(TelnoDex.CommeicalChangeInfo data);

        /// <summary>
        /// Takes the same body type as UpdateCommercialChangeData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddCommercialChangeData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddCommercialChangeData(TelnoDex.CommeicalChangeInfo data);

        /// <summary>
        /// Takes dateFrom, dateTo, eventName and userID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRepairRemoveChangeinfo?dateFrom={dateFrom}&dateTo={dateTo}&eventName={eventName}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GroupCompanyModel> GetRepairRemoveChangeinfo(string dateFrom, string dateTo, string eventName, string userID);

        /// <summary>
        /// Takes the same four keys as GetRepairRemoveChangeinfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportGetRepairRemoveChangeinfo?dateFrom={dateFrom}&dateTo={dateTo}&eventName={eventName}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportGetRepairRemoveChangeinfo(string dateFrom, string dateTo, string eventName, string userID);

        /// <summary>
        /// Adds dept to the keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHiddenDangerinfo?dateFrom={dateFrom}&dateTo={dateTo}&eventName={eventName}&userID={userID}&dept={dept}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.HiddenDangerModel> GetHiddenDangerinfo(string dateFrom, string dateTo, string eventName, string userID, string dept);

        /// <summary>
        /// Takes the same five keys as GetHiddenDangerinfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportGetHiddenDangerinfo?dateFrom={dateFrom}&dateTo={dateTo}&eventName={eventName}&userID={userID}&dept={dept}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportGetHiddenDangerinfo(string dateFrom, string dateTo, string eventName, string userID, string dept);

        /// <summary>
        /// Takes a date range and equipmentType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EquipmentsMaintenance?dateFrom={dateFrom}&dateTo={dateTo}&equipmentType={equipmentType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EquipmentsMaintenanceModel> EquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType);

        /// <summary>
        /// Takes the same three keys as EquipmentsMaintenance.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEquipmentsMaintenance?dateFrom={dateFrom}&dateTo={dateTo}&equipmentType={equipmentType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType);

        /// <summary>
        /// Takes the same three keys again.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EnterpriseEquipmentsMaintenance?dateFrom={dateFrom}&dateTo={dateTo}&equipmentType={equipmentType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EquipmentsMaintenanceModel> EnterpriseEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType);

        /// <summary>
        /// Takes the same three keys again.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEnterpriseEquipmentsMaintenance?dateFrom={dateFrom}&dateTo={dateTo}&equipmentType={equipmentType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEnterpriseEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType);

        /// <summary>
        /// Takes only a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EnterpriseHiddenDangerinfo?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.HiddenDangerModel> EnterpriseHiddenDangerinfo(string dateFrom, string dateTo);

        /// <summary>
        /// Takes the same two keys as EnterpriseHiddenDangerinfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEnterpriseHiddenDangerinfo?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEnterpriseHiddenDangerinfo(string dateFrom, string dateTo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetThirdPartyList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.StaticThirdPartyModel> GetThirdPartyList(string dateFrom, string dateTo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGroupEventReportList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.StaticEventReportModel> GetGroupEventReportList(string dateFrom, string dateTo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGroupCaseReportList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.StaticCaseReportModel> GetGroupCaseReportList(string dateFrom, string dateTo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportThirdPartyList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportThirdPartyList(string dateFrom, string dateTo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportGroupEventReportList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportGroupEventReportList(string dateFrom, string dateTo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportGroupCaseReportList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportGroupCaseReportList(string dateFrom, string dateTo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolStaticList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.PatrolStaticModel> GetPatrolStaticList(string dateFrom, string dateTo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportPatrolStaticList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportPatrolStaticList(string dateFrom, string dateTo);

        /// <summary>
        /// Adds station to the keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EnterpriseRepairRemoveChangeinfo?dateFrom={dateFrom}&dateTo={dateTo}&station={station}&eventName={eventName}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GroupCompanyModel> EnterpriseRepairRemoveChangeinfo(string dateFrom, string dateTo, string station, string eventName, string userID);

        /// <summary>
        /// Takes the same five keys as EnterpriseRepairRemoveChangeinfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEnterpriseRepairRemoveChangeinfo?dateFrom={dateFrom}&dateTo={dateTo}&station={station}&eventName={eventName}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEnterpriseRepairRemoveChangeinfo(string dateFrom, string dateTo, string station, string eventName, string userID);

        /// <summary>
        /// Takes a date range and station.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEnterpriseEventReportList?dateFrom={dateFrom}&dateTo={dateTo}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.StaticEventReportModel> GetEnterpriseEventReportList(string dateFrom, string dateTo, string station);

        /// <summary>
        /// Takes the same three keys as GetEnterpriseEventReportList.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEnterpriseEventReportList?dateFrom={dateFrom}&dateTo={dateTo}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEnterpriseEventReportList(string dateFrom, string dateTo, string station);

        /// <summary>
        /// Takes the same three keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEnterpriseCaseReportList?dateFrom={dateFrom}&dateTo={dateTo}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.StaticCaseReportModel> GetEnterpriseCaseReportList(string dateFrom, string dateTo, string station);

        /// <summary>
        /// Takes the same three keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEnterpriseCaseReportList?dateFrom={dateFrom}&dateTo={dateTo}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEnterpriseCaseReportList(string dateFrom, string dateTo, string station);

        /// <summary>
        /// path arrives URL-decoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFileByPath?path={path}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetFileByPath(string path);

        /// <summary>
        /// Returns ProjectItem entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOverviewBoxWithPagingForBH?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowNodeName={flowNodeName}&flowName={flowName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ProjectItem> GetCaseOverviewBoxWithPagingForBH(string pageSize, string pageIndex, string sortFields, string direction, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowNodeName, string flowName);

        /// <summary>
        /// The path literal has no Get prefix. Returns ProjectItem entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "StardEventDoingBoxForBHHB?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&flowNodeName={flowNodeName}&fileCode={fileCode}&isFav={isFav}&isComplete={isComplete}&isOverTime={isOverTime}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ProjectItem> StardEventDoingBoxForBHHB(string userID, string pageSize, string pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string isReaded, string flowNodeName, string fileCode, string isFav, string isComplete, string isOverTime);

        /// <summary>
        /// Returns ProjectItem entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStardEventDoingBoxForBHGD?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ProjectItem> GetStardEventDoingBoxForBHGD(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav);

        /// <summary>
        /// Returns CaseItem entries, not ProjectItem.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStardEventDoneBoxForBHHB?userID={userID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&flowName={flowName}&flowNodeName={flowNodeName}&eventState={eventState}&fileCode={fileCode}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetStardEventDoneBoxForBHHB(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string flowName, string flowNodeName, string eventState, string fileCode, string eventInfo, string dateFrom, string dateTo);

        /// <summary>
        /// The last four keys default to "" for direct callers only; over HTTP an omitted one is
        /// null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseDepositBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&businessType={businessType}&station={station}&projectState={projectState}&depositMan={depositMan}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&eventName={eventName}&dateFromReport={dateFromReport}&dateToReport={dateToReport}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ProjectItem> GetCaseDepositBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string businessType, string station, string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo, string eventName = "", string dateFromReport = "", string dateToReport = "", string sysType = "");

        /// <summary>
        /// Takes a date range and depart.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventTypeStaticListEVLENOR?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStaticModel> GetEventTypeStaticListEVLENOR(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// Takes userName, department and a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryOneTypeDetailInfoEVLENOR?userName={userName}&department={department}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStaticModel> QueryOneTypeDetailInfoEVLENOR(string userName, string department, string dateFrom, string dateTo);

        /// <summary>
        /// Takes one depart key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryOneTypeDayReportInfoEVLENOR?depart={depart}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStaticModel> QueryOneTypeDayReportInfoEVLENOR(string depart);

        /// <summary>
        /// bExportAllHead is an int, so bExportAllHead=x fails before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventStaticEVLENOR?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}&bExportAllHead={bExportAllHead}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventStaticEVLENOR(string dateFrom, string dateTo, string depart, int bExportAllHead);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventDepartmentListEVLENOR", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetEventDepartmentListEVLENOR();

        /// <summary>
        /// Takes the same keys as GetEventTypeStaticListEVLENOR.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventTypeStList?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStaticModel> GetEventTypeStList(string dateFrom, string dateTo, string depart);

        /// <summary>
        /// Takes one depart key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryDepartDayReportEventInfoEVLENOR?depart={depart}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStaticModel> QueryDepartDayReportEventInfoEVLENOR(string depart);

        /// <summary>
        /// Takes userName and a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryOneManDetailEventInfo?userName={userName}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStaticModel> QueryOneManDetailEventInfo(string userName, string dateFrom, string dateTo);

        /// <summary>
        /// Returns EventTypeStatModel, not EventTypeStaticModel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventTypeStatisList?dateFrom={dateFrom}&dateTo={dateTo}&depart={depart}&station={station}&eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStatModel> GetEventTypeStatisList(string dateFrom, string dateTo, string depart, string station, string eventName);

        /// <summary>
        /// Takes the same keys as QueryOneManDetailEventInfo and returns EventTypeStatModel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryOnePersonDetailEventInfo?userName={userName}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStatModel> QueryOnePersonDetailEventInfo(string userName, string dateFrom, string dateTo);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDepartList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDepartList();

        /// <summary>
        /// Takes depart and station.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryDepartDayReportEventInfo?depart={depart}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStatModel> QueryDepartDayReportEventInfo(string depart, string station);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetIndustryEventStatisticList?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStatModel> GetIndustryEventStatisticList(string dateFrom, string dateTo);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryThisYearReportEventInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventTypeStatModel> QueryThisYearReportEventInfo();

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseDealByManListEVLENOR?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseDealByManModel> GetCaseDealByManListEVLENOR(string dateFrom, string dateTo);

        /// <summary>
        /// Returns a raw Stream, so the method writes the response bytes directly.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "previewWithSWF", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        System.IO.Stream previewWithSWF();

        /// <summary>
        /// Returns a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "previewWithPDF", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string previewWithPDF();

        /// <summary>
        /// Returns a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "previewWithHTML", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string previewWithHTML();

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDepartName", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetDepartName();

        /// <summary>
        /// Takes one pDept key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPersonName?pDept={pDept}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetPersonName(string pDept);

        /// <summary>
        /// isFb is a string flag.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatorlDeviceInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&patrolType={patrolType}&station={station}&pMan={pMan}&isFb={isFb}&position={position}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.PatrolDeviceDetailModel> GetPatorlDeviceInfo(string pageSize, string pageIndex, string sortFields, string direction, string patrolType, string station, string pMan, string isFb, string position, string dateFrom, string dateTo);

        /// <summary>
        /// Has no paging keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportPatorlDeviceInfo?patrolType={patrolType}&station={station}&pMan={pMan}&isFb={isFb}&position={position}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportPatorlDeviceInfo(string patrolType, string station, string pMan, string isFb, string position, string dateFrom, string dateTo);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationList", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetStationList();

        /// <summary>
        /// Takes one station key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPersonList?station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetPersonList(string station);

        /// <summary>
        /// Has no isFb key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatorlFBInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&patrolType={patrolType}&station={station}&pMan={pMan}&position={position}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.PatrolDeviceDetailModel> GetPatorlFBInfo(string pageSize, string pageIndex, string sortFields, string direction, string patrolType, string station, string pMan, string position, string dateFrom, string dateTo);

        /// <summary>
        /// Uses pDept and chosenItems where the read uses station.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportPatorlFBInfo?patrolType={patrolType}&pDept={pDept}&pMan={pMan}&position={position}&dateFrom={dateFrom}&dateTo={dateTo}&chosenItems={chosenItems}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportPatorlFBInfo(string patrolType, string pDept, string pMan, string position, string dateFrom, string dateTo, string chosenItems);

        /// <summary>
        /// Takes the same keys as ExportPatorlFBInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportPatorlFBdetailInfo?patrolType={patrolType}&pDept={pDept}&pMan={pMan}&position={position}&dateFrom={dateFrom}&dateTo={dateTo}&chosenItems={chosenItems}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportPatorlFBdetailInfo(string patrolType, string pDept, string pMan, string position, string dateFrom, string dateTo, string chosenItems);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AlterPrimaryKey", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> AlterPrimaryKey();

        /// <summary>
        /// Takes flowName, nodeName and userID.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowNodePojBox?flowName={flowName}&nodeName={nodeName}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetFlowNodePojBox(string flowName, string nodeName, string userID);

        /// <summary>
        /// Takes one groupName key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetParamsByGroupName?groupName={groupName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FuncContainerIntegrateModel> GetParamsByGroupName(string groupName);

        /// <summary>
        /// A paged read with string paging keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetWorkTimeList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.WorkTimeModel> GetWorkTimeList(string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// ID is an int and so is the reply: ID=abc fails before the method runs, and the reply is
        /// a bare JSON number.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelWorkTimeInfo?ID={ID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int DelWorkTimeInfo(int ID);

        /// <summary>
        /// The body binds to WorkTimeModel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddWorkTimeInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddWorkTimeInfo(TelnoDex.WorkTimeModel Info);

        /// <summary>
        /// Takes the same body type as AddWorkTimeInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditWorkTimeInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditWorkTimeInfo(TelnoDex.WorkTimeModel Info);

        /// <summary>
        /// Takes bizName, layerCode and paging keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEquipmentProfessioGISList?bizName={bizName}&layerCode={layerCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.InspectRecordInfo> GetEquipmentProfessioGISList(string bizName, string layerCode, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// Takes bizName and layerCode.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProfessioAndPhotoGISList?bizName={bizName}&layerCode={layerCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.AllGISRecordInfo> GetProfessioAndPhotoGISList(string bizName, string layerCode);

        /// <summary>
        /// Uses layerName where GetProfessioAndPhotoGISList uses bizName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProfessioPhotoGISList?layerName={layerName}&layerCode={layerCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.AllGISRecordInfo> GetProfessioPhotoGISList(string layerName, string layerCode);

        /// <summary>
        /// Takes bizName, layerCode and paging keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintenanceProfessioGISList?bizName={bizName}&layerCode={layerCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaintenanceRecordInfo> GetMaintenanceProfessioGISList(string bizName, string layerCode, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// Adds eventName and layerName to the keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFaultRecordGISList?eventName={eventName}&layerName={layerName}&layerCode={layerCode}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FaultRecordInfo> GetFaultRecordGISList(string eventName, string layerName, string layerCode, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNameGIS", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetNameGIS();

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintainDept", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetMaintainDept();

        /// <summary>
        /// Takes a date range and dept.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintainOfDetailSpssInfo?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaintainOfDetailSpssModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string dept);

        /// <summary>
        /// Adds the user key and paging keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetOneMaintainOfDetailSpssInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&user={user}&dept={dept}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo(string pageSize, string pageIndex, string sortFields, string direction, string user, string dept, string dateFrom, string dateTo);

        /// <summary>
        /// Takes name and info as filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchMaterialKuFP?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&name={name}&info={info}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaterialDetail> FetchMaterialKuFP(string pageSize, string pageIndex, string sortFields, string direction, string name, string info);

        /// <summary>
        /// ids names the rows to export.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportMaterialKuFP?sortFields={sortFields}&direction={direction}&name={name}&info={info}&ids={ids}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportMaterialKuFP(string sortFields, string direction, string name, string info, string ids);

        /// <summary>
        /// The body binds to MaterialDetail.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditMaterialInfoFP", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditMaterialInfoFP(TelnoDex.MaterialDetail info);

        /// <summary>
        /// Takes the same body type as EditMaterialInfoFP.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddMaterialInfoFP", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddMaterialInfoFP(TelnoDex.MaterialDetail info);

        /// <summary>
        /// filePath arrives URL-decoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ImportMaterialInfoListFP?filePath={filePath}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ImportMaterialInfoListFP(string filePath);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchAllMaterialKu", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaterialDetail> FetchAllMaterialKu();

        /// <summary>
        /// Takes one caseNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchUsedMaterialsWithNoPage?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaterialDetail> FetchUsedMaterialsWithNoPage(string caseNo);

        /// <summary>
        /// Despite the plural name, the body is a single MaterialDetail object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddMaterials?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddMaterials(string caseNo, TelnoDex.MaterialDetail m);

        /// <summary>
        /// A paged read keyed by caseNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchUsedMaterialsWithPage?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaterialDetail> FetchUsedMaterialsWithPage(string pageSize, string pageIndex, string sortFields, string direction, string caseNo);

        /// <summary>
        /// Takes the same keys as FetchUsedMaterialsWithPage.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchUsedMaterialsWithPageForSybeVan?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.MaterialDetail> FetchUsedMaterialsWithPageForSybeVan(string pageSize, string pageIndex, string sortFields, string direction, string caseNo);

        /// <summary>
        /// A paged read with string paging keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCycleList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CycleDetailInfo> GetCycleList(string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// The body binds to CycleDetailInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddCycleInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddCycleInfo(TelnoDex.CycleDetailInfo Info);

        /// <summary>
        /// ID is an int: an absent ID binds 0.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteCycleInfo?ID={ID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteCycleInfo(int ID);

        /// <summary>
        /// Takes the same body type as AddCycleInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditCycleInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditCycleInfo(TelnoDex.CycleDetailInfo Info);

        /// <summary>
        /// Takes six string keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewNum?userID={userID}&eventName={eventName}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station);

        /// <summary>
        /// A raw Stream body that the method parses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEventOverviewNumPost", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventOverviewNumPost(System.IO.Stream stream);

        /// <summary>
        /// Takes the same six keys as GetEventOverviewNum.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventStatesOverviewNum?userID={userID}&eventName={eventName}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&station={station}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventStatesOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station);

        /// <summary>
        /// A raw Stream body that the method parses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEventStatesOverviewNumPost", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventStatesOverviewNumPost(System.IO.Stream stream);

        /// <summary>
        /// Takes userID, sysType and reporter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventAndCaseStatistic?userID={userID}&sysType={sysType}&reporter={reporter}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventCaseStatModel> GetEventAndCaseStatistic(string userID, string sysType, string reporter);

        /// <summary>
        /// Takes verifyState and taskInfo as filters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRagulatorTaskInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&verifyState={verifyState}&taskInfo={taskInfo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CureTaskCheckInfo> GetRagulatorTaskInfoList(string pageSize, string pageIndex, string sortFields, string direction, string userID, string bizName, string dateFrom, string dateTo, string verifyState, string taskInfo);

        /// <summary>
        /// Takes one caseNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectSceneInfo?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetProjectSceneInfo(string caseNo);

        /// <summary>
        /// The path literal starts with a lowercase s. The body binds to ApplyModel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "setApplyOverTime", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> setApplyOverTime(TelnoDex.ApplyModel applyInfo);

        /// <summary>
        /// applyStates is a single string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetApplyOverTimeInfo?userId={userId}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&applyInfo={applyInfo}&applyStates={applyStates}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.ApplyModel> GetApplyOverTimeInfo(string userId, string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string applyInfo, string applyStates);

        /// <summary>
        /// The key is spelled oPinion in the template.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AgreeApplyDelay?ID={ID}&replyName={replyName}&isAgree={isAgree}&oPinion={oPinion}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> AgreeApplyDelay(string ID, string replyName, string isAgree, string oPinion);

        /// <summary>
        /// isChecked comes from the query, and the Holiday body is bound from JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SetHolidays?isChecked={isChecked}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> SetHolidays(string isChecked, TelnoDex.Holiday dateInfo);

        /// <summary>
        /// Takes a date range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHolidays?dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.Holiday> GetHolidays(string dateFrom, string dateTo);

        /// <summary>
        /// The body is a bare JSON array of Holiday.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ClearHolidays", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ClearHolidays(System.Collections.Generic.List<TelnoDex.Holiday> datas);

        /// <summary>
        /// The query travels as a CaseOverviewParam body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCaseEditableOverviewBoxWithPaging", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseEditableItem> GetCaseEditableOverviewBoxWithPaging(TelnoDex.CaseOverviewParam param);

        /// <summary>
        /// Takes the same body type as GetCaseEditableOverviewBoxWithPaging.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCaseEditableOverviewBoxWithPagingNew", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseEditableItem> GetCaseEditableOverviewBoxWithPagingNew(TelnoDex.CaseOverviewParam param);

        /// <summary>
        /// Takes one flowName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseEditableFilter?flowName={flowName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetCaseEditableFilter(string flowName);

        /// <summary>
        /// Returns ResultsEx&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ExportCase", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> ExportCase(TelnoDex.CaseOverviewParam param);

        /// <summary>
        /// The body binds to StardEventDoingParam.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEditStardEventDoingBox", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseEditableItem> GetEditStardEventDoingBox(TelnoDex.StardEventDoingParam param);

        /// <summary>
        /// The body binds to EventParam.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEventEditOverviewWithPaging", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventEditableItem> GetEventEditOverviewWithPaging(TelnoDex.EventParam param);

        /// <summary>
        /// Takes one eventName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventEditableFilter?eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetEventEditableFilter(string eventName);

        /// <summary>
        /// Takes the same EventParam body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEventEditOverviewStateNum", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetEventEditOverviewStateNum(TelnoDex.EventParam param);

        /// <summary>
        /// Takes the same EventParam body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ExportEventEditOverviewInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventEditOverviewInfo(TelnoDex.EventParam param);

        /// <summary>
        /// Takes one caseNo and returns HistoryProcedureModel.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDepositTableData?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel> GetDepositTableData(string caseNo);

        /// <summary>
        /// Returns the same type as GetDepositTableData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCancelTableData?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel> GetCancelTableData(string caseNo);

        /// <summary>
        /// Takes flowName and caseNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectFlowData?flowName={flowName}&caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.Model.ProjectManage.ProjectFlowDataModal> GetProjectFlowData(string flowName, string caseNo);

        /// <summary>
        /// The ActiveName key is capitalised.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNodeMenCCTree?flowName={flowName}&ActiveName={ActiveName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityWorkFlow.Entity.GroupsAndStaffUser> GetNodeMenCCTree(string flowName, string ActiveName);

        /// <summary>
        /// userID is an int. Returns a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FetchYHPositionList?bizName={bizName}&userID={userID}&taskType={taskType}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string FetchYHPositionList(string bizName, int userID, string taskType, string dateFrom, string dateTo);

        /// <summary>
        /// Takes accountName and fields.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAccountScreening?accountName={accountName}&fields={fields}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetAccountScreening(string accountName, string fields);

        /// <summary>
        /// dataIds packs the IDs into one string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BindEventFeedBackData?tableName={tableName}&dataIds={dataIds}&eventId={eventId}&eventTable={eventTable}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status BindEventFeedBackData(string tableName, string dataIds, string eventId, string eventTable);

        /// <summary>
        /// IDs comes from the query, and MaterialDetail from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BatchEditMaterialInfoFP?IDs={IDs}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status BatchEditMaterialInfoFP(TelnoDex.MaterialDetail info, string IDs);

        /// <summary>
        /// Takes no parameters and returns a JSON-quoted string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "test", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// Takes code and name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEnterpriseConfigInfo?code={code}&name={name}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EnterpriseConfig> GetEnterpriseConfigInfo(string code, string name);

        /// <summary>
        /// Takes one loginName key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "IsGroupUser?loginName={loginName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status IsGroupUser(string loginName);

        /// <summary>
        /// Takes flowName, caseNo and nodeName.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowNodeNameList?flowName={flowName}&caseNo={caseNo}&nodeName={nodeName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetFlowNodeNameList(string flowName, string caseNo, string nodeName);

        /// <summary>
        /// Returns nested arrays, Results&lt;List&lt;string&gt;&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowNodeNameListDetail?flowName={flowName}&caseNo={caseNo}&nodeName={nodeName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<System.Collections.Generic.List<string>> GetFlowNodeNameListDetail(string flowName, string caseNo, string nodeName);

        /// <summary>
        /// Takes flowName, nodeName and eventCode.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowNodeMeta?flowName={flowName}&nodeName={nodeName}&eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetFlowNodeMeta(string flowName, string nodeName, string eventCode);

        /// <summary>
        /// The body is a FlowCenterData, the same type GetFlowCenterData returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetBizMetaData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetBizMetaData(TelnoDex.FlowCenterData data);

        /// <summary>
        /// The body is an EventItem, the row type of the overview reads. userID comes from the
        /// query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEventMetaData?userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DealFlowInfo> GetEventMetaData(TelnoDex.EventItem item, string userID);

        /// <summary>
        /// The keys EventName, EventCode and BusinessType are capitalised.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventMetaDataV1?EventName={EventName}&EventCode={EventCode}&BusinessType={BusinessType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.DealFlowInfo> GetEventMetaDataV1(string EventName, string EventCode, string BusinessType);

        /// <summary>
        /// reportSingleEvent defaults to "" for direct callers; over HTTP an omitted one is null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostFlowNodeData?reportSingleEvent={reportSingleEvent}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status PostFlowNodeData(TelnoDex.FlowInfoPostParam param, string reportSingleEvent = "");

        /// <summary>
        /// The body is a bare JSON array of FlowInfoPostParam.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MultiSendEvents", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status MultiSendEvents(System.Collections.Generic.List<TelnoDex.FlowInfoPostParam> param);

        /// <summary>
        /// eventID and eventMainTable come from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReceiveCaseFromMobile?eventID={eventID}&eventMainTable={eventMainTable}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status ReceiveCaseFromMobile(TelnoDex.FlowInfoPostParam param, string eventID, string eventMainTable);

        /// <summary>
        /// The body binds to CaseInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReadCase", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status ReadCase(TelnoDex.CaseInfo caseInfo);

        /// <summary>
        /// The body binds to EventInfoPostParam.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostEventData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status PostEventData(TelnoDex.EventInfoPostParam param);

        /// <summary>
        /// The body binds to EquipmentFaultInfoPostParam.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostEquipmentFaultEventData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status PostEquipmentFaultEventData(TelnoDex.EquipmentFaultInfoPostParam param);

        /// <summary>
        /// eventCode comes from the query, beside the same EventInfoPostParam body as
        /// PostEventData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditEventData?eventCode={eventCode}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status EditEventData(string eventCode, TelnoDex.EventInfoPostParam param);

        /// <summary>
        /// Takes the same body type as PostFlowNodeData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveFlowNodeData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SaveFlowNodeData(TelnoDex.FlowInfoPostParam param);

        /// <summary>
        /// The body binds to CorrectData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTableData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SaveTableData(TelnoDex.CorrectData param);

        /// <summary>
        /// Takes four string keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowInfo?eventCode={eventCode}&caseNo={caseNo}&flowName={flowName}&nodeName={nodeName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowInfoItem> GetFlowInfo(string eventCode, string caseNo, string flowName, string nodeName);

        /// <summary>
        /// Adds userId to the keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowNodeTableInfo?userId={userId}&eventCode={eventCode}&caseNo={caseNo}&flowName={flowName}&nodeName={nodeName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeTableInfo> GetFlowNodeTableInfo(string userId, string eventCode, string caseNo, string flowName, string nodeName);

        /// <summary>
        /// Takes the same four keys as GetFlowInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFlowTableInfo?eventCode={eventCode}&caseNo={caseNo}&flowName={flowName}&nodeName={nodeName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName);

        /// <summary>
        /// Takes one fbBiz key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFeedbackInfo?fbBiz={fbBiz}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FeedbackInfo> GetFeedbackInfo(string fbBiz);

        /// <summary>
        /// Takes the same keys as GetFlowTableInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseOverviewGetFlowTableInfo?eventCode={eventCode}&caseNo={caseNo}&flowName={flowName}&nodeName={nodeName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowTableInfo> CaseOverviewGetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName);

        /// <summary>
        /// Takes tableName and uiGroup.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTableGroupMeta?tableName={tableName}&uiGroup={uiGroup}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetTableGroupMeta(string tableName, string uiGroup);

        /// <summary>
        /// Takes the same keys as GetTableGroupMeta.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTableGroupMetaV2?tableName={tableName}&uiGroup={uiGroup}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.FlowNodeMeta> GetTableGroupMetaV2(string tableName, string uiGroup);

        /// <summary>
        /// Returns TableValue entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOperHistoryKeys?caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.TableValue> GetCaseOperHistoryKeys(string caseNo);

        /// <summary>
        /// sonEventID is a string here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "InsertRelateEventTable?parentEventName={parentEventName}&parentEventCode={parentEventCode}&parentEventTable={parentEventTable}&sonEventName={sonEventName}&sonEventTable={sonEventTable}&sonEventID={sonEventID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<int> InsertRelateEventTable(string parentEventName, string parentEventCode, string parentEventTable, string sonEventName, string sonEventTable, string sonEventID);

        /// <summary>
        /// encryption is a plain string key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFieldValueFromTable?tableName={tableName}&fieldValue={fieldValue}&filter={filter}&encryption={encryption}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetFieldValueFromTable(string tableName, string fieldValue, string filter, string encryption);

        /// <summary>
        /// tableNames packs several table names into one string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFieldValueFromTables?tableNames={tableNames}&fieldValue={fieldValue}&filter={filter}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetFieldValueFromTables(string tableNames, string fieldValue, string filter);

        /// <summary>
        /// Takes tableName, fieldsValue and filter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFieldsValueFromTable?tableName={tableName}&fieldsValue={fieldsValue}&filter={filter}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetFieldsValueFromTable(string tableName, string fieldsValue, string filter);

        /// <summary>
        /// Uses systemType, not sysType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetSysFlowNameList?systemType={systemType}&eventName={eventName}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetSysFlowNameList(string systemType, string eventName);

        /// <summary>
        /// eventId is an int, so eventId=x fails before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventCodeByID?eventName={eventName}&eventId={eventId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetEventCodeByID(string eventName, int eventId);

        /// <summary>
        /// Takes userID and sysType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxType?userID={userID}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetEventBoxType(string userID, string sysType);

        /// <summary>
        /// Takes the same keys as GetEventBoxType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxTypeNoFlow?userID={userID}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetEventBoxTypeNoFlow(string userID, string sysType);

        /// <summary>
        /// isSelfStation is a string flag.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAllEventBoxType?sysType={sysType}&isSelfStation={isSelfStation}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetAllEventBoxType(string sysType, string isSelfStation, string userID);

        /// <summary>
        /// Takes no parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationName", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetStationName();

        /// <summary>
        /// Takes seventeen string keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// Takes the same keys as GetEventBoxWithPaging.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxWithPagingNoFlow?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventBoxWithPagingNoFlow(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);

        /// <summary>
        /// Has no station, area, sysType or timeType keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventHistoryWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventHistoryWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo);

        /// <summary>
        /// userID is an int: an absent userID binds 0.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteEventData?eventCode={eventCode}&eventMainTable={eventMainTable}&isCreate={isCreate}&userID={userID}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DeleteEventData(string eventCode, string eventMainTable, string isCreate, int userID);

        /// <summary>
        /// The key is spelled exludeStates here, unlike excludeStates in GetEventBoxStateNum.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventBoxInfo?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventBoxInfo(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType);

        /// <summary>
        /// Takes the same keys as ExportEventBoxInfo, exludeStates included.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventBoxInfoNoFlow?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventBoxInfoNoFlow(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType);

        /// <summary>
        /// Takes the same keys again.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventBoxInfoByType?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType);

        /// <summary>
        /// Takes the same keys again.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventBoxInfoByTypeNoFlow?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventBoxInfoByTypeNoFlow(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType);

        /// <summary>
        /// Takes the same keys again.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventOverViewBoxInfoByType?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventOverViewBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType);

        /// <summary>
        /// Takes sysType, eventCode and caseNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCurCaseDetailInfo?sysType={sysType}&eventCode={eventCode}&caseNo={caseNo}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCurCaseDetailInfo(string sysType, string eventCode, string caseNo);

        /// <summary>
        /// This is the GET counterpart of GetEventOverviewWithPagingPost.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);
    }
}
