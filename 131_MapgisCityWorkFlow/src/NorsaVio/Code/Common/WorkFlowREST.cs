/*
 * Serves as the workflow service that clients call, mobile ones among them, to edit flow
 * definitions and to move cases through their steps. Almost every method checks or reshapes its
 * input, then delegates to the static WorkFlowSupport or WorkFlowManage helpers and passes their
 * text or result objects back unchanged. A few methods query the database directly through
 * DatabaseHelper. The WF* case methods take a WFCaseInfo keyed by ID0, while the newer ones take a
 * CaseInfo keyed by stepID and report failures as EX-prefixed text or negative ResultCode values.
 * MobileCaseHandOver fills in a missing flow id and undertaker before handing over, and its
 * undertaker default comes from GetDefaultNextManID. Data dictionary lookups can be cached in
 * Redis as JSON when a configuration flag, read once at type load, is "1".
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Web;

using Robot;
using CityServer.Lawer;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using Newtonsoft.Json;
using MapgisCity_WorkFlow.Code.Entity;
using Mapper = RalveNia.DAL.DBUtility.Mapper;

namespace MapgisCity_WorkFlow.Code.Common
{
    /// <summary>
    /// Keeps no per-instance state, so calls are independent of each other. The only shared value
    /// is the static cache switch ableMobileDataDictWithParentCache, which every instance reads.
    /// </summary>
    public class WorkFlowREST : IWorkFlowREST
    {
        /// <summary>
        /// Returns the node list of the given flow exactly as WorkFlowSupport builds it.
        /// </summary>
        public Results<NodeInfo> WMGetFlowNode(int FlowID)
        {
            Results<NodeInfo> nodeinfo = new Results<NodeInfo>();
            return WorkFlowSupport.WFGetFlowNodeInfo(FlowID);
        }
        /// <summary>
        /// Creates or versions a flow definition. WorkFlowManage's returned text goes into
        /// say.errMsg, so callers read the outcome from that field.
        /// </summary>
        public Results<FlowInfo> WFCreateFlow(string flowID, string flowName, string code, string type, string text, string timelimit, string prefix, string usedName, string newName)
        {
            Results<FlowInfo> flowinfo = new Results<FlowInfo>();
            // The id is looked up before any branch, but only the named-create path below uses it.
            // The code treats -1 as meaning that no flow carries this name.
            int id = WorkFlowSupport.GetFlowIDByName(flowName);
            if (!string.IsNullOrEmpty(usedName))
            {
                // When usedName is given, the new version is created directly, and the
                // name-ownership check below is skipped.
                flowinfo.say.errMsg = WorkFlowManage.WMCreateFlowVersion(flowID, flowName, code, type, text, timelimit, prefix, usedName, newName);
            }
            else
            {
                if (string.IsNullOrEmpty(flowName))
                {
                    //获取流程列表进行智能索引查询
                    flowinfo = WorkFlowSupport.WFGetAllFlow();
                }
                else
                {
                    // Creation proceeds when the name is free or already belongs to this flow. For
                    // example, flowID "5" with a name whose id is 5 passes. The same name
                    // resolving to id 7 falls to the error branch below.
                    if (id == -1 || flowID == id.ToString())
                    {
                        flowinfo.say.errMsg = WorkFlowManage.WMCreateFlowVersion(flowID, flowName, code, type, text, timelimit, prefix, usedName, newName);
                    }
                    else
                    {
                        // The name is taken by a different flow, so only the error text is
                        // returned and no version is created.
                        flowinfo.say.errMsg = "流程名称已存在";
                    }
                }
            }
            return flowinfo;
        }
        /// <summary>
        /// Deletes by flow name. Whatever text the manager returns is copied into say.errMsg,
        /// whether it reports success or failure.
        /// </summary>
        public Results<string> WMDeleteFlow(string flowName)
        {
            string temp = "";
            Results<string> del = new Results<string>();
            temp = WorkFlowManage.WMDeleteFlowVersion(flowName);
            del.say.errMsg = temp;
            return del;
        }
        /// <summary>
        /// Sends the whole node list to WorkFlowManage in one call. Both branches hand the caller
        /// the same text the manager returned, success message or otherwise.
        /// </summary>
        public string WMUpdateFlowNode(List<NodeInfo> flowNode)
        {
            string temp = "";
            temp = WorkFlowManage.WMUpdateFlowNodeList(flowNode);
            if (temp == "节点更新成功")
            {
                return "节点更新成功";
            }
            else
            {
                return temp;
            }
        }
        /// <summary>
        /// Same shape as WMUpdateFlowNode, but for links through WMUpdateFlowInfo. The manager's
        /// text reaches the caller unchanged in either branch.
        /// </summary>
        public string WMUpdateFlowLink(List<LinkInfo> NodeLink)
        {
            string temp = "";
            temp = WorkFlowManage.WMUpdateFlowInfo(NodeLink);
            if (temp == "节点更新成功")
            {
                return "节点更新成功";
            }
            else
            {
                return temp;
            }
        }
        /// <summary>
        /// Returns the role assignments of one node in one flow, built by WorkFlowSupport.
        /// </summary>
        public Results<NodeInfo.RoleList> WMGetFlowUser(int NodeID, int FlowID)
        {
            Results<NodeInfo.RoleList> role = new Results<NodeInfo.RoleList>();
            return WorkFlowSupport.WFGetFlowUserInfo(NodeID, FlowID);
        }
        /// <summary>
        /// Unlike the node and link updates, any text other than the exact success string is
        /// collapsed into one fixed failure message. The manager's detailed reason never reaches
        /// the caller.
        /// </summary>
        public string WMUpdateFlowUser(List<NodeInfo.RoleList> rolelist)
        {
            string temp = WorkFlowManage.WMUpdateFlowUserInfo(rolelist);
            if (temp == "用户信息更新成功")
            {
                return "用户信息更新成功";
            }
            else
            {
                return "用户信息更新失败";
            }
        }
        /// <summary>
        /// 移动端创建案件
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string WFCreateCase(WFCaseInfo caseInfo)
        {
            // Chooses the WFCreateNewCase overload by whether a next node name was supplied.
            // userID goes through Convert.ToInt32, so a non-numeric id throws FormatException
            // instead of returning text.
            if (String.IsNullOrEmpty(caseInfo.nextNodeName))
            {
                return WorkFlowSupport.WFCreateNewCase(caseInfo.flowName, Convert.ToInt32(caseInfo.userID), caseInfo.nextMenCode, caseInfo.caseName, caseInfo.option);
            }
            else
            {
                return WorkFlowSupport.WFCreateNewCase(caseInfo.flowName, caseInfo.nextNodeName, Convert.ToInt32(caseInfo.userID), caseInfo.nextMenCode, caseInfo.caseName, caseInfo.option);
            }
        }
        /// <summary>
        /// 移动端案件移交
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string WFCaseHandOver(WFCaseInfo caseInfo)
        {
            // Without a next activity id, nextMenCode is passed as one string. With one, it is
            // split on commas, so "3,8" becomes ["3","8"]. ID0 and nextActiveID are parsed with
            // Convert.ToInt64.
            if (String.IsNullOrEmpty(caseInfo.nextActiveID))
            {
                return WorkFlowSupport.WFCaseHandOver(Convert.ToInt64(caseInfo.ID0), caseInfo.nextMenCode, caseInfo.direction, caseInfo.option);
            }
            else
            {
                return WorkFlowSupport.WFCaseHandOver(Convert.ToInt64(caseInfo.ID0), Convert.ToInt64(caseInfo.nextActiveID), caseInfo.nextMenCode.Split(','), caseInfo.direction, caseInfo.option);
            }
        }
        /// <summary>
        /// 案件回退
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string WFCaseHandBack(WFCaseInfo caseInfo)
        {
            // Hand-back needs only the case record id and the option text, with no target or
            // direction.
            return WorkFlowSupport.WFCaseHandBack(Convert.ToInt64(caseInfo.ID0), caseInfo.option);
        }
        /// <summary>
        /// 案件办结
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string WFCaseFinish(WFCaseInfo caseInfo)
        {
            // Finishing takes only the parsed ID0. The result text comes straight from
            // WorkFlowSupport.
            return WorkFlowSupport.WFCaseFinish(Convert.ToInt64(caseInfo.ID0));
        }
        /// <summary>
        /// 案卷作废
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string WFCaseDrawBack(WFCaseInfo caseInfo)
        {
            // Voiding likewise takes only the parsed ID0.
            return WorkFlowSupport.WFCaseDrawBack(Convert.ToInt64(caseInfo.ID0));
        }
        /// <summary>
        /// 案件存档
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string WFCaseDeposit(WFCaseInfo caseInfo)
        {
            // Depositing also records the acting user, parsed to int from userID, together with
            // the option text.
            return WorkFlowSupport.WFCaseDeposit(Convert.ToInt64(caseInfo.ID0), Convert.ToInt32(caseInfo.userID), caseInfo.option);
        }
        /// <summary>
        /// 案件取消存档
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string WFCaseUnDeposit(WFCaseInfo caseInfo)
        {
            // Un-depositing takes only the parsed ID0.
            return WorkFlowSupport.WFCaseUnDeposit(Convert.ToInt64(caseInfo.ID0));
        }
        /// <summary>
        /// 获取下一个办理环节
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public List<FlowNode> WFGetNextActives(long ID0)
        {
            // Copies FlowID, ID, NodeType and Name from each engine node into the client FlowNode
            // shape. It keeps the order returned, leaves IdInFlow unset, and differs from
            // GetNextActives, which sorts.
            List<FlowNode> list = new List<FlowNode>();
            List<MelveTec.WorkFlowModel.Entity.MwFlowNode> T_list = WorkFlowSupport.WFGetNextActives(ID0).ToList();
            foreach (MelveTec.WorkFlowModel.Entity.MwFlowNode T_node in T_list)
            {
                FlowNode node = new FlowNode();
                node.FlowID = T_node.FlowID;
                node.ID = T_node.ID;
                node.NodeType = T_node.NodeType;
                node.Name = T_node.Name;
                list.Add(node);
            }
            return list;
        }

        /// <summary>
        /// 处理移动驱动程序返回Json数据格式过长库存数据出现数据问题
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultDataTable WFFetchCaseProcedure(string caseNo)
        {
            return WorkFlowSupport.WFFetchCaseProcedure(caseNo);
        }

        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetCaseSecondNodeUndertakemen(string flowName)
        {
            return WorkFlowSupport.WFGetSecondNodUndertakemenTree(flowName);
        }

        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetSecondNodUndertakemenTreeByRegRole(string flowName, string userID)
        {
            return WorkFlowSupport.WFGetSecondNodUndertakemenTreeByRegRole(flowName, userID);
        }
        /// <summary>
        /// 获取流转办理人
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="caseNum"></param>
        /// <param name="activeName"></param>
        /// <returns></returns>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable getHandoverUserList(string userid, string caseNum, string activeName)
        {
            // Builds a WorkFlowOper bound to the caller's user id for each request. It then asks
            // for the users who can take the named step of the case, passing false as the last
            // argument.
            return new WorkFlowOper(userid).GetStepHandoverToUsers(caseNum, activeName, false);
        }

        /// <summary>
        /// 获取流转办理人-方便ios
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers2(CaseInfo caseInfo)
        {
            // A missing request or a blank userID yields null rather than an error text. Clients
            // must therefore treat null as "no tree".
            if (caseInfo == null)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                return null;
            }

            // Maps the integer direction as follows: 0 gives Original, -1 gives Rollback, and any
            // other value, 1 included, stays Forword.
            MelveTec.WorkFlowDotNet.HandoverDirection direction = MelveTec.WorkFlowDotNet.HandoverDirection.Forword;
            if (caseInfo.direction == 0)
            {
                direction = MelveTec.WorkFlowDotNet.HandoverDirection.Original;
            }
            else if (caseInfo.direction == -1)
            {
                direction = MelveTec.WorkFlowDotNet.HandoverDirection.Rollback;
            }

            if (string.IsNullOrEmpty(caseInfo.nextActiveID))
            {
                // With no target activity, candidates are looked up from the step and the mapped
                // direction, using fixed trailing arguments.
                return WorkFlowSupport.GetStepHandoverToUsers(Convert.ToInt64(caseInfo.stepID), direction, false,"",-1);
            }
            else
            {
                // With a target, nextActiveID is parsed as an int node id and turned into a node
                // name, because the forward lookup works by name. The direction computed above is
                // not used on this path.
                return WorkFlowSupport.GetForwordStepHandoverToUsers(Convert.ToInt64(caseInfo.stepID), WorkFlowSupport.GetFlowNodeInfoName(Convert.ToInt32(caseInfo.nextActiveID)));
            }
        }

        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetForwordStepHandoverToUsers(long stepID, string nextActiveName)
        {
            // Same forward lookup as above for callers that already hold the activity name.
            return WorkFlowSupport.GetForwordStepHandoverToUsers(stepID, nextActiveName);
        }
        /// <summary>
        /// 创建案件
        /// </summary>
        /// <returns></returns>
        public string CreateCase(CaseInfo caseInfo)
        {
            // Returns the new case number on success. An empty string covers a missing request, a
            // blank user and a null step alike, so callers cannot tell these cases apart.
            if (caseInfo == null)
            {
                return "";
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                return "";            
            }

            MelveTec.WorkFlowDotNet.Entity.MwCaseStep step = WorkFlowSupport.CreateNewCase(Convert.ToInt32(caseInfo.userID), caseInfo.caseName, caseInfo.flowID, caseInfo.option);
            if (step != null)
            {
                return step.CaseNo;
            }

            return "";
        }
        /// <summary>
        /// 手机端案件移交
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandOver(CaseInfo caseInfo)
        {
            // EX13001 and EX23001 mark a missing request and a missing user. Every other field,
            // including nextActiveID and undertakeman, is passed through without checks.
            if (caseInfo == null)
            {
                return "EX13001:用户已退出或请求数据在传输过程中丢失";
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                return "EX23001:用户未登录或已退出";
            }

            return WorkFlowSupport.CaseHandOver(caseInfo.userID, caseInfo.userTrueName, Convert.ToInt64(caseInfo.stepID), caseInfo.caseNo, caseInfo.flowID, Convert.ToInt64(caseInfo.activeID), caseInfo.nextActiveID, caseInfo.undertakeman, caseInfo.option);
        }
        /// <summary>
        /// 手机端案件移交
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandOver2(CaseInfo caseInfo)
        {
            // Checks run in a fixed order: request, then user, then step (a stepID of 0 or less
            // fails with EX33001), then undertaker (blank fails with EX43001). Only the first
            // failure is reported.
            if (caseInfo == null)
            {
                return "EX13001:用户已退出或请求数据在传输过程中丢失";
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                return "EX23001:用户未登录或已退出";
            }

            if (caseInfo.stepID <= 0)
            {
                return "EX33001:当前步骤不存在";
            }

            if (string.IsNullOrWhiteSpace(caseInfo.undertakeman))
            {
                return "EX43001:不明确的移交目标";
            }

            // The overload is chosen by whether a next activity id was given. Without one,
            // WorkFlowSupport gets only the undertaker string and the direction.
            if (string.IsNullOrWhiteSpace(caseInfo.nextActiveID))
            {
                return WorkFlowSupport.CaseHandOver2(caseInfo.userID, caseInfo.userTrueName, Convert.ToInt64(caseInfo.stepID), caseInfo.undertakeman, caseInfo.direction, caseInfo.option);
            }
            else
            {
                return WorkFlowSupport.CaseHandOver2(caseInfo.userID, caseInfo.userTrueName, Convert.ToInt64(caseInfo.stepID), caseInfo.nextActiveID, caseInfo.undertakeman, caseInfo.direction, caseInfo.option);
            }

        }

        /// <summary>
        /// 原子性的提交
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandOver3(CaseInfo caseInfo)
        {
            // Validates only the request and the user. It then calls the CaseHandOver overload
            // that takes neither a next activity nor an undertaker.
            if (caseInfo == null)
            {
                return "EX13001:用户已退出或请求数据在传输过程中丢失";
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                return "EX23001:用户未登录或已退出";
            }
            return WorkFlowSupport.CaseHandOver(caseInfo.userID, caseInfo.userTrueName, Convert.ToInt64(caseInfo.stepID), caseInfo.caseNo, caseInfo.flowID,Convert.ToInt64(caseInfo.activeID), caseInfo.option);
        }

        /// <summary>
        /// 手机端案件移交
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public ResultWithoutData MobileCaseHandOver(CaseInfo caseInfo)
        {
            ResultWithoutData result = new ResultWithoutData();

            //获取案卷所在流程ID
            if (caseInfo != null && caseInfo.flowID <= 0)
            {
                string error = "";
                string flowID_Sql = "select [流程ID] from [FLOWDOINGCASE] where [案件编号] = @caseNo";
                object flowID_obj = DatabaseHelper.Instance.ExecuteScalar(flowID_Sql, ref error, DbParam.New("caseNo", caseInfo.caseNo));
                // DBTool.ToInt turns the scalar result into the int flowID used by the later
                // queries.
                caseInfo.flowID = DBTool.ToInt(flowID_obj);
            }

            // Negative ResultCode values mirror the EX numbers returned by the string-based
            // methods, so -13001 matches EX13001.
            if (caseInfo == null)
            {
                result.ResultCode = -13001;
                result.ResultMessage = "用户已退出或请求数据在传输过程中丢失";
                return result;
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                result.ResultCode = -23001;
                result.ResultMessage = "用户未登录或已退出";
                return result;
            }

            if (caseInfo.stepID <= 0)
            {
                result.ResultCode = -33001;
                result.ResultMessage = "当前步骤不存在";
                return result;
            }



            //移交操作未指定承办人时指定流程方向上的第一个承办人
            if (string.IsNullOrWhiteSpace(caseInfo.undertakeman))
            {
                //获取内建承办人id
                int manId = GetDefaultNextManID(caseInfo);
                // Builds a default undertaker in "activity/man" form, the same shape clients send,
                // for example "12/34". The activity part is the first next activity
                // WorkFlowSupport returns for the step.
                int nextActtiveId = WorkFlowSupport.GetNextActives(Convert.ToInt64(caseInfo.stepID))[0].ID;
                caseInfo.undertakeman = nextActtiveId + "/" + manId;
            }

            //不明确下一步环节时指定流程方向上的第一个环节

            if (string.IsNullOrWhiteSpace(caseInfo.nextActiveID))
            {
                // ResultCode is set to 200 whenever the hand-over call returns. Its own outcome
                // text goes into ResultMessage, so callers must read both.
                result.ResultCode = 200;
                result.ResultMessage = WorkFlowSupport.CaseHandOver2(caseInfo.userID, caseInfo.userTrueName, Convert.ToInt64(caseInfo.stepID), caseInfo.undertakeman, caseInfo.direction, caseInfo.option);
            }
            else
            {
                //undertakeman为传过来的id集合，用以下方法去除环节id（前部分id）
                List<string> manList = new List<string>();
                // Strips the activity part from each comma-separated entry. For example,
                // "12/34,12/35" yields ["34","35"]. Entries without '/' are dropped from the list.
                if (caseInfo.undertakeman.Contains('/'))
                {
                    string[] manArr = caseInfo.undertakeman.Split(',');
                    if ((null != manArr) && (manArr.Length > 0))
                    {
                        foreach (string manItem in manArr)
                        {
                            if (manItem.Contains('/'))
                            {
                                manList.Add(manItem.Split('/')[1]);
                            }

                        }
                    }
                }

                // Replaces undertakeman only when at least one entry had an activity part.
                // Otherwise the original string is sent as it came.
                if (manList.Count > 0)
                {
                    caseInfo.undertakeman = string.Join(",", manList.ToArray());
                }

                result.ResultCode = 200;
                // This overload gets both the explicit next activity id and the bare undertaker
                // ids produced above.
                result.ResultMessage = WorkFlowSupport.CaseHandOver2(caseInfo.userID, caseInfo.userTrueName, Convert.ToInt64(caseInfo.stepID), caseInfo.nextActiveID, caseInfo.undertakeman, caseInfo.direction, caseInfo.option);
            }            

            return result;
        }

        /// <summary>
        /// 获取内建承办人
        ///当当前环节ID对称环节的前一个环节，且承办人不是唯一。默认第一个承办人。在下一环节流转前一环节时，案件的流转方向是不确定的，可能流转给该承办人，可能做退办。默认为第一个承办人（我们称之为内建承办人）；
        ///当向某个环节移交，但不指定承办人时，也不指定承办人，默认取第一个；
        /// </summary>
        /// <param name="ci"></param>
        /// <returns></returns>
        public int GetDefaultNextManID(CaseInfo ci)
        {
            //获取承办人
            string error = "";

            #region 内建承办人逻辑
            //获取该环节对称环节
            string sql = "select [活动ID] from [FLOWNODE] where [流程ID]=@flowID";
            // Lists the activity ids of the case's flow. It relies on ci.flowID having been set,
            // which MobileCaseHandOver does first.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref error,
                DbParam.New("flowID", ci.flowID));

            // rowCount records how many activities were found when the table is not null.
            int rowCount = 0;
            if (dt != null)
            {
                rowCount = dt.Rows.Count;
            }

            // middle is read from the row at index Count/2, so 7 rows give index 3. The symmetric
            // activity is 2*middle - activeID - 1. With middle 4 and activeID 6, that gives 2*4 -
            // 6 - 1 = 1.
            int middle = Convert.ToInt16(dt.Rows[dt.Rows.Count / 2][0]);
            //得到对称环节ID
            int preSymmetryActID = 2 * middle - ci.activeID - 1;


            // Picks the most recent record, highest ID0 first, of that symmetric activity in this
            // case within the flow. Its undertaker id becomes the default next man.
            string exeSql = "select top(1) 承办人ID from LANDFLOWGLOB where [流程ID] = @flowID and [活动ID] = @preSymmetryActID and [案件编号] = @caseNo order by ID0 DESC";
            List<DbParam> dbpList = new List<DbParam>
                        {
                            DbParam.New("flowID", ci.flowID),
                            DbParam.New("preSymmetryActID", preSymmetryActID),
                            DbParam.New("caseNo", ci.caseNo)
                        };

            //返回结果
            return Convert.ToInt16(DatabaseHelper.Instance.ExecuteScalar(exeSql, ref error, dbpList));
            #endregion
        }

        /// <summary>
        /// 手机端案件回退
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseHandBack(CaseInfo caseInfo)
        {
            if (caseInfo == null)
            {
                return "EX13001:用户已退出或请求数据在传输过程中丢失";
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                return "EX23001:用户未登录或已退出";
            }

            // Hands the case back from stepID, which is passed as it is without conversion. The
            // acting user's id, name and option text go with it.
            return WorkFlowSupport.CaseHandBack(caseInfo.userID, caseInfo.userTrueName, caseInfo.stepID, caseInfo.option);

        }

        /// <summary>
        /// 手机端案件办结
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseFinish(CaseInfo caseInfo)
        {
            if (caseInfo == null)
            {
                return "EX13001:用户已退出或请求数据在传输过程中丢失";
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                return "EX23001:用户未登录或已退出";
            }

            // Returns WorkFlowSupport's text directly. Unlike CaseFinish2, it does not check
            // stepID first.
            return WorkFlowSupport.CaseFinish(caseInfo.stepID);
        }


        /// <summary>
        /// 1、修改归并返回至对象的问题
        /// 2、以C#原有标准规范改变数据类型
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public ResultWithoutData CaseFinish2(CaseInfo caseInfo)
        {
            // Validates the request, user and step, then maps the helper's text to a code. An
            // empty or blank text means success (200). Anything else becomes -43001, with the text
            // kept as the message.
            ResultWithoutData result = new ResultWithoutData();

            if (caseInfo == null)
            {
                result.ResultCode = -13001;
                result.ResultMessage = "用户已退出或请求数据在传输过程中丢失";
                return result;
            }

            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                result.ResultCode = -23001;
                result.ResultMessage = "用户未登录或已退出";
                return result;
            }

            if (caseInfo.stepID <= 0)
            {
                result.ResultCode = -33001;
                result.ResultMessage = "当前步骤不存在";
                return result;
            }

            string info = WorkFlowSupport.CaseFinish(caseInfo.stepID);
            if (string.IsNullOrWhiteSpace(info))
            {
                result.ResultCode = 200;
            }
            else
            {
                //失败时的操作
                result.ResultCode = -43001;
                result.ResultMessage = info;
            }

            return result;
        }

        /// <summary>
        /// 手机端案卷作废
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CaseDrawBack(CaseInfo caseInfo)
        {
            // Voids the case at stepID after the same request and user checks as the other mobile
            // methods.
            if (caseInfo == null)
            {
                return "EX13001:用户已退出或请求数据在传输过程中丢失";
            }
            if (string.IsNullOrWhiteSpace(caseInfo.userID))
            {
                return "EX23001:用户未登录或已退出";
            }
            return WorkFlowSupport.CaseDrawBack(caseInfo.stepID);
        }
        /// <summary>
        /// 得到环节办理承办人
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public Results<string> GetFlowUnderTakeMenNames(string flowName, string nodeName)
        {
            // statusCode is "0000" when undertakers are found. An empty list turns it into "0001"
            // with an EX0001 message, but the empty list is still returned in getMe.
            Results<string> result = new Results<string>();
            string statusCode = "0000";
            string errMsg = "";
            List<string> list = WorkFlowSupport.GetUndertakeMenNameByFlowNode(flowName, nodeName);
            if (list.Count == 0)
            {
                statusCode = "0001";
                errMsg = "EX0001:未能查询到节点承办人";
            }
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = list;

            return result;
        }
        /// <summary>
        /// 得到环节字典表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public List<DataDict> GetSelectItemList(string userid, string nodeName)
        {
            // Reads the dictionary entries for one node name straight from WorkFlowSupport, never
            // from the cache.
            return WorkFlowSupport.getDataDict(nodeName);
        }
        public List<DataDictWithParent> GetDataDictionaryList(string nodeNameArr)
        {
            // Empty or blank input returns an empty list. Otherwise one DataDictWithParent is
            // produced per listed node name, in input order.
            List<DataDictWithParent> pList = new List<DataDictWithParent>();
            if (string.IsNullOrWhiteSpace(nodeNameArr))
            {
                return pList;
            }
            // Splits on commas and skips blank parts, so "a,,b" looks up a and b. Parts are not
            // trimmed, so " b" is queried and cached under its own key.
            foreach (var nodeName in nodeNameArr.Split(','))
            {
                if (string.IsNullOrWhiteSpace(nodeName))
                    continue;
                DataDictWithParent dict;
                // A cache hit returns the stored copy. A miss queries the database and, when
                // caching is on, stores the JSON form under the same key that TryGetDataDictCache
                // reads. A repeated name in one request can therefore be served from the entry
                // just written.
                bool cached = TryGetDataDictCache(nodeName, out dict);
                if (!cached)
                {
                    dict = QueryDataDictionary(nodeName);
                    if (ableMobileDataDictWithParentCache)
                    {
                        CityServer.Lawer.Redis.Cache.InsertT<string>(GetDataDictCacheKey(nodeName), JsonConvert.SerializeObject(dict));
                    }
                }
                pList.Add(dict);
            }
            return pList;
        }

        private string GetDataDictCacheKey(string nodeName)
        {
            // Gives the single key format shared by cache reads and writes. For example, node
            // "Area" maps to "datadict:Area".
            return "datadict:" + nodeName;
        }

        /// <summary>
        /// Evaluated once, when the type's static fields are initialized. A change to the
        /// AbleDataDictWithParentCache setting takes effect only after the type is loaded again.
        /// </summary>
        private static bool ableMobileDataDictWithParentCache = (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("AbleDataDictWithParentCache") == "1");

        /// <summary>
        /// Returns false with dataDict set to null when caching is off, without touching Redis.
        /// Otherwise it checks for the key and then deserializes the stored JSON into a
        /// DataDictWithParent.
        /// </summary>
        private bool TryGetDataDictCache(string nodeName, out DataDictWithParent dataDict)
        {
            dataDict = null;
            if (!ableMobileDataDictWithParentCache)
                return false;
            // 检查缓存中是否存在
            string key = GetDataDictCacheKey(nodeName);
            if (CityServer.Lawer.Redis.Cache.ContainsKey(key))
            {
                var dictValue = CityServer.Lawer.Redis.Cache.GetT<string>(key);
                // 若存在则直接返回
                dataDict = JsonConvert.DeserializeObject<DataDictWithParent>(dictValue);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the node's dictionary entries with the node name as parent, the same shape that
        /// gets cached and returned.
        /// </summary>
        private DataDictWithParent QueryDataDictionary(string nodeName)
        {
            // 若不存在则进行查询
            List<DataDict> dictList = WorkFlowSupport.getDataDict(nodeName);
            // 返回数据
            return new DataDictWithParent()
            {
                parentNODENAME = nodeName,
                childList = dictList
            };
        }


        /// <summary>
        /// 通过选择项Nodeid获得Nodename
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public string getDictionaryNodeNameByNodeId(string userid, string dictionaryName, string nodeId)
        {
            // Scans the named dictionary and returns the NODEVALUE of the first entry whose
            // NODEID, as text, equals nodeId. It returns an empty string when nothing matches.
            List<DataDict> pList = WorkFlowSupport.getDataDict(dictionaryName);
            foreach (DataDict dict in pList)
            {
                if (dict.NODEID.ToString() == nodeId)
                {
                    return dict.NODEVALUE;
                }
            }
            return "";
        }
        /// <summary>
        /// 获得数据字典表选择项
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<DataDict> getDictionaryValues(string userid)
        {
            return WorkFlowSupport.getDataDict("");
        }
        /// <summary>
        /// 根据节点名称和父节点名称获取数据字典表中数据
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="nodeName"></param>
        /// <param name="parentNodeName"></param>
        /// <returns></returns>
        public List<DataDict> getDictionaryByNodeNameAndParentNodeName(string userid, string nodeName, string parentNodeName)
        {
            // Both names are required. If either is blank, an empty list comes back without
            // querying.
            List<DataDict> pList = new List<DataDict>();
            if (string.IsNullOrWhiteSpace(nodeName) || string.IsNullOrWhiteSpace(parentNodeName))
            {
                return pList;
            }
            pList = WorkFlowSupport.getNodeListByNodeAndParentNodeName(nodeName, parentNodeName);
            return pList;
        }
        /// <summary>
        /// 增加附件
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public int AddAttachment(string userid, Attachment info)
        {
            // Mapper builds an INSERT statement for CIV_COMMON_ATTACHMENT from the Attachment
            // object, with "ID" as its first argument. The value returned is ExecuteNonQuery's
            // count.
            string execSql = Mapper.createInsertSqlStr("ID", info, "CIV_COMMON_ATTACHMENT");
            return DatabaseHelper.Instance.ExecuteNonQuery(execSql);
        }





        /// <summary>
        /// 获取案件的下一个办理环节列表
        /// </summary>
        /// <param name="stepID"></param>
        /// <returns></returns>
        public List<FlowNode> GetNextActives(long stepID)
        {
            // Copies each next activity, including IdInFlow, then sorts by IdInFlow in descending
            // order. For example, positions 2, 5 and 3 come back as 5, 3, 2.
            List<FlowNode> resultNodeList = new List<FlowNode>();

            List<MelveTec.WorkFlowModel.Entity.MwFlowNode> T_list = WorkFlowSupport.GetNextActives(stepID).ToList();
            foreach (MelveTec.WorkFlowModel.Entity.MwFlowNode T_node in T_list)
            {
                FlowNode node = new FlowNode();
                node.FlowID = T_node.FlowID;
                node.ID = T_node.ID;
                node.NodeType = T_node.NodeType;
                node.Name = T_node.Name;
                node.IdInFlow = (int)T_node.IdInFlow;
                resultNodeList.Add(node);
            }

            //按照活动id降序排list
            resultNodeList.Sort((FlowNode x, FlowNode y) => { return y.IdInFlow - x.IdInFlow; });

            return resultNodeList;
        }

        /// <summary>
        /// 获取案件的下一个办理环节列表，后续接口升级时使用GetNextActives方法，替换原有的GetNextActives方法
        /// </summary>
        /// <param name="stepID"></param>
        /// <returns></returns>
        public List<FlowNode> GetNextActives2(long stepID)
        {
            // Same mapping as GetNextActives, but sorted by IdInFlow in ascending order, so 2, 5
            // and 3 come back as 2, 3, 5.
            List<FlowNode> resultNodeList = new List<FlowNode>();

            List<MelveTec.WorkFlowModel.Entity.MwFlowNode> T_list = WorkFlowSupport.GetNextActives(stepID).ToList();
            foreach (MelveTec.WorkFlowModel.Entity.MwFlowNode T_node in T_list)
            {
                FlowNode node = new FlowNode();
                node.FlowID = T_node.FlowID;
                node.ID = T_node.ID;
                node.NodeType = T_node.NodeType;
                node.Name = T_node.Name;
                node.IdInFlow = (int)T_node.IdInFlow;
                resultNodeList.Add(node);
            }

            //按照活动id升序排list
            resultNodeList.Sort((FlowNode x, FlowNode y) => { return x.IdInFlow - y.IdInFlow; });

            return resultNodeList;
        }

        /// <summary>
        /// 获取案件的办理过程
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultDataTable FetchCaseProcedure(string caseNo)
        {
            // Returns the case's processing history as WorkFlowSupport assembles it.
            return WorkFlowSupport.FetchCaseProcedure(caseNo);
        }
        /// <summary>
        /// 获取某案卷超期案卷占比信息
        /// </summary>
        /// <param name="caseNo">案卷编号</param>
        /// <returns></returns>
        public ResultDataTable GetOverdueTableInfo(string caseNo)
        {
            // Returns the overdue-share table for one case number from WorkFlowSupport.
            return WorkFlowSupport.GetOverdueTableInfo(caseNo);
        }
        /// <summary>
        /// 获取案件的存档记录
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultDataTable FetchCaseDepoist(string caseNo)
        {
            // Returns the deposit records of one case from WorkFlowSupport.
            return WorkFlowSupport.FetchCaseDepoist(caseNo);
        }
        /// <summary>
        /// 获取执法监督菜单信息
        /// </summary>
        /// <param name="systemParams"></param>
        /// <returns></returns>
        public List<MenuInfoReturns> GetSystemMenuInfo(SystemParams systemParams)
        {
            // A null request or an empty table yields an empty list. Each row maps NODENAME to
            // flowName and NODEID to MenuId, in row order.
            List<MenuInfoReturns> list = new List<MenuInfoReturns>();
            if (systemParams == null)
            {
                return list;
            }

            DataTable dt = WorkFlowSupport.GetSystemMenuInfos(systemParams.systemType);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    MenuInfoReturns menuInfoResult = new MenuInfoReturns();
                    menuInfoResult.flowName = dr["NODENAME"].ToString();
                    menuInfoResult.MenuId = dr["NODEID"].ToString();

                    list.Add(menuInfoResult);
                }
            }

            return list;
        }

        /// <summary>
        /// 处理移动驱动程序返回Json数据格式过长库存数据出现数据问题
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultDataTable FetchCaseProcedureNew(string caseNo)
        {
            // Returns the case history through WorkFlowSupport.FetchCaseProcedureNew instead of
            // FetchCaseProcedure.
            return WorkFlowSupport.FetchCaseProcedureNew(caseNo);
        }
    }
}
