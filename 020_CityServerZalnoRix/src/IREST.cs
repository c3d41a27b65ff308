/*
 * Declares a WCF service contract whose operations are bound to HTTP GET URLs through UriTemplate,
 * one group for dashboard statistics answered as JSON and one for event and case handling. The
 * hosting layer matches an incoming URL against each template and passes each query value to the
 * method parameter with the same name. Most parameters are strings, so parsing them is left to the
 * implementing class.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;

namespace CityServer.ZalnoRix
{
    /// <summary>
    /// The namespace becomes the contract's XML namespace in generated metadata, so changing it
    /// changes the contract that existing clients were built against.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// WebInvoke with Method GET binds the same way WebGet does, so this route answers plain
        /// GET requests.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = @"CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();


        #region 状态看板接口函数
        /// <summary>
        /// Query variables in a template are optional, so a string parameter whose key is missing
        /// from the URL arrives as null rather than failing the match.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = @"zalnorix/GetTableAnalysisData?startDate={startDate}&endDate={endDate}&supplySensorIDs={supplySensorIDs}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<TableResult> GetTableAnalysisData(string startDate, string endDate, string supplySensorIDs);

        [OperationContract]
        [WebGet(UriTemplate = @"zalnorix/GetSaleChartAnalysisData?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Results<SaleChartResult> GetSaleChartAnalysisData(string date);

        [OperationContract]
        [WebGet(UriTemplate = @"zalnorix/GetMeterChartAnalysisData", ResponseFormat = WebMessageFormat.Json)]
        Results<MeterChartResult> GetMeterChartAnalysisData();

        /// <summary>
        /// isHB is the only non-string parameter here, so its query value has to parse as a boolean
        /// before the call is dispatched, and it defaults to false when the key is absent.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = @"zalnorix/GetSaleAnalysisDetailData?date={date}&isHB={isHB}",
            ResponseFormat = WebMessageFormat.Json)]
        Results<SaleDetail> GetSaleAnalysisDetailData(string date,bool isHB);

        /// <summary>
        /// Although declared with WebGet, this operation takes date, supply and sale values from
        /// the query string and returns a Status rather than a result list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = @"zalnorix/UpdateSupplySaleWaterVolum?date={date}&supply={supply}&sale={sale}", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateSupplySaleWaterVolum(string date, string supply, string sale);

        /// <summary>
        /// Like UserStatistic below, this takes no input, so the URL is the bare path with no query
        /// string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = @"zalnorix/WaterSupplyStatistic", ResponseFormat = WebMessageFormat.Json)]
        Results<CommonItem> WaterSupplyStatistic();


        [OperationContract]
        [WebGet(UriTemplate = @"zalnorix/UserStatistic", ResponseFormat = WebMessageFormat.Json)]
        Results<CommonItem> UserStatistic();
        #endregion

        #region 案件管理接口
        
        /// <summary>
        /// Operations in this group set no ResponseFormat, so their serialization follows the
        /// endpoint behavior's default format, and each one carries the LogBefore interception
        /// attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = @"EventManage/EditEventState?eventMainTable={eventMainTable}&eventCode={eventCode}&eventState={eventState}&opinion={opinion}")]
        [CityOperationInterceptor(InterceptionType.LogBefore)]
        Status EditEventState(string eventMainTable, string eventCode, string eventState, string opinion);

        /// <summary>
        /// This template has no EventManage prefix and no variables, so the route is the bare name
        /// under the service base address.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseInfoSendOut")]
        [CityOperationInterceptor(InterceptionType.LogBefore)]
        Status CaseInfoSendOut();

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventInfoSendOut")]
        [CityOperationInterceptor(InterceptionType.LogBefore)]
        Status EventInfoSendOut();


        /// <summary>
        /// Paging and sort values arrive as raw strings, including pageSize and pageIndex. The
        /// implementation must convert them, so a non-numeric value reaches that code rather than
        /// being rejected at binding.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = @"EventManage/GetEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.LogBefore)]
        Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
            string userID, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo,string area,string sysType,string timeType);


        /// <summary>
        /// The query key for the exclusion list here is excludeStates. The export operations below
        /// spell it exludeStates, so a client has to use each operation's own spelling.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = @"EventManage/GetEventBoxStateNum?userID={userID}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&excludeStates={excludeStates}&area={area}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.LogBefore)]
        Results<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates,string area,string timeType);

        /// <summary>
        /// This takes the same filters as the paged query minus the paging values, returning a
        /// string result, and matches ExportEventBoxInfo in every parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = @"EventManage/ExportEventBoxInfoByType?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.LogBefore)]
        Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string exludeStates,string area,string timeType);

        /// <summary>
        /// Template variable names must match the parameter names exactly. Renaming exludeStates in
        /// only one of the two places breaks how this contract's route is bound.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = @"EventManage/ExportEventBoxInfo?sortFields={sortFields}&direction={direction}&userID={userID}&sysType={sysType}&businessType={businessType}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&exludeStates={exludeStates}&area={area}&timeType={timeType}")]
        [CityOperationInterceptor(InterceptionType.LogBefore)]
        Results<string> ExportEventBoxInfo(string sortFields, string direction, string userID, string sysType,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string exludeStates,string area,string timeType);

        #endregion




    }
}
