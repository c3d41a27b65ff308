/*
 * Declares the HTTP GET interface of a WCF web service for water network monitoring, reporting and
 * alarm handling. Clients call each operation with a GET request, and WCF binds the query string
 * values to the method parameters by name. Most operations return typed objects serialized as
 * JSON. Some return a raw Message or a Stream, which the implementing class builds itself. The
 * routes fall into families that share result types: realtime and history readings, leak alarms,
 * patrol and repair statistics, user and billing statistics, process and equipment reports, and
 * file exports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.NetServer;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.model;
using System.ServiceModel.Channels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using CityServer.Lawer;
using RalteTec.CIV.ExcelReadWrite;

namespace CityServer.DalriTra
{
	/// <summary>
	/// The Namespace value becomes the contract's XML namespace in metadata, so changing it changes
	/// the contract identity that SOAP-style or metadata-generated clients were built against.
	/// </summary>
	[ServiceContract(Namespace = "http://www.raltetec.com.cn/civ")]
	public interface IREST
	{
		/// <summary>
		/// Each UriTemplate must map a distinct path, because WCF rejects equivalent templates when
		/// the service opens. Every {name} placeholder must match a method parameter of the same
		/// name. Here categorys arrives as one raw string, and any splitting into several
		/// categories is left to the implementation.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetClassByCategory?categorys={categorys}", ResponseFormat = WebMessageFormat.Json)]
		GetClassByCategoryResult GetClassByCategory(string categorys);

		/// <summary>
		/// GetRealTimeScada and GetRealTimeScadaByStationids return the same
		/// GetRealTimeScadaResult, so clients can handle both with one parser. The only difference
		/// is whether readings are selected by a category string or a stationids string.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetRealTimeScada?category={category}", ResponseFormat = WebMessageFormat.Json)]
		GetRealTimeScadaResult GetRealTimeScada(string category);

		[OperationContract]
		[WebGet(UriTemplate = "GetRealTimeScadaByStationids?stationids={stationids}", ResponseFormat = WebMessageFormat.Json)]
		GetRealTimeScadaResult GetRealTimeScadaByStationids(string stationids);

		/// <summary>
		/// The from and to values are plain strings, URL-decoded but otherwise passed through
		/// unchanged. WCF does not check that they are dates, so any date format rule is enforced
		/// only by the implementation.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetHistoryScada?sensorID={sensorID}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		GetHistoryScadaResult GetHistoryScada(string sensorID, string from, string to);

		/// <summary>
		/// These three monitor routes use fixed paths with no parameters, so each call has no query
		/// string to bind and always reaches the same operation.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "ShuiZhiMonitor", ResponseFormat = WebMessageFormat.Json)]
		ShuiZhiMonitorResult ShuiZhiMonitor();

		[OperationContract]
		[WebGet(UriTemplate = "ShuiYaMonitor", ResponseFormat = WebMessageFormat.Json)]
		ShuiYaMonitorResult ShuiYaMonitor();

		[OperationContract]
		[WebGet(UriTemplate = "ShuiLiangMonitor", ResponseFormat = WebMessageFormat.Json)]
		ShuiLiangMonitorResult ShuiLiangMonitor();

        /// <summary>
        /// The station list supplies the stationID values that GetHistoryYaLiMonitor and
        /// GetHistoryContrastYaLiMonitor expect. Both history routes return the
        /// GetHistoryScadaResult shape used by GetHistoryScada.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetYaLiMonitorStationList", ResponseFormat = WebMessageFormat.Json)]
        GetStationListData GetYaLiMonitorStationList();

        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryYaLiMonitor?stationID={stationID}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        GetHistoryScadaResult GetHistoryYaLiMonitor(string stationID, string from, string to);

        /// <summary>
        /// Differs from GetHistoryYaLiMonitor only by the extra timePoint string. All four values
        /// are bound from the query string in the order given by the template names, not by their
        /// position in the URL.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryContrastYaLiMonitor?stationID={stationID}&timePoint={timePoint}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        GetHistoryScadaResult GetHistoryContrastYaLiMonitor(string stationID, string timePoint, string from, string to);

        [OperationContract]
        [WebGet(UriTemplate = "GetShuiZhiMonitorStationList", ResponseFormat = WebMessageFormat.Json)]
        GetStationListData GetShuiZhiMonitorStationList();

        /// <summary>
        /// Pairs with GetShuiZhiMonitorStationList for its stationID values. zhibiao is one more
        /// text filter bound by name, and the result reuses GetHistoryScadaResult.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryShuiZhiMonitor?stationID={stationID}&zhibiao={zhibiao}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        GetHistoryScadaResult GetHistoryShuiZhiMonitor(string stationID, string zhibiao, string from, string to);

		/// <summary>
		/// A List&lt;T&gt; return is serialized as a bare JSON array, so an empty result reaches
		/// the client as [] rather than as an object.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetLeakSensors", ResponseFormat = WebMessageFormat.Json)]
		List<StationLeakData> GetLeakSensors();

		[OperationContract]
		[WebGet(UriTemplate = "GetLeakAlarm?time={time}", ResponseFormat = WebMessageFormat.Json)]
		List<LeakAlarmInfo> GetLeakAlarm(string time);

		/// <summary>
		/// This GET changes stored state and reports the outcome as a JSON boolean. The id stays a
		/// string, so its format is checked only by the implementation.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate="SetLeakAlarmBeenRead?id={id}",ResponseFormat=WebMessageFormat.Json)]
		bool SetLeakAlarmBeenRead(string id);

		[OperationContract]
		[WebGet(UriTemplate = "GetLeakAlarmSettings?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
		List<LeakAlarmSetting> GetLeakAlarmSettings(string stationID);

		/// <summary>
		/// All eight setting values, including compareValue and the time bounds, arrive as strings,
		/// so converting them to numbers or times happens in the implementation. The call returns
		/// the resulting LeakAlarmSetting as JSON. Pair it with GetLeakAlarmSettings, which lists
		/// settings for a stationID, and DeleteLeakAlarmSetting, which removes one by id.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "AddLeakAlarmSetting?sensorID={sensorID}&sensorName={sensorName}&stationID={stationID}&stationName={stationName}&compareType={compareType}&compareValue={compareValue}&startTime={startTime}&endTime={endTime}",ResponseFormat=WebMessageFormat.Json)]
		LeakAlarmSetting AddLeakAlarmSetting(string sensorID, string sensorName, string stationID, string stationName, string compareType, string compareValue, string startTime, string endTime);

        [OperationContract]
        [WebGet(UriTemplate = "DeleteLeakAlarmSetting?id={id}", ResponseFormat = WebMessageFormat.Json)]
        bool DeleteLeakAlarmSetting(string id);

		/// <summary>
		/// The region statistics take the same startTime and endTime text pair as the patrol
		/// statistics routes below, so clients can reuse one date range for all of them.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetLeakStatisticByRegion?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
		List<RegionLeakStatisticData> GetLeakStatisticByRegion(string startTime, string endTime);

		[OperationContract]
		[WebGet(UriTemplate = "GetPatrolMilesStatisticByMan?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
		List<PatrolMilesData> GetPatrolMilesStatisticByMan(string startTime, string endTime);

		[OperationContract]
		[WebGet(UriTemplate = "GetPatrolAreasAndEquips?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
		List<PatrolAreaData> GetPatrolAreasAndEquips(string startTime, string endTime);

		/// <summary>
		/// The eventType values for this filter and for GetPatrolEvents can be fetched from
		/// GetPatrolEventsType.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetPatrolEventStatisticByRegion?startTime={startTime}&endTime={endTime}&eventType={eventType}", ResponseFormat = WebMessageFormat.Json)]
		List<RegionEventStatisticData> GetPatrolEventStatisticByRegion(string startTime, string endTime, string eventType);

		[OperationContract]
		[WebGet(UriTemplate = "GetPatrolEventsType", ResponseFormat = WebMessageFormat.Json)]
		List<StatisEventType> GetPatrolEventsType();

		/// <summary>
		/// All five filters are optional only in the sense that WCF does not require them to carry
		/// text. How empty or absent values are treated is decided by the implementation.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetPatrolEvents?startTime={startTime}&endTime={endTime}&eventType={eventType}&specificType={specificType}&specificMatter={specificMatter}", ResponseFormat = WebMessageFormat.Json)]
		List<PatrolEventData> GetPatrolEvents(string startTime, string endTime, string eventType, string specificType, string specificMatter);

		[OperationContract]
		[WebGet(UriTemplate = "GetRepairStatisticBySupplier?startTime={startTime}&endTime={endTime}&equipType={equipType}", ResponseFormat = WebMessageFormat.Json)]
		List<SupplierRepairCountData> GetRepairStatisticBySupplier(string startTime, string endTime, string equipType);

		/// <summary>
		/// startRcd and endRcd are int parameters, so WCF converts them from the query string.
		/// Non-numeric text such as startRcd=abc fails the request before the implementation runs.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetQueryUserListResult?key={key}&startRcd={startRcd}&endRcd={endRcd}", ResponseFormat = WebMessageFormat.Json)]
		UserListResult GetQueryUserListResult(string key, int startRcd, int endRcd);

		[OperationContract]
		[WebGet(UriTemplate = "GetUserStatisByType?type={type}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		UserStatisListResult GetUserStatisByType(string type, string from, string to);

		[OperationContract]
		[WebGet(UriTemplate = "GetUserWaterStatis?type={type}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		UseWaterStatisListResult GetUserWaterStatis(string type, string from, string to);

		/// <summary>
		/// A Message return bypasses the JSON formatter, so the implementation builds the whole
		/// response body and ResponseFormat has no effect on it.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetBigMeterProperStatis?from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		Message GetBigMeterProperStatis(string from, string to);

		[OperationContract]

		[WebGet(UriTemplate = "GetBigMeterHourStatis?from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		Message GetBigMeterHourStatis(string from, string to);

		/// <summary>
		/// A WebGet with no UriTemplate gets the default template: the method name as the path,
		/// plus one query parameter per argument named after it, for example
		/// GetAreaUseWaterStatis?from=X&amp;to=Y. Because the return type is Message, the body
		/// format is whatever the implementation writes.
		/// </summary>
		[OperationContract]
		[WebGet]
		Message GetAreaUseWaterStatis(string from, string to);

		/// <summary>
		/// With no parameters, the default template reduces to the bare path GetAreaList.
		/// </summary>
		[OperationContract]
		[WebGet]
		Message GetAreaList();

		/// <summary>
		/// By the default template this binds areaCode, from and to from query parameters with
		/// those exact names, as in GetGreenProjectWaterStatis?areaCode=A&amp;from=X&amp;to=Y.
		/// </summary>
		[OperationContract]
		[WebGet]
		Message GetGreenProjectWaterStatis(string areaCode, string from, string to);

		[OperationContract]
		[WebGet]
		Message GetAreaWaterStatis(string areaCode, string from, string to);

		/// <summary>
		/// The areaCode value taken here is the same one passed to GetGreenProjectWaterStatis and
		/// GetAreaWaterStatis. Like them, it uses the default template and returns a raw Message.
		/// </summary>
		[OperationContract]
		[WebGet]
		Message GetAreaInformation(string areaCode);

		[OperationContract]
		[WebGet(UriTemplate = "GetWaterRecoverStatis?type={type}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		WaterRecoverStatisListResult GetWaterRecoverStatis(string type, string from, string to);

		/// <summary>
		/// Combines the text filters key, from and to with the int paging pair startRcd and endRcd.
		/// The paging values must parse as integers or the request fails during binding.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetArrearsUserListResult?key={key}&from={from}&to={to}&startRcd={startRcd}&endRcd={endRcd}", ResponseFormat = WebMessageFormat.Json)]
		ArrearsUserListResult GetArrearsUserListResult(string key, string from, string to, int startRcd, int endRcd);

		[OperationContract]
		[WebGet(UriTemplate = "GetArrearsStatis?key={key}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		OweStatisListResult GetArrearsStatis(string key, string from, string to);

		[OperationContract]
		[WebGet(UriTemplate = "GetHotlineStatisResult?type={type}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		EventStatisListResult GetHotlineStatisResult(string type, string from, string to);

		[OperationContract]
		[WebGet(UriTemplate = "GetComplaintStatisResult?type={type}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
		EventStatisListResult GetComplaintStatisResult(string type, string from, string to);

		[OperationContract]
		[WebGet(UriTemplate = "GetLogTypeList", ResponseFormat = WebMessageFormat.Json)]
		LogTypeData GetLogTypeList();

		/// <summary>
		/// Five text filters and two int paging bounds are bound by name. logType values can be
		/// taken from GetLogTypeList.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetProductionLog?logType={logType}&reporter={reporter}&key={key}&dateFrom={dateFrom}&dateTo={dateTo}&startRcd={startRcd}&endRcd={endRcd}", ResponseFormat = WebMessageFormat.Json)]
		ProductionLogData GetProductionLog(string logType, string reporter, string key, string dateFrom, string dateTo, int startRcd, int endRcd);

		[OperationContract]
		[WebGet(UriTemplate = "GetAlarmInfo", ResponseFormat = WebMessageFormat.Json)]
		AlarmInfoData GetAlarmInfo();

		/// <summary>
		/// A state-changing GET that marks one alarm, by string id, and reports success as a
		/// boolean.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "SetMarkProcessed?id={id}", ResponseFormat = WebMessageFormat.Json)]
		bool SetMarkProcessed(string id);

		[OperationContract]
		[WebGet(UriTemplate = "GetSensorInfo?key={key}", ResponseFormat = WebMessageFormat.Json)]
		AlarmSensorData GetSensorInfo(string key);

		/// <summary>
		/// uplimit and lowlimit are strings, so whether they are numeric, and in what order they
		/// relate, is checked only by the implementation.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "SetAlarmValue?id={id}&uplimit={uplimit}&lowlimit={lowlimit}", ResponseFormat = WebMessageFormat.Json)]
		bool SetAlarmValue(string id, string uplimit, string lowlimit);

		/// <summary>
		/// Returns the same AlarmInfoData shape as GetAlarmInfo but adds date, station and state
		/// filters and int paging bounds.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetAlarmHistoryInfo?dateFrom={dateFrom}&dateTo={dateTo}&station={station}&state={state}&startRcd={startRcd}&endRcd={endRcd}", ResponseFormat = WebMessageFormat.Json)]
		AlarmInfoData GetAlarmHistoryInfo(string dateFrom, string dateTo, string station, string state, int startRcd, int endRcd);

		/// <summary>
		/// Four of the seven parameters are ints: minMaintenance, maxMaintenance, startRcd and
		/// endRcd. Each must parse as an integer for the request to reach the implementation.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetDeviceHealthInfo?deviceCode={deviceCode}&supplier={supplier}&minMaintenance={minMaintenance}&maxMaintenance={maxMaintenance}&level={level}&startRcd={startRcd}&endRcd={endRcd}", ResponseFormat = WebMessageFormat.Json)]
		DeviceHealthData GetDeviceHealthInfo(string deviceCode, string supplier, int minMaintenance, int maxMaintenance, string level, int startRcd, int endRcd);

		/// <summary>
		/// Dates and times of day come as separate strings, dateFrom and dateTo and startTime and
		/// endTime, and the implementation combines them.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetWaterCycleData?type={type}&dateFrom={dateFrom}&dateTo={dateTo}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
		WaterCycleData GetWaterCycleData(string type, string dateFrom, string dateTo, string startTime, string endTime);

		[OperationContract]
		[WebGet(UriTemplate = "WaterQualityReportQuery?queryDate={queryDate}",ResponseFormat=WebMessageFormat.Json)]
		List<WaterQualityReportItem> WaterQualityReportQuery(string queryDate);

		/// <summary>
		/// A Stream return is written as the raw response body. ResponseFormat does not apply, so
		/// the file content is produced entirely by the implementation. It takes the same queryDate
		/// as WaterQualityReportQuery.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "ExportWaterQualityReport?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportWaterQualityReport(string queryDate);

		/// <summary>
		/// Report families 1 to 4 follow one pattern: separate daily, month and year query routes
		/// taking queryDate, queryMonth or queryYear, plus one export route.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate="ProcessParamDailyReport1Query?queryDate={queryDate}",ResponseFormat=WebMessageFormat.Json)]
		List<ProcessParamReportItem1> ProcessParamDailyReport1Query(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamMonthReport1Query?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem1> ProcessParamMonthReport1Query(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamYearReport1Query?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem1> ProcessParamYearReport1Query(string queryYear);

		/// <summary>
		/// Where the query side has three period routes, the export takes the period kind as
		/// reportType and the period as time, both as text.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "ExportProcessParam1Report?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportProcessParam1Report(string reportType,string time);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamDailyReport2Query?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem2> ProcessParamDailyReport2Query(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamMonthReport2Query?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem2> ProcessParamMonthReport2Query(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamYearReport2Query?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem2> ProcessParamYearReport2Query(string queryYear);

		[OperationContract]
		[WebGet(UriTemplate = "ExportProcessParam2Report?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportProcessParam2Report(string reportType, string time);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamDailyReport3Query?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem3> ProcessParamDailyReport3Query(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamMonthReport3Query?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem3> ProcessParamMonthReport3Query(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamYearReport3Query?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem3> ProcessParamYearReport3Query(string queryYear);

		[OperationContract]
		[WebGet(UriTemplate = "ExportProcessParam3Report?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportProcessParam3Report(string reportType, string time);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamDailyReport4Query?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem4> ProcessParamDailyReport4Query(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamMonthReport4Query?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem4> ProcessParamMonthReport4Query(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "ProcessParamYearReport4Query?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<ProcessParamReportItem4> ProcessParamYearReport4Query(string queryYear);

		[OperationContract]
		[WebGet(UriTemplate = "ExportProcessParam4Report?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportProcessParam4Report(string reportType, string time);

		/// <summary>
		/// Pump reports add the pumpType text filter to every route, including the export, which
		/// again takes reportType and time.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "PumpRunDailyReportQuery?pumpType={pumpType}&queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<PumpRunReportItem> PumpRunDailyReportQuery(string pumpType, string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "PumpRunMonthReportQuery?pumpType={pumpType}&queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<PumpRunReportItem> PumpRunMonthReportQuery(string pumpType, string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "PumpRunYearReportQuery?pumpType={pumpType}&queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<PumpRunReportItem> PumpRunYearReportQuery(string pumpType, string queryYear);

		[OperationContract]
		[WebGet(UriTemplate = "ExportPumpRunReport?pumpType={pumpType}&reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportPumpRunReport(string pumpType, string reportType, string time);

		/// <summary>
		/// Unlike the period reports, this family takes an explicit begin and end string range. Its
		/// export route takes the identical parameters.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "PumpOpenToStopReportQuery?pumpType={pumpType}&begin={begin}&end={end}", ResponseFormat = WebMessageFormat.Json)]
		List<PumpOpenToStopReportItem> PumpOpenToStopReportQuery(string pumpType, string begin,string end);

		[OperationContract]
		[WebGet(UriTemplate = "ExportPumpOpenToStopReport?pumpType={pumpType}&begin={begin}&end={end}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportPumpOpenToStopReport(string pumpType, string begin,string end);

		/// <summary>
		/// Equipment reports come in five numbered data types. Each has its own day, month and year
		/// routes returning List of the matching EquRunReportData type.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "EquRunDayReport1?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData1> EquRunDayReport1(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunDayReport2?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData2> EquRunDayReport2(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunDayReport3?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData3> EquRunDayReport3(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunDayReport4?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData4> EquRunDayReport4(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunDayReport5?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData5> EquRunDayReport5(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunMonthReport1?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData1> EquRunMonthReport1(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunMonthReport2?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData2> EquRunMonthReport2(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunMonthReport3?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData3> EquRunMonthReport3(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunMonthReport4?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData4> EquRunMonthReport4(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunMonthReport5?queryMonth={queryMonth}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData5> EquRunMonthReport5(string queryMonth);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunYearReport1?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData1> EquRunYearReport1(string queryYear);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunYearReport2?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData2> EquRunYearReport2(string queryYear);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunYearReport3?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData3> EquRunYearReport3(string queryYear);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunYearReport4?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData4> EquRunYearReport4(string queryYear);

		[OperationContract]
		[WebGet(UriTemplate = "EquRunYearReport5?queryYear={queryYear}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunReportData5> EquRunYearReport5(string queryYear);


		/// <summary>
		/// Each numbered equipment report has its own export stream that takes reportType and time
		/// text, matching the process parameter exports.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "ExportEquRunReport1?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportEquRunReport1(string reportType, string time);

		[OperationContract]
		[WebGet(UriTemplate = "ExportEquRunReport2?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportEquRunReport2(string reportType, string time);

		[OperationContract]
		[WebGet(UriTemplate = "ExportEquRunReport3?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportEquRunReport3(string reportType, string time);

		[OperationContract]
		[WebGet(UriTemplate = "ExportEquRunReport4?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportEquRunReport4(string reportType, string time);

		[OperationContract]
		[WebGet(UriTemplate = "ExportEquRunReport5?reportType={reportType}&time={time}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportEquRunReport5(string reportType, string time);

		/// <summary>
		/// A single-day report whose export, ExportEquRunParam, takes the same queryDate.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "EquRunParamReport?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		List<EquRunParamReportItem> EquRunParamReport(string queryDate);

		[OperationContract]
		[WebGet(UriTemplate = "ExportEquRunParam?queryDate={queryDate}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportEquRunParam(string queryDate);

		/// <summary>
		/// Both water quality check routes take no parameters and return the same
		/// WaterQualityCheckData list shape.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "QueryManualTestWaterData",ResponseFormat=WebMessageFormat.Json)]
		List<WaterQualityCheckData> QueryManualTestWaterData();

		[OperationContract]
		[WebGet(UriTemplate = "QueryRealMonitorWaterData",ResponseFormat=WebMessageFormat.Json)]
		List<WaterQualityCheckData> QueryRealMonitorWaterData();

		/// <summary>
		/// A void operation answers with an empty body. isAll is an int, so its value must parse as
		/// an integer. Any request to this path runs the operation.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "KFEventXYFix?isAll={isAll}", ResponseFormat = WebMessageFormat.Json)]
		void KFEventXYFix(int isAll);

		[OperationContract]
		[WebGet(UriTemplate = "GetWaterLevels", ResponseFormat = WebMessageFormat.Json)]
		List<SensorData> GetWaterLevels();

		/// <summary>
		/// All four filters are text. xqName values can be taken from GetCommunityNameList, which
		/// returns a JSON array of strings.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetWaterUsageAlarm?state={state}&xqName={xqName}&start={start}&end={end}", ResponseFormat = WebMessageFormat.Json)]
		List<WaterAlarmData> GetWaterUsageAlarm(string state, string xqName,string start,string end);

		[OperationContract]
		[WebGet(UriTemplate = "GetCommunityNameList", ResponseFormat = WebMessageFormat.Json)]
		List<string> GetCommunityNameList();

		/// <summary>
		/// The query and its export take identical area, projectName and date strings, so a client
		/// can pass the same values to both.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetGreenProjectWaterUsage?area={area}&projectName={projectName}&date={date}", ResponseFormat = WebMessageFormat.Json)]
		List<GreenWaterUsageItem> GetGreenProjectWaterUsage(string area,string projectName,string date);

		[OperationContract]
		[WebGet(UriTemplate = "ExportGreenProjectWaterUsage?area={area}&projectName={projectName}&date={date}", ResponseFormat = WebMessageFormat.Json)]
		Stream ExportGreenProjectWaterUsage(string area, string projectName, string date);

		/// <summary>
		/// Returns the generic Results wrapper around GreenWaterUsageStat instead of a bare list,
		/// so the JSON shape differs from the other usage routes.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "GetDayWaterUsage?sensorId={sensorId}&date={date}", ResponseFormat = WebMessageFormat.Json)]
		Results<GreenWaterUsageStat> GetDayWaterUsage(string sensorId, string date);

		/// <summary>
		/// Takes no parameters and returns an empty body, so clients only see whether the request
		/// succeeded.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "UpdateUserStateByKFGD", ResponseFormat = WebMessageFormat.Json)]
		void UpdateUserStateByKFGD();

        /// <summary>
        /// Selects stations by a stationTypeName string and returns a single StationExScadaData
        /// object rather than a list.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealtimeScadaDataExByStationTypeName?stationTypeName={stationTypeName}", ResponseFormat = WebMessageFormat.Json)]
        StationExScadaData GetRealtimeScadaDataExByStationTypeName(string stationTypeName);
	}
}
