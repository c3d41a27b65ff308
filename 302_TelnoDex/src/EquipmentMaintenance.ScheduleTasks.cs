/*
 * Runs batch operations on equipment maintenance tasks: submitting them for review through a new
 * workflow case, confirming completion, and dispatching. Each public method reads per-business
 * configuration to learn the account (台账) and task table names. It takes target tasks either from
 * the caller's comma list of task codes or from a filter query, then rewrites 审核状态 in the task
 * table with SQL built from strings. The review path creates the workflow record first and then
 * stamps its ID onto the tasks, so later steps can find the batch by that ID. Outcomes are
 * reported through statusCode and errMsg; every method returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Script.Serialization;
using CityServer.FileDownload;
using CityServer.LogManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using Peldavia.MapGISCitySvr.Lawer;
using RalveNia.DAL.Common_Model;
using MapgisCity.MapgisCloudTool.Common;
using System.Data.SqlClient;
using Peldavia.MapgisK9.GisSever.Client;
/**
 * 设备管理模块相关的功能实现类
 **/
namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, e.g. O'Brien
        /// becomes O''Brien; null comes back as null, which string.Format then renders as empty
        /// text.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        #region 批量送审
        /// <summary>
        /// Submits a batch of tasks for review. It creates one review record and workflow case in
        /// the event main table, then marks the chosen tasks 待审核 and links them to that record
        /// through 审核ID. Tasks come from taskCodes when given; otherwise the filter arguments pick
        /// tasks still 未审核 or 未通过. On success statusCode keeps whatever the last helper call wrote.
        /// </summary>
        public List<string> ScheduleTasksVerify(string userID, string taskCodes, string bizName, string station,
            string area, string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo,
            string taskInfo, string cureMan, string checkState, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            // The table names and isAreaShow read below come from this call; any error text from
            // it aborts with 1002 before any table is touched.
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return result;
            }
            /******从配置文件中获取键值（台账表）*******/
            string accountTable = configMng.accountTable;
            string taskTable = configMng.taskTable;
            int isAreaShow = configMng.isAreaShow;
            // The review event is found by business type and the fixed main table 设备养护审核表; when
            // several rows match, only the first is used.
            string eventSql = string.Format("select * from 工单事件配置表 where 业务类型='{0}' and 事件主表='设备养护审核表'", QuoteSqlValue(bizName));
            DataTable eventTable = DatabaseHelper.Instance.ExecuteDataTable(eventSql, out errMsg);
            if (eventTable == null || errMsg != "" || eventTable.Rows.Count == 0)
            {
                statusCode = "12001";
                errMsg = errMsg + errMsg + ",未配置审核事件";
                return result;
            }
            //读取设备的审核事件
            string bizCode = eventTable.Rows[0]["业务编码"].ToString(); //事件业务编码
            string bizType = eventTable.Rows[0]["业务类型"].ToString(); //事件业务类型
            string eventName = eventTable.Rows[0]["事件名称"].ToString();
            string eventMaintable = eventTable.Rows[0]["事件主表"].ToString();
            int isCreate = 1;

            //获取该业务对应的管辖区域
            List<string> AreaNames = GetAreaNamesRelationToBizName(userID, bizName, station, out statusCode, out errMsg);
            List<string> stationAreaNames = new List<string>();
            if (isAreaShow == 0)
            {
                AreaNames.Clear();
            }
            EventInfoPostParam eventParam = new EventInfoPostParam();
            //基本参数
            eventParam.BizCode = bizCode;
            eventParam.TableName = eventMaintable;
            eventParam.EventName = eventName;
            //属性表参数
            FlowInfoPostParam itemParam = new FlowInfoPostParam();
            // Convert.ToInt32 throws on a non-numeric userID, so callers must pass a numeric user
            // ID.
            itemParam.caseInfo.UserID = Convert.ToInt32(userID);
            eventParam.DataParam = itemParam;
            //需要获取用户所管辖的站点
            List<string> stations = GetUserStations(userID, out statusCode, out errMsg);
            // A user with no stations ends the call here with the helper's statusCode and errMsg,
            // and nothing is written.
            if(stations.Count <= 0) return result;
            // Reads the preset value of the 处理站点 field for the table tied to this event's flow
            // nodes; when it is blank, the user's first station is used instead.
            string _stationPost = @"select 预设值 from dbo.工单表字段配置表 
                          where 表名 = (select top 1 表名 from 工单流程节点配置表 t1,dbo.工单事件流程配置表 t2
                          where t2.事件名称='" + QuoteSqlValue(eventName) + @"' and T1.流程名称 = t2.流程名称) and 字段名 = '处理站点'";
            string postStation = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(_stationPost));
            if (string.IsNullOrWhiteSpace(postStation)) postStation = stations[0];
            // These values and the schema list below are paired by field name and all typed as 文本;
            // a fresh review starts with 审核人ID 0, an empty reviewer name and 是否通过 -1.
            itemParam.flowNodeMeta.Values.Add(new TableValue("坐标位置", ""));
            itemParam.flowNodeMeta.Values.Add(new TableValue("送审名称", content));
            itemParam.flowNodeMeta.Values.Add(new TableValue("审核人ID", "0"));
            itemParam.flowNodeMeta.Values.Add(new TableValue("审核人姓名", ""));
            itemParam.flowNodeMeta.Values.Add(new TableValue("是否通过", "-1"));
            itemParam.flowNodeMeta.Values.Add(new TableValue("处理站点", postStation));
            itemParam.flowNodeMeta.Values.Add(new TableValue("业务名称", bizName));
            List<FieldSchema> schemas = new List<FieldSchema>();
            schemas.Add(new FieldSchema("坐标位置", "文本"));
            schemas.Add(new FieldSchema("送审名称", "文本"));
            schemas.Add(new FieldSchema("审核人ID", "文本"));
            schemas.Add(new FieldSchema("审核人姓名", "文本"));
            schemas.Add(new FieldSchema("是否通过", "文本"));
            schemas.Add(new FieldSchema("处理站点", "文本"));
            schemas.Add(new FieldSchema("业务名称", "文本"));
            //获取所属流程
            string flowSql = string.Format("SELECT * FROM [工单事件流程配置表] WHERE [业务类型]='{0}' and [事件名称]='{1}'", QuoteSqlValue(bizType), QuoteSqlValue(eventName));
            DataTable flowTable = DatabaseHelper.Instance.ExecuteDataTable(flowSql, out errMsg);
            if (flowTable == null || errMsg != "" || flowTable.Rows.Count == 0)
            {
                statusCode = "31002";
                errMsg = errMsg + errMsg + ",或未配置工单事件流程配置表";
                return result;
            }
            //3. 流程名称
            string flowName = flowTable.Rows[0]["流程名称"].ToString();
            string firstNode = GetFirstNodeNameByFlowName(flowName, out statusCode, out errMsg);
            // Without a first node the flow cannot start, so nothing is created and the helper's
            // statusCode is returned.
            if(string.IsNullOrWhiteSpace(firstNode)) return result; 

            //为任务填充基本属性，如“流程名称”，“事件名称”,“审核人”
            itemParam.caseInfo.FlowName = flowName;
            itemParam.caseInfo.NodeName = firstNode;
            itemParam.caseInfo.BizCode = eventParam.BizCode;
            itemParam.caseInfo.EventName = eventParam.EventName;
            itemParam.caseInfo.EventMainTable = eventParam.TableName;
            itemParam.caseInfo.Undertakeman = "";
            //处理站点，如果接到该节点后，有跨站的处理办法，则为空
            //跨站移交处理办法站点为空
            itemParam.caseInfo.Station = postStation;
            itemParam.caseInfo.IsCreate = isCreate;

            //获取执行 工单移交父表的条件
            string _postMoveMethodSql = @"select [移交方式] from [工单流程节点配置表] 
                                     where [流程名称]='" + QuoteSqlValue(flowName) + "' and [节点名称]='" + QuoteSqlValue(firstNode) + "'";
            string moveMethod = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(_postMoveMethodSql));
            if ("跨站移交" == moveMethod)
            {
                itemParam.caseInfo.Station = "";
            }

            int re1 = 0;
            int ID;
            // Creates the workflow case and its row in the event main table; ID receives that
            // row's ID, which the tasks will point to.
            re1 = FlowMethod.WorkFlowCreateEx(out ID, out errMsg, itemParam, eventParam.TableName, schemas);
            // A result below 1 counts as failure; the row with the returned ID is deleted so no
            // review record is left behind, and the method returns before any task changes.
            if (re1 < 1)
            {
                _postMoveMethodSql = string.Format("delete from {0} where ID = {1}", eventParam.TableName, ID);
                DatabaseHelper.Instance.ExecuteNonQuery(_postMoveMethodSql);
                statusCode = "51001";
                errMsg = string.IsNullOrWhiteSpace(errMsg) ? "审核流程创建失败" : errMsg;
                return result;
            }
            // The {0} and {1} placeholders stay in this string while conditions are appended; one
            // Format call at the end fills them with the task table and the new review ID.
            string sql = "UPDATE {0} SET [审核ID] = {1}, [审核状态] = '待审核', [是否送审] = 1 WHERE 1=1";
            if (!string.IsNullOrEmpty(taskCodes))
            {
                // Turns "T1,T2" into "'T1','T2'" for the IN list; on this branch the task's
                // current 审核状态 is not checked.
                taskCodes = string.Join(",", taskCodes.Split(',').Select(a => string.Format("'{0}'", QuoteSqlValue(a))));
                sql += " and 任务编号 in ( " + taskCodes + " ) ";
            }
            else
            {
                // Without explicit codes, the filter arguments select the IDs of matching tasks in
                // 未审核 or 未通过, joined to the account table through 计划ID.
                string sqlSelect = "SELECT DISTINCT {0}.ID FROM {0} LEFT JOIN {1} ON {0}.[计划ID] = {1}.ID where 1=1";
                sqlSelect = string.Format(sqlSelect, taskTable, accountTable);
                sqlSelect += string.Format(" and {0}.审核状态 in ('未审核', '未通过')", taskTable);
                sqlSelect += GetEquipTaskCondition(accountTable, taskTable, userID, checkState,
                dateFrom, dateTo, endDateFrom, endDateTo, "", "",
                area, "", "", cureMan, "", taskInfo, "", "", "", "");
                sql += string.Format(" and ID in ({0})", sqlSelect);
            }
            sql = string.Format(sql, taskTable, ID);
            // This update must run before the aggregation below, which finds the batch's tasks by
            // 审核ID = ID.
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);

            //养护区域等时间字段在批量送审时是否需要做调整
            string column = "";
            if (DatabaseHelper.Instance.ExistColumn(eventMaintable, "养护区域名称", out errMsg))
            {
                column += "养护区域名称,";
            }
            if (DatabaseHelper.Instance.ExistColumn(eventMaintable, "养护开始时间", out errMsg))
            {
                column += "养护开始时间,";
            }
            if (DatabaseHelper.Instance.ExistColumn(eventMaintable, "养护结束时间", out errMsg))
            {
                column += "养护结束时间,";
            }
            column = column.Trim(',');
            if (!String.IsNullOrWhiteSpace(column))
            {
                //获得最小的开始时间，最大的结束时间
                string strsql = string.Format(@"select distinct t.开始时间,t.结束时间,{1}.区域名称 from (select * from {0} where 1=1 and {0}.审核ID ={2})t left join {1} on t.计划ID = {1}.ID where 1=1  ", taskTable, accountTable, ID);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strsql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string min = "";
                    string max = "";
                    string areaName = "";
                    // The loop keeps the earliest start in m1 and the latest end in m2, seeding
                    // from row 0 when i reaches 1; at the last row they become min and max.
                    // Example: starts on day 5 and day 3 with ends on day 10 and day 8 give min =
                    // day 3 and max = day 10; a single row gives its own dates.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DateTime m1;
                        DateTime m2;
                        m1 = Convert.ToDateTime(DBTool.ToDateString(dt.Rows[i]["开始时间"]));
                        m2 = Convert.ToDateTime(DBTool.ToDateString(dt.Rows[i]["结束时间"]));
                        //区域名称相加
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["区域名称"].ToString()))
                        {
                            areaName += dt.Rows[i]["区域名称"].ToString();
                            areaName += ",";
                        }

                        if (i > 0)
                        {
                            if (i == 1)
                            {
                                min = DBTool.ToDateString(dt.Rows[i - 1]["开始时间"]);  //第一次赋初值
                                max = DBTool.ToDateString(dt.Rows[i - 1]["结束时间"]);
                            }
                            if (i >= 1)
                            {
                                min = DateTime.Compare(Convert.ToDateTime(min), m1) < 0 ? min : DBTool.ToDateString(m1);
                                m1 = Convert.ToDateTime(min);
                                max = DateTime.Compare(Convert.ToDateTime(max), m2) > 0 ? max : DBTool.ToDateString(m2);
                                m2 = Convert.ToDateTime(max);
                            }
                        }
                        if (i + 1 == dt.Rows.Count)
                        {
                            min = DBTool.ToDateString(m1);
                            max = DBTool.ToDateString(m2);
                        }

                    }
                    // Drops the trailing comma left by the loop, so "A,B," becomes "A,B".
                    areaName = areaName.Trim(',');
                    string updateStr = string.Format("UPDATE {0} SET ", eventMaintable);
                    if (column.Contains("养护区域名称"))
                    {
                        updateStr += string.Format(" 养护区域名称 = '{0}',", QuoteSqlValue(areaName));
                    }
                    if (column.Contains("养护开始时间"))
                    {
                        updateStr += string.Format(" 养护开始时间 = '{0}',", QuoteSqlValue(min));
                    }
                    if (column.Contains("养护结束时间"))
                    {
                        updateStr += string.Format(" 养护结束时间 = '{0}',", QuoteSqlValue(max));
                    }
                    // The trailing comma is removed before the WHERE so the SET list stays valid;
                    // column is non-blank here, so at least one assignment exists.
                    updateStr = updateStr.Trim(',');
                    // Only the review row just created by the workflow call is updated.
                    updateStr += string.Format(" where 1=1 and ID = {0}", ID);
                    int ret = DatabaseHelper.Instance.ExecuteNonQuery(updateStr, out errMsg);

                }

            }

            return result;
        }
        #endregion

        #region 专车专用，批量送审
        /// <summary>
        /// 创建工单，依次执行；通知审核人审核
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="taskCodes">多个任务编码</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="stationName">站点名称</param>
        /// <param name="equipmentType">设备类型</param>
        /// <param name="partType">养护分部</param>
        /// <param name="content">送审名称</param>
        /// <param name="dateFrom">任务开始时间</param>
        /// <param name="dateTo">任务结束时间</param>
        /// <param name="taskInfo">任务内容</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">返回消息</param>
        public List<string> CarUseTasksVerifyInfo(string userID, string taskCodes, string bizName, string stationName, string equipmentType, string partType,
        string content, string dateFrom, string dateTo, string taskInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            DataRow dr;
            // Table names come from the equipment account configuration row rather than
            // MaintenanceConfigMng; a null row returns with the helper's statusCode and errMsg.
            dr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr == null)
            {
                return result;
            }
            /******从配置文件中获取键值（台账表）*******/
            string accountTable = dr["设备台账表"].ToString();
            string taskTable = dr["设备任务表"].ToString();

            //查询设备事件编号
            string eventSql = string.Format("select * from 工单事件配置表 where 业务类型='{0}' and 事件主表='设备养护审核表'", QuoteSqlValue(bizName));
            DataTable eventTable = DatabaseHelper.Instance.ExecuteDataTable(eventSql, out errMsg);
            if (eventTable == null || errMsg != "" || eventTable.Rows.Count == 0)
            {
                statusCode = "12001";
                errMsg = errMsg + errMsg + ",未配置审核事件";
                return result;
            }
            //读取设备的审核事件
            string bizCode = eventTable.Rows[0]["业务编码"].ToString(); //事件业务编码
            string bizType = eventTable.Rows[0]["业务类型"].ToString(); //事件业务类型
            string eventName = eventTable.Rows[0]["事件名称"].ToString();
            string eventMaintable = eventTable.Rows[0]["事件主表"].ToString();
            int isCreate = 1;
            EventInfoPostParam eventParam = new EventInfoPostParam();
            //基本参数
            eventParam.BizCode = bizCode;
            eventParam.TableName = eventMaintable;
            eventParam.EventName = eventName;
            //属性表参数
            FlowInfoPostParam itemParam = new FlowInfoPostParam();
            itemParam.caseInfo.UserID = Convert.ToInt32(userID);
            eventParam.DataParam = itemParam;
            //需要获取用户所管辖的站点
            List<string> stations = GetUserStations(userID, out statusCode, out errMsg);
            if(stations.Count <= 0) return result;
            // Unlike ScheduleTasksVerify, the station here is always the user's first station; no
            // preset 处理站点 lookup or cross-station clearing applies.
            string station = stations[0];
            itemParam.flowNodeMeta.Values.Add(new TableValue("坐标位置", ""));
            itemParam.flowNodeMeta.Values.Add(new TableValue("送审名称", content));
            itemParam.flowNodeMeta.Values.Add(new TableValue("审核人ID", "0"));
            itemParam.flowNodeMeta.Values.Add(new TableValue("审核人姓名", ""));
            itemParam.flowNodeMeta.Values.Add(new TableValue("是否通过", "-1"));
            itemParam.flowNodeMeta.Values.Add(new TableValue("处理站点", station));
            itemParam.flowNodeMeta.Values.Add(new TableValue("业务名称", bizName));
            List<FieldSchema> schemas = new List<FieldSchema>();
            schemas.Add(new FieldSchema("坐标位置", "文本"));
            schemas.Add(new FieldSchema("送审名称", "文本"));
            schemas.Add(new FieldSchema("审核人ID", "文本"));
            schemas.Add(new FieldSchema("审核人姓名", "文本"));
            schemas.Add(new FieldSchema("是否通过", "文本"));
            schemas.Add(new FieldSchema("处理站点", "文本"));
            schemas.Add(new FieldSchema("业务名称", "文本"));
            //获取所属流程
            string flowSql = string.Format("SELECT * FROM [工单事件流程配置表] WHERE [业务类型]='{0}' and [事件名称]='{1}'", QuoteSqlValue(bizType), QuoteSqlValue(eventName));
            DataTable flowTable = DatabaseHelper.Instance.ExecuteDataTable(flowSql, out errMsg);
            if (flowTable == null || errMsg != "" || flowTable.Rows.Count == 0)
            {
                statusCode = "31002";
                errMsg = errMsg + errMsg + ",或未配置工单事件流程配置表";
                return result;
            }
            //3. 流程名称
            string flowName = flowTable.Rows[0]["流程名称"].ToString();
            string firstNode = GetFirstNodeNameByFlowName(flowName, out statusCode, out errMsg);
            if(string.IsNullOrWhiteSpace(firstNode)) return result;
            //为任务填充基本属性，如“流程名称”，“事件名称”,“审核人”
            itemParam.caseInfo.FlowName = flowName;
            itemParam.caseInfo.NodeName = firstNode;
            itemParam.caseInfo.BizCode = eventParam.BizCode;
            itemParam.caseInfo.EventName = eventParam.EventName;
            itemParam.caseInfo.EventMainTable = eventParam.TableName;
            itemParam.caseInfo.Undertakeman = "";
            itemParam.caseInfo.Station = station;
            itemParam.caseInfo.IsCreate = isCreate;

            int re1 = 0;
            int ID;
            // Same creation step as in ScheduleTasksVerify; on failure the row with the returned
            // ID is deleted, and errMsg is always the fixed text.
            re1 = FlowMethod.WorkFlowCreateEx(out ID, out errMsg, itemParam, eventParam.TableName, schemas);
            if (re1 < 1)
            {
                string sql = string.Format("delete from {0} where ID = {1}", eventParam.TableName, ID);
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                statusCode = "51001";
                errMsg = "审核流程创建失败";
                return result;
            }
            string sqlupdate = @"UPDATE {0} SET [审核ID] = {1}, [审核状态] = '待审核', [是否送审] = 1                                
                               WHERE 1=1";
            if (!string.IsNullOrEmpty(taskCodes))
            {
                taskCodes = string.Join(",", taskCodes.Split(',').Select(a => string.Format("'{0}'", QuoteSqlValue(a))));
                sqlupdate += " and 任务编号 in ( " + taskCodes + " ) ";
            }
            else
            {
                // Without codes, tasks are reached through a four-table chain. The level 1 table
                // joins the level 2 table via PID, level 2 joins the account table via PID with
                // matching 设备类型, and the account table joins the task table via 设备ID, limited to
                // this business name.
                string table1;
                string table2;
                table1 = GetTableByLevel(bizName, 1, out statusCode, out errMsg);
                table2 = GetTableByLevel(bizName, 2, out statusCode, out errMsg);
                string sqlSelect = "SELECT t4.ID FROM {0} t1, {1} t2, {2} t3, {3} t4 WHERE t1.ID = t2.PID AND t2.ID = t3.PID AND t2.[设备类型] = t3.[设备类型] AND t3.[ID] = t4.[设备ID] AND t3.业务名称 = '{4}'";
                sqlSelect = string.Format(sqlSelect, table1, table2, accountTable, taskTable, QuoteSqlValue(bizName));
                sqlSelect += GetStationTaskCondition("", "", equipmentType, partType, "", dateTo, dateFrom, "", "", stationName, taskInfo, "");
                // Only 未审核 tasks are linked on this path; 未通过 tasks are not picked up by the
                // filter here.
                sqlupdate += " and 审核状态='未审核'";
                sqlupdate += string.Format(" and ID in({0})", sqlSelect);
            }
            // Fills {0} with the task table and {1} with the new review ID after all conditions
            // are appended.
            sqlupdate = string.Format(sqlupdate, taskTable, ID);
            DatabaseHelper.Instance.ExecuteNonQuery(sqlupdate, out errMsg);
            return result;
        }
        #endregion

        #region 批量确认完成
        /// <summary>
        /// Marks tasks 已完成. Codes come from taskCodes or, when it is blank, from tasks in state
        /// checkState (default 待确认) that match the filters. Status 110 means the filter found none.
        /// </summary>
        public List<string> ScheduleTasksConfirm(string userID, string checkState, string taskCodes, string bizName, string station,
            string area, string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo,
            string taskInfo, string cureMan, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            //获取过滤条件
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return result;
            }

            /******从配置文件中获取键值（台账表）*******/
            if (string.IsNullOrEmpty(checkState))
            {
                checkState = "待确认";
            }
            string accountTable = configMng.accountTable;
            string taskTable = configMng.taskTable;
            int isAreaShow = configMng.isAreaShow;
            //查询设备条件
            if (string.IsNullOrWhiteSpace(taskCodes))
            {          
                List<string> selectResult = new List<string>();
                
                string sqlSelect = "SELECT DISTINCT {0}.任务编号 FROM {0} JOIN {1} ON {0}.[计划ID] = {1}.ID where 1=1";
                sqlSelect = string.Format(sqlSelect, taskTable, accountTable);
                // Braces in checkState are doubled so this Format call keeps them as literal text
                // instead of reading them as placeholders.
                sqlSelect += string.Format(" and {0}.审核状态 ='" + QuoteSqlValue(checkState).Replace("{", "{{").Replace("}", "}}") + "'", taskTable);
                sqlSelect += GetEquipTaskCondition(accountTable, taskTable, userID, "",
                    dateFrom, dateTo, endDateFrom, endDateTo, "", "",
                    area, "", "", cureMan, "", taskInfo, "", "", "", "");
                DataTable eqipmentTable = DatabaseHelper.Instance.ExecuteDataTable(sqlSelect, out errMsg);
                // An empty result, a null table or any error text all end with status 110 and no
                // update.
                if (eqipmentTable == null || eqipmentTable.Rows.Count < 1 || errMsg != "")
                {
                    //设备信息未查询到，返回码110，表示没有需要完成的任务
                    statusCode = "110";
                    return result;
                }
                foreach (DataRow dr in eqipmentTable.Rows)
                {
                    string taskCode = dr["任务编号"].ToString();
                    // Skips empty codes and repeats and keeps first-seen order in the comma list
                    // built next.
                    if (!string.IsNullOrEmpty(taskCode) && !selectResult.Contains(taskCode))
                    {
                        selectResult.Add(taskCode);
                    }
                }
                taskCodes = string.Join(",", selectResult.ToArray());
            }
            // tasks keeps the raw codes, before quoting, for the final update.
            List<string> tasks = taskCodes.Split(',').ToList<string>();

            string taskCodeSql = string.Format("select 任务编号 from {0} where 1=1 ", taskTable);
            if (!string.IsNullOrEmpty(taskCodes))
            {
                taskCodes = string.Join(",", taskCodes.Split(',').Select(a => string.Format("'{0}'", QuoteSqlValue(a))));
                taskCodeSql = taskCodeSql + " and 任务编号 in ( " + taskCodes + " ) ";
            }

            DataTable tableresult = DatabaseHelper.Instance.ExecuteDataTable(taskCodeSql);
            if (tableresult != null)
            {
                List<string> noFinish = new List<string>();

                foreach (DataRow row in tableresult.Rows)
                {
                    noFinish.Add(row["任务编号"].ToString());

                }

                if (noFinish.Count < 0)
                {
                    errMsg = "养护任务: " + String.Join(",", noFinish).Replace("'", "") + "审核状态未完成成功!";
                }
            }

            if (tasks.Count > 0)
            {
                List<string> tasksToFinish = new List<string>();
                tasksToFinish = tasks;
                // When the caller supplied taskCodes, the update applies to those codes whatever
                // their current 审核状态.
                string sqlFinish = "UPDATE {0} SET [审核状态] = '已完成' WHERE 1=1 ";
                sqlFinish = string.Format(sqlFinish, taskTable);
                sqlFinish += string.Format(" and 任务编号 in ( {0} ) ", string.Join(",", tasksToFinish.Select(a => string.Format("'{0}'", QuoteSqlValue(a)))));
                DatabaseHelper.Instance.ExecuteNonQuery(sqlFinish, out errMsg);
            }            
            return result;
        }
        #endregion

        #region 批量分派
        /// <summary>
        /// Marks tasks 已分派, logs the outcome, may add them to the stop-gas list and builds trace
        /// fences. Codes come from taskCodes or, when it is blank, from tasks with 是否存在 = 1 in the
        /// given states that match the filters.
        /// </summary>
        public List<string> ScheduleTasksDispatch(string userID, string checkState, string taskCodes, string bizName, string station,
            string area, string content, string dateFrom, string dateTo, string endDateFrom, string endDateTo,
            string taskInfo, string cureMan, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            //获取过滤条件
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return result;
            }

            /****** 读取设备配置文件 ******/
            if (string.IsNullOrEmpty(checkState))
            {
                checkState = "待分派";
            }

            // checkState may list several states: "待分派,未通过" becomes "'待分派','未通过'" for the IN
            // clause below.
            checkState = string.Join(",", checkState.Split(',').Select(a => string.Format("'{0}'", QuoteSqlValue(a))));
            string accountTable = configMng.accountTable;
            string taskTable = configMng.taskTable;
            int isAreaShow = configMng.isAreaShow;            

            //如果没有选择指定的任务，需要查询过滤条件下的任务编号
            if(taskCodes == null )
            {
                taskCodes = "";
            }
            // Leading and trailing commas are trimmed, so ",A,B," yields A and B, and a string of
            // only commas counts as empty.
            taskCodes = taskCodes.Trim(',');
            if (string.IsNullOrWhiteSpace(taskCodes))
            {
                List<string> selectResult = new List<string>();
                string sqlSelect = "SELECT DISTINCT {0}.任务编号 FROM {0} JOIN {1} ON {0}.[计划ID] = {1}.ID where 1=1 and {0}.是否存在=1";
                sqlSelect = string.Format(sqlSelect, taskTable, accountTable);
                sqlSelect = sqlSelect + " and " + taskTable + @".审核状态  in (" + checkState + ")";  
                sqlSelect += GetEquipTaskCondition(accountTable, taskTable, userID, "",
                    dateFrom, dateTo, endDateFrom, endDateTo, "", "",
                    area, "", "", cureMan, "", taskInfo, "", "", "", "");
                DataTable eqipmentTable = DatabaseHelper.Instance.ExecuteDataTable(sqlSelect, out errMsg);
                // Unlike the confirm path, an empty result does not stop here; taskCodes stays
                // empty and status 120 is reported below.
                if (eqipmentTable == null || errMsg != "")
                {
                    //设备信息未查询到，返回码110，表示没有需要派发的任务
                    statusCode = "110";
                    return result;
                }
                foreach (DataRow dr in eqipmentTable.Rows)
                {
                    string taskCode = dr["任务编号"].ToString();
                    if (!string.IsNullOrEmpty(taskCode) && !selectResult.Contains(taskCode))
                    {
                        selectResult.Add(taskCode);
                    }
                }
                if (selectResult.Count > 0)
                {
                    taskCodes = string.Join(",", selectResult);    
                }                
            }
            List<string> tasks = new List<string>();
            if(!string.IsNullOrWhiteSpace(taskCodes))
            {
                tasks = taskCodes.Split(',').ToList<string>();
            }

            // 120 means neither the caller nor the filter supplied any task.
            if(tasks.Count == 0)
            {
                statusCode = "120";
                errMsg = "没有需要派发的任务";
                return result;
            }
            //派发，修改状态
            string taskCodeReplace = string.Join(",",tasks.Select(a => string.Format("'{0}'", QuoteSqlValue(a))));

            // Only tasks that already have a 任务养护人 change state. Listed tasks without one stay as
            // they were, yet are still named in the log and still get trace fences below.
            string sql = "UPDATE {0} SET [审核状态] = '已分派' WHERE (任务养护人 is not null and 任务养护人 != '')";
            sql = string.Format(sql, taskTable);
            sql += string.Format(" and 任务编号 in ( {0} ) ", taskCodeReplace);
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // The log entry records success or failure by whether the update left error text; both
            // entries name the full requested list.
            if (string.IsNullOrEmpty(errMsg))
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, bizName + "批量派发", "ScheduleTasksDispatch", 1, "派发成功", "用户【" + userID + "】批量派发了任务【" + taskCodeReplace + "】", DBTool.GetClientIP());
            }
            else
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, bizName + "批量派发", "ScheduleTasksDispatch", 1, "派发失败", "用户【" + userID + "】批量派发了任务【" + taskCodeReplace + "】", DBTool.GetClientIP());
            }

            //是否添加到停气列表
            string sql_splv = string.Format("select 添加到停气列表 from [设备养护配置表] where 业务名称 = '{0}'", QuoteSqlValue(bizName));
            if (DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql_splv)) == "1")
            {
                this.ImportStopGasTask(bizName, accountTable, taskTable, taskCodeReplace);
            }
            //派发之后生成轨迹围栏
            string sql2 = "select ID from " + taskTable + " where 任务编号 in (" + taskCodeReplace + ")";
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql2);
            if (dataTable != null)
            {
                List<string> dataList = new List<string>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    dataList.Add(DBTool.ToString(dr["ID"]));
                }
                if (dataList.Count > 0)
                {
                    DeviceMaintanceUtils.CreateMaintanceTraceFence(string.Join(",", dataList), taskTable, accountTable);
                }
            }
            return result;

        }
        #endregion

        #region 专车专用，批量分派
        /// <summary>
        /// Dispatch variant for 专车 tasks. Codes come from taskCodes or, when it is blank, from the
        /// four-table chain limited to 待分派. Tasks without a maintainer are reported in errMsg
        /// instead of being dispatched.
        /// </summary>
        public List<string> CarUseTaskInfoDispatch(string userID, string taskCodes, string bizName, string stationName, string equipmentType, string partType,
        string content, string dateFrom, string dateTo, string taskInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            DataRow dr;                   
            dr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr == null)
            {
                return result;
            }
            /******从配置文件中获取键值（台账表）*******/            
            string accountTable = dr["设备台账表"].ToString();
            string taskTable = dr["设备任务表"].ToString();
            if (string.IsNullOrWhiteSpace(taskCodes))
            {
                List<string> selectResult = new List<string>();
                string table1;
                string table2;
                // Level tables are resolved by business name, the same way as in
                // CarUseTasksVerifyInfo.
                table1 = GetTableByLevel(bizName, 1, out statusCode, out errMsg);
                table2 = GetTableByLevel(bizName, 2, out statusCode, out errMsg);
                string sqlSelect = @"SELECT t4.任务编号 FROM {0} t1, {1} t2, {2} t3, {3} t4 WHERE t1.ID = t2.PID AND t2.ID = t3.PID AND t2.[设备类型] = t3.[设备类型] AND t3.[ID] = t4.[设备ID] AND t3.业务名称 = '{4}'";
                sqlSelect = string.Format(sqlSelect, table1, table2, accountTable, taskTable, QuoteSqlValue(bizName));
                sqlSelect +=  " and t4.审核状态='待分派'";
                sqlSelect += GetStationTaskCondition("","",equipmentType, partType, "", dateTo, dateFrom, "", "", stationName, taskInfo, "");
                DataTable eqipmentTable = DatabaseHelper.Instance.ExecuteDataTable(sqlSelect, out errMsg);
                if (eqipmentTable == null || errMsg != "")
                {
                    //设备信息未查询到，返回码110，表示没有需要派发的任务
                    statusCode = "110";
                    return result;
                }
                foreach (DataRow dr2 in eqipmentTable.Rows)
                {
                    string taskCode = dr2["任务编号"].ToString();
                    if (!string.IsNullOrEmpty(taskCode) && !selectResult.Contains(taskCode))
                    {
                        selectResult.Add(taskCode);
                    }
                }
                taskCodes = string.Join(",", selectResult.ToArray());
            }
            List<string> tasks = taskCodes.Split(',').ToList<string>();
            // Finds listed tasks whose 任务养护人 is null or empty; they cannot be dispatched and are
            // named in errMsg. Example: with codes A and B, where only B lacks a maintainer,
            // errMsg becomes "养护任务: B未分派成功!" and only A becomes 已分派.
            string taskCodeSql = string.Format("select 任务编号 from {0} where 1=1 and ( 任务养护人 is null or len(任务养护人) < 1 ) ", taskTable);
            if (!string.IsNullOrEmpty(taskCodes))
            {
                taskCodes = string.Join(",", taskCodes.Split(',').Select(a => string.Format("'{0}'", QuoteSqlValue(a))));
                taskCodeSql = taskCodeSql + " and 任务编号 in ( " + taskCodes + " ) ";
            }
            DataTable tableresult = DatabaseHelper.Instance.ExecuteDataTable(taskCodeSql);
            if (tableresult != null)
            {
                List<string> noFinish = new List<string>();

                foreach (DataRow row in tableresult.Rows)
                {
                    noFinish.Add(row["任务编号"].ToString());

                }
                if (noFinish.Count > 0)
                {
                    errMsg = "养护任务: " + String.Join(",", noFinish).Replace("'", "") + "未分派成功!";
                }
            }
            if (tasks.Count > 0)
            {
                List<string> tasksToFinish = new List<string>();
                tasksToFinish = tasks;
                string sqlFinish = @"UPDATE {0} SET [审核状态] = '已分派'                               
                                 WHERE 1=1 and (任务养护人 is not null and 任务养护人 != '')";
                sqlFinish = string.Format(sqlFinish, taskTable);
                sqlFinish += string.Format(" and 任务编号 in ( {0} ) ", string.Join(",", tasksToFinish.Select(a => string.Format("'{0}'", QuoteSqlValue(a)))));
                // The update's error text goes to a separate variable and is appended, so the
                // missing-maintainer message above is kept.
                DatabaseHelper.Instance.ExecuteNonQuery(sqlFinish, out string finishErr);
                errMsg += finishErr;
            }            
            return result;
        }
        #endregion
    }
}
