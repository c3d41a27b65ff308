/*
 * Declares the service's REST surface. Each operation maps a GET URI, whose query-string variables
 * bind by name to string parameters, onto a method returning a Results<T> wrapper, a Status or a
 * plain string. The eleven operations are a test probe, repair-case statistics, two case-overview
 * queries, four data synchronisations and three GIS update queries.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.EvleVik.Model;

namespace CityServer.EvleVik
{
    /// <summary>
    /// The Namespace argument names the contract in its metadata; changing it changes the
    /// contract's identity for clients generated from that metadata.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// Takes no arguments and answers at CaseManage/test in JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
          ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "CaseManage/test")]
        string test();

        #region 统计数据
        /// <summary>
        /// Replies in JSON; its three variables match the parameters of
        /// StatisticsOper.GetCaseRepairInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "CaseManage/GetCaseRepairInfo?type={type}&dateFrom={dateFrom}&dateTo={dateTo}")]
        Results<CaseRepairModel> GetCaseRepairInfo(string type, string dateFrom, string dateTo);
        #endregion

        #region 总案件统计专用接口
        /// <summary>
        /// The template is split into constant pieces joined with +, which still yields the
        /// compile-time constant an attribute argument needs. Keep the &amp; at each joint, as
        /// after material=, where the next piece begins with leakMode. Every {name} must match a
        /// method parameter by name, and paging values arrive as strings. This and the other
        /// operations carrying CityOperationInterceptor(InterceptionType.Both) leave ResponseFormat
        /// unset, so their format follows the endpoint's defaults.
        /// </summary>
        [OperationContract]
        [WebInvoke(
            Method = "GET",
            UriTemplate = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}" +
            "&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}" +
            "&eventState={eventState}&eventInfo={eventInfo}&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}" +
            "&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&inspectMode={inspectMode}&position={position}&caliber={caliber}&material={material}&" +
            "leakMode={leakMode}&leakPosition={leakPosition}&Reason={Reason}"
            )]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Both)]
        Results<CaseItemSY> GetCaseOverviewBoxWithPaging(
            string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo,
            string flowName, string flowNodeName, string caseState, string userId, string inspectMode, string position, string caliber, string material,
            string leakMode, string leakPosition, string Reason);
        #endregion

        #region 总案件统计专用接口
        /// <summary>
        /// Takes the same filters as the paged overview but has no pageSize or pageIndex, and adds
        /// eventArea at the end.
        /// </summary>
        [OperationContract]
        [WebInvoke(
            Method = "GET",
            UriTemplate = "CaseManage/GetRepairCaseOverviewBoxWithPaging?sortFields={sortFields}&direction={direction}" +
            "&sysType={sysType}&eventType={eventType}&businessType={businessType}&operType={operType}&station={station}&eventState={eventState}&eventInfo={eventInfo}" +
            "&dateFrom={dateFrom}&dateTo={dateTo}&reporDateFrom={reporDateFrom}&reporDateTo={reporDateTo}" +
            "&flowName={flowName}&flowNodeName={flowNodeName}&caseState={caseState}&userId={userId}&inspectMode={inspectMode}&position={position}&caliber={caliber}&material={material}&" +
            "leakMode={leakMode}&leakPosition={leakPosition}&Reason={Reason}&eventArea={eventArea}"
            )]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Both)]
        Results<CaseItemSY> GetRepairCaseOverviewBoxWithPaging(
            string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom, string dateTo, string reporDateFrom, string reporDateTo,
            string flowName, string flowNodeName, string caseState, string userId, string inspectMode, string position, string caliber, string material,
            string leakMode, string leakPosition, string Reason, string eventArea);
        #endregion

        #region 数据同步
        /// <summary>
        /// The four sync operations use WebGet, reply with a Status in JSON and carry no
        /// interceptor attribute; only SyncWasteWater takes an argument, year.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncScadaData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncScadaData();
        [OperationContract]
        [WebGet(UriTemplate = "SyncWaterUserInfo", ResponseFormat = WebMessageFormat.Json)]
        Status SyncWaterUserInfo();
        [OperationContract]
        [WebGet(UriTemplate = "SyncWasteWater?year={year}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncWasteWater(string year);
        [OperationContract]
        [WebGet(UriTemplate = "SyncDuanXin", ResponseFormat = WebMessageFormat.Json)]
        Status SyncDuanXin();
        #endregion

        #region GIS更新台账信息
        /// <summary>
        /// Its eight template variables match, in order, the filter parameters of
        /// GisGatherOperSY.ExportGISInfoListByQuery, and the reply wraps a string.
        /// </summary>
        [OperationContract]
        [WebInvoke(
            Method = "GET",
            UriTemplate = "GisUpdate/ExportGISInfoListByQuery?layerName={layerName}&updateState={updateState}&operation={operation}&dateFrom={dateFrom}" +
            "&dateTo={dateTo}&checkDateFrom={checkDateFrom}&checkDateTo={checkDateTo}&citeName={citeName}"
            )]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Both)]
        Results<string> ExportGISInfoListByQuery(string layerName, string updateState, string operation, string dateFrom, string dateTo,
            string checkDateFrom, string checkDateTo, string citeName);


        /// <summary>
        /// The URI names the page argument pageIndex, while GisGatherOperSY.GetGISInfoList calls it
        /// pageNum. There, paging applies only when both page values are positive and sortFields
        /// passes its check.
        /// </summary>
        [OperationContract]
        [WebInvoke(
          Method = "GET",
          UriTemplate = "GisUpdate/GetGISInfoList?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&layerName={layerName}" +
            "&updateState={updateState}&info={info}&operation={operation}&dateFrom={dateFrom}&dateTo={dateTo}&checkDateFrom={checkDateFrom}&checkDateTo={checkDateTo}&userID={userID}&citeName={citeName}"
          )]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Both)]
        Results<TelnoDex.GisInfoModel> GetGISInfoList(string pageSize, string pageIndex, string sortFields, string direction,
            string layerName, string updateState, string info, string operation, string dateFrom, string dateTo, string checkDateFrom,
            string checkDateTo, string userID, string citeName);


        /// <summary>
        /// editType decides how GisGatherOperSY.GetGISInfoListNum applies updateState: a blank
        /// value or "1" falls back to IsUpdate 0, and "0" filters only when updateState is given.
        /// There is no layerName variable, since the reply is already split by layer.
        /// </summary>
        [OperationContract]
        [WebInvoke(
            Method = "GET",
            UriTemplate = "GisUpdate/GetGISInfoListNum?updateState={updateState}&info={info}&operation={operation}&dateFrom={dateFrom}&dateTo={dateTo}" +
            "&checkDateFrom={checkDateFrom}&checkDateTo={checkDateTo}&userID={userID}&editType={editType}&citeName={citeName}"
  )]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Both)]
        Results<TelnoDex.EventItemState> GetGISInfoListNum(string updateState, string info, string operation, string dateFrom, 
            string dateTo, string checkDateFrom, string checkDateTo, string userID, string editType,string citeName);
        #endregion
    }
}
