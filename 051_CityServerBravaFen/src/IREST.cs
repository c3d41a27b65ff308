// using CityServer.BravaFen.Dao; (no part declares it)
using CityServer.BravaFen.Model;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Collections.Generic;
// using Peldavia.MobileDataAcquisition; (no part declares it)
// using Peldavia.City.Application.VOWorkFlow; (no part declares it)
// using CityServer.BravaFen.Service; (no part declares it)
// using MapGIS.Egov.WorkFlow; (no part declares it)


namespace CityServer.BravaFen
{
    /// <summary>
    /// 服务契约
    /// </summary>
    [ServiceContract(Namespace = "http://gis-platform.example/civ")]
    public interface IREST
    {
        #region CaseTask
        /// <summary>
        /// Answers a GET on the relative path CaseManage/test and returns a single string
        /// serialized as JSON. It takes no query parameters, so the route matches only that exact
        /// path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET",ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// Each query variable in the template binds by name to the parameter of the same name. A
        /// variable the caller leaves out arrives as null rather than causing an error. The date
        /// bounds travel as plain strings, so their format is whatever the implementation parses;
        /// the contract itself does not check them.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getEventReportStatisticsData?groupName={groupName}&tableName={tableName}&dateField={dateField}&dateFrom={dateFrom}&dateTo={dateTo}", Method = "GET",
               ResponseFormat = WebMessageFormat.Json)]
        Results<EventReportStatistics> GetEventReportStatisticsData(string groupName, string tableName, string dateField, string dateFrom, string dateTo);
        #endregion

        #region 泵站

        /// <summary>
        /// WebGet marks this as an HTTP GET, just as the WebInvoke routes with Method GET are. It
        /// has no parameters and returns the whole list serialized as a JSON array.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPumpEventState", ResponseFormat = WebMessageFormat.Json)]
        List<EventStateInfo> GetPumpEventState();

        /// <summary>
        /// The name and the two date strings are taken from the query string. Any of them may be
        /// absent, in which case that parameter receives null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPumpEventInfo?name={name}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        List<PumpEventInfo> GetPumpEventInfo(string name, string dateFrom, string dateTo);

        #endregion

        #region 个人巡视工作量上报情况(by部门)
        /// <summary>
        /// The query key for the system type is spelled sysTyp, while the bound variable is
        /// sysType. Callers must therefore send sysTyp=... for the sysType parameter to be filled.
        /// The other keys match their parameter names, including the capitalised UserID.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PersonnelWorkReportByDept?patrolMan={patrolMan}&dept={dept}&dateFrom={dateFrom}&dateTo={dateTo}&todayDate={todayDate}&fields={fields}&sysTyp={sysType}&UserID={UserID}", Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PatrolFromsInfo> PersonnelWorkReportByDept(string patrolMan, string dept, string dateFrom, string dateTo, string todayDate, string fields, string sysType, string UserID);

        /// <summary>
        /// The URL path is getEventByEvent, taken from UriTemplate, so the trailing s in the method
        /// name is not part of the route clients call.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getEventByEvent?eventNo={eventNo}&type={type}", Method = "GET",
                   ResponseFormat = WebMessageFormat.Json)]
        Results<string> getEventByEvents(string eventNo, string type);

        /// <summary>
        /// The route path getLastNameByCaseNo comes from the template and differs from the method
        /// name. Only caseNo is read from the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getLastNameByCaseNo?caseNo={caseNo}", Method = "GET",
                   ResponseFormat = WebMessageFormat.Json)]
        Results<string> getLastNameByCaseNos(string caseNo);
        #endregion

        #region
        /// <summary>
        /// 得到某案件类型某表某ID所属的案件对应的最新节点名称
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <param name="tableName">某案件类型表名</param>
        /// <param name="ID">该表该案件下某条记录ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFeildsNameByCaseNo?caseNo={caseNo}&tableName={tableName}&ID={ID}", Method = "GET",
                   ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetNodeNameByCaseNo(string caseNo,string tableName, string ID);

        /// <summary>
        /// 得到勘察案件处理时长
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <param name="flowName">流程名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetCaseSurveyInfo?caseNo={caseNo}&flowName={flowName}", Method = "GET",
                   ResponseFormat = WebMessageFormat.Json)]
        Results<kcdataModal> GetCaseSurveyInfo(string caseNo, string flowName);

        /// <summary>
        /// Department, user and system type all arrive as optional query strings. Each is null when
        /// the caller omits it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "FetchTaskPatrolList?dept={dept}&userId={userId}&sysType={sysType}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> FetchTaskPatrolList(string dept, string userId, string sysType);

        /// <summary>
        /// All nineteen filters, including pageSize and pageIndex, are bound as strings. Any
        /// numeric or date meaning is applied by the implementation, and omitted keys arrive as
        /// null. The route sits under the CaseManage/ prefix, like test.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}", Method = "GET",
               ResponseFormat = WebMessageFormat.Json)]
        Results<CaseItemNew> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId);
        #endregion
    }

}
