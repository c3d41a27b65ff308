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
        public Message SynSecWaterSupplyData() { throw new NotImplementedException(); }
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
        public Lawer.Status SyncScada_PS() { throw new NotImplementedException(); }
        public Lawer.Status SyncScada_KT() { throw new NotImplementedException(); }
    }
}
