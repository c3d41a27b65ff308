/*
 * Turns equipment account rows, configured per business name in 设备养护配置表, into maintenance task
 * rows, and can then open one audit workflow case covering those tasks. MultiTentativeInfoSaveInfo
 * and MultiCreateTaskAndVerifyInfo get the account IDs either from the caller or from
 * GetEquipmentMaintenancePlanListID. They pass the IDs to MultiTentativeInfoSave, which inserts
 * one task per account in its own transaction and builds each task code from the new identity
 * value. MultiCreateTaskAndVerifyInfo then hands the codes to CreateTaskThenVerify, which creates
 * the case and stamps its ID onto the tasks. CreateMaintenanceTask makes a single same-day task,
 * and AddAccountInfo and AddAccount insert account records from a FlowNodeMeta form. Every public
 * method starts statusCode at "0000" and errMsg empty, then overwrites them on failure.
 */
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using TelnoDex.CSharp;
using TelnoDex.Orm;
using TelnoDex.XaModel;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        //投产养护保存计划新
        public List<string> MultiTentativeInfoSave(TentativeScheduleTask info,out string statusCode,out string errMsg)
        {
            // Every early exit below returns null and sets a code: 1001 when the configuration
            // lookup fails, 1002 for a bad date range or a failed insert, 1003 when no account
            // rows match, and 1005 when none of the rows has a station.
            statusCode = "0000";
            errMsg = "";

            //获得台账表和视图的字段
            var bizName = info.bizType;
            string tableName = "";
            string numberHeadStr = "";
            string taskTable = "";
            string userID = "";
            string userName = "";
            bool flag = false;
            string sIsAuto = "";

            List<string> taskCodeList = new List<string>();

            try
            {
                // GetTableInfo indexes the first configuration row, so an unknown business name
                // throws here, and so does a missing configuration column; the catch turns either
                // into 1001.
                var accountTableInfo = GetTableInfo(bizName);
                tableName = accountTableInfo["设备台账表"].ToString();
                numberHeadStr = accountTableInfo["任务编码前缀"].ToString();
                taskTable = accountTableInfo["设备任务表"].ToString();
                // The flag is true only when 添加到停气列表 is exactly "1", and it decides whether each
                // new task also gets a row in 停气列表.
                flag = accountTableInfo["添加到停气列表"].ToString() == "1" ? true : false;
                // The value "2" makes new tasks start as 已分派 instead of 未审核 in the loop below.
                sIsAuto = DBTool.ToString(accountTableInfo["是否自动派发"]);
            }
            catch (Exception ex)
            {
                statusCode = "1001";
                errMsg = ex.Message;
                return null;
            }

            userID = info.userID;
            userName = info.userName;
            var dateFrom = info.dateFrom;
            var dateEnd = info.dateEnd;
            var keptType = info.keepType;
            var taskName = info.taskName;

            // Equal start and end times are rejected as well. These conversions sit outside any
            // try, so an unparsable date string throws out of the method instead of setting a
            // status code.
            if (Convert.ToDateTime(dateFrom) >= Convert.ToDateTime(dateEnd))
            {
                //所传日期和IDs不合格
                statusCode = "1002";
                errMsg = "开始时间大于等于结束时间";
                return null;
            }

            //清除不合格数据
            int parsedID;
            // Keeps only the trimmed comma-separated entries that parse as integers, so " 5, x,7,"
            // becomes "5,7". The cleaned list is written back to info.ID, and both the select
            // below and the final account update use it.
            info.ID = string.Join(",", info.ID.Split(',').Select(a => a.Trim()).Where(a => int.TryParse(a, out parsedID)).ToList());

            //根据主键id查询出所属站点
            string sql = string.Format("select * from {0} where ID in ({1})", tableName, info.ID);
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                errMsg = "该条台账没有对应的记录";
                statusCode = "1003";
                return null;
            }

            List<int> IDs = new List<int>();
            List<string> stations = new List<string>();
            List<DataRow> accountRows = new List<DataRow>();

            // Rows with a blank 所属站点 are skipped. IDs, stations and accountRows are appended
            // together, so index j refers to the same account in all three lists.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var tempID = Convert.ToInt32(dt.Rows[i]["ID"]);
                var station = dt.Rows[i]["所属站点"].ToString();
                if (string.IsNullOrWhiteSpace(station)) continue;
                IDs.Add(tempID);
                stations.Add(station);
                accountRows.Add(dt.Rows[i]);
            }

            if (IDs.Count == 0)
            {
                errMsg = "台账所属站点不正确";
                statusCode = "1005";
                return null;
            }

            // Adds the 养护任务名称 column when the task table lacks it, because the insert below names
            // it. Both calls write errMsg, and a non-empty message left here makes the account
            // update after the loop be skipped.
            if (!DatabaseHelper.Instance.ExistColumn(taskTable, "养护任务名称", out errMsg))
            {
                //没有列则添加列（表名，列名，类型）
                DatabaseHelper.Instance.InsertColumn(new string[] { taskTable }, new string[] { "养护任务名称" }, new string[] { "varchar(200)" }, ref errMsg);
            }

            for (int j = 0; j < IDs.Count; j++)
            {
                // Each account gets its own connection and transaction. When account j fails, only
                // its rows roll back: tasks committed for earlier accounts stay in the table, yet
                // the method returns null without their codes.
                DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                DbTransaction ts = conn.BeginTransaction();
                cmd.Transaction = ts;
                try
                {
                    // The trailing select @@identity makes ExecuteScalar return the identity of
                    // the task row just inserted. 是否存在 is always 1 and 计划类型 is always 常规.
                    string strSql = @"insert into {0}(计划ID,计划类型,开始时间,结束时间,审核状态,任务养护人,养护人ID,业务名称,是否存在,养护类型,所属站点,养护任务名称) values
                             ('{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}');select @@identity
";
                    string state = "未审核";
                    if (sIsAuto == "2")
                    {
                        state = "已分派";
                    }
                    cmd.CommandText = string.Format(strSql, taskTable, IDs[j].ToString(), "常规", EscapeSqlText(dateFrom), EscapeSqlText(dateEnd), state, EscapeSqlText(userName), EscapeSqlText(userID), EscapeSqlText(bizName), 1, EscapeSqlText(keptType), stations[j], EscapeSqlText(taskName));
                    // depName holds the new task row's identity, not a department name. It is both
                    // the numeric part of the code and the key for the update.
                    int depName = DBTool.ToInt(cmd.ExecuteScalar());
                    // Pads the identity with zeros so that prefix plus number reach 12 characters.
                    // For example, prefix "YH" and ID 345 give "YH" + "0000000345". A longer
                    // number is not cut. A prefix longer than 12 makes PadLeft throw, and that
                    // rolls back this account's transaction.
                    string str = depName.ToString().PadLeft(12 - numberHeadStr.Length, '0');
                    string taskCode = numberHeadStr + str;
                    // The code depends on the identity, so it can only be written by a second
                    // statement after the insert, inside the same transaction.
                    cmd.CommandText = string.Format("update {0} set 任务编号='{1}' where id = {2} ", taskTable, taskCode, depName);
                    cmd.ExecuteNonQuery();

                    //如果需要添加到停气列表
                    if (flag)
                    {
                        string sScope = "";
                        // The 供气范围 column is optional on the account table; when it is absent, the
                        // shutdown range is stored as an empty string.
                        if (dt.Columns.Contains("供气范围"))
                        {
                            sScope = EscapeSqlText(accountRows[j]["供气范围"].ToString());
                        }
                        cmd.CommandText = string.Format(" insert into 停气列表(任务编号,业务类型,停气开始时间,停气截止时间,停气范围,创建时间) values('{0}','{1}','{2}','{3}', '{4}','{5}')", taskCode, EscapeSqlText(bizName), EscapeSqlText(dateFrom), EscapeSqlText(dateEnd), sScope, DateTime.Now);
                        cmd.ExecuteNonQuery();
                    }
                    // The commit comes only after the code update and the optional 停气列表 insert, so
                    // each account's task and shutdown rows are kept or dropped together.
                    ts.Commit();

                    taskCodeList.Add(taskCode);
                }
                catch (Exception ex)
                {
                    ts.Rollback();
                    errMsg = ex.Message;
                    statusCode = "1002";
                    return null;
                }
                finally
                {
                    conn.Close();
                }
            }

            // Runs only when no error message remains and at least one task was created.
            if (string.IsNullOrWhiteSpace(errMsg) && taskCodeList.Count > 0)
            {
                // Reads the account table name from the configuration again. The update covers
                // every ID in the cleaned info.ID, including accounts that were skipped above
                // because their station was blank.
                string sqlGetBizTableName = "select top 1 设备台账表 from 设备养护配置表 where 业务名称 = '" + EscapeSqlText(info.bizType) + "'";
                string bizTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlGetBizTableName));
                if (!string.IsNullOrWhiteSpace(bizTable))
                {
                    string sqlBtach = "update " + bizTable + " set 计划养护开始时间 = '" + EscapeSqlText(info.dateFrom) + "',计划养护结束时间 = '" + EscapeSqlText(info.dateEnd) +
                        "',\r\n                                        养护人 = '" + EscapeSqlText(info.userName) + "'  where ID in (" + info.ID + ")";
                    DatabaseHelper.Instance.ExecuteNonQuery(sqlBtach);
                }

            }

            return taskCodeList;
        }

        public int MultiTentativeInfoSaveInfo(ScheduleAndParamsInfo items, out string statusCode, out string errMsg)
        {
            // Returns 1 on success and -1 otherwise. statusCode and errMsg from the ID lookup are
            // overwritten by MultiTentativeInfoSave, so only that call's outcome reaches the
            // caller.
            statusCode = "0000";
            errMsg = "";
            TentativeScheduleTask info = items.schedule;
            // A missing schedule is rejected with code 0004 before any query runs.
            if (info == null)
            {
                statusCode = "0004";
                errMsg = "参数错误";
                return -1;
            }
            // When the caller does not mark its IDs as chosen, or sends none, the account IDs come
            // from the same filters that the plan list uses.
            if (items.flag == false || string.IsNullOrWhiteSpace(info.ID))
            {
                var userID = items.userID;
                var bizName = items.bizName;
                var dateFrom = items.dateFrom;
                var dateTo = items.dateTo;
                var station = items.station;
                var area = items.area;

                var planStatus = items.planStatus;
                var taskInfo = items.taskInfo;
                List<int> IDs = GetEquipmentMaintenancePlanListID(userID, bizName, dateFrom, dateTo, station, area, planStatus, "", taskInfo, out statusCode, out errMsg);

                // Joins the integers into a comma list, which MultiTentativeInfoSave cleans again
                // before using it.
                info.ID = string.Join(",", IDs.ToArray());//更改为了允许未分组的传入ID
            }
            List<string> taskCodeList = MultiTentativeInfoSave(info, out statusCode, out errMsg);
            // Either signal counts as failure, and the codes set by MultiTentativeInfoSave are
            // kept.
            if (!string.IsNullOrWhiteSpace(errMsg) || taskCodeList == null)
            {
                return -1;
            }
            if (taskCodeList.Count == 0)
            {
                statusCode = "0005";
                errMsg = "没有生成任务";
                return -1;
            }
            return 1;
        }

        public int MultiCreateTaskAndVerifyInfo(ScheduleAndParamsInfo items, out string statusCode, out string errMsg)
        {
            // Returns 1 or -1. Unlike MultiTentativeInfoSaveInfo, it still builds the audit
            // workflow after task creation reports an error; resultCode only records that failure.
            // A null items.schedule throws, and the catch turns that into -1.
            statusCode = "0000";
            errMsg = "";
            int resultCode = 1;
            try
            {
                List<string> taskCodes = new List<string>();
                TentativeScheduleTask info = new TentativeScheduleTask();
                info = items.schedule;
                var userID = items.userID;
                var bizName = items.bizName;
                var dateFrom = items.dateFrom;
                var dateTo = items.dateTo;
                var station = items.station;
                var area = items.area;
                var planStatus = items.planStatus;
                var taskInfo = items.taskInfo;
                //-创建养护任务----------------------------------------------------
                if (items.flag && !string.IsNullOrWhiteSpace(info.ID))
                {
                    taskCodes = MultiTentativeInfoSave(info, out statusCode, out errMsg);
                }
                else
                {
                    List<int> IDs = new List<int>();
                    IDs = GetEquipmentMaintenancePlanListID(userID, bizName, dateFrom, dateTo, station, area, planStatus, "", taskInfo, out statusCode, out errMsg);
                    string sID = string.Join(",", IDs.ToArray());//更改为了允许未分组的传入ID
                    info.ID = sID;
                    taskCodes = MultiTentativeInfoSave(info, out statusCode, out errMsg);
                }

                // When taskCodes is null, the string.Join further down throws, and the catch
                // returns -1 with that exception's message instead of the one from task creation.
                if (!string.IsNullOrWhiteSpace(errMsg) || taskCodes == null)
                {
                    resultCode = -1;
                }
                //-生成养护过程内容-------------------------------------------------
                //获得区域名称字符串，格式为：‘XX路’‘XX镇’'XX支路'
                string sRegion = "";
                // The region names come from the accounts in the cleaned info.ID. A null result,
                // meaning the column exists but has no values, leaves sRegion empty. This call
                // also overwrites errMsg.
                List<string> sRegions = GetAreaNameStr(userID, bizName, info.ID, out errMsg);
                if (sRegions != null)
                {
                    sRegion = string.Join(",", sRegions.ToArray());
                }
                string sTaskID = string.Join(",", taskCodes.ToArray());
                // Keeps the text before the first space of each date string, giving "<start
                // day>-<end day> <regions> <bizName>日常维护计划". A date string without a space is used
                // whole.
                string sTitle = info.dateFrom.Split(' ')[0] + "-" + info.dateEnd.Split(' ')[0] + " " + sRegion + " " + bizName + "日常维护计划";
                //--生成流程
                List<string> results = CreateTaskThenVerify(userID, sTaskID, bizName, "", "", sTitle, "", "", "", "", "", "", "", sRegion, info.dateFrom, info.dateEnd, out statusCode, out errMsg);
                // Only the workflow step's errMsg decides the result here, because the calls above
                // have already overwritten earlier messages.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    resultCode = -1;
                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return -1;
            }
            return resultCode;

        }

        public List<string> GetAreaNameStr(string userID, string bizName, string IDs, out string errMsg)
        {
            // Returns an empty list when the account table has no 区域名称 column, and null when the
            // column exists but the selected accounts have no non-empty values. Each ID is escaped
            // and quoted as a string literal.
            errMsg = "";
            var dataRow = GetTableInfo(bizName);
            var tableName = dataRow["设备台账表"].ToString();
            List<string> sRegions = new List<string>();
            if (DatabaseHelper.Instance.ExistColumn(tableName, "区域名称", out errMsg))
            {
                var sql =
                    string.Format(
                        "select distinct 区域名称 from {0} where ID in ({1}) and 区域名称!=''and 区域名称 is not null",
                        tableName, string.Join(",", IDs.Split(',').Select(a => (string.Format("'{0}'", EscapeSqlText(a)))).ToList()));
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null || dt.Rows.Count < 1)
                {
                    return null;
                }
                foreach (DataRow row in dt.Rows)
                {
                    sRegions.Add(row["区域名称"].ToString());
                }
            }
            return sRegions;
        }

        public List<string> CreateTaskThenVerify(string userID, string taskCodes, string bizName,
            string station, string area, string content, string dateFrom, string dateTo,
            string endDateFrom, string endDateTo, string taskInfo, string cureMan, string checkState,
            string areaNameStr, string planDateFrom, string planDateEnd, out string statusCode, out string errMsg)
        {
            // The outcome is reported only through statusCode and errMsg; every path returns the
            // same list object.
            statusCode = "0000";
            errMsg = "";
            List<string> results = new List<string>();

            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            // InitConfig supplies the account table, the task table and isAreaShow. Any error
            // message from it is replaced by the generic 1002 text.
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return results;
            }
            var tableName = configMng.accountTable;
            var tableName2 = configMng.taskTable;
            var isAreaShow = configMng.isAreaShow;

            string sql = string.Format("select * from 工单事件配置表 where 业务类型='{0}' and 事件主表='设备养护审核表'", EscapeSqlText(bizName));

            var dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // When dt1 is null, the left side is already true, so dt1.Rows is never read. Only the
            // first matching configuration row is used below.
            if (!(dt1 != null && errMsg == "") || dt1.Rows.Count == 0)
            {
                statusCode = "12001";
                errMsg += errMsg + ",未配置审核事件";
                return results;
            }

            var bizCode = dt1.Rows[0]["业务编码"].ToString();
            var tBizName = dt1.Rows[0]["业务类型"].ToString();
            var eName = dt1.Rows[0]["事件名称"].ToString();
            var stableName = dt1.Rows[0]["事件主表"].ToString();

            int isCreate = 1;//是否自动创建流程

            List<string> areaNames = GetAreaNamesRelationToBizName(userID, bizName, station, out statusCode, out errMsg);
            if (isAreaShow == 0)
            {
                areaNames.Clear();
            }


            EventInfoPostParam eventParam = new EventInfoPostParam()
            {
                BizCode = bizCode,
                TableName = stableName,
                EventName = eName
            };

            //准备参数
            FlowInfoPostParam dataInfo = new FlowInfoPostParam();
            // A userID that is not numeric throws here. That exception is not caught in this
            // method, but MultiCreateTaskAndVerifyInfo turns it into -1.
            dataInfo.caseInfo.UserID = Convert.ToInt32(userID);
            eventParam.DataParam = dataInfo;
            // Without any station for the user, the method stops before creating the workflow,
            // keeping whatever codes GetUserStations set. Otherwise the user's first station
            // becomes the handling station.
            List<string> stations = GetUserStations(userID, out statusCode, out errMsg);
            if(stations.Count <= 0)
            {
                return results;
            }
            string sStation = stations[0];

            // The seven fixed values and the fieldSchemas list below are built name for name;
            // fieldSchemas gives WorkFlowCreateEx the type of each value. The three optional
            // fields are added to both lists only when the event main table has the matching
            // column.
            dataInfo.flowNodeMeta.Values.Add(new TableValue("坐标位置", ""));
            dataInfo.flowNodeMeta.Values.Add(new TableValue("送审名称", content));
            dataInfo.flowNodeMeta.Values.Add(new TableValue("审核人ID", "0"));
            dataInfo.flowNodeMeta.Values.Add(new TableValue("审核人姓名", ""));
            dataInfo.flowNodeMeta.Values.Add(new TableValue("是否通过", "-1"));
            dataInfo.flowNodeMeta.Values.Add(new TableValue("处理站点", sStation));
            dataInfo.flowNodeMeta.Values.Add(new TableValue("业务名称", bizName));

            List<FieldSchema> fieldSchemas = new List<FieldSchema>(){new FieldSchema("坐标位置", "文本"),
                    new FieldSchema("送审名称", "文本"),
                    new FieldSchema("审核人ID", "文本"),
                    new FieldSchema("审核人姓名", "文本"),
                    new FieldSchema("是否通过", "文本"),
                    new FieldSchema("处理站点", "文本"),
                    new FieldSchema("业务名称", "文本")
                };
            if (DatabaseHelper.Instance.ExistColumn(stableName, "养护区域名称", out errMsg))
            {
                dataInfo.flowNodeMeta.Values.Add(new TableValue("养护区域名称", areaNameStr));
                fieldSchemas.Add(new FieldSchema("养护区域名称", "文本"));
            }

            if (DatabaseHelper.Instance.ExistColumn(stableName, "养护开始时间", out errMsg))
            {
                dataInfo.flowNodeMeta.Values.Add(new TableValue("养护开始时间", planDateFrom));
                fieldSchemas.Add(new FieldSchema("养护开始时间", "时间"));
            }
            if (DatabaseHelper.Instance.ExistColumn(stableName, "养护结束时间", out errMsg))
            {
                dataInfo.flowNodeMeta.Values.Add(new TableValue("养护结束时间", planDateEnd));
                fieldSchemas.Add(new FieldSchema("养护结束时间", "时间"));
            }

            // Looks up the flow using the business type and event name from the event
            // configuration row, not the caller's bizName. A missing row gives code 31002.
            string strSql = string.Format("SELECT * FROM [工单事件流程配置表] WHERE [业务类型]='{0}' and [事件名称]='{1}'",
                            tBizName, eName);
            var dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (!(dt != null && errMsg == "" && dt.Rows.Count != 0))
            {
                statusCode = "31002";
                errMsg += errMsg + ",或未配置工单事件流程配置表";
                return results;
            }

            var flowName = dt.Rows[0]["流程名称"].ToString();
            // The case starts at the first node of the configured flow. An empty node name aborts,
            // with the codes set by GetFirstNodeNameByFlowName.
            var nodeName = GetFirstNodeNameByFlowName(flowName, out statusCode, out errMsg);
            if (string.IsNullOrWhiteSpace(nodeName))
            {
                return results;
            }

            dataInfo.caseInfo.FlowName = flowName;
            dataInfo.caseInfo.NodeName = nodeName;

            dataInfo.caseInfo.BizCode = eventParam.BizCode;
            dataInfo.caseInfo.EventName = eventParam.EventName;
            dataInfo.caseInfo.EventMainTable = eventParam.TableName;
            dataInfo.caseInfo.Undertakeman = "";
            dataInfo.caseInfo.Station = sStation;
            dataInfo.caseInfo.IsCreate = isCreate;

            int flag = 0;

            //创建审核流程
            flag = FlowMethod.WorkFlowCreateEx(out var caseID, out errMsg, dataInfo, eventParam.TableName, fieldSchemas);

            // Deletes the row with caseID from the event main table, then replaces the delete's
            // own errMsg with code 51001 and a fixed message.
            if (flag < 1)
            {
                //存在错误则删除该条记录
                string strSql1 = string.Format("delete from {0} where ID = {1}", eventParam.TableName, caseID);
                var o = DatabaseHelper.Instance.ExecuteNonQuery(strSql1, out errMsg);

                statusCode = "51001";
                errMsg = "审核流程创建失败";

                return results;
            }

            //找到原先保存的台账并建立表链接
            string sql1 = "UPDATE {0} SET [审核ID] = {1}, [审核状态] = '待审核', [是否送审] = 1 WHERE 1=1";
            if (!String.IsNullOrEmpty(taskCodes))
            {
                // Each code is escaped and quoted, so "A1,A2" becomes "'A1','A2'".
                taskCodes = string.Join(",", taskCodes.Split(',').Select(a => (string.Format("'{0}'", EscapeSqlText(a)))).ToList());
                sql1 += " and 任务编号 in ( " + taskCodes + " ) ";
            }
            else
            {
                // Without codes, the tasks are selected as those still 未审核 or 未通过, joined to their
                // accounts through 计划ID and filtered by GetEquipTaskCondition with the caller's
                // date, area, maintainer and state arguments.
                string taskSql = "SELECT DISTINCT {0}.ID FROM {0} LEFT JOIN {1} ON {0}.[计划ID] = {1}.ID where 1=1";
                taskSql = string.Format(taskSql, tableName2, tableName);
                taskSql += string.Format(" and {0}.审核状态 in ('未审核', '未通过')", tableName2);
                taskSql += GetEquipTaskCondition(tableName, tableName2, userID, checkState, dateFrom, dateTo, endDateFrom, endDateTo, "", "", area, "", "", cureMan, "", taskInfo, "", "", "", "");

                sql1 += string.Format(" and ID in ({0})", taskSql);
            }

            // Format runs after the task codes and the condition text have been appended, so
            // braces in that text are read as format items, and an unmatched one throws
            // FormatException.
            sql1 = string.Format(sql1, tableName2, caseID);
            // A failed update is reported only through errMsg; statusCode stays as the earlier
            // steps left it.
            DatabaseHelper.Instance.ExecuteNonQuery(sql1, out errMsg);

            return results;

        }


        /// <summary>
        /// 获取所有的计划ID
        /// </summary>
        public List<int> GetEquipmentMaintenancePlanListID(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo,
            out string statusCode, out string errMsg)
        {
            // Same query with no valve type, filter, equipment status or GIS status.
            return GetEquipmentMaintenancePlanListID(userID, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo, "", "", "", "", out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取所有的计划ID（按阀门类型、过滤条件、设备状态和GIS状态筛选）
        /// </summary>
        public List<int> GetEquipmentMaintenancePlanListID(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo,
            string typeValve, string filter, string equipStatus, string gisStatus, out string statusCode, out string errMsg)
        {
            // An empty bizName returns an empty list while the status stays "0000".
            statusCode = "0000";
            errMsg = "";
            List<int> ids = new List<int>();
            //空值直接返回
            if (string.IsNullOrEmpty(bizName))
            {
                return ids;
            }

            MaintenanceConfigMng config = new MaintenanceConfigMng();

            //初始化配置信息
            config.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return ids;
            }
            List<string> accShowFields = config.accountShowFields.Split(',').ToList();
            var tableName = config.accountTable;
            // Adds the 是否删除 int column when it is missing, so the soft-delete filter below can
            // run; a failed add returns code 1010.
            if (!DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", out errMsg))
            {
                if (!DatabaseHelper.Instance.InsertColumn(new string[] { tableName }, new string[] { "是否删除" }, new string[] { "int" }, ref errMsg))
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return ids;
                }
            }
            // Rows whose 是否删除 is 1 are left out. NULL counts as not deleted, which covers rows
            // that existed before the column was added.
            string sql = string.Format("select {0}.ID from {0} where (是否删除 !=1 or 是否删除 is null) ", config.accountTable);
            // GetEquipmentCondition appends the remaining filters as SQL text, and StatusFilter
            // folds filter, equipStatus and gisStatus into one argument for it.
            sql += GetEquipmentCondition(tableName, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, typeValve, StatusFilter(filter, equipStatus, gisStatus));
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On failure, the code is also put at the front of the message, so errMsg starts with
            // "1006".
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = statusCode + errMsg;
                return ids;
            }

            // A row whose ID does not convert is skipped and its message is appended to errMsg.
            // The remaining IDs are still returned with status "0000".
            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    int ID = Convert.ToInt32(row["ID"]);
                    ids.Add(ID);
                }
                catch (Exception ex) { errMsg += ex.Message; }

            }
            return ids;
        }

        /// <summary>
        /// 创建单条保养计划
        /// </summary>
        public int CreateMaintenanceTask(string fbID, string deviceID, string bizType, string userID, string userName, out string statusCode, out string errMsg)
        {
            // Creates at most one task per account per day and then links fbID to that task's
            // code. It always returns 1 once a task code exists, whatever UpdateYHDeviceFBID
            // reports.
            statusCode = "0000";
            errMsg = "";

            string tableName = "";
            string numberHeadStr = "";
            string taskTable = "";
            string keepType = "";

            bool flag = false;

            //获取信息
            try
            {
                var accountTableInfo = GetTableInfo(bizType);
                tableName = accountTableInfo["设备台账表"].ToString();
                numberHeadStr = accountTableInfo["任务编码前缀"].ToString();
                taskTable = accountTableInfo["设备任务表"].ToString();
                flag = accountTableInfo["添加到停气列表"].ToString() == "1" ? true : false;
            }
            catch (Exception ex)
            {
                // A failed configuration lookup only records the message and does not return, so
                // the query below runs with empty table names.
                errMsg = ex.Message;
            }

            // Start and end are the same current timestamp.
            var dateFrom = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var dateEnd = dateFrom;

            //根据主键id查询出台账
            string sql = $"select * from {tableName} where ID = '{EscapeSqlText(deviceID)}'";
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                errMsg = "该条台账没有对应的记录";
                statusCode = "1003";
                return -1;
            }

            int ID = Convert.ToInt32(dt.Rows[0]["ID"]);
            keepType = DBTool.ToString(dt.Rows[0]["养护类型"]);
            string station = dt.Rows[0]["所属站点"].ToString();
            

            // A missing station reuses code 1003, the same code as a missing account row.
            if (string.IsNullOrWhiteSpace(station))
            {
                errMsg = "该条台账没有对应的所属站点";
                statusCode = "1003";
                return -1;
            }

            //查询是否存在当日养护任务
            string sStartTime = DateTime.Now.ToString("yyyy-MM-dd 00:00:00");
            string sEndTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
            string sqlCount = $"select 任务编号 from {taskTable} where 计划ID = {ID} and 计划类型 = '常规' and 开始时间>='{sStartTime}' and 开始时间 <= '{sEndTime}'";
            string sTaskID = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlCount));
            if (string.IsNullOrWhiteSpace(sTaskID))
            {
                //开始插入
                string strSql = @"insert into {0} (计划ID,计划类型,开始时间,结束时间,审核状态,任务养护人,养护人ID,业务名称,是否存在,养护类型,所属站点) values
                             ('{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}');select @@IDENTITY;";

                // Tasks created here always start as 已分派. keepType and station come from the
                // account row, not from the caller.
                strSql = string.Format(strSql, taskTable, ID, "常规", dateFrom, dateEnd, "已分派", EscapeSqlText(userName), EscapeSqlText(userID), EscapeSqlText(bizType), 1, keepType, station);
                DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                DbTransaction ts = conn.BeginTransaction();
                cmd.Transaction = ts;
                try
                {
                    cmd.CommandText = strSql;
                    var di = cmd.ExecuteScalar();
                    int depName = Convert.ToInt32(di);
                    // Unlike MultiTentativeInfoSave, the identity is padded to a fixed 8 digits
                    // after the prefix, so prefix "YH" and ID 345 give "YH00000345".
                    string taskCode = numberHeadStr + depName.ToString().PadLeft(8, '0');
                    string sSql2 = string.Format("update {0} set 任务编号 = '{1}' where ID = {2}", taskTable, taskCode, depName);
                    cmd.CommandText = sSql2;
                    cmd.ExecuteNonQuery();
                    ts.Commit();
                    sTaskID = taskCode;
                }
                catch (Exception ex)
                {
                    ts.Rollback();
                    errMsg = ex.Message;
                    statusCode = "1002";
                    return -1;
                }
                finally
                {
                    conn.Close();
                }
            }

            // Runs for both a new and a reused task code. Its statusCode and errMsg become this
            // method's out values.
            UpdateYHDeviceFBID(bizType, sTaskID, fbID, userID, userName, out statusCode, out errMsg);
            return 1;
        }

        public DataRow GetTableInfo(string bizType)
        {
            // The first matching row is returned. With no configuration row for bizType, Rows[0]
            // throws, and callers rely on that exception.
            string sql = String.Format(@"select *  from [设备养护配置表] where 业务名称='{0}'", EscapeSqlText(bizType));
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            return dt.Rows[0];
        }

        public int AddAccountInfo(ScheduleTaskSaveInfo sto, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // A null sto is caught by the first test before scheduleTask is read.
            if (sto == null || string.IsNullOrWhiteSpace(sto.scheduleTask.UserID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或需保存结构为空";
                return -1;
            }
            // Security-check records of 工商户安检信息表 are saved into 工商户信息表 under the business name
            // 工商户台账 instead.
            if(sto.scheduleTask.BizAccountTable == "工商户安检信息表")
            {
                sto.scheduleTask.BizAccountTable = "工商户信息表";
                sto.scheduleTask.BizName = "工商户台账";
            }

            // AddAccountToParameter returns the SQL text that is run below with the parameters
            // collected here.
            var sql = AddAccountToParameter(sto.flowNodeMeta, sto.scheduleTask.BizAccountTable, sto.scheduleTask.BizName, sto.scheduleTask.Area);

            //组织插入参数
            List<DbParam> dbParams = new List<DbParam>();
            if (!string.IsNullOrEmpty(sto.scheduleTask.BizName))
            {
                dbParams.Add(DbParam.New("业务名称", sto.scheduleTask.BizName));
            }
            if (!string.IsNullOrEmpty(sto.scheduleTask.Area))
            {
                dbParams.Add(DbParam.New("区域名称", sto.scheduleTask.Area));
            }

            foreach (SchemaGroup group in sto.flowNodeMeta.Groups)
            {
                foreach (FieldSchema schema in group.Schema)
                {
                    if (schema.ReadOnly > 0)
                    {
                        continue;
                    }

                    if (schema.FieldName == "业务名称" || schema.FieldName == "区域名称")
                        continue;
                    foreach (TableValue tableValue in sto.flowNodeMeta.Values)
                    {
                        if (schema.FieldName == tableValue.FieldName)
                        {
                            dbParams.Add(DbParam.New(tableValue.FieldName, tableValue.FieldValue));
                        }
                    }
                }
            }

            // The scalar result is read as the new record's key; an empty result or any error
            // message fails with 1002.
            string newGUID = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg, dbParams));
            if (string.IsNullOrEmpty(newGUID) || !String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return -1;
            }

            // AddUnit gets the target table and the new key. When it returns a message, the method
            // reports 1002, even though the account row was already inserted.
            errMsg = new TelnoDex.DAL.Xa.CommercialOper().AddUnit(sto.scheduleTask.BizAccountTable, newGUID);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return -1;
            }

            return 1;

        }


        public string GetStationByArea(string area, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sResult = "";
            // A blank area returns an empty string with code 0001.
            if (string.IsNullOrWhiteSpace(area))
            {
                statusCode = "0001";
                errMsg = "区域参数没有传入";
                return sResult;
            }
            string sql = @"select 站点  from [设备养护区域表] where 区域名称 = '{0}'";
            sql = string.Format(sql, EscapeSqlText(area));
            try
            {
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
                // Strips commas from both ends, splits, and keeps the first station, so ",S1,S2,"
                // gives "S1". No matching row or no station throws; the catch stores the message
                // and returns "" while statusCode stays "0000".
                var weightList = dt.Rows[0]["站点"].ToString().Trim(',').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToArray();
                sResult = weightList[0];
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return sResult;
        }

        /// <summary>
        /// 添加台账
        /// </summary>
        public string AddAccount(FlowNodeMeta flowNodeMeta, string tableName, string bizName, string Area)
        {
            // Builds the insert text only and does not run it. The appended SELECT @@IDENTITY
            // makes whoever executes it get the new row's identity.
            string sql = "INSERT INTO {0}({1}) VALUES({2});SELECT @@IDENTITY";

            List<string> fields = new List<string>();
            List<string> values = new List<string>();


            List<SchemaGroup> Groups = flowNodeMeta.Groups;
            List<TableValue> Values = flowNodeMeta.Values;


            // 业务名称 and 区域名称 come from the arguments and are skipped in the loop, so each column
            // appears once.
            if (!string.IsNullOrEmpty(bizName))
            {
                fields.Add(QuoteIdentifier("业务名称"));
                values.Add("'" + EscapeSqlText(bizName) + "'");
            }

            if (!string.IsNullOrEmpty(Area))
            {
                fields.Add(QuoteIdentifier("区域名称"));
                values.Add("'" + EscapeSqlText(Area) + "'");
            }

            foreach (SchemaGroup group in Groups)
            {
                foreach (FieldSchema schema in group.Schema)
                {
                    if (schema.ReadOnly > 0)
                    {
                        continue;
                    }

                    if (schema.FieldName == "业务名称" || schema.FieldName == "区域名称")
                        continue;
                    foreach (TableValue tableValue in Values)
                    {
                        if (schema.FieldName == tableValue.FieldName)
                        {
                            // Both branches quote and escape the value the same way, so numeric
                            // fields are also sent as string literals.
                            switch (schema.Type)
                            {

                                case "小数":
                                case "数值":
                                    fields.Add(QuoteIdentifier(tableValue.FieldName));
                                    values.Add("'" + EscapeSqlText(tableValue.FieldValue) + "'");

                                    break;
                                default:
                                    fields.Add(QuoteIdentifier(tableValue.FieldName));
                                    values.Add("'" + EscapeSqlText(tableValue.FieldValue) + "'");
                                    break;
                            }
                        }
                    }

                }


            }


            // Field and value lists are built in step, so the nth column gets the nth value.
            sql = string.Format(sql, QuoteIdentifier(tableName), string.Join(",", fields), string.Join(",", values));
            return sql;
        }

        //以方括号引用SQL标识符
        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in brackets and doubles any ], so a]b becomes [a]]b]; null gives [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }
    }

}
