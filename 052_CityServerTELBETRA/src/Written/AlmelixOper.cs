/*
 * Groups the data-access classes behind the REST service. CollectOper reads and writes the work
 * area table directly through DataBaseHelper with parameterized SQL. The maintenance plan methods
 * translate this project's models into TelnoDex types and hand the call to EquipmentMaintenance.
 * Every other method throws the 501 fault built by AlmelixPending. Methods that take pointLineType
 * check it before anything else, so a non-blank value always ends in that fault and no downstream
 * call is made.
 */
namespace CityServer.TELBETRA
{
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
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
    /// (CollectOper, EventMangeAlmelixOper, ProjectQueryOper), which no file holds. Written: the work areas (the
    /// part's 采集作业区台账, its fields those of CollectModal) and the maintenance plans, their tasks and deletion,
    /// handed on to 302's maintenance (EquipmentMaintenance). No file shows what the plans' linked pipe kinds
    /// (pointLineType) select, the tables of the old tasks, plan details and emission views, the hidden-danger and
    /// water type filters, nor the GIS layers synced and exported: those answer 501 (README).
    /// </summary>
    internal static class AlmelixPending
    {
        /// <summary>
        /// Builds, rather than throws, a WebFaultException carrying HTTP 501 Not Implemented;
        /// callers throw it so WCF sends that status to the client.
        /// </summary>
        internal static WebFaultException Of()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }

    public class CollectOper
    {
        /// <summary>The work areas (采集作业区台账), in their order.</summary>
        public List<CollectModal> GetCollectAreaList()
        {
            // Rows come back sorted by ID, so the list order is the same between calls on
            // unchanged data.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select ID, 作业区名称, 作业区负责人名称, 作业区负责人ID, 作业区范围 from 采集作业区台账 order by ID");
            // A null table gives an empty list; each column value goes through DBTool's
            // conversions before it reaches the model.
            return dt == null ? new List<CollectModal>() : dt.Rows.Cast<DataRow>().Select(r => new CollectModal
            {
                ID = DBTool.ToInt(r["ID"]),
                name = DBTool.ToString(r["作业区名称"]),
                userNames = DBTool.ToString(r["作业区负责人名称"]),
                userIds = DBTool.ToString(r["作业区负责人ID"]),
                polygon = DBTool.ToString(r["作业区范围"])
            }).ToList();
        }

        /// <summary>A work area added (ID 0) or changed; "" when done, else why not.</summary>
        public string OperCollectArea(CollectModal data)
        {
            // A null model or a blank name is rejected before any database call.
            if (data == null || string.IsNullOrWhiteSpace(data.name))
            {
                return "作业区名称不能为空";
            }
            // One parameter set serves both statements; the insert does not use @id, and null text
            // fields are stored as empty strings.
            DbPara[] paras = { DbPara.New("name", data.name), DbPara.New("userNames", data.userNames ?? ""), DbPara.New("userIds", data.userIds ?? ""), DbPara.New("polygon", data.polygon ?? ""), DbPara.New("id", data.ID) };
            // A positive ID updates that row; 0 or a negative ID inserts a new row, and the insert
            // supplies no ID of its own.
            int done = data.ID > 0
                ? DataBaseHelper.ExecuteNonQuery("update 采集作业区台账 set 作业区名称 = @name, 作业区负责人名称 = @userNames, 作业区负责人ID = @userIds, 作业区范围 = @polygon where ID = @id", paras)
                : DataBaseHelper.ExecuteNonQuery("insert into 采集作业区台账 (作业区名称, 作业区负责人名称, 作业区负责人ID, 作业区范围) values (@name, @userNames, @userIds, @polygon)", paras);
            // An update that matches no row affects 0 rows and is reported as missing or failed;
            // after an insert the caller gets no new ID back.
            return done > 0 ? "" : "作业区不存在或保存失败";
        }

