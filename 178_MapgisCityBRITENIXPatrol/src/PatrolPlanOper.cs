/*
 * Serves the patrol-plan module: it queries, soft-deletes and renames patrol plans, builds the
 * option lists and the patroller tree used to pick plans and people, turns plans into workflow
 * cases with task units, lists and exports those units, and renders the feedback recorded against
 * a unit as an HTML table. Every query is built as SQL text, with free text passed through
 * EscapeSqlText and id values through FilterSqlIds before being spliced in. Public methods report
 * problems through statusCode and errMsg out parameters instead of throwing, and mostly return an
 * empty collection on failure. Task creation runs createPatrolTasks, then HandOverPlanCaseMul,
 * then InsertPlanFlow for each plan and patroller pair; feedback display runs
 * GetTaskUnitFeedBackDetail, which takes its header from GetFeedBackStruct and its rows from
 * GetFeedBackList, JoinFBResult and JoinGISResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json;
using MelveTec.WorkFlowDotNet.Utility;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace MapgisCity_BRITENIX_Patrol
{
    /// <summary>
    /// Has no fields, so every call stands alone and works only through the shared database helper,
    /// DBTool and the workflow support calls; nothing here needs to be called in any order except
    /// the task-creation chain described for createPatrolTasks.
    /// </summary>
    class PatrolPlanOper
    {
        /// <summary>
        /// 转义拼接到SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlText(string value)
        {
            // Doubling each single quote keeps the value inside one quoted SQL literal, e.g. it's
            // becomes it''s; null becomes the empty string, so callers can splice the result
            // without a null check.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留数字和逗号，用于拼接ID或ID列表
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>过滤后的值</returns>
        private static string FilterSqlIds(string value)
        {
            if (value == null)
            {
                return "";
            }
            // Every character other than 0-9 and ',' is dropped, so "12, 34a" becomes "12,34"; the
            // same result fits a single numeric id and an IN (...) list, and input with no digits
            // at all yields the empty string.
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                if ((ch >= '0' && ch <= '9') || ch == ',')
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取巡检计划
        /// </summary>
        /// <param name="planName">计划名称</param>
        /// <param name="planType">计划类型ID</param>
        /// <param name="planClass">计划子类型ID</param>
        /// <param name="patrolArea">计划巡检区域ID</param>
        /// <param name="totalNum">返回数据量</param>
        /// <param name="statusCode">返回原因码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<PatrolPlanItem> GetPatrolPlanWithPage(
            string planName,
            string planType,
            string planClass,
            string patrolArea,
            string startCreateTime,
            string endCreateTime,
            string pageIndex,
            string pageSize,
            string sortFields,
            string direction,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            // Only planName is screened by DBTool.ProcessSqlStr; when it rejects the value the
            // method returns null rather than an empty list, with status 4001, so callers must
            // handle both return shapes.
            if (!DBTool.ProcessSqlStr(planName))
            {
                statusCode = "4001";
                errMsg = "EX4001:用户请求存在SQL注入风险，不予受理。";
                return null;
            }
            List<PatrolPlanItem> items = new List<PatrolPlanItem>();

            // Base query: t2 is the plan's own child type and t3 its parent through t2.PID, t8
            // supplies the area name and t7 the name of a type-1 group the plan maker belongs to.
            // Only plans with ISEXIT = 1 and ISTEMP = 0 are listed, which is how the soft delete
            // in DeletePatrolPlan hides a plan from this list.
            string query = @"select t1.ID,t1.PLANNAME,t1.PLAN_MAKER,t1.ISFEEDBACK,t1.PLAN_CREATETIME, 
                                t2.PLANTYPE,
                                t3.PLANTYPE as ParentType,
                                t7.名称 as GroupName,
                                t8.AREANAME
                                from PATROL_PLANTBL t1 left join PATROL_PLANAREA t8 on t1.AREAID = t8.ID 
                                left join (select t5.用户ID,t6.名称 from FLOW_USER_ROLE t5,FLOW_GROUPS t6 where t5.机构ID = t6.机构ID and t6.类型 = 1) t7 
                                on t1.PLAN_MAKERID = t7.用户ID,PATROL_PLANTYPE t2,PATROL_PLANTYPE t3 
                                where t2.ID = t1.PLANTYPEID and t2.PID = t3.ID and t1.ISEXIT = 1 and t1.ISTEMP = 0";
            if (!string.IsNullOrWhiteSpace(planName))
            {
                // The name is matched anywhere inside PLANNAME; a blank or whitespace name adds no
                // condition at all.
                query += string.Format(" and t1.PLANNAME like '%{0}%'", EscapeSqlText(planName));
            }

            // planClass pins one child type exactly, while planType below accepts any live child
            // of the given parent; when both are set both conditions apply together.
            if (!string.IsNullOrWhiteSpace(planClass))
            {
                query += string.Format(" and t1.PLANTYPEID = {0}", FilterSqlIds(planClass));
            }

            if (!string.IsNullOrWhiteSpace(planType))
            {
                // A type counts as live when EXIST is 1 or null, the same rule
                // GetPatrolPlanQueryItems uses when it builds the type lists these ids come from.
                query += string.Format(" and t1.PLANTYPEID in (select ID from PATROL_PLANTYPE where (EXIST = 1 or EXIST is null) and PID ={0})", FilterSqlIds(planType));
            }

            if (!string.IsNullOrWhiteSpace(patrolArea))
            {
                query += string.Format(" and t1.AREAID ={0}", FilterSqlIds(patrolArea));
            }
            // Create-time bounds are passed as quoted text and converted by the database; both
            // ends are inclusive, so an end bound without a time part stops at the start of that
            // day.
            if (!string.IsNullOrWhiteSpace(startCreateTime))
            {
                query += string.Format(" and t1.PLAN_CREATETIME>='{0}'", EscapeSqlText(startCreateTime));
            }
            if (!string.IsNullOrWhiteSpace(endCreateTime))
            {
                query += string.Format(" and t1.PLAN_CREATETIME<='{0}'", EscapeSqlText(endCreateTime));
            }

            // int.TryParse assigns 0 whenever parsing fails, so the -1 defaults never reach
            // GetPagedDatatable; an empty or non-numeric page index or size arrives there as 0.
            int page = -1;
            int r = -1;
            int.TryParse(pageIndex, out page);
            int.TryParse(pageSize, out r);


            // totalNum and errMsg come straight from the pager; a null table or any error text
            // sets EX31001 with a prefixed message, but the method still goes on and returns
            // whatever rows exist, usually an empty list.
            DataTable plans = DBTool.GetPagedDatatable(query, page, r, sortFields, direction, out totalNum, out errMsg);
            if (plans == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX31001";
                errMsg = "操作数据库失败,原因是:" + errMsg;
            }
            if (plans != null && plans.Rows.Count > 0)
            {
                for (int i = 0; i < plans.Rows.Count; i++)
                {
                    DataRow plan = plans.Rows[i];
                    PatrolPlanItem item = new PatrolPlanItem();
                    // Each result row becomes one PatrolPlanItem; planType carries the parent type
                    // name and planClass the child type name, matching the filter parameters of
                    // the same names.
                    item.planCode = DBTool.ToString(plan["ID"]);
                    item.planName = DBTool.ToString(plan["PLANNAME"]);
                    item.planType = DBTool.ToString(plan["ParentType"]);
                    item.planClass = DBTool.ToString(plan["PLANTYPE"]);
                    item.planPatrolArea = DBTool.ToString(plan["AREANAME"]);
                    item.planMaker = DBTool.ToString(plan["PLAN_MAKER"]);
                    // ISFEEDBACK is shown as a yes or no word: only the text "1" maps to 是,
                    // anything else, including null, maps to 否.
                    item.isFeedBack = DBTool.ToString(plan["ISFEEDBACK"]) == "1" ? "是" : "否";
                    item.planMadeTime = DBTool.ToDateString(plan["PLAN_CREATETIME"]);
                    item.departMent = DBTool.ToString(plan["GroupName"]);
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// 获取巡检计划查询条件变量
        /// </summary>
        /// <param name="queryMajor">查询项类型</param>
        /// <param name="parentID">父级id</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>返回查询条件集合，出错时集合为空</returns>
        public List<SelectOption> GetPatrolPlanQueryItems(string queryMajor, string parentID, string areaTypeID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<SelectOption> queryOptions = new List<SelectOption>();
            // A blank queryMajor returns an empty list with EX31001 before any query runs.
            if (string.IsNullOrWhiteSpace(queryMajor))
            {
                statusCode = "EX31001";
                errMsg = "错误的查询信息";
                return queryOptions;
            }
            string query = "";
            switch (queryMajor)
            {
                // Plan types form a two-level tree in PATROL_PLANTYPE: parents have PID 0,
                // children point to their parent through PID, and EXIST = 1 or null marks live
                // rows.
                case "planType":
                    query = "select ID as Va, PID,PLANTYPE as Te from PATROL_PLANTYPE where PID = 0 and ( EXIST = 1 or EXIST is null )";
                    break;
                case "planClass":
                    query = "select ID as Va, PID,PLANTYPE as Te from PATROL_PLANTYPE where ( EXIST = 1 or EXIST is null ) and PID !=0 ";
                    // parentID narrows child types to one parent, e.g. "4" adds PID=4, which lets
                    // a child list follow the parent chosen in a first list.
                    if (!string.IsNullOrWhiteSpace(parentID))
                    {
                        query += " and PID=" + FilterSqlIds(parentID);
                    }
                    break;
                case "patrolArea":
                    query = "select ID as Va, AREANAME as Te from PATROL_PLANAREA where ISEXIT = 1 and AREATYPE=1";
                    if (!string.IsNullOrWhiteSpace(areaTypeID))
                    {
                        query += " and AREATYPE =" + FilterSqlIds(areaTypeID);
                    }
                    break;
                case "planCycle":
                    query = "select ID as Va,PLANCYCLE as Te from PATROL_PLANCYCLE where (ISEXIST is null or ISEXIST =1)";
                    break;
                case "department":
                    query = "select 机构ID as Va,名称 as Te from FLOW_GROUPS where 类型=1";
                    break;
                // Patrollers are users holding a role in a type-1 group; parentID here may be a
                // comma list of group ids, e.g. "3,7" gives 机构ID in (3,7), and distinct collapses
                // identical rows, though a user in two listed groups still appears once per group.
                case "patroler":
                    query = "select distinct t1.名称 as Te,t1.用户ID as Va,t2.机构ID from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 ";
                    if (!string.IsNullOrWhiteSpace(parentID))
                    {
                        query += string.Format(" and t2.机构ID in ({0})", FilterSqlIds(parentID));
                    }
                    break;
            }
            // Every branch names its columns Va and Te so the loop below can read any of them the
            // same way; extra columns such as PID or 机构ID are ignored.
            DataTable queries = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg);
            if (queries == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "操作数据库失败" + errMsg;
                return queryOptions;
            }
            // The leading option with text 全部 and an empty value is added only when rows came
            // back; an empty result gives an empty list, not a list holding just that option.
            if (queries.Rows.Count > 0)
            {
                SelectOption option = new SelectOption();
                option.text = "全部";
                option.value = "";
                queryOptions.Add(option);
                for (int i = 0; i < queries.Rows.Count; i++)
                {
                    DataRow queryOption = queries.Rows[i];
                    SelectOption item = new SelectOption();
                    item.text = DBTool.ToString(queryOption["Te"]);
                    item.value = DBTool.ToString(queryOption["Va"]);
                    queryOptions.Add(item);
                }
            }
            return queryOptions;
        }

        /// <summary>
        /// 删除巡检计划
        /// </summary>
        /// <param name="ids">计划ID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>删除行数</returns>
        public List<int> DeletePatrolPlan(string ids, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<int> res = new List<int>();
            // ids may be a comma list such as "3,5,9"; a blank value returns an empty list with
            // EX31001 and touches nothing.
            if (string.IsNullOrWhiteSpace(ids))
            {
                statusCode = "EX31001";
                errMsg = "错误的计划id";
                return res;
            }
            // Deletion is soft: ISEXIT = 0 hides the plan from GetPatrolPlanWithPage and from
            // UpdatePatrolPlanName, both of which require ISEXIT = 1.
            string query = string.Format("update PATROL_PLANTBL set ISEXIT = 0 where ID in ({0})", FilterSqlIds(ids));
            int val = DatabaseHelper.Instance.ExecuteNonQuery(query, out errMsg);
            if (val < 0 || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "更新数据库失败,原因是" + errMsg;
            }
            // The affected-row count is returned in a one-element list even on failure, so callers
            // must check statusCode rather than the list's length.
            res.Add(val);
            return res;
        }

        /// <summary>
        /// 修改巡检计划名称
        /// </summary>
        /// <param name="ppi">计划信息</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>修改行数</returns>
        public List<int> UpdatePatrolPlanName(PatrolPlanItem ppi, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<int> res = new List<int>();
            // planCode is required; a null planName is written as an empty name because
            // EscapeSqlText turns null into the empty string.
            if (ppi == null || string.IsNullOrWhiteSpace(ppi.planCode))
            {
                statusCode = "EX31001";
                errMsg = "信息不全";
                return res;
            }
            // Because of ISEXIT=1 a deleted or unknown plan updates 0 rows, which comes back as
            // [0] with no status code set.
            string query = string.Format("update PATROL_PLANTBL set PLANNAME='{0}' where ID={1} and ISEXIT=1", EscapeSqlText(ppi.planName), FilterSqlIds(ppi.planCode));
            int val = DatabaseHelper.Instance.ExecuteNonQuery(query, out errMsg);
            if (val < 0 || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "修改名称,原因是" + errMsg;
            }
            res.Add(val);
            return res;
        }

        /// <summary>
        /// 获取巡检员树形信息
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="planIds">显示指定的计划树下的巡线员树</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>巡线员树形信息</returns>
        public List<TreeNodeSerializable> GetPatrolerTreeInfo(string userID, string selectDefault, string planIds, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<TreeNodeSerializable> res = new List<TreeNodeSerializable>();
            // The full tree of the 巡检计划 workflow's handling nodes is fetched first; everything
            // after this only filters and copies it.
            TreeNodeSerializable root = CityWorkFlow.Module.WorkFlowSupport.WFGetSecondNodUndertakemenTree("巡检计划");
            // Without a department code for the user the method stops and returns an empty list,
            // keeping the statusCode and errMsg that GetUserDepartCode set.
            string curDepartCode = GetUserDepartCode(userID, out statusCode, out errMsg);
            if (curDepartCode == "" || statusCode != "" || errMsg != "")
            {
                return res;
            }
            // showAllPlan stays 1 unless the EnableDeptSecurity setting is exactly "1"; at 0,
            // IsShowThisNode hides plan nodes whose department code is unrelated to the user's.
            int showAllPlan = 1;
            if (Utility.GetConfigValue("EnableDeptSecurity") == "1")
            {
                showAllPlan = 0;
            }
            //默认选中该用户对应的计划下的巡检员项
            List<string> defaultManIds = new List<string>();
            // With selectDefault "1" the patrollers of the listed plans' areas come back
            // pre-checked; otherwise defaultManIds stays empty and GetTreeChild copies the source
            // check states.
            if (selectDefault == "1")
            {
                defaultManIds = GetPatrolersByPlanIDs(planIds);
            }
            //只显示拥有编码的巡检计划和机构下的所有人员
            var trees = GetTreeChild(root.ChildNodes, root, defaultManIds, curDepartCode, 1, showAllPlan);
            List<string> pMans = new List<string>();
            pMans = GetPatrolers();
            //将是巡检员的用户保留，其余的都删除
            var patrolerTreeNodes = GetPatrolersFromUsers(trees, pMans);
           
            res = patrolerTreeNodes;
            return res;
        }

        /// <summary>
        /// 按照userid查找用户部门编码
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>用户机构编码</returns>
        public string GetUserDepartCode(string userid, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // A blank user id is rejected with status 31001, without the EX prefix the other
            // methods use.
            if (string.IsNullOrWhiteSpace(userid))
            {
                statusCode = "31001";
                errMsg = "用户ID不能为空";
                return "";
            }
            // A user with several type-1 group roles yields several rows; only the first row's
            // code is used, in whatever order the database returns them.
            string query = string.Format("select t2.编码 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID ={0}", FilterSqlIds(userid));
            DataTable tableRes = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg);
            if (tableRes != null && errMsg == "" && tableRes.Rows.Count > 0)
            {
                return tableRes.Rows[0]["编码"].ToString();
            }
            else
            {
                // A query error and a user without any type-1 group both end here with status
                // 31002 and an empty code.
                statusCode = "31002";
                errMsg = "获取用户机构编码失败";
                return "";
            }
        }

        /// <summary>
        /// 获取巡线员
        /// </summary>
        /// <returns>巡线员</returns>
        public List<string> GetPatrolers()
        {
            string errMsg = "";
            List<string> patrolers = new List<string>();
            // Patrollers are users registered in PATROLMAN with EXIST = 1; only their user ids are
            // kept, as strings, to compare with the id part of tree node values.
            string query = "SELECT  用户ID,名称 FROM PATROLMAN,FLOW_USERS where USERID=用户ID and EXIST= 1";
            DataTable childrenDT = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg);
            // A failed query returns an empty list; GetPatrolersFromUsers then removes every user
            // node from the tree.
            if (childrenDT == null || errMsg != "")
            {
                return patrolers;
            }
            if (childrenDT.Rows.Count > 0)
            {
                for (int i = 0; i < childrenDT.Rows.Count; i++)
                {
                    patrolers.Add( childrenDT.Rows[i]["用户ID"].ToString());

                }
            }
            return patrolers;
        }

        /// <summary>
        /// 过滤巡线员树形结构，转换用户
        /// </summary>
        /// <param name="children">children</param>
        /// <param name="parent">parent</param>
        /// <param name="defaultManIds">默认的巡线员</param>
        /// <param name="CurDeptCode">当前机构编码</param>
        /// <param name="NodeType">NodeType</param>
        /// <param name="ShowAllPlan">是否显示所有计划</param>
        /// <returns>巡线员子树</returns>
        public List<TreeNodeSerializable> GetTreeChild(TreeNodeSerializable[] children, TreeNodeSerializable treeNode, 
            List<string> defaultManIds, string CurDeptCode, Int32 NodeType, int ShowAllPlan)
        {
            // Builds a fresh node for each source node instead of editing the source, so the
            // shared workflow tree keeps its own values and check states.
            var trees = new List<TreeNodeSerializable>();
            for (int i = 0; i < children.Length; i++)
            {
                TreeNodeSerializable itemNode = new TreeNodeSerializable();
                var membTreeNode = children[i];
                itemNode.Value = membTreeNode.Value;
                itemNode.Text = membTreeNode.Text;
                itemNode.Expanded = true;
                string itemValue = membTreeNode.Value;
                //巡检计划树，只显示管辖下级机构计划和即时下级机构计划。
                if (itemValue.IndexOf('-') > 0)
                {
                    int i_IsSHow = IsShowThisNode(CurDeptCode, itemValue, ShowAllPlan);
                    if (i_IsSHow < 0)
                    {
                        continue;
                    }
                }
                //显示树形父子节点间关联
                if (itemValue.IndexOf('/') > 0 && NodeType != 1)
                {
                    continue;
                }
                //选择性最后只获取巡线员树形信息
                string[] membValues = membTreeNode.Value.Split('/');
                if (defaultManIds.Count > 0 && membValues.Length > 1)
                {
                    if (defaultManIds.Contains(membValues[1]))
                    {
                        itemNode.Checked = true;
                    }
                    else
                    {
                        itemNode.Checked = membTreeNode.Checked;
                    }
                }
                else
                {
                    itemNode.Checked = membTreeNode.Checked;
                }
                // Recursion walks the source node's children and the copies become this node's
                // children, so the copy keeps the same depth; every source node is expected to
                // have a non-null ChildNodes array, since its Length is read.
                itemNode.ChildNodes = GetTreeChild(membTreeNode.ChildNodes, membTreeNode, defaultManIds, CurDeptCode, NodeType, ShowAllPlan).ToArray();
                trees.Add(itemNode);
            }
            return trees;
        }

        /// <summary>
        /// 判断是否显示这个节点
        /// </summary>
        /// <param name="CurDeptCode">当前机构编码</param>
        /// <param name="DeptCode">计划对应的机构编码</param>
        /// <param name="ShowAllPlan">是否显示下属所有计划</param>
        /// <returns>是1，上级机构0，不是-1</returns>
        public int IsShowThisNode(string CurDeptCode, string DeptCode, int ShowAllPlan = 1)
        {
            // With ShowAllPlan 1 every plan node passes without looking at codes.
            if (ShowAllPlan == 1)
            {
                return 1;
            }
            // Codes are compared as prefixes: with CurDeptCode "0101", a DeptCode of "010102"
            // starts with it and returns 1, "01" is a prefix of the current code and returns 0,
            // and "02" returns -1. GetTreeChild drops only the -1 case, so plans of ancestor
            // departments stay visible.
            if (DeptCode.IndexOf(CurDeptCode) == 0)
            {
                return 1;
            }
            else if (CurDeptCode.IndexOf(DeptCode) == 0)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 根据计划ID获取巡线员
        /// </summary>
        /// <param name="PlanID">计划ID</param>
        /// <returns>巡线员列表</returns>
        public List<string> GetPatrolersByPlanIDs(string PlanID)
        {
            string Msg = "";
            List<string> patrolers = new List<string>();
            // PlanID may be a comma list; each plan's area carries one PATROLMANID, so the result
            // has one entry per plan, with repeats when plans share an area.
            string sqlText = "select t1.PATROLMANID from PATROL_PLANAREA t1,PATROL_PLANTBL t2 where t1.ID=t2.AREAID and t2.ID in (" + FilterSqlIds(PlanID) + ")";
            DataTable childrenDT = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlText, out Msg);
            // Errors are not reported; a failed query simply gives an empty list, which leaves all
            // check states as in the source tree.
            if (childrenDT != null && childrenDT.Rows.Count > 0)
            {
                for (int i = 0; i < childrenDT.Rows.Count; i++)
                {
                    patrolers.Add(childrenDT.Rows[i]["PATROLMANID"].ToString());
                }
            }
            return patrolers;
        }

        /// <summary>
        /// 巡线员树形
        /// </summary>
        /// <param name="userTreeNode">userTreeNode</param>
        /// <param name="patrolers">巡线员</param>
        /// <returns>巡线员树形</returns>
        public List<TreeNodeSerializable> GetPatrolersFromUsers(List<TreeNodeSerializable> userTreeNode, List<string> patrolers)
        {
            // A null list comes back as null.
            if (userTreeNode == null)
            {
                return null;
            }
            // The list is edited in place while it is walked; after each RemoveAt the index steps
            // back so the element that slid into position i is examined next.
            for (int i = 0; i < userTreeNode.Count; i++)
            {
                var item = userTreeNode[i];
                if (item == null)
                {
                    continue;
                }
                // User nodes survive only if their id, the part after the first '/', is a
                // registered patroller.
                if (item.Value.IndexOf('/') > 0)
                {
                    string[] ss = item.Value.Split('/');
                    if (!patrolers.Contains(ss[1]))
                    {
                        userTreeNode.RemoveAt(i);
                        i--;
                    }
                }
                else
                {
                    // Non-user nodes are pruned recursively first, so the emptiness test below
                    // sees the already filtered children.
                    userTreeNode[i].ChildNodes = GetPatrolersFromUsers(userTreeNode[i].ChildNodes.ToList(), patrolers).ToArray();
                }
                // A grouping node with no children left is dropped, which removes departments and
                // plans that end up without any patroller.
                if (item.ChildNodes == null || (item.ChildNodes.Length == 0 && item.Value.IndexOf('/') < 0))
                {
                    userTreeNode.RemoveAt(i);
                    i--;
                }

            }
            return userTreeNode;
        }

        /// <summary>
        /// 生成巡检任务
        /// </summary>
        /// <param name="tp">任务参数</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>任务信息</returns>
        public List<string> createPatrolTasks(TaskParams tp, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> res = new List<string>();
            // Login data is checked first; unlike the other methods the message goes into the
            // returned list and statusCode stays empty.
            if (string.IsNullOrWhiteSpace(tp.userID) || string.IsNullOrWhiteSpace(tp.trueName))
            {
                res.Add("错误的登录信息");
                return res;
            }
            // circleId stays -1 when no cycle is chosen; DBTool.ToInt decides what a non-numeric
            // cycle id becomes.
            int circleId = -1;
            if (!string.IsNullOrWhiteSpace(tp.cycleID))
            {
                circleId = DBTool.ToInt(tp.cycleID);
            }
            int weekend = 0;  //weekend是否包含周末，1是不包含
            // weekend is passed unchanged through HandOverPlanCaseMul and InsertPlanFlow into the
            // InitTaskTBL procedure.
            weekend = DBTool.ToInt(tp.weekend);
            // planIDs, selectedPlanNames, underTakeManIDs and underTakeMan are comma lists matched
            // by position: the nth name belongs to the nth plan and the mth display name to the
            // mth patroller id, because HandOverPlanCaseMul indexes them together.
            string[] planIDs = tp.planIDs.Split(','); //利用IDs找计划类型与外部时间单位
            string[] takeManIds = tp.underTakeManIDs.Split(',');
            string[] takeMans = tp.underTakeMan.Split(',');
            string[] tasknames = tp.selectedPlanNames.Split(',');
            // A non-blank taskName is appended to every plan name, e.g. plan name A with taskName
            // Q2 gives the case name A-Q2.
            for (int j = 0; j < tasknames.Length; j++)
            {
                if (!string.IsNullOrWhiteSpace(tp.taskName))
                {
                    tasknames[j] = tasknames[j] + "-" + tp.taskName;
                }
            }
            // Any text that comes back, whether the first hand-over result or collected exception
            // messages, is treated as an error and sets EX31001.
            errMsg = HandOverPlanCaseMul(tp.userID, tp.trueName, tasknames, planIDs, takeManIds, takeMans, tp.beginTime, tp.endTime, tp.taskDetail, circleId, weekend);
            if (errMsg != "")
            {
                statusCode = "EX31001";
            }
            // The list always holds exactly one string, the empty string when every pair went
            // through without text.
            res.Clear();
            res.Add(errMsg);
            return res;
        }

        /// <summary>
        /// 分派任务HandOverPlanCaseMul
        /// </summary>
        /// <param name="userID">userID</param>
        /// <param name="trueName">trueName</param>
        /// <param name="tasknames">tasknames</param>
        /// <param name="planIdArray">planIdArray</param>
        /// <param name="taskmanIdArray">taskmanIdArray</param>
        /// <param name="taskmanArray">taskmanArray</param>
        /// <param name="begintime">begintime</param>
        /// <param name="endtime">endtime</param>
        /// <param name="taskDetail">taskDetail</param>
        /// <param name="CycleID">CycleID</param>
        /// <param name="Weekend">Weekend</param>
        /// <returns>计划任务</returns>
        public string HandOverPlanCaseMul(string userID, string trueName, string[] tasknames,
            string[] planIdArray, string[] taskmanIdArray, string[] taskmanArray,
            string begintime, string endtime, string taskDetail, int CycleID, int Weekend)
        {
            // The flow id is looked up once by name and shared by every case created below.
            int FlowID = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName("巡检计划");
            string result = "";
            // One workflow case is created per plan and patroller pair, so 2 plans and 3
            // patrollers give 6 cases; tasknames is indexed by plan and taskmanArray by patroller.
            for (int n = 0; n < planIdArray.Length; n++)
            {
                for (int m = 0; m < taskmanIdArray.Length; m++)
                {
                    try
                    {
                        // userID must parse as an Int32; a failure throws inside the try and its
                        // message is appended to result, like any other failure for this pair, and
                        // the loops go on with the next pair.
                        var caseinfoObj = CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(Convert.ToInt32(userID), tasknames[n], FlowID, "");
                        string handOverResult = CityWorkFlow.Module.WorkFlowSupport.CaseHandOver(userID, trueName, caseinfoObj.ID, caseinfoObj.CaseNo, FlowID, caseinfoObj.ActiveID, taskmanIdArray[m], taskDetail);
                        // Only the first non-blank hand-over result is kept; later results are
                        // dropped.
                        if (string.IsNullOrWhiteSpace(result)) result = handOverResult;
                        // The patroller's first department name becomes the plan flow's agency; an
                        // empty array throws and is reported like any other failure for the pair.
                        string[] xzqhNames = MelveTec.Security.MemberQuery.GetUserDepartmentName(Convert.ToInt32(taskmanIdArray[m]));
                        // The plan flow row is written only after the case exists and was handed
                        // over, because it is keyed by the new case number; "0" marks it as not
                        // yet fed back.
                        InsertPlanFlow(planIdArray[n], caseinfoObj.CaseNo, taskmanIdArray[m], taskmanArray[m], xzqhNames[0], trueName, begintime, endtime, "0", CycleID, Weekend);
                    }
                    catch (Exception ex)
                    {
                        result += ex.Message;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 插入计划流水
        /// </summary>
        /// <param name="Plan_ID">计划的ID</param>
        /// <param name="CASENO">任务的案件编号</param>
        /// <param name="PATROLMANID">巡线员的ID</param>
        /// <param name="PATROLMANNAME">巡线员的姓名</param>
        /// <param name="PATROL_AGENCY">任务分配的机构</param>
        /// <param name="ASSIGNER">任务分配者的姓名</param>
        /// <param name="begintime">巡线员巡检的开始时间</param>
        /// <param name="endtime">巡线员巡检的结束时间</param>
        /// <param name="ISFEEDBACKED">该条任务是否已经被反馈</param>
        /// <param name="CycleID">任务周期</param>
        /// <param name="Weekend">Weekend</param>
        /// <returns>初始化任务单元个数</returns>
        public int InsertPlanFlow(string Plan_ID, string CASENO, string PATROLMANID, string PATROLMANNAME, string PATROL_AGENCY, string ASSIGNER, string begintime, string endtime, string ISFEEDBACKED, int CycleID, int Weekend)
        {
            // A row with the same plan, case, user, patroller name, agency, assigner and feedback
            // flag counts as a duplicate; then nothing is written and -1 is returned.
            string sqlstr = "select count(*) from PATROL_PLANFLOW where Plan_ID = " + FilterSqlIds(Plan_ID) + " and CASENO='" +
                EscapeSqlText(CASENO) + "' and USERID =" + FilterSqlIds(PATROLMANID) +
                " and PATROLMANNAME ='" + EscapeSqlText(PATROLMANNAME) +
                "' and PATROL_AGENCY ='" + EscapeSqlText(PATROL_AGENCY) +
                "' and ASSIGNER ='" + EscapeSqlText(ASSIGNER) + "' and ISFEEDBACKED =" +
                FilterSqlIds(ISFEEDBACKED);
            if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlstr)) > 0)
            {
                return -1;
            }
            try
            {
                // Dates are parsed before any write, so a bad begin or end time throws without
                // inserting anything.
                DateTime dt_Start = Convert.ToDateTime(begintime);
                DateTime dt_End = Convert.ToDateTime(endtime);
                // ASSIGN_TIME takes the database server's current date, and the start and end
                // times are turned into date literals by the helper for the database in use.
                sqlstr = "insert into PATROL_PLANFLOW" +
                         "(Plan_ID,CASENO,USERID, PATROLMANNAME,PATROL_AGENCY,ASSIGN_TIME, ASSIGNER,PLAN_STARTTIME,PLAN_ENDTIME,ISFEEDBACKED)" +
                         " values(" + FilterSqlIds(Plan_ID) + ",'" + EscapeSqlText(CASENO) + "'," + FilterSqlIds(PATROLMANID) + ",'" + EscapeSqlText(PATROLMANNAME) + "','" + EscapeSqlText(PATROL_AGENCY) + "'," + DatabaseHelper.Instance.Oper.GetDbSystemDate() + ",'" + EscapeSqlText(ASSIGNER) + "'," + DatabaseHelper.Instance.Oper.ConvertDate(dt_Start) + "," + DatabaseHelper.Instance.Oper.ConvertDate(dt_End) + "," + FilterSqlIds(ISFEEDBACKED) + ")";
                // The insert's row count is not checked; the procedure below runs regardless.
                DatabaseHelper.Instance.ExecuteNonQuery(sqlstr);
                // InitTaskTBL receives the case number, patroller id, cycle id and weekend flag;
                // its output parameter oRtn becomes the return value, documented as the number of
                // task units initialised.
                List<DbParameter> parameters = new List<DbParameter>();
                parameters.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("icaseno", 50));
                parameters.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("iuserid", 50));
                parameters.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("cycleid"));
                parameters.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("vweekend"));
                parameters.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn"));
                parameters[0].Value = CASENO;
                parameters[1].Value = PATROLMANID;
                parameters[2].Value = CycleID;
                parameters[3].Value = Weekend;
                // Only oRtn is switched to Output; the four inputs keep the default direction.
                parameters[4].Direction = ParameterDirection.Output;
                DatabaseHelper.Instance.ParameterExecuteNoQuery("InitTaskTBL", parameters, CommandType.StoredProcedure);
                int ret = Convert.ToInt32(parameters[4].Value);
                //计算PATROL_TASKUNIT的到位与反馈统计字段
                string sqlUpdateTaskUnit = @"
                    update PATROL_TASKUNIT set 
                    ARRIVE = t2.ARRIVE, ARRIVESUM = t2.ARRIVESUM, FEEDBACK = t2.FEEDBACK, FEEDBACKSUM = t2.FEEDBACKSUM
                    from PATROL_TASKUNIT t1,
                    (select TASK_ID,
                    sum(len(replace(ISARRIVE,',',''))) as ARRIVESUM,
                    sum(len(replace(ISFEEDBACK,',',''))) as FEEDBACKSUM,
                    sum(len(replace(ISARRIVE,'1','1_'))-len(ISARRIVE)) as ARRIVE,
                    sum(len(replace(ISFEEDBACK,'1','1_'))-len(ISFEEDBACK)) as FEEDBACK
                    from PATROL_TASKUNIT
                    group by TASK_ID) t2, PATROL_PLANFLOW t3
                    where t1.TASK_ID = t2.TASK_ID and t1.PLANFLOWID = t3.ID and t3.CASENO = '" + EscapeSqlText(CASENO) + "'";
                DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdateTaskUnit);
                return ret;
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged; HandOverPlanCaseMul catches them and appends
                // their messages to its result.
                throw;
            }
        }

        /// <summary>
        /// 任务预览
        /// </summary>
        /// <param name="tp">任务参数</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>预览任务单元</returns>
        public List<TaskUnit> GetPatrolTaskPreviewInfo(TaskParams tp, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<TaskUnit> res = new List<TaskUnit>();
            // Unlike createPatrolTasks, missing login data is reported through statusCode EX31001
            // and errMsg.
            if (string.IsNullOrWhiteSpace(tp.userID) || string.IsNullOrWhiteSpace(tp.trueName))
            {
                statusCode = "EX31001";
                errMsg = "错误的登录信息";
                return res;
            }
            int circleId = -1;
            if (!string.IsNullOrWhiteSpace(tp.cycleID))
            {
                circleId = DBTool.ToInt(tp.cycleID);
            }
            int weekend = 0;
            weekend = DBTool.ToInt(tp.weekend);
            string[] planIDs = tp.planIDs.Split(','); //利用IDs找计划类型与外部时间单位
            string[] takeManIds = tp.underTakeManIDs.Split(',');
            string[] takeMans = tp.underTakeMan.Split(',');
            string[] tasknames = tp.selectedPlanNames.Split(',');
            // Computes task units from each plan's cycle for each patroller without writing
            // anything, so it can be called freely before creating tasks.
            for (int i = 0; i < planIDs.Length; i++)
            {
                for (int m = 0; m < takeManIds.Length; m++)
                {
                    try
                    {
                        // One row joins the plan with the chosen cycle; TIMES defaults to 1 and
                        // the id columns to 0 when null. A missing plan or cycle row, or an error,
                        // skips this plan and patroller pair.
                        string sql = string.Format("select TIMEUNIT ,TIMELEN,isnull(AREAID,0) AREAID,isnull(PATHID,0) PATHID,isnull(EQUIP_ENTITYIDS,0) EQUIP_ENTITYIDS,ISFEEDBACK,isnull(TIMES,1) TIMES from PATROL_PLANTBL t1,PATROL_PLANCYCLE t2 where t1.ID={0} and t2.ID ={1}", FilterSqlIds(planIDs[i]), circleId);
                        DataTable DT_taskinfo = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
                        if (DT_taskinfo == null || errMsg != "" || DT_taskinfo.Rows.Count == 0)
                        {
                            continue;
                        }
                        int frq = 1;  //频次
                        // Begin and end times are parsed for each pair; a parse failure lands in
                        // the empty catch and silently skips the pair.
                        DateTime date_Start = DateTime.Parse(tp.beginTime);
                        DateTime date_End = DateTime.Parse(tp.endTime);
                        string time_Unit = DBTool.ToString(DT_taskinfo.Rows[0]["TIMEUNIT"]);    //id为planIDs[i]的巡检计划所属的计划类型对应的外部时间单位      
                        int time_Unit_Len = DBTool.ToInt(DT_taskinfo.Rows[0]["TIMELEN"]);     //id为planId[i]的巡检计划所属的计划类型对应的外部时间值

                        int areaID = DBTool.ToInt(DT_taskinfo.Rows[0]["AREAID"]);
                        int pathID = DBTool.ToInt(DT_taskinfo.Rows[0]["PATHID"]);
                        int equipEntityIDs = DBTool.ToInt(DT_taskinfo.Rows[0]["EQUIP_ENTITYIDS"]);
                        int IsFeedBack = DBTool.ToInt(DT_taskinfo.Rows[0]["ISFEEDBACK"]);
                        int takeTime = DBTool.ToInt(DT_taskinfo.Rows[0]["TIMES"]);

                        int taskNum = 0;
                        DateTime new_st = date_Start;              //new_st代表此次巡线任务单元开始时间
                        DateTime new_et = DateTime.MinValue;              //new_et代表此次巡线任务单元结束时间                
                        // The first unit ends one cycle after the begin time: DAY adds TIMELEN
                        // days, WEEK adds TIMELEN*7 days, MONTH adds TIMELEN months and ONCE spans
                        // to the end time.
                        if (time_Unit.ToUpper() == "DAY")
                        {
                            new_et = new_st.AddDays(time_Unit_Len);
                        }
                        if (time_Unit.ToUpper() == "WEEK")
                        {
                            new_et = new_st.AddDays(time_Unit_Len * 7);
                        }
                        if (time_Unit.ToUpper() == "MONTH")
                        {
                            new_et = new_st.AddMonths(time_Unit_Len);
                        }
                        if (time_Unit.ToUpper() == "ONCE")
                        {
                            new_et = date_End;
                        }
                        // Units are cut back to back until one would start after the end time.
                        // With DAY and TIMELEN 1, a begin at midnight of day D and an end at
                        // midnight of D+2 give [D, D+1], [D+1, D+2] and a third unit starting at
                        // D+2 whose end is clipped to one second after the end time.
                        while (new_st <= date_End)
                        {
                            int execTime = 0;
                            frq = 1;
                            taskNum++;
                            //防止跨周期计划计划结束时间大于结束时间
                            if (new_et > date_End)
                            {
                                new_et = date_End.AddSeconds(1);
                            }
                            //一次性计划结束时间加一秒
                            if (time_Unit.ToUpper() == "ONCE")
                            {
                                new_et = new_et.AddSeconds(1);
                            }
                            //不管是否包含周末，始终避开法定节假日
                            string sqlHoliday = string.Format("select count(*) from HOLIDAYTBL where DATESTART <= '{0}' and dateadd(s,1,DATEEND) >=" + 
                                "'{1}'", new_st,new_et);
                            if(Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlHoliday)) > 0)
                            {
                                frq = 0;
                            }
                            // With weekend 0, a unit exactly one day long starting on Saturday or
                            // Sunday, or exactly two days long starting on Saturday, is
                            // suppressed; longer units and clipped units are never suppressed for
                            // weekends.
                            if (weekend == 0) //不包含周末时才修改frq值
                            {
                                if ((new_et - new_st).TotalDays == 1)
                                {
                                    if (new_st.DayOfWeek == DayOfWeek.Saturday || new_st.DayOfWeek == DayOfWeek.Sunday)
                                    {
                                        frq = 0;
                                    }
                                }
                                if ((new_et - new_st).TotalDays == 2)
                                {
                                    if (new_st.DayOfWeek == DayOfWeek.Saturday)
                                    {
                                        frq = 0;
                                    }
                                }
                            }
                            // A unit that is not suppressed is emitted TIMES times with identical
                            // names such as A-p1-3 for plan A, patroller p1 and the third unit;
                            // suppressed units still advance taskNum, so the numbering has gaps.
                            while ((execTime < takeTime) && (frq == 1))
                            {
                                //分派巡检任务项
                                TaskUnit tu = new TaskUnit();
                                tu.patrolerName = takeMans[m];
                                tu.startTime = DBTool.ToDateString(new_st);
                                tu.endTime = DBTool.ToDateString(new_et);
                                tu.taskName = tasknames[i] + "-" + takeMans[m] + "-" + taskNum.ToString();
                                tu.patrolType = "";
                                res.Add(tu);
                                execTime++;
                            }
                            // The next unit starts where this one ended; ONCE has no recompute
                            // because its only unit already passes the end time.
                            new_st = new_et;
                            //为下次循环做准备
                            //计划结束时间
                            if (time_Unit.ToUpper() == "DAY")
                            {
                                new_et = new_st.AddDays(time_Unit_Len);
                            }
                            if (time_Unit.ToUpper() == "WEEK")
                            {
                                new_et = new_st.AddDays(time_Unit_Len * 7);
                            }
                            if (time_Unit.ToUpper() == "MONTH")
                            {
                                new_et = new_st.AddMonths(time_Unit_Len);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// 获取巡检任务
        /// </summary>
        /// <param name="planClass">planClass</param>
        /// <param name="depart">depart</param>
        /// <param name="patroler">patroler</param>
        /// <param name="feedBack">feedBack</param>
        /// <param name="startCreateTime">startCreateTime</param>
        /// <param name="endCreateTime">endCreateTime</param>
        /// <param name="pageIndex">pageIndex</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="totalNum">totalNum</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>巡检任务</returns>
        public List<PatrolTask> GetPatrolTasks(
            string planClass,
            string depart,
            string patroler,
            string feedBack,
            string startCreateTime,
            string endCreateTime,
            string pageIndex,
            string pageSize,
            string sortFields,
            string direction,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<PatrolTask> result = new List<PatrolTask>();
            // Lists plan flows with their plan, cycle, child and parent type, the active case name
            // from FLOWDOINGCASE, TASKNUM from t10 and the opinion recorded at the 计划制定 node in
            // LANDFLOWGLOB. DISTINCT collapses the many task-unit rows of one plan flow into one
            // row, and units with TASKSTATE -2 are excluded everywhere, matching the marks set by
            // DeletePatrolTasks and DeleteTaskUnitOne.
            string query = @"SELECT DISTINCT
	                t1.PLANFLOWID,
	                t2.PLANNAME,
	                t2.PLAN_MAKER,
	                t2.PLANTYPEID,
	                t2.ID,
	                t3.ASSIGN_TIME,
	                t3.CASENO,
	                t3.PLAN_STARTTIME,
	                t3.PLAN_ENDTIME,
	                t3.USERID,
	                t3.PATROLMANNAME,
	                t4.PLANCYCLE,
	                t5.PLANTYPE,
	                t6.PLANTYPE AS PARENTTYPE,
	                t8.案件名称,
	                t10.TASKNUM,
	                lob.承办意见
                FROM
	                PATROL_TASKUNIT t1,
	                PATROL_PLANTBL t2,
	                PATROL_PLANFLOW t3,
                 PATROL_PLANCYCLE t4,
                 PATROL_PLANTYPE t5,
                 PATROL_PLANTYPE t6,
                 FLOW_USERS t7,
                 FLOWDOINGCASE t8,
                 FLOWNODE t9,
                 (
	                SELECT
		                PLANFLOWID,
		                COUNT (PLANFLOWID) AS TASKNUM
	                FROM
		                PATROL_TASKUNIT
	                WHERE
		                (
			                TASKSTATE <> - 2
			                OR TASKSTATE IS NULL
		                )
	                GROUP BY
		                PLANFLOWID
                ) t10,
                LANDFLOWGLOB lob,
                FLOWNODE t11
                WHERE
	                t1.PLANFLOWID = t3.ID
                AND t3.PLAN_ID = t2.ID
                AND t2.PLANCYCLEID = t4.ID
                AND t2.PLANTYPEID = t5.ID
                AND t5.PID = t6.ID
                AND t1.USERID = t7.用户ID
                AND t3.CASENO = t8.案件编号
                AND t1.PLANFLOWID = t10.PLANFLOWID
                AND t8.活动ID = t9.活动ID
                AND t9.节点类型 != 1
                AND (
	                t1.TASKSTATE <> - 2
	                OR t1.TASKSTATE IS NULL
                )
                AND t3.CASENO = lob.案件编号
                AND lob.活动ID = t11.活动ID
                AND t11.节点名称 = '计划制定'
                AND t8.承办人ID = t1.USERID
                ";

            if (!string.IsNullOrWhiteSpace(planClass))
            {
                query += string.Format(" and t2.PLANTYPEID ={0}", FilterSqlIds(planClass));
            }

            // depart keeps only units of users holding a role in that type-1 group.
            if (!string.IsNullOrWhiteSpace(depart))
            {
                query += string.Format(" and t1.USERID in (select t1.用户ID from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 and t2.机构ID ={0})", FilterSqlIds(depart));
            }

            if (!string.IsNullOrWhiteSpace(patroler))
            {
                query += string.Format(" and t1.USERID = {0}", FilterSqlIds(patroler));
            }

            // feedBack "1" keeps units whose ISFEEDBACK text contains any '1', e.g. "0,1,0"; any
            // other non-blank value keeps non-null values that equal no value containing a '1'
            // anywhere in PATROL_TASKUNIT.
            if (!string.IsNullOrWhiteSpace(feedBack))
            {
                string sql = feedBack == "1" ? " and t1.IsFeedBack like '%1%'" : " and t1.IsFeedBack is not null and t1.IsFeedBack not in( select IsFeedBack  from PATROL_TASKUNIT where IsFeedBack like '%1%')";
                query += sql;
            }

            // Both bounds filter on TASKEND, inclusive; the end date is parsed and reformatted
            // through DBTool.ToDateString, and an unparsable end date adds no condition instead of
            // raising an error.
            if (!string.IsNullOrWhiteSpace(startCreateTime))
            {
                query += string.Format(" and t1.TASKEND >='{0}'", EscapeSqlText(startCreateTime));
            }

            if (!string.IsNullOrWhiteSpace(endCreateTime))
            {
                DateTime dt_end = new DateTime();
                if (DateTime.TryParse(endCreateTime, out dt_end))
                {
                    query += string.Format(" and t1.TASKEND <='{0}'", DBTool.ToDateString(dt_end));
                }
            }

            // Non-numeric paging arguments parse to 0 and are handed to the pager as such.
            int page = 0;
            int r = 0;
            int.TryParse(pageIndex, out page);
            int.TryParse(pageSize, out r);

            DataTable tasks = DBTool.GetPagedDatatable(query, page, r, sortFields, direction, out totalNum, out errMsg);
            // On failure errMsg gets a prefix while statusCode stays empty, and the empty list is
            // returned.
            if (tasks == null || errMsg != "")
            {
                statusCode = "";
                errMsg = "获取巡检任务失败,原因是:" + errMsg;
                return result;
            }
            if (tasks.Rows.Count > 0)
            {
                for (int i = 0; i < tasks.Rows.Count; i++)
                {
                    DataRow task = tasks.Rows[i];
                    // Each row becomes one PatrolTask; assigner is taken from the plan maker, and
                    // taskCount from TASKNUM, the number of live units of the plan flow.
                    PatrolTask pt = new PatrolTask();
                    pt.startTime = DBTool.ToDateString(task["PLAN_STARTTIME"]);
                    pt.endTime = DBTool.ToDateString(task["PLAN_ENDTIME"]);
                    pt.planID = DBTool.ToString(task["ID"]);
                    pt.planFlowID = DBTool.ToString(task["PLANFLOWID"]);
                    pt.planTypeID = DBTool.ToString(task["PLANTYPEID"]);
                    pt.caseName = DBTool.ToString(task["案件名称"]);
                    pt.patroler = DBTool.ToString(task["PATROLMANNAME"]);
                    pt.assignTime = DBTool.ToDateString(task["ASSIGN_TIME"]);
                    pt.assigner = DBTool.ToString(task["PLAN_MAKER"]);
                    pt.taskCount = DBTool.ToString(task["TASKNUM"]);
                    pt.planType = DBTool.ToString(task["PLANTYPE"]);
                    pt.planCycle = DBTool.ToString(task["PLANCYCLE"]);
                    pt.parentType = DBTool.ToString(task["PARENTTYPE"]);
                    pt.taskDesc = DBTool.ToString(task["承办意见"]);
                    result.Add(pt);
                }
            }
            return result;
        }

        /// <summary>
        /// 删除巡检任务
        /// </summary>
        /// <param name="flowID">planFlowID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>删除任务行数</returns>
        public int DeletePatrolTasks(string flowID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            int val = -1;
            if (string.IsNullOrWhiteSpace(flowID))
            {
                statusCode = "EX31001";
                errMsg = "请先选择巡检任务";
                return val;
            }
            // Deleting a plan task is soft: every unit of the listed plan flows gets TASKSTATE -2,
            // which every listing here excludes; flowID may be a comma list.
            string query = string.Format("update PATROL_TASKUNIT set TASKSTATE = -2 where PLANFLOWID in ({0})", FilterSqlIds(flowID));
            val = DatabaseHelper.Instance.ExecuteNonQuery(query,out errMsg);
            if (val < 0 || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "操作数据库失败,原因是:" + errMsg;
            }
            // The returned count is of task units, not of plan flows, so deleting one flow with 10
            // units returns 10.
            return val;
        }

        /// <summary>
        /// 删除某个任务单元
        /// </summary>
        /// <param name="taskID">taskID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>删除任务单元行数</returns>
        public int DeleteTaskUnitOne(string taskID, out string statusCode, out string errMsg)
        {
            int val = -1;
            statusCode = "";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(taskID))
            {
                statusCode = "EX31001";
                errMsg = "无效的taskID";
                return val;
            }
            // Only one unit is marked; its plan flow and the other units stay visible and TASKNUM
            // in GetPatrolTasks drops by one.
            string query = string.Format("update PATROL_TASKUNIT set TASKSTATE = -2 where TASK_ID = {0}",FilterSqlIds(taskID));
            val = DatabaseHelper.Instance.ExecuteNonQuery(query, out errMsg);
            if (val < 0 || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "删除任务失败，原因是:" + errMsg;
            }
            return val;
        }

        /// <summary>
        /// 获取巡检任务制定的任务单元
        /// </summary>
        /// <param name="planFlowID">planFlowID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>巡检任务单元</returns>
        public List<TaskInfo> GetPlanTaskUnits(
            string userID,
            string planFlowID,
            string parentType,
            out string statusCode,
            out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            string canDel = "";
            List<TaskInfo> unitInfo = new List<TaskInfo>();
            //读取权限配置文件，判断是否允许删除任务
            try
            {
                // The permission file is looked for in every sibling folder of the application
                // folder: the base directory is trimmed of its trailing '\', cut at its last '\',
                // and each subfolder of that parent is probed for the fixed relative path; the
                // first hit wins and any error leaves canDel empty.
                int idx = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\').LastIndexOf('\\');
                string[] files = Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory.Substring(0, idx));
                foreach (string file in files)
                {
                    string filepath1 = file + @"\Product\Patrol\cityfw\CityPatrol\xml\CityPatrol.xml";
                    if (File.Exists(filepath1))
                    {
                        XElement element = XElement.Load(filepath1);
                        canDel = element.Element("allowDelTask").Value;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            // allowDelTask is a comma list of user ids, e.g. " 12, 30" allows users 12 and 30
            // after trimming; the single value "0" allows everyone, and a missing file or element
            // allows nobody.
            bool isAllow = !string.IsNullOrEmpty(userID) && canDel.Split(',').Select(s => s.Trim()).Contains(userID);
            if (canDel == "0")
            {
                isAllow = true;
            }

            // An empty or failed lookup returns an empty list with no status set.
            DataTable tasks = GetTaskDescByFID(planFlowID);
            if (tasks == null || tasks.Rows.Count == 0)
            {
                return unitInfo;
            }

            // dateTimes counts units per start date so repeated dates get a numeric suffix: three
            // units starting the same day become name-date, name-date-2 and name-date-3, numbered
            // in the order the rows arrive.
            Dictionary<string, int> dateTimes = new Dictionary<string, int>();
            for (int i = 0; i < tasks.Rows.Count; i++)
            {
                DataRow taskInfo = tasks.Rows[i];
                DateTime dtStart;
                DateTime dtEnd;
                // TryParse leaves DateTime.MinValue on failure, so an unreadable start shows as
                // 0001-01-01.
                DateTime.TryParse(taskInfo["TASKSTART"].ToString(), out dtStart);
                DateTime.TryParse(taskInfo["TASKEND"].ToString(), out dtEnd);
                TaskInfo task = new TaskInfo();
                task.planName = DBTool.ToString(taskInfo["PLANNAME"]);
                task.planFlowID = DBTool.ToString(taskInfo["PLANFLOWID"]);
                task.taskID = DBTool.ToString(taskInfo["TASK_ID"]);
                task.userID = DBTool.ToString(taskInfo["USERID"]);
                task.caseNO = DBTool.ToString(taskInfo["CASENO"]);
                //巡检计划的任务名由 巡检计划任务名-任务开始时间  组成，如果同一天的任务存在多个，则命名为“巡检计划任务名-任务开始时间-第几次计划”
                string strDate = dtStart.ToString("yyyy-MM-dd");
                task.startTime = strDate;
                task.endTime = dtEnd.ToString("yyyy-MM-dd");
                string suffix = "";
                if (!dateTimes.ContainsKey(strDate))
                {
                    dateTimes.Add(strDate, 1);
                }
                else
                {
                    dateTimes[strDate]++;
                    suffix = "-" + dateTimes[strDate];
                }
                string caseName = DBTool.ToString(taskInfo["案件名称"]);
                // The visible name is built from the case name, not the plan name, so units of one
                // plan flow differ only by date and suffix.
                task.taskName = caseName + "-" + strDate + suffix;
                task.patroler = DBTool.ToString(taskInfo["PATROLMANNAME"]);
                task.canDel = isAllow;
                // FBNum is the number of distinct feedback times for the unit; it is null when the
                // unit has none and is then shown as "0".
                string fbNum = "0";
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(taskInfo["FBNum"])))
                {
                    fbNum = DBTool.ToString(taskInfo["FBNum"]);
                }
                task.fbNum = fbNum;
                // For these three parent types ISARRIVE and ISFEEDBACK hold comma lists of 0/1
                // flags, one per key point, so "1,0,1" gives arriveState 2/3. Feedback is shown as
                // a ratio only for 设备巡检, and as "-" otherwise or when ISFEEDBACK is blank.
                if (parentType == "设备巡检" || parentType == "路径巡检" || parentType == "区域巡检")
                {
                    string[] arrIsArrive = DBTool.ToString(taskInfo["ISARRIVE"]).Split(',');
                    string[] arrIsFeedBack = DBTool.ToString(taskInfo["ISFEEDBACK"]).Split(',');
                    int total = GetSubstringTotal(arrIsArrive);
                    int count = arrIsArrive.Length;
                    task.keyPoint = count.ToString();
                    task.keyEquipCount = count.ToString();
                    task.arriveCount = total.ToString();
                    task.arriveState = total + "/" + count;
                    if (!string.IsNullOrWhiteSpace(DBTool.ToString(taskInfo["ISFEEDBACK"])))
                    {
                        total = GetSubstringTotal(arrIsFeedBack);
                        // The feedback ratio uses the arrival list's length as its denominator, so
                        // both ratios count the same key points.
                        count = arrIsArrive.Length;
                        task.isFebed = total.ToString();
                        task.isFB = total + "/" + count;
                        if (parentType != "设备巡检")
                        {
                            task.isFB = "-";
                        }
                    }
                    else
                    {
                        task.isFebed = "0";
                        task.isFB = "-";
                    }

                }
                //管线巡检
                if (parentType == "管线巡检")
                {
                    task.keyEquipCount = "-";
                    task.keyPoint = "-";
                    task.arriveCount = "-";
                    task.arriveState = "-";
                    task.isFebed = fbNum;
                    task.isFB = fbNum;
                    try
                    {
                        string[] arrIsArrive = DBTool.ToString(taskInfo["ISARRIVE"]).Split(',');
                        // PIPE_POS exists only when GetTaskDescByFID used its query variant for
                        // tables that have PIPE_ENTITYIDS; otherwise arriveState stays "-".
                        if (tasks.Columns.Contains("PIPE_POS"))
                        {
                            string[] arrPipePos = DBTool.ToString(taskInfo["PIPE_POS"]).Replace("|", "*").Split('*');
                            double dFinish = 0;
                            double dTotal = 0;
                            for (int j = 0; j < arrIsArrive.Length; j++)
                            {
                                dTotal += GetPipeLen(arrPipePos[j]);
                                if (arrIsArrive[j] == "1")
                                {
                                    dFinish += GetPipeLen(arrPipePos[j]);
                                }
                            }
                            // Multiplying by 1000, rounding to an integer and dividing by 10.0
                            // keeps one decimal: segments of length 4 and 5 with flags "1,0" give
                            // 4/9, then 444, then 44.4%. A zero total makes NaN, whose conversion
                            // throws into the empty catch, leaving "-".
                            string state = (Convert.ToInt32(dFinish / dTotal * 1000) / 10.0) + "%";
                            task.arriveState = state;
                        }
                    }
                    catch (Exception)
                    {
                        
                    }
                }
                task.readState = DBTool.ToString(taskInfo["IsRead"]);
                // A TASKSTATE without a USERSTATETYPE match gives a blank TYPENAME, which is shown
                // as 正常.
                task.taskState = string.IsNullOrWhiteSpace(DBTool.ToString(taskInfo["TYPENAME"])) ? "正常" : DBTool.ToString(taskInfo["TYPENAME"]);
                unitInfo.Add(task);
            }
            return unitInfo;
        }

        /// <summary>
        /// 获取巡检任务列表
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="department"></param>
        /// <param name="userID"></param>
        /// <param name="planTypeID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TaskInfo> GetPlanTaskUnits2(
            string startTime,
            string endTime,
            string department,
            string userID,
            string planTypeID,
            string pageIndex,
            string pageSize,
            string sortFields,
            string direction,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<TaskInfo> unitInfo = new List<TaskInfo>();
            //读取权限配置文件
            try
            {
                int idx = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\').LastIndexOf('\\');
                string[] files = Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory.Substring(0, idx));
                foreach (string file in files)
                {
                    string filepath1 = file + @"\Product\Patrol\cityfw\CityPatrol\xml\CityPatrol.xml";
                    if (File.Exists(filepath1))
                    {
                        XElement element = XElement.Load(filepath1);
                        string canDel = element.Element("allowDelTask").Value;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Paging values that do not parse become 0, and GetTaskDescByFID2 then returns all
            // matching rows unpaged.
            int pageIn = 0;
            int pageSi = 0;
            int.TryParse(pageIndex, out pageIn);
            int.TryParse(pageSize, out pageSi);
            DataTable tasks = GetTaskDescByFID2(startTime, endTime, department, userID, planTypeID, pageIn, pageSi, sortFields, out totalNum);
            if (tasks == null || tasks.Rows.Count == 0)
            {
                return unitInfo;
            }
            // The date counter is keyed by date alone, so here units of different plan flows that
            // start on the same day share one suffix sequence.
            Dictionary<string, int> dateTimes = new Dictionary<string, int>();
            for (int i = 0; i < tasks.Rows.Count; i++)
            {
                DataRow taskInfo = tasks.Rows[i];
                DateTime dtStart;
                DateTime dtEnd;
                DateTime.TryParse(taskInfo["TASKSTART"].ToString(), out dtStart);
                DateTime.TryParse(taskInfo["TASKEND"].ToString(), out dtEnd);
                TaskInfo task = new TaskInfo();
                task.planName = DBTool.ToString(taskInfo["PLANNAME"]);
                task.planFlowID = DBTool.ToString(taskInfo["PLANFLOWID"]);
                task.taskID = DBTool.ToString(taskInfo["TASK_ID"]);
                task.userID = DBTool.ToString(taskInfo["USERID"]);
                task.caseNO = DBTool.ToString(taskInfo["CASENO"]);
                task.planType = DBTool.ToString(taskInfo["PLANTYPE"]);
                task.planTypeID = DBTool.ToString(taskInfo["PLANTYPEID"]);
                //巡检计划的任务名由 巡检计划任务名-任务开始时间  组成，如果同一天的任务存在多个，则命名为“巡检计划任务名-任务开始时间-第几次计划”
                string strDate = dtStart.ToString("yyyy-MM-dd");
                task.startTime = strDate;
                task.endTime = dtEnd.ToString("yyyy-MM-dd");
                string suffix = "";
                if (!dateTimes.ContainsKey(strDate))
                {
                    dateTimes.Add(strDate, 1);
                }
                else
                {
                    dateTimes[strDate]++;
                    suffix = "-" + dateTimes[strDate];
                }
                string caseName = DBTool.ToString(taskInfo["案件名称"]);
                task.taskName = caseName + "-" + strDate + suffix;
                task.patroler = DBTool.ToString(taskInfo["PATROLMANNAME"]);
                // Deletion is never offered from this list.
                task.canDel = false;
                string fbNum = "0";
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(taskInfo["FBNum"])))
                {
                    fbNum = DBTool.ToString(taskInfo["FBNum"]);
                }
                task.fbNum = fbNum;
                // Arrival and feedback ratios are computed for every row the way GetPlanTaskUnits
                // does for the equipment, path and area types, whatever the plan's actual type;
                // "1,0,1" gives arriveState 2/3.
                string[] arrIsArrive = DBTool.ToString(taskInfo["ISARRIVE"]).Split(',');
                string[] arrIsFeedBack = DBTool.ToString(taskInfo["ISFEEDBACK"]).Split(',');
                int total = GetSubstringTotal(arrIsArrive);
                int count = arrIsArrive.Length;
                task.keyPoint = count.ToString();
                task.keyEquipCount = count.ToString();
                task.arriveCount = total.ToString();
                task.arriveState = total + "/" + count;
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(taskInfo["ISFEEDBACK"])))
                {
                    total = GetSubstringTotal(arrIsFeedBack);
                    count = arrIsArrive.Length;
                    task.isFebed = total.ToString();
                    task.isFB = total + "/" + count;
                }
                else
                {
                    // A blank ISFEEDBACK shows "-" and a fed-back count of "0".
                    task.isFebed = "0";
                    task.isFB = "-";
                }
                task.readState = DBTool.ToString(taskInfo["IsRead"]);
                task.taskState = string.IsNullOrWhiteSpace(DBTool.ToString(taskInfo["TYPENAME"])) ? "正常" : DBTool.ToString(taskInfo["TYPENAME"]);
                unitInfo.Add(task);
            }
            return unitInfo;
        }

        /// <summary>
        /// 获取巡检任务反馈详情
        /// </summary>
        /// <param name="planTypeID">planTypeID</param>
        /// <param name="taskID">taskID</param>
        /// <param name="pageIndex">pageIndex</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>巡检任务反馈详情</returns>
        public string GetTaskUnitFeedBackDetail(string planTypeID,
            string taskID,
            string pageIndex,
            string pageSize,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            string tableStr = "<table>";
            string closTableStr = "</table>";
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            // Both ids are required; every early failure returns an empty <table></table> together
            // with a status code.
            if (string.IsNullOrWhiteSpace(planTypeID) || string.IsNullOrWhiteSpace(taskID))
            {
                statusCode = "EX31001";
                errMsg = "错误的查询信息";
                return tableStr + closTableStr;
            }
            // The structure table's columns are the display columns; row 0 holds widths, where "0"
            // marks a hidden column, row 1 the item type such as image, multi or bool, and row 2
            // the group name, empty for ungrouped columns.
            DataTable feedBackInfo = GetFeedBackStruct(planTypeID);
            if (feedBackInfo == null)
            {
                statusCode = "EX31002";
                errMsg = "查询反馈详情的表头失败";
                return tableStr + closTableStr;
            }
            string tableHead = "<thead><tr><th>序号</th>";
            string tableHeadClo = "</thead></tr>";
            //分组列
            Dictionary<string, int> countInfo = new Dictionary<string, int>();
            // Counts visible columns per group; with hidden FBID and TaskID, a feedback time and
            // items A and B in group G, countInfo ends as {"": 1, "G": 2}.
            for (int i = 0; i < feedBackInfo.Columns.Count; i++)
            {
                string grp = feedBackInfo.Rows[2][i].ToString();
                if (feedBackInfo.Rows[0][i].ToString() != "0")
                {
                    if (countInfo.Keys.Contains(grp))
                    {
                        countInfo[grp]++;
                    }
                    else
                    {
                        countInfo.Add(grp, 1);
                    }
                }
            }
            // With more than one group the header is built group by group, nesting each named
            // group's columns under a spanning cell; this relies on each group's columns being
            // contiguous, which GetFeedBackStruct provides by ordering items by FB_GROUP.
            if (countInfo.Count > 1)
            {
                int startIndex = 0;
                for (int i = 0; i < feedBackInfo.Columns.Count; i++)
                {
                    // startIndex counts the hidden columns, which GetFeedBackStruct places first,
                    // so walking starts at the first visible column.
                    if (feedBackInfo.Rows[0][i].ToString() == "0")
                    {
                        startIndex++;
                    }
                }
                for (int j = 0; j < countInfo.Count; j++)
                {
                    // Groups are visited in the order countInfo enumerates them, and each consumes
                    // itemCount columns from startIndex onward.
                    int itemCount = countInfo.Values.ElementAt(j);
                    if (string.IsNullOrWhiteSpace(countInfo.Keys.ElementAt(j)))
                    {
                        //不属于分组
                        for (int k = startIndex; k < startIndex + itemCount; k++)
                        {
                            // Image columns always get a header; other columns get one only when
                            // visible.
                            if (feedBackInfo.Rows[1][k].ToString() == "image")
                            {
                                tableHead = tableHead + "<th>" + feedBackInfo.Columns[k].ToString() + "</th>";

                            }
                            else if (feedBackInfo.Rows[0][k].ToString() != "0")
                            {
                                // For multi columns only the text before the first '*' is shown,
                                // e.g. Pressure*low*high becomes Pressure.
                                if (feedBackInfo.Rows[1][k].ToString() == "multi")
                                {
                                    string strHead = feedBackInfo.Columns[k].ToString();
                                    string[] arrs = strHead.Split(new char[1] { '*' });
                                    if (arrs.Length != 0)
                                    {
                                        strHead = arrs[0];
                                    }
                                    tableHead = tableHead + "<th>" + strHead + "</th>";
                                }
                                else
                                {
                                    tableHead = tableHead + "<th>" + feedBackInfo.Columns[k].ToString() + "</th>";
                                }
                            }
                        }
                        // startIndex moves past the ungrouped block so the next group starts where
                        // this one ended.
                        startIndex += itemCount;
                    }
                    else
                    {
                        //属于分组
                        string tempHead = "<th colspan =" + itemCount + "><table style='border:0px;margin-bottom:0px !important'><tr><th style='border-bottom:1px solid #ddd' colspan=" + itemCount + ">" + countInfo.Keys.ElementAt(j) + "</th></tr>";
                        string tempHead1 = "<tr>";
                        string TempTableHeadClo = "</tr></table></th>";
                        for (int k = startIndex; k < startIndex + itemCount; k++)
                        {
                            if (feedBackInfo.Rows[1][k].ToString() == "image")
                            {
                                tempHead1 = tempHead1 + "<th>" + feedBackInfo.Columns[k].ToString() + "</th>";

                            }
                            else if (feedBackInfo.Rows[0][k].ToString() != "0")
                            {
                                if (feedBackInfo.Rows[1][k].ToString() == "multi")
                                {
                                    string strHead = feedBackInfo.Columns[k].ToString();
                                    string[] arrs = strHead.Split(new char[1] { '*' });
                                    if (arrs.Length != 0)
                                    {
                                        strHead = arrs[0];
                                    }
                                    tempHead1 = tempHead1 + "<th>" + strHead + "</th>";
                                }
                                else
                                {
                                    tempHead1 = tempHead1 + "<th>" + feedBackInfo.Columns[k].ToString() + "</th>";
                                }
                            }
                        }
                        startIndex += itemCount;
                        tableHead = tableHead + tempHead + tempHead1 + TempTableHeadClo;
                    }
                }
            }
            // With zero or one group a flat header covers every visible column in order.
            if (countInfo.Count <= 1)
            {
                for (int k = 0; k < feedBackInfo.Columns.Count; k++)
                {
                    if (feedBackInfo.Rows[1][k].ToString() == "image")
                    {
                        tableHead = tableHead + "<th>" + feedBackInfo.Columns[k].ToString() + "</th>";

                    }
                    else if (feedBackInfo.Rows[0][k].ToString() != "0")
                    {
                        if (feedBackInfo.Rows[1][k].ToString() == "multi")
                        {
                            string strHead = feedBackInfo.Columns[k].ToString();
                            string[] arrs = strHead.Split(new char[1] { '*' });
                            if (arrs.Length != 0)
                            {
                                strHead = arrs[0];
                            }
                            tableHead = tableHead + "<th>" + strHead + "</th>";
                        }
                        else
                        {
                            tableHead = tableHead + "<th>" + feedBackInfo.Columns[k].ToString() + "</th>";
                        }
                    }
                }
            }
            // int.Parse throws on a non-numeric page index or size, unlike the TryParse used by
            // the other paged methods.
            DataTable fb = GetFeedBackList(planTypeID,taskID, int.Parse(pageIndex), int.Parse(pageSize), out totalNum);
            if (fb == null)
            {
                // No feedback at all, or a failed query, still returns the header with an empty
                // body.
                return tableStr + tableHead + tableHeadClo + closTableStr;
            }
            string tableBodyInfo = "";
            if (fb.Rows.Count > 0)
            {
                for (int i = 0; i < fb.Rows.Count; i++)
                {
                    string contentRow = "<tr><td>";
                    // The first cell is the row's position on this page, starting at 1 on every
                    // page.
                    contentRow = contentRow + (i + 1).ToString() + "</td>";
                    for (int j = 0; j < fb.Columns.Count; j++)
                    {
                        // fb is a clone of the structure table, so column j lines up with
                        // feedBackInfo's column j. Image cells carry the value JoinFBResult
                        // stored, the image row's FB_RESULTID, in the link's name attribute; an
                        // empty cell shows 无照片.
                        if (fb.Columns[j].ToString() == feedBackInfo.Columns[j].ToString() && feedBackInfo.Rows[1][j].ToString() == "image")
                        {
                            string strPic = fb.Rows[i][fb.Columns[j].ToString()].ToString();
                            if (string.IsNullOrEmpty(strPic))
                            {
                                contentRow += "<td>无照片</td>";
                            }
                            else
                            {
                                contentRow = contentRow + "<td><a class = 'pic' href='javascript:void(0)' name=" + strPic + ">查看</a></td>";
                            }
                        }
                        else if (feedBackInfo.Rows[0][j].ToString() != "0")
                        {
                            // Other visible values are HTML-encoded before insertion; hidden
                            // columns produce no cell, so the body matches the header's column
                            // count.
                            contentRow = contentRow + "<td>" + System.Net.WebUtility.HtmlEncode(fb.Rows[i][fb.Columns[j].ToString()].ToString()) + "</td>";
                        }
                    }
                    contentRow += "</tr>";
                    tableBodyInfo += contentRow;
                }
            }
            return tableStr + tableHead + tableHeadClo + tableBodyInfo + closTableStr;
        }

        /// <summary>
        /// 获取巡检任务表
        /// </summary>
        /// <param name="PlanFlowID">PlanFlowID</param>
        /// <returns>巡检任务</returns>
        public DataTable GetTaskDescByFID(string PlanFlowID)
        {
            // Selects the live task units of one plan flow with plan, state name, equipment list,
            // case number, patroller and case name, then left-joins FBNum, the number of distinct
            // FB_TIME values per task; grouping by FB_TIME first makes all items saved at one time
            // count as one feedback.
            string sqlText = "select * from" +
               "(select t1.TASK_ID, t1.PLANFLOWID, t1.USERID, t1.TASKSTART, t1.TASKEND,t1.ISARRIVE, t1.ISFEEDBACK, t1.IsRead,t1.TASKSTATE, t2.PLANNAME, t2.PLAN_CREATETIME,t6.TYPENAME,t10.EQUIP_ENTITIES, t3.CASENO, t3.PATROLMANNAME, t4.案件名称" +
               " from  PATROL_PLANTBL t2 left join PATROL_EQUIPS t10 on t2.EQUIP_ENTITYIDS = t10.ID, PATROL_PLANFLOW t3, FLOW_CASEINFO t4, PATROL_TASKUNIT t1" +
               " left join USERSTATETYPE t6 on t1.TASKSTATE = t6.TYPEID" +
               " where  t1.PLANFLOWID = t3.ID and t3.PLAN_ID = t2.ID and t3.CASENO = t4.案件编号 and ( t1.TASKSTATE <> -2 or t1.TASKSTATE is null ) " +
               " and t1.PLANFLOWID =" + FilterSqlIds(PlanFlowID) + ") t21" +
               " left join (select COUNT(t11.TASKID) FBNum,t11.TASKID TASKID3  from ( select FB_TIME,TASKID from PATROL_FBRESULTS group by PATROL_FBRESULTS.FB_TIME,PATROL_FBRESULTS.TASKID)" +
               " t11 group by t11.TASKID) t23 on t21.TASK_ID = t23.TASKID3 order by PLAN_CREATETIME desc";
            string errMsg = "";
            // When PATROL_PLANTBL has PIPE_ENTITYIDS, the query also returns EQUIP_POS and the
            // pipe entities and positions as PIPE_ENTITIES and PIPE_POS, which the pipe-length
            // progress in GetPlanTaskUnits reads.
            if (DatabaseHelper.Instance.ExistColumn("PATROL_PLANTBL", "PIPE_ENTITYIDS", ref errMsg))
            {
                sqlText = "select * from" +
               "(select t1.TASK_ID, t1.PLANFLOWID, t1.USERID, t1.TASKSTART, t1.TASKEND,t1.ISARRIVE, t1.ISFEEDBACK, t1.IsRead,t1.TASKSTATE, t2.PLANNAME, t2.PLAN_CREATETIME,t6.TYPENAME,t10.EQUIP_ENTITIES, t10.EQUIP_POS,x1.EQUIP_ENTITIES as PIPE_ENTITIES,x1.EQUIP_POS as PIPE_POS,t3.CASENO, t3.PATROLMANNAME, t4.案件名称" +
               " from  PATROL_PLANTBL t2 left join PATROL_EQUIPS t10 on t2.EQUIP_ENTITYIDS = t10.ID left join PATROL_EQUIPS x1 on t2.PIPE_ENTITYIDS = x1.ID, PATROL_PLANFLOW t3, FLOW_CASEINFO t4, PATROL_TASKUNIT t1" +
               " left join USERSTATETYPE t6 on t1.TASKSTATE = t6.TYPEID" +
               " where  t1.PLANFLOWID = t3.ID and t3.PLAN_ID = t2.ID and t3.CASENO = t4.案件编号 and ( t1.TASKSTATE <> -2 or t1.TASKSTATE is null ) " +
               " and t1.PLANFLOWID =" + FilterSqlIds(PlanFlowID) + ") t21" +
               " left join (select COUNT(t11.TASKID) FBNum,t11.TASKID TASKID3  from ( select FB_TIME,TASKID from PATROL_FBRESULTS group by PATROL_FBRESULTS.FB_TIME,PATROL_FBRESULTS.TASKID)" +
               " t11 group by t11.TASKID) t23 on t21.TASK_ID = t23.TASKID3 order by PLAN_CREATETIME desc";
            }
            // Errors are not surfaced; the caller sees only a null or empty table.
            return DatabaseHelper.Instance.ExecuteDataTable(sqlText, out errMsg);
        }

        /// <summary>
        /// 获取巡检任务表
        /// </summary>
        /// <returns>巡检任务</returns>
        public DataTable GetTaskDescByFID2(
            string startTime,
            string endTime,
            string department,
            string userID,
            string planTypeID,
            int pageIndex,
            int pageSize,
            string sortFields,
            out int totalNum)
        {
            // The inner query is left open: the filters below are appended inside it, and the
            // fixed text appended afterwards closes it as t21 and joins the per-task feedback
            // count, so any new filter must be added before that step.
            string sqlText = @"SELECT
	                *
                    FROM
	                (
		                SELECT
			                t1.TASK_ID,
			                t1.PLANFLOWID,
			                t1.USERID,
			                t1.TASKSTART,
			                t1.TASKEND,
			                t1.ISARRIVE,
			                t1.ISFEEDBACK,
			                t1.IsRead,
			                t1.TASKSTATE,
			                t2.PLANNAME,
			                t2.PLAN_CREATETIME,
			                t6.TYPENAME,
			                t10.EQUIP_ENTITIES,
			                t10.EQUIP_POS,
			                x1.EQUIP_ENTITIES AS PIPE_ENTITIES,
			                x1.EQUIP_POS AS PIPE_POS,
			                t3.CASENO,
			                t3.PATROLMANNAME,
			                t3.ASSIGN_TIME,
			                t4.案件名称,
                            flowUsers.名称 as 巡线员,
                            planType.PLANTYPE, 
                            planType.ID as PLANTYPEID
		                FROM
			                PATROL_PLANTBL t2
		                LEFT JOIN PATROL_EQUIPS t10 ON t2.EQUIP_ENTITYIDS = t10.ID
		                LEFT JOIN PATROL_EQUIPS x1 ON t2.PIPE_ENTITYIDS = x1.ID,
		                FLOW_USERS flowUsers,
                        PATROL_PLANTYPE planType,
		                PATROL_PLANFLOW t3,
		                FLOW_CASEINFO t4,
		                PATROL_TASKUNIT t1
	                LEFT JOIN USERSTATETYPE t6 ON t1.TASKSTATE = t6.TYPEID
	                WHERE
		                t1.PLANFLOWID = t3.ID
	                AND t3.PLAN_ID = t2.ID
	                AND t3.CASENO = t4.案件编号
                    AND flowUsers.用户ID = t1.USERID
                    AND t2.PLANTYPEID = planType.ID
	                AND (
		                t1.TASKSTATE <> - 2
		                OR t1.TASKSTATE IS NULL
	                )";
            // A department is used only when no user id is given; its members are fetched first
            // and turned into an IN list, e.g. users 4 and 9 give (4,9). An explicit userID always
            // takes precedence.
            if (!string.IsNullOrEmpty(department) && string.IsNullOrEmpty(userID))
            {
                string sqlGetUserID = string.Format(@"select distinct t1.用户ID from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3
                    where t1.用户ID = t3.用户ID and t3.机构ID = t2.机构ID and t2.机构ID = '{0}'",EscapeSqlText(department));
                string msg = "";
                string sIn = "(";
                DataTable userTable = DatabaseHelper.Instance.ExecuteDataTable(sqlGetUserID, out msg);
                if (userTable != null && userTable.Rows.Count > 0)
                {
                    for(int i = 0; i < userTable.Rows.Count; i++)
                    {
                        sIn += userTable.Rows[i]["用户ID"].ToString() + ",";
                    }
                    sIn = sIn.Trim(',') + ")";
                    sqlText += " AND t1.USERID in " + sIn;
                }
            }
            if (!string.IsNullOrEmpty(userID))
            {
                sqlText += " AND t1.USERID = " + FilterSqlIds(userID);
            }
            if (!string.IsNullOrEmpty(planTypeID))
            {
                sqlText += " AND t2.PLANTYPEID = " + FilterSqlIds(planTypeID);
            }
            // The date range applies only when both ends are given; the end is made exclusive of
            // the next day, so an end of day X keeps units that start before the midnight after X.
            // A bad end date throws after the start filter was added, leaving only that one.
            if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime))
            {
                try
                {
                    sqlText += string.Format(" and t1.TASKSTART >= '{0}'", EscapeSqlText(startTime));
                    DateTime dtTime = Convert.ToDateTime(endTime);
                    dtTime = dtTime.AddDays(1);
                    sqlText += string.Format(" and t1.TASKSTART < '{0}'", dtTime.ToString());
                }
                catch (Exception)
                {
                }
            }
            // Closes the inner query as t21 and left-joins FBNum, the same distinct-feedback-time
            // count used by GetTaskDescByFID.
            sqlText += "	                ) t21\r\n                LEFT JOIN (\r\n	                SELECT\r\n		                COUNT (t11.TASKID) FBNum,\r\n		                t11.TASKID TASKID3	                    FROM\r\n		                (\r\n			                SELECT\r\n				                FB_TIME,\r\n				                TASKID\r\n			                FROM\r\n				                PATROL_FBRESULTS\r\n			                GROUP BY\r\n				                PATROL_FBRESULTS.FB_TIME,\r\n				                PATROL_FBRESULTS.TASKID\r\n		                ) t11\r\n	                GROUP BY\r\n		                t11.TASKID\r\n                ) t23 ON t21.TASK_ID = t23.TASKID3";
            string errMsg = "";
            // totalNum counts the unpaged query, so it is the full match count whichever page is
            // returned.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlText,out errMsg);
            if (pageIndex > 0 && pageSize > 0)
            {
                // Page bounds are 1-based row numbers: page 2 of size 20 gives startNum 21 and
                // endNum 41, passed to GetPagedQuerySql2 with PLAN_CREATETIME as the ordering
                // column.
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * (pageIndex) + 1;
                sqlText = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlText, "PLAN_CREATETIME", startNum, endNum, true);
            }
            return DatabaseHelper.Instance.ExecuteDataTable(sqlText, out errMsg);
        }

        /// <summary>
        /// 导出巡检任务
        /// </summary>
        /// <returns>导出excel的路径</returns>
        public string ExportPlanTaskUnits2(
            string startTime,
            string endTime,
            string department,
            string userID,
            string planTypeID)
        {
            int totalCount = 0;
            string statusCode = "";
            string errMsg = "";
            // Reuses the list logic with page 1 and size 10000, so the export holds at most 10000
            // units; the status outputs are not checked.
            List<TaskInfo> unitInfo = GetPlanTaskUnits2(startTime,
                endTime,
                department,
                userID,
                planTypeID,
                "1", "10000", "","desc",out totalCount,
                out statusCode,
                out errMsg);
            DataTable feedInfo = new DataTable();
            feedInfo.Columns.Add("序号");
            feedInfo.Columns.Add("巡检类别");
            feedInfo.Columns.Add("计划名称");
            feedInfo.Columns.Add("任务名称");
            feedInfo.Columns.Add("巡检员");
            feedInfo.Columns.Add("执行时间");
            feedInfo.Columns.Add("结束时间");
            feedInfo.Columns.Add("关键设备数目");
            feedInfo.Columns.Add("查看状态");
            feedInfo.Columns.Add("任务状态");
            feedInfo.Columns.Add("到位状况");
            feedInfo.Columns.Add("反馈状况");
            string xlsPath = "";
            string docPath = "";
            for (int i = 0; i < unitInfo.Count; i++)
            {
                TaskInfo pt = unitInfo[i];
                DataRow row = feedInfo.NewRow();
                // Row numbers start at 1 and follow the order of the list.
                row["序号"] = i + 1;
                row["巡检类别"] = pt.planType;
                row["计划名称"] = pt.planName;
                row["任务名称"] = pt.taskName;
                row["巡检员"] = pt.patroler;
                row["执行时间"] = pt.startTime;
                row["结束时间"] = pt.endTime;
                row["关键设备数目"] = pt.keyEquipCount;
                // Read state maps "1" to 已查看 and anything else to 未查看.
                row["查看状态"] = pt.readState == "1" ? "已查看" : "未查看";
                row["任务状态"] = pt.taskState;
                row["到位状况"] = pt.arriveState;
                row["反馈状况"] = pt.isFB;
                feedInfo.Rows.Add(row);
            }
            // A trailing row with only the last column filled reports how many units were
            // exported.
            DataRow row2 = feedInfo.NewRow();
            row2["反馈状况"] = "总计" + unitInfo.Count + "条记录";
            feedInfo.Rows.Add(row2);
            return CitySupport.ExportOper.Export2Excel(feedInfo, "巡检任务", out xlsPath, out docPath);
        }

        /// <summary>
        /// getSubstringTotal
        /// </summary>
        /// <param name="arrValue">arrValue</param>
        /// <returns>int类型结果</returns>
        public int GetSubstringTotal(string[] arrValue)
        {
            int res = 0;
            try
            {
                // Adds the elements as integers: ["1","0","1"] gives 2. The first element that is
                // not a number stops the sum and what was added so far is returned, so [""] from
                // an empty flag string gives 0 and ["1","x","1"] gives 1.
                foreach (string item in arrValue)
                {
                    res += Convert.ToInt32(item);
                }
            }
            catch (Exception)
            {
            }
            return res;
        }

        /// <summary>
        /// getPipeLen
        /// </summary>
        /// <param name="ring">ring</param>
        /// <returns>double类型结果</returns>
        public double GetPipeLen(string ring)
        {
            double dRes = 0;
            try
            {
                // ring is a '-'-separated list of x,y points and the result sums the straight
                // distances between consecutive points, e.g. "0,0-3,4-3,8" gives 5 + 4 = 9. A
                // malformed point ends the sum at what was added so far, and a single point or an
                // empty string gives 0.
                string[] arrPos = ring.Split('-');
                for (int i = 0; i < arrPos.Length - 1; i++)
                {
                    string[] arrItem1 = arrPos[i].Split(',');
                    string[] arrItem2 = arrPos[i + 1].Split(',');
                    double dx1 = Convert.ToDouble(arrItem1[0]);
                    double dy1 = Convert.ToDouble(arrItem1[1]);
                    double dx2 = Convert.ToDouble(arrItem2[0]);
                    double dy2 = Convert.ToDouble(arrItem2[1]);
                    double dp = Math.Sqrt((dx1 - dx2) * (dx1 - dx2) + (dy1 - dy2) * (dy1 - dy2));
                    dRes += dp;
                }
            }
            catch (Exception)
            {
            }
            return dRes;
        }

        /// <summary>
        /// getFeedBackStruct
        /// </summary>
        /// <param name="planTypeID">PlanTypeID</param>
        /// <returns>dataTable类型结果</returns>
        public DataTable GetFeedBackStruct(string planTypeID)
        {
            string[] extraInfo = null;
            string userMgisIDField = "";
            try
            {
                // AppSettings returns null for a missing key and the Split on null throws, so the
                // catch leaves extraInfo null and no extra columns are added.
                extraInfo = System.Configuration.ConfigurationManager.AppSettings["PatrolFBInfoField"].Split(new char[1] { ',' });
            }
            catch (Exception)
            {
            }
            try
            {
                userMgisIDField = System.Configuration.ConfigurationManager.AppSettings["MapGISIdentifyField"];
            }
            catch (Exception)
            {
            }
            // The identifying field defaults to 编号 when the setting is absent or blank;
            // JoinGISResult applies the same default.
            if (string.IsNullOrWhiteSpace(userMgisIDField))
            {
                userMgisIDField = "编号";
            }
            string msg = "";
            // Items come ordered by FB_GROUP first, which keeps each group's columns contiguous
            // for the header builder in GetTaskUnitFeedBackDetail.
            string fbQuery = string.Format("select * from PATROL_FBBASEINFO where PLANTYPEID = {0} order by FB_GROUP,ID,ORDERID asc", FilterSqlIds(planTypeID));
            DataTable fbInfo = Robot.DatabaseHelper.Instance.ExecuteDataTable(fbQuery, out msg);
            if (fbInfo == null)
            {
                return null;
            }
            // Builds a table whose columns are the feedback display columns and whose three rows
            // describe them: widths, types and groups. It holds no feedback data; GetFeedBackList
            // clones it to get an empty table with the same columns.
            DataTable temp = new DataTable();
            temp.Columns.Add("FBID");
            temp.Columns.Add("TaskID");
            temp.Columns.Add("反馈时间");
            // Layer name and identifying-field columns are added only when the plan type's parent
            // id is 3; JoinFBResult and JoinGISResult write into those columns when they exist.
            int pType = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("SELECT PID FROM PATROL_PLANTYPE WHERE ID=" + FilterSqlIds(planTypeID), ref msg));
            if (pType == 3)
            {
                temp.Columns.Add("图层名称");
                temp.Columns.Add(userMgisIDField);
            }
            if (extraInfo != null)
            {
                // DataTable throws when a column name repeats; the catch lets a repeated extra
                // field be ignored while the rest are still added.
                foreach (string item in extraInfo)
                {
                    try
                    {
                        temp.Columns.Add(item);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Every non-blank FB_DESC becomes a column named after it; feedback values are later
            // matched to their column by this description.
            for (int i = 0; i < fbInfo.Rows.Count; i++)
            {
                string column = fbInfo.Rows[i]["FB_DESC"].ToString();
                if (!string.IsNullOrWhiteSpace(column))
                {
                    temp.Columns.Add(column);
                }
            }
            // Row 0 sets a width by header length: 3 characters get 70, 5 get 90, 7 get 110 and 8
            // or more get 140.
            DataRow row = temp.NewRow();
            for (int i = 0; i < temp.Columns.Count; i++)
            {
                string txt = temp.Columns[i].ToString();
                if (!string.IsNullOrWhiteSpace(txt))
                {
                    if (txt.Length < 4)
                    {
                        row[txt] = 70;
                    }
                    else if (txt.Length < 6)
                    {
                        row[txt] = 90;
                    }
                    else if (txt.Length < 8)
                    {
                        row[txt] = 110;
                    }
                    else
                    {
                        row[txt] = 140;
                    }
                }
            }
            // FBID and TaskID get width "0", the hidden marker GetTaskUnitFeedBackDetail tests,
            // and the feedback time is widened to 200.
            row["FBID"] = "0";
            row["TaskID"] = "0";
            row["反馈时间"] = "200";
            if (pType == 3)
            {
                row["图层名称"] = "100";
                row[userMgisIDField] = "100";
            }
            temp.Rows.Add(row);
            // Row 1 defaults every column to Text, then each feedback item's FB_TYPE overrides its
            // own column.
            row = temp.NewRow();
            for (int i = 0; i < temp.Columns.Count; i++)
            {
                string txt = temp.Columns[i].ToString();
                row[txt] = "Text";
            }
            for (int i = 0; i < fbInfo.Rows.Count; i++)
            {
                string column = fbInfo.Rows[i]["FB_DESC"].ToString();
                if (!string.IsNullOrEmpty(column))
                {
                    row[column] = fbInfo.Rows[i]["FB_TYPE"].ToString();
                }
            }
            temp.Rows.Add(row);
            // Row 2 gives only feedback items a group; all other columns stay null and count as
            // ungrouped.
            row = temp.NewRow();
            for (int i = 0; i < fbInfo.Rows.Count; i++)
            {
                string column = fbInfo.Rows[i]["FB_DESC"].ToString();
                if (!string.IsNullOrWhiteSpace(column))
                {
                    row[column] = fbInfo.Rows[i]["FB_GROUP"].ToString();
                }
            }
            temp.Rows.Add(row);
            return temp;
        }

        /// <summary>
        /// getFeedBackList
        /// </summary>
        /// <param name="PlanTypeID">PlanTypeID</param>
        /// <param name="TaskID">TaskID</param>
        /// <param name="pageNumber">pageNumber</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="total">total</param>
        /// <returns>dataTable类型结果</returns>
        public DataTable GetFeedBackList(string PlanTypeID, string TaskID, int pageNumber, int pageSize, out int total)
        {
            total = 0;
            string msg = "";
            DataTable temp = GetFeedBackStruct(PlanTypeID);
            if (temp == null)
            {
                return null;
            }
            DataTable result = new DataTable();
            // Clone copies the columns without the three description rows, so result starts empty.
            result = temp.Clone();
            // dtNum has one row per feedback submission, a distinct FB_TIME of the task, newest
            // first, with NUM items each; total counts submissions, and a task with none returns
            // null.
            string sqlQuery = "SELECT COUNT(FB_TIME) as NUM,FB_TIME,TASKID FROM PATROL_FBRESULTS where TaskID={0} group by FB_TIME,TASKID order by FB_TIME desc";
            sqlQuery = string.Format(sqlQuery, FilterSqlIds(TaskID));
            DataTable dtNum = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlQuery, out msg);
            if (dtNum == null || dtNum.Rows.Count == 0)
            {
                return null;
            }
            total = dtNum.Rows.Count;
            sqlQuery = "SELECT FB_RESULTID, TASKID, FB_TIME, FB_DESC, FB_VALUE, FB_IMAGE FROM PATROL_FBRESULTS where TaskID ={0} ";
            sqlQuery = string.Format(sqlQuery, FilterSqlIds(TaskID));
            int top = 0;
            int before = 0;
            // before sums the items of submissions on earlier pages and top those on this page:
            // with NUM values 3, 1, 2, 4, page 2 of size 2 gives before 4 and top 6.
            for (int i = 0; i < (pageNumber - 1) * pageSize && i < total; i++)
            {
                if (!string.IsNullOrEmpty(dtNum.Rows[i]["NUM"].ToString()))
                {
                    before += Convert.ToInt32(dtNum.Rows[i]["NUM"]);
                }
            }
            for (int i = (pageNumber - 1) * pageSize; i < pageNumber * pageSize && i < total; i++)
            {
                if (!string.IsNullOrEmpty(dtNum.Rows[i]["NUM"].ToString()))
                {
                    top += Convert.ToInt32(dtNum.Rows[i]["NUM"]);
                }
            }
            // Item counts, not submission counts, are passed with FB_RESULTID and FB_TIME;
            // JoinFBResult then expects the returned rows to hold this page's submissions in dtNum
            // order.
            sqlQuery = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql(sqlQuery, "FB_RESULTID", "FB_TIME", top, before, true);
            DataTable dtData = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlQuery, out msg);
            if (dtData == null)
            {
                return null;
            }
            JoinFBResult(result, dtData, dtNum, temp, total, pageNumber, pageSize);
            // GIS attributes are merged only when the PatrolFBInfoField setting is present and
            // non-blank.
            string extractField = System.Configuration.ConfigurationManager.AppSettings["PatrolFBInfoField"];
            if (!string.IsNullOrWhiteSpace(extractField))
            {
                JoinGISResult(result);
            }
            return result;
        }

        /// <summary>
        /// joinFBResult
        /// </summary>
        /// <param name="result">result</param>
        /// <param name="dtData">dtData</param>
        /// <param name="dtNum">dtNum</param>
        /// <param name="dtFbInfo">dtFbInfo</param>
        /// <param name="total">total</param>
        /// <param name="pageNumber">pageNumber</param>
        /// <param name="pageSize">pageSize</param>
        public void JoinFBResult(DataTable result, DataTable dtData, DataTable dtNum, DataTable dtFbInfo, int total, int pageNumber, int pageSize)
        {

            // kk is the index in dtData of the current submission's first item; after each
            // submission it moves on by that submission's NUM, e.g. counts 2 and 4 cover rows 0-1
            // and then 2-5.
            int kk = 0;
            //循环任务
            for (int i = (pageNumber - 1) * pageSize; i < pageNumber * pageSize && i < total; i++)
            {
                // NUM comes from COUNT over a group, so every submission has at least one item.
                int iNum = Convert.ToInt32(dtNum.Rows[i]["NUM"].ToString()); ;//每个任务反馈数量
                if (iNum >= 1)
                {
                    // Each submission becomes one result row, and its items fill that row's
                    // columns.
                    DataRow newrow = result.NewRow();
                    //循环反馈的每一条信息
                    for (int j = kk; j < iNum + kk; j++)
                    {
                        try
                        {
                            // The id, task and time columns are filled from the submission's first
                            // item only.
                            if (j == kk)
                            {
                                try
                                {
                                    if (result.Columns.Contains("FBID"))
                                    {
                                        newrow["FBID"] = dtData.Rows[j]["FB_RESULTID"];
                                    }
                                    if (result.Columns.Contains("TaskID"))
                                    {
                                        newrow["TaskID"] = dtData.Rows[j]["TASKID"].ToString();
                                    }
                                    if (result.Columns.Contains("反馈时间"))
                                    {
                                        newrow["反馈时间"] = dtData.Rows[j]["FB_TIME"].ToString();
                                    }
                                }
                                catch (Exception)
                                {

                                }

                            }
                            //判断反馈项描述
                            string strKey = dtData.Rows[j]["FB_DESC"].ToString();
                            string strValue = dtData.Rows[j]["FB_VALUE"].ToString();
                            // FB_DESC normally names the target column; three reserved keys carry
                            // layer, entity code and position instead and are stored only when
                            // result has the matching column. The continue statements here move on
                            // to the next item of the submission.
                            switch (strKey)
                            {
                                case "EQUIPTYPE":
                                    if (!result.Columns.Contains("图层名称"))
                                    {
                                        continue;
                                    }
                                    newrow["图层名称"] = strValue;
                                    break;
                                case "EQUIPENTITY":
                                    if (!result.Columns.Contains("编号"))
                                    {
                                        continue;
                                    }
                                    newrow["编号"] = strValue;
                                    break;
                                case "POSITION":
                                    if (!result.Columns.Contains("坐标"))
                                    {
                                        continue;
                                    }
                                    newrow["坐标"] = strValue;
                                    break;
                                default:
                                    // An item whose value is the text FB_IMAGE carries a picture
                                    // in its FB_IMAGE blob; when the blob is non-empty its
                                    // FB_RESULTID is stored in the image column, the last one if
                                    // several exist, and GetTaskUnitFeedBackDetail turns it into a
                                    // link.
                                    if (strValue == "FB_IMAGE")
                                    {
                                        try
                                        {
                                            if (dtData.Columns.Contains("FB_IMAGE"))
                                            {
                                                if (((byte[])dtData.Rows[j]["FB_IMAGE"]).Length != 0)
                                                {
                                                    string imgName = "";
                                                    for (int k = 0; k < dtFbInfo.Columns.Count; k++)
                                                    {
                                                        if (dtFbInfo.Rows[1][k].ToString() == "image")
                                                        {
                                                            imgName = dtFbInfo.Columns[k].ToString();
                                                        }
                                                    }
                                                    if (!string.IsNullOrWhiteSpace(imgName))
                                                    {
                                                        newrow[imgName] = dtData.Rows[j]["FB_RESULTID"];
                                                    }
                                                }
                                            }
                                            continue;
                                        }
                                        catch (Exception)
                                        {
                                            continue;
                                        }
                                    }
                                    // The type row decides formatting: a bool item shows 是 for "1"
                                    // and 否 for anything else. An FB_DESC missing from the
                                    // structure throws, and the surrounding catch turns that into
                                    // skipping the item.
                                    if (dtFbInfo.Rows[1][strKey].ToString().ToLower() == "bool")
                                    {
                                        if (strValue == "1")
                                        {
                                            newrow[strKey] = "是";
                                        }
                                        else
                                        {
                                            newrow[strKey] = "否";
                                        }
                                    }
                                    else
                                    {
                                        newrow[strKey] = strValue;
                                    }
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                        }

                    }
                    // kk advances even when some items failed, which keeps the next submission
                    // aligned with its rows.
                    kk += iNum;
                    result.Rows.Add(newrow);
                }
            }
        }

        /// <summary>
        /// joinGISResult
        /// </summary>
        /// <param name="result">result</param>
        public void JoinGISResult(DataTable result)
        {
            // Fills result rows with attributes from the GIS layers: rows are grouped by layer
            // name and identifying code, one query per layer fetches all its codes, and each
            // returned feature's columns are copied into every matching row.
            string userMgisIDField = "";
            userMgisIDField = System.Configuration.ConfigurationManager.AppSettings["MapGISIdentifyField"];
            if (string.IsNullOrWhiteSpace(userMgisIDField))
            {
                userMgisIDField = "编号";
            }
            //记录每个图层编号对应的总行数
            Dictionary<MapGISDataId, List<int>> layerCodeIndex = new Dictionary<MapGISDataId, List<int>>();
            //存储需要从MapGIS里面查询的数据
            Dictionary<string, List<string>> layerCode = new Dictionary<string, List<string>>();
            // Rows without a layer name or code are skipped; when result lacks the layer column,
            // every row throws on that lookup and is skipped through the catch.
            for (int i = 0; i < result.Rows.Count; i++)
            {
                try
                {
                    string strLayerName = result.Rows[i]["图层名称"].ToString();
                    string strCode = result.Rows[i][userMgisIDField].ToString();
                    MapGISDataId mdi = new MapGISDataId();
                    if (string.IsNullOrEmpty(strLayerName) || string.IsNullOrEmpty(strCode))
                    {
                        continue;
                    }
                    mdi.strLayer = strLayerName;
                    mdi.strCode = strCode;
                    // layerCodeIndex maps each layer and code pair to the rows using it, e.g. two
                    // submissions for the same feature at rows 0 and 3 give [0, 3].
                    if (!layerCodeIndex.ContainsKey(mdi))
                    {
                        List<int> tempRow = new List<int>();
                        tempRow.Add(i);
                        layerCodeIndex.Add(mdi, tempRow);
                    }
                    else
                    {
                        layerCodeIndex[mdi].Add(i);
                    }
                    // layerCode collects the codes per layer, one entry per row, so a code can
                    // appear more than once in the filter.
                    if (!layerCode.ContainsKey(strLayerName))
                    {
                        List<string> tempCode = new List<string>();
                        tempCode.Add(strCode);
                        layerCode.Add(strLayerName, tempCode);
                    }
                    else
                    {
                        layerCode[strLayerName].Add(strCode);
                    }
                }
                catch (Exception)
                {
                }

            }
            foreach (KeyValuePair<string, List<string>> item in layerCode)
            {
                string filter = "";
                string layerName = item.Key;
                List<string> codeInfo = item.Value;
                for (int i = 0; i < codeInfo.Count(); i++)
                {
                    if (i != 0)
                    {
                        filter += " or ";
                    }
                    // The filter ORs equality tests on the identifying field, e.g. 编号='A1' or
                    // 编号='B2'.
                    filter += userMgisIDField + "='" + codeInfo[i] + "'";
                }
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    DataTable dt = MapGisDBOper.Select(layerName, filter);
                    if (dt != null)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            try
                            {
                                string code = dt.Rows[i][userMgisIDField].ToString();
                                MapGISDataId mdi = new MapGISDataId();
                                mdi.strLayer = layerName;
                                mdi.strCode = code;
                                // Features whose code matches no row are skipped.
                                if (!layerCodeIndex.ContainsKey(mdi))
                                {
                                    continue;
                                }
                                List<int> rows = layerCodeIndex[mdi];
                                for (int j = 0; j < dt.Columns.Count; j++)
                                {
                                    try
                                    {
                                        string column = dt.Columns[j].ToString();
                                        foreach (int k in rows)
                                        {
                                            // Only columns that already exist in result are
                                            // written, so the feature's other attributes are
                                            // dropped.
                                            if (result.Columns.Contains(column))
                                            {
                                                result.Rows[k][column] = dt.Rows[i][j].ToString();
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                }

            }
        }

        /// <summary>
        /// 获取这一次反馈的反馈照片路径
        /// </summary>
        /// <param name="fbID">反馈ID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>反馈照片路径集合</returns>
        public List<string> GetPicturePath(string fbID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            string path = "";
            string pathRes = "";
            string relativeDir = @"\BufFile\OutFiles\DownLoadFiles\";
            List<string> picPaths = new List<string>();
            if (string.IsNullOrWhiteSpace(fbID))
            {
                statusCode = "EX31001";
                errMsg = "错误的反馈id";
                return picPaths;
            }
            // One feedback result id selects its stored picture archive.
            string query = string.Format("select FB_IMAGE from PATROL_FBRESULTS where FB_RESULTID = {0}", FilterSqlIds(fbID));
            DataTable tempTable = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg);
            if (tempTable == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "查询反馈照片信息失败";
                return picPaths;
            }
            // Each non-blank blob is unpacked by ZipOper into DownPic under the application's
            // parent folder; pathRes keeps the comma list of file names from the last row
            // processed.
            for (int i = 0; i < tempTable.Rows.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(tempTable.Rows[i][0].ToString()))
                {
                    byte[] data = (byte[])tempTable.Rows[i][0];
                    // Both '\' and '/' are accepted as separators when finding the parent of the
                    // base directory.
                    int idx = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/').LastIndexOfAny(new[] { '\\', '/' });
                    string pbfPath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, idx);
                    path = pbfPath + @"\BufFile\OutFiles\DownLoadFiles\DownPic\";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    ZipOper zip = new ZipOper();
                    pathRes = zip.ZipToFile(zip.GetByteToZip(data, pbfPath + relativeDir), path, data.Length);
                }
            }
            // Each name becomes a path relative to the application parent, under
            // \BufFile\OutFiles\DownLoadFiles\DownPic\; blank entries from the split, such as the
            // one an empty pathRes produces, are removed, so no pictures gives an empty list.
            picPaths = pathRes.Split(',').ToList();
            for (int i = 0; i < picPaths.Count(); i++)
            {
                if (!string.IsNullOrWhiteSpace(picPaths[i]))
                {
                    picPaths[i] = relativeDir + "DownPic\\" + picPaths[i];
                }
                else
                {
                    picPaths.RemoveAt(i);
                    i--;
                }

            }
            return picPaths;
        }

        /// <summary>
        /// 导出巡检任务
        /// </summary>
        /// <returns>导出excel的路径</returns>
        public string ExportPatrolTasks(
            string planClass,
            string depart,
            string patroler,
            string feedBack,
            string startCreateTime,
            string endCreateTime,
            out string statusCode,
            out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // Selects all live task units with plan, flow, case, state and type names; v1 resolves
            // the plan's child type to planClass and its parent to parentType, and only
            // LANDFLOWGLOB rows with no PRESTEP and 现状标志 0 are kept.
            string query = @"select t1.TASK_ID,t1.PLANFLOWID,t1.USERID,t1.TASKSTART,t1.TASKEND,t1.ISARRIVE,t1.ISFEEDBACK,t1.ISREAD,t1.TASKSTATE,
                            t2.PLANNAME,t2.PLAN_CREATETIME,
                            t3.CASENO,t3.PATROLMANNAME,t3.ASSIGN_TIME,
                            t4.案件名称,t6.TYPENAME,t5.EQUIP_POS,
                            v1.planClass,v1.PLANTYPE as parentType,
                            lob.承办意见
                            from PATROL_TASKUNIT t1
                            left join USERSTATETYPE t6 on t1.TASKSTATE = t6.TYPEID,
                            PATROL_PLANTBL  t2
                            left join PATROL_EQUIPS t5 on t2.EQUIP_ENTITYIDS = t5.ID
                            left join PATROL_EQUIPS x1 on t2.PIPE_ENTITYIDS = x1.ID
                            left join (select p2.ID,p1.PLANTYPE,p2.PLANTYPE as planClass from PATROL_PLANTYPE p1 left join PATROL_PLANTYPE p2  on p1.ID=p2.PID 
                            where (p1.EXIST=1 or p1.EXIST is null) and p2.ID is not null) v1 on t2.PLANTYPEID=v1.ID,
                            PATROL_PLANFLOW t3
                            left join LANDFLOWGLOB lob on t3.CASENO=lob.案件编号,
                            FLOW_CASEINFO   t4
                            where t1.PLANFLOWID = t3.ID
                            and t3.PLAN_ID = t2.ID
                            and t3.CASENO =t4.案件编号
                            and (t1.TASKSTATE <> -2 or t1.TASKSTATE is null)
                            and (t1.USERID in (select 用户ID from FLOW_USERS))
                            and lob.PRESTEP is null 
                            and lob.现状标志=0";

            if (!string.IsNullOrWhiteSpace(planClass))
            {
                query += string.Format(" and t2.PLANTYPEID ={0}", FilterSqlIds(planClass));
            }

            if (!string.IsNullOrWhiteSpace(depart))
            {
                query += string.Format(" and t1.USERID in (select t1.用户ID from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 and t2.机构ID ={0})", FilterSqlIds(depart));
            }

            if (!string.IsNullOrWhiteSpace(patroler))
            {
                query += string.Format(" and t1.USERID ={0}", FilterSqlIds(patroler));
            }

            // The feedback filter works as in GetPatrolTasks, but the date bounds here apply to
            // TASKSTART instead of TASKEND.
            if (!string.IsNullOrWhiteSpace(feedBack))
            { 
                query += feedBack == "1" ? " and t1.IsFeedBack like '%1%'" : " and t1.IsFeedBack is not null and t1.IsFeedBack not in( select IsFeedBack  from PATROL_TASKUNIT where IsFeedBack like '%1%')";
            }

            if (!string.IsNullOrWhiteSpace(startCreateTime))
            {
                query += string.Format(" and t1.TASKSTART >='{0}'", EscapeSqlText(startCreateTime));
            }

            if (!string.IsNullOrWhiteSpace(endCreateTime))
            {
                DateTime dt_end = new DateTime();
                if (DateTime.TryParse(endCreateTime, out dt_end))
                {
                    // The end date is parsed and reformatted, and an unparsable end date adds no
                    // bound.
                    query += string.Format(" and (t1.TASKSTART <='{0}')", DBTool.ToDateString(dt_end));
                }
            }
            // Newest assignments come first in the export.
            query += " order by t3.ASSIGN_TIME desc";
            DataTable tasks = DatabaseHelper.Instance.ExecuteDataTable(query,out errMsg);
            // A query failure returns an empty path with EX31002.
            if (tasks == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "获取巡检任务的操作失败，原因是：" + errMsg;
                return "";
            }
            // The column names are the spreadsheet headers and the keys PatrolTaskDataConvert
            // writes to.
            DataTable feedInfo = new DataTable();
            feedInfo.Columns.Add("序号");
            feedInfo.Columns.Add("计划名称");
            feedInfo.Columns.Add("任务名称");
            feedInfo.Columns.Add("任务明细");
            feedInfo.Columns.Add("开始时间");
            feedInfo.Columns.Add("结束时间");
            feedInfo.Columns.Add("巡检人员");
            feedInfo.Columns.Add("分派时间");
            feedInfo.Columns.Add("巡检类别");
            feedInfo.Columns.Add("关键设备数目");
            feedInfo.Columns.Add("查看状态");
            feedInfo.Columns.Add("任务状态");
            feedInfo.Columns.Add("任务描述");
            feedInfo.Columns.Add("到位状况");
            feedInfo.Columns.Add("反馈状况");
            return PatrolTaskDataConvert(tasks, feedInfo, out statusCode, out errMsg);
        }

        /// <summary>
        /// patrolTaskDataConvert
        /// </summary>
        /// <param name="dtIn">dtIn</param>
        /// <param name="dtOut">dtOut</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>string类型结果</returns>
        public string PatrolTaskDataConvert(DataTable dtIn, DataTable dtOut, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "";
            // Converts each task unit row into a spreadsheet row, computing detail names and
            // arrival or feedback summaries as GetPlanTaskUnits does, then appends a total row and
            // hands the table to the export helper, whose status outputs become this method's.
            Dictionary<string, int> dateTimes = new Dictionary<string, int>();
            for (int i = 0; i < dtIn.Rows.Count; i++)
            {
                DataRow row = dtIn.Rows[i];
                DataRow fbCon = dtOut.NewRow();
                fbCon["序号"] = i + 1;
                fbCon["计划名称"] = row["PLANNAME"].ToString();
                fbCon["任务名称"] = row["案件名称"].ToString();
                fbCon["开始时间"] = DBTool.ToDateString(row["TASKSTART"]);
                fbCon["结束时间"] = DBTool.ToDateString(row["TASKEND"]);
                fbCon["巡检人员"] = DBTool.ToDateString(row["PATROLMANNAME"]);
                fbCon["分派时间"] = DBTool.ToDateString(row["ASSIGN_TIME"]);
                fbCon["巡检类别"] = row["planClass"].ToString();
                fbCon["任务描述"] = row["承办意见"].ToString();
                // The suffix counter is keyed by plan flow and start date, e.g. "12/" plus the
                // date, so the second unit of flow 12 on one day gets the detail name case-date-2
                // while another flow's first unit that day gets none.
                string querykey = DBTool.ToString(row["PLANFLOWID"]) + "/" + Convert.ToDateTime(row["TASKSTART"]).ToString("yyyy-MM-dd");
                if (dateTimes.Keys.Contains(querykey))
                {
                    dateTimes[querykey]++;
                }
                else
                {
                    dateTimes.Add(querykey,1);
                }
                fbCon["任务明细"] = row["案件名称"].ToString() + "-" + Convert.ToDateTime(row["TASKSTART"]).ToString("yyyy-MM-dd");
                if (dateTimes[querykey] > 1)
                {
                    fbCon["任务明细"] = fbCon["任务明细"].ToString() + "-" + dateTimes[querykey];
                }

                string parentType = row["parentType"].ToString();
                TaskInfo task = new TaskInfo();
                string fbNum = "0";
                // Arrival ratio for the equipment, path and area types; unlike GetPlanTaskUnits
                // the feedback ratio is kept for all three types.
                if (parentType == "设备巡检" || parentType == "路径巡检" || parentType == "区域巡检")
                {
                    string[] arrIsArrive = DBTool.ToString(row["ISARRIVE"]).Split(',');
                    string[] arrIsFeedBack = DBTool.ToString(row["ISFEEDBACK"]).Split(',');
                    int total = GetSubstringTotal(arrIsArrive);
                    int count = arrIsArrive.Length;
                    task.keyPoint = count.ToString();
                    task.keyEquipCount = count.ToString();
                    task.arriveCount = total.ToString();
                    task.arriveState = total + "/" + count;
                    if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["ISFEEDBACK"])))
                    {
                        total = GetSubstringTotal(arrIsFeedBack);
                        count = arrIsArrive.Length;
                        task.isFebed = total.ToString();
                        task.isFB = total + "/" + count;
                    }
                    else
                    {
                        task.isFebed = "0";
                        task.isFB = "-";
                    }

                }
                //管线巡检
                if (parentType == "管线巡检")
                {
                    task.keyEquipCount = "-";
                    task.keyPoint = "-";
                    task.arriveCount = "-";
                    task.arriveState = "-";
                    task.isFebed = fbNum;
                    task.isFB = fbNum;
                    try
                    {
                        string[] arrIsArrive = DBTool.ToString(row["ISARRIVE"]).Split(',');
                        if (dtIn.Columns.Contains("PIPE_POS"))
                        {
                            string[] arrPipePos = DBTool.ToString(row["PIPE_POS"]).Replace("|", "*").Split('*');
                            double dFinish = 0;
                            double dTotal = 0;
                            for (int j = 0; j < arrIsArrive.Length; j++)
                            {
                                dTotal += GetPipeLen(arrPipePos[j]);
                                if (arrIsArrive[j] == "1")
                                {
                                    dFinish += GetPipeLen(arrPipePos[j]);
                                }
                            }
                            // One decimal place as in GetPlanTaskUnits: 4 of 9 length units give
                            // 44.4%.
                            string state = (Convert.ToInt32(dFinish / dTotal * 1000) / 10.0) + "%";
                            task.arriveState = state;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                fbCon["关键设备数目"] = task.keyEquipCount;
                // ISREAD "1" maps to 已阅读, anything else to 未阅读.
                fbCon["查看状态"] = row["ISREAD"].ToString() == "1" ? "已阅读" : "未阅读";
                fbCon["任务状态"] = string.IsNullOrWhiteSpace(row["TYPENAME"].ToString()) ? "正常" : row["TYPENAME"].ToString();
                fbCon["到位状况"] = task.arriveState;
                fbCon["反馈状况"] = task.isFB;
                dtOut.Rows.Add(fbCon);
            }
            DataRow row2 = dtOut.NewRow();
            // The total row counts the input units, excluding itself.
            row2["反馈状况"] = "总计" + dtIn.Rows.Count + "条记录";
            dtOut.Rows.Add(row2);
            return CitySupport.ExportOper.Export2Excel(dtOut, "巡检任务",out statusCode,out errMsg);
        }
    }
}
