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
using CityWorkFlow.Module;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// The fields given, each with the table (the case's or the event's, the case's first) and the
        /// alias of its row in 工单表字段配置表; the fields that have none are named in errMsg.
        /// </summary>
        public static List<FieldSchema> GetFieldTableInfoNew(List<string> Str_ListC1, string eventTableName, string caseTableName, out string errMsg)
        {
            return GetFieldTableInfo(Str_ListC1, eventTableName, caseTableName, out errMsg);
        }
        /// <summary>The fields as a select list: table.field, ...</summary>
        public static string GetMultiTableQueryString(List<FieldSchema> fieldsInfo)
        {
            return string.Join(",", fieldsInfo.Select(f => f.TableName + "." + f.FieldName));
        }
        /// <summary>
        /// The events of the types named (comma separated; every reported type that 工单事件配置表
        /// configures when none is named) that are linked to the device: their main table's GIS编号 is
        /// its GIS code, or its 设备编号 its device code (as EventLinkDeviceOper links them), the latest first.
        /// </summary>
        public List<EventItem> GetDeviceRelateEvent(string events, string gisCode, string deviceCode, out string statusCode, out string msg)
        {
            statusCode = "0000";
            msg = "";
            List<EventItem> result = new List<EventItem>();
            if (string.IsNullOrWhiteSpace(gisCode) && string.IsNullOrWhiteSpace(deviceCode))
            {
                statusCode = "1001";
                msg = "GIS编号和设备编号不能都为空";
                return result;
            }
            string configSql = "select * from 工单事件配置表 where 是否上报 = 1";
            List<DbParam> paras = new List<DbParam>();
            List<string> names = (events ?? "").Split(',').Select(e => e.Trim()).Where(e => e != "").ToList();
            if (names.Count > 0)
            {
                configSql += " and 事件名称 in (" + string.Join(",", names.Select((e, i) => "@Event" + i)) + ")";
                paras.AddRange(names.Select((e, i) => DbParam.New("Event" + i, e)));
            }
            DataTable config = DatabaseHelper.Instance.ExecuteDataTable(configSql, out msg, paras);
            if (config == null || msg != "")
            {
                statusCode = "1004";
                return result;
            }
            foreach (DataRow eventType in config.Rows)
            {
                string table = DBTool.ToString(eventType["事件主表"]);
                List<string> links = new List<string>();
                List<DbParam> values = new List<DbParam> { DbParam.New("EventName", DBTool.ToString(eventType["事件名称"])) };
                if (!string.IsNullOrWhiteSpace(gisCode) && DatabaseHelper.Instance.ExistColumn(table, "GIS编号", out msg))
                {
                    links.Add("GIS编号 = @GisCode");
                    values.Add(DbParam.New("GisCode", gisCode));
                }
                if (!string.IsNullOrWhiteSpace(deviceCode) && DatabaseHelper.Instance.ExistColumn(table, "设备编号", out msg))
                {
                    links.Add("设备编号 = @DeviceCode");
                    values.Add(DbParam.New("DeviceCode", deviceCode));
                }
                if (links.Count == 0)
                {
                    continue;
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from " + table + " where 事件名称 = @EventName and (" + string.Join(" or ", links) +
                    ") and (是否删除 is null or 是否删除 <> 1)", out msg, values);
                if (dt == null || msg != "")
                {
                    statusCode = "1004";
                    return new List<EventItem>();
                }
                foreach (DataRow row in dt.Rows)
                {
                    Func<string, string> value = name => dt.Columns.Contains(name) ? DBTool.ToString(row[name]) : "";
                    result.Add(new EventItem
                    {
                        ID = DBTool.ToInt(row["ID"]), EventName = value("事件名称"), EventCode = value("事件编号"), EventState = value("事件状态"),
                        ReporterName = value("上报人名称"), ReporterDepart = value("上报人部门"), DealStation = value("处理站点"), XY = value("坐标位置"),
                        ReportTime = dt.Columns.Contains("上报时间") ? DBTool.ToDateString(row["上报时间"], "yyyy-MM-dd HH:mm:ss") : "",
                        BusinessType = DBTool.ToString(eventType["业务类型"]), BizCode = DBTool.ToString(eventType["业务编码"]), EventMainTable = table,
                        FieldGroup = DBTool.ToString(eventType["字段集"])
                    });
                }
            }
            return result.OrderByDescending(e => e.ReportTime).ToList();
        }
        public List<RegulatorModel> GetRegulatorList(string id, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetRegulatorList");
        public List<MeterModel> GetMeterList(string id, out string statusCode, out string msg) => throw Pending.Of("EquipmentMaintenance.GetMeterList");
        public List<MaintanceConfig> GetMaintenceConfig(string bizName, out string statusCode, out string msg)
        {
            // The business's ledger search fields (设备养护配置表.台账检索字段).
            statusCode = "0000";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 台账检索字段 from 设备养护配置表 where 业务名称 = @BizName", out msg, DbParam.New("BizName", bizName ?? ""));
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1003";
                msg = "设备养护配置表的配置不正确" + msg;
                return null;
            }
            return new List<MaintanceConfig> { new MaintanceConfig { ledgerFastIndexes = DBTool.ToString(dt.Rows[0]["台账检索字段"]).Trim(',') } };
        }
        public List<FlowNodeMeta> GetMaintenceQueryConfig(string bizName, out string statusCode, out string msg)
        {
            // The ledger's search form: the fields of its search set as its table configures them, no values.
            List<MaintanceConfig> config = GetMaintenceConfig(bizName, out statusCode, out msg);
            if (config == null)
            {
                return null;
            }
            string table = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 设备台账表 from 设备养护配置表 where 业务名称 = @BizName", out msg, DbParam.New("BizName", bizName)));
            List<FieldSchema> fields = ToolMethod.GetFieldSchemaByTableName(table, config[0].ledgerFastIndexes);
            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Groups = ToolMethod.GetSchemaGroupByFieldSchema(fields);
            meta.Values = fields.Select(f => new TableValue(f.FieldName, "")).ToList();
            return new List<FlowNodeMeta> { meta };
        }
        /// <summary>
        /// The stations (branches) of the user for a business that 设备养护配置表 configures:
        /// WorkFlowManageOper.GetStation's of the system type, each once.
        /// </summary>
        public List<string> GetMaintenceStationList(string bizName, string userID, string sysType, out string statusCode, out string msg)
        {
            statusCode = "0000";
            msg = "";
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                msg = "用户未登录或业务名称不能为空";
                return new List<string>();
            }
            if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from 设备养护配置表 where 业务名称 = @BizName", out msg, DbParam.New("BizName", bizName))) == 0)
            {
                statusCode = "1003";
                msg = "设备养护配置表的配置不正确" + msg;
                return new List<string>();
            }
            Results<string> stations = WorkFlowManageOper.GetStation(userID, "", sysType);
            statusCode = stations.say.statusCode;
            msg = stations.say.errMsg;
            return stations.getMe.Where(st => !string.IsNullOrWhiteSpace(st)).Distinct().ToList();
        }
        public TreeNodeSerializable GetUserDepartTree(string bizName, string userID, string departID, string userRole) => throw Pending.Of("EquipmentMaintenance.GetUserDepartTree");
        /// <summary>
        /// A batch check sent back (181's MyPlan.DrawBackCheckInfo for the patrol plans): the check's
        /// work order (设备养护审核表 by its ID, its case in 工单流程状态表) is withdrawn and the check
        /// record with it, and the tasks it held (审核ID) are again unchecked and not submitted.
        /// </summary>
        public Status DrawBackCheckInfo(string id, string taskTableName)
        {
            Status stat = new Status();
            string errMsg;
            if (!DatabaseHelper.Instance.ExistColumn(taskTableName ?? "", "审核ID", out errMsg))
            {
                stat.statusCode = "1001";
                stat.errMsg = "任务表不存在或无审核ID字段：" + taskTableName;
                return stat;
            }
            DataTable check = DatabaseHelper.Instance.ExecuteDataTable(@"select t1.事件编号, t2.工单编号, t2.流程名称 from 设备养护审核表 t1
                join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 where t1.ID = @ID", out errMsg, DbParam.New("ID", DBTool.ToInt(id)));
            if (check == null || check.Rows.Count == 0)
            {
                stat.statusCode = "1004";
                stat.errMsg = "未查询到数据" + errMsg;
                return stat;
            }
            CaseInfo caseInfo = new CaseInfo
            {
                CaseNo = DBTool.ToString(check.Rows[0]["工单编号"]),
                EventCode = DBTool.ToString(check.Rows[0]["事件编号"]),
                FlowName = DBTool.ToString(check.Rows[0]["流程名称"]),
                EventMainTable = "设备养护审核表",
                IsCreate = 1
            };
            errMsg = WorkFlowManageOper.CaseDrawBackFromFirstNode(caseInfo);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                stat.statusCode = "1004";
                stat.errMsg = errMsg;
                return stat;
            }
            DatabaseHelper.Instance.ExecuteNonQuery("update " + taskTableName + " set 审核ID = 0, 审核状态 = '未审核', 是否送审 = 0 where 审核ID = @ID", ref errMsg,
                new List<DbParam> { DbParam.New("ID", DBTool.ToInt(id)) });
            stat.statusCode = string.IsNullOrWhiteSpace(errMsg) ? "0000" : "1004";
            stat.errMsg = errMsg;
            return stat;
        }
        public List<ScheduleTask> GetEquipScheduleTasks(string userID, string planType, string cureMan, string taskInfo, int pagesize, int currentPageNo, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve, string pageType, string taskField, out int totalnum, out string statusCode, out string msg)
        {
            // One page of the tasks joined with their devices (041's list), the columns those of the
            // business's 任务显示字段集 under their aliases.
            statusCode = "0000";
            msg = "";
            totalnum = 0;
            List<ScheduleTask> result = new List<ScheduleTask>();
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out msg);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                statusCode = "1002";
                msg = "配置信息存在错误";
                return result;
            }
            string accountTable = configMng.accountTable;
            string taskTable = configMng.taskTable;
            // 反馈状态 is no column: it is computed from the finishing time.
            List<string> taskFields = configMng.taskField.Split(',').ToList();
            bool feedBackShown = taskFields.Remove("反馈状态");
            List<FieldSchema> fieldStruct = GetFieldTableInfo(taskFields, accountTable, taskTable, out msg);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                statusCode = "1003";
                return result;
            }
            string tableStr = GetMultiTableQueryString(fieldStruct);
            foreach (string taskColumn in new[] { "任务编号", "反馈ID", "延期时间", "开始时间", "完成时间", "审核状态", "所属站点" })
            {
                if (taskColumn == "反馈ID" || !taskFields.Contains(taskColumn))
                {
                    tableStr += string.Format(",{0}.{1}", taskTable, taskColumn);
                }
            }
            if (!taskFields.Contains("GIS编号"))
            {
                tableStr += string.Format(",{0}.GIS编号", accountTable);
            }
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "坐标位置", out msg))
            {
                tableStr += string.Format(",{0}.坐标位置", accountTable);
            }
            string sql = GetTaskSql(userID, tableStr, taskTable, accountTable, checkState, dateFrom, dateTo, endDateFrom, endDateTo, planType,
                station, area, gisCode, cureMan, taskInfo, pageType, taskField, "");
            totalnum = DatabaseHelper.Instance.GetRecordCount(sql, out msg);
            if (pagesize > 0 && currentPageNo > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsValidSortFields(sortFields))
                {
                    statusCode = "1004";
                    msg = "排序字段不存在:" + sortFields;
                    return result;
                }
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, pagesize * (currentPageNo - 1) + 1, pagesize * currentPageNo + 1, direction == "desc");
            }
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
            if (dataTable == null || msg != "")
            {
                statusCode = "1004";
                return result;
            }
            foreach (DataRow dr in dataTable.Rows)
            {
                ScheduleTask task = new ScheduleTask
                {
                    BizAccountTable = accountTable,
                    BizTaskTable = taskTable,
                    BizFeedBackTable = configMng.feedBackTable,
                    BizName = bizName,
                    RelateEvent = configMng.relateEvent,
                    IsDelay = configMng.isDelay,
                    IsDrawBack = configMng.isDrawBack,
                    TaskCode = dr["任务编号"].ToString(),
                    GisCode = dr["GIS编号"].ToString(),
                    Position = dataTable.Columns.Contains("坐标位置") ? DBTool.ToString(dr["坐标位置"]) : "",
                    PlanCureType = dataTable.Columns.Contains("养护类型") ? dr["养护类型"].ToString() : ""
                };
                foreach (FieldSchema field in fieldStruct)
                {
                    object value = dr[field.FieldName];
                    task.WebRow.Add(new TableColumn { FieldName = field.Alias, FieldValue = value is DateTime ? DBTool.ToDateString(value, "yyyy-MM-dd HH:mm:ss") : value.ToString() });
                }
                if (feedBackShown)
                {
                    task.WebRow.Add(new TableColumn { FieldName = "反馈状态", FieldValue = dr["完成时间"].ToString() != "" ? "已反馈" : "未反馈" });
                }
                if (!fieldStruct.Any(f => f.FieldName == "所属站点" || f.Alias == "所属站点"))
                {
                    task.WebRow.Add(new TableColumn { FieldName = "所属站点", FieldValue = DBTool.ToString(dr["所属站点"]) });
                }
                result.Add(task);
            }
            return result;
        }
        public List<ScheduleTask> GetHistoryMaintenanceScheduleTasks(string userID, string bizName, string gisCode, string gisLayer, out string statusCode, out string errMsg)
        {
            // The tasks of one device (its GIS code) in the web list's form, the latest first.
            if (string.IsNullOrWhiteSpace(gisCode) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "业务名称和GIS编号不能为空";
                return new List<ScheduleTask>();
            }
            int total;
            List<ScheduleTask> tasks = GetEquipScheduleTasks(userID, "", "", "", 100000, 1, "开始时间", "desc", bizName, "", "", "", "", "", "", "", gisCode, "", "", 0, "", "", "", "", out total, out statusCode, out errMsg);
            tasks.ForEach(t => t.GisLayer = gisLayer);
            return tasks;
        }
        public List<string> GetEquipmentMaintenanceScheduleTasksID(string userID, string cureMan, string taskInfo, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // The IDs of the tasks that the web list's conditions select (a device, a feedback state
            // and an ID among them).
            totalRcdNum = 0;
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return new List<string>();
            }
            string sql = GetTaskSql(userID, configMng.taskTable + ".ID", configMng.taskTable, configMng.accountTable, checkState, dateFrom, dateTo, endDateFrom, endDateTo, "", station, area, gisCode, cureMan, taskInfo, "", "", "")
                + GetEquipTaskCondition(configMng.accountTable, configMng.taskTable, "", "", "", "", "", "", "", "", "", deviceID, "", "", feedBackState, "", id);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return new List<string>();
            }
            totalRcdNum = dt.Rows.Count;
            return dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
        }
        public List<string> GetEquipScheduleTasksExportUrl(string userID, string planType, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string pageType, string taskField, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // The tasks of the list's conditions (025's export), the columns those of 任务字段集, into
            // a workbook: its URL.
            statusCode = "0000";
            errMsg = "";
            totalRcdNum = 0;
            List<string> res = new List<string>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return res;
            }
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return res;
            }
            string accountTable = configMng.accountTable;
            string taskTable = configMng.taskTable;
            List<string> taskFields = configMng.taskExportField.Split(',').ToList();
            bool feedBackState = taskFields.Remove("反馈状态");
            List<FieldSchema> fieldStruct = GetFieldTableInfo(taskFields, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return res;
            }
            string fields = GetMultiTableAliasQueryString(fieldStruct);
            if (feedBackState)
            {
                fields += string.Format(",case when {0}.完成时间 != '' then '已反馈' else '未反馈' end as 反馈状态", taskTable);
            }
            string sql = GetTaskSql(userID, fields, taskTable, accountTable, checkState, dateFrom, dateTo, endDateFrom, endDateTo, planType,
                station, area, gisCode, cureMan, taskInfo, pageType, taskField, "");
            if (!string.IsNullOrEmpty(sortFields) && IsValidSortFields(sortFields))
            {
                sql += " order by " + sortFields;
                if ((direction ?? "").ToLower() == "desc" || (direction ?? "").ToLower() == "asc")
                {
                    sql += " " + direction;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return res;
            }
            totalRcdNum = dt.Rows.Count;
            res.Add(ExportOper.Export2Excel(dt, taskTable, out statusCode, out errMsg));
            return res;
        }
        /// <summary>
        /// The tasks of the web list's conditions counted by their feedback: 已反馈 (a feedback
        /// recorded), 未反馈 and 全部, as GetEquipmentMaintenanceScheduleTasksID selects them.
        /// </summary>
        public List<EventItemState> FbkTaskNumTip(string userID, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string station, string checkState, string area, string gisCode, string deviceID, string feedBackState, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            List<EventItemState> counts = new List<EventItemState>();
            totalRcdNum = 0;
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return counts;
            }
            foreach (string state in new[] { "1", "0" })
            {
                int num;
                GetEquipmentMaintenanceScheduleTasksID(userID, cureMan, taskInfo, bizName, dateFrom, dateTo, endDateFrom, endDateTo, checkState, station, area, gisCode, deviceID, state, 0, "", out num, out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return new List<EventItemState>();
                }
                counts.Add(new EventItemState { Status = state == "1" ? "已反馈" : "未反馈", Num = num });
                totalRcdNum += num;
            }
            counts.Add(new EventItemState { Status = "全部", Num = totalRcdNum });
            statusCode = "0000";
            return counts;
        }
        public List<ScheduleTask> GetStationScheduleTasks(string userID, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // One page of the station tasks (GetStationTaskBoxStateNum's join of the stations, their
            // devices, the account and the tasks that exist), of the states asked, each with the
            // station, device and content columns and the task display fields of the business.
            statusCode = "0000";
            errMsg = "";
            totalRcdNum = 0;
            List<ScheduleTask> result = new List<ScheduleTask>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return result;
            }
            string stationTable = GetTableByLevel(bizName, 1, out statusCode, out errMsg);
            string equipmentTable = stationTable == "" ? "" : GetTableByLevel(bizName, 2, out statusCode, out errMsg);
            if (equipmentTable == "")
            {
                return result;
            }
            DataRow configDr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (configDr == null)
            {
                return result;
            }
            string accountTable = configDr["设备台账表"].ToString();
            string taskTable = configDr["设备任务表"].ToString();
            List<string> columns = new List<string> { "场站名称", "场站类型", "设备名称", "设备编号", "设备类型", "部件名称", "部件类型", "养护内容", "养护周期", "任务编号", "审核状态", "开始时间" };
            List<string> shown = configDr["任务显示字段集"].ToString().Trim(',').Split(',').Where(f => f != "" && !columns.Contains(f)).ToList();
            string sql = string.Format(@"SELECT t1.名称 场站名称,t1.设备类型 场站类型,t2.名称 设备名称,t2.编号 as 设备编号,t2.设备类型,t2.部件名称,t2.部件类型,t3.养护内容,t3.养护周期,t4.任务编号,t4.审核状态,t4.开始时间,t4.ID{0}
                  FROM {1} t1,{2} t2,{3} t3,{4} t4
                  WHERE t1.ID = t2.PID AND t2.ID = t3.PID AND t2.[设备类型] = t3.[设备类型] AND t3.[ID] = t4.设备ID AND t3.业务名称='{5}' and (t4.是否存在 is null or t4.是否存在 <> 0)",
                string.Concat(shown.Select(f => ",t4." + f)), stationTable, equipmentTable, accountTable, taskTable, EscapeSql(bizName));
            sql += GetStationTaskCondition("", stationType, equipmentType, partType, "", dateTo, dateFrom, cureMan, "", stationName, taskInfo, periodTypes);
            if (!string.IsNullOrWhiteSpace(checkState))
            {
                sql += " and t4.审核状态 in (" + string.Join(",", checkState.Split(',').Select(c => "'" + EscapeSql(c) + "'")) + ")";
            }
            if (!string.IsNullOrWhiteSpace(deviceID))
            {
                sql += string.Format(" and t2.ID = '{0}'", EscapeSql(deviceID));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and t4.所属站点 like '%{0}%'", EscapeSql(station));
            }
            if (!string.IsNullOrWhiteSpace(feedBackState))
            {
                sql += feedBackState == "1" ? " and (t4.反馈ID is not null and t4.反馈ID > 0)" : " and (t4.反馈ID is null or t4.反馈ID <= 0)";
            }
            totalRcdNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize2 > 0 && pageIndex2 > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsValidSortFields(sortFields))
                {
                    statusCode = "1004";
                    errMsg = "排序字段不合法";
                    return result;
                }
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, pageSize2 * (pageIndex2 - 1) + 1, pageSize2 * pageIndex2 + 1, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                ScheduleTask task = new ScheduleTask { ID = DBTool.ToInt(dr["ID"]), TaskCode = dr["任务编号"].ToString(), BizName = bizName, BizAccountTable = accountTable, BizTaskTable = taskTable };
                foreach (string column in columns.Concat(shown))
                {
                    task.WebRow.Add(new TableColumn { FieldName = column, FieldValue = dr[column] is DateTime ? DBTool.ToDateString(dr[column], "yyyy-MM-dd HH:mm:ss") : dr[column].ToString() });
                }
                result.Add(task);
            }
            return result;
        }
        public List<string> GetStationScheduleTasksExportUrl(string userID, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // The station tasks of the list's conditions, all of them, into a workbook: its URL.
            List<ScheduleTask> tasks = GetStationScheduleTasks(userID, cureMan, taskInfo, 0, 0, sortFields, direction, bizName, stationType, equipmentType, partType, deviceID, dateFrom, dateTo, station, checkState, feedBackState, stationName, periodTypes, out totalRcdNum, out statusCode, out errMsg);
            if (statusCode != "0000" || !string.IsNullOrWhiteSpace(errMsg))
            {
                return new List<string>();
            }
            DataTable sheet = new DataTable();
            foreach (ScheduleTask task in tasks)
            {
                foreach (TableColumn column in task.WebRow.Where(c => !sheet.Columns.Contains(c.FieldName)))
                {
                    sheet.Columns.Add(column.FieldName);
                }
            }
            foreach (ScheduleTask task in tasks)
            {
                DataRow row = sheet.NewRow();
                task.WebRow.ForEach(c => row[c.FieldName] = c.FieldValue);
                sheet.Rows.Add(row);
            }
            return new List<string> { ExportOper.Export2Excel(sheet, bizName, out statusCode, out errMsg) };
        }
        /// <summary>
        /// The station tasks of the list's conditions (GetStationScheduleTasks's) counted by their
        /// feedback: 已反馈, 未反馈 and 全部.
        /// </summary>
        public List<EventItemState> GetStationScheduleTasksNumTips(string userID, string cureMan, string taskInfo, int pageSize2, int pageIndex2, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string deviceID, string dateFrom, string dateTo, string station, string checkState, string feedBackState, string stationName, string periodTypes, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            List<EventItemState> counts = new List<EventItemState>();
            totalRcdNum = 0;
            statusCode = "0000";
            errMsg = "";
            foreach (string state in new[] { "1", "0" })
            {
                int num;
                GetStationScheduleTasks(userID, cureMan, taskInfo, 0, 0, sortFields, direction, bizName, stationType, equipmentType, partType, deviceID, dateFrom, dateTo, station, checkState, state, stationName, periodTypes, out num, out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return new List<EventItemState>();
                }
                counts.Add(new EventItemState { Status = state == "1" ? "已反馈" : "未反馈", Num = num });
                totalRcdNum += num;
            }
            counts.Add(new EventItemState { Status = "全部", Num = totalRcdNum });
            statusCode = "0000";
            return counts;
        }
        /// <summary>
        /// The tasks that a check's work order holds for completion checking: the station tasks
        /// (GetStationVerifyTasksByCaseNo) when the check's business has stations (设备关系配置表),
        /// else the device tasks (GetNeedVerifyTasksByCaseNo).
        /// </summary>
        public List<ScheduleTask> GetComplicateVerifyTasksViaCaseNo(string userID, int pageSize2, int pageIndex2, string sortFields, string direction, string caseNo, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            totalRcdNum = 0;
            object bizName = DatabaseHelper.Instance.ExecuteScalar("select top 1 业务名称 from 设备养护审核表 where 工单编号 = @CaseNo", out errMsg, DbParam.New("CaseNo", caseNo ?? ""));
            string statusCodeOfLevel;
            string levelMsg;
            bool stations = bizName != null && GetTableByLevel(DBTool.ToString(bizName), 1, out statusCodeOfLevel, out levelMsg) != "";
            return stations
                ? GetStationVerifyTasksByCaseNo(userID, pageSize2, pageIndex2, sortFields, direction, caseNo, out totalRcdNum, out statusCode, out errMsg)
                : GetNeedVerifyTasksByCaseNo(userID, pageSize2, pageIndex2, sortFields, direction, caseNo, out totalRcdNum, out statusCode, out errMsg);
        }
        public List<string> GetAreaNamesRelationToBizName(string userID, string bizName, string station, out string statusCode, out string errMsg)
        {
            // The names of the areas of a business (GetAreasRelationToBizName's), each once.
            return GetAreasRelationToBizName(userID, bizName, station, out statusCode, out errMsg).Select(a => a.Name).Distinct().ToList();
        }
        public List<string> GetMaintenancePlanCureType(string bizName, out string statusCode, out string errMsg)
        {
            // The business's plan cure types (设备养护配置表.计划养护类型, comma separated).
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            configMng.InitConfig("", bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return new List<string>();
            }
            return configMng.taskPlanType.Split(',').Where(t => t.Trim() != "").ToList();
        }
        public List<MaintenanceFeedBack> GetMaintenanceFBConfigList(string bizName, out string statusCode, out string errMsg)
        {
            // The business's feedback settings, one a row of 设备养护反馈配置表.
            statusCode = "0000";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from 设备养护反馈配置表 where 业务名称 = @BizName order by ID", out errMsg, DbParam.New("BizName", bizName ?? ""));
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg = "设备养护反馈配置表的配置不正确" + errMsg;
                return new List<MaintenanceFeedBack>();
            }
            Func<DataRow, string, string> text = (r, c) => dt.Columns.Contains(c) ? DBTool.ToString(r[c]) : "";
            return dt.Rows.Cast<DataRow>().Select(r => new MaintenanceFeedBack
            {
                业务名称 = text(r, "业务名称"), 过滤条件字段 = text(r, "过滤条件字段"), 过滤条件值 = text(r, "过滤条件值"), 设备反馈表 = text(r, "设备反馈表"),
                包含字段集 = text(r, "包含字段集"), 排除字段集 = text(r, "排除字段集"), 设备名称 = text(r, "设备名称"), 部件名称 = text(r, "部件名称"),
                反馈类型 = text(r, "反馈类型"), 触发异常值 = text(r, "触发异常值"), 触发事件 = text(r, "触发事件"), 触发事件字段集 = text(r, "触发事件字段集"),
                是否允许多次反馈 = DBTool.ToInt(text(r, "是否允许多次反馈"))
            }).ToList();
        }
        public List<FlowTableInfo> GetFeedBackInfoRelateTaskCode(string userID, string bizTaskTable, string bizFeedBackTable, string taskCode, string bizName, string feedBackType, out string statusCode, out string errMsg)
        {
            // The task's feedback sheet to be seen: DeviceCareOper's feedback form of the business
            // with the task's feedback values, every field read only.
            List<FlowNodeMeta> metas;
            try
            {
                metas = DAL.MobileTaskOper.DeviceCareOper.newInstance(bizName, taskCode, feedBackType).GetFeedbackTableSchema(feedBackType, out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                statusCode = "2001";
                errMsg = ex.Message;
                return null;
            }
            if (metas == null || metas.Count == 0)
            {
                return null;
            }
            FlowTableInfo info = new FlowTableInfo();
            info.TableMetaDatas.Add(new TableMetaData { TableName = bizFeedBackTable, FlowNodeMeta = metas[0] });
            UnEditableTableInfo(info);
            return new List<FlowTableInfo> { info };
        }
        public List<string> GetMaintenanceFeedBackInfoList(string userID, string bizName, string feedBackType, string bizFeedBackTable, string taskCode, string sysType, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetMaintenanceFeedBackInfoList");
        public List<string> GetMaintenanceMaterialUserList(string userID, string bizName, string taskCode, out string statusCode, out string errMsg) => throw Pending.Of("EquipmentMaintenance.GetMaintenanceMaterialUserList");
        public List<UserInfo> GetRoleInfo(string role, out string statusCode, out string errMsg)
        {
            // The users of a role (a FLOW_GROUPS group of type 2, by its name, as the patrol person list
            // finds a role's users).
            statusCode = "0000";
            if (string.IsNullOrWhiteSpace(role))
            {
                statusCode = "1001";
                errMsg = "角色名称不能为空";
                return new List<UserInfo>();
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select distinct u.用户ID, u.名称 from FLOW_USERS u
                join FLOW_USER_ROLE r on r.用户ID = u.用户ID join FLOW_GROUPS g on g.机构ID = r.机构ID
                where g.类型 = 2 and g.名称 = @Role order by u.用户ID", out errMsg, DbParam.New("Role", role));
            if (dt == null)
            {
                statusCode = "1002";
                return new List<UserInfo>();
            }
            return dt.Rows.Cast<DataRow>().Select(r => new UserInfo { 用户ID = DBTool.ToString(r["用户ID"]), 用户名 = DBTool.ToString(r["名称"]) }).ToList();
        }
        /// <summary>
        /// The form of a table's record: the fields' groups, and the values of the record whose keyField
        /// has keyValue (empty values when no key is given or no record has it).
        /// </summary>
        public FlowNodeMeta GetTableFlowNodeMeta(string keyField, string keyValue, string tableName, List<FieldSchema> fields, out string errMsg)
        {
            errMsg = "";
            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Groups = ToolMethod.GetSchemaGroupByFieldSchema(fields);
            DataRow row = null;
            if (!string.IsNullOrWhiteSpace(keyField) && !string.IsNullOrWhiteSpace(keyValue))
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format("select * from {0} where {1} = @KeyValue", tableName, keyField), out errMsg, DbParam.New("KeyValue", keyValue));
                if (dt == null)
                {
                    return meta;
                }
                row = dt.Rows.Count > 0 ? dt.Rows[0] : null;
            }
            foreach (FieldSchema field in fields)
            {
                string value = "";
                if (row != null && row.Table.Columns.Contains(field.FieldName))
                {
                    value = row[field.FieldName] is DateTime ? DBTool.ToDateString(row[field.FieldName], "yyyy-MM-dd HH:mm:ss") : DBTool.ToString(row[field.FieldName]);
                }
                meta.Values.Add(new TableValue(field.FieldName, value));
            }
            return meta;
        }
        public string GetTableByLevel(string bizName, int arg1, out string statusCode, out string errMsg)
        {
            // The device table of the business's level (设备关系配置表: 1 the stations, 2 their devices).
            statusCode = "0000";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 设备台账表 from 设备关系配置表 where 业务类型 = @BizName and 级别 = @Level", out errMsg,
                DbParam.New("BizName", bizName ?? ""), DbParam.New("Level", arg1));
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg += "设备父子级关系配置不完整";
                return "";
            }
            return dt.Rows[0]["设备台账表"].ToString();
        }
        /// <summary>
        /// The WHERE fragment of a station account query (t1 the stations, t2 their devices, t3 the
        /// account), each piece starting with " and", as GetStationTaskCondition's for the station
        /// tasks: the station type and name, the device and part type, the account's planned start
        /// (计划养护开始时间) between the dates, and its periods.
        /// </summary>
        public string GetStationCondition(string stationType, string stationName, string equipmentType, string partType, string dateTo, string dateFrom, string periodTypes)
        {
            string condition = "";
            if (!string.IsNullOrWhiteSpace(stationType))
            {
                condition += string.Format(" and t1.设备类型 = '{0}'", EscapeSql(stationType));
            }
            if (!string.IsNullOrWhiteSpace(stationName))
            {
                condition += string.Format(" and t1.名称 like '%{0}%'", EscapeSql(stationName.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(equipmentType))
            {
                condition += string.Format(" and t2.设备类型 = '{0}'", EscapeSql(equipmentType));
            }
            if (!string.IsNullOrWhiteSpace(partType))
            {
                condition += string.Format(" and t2.部件类型 = '{0}'", EscapeSql(partType));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                condition += string.Format(" and t3.计划养护开始时间 <= '{0}'", EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                condition += string.Format(" and t3.计划养护开始时间 >= '{0}'", EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(periodTypes))
            {
                condition += " and t3.养护周期 in (" + string.Join(",", periodTypes.Split(',').Select(p => "'" + EscapeSql(p) + "'")) + ")";
            }
            return condition;
        }
        /// <summary>A comma separated list as quoted SQL values: a,b gives 'a','b' (the values as they are given).</summary>
        public string SplitSepratorParams(string parentDeviceType)
        {
            return string.Join(",", (parentDeviceType ?? "").Split(',').Where(s => s.Trim() != "").Select(s => "'" + s.Trim() + "'"));
        }
        /// <summary>
        /// The business's row of 设备养护配置表 with its feedback settings (设备养护反馈配置表: 设备反馈表,
        /// 包含字段集, 排除字段集), filtered by the feedback settings' filter field and value when given;
        /// null with the reason when it has none.
        /// </summary>
        public static DataRow GetEquipmentAccountConfigInfo(string userID, string bizName, string filterField, string filterValue, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            List<DbParam> paras = new List<DbParam> { DbParam.New("BizName", bizName ?? "") };
            string sql = @"SELECT top 1 t1.*, t2.[设备反馈表], t2.[包含字段集], t2.[排除字段集]
                           FROM [设备养护配置表] t1 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称]
                           WHERE t1.[业务名称] = @BizName";
            if (!string.IsNullOrWhiteSpace(filterField))
            {
                sql += " and t2.过滤条件字段 = @FilterField";
                paras.Add(DbParam.New("FilterField", filterField));
            }
            if (!string.IsNullOrWhiteSpace(filterValue))
            {
                sql += " and t2.过滤条件值 = @FilterValue";
                paras.Add(DbParam.New("FilterValue", filterValue));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, paras);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "数据库查询出现错误." + errMsg;
                return null;
            }
            if (dt.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg = "设备养护配置表的配置不正确";
                return null;
            }
            return dt.Rows[0];
        }
        /// <summary>
        /// The fields given, each with the table (the task's or the account's, the task's first) and the
        /// alias of its row in 工单表字段配置表 (a field with none stays on the account's table and is
        /// named in errMsg).
        /// </summary>
        public static List<FieldSchema> GetFieldTableInfo(List<string> fieldList, string bizAccountTable, string taskTable, out string errMsg)
        {
            errMsg = "";
            List<FieldSchema> result = fieldList.Where(f => !string.IsNullOrWhiteSpace(f)).Select(f => new FieldSchema { FieldName = f.Trim(), TableName = bizAccountTable }).ToList();
            DataTable config = DatabaseHelper.Instance.ExecuteDataTable("select 表名,字段名,别名 from 工单表字段配置表 where 表名 = @TaskTable or 表名 = @AccountTable", out errMsg,
                DbParam.New("TaskTable", taskTable ?? ""), DbParam.New("AccountTable", bizAccountTable ?? ""));
            if (config == null)
            {
                return result;
            }
            List<string> missing = new List<string>();
            foreach (FieldSchema field in result)
            {
                DataRow row = config.Rows.Cast<DataRow>().OrderBy(r => r["表名"].ToString() == taskTable ? 0 : 1).FirstOrDefault(r => r["字段名"].ToString() == field.FieldName);
                if (row == null)
                {
                    missing.Add(field.FieldName);
                    continue;
                }
                field.TableName = row["表名"].ToString();
                field.Alias = row["别名"].ToString();
            }
            if (missing.Count > 0)
            {
                errMsg += "未在工单表字段配置表中配置字段:" + string.Join(",", missing);
            }
            return result;
        }
        /// <summary>The stations in the user's reach (FlowMethod's, the one lookup of them).</summary>
        public List<string> GetUserStations(string userID, out string statusCode, out string errMsg)
        {
            return FlowMethod.GetUserStations(userID, out statusCode, out errMsg);
        }
        public string GetTaskSql(string userID, string sortFields, string taskTableName, string table, string extraPar, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string planType, string station, string area, string gisCode, string cureMan, string taskInfo, string pageType, string taskField, string arg17)
        {
            // The tasks that exist joined with their devices (041's form): a finished task stays when
            // its device is deleted, another does not; sortFields is the select list.
            string sql = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 " +
                         "and ({1}.审核状态='已完成' or (({1}.审核状态<>'已完成' or {1}.审核状态 is null) and ({2}.是否删除 <> 1 or {2}.是否删除 is null)))";
            sql = string.Format(sql, sortFields, taskTableName, table);
            sql += GetEquipTaskCondition(table, taskTableName, userID, extraPar, dateFrom, dateTo, endDateFrom, endDateTo, planType, station, area, "", gisCode, cureMan, "", taskInfo, "", "", pageType, taskField, arg17);
            return sql;
        }
        public string GetStationTaskCondition(string arg0, string stationType, string equipmentType, string partType, string arg4, string dateTo, string dateFrom, string cureMan, string arg8, string stationName, string taskInfo, string periodTypes)
        {
            // The WHERE fragment of a station task query (t1 the stations, t2 their devices, t3 the
            // account, t4 the tasks), each piece starting with " and", as GetEquipTaskCondition's for
            // the device tasks: the station type and name, the device and part type, the task's start
            // between the dates, its maintainers, a word of the task code, device name or content, and
            // the account's periods. The callers pass arg0, arg4 and arg8 empty.
            string condition = "";
            if (!string.IsNullOrWhiteSpace(stationType))
            {
                condition += string.Format(" and t1.设备类型 = '{0}'", EscapeSql(stationType));
            }
            if (!string.IsNullOrWhiteSpace(stationName))
            {
                condition += string.Format(" and t1.名称 like '%{0}%'", EscapeSql(stationName.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(equipmentType))
            {
                condition += string.Format(" and t2.设备类型 = '{0}'", EscapeSql(equipmentType));
            }
            if (!string.IsNullOrWhiteSpace(partType))
            {
                condition += string.Format(" and t2.部件类型 = '{0}'", EscapeSql(partType));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                condition += string.Format(" and t4.开始时间 <= '{0}'", EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                condition += string.Format(" and t4.开始时间 >= '{0}'", EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(cureMan) && cureMan != "全部")
            {
                condition += " and (" + string.Join(" or ", cureMan.Split(',').Select(m => string.Format("t4.任务养护人 like '%{0}%'", EscapeSql(m)))) + ")";
            }
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                condition += string.Format(" and (t4.任务编号 like '%{0}%' or t2.名称 like '%{0}%' or t3.养护内容 like '%{0}%')", EscapeSql(taskInfo.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(periodTypes))
            {
                condition += " and t3.养护周期 in (" + string.Join(",", periodTypes.Split(',').Select(p => "'" + EscapeSql(p) + "'")) + ")";
            }
            return condition;
        }
        /// <summary>The flow's first node (FlowMethod's).</summary>
        public string GetFirstNodeNameByFlowName(string flowName, out string statusCode, out string errMsg)
        {
            return FlowMethod.GetFirstNodeNameByFlowName(flowName, out statusCode, out errMsg);
        }
        /// <summary>
        /// Builds the WHERE fragment that is appended after the base join. Each piece starts with "
        /// and", so the result can be empty or be added directly to a query that already has a
        /// WHERE. Empty or whitespace arguments add no condition.
        /// </summary>
        public string GetEquipTaskCondition(string accountTable, string taskTable, string userID, string checkState, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string planType, string station, string area, string deviceID, string gisCode, string cureMan, string feedBackState, string taskInfo, string id = "", string typeValve = "", string pageType = "", string taskField = "", string isFangshui = "")
        {
            string errMsg = "";
            string sqlCondition = "";
            if (!string.IsNullOrWhiteSpace(checkState))
            {
                // A comma-separated list becomes an IN list of quoted values. For example,
                // "待审核,已分派" becomes in ('待审核','已分派').
                string[] states = checkState.Split(',');
                sqlCondition += string.Format(" and {0}.审核状态 in ({1}) ",
                    taskTable, string.Join(",", states.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            if (!string.IsNullOrWhiteSpace(id))
            {
                sqlCondition += string.Format(" and {0}.ID = '{1}'", accountTable, EscapeSql(id));
            }

            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sqlCondition += string.Format(" and {0}.开始时间<='{1}'", taskTable, EscapeSql(dateTo));
            }

            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sqlCondition += string.Format(" and {0}.开始时间>='{1}'", taskTable, EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(endDateFrom))
            {
                sqlCondition += string.Format(" and {0}.完成时间>='{1}'", taskTable, EscapeSql(endDateFrom));
            }
            if (!string.IsNullOrWhiteSpace(endDateTo))
            {
                sqlCondition += string.Format(" and {0}.完成时间<='{1}'", taskTable, EscapeSql(endDateTo));
            }
            if (!string.IsNullOrWhiteSpace(planType))
            {
                sqlCondition += string.Format(" and {0}.计划类型 = '{1}'", taskTable, EscapeSql(planType));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                List<string> sta = new List<string>();
                // Each station is a substring match, and the matches are joined with OR. For
                // example, "A,B" matches a station name containing either A or B.
                foreach (string str in station.Split(','))
                {
                    sta.Add(" " + taskTable + ".所属站点 like '%" + EscapeSql(str) + "%' ");
                }
                sqlCondition += " and (" + string.Join(" or ", sta) + ")";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                // 未分区 also matches an empty or null area name, so records with no area are grouped
                // under it.
                if (area == "未分区")
                {
                    sqlCondition += string.Format(" and ({0}.区域名称 ='' or {0}.区域名称 is null or {0}.区域名称 = '未分区')", accountTable);
                }
                else
                {
                    sqlCondition += string.Format(" and {0}.区域名称='{1}'", accountTable, EscapeSql(area));
                }
            }
            // A device ID takes precedence; the GIS code is applied only when no device ID is
            // given.
            if (!string.IsNullOrEmpty(deviceID))
            {
                sqlCondition += string.Format(" and {0}.ID = '{1}'", accountTable, EscapeSql(deviceID));
            }
            else if (!string.IsNullOrWhiteSpace(gisCode))
            {
                sqlCondition += string.Format(" and {0}.GIS编号='{1}'", accountTable, EscapeSql(gisCode));
            }
            // 全部 means no filter on the maintenance person. The opening parenthesis added on the
            // first name is closed after the loop.
            if (!string.IsNullOrWhiteSpace(cureMan) && cureMan != "全部")
            {

                string[] cureMans = cureMan.Split(',');
                for (int i = 0; i < cureMans.Length; i++)
                {
                    if (i == 0)
                    {
                        sqlCondition += string.Format(" and   ({0}.任务养护人   like '%{1}%' ", taskTable, EscapeSql(cureMans[i]));
                    }
                    else
                    {
                        sqlCondition += string.Format("  or   {0}.任务养护人   like '%{1}%' ", taskTable, EscapeSql(cureMans[i]));
                    }
                }
                sqlCondition += string.Format(")");
            }

            if (!string.IsNullOrWhiteSpace(feedBackState))
            {
                // Only "1" means a feedback exists (ID greater than 0); any other non-empty value
                // selects tasks without feedback.
                if (feedBackState == "1")
                {
                    sqlCondition += " and (" + taskTable + ".反馈ID is not null and " + taskTable + ".反馈ID>0) ";
                }
                else
                {
                    sqlCondition += " and (" + taskTable + ".反馈ID is  null or " + taskTable + ".反馈ID<=0) ";
                }
            }

            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                // The keyword is escaped once here and reused in every LIKE below. The OR group
                // opened here is closed after all optional columns have been added.
                taskInfo = EscapeSql(taskInfo.Trim());
                sqlCondition += string.Format(" and ({0}.任务编号 like '%{1}%' ", taskTable, taskInfo);

                if (!string.IsNullOrWhiteSpace(taskField))
                {
                    string[] feilds = taskField.Split(',');
                    foreach (string feild in feilds)
                    {
                        // Caller-supplied field names are added only if the column exists in the
                        // task table, because they are inserted unquoted as column names.
                        if (DatabaseHelper.Instance.ExistColumn(taskTable, feild, ref errMsg))
                        {
                            sqlCondition += string.Format(" or {0}.{2} like '%{1}%'", taskTable, taskInfo, feild);
                        }
                    }
                }
                // Each optional column is searched only if it exists, so the same code serves
                // equipment tables with different schemas.
                if (DatabaseHelper.Instance.ExistColumn(taskTable, "养护任务名称", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.养护任务名称  like '%{1}%'", taskTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "位置", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.位置  like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "编号", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备编号", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.设备编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备名称", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.设备名称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "道路", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.道路 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户名称", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.用户名称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户简称", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.用户简称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气地址", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.用气地址 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "供气合同号", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.供气合同号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类别", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.用户类别 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类型", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.用户类型 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气性质", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.用气性质 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "表钢号", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.表钢号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "所属服务区", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.所属服务区 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "GIS编号", ref errMsg))
                {
                    sqlCondition += string.Format(" or {0}.GIS编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (!string.IsNullOrWhiteSpace(pageType))
                {
                    string[] feilds = pageType.Split(',');
                    foreach (string feild in feilds)
                    {
                        if (DatabaseHelper.Instance.ExistColumn(accountTable, feild, ref errMsg))
                        {
                            sqlCondition += string.Format(" or {0}.{2} like '%{1}%'", accountTable, taskInfo, feild);
                        }
                    }
                }
                sqlCondition += ")";
            }
            // The valve category filter applies only when the equipment table has that column;
            // otherwise typeValve is ignored.
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "类别阀门", ref errMsg))
            {
                if (!string.IsNullOrWhiteSpace(typeValve))
                {
                    sqlCondition += string.Format(" and {0}.类别阀门 like '%{1}%'", accountTable, EscapeSql(typeValve));
                }
            }

            // The user's stations restrict the equipment. Records with an empty or null station
            // are always included. The data dictionary value 养护台账忽略站点 = "1" turns this restriction
            // off.
            if (!string.IsNullOrEmpty(userID) && WorkFlowSupport.getDataDictValue("养护台账忽略站点") != "1")
            {
                List<string> station1 = WorkFlowManageOper.GetStation(userID).getMe;

                List<string> station2 = new List<string>();

                station2.Add(accountTable + ".所属站点 = ''");
                station2.Add(accountTable + ".所属站点 is null");
                if (station1 != null)
                {
                    foreach (string staName in station1)
                    {
                        station2.Add(accountTable + ".所属站点 like '%" + staName + "%'");
                    }
                }
                sqlCondition += "and (" + string.Join(" or ", station2) + ")";
            }

            if (!string.IsNullOrWhiteSpace(isFangshui))
            {
                // "1" keeps rows that have feedback; any other non-empty value keeps rows with a
                // null or empty feedback ID.
                if(isFangshui == "1")
                {
                    sqlCondition += $" and (反馈ID is not null and 反馈ID <> '')";
                }
                else
                {
                    sqlCondition += $" and (反馈ID is NULL or 反馈ID = '')";
                }
            }

            return sqlCondition;
        }
        /// <summary>
        /// The fields with the table's configuration of each in 工单表字段配置表 (alias, group, type,
        /// shape, spans, read only, checks...) in place of what they held; a field the table does not
        /// configure stays as it is.
        /// </summary>
        public List<FieldSchema> OverWriteFieldConfig(List<FieldSchema> fs1, string bizAccountTable, out string errMsg)
        {
            errMsg = "";
            DataTable config = DatabaseHelper.Instance.ExecuteDataTable("select * from 工单表字段配置表 where 表名 = @TableName", out errMsg, DbParam.New("TableName", bizAccountTable ?? ""));
            if (config == null)
            {
                return fs1;
            }
            List<FieldSchema> result = new List<FieldSchema>();
            foreach (FieldSchema field in fs1)
            {
                DataRow row = config.Rows.Cast<DataRow>().FirstOrDefault(r => r["字段名"].ToString() == field.FieldName);
                result.Add(row == null ? field : FlowConfigOper.GetFieldSchemaByDataRow(row, field.ReadOnly));
            }
            return result;
        }
        /// <summary>Every field of the table info's forms read only (a record shown, not a step of a flow).</summary>
        public void UnEditableTableInfo(FlowTableInfo flowInfoA)
        {
            foreach (TableMetaData table in flowInfoA.TableMetaDatas)
            {
                foreach (SchemaGroup group in table.FlowNodeMeta.Groups)
                {
                    foreach (FieldSchema field in group.Schema)
                    {
                        field.ReadOnly = 1;
                    }
                }
            }
        }
        /// <summary>
        /// The UPDATE of a record (the one whose keyField is keyValue) with the form's editable fields
        /// that have a value, each set from the parameter @FieldValue_field that the callers add.
        /// </summary>
        public string GetUpdateAccountOrTaskSqlToParameter(FlowNodeMeta flowNodeMeta, string bizAccountTable, string arg2, string arg3)
        {
            List<string> sets = new List<string>();
            foreach (SchemaGroup group in flowNodeMeta.Groups)
            {
                foreach (FieldSchema field in group.Schema)
                {
                    if (field.ReadOnly > 0 || sets.Contains(field.FieldName) || !flowNodeMeta.Values.Any(v => v.FieldName == field.FieldName))
                    {
                        continue;
                    }
                    sets.Add(field.FieldName);
                }
            }
            return string.Format("update {0} set {1} where {2} = '{3}'", bizAccountTable, string.Join(",", sets.Select(f => f + " = @FieldValue_" + f)), arg2, EscapeSql(arg3));
        }
        /// <summary>
        /// The INSERT of a ledger record from the form's editable fields that have a value (the
        /// parameters named as the fields, which the callers add), with the business and area when
        /// given, answering the new record's ID.
        /// </summary>
        public string AddAccountToParameter(FlowNodeMeta flowNodeMeta, string bizAccountTable, string bizName, string area)
        {
            List<string> fields = new List<string>();
            if (!string.IsNullOrEmpty(bizName))
            {
                fields.Add("业务名称");
            }
            if (!string.IsNullOrEmpty(area))
            {
                fields.Add("区域名称");
            }
            foreach (SchemaGroup group in flowNodeMeta.Groups)
            {
                foreach (FieldSchema field in group.Schema)
                {
                    if (field.ReadOnly > 0 || field.FieldName == "业务名称" || field.FieldName == "区域名称" || fields.Contains(field.FieldName) ||
                        !flowNodeMeta.Values.Any(v => v.FieldName == field.FieldName))
                    {
                        continue;
                    }
                    fields.Add(field.FieldName);
                }
            }
            return string.Format("insert into {0} ({1}) values ({2}); select SCOPE_IDENTITY()", bizAccountTable, string.Join(",", fields), string.Join(",", fields.Select(f => "@" + f)));
        }
        /// <summary>The fields as a select list named by their aliases: table.field alias, ...</summary>
        public string GetMultiTableAliasQueryString(List<FieldSchema> lstFieldSchema)
        {
            return string.Join(",", lstFieldSchema.Select(f => f.TableName + "." + f.FieldName + " " + (string.IsNullOrWhiteSpace(f.Alias) ? f.FieldName : f.Alias)));
        }
    }
}
