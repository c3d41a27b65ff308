/*
 * Reads and writes work-order feedback, third-party construction supervision rows, hidden-danger
 * reports, GIS edit records and workflow node lists, building SQL text and copying each result row
 * into a model object. Most public methods share one contract: statusCode starts as "0000" and
 * errMsg as empty, a failure sets a code such as 1001, 1002 or 1004 plus a message and returns
 * early, and columns are converted through DBTool. Every string value placed inside a quoted SQL
 * literal first passes through EscapeSqlLiteral. The two feedback writers open DatabaseHelper's
 * default connection, run their statements in one transaction and close the connection in finally.
 * The static node helpers read the flow tables to list finished and running node names for a case
 * number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveTec.DAL;
// using WorkFlow.Model; (no part declares it, and a namespace WorkFlow would hide the engine's class WorkFlow)
// using WorkFlow.Resources; (no part declares it, and a namespace WorkFlow would hide the engine's class WorkFlow)
using System.Web;
using Peldavia.MapgisK9.GisSever.Client;
using Plug.Map.GISServerK9;
using MelveTec.EgovInterface.Workflow;
using RalveNia.DAL.Common_Model;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using MelveTec.EgovInterface;
using MelveTec.Util;
using CitySupport;
using Peldavia.MapGISCitySvr.Lawer;
using MelveTec.EgovSecurity.NativeInterface;




namespace TelnoDex
{
    public partial class FlowConfigOper
    {
        /// <summary>
        /// 获取工单信息列表
        /// </summary>
        /// <param name="tableName">字段表名称</param>
        /// <param name="caseNo">工单编号（工单反馈时可以不指定，用以区分工单列表和反馈结果）</param>
        /// <param name="eventCode">事件编号（指定事件编号时获取该事件的所有工单信息）</param>
        /// <param name="statusCode">StatusCode.     100x某参数未赋值,200x都为sql语句产生错误, 204x参数错误</param>
        /// <param name="errMsg">Error message.</param>
        public List<FlowNodeMeta> GetFeedbackInfoList(string tableName, string caseNo, string eventCode, out string statusCode, out string errMsg)
        {
            // Both out parameters are set before any exit; "0000" means success and stays
            // untouched on every normal path.
            statusCode = "0000";
            errMsg = "";
            List<FlowNodeMeta> list = new List<FlowNodeMeta>();
            // Without a table name neither the field schema nor the values can be read, so an
            // empty list comes back with code 1001.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "1001";
                errMsg = "EX1001：反馈表不能为空";
                return list;
            }

            // The schema groups are computed once and the same list object is assigned to every
            // FlowNodeMeta built below.
            List<FieldSchema> fieldSchemaList = ToolMethod.GetFieldSchemaByTableName(tableName, "");
            List<SchemaGroup> schemaGroupList = ToolMethod.GetSchemaGroupByFieldSchema(fieldSchemaList);

            // An event code takes priority: when both codes are given, caseNo is ignored and one
            // entry is returned per work order of that event.
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                // The event code sits inside a quoted literal, so quotes are doubled first; for
                // example O'Hara becomes O''Hara.
                string sql = string.Format("select * from dbo.工单流程状态表 where 事件编号 = '{0}'", EscapeSqlLiteral(eventCode));
                var result = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

                // Zero rows and a reported database error are handled alike, and errMsg is
                // replaced by the fixed message, so the caller sees only that text.
                if (!(result != null && result.Rows.Count >= 1) || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX1001：该事件编号无法查询到对应的工单信息";
                    return list;
                }

                // Each status row's work-order number drives its own value lookup, giving one
                // entry per work order in row order.
                foreach (DataRow row in result.Rows)
                {
                    FlowNodeMeta meta = new FlowNodeMeta();
                    meta.Groups = schemaGroupList;
                    meta.Values = ToolMethod.GetTableValueByFieldGroup(tableName, DBTool.ToString(row["工单编号"]), "", null);

                    list.Add(meta);
                }

            }
            else if (string.IsNullOrWhiteSpace(eventCode) && !string.IsNullOrWhiteSpace(caseNo))
            {
                // Reached only when the event code is blank; if caseNo is blank too, the method
                // returns an empty list with status still "0000".
                FlowNodeMeta meta = new FlowNodeMeta();
                meta.Groups = schemaGroupList;
                meta.Values = ToolMethod.GetTableValueByFieldGroup(tableName, caseNo, "", null);

                list.Add(meta);
            }

            return list;
        }


        //八大保障反馈表提交方法FeedbackEventData
        public int FeedbackEventData(FlowInfoPostParam data, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The connection is opened and the transaction begun before the try, so a failure at
            // this stage propagates to the caller rather than becoming status 1001.
            DbConnection dc = DatabaseHelper.Instance.DefaultConnection;
            dc.Open();
            DbCommand cmd = dc.CreateCommand();
            DbTransaction transaction = dc.BeginTransaction();
            cmd.Transaction = transaction;
            int flag = 0;
            try
            {
                // The target table is read from data.caseInfo.EventMainTable as the caller
                // supplied it; this method does not resolve it.
                string insertSql = GetMergeIntoSql(data.caseInfo.EventMainTable, data);
                cmd.CommandText = insertSql;
                // The return value on success is the affected-row count reported by
                // ExecuteNonQuery.
                flag = DBTool.ToInt(cmd.ExecuteNonQuery());
                transaction.Commit();
            }
            catch (System.Exception exp)
            {
                // Any exception rolls the transaction back and returns -1, so callers can tell
                // failure apart from zero affected rows.
                transaction.Rollback();
                statusCode = "1001";
                errMsg = "操作数据库失败:" + exp.Message;
                return -1;
            }
            finally
            {
                // Runs on every path, including the early return from catch, so the connection is
                // always closed.
                dc.Close();
            }
            return flag;
        }

        //公共方法FeedbackCaseData
        public int FeedbackCaseData(FlowInfoPostParam data, string table, string group, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Field configuration for this table and UI group must exist; without it nothing is
            // written and 0 is returned with code 1002.
            DataTable dtTableField = ToolMethod.DTTableFieldConfigQueryByUiGroup(table, group);
            if (dtTableField == null || dtTableField.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                return 0;
            }

            List<FieldSchema> fsList = new List<FieldSchema>();
            foreach (DataRow row in dtTableField.Rows)
            {
                // Each configuration row becomes a FieldSchema; the list is later passed to
                // SyncToEventData to build the follow-up statement.
                FieldSchema fieldSchema = GetFieldSchemaByDataRow(row, 0);
                fsList.Add(fieldSchema);
            }

            DbConnection dc = DatabaseHelper.Instance.DefaultConnection;
            dc.Open();
            DbCommand cmd = dc.CreateCommand();
            DbTransaction transaction = dc.BeginTransaction();
            cmd.Transaction = transaction;
            int flag = 0;
            try
            {
                string insertSql = GetInsertIntoSql(table, data); //获取存储数据的sql
                // Appending SELECT @@IDENTITY to the same command makes ExecuteScalar return the
                // identity generated by the insert, so flag holds the new row's ID rather than a
                // row count.
                cmd.CommandText = insertSql + ";SELECT @@IDENTITY;";

                flag = DBTool.ToInt(cmd.ExecuteScalar());

                // The resolved event table is written back onto data.caseInfo, which changes the
                // caller's object before SyncToEventData receives it.
                string mainEvent = EventMethod.GetTableNameByEventCode(data.caseInfo.EventCode);
                data.caseInfo.EventMainTable = mainEvent;

                cmd.CommandText = SyncToEventData(fsList, data);
                
                // An empty sync statement means there is nothing to copy, so the second statement
                // is skipped; otherwise the insert and the sync commit or roll back together.
                if (!string.IsNullOrEmpty(cmd.CommandText))
                    cmd.ExecuteNonQuery();
                
                transaction.Commit();
            }
            catch (System.Exception exp)
            {
                transaction.Rollback();
                statusCode = "1001";
                errMsg = "操作数据库失败:" + exp.Message;
                return -1;
            }
            finally
            {
                dc.Close();
            }

            //更改工单状态表工单是否反馈为1
            string sql = string.Format(@"update 工单流程状态表 set 工单是否反馈 = '1'
                                          FROM 工单流程状态表 t1 join {0} t2 on t1.工单编号 = t2.工单编号 and t2.ID = {1}", QuoteSqlIdentifier(table), flag);
            // Runs after the commit as a separate call outside the transaction; it joins on t2.ID
            // = flag so that only the work order of the row just inserted is marked. Its outcome
            // only reaches errMsg, and statusCode stays "0000".
            DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);

            // When an interface document is configured for the table, AfterTableInsert receives
            // the new ID as text; the flowId and nodeId it returns are not used.
            string interfaceDoc = FlowMethod.GetInterfaceDocByTableName(table);
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                string flowId = "";
                string nodeId = "";
                Interface.AfterTableInsert(interfaceDoc, table, flag.ToString(), data.flowNodeMeta, "",  "", out flowId, out nodeId, "");
            }

            // Returns the new identity, -1 after a database failure, or 0 when the field
            // configuration is missing.
            return flag;
        }

        /// <summary>
        /// 获取第三方施工监管信息
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="statusCode">StatusCode.     100x某参数未赋值,200x都为sql语句产生错误, 204x参数错误</param>
        /// <param name="errMsg">Error message.</param>
        /// <returns></returns>
        public List<ConstructSupervision> GetConstructSupervisionData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // "where 1=1" lets optional filters be appended uniformly as " and ...".
            string sql = @"select * from 第三方施工监管表 where 1=1";
            // A blank caseNo leaves the query unfiltered and returns every supervision row.
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号 = '{0}'", EscapeSqlLiteral(caseNo));
            }

            // Ascending order puts the oldest report first.
            sql += " order by 上报时间";
            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // A database error gives null with code 1004 and the driver text prefixed, as
            // "EX1004：" followed by the message.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }

            // No rows also gives null but with status "0000", so callers must read statusCode to
            // tell an empty result from a failure.
            if (result == null || result.Rows.Count == 0)
                return null;

            List<ConstructSupervision> supervisionList = new List<ConstructSupervision>();
            foreach (DataRow row in result.Rows)
            {
                // Only the report fields are filled; ID, UpdateStatus and FlowName are left unset,
                // unlike the event-code variant.
                ConstructSupervision supervision = new ConstructSupervision();
                supervision.CaseNo = DBTool.ToString(row["工单编号"]);
                supervision.Progress = DBTool.ToString(row["施工进度"]);
                supervision.IsNormal = DBTool.ToString(row["施工是否正常"]);
                supervision.Distance = DBTool.ToString(row["施工点与管道距离"]);
                supervision.DynamicState = DBTool.ToString(row["施工动态"]);
                supervision.Picture = DBTool.ToString(row["现场照片"]);
                supervision.ReportTime = DBTool.ToDateString(row["上报时间"]);
                supervision.ReporterName = DBTool.ToString(row["上报人"]);
                supervisionList.Add(supervision);
            }
            return supervisionList;
        }

        /// <summary>
        /// 根据6K_1006将关联的事件编号和工单编号查询第三方施工监管工单
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ConstructSupervision> GetSupervisionDataByEventCode(string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A missing event code is reported as 2001 before any query runs.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：事件编号不存在，请检查";
                return null;
            }

            // Although written as a left join, the WHERE filter on t2.事件编号 removes supervision
            // rows with no matching status row. Results are ordered newest first.
            string sql = string.Format(@"select t1.* ,t2.更新状态,t2.流程名称 from dbo.第三方施工监管表 t1
                          left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                          where t2.事件编号 = '{0}'
                          order by t1.上报时间 desc", EscapeSqlLiteral(eventCode));
            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }

            if (result == null || result.Rows.Count == 0)
                return null;

            List<ConstructSupervision> supervisionList = new List<ConstructSupervision>();
            foreach (DataRow row in result.Rows)
            {
                ConstructSupervision supervision = new ConstructSupervision();
                // The identity column is read under the name held in DEFAULT_IDENTITY_NAME.
                supervision.ID = DBTool.ToString(row[DEFAULT_IDENTITY_NAME]);
                supervision.CaseNo = DBTool.ToString(row["工单编号"]);
                supervision.Progress = DBTool.ToString(row["施工进度"]);

                // The column check runs for every row. When the column is absent, IsNormal is set
                // to blank rather than indexing a column that is not there. The call also
                // overwrites errMsg, and that value is what the caller receives.
                if (!DatabaseHelper.Instance.ExistColumn("第三方施工监管表", "施工是否正常", out errMsg))
                {
                    supervision.IsNormal = "";
                }
                else
                {
                    supervision.IsNormal = DBTool.ToString(row["施工是否正常"]);
                }

                supervision.Distance = DBTool.ToString(row["施工点与管道距离"]);
                supervision.DynamicState = DBTool.ToString(row["施工动态"]);
                supervision.Picture = DBTool.ToString(row["现场照片"]);
                supervision.ReportTime = DBTool.ToDateString(row["上报时间"]);
                supervision.UpdateStatus = DBTool.ToString(row["更新状态"]);
                supervision.FlowName = DBTool.ToString(row["流程名称"]);
                supervision.ReporterName = DBTool.ToString(row["上报人"]);
                supervisionList.Add(supervision);
            }
            return supervisionList;
        }

        /// <summary>
        /// 根据任务编号查询隐患上报表
        /// </summary>
        /// <param name="taskCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HiddenDangerEventModel> GetHiddenEventListByTaskCode(string taskCode, string accountID, string bizType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //获取业务类型对应的任务表
            string taskTableName = "工商户安检任务表";
            List<HiddenDangerEventModel> res = new List<HiddenDangerEventModel>();
            // With a business type, the task table name comes from the maintenance configuration.
            // No match or an error returns an empty list with code 1000, and errMsg keeps whatever
            // the query reported.
            if (!string.IsNullOrWhiteSpace(bizType))
            {
                string queryTaskTableName = string.Format("select TOP 1 设备任务表 from [设备养护配置表]  where 业务名称='{0}'", EscapeSqlLiteral(bizType));
                DataTable taskTable = DatabaseHelper.Instance.ExecuteDataTable(queryTaskTableName, out errMsg);
                if (!(taskTable != null && taskTable.Rows.Count != 0) || errMsg != "")
                {
                    statusCode = "1000";
                    return res;
                }
                taskTableName = taskTable.Rows[0]["设备任务表"].ToString();
            }

            string sql = string.Empty;
            // The task code is used directly only when accountID is blank. Otherwise accountID is
            // matched as a plan ID, even when taskCode is also given. When both are blank, the
            // else branch runs with plan ID ''.
            if (string.IsNullOrWhiteSpace(accountID) && !string.IsNullOrWhiteSpace(taskCode))
            {
                sql = string.Format(@"select * from dbo.事件隐患上报表 t1,dbo.工单事件工单关联表 t2 
                        where t1.事件编号 = t2.事件编号 and t2.任务编号 = '{0}' order by 上报时间  desc", EscapeSqlLiteral(taskCode));
            }
            else
            {
                // The task table name is placed unquoted as an identifier; it comes from the
                // default above or from the configuration lookup.
                sql = string.Format(@"select * from dbo.事件隐患上报表 t1,dbo.工单事件工单关联表 t2 
                        where t1.事件编号 = t2.事件编号 and t2.任务编号 in (select 任务编号 from {1} where 计划ID = '{0}') order by 上报时间  desc", EscapeSqlLiteral(accountID), taskTableName);
            }

            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Query failures return null with 1004, unlike the empty list returned when the
            // configuration lookup fails.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }

            // No matching reports gives null with status "0000".
            if (result == null || result.Rows.Count == 0)
                return null;

            foreach (DataRow row in result.Rows)
            {
                HiddenDangerEventModel hd = new HiddenDangerEventModel();
                hd.ID = DBTool.ToString(row[DEFAULT_IDENTITY_NAME]);
                hd.EventCode = DBTool.ToString(row["事件编号"]);
                hd.EventType = DBTool.ToString(row["事件类型"]);
                hd.EventContent = DBTool.ToString(row["事件内容"]);
                hd.Reporter = DBTool.ToString(row["上报人名称"]);
                hd.Pic = DBTool.ToString(row["现场图片"]);
                hd.ReportTime = DBTool.ToDateString(row["上报时间"]);
                res.Add(hd);
            }
            return res;
        }

        /// <summary>
        /// 根据上报人ID获取施工监管信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode">StatusCode.     100x某参数未赋值,200x都为sql语句产生错误, 204x参数错误</param>
        /// <param name="errMsg">Error message.</param>
        /// <returns></returns>
        public List<ConstructSupervision> GetSupervisionDataByReporterID(int pageSize, int pageIndex, string sortFields, string direction, string userID, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ConstructSupervision> supervisions = new List<ConstructSupervision>();
            string sql = @"select * from 第三方施工监管表 where 1=1";
            // A blank userID counts and pages every supervision row.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                sql += string.Format(" and 上报人 = '{0}'", EscapeSqlLiteral(userID));
            }

            // The count is taken on the unpaged query, so totalNum is the total number of matches
            // regardless of page. Its errMsg is overwritten by the data query below.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            // Paging applies only when size, index and sort fields are all given; otherwise the
            // whole result is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For pageSize 10 and pageIndex 3, the start is 10*2+1 = 21 and the last index is
                // 10*3+1 = 31; GetPagedQuerySql2 decides how these bounds map to rows.
                int nRecordIndex = pageSize * (pageIndex - 1) + 1;
                int nRecordLastIndex = pageSize * pageIndex + 1;
                // The direction is compared exactly against "desc", so any other value, including
                // "DESC", passes false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nRecordIndex, nRecordLastIndex, direction == "desc");
            }

            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Unlike the other supervision readers, errors return an empty list rather than null,
            // and zero rows also give an empty list with "0000".
            if (result == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return supervisions;
            }

            foreach (DataRow row in result.Rows)
            {
                //施工监管
                ConstructSupervision supervision = new ConstructSupervision();
                supervision.CaseNo = DBTool.ToString(row["工单编号"]);
                supervision.Progress = DBTool.ToString(row["施工进度"]);
                supervision.IsNormal = DBTool.ToString(row["施工是否正常"]);
                supervision.Distance = DBTool.ToString(row["施工点与管道距离"]);
                supervision.DynamicState = DBTool.ToString(row["施工动态"]);
                supervision.Picture = DBTool.ToString(row["现场照片"]);
                supervision.ReportTime = DBTool.ToDateString(row["上报时间"]);
                supervision.ReporterName = DBTool.ToString(row["上报人"]);

                supervisions.Add(supervision);
            }

            return supervisions;
        }

        /// <summary>
        /// 获取用户当前绘制的图形和表单属性信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode">StatusCode.     100x某参数未赋值,200x都为sql语句产生错误, 204x参数错误</param>
        /// <param name="errMsg">Error message.</param>
        /// <returns></returns>
        public GisProperty GetGisPropertyUpdateData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            GisProperty result = new GisProperty();
            // A blank case number returns an empty GisProperty with code 1001 and no query.
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "1001";
                errMsg = "查询参数有误";
                return result;
            }

            //后取工单编号值
            string sql = string.Format(@"SELECT * FROM CIV_PATROL_ATT_REPORT WHERE [工单编号]='{0}'", EscapeSqlLiteral(caseNo));

            // A null table or a reported error yields code 1002 with an unfilled result.
            DataTable dtGeomControl = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtGeomControl == null || errMsg != "")
            {
                statusCode = "1002";
                errMsg = errMsg + errMsg;
                return result;
            }

            // Every row writes into the same result, so with several rows the scalar fields come
            // from the last row, while OldProperty and NewProperty keep collecting entries from
            // every row.
            for (int i = 0; i < dtGeomControl.Rows.Count; i++)
            {
                DataRow Rows = dtGeomControl.Rows[i];

                result.EventCode = DBTool.ToString(Rows["事件编号"]);
                result.CaseNo = DBTool.ToString(Rows["工单编号"]);
                result.EventState = DBTool.ToString(Rows["事件状态"]);
                result.EventName = DBTool.ToString(Rows["事件名称"]);
                result.ReportStation = DBTool.ToString(Rows["上报站点"]);
                result.DealStation = DBTool.ToString(Rows["处理站点"]);
                result.ReporterName = DBTool.ToString(Rows["上报人名称"]);
                result.ReporterDepart = DBTool.ToString(Rows["上报人部门"]);
                result.ReportTime = DBTool.ToDateString(Rows["上报时间"], "yyyy-MM-dd HH:mm:ss");
                result.LivePhotos = DBTool.ToString(Rows["现场图片"]);
                result.LiveAudios = DBTool.ToString(Rows["现场录音"]);
                result.MapPosition = DBTool.ToString(Rows["坐标位置"]);

                result.UpdateTime = DBTool.ToDateString(Rows["更新时间"], "yyyy-MM-dd HH:mm:ss");
                result.UpdateStatus = DBTool.ToString(Rows["更新状态"]);
                result.Operation = DBTool.ToString(Rows["Operation"]);
                result.GeomType = DBTool.ToString(Rows["GeomType"]);
                result.OldGeom = DBTool.ToString(Rows["OldGeom"]);
                result.OldAttr = DBTool.ToString(Rows["OldAtt"]);
                result.NewGeom = DBTool.ToString(Rows["NewGeom"]);
                result.NewAttr = DBTool.ToString(Rows["NewAtt"]);
                result.LayerName = DBTool.ToString(Rows["LayerName"]);
                result.FieldName = DBTool.ToString(Rows["FieldName"]);
                result.FieldValue = DBTool.ToString(Rows["FieldValue"]);
                result.IsUpdate = DBTool.ToString(Rows["IsUpdate"]);
                result.EventRemark = DBTool.ToString(Rows["事件备注"]);

                // If no configuration row has this value as 图层名称, it is treated as a GIS layer and
                // mapped to the configured 图层名称. A missing ID converts to 0 through ToInt, which
                // triggers the mapping.
                string layerName = result.LayerName;
                if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("SELECT ID FROM 工单设备编辑配置表 WHERE 图层名称 = '" + EscapeSqlLiteral(layerName) + "'")) == 0)
                {
                    layerName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT 图层名称 FROM 工单设备编辑配置表 WHERE GIS图层 = '" + EscapeSqlLiteral(layerName) + "'"));
                }

                //查询编辑图层相应属性
                string fieldNameQuery = @"select [别名],[字段名] from [工单表字段配置表],
                                    (SELECT * FROM 工单设备编辑配置表 WHERE 图层名称 = '" + EscapeSqlLiteral(layerName) + @"') T
                                    where T.字段集 like '%,' + 字段名 + ',%' and T.反馈表名 = 表名
                                    order by [显示顺序] asc";
                // Fields are kept when ',' + 字段名 + ',' occurs in the layer's 字段集. The stored set
                // therefore needs leading and trailing commas: ",A,B," matches A, while "A,B"
                // matches neither field.
                DataTable dtFieldName = DatabaseHelper.Instance.ExecuteDataTable(fieldNameQuery, out errMsg);
                // On a query error the partly filled result is returned with statusCode still
                // "0000".
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return result;
                }

                // Fallback when nothing matched: all fields configured for the layer's feedback
                // tables, without the display ordering.
                if (dtFieldName.Rows.Count == 0)
                {
                    fieldNameQuery = @"select [别名],[字段名] from [工单表字段配置表] where 表名 in (select 反馈表名 from 工单设备编辑配置表 where 图层名称 = '" + EscapeSqlLiteral(layerName) + "')";
                    dtFieldName = DatabaseHelper.Instance.ExecuteDataTable(fieldNameQuery, out errMsg);
                }

                // With no usable field list, code 1001 names the layer as originally stored in the
                // row, not the mapped name.
                if (!string.IsNullOrWhiteSpace(errMsg) || dtFieldName.Rows.Count == 0)
                {
                    statusCode = "1001";
                    errMsg = "工单表字段配置表未配置[" + result.LayerName + "]编辑界面";
                    return result;
                }

                if (!string.IsNullOrWhiteSpace(result.OldAttr))
                {
                    string[] oldAttrArray = ToolMethod.SplitGISStr(result.OldAttr);

                    foreach (DataRow row in dtFieldName.Rows)
                    {
                        string alias = DBTool.ToString(row[0]);
                        string fieldName = DBTool.ToString(row[1]);
                        TableValue oldTv = new TableValue();
                        oldTv.FieldName = alias;

                        for (int cnt = 0; cnt < oldAttrArray.Length; cnt++)
                        {
                            // The split limit of 2 keeps later colons in the value; for example
                            // "TIME:12:30" yields name TIME and value 12:30.
                            string[] oldNameValue = oldAttrArray[cnt].Split(new char[] { ':' }, 2);

                            // The first entry whose name equals the field name wins. When it
                            // carries a value, FieldName switches from the alias to the raw field
                            // name; otherwise the alias stays and FieldValue is left unset.
                            if (oldNameValue[0].Equals(fieldName))
                            {
                                if (oldNameValue.Length == 2)
                                {
                                    oldTv.FieldName = oldNameValue[0];
                                    oldTv.FieldValue = oldNameValue[1];
                                }
                                break;
                            }
                        }
                        // One entry is added per configured field, matched or not, so each row
                        // adds as many entries as there are field rows.
                        result.OldProperty.Add(oldTv);
                    }
                }

                if (!string.IsNullOrWhiteSpace(result.NewAttr))
                {
                    string[] newAttrArray = ToolMethod.SplitGISStr(result.NewAttr);

                    foreach (DataRow row in dtFieldName.Rows)
                    {
                        string alias = DBTool.ToString(row[0]);
                        string fieldName = DBTool.ToString(row[1]);
                        TableValue newTv = new TableValue();
                        // Unlike the old side, new entries keep the alias as FieldName even when a
                        // value is found.
                        newTv.FieldName = alias;
                        for (int cnt = 0; cnt < newAttrArray.Length; cnt++)
                        {
                            string[] newNameValue = newAttrArray[cnt].Split(new char[] { ':' }, 2);

                            if (newNameValue[0].Equals(fieldName))
                            {
                                if (newNameValue.Length == 2)
                                {
                                    newTv.FieldValue = newNameValue[1];
                                }
                                break;
                            }
                        }

                        result.NewProperty.Add(newTv);
                    }
                }
            }
            List<TableValue> newProperty = new List<TableValue>();
            // The counts differ when only one attribute string was present, or when rows
            // contributed unevenly. OldProperty is then rebuilt to mirror NewProperty, using the
            // last old entry with the same FieldName for each new one. For example, with NewAttr
            // set and OldAttr blank, 5 new entries against 0 old become 5 old entries with blank
            // values.
            if (result.NewProperty.Count != result.OldProperty.Count)
            {
                foreach (TableValue tv in result.NewProperty)
                {
                    TableValue item = result.OldProperty.FindLast(i => tv.FieldName == i.FieldName);

                    TableValue temp = new TableValue();
                    temp.FieldName = tv.FieldName;
                    temp.FieldValue = "";
                    if (item != null && !string.IsNullOrWhiteSpace(item.FieldValue))
                    {
                        temp.FieldValue = item.FieldValue;
                    }

                    newProperty.Add(temp);
                }
                // The list is cleared and refilled in place, so the same OldProperty instance
                // stays on the result.
                result.OldProperty.Clear();
                result.OldProperty.AddRange(newProperty);
            }
            return result;
        }

        //更新节点名称，前面“已完成”，后面“进行中”
        public static List<string> FetchAllDoneAndDoingNodes(string caseNo)
        {
            List<string> nodes = new List<string>();

            // Unions nodes finished in LANDFLOWGLOB (办结时间 neither null nor empty) with activities
            // still open in FLOWDOINGCASE, ordered by node 序号. The union's column takes the name
            // 节点名称 from the first SELECT, which is why the loop reads that name for both halves.
            string sqlCommon = @"select * from (
		                    select distinct T1.序号, T1.节点名称 from  [LANDFLOWGLOB] T
		                    join dbo.FLOWNODE T1 on T.[流程ID]=T1.[流程ID] and T.活动ID=T1.活动ID
		                    where T.[案件编号]='" + EscapeSqlLiteral(caseNo) + @"'
		                    and (T.办结时间 is not null and T.办结时间<>'')
		                    union
		                    select distinct T1.序号, T.[活动名称] from [FLOWDOINGCASE] T
		                    join  dbo.FLOWNODE T1 on T.[流程ID]=T1.[流程ID] and T.活动ID=T1.活动ID
		                    where T.[案件编号]='" + EscapeSqlLiteral(caseNo) + @"'
                          )T order by 序号 asc";

            //结果集不能为空
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCommon);
            // A null table gives an empty list; this overload exposes no error text.
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string nodeName = DBTool.ToString(row["节点名称"]);
                    // DISTINCT in SQL applies to (序号, name) pairs, so one name can recur under
                    // different 序号. This check keeps only its first, lowest-序号 occurrence.
                    if (nodes.Contains(nodeName))
                        continue;
                    else
                        nodes.Add(nodeName);
                }
            }
            return nodes;
        }

        //已完成
        public static List<string> FetchAllDoneNodes(string caseNo)
        {
            List<string> nodes = new List<string>();

            // Only activities with a non-empty 办结时间 count as finished.
            string sqlCommon = @" select distinct T1.序号, T1.节点名称 from  [LANDFLOWGLOB] T
                            join dbo.FLOWNODE T1 on T.[流程ID]=T1.[流程ID] and T.活动ID=T1.活动ID
                            where T.[案件编号]='" + EscapeSqlLiteral(caseNo) + @"'
                            and (T.办结时间 is not null and T.办结时间<>'')
                            order by T1.序号 asc";

            //结果集不能为空
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCommon);
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string nodeName = DBTool.ToString(row["节点名称"]);
                    // Removes names repeated under different 序号 values, keeping the first in
                    // ascending order.
                    if (nodes.Contains(nodeName))
                        continue;
                    else
                        nodes.Add(nodeName);
                }
            }

            return nodes;
        }

        //进行中
        public static List<string> FetchAllDoingNodes(string caseNo)
        {
            List<string> nodes = new List<string>();

            // Lists every activity currently open for the case, ordered by its node 序号.
            string sqlCommon = @"select distinct T1.序号, T.[活动名称] from [FLOWDOINGCASE] T
                           join  dbo.FLOWNODE T1 on T.[流程ID]=T1.[流程ID] and T.活动ID=T1.活动ID
                           where T.[案件编号]='" + EscapeSqlLiteral(caseNo) + @"'
                           order by T1.序号 asc";

            //结果集不能为空
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCommon);
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // The name comes from the running-case table's 活动名称, not from FLOWNODE's 节点名称.
                    string nodeName = DBTool.ToString(row["活动名称"]);
                    if (nodes.Contains(nodeName))
                        continue;
                    else
                        nodes.Add(nodeName);
                }
            }
            return nodes;
        }

        //获取所有的节点信息
        public static DataTable FetchAllNodes(string caseNo)
        {
            string error = "";
            // The flow ID is taken from a single LANDFLOWGLOB row for the case, then every node of
            // that flow is listed by 序号. A case with no rows gives an empty table; a flow with no
            // control row gives one row of nulls.
            string sql = string.Format(@"SELECT 
	                                        ctl.[流程名称],
	                                        node.[节点名称],
	                                        node.[节点类型]
                                        FROM
	                                        (
		                                        SELECT top 1 *
		                                        FROM
			                                        LANDFLOWGLOB
		                                        WHERE
			                                        [案件编号] = '{0}'
	                                        ) t
                                        LEFT JOIN FLOWCTRLTBL ctl ON t.流程ID = ctl.[流程ID]
                                        LEFT JOIN FLOWNODE node ON ctl.[流程ID] = node.[流程ID]
                                        WHERE 1=1
	                                        order by node.序号
                                        ", EscapeSqlLiteral(caseNo));

            // Unlike the other readers, an error here throws an Exception carrying the database
            // message.
            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
                throw new Exception(error);

            return result;
        }

        /// <summary>
        /// 从DB读取FlowInfoConfig
        /// <para>注意：该方法需要指定参数isHasNodeType为true才会读取节点类型属性，因为该方法会被泛型类调用，泛型类中查询节点类型方法可能会出错</para>
        /// <para>泛型类会处理节点类型的查询工作</para>
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static FlowInfoConfig GetFlowInfoConfig(DataRow dr, bool isHasNodeType = false)
        {
            // Collects ExistColumn messages only; it is never returned.
            string error = "";
            FlowInfoConfig fic = new FlowInfoConfig();

            fic.FlowName = DBTool.ToString(dr["流程名称"]);
            fic.NodeName = DBTool.ToString(dr["节点名称"]);
            // Optional columns are read only when the node configuration table has them, which
            // leaves the properties at their defaults otherwise. The check targets that table, so
            // dr must carry those columns whenever the table does. Each check runs on every call.
            if (DatabaseHelper.Instance.ExistColumn("工单流程节点配置表", "节点别名", out error))
                fic.NodeAlias = DBTool.ToString(dr["节点别名"]);

            if (DatabaseHelper.Instance.ExistColumn("工单流程节点配置表", "可否平级移交", out error))
                fic.AllowHandOverLocal = DBTool.ToInt(dr["可否平级移交"]);

            if (DatabaseHelper.Instance.ExistColumn("工单流程节点配置表", "显示事件信息", out error))
                fic.ShowEvent = DBTool.ToString(dr["显示事件信息"]);

            fic.TableName = DBTool.ToString(dr["表名"]);
            fic.TableAlias = DBTool.ToString(dr["别名"]);
            fic.ExportTemp = DBTool.ToString(dr["导出模板"]);
            fic.ShowTemp = DBTool.ToString(dr["显示模板"]);
            fic.ShowCss = DBTool.ToString(dr["表格样式"]);
            fic.FieldGroup = DBTool.ToString(dr["字段集"]);
            fic.ViewModule = DBTool.ToString(dr["视图模块"]);
            fic.MobileViewModule = DBTool.ToString(dr["手持视图模块"]);
            fic.ViewParam = DBTool.ToString(dr["视图参数"]);
            fic.AllowCorrect = DBTool.ToInt(dr["可否补正"]);
            fic.AllowBack = DBTool.ToInt(dr["可否回退"]);
            fic.BackToNode = DBTool.ToString(dr["回退至节点"]);
            fic.HandOverMode = DBTool.ToString(dr["移交方式"]);
            fic.OperType = DBTool.ToString(dr["操作类型"]);
            fic.ScanFieldGroup = DBTool.ToString(dr["查看字段集"]);
            // With isHasNodeType, 节点类型 is read from the row. If the indexer or the conversion
            // throws, for example because the row lacks the column, the type is looked up by flow
            // and node name instead.
            if (isHasNodeType)
            {
                try
                {
                    fic.NodeType = DBTool.ToInt(dr["节点类型"]);
                }
                catch (Exception)
                {
                    fic.NodeType = FlowMethod.GetFlowNodeType(fic.FlowName, fic.NodeName);
                }
            }
            //新增关联事件字段
            if (DatabaseHelper.Instance.ExistColumn("工单流程节点配置表", "关联事件", out error))
                fic.LinkEvents = DBTool.ToString(dr["关联事件"]);
            return fic;
        }

        //转义SQL字符串中的单引号
        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each quote keeps the value inside its surrounding quotes, so a'b becomes
            // a''b; null becomes empty text, giving ''.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
