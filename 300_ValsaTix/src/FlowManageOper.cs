/*
 * Wraps workflow-engine case operations (hand over, hand back, finish, deposit, undeposit, cancel)
 * and adds project-specific side effects, written as SQL updates to project tables after the
 * engine call succeeds. It builds handover trees of departments, roles and users, then filters and
 * pre-checks them using node permission settings read from the flow tables and the people already
 * on a project's crew. It also inserts, queries and soft-deletes attachment rows in the file-info
 * table. SQL is built with string.Format: text values pass through SqlText, which doubles single
 * quotes, and numeric ID lists pass through SqlIDList, which keeps only digits and commas. Many
 * methods report failure as a returned or out error string, with empty meaning success, while some
 * throw instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel.Entity;

using MelveTec.WorkFlowDotNet;
using CityWorkFlow.Module;
using System.Data.Common;
using TelnoDex;
namespace ValsaTix
{
    /// <summary>
    /// Declares no fields, so every member, static or instance, works only from its arguments and
    /// the database, and calls can be made in any order.
    /// </summary>
    public class FlowManageOper
    {

        /// <summary>
        /// （供微服务使用）获得工程案件变换后可选的节点，并按照流程顺序排序
        /// 流程内节点，标记为1，流程外后续的节点，标记为1，流程外之前的节点，标记为-1
        /// </summary>
        /// <param name="stepID"></param>
        /// <returns></returns> 
        public static List<MapgisCity_WorkFlow.Code.Entity.FlowNode> GetNextActives(long stepID, string nextBizActiveName)
        {
            // 1.查询当前节点序号
            List<FlowNode> newActiveNodeList = new List<FlowNode>();
            // The current step's activity and its SequenceNo are the reference point used to
            // classify each candidate node as later (1) or earlier (-1) in the flow.
            long activeid = CaseManage.GetCaseStepInfo(stepID).ActiveID;
            var seqno = FlowManage.GetFlowNodeInfo(activeid).SequenceNo;


            // 2.首先获得下一可用环节
            MwFlowNode[] nextActives = WorkFlowSupport.GetNextActives(stepID);
            if (!string.IsNullOrEmpty(nextBizActiveName))
            {
                // Keeps every candidate whose Name equals nextBizActiveName exactly. If none
                // match, the loop below does not run and an empty list is returned.
                nextActives = nextActives.ToList().FindAll(node => node.Name == nextBizActiveName).ToList().ToArray(); ;
            }
            // Resolves the flow IDs of the two named flows. Nodes belonging to those flows skip
            // the before/after test and keep UnionFlag 1, whatever their sequence number is.
            List<int> unionflowids = GetFlowIDByFlowName("竣工验收综验,无损探伤");
            // 3.遍历所有可行的环节节点
            foreach (MwFlowNode nextActiveNode in nextActives)
            {
                FlowNode activeNode = new FlowNode();
                activeNode.FlowID = nextActiveNode.FlowID;
                activeNode.ID = nextActiveNode.ID;
                activeNode.NodeType = nextActiveNode.NodeType;
                activeNode.Name = nextActiveNode.Name;
                activeNode.IdInFlow = nextActiveNode.SequenceNo;
                // 1 is the default, so a node whose SequenceNo equals the current one also ends up
                // with 1. Example with current seqno 5: a node at 7 gets 1, a node at 3 gets -1,
                // and a node at 5 stays 1.
                activeNode.UnionFlag = 1;
                if (!unionflowids.Contains(activeNode.FlowID))
                {
                    if (activeNode.IdInFlow > seqno)
                    {
                        activeNode.UnionFlag = 1;
                    }
                    if (activeNode.IdInFlow < seqno)
                    {
                        activeNode.UnionFlag = -1;
                    }
                }

                // Any node whose name contains 结束 is dropped after its flag is computed, so end
                // nodes never reach the caller.
                if (activeNode.Name.Contains("结束"))
                {
                    continue;
                }
                newActiveNodeList.Add(activeNode);

            }
            // 4.排序
            newActiveNodeList.Sort(delegate (FlowNode x, FlowNode y) { return y.IdInFlow - x.IdInFlow; });
            // The list was sorted with y.IdInFlow - x.IdInFlow, which orders it by descending
            // sequence number. For example, nodes at 3, 7 and 5 come out as 7, 5, 3.
            return newActiveNodeList;
        }


     
        /// <summary>
        /// 本地调用流程系统通用移交接口
        /// </summary>
        /// <param name="caseInfo">案卷信息，undertakeman构造方式：结点ID/用户id</param>
        /// <returns></returns>
        public static string CaseHandOver(
            CaseInfo caseInfo
            )
        {
            // Every failure inside this block is turned into a returned string. Exceptions thrown
            // by CaseHandLocal, WFCaseHandOver or UpdateFinishFlag reach the catch and come back
            // prefixed with 流程移交失败. An empty string means the handover and all side effects
            // succeeded.
            try
            {
                // 1 参数检查
                if (caseInfo == null ||
                    string.IsNullOrWhiteSpace(caseInfo.userID) ||
                    caseInfo.stepID <= 0)
                {
                    // The validation failure is returned directly without throwing, so it carries
                    // no failure prefix.
                    return "数据请求错误";
                }
                // 2 获得下个节点名称
                string ErrStr = "";
                // nextActiveName is only consumed by the local (direction 0) branch. It comes
                // either from the node ID before the first '/' in undertakeman, or from the
                // engine's next activities when undertakeman is empty.
                string nextActiveName = "";
                if (!string.IsNullOrEmpty(caseInfo.undertakeman))
                {
                    // undertakeman is parsed as nodeID/userID. For "12/345", arr[0] is "12" and
                    // node 12's name is looked up. A non-numeric prefix makes Convert.ToInt32
                    // throw, and the outer catch reports it.
                    string[] arr = caseInfo.undertakeman.Split(new char[] { '/' });
                    if (arr != null && !string.IsNullOrEmpty(arr[0]))
                    {
                        nextActiveName = WorkFlowSupport.GetFlowNodeInfoName(Convert.ToInt32(arr[0]));  // 通过节点ID获得节点Name
                    }
                }
                else
                {
                    MelveTec.WorkFlowDotNet.Entity.MwCaseStep curCaseStepInfo = CaseManage.GetCaseStepInfo(Convert.ToInt64(caseInfo.stepID));
                    if (curCaseStepInfo != null)
                    {
                        var tempArr = FlowManage.GetNextActives(curCaseStepInfo.ActiveID);
                        if (tempArr != null && tempArr.Length != 0)
                        {
                            // When the current activity has several next activities, only the
                            // first one returned by the engine is used.
                            nextActiveName = tempArr[0].Name;
                        }
                    }
                }
                // 3 案卷移交
                if (caseInfo.direction == 0)
                {
                    // 本地移交
                    ErrStr = CaseHandLocal(caseInfo, nextActiveName);
                    // direction 0 means a local handover. Its error string is rethrown so the
                    // outer catch formats it like the other handover failures.
                    if (!string.IsNullOrEmpty(ErrStr))
                    {
                        throw new Exception(ErrStr);
                    }
                }
                else if (caseInfo.direction > 0)
                {
                    // 向前移交 
                    if (caseInfo.IsOver > 0)// 结束工作流程
                    {
                        string curFlowName = WorkFlowSupport.GetFlowNameByID(caseInfo.flowID.ToString());
                        // When IsOver is set, the forward handover ends the flow. An overload is
                        // called with 0, a null array, 1 and an empty string instead of the case's
                        // undertakeman and opinion, and the finish flag is written only if this
                        // returns no error.
                        ErrStr = WorkFlowSupport.WFCaseHandOver(caseInfo.stepID, 0, (string[])null, 1, "");
                        if (!string.IsNullOrEmpty(ErrStr))
                        {
                            throw new Exception(ErrStr);
                        }
                        // UpdateFinishFlag throws on a database error. By then the engine has
                        // already ended the flow, and nothing here reverses that.
                        UpdateFinishFlag(caseInfo.CaseNO, "1");
                    }
                    else // 工作流程内（非流程结束）
                    {
                        // A forward handover within the flow passes the raw undertakeman string,
                        // which may list several nodeID/userID entries, straight to the engine.
                        ErrStr = WorkFlowSupport.WFCaseHandOver(caseInfo.stepID, caseInfo.undertakeman, caseInfo.direction, caseInfo.opinion);
                        if (!string.IsNullOrEmpty(ErrStr))
                        {
                            throw new Exception(ErrStr);
                        }
                    }
                }
                // A separate if, but the earlier branches cover 0 and positive values, so exactly
                // one handover path runs for any direction value.
                if (caseInfo.direction < 0)
                {
                    // 向后移交
                    ErrStr =WorkFlowSupport.WFCaseHandOver(caseInfo.stepID, caseInfo.undertakeman, caseInfo.direction, caseInfo.opinion);
                    if (!string.IsNullOrEmpty(ErrStr))
                    {
                        throw new Exception(ErrStr);
                    }
                }
                // The side effects below are keyed on the flowName and activeName supplied in
                // caseInfo. They run only after the handover has succeeded. If one of them fails,
                // an error string is returned while the handover stays in effect.
                if (caseInfo.flowName == "竣工资料测绘审核" &&caseInfo.activeName=="管网录入")
                {
                    string sql = string.Format("update CIV_RENTELIN_PROJECT_MAPPING_REVIEW set TASKSTATE='复核中' where CASENO='{0}'",SqlText(caseInfo.CaseNO));
                    int result= Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out ErrStr);
                    // A negative row count or a non-empty ErrStr counts as failure. Zero rows
                    // updated, for example no review row for this CaseNO, counts as success.
                    if (result< 0 || ErrStr != "")
                    {

                        return "处理业务逻辑出错"+ErrStr;
                    }
                   
                }
                if (caseInfo.flowName == "测绘任务" && caseInfo.activeName == "指定单位")
                {
                    // GetUserDeptInfoByUserID returns "ids|names". For example, "3,8|A,B" stores
                    // MAPCOMPANYID 3,8 and MAPCOMPANY A,B. With no user it returns "|", which
                    // splits into two empty strings.
                    string Deptinfo=FlowManageOper.GetUserDeptInfoByUserID(FlowManageOper.GetUserIDFromHandOverInfo(caseInfo.undertakeman));
                    string []arr=Deptinfo.Split(new char[]{ '|'});
                    string sql = string.Format("update CIV_RENTELIN_PROJECT_MAPPING_INFO set MAPCOMPANYID='{0}',MAPCOMPANY='{1}' where CASENO='{2}'",SqlText(arr[0]),SqlText(arr[1]), SqlText(caseInfo.CaseNO));
                    int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out ErrStr);
                    if (result < 0 || ErrStr != "")
                    {

                        return "处理业务逻辑出错" + ErrStr;
                    }
                }
                if (caseInfo.flowName == "测绘任务" && caseInfo.activeName == "测绘分派")
                {
                    // GetUserIDFromHandOverInfo turns "5/12,5/13" into "12,13". Several chosen
                    // people are therefore stored as comma-joined IDs and comma-joined names.
                    string arr = FlowManageOper.GetUserIDFromHandOverInfo(caseInfo.undertakeman);
                    string name = FlowManageOper.GetUserNameByUserID(arr);
                    // changeMappingState runs before the person update, and its outcome is not
                    // checked here.
                    MapingTaskOper.changeMappingState(caseInfo.CaseNO);
                    string sql = string.Format(" update CIV_RENTELIN_PROJECT_MAPPING_INFO set MAPPERSONID='{0}',MAPPERSON='{1}' where CASENO='{2}'",
                      SqlText(arr), SqlText(name), SqlText(caseInfo.CaseNO));
                    int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out ErrStr);
                    if (result < 0 || ErrStr != "")
                    {

                        return "处理业务逻辑出错" + ErrStr;
                    }
                }
               



                #region 短信


                // 6.3工程消息（短信+短消息）
                if (caseInfo.FlowMessages.Count > 0)
                {
                    // Messages are sent only when the caller attached some. Each one is stamped
                    // with this case's number before the batch send.
                    ProjectMessageOper projmsgOper = new ProjectMessageOper();
                    List<ProjectMessageInfo> lisMessageInfo = new List<ProjectMessageInfo>();
                    foreach (ProjectMessageInfo msginfo in caseInfo.FlowMessages)
                    {
                        msginfo.CASENO = caseInfo.CaseNO;
                        lisMessageInfo.Add(msginfo);
                    }
                    string projectSmsUser = "";
                    string errmsg = "";
                    projmsgOper.SendMultiMessage(lisMessageInfo, out projectSmsUser, out errmsg);
                    // Only errmsg decides failure. The projectSmsUser output is not used.
                    if (!string.IsNullOrEmpty(errmsg))
                    {
                        return "短信及短消息发送失败: " + errmsg;
                    }

                }
                #endregion

            }
            catch (Exception ex)
            {
                // Exception messages are prefixed so callers can tell handover failures from other
                // returned strings.
                return "流程移交失败" + ex.Message;
            }
            return "";
        }
        public static string CaseHandBack(
            CaseInfo caseInfo
            )
        {
            // Performs no argument check, unlike CaseHandOver, and returns the engine's string
            // unchanged.
            return CityWorkFlow.Module.WorkFlowSupport.WFCaseHandBack((long)caseInfo.stepID, caseInfo.opinion);
           
        }
        public static string CaseFinish(CaseInfo caseInfo
            )
        {
            if (caseInfo == null ||
                string.IsNullOrWhiteSpace(caseInfo.stepID.ToString()) ||
                string.IsNullOrWhiteSpace(caseInfo.CaseNO))
            {
                // stepID is numeric, so of the three tests only the null check and the CaseNO
                // check can reject input here.
                return "数据请求错误";
            }
            // The finish flag is written only after the workflow finish call succeeds.
            string ErrStr = CityWorkFlow.Module.WorkFlowSupport.WFCaseFinish(caseInfo.stepID);
            if (!string.IsNullOrEmpty(ErrStr))
            {
                return ErrStr;
            }
            // UpdateFinishFlag throws on a database error, and nothing in this method catches it,
            // so the caller gets an exception after the engine has already finished the case.
            UpdateFinishFlag(caseInfo.CaseNO,"1");
            //更改项目数据状态
            string ErrStr2 = "";
            // UpdateProjectStatus always returns an empty string. Its errors, such as a missing
            // project record, arrive only through the out parameter checked next.
            FlowManageOper.UpdateProjectStatus(caseInfo.stepID, out ErrStr2);
            if (!string.IsNullOrEmpty(ErrStr2))
            {
                return ErrStr2;
            }

            // For the approval activity, four opinion and flow combinations set the restart state.
            // 停工报告 with 同意 gives 暂停 and with 不同意 gives 在建; 复工报告 with 同意 gives 在建 and with 不同意
            // gives 暂停. Any other opinion text leaves the state unchanged.
            if (caseInfo.opinion == "同意" && caseInfo.activeName == "建设单位项目负责人审批" && caseInfo.flowName == "停工报告")
            {
                RecoverManageOper.updateReStartProjectState(caseInfo.projectID.ToString(), "暂停");
            }
            if (caseInfo.opinion == "不同意" && caseInfo.activeName == "建设单位项目负责人审批" && caseInfo.flowName == "停工报告")
            {
                RecoverManageOper.updateReStartProjectState(caseInfo.projectID.ToString(), "在建");
            }
            if (caseInfo.opinion == "同意" && caseInfo.activeName == "建设单位项目负责人审批" && caseInfo.flowName == "复工报告")
            {
                RecoverManageOper.updateReStartProjectState(caseInfo.projectID.ToString(), "在建");
            }
            if (caseInfo.opinion == "不同意" && caseInfo.activeName == "建设单位项目负责人审批" && caseInfo.flowName == "复工报告")
            {
                RecoverManageOper.updateReStartProjectState(caseInfo.projectID.ToString(), "暂停");
            }
            //更改测绘任务状态
            updateFinishMapingTaskState(caseInfo.CaseNO);
            // Earlier failures already returned, so ErrStr is empty here and success is reported
            // whatever updateFinishMapingTaskState returned.
            return ErrStr;
          
          
        }
        /// <summary>
        /// 工作流系统工程管理定制版 组织审批节点移交人员
        /// </summary>
        /// <param name="stepID"></param>
        /// <param name="direction"></param>
        /// <param name="nextActiveName">默认下一节点完整</param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandoverTree(long stepID, long direction, string nextActiveName = "")
        {
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep curCaseStepInfo = CaseManage.GetCaseStepInfo(stepID);
            // The handover descriptor starts with the forward direction. The local branch below
            // swaps in the local direction before returning.
            HandOverInfoStru handOverInfo = new HandOverInfoStru();
            handOverInfo.ActiveID = curCaseStepInfo.ActiveID;
            handOverInfo.CaseNo = curCaseStepInfo.CaseNo;
            handOverInfo.CaseOption = "";
            handOverInfo.FlowID = curCaseStepInfo.FlowID;
            handOverInfo.HandDirect = HandoverDirection.CASE_HANDIN;
            bool isLeaf = false;
            TreeNodeSerializable resultTree = new TreeNodeSerializable();
            // For direction 0 the engine's local handover user tree is returned as is, and
            // nextActiveName is ignored.
            if (direction == 0)
            {
                handOverInfo.HandDirect = HandoverDirection.CASE_HANDIN_LOCAL;
                resultTree = WorkFlowSupport.GetStepHandoverToUsers(stepID, HandoverDirection.CASE_HANDIN_LOCAL);
                return resultTree;
            }
            else
            {
                curCaseStepInfo.ActiveName = FlowManage.GetNodeNameByActiveID(curCaseStepInfo.ActiveID);
                // Any message from the smart handover fill means failure, and null is returned
                // instead of a partial tree.
                string msg = SysObjects.workflow.SmartHandOver_FillHandOverTree(handOverInfo, ref resultTree, true, out isLeaf);
                if (!string.IsNullOrEmpty(msg))
                {
                    return null;
                }
                // With no target name the whole root tree, with all next-activity branches, is
                // returned.
                if (string.IsNullOrEmpty(nextActiveName))
                {
                    return resultTree;
                }
                List<TreeNodeSerializable> childsTreeSer = new List<TreeNodeSerializable>();
                // Top-level children are compared by Value using exact string equality, and the
                // loop stops at the first match.
                foreach (TreeNodeSerializable child in resultTree.ChildNodes)
                {
                    if (child.Value == nextActiveName)
                    {
                        childsTreeSer.Add(child);
                        break;
                    }
                }
                resultTree.ChildNodes = childsTreeSer.ToArray();
                // Only the first child whose Value equals nextActiveName is kept. The returned
                // node is that child, not the root, or null when no child matches.
                return resultTree.ChildNodes.Length > 0 ? resultTree.ChildNodes[0] : null;
            }
        }

        /// <summary>
        /// 获得案件流转流程表
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable FetchCaseProcedure(string caseNo)
        {
            // A blank caseNo yields this empty ResultDataTable rather than null.
            CityServer.Lawer.ResultDataTable rdt = new CityServer.Lawer.ResultDataTable();
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                return CityWorkFlow.Module.WorkFlowSupport.WFFetchCaseProcedure(caseNo);
            }
            return rdt;
        }
        /// <summary>
        /// 查询树
        /// </summary>
        /// <param name="tree"></param>
        /// <returns></returns>
        public static bool CheckTree(TreeNodeSerializable tree)
        {
            // A null tree gives false. Otherwise the answer comes from the array overload applied
            // to the root's children.
            if (tree == null) return false;

            return CheckTree(tree.ChildNodes);
        }
        /// <summary>
        /// 遍历查询树
        /// </summary>
        /// <param name="trees"></param>
        /// <returns></returns>
        public static bool CheckTree(TreeNodeSerializable[] trees)
        {
            // Returns true for any non-null array, including an empty one. The recursive calls
            // walk the subtree, but their return values do not change the result.
            if (trees == null) return false;
            foreach (TreeNodeSerializable tree in trees)
            {
                CheckTree(tree.ChildNodes);
            }
            return true;
        }
        /// <summary>
        /// 用在Mapgis市政管理流程管理界面上的
        /// 完整的，带活动信息的，按系统过滤的流程树
        /// </summary>
        /// <param name="systemName"></param>
        /// <returns></returns>
        public static TreeNodeSerializable GetFlowTreeToNamedSystem(string systemName)
        {
            string ErrStr = "";
            // The root, whose Value is empty, is returned even when the flow query fails or finds
            // nothing, so callers always get a tree.
            TreeNodeSerializable flowRootTree = new TreeNodeSerializable()
            {
                Text = "全部流程",
                Value = "",
                Expanded = true
            };
            //获得所有流程的数据集合
            string sqlFlow = "SELECT * from FLOWCTRLTBL WHERE [流程状态]=1";
            // Flows whose name contains 废除 are excluded, on top of the state-1 filter.
            sqlFlow = sqlFlow + "and 流程名称 not like '%废除%'";
            if (!string.IsNullOrWhiteSpace(systemName))
            {
                // The system filter is optional. A blank systemName includes active flows from
                // every system.
                sqlFlow += string.Format(" AND [所属系统]='{0}'", SqlText(systemName));
            }
            // Ordering by flow ID gives a stable order for the flow level of the tree.
            sqlFlow += " ORDER BY [流程ID] ASC";
            DataTable flowData = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlFlow, ref ErrStr);
            if (flowData == null || ErrStr != "" || flowData.Rows.Count == 0)
            {
                return flowRootTree;
            }
            List<TreeNodeSerializable> flowLevelList = new List<TreeNodeSerializable>();
            for (int i = 0; i < flowData.Rows.Count; i++)
            {
                DataRow flowRow = flowData.Rows[i];
                string flowID = DBTool.ToString(flowRow["流程ID"]);
                string code = DBTool.ToString(flowRow["流程编码"]);
                string name = DBTool.ToString(flowRow["流程名称"]);
                //通过流程ID来提取该流程的所有活动
                string sqlNodes = "SELECT [活动ID], [节点名称], CASE WHEN [节点类型] = 1 THEN - 1 WHEN [节点类型] = 2 THEN 1 ELSE 0 END AS 类型 "
                                  + "FROM FLOWNODE WHERE [流程ID] = {0} and 节点名称 not like '%结束%' ORDER BY 类型 ASC";
                // The node query maps node type 1 to -1, type 2 to 1 and all other types to 0,
                // then sorts ascending. Type-1 nodes therefore come first and type-2 nodes last,
                // and nodes named with 结束 are left out.
                sqlNodes = string.Format(sqlNodes, flowID);
                DataTable nodeData = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlNodes, ref ErrStr);
                TreeNodeSerializable flowNode = new TreeNodeSerializable()
                {
                    Text = name,
                    Value = "",
                    Expanded = false
                };
                // A flow whose node query fails or returns nothing is still listed, with an empty
                // Value and no children.
                if (nodeData == null || ErrStr != "" || nodeData.Rows.Count == 0)
                {
                    flowLevelList.Add(flowNode);
                    continue;
                }
                List<TreeNodeSerializable> activeNodeList = new List<TreeNodeSerializable>();
                for (int j = 0; j < nodeData.Rows.Count; j++)
                {
                    string activeID = nodeData.Rows[j]["活动ID"].ToString();
                    string activeName = nodeData.Rows[j]["节点名称"].ToString();
                    TreeNodeSerializable activeNode = new TreeNodeSerializable()
                    {
                        Text = activeName,
                        Value = activeID,
                        Expanded = false
                    };
                    flowNode.Value += "," + activeID;
                    activeNodeList.Add(activeNode);
                }
                flowNode.ChildNodes = activeNodeList.ToArray();
                // Value collects ",id" for every activity and then has its commas trimmed.
                // Activities 4 and 9 give ",4,9", which becomes "4,9".
                flowNode.Value = flowNode.Value.Trim(new char[] { ',' });
                flowLevelList.Add(flowNode);
            }
            flowRootTree.ChildNodes = flowLevelList.ToArray();
            return flowRootTree;
        }
        /// <summary>
        /// 组织树处理案卷到本地
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseHandLocal(CaseInfo caseInfo, string nextActiveName)
        {
            // Both the case step and its flow node must exist before anything is handed over. A
            // missing one returns a message rather than throwing.
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep curCaseStepInfo = CaseManage.GetCaseStepInfo(Convert.ToInt64(caseInfo.stepID));
            if (curCaseStepInfo == null)
            {
                return "未找到当前节点";
            }
            //1.1 
            MelveTec.WorkFlowModel.Entity.MwFlowNode thisFlowNodeInfo = FlowManage.GetFlowNodeInfo(curCaseStepInfo.ActiveID);
            if (thisFlowNodeInfo == null)
            {
                return "未找到当前节点";
            }
            //1.2
            string[] underTakeMan = caseInfo.undertakeman.Split(new char[] { '/' });
            if (underTakeMan.Length < 2)
            {
                return "未选择移交对象";
            }
            if (underTakeMan.Length != 2)
            {
                return "只能选择一个人作为移交对象";
            }
            string toUserID = underTakeMan[1];

            #region 步骤 案卷移交
            // An engine error is thrown rather than returned. CaseHandOver rethrows it in any
            // case, and its outer catch produces the final message.
            string ErrStr = WorkFlowSupport.WFCaseHandOver(caseInfo.stepID, caseInfo.undertakeman, caseInfo.direction, caseInfo.opinion);
            if (!string.IsNullOrEmpty(ErrStr))
            {
                throw new Exception(ErrStr);
            }
            #endregion
            return "";
        }
        /// <summary>
        /// 更新下一节点是否结束
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="finishFlag"></param>
        /// <returns></returns>
        public static int UpdateFinishFlag(string caseNO,string finishFlag)
        { 
            // The timestamp uses DateTime.ToString in the current culture's format, so its text
            // depends on the server's culture settings.
            string endTime = System.DateTime.Now.ToString();
            string ErrStr;
            // finishFlag passes through SqlIDList and is written without quotes, so only its
            // digits and commas survive. For example, "1" is written as 1.
            string updateSql = string.Format(@"update CIV_RENTELIN_PROJECT_CASEFLOW 
                                set 
                                FinishFlag = {0},
                                EndTime = '{1}' 
                                where CaseNO = '{2}'", SqlIDList(finishFlag), SqlText(endTime), SqlText(caseNO));
           // The affected row count is not examined, so updating zero rows is not treated as an
           // error.
           int resultInt= DatabaseHelper.Instance.ExecuteNonQuery(updateSql, out ErrStr);
              if (!string.IsNullOrEmpty(ErrStr))
              {
                  throw new Exception(ErrStr);
              }
            // Returns 1 whenever no exception was thrown. Failures surface only as exceptions.
            return 1;
        }
      
          
        /// <summary>
        /// 挂起案卷
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseDeposit(CaseInfo caseInfo)
        {
            if (caseInfo == null || string.IsNullOrWhiteSpace(caseInfo.userID) || caseInfo.stepID <= 0)
            {
                return "挂起案卷失败:原因是用户ID步骤ID有误。";
            }

            // Convert.ToInt32 throws for a non-numeric userID, and that exception is not caught
            // here.
            return CityWorkFlow.Module.WorkFlowSupport.WFCaseDeposit(caseInfo.stepID, Convert.ToInt32(caseInfo.userID), caseInfo.opinion);
        }
        /// <summary>
        /// 取消案卷挂起
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseUnDeposit(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
            {
                // Only the step ID is checked. Lifting a deposit does not need a user.
                return "取消挂起失败:原因是步骤ID有误。";
            }
            return CityWorkFlow.Module.WorkFlowSupport.WFCaseUnDeposit(caseInfo.stepID);
        }
        /// <summary>
        /// 注销案卷
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseCancel(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
            {
                return "注销失败:原因是错误的步骤ID";
            }
            // The engine's result string is returned unchanged, with empty presumably meaning
            // success as elsewhere in this class.
            return CityWorkFlow.Module.WorkFlowSupport.WFCaseCancel(caseInfo.stepID);
        }
        public string UpdateAttachmentsInfo(List<Attachment> infos, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // Collects ",id" for each inserted row. The leading comma is trimmed before returning.
            string IDs = "";//记录将要插入记录的ids
            #region 参数校验
            if (infos == null || infos.Count == 0)
            {
                // Returns an empty ID list for a null or empty input, and nothing is written.
                statusCode = "EX21001";
                errMsg = "错误的附件信息";
                return "";
            }
            #endregion
            // Every row in the batch gets the same upload time, and that time is also written back
            // onto each Attachment object.
            string tempTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Each insert is followed by SELECT @@IDENTITY, so ExecuteScalar returns the new row's
            // identity. ISFULLPATH is fixed at 0 and EXIST at 1, which makes new rows visible to
            // the EXIST=1 queries.
            string insertSql2 = @"insert into CIV_RENTELIN_PROJECT_FILEINFO (PROJECTID,FILETYPE,FILESIZE,FILENAME,URL,UPLOADTIME,UPLOADER,ISFULLPATH,EXIST,FILECODE) values 
                            ({0},'{1}','{2}','{3}','{4}','{5}','{6}',{7},{8},'{9}');SELECT @@IDENTITY";
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            // All inserts share one connection and one transaction, so the batch is committed
            // together or rolled back together.
            DbTransaction dbTran = conn.BeginTransaction();
            cmd.Transaction = dbTran;
            try
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    Attachment info = infos[i];
                    info.UploadTime = tempTime;
                    cmd.CommandText = string.Format(insertSql2, SqlIDList(info.ProjectID), SqlText(info.FileType), SqlText(info.FileSize), SqlText(info.FileName), SqlText(info.FilePath),
                           SqlText(info.UploadTime), SqlText(info.Uploader), 0, 1, SqlText(info.FileCode));
                    object object1= cmd.ExecuteScalar();

                    // DBTool.ToInt converts the scalar identity returned by ExecuteScalar to an
                    // integer before it is added to the list.
                    IDs = IDs + "," + DBTool.ToInt(object1);

                }
                dbTran.Commit();
            }
            catch (System.Exception ex)
            {
                // On failure the status code and message are set and the transaction is rolled
                // back. No exception leaves this method.
                statusCode = "Ex21002";
                errMsg = "操作附件表失败,原因是"+ex.Message;
                dbTran.Rollback();
                conn.Close();
            }
            finally
            {
                cmd.Dispose();
                dbTran.Dispose();
                conn.Close();
            }
          
            // Trims spaces and commas from both ends. For example, ",41,42" becomes "41,42", and
            // an input that inserted nothing gives "".
            IDs = IDs.Trim(new char[] { ' ', ',' });
            return IDs;
        }



        public List<Attachment> GetProjectAttachmentList(string projectID, string fileType, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<Attachment> list = new List<Attachment>();
            #region 参数校验
            // Both projectID and fileType are required. Missing either returns an empty list with
            // status Ex21001.
            if (string.IsNullOrWhiteSpace(projectID) || string.IsNullOrWhiteSpace(fileType))
            {
                statusCode = "Ex21001";
                errMsg = "错误的工程信息";
                return list;
            }
            #endregion
            // Only rows with EXIST=1 are returned, so attachments soft-deleted by
            // DeleteAttachmentInfo are hidden. projectID keeps only its digits and commas.
            string select = string.Format(@"select * from CIV_RENTELIN_PROJECT_FILEINFO where PROJECTID={0} and FILETYPE='{1}' and EXIST=1;", SqlIDList(projectID), SqlText(fileType));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(select, ref  errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询错误" + errMsg;
                return list;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                Attachment ab = new Attachment();
                ab.ProjectID = DBTool.ToString(dr["PROJECTID"]);
                ab.ID = DBTool.ToString(dr["ID"]);
                ab.FileName = DBTool.ToString(dr["FILENAME"]);
                ab.FileCode = DBTool.ToString(dr["FILECODE"]);
                ab.FileSize = DBTool.ToString(dr["FILESIZE"]);
                // URL is mapped to FilePath, and UPLOADTIME is formatted through
                // DBTool.ToDateString.
                ab.FilePath = DBTool.ToString(dr["URL"]);    //需要完整的路径

                ab.Uploader = DBTool.ToString(dr["UPLOADER"]);
                ab.UploadTime = DBTool.ToDateString(dr["UPLOADTIME"]);
                list.Add(ab);
            }
            return list;
        }
       
      
        //事件记录附件数据查询
        public List<Attachment> GetProjectAttachmentList2(string flag,string GUID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            string str1 = "";//附件地址条件
            string strSql = "";
            List<Attachment> list = new List<Attachment>();
            #region 参数校验
            if (string.IsNullOrWhiteSpace(flag) || string.IsNullOrWhiteSpace(GUID))
            {
                statusCode = "Ex21001";
                errMsg = "错误的工程信息";
                return list;
            }
            #endregion

            // For 事件上报查看, GUID is a comma-separated list of exact URL values matched with IN.
            if (flag == "事件上报查看")//事件上报查看
            {
                // The list branch is taken only when a comma appears after position 0. "a,b"
                // becomes 'a','b', while a string starting with a comma is quoted whole in the
                // else branch.
                if (GUID.IndexOf(",")> 0)
                {
                    string[] arrGUID = GUID.Split(',');
                    List<string> listStr = new List<string>();
                    for (int i = 0; i < arrGUID.Length; i++)
                    {
                        listStr.Add("'" + SqlText(arrGUID[i]) + "'");
                    }
                    str1 = string.Join(",", listStr.ToArray());
                }
                else
                {
                    str1 = "'" + SqlText(GUID) + "'";
                }
                strSql += string.Format(@"select * from CIV_RENTELIN_PROJECT_FILEINFO where  URL in  ({0})  and EXIST=1;", str1);
            }
            else if (flag == "事件上报发起")//事件上报发起
            {
                // For 事件上报发起, URL is matched by substring with LIKE '%GUID%', so any URL
                // containing the value qualifies.
                strSql += string.Format(@"select * from CIV_RENTELIN_PROJECT_FILEINFO where  URL like  '%{0}%' and EXIST=1;", SqlText(GUID));
            }
            // For any other flag, strSql is still empty when it reaches the helper.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref  errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询错误" + errMsg;
                return list;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                Attachment ab = new Attachment();
                ab.ProjectID = DBTool.ToString(dr["PROJECTID"]);
                ab.ID = DBTool.ToString(dr["ID"]);
                ab.FileName = DBTool.ToString(dr["FILENAME"]);
                ab.FileCode = DBTool.ToString(dr["FILECODE"]);
                ab.FileSize = DBTool.ToString(dr["FILESIZE"]);
                ab.FilePath = DBTool.ToString(dr["URL"]);    //需要完整的路径

                ab.Uploader = DBTool.ToString(dr["UPLOADER"]);
                ab.UploadTime =DBTool.ToDateString( dr["UPLOADTIME"]);
                list.Add(ab);
            }
            return list;
        }
        public List<Attachment> GetAttachmentsByIDs(string IDS, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<Attachment> list = new List<Attachment>();
            #region 参数校验
            if (string.IsNullOrWhiteSpace(IDS))
            {
                statusCode = "EX21001";
                errMsg = "附件表的ID不能为空";
                return list;
            }
            #endregion
            // SqlIDList reduces IDS to digits and commas. "12, 15" becomes "12,15", which goes
            // straight into the IN list.
            string select = string.Format(@"select * from CIV_RENTELIN_PROJECT_FILEINFO where ID in ({0}) and EXIST=1", SqlIDList(IDS));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(select, ref  errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询失败" + errMsg;
                return list;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                Attachment ab = new Attachment();
                ab.ProjectID = DBTool.ToString(dr["PROJECTID"]);
                ab.ID = DBTool.ToString(dr["ID"]);
                ab.FileName = DBTool.ToString(dr["FILENAME"]);
                ab.FileCode = DBTool.ToString(dr["FILECODE"]);
                ab.FileSize = DBTool.ToString(dr["FILESIZE"]);
                ab.FilePath = DBTool.ToString(dr["URL"]);    //需要完整的路径

                ab.Uploader = DBTool.ToString(dr["UPLOADER"]);
                ab.UploadTime = DBTool.ToDateString(dr["UPLOADTIME"]);
                list.Add(ab);
            }
            return list;
        }
       




        public int DeleteAttachmentInfo(string ID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            #region 参数校验
            if (string.IsNullOrWhiteSpace(ID))
            {
                statusCode = "EX21001";
                errMsg = "错误的工程信息";
                return -1;
            }
            #endregion
         // A soft delete: EXIST is set to 0 and the row is kept. The attachment queries here then
         // skip it.
         string updateSql = string.Format(@"update CIV_RENTELIN_PROJECT_FILEINFO set EXIST=0 where ID={0}", SqlIDList(ID));
            int result = DatabaseHelper.Instance.ExecuteNonQuery(updateSql,out errMsg);
            if (result < 0 || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "删除记录失败" + errMsg;
            }
            // Returns the affected row count, -1 for a blank ID, or the helper's result with
            // statusCode EX21002 when it reported an error.
            return result;

        }

        /// <summary>
        /// 项目状态变更时要变更主工程状态
        /// </summary>
        /// <param name="stepID"></param>
        /// <param name="ErrStr"></param>
        /// <returns></returns>
        public static string UpdateProjectStatus(long stepID, out string ErrStr)
        {
            // The method always returns an empty string. Callers must read ErrStr, which also
            // carries any exception message caught below.
            ErrStr = "";
            try
            {
                MelveTec.WorkFlowDotNet.Entity.MwCaseStep caseStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);
                string caseNO = caseStep.CaseNo;
                if (caseStep != null)
                {
                    string flowName = MelveTec.EgovInterface.FlowManage.GetFlowNameByFlowID(caseStep.FlowID);
                    string activeName = MelveTec.EgovInterface.WorkFlowModel.ActivityManage.GetActivityInfo(caseStep.ActiveID).Name;
                    // The switch key is "flow-activity", for example 开工报告 with 监理审批 gives
                    // "开工报告-监理审批". Only the four listed combinations change the main project
                    // state.
                    flowName += "-" + activeName;
                    switch (flowName)
                    {
                        case "开工报告-监理审批":
                            {
                                string sql = string.Format(@"select ProjectID,IsDirectorApproved from CIV_RENTELIN_PROJECT_SURVEY where CaseNO = '{0}'", caseNO);
                                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                                // A missing record sets ErrStr and returns. CaseFinish then
                                // returns that message after the case has already been finished.
                                if (dt.Rows.Count < 1)
                                {
                                    ErrStr = "没有工程记录";
                                    return "";
                                }
                                string approved = dt.Rows[0]["IsDirectorApproved"].ToString();
                                string projectID = dt.Rows[0]["ProjectID"].ToString();
                                // The start report sets the project to 在建 without checking the
                                // approval column.
                                ErrStr = FlowManageOper.UpdateProjectMainStatus("在建", projectID);
                            }
                            break;
                        case "停工报告-停工审批":
                            {
                                string sql = string.Format(@"select ProjectID,IsDirectorApproved,PlanStopDays from CIV_RENTELIN_PROJECT_STOP where CaseNO = '{0}'", caseNO);
                                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                                if (dt.Rows.Count< 1)
                                {
                                    ErrStr = "没有工程记录";
                                    return "";
                                }
                                // The stop report sets 暂停 only when IsDirectorApproved is exactly
                                // 同意. Any other value leaves the state unchanged with no error.
                                if (dt.Rows[0]["IsDirectorApproved"].ToString() == "同意")
                                {
                                    string projectID = dt.Rows[0]["ProjectID"].ToString();
                                    ErrStr = FlowManageOper.UpdateProjectMainStatus("暂停", projectID);
                                }
                            }
                            break;
                        case "复工报告-复工审批":
                            {
                                string sql = string.Format(@"select ProjectID,IsDirectorApproved, PlanRestartTime from CIV_RENTELIN_PROJECT_RESTART where CaseNO = '{0}'", caseNO);
                                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                                if (dt.Rows.Count < 1)
                                {
                                    ErrStr = "没有工程记录";
                                    return "";
                                }
                                if (dt.Rows[0]["IsDirectorApproved"].ToString() == "同意")
                                {
                                    string projectID = dt.Rows[0]["ProjectID"].ToString();
                                    ErrStr = FlowManageOper.UpdateProjectMainStatus("在建", projectID);
                                }
                            }
                            break;
                        case "竣工验收综验-填写竣工验收报告":
                            {
                                string sql = string.Format(@"select * from CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL where CaseNO = '{0}'", caseNO);
                                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                                if (dt.Rows.Count < 1)
                                {
                                    ErrStr = "没有工程记录";
                                    return "";
                                }
                                // Acceptance sets 送气 only when ISPART on the first matching row
                                // equals 否.
                                if (dt.Rows[0]["ISPART"].ToString() == "否")
                                {
                                    string projectID = dt.Rows[0]["ProjectID"].ToString();
                                    ErrStr = FlowManageOper.UpdateProjectMainStatus("送气", projectID);
                                }
                            }
                            break;
                        default:
                            {
                            }
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including a failed lookup of the case step, is reported through
                // ErrStr instead of being thrown.
                ErrStr = ex.Message.ToString();
            }
            return "";
        }
        /// <summary>
        /// 更新工程主表状态
        /// </summary>
        /// <param name="status"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public static string UpdateProjectMainStatus(string status, string projectID)
        {
            string ErrStr = "";
            string sql = @"update CIV_RENTELIN_PROJECT_MAIN set ProjectState = '{0}' where ID = '{1}'";
            sql = string.Format(sql, SqlText(status), SqlText(projectID));
            // Only a negative row count is treated as failure. An ID that matches no project
            // updates nothing and still returns "".
            if (Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql) < 0)
            {
                ErrStr = "更新主工程状态失败";
            }
            return ErrStr;
        }
        /// <summary>
        /// 停工报告审批通过后更新预计完工日期
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="planStopDays"></param>
        /// <param name="planRestartDate"></param>
        public static string UpdateProjectPlanEndTime(string projectID, int planStopDays, string planRestartDate)
        {
            string ErrStr = "";
            // Shifts PlanFinishTime on every survey row of the project to the latest row's
            // (highest id) PlanFinishTime plus planStopDays days. If the latest row has day D,
            // every row becomes D+5 for planStopDays 5.
            string sql = @"UPDATE CIV_RENTELIN_PROJECT_SURVEY SET PlanFinishTime = DATEADD( DAY, {0}, survey1.PlanFinishTime ) 
                                FROM CIV_RENTELIN_PROJECT_SURVEY survey, 
                                ( SELECT * FROM CIV_RENTELIN_PROJECT_SURVEY WHERE id = ( SELECT MAX (id) FROM CIV_RENTELIN_PROJECT_SURVEY WHERE projectid = {1} GROUP BY projectid )) survey1 
                                WHERE survey.projectid = survey1.projectid";
            // Overwrites PlanFinishTime on the project's latest survey row only, with the given
            // date text.
            string sql1 = @"UPDATE CIV_RENTELIN_PROJECT_SURVEY SET PlanFinishTime = '{0}'
                                WHERE id = ( SELECT MAX (id) FROM CIV_RENTELIN_PROJECT_SURVEY WHERE projectid = {1} GROUP BY projectid )";
            DbConnection conn = Robot.DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction dbTran = conn.BeginTransaction();
            cmd.Transaction = dbTran;
            try
            {
                // Zero skips the day shift, and negative values move the finish time earlier.
                if (planStopDays != 0)//新增停工天数
                {
                    sql = string.Format(sql, planStopDays, SqlIDList(projectID));
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
                if (!string.IsNullOrEmpty(planRestartDate))
                {
                    sql1 = string.Format(sql1, SqlText(planRestartDate), SqlIDList(projectID));
                    cmd.CommandText = sql1;
                    cmd.ExecuteNonQuery();
                }
                // Both updates commit together, and the day shift runs first. When both inputs are
                // given, the latest row ends with planRestartDate, and the other rows keep the
                // shifted value.
                dbTran.Commit();
            }
            catch (System.Exception ex)
            {
                dbTran.Rollback();
                conn.Close();
                ErrStr = ex.Message.ToString();
            }
            finally
            {
                cmd.Dispose();
                dbTran.Dispose();
                conn.Close();
            }
            return ErrStr;
        }
        /// <summary>
        /// 获取用户机构和角色树，同时限制机构在顶级机构内、及勾选对应机构范围的角色的人员
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="flowName"></param>
        /// <param name="topDept"></param>
        /// <param name="departName"></param>
        /// <param name="role"></param>
        /// <param name="hasHide"></param>
        /// <returns></returns>
        public static TreeNodeSerializable GetDepartPriveligeManTree(string projectID, string flowName,string topDept, string departName, string role, int hasHide)
        {
            if (string.IsNullOrWhiteSpace(projectID) || string.IsNullOrWhiteSpace(flowName))
            {
                return null;
            }
            //获得用户机构角色树
            TreeNodeSerializable rolePritreeDemo = WorkFlowSupport.WFGetSecondNodUndertakemenTree(flowName);
            // If the root has a blank Value and at least one child, its first child is treated as
            // the root, and the department layer is read from there.
            if (string.IsNullOrWhiteSpace(rolePritreeDemo.Value) && rolePritreeDemo.ChildNodes.Length != 0)
            {
                rolePritreeDemo = rolePritreeDemo.ChildNodes[0];
            }
            List<TreeNodeSerializable> deptLayerTrees = rolePritreeDemo.ChildNodes.ToList();
            //过滤顶级机构名称
            if (!string.IsNullOrWhiteSpace(topDept))
            {
                for (int i = 0; i < deptLayerTrees.Count;i++)
                {
                    TreeNodeSerializable deptNode = deptLayerTrees[i];
                    // topDept is a comma-joined string tested with Contains, so the match is by
                    // substring. With "A,B", departments "A" and "B" are kept, and so is any
                    // department whose name is a substring of "A,B".
                    if (!topDept.Contains(deptNode.Text))
                    {
                        // RemoveAt is followed by i-- so the element that shifts into the freed
                        // index is still checked.
                        deptLayerTrees.RemoveAt(i);
                        i--;
                    }
                }
            }
            //过滤角色的机构名称
            if (!string.IsNullOrWhiteSpace(departName))
            {
                for (int i = 0; i < deptLayerTrees.Count;i++ )
                {
                    List<TreeNodeSerializable> depts = deptLayerTrees[i].ChildNodes.ToList();
                    string temp = "";
                    bool flag = false;
                    for (int j = 0; j < depts.Count; j++)
                    {
                        TreeNodeSerializable deptNode = depts[j];
                        // temp collects the child names found in departName. Children are pruned
                        // only if at least one matched, so a department with no matching child
                        // keeps all its children.
                        if (departName.Contains(deptNode.Text))
                        {
                            flag = true;
                            temp += "," + deptNode.Text;
                        }
                    }
                    if (flag && !string.IsNullOrWhiteSpace(temp))
                    {
                        for (int j = 0; j < depts.Count; j++)
                        {
                            TreeNodeSerializable deptNode = depts[j];
                            if (!temp.Contains(deptNode.Text))
                            {
                                depts.RemoveAt(j);
                                j--;
                            }
                        }
                        deptLayerTrees[i].ChildNodes = depts.ToArray();
                    }
                }
            }
            //获得默认勾选角色的人
            List<string> hasUserIDs = GetDeptManWithFilterRole(departName, role);
            // 过滤角色层的机构以下人员
            if (!string.IsNullOrWhiteSpace(departName) && !string.IsNullOrWhiteSpace(role))
            {
                for (int i = 0; i < deptLayerTrees.Count; i++)
                {
                    List<TreeNodeSerializable> roleTrees = deptLayerTrees[i].ChildNodes.ToList();
                    for (int j = 0; j < roleTrees.Count; j++)
                    {
                        TreeNodeSerializable roleTree = roleTrees[j];
                        List<TreeNodeSerializable> manTrees = roleTree.ChildNodes.ToList();
                        // Only role nodes whose Text occurs in departName are pruned. A person's
                        // Value is parsed as x/userId, and values without '/' are always kept.
                        if (departName.Contains(roleTree.Text))
                        {
                            for (int k = 0; k < manTrees.Count; k++)
                            {
                                string[] arr = manTrees[k].Value.Split(new char[] { '/' });
                                if (arr.Length >= 2)
                                {
                                    if (!hasUserIDs.Contains(arr[1]))
                                    {
                                        manTrees.RemoveAt(k);
                                        k--;
                                    }
                                }

                            }
                        }
                        roleTrees[j].ChildNodes = manTrees.ToArray();
                    }
                    deptLayerTrees[i].ChildNodes = roleTrees.ToArray();
                }
            }
            // People already on the project's active crew are pre-checked in the tree, but only
            // when hasHide is positive.
            List<string> hasHideIDs = GetProjectContactDispatchMan(projectID);
            //勾选已选派人
            if (hasHide > 0 && hasHideIDs.Count > 0)
            {

                for (int i = 0; i < deptLayerTrees.Count; i++)
                {
                    List<TreeNodeSerializable> roleTrees = deptLayerTrees[i].ChildNodes.ToList();
                    for (int j = 0; j < roleTrees.Count; j++)
                    {
                        TreeNodeSerializable roleTree = roleTrees[j];
                        List<TreeNodeSerializable> manTrees = roleTree.ChildNodes.ToList();
                        for (int k = 0; k < manTrees.Count; k++)
                        {
                            string[] arr = manTrees[k].Value.Split(new char[] { '/' });
                            if (arr.Length >= 2)
                            {
                                if (hasHideIDs.Contains(arr[1]))
                                {
                                    manTrees[k].Checked = true;
                                }
                            }

                        }
                        roleTrees[j].ChildNodes = manTrees.ToArray();
                    }
                    deptLayerTrees[i].ChildNodes = roleTrees.ToArray();
                }
            }
            // The filtered department layer replaces the children of whichever node was chosen as
            // root above.
            rolePritreeDemo.ChildNodes = deptLayerTrees.ToArray();
            return rolePritreeDemo;
        }
        /// <summary>
        /// 通过默认角色和机构获得授权默认人
        /// </summary>
        /// <param name="deptName">机构名称</param>
        /// <param name="deptCode">机构code</param>
        /// <param name="role">机构角色</param>
        /// <returns></returns>
        public static List<string> GetDeptDefaultPrivelige(string deptName, string deptCode, string role)
        {
            List<string> userIDs = new List<string>();
            List<string> userIDs2 = new List<string>();
            string ErrStr = "";
            if (string.IsNullOrWhiteSpace(deptName) || string.IsNullOrWhiteSpace(deptCode) || string.IsNullOrWhiteSpace(role))
            {
                return userIDs;
            }
            string sql1 = "";
            string sql2 = "";
            string[] arr1 = deptName.Split(new char[] { ',' });
            string[] arr2 = role.Split(new char[] { ',' });
            for (int i = 0; i < arr1.Length; i++)
            {
                // Each comma-separated name is escaped and quoted. "A,B" becomes 'A','B', ready
                // for the IN lists below.
                sql1 += "'" + SqlText(arr1[i]) + "',";
            }
            for (int i = 0; i < arr2.Length; i++)
            {
                sql2 += "'" + SqlText(arr2[i]) + "',";
            }
            sql1 = sql1.TrimEnd(',');
            sql2 = sql2.TrimEnd(',');
            string selectSql1 = @"select FLOW_USERS.用户ID,FLOW_USERS.名称,FLOW_USERS.工号
                                    from FLOW_USERS left join FLOW_USER_ROLE
                                    on FLOW_USERS.用户ID=FLOW_USER_ROLE.用户ID
                                    left join FLOW_GROUPS 
                                    on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID
                                    where FLOW_GROUPS.名称 in ({0}) and FLOW_GROUPS.编码 like '%{1}%'";
            // The first query takes users in groups whose name is in the department list and whose
            // code contains deptCode.
            selectSql1 = string.Format(selectSql1, sql1, SqlText(deptCode));
            DataTable dt1 = Robot.DatabaseHelper.Instance.ExecuteDataTable(selectSql1, ref ErrStr);
            // ErrStr is local, so the caller just sees an empty list when the first query fails.
            if (dt1 == null || ErrStr != "")
            {
                ErrStr = "查询人员失败";
                return userIDs;
            }
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                userIDs.Add(DBTool.ToString(dt1.Rows[i]["用户ID"]));
            }



            string selectSql2 = @"select rol.用户ID,rol.机构ID from FLOW_USER_ROLE rol  
                           left join FLOW_GROUPS groups on rol.机构ID = groups.机构ID where groups.名称 in ({0})";
            selectSql2 = string.Format(selectSql2, sql2);
            DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(selectSql2, ref ErrStr);
            // If the role query fails or finds no one, the unfiltered first list is returned
            // rather than an empty one.
            if (dt2 == null || ErrStr != "" || dt2.Rows.Count == 0)
            {
                ErrStr = "查询默认授权人失败";
                return userIDs;
            }
            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                string tempid = DBTool.ToString(dt2.Rows[i]["用户ID"]);
                userIDs2.Add(tempid);
            }
            // An order-preserving intersection: users not found in any named role group are
            // removed. Duplicate IDs from the joins are kept.
            for (int i = 0; i < userIDs.Count; i++)
            {
                if (!userIDs2.Contains(userIDs[i]))
                {
                    userIDs.RemoveAt(i);
                    i--;
                }

            }
            return userIDs;
        }
        /// <summary>
        /// 通过默认过滤部门和角色获得勾选的人
        /// </summary>
        /// <param name="deptName"></param>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public static List<string> GetDeptManWithFilterRole(string deptName, string roleName)
        {
            // Uses the same two-query intersection as GetDeptDefaultPrivelige, without the
            // group-code filter. For example, departments "A" and role "R", with A users {1,2,3}
            // and R users {2,5}, give {2}.
            List<string> userIDs = new List<string>();
            List<string> userIDs2 = new List<string>();
            string ErrStr = "";
            if (string.IsNullOrWhiteSpace(deptName) || string.IsNullOrWhiteSpace(roleName))
            {
                return userIDs;
            }
            string sql1 = "";
            string sql2 = "";
            string[] arr1 = deptName.Split(new char[] { ',' });
            string[] arr2 = roleName.Split(new char[] { ',' });
            for (int i = 0; i < arr1.Length; i++)
            {
                sql1 += "'" + SqlText(arr1[i]) + "',";
            }
            for (int i = 0; i < arr2.Length; i++)
            {
                sql2 += "'" + SqlText(arr2[i]) + "',";
            }
            sql1 = sql1.TrimEnd(',');
            sql2 = sql2.TrimEnd(',');
            string selectSql = @"select FLOW_USERS.用户ID,FLOW_USERS.名称,FLOW_USERS.工号
                                    from FLOW_USERS left join FLOW_USER_ROLE
                                    on FLOW_USERS.用户ID=FLOW_USER_ROLE.用户ID
                                    left join FLOW_GROUPS 
                                    on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID
                                    where FLOW_GROUPS.名称 in ({0})";
            selectSql = string.Format(selectSql, sql1);
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(selectSql, ref ErrStr);
            if (dt == null || ErrStr != "")
            {
                ErrStr = "查询人员失败";
                return userIDs;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                userIDs.Add(DBTool.ToString(dt.Rows[i]["用户ID"]));
            }



            string selectSql2 = @"select rol.用户ID,rol.机构ID from FLOW_USER_ROLE rol  
                           left join FLOW_GROUPS groups on rol.机构ID = groups.机构ID where groups.名称 in ({0})";
            selectSql2 = string.Format(selectSql2, sql2);
            DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(selectSql2, ref ErrStr);
            // When the role query finds no one, every user of the named departments is returned
            // unfiltered.
            if (dt2 == null || ErrStr != "" || dt2.Rows.Count == 0)
            {
                ErrStr = "查询默认授权人失败";
                return userIDs;
            }
            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                string tempid = DBTool.ToString(dt2.Rows[i]["用户ID"]);
                userIDs2.Add(tempid);
            }
            for (int i = 0; i < userIDs.Count; i++)
            {
                if (!userIDs2.Contains(userIDs[i]))
                {
                    userIDs.RemoveAt(i);
                    i--;
                }

            }
            return userIDs;
        }
        /// <summary>
        /// 查找工程联系单已派人
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public static List<string> GetProjectContactDispatchMan(string projectID)
        {
            List<string> userIDs = new List<string>();
            string ErrStr = "";
            // Only active crew rows (EXIST=1) are read. projectID keeps only its digits and
            // commas.
            string selectSql = string.Format(@"select * from CIV_RENTELIN_PROJECT_CREW where EXIST=1 and PROJECTID={0}", SqlIDList(projectID));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(selectSql, ref ErrStr);
            if (dt == null || ErrStr != "")
            {
                return userIDs;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string id = DBTool.ToString(dt.Rows[i]["USERID"]);
                // Keeps the first occurrence of each USERID, so a person listed on several crew
                // rows appears once.
                if (!userIDs.Contains(id))
                {
                    userIDs.Add(id);
                }
            }
            return userIDs;
        }
        /// <summary>
        ///   单位和角色的单位限制
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static TreeNodeSerializable GetHandOverTreeFilterByConditions(CaseInfo caseInfo)
        {
            // Loads the node's filter settings into caseInfo. The same object is modified and
            // returned.
            caseInfo = GetWorkFlowNodeConfig(caseInfo);
            // Forcing HasHideDepart to 1 means existing crew members are always pre-checked
            // whenever the project has any.
            caseInfo.HasHideDepart = 1;
            // nextActiveID is passed as the child Value to match. The tree is null when the engine
            // reports an error or no child matches.
            TreeNodeSerializable handOverTrees = GetHandoverTree(caseInfo.stepID, caseInfo.direction, caseInfo.nextActiveID);
            if (handOverTrees == null)
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(handOverTrees.Value) && handOverTrees.ChildNodes.Length != 0)
            {
                handOverTrees = handOverTrees.ChildNodes[0];
            }
            List<TreeNodeSerializable> deptLayerTrees = handOverTrees.ChildNodes.ToList();


            string topDept = caseInfo.FilterTopDepart;
            string departName = caseInfo.FilterDefaultDepart;
            string role = caseInfo.FilterDefaultRole;
            string projectID = caseInfo.projectID;
            int hasHide = caseInfo.HasHideDepart;
            for (int i = 0; i < deptLayerTrees.Count; i++ )
            {
                // Removes every top-level node whose Value contains "2-". The topDept, departName
                // and role filters and the crew check that follow mirror
                // GetDepartPriveligeManTree.
                if (deptLayerTrees[i].Value.Contains("2-"))
                {
                    deptLayerTrees.RemoveAt(i);
                    i--;
                }
                
            }
            //过滤顶级机构名称
            if (!string.IsNullOrWhiteSpace(topDept))
            {
                for (int i = 0; i < deptLayerTrees.Count; i++)
                {
                    TreeNodeSerializable deptNode = deptLayerTrees[i];
                    // 机构不在设置的顶级机构内则移除
                    if (!topDept.Contains(deptNode.Text))
                    {
                        deptLayerTrees.RemoveAt(i);
                        i--;
                    }
                }
            }
            //过滤角色的机构名称
            if (!string.IsNullOrWhiteSpace(departName))
            {
                for (int i = 0; i < deptLayerTrees.Count; i++)
                {
                    List<TreeNodeSerializable> depts = deptLayerTrees[i].ChildNodes.ToList();
                    string temp = "";
                    bool flag = false;
                    for (int j = 0; j < depts.Count; j++)
                    {
                        TreeNodeSerializable deptNode = depts[j];
                        if (departName.Contains(deptNode.Text))
                        {
                            flag = true;
                            temp += "," + deptNode.Text;
                        }
                    }
                    if (flag && !string.IsNullOrWhiteSpace(temp))
                    {
                        for (int j = 0; j < depts.Count; j++)
                        {
                            TreeNodeSerializable deptNode = depts[j];
                            if (!temp.Contains(deptNode.Text))
                            {
                                depts.RemoveAt(j);
                                j--;
                            }
                        }
                        deptLayerTrees[i].ChildNodes = depts.ToArray();
                    }
                }
            }
            //获得默认勾选角色的人
            List<string> hasUserIDs = GetDeptManWithFilterRole(departName, role);
            // 过滤角色层的机构以下人员
            if (!string.IsNullOrWhiteSpace(departName) && !string.IsNullOrWhiteSpace(role))
            {
                for (int i = 0; i < deptLayerTrees.Count; i++)
                {
                    List<TreeNodeSerializable> roleTrees = deptLayerTrees[i].ChildNodes.ToList();
                    for (int j = 0; j < roleTrees.Count; j++)
                    {
                        TreeNodeSerializable roleTree = roleTrees[j];
                        List<TreeNodeSerializable> manTrees = roleTree.ChildNodes.ToList();
                        if (departName.Contains(roleTree.Text))
                        {
                            for (int k = 0; k < manTrees.Count; k++)
                            {
                                string[] arr = manTrees[k].Value.Split(new char[] { '/' });
                                if (arr.Length >= 2)
                                {
                                    if (!hasUserIDs.Contains(arr[1]))
                                    {
                                        manTrees.RemoveAt(k);
                                        k--;
                                    }
                                }

                            }
                        }
                        roleTrees[j].ChildNodes = manTrees.ToArray();
                    }
                    deptLayerTrees[i].ChildNodes = roleTrees.ToArray();
                }
            }
           
           
            List<string> hasHideIDs = GetProjectContactDispatchMan(projectID);
            //勾选已选派人
            if (hasHide > 0 && hasHideIDs.Count > 0)
            {

                for (int i = 0; i < deptLayerTrees.Count; i++)
                {
                    List<TreeNodeSerializable> roleTrees = deptLayerTrees[i].ChildNodes.ToList();
                    for (int j = 0; j < roleTrees.Count; j++)
                    {
                        TreeNodeSerializable roleTree = roleTrees[j];
                        List<TreeNodeSerializable> manTrees = roleTree.ChildNodes.ToList();
                        for (int k = 0; k < manTrees.Count; k++)
                        {
                            string[] arr = manTrees[k].Value.Split(new char[] { '/' });
                            if (arr.Length >= 2)
                            {
                                if (hasHideIDs.Contains(arr[1]))
                                {
                                    manTrees[k].Checked = true;
                                }
                            }

                        }
                        roleTrees[j].ChildNodes = manTrees.ToArray();
                    }
                    deptLayerTrees[i].ChildNodes = roleTrees.ToArray();
                }
            }
            // The filtered layer replaces the children of the chosen root, and that root is
            // returned.
            handOverTrees.ChildNodes = deptLayerTrees.ToArray();
            return handOverTrees;
        }
        /// <summary>
        /// 查找工作流对应配置
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static CaseInfo GetWorkFlowNodeConfig(CaseInfo caseInfo)
        {
            List<string> departList = new List<string>();
            List<string> deptList2 = new List<string>();
            List<string> roleList = new List<string>();

            string ErrStr = "";
            // Without both a flow name and an activity name, the filter fields are left as they
            // were.
            if (string.IsNullOrWhiteSpace(caseInfo.flowName) || string.IsNullOrWhiteSpace(caseInfo.activeName))
            {
                return caseInfo;
            }
            // Each permission row's group ID is matched against three subsets of the groups table:
            // type 1 at level 1 gives the top unit, type 2 gives the role, and type 1 at level 2
            // or above gives the specific unit. Only active flows are considered.
            string sql = @"SELECT tbl.[流程名称], tbl.流程状态, nodes.[节点名称], nodes.[活动ID], groups.[名称] AS 顶级单位, roles.[名称] AS 角色, depts.名称 AS 具体单位 FROM FLOWNODE nodes 
                           LEFT JOIN FLOWCTRLTBL tbl ON tbl.[流程ID] = nodes.[流程ID] LEFT JOIN FLOW_ROLE_PURVIEW views ON nodes.[活动ID] = views.[活动ID] LEFT JOIN ( SELECT * FROM FLOW_GROUPS WHERE 类型 = 1 AND 级别 = 1 ) groups ON views.[机构ID] = groups.机构id 
                           LEFT JOIN ( SELECT * FROM FLOW_GROUPS WHERE 类型 = 2 ) roles ON views.[机构ID] = roles.机构id LEFT JOIN ( SELECT * FROM FLOW_GROUPS WHERE 类型 = 1 AND 级别 >= 2 ) depts ON views.[机构ID] = depts.机构id 
                           WHERE tbl.流程状态 = 1 AND tbl.流程名称 = '{0}' AND nodes.节点名称 = '{1}'";
            sql = string.Format(sql, SqlText(caseInfo.flowName), SqlText(caseInfo.activeName));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref ErrStr);
            if (dt == null || ErrStr != "" || dt.Rows.Count == 0)
            {
                return caseInfo;
            }
            // Blank columns are skipped, so a row that matched only a role adds just to roleList.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string topDept = DBTool.ToString(dr["顶级单位"]);
                string departName = DBTool.ToString(dr["具体单位"]);
                string role = DBTool.ToString(dr["角色"]);
                if (!string.IsNullOrWhiteSpace(topDept))
                {
                    departList.Add(topDept);
                }
                if (!string.IsNullOrWhiteSpace(departName))
                {
                    deptList2.Add(departName);
                }
                if (!string.IsNullOrWhiteSpace(role))
                {
                    roleList.Add(role);
                }
            }
            // The values are comma-joined without removing duplicates. Rows (A, -, -), (-, R, -)
            // and (-, -, D) give top unit "A", department "D" and role "R".
            caseInfo.FilterTopDepart = string.Join(",", departList);
            caseInfo.FilterDefaultDepart = string.Join(",", deptList2);
            caseInfo.FilterDefaultRole = string.Join(",", roleList);
            return caseInfo;

        }

        /// <summary>
        /// 竣工资料测绘审核流程办结，更改测绘任务状态
        /// </summary>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        public static string updateFinishMapingTaskState(string caseNO)
        {

            string ErrStr = "";
            if (string.IsNullOrWhiteSpace(caseNO))
            {
                return "";
            }
            // Sets every review row of this case to 复审合格. CaseFinish calls this for every finished
            // case, and cases without review rows update nothing.
            string sql = string.Format(@"update CIV_RENTELIN_PROJECT_MAPPING_REVIEW set TASKSTATE ='复审合格' where CASENO ='{0}'", SqlText(caseNO));
            Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out ErrStr);
            return ErrStr;
        }
        /// <summary>
        /// 通过userID获得用户所在的机构信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static string GetUserDeptInfoByUserID(string userID)
        {
            // The result is always "ids|names". A blank user or a failed query gives "|", so
            // splitting on '|' always yields two parts.
            string str = "|";
            string ErrStr = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return str;
            }
            string sql = @"SELECT groups.[名称], groups.[机构ID] FROM FLOW_USERS users 
                         LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] 
                         LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] 
                         WHERE groups.[类型] = 1 AND users.[用户ID] IN ({0})";
            // userID may be a comma list. Only groups of type 1 are read, so a user in several
            // such groups contributes several entries.
            sql = string.Format(sql, SqlIDList(userID));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref ErrStr);
            if (dt == null || ErrStr != "")
            {
                return str;
            }
            string nameStr = "";
            string idStr = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string id = DBTool.ToString(row["机构ID"]);
                string name = DBTool.ToString(row["名称"]);
                nameStr += "," + name;
                idStr += "," + id;
            }
            // Rows (3, A) and (8, B) give "3,8|A,B". IDs and names stay aligned by position.
            return idStr.Trim(new char[] { ',' })+"|"+nameStr.Trim(new char[] { ',' });
        }
        /// <summary>
        /// 通过userID获得用户的名称
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static string GetUserNameByUserID(string userID)
        {
            string str = "";
            string ErrStr = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return str;
            }
            // Names are joined with commas in the order the database returns the rows, which need
            // not match the order of the IDs.
            string sql = @"SELECT users.[名称], users.[用户ID] FROM FLOW_USERS users WHERE users.[用户ID] IN ({0})";
            sql = string.Format(sql, SqlIDList(userID));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref ErrStr);
            if (dt == null || ErrStr != "")
            {
                return str;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string name = DBTool.ToString(row["名称"]);
                str += "," + name;
            }
            return str.Trim(new char[] { ',' });
        }
        /// <summary>
        /// 通过caseinfo的undertakeman字段获得userid字符
        /// </summary>
        /// <param name="underTakeMan"></param>
        /// <returns></returns>
        public static string GetUserIDFromHandOverInfo(string underTakeMan)
        {
            string str = "";

            if (string.IsNullOrWhiteSpace(underTakeMan))
            {
                return str;
            }
            // Each comma-separated entry is nodeID/userID, and the second part is taken.
            // "5/12,7/13,9" gives "12,13", and entries without '/' are skipped.
            string[] items = underTakeMan.Split(new char[] { ',' });
            for (int i = 0; i < items.Length; i++)
            {
                string[] userStrs = items[i].Split(new char[] { '/' });
                if (userStrs.Length >= 2)
                {
                    str += "," + userStrs[1];
                }
            }
            return str.Trim(new char[] { ',' });
        }

        /// <summary>
        /// 通过获得多个流程的flowid
        /// </summary>
        /// <param name="flowNames"></param>
        /// <returns></returns>
        public static List<int> GetFlowIDByFlowName(string flowNames)
        {
            List<int> flowids = new List<int>();
            // Gives one ID per name in input order. Names are not trimmed, so "a, b" looks up "
            // b".
            flowids = flowNames.Split(',').Select(flowName => new
            {
                flowID = WorkFlowSupport.GetFlowIDByName(flowName)
            }).Select(t => t.flowID).ToList();
            return flowids;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // null maps to null, which string.Format renders as an empty string inside the quotes.
            if (value == null)
            {
                return null;
            }
            // Doubles each single quote so the value stays inside its quoted SQL literal. For
            // example, a'b becomes a''b.
            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 只保留数字ID列表中的数字和逗号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlIDList(object value)
        {
            if (value == null)
            {
                return null;
            }
            // Keeps only ASCII digits and commas. "12, 15;x" becomes "12,15", and input with
            // neither gives an empty string.
            return new string(value.ToString().Where(c => (c >= '0' && c <= '9') || c == ',').ToArray());
        }
    }
}
