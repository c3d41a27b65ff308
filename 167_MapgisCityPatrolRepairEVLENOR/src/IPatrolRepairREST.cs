using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;

namespace MapgisCity_PatrolRepair_EVLENOR
{
    /// <summary>
    /// 巡视维修的服务 (the contract of PatrolRepairREST, which no file held): each public method of the service is an operation at the
    /// path its remarks give (PatrolRepairREST.svc/&lt;path&gt;; its own name where they give none), its values in the query, answering JSON.
    /// </summary>
    [ServiceContract(Namespace = "http://www.city-platform.example/civ")]
    public interface IPatrolRepairREST
    {
        /// <summary>服务测试</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "test", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        string test();

        /// <summary>巡查案卷显示代码转换</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CodeConvertInfo", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        string CodeConvertInfo();

        /// <summary>检查和热线的链接是否通畅</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "TestHotlineLink", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Status TestHotlineLink();

        /// <summary>巡查案卷显示</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&station={station}&eventName={eventName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&dealDept={dealDept}&caseState={caseState}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<EVLENOR_CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string station, string eventName, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string dealDept, string caseState);

        /// <summary>巡查案卷导出</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&station={station}&eventName={eventName}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&dealDept={dealDept}&caseState={caseState}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<string> ExportCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string station, string eventName, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string dealDept, string caseState);

        /// <summary>查询某单位维修事件的统计数量</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintainOfDetailSpssInfo?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<MaintainOfDetailSpssModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string dept);

        /// <summary>单位维修统计详单</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetOneMaintainOfDetailSpssInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&user={user}&dept={dept}&dateFrom={dateFrom}&dateTo={dateTo}&caseSate={caseSate}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo(string pageSize, string pageIndex, string sortFields, string direction, string user, string dept, string dateFrom, string dateTo, string caseSate);

        /// <summary>维修部门统计</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaintainDept", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<string> GetMaintainDept();

        /// <summary>调度信息</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDispatchInfo?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<string> GetDispatchInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string dept);

        /// <summary>导出调度信息</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportDispatchInfo?dateFrom={dateFrom}&dateTo={dateTo}&dept={dept}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<string> ExportDispatchInfo(string dateFrom, string dateTo, string dept);

        /// <summary>案件箱获取邻近该区的箱子</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxType?userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<string> GetEventBoxType(string userID);

        /// <summary>案件箱显示</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxWithPaging_EVLENOR?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType);

        /// <summary>案件箱各状态的数量</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventBoxStateNum_EVLENOR?userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&timeType={timeType}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string timeType);

        /// <summary>案件箱导出</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventBoxInfo_EVLENOR?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<string> ExportEventBoxInfo(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo);

        /// <summary>案件查件显示</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewWithPaging_EVLENOR?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType);

        /// <summary>案件查件各状态的数量</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetEventOverviewStateNum_EVLENOR?userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType);

        /// <summary>案件查件导出</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventOverviewInfo_EVLENOR?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<string> ExportEventOverviewInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo);

        /// <summary>案件箱导出(类似统计报表的导出EXECL)</summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportEventBoxInfoByType_EVLENOR?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo);
    }
}
