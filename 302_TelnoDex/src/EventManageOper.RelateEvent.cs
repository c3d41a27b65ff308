/*
 * Finds events linked to a given event through 工单事件关联表 in either direction, links an event record
 * to a task, and copies field values from the task's source records into that event. It also
 * supplies lookups for reporting groups, two-level event type trees and a user's in-progress case
 * list. All data access goes through DatabaseHelper.Instance with SQL built from strings, and text
 * values pass through EscapeSql before they are placed between single quotes. RelateEventToTask
 * writes the link row and then calls SyncMainInfo2Son. That method finds the source table or
 * tables, uses GetSameFields to pick shared columns that are not in its system list, and hands the
 * latest source row to SourceTabel2TargetTable, which fills empty event columns and may push them
 * to the workflow case. Lookup methods report problems through their statusCode and errMsg out
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Robot;
using CityServer.Lawer;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.EgovInterface;

using TelnoDex;
using TelnoDex.Utils;
using TelnoDex.Model;

using CityServer.LogManager;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;

namespace TelnoDex
{
    public partial class EventManageOper
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. A null value stays null, and string.Format renders it as empty
        /// text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the child events of the parent given by name and code, using two round trips.
        /// The first reads the link rows; the second is one UNION ALL query over each child's main
        /// table, which reads that child's current code, name and state. Status 11001 means missing
        /// input, 11002 means the link query failed and 11003 means the union query failed.
        /// </summary>
        public List<EventItem> GetRelateEventsCollection(string userID, string eventCode,
                                                         string eventName, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<EventItem> Res = new List<EventItem>();
            // Both values are required because the link lookup matches on the name and code
            // columns together.
            if (string.IsNullOrWhiteSpace(eventCode) || string.IsNullOrWhiteSpace(eventName))
            {
                statusCode = "11001";
                errMsg = "事件名称和事件编号不能为空";
                return Res;
            }

            // Only link rows that name a child main table are kept, because each kept row becomes
            // one SELECT against that table below.
            string sql = string.Format("select * from 工单事件关联表 where 1=1 " +
                                            "and 父事件名称='{0}' and 父事件编号='{1}' " +
                                            "and (子事件编号!='' or 子事件编号 is not null) " +
                                            "and (子事件主表!='' and 子事件主表 is not null)",
                                        EscapeSql(eventName), EscapeSql(eventCode));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any text in errMsg counts as failure, even when a table came back.
            if (dt == null || errMsg != "")
            {
                statusCode = "11002";
                errMsg = errMsg + "或sql错误";
                return Res;
            }
            // The variable is reused to collect the union query; it stays empty when there are no
            // link rows, which leads to the early return below.
            sql = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string childEventCode = dt.Rows[i]["子事件编号"].ToString();
                string childEventTable = dt.Rows[i]["子事件主表"].ToString();
                // Each branch reads from the child's own main table and adds that table name as
                // the literal column 事件主表, so callers know where each row came from. All branches
                // return the same four columns, which UNION ALL needs.
                sql += string.Format("select 事件编号,'{0}' 事件主表,事件名称,事件状态 from {0} where 事件编号='{1}'", childEventTable, EscapeSql(childEventCode));
                // The separator goes only between branches, so three link rows give three SELECTs
                // joined by two " union all ".
                if (i < dt.Rows.Count - 1)
                {
                    sql += " union all ";
                }
            }
            // No link rows means an empty list with an empty status, which is treated as a
            // successful empty result.
            if (string.IsNullOrEmpty(sql))
            {
                return Res;
            }
            DataTable dtCase = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtCase == null || errMsg != "")
            {
                statusCode = "11003";
                errMsg = errMsg + "联合查询事件信息错误";
                return Res;
            }
            // A link row whose child code is no longer in its table yields no row here, so the
            // result can be shorter than the number of links.
            foreach (DataRow dr in dtCase.Rows)
            {
                EventItem info = new EventItem();
                info.EventCode = DBTool.ToString(dr["事件编号"]);
                info.EventName = DBTool.ToString(dr["事件名称"]);
                info.EventMainTable = DBTool.ToString(dr["事件主表"]);
                info.EventState = DBTool.ToString(dr["事件状态"]);
                Res.Add(info);
            }
            return Res;
        }

        /// <summary>
        /// Mirrors GetRelateEventsCollection with the parent and child columns swapped: it returns
        /// the parents of the given child event, with the same status codes and the same two-step
        /// query.
        /// </summary>
        public List<EventItem> GetRelateParentEventsCollection(string userID, string eventCode,
                                                        string eventName, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<EventItem> Res = new List<EventItem>();
            if (string.IsNullOrWhiteSpace(eventCode) || string.IsNullOrWhiteSpace(eventName))
            {
                statusCode = "11001";
                errMsg = "事件名称和事件编号不能为空";
                return Res;
            }

            string sql = string.Format("select * from 工单事件关联表 where 1=1 " +
                                            "and 子事件名称='{0}' and 子事件编号='{1}' " +
                                            "and (父事件编号!='' or 父事件编号 is not null) " +
                                            "and (父事件主表!='' and 父事件主表 is not null)",
                                        EscapeSql(eventName), EscapeSql(eventCode));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "11002";
                errMsg = errMsg + "或sql错误";
                return Res;
            }
            sql = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string fatherEventCode = dt.Rows[i]["父事件编号"].ToString();
                string fatherEventTable = dt.Rows[i]["父事件主表"].ToString();
                // Each parent becomes one branch that reads from its own main table, and the table
                // name is added as the 事件主表 column.
                sql += string.Format("select 事件编号,'{0}' 事件主表,事件名称,事件状态 from {0} where 事件编号='{1}'", fatherEventTable, EscapeSql(fatherEventCode));
                if (i < dt.Rows.Count - 1)
                {
                    sql += " union all ";
                }
            }
            if (string.IsNullOrEmpty(sql))
            {
                return Res;
            }
            DataTable dtCase = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtCase == null || errMsg != "")
            {
                statusCode = "11003";
                errMsg = errMsg + "联合查询事件信息错误";
                return Res;
            }
            foreach (DataRow dr in dtCase.Rows)
            {
                EventItem info = new EventItem();
                info.EventCode = DBTool.ToString(dr["事件编号"]);
                info.EventName = DBTool.ToString(dr["事件名称"]);
                info.EventMainTable = DBTool.ToString(dr["事件主表"]);
                info.EventState = DBTool.ToString(dr["事件状态"]);
                Res.Add(info);
            }
            return Res;
        }

        /// <summary>
        /// Resolves the event's code from its table row ID, stores the task–event link, marks 隐患
        /// for 隐患上报 events, and then copies task data into the event. It returns the row count of
        /// the link insert, or 0 on any failure with statusCode and errMsg set. "0000" means
        /// success.
        /// </summary>
        public static int RelateEventToTask(string bizType, string taskCode, string eventName,
                                            string eventTable, int eventID, int reporterId, string taskSource,
                                            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // eventID must be positive because it is used as a row ID. eventTable may be blank,
            // since it can be read from configuration below.
            if (string.IsNullOrEmpty(bizType) ||
                string.IsNullOrEmpty(taskCode) ||
                string.IsNullOrEmpty(eventName) ||
                eventID <= 0)
            {
                statusCode = "4001";
                errMsg = "EX4001：业务类型或者事件类型为空，请检查参数";
                return 0;
            }
            // As a fallback, 工单事件配置表 gives the main table for the event name.
            if (string.IsNullOrWhiteSpace(eventTable))
            {
                eventTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(
                                 string.Format(@"select 事件主表 from 工单事件配置表 where 事件名称 = '{0}'", EscapeSql(eventName)), out errMsg));
            }
            // This check also catches an empty result from the configuration lookup.
            if (string.IsNullOrWhiteSpace(eventTable))
            {
                statusCode = "3001";
                errMsg = "EX3001：无法查询到该事件的事件信息，请检查配置";
                return 0;
            }
            // The link table stores the event code rather than the row ID, so the code is read
            // from the event's main table.
            string sql = string.Format("select 事件编号 from {0} where ID = {1}", QuoteIdentifier(eventTable), eventID);
            string eventCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            if (errMsg != "" || string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "3001";
                errMsg = "EX3001：无法查询到该事件的事件信息，请检查配置" + errMsg;
                return 0;
            }
            // The two columns are added on demand (int and varchar(50)) so that the insert below
            // can name them even in link tables created without them.
            if (!DatabaseHelper.Instance.ExistColumn("工单事件工单关联表", "上报用户ID", out errMsg))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { "工单事件工单关联表" }, new string[] { "上报用户ID" }, new string[] { "int" }, ref errMsg);
            }
            if (!DatabaseHelper.Instance.ExistColumn("工单事件工单关联表", "关联任务来源", out errMsg))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { "工单事件工单关联表" }, new string[] { "关联任务来源" }, new string[] { "varchar(50)" }, ref errMsg);
            }
            // reporterId is an int and goes in unquoted; getdate() stamps the database server's
            // time.
            sql = string.Format(@"insert into 工单事件工单关联表 (业务类型,事件名称,事件编号,任务编号,上报用户ID,关联任务来源,上报时间) values ('{0}','{1}','{2}','{3}',{4},'{5}',getdate())",
                EscapeSql(bizType), EscapeSql(eventName), EscapeSql(eventCode), EscapeSql(taskCode), reporterId, EscapeSql(taskSource));
            int res = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // A zero row count or any message counts as failure. The later steps run only after
            // the link row exists.
            if (res == 0 || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX：任务与事件的关系上报失败，请检查配置";
                return 0;
            }
            // For 隐患上报, sets 隐患 to '有' on the 工商户安检任务表 rows joined to this event code through the
            // link table. The step is skipped when that table or column is absent, and its result
            // is not checked.
            if (eventName == "隐患上报")
            {
                if (DatabaseHelper.Instance.ExistTable("工商户安检任务表", out errMsg) &&
                    DatabaseHelper.Instance.ExistColumn("工商户安检任务表", "隐患", out errMsg))
                {
                    sql = string.Format(@"update 工商户安检任务表 set 隐患 = '有' from 工商户安检任务表,工单事件工单关联表
                     where 工商户安检任务表.任务编号 = 工单事件工单关联表.任务编号 and 工单事件工单关联表.事件名称 = '隐患上报' and 工单事件工单关联表.事件编号 = '{0}'", EscapeSql(eventCode));
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);
                }
            }
            // Exceptions during the sync are caught and ignored, so they never change the return
            // value once the link has been written.
            try
            {
                SyncMainInfo2Son(taskSource, taskCode, eventTable, eventCode, bizType, eventName);
            }
            catch
            { }
            return res;
        }
        /// <summary>
        /// 主工单字段同步到子事件
        /// </summary>
        public static void SyncMainInfo2Son(string taskSource,string mainTaskCode, string sonEventTable,string sonEventCode, string bizType, string eventName)
        {
            // Columns that are never copied from source to event, even when both tables have them,
            // so the event keeps its own ID, codes, state and reporting values.
            List<string> sysFields = new List<string> { "ID", "工单编号", "事件编号", "事件名称", "事件状态", "处理站点", "是否删除", "是否置顶", "更新时间",
                "更新状态", "上报人名称", "上报人部门", "上报时间","坐标位置", "上报站点" };
            // taskSource decides where the source record comes from. 巡检任务 copies nothing, 养护任务
            // uses the device maintenance configuration, and any other value is treated as a flow
            // name.
            switch (taskSource)
            {
                case "巡检任务":
                    return;
                case "养护任务":
                    // The configuration must give exactly one row for the business type. Zero rows
                    // means no sync; more than one is logged as ambiguous and skipped.
                    string ss = "select * from [设备养护配置表] where [业务名称]='" + EscapeSql(bizType) + "'";
                    DataTable dtMaintain = DatabaseHelper.Instance.ExecuteDataTable(ss);
                    if (dtMaintain == null || dtMaintain.Rows.Count == 0)
                    {
                        return ;
                    }
                    if (dtMaintain.Rows.Count>1)
                    {
                        Logger.Append(DateTime.Now, "同步子流程不明确", "SyncMainInfo2Son", 1, "同步子流程不明确", ss, DBTool.GetClientIP());
                        return ;
                    }
                    DataRow dataM = dtMaintain.Rows[0];
                    string devTable = DBTool.ToString(dataM["设备台账表"]);
                    string tasktable = DBTool.ToString(dataM["设备任务表"]);
                    // Joins the task table to the device ledger on 计划ID = ID, so the device record
                    // behind the task is the source of the copied values.
                    string sql = "select T1.*  from " + tasktable + " T join "+ devTable + @" T1 on T.计划ID=T1.ID
                                            where T.任务编号='" + EscapeSql(mainTaskCode) + "'";
                    DataTable dtMain = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (dtMain == null || dtMain.Rows.Count == 0)
                    {
                        return;
                    }
                    // When several rows match, the last one returned is used; without ORDER BY,
                    // the database decides that order.
                    DataRow dataMain = dtMain.Rows[dtMain.Rows.Count - 1];

                    List<string> SameFieds = GetSameFields(devTable, sonEventTable, sysFields);
                    if (SameFieds == null || SameFieds.Count == 0)
                    {
                        return;
                    }
                    SourceTabel2TargetTable(dataMain, SameFieds, sonEventTable, sonEventCode, eventName);
                    break;
                default:
                    // Every distinct table configured for the flow is tried, and each one that has
                    // a row for the work order code is synced in turn. The target is re-read on
                    // each call, so a later table can only fill fields that earlier tables left
                    // empty.
                    string s = @"select distinct 表名 from [工单流程节点配置表]
                                         where 流程名称='" + EscapeSql(taskSource) + "'";
                    DataTable dtMaint = DatabaseHelper.Instance.ExecuteDataTable(s);
                    if (dtMaint == null || dtMaint.Rows.Count == 0)
                    {
                        return ;
                    }
                    foreach (DataRow dr in dtMaint.Rows)
                    {
                        string mainTableName = DBTool.ToString(dr["表名"]);
                        string sqlMain = "select * from " + mainTableName + " where 工单编号='" + EscapeSql(mainTaskCode) + "'";
                        DataTable dtMaintMain = DatabaseHelper.Instance.ExecuteDataTable(sqlMain);
                        if (dtMaintMain == null || dtMaintMain.Rows.Count == 0)
                        {
                            continue;
                        }
                        // As in the maintenance branch, the last returned row is taken as the
                        // source.
                        DataRow dataMaintMsin = dtMaintMain.Rows[dtMaintMain.Rows.Count - 1];
                        List<string> sameField = GetSameFields(mainTableName, sonEventTable, sysFields);
                        if (sameField == null || sameField.Count == 0)
                        {
                            continue;
                        }
                        SourceTabel2TargetTable(dataMaintMsin, sameField, sonEventTable, sonEventCode,eventName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies into the target event row only the fields that are blank there and non-blank in
        /// the source, so existing values are never overwritten. If configuration allows, it then
        /// pushes those same values into the event's workflow case.
        /// </summary>
        public static void SourceTabel2TargetTable(DataRow data0, List<string> sameFields,
                                                    string targetT, string keyVal, string eventName)
        {
            string sqlT = "select * from " + targetT + " where 事件编号='" + EscapeSql(keyVal) + "'";
            DataTable dtT = DatabaseHelper.Instance.ExecuteDataTable(sqlT);
            if (dtT == null || dtT.Rows.Count == 0)
            {
                return;
            }
            // Only the first row with this code is compared; the update below applies to every row
            // with that code.
            DataRow dataT = dtT.Rows[0];
            List<string> needUpdateFields = new List<string>();
            List<string> needUpdateValues = new List<string>();
            List<string> needUpInfo = new List<string>();
            // For example, source A="x", B="" and target A="", B="y" give an update of A only.
            // Fields filled on both sides are skipped.
            foreach (string sf in sameFields)
            {
                string val = DBTool.ToString(data0[sf]);
                if (string.IsNullOrWhiteSpace(val))
                {
                    continue;
                }
                string targetVal = DBTool.ToString(dataT[sf]);
                if (!string.IsNullOrWhiteSpace(targetVal))
                {
                    continue;
                }
                // Three parallel lists stay in step: the names and raw values feed the workflow
                // sync, and the escaped assignments feed the SQL update.
                needUpdateFields.Add(sf);
                needUpdateValues.Add(val);
                needUpInfo.Add(sf + "='" + EscapeSql(val) + "'");
            }
            if (needUpInfo.Count == 0)
            {
                return;
            }
            // The update's result is not checked; the workflow step below runs either way.
            string upSql = "update " + targetT + " set " + string.Join(",", needUpInfo) + " where 事件编号='" + EscapeSql(keyVal) + "'";
            DatabaseHelper.Instance.ExecuteNonQuery(upSql);

            // Workflow propagation happens only when three things hold: the field configuration
            // for the target table has rows with 同步到事件 = 2, the event configuration's 是否发起 is 2,
            // and exactly one 工单流程状态表 row exists for the event.
            string sqlTableInfo = @"select * FROM [工单表字段配置表]
                                    where 表名 ='" + EscapeSql(targetT) + "' and[同步到事件] = 2 ";
            DataTable dtTableBz = DatabaseHelper.Instance.ExecuteDataTable(sqlTableInfo);
            if (dtTableBz == null || dtTableBz.Rows.Count == 0)
            {
                return;
            }
            string s = "select 是否发起 from[工单事件配置表] where 事件名称 = '" + EscapeSql(eventName) + "'";
            int createStatus = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(s));
            if (createStatus != 2)
            {
                return;
            }
            string s2 = "select * from [工单流程状态表] where 事件编号='"+ EscapeSql(keyVal) + "'";
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(s2);
            // Zero or several flow status rows mean no propagation.
            if (dt1==null||dt1.Rows.Count!=1)
            {
                return;
            }
            DataRow data1 = dt1.Rows[0];
            string flowName = DBTool.ToString(data1["流程名称"]);
            string caseNo = DBTool.ToString(data1["工单编号"]);
            // Finds the node with 节点类型=1 in the flow row with 流程状态=1. Its name, together with the
            // flow name and case number, identifies the case to sync.
            string stSql = @" select 节点名称 from [FLOWNODE] 
                                     where 节点类型=1 and 流程ID =
                                     (select 流程ID from [FLOWCTRLTBL] where 流程名称='"+ EscapeSql(flowName) + "' and 流程状态=1 )";
            string stepName= DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(stSql));
            FlowInfoPostParam flowInfo = new FlowInfoPostParam();
            flowInfo.caseInfo.FlowName = flowName;
            flowInfo.caseInfo.NodeName = stepName;
            flowInfo.caseInfo.CaseNo = caseNo;

            List<FieldSchema> fieldSchemas = new List<FieldSchema>();
            for (int i = 0; i < needUpdateFields.Count; i++)
            {
                string fieldName = needUpdateFields[i];
                string fieldVal = needUpdateValues[i];
                // Only updated fields listed in the field configuration become schema entries,
                // typed by 形态. Each value is added at the same position as its schema entry.
                DataRow[] dtRows = dtTableBz.Select("字段名='" + fieldName + "'");
                if (dtRows == null || dtRows.Length == 0)
                {
                    continue;
                }
                string fieldType = DBTool.ToString(dtRows[0]["形态"]);
                FieldSchema fieldSchema = new FieldSchema(fieldName, fieldType);
                fieldSchema.IsSync = 2;
                fieldSchemas.Add(fieldSchema);
                TableValue tableValue = new TableValue(fieldName, fieldVal);
                flowInfo.flowNodeMeta.Values.Add(tableValue);
            }
            // When no updated field is configured for sync, Sync2OhterCase is not called.
            if (fieldSchemas.Count == 0)
            {
                return;
            }
            FlowMethod.Sync2OhterCase(flowInfo, fieldSchemas);
        }

        /// <summary>
        /// 获取两个表相同的字段
        /// </summary>
        public static List<string> GetSameFields(string table1, string table2, List<string> sysFields)
        {
            List<string> SameFields = new List<string>();
            // Reads column names from SQL Server's sys.columns through OBJECT_ID. An unknown table
            // gives zero rows and therefore an empty result.
            string sql = @"SELECT  name FROM sys.columns
                                        WHERE object_id = OBJECT_ID(N'"+EscapeSql(table1)+"')";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt==null||dt.Rows.Count==0)
            {
                return SameFields;
            }
            string sql2 = @"SELECT  name FROM sys.columns
                                        WHERE object_id = OBJECT_ID(N'" + EscapeSql(table2) + "')";
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql2);
            if (dt2 == null || dt2.Rows.Count == 0)
            {
                return SameFields;
            }
            // The result keeps table1's column order. For example, table1 {ID, 地址, 电话} and table2
            // {ID, 地址} give {地址}, because ID is a system field.
            foreach (DataRow dr in dt.Rows)
            {
                string xname = DBTool.ToString(dr["name"]);
                DataRow [] drs = dt2.Select("name='"+ xname + "'");
                if (drs == null||drs.Length==0)
                {
                    continue;
                }
                if (sysFields.Contains(xname))
                {
                    continue;
                }
                SameFields.Add(xname);
            }
            return SameFields;
        }

        /// <summary>
        /// Returns the distinct names of groups with 类型 = 1 that have at least one user role
        /// assignment, skipping empty names. No rows or a failed query gives status 1005, an error
        /// message and an empty list.
        /// </summary>
        public List<string> GetReportDeptList(out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> Res = new List<string>();
            string sql = string.Format(@"select  distinct FLOW_GROUPS.名称 from 
                                                        FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                                                        where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                                        and FLOW_GROUPS.类型 = 1 ");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string sitionName = "";
                    sitionName = dr["名称"].ToString();
                    if (!string.IsNullOrEmpty(sitionName))
                    {
                        Res.Add(sitionName);
                    }
                }
            }
            else
            {
                statusCode = "1005";
                errMsg = "无法查询到数据，请检查数据库";
            }
            return Res;
        }
        /// <summary>
        /// Builds a two-level tree from two dictionaries. Each parent item becomes a node, and its
        /// children are the child-dictionary items whose NODENAME equals the parent's NODENAME.
        /// Status "0" means success; on an exception the status is "-1" with the message, and getMe
        /// is left unset.
        /// </summary>
        public static Results<EventType> GetEventType(string pName, string cName)
        {
            Results<EventType> res = new Results<EventType>();
            res.say.statusCode = "0";
            try
            {
                List<DataDict> pItems = WorkFlowSupport.GetSysDictionary(pName);
                List<DataDict> cItems = WorkFlowSupport.GetSysDictionary(cName);
                List<EventType> typeInfos = new List<EventType>();
                for (int i = 0; i < pItems.Count; i++)
                {
                    DataDict dictp = pItems[i];
                    EventType typeInfo = new EventType();
                    typeInfo.NODEID = dictp.NODEID.ToString();
                    typeInfo.NODENNAME = dictp.NODENAME;
                    typeInfo.ORDERID = dictp.ORDERID;
                    typeInfo.SubItem = new List<EventType>();
                    for (int j = 0; j < cItems.Count; j++)
                    {
                        DataDict dictc = cItems[j];
                        // A child matches through its NODENAME and shows its NODEVALUE. For
                        // example, a parent with NODENAME "A" gets a child with NODENAME "A" and
                        // NODEVALUE "A1" as the sub-item "A1".
                        if (dictp.NODENAME == dictc.NODENAME)
                        {
                            EventType typeInfo2 = new EventType();
                            typeInfo2.NODEID = dictc.NODEID.ToString();
                            typeInfo2.NODENNAME = dictc.NODEVALUE;
                            typeInfo2.ORDERID = dictc.ORDERID;
                            typeInfo.SubItem.Add(typeInfo2);
                        }
                    }
                    typeInfos.Add(typeInfo);
                }
                res.getMe = typeInfos;
            }
            catch (Exception ex)
            {
                res.say.statusCode = "-1";
                res.say.errMsg = ex.Message;
                return res;
            }
            return res;
        }


        /// <summary>
        /// Forwards to the other overload with the arguments reordered: nodeName comes first,
        /// caseStatus comes before flowName and sysType comes last. Positions must match when this
        /// call is changed.
        /// </summary>
        public List<CaseItem> GetCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState,
            string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo,
            string isReaded, string isFav, out int totalNum, out string statusCode, out string errMsg,
            string caseStatus = "")
        {
            return GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction,
                 businessType, operType, eventState,
                 caseStatus, flowName, eventInfo, dateFrom, dateTo,
                 isReaded, isFav,
                 out totalNum, out statusCode, out errMsg, sysType);
        }

        /// <summary>
        /// Lists the user's in-progress cases for a flow and node, optionally sorted, without
        /// paging; totalNum stays 0. A failed query returns null rather than an empty list.
        /// </summary>
        public List<CaseItem> GetCurrentUserDoingBoxSimple(string userID, string flowName, string nodeName,
            string sortField, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> Res = new List<CaseItem>();
            string sql = EventMethod.GetDoingBoxSqlByNodeName(userID, "", "", "", "", flowName, "", "", "", nodeName, "", "");
            if (!string.IsNullOrWhiteSpace(sortField))
            {
                // direction is trimmed and compared case-insensitively; anything other than asc or
                // desc becomes desc. The base query is wrapped as a subquery so that ORDER BY
                // applies to its output columns.
                if (string.IsNullOrWhiteSpace(direction) ||
                    (!direction.Trim().Equals("asc", StringComparison.OrdinalIgnoreCase) &&
                     !direction.Trim().Equals("desc", StringComparison.OrdinalIgnoreCase)))
                {
                    direction = "desc";
                }
                sql = "select * from (" + sql + ") t order by " + QuoteIdentifier(sortField) + " " + direction;
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Caches the summary field names by event name, so GetSummaryFieldName runs once per
            // distinct event name rather than once per row.
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseItem info = new CaseItem();
                info.CaseNo = DBTool.ToString(dr["案件编号"]);
                info.EventCode = DBTool.ToString(dr["事件编号"]);
                info.EventName = DBTool.ToString(dr["事件名称"]);
                info.EventState = DBTool.ToString(dr["事件状态"]);
                info.Station = DBTool.ToString(dr["处理站点"]);
                info.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                info.ReporterName = DBTool.ToString(dr["上报人名称"]);
                info.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                info.StepID = DBTool.ToString(dr["ID0"]);
                info.FlowName = DBTool.ToString(dr["流程名称"]);
                info.FlowID = DBTool.ToString(dr["流程ID"]);
                info.ActiveID = DBTool.ToString(dr["活动ID"]);
                info.XY = DBTool.ToString(dr["坐标位置"]);
                info.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                info.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                string isArrive = Convert.ToString(dt.Rows[i]["是否已到位"]);
                // A blank 是否已到位 counts as 0. "-1" leaves IsArrive at its default, "1" gives 1 and
                // any other value gives 0. The feedback flag below follows the same rule.
                if (string.IsNullOrEmpty(isArrive)) isArrive = "0";
                if (isArrive != "-1") info.IsArrive = (isArrive == "1" ? 1 : 0);
                string isFeedback = Convert.ToString(dt.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(isFeedback)) isFeedback = "0";
                if (isFeedback != "-1") info.IsFeedback = (isFeedback == "1" ? 1 : 0);
                // Makes one workflow call per row. NextNodeID is the first next node's ID, or "0"
                // when there is none.
                MelveTec.WorkFlowModel.Entity.MwFlowNode[] nodes = FlowManage.GetNextActives(Convert.ToInt64(info.ActiveID));
                info.NextNodeID = (nodes == null || nodes.Length == 0) ? "0" : nodes[0].ID.ToString();
                info.ActiveName = DBTool.ToString(dr["活动名称"]);
                info.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                info.UnderTakeManID = DBTool.ToString(dr["承办人ID"]);
                info.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                info.PreUnderTakeMan = DBTool.ToString(dr["前承办人"]);
                info.Direction = DBTool.ToString(dr["移交方向"]);
                info.Opinion = DBTool.ToString(dr["承办意见"]);
                info.BusinessType = DBTool.ToString(dr["业务类型"]);
                info.IsFav = DBTool.ToInt(dr["关注"]);
                // A positive 工单是否反馈 sets IsFeedback to 1, whatever the earlier flag said.
                if (DBTool.ToInt(dr["工单是否反馈"]) > 0) info.IsFeedback = 1;
                info.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(info.FlowName, info.ActiveName));
                List<string> summaryFields;
                if (!dict.ContainsKey(info.EventName))
                {
                    summaryFields = EventMethod.GetSummaryFieldName(info.BusinessType, info.EventName, "");
                    dict.Add(info.EventName, summaryFields);
                }
                else
                {
                    summaryFields = dict[info.EventName];
                }
                // The first cached entry is a comma-separated list of field names, and position j
                // matches column 摘要j. For example, "地址,电话" maps to 摘要0 and 摘要1.
                string[] fieldName = summaryFields[0].Split(',');
                for (int j = 0; j < fieldName.Length; j++)
                {
                    if (string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        continue;
                    }
                    // Summary joins non-blank values with " — ", while SummaryDetail pairs each
                    // name and value as name：value followed by &emsp;.
                    info.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                    CaseItem caseT = info;
                    caseT.SummaryDetail += fieldName[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                // "&emsp;" is six characters long, so a tail of length 6 from the last '&' is a
                // trailing separator and is removed. For example, "地址：X&emsp;" becomes "地址：X".
                var liIndex = info.SummaryDetail.Trim().LastIndexOf('&');
                if (liIndex >= 0)
                {
                    if (info.SummaryDetail.Trim().Substring(liIndex).Length == 6)
                    {
                        info.SummaryDetail = info.SummaryDetail.Remove(liIndex).Trim();
                    }
                }

                // After trimming, a '—' at the very end is a trailing separator and is removed.
                // For example, "X — Y — " becomes "X — Y".
                var liIndex2 = info.Summary.Trim().LastIndexOf('—');
                if (liIndex2 >= 0)
                {
                    if (info.Summary.Trim().Substring(liIndex2).Length == 1)
                    {
                        info.Summary = info.Summary.Remove(liIndex2).Trim();
                    }
                }

                // The remaining page, permission and configuration columns are copied as read into
                // the item.
                info.DoingPage = DBTool.ToString(dr["办理页面"]);
                info.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                info.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                info.OperType = DBTool.ToString(dr["操作类型"]);
                info.BusinessCode = DBTool.ToString(dr["业务编码"]);
                info.EventMainTable = DBTool.ToString(dr["事件主表"]);
                info.FieldGroup = DBTool.ToString(dr["字段集"]);
                info.SummaryField = DBTool.ToString(dr["摘要字段"]);
                info.EventPurview = DBTool.ToString(dr["事件权限"]);
                info.IsCreate = DBTool.ToString(dr["是否发起"]);
                info.IsReport = DBTool.ToString(dr["是否上报"]);
                info.InterfaceConfig = DBTool.ToString(dr["接口配置"]);
                Res.Add(info);
            }
            return Res;
        }
    }
}
