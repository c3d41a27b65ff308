/*
 * Extends the workflow engine's case-lifecycle hooks with rules for repair, project-management and
 * leak-report flows, chosen by literal flow, event and node names. Each override first checks
 * those names and otherwise leaves the case alone or defers to the base class. Most database work
 * goes through ExecuteWorkflowCommand, which opens a connection for each call, binds positional
 * @p0..@pN parameters and reports failure through an out message instead of throwing.
 * LoadWorkflowTable and QuoteTableName support it. Some hooks build a new FlowInfoPostParam from
 * the current case's rows and post it through FlowConfigOper to start a follow-on case, and
 * CreateCustormCaseNo issues case numbers from a locked counter row.
 */
using System;
using System.Collections.Generic;
using MelveTec.WorkFlowDotNet.Utility;
using TelnoDex;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using MelveTec.WorkFlowDotNet.Entity;
using Newtonsoft.Json;
using System.Data;
using CityServer.LogManager;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;

namespace CityServer.TELRALIA
{
    /// <summary>
    /// Holds no state of its own; every override reads what it needs from its arguments and the
    /// workflow database on each call.
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        public override void AfterSaveFlowNodeData(FlowInfoPostParam param)
        {
            CaseInfo caseinfo = param.caseInfo;
            string flowName = caseinfo.FlowName;
            string CaseNo = caseinfo.CaseNo;
            string nodeName = caseinfo.NodeName;
            int UserID = param.caseInfo.UserID;
            // Only at node "出方案" of "抢维修流程"; every other flow and node saves with no extra work.
            if (flowName == "抢维修流程" && nodeName == "出方案")
            {
                // Second-precision timestamp that is written as the finish time of the pending
                // entry.
                string date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //将流程下一步要办理的案件办结掉
                string workflowError;
                // Must run before the delete below, because its subquery finds the LANDFLOWGLOB
                // row through the same FLOWDOINGCASE entry that the delete removes. Any error only
                // fills workflowError, which is not checked.
                ExecuteWorkflowCommand("update LANDFLOWGLOB set 现状标志 = 1,办结时间 = @p0 where ID0 = (select top 1 ID0 from FLOWDOINGCASE where 流程名称 = @p1 and 活动名称 = @p2 and 案件编号 = @p3 and 承办人ID = @p4)", c => c.ExecuteNonQuery(), out workflowError, date, flowName, nodeName, CaseNo, UserID.ToString());
                // ExecuteWorkflowCommand returns 0 on failure as well as when no row matches, so
                // the success log is written only when a pending entry was actually removed.
                if (ExecuteWorkflowCommand("delete  FLOWDOINGCASE  where ID0 = (select top 1 ID0 from FLOWDOINGCASE where 流程名称 = @p0 and 活动名称 = @p1 and 案件编号 = @p2 and 承办人ID = @p3)", c => c.ExecuteNonQuery(), out workflowError, flowName, nodeName, CaseNo, UserID.ToString()) > 0)
                {
                    //删除重复的那条已经移交的工单
                    Logger.Append(DateTime.Now, "删除调停水方案移交的那条工单", "AfterSaveFlowNodeData", 1, "成功", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                }
            }

        }

        /// <summary>
        /// Checks a submission before it is posted. A true result, together with status "1000" and
        /// a message, rejects it; false with "0000" lets normal posting continue.
        /// </summary>
        public override bool CustomPostFlowNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg) 
        {
            bool customed = false;
            statusCode = "0000";
            errMsg = "";
            // Undertakeman holds comma-separated "branch/user" entries. All of them must name the
            // same branch, taken from the part before '/' of each entry.
            if (param.caseInfo.NodeName == "维修上报" && param.caseInfo.FlowName == "维修流程")
            {
                string undertakeman = param.caseInfo.Undertakeman;
                string[] uderList = undertakeman.Split(new char[] { ','});
                // The branch of the first entry is the reference. For "A/1,A/2" it is "A", and
                // every entry matches.
                string undertakeBranch = undertakeman.Split(new char[] { ','})[0].Split(new char[]{ '/'})[0];
                foreach (string undertake in uderList)
                {
                    string branch = undertake.Split(new char[] { '/' })[0];
                    // For "A/1,B/2" the second branch "B" differs from "A", so the submission is
                    // rejected at the first mismatch and the loop stops.
                    if (undertakeBranch != branch)
                    {
                        customed = true;
                        statusCode = "1000";
                        errMsg = "只能选取一个流程分支";
                        break;
                    }
                }
            }
            return customed;
        }

