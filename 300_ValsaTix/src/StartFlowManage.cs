/*
 * Builds trees of users that a workflow step can be handed over to, and adds a few SQL lookups
 * around cases and steps. The user choice comes from several sources: per-node limits read by
 * GetDeptRoleUnitConfig, project crew tables, role and department membership, or ID fields stored
 * on case records. The chosen IDs are joined into one comma string and passed to GetTreeData with
 * the target node's active ID. FilterTreeFromDt and MakeUserNodes then shape the rows into
 * first-level unit, second-level unit and user nodes. The CaseInfo passed in is shared and changed
 * on the way: its Filter fields are written from configuration before GetAllManInScdDispatch reads
 * them. Each query is built by string formatting, with values passed through SqlText; static
 * helpers create and hand over a case in one call, read node time limits and list current
 * handlers.
 */
using System;
using Robot;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Timers;

namespace ValsaTix
{
    /// <summary>
    /// Has no fields, so each method depends only on its arguments and the database, and any
    /// instance can serve any call.
    /// </summary>
    public class StartFlowManage
    {
        #region 热力通用移交树形结构

        // 生成开始节点的树
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable MakeStartHandOverTree(string userID, CaseInfo caseinfo)
        {
            // The root gets the node name as Text and the active ID as Value. Its children are the
            // unit nodes built from the chosen users.
            var rootNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            // Starts empty so that the role fallback below runs whenever no top-department limit
            // applies or that lookup finds nobody.
            var resultManList = new List<string>();

            // The out parameters are set to empty strings first. GetDeptRoleUnitConfig also resets
            // them, so a node with no configuration yields three empty strings, which means no
            // limit.
            string topDepartLimit = "", roleLimit = "", unitLimit = "";
            // 先从配置文件里面取相关的单位、部门限制
            GetDeptRoleUnitConfig(caseinfo.flowName, caseinfo.activeName, out topDepartLimit, out roleLimit, out unitLimit);
            
            // Only a top department the caller left empty is filled from configuration, so a value
            // set on caseinfo beforehand wins. The role and unit limits below are always
            // overwritten.
            if (string.IsNullOrEmpty(caseinfo.FilterTopDepart))
                caseinfo.FilterTopDepart = topDepartLimit;

            caseinfo.FilterDefaultRole = roleLimit; caseinfo.FilterDefaultDepart = unitLimit;

            // 如果取到了限制生产调度部门，则所有在限制部门的生产调度人员
            if (!string.IsNullOrEmpty(caseinfo.FilterTopDepart))
                resultManList = GetAllManInScdDispatch(userID, caseinfo);

            // 如果没有 限制部门的情况，则选择所有在 指定角色中的人员
            if (!string.IsNullOrEmpty(caseinfo.FilterDefaultRole) && resultManList.Count < 1)
                resultManList = GetAllManInRoles(caseinfo.FilterDefaultRole);

            // This case replaces whatever list was built above rather than narrowing it.
            // GetStartSQUsers yields at most one ID: the INFO_PLAN_MANID of the project's newest
            // transport-gas record that has no case number yet.
            if (caseinfo.flowName == "送气" && caseinfo.activeName == "信息规划部审核")
            {
                resultManList = GetStartSQUsers(caseinfo.projectID, "INFO_PLAN_MANID").Select(t => t.ToString()).ToList();
            }

            // The users of "管线运行公司" are added to the list with duplicates removed. Then every user
            // whose group code contains the code of any of the four units in the list passed to
            // GetUsersInDepart is removed. Example: list {5,7} plus company users {7,9} gives
            // {5,7,9}; if 9 also sits in "非开挖", the result is {5,7}.
            if (caseinfo.flowName == "竣工验收综验" && caseinfo.activeName == "回填验收意见")
            {
                // 取到所有“管线运行公司”的管理员，然后追加到 resultManList
                var gxysUsers = GetDepartUsers("管线运行公司").Select(user => user.UserID.ToString()).ToList();
                // 把 以上部门的用户 追加到 resultManList
                resultManList = resultManList.Union(gxysUsers).ToList();

                var _gxysusers = GetUsersInDepart("无损检测单位,牺牲阳极施工,全防腐检测,非开挖").Select(user => user.UserID.ToString()).ToList();
                resultManList = resultManList.Where(t => !_gxysusers.Contains(t)).ToList(); 
            }

            // An empty list gives an empty string, and GetTreeData then applies no user filter. In
            // that case every user in a type-1 second-level group appears in the tree.
            var userStr = string.Join(",", resultManList);
            // Returns an empty string when the flow or node is not found. Each user Value in the
            // tree then becomes "/" followed by the user ID.
            var activeID = GetActiveIDByFlowInfo(caseinfo.flowName, caseinfo.activeName);
            // 获得用户集合后，查询得到结构化的用户数据列表
            var tableInfo = GetTreeData(userStr, activeID);

            // Here Value holds the active ID, while FilterNextHandOverTree and
            // FilterLastHandOverTree put the node name there.
            rootNode.Text = caseinfo.activeName;
            rootNode.Value = activeID;
            // 把子节点加入到根元素里
            rootNode.ChildNodes = FilterTreeFromDt(tableInfo).ToArray();

            return rootNode;
        }

        // 通过用户id得到结构化的树用户数据源
        // 最后返回的结构：
        // 一级单位 => 二级单位 => 人员信息
        public DataTable GetTreeData(string userIDs, string activeID = "15")
        {
            // Replaced by the query result below; the empty table is never returned.
            var retDt = new DataTable();

            // The 用户ID column is built as active ID, slash, user ID; for example, active "15" and
            // user 42 give "15/42", so each user node's Value names its target node. A first-level
            // unit is any level-1, type-1 group whose code is a prefix of the second-level group's
            // code. A user with several memberships produces one row per matching combination.
            var sql = @"SELECT
										'{0}' + '/' + cast(users.用户ID as varchar) as 用户ID,
										users.名称,
										users.工号,	
										firstGroups.名称 as 一级单位,
										firstGroups.编码 as 一级单位编码,
										secondGroups.机构ID as 二级单位ID,
										secondGroups.名称 as 二级单位,
										secondGroups.编码 as 二级单位编码,
										roleGroups.名称 as 角色,
										roleGroups.编码 as 角色编码
									FROM
										FLOW_USERS users
									LEFT JOIN FLOW_USER_ROLE roles ON users.用户ID = roles.用户ID
									LEFT JOIN FLOW_GROUPS secondGroups on secondGroups.机构ID = roles.机构ID
									left join (select * from FLOW_GROUPS where 级别 = 1 and 类型 = 1) firstGroups  on  LEFT(secondGroups.编码, len(firstGroups.编码)) = firstGroups.编码
									left join (select * from FLOW_GROUPS where 类型 = 2) roleGroups on roleGroups.机构ID = secondGroups.机构ID
									where secondGroups.类型 = 1";

            // The active ID fills the only placeholder before the user filter is appended. When
            // the caller omits it, the default "15" is used.
            sql = string.Format(sql, SqlText(activeID));

            if (!string.IsNullOrEmpty(userIDs))
            {
                // Each comma-separated ID is quoted separately; for example, "3,8" becomes
                // "'3','8'". A trailing comma adds an empty '' entry that matches nothing.
                userIDs = string.Join(",", userIDs.Split(',')
                    .Select(a => string.Format("'{0}'", SqlText(a))).ToList());
                sql += string.Format(" and users.用户ID in ( {0} )", userIDs);
            }

            retDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            return retDt;
        }

