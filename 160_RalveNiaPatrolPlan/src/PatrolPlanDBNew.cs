/*
 * Creates patrol-plan cases in the workflow engine and assigns them to patrollers. CreatePlanCase
 * opens a case and fetches its step's handover tree. getTreeChild turns that tree into TreeNode
 * lists, filtering branches by department when department security is on and prechecking the
 * plan's patrollers. GetPatrolersFromUsers then drops every user who is not an active patroller.
 * DispatchPlan parses the cycle and weekend values and hands the split comma lists to
 * HandOverPlanCaseMul, which writes a PATROL_PLANFLOW row and runs InitTaskTBL for each
 * assignment. Numeric ids are checked with IsNumber and text is quote-doubled with EscapeSql
 * before it is concatenated into SQL.
 */
using Newtonsoft.Json;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace RalveNia.PatrolPlan
{
    /// <summary>
    /// Node of the user tree returned in DataList. A person node's id has the form "prefix/userId",
    /// which GetPatrolersFromUsers and getTreeChild split on '/'.
    /// </summary>
    public class TreeNode
    {
        public string id { get; set; }
        public string text { get; set; }
        public string state { get; set; }
        public bool ischecked { set; get; }
        public List<TreeNode> children { get; set; }
        /// <summary>
        /// Starts every field non-null so callers can read id and iterate children without null
        /// checks.
        /// </summary>
        public TreeNode()
        {
            id = "";
            text = "";
            state = "";
            ischecked = false;
            children = new List<TreeNode>();
        }
    }

    public class PatrolPlanDBNew
    {   
        /// <summary>
        /// 获取配置缺省值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetConfigValue(string key) 
        {
            try
            {
                // Reads a JSON array of key/value pairs from a fixed file under the configuration
                // center folder.
                string sPath = EnvironmentTool.ConfCenterCityInterface + "Conf\\VelroMex\\键值对配置.txt";
                string json = File.ReadAllText(sPath);
                var configs = JsonConvert.DeserializeObject<List<KeyValuePair<string, string>>>(json);
                // First throws when no key matches. The catch turns that, a missing file or bad
                // JSON into "", so a caller testing for "1" treats any failure as off. With
                // duplicate keys, the first pair wins.
                return configs.First(c => c.Key == key).Value;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 创建计划案件
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.ResultData<TreeNode> CreatePlanCase(int userID, string caseName, string planID, string selectDefault)
        {
            CityServer.Lawer.ResultData<TreeNode> result = new CityServer.Lawer.ResultData<TreeNode>();
            // A blank planID is rejected before any case is created.
            if ((string.IsNullOrWhiteSpace(planID)))
            {
                result.ResultCode = -3001;
                result.ResultMessage = "EX13001：请先选择计划";
                return result;
            }
            // The flow found by code "1002" is the flow the new case is created in.
            int flowID = MelveTec.EgovInterface.FlowManage.GetFlowIDByCode("1002");
            string strPatrolIDs = "";
            // With selectDefault "1", the patrollers already attached to the plan's areas become a
            // comma list and are prechecked in the tree; otherwise nothing is prechecked from the
            // plan.
            if (selectDefault == "1")
                strPatrolIDs = GetPatrolIDByPlan(planID);

            try
            {
                //创建计划案件
                MelveTec.WorkFlowDotNet.Entity.MwCaseStep stepInfo = CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(userID, caseName, flowID, "");
                // A null step means the engine created no case, so there is no step to read a
                // handover tree from.
                if (stepInfo == null)
                {
                    result.ResultCode = -1001;
                    result.ResultMessage = "EX21001:创建计划案件时失败";
                    return result;
                }
                result.ResultMessage = stepInfo.CaseNo;

                // 获取步骤内转派机构树
                MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable node = CityWorkFlow.Module.WorkFlowSupport.GetStepHandoverToUsers(stepInfo.ID, MelveTec.WorkFlowDotNet.HandoverDirection.Forward, false, "", -1);

                string statusCode, errMsg;
                // The user's department code drives branch filtering in getTreeChild. An empty
                // code would make every prefix test in IsShowThisNodeV2 match, so it is rejected
                // here.
                string DeptCode = GetUserDeptCode(userID.ToString(), out statusCode, out errMsg);
                if (DeptCode == ""||errMsg!=""||statusCode!="0000")
                {
                    result.ResultCode = -2;
                    result.ResultMessage = errMsg;
                    return result;
                }
                // Plans are filtered by department only when the config value is exactly "1". A
                // missing file or key keeps every plan visible.
                int ShowAllPlan = 1;
                if (GetConfigValue("EnableDeptSecurity") == "1")
                    ShowAllPlan = 0;

                //获取所有巡检员
                string PatrolIDs = "";
                // Builds a comma list of all active patrollers, e.g. user rows 5 and 9 give "5,9".
                // If the query yields null, the list stays "" and the pruning step removes every
                // person node.
                System.Data.DataTable dtPatrolers = GetPatroler();
                if (dtPatrolers != null)
                {
                    for (int i = 0; i < dtPatrolers.Rows.Count; i++)
                        PatrolIDs += dtPatrolers.Rows[i]["用户ID"].ToString() + ",";
                    PatrolIDs = PatrolIDs.TrimEnd(',');
                }
                // 按照实体生成符合EGT要求的树
                List<TreeNode> JsonTreeNode = getTreeChild(node.ChildNodes, node, strPatrolIDs,DeptCode,1, ShowAllPlan);
                // Pruning runs after the tree is built, so department filtering and patroller
                // filtering both apply.
                JsonTreeNode = GetPatrolersFromUsers(JsonTreeNode,PatrolIDs);
                result.ResultCode = 200;
                result.ResultMessage = stepInfo.CaseNo;
                result.DataList = JsonTreeNode;
                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = -1;
                result.ResultMessage = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// 转派计划
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.ResultWithoutData DispatchPlan(string userID, string trueName, string caseNo, string taskname, string planIds, string chkPlan, string undertakemanid, string undertakeman, string begintime, string endtime, string desc, string frequency, string cycleID, string weekend)
        {
            CityServer.Lawer.ResultWithoutData result = new CityServer.Lawer.ResultWithoutData();
            try
            {
                // Both id and name are needed because the handover and the plan-flow rows record
                // the assigner's name.
                if( string.IsNullOrWhiteSpace(userID)||string.IsNullOrWhiteSpace(trueName))
                {
                    result.ResultCode = -3001;
                    result.ResultMessage = "EX23001:用户未登录或已退出";
                    return result;
                }
                int Frequency = 1;
                // A non-numeric frequency throws and ends up as ResultCode -1. A null frequency
                // converts to 0 and leaves the value at 1, so it is never below 1.
                if (Convert.ToInt32(frequency) > 1)
                    Frequency = Convert.ToInt32(frequency);

                int CycleID = -1;
                // An unparsable cycle id falls back to -1, which the check below rejects.
                if (!string.IsNullOrWhiteSpace(cycleID))
                {
                    try
                    {
                        CycleID = Convert.ToInt32(cycleID);
                    }
                    catch (Exception ex) { CycleID = -1; };
                }
                int Weekend = 0;
                // An unparsable weekend value falls back to 0 instead of failing the dispatch.
                if (!string.IsNullOrWhiteSpace(weekend))
                {
                    try
                    {
                        Weekend = Convert.ToInt32(weekend);
                    }
                    catch { Weekend = 0; };
                }
                if (CycleID == -1)
                {

                    result.ResultCode = -5001;
                    result.ResultMessage = "EX15001:请先选择周期";
                    return result;
                }
                int flowID = MelveTec.EgovInterface.FlowManage.GetFlowIDByCode("1002");

                // planIds must align by index with chkPlan, and undertakemanid with undertakeman.
                // Names are taken from the same position as their ids.
                string[] planIdArray = planIds.Split(',');
                string[] taskmanIdArray = undertakemanid.Split(',');
                string[] taskmanArray = undertakeman.Split(',');
                string[] planArray = chkPlan.Split(',');
                // Each plan name gets the task name appended: chkPlan "A,B" with taskname "T"
                // gives "A-T" and "B-T". These become the names of newly created cases.
                for (int i = 0; i < planArray.Length; i++)
                {
                    if (taskname != "")
                        planArray[i] = planArray[i] + "-"+taskname;
                }
                // An empty return means every handover succeeded. Otherwise it holds the first
                // handover message or an error text, which is passed to the caller with code -2.
                string fcacaseNo = HandOverPlanCaseMul(userID,trueName,caseNo, planArray, planIdArray, taskmanIdArray, taskmanArray, begintime, endtime, desc, CycleID, Weekend);
                result.ResultMessage = fcacaseNo;
                if (string.IsNullOrWhiteSpace(fcacaseNo))
                    result.ResultCode = 200;
                else
                    result.ResultCode = -2;
                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = -1;
                result.ResultMessage = ex.Message;
                return result;
            }
        }

        public string GetPatrolIDByPlan(string PlanID)
        {
            string statusCode = "";
            // Keeps only tokens that parse as numbers: "3,x,7" becomes "3,7".
            string safePlanIDs = string.Join(",", (PlanID ?? "").Split(',').Where(IsNumber).ToArray());
            string sql = "select t1.PATROLMANID from PATROL_PLANAREA t1,PATROL_PLANTBL t2 where t1.ID=t2.AREAID and t2.ID in (" + safePlanIDs + ")";

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref statusCode);
            string PatrolID = "";
            // Joins PATROLMANID from every matching row in query order, e.g. rows 12 and 15 give
            // "12,15". No rows or a failed query give "".
            if (dt != null && dt.Rows.Count > 0)
            {
                PatrolID = dt.Rows[0]["PATROLMANID"].ToString();
                for (int i = 1, len = dt.Rows.Count; i < len; i++)
                {
                    PatrolID += "," + dt.Rows[i]["PATROLMANID"].ToString();
                }
            }
            return PatrolID;
        }

        public string GetUserDeptCode(string UserID, out string StatusCode, out string ErrMsg)
        {
            // Status codes: "3001" for a blank id, "1004" for a non-numeric id or a failed lookup,
            // and "0000" with the code on success.
            if (string.IsNullOrWhiteSpace(UserID))
            {
                StatusCode = "3001";
                ErrMsg = "传入的用户ID不能为空";
                return "";
            }
            if (!IsNumber(UserID))
            {
                StatusCode = "1004";
                ErrMsg = "获取用户机构编码失败";
                return "";
            }
            // Joins the user's role rows to groups of type 1. When several groups match, only the
            // first row's code is used.
            string sql = "select t2.编码 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID = " + UserID;
            string DeptCode = "";
            string statusCode = "";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref statusCode);
            // An empty status from the helper is what marks the query as having run without error.
            if (dt != null && statusCode == "" && dt.Rows.Count > 0)
            {
                DeptCode = dt.Rows[0][0].ToString();
                StatusCode = "0000";
                ErrMsg = "";
                return DeptCode;
            }
            else
            {
                StatusCode = "1004";
                ErrMsg = "获取用户机构编码失败";
                return "";
            }
        }

        /// <summary>
        /// 获取所有巡检员
        /// </summary>
        /// <returns></returns>
        public DataTable GetPatroler()
        {           
            string statusCode = "";
            // Only patrollers flagged EXIST = 1 and present as flow users are returned, with their
            // user ID and name columns.
            string sql = "SELECT  用户ID,名称 FROM PATROLMAN,FLOW_USERS where USERID=用户ID and EXIST= 1";
            return Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref statusCode);
        }

        /// <summary>
        /// 根据用户组树数据，筛选出其中的旬检人员
        /// </summary>
        /// <param name="UserTreeNode"></param>
        /// <param name="PatrolerIDs"></param>
        /// <returns></returns>
        private List<TreeNode> GetPatrolersFromUsers(List<TreeNode> UserTreeNode, string PatrolerIDs)
        {
            // Prunes the list in place and returns it, recursing into organization nodes first.
            // This lets emptiness propagate upward.
            if (UserTreeNode == null)
                return null;
            for (int i = 0; i < UserTreeNode.Count; i++)
            {
                TreeNode tn = UserTreeNode[i];
                if (tn is TreeNode)
                {
                    string strID = tn.id;
                    // A '/' after the first character marks a person node. For "g/42" the user id
                    // is "42".
                    if (strID.IndexOf('/') > 0)
                    {//如果值中有‘/’，表明是人员节点
                        // Wrapping both sides in commas avoids partial matches: ",142,7," does not
                        // contain ",42,".
                        if (("," + PatrolerIDs + ",").IndexOf("," + strID.Split('/')[1] + ",") >= 0)
                        {//如果人员ID在巡检员ID列表中，保留，
                        }
                        else
                        {//否则删除
                            UserTreeNode.RemoveAt(i);
                            // Stepping back keeps the element that shifted into position i from
                            // being skipped.
                            i--;//因为循环中长度缩短，索引需要减1
                        }
                    }
                    else
                    {//组织节点：获取其子节点
                        // Organization nodes are pruned depth first, so their children count is
                        // final by the check below.
                        UserTreeNode[i].children = GetPatrolersFromUsers(UserTreeNode[i].children, PatrolerIDs);
                    }
                    List<TreeNode> tn1 = tn.children;
                    // An organization with no children left is dropped, e.g. a department whose
                    // users are all non-patrollers disappears, and so can its parent afterwards.
                    if (tn1 == null || (tn1.Count == 0 && strID.IndexOf('/') < 0))
                    {//如果没有子节点了（说明是叶子节点了），并且不是人员节点，删除该节点
                        UserTreeNode.RemoveAt(i);
                        i--;//因为循环中长度缩短，索引需要减1
                    }
                }
            }
            return UserTreeNode;
        }

        /// <summary>
        /// 获取树的节点
        /// </summary>
        /// <param name="children"></param>
        /// <param name="treeNode"></param>
        /// <param name="patrolmanid"></param>
        /// <returns></returns>
        private List<TreeNode> getTreeChild(MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable[] children, MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable treeNode, string patrolmanid, string CurDeptCode, int NodeType, int ShowAllPlan)//NodeType=0(默认部节点)，1（部节点以下节点～部划段的）
        {
            // Copies the engine tree into TreeNode objects recursively. Every node is returned
            // open, and nodes filtered out here take their whole subtree with them.
            List<TreeNode> lst = new List<TreeNode>();
            for (int i = 0; i < children.Length; i++)
            {
                TreeNode tn = new TreeNode();
                tn.id = children[i].Value;
                tn.text = children[i].Text;
                tn.state = "open";
                // iNodeType becomes the NodeType of this node's children. It is not inherited: a
                // node without '-' always passes 1 downward.
                int iNodeType = 1;//默认为full
                //如果是任务分组（没有‘_’的部节点）或任务（有‘/’的人员节点）,则判断是否显示；－1：表示不显示，0：表示需要深入分析一层，1：表示显示
                //如果显示全部计划，为1，否则１表示显示，０表示查
                string strID = children[i].Value;
                // A '-' after the first character marks a department-coded group. IsShowThisNodeV2
                // returns -1 to skip the group, 0 to keep it but hide person nodes directly under
                // it, and 1 to show everything.
                if (strID.IndexOf('-') > 0)
                {
                    iNodeType = IsShowThisNodeV2(CurDeptCode, strID, ShowAllPlan);
                    if (iNodeType < 0)
                        continue;//不显示
                }
                else if (strID.IndexOf('/') > 0)
                {
                    // A person node is kept only when its parent passed NodeType 1.
                    if (NodeType != 1)
                        continue;//不显示
                }
                //init checked map
                  if (patrolmanid != "")
                  {
                      string[] idArray = children[i].Value.Split('/');
                      if (idArray != null && idArray.Length > 1)
                      {
                          string[] patrolIDArray = patrolmanid.Split(',');
                          int j = 0;

                          for (j = 0; j < patrolIDArray.Length; j++)
                          {
                              if (patrolIDArray[j] == idArray[1])
                              {
                                  tn.ischecked = true;
                                  break;
                              }
                          }
                          // j reaching the array length means the loop ended without a match.
                          if (j >= patrolIDArray.Length)
                          {
                              tn.ischecked = children[i].Checked;
                          }
                      }
                      else
                      {
                          tn.ischecked = children[i].Checked;
                      }
                  }
                  else
                  {
                      tn.ischecked = children[i].Checked;
                  }

                  tn.children = getTreeChild(children[i].ChildNodes, children[i], patrolmanid, CurDeptCode, iNodeType, ShowAllPlan);
                  lst.Add(tn);
            }
            return lst;
        }
        /// <summary>
        /// Compares codes by prefix. With all plans shown it returns 1. Otherwise, for current code
        /// "01-02-03", node "01-02-03-1" returns 1 (the user's own unit or below), node "01-02"
        /// returns 0 (an ancestor), and node "01-05" returns -1.
        /// </summary>
        private int IsShowThisNodeV2(string CurDeptCode, string DeptCode, int ShowAllPlan = 1)
        {
            //首先判断是否参与显示
            if (ShowAllPlan == 1)
                return 1;
            if (DeptCode.IndexOf(CurDeptCode) == 0)
                return 1;
            if (CurDeptCode.IndexOf(DeptCode) == 0)
                return 0;

            return -1;
        }
        //批量转派计划
        private string HandOverPlanCaseMul(string userID, string trueName, string caseNo, string[] tasknames, string[] planIdArray, string[] taskmanIdArray, string[] taskmanArray, string begintime, string endtime, string desc, int CycleID, int Weekend)
        {
            string result = "";
            try
            {
                // Looks up the internal case id from its case number, with quotes doubled.
                string sql = "select ID0 from FLOWDOINGCASE where 案件编号 = '" + EscapeSql(caseNo) + "'";
                string ss = "";
                System.Data.DataTable dtCase = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref ss);

                // A null table or a non-empty helper status returns that status text as the
                // failure message.
                if (dtCase == null||ss!="")
                    return ss;

                // With no matching row, Rows[0] throws and the catch returns the exception
                // message.
                long fromCaseID = Convert.ToInt32(dtCase.Rows[0]["ID0"]);

                // The existing case's flow and active step are reused when creating and handing
                // over the extra cases.
                MelveTec.WorkFlowDotNet.Entity.MwCaseStep forwardCaseData = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo((long)fromCaseID);
                int caseFlow = forwardCaseData.FlowID;
                int activeId = forwardCaseData.ActiveID;

                // The first plan's first patroller receives the existing case; every other (plan,
                // patroller) pair gets a new case named tasknames[j]. Two plans and two patrollers
                // give one reused case, three new cases and four plan-flow rows.
                for (int j = 0; j < planIdArray.Length; j++)
                {
                    if (j == 0)
                    {
                        for (int i = 0; i < taskmanIdArray.Length; i++)
                        {
                            if (i == 0)
                            {
                                string handOverResult = CityWorkFlow.Module.WorkFlowSupport.CaseHandOver(userID, trueName, fromCaseID, caseNo, caseFlow, activeId, taskmanIdArray[0], desc);
                                // Only the first non-empty handover message is kept; later
                                // messages are dropped.
                                if (string.IsNullOrWhiteSpace(result)) result = handOverResult;

                                // The patroller's first department name is stored as the patrol
                                // agency.
                                string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[0]));
                                int rows = InsertPlanFlow(planIdArray[0], caseNo, taskmanIdArray[0], taskmanArray[0], orgname[0], trueName, begintime, endtime, "0", CycleID, Weekend);
                            }
                            else
                            {
                                // tasknames is indexed by plan position, so chkPlan needs at least
                                // as many entries as planIds.
                                MelveTec.WorkFlowDotNet.Entity.MwCaseStep stepInfo = CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(Convert.ToInt32(userID), tasknames[j], caseFlow, "");

                                string handOverResult = CityWorkFlow.Module.WorkFlowSupport.CaseHandOver(userID, trueName, stepInfo.ID, stepInfo.CaseNo, caseFlow, stepInfo.ActiveID, taskmanIdArray[i], desc);
                                if (string.IsNullOrWhiteSpace(result)) result = handOverResult;

                                string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[i]));
                                // Inside the first-plan branch the plan id is always
                                // planIdArray[0].
                                int rows = InsertPlanFlow(planIdArray[0], stepInfo.CaseNo, taskmanIdArray[i], taskmanArray[i], orgname[0], trueName, begintime, endtime, "0", CycleID, Weekend);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < taskmanIdArray.Length; i++)
                        {
                            MelveTec.WorkFlowDotNet.Entity.MwCaseStep stepInfo = CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(Convert.ToInt32(userID), tasknames[j], caseFlow, "");
                            string handOverResult = CityWorkFlow.Module.WorkFlowSupport.CaseHandOver(userID, trueName, stepInfo.ID, stepInfo.CaseNo, caseFlow, stepInfo.ActiveID, taskmanIdArray[i], desc);
                            if (string.IsNullOrWhiteSpace(result)) result = handOverResult;

                            string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[i]));
                            int rows = InsertPlanFlow(planIdArray[j], stepInfo.CaseNo, taskmanIdArray[i], taskmanArray[i], orgname[0], trueName, begintime, endtime, "0", CycleID, Weekend);
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private int InsertPlanFlow(string Plan_ID, string CASENO, string PATROLMANID, string PATROLMANNAME, string PATROL_AGENCY, string ASSIGNER, string begintime, string endtime, string ISFEEDBACKED, int CycleID, int Weekend)
        {
            // Returns -1 without writing when an id or the feedback flag is not numeric.
            if (!IsNumber(Plan_ID) || !IsNumber(PATROLMANID) || !IsNumber(ISFEEDBACKED))
                return -1;
            // An identical existing row for the same plan, case, user, names, assigner and
            // feedback flag also returns -1, so repeating an assignment writes nothing and skips
            // InitTaskTBL.
            int count = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("select count(*) from PATROL_PLANFLOW where Plan_ID = " + Plan_ID + " and CASENO='" + EscapeSql(CASENO) + "' and USERID =" + PATROLMANID
                + " and PATROLMANNAME ='" + EscapeSql(PATROLMANNAME) + "' and PATROL_AGENCY ='" + EscapeSql(PATROL_AGENCY) + "' and ASSIGNER ='" + EscapeSql(ASSIGNER) + "' and ISFEEDBACKED =" + ISFEEDBACKED));
            if (count > 0)
                return -1;
            try
            {
                // Dates are parsed with the current culture. A bad date throws, and the exception
                // reaches HandOverPlanCaseMul's catch.
                DateTime datebegintime = Convert.ToDateTime(begintime);
                DateTime dateendtime = Convert.ToDateTime(endtime);

                string sql = "insert into PATROL_PLANFLOW(Plan_ID,CASENO,USERID, PATROLMANNAME,PATROL_AGENCY,ASSIGN_TIME, ASSIGNER,PLAN_STARTTIME,PLAN_ENDTIME,ISFEEDBACKED) values("
                    + Plan_ID + ",'"
                    + EscapeSql(CASENO) + "',"
                    + PATROLMANID + ",'"
                    + EscapeSql(PATROLMANNAME) + "','"
                    + EscapeSql(PATROL_AGENCY) + "',"
                    + Robot.DatabaseHelper.Instance.Oper.GetDbSystemDate() + ",'"
                    + EscapeSql(ASSIGNER) + "',"
                    + Robot.DatabaseHelper.Instance.Oper.ConvertDate(datebegintime) + ","
                    + Robot.DatabaseHelper.Instance.Oper.ConvertDate(dateendtime) + ","
                    + ISFEEDBACKED + ")";
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);
                //InitTaskTBL(icaseno varchar(50), iuserid varchar(50), icycleid int, out oRtn int)
                List<System.Data.Common.DbParameter> sqlParams = new List<System.Data.Common.DbParameter>();
                // Runs InitTaskTBL with the case number, user id, cycle and weekend. The
                // procedure's output parameter is the method's return value.
                sqlParams.Add(Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("icaseno", 50));
                sqlParams.Add(Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iuserid", 50));
                sqlParams.Add(Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("cycleid"));
                sqlParams.Add(Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("vweekend"));
                sqlParams.Add(Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn"));
                sqlParams[0].Value = CASENO;
                sqlParams[1].Value = PATROLMANID;
                sqlParams[2].Value = CycleID;
                sqlParams[3].Value = Weekend;
                sqlParams[4].Direction = System.Data.ParameterDirection.Output;
                Robot.DatabaseHelper.Instance.ParameterExecuteNoQuery("InitTaskTBL", sqlParams, CommandType.StoredProcedure);
                // The output value is read only after the procedure has run.
                int result = Convert.ToInt32(sqlParams[4].Value);
                return result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Doubles single quotes, so "O'Neil" becomes "O''Neil"; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// long.TryParse rejects null, "" and text, but accepts a sign and surrounding spaces, e.g.
        /// "-5" and " 7 ".
        /// </summary>
        private static bool IsNumber(string value)
        {
            long number;
            return long.TryParse(value, out number);
        }
    }
}
