/*
 * Manages equipment maintenance tasks and the stop-gas list: it dispatches unaudited tasks, copies
 * tasks into the 停气列表 table, pages and exports that list, reads audit records, and soft-deletes
 * tasks either by code or by a filter query. Every method builds SQL text with string.Format,
 * passes values through EscapeSqlValue and takes table names from the equipment account
 * configuration or from the caller. All database work goes through the shared
 * DatabaseHelper.Instance, and only the import uses an explicit transaction. Failures are reported
 * through statusCode/errMsg out parameters or through results.say, and the methods do not depend
 * on being called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Robot;
using CityServer.Lawer;
using CityServer.LogManager;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel;
using CityServer.FileDownload;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
         #region 检查工单分派情况
        /// <summary>
        /// Marks the given tasks, or all unaudited tasks that match the filters, as 已分派 when they
        /// have a maintainer, and lists in errMsg the tasks that have none. The returned list is
        /// always empty, so callers must read the outcome from statusCode and errMsg.
        /// </summary>
        public List<string> NoVerifyCarUseTaskInfoDispatch(string userID, string taskCodes, string bizName, string stationName, string equipmentType, string partType, string content, string dateFrom, string dateTo, string taskInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> list = new List<string>();

            //设备台账配置信息
            DataRow accountConfigInfo = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);

            // A missing config row ends the call with the status and message that
            // GetEquipmentAccountConfigInfo set.
            if (accountConfigInfo == null)
            {
                return list;
            }
            // The account and task table names come from columns of the configuration row and are
            // inserted into the SQL text without quoting.
            string accountTable = accountConfigInfo["设备台账表"].ToString();
            string taskTable = accountConfigInfo["设备任务表"].ToString();
            // 任务编号为空时导出列表信息，否取只接受传递过来的任务编号数据
            if (string.IsNullOrWhiteSpace(taskCodes))
            {
                // 存放查询结果集的列表
                List<string> listTaskCodes = new List<string>();
                // Both calls write to the same statusCode and errMsg, so only the values from the
                // second call are kept.
                string tableNameLevel1 = GetTableByLevel(bizName, 1, out statusCode, out errMsg);
                string tableNameLevel2 = GetTableByLevel(bizName, 2, out statusCode, out errMsg);
                // Chains level-1 to level-2 rows by PID, then level-2 to account rows by PID and
                // matching 设备类型, then account rows to tasks by 设备ID, so only tasks tied to a full
                // equipment hierarchy for this business are returned.
                string sql = @"SELECT t4.任务编号 FROM {0} t1, {1} t2, {2} t3, {3} t4 WHERE t1.ID = t2.PID AND t2.ID = t3.PID AND t2.[设备类型] = t3.[设备类型] AND t3.[ID] = t4.[设备ID] AND t3.业务名称 = '{4}'";
                sql = string.Format(sql, tableNameLevel1, tableNameLevel2, accountTable, taskTable, EscapeSqlValue(bizName));
                sql += " and t4.审核状态='未审核'";
                // Appends the extra WHERE conditions built from the station, equipment type, part
                // type, date range and task-info filters.
                sql += GetStationTaskCondition("", "", equipmentType, partType, "", dateTo, dateFrom, "", "", stationName, taskInfo, "");
                // 执行sql语句
                DataTable table1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // 判断是否连接错误
                if (table1 == null || errMsg != "")
                {
                    statusCode = "110";
                    return list;
                }
                foreach (DataRow dr in table1.Rows)
                {
                    string taskCode = dr["任务编号"].ToString();
                    // Blank codes are skipped and duplicates from the join are dropped, keeping
                    // the order in which codes first appear.
                    if (!string.IsNullOrEmpty(taskCode) && !listTaskCodes.Contains(taskCode))
                    {
                        listTaskCodes.Add(taskCode);
                    }
                }
                // For example, rows A1, A2, A1 become "A1,A2". If no rows match, taskCodes becomes
                // an empty string.
                taskCodes = string.Join(",", listTaskCodes.ToArray());
            }
            // An empty taskCodes still splits into one empty element, so listTasks always has at
            // least one entry.
            List<string> listTasks = taskCodes.Split(',').ToList();
            
            // Finds tasks whose 任务养护人 is NULL or empty; these count as not dispatched.
            string sqlFail = string.Format(@"select 任务编号 from {0} where 1=1 and ( 任务养护人 is null or len(任务养护人) < 1 ) ", taskTable);
            // If taskCodes is empty, no code filter is added and every unassigned task in the
            // table is reported.
            if (!string.IsNullOrEmpty(taskCodes))
            {
                // Quotes each code for the IN list, so "A1,A2" becomes "'A1','A2'".
                taskCodes = string.Join(",", taskCodes.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a))));
                sqlFail += string.Format(" and 任务编号 in ( {0} ) ", taskCodes);
            }
            // This overload returns no error text; a null table just means no failure message is
            // built.
            DataTable tableFail = DatabaseHelper.Instance.ExecuteDataTable(sqlFail);
            if (tableFail != null)
            {
                List<string> taskTooLong = new List<string>();
                foreach (DataRow dr in tableFail.Rows)
                {
                    taskTooLong.Add(dr["任务编号"].ToString());
                }

                if (taskTooLong.Count > 0)
                {
                    // Builds the message listing the unassigned codes and replaces any earlier
                    // errMsg, including one set by the config lookup.
                    errMsg = "养护任务: " + string.Join(",", taskTooLong).Replace("'", "") + "未分派成功!";
                }
            }
            // Always true, because listTasks holds at least one element. With only an empty code
            // the IN list is (''), which matches only tasks whose code is empty.
            if (listTasks.Count > 0)
            {
                string sqlUpdateTask = "";
                //对于派工成功后的工单设为 分派状态，不改变动取状态
                sqlUpdateTask = @"UPDATE {0} SET [审核状态] = '已分派'                               
                               WHERE 1=1 and (任务养护人 is not null and 任务养护人 != '')";
                sqlUpdateTask = string.Format(sqlUpdateTask, taskTable);
                // The maintainer check in the WHERE clause means unassigned tasks in the list keep
                // their old 审核状态.
                sqlUpdateTask += string.Format(" and 任务编号 in ( {0} ) ", string.Join(",", listTasks.Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
                DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdateTask, out string updateErr);
                // Any update error is appended after the unassigned-task message rather than
                // replacing it.
                errMsg += updateErr;
            }
            return list;
        }
        #endregion
         #region 停气任务池导入数据
        /// <summary>
        /// 停气任务池导入数据
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <param name="accountTable">维护表</param>
        /// <param name="taskTable">任务表</param>
        /// <param name="taskCodes">任务编码</param>
        /// <returns></returns>
        public int ImportStopGasTask(string bizName, string accountTable, string taskTable, string taskCodes)
        {
            // With no task codes, nothing is inserted and the call still returns 1, the same value
            // as a successful import.
            if (string.IsNullOrEmpty(taskCodes))
            {
                return 1;
            }
            int num = 1;
            // Uses the shared default connection and opens it here. The finally block closes it,
            // so the caller must not expect it to stay open.
            DbConnection connection = Robot.DatabaseHelper.Instance.DefaultConnection;
            connection.Open();
            DbCommand command = connection.CreateCommand();
            // The command must be linked to the transaction before it runs, because a command on a
            // connection with an open transaction must be enlisted in it.
            DbTransaction transaction = connection.BeginTransaction();
            command.Transaction = transaction;
            try
            {
                string sql = "";
                //如果有供气范围字段则添加 账户表.供气范围列 否则不添加供气范围信息
                string msg;
                // Chooses between the two INSERT forms depending on whether the account table has
                // a 供气范围 column; the msg from this check is not used.
                if(DatabaseHelper.Instance.ExistColumn(accountTable, "供气范围", out msg)) 
                {
                    // Copies task rows into 停气列表, joining each task to its account row by 计划ID =
                    // account ID to fill 停气范围. 创建时间 is the current local time as "yyyy-MM-dd
                    // HH:mm:ss", and 延期原因 and 是否延期 start as empty strings.
                    sql = string.Format(@"
                        insert into 停气列表 (
	                        任务编号,
	                        业务类型,
	                        停气范围,
	                        停气开始时间,
	                        停气截止时间,
	                        创建时间,
	                        延期原因,
	                        是否延期
                        )
                        select 
	                        任务编号,
	                        {1}.业务名称,
	                        {3}.供气范围,
	                        开始时间,
	                        结束时间,
	                        '{0}',
	                        '',
	                        ''
                        from {1},{3}
                        where 1=1 and {1}.业务名称 = '{2}' and {1}.计划ID = {3}.ID", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), taskTable, EscapeSqlValue(bizName), accountTable);
                    if (!string.IsNullOrEmpty(taskCodes))
                    {
                        // ToSqlInList turns the comma-separated codes into the IN list, limiting
                        // the copy to those tasks.
                        sql += " and 任务编号 in ( " + ToSqlInList(taskCodes) + " ) ";
                    }
                }else
                {    // 添加 供气范围为空
                    // Without the column, the range is stored as an empty string and no join to
                    // the account table is needed.
                    sql = string.Format(@"
                        insert into 停气列表 (
	                        任务编号,
	                        业务类型,
	                        停气范围,
	                        停气开始时间,
	                        停气截止时间,
	                        创建时间,
	                        延期原因,
	                        是否延期
                        )
                        select 
	                        任务编号,
	                        业务名称,
	                        '',
	                        开始时间,
	                        结束时间,
	                        '{0}',
	                        '',
	                        ''
                        from {1}
                        where 1=1 and 业务名称 = '{2}' ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), taskTable, EscapeSqlValue(bizName));
                    if (!string.IsNullOrEmpty(taskCodes))
                    {
                        sql += " and 任务编号 in ( " + ToSqlInList(taskCodes) + " ) ";
                    }
                }
                command.CommandText = sql;
                command.ExecuteNonQuery();
                // The commit makes the single INSERT…SELECT take effect as one unit.
                transaction.Commit();
            }
            catch (Exception)
            {
                // On any exception the insert is rolled back and -1 is returned. The finally block
                // still closes the connection before the method returns.
                transaction.Rollback();
                return -1;
            }
            finally
            {
                connection.Close();
            }
            // On success the method returns 1, whatever number of rows were copied.
            return num;
        }
         #endregion

         #region 查询设备审核列表
        /// <summary>
        /// 查询设备审核列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="myUser"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public Results<CureTaskCheckInfo> FetchCheckInfoList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string myUser, string bizName)
        {
            //注意与巡检查看页面审核记录的区别，而上报人一栏全称 为  巡检员  ，审核人审批了多条工单没有区分
            CityServer.Lawer.Results<CureTaskCheckInfo> results = new Results<CureTaskCheckInfo>
            {
                currentPageIndex = pageIndex
            };
            // Any exception, including the explicit "查询失败" throw, ends up in results.say with
            // status 1004, and results.getMe is left unset.
            try
            {
                int record = 0;
                // The FLOW_USERS join keeps only records whose reporter name belongs to myUser, or
                // records that myUser audited. DISTINCT removes duplicates when several users
                // share the reporter name. The aliases must match the column names read below.
                string sql = string.Format(@"
                            select distinct 
                              ID
                              ,事件编号
                              ,工单编号 as CaseNo
                              , 送审名称 as Name
                              , 审核人ID as CheckerID
                              , 审核人姓名 as CheckerName
                              , 审核时间 as CheckTime
                              ,上报人ID as SenderID 
                              ,上报人名称 as SenderName
                              ,不通过原因 as Reason
                              , 是否通过 as IsPass
                              ,上报时间 as CreateTime
                              ,上报站点 as Station
                            FROM 设备养护审核表 patrolCheck                    
                            join FLOW_USERS users on users.名称 = patrolCheck.上报人名称 and (users.用户ID = '{0}' or 审核人ID = '{0}')
                            where 1 = 1 and patrolCheck.业务名称 = '{1}'", EscapeSqlValue(myUser), EscapeSqlValue(bizName));
                string message;
                // The total comes from the unpaged query, so totalRcdNum counts all matching
                // records and not just one page.
                record = DatabaseHelper.Instance.GetRecordCount(sql, out message);
                results.totalRcdNum = record;
                // Paging needs a positive page index, a positive page size and a sort field;
                // otherwise every row is returned.
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // For example, pageIndex 2 and pageSize 10 give idMin 11 and idMax 21, which
                    // are the row-number bounds passed to the paging helper.
                    int idMin = pageSize * (pageIndex - 1) + 1;
                    int idMax = pageSize * pageIndex + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, idMin, idMax, direction == "desc");
                }
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
                if (table == null || message != "") throw new Exception("查询失败");
                List<CureTaskCheckInfo> list2 = new List<CureTaskCheckInfo>();
                foreach (DataRow dr in table.Rows)
                {
                    CureTaskCheckInfo item = new CureTaskCheckInfo();
                    int id;
                    // An ID that does not parse leaves id at 0 instead of throwing.
                    int.TryParse(dr["ID"].ToString(), out id);
                    item.ID = id;
                    item.CaseNo = dr["CaseNo"].ToString();
                    item.Name = dr["Name"].ToString();
                    item.CheckerID = dr["CheckerID"].ToString();
                    item.CheckerName = dr["CheckerName"].ToString();
                    item.CheckTime = dr["CheckTime"].ToString();
                    item.SenderID = dr["SenderID"].ToString();
                    item.SenderName = dr["SenderName"].ToString();
                    item.CreateTime = dr["CreateTime"].ToString();
                    item.Reason = dr["Reason"].ToString();
                    item.IsPass = dr["IsPass"].ToString();
                    item.Station = dr["Station"].ToString();
                    list2.Add(item);
                }
                results.getMe = list2;
            }
            catch (Exception ex)
            {
                results.say.statusCode = "1004";
                results.say.errMsg = ex.Message;
            }
            return results;
        }
        #endregion

        #region 获取审核信息
        /// <summary>
        /// 获取审核信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tableName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CureTaskCheckInfo> FetchPlanSendVerifyInfo(string userID, string eventCode, string caseNo, string tableName, out string statusCode, out string errMsg)
        {
            statusCode = string.Empty;
            errMsg = string.Empty;
            List<CureTaskCheckInfo> list = new List<CureTaskCheckInfo>();
            // Fails early with 1001 because the table name and user are required.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "表名或用户信息不能为空";
                return list;
            }
            // QuoteTableName brackets the caller-supplied table name before it is placed in the
            // FROM clause.
            string sql = string.Format("select * from {0} where 1=1", QuoteTableName(tableName));
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                // Each filter is optional; with neither set, every row of the table is returned.
                sql += string.Format(" and 事件编号='{0}'", EscapeSqlValue(eventCode));
            }
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSqlValue(caseNo));
            }
            // On success statusCode stays empty rather than "0000".
            DataTable table = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1002";
                return list;
            }
            foreach (DataRow dr in table.Rows)
            {
                // Only the submission name and the two timestamps are filled; other
                // CureTaskCheckInfo fields keep their defaults.
                CureTaskCheckInfo info = new CureTaskCheckInfo
                {
                    Name = dr["送审名称"].ToString(),
                    CreateTime = DBTool.ToDateString(dr["上报时间"]),
                    CheckTime = DBTool.ToDateString(dr["审核时间"]),
                };
                list.Add(info);
            }
            return list;
        }
        #endregion

        #region 查询停气列表
        /// <summary>
        /// 查询停气列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="bizType"></param>
        /// <param name="taskCode"></param>
        /// <returns></returns>
        public Results<StopGasTask> FetchStopGasTaskList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string dateFrom, string dateTo, string bizType, string taskCode)
        {
            CityServer.Lawer.Results<StopGasTask> results = new Results<StopGasTask>
            {
                currentPageIndex = pageIndex
            };
            try
            {
                int record = 0;
                // Unlike the export, this query names the dbo schema explicitly.
                string sql = string.Format(@"select * from dbo.停气列表 where 1=1 ");
                if (!string.IsNullOrWhiteSpace(taskCode))
                {
                    // Task code is matched as a substring, so "12" also matches "A123".
                    sql += string.Format(" and 任务编号 like '%{0}%'", EscapeSqlValue(taskCode));
                }
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    // Both date bounds apply to 停气开始时间 and are inclusive; they are compared as
                    // strings passed to SQL.
                    sql += string.Format(" and 停气开始时间 >= '{0}'", EscapeSqlValue(dateFrom));
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    sql += string.Format(" and 停气开始时间 <= '{0}'", EscapeSqlValue(dateTo));
                }
                if (!string.IsNullOrWhiteSpace(bizType))
                {
                    sql += string.Format(" and 业务类型 = '{0}'", EscapeSqlValue(bizType));
                }
                string message;
                // The count is taken before paging, so it reflects every row that matches the
                // filters.
                record = DatabaseHelper.Instance.GetRecordCount(sql, out message);
                results.totalRcdNum = record;
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // Same page-to-row-number formula as the audit list, for example page 3 of
                    // size 20 gives 41 and 61.
                    int idMin = pageSize * (pageIndex - 1) + 1;
                    int idMax = pageSize * pageIndex + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, idMin, idMax, direction == "desc");
                }
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
                if (table == null || message != "") throw new Exception("查询失败");
                List<StopGasTask> list2 = new List<StopGasTask>();
                foreach (DataRow dr in table.Rows)
                {
                    // The fields map one-to-one onto the 停气列表 columns; 是否延期 is converted with
                    // DBTool.ToInt.
                    StopGasTask item = new StopGasTask
                    {
                        ID = CityServer.Lawer.DBTool.ToInt(dr["ID"]),
                        TaskCode = dr["任务编号"].ToString(),
                        BizType = dr["业务类型"].ToString(),
                        StopRange = dr["停气范围"].ToString(),
                        StartTime = DBTool.ToDateString(dr["停气开始时间"].ToString()),
                        EndTime = DBTool.ToDateString(dr["停气截止时间"].ToString()),
                        CreateTime = DBTool.ToDateString(dr["创建时间"].ToString()),
                        DelayReason = dr["延期原因"].ToString(),
                        IsDelay = CityServer.Lawer.DBTool.ToInt(dr["是否延期"].ToString()),
                    };
                    list2.Add(item);
                }
                results.getMe = list2;
            }
            catch (Exception ex)
            {
                results.say.statusCode = "1004";
                results.say.errMsg = ex.Message;
            }
            return results;
        }
        #endregion

         #region 将停气列表信息导出
        /// <summary>
        /// 将停气列表信息导出
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportStopGasTaskList(string userID, string dateFrom, string dateTo, string bizType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> list = new List<string>();
            // Uses the same date and type filters as FetchStopGasTaskList but has no task-code
            // filter and no paging, so every matching row is exported.
            string sql = string.Format(@"
                            select * from 停气列表 t1 where 1=1 ");
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and t1.停气开始时间 >= '{0}'", EscapeSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and t1.停气开始时间 <= '{0}'", EscapeSqlValue(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(bizType))
            {
                sql += string.Format(" and t1.业务类型 = '{0}'", EscapeSqlValue(bizType));
            }
            DataTable table = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // 判断是否连接错误
            if (table == null || errMsg != "")
            {
                // A failed query returns an empty list with status 1004 before any file is
                // produced.
                statusCode = "1004";
                return list;
            }
            // 导出excle
            string fileUrl = CitySupport.ExportOper.Export2Excel(table, "停气列表", out statusCode, out errMsg);
            list.Add(fileUrl);
            return list;
        }
         #endregion

        /// <summary>
        /// Returns the distinct, non-blank business types in the stop-gas list, for example to
        /// populate a filter choice.
        /// </summary>
        public List<string> GetStopTaskType(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> list = new List<string>();
            // GROUP BY already gives one row per type, so the Contains check below mostly matters
            // for blank values.
            string sql = "SELECT 业务类型 FROM [dbo].[停气列表] group by 业务类型";
            DataTable table = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // 判断是否连接错误
            if (table == null || errMsg != "")
            {
                // A query failure returns an empty list with status 1001.
                statusCode = "1001";
                return list;
            }
            foreach (DataRow dr in table.Rows)
            {
                string stopGasType = dr["业务类型"].ToString();
                // A blank or whitespace-only type is left out of the result.
                if (!string.IsNullOrWhiteSpace(stopGasType) && !list.Contains(stopGasType))
                {
                    list.Add(stopGasType);
                }
            }
            return list;
        }

        #region 删除设备批量任务
        /// <summary>
        /// 删除设备批量任务
        /// </summary>
        /// <returns>返回影响行数</returns>
        /// <param name="userID">系统自生成的唯一id</param>
        /// <param name="ids">任务编号序列，以逗号分隔</param>
        /// <param name="statusCode">错误码</param> 
        /// <param name="errMsg">异常信息</param> 
        public int MultiDeleteTasks(string userID, string bizName, string ids, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Only the task table name is needed from the configuration row; if the row is
            // missing, 0 is returned with the lookup's status.
            DataRow accountConfigInfo = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (accountConfigInfo == null)
            {
                return 0;
            }
            string taskTable = accountConfigInfo["设备任务表"].ToString();
            // Soft delete: rows are kept and their 是否存在 is set to 0. Each comma-separated code is
            // quoted, so "T1,T2" gives IN ('T1','T2'). A null ids throws when Split is called.
            string sql = string.Format("update {0} set 是否存在=0 where 任务编号 in ({1})", taskTable, string.Join(",", ids.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));

            int count = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);
            // No affected rows, such as for unknown codes, is treated as a failure with status
            // 2001 and is logged.
            if (count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：信息删除失败";
                Logger.Append(DateTime.Now, "设备任务批量删除", "MultiDeleteTasks", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return 0;
            }
            else
            {
                // Looks up the user's display name for the success log; an unknown user gives an
                // empty name.
                sql = string.Format("select 名称 from FLOW_USERS where 用户ID='{0}'", EscapeSqlValue(userID));
                string userName = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
                // The log entry records the table, the raw ids string and the user who deleted.
                string logMemo = "表名：" + taskTable + "，任务编号：（" + ids + "），删除人：" + userName + "；";
                Logger.Append(DateTime.Now, "设备批量任务批量删除", "MultiDeleteTasks", 1, "删除成功", logMemo, DBTool.GetClientIP());
                return count;
            }
        }
        #endregion

        #region 单个批量删除设备批量任务
        /// <summary>
        /// 删除查询条件下的设备任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>返回影响行数</returns>
        public int MultiDeleteAllTasks(string userID, string planType, string cureMan, string taskInfo, int pageSize, int pageIndex, string sortFields, string direction, string bizName,
            string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station,
            string area, string gisCode, string deviceID, string feedBackState, int notStartTime, string id, string typeValve,
            string pageType, string taskField, out int totalNum, out string statusCode, out string errMsg)
        {
            // Soft-deletes every task that the list query would return for these filters, not just
            // one page, and returns the affected row count.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<ScheduleTask> list = new List<ScheduleTask>();
            //初始化相关配置信息
            MaintenanceConfigMng mng = new MaintenanceConfigMng();
            // InitConfig fills the table names and the configured task field list. Any error text
            // it returns is replaced with the generic code 1002.
            mng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return 0;
            }
            string taskTable = mng.taskTable;
            string accountTable = mng.accountTable;
            // 反馈状态 is removed from the field list before the column schema is looked up.
            List<string> listTaskField = mng.taskField.Split(',').ToList();
            if (listTaskField.Contains("反馈状态"))
            {
                listTaskField.Remove("反馈状态");
            }
            // Adds the 是否存在 flag column when it is missing and sets it to 1 on all existing rows,
            // so the later update to 0 has a column to write to. Errors from these statements
            // overwrite errMsg and are not checked.
            if (!DatabaseHelper.Instance.ExistColumn(taskTable, "是否存在", out errMsg))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否存在 int default 1", taskTable), out errMsg);
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update {0} set 是否存在 = 1", taskTable), out errMsg);
            }
            // Adds 是否删除 to the account table with default 0 when it is missing.
            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "是否删除", out errMsg))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否删除 int default 0", accountTable), out errMsg);
            }
            // A schema lookup error ends the call with status 1003 and returns 0.
            List<FieldSchema> listField = GetFieldTableInfo(listTaskField, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return 0;
            }
            //设备信息多表联合
            string equipTable = GetMultiTableQueryString(listField);
            // 其他处理
            if (!listTaskField.Contains("任务编号"))
            {
                equipTable += string.Format(",{0}.任务编号", mng.taskTable);
            }
            equipTable += string.Format(",{0}.反馈ID", mng.taskTable);
            if (!mng.taskField.Split(',').ToList().Contains("GIS编号"))
            {
                equipTable += string.Format(",{0}.GIS编号", mng.accountTable);
            }
            if (!mng.taskField.Split(',').ToList().Contains("延期时间"))
            {
                equipTable += string.Format(",{0}.延期时间", mng.taskTable);
            }
            if (!mng.taskField.Split(',').ToList().Contains("开始时间"))
            {
                equipTable += string.Format(",{0}.开始时间", mng.taskTable);
            }
            if (!mng.taskField.Split(',').ToList().Contains("完成时间"))
            {
                equipTable += string.Format(",{0}.完成时间", mng.taskTable);
            }
            if (!mng.taskField.Split(',').ToList().Contains("审核状态"))
            {
                equipTable += string.Format(",{0}.审核状态", mng.taskTable);
            }
            if (!mng.taskField.Split(',').ToList().Contains("所属站点"))
            {
                equipTable += string.Format(",{0}.所属站点", mng.taskTable);
            }
            // 坐标位置 is selected only when the account table actually has it.
            if (DatabaseHelper.Instance.ExistColumn(mng.accountTable, "坐标位置", out errMsg))
            {
                equipTable += string.Format(",{0}.坐标位置", mng.accountTable);
            }
            // The paging and sort arguments are not passed here, so the filter covers every
            // matching task.
            string sqlTask = GetTaskSql(userID, equipTable, taskTable, accountTable, checkState, dateFrom, dateTo, endDateFrom, endDateTo, planType, station, area, gisCode, cureMan, taskInfo, pageType, taskField, "");
            // Wraps the task query as a derived table and selects only its task codes, which feed
            // the IN subquery of the soft-delete update.
            string sql = string.Format("select 任务编号 from ({0}) as t ", sqlTask);
            string sqlExec = string.Format("update {0} set 是否存在=0 where 任务编号 in ({1})", taskTable, sql);

            // The update and the subquery run as one statement, so the set of rows is decided at
            // execution time.
            int count = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sqlExec);
            if (count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：信息删除失败";
                Logger.Append(DateTime.Now, "设备任务批量删除", "MultiDeleteAllTasks", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return 0;
            }
            else
            {
                sqlExec = string.Format("select 名称 from FLOW_USERS where 用户ID='{0}'", EscapeSqlValue(userID));
                string userName = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sqlExec));
                // The log records the task-code subquery text instead of a list of codes.
                string logMemo = "表名：" + taskTable + "，sql语句：（" + sql + "），删除人：" + userName + "；";
                Logger.Append(DateTime.Now, "设备批量任务批量删除", "MultiDeleteAllTasks", 1, "删除成功", logMemo, DBTool.GetClientIP());
                return count;
            }
        }
        #endregion

        /// <summary>
        /// 为表名（可含架构名）的各部分加方括号
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            // Splits on dots and brackets each part, removing existing brackets and doubling any
            // inner ']'. For example, "dbo.[Tasks]" becomes "[dbo].[Tasks]" and "a]b" becomes
            // "[a]]b]".
            return string.Join(".", tableName.Split('.').Select(p => "[" + p.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]").ToArray());
        }
    }
}