        // 根据表里面的内容过滤为完整的树
        public List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> FilterTreeFromDt(DataTable dt)
        {
            // A table with no rows skips both steps and returns an empty list.
            var ret = new List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();

            // 第一步，查找所有的一级单位
            if (dt.Rows.Count > 0)
            {
                // Distinct on the anonymous type compares name and code by value, so each
                // first-level unit gets one node. Rows whose first-level join found nothing yield
                // one node with null Text and Value.
                var firstGroupList = (from t in dt.AsEnumerable() select new
                {
                    groupName = t.Field<string>("一级单位"),
                    groupCode = t.Field<string>("一级单位编码")
                }).Distinct();

                // Every first-level node is created before any children are attached. The second
                // loop relies on the codes stored in Value.
                foreach (var firstOne in firstGroupList)
                {
                    var newNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
                    newNode.Text = firstOne.groupName;
                    newNode.Value = firstOne.groupCode;
                    newNode.Checked = false;

                    ret.Add(newNode);
                }

                // 输出到管理端的格式为
                // 一级单位 => 二级单位 => 用户列表

                // 第二步，把具体的二级单位做分类
                foreach (var firstNode in ret)
                {
                    // The unit code stored in Value is the key that selects this unit's rows.
                    var firstGrouCode = firstNode.Value;

                    // A second-level unit repeats once per user row, which is why Distinct is
                    // applied when iterating below.
                    var nList = (from t in dt.AsEnumerable()
                                 where t.Field<string>("一级单位编码") == firstGrouCode
                                 select new
                                 {
                                     groupName = t.Field<string>("二级单位"),
                                     groupCode = t.Field<string>("二级单位编码")
                                 });

                    // Collects this first-level unit's second-level nodes before they are assigned
                    // as an array.
                    var returnList = new List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();

                    // 提取出所有的 组名 、ID
                    foreach (var eachCode in nList.Distinct())
                    {
                        // Second-level nodes carry the unit name as Text and the unit code as
                        // Value; MakeUserNodes matches rows by that code.
                        var newNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
                        newNode.Text = eachCode.groupName;
                        newNode.Value = eachCode.groupCode;
                        newNode.Checked = false;

                        // Users are looked up across the whole table by the second-level code.
                        // Because first-level units are matched by code prefix, such a code falls
                        // under the first-level unit whose rows produced it.
                        newNode.ChildNodes = MakeUserNodes(dt, newNode).ToArray();

                        returnList.Add(newNode);
                    }

                    // Overwrites any children the node had; each first-level node is visited once.
                    firstNode.ChildNodes = returnList.ToArray();
                }
            }

            return ret;
        }


        /// <summary>
        /// Makes one leaf per table row whose second-level code equals the node's Value. Rows are
        /// not deduplicated, so duplicate rows for a user in that unit produce duplicate leaves.
        /// Each leaf's Value is the "active/user" string from GetTreeData.
        /// </summary>
        public List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> MakeUserNodes(DataTable dt, MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable sNode)
        {
            var ret = new List<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable>();

            // The parent node's Value must hold the second-level unit code, as set in
            // FilterTreeFromDt.
            var secondGroupCode = sNode.Value;

            var userList = (from t in dt.AsEnumerable()
                            where t.Field<string>("二级单位编码") == secondGroupCode
                            select new
                            {
                                userName = t.Field<string>("名称"),
                                userID = t.Field<string>("用户ID")
                            });

            foreach (var uInfo in userList)
            {
                // Leaves are created unchecked; the user name is shown and the composite ID is
                // kept as the value.
                var newNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
                newNode.Text = uInfo.userName; newNode.Value = uInfo.userID;
                newNode.Checked = false;

                ret.Add(newNode);
            }

            return ret;
        }
        #endregion


        /// <summary>
        /// Builds the tree for handing the current step to caseinfo.nextActiveName. The users who
        /// earlier handled that node in this case come first. Only when that tree is for "现场测绘" or
        /// is empty does it look the node up among the step's next actives and compute candidates
        /// through FilterNextHandOverTree. caseinfo.flowName and CaseNO are written here for the
        /// calls that follow.
        /// </summary>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable MakeHandOverTree(CaseInfo caseinfo)
        {
            var userID = caseinfo.userID;
            var projectID = caseinfo.projectID;
            var stepId = caseinfo.stepID;
            var direction = caseinfo.direction;

            var rootNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();


            // Gives the flow ID, case number, current active ID and ID used below.
            var stepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepId);

            // 通过caseStep找到当前活动
            var flowName = CityWorkFlow.Module.WorkFlowSupport.GetFlowNameByID(stepInfo.FlowID.ToString());
            var nextActives = CityWorkFlow.Module.WorkFlowSupport.GetNextActives(stepId);

            // These are written into the caller's object because FilterLastHandOverTree reads
            // flowName and CaseNO from it.
            caseinfo.flowName = flowName;
            caseinfo.CaseNO = stepInfo.CaseNo;

            // 1. 先取到上一节点的内容，加到移交树的第一个节点
            rootNode = FilterLastHandOverTree(caseinfo);
            // Returns the earlier-handler tree unless its node is "现场测绘" or it found no users, so
            // a known handler takes priority over configured candidates.
            if (rootNode.Text != "现场测绘" &&
                rootNode.Value != "现场测绘" && rootNode.ChildNodes.Length != 0)
                return rootNode;

            // 2. 找到要提交的节点
            var nextActive = nextActives.ToList().Find(nNode => nNode.Name == caseinfo.nextActiveName);
            if (nextActive != null)
            {
                // The ID is read but the candidate lookup below goes by node name only.
                var theActiveID = nextActive.ID;
                var theActiveName = nextActive.Name;

                // 移交方向为回退时
                // 需要查找回退的上一节点
                int ShowScdDispatchMan = 0;

                // For direction 0 the candidates are computed for the current step's own node
                // rather than the next one. The flag also makes GetAllManInScdDispatch widen its
                // result to colleagues in the same departments.
                if (direction == 0)
                {
                    var curActiveID = stepInfo.ActiveID;
                    theActiveName = CityWorkFlow.Module.WorkFlowSupport.GetFlowNodeInfoName(stepInfo.ActiveID);

                    ShowScdDispatchMan = 1;
                }

                // A fresh CaseInfo carries only the fields set here, so the caller's filters and
                // nextActiveName do not reach FilterNextHandOverTree.
                CaseInfo _ci = new CaseInfo();
                _ci.CaseNO = stepInfo.CaseNo;
                _ci.stepID = stepInfo.ID;

                _ci.userID = userID;
                _ci.projectID = projectID;
                _ci.flowName = flowName;
                _ci.activeName = theActiveName;
                _ci.ShowScdDispatchMan = ShowScdDispatchMan;
                // 1. 取生产调度部门，分配部门，移交部门，分配角色
                rootNode = FilterNextHandOverTree(_ci);

                return rootNode;
            }


            return rootNode;
        }

