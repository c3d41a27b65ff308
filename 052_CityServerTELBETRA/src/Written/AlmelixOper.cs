namespace CityServer.TELBETRA
{
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;
    using CityServer.TELBETRA.Model;
    using TelnoDex;
    using ScheduleAndParamsInfo = CityServer.TELBETRA.Model.ScheduleAndParamsInfo;
    using ScheduleTask = CityServer.TELBETRA.Model.ScheduleTask;
    using TentativeScheduleTask = CityServer.TELBETRA.Model.TentativeScheduleTask;

    /// <summary>
    /// The data layer that REST calls for the work areas, the point and line maintenance plans, the emission
    /// stations' views, the hidden-danger event boxes and their exports, and the GIS syncs and exports
    /// (CollectOper, EventMangeAlmelixOper, ProjectQueryOper): no file holds it, and none shows the tables and
    /// columns it reads and writes (the work areas, the plans' point/line kind and use state, the hidden-danger
    /// and water type filters, the emission views) nor the GIS layers it syncs. Each member answers 501 (README).
    /// </summary>
    internal static class AlmelixPending
    {
        internal static WebFaultException Of()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }

    public class CollectOper
    {
        public List<CollectModal> GetCollectAreaList() => throw AlmelixPending.Of();
        public string OperCollectArea(CollectModal data) => throw AlmelixPending.Of();
        public string DelCollectArea(string id) => throw AlmelixPending.Of();
        public int MultiTentativeInfoSaveInfo(ScheduleAndParamsInfo info, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<CureTaskInfo> TELBETRA_GetTaskinfoList(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string taskInfo, string cureMan, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<DetialList> TELBETRA_GetDetial(int pageSize, int pageIndex, string sortFields, string direction, string planName, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<Emissions> TELBETRA_GetEmissionsView(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string eventState, string eventInfo, string eventName, string areaName, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<Emissions> TELBETRA_GetEmissionsViewList(string dateFrom, string dateTo, string station, string eventState, string eventInfo, string eventName, string areaName, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public Status SyncCollectInfoOfYinJing(string layerName) => throw AlmelixPending.Of();
    }

    public class EventMangeAlmelixOper
    {
        public List<EventItemALMELIX> GetEventOverviewWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string wtType, string sTime, string eTime, string hiddenDangers, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string wtType, string sTime, string eTime, string hiddenDangers, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public string ExportEventOverviewInfoALMELIX(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string wtType, string sTime, string eTime, string hiddenDangers, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public string ExportChoiceEventALMELIX(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string choiceEvent, string wtType, string sTime, string eTime, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public Stream ExportEventXHSZG(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string choiceEvent, string wtType, string sTime, string eTime, string hiddenDangers) => throw AlmelixPending.Of();
        public List<ScheduleTask> GetEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string pointLineType, string filter, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<string> ExportEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string taskInfo, string typeValve, string filter, string pointLineType, string planStatus, string useStatus, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public int TentativeInfoSave(List<TentativeScheduleTask> infos, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public int DeleteRecordList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string pointLineType, string filter, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
    }

    public class ProjectQueryOper
    {
        public static Stream ExportGisInfo(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, string type) => throw AlmelixPending.Of();
        public Status SyncWellInfoOfPhoto(string mapName, string startTime, string endTime) => throw AlmelixPending.Of();
        public Stream QueryExportToExcel(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, string getAll, string sortType) => throw AlmelixPending.Of();
    }
}
