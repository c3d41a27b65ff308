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
    public class YangHuTaskList
    {
        /// <summary>
        /// A user's maintenance tasks of a business (as the mobile task list, EquipmentMaintenance.GetEquipMaintenanceTasksToMobile,
        /// finds them: the business's task table joined to its ledger, the tasks that exist and name the user among their undertakers,
        /// each with the handheld list's fields of the business as its MobileRow): of the check state taskType names (302's notice
        /// asks 已分派; a number, as 173 gives its module type, names none and selects all), started from dateFrom to dateTo, within
        /// whereStr (a condition on the business's tables, as 173 gives the tasks' IDs), ordered by sort, a page of them when pageSize
        /// and pageIndex are above 0; Total is the count of all. position and condition select nothing: the ledgers keep no place or
        /// state of that kind (173's service says so), and nothing names what they would select.
        /// </summary>
        public static ResultTableData<ScheduleTask> FetchYHTaskList(string bizName, int userID, string position, string condition, string taskType, int pageSize, int pageIndex, string sort, string whereStr, string dateFrom, string dateTo = "", string accountFilterFields = "")
        {
            var result = new ResultTableData<ScheduleTask>();
            string statusCode, errMsg;
            if (userID <= 0 || string.IsNullOrWhiteSpace(bizName))
            {
                result.ResultMessage = "用户未登录或不明确的业务名称";
                return result;
            }
            DataRow config = EquipmentMaintenance.GetEquipmentAccountConfigInfo(userID.ToString(), bizName, "", "", out statusCode, out errMsg);
            if (config == null)
            {
                result.ResultMessage = errMsg;
                return result;
            }
            string accountTable = config["设备台账表"].ToString(), taskTable = config["设备任务表"].ToString();
            List<string> fields = config["手持任务列表字段"].ToString().Trim(',').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<FieldSchema> schema = EquipmentMaintenance.GetFieldTableInfo(fields, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.ResultMessage = errMsg;
                return result;
            }
            string columns = string.Join(",", new[] { EquipmentMaintenance.GetMultiTableQueryString(schema), taskTable + ".ID as 任务ID", taskTable + ".任务编号 as 任务编号_", accountTable + ".GIS编号 as GIS编号_", accountTable + ".坐标位置 as 坐标位置_", taskTable + ".审核状态 as 审核状态_" }
                .Where(c => !string.IsNullOrWhiteSpace(c)));
            var ps = new List<DbPara> { DbPara.New("UserName", "%," + DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT 名称 FROM FLOW_USERS WHERE 用户ID=" + userID)) + ",%") };
            string sql = string.Format("select {0} from {1} left join {2} on {1}.计划ID={2}.ID where {1}.是否存在=1 and (','+{1}.任务养护人+',') like @UserName", columns, taskTable, accountTable);
            int number;
            if (!string.IsNullOrWhiteSpace(taskType) && !int.TryParse(taskType, out number))
            {
                sql += " and " + taskTable + ".审核状态 = @TaskType";
                ps.Add(DbPara.New("TaskType", taskType));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += " and " + taskTable + ".开始时间 >= @DateFrom";
                ps.Add(DbPara.New("DateFrom", dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and " + taskTable + ".开始时间 <= @DateTo";
                ps.Add(DbPara.New("DateTo", dateTo));
            }
            if (!string.IsNullOrWhiteSpace(whereStr))
                sql += " and (" + whereStr + ")";
            if (!string.IsNullOrWhiteSpace(sort) && System.Text.RegularExpressions.Regex.IsMatch(sort, @"^[\w\u4e00-\u9fa5\.]+( (asc|desc))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                sql += " order by " + sort;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, ps.ToArray());
            if (dt == null || !string.IsNullOrEmpty(errMsg))
            {
                result.ResultMessage = errMsg;
                return result;
            }
            result.Total = dt.Rows.Count;
            IEnumerable<DataRow> rows = dt.Rows.Cast<DataRow>();
            if (pageSize > 0 && pageIndex > 0)
                rows = rows.Skip(pageSize * (pageIndex - 1)).Take(pageSize);
            foreach (DataRow row in rows)
            {
                var task = new ScheduleTask
                {
                    ID = DBTool.ToInt(row["任务ID"]), BizName = bizName, BizAccountTable = accountTable, BizTaskTable = taskTable, BizFeedBackTable = config["设备反馈表"].ToString(),
                    TaskFields = config["任务字段集"].ToString(), TaskCode = DBTool.ToString(row["任务编号_"]), GisCode = DBTool.ToString(row["GIS编号_"]),
                    Position = DBTool.ToString(row["坐标位置_"]), TaskState = DBTool.ToString(row["审核状态_"]), UserID = userID.ToString()
                };
                foreach (FieldSchema f in schema)
                    task.MobileRow.Add(new TableColumn { FieldName = f.Alias, FieldValue = row[f.FieldName] is DateTime ? DBTool.ToDateString(row[f.FieldName], "yyyy-MM-dd HH:mm:ss") : DBTool.ToString(row[f.FieldName]) });
                result.DataList.Add(task);
            }
            result.ResultCode = 200;
            return result;
        }
        public static ResultData<CareTaskInfo> FetchYHTaskByGisCode(string bizName, string userID, string gisCode) => throw Pending.Of("YangHuTaskList.FetchYHTaskByGisCode");
        public static ResultData<string> FetchYHBizNames() => throw Pending.Of("YangHuTaskList.FetchYHBizNames");
        public static string FetchYHPositionList(string bizName, int userID, string taskType, string dateFrom, string dateTo) => throw Pending.Of("YangHuTaskList.FetchYHPositionList");
    }
}