        /// <summary>
        /// Computes candidate handlers for caseinfo.activeName. It starts from the configured
        /// department, role and unit limits; several flow and node pairs then replace the list with
        /// IDs stored on the case's business records. The resulting tree is rooted at the node
        /// name, and its user values are prefixed with that node's active ID.
        /// </summary>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable FilterNextHandOverTree(CaseInfo caseinfo)
        {
            var rootNode = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            var rootNode2 = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();

            // 要返回的用户列表
            List<string> resultManList = new List<string>();

            var userID = caseinfo.userID;

            // Filled from the node's purview configuration. Unlike MakeStartHandOverTree, all
            // three filters are overwritten here, including any top department the caller set.
            string topDepartLimit = "", roleLimit = "", unitLimit = "";
            // 先从配置文件里面取相关的单位、部门限制
            GetDeptRoleUnitConfig(caseinfo.flowName, caseinfo.activeName, out topDepartLimit, out roleLimit, out unitLimit);

            // 取生产调度的部门
            caseinfo.FilterTopDepart = topDepartLimit;
            // 取限制的角色
            caseinfo.FilterDefaultRole = roleLimit;
            // 取部门
            caseinfo.FilterDefaultDepart = unitLimit;

            // 如果取到了限制生产调度部门，则所有在限制部门的生产调度人员
            if (!string.IsNullOrEmpty(caseinfo.FilterTopDepart))
                resultManList = GetAllManInScdDispatch(userID, caseinfo);

            // 如果没有 限制部门的情况，则选择所有在 指定角色中的人员
            // 对以上情况，如果在部门下没有查到角色人员的情况下，在角色下的角色去掉
            if (!string.IsNullOrEmpty(caseinfo.FilterDefaultRole) && resultManList.Count < 1)
            {
                // The role fallback returns everyone holding any of the configured roles. When a
                // unit limit exists, it is then narrowed to those users inside the configured top
                // departments and units.
                resultManList = GetAllManInRoles(caseinfo.FilterDefaultRole);

                if (!string.IsNullOrEmpty(caseinfo.FilterDefaultDepart) ||
                    !string.IsNullOrEmpty(caseinfo.FilterDefaultDepart))
                {
                    resultManList = GetAllManInDepts(resultManList, caseinfo.FilterTopDepart, caseinfo.FilterDefaultDepart);
                }
            }

            // Default candidate string. Each special case below replaces it completely instead of
            // merging with it.
            var userStr = string.Join(",", resultManList);

            #region 管网运维单位审核
            // 管网运维单位审核,只显示【管网运维单位】再选中里面的用户
            if (caseinfo.activeName == "管网运维单位审核" && caseinfo.flowName == "接气")
            {
                // 取管网运维人员
                var manList = GetJQUsers(caseinfo.CaseNO, "PIPE_OPRATE_MANID");
                // 只显示【管网运维单位】里面的人员
                userStr = string.Join(",", manList);
            }


            // Same lookup as above, reading the production-technology field of the receive-gas
            // task.
            if (caseinfo.activeName == "生产技术部审核" && caseinfo.flowName == "接气")
            {
                // 取生产技术人员
                var manList = GetJQUsers(caseinfo.CaseNO, "PRODUCE_TECH_MANID");
                userStr = string.Join(",", manList);
            }
            #endregion

            #region 送气相关
            // The transport-gas branches each read one ID column of the case's transport-gas task.
            // Each yields at most one user, taken directly as a user ID.
            if (caseinfo.activeName == "信息规划部审核" && caseinfo.flowName == "送气")
            {
                // 取信息规划部人员，管网运维部门，生产技术部的人员
                var users = GetSQUsers(caseinfo.CaseNO, "INFO_PLAN_MANID");
                // 要返回的用户列表
                userStr = string.Join(",", users);
            }

            // Same table and column as the "管网运维单位反馈" branch below; both nodes go to the
            // pipe-operation person recorded on the task.
            if (caseinfo.activeName == "管网运维单位审核" && caseinfo.flowName == "送气")
            {
                // 取信息规划部人员，管网运维部门，生产技术部的人员
                var users = GetSQUsers(caseinfo.CaseNO, "PIPE_OPRATE_MANID");
                // 要返回的用户列表
                userStr = string.Join(",", users);
            }

            if (caseinfo.activeName == "管网运维单位反馈" && caseinfo.flowName == "送气")
            {
                // 取信息规划部人员，管网运维部门，生产技术部的人员
                var users = GetSQUsers(caseinfo.CaseNO, "PIPE_OPRATE_MANID");
                // 要返回的用户列表
                userStr = string.Join(",", users);
            }

            if (caseinfo.activeName == "生产技术部审核" && caseinfo.flowName == "送气")
            {
                // 取信息规划部人员，管网运维部门，生产技术部的人员
                var users = GetSQUsers(caseinfo.CaseNO, "PRODUCE_TECH_MANID");
                // 要返回的用户列表
                userStr = string.Join(",", users);
            }

            // Reads LINE_OPRATE_MANID, a column that no other branch uses.
            if (caseinfo.activeName == "信息规划部管网联通" && caseinfo.flowName == "送气")
            {
                // 取信息规划部人员，管网运维部门，生产技术部的人员
                var users = GetSQUsers(caseinfo.CaseNO, "LINE_OPRATE_MANID");
                // 要返回的用户列表
                userStr = string.Join(",", users);
            }
            #endregion 送气相关

            // Candidates are everyone sharing a type-1 group with the user who undertakes the
            // current step.
            if (caseinfo.activeName == "现场测绘" && caseinfo.flowName == "测绘任务")
            {
                // 取步骤执行人的相同部门人员
                var sameDeptUsers = GetSameDeptUsersByCaseInfo(caseinfo);
                userStr = string.Join(",", sameDeptUsers);
            }

            #region 移交任务整改
            // 无损探伤-任务整改的移交任务是取 无损探伤第一步，分配任务的人员
            if (caseinfo.activeName == "任务整改" && caseinfo.flowName == "无损探伤")
            {
                // 任务第一步承办人员
                var tsUsers = GetTSUsers(caseinfo.CaseNO);
                // For "任务整改" in "无损探伤", the candidates are the LAUNCHMANID values of the case's
                // NDT records.
                userStr = string.Join(",", tsUsers);
            }

            if (caseinfo.activeName == "市场发展处确认" && caseinfo.flowName == "施工设计变更")
            {
                // 变更记录中的市场发展处人员
                var sgUsers = GetSGBGUsers(caseinfo.CaseNO, "MARKETPRIVELIGEID");
                // The design-change record supplies the user ID for each confirmation node; empty
                // or unreadable values give no users.
                userStr = string.Join(",", sgUsers);
            }

            if (caseinfo.activeName == "设计院确认" && caseinfo.flowName == "施工设计变更")
            {
                // 变更记录中的设计院人员
                var sgUsers = GetSGBGUsers(caseinfo.CaseNO, "DESIGNPRIVELIGEID");
                userStr = string.Join(",", sgUsers);
            }
            // Unlike the branches above, this one and the next match the node name under any flow.
            // The people come from the project crew, filtered by the crew type that getFzr derives
            // from the node name.
            if (caseinfo.activeName == "建设单位项目负责人审批")
            {
                string errMsg = "";
                // 取工程中对应职务的人员
                List<int> sameDeptUsers = getFzr(caseinfo.projectID, caseinfo.activeName, out errMsg);
               
                userStr = string.Join(",", sameDeptUsers);
            }
            // getFzr's switch has no case for "现场确认", so the crew type it filters on stays the
            // empty string.
            if (caseinfo.activeName == "现场确认")
            {
                string errMsg = "";
                // 取工程中对应职务的人员
                List<int> sameDeptUsers = getFzr(caseinfo.projectID, caseinfo.activeName, out errMsg);     

                userStr = string.Join(",", sameDeptUsers);
            }
            #endregion

            // If every source above produced no IDs, userStr is empty and GetTreeData returns
            // every user in a type-1 second-level group.
            var acticeID = GetActiveIDByFlowInfo(caseinfo.flowName, caseinfo.activeName);
            var tableInfo = GetTreeData(userStr, acticeID);

            rootNode2.Text = caseinfo.activeName;
            // Unlike the start tree, whose root Value holds the active ID, this root uses the node
            // name as its Value.
            rootNode2.Value = caseinfo.activeName;
            // 把子节点加入到根元素里
            rootNode2.ChildNodes = FilterTreeFromDt(tableInfo).ToArray();

            return rootNode2;
        }

