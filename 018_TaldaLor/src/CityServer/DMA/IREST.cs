/*
 * Declares the WCF REST contract for the city server's district metered area (DMA) features:
 * alarms, leakage records, flow and pressure curves, water balance, evaluation indexes,
 * configuration settings and links between water users and GIS data. Each operation is bound by a
 * UriTemplate to an HTTP route, and named query-string variables are bound to the method
 * parameters with the same names. Operations that read or change data through query values use
 * WebGet. Those that need a request body use WebInvoke with a single Stream parameter that
 * receives the raw body. Operations that return Stream send those bytes unchanged as the response,
 * so the Json response format applies only to the others. Many operations also carry
 * ParameOperatorBehavior, while some, such as test, DeleteDMA and the settings posts, do not.
 */
namespace CityServer.DMA
{
    using CityServer.DMA.SupportClasses;
    using CityServer.Lawer;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Web;

    /// <summary>
    /// Marks the interface as a WCF service contract, so only members tagged OperationContract
    /// become routes. The hosting code must expose it through a web HTTP binding for the WebGet and
    /// WebInvoke templates to take effect.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// Takes no parameters and carries no ParameOperatorBehavior. It is the simplest route for
        /// checking that the host answers, and the string result is written as a JSON string
        /// literal.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "test", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 解析实用功能
        /// </summary>
        /// <param name="dmaid">DMAID</param>
        /// <param name="relationTable">规则</param>
        /// <returns></returns>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "FzPtInDMA?dmaid={dmaid}&relationTable={relationTable}", ResponseFormat = WebMessageFormat.Json)]
        Status FzPtInDMA(string dmaid, string relationTable);

        /// <summary>
        /// limitCount is an int, so WCF converts the query text before the call. A value that is
        /// not an integer fails that conversion, and the method is never entered.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetAlarmTimely?userID={userID}&limitCount={limitCount}", ResponseFormat = WebMessageFormat.Json)]
        List<AlarmData> GetAlarmTimely(string userID, int limitCount);

        /// <summary>
        /// 获取DMA最小夜间流量限值
        /// </summary>
        /// <param name="dmaid"></param>
        /// <returns></returns>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetMnfLimitValue?dmaid={dmaid}", ResponseFormat = WebMessageFormat.Json)]
        MNFLimitValue GetMnfLimitValue(string dmaid);

        /// <summary>
        /// 报警预设
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DMAMnfLimitSet?dmaid={dmaid}&warnValue={warnValue}&alarmValue={alarmValue}", ResponseFormat = WebMessageFormat.Json)]
        Status DMAMnfLimitSet(string dmaid, string warnValue, string alarmValue);

        /// <summary>
        /// The from and to bounds arrive as raw strings. Parsing them and checking that the range
        /// is valid happen in the implementation, not in the binding.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryHisNewLeakage?name={name}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<NewLeakageRecord> QueryHisNewLeakage(string name, string from, string to);

        /// <summary>
        /// Returns the same record type as QueryHisNewLeakage, but filters on a single date string
        /// instead of a name and a from/to range.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryNewLeakageByDate?date={date}", ResponseFormat = WebMessageFormat.Json)]
        List<NewLeakageRecord> QueryNewLeakageByDate(string date);

        /// <summary>
        /// 查询最近新增漏损
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryLastNewLeakage", ResponseFormat = WebMessageFormat.Json)]
        List<NewLeakageRecord> QueryLastNewLeakage();

