/*
 * Handles station maintenance work: it records a task's feedback, reads feedback details and
 * state, lists and exports ledger rows, seeds planned maintenance windows, and lists devices and
 * parts. Most public methods first check their string inputs. They then use configuration tables
 * keyed by business name to find which task, feedback and ledger tables apply, build SQL text by
 * string formatting, and run it through DatabaseHelper.Instance. Data comes back as lists, while
 * status codes and error text go out through out parameters. Quoted text values pass through
 * EscapeSql first, and sort expressions pass IsSafeSortFields before they are appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Text.RegularExpressions;

using RalveNia.DAL.Logic.SchState;
using RalveNia.DAL.Model.SchState;
using CityServer.FileDownload;
using Peldavia.MapGISCitySvr.Lawer;
using CitySupport;
using Robot;
using ExportOper = Robot.ExportOper;
using DBTool = CityServer.Lawer.DBTool;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using RalveNia.DAL.Common_Model;
using CityServer.LogManager;
using System.Web.Configuration;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. A null value comes back as null, and string.Format then renders
        /// it as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when the whole string consists of word characters, dots, commas,
        /// whitespace and square brackets. For example, "[名称], t3.ID" passes, while anything with
        /// quotes, parentheses or operators fails. Callers test for null or blank first, because
        /// Regex.IsMatch throws on a null input.
        /// </summary>
        private static bool IsSafeSortFields(string sortFields)
        {
            return Regex.IsMatch(sortFields, @"^[\w\.,\s\[\]]+$");
        }

        /// <summary>
        /// Sets a task's feedback fields and then stamps the matching device ledger row with the
        /// same finish time and user. The returned list is always empty, so callers read the
        /// outcome from statusCode: it stays empty on success, and 1001–1008 mark the step that
        /// failed.
        /// </summary>
        public List<string> UpdateStationTaskFeedBackInfo(string userID, string taskCode, string feedBackID, string feedBackType, string feedBackTable, string bizName, string configDeviceName, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> retList = new List<string>();
            // All three identifiers are required before any database work is done; missing ones
            // give 1001.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(taskCode) || string.IsNullOrWhiteSpace(feedBackID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或任务编号或反馈ID为空";
                return retList;
            }
            // Joins the maintenance configuration with the feedback configuration by business
            // name. The optional device name and feedback type narrow the match, and only the
            // first matching row is used afterwards.
            string sql = @"SELECT t1.*, t2.[设备反馈表], t2.[包含字段集], t2.[排除字段集] FROM [设备养护配置表] t1 
                                 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称] WHERE t1.[业务名称] = '{0}'";
            sql = string.Format(sql, EscapeSql(bizName));
            if (!string.IsNullOrWhiteSpace(configDeviceName))
            {
                sql += string.Format(" and 设备名称='{0}'", EscapeSql(configDeviceName));
            }
            if (!string.IsNullOrWhiteSpace(feedBackType))
            {
                sql += string.Format(" and 反馈类型='{0}'", EscapeSql(feedBackType));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // In this file an empty errMsg is how DatabaseHelper reports success, so a non-empty
            // message counts as a failure even when a table is returned.
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                return retList;
            }
            //查出反馈的任务表和反馈表
            DataRow dr = dt.Rows[0];
            string taskTable = dr["设备任务表"].ToString();
            // 设备反馈表 comes from the left-joined table, so it can be DBNull. DBNull.ToString() is
            // empty, which leads to code 1003 below.
            string feedTable = dr["设备反馈表"].ToString();
            if (string.IsNullOrWhiteSpace(taskTable) || string.IsNullOrWhiteSpace(feedTable))
            {
                statusCode = "1003";
                errMsg = "未配置任务表或反馈表";
                return retList;
            }
            string userName = WorkFlowSupport.GetUserInfoByUserID(DBTool.ToInt(userID)).UserName;
            // This one timestamp is written both as the task's completion time and as the ledger's
            // last maintenance time, so the two always match for a single call.
            string finishDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            //更新任务表反馈状态
            string sql2 = "update {0} set 是否反馈=1,反馈ID='{1}',完成时间='{2}',反馈类型='{3}',反馈人='{4}' where 任务编号='{5}'";
            // The task table name comes from the configuration row and is placed as an identifier;
            // the other values are escaped literals.
            sql2 = string.Format(sql2, taskTable, EscapeSql(feedBackID), finishDate, EscapeSql(feedBackType), EscapeSql(userName), EscapeSql(taskCode));
            int updateNum = DatabaseHelper.Instance.ExecuteNonQuery(sql2, out errMsg);
            // A failed task update sets 1005 but does not return. The ledger update still runs,
            // and a later step can overwrite the code.
            if (updateNum < 0 || errMsg != "")
            {
                statusCode = "1005";
            }

            //更新台账养护时间
            string sql4 = string.Format("select * from {0} where 任务编号='{1}'", taskTable, EscapeSql(taskCode));
            // Reads the task back only to get its 设备ID, which identifies the ledger row to stamp.
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql4, out errMsg);
            if (dt2 == null || errMsg != "" || dt2.Rows.Count == 0)
            {
                statusCode = "1006";
                // The existing database message is kept and extended, not replaced.
                errMsg = errMsg + "或查不到该任务";
                return retList;
            }
            string deviceID = dt2.Rows[0]["设备ID"].ToString();      //设备ID

            //查找设备台账表
            string sql3 = string.Format("select * from 设备关系配置表 where 业务类型='{0}' and 级别='2'", EscapeSql(bizName));
            // The level '2' row of 设备关系配置表 for this business type names the device ledger table.
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql3, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1007";
                errMsg = errMsg + "或未配置该业务类型的设备";
                return retList;
            }
            string accountTable = dt.Rows[0]["设备台账表"].ToString();
            // The row is matched by comparing ID with the bare 设备ID value read from the task row.
            string updateDeviceSql = string.Format("update {0} set 上次养护时间='{1}',任务养护人='{2}' where ID={3}", accountTable, finishDate, EscapeSql(userName), deviceID);
            int updateNum2 = DatabaseHelper.Instance.ExecuteNonQuery(updateDeviceSql, out errMsg);
            if (updateNum2 < 0 || errMsg != "")
            {
                statusCode = "1008";
            }
            return retList;
        }

        /// <summary>
        /// Builds the field schema of the configured feedback table and loads the feedback record
        /// linked to a task, returning it as one FlowNodeMeta. Failures return an empty list, with
        /// 1001 for missing input, 1002 for configuration or field lookup problems, and 1003 when
        /// the task's feedback ID cannot be read.
        /// </summary>
        public List<FlowNodeMeta> GetStationTaskFeedBackDetail(string userID, string bizName, string configDeviceName, string configPartName, string feedBackType, string taskCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FlowNodeMeta> retList = new List<FlowNodeMeta>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "业务名称或用户名称不能为空";
                return retList;
            }

            string sql = @"SELECT t1.*, t2.[设备反馈表], t2.[包含字段集],t2.[排除字段集] 
                                FROM [设备养护配置表] t1 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称] 
                                WHERE t1.[业务名称] = '{0}'";
            sql = string.Format(sql, EscapeSql(bizName));
            if (!string.IsNullOrWhiteSpace(configDeviceName))
            {
                sql += string.Format(" and 设备名称='{0}'", EscapeSql(configDeviceName));
            }
            if (!string.IsNullOrWhiteSpace(configPartName))
            {
                sql += string.Format(" and 部件名称='{0}'", EscapeSql(configPartName));
            }
            if (!string.IsNullOrWhiteSpace(feedBackType))
            {
                sql += string.Format(" and 反馈类型='{0}'", EscapeSql(feedBackType));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + "或未配置设备的反馈信息";
                return retList;
            }
            //查出反馈的任务表和反馈表
            DataRow dr = dt.Rows[0];
            string taskTable = dr["设备任务表"].ToString();
            string feedTable = dr["设备反馈表"].ToString();
            if (string.IsNullOrWhiteSpace(feedTable) || string.IsNullOrWhiteSpace(taskTable))
            {
                statusCode = "1002";
                errMsg = "未配置反馈表或任务表";
                return retList;
            }

            //获取查询字段集
            string fieldSetStr = "";
            // Limits the field configuration query to rows that belong to the feedback table.
            string whereClause = string.Format("fc.表名='{0}'", feedTable);
            // Collects 包含字段集 over all matched configuration rows, not just the first. For example,
            // "a,b," and ",c" produce 'a','b','c' for the IN list. If every set is empty, no field
            // filter is added and all configured fields are used.
            foreach (DataRow dr1 in dt.Rows)
            {
                string fieldSet = dr1["包含字段集"].ToString();
                fieldSet = fieldSet.Trim(',');
                if (!string.IsNullOrWhiteSpace(fieldSet))
                {
                    string[] temp = fieldSet.Split(',');
                    foreach (string str in temp)
                    {
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            fieldSetStr += string.Format(",'{0}'", str);
                        }
                    }
                }
            }
            fieldSetStr = fieldSetStr.Trim(',');
            if (!string.IsNullOrWhiteSpace(fieldSetStr))
            {
                whereClause += string.Format(" and fc.字段名 in ({0})", fieldSetStr);
            }
            // The inner join with information_schema.columns keeps only configured fields that
            // exist as real columns in that table, and the rows are ordered by 显示顺序.
            string sql2 = @"SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 
                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME 
                                     WHERE {0} ORDER BY 显示顺序 ASC";
            sql2 = string.Format(sql2, whereClause);
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
            if (dt2 == null || errMsg != "" || dt2.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + "或未查询到" + feedTable + "的配置字段";
                return retList;
            }

            List<FieldSchema> schList = new List<FieldSchema>();
            foreach (DataRow dr2 in dt2.Rows)
            {
                // Converts each field row into a FieldSchema, keeping the display order.
                FieldSchema tempSch = FlowConfigOper.GetFieldSchemaByDataRow(dr2, 0);
                schList.Add(tempSch);
            }
            //获取反馈ID
            string sql3 = string.Format("select 反馈ID from {0} where 任务编号='{1}'", taskTable, EscapeSql(taskCode.Split(',')[0]));
            object feedBackID = DatabaseHelper.Instance.ExecuteScalar(sql3, out errMsg);
            // When no task row matches, the scalar is null and the method stops with 1003.
            if (errMsg != "" || feedBackID == null)
            {
                statusCode = "1003";
                return retList;
            }

            // Loads the row of the feedback table whose ID equals the task's 反馈ID, shaped by the
            // collected field schema.
            FlowNodeMeta resMeta = GetTableFlowNodeMeta("ID", feedBackID.ToString(), feedTable, schList, out errMsg);
            retList.Add(resMeta);
            return retList;
        }

        /// <summary>
        /// Returns the 状态 value of the feedback record linked to a task. It returns an empty string
        /// when the configuration is missing (1002) or when the feedback table has no 状态 column,
        /// and in that second case statusCode stays "0000".
        /// </summary>
        public string GetFeedbackState(string bizName, string feedBackType, string taskCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = @"SELECT t1.*, t2.[设备反馈表], t2.[包含字段集],t2.[排除字段集] 
                                FROM [设备养护配置表] t1 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称] 
                                WHERE t1.[业务名称] = '{0}'";
            sql = string.Format(sql, EscapeSql(bizName));
            if (!string.IsNullOrWhiteSpace(feedBackType))
            {
                sql += string.Format(" and 反馈类型='{0}'", EscapeSql(feedBackType));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + "或未配置设备的反馈信息";
                return "";
            }

            DataRow dr = dt.Rows[0];
            string feedTable = dr["设备反馈表"].ToString();
            string taskTable = dr["设备任务表"].ToString();
            // Finds the task row by its code and the feedback row whose ID equals that task's
            // 反馈ID. The placeholders are used in the order {0}, {2}, {1}.
            string stateSql = string.Format(@"select t1.状态 from {0} t1,{2} t2
                                where t2.任务编号  = '{1}' and t1.ID = t2.反馈ID", feedTable, EscapeSql(taskCode), taskTable);
            // Checks that the column exists before running the query, so a feedback table without
            // 状态 is never queried for it.
            if (!DatabaseHelper.Instance.ExistColumn(feedTable, "状态", out errMsg))
            {
                return "";
            }
            string state = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(stateSql));
            return state;
        }

        /// <summary>
        /// Returns one page of non-deleted ledger rows for a business. Each row is joined to its
        /// device and station, and its configured display fields come back as alias/value pairs.
        /// totalNum counts all matching rows, not just the page.
        /// </summary>
        public List<DeviceModel> GetStationAccountInfoList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string stationType,
            string equipmentType, string partType, string dateFrom, string dateTo, string bizName, string stationName, string periodTypes,
             out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<DeviceModel> result = new List<DeviceModel>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户信息或业务信息为空";
                return result;
            }

            //查找台账表
            string sql1 = string.Format("select * from 设备养护配置表 where 业务名称='{0}'", EscapeSql(bizName));
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
            if (dt1 == null || errMsg != "" || dt1.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + "或未配置该业务类型";
                return result;
            }
            string accountTable = dt1.Rows[0]["设备台账表"].ToString();
            string showFields = dt1.Rows[0]["台账显示字段"].ToString();

            //1.先检查部分是否有，没有则添加
            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "是否删除", out errMsg))
            {
                string[] arrTableName = { accountTable };
                string[] arrFieldName = { "是否删除" };
                string[] arrFieldType = { "int" };
                if (!DatabaseHelper.Instance.InsertColumn(arrTableName, arrFieldName, arrFieldType, ref errMsg))
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return result;
                }
            }

            //2.查询场站表名与场站设备名
            string stationTable = GetTableByLevel(bizName, 1, out statusCode, out errMsg);
            string deviceTable = GetTableByLevel(bizName, 2, out statusCode, out errMsg);

            //3.查询sql
            List<string> retainColumnList = new List<string>();
            List<string> retainFieldList = new List<string>();
            // Both lists start with the columns that the join already supplies. retainFieldList
            // stays fixed and tells later which display fields come from the join, while
            // retainColumnList grows to track the columns already selected.
            retainFieldList.AddRange(new string[] { "场站名称", "场站类型", "设备名称", "设备类型", "设备编号", "部件名称", "部件类型" });
            retainColumnList.AddRange(new string[] { "场站名称", "场站类型", "设备名称", "设备类型", "设备编号", "部件名称", "部件类型" });

            showFields = showFields.Trim(',');
            List<string> showFieldList = showFields.Split(',').ToList();
            // Builds the ledger column list. For example, ",场站名称,压力,压力," is trimmed and becomes
            // "t3.ID,t3.压力": 场站名称 is skipped because the join provides it, and the repeated 压力 is
            // skipped once it has been recorded.
            string fields = "t3.ID";
            foreach (string str in showFieldList)
            {
                if (!retainColumnList.Contains(str))
                {
                    retainColumnList.Add(str);
                    fields += string.Format(",t3.{0}", str);
                }
            }
            fields = fields.Trim(',');


            // A three-way join: the station t1 links to the device t2 through PID, and the device
            // links to the ledger t3 through PID and matching 设备类型. Rows are limited to the
            // business and to rows whose 是否删除 is not 1 or is null.
            string sql2 = @"SELECT t1.名称 场站名称,t1.设备类型 场站类型,t2.名称 设备名称,t2.编号 as 设备编号,t2.设备类型,t2.部件名称,t2.部件类型, {0} 
                  FROM {1} t1,{2} t2,{3} t3
                  WHERE t1.ID = t2.PID AND t2.ID = t3.PID AND t2.[设备类型] = t3.[设备类型]  AND t3.业务名称='{4}' AND (t3.是否删除 !=1 or t3.是否删除 is null)";
            sql2 = string.Format(sql2, fields, stationTable, deviceTable, accountTable, EscapeSql(bizName));
            sql2 += GetStationCondition(stationType, stationName, equipmentType, partType, dateTo, dateFrom, periodTypes);

            // The count is taken before paging, so totalNum covers every filtered row.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql2, out errMsg);
            //分页时 ，用专门的语句分页
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSafeSortFields(sortFields))
            {
                // For example, pageSize 20 and pageIndex 3 give startIndex 41 and endIndex 61.
                // Only the exact lowercase "desc" passes true as the last argument.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql2 = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql2, sortFields, startIndex, endIndex, direction == "desc");
            }

            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
            if (dt2 == null || errMsg != "")
            {
                statusCode = "1006";
                return result;
            }

            //3.4查询工单别名
            string sql3 = string.Format(@"select * from 工单表字段配置表 where 表名='{0}'", accountTable);
            DataTable dt3 = DatabaseHelper.Instance.ExecuteDataTable(sql3, out errMsg);
            if (dt3 == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg = errMsg + "或查询工单表字段配置表出错";
                return result;
            }
            //将查询所得的所有字段进行整理
            List<FieldSchema> schList = new List<FieldSchema>();
            // Gives each display field a header. Fields supplied by the join keep their own name;
            // the others use 别名 from 工单表字段配置表 when a row exists, and fall back to the field name.
            foreach (string str in showFieldList)
            {
                FieldSchema tempSch = new FieldSchema();
                if (retainFieldList.Contains(str))
                {
                    tempSch.FieldName = str;
                    tempSch.Alias = str;
                }
                else
                {
                    DataRow[] drS = dt3.Select(string.Format("字段名='{0}'", str));
                    tempSch.FieldName = str;
                    tempSch.Alias = str;
                    if (drS.Length > 0)
                    {
                        tempSch.Alias = drS[0]["别名"].ToString();
                    }
                }
                schList.Add(tempSch);
            }

            //4.封装返回数据
            try
            {
                // The rows are mapped inside a try block. If a display field is missing from the
                // result, mapping stops with 1110, and the rows built before that point stay in
                // the result.
                foreach (DataRow dr in dt2.Rows)
                {
                    DeviceModel dModel = new DeviceModel()
                    {
                        ID = DBTool.ToString(dr["ID"]),
                        StationName = DBTool.ToString(dr["场站名称"]),
                        StationType = DBTool.ToString(dr["场站类型"]),
                        DeviceName = DBTool.ToString(dr["设备名称"]),
                        DeviceType = DBTool.ToString(dr["设备类型"]),
                        PartName = DBTool.ToString(dr["部件名称"]),
                        PartType = DBTool.ToString(dr["部件类型"]),
                        AccountTable = accountTable

                    };
                    List<TableColumn> webRow = new List<TableColumn>();
                    foreach (FieldSchema sch in schList)
                    {
                        TableColumn tc = new TableColumn();
                        tc.FieldName = sch.Alias;
                        // The value is read by the real column name but labelled with the alias.
                        tc.FieldValue = DBTool.ToString(dr[sch.FieldName]);
                        webRow.Add(tc);
                    }
                    dModel.WebRow = webRow;
                    result.Add(dModel);
                }
            }
            catch (Exception ex)
            {
                statusCode = "1110";
                errMsg = errMsg + ex.Message;
            }
            return result;
        }


        //初始化所有设备的计次时间
        public bool InitStationDeviceTime(string deviceTable)
        {
            // Selects non-deleted rows whose planned start or end is missing or earlier than a
            // fixed cutoff, and re-seeds each one from its 养护周期. The method returns true whether
            // or not any row is found, and it ignores the per-row results.
            string sql = $@"select * from {deviceTable} where (是否删除 !=1 or 是否删除 is null) 
                         and ( 计划养护开始时间 is null or 计划养护结束时间 is null or 计划养护开始时间 < '2000-01-01 00:00:00' or 计划养护结束时间 < '2000-01-01 00:00:00')";
            DataTable dtAccount = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtAccount == null || dtAccount.Rows.Count < 1) return true;
            foreach (DataRow dr in dtAccount.Rows)
            {
                int id = Convert.ToInt32(dr["ID"]);
                string period = Convert.ToString(dr["养护周期"]);
                InitDeviceTableByID(deviceTable,id, period);
            }
            return true;
        }

        //初始化某设备ID的计次时间
        public bool InitDeviceTableByID(string table,int id, string cycleName)
        {
            //判断非空性
            if (id < 1 || string.IsNullOrEmpty(cycleName)) return false;
            // Start and end both default to now. An unrecognised cycle name therefore writes a
            // zero-length window at the current time.
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now;
            DateTime now = DateTime.Now;
            try
            {
                // Daily cycle: a call at 14:30 on day D gives the window from D 00:00:00 to D
                // 23:59:59.
                if (cycleName == "每日" || cycleName == "一日一次" || cycleName == "一天一次")    //判断每日, 时间单位 天
                {
                    startTime = now.Date;
                    DateTime tempDt = now.Date;
                    tempDt = tempDt.AddDays(1);
                    endTime = tempDt.AddSeconds(-1);
                }
                else if (cycleName == "每周" || cycleName == "一周一次")	   //判断每周，时间单位 周
                {
                    startTime = now.Date;
                    DateTime tempDt = now.Date;
                    tempDt = tempDt.AddDays(8);
                    endTime = tempDt.AddSeconds(-1);

                }
                else if (cycleName == "每月" || cycleName == "一月一次")	   //判断每月，时间单位 月
                {
                    // Monthly cycle: the window runs from the first day of the current month at
                    // midnight to the last second of that month. In a 30-day month that is day 1
                    // 00:00:00 to day 30 23:59:59.
                    startTime = new DateTime(now.Year, now.Month, 1, 0, 0, 0); ;
                    DateTime tempDt = startTime.AddMonths(1);
                    endTime = tempDt.AddSeconds(-1);

                }
                else if (cycleName == "一年一次")   //判断年，时间单位 年
                {
                    // Yearly cycle: the window runs from today at midnight to one second before
                    // the same date next year.
                    startTime = now.Date;
                    DateTime tempDt = now.Date;
                    tempDt = tempDt.AddYears(1);
                    endTime = tempDt.AddSeconds(-1);

                }
                else if (cycleName == "一年两次")
                {
                    // Twice-yearly cycle: the window runs from today at midnight to one second
                    // before the date six months later.
                    startTime = now.Date;
                    DateTime tempDt = now.Date;
                    tempDt = tempDt.AddMonths(6);
                    endTime = tempDt.AddSeconds(-1);
                }

                // The DateTime values are rendered with the current culture's formatting by
                // string.Format.
                string retstr = string.Format("update {0} set 计划养护开始时间 = '{1}' , 计划养护结束时间 = '{2}' where ID = {3}", table, startTime, endTime, id);
                DatabaseHelper.Instance.ExecuteNonQuery(retstr);
            }
            catch (Exception)
            {

                // Any exception from building or running the update gives false.
                return false;
            }
            return true;

        }


        /// <summary>
        /// Applies the same filters as GetStationAccountInfoList but without paging. Columns come
        /// from the field configuration with aliases as headers, the whole result is optionally
        /// sorted, and it is written to an Excel file. The result list holds the export path.
        /// </summary>
        public List<string> ExportStationContentAccountInfoList(string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string stationType, string equipmentType, string partType, string dateFrom, string dateTo, string bizName, string stationName, string periodTypes,
             out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<string> result = new List<string>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户信息或业务信息为空";
                return result;
            }

            //查找台账表
            string sql1 = string.Format("select * from 设备养护配置表 where 业务名称='{0}'", EscapeSql(bizName));
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
            if (dt1 == null || errMsg != "" || dt1.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + "或未配置该业务类型";
                return result;
            }
            string accountTable = dt1.Rows[0]["设备台账表"].ToString();
            string showFields = dt1.Rows[0]["台账显示字段"].ToString();

            //1.查询场站表名与场站设备名
            string stationTable = GetTableByLevel(bizName, 1, out statusCode, out errMsg);
            string deviceTable = GetTableByLevel(bizName, 2, out statusCode, out errMsg);

            //2.查询导出模板配置表，查询所得的所有字段
            List<string> retainFieldList = new List<string>();
            retainFieldList.AddRange(new string[] { "场站名称", "场站类型", "设备名称", "设备类型", "设备编号", "部件名称", "部件类型" });
            showFields = showFields.Trim(',');
            // Restricts the field configuration to the ledger table and, when display fields are
            // configured, to those field names.
            string whereClause = string.Format("fc.表名='{0}'", accountTable);
            if (!string.IsNullOrWhiteSpace(showFields))
            {
                showFields = showFields.Trim(',');
                string[] temp = showFields.Split(',');
                string showFieldStr = "";
                foreach (string str in temp)
                {
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        showFieldStr += string.Format(",'{0}'", str);
                    }
                }
                showFieldStr = showFieldStr.Trim(',');
                whereClause += string.Format(" and fc.字段名 in ({0})", showFieldStr);
            }
            // As in the feedback detail query, configured fields that are not real columns are
            // dropped, and display order is kept.
            string sql3 = @"SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 
                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME 
                                     WHERE {0} ORDER BY 显示顺序 ASC";
            sql3 = string.Format(sql3, whereClause);

            DataTable dt3 = DatabaseHelper.Instance.ExecuteDataTable(sql3, out errMsg);
            if (dt3 == null || errMsg != "" || dt3.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg = errMsg + "或未查询到" + accountTable + "的配置字段";
                return result;
            }

            //3.查询导出内容
            List<string> showFieldList = showFields.Split(',').ToList();

            string fields = "";
            foreach (DataRow dr in dt3.Rows)
            {
                FieldSchema sch = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                // Each field is selected as its ledger column under its alias, so the exported
                // headers show the aliases.
                fields += string.Format(",t3.{0} {1}", sch.FieldName, sch.Alias);
            }
            fields = fields.Trim(',');
            // The part columns are added only when 部件名称 is a display field, and they are placed
            // before the ledger columns.
            if (showFieldList.Contains("部件名称"))
            {
                fields = "t2.部件名称,t2.部件类型," + fields;
                fields=fields.Trim(',');
            }
            string contentSql = @"SELECT t3.ID,t1.名称 场站名称,t1.设备类型 场站类型,t2.名称 设备名称,t2.编号 as 设备编号,t2.设备类型, {0} 
                  FROM {1} t1,{2} t2,{3} t3
                  WHERE t1.ID = t2.PID AND t2.ID = t3.PID AND t2.[设备类型] = t3.[设备类型]  AND t3.业务名称='{4}' AND (t3.是否删除 !=1 or t3.是否删除 is null)";
            contentSql = string.Format(contentSql, fields, stationTable, deviceTable, accountTable, EscapeSql(bizName));
            contentSql += GetStationCondition(stationType, stationName, equipmentType, partType, dateTo, dateFrom, periodTypes);

            totalNum = DatabaseHelper.Instance.GetRecordCount(contentSql, out errMsg);

            // Wraps the query as derived table T so that ORDER BY can refer to the output column
            // names.
            string contentSql2 = "select * from ({0})T ";
            contentSql2 = string.Format(contentSql2, contentSql);
            if (!string.IsNullOrEmpty(sortFields) && IsSafeSortFields(sortFields))
            {
                contentSql2 = contentSql2 + " order by " + sortFields;
                // The direction is appended only when it is asc or desc, compared
                // case-insensitively.
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    contentSql2 = contentSql2 + " " + direction;
                }
            }

            DataTable contentDt = DatabaseHelper.Instance.ExecuteDataTable(contentSql2, out errMsg);
            if (contentDt == null || errMsg != "")
            {
                statusCode = "1006";
                return result;
            }

            //4.将记录导出为Excel文件
            string strPath = ExportOper.Export2Excel(contentDt, accountTable, out statusCode, out errMsg);
            // The path from Export2Excel becomes the only element of the result; that call also
            // sets statusCode and errMsg.
            result.Add(strPath);
            return result;
        }

        /// <summary>
        /// Lists non-deleted ledger rows whose PID is deviceID. The rows come from the ledger table
        /// of the first relation configuration row, matched by deviceType when one is given. Each
        /// row returns a fixed set of columns, ordered by 设备类型.
        /// </summary>
        public List<DeviceModel> GetGasStationEquipmentsList(string userID, string deviceName, string deviceID, string deviceType, string parentDevice, 
            string parentDeviceType, string partType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<DeviceModel> result = new List<DeviceModel>();

            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(parentDevice))
            {
                statusCode = "1001";
                errMsg = "查询条件不足";
                return result;
            }

            // Using "where 1=1" lets every optional filter begin with " and".
            string sql2 = "select * from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(deviceType))
            {
                sql2 += string.Format(" and 设备名称='{0}'", EscapeSql(deviceType));
            }
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
            if (dt2 == null || errMsg != "" || dt2.Rows.Count == 0)
            {
                statusCode = "1002";
                return result;
            }
            string tableName = dt2.Rows[0]["设备台账表"].ToString();
            string fieldSetStr = dt2.Rows[0]["台账显示字段集"].ToString();

            // The columns returned are this fixed set, which becomes 设备类型,编号,部件类型,部件编号,部件数量 once
            // the outer commas are trimmed.
            fieldSetStr = ",设备类型,编号,部件类型,部件编号,部件数量,";
            fieldSetStr=fieldSetStr.Trim(',');
            //先检查部分是否有，没有则添加
            if (!DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", out errMsg))
            {
                string[] arrTableName = { tableName };
                string[] arrFieldName = { "是否删除" };
                string[] arrFieldType = { "int" };
                if (!DatabaseHelper.Instance.InsertColumn(arrTableName, arrFieldName, arrFieldType, ref errMsg))
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return result;
                }
            }

            if (string.IsNullOrWhiteSpace(fieldSetStr))
            {
                fieldSetStr = "设备类型";
            }
            string sql4 = string.Format("select ID,{0} from {1} where (是否删除 !=1 or 是否删除 is null) ", fieldSetStr, tableName);
            if (!string.IsNullOrWhiteSpace(deviceID))
            {
                sql4 += string.Format(" and PID='{0}'", EscapeSql(deviceID));
            }
            // "全部" means no filter here. Otherwise the escaped value goes through
            // SplitSepratorParams, and its result is placed inside an IN list.
            if (!string.IsNullOrWhiteSpace(parentDeviceType) && parentDeviceType != "全部")
            {
                parentDeviceType = SplitSepratorParams(EscapeSql(parentDeviceType));
                sql4 += string.Format(" and 设备类型 in ({0})", parentDeviceType);
            }
            if (!string.IsNullOrWhiteSpace(partType) && partType != "全部")
            {
                partType = SplitSepratorParams(EscapeSql(partType));
                sql4 += string.Format(" and 部件类型 in ({0})", partType);
            }
            sql4 += string.Format(" order by  设备类型");
            DataTable dt4 = DatabaseHelper.Instance.ExecuteDataTable(sql4, out errMsg);
            if (dt4 == null || errMsg != "")
            {
                statusCode = "1003";
                return result;
            }

            // The same column list sets both the TableColumn names and the order of the values
            // read from each row.
            List<string> fieldList = fieldSetStr.Split(',').ToList();
            foreach (DataRow dr in dt4.Rows)
            {
                DeviceModel model = new DeviceModel();
                model.ID = dr["ID"].ToString();
                model.AccountTable = tableName;
                List<TableColumn> tList = new List<TableColumn>();
                foreach (string str in fieldList)
                {
                    TableColumn tModel = new TableColumn();
                    tModel.FieldName = str;
                    tModel.FieldValue = dr[str].ToString();
                    tList.Add(tModel);
                }
                model.WebRow = tList;
                result.Add(model);
            }
            return result;
        }

        /// <summary>
        /// Returns the distinct part names for the given device names, always starting with "全部".
        /// For example, devices "A,B" give IN ('A','B'), and rows with 部件名称 "x,y" and "y,z" give
        /// 全部, x, y, z. On a database error the list still holds 全部, and statusCode is 1001.
        /// </summary>
        public List<string> GetDevicePartDictionary(string userID, string deviceName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> retList = new List<string>() { "全部" };
            if (string.IsNullOrWhiteSpace(deviceName))
            {
                return retList;
            }

            string whereClause = "";
            string[] nameArr = deviceName.Split(',');
            foreach (string str in nameArr)
            {
                if (!string.IsNullOrWhiteSpace(str))
                {
                    whereClause += string.Format(",'{0}'", EscapeSql(str));
                }
            }
            whereClause = whereClause.Trim(',');
            string sql = string.Format("select * from 车用设备部件关系表 where 设备名称 in ({0})", whereClause);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                return retList;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string value = dr["部件名称"].ToString();
                // The stored part names are themselves comma-separated. Empty pieces and names
                // already in the list are skipped, so the first occurrence sets the order.
                List<string> valueList = value.Split(',').ToList();
                foreach (string str in valueList)
                {
                    if (!string.IsNullOrEmpty(str) && !retList.Contains(str))
                    {
                        retList.Add(str);
                    }
                }
            }
            return retList;
        }
    }
}
