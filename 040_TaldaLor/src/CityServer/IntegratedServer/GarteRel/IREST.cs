/*
 * Declares the WCF REST contract that the integrated city server exposes for SCADA stations, tags,
 * realtime and history data, cameras, station boundaries and alarms, plant report forms, hotline
 * events, simple record uploads, supply curves, cost tables and Excel exports. Each operation is
 * an OperationContract exposed over HTTP through WebGet (GET) or WebInvoke (POST when no Method is
 * given), and its UriTemplate binds path segments and query variables to parameters by name, not
 * by position. Results take three forms: serializable arrays or objects written as JSON, Message
 * when the implementation builds the whole response itself, and Stream for raw bodies such as
 * exported files. Several paths are declared twice, once as a GET carrying values in the query
 * string and once as a POST that reads a Stream body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.IO;
using CityServer.IntegratedServer.GarteRel.supportClasses;
using System.ServiceModel.Channels;
using Newtonsoft.Json;

namespace CityServer.IntegratedServer.GarteRel
{
    /// <summary>
    /// The contract Namespace only names the contract and its messages; the request URIs come from
    /// each UriTemplate, relative to whatever endpoint address the host binds. Query values arrive
    /// as raw strings, so list splitting, date parsing and number parsing all happen in the
    /// implementing class, and a string variable missing from the query arrives as null. Template
    /// variable names need not match the query keys: in GetRtHotlineEvents, depart, start and end
    /// bind to d, s and e. A Stream parameter takes the raw request body, so it must be the last
    /// parameter, as in UploadSimpleRecord and SetSC3DayReport. Typed parameters with RequestFormat
    /// Json are deserialized from the body instead.
    /// </summary>
    [ServiceContract(Namespace = "http://contracts.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 获取指定ID的站点列表
        /// </summary>
        /// <param name="stationIDs">多个id;</param>
        /// <param name="names"></param>
        /// <param name="categories"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaStations?stationIDs={stationIDs}&names={names}&categories={categories}",
            ResponseFormat = WebMessageFormat.Json)]
        ScadaStation[] ScadaStations(string stationIDs, string names, string categories);

        /// <summary>
        /// 查询scada数据
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaTags?tagIDs={tagIDs}&equipIDs={equipIDs}&equipTypes={equipTypes}&equipCodes={equipCodes}&stationIDs={stationIDs}&stationNames={stationNames}&paramIDs={paramIDs}&paramNames={paramNames}",
            ResponseFormat = WebMessageFormat.Json)]
        ScadaTag[] ScadaTags(string tagIDs, string equipIDs, string equipTypes, string equipCodes,
            string stationIDs, string stationNames, string paramIDs, string paramNames);

        /// <summary>
        /// 查询scada数据
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ScadaTags",
            ResponseFormat = WebMessageFormat.Json)]
        ScadaTag[] ScadaTagsPost(Stream stream);

        /// <summary>
        /// 获取最新标签数据
        /// </summary>
        /// <param name="tagIDs">多个id;</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaRealtime?tagIDs={tagIDs}",
            ResponseFormat = WebMessageFormat.Json)]
        ScadaRealtimeData[] ScadaRealtime(string tagIDs);

        /// <summary>
        /// 获取指定标签的历史数据
        /// </summary>
        /// <param name="tagIDs"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaHistory?tagIDs={tagIDs}&fromDate={fromDate}&toDate={toDate}",
            ResponseFormat = WebMessageFormat.Json)]
        ScadaHistoryData[] ScadaHistory(string tagIDs, string fromDate, string toDate);

        /// <summary>
        /// 获取摄像站点列表
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CameraStations?stationIDs={stationIDs}&names={names}",
            ResponseFormat = WebMessageFormat.Json)]
        CameraStation[] CameraStations(string stationIDs, string names);

        /// <summary>
        /// 获取摄像头列表
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "Cameras?stationIDs={stationIDs}&stationNames={stationNames}",
            ResponseFormat = WebMessageFormat.Json)]
        Camera[] Cameras(string stationIDs, string stationNames);

        /// <summary>
        /// 查询水厂每日产量
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ScadaAreaSummaryDeltaByParamName?category={category}&paramName={paramName}&fromDate={fromDate}&toDate={toDate}",
            ResponseFormat = WebMessageFormat.Json)]
        ScadaSummaryDeltaByParamNameData[] ScadaAreaSummaryDeltaByParamName(string category, string paramName, string fromDate, string toDate);


        /// <summary>
        /// 获取所有的站点边界
        /// </summary>
        /// <param name="stationType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationBoundary?stationType={stationType}", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, Dictionary<string, BoundaryBase>> GetStationBoundary(string stationType);
        /// <summary>
        /// 获取所有的站点边界，采用json格式返回
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetBoundaryForWQMS", ResponseFormat = WebMessageFormat.Json)]
        Message GetBoundaryForWQMS();
        /// <summary>
        /// 保存站点边界
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SaveBoundaryForWQMS?value={value}", ResponseFormat = WebMessageFormat.Json)]
        string SaveBoundaryForWQMS(string value);

        /// <summary>
        /// 获取所有的站点报警，
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationAlarm", ResponseFormat = WebMessageFormat.Json)]
        ParamAlarm[] GetStationAlarm();

        /// <summary>
        /// 获取所有的站点报警，
        /// </summary>
        /// <param name="stationType">站点类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationAlarm?stationType={stationType}", ResponseFormat = WebMessageFormat.Json)]
        StationAlarm2[] GetStationAlarm2(string stationType);
        /// <summary>
        /// 保存报警限值
        /// </summary>
        /// <param name="stationIDs"></param>
        /// <param name="paramNames"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SaveStationBoundary?stationIDs={stationIDs}&paramNames={paramNames}&values={values}",
            ResponseFormat = WebMessageFormat.Json)]
        string SaveStationBoundary(string stationIDs, string paramNames, string values);

        /// <summary>
        /// 保存报警限值
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveStationBoundary",Method="POST",
            ResponseFormat = WebMessageFormat.Json)]
        string SaveStationBoundaryPost(Stream stream);

        /// <summary>
        /// 获取指定时间段的报警
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetAlarmInfo?time={time}", ResponseFormat = WebMessageFormat.Json)]
        TagAlarm[] GetAlarmInfo(string time);

        /// <summary>
        /// 获取历史报警
        /// </summary>
        /// <param name="StationName">站点名称</param>
        /// <param name="ParamName">指标名称</param>
        /// <param name="AlarmTimeFrom">报警时间范围从</param>
        /// <param name="AlarmTimeTo">报警时间范围到</param>
        /// <param name="DurationFrom">报警持续时间范围从(分钟)(支持两位小数)</param>
        /// <param name="DurationTo">报警持续时间范围到(分钟)(支持两位小数)</param>
        /// <param name="Flag">“已确认”标识（1：已确认，0或空为未确认）</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetAlarmHistory?StationName={StationName}&ParamName={ParamName}&AlarmTimeFrom={AlarmTimeFrom}&AlarmTimeTo={AlarmTimeTo}&DurationFrom={DurationFrom}&DurationTo={DurationTo}&Flag={Flag}", ResponseFormat = WebMessageFormat.Json)]
        AlarmInfo[] GetAlarmHistory(string StationName, string ParamName, string AlarmTimeFrom, string AlarmTimeTo, string DurationFrom, string DurationTo, string Flag);

        /// <summary>
        /// 获取水厂生产日报表
        /// </summary>
        /// <param name="dateFrom">2014-11-21</param>
        /// <param name="dateTo">2014-12-01</param>
        /// <param name="FormType">表格的名字</param>
        /// <param name="StationName">站点名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterWorksReportForm?dateFrom={dateFrom}&dateTo={dateTo}&FormType={FormType}&StationName={StationName}", ResponseFormat = WebMessageFormat.Json)]
        FormRowData[] GetWaterWorksReportForm(string dateFrom, string dateTo,string FormType,string StationName);

        /// <summary>
        /// 获取指定站点报警信息 
        /// </summary>
        /// <param name="stationid"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealAlarmInfo?stationid={stationid}&starttime={starttime}&endtime={endtime}", ResponseFormat = WebMessageFormat.Json)]
        RealAlarm[] GetRealAlarmInfo(string stationid, string starttime, string endtime); 

        /// <summary>
        /// 保存水厂日报表
        /// </summary>
        /// <param name="reportDataObject"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveWaterFactoryDailyTestData", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string SaveWaterFactoryDailyTestData(ReportDataObject reportDataObject);

        /// <summary>
        /// 获取二供厂生产日报表
        /// </summary>
        /// <param name="dateFrom">2014-11-21</param>
        /// <param name="dateTo">2014-12-01</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetSecondWaterworksReportForm?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        SecondWaterworksDailyForm[] GetSecondWaterworksReportForm(string dateFrom, string dateTo);

        /// <summary>
        /// 获取污水处理厂生产日报表
        /// </summary>
        /// <param name="dateFrom">2014-11-21</param>
        /// <param name="dateTo">2014-12-01</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetWasteWaterworksReportForm?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        WasteWaterworksDailyFormResult GetWasteWaterworksReportForm(string dateFrom, string dateTo);

        /// <summary>
        /// 获取SC3日报表
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetSC3DayReport?day={day}", ResponseFormat = WebMessageFormat.Json)]
        Message GetSC3DayReport(string day);


        /// <summary>
        /// 保存SC3日报表
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetSC3DayReport/{year}/{month}", ResponseFormat = WebMessageFormat.Json)]
        Message SetSC3DayReport(string year, string month, Stream requestStream);


        /// <summary>
        /// 获取出厂水月检表
        /// </summary>
        /// <param name="dateFrom">2014-11-2 09:29:31</param>
        /// <param name="dateTo">2014-12-01 09:29:31</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetOutFromFactoryWaterMonthForm?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        OutFactoryWaterMonthFormResult GetOutFromFactoryWaterMonthForm(string dateFrom, string dateTo);

        /// <summary>
        /// 保存出厂水月检表
        /// </summary>
        /// <param name="reportDataObject"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveOutFromFactoryWaterMonthForm", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string SaveOutFromFactoryWaterMonthForm(OutFactoryWaterMonthFormResult reportDataObject);


        /// <summary>
        /// 获取原水月检表
        /// </summary>
        /// <param name="dateFrom">2014-11-2 09:29:31</param>
        /// <param name="dateTo">2014-12-01 09:29:31</param>
        /// <param name="stationName">水源地</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterBeforeHandlerMonthForm?dateFrom={dateFrom}&dateTo={dateTo}&stationName={stationName}", ResponseFormat = WebMessageFormat.Json)]
        WaterBeforeHandlerMonthFormResult GetWaterBeforeHandlerMonthForm(string dateFrom, string dateTo, string stationName);

        /// <summary>
        /// 保存原水月检表 保存数据
        /// </summary>
        /// <param name="reportDataObject"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveWaterBeforeHandlerMonthForm", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string SaveWaterBeforeHandlerMonthForm(WaterBeforeHandlerMonthFormResult reportDataObject);

        /// <summary>
        /// 管网月监测
        /// </summary>
        /// <param name="dateFrom">2014-11-2 09:29:31</param>
        /// <param name="dateTo">2014-12-01 09:29:31</param>
        /// <param name="formType">1 微生物指标 2 消毒剂副产物监测 3 感观性状和一般化学指标</param>
        /// <param name="type">0管网水 1末稍水</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterInPipeMonthForm?dateFrom={dateFrom}&dateTo={dateTo}&formType={formType}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        WaterInPipeMonthFormResult GetWaterInPipeMonthForm(string dateFrom, string dateTo, String formType, int type);

        /// <summary>
        /// 保存管网月监测表
        /// </summary>
        /// <param name="reportDataObject"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveWaterInPipeMonthForm", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string SaveWaterInPipeMonthForm(WaterInPipeMonthFormResult reportDataObject);

        /// <summary>
        /// 导出报表
        /// </summary>
        /// <param name="formType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ExportReportForm?dateFrom={dateFrom}&dateTo={dateTo}&stationName={stationName}&formType={formType}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportReportForm(string dateFrom, string dateTo, string stationName, String formType, int type);

        /// <summary>
        /// Parameterless GET on its own path, separate from GetDDTableDataNew2. Because it returns
        /// Message, the JSON ResponseFormat does not serialize anything here: the Message the
        /// implementation returns defines the body as sent.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDDTableDataNew", ResponseFormat = WebMessageFormat.Json)]
        Message GetDDTableDataNew();

        /// <summary>
        /// Another parameterless GET with its own UriTemplate, so clients reach it only by the
        /// exact path GetDDTableDataNew2. Like the operation above, it returns a Message whose
        /// content is built entirely by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDDTableDataNew2", ResponseFormat = WebMessageFormat.Json)]
        Message GetDDTableDataNew2();

        /// <summary>
        /// get scada data
        /// </summary>
        /// <param name="sensorID"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryScada?sensorID={sensorID}&from={from}&to={to}&delta={delta}", ResponseFormat = WebMessageFormat.Json)]
        GetHistoryScadaResult GetHistoryScada(string sensorID, string from, string to, string delta);


        ////// 热线  //////

        /// <summary>
        /// get depart list
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetHotlineDeparts?t={t}", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetHotlineDeparts(string t);

        /// <summary>
        /// 获取热线事件（支持分页）
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetRtHotlineEvents?from={from}&to={to}&depart={d}&state={state}&start={s}&end={e}&search={search}", ResponseFormat = WebMessageFormat.Json)]
        HotlineEventPageResult GetRtHotlineEvents(string from, string to, string d, string s, string e, string state, String search);


        //////  上传记录  //////

        /// <summary>
        /// 上传记录
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadSimpleRecord?tableName={tableName}&fileName={fileName}&reporter={reporter}&department={department}",
            ResponseFormat = WebMessageFormat.Json, Method="POST")]
        OperResult UploadSimpleRecord(string tableName, string fileName, string reporter, string department, Stream stream);
        /// <summary>
        /// select record
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSimpleRecords?tableName={tableName}&start={start}&end={end}&from={from}&to={to}&fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        SimpleRecordResult GetSimpleRecords(string tableName, string fileName, string start, string end, string from, string to);
        /// <summary>
        /// delete one record
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteSimpleRecord?tableName={tableName}&fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
        OperResult DeleteSimpleRecord(string tableName, string fileName);
        /// <summary>
        /// 日供膳曲线
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="section">时间段(1小时)</param>
        [OperationContract]
        [WebGet(UriTemplate = "FactorySupplyCurve?startTime={startTime}&endTime={endTime}&section={section}&type={type}&stationName={stationName}",
            ResponseFormat = WebMessageFormat.Json)]
        Message FactorySupplyCurve(string startTime, string endTime, string section, string type, string stationName);

        /// <summary>
        /// 水厂日供膳摘要信息
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        [OperationContract]
        [WebGet(UriTemplate = "FactorySummaryInformation?startTime={startTime}&endTime={endTime}&stationName={stationName}",
            ResponseFormat = WebMessageFormat.Json)]
        Message FactorySummaryInformation(string startTime, string endTime, string stationName);

        /// <summary>
        /// 管网大用户日供膳量
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        [OperationContract]
        [WebGet(UriTemplate = "VillageSupply?startTime={startTime}&endTime={endTime}",
            ResponseFormat = WebMessageFormat.Json)]
        Message VillageSupply(string startTime, string endTime);

        /// <summary>
        /// 日总供膳曲线
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="section">时间段(1小时)</param>
        [OperationContract]
        [WebGet(UriTemplate = "TotalSupplyCurve?startTime={startTime}&endTime={endTime}&section={section}&type={type}",
            ResponseFormat = WebMessageFormat.Json)]
        Message TotalSupplyCurve(string startTime, string endTime, string section, string type);

        /// <summary>
        /// 日总供辟智要信息
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        [OperationContract]
        [WebGet(UriTemplate = "TotalSupplySummaryInformation?startTime={startTime}&endTime={endTime}",
            ResponseFormat = WebMessageFormat.Json)]
        Message TotalSupplySummaryInformation(string startTime, string endTime);




        /// <summary>
        /// 查询水厂成本
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="perT"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "FactoryCostResultSelect?year={year}&month={month}&perT={perT}",
            ResponseFormat = WebMessageFormat.Json)]
        List<FactoryCostResultItem> FactoryCostResultSelect(String year, String month, String perT);

        /// <summary>
        /// 保存水厂成本
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "FactoryCostResultReport?year={year}&month={month}&table={table}",
            ResponseFormat = WebMessageFormat.Json)]
        bool FactoryCostResultReport(String year, String month, String table);

        /// <summary>
        /// POST twin of FactoryCostResultReport. It uses the same path, and the two are told apart
        /// by HTTP method, so a GET with year, month and table in the query and a POST with a body
        /// both reach the cost save. Here the body comes in as a raw Stream, and reading and
        /// parsing it is up to the implementation. The bool result is written as a JSON literal.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "FactoryCostResultReport", Method="POST",
            ResponseFormat = WebMessageFormat.Json)]
        bool FactoryCostResultReportPost(Stream stream);

        /// <summary>
        /// 污水成本查询
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DirtyFactoryCostSelect?year={year}&month={month}", 
            ResponseFormat = WebMessageFormat.Json)]
        List<DirtyFactoryCostResultItem> DirtyFactoryCostSelect(String year, String month);

        /// <summary>
        /// 污水成本保存
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DirtyFactoryCostResultReport?year={year}&month={month}&table={table}",
            ResponseFormat = WebMessageFormat.Json)]
        bool DirtyFactoryCostResultReport(String year, String month, String table);

        /// <summary>
        /// POST twin of DirtyFactoryCostResultReport on the same path. It differs from the GET form
        /// only in taking the data from the raw request body instead of the year, month and table
        /// query values. It also returns a bool serialized as JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DirtyFactoryCostResultReport", Method="POST",
            ResponseFormat = WebMessageFormat.Json)]
        bool DirtyFactoryCostResultReportPost(Stream stream);

        /// <summary>
        /// 查询成本统计信息
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CostResultSelect?year={year}&month={month}", 
            ResponseFormat = WebMessageFormat.Json)]
        List<CostResultItem> CostResultSelect(String year, String month);


        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ExportToExcel?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportToExcel(String year, String month);

        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "ExportToExcel", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Stream ExportToExcelPost(Stream requestStream);


        /// <summary>
        /// 导出dirty excel
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DirtyFactoryExportToExcel?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Stream DirtyFactoryExportToExcel(String year, String month);


        /// <summary>
        /// 导出成本统计信息
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CostResultExportToExcel?year={year}&month={month}", ResponseFormat = WebMessageFormat.Json)]
        Stream CostResultExportToExcel(String year, String month);
    }
}
