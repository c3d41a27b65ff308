/*
 * Builds and runs the SQL behind equipment maintenance task lists, task approval, time-driven task
 * state refresh, emergency case logging and a paged case overview. GetEquipScheduleTasks drives
 * the main path. It loads the business configuration through MaintenanceConfigMng and makes sure
 * the flag columns it filters on exist. It then resolves each configured field to a table and
 * alias with GetFieldTableInfo, joins them into a select list with GetMultiTableQueryString, and
 * appends the filters produced by GetEquipTaskCondition. Finally it counts the matches, optionally
 * pages, and maps each row to a ScheduleTask. Every public method reports through a statusCode
 * ("0000" on success, "100x" on failure) and an errMsg out parameter. Quoted filter values are
 * passed through EscapeSqlValue before being spliced into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using CitySupport;
using TelnoDex;
using System.Data.OleDb;
using CityWorkFlow.Module;
using Newtonsoft.Json;

namespace CityServer.DorleLix.DAL.EventManage
{
    /// <summary>
    /// 事件处理类
    /// </summary>
    internal partial class EventManageOper_GH
    {
        /// <summary>
        /// 资料库养护任务条件
        /// </summary>
        /// <param name="taskTable">任务表名</param>
        /// <param name="userID">用户ID</param>
        /// <param name="checkState">审核状态</param>
        /// <param name="dateFrom">日期区间起始</param>
        /// <param name="dateTo">日期区间</param>
        /// <param name="planType">日常养护类型</param>
        /// <param name="station">站点</param>
        /// <param name="area">区域</param>
        /// <param name="deviceID">设备编号</param>
        /// <param name="gisCode">GIS编号</param>
        /// <param name="cureMan">养护人</param>
        /// <param name="taskInfo">任务信息</param>
        /// <param name="accountTable">台账表名称</param>
        /// <param name="feedBackState">反馈状态</param>
        /// <param name="typeValve">阀门类型</param>
        /// <param name="taskCheckState">任务状态</param>
        /// <param name="id">设备id</param>
        /// <returns></returns>
        public string GetEquipTaskCondition(string accountTable, string taskTable, string userID, string checkState, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string planType, string station, string area, string deviceID, string gisCode, string cureMan, string feedBackState, string taskInfo,string id = "",string typeValve = "", string taskCheckState = "")
        {
            // 设备台账表中的字段
            string accountFieldList = "";
            // Every clause added below starts with "and", so the caller must append this string
            // after a where clause that already holds a condition, such as "where 1=1".
            // accountFieldList is only passed by reference to the ExistColumn calls and is never
            // read here. With every filter blank and userID empty, the result is an empty string.
            string researchCondition = "";      // 返回查询条件
            // 审核状态
            if (!string.IsNullOrWhiteSpace(checkState))
            {
                // A comma-separated list becomes a quoted IN list: "待审核,已审核" yields in
                // ('待审核','已审核'). A trailing comma adds an empty-string item to the list.
                string[] t = checkState.Split(',');
                researchCondition += string.Format(" and {0}.审核状态 in ({1}) ", taskTable, string.Join(",",t.Select(a=>string.Format("'{0}'",EscapeSqlValue(a)))));
            }

            // 设备id
            if (!string.IsNullOrWhiteSpace(id))
            {
                // This compares the same account ID column as deviceID further down, so passing
                // both id and deviceID adds two equality clauses on that column.
                researchCondition += string.Format(" and {0}.ID = '{1}'", accountTable, EscapeSqlValue(id));
            }

            if (!string.IsNullOrWhiteSpace(dateTo))         // 结束日期
            {
                // Both dateTo and dateFrom bound the task start time (开始时间). The dates are
                // compared as the literal text supplied, so the caller's date format must suit the
                // column.
                researchCondition += string.Format(" and {0}.开始时间<='{1}'", taskTable, EscapeSqlValue(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))       // 起始日期
            {
                researchCondition += string.Format(" and {0}.开始时间>='{1}'", taskTable, EscapeSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(endDateFrom))    // 完成时间的起始日期
            {
                // endDateFrom and endDateTo bound the completion time (完成时间) in the same way,
                // independently of the start-time range above.
                researchCondition += string.Format(" and {0}.完成时间>='{1}'", taskTable, EscapeSqlValue(endDateFrom));
            }
            if (!string.IsNullOrWhiteSpace(endDateTo))      // 完成时间的结束日期
            {
                researchCondition += string.Format(" and {0}.完成时间<='{1}'", taskTable, EscapeSqlValue(endDateTo));
            }
            if (!string.IsNullOrWhiteSpace(planType))       // 计划类型
            {
                researchCondition += string.Format(" and {0}.计划类型 = '{1}'", taskTable, EscapeSqlValue(planType));
            }
            if (!string.IsNullOrWhiteSpace(station))    // 所属站点
            {
                List<string> stationWhere = new List<string>();
                // Stations are comma-separated and OR'ed inside one parenthesised group. For
                // example, "A,B" gives and ( T.所属站点 = 'A' or T.所属站点 = 'B' ). The filter uses the
                // task table's station column, unlike the user-based station restriction at the
                // end, which uses the account table.
                string[] NowStation = station.Split(',');
                foreach (var item in NowStation)
                {
                    stationWhere.Add(" " + taskTable + ".所属站点 = '" + EscapeSqlValue(item) + "' ");
                }
                researchCondition += " and (" + string.Join(" or ", stationWhere) + ")";
            }
            if (!string.IsNullOrWhiteSpace(taskCheckState))  // 任务完成状态
            {
                // This is an exact match on the task state column. The same taskCheckState value
                // also selects the base query template in GetEquipScheduleTasks.
                researchCondition += " and  " + taskTable + ".任务状态 = '" + EscapeSqlValue(taskCheckState) + "' ";
            }
            if (!string.IsNullOrWhiteSpace(area))          // 区域名称
            {
                // The literal "未分区" is treated as "no area". It matches an empty string, NULL or
                // the literal value itself, so unassigned account rows are included.
                if (area == "未分区")
                {
                    researchCondition += string.Format(" and ({0}.区域名称 ='' or {0}.区域名称 is null or {0}.区域名称 = '未分区')", accountTable);
                }
                else
                {
                    researchCondition += string.Format(" and {0}.区域名称='{1}'", accountTable, EscapeSqlValue(area));
                }
            }

            // deviceID takes precedence: gisCode is ignored whenever deviceID is non-empty.
            // Because this check uses IsNullOrEmpty, a deviceID made only of spaces still counts
            // as given and suppresses the GIS filter.
            if (!string.IsNullOrEmpty(deviceID))                    // 设备编号
            {
                researchCondition += string.Format(" and {0}.ID = '{1}'", accountTable, EscapeSqlValue(deviceID));
            }
            else if (!string.IsNullOrWhiteSpace(gisCode))           // GIS编号
            {
                researchCondition += string.Format(" and {0}.GIS编号='{1}'", accountTable, EscapeSqlValue(gisCode));
            }

            // 养护人姓名
            if (!string.IsNullOrWhiteSpace(cureMan) && cureMan != "全部")
            {
                // Each name becomes a substring LIKE, and the first one opens the parenthesis. For
                // example, "张三,李四" gives and ( T.任务养护人 like '%张三%' or T.任务养护人 like '%李四%' ), and
                // the group is closed after the loop. "全部" means no filter.
                string[] cureMen = cureMan.Split(',');      // 有多个养护人时 like %a% or like %b%
                for (int i = 0; i < cureMen.Length; i++)
                {
                    if (i == 0)
                    {
                        researchCondition += string.Format(" and   ({0}.任务养护人   like '%{1}%' ", taskTable, EscapeSqlValue(cureMen[i]));
                    }
                    else
                    {
                        researchCondition += string.Format("  or   {0}.任务养护人   like '%{1}%' ", taskTable, EscapeSqlValue(cureMen[i]));
                    }
                }
                researchCondition += string.Format(")");
            }

            // 反馈状态
            if (!string.IsNullOrWhiteSpace(feedBackState))
            {
                // Only the value "1" selects tasks that have a feedback ID. Any other non-blank
                // value selects tasks whose 反馈ID is NULL.
                string condition = feedBackState == "1" ? "is not null" : "is null";
                researchCondition += string.Format("and {0}.反馈ID {1}", taskTable, condition);
            }

            // 查询条件
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                // The keyword is trimmed and escaped once, then searched as a substring across
                // many columns OR'ed together. Task code is always searched. Each further column
                // is added only if ExistColumn reports it in that table, so one builder serves
                // account tables with different layouts, such as equipment tables and user tables.
                // The group opened here is closed after the last column check.
                taskInfo = EscapeSqlValue(taskInfo.Trim());
                researchCondition += string.Format(" and ({0}.任务编号 like '%{1}%' ", taskTable, taskInfo);

                // 下面每个字段要判断这个字段是否存在
                if (DatabaseHelper.Instance.ExistColumn(taskTable, "养护任务名称", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.养护任务名称  like '%{1}%'", taskTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "位置", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.位置  like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "编号", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备编号", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.设备编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备名称", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.设备名称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "道路", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.道路 like '%{1}%'", accountTable, taskInfo);
                }

                // 用户类台账表
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户名称", ref accountFieldList))
                {
                    // These columns belong to user-type account tables. On equipment account
                    // tables the checks fail and nothing is added.
                    researchCondition += string.Format(" or {0}.用户名称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户简称", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.用户简称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气地址", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.用气地址 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "供气合同号", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.供气合同号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类别", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.用户类别 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类型", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.用户类型 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气性质", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.用气性质 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "表钢号", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.表钢号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "所属服务区", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.所属服务区 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "GIS编号", ref accountFieldList))
                {
                    researchCondition += string.Format(" or {0}.GIS编号 like '%{1}%'", accountTable, taskInfo);
                }
                // This closes the parenthesis opened with the task code LIKE, so the whole keyword
                // search is a single AND term.
                researchCondition += ")";
            }

            //阀门类型
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "类别阀门", ref accountFieldList))
            {
                if (!string.IsNullOrWhiteSpace(typeValve))
                {
                    researchCondition += string.Format(" and {0}.类别阀门 like '%{1}%'", accountTable, EscapeSqlValue(typeValve));
                }
            }
            // 站点数据隔离
            if (!string.IsNullOrEmpty(userID))
            {
                // Station data isolation applies only when a user ID is given. When the data
                // dictionary entry "养护台账忽略站点" equals "1", the placeholder becomes 1=1, which makes
                // the whole OR group true and disables the restriction. Otherwise it is 1=0 and
                // has no effect.
                string value = WorkFlowSupport.getDataDictValue("养护台账忽略站点");
                string where_jump = "1=0";
                if (value == "1")  //忽略站点
                {
                    where_jump = "1=1";
                }
                // Account rows are kept if their station is the name of a level-1 group the user
                // belongs to through flow_user_role and whose name contains "站点_", or if their
                // station is empty or NULL. Here [_] matches a literal underscore rather than the
                // LIKE single-character wildcard.
                researchCondition += string.Format(@" 
                                     and ({2} or {0}.所属站点 in (
                                     select
                                      groups.名称
                                      from flow_users users, flow_user_role roles, flow_groups groups
                                     where users.用户id = roles.用户id and roles.机构id = groups.机构id and groups.级别 = 1
                                     and users.用户id = '{1}' and groups.名称 like '%站点[_]%') or {0}.所属站点 = '' or {0}.所属站点 is null
                                     )", accountTable, EscapeSqlValue(userID), where_jump);
            }
            return researchCondition;
        }
        /// <summary>
        /// 资料管理中 按条件获取养护任务
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="planType">计划类型</param>
        /// <param name="cureMan">养护人</param>
        /// <param name="taskInfo">任务编号</param>
        /// <param name="pageSize">页大小</param>    页大小小于等于零则表示不进行分页
        /// <param name="pageIndex">页号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">asc或desc</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="dateFrom">日期区间--开始时间</param>
        /// <param name="dateTo">日期区间--结束时间</param>
        /// <param name="endDateFrom">完成时间</param>
        /// <param name="endDateTo">完成时间</param>
        /// <param name="checkState">审核状态</param>
        /// <param name="station">站点</param>
        /// <param name="area">区域</param>
        /// <param name="gisCode">GIS编号</param>
        /// <param name="deviceID">设备编号</param>
        /// <param name="feedBackState">反馈状态</param>
        /// <param name="notStartTime">任务数为0时可选择起始时间是否可为当前时间</param>0为不可用 1为可用
        /// <param name="totalNum"></param> // 返回记录数
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param> 
        /// <returns></returns>
        public List<ScheduleTask> GetEquipScheduleTasks(string userID, string planType, string cureMan, string taskInfo, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve, string taskCheckState, out int totalNum, out string statusCode, out string errMsg)
        {
            // The outputs start as success with zero records. Every early return below leaves an
            // empty list, not null.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<ScheduleTask> returnlist = new List<ScheduleTask>();

            //解析配置表
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            // Any message from InitConfig is replaced by a generic configuration error with code
            // 1002, so the original text is not returned to the caller.
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return returnlist;
            }

            // 待办查询
            string accountTable = configMng.accountTable;       // 台账表
            string taskTable = configMng.taskTable;             // 任务表
            bool NeedCreataFB = false;                          // 反馈状态是否需要生成
            // The task field list comes from the comma-separated configuration. 反馈状态 is not a
            // stored column, so it is removed before the select list is built and is produced
            // later from 完成时间 when NeedCreataFB is set.
            List<string> taskFieldList = configMng.taskField.Split(',').ToList();
            if (taskFieldList.Contains("反馈状态"))
            {
                NeedCreataFB = true;
                taskFieldList.Remove("反馈状态");
            }

            // 待办查询时，可能会删除掉原有任务
            if (!DatabaseHelper.Instance.ExistColumn(taskTable, "是否存在", ref errMsg))
            {
                // This alters the schema on the first query against a task table that lacks the
                // column. Existing rows are set to 1 explicitly so that the 是否存在=1 filter in every
                // template below does not hide them.
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否存在 int default 1", taskTable), ref errMsg);
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update {0} set 是否存在 = 1", taskTable), ref errMsg);
            }

            // 删除的台账应该不可选取。
            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "是否删除", ref errMsg))
            {
                // The deleted-account flag defaults to 0. The templates also accept NULL, so rows
                // that predate the column are treated as not deleted.
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否删除 int default 0", accountTable), ref errMsg);
            }

            // 检查字段是否存在配置表中
            List<FieldSchema> fieldStruct = GetFieldTableInfo(taskFieldList, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return returnlist;
            }

            // 待办
            string selectSql = GetMultiTableQueryString(fieldStruct);
            if (!taskFieldList.Contains("任务编号"))
            {
                selectSql += string.Format(",{0}.任务编号", taskTable);
            }
            selectSql += string.Format(",{0}.反馈ID", taskTable);
            if (!taskFieldList.Contains("GIS编号"))
            {
                selectSql += string.Format(",{0}.GIS编号", accountTable);
            }
            if (!taskFieldList.Contains("延期时间"))
            {
                selectSql += string.Format(",{0}.延期时间", taskTable);
            }
            if (!taskFieldList.Contains("开始时间"))
            {
                selectSql += string.Format(",{0}.开始时间", taskTable);
            }
            if (!taskFieldList.Contains("完成时间"))
            {
                selectSql += string.Format(",{0}.完成时间", taskTable);
            }
            if (!taskFieldList.Contains("审核状态"))
            {
                selectSql += string.Format(",{0}.审核状态", taskTable);
            }
            if (!taskFieldList.Contains("所属站点"))
            {
                selectSql += string.Format(",{0}.所属站点", taskTable);
            }

            // 通过关联删除了的台账不能被选择 ： and   {0}.是否删除 <> 1 or {0}.是否删除  is null)
            // 当任务状态为空时，则该任务所有状态都会展示
            string researchSql = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 and ({2}.是否删除 <> 1 or {2}.是否删除  is null)";
            // The templates join each task to its account row on task.计划ID = account.ID and filter
            // by {0} select list, {1} task table and {2} account table. The default excludes tasks
            // whose account is marked deleted. With taskCheckState blank, tasks with 审核状态 '已完成'
            // are still shown when their account is deleted. With taskCheckState "已完成", there is
            // no deletion filter at all.
            if (string.IsNullOrWhiteSpace(taskCheckState))
            {
                researchSql = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 and ({1}.审核状态 = '已完成' \r\n                                or (({1}.审核状态 <> '已完成' or {1}.审核状态 is NULL) and ({2}.是否删除 <> 1 or {2}.是否删除  is null)))";
            }
            else if (taskCheckState == "已完成")
            {
                researchSql = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 ";
            }
            researchSql = string.Format(researchSql, selectSql, taskTable, accountTable);
            // The filters begin with "and", so they attach directly to the where 1=1 of the chosen
            // template.
            researchSql += GetEquipTaskCondition(accountTable, taskTable, userID, checkState, dateFrom, dateTo, endDateFrom, endDateTo, planType, station, area, deviceID, gisCode, cureMan, feedBackState, taskInfo,id,typeValve,taskCheckState);

            // The count runs on the unpaged query, so totalNum is the full number of matches, not
            // the size of the returned page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(researchSql, out errMsg);

            // 分页查询到指定页
            // 注意 pagesize必须为正
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging needs a positive page size and index and a sort field; otherwise every
                // matching row is returned. For example, pageSize 20 and pageIndex 3 give
                // RowIndexFrom 41 and RowIndexEnd 61. Only the exact lowercase "desc" sorts
                // descending.
                int RowIndexFrom = pageSize * (pageIndex - 1) + 1;          // 起始记录数
                int RowIndexEnd = pageSize * pageIndex + 1;      // 终止记录数
                researchSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(researchSql, sortFields, RowIndexFrom, RowIndexEnd, direction == "desc" ? true : false);
            }
            DataTable researchDT = DatabaseHelper.Instance.ExecuteDataTable(researchSql, out errMsg);

            if (researchDT == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg += errMsg;
                return returnlist;
            }
            foreach (DataRow row in researchDT.Rows)
            {
                // Each row gets the business-level settings copied from the configuration, plus
                // the fixed columns guaranteed by the select list above.
                ScheduleTask task = new ScheduleTask();          // 获取某个任务的二维字段表
                task.HasMaterial = configMng.hasMaterial;
                task.HasCaiGouOrder = configMng.hasCaiGouOrder;
                task.HasConsumable = configMng.hasConsumable;
                task.BizAccountTable = configMng.accountTable;
                task.BizTaskTable = taskTable;
                task.BizFeedBackTable = configMng.feedBackTable;
                task.BizName = bizName;
                task.RelateEvent = configMng.relateEvent;
                task.IsDelay = configMng.isDelay;
                task.DelayTime = row["延期时间"].ToString();
                task.TaskCode = row["任务编号"].ToString();
                task.GisCode = row["GIS编号"].ToString();
                // The feedback flag depends on whether 完成时间 is filled, not on 反馈ID.
                task.IsFeedBack = row["完成时间"].ToString() != "" ? "已反馈" : "未反馈";
                task.IsDrawBack = configMng.isDrawBack;

                task.TaskState = row["审核状态"].ToString();
                // 养护类型 is read only when the configuration happened to select it, since it is not
                // among the guaranteed columns.
                if (researchDT.Columns.Contains("养护类型"))
                {
                    task.PlanCureType = row["养护类型"].ToString();
                }

                bool hasStation = false;
                foreach (FieldSchema item in fieldStruct)
                {
                    // FieldName on the output column is the configured alias, that is, the display
                    // name, while the value is read by the database field name. DateTime columns
                    // are reformatted to "yyyy-MM-dd HH:mm:ss"; all other types use ToString.
                    TableColumn column = new TableColumn();             // 获取到查询出来的数据的每个字段
                    column.FieldName = item.Alias;
                    column.FieldValue = row[item.FieldName].ToString();
                    if (researchDT.Columns[item.FieldName].DataType.FullName == "System.DateTime")
                    {
                        column.FieldValue = DBTool.ToDateString(row[item.FieldName], "yyyy-MM-dd HH:mm:ss");
                    }
                    task.WebRow.Add(column);
                    // The station column counts as present whether it is matched by field name or
                    // by alias. An alias may be blank for fields that are selected but not meant
                    // for display.
                    if (item.FieldName == "所属站点" || item.Alias == "所属站点") //要分清楚别名和字段名是因为：根本不是任务表独有字段、查出来不想展示，于是给别名赋值为空。
                    {
                        hasStation = true;
                    }
                }

                // The synthetic 反馈状态 column always comes after the configured columns and mirrors
                // IsFeedBack.
                if (NeedCreataFB)
                {
                    TableColumn columnFB = new TableColumn();          // 反馈状态
                    columnFB.FieldName = "反馈状态";
                    columnFB.FieldValue = task.IsFeedBack;
                    task.WebRow.Add(columnFB);
                }
                // When the configuration shows no station column, one is added from the 所属站点
                // column that the select list guarantees.
                if (!hasStation)
                {
                    TableColumn columnST = new TableColumn();          // 所属站点
                    columnST.FieldName = "所属站点";
                    columnST.FieldValue = DBTool.ToString(row["所属站点"]);
                    task.WebRow.Add(columnST);
                }         
                returnlist.Add(task);
            }
            return returnlist;
        }

        /// <summary>
        /// 获取台账表和任务表中数据内容  业务配置生成
        /// </summary>
        /// <param name="taskFields">任务表中字段</param>
        /// <param name="accountTbl">台账表名</param>
        /// <param name="taskTbl">任务表表名</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public static List<FieldSchema> GetFieldTableInfo(List<string> taskFields, string accountTbl, string taskTbl, out string errMsg)
        {
            // One FieldSchema is created per configured name, in the same order. That order
            // becomes the column order of each ScheduleTask row.
            List<FieldSchema> returnlist = new List<FieldSchema>();    // 返回值 任务表中字段及其对应表 和台账表中字段及其对应表
            for (int i = 0; i < taskFields.Count; i++)
            {
                FieldSchema schema = new FieldSchema();
                schema.FieldName = taskFields[i];
                returnlist.Add(schema);
            }

            // 从工单表字段配置表中获取台账表和任务表的字段配置
            string getFieldTable = "";
            // The configuration rows of the task table and the account table are fetched with a
            // single UNION of two selects. UNION also drops identical rows.
            if (!string.IsNullOrWhiteSpace(taskTbl))
            {
                getFieldTable += string.Format("select * from 工单表字段配置表 where 表名 in ('{0}')", taskTbl);
            }
            if (!string.IsNullOrWhiteSpace(getFieldTable))
            {
                getFieldTable += " UNION ";
            }
            if (!string.IsNullOrWhiteSpace(accountTbl))
            {
                getFieldTable += string.Format("select * from 工单表字段配置表 where 表名 in ('{0}')", accountTbl);
            }
            DataTable getFieldTableDt = DatabaseHelper.Instance.ExecuteDataTable(getFieldTable, out errMsg);     // 获取表中数据

            string notFindField = "";                               // 记录不存在的字段
            foreach (FieldSchema t in returnlist)
            {
                bool isFindField = false;
                // An unmatched field defaults to the account table and keeps no alias. It is still
                // returned, so the caller must check errMsg.
                t.TableName = accountTbl;
                foreach (DataRow row in getFieldTableDt.Rows)
                {
                    // The first configuration row whose 字段名 equals the name decides both the
                    // owning table and the alias.
                    if (row["字段名"].ToString() == t.FieldName)
                    {
                        t.TableName = row["表名"].ToString();
                        t.Alias = row["别名"].ToString();   // 设置别名 返回时返回
                        isFindField = true;
                        break;
                    }
                }
                if (!isFindField)
                {
                    // Missing names are collected with a leading comma. For example, missing A and
                    // B produce ",A,B" after the message prefix. The text is appended to errMsg,
                    // and the caller treats that as failure.
                    notFindField += "," + t.FieldName; // 获取未在配置表中寻找到的字段
                }
            }
            if (!string.IsNullOrWhiteSpace(notFindField))
            {
                errMsg += "未在工单表字段配置表中配置字段:" + notFindField;
            }
            return returnlist;
        }
        /// <summary>
        /// 获取数据库字段值（不含别名） select SQL语句拼接
        /// </summary>
        /// <param name="fieldStruct"></param>
        /// <returns></returns>
        public static string GetMultiTableQueryString(List<FieldSchema> fieldStruct)
        {
            string selectSql = "";
            foreach (var field in fieldStruct)
            {
                // Fields are qualified with their table so that same-named columns in the joined
                // tables are unambiguous. For example, [{任务表,a},{台账表,b}] gives "任务表.a,台账表.b".
                // Trimming drops the leading comma, and an empty list gives "".
                selectSql += string.Format(",{0}.{1}", field.TableName, field.FieldName);
            }
            return selectSql.Trim(',');
        }
        /// <summary>
        /// 获取数据库字段值（含别名） select sql语句拼接
        /// </summary>
        /// <param name="fieldStruct">字段结构</param>
        /// <returns></returns>
        public static string GetMultiTableAliasQueryString(List<FieldSchema> fieldStruct)
        {
            string selectSql = "";
            foreach (var field in fieldStruct)
            {
                // Each item is "table.field alias". For example, alias 名称 gives "台账表.b 名称". When
                // Alias is empty, the item ends with a space and the column keeps its own name.
                selectSql += string.Format(",{0}.{1} {2}", field.TableName, field.FieldName, field.Alias);
            }            
            return selectSql.Trim(',');
        }
        /// <summary>
        /// 养护任务审核功能
        /// </summary>
        /// <param name="TaskCode">要审核的任务编号列表</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="bizName">业务名称</param>
        /// <returns></returns>
        public void TaskYHExamination(List<string> TaskCode, string bizName, out string statusCode, out string errMsg) 
        {
            errMsg = "";
            statusCode = "0000";
            // The task codes become a quoted IN list: ["T1","T2"] gives ('T1','T2'). With an empty
            // list the trim leaves "()".
            string whereTaskCode = "(";
            string selectSql = "";
            for (int i = 0; i < TaskCode.Count; i++) 
            {
                whereTaskCode += "'"+ EscapeSqlValue(TaskCode[i]) + "',";
            }
            whereTaskCode = whereTaskCode.Trim(',');
            whereTaskCode += ")";
            //获取任务表名
            selectSql = "select 设备任务表 from 设备养护配置表 where 业务名称 = '" + EscapeSqlValue(bizName) + "'";
            DataTable selectDt = DatabaseHelper.Instance.ExecuteDataTable(selectSql, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return;
            }
            if (selectDt == null || selectDt.Rows.Count == 0)
            {
                statusCode = "1001";
                errMsg = "未找到业务配置信息";
                return;
            }
            //更新任务状态为已审核
            selectSql = string.Format("update {0} set 任务状态 = '已审核' where 任务编号 in {1}", selectDt.Rows[0]["设备任务表"],whereTaskCode);
            DatabaseHelper.Instance.ExecuteNonQuery(selectSql,ref errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return;
            }
        }
        //更新养护任务状态
        public void UpdateYHTaskState(out string statusCode, out string errMsg) 
        {
            errMsg = "";
            statusCode = "0000";
            // One timestamp is shared by all statements, so every table and every rule is
            // evaluated at the same instant. The "yyyy-MM-dd HH:mm:ss" text compares correctly
            // with same-format dates as strings.
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string updateSql = "";
            List<string> taskTableList = new List<string>();
            taskTableList.Add("港华调压器任务表");
            taskTableList.Add("港华阀门任务表");
            taskTableList.Add("港华测试桩任务表");
            taskTableList.Add("港华波形补偿器任务表");
            try 
            {
                // Three rules run per table, in this order. A task inside its start–end window
                // with 反馈ID <= -1 becomes '任务中'. Inside the window with 反馈ID > -1, it becomes
                // '待审核'. Past 结束时间, it becomes '待审核' whether or not there was feedback. Tasks not
                // yet started are left unchanged. The first failure returns at once, and tables
                // already processed stay updated.
                for (int i = 0; i < taskTableList.Count; i++)
                {
                    //处于时间范围内的如果没反馈为任务中
                    updateSql = "update " + taskTableList[i] + " set 任务状态 = '任务中' where 开始时间 <= '" +
                        nowTime + "' and '" + nowTime + "' <= 结束时间 and 反馈ID <= -1  and 任务状态 <> '已审核'";
                    DatabaseHelper.Instance.ExecuteNonQuery(updateSql, ref errMsg);
                    if (errMsg != "")
                    {
                        statusCode = "1001";
                        return;
                    }
                    //处于时间范围内的如果反馈为待审核
                    updateSql = "update " + taskTableList[i] + " set 任务状态 = '待审核' where 开始时间 <= '" +
                        nowTime + "' and '" + nowTime + "' <= 结束时间 and 反馈ID > -1  and 任务状态 <> '已审核'";
                    DatabaseHelper.Instance.ExecuteNonQuery(updateSql, ref errMsg);
                    if (errMsg != "")
                    {
                        statusCode = "1001";
                        return;
                    }

                    //过期的养护任务改为待审核
                    updateSql = "update " + taskTableList[i] + " set 任务状态 = '待审核' where 结束时间 < '" +
                        nowTime + "'  and 任务状态 <> '已审核'";
                    DatabaseHelper.Instance.ExecuteNonQuery(updateSql, ref errMsg);
                    if (errMsg != "")
                    {
                        statusCode = "1001";
                        return;
                    }
                }
            }
            catch (Exception e) 
            {
                errMsg = e.Message;
                statusCode = "1001";
                return;
            }

        }
        /// <summary>
        /// 应急工单量统计插入功能
        /// </summary>
        /// <param name="FlowName">应急工单流程名称</param>
        /// <param name="ActiveName">应急工单节点名称</param>
        /// <param name="CaseNo">工单编号</param>
        /// <param name="userName">进入下一节点的办理人姓名</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="statusCode">状态码</param>
        public void AddEmergencyCase(string FlowName, string ActiveName, string CaseNo, string userName, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Arguments are checked in parameter order, and only the first empty one is reported.
            if (string.IsNullOrEmpty(FlowName))
            {
                statusCode = "1001";
                errMsg = "传入流程名称有误，请检查！";
                return;
            }
            if (string.IsNullOrEmpty(ActiveName))
            {
                statusCode = "1001";
                errMsg = "传入节点名称有误，请检查！";
                return;
            }
            if (string.IsNullOrEmpty(CaseNo))
            {
                statusCode = "1001";
                errMsg = "传入工单编号有误，请检查！";
                return;
            }
            if (string.IsNullOrEmpty(userName))
            {
                statusCode = "1001";
                errMsg = "传入用户姓名有误，请检查！";
                return;
            }
            // The record time is the server's current time, not a value passed by the caller.
            string sqlInsert = @"insert into CIV_EMERGENCYCASE(FLOWNAME,STEPNAME,CASENO,USERNAME,EMERGENCYTIME) 
                                    values('" + EscapeSqlValue(FlowName) + "','" + EscapeSqlValue(ActiveName) + "','" + EscapeSqlValue(CaseNo) + "','" + EscapeSqlValue(userName) + "','" + nowTime + "')";
            int ret = DatabaseHelper.Instance.ExecuteNonQuery(sqlInsert, ref errMsg);
            // A reported error or zero affected rows both count as failure. In either case the
            // database message is replaced with a generic text.
            if (errMsg != "" || ret <= 0)
            {
                errMsg = "插入数据失败";
                statusCode = "1001";
                return;
            }
        }
        #region 工单概览接口
        /// <summary>
        /// 分页获取工单概览
        /// </summary>
        /// <param name="sysType">操作系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">事件类型</param>
        /// <param name="station">站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">起始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="totalNum">总数</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="caseState">工单状态：未处理、处理中、已完成</param> 
        /// <param name="statusCode">状态码</param>   返回
        /// <param name="errMsg">错误信息</param>    返回
        /// <returns></returns>
        public List<CaseItem> GetCaseOverviewBoxYAWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> returnlist = new List<CaseItem>();       // 返回值
            // The unpaged SQL is built by GetCaseOverviewBoxYASqlV2. An empty string yields an
            // empty list with status "0000", while a query failure below returns null, so callers
            // must handle both.
            string researchSql = GetCaseOverviewBoxYASqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId);
            if (string.IsNullOrEmpty(researchSql))
            {
                return returnlist;
            }
            // The count is taken before paging, so totalNum covers all matching cases.
            totalNum = DatabaseHelper.Instance.GetRecordCount(researchSql, out errMsg);

            // 分页查询到指定页
            // 注意 pagesize必须为正
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The paging bounds follow the same arithmetic as in GetEquipScheduleTasks:
                // pageSize 10 and pageIndex 2 give rows 11 to 21.
                int RowIndexFrom = pageSize * (pageIndex - 1) + 1;          // 起始记录数
                int RowIndexEnd = pageSize * pageIndex + 1;      // 终止记录数
                researchSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(researchSql, sortFields, RowIndexFrom, RowIndexEnd, direction == "desc" ? true : false);
            }

            DataTable researchDT = DatabaseHelper.Instance.ExecuteDataTable(researchSql, out errMsg);
            if (researchDT == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // 延误查询
            List<DelayInfo> delayInfoList = EventMethod.ApplyDelayQuery(researchDT.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            // This caches summary field names by event name, so GetSummaryFieldName runs once per
            // distinct event within this call.
            Dictionary<string, List<string>> field_chinese = new Dictionary<string, List<string>>();

            for (int i = 0; i < researchDT.Rows.Count; i++)
            {
                CaseItem caseItem = new CaseItem();
                caseItem.CaseNo = DBTool.ToString(researchDT.Rows[i]["工单编号"]);
                caseItem.EventCode = DBTool.ToString(researchDT.Rows[i]["事件编号"]);
                caseItem.EventName = DBTool.ToString(researchDT.Rows[i]["事件名称"]);
                caseItem.IsOver = DBTool.ToString(researchDT.Rows[i]["是否结束"]);
                caseItem.EventState = DBTool.ToString(researchDT.Rows[i]["事件状态"]);
                caseItem.Station = DBTool.ToString(researchDT.Rows[i]["处理站点"]);
                caseItem.ReportTime = DBTool.ToDateString(researchDT.Rows[i]["上报时间"]);
                caseItem.ReporterName = DBTool.ToString(researchDT.Rows[i]["上报人名称"]);
                caseItem.ReporterDepart = DBTool.ToString(researchDT.Rows[i]["上报人部门"]);
                caseItem.XY = DBTool.ToString(researchDT.Rows[i]["坐标位置"]);
                caseItem.StepID = DBTool.ToString(researchDT.Rows[i]["ID0"]);             // 流程节点ID
                caseItem.FlowName = DBTool.ToString(researchDT.Rows[i]["流程名称"]);
                caseItem.FlowID = DBTool.ToString(researchDT.Rows[i]["流程ID"]);
                caseItem.ActiveID = DBTool.ToString(researchDT.Rows[i]["活动ID"]);
                // The 关注 column is read only when a user ID is given. Otherwise IsFav keeps its
                // default.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    caseItem.IsFav = DBTool.ToInt(researchDT.Rows[i]["关注"]);
                }
                caseItem.NextNodeID = "0";
                caseItem.ActiveName = DBTool.ToString(researchDT.Rows[i]["节点名称"]);

                caseItem.UnderTakeTime = DBTool.ToDateString(researchDT.Rows[i]["承办时间"]);
                caseItem.UnderTakeMan = DBTool.ToString(researchDT.Rows[i]["承办人"]);
                caseItem.Direction = DBTool.ToString(researchDT.Rows[i]["移交方向"]);
                caseItem.Opinion = DBTool.ToString(researchDT.Rows[i]["承办意见"]);
                caseItem.BusinessType = DBTool.ToString(researchDT.Rows[i]["业务类型"]);
                caseItem.caseState = DBTool.ToString(researchDT.Rows[i]["工单当前状态"]);
                List<string> chineseField = new List<string>();           // 摘要字段
                if (field_chinese.ContainsKey(caseItem.EventName))
                {
                    // 使用事件名称做key 一个事件对应一个摘要字段
                    chineseField = field_chinese[caseItem.EventName];
                }
                else
                {
                    chineseField = EventMethod.GetSummaryFieldName(caseItem.BusinessType, caseItem.EventName, "");
                    field_chinese.Add(caseItem.EventName, chineseField);
                }

                // chineseField的index为0 处是字段名，与"摘要"+index对应 
                string[] field = chineseField[0].Split(',');       // 中文字段名
                for (int j = 0; j < field.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(researchDT.Rows[i]["摘要" + j].ToString()))
                    {
                        caseItem.Summary += researchDT.Rows[i]["摘要" + j].ToString() + " — ";
                        caseItem.SummaryDetail += field[j] + "：" + researchDT.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                int index;
                // After trimming, the text must end in the 6-character "&emsp;" exactly where the
                // last '&' is; only then is that trailing separator cut off.
                index = caseItem.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && caseItem.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    caseItem.SummaryDetail = caseItem.SummaryDetail.Remove(index).Trim();  // 去掉末尾的&emsp;
                }
                // The same trimming is done for the plain summary, removing the last " — "
                // separator only when it is the final character.
                index = caseItem.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && caseItem.Summary.Trim().Substring(index).Length == 1)
                {
                    caseItem.Summary = caseItem.Summary.Remove(index).Trim();
                }
                caseItem.DoingPage = DBTool.ToString(researchDT.Rows[i]["办理页面"]);                          //办理页面
                caseItem.MobileDoingPage = DBTool.ToString(researchDT.Rows[i]["手持办理页面"]);                //手持办理页面
                caseItem.CloseEvent = DBTool.ToInt(researchDT.Rows[i]["关闭事件"]);                           // 关闭事件 
                caseItem.OperType = DBTool.ToString(researchDT.Rows[i]["操作类型"]);                           // 操作类型

                // Overtime status is queried per case from the event code and current node.
                // Element 0 is the flag and element 1 the detail text.
                List<string> temp = EventMethod.OverTimeQuery(caseItem.EventCode, caseItem.ActiveName);
                caseItem.IsOverTime = temp[0];
                caseItem.OverTimeInfo = temp[1];
                caseItem.delayInfo = delayInfoList.Where(d => d.caseNo == caseItem.CaseNo).ToList();
                caseItem.IsApplyDelay = caseItem.delayInfo.Count > 0 ? "1" : "0";     // 是否申请过延期
                // The read time is looked up per case and node, so each row adds its own queries
                // here.
                caseItem.ReadCaseTime = GetReadCaseTime(caseItem.CaseNo, caseItem.ActiveName, "");
                caseItem.BusinessCode = DBTool.ToString(researchDT.Rows[i]["业务编码"]);                       //业务编码
                caseItem.EventMainTable = DBTool.ToString(researchDT.Rows[i]["事件主表"]);                     //事件主表
                caseItem.FieldGroup = DBTool.ToString(researchDT.Rows[i]["字段集"]);                           //字段集
                caseItem.SummaryField = DBTool.ToString(researchDT.Rows[i]["摘要字段"]);                       //摘要字段
                caseItem.EventPurview = DBTool.ToString(researchDT.Rows[i]["事件权限"]);                       //事件权限
                caseItem.IsCreate = DBTool.ToString(researchDT.Rows[i]["是否发起"]);                           //是否发起
                caseItem.IsReport = DBTool.ToString(researchDT.Rows[i]["是否上报"]);                           //是否上报
                returnlist.Add(caseItem);
            }

            return returnlist;
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Single quotes are doubled so a value can sit inside a quoted SQL literal: "it's"
            // becomes "it''s". Null passes through as null, and no other characters are changed.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
