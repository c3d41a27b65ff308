using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using CityServer.Lawer;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Cache;
using MelveTec.WorkFlowModel.FlowDesignSerializer;
using ZalraVia.QuickDataBase;
using MwFlowNode = MelveTec.WorkFlowModel.Entity.MwFlowNode;
using MwFlowRolePurview = MelveTec.WorkFlowModel.Entity.MwFlowRolePurview;
using LineStruct = MelveTec.WorkFlowModel.Entity.LineStruct;
using XmlDictionary = MelveTec.WorkFlowModel.FlowDesignSerializer.XmlDictionary;

namespace CityWorkFlow.Module
{
    /// <summary>
    /// The workflow helper that CityWorkFlow's modules (and many services) call by this name. No part
    /// holds it; 128's CityServer.WorkflowBase.WorkFlowSupport is the same helper (case creation,
    /// hand-over, hand-back, finish...) and is inherited here. Added: the members 102's
    /// WorkFlowOper and 211's validator use, each joined to what the parts already do
    /// (the Lawer's data dictionary, the engine's case creation, RalveNia's workflow tables), and
    /// the flow design members 102's WorkFlowManage uses, on the engine's flow model (FLOWCTRLTBL,
    /// FLOWNODE with its layout FLOWTEMPRNA, FLOWTEMPRLA, FLOW_ROLE_PURVIEW).
    /// </summary>
    public partial class WorkFlowSupport : CityServer.WorkflowBase.WorkFlowSupport
    {
        /// <summary>The value of a node under 通用配置 in SYSDATADICTIONARY, "" when there is none.</summary>
        public static string getDataDictValue(string nodeName)
        {
            return DataBaseUtil.GetCommonDataDictValue(nodeName);
        }

        /// <summary>
        /// The children of a top node of SYSDATADICTIONARY (the Lawer's GetSysDictionary), in their order;
        /// without a name every entry of the dictionary (131's dictionaryValues).
        /// </summary>
        public static List<CityWorkFlow.Entity.DataDict> getDataDict(string nodeName)
        {
            if (string.IsNullOrEmpty(nodeName))
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable("select NODEID,NODENAME,NODEVALUE,PARENTID,ORDERID from SYSDATADICTIONARY order by ORDERID,NODEID");
                return (dt ?? new DataTable()).Rows.Cast<DataRow>().Select(r => new CityWorkFlow.Entity.DataDict { NODEID = Convert.ToInt32(r["NODEID"]), NODENAME = Convert.ToString(r["NODENAME"]), NODEVALUE = Convert.ToString(r["NODEVALUE"]), PARENTID = Convert.ToString(r["PARENTID"]), ORDERID = Convert.ToString(r["ORDERID"]) }).ToList();
            }
            return BizCommon.GetSysDictionary(nodeName).Select(d => new CityWorkFlow.Entity.DataDict { NODEID = d.NODEID, NODENAME = d.NODENAME, NODEVALUE = d.NODEVALUE, PARENTID = d.PARENTID, ORDERID = d.ORDERID }).ToList();
        }

        /// <summary>The node of that name among the children of the top node parentName (220's file types), or null.</summary>
        public static CityWorkFlow.Entity.DataDict getNodeFromDataDic(string nodeName, string parentName)
        {
            return getDataDict(parentName).FirstOrDefault(d => d.NODENAME == nodeName);
        }

        /// <summary>The name of the user's department (its first FLOW_GROUPS of type 1), "" when it has none.</summary>
        public static string GetDepartmentByUserID3(int userID)
        {
            object name = DataBaseHelper.ExecuteScalar("select top 1 g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID where r.用户ID = @userID and g.类型 = 1 order by g.机构ID",
                DbPara.New("userID", userID));
            return name == null || name == DBNull.Value ? "" : name.ToString();
        }

