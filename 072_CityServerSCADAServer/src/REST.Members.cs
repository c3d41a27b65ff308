/*
 * Exposes the service's operations as one part of the REST class, each member handing its
 * arguments unchanged to a static method on Product, ZallaTo, QinGarleVex, PeltaTra, TorveZa or
 * QuaviRo and returning what comes back. Members that return domain objects leave the reply's
 * shape to the service's own serializer. Members that return Message serialize the result
 * themselves with Json.NET and wrap the text as a UTF-8 JSON response through the current web
 * operation context. The static constructor runs ScadaHelper.ReLoad before any member can run, so
 * every call here finds the helper already loaded. Apart from that load, this part keeps no state
 * between calls, and HasColumn is a standalone check over a data record's column names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// The operations whose work the part's own classes (Product, the clients' classes) hold, each handed on to it.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// The SCADA helper that the handed-on jobs read the monitoring tables through is loaded once, before
        /// the service's first job (its connection string, and the columns and tables it adds where missing).
        /// </summary>
        static REST()
        {
            // If ReLoad throws, the runtime wraps the error in a TypeInitializationException and
            // does not run this constructor again. The REST type then stays unusable for the rest
            // of the application domain: every later call fails the same way without retrying the
            // load, so recovering from a failure here takes a process restart.
            ScadaHelper.ReLoad();
        }

        /// <summary>
        /// No checks are made on stationID or userId here, so null or empty values go straight to
        /// Product. The returned object is written out by the service's configured serializer
        /// rather than by Json.NET, unlike the Message-returning members further down.
        /// </summary>
        public DataTypes.RealTimeScadaData GetRealTimeScadaForTip(string stationID, string userId)
        {
            return Product.GetRealTimeScadaForTip(stationID, userId);
        }

        /// <summary>
        /// The request body arrives as an unread stream and is passed on as it is, so reading and
        /// parsing it is left to Product. Reading from it here first would advance its position and
        /// leave Product with a stream already at its end.
        /// </summary>
        public DataTypes.RealTimeScadaData GetRealTimeScadaForTipPost(Stream requestStream)
        {
            return Product.GetRealTimeScadaForTipPost(requestStream);
        }

        public DataTypes.RealTimeScadaData GetRealTimeScadaAll(string stationID)
        {
            return Product.GetRealTimeScadaAll(stationID);
        }

        /// <summary>
        /// stationIDs is a single string handed on whole; nothing here splits it into separate IDs
        /// or checks its format.
        /// </summary>
        public List<Station> GetStaionListForCompany(string stationIDs)
        {
            return Product.GetStaionListForCompany(stationIDs);
        }

        /// <summary>
        /// Both the station and the sensor selection travel as plain strings, unparsed, so a
        /// malformed list only shows up inside Product.
        /// </summary>
        public DataTypes.RealTimeScadaData GetRealTimeScadaAllForCompany(string stationID, string sensorIDs)
        {
            return Product.GetRealTimeScadaAllForCompany(stationID, sensorIDs);
        }

        public DataTypes.RealTimeScadaData GetRealTimeScadaForTipForCompany(string strIDs)
        {
            return Product.GetRealTimeScadaForTipForCompany(strIDs);
        }

        /// <summary>
        /// The parameter spelled stationIDS is bound from the request by that exact name, so
        /// renaming it changes what the caller must send.
        /// </summary>
        public RealTimeStationScadaData GetAllRealTimeScadaByStations(string stationIDS)
        {
            return Product.GetAllRealTimeScadaByStations(stationIDS);
        }

        public List<StationType> GetStationType(string types)
        {
            return Product.GetStationType(types);
        }

        public List<Station> GetStationList(string stationTypeID)
        {
            return Product.GetStationList(stationTypeID);
        }

        /// <summary>
        /// GetFollowingList, AddFollow and UnFollow work on the same user and station identifiers,
        /// and this part does not check that a user or station exists before handing them on.
        /// </summary>
        public List<Station> GetFollowingList(string userID)
        {
            return Product.GetFollowingList(userID);
        }

        public Lawer.Status AddFollow(string userID, string stationID)
        {
            return Product.AddFollow(userID, stationID);
        }

        public Lawer.Status UnFollow(string userID, string stationID)
        {
            return Product.UnFollow(userID, stationID);
        }

        /// <summary>
        /// The singular and plural forms each take one string named stationTypeName. Any difference
        /// in how a list of names is read lies in the two Product methods, not here.
        /// </summary>
        public DataTypes.StationScadaData GetRealtimeScadaDataByStationTypeName(string stationTypeName)
        {
            return Product.GetRealtimeScadaDataByStationTypeName(stationTypeName);
        }

        public DataTypes.StationScadaData GetRealtimeScadaDataByStationTypeNames(string stationTypeName)
        {
            return Product.GetRealtimeScadaDataByStationTypeNames(stationTypeName);
        }

        /// <summary>
        /// This is the pattern for every Message-returning member. Product runs first, its result
        /// goes through JsonConvert.SerializeObject with default settings, and CreateTextResponse
        /// wraps the text with the JSON content type. If Product throws, no response is built and
        /// the exception reaches WCF. WebOperationContext.Current is null outside a web operation,
        /// so calling this member directly, for example from a test, throws NullReferenceException.
        /// </summary>
        public Message GetFactoryWaterSupply(string type, string stationID, string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetFactoryWaterSupply(type, stationID, startTime, endTime)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// With Json.NET defaults, a null result from Product is written as the literal text null.
        /// A client can therefore receive an ordinary response whose whole body is null rather than
        /// an error.
        /// </summary>
        public Message GetFactoryMontiorData()
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetFactoryMontiorData()), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The fully qualified return type is the same Message type the other members name through
        /// the using directive, so the behaviour matches them exactly.
        /// </summary>
        public System.ServiceModel.Channels.Message GetFactoryMajorData(string stationID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetFactoryMajorData(stationID)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// hasDisable is bound as a bool from the request, so a value that does not parse as a
        /// boolean is rejected by WCF before this body runs.
        /// </summary>
        public Message GetStationSensorData(string stationTypeID, bool hasDisable)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetStationSensorData(stationTypeID, hasDisable)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// date and sensorIDs stay strings; no date parsing or ID splitting happens at this layer.
        /// </summary>
        public Message GetReportData(string stationName, string date, string sensorIDs)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetReportData(stationName, date, sensorIDs)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The six figures bind as float, which holds about seven significant digits. For example,
        /// 1234567.89 is stored as 1234567.875, because floats near that size are spaced 0.125
        /// apart, so Product receives the rounded value.
        /// </summary>
        public Message SaveReportData(string stationName, string date, float csl, float hdzl, float zmdhdzl, float csltz, float hdltz, float dshdl)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.SaveReportData(stationName, date, csl, hdzl, zmdhdzl, csltz, hdltz, dshdl)), "application/json; charset=utf-8");
        }

        public Message GetDailyWaterData(string time)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetDailyWaterData(time)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Eight strings are passed by position, diffHour included. Because every argument has the
        /// same type, swapping two in the call would still compile, so their order must be kept in
        /// step with Product's parameter list by hand.
        /// </summary>
        public Message GetWaterSupplyData(string type, string stationName, string stationTypeName, string sensorTypeName, string sensorName, string startTime, string endTime, string diffHour)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetWaterSupplyData(type, stationName, stationTypeName, sensorTypeName, sensorName, startTime, endTime, diffHour)), "application/json; charset=utf-8");
        }

        public Message GetFlowToday(string stationNames, string sensorTypeNames, string stationTypeNames)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetFlowToday(stationNames, sensorTypeNames, stationTypeNames)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// This adds an explicit stime and etime range to the same three name filters GetFlowToday
        /// takes. Both members leave the time strings unparsed.
        /// </summary>
        public Message GetFlowTodays(string stationNames, string sensorTypeNames, string stationTypeNames, string stime, string etime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetFlowTodays(stationNames, sensorTypeNames, stationTypeNames, stime, etime)), "application/json; charset=utf-8");
        }

        public Message GetDailySupplyData(string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetDailySupplyData(startTime, endTime)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The daily-supply members take the same startTime and endTime pair and differ only in
        /// which Product method receives it.
        /// </summary>
        public Message GetDailySupplyDataFromCache(string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetDailySupplyDataFromCache(startTime, endTime)), "application/json; charset=utf-8");
        }

        public Message SyncDailySupplyData(string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.SyncDailySupplyData(startTime, endTime)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// pv arrives here as a double, whereas UpdateSpecialProject takes pv as a string. pt is a
        /// string in both and is not parsed at this layer.
        /// </summary>
        public Message UpdateHourCacheData(string sensorID, double pv, string pt)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.UpdateHourCacheData(sensorID, pv, pt)), "application/json; charset=utf-8");
        }

        public Message GetShiftData(string stationName, string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetShiftData(stationName, startTime, endTime)), "application/json; charset=utf-8");
        }

        public Message GetWorkLogData(string stationNames, string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetWorkLogData(stationNames, startTime, endTime)), "application/json; charset=utf-8");
        }

        public Message GetShiftDataNew(string stationName, string name, string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetShiftDataNew(stationName, name, startTime, endTime)), "application/json; charset=utf-8");
        }

        public Message GetDispatchInstructionByStation(string stationName, string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetDispatchInstructionByStation(stationName, startTime, endTime)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Seven filter strings are passed by position. A wrong order compiles without complaint,
        /// so each argument has to line up with the matching Product parameter.
        /// </summary>
        public Message GetDispatchLog(string type, string startTime, string endTime, string station, string handoverMan, string receiveMan, string dispatch)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetDispatchLog(type, startTime, endTime, station, handoverMan, receiveMan, dispatch)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The HydrantData body is deserialized by WCF before this runs. This sync goes to ZallaTo,
        /// while the YY variant below goes to Product.
        /// </summary>
        public Message SyncHydrantData(HydrantData data)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ZallaTo.SyncHydrantData(data)), "application/json; charset=utf-8");
        }

        public Message SyncYYHydrantData(YYHydrantData data)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.SyncYYHydrantData(data)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// time is passed as received, and each call triggers the sync once.
        /// </summary>
        public Message SyncMarketData(string time)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.SyncMarketData(time)), "application/json; charset=utf-8");
        }

        public Message GetGasVolumData(string date)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetGasVolumData(date)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// pageSize and pageIndex pass through without bounds checks, so zero or negative values
        /// reach Product unchanged. alarmType comes last in both the signature and the Product
        /// call.
        /// </summary>
        public Message GetAlarmHistoryList(string area, string stationTypeName, string stationName, string startTime, string endTime, string sensorID, int pageSize, int pageIndex,string alarmType)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetAlarmHistoryList(area, stationTypeName, stationName, startTime, endTime, sensorID, pageSize, pageIndex, alarmType)), "application/json; charset=utf-8");
        }

        public Message GetAlarmHistoryAnalysis(string area, string startTime, string endTime, string analysisBy)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetAlarmHistoryAnalysis(area, startTime, endTime, analysisBy)), "application/json; charset=utf-8");
        }

        public Message GetAlarmHistoryAnalysisByDate(string area, string startTime, string endTime, string analysisBy)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetAlarmHistoryAnalysisByDate(area, startTime, endTime, analysisBy)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The argument order differs from GetAlarmHistoryList: sensorTypeName comes before
        /// stationName and the paging pair comes last. Copying a call between the two needs the
        /// arguments rearranged.
        /// </summary>
        public Message GetCurrentAlarmList(string area, string stationTypeName, string sensorTypeName, string stationName,string sensorID, string startTime, string endTime, int pageSize, int pageIndex)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetCurrentAlarmList(area, stationTypeName, sensorTypeName, stationName, sensorID, startTime, endTime, pageSize, pageIndex)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// groupField is an arbitrary string from the caller; this member does not restrict which
        /// field names may be used for grouping.
        /// </summary>
        public Message GetCurrentAlarmCount(string area, string stationTypeName, string sensorTypeName, string stationName, string sensorID, string startTime, string endTime, string groupField)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetCurrentAlarmCount(area, stationTypeName, sensorTypeName, stationName, sensorID, startTime, endTime, groupField)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// flag is an int handed on unchanged, and the single-sensor and multi-sensor forms share
        /// it with the same meaning at this layer.
        /// </summary>
        public Message GetHistoryScada(string sensorID, string startTime, string endTime, int flag)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetHistoryScada(sensorID, startTime, endTime, flag)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// sensorIDs is one string carrying several identifiers, and nothing here splits or
        /// validates them.
        /// </summary>
        public Message GetHistoryScadaForSensorIDs(string sensorIDs, string startTime, string endTime, int flag)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetHistoryScadaForSensorIDs(sensorIDs, startTime, endTime, flag)), "application/json; charset=utf-8");
        }

        public Message GetHistoryScadaWeb5(string sensorID, string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetHistoryScadaWeb5(sensorID, startTime, endTime)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// hideMaxMinAver is a string sitting between pageSize and pageIndex. The positional call
        /// keeps that order, and this overload returns a typed Lawer.Results rather than a Message.
        /// </summary>
        public Lawer.Results<ScadaMonitorItem> GetScadaMonitorData(string area,string stationName,string sensorTypes, string stationTypes, int pageSize,string hideMaxMinAver,int pageIndex)
        {
            return Product.GetScadaMonitorData(area, stationName, sensorTypes, stationTypes, pageSize, hideMaxMinAver, pageIndex);
        }

        /// <summary>
        /// start and limit come in as strings rather than ints, so any numeric parsing, and any
        /// failure on non-numeric input, happens in Product.
        /// </summary>
        public SensorHistoryResult GetSensorHistory(string stationTypeName, string stationName, string sensorTypeName, string sensorName, string stime, string etime, string start, string limit)
        {
            return Product.GetSensorHistory(stationTypeName, stationName, sensorTypeName, sensorName, stime, etime, start, limit);
        }

        /// <summary>
        /// This and GetHistoryDataBysensorType take the same seven arguments in the same order, and
        /// both return Lawer.Results of ScadaMonitorItem through the service serializer.
        /// </summary>
        public Lawer.Results<ScadaMonitorItem> GetReportDataByDateType(string area, string stationTypeName, string stationName, string sensorTypeName, string startTime, string endTime,int flag)
        {
            return Product.GetReportDataByDateType(area, stationTypeName, stationName, sensorTypeName, startTime, endTime, flag);
        }

        public Lawer.Results<ScadaMonitorItem> GetHistoryDataBysensorType(string area, string stationTypeName, string stationName, string sensorTypeName, string startTime, string endTime, int flag)
        {
            return Product.GetHistoryDataBysensorType(area, stationTypeName, stationName, sensorTypeName, startTime, endTime, flag);
        }

        public Message GetDMAData()
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetDMAData()), "application/json; charset=utf-8");
        }

        public Message GetDailyPressureData(string startTime, string endTime)
        {
            // This starts a run of members handed to QinGarleVex, which receive their time strings
            // without any parsing here.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QinGarleVex.GetDailyPressureData(startTime, endTime)), "application/json; charset=utf-8");
        }

        public Message GetWaterSupplyDataQhd(string startTime, string endTime, string tableName)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QinGarleVex.GetWaterSupplyDataQhd(startTime, endTime, tableName)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// This takes the same three strings as GetWaterSupplyDataQhd but reaches a separate
        /// QinGarleVex method.
        /// </summary>
        public Message GetWaterSupplyDataQhd_discard(string startTime, string endTime, string tableName)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QinGarleVex.GetWaterSupplyDataQhd_discard(startTime, endTime, tableName)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// In WCF's web programming model a Stream parameter takes the whole request body. The
        /// three strings therefore have to arrive through the URI, and the stream is handed on
        /// unread.
        /// </summary>
        public Message UpdateFlowReport(System.IO.Stream tableData, string startTime, string endTime, string tableName)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QinGarleVex.UpdateFlowReport(tableData, startTime, endTime, tableName)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The five strings, duty names, remarks and time, are passed by position with no
        /// validation.
        /// </summary>
        public Message UpdateFlowCheckInfo(string PersonOnDuty, string PersonOnCheck, string reviewer, string remarks, string time)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QinGarleVex.UpdateFlowCheckInfo(PersonOnDuty, PersonOnCheck, reviewer, remarks, time)), "application/json; charset=utf-8");
        }

        public Message GetFlowCheckInfo(string time)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QinGarleVex.GetFlowCheckInfo(time)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The four scada-area members all return Lawer.Results of ScadaAreaInfo. stationTypeIDs
        /// and areaPolygon stay strings whose format is left to Product.
        /// </summary>
        public Lawer.Results<ScadaAreaInfo> AddScadaArea(string Name, string areaPolygon, string stationTypeIDs)
        {
            return Product.AddScadaArea(Name, areaPolygon, stationTypeIDs);
        }

        public Lawer.Results<ScadaAreaInfo> FetchScadaAreaList(string stationTypeIDs)
        {
            return Product.FetchScadaAreaList(stationTypeIDs);
        }

        /// <summary>
        /// Editing and deleting address an area by its int ID, so a non-numeric ID in the request
        /// fails binding before Product is reached.
        /// </summary>
        public Lawer.Results<ScadaAreaInfo> EditScadaArea(int ID, string areaName, string areaPolygon,string stationTypeIDs)
        {
            return Product.EditScadaArea(ID, areaName, areaPolygon, stationTypeIDs);
        }

        public Lawer.Results<ScadaAreaInfo> DeleteScadaArea(int ID)
        {
            return Product.DeleteScadaArea(ID);
        }

        /// <summary>
        /// This takes no arguments, so every call triggers one full run of Product's alarm-history
        /// sync.
        /// </summary>
        public Message SyncAlarmHisData()
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.SyncAlarmHisData()), "application/json; charset=utf-8");
        }

        public Message GetPipeLineData(string ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetPipeLineData(ID)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The same string ID names a pipeline in the get, set and delete members. heightOffset is
        /// the only numeric argument, bound as a double.
        /// </summary>
        public Message SetPipeLineData(string ID, string name, string positions, string type, string sensorID, double heightOffset)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.SetPipeLineData(ID, name, positions, type, sensorID, heightOffset)), "application/json; charset=utf-8");
        }

        public Message DeletePipeLineData(string ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.DeletePipeLineData(ID)), "application/json; charset=utf-8");
        }

        public Lawer.Results<SupplyWaterItem> GetSupplyWaterData(string stationNames,string sensorTypeNames,string startTime,string endTime)
        {
            return Product.GetSupplyWaterData(stationNames, sensorTypeNames, startTime, endTime);
        }

        /// <summary>
        /// The counting members pass their type-name lists as single strings and return Product's
        /// result serialized with Json.NET.
        /// </summary>
        public Message GetStationCount(string area, string stationTypeNames)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetStationCount(area, stationTypeNames)), "application/json; charset=utf-8");
        }

        public Message GetSensorCount(string stationTypeNames, string sensorTypeNames)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetSensorCount(stationTypeNames, sensorTypeNames)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// groupField again comes straight from the caller and is not checked here.
        /// </summary>
        public Message GetOnlineSensorCount(string sensorTypes,string groupField)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(Product.GetOnlineSensorCount(sensorTypes, groupField)), "application/json; charset=utf-8");
        }

        public Message GetReportHistoryData(string sensorIds, string date)
        {
            // This starts a run of members handed to PeltaTra.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(PeltaTra.GetReportHistoryData(sensorIds, date)), "application/json; charset=utf-8");
        }

        public Message GetSpecialProject(string sensorIds, string date)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(PeltaTra.GetSpecialProject(sensorIds, date)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// pv and pt are both strings here, unlike UpdateHourCacheData, where pv is a double.
        /// </summary>
        public Message UpdateSpecialProject(string sensorID, string pv, string pt)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(PeltaTra.UpdateSpecialProject(sensorID, pv, pt)), "application/json; charset=utf-8");
        }

        public Message GetMarketSummaryValue(string startTime, string endTime)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(PeltaTra.GetMarketSummaryValue(startTime, endTime)), "application/json; charset=utf-8");
        }

        public Message EditMarketSummaryData(Stream stream)
        {
            // The request body is handed on unread as a stream, so the body's layout is decided
            // entirely by PeltaTra.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(PeltaTra.EditMarketSummaryData(stream)), "application/json; charset=utf-8");
        }

        public Message SendAlarmMsg()
        {
            // This takes no arguments, so each call asks QinGarleVex to send alarm messages once.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QinGarleVex.SendAlarmMsg()), "application/json; charset=utf-8");
        }

        public Message CloseAlarm(string alarmId, string sensorID, string stationName, string sensorName, string user)
        {
            // Closing goes through QinGarleVex, while editing below goes through QuaviRo, even
            // though both act on an alarmId string.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QinGarleVex.CloseAlarm(alarmId, sensorID, stationName, sensorName, user)), "application/json; charset=utf-8");
        }

        public Message EditAlarm(string alarmId, string alarmReason, int isSolve)
        {
            // isSolve is an int, so the caller sends a number rather than a boolean.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QuaviRo.EditAlarm(alarmId, alarmReason, isSolve)), "application/json; charset=utf-8");
        }

        public Message ReportAlarm(string service, string deviceid, string imei, string userid, string username, string location, string areacontact, string phone, string alarminfo, string reportdate, string lng, string lat, string risk)
        {
            // Thirteen strings are passed by position, coordinates and date included, with no
            // parsing here. Keeping their order matched to QuaviRo's parameters is the only guard
            // against swapped fields.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(QuaviRo.ReportAlarm(service, deviceid, imei, userid, username, location, areacontact, phone, alarminfo, reportdate, lng, lat, risk)), "application/json; charset=utf-8");
        }

        public Message GetVideoList()
        {
            // This starts the run of members handed to TorveZa. Coordinates throughout it travel
            // as x, y and z strings.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.GetVideoList()), "application/json; charset=utf-8");
        }

        public Message AddVideo(string name, string link, string x, string y, string z, string stationTypeID)
        {
            // link and the coordinates are stored as given; nothing here checks that they are well
            // formed.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.AddVideo(name, link, x, y, z, stationTypeID)), "application/json; charset=utf-8");
        }

        public Message EditVideo(string ID, string name, string link, string x, string y, string z, string stationTypeID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.EditVideo(ID, name, link, x, y, z, stationTypeID)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Deletion takes an int ID while editing takes a string ID, so the two bind differently
        /// from the request.
        /// </summary>
        public Message DeleteVideo(int ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.DeleteVideo(ID)), "application/json; charset=utf-8");
        }

        public Message GetLabelList()
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.GetLabelList()), "application/json; charset=utf-8");
        }

        public Message AddLabel(string name, string x, string y, string z, string remarks, string imgUrl, string stationTypeID, string viewParam, int isRotate)
        {
            // isRotate is an int flag, and viewParam is an opaque string handed on whole.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.AddLabel(name, x, y, z, remarks, imgUrl, stationTypeID, viewParam, isRotate)), "application/json; charset=utf-8");
        }

        public Message EditLabel(string ID, string name, string x, string y, string z, string remarks, string imgUrl, string stationTypeID, string viewParam, int isRotate)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.EditLabel(ID, name, x, y, z, remarks, imgUrl, stationTypeID, viewParam, isRotate)), "application/json; charset=utf-8");
        }

        public Message DeleteLabel(int ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.DeleteLabel(ID)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// stationTypeID filters videos and labels together in one TorveZa call.
        /// </summary>
        public Message GetVideoAndLabelList(string stationTypeID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.GetVideoAndLabelList(stationTypeID)), "application/json; charset=utf-8");
        }

        public Message AddArea(string name, string level, string color, string alpha, string geometry, int parentID, string viewParam, string linkArea)
        {
            // parentID is set only when an area is added. EditArea has no parentID parameter, so
            // an area's parent cannot be changed through these members.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.AddArea(name, level, color, alpha, geometry, parentID, viewParam, linkArea)), "application/json; charset=utf-8");
        }

        public Message EditArea(int ID, string name, string level, string color, string alpha, string geometry, string viewParam, string linkArea)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.EditArea(ID, name, level, color, alpha, geometry, viewParam, linkArea)), "application/json; charset=utf-8");
        }

        public Message DeleteArea(int ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.DeleteArea(ID)), "application/json; charset=utf-8");
        }

        public Message GetAreaList(string name, string level)
        {
            // name and level are both strings, used as filters by TorveZa.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.GetAreaList(name, level)), "application/json; charset=utf-8");
        }

        public Message GetSceneList(string name)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.GetSceneList(name)), "application/json; charset=utf-8");
        }

        public Message AddScene(string name,string pointData)
        {
            // pointData is one string carrying the scene's points, and it is not parsed here.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.AddScene(name, pointData)), "application/json; charset=utf-8");
        }

        public Message EditScene(int ID, string name, string pointData)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.EditScene(ID, name, pointData)), "application/json; charset=utf-8");
        }

        public Message DeleteScene(int ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.DeleteScene(ID)), "application/json; charset=utf-8");
        }

        public Message GetScenePointList(string sceneName)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.GetScenePointList(sceneName)), "application/json; charset=utf-8");
        }

        public Message AddScenePoint(string name, string sceneID, string viewParam, string jumpTime, int isRotate, int isSnow, string imgUrl, string stationTypeID, string baseMapName, string flowLayerNames, double baseMapOpacity)
        {
            // The four arguments after stationTypeID are fixed as three empty strings and a zero,
            // not taken from the request, so callers of this member cannot set them.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.AddScenePoint(name, sceneID, viewParam, jumpTime, isRotate, isSnow, imgUrl, stationTypeID, "", "", "", 0, baseMapName, flowLayerNames, baseMapOpacity)), "application/json; charset=utf-8");
        }

        public Message EditScenePoint(int ID, string name, string viewParam, string jumpTime, int isRotate, int isSnow, string imgUrl, string stationTypeID, string baseMapName, string flowLayerNames, double baseMapOpacity)
        {
            // Editing passes the same fixed four values as adding, so both members present those
            // slots to TorveZa identically.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.EditScenePoint(ID, name, viewParam, jumpTime, isRotate, isSnow, imgUrl, stationTypeID, "", "", "", 0, baseMapName, flowLayerNames, baseMapOpacity)), "application/json; charset=utf-8");
        }

        public Message DeleteScenePoint(int ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.DeleteScenePoint(ID)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// insideViewParam is only part of the station update; sensor positions below carry
        /// coordinates alone.
        /// </summary>
        public Message UpdateStationPosition(string ID, string x,string y,string z,string insideViewParam)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.UpdateStationPosition(ID, x, y, z, insideViewParam)), "application/json; charset=utf-8");
        }

        public Message UpdateSensorPosition(string ID, string x, string y, string z)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.UpdateSensorPosition(ID, x, y, z)), "application/json; charset=utf-8");
        }

        public Message GetSensorDivision(string stationID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.GetSensorDivision(stationID)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// panelHeight and heightOffset bind as Double, while endPoints, followCamera and sensorIDs
        /// remain strings.
        /// </summary>
        public Message EditSensorDivision(string ID, string stationID, string name, string endPoints, Double panelHeight, Double heightOffset, string followCamera, string sensorIDs)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.EditSensorDivision(ID, stationID, name, endPoints, panelHeight, heightOffset, followCamera, sensorIDs)), "application/json; charset=utf-8");
        }

        public Message DeleteSensorDivision(string ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.DeleteSensorDivision(ID)), "application/json; charset=utf-8");
        }

        public Message GetStructureData(string stationID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.GetStructureData(stationID)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// rooms is one string passed whole, and the same string ID is used to set and delete
        /// structure data.
        /// </summary>
        public Message SetStructureData(string ID, string stationID, string structureName, string structureView, string structurePosition, string rooms)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.SetStructureData(ID, stationID, structureName, structureView, structurePosition, rooms)), "application/json; charset=utf-8");
        }

        public Message DeleteStructureData(string ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(TorveZa.DeleteStructureData(ID)), "application/json; charset=utf-8");
        }

        public Message GetFloorDetails()
        {
            // The floor-detail members go to ZallaTo. Add takes no ID, and edit and delete take an
            // int ID.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ZallaTo.GetFloorDetails()), "application/json; charset=utf-8");
        }

        public Message AddFloorDetail(string floorName,string floorViewParam,string subItems)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ZallaTo.AddFloorDetail(floorName, floorViewParam, subItems)), "application/json; charset=utf-8");
        }

        public Message EditFloorDetail(int ID, string floorName, string floorViewParam, string subItems)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ZallaTo.EditFloorDetail(ID, floorName, floorViewParam, subItems)), "application/json; charset=utf-8");
        }

        public Message DeleteFloorDetail(int ID)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ZallaTo.DeleteFloorDetail(ID)), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Whether the reader's rows have a column of that name (a station's optional columns).
        /// </summary>
        private static bool HasColumn(System.Data.IDataRecord reader, string columnName)
        {
            // The loop checks each column in turn. For example, with columns StationID and X and a
            // search for stationid, the first comparison matches at index 0 and the method returns
            // true.
            for (int i = 0; i < reader.FieldCount; i++)
            {
                // OrdinalIgnoreCase compares characters without culture rules, so NAME matches
                // name, but letters that only match under a particular culture's casing rules do
                // not.
                if (string.Equals(reader.GetName(i), columnName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            // This is also reached when the record has no fields at all, since FieldCount is then
            // zero and the loop never runs.
            return false;
        }
    }
}