        /// <summary>
        /// Builds a tree of the people who earlier handled caseinfo.nextActiveName in this case, as
        /// recorded in the flow history. The node's active ID prefixes each user value. When no one
        /// is found, ChildNodes is left as the new node's default.
        /// </summary>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable FilterLastHandOverTree(CaseInfo caseinfo)
        {
            var rootNode2 = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();

            // Both lookups go by nextActiveName, the target node, not the current one.
            var activeID = GetActiveIDByFlowInfo(caseinfo.flowName, caseinfo.nextActiveName);
            var manID = GetLastNodeMan(caseinfo.flowName, caseinfo.nextActiveName, caseinfo.CaseNO);

            rootNode2.Text = caseinfo.nextActiveName;
            rootNode2.Value = caseinfo.nextActiveName;

            // Only queries users when the history returned IDs. Otherwise GetTreeData would
            // receive an empty filter and list everyone.
            if (!string.IsNullOrEmpty(manID))
            {
                var tableInfo = GetTreeData(manID, activeID);
                rootNode2.ChildNodes = FilterTreeFromDt(tableInfo).ToArray();
            }

            return rootNode2;
        }

        /// <summary>
        /// 生产调度下的某些部门下的所有人员（过滤的）
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllManInScdDispatch(string userID, CaseInfo caseinfo)
        {
            // Collected as strings from a varchar column, so IDs are compared as text everywhere
            // below.
            var ret = new List<string>();

            var projectID = caseinfo.projectID;
            var toppDepartLimit = caseinfo.FilterTopDepart;
            var roleLimit = caseinfo.FilterDefaultRole;

            // FilterTopDepart must be non-null here, since Split is called on it directly; both
            // callers check that it is non-empty. Each name is quoted, for example "A,B" becomes
            // "'A','B'".
            toppDepartLimit = string.Join(",", toppDepartLimit.Split(',').ToList().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
            if (!string.IsNullOrEmpty(roleLimit))
                roleLimit = string.Join(",", roleLimit.Split(',').ToList().Select(a => string.Format("'{0}'", SqlText(a))).ToList());

            // The "1=1" seed lets every optional condition below be appended with a leading AND.
            var where = "where 1=1  ";

            // projectID may hold several comma-separated project IDs; each is quoted like the
            // department names.
            if (!string.IsNullOrEmpty(projectID))
            {
                var projectIDList = string.Join(",", projectID.Split(',').ToList().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
                where += string.Format(" AND PROJECTID in ( {0} ) ", projectIDList);
            }

            if (!string.IsNullOrEmpty(toppDepartLimit))
                where += string.Format(" AND 一级单位 in ( {0} )", toppDepartLimit);

            if (!string.IsNullOrEmpty(roleLimit))
                where += string.Format(" AND 角色名称 in ( {0} )", roleLimit);

            // For "施工单位整改" in "竣工验收综验", only crew whose unit is "管道安装施工单位" are kept.
            if (caseinfo.activeName == "施工单位整改" && caseinfo.flowName == "竣工验收综验")
            {
                where += string.Format(" and 二级单位 in ('{0}')", "管道安装施工单位");
            }

            // Crew rows are matched to project departments by project and by the department's
            // company type equalling the crew's unit. The third-level unit is the crew member's
            // own group. GROUP BY removes exact duplicate rows. Because USERID is a varchar, the
            // descending order is textual, so "9" sorts before "10".
            var sql = string.Format(@"	select * from 
                            (
    							SELECT
    								depart.PROJECTID,	
    								depart.type AS 一级单位,
    								crew.unit AS 二级单位,
                                    crew.TYPE as 角色名称,
    								groups1.名称 as 三级单位,
    								groups1.编码,
    								cast(crew.USERID as varchar) as USERID,
    								crew.USERNAME
    							FROM
    								CIV_RENTELIN_PROJECT_DEPART depart left join FLOW_GROUPS groups on depart.GROUPID = groups.机构ID
    								left join CIV_RENTELIN_PROJECT_CREW crew on depart.PROJECTID = crew.PROJECTID AND depart.COMPANYTYPE = crew.UNIT  
    								left join FLOW_GROUPS groups1 on crew.DEPARTMENT =  groups1.机构ID  	                                                   
                            ) t 
                            {0}
                            group by projectid, 编码, 一级单位, 二级单位, 角色名称, 三级单位, userid, username order by userid desc", where);


            // 施工单位人员应该是 projectid,编码 匹配上
            // 检查站的应该是 projectid, 单位 匹配上
            var manList = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            // A user can appear several times if their rows differ in any grouped column, such as
            // role or unit.
            foreach (DataRow eachrow in manList.Rows)
            {
                ret.Add(eachrow["USERID"].ToString());
            }


            // 如果有节点的名称为 勘察确认，则施工单位的过滤掉
            if (caseinfo.activeName == "勘察确认" && caseinfo.flowName == "开工报告")
            {
                ret = new List<string>();

                var aa = new List<string>();
                // 取执行人所在的单位id
                if (!string.IsNullOrEmpty(userID))
                {
                    // An executor in several type-1 groups produces a comma-joined name such as
                    // "A,B". That string equals no single third-level unit, so all
                    // construction-unit rows are then excluded.
                    var curExecutorDeptName = string.Join(",", GetUserDeptName(userID));

                    // 先查找出施工单位人员
                    foreach (DataRow eachrow in manList.Rows)
                    {
                        var firstDept = eachrow["一级单位"].ToString();
                        var sencondDept = eachrow["三级单位"].ToString();

                        if (firstDept == "施工单位" && sencondDept != curExecutorDeptName)
                        {
                            aa.Add(eachrow["USERID"].ToString());
                        }
                    }
                    // 去除
                    foreach (var eachuu in manList.Rows)
                    {
                        var curUU = ((DataRow)eachuu)["USERID"].ToString();

                        // Exclusion is by user ID, so a user excluded through one row is dropped
                        // from every row, while other users keep all their rows and duplicates.
                        if (aa.IndexOf(curUU) < 0)
                        {
                            ret.Add(curUU);
                        }
                    }
                }
            }

            // 在管理员录入生产调度人员，实际用到的是  某个部门下的某个角色
            // 在第一次提交的情况下
            if (caseinfo.ShowScdDispatchMan == 1)
            {
                return GetSameDeptUsers(string.Join(",", ret));
            }

            return ret;
        }

        /// <summary>
        /// 在角色范围内得到所有的人员
        /// </summary>
        /// <param name="roleNames"></param>
        /// <returns></returns>
        public List<string> GetAllManInRoles(string roleNames)
        {
            // One entry per matching role membership, so a user holding two listed roles appears
            // twice.
            var ret = new List<string>();

            // Only memberships in type-2 groups survive the IS NOT NULL check, so the result
            // covers role holders only.
            var sql = @"SELECT
								users.用户ID,
								users.名称,
								users.工号,	
								roleGroups.名称 as 角色,
								roleGroups.编码 as 角色编码
							FROM
								FLOW_USERS users
							LEFT JOIN FLOW_USER_ROLE roles ON users.用户ID = roles.用户ID
							left join (select * from FLOW_GROUPS where 类型 = 2) roleGroups on roleGroups.机构ID = roles.机构ID
							where roleGroups.编码 is not null";

            // Without role names, every user holding any role is returned.
            if (!string.IsNullOrEmpty(roleNames))
            {
                roleNames = string.Join(",", roleNames.Split(',').ToList().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
                sql += string.Format(" and roleGroups.名称 in ( {0} )", roleNames);
            }

            var iDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            foreach (DataRow eachrow in iDt.Rows)
            {
                ret.Add(eachrow["用户ID"].ToString());
            }

            return ret;
        }

        /// <summary>
        /// 给出一批人员的userID列表，在顶级单位，部门下过滤
        /// </summary>
        /// <param name="userList"></param>
        /// <param name="topDeptList"></param>
        /// <param name="unitList"></param>
        /// <returns></returns>
        public List<string> GetAllManInDepts(List<string> userList, string topDeptList, string unitList)
        {
            // Returns the subset of userList that passes the department filters, one entry per
            // matching membership row.
            var ret = new List<string>();
            // The same shape as GetTreeData's query but with the plain user ID, because this
            // result only filters IDs and does not feed the tree.
            var sql = string.Format(@"SELECT
								cast(users.用户ID as varchar) as 用户ID,
								users.名称,
								users.工号,	
								firstGroups.名称 as 一级单位,
								firstGroups.编码 as 一级单位编码,
								secondGroups.机构ID as 二级单位ID,
								secondGroups.名称 as 二级单位,
								secondGroups.编码 as 二级单位编码,
								roleGroups.名称 as 角色,
								roleGroups.编码 as 角色编码
							FROM
								FLOW_USERS users
							LEFT JOIN FLOW_USER_ROLE roles ON users.用户ID = roles.用户ID
							LEFT JOIN FLOW_GROUPS secondGroups on secondGroups.机构ID = roles.机构ID
							left join (select * from FLOW_GROUPS where 级别 = 1 and 类型 = 1) firstGroups  on  LEFT(secondGroups.编码, len(firstGroups.编码)) = firstGroups.编码
							left join (select * from FLOW_GROUPS where 类型 = 2) roleGroups on roleGroups.机构ID = secondGroups.机构ID
							where secondGroups.类型 = 1 ");

            // First-level units are matched by name, for example "A,B" becomes firstGroups.名称 in
            // ('A','B').
            if (!string.IsNullOrEmpty(topDeptList))
            {
                var newTopDeptFilter = string.Join(",", topDeptList.Split(',').ToList().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
                sql += string.Format(" and firstGroups.名称 in ( {0} ) ", newTopDeptFilter);
            }

            // Second-level units are matched by name against the membership group itself.
            if (!string.IsNullOrEmpty(unitList))
            {
                var newTopDeptFilter = string.Join(",", unitList.Split(',').ToList().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
                sql += string.Format(" and secondGroups.名称 in ( {0} ) ", newTopDeptFilter);
            }

            // The user filter is always appended, so only users already in userList can be
            // returned.
            sql += string.Format(" and users.用户id in ( {0} )", string.Join(",", userList.Select(a => string.Format("'{0}'", SqlText(a))).ToList()));

            var thisdt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            foreach (DataRow eachrow in thisdt.Rows)
            {
                ret.Add(eachrow["用户ID"].ToString());
            }

            return ret;
        }


        /// <summary>
        /// Returns the project crew members whose TYPE matches the crew type derived from the node
        /// name. errMsg is set when the project ID is blank or nothing is found, and the list is
        /// then empty.
        /// </summary>
        public List<int> getFzr(string projectID, string activeName, out string errMsg)
        {
            errMsg = "";
            List<int> resultUserList = new List<int>();

            string userIds = string.Empty;
            string zwlx = string.Empty;

            // A blank or whitespace-only project ID returns before any query is run.
            if (string.IsNullOrWhiteSpace(projectID))
            {
                errMsg = "工程ID没有传入";
                return resultUserList;
            }
            // Only these two node names map to a crew type; any other name leaves zwlx empty and
            // searches for that type.
            switch (activeName)
            {
                case "建设单位项目负责人审批":
                    zwlx = "建设管理单位项目负责人";
                    break;
                case "预验收申请":
                    zwlx = "专业监理工程师";
                    break;
            }
            userIds = string.Format("select userid from [CIV_RENTELIN_PROJECT_CREW] where PROJECTID = '{0}' and TYPE = '{1}'", SqlText(projectID), SqlText(zwlx));
             // The database helper may also write its own message into errMsg through the ref
             // parameter.
             DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(userIds,ref errMsg);
            if (dt == null || dt.Rows.Count == 0)
            {
                // The same message is used whatever node name was passed in.
                errMsg = "没有查询到建设管理单位项目负责人";
                return resultUserList;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each userid value is converted to an int, so one value that cannot be converted
                // throws out of the method.
                resultUserList.Add(Convert.ToInt32(dt.Rows[i]["userid"]));
            }
            return resultUserList;
        }

        /// <summary>
        /// 获得施工变更下的对应节点的承办人
        /// </summary>
        /// <returns></returns>
        private List<int> GetSGBGUsers(string caseNO, string userIDFieldName)
        {
            // The column name is inserted without quoting and must be a fixed column name such as
            // MARKETPRIVELIGEID; only the case number is passed through SqlText.
            var sql = string.Format("select {0} from CIV_RENTELIN_PROJECT_CONSTRUCTION_DESIGNCHANGE where caseno = '{1}'", userIDFieldName, SqlText(caseNO));
            var ret = new List<int>();
            // A query or conversion failure stops the loop and returns the IDs gathered so far.
            try
            {
                DataTable sgbgUsers = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                foreach (DataRow eachuser in sgbgUsers.Rows)
                {
                    string eachsguser = ((DataRow)eachuser)[userIDFieldName].ToString();
                    // Empty or null column values are skipped instead of being converted.
                    if (!string.IsNullOrEmpty(eachsguser))
                    {
                        int useer = Convert.ToInt32(eachsguser);
                        ret.Add(useer);
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return ret;
        }

        /// <summary>
        /// 获得无损探伤下的任务整改下的人
        /// </summary>
        /// <returns></returns>
        private List<int> GetTSUsers(string caseNO)
        {
            // The person who launched each NDT record of this case; there is no try block, so
            // database errors reach the caller.
            var sql = string.Format("select LAUNCHMANID from CIV_RENTELIN_PROJECT_NDT_INFO where caseno = '{0}'", SqlText(caseNO));

            DataTable tsInfoUsers = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            var ret = new List<int>();
            foreach (DataRow eachuser in tsInfoUsers.Rows)
            {
                string curUser = eachuser["LAUNCHMANID"].ToString();
                // Only non-empty values are converted; several records can give repeated IDs.
                if (!string.IsNullOrEmpty(curUser))
                {
                    int user = Convert.ToInt32(curUser);
                    ret.Add(user);
                }
            }

            return ret;
        }

        // 获得接气档案中对应的接受人的人员ID
        private List<int> GetJQUsers(string caseNO, string fieldName)
        {
            // Holds at most one ID, the column value of the first matching receive-gas task.
            var ret = new List<int>();

            var sql = string.Format("select {0} as GID from CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK where caseno = '{1}'",
                fieldName, SqlText(caseNO));

            var GID = 0;
            try
            {

                // No matching row, a null value or a non-numeric value throws inside the try and
                // leaves the list empty.
                GID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["GID"].ToString());

                ret.Add(GID);
            }
            catch (Exception ex)
            { }

            return ret;
        }

        // 获得送气档案中对应的接受人的人员ID
        private List<int> GetSQUsersOld(string caseNO, string fieldName)
        {
            // Unlike GetSQUsers, the stored value is treated as a group ID and expanded to its
            // members' user IDs.
            var ret = new List<int>();

            var sql = string.Format("select {0} as GID from CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK where caseno = '{1}'",
                fieldName, SqlText(caseNO));

            var GID = 0;
            try
            {

                // Only the first transport-gas row of the case is read; a missing row leaves the
                // list empty.
                GID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["GID"].ToString());

                ret = MelveTec.Security.MemberQuery.GetUserIDByGroupID(new int[] { GID });
            }
            catch (Exception ex)
            { }

            return ret;
        }

        /// <summary>
        /// Returns the ID held in the given column of the case's first transport-gas task, used
        /// directly as a user ID. Any failure, including no row, gives an empty list.
        /// </summary>
        private List<int> GetSQUsers(string caseNO, string fieldName)
        {
            var ret = new List<int>();

            var sql = string.Format("select {0} as GID from CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK where caseno = '{1}'",
                fieldName, SqlText(caseNO));

            var GID = 0;
            try
            {

                GID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["GID"].ToString());

                ret.Add(GID);
            }
            catch (Exception ex)
            { }

            return ret;
        }

        // 获得开始任务的相关联系人
        private List<int> GetStartSQUsers(string projectID, string fieldName)
        {
            // Empty unless a numeric ID is found below.
            var ret = new List<int>();

            // 获得上一步起一步的服务点联系人ID 
            var sql = string.Format(@"SELECT {0} AS GID FROM (
                        select TOP 1 * from CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK where len(CASENO) < 1 and ProjectID = '{1}' order by ID DESC
                        ) T", fieldName, SqlText(projectID));

            var GID = 0;
            try
            {

                // Fails into the empty catch when the project has no such record or the column is
                // not numeric.
                GID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["GID"].ToString());

                ret.Add(GID);
            }
            catch (Exception ex)
            { }

            return ret;
        }

        // 通过节点名称，流程ID得到对应的活动ID
        public string GetActiveIDByFlowInfo(string flowName, string activeName)
        {
            // Stays empty when the node is not found or the query fails.
            var retStr = "";

            // The flow is matched among enabled flows (流程状态 = 1) by name; the node is then matched
            // by name within that flow.
            var sql = string.Format(@"SELECT * FROM FLOWNODE WHERE 流程ID = ( SELECT 流程ID FROM FLOWCTRLTBL WHERE 流程状态 = 1 AND 流程名称 = '{0}' ) AND 节点名称 = '{1}'", SqlText(flowName), SqlText(activeName));

            try
            {
                retStr = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["活动ID"].ToString();
            }
            catch (Exception ex)
            { }

            return retStr;
        }

        // 根据当前人员得到相同部门下的人员
        public List<string> GetSameDeptUsers(string userIDs)
        {
            var ret = new List<string>();

            // Each ID is quoted, for example "3,8" gives "'3','8'". A null argument is left as is.
            if (userIDs != null)
                userIDs = string.Join(",", userIDs.Split(',').ToList().Select(a => string.Format("'{0}'", SqlText(a))).ToList());

            // Returns every user with a membership in any type-1 group that the given users belong
            // to, the given users included. A user with several memberships in those groups
            // appears once per membership.
            var sql = string.Format(@"
                        select * from FLOW_USERS users, FLOW_USER_ROLE roles 
                        where
                        users.用户ID = roles.[用户ID]
                        and roles.机构id in
                        (
	                        select distinct groups.[机构ID] from flow_users users left join FLOW_USER_ROLE roles on users.用户ID = roles.[用户ID]
	                        left join FLOW_GROUPS groups on groups.[机构ID] = roles.[机构ID]
	                        where groups.类型 = 1
	                        and users.用户ID IN ( {0} )
                        ) ", userIDs);

            try
            {
                // Any query failure, such as an empty ID list, is caught and yields an empty list.
                var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

                foreach (DataRow eachrow in dt.Rows)
                {
                    ret.Add(eachrow["用户ID"].ToString());
                }
            }
            catch (Exception ex)
            { }

            return ret;
        }

        /// <summary>
        /// Gives the distinct names of the type-1 groups the given users belong to. userIDs must be
        /// non-null because Split is called on it.
        /// </summary>
        public List<string> GetUserDeptName(string userIDs)
        {
            var ret = new List<string>();
            // Quotes each ID in the same way as the other IN filters.
            userIDs = string.Join(",", userIDs.Split(',').ToList().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
            var sql = string.Format(@"select 
                         distinct groups.名称
                         from flow_users users left join FLOW_USER_ROLE roles on users.用户id = roles.[用户ID]
                        left join FLOW_GROUPS groups on roles.[机构ID] = groups.机构id
                        where groups.类型 = 1 and users.用户id in ( {0} )", userIDs);

            try
            {
                var retDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

                foreach (DataRow eachR in retDt.Rows)
                {
                    ret.Add(eachR["名称"].ToString());
                }
            }
            catch (Exception ex)
            { }

            return ret;
        }

        /// <summary>
        /// Reads which groups hold purview on the named node of the enabled flow and sorts them
        /// into three comma strings. A level-1 type-1 group goes to top departments, a type-2 group
        /// to roles, and a type-1 group of level 2 or more to units; each purview row fills at most
        /// one list. Example: purview on unit X and role R gives "X", "R", "".
        /// </summary>
        public void GetDeptRoleUnitConfig(string flowName, string activeName,
            out string topDeptListStr, out string roleListStr, out string unitListStr)
        {
            // Set first so that the out parameters are assigned even if the loop below fails.
            topDeptListStr = ""; roleListStr = ""; unitListStr = "";

            var sql = string.Format(@"SELECT
	                tbl.[流程名称],
	                tbl.流程状态,
	                nodes.[节点名称],
	                nodes.[活动ID],
	                groups.[名称] as 顶级单位,
	                roles.[名称] as 角色,
	                depts.名称 as 具体单位
                FROM
	                 FLOWNODE nodes left join  FLOWCTRLTBL tbl on tbl.[流程ID] = nodes.[流程ID]
                LEFT JOIN FLOW_ROLE_PURVIEW views ON nodes.[活动ID] = views.[活动ID]
                LEFT JOIN (select * from FLOW_GROUPS where 类型 = 1 and 级别 = 1) groups ON views.[机构ID] = groups.机构id
                LEFT JOIN (select * from FLOW_GROUPS where 类型 = 2) roles ON views.[机构ID] = roles.机构id
                LEFT JOIN (select * from FLOW_GROUPS where 类型 = 1 and 级别 >= 2) depts ON views.[机构ID] = depts.机构id
                WHERE
	                tbl.流程状态 = 1
	                and tbl.流程名称 = '{0}'
                  and nodes.节点名称 = '{1}'"
                , SqlText(flowName), SqlText(activeName));

            // Runs outside the try, so a database error reaches the caller while the out values
            // are still empty.
            var tableData = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            // 要判断为空的情况，如果为空，表示没有限制

            try
            {
                var topDiplist = new List<string>();
                var rolelist = new List<string>();
                var unitlist = new List<string>();

                foreach (DataRow eachRow in tableData.Rows)
                {
                    var topDip = eachRow["顶级单位"].ToString();
                    var roleName = eachRow["角色"].ToString();
                    var unitName = eachRow["具体单位"].ToString();

                    // The left joins leave two of the three columns null in each row, which
                    // ToString turns into empty strings that are skipped here.
                    if (!string.IsNullOrEmpty(topDip))
                        topDiplist.Add(topDip);

                    if (!string.IsNullOrEmpty(roleName))
                        rolelist.Add(roleName);

                    if (!string.IsNullOrEmpty(unitName))
                        unitlist.Add(unitName);
                }

                // Names are joined in row order without removing duplicates; an empty string means
                // that kind of limit is absent.
                topDeptListStr = string.Join(",", topDiplist);
                roleListStr = string.Join(",", rolelist);
                unitListStr = string.Join(",", unitlist);
            }
            catch (Exception ex)
            { }
        }

        // 获得组件的时候用于前面的节点所查找的人ID,然后当前用户可以移交到自己人员的下一节点上。
        // （比如：项目负责人审批，具体需要移交给上面的节点。）
        public string GetLastNodeMan(string flowName, string activeName, string caseNO)
        {
            // Reads the flow history rows of this case at the named node of the enabled flow. The
            // handler IDs are returned comma-joined and repeat if the node was handled more than
            // once. The 移交ID column is selected but not used.
            var sql = string.Format(@"SELECT
					land.id0,
					land.案件编号,
					users.[名称],
					land.承办人ID,
					tbl.流程名称,
					node.节点名称,
					cast(node.节点ID as varchar) + '/' + cast(land.承办人ID as varchar) AS 移交ID
				FROM
					LANDFLOWGLOB land
				LEFT JOIN flownode node ON land.活动id = node.活动id
				AND land.流程id = node.流程id
				LEFT JOIN FLOWCTRLTBL tbl ON land.流程id = tbl.流程id AND tbl.[流程状态] = 1
				left join FLOW_USERS users on users.[用户ID] = land.[承办人ID]
				WHERE  1=1
				and 流程名称 = '{0}'
				and 节点名称 = '{1}'  
				and 案件编号 = '{2}'", SqlText(flowName), SqlText(activeName), SqlText(caseNO));

            var tableData = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            var ret = new List<string>();

            // No history rows give an empty string, which FilterLastHandOverTree treats as no
            // earlier handler.
            foreach (DataRow eachrow in tableData.Rows)
            {
                ret.Add(eachrow["承办人ID"].ToString());
            }

            return string.Join(",", ret);
        }

        /// <summary>
        /// Looks up the step's undertaking user and returns everyone sharing a type-1 group with
        /// that user.
        /// </summary>
        private List<string> GetSameDeptUsersByCaseInfo(CaseInfo caseinfo)
        {
            var caseStepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(caseinfo.stepID);
            var userID = caseStepInfo.UnderTakeManID.ToString();

            return GetSameDeptUsers(userID);
        }

        /// <summary>
        /// Returns the ID, name and type-1 group of one user from the first matching row. A user
        /// with no type-1 group has no rows, so reading row 0 throws.
        /// </summary>
        public User GetUserInfo(string userID)
        {
            User userInfo = new User();

            var sql = string.Format(@"select 
                             users.用户ID,
                             users.[名称] as 用户名称,
                             groups.[机构ID],
                             groups.名称 as 机构名称
                             from FLOW_USERS users, FLOW_USER_ROLE roles, FLOW_GROUPS groups
                            where users.用户ID = roles.[用户ID] and groups.机构id = roles.[机构ID]
                            and groups.[类型] = 1
                            and users.用户ID = '{0}'", SqlText(userID));

            var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            userInfo.DeptID = dt.Rows[0]["机构ID"].ToString();
            userInfo.DeptName = dt.Rows[0]["机构名称"].ToString();
            userInfo.UserID = dt.Rows[0]["用户ID"].ToString();
            userInfo.UserName = dt.Rows[0]["用户名称"].ToString();

            return userInfo;
        }

        #region casenew方式此步骤不需要用户操作直接提交进入下一步骤

        /// <summary>
        /// 新建案件
        /// </summary>
        /// <param name="flowName">提交的流程名</param>
        /// <param name="nextNodeName">下一节点名称</param>
        /// <param name="userID">提交用户ID</param>
        /// <param name="nextUserID">下一节点承办人ID</param>
        /// <param name="name">名称</param>
        /// <param name="option">意见</param>
        /// <returns>案件编号</returns>
        public static string WFCreateNewCase(string flowName, string nextNodeName, int userID, string nextUserID, string name, string option = "")
        {
            // Every failure path below returns an empty string, so the caller only learns success
            // or failure, not the reason.
            if (string.IsNullOrEmpty(flowName) || string.IsNullOrEmpty(nextNodeName))
            {
                return "";
            }
            //获取流程ID
            int flowID = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(flowName);

            // A userID below 1 means the case is started by the first default undertaker of the
            // flow's first active. No default undertaker ends the call.
            if (userID < 1)
            {
                //流程默认启动人
                var defaultUsers = CityWorkFlow.Module.WorkFlowSupport.GetDefaultUndertakeman(Convert.ToInt32(CityWorkFlow.Module.WorkFlowSupport.GetFirstActiveIDByFlowID(flowID)));

                if (defaultUsers.Count < 1)
                {
                    return "";
                }

                // Only the first default undertaker is used, even if several are configured.
                userID = Convert.ToInt32(defaultUsers[0]);
            }
            else
            {
                //判断用户权限
                var permissionFlows = MelveTec.EgovInterface.FlowManage.GetUserCanCreateCaseFlow(userID);
                // An explicit user must be allowed to create cases in this flow; the check
                // compares the flow ID as text against the permitted list.
                if (!permissionFlows.Contains(flowID.ToString()))
                {
                    return "";
                }
            }

            try
            {
                //准备创建
                MelveTec.EgovInterface.Runtime.WFCaseDrivers wdriver = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                // Creates the case for the chosen user; a missing case number is treated as
                // failure.
                var nRetNewCase = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowID, null, name, "正常", "");

                if (string.IsNullOrEmpty(nRetNewCase.CaseNo))
                {
                    return "";
                }
                else
                {
                    //查找下一活动
                    var nextActives = MelveTec.EgovInterface.FlowManage.GetNextActives(nRetNewCase.ActiveID);

                    // A new case with no next active cannot be handed over, so no case number is
                    // returned.
                    if (nextActives == null || nextActives.Length < 1)
                    {
                        return "";
                    }

                    // The next node is matched by name. nextUserID may hold several
                    // comma-separated IDs, all passed to the handover with direction 1.
                    foreach (var eachnextActive in nextActives)
                    {
                        if (eachnextActive.Name == nextNodeName)
                        {
                            //移动下一节点
                            if (!string.IsNullOrEmpty(CityWorkFlow.Module.WorkFlowSupport.WFCaseHandOver(nRetNewCase.ID, eachnextActive.ID, nextUserID.Split(','), 1, option)))
                            {
                                // A non-empty string from the handover call is read as an error,
                                // and no case number is returned for it.
                                return "";
                            }
                            return nRetNewCase.CaseNo;
                        }
                    }

                    // Reached when no next active has the requested name.
                    return "";
                }
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        #endregion

        // 取当前stepID，preStepID相关联的父子的 活动ID，对应活动名称

        public static string[] GetStepUsers(string nowStepID0, string preStepID0)
        {
            // On success this holds two entries; after a query failure it stays empty, so callers
            // get a zero-length array.
            var ret = new List<string>();

            // All three placeholders receive nowStepID0, so rows must share the current step's
            // case, flow and active. The appended prestep condition then picks the records created
            // from preStepID0. Each row is joined to its handler, node and enabled flow.
            var sql = string.Format(@"
                select 
                 landPre.id0,
                 landPre.prestep,
                 landPre.案件编号,
                 ctl.流程名称,
                 nodes.节点名称,
                 USERS.名称,
                 landPre.移交方向
                 from (
                select * from LANDFLOWGLOB landPre
                where landPre.案件编号 in (select 案件编号 from LANDFLOWGLOB  where id0 = '{0}')
			                and landPre.流程ID in (select 流程ID from LANDFLOWGLOB  where id0 = '{1}')
			                and landPre.活动ID in (select 活动ID from LANDFLOWGLOB  where id0 = '{2}')	
                ) landPre, FLOWNODE nodes, flow_users users, FLOWCTRLTBL ctl	
                where landPre.承办人ID = users.用户ID
                and ctl.流程ID = landPre.流程id
                and nodes.活动ID = landPre.活动ID
                and ctl.流程状态 = 1                
                ", SqlText(nowStepID0), SqlText(nowStepID0), SqlText(nowStepID0));

            // An empty or "0" previous step selects the records with no prestep, meaning those
            // that started the node.
            if (!string.IsNullOrEmpty(preStepID0) && preStepID0 != "0")
            {
                sql += string.Format("and prestep = '{0}'", SqlText(preStepID0));
            }
            else
            {
                sql += "and prestep is null";
            }

            try
            {

                var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

                // Example: two rows handled by users named A and B at node N give {"A,B", "N"}. No
                // rows give two empty strings.
                if (dt != null && dt.Rows.Count > 0)
                {
                    ret.Add(string.Join(",",
                        dt.AsEnumerable().Select(t => t.Field<string>("名称")).ToList().ToList()));
                    ret.Add(dt.Rows[0]["节点名称"].ToString());
                }
                else
                {
                    ret.Add(""); ret.Add(""); 
                }
            }
            catch (Exception ex)
            { }

            return ret.ToArray();
        }

        // 通过部门名称得到下面的用户信息
        // 如果在合并的情况下
        public List<User> GetDepartUsers(string departName)
        {
            // One User per membership, so a user in the group through several roles appears
            // repeatedly.
            var users = new List<User>();
            // The group name must match exactly; with an empty name, every membership of every
            // user is returned.
            var sql = @"
                        select 
                            users.*,
                            groups.机构ID,
                            groups.名称 as 机构名称 from FLOW_USERS users, FLOW_GROUPS groups , FLOW_USER_ROLE roles
                        where users.用户ID = roles.[用户ID]
                            AND groups.[机构ID] = roles.[机构ID]";

            if (!string.IsNullOrEmpty(departName))
            {
                sql += string.Format(" and groups.名称 = '{0}'", SqlText(departName));
            }

            var thisDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow eachrow in thisDt.Rows)
            {
                var newUser = new User
                {
                    UserID = eachrow["用户ID"].ToString(),
                    UserName = eachrow["名称"].ToString(),
                    DeptID = eachrow["机构ID"].ToString(),
                    DeptName = eachrow["机构名称"].ToString()
                };
                users.Add(newUser);
            }

            return users;
        }

        /// <summary>
        /// 查询案件节点办理时限
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="ActiveName">节点名称</param>
        public static CaseInfo GetCaseNodeLimit(string flowName, string ActiveName)
        {
            // Only ActiveLimit is filled; the other CaseInfo fields keep their defaults.
            CaseInfo caseInfo = new CaseInfo();
            string strsql = string.Format(@"
                select * from FLOWNODE node, FLOWCTRLTBL tbl
                    where node.[流程ID] = tbl.[流程ID]
                    and tbl.流程状态 = 1
                    and tbl.流程名称 = '{0}'
                    and node.节点名称 = '{1}'", SqlText(flowName), SqlText(ActiveName));

            var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strsql);

            // Stays 0.0 when the node is not found or its time limit is empty or not a number.
            caseInfo.ActiveLimit = 0.0;

            try
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first matching node of the enabled flow is read.
                    caseInfo.ActiveLimit = Double.Parse(dt.Rows[0]["办理时限"].ToString());
                }
            }
            catch (Exception ex)
            { }

            return caseInfo;
        }

        /// <summary>
        /// Returns the handler values of the case's rows in flowdoingcase, comma-joined. Any
        /// failure, such as a non-string or null column, leaves an empty string.
        /// </summary>
        public static string GetDoingCaseUsers(string caseNO)
        {
            var retStr = "";

            var userIDs = new List<string>();

            try
            {
                var sql = string.Format(@"select * from flowdoingcase where 案件编号 = '{0}'", SqlText(caseNO));
                userIDs = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).AsEnumerable().Select(t => t).Select(t => t.Field<string>("承办人").ToString()).ToList();

                retStr = string.Join(",", userIDs);
            }
            catch (Exception ex)
            { }

            return retStr;
        }

        /// <summary>
        /// 查找包含顶级部门的外包单位人员（也是在新增部门的任务使用）
        /// </summary>
        public static List<User> GetUsersInDepart(string departName)
        {
            // 如为，则表示要选择多个单位的内容 
            if (departName.Contains(","))
            {
                // With a comma-separated list, each unit is looked up on its own and the results
                // are concatenated without removing duplicates.
                var tmpRet = new List<User>();

                var allUnitList = departName.Split(',').ToList();
                foreach (var eachUnit in allUnitList)
                {
                    // Each recursive call gets a single name, so it ends in the single-unit branch
                    // below.
                    tmpRet = tmpRet.Concat(GetUsersInDepart(eachUnit)).ToList();
                }

                return tmpRet;
            }

            var users = new List<User>();
            var sql = @"
                        select 
                            users.*,
                            groups.机构ID,
                            groups.名称 as 机构名称 from FLOW_USERS users, FLOW_GROUPS groups , FLOW_USER_ROLE roles
                        where users.用户ID = roles.[用户ID]
                            AND groups.[机构ID] = roles.[机构ID]";

            if (!string.IsNullOrEmpty(departName))
            {
                // A group is included when its code contains the named group's code anywhere. For
                // code "0102" this matches "0102" and "010203", and also "990102". An unknown name
                // makes the subquery null, so no groups match under default null concatenation.
                sql += string.Format(@" and groups.编码 like '%' +
                    (  
                    select 编码 from FLOW_GROUPS where 名称 = '{0}'
                    )
                    + '%'", SqlText(departName));
            }

            var thisDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow eachrow in thisDt.Rows)
            {
                // One User per membership row, as in GetDepartUsers.
                var newUser = new User
                {
                    UserID = eachrow["用户ID"].ToString(),
                    UserName = eachrow["名称"].ToString(),
                    DeptID = eachrow["机构ID"].ToString(),
                    DeptName = eachrow["机构名称"].ToString()
                };
                users.Add(newUser);
            }

            return users;
        }

        // 转义SQL字符串中的单引号
        private static string SqlText(string value)
        {
            // Doubles each single quote so a value stays inside its quoted SQL literal; for
            // example, a'b becomes a''b. Null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
