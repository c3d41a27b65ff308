/*
 * Reads and extends a hierarchical data dictionary stored as SYSDATADICTIONARY rows. Each node has
 * an ID, a name, a value, an order number and the ID of its parent, and top-level nodes sit under
 * parent -1. Lookups resolve a node by name, by a path of names or by ID. The tree builders then
 * recurse one level at a time through GetOneFloorByRootCode to fill a web TreeView, creating each
 * TreeNode in CreateNewNode. Inserts reject a name already used under the same parent and take the
 * next ID from the current maximum; the same file also holds UserLogs, which writes and reads
 * MF_USERLOGS rows with SQL text.
 */
using System;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using System.Data;

namespace MelveTec.WebComponents
{
    public class SysDataDictCtrl
    {
        /// <summary>
        /// 当前系统中数据字典最根节点的ID值 = -1
        /// </summary>
        public const int TreeRootID = -1;

        /// <summary>
        /// Database handler shared by every query in the class. The explicit constructor rejects
        /// null before storing it, and the parameterless one takes the handler of the configured
        /// default context.
        /// </summary>
        private ZalraVia.QuickDataBase.IDataBaseHandler m_handler;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SysDataDictCtrl"/> class.
        /// 实例化对象
        /// </summary>
        /// <param name="handler">数据源.</param>
        /// <exception cref="System.ArgumentNullException">如果为传入参数，则抛出异常</exception>
        public SysDataDictCtrl(ZalraVia.QuickDataBase.IDataBaseHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException();

            m_handler = handler;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SysDataDictCtrl"/> class.
        /// 采用默认的系统数据库进行初始化
        /// </summary>
        public SysDataDictCtrl()
        {
            m_handler = ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler;
        }

        #region 获得数据节点
        /// <summary>
        /// 依据数据字典的名称获得所有树节点
        /// </summary>
        /// <param name="treeview"></param>
        /// <param name="DictName"></param>
        /// <param name="checkBox">是否生成可选框</param>
        public void GetAllNodes(ref TreeView treeview, string DictName, bool checkBox)
        {
            // Returns without touching the tree when the name is empty or when no top-level node
            // has that name.
            if (DictName == null || DictName.Length == 0)
                return;
            DataRow row = GetNodeInfoByName(DictName);

            if (row == null)
                return;

            // The root row is added without a check box or link, whatever checkBox says; only its
            // descendants get check boxes. Children are attached to Nodes[0], so the TreeView is
            // expected to start empty, or they end up under its existing first node.
            treeview.Nodes.Add(CreateNewNode(row, false, null, null));
            treeview.Nodes[0].Expanded = true;
            this.AddAllChildrenToNode(treeview.Nodes[0], Convert.ToInt32(row["NodeID"]), checkBox, null, null);
        }

        /// <summary>
        /// 依据数据字典的名称获得所有树节点
        /// </summary>
        /// <param name="treeview"></param>
        /// <param name="DictNames"></param>
        /// <param name="checkBox"></param>
        public void GetAllNodes(ref TreeView treeview, string[] DictNames, bool checkBox)
        {
            if (DictNames == null || DictNames.Length == 0)
                return;

            // The array is a path from a top-level name down to the node used as the root, and it
            // is resolved by the array overload of GetNodeInfoByName.
            DataRow row = GetNodeInfoByName(DictNames);

            if (row == null)
                return;

            treeview.Nodes.Add(CreateNewNode(row, false, null, null));
            treeview.Nodes[0].Expanded = true;
            this.AddAllChildrenToNode(treeview.Nodes[0], Convert.ToInt32(row["NodeID"]), checkBox, null, null);
        }

        /// <summary>
        /// 依据NodeID获得所有树节点
        /// </summary>
        /// <param name="treeview"></param>
        /// <param name="RootID"></param>
        /// <param name="checkBox"></param>
        public void GetAllNodes(ref TreeView treeview, int RootID, bool checkBox)
        {
            GetAllNodes(ref treeview, RootID, checkBox, null, null);
        }

        public void GetAllNodes(ref TreeView treeview, int RootID, bool checkBox, string Target, string Url)
        {
            // Accepts -1 or any ID of zero or more; any other negative ID leaves the tree
            // unchanged.
            if (RootID < 0 && RootID != -1)
                return;

            // -1 is the parent ID of the top-level nodes, so instead of reading a row, a synthetic
            // root labelled 数据字典 with an empty value is built here and the top-level nodes become
            // its children.
            if (RootID == -1)
            {
                TreeNode root = new TreeNode();
                root.Text = "数据字典";
                root.Value = "";
                root.Expanded = true;
                root.Target = Target;

                if (Url != null && Url.Length > 0)
                {
                    // Appends RootID with ? or &, depending on whether a query string is already
                    // present. For example, page.aspx gives page.aspx?RootID=-1, and page.aspx?m=1
                    // gives page.aspx?m=1&RootID=-1.
                    if (Url.IndexOf("?") == -1)
                        root.NavigateUrl = Url + "?RootID=" + TreeRootID.ToString();
                    else
                        root.NavigateUrl = Url + "&RootID=" + TreeRootID.ToString();
                }
                else
                {
                    // With no URL the root neither navigates nor raises a selection event.
                    root.SelectAction = TreeNodeSelectAction.None;
                }
                treeview.Nodes.Add(root);
                this.AddAllChildrenToNode(treeview.Nodes[0], RootID, checkBox, Target, Url);
            }
            else
            {
                // Unlike the name-based overloads, this root row honours checkBox, while Target
                // and Url are passed only to its descendants.
                DataRow row = GetNodeInfoByID(RootID);
                if (row == null)
                    return;

                treeview.Nodes.Add(CreateNewNode(row, checkBox, null, null));
                this.AddAllChildrenToNode(treeview.Nodes[0], Convert.ToInt32(row["NodeID"]), checkBox, Target, Url);
            }
        }

        /// <summary>
        /// 依据数据字典的名称获得父节点信息
        /// </summary>
        /// <param name="DictName">数据字典名称</param>
        /// <returns>父节点信息</returns>
        public DataRow GetNodeInfoByName(string DictName)
        {
            // Looks only among top-level nodes: parent -1 and the name are placed on the query
            // entity, and the first returned row is taken if several come back.
            if (DictName == null || DictName.Length == 0)
                return null;

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            entity.PARENTID = -1;
            entity.NODENAME = DictName;

            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            DataSet ds = dao.GetDataSet();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0];
            else
                return null;
        }

