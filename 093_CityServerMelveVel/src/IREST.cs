/*
 * Declares the WCF REST contract for the service. Each operation is bound by WebGet or WebInvoke
 * to a URL template, whose {placeholders} take the method's parameters from the query string, and
 * every response is serialized as JSON. The operations cover water supply and sales analysis,
 * meter charts, per-person event statistics and hotline statistics. The three hotline operations
 * take the same inputs as the HotlineStatisticOper methods of the same names. They have no
 * statusCode or errMsg out parameters and return a Results<T> wrapper instead. Dates, numbers and
 * ID lists are all declared as strings, so the implementation has to parse them.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using TelnoDex;
using CityServer.Lawer;
using CityServer.MelveVel.DAL;
using CityServer.MelveVel.Model;

namespace CityServer.MelveVel
{
    /// <summary>
    /// The Namespace value qualifies the contract's names in its metadata, so changing it changes
    /// the contract seen by clients generated from that metadata.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// Unlike the other operations, this one uses WebInvoke with Method "GET", which answers
        /// HTTP GET just as WebGet does. Its route sits under CaseManage rather than under
        /// melvevel, StatisticManage or HotlineStatistics.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 获取图表统计分析表格数据
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="supplySensorIDs"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "melvevel/GetTableAnalysisData?startDate={startDate}&endDate={endDate}&supplySensorIDs={supplySensorIDs}",ResponseFormat = WebMessageFormat.Json)]
        Results<TableResult> GetTableAnalysisData(string startDate, string endDate, string supplySensorIDs);

        /// <summary>
        /// 获取今年累计用水情况柱状图
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "melvevel/GetSaleChartAnalysisData?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Results<SaleChartResult> GetSaleChartAnalysisData(string date);

        /// <summary>
        /// 获取水表报损率、未统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "melvevel/GetMeterChartAnalysisData", ResponseFormat = WebMessageFormat.Json)]
        Results<MeterChartResult> GetMeterChartAnalysisData();

        /// <summary>
        /// 统计分析：更新供水量、产销差率
        /// </summary>
        /// <param name="date"></param>
        /// <param name="supply"></param>
        /// <param name="sale"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "melvevel/UpdateSupplySaleWaterVolum?date={date}&supply={supply}&sale={sale}", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateSupplySaleWaterVolum(string date, string supply, string sale);

        /// <summary>
        /// 统计每个人的案件相关的详细信息
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "StatisticManage/QueryOnePersonDetailEventInfo?userName={userName}&dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<EventTypeStatModel> QueryOnePersonDetailEventInfo(string userName, string dateFrom, string dateTo);

        /// <summary>
        /// 获取年度上报事件数量
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "HotlineStatistics/GetEventNumByYear?year={year}", ResponseFormat = WebMessageFormat.Json)]
        Results<HotlineEventNum> GetEventNumByYear(string year);

        /// <summary>
        /// 按类型或时间段统计数量
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "HotlineStatistics/GetHotlineTypeNum?type={type}&startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        Results<HotlineTypeNum> GetHotlineTypeNum(string type, string startDate, string endDate);

        /// <summary>
        /// 统计满意度数量
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "HotlineStatistics/GetSatisfactionNum?startDate={startDate}&endDate={endDate}", ResponseFormat = WebMessageFormat.Json)]
        Results<SatisfactionNum> GetSatisfactionNum(string startDate, string endDate);
    }
}