        /// <summary>
        /// Narrows the next-step tree of "抢维修流程" to a single child, using the form's "口径判断" value.
        /// Other flows, or a missing field, leave the tree as built.
        /// </summary>
        public override void AfterGetSecondNodeMenTreeByStation(ref TreeNodeSerializable node, List<TableValue> values, string flowName, string userID, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (flowName.Equals("抢维修流程"))
            {
                TableValue value = values.Find(l => l.FieldName.Equals("口径判断"));
                if (value != null)
                {
                    // Only these two exact strings choose "维修". Any other value, including an
                    // empty one, chooses "派发指令".
                    if (value.FieldValue.Equals("<300") || value.FieldValue.Equals("300=<且<=400"))
                    {
                        getNodes(ref node, "维修");
                    }
                    else
                    {
                        getNodes(ref node, "派发指令");
                    }
                }
            }
        }

        /// <summary>
        /// Same narrowing as above, but at node "维修" the "口径判断" value is read from the stored
        /// report row for the step's case rather than from the form. Returns true on every path.
        /// </summary>
        public override bool AfterGetHandoverTree(ref TreeNodeSerializable node, MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            statusCode = "0000";
            errMsg = "";
            if(flowName.Equals("抢维修流程") && nodeName.Equals("维修"))
            {
                //获取工单的口径判断
                string casePath = DBTool.ToString(ExecuteWorkflowCommand("select 口径判断 from 维修上报事件表 where 工单编号=@p0", c => c.ExecuteScalar(), out errMsg, step.CaseNo));
                // The two strings match those in AfterGetSecondNodeMenTreeByStation; here they
                // keep "配水" and otherwise "调度审核".
                if (casePath.Equals("<300") || casePath.Equals("300=<且<=400"))
                {
                    //这里需要向移交人员子节点数组插移除保留配水子节点对象
                    getNodes(ref node, "配水");
                }
                else
                {
                    //这里需要向移交人员子节点数组插移除保留调度审核子节点对象
                    getNodes(ref node, "调度审核");
                }
            }
            return true;
        }

        /// <summary>
        /// 上报过滤需要的节点
        /// </summary>
        /// 底层写死部门，手动过滤节点名称
        /// <param name="node"></param>
        /// <param name="nodeName"></param>
        public void getNodes(ref TreeNodeSerializable node,string nodeName)
        {
            // Collects at most one child, the first whose Text equals nodeName exactly.
            List<TreeNodeSerializable> list = new List<TreeNodeSerializable>();
            // foreach takes the array reference once at the start, so setting ChildNodes to null
            // inside the loop does not affect the loop.
            foreach (TreeNodeSerializable childNode in node.ChildNodes)
            {
                if (childNode.Text.Equals(nodeName))
                {
                    node.ChildNodes = null;
                    list.Add(childNode);
                    break;
                }
            }
            // Always replaces the children. For children "维修","派发指令" and nodeName "维修", only "维修"
            // remains; if no child matches, the node ends up with an empty array.
            node.ChildNodes = list.ToArray();
        }

        public override bool CustomCaseHandBack(CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
            // A hand-back at node "派单" of "抢维修流程" calls WorkFlowManageOper.CaseHandBack with false
            // and returns its string as errMsg. Returning true marks the hand-back as handled
            // here; other cases go to the base class.
            if (caseInfo.FlowName == "抢维修流程" && caseInfo.NodeName == "派单")
            {
                errMsg = WorkFlowManageOper.CaseHandBack(caseInfo, false);
                return true;
            }
            return base.CustomCaseHandBack(caseInfo, out errMsg);
        }