        /// <summary>
        /// 依据数据字典的名称获得父节点信息
        /// </summary>
        /// <param name="DictNames">数据字典名称数组，从父节点到子节点</param>
        /// <returns>父节点数组信息</returns>
        public DataRow GetNodeInfoByName(string[] DictNames)
        {
            if (DictNames == null || DictNames.Length == 0)
                return null;

            // A walk for {A, B, C}: A is found under -1 and its NODEID is read, then B is found
            // under A's ID, and finally the row for C under B's ID is returned. If any step finds
            // nothing, the method returns null. A one-element array skips the loop and behaves
            // like the single-name overload.
            int NodeId = -1;
            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            for (int i = 0; i < DictNames.Length - 1; i++)
            {
                string NodeName = DictNames[i];
                entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
                entity.PARENTID = NodeId;
                entity.NODENAME = NodeName;

                MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
                // Reads only NODEID for the current level; null or DBNull means there is no node
                // of that name under the current parent.
                object oValue = dao.GetOneField("NODEID");
                if (oValue == null || oValue == System.DBNull.Value)
                    return null;

                NodeId = Convert.ToInt32(oValue);
            }

            entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            entity.PARENTID = NodeId;
            entity.NODENAME = DictNames[DictNames.Length - 1];

            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY daoResult = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            DataSet ds = daoResult.GetDataSet();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0];
            else
                return null;
        }

