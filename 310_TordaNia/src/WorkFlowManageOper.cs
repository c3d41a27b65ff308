/*
 * Workflow helpers for case handling, all running SQL through the shared DatabaseHelper.Instance
 * and building statements as text. GetHandoverTree builds the tree of next steps and people for a
 * case step, then narrows it by site group and, for some nodes of the 暗漏维修流程 flow, by a condition
 * read from the case tables. Optional interface hooks run before and after that work and can
 * change the step info or the tree. Other members remove pending handlers who are outside a case's
 * leak-area site, page and count the event overview, and return the columns and values of an event
 * row and a case row. EscapeSql, QuoteIdentifier and ResolveTableName are the shared ways each
 * query embeds values and table names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Standard;
using MelveTec.WorkFlowDotNet;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using System.Reflection;
using CityWorkFlow;
using MelveTec.WorkFlowModel.Entity;
using CityServer.MapServer;
using System.Data;
using Robot;
using TelnoDex;
using CityServer.Lawer;
using MelveTec.Security;
using MapGISCitySvr_Patrol_Standard;

namespace TordaNia
{
    /// <summary>
    /// The class has no fields, so the instance methods depend only on their arguments and the
    /// database, and any instance gives the same results.
    /// </summary>
    public class WorkFlowManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal, e.g. O'Hara
            // becomes O''Hara; null becomes an empty string. It is meant for values only, not for
            // table or column names.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 将名称包装为SQL标识符
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // Doubles each closing bracket and wraps the name in brackets, e.g. a]b becomes
            // [a]]b]; null gives [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 解析数据库中已存在的表名，返回带架构的标识符，不存在时返回空串
        /// </summary>
        private static string ResolveTableName(string name)
        {
            // The name is escaped as a string literal because it is passed to object_id as text,
            // not used as an identifier.
            string escaped = EscapeSql(name);
            // For an existing table X in schema dbo this yields [dbo].[X]; for an unknown name
            // object_id returns NULL, and with SQL Server's default null concatenation the whole
            // expression is NULL.
            string sql = "select quotename(object_schema_name(object_id('" + escaped + "'))) + '.' + quotename(object_name(object_id('" + escaped + "')))";
            return DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
        }

        /// <summary>
        /// 获取可移交节点树
        /// </summary>
        /// <param name="stepID">步ID</param>
        /// <param name="direction">审批方向</param>
        /// <param name="station">站点</param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static TreeNodeSerializable GetHandoverTree(long stepID, long direction, string station, CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
            // Only the interface hooks write this status; the method never returns it.
            string statusCode = "0000";

            // The step supplies FlowID, ActiveID, CaseNo and UnderTakeManID for everything below.
            MwCaseStep caseStepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);

            //流程名称
            string sql = string.Format("select [流程名称] from [FLOWCTRLTBL] where [流程ID]={0}", caseStepInfo.FlowID);
            string flowName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));

            //活动名称
            string GetNameByActiveIDSql = string.Format("select [节点名称] from [FLOWNODE] where [活动ID]={0} and [流程ID]={1}", caseStepInfo.ActiveID, caseStepInfo.FlowID);
            string activeName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(GetNameByActiveIDSql));
            // The node name is stored on the step before the hooks run, so they receive it both
            // through caseStepInfo and as a separate argument.
            caseStepInfo.ActiveName = activeName;

            #region 获取接口
            // An empty document means the flow has no hooks, and every hook call below is skipped.
            string interfaceDoc = FlowMethod.GetInterfaceDocByFlowName(flowName);

            //先调用接口方法
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                // The Before hook may replace caseStepInfo through ref; if it returns false, the
                // method stops with null and the hook's errMsg.
                if (!TelnoDex.Interface.BeforeGetHandoverTree(interfaceDoc, ref caseStepInfo, flowName, caseStepInfo.ActiveName, stepID, direction, station, out statusCode, out errMsg))
                {
                    return null;
                }
            }
            #endregion

            HandOverInfoStru handOverInfo = new HandOverInfoStru();
            handOverInfo.ActiveID = caseStepInfo.ActiveID;
            handOverInfo.CaseNo = caseStepInfo.CaseNo;
            handOverInfo.CaseOption = "";
            handOverInfo.FlowID = caseStepInfo.FlowID;
            handOverInfo.HandDirect = HandoverDirection.Forward;

            bool mayUndertake = false;
            int UnderTakeManID = caseStepInfo.UnderTakeManID;
            TreeNodeSerializable treeNodeRtn = new TreeNodeSerializable();

            // Direction 0 means hand back; any other value is treated as forward.
            if (direction == 0)
            {
                //回退
                handOverInfo.HandDirect = HandoverDirection.Backward;
                // The backward tree gets no site or condition filtering; only empty site nodes are
                // pruned.
                treeNodeRtn = CityWorkFlow.Module.WorkFlowSupport.GetStepHandoverToUsers(stepID, HandoverDirection.Backward, false, "", -1);
                FilterChildNode(treeNodeRtn);

                #region 后续调用
                if (!string.IsNullOrWhiteSpace(interfaceDoc))
                {
                    // The hook's return value is ignored, but it may replace the tree and it
                    // overwrites errMsg and statusCode.
                    TelnoDex.Interface.AfterGetHandoverTree(interfaceDoc, ref treeNodeRtn, caseStepInfo, flowName, caseStepInfo.ActiveName, stepID, direction, station, out statusCode, out errMsg);
                }
                #endregion
                return treeNodeRtn;

            }
            else
            {
                // Any non-empty message from filling the tree counts as failure, and no hooks run
                // on that path.
                errMsg = SysObjects.workflow.SmartHandOver_FillHandOverTree(handOverInfo, ref treeNodeRtn, true, out mayUndertake, -1);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    return null;
                }

                // Past the check errMsg is null or empty; this makes it an empty string.
                errMsg = errMsg == null ? "" : errMsg;

                string sqlUserAndStation = "";
                //流程图
                FilterChildNode(treeNodeRtn);
                // The tree's top-level children are later matched to these activities by position,
                // so their order must agree with the tree's order.
                MwFlowNode[] nextActives = MelveTec.EgovInterface.FlowManage.GetNextActives(caseStepInfo.ActiveID);
                // With no next activity the partly built tree is still returned, with a message,
                // and the After hook does not run.
                if (nextActives == null || nextActives.Length < 1)
                {
                    errMsg = "未获取到流程承办节点";
                    return treeNodeRtn;
                }
                //暗漏
                if (caseInfo.FlowName == "暗漏维修流程")
                {
                    sqlUserAndStation = string.Format("select 漏水区域 from 暗漏维修事件表 where 事件编号 = '{0}'", EscapeSql(caseInfo.EventCode));
                    string area = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlUserAndStation));
                    if (!string.IsNullOrWhiteSpace(area))
                    {
                        station = "站点_" + area;
                    }
                }
                //管道
                if (caseInfo.FlowName == "管道维修流程")
                {
                    sqlUserAndStation = string.Format("select 漏水区域 from [管道维修工单表] where 工单编号 = '{0}'", EscapeSql(caseInfo.CaseNo));
                    string area = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlUserAndStation));
                    if (!string.IsNullOrWhiteSpace(area))
                    {
                        if (area.Contains("历下所"))
                        {
                            station = "站点_管网历下所";
                        }
                        if (area.Contains("市中所"))
                        {
                            station = "站点_管网市中所";
                        }
                        if (area.Contains("天桥所"))
                        {
                            station = "站点_管网天桥所";
                        }
                        if (area.Contains("西客站"))
                        {
                            station = "站点_管网西客站";
                        }
                        if (area.Contains("槐荫所"))
                        {
                            station = "站点_管网槐荫所";
                        }
                        if (area == "西域供水分公司")
                        {
                            station = "站点_管网历下所,站点_管网市中所,站点_管网天桥所,站点_管网西客站,站点_管网槐荫所";
                        }
                    }
                }

                // Stays empty unless one of the three nodes below finds a value; only a non-empty
                // value triggers the condition filter further down.
                string filterConditionOption = "";
                if (caseInfo.FlowName == "暗漏维修流程" && caseInfo.NodeName == "接单鉴定")
                {
                    // The table name read from the node configuration table is inserted into the
                    // next query without brackets or escaping.
                    sqlUserAndStation = string.Format("select 表名 from 工单流程节点配置表 where 流程名称 = '{0}' and 节点名称='{1}'", EscapeSql(caseInfo.FlowName), EscapeSql(caseInfo.NodeName));
                    string tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlUserAndStation));
                    if (!string.IsNullOrWhiteSpace(tableName))
                    {
                        sqlUserAndStation = string.Format("select 鉴定结果 from {0} where 工单编号='{1}'", tableName, EscapeSql(caseInfo.CaseNo));
                        filterConditionOption = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlUserAndStation));
                    }
                }
                else if (caseInfo.FlowName == "暗漏维修流程" && caseInfo.NodeName == "协调回复")
                {
                    // The previous activity decides the branch to keep: 接单鉴定 gives 回复, any other
                    // non-empty value gives 维修现场回复, and an empty one leaves no condition.
                    sqlUserAndStation = string.Format("select 前活动 from FLOWDOINGCASE where 流程名称 = '{0}' and 活动名称='{1}' and 案件编号='{2}'", EscapeSql(caseInfo.FlowName), EscapeSql(caseInfo.NodeName), EscapeSql(caseInfo.CaseNo));
                    string activeName1 = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlUserAndStation));
                    if (!string.IsNullOrWhiteSpace(activeName1))
                    {
                        if (activeName1 == "接单鉴定")
                        {
                            filterConditionOption = "回复";
                        }
                        else
                        {
                            filterConditionOption = "维修现场回复";
                        }
                    }
                }
                else if (caseInfo.FlowName == "暗漏维修流程" && caseInfo.NodeName == "维修回复")
                {
                    sqlUserAndStation = string.Format("select 表名 from 工单流程节点配置表 where 流程名称 = '{0}' and 节点名称='{1}'", EscapeSql(caseInfo.FlowName), EscapeSql(caseInfo.NodeName));
                    string tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlUserAndStation));
                    if (!string.IsNullOrWhiteSpace(tableName))
                    {
                        sqlUserAndStation = string.Format("select 维修回复判断 from {0} where 工单编号='{1}'", tableName, EscapeSql(caseInfo.CaseNo));
                        filterConditionOption = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlUserAndStation));
                    }
                }

                // Selects users in type-2 groups whose names are in the station list; each
                // comma-separated station is escaped and quoted, e.g. 站点_A,站点_B becomes
                // '站点_A','站点_B'. The {1} placeholder sits inside a SQL line comment, so
                // UnderTakeManID does not affect the query.
                sqlUserAndStation = string.Format(@"select FLOW_USERS.用户ID from 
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
	                                        --and FLOW_USERS.用户ID = {1}
                                            )", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))))
                                            , UnderTakeManID);
                // This call overwrites errMsg; a failed query leaves the dictionary empty, and
                // that skips the site filtering.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlUserAndStation, out errMsg);
                // Keys pair every next activity with every site user, e.g. activity 12 and user
                // 305 give 12/305; duplicate pairs are added once.
                Dictionary<string, bool> dic = new Dictionary<string, bool>();
                if (dt != null && string.IsNullOrWhiteSpace(errMsg))
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        for (int j = 0; j < nextActives.Length; j++)
                        {
                            string key = nextActives[j].ID.ToString() + "/" + dt.Rows[i]["用户ID"].ToString();
                            if (!dic.ContainsKey(key))
                            {
                                dic.Add(key, true);
                            }
                        }
                    }
                }

                // With no site users the tree is left as filled, without the site or condition
                // filters.
                if (dic.Count > 0)
                {
                    // Each top-level child's Value becomes the ID of the activity at the same
                    // index, so the tree must not have more children than nextActives has entries.
                    for (int i = 0; i < treeNodeRtn.ChildNodes.Length; i++)
                    {
                        treeNodeRtn.ChildNodes[i].Value = nextActives[i].ID.ToString();
                    }
                    // Several activity branches are filtered one by one; a single branch is
                    // filtered from the root.
                    if (treeNodeRtn.ChildNodes.Length > 1)
                    {
                        for (int i = 0; i < treeNodeRtn.ChildNodes.Length; i++)
                        {
                            CityWorkFlow.Module.WorkFlowSupport.FilterTreeNode(dic, treeNodeRtn.ChildNodes[i]);
                        }
                    }
                    else
                    {
                        CityWorkFlow.Module.WorkFlowSupport.FilterTreeNode(dic, treeNodeRtn);
                    }
                    // Pruning runs again because the user filter can leave site nodes with no
                    // people.
                    FilterChildNode(treeNodeRtn);

                    // Reduces to: flow 暗漏维修流程, node 接单鉴定, 协调回复 or 维修回复, and a non-empty condition
                    // value.
                    if (caseInfo.FlowName == "暗漏维修流程" && caseInfo.NodeName == "接单鉴定" && !string.IsNullOrWhiteSpace(filterConditionOption) ||
                        (caseInfo.FlowName == "暗漏维修流程" && caseInfo.NodeName == "协调回复" && !string.IsNullOrWhiteSpace(filterConditionOption) ||
                        caseInfo.FlowName == "暗漏维修流程" && caseInfo.NodeName == "维修回复" && !string.IsNullOrWhiteSpace(filterConditionOption)))
                    {
                        // After this the root keeps only children whose text equals the condition;
                        // if none match, the tree has no branches.
                        FilterConditionNode(treeNodeRtn, filterConditionOption);
                    }

                }
                #region 后续调用
                if (!string.IsNullOrWhiteSpace(interfaceDoc))
                {
                    // The same After hook as on the backward path, here given the possibly
                    // replaced station value.
                    TelnoDex.Interface.AfterGetHandoverTree(interfaceDoc, ref treeNodeRtn, caseStepInfo, flowName, caseStepInfo.ActiveName, stepID, direction, station, out statusCode, out errMsg);
                }
                #endregion
                return treeNodeRtn;
            }

        }
        /// <summary>
        /// 去除没有人员的叶子结点
        /// </summary>
        /// <param name="treeNodeRtn"></param>
        private static void FilterChildNode(TreeNodeSerializable treeNodeRtn)
        {
            // Only the sites under the first top-level child are examined, in their original
            // order; the tree must have at least one child.
            List<TreeNodeSerializable> treeNodeChild1 = new List<TreeNodeSerializable>();
            foreach (var treeNodeChild2 in treeNodeRtn.ChildNodes[0].ChildNodes)//站点
            {
                if (CityWorkFlow.Module.WorkFlowSupport.HasPerson(treeNodeChild2))
                {
                    treeNodeChild1.Add(treeNodeChild2);
                }
            }
            // Children of the other top-level nodes are left unchanged.
            treeNodeRtn.ChildNodes[0].ChildNodes = treeNodeChild1.ToArray();
        }
        /// <summary>
        /// 只保留有人员且名称与条件相同的节点
        /// </summary>
        /// <param name="treeNodeRtn"></param>
        private static void FilterConditionNode(TreeNodeSerializable treeNodeRtn, string nodeName)
        {
            // Works on the root's direct children, so a child is kept only if it has people and
            // its Text equals nodeName exactly.
            List<TreeNodeSerializable> treeNodeChild1 = new List<TreeNodeSerializable>();
            foreach (var treeNodeChild2 in treeNodeRtn.ChildNodes)//站点
            {
                if (CityWorkFlow.Module.WorkFlowSupport.HasPerson(treeNodeChild2))
                {
                    if (treeNodeChild2.Text == nodeName)
                    {
                        treeNodeChild1.Add(treeNodeChild2);
                    }
                }
            }
            treeNodeRtn.ChildNodes = treeNodeChild1.ToArray();
        }
        /// <summary>
        /// 获取管道维修的站点人员
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string GetAreaPersonOfGD(string caseNo, out string errMsg)
        {
            errMsg = "";
            // The leak area of the pipe-repair case picks the site group, e.g. area A gives group
            // 站点_A.
            string sql = string.Format("select 漏水区域 from 管道维修工单表 where 工单编号 = '{0}'", EscapeSql(caseNo));
            string area = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            // A missing or blank area stops here with a message and an empty result.
            if (string.IsNullOrWhiteSpace(area))
            {
                errMsg = "漏水区域对应站点不存在,请正确填写漏水区域保存后再移交！";
                return "";
            }
            area = "站点_" + area;
            // The left join plus the condition on the joined group name returns only roles that
            // belong to that group.
            sql = string.Format("select 用户ID from FLOW_USER_ROLE t1 left join FLOW_GROUPS t2 on t2.机构ID = t1.机构ID where t2.名称 = '{0}' and 类型 = 2", EscapeSql(area));
            // Here errMsg is passed in by value, so a query error is not written back to the
            // caller.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            if (dt == null || dt.Rows.Count < 1)
            {
                errMsg = "该区域下无人员,请正确填写漏水区域保存后再移交！";
                return "";
            }
            string personID = "";
            foreach (DataRow row in dt.Rows)
            {
                // Blank user IDs are skipped, and every kept ID is followed by a comma that is
                // trimmed at the end, e.g. users 5 and 9 give 5,9.
                if (!string.IsNullOrWhiteSpace(row["用户ID"].ToString()))
                {
                    personID = personID + row["用户ID"].ToString() + ",";
                }
            }
            personID = personID.Trim(',');
            return personID;
        }
        /// <summary>
        /// 暗漏维修过滤
        /// </summary>
        /// <param name="caseNo"></param>
        private static void DelNoSelfANLCase_node(string caseNo, string node)
        {
            // Loads one row for each pending handler of the 暗漏维修流程 flow at the given node, with
            // the case's leak area; a blank caseNo covers every case at that node.
            string sql = @" select T.*,T3.[漏水区域]
                            FROM [FLOWDOINGCASE] T join [暗漏维修工单表] T1 on T.案件编号=T1.工单编号
                            join [工单流程状态表] T2 on T2.工单编号=T1.工单编号
                            join [暗漏维修事件表] T3 on T2.事件编号=T3.事件编号
                            where T.[流程名称] = '暗漏维修流程' 
                            and T.[活动名称] ='" + EscapeSql(node) + @"'
                            ";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += " and T.案件编号='" + EscapeSql(caseNo) + "'";
            }
            DataTable dtS = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // Loads users of every site group whose name starts with 站点_管网, so an area's group is
            // found here only if its name has that prefix.
            string sql2 = @"select T1.*,T3.名称 as 站点 from dbo.FLOW_USERS T1
                              join dbo.FLOW_USER_ROLE T2 on T1.用户ID=T2.用户ID
                              join [FLOW_GROUPS] T3 on T2.机构ID=T3.机构ID
                              where T3.名称 like '站点_管网%' and T3.类型=2";
            DataTable dtUser = DatabaseHelper.Instance.ExecuteDataTable(sql2);
            List<string> tmpIDs = new List<string>();
            foreach (DataRow dr in dtS.Rows)
            {
                string cNo = DBTool.ToString(dr["案件编号"]);
                // dtS holds several rows per case, so tmpIDs makes each case run once.
                if (!tmpIDs.Contains(cNo))
                {
                    tmpIDs.Add(cNo);
                    string area = DBTool.ToString(dr["漏水区域"]);
                    if (!string.IsNullOrWhiteSpace(area))
                    {
                        DataRow[] arrDr = dtS.Select("案件编号='" + cNo + "'");
                        // A case with a single pending row at this node is never changed.
                        if (arrDr.Length != 1)
                        {
                            string zd = "站点_" + area;
                            DataRow[] arrUser = dtUser.Select("站点='" + zd + "'");
                            // Collects handlers who are not members of the case's site group, e.g.
                            // handlers 4, 7 and 9 with site users {7} give 4 and 9.
                            List<int> personIDDelList = new List<int>();
                            foreach (DataRow user in arrDr)
                            {
                                int uID = DBTool.ToInt(user["承办人ID"]);
                                bool isUserIn = false;
                                foreach (DataRow dr1 in arrUser)
                                {
                                    if (uID == DBTool.ToInt(dr1["用户ID"]))
                                    {
                                        isUserIn = true;
                                        break;
                                    }
                                }
                                if (!isUserIn)
                                {
                                    personIDDelList.Add(uID);
                                }
                            }
                            // Deletes only when some handlers, but not all of them, are outside
                            // the site, so at least one pending row always remains; if every
                            // handler is an outsider nothing is removed.
                            if (personIDDelList.Count > 0 && personIDDelList.Count != arrDr.Length)
                            {
                                string msql = @"delete FLOWDOINGCASE 
                                  where 案件编号='" + EscapeSql(cNo) + @"' 
                                  and 活动名称='" + EscapeSql(node) + "' and 承办人ID in (" + string.Join(",", personIDDelList) + ")";
                                DatabaseHelper.Instance.ExecuteNonQuery(msql);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 暗漏维修，去掉所有不属于站点的环节人
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static string DelNoSelfANLCase(string caseNo, out string errMsg)
        {
            errMsg = "";
            // The node list fixes which activities are cleaned and the order they run in; the
            // method always returns an empty string and an empty errMsg.
            List<string> nodeNames = new List<string>();
            nodeNames.Add("接单");
            nodeNames.Add("接单鉴定");
            nodeNames.Add("维修回复");
            nodeNames.Add("协调回复");
            nodeNames.Add("回复");
            nodeNames.Add("签证");
            foreach (string nd in nodeNames)
            {
                DelNoSelfANLCase_node(caseNo, nd);
            }
            return "";
        }

        #region 在办界面
        /// <summary>
        /// 获取在办界面事件数据状态数量排序
        /// </summary>
        /// <param name="userID">若1为明文cookkkie，若为2则为用户ID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="sysType">系统类型</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        public List<EventItemState> GetEventOverviewStateNumJN(string userID, string sysType, string station, string businessType, string eventState,
          string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";


            // The same main query drives the state counts; a null or empty result is reported as
            // status 1004 with a null list.
            List<EventItemState> list = EventMethod.GetStateNumBySql(EventMethod.GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState,
             eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation), eventState);
            if (list == null || list.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return list;

        }
        /// <summary>
        /// 获取在办界面事件数据分页排序
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageNum">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排列方向</param>
        /// <param name="userID">若1为明文cookkkie，若为2则为用户ID</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="totalNum">作业的总数量</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItem> GetEventOverviewWithPagingJN(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType, string eventState,
            string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            string sql = "";
            string mainSql = EventMethod.GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState,
            eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);
            // The total counts the unpaged main query, so it does not change with the page
            // requested; errMsg set here is overwritten by the page query below.
            totalNum = DatabaseHelper.Instance.GetRecordCount(mainSql, out errMsg);
            // Paging needs a positive page size, a positive page number and sort fields; e.g. size
            // 20 and page 3 give start 41 and end 61, and the meaning of these bounds is left to
            // GetEventOverviewSql.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int start = pageSize * (pageNum - 1) + 1;
                int end = pageSize * (pageNum) + 1;
                sql = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState,
             eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sortFields, start, end, direction);
            }
            else
            {
                sql = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState,
             eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, "", 0, 0, "");
            }


            // Only the exact text desc keeps descending order; anything else, including DESC or
            // null, becomes asc.
            direction = direction == "desc" ? "desc" : "asc";//默认为正序
            sql = "select * from (" + sql + ") temp";
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                // Each field is trimmed, stripped of outer brackets and quoted again, e.g. 上报时间,
                // [事件编号] gives [上报时间],[事件编号] asc; in SQL the direction applies only to the last
                // field.
                sql += " order by " + string.Join(",", sortFields.Split(',').Select(f => QuoteIdentifier(f.Trim().TrimStart('[').TrimEnd(']')))) + " " + direction;
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null errMsg also counts as a failure here, since only an empty string passes.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<EventItem> arrEvent = new List<EventItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem eve = new EventItem();
                eve.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                eve.EventName = dt.Rows[i]["事件名称"].ToString();
                eve.EventCode = dt.Rows[i]["事件编号"].ToString();
                eve.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(eve.EventCode);
                eve.EventState = dt.Rows[i]["事件状态"].ToString();
                eve.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                eve.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                eve.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(',');
                eve.DealStation = dt.Rows[i]["处理站点"].ToString();
                eve.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                eve.BizCode = dt.Rows[i]["业务编码"].ToString();
                eve.BusinessType = dt.Rows[i]["业务类型"].ToString();
                eve.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                eve.FieldGroup = dt.Rows[i]["字段集"].ToString();
                eve.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                eve.IsCreate = dt.Rows[i]["是否发起"].ToString();
                eve.IsReport = dt.Rows[i]["是否上报"].ToString();
                eve.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                eve.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                // Coordinates are kept when they contain rings or split into exactly two parts,
                // e.g. 1,2 is kept and 1,2,3 is cleared; outer commas are trimmed first.
                if (!eve.XY.Contains("rings") && eve.XY.Split(new char[] { ',' }).Length != 2)
                {
                    eve.XY = "";
                }
                eve.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                eve.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                eve.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                eve.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                // The i-th summary name pairs with column 摘要i, e.g. names A,B with values 1 and 2
                // give Summary 1,2 and detail A：1&emsp;B：2&emsp; before the trailing separator is
                // cut.
                string[] summaryFieldName = EventMethod.GetSummaryFieldName(eve.BusinessType, eve.EventName, "")[0].Split(new char[] { ',' });
                for (int j = 0; j < summaryFieldName.Length; j++)
                {
                    eve.Summary = eve.Summary + dt.Rows[i]["摘要" + j].ToString() + ",";
                    eve.SummaryDetail += summaryFieldName[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                eve.Summary = eve.Summary.Trim(',');
                int lastIndex = eve.SummaryDetail.Trim().LastIndexOf('&');
                if (lastIndex >= 0)
                {
                    string lastStr = eve.SummaryDetail.Trim().Substring(lastIndex);

                    // Six characters is the length of "&emsp;", so this only removes the separator
                    // added after the last field.
                    if (lastStr.Length == 6)
                    {
                        eve.SummaryDetail = eve.SummaryDetail.Remove(lastIndex).Trim();
                    }
                }
                arrEvent.Add(eve);
            }
            statusCode = "0000";
            errMsg = "";
            return arrEvent;
        }
        #endregion

        public List<GetEventOrCase> GetEventOrCaseInfo(string flowName, string evenTable, string caseNo, string eventCode, string activeName, out string statusCode, out string errMsg)
        {
            List<GetEventOrCase> arr = new List<GetEventOrCase>();
            try
            {
                statusCode = "0000";
                errMsg = "";
                // Column names of the event table come from syscolumns; an unknown table gives an
                // empty set, and ResolveTableName then reports it.
                string sql = "select name from syscolumns where id = object_id('" + EscapeSql(evenTable) + "')";
                DataTable dtColumn = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dtColumn == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:" + errMsg;
                    return null;
                }
                // The table name is resolved to its bracketed schema form before it goes into
                // FROM, and an unknown name ends with status 1004 and that name.
                string eventTableName = ResolveTableName(evenTable);
                if (string.IsNullOrWhiteSpace(eventTableName))
                {
                    statusCode = "1004";
                    errMsg = "EX1004:" + evenTable;
                    return null;
                }
                sql = "select * from " + eventTableName + " where 事件编号 = '" + EscapeSql(eventCode) + "'";
                DataTable dtInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dtInfo == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:" + errMsg;
                    return null;
                }
                foreach (DataRow r in dtColumn.Rows)
                {
                    GetEventOrCase item = new GetEventOrCase();
                    item.column = r["name"].ToString();
                    // This assumes the event row exists. If it doesn't, the exception goes to the
                    // outer catch, which reports a failure status.
                    item.value = dtInfo.Rows[0][item.column].ToString();
                    arr.Add(item);
                }

                // The node configuration gives the case table; if no row matches, Rows[0] throws
                // and the outer catch reports the failure.
                sql = "select 表名 from 工单流程节点配置表 where 流程名称 = '" + EscapeSql(flowName) + "' and 节点名称 = '" + EscapeSql(activeName) + "'";
                DataTable dtTableInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dtTableInfo == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:" + errMsg;
                    return null;
                }
                sql = "select name from syscolumns where id = object_id('" + EscapeSql(dtTableInfo.Rows[0]["表名"].ToString()) + "')";
                DataTable dtCaseTableColumn = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dtCaseTableColumn == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:" + errMsg;
                    return null;
                }
                string caseTableName = ResolveTableName(dtTableInfo.Rows[0]["表名"].ToString());
                if (string.IsNullOrWhiteSpace(caseTableName))
                {
                    statusCode = "1004";
                    errMsg = "EX1004:" + dtTableInfo.Rows[0]["表名"].ToString();
                    return null;
                }
                sql = "select * from " + caseTableName + " where 工单编号 = '" + EscapeSql(caseNo) + "'";
                DataTable dtCaset = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dtCaset == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:" + errMsg;
                    return null;
                }
                // Unlike the event part, a missing case row or an unreadable column gives an empty
                // value instead of a failure.
                foreach (DataRow r in dtCaseTableColumn.Rows)
                {
                    GetEventOrCase item = new GetEventOrCase();
                    item.column = r["name"].ToString();
                    string vl = "";
                    if (dtCaset.Rows.Count > 0)
                    {
                        try
                        {
                            vl = DBTool.ToString(dtCaset.Rows[0][item.column]);
                        }
                        catch { }
                    }
                    item.value = vl;
                    arr.Add(item);
                }
                // Event columns come first, then case columns; a name found in both tables appears
                // twice.
                return arr;
            }
            catch (Exception ex)
            {
                // Any failure here is reported as a failure status with the exception message.
                statusCode = "1004";
                errMsg = "EX1004:" + ex.Message;
                return null;
            }
        }
    }


}
