/*
 * Wraps a workflow engine's case operations behind static methods: creating cases, handing steps
 * forward, sideways or back, withdrawing, suspending, deleting and archiving. Most methods report
 * success with an empty string and failure with a message; the case creators instead return the
 * new case number, or "" on any failure. Every creation overload follows the same path: it
 * resolves the flow ID by name with a SQL lookup, picks or checks the creating user, creates the
 * first step, then moves that step to a next node through one of the two WFCaseHandOver overloads.
 * Several methods also write the handling opinion straight into the LANDFLOWGLOB and FLOWDOINGCASE
 * tables, but only when the configured workflow database type is "sqlserver". A shared static
 * field records the users reached by the latest handover or hand-back, and GetLastUndertakeUsers
 * reads it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using System.Data.SqlClient;
using MelveTec.WorkFlowModel.Entity;
using System.Data;
using CityServer.Lawer;

namespace CityServer.WorkflowBase
{
    /// <summary>
    /// Every member is static; the only state is the public static strLastUndertakeUsers field,
    /// which is shared by all callers in the process.
    /// </summary>
    public class WorkFlowSupport
    {
        /// <summary>
        /// 新建一个创建案件而不移交的流程实例，该接口作用等价于新建一个创建案件而移交的流程实例，之后进行WFCaseHandOver操作，
        /// 但相比前者，该接口直接创建一个初始化的流程实例
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">流程使用人员，这里是第一步</param>
        /// <param name="caseName">案件名称</param>
        /// <param name="option">意见</param>
        /// <returns>案件编号</returns>
        public static string WFCreateNewCaseNotHandOver(string flowName, int userID, string caseName, string option = "")
        {
            // A null or empty flow name gives "", the same value every other failure in this
            // method produces, because exceptions from creation are swallowed as well.
            if (string.IsNullOrEmpty(flowName))
                return "";
            // If no active flow has this name, GetFlowIDByName yields -1, and that value is passed
            // on unchanged into the lookups below.
            int flowId = GetFlowIDByName(flowName);

            // A userID below 1 means no creator was given, so the first default undertaker of the
            // flow's first node becomes the creator. For example, userID 0 with a default list of
            // ["15","22"] makes userID 15. The creatable-flow permission check runs only in the
            // else branch, when a real user ID is supplied.
            if (userID < 1)
            {
                long activeID = GetFirstActiveIDByFlowID(flowId);
                // The first node ID is a long narrowed by Convert.ToInt32, which throws
                // OverflowException above int.MaxValue; this call sits outside the try below, so
                // that exception reaches the caller.
                List<string> defaultUnderTakeMen = GetDefaultUndertakeman(Convert.ToInt32(activeID));
                if (defaultUnderTakeMen.Count < 1)
                {
                    return "";
                }
                userID = Convert.ToInt32(defaultUnderTakeMen[0]);
            }
            else
            {
                // The creatable flows come back as strings, so the int flow ID is compared as its
                // decimal text; flowId 7 matches only the entry "7".
                string[] canCreateCaseFlowList = FlowManage.GetUserCanCreateCaseFlow(userID);
                if (!canCreateCaseFlowList.Contains(flowId.ToString()))
                {
                    return "";
                }
            }

            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers w_t = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                // The case is created with a null third argument, the fixed state text "正常" and an
                // empty last argument. The returned step's CaseNo is the new case number, and the
                // step stays at the first node because no handover follows.
                MwCaseStep newCaseStep = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowId, null, caseName, "正常", "");
                return newCaseStep.CaseNo;
            }
            catch (Exception)
            {
                // Any exception from the engine during creation is turned into the empty case
                // number.
                return "";
            }
        }

        /// <summary>
        /// 新建一个案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">新建案件人员</param>
        /// <param name="nextUserID">移交给某人,为空时默认移交给拥有下个节点权限的所有人员</param>
        /// <param name="name">案件名称</param>
        /// <param name="option">意见，可为空</param>
        /// <returns>返回案件编号</returns>
        public static string WFCreateNewCase(string flowName, int userID, string nextUserID, string name, string option = "")
        {
            // Validation and creator selection match WFCreateNewCaseNotHandOver; the difference
            // starts after creation, where the new first step is handed forward.
            if (string.IsNullOrEmpty(flowName))
                return "";
            int flowId = GetFlowIDByName(flowName);

            if (userID < 1)
            {
                long activeID = GetFirstActiveIDByFlowID(flowId);
                List<string> defaultUnderTakeMen = GetDefaultUndertakeman(Convert.ToInt32(activeID));
                if (defaultUnderTakeMen.Count < 1)
                {
                    return "";
                }
                userID = Convert.ToInt32(defaultUnderTakeMen[0]);
            }
            else
            {
                string[] canCreateCaseFlowList = FlowManage.GetUserCanCreateCaseFlow(userID);
                if (!canCreateCaseFlowList.Contains(flowId.ToString()))
                {
                    return "";
                }
            }

            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers w_t = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                MwCaseStep newCaseStep = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowId, null, name, "正常", "");
                // A blank case number means no case was produced, so there is no step to hand
                // over.
                if (string.IsNullOrEmpty(newCaseStep.CaseNo))
                {
                    return "";
                }

                // Successors are looked up from the new step's node. If the node has none, this
                // method returns "" even though the case already exists.
                MwFlowNode[] nextActiveInfoList = FlowManage.GetNextActives(newCaseStep.ActiveID);
                if (nextActiveInfoList == null ||
                    nextActiveInfoList.Length < 1)
                {
                    return "";
                }

                // Only an exact empty string takes the default path. Passing null to
                // WFCaseHandOver makes it collect default undertakers itself. A null nextUserID
                // would reach Split below and throw; the catch at the end then returns "".
                if (nextUserID == "")
                {
                    // The first successor is always the target, and direction 1 means forward. Any
                    // non-empty message from the handover counts as failure.
                    if (!string.IsNullOrEmpty(WFCaseHandOver(newCaseStep.ID, nextActiveInfoList[0].ID, null, 1, option)))
                    {
                        return "";
                    }
                }
                else
                {
                    // A comma list such as "12,30" becomes ["12","30"], and the handover converts
                    // each entry to an int user ID.
                    if (!string.IsNullOrEmpty(WFCaseHandOver(newCaseStep.ID, nextActiveInfoList[0].ID, nextUserID.Split(','), 1, option)))
                    {
                        return "";
                    }
                }

                // The case number is returned only after the handover reports success.
                return newCaseStep.CaseNo;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 新建一个案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nextNodeName">移交给某节点名称</param>
        /// <param name="userID">新建案件人员</param>
        /// <param name="nextUserID">移交给某人,为空时默认移交给拥有下个节点权限的所有人员</param>
        /// <param name="name">案件名称</param>
        /// <param name="option">意见，可为空</param>
        /// <returns>返回案件编号</returns>
        public static string WFCreateNewCase(string flowName, string nextNodeName, int userID, string nextUserID, string name, string caseState, string option, string quyu)
        {
            // This overload needs both the flow name and the exact name of the node the new case
            // should move to.
            if (string.IsNullOrEmpty(flowName) || string.IsNullOrEmpty(nextNodeName))
                return "";
            int flowId = GetFlowIDByName(flowName);

            if (userID < 1)
            {
                long activeID = GetFirstActiveIDByFlowID(flowId);
                List<string> defaultUnderTakeMen = GetDefaultUndertakeman(Convert.ToInt32(activeID));
                if (defaultUnderTakeMen.Count < 1)
                {
                    return "";
                }
                userID = Convert.ToInt32(defaultUnderTakeMen[0]);
            }
            else
            {
                string[] canCreateCaseFlowList = FlowManage.GetUserCanCreateCaseFlow(userID);
                if (!canCreateCaseFlowList.Contains(flowId.ToString()))
                {
                    return "";
                }
            }

            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers w_t = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();

                // Unlike the other creators, the case state and quyu are passed to the engine from
                // the caller instead of fixed values.
                MwCaseStep newCaseStep = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowId, null, name, caseState, quyu);
                if (string.IsNullOrEmpty(newCaseStep.CaseNo))
                {
                    return "";
                }

                MwFlowNode[] nextActiveInfoList = FlowManage.GetNextActives(newCaseStep.ActiveID);
                if (nextActiveInfoList == null ||
                    nextActiveInfoList.Length < 1)
                {
                    return "";
                }

                // Only a successor whose Name exactly equals nextNodeName is used. If none
                // matches, the loop ends and the method returns "" below, after the case has been
                // created.
                foreach (var nextActiveInfo in nextActiveInfoList)
                {
                    if (nextActiveInfo.Name == nextNodeName)
                    {
                        // An empty nextUserID becomes null, so the handover fills in the node's
                        // default undertakers. Otherwise the comma list is split into individual
                        // IDs.
                        if (!string.IsNullOrEmpty(WFCaseHandOver(newCaseStep.ID, nextActiveInfo.ID, nextUserID == "" ? null : nextUserID.Split(','), 1, quyu)))
                        {
                            return "";
                        }

                        // The creating user, not the target users, then accepts and locks the case
                        // at the target node. A non-empty message from AcceptAndLockCase is
                        // treated as failure.
                        DoingBox w_t2 = new DoingBox();
                        if (!string.IsNullOrEmpty(w_t2.AcceptAndLockCase(nextActiveInfo.ID, newCaseStep.CaseNo, userID)))
                        {
                            return "";
                        }

                        // The opinion is written only when it is non-empty and the workflow
                        // database is configured as "sqlserver"; with other database types this
                        // step is skipped without notice.
                        if (!string.IsNullOrEmpty(option))
                        {
                            if (ConnectionStringManager.WorkflowDbType == "sqlserver")
                            {
                                // Any database error is rethrown as a generic exception, which the
                                // outer bare catch of this method then turns into "".
                                try{
                                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                                    {
                                        conn.Open();
                                        using (SqlCommand com = conn.CreateCommand())
                                        {
                                            // Both parameters are added once and reused by the two
                                            // commands, because only CommandText changes between
                                            // the executions.
                                            com.Parameters.AddWithValue("@option", option);
                                            com.Parameters.AddWithValue("@caseNo", newCaseStep.CaseNo ?? "");

                                            // Only the case's row with history flag 0 and current
                                            // flag 1 in LANDFLOWGLOB is updated, whereas every
                                            // FLOWDOINGCASE row with the case number is updated.
                                            com.CommandText = "update LANDFLOWGLOB set 承办意见 = @option where 历史标志=0 and 现状标志=1 and 案件编号=@caseNo";
                                            com.ExecuteNonQuery();

                                            com.CommandText = "update FLOWDOINGCASE set 承办意见 = @option where 案件编号=@caseNo";
                                            com.ExecuteNonQuery();
                                        }
                                    }
                                }
                                catch{
                                    throw new Exception("数据库错误");
                                }
                            }
                        }

                        return newCaseStep.CaseNo;
                    }
                }

                // Reached when no successor's name matched nextNodeName.
                return "";
            }
            catch 
            {
                // The bare catch turns every failure into "", including the generic database
                // exception thrown above.
                return "";
            }
        }

        /// <summary>
        /// 新建一个案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nextNodeName">移交给某节点名称</param>
        /// <param name="userID">新建案件人员</param>
        /// <param name="nextUserID">移交给某人,为空时默认移交给拥有下个节点权限的所有人员</param>
        /// <param name="name">案件名称</param>
        /// <param name="option">意见，可为空</param>
        /// <returns>返回案件编号</returns>
        public static string WFCreateNewCase(string flowName, string nextNodeName, int userID, string nextUserID, string name, string option = "")
        {
            // Delegates to the full overload with the state "正常" and an empty quyu argument; the
            // option text passes through unchanged.
            return WFCreateNewCase(flowName, nextNodeName, userID, nextUserID, name, "正常", option, "");
        }

        /// <summary>
        /// 新建一个案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nextMenCode">移交人员id，可有多个</param>
        /// <param name="userID">新建案件人员</param>
        /// <param name="name">案件名称</param>
        /// <param name="option">意见，可为空</param>
        /// <returns>返回案件编号</returns>
        public static string WFCreateNewCase(string flowName, string nextMenCode, int userID, string name, string option = "")
        {
            // A call with exactly five arguments in the order (string, string, int, string,
            // string) binds to this overload rather than the six-parameter one, because C# prefers
            // the candidate that needs no default value filled in. Here the second argument is the
            // handover target code list, not a node name.
            if (string.IsNullOrEmpty(flowName) || string.IsNullOrEmpty(nextMenCode))
                return "";
            int flowId = GetFlowIDByName(flowName);

            if (userID < 1)
            {
                long activeID = GetFirstActiveIDByFlowID(flowId);
                List<string> defaultUnderTakeMen = GetDefaultUndertakeman(Convert.ToInt32(activeID));
                if (defaultUnderTakeMen.Count < 1)
                {
                    return "";
                }
                userID = Convert.ToInt32(defaultUnderTakeMen[0]);
            }
            else
            {
                string[] canCreateCaseFlowList = FlowManage.GetUserCanCreateCaseFlow(userID);
                if (!canCreateCaseFlowList.Contains(flowId.ToString()))
                {
                    return "";
                }
            }

            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers w_t = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                MwCaseStep newCaseStep = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowId, null, name, "正常", "");
                if (string.IsNullOrEmpty(newCaseStep.CaseNo))
                {
                    return "";
                }

                MwFlowNode[] nextActiveInfoList = FlowManage.GetNextActives(newCaseStep.ActiveID);
                if (nextActiveInfoList == null ||
                    nextActiveInfoList.Length < 1)
                {
                    return "";
                }

                // This overload hands over through the code-based WFCaseHandOver, which gives each
                // comma-separated code to the engine as it is. The successor list fetched above is
                // only checked for being non-empty, and no node ID is chosen from it here.
                if (!string.IsNullOrEmpty(WFCaseHandOver(newCaseStep.ID, nextMenCode, 1, option)))
                {
                    return "";
                }

                return newCaseStep.CaseNo;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 案件移交
        /// </summary>
        /// <param name="ID0">要移交的案件id</param>
        /// <param name="nextMenCode">要移交的人员id</param>
        /// <param name="direction">移交方向，1时正方向，0时平级移交，-1时逆方向</param>
        /// <param name="option">意见，可为空</param>
        /// <returns></returns>
        public static string WFCaseHandOver(long ID0, string nextMenCode, int direction, string option = "")
        {
            // Returns "" on a successful handover, and also when the node has no successor and the
            // case is archived instead. Otherwise it returns the engine's error text or an
            // exception message.
            try{
                // GetCaseStepInfo looks up the step by its ID; a missing step stops the method
                // before anything is changed.
                MwCaseStep currentCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(ID0));
                if (currentCase == null)
                {
                    return "获取当前步骤失败";
                }

                //完成当前步骤
                long finishEvent = FlowManage.GetFirstEventCodeByActiveID(currentCase.ActiveID);
                // The current step is marked finished with its node's first event code before the
                // target is checked. A later error return therefore leaves the step already
                // finished.
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(ID0, finishEvent);

                //获取下个步骤相关信息
                MwFlowNode[] nextActiveInfoList = FlowManage.GetNextActives(currentCase.ActiveID);
                // No successor means the node is final: the case is archived from this step and
                // nextMenCode is not examined. An archive failure returns the exception message.
                if (nextActiveInfoList == null ||
                    nextActiveInfoList.Length < 1)
                {
                    try{
                        MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(currentCase.CaseNo, (long)ID0);
                        return "";
                    }
                    catch (Exception ex){
                        return ex.Message;
                    }
                }

                // This check runs only after the finish and archive decision, so an empty target
                // on a final node still archives successfully.
                if (string.IsNullOrWhiteSpace(nextMenCode))
                {
                    return "不明确的移交目标";
                }

                //移交当前步骤给下个步骤操作员
                string[] menCode = nextMenCode.Split(',');

                ActivityAndUserPolymer[] aPolymer = null;
                aPolymer = new ActivityAndUserPolymer[menCode.Length];
                for (int i = 0; i < menCode.Length; i++)
                {
                    // Each code string goes to the engine as it is. For example, "15,22" becomes
                    // two entries, "15" and "22".
                    aPolymer[i] = new ActivityAndUserPolymer(menCode[i]);
                }

                HandOverInfoStru handInfoStru = new HandOverInfoStru();
                // ID0 is narrowed to int for the handover record. Values above int.MaxValue throw
                // OverflowException, which the catch returns as its message.
                handInfoStru.ID0 = Convert.ToInt32(ID0);
                // Here ActiveID is the current node; the ID-based overload puts the target node in
                // this field instead.
                handInfoStru.ActiveID = currentCase.ActiveID;
                handInfoStru.CaseNo = currentCase.CaseNo;
                handInfoStru.CurrentManCode = currentCase.UnderTakeManID;
                handInfoStru.CaseOption  = option;
                handInfoStru.FlowID = currentCase.FlowID;
                // Direction 0 maps to a horizontal handover and -1 to a backward one. Any other
                // value, 1 or otherwise, stays forward.
                handInfoStru.HandDirect = HandoverDirection.NEXT;
                if (direction == 0)
                {
                    handInfoStru.HandDirect = HandoverDirection.HORIZONTAL;
                }
                else if (direction == -1)
                {
                    handInfoStru.HandDirect = HandoverDirection.PRE;
                }

                // The engine returns an error text. When it is non-empty, the method returns it
                // and the last-undertaker record is left unchanged.
                string strErr = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(handInfoStru, aPolymer);
                if (!string.IsNullOrEmpty(strErr))
                {
                    return strErr;
                }

                //记录最近一次办理人员，移交给多人时以逗号分隔
                strLastUndertakeUsers = "";
                // Rebuilds the shared last-undertaker text. For example, ["15","22"] gives
                // "15,22,", and Trim(',') then removes commas at both ends, leaving "15,22".
                foreach (string s in menCode)
                {
                    strLastUndertakeUsers += s + ",";
                }
                strLastUndertakeUsers = strLastUndertakeUsers.Trim(',');
            }
            catch (Exception ex){
                return ex.Message;
            }

            return "";
        }

        /// <summary>
        /// 案件移交
        /// </summary>
        /// <param name="ID0">要移交的案件id</param>
        /// <param name="nextActiveID">下一步骤ID，若为0，表示移交给下个步骤中的第一步</param>
        /// <param name="underTaskMans">要移交的人员id，若人员不存在，则下一步骤所有人员均可接受该案件</param>
        /// <param name="direction">移交方向，1时正方向，0时平级移交，-1时逆方向</param>
        /// <param name="option">意见，可为空</param>
        /// <returns>若返回的字符串不为空，表示移交失败</returns>
        public static string WFCaseHandOver(long ID0, long nextActiveID, string[] underTaskMans, int direction, string option = "")
        {
            // Follows the same finish-then-archive-or-handover sequence as the code-based
            // overload, but here the targets are numeric user IDs on a specific next node.
            try{
                MwCaseStep currentCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(ID0));
                if (currentCase == null)
                {
                    return "获取当前步骤失败";
                }
        
                //完成当前步骤
                long finishEvent = FlowManage.GetFirstEventCodeByActiveID(currentCase.ActiveID);
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(ID0, finishEvent);

                //获取下个步骤相关信息
                MwFlowNode[] nextActiveInfoList = FlowManage.GetNextActives(currentCase.ActiveID);
                if (nextActiveInfoList == null ||
                    nextActiveInfoList.Length < 1)
                {
                    try
                    {
                        MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(currentCase.CaseNo, (long)ID0);
                        return "";
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                }

                // A next node ID below 1 selects the first successor in the order the engine
                // returns.
                if (nextActiveID < 1)
                {
                    nextActiveID = nextActiveInfoList[0].ID;
                }
                // With no users given, the defaults are collected from the permissions of the
                // first successor, nextActiveInfoList[0].
                if (underTaskMans == null || underTaskMans.Length < 1)
                {
                    List<string> defaultUnderTakeMen = new List<string>();

                    MwFlowRolePurview[] nextActiveRolePurview = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(nextActiveInfoList[0].ID);
                    foreach (MwFlowRolePurview rolePurview in nextActiveRolePurview)
                    {
                        // Each permission row contributes its comma-separated default undertakers,
                        // or every user of its role group when that text is blank. For example,
                        // "15,22," is trimmed to "15,22" and yields ["15","22"]; a blank row whose
                        // role has users 7 and 9 yields ["7","9"]. Duplicates across rows are
                        // kept.
                        string defaultUnderTakeManStr = rolePurview.DefaultUnderTakeMan;
                        if (string.IsNullOrWhiteSpace(defaultUnderTakeManStr))
                        {
                            MelveTec.Security.MemberUserCollection muc = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(rolePurview.GroupID));
                            if (muc == null || muc.Count < 1)
                            {
                                continue;
                            }

                            foreach (MelveTec.Security.MemberUser mu in muc)
                            {
                                defaultUnderTakeMen.Add(mu.UserID.ToString());
                            }
                        }
                        else
                        {
                            defaultUnderTakeManStr = defaultUnderTakeManStr.Trim(',');
                            defaultUnderTakeMen.AddRange(defaultUnderTakeManStr.Split(','));
                        }
                    }
                    underTaskMans = new string[defaultUnderTakeMen.Count];
                    underTaskMans = defaultUnderTakeMen.ToArray();
                }

                //移交当前步骤给下个步骤操作员
                ActivityAndUserPolymer[] aPolymer = null;
                // If no defaults were found, the array is empty and the engine receives no target
                // entries.
                aPolymer = new ActivityAndUserPolymer[underTaskMans.Length];
                for (int i = 0; i < underTaskMans.Length; i++)
                {
                    // Each user ID is parsed with Convert.ToInt32, so an entry such as "abc"
                    // throws FormatException. That message is returned after the current step has
                    // already been finished.
                    aPolymer[i] = new ActivityAndUserPolymer(Convert.ToInt32(nextActiveID), Convert.ToInt32(underTaskMans[i]));
                }
                HandOverInfoStru handInfoStru = new HandOverInfoStru();
                handInfoStru.ID0 = Convert.ToInt32(ID0);
                // In this overload, ActiveID carries the target node.
                handInfoStru.ActiveID = Convert.ToInt32(nextActiveID);
                handInfoStru.CaseNo = currentCase.CaseNo;
                handInfoStru.CurrentManCode = currentCase.UnderTakeManID;
                // The opinion sent with the handover is the current step's stored opinion, with
                // null mapped to "".
                handInfoStru.CaseOption = string.IsNullOrEmpty(currentCase.UnderTakeManOpinion) ? "" : currentCase.UnderTakeManOpinion;
                handInfoStru.FlowID = currentCase.FlowID;
                handInfoStru.HandDirect = HandoverDirection.NEXT;
                if (direction == 0)
                {
                    handInfoStru.HandDirect = HandoverDirection.HORIZONTAL;
                }
                else if (direction == -1)
                {
                    handInfoStru.HandDirect = HandoverDirection.PRE;
                }

                string strErr = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(handInfoStru, aPolymer);
                if (!string.IsNullOrEmpty(strErr))
                {
                    return strErr;
                }

                //记录最近一次办理人员，移交给多人时以逗号分隔
                strLastUndertakeUsers = "";

                // Same joining as the code-based overload: ["7","9"] becomes "7,9".
                foreach (string s in underTaskMans)
                {
                    strLastUndertakeUsers += s + ",";
                }
                strLastUndertakeUsers = strLastUndertakeUsers.Trim(',');
            }
            catch (Exception ex){
                return ex.Message;
            }
            return "";

        }

        /// <summary>
        /// 离线编辑的案件移交
        /// </summary>
        /// <param name="id0">id0</param>
        /// <param name="underTakenMan">操作员ID</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="option">备注</param>
        /// <returns></returns>
        public static string OfflineEditHandOver(int id0, int activeId,string underTakenMan, string caseNo, string option)
        {
            // Moves a case from the node activeId to that node's first successor not named "删除审核".
            // The first listed user then accepts and locks the case, and the opinion is written to
            // the tables.
            DoingBox doingBox = new DoingBox();
            MwCaseStep currentCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(id0));
            if (currentCase == null)
            {
                return "获取当前步骤失败";
            }

            // A MainUnderTakeManID of 0 leads the step's own undertaker to accept and lock it
            // before the handover. The result of that call is not checked.
            if (currentCase.MainUnderTakeManID == 0)
            {
                doingBox.AcceptAndLockCase(currentCase.ActiveID, currentCase.CaseNo, currentCase.UnderTakeManID);
            }

            // Successors come from the activeId parameter, not from the loaded step's node.
            MwFlowNode[] nextActive = FlowManage.GetNextActives(activeId);
            // FirstOrDefault takes the first successor, in engine order, whose name differs from
            // "删除审核". It gives null when the list is empty or holds only that node. A null array
            // would make it throw ArgumentNullException, which reaches the caller because this
            // method has no try.
            MwFlowNode toNextActive = nextActive.FirstOrDefault(n => n.Name != "删除审核");
            if (toNextActive == null)
            {
                return "未找到流程节点";
            }

            // An underTakenMan of "15,22" makes both users targets of a forward handover to the
            // chosen node.
            if (string.IsNullOrEmpty(WFCaseHandOver(id0, toNextActive.ID, underTakenMan.Split(','), 1, option)))
            {
                // The first listed user, 15 in that example, accepts and locks the case at the new
                // node. int.Parse throws on non-numeric text, and the message returned by
                // AcceptAndLockCase is not checked.
                doingBox.AcceptAndLockCase(toNextActive.ID, caseNo, int.Parse(underTakenMan.Split(',')[0]));
                // Unlike WFCreateNewCase, the opinion is written here even when it is empty; null
                // becomes "", so an earlier stored opinion is overwritten with blank text.
                if (ConnectionStringManager.WorkflowDbType == "sqlserver")
                {
                    try{
                        using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                        {
                            conn.Open();
                            using (SqlCommand com = conn.CreateCommand())
                            {
                                com.Parameters.AddWithValue("@option", option ?? "");
                                com.Parameters.AddWithValue("@caseNo", caseNo ?? "");

                                com.CommandText = "update LANDFLOWGLOB set 承办意见 = @option where 历史标志=0 and 现状标志=1 and 案件编号=@caseNo";
                                com.ExecuteNonQuery();

                                com.CommandText = "update FLOWDOINGCASE set 承办意见 = @option where 案件编号=@caseNo";
                                com.ExecuteNonQuery();
                            }
                        }
                    }
                    catch{
                        // There is no outer catch in this method, so the generic database
                        // exception reaches the caller.
                        throw new Exception("数据库错误");
                    }
                }
                return "";
            }
            
            // Any non-empty handover message is replaced by this fixed text, so the detailed
            // reason is not returned.
            return "移交失败";
        }

        /// <summary>
        /// 删除审核时的案件移交
        /// </summary>
        /// <param name="id0">id0</param>
        /// <param name="underTakenMan">操作员ID</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="option">备注</param>
        /// <returns></returns>
        public static string OfflineDelHandOver(int id0, int activeId, string underTakenMan, string caseNo, string option)
        {
            // Works the same way as OfflineEditHandOver, except the target is the successor named
            // exactly "删除审核".
            DoingBox doingBox = new DoingBox();
            MwCaseStep currentCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(id0));
            if (currentCase == null)
            {
                return "获取当前步骤失败";
            }

            if (currentCase.MainUnderTakeManID == 0)
            {
                doingBox.AcceptAndLockCase(currentCase.ActiveID, currentCase.CaseNo, currentCase.UnderTakeManID);
            }

            MwFlowNode[] nextActive = FlowManage.GetNextActives(activeId);
            // Null when the node has no successor with that exact name.
            MwFlowNode toNextActive = nextActive.FirstOrDefault(n => n.Name == "删除审核");
            if (toNextActive == null)
            {
                return "未找到流程节点";
            }

            if (string.IsNullOrEmpty(WFCaseHandOver(id0, toNextActive.ID, underTakenMan.Split(','), 1, option)))
            {
                // The first listed user accepts and locks at the target node, as in
                // OfflineEditHandOver.
                doingBox.AcceptAndLockCase(toNextActive.ID, caseNo, int.Parse(underTakenMan.Split(',')[0]));
                if (ConnectionStringManager.WorkflowDbType == "sqlserver")
                {
                    try{
                        using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                        {
                            conn.Open();
                            using (SqlCommand com = conn.CreateCommand())
                            {
                                com.Parameters.AddWithValue("@option", option ?? "");
                                com.Parameters.AddWithValue("@caseNo", caseNo ?? "");

                                com.CommandText = "update LANDFLOWGLOB set 承办意见 = @option where 历史标志=0 and 现状标志=1 and 案件编号=@caseNo";
                                com.ExecuteNonQuery();

                                com.CommandText = "update FLOWDOINGCASE set 承办意见 = @option where 案件编号=@caseNo";
                                com.ExecuteNonQuery();
                            }
                        }
                    }
                    catch{
                        throw new Exception("数据库错误");
                    }
                }
                // Success is reported after the handover and the optional opinion write; the
                // result of the accept-and-lock call is not part of it.
                return "";
            }

            return "移交失败";
        }

        /// <summary>
        /// 案件退回
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static string WFCaseHandBack(long ID0, string option)
        {
            // Returns a case to an earlier step and gives it straight to that step's undertaker.
            // When there is no earlier step, the whole case is deleted instead.
            long finishEvent;
                        
            // The loaded step is not null-checked, so an unknown ID0 ends in a
            // NullReferenceException to the caller.
            MwCaseStep currentCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(ID0);

            MwCaseStep preCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(currentCase.PreStep);
            // If the previous step has an empty Yibanshijian, it is marked finished first, using
            // its node's first event code.
            if (preCase != null && string.IsNullOrEmpty(preCase.Yibanshijian))
            {
                finishEvent = FlowManage.GetFirstEventCodeByActiveID(preCase.ActiveID);
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish((long)preCase.ID, finishEvent);
            }

            int preStepID;
            preStepID = currentCase.PreStep;
            // For a step with HandOverTo equal to -1, the previous step is taken from the done
            // main steps. They are walked from last to first with a counter that starts at -1,
            // adds 1 for a forward row (移交方向 > 0) and subtracts 1 otherwise. Each time the counter
            // equals 1, that row's PRESTEP is kept, and later hits overwrite earlier ones. For
            // example, directions [1,1,1] give counts 0 and then 1 at row index 1, so that row's
            // PRESTEP is used.
            if (currentCase.HandOverTo == -1)
            {
                DataTable dt = WFGetDoneMainSteps(currentCase.CaseNo);
                // With no done steps the method returns "" and does nothing more, although the
                // previous step may already have been finished above.
                if (dt.Rows.Count < 1)
                    return "";
                int i = -1;
                for (int k = dt.Rows.Count - 1; k >= 0; k--)
                {
                    // A non-numeric 移交方向 makes Convert.ToInt32 throw, which reaches the caller.
                    if (Convert.ToInt32(dt.Rows[k]["移交方向"].ToString()) > 0)
                    {
                        i++;
                    }
                    else
                    {
                        i--;
                    }

                    if (i == 1)
                    {
                        string strPreStep = dt.Rows[k]["PRESTEP"].ToString();
                        // A blank PRESTEP gives 0, which leads to the delete branch below.
                        if (string.IsNullOrWhiteSpace(strPreStep))
                        {
                            preStepID = 0;
                        }
                        else
                        {
                            preStepID = Convert.ToInt32(strPreStep);
                        }
                    }
                }
            }

            // A preStepID of 0 means there is no earlier step to go back to, so the whole case is
            // deleted by its case number.
            if (preStepID == 0)
            {
                if (!MelveTec.EgovInterface.Runtime.WFCaseDrivers.DeleteOneCase(currentCase.CaseNo))
                    return "删除失败";
                return "";
            }
            else
            {
                // The current step is finished only in this branch, right before the backward
                // handover.
                finishEvent = FlowManage.GetFirstEventCodeByActiveID(currentCase.ActiveID);
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(ID0, finishEvent);
                // The step being returned to is not null-checked; its node and undertaker become
                // the only handover target.
                MwCaseStep oldCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(preStepID));

                //移交当前步骤给上个步骤操作员
                ActivityAndUserPolymer[] aPolymer = null;
                aPolymer = new ActivityAndUserPolymer[1];
                // A single target: the earlier step's node together with its own undertaker,
                // converted to int.
                aPolymer[0] = new ActivityAndUserPolymer(oldCase.ActiveID, Convert.ToInt32(oldCase.UnderTakeManID));

                HandOverInfoStru handInfoStru = new HandOverInfoStru();
                handInfoStru.ActiveID = oldCase.ActiveID;
                handInfoStru.CaseNo = currentCase.CaseNo;
                handInfoStru.CurrentManCode = currentCase.UnderTakeManID;
                handInfoStru.CurrentnManName = "";
                handInfoStru.CaseOption = currentCase.UnderTakeManOpinion ?? "";
                handInfoStru.FlowID = currentCase.FlowID;
                // The direction is always backward here, whatever the case's recorded direction.
                handInfoStru.HandDirect = HandoverDirection.PRE;
                handInfoStru.ID0 = Convert.ToInt32(ID0);
                handInfoStru.UnderTakeMan = oldCase.UnderTakeManID;

                string strErr = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(handInfoStru, aPolymer);
                if (string.IsNullOrEmpty(strErr))
                {
                    DoingBox doingBox = new DoingBox();
                    // The earlier undertaker accepts and locks at once, so the case is assigned to
                    // that user without a separate accept step; a message from this call becomes
                    // the return value.
                    strErr = doingBox.AcceptAndLockCase(oldCase.ActiveID, currentCase.CaseNo, oldCase.UnderTakeManID);

                    if (string.IsNullOrEmpty(strErr))
                    {
                        // The opinion is written only after both engine calls succeed, only when
                        // it is non-empty and only for "sqlserver". A database error is rethrown
                        // to the caller.
                        if (!string.IsNullOrEmpty(option))
                        {
                            if (ConnectionStringManager.WorkflowDbType == "sqlserver")
                            {
                                try{
                                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                                    {
                                        conn.Open();
                                        using (SqlCommand com = conn.CreateCommand())
                                        {
                                            com.Parameters.AddWithValue("@option", option);
                                            com.Parameters.AddWithValue("@caseNo", currentCase.CaseNo ?? "");

                                            com.CommandText = "update LANDFLOWGLOB set 承办意见 = @option where 历史标志=0 and 现状标志=1 and 案件编号=@caseNo";
                                            com.ExecuteNonQuery();

                                            com.CommandText = "update FLOWDOINGCASE set 承办意见 = @option where 案件编号=@caseNo";
                                            com.ExecuteNonQuery();
                                        }
                                    }
                                }
                                catch{
                                    throw new Exception("数据库错误");
                                }
                            }
                        }
                    }
                }

                // Records the earlier undertaker as the last undertaker even when strErr holds an
                // error.
                strLastUndertakeUsers = oldCase.UnderTakeManID.ToString();
                return strErr;
            }
        }


        /// <summary>
        /// 案件撤回
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static string WFCaseDrawBack(long ID0)
        {
            // The engine's withdrawal result is returned unchanged, so its meaning follows the
            // engine's own convention.
            string sRet = MelveTec.EgovInterface.CaseManage.CaseDrawBack(ID0);
            return sRet;
        }

        /// <summary>
        /// 案件删除
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static string WFDeleteOneCase(long ID0)
        {
            // The step is not null-checked. Deletion goes by case number and removes the whole
            // case, not just this step.
            MwCaseStep currentCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(ID0);
            if (!(MelveTec.EgovInterface.Runtime.WFCaseDrivers.DeleteOneCase(currentCase.CaseNo)))
                return "删除失败";
            return "";
        }

        /// <summary>
        /// 案件删除
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static string WFDeleteOneCase(string caseNo)
        {
            // A false result from the engine becomes the fixed failure text.
            if (!(MelveTec.EgovInterface.Runtime.WFCaseDrivers.DeleteOneCase(caseNo)))
                return "删除失败";
            return "";
        }

        /// <summary>
        /// 案件挂起
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static string WFCaseDeposit(long ID0, int userID,string opinion)
        {
            // The user and opinion are forwarded with fixed true and 0 arguments; a false result
            // becomes the fixed failure text.
            if (!(MelveTec.EgovInterface.CaseManage.DepositCase(ID0, userID, true, 0, opinion)))
                return "挂起失败。";

            return "";
        }

        /// <summary>
        /// 撤销挂起
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static string WFCaseUnDeposit(long ID0)
        {
            // A false result becomes the fixed failure text.
            if (!(MelveTec.EgovInterface.CaseManage.UnDepositCase(ID0)))
                return "取消挂起失败。";

            return "";
        }

        /// <summary>
        /// 案件终止
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static string WFCaseCancel(long ID0)
        {
            // Cancelling archives the case from its current step without finishing the step first,
            // unlike WFCaseFinish. It always returns "", and exceptions reach the caller.
            MwCaseStep currentCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(ID0);
            MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(currentCase.CaseNo, (long)currentCase.ID);
            return "";
        }

        /// <summary>
        /// 获得可选的，下一步的所有工作单元
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static MwFlowNode[] WFGetNextActives(long ID0)
        {
            // Returns the successors of the step's node; an unknown ID0 gives a
            // NullReferenceException.
            MwCaseStep caseStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(ID0);
            return FlowManage.GetNextActives((long)caseStep.ActiveID);
        }

        /// <summary>
        /// 完结案件，将案件归档
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static string WFCaseFinish(long ID0)
        {
            // Any exception, including a missing step, is returned as its message.
            try{
                MwCaseStep currentCase = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(ID0));

                //完成当前步骤
                long finishEvent = FlowManage.GetFirstEventCodeByActiveID(currentCase.ActiveID);
                // The step is finished before archiving, so if archiving then fails, the step
                // stays finished and the error message is returned.
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish((long)ID0, finishEvent);

                //档案入库
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(currentCase.CaseNo, ID0);
            }
            catch (System.Exception ex){
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// 根据案件编号获得主流程已办过的步骤
        /// </summary>
        /// <param name="strCaseNo"></param>
        /// <returns></returns>
        public static System.Data.DataTable WFGetDoneMainSteps(string strCaseNo)
        {
            // Selects the case's rows that have a done event and a current flag of 0. Single
            // quotes in the case number are doubled to keep it inside the SQL literal. There is no
            // ORDER BY, so the row order, which WFCaseHandBack walks backward, is whatever the
            // database returns.
            string strSql = @"SELECT 
            LANDFLOWGLOB.ID0, LANDFLOWGLOB.移交方向,
            LANDFLOWGLOB.PRESTEP from LANDFLOWGLOB
            where LANDFLOWGLOB.案件编号 = '" + (strCaseNo ?? "").Replace("'", "''") +
                    "'and LANDFLOWGLOB.已办事件 is not null \r\n            " +
                    "and LANDFLOWGLOB.现状标志 = 0";
            string strErr;
            // The error text is not passed on; callers get only the table.
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, out strErr);
            return dt;
        }

        /// <summary>
        /// 获得案件第2步所有用户及工作单元树节点
        /// </summary>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetSecondNodUndertakemenTree(string flowName)
        {
            // Builds a three-level tree: a root, the first successor of the flow's first node, and
            // under it every user in the role groups on that node's permissions.
            if (string.IsNullOrEmpty(flowName))
                return null;
            int flowId = GetFlowIDByName(flowName);

            long activeID = GetFirstActiveIDByFlowID(flowId);
            // Below 1 means the flow has no usable first node, so no tree is returned.
            if (activeID < 1)
            {
                return null;
            }
            MwFlowNode[] nextActiveInfoList = FlowManage.GetNextActives(activeID);
            if (nextActiveInfoList == null ||
                nextActiveInfoList.Length < 1)
            {
                return null;
            }

            MwFlowNode nextActiveInfo = nextActiveInfoList[0];
            if (nextActiveInfo == null)
            {
                return null;
            }

            // Unlike GetDefaultUndertakeman, this tree ignores each row's default undertakers and
            // lists every member of its role group.
            MelveTec.WorkFlowModel.Entity.MwFlowRolePurview[] activeRolePurview = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(nextActiveInfo.ID);

            //基于treeview生成树
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable root = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            root.Text = "根节点";
            root.Value = "根节点";

            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable activeNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            activeNode.Text = nextActiveInfo.Name;
            activeNode.Value = nextActiveInfo.Name;
            activeNode.Checked = true;
            List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> rootNewChildNodes = new List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();
            rootNewChildNodes.Add(activeNode);
            root.ChildNodes = rootNewChildNodes.ToArray();

            List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> underTakemenNewChildNodes = new List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();
            foreach (MelveTec.WorkFlowModel.Entity.MwFlowRolePurview rolePurview in activeRolePurview)
            {
                MelveTec.Security.MemberUserCollection muc = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(rolePurview.GroupID));
                if (muc == null || muc.Count < 1)
                {
                    continue;
                }

                foreach (MelveTec.Security.MemberUser mu in muc)
                {
                    MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable node = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
                    node.Text = mu.UserName;
                    // Each user node's value is "nodeID/userID"; node 12 and user 15 give "12/15".
                    // Adding a char to a string yields a string.
                    node.Value = nextActiveInfo.ID.ToString() + '/' + mu.UserID.ToString();
                    node.Checked = true;

                    // A user who belongs to several permitted role groups appears once per group
                    // here; the ByRegRole variant removes such duplicates.
                    underTakemenNewChildNodes.Add(node);
                }
            }
            activeNode.ChildNodes = underTakemenNewChildNodes.ToArray();

            return root;
        }

        /// <summary>
        /// 获得案件第2步用户区分流程条件下人员及工作单元树节点
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetSecondNodUndertakemenTreeByRegRole(string flowName, string userID)
        {
            if (string.IsNullOrEmpty(flowName))
                return null;
            int flowId = GetFlowIDByName(flowName);

            long activeID = GetFirstActiveIDByFlowID(flowId);
            if (activeID < 1)
            {
                return null;
            }

            //初始化用户分区默认角色
            string strErr;
            long regUserID;
            // A non-numeric userID leaves 0. Because the value is formatted as a long, only digits
            // reach the query text.
            long.TryParse(userID, out regUserID);
            // Finds every user who shares a type-2 group with the given user, restricted to groups
            // whose name contains "分区角色_". The [_] matches a literal underscore instead of LIKE's
            // single-character wildcard.
            string strSql = string.Format(@"
            select FLOW_USERS.用户ID from 
            FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
            where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
            and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
            and FLOW_GROUPS.类型 = 2
            and FLOW_GROUPS.机构ID in
            (
	            select FLOW_GROUPS.机构ID from FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
	            where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
	            and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
	            and FLOW_GROUPS.类型 = 2
	            and FLOW_GROUPS.名称 like '%分区角色[_]%'
	            and FLOW_USERS.用户ID = {0}
            )", regUserID);


            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, out strErr);
            Dictionary<string, bool> regAuthUsers = new Dictionary<string, bool>();
            // If the query fails or finds nothing, the set stays empty and no filtering is applied
            // below.
            if (dt != null && strErr == "")
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The dictionary is used as a set of user ID strings; the check keeps repeated
                    // rows from throwing on Add.
                    if (!regAuthUsers.ContainsKey(dt.Rows[i]["用户ID"].ToString()))
                        regAuthUsers.Add(dt.Rows[i]["用户ID"].ToString(), true);
                }
            }

            MwFlowNode[] nextActiveInfoList = FlowManage.GetNextActives(activeID);
            if (nextActiveInfoList == null ||
                nextActiveInfoList.Length < 1)
            {
                return null;
            }

            MwFlowNode nextActiveInfo = nextActiveInfoList[0];
            if (nextActiveInfo == null)
            {
                return null;
            }

            MelveTec.WorkFlowModel.Entity.MwFlowRolePurview[] activeRolePurview = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(nextActiveInfo.ID);

            //基于treeview生成树
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable root = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            root.Text = "根节点";
            root.Value = "根节点";

            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable activeNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            activeNode.Text = nextActiveInfo.Name;
            activeNode.Value = nextActiveInfo.Name;
            activeNode.Checked = true;
            List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> rootNewChildNodes = new List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();
            rootNewChildNodes.Add(activeNode);
            root.ChildNodes = rootNewChildNodes.ToArray();

            List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> underTakemenNewChildNodes = new List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();
            Dictionary<string, bool> addUsers = new Dictionary<string, bool>();
            foreach (MelveTec.WorkFlowModel.Entity.MwFlowRolePurview rolePurview in activeRolePurview)
            {
                MelveTec.Security.MemberUserCollection muc = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(rolePurview.GroupID));
                if (muc == null || muc.Count < 1)
                {
                    continue;
                }

                foreach (MelveTec.Security.MemberUser mu in muc)
                {
                    // An empty set keeps every role member; otherwise only members of the set are
                    // kept. With the set {15,22}, role members 15 and 30 give only 15.
                    if (regAuthUsers.Count < 1 || regAuthUsers.ContainsKey(mu.UserID.ToString()))
                    {
                        // addUsers keeps a user who is in several role groups from being listed
                        // twice.
                        if (!addUsers.ContainsKey(mu.UserID.ToString()))
                        {
                            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable node = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
                            node.Text = mu.UserName;
                            node.Value = nextActiveInfo.ID.ToString() + '/' + mu.UserID.ToString();
                            node.Checked = true;

                            underTakemenNewChildNodes.Add(node);
                            addUsers.Add(mu.UserID.ToString(), true);
                        }
                        
                    }
                }
            }
            activeNode.ChildNodes = underTakemenNewChildNodes.ToArray();

            return root;
        }

        /// <summary>
        /// 获得案件移交树,若filter为true，则进行案件分权单审阅过滤
        /// </summary>
        /// <param name="stepID"></param>
        /// <param name="direction"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(long stepID, MelveTec.WorkFlowDotNet.HandoverDirection direction, bool filter = false, string option = "", int backID = 0)
        {
            // The engine fills this node, passed by ref, with the handover choices for the step.
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable treeNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();

            MelveTec.WorkFlowDotNet.Entity.MwCaseStep stepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);
            if (stepInfo == null)
            {
                return null;
            }

            // backID becomes the previous step's node ID, or -1 when there is no previous step or
            // it cannot be loaded.
            if (stepInfo.PreStep > 0)
            {
                MelveTec.WorkFlowDotNet.Entity.MwCaseStep backStepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepInfo.PreStep);
                if (backStepInfo != null)
                {
                    backID = backStepInfo.ActiveID;
                }
                else
                {
                    backID = -1;
                }
            }
            else
            {
                backID = -1;
            }

            MelveTec.WorkFlowDotNet.HandOverInfoStru handParam = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
            handParam.ActiveID = stepInfo.ActiveID;
            handParam.CaseNo = stepInfo.CaseNo;
            handParam.CaseOption = option;
            handParam.FlowID = stepInfo.FlowID;
            handParam.HandDirect = direction;

            bool childUserTreeBuilded = false;
            // Uses the caller's direction, filter flag and opinion. Any error text from the engine
            // turns into a null tree.
            string strErr = MelveTec.EgovInterface.SysObjects.workflow.SmartHandOver_FillHandOverTree(handParam, ref treeNode, filter, out childUserTreeBuilded, backID);
            if (!string.IsNullOrEmpty(strErr))
            {
                return null;
            }

            return treeNode;
        }

        /// <summary>
        /// 获得已有步骤往下一步移交的树
        /// 若含有 下一步骤节点 显示下一节点，若无显示全部
        /// </summary>
        /// <param name="stepID"></param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetForwordStepHandoverToUsers(long stepID,string nextActiveName = "")
        {
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep stepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);
            if (stepInfo == null)
            {
                return null;
            }

            MelveTec.WorkFlowDotNet.HandOverInfoStru handParam = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
            handParam.ActiveID = stepInfo.ActiveID;
            handParam.CaseNo = stepInfo.CaseNo;
            handParam.CaseOption = "";
            handParam.FlowID = stepInfo.FlowID;
            handParam.HandDirect = HandoverDirection.NEXT;

            bool childUserTreeBuilded = false;
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable treeNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            // Always forward, with no filtering and a backID of -1.
            string strErr = MelveTec.EgovInterface.SysObjects.workflow.SmartHandOver_FillHandOverTree(handParam, ref treeNode, false, out childUserTreeBuilded, -1);
            if (!string.IsNullOrEmpty(strErr))
            {
                return null;
            }
            else
            {
                // With no node name, the whole tree is returned, with the root on top.
                if (string.IsNullOrEmpty(nextActiveName))
                {
                    return treeNode;
                }
                else
                {
                    List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> childNew = new List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();
                    // Keeps only the first child whose Value equals the node name. That child
                    // itself is returned, so the shape of the result differs from the unnamed
                    // case, which returns the root.
                    foreach (MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable child in treeNode.ChildNodes)
                    {
                        if (child.Value == nextActiveName)
                        {
                            childNew.Add(child);
                            break;
                        }
                    }
                    treeNode.ChildNodes = childNew.ToArray();
                    if (treeNode.ChildNodes.Length < 1)
                    {
                        return null;
                    }
                    return treeNode.ChildNodes[0];
                }
            }
        }

        /// <summary>
        /// 根据流程名称获得流程ID
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public static int GetFlowIDByName(string flowName)
        {
            string strErr;
            // Matches only flows with 流程状态 = 1. Single quotes in the name are doubled to keep it
            // inside the SQL literal.
            string strFlow = string.Format(@"SELECT 流程ID from FLOWCTRLTBL where 流程名称 = '{0}' and 流程状态=1", (flowName ?? "").Replace("'", "''"));

            DataTable dtflow = DataBaseHelper.ExecuteDataTable(strFlow, out strErr);

            try{
                // The first row's ID is used. No row, a null table or a non-numeric value throws,
                // and the catch maps that to -1.
                return Convert.ToInt32(dtflow.Rows[0]["流程ID"].ToString());
            }
            catch (Exception){
                return -1;
            }
        }

        /// <summary>
        /// 根据流程ID获得当前流程中的第1个步骤ID
        /// </summary>
        /// <param name="flowID"></param>
        /// <returns></returns>
        public static long GetFirstActiveIDByFlowID(long flowID)
        {
            // Passes the call straight to the engine's lookup.
            return FlowManage.GetFirstActiveIDByFlowID(flowID);
        }

        /// <summary>
        /// 针对第一步，获取默认的办理人员
        /// </summary>
        /// <returns>默认办理人员ID列表</returns>
        public static List<string> GetDefaultUndertakeman(int activeID)
        {
            // Uses the same collection rules as the default path in the ID-based WFCaseHandOver.
            // It returns an empty list when the node has no permission rows, and null when any
            // step throws.
            try{
                List<string> defaultUnderTakeMen = new List<string>();

                MwFlowRolePurview[] firstActiveRolePurview = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(activeID);
                foreach (MwFlowRolePurview rolePurview in firstActiveRolePurview)
                {
                    string defaultUnderTakeManStr = rolePurview.DefaultUnderTakeMan;
                    // A blank default list makes every member of the row's role group a default; a
                    // role with no members is skipped.
                    if (string.IsNullOrWhiteSpace(defaultUnderTakeManStr))
                    {
                        MelveTec.Security.MemberUserCollection muc = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(rolePurview.GroupID));
                        if (muc == null || muc.Count < 1)
                        {
                            continue;
                        }

                        foreach (MelveTec.Security.MemberUser mu in muc)
                        {
                            defaultUnderTakeMen.Add(mu.UserID.ToString());
                        }
                    }
                    else
                    {
                        // For example, ",15,22," becomes "15,22" and then ["15","22"].
                        defaultUnderTakeManStr = defaultUnderTakeManStr.Trim(',');
                        defaultUnderTakeMen.AddRange(defaultUnderTakeManStr.Split(','));
                    }
                }

                return defaultUnderTakeMen;
            }
            catch (Exception){
                return null;
            }
        }

        /// <summary>
        /// 获取最近一次办理人员，以逗号分隔
        /// </summary>
        /// <returns></returns>
        public static string GetLastUndertakeUsers()
        {
            // Returns the users recorded by the latest WFCaseHandOver that succeeded, or by any
            // WFCaseHandBack that reached its handover, from any caller in the process. It is ""
            // before the first of these.
            return strLastUndertakeUsers;
        }

        /// <summary>
        /// Holds the comma-joined target user IDs. Being public and static, it is shared by every
        /// caller and can also be written from outside this class.
        /// </summary>
        public static string strLastUndertakeUsers = "";
    }
}
