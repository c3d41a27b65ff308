/*
 * Creates and dispatches patrol-plan workflow cases on the flow found by code "1002".
 * CreatePlanCase opens a new case and returns the forward-handover tree of possible recipients.
 * getTreeChild and IsShowThisNodeV2 trim that tree by department, and GetPatrolersFromUsers trims
 * it to active patrollers; the plan's own patrollers can be pre-checked. DispatchPlan validates
 * the form values and calls HandOverPlanCaseMul. That method hands the named case to the first
 * patroller and creates an extra case for every other plan and patroller pair, recording each one
 * through InsertPlanFlow and the InitTaskTBL procedure. HandOverPlanCaseMul looks caseNo up in
 * FLOWDOINGCASE, so caseNo must name a case still in progress, such as the number CreatePlanCase
 * returned in ResultMessage.
 */
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet;
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Robot;
using CityServer.Lawer;
using SyraTix;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.Security;

namespace VelroMex.Code.Module
{
	/// <summary>
	/// 计划管理类，提供案件新建、计划下发等功能
	/// </summary>
    public class PatrolPlan
    {
        /// <summary>
        /// 创建计划工作流案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseName"></param>
        /// <param name="planID">选择的计划ID</param>
        /// <param name="selectDefault"></param>
        /// <returns></returns>
        public ResultData<Entity.PatrolPlan.TreeNode> CreatePlanCase(int userID, string caseName, string planID, string selectDefault)
        {
            ResultData<Entity.PatrolPlan.TreeNode> sReturn = new ResultData<Entity.PatrolPlan.TreeNode>();

            // A blank planID stops here with -3001, before any workflow case is created.
            if (string.IsNullOrWhiteSpace(planID))
            {
                sReturn.ResultCode = -3001;
                sReturn.ResultMessage = "EX13001：请先选择计划";
                return sReturn;
            }

            // The flow code is resolved to the numeric flow id on each call. DispatchPlan repeats
            // the same lookup.
            int FlowID = MelveTec.EgovInterface.FlowManage.GetFlowIDByCode("1002");
            string patrolmanid = "";
            // With selectDefault "1", the patrollers of the plans' areas become a comma list used
            // later to pre-check their user nodes. Any other value leaves patrolmanid empty, so
            // every node keeps its own Checked state.
            if (selectDefault == "1")
            {
                patrolmanid = GetPatrolIDByPlan(planID);
            }
            try
            {
                // The case is created before the department lookup, so a -2 or -1 return can come
                // after a case already exists. A null step ends with -1001.
                MwCaseStep step = CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(userID, caseName, FlowID, "");

                if (step == null)
                {
                    sReturn.ResultCode = -1001;
                    sReturn.ResultMessage = "EX21001:创建计划案件时失败";
                    return sReturn;
                }
                sReturn.ResultMessage = step.CaseNo;

                // The possible recipients for handing the new step forward come back as one tree.
                // Its ChildNodes are converted below, and the root is passed along as the parent.
                var list = CityWorkFlow.Module.WorkFlowSupport.GetStepHandoverToUsers(step.ID, MelveTec.WorkFlowDotNet.HandoverDirection.Forward, false, "", -1);

                string sStatus = "";
                string ErrMsg = "";
                string sDeptCode = GetUserDeptCode(userID.ToString(), out sStatus, out ErrMsg);
                // An empty code, any error text, or a status other than "0000" each abort with -2
                // and GetUserDeptCode's message.
                if (sDeptCode == "" || ErrMsg != "" || sStatus != "0000")
                {
                    sReturn.ResultCode = -2;
                    sReturn.ResultMessage = ErrMsg;
                    return sReturn;
                }

                // ShowAll 1 lets nodes of every department through. Setting EnableDeptSecurity to
                // "1" in the key/value config switches IsShowThisNodeV2 to prefix-based department
                // filtering.
                int ShowAll = 1;
                if (Utility.GetConfigValue("EnableDeptSecurity") == "1")
                {
                    ShowAll = 0;
                }
                // inUser becomes a comma list of active patroller ids; for example, rows 7 and 12
                // give "7,12". A null table leaves it empty, which later removes every user node
                // from the tree.
                DataTable dt = GetPatroler();
                string inUser = "";
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        inUser = inUser + dt.Rows[i]["用户ID"].ToString() + ",";
                    }
                    inUser = inUser.TrimEnd(',');
                }
                // The root level is built with NodeType 1, so user nodes directly under the root
                // are allowed.
                List<Entity.PatrolPlan.TreeNode> treeNode = getTreeChild(list.ChildNodes, list, patrolmanid, sDeptCode, 1, ShowAll);
                // Pruning runs after the tree is built. User nodes not in inUser are removed, and
                // then branches left without children are removed.
                treeNode = GetPatrolersFromUsers(treeNode, inUser);

