/*
 * Builds SQL over a configured pair of maintenance tables (a task table joined to an account table
 * on the task's 计划ID) and returns either per-state task counts or a page of task rows. Both public
 * entry points first resolve the two table names through MaintenanceConfigMng.InitConfig for the
 * user and bizName. They then call GetTaskSql, which adds the join and visibility filters to the
 * WHERE fragment built by GetEquipTaskCondition. Both entry points can also write to the database:
 * overdue tasks are marked, and missing flag columns are added. Outcomes are reported through out
 * parameters, where statusCode starts at "0000" and errMsg starts empty.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;

using Robot;
using DBTool = CityServer.Lawer.DBTool;
using CitySupport;
using Peldavia.MapGISCitySvr.Lawer;
using TelnoDex;
using CityWorkFlow.Module;

namespace CityServer.RenmeVex.DAL
{
    public class EquipmentMaintenanceXFS
    {
        /// <summary>
        /// Counts tasks per 审核状态 under the caller's filters and returns one EventItemState per
        /// known state, followed by a "全部" total. Before counting, every task in the task table
        /// still '已分派' whose 结束时间 has passed is set to '超时'. That update runs on each call, ignores
        /// the filters, and makes the counts include newly overdue tasks.
        /// </summary>
        public List<EventItemState> GetTaskBoxStateNum(string userID, string planType, string cureMan, string taskInfo, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, int notStartTime, string typeValve, string pageType, string taskField, string isFangshui, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<EventItemState> result = new List<EventItemState>();

            // userID and bizName are both required, because bizName selects the tables through
            // InitConfig. On failure the empty result list is returned, not info.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return result;
            }

            List<EventItemState> info = new List<EventItemState>();

            try
            {
                MaintenanceConfigMng configMng = new MaintenanceConfigMng();
                // InitConfig reports through the same out parameters. Any non-empty errMsg counts
                // as failure and is replaced by code "1002" and a generic message.
                configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1002";
                    errMsg = "配置信息存在错误";
                    return result;
                }

                string accountTable = configMng.accountTable;
                string taskTable = configMng.taskTable;

                string updateSql = string.Format(@"update {0} set 审核状态 = '超时' where
                                                结束时间 < getdate() and 审核状态 = '已分派'", taskTable);

                DatabaseHelper.Instance.ExecuteNonQuery(updateSql);

                string needStr = "审核状态";

                // checkState is passed as "", so the grouped counts cover every state whatever
                // state filter the caller uses elsewhere.
                string sql = GetTaskSql(userID, needStr, taskTable, accountTable, "", dateFrom, dateTo, endDateFrom, endDateTo, planType, station, area, gisCode, cureMan, taskInfo, pageType, taskField, isFangshui);

                string allSql = string.Format(
                                @"
                            select 审核状态, COUNT(*) as 数量 from ({0}) T
                            group by 审核状态", sql);

                // A null table means the query failed with errMsg set. Throwing sends it to the
                // catch block, which reports it as "1000".
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(allSql, ref errMsg);

                if (dataTable == null)
                {
                    throw new Exception(errMsg);
                }

                // Every state is preset to zero so that states missing from the GROUP BY result
                // still appear, always in this fixed order. Grouped rows whose state is not in
                // this list, such as a null 审核状态, match nothing and are left out of the total.
                info.Add(new EventItemState { Status = "未审核", Num = 0 });
                info.Add(new EventItemState { Status = "退单", Num = 0 });
                info.Add(new EventItemState { Status = "待审核", Num = 0 });
                info.Add(new EventItemState { Status = "待确认", Num = 0 });
                info.Add(new EventItemState { Status = "待分派", Num = 0 });
                info.Add(new EventItemState { Status = "已分派", Num = 0 });
                info.Add(new EventItemState { Status = "已完成", Num = 0 });
                info.Add(new EventItemState { Status = "未通过", Num = 0 });
                info.Add(new EventItemState { Status = "超时", Num = 0 });
                if (dataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        string drStatus = dr["" + needStr + ""].ToString();
                        foreach (EventItemState num in info)
                        {
                            if (num.Status == drStatus)
                            {
                                // The preset statuses are distinct, so each grouped row sets at
                                // most one entry. The count replaces the zero rather than adding
                                // to it.
                                num.Num = Convert.ToInt32(dr["数量"]);
                            }
                        }
                    }

                    // Example: grouped rows 已分派=3 and 超时=2 give a total of 5, appended last as
                    // "全部".
                    int total = info.Select(a => a.Num).Sum();
                    info.Add(new EventItemState { Status = "全部", Num = total });
                }
                else
                {
                    // An empty grouping still gets a "全部" entry, so a successful call returns ten
                    // entries.
                    info.Add(new EventItemState { Status = "全部", Num = 0 });
                }
            }
            catch (Exception ex)
            {
                // On an exception, info is returned as it stands: empty if the failure came before
                // the presets, otherwise possibly without "全部".
                statusCode = "1000";
                errMsg = ex.Message.ToString();
            }

            return info;
        }

        /// <summary>
        /// 工单表关联设备表查询
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="checkState"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        private string GetTaskSql(string userID, string needStr, string taskTable, string accountTable, string checkState, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string planType, string station, string area, string gisCode, string cureMan, string taskInfo, string pageType, string taskField, string isFangshui)
        {
            // needStr becomes the select list. The WHERE keeps only tasks with 是否存在=1, and among
            // those, completed tasks or tasks whose account row is not flagged 是否删除=1. Completed
            // tasks therefore stay listed after their device is flagged deleted. The "\r\n" and
            // the spaces are just SQL whitespace.
            string sql = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 \r\n" +
                              "                              and ({1}.审核状态='已完成' or (({1}.审核状态<>'已完成' or {1}.审核状态 is null) and ({2}.是否删除 <> 1 or {2}.是否删除 is null) ))";
            // {0} is the select list, {1} the task table and {2} the account table. All three are
            // inserted verbatim.
            sql = string.Format(sql, needStr, taskTable, accountTable);
            // deviceID, feedBackState, id and typeValve are passed as "", so those filters never
            // apply through this path.
            sql += GetEquipTaskCondition(accountTable, taskTable, userID, checkState, dateFrom, dateTo, endDateFrom, endDateTo, planType, station, area, "", gisCode, cureMan, "", taskInfo, "", "", pageType, taskField, isFangshui);
            return sql;
        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, and string.Format then renders it as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Each comma-separated name, trimmed, must be a column of either table; the first name
        /// found in neither returns false. ExistColumn errors go into a local variable and are
        /// dropped, so a failed lookup looks the same as a missing column.
        /// </summary>
        private static bool SortFieldsExist(string sortFields, string taskTable, string accountTable)
        {
            string errMsg = "";
            foreach (string field in sortFields.Split(','))
            {
                string name = field.Trim();
                if (!DatabaseHelper.Instance.ExistColumn(taskTable, name, ref errMsg)
                    && !DatabaseHelper.Instance.ExistColumn(accountTable, name, ref errMsg))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a chain of " and ..." clauses that goes after a WHERE which already begins with
        /// 1=1. If no argument is set, the result is empty. Each non-blank argument adds its own
        /// clause, and quoted values go through EscapeSql. Several clauses depend on ExistColumn
        /// checks made at call time, so the same arguments can yield different SQL on tables with
        /// different columns.
        /// </summary>
        public string GetEquipTaskCondition(string accountTable, string taskTable, string userID, string checkState, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string planType, string station, string area, string deviceID, string gisCode, string cureMan, string feedBackState, string taskInfo, string id = "", string typeValve = "", string pageType = "", string taskField = "", string isFangshui = "")
        {
            string errMsg = "";
            string sqlCondition = "";
            if (!string.IsNullOrWhiteSpace(checkState))
            {
                // Example: "已分派,超时" becomes in ('已分派','超时'). Items are not trimmed, so "a, b"
                // keeps the leading space in ' b'.
                string[] states = checkState.Split(',');
                sqlCondition += string.Format(" and {0}.审核状态 in ({1}) ",
                    taskTable, string.Join(",", states.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            if (!string.IsNullOrWhiteSpace(id))
            {
                sqlCondition += string.Format(" and {0}.ID = '{1}'", accountTable, EscapeSql(id));
            }

            // dateFrom and dateTo bound 开始时间, and endDateFrom and endDateTo bound 完成时间. Every
            // bound is inclusive, and the values are compared as the database converts the quoted
            // text.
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
                // Each comma-separated part becomes a substring match on the task table's 所属站点,
                // and the parts are ORed: "A,B" becomes and ( …所属站点 like '%A%'  or  …所属站点 like
                // '%B%' ).
                foreach (string str in station.Split(','))
                {
                    sta.Add(" " + taskTable + ".所属站点 like '%" + EscapeSql(str) + "%' ");
                }
                sqlCondition += " and (" + string.Join(" or ", sta) + ")";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                // The literal "未分区" also matches account rows whose 区域名称 is empty or null.
                if (area == "未分区")
                {
                    sqlCondition += string.Format(" and ({0}.区域名称 ='' or {0}.区域名称 is null or {0}.区域名称 = '未分区')", accountTable);
                }
                else
                {
                    sqlCondition += string.Format(" and {0}.区域名称='{1}'", accountTable, EscapeSql(area));
                }
            }
            // deviceID takes precedence over gisCode, and gisCode is ignored whenever deviceID is
            // set. The IsNullOrEmpty test means a whitespace-only deviceID still filters.
            if (!string.IsNullOrEmpty(deviceID))
            {
                sqlCondition += string.Format(" and {0}.ID = '{1}'", accountTable, EscapeSql(deviceID));
            }
            else if (!string.IsNullOrWhiteSpace(gisCode))
            {
                sqlCondition += string.Format(" and {0}.GIS编号='{1}'", accountTable, EscapeSql(gisCode));
            }
            // "全部" means no maintainer filter. Otherwise "a,b" becomes and (…任务养护人 like '%a%' or
            // …任务养护人 like '%b%'). Split always returns at least one element, so the parenthesis
            // opened when i is 0 is always the one closed after the loop.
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
                // "1" keeps tasks with a positive 反馈ID. Any other non-blank value keeps tasks
                // whose 反馈ID is null or not positive.
                if (feedBackState == "1")
                {
                    sqlCondition += " and (" + taskTable + ".反馈ID is not null and " + taskTable + ".反馈ID>0) ";
                }
                else
                {
                    sqlCondition += " and (" + taskTable + ".反馈ID is  null or " + taskTable + ".反馈ID<=0) ";
                }
            }

            // The trimmed, escaped keyword is matched with like across many columns, all ORed
            // inside one group opened here and closed after the pageType loop. 任务编号 is always
            // searched. The fixed columns below are searched only where they exist. Extra names
            // come from taskField (task table) and pageType (account table), and are added only
            // after ExistColumn confirms them, so unknown names drop out of the query.
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                taskInfo = EscapeSql(taskInfo.Trim());
                sqlCondition += string.Format(" and ({0}.任务编号 like '%{1}%' ", taskTable, taskInfo);

                if (!string.IsNullOrWhiteSpace(taskField))
                {
                    string[] feilds = taskField.Split(',');
                    foreach (string feild in feilds)
                    {
                        if (DatabaseHelper.Instance.ExistColumn(taskTable, feild, ref errMsg))
                        {
                            // Placeholder order differs from the text: {2} is the column name and
                            // {1} the keyword.
                            sqlCondition += string.Format(" or {0}.{2} like '%{1}%'", taskTable, taskInfo, feild);
                        }
                    }
                }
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
            // The typeValve filter needs the 类别阀门 column in the account table. The column lookup
            // runs on every call, even when typeValve is blank.
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "类别阀门", ref errMsg))
            {
                if (!string.IsNullOrWhiteSpace(typeValve))
                {
                    sqlCondition += string.Format(" and {0}.类别阀门 like '%{1}%'", accountTable, EscapeSql(typeValve));
                }
            }

            // Scopes account rows to the user's stations unless the data-dictionary value
            // "养护台账忽略站点" is "1". A row passes if its 所属站点 is empty, null, or contains one of the
            // names from GetStation. If GetStation yields null, only the empty and null rows pass.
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
                // "1" requires a non-null, non-empty 反馈ID. Any other non-blank value requires it
                // to be null or empty. Unlike the other clauses, the column is not qualified with
                // a table name.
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
        /// 获取计划任务列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planType"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="deviceID"></param>
        /// <param name="feedBackState"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ScheduleTask> GetEquipScheduleTasks(string userID, string planType, string cureMan, string taskInfo, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve, string pageType, string taskField, string isFangshui, out int totalNum, out string statusCode, out string errMsg)
        {
            // Returns one page of tasks carrying the configured display columns, with the unpaged
            // match count in totalNum. The steps run in this order: resolve tables, make sure the
            // flag columns exist, resolve display fields, build the select list, count, optionally
            // page, fetch, and map rows in ResolveData.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<ScheduleTask> result = new List<ScheduleTask>();
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return result;
            }

            string accountTable = configMng.accountTable;
            string taskTable = configMng.taskTable;
            bool bContain = false;
            // configMng.taskField is the comma list of display columns. "反馈状态" is not a table
            // column, because ResolveData derives it from 完成时间. It is therefore taken out of the
            // query list and remembered in bContain.
            List<string> taskFields = configMng.taskField.Split(',').ToList();
            if (taskFields.Contains("反馈状态"))
            {
                bContain = true;
                taskFields.Remove("反馈状态");
            }

            // GetTaskSql's WHERE refers to 是否存在 on the task table and 是否删除 on the account table.
            // Missing columns are added here: 是否存在 with default 1, and existing rows are set to 1
            // so they stay visible; 是否删除 with default 0.
            if (!DatabaseHelper.Instance.ExistColumn(taskTable, "是否存在",  ref errMsg))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否存在 int default 1", taskTable), ref errMsg);
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update {0} set 是否存在 = 1", taskTable), ref errMsg);
            }

            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "是否删除", ref errMsg))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否删除 int default 0", accountTable), ref errMsg);
            }

            // GetFieldTableInfo resets errMsg. A non-empty message here lists the display fields
            // missing from 工单表字段配置表, and the method returns "1003" with no rows.
            List<FieldSchema> fieldStruct = GetFieldTableInfo(taskFields, accountTable, taskTable, out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return result;
            }

            string tableStr = GetMultiTableQueryString(fieldStruct);

            // ResolveData reads these columns by name. Each is appended only if the configured
            // list lacks it, to avoid duplicate column names, and 反馈ID is appended
            // unconditionally. 坐标位置 is optional, because ResolveData checks for it.
            if (!taskFields.Contains("任务编号"))
            {
                tableStr += string.Format(",{0}.任务编号", taskTable);
            }
            tableStr += string.Format(",{0}.反馈ID", taskTable);
            if (!taskFields.Contains("GIS编号"))
            {
                tableStr += string.Format(",{0}.GIS编号", accountTable);
            }
            if (!taskFields.Contains("延期时间"))
            {
                tableStr += string.Format(",{0}.延期时间", taskTable);
            }
            if (!taskFields.Contains("开始时间"))
            {
                tableStr += string.Format(",{0}.开始时间", taskTable);
            }
            if (!taskFields.Contains("完成时间"))
            {
                tableStr += string.Format(",{0}.完成时间", taskTable);
            }
            if (!taskFields.Contains("审核状态"))
            {
                tableStr += string.Format(",{0}.审核状态", taskTable);
            }
            if (!taskFields.Contains("所属站点"))
            {
                tableStr += string.Format(",{0}.所属站点", taskTable);
            }
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "坐标位置", ref errMsg))
            {
                tableStr += string.Format(",{0}.坐标位置", accountTable);
            }

            string sql = GetTaskSql(userID, tableStr, taskTable, accountTable, checkState, dateFrom, dateTo, endDateFrom, endDateTo, planType,
                station, area, gisCode, cureMan, taskInfo, pageType, taskField, isFangshui);

            // The count runs on the filtered query before any paging is applied.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            // Paging needs a positive pageSize, a positive pageIndex and sortFields. Without them
            // the full filtered result is fetched.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!SortFieldsExist(sortFields, taskTable, accountTable))
                {
                    statusCode = "1004";
                    errMsg = "排序字段不存在:" + sortFields;
                    return result;
                }
                // Example: pageSize 20 and pageIndex 3 give beginIndex 41 and endIndex 61, so
                // endIndex is always beginIndex + pageSize. Only a direction of exactly "desc"
                // passes true.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);

            // Any errMsg left over from the count, the 坐标位置 check or the fetch also produces
            // "1004".
            if (dataTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return result;
            }

            result.AddRange(ResolveData(dataTable, configMng, bizName, bContain, fieldStruct));

            return result;
        }

        /// <summary>
        /// 从数据库读出来的列名可能是较长自定义名，不方便FieldStruct解析，输出语句时组合字段生成查询字符串
        /// </summary>
        /// <param name="fieldStruct"></param>
        /// <returns></returns>
        public static string GetMultiTableQueryString(List<FieldSchema> fieldStruct)
        {
            // Example: fields (T, A) and (U, B) give "T.A,U.B". Each item adds a leading comma,
            // and Trim removes the leading and trailing commas.
            string queryString = "";
            foreach (FieldSchema item in fieldStruct)
            {
                queryString += string.Format(",{0}.{1}", item.TableName, item.FieldName);
            }

            return queryString.Trim(',');
        }

        /// <summary>
        /// 查出任务表关键字段对应的数据库表和显示字段别名
        /// </summary>
        /// <param name="taskFields"></param>
        /// <param name="accountTbl"></param>
        /// <param name="taskTbl"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static List<FieldSchema> GetFieldTableInfo(List<string> taskFields, string accountTbl, string taskTbl, out string errMsg)
        {
            // Yields one FieldSchema per requested name, in input order. Each defaults to the
            // account table with no alias. A row in 工单表字段配置表 whose 字段名 equals the name exactly
            // overrides TableName and Alias, and the first matching row wins.
            errMsg = "";
            List<FieldSchema> result = new List<FieldSchema>();
            for (int i = 0; i < taskFields.Count; i++)
            {
                FieldSchema fieldSchema = new FieldSchema
                {
                    FieldName = taskFields[i]
                };
                result.Add(fieldSchema);
            }

            // With both table names set, the two selects are combined with UNION, which also drops
            // duplicate configuration rows.
            string sql = "";
            if (!string.IsNullOrWhiteSpace(taskTbl))
            {
                sql += string.Format("select * from 工单表字段配置表 where 表名 in ('{0}')",  taskTbl);
            }
            if (!string.IsNullOrWhiteSpace(sql))
            {
                sql += " UNION ";
            }
            if (!string.IsNullOrWhiteSpace(accountTbl))
            {
                sql += string.Format("select * from 工单表字段配置表 where 表名 in ('{0}')", accountTbl );
            }

            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            string unknownColumns = "";
            foreach (FieldSchema fieldSchema in result)
            {
                bool contain = false;
                // The account table is kept as the table name for fields that have no
                // configuration row.
                fieldSchema.TableName = accountTbl;
                foreach (DataRow row in dataTable.Rows)
                {
                    if (row["字段名"].ToString() == fieldSchema.FieldName)
                    {
                        fieldSchema.TableName = row["表名"].ToString();
                        fieldSchema.Alias = row["别名"].ToString();
                        contain = true;
                        break;
                    }
                }
                // Unmatched names stay in the result with their defaults, but are also collected
                // into errMsg with a leading comma, e.g. ",X,Y". A non-empty errMsg is what makes
                // the caller stop.
                if (!contain)
                {
                    unknownColumns += "," + fieldSchema.FieldName;
                }
            }

            if (!string.IsNullOrWhiteSpace(unknownColumns))
            {
                errMsg += "未在工单表字段配置表中配置字段:" + unknownColumns;
            }

            return result;
        }


        /// <summary>
        /// 数据解析
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="config"></param>
        /// <param name="bizName"></param>
        /// <param name="contain"></param>
        /// <param name="taskTableDisplayFields">数据库字段名及显示别名</param>
        /// <returns></returns>
        private List<ScheduleTask> ResolveData(DataTable dataTable, MaintenanceConfigMng config, string bizName, bool contain, List<FieldSchema> taskTableDisplayFields)
        {
            // Maps each row to a ScheduleTask, copying the configuration flags and table names
            // into every item. The row must carry 延期时间, 任务编号, GIS编号, 完成时间, 审核状态 and 所属站点 plus
            // every display field. GetEquipScheduleTasks selects all of them.
            List<ScheduleTask> result = new List<ScheduleTask>();
            string errMsg = "";
            foreach (DataRow dr in dataTable.Rows)
            {
                // IsFeedBack is "已反馈" when 完成时间 is non-empty, otherwise "未反馈". A database null
                // converts to "" and so counts as not fed back.
                ScheduleTask rst = new ScheduleTask
                {
                    HasMaterial = config.hasMaterial,
                    HasCaiGouOrder = config.hasCaiGouOrder,
                    HasConsumable = config.hasConsumable,
                    BizAccountTable = config.accountTable,
                    BizTaskTable = config.taskTable,
                    BizFeedBackTable = config.feedBackTable,
                    BizName = bizName,
                    RelateEvent = config.relateEvent,
                    IsDelay = config.isDelay,
                    DelayTime = dr["延期时间"].ToString(),
                    TaskCode = dr["任务编号"].ToString(),
                    GisCode = dr["GIS编号"].ToString(),
                    IsFeedBack = dr["完成时间"].ToString() != "" ? "已反馈" : "未反馈",
                    IsDrawBack = config.isDrawBack,
                    TaskState = dr["审核状态"].ToString(),
                    Position = dataTable.Columns.Contains("坐标位置") ? DBTool.ToString(dr["坐标位置"]) : "",
                };
                if (dataTable.Columns.Contains("养护类型"))
                {
                    rst.PlanCureType = dr["养护类型"].ToString();
                }

                bool contain2 = false;

                // WebRow gets one TableColumn per display field, in configured order, labelled
                // with the field's Alias. DateTime columns are reformatted as "yyyy-MM-dd
                // HH:mm:ss" instead of the default ToString text.
                foreach (FieldSchema fieldSchema in taskTableDisplayFields)
                {
                    TableColumn tableField = new TableColumn()
                    {
                        FieldName = fieldSchema.Alias,
                        FieldValue = dr[fieldSchema.FieldName].ToString()
                    };
                    if (dr.Table.Columns[fieldSchema.FieldName].DataType.FullName == "System.DateTime")
                    {
                        tableField.FieldValue = DBTool.ToDateString(dr[fieldSchema.FieldName], "yyyy-MM-dd HH:mm:ss");
                    }

                    rst.WebRow.Add(tableField);

                    // Records whether 所属站点 is already shown, by column name or by alias, so that
                    // it is not added twice below.
                    if (fieldSchema.FieldName == "所属站点" || fieldSchema.Alias == "所属站点")
                    {
                        contain2 = true;
                    }
                }

                // When 反馈状态 was requested, it is appended after the configured columns, using the
                // derived IsFeedBack text.
                if (contain)
                {
                    TableColumn tableField = new TableColumn()
                    {
                        FieldName = "反馈状态",
                        FieldValue = rst.IsFeedBack
                    };
                    rst.WebRow.Add(tableField);
                }
                // Otherwise the raw 所属站点 value is appended, so every WebRow ends up with a station
                // column.
                if (!contain2)
                {
                    TableColumn tableField = new TableColumn()
                    {
                        FieldName = "所属站点",
                        FieldValue = DBTool.ToString(dr["所属站点"])
                    };
                    rst.WebRow.Add(tableField);
                }
                result.Add(rst);
            }

            return result;
        }
    }
}