        /// <summary>
        /// 最近新增漏损统计
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "StatisLastNewLeakage", ResponseFormat = WebMessageFormat.Json)]
        List<NewLeakageStatisRecord> StatisLastNewLeakage();

        /// <summary>
        /// Returns the same element type as the history query below, so a client can render
        /// real-time and historical sensor alarms with one view. This route filters only by name.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryRealTimeSensorAlarm?name={name}", ResponseFormat = WebMessageFormat.Json)]
        List<BindSensorAlarmInfo> QueryRealTimeSensorAlarm(string name);

        /// <summary>
        /// 历史报警
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryHistortySensorAlarm?name={name}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<BindSensorAlarmInfo> QueryHistortySensorAlarm(string name, string from, string to);

        /// <summary>
        /// 查询近12个月监控数据
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryAlarmTrendData?dmaid={dmaid}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        AlarmTrendData QueryAlarmTrendData(string dmaid, string month);

        /// <summary>
        /// 查询DMA按报警数统计结果
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryAlarmNumRatio?level={level}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<CommonStaData> QueryAlarmNumRatio(string level, string month);

        /// <summary>
        /// 报警类型统计
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryAlarmTypeRatio?level={level}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<CommonStaData> QueryAlarmTypeRatio(string level, string month);

        /// <summary>
        /// 报警类型统计_ById
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryAlarmTypeRatioByID?dmaid={dmaid}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<CommonStaData> QueryAlarmTypeRatioByID(string dmaid, string month);


        /// <summary>
        /// Neither ParameOperatorBehavior nor any parameter is present, so the route is a plain GET
        /// with no query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBuildStatistics", ResponseFormat = WebMessageFormat.Json)]
        BuildStaData GetBuildStatistics();

        /// <summary>
        /// 查询总DMA评估指标结果
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetGeneralDMAEvalResult?arealevel={arealevel}&evalDate={evalDate}", ResponseFormat = WebMessageFormat.Json)]
        List<DMAMnfEvalData> GetGeneralDMAEvalResult(string arealevel, string evalDate);

        /// <summary>
        /// 统计各级DMA数量
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "StatisLevelDMACount", ResponseFormat = WebMessageFormat.Json)]
        List<CommonStaData> StatisLevelDMACount();

        /// <summary>
        /// 供销存统计表
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetOneYearTotalNrw", ResponseFormat = WebMessageFormat.Json)]
        List<NrwStaData> GetOneYearTotalNrw();

        /// <summary>
        /// 供销存统计表
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetOneYearSellWater", ResponseFormat = WebMessageFormat.Json)]
        List<NrwStaData> GetOneYearSellWater();

        /// <summary>
        /// 漏损情况统计
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetLeakageStatisByType?span={span}", ResponseFormat = WebMessageFormat.Json)]
        List<LeakageStaData> GetLeakageStatisByType(string span);

        /// <summary>
        /// 近一月漏损排名
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetLeakageRateList?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
        List<LeakageRateData> GetLeakageRateList(string queryMonth);

        /// <summary>
        /// Shares its result type with GetDMALeakageListByParentID. This route takes only the
        /// month, whereas that one also narrows the result to the children of a given parent.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetLeafDMALeakageStaList?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
        List<DmaAnalyData> GetLeafDMALeakageStaList(string queryMonth);

        /// <summary>
        /// Both queryMonth and parentID must appear in the query string for the template to bind
        /// them. A missing variable binds as null, and the implementation has to handle that.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetDMALeakageListByParentID?queryMonth={queryMonth}&parentID={parentID}", ResponseFormat = WebMessageFormat.Json)]
        List<DmaAnalyData> GetDMALeakageListByParentID(string queryMonth, string parentID);

        /// <summary>
        /// where is passed through as free text next to level. The way it is interpreted is decided
        /// entirely by the implementation.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryBaseDMAByLevel?level={level}&where={where}", ResponseFormat = WebMessageFormat.Json)]
        List<DMABaseData> QueryBaseDMAByLevel(string level, string where);

        /// <summary>
        /// Returns the same DMABaseData shape as QueryBaseDMAByLevel, but selects rows by parent
        /// ID, so a client can expand a tree one level at a time.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryChildrenByParentID?parentid={parentid}", ResponseFormat = WebMessageFormat.Json)]
        List<DMABaseData> QueryChildrenByParentID(string parentid);

        /// <summary>
        /// dmaIds carries several identifiers in one query value. Any separator convention is split
        /// out by the implementation, not by the template.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAMonitorPoint?dmaIds={dmaIds}", ResponseFormat = WebMessageFormat.Json)]
        List<MonitorPoint> QueryDMAMonitorPoint(string dmaIds);

        /// <summary>
        /// Wraps the tree items in Results&lt;DMAreaItem&gt; rather than a bare list, unlike the
        /// flat DMA queries above.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetDMAreasTree", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAreaItem> GetDMAreasTree();

        /// <summary>
        /// Lists the sensor bindings of one DMA. The entries use the same DMABindSensor type that
        /// QueryDMATimeFlowSensor returns.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMABindSensor?dmaId={dmaId}", ResponseFormat = WebMessageFormat.Json)]
        List<DMABindSensor> QueryDMABindSensor(string dmaId);

        /// <summary>
        /// Clients send the query key dmaId, and the template variable {dmaid} binds it to the
        /// lower-case parameter. Renaming the parameter requires the template variable to change
        /// with it.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAInfo?dmaId={dmaid}", ResponseFormat = WebMessageFormat.Json)]
        DMAreaItem QueryDMAInfo(string dmaid);

        /// <summary>
        /// WebInvoke without a Method defaults to POST. dmaid comes from the query string, the
        /// request body arrives raw in stream, and the count is returned as a JSON number.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebInvoke(UriTemplate = "QueryUserNum?dmaid={dmaid}", ResponseFormat = WebMessageFormat.Json)]
        double QueryUserNumPost(string dmaid, Stream stream);

        /// <summary>
        /// keyValue is a single query value. The result is a flat list of strings, not structured
        /// records.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryOfficeList?keyValue={keyValue}", ResponseFormat = WebMessageFormat.Json)]
        List<string> QueryOfficeList(string keyValue);

        /// <summary>
        /// A GET route taking only dmaid. Unlike its neighbours, it carries no
        /// ParameOperatorBehavior.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteDMA?dmaid={dmaid}", ResponseFormat = WebMessageFormat.Json)]
        Status DeleteDMA(string dmaid);

        /// <summary>
        /// POST with no query variables. The whole DMA definition is read from the raw body stream,
        /// and the route answers with a Status.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebInvoke(UriTemplate = "AddDMA", ResponseFormat = WebMessageFormat.Json)]
        Status AddDMAPost(Stream stream);

        /// <summary>
        /// Has the same shape as AddDMAPost, taking only a raw body. The implementation reads the
        /// identity of the DMA to edit from that body.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebInvoke(UriTemplate = "EditDMA", ResponseFormat = WebMessageFormat.Json)]
        Status EditDMAPost(Stream stream);

        /// <summary>
        /// Takes the same dmaId and sensorId pair that DMABindSensor uses, so a binding made there
        /// is removed by naming both keys here.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DMAUnBindSensor?dmaId={dmaId}&sensorId={sensorId}", ResponseFormat = WebMessageFormat.Json)]
        Status DMAUnBindSensor(string dmaId, string sensorId);

        /// <summary>
        /// Every binding attribute, including minValue, arrives as a string. Numeric conversion and
        /// validation happen inside the implementation, so a malformed value reaches the method
        /// instead of failing binding.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DMABindSensor?dmaId={dmaId}&sensorId={sensorId}&type={type}&meterDirect={meterDirect}&flowType={flowType}&minValue={minValue}", ResponseFormat = WebMessageFormat.Json)]
        Status DMABindSensor(string dmaId, string sensorId, string type, string meterDirect, string flowType, string minValue);

        /// <summary>
        /// dropIds is one query value beside the moved dmaid and its newParentID. Any list format
        /// inside it is interpreted by the implementation.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DragDmaTree?dmaid={dmaid}&newParentID={newParentID}&dropIds={dropIds}", ResponseFormat = WebMessageFormat.Json)]
        Status DragDmaTree(string dmaid, string newParentID, string dropIds);

        /// <summary>
        /// The first of four summary reports that share the level, buildStatus and filterOffice
        /// filters. This one is keyed by a single date and returns daily supply rows, while the
        /// month, multi-month and year variants return SupplyAnalysisStaData.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QuerySummaryDailyReport?level={level}&queryDate={queryDate}&buildStatus={buildStatus}&filterOffice={filterOffice}", ResponseFormat = WebMessageFormat.Json)]
        List<DailySupplyWaterStaData> QuerySummaryDailyReport(string level, string queryDate, string buildStatus, string filterOffice);

        /// <summary>
        /// The month variant of the summary report, selected by queryMonth. The other filters match
        /// QuerySummaryDailyReport.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QuerySummaryMonthReport?level={level}&queryMonth={queryMonth}&buildStatus={buildStatus}&filterOffice={filterOffice}", ResponseFormat = WebMessageFormat.Json)]
        List<SupplyAnalysisStaData> QuerySummaryMonthReport(string level, string queryMonth, string buildStatus, string filterOffice);

        /// <summary>
        /// Takes a fromMonth/toMonth range in place of a single month and returns the same row type
        /// as the single-month report.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QuerySummaryMultiMonthReport?level={level}&fromMonth={fromMonth}&toMonth={toMonth}&buildStatus={buildStatus}&filterOffice={filterOffice}", ResponseFormat = WebMessageFormat.Json)]
        List<SupplyAnalysisStaData> QuerySummaryMultiMonthReport(string level, string fromMonth, string toMonth, string buildStatus, string filterOffice);

        /// <summary>
        /// The year variant, selected by queryYear, with the same filters and row type as the month
        /// reports.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QuerySummaryYearReport?level={level}&queryYear={queryYear}&buildStatus={buildStatus}&filterOffice={filterOffice}", ResponseFormat = WebMessageFormat.Json)]
        List<SupplyAnalysisStaData> QuerySummaryYearReport(string level, string queryYear, string buildStatus, string filterOffice);

        /// <summary>
        /// POST whose body carries the report data. reportType and multiMonthStatus come from the
        /// query, and the returned Stream is sent as raw bytes, so the file is not wrapped in JSON
        /// despite ResponseFormat.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportSummaryReport?reportType={reportType}&multiMonthStatus={multiMonthStatus}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportSummaryReport(string reportType, string multiMonthStatus, Stream stream);

        /// <summary>
        /// Every filter, including the numeric-looking userNum and pipeLength, is bound as a
        /// string. Each option and value pair is combined by the implementation.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryConstructReport?level={level}&buildStatus={buildStatus}&searchValue={searchValue}&userOption={userOption}&userNum={userNum}&pipeOption={pipeOption}&pipeLength={pipeLength}&filterOffice={filterOffice}", ResponseFormat = WebMessageFormat.Json)]
        List<DMAreaItem> QueryConstructReport(string level, string buildStatus, string searchValue, string userOption, string userNum, string pipeOption, string pipeLength, string filterOffice);

        /// <summary>
        /// Monthly cumulative-flow report. It shares level, searchValue, buildStatus and
        /// filterOffice with the multi-month version below.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryMonthCumFlowReport?level={level}&searchValue={searchValue}&queryMonth={queryMonth}&buildStatus={buildStatus}&filterOffice={filterOffice}", ResponseFormat = WebMessageFormat.Json)]
        List<CumFlowSta> QueryMonthCumFlowReport(string level, string searchValue, string queryMonth, string buildStatus, string filterOffice);

        /// <summary>
        /// Replaces queryMonth with a fromMonth/toMonth range and returns the same CumFlowSta rows.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryMultiMonthCumFlowReport?level={level}&searchValue={searchValue}&fromMonth={fromMonth}&toMonth={toMonth}&buildStatus={buildStatus}&filterOffice={filterOffice}", ResponseFormat = WebMessageFormat.Json)]
        List<CumFlowSta> QueryMultiMonthCumFlowReport(string level, string searchValue, string fromMonth, string toMonth, string buildStatus, string filterOffice);

        /// <summary>
        /// Export route that takes only a raw body. The returned Stream is written unchanged as the
        /// response body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportCumFlowReport", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportCumFlowReport(Stream stream);

        /// <summary>
        /// Returns named series of history items keyed by string. from and to are unparsed strings,
        /// and the date format is set by the implementation.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAFlowCurve?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, List<HistoryScadaItem>> QueryDMAFlowCurve(string dmaid, string from, string to);

        /// <summary>
        /// The pressure counterpart of QueryDMAFlowCurve, with the same parameters and result
        /// shape.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAPressCurve?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, List<HistoryScadaItem>> QueryDMAPressCurve(string dmaid, string from, string to);

        /// <summary>
        /// Splits the window into a date range and a separate time-of-day range. That lets a client
        /// ask for the same hours across several days.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAMNFCurve?dmaid={dmaid}&fromDate={fromDate}&toDate={toDate}&fromTime={fromTime}&toTime={toTime}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, List<HistoryScadaItem>> QueryDMAMNFCurve(string dmaid, string fromDate, string toDate, string fromTime, string toTime);

        /// <summary>
        /// Takes exactly the same parameters as QueryDMAMNFCurve but returns a
        /// DMAPressOrFlowAnalysisData object instead of keyed series.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAMNFCurve2?dmaid={dmaid}&fromDate={fromDate}&toDate={toDate}&fromTime={fromTime}&toTime={toTime}", ResponseFormat = WebMessageFormat.Json)]
        DMAPressOrFlowAnalysisData QueryDMAMNFCurve2(string dmaid, string fromDate, string toDate, string fromTime, string toTime);

        /// <summary>
        /// Uses the same date and time-of-day split as the MNF curve routes, returning keyed
        /// history series.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAInPressCurve?dmaid={dmaid}&fromDate={fromDate}&toDate={toDate}&fromTime={fromTime}&toTime={toTime}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, List<HistoryScadaItem>> QueryDMAInPressCurve(string dmaid, string fromDate, string toDate, string fromTime, string toTime);

        /// <summary>
        /// Returns DailyFlowData rows for a from/to range. QueryMnfFlowByID below returns the same
        /// type.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMADailyFlow?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<DailyFlowData> QueryDMADailyFlow(string dmaid, string from, string to);

        /// <summary>
        /// Same parameters and row type as QueryDMADailyFlow, so a client can plot the two results
        /// on a shared axis.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryMnfFlowByID?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<DailyFlowData> QueryMnfFlowByID(string dmaid, string from, string to);

        /// <summary>
        /// Returns a map from a string key to an integer count over the from/to range.
        /// QueryDMAMaxFlowTimeDis returns the same shape.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAMnfTimeDis?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, int> QueryDMAMnfTimeDis(string dmaid, string from, string to);

        /// <summary>
        /// Mirrors QueryDMAMnfTimeDis in parameters and result shape.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAMaxFlowTimeDis?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, int> QueryDMAMaxFlowTimeDis(string dmaid, string from, string to);

        /// <summary>
        /// 查询每日最大最小购销差
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMADailyUse?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<DailyUseData> QueryDMADailyUse(string dmaid, string from, string to);

        /// <summary>
        /// Identical signature and result type to QueryDMADailyUse on a separate route. Callers
        /// pick between the two by route name.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMADailyUse2?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<DailyUseData> QueryDMADailyUse2(string dmaid, string from, string to);

        /// <summary>
        /// Daily rows of DailyTemData for one DMA over a from/to string range.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMADailyTem?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<DailyTemData> QueryDMADailyTem(string dmaid, string from, string to);

        /// <summary>
        /// Takes only dmaid and returns DMABindSensor entries, the same type as QueryDMABindSensor.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMATimeFlowSensor?dmaid={dmaid}", ResponseFormat = WebMessageFormat.Json)]
        List<DMABindSensor> QueryDMATimeFlowSensor(string dmaid);

        /// <summary>
        /// Returns a two-level map from string keys to inner maps of string to double. options,
        /// date and beginTime all arrive as strings for the implementation to interpret.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMATimeFlowAnalysisData?dmaid={dmaid}&options={options}&date={date}&beginTime={beginTime}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, Dictionary<string, double>> QueryDMATimeFlowAnalysisData(string dmaid, string options, string date, string beginTime);

        /// <summary>
        /// All comparison dates travel in the single compareDateStr value. Splitting it into
        /// separate dates is done by the implementation.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAFlowCompareData?dmaid={dmaid}&compareDateStr={compareDateStr}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, List<HistoryScadaItem>> QueryDMAFlowCompareData(string dmaid, string compareDateStr);

        /// <summary>
        /// Pressure counterpart of QueryDMAFlowCompareData, with the same parameters and result
        /// shape.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAPressCompareData?dmaid={dmaid}&compareDateStr={compareDateStr}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, List<HistoryScadaItem>> QueryDMAPressCompareData(string dmaid, string compareDateStr);

        /// <summary>
        /// Takes only queryMonth and wraps the rows in Results&lt;DiffAnalysisData&gt;.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDiffAnalysisData?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
        Results<DiffAnalysisData> QueryDiffAnalysisData(string queryMonth);

        /// <summary>
        /// Narrows the difference analysis to one DMA and returns daily supply as keyed history
        /// series for the month.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDiffDailySupplyData?dmaid={dmaid}&queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, List<HistoryScadaItem>> QueryDiffDailySupplyData(string dmaid, string queryMonth);

        /// <summary>
        /// DMA每日统计任务计算,如计算每天的流压
        /// </summary>
        /// <returns></returns>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DMADailyStatistics?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Status DMADailyStatistics(string date);

        /// <summary>
        /// DMA每月漏损统计任务计算
        /// </summary>
        /// <param name="month">月份</param>
        /// <returns></returns>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DMAMonthStatistics?month={month}", ResponseFormat = WebMessageFormat.Json)]
        Status DMAMonthStatistics(string month);

        /// <summary>
        /// DMA每月漏损统计任务计算
        /// </summary>
        /// <param name="month">月份</param>
        /// <returns></returns>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DMAMonthStatistics_GL?month={month}", ResponseFormat = WebMessageFormat.Json)]
        Status DMAMonthStatistics_GL(string month);

        /// <summary>
        /// A further month-statistics variant with the same month-only route shape as
        /// DMAMonthStatistics and DMAMonthStatistics_GL. Each variant is selected only by its route
        /// name.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DMAMonthStatistics_QD?month={month}", ResponseFormat = WebMessageFormat.Json)]
        Status DMAMonthStatistics_QD(string month);

        /// <summary>
        /// Balance figures for one DMA and month, wrapped in Results&lt;DMABalance&gt;.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetDMAWaterBalance?dmaid={dmaid}&queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
        Results<DMABalance> GetDMAWaterBalance(string dmaid, string queryMonth);

        /// <summary>
        /// POST taking only a raw body, with no ParameOperatorBehavior. It answers with a Status
        /// rather than the saved balance.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveDMABalance", ResponseFormat = WebMessageFormat.Json)]
        Status SaveDMABalancePost(Stream stream);


        /// <summary>
        /// The body stream comes first in the signature and tableName is bound from the query
        /// string. The Stream must be the only parameter not named in the template.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "talmerel/SaveDMABalanceByExecl?tableName={tableName}", ResponseFormat = WebMessageFormat.Json)]
        Status SaveDMABalanceByExecl(Stream stream, string tableName);

        /// <summary>
        /// This is a GET under the talmerel prefix. It does not collide with the POST SaveDMABalance
        /// route because the path differs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "talmerel/SaveDMABalance?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Status SaveDMABalancePost_talmerel(string year, string month);

        /// <summary>
        /// Chart form of the NRW trend for one DMA and month. QueryNrwTrendRateData returns the
        /// TrendRateData form for the same inputs.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryNrwChartTrendRateData?dmaid={dmaid}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        ChartTrendRateData QueryNrwChartTrendRateData(string dmaid, string month);

        /// <summary>
        /// Leakage counterpart of QueryNrwChartTrendRateData, with the same dmaid and month
        /// parameters.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryLeakChartTrendRateData?dmaid={dmaid}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        ChartTrendRateData QueryLeakChartTrendRateData(string dmaid, string month);

        /// <summary>
        /// TrendRateData form of the leakage trend. It shares its inputs with
        /// QueryLeakChartTrendRateData.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryLeakTrendRateData?dmaid={dmaid}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        TrendRateData QueryLeakTrendRateData(string dmaid, string month);

        /// <summary>
        /// TrendRateData form of the NRW trend, with the same inputs as QueryNrwChartTrendRateData.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryNrwTrendRateData?dmaid={dmaid}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        TrendRateData QueryNrwTrendRateData(string dmaid, string month);

        /// <summary>
        /// Lists NRW rates for all DMAs at a level for one month, rather than for a single dmaid.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetDMANrwList?level={level}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<NrwRateData> GetDMANrwList(string level, string month);

        /// <summary>
        /// Reuses the LeakageRateData type of GetLeakageRateList but also filters by level.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetDMALeakageRateList?level={level}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        List<LeakageRateData> GetDMALeakageRateList(string level, string month);

        /// <summary>
        /// 夜间评估统计
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryMnfAnalysisRanking?level={level}&queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
        List<DMAMnfEvalData> QueryMnfAnalysisRanking(string level, string queryDate);

        /// <summary>
        /// Shares level and queryDate with QueryMnfAnalysisRanking. It returns ratio data in the
        /// common statistics shape.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryMnfAvgRatio?level={level}&queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
        List<CommonStaData> QueryMnfAvgRatio(string level, string queryDate);

        /// <summary>
        /// Same inputs and CommonStaData result as QueryMnfAvgRatio, on a separate route.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryMnfPipeLenRatio?level={level}&queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
        List<CommonStaData> QueryMnfPipeLenRatio(string level, string queryDate);

        /// <summary>
        /// 运行分析
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryPressOperateAnalysis?dmaid={dmaid}&queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
        DMAPressOrFlowAnalysisData QueryPressOperateAnalysis(string dmaid, string queryDate);

        /// <summary>
        /// Returns the same DMAPressOrFlowAnalysisData type as QueryPressOperateAnalysis, but takes
        /// a from/to range instead of one queryDate.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryFlowOperateAnalysis?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        DMAPressOrFlowAnalysisData QueryFlowOperateAnalysis(string dmaid, string from, string to);

        /// <summary>
        /// 压力合格率分析（Pass_dma）
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryPressPassAnalysis?dmaid={dmaid}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        List<CommonStaData> QueryPressPassAnalysis(string dmaid, string from, string to);

        /// <summary>
        /// 评估方案设置
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryEvalIndexByName?name={name}", ResponseFormat = WebMessageFormat.Json)]
        EvalIndex QueryEvalIndexByName(string name);

        /// <summary>
        /// Stores the two limits under name. QueryEvalIndexByName reads them back by the same name,
        /// and both limit values arrive as strings.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "EvalIndexSet?name={name}&limitAB={limitAB}&limitBC={limitBC}", ResponseFormat = WebMessageFormat.Json)]
        Status EvalIndexSet(string name, string limitAB, string limitBC);

        /// <summary>
        /// 单指标评估
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QuerySingleIndexEval?index={index}&level={level}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        SingleIndexEvalData QuerySingleIndexEval(string index, string level, string date);

        /// <summary>
        /// 查询评估结果
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDMAEvalResult?level={level}", ResponseFormat = WebMessageFormat.Json)]
        DMAEvalResult QueryDMAEvalResult(string level);

        /// <summary>
        /// 新增漏损指标评估计算
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DMANewLeakageCalc?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Status DMANewLeakageCalc(string date);

        /// <summary>
        /// 人工录入统计
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryEvalStatis?index={index}", ResponseFormat = WebMessageFormat.Json)]
        List<CommonStaData> QueryEvalStatis(string index);

        /// <summary>
        /// 查询最近漏损情况统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetLastLeakageStatis", ResponseFormat = WebMessageFormat.Json)]
        List<DmaAnalyData> GetLastLeakageStatis();

        /// <summary>
        /// 计量方案设置
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetStationsByTypes?stationTypes={stationTypes}", ResponseFormat = WebMessageFormat.Json)]
        List<D_Station> GetStationsByTypes(string stationTypes);

        /// <summary>
        /// stationID is a string, so it can be taken straight from the D_Station entries returned
        /// by GetStationsByTypes.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "GetSensorsByStationID?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        List<D_Sensor> GetSensorsByStationID(string stationID);

        /// <summary>
        /// Returns the DayTimeRange setting. The matching write route is DayTimeRangeSetPost, and
        /// unlike the setting queries that follow, this one carries ParameOperatorBehavior.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryDayTimeRange", ResponseFormat = WebMessageFormat.Json)]
        DayTimeRange QueryDayTimeRange();

        /// <summary>
        /// Reads the MnfTimeRange setting that MnfTimeRangeSetPost writes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QueryMnfTimeRange", ResponseFormat = WebMessageFormat.Json)]
        MnfTimeRange QueryMnfTimeRange();

        /// <summary>
        /// Reads the MonthSupplyCycle setting that MonthSupplyCycleSetPost writes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QueryMonthSupplyCycle", ResponseFormat = WebMessageFormat.Json)]
        MonthSupplyCycle QueryMonthSupplyCycle();

        /// <summary>
        /// Reads the MonthSaleCycle setting that MonthSaleCycleSetPost writes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QueryMonthSaleCycle", ResponseFormat = WebMessageFormat.Json)]
        MonthSaleCycle QueryMonthSaleCycle();

        /// <summary>
        /// Reads the LeakEvalParam setting that LeakEvalParamSetPost writes.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QueryLeakEvalParam", ResponseFormat = WebMessageFormat.Json)]
        LeakEvalParam QueryLeakEvalParam();

        /// <summary>
        /// The new DayTimeRange value comes entirely from the raw POST body, and only a Status is
        /// returned. A client re-reads the value through QueryDayTimeRange.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DayTimeRangeSet", ResponseFormat = WebMessageFormat.Json)]
        Status DayTimeRangeSetPost(Stream stream);

        /// <summary>
        /// Body-only POST that writes the value QueryMnfTimeRange returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "MnfTimeRangeSet", ResponseFormat = WebMessageFormat.Json)]
        Status MnfTimeRangeSetPost(Stream stream);

        /// <summary>
        /// Body-only POST that writes the value QueryMonthSupplyCycle returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "MonthSupplyCycleSet", ResponseFormat = WebMessageFormat.Json)]
        Status MonthSupplyCycleSetPost(Stream stream);

        /// <summary>
        /// Body-only POST that writes the value QueryMonthSaleCycle returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "MonthSaleCycleSet", ResponseFormat = WebMessageFormat.Json)]
        Status MonthSaleCycleSetPost(Stream stream);

        /// <summary>
        /// Body-only POST that writes the value QueryLeakEvalParam returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "LeakEvalParamSet", ResponseFormat = WebMessageFormat.Json)]
        Status LeakEvalParamSetPost(Stream stream);

        /// <summary>
        /// 查询水司用户信息
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryAuxWaterUser?pageIndex={pageIndex}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        QueryWaterUserData QueryAuxWaterUserPost(Stream stream, int pageIndex, int pageSize);

        /// <summary>
        /// 绑定用户信息与GIS用户关系
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "AddLinkAuxWaterUser?userTableName={userTableName}&userIdField={userIdField}&userLinkField={userLinkField}&userIdFieldValues={userIdFieldValues}&gisLinkFieldValue={gisLinkFieldValue}", ResponseFormat = WebMessageFormat.Json)]
        Status AddLinkAuxWaterUser(string userTableName, string userIdField, string userLinkField, string userIdFieldValues, string gisLinkFieldValue);

        /// <summary>
        /// 解除用户绑定
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DelLinkAuxWaterUser?userTableName={userTableName}&userIdField={userIdField}&userLinkField={userLinkField}&userIdFieldValues={userIdFieldValues}&gisLinkFieldValue={gisLinkFieldValue}", ResponseFormat = WebMessageFormat.Json)]
        Status DelLinkAuxWaterUser(string userTableName, string userIdField, string userLinkField, string userIdFieldValues, string gisLinkFieldValue);

        /// <summary>
        /// 查询GIS用户关联用户信息
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "QueryGISLinAuxWaterUser?userTableName={userTableName}&userLinkField={userLinkField}&gisLinkFieldValue={gisLinkFieldValue}&displayUserFields={displayUserFields}", ResponseFormat = WebMessageFormat.Json)]
        QueryWaterUserData QueryGISLinAuxWaterUser(string userTableName, string userLinkField, string gisLinkFieldValue, string displayUserFields);

        /// <summary>
        /// Paging comes from int query values, and any filter travels in the body. A non-integer
        /// pageIndex or pageSize fails binding before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "QueryUnLinkAuxWaterUser?pageIndex={pageIndex}&pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        QueryWaterUserData QueryUnLinkAuxWaterUserPost(Stream stream, int pageIndex, int pageSize);

        /// <summary>
        /// Takes no query variables and returns a raw Stream written as the response body. The
        /// route text itself includes the word Post.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportQueryAuxWaterUserPost", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportQueryAuxWaterUserPost(Stream stream);

        /// <summary>
        /// Creates a link for deviceID in layerName to the users in waterIDs, with x and y passed
        /// as strings.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "AddLinkToGISMeterRelation?layerName={layerName}&deviceID={deviceID}&waterIDs={waterIDs}&x={x}&y={y}", ResponseFormat = WebMessageFormat.Json)]
        Status AddLinkToGISMeterRelation(string layerName, string deviceID, string waterIDs, string x, string y);

        /// <summary>
        /// Takes the same layerName, deviceID and waterIDs as AddLinkToGISMeterRelation, but no
        /// coordinates.
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "DelLinkToGISMeterRelation?layerName={layerName}&deviceID={deviceID}&waterIDs={waterIDs}", ResponseFormat = WebMessageFormat.Json)]
        Status DelLinkToGISMeterRelation(string layerName, string deviceID, string waterIDs);

        /// <summary>
        /// 将导入信息同步到水司用户信息中
        /// </summary>
        [OperationContract, ParameOperatorBehavior]
        [WebGet(UriTemplate = "SyncImportInfoToWaterUserInfo?month={month}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncImportInfoToWaterUserInfo(string month);
    }
}
