/*
 * Works out where a workflow case may go next and to whom, trims the form tables shown for a case,
 * reports case status to an outside callback service, and imports pending records from a MySQL
 * staging database as new meter-installation events. GetHandoverTree starts from the engine's
 * candidate tree and narrows it. It filters by the event's 业务性质 and 申报业务类型 columns and, when a
 * station list is given, keeps only users who share a group with the current undertaker.
 * GGHBEventReport reads staging rows, starts attachment downloads through DownLoadUrlFile, posts
 * one event per row and marks each posted row. EscapeSql and ToAttachmentFileName prepare strings
 * that go into SQL text and file paths; no method keeps state between calls.
 */
using Newtonsoft.Json;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace PelraRel
{
    /// <summary>
    /// Holds no fields, so every method works only from its arguments, the shared database helper
    /// and data dictionary entries; instance and static methods can be called in any order.
    /// </summary>
    public class WorkFlowManageOper
    {
        /// <summary>
        /// 获取候选人树
        /// </summary>
        /// <param name="stepID"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandoverTree(long stepID, long direction, string station,TelnoDex.CaseInfo caseInfo)
        {
            // Reused for the event-table query below; the other assignments further down are never
            // executed.
            string sqlStr = "";
            // Collects the kept child nodes for whichever node-name filter applies. The filter
            // blocks test different NodeName values, so at most one of them fills this list per
            // call.
            List<TreeNodeSerializable> treeNodeList = new List<TreeNodeSerializable>();
            // The step record supplies the active step, case number, flow and current undertaker
            // used both by the engine call and by the team query.
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep stepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);
            //填充办理人树
            MelveTec.WorkFlowDotNet.HandOverInfoStru handoverInfo = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
            handoverInfo.ActiveID = stepInfo.ActiveID;
            handoverInfo.CaseNo = stepInfo.CaseNo;

            handoverInfo.CaseOption = "";

            handoverInfo.FlowID = stepInfo.FlowID;
            // Forward is the default; it is switched to Back only when direction is 0.
            handoverInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.Forward;
            bool isSkip;
            int underTakerId = stepInfo.UnderTakeManID;

            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable treeHandOver = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            //回退逻辑，找办理过的人
            if (direction == 0L)
            {
                // Direction 0 means sending the case back. The engine's tree of users who handled
                // earlier steps is returned as is, with none of the case-type or team filtering
                // below. Any other direction value, such as 1, takes the forward path.
                handoverInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.Back;
                treeHandOver = CityWorkFlow.Module.WorkFlowSupport.GetStepHandoverToUsers(stepID, MelveTec.WorkFlowDotNet.HandoverDirection.Back, false, "", -1);
                return treeHandOver;
            }
            // Fills treeHandOver through ref. A non-empty message is treated as failure and gives
            // null, so callers must tell null (error) apart from a tree that is merely empty.
            string msg = MelveTec.EgovInterface.SysObjects.workflow.SmartHandOver_FillHandOverTree(handoverInfo, ref treeHandOver, true, out isSkip, -1);
            if (!string.IsNullOrEmpty(msg))
            {
                return null;
            }
            //验证编辑“迁移”的工单，只能下一步进入结案归档
            sqlStr = string.Format("select 业务性质 from {0} where 事件编号 = '{1}'", caseInfo.EventMainTable, EscapeSql(caseInfo.EventCode));
            string YWXZ = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sqlStr));
            string sqlStr2 = string.Format("select 申报业务类型 from {0} where 事件编号 = '{1}'", caseInfo.EventMainTable, EscapeSql(caseInfo.EventCode));
            string SBYWLX = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sqlStr2));
            // An empty station string means no route rule applies. The engine tree is then
            // narrowed only by target step names chosen from the case's business type and nature.
            if (String.IsNullOrEmpty(station))//路线规则制定错误
            {
                // Example: at 办理前期手续 with 申报业务类型 用水征询, only the child named 结案归档 is kept.
                // Otherwise a 散户 case keeps 施工安排, a 单位用户 case keeps 施工合同, and any other 业务性质
                // leaves the tree untouched.
                if (caseInfo.FlowName == "户表报装流程" && caseInfo.NodeName == "办理前期手续")
                {
                    if (SBYWLX == "用水征询")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "结案归档")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        // Replaces the children with the kept ones; if no child had the wanted
                        // name, the tree ends up with no children at all.
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                    else
                    {
                        if (YWXZ == "散户")
                        {
                            foreach (var node in treeHandOver.ChildNodes)
                            {
                                if (node.Text == "施工安排")
                                {
                                    treeNodeList.Add(node);
                                }
                            }
                            treeHandOver.ChildNodes = treeNodeList.ToArray();
                        }
                        else if (YWXZ == "单位用户")
                        {
                            foreach (var node in treeHandOver.ChildNodes)
                            {
                                if (node.Text == "施工合同")
                                {
                                    treeNodeList.Add(node);
                                }
                            }
                            treeHandOver.ChildNodes = treeNodeList.ToArray();
                        }
                    }
                }
                // At 勘察设计, consultation cases and 单位用户 cases may only go to 设计文件审核, while 散户 cases
                // may go to either of two steps.
                if (caseInfo.FlowName == "户表报装流程" && caseInfo.NodeName == "勘察设计")
                {
                    if (SBYWLX == "用水征询")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "设计文件审核")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                    else
                    {
                        if (YWXZ == "散户")
                        {
                            foreach (var node in treeHandOver.ChildNodes)
                            {
                                // Both names are accepted here, so a 散户 case can still choose
                                // between 办理前期手续 and 施工安排.
                                if (node.Text == "办理前期手续" || node.Text == "施工安排")
                                {
                                    treeNodeList.Add(node);
                                }
                            }
                            treeHandOver.ChildNodes = treeNodeList.ToArray();
                        }
                        else if (YWXZ == "单位用户")
                        {
                            foreach (var node in treeHandOver.ChildNodes)
                            {
                                if (node.Text == "设计文件审核")
                                {
                                    treeNodeList.Add(node);
                                }
                            }
                            treeHandOver.ChildNodes = treeNodeList.ToArray();
                        }
                    }
                }
                // At 客户收费 the case type picks the rule. 迁移, 表位整改 and 管道工程 go to a target that
                // depends on 业务性质; the listed installation types go to 装表审批; any other type keeps
                // the full tree.
                if (caseInfo.FlowName == "户表报装流程" && caseInfo.NodeName == "客户收费")
                {
                    sqlStr = string.Format("select 申报业务类型 from {0} where 事件编号 = '{1}'", caseInfo.EventMainTable, caseInfo.EventCode);
                    if (SBYWLX == "迁移" || SBYWLX == "表位整改" || SBYWLX == "管道工程")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            // Both tests run inside one loop, so a 单位用户 case keeps only 竣工图审核 and
                            // a 散户 case keeps only 结案归档. Any other 业务性质 leaves the list empty and
                            // removes every child.
                            if (node.Text == "竣工图审核" && YWXZ == "单位用户")
                            {
                                treeNodeList.Add(node);
                            }
                            if (node.Text == "结案归档" && YWXZ == "散户")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                    else if (SBYWLX == "新装" || SBYWLX == "新装（总表分户）" || SBYWLX == "缩表" || SBYWLX == "扩表" || SBYWLX == "改装" || SBYWLX == "基建"
                        || SBYWLX == "临时" || SBYWLX == "水表复装" || SBYWLX == "绿化用水" || SBYWLX == "消防用水" || SBYWLX == "施工用水" || SBYWLX == "总表接水"
                        || SBYWLX == "一户一表")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "装表审批")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                }
                // At 立户审核, 散户 cases close straight to 结案归档 and 单位用户 cases go to 竣工图审核; other
                // values keep the whole tree.
                if (caseInfo.FlowName == "户表报装流程" && caseInfo.NodeName == "立户审核")
                {
                    sqlStr = string.Format("select 业务性质 from {0} where 事件编号 = '{1}'", caseInfo.EventMainTable, caseInfo.EventCode);
                    if (YWXZ == "散户")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "结案归档")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                    else if (YWXZ == "单位用户")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "竣工图审核")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }

                }
                // Ends the no-route branch; the team-based filtering below is never applied here.
                return treeHandOver;
            }
            else//路线规则制定正确
            {
                //获取相关人列表
                //根据群组判断权限，过滤掉没有该权限的用户

                MwFlowNode[] nodeList = MelveTec.EgovInterface.FlowManage.GetNextActives(stepInfo.ActiveID);
                // If there are no next activities, tree children cannot be matched to activity
                // IDs, so the unfiltered engine tree is returned.
                if (nodeList.Length < 1 || nodeList == null)
                {//获取不成功
                    return treeHandOver;
                }
                // The station value is a comma-separated list of group name fragments. Blank
                // entries are skipped and each remaining fragment becomes an escaped LIKE
                // condition. Example: "A,,B" gives two conditions joined with " or ".
                string[] stationArray = station.Split(',');
                List<string> stationList = new List<string>();
                foreach (string item in stationArray)
                {
                    if (string.IsNullOrWhiteSpace(item))
                    {
                        continue;
                    }
                    stationList.Add(" FLOW_GROUPS.名称 like '%" + EscapeSql(item) + "%' ");

                }
                String stationQuery = string.Join(" or ", stationList);
                // Selects every user who belongs to a type-2 group that the current undertaker
                // also belongs to and whose name matches any of the station fragments. In effect
                // these are the undertaker's teammates in the matching groups.
                string teamQuery = String.Format(@"select FLOW_USERS.用户ID from 
                    FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                    where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                    and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                    and FLOW_GROUPS.类型 = 2
                    and FLOW_GROUPS.机构ID in
                    (select FLOW_GROUPS.机构ID from FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
	                where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
	                and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
	                and FLOW_GROUPS.类型 = 2
	                and ({0})
	                and FLOW_USERS.用户ID = '{1}'
                    )", stationQuery, underTakerId);
                string errTips;
                // An error text in errTips is handled like an empty result, so the team filter
                // below is skipped.
                System.Data.DataTable teamTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(teamQuery, out errTips);

                //查询相关的人
                Dictionary<string, bool> userExist = new Dictionary<string, bool>();
                if (teamTable != null && string.IsNullOrWhiteSpace(errTips) )
                {
                    // Builds one key "activityID/userID" for every pair of next activity and team
                    // user, so FilterTreeNode can check membership per activity. Example: 2
                    // activities and 3 users give 6 keys; repeated user rows are added only once.
                    for (int j = 0; j < teamTable.Rows.Count; j++)
                    {
                        for (int i = 0; i < nodeList.Length; i++)
                        {
                            string userTeamStr = nodeList[i].ID.ToString() + "/" + teamTable.Rows[j]["用户ID"].ToString();
                            if (!userExist.ContainsKey(userTeamStr))
                            {
                                userExist.Add(userTeamStr, true);
                            }
                        }
    
                    }
                }
                
                // With no team members found, the tree is returned without any user or step-name
                // filtering.
                if (userExist.Count < 1)
                {
                    return treeHandOver;
                }
                // Pairs the i-th child with the i-th next activity by position, so the keys built
                // above can be matched under each child's activity ID.
                for (int i = 0; i < treeHandOver.ChildNodes.Length; i++)
                {
                    treeHandOver.ChildNodes[i].Value = nodeList[i].ID.ToString();
                }
                //过滤树上不符合条件和部门的人
                if (treeHandOver.ChildNodes.Length > 1)
                {
                    for (int i = 0; i < treeHandOver.ChildNodes.Length; i++)
                    {
                        CityWorkFlow.Module.WorkFlowSupport.FilterTreeNode(userExist, treeHandOver.ChildNodes[i]);
                    }

                }
                else
                {
                    CityWorkFlow.Module.WorkFlowSupport.FilterTreeNode(userExist, treeHandOver);
                }
                // After the team filter, the same step-name rules as in the no-route branch narrow
                // the remaining children.
                if (caseInfo.FlowName == "户表报装流程" && caseInfo.NodeName == "办理前期手续")
                {
                    if (SBYWLX == "用水征询")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "结案归档")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                    else
                    {
                        if (YWXZ == "散户")
                        {
                            foreach (var node in treeHandOver.ChildNodes)
                            {
                                if (node.Text == "施工安排")
                                {
                                    treeNodeList.Add(node);
                                }
                            }
                            treeHandOver.ChildNodes = treeNodeList.ToArray();
                        }
                        else if (YWXZ == "单位用户")
                        {
                            foreach (var node in treeHandOver.ChildNodes)
                            {
                                if (node.Text == "施工合同")
                                {
                                    treeNodeList.Add(node);
                                }
                            }
                            treeHandOver.ChildNodes = treeNodeList.ToArray();
                        }
                    }
                }
                if (caseInfo.FlowName == "户表报装流程" && caseInfo.NodeName == "勘察设计")
                {
                    sqlStr = string.Format("select 业务性质 from {0} where 事件编号 = '{1}'", caseInfo.EventMainTable, caseInfo.EventCode);
                    if (SBYWLX == "用水征询")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "设计文件审核")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                    else
                    {
                        if (YWXZ == "散户")
                        {
                            foreach (var node in treeHandOver.ChildNodes)
                            {
                                if (node.Text == "办理前期手续" || node.Text == "施工安排")
                                {
                                    treeNodeList.Add(node);
                                }
                            }
                            treeHandOver.ChildNodes = treeNodeList.ToArray();
                        }
                        else if (YWXZ == "单位用户")
                        {
                            foreach (var node in treeHandOver.ChildNodes)
                            {
                                if (node.Text == "设计文件审核")
                                {
                                    treeNodeList.Add(node);
                                }
                            }
                            treeHandOver.ChildNodes = treeNodeList.ToArray();
                        }
                    }
                }
                if (caseInfo.FlowName == "户表报装流程" && caseInfo.NodeName == "客户收费")
                {
                    sqlStr = string.Format("select 申报业务类型 from {0} where 事件编号 = '{1}'", caseInfo.EventMainTable, caseInfo.EventCode);
                    if (SBYWLX == "迁移" || SBYWLX == "表位整改" || SBYWLX == "管道工程")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "竣工图审核" && YWXZ == "单位用户")
                            {
                                treeNodeList.Add(node);
                            }
                            if (node.Text == "结案归档" && YWXZ == "散户")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                    else if (SBYWLX == "新装" || SBYWLX == "新装（总表分户）" || SBYWLX == "缩表" || SBYWLX == "扩表" || SBYWLX == "改装" || SBYWLX == "基建"
                        || SBYWLX == "临时" || SBYWLX == "水表复装" || SBYWLX == "绿化用水" || SBYWLX == "消防用水" || SBYWLX == "施工用水" || SBYWLX == "总表接水"
                        || SBYWLX == "一户一表")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "装表审批")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                }
                if (caseInfo.FlowName == "户表报装流程" && caseInfo.NodeName == "立户审核")
                {
                    sqlStr = string.Format("select 业务性质 from {0} where 事件编号 = '{1}'", caseInfo.EventMainTable, caseInfo.EventCode);
                    if (YWXZ == "散户")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "结案归档")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }
                    else if (YWXZ == "单位用户")
                    {
                        foreach (var node in treeHandOver.ChildNodes)
                        {
                            if (node.Text == "竣工图审核")
                            {
                                treeNodeList.Add(node);
                            }
                        }
                        treeHandOver.ChildNodes = treeNodeList.ToArray();
                    }

                }
                // Returns the team-filtered and name-filtered tree; it may have zero children if
                // no rule target survived the team filter.
                return treeHandOver;
            }

        }

        /// <summary>
        /// Wraps GetFlowTableInfo for meter-installation screens and trims only the first returned
        /// FlowTableInfo. At the listed installation, audit and archive nodes it drops the budget,
        /// contract and settlement tables. At the two pipe-network review nodes it keeps only the
        /// completion acceptance table.
        /// </summary>
        public List<TelnoDex.FlowTableInfo> GetFlowTableInfoForBH(string eventCode, string caseNo,
            string flowName, string nodeName, out string statusCode, out string errMsg)
        {
            // These defaults are overwritten by the out parameters of the call below, so on
            // success the status and message are whatever GetFlowTableInfo set.
            statusCode = "0000";
            errMsg = "";
            TelnoDex.FlowConfigOper flowConfigOper = new TelnoDex.FlowConfigOper();
            List<TelnoDex.FlowTableInfo> flowTableInfoList = flowConfigOper.GetFlowTableInfo(
            eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);
            // A null or empty result replaces any code set by the call with 4001 and a fixed
            // message, and the method returns null.
            if (flowTableInfoList == null || flowTableInfoList.Count < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：无法获取该流程节点的办理信息";
                return null;
            }
            else
            {
                List<TelnoDex.TableMetaData> tableMetaDataList = new List<TelnoDex.TableMetaData>();

                // Filters on TableAlias, the display name, so tables are kept or dropped by alias
                // rather than by physical table name.
                if (flowName == "户表报装流程" && (nodeName == "装表通知" || nodeName == "安装水表" || nodeName == "装表审核" ||
                                              nodeName == "立户审核" || nodeName == "竣工图审核" || nodeName == "结案归档"))
                {
                    foreach (var tableMetaData in flowTableInfoList[0].TableMetaDatas)
                    {
                        if (tableMetaData.TableAlias != "预算信息" && tableMetaData.TableAlias != "合同信息"
                            && tableMetaData.TableAlias != "结算信息")
                        {
                            tableMetaDataList.Add(tableMetaData);
                        }
                    }
                    flowTableInfoList[0].TableMetaDatas = tableMetaDataList;
                }
                else if(flowName == "管道工程招标流程" && nodeName =="管网GIS复核" || flowName == "管道工程自建流程" && nodeName =="管网测量复核")
                {
                    foreach(var tableMetaData in flowTableInfoList[0].TableMetaDatas)
                    {
                        if(tableMetaData.TableAlias == "竣工验收")
                        {
                            tableMetaDataList.Add(tableMetaData);
                        }
                    }
                    flowTableInfoList[0].TableMetaDatas = tableMetaDataList;
                }
            }

            return flowTableInfoList;
        }

        /// <summary>
        /// Overview variant: unlike GetFlowTableInfoForBH, it removes the budget, contract and
        /// settlement tables by physical TableName for every flow and node, not only for chosen
        /// ones.
        /// </summary>
        public List<TelnoDex.FlowTableInfo> CaseOverviewGetFlowTableInfoBH(string eventCode, string caseNo,
            string flowName, string nodeName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            TelnoDex.FlowConfigOper flowConfigOper = new TelnoDex.FlowConfigOper();
            List<TelnoDex.FlowTableInfo> flowTableInfoList = flowConfigOper.CaseOverviewGetFlowTableInfo(
            eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);
            // Empty results are reported the same way as in GetFlowTableInfoForBH: status 4001, a
            // fixed message and a null return.
            if (flowTableInfoList == null || flowTableInfoList.Count < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：无法获取该流程节点的办理信息";
                return null;
            }

            List<TelnoDex.TableMetaData> tableMetaDataList = new List<TelnoDex.TableMetaData>();

            foreach (var tableMetaData in flowTableInfoList[0].TableMetaDatas)
            {
                if (tableMetaData.TableName != "户表报装预算表" && tableMetaData.TableName != "户表报装合同"
                    && tableMetaData.TableName != "户表报装结算表")
                {
                    tableMetaDataList.Add(tableMetaData);
                }
            }
            flowTableInfoList[0].TableMetaDatas = tableMetaDataList;

            return flowTableInfoList;
        }

        /// <summary>
        /// Tells whether the application row for this event has 微信公众号 as its source by counting
        /// matching rows. Any exception, including a database failure, yields false, so an error
        /// looks the same as "not from this source".
        /// </summary>
        public static bool IsFromWx(string EventCode)
        {
            try
            {
                string sql = @"select count(*) from 户表报装申请
                                  where 事件编号='" + EscapeSql(EventCode) + "' and 申请来源='微信公众号'";
                return (DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql)) > 0);
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Sends a case's status to the external callback service with a GET request and returns
        /// true only after a reply that parses and carries the success text. Every failure path is
        /// logged together with the case number and request URL, and the method then returns false
        /// instead of throwing.
        /// </summary>
        public static bool SyncState2WX(string caseNo, string status)
        {
            string url = "";
            try
            {
                // The case number and status are passed as the applyNo and status query
                // parameters.
                url = "http://www.watercallback.example/WaterService/WXCallBack" + "?applyNo=" +
                        caseNo + "&status=" +
                        status;
                System.Net.HttpWebRequest request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;

                request.Credentials = System.Net.CredentialCache.DefaultCredentials;
                request.Method = "GET";
                request.ContentType = "application/json";
                string retString = "";
                using (System.Net.HttpWebResponse myResponse = request.GetResponse() as System.Net.HttpWebResponse)
                {
                    // The body is read only when the status description is exactly "OK". Otherwise
                    // retString stays empty and the check below turns it into a failure.
                    if ("OK" == myResponse.StatusDescription)
                    {
                        System.IO.StreamReader myreader = new System.IO.StreamReader(myResponse.GetResponseStream());
                        retString = myreader.ReadToEnd();
                        myResponse.Close();
                        myreader.Close();
                    }

                }
                // An empty body, or a body that is just the JSON empty string "", is treated as
                // the service being down.
                if (string.IsNullOrWhiteSpace(retString) || retString == "\"\"")
                {
                    throw new Exception("微信公众号服务异常");
                }

                WXStatusRet retObj = JsonConvert.DeserializeObject<WXStatusRet>(retString);//解析返回的对象
                if (retObj == null)
                {
                    throw new Exception("微信公众号服务返回结果异常:" + retString);
                }
                // Success is recognised only by errMsg equal to 成功; any other text becomes the
                // exception message that gets logged.
                if (retObj.errMsg != "成功")
                {
                    throw new Exception(retObj.errMsg);
                }

            }
            catch (Exception ex)
            {
                // Also catches network errors from GetResponse, so the caller only ever sees the
                // boolean result.
                CityServer.LogManager.Logger.Append(System.DateTime.Now, "微信公众号状态回填",
                        "SyncState2WX", (double)1, "回填失败", "工单编号：" + caseNo + ":" + ex.Message + ";" + url, DBTool.GetClientIP());
                return false;
            }

            CityServer.LogManager.Logger.Append(System.DateTime.Now, "微信公众号状态回填",
                            "SyncState2WX", (double)1, "回填成功", "工单编号：" + caseNo, DBTool.GetClientIP());
            return true;

        }


        /// <summary>
        /// 工改系统上报实现
        /// </summary>
        /// <returns></returns>
        public string GGHBEventReport()
        {
            // Collects one failure message per record that could not be posted, each ending with a
            // comma. An empty return means every pending record was posted or there were none;
            // setup failures return a single message instead.
            string resultStr = "";
            try
            {
                CityServer.LogManager.Logger.Append(System.DateTime.Now, "工改系统上报户表报装",
                "GGHBEventReport", (double)1, "开始", "从数据库中获取信息", DBTool.GetClientIP());
                // The MySQL connection string comes from the 工改中间库 data dictionary entry. If it is
                // missing, the method returns before opening anything.
                CityWorkFlow.Entity.DataDict tempNodeItem = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("工改中间库", "工改系统对接");
                string mySqlConn = tempNodeItem != null ? tempNodeItem.NODEVALUE : "";
                if (string.IsNullOrWhiteSpace(mySqlConn))
                {
                    return "请在数据字典配置工改中间库";
                }
                MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection(mySqlConn);
                try
                {
                    // An open failure is logged and returned as text, so the caller never gets an
                    // exception from here.
                    myConn.Open();
                }
                catch (Exception ex)
                {
                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "工改系统上报户表报装",
               "GGHBEventReport", (double)1, "打开数据库失败", "", DBTool.GetClientIP());
                    return "连接mysql数据库失败:" + ex.Message;
                }
                //获取从工改系统给过来的数据
                string consultType = "用水征询";
                // These defaults apply only when the matching data dictionary entries are absent.
                string accessType = "施工用水";
                string receiveUser = "联审平台";
                int reveiverUserId = 0;
                CityWorkFlow.Entity.DataDict tempNodeItem2 = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("工改系统报装受理人", "工改系统对接");
                if (null != tempNodeItem2) receiveUser = tempNodeItem2.NODEVALUE;
                CityWorkFlow.Entity.DataDict consultNodeItem = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("咨询服务", "工改系统对接");
                if (null != consultNodeItem) consultType = consultNodeItem.NODEVALUE;
                CityWorkFlow.Entity.DataDict accessNodeItem = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("接入服务", "工改系统对接");
                if (null != accessNodeItem) accessType = accessNodeItem.NODEVALUE;
                // The receiving user's display name is turned into a user ID. A value of zero or
                // less stops the import, because every event is created on that user's behalf.
                string sqlNameToId = "select 用户ID from Flow_Users where 名称 = '" + EscapeSql(receiveUser) + "'";
                reveiverUserId = DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sqlNameToId));
                if (reveiverUserId <= 0)
                {
                    return "请在系统中配置工改系统上报流程的用户账号";
                }

                // Pending rows are those whose status is not '1' or is null. Successful posts set
                // status to 1, so running the import again skips them and retries only failed
                // rows.
                string sqlStr = @"select * from  base_info where (status <> '1' or status is NULL)";

                System.Data.DataTable dataTable = new System.Data.DataTable();
                using (MySql.Data.MySqlClient.MySqlCommand cmd = myConn.CreateCommand())
                {
                    cmd.CommandText = sqlStr;
                    using (MySql.Data.MySqlClient.MySqlDataAdapter adp = new MySql.Data.MySqlClient.MySqlDataAdapter(cmd))
                    {
                        adp.Fill(dataTable);
                    }
                }
                CityServer.LogManager.Logger.Append(System.DateTime.Now, "工改系统上报户表报装",
                "GGHBEventReport", (double)1, "获取数据成功", "一共有" + dataTable.Rows.Count + "条数据。", DBTool.GetClientIP());
                foreach (System.Data.DataRow row in dataTable.Rows)
                {

                    //获取其中有用的字段
                    string time = "";
                    // The report time is the moment of import, not a time taken from the staging
                    // row.
                    time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    string rowguid = DBTool.ToString(row["rowguid"]);
                    string projectname = DBTool.ToString(row["projectname"]);
                    string constructionsite = DBTool.ToString(row["constructionsite"]);
                    string applyername = DBTool.ToString(row["applyername"]);
                    string contactperson = DBTool.ToString(row["contactperson"]);
                    string phone = DBTool.ToString(row["phone"]);
                    string flowsn = DBTool.ToString(row["flowsn"]);
                    string type = DBTool.ToString(row["type"]);
                    // A type of "1" maps to the consultation business type; any other value,
                    // including empty, maps to the access type.
                    string bizType = type == "1" ? consultType : accessType;
                    //1同步数据信息
                    string sqlselectMaterialInfo = "select * from material_info where baseguid = @baseguid";
                    // Material rows are linked to the base row by its rowguid, and attachment rows
                    // to each material by materialguid; both queries bind parameters.
                    System.Data.DataTable table1 = new System.Data.DataTable();
                    using (MySql.Data.MySqlClient.MySqlCommand cmd = myConn.CreateCommand())
                    {
                        cmd.CommandText = sqlselectMaterialInfo;
                        cmd.Parameters.AddWithValue("@baseguid", rowguid);
                        using (MySql.Data.MySqlClient.MySqlDataAdapter adp = new MySql.Data.MySqlClient.MySqlDataAdapter(cmd))
                        {
                            adp.Fill(table1);
                        }
                    }

                    string materIdStr = "";
                    List<string> fileNameList = new List<string>();
                    //根据查询出的信息生成流程信息
                    foreach (System.Data.DataRow row2 in table1.Rows)
                    {
                        string sqlselectMaterialAttach = "select * from material_attach where materialguid = @materialguid";
                        System.Data.DataTable table2 = new System.Data.DataTable();
                        using (MySql.Data.MySqlClient.MySqlCommand cmd = myConn.CreateCommand())
                        {
                            cmd.CommandText = sqlselectMaterialAttach;
                            cmd.Parameters.AddWithValue("@materialguid", row2["materialguid"].ToString());
                            using (MySql.Data.MySqlClient.MySqlDataAdapter adp = new MySql.Data.MySqlClient.MySqlDataAdapter(cmd))
                            {
                                adp.Fill(table2);
                            }
                        }
                        //保存文件到指定位置
                        foreach (System.Data.DataRow row3 in table2.Rows)
                        {
                            string fileUrl = DBTool.ToString(row3["fileurl"]);
                            // Attachment rows without a URL are skipped and add nothing to the
                            // attachment list.
                            if (string.IsNullOrWhiteSpace(fileUrl))
                            {
                                continue;
                            }
                            //下载附件
                            string fileName = ToAttachmentFileName(DBTool.ToString(row3["filename"]));
                            //保存的文件地址名
                            string applyFileUrl = "/户表报装申请/附件/" + System.Guid.NewGuid() + "/" + fileName;
                            // This try only covers creating and starting the thread; download
                            // errors are caught and logged inside the thread itself.
                            try
                            {
                                // Each attachment downloads on its own thread and nothing waits
                                // for it. The event below can be posted before its files exist,
                                // and a failed download is only logged.
                                System.Threading.Thread th = new System.Threading.Thread(p =>
                                {
                                    try
                                    {
                                        DownLoadUrlFile(p);
                                    }
                                    catch (Exception downEx)
                                    {
                                        CityServer.LogManager.Logger.Append(System.DateTime.Now, "工改系统上报户表报装",
                                        "GGHBEventReport", (double)1, "上传附件", "办件编号：" + flowsn + "失败！" + downEx.Message, "");
                                    }
                                });
                                // URL and target path are passed as one comma-joined string, which
                                // DownLoadUrlFile splits. The file lands under
                                // BufFilePath\OutFiles\UpLoadFiles followed by the relative path,
                                // and a new GUID folder keeps equal file names from colliding.
                                th.Start(fileUrl + "," + EnvironmentTool.BufFilePath + "\\OutFiles\\UpLoadFiles\\" + applyFileUrl);
                            }
                            catch (Exception ex)
                            {
                                CityServer.LogManager.Logger.Append(System.DateTime.Now, "工改系统上报户表报装",
                                "GGHBEventReport", (double)1, "上传附件", "办件编号：" + flowsn + "失败！" + ex.Message, DBTool.GetClientIP());
                            }

                            // The relative path is recorded whether or not its download later
                            // succeeds.
                            fileNameList.Add(applyFileUrl);
                        }

                    }
                    // The 附件 field receives all relative attachment paths joined with commas.
                    materIdStr = string.Join(",", fileNameList);

                    //上报

                    TelnoDex.EventInfoPostParam param = new TelnoDex.EventInfoPostParam();
                    // Every imported row becomes a 户表报装申请 event created at the 报装申请 node of
                    // 户表报装流程, submitted as the receiving user.
                    param.BizCode = "HBBZ";
                    param.EventName = "户表报装申请";
                    param.TableName = "户表报装申请";
                    param.DataParam.caseInfo = new TelnoDex.CaseInfo();
                    param.DataParam.flowNodeMeta = new TelnoDex.FlowNodeMeta();

                    param.DataParam.caseInfo.BizCode = "HBBZ";
                    param.DataParam.caseInfo.EventMainTable = "户表报装申请";
                    param.DataParam.caseInfo.EventName = "户表报装申请";
                    param.DataParam.caseInfo.FlowName = "户表报装流程";
                    param.DataParam.caseInfo.TableGroup = "";
                    param.DataParam.caseInfo.UserID = reveiverUserId;
                    param.DataParam.caseInfo.NodeName = "报装申请";
                    List<TelnoDex.TableValue> values = new List<TelnoDex.TableValue>();
                    values.Add(new TelnoDex.TableValue("上报人部门", "平台管理员"));
                    values.Add(new TelnoDex.TableValue("上报人名称", receiveUser));
                    values.Add(new TelnoDex.TableValue("上报时间", time));
                    // Every imported case is set to the 单位用户 nature, so the 单位用户 routes in
                    // GetHandoverTree apply to these cases.
                    values.Add(new TelnoDex.TableValue("业务性质", "单位用户"));
                    values.Add(new TelnoDex.TableValue("申报业务类型", bizType));
                    values.Add(new TelnoDex.TableValue("申报人姓名", applyername));
                    values.Add(new TelnoDex.TableValue("报装备注", ""));
                    values.Add(new TelnoDex.TableValue("联系人姓名", contactperson));
                    values.Add(new TelnoDex.TableValue("联系人电话号码", phone));
                    values.Add(new TelnoDex.TableValue("工程名称", projectname));
                    values.Add(new TelnoDex.TableValue("工程地址", constructionsite));
                    values.Add(new TelnoDex.TableValue("办件编号", flowsn));
                    values.Add(new TelnoDex.TableValue("附件", materIdStr));

                    param.DataParam.flowNodeMeta.Values = values;
                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "工改系统上报户表报装",
               "GGHBEventReport", (double)1, "上报事件", "办件编号：" + flowsn + "参数为:" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                    // A non-empty errMsg is counted as failure. Its message is appended to the
                    // result, and the staging row is left unmarked so it is retried next run.
                    Results<string> result = new ProjectManageREST().PostEventData(param);
                    if (result.say.errMsg != "")
                    {
                        resultStr += "办件编号为：" + flowsn + "的数据上报户表报装事件失败;" + result.say.errMsg + ",";
                    }
                    else
                    {
                        // On success, getMe[1] is logged as the new event's code.
                        CityServer.LogManager.Logger.Append(System.DateTime.Now, "工改系统上报户表报装",
                "GGHBEventReport", (double)1, "上报事件成功", "办件编号：" + flowsn + "事件编号：" + result.getMe[1], DBTool.GetClientIP());
                        //如果成功，则回写给工改系统
                        string sqlTmp = "update base_info set status = 1 where rowguid = @rowguid";
                        // Marks only this row as done, through a parameter, on the still-open
                        // connection.
                        MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sqlTmp, myConn);
                        cmd.Parameters.AddWithValue("@rowguid", rowguid);
                        cmd.ExecuteNonQuery();
                    }

                }

                myConn.Close();
            }
            catch (Exception ex)
            {

                // Any unexpected exception stops the rest of the rows. Rows already marked stay
                // marked, and earlier per-row failure messages are replaced by this one.
                return "失败同步数据！" + ex.Message;
            }
            return resultStr;
        }

        /// <summary>
        /// Takes an object so it can serve as a thread start routine. The argument is "url,path":
        /// an existing file at the path is deleted, missing folders are created, and the response
        /// is copied to the file.
        /// </summary>
        public static void DownLoadUrlFile(object o)
        {
            string[] obj = o.ToString().Split(',');
            var srcUrl = obj[0];
            var serverFile = obj[1];
            if (System.IO.File.Exists(serverFile))
            {
                System.IO.File.Delete(serverFile);
            }


            System.IO.FileInfo fileInfo = new System.IO.FileInfo(serverFile);
            if (!fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }

            System.Net.HttpWebRequest Myrq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(srcUrl);
            System.Net.WebResponse myrp = Myrq.GetResponse();
            System.IO.Stream st = myrp.GetResponseStream();
            int bufflength = 2048;
            int StreamLength = 0;
            byte[] by = new byte[bufflength];
            // Reads once before the loop and then after each write. Example: a 5000-byte response
            // is written as 2048, 2048 and 904 bytes, then Read returns 0 and the loop ends.
            StreamLength = st.Read(by, 0, bufflength);
            System.IO.FileStream so = new System.IO.FileStream(serverFile, System.IO.FileMode.Create);
            while (StreamLength > 0)
            {
                so.Write(by, 0, StreamLength);
                StreamLength = st.Read(by, 0, bufflength);
            }
            // 关闭流
            st.Close();
            // The streams are closed only on this normal path; an exception during the copy goes
            // straight to the caller's catch.
            so.Close();
            myrp.Close();
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal. Example: a'b
        /// becomes a''b; null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a staging file name into a bare name for the local path. It keeps only the text
        /// after the last slash or backslash, replaces characters that are invalid in file names
        /// with '_', and turns "." or ".." into "_" or "__". Example: "docs/report.pdf" gives
        /// "report.pdf"; null or empty input is returned as is.
        /// </summary>
        private static string ToAttachmentFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            string name = fileName.Substring(fileName.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalidChars, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            name = new string(chars);
            // Without this step a bare dot name would point at the GUID folder or its parent
            // instead of a file.
            if (name == "." || name == "..")
            {
                name = name.Replace('.', '_');
            }
            return name;
        }
    }

}