        /// <summary>
        /// 依据NodeID获得父节点信息
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        public DataRow GetNodeInfoByID(int NodeID)
        {
            // Uses the same range rule as the tree builders: -1 or non-negative IDs pass, and
            // other negative IDs give null.
            if (NodeID < 0 && NodeID != -1)
                return null;

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            entity.NODEID = NodeID;

            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            DataSet ds = dao.GetDataSet();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0];
            else
                return null;
        }


        /// <summary>
        /// 递归添加子节点
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="ParentID">父ID</param>
        /// <param name="checkBox">是否显示CheckBox框</param>
        /// <param name="Target">TreeView框架目标Target</param>
        /// <param name="Url">TreeView接连目标Url</param>
        private void AddAllChildrenToNode(TreeNode node, int ParentID, bool checkBox, string Target, string Url)
        {
            // Depth-first: each child is added and its whole subtree is filled in before its next
            // sibling. One query is made per node visited, leaves included.
            DataSet ds = this.GetOneFloorByRootCode(ParentID);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    TreeNode roleInfo = CreateNewNode(row, checkBox, Target, Url);
                    node.ChildNodes.Add(roleInfo);
                    this.AddAllChildrenToNode(roleInfo, Convert.ToInt32(row["NodeID"]), checkBox, Target, Url);
                }
            }
        }
        #endregion

        #region 添加节点操作

        /// <summary>
        /// An empty name throws ArgumentNullException. If ParentID already has a child of that
        /// name, the method returns 0 without inserting; otherwise it saves the node with the next
        /// ID and returns that ID.
        /// </summary>
        public int AddNewNode(int ParentID, string NodeName, string NodeValue)
        {
            if (NodeName == null || NodeName.Length == 0)
                throw new ArgumentNullException("NodeName");

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            entity.PARENTID = ParentID;
            entity.NODENAME = NodeName;

            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            // Counts the existing rows with this parent and name, and any count above zero is
            // treated as a duplicate.
            object count = dao.GetOneField("Count(*)");
            if (Convert.ToInt32(count) > 0)
                return 0;

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY newEntity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            // The ID is the current maximum NODEID plus one, read just before the save.
            newEntity.NODEID = CreatNewNodeID();
            newEntity.NODENAME = NodeName;
            newEntity.NODEVALUE = NodeValue;
            newEntity.PARENTID = ParentID;

            try
            {
                MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY daoNew = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(newEntity, this.m_handler);
                daoNew.Save();
            }
            catch
            {
                throw;
            }

            return Convert.ToInt32(newEntity.NODEID);
        }

        /// <summary>
        /// Follows the same steps as the three-argument overload but also stores OrderID, which
        /// sets the node's place among its siblings because child queries sort by OrderID.
        /// </summary>
        public int AddNewNode(int ParentID, string NodeName, string NodeValue, int OrderID)
        {
            if (NodeName == null || NodeName.Length == 0)
                throw new ArgumentNullException("NodeName");

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            entity.PARENTID = ParentID;
            entity.NODENAME = NodeName;

            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            object count = dao.GetOneField("Count(*)");
            if (Convert.ToInt32(count) > 0)
                return 0;

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY newEntity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            newEntity.NODEID = CreatNewNodeID();
            newEntity.NODENAME = NodeName;
            newEntity.NODEVALUE = NodeValue;
            newEntity.PARENTID = ParentID;
            newEntity.ORDERID = OrderID;
            try
            {
                MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY daoNew = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(newEntity, this.m_handler);
                daoNew.Save();
            }
            catch
            {
                throw;
            }

            return Convert.ToInt32(newEntity.NODEID);
        }
        #endregion

        #region 通用方法
        /// <summary>
        /// Builds one display node: the text comes from NodeName, the value from NodeValue, and the
        /// NodeID is kept in the tooltip. With a URL, the node links to it with RootID set to its
        /// own ID, for example page.aspx?RootID=12; without one, it cannot be selected.
        /// </summary>
        private static TreeNode CreateNewNode(DataRow row, bool checkBox, string Target, string Url)
        {
            if (row == null)
                throw new ArgumentException("传入数据为空");

            TreeNode n = new TreeNode();
            n.Text = (row["NodeName"].ToString());
            n.Value = (row["NodeValue"].ToString());
            n.ShowCheckBox = checkBox;
            n.Target = Target;
            n.ToolTip = row["NodeID"].ToString();
            if (Url != null && Url.Length > 0)
            {
                if (Url.IndexOf("?") == -1)
                    n.NavigateUrl = Url + "?RootID=" + row["NodeID"].ToString();
                else
                    n.NavigateUrl = Url + "&RootID=" + row["NodeID"].ToString();
            }
            else
            {
                n.SelectAction = TreeNodeSelectAction.None;
            }
            return n;
        }

        public DataSet GetOneFloorByRootCode(int RootID)
        {
            // IDs below -1 return null. -1 is allowed and lists the top-level nodes.
            if (RootID < 0 && RootID != TreeRootID)
                return null;

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            entity.PARENTID = RootID;

            // The parent ID on the entity selects the level, and this extra condition adds the
            // sort. Because 1=1 is always true, only the order by clause affects the result.
            string filter = "1=1 order by OrderID";

            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            DataSet ds = dao.GetDataSet(filter, new System.Data.IDataParameter[] { });
            return ds;
        }

        public DataSet GetOneFloorByRootCode(string[] nodeNames)
        {
            if (nodeNames == null || nodeNames.Length == 0)
                return null;

            // The first name is looked up among top-level nodes, and each later name is matched
            // against the children of the node found so far. The children of the last match are
            // returned. For {Area, North} that is the children of North under the top-level Area,
            // and a single name gives the children of that top-level node.
            DataRow row = this.GetNodeInfoByName(nodeNames[0]);
            if (row == null)
                return null;

            int nodeId = Convert.ToInt32(row["NodeID"]);
            for (int i = 1; i < nodeNames.Length; i++)
            {
                DataSet ds = this.GetOneFloorByRootCode(nodeId);
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                    return null;

                bool found = false;
                foreach (DataRow dataRow in ds.Tables[0].Rows)
                {
                    // The comparison ignores case, so North and north match, and the first
                    // matching child in OrderID order wins.
                    if (string.Compare(dataRow["NodeName"].ToString(), nodeNames[i], true) == 0)
                    {
                        nodeId = Convert.ToInt32(dataRow["NodeID"]);
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return null;
            }

            return this.GetOneFloorByRootCode(nodeId);
        }

        public bool IsThisNodeHaveChildren(int RootID)
        {
            DataSet ds = this.GetOneFloorByRootCode(RootID);
            // True when the node has one or more children; an ID that is rejected gives a null
            // DataSet and therefore false.
            return (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? true : false);
        }

        public int CreatNewNodeID()
        {
            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            // For example, if the largest NODEID is 41 this returns 42. When Max comes back null
            // or DBNull, the first ID is 1.
            object maxValue = dao.GetOneField("Max(NODEID)");
            string strMaxValue = ((maxValue != System.DBNull.Value && maxValue != null) ? maxValue.ToString() : "");
            if (strMaxValue == null || strMaxValue.Length == 0)
            {
                return 1;
            }
            return (Convert.ToInt32(strMaxValue) + 1);
        }

        public string GetNodeValueByNodeName(string nodeName, string typeCode)
        {
            if (nodeName == null || nodeName.Length == 0)
                return null;

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            // Names are matched as type code, a dot and the node name, all in lower case, so
            // typeCode i18n with name A12 looks up i18n.a12. An empty name returns null, and a
            // name that is not found returns an empty string.
            entity.NODENAME = ( typeCode+"." + nodeName ).ToLower();

            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            DataSet ds = dao.GetDataSet();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0]["NODEVALUE"].ToString();
            else
                return "";
        }

        /// <summary>
        /// 得到系统中文本信息的Hashtable对象，其中key=Nodename类似：i18n.A12，value=NodeValue
        /// </summary>
        /// <returns>包含文本信息的Hashtable</returns>
        public System.Collections.Hashtable GetInterfaceHashtable()
        {
            System.Collections.Hashtable returnHashtable = new System.Collections.Hashtable();

            MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY entity = new MelveTec.WebComponents.DataLayer.SYSDATADICTIONARY();
            MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY dao = new MelveTec.WebComponents.DataLayer.DAO4SYSDATADICTIONARY(entity, this.m_handler);
            // Fetches every row whose name starts with i18n. and keys the table by the stored name
            // as it is, without lowering it; a later row with the same name overwrites an earlier
            // one.
            DataSet ds = dao.GetDataSet("NODENAME LIKE 'i18n.%'", new System.Data.IDataParameter[] { });
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    returnHashtable[row["NODENAME"].ToString()] = row["NODEVALUE"].ToString();
                }
            }

            return returnHashtable;
        }
        #endregion
    }

    /// <summary>
    /// 系统日志记录类
    /// </summary>
    public class UserLogs
    {
        /// <summary>
        /// Handler for every log read and write, stored exactly as given to the constructor.
        /// </summary>
        private ZalraVia.QuickDataBase.IDataBaseHandler handler;
        public UserLogs(ZalraVia.QuickDataBase.IDataBaseHandler handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// 保存系统日志记录
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="username">用户名</param>
        /// <param name="type">日志类型：登陆、安全注销、非法注销、修改工作流程图、修改动作</param>
        /// <param name="target">操作对象</param>
        /// <param name="remark">备注</param>
        /// <returns>是否成功</returns>
        public bool save(string userid, string username, string type, string target, string remark)
        {
            // Each log row gets a new GUID string as ID0 and the current local time as LogTime.
            // The seven values fill the ? placeholders in order, and the adapter returns the SQL
            // and parameters that are then executed.
            string id = Guid.NewGuid().ToString();
            string s = "insert into MF_USERLOGS(ID0,UserID,UserName,LogTime,LogType,Target,Remark) values(?,?,?,?,?,?,?)";
            var p = handler.DbAdapter.AdaptSQLAnonymousParams(s, id,userid,username,DateTime.Now,type,target,remark);
            // Success means at least one row was affected; zero affected rows returns false.
            if (handler.ExecuteNonQuery(p.SQL, p.Parameters) == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 按照给定的WHERE条件构建一个DataSet
        /// </summary>
        /// <param name="strSQL">生成DataSet附加的查询条件</param>
        /// <returns>返回DataSet</returns>
        public DataSet GetDataSet(string strSQL, System.Data.IDataParameter[] str)
        {
            string sql = "select * from MF_USERLOGS";
            // With a condition, it is appended after where and the given parameters are used.
            // Without one, the whole table is returned and the parameter array is not used.
            if (!string.IsNullOrEmpty(strSQL))
            {
                sql += " where " + strSQL;
                return handler.ExecuteQuery(sql, str);
            }
            else
                return handler.ExecuteQuery(sql);
        }

        public DataSet GetDataSet(string userid, string username, string strSQl)
        {
            string sql = "select * from MF_USERLOGS where UserID =? and UserName=?";
            // UserID and UserName are always bound as parameters, and any extra condition is
            // joined after them with and.
            if (!string.IsNullOrEmpty(strSQl))
            {
                sql = "select * from MF_USERLOGS where UserID =? and UserName =? and " + strSQl;
            }
            var p = handler.DbAdapter.AdaptSQLAnonymousParams(sql, userid, username);
            return handler.ExecuteQuery(p.SQL, p.Parameters);
        }
    }
}