                sReturn.ResultCode = 200;
                sReturn.ResultMessage = step.CaseNo;
                sReturn.DataList = treeNode;
            }
            catch (Exception ex)
            {
                // Any exception, including a null handover tree, ends with -1 and the exception
                // text in ResultMessage.
                sReturn.ResultCode = -1;
                sReturn.ResultMessage = ex.Message;
                return sReturn;
            }
            return sReturn;
        }

        /// <summary>
        /// Returns 200 when HandOverPlanCaseMul reports no error text, -2 with that text otherwise,
        /// -3001 or -5001 for missing login or cycle, and -1 when an exception is raised.
        /// </summary>
        public ResultWithoutData DispatchPlan(string userID, string trueName, string caseNo, string taskname, string planIds, string chkPlan,
            string undertakemanid, string undertakeman, string begintime, string endtime, string desc, string frequency, string cycleID, string weekend)
        {
            ResultWithoutData sReturn = new ResultWithoutData();
            try
            {
                if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(trueName))
                {
                    sReturn.ResultCode = -3001;
                    sReturn.ResultMessage = "EX23001:用户未登录或已退出";
                    return sReturn;
                }

                // frequency must convert to an integer or the outer catch returns -1. A null
                // frequency converts to 0, and any value of 1 or less leaves PatrolFrequnency at
                // 1.
                int PatrolFrequnency = 1;
                if (Convert.ToInt32(frequency) > 1)
                {
                    PatrolFrequnency = Convert.ToInt32(frequency);
                }

                // A missing or non-numeric cycleID stays -1 and is rejected below with -5001.
                // weekend falls back to 0 in the same way but is never rejected.
                int intCycleID = -1;
                if (!string.IsNullOrWhiteSpace(cycleID))
                {
                    try
                    {
                        intCycleID = Convert.ToInt32(cycleID);
                    }
                    catch (Exception)
                    {
                        intCycleID = -1;
                    }
                }
                int intWeekend = 0;
                if (!string.IsNullOrWhiteSpace(weekend))
                {
                    try
                    {
                        intWeekend = Convert.ToInt32(weekend);
                    }
                    catch
                    {
                        intWeekend = 0;
                    }
                }

                if (intCycleID == -1)
                {
                    sReturn.ResultCode = -5001;
                    sReturn.ResultMessage = "EX15001:请先选择周期";
                    return sReturn;
                }



                int FlowID = MelveTec.EgovInterface.FlowManage.GetFlowIDByCode("1002");


                // The split arrays work by index. planIdArray[i] pairs with tasknames[i], and
                // taskmanIdArray[j] pairs with taskmanArray[j] as patroller id and name. A null
                // planIds, undertakemanid, undertakeman or chkPlan throws into the catch.
                string[] planIdArray = planIds.Split(',');
                string[] taskmanIdArray = undertakemanid.Split(',');
                string[] taskmanArray = undertakeman.Split(',');

                string[] tasknames = chkPlan.Split(',');

                // Each checked-plan name gets "-" plus taskname appended when taskname is not "",
                // so "PlanA" with "Week3" gives "PlanA-Week3". A null taskname appends a bare "-".
                for (int j = 0; j < tasknames.Length; j++)
                {
                    if (taskname != "")
                    {
                        tasknames[j] = tasknames[j] + "-" + taskname;
                    }
                }
                //处理案件
                string msg = HandOverPlanCaseMul(userID, trueName, caseNo, tasknames, planIdArray, taskmanIdArray, taskmanArray, begintime, endtime, desc, intCycleID, intWeekend);
                sReturn.ResultMessage = msg;
                // An empty message from HandOverPlanCaseMul means every handover returned blank
                // text.
                if (string.IsNullOrWhiteSpace(msg))
                {
                    sReturn.ResultCode = 200;
                }
                else
                {
                    sReturn.ResultCode = -2;
                }
                return sReturn;
            }
            catch (Exception ex)
            {
                sReturn.ResultCode = -1;
                sReturn.ResultMessage = ex.Message;
                return sReturn;
            }
        }
        /// <summary>
        /// 获取巡查计划中的人员
        /// </summary>
        /// <param name="PlanID"></param>
        /// <returns></returns>
        public string GetPatrolIDByPlan(string PlanID)
        {
            string strMsg = "";
            string strResult = "";
            // PlanID must be a comma list of digits, spaces allowed, such as "3, 8", because it is
            // placed directly into the IN clause. Anything else returns "" without a query.
            if (!IsIdList(PlanID))
            {
                return strResult;
            }
            string strSql = "select t1.PATROLMANID from PATROL_PLANAREA t1,PATROL_PLANTBL t2 where t1.ID=t2.AREAID and t2.ID in (" + PlanID + ")";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strMsg);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Patroller ids of all matched areas are joined with commas in row order and
                // duplicates are kept, so two plans in one area give "5,5".
                strResult = dt.Rows[0]["PATROLMANID"].ToString();
                for (int i = 1, j = dt.Rows.Count; i < j; i++)
                {
                    strResult = strResult + "," + dt.Rows[i]["PATROLMANID"].ToString();
                }
            }
            return strResult;
        }
        /// <summary>
        /// 获取指定用户的机构编号
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="StatusCode"></param>
        /// <param name="ErrMsg"></param>
        /// <returns></returns>
        public string GetUserDeptCode(string UserID, out string StatusCode, out string ErrMsg)
        {
            // Status codes: "3001" for blank input; "1004" for a non-numeric id, a query error or
            // no matching row; "0000" only when a code is found.
            if (string.IsNullOrWhiteSpace(UserID))
            {
                StatusCode = "3001";
                ErrMsg = "传入的用户ID不能为空";
                return "";
            }
            long iUserID;
            if (!long.TryParse(UserID.Trim(), out iUserID))
            {
                StatusCode = "1004";
                ErrMsg = "获取用户机构编码失败";
                return "";
            }
            // Only groups with 类型 1 count. If the user belongs to several such groups, the first
            // returned row wins.
            string strSql = " select t2.编码 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID = " + iUserID;
            string strResult = "";
            string strMsg = "";
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strMsg);

            if (dt != null && strMsg == "")
            {
                if (dt.Rows.Count > 0)
                {
                    strResult = dt.Rows[0][0].ToString();
                    StatusCode = "0000";
                    ErrMsg = "";
                    return strResult;
                }
            }
            StatusCode = "1004";
            ErrMsg = "获取用户机构编码失败";
            return "";
        }
        /// <summary>
        /// 获取激活的巡查员列表V2.0
        /// </summary>
        /// <returns></returns>
        public DataTable GetPatroler()
        {
            string strMsg = "";
            // Lists patrollers joined to workflow users with EXIST = 1. CreatePlanCase reads the
            // 用户ID column from this result.
            string strSql = "SELECT  用户ID,名称 FROM PATROLMAN,FLOW_USERS where USERID=用户ID and EXIST= 1";
            return DatabaseHelper.Instance.ExecuteDataTable(strSql, out strMsg);
        }

        /// <summary>
        /// Prunes the tree in place and returns the same list. Nodes whose id has a '/' after the
        /// first character are user nodes. Other nodes are recursed into and dropped once their
        /// children list comes back null or empty.
        /// </summary>
        private List<Entity.PatrolPlan.TreeNode> GetPatrolersFromUsers(List<Entity.PatrolPlan.TreeNode> UserTreeNode, string PatrolerIDs)
        {
            if (UserTreeNode == null)
            {
                return null;
            }
            for (int i = 0; i < UserTreeNode.Count; i++)
            {
                Entity.PatrolPlan.TreeNode t1 = UserTreeNode[i];
                // Null entries are skipped and left in the list.
                if (t1 == null)
                {
                    continue;
                }
                string UserID = t1.id;
                if (UserID.IndexOf('/') > 0)
                {
                    // Both sides are wrapped in commas so the id matches exactly. Id "1" does not
                    // match inside "11,21", and only the segment after the first '/' is compared.
                    if (("," + PatrolerIDs + ",").IndexOf("," + UserID.Split('/')[1] + ",") < 0)
                    {
                        // RemoveAt followed by i-- keeps the index on the node that shifted into
                        // this slot.
                        UserTreeNode.RemoveAt(i);
                        i--;
                    }
                }
                else
                {
                    // Recursion may return null when a child list is null, and the parent is then
                    // removed by the check that follows.
                    UserTreeNode[i].children = GetPatrolersFromUsers(UserTreeNode[i].children, PatrolerIDs);
                }
                List<Entity.PatrolPlan.TreeNode> list = t1.children;
                if (list == null || (list.Count == 0 && UserID.IndexOf('/') < 0))
                {
                    UserTreeNode.RemoveAt(i);
                    i--;
                }
            }
            return UserTreeNode;
        }

        //V2.0:增加部门权限控制参数 CurDeptCode/ShowAllPlan
        private List<Entity.PatrolPlan.TreeNode> getTreeChild(TreeNodeSerializable[] children, TreeNodeSerializable treeNode, string patrolmanid, string CurDeptCode, int NodeType, int ShowAllPlan)
        {
            // Converts workflow tree nodes into TreeNode entities, recursing into each child's
            // ChildNodes. NodeType tells whether the parent branch allows user nodes: 1 allows
            // them, 0 does not.
            List<Entity.PatrolPlan.TreeNode> list = new List<Entity.PatrolPlan.TreeNode>();
            for (int i = 0; i < children.Length; i++)
            {
                Entity.PatrolPlan.TreeNode node = new Entity.PatrolPlan.TreeNode();
                node.id = children[i].Value;
                node.text = children[i].Text;
                node.state = "open";

                int NextNodeType = 1;
                string strNodeValue = children[i].Value;
                // A value with '-' after the first character is treated as a department code. A
                // result of -1 drops the node with its whole subtree; 0 or 1 becomes the NodeType
                // passed to its children. A value holding both '-' and '/' takes this branch.
                if (strNodeValue.IndexOf('-') > 0)
                {
                    NextNodeType = IsShowThisNodeV2(CurDeptCode, strNodeValue, ShowAllPlan);
                    if (NextNodeType < 0)
                    {
                        continue;
                    }
                }
                else if (strNodeValue.IndexOf('/') > 0)
                {
                    // A user node, whose value has '/', is kept only under a NodeType 1 branch.
                    // Users under a higher-level department are therefore hidden while that
                    // department node itself stays.
                    if (NodeType != 1)
                    {
                        continue;
                    }
                }
                // When default patrollers were given, a user node is pre-checked if the segment
                // after its first '/' equals one of them exactly. For example, value "D/12"
                // matches list "7,12". Otherwise the source node's Checked value is kept.
                if (patrolmanid != "")
                {
                    string[] patrolers = children[i].Value.Split('/');
                    if (patrolers != null && patrolers.Length > 1)
                    {
                        string[] patrolermans = patrolmanid.Split(',');
                        int j = 0;
                        int k = 0;

                        for (j = 0, k = patrolermans.Length; j < k; j++)
                        {
                            if (patrolermans[j] == patrolers[1])
                            {
                                node.ischecked = true;
                                break;
                            }
                        }
                        // j reaching k means the loop ended without a break, so no default
                        // patroller matched.
                        if (j >= k)
                        {
                            node.ischecked = children[i].Checked;
                        }
                    }
                    else
                    {
                        node.ischecked = children[i].Checked;
                    }
                }
                else
                {
                    node.ischecked = children[i].Checked;
                }
                // Children receive this node's NextNodeType: 1 for plain nodes and same-or-lower
                // departments, 0 for a higher department.
                node.children = getTreeChild(children[i].ChildNodes, children[i], patrolmanid, CurDeptCode, NextNodeType, ShowAllPlan);
                list.Add(node);
            }
            return list;
        }
        //V2.0:依照用户的部门信息，与传入的节点部门信息进行比较，返回下一个节点的状态:-1不显示，0上级部门，1同级或者下级部门
        private int IsShowThisNodeV2(string CurDeptCode, string DeptCode, int ShowAllPlan = 1)
        {
            // Department codes are compared as prefixes. With CurDeptCode "0102": "010203" starts
            // with it and gives 1, "01" is its prefix and gives 0, and "0201" gives -1. When
            // ShowAllPlan is 1, everything gives 1.
            if (ShowAllPlan == 1)
            {
                return 1;
            }
            //同级和下级部门都是可见的
            if (DeptCode.IndexOf(CurDeptCode) == 0)
            {
                return 1;
            }
            //上级部门
            if (CurDeptCode.IndexOf(DeptCode) == 0)
            {
                return 0;
            }
            //其他不可见
            return -1;
        }


        /// <summary>
        /// 处理计划任务下派操作，同时还将生成该计划下对应的所有巡查任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="trueName"></param>
        /// <param name="caseNo"></param>
        /// <param name="tasknames"></param>
        /// <param name="planIdArray"></param>
        /// <param name="taskmanArray"></param>
        /// <param name="taskmanIdArray"></param>
        /// <param name="begintime"></param>
        /// <param name="endtime"></param>
        /// <param name="desc"></param>
        /// <param name="CycleID">巡检周期</param>
        /// <param name="Weekend">是否绩效周末</param>
        /// <returns></returns>
        private string HandOverPlanCaseMul(string userID, string trueName, string caseNo, string[] tasknames, string[] planIdArray,
            string[] taskmanIdArray, string[] taskmanArray, string begintime, string endtime, string desc, int CycleID, int Weekend)
        {
            string strErr = "";
            try
            {
                //先根据caseNo获取到该案件的信息
                string strSql = "select ID0 from FLOWDOINGCASE where 案件编号 = '" + SqlText(caseNo) + "'";
                // caseNo is quoted with doubled single quotes. The first matching doing-case row
                // supplies the current step id.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErr);
                // A query error returns its text. An empty table with no error throws at Rows[0],
                // and the method returns that exception message instead.
                if (dt == null || strErr != "")
                {
                    return strErr;
                }
                int curCaseStepID = Convert.ToInt32(dt.Rows[0]["ID0"]);
                // The flow of the existing case is read once and reused as the flow for every
                // extra case created below.
                MwCaseStep stepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(curCaseStepID);
                int FlowID = stepInfo.FlowID;
                int CurActiveID = stepInfo.ActiveID;

                // Plan 0 with patroller 0 reuses caseNo, and every other (plan, patroller) pair
                // gets a new case named tasknames[i]. For example, 2 plans and 3 patrollers give
                // one handover of the existing case plus 5 new cases. tasknames needs at least as
                // many entries as planIdArray, and taskmanArray as many as taskmanIdArray.
                for (int i = 0; i < planIdArray.Length; i++)
                {
                    if (i == 0)
                    {
                        //第一个计划需要处理
                        for (int j = 0; j < taskmanIdArray.Length; j++)
                        {
                            if (j == 0)
                            {
                                // The first handover's error text is kept in strErr, so a later
                                // success does not hide an earlier failure.
                                string handOverResult = CityWorkFlow.Module.WorkFlowSupport.CaseHandOver(userID, trueName, curCaseStepID, caseNo, FlowID, CurActiveID, taskmanIdArray[0], desc);
                                if (string.IsNullOrWhiteSpace(strErr)) strErr = handOverResult;
                                // The patroller's first department name is stored with the task.
                                // int.Parse throws on a non-numeric id, which ends the loops with
                                // that message after earlier cases were already handed over.
                                string[] m_strDeptName = MemberQuery.GetUserDepartmentName(int.Parse(taskmanIdArray[0]));

                                //插入到Task表中
                                int taskID = InsertPlanFlow(planIdArray[0], caseNo, taskmanIdArray[0], taskmanArray[0], m_strDeptName[0], trueName, begintime, endtime, "0", CycleID, Weekend);
                            }
                            else
                            {
                                // Extra cases for the first plan are named tasknames[0] and still
                                // recorded under planIdArray[0].
                                MwCaseStep curStepInfo = CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(Convert.ToInt32(userID), tasknames[i], FlowID, "");
                                string handOverResult = CityWorkFlow.Module.WorkFlowSupport.CaseHandOver(userID, trueName, curStepInfo.ID, curStepInfo.CaseNo, FlowID, curStepInfo.ActiveID, taskmanIdArray[j], desc);
                                if (string.IsNullOrWhiteSpace(strErr)) strErr = handOverResult;
                                string[] m_strDeptName = MemberQuery.GetUserDepartmentName(int.Parse(taskmanIdArray[j]));

                                //插入到Task表中
                                int taskID = InsertPlanFlow(planIdArray[0], curStepInfo.CaseNo, taskmanIdArray[j], taskmanArray[j], m_strDeptName[0], trueName, begintime, endtime, "0", CycleID, Weekend);
                            }


                        }
                    }
                    else
                    {
                        //计划超过一个的时候，额外创建案件
                        for (int j = 0; j < taskmanIdArray.Length; j++)
                        {
                            // Each further plan creates one new case per patroller, recorded under
                            // its own planIdArray[i].
                            MwCaseStep curStepInfo = CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(Convert.ToInt32(userID), tasknames[i], FlowID, "");
                            string handOverResult = CityWorkFlow.Module.WorkFlowSupport.CaseHandOver(userID, trueName, curStepInfo.ID, curStepInfo.CaseNo, FlowID, curStepInfo.ActiveID, taskmanIdArray[j], desc);
                            if (string.IsNullOrWhiteSpace(strErr)) strErr = handOverResult;
                            string[] m_strDeptName = MemberQuery.GetUserDepartmentName(int.Parse(taskmanIdArray[j]));

                            //插入到Task表中
                            int taskID = InsertPlanFlow(planIdArray[i], curStepInfo.CaseNo, taskmanIdArray[j], taskmanArray[j], m_strDeptName[0], trueName, begintime, endtime, "0", CycleID, Weekend);
                        }
                    }
                }
                // Holds the first handover result that was not blank, or "" when all handovers
                // returned blank text.
                return strErr;

            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 把数据插入到PATROL_PLANFLOW表中并且初始化任务单元
        /// </summary>
        /// <param name="Plan_ID"></param>
        /// <param name="CASENO"></param>
        /// <param name="PATROLMANID"></param>
        /// <param name="PATROLMANNAME"></param>
        /// <param name="PATROL_AGENCY"></param>
        /// <param name="ASSIGNER"></param>
        /// <param name="begintime"></param>
        /// <param name="endtime"></param>
        /// <param name="ISFEEDBACKED"></param>
        /// <param name="CycleID"></param>
        /// <param name="Weekend"></param>
        /// <returns></returns>
        private int InsertPlanFlow(string Plan_ID, string CASENO, string PATROLMANID, string PATROLMANNAME, string PATROL_AGENCY, string ASSIGNER, string begintime, string endtime, string ISFEEDBACKED, int CycleID, int Weekend)
        {
            int Flag;
            // Plan_ID, PATROLMANID and ISFEEDBACKED go into the SQL unquoted, so each must parse
            // as a long; otherwise -1 is returned.
            if (!IsInteger(Plan_ID) || !IsInteger(PATROLMANID) || !IsInteger(ISFEEDBACKED))
            {
                return -1;
            }
            // If a row with the same plan, case, patroller, names, assigner and feedback flag
            // already exists, the method returns -1 and inserts nothing. Plan times are not part
            // of this check.
            string strExec = "select count(*) from PATROL_PLANFLOW where Plan_ID = " + Plan_ID + " and CASENO='" + SqlText(CASENO) + "' and USERID =" + PATROLMANID + " and PATROLMANNAME ='" + SqlText(PATROLMANNAME) + "' and PATROL_AGENCY ='" + SqlText(PATROL_AGENCY) + "' and ASSIGNER ='" + SqlText(ASSIGNER) + "' and ISFEEDBACKED =" + ISFEEDBACKED;
            Flag = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strExec));
            if (Flag > 0)
            {
                return -1;
            }
            else
            {
                try
                {
                    // Unparsable begin or end times throw here and the exception is passed on
                    // before anything is inserted.
                    DateTime dt = Convert.ToDateTime(begintime);
                    DateTime dt1 = Convert.ToDateTime(endtime);
                    // ASSIGN_TIME uses the database's own current date, and the plan times go
                    // through the provider's date conversion, so the statement follows the
                    // configured database's date syntax.
                    strExec = "insert into PATROL_PLANFLOW(Plan_ID,CASENO,USERID, PATROLMANNAME,PATROL_AGENCY,ASSIGN_TIME, ASSIGNER,PLAN_STARTTIME,PLAN_ENDTIME,ISFEEDBACKED) values(" + Plan_ID + ",'" + SqlText(CASENO) + "'," + PATROLMANID + ",'" + SqlText(PATROLMANNAME) + "','" + SqlText(PATROL_AGENCY) + "'," + DatabaseHelper.Instance.Oper.GetDbSystemDate() + ",'" + SqlText(ASSIGNER) + "'," + DatabaseHelper.Instance.Oper.ConvertDate(dt) + "," + DatabaseHelper.Instance.Oper.ConvertDate(dt1) + "," + ISFEEDBACKED + ")";
                    DatabaseHelper.Instance.ExecuteNonQuery(strExec);

                    //生成巡查任务的时候，对已经存在的任务单元（周期相同），进行重新生成
                    List<DbParameter> vParams = new List<DbParameter>();
                    // Parameter order and names must match the InitTaskTBL procedure: case number,
                    // patroller id, cycle, weekend flag, then the output oRtn.
                    vParams.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("icaseno", 50));
                    vParams.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("iuserid", 50));
                    vParams.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("cycleid"));
                    vParams.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("vweekend"));
                    vParams.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn"));
                    vParams[0].Value = CASENO;
                    vParams[1].Value = PATROLMANID;
                    vParams[2].Value = CycleID;
                    vParams[3].Value = Weekend;
                    vParams[4].Direction = ParameterDirection.Output;
                    DatabaseHelper.Instance.ParameterExecuteNoQuery("InitTaskTBL", vParams, CommandType.StoredProcedure);
                    // The procedure's oRtn output is returned to the caller as the task id.
                    int taskID = Convert.ToInt32(vParams[4].Value);

                    return taskID;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        private static bool IsIdList(string ids)
        {
            // Examples: "1,2, 3" passes, while "", "1,,2", "1;2" and "-1" fail.
            return !string.IsNullOrEmpty(ids) && Regex.IsMatch(ids, @"^\s*\d+\s*(,\s*\d+\s*)*$");
        }

        private static bool IsInteger(string value)
        {
            long result;
            // Accepts anything long.TryParse takes, including surrounding spaces and a leading
            // sign such as "-5". Null or "" returns false.
            return long.TryParse(value, out result);
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value fits inside a '...' SQL literal; for example,
            // it's becomes it''s. Null stays null, and concatenation then adds nothing.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
