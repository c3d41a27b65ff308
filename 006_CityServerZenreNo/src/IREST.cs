/*
 * Declares the WCF REST contract for the case and fill-in service. Each operation maps an HTTP
 * verb and a URI template to a method. Its parameters are bound by name from the query string, or
 * from the request body for the POST operations. Paged list operations take paging, sort and
 * filter values, mostly as strings, and return a Results wrapper around model types. The
 * statistical routes take a year and a date range. All but three operations carry the Monitor
 * interceptor attribute, and the interface itself holds no state.
 */
using CityServer.ZenreNo.Model;
using CityServer.Lawer;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.ZenreNo
{
    /// <summary>
    /// The Namespace argument sets the contract's XML namespace in the service metadata, so
    /// changing it changes the contract identity that clients were built against. The test
    /// operation under CaseManage/test takes no input and returns a JSON-formatted string.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {
        #region 检测服务是否正常
        /// <summary>
        ///  检测服务是否正常
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();
        #endregion



        #region 填报系统相关接口
        /// <summary>
        /// The table query value is bound to an int, so WCF's query-string conversion must parse
        /// it, and a non-numeric value fails before the method runs. The response is forced to
        /// JSON, unlike the paged lists below, which use the endpoint's default format.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "galreno/GetCaseNO?table={table}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<string> GetCaseNO(int table);
        
         /// <summary>
         /// Here pageSize and pageIndex are ints, while the other paged operations take them as
         /// strings. Clients sending non-numeric paging text therefore get a conversion failure
         /// only on this route. No ResponseFormat is set, so the reply uses the endpoint's default
         /// format.
         /// </summary>
         [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "galreno/GetProjectInfoWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&state={state}&activeName={activeName}&type={type}&projectInfo={projectInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowNodeName={flowNodeName}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<ziLiaoWeiHu> GetProjectInfoWithPaging(int pageSize,
            int pageIndex,
            string sortFields,
            string direction,

            string state,
            string activeName,
           string type,
            string projectInfo,
            string dateFrom,
            string dateTo,
            string flowNodeName);


        /// <summary>
        /// The template is split across string literals joined with +, which the compiler folds
        /// into one constant as attributes require. Each piece must keep its leading &amp;, or two
        /// variables run together. Every placeholder name must match a parameter name exactly, for
        /// example reporDateFrom, or the service fails to load.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", 
            UriTemplate = "galreno/GetCaseOverviewBoxWithPaging?pageSize={pageSize}" +
            "&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}" +
            "&userId={userId}&jianseDanwei={jianseDanwei}" +
            "&equipFor={equipFor}&projectDegsinNo={projectDegsinNo}&waterTableNo={waterTableNo}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<CaseItem> GetCaseOverviewBoxWithPaging(
 string pageSize,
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
            string reporDateFrom,
            string reporDateTo,
            string flowName,
            string flowNodeName,
            string caseState,
            string userId,
            string jianseDanwei,
            string equipFor,
            string projectDegsinNo,
            string waterTableNo
            );

        /// <summary>
        /// This template sits under CaseManage, not galreno, and adds stationName and isFav beside
        /// station, so clients must use the CaseManage path for the overdue box.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
UriTemplate = "CaseManage/GetCaseOverdueBoxWithPaging?pageSize={pageSize}" +
            "&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&stationName={stationName}" +
            "&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}" +
            "&userId={userId}&isFav={isFav}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<CaseItem> GetCaseOverdueBoxWithPaging(
 string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string sysType,
            string stationName,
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
            string caseState,

            string userId,
            string isFav
           );



        /// <summary>
        /// ExportList sits at the root of the path, outside galreno, and carries no interceptor
        /// attribute. The file path arrives as a query value, so a client must URL-encode
        /// characters such as spaces or ampersands.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportList?filePath={filePath}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportList(string filePath);

        /// <summary>
        /// Query variables are bound by name, so their order in the template need not match the
        /// parameter order. For example, dateFrom and dateTo come last in the template but seventh
        /// and eighth among the parameters. Like ExportList, this read has no interceptor
        /// attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "galreno/getHistroyData?pageSize={pageSize}&pageIndex={pageIndex}&ID={ID}&eventInfo={eventInfo}&sortFields={sortFields}&direction={direction}&projectName={projectName}&projectAddress={projectAddress}&jiayatype={jiayatype}&forequip={forequip}&shenpiNO={shenpiNO}&equipToWork={equipToWork}&dateFrom={dateFrom}&dateTo={dateTo}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<historyData> getHistroyData(string pageSize, string pageIndex,
            string ID, string eventInfo, string sortFields, string direction,

            string dateFrom, string dateTo,
            string projectName, string projectAddress, string jiayatype, string forequip, string shenpiNO, string equipToWork);

        /// <summary>
        /// The template is a plain POST to SaveOneData (Mono's UriTemplate refuses the empty query
        /// of "SaveOneData?", which matches the same requests). The historyData body is deserialised by WCF using the endpoint's default body format, since
        /// no RequestFormat is given.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveOneData")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<string> SaveOneData(historyData data);

        /// <summary>
        /// The three report routes under statistical share one query shape: a year plus a
        /// dateFrom/dateTo range, all as strings, so any parsing is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "statistical/GetJiaYaReportInfo?year={year}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<jiaYa> GetJiaYaReportInfo(string year, string dateFrom, string dateTo);

        /// <summary>
        /// Same query shape as GetJiaYaReportInfo; only the route segment and the gongShui result
        /// type differ.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "statistical/GetGongShuiReportInfo?year={year}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<gongShui> GetGongShuiReportInfo(string year, string dateFrom, string dateTo);


        /// <summary>
        /// The only statistical route with no query variables; it returns a Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "statistical/GetEquipNum")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<string> GetEquipNum();

        /// <summary>
        /// Adds equipName to the year and date-range filter. The answer is also a string inside
        /// Results, leaving its format to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "statistical/GetEquipInfo?equipName={equipName}&year={year}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<string> GetEquipInfo(string equipName, string year, string dateFrom, string dateTo);

        /// <summary>
        /// Clients call the template path CaseBox/StardOverTimeForWFY, not the method name
        /// GetStardEventDoingBox. Unlike the galreno boxes, it takes the user key first as userID
        /// and filters on isReaded and isFav.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseBox/StardOverTimeForWFY?userID={userID}&pageSize={pageSize}" +
            "&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&businessType={businessType}&operType={operType}&eventState={eventState}&caseStatus={caseStatus}&flowName={flowName}&flowNodeName={flowNodeName}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&isReaded={isReaded}&isFav={isFav}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Results<CaseItem> GetStardEventDoingBox(string userID,
 string pageSize,
            string pageIndex,
            string sortFields,
            string direction,
            string sysType,
            string businessType,
            string operType,

            string eventState,
            string caseStatus,
            string flowName,
            string flowNodeName,
            string eventInfo,
            string dateFrom,
            string dateTo,
            string isReaded,
            string isFav);

        /// <summary>
        /// A GET carrying the id in the query. It returns a bare string rather than a Results
        /// wrapper, so clients read its outcome differently from the other operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "deleteHistoryByID?id={id}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        string deleteHistoryByID(string id);

        /// <summary>
        /// The BackFillModal body is read from the POST the same way as SaveOneData's. The reply is
        /// a Status object rather than Results, and this is the only operation returning that type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BackFillInfo")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Monitor)]
        Status BackFillInfo(BackFillModal data);
        #endregion
    }
}
