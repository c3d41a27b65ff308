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

    public class MobileTask
    {
        public static ResultData<TaskInfo> FetchCurrentTask(int userID) { throw Pending.No(); }
        public static ResultWithoutData ChangePartolMan(string taskID, string oldMan, string newMan) { throw Pending.No(); }
        public static ResultData<TaskInfo> FetchPatrolTaskByGisCode(int userID, string gisCode) { throw Pending.No(); }
        public static ResultData<TaskInfo> FetchCurrentTaskNoPoints(int userID, string existIDs, string patrolType, bool requireUnbrokenLine) { throw Pending.No(); }
        public static ResultData<TaskInfo> FetchCurrentTaskNoPointsV2(int userID, string existIDs, string patrolType, bool requireUnbrokenLine) { throw Pending.No(); }
        public static ResultData<string> FetchPointsByZip(int taskID) { throw Pending.No(); }
        public static Stream FetchPointsWithGZip(int taskID) { throw Pending.No(); }
        public static Stream FetchPointStateByGZip(int userID) { throw Pending.No(); }
        public static ResultData<FeedbackDicItem> FetchFeedbackDicItems(int planID, int filterID) { throw Pending.No(); }
        public static ResultData<KeyPoint> FetchKeyPoints(int taskID) { throw Pending.No(); }
        public static ResultWithoutData ArriveKeyPoint(int id, int userID, string arriveTime) { throw Pending.No(); }
        public static ResultWithoutData ArriveKeyPoints(int userID, List<ArrivedTask> taskList) { throw Pending.No(); }
        public static ResultWithoutData Feedback(int pointID, int userID, List<FeedbackItem> items) { throw Pending.No(); }
        public static ResultWithoutData FinishTask(int id) { throw Pending.No(); }
        public static ResultWithoutData FeedbackTask(int id, int userID, int feedbackID) { throw Pending.No(); }
        public static Results<int> PatrolPointFeedback(int userId, int taskPointId, TelnoDex.FeedbackData feedbackData) { throw Pending.No(); }
        public static ResultData<NoteInfo> FetchTodayNote(int userID) { throw Pending.No(); }
        public static ResultWithoutData ReportTodayNoteRemark(string userID, string detail, string remark) { throw Pending.No(); }
        public ResultData<NoteInfo> FetchPatrolNotes(int pageSize, int pageNum, string sortFields, string direction) { throw Pending.No(); }
    }

    public class MobileTrace
    {
        public static readonly DateTime EMPTY_DATETIME_VALUE = DateTime.MinValue;
        public static bool IsEmpty(DateTime time) { return time == EMPTY_DATETIME_VALUE; }
        public static ResultWithoutData ReportTrace(int userID, List<TracePoint> points) { throw Pending.No(); }
        public static ResultData<int> BatchReportTrace(int userID, List<TracePoint> points) { throw Pending.No(); }
        public static ResultData<int> BatchReportTrace2(int userID, List<TracePoint> points) { throw Pending.No(); }
        public static ResultData<int> BatchReportTrace4(int userID, List<TracePoint> points) { throw Pending.No(); }
        public static ResultData<int> CacheLocus(int userID, List<TracePoint> points, string table) { throw Pending.No(); }
        public static ResultData<int> WriteLocusCache2DB(string table) { throw Pending.No(); }
        public static ResultData<TracePoint> FetchTraceStatistics(int userID, string start, string end) { throw Pending.No(); }
        public static ResultData<TracePoint> FetchRealtimePosition(int isOnlyOnline) { throw Pending.No(); }
        public static ResultData<TracePoint> FetchHistoryTrace(string loginName, string startTime, string endTime, int isOptimize) { throw Pending.No(); }
        public static ResultData<ClusterPoint> Cluster(int userID, string startTime, string endTime) { throw Pending.No(); }
        public static ResultData<ClusterPointUserList> ClusterList(string userInfo, string startTime, string endTime) { throw Pending.No(); }
        public static ResultsEx<TracePoint> FetchOneDayTrace(string station, string userID, string day, int pageIndex, int pageSize, string accuracy) { throw Pending.No(); }
        public static ResultsEx<string> TrackManOneDayInfo(string day, string station) { throw Pending.No(); }
        public static ResultsEx<string> ExportFetchOneDayTrace(string station, string userID, string day, string accuracy) { throw Pending.No(); }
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

    public class ManualPatrolOper : PatrolOper
    {
        public string CreateAllPatrolTask(string myUser, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string datePlanFrom, string datePlanTo,
            string station, string creator, string patroler, string description, string useflag, string sqlWhere, string sysType) { throw Pending.No(); }
        public string CreatePatrolTask_Mannul(long tmpID, out List<long> taskIds) { throw Pending.No(); }
        public TaskInfo GetTaskInfo(long taskId) { throw Pending.No(); }
        public string CreatePatrolTaskByID(int planID, long taskId) { throw Pending.No(); }
    }

    public partial class MyPlan
    {
        public static ResultsEx<PatrolInfo> FetchPatrollist(string station, string userName, string dateFrom) { throw Pending.No(); }
        public static ResultsEx<string> ExportPatrollistReportV1(string station, string userName, string dateFrom) { throw Pending.No(); }
        public static ResultsEx<string> FetchPatrolTaskStationList(string sysType) { throw Pending.No(); }
        public static ResultsEx<string> FetchStationList(string sysType) { throw Pending.No(); }
        public static ResultsEx<string> FetchRegionList(string stationName) { throw Pending.No(); }
        public static DataTable PersonnelWorkByStation(string station, string dateFrom, string dateTo, string sysType, string UserID, string sortFields, string direction, string department, string role, string patrolType) { throw Pending.No(); }
        public static DataTable PersonnelWorkByStationByDept(string dept, string dateFrom, string dateTo, string sysType, string UserID, string patrolType) { throw Pending.No(); }
        static void InitRoutinePatrol_Time(out int tolenceTime) { throw Pending.No(); }
    }
}

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    public class ArrivedTask { }
    public class ClusterPoint { }
    public class ClusterPointUserList { }
    public class TracePoint
    {
        public string ReportTime { get; set; }
        public DateTime ReportDateTime { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
    }
}
