/*
 * Builds ASP.NET TreeNode trees of handover candidates for a workflow case and can run a quick
 * handover from such a tree. Each tree has one unselectable root per target activity, with
 * checkbox user nodes beneath. FillHandOverTree rebuilds a TreeNode from its serializable form,
 * runs the before and end injection hooks, and picks one FillTreeView_* method by HandDirect. Each
 * of those clears the tree and fills its roots through a helper that adds a role tree, a filtered
 * user list, handlers from history or one fixed user. Every checkbox user node ends with the value
 * activityID/userID, which GetAllSelectedNodes turns into ActivityAndUserPolymer entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Globalization;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.Membership;
using MelveTec.WorkFlowCensorate;
using ZalraVia.QuickDataBase;
using ZalraVia.Commons.Lang;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Properties;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.Communication;
using System.Web.UI.WebControls;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 流程的智能转交类
    /// </summary>
    class SmartHandOver
    {
        #region 成员变量
        /// <summary>
        /// 工作流对象构建工厂
        /// </summary>
        WorkflowFactory m_factory;
        /// <summary>
        /// 数据连接句柄
        /// </summary>
        IDataBaseHandler m_handler;

        /// <summary>
        /// 成员代理
        /// </summary>
        WFMembersAgent m_MembersAgent;

        /// <summary>
        /// 模型代理
        /// </summary>
        WFModelAgent m_ModelAgent;

        /// <summary>
        /// 转交历史检查器
        /// </summary>
        WFHandOverChecking m_WFHandOverChecking;

        /// <summary>
        /// 日志记录助手
        /// </summary>
        static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SmartHandOver));
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="factory"></param>
        public SmartHandOver(WorkflowFactory factory)
        {
            // The factory itself is kept because QuickHandOver reaches the handover executor
            // through it at call time. The handler and the checker are copied into fields here, so
            // a later reassignment of those factory properties is not seen by this instance.
            m_factory = factory;
            m_handler = factory.DbHandler;
            m_WFHandOverChecking = factory.WFHandOverCheckingObject;

            //创建代理对象
            m_MembersAgent = new WFMembersAgent(m_handler);
            // Both agents are built on the same handler as the DAOs used below, so every lookup in
            // this class runs against one connection context.
            m_ModelAgent = new WFModelAgent(m_handler);
        } 
        #endregion

        #region 公共函数
        /// <summary>
        /// 功能类型名称的连接符
        /// </summary>
        public const char SplitNodeDataChar = '/';

        #region 内部函数

        #region 经手人过滤设计

        /// <summary>
        /// 创建一个显式角色的树，不进行过滤
        /// </summary>
        /// <param name="Rootnode"></param>
        /// <param name="NodeInfo"></param>
        /// <param name="IsCheckuser"></param>
        /// <returns></returns>
        private bool HandOverNoFiltrate(ref TreeNode Rootnode, UserNodeStru NodeInfo, bool IsCheckuser)
        {
            // Builds the role path of one permission as a chain of unselectable nodes under
            // Rootnode. It then asks the members agent to fill that role's users under the deepest
            // node, and returns true when at least one default user was checked.
            if (Rootnode == null)
                throw new ArgumentNullException("Rootnode");

            // The permission stores a role ID, and the tree is keyed by role code. An empty code
            // means nothing can be shown, so the method returns false without touching Rootnode.
            string nodeRoleCode = m_MembersAgent.GetRoleCodeByRoleID(NodeInfo.NodeGroupUserID);
            string NodeDefaultUser = NodeInfo.NodeDefaultUser;
            int NodeValue = NodeInfo.ActiveID;
            if (string.IsNullOrEmpty(nodeRoleCode))
                return false;

            // A role code is a '-' separated path. For example, "10-20-30" splits into three
            // segments, giving a first node with value "10-20" and a child with value "10-20-30".
            // A code with a single segment builds no chain, so its users go directly under
            // Rootnode.
            string[] roles = nodeRoleCode.Split('-');
            TreeNode levelNode = null;
            TreeNode firstLevelNode = null;
            TreeNode parentNode = Rootnode;

            if (roles.Length >= 2)
            {
                string firstCode = roles[0] + "-" + roles[1];
                levelNode = new TreeNode();
                levelNode.SelectAction = TreeNodeSelectAction.None;
                firstLevelNode = levelNode;
                levelNode.Text = m_MembersAgent.GetRoleNameByRoleCode(roles[0] + "-" + roles[1]);
                levelNode.Value = roles[0] + "-" + roles[1];

                //找到子节点是否已经存在
                TreeNode sameNode = FindSameNode(parentNode, levelNode);
                if (sameNode == null)
                {
                    parentNode.ChildNodes.Add(levelNode);
                }
                else
                {
                    // From here on the existing node is extended, so the rest of the chain hangs
                    // under the branch already in the tree.
                    levelNode = sameNode;
                }

                // The builder grows by one segment per loop, so each child's Value is the full
                // code of that level. For "10-20-30-40", the children are "10-20-30" and then
                // "10-20-30-40".
                StringBuilder roleCode = new StringBuilder();
                roleCode.Append(firstCode);
                for (int i = 2; i < roles.Length; i++)
                {
                    TreeNode childNode = new TreeNode();
                    childNode.SelectAction = TreeNodeSelectAction.None;
                    roleCode.Append("-" + roles[i]);
                    childNode.Text = m_MembersAgent.GetRoleNameByRoleCode(roleCode.ToString());
                    childNode.Value = roleCode.ToString();

                    // The search starts at the current level node, so a deeper level is only
                    // reused when it already exists somewhere below that branch.
                    TreeNode sameChild = FindSameNode(levelNode, childNode);
                    if (sameChild == null)
                    {
                        levelNode.ChildNodes.Add(childNode);
                    }
                    else
                    {
                        childNode = sameChild;
                    }
                    // Descend one level so that the next segment's node is added beneath this one.
                    levelNode = childNode;
                }
            }

            // parentNode becomes the deepest role node. When the code had fewer than two segments,
            // parentNode stays as Rootnode.
            if (levelNode != null)
            {
                parentNode = levelNode;
            }

            // The options request users with checkboxes. _AddActiveIDToNodeData and
            // GetAllSelectedNodes only look at nodes with ShowCheckBox set, so user nodes without
            // checkboxes would take no part in checking or collection.
            RoleTreeOption treeOption = new RoleTreeOption();
            treeOption.ShowUser = true;
            treeOption.ShowUserCheckBox = true;
            m_MembersAgent.FillOneRoleTree(parentNode, nodeRoleCode, treeOption);

            // Rewrites each newly added user value into activityID/userID form and checks default
            // users when IsCheckuser is set. For example, activity 12 with user value "34" becomes
            // "12/34".
            bool bFind = SmartHandOver._AddActiveIDToNodeData(parentNode, NodeDefaultUser, NodeValue, IsCheckuser);

            // When a default user was checked, the role chain is expanded so the checked user is
            // visible. The walk follows ChildNodes[0] at each level and stops as soon as it
            // reaches parentNode.
            if (bFind)
            {
                parentNode.Expanded = true;//找到了，把父节点都Expanded
                TreeNode task = firstLevelNode;
                while (task != null && task.ChildNodes.Count > 0)
                {
                    task.Expanded = true;
                    task = task.ChildNodes[0];
                    if (task == parentNode)
                    {
                        return bFind;
                    }
                }
            }

            return bFind;
        }

        /// <summary>
        /// 按过滤条件创建一个特定角色的用户列表
        /// </summary>
        /// <param name="Rootnode">父控件,TreeView or TreeNode</param>
        /// <param name="NodeInfo">当前要转到的节点信息</param>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="IsCheckuser"></param>
        /// <returns>是否有选中的人员</returns>
        private bool ForwardFiltrate(ref TreeNode Rootnode, UserNodeStru NodeInfo, string CaseNo, bool IsCheckuser)
        {
            // Shows users of the permission's role restricted by the activity's filter. It returns
            // whether any added user node ended up checked.
            if (Rootnode == null)
                throw new ArgumentNullException("Rootnode");

            string NodeText = NodeInfo.NodeText;
            // A permission without a role ID is rejected with an exception whose message includes
            // the node text, so the caller can see which activity is misconfigured.
            if (NodeInfo.NodeGroupUserID <= 0)
                throw new ArgumentException(Resources.NodeRuleIsNull + "[" + NodeText + "]", "NodeInfo");

            if (string.IsNullOrEmpty(CaseNo))
                throw new ArgumentNullException("CaseNo");

            ArrayList userList = null;
            // There are three outcomes. A true result means the reference user's role already
            // covers the target role, so every user in the role is listed. A false result with a
            // non-empty userList lists only the intersection users. A false result with an empty
            // userList adds nothing and returns false.
            if (AccordFiltrateCondition(NodeInfo, out userList))
            {
                string roleCode = m_MembersAgent.GetRoleCodeByRoleID(NodeInfo.NodeGroupUserID);
                UserInfoPack[] roleUsers = m_MembersAgent.GetAllUsersInRole(roleCode);
                return FillOneNodeOneGroupUserList(Rootnode, ref NodeInfo, CaseNo, IsCheckuser, roleUsers);
            }
            else if (userList != null && userList.Count > 0)
            {
                // ArrayList.ToArray with a type returns a typed array boxed as Array, and the cast
                // recovers UserInfoPack[].
                UserInfoPack[] filterUsers = userList.ToArray(typeof(UserInfoPack)) as UserInfoPack[];
                return FillOneNodeOneGroupUserList(Rootnode, ref NodeInfo, CaseNo, IsCheckuser, filterUsers);
            }
            return false;
        }

        /// <summary>
        /// 一个节点下一个特定角色的人员列表
        /// </summary>
        /// <param name="Rootnode"></param>
        /// <param name="NodeInfo">当前要转到的节点信息</param>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="IsCheckuser"></param>
        /// <param name="userlist"></param>
        /// <returns></returns>
        private bool FillOneNodeOneGroupUserList(TreeNode Rootnode,
            ref UserNodeStru NodeInfo,
            string CaseNo,
            bool IsCheckuser,
            UserInfoPack[] userlist)
        {
            // Adds a flat list of user nodes directly under Rootnode, without the role hierarchy,
            // and returns true once any of them is checked.
            string NodeDefaultUser = NodeInfo.NodeDefaultUser;
            int NodeValue = NodeInfo.ActiveID;
            bool bFilterCheckUser = false;
            if (userlist != null && userlist.Length > 0)
            {
                //获取原来的承办人
                LANDFLOWGLOB record = new LANDFLOWGLOB();
                record.AnJianBianHao = CaseNo;
                record.HuoDongID = NodeValue;
                record.XianZhuangBiaoZhi = 1;
                record.LiShiBiaoZhi = 0;
                DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(record, m_handler);
                object curCheckMan = dao.GetOneField("承办人ID");
                // A missing or DBNull field leaves the value at 0, which matches no real user in
                // the comparison below.
                int iCurCheckMan = 0;
                if (curCheckMan != null && curCheckMan != DBNull.Value)
                {
                    iCurCheckMan = Convert.ToInt32(curCheckMan);
                }

                foreach (UserInfoPack info in userlist)
                {
                    int userId = info.UserID;
                    string TrueName = info.UserName;
                    // CreateNode checks the user when they match the permission's default list,
                    // either by ID or through role membership.
                    TreeNode selectUser = CreateNode(NodeInfo.ActiveID, userId, TrueName, NodeDefaultUser, IsCheckuser);
                    //选中者必须要到选中队列中去
                    if (IsCheckuser && !selectUser.Checked)
                    {
                        if (iCurCheckMan == userId)
                        {
                            selectUser.Checked = true;
                        }
                    }
                    Rootnode.ChildNodes.Add(selectUser);
                    // The flag only ever turns from false to true, so the result means at least
                    // one listed user is checked.
                    if (!bFilterCheckUser)
                        bFilterCheckUser = selectUser.Checked;
                }
            }
            return bFilterCheckUser;
        }

        /// <summary>
        /// 检查是否存在条件过滤
        /// </summary>
        /// <param name="NodeInfo"></param>
        /// <param name="userList"></param>
        /// <returns>
        /// </returns>
        private bool AccordFiltrateCondition(UserNodeStru NodeInfo, out ArrayList userList)
        {
            // Decides how a filtered activity restricts the target role. It compares the roles of
            // a reference user, chosen by FilterType, against the target role code. The method
            // returns true when the whole role may be offered, and otherwise collects intersection
            // users in userList.
            userList = new ArrayList();

            LANDFLOWGLOB GLOB;

            int GroupCode = NodeInfo.NodeGroupUserID;
            // An unknown activity, or a RoleFilterDeep of zero or less, means there is no filter.
            // The method then returns false with an empty list, so ForwardFiltrate adds nothing.
            MwFlowNode activity = m_ModelAgent.GetActivityById(NodeInfo.ActiveID);
            if (activity == null)
                return false;

            int deep = activity.RoleFilterDeep;
            if (deep <= 0)
                return false;

            string[] uernames = null;
            int UserID;
            // FilterType picks the reference user. With 0, it is the handler on the case record
            // whose LiuShuiHao is 0. With 1, it is the current user. With 2, it is the handlers
            // recorded at ReferActiveActivity. Any other value returns false.
            switch (Convert.ToInt32(activity.FilterType, CultureInfo.CurrentCulture))
            {
                case 0:
                    GLOB = new LANDFLOWGLOB();
                    GLOB.AnJianBianHao = NodeInfo.HandInfo.CaseNo;
                    GLOB.LiuShuiHao = 0;
                    DAO4LANDFLOWGLOB flowdao = new DAO4LANDFLOWGLOB(GLOB, m_handler);
                    GLOB = flowdao.GetOne();
                    if (GLOB != null)
                    {
                        // ChengBanRenID is converted to an int user ID, and GetUserRoles returns
                        // that user's role codes.
                        UserID = Convert.ToInt32(GLOB.ChengBanRenID, CultureInfo.CurrentCulture);
                        uernames = m_MembersAgent.GetUserRoles(UserID);
                    }
                    break;
                case 1:
                    UserID = NodeInfo.HandInfo.CurrentManCode;
                    uernames = m_MembersAgent.GetUserRoles(UserID);
                    break;
                case 2:
                    int ActiveID = activity.ReferActiveActivity;
                    if (ActiveID > 0)
                    {
                        GLOB = new LANDFLOWGLOB();
                        GLOB.AnJianBianHao = NodeInfo.HandInfo.CaseNo;
                        GLOB.HuoDongID = ActiveID;
                        List<LANDFLOWGLOB> listGLOB = new DAO4LANDFLOWGLOB(GLOB, m_handler).GetArrayList();
                        if (listGLOB != null && listGLOB.Count > 0)
                        {
                            // A single record uses its handler's roles directly. Several records
                            // pool the roles of every handler, which may repeat codes when
                            // handlers share roles.
                            if (listGLOB.Count == 1)
                            {
                                GLOB = listGLOB[0];
                                UserID = Convert.ToInt32(GLOB.ChengBanRenID, CultureInfo.CurrentCulture);
                                uernames = m_MembersAgent.GetUserRoles(UserID);
                            }
                            else
                            {
                                ArrayList allFindUsers = new ArrayList();
                                foreach (object obj in listGLOB)
                                {
                                    GLOB = obj as LANDFLOWGLOB;
                                    UserID = Convert.ToInt32(GLOB.ChengBanRenID, CultureInfo.CurrentCulture);
                                    string[] findUsers = m_MembersAgent.GetUserRoles(UserID);
                                    if (findUsers != null && findUsers.Length > 0)
                                    {
                                        foreach (string name in findUsers)
                                        {
                                            allFindUsers.Add(name);
                                        }
                                    }
                                }
                                if (allFindUsers.Count > 0)
                                {
                                    uernames = allFindUsers.ToArray(typeof(string)) as string[];
                                }
                            }
                        }
                    }
                    break;
                default: return false;
            }

            // When no reference roles were found, the method falls through to false with an empty
            // list.
            if (uernames != null && uernames.Length > 0)
            {
                string roleCode = m_MembersAgent.GetRoleCodeByRoleID(NodeInfo.NodeGroupUserID);
                if (!string.IsNullOrEmpty(roleCode))
                {
                    foreach (string roleName in uernames)
                    {
                        // The target lies inside a role of the reference user when its code starts
                        // with that role's code. For example, user role "10-20" covers target
                        // "10-20-30", so the full role list is offered.
                        if (roleCode.StartsWith(roleName))
                            return true;

                        // The reference role is cut to its first deep+1 segments. With deep 1,
                        // "10-20-30" gives "10-20": j=1 is appended, and j=2 exceeds deep and
                        // stops the loop.
                        string shortRole = roleName;
                        if (shortRole.Contains("-"))
                        {
                            string[] roles = shortRole.Split('-');
                            shortRole = roles[0];
                            for (int j = 1; j < roles.Length; j++)
                            {
                                if (j > deep)
                                    break;
                                shortRole = shortRole + "-" + roles[j];
                            }
                        }
                        // A second prefix test uses the shortened role, so a user in a sibling
                        // sub-role under the same upper level also qualifies for the full list.
                        if (roleCode.StartsWith(shortRole))
                            return true;

                        // Otherwise only users found in both the shortened role and the target
                        // role are gathered. These accumulate across every reference role in the
                        // loop.
                        UserInfoPack[] roleUserLst = m_MembersAgent.GetUsersInRoleIntersection(shortRole, roleCode);
                        if (roleUserLst != null && roleUserLst.Length > 0)
                        {
                            foreach (UserInfoPack userInfo in roleUserLst)
                            {
                                userList.Add(userInfo);
                            }
                        }
                    }
                }
            }

            // Reaching here always means no whole-role match. The caller relies on userList being
            // filled to decide whether anything is shown.
            return false;
        }

        /// <summary>
        /// 创建一个特定角色的用户
        /// </summary>
        /// <param name="Rootnode">父控件,TreeView or TreeNode</param>
        /// <param name="NodeInfo">当前要转到的节点信息</param>
        /// <param name="CaseNo"></param>
        /// <param name="IsCheckuser"></param>
        /// <returns></returns>
        private bool BackFiltrate(ref TreeNode Rootnode, UserNodeStru NodeInfo, string CaseNo, bool IsCheckuser)
        {
            // For a back handover with filtering, lists every distinct handler who has a record
            // for this case at the target activity. The previous handler is the default to check.
            if (CaseNo == null || CaseNo.Length == 0)
                throw new ArgumentNullException("CaseNo");

            if (Rootnode == null)
                throw new ArgumentNullException("Rootnode");

            int ActiveID = NodeInfo.ActiveID;
            int preUndertakeManCode = NodeInfo.preUndertakeManCode;

            LANDFLOWGLOB glob = new LANDFLOWGLOB();
            glob.AnJianBianHao = CaseNo;
            glob.HuoDongID = ActiveID;
            List<LANDFLOWGLOB> handovers = new DAO4LANDFLOWGLOB(glob, m_handler).GetArrayList();
            if (handovers != null && handovers.Count > 0)
            {
                ArrayList pass = new ArrayList();
                foreach (LANDFLOWGLOB item in handovers)
                {
                    int userId = Convert.ToInt32(item.ChengBanRenID, CultureInfo.CurrentCulture);
                    // pass holds boxed ints, and IndexOf compares them with Equals. A handler
                    // appearing in several records, such as user 34 twice, therefore gets only one
                    // node.
                    if (pass.IndexOf(userId) != -1)
                        continue;//已经提取过该人了
                    pass.Add(userId);
                    //必要
                    string TrueName = m_MembersAgent.GetUserNameByUserID(userId);
                    // The previous handler's ID is passed as the default list, so that user's node
                    // is checked when IsCheckuser is true.
                    TreeNode node = CreateNode(NodeInfo.ActiveID, userId, TrueName, preUndertakeManCode.ToString(CultureInfo.CurrentCulture), IsCheckuser);
                    Rootnode.ChildNodes.Add(node);
                    if (node.Checked)
                    {
                        IsCheckuser = true;
                    }
                }
            }
            return IsCheckuser;
        }

        /// <summary>
        /// 创建一个特定角色的用户,返还原点
        /// </summary>
        /// <param name="Rootnode">父控件,TreeView or TreeNode</param>
        /// <param name="NodeInfo">当前要转到的节点信息</param>
        private void BackToAllocateFiltrate(ref TreeNode Rootnode, UserNodeStru NodeInfo)
        {
            // Adds a single unchecked node for NodeInfo.UndertakeManCode under Rootnode. The empty
            // default list and false flag mean nothing is pre-checked.
            if (Rootnode == null)
                throw new ArgumentNullException("Rootnode");
            int UndertakeManCode = NodeInfo.UndertakeManCode;
            //必要
            string TrueName = m_MembersAgent.GetUserNameByUserID(UndertakeManCode);
            TreeNode SelectUser = CreateNode(NodeInfo.ActiveID, UndertakeManCode, TrueName, "", false);

            Rootnode.ChildNodes.Add(SelectUser);
        }

        /// <summary>
        /// 恢复时创建承办人节点
        /// </summary>
        /// <param name="Rootnode">父控件,TreeView or TreeNode</param>
        /// <param name="NodeInfo">当前要转到的节点信息</param>
        private void ReturnFiltrate(ref TreeNode Rootnode, UserNodeStru NodeInfo)
        {
            // Same shape as BackToAllocateFiltrate: one unchecked node for UndertakeManCode, with
            // its name looked up inline.
            if (Rootnode == null)
                throw new ArgumentNullException("Rootnode");
            int UndertakeManCode = NodeInfo.UndertakeManCode;
            TreeNode SelectUser = CreateNode(NodeInfo.ActiveID, UndertakeManCode, m_MembersAgent.GetUserNameByUserID(UndertakeManCode), "", false);

            Rootnode.ChildNodes.Add(SelectUser);
        }

        /// <summary>
        /// 再分配时列出承办人所在部门的人员
        /// </summary>
        /// <param name="Rootnode">父控件,TreeView or TreeNode</param>
        /// <param name="UndertakemanCode">承办人</param>
        /// <param name="ActiveID">节点</param>
        private void AllocateFiltrate(ref TreeNode Rootnode, int UndertakemanCode, int ActiveID)
        {
            // Lists every user of each department the handler belongs to, all unchecked, under one
            // root.
            if (Rootnode == null)
                throw new ArgumentNullException("Rootnode");

            string[] deptRoles = m_MembersAgent.GetUserRoles_Dept(UndertakemanCode);
            if (deptRoles != null && deptRoles.Length > 0)
            {
                foreach (string deptRole in deptRoles)
                {
                    // The loop finds the DepartmentDeep-th '-' in the role code, and the prefix
                    // before it is the department. With a depth of 2, "10-20-30-40" finds '-' at
                    // index 2 and then at 5, giving "10-20".
                    int deep = WorkFlowConst.DepartmentDeep;
                    int position = 0;
                    while (deep-- > 0)
                    {
                        position = deptRole.IndexOf('-', position + 1);
                    }
                    // A code with too few separators yields -1 and is skipped rather than cut.
                    if (position == -1)
                        continue;

                    string deptCode = deptRole.Substring(0, position);
                    UserInfoPack[] deptUsers = m_MembersAgent.GetAllUsersInRole(deptCode);
                    foreach (UserInfoPack user in deptUsers)
                    {
                        TreeNode SelectUser = CreateNode(ActiveID, user.UserID, user.UserName, "", false);
                        Rootnode.ChildNodes.Add(SelectUser);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Recursively checks every checkbox node below rootNode. rootNode itself is not changed.
        /// </summary>
        private static void SetAllNodesSelected(TreeNode rootNode)
        {
            if (rootNode == null || rootNode.ChildNodes.Count == 0)
            {
                return;
            }
            foreach (TreeNode tn in rootNode.ChildNodes)
            {
                if (tn.ShowCheckBox == true)
                {
                    tn.Checked = true;
                }
                SetAllNodesSelected(tn);
            }
        }


        /// <summary>
        /// 得到所有选中的节点到数组中来
        /// </summary>
        /// <param name="rootNode">查询的树型结构的根节点</param>
        /// <param name="SelectsThis"></param>
        /// <returns>共选择了几个节点</returns>
        private static int GetAllSelectedNodes(TreeNode rootNode, ref ArrayList SelectsThis)
        {
            // Counts and collects checked checkbox nodes depth-first below rootNode, excluding
            // rootNode itself. SelectsThis must already exist. Each node value, in
            // activityID/userID form, is turned into an ActivityAndUserPolymer.
            if (rootNode == null || rootNode.ChildNodes.Count == 0)
            {
                return 0;
            }

            int selectcount = 0;
            foreach (TreeNode tn in rootNode.ChildNodes)
            {
                if (tn.ShowCheckBox == true && tn.Checked)
                {
                    selectcount++;
                    SelectsThis.Add(new ActivityAndUserPolymer(tn.Value));
                }
                selectcount += GetAllSelectedNodes(tn, ref SelectsThis);
            }
            return selectcount;
        }

        /// <summary>
        /// 找到同样挂载目录下与 same 相同节点
        /// </summary>
        /// <param name="RootNode"></param>
        /// <param name="TheNode"></param>
        /// <returns></returns>
        private static TreeNode FindSameNode(TreeNode RootNode, TreeNode TheNode)
        {
            // Pre-order search by Value string equality. RootNode itself is compared first, then
            // each child before that child's subtree, and the first match wins. TheNode must not
            // be null.
            if (RootNode != null)
            {
                if (RootNode.Value == TheNode.Value)
                {
                    return RootNode;
                }
                if (RootNode.ChildNodes != null && RootNode.ChildNodes.Count > 0)
                {
                    foreach (TreeNode node in RootNode.ChildNodes)
                    {
                        if (node.Value == TheNode.Value)
                        {
                            return node;
                        }

                        TreeNode node2 = FindSameNode(node, TheNode);
                        if (node2 != null)
                        {
                            return node2;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 比较人名节点：测试节点的无按钮节点内，包含着拥有checkBox的节点
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="RoleDefaultUsers">重定向节点上的目的人员</param>
        /// <param name="NodeValue"></param>
        /// <param name="IsSelectNode"></param>
        /// <returns></returns>
        private static bool _AddActiveIDToNodeData(TreeNode rootNode, string RoleDefaultUsers, int NodeValue, bool IsSelectNode)
        {

            // Walks the subtree, prefixing checkbox user values with the activity ID and checking
            // those listed as defaults. It returns whether any node in this subtree was checked.
            if (rootNode == null || rootNode.ChildNodes.Count == 0)
                return false;

            bool bFind = false;

            foreach (TreeNode node in rootNode.ChildNodes)
            {
                // Only checkbox nodes whose value has no '/' are handled. Values already prefixed,
                // as in branches reused through FindSameNode, are not prefixed a second time.
                if (node.ShowCheckBox == true && node.Value.IndexOf(SplitNodeDataChar) == -1)
                {
                    // RoleDefaultUsers is a comma list of raw user values, and any index other
                    // than -1 counts as a match. For example, "34,56" checks the node whose value
                    // is "56", which then becomes "12/56".
                    if (IsSelectNode && !string.IsNullOrEmpty(RoleDefaultUsers) &&
                        ArrayHelper.FindInArray(RoleDefaultUsers.Split(','), node.Value) != -1)
                    {
                        node.Checked = true;
                        bFind = true;
                    }

                    node.Value = NodeValue.ToString(CultureInfo.CurrentCulture) + SplitNodeDataChar + node.Value;
                }
                
                // Until a match is found, subtrees are searched with checking enabled, and a
                // parent whose subtree holds the match is expanded. After the first match, deeper
                // levels are still prefixed but passed false, so they are not checked. Siblings at
                // this same level are still compared against the list.
                if (!bFind)
                {
                    bFind = _AddActiveIDToNodeData(node, RoleDefaultUsers, NodeValue, IsSelectNode);
                    if (bFind)
                     {
                        node.Expanded = true;
                     }
                }
                else
                {
                    _AddActiveIDToNodeData(node, RoleDefaultUsers, NodeValue, false);
                }
            }
            return bFind;
        }

        /// <summary>
        /// 创建一个人员节点
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <param name="userGroupCode"></param>
        /// <param name="TrueName"></param>
        /// <param name="RoleDefaultUsers"></param>
        /// <param name="IsCheckuser"></param>
        /// <returns></returns>
        private TreeNode CreateNode(int ActiveID, int userGroupCode, string TrueName, string RoleDefaultUsers, bool IsCheckuser)
        {
            // A node starts checked only when checking is on and a non-empty entry of the comma
            // list either equals the user ID or names a role the user belongs to. Each entry must
            // parse as an integer, because Convert.ToInt32 is tried before the role test.
            bool IsCheck = false;
            if (IsCheckuser)
            {
                string[] roles = RoleDefaultUsers.Split(',');
                foreach (string user in roles)
                {
                    if (user.Length == 0)
                        continue;

                    if (Convert.ToInt32(user, CultureInfo.CurrentCulture) == userGroupCode)
                    {
                        IsCheck = true;
                        break;
                    }

                    if (m_MembersAgent.IsUserInRole(userGroupCode, user))
                    {
                        IsCheck = true;
                        break;
                    }
                }
            }

            TreeNode SelectUser = new TreeNode();
            SelectUser.Text = TrueName;
            // The value has the form activityID/userID, for example "12/34". GetAllSelectedNodes
            // and _AddActiveIDToNodeData rely on the SplitNodeDataChar separator in this form.
            SelectUser.Value = ActiveID.ToString(CultureInfo.CurrentCulture) + SplitNodeDataChar + userGroupCode;
            SelectUser.Checked = IsCheck;
            SelectUser.ShowCheckBox = true;
            SelectUser.SelectAction = TreeNodeSelectAction.None;

            return SelectUser;
        }
        #endregion

        #region 公共函数
        /// <summary>
        /// <para>快速转交</para>
        /// <para>智能检查后直接转交流程</para>
        /// <para>没有转交路线的待选择条件，单路下一节点，自动转交</para>
        /// <para>只有一个人时自动转交</para>
        /// <para>有条件转交时停止</para>
        /// </summary>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public string QuickHandOver(HandOverInfoStru handinfo)
        {
            // Hands the case forward without user interaction to every default user that the
            // forward tree pre-checks. It returns a message when the step is not finished, the
            // tree reports an error, or no activity has a checked user.
            string ReturnString = null;
            TreeNode TreeStruct = new TreeNode();

            //检查之前是否已经完成本节点
            if (!m_WFHandOverChecking.CheckThisStepFinish(handinfo.ID0))
            {
                return string.Format(Resources.CanntHandOverNotDoneCase, handinfo.CaseNo);
            }

		    // The step info is replaced after the finish check and before the tree is built, so
		    // both the tree and the final handover use the adjusted values.
		    handinfo = m_WFHandOverChecking.EnsureHandoverStep(handinfo);

            bool filt;
            // Filtering is off, so each activity uses HandOverNoFiltrate and its configured
            // default users are checked. A non-empty result is an error message.
            ReturnString = FillTreeView_Forward(handinfo, ref TreeStruct, false, out filt);
            if (!string.IsNullOrEmpty(ReturnString))
            {
                return ReturnString;
            }
            // With no successor roots, the empty result is returned and no handover happens.
            if (TreeStruct.ChildNodes.Count <= 0)
            {
                return ReturnString;
            }

            ArrayList selects = new ArrayList();

            // Collects checked users under every activity root. In the forward tree, only the
            // first activity that found a default user gets checks.
            foreach (TreeNode root in TreeStruct.ChildNodes)
            {
                GetAllSelectedNodes(root, ref selects);
            }

            // Nothing checked means no default user exists. The message lists every activity name,
            // each followed by ';'.
            if (selects.Count == 0)
            {
                //节点无人
                StringBuilder nodelist = new StringBuilder();
                foreach (TreeNode item in TreeStruct.ChildNodes)
                {
                    nodelist.Append(item.Text + ";");
                }
                //节点诸如 {0} 无可用人员，无法完成快速转交,请手工干预处理。

                return string.Format(Resources.CanntHandOverNodeNoDefauleMan, handinfo.CaseNo, nodelist.ToString());
            }
            else
            {
                ActivityAndUserPolymer[] polymerArray = selects.ToArray(typeof(ActivityAndUserPolymer)) as ActivityAndUserPolymer[];

                // The checked activity and user pairs are passed to the handover executor reached
                // through the factory.
                return m_factory.WFHandOverDotNetObject.HandOverStepEntry(handinfo, polymerArray);
            }
        }

        /// <summary>
        /// 自动转交的过程转化函数
        /// </summary>
        /// <param name="handinfo"></param>
        /// <param name="node"></param>
        /// <param name="bFilterChecked"></param>
        /// <param name="bFilterVisbale"></param>
        /// <param name="BackActiveID"></param>
        /// <returns></returns>
        public string FillHandOverTree(HandOverInfoStru handinfo, ref TreeNodeSerializable node, bool bFilterChecked, out bool bFilterVisbale, int BackActiveID)
        {
            // Fills a serializable candidate tree for the direction in handinfo. BackActiveID is
            // only used by the Back branch and the injection hooks.
            bFilterVisbale = false;
            string ReturnString = null;

            TreeNode TreeNodeUList = new TreeNode();
            // The serializable node is copied into a web TreeNode, which the fill methods and
            // hooks edit.
            node.ToTreeNode(TreeNodeUList);
            #region 新流程

            // The before hook can veto the request. In that case its reply is returned and node is
            // left exactly as passed in.
            Receipt receipt = new WFInjection().QueryAccepter_Before(handinfo, ref TreeNodeUList, bFilterChecked, BackActiveID);

            if (!receipt.Pass)
            {
                return receipt.Reply;
            }

            // A direction with no case here leaves the tree as converted and ReturnString null.
            switch (handinfo.HandDirect)
            {
                case HandoverDirection.OutFromSubFlow:
                    ReturnString = FillTreeView_OutFromSubFlow(handinfo, ref TreeNodeUList, bFilterChecked, out bFilterVisbale);
                    break;
                case HandoverDirection.ReturnToWin:
                    ReturnString = FillTreeView_Return(handinfo, ref TreeNodeUList);
                    break;
                case HandoverDirection.BackToAllocate:
                    ReturnString = FillTreeView_backToAllocate(handinfo, ref TreeNodeUList);
                    break;
                case HandoverDirection.Back:
                    ReturnString = FillTreeView_Back(handinfo, ref TreeNodeUList, bFilterChecked, out bFilterVisbale, BackActiveID);
                    break;
                case HandoverDirection.Local:
                    ReturnString = FillTreeView_Local(handinfo, ref TreeNodeUList, bFilterChecked, out bFilterVisbale);
                    break;
                case HandoverDirection.Forward:
                    ReturnString = FillTreeView_Forward(handinfo, ref TreeNodeUList, bFilterChecked, out bFilterVisbale);
                    break;
                case HandoverDirection.Allocate:
                    ReturnString = FillTreeView_allocate(handinfo, ref TreeNodeUList);
                    break;
                case HandoverDirection.WinToReturn:
                    ReturnString = FillTreeView_WinToReturn(handinfo, ref TreeNodeUList);
                    break;
                case HandoverDirection.InToSubFlow:
                    ReturnString = FillTreeView_InToSubFlow(handinfo, ref TreeNodeUList, bFilterChecked, out bFilterVisbale);
                    break;
            }

            // The end hook runs even when the chosen branch returned a message. A veto here
            // returns its reply without writing the tree back.
            Receipt receipt2 = new WFInjection().QueryAccepter_End(handinfo, ref TreeNodeUList, bFilterChecked, BackActiveID);

            if (!receipt2.Pass)
            {
                return receipt2.Reply;
            }
            // node is only replaced once both hooks pass, and the branch's message, possibly null,
            // is returned with it.
            node = new TreeNodeSerializable(TreeNodeUList);
            return ReturnString;
            
            #endregion
        }
        #endregion

        #region 转交功能实现
        /// <summary>
        /// 事项节点直接到底事项节点的转换
        /// </summary>
        /// <param name="TreeNodeUList"></param>
        /// <param name="handinfo"></param>
        /// <returns>null failed</returns>
        public string FillTreeView_Local(HandOverInfoStru handinfo,
            ref TreeNode TreeNodeUList, bool bFilterChecked, out bool bFilterVisible)
        {
            // Replaces the tree with one expanded root for the current activity, filled from that
            // activity's own permissions. It always returns null.
            if (TreeNodeUList == null)
                throw new ArgumentNullException("TreeViewMovetoUsers");

            int ActiveID = handinfo.ActiveID;

            TreeNodeUList.ChildNodes.Clear();
            TreeNode RootNode = new TreeNode();

            RootNode.SelectAction = TreeNodeSelectAction.None;
            RootNode.Expanded = true;

            MwFlowNode activity = m_ModelAgent.GetActivityById(ActiveID);
            if (activity != null)
            {
                // An unknown activity leaves the root without text but still filled by
                // LocalFiltrate.
                RootNode.Text = activity.Name;
            }

            TreeNodeUList.ChildNodes.Add(RootNode);

            bFilterVisible = false;
            LocalFiltrate(ref RootNode, handinfo, bFilterChecked, out bFilterVisible);

            return null;
        }

        /// <summary>
        /// 过滤角色选择
        /// </summary>
        /// <param name="Rootnode"></param>
        /// <param name="handinfo"></param>
        /// <param name="bFilterChecked"></param>
        /// <param name="bFilterVisible"></param>
        private void LocalFiltrate(ref TreeNode Rootnode, HandOverInfoStru handinfo,
            bool bFilterChecked, out bool bFilterVisible)
        {

            // bFilterVisible reports whether the activity defines a filter depth, so the caller
            // can offer filtering. Filtering is applied only when that is true and bFilterChecked
            // asks for it.
            bFilterVisible = false;
            MwFlowNode activity = m_ModelAgent.GetActivityById(handinfo.ActiveID);

            if (activity != null)
            {
                if (activity.RoleFilterDeep > 0)
                {
                    bFilterVisible = true;
                }

                MwFlowRolePurview[] actpriv = WorkflowModelObjects.CreateFlowActivityPermission(m_handler).GetActivityPermissions(activity.ID);
                if (actpriv != null)
                {
                    // Each permission adds to the same root. Shared role prefixes merge through
                    // FindSameNode, and no users are pre-checked because IsCheckuser is false.
                    for (int i = 0; i < actpriv.Length; i++)
                    {
                        UserNodeStru NodeInfo = new UserNodeStru();
                        NodeInfo.ActiveID = activity.ID;
                        NodeInfo.NodeDefaultUser = actpriv[i].DefaultUnderTakeMan;
                        NodeInfo.NodeGroupUserID = actpriv[i].GroupID;
                        NodeInfo.NodeText = activity.Name;
                        NodeInfo.HandInfo = handinfo;
                        if (bFilterVisible && bFilterChecked)
                        {
                            ForwardFiltrate(ref Rootnode, NodeInfo, handinfo.CaseNo, false);
                        }
                        else
                        {
                            HandOverNoFiltrate(ref Rootnode, NodeInfo, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 直接转交的过程转化函数
        /// </summary>
        /// <param name="handinfo"></param>
        /// <param name="TreeStruct"></param>
        /// <returns></returns>
        public string FillTreeView_Forward(HandOverInfoStru handinfo, ref TreeNode TreeStruct, bool bFilterChecked, out bool bFilterVisbale)
        {
            // Builds one root per successor activity of the current one. A successor whose line
            // rule fails gets a labelled root without users. The others get users from each
            // permission, filtered or as role trees.
            bFilterVisbale = false;
            if (TreeStruct == null)
                throw new ArgumentNullException("TreeStruct==null");

            int ID0 = handinfo.ID0;
            string CaseNo = handinfo.CaseNo;
            int FlowID = handinfo.FlowID;
            int ActiveID = handinfo.ActiveID;
            int UndertakeManCode = handinfo.UnderTakeMan;

            TreeStruct.ChildNodes.Clear();
            FlowActivity activityobj = WorkflowModelObjects.CreateFlowActivity(m_handler);

            bool IsCheckuser = true;

            MwFlowNode[] pactivity = activityobj.GetNextActivities(ActiveID);

            // A null successor array produces a message with the activity ID. An empty array
            // leaves the tree empty and returns null.
            if (pactivity == null)
            {
                return "未发现后继节点[" + ActiveID + "]";
            }

            // The current activity's node ID in the flow is the start of each line looked up
            // below.
            int preNodeID = activityobj.GetNodeIDByActivityID(ActiveID);
            int index = 0;
            FlowRoute flowrouteobj = WorkflowModelObjects.CreateFlowRoute(m_handler);

            foreach (MwFlowNode node in pactivity)
            {
                bool expand = false;
                TreeNode RootNode = new TreeNode();
                RootNode.SelectAction = TreeNodeSelectAction.None;
                RootNode.Text = node.Name;
                // The root carries the cooperate flag in Target and, when a line exists, the line
                // group in ImageToolTip.
                RootNode.Target = node.CooperateFlag.ToString();

                LineStruct linestruct =
                    flowrouteobj.GetLineBetweenNodes(FlowID, preNodeID,
                    Convert.ToInt32(node.IdInFlow));
                if (linestruct != null)
                {
                    RootNode.ImageToolTip = linestruct.Group.ToString(CultureInfo.CurrentCulture);
                }

                //检查该节点能否转交事项
                int RuleID = linestruct != null ? linestruct.RuleID : 0;
                bool PassLine = true;
                if (RuleID > 0)
                {
                    // Any exception while building parameters or evaluating the rule is swallowed
                    // and leaves PassLine true.
                    try
                    {
                        MelveTec.RuleLib.NameValuePair paraNameValue =
                            new MelveTec.RuleLib.NameValuePair();

                        // The rule receives the case number, ID0, the current user and the
                        // connection details. CheckLinePass masks the connection string when
                        // logging.
                        paraNameValue.Add("CaseNo", CaseNo);
                        paraNameValue.Add("ID0",
                            ID0.ToString(CultureInfo.CurrentCulture));

                        paraNameValue.Add("UserID",
                            handinfo.CurrentManCode.ToString(CultureInfo.CurrentCulture));
                        paraNameValue.Add("DataServerType",
                            m_handler.DbContext.ConnectionInfo.DataServerType);
                        paraNameValue.Add("connectionString",
                            m_handler.DbContext.ConnectionInfo.ConnectionString);

                        PassLine = CheckLinePass(RuleID, paraNameValue);
                    }
                    catch { }
                }

                TreeStruct.ChildNodes.Add(RootNode);
                // index counts roots added, so index-1 is this activity's root. Blocked successors
                // are counted too.
                index++;
                // A blocked successor keeps its root, with no children, the rule description as
                // its tooltip and a text formatted with LineCutByRule.
                if (!PassLine)
                {
                    MelveTec.RuleLib.FlowRuleCtrl rulectrl = new MelveTec.RuleLib.FlowRuleCtrl();
                    rulectrl.Init(m_handler);
                    MelveTec.RuleLib.FlowRuleStru ruleinfo = rulectrl.GetRule(RuleID);
                    RootNode.ChildNodes.Clear();
                    RootNode.ToolTip = ruleinfo.Describe;
                    RootNode.Text = string.Format(Resources.LineCutByRule, RootNode.Text);
                    continue;
                }


                //节点规则检查通过,再获取权限
                if (node.RoleFilterDeep > 0)
                {
                    bFilterVisbale = true;
                }

                MwFlowRolePurview[] actpriv =
                    WorkflowModelObjects.CreateFlowActivityPermission(m_handler).GetActivityPermissions(node.ID);

                if (actpriv != null)
                {
                    foreach (MwFlowRolePurview actp in actpriv)
                    {
                        bool passNode;
                        string DefaultUsers = actp.DefaultUnderTakeMan;

                        UserNodeStru NodeInfo = new UserNodeStru();
                        NodeInfo.ActiveID = node.ID;
                        NodeInfo.NodeDefaultUser = DefaultUsers;
                        NodeInfo.NodeGroupUserID = actp.GroupID;
                        NodeInfo.NodeText = node.Name;

                        NodeInfo.UndertakeManCode = UndertakeManCode;
                        NodeInfo.preUndertakeManCode = handinfo.preUndertakeManCode;
                        NodeInfo.HandInfo = handinfo;
                        // Filtering applies per successor: only when it defines a depth and the
                        // caller asked for filtering.
                        if (node.RoleFilterDeep > 0 && bFilterChecked)
                        {
                            passNode = ForwardFiltrate(ref RootNode, NodeInfo, CaseNo, IsCheckuser);
                            if (!expand)
                                expand = passNode;
                        }
                        else
                        {
                            passNode = HandOverNoFiltrate(ref RootNode, NodeInfo, IsCheckuser);
                            if (!expand)
                                expand = passNode;
                        }

                    }
                    // IsCheckuser is cleared after the first successor where a default user was
                    // checked. Later successors then show their users unchecked, while every
                    // permission of that first successor could still check defaults.
                    if (expand)
                    {
                        //展开当前节点
                        TreeStruct.ChildNodes[index - 1].Expanded = true;
                        IsCheckuser = false;
                    }
                }
            }

            // A single successor is always expanded, even when none of its users were checked.
            if (pactivity.Length == 1 && TreeStruct.ChildNodes.Count > 0)
            {
                TreeStruct.ChildNodes[0].Expanded = true;
            }

            return null;
        }

        /// <summary>
        /// 检查新线路是否满足转交条件
        /// </summary>
        /// <param name="ruleID"></param>
        /// <param name="paraNameValuelst"></param>
        /// <returns></returns>
        private bool CheckLinePass(int ruleID, MelveTec.RuleLib.NameValuePair paraNameValuelst)
        {
            // Evaluates a line rule and returns its value as a bool. Every failure returns true,
            // including an evaluation error, a null result or an exception, so those lines stay
            // open.
            try
            {
                MelveTec.RuleLib.EvalExpress express = new MelveTec.RuleLib.EvalExpress(m_handler);
                logger.Info("\n执行规则库 " + ruleID);
                foreach (string key in paraNameValuelst.NameValue.Keys)
                {
                    // The connection string is logged masked, while the other parameters are
                    // logged in full.
                    if (key == "connectionString")
                    {
                        logger.Info("EvalLog: " + key + ": ******");
                        continue;
                    }
                    logger.Info("EvalLog: " + key + ": " + paraNameValuelst.NameValue[key].ToString());
                } 
                
                object returnValue = express.Eval(paraNameValuelst, ruleID);
                if (express.HaveError)
                {
                    logger.Error(express.ErrorMessage);
                }
                else
                {
                    if (returnValue != null)
                    {
                        logger.Info(express.ErrorMessage);
                        // Convert.ToBoolean accepts values such as the string "False" or the
                        // number 0, both giving false.
                        return Convert.ToBoolean(returnValue);
                    }
                    else
                    {
                        logger.Info(express.ErrorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("CheckLinePass", ex);
            }

            return true;
        }

        /// <summary>
        /// 回退的过程转化函数
        /// </summary>
        /// <param name="TreeStruct"></param>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public string FillTreeView_Back(HandOverInfoStru handinfo,
            ref TreeNode TreeStruct, bool bFilterChecked, out bool bFilterVisable, int BackActiveID)
        {
            // bFilterVisable is true on every path, so filtering is always offered for a back
            // handover.
            bFilterVisable = true;
            if (TreeStruct == null)
                throw new ArgumentNullException("TreeViewMovetoUsers");
            TreeStruct.ChildNodes.Clear();

            // Without a target activity, meaning an ID below 1, nothing is built and a message is
            // returned.
            if (BackActiveID < 1)
            {
                return Resources.CanntHandOverNoFineBackNode;
            }
            string CaseNo = handinfo.CaseNo;
            int FlowID = handinfo.FlowID;
            int ActiveID = BackActiveID;
            int UndertakeManCode = handinfo.UnderTakeMan;
            int preUndertakeManCode = handinfo.preUndertakeManCode;

            MwFlowNode[] pactivity = null;


            FlowActivity activityobj = WorkflowModelObjects.CreateFlowActivity(m_handler);

            //检查当前位置，看看能不能退回前置节点
            if (handinfo.ActiveID == ActiveID)
            {
                //输入的节点就是回退的节点
                pactivity = activityobj.GetPreviousActivities(ActiveID);

            }
            else
            {
                //需要退回到指定节点上去
                pactivity = new MwFlowNode[] { m_ModelAgent.GetActivityById(ActiveID) };
            }

            //检查当前能否回退
            string mulactive = m_WFHandOverChecking.checkMulHandOver(CaseNo, handinfo.ActiveID);
            // A non-empty reply from checkMulHandOver blocks going back, and it is appended to the
            // message.
            if (!string.IsNullOrEmpty(mulactive))
            {
                return Resources.CanntHandOverBackByMultiDoing + mulactive;
            }

            bool IsCheckuser = true;
            // The line is looked up from the candidate to the current node, because going back
            // runs against a forward line.
            int preNodeID = m_ModelAgent.GetNodeIDByActivityID(handinfo.ActiveID);
            if (pactivity == null || pactivity.Length == 0)
            {
                return string.Format(Resources.CanntHandOverNodeDeleted, handinfo.ActiveID);
            }

            FlowRoute flowrouteobj = WorkflowModelObjects.CreateFlowRoute(m_handler);

            foreach (MwFlowNode node in pactivity)
            {
                TreeNode RootNode = new TreeNode();
                RootNode.SelectAction = TreeNodeSelectAction.None;
                RootNode.Text = node.Name;
                RootNode.Target = node.CooperateFlag.ToString();
                LineStruct lineStruct = flowrouteobj.GetLineBetweenNodes(FlowID,
                    Convert.ToInt32(node.IdInFlow, CultureInfo.CurrentCulture), preNodeID);

                if (lineStruct != null)
                {
                    RootNode.ImageToolTip = lineStruct.Group.ToString(CultureInfo.CurrentCulture);
                }

                TreeStruct.ChildNodes.Add(RootNode);

                string NodeText = node.Name;
                UserNodeStru NodeInfo = new UserNodeStru();
                NodeInfo.ActiveID = node.ID;
                NodeInfo.NodeDefaultUser = "";
                NodeInfo.HandInfo = handinfo;
                NodeInfo.NodeText = NodeText;
                NodeInfo.preUndertakeManCode = preUndertakeManCode;
                NodeInfo.UndertakeManCode = UndertakeManCode;

                // With filtering, users come from this activity's handover history and the
                // previous handler is pre-checked. Without it, role trees come from the
                // permissions, with their default users.
                if (bFilterChecked)
                {
                    if (BackFiltrate(ref RootNode, NodeInfo, CaseNo, IsCheckuser))
                    {
                        RootNode.Expanded = true;
                        // As in the forward tree, only the first activity with a checked user
                        // keeps pre-checks. Later ones show users unchecked.
                        IsCheckuser = false;
                    }
                }
                else
                {
                    MwFlowRolePurview[] actpriv =
                        WorkflowModelObjects.CreateFlowActivityPermission(m_handler).GetActivityPermissions(node.ID);
                    if (actpriv != null)
                    {
                        foreach (MwFlowRolePurview actp in actpriv)
                        {
                            // The same NodeInfo is reused, and only the role and defaults change
                            // for each permission.
                            NodeInfo.NodeGroupUserID = actp.GroupID;
                            NodeInfo.NodeDefaultUser = actp.DefaultUnderTakeMan;
                            if (HandOverNoFiltrate(ref RootNode, NodeInfo, IsCheckuser))
                            {
                                RootNode.Expanded = true;
                                IsCheckuser = false;
                            }

                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 回退的过程转化函数
        /// </summary>
        /// <param name="TreeNodeUList"></param>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public string FillTreeView_backToAllocate(HandOverInfoStru handinfo, ref TreeNode TreeNodeUList)
        {
            // Replaces the tree with one expanded root for the current activity, holding a single
            // unchecked node for the previous handler.
            if (TreeNodeUList == null)
                throw new ArgumentNullException("TreeViewMovetoUsers");

            int ActiveID = handinfo.ActiveID;
            int preUndertakeManCode = handinfo.preUndertakeManCode;
            TreeNodeUList.ChildNodes.Clear();
            TreeNode RootNode = new TreeNode();

            RootNode.SelectAction = TreeNodeSelectAction.None;
            RootNode.Expanded = true;

            UserNodeStru NodeInfo = new UserNodeStru();
            MwFlowNode activity = m_ModelAgent.GetActivityById(ActiveID);
            // An unknown activity leaves the root text empty and NodeInfo.ActiveID at its default,
            // which then goes into the user node's value.
            if (activity != null)
            {
                RootNode.Text = activity.Name;
                NodeInfo.ActiveID = activity.ID;
                NodeInfo.NodeText = activity.Name;
            }
            TreeNodeUList.ChildNodes.Add(RootNode);
            NodeInfo.preUndertakeManCode = preUndertakeManCode;
            NodeInfo.UndertakeManCode = preUndertakeManCode;
            // BackToAllocateFiltrate lists NodeInfo.UndertakeManCode, which is set here to the
            // previous handler.
            BackToAllocateFiltrate(ref RootNode, NodeInfo);

            return null;
        }

        /// <summary>
        /// 恢复的过程转化函数
        /// </summary>
        /// <param name="TreeNodeUList"></param>
        /// <returns></returns>
        public string FillTreeView_Return(HandOverInfoStru handinfo, ref TreeNode TreeNodeUList)
        {
            // Replaces the tree with the flow's start activity as root and one unchecked node for
            // the handler on the case's LiuShuiHao 0 record.
            if (TreeNodeUList == null)
                throw new ArgumentNullException("TreeViewMovetoUsers");
            string CaseNo = handinfo.CaseNo;
            int FlowID = handinfo.FlowID;
            TreeNodeUList.ChildNodes.Clear();
            FlowActivity activityobj = WorkflowModelObjects.CreateFlowActivity(m_handler);
            MwFlowNode anyNodeEntity = activityobj.GetFlowStartActivity(FlowID);

            // GetCreateCaseManGroupCode gives -1 when no such handler is found, and the node is
            // then built for ID -1.
            int CreateCaseManGroupCode = GetCreateCaseManGroupCode(CaseNo);
            TreeNode RootNode = new TreeNode();
            RootNode.SelectAction = TreeNodeSelectAction.None;
            RootNode.Expanded = true;

            UserNodeStru NodeInfo = new UserNodeStru();
            NodeInfo.ActiveID = anyNodeEntity.ID;
            NodeInfo.NodeText = anyNodeEntity.Name;
            NodeInfo.HandInfo = handinfo;
            RootNode.Text = anyNodeEntity.Name;
            TreeNodeUList.ChildNodes.Add(RootNode);
            NodeInfo.UndertakeManCode = CreateCaseManGroupCode;
            ReturnFiltrate(ref RootNode, NodeInfo);
            return null;
        }

        /// <summary>
        /// 恢复的过程转化函数
        /// </summary>
        /// <param name="TreeNodeUList"></param>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public string FillTreeView_WinToReturn(HandOverInfoStru handinfo, ref TreeNode TreeNodeUList)
        {
            // Replaces the tree with one root for the previous activity, holding an unchecked node
            // for the previous handler.
            if (TreeNodeUList == null)
                throw new ArgumentNullException("TreeViewMovetoUsers");

            int preUndertakeManCode = handinfo.preUndertakeManCode;
            int preActiveID = handinfo.preActiveID;

            TreeNodeUList.ChildNodes.Clear();
            TreeNode RootNode = new TreeNode();
            RootNode.SelectAction = TreeNodeSelectAction.None;
            RootNode.Expanded = true;

            UserNodeStru NodeInfo = new UserNodeStru();
            NodeInfo.ActiveID = preActiveID;
            NodeInfo.NodeText = m_ModelAgent.GetActivityNameByID(preActiveID);
            NodeInfo.HandInfo = handinfo;
            RootNode.Text = NodeInfo.NodeText;
            TreeNodeUList.ChildNodes.Add(RootNode);
            NodeInfo.UndertakeManCode = preUndertakeManCode;
            ReturnFiltrate(ref RootNode, NodeInfo);
            return null;
        }

        /// <summary>
        /// 获取是谁弄过事项
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        private int GetCreateCaseManGroupCode(string CaseNo)
        {
            // Reads 承办人ID from the case record whose LiuShuiHao is 0. It returns -1 for an empty
            // case number or a null or DBNull field.
            if (string.IsNullOrEmpty(CaseNo))
                return -1;

            LANDFLOWGLOB GLOB = new LANDFLOWGLOB();
            GLOB.AnJianBianHao = CaseNo;
            GLOB.LiuShuiHao = 0;
            DAO4LANDFLOWGLOB flowdao = new DAO4LANDFLOWGLOB(GLOB, m_handler);
            object CreateManLoginname = flowdao.GetOneField("承办人ID");
            if (CreateManLoginname == DBNull.Value || CreateManLoginname == null)
                return -1;

            return Convert.ToInt32(CreateManLoginname, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// 再分配的过程转化函数
        /// </summary>
        /// <param name="TreeNodeUList"></param>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public string FillTreeView_allocate(HandOverInfoStru handinfo, ref TreeNode TreeNodeUList)
        {
            // Replaces the tree with one root for the current activity, listing unchecked users of
            // every department the undertaker belongs to.
            if (TreeNodeUList == null)
                throw new ArgumentNullException("TreeViewMovetoUsers");

            int ActiveID = handinfo.ActiveID;
            int UndertakeManCode = handinfo.UnderTakeMan;
            TreeNodeUList.ChildNodes.Clear();
            TreeNode RootNode = new TreeNode();

            RootNode.SelectAction = TreeNodeSelectAction.None;
            RootNode.Expanded = true;

            // A separate model agent on the same handler supplies the activity name.
            RootNode.Text = new WFModelAgent(m_handler).GetActivityNameByID(ActiveID);

            TreeNodeUList.ChildNodes.Add(RootNode);
            AllocateFiltrate(ref RootNode, UndertakeManCode, ActiveID);
            return null;
        }

        /// <summary>
        /// 事项节点属性为子流程的时候
        /// </summary>
        /// <param name="TreeNodeUList"></param>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public string FillTreeView_InToSubFlow(HandOverInfoStru handinfo,
            ref TreeNode TreeNodeUList, bool bFilterChecked, out bool bFilterVisible)
        {
            // Moves into a sub-flow: the root becomes the sub-flow's start activity, filled from
            // that activity's permissions like a local handover.
            bFilterVisible = false;
            if (TreeNodeUList == null)
                throw new ArgumentNullException("TreeViewMovetoUsers");

            //检查是否正在会签
            string mulActive = m_WFHandOverChecking.checkMulHandOver(handinfo.CaseNo, handinfo.ActiveID);
            // A non-empty reply from the multi-handover check is returned as is and nothing is
            // built.
            if (!string.IsNullOrEmpty(mulActive))
            {
                return mulActive;
            }

            int ActiveID = handinfo.ActiveID;
            TreeNodeUList.ChildNodes.Clear();
            TreeNode RootNode = new TreeNode();

            RootNode.SelectAction = TreeNodeSelectAction.None;
            RootNode.Expanded = true;

            MwFlowNode activity = m_ModelAgent.GetActivityById(ActiveID);
            // Unlike the other branches, a missing activity throws a DataException instead of
            // returning a message.
            if (activity == null)
            {
                //节点诸如 {0} 已经被删除，不能进行智能转交,请直接转交
                throw new DataException(
                    string.Format(Resources.CanntHandOverNodeDeleted, ActiveID));
            }

            int SubFlowID = activity.SubFlowID;
            MwFlowNode subFlowStartNode = WorkflowModelObjects.CreateFlowActivity(m_handler).GetFlowStartActivity(SubFlowID);
            // Without a start activity for SubFlowID, the tree stays empty and null is returned.
            if (subFlowStartNode != null)
            {
                bFilterVisible = true;

                RootNode.Text = subFlowStartNode.Name;
                TreeNodeUList.ChildNodes.Add(RootNode);
                // ActiveID is switched to the sub-flow start so that LocalFiltrate reads that
                // activity's filter depth and permissions.
                handinfo.ActiveID = subFlowStartNode.ID;
                LocalFiltrate(ref RootNode, handinfo, bFilterChecked, out bFilterVisible);
            }

            return null;
        }

        /// <summary>
        /// <para>是父流程中的子流程节点转交出来</para>
        /// <para>自动定位到mother节点</para>
        /// </summary>
        /// <param name="TreeNodeUList"></param>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public string FillTreeView_OutFromSubFlow(HandOverInfoStru handinfo, ref TreeNode TreeNodeUList,
            bool bFilterChecked, out bool bFilterVisable)
        {
            // Leaves a sub-flow by rebuilding the forward tree from the parent flow's activity
            // recorded on the entry record. The candidates are the successors of that parent
            // activity.
            bFilterVisable = false;
            int ID0 = handinfo.ID0;
            string CaseNo = handinfo.CaseNo;
            int FlowID = handinfo.FlowID;
            int ActiveID = handinfo.ActiveID;

            //检查是否正在会签
            string mulActive = m_WFHandOverChecking.checkMulHandOver(CaseNo, ActiveID);
            if (!string.IsNullOrEmpty(mulActive))
            {
                return mulActive;
            }

            //检查是否有返回父流程ID
            LANDFLOWGLOB glob = new LANDFLOWGLOB();
            glob.ID0 = ID0;
            glob.AnJianBianHao = CaseNo;
            DAO4LANDFLOWGLOB globdao = new DAO4LANDFLOWGLOB(glob, m_handler);
            // The current record's 母流程入口ID0 field holds the parent entry's ID0. Null, DBNull or 0
            // means no parent, and a message is returned.
            object GLOBID0 = globdao.GetOneField("母流程入口ID0");
            if (GLOBID0 == null || GLOBID0 == DBNull.Value || Convert.ToInt32(GLOBID0, CultureInfo.CurrentCulture) == 0)
            {
                //无法找到案件诸如{0}属于父流程
                return string.Format(Resources.CanntHandOverNoFindMotherFlow, CaseNo);
            }

            glob = new LANDFLOWGLOB();
            glob.ID0 = Convert.ToInt32(GLOBID0, CultureInfo.CurrentCulture);
            glob.AnJianBianHao = CaseNo;
            // The same DAO is pointed at the parent entry record by ID0 and the same case number.
            // A missing record gives a message naming both values.
            globdao.SetEntity(glob);
            LANDFLOWGLOB anyflow = globdao.GetOne();
            if (anyflow == null)
            {
                //案卷诸如 {1} 的母入口Id0属性：{0} 错误，无法完成流程完整性和智能转交
                return string.Format(Resources.CanntHandOverInvalidMuID0, GLOBID0, CaseNo);
            }

            // The parent's activity, flow and ID0 come from its record. The current user, the
            // undertaker and the previous undertaker are carried over from the sub-flow request.
            HandOverInfoStru MuHandInfo = new HandOverInfoStru();
            MuHandInfo.ActiveID = Convert.ToInt32(anyflow.HuoDongID, CultureInfo.CurrentCulture);
            MuHandInfo.CaseNo = anyflow.AnJianBianHao;
            MuHandInfo.CurrentManCode = handinfo.CurrentManCode;
            MuHandInfo.CurrentnManName = handinfo.CurrentnManName;
            MuHandInfo.FlowID = Convert.ToInt32(anyflow.LiuChengID, CultureInfo.CurrentCulture);
            MuHandInfo.ID0 = Convert.ToInt32(anyflow.ID0, CultureInfo.CurrentCulture);
            MuHandInfo.preUndertakeManCode = handinfo.preUndertakeManCode;
            MuHandInfo.UnderTakeMan = handinfo.UnderTakeMan;

            return FillTreeView_Forward(MuHandInfo, ref TreeNodeUList, bFilterChecked, out bFilterVisable);
        }
        #endregion

        #endregion
    }
}
