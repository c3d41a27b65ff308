/*======================================================================
* 文件名：DeviceCareOper.cs
* 说明：设备养护反馈处理操作（不包括燃气）
* 
* 1.获取设备养护反馈接口机制反馈表信息（表头和根据ID获取反馈记录信息）
* 2.保存及更新设备养护接口机制反馈HTML信息
======================================================================*/

using System;
using System.Collections.Generic;
using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex.DAL.MobileTaskOper
{
    /// <summary>
    /// 设备养护业务（台账中重保设备、公共设施以外）——》发布信息接口
    /// </summary>
    public class DeviceCareOper
    {
        //反馈标识
        public const int INVALID_IDENTITY = -1;
        /// <summary>
        /// Business name that keys both configuration tables and selects the interface document
        /// used before and after saving.
        /// </summary>
        private readonly string bizName;
        /// <summary>
        /// Task number naming the task-table row; it is escaped before each use in SQL.
        /// </summary>
        private readonly string taskCode;
        private readonly string accountTable;
        /// <summary>
        /// Task table whose 反馈ID column links a task to its feedback record; GetExistFeedbackId
        /// reads this column and the save paths write it.
        /// </summary>
        private readonly string taskTable;
        private readonly string feedBackTable;
        /// <summary>
        /// Chooses between saveMultiRecord, which inserts on every call, and saveSingleRecord,
        /// which updates the record already linked to the task.
        /// </summary>
        private readonly bool allowMultiFeedback;
        /// <summary>
        /// Comma-joined, de-duplicated field list gathered from every matching 包含字段集 value;
        /// FlowConfigOper uses it to limit which fields are read.
        /// </summary>
        private readonly string mobileFeedbackFields;

        /// <summary>
        /// 设置反馈的实例
        /// </summary>
        /// <param name="bizName">机制名</param>
        /// <param name="taskCode">任务编码</param>
        /// <param name="feedbackType">反馈类型：空则表示正常反馈，“经纬度”则表示补录经纬度反馈</param>
        public static DeviceCareOper newInstance(string bizName, string taskCode, string feedbackType = "")
        {
            // Both values are required because they drive the configuration lookup and every task
            // query; whitespace-only input counts as empty.
            if (string.IsNullOrWhiteSpace(bizName) || string.IsNullOrWhiteSpace(taskCode))
            {
                throw new ArgumentNullException("Argument bizName, taskCode cannot be empty.");
            }
            string feedbackTable;
            string accountTable;
            string taskTable;
            bool allowMultiFeedback;
            
            // Filled in place by getFeedbackConfig; as a set, it lists a field named by several
            // configuration rows only once.
            HashSet<string> feedbackIncludeFields = new HashSet<string>();

            try
            {
                // Configuration errors arrive as exceptions tagged EX1002 or EX1003 and reach the
                // caller, so no instance is created for a business without usable configuration.
                getFeedbackConfig(bizName, feedbackType, out accountTable, out taskTable, out feedbackTable, out allowMultiFeedback,feedbackIncludeFields, taskCode);
            }
            catch (Exception)
            {
                throw;
            }

            // The constructor takes taskTable, feedBackTable, accountTable in that order, which
            // differs from the out-parameter order of getFeedbackConfig; the arguments are matched
            // by position.
            return new DeviceCareOper(bizName, taskCode, taskTable, feedbackTable, accountTable, allowMultiFeedback, string.Join(",",feedbackIncludeFields));
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; null passes
        /// through as null.
        /// </summary>
        private static string sqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds one query joining 设备养护配置表 to 设备养护反馈配置表 on 业务名称, narrows it by feedback type and
        /// an optional ledger filter, then takes table names from the first row and field lists
        /// from all rows.
        /// </summary>
        private static void getFeedbackConfig(string bizName, string feedbackType,  out string accountTable, out string taskTable, out string feedbackTable, out bool allowMultiFeedback, HashSet<string> feedbackIncludeFields, string taskCode ="")
        {
            // Outputs start empty and false so they have values before any of the throws below.
            feedbackTable = accountTable = taskTable = string.Empty;
            allowMultiFeedback = false;

            string sql = @"SELECT t1.[设备台账表], t1.[设备任务表], t2.*
                                FROM [设备养护配置表] t1 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称] 
                                WHERE t1.[业务名称] = '{0}'";

            sql = string.Format(sql, sqlText(bizName));
            //增加反馈类型筛选。一个机制有多个反馈配置的情况的处理
            if (!string.IsNullOrWhiteSpace(feedbackType))
            {
                // Because this condition is on t2 of a LEFT JOIN, business rows without any
                // feedback configuration are dropped instead of being kept with nulls.
                sql += string.Format(" AND t2.反馈类型='{0}'", sqlText(feedbackType));
            }


            string filterField="";
            string filterValue="";
            // The ledger filter applies only when a task code is given and both optional columns,
            // 台账过滤条件字段 and 台账过滤条件值, exist in 设备养护反馈配置表.
            if (!string.IsNullOrWhiteSpace(taskCode))
            {
                string errMsg1="";
                //机制反馈配置表是否存在 台账过滤条件字段
                bool exists = DatabaseHelper.Instance.ExistColumn("设备养护反馈配置表", "台账过滤条件字段", out errMsg1);
                if ( exists )
                {   //台账过滤条件字段列 是否存在值？
                    string sql2= "select [台账过滤条件字段] from [设备养护反馈配置表] where [业务名称]='{0}'";
                    sql2 = string.Format(sql2,sqlText(bizName));
                    filterField = CityServer.Lawer.DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql2));
                }
                if (!string.IsNullOrWhiteSpace(filterField))
                {   //机制反馈配置表是否存在 台账过滤条件值
                    bool exists2 = DatabaseHelper.Instance.ExistColumn("设备养护反馈配置表", "台账过滤条件值", out errMsg1);
                    if (exists2)
                    {
                        //查询配置表 表名称
                        string sql_getTable = @"select [设备台账表],[设备任务表] from [设备养护配置表] where [业务名称]='{0}' ";
                        sql_getTable = string.Format(sql_getTable, sqlText(bizName));
                        DataTable tabs_dt = DatabaseHelper.Instance.ExecuteDataTable(sql_getTable);
                        // Exactly one configuration row is required here; with none or several, no
                        // ledger filter is added.
                        if (tabs_dt != null && tabs_dt.Rows.Count == 1)
                        {
                            DataRow dr_tabs = tabs_dt.Rows[0];
                            string zz_table = DBTool.ToString(dr_tabs["设备台账表"]);
                            string rwb = DBTool.ToString(dr_tabs["设备任务表"]);

                            // The filter field must be a column of the ledger table, because its
                            // value is read from that table.
                            if (DatabaseHelper.Instance.ExistColumn(zz_table, filterField, out errMsg1))  //如果主表中存在筛选字段
                            {
                                string sql3 = @"select {0} from {1} where ID=  (select 计划ID from  {2}
                                            where  [任务编号] = '{3}')";
                                // Reaches the ledger record through the task: the task row with
                                // this 任务编号 supplies 计划ID, which is matched against the ledger's
                                // ID. E.g. a task whose 计划ID is 7 reads the field from ledger row
                                // ID 7.
                                sql3 = string.Format(sql3, filterField, zz_table, rwb, sqlText(taskCode));
                                filterValue = CityServer.Lawer.DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql3));

                                // Keeps only the feedback configurations whose filter field and
                                // value match this ledger record, so one business can carry
                                // different feedback configurations per filter value.
                                sql += string.Format(" AND t2.[台账过滤条件字段]='{0}' AND t2.[台账过滤条件值]='{1}'", sqlText(filterField), sqlText(filterValue));
                            }
                        }

                    }

                }

            }

            

            string errMsg;
            DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Any reported error counts as a failure even if a table came back; the message is
            // prefixed EX1002.
            if (dtConfig == null || errMsg != "")
            {
                throw new Exception("EX1002:" + errMsg);
            }

            // No matching row means the business, feedback type or ledger filter has no
            // configuration, reported as EX1003.
            if (dtConfig.Rows.Count == 0)
            {
                throw new Exception("EX1003:" + "设备养护配置表的配置不正确");
            }

            for (int i = 0, len = dtConfig.Rows.Count; i < len; ++i)
            {
                DataRow dr = dtConfig.Rows[i];
                // Table names and the multi-feedback flag come from the first row only; later rows
                // add only their field lists.
                if (i == 0)
                {
                    accountTable = dr["设备台账表"].ToString();
                    taskTable = dr["设备任务表"].ToString();
                    feedbackTable = dr["设备反馈表"].ToString();
                    // The column is optional: if it is absent, or holds any value other than 1,
                    // feedback is kept to a single record per task.
                    allowMultiFeedback = dtConfig.Columns.Contains("是否允许多次反馈") ? CityServer.Lawer.DBTool.ToInt(dr["是否允许多次反馈"]) == 1 : false;
                }
                //反馈字段成员。
                string fields = dr["包含字段集"].ToString();
                // Leading and trailing commas are trimmed first, so ",a,b," gives a and b; an
                // empty 包含字段集 still gives one empty entry.
                string[] feedbackFieldMembers= fields.Trim(',').Split(',');

                foreach (var fmember in feedbackFieldMembers)
                {
                    if(!feedbackIncludeFields.Contains(fmember))
                    {
                        feedbackIncludeFields.Add(fmember);
                    }
                }
            }
        }

        /// <summary>
        /// Private so instances exist only through newInstance, after the configuration has been
        /// resolved.
        /// </summary>
        private DeviceCareOper(string bizName, string taskCode, string taskTable, string feedBackTable, string accountTable, bool allowMultiFeedback, string mobileFeedbackFields)
        {
            this.bizName = bizName;
            this.taskCode = taskCode;
            this.accountTable = accountTable;
            this.taskTable = taskTable;
            this.feedBackTable = feedBackTable;
            this.allowMultiFeedback = allowMultiFeedback;
            this.mobileFeedbackFields = mobileFeedbackFields;
        }

        /// <summary>
        /// 获取设备养护反馈接口机制反馈表信息（表头和根据ID获取反馈记录信息）
        /// </summary>
        /// <param name="feedbackType"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetFeedbackTableSchema(string feedbackType, out string statusCode, out string errMsg)
        {
            // "0000" is the success code; the failure paths below overwrite it.
            statusCode = "0000";
            errMsg = "";
            // A lookup error returns null with status 1003; a task with no linked feedback (-1) is
            // not an error.
            int feedbackID = GetExistFeedbackId(out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return null;
            }

            List<FlowNodeMeta> feedbackData = null;
            FlowConfigOper fbConfOper = new FlowConfigOper();
            // A linked record is returned with its stored values for editing; otherwise only the
            // feedback table's field metadata is returned, for a blank form.
            if (feedbackID > 0)
            {
                //编辑情况下，反显已反馈的记录
                feedbackData = fbConfOper.GetTableDataInfo(feedBackTable, "ID", feedbackID.ToString(), mobileFeedbackFields, "", out statusCode, out errMsg);
            }
            else
            {
                //其他情况下，获取反馈表的表头信息
                feedbackData = fbConfOper.GetTableGroupMetaByFieldGroup(feedBackTable, mobileFeedbackFields, "", out statusCode,out errMsg);
            }

            return feedbackData;
        }

        /// <summary>
        /// 设备养护接口机制保存反馈信息（根据反馈ID是否为空进行插入或更新）
        /// </summary>
        /// <param name="data">反馈信息</param>
        /// <param name="statusCode">返回：反馈信息的保存状态码</param>
        /// <param name="errMsg">返回：错误/异常信息</param>
        /// <param name="needSyncFeedbackId">是否需要将相应的反馈ID回写到任务表或该反馈ID记录上需要回写的字段中</param>
        /// <returns></returns>
        public int SaveFeedbackData(FeedbackData data, out string statusCode, out string errMsg, bool needSyncFeedbackId = true)
        {
            statusCode = "0000";
            errMsg = "";

            //前置接口
            var interfaceDoc = FlowMethod.GetInterfaceDocByMaintanceBiz(bizName);
            // The pre-save interface runs only when the business has an interface document; a
            // false result stops the save and keeps the status and message it set.
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                var success = Interface.BeforeMaintenanceFeedback(interfaceDoc, data, bizName, accountTable, taskTable, feedBackTable, taskCode, "", out statusCode, out errMsg);
                if (!success)
                {
                    return INVALID_IDENTITY;
                }
            }

            // The submitted data must target the configured feedback table; otherwise status 2001
            // is returned and nothing is written.
            if (!feedBackTable.Equals(data.TableName))
            {
                statusCode = "2001";
                errMsg = "配置错误";
                return INVALID_IDENTITY;
            }

            // Multi-feedback businesses insert a new record each time; otherwise the task's
            // existing record is updated, or a first one inserted.
            int feedbackId = allowMultiFeedback ?
                saveMultiRecord(data, out statusCode, out errMsg)
                : saveSingleRecord(data, needSyncFeedbackId, out statusCode,out  errMsg);

            //后置接口
            interfaceDoc = FlowMethod.GetInterfaceDocByMaintanceBiz(bizName);
            // The post-save interface runs only after a successful save; its status and message
            // replace those of the save, while the returned ID is unchanged.
            if (feedbackId > 0 && !string.IsNullOrWhiteSpace(interfaceDoc))
            {
                Interface.AfterMaintenanceFeedback(interfaceDoc, data, bizName, accountTable, taskTable, feedBackTable, taskCode, "", out statusCode, out errMsg);
            }

            return feedbackId; 
        }

        /// <summary>
        /// （机制）保存
        /// </summary>
        /// <param name="data"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private int saveSingleRecord(FeedbackData data, bool needSyncFeedbackId, out string statusCode, out string errMsg)
        {
            // Reads the 反馈ID already stored on the task row; a lookup error aborts with status
            // 1003.
            int feedbackID = GetExistFeedbackId(out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return INVALID_IDENTITY;
            }
            FlowConfigOper fbConfOper = new FlowConfigOper();

            // A positive ID means the task already has feedback, so that record is updated in
            // place instead of adding a second one.
            if (feedbackID > 0)
            {
                //反馈的情况：针对反馈表已存在对应任务编号的反馈记录，则（反馈ID不为空时）使用更新
                int ret = fbConfOper.UpdateFeedbackData(feedbackID.ToString(), data, out statusCode, out errMsg);
                if (!(ret > 0))
                {
                    statusCode = "1004";
                    // The helper's own message is kept when it gave one; otherwise a message
                    // naming table and ID is built, e.g. "保存失败：记录更新失败-T_FB-12".
                    errMsg = !string.IsNullOrEmpty(errMsg) ? errMsg : string.Format("保存失败：记录更新失败-{0}-{1}",feedBackTable,feedbackID);
                    return INVALID_IDENTITY;
                }
            }
            else
            {
                //反馈的情况：针对反馈表尚不存在对应任务编号的反馈记录，则（反馈ID为空时）使用插入
                feedbackID = fbConfOper.SaveFeedbackData(data, out statusCode, out errMsg);
                if (!(feedbackID > 0))
                {
                    statusCode = "1001";
                    errMsg = !string.IsNullOrEmpty(errMsg) ? errMsg : "保存失败：记录插入失败";
                    return INVALID_IDENTITY;
                }

                //针对机制，反馈后回写信息
                if (needSyncFeedbackId)
                {
                    //回写反馈ID到对应任务编号的设备任务表的记录的“反馈ID”字段中
                    string updateSql = string.Format("update {0} set 反馈ID={1} where 任务编号='{2}'", taskTable, feedbackID, sqlText(taskCode));
                    // Linking the new ID to the task row makes the next save for this task take
                    // the update branch; DoneFeedback passes false here and hands the ID to
                    // EquipmentMaintenance instead.
                    int ret = DatabaseHelper.Instance.ExecuteNonQuery(updateSql, out errMsg);
                    // Failure is judged by the error message, not by the number of rows affected.
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        statusCode = "1001";
                        return INVALID_IDENTITY;
                    }
                     
                }

            }

            return feedbackID;
        }

        private int saveMultiRecord(FeedbackData data, out string statusCode, out string errMsg)
        {
            // Adds a varchar(50) 任务编号 column to the feedback table when it is missing, so each of
            // a task's several records can be tagged with its task number.
            if (!DatabaseHelper.Instance.ExistColumn(data.TableName, "任务编号", out errMsg))
            {
                DatabaseHelper.Instance.InsertColumn(new[] { data.TableName }, new[] { "任务编号" }, new[] { "varchar(50)" }, ref errMsg);
            }

            FlowConfigOper fbConfOper = new FlowConfigOper();
            // No existing ID is looked up here; every call inserts a new record.
            int feedbackID = fbConfOper.SaveFeedbackData(data, out statusCode, out errMsg);
            if (!(feedbackID > 0))
            {
                statusCode = "1001";
                errMsg = !string.IsNullOrEmpty(errMsg) ? errMsg : "保存失败：记录插入失败";
                return INVALID_IDENTITY;
            }

            string updateSql = string.Format("update {0} set 任务编号='{1}' where ID={2}", data.TableName, sqlText(taskCode), feedbackID);
            DatabaseHelper.Instance.ExecuteNonQuery(updateSql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return INVALID_IDENTITY;
            }

            //回写反馈ID到台账表的对应机制表中(出口登记、气体抽检、监控上报等)对应任务编号的记录的“反馈ID”字段中
            updateSql = string.Format("update {0} set 反馈ID={1} where 任务编号='{2}'", taskTable, feedbackID, sqlText(taskCode));
            // The task row's 反馈ID is overwritten on each save, so it points to the latest record
            // saved for the task.
            DatabaseHelper.Instance.ExecuteNonQuery(updateSql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return INVALID_IDENTITY;
            }

            return feedbackID;
        }


        /// <summary>
        /// 更新台账和任务，并保存反馈信息
        /// </summary>
        /// <param name="carePersonID">设备养护人员id</param>
        /// <param name="carePersonName">设备养护人员名称</param>
        /// <returns></returns>
        public int DoneFeedback(FeedbackData data, string carePersonID, string carePersonName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Passing false skips the 反馈ID write-back in saveSingleRecord only; for multi-feedback
            // businesses saveMultiRecord still writes it.
            int fid = SaveFeedbackData(data, out statusCode, out errMsg, false);

            if (fid > 0)
            {
                //更新设备工作承担（台账）及任务状态
                EquipmentMaintenance em = new EquipmentMaintenance();
                // Runs only after a successful save; its status and message become this method's
                // outputs, while the feedback ID is returned either way.
                em.UpdateYHDeviceFBID(bizName, taskCode,fid.ToString(), carePersonID, carePersonName, out statusCode, out errMsg);
            }

            return fid;
        }

        /// <summary>
        /// 根据任务表查找是否已存在反馈ID，存在则返回反馈ID，反之则返回-1
        /// </summary>
        /// <returns></returns>
        private int GetExistFeedbackId(out string errMsg)
        {
            var sql = string.Format("SELECT TOP 1 反馈ID FROM {0} WHERE 任务编号='{1}'", taskTable, sqlText(taskCode));
            var obj = DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg);
            // A missing task row and a lookup error both give -1; callers tell them apart by
            // errMsg.
            if (obj == null || !string.IsNullOrEmpty(errMsg))
            {
                return INVALID_IDENTITY;
            }

            var sfID = obj.ToString();

            // An empty value gives -1; numeric text such as "15" gives 15.
            return string.IsNullOrEmpty(sfID) ? INVALID_IDENTITY : Convert.ToInt32(sfID);
        }
    }
}
