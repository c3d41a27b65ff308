// TEMPORARY: the classes and members the patrol standard's files call and no file holds, with their
// signatures from their callers; their bodies are written next (each answers 501 until then).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    static class Pending
    {
        internal static Exception No() { return new WebFaultException(HttpStatusCode.NotImplemented); }
    }

    public class MaintainTaskMng
    {
        public List<string> GetBizNameList() { throw Pending.No(); }
        public List<DevMaintainInfo> GetAllMaintainInfo() { throw Pending.No(); }
        public int CreateLedgerTask(string maintainTypeName, string regName) { throw Pending.No(); }
        public int CreateStationTask(string maintainTypeName, string deviceType, string ids) { throw Pending.No(); }
        public List<DevMaintainRegInfo> GetAllRegInfo(string maintainTypeName) { throw Pending.No(); }
        public List<DevMaintainRegInfo> GetRegInfo(string regName, string userId, string maintainTypeName) { throw Pending.No(); }
        public List<DevMaintainRegInfo> GetPlanAreaInfo() { throw Pending.No(); }
        public string GetLastErrorInfo() { throw Pending.No(); }
        public string GetLastSuccessInfo() { throw Pending.No(); }
        public bool CreateTaskByID(string maintainTypeName, int ledgerID) { throw Pending.No(); }
        public bool UpdateLedgerTbl(string maintainTypeName, DevMaintainRegInfo regInfo) { throw Pending.No(); }
        public void DelRegNotPairLedger(string maintainTypeName) { throw Pending.No(); }
        public bool InitLedgerTbl(string maintainTypeName) { throw Pending.No(); }
        public bool UpdateGisRegInfo(string layerName, string layerKeyFld) { throw Pending.No(); }
        public bool UpdateGisDataFldVal(string layerName, string layerKeyFld, string regName) { throw Pending.No(); }
        public bool updateMaintainTaskTime(string maintainTypeName) { throw Pending.No(); }
        public ResultWithoutData XJSynchronizationYH(string regionalName, string level) { throw Pending.No(); }
        public ResultWithoutData DWXSynchronizationXJ(string mapServerName, string keyfield, string station) { throw Pending.No(); }
        public ResultWithoutData GetXZName(string keyword) { throw Pending.No(); }
        public ResultWithoutData XZSynchronizationXJ(Stream stream) { throw Pending.No(); }
        public ResultWithoutData BDChangeGW(string coords) { throw Pending.No(); }
    }

    public partial class MyPlan
    {
        public static ResultsEx<PatrolInfo> FetchPatrollist(string station, string userName, string dateFrom) { throw Pending.No(); }
        public static ResultsEx<string> ExportPatrollistReportV1(string station, string userName, string dateFrom) { throw Pending.No(); }
    }
}