        /// <summary>A new case of the flow for the user, not handed over; its first step.</summary>
        public static MwCaseStep CreateNewCase(int userID, string caseName, int flowID, string option)
        {
            return MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowID, null, caseName, "正常", option ?? "");
        }

        /// <summary>Each activity's id with its node name (FLOWNODE).</summary>
        public static Dictionary<string, string> getActiveIdMapWithName()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 活动ID,节点名称 from FLOWNODE");
            if (dt == null) return dict;
            foreach (DataRow row in dt.Rows)
            {
                string id = row[0].ToString();
                if (!dict.ContainsKey(id)) dict.Add(id, row[1].ToString());
            }
            return dict;
        }

        /// <summary>select {fields} from {table} [where ...] [order by ... asc|desc] on the workflow database.</summary>
        public static DataTable getWorkFlowDataTable(string tableName, string selectFields = "", string orderFields = "", bool isDesc = false, string where = "")
        {
            selectFields = string.IsNullOrWhiteSpace(selectFields) ? "*" : selectFields;
            string sql = string.Format("select {1} from {0} ", tableName, selectFields);
            if (!string.IsNullOrWhiteSpace(where))
                sql = sql + " where " + where;
            if (!string.IsNullOrWhiteSpace(orderFields))
                sql = sql + " order by " + orderFields + (isDesc ? " desc " : " asc ");
            return DataBaseHelper.ExecuteDataTable(sql);
        }

        /// <summary>
        /// Without usedName: the flow flowID names takes the given name, code, type, description,
        /// time limit and case number prefix; when there is no such flow a new flow in use
        /// (流程状态 1) is made with them. With usedName: a new version of the flow in use under
        /// that name, named newName and in use: its design (activities with their layout, lines)
        /// goes through the engine's own export and import, and its role bindings follow.
        /// "" when done, else why not; newFlowID and newFlowName are the flow written.
        /// </summary>
        public static string WFCreateNewFlow(string flowID, string flowName, string code, string type, string text, string timelimit, string prefix, string usedName, string newName, out string newFlowID, out string newFlowName)
        {
            newFlowID = "";
            newFlowName = "";
            try
            {
                IDataBaseHandler handler = MelveTec.EgovInterface.SysObjects.CreateDbHandler();
                FlowDefinition definition = WorkflowModelObjects.CreateFlowDefinition(handler);
                FLOWCTRLTBL flow;
                int id;
                if (!string.IsNullOrEmpty(usedName))
                {
                    int usedID = GetFlowIDByName(usedName);
                    if (usedID == -1)
                        return "流程[" + usedName + "]不存在";
                    XmlDocument design = new WorkFlowSerializer(handler).SerializerOneWorkFlow(usedID);
                    XmlElement process = (XmlElement)design.DocumentElement.FirstChild;
                    process.RemoveAttribute(XmlDictionary.Id);
                    process.SetAttribute(XmlDictionary.Name, newName);
                    id = Convert.ToInt32(new WorkFlowLoader(handler).LoadXml(design)[0]);
                    DataBaseHelper.ExecuteNonQuery(@"insert into FLOW_ROLE_PURVIEW (活动ID,机构ID,默认承办人,备注)
                        select n.活动ID,p.机构ID,p.默认承办人,p.备注 from FLOW_ROLE_PURVIEW p,FLOWNODE o,FLOWNODE n
                        where p.活动ID=o.活动ID and o.流程ID=@usedID and n.流程ID=@newID and n.节点ID=o.节点ID",
                        DbPara.New("usedID", usedID), DbPara.New("newID", id));
                    flow = definition.GetFlowTemplateInfo(id);
                    flow.LiuChengZhuangTai = 1;
                }
                else
                {
                    flow = int.TryParse(flowID, out id) && id > 0 ? definition.GetFlowTemplateInfo(id) : null;
                    if (flow == null)
                    {
                        flow = new FLOWCTRLTBL();
                        flow.LiuChengZhuangTai = 1;
                        flow.ChuangJianShiJian = DateTime.Now;
                    }
                    flow.LiuChengMingCheng = flowName;
                    flow.LiuChengBianMa = Convert.ToInt32(code);
                    flow.LiuChengLeiXing = Convert.ToInt32(type);
                    flow.LiuChengMiaoShu = text;
                    flow.LiuChengShiXian = Convert.ToDouble(timelimit);
                    flow.BianHaoQianZhui = prefix;
                }
                new DAO4FLOWCTRLTBL(flow, handler).Save();
                CachePool.FlowInfoCache.RefreshOneItemInfo(flow.LiuChengID);
                newFlowID = flow.LiuChengID.ToString();
                newFlowName = flow.LiuChengMingCheng;
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Deletes the flow in use under the name, with its activities (their layout, tasks and
        /// role bindings) and lines, through the engine. 1 when deleted; -1 when no flow in use
        /// has the name or the deletion failed.
        /// </summary>
        public static int WFDeleteFlow(string flowName)
        {
            int flowId = GetFlowIDByName(flowName);
            if (flowId == -1)
                return -1;
            try
            {
                MelveTec.EgovInterface.FlowManage.DeleteWorkFlow(flowId);
            }
            catch (Exception)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// One node of the designer's node list: flowID is the node's parent (its flow), nodeID
        /// its id in the flow, count its place in the list of nodeCount, nodeIDs the list's ids
        /// ('1','2',...). A node marked delete is removed; else a new node gets its activity and
        /// layout row, an existing one its name, type, order and position. After the last node,
        /// the flow's nodes the list no longer holds are removed. nodeValue is the designer's
        /// value (0 start, 1 end, 2 general, as 064's NodeInfo has it), kept as the engine's node
        /// type (1 start, 2 end, 0 normal). "" when done, else why not.
        /// </summary>
        public static string WMdateFlowNodeInfo(int nodeID, int count, string nodeName, int flowID, int nodeValue, int nodeCount, string nodeIDs, int nodeChange, int delete, decimal x, decimal y, bool edit, int nodeOrder)
        {
            try
            {
                IDataBaseHandler handler = MelveTec.EgovInterface.SysObjects.CreateDbHandler();
                FlowActivity activities = WorkflowModelObjects.CreateFlowActivity(handler);
                MwFlowNode node = activities.GetActivityInFlow(flowID, nodeID);
                if (delete == 1)
                {
                    if (node != null)
                        activities.DeleteActivity(node.ID);
                }
                else
                {
                    if (node == null)
                    {
                        // a new activity takes the engine's defaults (as WorkFlowDeserializer gives them)
                        node = new MwFlowNode();
                        node.FlowID = flowID;
                        node.IdInFlow = nodeID;
                        node.UnionFlag = 1;
                        node.CooperateFlag = 1;
                        node.CheckFrontNodeDone = true;
                        node.CanReturnToWin = true;
                        node.CalculateTime = true;
                    }
                    node.Name = nodeName;
                    node.NodeType = (int)(nodeValue == 0 ? FlowNodeType.StartNode : nodeValue == 1 ? FlowNodeType.EndNode : FlowNodeType.NormalNode);
                    node.SequenceNo = nodeOrder;
                    activities.SaveActivity(node);

                    FLOWTEMPRNA layout = new FLOWTEMPRNA();
                    layout.LiuChengID = flowID;
                    layout.JieDianID = nodeID;
                    DAO4FLOWTEMPRNA dao = new DAO4FLOWTEMPRNA(layout, handler);
                    layout = dao.GetOne() ?? layout;
                    layout.X = (int)x;
                    layout.Y = (int)y;
                    layout.JieDianMingCheng = nodeName;
                    dao.SetEntity(layout);
                    dao.Save();
                }
                if (count == nodeCount)
                {
                    List<string> kept = nodeIDs.Split(',').Select(s => s.Trim().Trim('\'')).ToList();
                    foreach (int activityID in activities.GetActivityIDInFlow(flowID))
                    {
                        if (!kept.Contains(activities.GetActivityById(activityID).IdInFlow.ToString()))
                            activities.DeleteActivity(activityID);
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                return "节点[" + nodeName + "]" + ex.Message;
            }
        }

        /// <summary>
        /// One line of the designer's line list of the flow, count its place in the list: the
        /// first clears the flow's lines, and each line not marked delete is made anew from stNod
        /// to endNod (node ids in the flow), through the engine's route. "" when done, else why not.
        /// </summary>
        public static string WMUpdateFlowNodeInfo(int flowID, int stNod, int endNod, int count, int delete)
        {
            try
            {
                FlowRoute route = WorkflowModelObjects.CreateFlowRoute(MelveTec.EgovInterface.SysObjects.CreateDbHandler());
                if (count == 1)
                    route.DeleteFlowLines(flowID);
                if (delete != 1)
                {
                    LineStruct line = new LineStruct();
                    line.FlowId = flowID;
                    line.InnerStartNodeID = stNod;
                    line.InnerEndNodeID = endNod;
                    route.CreateLine(line);
                }
                return "";
            }
            catch (Exception ex)
            {
                return "连线[" + stNod + "-" + endNod + "]" + ex.Message;
            }
        }

        /// <summary>
        /// One role of the designer's role list of node nodeID in the flow; iFirstLabel is 0 for
        /// the first of the list, which clears the node's bindings (as 064's WMUpdateFlowUserInfo
        /// does before its list). Unless marked delete, the role named roleName is bound to the
        /// node with the users named in userNames (comma separated) as its default handlers.
        /// 0 when done, 1 when not.
        /// </summary>
        public static int WMUpdateFlowUserBindInfo(int flowID, int nodeID, string roleName, string userNames, int iFirstLabel, int delete)
        {
            try
            {
                IDataBaseHandler handler = MelveTec.EgovInterface.SysObjects.CreateDbHandler();
                MwFlowNode node = WorkflowModelObjects.CreateFlowActivity(handler).GetActivityInFlow(flowID, nodeID);
                if (node == null)
                    return 1;
                FlowActivityPermission permission = WorkflowModelObjects.CreateFlowActivityPermission(handler);
                if (iFirstLabel == 0)
                    permission.DeletePermissionByActivityId(node.ID);
                if (delete == 1)
                    return 0;
                DataTable role = DataBaseHelper.ExecuteDataTable("select 机构ID,名称 from FLOW_GROUPS where 名称=@name", DbPara.New("name", roleName));
                if (role == null || role.Rows.Count == 0)
                    return 1;
                List<string> userIDs = new List<string>();
                foreach (string userName in (userNames ?? "").Split(','))
                    userIDs.Add(Convert.ToString(DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where 名称=@name", DbPara.New("name", userName))));
                MwFlowRolePurview purview = new MwFlowRolePurview();
                purview.ActiveID = node.ID;
                purview.GroupID = Convert.ToInt32(role.Rows[0]["机构ID"]);
                purview.DefaultUnderTakeMan = string.Join(",", userIDs);
                purview.BeiZhu = role.Rows[0]["名称"].ToString();
                permission.SaveData(purview);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }
    }
}
