/*
 * Declares the WCF REST contract for this service. Each method is one operation tied to an HTTP
 * verb and a URI template, and WCF fills the method's parameters from the path segments and
 * query-string values of the same name before it calls the implementing class. Most parameters are
 * strings, so parsing, defaults and validation are left to the implementation; only the few int
 * and bool parameters are converted by WCF itself. Replies are serialized as JSON wherever
 * ResponseFormat says so, and many come wrapped in Results<T> or Status envelopes. The interface
 * holds no state and declares no order in which operations must be called.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.TELRALIA
{
    /// <summary>
    /// The Namespace on ServiceContract only sets the XML namespace of the contract and its
    /// messages in metadata. The HTTP routes come from each UriTemplate alone, taken relative to
    /// the endpoint's base address.
    /// </summary>
    [ServiceContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public interface IREST
    {
        #region 案件管理
        /// <summary>
        /// Takes no input and returns a bare string. Because ResponseFormat is Json, the reply is a
        /// JSON string literal, not a Results envelope.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// Every {name} in the query part binds to the parameter with that name. A value the caller
        /// leaves out arrives as null. Paging values such as pageSize=20&amp;pageIndex=1 reach the
        /// method as the text "20" and "1", so the implementation must parse them and deal with bad
        /// input.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisUpdate/GetGISInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&layerName={layerName}&updateState={updateState}&info={info}&operation={operation}&dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}&checkState={checkState}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.GisInfoModel> GetGISInfoList(string pageSize, string pageIndex,
                string sortFields, string direction, string layerName, string updateState, string info,
                string operation, string dateFrom, string dateTo, string userID, string checkState);

        /// <summary>
        /// Uses the same filter set as GetGISInfoList without paging, sorting or layerName, and
        /// adds editType. It returns EventItemState entries rather than GisInfoModel rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisUpdate/GetGISInfoListNum?updateState={updateState}&info={info}&operation={operation}&dateFrom={dateFrom}&dateTo={dateTo}&userID={userID}&editType={editType}&checkState={checkState}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<TelnoDex.EventItemState> GetGISInfoListNum(string updateState, string info,
                string operation, string dateFrom, string dateTo, string userID, string editType, string checkState);

        /// <summary>
        /// {userId} is a path segment, so the URI only matches when that segment is present, as in
        /// GisUpdate/5/CheckProject?state=1. state, checkInfo and caseNo come from the query string
        /// and may be null.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GisUpdate/{userId}/CheckProject?state={state}&checkInfo={checkInfo}&caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string CheckProject(string userId, string state, string checkInfo, string caseNo);

        /// <summary>
        /// The route is GetGisProperty at the service root, not under the GisUpdate prefix. Clients
        /// call the route, so the method name GetGisPropertyUpdateData never appears in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetGisProperty?caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.GisPropertyDL> GetGisPropertyUpdateData(string caseNo);


        /// <summary>
        /// Takes no parameters. It returns MaterialItem entries, a different model type from the
        /// MaterialInfo rows that GetMaterialInfoList and SaveMaterialInfo use.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAllMaterialInfo", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.MaterialItem> GetAllMaterialInfo();


        /// <summary>
        /// Pages and sorts material records filtered by caseNo. All five values arrive as strings,
        /// so converting and checking pageSize and pageIndex is up to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMaterialInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&caseNo={caseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.MaterialInfo> GetMaterialInfoList(string pageSize, string pageIndex,
              string sortFields, string direction, string caseNo);


        /// <summary>
        /// This is a POST with no BodyStyle set, so the default Bare style applies and the whole
        /// request body is deserialized as one MaterialInfo. No ResponseFormat is set, so the reply
        /// format falls back to the endpoint's default.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveMaterialInfo"), Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Status SaveMaterialInfo(CityServer.TELRALIA.Model.MaterialInfo param);


        /// <summary>
        /// Both values arrive as text. For example, updateMateiralNum?id=7&amp;num=3 hands the
        /// method "7" and "3", and turning num into a number is the implementation's job. The route
        /// spelling must be used exactly as written.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "updateMateiralNum?id={id}&num={num}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status updateMateiralNum(string id, string num);

        /// <summary>
        /// The POST body is deserialized as a CaseOverviewParam. The result comes back as strings
        /// inside Results, not as a binary stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/ExportCase"), Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<string> ExportCase(TelnoDex.CaseOverviewParam param);
        #endregion
        #region MAL进度
        /// <summary>
        /// Takes the same CaseOverviewParam body type as ExportCase and GetMALSum, so one client
        /// payload shape serves all three POST operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/GetCaseEditableOverviewBoxWithPaging"), Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.CaseEditableItemForMAL> GetCaseEditableOverviewBoxWithPaging(TelnoDex.CaseOverviewParam param);
        /// <summary>
        /// company, year and flowName are all optional strings; a value left out arrives as null
        /// and is handled by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ALFormList?company={company}&year={year}&flowName={flowName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.ALMLModal> ALFormList(string company, string year, string flowName);

        /// <summary>
        /// startDate and endDate are plain strings, so the date format they must follow is set by
        /// the implementation, not by WCF.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "MLCompanyByMonth?startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.MLMonthModal> MLCompanyByMonth(string startDate, string endDate);

        /// <summary>
        /// Accepts a second date range, lastStartDate and lastEndDate, alongside the first. All
        /// four bounds arrive as unparsed strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ALLeakByYear?startDate={startDate}&endDate={endDate}&lastStartDate={lastStartDate}&lastEndDate={lastEndDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.ALYearModal> ALLeakByYear(string startDate, string endDate, string lastStartDate, string lastEndDate);
        #endregion

        #region 案件状态
        /// <summary>
        /// WebGet behaves the same as WebInvoke with Method = "GET". This contract uses both forms
        /// for GET operations.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAllLeakage?flowName={flowName}&year={year}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.LeakData> GetAllLeakage(string flowName, string year);

        /// <summary>
        /// Returns Results&lt;string&gt;, so each item is a string. Any structure inside those
        /// strings is left for the client to parse.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetLeakageByCompany?year={year}&flowName={flowName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetLeakageByCompany(string year, string flowName);
        /// <summary>
        /// The order of query parameters in a URL does not matter for UriTemplate matching. Either
        /// year or flowName may come first in the request.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetLeakageByLeak?year={year}&flowName={flowName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetLeakageByLeak(string year, string flowName);
        /// <summary>
        /// Takes the same year and flowName inputs and returns the same Results&lt;string&gt; shape
        /// as its sibling GetLeakage operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetLeakageByProps?year={year}&flowName={flowName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetLeakageByProps(string year, string flowName);

        /// <summary>
        /// The route spelling GetLeakageBydate, with a lowercase d, is what clients must send.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetLeakageBydate?year={year}&flowName={flowName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetLeakageBydate(string year, string flowName);
        #endregion

        #region DMA
        /// <summary>
        /// A GET with no parameters that returns only a Status and no data rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateEventTableDMAInfo", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateEventTableDMAInfo();
        #endregion

        #region 未分级统计
        /// <summary>
        /// filePath is a query value, so it names a path as the server sees it; no file travels in
        /// the request. Values that contain &amp; or # must be URL-encoded, or they cut the
        /// parameter short.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ImportHistoryDataByExcel?filePath={filePath}&type={type}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status ImportHistoryDataByExcel(string filePath, string type);

        /// <summary>
        /// Returns a plain string rather than a Status. startTime and endTime arrive unparsed.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ImportExcelYSData?filePath={filePath}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string ImportExcelYSData(string filePath, string startTime, string endTime);
        #endregion

        #region 案件总览
        /// <summary>
        /// Binds 21 query variables to the parameters of the same names. No ResponseFormat is set,
        /// so the reply uses the endpoint's default format. Spellings such as reporDateFrom are
        /// part of the contract and must match exactly.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&type={type}&GJlength={GJlength}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.CaseItemDL> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType,
            string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom,
            string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string type,string GJlength);

        /// <summary>
        /// Takes a Stream, so WCF hands the raw request body over unparsed. Reading and decoding it
        /// is left entirely to the implementation. The path text is the same as the GET template's
        /// path without its query part.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCaseOverviewBoxWithPaging"), Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.CaseItemDL> GetCaseOverviewBoxWithPagingPOST(System.IO.Stream stream);
        #endregion

        #region 根据水表好更新一户一表的空间位置
        /// <summary>
        /// Only layerName is taken from the request, and the result is a bare string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateUserXYByWaterNo?layerName={layerName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string UpdateUserXYByWaterNo(string layerName);
        #endregion

        #region 根据经纬度查询事件
        /// <summary>
        /// Returns QWXModal directly, with no envelope. xy carries both coordinates in a single
        /// query value, so their order and separator are decided by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetQWXEventByXY?xy={xy}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.TELRALIA.Model.QWXModal GetQWXEventByXY(
            string xy
            );
        #endregion
        #region 事件总览
        /// <summary>
        /// Binds 19 query variables. Compared with the case overview operations it adds companys,
        /// engineering and zdDepartment, and it returns TelnoDex.EventItem rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewWithPaging?companys={companys}&engineering={engineering}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&zdDepartment={zdDepartment}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<TelnoDex.EventItem> GetEventOverviewWithPaging(string companys, string engineering, string pageSize, string pageIndex, string sortFields, string direction, string userID,
    string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,
             string zdDepartment);
        #endregion

        #region 工程项目

        #region 项目流程强制跳转--传办接分
        /// <summary>
        /// pojNo is the only input. The operation returns a Status and no data.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateProcessNode?pojNo={pojNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateProcessNode(string pojNo);
        #endregion

        #region 添加项目还建信息--建设部32号文
        /// <summary>
        /// exportParams is a single query value, so any structured content it carries must be
        /// URL-encoded text.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddProjectReviewData?pojNo={pojNo}&userId={userId}&exportParams={exportParams}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddProjectReviewData(string pojNo, string userId, string exportParams);
        #endregion


        #region 工程项目总览查询
        /// <summary>
        /// Takes the same 20 parameters as the base case overview query, except that type and
        /// GJlength are replaced by belongBusiness. It returns CaseItemProjcet rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPagingForProject?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&belongBusiness={belongBusiness}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.CaseItemProjcet> GetCaseOverviewBoxWithPagingForProject(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType,
           string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom,
           string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string belongBusiness);

        /// <summary>
        /// The POST body is read as a CaseOverviewParam. The reply is a MALSumModal with no Results
        /// wrapper. The interceptor attribute is only split across two lines.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/GetMALSum"), Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(
       Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.TELRALIA.Model.MALSumModal GetMALSum(TelnoDex.CaseOverviewParam param);


        #endregion

        #region 工程项目--自来水独有用gisupdate/GetGISInfoList
        /// <summary>
        /// userId is a path segment under the GisPorject route, spelled as shown, so it must be
        /// present for the URI to match. pojNo comes from the query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/{userId}/CommitProject?pojNo={pojNo}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status CommitProject(string userId, string pojNo);
        #region 退回方法
        /// <summary>
        /// pojNo is the only input, and the operation returns a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GoBackNode?pojNo={pojNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status GoBackNode(string pojNo);
        #endregion

        #region 入库时调用的流程归档方法
        /// <summary>
        /// Has the same signature as UpdateProcessNode and GoBackNode: a single pojNo and a Status
        /// reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "WareHousingUpdateProcessNode?pojNo={pojNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status WareHousingUpdateProcessNode(string pojNo);
        #endregion
        #endregion

        #region 项目统计
        /// <summary>
        /// Here userId is a query value, unlike in CommitProject where it is a path segment, so
        /// leaving it out still matches the route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/ProjecStatis?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.ProjecStatis> ProjecStatis(string userId, string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo);
        #endregion

        #endregion

        #region 添加执法项目统计

        /// <summary>
        /// Takes exactly the same 20 parameters as GetCaseOverviewBoxWithPagingForProject. Only the
        /// route and the CaseItemZL return type differ.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPagingZL?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&belongBusiness={belongBusiness}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.CaseItemZL> GetCaseOverviewBoxWithPagingZL(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType,
            string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom,
            string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string belongBusiness);
        #endregion

        #region 搜索组维修记录数据

        /// <summary>
        /// The return type uses the TELRALIA Result wrapper, not the CityServer.Lawer.Results
        /// wrapper used elsewhere, so the two JSON shapes differ.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetMaintenanceList?dateFrom={dateFrom}&dateTo={dateTo}&companyName={companyName}&station={station}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.TELRALIA.Model.Result<CityServer.TELRALIA.Model.WXlist> GetMaintenanceList(string dateFrom, string dateTo, string companyName, string station);
        #endregion

        #region 事件总览 用于消漏系统--筛选14个方面的阈值
        /// <summary>
        /// Compared with GetEventOverviewWithPaging it drops companys, engineering and zdDepartment
        /// and adds condition, type and gjlength. It returns DLEventItem rows.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverview?condition={condition}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&type={type}&gjlength={gjlength}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<CityServer.TELRALIA.Model.DLEventItem> GetEventOverview(string condition, string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string type, string gjlength);
        #endregion
        #region 获取事件分布 用于消漏系统 --单个水源热力图展示

        /// <summary>
        /// Takes the same parameters as GetEventOverview but returns a bare List&lt;string&gt;. The
        /// JSON reply is a plain array of strings with no status or total fields.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventManage/GetEventOverviewWithPagingForHeat?condition={condition}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&station={station}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sameStation={sameStation}&sysType={sysType}&type={type}&gjlength={gjlength}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        System.Collections.Generic.List<string> GetEventOverviewWithPagingForHeat(string condition, string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,
            string type, string gjlength);

        #endregion


        #region 对接修改自来水 批量更新用户数据
        /// <summary>
        /// date is a single unparsed string, and the reply is a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Docking/SyncZSUserData?date={date}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SyncZSUserData(string date);
        #endregion
        #region 爆管 改用批量状态10-隐患上报 用于自来水
        /// <summary>
        /// A GET keyed by pojNo alone that returns a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateGISTaskToUnwanted?pojNo={pojNo}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateGISTaskToUnwanted(string pojNo);
        #endregion

        #region 反馈信息
        /// <summary>
        /// pageSize and pageIndex are int here, unlike the string paging elsewhere. WCF converts
        /// them from the query text before the call, so a value such as pageSize=ten fails
        /// conversion and the method is not reached.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDeviceFeedbackInfoByPage?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&feedbackinfo={feedbackinfo}&gisName={gisName}&station={station}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.PatrolAndKeyPointFeedbackInfo> GetDeviceFeedbackInfoByPage(int pageSize, int pageIndex,
                    string sortFields, string direction, string feedbackinfo, string gisName, string station, string reporter, string dateFrom, string dateTo);

        /// <summary>
        /// Uses the same filters as GetDeviceFeedbackInfoByPage without paging or sorting, and
        /// returns ResultsEx&lt;string&gt; instead of feedback entities.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ExportDeviceFeedbackInfoByPage?feedbackinfo={feedbackinfo}&gisName={gisName}&station={station}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Robot.ResultsEx<string> ExportDeviceFeedbackInfoByPage(string feedbackinfo, string gisName, string station, string reporter, string dateFrom, string dateTo);
        #endregion

        #region 监测点位同步接口
        /// <summary>
        /// Takes no input and returns only a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncStationInfo", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SyncStationInfo();
        #endregion

        #region 数据异常批量同步接口--每天上台调用
        /// <summary>
        /// Takes no parameters; its outcome is reported through the returned Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncSensorData", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SyncSensorData();
        #endregion
        #region 计量管理
        /// <summary>
        /// Takes no parameters and returns the list as Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRevenueDataImporter", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetRevenueDataImporter();
        /// <summary>
        /// man, startTime and endTime are optional strings, and any of them may arrive as null.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRevenueDataImportHistroy?man={man}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<string> GetRevenueDataImportHistroy(string man, string startTime, string endTime);
        /// <summary>
        /// All five fields of the record arrive as query strings, so long notes values must be
        /// URL-encoded to fit in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AddImportRecord?userID={userID}&fileName={fileName}&startTime={startTime}&endTime={endTime}&notes={notes}", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status AddImportRecord(string userID, string fileName, string startTime, string endTime, string notes);
        #endregion

        #region 监测点
        /// <summary>
        /// diff is an int, so WCF converts it from the query text and a non-numeric value fails
        /// before the method runs. ParameOperatorBehavior is applied here and on GetAreaNowFlow and
        /// QueryConstructReport.
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "GetStationTree?areaID={areaID}&diff={diff}&stationType={stationType}",
         ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.DMA2.SupportClasses.StationData> GetStationTree(string areaID, int diff, string stationType);

        /// <summary>
        /// Paging values here are strings, unlike the int diff of GetStationTree, and both
        /// operations return StationData entries.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetStationList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}", 
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.DMA2.SupportClasses.StationData> GetStationList(string pageSize, string pageIndex, string sortFields,
            string direction);

        #endregion

        #region 根据行政区，获取各大分区流量--通用接口
        /// <summary>
        /// 获取各个分区30分钟内最新流量
        /// </summary>
        /// <param name="areas">区域编码</param>
        /// <returns></returns>
        [CityServer.Lawer.ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaNowFlow?areas={areas}",
       ResponseFormat = WebMessageFormat.Json)]
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, double>> GetAreaNowFlow(string areas);
        #endregion

        #region 查询爆管分析报告
        /// <summary>
        /// Returns DMA2 AlarmForm entries inside the CityServer.Lawer.Results wrapper. areaID and
        /// the date bounds arrive as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAlarmFormsInfo?areaID={areaID}&dateFrom={dateFrom}&dateTo={dateTo}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<CityServer.DMA2.Model.AlarmForm> GetAlarmFormsInfo(string areaID, string dateFrom, string dateTo);

        #endregion

        #region 施工查询
        /// <summary>
        /// All eight filters are strings, so numeric thresholds such as userNum and pipeLength
        /// arrive as text. The reply is a bare JSON array of ConstructItem.
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "QueryConstructReport?level={level}&buildStatus={buildStatus}&searchValue={searchValue}&userOption={userOption}&userNum={userNum}&pipeOption={pipeOption}&pipeLength={pipeLength}&filterOffice={filterOffice}",
         ResponseFormat = WebMessageFormat.Json)]
        System.Collections.Generic.List<CityServer.TELRALIA.Model.ConstructItem> QueryConstructReport(string level, string buildStatus, string searchValue, string userOption, string userNum, string pipeOption, string pipeLength, string filterOffice);
        #endregion

        #region 【评估】
        #region 【评估】获取流量摘要信息
        /// <summary>
        /// 【评估】获取流量摘要信息
        /// </summary>
        /// <param name="areaName">区域名称（名称或者ID都支持）</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetFlowDataList?areaName={areaName}&startTime={startTime}&endTime={endTime}",
                Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.DMA2.Model.Result<CityServer.DMA2.Model.FlowDataModal> GetFlowDataList(string areaName, string startTime, string endTime);
        #endregion

        #region 【评估】获取营收摘要信息
        /// <summary>
        /// 【评估】获取营收摘要信息
        /// </summary>
        /// <param name="areaName">区域名称（名称或者ID都支持）</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetWaterSupplyAndSaleList?areaName={areaName}&startTime={startTime}&endTime={endTime}",
                Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.TELRALIA.Model.ResultWs<CityServer.DMA2.Model.WaterSupplyAndSaleModal> GetWaterSupplyAndSaleList(string areaName, string startTime, string endTime);

        #endregion
        #region 【评估】存漏水量、存漏率、经济存漏、漏失成本
        /// <summary>
        /// 【评估】存漏水量、存漏率、经济存漏、漏失成本
        /// </summary>
        /// <param name="areaName">区域名称（名称或者ID都支持）</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetStockLeakageList?areaName={areaName}&startTime={startTime}&endTime={endTime}",
                    Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.DMA2.Model.Result<CityServer.DMA2.Model.StockLeakageModal> GetStockLeakageList(string areaName, string startTime, string endTime);

        #endregion
        #endregion

        #region 【首页】漏水率、月均漏失信息

        #region 【首页】获取漏失信息（日漏失、月漏失、瞬时漏失量、最小夜间、漏失率等）
        /// <summary>
        /// 【首页】获取漏失信息（日漏失、月漏失、瞬时漏失量、最小夜间、漏失率等）
        /// </summary>
        /// <param name="areaName">区域名称（名称或者ID都支持）</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetLDAndLSL?areaName={areaName}&startTime={startTime}&endTime={endTime}",
                Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.DMA2.Model.Result<CityServer.DMA2.Model.LDAndLLModal> GetLDAndLSL(string areaName, string startTime, string endTime);

        #endregion

        #region 【首页】月均漏失信息
        /// <summary>
        ///【首页】 月均漏失量
        /// </summary>
        /// <param name="areaName">区域名称（名称或者ID都支持）</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetMonthlyAverageLeakagList?areaName={areaName}&onlyOneMonth={onlyOneMonth}",
                Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.DMA2.Model.Result<CityServer.TELRALIA.Model.MonthlyAverageLeakageModal> GetMonthlyAverageLeakagList(string areaName, string onlyOneMonth);
        #endregion
        #endregion 

        #region 【首页】预警信息 --used

        /// <summary>
        /// 【首页】根据区域和时间分析预警数据
        /// </summary>
        /// <param name="areaName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetAlarmDataByArea?areaName={areaName}&startTime={startTime}&endTime={endTime}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.DMA2.Model.Result2<CityServer.DMA2.Model.AlarmDataModal> GetAlarmDataByArea(string areaName, string startTime, string endTime);

        #endregion
        
        #region 获取工程详情--添加维修工程在漏损功能中
        /// <summary>
        /// Takes the same 21 parameters as GetCaseOverviewBoxWithPaging but returns
        /// TelnoDex.CaseItem rows from its own route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPagingWXZL?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&type={type}&GJlength={GJlength}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPagingWXZL(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType,
            string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom,
            string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string type, string GJlength);

        /// <summary>
        /// The POST counterpart of the route above. It receives the raw body as a Stream and leaves
        /// its format to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/GetCaseOverviewBoxWithPagingWXZL"), Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.HttpPost)]
        CityServer.Lawer.Results<TelnoDex.CaseItem> GetCaseOverviewBoxWithPagingWXZLPOST(System.IO.Stream stream);
        #endregion

        #region 众数-加入剩余小类“热压管、保温管坐标类型修改”
        /// <summary>
        /// Takes no parameters and returns a plain string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateErrorEvent", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string UpdateErrorEvent();
        #endregion
        #region 用户对应的众数
        /// <summary>
        /// Returns a bare List&lt;KeyValue&gt;, so the JSON reply is an array with no envelope.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetWaterUseByUserType", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        System.Collections.Generic.List<CityServer.TELRALIA.Model.KeyValue> GetWaterUseByUserType();
        #endregion
        #region 消漏系统录入枝线计算
        /// <summary>
        /// isDMA and onlyHasSon are strings, not bools, so flag text such as "true" or "1" is
        /// interpreted by the implementation, not by WCF.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetLeakageList?startTime={startTime}&endTime={endTime}&areaName={areaName}&isDMA={isDMA}&onlyHasSon={onlyHasSon}",
                Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.DMA2.Model.Result<CityServer.DMA2.Model.LeakageModal> GetLeakageList(string startTime, string endTime, string areaName, string isDMA, string onlyHasSon);
        #endregion

        #region 指标分析--进入管网 年均NRW值计算
        /// <summary>
        /// Returns Results&lt;double&gt;. area and time arrive as strings for the implementation to
        /// parse.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetYearAveNrw?area={area}&time={time}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Results<double> GetYearAveNrw(string area, string time);
        #endregion

        #region 暂存按钮--更新阀门信息接口
        /// <summary>
        /// The start and end bounds are strings and the reply is a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncUpdateValveState?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SyncUpdateValveState(string startTime, string endTime);
        #endregion

        #region 同步每日their数据
        #region 第三方同步接口--每天调用---suo旧系统1.8等于新系统1星级案件，其他对应
        /// <summary>
        /// Takes no parameters and reports only through a Status.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncSensorAlertHistory", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status SyncSensorAlertHistory();
        #endregion


        #region 重新格式化报警信息表
        /// <summary>
        /// Returns a raw Message, so the reply is whatever Message the implementation builds, not
        /// an object that WCF serializes.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncAlarmHisData?day={day}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SyncAlarmHisData(string day);
        #endregion

        #region
        /// <summary>
        /// isAll is a bool, so WCF converts the query text "true" or "false" before the call, and a
        /// value such as isAll=yes fails conversion.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateDayHIS?startTime={startTime}&endTime={endTime}&isAll={isAll}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        CityServer.Lawer.Status UpdateDayHIS(string startTime, string endTime, bool isAll);

        #endregion
        #region 计算并插入分区天数据pp
        /// <summary>
        /// day arrives as a string, so its format is set by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/InsertDayHIS?day={day}",
            Method = "GET", ResponseFormat = WebMessageFormat.Json)]
       CityServer.Lawer.Status InsertDayHIS(string day);
        #endregion
        #endregion
    }
}
