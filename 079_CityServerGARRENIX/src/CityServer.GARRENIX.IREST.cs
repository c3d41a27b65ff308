/*
 * Declares a WCF REST service contract whose operations answer GET requests matched by URI
 * templates. One is a plain test call returning a string. The other two are event queries that
 * take every filter as raw text from the query string and return their rows wrapped in a Results
 * container. Both event queries share most filters and carry the same interceptor attribute.
 */
namespace CityServer.GARRENIX
{
    using TelnoDex;
    using Peldavia.MapGISCitySvr.Lawer.Base;
    using CityServer.Lawer;
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.mapgis.com.cn/civ")]
    public interface IREST
    {
        /// <summary>
        /// Reached at CaseManage/test, with the returned string sent as JSON.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(UriTemplate="CaseManage/test", Method="GET", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Json)]
        string test();
        
        /// <summary>
        /// Each placeholder in the template binds by name to the parameter of the same name, so
        /// renaming one side without the other breaks the contract. Paging values such as pageSize
        /// arrive unparsed, and any query variable left out of the request arrives as null.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="GET", UriTemplate="EventManage/GetSpecialEventBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&so" +
            "rtFields={sortFields}&direction={direction}&userID={userID}&businessType={businessType}&ev" +
            "entState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportDepar" +
            "t}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&area={area}&sysType={sysType}&tim" +
            "eType={timeType}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.RepairKML)]
        CityServer.Lawer.Results<EventModel> GetSpecialEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType);
        
        /// <summary>
        /// Takes the paged query's filters without paging or sorting, adds excludeStates, and
        /// returns EventItemState items instead of events.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="GET", UriTemplate="EventManage/GetSpecialEventBoxStateNum?userID={userID}&businessType={businessType" +
            "}&eventState={eventState}&eventName={eventName}&eventInfo={eventInfo}&reportDepart={reportD" +
            "epart}&reporter={reporter}&dateFrom={dateFrom}&dateTo={dateTo}&sysType={sysType}&excludeSta" +
            "tes={excludeStates}&area={area}&timeType={timeType}")]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptorAttribute(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.RepairKML)]
        CityServer.Lawer.Results<EventItemState> GetSpecialEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType);
    }
}
