/*
 * Hooks this module into the workflow engine by overriding CaseManagerInjection callbacks that
 * fire around case creation, handover and finish. Each callback matches the case's flow and node
 * name, then reads or writes the order table for that flow. On handover it copies order details
 * into the 表务中心消息表 message table or advances a meter's 水表状态 in 居民用户水表表. On finish it marks a
 * returning meter as 已退表, and on creation it stamps a sequential 工程编号 onto the order.
 * BeforeHandover can veto a handover while a linked child case is still open. AfterGetHandoverTree
 * narrows the next-step choices using GetNextNodeName. The SQL is built by string formatting, and
 * case number values go through EscapeSql before being spliced in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;

//using MelveTec.WorkFlowDotNet.BLL;
//using MelveTec.WorkFlowDotNet.DAL;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;

using TelnoDex;
using CityServer.LogManager;

namespace CityServer.Maintenance.DALRERO
{
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// Runs after a case is handed on. At most one branch acts, chosen by flow name, node name
        /// and, for the message branch, direction. Database errors come back through the out string
        /// and are logged for the 发表 branches, not raised.
        /// </summary>
        public override void AfterHandover(FlowInfoPostParam param)
        {
            // Sortable timestamp text; it is spliced into the insert below as 录入时间 for new message
            // rows.
            string currentTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            string error = "";

            // 故障调表 or 工程部内部销户流程办结报装中心通知
            if ((param.caseInfo.FlowName == "故障调表" && param.caseInfo.NodeName == "营业部验收" && param.caseInfo.Direction == 1)
                || (param.caseInfo.FlowName == "销户" && param.caseInfo.NodeName == "用户缴费" && param.caseInfo.Direction == 1))
            {
                string tableName = "";
                // Picks the order table the merge reads from, based on which of the two flows
                // matched above.
                if (param.caseInfo.FlowName == "故障调表")
                {
                    tableName = "故障调表工单表";
                }
                else if (param.caseInfo.FlowName == "销户")
                {
                    tableName = "销户工单表";
                }
                else
                {
                    return;
                }

                // Upserts one message row keyed by 工单编号. An existing row gets its user, address,
                // media and feedback columns refreshed; a new row is inserted with 是否已读 0 and the
                // current time. The source column 拆表视频 lands in 现场视频 and 反馈备注 lands in 现场反馈.
                DataBaseHelper.ExecuteNonQuery(string.Format(@"merge into 表务中心消息表 s 
                                        using (select 工单编号,用户名,用户号,用户地址,用水地址,现场图片,拆表视频,反馈备注,事件名称 from {0} where 工单编号 = '{1}') t
                                        on s.工单编号 = t.工单编号
                                        when matched then 
                                            update set s.用户名 = t.用户名,s.用户号 = t.用户号,s.用户地址 = t.用户地址,s.用水地址 = t.用水地址,s.现场图片 = t.现场图片,s.现场视频 = t.拆表视频,s.现场反馈 = t.反馈备注,s.流程名称 = t.事件名称
                                        when not matched then
                                            insert (工单编号,用户名,用户号,用户地址,用水地址,现场图片,现场视频,现场反馈,是否已读,录入时间,流程名称) values (t.工单编号,t.用户名,t.用户号,t.用户地址,t.用水地址,t.现场图片,t.拆表视频,t.反馈备注, 0, '{2}',t.事件名称);", tableName, EscapeSql(param.caseInfo.CaseNo), currentTime), out error);
            }
            // 发表流程
            else if (param.caseInfo.FlowName == "发表" && param.caseInfo.NodeName == "完善用户信息")
            {
                // Moves this order's meter rows to 已申请. Zero updated rows is treated as a failure
                // just like a database error.
                int recordCount = DataBaseHelper.ExecuteNonQuery(string.Format("update 居民用户水表表 set 水表状态 = '已申请' where 工单编号 = '{0}'", EscapeSql(param.caseInfo.CaseNo)), out error);

                if (recordCount < 1 || !string.IsNullOrWhiteSpace(error))
                {
                    // The failure is logged with the case number and the error text.
                    Logger.Append(DateTime.Now, "发表流程水表状态修改", "AfterHandOver", 1.0, "更新状态失败", "工单编号：" + param.caseInfo.CaseNo + ", 节点： 完善用户信息失败原因：" + error, DBTool.GetClientIP());
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "发表" && param.caseInfo.NodeName == "发表")
            {
                // Moves this order's meter rows to 已发表; zero updated rows or an error is logged.
                int recordCount = DataBaseHelper.ExecuteNonQuery(string.Format("update 居民用户水表表 set 水表状态 = '已发表' where 工单编号 = '{0}'", EscapeSql(param.caseInfo.CaseNo)), out error);

                if (recordCount < 1 || !string.IsNullOrWhiteSpace(error))
                {
                    Logger.Append(DateTime.Now, "发表流程水表状态修改", "AfterHandOver", 1.0, "更新状态失败", "工单编号：" + param.caseInfo.CaseNo + ", 节点： 发表， 失败原因：" + error, DBTool.GetClientIP());
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "发表" && param.caseInfo.NodeName == "配表确认")
            {
                // Moves this order's meter rows to 已配表; zero updated rows or an error is logged.
                int recordCount = DataBaseHelper.ExecuteNonQuery(string.Format("update 居民用户水表表 set 水表状态 = '已配表' where 工单编号 = '{0}'", EscapeSql(param.caseInfo.CaseNo)), out error);

                if (recordCount < 1 || !string.IsNullOrWhiteSpace(error))
                {
                    Logger.Append(DateTime.Now, "发表流程水表状态修改", "AfterHandOver", 1.0, "更新状态失败", "工单编号：" + param.caseInfo.CaseNo + ", 节点： 完善用户信息失败原因：" + error, DBTool.GetClientIP());
                    return;
                }
            }
        }

        /// <summary>
        /// Runs when a case finishes; only the 发表 flow's 确认完成 node does anything here.
        /// </summary>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string error = "";

            // 发表流程
            if (param.caseInfo.FlowName == "发表" && param.caseInfo.NodeName == "确认完成")
            {
                // The extra 水表状态 = '退表中' condition means only meters already being returned become
                // 已退表. An order with no such meter updates zero rows and is logged as a failure.
                int recordCount = DataBaseHelper.ExecuteNonQuery(string.Format("update 居民用户水表表 set 水表状态 = '已退表' where 工单编号 = '{0}' and 水表状态 = '退表中'", EscapeSql(param.caseInfo.CaseNo)), out error);

                if (recordCount < 1 || !string.IsNullOrWhiteSpace(error))
                {
                    Logger.Append(DateTime.Now, "发表流程水表状态修改", "AfterFinish", 1.0, "更新状态失败", "工单编号：" + param.caseInfo.CaseNo + ", 节点： 完善用户信息失败原因：" + error, DBTool.GetClientIP());
                    return;
                }
            }
            
        }

        /// <summary>
        /// Stamps a new 工程编号 onto the order that a new case just created. Two flow groups use
        /// different number formats, and any lookup error or empty result returns without writing.
        /// </summary>
        public override void AfterCreate(FlowInfoPostParam param)
        {
            string error = "";

            // 市政和改造工程
            if ((param.caseInfo.FlowName == "市政工程" && param.caseInfo.NodeName == "立项") || (param.caseInfo.FlowName == "改造工程" && param.caseInfo.NodeName == "立项"))
            {
                // The order table name comes from 工单流程节点配置表 for this flow and node; without it
                // there is no table to update.
                string tableName = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 表名 from 工单流程节点配置表 where 流程名称 = '{0}' and 节点名称 = '{1}'", param.caseInfo.FlowName, param.caseInfo.NodeName), out error));

                if (string.IsNullOrWhiteSpace(tableName) || !string.IsNullOrWhiteSpace(error))
                {
                    return;
                }

                // Loads the order row only to read its 工程类型.
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from {0} where 工单编号 = '{1}'", tableName, EscapeSql(param.caseInfo.CaseNo)), out error);

                if (dt.Rows.Count < 1 || !string.IsNullOrWhiteSpace(error))
                {
                    return;
                }

                string projectType = dt.Rows[0]["工程类型"].ToString();
                // Type code: 01, 02 or 03 for the three named types, and 04 for anything else,
                // including an empty type.
                string code = "04";
                string projectNum = "";
                switch (projectType)
                {
                    case "生活用水":
                        {
                            code = "01";
                        }
                        break;
                    case "工业用水":
                        {
                            code = "02";
                        }
                        break;
                    case "污水":
                        {
                            code = "03";
                        }
                        break;
                }

                string newCaseNo;
                string year = DBTool.ToString(DateTime.Now.Year);

                // Counts orders in both project tables whose 工程编号 already contains -year-. The
                // next number is this count plus one, so numbering restarts each year and is
                // shared by the two flows.
                int recordCount = DataBaseHelper.GetRecordCount(string.Format(@"select 工单编号 from 改造工程事件工单表  where 工程编号 like '%-{0}-%'
                                        union all select 工单编号 from 市政工程事件工单表 where 工程编号 like '%-{0}-%'", year), out error);
                if (recordCount < 0 || !string.IsNullOrWhiteSpace(error))
                {
                    return;
                }

                // Left-pads the next number to four digits: a count of 11 gives 12 and then 0012.
                // From 1000 on the number is written as is, so past 9999 it grows to five digits.
                if (recordCount + 1 < 10)
                {
                    projectNum = "000" + (recordCount + 1);
                }
                else if (recordCount + 1 < 100)
                {
                    projectNum = "00" + (recordCount + 1);
                }
                else if (recordCount + 1 < 1000)
                {
                    projectNum = "0" + (recordCount + 1);
                }
                else
                {
                    projectNum = (recordCount + 1) + "";
                }

                // Example: BizCode X, a count of 11 and type 生活用水 give X-<year>-010012.
                newCaseNo = param.caseInfo.BizCode + "-" + year + "-" + code + projectNum;

                // Writes the number back into the order table found above, matched by the case's
                // 工单编号.
                recordCount = DataBaseHelper.ExecuteNonQuery(string.Format("update {2} set 工程编号 = '{0}' where 工单编号 = '{1}'", EscapeSql(newCaseNo), EscapeSql(param.caseInfo.CaseNo), tableName), out error);

                return;
            }

            // 单位用户（工商用水、农村含水、市政设施），居民用户，污水入网
            if ((param.caseInfo.FlowName == "故障调表" && param.caseInfo.NodeName == "用户申请") || (param.caseInfo.FlowName == "销户" && param.caseInfo.NodeName == "用户申请") || (param.caseInfo.FlowName == "单位用户" && param.caseInfo.NodeName == "用户申请")
                || (param.caseInfo.FlowName == "居民用户" && param.caseInfo.NodeName == "用户申请") || (param.caseInfo.FlowName == "污水入网" && param.caseInfo.NodeName == "用户申请") || (param.caseInfo.FlowName == "污水征询" && param.caseInfo.NodeName == "用户申请"))
            {
                string tableName = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 表名 from 工单流程节点配置表 where 流程名称 = '{0}' and 节点名称 = '{1}'", param.caseInfo.FlowName, param.caseInfo.NodeName), out error));

                if (string.IsNullOrWhiteSpace(tableName) || !string.IsNullOrWhiteSpace(error))
                {
                    return;
                }

                string bizCode = param.caseInfo.BizCode;
                string month;
                // Two-digit month (March gives 03), so the LIKE patterns and the generated number
                // use the same form.
                if (DateTime.Now.Month < 10)
                {
                    month = "0" + DBTool.ToString(DateTime.Now.Month);
                }
                else
                {
                    month = DBTool.ToString(DateTime.Now.Month);
                }

                string projectNum = "";

                string year = DBTool.ToString(DateTime.Now.Year);

                // Counts orders in all six tables whose 工程编号 contains -year-month. Numbering
                // therefore restarts every month and is shared across these flows.
                int recordCount = DataBaseHelper.GetRecordCount(string.Format(@"select 工单编号 from 故障调表工单表  where 工程编号 like '%-{0}-{1}%'
                                        union all select 工单编号 from 销户工单表 where 工程编号 like '%-{0}-{1}%'
                                        union all select 工单编号 from 单位用户工单表 where 工程编号 like '%-{0}-{1}%'
                                        union all select 工单编号 from 居民新装与改装工单表 where 工程编号 like '%-{0}-{1}%'
                                        union all select 工单编号 from 污水入网工单表 where 工程编号 like '%-{0}-{1}%'
                                        union all select 工单编号 from 污水征询工单表 where 工程编号 like '%-{0}-{1}%'", year, month), out error);
                if (recordCount < 0 || !string.IsNullOrWhiteSpace(error))
                {
                    return;
                }

                // Same four-digit padding as the project branch: a count of 7 gives 0008.
                if (recordCount + 1 < 10)
                {
                    projectNum = "000" + (recordCount + 1);
                }
                else if (recordCount + 1 < 100)
                {
                    projectNum = "00" + (recordCount + 1);
                }
                else if (recordCount + 1 < 1000)
                {
                    projectNum = "0" + (recordCount + 1);
                }
                else
                {
                    projectNum = (recordCount + 1) + "";
                }

                // Format is BizCode-year- followed by the month and the padded number: seven
                // earlier orders in March give <BizCode>-<year>-030008.
                string newCaseNo = bizCode + "-" + year + "-" + month + projectNum;

                recordCount = DataBaseHelper.ExecuteNonQuery(string.Format("update {2} set 工程编号 = '{0}' where 工单编号 = '{1}'", EscapeSql(newCaseNo), EscapeSql(param.caseInfo.CaseNo), tableName), out error);

                return;
            }
        }

        /// <summary>
        /// 工单办结时判断操作
        /// </summary>
        /// <returns></returns>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            // Returning false blocks the handover, and errMsg tells the user why. Every flow and
            // node other than the one checked passes.
            errMsg = "";
            string flowName = param.caseInfo.FlowName; string nodeName = param.caseInfo.NodeName;
            if (flowName == "污水入网" && nodeName == "用户内部管道验收")
            {
                //检查用户管道报装表是否办理进行
                string sqlcase = "select [工单编号] from [用户管道工单表] where 工程编号='" + EscapeSql(param.caseInfo.CaseNo) + "' and 工单编号 is not null and 工单编号<>''";
                // Counts those cases still live in FLOW_CASEINFO (历史标志 0); any live one blocks the
                // handover.
                sqlcase = "select count(*) from [FLOW_CASEINFO] where 案件编号 in (" + sqlcase + ") and 历史标志=0";
                bool blnRstu = CityServer.Lawer.DBTool.ToInt(CityServer.Lawer.DataBaseHelper.ExecuteScalar(sqlcase)) == 0;
                if (!blnRstu)
                {
                    errMsg = "请先办理完用户管理子流程!";
                }
                return blnRstu;
            }



            return true;
        }

        /// <summary>
        ///获取工单办理后的节点
        /// </summary>
        /// <param name="node"></param>
        /// <param name="step"></param>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <param name="stepID"></param>
        /// <param name="direction"></param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterGetHandoverTree(ref TreeNodeSerializable node, MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            // Returns true with statusCode 0000 on every path; it only reshapes the node tree.
            statusCode = "0000";
            errMsg = "";
            string theStep = "";
            // Only these two 单位用户 nodes get their next step narrowed; any other flow or node keeps
            // the full tree.
            if (flowName == "单位用户" && nodeName == "工程部内部审核")
            {
                theStep = GetNextNodeName(step.CaseNo, nodeName);
            }
            if (flowName == "单位用户" && nodeName == "上传竣工资料")
            {
                theStep = GetNextNodeName(step.CaseNo, nodeName);
            }
            // An empty name also covers an unrecognised 业务类型, so the tree stays as given.
            if (string.IsNullOrEmpty(theStep)) return true;
            TreeNodeSerializable tvnode=null;
            // Finds the first child whose Text equals the chosen step name.
            foreach(TreeNodeSerializable t in node.ChildNodes){
                bool b = false;
                if (t.Text == theStep){
                    tvnode=t;
                    b=true;
                    break;
                }
                if(b)break;
            }
            // Replaces all children with that single match; if no child matched, the children are
            // left untouched.
            if(tvnode!=null)
            node.ChildNodes = new TreeNodeSerializable[] { tvnode };
            return true;
        }
        /// <summary>
        /// 获取预算、决算
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        private string GetNextNodeName(string caseno, string nodeName)
        {
            // Reads the order's 业务类型, which decides the next-step name for both nodes.
            string bizType = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select 业务类型 from 单位用户工单表 where 工单编号='" + EscapeSql(caseno) + "'"));
            // The pattern is a character class matching the characters '/', 'n' and 'r'. The case
            // labels below contain none of them, and the uppercase 'DN' is unaffected.
            bizType = System.Text.RegularExpressions.Regex.Replace(bizType, @"[/n/r]", "");
            // Removes line breaks, spaces and tabs, so a value padded with whitespace still
            // matches a case label.
            bizType = bizType.Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "");
            string result = "";
            // DN15 types go to 接单 after 工程部内部审核 and to GIS录入 after the other node. The larger and
            // business types go to 预算 or 决算 in the same way. Anything else yields an empty string.
            switch (bizType)
            {
                case "农村一户一表等于DN15":
                case "居民等于DN15":
                    result = nodeName == "工程部内部审核" ? "接单" : "GIS录入";
                    break;
                case "农村一户一表大于等于DN20":
                case "居民大于等于DN20":
                case "单位用户":
                case "口径变更":
                case "移表":
                    result = nodeName == "工程部内部审核" ? "预算" : "决算";
                    break;
            }
            return result;
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal: a'b
            // becomes a''b. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
