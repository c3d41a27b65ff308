/*
 * Declares a WCF REST contract whose operations are exposed over HTTP through WebInvoke. Each
 * UriTemplate maps a relative path plus query string onto the method's parameters by placeholder
 * name, and every response is serialized as JSON. The event-list operations come in families that
 * share one filter set: a paged query, a per-state count and export variants, so a client can send
 * the same filters to each. Apart from InsertTempTask, every input arrives as query-string text
 * that the implementing class must parse. The remaining operations each take at most two
 * arguments.
 */
using TelnoDex;
using System.ServiceModel;
using System.ServiceModel.Web;
using System;
using System.Collections.Generic;
using System.Web.Security;
using System.Web.SessionState;
namespace CityServer.ELNOTOR
{
    /// <summary>
    /// The Namespace argument sets the XML namespace that identifies this contract in service
    /// metadata, so changing it changes the contract identity seen by clients generated from that
    /// metadata.
    /// </summary>
    [ServiceContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public interface IREST
    {
        /// <summary>
        /// Simplest operation: the single query value eventno is handed over as text, and a plain
        /// string comes back JSON-encoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
          UriTemplate = "CaseManage/test?eventno={eventno}",
           ResponseFormat = WebMessageFormat.Json)]
        string test(string eventno);

        /// <summary>
        /// Paged overview query. Placeholders bind to parameters by name, not by position, so
        /// template order and signature order need not agree. pageSize and pageIndex arrive as
        /// strings such as "20" and "1" and must be converted by the implementation. A query key
        /// left out of the request reaches the method as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "EventManage/GetEventOverviewWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}" +
        "&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}" +
        "&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&eventType={eventType}",
        ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, string sameStation, string sysType,string eventType);


        /// <summary>
        /// Count counterpart of GetEventOverviewWithPaging: it takes the same filters without
        /// pageSize, pageIndex, sortFields or direction, and returns EventItemState results instead
        /// of EventItem.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "EventManage/GetEventOverviewStateNum?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}" +
        "&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}" +
        "&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&sameStation={sameStation}&eventType={eventType}",
         ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation,string eventType);


        /// <summary>
        /// Paged Box query. Unlike the overview query, it filters by area, timeType and
        /// eventReportType and has no sameStation or eventType parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}" +
        "&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}" +
        "&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}&eventReportType={eventReportType}",
         ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string businessType, string eventState, string eventName, string eventInfo
            , string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType,string timeType, string eventReportType);


        /// <summary>
        /// Count counterpart of GetEventBoxWithPaging: the same filters without paging or sorting,
        /// plus excludeStates. The template is split after "userID=", and the pieces are joined at
        /// compile time because attribute arguments must be constants, so the placeholder still
        /// reads {userID}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "EventManage/GetEventBoxStateNum?userID=" +
              "{userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}" +
              "&station={station}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&excludeStates={excludeStates}&area={area}&timeType={timeType}&eventReportType={eventReportType}",
         ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName,
          string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area,string timeType, string eventReportType);


        /// <summary>
        /// The only POST operation. The template carries the scalar values, and cycleID, areaID and
        /// creatorID bind as int, so non-numeric text fails conversion before the method runs. data
        /// is not named in the template, so it is read from the request body. The query key
        /// userNams feeds the placeholder {userNames} because binding follows the placeholder, so
        /// callers must send userNams.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
         UriTemplate = "TaskOper/InsertTempTask?name={name}&cycleID={cycleID}&areaID={areaID}" +
         "&filterIDs={filterIDs}&travel={travel}&startTime={startTime}&endTime={endTime}&userIDs={userIDs}" +
         "&creatorID={creatorID}&description={description}&planType={planType}&userNams={userNames}",
         ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> InsertTempTask(string name, int cycleID, int areaID, string filterIDs, string travel,
            string startTime, string endTime, string userIDs, int creatorID, string description, string planType, string userNames, System.Collections.Generic.List<CityServer.ELNOTOR.Model.TempTask> data);

        /// <summary>
        /// Unpaged export of the Box filter set that keeps the sort order. Its exclusion key is
        /// spelled exludeStates rather than excludeStates as in GetEventBoxStateNum, so a query
        /// string built for the count call cannot be reused unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
       UriTemplate = "EventManage/ExportEventBoxInfo?sortFields={sortFields}&direction={direction}" +
       "&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}" +
       "&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}&eventReportType={eventReportType}",
        ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventBoxInfo(string sortFields, string direction,
             string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart,
             string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, string eventReportType);


        /// <summary>
        /// Export of chosen events: overview-style filters including sameStation, plus ChoiceEvent
        /// and eventReportType, but without eventType, area or timeType.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
       UriTemplate = "EventManage/ExportChoiceEvent?sortFields={sortFields}&direction={direction}" +
       "&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}" +
       "&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&ChoiceEvent={ChoiceEvent}&eventReportType={eventReportType}",
        ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportChoiceEvent(string sortFields, string direction,
             string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
             string reporter, string dateFrom, string dateTo, string sameStation, string ChoiceEvent,string eventReportType);


        /// <summary>
        /// Takes exactly the parameters and key spellings of ExportEventBoxInfo under a separate
        /// path, so any difference in output lies in the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
       UriTemplate = "EventManage/ExportEventBoxInfoByType?sortFields={sortFields}&direction={direction}" +
       "&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&station={station}" +
       "&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}&eventReportType={eventReportType}",
        ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventBoxInfoByType(string sortFields, string direction,
             string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart,
             string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, string eventReportType);


        /// <summary>
        /// Takes no input: a GET on this path alone triggers the operation, and a plain string is
        /// returned.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "FixData/PatrolFeedBack",
        Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        string FixPatrolFeedBack();

        /// <summary>
        /// Like FixPatrolFeedBack, it takes no parameters and is triggered by a plain GET on its
        /// own path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "FixData/PatrolTask",
        Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        string FixPatrolTask();

        /// <summary>
        /// excelFileName is taken from the query string as given, and the outcome is reported
        /// through a Status object rather than a data payload.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DownLoadMongoFromExcel?excelFileName={excelFileName}",
        Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status DownLoadMongoFromExcel(string excelFileName);

        /// <summary>
        /// Unpaged export of the overview filter set: the parameters of GetEventOverviewWithPaging
        /// without pageSize and pageIndex, with sortFields and direction kept.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "EventManage/ExportEventOverviewInfo?sortFields={sortFields}&direction={direction}" +
        "&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}" +
        "&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&eventType={eventType}",
        ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportEventOverviewInfo(string sortFields, string direction,
            string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, string sameStation, string sysType,string eventType);

        /// <summary>
        /// The single query value nian is passed through as text, and the result comes back in the
        /// same Results wrapper the exports use.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "ExportJLIMG?nian={nian}",
     ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> ExportJLIMG(string nian);


        /// <summary>
        /// mapName is passed as text, and the plain string result is returned JSON-encoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "UpdateWebMapLocalPositionData?mapName={mapName}",
     ResponseFormat = WebMessageFormat.Json)]
        string UpdateWebMapLocalPositionData(string mapName);


        /// <summary>
        /// Both code and status arrive as text, so any numeric meaning of status must be parsed by
        /// the implementation; the outcome is returned as a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "ChangeEventByYyCode?code={code}&status={status}",
     ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status ChangeEventByYyCode(string code, string status);
    }
}
