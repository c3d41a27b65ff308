/*
 * Declares the service's HTTP interface as one WCF contract that maps each operation's URI
 * template and verb to a method. WCF's web dispatcher converts query values to the parameter types
 * and hands a POST body over either as a raw Stream or as one deserialized object. It then
 * serializes a typed result as JSON where ResponseFormat asks for it. Operations returning Message
 * or Stream give back a body the implementation builds, so ResponseFormat does not shape those.
 * Many paths are declared twice, a GET taking query values and a POST reading a body, and the
 * request verb picks which one runs. Two operations with the same verb and equivalent templates
 * stop the host from opening, so each new path needs a distinct template.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.ComponentModel;


namespace CityServer.SCADAServer
{
    /// <summary>
    /// The contract namespace sets the XML namespace used in metadata and message names. It plays
    /// no part in request paths, which come from each operation's template or, where none is given,
    /// from the method name.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {
        #region 系统服务
        /// <summary>
        /// Returns a raw Message, so the implementation writes the response body itself and
        /// ResponseFormat does not shape it. The f value arrives as a string, or as null when the
        /// query leaves it out.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scadaLayers?f={f}", ResponseFormat = WebMessageFormat.Json)]
        Message ScadaLayers(string f);

        /// <summary>
        /// scadaCodes binds as one query string, and any splitting into several codes happens in
        /// the implementation. This GET shares the realtimeData path with the POST that follows,
        /// and the HTTP verb decides which of the two runs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "realtimeData?f={f}&scadaCodes={scadaCodes}", ResponseFormat = WebMessageFormat.Json)]
        Message RealtimeData(string f, string scadaCodes);

        /// <summary>
        /// This is the POST form of realtimeData. The whole request body reaches the method
        /// unparsed as requestStream, so the input is not limited by URL length. No ResponseFormat
        /// is set because the Message result is written as it is built.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "realtimeData", Method = "POST")]
        Message RealtimeDataPost(Stream requestStream);

        /// <summary>
        /// Six query values bind by name, so their order in the URL does not matter. The time
        /// bounds and dilute stay strings, and their meaning is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "historyData?f={f}&scadaCodes={scadaCodes}&attNames={attNames}&startTime={startTime}&endTime={endTime}&dilute={dilute}", ResponseFormat = WebMessageFormat.Json)]
        Message HistoryData(string f, string scadaCodes, string attNames, string startTime, string endTime, string dilute);

        /// <summary>
        /// Binds one scadaCode query value, singular unlike realtimeData's scadaCodes. The Message
        /// result is returned unchanged.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scadaAttributes?f={f}&scadaCode={scadaCode}", ResponseFormat = WebMessageFormat.Json)]
        Message ScadaAttributes(string f, string scadaCode);

        /// <summary>
        /// No UriTemplate is given, so WCF builds the default one from the method name. The path is
        /// scadaFeatures, with the lower-case s as declared, and f and layerName become same-named
        /// query values.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message scadaFeatures(string f, string layerName);

        /// <summary>
        /// The typed list result is serialized to JSON by WCF. divisions is a single string whose
        /// format the implementation decides.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationDivision?divisions={divisions}", ResponseFormat = WebMessageFormat.Json)]
        List<StationDivision> GetStationDivision(string divisions);

        /// <summary>
        /// stationDivisionIDs is one query string, so any separator handling belongs to the
        /// implementation. The list of Station objects is serialized as JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationListByDivisionID?stationDivisionIDs={stationDivisionIDs}", ResponseFormat = WebMessageFormat.Json)]
        List<Station> GetStationListByDivisionID(string stationDivisionIDs);

        /// <summary>
        /// name is a path segment rather than a query value, so requests take the form
        /// GetGongYiTu/{name}. The Stream result is written as raw bytes, so ResponseFormat has no
        /// effect and the content type is whatever the implementation sets.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGongYiTu/{name}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetGongYiTu(string name);

        /// <summary>
        /// Returns a typed object serialized as JSON. sensorID and both times pass through as
        /// strings without parsing at the contract.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryScadaNew?sensorID={sensorID}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        HistoryScadaDataNew GetHistoryScadaNew(string sensorID, string startTime, string endTime);

        /// <summary>
        /// Has the same query shape as GetHistoryScadaNew but its own path and a different result
        /// type, HistoryScadaDataChange.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryScadaChange?sensorID={sensorID}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        HistoryScadaDataChange GetHistoryScadaChange(string sensorID, string startTime, string endTime);

        /// <summary>
        /// A bare WebGet with no template. The default template is the method name with all eleven
        /// parameters as same-named query values. They are all strings, so any left out arrive as
        /// null. The POST variant that follows reads its input from a body instead.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message AddMeteringArea(string creator, string areaCode, string areaName, string parentId, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage, string level);

        /// <summary>
        /// Shares the AddMeteringArea path with the GET before it. POST requests route here, and
        /// the body is handed over as an unparsed stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddMeteringArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddMeteringAreaPost(Stream requestStream);

        /// <summary>
        /// Default template with no parameters, so the path is simply GetMeteringArea.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetMeteringArea();

        /// <summary>
        /// A delete exposed over GET through the default template DeleteMeteringArea?id={id}. id
        /// stays a string, so checking it is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message DeleteMeteringArea(string id);

        /// <summary>
        /// The default template carries nine query values. Unlike AddMeteringArea it has no
        /// creator, parentId or level, and the POST operation that follows offers a body-based
        /// route to the same path.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message ModifyMeteringArea(string id, string areaCode, string areaName, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage);

        /// <summary>
        /// POST requests to ModifyMeteringArea land here with the body as an unparsed stream. The
        /// query-based ModifyMeteringArea is chosen only for GET requests.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ModifyMeteringArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ModifyMeteringAreaPost(Stream requestStream);

        /// <summary>
        /// Binds level and keyWord from the default query template, and either may be null when
        /// absent.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetDMAByKeyWord(string level, string keyWord);

        /// <summary>
        /// Parameterless default template, so the path is GetDMALevels.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetDMALevels();

        /// <summary>
        /// areaId is a string here, while several later DMA operations take an int areaID. The int
        /// forms fail the request on non-numeric text, but this one accepts any text.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetDMARelatedSensor(string areaId);

        /// <summary>
        /// Takes the same single areaId query value as GetDMARelatedSensor.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetDMANonRelatedSensor(string areaId);

        /// <summary>
        /// Four string query values come through the default template. minValue is not converted to
        /// a number at the contract level.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message AddDMASensorRelation(string areaId, string sensorId, string direction, string minValue);

        /// <summary>
        /// Takes one id string rather than the area and sensor pair passed to AddDMASensorRelation.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message DelDMASensorRelation(string id);

        /// <summary>
        /// Parameterless, so the path is GetDMAStationList.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetDMAStationList();

        /// <summary>
        /// stationIds is a single string, so any list parsing happens past the contract.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetDMASensorValues(string stationIds);

        //增加项目

        [OperationContract]
        [WebGet]
        Message NightMinFlowAnaly(string areaId, string stDate, string eDate, string stTime, string eTime);

        //查看该水表过去n天的用水量
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetSensorAccountList(string sensorID, string startTime, string endTime, string interval);

        /// <summary>
        /// 同步二次供水数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message SynSecWaterSupplyData();

        /// <summary>
        /// The query key is time, but it fills the parameter stationName because the template
        /// variable {stationName} does the binding. A client must send time=..., not
        /// stationName=.... WebInvoke with Method GET routes just as WebGet would.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDMACross?level={level}&time={stationName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAAreaDetail> GetDMACross(string level, string stationName);

        /// <summary>
        /// Uses the same time-to-stationName mapping as GetDMACross, adds completionStatus, and
        /// returns DMAAreaOverview items inside a Results wrapper.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDMAAreaOverview?level={level}&time={stationName}&completionStatus={completionStatus}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAAreaOverview> GetDMAAreaOverview(string level, string stationName, string completionStatus);

        /// <summary>
        /// Here the time key binds to a parameter actually named time, unlike the two operations
        /// before it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetLeakageCalculationData?level={level}&time={time}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAAreaDetail> GetLeakageCalculationData(string level, string time);

        /// <summary>
        /// areaIdList arrives as one string, and the result type matches GetLeakageCalculationData.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAreaLeakageCalculationData?areaIdList={areaIdList}&time={time}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAAreaDetail> GetAreaLeakageCalculationData(string areaIdList, string time);

        /// <summary>
        /// pageSize and pageIndex are ints, so non-numeric text fails conversion before the
        /// implementation runs. No paging bounds are enforced at the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAlarmList?pageSize={pageSize}&pageIndex={pageIndex}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMASensorInf> GetAlarmList(int pageSize, int pageIndex);

        /// <summary>
        /// The default template uses level, stationName and completionStatus as query keys.
        /// GetDMAAreaOverview instead reads stationName from a key called time.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetMeteringAreaDMA(string level, string stationName, string completionStatus);

        /// <summary>
        /// time again fills stationName. areaID is an int, so it must be numeric for the call to
        /// reach the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDMASensor?level={level}&time={stationName}&areaID={areaID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAAreaDetail> GetDMASensor(string level, string stationName, int areaID);

        /// <summary>
        /// Takes a single int areaID query value.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetDMANonHSensor?areaID={areaID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAAreaDetail> GetDMANonHSensor(int areaID);

        /// <summary>
        /// The query keys startTime and endTime bind to STm and ETm. areaID is a string here,
        /// unlike GetDMASensor's int.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RealTimeFlow?sensorID={sensorID}&startDate={startDate}&endDate={endDate}&startTime={STm}&endTime={ETm}&areaID={areaID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMASensorInf> RealTimeFlow(string sensorID, string startDate, string endDate, string STm, string ETm, string areaID);

        /// <summary>
        /// meteringAreaId is an int bound through the default query template, whereas
        /// DeleteMeteringArea takes a string id.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message DeleteMeteringAreaDMA(int meteringAreaId);

        /// <summary>
        /// The query key areaIDForSensor matches the int parameter name directly.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAreaSensorTypeByID?areaIDForSensor={areaIDForSensor}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SensorType> GetAreaSensorTypeByID(int areaIDForSensor);

        /// <summary>
        /// Default template in which areaId is an int while sensorId, SensorType and direction stay
        /// strings.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message AddDMASensorHRelation(int areaId, string sensorId, string SensorType, string direction);

        /// <summary>
        /// POST with a typed parameter, so the bare body is deserialized into a List of BindUser.
        /// No ResponseFormat is set, so the returned string uses the endpoint's default format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BindUserHistory")]
        string BindUserHistory(List<supportClasses.BindUser> binduser);

        /// <summary>
        /// The parameter names SensorID and areaID become the default query keys exactly as
        /// written, case included.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message DeleteDMASensorHRelation(string SensorID, string areaID);

        /// <summary>
        /// Two double query values that the query string converter parses, so a malformed number
        /// fails the call before dispatch.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message AddLeakageToArea(int areaId, double NFMControl, double NFMBackground);

        /// <summary>
        /// The query keys SDt, STm and ETm match the parameter names as spelled, and clients must
        /// use those keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "NightMinFlowAnal?areaId={areaId}&SDt={SDt}&STm={STm}&ETm={ETm}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMASensorInf> NightMinFlowAnal(string areaId, string SDt, string STm, string ETm);

        /// <summary>
        /// Takes a string areaId and a date range passed as strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AreaMinFlowAnal?areaId={areaId}&startDate={startDate}&endDate={endDate}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<DMASensorInf> AreaMinFlowAnal(string areaId, string startDate, string endDate);

        /// <summary>
        /// The result element type is the nested bindHistory type declared inside BindUser.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetBindUserHistory?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<supportClasses.BindUser.bindHistory> GetBindUserHistory(string startTime, string endTime);

        /// <summary>
        /// Uses the same int areaIDForSensor key as GetAreaSensorTypeByID, with StationDMA items in
        /// the result.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetStationListForTipDMA?areaIDForSensor={areaIDForSensor}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<StationDMA> GetStationListForTipDMA(int areaIDForSensor);

        /// <summary>
        /// Returns HistoryScadaData directly rather than inside a Results wrapper, serialized as
        /// JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryDMA?sensorID={sensorID}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        HistoryScadaData GetHistoryDMA(string sensorID, string startTime, string endTime);

        /// <summary>
        /// level is a string query value, and the result wraps plain strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaName?level={level}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetAreaName(string level);

        /// <summary>
        /// Takes the same level filter as GetAreaName but returns AreaAttachSensor items.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaListAttachSensor?level={level}", ResponseFormat = WebMessageFormat.Json)]
        Results<AreaAttachSensor> GetAreaListAttachSensor(string level);

        /// <summary>
        /// MapName is the only input, and the Message result is written unchanged.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CalculateArealineintersectPoints?MapName={MapName}", ResponseFormat = WebMessageFormat.Json)]
        Message CalculateArealineintersectPoints(string MapName);
        #endregion

        //用水量统计分析 历史数据
        #region 用水量统计分析相关数据无用

        [OperationContract]
        [WebGet(UriTemplate = "GetBalanceCalcShowData?areaName={areaName}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        Results<WATERSTATISTIC> GetBalanceCalcShowData(string areaName, string time);

        /// <summary>
        /// Five query values with int paging. GetWaterLeakage, GetWateMeterDeviation and
        /// GetOtherLosed share this exact shape and differ only in path and result type.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterSupply?areaName={areaName}&type={type}&time={time}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Results<WaterSupply> GetWaterSupply(string areaName, string type, string time, int pageSize, int pageIndex);

        /// <summary>
        /// Differs from its neighbours by taking billingType and meteringType in place of a single
        /// type value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterMeasure?areaName={areaName}&billingType={billingType}&meteringType={meteringType}&time={time}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Results<WaterMeasure> GetWaterMeasure(string areaName, string billingType, string meteringType, string time, int pageSize, int pageIndex);

        /// <summary>
        /// Has the same areaName, type, time and paging shape as GetWaterSupply.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWaterLeakage?areaName={areaName}&type={type}&time={time}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Results<WaterLeakage> GetWaterLeakage(string areaName, string type, string time, int pageSize, int pageIndex);

        /// <summary>
        /// The path keeps the spelling GetWateMeterDeviation, so clients must request it with that
        /// spelling.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWateMeterDeviation?areaName={areaName}&type={type}&time={time}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Results<WateMeterDeviation> GetWateMeterDeviation(string areaName, string type, string time, int pageSize, int pageIndex);

        /// <summary>
        /// The path is GetOtherLosed as spelled, with the same parameter shape as GetWaterSupply.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetOtherLosed?areaName={areaName}&type={type}&time={time}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Results<OtherLosed> GetOtherLosed(string areaName, string type, string time, int pageSize, int pageIndex);



        /// <summary>
        /// A parameterless GET with an explicit template that returns a Results of bool.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CalcBalanceRawData", ResponseFormat = WebMessageFormat.Json)]
        Results<bool> CalcBalanceRawData();

        /// <summary>
        /// A parameterless GET that returns a Results of bool, with the same shape as
        /// CalcBalanceRawData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "InsertInitStaticData", ResponseFormat = WebMessageFormat.Json)]
        Results<bool> InsertInitStaticData();

        /// <summary>
        /// A parameterless GET whose Results wrapper holds lists of strings, so the JSON nests
        /// arrays inside the result.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLineTableData", ResponseFormat = WebMessageFormat.Json)]
        Results<List<string>> GetLineTableData();

        /// <summary>
        /// The path keeps the spelling GetPonitModel and returns nested string lists like
        /// GetLineTableData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPonitModel", ResponseFormat = WebMessageFormat.Json)]
        Results<List<string>> GetPonitModel();

        /// <summary>
        /// Same nested string-list result as GetPonitModel, on the GetLineModel path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLineModel", ResponseFormat = WebMessageFormat.Json)]
        Results<List<string>> GetLineModel();

        /// <summary>
        /// The path keeps the spelling GetPonitTableData and has the same result shape as
        /// GetLineTableData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPonitTableData", ResponseFormat = WebMessageFormat.Json)]
        Results<List<string>> GetPonitTableData();

        /// <summary>
        /// 取GIS数据变更情况
        /// </summary>
        /// <param name="strMapName"></param>
        /// <param name="listTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetGISDataChanges?strMapName={strMapName}&listTime={listTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<GISFClsNums> GetGISDataChanges(string strMapName, string listTime);
        /// <summary>
        /// WriteXML
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "WriteXML", ResponseFormat = WebMessageFormat.Json)]
        Results<string> WriteXML();

        /// <summary>
        /// 取GIS员工工作量情况
        /// </summary>
        /// <param name="strMapName"></param>
        /// <param name="strFromTime"></param>
        /// <param name="strToTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStaffWorkload?strMapName={strMapName}&strUserName={strUserName}&strFromTime={strFromTime}&strToTime={strToTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<GISStaffWorkload> GetStaffWorkload(string strMapName, string strUserName, string strFromTime, string strToTime);

        /// <summary>
        /// 取冲突人员列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetUserList", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetUserList();

        #endregion

        //监视
        [OperationContract]
        [WebGet(UriTemplate = "GetTableMonitoringData", ResponseFormat = WebMessageFormat.Json)]
        Message GetTableMonitoringData();

        //泵站界面调度压力查询
        [OperationContract]
        [WebGet(UriTemplate = "GetPressureThreshold", ResponseFormat = WebMessageFormat.Json)]
        Message GetPressureThreshold();

        /// <summary>
        /// POST on UpdatePressureThreshold receives the raw body as a stream. The GET form that
        /// follows shares the path and takes a str query value instead.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePressureThreshold", Method = "POST")]
        Message UpdatePressureThresholdPost(Stream requestStream);

        /// <summary>
        /// The whole payload travels as one str query value, so it must be URL-encoded and its size
        /// is bounded by URL length. The POST form avoids both limits.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdatePressureThreshold?str={str}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdatePressureThreshold(string str);

        /// <summary>
        /// Takes six Boolean query values and an int userID. Each Boolean must be text the
        /// converter accepts, such as true or false, or the request fails. The result is
        /// TreeClassResult from the supportClasses namespace.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetStationClass?divisionFlag={divisionFlag}&stationTypeFlag={stationTypeFlag}&deptFlag={deptFlag}&attentionFlag={attentionFlag}&sensorTypeFlag={sensorTypeFlag}&dataKindFlag={dataKindFlag}&userID={userID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        supportClasses.TreeClassResult GetStationClass(Boolean divisionFlag, Boolean stationTypeFlag, Boolean deptFlag, Boolean attentionFlag, Boolean sensorTypeFlag, Boolean dataKindFlag, int userID);

        /// <summary>
        /// GroupName binds as one string, and the result holds StationDMA items.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetScadaStationList?GroupName={GroupName}", ResponseFormat = WebMessageFormat.Json)]
        Results<StationDMA> GetScadaStationList(string GroupName);

        /// <summary>
        /// All seven filter values are strings, userID included, so any splitting of id lists
        /// happens in the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetScadaRealTime?divisionIds={divisionIds}&stationIDs={stationIDs}&deptIds={deptIds}&userID={userID}&dataKindIds={dataKindIds}&sensorTypeIds={sensorTypeIds}&stationTypeIds={stationTypeIds}", ResponseFormat = WebMessageFormat.Json)]
        Results<ScadaStation> GetScadaRealTime(string divisionIds, string stationIDs, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string stationTypeIds);

        /// <summary>
        /// sensorIds, both times and zoom are all passed as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetScadaSensorHistory?sensorIds={sensorIds}&startTime={startTime}&endTime={endTime}&zoom={zoom}", ResponseFormat = WebMessageFormat.Json)]
        Results<HisSensorValue> GetScadaSensorHistory(string sensorIds, string startTime, string endTime, string zoom);

        /// <summary>
        /// Takes the same filters as GetScadaRealTime plus analysisDate. The template orders the
        /// keys differently from the parameters, which does no harm because binding is by name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetScadaSensorAnalysis?divisionIds={divisionIds}&stationIDs={stationIDs}&deptIds={deptIds}&userID={userID}&dataKindIds={dataKindIds}&sensorTypeIds={sensorTypeIds}&analysisDate={analysisDate}&stationTypeIds={stationTypeIds}", ResponseFormat = WebMessageFormat.Json)]
        Results<ScadaStationAnalysis> GetScadaSensorAnalysis(string divisionIds, string stationIDs, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string analysisDate, string stationTypeIds);

        /// <summary>
        /// Like GetScadaSensorAnalysis, but without the stationIDs and stationTypeIds filters.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetScadaSensorAnalysisTwoDays?divisionIds={divisionIds}&deptIds={deptIds}&userID={userID}&dataKindIds={dataKindIds}&sensorTypeIds={sensorTypeIds}&analysisDate={analysisDate}", ResponseFormat = WebMessageFormat.Json)]
        Results<SenorAnalysisTwoDay> GetScadaSensorAnalysisTwoDays(string divisionIds, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string analysisDate);

        //增加、取消关注站点
        [OperationContract]
        [WebInvoke(UriTemplate = "AddStationAttention?userID={userID}&stationID={stationID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> AddStationAttention(string userID, string stationID);

        /// <summary>
        /// Uses the same userID and stationID query keys as AddStationAttention and returns a
        /// Results of strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CancelStationAttention?userID={userID}&stationID={stationID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> CancelStationAttention(string userID, string stationID);

        //管理传感器
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertSensor?sensorID={sensorID}&sensorName={sensorName}&shortName={shortName}&stationID={stationID}&typeID={typeID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> InsertSensor(string sensorID, string sensorName, string shortName, string stationID, string typeID);

        /// <summary>
        /// sensorID is a single string despite the plural operation name. Whether it may carry
        /// several ids is decided by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteSensors?sensorID={sensorID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> DeleteSensors(string sensorID);

        /// <summary>
        /// Takes the same keys as InsertSensor plus XY, which is one string rather than two
        /// numbers.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditSensor?sensorID={sensorID}&sensorName={sensorName}&shortName={shortName}&stationID={stationID}&typeID={typeID}&XY={XY}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> EditSensor(string sensorID, string sensorName, string shortName, string stationID, string typeID, string XY);

        //管理站点
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertStation?divisionID={divisionID}&stationTypeID={stationTypeID}&stationNo={stationNo}&stationName={stationName}&address={address}&x={x}&y={y}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<int> InsertStation(string divisionID, string stationTypeID, string stationNo, string stationName, string address, string x, string y);

        /// <summary>
        /// Takes the same fields as InsertStation plus stationID. x and y stay strings, and the
        /// result carries ints.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditStation?stationID={stationID}&divisionID={divisionID}&stationTypeID={stationTypeID}&stationNo={stationNo}&stationName={stationName}&address={address}&x={x}&y={y}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<int> EditStation(string stationID, string divisionID, string stationTypeID, string stationNo, string stationName, string address, string x, string y);

        /// <summary>
        /// Takes a single stationID string and returns a Results of int.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteStation?stationID={stationID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<int> DeleteStation(string stationID);

        /// <summary>
        /// POST whose bare body is deserialized as one StationRole object.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "StationRoleManage", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<int> StationRoleManage(StationRole data);

        /// <summary>
        /// GroupIDs is a single string, and any splitting into ids happens in the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetStationRoleInfo?GroupIDs={GroupIDs}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<StationRoleItem> GetStationRoleInfo(string GroupIDs);

        /// <summary>
        /// Parameterless and returns GroupInfo items.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetGroupInfoList", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<GroupInfo> GetGroupInfoList();

        //添加方案
        [OperationContract]
        [WebInvoke(UriTemplate = "AddAlertProject", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<int> AddAlertProject(AlertProject alertProject);

        //删除方案
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteAlertProject?projectIDs={projectIDs}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<int> DeleteAlertProject(string projectIDs);

        //开启或关闭方案
        [OperationContract]
        [WebInvoke(UriTemplate = "ChangeUseAlertProject?projectID={projectID}&isUse={isUse}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<int> ChangeUseAlertProject(string projectID, int isUse);

        //取方案列表
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAlertProjectList?getValues={getValues}&alertID={alertID}&sensorID={sensorID}&stationID={stationID}&divisionID={divisionID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<AlertProject> GetAlertProjectList(Boolean getValues, string alertID, string sensorID, string stationID, string divisionID);

        //修改方案
        [OperationContract]
        [WebInvoke(UriTemplate = "EditAlertProject?prjectID={prjectID}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<int> EditAlertProject(AlertProject alertProject, int prjectID);

        //取当前报警信息
        [OperationContract]
        [WebInvoke(UriTemplate = "GetScadaAlertRealtime?userID={userID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SCADAAlertInfo> GetScadaAlertRealtime(string userID);

        //取历史报警信息
        [OperationContract]
        [WebInvoke(UriTemplate = "GetScadaAlertHistory?userID={userID}&timeFrom={timeFrom}&timeTo={timeTo}&dataKind={dataKind}&alertType={alertType}&sensors={sensors}&stations={stations}&divisionID={divisionID}&stationTypeID={stationTypeID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SCADAAlertInfo> GetScadaAlertHistory(string userID, string timeFrom, string timeTo, string dataKind, string alertType, string sensors, string stations, string divisionID, string stationTypeID);

        //报警信息切换生成报告
        [OperationContract]
        [WebInvoke(UriTemplate = "ChangeIsReport?sensorID={sensorID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        int ChangeIsReport(string sensorID);

        //取未确认报警列表
        [OperationContract]
        [WebInvoke(UriTemplate = "GetScadaAlertStastistics?userID={userID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<SCADAAlertStastistics> GetScadaAlertStastistics(string userID);


        #region 研究报告查询和编辑

        /// <summary>
        /// 根据Userid查询 研究报告查询
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CheckResearchRecordByOID?userId={userId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<ResearchRecord> CheckResearchRecordByOID(int userId);

        /// <summary>
        /// 根据专案的编号查询
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetWaterWorkRecordList?CaseNo={CaseNo}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<WaterWorkInfo> GetWaterWorkRecordList(string CaseNo);

        /// <summary>
        /// numbering and tableName are passed to the implementation as plain strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetResearchTable?numbering={numbering}&tableName={tableName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetResearchTable(string numbering, string tableName);

        /// <summary>
        /// 研究报告编辑
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        Message editResreachRecord(string numbering, string wcqk, string fieldName);

        /// <summary>
        /// 研究报告新增
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        Message addResreachRecord(string numbering, int userId);

        /// <summary>
        /// 研究报告删除
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        Message deleteResreachRecord(int id);

        /// <summary>
        /// 查询空字段
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetNullField?numbering={numbering}&tableName={tableName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<int> GetNullField(string numbering, string tableName);

        /// <summary>
        /// Uses the default template ChangeTiJiao?numbering={numbering} and returns a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message ChangeTiJiao(string numbering);

        /// <summary>
        /// Same single numbering value as ChangeTiJiao, on its own default path.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message ChangeWCZT(string numbering);

        /// <summary>
        /// The default template binds int scID plus numbering and tablename strings. scID must be
        /// numeric or the call fails before dispatch.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message ChangeWCZTBySCID(int scID, string numbering, string tablename);
        /// <summary>
        /// Binds an int ID through the default template.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message DeleteSCXX(int ID);
        /// <summary>
        /// Six values through the default template. departID and ID are ints, the rest are strings.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetDYBGEventInfo(int departID, string departName, int ID, string fullName, string numbering, string eventName);
        /// <summary>
        /// numbering and eventName are query values, and the result wraps strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "IsHaveEvent?numbering={numbering}&eventName={eventName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> IsHaveEvent(string numbering, string eventName);
        /// <summary>
        /// Takes one numbering value and returns a Results of strings, not a Stream, despite the
        /// name.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DownFile?numbering={numbering}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> DownFile(string numbering);

        #endregion

        #region 标绘管理
        /// <summary>
        /// queryJson carries a JSON document inside a query value, so it must be URL-encoded and
        /// fit within URL limits. Parsing it is up to the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddGraphicInfo?queryJson={queryJson}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<supportClasses.GraphicInfo> AddGraphicInfo(string queryJson);

        /// <summary>
        /// Uses the same queryJson-in-the-query convention through the default template.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message EditGraphicInfo(string queryJson);

        /// <summary>
        /// The ID is an int, so non-numeric text is rejected before the implementation runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetGraphicInfo?ID={ID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<supportClasses.GraphicInfo> GetGraphicInfo(int ID);

        /// <summary>
        /// Binds an int ID through the default template.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message DeleteGraphicInfo(int ID);
        #endregion

        #region DMA分区新接口
        /// <summary>
        /// The Description text can appear on the WCF web help page when that page is enabled.
        /// Routing and parameter binding ignore it.
        /// </summary>
        [Description("获取所有DMA分区列表")]
        [OperationContract]
        [WebGet(UriTemplate = "GetDMAreasTree", ResponseFormat = WebMessageFormat.Json)]
        Results<BaseDMAreaItem> GetDMAreasTree();

        /// <summary>
        /// Takes a tableName string and an int id and returns a Status object.
        /// </summary>
        [Description("删除DMA及其子分区")]
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteDMATree?tableName={tableName}&id={id}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status DeleteDMATree(string tableName, int id);

        /// <summary>
        /// Both id and parentId are ints, so non-numeric values fail before the implementation
        /// runs.
        /// </summary>
        [Description("移动区域至目的分区")]
        [OperationContract]
        [WebInvoke(UriTemplate = "MoveAreaToNewArea?tableName={tableName}&id={id}&parentId={parentId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status MoveAreaToNewArea(string tableName, int id, int parentId);

        /// <summary>
        /// Parameterless and returns the same BaseDMAreaItem type as GetDMAreasTree.
        /// </summary>
        [Description("获取最小DMA分区列表")]
        [OperationContract]
        [WebGet(UriTemplate = "GetPriorDMAreas", ResponseFormat = WebMessageFormat.Json)]
        Results<BaseDMAreaItem> GetPriorDMAreas();

        /// <summary>
        /// The POST body arrives as an unparsed Stream named s, and the Status result is serialized
        /// as JSON.
        /// </summary>
        [Description("水平衡录入")]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WaterBalanceEntry", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status WaterBalanceEntryPost(Stream s);

        /// <summary>
        /// The month bounds and areaId are all strings.
        /// </summary>
        [Description("DMA运营总览服务")]
        [OperationContract]
        [WebGet(UriTemplate = "GetDMAOperOverView?stmonth={stmonth}&endmonth={endmonth}&areaId={areaId}", ResponseFormat = WebMessageFormat.Json)]
        Results<DMAOperOverview> GetDMAOperOverView(string stmonth, string endmonth, string areaId);

        /// <summary>
        /// Takes areaId with sttime and endtime strings and returns PressureMap items.
        /// </summary>
        [Description("DMA运营分区压力曲线 | 入口压力, 最不利点压力, 最低压力")]
        [OperationContract]
        [WebGet(UriTemplate = "GetDMAOperPressureMap?areaId={areaId}&sttime={sttime}&endtime={endtime}", ResponseFormat = WebMessageFormat.Json)]
        Results<PressureMap> GetDMAOperPressureMap(string areaId, string sttime, string endtime);

        /// <summary>
        /// Takes areaId and a month range as strings and returns SensorValue items.
        /// </summary>
        [Description("DMA运营分区最不利点压力合格率，按月统计")]
        [OperationContract]
        [WebGet(UriTemplate = "GetWeakPressurePassedRate?areaId={areaId}&stmonth={stmonth}&endmonth={endmonth}", ResponseFormat = WebMessageFormat.Json)]
        Results<SensorValue> GetWeakPressurePassedRate(string areaId, string stmonth, string endmonth);

        /// <summary>
        /// The result nests a generic StatItem of SensorValue inside Results, so the JSON has two
        /// levels of wrapping.
        /// </summary>
        [Description("DMA运营分区日累计用量，默认查询当月每天的累计用量")]
        [OperationContract]
        [WebGet(UriTemplate = "GetDayAccumulateFlow?areaId={areaId}&stdate={stdate}&enddate={enddate}", ResponseFormat = WebMessageFormat.Json)]
        Results<StatItem<SensorValue>> GetDayAccumulateFlow(string areaId, string stdate, string enddate);

        /// <summary>
        /// Uses the same areaId and date keys as GetDayAccumulateFlow but returns flat SensorValue
        /// items.
        /// </summary>
        [Description("DMA运营分区历史用量,默认取一周")]
        [OperationContract]
        [WebGet(UriTemplate = "GetDMAHistoryFlow?areaId={areaId}&stdate={stdate}&enddate={enddate}", ResponseFormat = WebMessageFormat.Json)]
        Results<SensorValue> GetDMAHistoryFlow(string areaId, string stdate, string enddate);

        /// <summary>
        /// Returns WaterMeter items for an area and a date range.
        /// </summary>
        [Description("获取DMA运营分区异常水表,默认取当月")]
        [OperationContract]
        [WebGet(UriTemplate = "GetAbnormalMeters?areaId={areaId}&stdate={stdate}&enddate={enddate}", ResponseFormat = WebMessageFormat.Json)]
        Results<WaterMeter> GetAbnormalMeters(string areaId, string stdate, string enddate);

        /// <summary>
        /// Reuses the WATERSTATISTIC item type that GetBalanceCalcShowData also returns.
        /// </summary>
        [Description("获取DMA运营分区水平衡分析参数,默认取当月")]
        [OperationContract]
        [WebGet(UriTemplate = "GetDMAWaterBalance?areaId={areaId}&stdate={stdate}&enddate={enddate}", ResponseFormat = WebMessageFormat.Json)]
        Results<WATERSTATISTIC> GetDMAWaterBalance(string areaId, string stdate, string enddate);

        /// <summary>
        /// Has the same StatItem of SensorValue result shape as GetDayAccumulateFlow.
        /// </summary>
        [Description("夜间最小流量,默认取当月")]
        [OperationContract]
        [WebGet(UriTemplate = "GetNightMinFlow?areaId={areaId}&stdate={stdate}&enddate={enddate}", ResponseFormat = WebMessageFormat.Json)]
        Results<StatItem<SensorValue>> GetNightMinFlow(string areaId, string stdate, string enddate);

        /// <summary>
        /// The template lists type first while the parameter list puts it last. Binding is by name,
        /// so both orders work. No areaId is taken.
        /// </summary>
        [Description("DMA异常报警信息-压力/最小流量异常，默认取当月")]
        [OperationContract]
        [WebGet(UriTemplate = "GetAlarmInfo?type={type}&stdate={stdate}&enddate={enddate}", ResponseFormat = WebMessageFormat.Json)]
        Results<AbnormalAlarm> GetAlarmInfo(string stdate, string enddate, string type);

        /// <summary>
        /// Six comment fields arrive as query values through the default template, so comment text
        /// must be URL-encoded.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message PostComment(string areaId, string reportTime, string commentText, string commentTime, string commentName, string commentId);

        /// <summary>
        /// start and limit are strings, so turning them into an offset and a count happens in the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetComment?areaId={areaId}&reportTime={reportTime}&start={start}&limit={limit}", ResponseFormat = WebMessageFormat.Json)]
        Results<CommentItem> GetComment(string areaId, string reportTime, string start, string limit);
        #endregion

        #region 加压泵站
        /// <summary>
        /// userId is an int query value, and the result holds BasePumpStation items.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetBasePumpStationList?userId={userId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<BasePumpStation> GetBasePumpStationList(int userId);

        /// <summary>
        /// dtuCode binds through the default template.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpStationRunByCode(string dtuCode);

        /// <summary>
        /// The default template binds dtuCode and the date range as strings, with int paging
        /// values.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpCollectDataList(string dtuCode, string dateFrom, string dateTo, int pageSize, int pageIndex);

        /// <summary>
        /// Takes dtuCode and a date range as strings.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpStationPressChartData(string dtuCode, string dateFrom, string dateTo);

        /// <summary>
        /// The POST body is a raw Stream. The fully qualified System.IO.Stream is the same type as
        /// Stream elsewhere in the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPumpStation", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddPumpStationPost(System.IO.Stream requestStream);

        /// <summary>
        /// Same input and result types as AddPumpStationPost, on the EditPumpStation path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditPumpStation", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message EditPumpStationPost(System.IO.Stream requestStream);

        /// <summary>
        /// A delete over GET keyed by the dtuCode string.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message DeletePumpStation(string dtuCode);

        /// <summary>
        /// dtuCode binds through the default template.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetMainPumpStationInfo(string dtuCode);

        /// <summary>
        /// Parameterless, so the path is GetAvailableDtuList.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetAvailableDtuList();

        /// <summary>
        /// Parameterless, so the path is GetPumpUserList.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpUserList();
        #endregion

        #region 水表传感器挂接

        /// <summary>
        /// The POST body is deserialized into a List of BindUserToAreaValue. The parameter shares
        /// the method's name, which C# allows.
        /// </summary>
        [Description("将水表挂接到分区")]
        [OperationContract]
        [WebInvoke(UriTemplate = "BindUserToArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status BindUserToArea(List<supportClasses.BindUserToAreaValue> BindUserToArea);
        /// <summary>
        /// Takes an int areaID and a string sensorID from the query and returns a Status.
        /// </summary>
        [Description("将分区的传感器解绑")]
        [OperationContract]
        [WebInvoke(UriTemplate = "unBindSensorToArea?areaID={areaID}&sensorID={sensorID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status unBindSensorToArea(int areaID, string sensorID);
        /// <summary>
        /// The POST body is deserialized into a List of BindSensor.
        /// </summary>
        [Description("将传感器挂接挂接到分区")]
        [OperationContract]
        [WebInvoke(UriTemplate = "BindSensorToArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status BindSensorToArea(List<supportClasses.BindSensor> bindsensor);

        /// <summary>
        /// Ten query values. pageNumber, pageSize, id, userID and AreaID are ints and must convert,
        /// while the rest, isPage included, stay strings.
        /// </summary>
        [Description("查询水表挂接")]
        [OperationContract]
        [WebInvoke(UriTemplate = "queryBindUser?pageNumber={pageNumber}&pageSize={pageSize}&queryState={queryState}&id={id}&userID={userID}&AreaID={AreaID}&queryInfo={queryInfo}&area={area}&areaInfo={areaInfo}&isPage={isPage}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<supportClasses.BindUserToArea> queryBindUser(int pageNumber, int pageSize, string queryState, int id, int userID, int AreaID, string queryInfo, string area, string areaInfo, string isPage);

        /// <summary>
        /// SensorID is an int here, while most other operations take sensor ids as strings.
        /// </summary>
        [Description("查询传感器挂接")]
        [OperationContract]
        [WebInvoke(UriTemplate = "queryBindSensor?pageNumber={pageNumber}&pageSize={pageSize}&queryState={queryState}&SensorID={SensorID}&queryContent={queryContent}&Type={Type}&AreaID={AreaID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<supportClasses.BindSensorToArea> queryBindSensor(int pageNumber, int pageSize, string queryState, int SensorID, string queryContent, string Type, int AreaID);

        /// <summary>
        /// Same parameters and keys as queryBindSensor, but the result holds BindUserToAreaID
        /// items.
        /// </summary>
        [Description("查询未挂接水表id")]
        [OperationContract]
        [WebInvoke(UriTemplate = "queryBindUserID?pageNumber={pageNumber}&pageSize={pageSize}&queryState={queryState}&SensorID={SensorID}&queryContent={queryContent}&Type={Type}&AreaID={AreaID}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<supportClasses.BindUserToAreaID> queryBindUserID(int pageNumber, int pageSize, string queryState, int SensorID, string queryContent, string Type, int AreaID);

        #endregion

        #region 站点拓扑图
        /// <summary>
        /// scales is one query string. The POST form that follows moves the payload into the body.
        /// </summary>
        [OperationContract]
        [WebGet]
        Message SetStationScale(string scales);

        /// <summary>
        /// No ResponseFormat is set, and the Message result is written as the implementation builds
        /// it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetStationScale", Method = "POST")]
        Message SetStationScalePost(Stream requestStream);
        #endregion

        #region 评论点赞功能
        /// <summary>
        /// The POST body is deserialized as one DMAPostFabulous object.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "PostFabulous", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status PostFabulous(supportClasses.DMAPostFabulous DMAFabulous);

        /// <summary>
        /// Takes three string query keys whose capitalised names must be matched.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFabulous?ReportTime={ReportTime}&AreaId={AreaId}&CommentId={CommentId}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<supportClasses.DMAGetFabulous> GetFabulous(string ReportTime, string AreaId, string CommentId);
        #endregion

        #region 水表信息
        /// <summary>
        /// Takes an int id with int paging values.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "HandleWaterMeterInfo?id={id}&pageNumber={pageNumber}&pageSize={pageSize}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<supportClasses.WaterMeterInfo> HandleWaterMeterInfo(int id, int pageNumber, int pageSize);
        #endregion

        #region 工艺图服务
        /// <summary>
        /// groupId and stationID are strings, and the typed list of ProcessData is serialized as
        /// JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "process?groupId={groupId}&stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        List<ProcessData> GetProcess(string groupId, string stationID);

        /// <summary>
        /// Reads a raw POST body on process/add and returns a bool serialized as JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "process/add", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        bool AddProcess(Stream stream);

        /// <summary>
        /// Uses the same stream input and bool result as AddProcess, on process/modify.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "process/modify", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        bool ModifyProcess(Stream stream);

        /// <summary>
        /// Uses the same stream input and bool result as AddProcess, on process/move.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "process/move", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        bool MoveProcess(Stream stream);

        /// <summary>
        /// Deletion is a GET with id in the query on the process/delete path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "process/delete?id={id}", ResponseFormat = WebMessageFormat.Json)]
        bool DeleteProcess(string id);
        #endregion

        #region 格栅方案服务
        /// <summary>
        /// groupId is a single string, and the result is a list of GridData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "gridscheme?groupId={groupId}", ResponseFormat = WebMessageFormat.Json)]
        List<GridData> GetGridScheme(string groupId);

        /// <summary>
        /// name is a path segment. A GET to gridscheme/delete still reaches DeleteGridScheme,
        /// because WCF prefers a literal segment over a variable.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "gridscheme/{name}", ResponseFormat = WebMessageFormat.Json)]
        GridData GetGridSchemeByName(string name);

        /// <summary>
        /// POST on gridscheme/add reads a raw body and returns a bool.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "gridscheme/add", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        bool AddGridScheme(Stream stream);

        /// <summary>
        /// Same stream input and bool result as AddGridScheme, on gridscheme/modify.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "gridscheme/modify", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        bool ModifyGridScheme(Stream stream);

        /// <summary>
        /// Same stream input and bool result as AddGridScheme, on gridscheme/move.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "gridscheme/move", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        bool MoveGridScheme(Stream stream);

        /// <summary>
        /// A GET with id in the query. Its literal delete segment wins over gridscheme/{name} when
        /// matching.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "gridscheme/delete?id={id}", ResponseFormat = WebMessageFormat.Json)]
        bool DeleteGridScheme(string id);
        #endregion

        #region SCADA服务
        /// <summary>
        /// Parameterless and returns a list of OptionData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/stationtype/options", ResponseFormat = WebMessageFormat.Json)]
        List<OptionData> StationTypeOptions();

        /// <summary>
        /// stationTypeId filters the options as a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/station/options?stationTypeId={stationTypeId}", ResponseFormat = WebMessageFormat.Json)]
        List<OptionData> StationOptions(string stationTypeId);

        /// <summary>
        /// stationId is a string query value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/sensortype/options?stationId={stationId}", ResponseFormat = WebMessageFormat.Json)]
        List<OptionData> SensorTypeOptions(string stationId);

        /// <summary>
        /// Takes stationId and sensorTypeId, both strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/sensor/options?stationId={stationId}&sensorTypeId={sensorTypeId}", ResponseFormat = WebMessageFormat.Json)]
        List<OptionData> SensorOptions(string stationId, string sensorTypeId);

        /// <summary>
        /// No Method is given, so WebInvoke defaults to POST. The body arrives as a Stream, and the
        /// result is a list of RealtimeData.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "scada/sensor/realtime", ResponseFormat = WebMessageFormat.Json)]
        List<RealtimeData> SensorRealtime(Stream stream);

        /// <summary>
        /// Returns a single ScadaState object serialized as JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/state", ResponseFormat = WebMessageFormat.Json)]
        ScadaState GetScadaState();

        /// <summary>
        /// Parameterless on scada/pump, returning a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/pump", ResponseFormat = WebMessageFormat.Json)]
        Message PumpMonitor();

        /// <summary>
        /// Parameterless on scada/boosterList, returning a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/boosterList", ResponseFormat = WebMessageFormat.Json)]
        Message GetBoosterAreaList();

        /// <summary>
        /// area, name and type are strings, and the result is a list of Booster.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/boosterMonitor?area={area}&name={name}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        List<Booster> GetBoosterList(string area, string name, string type);

        /// <summary>
        /// Takes start and end times as strings and returns AlarmCount items.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/alarmAnalysis?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<AlarmCount> GetCurrentAlarmAnalysis(string startTime, string endTime);

        /// <summary>
        /// pageIndex has a C# default of 1, but WCF binds every parameter from the request, so that
        /// default serves only direct C# callers and not HTTP requests.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/flowMonitor?area={area}&name={name}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Results<FlowMonitorItem> FlowMonitor(string area, string name, int pageSize, int pageIndex = 1);

        /// <summary>
        /// Takes area and name as strings and returns a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/waterQualityMonitor?area={area}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        Message WaterQualityMonitor(string area, string name);

        /// <summary>
        /// sensorTypes and stationTypes are single strings, so any splitting happens in the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/pressureMonitor?area={area}&name={name}&sensorTypes={sensorTypes}&stationTypes={stationTypes}", ResponseFormat = WebMessageFormat.Json)]
        Message PressureMonitor(string area, string name, string sensorTypes, string stationTypes);


        /// <summary>
        /// Four string filters, returning DailyWaterSupply items.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDailyWaterSupply?stationTypes={stationTypes}&sensorTypes={sensorTypes}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<DailyWaterSupply> GetDailyWaterSupply(string stationTypes, string sensorTypes, string startTime, string endTime);

        /// <summary>
        /// Same filters as GetDailyWaterSupply, but the result is TimeValue items.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getMonthSupplyWater?stationTypes={stationTypes}&sensorTypes={sensorTypes}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<TimeValue> GetMonthSupplyWater(string stationTypes, string sensorTypes, string startTime, string endTime);

        /// <summary>
        /// Returns one StationVO object for a stationID string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/station?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        StationVO GetStationData(string stationID);

        /// <summary>
        /// Takes stationTypes and sensorTypes strings and returns FactoryMonitor items.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/getFactoryMonitorData?stationTypes={stationTypes}&sensorTypes={sensorTypes}", ResponseFormat = WebMessageFormat.Json)]
        Results<FactoryMonitor> GetFactoryMonitorData(string stationTypes, string sensorTypes);

        /// <summary>
        /// Six strings. list is one string, and the limits and delay are not parsed as numbers at
        /// the contract.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/updateSensorLimit?type={type}&list={list}&uplimit={uplimit}&lowlimit={lowlimit}&delay={delay}&mutation={mutation}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status UpdateSensorLimit(string type, string list, string uplimit, string lowlimit, string delay, string mutation);

        /// <summary>
        /// Parameterless and returns SensorTypeData items.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/getSensorTypeList", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<SensorTypeData> GetSensorTypeList();

        /// <summary>
        /// Parameterless and returns SSensors items.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/getStationSensors", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<SSensors> GetStationSensors();

        /// <summary>
        /// Same SSensors result type as GetStationSensors, on its own path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/getSensorTypeSensors", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<SSensors> GetSensorTypeSensors();

        /// <summary>
        /// The template orders the keys differently from the parameters, which is harmless with
        /// name binding. pageSize and pageIndex are ints.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/getRemoteMeterMonitorData?area={area}&filter={filter}&pageSize={pageSize}&pageIndex={pageIndex}&sensorTypes={sensorTypes}&stationTypes={stationTypes}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<RemoteMeterMonitorItem> GetRemoteMeterMonitorData(string area, string filter, string sensorTypes, string stationTypes, int pageSize, int pageIndex);

        /// <summary>
        /// stationNames and sensorNames are each a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/getSensors?stationNames={stationNames}&sensorNames={sensorNames}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<string> GetSensors(string stationNames, string sensorNames);
        #endregion

        #region 事件报警
        /// <summary>
        /// A parameterless GET that returns a Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncScada_PS", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SyncScada_PS();

        /// <summary>
        /// Same parameterless Status shape as SyncScada_PS.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncScada_KT", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status SyncScada_KT();

        /// <summary>
        /// stationTypeID is a string, and the result is a list of Station_TELBETRA.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationList_TELBETRA?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        List<Station_TELBETRA> GetStationList_TELBETRA(string stationTypeID);
        #endregion

        #region 第三方数据库数据
        /// <summary>
        /// 获取KingScada实时数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetKingScadaTags", ResponseFormat = WebMessageFormat.Json)]
        [ParameOperatorBehavior]
        Lawer.Results<MELRIMEX.BrkTagBasicInfo> GetKingScadaTags();

        /// <summary>
        /// 获取KingScada实时数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetKingScadaTagsRealTimeDatas?tagIds={tagIds}", ResponseFormat = WebMessageFormat.Json)]
        [ParameOperatorBehavior]
        Lawer.Results<BrkTagDataKing> GetKingScadaTagsRealTimeDatas(string tagIds);

        /// <summary>
        /// 获取KingScada实时数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetKingScadaTagsRealTimeDatasByTagNames?tagNames={tagNames}", ResponseFormat = WebMessageFormat.Json)]
        [ParameOperatorBehavior]
        Lawer.Results<BrkTagDataKing> GetKingScadaTagsRealTimeDatasByTagNames(string tagNames);

        /// <summary>
        /// Seven values with int paging, and sensorID is a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "xyscada/currentAlarmList?stationTypeName={stationTypeName}&stationName={stationName}&sensorID={sensorID}&startTime={startTime}&endTime={endTime}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Results<AlarmData> GetXyCurrentAlarmList(string stationTypeName, string stationName, string sensorID, string startTime, string endTime, int pageSize, int pageIndex);

        /// <summary>
        /// isReceive is an int, so it must be numeric for the call to reach the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "xyscada/editSensorInfo?sensorID={sensorID}&isReceive={isReceive}", ResponseFormat = WebMessageFormat.Json)]
        Message editSensorInfo(string sensorID, int isReceive);

        /// <summary>
        /// 取得站点运维日供水量
        /// </summary>
        /// <returns>供水量",
        ///          "上日指针值",
        ///          "本日末指针值"</returns>
        /// <param name="stationTypeName">站点类型</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="waterSensorNames">水厂供水量传感器</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationDailySupply?stationTypeName={stationTypeName}&stationName={stationName}&waterSensorNames={waterSensorNames}", ResponseFormat = WebMessageFormat.Json)]
        [ParameOperatorBehavior]
        Dictionary<string, double> GetStationDailySupply(string stationTypeName, string stationName, string waterSensorNames);

        /// <summary>
        /// 获取站点当前日供水量
        /// </summary>
        /// <param name="stationTypeName">工厂类型</param>
        /// <param name="stationName">工厂名称</param>
        /// <param name="waterSensorNames">水厂供水量传感器</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationCurrentDaySupply?stationTypeName={stationTypeName}&stationName={stationName}&waterSensorNames={waterSensorNames}", ResponseFormat = WebMessageFormat.Json)]
        [ParameOperatorBehavior]
        double GetStationCurrentDaySupply(string stationTypeName, string stationName, string waterSensorNames);

        /// <summary>
        /// 取得关键站点实时数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationRealKeySensors?stationTypeName={stationTypeName}&stationName={stationName}", ResponseFormat = WebMessageFormat.Json)]
        [ParameOperatorBehavior]
        List<SensorInfo> GetStationRealKeySensors(string stationTypeName, string stationName);

        /// <summary>
        /// Binds two int query values, a and b, and returns a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "abc?a={a}&b={b}", ResponseFormat = WebMessageFormat.Json)]
        Message abc(int a, int b);
        #endregion

        #region 新的实时界面
        /// <summary>
        /// 实时界面-浮窗首次加载
        /// </summary>
        /// <param name="stationID"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealTimeScadaForTip?stationID={stationID}&userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.RealTimeScadaData GetRealTimeScadaForTip(string stationID, string userId);

        /// <summary>
        /// 实时界面-浮窗首次加载
        /// </summary>
        /// <param name="stationID"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealTimeScadaForTipGzip?stationID={stationID}&userId={userId}")]
        Stream GetRealTimeScadaForTipGzip(string stationID, string userId);

        /// <summary>
        /// POST on GetRealTimeScadaForTip shares the GET's path, reads its input from the body, and
        /// returns the same RealTimeScadaData type.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRealTimeScadaForTip", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.RealTimeScadaData GetRealTimeScadaForTipPost(Stream requestStream);

        /// <summary>
        /// 更新实时界面-浮窗历史数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealTimeScadaAll?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.RealTimeScadaData GetRealTimeScadaAll(string stationID);

        /// <summary>
        /// 更新实时界面-浮窗历史数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetRealTimeScadaAll", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.RealTimeScadaData GetRealTimeScadaAllPost(Stream requestStream);

        /// <summary>
        /// 取船舶报警数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStaionListForCompany?stationIDs={stationIDs}", ResponseFormat = WebMessageFormat.Json)]
        List<Station> GetStaionListForCompany(string stationIDs);
        /// <summary>
        /// 实时界面-浮窗首次加载
        /// </summary>
        /// <param name="stationID"></param>
        /// <param name="sensorIDs"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealTimeScadaAllForCompany?stationID={stationID}&sensorIDs={sensorIDs}", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.RealTimeScadaData GetRealTimeScadaAllForCompany(string stationID, string sensorIDs);
        /// <summary>
        /// 更新实时界面-浮窗历史数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealTimeScadaForTipForCompany?strIDs={strIDs}", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.RealTimeScadaData GetRealTimeScadaForTipForCompany(string strIDs);

        /// <summary>
        /// The query key stationIDS keeps its capital S to match the parameter name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetAllRealTimeScadaByStations?stationIDS={stationIDS}", ResponseFormat = WebMessageFormat.Json)]
        RealTimeStationScadaData GetAllRealTimeScadaByStations(string stationIDS);

        #endregion

        #region 新的实时界面-接口
        #endregion

        #region 实时界面相关接口
        /// <summary>
        /// types is one string, and the result is a list of StationType.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationType?types={types}", ResponseFormat = WebMessageFormat.Json)]
        List<StationType> GetStationType(string types);

        /// <summary>
        /// stationTypeID is a string, and the list of Station is serialized as JSON.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationList?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        List<Station> GetStationList(string stationTypeID);
        #endregion 实时界面相关接口

        #region 关注接口
        /// <summary>
        /// The path carries a follows/ prefix, and userID is a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "follows/GetFollowingList?userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        List<Station> GetFollowingList(string userID);

        /// <summary>
        /// The verb is POST, but userID and stationID both come from the query string. No parameter
        /// is left to bind the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "follows/follow?userID={userID}&stationID={stationID}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status AddFollow(string userID, string stationID);

        /// <summary>
        /// The template puts stationID before userID. Binding by name still matches each to its
        /// parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "follows/unfollow?stationID={stationID}&userID={userID}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Status UnFollow(string userID, string stationID);
        #endregion 关注接口

        #region 厂站关系接口
        /// <summary>
        /// Returns a raw Stream with no ResponseFormat, so the bytes and their content type are set
        /// by the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationListGzip?stationTypeID={stationTypeID}")]
        Stream GetStationListGzip(string stationTypeID);
        #endregion 厂站关系接口

        #region 市政接口
        /// <summary>
        /// 市政-浮窗获取大数据
        /// </summary>
        /// <param name="stationTypeName">类别名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealtimeScadaDataByStationTypeName?stationTypeName={stationTypeName}", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.StationScadaData GetRealtimeScadaDataByStationTypeName(string stationTypeName);

        /// <summary>
        /// 市政-浮窗获取大数据
        /// </summary>
        /// <param name="stationTypeName">类别名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetRealtimeScadaDataByStationTypeNames?stationTypeName={stationTypeName}", ResponseFormat = WebMessageFormat.Json)]
        DataTypes.StationScadaData GetRealtimeScadaDataByStationTypeNames(string stationTypeName);
        #endregion 市政接口

        #region 新的报表 
        //获取工厂供水量
        [OperationContract]
        [WebGet(UriTemplate = "getFactoryWaterSupply?type={type}&stationID={stationID}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetFactoryWaterSupply(string type, string stationID, string startTime, string endTime);

        /// <summary>
        /// The path keeps the spelling getFactoryMontiorData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFactoryMontiorData", ResponseFormat = WebMessageFormat.Json)]
        Message GetFactoryMontiorData();

        /// <summary>
        /// The return type is written with its full System.ServiceModel.Channels name and is the
        /// same Message type as elsewhere.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFactoryMajorData?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetFactoryMajorData(string stationID);

        /// <summary>
        /// Takes a single sensorID and returns a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getSensorLimitValues?sensorID={sensorID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetSensorLimitValues(string sensorID);

        /// <summary>
        /// The GET form takes both sensorIDs and sensorLimits in the query. The POST that follows
        /// shares the path, keeps sensorIDs in the query, and reads the rest from the body.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "setSensorLimitValues?sensorIDs={sensorIDs}&sensorLimits={sensorLimits}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message SetSensorLimitValues(string sensorIDs, string sensorLimits);

        /// <summary>
        /// Mixes a query value with a body. sensorIDs binds from the template, and the Stream
        /// receives the raw body, which WCF allows because the Stream is the only body parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "setSensorLimitValues?sensorIDs={sensorIDs}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SetSensorLimitValuesPost(string sensorIDs, Stream requestStream);
        #endregion

        #region 2015-05-22
        /// <summary>
        /// hasDisable is a bool, so text the converter cannot read as a boolean fails the request.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getStationSensorData?stationTypeID={stationTypeID}&hasDisable={hasDisable}", ResponseFormat = WebMessageFormat.Json)]
        Message GetStationSensorData(string stationTypeID, bool hasDisable);

        /// <summary>
        /// sensorTypeID is a string and the result is a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getSensorTypeSensorData?sensorTypeID={sensorTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Message GetSensorTypeSensorData(string sensorTypeID);
        #endregion

        #region 2015-06-18
        /// <summary>
        /// Three string query values, sensorIDs among them.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getReportData?stationName={stationName}&date={date}&sensorIDs={sensorIDs}", ResponseFormat = WebMessageFormat.Json)]
        Message GetReportData(string stationName, string date, string sensorIDs);

        /// <summary>
        /// Six float query values, each of which must parse as a number or the call fails before
        /// dispatch.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "saveReportData?stationName={stationName}&date={date}&csl={csl}&hdzl={hdzl}&zmdhdzl={zmdhdzl}&csltz={csltz}&hdltz={hdltz}&dshdl={dshdl}", ResponseFormat = WebMessageFormat.Json)]
        Message SaveReportData(string stationName, string date, float csl, float hdzl, float zmdhdzl, float csltz, float hdltz, float dshdl);
        #endregion

        #region 2015-06-22
        /// <summary>
        /// Takes a single time string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDailyWaterData?time={time}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDailyWaterData(string time);

        /// <summary>
        /// Eight strings, diffHour included, none parsed at the contract.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterSupplyData?type={type}&stationName={stationName}&stationTypeName={stationTypeName}&sensorTypeName={sensorTypeName}&sensorName={sensorName}&startTime={startTime}&endTime={endTime}&diffHour={diffHour}", ResponseFormat = WebMessageFormat.Json)]
        Message GetWaterSupplyData(string type, string stationName, string stationTypeName, string sensorTypeName, string sensorName, string startTime, string endTime, string diffHour);

        /// <summary>
        /// Three name lists, each passed as a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFlowToday?stationNames={stationNames}&sensorTypeNames={sensorTypeNames}&stationTypeNames={stationTypeNames}", ResponseFormat = WebMessageFormat.Json)]
        Message GetFlowToday(string stationNames, string sensorTypeNames, string stationTypeNames);

        /// <summary>
        /// Same keys as GetFlowToday plus stime and etime.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFlowTodays?stationNames={stationNames}&sensorTypeNames={sensorTypeNames}&stationTypeNames={stationTypeNames}&stime={stime}&etime={etime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetFlowTodays(string stationNames, string sensorTypeNames, string stationTypeNames, string stime, string etime);
        #endregion

        #region 2015-08-04
        /// <summary>
        /// Takes start and end times as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDailySupplyData?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDailySupplyData(string startTime, string endTime);

        /// <summary>
        /// Same parameters as GetDailySupplyData, on its own path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDailySupplyDataFromCache?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDailySupplyDataFromCache(string startTime, string endTime);

        /// <summary>
        /// Same startTime and endTime keys as GetDailySupplyData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "syncDailySupplyData?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message SyncDailySupplyData(string startTime, string endTime);

        /// <summary>
        /// pv is a double and must parse, while pt stays a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "updateHourCacheData?sensorID={sensorID}&pv={pv}&pt={pt}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateHourCacheData(string sensorID, double pv, string pt);
        #endregion

        #region 2015-11-02
        /// <summary>
        /// Takes stationName and a time range as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getShiftData?stationName={stationName}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetShiftData(string stationName, string startTime, string endTime);
        #endregion

        #region 2015-11-03
        /// <summary>
        /// stationNames is one string, and the times are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetWorkLogData?stationNames={stationNames}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetWorkLogData(string stationNames, string startTime, string endTime);

        /// <summary>
        /// Like GetShiftData with an added name value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getShiftDataNew?stationName={stationName}&name={name}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetShiftDataNew(string stationName, string name, string startTime, string endTime);

        /// <summary>
        /// Takes stationName and a time range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDispatchInstructionByStation?stationName={stationName}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDispatchInstructionByStation(string stationName, string startTime, string endTime);

        /// <summary>
        /// Seven string filters for the dispatch log query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDispatchLog?type={type}&startTime={startTime}&endTime={endTime}&station={station}&handoverMan={handoverMan}&receiveMan={receiveMan}&dispatch={dispatch}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDispatchLog(string type, string startTime, string endTime, string station, string handoverMan, string receiveMan, string dispatch);
        #endregion

        #region 消火栓数据同步
        /// <summary>
        /// The POST body is deserialized into one HydrantData object.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncHydrantData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SyncHydrantData(HydrantData data);

        /// <summary>
        /// Same pattern as SyncHydrantData, but the body is deserialized into YYHydrantData.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncYYHydrantData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SyncYYHydrantData(YYHydrantData data);
        #endregion

        #region 2016-02-27
        /// <summary>
        /// Takes a single time string and returns a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "syncMarketData?time={time}", ResponseFormat = WebMessageFormat.Json)]
        Message SyncMarketData(string time);
        #endregion

        #region 2016-03-12  
        /// <summary>
        /// Takes a single date string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGasVolumData?date={date}", ResponseFormat = WebMessageFormat.Json)]
        Message GetGasVolumData(string date);

        #endregion

        #region 报警
        /// <summary>
        /// 历史报警
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="stationTypeName">站点类型</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="sensorID">传感器名称</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="alarmType">报警类型,报警类型,[1:高限报警,2:地Y限报警,3:低低限报警,4:超上限,5:电压低,6:数据变化率高,7:数据变化率低]支持多个以","分割如3,4</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/alarmHistory?area={area}&stationTypeName={stationTypeName}&stationName={stationName}&startTime={startTime}&endTime={endTime}&sensorID={sensorID}&pageSize={pageSize}&pageIndex={pageIndex}&alarmType={alarmType}", ResponseFormat = WebMessageFormat.Json)]
        Message GetAlarmHistoryList(string area, string stationTypeName, string stationName,
            string startTime, string endTime, string sensorID,
            int pageSize, int pageIndex,string alarmType="-1");

        /// <summary>
        /// 历史报警统计
        /// </summary>
        /// <param name="area"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="analysisBy">StationType,Date</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/alarmHistoryAnalysis?area={area}&startTime={startTime}&endTime={endTime}&analysisBy={analysisBy}", ResponseFormat = WebMessageFormat.Json)]
        Message GetAlarmHistoryAnalysis(string area, string startTime, string endTime, string analysisBy);

        /// <summary>
        /// 历史报警统计
        /// </summary>
        /// <param name="area"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="analysisBy">StationType,Date</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/alarmHistoryAnalysisByDate?area={area}&startTime={startTime}&endTime={endTime}&analysisBy={analysisBy}", ResponseFormat = WebMessageFormat.Json)]
        Message GetAlarmHistoryAnalysisByDate(string area, string startTime, string endTime, string analysisBy);

        /// <summary>
        /// 当前报警
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="stationTypeName">站点类型</param>
        /// <param name="sensorTypeName">传感器类型</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="sensorID">传感器名称</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/currentAlarmList?area={area}&stationTypeName={stationTypeName}&sensorTypeName={sensorTypeName}&stationName={stationName}&sensorID={sensorID}&startTime={startTime}&endTime={endTime}&pageSize={pageSize}&pageIndex={pageIndex}", ResponseFormat = WebMessageFormat.Json)]
        Message GetCurrentAlarmList(string area, string stationTypeName, string sensorTypeName, string stationName,string sensorID,
            string startTime, string endTime,
            int pageSize, int pageIndex);

        /// <summary>
        /// 当前报警统计
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="stationTypeName">站点类型</param>
        /// <param name="sensorTypeName">传感器类型</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="sensorID">传感器名称</param>
        /// <param name="groupField">按调速类型:Area,StationType,SensorType 分组统计</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/currentAlarmListCount?area={area}&stationTypeName={stationTypeName}&sensorTypeName={sensorTypeName}&stationName={stationName}&sensorID={sensorID}&startTime={startTime}&endTime={endTime}&groupField={groupField}", ResponseFormat = WebMessageFormat.Json)]
        Message GetCurrentAlarmCount(string area, string stationTypeName, string sensorTypeName, string stationName, string sensorID, string startTime, string endTime, string groupField);
        #endregion

        #region 历史数据
        /// <summary>
        /// flag is an int, so it must be numeric, while the times stay strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryScada?sensorID={sensorID}&startTime={startTime}&endTime={endTime}&flag={flag}", ResponseFormat = WebMessageFormat.Json)]
        Message GetHistoryScada(string sensorID, string startTime, string endTime, int flag);

        /// <summary>
        /// Like GetHistoryScada but takes a sensorIDs string in place of one sensorID.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryScadaForSensorIDs?sensorIDs={sensorIDs}&startTime={startTime}&endTime={endTime}&flag={flag}", ResponseFormat = WebMessageFormat.Json)]
        Message GetHistoryScadaForSensorIDs(string sensorIDs, string startTime, string endTime, int flag);

        /// <summary>
        /// Lives under scada/history and takes no flag.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "scada/history?sensorID={sensorID}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetHistoryScadaWeb5(string sensorID, string startTime, string endTime);
        #endregion

        #region 报表接口
        /// <summary>
        /// 传感器实时值
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sensorTypes">传感器类型 以","分割如4,5</param>
        /// <param name="hideMaxMinAver">是否过滤掉平均值和最大最小值如:true,false</param>
        /// <param name="stationTypes">站点类型 以","分割如EconomyAndWaterQuality,WaterTank</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/getMonitorData?area={area}&stationName={stationName}&pageSize={pageSize}&pageIndex={pageIndex}&sensorTypes={sensorTypes}&hideMaxMinAver={hideMaxMinAver}&stationTypes={stationTypes}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaMonitorItem> GetScadaMonitorData(string area,string stationName,string sensorTypes, string stationTypes, int pageSize,string hideMaxMinAver,int pageIndex);
          
        /// <summary>
        /// 站点历史数据(可按传感器类型过滤)
        /// </summary>
        /// <param name="stationTypeName">站点类型名称</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="sensorTypeName">传感器类型名称</param>
        /// <param name="sensorName">传感器名称</param>
        /// <param name="stime">开始日期</param>
        /// <param name="etime">结束日期</param>
        /// <param name="start">起始记录数</param>
        /// <param name="limit">页大小</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetSensorHistory?stationTypeName={stationTypeName}&stationName={stationName}&sensorTypeName={sensorTypeName}&sensorName={sensorName}&stime={stime}&etime={etime}&start={start}&limit={limit}", ResponseFormat = WebMessageFormat.Json)]
        SensorHistoryResult  GetSensorHistory(string stationTypeName, string stationName, string sensorTypeName, string sensorName, string stime, string etime, string start, string limit);
         
        /// <summary>
        /// 传感器历史值/日期 日平均/最大最小/月平均/年平均值
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="stationTypeName">站点类型</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="sensorTypeName">传感器类型</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param> 
        /// <param name="flag">日平均：0，最大最小：1，月平均：2，年平均:3</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetReportDataByDateType?area={area}&stationTypeName={stationTypeName}&stationName={stationName}&sensorTypeName={sensorTypeName}&startTime={startTime}&endTime={endTime}&flag={flag}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaMonitorItem>GetReportDataByDateType(string area, string stationTypeName, string stationName, string sensorTypeName, string startTime, string endTime,int flag);

        /// <summary>
        ///传感器 历史值
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="stationTypeName">站点类型</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="sensorTypeName">传感器类型</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>  
        /// <param name="flag">日平均：0，最大最小：1，月平均：2，年平均:3</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetHistoryDataBysensorType?area={area}&stationTypeName={stationTypeName}&stationName={stationName}&sensorTypeName={sensorTypeName}&startTime={startTime}&endTime={endTime}&flag={flag}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaMonitorItem> GetHistoryDataBysensorType(string area, string stationTypeName, string stationName, string sensorTypeName, string startTime, string endTime, int flag);
        #endregion

        #region DMA报表
        /// <summary>
        /// Parameterless, on getDMAData.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDMAData", ResponseFormat = WebMessageFormat.Json)]
        Message GetDMAData();

        /// <summary>
        /// Takes start and end times as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDailyPressureData?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDailyPressureData(string startTime, string endTime);

        /// <summary>
        /// tableName arrives as a plain string beside the time range.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterSupplyDataQhd?startTime={startTime}&endTime={endTime}&tableName={tableName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetWaterSupplyDataQhd(string startTime, string endTime, string tableName);

        /// <summary>
        /// Same parameters as GetWaterSupplyDataQhd, on its own path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getWaterSupplyDataQhd_discard?startTime={startTime}&endTime={endTime}&tableName={tableName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetWaterSupplyDataQhd_discard(string startTime, string endTime, string tableName);

        /// <summary>
        /// The Stream body comes first in the parameter list, with three query values after it.
        /// Position does not matter because the parameter missing from the template is taken as the
        /// body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "updateFlowReport?startTime={startTime}&endTime={endTime}&tableName={tableName}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateFlowReport(System.IO.Stream tableData, string startTime, string endTime, string tableName);

        /// <summary>
        /// Five strings, remarks included, all carried URL-encoded in the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "updateFlowCheckInfo?PersonOnDuty={PersonOnDuty}&PersonOnCheck={PersonOnCheck}&reviewer={reviewer}&remarks={remarks}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateFlowCheckInfo(string PersonOnDuty, string PersonOnCheck, string reviewer, string remarks, string time);

        /// <summary>
        /// Takes a single time string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFlowCheckInfo?time={time}", ResponseFormat = WebMessageFormat.Json)]
        Message GetFlowCheckInfo(string time);
        #endregion

        #region 厂站对应的区域
        /// <summary>
        /// areaPolygon travels in the query string. The POST form that follows takes its input from
        /// a body instead.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AddScadaArea?Name={Name}&areaPolygon={areaPolygon}&stationTypeIDs={stationTypeIDs}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaAreaInfo> AddScadaArea(string Name, string areaPolygon, string stationTypeIDs);

        /// <summary>
        /// POST on AddScadaArea receives the raw body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddScadaArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaAreaInfo> AddScadaAreaPost(System.IO.Stream requestStream);

        /// <summary>
        /// stationTypeIDs is one string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "FetchScadaAreaList?stationTypeIDs={stationTypeIDs}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaAreaInfo> FetchScadaAreaList(string stationTypeIDs);

        /// <summary>
        /// ID is an int, while areaName, areaPolygon and stationTypeIDs are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditScadaArea?ID={ID}&areaName={areaName}&areaPolygon={areaPolygon}&stationTypeIDs={stationTypeIDs}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaAreaInfo> EditScadaArea(int ID, string areaName, string areaPolygon,string stationTypeIDs);

        /// <summary>
        /// POST counterpart of EditScadaArea that reads a raw body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditScadaArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaAreaInfo> EditScadaAreaPost(System.IO.Stream requestStream);

        /// <summary>
        /// Takes an int ID and returns a Results of ScadaAreaInfo.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteScadaArea?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaAreaInfo> DeleteScadaArea(int ID);

        /// <summary>
        /// POST form of DeleteScadaArea that reads the raw body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteScadaArea", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<ScadaAreaInfo> DeleteScadaAreaPost(System.IO.Stream requestStream);
         
        #endregion
     
        #region 报警历史数据同步
        /// <summary>
        /// A parameterless GET returning a raw Message.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SyncAlarmHisData", ResponseFormat = WebMessageFormat.Json)]
        Message SyncAlarmHisData();
        #endregion

        #region 管道配置
        /// <summary>
        /// ID is a string here.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetPipeLineData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message GetPipeLineData(string ID);

        /// <summary>
        /// heightOffset is a double that must parse, while positions is one string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SetPipeLineData?ID={ID}&name={name}&positions={positions}&type={type}&sensorID={sensorID}&heightOffset={heightOffset}", ResponseFormat = WebMessageFormat.Json)]
        Message SetPipeLineData(string ID, string name, string positions, string type, string sensorID, double heightOffset);

        /// <summary>
        /// POST on SetPipeLineData reads a raw body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetPipeLineData", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message SetPipeLineDataPost(Stream stream);

        /// <summary>
        /// A delete over GET with a string ID.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeletePipeLineData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeletePipeLineData(string ID);
        #endregion

        /// <summary>
        /// 取得station 最新时间段的 供水量
        /// </summary>
        /// <returns>供水量"</returns>
        /// <param name="stationNames">站点名称</param>
        /// <param name="sensorTypeNames">传感器类型</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        [OperationContract]
        [WebGet(UriTemplate = "GetSupplyWaterData?stationNames={stationNames}&sensorTypeNames={sensorTypeNames}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Lawer.Results<SupplyWaterItem> GetSupplyWaterData(string stationNames,string sensorTypeNames,string startTime,string endTime);

        /// <summary>
        /// 统计站点个数
        /// 勿每次实时界面加载
        /// </summary>
        /// <param name="area">区域</param>
        /// <param name="stationTypeNames">厂站类型 以","号分割</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStationCount?area={area}&stationTypeNames={stationTypeNames}", ResponseFormat = WebMessageFormat.Json)]
        Message GetStationCount(string area, string stationTypeNames);

        /// <summary>
        /// 统计传感器个数
        /// 勿每次实时界面加载
        /// </summary>
        /// <param name="stationTypeNames">厂站类型 以","号分割</param>
        /// <param name="sensorTypeNames">传感器类型 以","号分割</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetSensorCount?stationTypeNames={stationTypeNames}&sensorTypeNames={sensorTypeNames}", ResponseFormat = WebMessageFormat.Json)]
        Message GetSensorCount(string stationTypeNames, string sensorTypeNames);

        /// <summary>
        /// 统计传感器个数
        /// 勿每次实时界面加载
        /// </summary>
        /// <param name="sensorTypes">传感器类型 以","号分割</param>
        /// <param name="groupField">分组字段DataKindID,SensorTypeID,DivisionID,DeptID,OrganizationID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetOnlineSensorCount?sensorTypes={sensorTypes}&groupField={groupField}", ResponseFormat = WebMessageFormat.Json)]
        Message GetOnlineSensorCount(string sensorTypes,string groupField);

        #region 日报月报季报年报
        /// <summary>
        /// 取得历史的传感器日报月报季度报月报数据
        /// </summary>
        /// <param name="sensorIds">传感器id集合,以,号分割</param>
        /// <param name="date">日期</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getReportHistoryData?sensorIds={sensorIds}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        Message GetReportHistoryData(string sensorIds, string date);

        /// <summary>
        /// POST form of getReportHistoryData that reads its input from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getReportHistoryData", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetReportHistoryDataPost(Stream requestStream);

        #endregion

        #region 特殊处理管理相关接口
        /// <summary>
        /// sensorIds and date are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getSpecialProject?sensorIds={sensorIds}&date={date}", ResponseFormat = WebMessageFormat.Json)]
        Message GetSpecialProject(string sensorIds, string date);

        /// <summary>
        /// POST form of getSpecialProject on the same path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getSpecialProject", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetSpecialProjectPost(Stream requestStream);

        /// <summary>
        /// pv is a string here, unlike UpdateHourCacheData's double.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "updateSpecialProject?sensorID={sensorID}&pv={pv}&pt={pt}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateSpecialProject(string sensorID, string pv, string pt); 
        #endregion

        #region 市政-供销日报
        /// <summary>
        /// Takes start and end times as strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getMarketSummaryValue?startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMarketSummaryValue(string startTime, string endTime);

        /// <summary>
        /// No Method is set, so WebInvoke defaults to POST, and the body arrives as a raw Stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditMarketSummaryData", ResponseFormat = WebMessageFormat.Json)]
        Message EditMarketSummaryData(Stream stream);
        #endregion

        #region 智能-报警信息
        /// <summary>
        /// 当前报警推送
        /// 从GPRS获取报警信息存入报警表,调用报警消息SAE接口入队列
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SendAlarmMsg", ResponseFormat = WebMessageFormat.Json)]
        Message SendAlarmMsg();

        /// <summary>
        /// 关闭报警
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CloseAlarm?alarmId={alarmId}&sensorID={sensorID}&stationName={stationName}&sensorName={sensorName}&user={user}", ResponseFormat = WebMessageFormat.Json)]
        Message CloseAlarm(string alarmId, string sensorID, string stationName, string sensorName, string user);

        /// <summary>
        /// 编辑报警原因
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditAlarm?alarmId={alarmId}&alarmReason={alarmReason}&isSolve={isSolve}", ResponseFormat = WebMessageFormat.Json)]
        Message EditAlarm(string alarmId, string alarmReason, int isSolve);
        #endregion 智能-报警信息

        #region 智能报警信息上报
        /// <summary>
        /// Thirteen string query values, lng and lat included, so coordinates are not parsed at the
        /// contract.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "report_alarm?service={service}&deviceid={deviceid}&imei={imei}&userid={userid}&username={username}&location={location}&areacontact={areacontact}&phone={phone}&alarminfo={alarminfo}&reportdate={reportdate}&lng={lng}&lat={lat}&risk={risk}", ResponseFormat = WebMessageFormat.Json)]
        Message ReportAlarm(string service, string deviceid, string imei, string userid, string username, string location, string areacontact,
            string phone, string alarminfo, string reportdate, string lng, string lat, string risk);
        #endregion 智能报警信息上报

        #region 视频监控管理接口
        /// <summary>
        /// 获取视频列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetVideoList", ResponseFormat = WebMessageFormat.Json)]
        Message GetVideoList();

        /// <summary>
        /// 添加视频
        /// </summary>
        /// <param name="name"></param>
        /// <param name="link"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="stationTypeID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "AddVideo?name={name}&link={link}&x={x}&y={y}&z={z}&stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Message AddVideo(string name, string link, string x, string y, string z, string stationTypeID);

        /// <summary>
        /// 编辑视频
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="link"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="stationTypeID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "EditVideo?ID={ID}&name={name}&link={link}&x={x}&y={y}&z={z}&stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Message EditVideo(string ID, string name, string link, string x, string y, string z, string stationTypeID);

        /// <summary>
        /// 删除视频
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteVideo?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteVideo(int ID);
        #endregion

        #region 标记管理
        /// <summary>
        /// 获取标记信息列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetLabelList", ResponseFormat = WebMessageFormat.Json)]
        Message GetLabelList();

        /// <summary>
        /// 添加标记
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="X">X坐标</param>
        /// <param name="Y">Y坐标</param>
        /// <param name="Z">Z坐标</param>
        /// <param name="remarks">备注</param>
        /// <param name="imgUrl">图片</param>
        /// <param name="stationTypeID">厂站ID</param>
        /// <param name="viewParam">视角参数</param>
        /// <param name="isRotate">自动旋转</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "AddLabel?name={name}&x={x}&y={y}&z={z}&remarks={remarks}&imgUrl={imgUrl}&stationTypeID={stationTypeID}&viewParam={viewParam}&isRotate={isRotate}", ResponseFormat = WebMessageFormat.Json)]
        Message AddLabel(string name, string x, string y, string z, string remarks, string imgUrl, string stationTypeID, string viewParam, int isRotate);

        /// <summary>
        /// 编辑标记
        /// </summary>
        /// <param name="ID">id</param>
        /// <param name="name">名称</param>
        /// <param name="X">X坐标</param>
        /// <param name="Y">Y坐标</param>
        /// <param name="Z">Z坐标</param>
        /// <param name="remarks">备注</param>
        /// <param name="imgUrl">图片</param>
        /// <param name="stationTypeID">厂站ID</param>
        /// <param name="viewParam">视角参数</param>
        /// <param name="isRotate">自动旋转</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "EditLabel?ID={ID}&name={name}&x={x}&y={y}&z={z}&remarks={remarks}&imgUrl={imgUrl}&stationTypeID={stationTypeID}&viewParam={viewParam}&isRotate={isRotate}", ResponseFormat = WebMessageFormat.Json)]
        Message EditLabel(string ID, string name, string x, string y, string z, string remarks, string imgUrl, string stationTypeID, string viewParam, int isRotate);

        /// <summary>
        /// 删除标记
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteLabel?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteLabel(int ID);

        /// <summary>
        /// 获取视频和标记同时获取
        /// </summary>
        /// <param name="stationTypeID">厂站类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetVideoAndLabelList?stationTypeID={stationTypeID}", ResponseFormat = WebMessageFormat.Json)]
        Message GetVideoAndLabelList(string stationTypeID);
        #endregion

        #region 区域管理接口
        /// <summary>
        /// 增加区域
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="level">层级/类型</param>
        /// <param name="color">颜色</param>
        /// <param name="alpha">透明度</param>
        /// <param name="geometry">区域坐标串</param>
        /// <param name="parentID">父节点ID</param>
        /// <param name="viewParam">视角参数</param>
        /// <param name="linkArea">组合区域ID串</param>
        /// <returns>{Status:true [true|false],Msg:""[sussess|fail]}</returns>
        [OperationContract]
        [WebGet(UriTemplate = "AddArea?name={name}&level={level}&color={color}&alpha={alpha}&geometry={geometry}&parentID={parentID}&viewParam={viewParam}&linkArea={linkArea}", ResponseFormat = WebMessageFormat.Json)]
        Message AddArea(string name, string level, string color, string alpha, string geometry, int parentID, string viewParam, string linkArea);

        /// <summary>
        /// POST on AddArea reads the raw body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddArea", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message AddAreaPost(Stream stream);

        /// <summary>
        /// 编辑区域
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="name">名称</param>
        /// <param name="level">层级/类型</param>
        /// <param name="color">颜色</param>
        /// <param name="alpha">透明度</param>
        /// <param name="geometry">区域坐标串</param>
        /// <param name="viewParam">视角参数</param>
        /// <param name="linkArea">组合区域ID串</param>
        /// <returns>{Status:true [true|false],Msg:""[sussess|fail]}</returns>
        [OperationContract]
        [WebGet(UriTemplate = "EditArea?ID={ID}&name={name}&level={level}&color={color}&alpha={alpha}&geometry={geometry}&viewParam={viewParam}&linkArea={linkArea}", ResponseFormat = WebMessageFormat.Json)]
        Message EditArea(int ID, string name, string level, string color, string alpha, string geometry, string viewParam, string linkArea);

        /// <summary>
        /// POST on EditArea reads the raw body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EditArea", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message EditAreaPost(Stream stream);

        /// <summary>
        /// 删除区域
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns>{Status:true [true|false],Msg:""[sussess|fail]}</returns>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteArea?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteArea(int ID);

        /// <summary>
        /// 获取区域
        /// </summary>
        /// <param name="level">层级/类型</param>
        /// <returns>{Status:true [true|false],Msg:""[sussess|fail],ID,Name,Level,Color,Alpha,Geometry}</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaList?name={name}&level={level}", ResponseFormat = WebMessageFormat.Json)]
        Message GetAreaList(string name, string level);
        #endregion

        #region 景点管理

        /// <summary>
        /// name is a string filter.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetSceneList?name={name}", ResponseFormat = WebMessageFormat.Json)]
        Message GetSceneList(string name);

        /// <summary>
        /// pointData travels in the query string, so it must be URL-encoded.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AddScene?name={name}&pointData={pointData}", ResponseFormat = WebMessageFormat.Json)]
        Message AddScene(string name,string pointData);

        /// <summary>
        /// ID is an int, while name and pointData are strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditScene?ID={ID}&name={name}&pointData={pointData}", ResponseFormat = WebMessageFormat.Json)]
        Message EditScene(int ID, string name, string pointData);

        /// <summary>
        /// A delete over GET keyed by an int ID.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteScene?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteScene(int ID);
         
        /// <summary>
        /// sceneName is a string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetScenePointList?sceneName={sceneName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetScenePointList(string sceneName);

        /// <summary>
        /// isRotate and isSnow are ints and baseMapOpacity is a double. Each must convert or the
        /// request fails.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AddScenePoint?name={name}&sceneID={sceneID}&viewParam={viewParam}&jumpTime={jumpTime}&isRotate={isRotate}&isSnow={isSnow}&imgUrl={imgUrl}&stationTypeID={stationTypeID}&baseMapName={baseMapName}&flowLayerNames={flowLayerNames}&baseMapOpacity={baseMapOpacity}", ResponseFormat = WebMessageFormat.Json)]
        Message AddScenePoint(string name, string sceneID, string viewParam, string jumpTime, int isRotate, int isSnow, string imgUrl, string stationTypeID, string baseMapName, string flowLayerNames, double baseMapOpacity);

        /// <summary>
        /// Same fields as AddScenePoint, with an int ID in place of sceneID.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditScenePoint?ID={ID}&name={name}&viewParam={viewParam}&jumpTime={jumpTime}&isRotate={isRotate}&isSnow={isSnow}&imgUrl={imgUrl}&stationTypeID={stationTypeID}&baseMapName={baseMapName}&flowLayerNames={flowLayerNames}&baseMapOpacity={baseMapOpacity}", ResponseFormat = WebMessageFormat.Json)]
        Message EditScenePoint(int ID, string name, string viewParam, string jumpTime, int isRotate, int isSnow, string imgUrl, string stationTypeID, string baseMapName, string flowLayerNames, double baseMapOpacity);


        /// <summary>
        /// A delete over GET keyed by an int ID.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteScenePoint?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteScenePoint(int ID);
        #endregion
         
        #region 智慧监控接口
        /// <summary>
        /// 更新厂站坐标位置
        /// </summary>
        /// <param name="ID">厂站ID</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="insideViewParam"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/updateStationPosition?ID={ID}&x={x}&y={y}&z={z}&insideViewParam={insideViewParam}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateStationPosition(string ID, string x,string y,string z,string insideViewParam);

        /// <summary>
        /// 更新传感器坐标位置
        /// </summary>
        /// <param name="ID">传感器ID</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/UpdateSensorPosition?ID={ID}&x={x}&y={y}&z={z}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateSensorPosition(string ID, string x, string y, string z);

        /// <summary>
        /// 获取厂站下楼层列表
        /// </summary>
        /// <param name="stationID">厂站ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/GetSensorDivision?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        Message GetSensorDivision(string stationID);

        /// <summary>
        /// 添加编辑楼层
        /// </summary>
        /// <param name="ID">楼层ID</param>
        /// <param name="stationID">厂站ID</param>
        /// <param name="name">楼层名</param>
        /// <param name="endPoints">楼层位置</param>
        /// <param name="panelHeight"></param>
        /// <param name="heightOffset"></param>
        /// <param name="followCamera"></param>
        /// <param name="sensorIDs"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "scada/EditSensorDivision?ID={ID}&stationID={stationID}&name={name}&endPoints={endPoints}&panelHeight={panelHeight}&heightOffset={heightOffset}&followCamera={followCamera}&sensorIDs={sensorIDs}", ResponseFormat = WebMessageFormat.Json)]
        Message EditSensorDivision(string ID, string stationID, string name, string endPoints, Double panelHeight, Double heightOffset, string followCamera, string sensorIDs);

        /// <summary>
        /// 删除楼层
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteSensorDivision?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteSensorDivision(string ID);
        #endregion

        #region 构筑物
        /// <summary>
        /// 获取构筑物
        /// </summary>
        /// <param name="stationID">厂站ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStructureData?stationID={stationID}", ResponseFormat = WebMessageFormat.Json)]
        Message GetStructureData(string stationID);

        /// <summary>
        /// 编辑设计构筑物
        /// </summary>
        /// <param name="ID">构筑物ID</param>
        /// <param name="stationID">厂站ID</param>
        /// <param name="structureName">名称</param>
        /// <param name="structureView"></param>
        /// <param name="structurePosition"></param>
        /// <param name="rooms">参考物图片路径</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SetStructureData?ID={ID}&stationID={stationID}&structureName={structureName}&structureView={structureView}&structurePosition={structurePosition}&rooms={rooms}", ResponseFormat = WebMessageFormat.Json)]
        Message SetStructureData(string ID, string stationID, string structureName, string structureView, string structurePosition, string rooms);

        /// <summary>
        /// POST on SetStructureData reads the raw body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetStructureData", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message SetStructureDataPost(Stream stream);

        /// <summary>
        /// 删除构筑物
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteStructureData?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteStructureData(string ID);
        #endregion

        #region 楼层详情
        /// <summary>
        /// 获取楼层详情
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetFloorDetails", ResponseFormat = WebMessageFormat.Json)]
        Message GetFloorDetails();

        /// <summary>
        /// 添加楼层详情
        /// </summary>
        /// <param name="floorName"></param>
        /// <param name="floorViewParam"></param>
        /// <param name="subItems"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "AddFloorDetail?floorName={floorName}&floorViewParam={floorViewParam}&subItems={subItems}", ResponseFormat = WebMessageFormat.Json)]
        Message AddFloorDetail(string floorName,string floorViewParam,string subItems);

        /// <summary>
        /// 编辑楼层详情
        /// </summary>
        /// <param name="ID">楼层ID</param>
        /// <param name="floorName"></param>
        /// <param name="floorViewParam"></param>
        /// <param name="subItems"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "EditFloorDetail?ID={ID}&floorName={floorName}&floorViewParam={floorViewParam}&subItems={subItems}", ResponseFormat = WebMessageFormat.Json)]
        Message EditFloorDetail(int ID, string floorName, string floorViewParam, string subItems);

        /// <summary>
        /// 删除楼层详情
        /// </summary>
        /// <param name="ID">楼层ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteFloorDetail?ID={ID}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteFloorDetail(int ID);
        #endregion


    }
}
