/*
 * Creates, hands over, returns, suspends, archives and deletes workflow cases through the MelveTec
 * EgovInterface workflow API, and builds user-selection trees for the next step. The create
 * methods find the flow ID by name, pick or check the creating user, create the case, and then
 * usually call a WFCaseHandOver overload to move it to the next activity. Handover and hand-back
 * write the chosen target users into the static strLastUndertakeUsers field, which
 * GetLastUndertakeUsers returns afterwards. When the DataServerType app setting equals
 * "SQLSERVER", some methods then write the handling opinion straight into the LANDFLOWGLOB and
 * FLOWDOINGCASE tables. Most methods report results as strings: a case number or empty text from
 * the create methods, and empty text for success or an error message from the others.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel.Entity;
using Peldavia.MapgisK9.GisSever.Client;
using MelveTec.Security;
using Peldavia.MapGISCitySvr.Config;
using Peldavia.MapgisK9.GisSever.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using System.Configuration;

namespace Peldavia.MapGISCitySvr.OfflineTaskEdit
{
    /// <summary>
    /// All members are static, so every caller in the process shares the one strLastUndertakeUsers
    /// value below.
    /// </summary>
    public class WorkFlowSupport
    {
        /// <summary>
        /// Comma-joined IDs of the users the most recent successful handover or hand-back went to,
        /// such as "12,15". It starts empty, and it is left unchanged when a handover archives the
        /// case or fails.
        /// </summary>
        public static string strLastUndertakeUsers = "";

        /// <summary>
        /// 创建矢量离线数据案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="caseName">案件名称</param>
        /// <param name="option">意见</param>
        public static string WFCreateNewCaseNotHandOver(string flowName, int userID, string caseName, string option = "")
        {
            // Creates a case with the fixed state "正常" and stops there, so the new case stays at
            // its first step. It returns the new case number, or empty text on a missing flow
            // name, a missing default user, a denied flow or any exception from CreateNewCase.
            if (string.IsNullOrEmpty(flowName))
                return "";
            int flowID = GetFlowIDByName(flowName);
            // A userID below 1 (for example 0) means "no user given": the case is then created as
            // the first default undertaker of the flow's first activity. GetDefaultUndertakeman
            // returns the IDs as strings, and the first one is converted back to int.
            if (userID < 1)
            {
                List<string> underTakeSmanList = GetDefaultUndertakeman(Convert.ToInt32(GetFirstActiveIDByFlowID(flowID)));
                if (underTakeSmanList.Count < 1)
                    return "";
                userID = Convert.ToInt32(underTakeSmanList[0]);
            }
            else
            {
                // For an explicit user, the flow must appear among the flows that user may create.
                // The list holds strings, so the int flowID is compared through ToString, e.g. 37
                // becomes "37".
                List<string> cc = MelveTec.EgovInterface.FlowManage.GetUserCanCreateCaseFlow(userID);
                if (!cc.Contains(flowID.ToString()))
                {
                    return "";
                }
            }
            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers casemodel = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                MwCaseStep cs = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowID, null, caseName, "正常", "");
                return cs.CaseNo;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 创建矢量离线数据案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="nextUserID">后续步骤的用户ID</param>
        /// <param name="name">保存路径</param>
        /// <param name="option">意见</param>
        public static string WFCreateNewCase(string flowName, int userID, string nextUserID, string name, string option = "")
        {
            // Creates the case and at once hands it forward to the first next activity of the new
            // case's first step. The result is the case number only when both creation and
            // handover succeed; otherwise it is empty text.
            if (string.IsNullOrEmpty(flowName))
                return "";
            int flowID = GetFlowIDByName(flowName);
            if (userID < 1)
            {
                List<string> underTakeSmanList = GetDefaultUndertakeman(Convert.ToInt32(GetFirstActiveIDByFlowID(flowID)));
                if (underTakeSmanList.Count < 1)
                    return "";
                userID = Convert.ToInt32(underTakeSmanList[0]);
            }
            else
            {
                List<string> cc = MelveTec.EgovInterface.FlowManage.GetUserCanCreateCaseFlow(userID);
                if (!cc.Contains(flowID.ToString()))
                {
                    return "";
                }
            }
            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers casemodel = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                MwCaseStep cs = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowID, null, name, "正常", "");
                if (string.IsNullOrEmpty(cs.CaseNo))
                {
                    return "";
                }

                // cs.ActiveID is the activity of the step just created. With no following
                // activity, nothing can be handed over, so the method fails.
                MelveTec.WorkFlowModel.Entity.MwFlowNode[] nextFlowActives = MelveTec.EgovInterface.FlowManage.GetNextActives(cs.ActiveID);
                if (nextFlowActives == null || nextFlowActives.Length < 1)
                    return "";

                // Empty nextUserID passes null undertakers, which makes WFCaseHandOver pick the
                // defaults of that next activity. Otherwise the text is split on commas, e.g.
                // "12,15" gives two targets. A null nextUserID reaches Split, and the outer catch
                // turns the exception into empty text.
                if (nextUserID == "")
                {
                    // Direction 1 is neither 0 nor -1, so WFCaseHandOver keeps its FORWARDSTEP
                    // default. Any non-empty text returned from the handover means failure.
                    string ret = WorkFlowSupport.WFCaseHandOver(cs.ID, nextFlowActives[0].ID, null, 1, option);
                    if (!string.IsNullOrEmpty(ret))
                        return "";
                }
                else
                {
                   string ret = WorkFlowSupport.WFCaseHandOver(cs.ID, nextFlowActives[0].ID, nextUserID.Split(new char[] { ',' }), 1, option);
                   if (!string.IsNullOrEmpty(ret))
                       return "";
                }
                return cs.CaseNo;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 创建矢量离线数据案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nextNodeName">后续节点名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="nextUserID">后续步骤的用户ID</param>
        /// <param name="name">案件名称</param>
        /// <param name="option">意见</param>
        public static string WFCreateNewCase(string flowName, string nextNodeName, int userID, string nextUserID, string name, string caseState, string option, string quyu)
        {
            // Creates a case with a given state and quyu value, hands it to the next activity
            // whose Name equals nextNodeName, and locks it there for the creating user. When
            // option is set and the server type is SQLSERVER, it also writes the opinion into the
            // workflow tables. It returns the case number, or empty text on any failure.
            if (string.IsNullOrEmpty(flowName) || string.IsNullOrEmpty(nextNodeName))
                return "";
            int flowID = GetFlowIDByName(flowName);
            if (userID < 1)
            {
                List<string> underTakeSmanList = GetDefaultUndertakeman(Convert.ToInt32(GetFirstActiveIDByFlowID(flowID)));
                if (underTakeSmanList.Count < 1)
                    return "";
                userID = Convert.ToInt32(underTakeSmanList[0]);
            }
            else
            {
                List<string> cc = MelveTec.EgovInterface.FlowManage.GetUserCanCreateCaseFlow(userID);
                if (!cc.Contains(flowID.ToString()))
                {
                    return "";
                }
            }
            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers casemodel = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                MwCaseStep cs = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowID, null, name, caseState, quyu);
                if (string.IsNullOrEmpty(cs.CaseNo))
                {
                    return "";
                }

                MelveTec.WorkFlowModel.Entity.MwFlowNode[] nextFlowActives = MelveTec.EgovInterface.FlowManage.GetNextActives(cs.ActiveID);
                if (nextFlowActives == null || nextFlowActives.Length < 1)
                    return "";

                // Only the first node whose Name matches exactly (case-sensitive) is used. If none
                // matches, the loop ends and the method returns empty text, although the case
                // created above already exists.
                foreach (MelveTec.WorkFlowModel.Entity.MwFlowNode node in nextFlowActives)
                {
                    if (node.Name == nextNodeName)
                    {
                        //案件移交至下一个流程的同时，下一个流程也将承接案件
                        string ret = WorkFlowSupport.WFCaseHandOver(cs.ID, node.ID, string.IsNullOrEmpty(nextUserID) ? null : nextUserID.Split(new char[] { ',' }), 1, quyu);
                        if (!string.IsNullOrEmpty(ret))
                            return "";
                        // The case is accepted and locked at the new node for userID, the creator,
                        // not for the handover targets. A non-empty result counts as failure.
                        ret = new MelveTec.EgovInterface.DoingBox().AcceptAndLockCase(node.ID, cs.CaseNo, userID);
                        if (!string.IsNullOrEmpty(ret))
                            return "";
                        // Both app settings are read from the application configuration. The
                        // string comparison is case-sensitive, so "SqlServer" skips the update.
                        if (!string.IsNullOrEmpty(option) && ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
                        {
                            try
                            {
                                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
                                {
                                    conn.Open();
                                    using (System.Data.SqlClient.SqlCommand comm = conn.CreateCommand())
                                    {
                                        comm.Parameters.AddWithValue("@option", option);
                                        comm.Parameters.AddWithValue("@caseNo", cs.CaseNo);
                                        // In LANDFLOWGLOB only rows with 历史标志=0 and 现状标志=1 for the
                                        // case are updated. In FLOWDOINGCASE every row with that
                                        // case number is updated. Both statements use parameters,
                                        // so option may hold quotes.
                                        comm.CommandText = "update LANDFLOWGLOB set 承办意见 = @option where 历史标志=0 and 现状标志=1 and 案件编号=@caseNo";
                                        comm.ExecuteNonQuery();
                                        comm.CommandText = "update FLOWDOINGCASE set 承办意见 = @option where 案件编号=@caseNo";
                                        comm.ExecuteNonQuery();
                                    }
                                }
                            }
                            catch
                            {
                                // Any database error becomes a generic exception here. The outer
                                // catch of this method then turns it into empty text, so callers
                                // cannot tell it apart from other failures.
                                throw new Exception("数据库错误");
                            }
                        }
                        return cs.CaseNo;
                    }
                }
                // Reached only when no next activity has the requested name.
                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 创建矢量离线数据案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nextNodeName">后续节点名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="nextUserID">后续步骤的用户ID</param>
        /// <param name="name">案件名称</param>
        /// <param name="option">意见</param>
        public static string WFCreateNewCase(string flowName, string nextNodeName, int userID, string nextUserID, string name, string option = "")
        {
            // Uses the case state "正常" and empty quyu. Because option is passed in the option
            // slot, the opinion update still runs when option is non-empty.
            return WFCreateNewCase(flowName, nextNodeName, userID, nextUserID, name, "正常", option, "");
        }

        /// <summary>
        /// 创建矢量离线数据案件
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="nextMenCode">后续步骤的用户ID</param>
        /// <param name="name">案件名称</param>
        /// <param name="option">意见</param>
        public static string WFCreateNewCase(string flowName, string nextMenCode, int userID, string name, string option = "")
        {
            // This overload differs from the (flowName, userID, nextUserID, name) overload only in
            // the order of its int and string parameters, so the call's argument order decides
            // which one runs. It needs a non-empty nextMenCode and hands over through the
            // string-code WFCaseHandOver overload.
            if (string.IsNullOrEmpty(flowName) || string.IsNullOrEmpty(nextMenCode))
                return "";
            int flowID = GetFlowIDByName(flowName);
            if (userID < 1)
            {
                List<string> underTakeSmanList = GetDefaultUndertakeman(Convert.ToInt32(GetFirstActiveIDByFlowID(flowID)));
                if (underTakeSmanList.Count < 1)
                    return "";
                userID = Convert.ToInt32(underTakeSmanList[0]);
            }
            else
            {
                List<string> cc = MelveTec.EgovInterface.FlowManage.GetUserCanCreateCaseFlow(userID);
                if (!cc.Contains(flowID.ToString()))
                {
                    return "";
                }
            }
            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers casemodel = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                MwCaseStep cs = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowID, null, name, "正常", "");
                if (string.IsNullOrEmpty(cs.CaseNo))
                {
                    return "";
                }
                MelveTec.WorkFlowModel.Entity.MwFlowNode[] nextFlowActives = MelveTec.EgovInterface.FlowManage.GetNextActives(cs.ActiveID);
                if (nextFlowActives == null || nextFlowActives.Length < 1)
                    return "";

                // The next-actives check above only guards that a next step exists. The targets
                // come entirely from nextMenCode.
                string ret = WorkFlowSupport.WFCaseHandOver(cs.ID, nextMenCode, 1, option);
                if (!string.IsNullOrEmpty(ret))
                    return "";
                return cs.CaseNo;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string WFCaseHandOver(long ID0, string nextMenCode, int direction, string option = "")
        {
            try
            {
                // Finishes the current step ID0 and then either archives the case, when no
                // activity follows, or hands it over to the users in the comma-separated
                // nextMenCode. It returns empty text on success and an error message otherwise.
                // Exceptions are caught and their Message is returned.
                Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(ID0));
                if (null == curDoingStep)
                {
                    return "获取当前步骤失败";
                }

                long firstEventCodeOfDoingStep = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(curDoingStep.ActiveID);
                // The step is marked finished with the first event code of its activity before the
                // handover is attempted. An error returned later does not undo this call.
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(ID0, firstEventCodeOfDoingStep);


                MelveTec.WorkFlowModel.Entity.MwFlowNode[] nodes = MelveTec.EgovInterface.FlowManage.GetNextActives(curDoingStep.ActiveID);
                // With no following activity, the case is archived and the method returns at once,
                // so nextMenCode is not needed and strLastUndertakeUsers keeps its old value.
                if (nodes == null || nodes.Length < 1)//最后一步
                {
                    try
                    {
                        MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(curDoingStep.CaseNo, ID0);
                        return "";
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                }

                // Checked only after the step is finished and the archive case is ruled out.
                if (string.IsNullOrWhiteSpace(nextMenCode))
                {
                    return "不明确的移交目标";
                }

                // Each comma-separated item goes unchanged to the ActivityAndUserPolymer string
                // constructor. For example "a,b" builds two wrappers, and an empty item between
                // commas still builds one.
                string[] menCodeArray = nextMenCode.Split(new char[] { ',' });
                ActivityAndUserPolymer[] menAndActivityCodeWrapperArr = null;
                menAndActivityCodeWrapperArr = new ActivityAndUserPolymer[menCodeArray.Length];
                for (int i = 0; i < menCodeArray.Length; i++)
                {
                    menAndActivityCodeWrapperArr[i] = new ActivityAndUserPolymer(menCodeArray[i]);
                }


                HandOverInfoStru handOverInfo = new HandOverInfoStru();
                handOverInfo.ID0 = Convert.ToInt32(ID0);
                // Unlike the other overload, ActiveID here is the current step's activity, and
                // CaseOption is the option argument.
                handOverInfo.ActiveID = curDoingStep.ActiveID;
                handOverInfo.CaseNo = curDoingStep.CaseNo;
                handOverInfo.CurrentManCode = curDoingStep.UnderTakeManID;
                handOverInfo.CaseOption = option;
                handOverInfo.FlowID = curDoingStep.FlowID;
                // Only direction 0 (forward) and -1 (reverse) are mapped. Every other value, such
                // as the 1 used by callers in this class, keeps FORWARDSTEP.
                handOverInfo.HandDirect = HandoverDirection.FORWARDSTEP;

                if (direction == 0)
                    handOverInfo.HandDirect = HandoverDirection.FORWARDSTEP;
                else if (direction == -1)
                    handOverInfo.HandDirect = HandoverDirection.REVERSESTEP;

                // HandoverThisStep returns empty text on success. Any other text is passed back to
                // the caller unchanged.
                string ret = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(handOverInfo, menAndActivityCodeWrapperArr);

                if (!string.IsNullOrEmpty(ret))
                {
                    return ret;
                }

                // Rebuilt only after a successful handover. For example ["12","15"] gives
                // "12,15,", and trimming the commas leaves "12,15".
                strLastUndertakeUsers = "";
                foreach (string userStr in menCodeArray)
                {
                    strLastUndertakeUsers += userStr + ",";
                }
                strLastUndertakeUsers = strLastUndertakeUsers.Trim(new char[] { ',', });
            }
            catch (Exception ex)
            {
                return ex.Message;
            }


            return "";
        }

        public static string WFCaseHandOver(long ID0, long nextActiveID, string[] underTaskMans, int direction, string option = "")
        {
            try
            {
                // Like the string-code overload, but the targets are an activity ID plus user IDs.
                // The step is finished first. With no next activity, the case is archived. It
                // returns empty text on success or an error message.
                Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(ID0));
                if (null == curDoingStep)
                {
                    return "获取当前步骤失败";
                }

                long firstEventCodeOfDoingStep = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(curDoingStep.ActiveID);
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(ID0, firstEventCodeOfDoingStep);


                MelveTec.WorkFlowModel.Entity.MwFlowNode[] nodes = MelveTec.EgovInterface.FlowManage.GetNextActives(curDoingStep.ActiveID);
                if (nodes == null || nodes.Length < 1)//最后一步
                {
                    try
                    {
                        MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(curDoingStep.CaseNo, ID0);
                        return "";
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }

                }
                // A nextActiveID below 1 (0 or -1) means "first next activity", e.g. nodes[0].ID.
                if (nextActiveID < 1)
                {
                    nextActiveID = nodes[0].ID;
                }

                // With no undertakers given, the list is built from the permissions of nodes[0],
                // using the same rule as GetDefaultUndertakeman. A role entry with a
                // DefaultUnderTakeMan list contributes those IDs. Otherwise it contributes every
                // user in the role.
                if (underTaskMans == null || underTaskMans.Length < 1)
                {
                    List<string> underTakeSmanList = new List<string>();
                    MelveTec.WorkFlowModel.Entity.MwFlowRolePurview[] rolePurviews = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(nodes[0].ID);
                    foreach (MelveTec.WorkFlowModel.Entity.MwFlowRolePurview item in rolePurviews)
                    {
                        String defaultUnderTakeMan = item.DefaultUnderTakeMan;
                        if (string.IsNullOrWhiteSpace(defaultUnderTakeMan))
                        {
                            MelveTec.Security.MemberUserCollection users = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(item.GroupID));
                            if (null != users && users.Count >= 1)
                            {
                                foreach (MelveTec.Security.MemberUser user in users)
                                {
                                    underTakeSmanList.Add(user.UserID.ToString());
                                }
                            }
                        }
                        else
                        {
                            // Leading and trailing commas are removed before splitting, so ",7,9,"
                            // gives ["7","9"]. Inner empty items such as "7,,9" still give an
                            // empty string.
                            defaultUnderTakeMan = defaultUnderTakeMan.Trim(new char[] { ',', });
                            underTakeSmanList.AddRange(defaultUnderTakeMan.Split(new char[] { ',', }));
                        }
                    }

                    underTaskMans = new string[underTakeSmanList.Count];
                    // The array allocated on the line above is replaced at once by ToArray.
                    underTaskMans = underTakeSmanList.ToArray();
                }

                ActivityAndUserPolymer[] menAndActivityCodeWrapperArr = null;
                menAndActivityCodeWrapperArr = new ActivityAndUserPolymer[underTaskMans.Length];
                for (int i = 0; i < underTaskMans.Length; i++)
                {
                    // Every user is paired with the same activity. A non-numeric ID makes
                    // Convert.ToInt32 throw, and the outer catch returns that message.
                    menAndActivityCodeWrapperArr[i] = new ActivityAndUserPolymer(Convert.ToInt32(nextActiveID), Convert.ToInt32(underTaskMans[i]));
                }

                HandOverInfoStru handOverInfo = new HandOverInfoStru();
                handOverInfo.ID0 = Convert.ToInt32(ID0);
                // Here ActiveID is the target activity. CaseOption is taken from the opinion
                // already stored on the current step, or empty text when none is stored.
                handOverInfo.ActiveID = Convert.ToInt32(nextActiveID);
                handOverInfo.CaseNo = curDoingStep.CaseNo;
                handOverInfo.CurrentManCode = curDoingStep.UnderTakeManID;
                handOverInfo.CaseOption = string.IsNullOrEmpty(curDoingStep.UnderTakeManOpinion) ? "" : curDoingStep.UnderTakeManOpinion;
                handOverInfo.FlowID = curDoingStep.FlowID;
                handOverInfo.HandDirect = HandoverDirection.FORWARDSTEP;

                if (direction == 0)
                    handOverInfo.HandDirect = HandoverDirection.FORWARDSTEP;
                else if (direction == -1)
                    handOverInfo.HandDirect = HandoverDirection.REVERSESTEP;

                string ret = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(handOverInfo, menAndActivityCodeWrapperArr);

                if (!string.IsNullOrEmpty(ret))
                {
                    return ret;
                }

                // Records the final target list, including defaults chosen above, e.g. ["7","9"]
                // becomes "7,9".
                strLastUndertakeUsers = "";
                foreach (string userStr in underTaskMans)
                {
                    strLastUndertakeUsers += userStr + ",";
                }
                strLastUndertakeUsers = strLastUndertakeUsers.Trim(new char[] { ',', });
            }
            catch (Exception ex)
            {
                return ex.Message;
            }


            return "";
        }

        /// <summary>
        /// 离线编辑重提交，移交到修改数据步骤
        /// </summary>
        /// <param name="id0"></param>
        /// <param name="activeId"></param>
        /// <param name="underTakenMan"></param>
        /// <param name="caseNo"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static string OfflineEditHandOver(int id0, int activeId, string underTakenMan, string caseNo, string option)
        {
            MelveTec.EgovInterface.DoingBox doingBox = new MelveTec.EgovInterface.DoingBox();
            // Resubmits an offline-edited case: the current step is locked if needed, handed
            // forward to the first activity after activeId, locked again for the first chosen
            // user, and the opinion is written to the tables. It returns empty text, "获取当前步骤失败" or
            // "移交失败". A database failure throws instead of returning.
            Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(id0));
            if (null == curDoingStep)
            {
                return "获取当前步骤失败";
            }
            //======锁定案件===
            if (curDoingStep.MainUnderTakeManID == 0)
            {
                // A MainUnderTakeManID of 0 is taken as "not yet accepted", so the step is
                // accepted and locked for its current undertaker before the handover. The returned
                // text is not checked.
                doingBox.AcceptAndLockCase(curDoingStep.ActiveID, curDoingStep.CaseNo, curDoingStep.UnderTakeManID);
            }

            //====移交===================
            MwFlowNode[] nodes = MelveTec.EgovInterface.FlowManage.GetNextActives(activeId);
            // The next activity comes from the activeId argument, not from the current step's
            // activity. After a successful handover the case is locked at that activity for the
            // first listed user, e.g. "12,15" locks for 12.
            string ret = WFCaseHandOver(id0, nodes[0].ID, underTakenMan.Split(new char[] { ',' }), 1, option);
            if (!string.IsNullOrEmpty(ret))
                return "移交失败";
            //====锁定案件=================

            doingBox.AcceptAndLockCase(nodes[0].ID, caseNo, int.Parse(underTakenMan.Split(new char[] { ',' })[0]));
            // Unlike the create overload, this update runs even when option is empty. Null option
            // or caseNo are stored as empty text. Errors are rethrown as a generic "数据库错误"
            // exception to the caller.
            if (ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
            {
                try
                {
                    using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
                    {
                        conn.Open();
                        using (System.Data.SqlClient.SqlCommand comm = conn.CreateCommand())
                        {
                            comm.Parameters.AddWithValue("@option", option ?? "");
                            comm.Parameters.AddWithValue("@caseNo", caseNo ?? "");
                            comm.CommandText = "update LANDFLOWGLOB set 承办意见 = @option where 历史标志=0 and 现状标志=1 and 案件编号=@caseNo";
                            comm.ExecuteNonQuery();
                            comm.CommandText = "update FLOWDOINGCASE set 承办意见 = @option where 案件编号=@caseNo";
                            comm.ExecuteNonQuery();
                        }
                    }
                }
                catch
                {
                    throw new Exception("数据库错误");
                }
            }
            return "";
        }

        /// <summary>
        /// Sends the case back one step, or deletes it when the current holder is the originator.
        /// curDoingStep is dereferenced without a null check.
        /// </summary>
        public static string WFCaseHandBack(long ID0, string option)
        {
            // The step ID in curDoingStep.PreStep is looked up to get the preceding step.
            Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(ID0);

            Entity.MwCaseStep preStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(curDoingStep.PreStep);

            // Runs before any decision about where the case goes back to, so the preceding step
            // may be marked finished even when the case is later deleted.
            if (preStep != null && string.IsNullOrEmpty(preStep.Yibanshijian))
            {
                //当前用户拿回上一步案件，如果上一步已办事件为空，则把该步骤设置为已办
                long firstEventCodeOfPrevStep = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(preStep.ActiveID);
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(preStep.ID, firstEventCodeOfPrevStep);
            }

            // Default return target: the step ID in PreStep. It is passed later to
            // GetCaseStepInfo, which takes a step ID.
            int preActiveId = curDoingStep.PreStep;

            // A HandOverTo of -1 triggers a scan of the done historical steps instead of trusting
            // PreStep. An empty history returns empty text without changing anything further.
            if (curDoingStep.HandOverTo == -1)
            {
                DataTable doneSteps = WorkFlowSupport.WFGetDoneMainSteps(curDoingStep.CaseNo);
                if (doneSteps.Rows.Count < 1)
                {
                    return "";
                }

                // The counter starts at -1. Scanning rows from last to first, a 移交方向 above 0 adds
                // 1 and anything else subtracts 1. Each time it equals 1, that row's PRESTEP
                // becomes the target. With three forward rows, the counts go 0, 1, 2, so the
                // second-to-last row is used. Later rows in the scan can overwrite the target if
                // the count returns to 1.
                int handOverNumber = -1;
                for (int i = doneSteps.Rows.Count - 1; i >= 0; i--)
                {
                    //自动解决退回操作时，面对平行结点时无法顺利退回的问题
                    if (Convert.ToInt32(doneSteps.Rows[i]["移交方向"].ToString()) > 0)
                    {
                        handOverNumber++;
                    }
                    else
                    {
                        handOverNumber--;
                    }
                    if (handOverNumber == 1)
                    {
                        string strTemp = doneSteps.Rows[i]["PRESTEP"].ToString();
                        // A blank PRESTEP means the row has no earlier step, which sends the
                        // method down the delete branch below.
                        if (string.IsNullOrWhiteSpace(strTemp))
                        {
                            preActiveId = 0;
                        }
                        else
                        {
                            preActiveId = Convert.ToInt32(strTemp);
                        }
                    }
                }
            }


            // Deleting needs only the case number. It returns "删除失败" when the library reports
            // failure.
            if (preActiveId == 0) //案件发起者拿回案件, 删除该案件
            {
                if (!MelveTec.EgovInterface.Runtime.WFCaseDrivers.DeleteOneCase(curDoingStep.CaseNo))
                {
                    return "删除失败";
                }
                return "";
            }
            else
            {
                // Otherwise the current step is finished with its activity's first event code
                // before the reverse handover.
                long firstEventCodeOfDoingStep = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(curDoingStep.ActiveID);
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(ID0, firstEventCodeOfDoingStep);
            }


            //针对退回按钮进行修订，直接把案件退回上一个节点
            Entity.MwCaseStep backStepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(preActiveId));

            // Exactly one target: the activity and undertaker of the step being returned to.
            ActivityAndUserPolymer[] menAndActivityCodeWrapperArr = null;
            menAndActivityCodeWrapperArr = new ActivityAndUserPolymer[1];
            menAndActivityCodeWrapperArr[0] = new ActivityAndUserPolymer(backStepInfo.ActiveID, Convert.ToInt32(backStepInfo.UnderTakeManID));

            HandOverInfoStru handOverInfo = new HandOverInfoStru();
            handOverInfo.ActiveID = backStepInfo.ActiveID;
            handOverInfo.CaseNo = curDoingStep.CaseNo;
            handOverInfo.CurrentManCode = curDoingStep.UnderTakeManID;
            handOverInfo.CurrentnManName = "";
            handOverInfo.CaseOption = curDoingStep.UnderTakeManOpinion;
            handOverInfo.FlowID = curDoingStep.FlowID;
            handOverInfo.HandDirect = HandoverDirection.REVERSESTEP;
            handOverInfo.ID0 = Convert.ToInt32(ID0);
            handOverInfo.UnderTakeMan = backStepInfo.UnderTakeManID;

            // On a successful reverse handover, the case is accepted and locked for that
            // undertaker. The opinion is written only if the lock also succeeded, option is
            // non-empty and the server type is SQLSERVER. A database error throws to the caller.
            string ret = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(handOverInfo, menAndActivityCodeWrapperArr);
            if (string.IsNullOrEmpty(ret))
            {
                ret = new MelveTec.EgovInterface.DoingBox().AcceptAndLockCase(backStepInfo.ActiveID, curDoingStep.CaseNo, backStepInfo.UnderTakeManID);
                if (string.IsNullOrEmpty(ret) && !string.IsNullOrEmpty(option) && ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
                {
                    try
                    {
                        using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
                        {
                            conn.Open();
                            using (System.Data.SqlClient.SqlCommand comm = conn.CreateCommand())
                            {
                                comm.Parameters.AddWithValue("@option", option);
                                comm.Parameters.AddWithValue("@caseNo", curDoingStep.CaseNo ?? "");
                                comm.CommandText = "update LANDFLOWGLOB set 承办意见 = @option where 历史标志=0 and 现状标志=1 and 案件编号=@caseNo";
                                comm.ExecuteNonQuery();
                                comm.CommandText = "update FLOWDOINGCASE set 承办意见 = @option where 案件编号=@caseNo";
                                comm.ExecuteNonQuery();
                            }
                        }
                    }
                    catch
                    {
                        throw new Exception("数据库错误");
                    }
                }
            }
            // Set whether or not the handover and lock succeeded. The returned ret is empty on
            // success, otherwise the error text from HandoverThisStep or AcceptAndLockCase.
            strLastUndertakeUsers = backStepInfo.UnderTakeManID.ToString();
            return ret;
        }

        public static string WFCaseDrawBack(long ID0)
        {
            // Returns whatever text CaseDrawBack returns.
            return MelveTec.EgovInterface.CaseManage.CaseDrawBack(ID0);
        }

        public static string WFDeleteOneCase(long ID0)
        {
            // Looks up the case number from the step ID, then deletes the whole case.
            if (!MelveTec.EgovInterface.Runtime.WFCaseDrivers.DeleteOneCase(MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(ID0).CaseNo))
            {
                return "删除失败";
            }
            return "";
        }

        public static string WFDeleteOneCase(string caseNo)
        {
            if (!MelveTec.EgovInterface.Runtime.WFCaseDrivers.DeleteOneCase(caseNo))
            {
                return "删除失败";
            }
            return "";
        }

        public static string WFCaseDeposit(long ID0, int userID, string opinion)
        {
            // The library's boolean result is turned into this class's convention: empty text on
            // success, a message on failure.
            if (!MelveTec.EgovInterface.CaseManage.DepositCase(ID0, userID, true, 0, opinion))
            {
                return "挂起失败。";
            }
            return "";
        }

        public static string WFCaseUnDeposit(long ID0)
        {
            if (!MelveTec.EgovInterface.CaseManage.UnDepositCase(ID0))
            {
                return "取消挂起失败。";
            }
            return "";
        }

        public static string WFCaseCancel(long ID0)
        {
            // Archives the case without finishing the current step first, unlike WFCaseFinish. It
            // always returns empty text when no exception occurs.
            Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(ID0);
            MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(curDoingStep.CaseNo, curDoingStep.ID);
            return "";
        }

        public static MelveTec.WorkFlowModel.Entity.MwFlowNode[] WFGetNextActives(long ID0)
        {
            // Returns the activities that follow the given step's activity. The result may be null
            // or empty.
            Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(ID0));
            MelveTec.WorkFlowModel.Entity.MwFlowNode[] nextActives = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(curDoingStep.ActiveID));
            return nextActives;
        }

        public static string WFCaseFinish(long ID0)
        {
            try
            {
                // Finishes the step with its activity's first event code and then archives the
                // case. These two calls run in that order, and any exception text is returned.
                Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(ID0));

                long firstEventCodeOfDoingStep = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(curDoingStep.ActiveID);
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(ID0, firstEventCodeOfDoingStep);
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(curDoingStep.CaseNo, ID0);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return "";
        }

        public static DataTable WFGetDoneMainSteps(string strCaseNo)
        {
            // Selects ID0, 移交方向 and PRESTEP of the case's historical rows (现状标志 = 0) that have a
            // 已办事件 value. The case number is inserted into the SQL with single quotes doubled, and
            // no ORDER BY is given.
            string strSql = @"SELECT 
            LANDFLOWGLOB.ID0, LANDFLOWGLOB.移交方向,
            LANDFLOWGLOB.PRESTEP from LANDFLOWGLOB
            where LANDFLOWGLOB.案件编号 = '" + (strCaseNo ?? "").Replace("'", "''") + @"'and LANDFLOWGLOB.已办事件 is not null 
            and LANDFLOWGLOB.现状标志 = 0";
            return DatabaseHelper.Instance.ExecuteDataTable(strSql);
        }

        /// <summary>
        /// 第二个节点人员树
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetSecondNodUndertakemenTree(string flowName)
        {
            // Builds a three-level tree for the flow's second activity: a "根节点" root, one checked
            // child named after that activity, and one checked leaf per user in each role that has
            // permission on it. It returns null for an empty name, an unknown flow or no second
            // activity.
            if (string.IsNullOrEmpty(flowName))
                return null;
            long firstActiveID = GetFirstActiveIDByFlowID(GetFlowIDByName(flowName));
            if (firstActiveID < 1)
                return null;
            MelveTec.WorkFlowModel.Entity.MwFlowNode[] node = MelveTec.EgovInterface.FlowManage.GetNextActives(firstActiveID);
            if (node == null || node.Length < 1)
                return null;
            MelveTec.WorkFlowModel.Entity.MwFlowNode n = node[0];
            if (null == n)
                return null;

            MelveTec.WorkFlowModel.Entity.MwFlowRolePurview[] rolePurviews = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(n.ID);

            TreeNodeSerializable TheRootTreeNode = new TreeNodeSerializable();
            TheRootTreeNode.Text = "根节点";
            TheRootTreeNode.Value = "根节点";
            TreeNodeSerializable TheFirstTreeNode = new TreeNodeSerializable();
            TheFirstTreeNode.Text = n.Name;
            TheFirstTreeNode.Value = n.Name;
            TheFirstTreeNode.Checked = true;

            List<TreeNodeSerializable> TheFirstTreeNodeItems = new List<TreeNodeSerializable>();
            TheFirstTreeNodeItems.Add(TheFirstTreeNode);
            TheRootTreeNode.ChildNodes = TheFirstTreeNodeItems.ToArray();

            List<TreeNodeSerializable> TheSecondTreeNodeItems = new List<TreeNodeSerializable>();
            foreach (MelveTec.WorkFlowModel.Entity.MwFlowRolePurview item in rolePurviews)
            {
                MelveTec.Security.MemberUserCollection users = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(item.GroupID));
                if (null != users && users.Count >= 1)
                {
                    foreach (MelveTec.Security.MemberUser user in users)
                    {
                        TreeNodeSerializable TheSecondTreeNode = new TreeNodeSerializable();
                        TheSecondTreeNode.Text = user.UserName;
                        // The leaf Value joins the activity ID and the user ID with a slash, e.g.
                        // activity 42 and user 7 give "42/7". A user in two permitted roles
                        // appears twice.
                        TheSecondTreeNode.Value = n.ID + "/" + user.UserID;
                        TheSecondTreeNode.Checked = true;
                        TheSecondTreeNodeItems.Add(TheSecondTreeNode);
                    }
                }
            }
            TheFirstTreeNode.ChildNodes = TheSecondTreeNodeItems.ToArray();

            return TheRootTreeNode;
        }

        /// <summary>
        /// 根据注册角色确定人员
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetSecondNodUndertakemenTreeByRegRole(string flowName, string userID)
        {
            if (string.IsNullOrEmpty(flowName))
                return null;
            // Like WFGetSecondNodUndertakemenTree, but limits leaves to users who share a 分区角色
            // group with userID and removes duplicate users.
            long firstActiveID = GetFirstActiveIDByFlowID(GetFlowIDByName(flowName));
            if (firstActiveID < 1)
                return null;

            long parsedUserID;
            // A userID that is not a number leaves parsedUserID at 0, so the filter query finds no
            // match for it.
            long.TryParse(userID, out parsedUserID);
            // Finds every user in any type-2 group whose name matches the LIKE pattern and which
            // also contains the given user. In LIKE, % matches any run of characters and _ matches
            // exactly one character.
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
	            and FLOW_GROUPS.名称 like '%分区角色_%'
	            and FLOW_USERS.用户ID = {0}
            )", parsedUserID);

            string error;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out error);
            Dictionary<string, bool> userlist = new Dictionary<string, bool>();
            Dictionary<string, bool> gridFilter = new Dictionary<string, bool>();
            // The query result is used only when it is non-null and error is exactly empty text.
            // The dictionary keeps each user ID once.
            if (null != dt && error == "")
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!userlist.ContainsKey(dt.Rows[i]["用户ID"].ToString()))
                    {
                        userlist.Add(dt.Rows[i]["用户ID"].ToString(), true);
                    }
                }
            }

            MelveTec.WorkFlowModel.Entity.MwFlowNode[] node = MelveTec.EgovInterface.FlowManage.GetNextActives(firstActiveID);
            if (node == null || node.Length < 1)
                return null;
            MelveTec.WorkFlowModel.Entity.MwFlowNode n = node[0];
            if (null == n)
                return null;

            MelveTec.WorkFlowModel.Entity.MwFlowRolePurview[] rolePurviews = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(n.ID);

            TreeNodeSerializable TheRootTreeNode = new TreeNodeSerializable();
            TheRootTreeNode.Text = "根节点";
            TheRootTreeNode.Value = "根节点";
            TreeNodeSerializable TheFirstTreeNode = new TreeNodeSerializable();
            TheFirstTreeNode.Text = n.Name;
            TheFirstTreeNode.Value = n.Name;
            TheFirstTreeNode.Checked = true;

            List<TreeNodeSerializable> TheFirstTreeNodeItems = new List<TreeNodeSerializable>();
            TheFirstTreeNodeItems.Add(TheFirstTreeNode);
            TheRootTreeNode.ChildNodes = TheFirstTreeNodeItems.ToArray();

            List<TreeNodeSerializable> TheSecondTreeNodeItems = new List<TreeNodeSerializable>();
            foreach (MelveTec.WorkFlowModel.Entity.MwFlowRolePurview item in rolePurviews)
            {
                MelveTec.Security.MemberUserCollection users = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(item.GroupID));
                if (null != users && users.Count >= 1)
                {
                    foreach (MelveTec.Security.MemberUser user in users)
                    {
                        // The filter applies only when at least one user was found. With an empty
                        // list, for example after a query error, every role user is allowed.
                        if (userlist.Count >= 1)
                        {
                            if (!userlist.ContainsKey(user.UserID.ToString()))
                            {
                                continue;
                            }
                        }
                        // gridFilter makes sure a user in several permitted roles yields only one
                        // leaf.
                        if (!gridFilter.ContainsKey(user.UserID.ToString()))
                        {
                            TreeNodeSerializable TheSecondTreeNode = new TreeNodeSerializable();
                            TheSecondTreeNode.Text = user.UserName;
                            TheSecondTreeNode.Value = n.ID + "/" + user.UserID;
                            TheSecondTreeNode.Checked = true;
                            TheSecondTreeNodeItems.Add(TheSecondTreeNode);
                            gridFilter.Add(user.UserID.ToString(), true);
                        }
                    }
                }
            }
            TheFirstTreeNode.ChildNodes = TheSecondTreeNodeItems.ToArray();

            return TheRootTreeNode;
        }

        /// <summary>
        /// 获取用户移交目标
        /// </summary>
        /// <param name="stepID">步骤ID</param>
        /// <param name="direction">移交方向</param>
        /// <param name="filter">简易筛选当前移交步骤的主办人</param>
        /// <param name="option">办理意见</param>
        /// <param name="backID">退回ID</param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(long stepID, HandoverDirection direction, bool filter, String option, int backID)
        {
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable node = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();

            // Fills a handover target tree for the step in the given direction, using the
            // library's SmartHandOver_FillHandOverTree. It returns null for an unknown step or
            // when the library reports an error.
            Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);

            if (null == curDoingStep)
            {
                return null;
            }

            // The backID argument is always overwritten: it becomes the preceding step's activity
            // ID, or -1 when there is no preceding step or it cannot be found.
            if (curDoingStep.PreStep <= 0)
            {
                backID = -1;
            }
            else
            {
                MelveTec.WorkFlowDotNet.Entity.MwCaseStep prevStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(curDoingStep.PreStep);
                if (null != prevStep)
                    backID = prevStep.ActiveID;
                else
                    backID = -1;
            }

            HandOverInfoStru handOverInfo = new HandOverInfoStru();
            handOverInfo.ActiveID = curDoingStep.ActiveID;
            handOverInfo.CaseNo = curDoingStep.CaseNo;
            handOverInfo.CaseOption = option;
            handOverInfo.FlowID = curDoingStep.FlowID;
            handOverInfo.HandDirect = direction;
            bool bCanHand = false;
            // node is passed by ref and filled by the library. A non-empty return value means
            // failure.
            string ret = MelveTec.EgovInterface.SysObjects.workflow.SmartHandOver_FillHandOverTree(handOverInfo, ref node, filter, out bCanHand, backID);
            if (!string.IsNullOrEmpty(ret))
            {
                return null;
            }

            return node;
        }

        /// <summary>
        /// 获取步骤2的移交目标
        /// </summary>
        /// <param name="stepID">步骤ID</param>
        /// <param name="nextActiveName">要让节点</param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetForwordStepHandoverToUsers(long stepID, String nextActiveName = "")
        {
            // Fills the forward handover tree for the step. Given nextActiveName, it returns only
            // the child subtree whose Value equals that name, or null if none matches.
            Entity.MwCaseStep curDoingStep = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);
            if (null == curDoingStep)
            {
                return null;
            }

            HandOverInfoStru handOverInfo = new HandOverInfoStru();
            handOverInfo.ActiveID = curDoingStep.ActiveID;
            handOverInfo.CaseNo = curDoingStep.CaseNo;
            handOverInfo.CaseOption = "";
            handOverInfo.FlowID = curDoingStep.FlowID;
            handOverInfo.HandDirect = HandoverDirection.FORWARDSTEP;
            bool bCanHand = false;
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable node = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            string ret = MelveTec.EgovInterface.SysObjects.workflow.SmartHandOver_FillHandOverTree(handOverInfo, ref node, false, out bCanHand, -1);
            if (!string.IsNullOrEmpty(ret))
            {
                return null;
            }

            // With no name, the whole tree is returned, root included.
            if (string.IsNullOrEmpty(nextActiveName))
            {
                return node;
            }

            List<TreeNodeSerializable> TheSecondTreeNodeItems = new List<TreeNodeSerializable>();
            // Stops at the first child with a matching Value. node's own ChildNodes are replaced
            // by this one-item or empty array.
            foreach (TreeNodeSerializable item in node.ChildNodes)
            {
                if (item.Value == nextActiveName)
                {
                    TheSecondTreeNodeItems.Add(item);
                    break;
                }
            }
            node.ChildNodes = TheSecondTreeNodeItems.ToArray();
            if (node.ChildNodes.Length < 1)
            {
                return null;
            }
            // Returns the matched child, not the root, so callers get a different level of the
            // tree than in the unnamed case.
            return node.ChildNodes[0];
        }

        public static int GetFlowIDByName(string flowName)
        {
            string error;
            // Only flows with 流程状态=1 are matched. Single quotes in the name are doubled before the
            // name is placed into the SQL.
            string strSql = string.Format("SELECT 流程ID from FLOWCTRLTBL where 流程名称 = '{0}' and 流程状态=1", (flowName ?? "").Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out error);

            // Any failure, such as no row, a null table or a non-numeric value, returns -1. When
            // several rows match, the first one is used.
            try { return Convert.ToInt32(dt.Rows[0]["流程ID"].ToString()); }
            catch (Exception) { return -1; }
        }

        public static long GetFirstActiveIDByFlowID(long flowID)
        {
            // Thin wrapper over the library call. Callers here treat a result below 1 as "no first
            // activity".
            return MelveTec.EgovInterface.FlowManage.GetFirstActiveIDByFlowID(flowID);

        }

        /// <summary>
        /// 获取步骤的默认主办人验证
        /// </summary>
        /// <param name="activeID"></param>
        /// <returns></returns>
        public static List<string> GetDefaultUndertakeman(int activeID)
        {
            // Collects default undertaker IDs for an activity. Each permission entry adds its
            // DefaultUnderTakeMan list, split on commas after trimming edge commas, e.g. ",3,4"
            // gives ["3","4"]. If that list is blank, the entry adds all users of its role. It
            // returns null on any exception.
            try
            {
                List<string> underTakeSmanList = new List<string>();
                MelveTec.WorkFlowModel.Entity.MwFlowRolePurview[] rolePurviews = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(activeID);
                foreach (MelveTec.WorkFlowModel.Entity.MwFlowRolePurview item in rolePurviews)
                {
                    String defaultUnderTakeMan = item.DefaultUnderTakeMan;
                    if (string.IsNullOrWhiteSpace(defaultUnderTakeMan))
                    {
                        MelveTec.Security.MemberUserCollection users = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(item.GroupID));
                        if (null != users && users.Count >= 1)
                        {
                            foreach (MelveTec.Security.MemberUser user in users)
                            {
                                underTakeSmanList.Add(user.UserID.ToString());
                            }
                        }
                    }
                    else
                    {
                        defaultUnderTakeMan = defaultUnderTakeMan.Trim(new char[] { ',', });
                        underTakeSmanList.AddRange(defaultUnderTakeMan.Split(new char[] { ',', }));
                    }
                }
                return underTakeSmanList;
            }
            catch (Exception) { return null; }

        }

        public static string GetLastUndertakeUsers()
        {
            // Returns the shared static value, so in a multi-user process it reflects the last
            // handover made by any caller.
            return strLastUndertakeUsers;
        }
    }
}