        public override void AfterCreate(FlowInfoPostParam param) 
        {
            // Gives each new "工程管理" event a filing number made of the current year, the
            // project-type code and a three-digit serial.
            if (param.caseInfo.EventName.Equals("工程管理"))
            {
                string errMsg = "";
                string proType = "";
                // If the form has no "工程类型" field, proType stays empty and is looked up as an
                // empty name.
                TableValue proTypeValue = param.flowNodeMeta.Values.Find(l => l.FieldName == "工程类型");
                if (proTypeValue != null)
                {
                    proType = proTypeValue.FieldValue;
                }
                string proCode = WorkFlowSupport.getDataDict("工程类型编号").Find(l => l.NODENAME == proType).NODEVALUE;
                // Counts filing numbers whose characters 5 and 6 (SUBSTRING is 1-based) equal the
                // type code, which matches the layout built below, where the four-digit year fills
                // characters 1 to 4.
                int ProCodeNum = DBTool.ToInt(ExecuteWorkflowCommand("select count(*) from 工程管理事件表 where SUBSTRING(备案号,5,2)=@p0", c => c.ExecuteScalar(), out errMsg, proCode));
                // On a query error ExecuteWorkflowCommand returns null, so errMsg is the real
                // signal here. The failure is logged and the event keeps no filing number.
                if (errMsg != "" || ProCodeNum < 0)
                {
                    Logger.Append(DateTime.Now, "编号数量查询", "AfterCreate", 1, "失败", "事件编号：" + param.caseInfo.EventCode, DBTool.GetClientIP());
                    return;
                }
                // Serial is the count plus one, padded to three digits. With type code "03" and 7
                // existing numbers, the result is the year, then "03", then "008".
                string insertNo = DateTime.Now.Year + proCode + (ProCodeNum + 1).ToString().PadLeft(3, '0');
                // Writes the number onto the new event's own row, found by its event code.
                int updateNum = DBTool.ToInt(ExecuteWorkflowCommand("update 工程管理事件表 set 备案号=@p0 where 事件编号 = @p1", c => c.ExecuteNonQuery(), out errMsg, insertNo, param.caseInfo.EventCode));
                if (errMsg != "" || updateNum < 0)
                {
                    Logger.Append(DateTime.Now, "备案号插入", "AfterCreate", 2, "失败", "事件编号：" + param.caseInfo.EventCode +";备案号：" + insertNo, DBTool.GetClientIP());
                    return;
                }
            }
        }

        public override void AfterFinish(FlowInfoPostParam param)
        {
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string CaseNo = param.caseInfo.CaseNo;
        }

