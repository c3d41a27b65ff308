/*
 * Implements the workflow hooks for regulator and valve work orders, ledger maintenance dates,
 * construction follow-up reports and the repair-flow handover tree. Every hook branches on flow,
 * node, event or table names and works through direct SQL. Across the hooks, the row in 工单流程状态表
 * for a case moves through three stages. AfterCreate sets it to 待开关 or 待开通, AfterHandover sets it
 * to 待审核, and AfterFinish sets it to 完成. When AfterFinish closes a 调压器开通 review that has failed
 * check items, it creates a 调压器整改 case and inserts the items that BeforeHandover later checks.
 * Case strings go into quoted literals through EscapeSql, and table names passed in as parameters
 * go through QuoteIdentifier. Most failures are written to Logger.Append instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using System.Data;
using CityServer.Lawer;
using Robot;
using CityServer.LogManager;
using MelveTec.WorkFlowDotNet.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using MelveTec.WorkFlowDotNet.Utility;

namespace CityServer.DorleLix
{
    /// <summary>
    /// 接口实现
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// 流程创建后预处理接口
        /// </summary>
        /// <param name="param"></param>
        public override void AfterCreate(FlowInfoPostParam param)
        {
            //判断是否是上报事件
            if (param.caseInfo.NodeName == "创建")
            {
                // Only these three flows are acted on at the 创建 node. For them, a follow-up post
                // is built and sent so the case is handed straight on to its first working node.
                // Every other flow, and every other node, passes through this hook untouched.
                if (param.caseInfo.FlowName == "配合开关阀门" || param.caseInfo.FlowName == "配合开关调压器" || param.caseInfo.FlowName == "调压器开通")
                {
                    #region 推送数据到下一步
                    // A fresh CaseInfo is used instead of reusing param.caseInfo. As a result,
                    // only the identity and event fields copied here, plus the per-flow fields set
                    // below, reach PostFlowNodeData.
                    CaseInfo caseInfo = new CaseInfo();
                    caseInfo.CaseNo = param.caseInfo.CaseNo;
                    caseInfo.StepID = param.caseInfo.StepID;
                    caseInfo.EventName = param.caseInfo.EventName;
                    caseInfo.EventCode = param.caseInfo.EventCode;
                    caseInfo.EventMainTable = param.caseInfo.EventMainTable;
                    caseInfo.UserID = param.caseInfo.UserID;

                    // startSql is set only for 调压器开通, while stepSql is set for all three flows. A
                    // null left in either one is skipped by the IsNullOrWhiteSpace checks below.
                    string startSql = null;
                    string stepSql = null;
                    if (param.caseInfo.FlowName == "配合开关阀门")
                    {      
                        //设置流程相关参数
                        caseInfo.FlowName = "配合开关阀门";
                        // Both 配合 flows post to the same 开关 node with identical settings. They
                        // differ only in FlowName.
                        caseInfo.NodeName = "开关";
                        caseInfo.Opinion = "";//处理意见
                        caseInfo.Undertakeman = "";//承办人
                        caseInfo.Direction = 1;//意见指向
                        caseInfo.IsCreate = 0;//是否新建调查报告
                        caseInfo.OperType = "办理";

                      
                        // The status row for the case becomes 待开关 and is stamped with the database
                        // server's GETDATE(). AfterHandover later moves this row to 待审核 when the
                        // 开关 node is handed over.
                        stepSql = "update 工单流程状态表 set 更新状态 = '待开关', 更新时间 = GETDATE() where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'";
                    }
                    if (param.caseInfo.FlowName == "配合开关调压器")
                    {
                        //设置流程相关参数
                        caseInfo.FlowName = "配合开关调压器";
                        caseInfo.NodeName = "开关";
                        caseInfo.Opinion = "";//处理意见
                        caseInfo.Undertakeman = "";//承办人
                        caseInfo.Direction = 1;//意见指向
                        caseInfo.IsCreate = 0;//是否新建调查报告
                        caseInfo.OperType = "办理";
                        
                        stepSql = "update 工单流程状态表 set 更新状态 = '待开关', 更新时间 = GETDATE() where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'";
                    }
                    if (param.caseInfo.FlowName == "调压器开通")
                    {
                        //设置流程相关参数
                        caseInfo.FlowName = "调压器开通";
                        // The 开通 node is the handover point that AfterHandover watches to set 待审核
                        // and possibly write 通气时间.
                        caseInfo.NodeName = "开通";
                        caseInfo.Opinion = "";//处理意见
                        caseInfo.Undertakeman = "";//承办人
                        caseInfo.Direction = 1;//意见指向
                        caseInfo.IsCreate = 0;//是否新建调查报告
                        caseInfo.OperType = "办理";

                        // The feedback row for this case receives the event code and report time.
                        // AfterFinish later reads the same row's check columns when the 审核 node
                        // finishes.
                        startSql = "update 新开通调压器碰通反馈表 set 事件编号 = '" + EscapeSql(param.caseInfo.EventCode) + "', 上报时间 = getdate() where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'";
                        stepSql = "update 工单流程状态表 set 更新状态 = '待开通', 更新时间 = GETDATE() where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'";
                    }
                    

                    // Both status updates run before the post below. The status table therefore
                    // already shows the waiting state when PostFlowNodeData is called.
                    if (!string.IsNullOrWhiteSpace(startSql))
                    {
                        DataBaseHelper.ExecuteNonQuery(startSql);
                    }
                    if (!string.IsNullOrWhiteSpace(stepSql))
                    {
                        DataBaseHelper.ExecuteNonQuery(stepSql);
                    }
                    
                    // The copied CaseInfo becomes the only content of the new post parameter. No
                    // flowNodeMeta values are added for this post.
                    FlowInfoPostParam flowInfoParam = new FlowInfoPostParam();
                    flowInfoParam.caseInfo = caseInfo;

                    FlowConfigOper flowConfigOper = new FlowConfigOper();
                    string statusCode;
                    string errMsg;
                    // This is the same FlowConfigOper.PostFlowNodeData call that AfterFinish uses
                    // to create the 调压器整改 case. There, a return of zero or less, or a non-empty
                    // err, is treated as failure.
                    flowConfigOper.PostFlowNodeData(flowInfoParam, out statusCode, out errMsg);
                    #endregion
                }
            }
        }

        /// <summary>
        /// 移交前验证
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            // The defaults are an empty errMsg and true. Any flow or node other than 调压器整改 at 整改
            // is therefore allowed to hand over.
            errMsg = "";
            bool res = true;
            // Handover from 整改 is allowed only when every item row of the case in 调压器整改反馈表 has
            // both a photo after the fix and a fix time. AfterFinish inserts these rows, one per
            // failed check item.
            if (param.caseInfo.FlowName == "调压器整改" && param.caseInfo.NodeName == "整改")
            {
                string sql = @"select 整改后照片,整改时间 from 调压器整改反馈表 where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'";
                // The helper's error text is passed back through errMsg. This path relies on
                // errMsg being exactly "" after a successful query.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "")
                {
                    // A failed query blocks the handover, and the helper's message is passed back
                    // as the reason.
                    return false;
                }
                else
                {
                    // The loop does not stop at the first incomplete row, but every incomplete row
                    // sets the same message and false. If there are no rows at all, res stays true
                    // and the handover is allowed.
                    foreach (DataRow dr in dt.Rows)
                    {
                        // An empty value from DBTool.ToString in either column marks the item as
                        // unfinished. For example, a row with a photo but an empty 整改时间 blocks the
                        // handover.
                        if (string.IsNullOrEmpty(DBTool.ToString(dr["整改后照片"])) || string.IsNullOrEmpty(DBTool.ToString(dr["整改时间"])))
                        {
                            errMsg = "还有待完成的整改项";
                            res = false;
                        }
                    }



                }

            }
            return res;
        }

        /// <summary>
        /// 移交后
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override void AfterHandover(FlowInfoPostParam param)
        {
            // When the 开关 node of either 配合 flow is handed over, the case status moves from 待开关 to
            // 待审核. A failure is logged but does not stop the handover.
            if (param.caseInfo.FlowName == "配合开关调压器" || param.caseInfo.FlowName == "配合开关阀门")
            {
                if (param.caseInfo.NodeName == "开关")
                {

                    string err = "";
                    string str = "";
                    #region 更新单号状态
                    {
                        //更新工单状态
                        if (DataBaseHelper.ExecuteNonQuery("update  工单流程状态表 set 更新状态 = '待审核' where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err) < 0 || err != "")
                        {
                            // FlowName is concatenated into the format string itself, and CaseNo
                            // fills {0}. For example, flow 配合开关阀门 with case A1 gives
                            // "配合开关阀门状态更新失败，，任务编号：A1".
                            str = string.Format(param.caseInfo.FlowName + "状态更新失败，，任务编号：{0}", param.caseInfo.CaseNo);
                            // The arguments are the time, a category text, a method label, the
                            // value 1, a short message, the detail text and the client IP from
                            // DBTool. The same label "AfterEventReport" is reused in every hook.
                            Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                        }
                    }
                    #endregion

                }
               
            }
            // After the 开通 handover, the status becomes 待审核. Then 通气时间 on the case's event main
            // table is set to now, but only when that row's 是否开通调压器 is 是.
            if (param.caseInfo.FlowName == "调压器开通" && param.caseInfo.NodeName == "开通")
            {

                // err is shared by the three queries in this branch. Each query overwrites the
                // previous value.
                string err = "";
                string str = "";
                #region 更新单号状态
                {
                    //更新工单状态
                    if (DataBaseHelper.ExecuteNonQuery("update  工单流程状态表 set 更新状态 = '待审核' where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err) < 0 || err != "")
                    {
                        str = string.Format(param.caseInfo.FlowName + "状态更新失败，，任务编号：{0}", param.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "流程移交", "AfterEventReport", 1, "更新失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                    }
                }
                #endregion

                #region 回写事件详情表，通气时间
                {
                    //查询是否开通调压器
                    DataTable dt_isStart = DataBaseHelper.ExecuteDataTable("select 是否开通调压器 from "+QuoteIdentifier(param.caseInfo.EventMainTable)+" where  工单编号 = '"+EscapeSql(param.caseInfo.CaseNo)+"'", out err);
                    // A failed lookup is only logged and does not return. The guard below checks
                    // err again, so no update is attempted.
                    if (err != "")
                    {
                        str = string.Format(param.caseInfo.FlowName + "获取表数据失败，，任务编号：{0}", param.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "流程移交", "AfterEventReport", 1, "更新失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                    }
                    
                    // Rows[0] is read only when the query above succeeded and returned a row.
                    if (err == "" && dt_isStart != null && dt_isStart.Rows.Count > 0 && DBTool.ToString(dt_isStart.Rows[0]["是否开通调压器"]) == "是")
                    {
                        // 通气时间 is written from DateTime.Now.ToString() inside a quoted literal.
                        // The value therefore depends on the server culture's date format. The
                        // table name comes from EventMainTable through QuoteIdentifier.
                        DataBaseHelper.ExecuteNonQuery( "update " + QuoteIdentifier(param.caseInfo.EventMainTable) + " set 通气时间 = '"+System.DateTime.Now.ToString()+"' where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err);
                        if (err != "")
                        {
                            str = string.Format(param.caseInfo.FlowName + "通气时间更新失败，，任务编号：{0}", param.caseInfo.CaseNo);
                            Logger.Append(DateTime.Now, "流程移交", "AfterEventReport", 1, "更新失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                        }
                    }



                }
                #endregion

            }
            // At the 整改 handover, this branch runs the same two steps as the 开通 branch. It sets
            // 待审核, then writes 通气时间 when 是否开通调压器 is 是, this time against the event main table of
            // the rectification case.
            if (param.caseInfo.FlowName == "调压器整改" && param.caseInfo.NodeName == "整改")
            {

                string err = "";
                string str = "";
                #region 更新单号状态
                {
                    //更新工单状态
                    if (DataBaseHelper.ExecuteNonQuery("update  工单流程状态表 set 更新状态 = '待审核' where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err) < 0 || err != "")
                    {
                        str = string.Format(param.caseInfo.FlowName + "状态更新失败，，任务编号：{0}", param.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "流程移交", "AfterEventReport", 1, "更新失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                    }
                }
                #endregion

                #region 回写事件详情表，通气时间
                {
                    //查询是否开通调压器
                    DataTable dt_isStart = DataBaseHelper.ExecuteDataTable("select 是否开通调压器 from " + QuoteIdentifier(param.caseInfo.EventMainTable) + " where  工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err);
                    if (err != "")
                    {
                        str = string.Format(param.caseInfo.FlowName + "获取表数据失败，，任务编号：{0}", param.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "流程移交", "AfterEventReport", 1, "更新失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                    }

                    // As above, Rows[0] is read only when the select succeeded and returned at
                    // least one row.
                    if (err == "" && dt_isStart != null && dt_isStart.Rows.Count > 0 && DBTool.ToString(dt_isStart.Rows[0]["是否开通调压器"]) == "是")
                    {
                        DataBaseHelper.ExecuteNonQuery("update " + QuoteIdentifier(param.caseInfo.EventMainTable) + " set 通气时间 = '" + System.DateTime.Now.ToString() + "' where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err);
                        if (err != "")
                        {
                            str = string.Format(param.caseInfo.FlowName + "通气时间更新失败，，任务编号：{0}", param.caseInfo.CaseNo);
                            Logger.Append(DateTime.Now, "流程移交", "AfterEventReport", 1, "更新失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                        }
                    }



                }
                #endregion

            }
        }


        /// <summary>
        /// 流程结束时操作
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            // When the 审核 node of either 配合 flow finishes, the status row is set to 完成. This is
            // the last step of that flow's status path.
            if (param.caseInfo.FlowName == "配合开关调压器" || param.caseInfo.FlowName == "配合开关阀门")
            {
                if (param.caseInfo.NodeName == "审核")
                {
                   
                    string err = "";
                    string str = "";
                    #region 更新单号状态
                    {
                        //更新单号状态
                        if (DataBaseHelper.ExecuteNonQuery("update  工单流程状态表 set 更新状态 = '完成' where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err) < 0 || err != "")
                        {
                            str = string.Format(param.caseInfo.FlowName + "状态更新失败，，任务编号：{0}", param.caseInfo.CaseNo);
                            Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                        }
                    }
                    #endregion

                }
                
            }
            // When a 调压器开通 review finishes, the case is first set to 完成. The feedback row is then
            // checked, and a 调压器整改 case is created if any check item failed.
            if ( param.caseInfo.FlowName == "调压器开通" && param.caseInfo.NodeName == "审核")
            {             
                string err = "";
                // str is overwritten as the out status argument of PostFlowNodeData and
                // RelateEventToTask. The log messages in this branch use str2 instead.
                string str = "0000";
                string str2 = "";
                #region 更新单号状态
                {
                    //更新工单状态
                    if (DataBaseHelper.ExecuteNonQuery("update  工单流程状态表 set 更新状态 = '完成' where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err) < 0 || err != "")
                    {
                        str2 = string.Format(param.caseInfo.FlowName + "状态更新失败，，任务编号：{0}", param.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param.caseInfo.CaseNo, str2, DBTool.GetClientIP());
                    }
                }
                #endregion
                
                #region 检查判断检查是否通过，不通过则生成整改
                
                // Every column of the case's feedback row is read. Only Rows[0] is used below, and
                // the column list comes from the sys.syscolumns query that follows.
                DataTable dt_content = DataBaseHelper.ExecuteDataTable("select * from 新开通调压器碰通反馈表 where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err);
                //新开通调压器碰通反馈表中所有检查项字段
                DataTable dt = DataBaseHelper.ExecuteDataTable("select name from sys.syscolumns where id=object_id('" + "新开通调压器碰通反馈表" + "')", out err);

                // res becomes true when at least one check column of the feedback row holds
                // exactly "否".
                bool res = false;
                // dt lists every column name of 新开通调压器碰通反馈表, and each name is used to index the
                // feedback row. 是否开通调压器 is excluded because it is a state field, copied to the new
                // case and used to gate the pressure fields. For example, columns 外观=否 and
                // 是否开通调压器=否 count only 外观, so res becomes true.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (DBTool.ToString(dt_content.Rows[0][DBTool.ToString(dt.Rows[i][0])]) == "否" && DBTool.ToString(dt.Rows[i][0]) != "是否开通调压器")
                    {
                        res = true;
                    }
                }
                if (res)
                {
                    //获取开通节点承办人
                    DataTable dt_user = DataBaseHelper.ExecuteDataTable("select t.承办人ID from LANDFLOWGLOB t join FLOWNODE t1 on t.活动ID = t1.活动ID where t1.节点名称 = '开通' and 案件编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err);
                    // The new rectification case needs the handler of the 开通 node, found through
                    // LANDFLOWGLOB and FLOWNODE by case number. If no handler is found or the
                    // query fails, the method returns after logging. In that case no 整改 case is
                    // created, even though the status is already 完成.
                    if (dt_user.Rows.Count <=0 || err != "")
                    {
                        str2 = string.Format("获取开通节点承办人失败，，任务编号：{0}", param.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param.caseInfo.CaseNo, str2, DBTool.GetClientIP());
                        return;
                    }
                    //生成整改任务
                    FlowInfoPostParam param_zg = new FlowInfoPostParam();
                    // The new case enters the 调压器整改 flow at its 创建 node. Its event is 整改事件上报,
                    // stored in 调压器整改工单事件表 with BizCode ZG. The IsCreate value here is 2, while
                    // AfterCreate uses 0.
                    param_zg.caseInfo.BizCode = "ZG";
                    param_zg.caseInfo.EventMainTable = "调压器整改工单事件表";
                    param_zg.caseInfo.EventName = "整改事件上报";
                    param_zg.caseInfo.FlowName = "调压器整改";
                    param_zg.caseInfo.IsCreate = 2;
                    param_zg.caseInfo.NodeName = "创建";
                    param_zg.caseInfo.Opinion = "";
                    param_zg.caseInfo.TableGroup = "";
                    // The new rectification order goes to whoever handled the 开通 node of this
                    // case. If the lookup above found no row, the failure is logged and this hook
                    // returns before reaching here.
                    param_zg.caseInfo.Undertakeman = "134/" + dt_user.Rows[0]["承办人ID"];
                    // The rectification case is created under the user who finished this review.
                    param_zg.caseInfo.UserID = param.caseInfo.UserID;
                    // 开通工单编号 stores the originating 开通 case number on the new case. The fields
                    // that follow are copied by identical column names from the feedback row.
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "开通工单编号", FieldValue = param.caseInfo.CaseNo});
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "调压器名称", FieldValue = DBTool.ToString(dt_content.Rows[0]["调压器名称"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "位置", FieldValue = DBTool.ToString(dt_content.Rows[0]["位置"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "调压器编号", FieldValue = DBTool.ToString(dt_content.Rows[0]["调压器编号"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "生产商", FieldValue = DBTool.ToString(dt_content.Rows[0]["生产商"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "调压器厂家负责人", FieldValue = DBTool.ToString(dt_content.Rows[0]["调压器厂家负责人"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "厂家电话", FieldValue = DBTool.ToString(dt_content.Rows[0]["厂家电话"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "施工单位", FieldValue = DBTool.ToString(dt_content.Rows[0]["施工单位"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "施工单位负责人", FieldValue = DBTool.ToString(dt_content.Rows[0]["施工单位负责人"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "施工方电话", FieldValue = DBTool.ToString(dt_content.Rows[0]["施工方电话"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "甲方代表", FieldValue = DBTool.ToString(dt_content.Rows[0]["甲方代表"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "甲方代表电话", FieldValue = DBTool.ToString(dt_content.Rows[0]["甲方代表电话"]) });
                    param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "是否开通调压器", FieldValue = DBTool.ToString(dt_content.Rows[0]["是否开通调压器"]) });
                    // The pressure readings and 通气时间 are copied only when the regulator was
                    // recorded as 是. Otherwise these fields are not sent with the new case.
                    if (DBTool.ToString(dt_content.Rows[0]["是否开通调压器"]) == "是")
                    {
                        param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "主路运行压力", FieldValue = DBTool.ToString(dt_content.Rows[0]["主路运行压力"]) });
                        param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "主路关闭压力", FieldValue = DBTool.ToString(dt_content.Rows[0]["主路关闭压力"]) });
                        param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "主路切断压力", FieldValue = DBTool.ToString(dt_content.Rows[0]["主路切断压力"]) });
                        param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "辅路运行压力", FieldValue = DBTool.ToString(dt_content.Rows[0]["辅路运行压力"]) });
                        param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "辅路关闭压力", FieldValue = DBTool.ToString(dt_content.Rows[0]["辅路关闭压力"]) });
                        param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "辅路切断压力", FieldValue = DBTool.ToString(dt_content.Rows[0]["辅路切断压力"]) });
                        param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "放散压力", FieldValue = DBTool.ToString(dt_content.Rows[0]["放散压力"]) });
                        param_zg.flowNodeMeta.Values.Add(new TableValue() { FieldName = "通气时间", FieldValue = DBTool.ToString(dt_content.Rows[0]["通气时间"]) });
                    }
                    // A separate FlowConfigOper instance posts the new case. Its result decides
                    // whether the steps below run at all.
                    FlowConfigOper zg = new FlowConfigOper();
                    // When creation fails, a log entry is written and the status update, linking
                    // and item inserts below are skipped.
                    if (zg.PostFlowNodeData(param_zg, out str, out err) <= 0 || err != "")
                    {
                        str2 = string.Format("调压器整改任务生成失败，，任务编号：{0}", param.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param.caseInfo.CaseNo, str2, DBTool.GetClientIP());
                        return;
                    }
                    //更新工单状态
                    if (DataBaseHelper.ExecuteNonQuery("update  工单流程状态表 set 更新状态 = '待整改' where 工单编号 = '" + EscapeSql(param_zg.caseInfo.CaseNo) + "'", out err) <= 0 || err != "")
                    {
                        // param_zg.caseInfo.CaseNo is never assigned in this method. The status
                        // update, the ID lookup and the item inserts all use whatever value it
                        // holds after PostFlowNodeData.
                        str2 = string.Format("配合开关阀门状态更新失败，，任务编号：{0}", param_zg.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param_zg.caseInfo.CaseNo, str2, DBTool.GetClientIP());
                    }
                    //查看整改关联事件是否关联成功
                    DataTable dt_tmp = DataBaseHelper.ExecuteDataTable("select ID from " + QuoteIdentifier(param_zg.caseInfo.EventMainTable) + " where 工单编号 = '" + EscapeSql(param_zg.caseInfo.CaseNo) + "'",out err);
                    // The new case's event row ID is looked up by its case number in 调压器整改工单事件表.
                    // RelateEventToTask then links that event to the 开通 case, and a result of zero
                    // or less is logged.
                    if (EventManageOper.RelateEventToTask(param.caseInfo.FlowName, param.caseInfo.CaseNo, param_zg.caseInfo.EventName, param_zg.caseInfo.EventMainTable, DBTool.ToInt(dt_tmp.Rows[0]["ID"]), param_zg.caseInfo.UserID, "", out str, out err) <= 0)
                    {
                        str2 = string.Format("开通事件关联整改事件失败，，任务编号：{0}", param_zg.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param_zg.caseInfo.CaseNo, str2, DBTool.GetClientIP());
                    }

                    //插入不符合条件的整改项目
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // This is the same test as in the first pass, now inserting one
                        // rectification item per failed column. The description and photo come
                        // from companion columns named after the item. For example, item 外观 reads
                        // 外观不符合描述 and 外观不符合照片. BeforeHandover later requires each inserted row to
                        // receive a photo after the fix and a fix time.
                        if (DBTool.ToString(dt_content.Rows[0][DBTool.ToString(dt.Rows[i][0])]) == "否" && DBTool.ToString(dt.Rows[i][0]) != "是否开通调压器")
                        {
                            DataBaseHelper.ExecuteNonQuery("insert into 调压器整改反馈表(工单编号,整改项,整改描述,整改前照片) "+
                                                          "values('" + EscapeSql(param_zg.caseInfo.CaseNo) + "','" + EscapeSql(DBTool.ToString(dt.Rows[i][0])) + "',"+
                                                                "'" + EscapeSql(DBTool.ToString(dt_content.Rows[0][DBTool.ToString(dt.Rows[i][0])+"不符合描述"])) + "',"+
                                                                "'" + EscapeSql(DBTool.ToString(dt_content.Rows[0][DBTool.ToString(dt.Rows[i][0])+"不符合照片"])) + "') ",out err);
                            // A failed insert is logged for that item, and the loop goes on with
                            // the remaining columns.
                            if (err != "")
                            {
                                str2 = string.Format("不符合整改项插入失败，，任务编号：{0}", param_zg.caseInfo.CaseNo);
                                Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param_zg.caseInfo.CaseNo, str2, DBTool.GetClientIP());
                            }
                        }
                    }
                    // The success entry is logged once, after every failed item has been
                    // attempted.
                    str2 = string.Format("有不符合检查项已自动生成整改单，，任务编号：{0}", param_zg.caseInfo.CaseNo);
                    Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加成功：" + param_zg.caseInfo.CaseNo, str2, DBTool.GetClientIP());
                }
               
                #endregion
            }

            // When the 审核 node of a rectification case finishes, its status row is set to 完成.
            if (param.caseInfo.FlowName == "调压器整改" && param.caseInfo.NodeName == "审核")
            {

                string err = "";
                string str = "";
                #region 更新单号状态
                {
                    //更新工单状态
                    if (DataBaseHelper.ExecuteNonQuery("update  工单流程状态表 set 更新状态 = '完成' where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'", out err) < 0 || err != "")
                    {
                        str = string.Format(param.caseInfo.FlowName + "状态更新失败，，任务编号：{0}", param.caseInfo.CaseNo);
                        Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + param.caseInfo.CaseNo, str, DBTool.GetClientIP());
                    }
                }
                #endregion

            }
        }
        /// <summary>
        /// 上报后数据处理
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            // The defaults are "0000" and true. Each failure path below sets "1001" and returns
            // false.
            statusCode = "0000";
            errMsg = "";

            // Any exception inside the block is caught. The method then still returns true, with
            // whatever statusCode had been set before the exception.
            try
            {
                #region  碰通事件上报生成配合开通关闭阀门、配合开关调压器、开通
                // Only 碰通事件上报 is handled here; every other event name returns true without any
                // database work.
                if (eventName == "碰通事件上报")
                {
                    string tmp = "";
                    // The reported event must already have a row in CIV_TOUCHPASS. If the query
                    // fails or no row is found, the result is "1001" and false.
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_TOUCHPASS where 事件编号 = '" + EscapeSql(eventCode) + "'", out errMsg);
                    if (errMsg != "" || dt.Rows.Count <= 0)
                    {
                        statusCode = "1001";
                        tmp = string.Format("获取碰通事件信息失败，，事件编号：{0}", eventCode);
                        Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "查询失败：" + eventCode, tmp, DBTool.GetClientIP());
                        return false;
                    }
                    //阀门人员不为无则更新需要阀门操作状态
                    if (!string.IsNullOrEmpty(DBTool.ToString(dt.Rows[0]["阀门调压人员"])) && DBTool.ToString(dt.Rows[0]["阀门调压人员"]) != "无")
                    {
                        // The valve feedback flag is set only when a valve person is named,
                        // meaning the field is neither empty nor 无. A result of zero or less, or
                        // any errMsg, stops processing before the regulator flags are checked.
                        if (DataBaseHelper.ExecuteNonQuery("update CIV_TOUCHPASS set 阀门反馈状态 = '未完成' where 事件编号 = '" + EscapeSql(eventCode) + "'", out errMsg) <= 0 || errMsg != "")//需阀门操作状态
                        {
                            statusCode = "1001";
                            tmp = string.Format("阀门反馈状态添加失败，，事件编号：{0}", eventCode);
                            Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + eventCode, tmp, DBTool.GetClientIP());
                            return false;
                        }
                    }
                    //调压器人员不为无则更新需要调压器操作+调压器开通状态
                    if (!string.IsNullOrEmpty(DBTool.ToString(dt.Rows[0]["调压器调压人员"])) && DBTool.ToString(dt.Rows[0]["调压器调压人员"]) != "无")
                    {
                        // Both regulator flags are set in one statement, and the check applies to
                        // that single statement. For example, 阀门调压人员=无 and 调压器调压人员 set to a name
                        // updates only the two regulator columns.
                        if (DataBaseHelper.ExecuteNonQuery("update CIV_TOUCHPASS set 调压器反馈状态 = '未完成',调压器开通状态 = '未完成' where 事件编号 = '" + EscapeSql(eventCode) + "'", out errMsg) <= 0 || errMsg != "")//需调压器关闭状态+调压器开通状态
                        {
                            statusCode = "1001";
                            tmp = string.Format("调压器反馈状态添加失败，，事件编号：{0}", eventCode);
                            Logger.Append(DateTime.Now, "事件上报生成任务", "AfterEventReport", 1, "添加失败：" + eventCode, tmp, DBTool.GetClientIP());
                            return false;
                        }
                    }
                   
                    
                }
                #endregion
            }
            catch (Exception)
            {
            }
            return true;
            
        }
        /// <summary>
        ///  反馈后，更新台账中的维护记录信息的事件,维护计划开始时间，计划结束时间及养护方式
        /// </summary>
        /// <param name="accountTable">台账表名称</param>
        /// <param name="taskTable">任务表名称</param>
        /// <param name="Cycle">保养周期</param>
        /// <param name="planType">计划类型</param>
        /// <param name="TaskCode">任务编号</param>
        public override void ModifyMaintenanceTasksAfterFeedback(string accountTable, string taskTable, string Cycle, string planType, string TaskCode,
                                         out string errMsg)
        {
            // Only 专业设备台账表 is handled. The next maintenance window on the ledger row is derived
            // from the completion time of the task identified by TaskCode.
            errMsg = "";
            string sql = "";
            if (accountTable == "专业设备台账表")
            {
                sql = "select 完成时间 from " + QuoteIdentifier(taskTable) + " where 任务编号 = '" + EscapeSql(TaskCode) + "'";
                System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

                // A query error returns at once, with the helper's message left in errMsg.
                if (!string.IsNullOrEmpty(errMsg))
                    return;
                // 完成时间 of the first row is converted through DBTool.ToDateString and then parsed
                // by Convert.ToDateTime.
                DateTime completeDate = Convert.ToDateTime(DBTool.ToDateString(dt.Rows[0]["完成时间"]));
                // new DateTime() is DateTime.MinValue. If Cycle matches none of the five texts,
                // both dates keep this value and are still written below.
                DateTime planMaintainStart = new DateTime();
                DateTime planMaintainEnd = new DateTime();
                // Each cycle of N years puts the start N years after completion and the end N more
                // years after that. For example, completion in year Y with 三年一次 gives a start in
                // Y+3 and an end in Y+6, on the same month and day.
                if (Cycle == "一年一次")
                {
                    planMaintainStart = completeDate.AddYears(1);
                    planMaintainEnd = planMaintainStart.AddYears(1);
                }
                if (Cycle == "二年一次")
                {
                    planMaintainStart = completeDate.AddYears(2);
                    planMaintainEnd = planMaintainStart.AddYears(2);
                }
                if (Cycle == "三年一次")
                {
                    planMaintainStart = completeDate.AddYears(3);
                    planMaintainEnd = planMaintainStart.AddYears(3);
                }
                if (Cycle == "四年一次")
                {
                    planMaintainStart = completeDate.AddYears(4);
                    planMaintainEnd = planMaintainStart.AddYears(4);
                }
                if (Cycle == "五年一次")
                {
                    planMaintainStart = completeDate.AddYears(5);
                    planMaintainEnd = planMaintainStart.AddYears(5);
                }
                // The two DateTime arguments are formatted by string.Format in the current
                // culture. The ledger row updated is the one whose ID equals the 计划ID of the task.
                sql = string.Format(@"update {0} set 计划养护开始时间 = '{1}',计划养护结束时间 = '{2}',养护类型 = '{3}'
                                                                      where ID = (select 计划ID from {4} where 任务编号 = '{5}')", QuoteIdentifier(accountTable), planMaintainStart, planMaintainEnd, EscapeSql(planType), QuoteIdentifier(taskTable), EscapeSql(TaskCode));
                // Robot.DatabaseHelper passes its error back through ref errMsg, while
                // DataBaseHelper in the other hooks uses out parameters.
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            }
        }
        /// <summary>
        /// 添加主体表记录后处理
        /// </summary>
        /// <param name="tableName"></param>
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            // Only inserts into CIV_THREEPART_CONSTUCTION_FOLLOW are handled. Every other table
            // returns true with "0000".
            statusCode = "0000";
            errMsg = "";
            #region 情况上报，修改状态
            if (tableName.Equals("CIV_THREEPART_CONSTUCTION_FOLLOW"))
            {
                //工程状态
                string status = "";
                //事件编号
                string eventcode = "";
                //上报人
                string reporter = "";
                // The submitted node values are scanned for three fields. If a field name appears
                // more than once, the last value wins for 工程状态 and 事件编号. Each 上报人 entry runs its
                // own lookup and update.
                foreach (TableValue tv in nodeMeta.Values)
                {
                    if (tv.FieldName.Equals("工程状态"))
                    {
                        status = tv.FieldValue;
                    }
                    else if (tv.FieldName.Equals("事件编号"))
                    {
                        eventcode = tv.FieldValue;
                    }
                    else if (tv.FieldName.Equals("上报人"))
                    {
                        // The reporter's name is matched against FLOW_USERS.名称. The scalar result
                        // is then stored as 上报人ID on the follow-up row whose ID was just inserted.
                        reporter = DBTool.ToString(DataBaseHelper.ExecuteScalar("select * from FLOW_USERS where 名称='" + EscapeSql(tv.FieldValue) + "'"));
                        DataBaseHelper.ExecuteNonQuery(string.Format("update CIV_THREEPART_CONSTUCTION_FOLLOW set 上报人ID = '{0}' where ID = '{1}'", EscapeSql(reporter), EscapeSql(id)));
                    }
                }
                // A single timestamp string is used for both 更新时间 and, when the work is finished,
                // 完工日期.
                string time=System.DateTime.Now.ToLocalTime().ToString();

                string sql = @"update [CIV_THREEPART_CONSTRUCTION] set [完工日期]='{0}',[工程状态]='{1}', 更新时间='{2}' where 事件编号='{3}'";
                // For any status other than 已完工, the null argument is formatted as an empty
                // string. In that case 完工日期 receives ''.
                string date="已完工".Equals(status)?time:null;
                // The construction record is matched by the event code taken from the follow-up
                // values, not by the eventCode parameter.
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql,date,EscapeSql(status),time,EscapeSql(eventcode)), ref errMsg);
                // The method returns true whether or not the update set errMsg.
                return true;
            }
            #endregion 情况上报，修改状态
            return true;
        }
        /// <summary>
        /// 获取移交树后，根据已执行的节点移除不需要的移交节点
        /// </summary>
        public override bool AfterGetHandoverTree(ref TreeNodeSerializable node,MwCaseStep step,string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            // Only the 现场抢修 node of 管网抢修 is handled. Every other node leaves the tree unchanged
            // and returns true.
            statusCode = "0000";
            errMsg = "";
            if (flowName == "管网抢修" && nodeName == "现场抢修")
            {
                //移除管网部结案节点
                string caseNo = step.CaseNo;
                int flowId = step.FlowID;

                // The names of the nodes this case has already executed in its flow are collected
                // through LANDFLOWGLOB left-joined to FLOWNODE.
                List<string> nodeNames = new List<string>();
                //查找当前系统中执行完的节点
                foreach (DataRow dr in DataBaseHelper.ExecuteDataTable(string.Format("  select t1.节点名称 from LANDFLOWGLOB t left join FLOWNODE t1 on t.活动ID = t1.活动ID where t.流程ID = {0} and 案件编号 = '{1}'", flowId, EscapeSql(caseNo)), out errMsg).Rows)
                {
                    nodeNames.Add(DBTool.ToString(dr["节点名称"]));
                }

                // If 调度判断分派 has been executed, every child whose text contains 管网部结案 is removed.
                // Otherwise, children containing 调度查阅 are removed instead, so exactly one of the
                // two kinds of option is dropped.
                if (nodeNames.Contains("调度判断分派"))
                {
                    List<TreeNodeSerializable> treeNodes = node.ChildNodes.ToList<TreeNodeSerializable>();
                    for (int i = 0; i < treeNodes.Count; i++)
                    {
                        if (treeNodes[i].Text.IndexOf("管网部结案") > -1)
                        {
                            // Removing item i shifts the later items down by one. ChildNodes is
                            // rebuilt from the list right after each removal, so the ref node
                            // always reflects the current list.
                            treeNodes.Remove(treeNodes[i]);
                            node.ChildNodes = treeNodes.ToArray();
                        }
                    }
                }
                else
                {
                    List<TreeNodeSerializable> treeNodes = node.ChildNodes.ToList<TreeNodeSerializable>();
                    for (int i = 0; i < treeNodes.Count; i++)
                    {
                        if (treeNodes[i].Text.IndexOf("调度查阅") > -1)
                        {
                            treeNodes.Remove(treeNodes[i]);
                            node.ChildNodes = treeNodes.ToArray();
                        }
                    }
                }
            }
            return true;
        }

        public override void AfterMaintanceTaskCreate(string bizName,long accouctId,string planType, string accoutTableName, string maintainCycle, 
                                                        string planStartTime, string planEndTime, long taskId, string taskTable, out string errMsg)
        {
            // Only created tasks with a positive taskId on 港华调压器中修台账表 are handled. Both plan
            // strings are parsed with Convert.ToDateTime in the current culture.
            errMsg = "";
            #region 修改设备中的中修计划开始、结束时间

            if (taskId >0 && accoutTableName == "港华调压器中修台账表")
            {
                DateTime st=Convert.ToDateTime(planStartTime);
                DateTime et = Convert.ToDateTime(planEndTime);
                // The start is pushed later by cycleSpace days, and the end keeps planEndTime. For
                // example, with cycleSpace 30 the start moves 30 days later. The row updated is
                // accouctId in 港华调压器台账表.
                string strSql = "";

                //获得中修的周期
                DevMaintainCycleInfo cycleInfo = GetCycleInfoByName(maintainCycle);

                //计算中修开始时间
                st = st.AddDays(cycleInfo.cycleSpace);

                //修改中修台账表的开始结束时间
                strSql = string.Format(" update {0} set 中修计划养护开始时间 = '{1}', 中修计划养护结束时间 = '{2}' where ID = {3}", "港华调压器台账表", st.ToString(), et.ToString(), accouctId);
                
                // The SQL text is built from the fixed ledger name, culture-formatted dates and
                // the numeric account ID. Any error from the helper is passed back through errMsg.
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errMsg);

            }
            #endregion
        }
        /// <summary>
        /// 根据养护周期名称，获得养护周期对象
        /// 修改了，只用于中修台账时间的修改，所以此处使用的中修周期
        /// </summary>
        /// <param name="cycleName"></param>
        /// <returns></returns>
        private DevMaintainCycleInfo GetCycleInfoByName(string cycleName)
        {
            // null is returned for an empty name, a missing row, an empty 周期时长 or 周期单位, and any
            // exception. An empty 容忍时长 becomes 0.
            if (string.IsNullOrEmpty(cycleName))
            {
                return null;
            }
            DevMaintainCycleInfo cycleInfo = new DevMaintainCycleInfo();
            try
            {
                // Only cycles flagged 是否存在 = 1 are matched, and only the first matching row is
                // used.
                string sql = string.Format("select *  from 设备养护周期表 where 是否存在 = 1 and 养护周期 = '{0}'", EscapeSql(cycleName));
                System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null)
                {
                    return null;
                }
                if (dt.Rows.Count < 1)
                {
                    return null;
                }
                System.Data.DataRow dr = (System.Data.DataRow)dt.Rows[0];
                if (dr == null)
                {
                    return null;
                }
                cycleInfo.cycleName = cycleName;
                if (string.IsNullOrEmpty(dr["周期时长"].ToString()))
                {
                    return null;
                }
                // 周期时长 must be integer text. Anything else makes Convert.ToInt32 throw, and the
                // catch below turns that into null.
                cycleInfo.cycleSpace = Convert.ToInt32(dr["周期时长"].ToString());
                if (string.IsNullOrEmpty(dr["容忍时长"].ToString()))
                {
                    cycleInfo.maxDelayDays = 0;
                }
                else
                {
                    cycleInfo.maxDelayDays = Convert.ToInt32(dr["容忍时长"].ToString());
                }

                if (string.IsNullOrEmpty(dr["周期单位"].ToString()))
                {
                    return null;
                }
                cycleInfo.cycleUnit = dr["周期单位"].ToString();
            }
            catch (Exception)
            {
                return null;
            }
            return cycleInfo;
        }

        /// <summary>
        /// 转义SQL字符串字面量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Each single quote is doubled so the value can sit inside a '…' literal. For example,
            // a'b becomes a''b. A null input returns null, which string concatenation adds as
            // nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将表名（可含架构名）各部分以方括号引用
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string QuoteIdentifier(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Each dot-separated part is trimmed, stripped of one surrounding bracket pair
            // (turning ]] back into ]), and wrapped in new brackets with ] doubled. For example,
            // dbo.[x]]y] becomes [dbo].[x]]y], and a part that is already bracketed is not wrapped
            // a second time.
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length >= 2 && part.StartsWith("[") && part.EndsWith("]"))
                {
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

    }
}
