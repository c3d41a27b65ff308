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
        public Message AddMeteringArea(string creator, string areaCode, string areaName, string parentId, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage, string level) { throw new NotImplementedException(); }
        public Message GetMeteringArea() { throw new NotImplementedException(); }
        public Message DeleteMeteringArea(string id) { throw new NotImplementedException(); }
        public Message ModifyMeteringArea(string id, string areaCode, string areaName, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage) { throw new NotImplementedException(); }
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
        public Lawer.Status PostFabulous(supportClasses.DMAPostFabulous DMAFabulous) { throw new NotImplementedException(); }
        public Results<supportClasses.DMAGetFabulous> GetFabulous(string ReportTime, string AreaId, string CommentId) { throw new NotImplementedException(); }
        public Lawer.Status SyncScada_PS() { throw new NotImplementedException(); }
        public Lawer.Status SyncScada_KT() { throw new NotImplementedException(); }
    }
}
