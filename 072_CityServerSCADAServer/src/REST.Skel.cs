using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Channels;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;

namespace CityServer.SCADAServer
{
    public partial class REST
    {
        public Message RealtimeData(string f, string scadaCodes) { throw new NotImplementedException(); }
        public Message RealtimeDataPost(Stream requestStream) { throw new NotImplementedException(); }
        public Message HistoryData(string f, string scadaCodes, string attNames, string startTime, string endTime, string dilute) { throw new NotImplementedException(); }
        public Message ScadaAttributes(string f, string scadaCode) { throw new NotImplementedException(); }
        public Message scadaFeatures(string f, string layerName) { throw new NotImplementedException(); }
        public List<StationDivision> GetStationDivision(string divisions) { throw new NotImplementedException(); }
        public List<Station> GetStationListByDivisionID(string stationDivisionIDs) { throw new NotImplementedException(); }
        public Stream GetGongYiTu(string name) { throw new NotImplementedException(); }
        public HistoryScadaDataNew GetHistoryScadaNew(string sensorID, string startTime, string endTime) { throw new NotImplementedException(); }
        public HistoryScadaDataChange GetHistoryScadaChange(string sensorID, string startTime, string endTime) { throw new NotImplementedException(); }
        public Message AddMeteringArea(string creator, string areaCode, string areaName, string parentId, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage, string level) { throw new NotImplementedException(); }
        public Message AddMeteringAreaPost(Stream requestStream) { throw new NotImplementedException(); }
        public Message GetMeteringArea() { throw new NotImplementedException(); }
        public Message DeleteMeteringArea(string id) { throw new NotImplementedException(); }
        public Message ModifyMeteringArea(string id, string areaCode, string areaName, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage) { throw new NotImplementedException(); }
        public Message ModifyMeteringAreaPost(Stream requestStream) { throw new NotImplementedException(); }
        public Message GetDMAByKeyWord(string level, string keyWord) { throw new NotImplementedException(); }
        public Message GetDMALevels() { throw new NotImplementedException(); }
        public Message GetDMARelatedSensor(string areaId) { throw new NotImplementedException(); }
        public Message GetDMANonRelatedSensor(string areaId) { throw new NotImplementedException(); }
        public Message AddDMASensorRelation(string areaId, string sensorId, string direction, string minValue) { throw new NotImplementedException(); }
        public Message DelDMASensorRelation(string id) { throw new NotImplementedException(); }
        public Message GetDMAStationList() { throw new NotImplementedException(); }
        public Message GetDMASensorValues(string stationIds) { throw new NotImplementedException(); }
        public Message NightMinFlowAnaly(string areaId, string stDate, string eDate, string stTime, string eTime) { throw new NotImplementedException(); }
        public Message GetSensorAccountList(string sensorID, string startTime, string endTime, string interval) { throw new NotImplementedException(); }
        public Message SynSecWaterSupplyData() { throw new NotImplementedException(); }
        public Results<DMAAreaDetail> GetDMACross(string level, string stationName) { throw new NotImplementedException(); }
        public Results<DMAAreaOverview> GetDMAAreaOverview(string level, string stationName, string completionStatus) { throw new NotImplementedException(); }
        public Results<DMAAreaDetail> GetLeakageCalculationData(string level, string time) { throw new NotImplementedException(); }
        public Results<DMAAreaDetail> GetAreaLeakageCalculationData(string areaIdList, string time) { throw new NotImplementedException(); }
        public Results<DMASensorInf> GetAlarmList(int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Message GetMeteringAreaDMA(string level, string stationName, string completionStatus) { throw new NotImplementedException(); }
        public Results<DMAAreaDetail> GetDMASensor(string level, string stationName, int areaID) { throw new NotImplementedException(); }
        public Results<DMAAreaDetail> GetDMANonHSensor(int areaID) { throw new NotImplementedException(); }
        public Results<DMASensorInf> RealTimeFlow(string sensorID, string startDate, string endDate, string STm, string ETm, string areaID) { throw new NotImplementedException(); }
        public Message DeleteMeteringAreaDMA(int meteringAreaId) { throw new NotImplementedException(); }
        public Results<SensorType> GetAreaSensorTypeByID(int areaIDForSensor) { throw new NotImplementedException(); }
        public Message AddDMASensorHRelation(int areaId, string sensorId, string SensorType, string direction) { throw new NotImplementedException(); }
        public string BindUserHistory(List<supportClasses.BindUser> binduser) { throw new NotImplementedException(); }
        public Message DeleteDMASensorHRelation(string SensorID, string areaID) { throw new NotImplementedException(); }
        public Message AddLeakageToArea(int areaId, double NFMControl, double NFMBackground) { throw new NotImplementedException(); }
        public Results<DMASensorInf> NightMinFlowAnal(string areaId, string SDt, string STm, string ETm) { throw new NotImplementedException(); }
        public Results<DMASensorInf> AreaMinFlowAnal(string areaId, string startDate, string endDate) { throw new NotImplementedException(); }
        public Results<supportClasses.BindUser.bindHistory> GetBindUserHistory(string startTime, string endTime) { throw new NotImplementedException(); }
        public Results<StationDMA> GetStationListForTipDMA(int areaIDForSensor) { throw new NotImplementedException(); }
        public HistoryScadaData GetHistoryDMA(string sensorID, string startTime, string endTime) { throw new NotImplementedException(); }
        public Results<string> GetAreaName(string level) { throw new NotImplementedException(); }
        public Results<AreaAttachSensor> GetAreaListAttachSensor(string level) { throw new NotImplementedException(); }
        public Message CalculateArealineintersectPoints(string MapName) { throw new NotImplementedException(); }
        public Results<WATERSTATISTIC> GetBalanceCalcShowData(string areaName, string time) { throw new NotImplementedException(); }
        public Results<WaterSupply> GetWaterSupply(string areaName, string type, string time, int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Results<WaterMeasure> GetWaterMeasure(string areaName, string billingType, string meteringType, string time, int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Results<WaterLeakage> GetWaterLeakage(string areaName, string type, string time, int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Results<WateMeterDeviation> GetWateMeterDeviation(string areaName, string type, string time, int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Results<OtherLosed> GetOtherLosed(string areaName, string type, string time, int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Results<bool> CalcBalanceRawData() { throw new NotImplementedException(); }
        public Results<bool> InsertInitStaticData() { throw new NotImplementedException(); }
        public Results<List<string> > GetLineTableData() { throw new NotImplementedException(); }
        public Results<List<string> > GetPonitModel() { throw new NotImplementedException(); }
        public Results<List<string> > GetLineModel() { throw new NotImplementedException(); }
        public Results<List<string> > GetPonitTableData() { throw new NotImplementedException(); }
        public Results<GISFClsNums> GetGISDataChanges(string strMapName, string listTime) { throw new NotImplementedException(); }
        public Message GetTableMonitoringData() { throw new NotImplementedException(); }
        public Message GetPressureThreshold() { throw new NotImplementedException(); }
        public Message UpdatePressureThresholdPost(Stream requestStream) { throw new NotImplementedException(); }
        public Message UpdatePressureThreshold(string str) { throw new NotImplementedException(); }
        public supportClasses.TreeClassResult GetStationClass(Boolean divisionFlag, Boolean stationTypeFlag, Boolean deptFlag, Boolean attentionFlag, Boolean sensorTypeFlag, Boolean dataKindFlag, int userID) { throw new NotImplementedException(); }
        public Results<StationDMA> GetScadaStationList(string GroupName) { throw new NotImplementedException(); }
        public Results<ScadaStation> GetScadaRealTime(string divisionIds, string stationIDs, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string stationTypeIds) { throw new NotImplementedException(); }
        public Results<HisSensorValue> GetScadaSensorHistory(string sensorIds, string startTime, string endTime, string zoom) { throw new NotImplementedException(); }
        public Results<ScadaStationAnalysis> GetScadaSensorAnalysis(string divisionIds, string stationIDs, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string analysisDate, string stationTypeIds) { throw new NotImplementedException(); }
        public Results<SenorAnalysisTwoDay> GetScadaSensorAnalysisTwoDays(string divisionIds, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string analysisDate) { throw new NotImplementedException(); }
        public Results<string> AddStationAttention(string userID, string stationID) { throw new NotImplementedException(); }
        public Results<string> CancelStationAttention(string userID, string stationID) { throw new NotImplementedException(); }
        public Results<string> InsertSensor(string sensorID, string sensorName, string shortName, string stationID, string typeID) { throw new NotImplementedException(); }
        public Results<string> DeleteSensors(string sensorID) { throw new NotImplementedException(); }
        public Results<string> EditSensor(string sensorID, string sensorName, string shortName, string stationID, string typeID, string XY) { throw new NotImplementedException(); }
        public Results<int> InsertStation(string divisionID, string stationTypeID, string stationNo, string stationName, string address, string x, string y) { throw new NotImplementedException(); }
        public Results<int> EditStation(string stationID, string divisionID, string stationTypeID, string stationNo, string stationName, string address, string x, string y) { throw new NotImplementedException(); }
        public Results<int> DeleteStation(string stationID) { throw new NotImplementedException(); }
        public Results<int> StationRoleManage(StationRole data) { throw new NotImplementedException(); }
        public Results<StationRoleItem> GetStationRoleInfo(string GroupIDs) { throw new NotImplementedException(); }
        public Results<GroupInfo> GetGroupInfoList() { throw new NotImplementedException(); }
        public Results<int> AddAlertProject(AlertProject alertProject) { throw new NotImplementedException(); }
        public Results<int> DeleteAlertProject(string projectIDs) { throw new NotImplementedException(); }
        public Results<int> ChangeUseAlertProject(string projectID, int isUse) { throw new NotImplementedException(); }
        public Results<AlertProject> GetAlertProjectList(Boolean getValues, string alertID, string sensorID, string stationID, string divisionID) { throw new NotImplementedException(); }
        public Results<int> EditAlertProject(AlertProject alertProject, int prjectID) { throw new NotImplementedException(); }
        public Results<SCADAAlertInfo> GetScadaAlertRealtime(string userID) { throw new NotImplementedException(); }
        public Results<SCADAAlertInfo> GetScadaAlertHistory(string userID, string timeFrom, string timeTo, string dataKind, string alertType, string sensors, string stations, string divisionID, string stationTypeID) { throw new NotImplementedException(); }
        public int ChangeIsReport(string sensorID) { throw new NotImplementedException(); }
        public Results<SCADAAlertStastistics> GetScadaAlertStastistics(string userID) { throw new NotImplementedException(); }
        public Results<ResearchRecord> CheckResearchRecordByOID(int userId) { throw new NotImplementedException(); }
        public Results<WaterWorkInfo> GetWaterWorkRecordList(string CaseNo) { throw new NotImplementedException(); }
        public Results<string> GetResearchTable(string numbering, string tableName) { throw new NotImplementedException(); }
        public Message editResreachRecord(string numbering, string wcqk, string fieldName) { throw new NotImplementedException(); }
        public Message addResreachRecord(string numbering, int userId) { throw new NotImplementedException(); }
        public Message deleteResreachRecord(int id) { throw new NotImplementedException(); }
        public Results<int> GetNullField(string numbering, string tableName) { throw new NotImplementedException(); }
        public Message ChangeTiJiao(string numbering) { throw new NotImplementedException(); }
        public Message ChangeWCZT(string numbering) { throw new NotImplementedException(); }
        public Message ChangeWCZTBySCID(int scID, string numbering, string tablename) { throw new NotImplementedException(); }
        public Message DeleteSCXX(int ID) { throw new NotImplementedException(); }
        public Message GetDYBGEventInfo(int departID, string departName, int ID, string fullName, string numbering, string eventName) { throw new NotImplementedException(); }
        public Results<string> IsHaveEvent(string numbering, string eventName) { throw new NotImplementedException(); }
        public Results<string> DownFile(string numbering) { throw new NotImplementedException(); }
        public Results<supportClasses.GraphicInfo> AddGraphicInfo(string queryJson) { throw new NotImplementedException(); }
        public Message EditGraphicInfo(string queryJson) { throw new NotImplementedException(); }
        public Results<supportClasses.GraphicInfo> GetGraphicInfo(int ID) { throw new NotImplementedException(); }
        public Message DeleteGraphicInfo(int ID) { throw new NotImplementedException(); }
        public Results<BaseDMAreaItem> GetDMAreasTree() { throw new NotImplementedException(); }
        public Results<BaseDMAreaItem> GetPriorDMAreas() { throw new NotImplementedException(); }
        public Lawer.Status WaterBalanceEntryPost(Stream s) { throw new NotImplementedException(); }
        public Results<SensorValue> GetWeakPressurePassedRate(string areaId, string stmonth, string endmonth) { throw new NotImplementedException(); }
        public Results<StatItem<SensorValue> > GetDayAccumulateFlow(string areaId, string stdate, string enddate) { throw new NotImplementedException(); }
        public Results<StatItem<SensorValue> > GetNightMinFlow(string areaId, string stdate, string enddate) { throw new NotImplementedException(); }
        public Results<AbnormalAlarm> GetAlarmInfo(string stdate, string enddate, string type) { throw new NotImplementedException(); }
        public Message PostComment(string areaId, string reportTime, string commentText, string commentTime, string commentName, string commentId) { throw new NotImplementedException(); }
        public Results<CommentItem> GetComment(string areaId, string reportTime, string start, string limit) { throw new NotImplementedException(); }
        public Lawer.Status BindUserToArea(List<supportClasses.BindUserToAreaValue> BindUserToArea) { throw new NotImplementedException(); }
        public Lawer.Status unBindSensorToArea(int areaID, string sensorID) { throw new NotImplementedException(); }
        public Lawer.Status BindSensorToArea(List<supportClasses.BindSensor> bindsensor) { throw new NotImplementedException(); }
        public Lawer.Results<supportClasses.BindUserToArea> queryBindUser(int pageNumber, int pageSize, string queryState, int id, int userID, int AreaID, string queryInfo, string area, string areaInfo, string isPage) { throw new NotImplementedException(); }
        public Lawer.Results<supportClasses.BindSensorToArea> queryBindSensor(int pageNumber, int pageSize, string queryState, int SensorID, string queryContent, string Type, int AreaID) { throw new NotImplementedException(); }
        public Lawer.Results<supportClasses.BindUserToAreaID> queryBindUserID(int pageNumber, int pageSize, string queryState, int SensorID, string queryContent, string Type, int AreaID) { throw new NotImplementedException(); }
        public Message SetStationScale(string scales) { throw new NotImplementedException(); }
        public Message SetStationScalePost(Stream requestStream) { throw new NotImplementedException(); }
        public Lawer.Status PostFabulous(supportClasses.DMAPostFabulous DMAFabulous) { throw new NotImplementedException(); }
        public Results<supportClasses.DMAGetFabulous> GetFabulous(string ReportTime, string AreaId, string CommentId) { throw new NotImplementedException(); }
        public List<OptionData> StationTypeOptions() { throw new NotImplementedException(); }
        public List<OptionData> StationOptions(string stationTypeId) { throw new NotImplementedException(); }
        public List<OptionData> SensorTypeOptions(string stationId) { throw new NotImplementedException(); }
        public List<OptionData> SensorOptions(string stationId, string sensorTypeId) { throw new NotImplementedException(); }
        public List<RealtimeData> SensorRealtime(Stream stream) { throw new NotImplementedException(); }
        public ScadaState GetScadaState() { throw new NotImplementedException(); }
        public Message PumpMonitor() { throw new NotImplementedException(); }
        public Message GetBoosterAreaList() { throw new NotImplementedException(); }
        public List<Booster> GetBoosterList(string area, string name, string type) { throw new NotImplementedException(); }
        public Results<AlarmCount> GetCurrentAlarmAnalysis(string startTime, string endTime) { throw new NotImplementedException(); }
        public Results<FlowMonitorItem> FlowMonitor(string area, string name, int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Message WaterQualityMonitor(string area, string name) { throw new NotImplementedException(); }
        public Message PressureMonitor(string area, string name, string sensorTypes, string stationTypes) { throw new NotImplementedException(); }
        public Results<DailyWaterSupply> GetDailyWaterSupply(string stationTypes, string sensorTypes, string startTime, string endTime) { throw new NotImplementedException(); }
        public Results<TimeValue> GetMonthSupplyWater(string stationTypes, string sensorTypes, string startTime, string endTime) { throw new NotImplementedException(); }
        public StationVO GetStationData(string stationID) { throw new NotImplementedException(); }
        public Results<FactoryMonitor> GetFactoryMonitorData(string stationTypes, string sensorTypes) { throw new NotImplementedException(); }
        public Lawer.Status UpdateSensorLimit(string type, string list, string uplimit, string lowlimit, string delay, string mutation) { throw new NotImplementedException(); }
        public Lawer.Results<SensorTypeData> GetSensorTypeList() { throw new NotImplementedException(); }
        public Lawer.Results<SSensors> GetStationSensors() { throw new NotImplementedException(); }
        public Lawer.Results<SSensors> GetSensorTypeSensors() { throw new NotImplementedException(); }
        public Lawer.Results<RemoteMeterMonitorItem> GetRemoteMeterMonitorData(string area, string filter, string sensorTypes, string stationTypes, int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Lawer.Results<string> GetSensors(string stationNames, string sensorNames) { throw new NotImplementedException(); }
        public Lawer.Status SyncScada_PS() { throw new NotImplementedException(); }
        public Lawer.Status SyncScada_KT() { throw new NotImplementedException(); }
        public Lawer.Results<MELRIMEX.BrkTagBasicInfo> GetKingScadaTags() { throw new NotImplementedException(); }
        public Lawer.Results<BrkTagDataKing> GetKingScadaTagsRealTimeDatas(string tagIds) { throw new NotImplementedException(); }
        public Lawer.Results<BrkTagDataKing> GetKingScadaTagsRealTimeDatasByTagNames(string tagNames) { throw new NotImplementedException(); }
        public Results<AlarmData> GetXyCurrentAlarmList(string stationTypeName, string stationName, string sensorID, string startTime, string endTime, int pageSize, int pageIndex) { throw new NotImplementedException(); }
        public Message editSensorInfo(string sensorID, int isReceive) { throw new NotImplementedException(); }
        public Dictionary<string, double> GetStationDailySupply(string stationTypeName, string stationName, string waterSensorNames) { throw new NotImplementedException(); }
        public double GetStationCurrentDaySupply(string stationTypeName, string stationName, string waterSensorNames) { throw new NotImplementedException(); }
        public List<SensorInfo> GetStationRealKeySensors(string stationTypeName, string stationName) { throw new NotImplementedException(); }
        public Message abc(int a, int b) { throw new NotImplementedException(); }
        public Stream GetRealTimeScadaForTipGzip(string stationID, string userId) { throw new NotImplementedException(); }
        public DataTypes.RealTimeScadaData GetRealTimeScadaAllPost(Stream requestStream) { throw new NotImplementedException(); }
        public Stream GetStationListGzip(string stationTypeID) { throw new NotImplementedException(); }
        public System.ServiceModel.Channels.Message GetSensorLimitValues(string sensorID) { throw new NotImplementedException(); }
        public System.ServiceModel.Channels.Message SetSensorLimitValues(string sensorIDs, string sensorLimits) { throw new NotImplementedException(); }
        public Message SetSensorLimitValuesPost(string sensorIDs, Stream requestStream) { throw new NotImplementedException(); }
        public Message GetSensorTypeSensorData(string sensorTypeID) { throw new NotImplementedException(); }
        public Lawer.Results<ScadaAreaInfo> AddScadaAreaPost(System.IO.Stream requestStream) { throw new NotImplementedException(); }
        public Lawer.Results<ScadaAreaInfo> EditScadaAreaPost(System.IO.Stream requestStream) { throw new NotImplementedException(); }
        public Lawer.Results<ScadaAreaInfo> DeleteScadaAreaPost(System.IO.Stream requestStream) { throw new NotImplementedException(); }
        public Message SetPipeLineDataPost(Stream stream) { throw new NotImplementedException(); }
        public Message GetReportHistoryDataPost(Stream requestStream) { throw new NotImplementedException(); }
        public Message GetSpecialProjectPost(Stream requestStream) { throw new NotImplementedException(); }
        public Message AddAreaPost(Stream stream) { throw new NotImplementedException(); }
        public Message EditAreaPost(Stream stream) { throw new NotImplementedException(); }
        public Message SetStructureDataPost(Stream stream) { throw new NotImplementedException(); }
    }
}
