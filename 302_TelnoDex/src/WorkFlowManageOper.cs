/*
 * Builds the lists and trees of people a workflow case can be handed to, and carries out the case
 * operations hand back, draw back, finish, suspend (挂起), resume and cancel. Tree builders get a
 * TreeNodeSerializable from the workflow engine and then prune it: users whose FLOW_USERS status
 * is not 正常 are removed, an optional station list limits users to the named type-2 groups, and
 * first-level branches without people are dropped. When the flow has an interface document,
 * Interface Before hooks can veto or alter a request and After hooks see the result. Case
 * operations call the workflow platform first, then update 工单流程状态表, 工单历史操作记录表 and the event table
 * named by EventMainTable, and most of them end with UpdateNowLandflowglob. Station names come
 * from the 固定站点 app setting when it is set, otherwise from FLOW_GROUPS.
 */
using CityWorkFlow.Module;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel.Entity;
using Robot;
using CityServer.Lawer;
using DbPara = Robot.DbPara;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using TelnoDex.Entity.CaseOptimization;

namespace TelnoDex
{
    public partial class WorkFlowManageOper
    {
        /// <summary>
        /// Wraps DbPara.New so that a null value is sent as an empty string. A null CaseNo, for
        /// example, is compared as '' in SQL rather than as NULL.
        /// </summary>
        private static DbPara NewPara(string name, object value)
        {
            return DbPara.New(name, value ?? "");
        }

        /// <summary>
        /// Adds a named parameter to a command that is reused for several statements inside one
        /// transaction. Each parameter is added once and stays available to every later
        /// CommandText. The "@" prefix is added here, so callers pass bare names, and null becomes
        /// an empty string as in NewPara.
        /// </summary>
        private static void AddCmdPara(DbCommand cmd, string name, object value)
        {
            DbParameter para = cmd.CreateParameter();
            para.ParameterName = "@" + name;
            para.Value = value ?? "";
            cmd.Parameters.Add(para);
        }

        /// <summary>
        /// Turns a caller-supplied table name into one that can be spliced into SQL text. OBJECT_ID
        /// must resolve it to an existing object, otherwise an ArgumentException is thrown. In the
        /// transactional methods below, that exception lands in their catch block and the whole
        /// transaction is rolled back.
        /// </summary>
        private static string EventTableName(string tableName)
        {
            // OBJECT_ID yields NULL for an unknown name, which arrives as null or DBNull; the
            // check below handles both.
            object objectId = DatabaseHelper.Instance.ExecuteScalar("select OBJECT_ID(@TableName)", new DbPara[] { NewPara("TableName", tableName) });
            if (string.IsNullOrWhiteSpace(tableName) || objectId == null || objectId == DBNull.Value)
            {
                throw new ArgumentException("事件表不存在：" + tableName);
            }
            // The name is returned unchanged, so it must already be written the way SQL Server
            // expects it after UPDATE, FROM or DELETE FROM.
            return tableName;
        }

        /// <summary>
        /// 专门用于流程获取节点名称
        /// 该方法暂时只能获取流程的第二个节点的负责人,如果找不到直接返回空字符
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public static string WFGetSecondNodeMenByStationAndRole(string flowName, string userID, string station="", string role = "")
        {
            // The result is the intersection of two sets: the users in the type-2 group named by
            // role, and the "node/user" entries that WFGetSecondNodeMenByStation returns for the
            // flow's second nodes. Matching entries keep their "node/user" form and are joined
            // with commas. Every failure path yields an empty string, never null.
            try
            {
                // A blank role returns before any query runs, since the lookup below needs a group
                // name.
                if (string.IsNullOrEmpty(role))
                {
                    return "";
                }
                /*
                 * 获取单位职称下的所有人员
                 */
                string errMsg;
                // TOP(1) picks a single group when several type-2 groups share the role name, so
                // only that group's members are considered.
                string sqlUser = @"SELECT [用户ID] FROM  [FLOW_USER_ROLE]
                                        WHERE  机构ID = (SELECT TOP(1) [机构ID] FROM   [FLOW_GROUPS]
                                                          WHERE  [名称] = @Role AND [类型] = 2) ";
                List<DbPara> dbParas = new List<DbPara>();
                dbParas.Add(DbPara.New("Role", role));
                DataTable dtUser = DatabaseHelper.Instance.ExecuteDataTable(sqlUser, out errMsg, dbParas.ToArray());
                if (dtUser == null || dtUser.Rows.Count == 0)
                {
                    return "";
                }

                /*
                 * 获取所有站点下的人员
                 */
                string strNoute = WFGetSecondNodeMenByStation(flowName, userID, station);
                // Each entry is expected to hold the user ID after a '/', because the comparison
                // below reads index 1. An empty station result splits into one empty entry, and
                // its Split('/')[1] throws; the catch at the end turns that into an empty string.
                string[] noutes = strNoute.Split(',');
                /*
                 * 历遍取出交集
                 */
                List<string> jiaoluJIhe = new List<string>();
                // For every role member, the first entry with a matching user ID is taken. Each
                // member therefore contributes at most one entry even when listed under several
                // nodes, and the result follows dtUser's row order. Example: members 12 and 30
                // with entries "5/12,5/40,6/30" give "5/12,6/30".
                foreach (DataRow dr in dtUser.Rows)
                {
                    string jl = DBTool.ToString(dr[0]);
                    foreach (var item in noutes)
                    {
                        if (item.Split('/')[1].Equals(jl))
                        {
                            jiaoluJIhe.Add(item);
                            break;
                        }
                    }
                }
                if (jiaoluJIhe.Count > 0)
                {
                    return string.Join(",", jiaoluJIhe);
                }
                else
                {
                    return "";
                }
             
            }
            catch
            {
                // Exceptions from either lookup or from splitting are reported the same way as "no
                // match".
                return "";
            }
        }