        /// <summary>A work area deleted; "" when done, else why not.</summary>
        public string DelCollectArea(string id)
        {
            int areaID;
            // A non-numeric ID is refused without touching the database.
            if (!int.TryParse(id, out areaID))
            {
                return "作业区ID不正确";
            }
            // Zero affected rows means no work area had that ID.
            return DataBaseHelper.ExecuteNonQuery("delete from 采集作业区台账 where ID = @id", DbPara.New("id", areaID)) > 0 ? "" : "作业区不存在";
        }

        /// <summary>302's tasks of the plans given or picked by the list's filters; the linked pipe kinds select what no file shows.</summary>
        public int MultiTentativeInfoSaveInfo(ScheduleAndParamsInfo info, out string statusCode, out string errMsg)
        {
            // A non-blank pointLineType ends the call with the 501 fault before the input is
            // validated or copied.
            if (info != null && !string.IsNullOrWhiteSpace(info.pointLineType))
            {
                throw AlmelixPending.Of();
            }
            // Copies the request into TelnoDex's type, turning every null string into an empty
            // one; flag is copied as it is and the schedule is converted through ToTelnoDex.
            TelnoDex.ScheduleAndParamsInfo items = info == null ? null : new TelnoDex.ScheduleAndParamsInfo
            {
                flag = info.flag, userID = info.userID ?? "", bizName = info.bizName ?? "", station = info.station ?? "", area = info.area ?? "", planStatus = info.planStatus ?? "",
                dateFrom = info.dateFrom ?? "", dateTo = info.dateTo ?? "", taskInfo = info.taskInfo ?? "", schedule = EventMangeAlmelixOper.ToTelnoDex(info.schedule)
            };
            // A missing request or schedule yields status 0004 and -1 without calling
            // EquipmentMaintenance.
            if (items == null || items.schedule == null)
            {
                statusCode = "0004";
                errMsg = "参数错误";
                return -1;
            }
            // Otherwise the return value, status code and message all come from
            // EquipmentMaintenance.
            return new EquipmentMaintenance().MultiTentativeInfoSaveInfo(items, out statusCode, out errMsg);
        }
        /// <summary>
        /// These task, detail, emission view and sync methods always throw the 501 fault, whatever
        /// their arguments.
        /// </summary>
        public List<CureTaskInfo> TELBETRA_GetTaskinfoList(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string taskInfo, string cureMan, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<DetialList> TELBETRA_GetDetial(int pageSize, int pageIndex, string sortFields, string direction, string planName, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<Emissions> TELBETRA_GetEmissionsView(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string eventState, string eventInfo, string eventName, string areaName, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<Emissions> TELBETRA_GetEmissionsViewList(string dateFrom, string dateTo, string station, string eventState, string eventInfo, string eventName, string areaName, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public Status SyncCollectInfoOfYinJing(string layerName) => throw AlmelixPending.Of();
    }

    public class EventMangeAlmelixOper
    {
        /// <summary>
        /// The event overview, state count and export methods likewise always throw the 501 fault.
        /// </summary>
        public List<EventItemALMELIX> GetEventOverviewWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string wtType, string sTime, string eTime, string hiddenDangers, out int totalNum, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string wtType, string sTime, string eTime, string hiddenDangers, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public string ExportEventOverviewInfoALMELIX(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string wtType, string sTime, string eTime, string hiddenDangers, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public string ExportChoiceEventALMELIX(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string choiceEvent, string wtType, string sTime, string eTime, out string statusCode, out string errMsg) => throw AlmelixPending.Of();
        public Stream ExportEventXHSZG(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string choiceEvent, string wtType, string sTime, string eTime, string hiddenDangers) => throw AlmelixPending.Of();
        /// <summary>302's plan list in the part's model; the linked pipe kinds select what no file shows.</summary>
        public List<ScheduleTask> GetEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string pointLineType, string filter, out int totalNum, out string statusCode, out string errMsg)
        {
            // The pointLineType check runs first, so nothing is queried when it is given.
            NoPointLineType(pointLineType);
            // pointLineType is not passed on; each returned TelnoDex task is copied field by field
            // into this project's ScheduleTask, and fields not listed keep their defaults.
            return new EquipmentMaintenance().GetEquipmentMaintenancePlanList(userID, pageSize, pageIndex, sortFields, direction, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo,
                typeValve, filter, out totalNum, out statusCode, out errMsg).Select(t => new ScheduleTask
                {
                    ID = t.ID, UserID = t.UserID, BizName = t.BizName, GisCode = t.GisCode, GisLayer = t.GisLayer, DeviceCode = t.DeviceCode, Position = t.Position, BizAccountTable = t.BizAccountTable,
                    AccountFields = t.AccountFields, BizTaskTable = t.BizTaskTable, TaskFields = t.TaskFields, BizFeedBackTable = t.BizFeedBackTable, TaskCode = t.TaskCode, IsDelay = t.IsDelay,
                    IsDrawBack = t.IsDrawBack, Area = t.Area, PlanCureType = t.PlanCureType, RelateEvent = t.RelateEvent, isAbnormal = t.isAbnormal, WebRow = t.WebRow, MobileRow = t.MobileRow,
                    IsAreaShow = t.IsAreaShow, IsSynData = t.IsSynData, PlanID = t.PlanID
                }).ToList();
        }

        public List<string> ExportEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string taskInfo, string typeValve, string filter, string pointLineType, string planStatus, string useStatus, out int totalNum, out string statusCode, out string errMsg)
        {
            NoPointLineType(pointLineType);
            // planStatus and useStatus are passed after filter, not in this method's own parameter
            // order, and pointLineType is dropped; edits here must follow names, not positions.
            return new EquipmentMaintenance().ExportEquipmentMaintenancePlanList(userID, pageSize, pageIndex, sortFields, direction, bizName, dateFrom, dateTo, station, area, taskInfo, typeValve, filter,
                planStatus, useStatus, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>302's tasks of a plan for its undertakers (one a schedule given).</summary>
        public int TentativeInfoSave(List<TentativeScheduleTask> infos, out string statusCode, out string errMsg)
        {
            // A null list is passed on as null; otherwise each schedule is converted, and null
            // entries stay null.
            return new EquipmentMaintenance().TentativeInfoSave(infos == null ? null : infos.Select(ToTelnoDex).ToList(), out statusCode, out errMsg);
        }

        public int DeleteRecordList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string pointLineType, string filter, out string statusCode, out string errMsg)
        {
            NoPointLineType(pointLineType);
            // The filters are passed on unchanged except pointLineType, which has already been
            // checked to be blank.
            return new EquipmentMaintenance().DeleteRecordList(userID, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo, typeValve, filter, out statusCode, out errMsg);
        }

        /// <summary>The part's schedule as 302's (its plan name, remark and creation are the part's own).</summary>
        internal static TelnoDex.TentativeScheduleTask ToTelnoDex(TentativeScheduleTask task)
        {
            // Only the nine listed fields are copied, with each null string becoming an empty one;
            // no other field of either type is carried over.
            return task == null ? null : new TelnoDex.TentativeScheduleTask
            {
                ID = task.ID ?? "", bizType = task.bizType ?? "", keepType = task.keepType ?? "", userID = task.userID ?? "", userName = task.userName ?? "",
                dateFrom = task.dateFrom ?? "", dateEnd = task.dateEnd ?? "", gisCode = task.gisCode ?? "", taskName = task.taskName ?? ""
            };
        }

        /// <summary>What the plans' linked pipe kinds select is written nowhere: 501 when they are given.</summary>
        private static void NoPointLineType(string pointLineType)
        {
            // Null, empty and whitespace-only values pass; any other value throws the 501 fault.
            if (!string.IsNullOrWhiteSpace(pointLineType))
            {
                throw AlmelixPending.Of();
            }
        }
    }

    public class ProjectQueryOper
    {
        /// <summary>
        /// The GIS export, photo sync and query export always throw the 501 fault.
        /// </summary>
        public static Stream ExportGisInfo(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, string type) => throw AlmelixPending.Of();
        public Status SyncWellInfoOfPhoto(string mapName, string startTime, string endTime) => throw AlmelixPending.Of();
        public Stream QueryExportToExcel(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, string getAll, string sortType) => throw AlmelixPending.Of();
    }
}
