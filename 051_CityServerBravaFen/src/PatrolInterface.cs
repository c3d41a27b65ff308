/*
 * Overrides hook methods of CaseManagerInjection to add rules for a few named flows, business
 * types and event tables. Each override first checks the flow name, node name, business name or
 * event table, and adds no rule when these do not match. Depending on the hook, it blocks the step
 * by returning false with a message in errMsg, throws, writes a status update, or renames tree
 * nodes. AfterEventReport and BeforeCreate hand the final answer to the base implementation.
 */
using MelveTec.WorkFlowDotNet.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using TelnoDex;
using CityServer.Lawer;

namespace CityServer.BravaFen
{
    class PatrolInterface : CaseManagerInjection
    {
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Acts only at the 无效 node of 设备维修流程. Because this hook returns nothing, it signals
        /// failure by throwing.
        /// </summary>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string statusCode = "0000";
            string errMsg = "";
            if (param.caseInfo.FlowName == "设备维修流程" && param.caseInfo.NodeName == "无效")
            {
                // Any of three signs counts as failure: fewer than one affected row, a non-empty
                // errMsg, or a status other than "0000".
                if (new EventManageOper().EditEventState(param.caseInfo.EventMainTable, param.caseInfo.EventCode, "无效", param.caseInfo.Opinion, 
                    out statusCode,out errMsg) < 1 || errMsg != "" || statusCode != "0000")
                {
                    throw new Exception("事件状态置为无效失败！"+errMsg);
                }
            }
        }

        /// <summary>
        /// For the three named business types, copies two yes/no fields from the feedback onto the
        /// account row of the plan behind the task. Any other bizName builds no SQL and returns
        /// false with status 1006.
        /// </summary>
        public override bool AfterMaintenanceFeedback(FeedbackData data, string bizName, string accountTable, string taskTable, string feedBackTable, string taskCode, string carePersonID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string sql_update = "";
            if (bizName == "CCTV检测" || bizName == "管道普查" || bizName == "清疏养护")
            {
                foreach (TableValue met in data.DataParam.flowNodeMeta.Values)
                {
                    if (met.FieldName == "是否清疏养护")
                    {
                        // Only the exact value 是 sets the column; any other value, including an
                        // empty one, writes NULL.
                        if (met.FieldValue == "是")
                            sql_update += "清疏养护 = '是',";
                        else
                            sql_update += "清疏养护 = NULL,";
                    }
                    if (met.FieldName == "是否需要维修")
                    {
                        if (met.FieldValue == "是")
                            sql_update += "维修处理 = '是',";
                        else
                            sql_update += "维修处理 = NULL,";
                    }
                }
                // Trimming the trailing comma turns, for example, "清疏养护 = '是',维修处理 = NULL," into a
                // valid SET list. When neither field is in the feedback, there is nothing to
                // update and the method succeeds.
                sql_update = sql_update.Trim(',');
                if (sql_update == "")
                    return true;
                // The subquery must yield a single 计划ID, and the account row with that ID is the
                // one updated.
                sql = "update " + accountTable + " set " + sql_update + " where ID = (select 计划ID from " + taskTable + " where 任务编号 = '" + SqlText(taskCode) + "')";
            }
            if (sql != "")
            {
                DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                // The database message is replaced by a fixed 1004 text, so the caller learns only
                // that the update failed.
                if (errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:更新数据失败，请联系DBA";
                    return false;
                }
            }
            else
            {
                statusCode = "1006";
                errMsg = "EX1006:获取sql失败，请联系DBA";
                return false;
            }
            return true;
        }
        /// <summary>
        ///  事件事件后修改事件状态为 直接关闭
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="statusCode">返回的结果状态码，0000成功，1001数据库操作失败</param>
        /// <param name="errMsg">出错信息</param>
        /// <returns>如果继续执行默认的创建工单逻辑，则返回true，否则返回false</returns>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            // Pump station reports are closed straight away, and the base then decides whether the
            // default case creation goes on.
            if (eventMainTable == "泵站上报事件表")
            {
                DataBaseHelper.ExecuteNonQuery("update " + eventMainTable + " set 事件状态='直接关闭' " +
                                "where 事件编号='" + SqlText(eventCode) + "'");
            }