        /// <summary>
        /// Two independent branches follow, then the base decision. Returning false from the first
        /// branch, or from an early exit of the second, stops the base check from running.
        /// </summary>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            // When the "工程管理" case reaches "通知竣工测量", a "管网采集" event is created from this case. A
            // failure in building or posting it blocks the handover.
            if (param.caseInfo.EventName.Equals("工程管理") && param.caseInfo.NodeName.Equals("通知竣工测量"))
            {
                try
                {
                    //调用管网采集的上报接口
                    EventInfoPostParam eventParam = new EventInfoPostParam();
                    eventParam.BizCode = "GW";
                    eventParam.TableName = "CIV_PATROL_ATT_PROJECT";
                    eventParam.EventName = "管网采集";
                    FlowInfoPostParam flowParam = new FlowInfoPostParam();
                    // The new case starts at node "新建工程", with the current user as both creator
                    // and undertaker.
                    flowParam.caseInfo = new CaseInfo
                    {
                        AddappointHandRols = "",
                        BizCode = "GW",
                        CaseNo = "",
                        CloseEvent = 0,
                        Direction = 1,
                        EventCode = "",
                        EventMainTable = "CIV_PATROL_ATT_PROJECT",//工程管理
                        EventName = "管网采集",
                        FieldGroup = "",
                        FlowName = "管网采集",
                        IsCreate = 0,
                        NodeName = "新建工程",
                        OperType = "",
                        Opinion = "",
                        Station = "",
                        StepID = 0,
                        TableGroup = "",
                        Undertakeman = DBTool.ToString(param.caseInfo.UserID),
                        UpdateEvent = "自处理",
                        UserID = param.caseInfo.UserID
                    };
                    flowParam.flowNodeMeta = new FlowNodeMeta();
                    DataTable dbCase = new DataTable();
                    // Reporter name and unit come from the group of type 1 for the current user.
                    // If no row comes back, Rows[0] throws and the catch below returns false.
                    dbCase = DataBaseHelper.ExecuteDataTable(@"SELECT users.名称 姓名,groups.[名称] 单位
                            FROM FLOW_USERS users
                            LEFT JOIN FLOW_USER_ROLE roles
                            ON users.[用户ID] = roles.[用户ID]
                            LEFT JOIN FLOW_GROUPS groups
                            ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 1 AND users.[用户ID] =" + param.caseInfo.UserID, out errMsg);
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "上报人名称",
                        FieldValue = DBTool.ToString(dbCase.Rows[0]["姓名"])
                    });
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "上报人部门",
                        FieldValue = DBTool.ToString(dbCase.Rows[0]["单位"])
                    });
                    // Takes the text after the first '/' of Undertakeman as a comma list of user
                    // IDs. For "12/5,7" the IDs are "5" and "7".
                    string userIDs = param.caseInfo.Undertakeman.Split('/')[1];
                    string[] userIDList = userIDs.Split(',');
                    string[] userIDParams = new string[userIDList.Length];
                    // Builds one placeholder for each ID, so "5,7" becomes "in(@p0,@p1)", and
                    // ExecuteWorkflowCommand binds the IDs to them in the same order.
                    for (int i = 0; i < userIDList.Length; i++)
                    {
                        userIDParams[i] = "@p" + i;
                    }
                    dbCase = ExecuteWorkflowCommand(@"SELECT users.名称 姓名,groups.[名称] 单位
                            FROM FLOW_USERS users
                            LEFT JOIN FLOW_USER_ROLE roles
                            ON users.[用户ID] = roles.[用户ID]
                            LEFT JOIN FLOW_GROUPS groups
                            ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 1 AND users.[用户ID] in(" + string.Join(",", userIDParams) + ")", c => LoadWorkflowTable(c), out errMsg, userIDList);
                    // Collector names are joined with commas in the order the query returns the
                    // rows.
                    List<string> caiJiLXRMCs = new List<string>();
                    foreach (DataRow row in dbCase.Rows)
                    {
                        caiJiLXRMCs.Add(DBTool.ToString(row["姓名"]));
                    }
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "采集人名称",
                        FieldValue = string.Join(",", caiJiLXRMCs)
                    });
                    // Project name, location and number come from the current event's project row
                    // and are copied into the new case.
                    dbCase = ExecuteWorkflowCommand("select 工程名称,坐标位置,工程编号 from 工程管理事件表 where 事件编号=@p0", c => LoadWorkflowTable(c), out errMsg, param.caseInfo.EventCode);
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "工程名称",
                        FieldValue = DBTool.ToString(dbCase.Rows[0]["工程名称"])
                    });
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "坐标位置",
                        FieldValue = DBTool.ToString(dbCase.Rows[0]["坐标位置"])
                    });
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "维修编号",
                        FieldValue = DBTool.ToString(dbCase.Rows[0]["工程编号"])
                    });
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "上报时间",
                        FieldValue = DBTool.ToString(DateTime.Now)
                    });
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "工程状态",
                        FieldValue = "采集中"
                    });
                    flowParam.flowNodeMeta.Values.Add(new TableValue
                    {
                        FieldName = "工程事件编号",
                        FieldValue = param.caseInfo.EventCode
                    });
                    eventParam.DataParam = flowParam;
                    FlowConfigOper oper = new FlowConfigOper();
                    string reportEventCode;
                    // Treated as failure when PostEventData returns a negative value or leaves any
                    // error message. The handover is then refused and errMsg carries that message.
                    if ((oper.PostEventData(eventParam, out reportEventCode, out errMsg)) < 0 || errMsg != "")
                    {
                        Logger.Append(DateTime.Now, "采集任务生成", "BeforeHandover", 3, "失败", "事件编号：" + param.caseInfo.EventCode + ";错误信息:" + errMsg, DBTool.GetClientIP());
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    Logger.Append(DateTime.Now, "采集任务生成", "BeforeHandover", 3, "失败", "事件编号：" + param.caseInfo.EventCode + ";错误信息:" + ex.Message, DBTool.GetClientIP());
                    return false;
                }
            }
            // When a "抢维修处理" case is handed over from "急修" and its work order records "有" under
            // "是否有明漏", a leak report is opened in "检漏核量明漏流程".
            if (param.caseInfo.EventName.Equals("抢维修处理") && param.caseInfo.NodeName.Equals("急修"))
            {
                //抢维修 急修处理后生成明漏上报事件
                try
                {
                    string flowName = param.caseInfo.FlowName;
                    string nodeName = param.caseInfo.NodeName;
                    string CaseNo = param.caseInfo.CaseNo;
                    string reportEventCode = "0000";
                    // Set here so that the early false returns below reach the caller with an
                    // empty errMsg.
                    errMsg = "";
                    Logger.Append(DateTime.Now, "生成明漏上报事件", "AfterFinish", 3, "开始", "工单编号:" + CaseNo, DBTool.GetClientIP());
                    // The receiving user IDs come from the data dictionary as a comma list. If
                    // none are configured, the handover is refused.
                    string UserIDs = WorkFlowSupport.getDataDictValue("明漏上报移交人员");
                    if (string.IsNullOrWhiteSpace(UserIDs))
                    {
                        Logger.Append(DateTime.Now, "生成明漏上报事件", "BeforeHandover", 3, "失败", "未配置明漏上报移交人员", DBTool.GetClientIP());
                        return false;
                    }
                    string queryError;
                    DataTable dt = ExecuteWorkflowCommand("select * from 维修_抢维修事件工单表 where 工单编号 = @p0", c => LoadWorkflowTable(c), out queryError, CaseNo);
                    // A query error yields null and a missing work order yields no rows. Either
                    // one refuses the handover.
                    if (dt == null || dt.Rows.Count < 1)
                    {
                        return false;
                    }
                    DataRow dr = dt.Rows[0];
                    if (DBTool.ToString(dr["是否有明漏"]) == "有")
                    {
                        Logger.Append(DateTime.Now, "生成明漏上报事件", "AfterFinish", 3, "进行中", "开始明漏上报事件上报", DBTool.GetClientIP());
                        //获取目标流程明漏复核的父节点ID
                        string parentNodeID = DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select A.活动ID from flownode A join flowctrltbl B on A.流程ID = B.流程ID where A.节点名称 = '明漏复核' and B.流程名称 = '检漏核量明漏流程'"));
                        if (string.IsNullOrWhiteSpace(parentNodeID))
                        {
                            return false;
                        }
                        string UndertakeMan = "";
                        // Builds "node/user" pairs. With node "88" and users "3,4" the result is
                        // "88/3,88/4" once the trailing comma is trimmed.
                        for (int i = 0; i < UserIDs.Split(',').Length; i++)
                        {
                            UndertakeMan = UndertakeMan + parentNodeID + "/" + UserIDs.Split(',')[i] + ",";
                        }
                        UndertakeMan = UndertakeMan.Trim(',');
                        // Reporter name and department, from the current user's group of type 1,
                        // feed the "上报人" fields.
                        DataTable dbCase = DataBaseHelper.ExecuteDataTable(string.Format(@"select A.名称,C.名称 as 部门 from flow_users A join flow_user_role B on A.用户ID = B.用户ID join
                                            flow_groups C on B.机构ID = C.机构ID where A.用户ID = '{0}' and C.类型 = '1'", param.caseInfo.UserID));
                        FlowInfoPostParam flowParam = new FlowInfoPostParam();
                        flowParam.caseInfo = new CaseInfo();
                        flowParam.flowNodeMeta = new FlowNodeMeta();
                        flowParam.caseInfo.BizCode = "ML";
                        flowParam.caseInfo.EventMainTable = "检漏_明漏事件表";
                        flowParam.caseInfo.EventName = "明漏上报";
                        flowParam.caseInfo.FlowName = "检漏核量明漏流程";
                        // IsCreate 1 makes the posted data start a new case at node "明漏上报" instead
                        // of advancing an existing one.
                        flowParam.caseInfo.IsCreate = 1;
                        flowParam.caseInfo.NodeName = "明漏上报";
                        flowParam.caseInfo.Opinion = "";
                        flowParam.caseInfo.TableGroup = "";
                        flowParam.caseInfo.Undertakeman = UndertakeMan;
                        flowParam.caseInfo.UserID = param.caseInfo.UserID;
                        List<TableValue> tvList = new List<TableValue>();
                        tvList.Add(new TableValue("开挖时间", DBTool.ToString(dr["开挖时间"])));
                        tvList.Add(new TableValue("分公司", DBTool.ToString(dr["分公司"])));
                        tvList.Add(new TableValue("检漏公司", DBTool.ToString(dr["检漏公司"])));
                        tvList.Add(new TableValue("上报人", DBTool.ToString(dbCase.Rows[0]["名称"])));
                        tvList.Add(new TableValue("上报人部门", DBTool.ToString(dbCase.Rows[0]["部门"])));
                        tvList.Add(new TableValue("坐标位置", DBTool.ToString(dr["坐标位置"])));
                        // The same location value fills both "坐标位置" and "坐标".
                        tvList.Add(new TableValue("坐标", DBTool.ToString(dr["坐标位置"])));
                        tvList.Add(new TableValue("确认点地址", DBTool.ToString(dr["详细地址"])));
                        tvList.Add(new TableValue("材质", DBTool.ToString(dr["材质"])));
                        tvList.Add(new TableValue("管径", DBTool.ToString(dr["管径"])));
                        tvList.Add(new TableValue("DMA分区", DBTool.ToString(dr["DMA分区"])));
                        tvList.Add(new TableValue("年代", DBTool.ToString(dr["年代"])));
                        tvList.Add(new TableValue("处理方式", DBTool.ToString(dr["处理方式"])));
                        tvList.Add(new TableValue("类型", DBTool.ToString(dr["类型"])));
                        tvList.Add(new TableValue("分析原因", DBTool.ToString(dr["分析原因"])));
                        tvList.Add(new TableValue("部位", DBTool.ToString(dr["部位"])));
                        tvList.Add(new TableValue("降低漏失量", DBTool.ToString(dr["漏量"])));
                        tvList.Add(new TableValue("漏水形式", DBTool.ToString(dr["漏水形式"])));
                        tvList.Add(new TableValue("漏失时间", DBTool.ToString(dr["漏量时间"])));
                        tvList.Add(new TableValue("备注", DBTool.ToString(dr["漏失备注"])));
                        tvList.Add(new TableValue("图片", DBTool.ToString(dr["维修前图片"])));
                        tvList.Add(new TableValue("视频", DBTool.ToString(dr["现场视频"])));
                        // Stores the source work-order number so that the leak report can be
                        // traced back to the repair case.
                        tvList.Add(new TableValue("抢维修工单编号", CaseNo));
                        flowParam.flowNodeMeta.Values = tvList;
                        FlowConfigOper oper = new FlowConfigOper();
                        // Unlike the first branch, a failed post here is only logged. The handover
                        // continues to the base check, and so does any exception caught below.
                        oper.PostFlowNodeData(flowParam, out reportEventCode, out errMsg);
                        if (errMsg == "")
                        {
                            Logger.Append(DateTime.Now, "生成明漏上报事件", "AfterFinish", 3, "成功", "成功！！！！", DBTool.GetClientIP());
                        }
                        else
                        {
                            Logger.Append(DateTime.Now, "生成明漏上报事件", "AfterFinish", 3, "失败", "错误信息为：" + errMsg + ",上报信息：" + JsonConvert.SerializeObject(flowParam), DBTool.GetClientIP());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Append(DateTime.Now, "生成明漏上报事件", "AfterFinish", 3, "失败", "程序异常，" + ex.Message, DBTool.GetClientIP());
                }
            }
            // Reached when neither branch applies or the leak branch finished. The base class
            // gives the final answer and sets errMsg.
            return base.BeforeHandover(param, out errMsg);
        }

        public override void AfterDrawBack(CaseInfo param, out string errMsg)
        {
            errMsg = "";
            // Withdrawing a "工程管理" case from "工程备案" marks its event row with 是否删除 = '1' instead of
            // deleting it.
            if (param.FlowName == "工程管理" && param.NodeName == "工程备案")
            {
                string updateError;
                // The table name comes from the case and cannot be a SQL parameter, so it is
                // bracket-quoted. Any update error is discarded.
                ExecuteWorkflowCommand("update " + QuoteTableName(param.EventMainTable) + " set 是否删除 = '1' where 事件编号 = @p0", c => c.ExecuteNonQuery(), out updateError, param.EventCode);
            }
        }

        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            bool result = true;
            statusCode = "0000";
            errMsg = "";
            // Reports of these two event types are closed as soon as they are filed by setting
            // 事件状态 to '直接关闭'. Every event returns true.
            if (eventName == "阀门属性更新" || eventName == "施工位置上报")
            {
                string updateError;
                ExecuteWorkflowCommand("update " + QuoteTableName(eventMainTable) + " set 事件状态 = '直接关闭' where 事件编号 = @p0", c => c.ExecuteNonQuery(), out updateError, eventCode);
            }
            return result;
        }

        /// <summary>
        /// Issues the next number for a flow from its active FLOWCTRLTBL row. The read and the
        /// increment run in one transaction, so two concurrent calls cannot get the same number.
        /// </summary>
        public override string CreateCustormCaseNo(FlowInfoPostParam param, out string errMsg)
        {
            var result = "";
            errMsg = "";

            var ProcessName = param.caseInfo.FlowName;

            try
            {
                // UPDLOCK with HOLDLOCK keeps the counter row locked from this read until the
                // transaction ends, so other callers wait instead of reading the same NEXTCASENO.
                var burialsql = @"SELECT A.自定义前缀,B.年份,B.NEXTCASENO,B.编号前缀
                            FROM [工单流程配置表] A join [FLOWCTRLTBL] B WITH (UPDLOCK, HOLDLOCK)
                            on A.流程名称 = B.流程名称 where B.流程状态 = '1' and B.流程名称 = @flowName";

                int CustomHeader = 0;
                string NumberPrefix = "";
                int CaseNo = 0;
                DataTable dtMenu = new DataTable();

                System.Data.SqlClient.SqlTransaction trans = null;
                int RecordYear;
                try
                {
                    using (var conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        using (trans = conn.BeginTransaction())
                        {
                            using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                            {
                                cmd.Transaction = trans;
                                cmd.CommandText = burialsql;
                                cmd.Parameters.AddWithValue("@flowName", ProcessName);
                                var reader = cmd.ExecuteReader();
                                DataTable dt = new DataTable();
                                dt.Load(reader);
                                reader.Close();
                                // If no active row matches the flow, Rows[0] throws. The outer
                                // catch then returns an empty number with the message in errMsg.
                                CaseNo = DBTool.ToInt(dt.Rows[0]["NEXTCASENO"]);
                                CustomHeader = DBTool.ToInt(dt.Rows[0]["自定义前缀"]);
                                RecordYear = DBTool.ToInt(dt.Rows[0]["年份"]);
                                NumberPrefix = DBTool.ToString(dt.Rows[0]["编号前缀"]);
                                var CaseNoUpdateNew = CaseNo + 1;
                                // Only flows with 自定义前缀 = 0 restart each year. When the stored
                                // year differs from the current one, this call takes number 1 and
                                // stores 2 as the next. Custom-prefix flows keep counting.
                                if (RecordYear != DateTime.Now.Year && CustomHeader == 0)
                                {
                                    CaseNo = 1;
                                    CaseNoUpdateNew = 2;
                                    RecordYear = DateTime.Now.Year;
                                }
                                var CityWorkFlowSql = @"update FLOWCTRLTBL set NEXTCASENO = @nextCaseNo,年份 = @recordYear where 流程名称 = @flowName and 流程状态 = '1'";
                                // The same command object is reused, so @flowName from the select
                                // is still bound for this update.
                                cmd.Parameters.AddWithValue("@nextCaseNo", CaseNoUpdateNew);
                                cmd.Parameters.AddWithValue("@recordYear", RecordYear);
                                cmd.CommandText = CityWorkFlowSql;
                                // Commits only when the counter row was updated. Otherwise
                                // disposing the transaction without a commit rolls it back, and
                                // the number read above is still returned.
                                if (cmd.ExecuteNonQuery() > 0)
                                {
                                    trans.Commit();
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Attempt to roll back the transaction.
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                    // Rethrows with only the message, which the outer catch turns into the errMsg
                    // text.
                    throw new Exception(ex.Message);
                }

                if (CustomHeader == 0)
                {
                    result = NumberPrefix + "-" + RecordYear + "-";
                    // The pad width is 13 minus the number's digit count. With prefix "AB" and
                    // CaseNo 42 the width is 11, giving "AB-" plus the year, "-" and
                    // "00000000042".
                    result = string.Format("{0}{1:D" + (13 - CaseNo.ToString().Length) + "}", result, CaseNo);
                }
                else if (CustomHeader == 1)
                {
                    // Pads the number so that prefix plus number fill 12 characters. With prefix
                    // "AB" and CaseNo 42 the result is "AB0000000042". Any 自定义前缀 other than 0 or 1
                    // returns an empty string.
                    result = string.Format("{0}{1:D" + (12 - NumberPrefix.Length) + "}", NumberPrefix, CaseNo);
                }

                return result;
            }
            catch (Exception ex)
            {
                errMsg = "自定义编号生成异常" + ex.Message;
                return "";
            }
        }

        private static T ExecuteWorkflowCommand<T>(string sql, Func<System.Data.SqlClient.SqlCommand, T> execute, out string errMsg, params object[] values)
        {
            errMsg = "";
            try
            {
                using (var conn = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i] ?? "");
                    }
                    // Opened only after the command is fully prepared; the connection and command
                    // are disposed as soon as the delegate returns.
                    conn.Open();
                    return execute(cmd);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return default(T);
            }
        }

        /// <summary>
        /// Loads every row before the reader is disposed, so the table stays usable after
        /// ExecuteWorkflowCommand closes its connection.
        /// </summary>
        private static DataTable LoadWorkflowTable(System.Data.SqlClient.SqlCommand cmd)
        {
            DataTable dt = new DataTable();
            using (var reader = cmd.ExecuteReader())
            {
                dt.Load(reader);
            }
            return dt;
        }

        private static string QuoteTableName(string tableName)
        {
            // Wraps the name in square brackets and doubles any ']' inside it, so "a]b" becomes
            // "[a]]b]" and is read as one identifier.
            return new System.Data.SqlClient.SqlCommandBuilder().QuoteIdentifier(tableName);
        }
    }
}
