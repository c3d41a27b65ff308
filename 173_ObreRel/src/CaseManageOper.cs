/*
 * Builds and runs SQL over a configured pair of maintenance tables: a task table and an account
 * table. It serves four needs: workflow node names, a paged task list, task counts per 审核状态, and
 * an Excel export, and it also copies reclaimed-water RO readings into a history table. The three
 * task methods share one path. MaintenanceConfigMng.InitConfig supplies the table names and field
 * lists, a base select joins the task table's 计划ID to the account table's ID where 是否存在=1,
 * GetEquipTaskCondition appends the filter clauses, and an optional 是否正常 wrapper joins the
 * feedback table. User text placed inside quoted literals goes through EscapeSql. Outcomes come
 * back through statusCode and errMsg, with "0000" set at the start as success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;
using CitySupport;
using Robot;
using System.Reflection;
using TelnoDex;
using CityServer.Lawer;

namespace ObreRel
{
    /// <summary>
    /// 设备维修前端对接用例类
    /// </summary>
    public class CaseManageOper
    {
        //再生水数据
        public static string sw = ConnectionStringManager.GetConnString("sw");

        /// <summary>
        /// 查询流程办理节点名称
        /// </summary>
        public List<string> GetFlowNodeNameList(string flowName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Splits the comma list, escapes each name and wraps it in quotes, so "A,B" becomes
            // 'A','B' for the IN clause; an empty flowName still yields one '' entry.
            string strFlowName = string.Join(",", flowName.Split(',').Select(a => $"'{EscapeSql(a)}'").ToList());
            // Distinct applies to the name and 序号 together, so one node name can come back on
            // several rows with different 序号; the loop below removes those repeats while keeping
            // the 序号 order.
            string strSql = $@"select distinct t2.节点名称,t2.序号 from dbo.FLOWCTRLTBL t1
                          left join dbo.FLOWNODE t2 on t1.流程ID=t2.流程ID
                          where t1.流程状态 = 1 and t1.流程名称 in ({strFlowName}) order by t2.序号 asc";
            List<string> resultList = new List<string>();
            var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            // Any non-empty errMsg counts as failure even when a table came back; in that case
            // null, not an empty list, is returned with code 2001.
            if (dt == null || errMsg != "")
            {
                errMsg = "EX2001：" + "无法获取该流程的相关办理节点，请联系开发人员";
                statusCode = "2001";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                //去除重复的节点
                int j = 0;
                // Linear search; j reaches resultList.Count only when no earlier entry has the
                // same name.
                for (; j < resultList.Count; j++)
                {
                    if (resultList[j] == DBTool.ToString(dr["节点名称"]))
                    {
                        break;
                    }
                }

                if (j == resultList.Count)
                {
                    // Four fixed node names and the empty name are dropped, and all other names
                    // are kept in first-seen order. For example, rows 工程立项(1), 审批(2), 审批(5) give
                    // the list ["审批"].
                    switch (DBTool.ToString(dr["节点名称"]))
                    {
                        case "工程立项": break;
                        case "规划条件": break;
                        case "备案": break;
                        case "竣工验收": break;
                        case "": break;
                        default:
                            resultList.Add(DBTool.ToString(dr["节点名称"]));
                            break;
                    }
                }
            }
            return resultList;

        }

        /// <summary>
        /// 获取计划
        /// </summary>
        public List<ScheduleTask> GetEquipScheduleTasks(
            string userID,
            string planType,
            string cureMan,
            string taskInfo,
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string bizName,
            string dateFrom,
            string dateTo,
            string endDateFrom,
            string endDateTo,
            string checkState,
            string station,
            string area,
            string gisCode,
            string deviceID,
            string feedBackState,
            int notStartTime,
            string id,
            string typeValve,
            string normal,
            string filter,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<ScheduleTask> resultList = new List<ScheduleTask>();

            MaintenanceConfigMng config = new MaintenanceConfigMng();
            // InitConfig fills the table names and field lists; any non-empty errMsg is treated as
            // failure and replaces whatever statusCode it set with 1002.
            config.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return resultList;
            }
            string accountTable = config.accountTable;
            string taskTable = config.taskTable;
            //判断前端配置中是否包含反馈状态
            bool HaveFeedBackState = false;
            // taskField is the comma-separated list of fields the front end wants shown.
            var taskShowFileds = config.taskField.Split(',').ToList();
            // 反馈状态 is not a real column; ResolveData derives it from 完成时间, so it is taken out
            // before the field lookup would fail on it.
            if (taskShowFileds.Contains("反馈状态")) //反馈状态
            {
                HaveFeedBackState = true;
                //去掉反馈状态是为了避免获取不到台账表的对应字段
                taskShowFileds.Remove("反馈状态");
            }
            // The base query filters on 是否存在, so the column is created on first use with default
            // 1, and every existing row is set to 1 so existing tasks stay visible.
            if (!DatabaseHelper.Instance.ExistColumn(taskTable, "是否存在", ref errMsg))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否存在 int default 1", taskTable), ref errMsg);
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update {0} set 是否存在 = 1", taskTable), ref errMsg);
            }

            // Maps each configured name to a FieldSchema; ResolveData later reads the row by
            // FieldName and labels the value with Alias.
            List<FieldSchema> taskTableDisplayFields = EquipmentMaintenance.GetFieldTableInfo(taskShowFileds, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return resultList;
            }
            // ResolveData reads 任务编号, GIS编号, 延期时间, 完成时间, 审核状态 and 所属站点 by name, so each is
            // appended only when the config has not already selected it, which keeps column names
            // in the select from repeating.
            string commonFields = EquipmentMaintenance.GetMultiTableQueryString(taskTableDisplayFields);
            //用于联合查询的计划表指定字段
            if (!taskShowFileds.Contains("任务编号"))    //养护任务编号
            {
                commonFields += "," + taskTable + ".任务编号";
            }
            // 反馈ID is always selected because the 是否正常 wrapper joins on it.
            commonFields += "," + taskTable + ".反馈ID";
            if (!taskShowFileds.Contains("GIS编号"))   //GIS编号
            {
                commonFields += "," + accountTable + ".GIS编号";
            }
            if (!taskShowFileds.Contains("延期时间"))   //延期时间
            {
                commonFields += "," + taskTable + ".延期时间";
            }
            if (!taskShowFileds.Contains("开始时间"))  //开始时间
            {
                commonFields += "," + taskTable + ".开始时间";
            }
            if (!taskShowFileds.Contains("完成时间"))  //完成时间
            {
                commonFields += "," + taskTable + ".完成时间";
            }
            if (!taskShowFileds.Contains("审核状态"))  //审核状态
            {
                commonFields += "," + taskTable + ".审核状态";
            }
            if (!taskShowFileds.Contains("所属站点"))  //所属站点
            {
                commonFields += "," + taskTable + ".所属站点";
            }

            // The where 1=1 lets every clause from GetEquipTaskCondition begin with "and".
            string strSqlStatement = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 ";
            strSqlStatement = string.Format(strSqlStatement, commonFields, taskTable, accountTable);

            // When both deviceID and gisCode are given, the condition builder filters on deviceID
            // and ignores gisCode.
            strSqlStatement += GetEquipTaskCondition(accountTable, taskTable, userID, checkState, dateFrom, dateTo,
                 endDateFrom, endDateTo, planType, station, area, deviceID, gisCode, cureMan, feedBackState, taskInfo, id, typeValve, filter);
            //是否正常
            if (!string.IsNullOrWhiteSpace(normal))
            {
                // Wraps the query as a derived table. The where on fb.是否正常 after the left join
                // keeps only tasks that have a feedback row with that value, so tasks without
                // feedback drop out.
                strSqlStatement = "select take.* from (" + strSqlStatement + ") take left join 楼宇水暖井设备巡查反馈表 fb on take.反馈ID = fb.ID where fb.是否正常 = '" + EscapeSql(normal) + "'";
            }

            // Counted on the unpaged query, so totalNum is the full match count and not the page
            // size.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSqlStatement, out errMsg);

            DataTable dataTable;
            // Paging applies only when pageSize, pageIndex and sortFields are all given; otherwise
            // every matching row is returned. For example, pageSize 20 and pageIndex 3 pass 41 and
            // 61 to GetPagedQuerySql2.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int nStart = pageSize * (pageIndex - 1) + 1;
                int nEnd = pageSize * pageIndex + 1;
                strSqlStatement = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSqlStatement, sortFields, nStart, nEnd, direction == "desc");
            }

            dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSqlStatement, ref errMsg);
            if (dataTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return resultList;
            }

            // Turns each row into a ScheduleTask, using the same display field list that built the
            // select.
            resultList.AddRange(ResolveData(dataTable, config, bizName, HaveFeedBackState, taskTableDisplayFields));

            return resultList;
        }

        /// <summary>
        /// 设备台账任务查询条件
        /// </summary>
        public string GetEquipTaskCondition(
            string accountTable,
            string taskTable,
            string userID,
            string checkState,
            string dateFrom,
            string dateTo,
            string endDateFrom,
            string endDateTo,
            string planType,
            string station,
            string area,
            string deviceID,
            string gisCode,
            string cureMan,
            string feedBackState,
            string taskInfo,
            string id = "",
            string typeValve = "",
            string filter = "")
        {
            // This local errMsg only collects ExistColumn errors and is never returned.
            string errMsg = "";

            // Every clause begins with "and", so the result can be appended directly after a where
            // that ends in 1=1.
            string hexiaoSql = string.Empty;
            //查询条件增加审核状态
            if (!string.IsNullOrWhiteSpace(checkState))
            {
                // A comma list of states becomes an IN list, e.g. "待审核,已完成" gives in
                // ('待审核','已完成').
                string[] states = checkState.Split(',');
                hexiaoSql = hexiaoSql + $" and {taskTable}.审核状态 in ({string.Join(",", states.Select(a => $"'{EscapeSql(a)}'"))}) ";
            }
            // Both id and deviceID compare against the account ID, so giving both appends two
            // clauses on the same column.
            if (!string.IsNullOrWhiteSpace(id))
            {
                hexiaoSql = hexiaoSql + $" and {accountTable}.ID = '{EscapeSql(id)}'";
            }
            // Dates are passed as quoted text and compared with the column, so any conversion is
            // left to the database.
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                hexiaoSql = hexiaoSql + $" and {taskTable}.开始时间<='{EscapeSql(dateTo)}'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                hexiaoSql = hexiaoSql + $" and {taskTable}.开始时间>='{EscapeSql(dateFrom)}'";
            }
            if (!string.IsNullOrWhiteSpace(endDateFrom))
            {
                hexiaoSql = hexiaoSql + $" and {taskTable}.完成时间>='{EscapeSql(endDateFrom)}'";
            }
            if (!string.IsNullOrWhiteSpace(endDateTo))
            {
                hexiaoSql = hexiaoSql + $" and {taskTable}.完成时间<='{EscapeSql(endDateTo)}'";
            }
            if (!string.IsNullOrWhiteSpace(planType))
            {
                hexiaoSql = hexiaoSql + $" and {taskTable}.计划类型 = '{EscapeSql(planType)}'";
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                // Stations are OR'ed inside one pair of parentheses so they act as a single
                // and-term; "A,B" gives and ( t.所属站点 = 'A' or t.所属站点 = 'B' ).
                List<string> condis = new List<string>();
                string[] lst = station.Split(',');
                foreach (string l in lst)
                {
                    condis.Add(" " + $"{taskTable}.所属站点 = '{EscapeSql(l)}' ");
                }
                hexiaoSql = hexiaoSql + " and (" + string.Join(" or ", condis) + ")";
            }
            //区域
            if (!string.IsNullOrWhiteSpace(area))
            {
                // "未分区" also matches rows whose 区域名称 is empty or null, not only the literal value.
                if (area == "未分区")
                {
                    hexiaoSql = hexiaoSql + $" and ({accountTable}.区域名称 ='' or {accountTable}.区域名称 is null or {accountTable}.区域名称 = '未分区')";
                }
                else
                {
                    hexiaoSql = hexiaoSql + $" and {accountTable}.区域名称='{EscapeSql(area)}'";
                }
            }
            //统计需要查询的信息
            if (!string.IsNullOrWhiteSpace(filter))
            {
                // The filter is split on ':' and each piece is inserted as written after the
                // account table prefix, so each piece must be full condition text. For example,
                // "状态='1':类型='2'" gives and acc.状态='1' and acc.类型='2'.
                var filters = filter.Split(':');
                foreach (var item in filters)
                {
                    hexiaoSql = hexiaoSql + $" and {accountTable}.{item}";
                }
            }
            //设备编号
            if (!string.IsNullOrEmpty(deviceID))
            {
                hexiaoSql = hexiaoSql + $" and {accountTable}.ID = '{EscapeSql(deviceID)}'";
            }
            else if (!string.IsNullOrWhiteSpace(gisCode))
            {
                hexiaoSql = hexiaoSql + $" and {accountTable}.GIS编号='{EscapeSql(gisCode)}'";
            }

            //养护人 IOT施工人
            if (!string.IsNullOrWhiteSpace(cureMan) && cureMan != "全部")
            {
                string[] CureManArray = cureMan.Split(',');
                for (int i = 0; i < CureManArray.Length; i++)
                {
                    if (i == 0)
                        hexiaoSql += $" and   ({taskTable}.任务养护人   like '%{EscapeSql(CureManArray[i])}%' ";
                    else
                        hexiaoSql += $"  or   {taskTable}.任务养护人   like '%{EscapeSql(CureManArray[i])}%' ";
                }

                hexiaoSql += $")";
            }

            //反馈状态
            if (!string.IsNullOrWhiteSpace(feedBackState))
            {
                // "1" selects tasks that have a 反馈ID, and any other non-empty value selects tasks
                // without one.
                string strIs = feedBackState == "1" ? "is not null" : "is null";
                hexiaoSql = hexiaoSql + $"and {taskTable}.反馈ID {strIs}";
            }

            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                // The text is trimmed and escaped once, then reused in every like-term below.
                taskInfo = taskInfo.Trim();
                string safeTaskInfo = EscapeSql(taskInfo);
                // This opens a parenthesis that is closed after the last term. Each column is
                // tested with ExistColumn before it is added as an OR'ed like-term, so the same
                // search works on account tables with different schemas.
                hexiaoSql += $" and ({taskTable}.任务编号 like '%{safeTaskInfo}%' ";

                if (DatabaseHelper.Instance.ExistColumn(taskTable, "位置", ref errMsg))
                    hexiaoSql += $" or {accountTable}.位置  like '%{safeTaskInfo}%'";

                //部件编号
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "编号", ref errMsg))
                    hexiaoSql += $" or {accountTable}.编号 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备编号", ref errMsg))
                    hexiaoSql += $" or {accountTable}.设备编号 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备名称", ref errMsg))
                    hexiaoSql += $" or {accountTable}.设备名称 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "道路", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.道路 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户名称", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.用户名称 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户简称", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.用户简称 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气地址", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.用气地址 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "供气合同号", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.供气合同号 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类别", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.用户类别 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类型", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.用户类型 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气性质", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.用气性质 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "表钢号", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.表钢号 like '%{safeTaskInfo}%'";

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "所属服务区", ref errMsg))
                    hexiaoSql = hexiaoSql + $" or {accountTable}.所属服务区 like '%{safeTaskInfo}%'";

                hexiaoSql += $")";
            }

            //阀门一级类别
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "类别阀门", ref errMsg) && !string.IsNullOrWhiteSpace(typeValve))
            {
                hexiaoSql += $" and {accountTable}.类别阀门 like '%{EscapeSql(typeValve)}%'";
            }

            // When userID is given, rows are limited to that user's stations. The data dictionary
            // value 养护台账忽略站点 set to "1" makes the flag 1=1, which lets every row through.
            // Otherwise only rows whose 所属站点 is empty, null, or the name of one of the user's
            // level-1 groups pass, and those group names must contain 站点_ because [_] matches a
            // literal underscore in LIKE.
            if (!string.IsNullOrEmpty(userID))
            {
                string ignore = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("养护台账忽略站点");
                string flag = "1=0";
                if (ignore == "1")
                {
                    flag = "1=1";
                }

                hexiaoSql = hexiaoSql + $@" 
                                     and ({flag} or {accountTable}.所属站点 in (
                                     select
                                      groups.名称
                                      from flow_users users, flow_user_role roles, flow_groups groups
                                     where users.用户id = roles.用户id and roles.机构id = groups.机构id and groups.级别 = 1
                                     and users.用户id = '{EscapeSql(userID)}' and groups.名称 like '%站点[_]%') or {accountTable}.所属站点 = '' or {accountTable}.所属站点 is null
                                     )";
            }
            return hexiaoSql;
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="bContain">前端配置是否含有反馈状态</param>
        /// <param name="taskTableDisplayFields">任务表中的字段</param>
        private List<ScheduleTask> ResolveData(DataTable dataTable, MaintenanceConfigMng config, string bizName, bool bContain, List<FieldSchema> taskTableDisplayFields)
        {
            // Builds one ScheduleTask per row and copies the same config flags into each one.
            List<ScheduleTask> resultList = new List<ScheduleTask>();

            foreach (DataRow dr in dataTable.Rows)
            {
                // These columns are read by name, and GetEquipScheduleTasks always selects them.
                // IsFeedBack depends only on 完成时间 being non-empty; a database null turns into ""
                // through ToString, so it reads 未反馈.
                ScheduleTask task = new ScheduleTask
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
                    TaskState = dr["审核状态"].ToString()
                };

                // 养护类型 is optional and is set only when the column was selected.
                if (dataTable.Columns.Contains("养护类型"))
                    task.PlanCureType = dr["养护类型"].ToString();

                //前端需要展示的字段
                bool bCon = false;
                // WebRow follows the configured field order, and each value is labelled with its
                // alias.
                foreach (var field in taskTableDisplayFields)
                {
                    TableColumn col = new TableColumn
                    {
                        FieldName = field.Alias,
                        FieldValue = dr[field.FieldName].ToString()
                    };
                    // DateTime columns are reformatted to yyyy-MM-dd HH:mm:ss, while other types
                    // keep their ToString text.
                    if (dr.Table.Columns[field.FieldName].DataType.FullName == "System.DateTime")
                        col.FieldValue = DBTool.ToDateString(dr[field.FieldName], "yyyy-MM-dd HH:mm:ss");

                    task.WebRow.Add(col);
                    // Records whether 所属站点 is already in WebRow, so the block below does not add
                    // it a second time.
                    if (field.FieldName == "所属站点" || field.Alias == "所属站点")
                    {
                        bCon = true;
                    }
                }

                // The derived 反馈状态 is added after the configured fields, using the IsFeedBack
                // text.
                if (bContain)
                {
                    TableColumn col = new TableColumn
                    {
                        FieldName = "反馈状态",
                        FieldValue = task.IsFeedBack   //反馈状态
                    };
                    task.WebRow.Add(col);
                }

                // Every WebRow ends up with 所属站点; the column is always present because the caller
                // appends it to the select when it is not configured.
                if (!bCon)
                {
                    TableColumn col = new TableColumn
                    {
                        FieldName = "所属站点",
                        FieldValue = DBTool.ToString(dr["所属站点"])   //所属站点
                    };
                    task.WebRow.Add(col);
                }

                resultList.Add(task);
            }

            return resultList;
        }

        /// <summary>
        /// 指标统计
        /// </summary>
        public List<EventItemState> GetTaskBoxStateNum(
            string userID,
            string planType,
            string cureMan,
            string taskInfo,
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string bizName,
            string dateFrom,
            string dateTo,
            string endDateFrom,
            string endDateTo,
            string checkState,
            string station,
            string area,
            string gisCode,
            int notStartTime,
            string typeValve,
            string normal,
            string filter,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<EventItemState> resultList = new List<EventItemState>();

            // Both the user and the business type are required before the config lookup.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return resultList;
            }
            // Reset so that only InitConfig's own error can trigger the 1002 branch.
            statusCode = "";
            errMsg = "";
            MaintenanceConfigMng config = new MaintenanceConfigMng();
            config.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return resultList;
            }
            string accountTable = config.accountTable;
            string taskTable = config.taskTable;

            // Only 审核状态 is needed for grouping; 反馈ID is selected so the 是否正常 wrapper can join on
            // it.
            string taskHideField = "审核状态" + "," + "反馈ID";

            string commonFields = taskHideField;

            string strSqlStatement = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 ";
            strSqlStatement = string.Format(strSqlStatement, commonFields, taskTable, accountTable);

            // checkState, deviceID, feedBackState and id are passed empty, so the counts cover
            // every state under the remaining filters.
            strSqlStatement += GetEquipTaskCondition(accountTable, taskTable, userID, "", dateFrom, dateTo,
                 endDateFrom, endDateTo, planType, station, area, "", gisCode, cureMan, "", taskInfo, "", typeValve, filter);
            //是否正常
            if (!string.IsNullOrWhiteSpace(normal))
            {
                strSqlStatement = "select take.* from (" + strSqlStatement + ") take left join 楼宇水暖井设备巡查反馈表 fb on take.反馈ID = fb.ID where fb.是否正常 = '" + EscapeSql(normal) + "'";
            }

            List<EventItemState> retureList = new List<EventItemState>();
            // Groups the filtered task set by 审核状态 and returns one count per state.
            string exeSql = $@"
                        select 审核状态, COUNT(*) as 数量 from ({strSqlStatement}) T
                        group by 审核状态";
            try
            {
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(exeSql, ref errMsg);
                // A null table is turned into an exception so that the catch below reports it with
                // code 1000.
                if (dt == null)
                {
                    throw new Exception(errMsg);
                }

                // Eight fixed states are preset to zero, so they always appear in this order even
                // when they have no rows; states outside this list are never counted.
                retureList.Add(new EventItemState() { Status = "未审核", Num = 0 });
                retureList.Add(new EventItemState() { Status = "退单", Num = 0 });
                retureList.Add(new EventItemState() { Status = "待审核", Num = 0 });
                retureList.Add(new EventItemState() { Status = "待确认", Num = 0 });
                retureList.Add(new EventItemState() { Status = "待分派", Num = 0 });
                retureList.Add(new EventItemState() { Status = "已分派", Num = 0 });
                retureList.Add(new EventItemState() { Status = "已完成", Num = 0 });
                retureList.Add(new EventItemState() { Status = "未通过", Num = 0 });

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string status = dr["审核状态"].ToString();
                        foreach (EventItemState eis in retureList)
                        {
                            if (eis.Status == status)
                            {
                                // A state returned by the query replaces the preset zero with its
                                // count.
                                eis.Num = Convert.ToInt32(dr["数量"]);
                            }
                        }
                    }

                    //全部数量
                    int total = retureList.Select(a => a.Num).Sum();
                    retureList.Add(new EventItemState() { Status = "全部", Num = total });
                }
                else
                {
                    // An empty result still ends with a 全部 entry of 0.
                    retureList.Add(new EventItemState() { Status = "全部", Num = 0 });
                }
            }
            catch (Exception ex)
            {
                // On failure, the states added before the exception are still returned together
                // with code 1000.
                statusCode = "1000";
                errMsg = ex.Message.ToString();
            }
            return retureList;
        }

        /// <summary>
        /// 台账导出
        /// </summary>
        public List<string> GetEquipScheduleTasksExportUrl(
            string userID,
            string planType,
            string cureMan,
            string taskInfo,
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string bizName,
            string dateFrom,
            string dateTo,
            string endDateFrom,
            string endDateTo,
            string checkState,
            string station,
            string area,
            string gisCode,
            string normal,
            string filter,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<string> retureUrlList = new List<string>();

            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return retureUrlList;
            }

            MaintenanceConfigMng config = new MaintenanceConfigMng();
            config.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return retureUrlList;
            }
            string accountTable = config.accountTable;
            string taskTable = config.taskTable;
            // The export uses its own field list, taskExportField, which is separate from the
            // on-screen taskField.
            List<string> fieldList = config.taskExportField.Split(',').ToList();
            bool bContain = false;
            if (fieldList.Contains("反馈状态")) //反馈状态
            {
                fieldList.Remove("反馈状态");
                bContain = true;
            }

            List<FieldSchema> taskTableDisplayFields = EquipmentMaintenance.GetFieldTableInfo(fieldList, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return retureUrlList;
            }

            // Uses the alias form of the select so the Excel columns carry the display names.
            string commonFields = EquipmentMaintenance.GetMultiTableAliasQueryString(taskTableDisplayFields);
            //判断前端配置中是否包含反馈状态
            if (bContain)
            {
                // Here 反馈状态 is computed in SQL from 完成时间, because no ResolveData step runs on the
                // export path.
                commonFields += $",case when {taskTable}.完成时间 != '' then '已反馈 ' else '未反馈' end as 反馈状态";
            }
            commonFields += "," + taskTable + ".反馈ID";

            // Same first-use setup of 是否存在 as in the list query, since the base select filters on
            // it.
            if (!DatabaseHelper.Instance.ExistColumn(taskTable, "是否存在", ref errMsg))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否存在 int default 1", taskTable), ref errMsg);
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update {0} set 是否存在 = 1", taskTable), ref errMsg);
            }

            string strSqlStatement = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 ";
            strSqlStatement = string.Format(strSqlStatement, commonFields, taskTable, accountTable);

            // deviceID, feedBackState, id and typeValve are passed empty, so only the remaining
            // filters narrow the export.
            strSqlStatement += GetEquipTaskCondition(accountTable, taskTable, userID, checkState, dateFrom, dateTo,
                 endDateFrom, endDateTo, planType, station, area, "", gisCode, cureMan, "", taskInfo, "", "", filter);
            //是否正常
            if (!string.IsNullOrWhiteSpace(normal))
            {
                strSqlStatement = "select take.* from (" + strSqlStatement + ") take left join 楼宇水暖井设备巡查反馈表 fb on take.反馈ID = fb.ID where fb.是否正常 = '" + EscapeSql(normal) + "'";
            }

            string sql = String.Empty;
            // For 工商户安检 the export gains a 隐患内容 column, joined by 任务编号; the join is added only
            // when GetHiddenEvenSql reports no error.
            if (bizName == "工商户安检")
            {
                EquipmentMaintenance em = new EquipmentMaintenance();
                sql = em.GetHiddenEvenSql(bizName, out statusCode, out errMsg);
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    strSqlStatement = $"select x1.*,x2.隐患内容 from ({strSqlStatement})x1  left join ({sql})x2 on x1.任务编号 = x2.任务编号 ";
                }
            }

            // The sort text is appended only when every character is a letter, digit, underscore,
            // comma, dot, space or bracket; direction is added only when it is asc or desc in any
            // case.
            if (!string.IsNullOrEmpty(sortFields) && IsSafeSortFields(sortFields))
            {
                strSqlStatement += " order by " + sortFields;
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    strSqlStatement += " " + direction;
                }
            }

            DataTable dataTable;
            dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSqlStatement, ref errMsg);
            if (dataTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return retureUrlList;
            }

            // 审核状态 is removed from the exported sheet when it was selected.
            if (dataTable.Columns.Contains("审核状态"))
            {
                dataTable.Columns.Remove("审核状态");
            }

            // statusCode and errMsg now reflect the export call, and the returned URL is added to
            // the list whatever its outcome.
            var exportUrl = Robot.ExportOper.Export2Excel(dataTable, taskTable, out statusCode, out errMsg);
            retureUrlList.Add(exportUrl);
            return retureUrlList;
        }

        /// <summary>
        /// 同步一号二号数据以及三号四号的数据
        /// </summary>
        /// <returns></returns>
        public Status SyncZSWaterHisData()
        {
            // A new Status is returned unchanged when the run succeeds.
            Status status = new Status();
            try
            {
                // All rows go into one multi-row insert statement built on this prefix.
                var strSql = "insert into 再生水历史数据(SensorID,SensorName,SensorDesc,ValueTime,Value) values";
                var sqlString = "select * from 再生水1号2号RO数据 union all select * from 再生水3号4号RO数据";
                // Reads both RO sources through the sw connection; union all needs both tables to
                // have the same column layout.
                DataTable DtRoData = DataBaseHelper.ExecuteDataTable(sqlString, sw, out string errmsg);
                if (!string.IsNullOrWhiteSpace(errmsg))
                {
                    status.errMsg = errmsg;
                    status.statusCode = "0001";
                    return status;
                }
                // One timestamp is taken for the whole run, so every inserted reading shares the
                // same ValueTime.
                var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //拼接插入语句
                foreach (DataRow dr in DtRoData.Rows)
                {
                    // Each row adds ('id','name','desc','now','value'), followed by a comma that
                    // is trimmed off later.
                    strSql = strSql + "('" + EscapeSql(DBTool.ToString(dr["SensorID"])) + "','" + EscapeSql(DBTool.ToString(dr["SensorName"])) + "','" + EscapeSql(DBTool.ToString(dr["SensorDesc"])) + "','" + now + "','" + EscapeSql(DBTool.ToString(dr["Value"])) + "'),";
                }

                //有数据才执行插入操作
                if (strSql != "insert into 再生水历史数据(SensorID,SensorName,SensorDesc,ValueTime,Value) values")
                {
                    // Drops the final comma so the value list ends properly.
                    strSql = strSql.TrimEnd(',') + ";";
                    int value = DataBaseHelper.ExecuteNonQuery(strSql, sw, out errmsg);
                    if (!string.IsNullOrWhiteSpace(errmsg))
                    {
                        status.errMsg = errmsg;
                        status.statusCode = "0001";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                // Any exception becomes status 0001 with its message.
                status.errMsg = ex.Message;
                status.statusCode = "0001";
                return status;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b; null is returned as is.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断排序字段是否只包含字段名字符
        /// </summary>
        private static bool IsSafeSortFields(string value)
        {
            // Checks every character against the allowed set; Chinese characters count as letters,
            // so "t.开始时间 desc" passes while "a-b" fails. An empty string passes because All is
            // true on an empty sequence.
            return value.All(c => char.IsLetterOrDigit(c) || c == '_' || c == ',' || c == '.' || c == ' ' || c == '[' || c == ']');
        }
    }
}