            return base.AfterEventReport(eventName, eventMainTable, eventCode, out statusCode, out errMsg);
        }

        /// <summary>
        /// Returning false stops the handover, and errMsg says why. The check applies only at the
        /// 安全交底 node of 设备维修流程, when the form field 作业方式 is 密闭空间作业.
        /// </summary>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            if (param.caseInfo.FlowName == "设备维修流程" && param.caseInfo.NodeName == "安全交底")
            {
                //如果是密闭空间作业
                var target = param.flowNodeMeta.Values.Find(item => item.FieldName == "作业方式");
                if (target != null && target.FieldValue == "密闭空间作业")
                {
                    //判断是否有下井申请流程发起
                    string sql = "select [事件编号] from [工单事件工单关联表]" +
                                    "where 任务编号='" + SqlText(param.caseInfo.CaseNo) + "' and 业务类型='安全交底' and 关联任务来源='设备维修流程'" +
                                     " and 事件名称='首次下井申请'";

                    // First rule: a linked event named 首次下井申请 must exist for this case.
                    if (string.IsNullOrWhiteSpace(DBTool.ToString(DataBaseHelper.ExecuteScalar(sql))))
                    {
                        errMsg = "密闭空间作业需要发起首次下井申请流程!";
                        return false;
                    }

                    //判断首次审批流程是否结束
                    sql = "select [事件编号] from [工单事件工单关联表]" +
                               "where 任务编号='" + SqlText(param.caseInfo.CaseNo) + "' and 业务类型='安全交底' and 关联任务来源='设备维修流程'";

                    // Second rule: none of the case's linked 安全交底 events, whatever their name, may
                    // still have 是否结束 = 0 in the status table.
                    if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from [工单流程状态表] where [事件编号] in (" + sql + ") and 是否结束=0")) != 0)
                    {
                        errMsg = "密闭空间作业有下井申请流程未完成!";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces the text of each child of node with the 节点别名 configured for that node name in
        /// 设备维修流程. Nodes with a blank alias keep their text, and other flows are left untouched.
        /// </summary>
        public override void AfterGetSecondNodeMenTreeByStation(ref TreeNodeSerializable node, List<TableValue> values, 
                                                                string flowName, string userID, string station, 
                                     out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (flowName == "设备维修流程") //重命名节点
            {
                //修改节点名称
                DataTable dt_flowNodeConfig = DataBaseHelper.ExecuteDataTable("select * from 工单流程节点配置表 where 流程名称 = '" + flowName + "'", out errMsg);
                // A failed load only sets the error and the loop still runs. With no table, every
                // lookup fails and is reported node by node.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "获取流程节点配置信息失败:" + errMsg;
                }
                foreach (TreeNodeSerializable childNode in node.ChildNodes)
                {
                    //重命名结点名字
                    DataRow[] rows = null;
                    try
                    {
                        // Any exception from Select, for example on a null table, leaves rows null
                        // and is handled like a missing configuration.
                        rows = dt_flowNodeConfig.Select(" 节点名称 = '" + SqlText(childNode.Text) + "'");
                    }
                    catch { }
                    if (rows == null || rows.Length == 0)
                    {
                        // A node without configuration is reported but skipped, so the remaining
                        // nodes are still renamed. statusCode and errMsg end up describing the
                        // last such node.
                        statusCode = "EX1001";
                        errMsg = "获取节点配置信息失败!";
                        continue;
                    }
                    string alias = DBTool.ToString(rows[0]["节点别名"]);
                    if (!string.IsNullOrWhiteSpace(alias))
                    {
                        childNode.Text = alias;
                    }
                }
            }
        }

        /// <summary>
        /// An event in 巡检维修事件表 whose 事件状态 is 处理中 cannot start another case; every other case is
        /// decided by the base method.
        /// </summary>
        public override bool BeforeCreate(FlowInfoPostParam param, out string errMsg)
        {
            if (param.caseInfo.EventMainTable == "巡检维修事件表")
            {
                string eventCode = param.caseInfo.EventCode;
                //如果事件已经发起过流程且未结束
                string state = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件状态 from 巡检维修事件表 "+
                               "where 事件编号='"+SqlText(eventCode)+"'"));
                if (state == "处理中")
                {
                    errMsg = "正在处理的事件不允许再次分派";
                    return false;
                }
           }
            return base.BeforeCreate(param, out errMsg);
        }
    }
}
