/*
 * Declares the WCF REST contract: every operation is an HTTP GET whose arguments come from query
 * variables in its URI template and whose result is serialized as JSON.
 */
namespace CityServer.JalneRel
{
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using CityServer.Lawer;
    using CityServer.JalneRel.Model;
    using TelnoDex;

    /// <summary>
    /// The contract of the service class REST (the part holds no file of it): one operation for each of
    /// REST's public methods, at its own name under the group of its kind as the sibling case services name
    /// theirs (CaseManage/, EventManage/, PatrolManage/, EquipmentMaintenance/), its parameters in the query.
    /// </summary>
    [ServiceContract]
    public interface IREST
    {
        /// <summary>
        /// Has no query variables, so the request path is just CaseManage/test.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// Each {name} in a template must match a parameter name of the method, so renaming only
        /// one side breaks the contract when the service opens.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PatrolManage/ExportImportData?planID={planID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportImportData(string planID);

        /// <summary>
        /// All paging and filter values arrive as strings, including pageSize and pageIndex, so
        /// number conversion is left to the implementation; a query variable missing from the
        /// request reaches the method as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetCaseOverdueBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&stationName={stationName}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&underTakeMan={underTakeMan}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItem> GetCaseOverdueBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string stationName, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string underTakeMan);

        /// <summary>
        /// sysType is the only query variable and is null when the request leaves it out.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetUndertakeMen?sysType={sysType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetUndertakeMen(string sysType);

        /// <summary>
        /// Takes no parameters, so the URI carries no query.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EventManage/GetEventStatistic", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<filedList> GetEventStatistic();

        /// <summary>
        /// The eight query variables are bound by name, so their order in a request's query string
        /// does not matter.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EquipmentMaintenance/MaintenanceTask?userID={userID}&bizName={bizName}&dateFrom={dateFrom}&dateTo={dateTo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<YHTask> MaintenanceTask(string userID, string bizName, string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// reporDateFrom and reporDateTo are spelled this way in both the template and the
        /// parameters, and clients must send them under these names.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetCaseOverviewBoxWithWX?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<WXItem> GetCaseOverviewBoxWithWX(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId);
    }
}
