using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        public static List<FieldSchema> GetFieldTableInfoNew(List<string> str_ListC1, string eventTableName, string caseTableName, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetFieldTableInfoNew");
        public static string GetMultiTableQueryString(List<FieldSchema> fieldsInfo) => throw Pending.Of("EquipmentMaintenance.GetMultiTableQueryString");
        public List<EventItem> GetDeviceRelateEvent(string events, string gisCode, string deviceCode, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetDeviceRelateEvent");
        public List<RegulatorModel> GetRegulatorList(string id, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetRegulatorList");
        public List<MeterModel> GetMeterList(string id, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetMeterList");
        public List<MaintanceConfig> GetMaintenceConfig(string bizName, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetMaintenceConfig");
        public List<FlowNodeMeta> GetMaintenceQueryConfig(string bizName, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetMaintenceQueryConfig");
        public List<string> GetMaintenceStationList(string bizName, string userID, string sysType, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetMaintenceStationList");
        public TreeNodeSerializable GetUserDepartTree(string bizName, string userID, string departID, string userRole) => throw Pending.Of("EquipmentMaintenance.GetUserDepartTree");
        public Status DrawBackCheckInfo(string id, string taskTableName) => throw Pending.Of("EquipmentMaintenance.DrawBackCheckInfo");
        public List<ScheduleTask> GetEquipScheduleTasks(string userID, string planType, string cureMan, string taskInfo, int pagesize, int currentPageNo, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve, string pageType, string taskField, out int totalnum, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetEquipScheduleTasks");
        public List<ScheduleTask> GetHistoryMaintenanceScheduleTasks(string userID, string bizName, string gisCode, string gisLayer, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetHistoryMaintenanceScheduleTasks");
        public List<string> GetEquipmentMaintenanceScheduleTasksID(string userID, string cureMan, string taskInfo, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetEquipmentMaintenanceScheduleTasksID");
        public List<string> GetEquipScheduleTasksExportUrl(string userID, string planType, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string pageType, string taskField, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetEquipScheduleTasksExportUrl");
        public List<EventItemState> FbkTaskNumTip(string userID, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string station, string checkState, string area, string gisCode, string deviceID, string feedBackState, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.FbkTaskNumTip");
        public List<ScheduleTask> GetStationScheduleTasks(string userID, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetStationScheduleTasks");
        public List<string> GetStationScheduleTasksExportUrl(string userID, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetStationScheduleTasksExportUrl");
        public List<EventItemState> GetStationScheduleTasksNumTips(string userID, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetStationScheduleTasksNumTips");
        public List<ScheduleTask> GetComplicateVerifyTasksViaCaseNo(string userID, int pageSize2, int pageIndex2, string sortFields, string direction, string caseNo, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetComplicateVerifyTasksViaCaseNo");
        public List<string> GetAreaNamesRelationToBizName(string userID, string bizName, string station, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetAreaNamesRelationToBizName");
        public List<string> GetMaintenancePlanCureType(string bizName, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetMaintenancePlanCureType");
        public List<MaintenanceFeedBack> GetMaintenanceFBConfigList(string bizName, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetMaintenanceFBConfigList");
        public List<FlowTableInfo> GetFeedBackInfoRelateTaskCode(string userID, string bizTaskTable, string bizFeedBackTable, string taskCode, string bizName, string feedBackType, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetFeedBackInfoRelateTaskCode");
        public List<string> GetMaintenanceFeedBackInfoList(string userID, string bizName, string feedBackType, string bizFeedBackTable, string taskCode, string sysType, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetMaintenanceFeedBackInfoList");
        public List<string> GetMaintenanceMaterialUserList(string userID, string bizName, string taskCode, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetMaintenanceMaterialUserList");
        public List<UserInfo> GetRoleInfo(string role, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetRoleInfo");
        public FlowNodeMeta GetTableFlowNodeMeta(string arg0, string id, string feedTable, List<FieldSchema> schList, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetTableFlowNodeMeta");
        public string GetTableByLevel(string bizName, int arg1, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetTableByLevel");
        public string GetStationCondition(string stationType, string stationName, string equipmentType, string partType, string dateTo, string dateFrom, string periodTypes) => throw Pending.Of("EquipmentMaintenance.GetStationCondition");
        public string SplitSepratorParams(string parentDeviceType) => throw Pending.Of("EquipmentMaintenance.SplitSepratorParams");
        public static DataRow GetEquipmentAccountConfigInfo(string userID, string bizName, string arg2, string arg3, out string sfurl, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetEquipmentAccountConfigInfo");
        public static List<FieldSchema> GetFieldTableInfo(List<string> fieldList, string bizAccountTable, string taskTable, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetFieldTableInfo");
        /// <summary>The stations in the user's reach (FlowMethod's, the one lookup of them).</summary>
        public List<string> GetUserStations(string userID, out string statusCode, out string errMsg)
        {
            return FlowMethod.GetUserStations(userID, out statusCode, out errMsg);
        }
        public string GetTaskSql(string userID, string sortFields, string taskTableName, string table, string extraPar, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string planType, string station, string area, string gisCode, string cureMan, string taskInfo, string pageType, string taskField, string arg17) => throw Pending.Of("EquipmentMaintenance.GetTaskSql");
        public string GetStationTaskCondition(string arg0, string stationType, string equipmentType, string partType, string arg4, string dateTo, string dateFrom, string cureMan, string arg8, string stationName, string taskInfo, string periodTypes) => throw Pending.Of("EquipmentMaintenance.GetStationTaskCondition");
        /// <summary>The flow's first node (FlowMethod's).</summary>
        public string GetFirstNodeNameByFlowName(string flowName, out string statusCode, out string errMsg)
        {
            return FlowMethod.GetFirstNodeNameByFlowName(flowName, out statusCode, out errMsg);
        }
        public string GetEquipTaskCondition(string accountTable, string taskTable, string userID, string checkState, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string arg8, string arg9, string area, string arg11, string arg12, string cureMan, string arg14, string taskInfo, string arg16, string arg17, string arg18, string arg19) => throw Pending.Of("EquipmentMaintenance.GetEquipTaskCondition");
        public List<FieldSchema> OverWriteFieldConfig(List<FieldSchema> fs1, string bizAccountTable, out string errMsg) => throw Pending.Of("EquipmentMaintenance.OverWriteFieldConfig");
        public void UnEditableTableInfo(FlowTableInfo flowInfoA) => throw Pending.Of("EquipmentMaintenance.UnEditableTableInfo");
        public string GetUpdateAccountOrTaskSqlToParameter(FlowNodeMeta flowNodeMeta, string bizAccountTable, string arg2, string arg3) => throw Pending.Of("EquipmentMaintenance.GetUpdateAccountOrTaskSqlToParameter");
        public string AddAccountToParameter(FlowNodeMeta flowNodeMeta, string bizAccountTable, string bizName, string area) => throw Pending.Of("EquipmentMaintenance.AddAccountToParameter");
        public string GetMultiTableAliasQueryString(List<FieldSchema> lstFieldSchema) => throw Pending.Of("EquipmentMaintenance.GetMultiTableAliasQueryString");
    }
}