        /// <summary>
        /// Flattens the tree from WFGetSecondNodeMenTreeByStation into a comma-separated list of
        /// the keys that WorkFlowSupport.FetchTreeNode collects, each key with a flag. With
        /// handOverDefault only keys whose flag is true are kept. If none is true the full key set
        /// is used, so the default option cannot turn a non-empty result into an empty one. The
        /// call goes through the overload that runs the interface hooks.
        /// </summary>
        public static string WFGetSecondNodeMenByStation(string flowName, string userID, string station="",List<TableValue> tvs = null, bool handOverDefault = false, int direction = 1)
        {
            // tvs may be null; it is passed on to the interface hooks as it is.
            TreeNodeSerializable tnSer = WFGetSecondNodeMenTreeByStation(flowName, userID, station, tvs, direction);

            Dictionary<string, bool> users = new Dictionary<string, bool>();
            WorkFlowSupport.FetchTreeNode(tnSer, users);
            List<string> userArr = new List<string>();
            if (handOverDefault)
            {
                foreach (string u in users.Keys)
                {
                    if (users[u])
                    {
                        userArr.Add(u);

                    }
                }
            }
            // Example: keys {a:true, b:false} give "a" with handOverDefault and "a,b" without it;
            // keys {a:false, b:false} give "a,b" either way.
            if (userArr.Count == 0)
            {
                userArr.AddRange(users.Keys);
            }

            return string.Join(",", userArr);

        }
        /// <summary>
        /// 取得用户的角色树
        /// </summary>
        /// <param name="role"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static TreeNodeSerializable GetMenTreeByRole(string role, string userID)
        {
            // A null or empty role returns null rather than an empty tree, so callers must check
            // for null.
            if (string.IsNullOrEmpty(role))
            {
                return null;
            }
            /*
             * 过滤角色
             */
            string[] roles = role.Split(',');
            // One parameter per comma-separated role keeps the IN list parameterised: "A,B"
            // becomes "@Role0,@Role1" with Role0=A and Role1=B. Roles are not trimmed, so "A, B"
            // looks up " B".
            List<DbPara> dbParas = new List<DbPara>();
            string roleIn = "";
            for (int i = 0; i < roles.Length; i++)
            {
                roleIn += string.Format(",@Role{0}", i);
                dbParas.Add(NewPara(string.Format("Role{0}", i), roles[i]));
            }
            // Trim drops the leading comma that every loop pass writes first.
            roleIn = roleIn.Trim(',');

            //找出工作人员
            CityWorkFlow.Entity.DataDict dataDict = WorkFlowSupport.getNodeFromDataDic("GetUserDepartmentIgnoreStation", "通用配置");
            // When the 通用配置 entry GetUserDepartmentIgnoreStation is "1", the user's "站点_" groups
            // are left out of the filter. Only the user's other station-type groups, such as 分区角色
            // ones, then restrict the result.
            bool ignoreStation = dataDict != null && "1".Equals(dataDict.NODEVALUE);
            List<string> station = GetStation(userID).getMe;
            string stationStr = ",";
            IEnumerable<string> stationArray;
            if (!ignoreStation)
            {
                stationArray = station;
            }
            else
            {
                stationArray = station.Where(s => { return !s.StartsWith("站点_"); });
            }

            // When the user has no remaining stations, the joined string is empty and no station
            // clause is added, so every 正常 user in the roles qualifies.
            stationStr = string.Join(",", stationArray);
            string stationScript = "";
            if (!string.IsNullOrWhiteSpace(stationStr))
            {
                // The LIKE tests whether the group name occurs anywhere in the comma-joined
                // station list. Example: stationStr "站点_东区,站点_西区" admits groups 站点_东区 and 站点_西区,
                // and also any group whose name is a substring of that text.
                stationScript = " and @StationStr like '%'+FLOW_GROUPS.名称+'%' ";
                dbParas.Add(NewPara("StationStr", stationStr));
            }
            // The query has three layers. The innermost picks 正常 users in any of the role groups.
            // The middle keeps those who belong to a type-2 group, narrowed by the station clause
            // when present. The outer joins each remaining user to their type-1 groups and sorts
            // by that group's 级别 and 编码. A user with several type-1 groups, or several matching
            // type-2 groups, can yield several rows.
            String sql = String.Format(@"select T.用户ID,T.名称,FLOW_GROUPS.名称,FLOW_GROUPS.编码,FLOW_GROUPS.级别 from (
                                            select distinct T.* from 
                                            (
                                            select distinct userTB.* from dbo.FLOW_USERS userTB 
                                            join dbo.FLOW_USER_ROLE user_roleTB on user_roleTB.用户ID = userTB.用户ID
                                            join dbo.FLOW_GROUPS groupTB on groupTB.机构ID = user_roleTB.机构ID
                                            where userTB.状态 = '正常' and
                                            groupTB.名称 in ({0})
                                            ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                            where T.用户ID = FLOW_USER_ROLE.用户ID
                                            and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                            and FLOW_GROUPS.类型 = 2
                                            {1}
                                            ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                            where T.用户ID = FLOW_USER_ROLE.用户ID
                                            and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                            and FLOW_GROUPS.类型 = 1 order by FLOW_GROUPS.级别,FLOW_GROUPS.编码"
                                        , roleIn
                                        , stationScript);
            // The root only carries the caption; the users become its direct children.
            TreeNodeSerializable tnSer = new TreeNodeSerializable();
            tnSer.Text = "人员选择";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, dbParas.ToArray());
            // An empty result is logged with the roles, stations and SQL text, and is returned as
            // null rather than as a root without children.
            if (dt == null || dt.Rows.Count < 1)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "GetMenTreeByRole", "", 1, "错误", role + "和" + stationStr + "没有关联用户[" + sql + "]", "");
                return null;
            }
            //赋值
            tnSer.ChildNodes = new TreeNodeSerializable[dt.Rows.Count];
            // Each row becomes one flat child whose Text and Value are both the 名称 column. The
            // tree therefore holds names, not user IDs, and repeated rows become repeated
            // children.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TreeNodeSerializable t = new TreeNodeSerializable();
                t.Text = dt.Rows[i]["名称"].ToString();
                t.Value = dt.Rows[i]["名称"].ToString();
                tnSer.ChildNodes[i] = t;
            }
            return tnSer;
        }

        /// <summary>
        /// 取得用户的角色List
        /// </summary>
        /// <param name="role"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static List<string> GetMenListByRole(string role, string userID)
        {
            // Stations are resolved through GetStation before the role check, so that lookup runs
            // even when role is empty.
            List<string> station = GetStation(userID).getMe;
            if (string.IsNullOrEmpty(role))
            {
                return null;
            }
            string stationStr = string.Join(",", station);
            /*
             * 过滤角色
             */
            string[] roles = role.Split(',');
            List<DbPara> dbParas = new List<DbPara>();
            string roleIn = "";
            for (int i = 0; i < roles.Length; i++)
            {
                roleIn += string.Format(",@Role{0}", i);
                dbParas.Add(NewPara(string.Format("Role{0}", i), roles[i]));
            }
            roleIn = roleIn.Trim(',');
            // StationStr is always bound here, unlike in GetMenTreeByRole. With no stations it is
            // an empty string, and '' LIKE '%'+name+'%' holds only for an empty group name, so no
            // user is found and null is returned.
            dbParas.Add(NewPara("StationStr", stationStr));

            // Unlike GetMenTreeByRole, this query does not require 状态 = '正常' and always applies
            // the station clause.
            String sql = String.Format(@"select T.用户ID,T.名称,FLOW_GROUPS.名称,FLOW_GROUPS.编码,FLOW_GROUPS.级别 from (
                                            select distinct T.* from 
                                            (
                                            select distinct userTB.* from dbo.FLOW_USERS userTB 
                                            join dbo.FLOW_USER_ROLE user_roleTB on user_roleTB.用户ID = userTB.用户ID
                                            join dbo.FLOW_GROUPS groupTB on groupTB.机构ID = user_roleTB.机构ID
                                            where 
                                            groupTB.名称 in ({0})
                                            ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                            where T.用户ID = FLOW_USER_ROLE.用户ID
                                            and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                            and FLOW_GROUPS.类型 = 2
                                            and @StationStr like '%' + FLOW_GROUPS.名称 + '%'
                                            ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                            where T.用户ID = FLOW_USER_ROLE.用户ID
                                            and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                            and FLOW_GROUPS.类型 = 1 order by FLOW_GROUPS.级别,FLOW_GROUPS.编码"
                                        , roleIn);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, dbParas.ToArray());
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;

            }
            List<string> userArr = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                // Blank names are skipped; duplicates from users with several groups are kept.
                if (!string.IsNullOrWhiteSpace(dr["名称"].ToString()))
                {
                    userArr.Add(dr["名称"].ToString());
                }
            }
            return userArr;
        }
        /// <summary>
        /// 从数据库筛选树
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="flowNodes"></param>
        /// <param name="treeNodeRtn"></param>
        public static void FilterUserByTable(DataTable dataTable, MwFlowNode[] flowNodes, TreeNodeSerializable treeNodeRtn)
        {
            // The allowed set pairs every flow node ID with every 用户ID in the table as
            // "node/user". Example: nodes 7 and 8 with users 3 and 5 give 7/3, 7/5, 8/3 and 8/5.
            // ContainsKey absorbs repeated rows.
            Dictionary<string, bool> users = new Dictionary<string, bool>();
            for (int i = 0; i < flowNodes.Length; i++)
            {
                for (int j = 0; j < dataTable.Rows.Count; j++)
                {
                    string key = flowNodes[i].ID.ToString() + "/" + dataTable.Rows[j]["用户ID"].ToString();
                    if (!users.ContainsKey(key))
                        users.Add(key, true);
                }

            }
            // The i-th top-level child is taken to belong to the i-th flow node and gets that
            // node's ID as its Value. The tree must therefore have no more top-level children than
            // flowNodes has entries; an extra child would index past the array.
            for (int i = 0; i < treeNodeRtn.ChildNodes.Length; i++)
            {
                treeNodeRtn.ChildNodes[i].Value = flowNodes[i].ID.ToString();
            }
            // The pruning itself is done by WorkFlowSupport.FilterTreeNode against the "node/user"
            // keys built above.
            WorkFlowSupport.FilterTreeNode(users, treeNodeRtn);
        }
        /// <summary>
        /// 过滤掉离职人员
        /// </summary>
        /// <param name="flowNodes"></param>
        /// <param name="treeNodeRtn"></param>
        public static void FilterOverUser(MwFlowNode[] flowNodes, TreeNodeSerializable treeNodeRtn)
        {
            // flowNodes is only checked for presence; the removal itself works on the tree alone.
            if (flowNodes == null || flowNodes.Length == 0 || treeNodeRtn == null)
            {

                return;
            }
            string statusCol = "";
            // When FLOW_USERS has no 状态 column, nobody is treated as departed and the tree is left
            // as it is.
            bool exist = DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "状态", out statusCol);
            if (exist)
            {
                // Any status other than 正常 counts as departed. Rows whose status is NULL do not
                // satisfy <> and are kept.
                string removeSql = "select 用户ID from FLOW_USERS where 状态<>'正常'";
                DataTable removeDt = DatabaseHelper.Instance.ExecuteDataTable(removeSql);
                FilterOverUserStart(removeDt, treeNodeRtn);
            }
        }
        public static void FilterOverUserStart(DataTable removeDt, TreeNodeSerializable treeNodeRtn)
        {
            // A node without children has nothing to filter, which is where the recursion stops.
            if (treeNodeRtn.ChildNodes == null || treeNodeRtn.ChildNodes.Length == 0)
            {
                return;
            }
            if (removeDt == null || removeDt.Rows.Count == 0)
            {
                return;
            }
            List<TreeNodeSerializable> 站点userChildNodes = new List<TreeNodeSerializable>();
            for (int i = 0; i < treeNodeRtn.ChildNodes.Length; i++)
            {
                TreeNodeSerializable userNode = treeNodeRtn.ChildNodes[i];
                string userValue = userNode.Value;
                // Only values of the form "x/y" are treated as user nodes, with y as the user ID.
                // Any other value, such as a group entry, is kept and its children are checked
                // recursively.
                string[] userValueArr = userValue.Split(new char[] { '/' });
                if (userValueArr.Length == 2)
                {
                    // The user ID goes into a DataTable filter expression, so it must be a literal
                    // the 用户ID column can compare with. A match drops the node together with
                    // everything under it.
                    DataRow[] removeRow = removeDt.Select("用户ID=" + userValueArr[1]);
                    if (removeRow != null && removeRow.Length > 0)
                    {
                        continue;
                    }
                }
                站点userChildNodes.Add(userNode);
                if (userNode.ChildNodes != null && userNode.ChildNodes.Length > 0)
                {
                    FilterOverUserStart(removeDt, userNode);
                }

            }
            // The kept nodes replace the old array in their original order.
            treeNodeRtn.ChildNodes = 站点userChildNodes.ToArray();
        }
        /// <summary>
        /// 过滤不同站点下的用户
        /// </summary>
        /// <param name="station"></param>
        /// <param name="flowNodes"></param>
        /// <param name="treeNodeRtn"></param>
        public static void FilterStationsUser(string station, MwFlowNode[] flowNodes, TreeNodeSerializable treeNodeRtn)
        {
            // station itself is not checked here; WFGetSecondNodeMenTreeByStation calls this only
            // with a non-blank value other than "undefined".
            if (flowNodes == null || flowNodes.Length == 0 || treeNodeRtn == null)
            {

                return;
            }
            List<DbPara> dbParas = new List<DbPara>();
            string queryin = "";
            // One @StationN parameter is added per comma-separated name, as in GetMenTreeByRole,
            // so "A,B" becomes "@Station0,@Station1".
            for (int i = 0; i < station.Split(',').Length; i++)
            {
                queryin += string.Format(",@Station{0}", i);
                dbParas.Add(DbPara.New(string.Format("Station{0}", i), station.Split(',')[i]));
            }
            queryin = queryin.Trim(',');
            // The subquery finds the IDs of the named type-2 groups that have at least one member,
            // and the outer query returns every user in those groups. A user in several of them
            // appears several times, which FilterUserByTable absorbs.
            string sql = string.Format(@"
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
	            and FLOW_GROUPS.名称 in ({0})
            )", queryin);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, dbParas.ToArray());
            // After this call the top-level Values hold flow node IDs instead of what the engine
            // put there.
            FilterUserByTable(dt, flowNodes, treeNodeRtn);
        }
        /// <summary>
        /// 获取所有站点下所能移交的人员树
        /// 只限第二个节点
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <param name="station">辖区站点</param>
        /// <returns></returns>
        public static TreeNodeSerializable WFGetSecondNodeMenTreeByStation(string flowName, string userID, string station="")
        {
            // Runs with no table values, the forward direction and, through the next overload, the
            // interface hooks.
            return WFGetSecondNodeMenTreeByStation(flowName, userID, station, new List<TableValue>(), 1);
        }
        /// <summary>
        /// 获取所有站点下所能移交的人员树
        /// 只限第二个节点
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <param name="station">辖区站点</param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static TreeNodeSerializable WFGetSecondNodeMenTreeByStation(string flowName, string userID, string station, List<TableValue> values, int direction = 1)
        {
            // Same as the full overload with execInterface set to true.
            return WFGetSecondNodeMenTreeByStation(flowName, userID, station, values, true, direction);

        }
        /// <summary>
        /// 获取所有站点下所能移交的人员树
        /// 只限第二个节点
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <param name="station">辖区站点</param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static TreeNodeSerializable WFGetSecondNodeMenTreeByStation(string flowName, string userID, string station, List<TableValue> values,bool execInterface ,int direction = 1)
        {
            // An empty flow name returns null before any lookup.
            if (string.IsNullOrEmpty(flowName))
                return null;
            //这个TreeNodeSerializable有个问题，第一节点反而没用
            TreeNodeSerializable tnSer = new TreeNodeSerializable();
            string statusCode = "", errMsg = "";
            // An interface document is looked up per flow. When one exists and execInterface is
            // true, the Before hook receives tnSer by reference, and a false result ends the call
            // with null after logging.
            string intefaceDoc = FlowMethod.GetInterfaceDocByFlowName(flowName);
            if (execInterface && !string.IsNullOrWhiteSpace(intefaceDoc))
            {
                bool isPass = Interface.BeforeGetSecondNodeMenTreeByStation(intefaceDoc, ref tnSer, values, flowName, userID, station, out statusCode, out errMsg);
                if (!isPass)
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "WFGetSecondNodeMenTreeByStation", "TelnoDex", 1, "获取第二个节点人员树失败", errMsg, DBTool.GetClientIP());
                    return null;
                }
            }

            List<string> flowNodeArr = new List<string>();
            // The flow's first active anchors the search; an ID below 1 is treated as a failed
            // lookup.
            int flowID = WorkFlowSupport.GetFlowIDByName(flowName);
            long firstActiveID = WorkFlowSupport.GetFirstActiveIDByFlowID(flowID);
            if (firstActiveID < 1)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "WFGetSecondNodeMenTreeByStation", "TelnoDex", 1, "获取第二个节点人员树失败", "首节点根据流程ID获取流程ActiveID失败", DBTool.GetClientIP());
                return null;
            }

            MwFlowNode[] flowNodes = null;
            // Direction 1 takes the nodes that follow the first active, which are the second
            // nodes. Any other value uses only the first active itself.
            if (direction == 1)
            {
                flowNodes = MelveTec.EgovInterface.FlowManage.GetNextActives(firstActiveID);
            }
            else
            {
                flowNodes = new MwFlowNode[] { MelveTec.EgovInterface.FlowManage.GetFlowNodeInfo(firstActiveID) };
            }

            if (flowNodes == null || flowNodes.Length < 1 || flowNodes[0] == null)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "WFGetSecondNodeMenTreeByStation", "TelnoDex", 1, "获取第二个节点人员树失败", "根据ActiveID获取流程节点信息失败", DBTool.GetClientIP());
                return null;
            }

            // The handover request starts at the first active. HandDirect mirrors direction, so
            // the engine builds the forward or backward tree that matches the nodes chosen above.
            HandOverInfoStru handOverInfo2update = new HandOverInfoStru();
            handOverInfo2update.ActiveID = (int)firstActiveID;
            handOverInfo2update.FlowID = flowID;
            handOverInfo2update.HandDirect = direction == 1 ? HandoverDirection.Forward : HandoverDirection.Backward;
            bool hasGetSpecial;
            // The engine fills tnSer by reference and reports failure as a non-empty string.
            string backError = SysObjects.workflow.SmartHandOver_FillHandOverTree(handOverInfo2update, ref tnSer, true, out hasGetSpecial);


            if (!string.IsNullOrEmpty(backError))
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "WFGetSecondNodeMenTreeByStation", "TelnoDex", 1, "获取第二个节点人员树失败", backError, DBTool.GetClientIP());
                return null;
            }

            // The order matters. Departed users are removed first. The station filter then
            // rewrites top-level Values to node IDs and prunes. Empty first-level branches are
            // dropped next, and only then does the After hook see the tree.
            FilterOverUser(flowNodes, tnSer);
            // The literal "undefined" is treated like an empty station, so a client that sends it
            // gets the tree without station filtering.
            if (!string.IsNullOrWhiteSpace(station) && !"undefined".Equals(station))
            {
                FilterStationsUser(station, flowNodes, tnSer);
            }
            FilterChildNode(tnSer);
            if (execInterface && !string.IsNullOrWhiteSpace(intefaceDoc))
            {
                // tnSer is returned as the After hook leaves it, whatever status the hook reports.
                Interface.AfterGetSecondNodeMenTreeByStation(intefaceDoc, ref tnSer, values, flowName, userID, station, out statusCode, out errMsg);
            }
            return tnSer;

        }
        /// <summary>
        /// 获取移交树
        /// </summary>
        /// <param name="stepID"></param>
        /// <param name="direction"></param>
        /// <param name="station"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static TreeNodeSerializable GetHandoverTree(long stepID, long direction, string station, out string errMsg, List<TableValue> tvs = null)
        {
            // errMsg starts empty, so early returns that do not set it report no message.
            errMsg = "";
            string statusCode = "0000";
            // The step's FlowID and ActiveID drive every lookup below, so the step has to exist.
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep wfCaseStepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);
            List<DbPara> dbParas = new List<DbPara>();
            string sqlFlowName = "select [流程名称] from [FLOWCTRLTBL] where [流程ID]=@FlowId";
            dbParas.Add(DbPara.New("FlowId", wfCaseStepInfo.FlowID));
            string flowName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlFlowName, dbParas.ToArray()));
            // dbParas is reused, so this query is sent both FlowId and ActiveID.
            string sqlActiveName = "select [节点名称] from [FLOWNODE] where [活动ID]=@ActiveID and [流程ID]=@FlowId";
            dbParas.Add(DbPara.New("ActiveID", wfCaseStepInfo.ActiveID));
            string activeName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlActiveName, dbParas.ToArray()));
            // ActiveName is filled in from FLOWNODE before the Before hook, which receives the
            // step info by reference.
            wfCaseStepInfo.ActiveName = activeName;
            string intefaceDoc = FlowMethod.GetInterfaceDocByFlowName(flowName);
            if (!string.IsNullOrWhiteSpace(intefaceDoc))
            {
                bool isPass = Interface.BeforeGetHandoverTree(intefaceDoc, ref wfCaseStepInfo, flowName, wfCaseStepInfo.ActiveName, stepID, direction, station, out statusCode, out errMsg,tvs);
                if (!isPass)
                {
                    return null;
                }
            }
            HandOverInfoStru handOverInfo2update = new HandOverInfoStru();
            handOverInfo2update.ActiveID = wfCaseStepInfo.ActiveID;
            handOverInfo2update.CaseNo = wfCaseStepInfo.CaseNo;
            handOverInfo2update.CaseOption = "";
            handOverInfo2update.FlowID = wfCaseStepInfo.FlowID;
            // Forward is the default; only direction 0 switches to the backward branch below.
            handOverInfo2update.HandDirect = HandoverDirection.Forward;
            bool hasGetSpecial = false;
            int toDepID = wfCaseStepInfo.UnderTakeManID;
            TreeNodeSerializable tnSer = new TreeNodeSerializable();
            // Direction 0 builds the backward tree from the engine's list for this step. Departed
            // users are removed and empty branches dropped, but station is not applied in this
            // branch.
            if (direction == 0)
            {
                handOverInfo2update.HandDirect = HandoverDirection.Backward;

                tnSer = WorkFlowSupport.GetStepHandoverToUsers(stepID, HandoverDirection.Backward);
                MwFlowNode tmpFlowNode = new MwFlowNode();
                // A node object carrying only the current ActiveID satisfies FilterOverUser's
                // non-empty check.
                tmpFlowNode.ID = wfCaseStepInfo.ActiveID;
                FilterOverUser(new MwFlowNode[] { tmpFlowNode }, tnSer);
                FilterChildNode(tnSer);
                if (!string.IsNullOrWhiteSpace(intefaceDoc))
                {
                    Interface.AfterGetHandoverTree(intefaceDoc, ref tnSer, wfCaseStepInfo, flowName, wfCaseStepInfo.ActiveName, stepID, direction, station, out statusCode, out errMsg,tvs);
                }
                return tnSer;
            }

            // Every direction other than 0 ends up here as a forward handover, including values
            // such as 2 or -1.
            errMsg = SysObjects.workflow.SmartHandOver_FillHandOverTree(handOverInfo2update, ref tnSer, true, out hasGetSpecial);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return null;
            }
            errMsg = errMsg == null ? "" : errMsg;
            // The nodes after the current one are lined up with the engine's top-level children
            // when those are rewritten below.
            MwFlowNode[] flowNodes = MelveTec.EgovInterface.FlowManage.GetNextActives(wfCaseStepInfo.ActiveID);
            FilterOverUser(flowNodes, tnSer);
            FilterChildNode(tnSer);
            // Without a station, the engine tree after status and empty-branch filtering is final.
            if (string.IsNullOrEmpty(station))
            {
                if (!string.IsNullOrWhiteSpace(intefaceDoc))
                {
                    Interface.AfterGetHandoverTree(intefaceDoc, ref tnSer, wfCaseStepInfo, flowName, wfCaseStepInfo.ActiveName, stepID, direction, station, out statusCode, out errMsg,tvs);
                }
                return tnSer;
            }
            /*
                * 根据站点查询
                */
            if (flowNodes == null || flowNodes.Length < 1)
            {
                errMsg = "未获取到流程承办节点";
                return tnSer;
            }

            // Clearing drops FlowId and ActiveID and leaves only the station parameters for the
            // query below.
            dbParas.Clear();
            string queryin = "";
            for (int i = 0; i < station.Split(',').Length; i++)
            {
                dbParas.Add(DbPara.New(string.Format("Station{0}", i), station.Split(',')[i]));
                queryin += string.Format(",@Station{0}", i);
            }
            queryin = queryin.Trim(',');
            //筛选出第二节点站点下的职称
            string sql = string.Format(@"select FLOW_USERS.用户ID from 
                    FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                    where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                    and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                    and FLOW_GROUPS.类型 = 2
                    and FLOW_GROUPS.机构ID in
                    (select FLOW_GROUPS.机构ID from FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
	                where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
	                and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
	                and FLOW_GROUPS.类型 = 2
	                and FLOW_GROUPS.名称 in ({0})
                    )", queryin);
            // This is the same query as in FilterStationsUser: all users of the named type-2
            // groups that have members. The out errMsg replaces the earlier value.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, dbParas.ToArray());
            Dictionary<string, bool> users = new Dictionary<string, bool>();
            // A failed query, or any error text, leaves the key set empty, which is handled the
            // same way as a station with no users.
            if (dt != null && string.IsNullOrWhiteSpace(errMsg))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < flowNodes.Length; j++)
                    {
                        string key = flowNodes[j].ID.ToString() + "/" + dt.Rows[i]["用户ID"].ToString();
                        if (!users.ContainsKey(key))
                        {
                            users.Add(key, true);
                        }
                    }

                }
            }

            // An empty key set means the station matched nobody. The tree is then returned with
            // departed users and empty branches already removed, but not narrowed by station.
            if (users.Count < 1)
            {
                if (!string.IsNullOrWhiteSpace(intefaceDoc))
                {
                    Interface.AfterGetHandoverTree(intefaceDoc, ref tnSer, wfCaseStepInfo, flowName, wfCaseStepInfo.ActiveName, stepID, direction, station, out statusCode, out errMsg,tvs);
                }

                return tnSer;
            }

            // The alignment is the same as in FilterUserByTable: the i-th top-level child gets the
            // ID of the i-th next node.
            for (int i = 0; i < tnSer.ChildNodes.Length; i++)
            {
                tnSer.ChildNodes[i].Value = flowNodes[i].ID.ToString();
            }
            // With several next nodes each branch is filtered on its own; with a single one the
            // root is filtered as a whole.
            if (tnSer.ChildNodes.Length > 1)
            {
                for (int i = 0; i < tnSer.ChildNodes.Length; i++)
                {
                    WorkFlowSupport.FilterTreeNode(users, tnSer.ChildNodes[i]);
                }
            }
            else
            {
                WorkFlowSupport.FilterTreeNode(users, tnSer);
            }
            // Runs again because pruning by station can leave branches without people.
            FilterChildNode(tnSer);
            if (!string.IsNullOrWhiteSpace(intefaceDoc))
            {
                Interface.AfterGetHandoverTree(intefaceDoc, ref tnSer, wfCaseStepInfo, flowName, wfCaseStepInfo.ActiveName, stepID, direction, station, out statusCode, out errMsg,tvs);
            }

            return tnSer;
        }

        /// <summary>
        /// Only the children of the first top-level child are examined. Those for which
        /// WorkFlowSupport.HasPerson is true stay, the rest are removed, and any other top-level
        /// child is left untouched. The root must have a non-null ChildNodes array, and its first
        /// child, if there is one, must have a non-null ChildNodes as well.
        /// </summary>
        private static void FilterChildNode(TreeNodeSerializable treeNodeRtn)
        {
            if (treeNodeRtn.ChildNodes.Length == 0)
            {
                return;
            }
            //删除一次无人
            List<TreeNodeSerializable> removeAfterChildNode = new List<TreeNodeSerializable>();
            foreach (TreeNodeSerializable currentTsm in treeNodeRtn.ChildNodes[0].ChildNodes)
            {

                if (WorkFlowSupport.HasPerson(currentTsm))
                {
                    removeAfterChildNode.Add(currentTsm);
                }


            }
            treeNodeRtn.ChildNodes[0].ChildNodes = removeAfterChildNode.ToArray();
        }

        /// <summary>
        /// 获取移交的人员树
        /// </summary>
        /// <param name="stepID"></param>
        /// <param name="direction">1/0 前移交/回退</param>
        /// <param name="station">指定的站点</param>
        /// <returns></returns>
        public static string GetHandoverMen(long stepID, long direction, string station, bool handOverDefault = false)
        {
            // Applies the same flattening as WFGetSecondNodeMenByStation to GetHandoverTree. The
            // errMsg from the tree builder is dropped, and no table values reach the interface
            // hooks.
            string errMsg = "";
            Dictionary<string, bool> users = new Dictionary<string, bool>();
            TreeNodeSerializable tnSer = GetHandoverTree(stepID, direction, station, out errMsg);

            WorkFlowSupport.FetchTreeNode(tnSer, users);
            List<string> userArr = new List<string>();
            if (handOverDefault)
            {
                foreach (string u in users.Keys)
                {
                    if (users[u])
                    {
                        userArr.Add(u);

                    }
                }
            }
            if (userArr.Count == 0)
            {
                userArr.AddRange(users.Keys);
            }
            return string.Join(",", userArr);
        }

        /// <summary>
        /// 取得固定站点
        /// </summary>
        /// <returns></returns>
        public static List<string> GetFixStations()
        {
            // The 固定站点 app setting is a comma-separated list whose entries are not trimmed, so "A,
            // B" yields "A" and " B". An empty or blank setting returns null, which GetStation
            // reads as no configured stations.
            string originStation = ConfigurationManager.AppSettings["固定站点"];
            if (!string.IsNullOrWhiteSpace(originStation))
            {
                List<string> fixStations = new List<string>();
                fixStations.AddRange(originStation.Split(new char[] { ',' }));
                return fixStations;
            }
            return null;
        }
        /// <summary>
        /// 取得当前用户所属站点
        /// </summary>
        /// <returns></returns>
        public static Results<string> GetStation(string userID, string all = "", string sysType = "")
        {
            // When configured stations exist, they are returned for every user with status 0000,
            // and userID, all and sysType are ignored.
            List<string> fixStations = GetFixStations();
            if (fixStations != null)
            {
                Results<string> results = new Results<string>();
                results.getMe.AddRange(fixStations);
                results.say.statusCode = "0000";
                results.say.errMsg = "";
                return results;
            }

            Results<string> rs1 = new Results<string>();
            string errMsg = "";
            string errCode = "";
            // A blank all, or "0", means only the user's own stations. Any other value asks for
            // every station, merged with the user's own.
            bool selfBelongOnly = string.IsNullOrWhiteSpace(all) || all == "0";
            List<DbPara> sysTypeParas = new List<DbPara>();
            // @SysType is bound only when sysType is given, which matches GetStationQuerySql
            // adding the clause that uses it under the same condition.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sysTypeParas.Add(NewPara("SysType", sysType));
            }
            string sql = GetStationQuerySql(userID, sysType, selfBelongOnly);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, sysTypeParas.ToArray());
            // A query error returns status 1004 with the message, and getMe then holds a single
            // empty string.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                rs1.say.statusCode = "1004";
                rs1.say.errMsg = errMsg;
                rs1.getMe.Add(errCode);
                return rs1;
            }
            // When the first query finds nothing, for example for a user without a station group,
            // every station-type group visible to sysType is used instead, sorted by INDEXORDER.
            if (dt == null || dt.Rows.Count < 1)
            {
                sql = string.Format(@"select distinct FLOW_GROUPS.名称,FLOW_GROUPS.INDEXORDER from 
                                                FLOW_GROUPS where 
                                                FLOW_GROUPS.类型 = 2
                                                and {0}", GetUserDeptSqlWhereSegment());
                if (!string.IsNullOrWhiteSpace(sysType))
                {
                    sql += " and (";
                    sql += " FLOW_GROUPS.VISIBLE=@SysType or FLOW_GROUPS.VISIBLE='all' ";
                    if (sysType == "业务系统")
                    {
                        sql += " or FLOW_GROUPS.VISIBLE='巡检系统' ";
                    }
                    sql += " )";
                }
                sql += " order by FLOW_GROUPS.INDEXORDER";
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, sysTypeParas.ToArray());
            }
            List<string> stations = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                stations.Add(DBTool.ToString(dr["名称"]));

            }
            //用户选择站点和固定站点合并的情况
            if (!selfBelongOnly)
            {
                // The merge puts the user's own stations first, then the rest in query order,
                // without repeats. Example: own [B] and all [A, B, C] give [B, A, C].
                string fixSql = GetStationQuerySql(userID, sysType, true);
                DataTable dtFix = DatabaseHelper.Instance.ExecuteDataTable(fixSql, out errMsg, sysTypeParas.ToArray());
                // If the own-stations query fails, the full list is kept unmerged.
                if (string.IsNullOrWhiteSpace(errMsg) && dtFix != null)
                {
                    List<string> fixStationArr = new List<string>();
                    foreach (DataRow drFix in dtFix.Rows)
                    {
                        fixStationArr.Add(DBTool.ToString(drFix["名称"]));

                    }

                    List<string> finishArr = new List<string>();
                    finishArr.AddRange(fixStationArr);

                    foreach (string ss in stations)
                    {
                        if (!finishArr.Contains(ss))
                        {
                            finishArr.Add(ss);
                        }
                    }

                    stations.Clear();
                    stations.AddRange(finishArr);
                }
            }
            rs1.getMe.AddRange(stations);
            return rs1;
        }

        private static string GetUserDeptSqlWhereSegment()
        {
            // In T-SQL LIKE, [_] matches a literal underscore, so the first pattern needs names
            // that start with "站点_". The unescaped _ in the second pattern matches any single
            // character after 分区角色.
            return " (FLOW_GROUPS.名称 LIKE '站点[_]%' OR FLOW_GROUPS.名称 LIKE '分区角色_%') ";
        }

        private static string GetStationQuerySql(string userID, string sysType, bool selfBelongOnly)
        {
            string sql = "";
            string userDeptSqlSegment = GetUserDeptSqlWhereSegment();
            int intUserID = 0;
            // userID reaches the SQL only when it parses as a positive integer. Otherwise the
            // all-stations query is built even with selfBelongOnly; "abc" or "0", for example,
            // gives every station group.
            int.TryParse(userID, out intUserID);
            if (selfBelongOnly && intUserID > 0)
            {
                sql = string.Format(@"select distinct FLOW_GROUPS.名称,FLOW_GROUPS.INDEXORDER,FLOW_GROUPS.机构ID from 
                                                        FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                                                        where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                                        and FLOW_GROUPS.类型 = 2
                                                        and FLOW_USERS.用户ID = {0}
                                                        and {1}", userID, userDeptSqlSegment);
            }
            else
            {
                sql = string.Format(@"select distinct FLOW_GROUPS.名称,FLOW_GROUPS.INDEXORDER,FLOW_GROUPS.机构ID from 
                                                FLOW_GROUPS where 
                                                FLOW_GROUPS.类型 = 2
                                                and {0}", userDeptSqlSegment);
            }
            // Groups marked with sysType or 'all' are visible, and 业务系统 additionally sees groups
            // marked 巡检系统.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sql += " and (";
                sql = sql + " FLOW_GROUPS.VISIBLE=@SysType or FLOW_GROUPS.VISIBLE='all' ";
                if (sysType == "业务系统")
                {
                    sql += " or FLOW_GROUPS.VISIBLE='巡检系统' ";
                }
                sql += " )";
            }
            // 机构ID as the second key keeps the order stable when INDEXORDER values repeat.
            sql += " order by FLOW_GROUPS.INDEXORDER,FLOW_GROUPS.机构ID";
            return sql;
        }

        #region 工单操作
        /// <summary>
        /// 工单回退
        /// </summary>
        /// <param name="caseInfo">工单信息</param>
        /// <returns></returns>
        public static string CaseHandBack(CaseInfo caseInfo)
        {
            // A call with one argument binds to this overload, which passes true, so a hand-back
            // that reaches a report node also finishes the case.
            return CaseHandBack(caseInfo, true);
        }
        /// <summary>
        /// 工单回退
        /// </summary>
        /// <param name="caseInfo">工单信息</param>
        /// <param name="closeCaseWhenOnlyReport">当只有一个上报节点的时候，回退作为关单处理</param>
        /// <returns></returns>
        public static string CaseHandBack(CaseInfo caseInfo, bool closeCaseWhenOnlyReport = true)
        {
            // handleTime is taken once, so the status row's 结束时间 reflects the start of this call.
            string handleTime = DBTool.ToDateString(DateTime.Now);
            string errMsg = "";
            string intefaceDoc = FlowMethod.GetInterfaceDocByFlowName(caseInfo.FlowName);
            if (!string.IsNullOrWhiteSpace(intefaceDoc))
            {
                // A vetoing Before hook returns its own message, and nothing has been changed at
                // that point.
                bool isPass = Interface.BeforeHandback(intefaceDoc, caseInfo, out errMsg);
                if (!isPass)
                {
                    return errMsg;
                }
            }
            // Node type 1 is the first node, which has no earlier node to go back to.
            if (FlowMethod.GetFlowNodeType(caseInfo.FlowName, caseInfo.NodeName) == 1)
            {
                return "起始节点不允许回退";
            }
            string lastNode = "";
            // The platform hand-back runs first. lastNode receives the name of the node the case
            // went back to, and BackToNode can name a target. On error nothing local is written.
            errMsg = WorkFlowSupport.WFCaseHandBack2(caseInfo.StepID, caseInfo.Opinion, out lastNode, caseInfo.BackToNode);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return errMsg;
            }
            // The history row and event update are written only after the platform step has
            // succeeded. If they fail, the platform hand-back stays in effect and the error is
            // returned with a prefix.
            errMsg = DrawBackWorkBill(caseInfo);
            if (errMsg != "")
            {
                return "案卷退单失败：" + errMsg;
            }
            // The local finishing steps run only when the hand-back reaches a type-1 node and
            // IsCreate is 0.
            if (FlowMethod.GetFlowNodeType(caseInfo.FlowName, lastNode) == 1 && caseInfo.IsCreate == 0)//回退到上报节点，则回退标准工单上报
            {
                if (closeCaseWhenOnlyReport)//回退到上报节点时，关掉工单
                {
                    // The FLOWDOINGCASE row of the case with the highest ID0 is the one passed to
                    // WFCaseFinish.
                    string sql = "select top 1 ID0 from [FLOWDOINGCASE] where [案件编号]=@CaseNo order by ID0 desc";
                    Int64 ID0 = DBTool.ToInt64(DatabaseHelper.Instance.ExecuteScalar(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) }));
                    if (ID0 > 0)
                    {
                        errMsg = WorkFlowSupport.WFCaseFinish(ID0);
                    }

                }

                // Both event updates share one transaction on the default connection. The status
                // check below goes through DatabaseHelper rather than cmd, so it reads outside
                // that transaction.
                DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                DbTransaction myTran = conn.BeginTransaction();
                cmd.Transaction = myTran;
                try
                {
                    AddCmdPara(cmd, "EventCode", caseInfo.EventCode);
                    AddCmdPara(cmd, "CaseNo", caseInfo.CaseNo);
                    AddCmdPara(cmd, "HandleTime", handleTime);
                    string checkEventStatusSql = @"select * from dbo.工单流程状态表 where 事件编号 = @EventCode and 是否结束 = 0";
                    DataTable dtCheck = DatabaseHelper.Instance.ExecuteDataTable(checkEventStatusSql, out errMsg, new DbPara[] { NewPara("EventCode", caseInfo.EventCode) });
                    int count = dtCheck == null ? 0 : dtCheck.Rows.Count;
                    // The event goes back to 待处理 only when exactly one open status row (是否结束 = 0)
                    // exists for it; with none or several open rows its status stays.
                    if (count == 1)
                    {
                        cmd.CommandText = string.Format(@"update {0} 
                                                        set 
                                                        事件状态 = '待处理'
                                                        where 事件编号 = @EventCode", EventTableName(caseInfo.EventMainTable));
                        cmd.ExecuteNonQuery();
                    }

                    // 是否结束 = 2 marks this case's row for this event as ended, with handleTime as
                    // 结束时间.
                    cmd.CommandText = @"update 工单流程状态表 
                                                    set 
                                                    是否结束 = 2,
                                                    结束时间 = @HandleTime
                                                    where 工单编号 = @CaseNo and 事件编号 = @EventCode";
                    cmd.ExecuteNonQuery();
                    myTran.Commit();
                }
                catch (Exception ex)
                {
                    myTran.Rollback();

                    // After a rollback the method returns an empty string and skips the opinion
                    // copy, the After hook and the time-limit and history steps.
                    return "";
                }
                finally
                {
                    conn.Close();
                }
            }
            /*
             *多个预立案环节，在这边补充字段 
             */
            string nextnodeSQL = @"update FlowDoingCase set 承办意见 = @Opinion
                              where 案件编号 = @CaseNo 
                              and ID0 in 
                             (
                                select ID0 from [LANDFLOWGLOB] 
                                where 案件编号 = @CaseNo 
                                and PRESTEP=@StepID
                              )";

            // Copies the hand-back opinion into every FLOWDOINGCASE row whose LANDFLOWGLOB entry
            // has this step as PRESTEP.
            DatabaseHelper.Instance.ExecuteNonQuery(nextnodeSQL, new DbPara[] { NewPara("Opinion", caseInfo.Opinion), NewPara("CaseNo", caseInfo.CaseNo), NewPara("StepID", caseInfo.StepID.ToString()) });

            // The After hook runs before the time limit is reset, the history rows are cleared and
            // the current-step table is refreshed.
            if (!string.IsNullOrWhiteSpace(intefaceDoc)) Interface.AfterHandback(intefaceDoc, caseInfo);
            ReSetTimeLimitByCaseInfoForBack(caseInfo);
            ClearReadCaseTime(caseInfo);
            TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
            return "";
        }


        /// <summary>
        /// Finds the node the case now sits on (newest 承办时间) and the flow version with 流程状态 = 1. It
        /// then deletes the case's history rows with 移交方向 0 for that node and for every node with
        /// an equal or higher 序号. Example: with nodes of 序号 1 to 4 and the case back at 序号 2, the
        /// rows for 序号 2, 3 and 4 are deleted.
        /// </summary>
        private static void ClearReadCaseTime(CaseInfo caseInfo)
        {
            //获取退回后的节点名称
            string sql = @"select top(1)  [活动名称] from [FLOWDOINGCASE] 
                                        where [案件编号]=@CaseNo order by [承办时间] desc";
            string sql1 = @"select 流程ID from [FLOWCTRLTBL]
                                  where[流程名称] = @FlowName and  [流程状态] = 1";

            string nodeName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) }));
            int flowId = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql1, new DbPara[] { NewPara("FlowName", caseInfo.FlowName) }));
            string sql2 = @"delete [工单历史操作记录表] 
                               where [移交方向]=0 and [工单编号]=@CaseNo";
            string sql22 = @"select [节点名称] from [FLOWNODE] 
                               where [流程ID] = {0} 
                               and [序号] >= (select [序号] from [FLOWNODE] where [流程ID]={1} and [节点名称] = @NodeName)";
            // flowId is an int, so only digits are formatted into both placeholders. A flow name
            // without a version in state 1 gives 0, which matches no node.
            sql22 = string.Format(sql22, flowId, flowId);

            sql2 = sql2 +" and [节点名称] in (" + sql22 + ")";
            DatabaseHelper.Instance.ExecuteNonQuery(sql2, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo), NewPara("NodeName", nodeName) });
        }
        /// <summary>
        /// 回退后恢复回退节点的时限状态
        /// </summary>
        /// <param name="caseInfo"></param>
        private static void ReSetTimeLimitByCaseInfoForBack(CaseInfo caseInfo)
        {
            #region 重设时限状态

            // Any failure is swallowed, so the hand-back result does not depend on the time-limit
            // reset.
            try
            {
                string sql = @"select top(1)  [活动名称] from [FLOWDOINGCASE] 
                                        where [案件编号]=@CaseNo order by [承办时间] desc";
                // The node the case now sits on, newest by 承办时间, is passed to the time-limit logic
                // together with Direction -1.
                string nodeName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) }));
                FlowInfoPostParam flowInfoParam = new FlowInfoPostParam();
                flowInfoParam.caseInfo = caseInfo;
                flowInfoParam.caseInfo.FlowName = caseInfo.FlowName;
                flowInfoParam.caseInfo.CaseNo = caseInfo.CaseNo;
                flowInfoParam.caseInfo.NodeName = nodeName;
                flowInfoParam.caseInfo.Direction = -1;
                // The time-limit table is the one configured for this flow and node in 工单流程节点配置表.
                string sql1 = @"select [表名] from [工单流程节点配置表]
                                       where [流程名称]=@FlowName and [节点名称]=@NodeName";
                string tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql1, new DbPara[] { NewPara("FlowName", caseInfo.FlowName), NewPara("NodeName", caseInfo.NodeName) }));
                FlowConfigOper.SetTimeLimitByCaseInfo(flowInfoParam, null, tableName);
            }
            catch (Exception)
            {
                return;
            }
            #endregion
        }
        /// <summary>
        /// 记录工单回退
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string DrawBackWorkBill(CaseInfo caseInfo)
        {
            // Records a hand-back: a 工单历史操作记录表 row with 移交方向 -1, and the opinion written into the
            // event's 更新状态. Both writes commit or roll back together. Errors are logged and
            // returned as text; success returns an empty string.
            string errMsg = "";
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string userName = WorkFlowSupport.GetUserInfoByUserID(caseInfo.UserID).UserName;
            // Convert.ToInt32 throws on a non-numeric UserID before any connection is opened.
            string deptName = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(caseInfo.UserID));


            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction myTran = conn.BeginTransaction();
            cmd.Transaction = myTran;

            try
            {
                AddCmdPara(cmd, "CaseNo", caseInfo.CaseNo);
                AddCmdPara(cmd, "FlowName", caseInfo.FlowName);
                AddCmdPara(cmd, "NodeName", caseInfo.NodeName);
                AddCmdPara(cmd, "UserName", userName);
                AddCmdPara(cmd, "DeptName", deptName);
                AddCmdPara(cmd, "NowTime", nowTime);
                AddCmdPara(cmd, "Opinion", caseInfo.Opinion);
                AddCmdPara(cmd, "EventCode", caseInfo.EventCode);
                // The picture, audio and attachment columns are written as empty strings.
                string sql1 = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) VALUES (@CaseNo,@FlowName,@NodeName,-1,@UserName,@DeptName,@NowTime,'','',@Opinion,'')";
                cmd.CommandText = sql1;
                cmd.ExecuteNonQuery();
                // An unknown EventMainTable throws inside the try, so the history insert is rolled
                // back too.
                cmd.CommandText = string.Format("update {0} set 更新状态=@Opinion,更新时间=@NowTime where 事件编号=@EventCode", EventTableName(caseInfo.EventMainTable));
                cmd.ExecuteNonQuery();
                myTran.Commit();
            }
            catch (Exception ex)
            {
                myTran.Rollback();
                CityServer.LogManager.Logger.Append("CaseHandBack", "标准工单", 1, "err", "DrawBackWorkBill:" + ex.Message);
                return "操作数据库失败：" + ex.Message;
            }
            finally
            {
                conn.Close();
            }
            return errMsg;
        }

        /// <summary>
        /// 工单撤回
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseDrawBack(CaseInfo caseInfo)
        {
            // Draw back is routed by the type of the last listed node. A type other than 0, 1 or 2
            // returns an empty string without changing anything, and any exception comes back as
            // its message.
            string errMsg = "";
            // 如果配置“阅单可撤回”为“否”并且当前节点之后已有节点已阅读案件工单，则无法撤回
            try
            {
                // The read check compares every current step of the case (历史标志 0, 现状标志 1) with its
                // 承办人ID through GetReadCaseTime; one non-empty read time is enough to refuse.
                CityWorkFlow.Entity.DataDict handDict = WorkFlowSupport.getNodeFromDataDic("阅单可撤回", "通用配置");
                string drawbackconfigvalue = "";
                if (handDict != null)
                    drawbackconfigvalue = handDict.NODEVALUE;
                string sql = "";
                if (drawbackconfigvalue == "否")
                {
                    sql = @"select t1.*,t2.节点名称 from LANDFLOWGLOB t1 left join FLOWNODE t2 on t1.活动ID = t2.活动ID
                                    where 历史标志 = 0 and 现状标志 = 1 and 案件编号 = @CaseNo";
                    EventManageOper eventManage = new EventManageOper();
                    DataTable dtCaseInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) });
                    foreach (DataRow dr in dtCaseInfo.Rows)
                    {
                        string readTime = eventManage.GetReadCaseTime(dr["案件编号"].ToString(), dr["节点名称"].ToString(), dr["承办人ID"].ToString());
                        if (!string.IsNullOrWhiteSpace(readTime))
                            return "该工单已被后续节点阅单，无法撤回";
                    }
                }
                if (caseInfo == null || string.IsNullOrWhiteSpace(caseInfo.StepID.ToString()))
                {
                    return "数据请求错误";

                }
                // 获取最后的节点名称
                string[] telemarks = caseInfo.NodeName.Split('、');
                // NodeName may list several nodes joined by "、", and the last one is used.
                // Example: "受理、审核" becomes "审核".
                if (telemarks.Length != 0)
                {
                    caseInfo.NodeName = telemarks[telemarks.Length - 1];
                }
                string intefaceDoc = FlowMethod.GetInterfaceDocByFlowName(caseInfo.FlowName);
                if (!string.IsNullOrWhiteSpace(intefaceDoc))
                {
                    bool isPass = Interface.BeforeDrawBack(intefaceDoc, caseInfo, out errMsg);
                    if (!isPass)
                    {
                        return errMsg;
                    }
                }
                // 撤回工单
                int nodeType = FlowMethod.GetFlowNodeType(caseInfo.FlowName, caseInfo.NodeName);
                // For a type-1 node the current-step table is refreshed before the draw back and
                // again after a successful one.
                if (nodeType == 1)//起始节点
                {
                    TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
                    // A first-node case with IsCreate 1 is recalled by step, like a middle node.
                    // Otherwise the whole case is deleted from the platform.
                    if (caseInfo.IsCreate == 1)
                    {
                        errMsg = CaseDrawBackFromOtherNode(caseInfo);
                        if (string.IsNullOrWhiteSpace(errMsg))
                        {
                            TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
                        }
                        return errMsg;
                    }
                    else
                    {
                        errMsg = CaseDrawBackFromFirstNode(caseInfo);
                        if (string.IsNullOrWhiteSpace(errMsg))
                        {
                            TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
                        }
                        return errMsg;
                    }
                }
                else if (nodeType == 0)//中间节点
                {
                    errMsg = CaseDrawBackFromOtherNode(caseInfo);
                    if (string.IsNullOrWhiteSpace(errMsg))
                    {
                        TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
                    }
                    return errMsg;
                }
                else if (nodeType == 2)//终止节点
                {
                    // At an end node the draw back is allowed only while the case's 是否结束 is 0.
                    sql = "select 是否结束 from 工单流程状态表 where 工单编号 = @CaseNo";
                    if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) })) == 0)//案件未办结时撤回
                    {
                        errMsg = CaseDrawBackFromOtherNode(caseInfo);
                        if (string.IsNullOrWhiteSpace(errMsg))
                        {
                            TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
                        }
                        return errMsg;
                    }
                    else
                    {
                        return "流程已办结，无法撤回！";
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }


            return "";
        }
        /// <summary>
        /// 撤回非首节点工单（撤回工单节点会回到第一个节点）
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseDrawBackFromOtherNode(CaseInfo caseInfo)
        {
            // The platform recall runs first, and a platform error returns before anything local
            // changes. The local part writes a history row with 移交方向 -2 and sets the event's 更新状态
            // to 撤回 in one transaction. If that fails, the platform recall stays in effect.
            string errMsg = "";

            //1.调用平台撤回工单
            errMsg = WorkFlowSupport.WFCaseDrawBack(caseInfo.StepID);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return errMsg;
            }

            //2.本地数据库处理
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string userName = WorkFlowSupport.GetUserInfoByUserID(caseInfo.UserID).UserName;
            string deptName = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(caseInfo.UserID));
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction myTran = conn.BeginTransaction();
            cmd.Transaction = myTran;
            try
            {
                AddCmdPara(cmd, "CaseNo", caseInfo.CaseNo);
                AddCmdPara(cmd, "FlowName", caseInfo.FlowName);
                AddCmdPara(cmd, "NodeName", caseInfo.NodeName);
                AddCmdPara(cmd, "UserName", userName);
                AddCmdPara(cmd, "DeptName", deptName);
                AddCmdPara(cmd, "NowTime", nowTime);
                AddCmdPara(cmd, "Opinion", caseInfo.Opinion);
                AddCmdPara(cmd, "EventCode", caseInfo.EventCode);
                string sql = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) 
                                    VALUES (@CaseNo,@FlowName,@NodeName,-2,@UserName,@DeptName,@NowTime,'','',@Opinion,'')";
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                cmd.CommandText = string.Format("update {0} set 更新状态='撤回',更新时间=@NowTime where 事件编号 = @EventCode", EventTableName(caseInfo.EventMainTable));
                cmd.ExecuteNonQuery();
                myTran.Commit();
            }
            catch (Exception ex)
            {
                myTran.Rollback();
                return "操作数据库失败：" + ex.Message;
            }
            finally
            {
                conn.Close();
            }

            string intefaceDoc = FlowMethod.GetInterfaceDocByFlowName(caseInfo.FlowName);
            // The After hook's message is not passed on; once the local writes commit, the method
            // returns an empty string.
            if (!string.IsNullOrWhiteSpace(intefaceDoc)) Interface.AfterDrawBack(intefaceDoc, caseInfo, out errMsg);

            return "";
        }
        /// <summary>
        /// 撤回首节点的案件
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseDrawBackFromFirstNode(CaseInfo caseInfo)
        {
            // The platform deletes the whole case first. Any platform error is reported with the
            // constant code EX2001, and nothing local is touched.
            string errMsg = "";
            //1.调用平台删除整个工单
            errMsg = WorkFlowSupport.WFDeleteOneCase(caseInfo.CaseNo);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return "EX2001：删除流程失败";
            }

            //2.本地数据库处理
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string sql = "";
            string errMsg1 = "";
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction myTran = conn.BeginTransaction();
            cmd.Transaction = myTran;
            try
            {
                AddCmdPara(cmd, "CaseNo", caseInfo.CaseNo);
                AddCmdPara(cmd, "EventCode", caseInfo.EventCode);
                //修改事件来源表的事件状态
                sql = @"select * from dbo.工单流程状态表 where 事件编号 = @EventCode and 是否结束 = 0";
                // As in CaseHandBack, this open-row check runs through DatabaseHelper, outside the
                // transaction.
                DataTable dtCount = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg1, new DbPara[] { NewPara("EventCode", caseInfo.EventCode) });
                int count = dtCount == null ? 0 : dtCount.Rows.Count;
                // The event goes back to 待处理 only when exactly one open status row exists for it.
                if (count == 1)
                {
                    cmd.CommandText = string.Format(@"update {0} 
                                                            set 
                                                            事件状态 = '待处理'
                                                            where 事件编号 = @EventCode", EventTableName(caseInfo.EventMainTable));
                    cmd.ExecuteNonQuery();
                }
                // All history and status rows of the case are removed, and then the event is
                // marked 撤回.
                cmd.CommandText = "DELETE FROM 工单历史操作记录表 WHERE 工单编号 = @CaseNo";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM 工单流程状态表 WHERE 工单编号 = @CaseNo";
                cmd.ExecuteNonQuery();
                cmd.CommandText = string.Format("UPDATE {0} SET 更新状态='撤回' WHERE 事件编号 = @EventCode", EventTableName(caseInfo.EventMainTable));
                cmd.ExecuteNonQuery();
                // With IsCreate 1 the event row itself is deleted after being marked, inside the
                // same transaction.
                if (caseInfo.IsCreate == 1)//预立案情况
                {
                    cmd.CommandText = string.Format("DELETE FROM {0} WHERE 事件编号 = @EventCode", EventTableName(caseInfo.EventMainTable));
                    cmd.ExecuteNonQuery();
                }
                myTran.Commit();
            }
            catch (Exception ex)
            {
                myTran.Rollback();
                return "操作数据库失败：" + ex.Message;
            }
            finally
            {
                conn.Close();
            }
            string intefaceDoc = FlowMethod.GetInterfaceDocByFlowName(caseInfo.FlowName);
            if (!string.IsNullOrWhiteSpace(intefaceDoc)) Interface.AfterDrawBack(intefaceDoc, caseInfo, out errMsg);

            return "";
        }

        /// <summary>
        /// 工单关单
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseFinish(CaseInfo caseInfo)
        {
            // A WorkFlowFinish result below 1 counts as failure, and its message and status code
            // are replaced by a constant text. The current-step table is refreshed only after
            // success.
            FlowInfoPostParam flowInfoParam = new FlowInfoPostParam();
            string errMsg = "";
            string statusCode = "";
            flowInfoParam.caseInfo = caseInfo;
            int result = FlowMethod.WorkFlowFinish(flowInfoParam, out errMsg, out statusCode);
            if (result < 1)
            {
                return "流程关单失败！";
            }
            TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);

            return "";

        }

        /// <summary>
        /// 工单挂起
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string WFCaseDeposit(CaseInfo caseInfo)
        {
            // Suspending sets the local status to 3, adds a history row with 移交方向 -4 and then
            // calls the platform deposit. The user name and department are resolved before the
            // Before hook runs.
            string errMsg = "";

            string userName = WorkFlowSupport.GetUserInfoByUserID(caseInfo.UserID).UserName;
            string deptName = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(caseInfo.UserID));
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            string intefaceDoc = FlowMethod.GetInterfaceDocByFlowName(caseInfo.FlowName);
            if (!string.IsNullOrWhiteSpace(intefaceDoc))
            {
                bool isPass = Interface.BeforeWFCaseDeposit(intefaceDoc, caseInfo, out errMsg);
                if (!isPass)
                {
                    // An empty veto message is replaced by a generic one, so the caller never
                    // receives "" for a refused suspension.
                    return string.IsNullOrWhiteSpace(errMsg) ? "挂起前执行失败" : errMsg;
                }
            }
            //更新工单步骤表状态

            string sql = "update 工单流程状态表 set 是否结束=3 where 工单编号=@CaseNo";
            // If the case has no status row, the platform is not called and 挂起失败 is returned.
            int result = DatabaseHelper.Instance.ExecuteNonQuery(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) });
            string flg = "";
            if (result > 0)
            {
                // The node name is read from the step being suspended and stored on caseInfo for
                // the history row and the After hook.
                string sql0 = string.Format("select [活动名称] from [FLOWDOINGCASE] where ID0={0}", caseInfo.StepID);
                caseInfo.NodeName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql0));
                //添加到工单操作历史表
                sql = "INSERT INTO 工单历史操作记录表 (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,描述) VALUES (@CaseNo,@FlowName,@NodeName,-4,@UserName,@DeptName,@NowTime,@Opinion)";
                int a = DatabaseHelper.Instance.ExecuteNonQuery(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo), NewPara("FlowName", caseInfo.FlowName), NewPara("NodeName", caseInfo.NodeName), NewPara("UserName", userName), NewPara("DeptName", deptName), NewPara("NowTime", nowTime), NewPara("Opinion", caseInfo.Opinion) });
                //调用平台挂起方法
                flg = WorkFlowSupport.WFCaseDeposit(Convert.ToInt64(caseInfo.StepID), Convert.ToInt32(caseInfo.UserID), caseInfo.Opinion);
                TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
            }
            else return "挂起失败";

            // Success needs both the local update and an empty platform reply. The platform
            // deposit runs after the local writes, so a platform error leaves 是否结束 = 3 and the
            // history row in place, is logged, and returns 挂起失败.
            if (result > 0 && string.IsNullOrWhiteSpace(flg))
            {
                if (!string.IsNullOrWhiteSpace(intefaceDoc))
                {
                    Interface.AfterWFCaseDeposit(intefaceDoc, caseInfo, out errMsg);
                }
                return "";
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(flg))
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "WFCaseDeposit", "", 1, "err", caseInfo.CaseNo + "的步骤" + caseInfo.StepID + "挂起失败：" + flg, DBTool.GetClientIP());
                }
                return "挂起失败";
            }
        }
        /// <summary>
        /// 挂起后可以完成取消挂起后要用到的ID0
        /// 直接读取履历中的最后一次挂起时间的那个ID0
        /// 然后取出ID0
        /// 这样做是为了兼容以往的代码
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        private static int GetDepositedID0(CaseInfo caseInfo)
        {
            // Looks for the newest FLOW_DEPOIST record (by 沉淀时间) that belongs to one of the case's
            // LANDFLOWGLOB steps, and if it finds one, stores its 案件记录 in caseInfo.StepID. Without
            // a CaseNo or such a record, the StepID passed in is returned unchanged.
            if (!string.IsNullOrWhiteSpace(caseInfo.CaseNo))
            {
                string sql = @" select top(1) T2.案件记录 from dbo.[LANDFLOWGLOB] T1
                                 join dbo.FLOW_DEPOIST  T2 on T1.ID0=T2.案件记录
                                 where T1.案件编号= @CaseNo order by T2.[沉淀时间] desc ";
                int id0 = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) }));
                if (id0 > 0)
                {
                    caseInfo.StepID = id0;
                }
            }
            return caseInfo.StepID;
        }
        /// <summary>
        /// 工单恢复挂起
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string WFCaseUnDeposit(CaseInfo caseInfo)
        {
            // Resuming sets the local status back to 0, calls the platform on the last suspended
            // step, resets time limits and adds a history row with 移交方向 4 and 恢复.
            string userName = WorkFlowSupport.GetUserInfoByUserID(caseInfo.UserID).UserName;
            string deptName = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(caseInfo.UserID));
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            //更新工单步骤表状态
            string sql = "update 工单流程状态表 set 是否结束=0 where 工单编号=@CaseNo";
            // If the case has no status row, 取消挂起失败 is returned without a platform call.
            int result = DatabaseHelper.Instance.ExecuteNonQuery(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) });
            string strErr;
            if (result > 0)
            {
                caseInfo.StepID = GetDepositedID0(caseInfo);
                //调用平台取消挂起方法
                strErr = WorkFlowSupport.WFCaseUnDeposit(Convert.ToInt64(caseInfo.StepID));

                //恢复挂起之后取消了挂起之前的时限状态
                //查询挂起的流程名称
                FlowInfoPostParam flowInfoParam = new FlowInfoPostParam();
                // The platform's error text is what the method returns, but the time-limit reset,
                // history row and step refresh below run whatever that text is.
                flowInfoParam.caseInfo = caseInfo;
                // Direction -1 goes to SetTimeLimitByCaseInfo together with the node of the
                // resumed step.
                flowInfoParam.caseInfo.Direction = -1;

                string sql1 = string.Format("select [活动名称] from [FLOWDOINGCASE] where ID0={0}", caseInfo.StepID);
                flowInfoParam.caseInfo.NodeName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql1));

                string sql2 = @"select [表名] from [工单流程节点配置表]
                                       where [流程名称]=@FlowName and [节点名称]=@NodeName";
                string tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql2, new DbPara[] { NewPara("FlowName", caseInfo.FlowName), NewPara("NodeName", caseInfo.NodeName) }));
                FlowConfigOper.SetTimeLimitByCaseInfo(flowInfoParam, null, tableName);

                sql = "INSERT INTO 工单历史操作记录表 (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,描述) VALUES (@CaseNo,@FlowName,@NodeName,4,@UserName,@DeptName,@NowTime,'恢复')";
                int a = DatabaseHelper.Instance.ExecuteNonQuery(sql, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo), NewPara("FlowName", caseInfo.FlowName), NewPara("NodeName", caseInfo.NodeName), NewPara("UserName", userName), NewPara("DeptName", deptName), NewPara("NowTime", nowTime) });
                TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
            }
            else
            {
                strErr = "取消挂起失败";
            }
            return strErr;
        }

        /// <summary>
        /// 工单注销
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string CaseCancel(CaseInfo caseInfo)
        {
            // Cancelling has two phases. The platform cancels the last suspended step, or the
            // given step when none is found. Locally, the status becomes 4, the event's 事件状态
            // becomes 注销 and a history row with 移交方向 -3 is added. These local statements run one
            // by one, not in a transaction.
            string errMsg = "";
            string userName = WorkFlowSupport.GetUserInfoByUserID(caseInfo.UserID).UserName;
            string deptName = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(caseInfo.UserID));
            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            //0.注销步骤
            try
            {
                caseInfo.StepID = GetDepositedID0(caseInfo);
                // 历史标志 16 restricts the lookup to that step's row in that state, and the active ID
                // found gives the node name used for the history row.
                string sql = @"select [活动ID] from [LANDFLOWGLOB] 
                                            where ID0={0} and [历史标志]=16";
                sql = string.Format(sql, caseInfo.StepID);
                int activeID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
                caseInfo.NodeName = WorkFlowSupport.GetFlowNodeInfoName(activeID);
                // Any non-empty platform message becomes the constant text 注销工单失败。.
                errMsg = WorkFlowSupport.WFCaseCancel(caseInfo.StepID);
                if (errMsg != "")
                {
                    return "注销工单失败。";
                }
            }
            catch (Exception ex)
            {
                return "注销工单异常!" + ex.Message;
            }

            //1.更新工单步骤表状态
            try
            {
                // From here on errMsg holds SQL text; its content is not returned on success.
                errMsg = "update 工单流程状态表 set 是否结束=4 where 工单编号=@CaseNo";
                int result = DatabaseHelper.Instance.ExecuteNonQuery(errMsg, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo) });
                // If the case has no status row, the platform cancel has already happened, yet
                // 注销工单失败 is returned and the event is left unchanged.
                if (result > 0)
                {

                    //修改事件来源表的事件状态
                    errMsg = string.Format("update {0} set 事件状态 = '注销' where 事件编号 = @EventCode", EventTableName(caseInfo.EventMainTable));
                    int a = DatabaseHelper.Instance.ExecuteNonQuery(errMsg, new DbPara[] { NewPara("EventCode", caseInfo.EventCode) });
                    //添加到工单操作历史表
                    errMsg = "INSERT INTO 工单历史操作记录表 (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,描述) VALUES (@CaseNo,@FlowName,@NodeName,-3,@UserName,@DeptName,@NowTime,'注销')";
                    a = DatabaseHelper.Instance.ExecuteNonQuery(errMsg, new DbPara[] { NewPara("CaseNo", caseInfo.CaseNo), NewPara("FlowName", caseInfo.FlowName), NewPara("NodeName", caseInfo.NodeName), NewPara("UserName", userName), NewPara("DeptName", deptName), NewPara("NowTime", nowTime) });
                    TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(caseInfo.CaseNo);
                }
                else return "注销工单失败";

            }
            catch (Exception ex)
            {
                return "改变工单信息异常！" + ex.Message;
            }
            return "";
        }
        #endregion

        #region 获取节点人员抄送树
        /// <summary>
        /// 获取单节点人员抄送放方法
        /// </summary>
        /// <param name="flowName">流程名</param>
        /// <param name="ActiveName">活动名</param>
        /// <returns></returns>
        public static List<CityWorkFlow.Entity.GroupsAndStaffUser> GetNodeMenCCTree(string flowName, string ActiveName, out string statusCode, out string errMsg)
        {
            // Builds the copy-to tree for one node. It finds the node's 节点ID, asks
            // CM_WMGetFlowUser for the configured entries, and marks the matching people in two
            // organisation trees: type "1" (顶级单位) first, then type "2" (所有职务). statusCode and
            // errMsg carry the values from CM_WMGetFlowUser.
            statusCode = "0000";
            errMsg = "";
            List<CityWorkFlow.Entity.GroupsAndStaffUser> nodes = new List<CityWorkFlow.Entity.GroupsAndStaffUser>();
            int flowID = WorkFlowSupport.GetFlowIDByName(flowName);//根据流程名称获取该流程的ID
            string guid = "";
            string sql = "";
            List<DbPara> dbParas = new List<DbPara>();
            // Without an activity name the flow's first active is used; its ID and the flow ID are
            // numbers formatted into the SQL.
            if (string.IsNullOrWhiteSpace(ActiveName))//获取流程下的第一个节点的循环体ID
                sql = string.Format(@"select 节点ID from [FLOWNODE] where [活动ID]={0} and [流程ID]={1}", WorkFlowSupport.GetFirstActiveIDByFlowID((long)flowID), flowID);
            else
            {
                sql = string.Format(@"select 节点ID from [FLOWNODE] where [节点名称]=@ActiveName and [流程ID]={0}", flowID);
                dbParas.Add(NewPara("ActiveName", ActiveName));
            }
            guid = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, dbParas.ToArray()));
            WorkFlowSupport WorkFlowSupport1 = new WorkFlowSupport();
            List<CityWorkFlow.Entity.FlowCheckUser> tsm = WorkFlowSupport1.CM_WMGetFlowUser(guid, flowID.ToString(), true, out errMsg, out statusCode);
            for (int i = 1; i <= 2; i++)
            {
                string type = i.ToString();
                string title = i == 1 ? "顶级单位" : "所有职务";
                // Each pass keeps the entries of its own type plus the type "4" entry titled with
                // that pass's caption. Example: pass 1 keeps entries of type "1" and the type "4"
                // entry named 顶级单位.
                List<CityWorkFlow.Entity.GroupsAndStaffUser> tree = GetGroupsAndStaffUserTrees(tsm.FindAll(h => h.type == type || (h.name == title && h.type == "4")), type);
                tree.ForEach(l => nodes.Add(l));
            }
            return nodes;
        }
        /// <summary>
        /// 获取组织结构树
        /// </summary>
        /// <param name="users"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<CityWorkFlow.Entity.GroupsAndStaffUser> GetGroupsAndStaffUserTrees(List<CityWorkFlow.Entity.FlowCheckUser> users, string type)
        {
            // Each root of the type's organisation tree is walked by GetTrees, which appends
            // matched groups to the returned list. An exception ends the walk and returns whatever
            // was gathered so far.
            string errMsg = "";
            string returnMessage = "0000";
            List<CityWorkFlow.Entity.GroupsAndStaffUser> treeNodeRtn = new List<CityWorkFlow.Entity.GroupsAndStaffUser>();
            try
            {
                WorkFlowSupport WorkFlowSupport1 = new WorkFlowSupport();
                List<CityWorkFlow.Entity.GroupsAndStaffUser> GroupsAndStaffUsers = WorkFlowSupport1.GetGroupsAndStaffUserTree(type, out errMsg, out returnMessage);
                foreach (CityWorkFlow.Entity.GroupsAndStaffUser group in GroupsAndStaffUsers)
                {
                    GetTrees(type, users, group, treeNodeRtn);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return treeNodeRtn;
        }
        /// <summary>
        /// 递归查询根据业务表抄送
        /// </summary>
        /// <param name="type"></param>
        /// <param name="checkFlowUser"></param>
        /// <param name="groupsAndStaffUsers"></param>
        /// <param name="treeNodeRtn"></param>
        public static void GetTrees(string type, List<CityWorkFlow.Entity.FlowCheckUser> checkFlowUser, CityWorkFlow.Entity.GroupsAndStaffUser groupsAndStaffUsers, List<CityWorkFlow.Entity.GroupsAndStaffUser> treeNodeRtn)
        {
            // Only groups with children are considered; a leaf group is skipped at this level.
            if (groupsAndStaffUsers.children.Count > 0)
            {
                CityWorkFlow.Entity.GroupsAndStaffUser groupsAndStaffUser = new CityWorkFlow.Entity.GroupsAndStaffUser();
                // A group matches when the entries include the catch-all type "4" entry for this
                // type (顶级单位 or 所有职务), or an entry named like the group's title. When the
                // catch-all is present every group with children matches, and usename comes from
                // whichever matching entry Find reaches first.
                CityWorkFlow.Entity.FlowCheckUser f = checkFlowUser.Find(l => (l.name == (type == "1" ? "顶级单位" : "所有职务") && l.type == "4") || l.name == groupsAndStaffUsers.title);
                if (f != null)
                {
                    // usename is a comma-separated list of names; GetCheckedMan checks the people
                    // in the group's subtree whose title appears in it.
                    string[] chek = f.usename.Split(',');
                    groupsAndStaffUser = groupsAndStaffUsers;
                    groupsAndStaffUser.check = false;
                    if (chek.Length > 0)
                    {
                        foreach (CityWorkFlow.Entity.GroupsAndStaffUser group in groupsAndStaffUser.children)
                        {
                            GetCheckedMan(chek, group);
                        }
                    }
                    treeNodeRtn.Add(groupsAndStaffUser);
                }
                if (groupsAndStaffUsers.children.Count > 0)
                {
                    foreach (CityWorkFlow.Entity.GroupsAndStaffUser group in groupsAndStaffUsers.children)
                    {
                        GetTrees(type, checkFlowUser, group, groupsAndStaffUser.children);
                    }
                }
            }

        }
        /// <summary>
        /// 树的选择
        /// </summary>
        /// <param name="nameArr"></param>
        /// <param name="node"></param>
        public static void GetCheckedMan(string[] nameArr, CityWorkFlow.Entity.GroupsAndStaffUser node)
        {
            // A leaf is checked when its title is in nameArr and otherwise keeps its current flag;
            // inner nodes are always set to unchecked. The walk covers the whole subtree. Example:
            // nameArr {"A"} checks leaf "A" and leaves leaf "B" as it was.
            if (node.isLeaf)
            {
                if (nameArr.Contains(node.title)) node.check = true;
            }
            else
            {
                node.check = false;
            }
            if (node.children.Count > 0)
            {
                foreach (CityWorkFlow.Entity.GroupsAndStaffUser u in node.children)
                {
                    GetCheckedMan(nameArr, u);
                }
            }
        }
        #endregion
    }
}
