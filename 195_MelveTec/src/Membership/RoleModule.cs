/*
 * Builds ASP.NET TreeView node trees from a role hierarchy whose codes are hyphen-separated paths,
 * optionally hanging users under the roles they belong to, and also intersects the user lists of
 * two roles. Each FillOneRoleTree overload follows the same steps. It creates or reuses a root
 * node and collects role nodes both in a Hashtable keyed by role code and in an ArrayList in
 * insertion order. It then attaches every non-root node to the node whose code is its own code
 * minus the last "-segment". Finally, when users are wanted, it adds user nodes from a SQL query
 * on the shared handler. RoleTreeOption controls check boxes, check state and links.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using ZalraVia.QuickDataBase;

namespace MelveTec.Membership
{
    class RoleModule
    {
        #region 定义

        /// <summary>
        /// This handler is the only state. Every query and every RoleRelation or UserRoleRelation
        /// this class creates runs on it, and the class never opens, closes or replaces it.
        /// </summary>
        private IDataBaseHandler m_handler;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造数据查询方法函数
        /// </summary>
        /// <param name="handler">数据库操作对象</param>
        public RoleModule(IDataBaseHandler handler)
        {
            // Checked once here, so every later method can use m_handler without testing it for
            // null.
            if (handler == null)
                throw new ArgumentNullException();

            m_handler = handler;
        }

        #endregion

        #region 从角色数据库生成

        /// <summary>
        /// 填写角色树
        /// </summary>
        /// <param name="tree"></param>
        public void FillTree(ref TreeView tree)
        {
            // One option object is shared by all three trees, and only ShowUser is set, so the
            // other options keep whatever defaults RoleTreeOption gives them. The tree is passed
            // by ref, but only its Nodes collection is changed; the caller's reference is never
            // replaced.
            RoleTreeOption option = new RoleTreeOption();
            option.ShowUser = true;
            // Each of the three fixed root codes produces its own tree, added as a separate
            // top-level node in this order.
            tree.Nodes.Add(FillOneRoleTree("1", option));

            tree.Nodes.Add(FillOneRoleTree("2", option));

            tree.Nodes.Add(FillOneRoleTree("3", option));
        }

        /// <summary>
        /// 填写角色树
        /// </summary>
        /// <param name="RoleCode">角色编码</param>
        /// <param name="Option">树形参数</param>
        /// <returns>角色树的根节点</returns>
        public TreeNode FillOneRoleTree(string RoleCode, RoleTreeOption Option)
        {
            // Passing null as the root makes the worker overload look up the role itself and
            // create the root node from that role's info.
            return FillOneRoleTree(null, RoleCode, Option);
        }

        /// <summary>
        /// 填写角色树
        /// </summary>
        /// <param name="RootNode">角色树的根节点</param>
        /// <param name="RoleCode">角色编码</param>
        /// <param name="Option">树形参数</param>
        /// <returns>角色树的根节点</returns>
        public TreeNode FillOneRoleTree(TreeNode RootNode, string RoleCode, RoleTreeOption Option)
        {
            //判断RoleCode是否为空
            if (string.IsNullOrEmpty(RoleCode))
                return null;

            //当RootNode为空时创建节点
            if (RootNode == null)
            {
                // The root is built from the role's own info, so its Value equals RoleCode. The
                // linking loop below relies on this to recognise and skip the root.
                RoleInfoPack roleInfo = new RoleRelation(m_handler).GetOneRoleInfo(RoleCode);
                RootNode = CreateRoleNode(roleInfo, Option);
            }

            //定义哈希表
            Hashtable hash = new Hashtable();
            //哈希表添加根节点,RoleCode为键值，RootNode为值
            hash.Add(RoleCode, RootNode);

            //定义ArrayList集合并添加根节点
            ArrayList arrSet = new ArrayList();
            // The list keeps insertion order: the root first, then the sub-roles in the order
            // GetAllRolesInRole returns them. The linking loop walks this list, while the
            // Hashtable gives direct lookup of a parent by its code.
            arrSet.Add(RootNode);

            //由角色编码RoleCode 返回完整的角色结构信息数组对象（包括角色namepath关系和角色编码）
            RoleInfoPack[] subRoleInfoList = new RoleRelation(m_handler).GetAllRolesInRole(RoleCode);

            //判断角色结构信息数组对象是否为空，遍历该节点（RoleInfoPack对象）
            if (subRoleInfoList != null && subRoleInfoList.Length > 0)
            {
                // A code already in the Hashtable is skipped. A repeated code in the returned
                // list, or the root's own code, therefore creates only one node, and Hashtable.Add
                // never sees a duplicate key.
                foreach (RoleInfoPack pack in subRoleInfoList)
                {
                    //判断哈希表中key为pack.RoleCode的值是否为空
                    if (hash[pack.RoleCode] == null)
                    {
                        //以子角色创建树型节点
                        TreeNode subNode = CreateRoleNode(pack, Option);
                        //哈希表添加节点
                        hash.Add(pack.RoleCode, subNode);
                        //ArrayList集合中添加subNode节点
                        arrSet.Add(subNode);
                    }
                }

                //遍历ArrayList集合,为角色树构造
                foreach (object obj in arrSet)
                {
                    //强制转换为节点类型
                    TreeNode node = obj as TreeNode;
                    //获取角色编码
                    string NodeValue = node.Value;

                    //跳过根节点
                    if (NodeValue != RoleCode)
                    {//取出父角色的编码信息
                        //判断角色编码NodeValue是否有“-”节点存在，返回“-”节点的最后索引indxNodeValue
                        int indxNodeValue = NodeValue.LastIndexOf('-');
                        // The parent is found by cutting the code at its last hyphen: "A-B-C"
                        // gives index 3 and parent "A-B". A code without a hyphen gives -1, and
                        // one starting with "-" gives 0; both are left unattached. A node whose
                        // parent code is not in the Hashtable is also left out. Such nodes are not
                        // reachable from the returned root. The parent only has to be in the
                        // Hashtable, not yet attached itself, so the order of the list does not
                        // affect the final shape.
                        if (indxNodeValue > 0)
                        {
                            //截取角色编码NodeValue从0到“-”节点的最后索引indxNodeValue的值
                            string parentRoleCode = NodeValue.Substring(0, indxNodeValue);
                            //判断key为parentRoleCode的值是否为空
                            if (hash[parentRoleCode] != null)
                            {
                                //获取当前节点的父节点，并为父节点添加树节点
                                TreeNode parentNode = hash[parentRoleCode] as TreeNode;
                                // The Hashtable entry is the same object as node, because each
                                // node was stored under its own Value when it was added to the
                                // list. After this loop, users from
                                // GetAllUsersInRoleDataSetForTree are hung under the role node
                                // whose code matches each row's 编码. Rows whose code is not in the
                                // tree are dropped.
                                parentNode.ChildNodes.Add(hash[NodeValue] as TreeNode);
                            }
                        }
                    }
                }
            }

            //判断是否加载用户
            if (Option.ShowUser)
            {
                ///获取所有该角色下的用户集合数据表
                DataSet usersDs = GetAllUsersInRoleDataSetForTree(RoleCode);
                //判断该用户集合是否为空

                if (usersDs != null && usersDs.Tables[0].Rows.Count > 0)
                {
                    //遍历数据集中的数据行
                    foreach (DataRow row in usersDs.Tables[0].Rows)
                    {
                        //按照行别转换为字符串类型
                        string NodeValue = Convert.ToString(row["编码"]);
                        //判断输入角色的节点编码是否为空
                        if (hash[NodeValue] != null)
                        {
                            //强制转换为树型节点，返回该树节点下的子节点
                            TreeNode node = hash[NodeValue] as TreeNode;
                            //为该树节点添加用户节点
                            node.ChildNodes.Add(CreateUserNode(row, Option));
                        }
                    }
                }
            }

            //返回节点信息
            return RootNode;
        }

        /// <summary>
        /// 填写角色树
        /// </summary>
        /// <param name="RootNode">父节点</param>
        /// <param name="RoleCode">角色编码</param>
        /// <param name="Option">树形结构类型</param>
        /// <param name="UserID">用户ID的字符串数字</param>
        /// <param name="RoleID">角色ID的字符串数字</param>
        /// <returns>树形结构节点信息</returns>
        public TreeNode FillOneRoleTree(TreeNode RootNode, string RoleCode, RoleTreeOption Option, string[] UserID, string[] RoleID)
        {
            // Unlike the three-argument overload, this one never calls GetAllRolesInRole. With
            // ShowUser off it draws only the roles that GetCodeByRoleCode returns for RoleID. With
            // ShowUser on it draws the role paths returned for the users in UserID. It then adds a
            // user node only where the row's role code is in the tree and its user ID is one of
            // UserID. UserID is always read through Length, so it must be a non-null array even
            // when empty.
            UserRoleRelation relation = new UserRoleRelation(m_handler);
            //判断RoleCode是否为空
            if (string.IsNullOrEmpty(RoleCode))
                return null;

            //当RootNode为空时创建节点
            if (RootNode == null)
            {
                //根据角色编码RoleCode获取角色信息。
                RoleInfoPack root = new RoleRelation(m_handler).GetOneRoleInfo(RoleCode);
                //创建节点
                RootNode = CreateRoleNode(root, Option);
            }
            //创建Hash结构
            Hashtable hashRole = new Hashtable();
            // hashUser works only as a set of the requested user IDs. Its values, all the root
            // node, are never read; they are only tested for non-null.
            Hashtable hashUser = new Hashtable();
            //将根节点添加到哈希表中
            hashRole.Add(RoleCode, RootNode);
            //遍历UserID的节点个数，将节点加入哈希表hashUser
            if (UserID.Length != 0)
                for (int i = 0; i < UserID.Length; i++)
                {
                    // Hashtable.Add throws ArgumentException on a repeated key, so the same ID
                    // must not appear twice in UserID.
                    hashUser.Add(UserID[i], RootNode);
                }

            //创建ArrayList类型的集合
            ArrayList arrSet = new ArrayList();
            //将根节点加入集合arrSet
            arrSet.Add(RootNode);

            //判断是否不显示用户
            if (!Option.ShowUser)
            {
                //查询角色ID对应的角色编码集合
                List<string> listPath = relation.GetCodeByRoleCode(RoleID);
                //集合不为空
                if (listPath != null)
                {
                    //创建RoleInfoPack对象数组，数组长度为listpath集合的长度
                    RoleInfoPack[] subRoleInfoList = new RoleInfoPack[listPath.Count];
                    //判断list集合对象不为空
                    if (listPath != null)
                    {
                        //遍历listpath集合对象，以获取输入的角色编码创建树节点
                        for (int i = 0; i < listPath.Count; i++)
                        {
                            // Each code gets its own RoleRelation and its own lookup, so the
                            // number of queries grows with the length of listPath.
                            subRoleInfoList[i] = new RoleRelation(m_handler).GetOneRoleInfo(listPath[i]);
                        }

                        //判断subRoleInfoList结构节点信息数组对象不为空，且大于0
                        if (subRoleInfoList != null && subRoleInfoList.Length > 0)
                        {
                            //遍历subRoleInfoList结构节点信息数组对象
                            foreach (RoleInfoPack pack in subRoleInfoList)
                            {
                                //判断结构节点内key为pack.RoleCode的值是否为空
                                if (hashRole[pack.RoleCode] == null)
                                {
                                    //以子角色创建树型节点
                                    TreeNode subNode = CreateRoleNode(pack, Option);
                                    //判断角色编码是否在输入的角色中
                                    for (int i = 0; i < RoleID.Length; i++)
                                    {
                                        // ShowCheckBox ends true only when the role code equals
                                        // one of the RoleID strings. The loop breaks on the first
                                        // match and otherwise keeps resetting the flag to false.
                                        // Example: with RoleID {"A", "A-B"} and code "A-B", the
                                        // first pass sets false and the second sets true and
                                        // breaks. With an empty RoleID the body never runs, so the
                                        // value set by CreateRoleNode stays.
                                        if (Convert.ToString(pack.RoleCode) == RoleID[i])
                                        {
                                            subNode.ShowCheckBox = true;
                                            break;
                                        }
                                        else
                                        {
                                            subNode.ShowCheckBox = false;
                                        }
                                    }
                                    //结构节点内添加subNode对应pack.RoleCode的节点
                                    hashRole.Add(pack.RoleCode, subNode);
                                    //集合添加树节点列表
                                    arrSet.Add(subNode);
                                }
                            }
                            //遍历节点集合arrSet
                            foreach (object obj in arrSet)
                            {
                                //转换为树节点类型
                                TreeNode node = obj as TreeNode;
                                //获取节点编码
                                string NodeValue = node.Value;
                                //判断节点编码是否为根节点编码
                                if (NodeValue != RoleCode)
                                {
                                    //定义indxNodeValue，该值为分隔符“-”的最后一个字符所在位置索引号
                                    int indxNodeValue = NodeValue.LastIndexOf('-');//LastIndexOf返回的是字符所在的索引号
                                    //判断分隔符“-”的最后一个字符所在位置索引号是否大于0
                                    if (indxNodeValue > 0)
                                    {
                                        //截取从0到分隔符“-”的最后一个字符所在位置索引号
                                        string parentRoleCode = NodeValue.Substring(0, indxNodeValue);
                                        //判断父节点编码不为空
                                        if (hashRole[parentRoleCode] != null)
                                        {
                                            //精准获取父节点编码的树节点
                                            TreeNode parentNode = hashRole[parentRoleCode] as TreeNode;
                                            //为该父节点添加对应字符“-”前的节点树型结构
                                            parentNode.ChildNodes.Add(hashRole[NodeValue] as TreeNode);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //判断是否显示用户
            if (Option.ShowUser)
            {
                //获取角色和用户的路径集合
                List<string> listPath = new List<string>();
                //获取输入的角色和用户对应的集合
                List<string> RolePath = new List<string>();
                //判断是否为空，若不为空，则获取角色和用户的路径
                if (UserID.Length != 0)
                {
                    // Roles come from the requested users' own role paths, so only branches
                    // leading to those users are drawn. When UserID is empty this whole block is
                    // skipped and the root is returned with no children, not even users.
                    listPath.AddRange(relation.GetUserRoleCodePaths(UserID));

                    //定义长度为listPath不为空的对象数组
                    RoleInfoPack[] subRoleInfoList = new RoleInfoPack[listPath.Count];
                    //判断listpath不为空
                    if (listPath != null)
                    {
                        //遍历listPath不为空的集合
                        for (int i = 0; i < listPath.Count; i++)
                        {
                            subRoleInfoList[i] = new RoleRelation(m_handler).GetOneRoleInfo(listPath[i]);
                        }

                        //判断subRoleInfoList对象数组对象不为空,且subRoleInfoList数组对象长度大于0
                        if (subRoleInfoList != null && subRoleInfoList.Length > 0)
                        {
                            //遍历subRoleInfoList数组对象
                            foreach (RoleInfoPack pack in subRoleInfoList)
                            {
                                //判断结构节点内key为pack.RoleCode的值是否为空
                                if (hashRole[pack.RoleCode] == null)
                                {
                                    //以子角色创建树型节点
                                    TreeNode subNode = CreateRoleNode(pack, Option);
                                    //哈希表添加节点,角色存放到结构节点中
                                    hashRole.Add(pack.RoleCode, subNode);
                                    //ArrayList集合中添加subNode节点
                                    arrSet.Add(subNode);
                                }
                            }

                            //遍历ArrayList集合,为角色树构造
                            foreach (object obj in arrSet)
                            {
                                //强制转换为节点类型
                                TreeNode node = obj as TreeNode;
                                //获取角色编码
                                string NodeValue = node.Value;

                                //跳过根节点，其余节点挂到“-”前编码对应的父节点下
                                if (NodeValue != RoleCode)
                                {//取出父角色的编码信息
                                    //判断角色编码NodeValue是否有“-”节点存在，返回“-”节点的最后索引indxNodeValue
                                    int indxNodeValue = NodeValue.LastIndexOf('-');
                                    // The same parent rule applies as in the other overload.
                                    // "A-B-C" is attached under "A-B" only if that code was among
                                    // the collected paths or is the root. A path whose ancestors
                                    // were not returned stays detached and is absent from the
                                    // result.
                                    if (indxNodeValue > 0)
                                    {
                                        //截取角色编码NodeValue从0到“-”节点的最后索引indxNodeValue的值
                                        string parentRoleCode = NodeValue.Substring(0, indxNodeValue);
                                        //判断key为parentRoleCode的值是否为空
                                        if (hashRole[parentRoleCode] != null)
                                        {
                                            //获取当前节点的父节点，并为父节点添加树节点
                                            TreeNode parentNode = hashRole[parentRoleCode] as TreeNode;
                                            parentNode.ChildNodes.Add(hashRole[NodeValue] as TreeNode);
                                        }
                                    }
                                }
                            }
                        }

                        ///获取所有该角色下的用户集合数据表
                        DataSet usersDs = GetAllUsersInRoleDataSetForTree(RoleCode);
                        //判断该用户集合是否为空

                        if (usersDs != null && usersDs.Tables[0].Rows.Count > 0)
                        {
                            //遍历数据集中的数据行
                            foreach (DataRow row in usersDs.Tables[0].Rows)
                            {
                                //按照行别转换为字符串类型
                                string NodeValue = Convert.ToString(row["编码"]);
                                //Hash类型的值，用户ID
                                string NodeKey = Convert.ToString(row["用户ID"]);
                                //判断输入角色的节点编码和节点的Key都是不为空
                                if (hashRole[NodeValue] != null && hashUser[NodeKey] != null)
                                {
                                    //强制转换为树型节点，返回该树节点下的子节点
                                    TreeNode node = hashRole[NodeValue] as TreeNode;
                                    //为该树节点添加用户节点
                                    node.ChildNodes.Add(CreateUserNode(row, Option));
                                }
                            }
                        }
                    }
                }


            }
            //返回节点信息
            return RootNode;
        }

        /// <summary>
        /// 创建角色树节点
        /// </summary>
        /// <param name="RoleInfo">角色的结构信息对象类型</param>
        /// <param name="Option">角色树的形式选项</param>
        /// <returns>树节点</returns>
        private TreeNode CreateRoleNode(RoleInfoPack RoleInfo, RoleTreeOption Option)
        {
            //判断角色结构信息对象不为空
            if (RoleInfo != null)
            {
                //创建树型节点
                TreeNode node = new TreeNode();
                //给树形节点添加名称为结构树的名称
                node.Text = RoleInfo.RoleName;
                //给树形节点添加名称为结构树的编码值
                node.Value = RoleInfo.RoleCode;

                //判断options的角色结构是否为树状图多选框的对象，若是，则显示树形节点对应的多选框
                if (Option.ShowRoleCheckBox)
                {
                    // The check box is shown for every role node when ShowRoleCheckBox is set. In
                    // the overload that takes RoleID, this flag is later overwritten per node.
                    node.ShowCheckBox = true;

                    //判断树型视图的角色节点是否不为空
                    if (Option.CheckedRoleNodes != null)
                    {
                        //遍历选中的角色编码集合，与当前节点的角色编码相同时，该节点被选中
                        foreach (string checkedNodesValue in Option.CheckedRoleNodes)
                        {
                            // There is no else branch, so once any entry of CheckedRoleNodes
                            // matches the role code exactly, the node stays checked. Nothing here
                            // unchecks a node.
                            if (checkedNodesValue == node.Value)
                                node.Checked = true;
                        }
                    }
                }
                //设置角色节点的链接
                if (!string.IsNullOrEmpty(Option.RoleNodeUrl))
                {
                    //获取‘？’对应结构的索引号
                    int n = Option.RoleNodeUrl.IndexOf('?');
                    //判断字符?对应的下标是否大于-1，若大于，则用“&NodeData=”追加编码后的角色编码
                    //否则用“?NodeData=”追加编码后的角色编码
                    string url = n > -1 ? Option.RoleNodeUrl + "&NodeData=" +
                                 HttpUtility.UrlEncodeUnicode(node.Value)
                                           : Option.RoleNodeUrl + "?NodeData=" +
                                             HttpUtility.UrlEncodeUnicode(node.Value);
                    //编码后的节点连接赋值给node对应的树型节点的链接
                    node.NavigateUrl = url;
                    //树型节点的Targe赋值为结构的Targe值
                    node.Target = Option.RoleNodeTarget;
                }

                //返回树型节点
                return node;
            }
            else
                return null;
        }

        /// <summary>
        /// 创建树型结构类型的用户节点
        /// </summary>
        /// <param name="row">用户对象行</param>
        /// <param name="Option">角色树的形式选项</param>
        /// <returns>树节点</returns>
        private TreeNode CreateUserNode(DataRow row, RoleTreeOption Option)
        {
            ///判断用户信息数据表的行对象是否不为空
            if (row != null)
            {
                //定义节点
                TreeNode node = new TreeNode();
                //获取用户名称，转换为字符串对象，按照行从名称列中获取用户名称值
                node.Text = Convert.ToString(row["名称"]);
                //获取用户ID，转换为字符串对象，按照行从用户ID列中获取用户ID值
                node.Value = Convert.ToString(row["用户ID"]);
                //判断角色树形结构对象是否为用户多选框对象
                if (Option.ShowUserCheckBox)
                {
                    // User nodes take Text from the row's 名称 and Value from its 用户ID, so
                    // CheckedUserNodes is compared against user IDs as strings.
                    node.ShowCheckBox = true;
                    //判断选中的用户节点集合是否不为空
                    if (Option.CheckedUserNodes != null)
                    {
                        //遍历选中的用户ID集合
                        foreach (string checkedNodesValue in Option.CheckedUserNodes)
                        {
                            // Links for role and user nodes are built the same way. NodeData,
                            // holding the node's Value encoded with HttpUtility.UrlEncodeUnicode,
                            // is appended after "&" when the URL already contains "?" and after
                            // "?" otherwise. For example, "list.aspx" becomes
                            // "list.aspx?NodeData=…" and "list.aspx?m=1" becomes
                            // "list.aspx?m=1&NodeData=…".
                            if (checkedNodesValue == node.Value)//用户ID相同时，对应树形节点为选中状态
                                node.Checked = true;
                        }
                    }
                }
                //设置用户节点的链接
                if (!string.IsNullOrEmpty(Option.UserNodeUrl))
                {
                    //判断是否含有“？”字符，返回该字符的索引号

                    int n = Option.UserNodeUrl.IndexOf('?');//查找的结果判断为？出现的索引号
                    //借助"？"字段的索引结果，在链接后追加“NodeData=”标记和编码后的用户ID
                    string url = n > -1 ? Option.UserNodeUrl + "&NodeData=" + HttpUtility.UrlEncodeUnicode(node.Value)
                                           : Option.UserNodeUrl + "?NodeData=" + HttpUtility.UrlEncodeUnicode(node.Value);
                    //转URL链接对象
                    node.NavigateUrl = url;
                    //角色结构树对象参数值赋值给树型视图节点的目标属性
                    node.Target = Option.UserNodeTarget;
                }

                //返回树型视图节点对象
                return node;
            }
            else
                return null;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote, so a value such as "O'B" becomes "O''B" inside a quoted
            // SQL literal. A null input stays null, and C# concatenates null as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取该角色下数据集
        /// </summary>
        /// <param name="RoleCode">角色编码</param>
        /// <returns>该角色下用户数据集</returns>
        private DataSet GetAllUsersInRoleDataSetForTree(string RoleCode)
        {
            // Joins users, every group whose 编码 equals RoleCode or starts with RoleCode plus "-",
            // and flow_user_role. For "A" it returns users of "A", "A-B", "A-B-C" and so on, with
            // one row per user and matching group, and adds the group's 编码 so the tree can place
            // each user under that role's node. A user in two such groups appears under both.
            // INDEXORDER fixes the order of user nodes.
            string subSqlStr = "select users.*,groups.编码 from " +
                               "   (select * from flow_users) users " +
                               "  ," +
                               "   (select * from flow_groups where 编码='" + EscapeSqlValue(RoleCode) + "' OR 编码 like '" + EscapeSqlValue(RoleCode) +
                               "-%') groups " +
                               "  , " +
                               "  flow_user_role where users.用户id=flow_user_role.用户id and groups.机构id=flow_user_role.机构id ORDER BY users.INDEXORDER";

            // The DataSet is passed straight back; the tree callers read only Tables[0] and test
            // it for null and row count.
            DataSet dsUsersInRole = m_handler.ExecuteQuery(subSqlStr);

            return dsUsersInRole;
        }

        /// <summary>
        /// 获取该角色下数据集
        /// </summary>
        /// <param name="RoleCode">角色编码</param>
        /// <returns>该角色下用户数据集</returns>
        private DataSet GetAllUsersInRoleDataSet(string RoleCode)
        {
            ///查询对应的数据集
            string sqlSegment1 = "select distinct users.用户ID from " +
                                 "   (select * from flow_users) users " +
                                 "  ," +
                                 "   (select * from flow_groups where 编码='" + EscapeSqlValue(RoleCode) + "' OR 编码 like '" + EscapeSqlValue(RoleCode) +
                                 "-%') groups " +
                                 "  , " +
                                 "  flow_user_role where users.用户id=flow_user_role.用户id and groups.机构id=flow_user_role.机构id ";

            // Wraps the join in an IN subquery with DISTINCT. Each user therefore appears once,
            // with only FLOW_USERS columns, unlike the tree query, which repeats a user per group
            // and adds 编码.
            string subsql = " select * FROM FLOW_USERS WHERE 用户ID in(" + sqlSegment1 + ")ORDER BY INDEXORDER ";

            DataSet ds = m_handler.ExecuteQuery(subsql);

            return ds;
        }

        /// <summary>
        /// 获取单层角色下的数据集
        /// </summary>
        /// <param name="RoleCode">角色编码</param>
        /// <returns>该角色下用户数据集</returns>
        private DataSet GetOneFloorUsersInRoleDataSet(string RoleCode)
        {
            // Matches only 编码 equal to RoleCode, with no LIKE clause, so users of descendant roles
            // are excluded. The columns are the same as in the tree query.
            string sqlSegment1 = "select users.*,groups.编码 from " +
                                    "   (select * from flow_users) users " +
                                    "  ," +
                                    "   (select * from flow_groups where 编码='" + EscapeSqlValue(RoleCode) + "') groups " +
                                    "  , " +
                                    "  flow_user_role where users.用户id=flow_user_role.用户id and groups.机构id=flow_user_role.机构id ORDER BY users.INDEXORDER";
            //进行数据集查询
            DataSet dsUsersInRole = m_handler.ExecuteQuery(sqlSegment1);
            return dsUsersInRole;
        }

        #endregion

        #region 查询一个角色下的所有用户

        /// <summary>
        /// 获取同时属于两个角色的用户集合
        /// </summary>
        /// <param name="RoleCodeA">角色编码A</param>
        /// <param name="RoleCodeB">角色编码B</param>
        /// <returns>用户结构数据的数组对象</returns>
        public UserInfoPack[] GetUsersInRoleIntersection(string RoleCodeA, string RoleCodeB)
        {
            // Returns null, not an empty array, when either code is null or empty; an intersection
            // with no common users also ends in null. Callers must therefore test the result for
            // null.
            if (string.IsNullOrEmpty(RoleCodeA) || string.IsNullOrEmpty(RoleCodeB))
                return null;

            //查询某角色下的用户信息数据，生成数据集
            UserRoleRelation relation = new UserRoleRelation(m_handler);

            //判断角色编码RoleCodeA和角色编码RoleCodeB是否相同
            if (RoleCodeA == RoleCodeB)
            {
                // Identical codes skip the comparison, and the result is role A's user list
                // exactly as GetUsersInRole returns it.
                return relation.GetUsersInRole(RoleCodeA, true);
            }
            else
            {
                //获取该角色下的用户结构对象
                UserInfoPack[] roleAusers = relation.GetUsersInRole(RoleCodeA, true);
                UserInfoPack[] roleBusers = relation.GetUsersInRole(RoleCodeB, true);
                // If either lookup returns null, the method returns null even when the other role
                // has users.
                if (roleAusers != null && roleBusers != null)
                {
                    //定义列表，用于存放相同的用户
                    ArrayList arrSameUsers = new ArrayList();

                    ////以roleAusers对象作为外循环，roleBusers对象作为内循环，用户ID相同的添加到arrSameUsers中
                    foreach (UserInfoPack rolea in roleAusers)
                    {
                        foreach (UserInfoPack roleb in roleBusers)
                        {
                            // Users are matched by UserID and kept in role A's order, and the cost
                            // grows with the product of the two list sizes. Example: A holds users
                            // 1, 2 and 3 and B holds 3 and 1, so the result is 1 then 3. ToArray
                            // with typeof(UserInfoPack) produces a typed array, so the as cast
                            // succeeds.
                            if (rolea.UserID == roleb.UserID)
                                arrSameUsers.Add(rolea);
                        }
                    }

                    ////判断相同的用户总个数，若大于零，则将得到的相同用户集合转化为数组对象
                    if (arrSameUsers.Count > 0)
                        return arrSameUsers.ToArray(typeof(UserInfoPack)) as UserInfoPack[];
                }
                
                //返回null
                return null;
            }
        }

        #endregion
    }
}
