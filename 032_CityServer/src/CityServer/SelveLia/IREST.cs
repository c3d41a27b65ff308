/*
 * Declares an HTTP GET, JSON-returning web API over WCF. Each operation binds a relative URL and
 * its query variables to a method whose parameters are all strings, so no number or time is parsed
 * before the implementing class receives it. Routes are grouped by prefix (HotLine, Market,
 * ProjectMange, Manage, Project, or none). Most operations answer with a Results<T> wrapper, while
 * the two SynHZFlowData routes answer with Status. The interface holds no state and needs no call
 * order, and a query variable left out of a URL reaches its parameter as null, so the C# default
 * on GetSellWaterDataByYear's order does not apply to HTTP callers.
 */
using CityServer.Lawer;
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace CityServer.SelveLia
{
    /// <summary>
    /// The contract namespace only names the contract and its messages in service metadata and
    /// plays no part in the REST URLs. The WebInvoke routes below take effect only on an endpoint
    /// that uses WebHttpBehavior, as webHttpBinding setups do. Each UriTemplate variable must match
    /// a parameter of its method by name, or the service fails when it opens, so renaming a
    /// parameter needs the same change in its template. Each path and verb pair must also stay
    /// unique across the interface, or the host rejects the contract.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {


        /// <summary>
        /// Reachable as a GET to CaseManage/test with no query. The response format is JSON and the
        /// body style is left at its default of bare, so the returned string is written as a JSON
        /// string literal. A return value of ok therefore reaches the client as "ok" with the
        /// quotes, and a client that reads the body as plain text will see those quotes.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        #region 热线
        /// <summary>
        /// 业务信息统计
        /// </summary>
        /// <param name="reactType"></param>
        /// <param name="bussinessArea"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotLine/GetBussinessInfo?reactType={reactType}&bussinessArea={bussinessArea}&startTime={startTime}&endTime={endTime}&pageSize={pageSize}&pageIndex={pageIndex}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<HotLineItem> GetBussinessInfo(string reactType, string bussinessArea, string startTime, string endTime, string pageSize, string pageIndex);

        /// <summary>
        /// 趋势
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotLine/GetBrokenlineInfo?fieldName={fieldName}&fieldValue={fieldValue}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<BrokenlineItem> GetBrokenlineInfo(string fieldName, string fieldValue, string startTime, string endTime);

        /// <summary>
        /// groupName and groupValues each arrive as a single string. The contract fixes no
        /// separator for several values in groupValues, so the implementing class decides how that
        /// list is split. WCF URL-decodes query values before binding, so a caller must
        /// percent-encode any value that contains &amp; or =, for example sending &amp; as %26, or
        /// the query will be cut at that character. This operation returns the same
        /// CylindricalGraphItem type as GetStatisticsInfo, so a change to that type alters the JSON
        /// of both routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotLine/GetCylindricalGraphInfo?groupName={groupName}&groupValues={groupValues}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CylindricalGraphItem> GetCylindricalGraphInfo(string groupName, string groupValues, string startTime, string endTime);

         /// <summary>
        /// 统计指定时间段的各类型的个数
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HotLine/GetStatisticsInfo?startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<CylindricalGraphItem> GetStatisticsInfo(string startTime, string endTime);
        #endregion


        #region ==市场部==
        /// <summary>
        /// 分区统计总体情况
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetMarketStation?field={field}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<StationItem> GetMarketStation(string field);

        /// <summary>
        /// 市场部分析-营业
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetBizDataByStation?startTime={startTime}&endTime={endTime}",
             Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MarketBizItem> GetBizDataByStation(string startTime, string endTime);

        /// <summary>
        /// 营业类型统计
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetBizDataByType?station={station}&startTime={startTime}&endTime={endTime}",
             Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MarketBizItem> GetBizDataByType(string station, string startTime, string endTime);

        /// <summary>
        /// Takes the same startTime and endTime query as GetBizDataByStation but has its own path
        /// and returns MarketBizTypeItem instead of MarketBizItem, so the two routes can change
        /// their JSON shape independently. Neither time value is parsed at this layer. An empty or
        /// malformed time string reaches the implementation unchanged, and any validation or
        /// fallback range has to happen there.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetBizTypeDataByStation?startTime={startTime}&endTime={endTime}",
             Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MarketBizTypeItem> GetBizTypeDataByStation(string startTime, string endTime);

        /// <summary>
        /// 营业趋势
        /// </summary>
        /// <param name="station"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetBizMonthData?station={station}&type={type}&startTime={startTime}&endTime={endTime}",
             Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MonthItem> GetBizMonthData(string station, string type, string startTime, string endTime);

        /// <summary>
        /// 地下水取用费年度统计分析
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetChargeData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MarketChargeItem> GetChargeData(string startTime, string endTime);

        /// <summary>
        /// Serializes meter data for the startTime to endTime range as MarketMeterItem items. The
        /// monthly meter route below takes the same query names but returns MonthMeterItem, so a
        /// client that expects the same fields from both will get different JSON shapes. As with
        /// the other Market routes, the times stay text until the implementation reads them.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetMeterData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MarketMeterItem> GetMeterData(string startTime, string endTime);

        /// <summary>
        /// 燃水表月更换工单分析
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetMeterMonthData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MonthMeterItem> GetMeterMonthData(string startTime, string endTime);

        /// <summary>
        /// 售水情况分析-售水收费
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetSellChargeMonthData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MonthSellChargeItem> GetSellChargeMonthData(string startTime, string endTime);

        /// <summary>
        /// Returns MonthItem, the same item type as GetBizMonthData, while the sell-charge route
        /// just above returns MonthSellChargeItem. Changing MonthItem therefore changes the JSON of
        /// both MonthItem routes. The year route that follows uses startYear and endYear instead of
        /// startTime and endTime, so callers must switch query names between these two otherwise
        /// similar endpoints.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetSellWaterMonthData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MonthItem> GetSellWaterMonthData(string startTime, string endTime);

        /// <summary>
        /// 售水量统计分析（年）
        /// </summary>
        /// <param name="startYear"></param>
        /// <param name="endYear"></param>
        /// <param name="order">asc或者desc</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetSellWaterDataByYear?startYear={startYear}&endYear={endYear}&order={order}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MonthSellChargeItem> GetSellWaterDataByYear(string startYear, string endYear, string order = "");

        /// <summary>
        /// 取水量统计分析
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetWaterIntakeData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MarketChargeItem> GetWaterIntakeData(string startTime, string endTime);

        /// <summary>
        /// 城镇供水品种分析
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Market/GetWaterUsedClassify?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MarketChargeItem> GetWaterUsedClassify(string startTime, string endTime);

        #endregion


        #region 工程统计
        /// <summary>
        /// 获取总立案，完成总立案
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectMange/GetEngineeringStatistics?startDate={startDate}&endDate={endDate}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EngineeringStatisticsItem> GetEngineeringStatistics(string startDate, string endDate);

        /// <summary>
        /// 收费统计（立案总金额，收费总金额）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectMange/GetChargeInfo?startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ChargeItem> GetChargeInfo(string startDate, string endDate);

        /// <summary>
        /// 逾期统计（逾期数，逾期率）
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectMange/GetOverdueInfo?startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<OverdueItem> GetOverdueInfo(string startDate, string endDate);

        /// <summary>
        /// 开票统计
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectMange/GetInvoice?startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<Invoice> GetInvoice(string startDate, string endDate);

        /// <summary>
        /// 优化营商查看效能统计
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ProjectMange/GetOptimizingBusinessData?startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EngineeringStatisticsItem> GetOptimizingBusinessData(string startDate, string endDate);

        /// <summary>
        /// This operation is grouped in the same editor region as the ProjectMange routes, yet it
        /// and the next four live under the Manage prefix. The region directive has no effect on
        /// routing; only the UriTemplate sets the URL. The stations value is one string, and the
        /// contract fixes no list format for it. The event report operation below is served at
        /// GetEventReportStatistic, while its C# method is GetEventReport, so searching for the URL
        /// segment will not find the method name.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Manage/GetCaseStatistic?stations={stations}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<StatisticItem> GetCaseStatistic(string stations, string startTime, string endTime);

        /// <summary>
        /// Returns MileItem items for a time range. A missing query value binds as null, so a
        /// request with no startTime or endTime still matches this route, and the implementation
        /// must cope with null for both. Further down, GetEventPoints answers with
        /// Results&lt;String&gt;, so each item reaches the client as a bare JSON string rather than
        /// an object. The SynHZFlowData routes use GET even though they start push tasks, so any
        /// client or crawler that issues that GET will trigger them.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Manage/GetStationValidMile?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<MileItem> GetStationValidMile(string startTime, string endTime);

        /// <summary>
        /// 事件上报统计
        /// </summary>
        /// <param name="eventTypes"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Manage/GetEventReportStatistic?eventTypes={eventTypes}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<StatisticItem> GetEventReport(string eventTypes, string startTime, string endTime);

        /// <summary>
        /// 事件地图
        /// </summary>
        /// <param name="eventTypes"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Manage/GetEventPoints?eventTypes={eventTypes}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<String> GetEventPoints(string eventTypes, string startTime, string endTime);

        /// <summary>
        /// 反馈及时性率
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Manage/GetArriveFeedback?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TaskItem> GetArriveFeedback(string startTime, string endTime);

        /// <summary>
        /// 根据工程类型统计
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Project/GetProjectTypeStatistics?startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EngineeringStatisticsItem> GetProjectTypeStatistics(string startTime, string endTime);

        /// <summary>
        /// 根据工程立案类型统计
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Project/GetProjectCaseTypeStatistics?startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EngineeringStatisticsItem> GetProjectCaseTypeStatistics(string startTime, string endTime);

        /// <summary>
        /// 根据工程立案状态统计
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Project/GetProjectStatusStatistics?startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<EngineeringStatisticsItem> GetProjectStatusStatistics(string startTime, string endTime);
        /// <summary>
        /// 按日期显示每个工程账单数
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Project/GetProjectReportStatistics?startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectStatisticData> GetProjectReportStatistics(string startTime, string endTime);

        /// <summary>
        /// 按工程查看案件，及占比
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Project/GetCaseCountByProject?startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectCaseData> GetCaseCountByProject(string startTime, string endTime);

        /// <summary>
        /// 按工程地区分布
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Project/GetProjectArea?startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectData> GetProjectArea(string startTime, string endTime);

        /// <summary>
        /// 管线移位-工程信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "Project/GetPipeLineCaseInfo?projectAbstract={projectAbstract}&projectStatus={projectStatus}&projectType={projectType}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjectCaseInfo> GetPipeLineCaseInfo(string projectAbstract, string projectStatus, string projectType, string pageSize, string pageIndex, string sortFields, string direction, string activeName, string startTime, string endTime);

        #endregion

        /// <summary>
        /// 发送合州程序流程运行状态推送任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SynHZFlowData", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SynHZFlowData();

        /// <summary>
        /// 设定数据范围发送合州程序流程运行状态推送任务
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SynHZFlowData2?days={days}&from={from}&to={to}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SynHZFlowData2(string days, string from, string to);


        #region 石龙
        /// <summary>
        /// 石龙供水统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFactoryWaterSupplyData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<FactoryWaterSupplyData> GetFactoryWaterSupplyData(string startTime, string endTime);

        /// <summary>
        /// 月供水量统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMonthSupplyWater?startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TimeValue> GetMonthSupplyWater(string startTime, string endTime);

        /// <summary>
        /// 年供水量统计
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetYearSupplyWater?startYear={startYear}&endYear={endYear}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<TimeValue> GetYearSupplyWater(string startYear, string endYear);
        #endregion
    }
}
