/*
 * Turns workflow definitions read through a database handler into XmlDocument trees. The
 * constructor builds a FlowDefinition and a FlowActivity from the handler, and every method reads
 * through these or through readers it creates from the same handler. BuildAllWorkFlowTreeXml
 * writes a two-level list of flows grouped by system type. SerializerOneWorkFlow and
 * SerializerAllWorkFlow create a WorkFlowProcesses root and call SerializerWorkflow for each flow
 * id. SerializerWorkflow first appends the process element through FlowToXmlElement.
 * ActivitiesToXmlElement and LineToXmlElement then find that element by its position under the
 * root and add Activities and Transitions to it, so the three calls must run in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
 
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel.Entity;
using ZalraVia.QuickDataBase;
using System.Data;

namespace MelveTec.WorkFlowModel.FlowDesignSerializer
{
    /// <summary>
    /// Only SerializerWorkflow writes into a document it is given and returns that same object. The
    /// other public methods start a fresh XmlDocument on each call.
    /// </summary>
    public class WorkFlowSerializer
    {
        /// <summary>
        /// m_FlowDefinition and m_FlowActivity are made once in the constructor and reused by every
        /// call. FlowActivityEx, the task reader and FlowRoute are instead created anew from
        /// m_handler inside the methods that need them.
        /// </summary>
        private IDataBaseHandler m_handler;
        private FlowDefinition m_FlowDefinition;
        private FlowActivity   m_FlowActivity;


        /// <summary>
        /// The handler is not checked. The same reference is given to both factory calls and kept
        /// for the readers created later.
        /// </summary>
        public WorkFlowSerializer(IDataBaseHandler handler)
        {
            this.m_handler = handler;
            m_FlowDefinition = WorkflowModelObjects.CreateFlowDefinition(handler);
            m_FlowActivity = WorkflowModelObjects.CreateFlowActivity(m_handler);
        }

        /// <summary>
        /// 序列化工作流树的XmlDocument
        /// </summary>
        /// <returns></returns>
        public XmlDocument BuildAllWorkFlowTreeXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The declaration becomes child 0 and the root element becomes child 1 of the
            // document, which is why later code reaches the root through ChildNodes.Item(1).
            XmlNode pNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(pNode);
            XmlElement root = xmlDoc.CreateElement("", XmlDictionary.WorkFlows, "");       
            xmlDoc.AppendChild(root);
            // Both lookups happen once. The id table is then walked once for the single fallback
            // group, or once per system type.
            DataTable fowTable = m_FlowDefinition.GetAllFowIDNameCollection();
            string[] fowSystemTypeArr = m_FlowDefinition.GetAllFlowSystemType();

            // default(int) is 0, so a null or empty type list puts every flow that can be read
            // into one group named 未分类, with no filtering by SuoShuXiTong.
            if (fowSystemTypeArr == null || fowSystemTypeArr.Length == default(int))
            {
                XmlElement element0 = xmlDoc.CreateElement("", XmlDictionary.WorkFlow, "");
                element0.SetAttribute(XmlDictionary.name, "未分类");
                xmlDoc.ChildNodes.Item(1).AppendChild(element0); 

                if (fowTable != null && fowTable.Rows.Count > 0)
                {
                    for (int j = 0; j < fowTable.Rows.Count; j++)
                    {
                        // Only column 0 of each row is read and taken as the flow id. Name and id
                        // in the output come from the template fetched for it, and a row whose id
                        // is null or whose template is not found adds nothing.
                        object fowIdObject = fowTable.Rows[j][0];
                        if (fowIdObject != null)
                        {
                            FLOWCTRLTBL fInfo = m_FlowDefinition.GetFlowTemplateInfo(Convert.ToInt64(fowIdObject));
                            if (fInfo == null) continue;
                            // Flow entries use the same WorkFlow tag as their group node and
                            // differ only by carrying an id attribute next to the name.
                            XmlElement element1 = xmlDoc.CreateElement("", XmlDictionary.WorkFlow, ""); 
                            element1.SetAttribute(XmlDictionary.name, fInfo.LiuChengMingCheng);
                            element1.SetAttribute(XmlDictionary.id, fInfo.LiuChengID.ToString());

                            element0.AppendChild(element1);
                        }
                    }
                }
            }
            else
            {
                // Every system type gets its own group node, and the whole id table is scanned
                // again for each one, so template lookups grow as types times rows: with 3 types
                // and 10 rows, GetFlowTemplateInfo runs 30 times. A flow whose SuoShuXiTong
                // matches no listed type appears in no group, and a type listed twice yields two
                // groups holding the same flows.
                foreach (string systemType in fowSystemTypeArr)
                {
                    XmlElement element0 = xmlDoc.CreateElement("", XmlDictionary.WorkFlow, "");
                    element0.SetAttribute(XmlDictionary.name, systemType); 
                    xmlDoc.ChildNodes.Item(1).AppendChild(element0);
                    if (fowTable != null && fowTable.Rows.Count > 0)
                    {
                        for (int j = 0; j < fowTable.Rows.Count; j++)
                        {
                            object fowIdObject = fowTable.Rows[j][0];
                            if (fowIdObject != null)
                            {
                                FLOWCTRLTBL fInfo = m_FlowDefinition.GetFlowTemplateInfo(Convert.ToInt64(fowIdObject));
                                if (fInfo == null) continue;
                                // string.Equals compares ordinally and case-sensitively. Two nulls
                                // count as equal; a null and a non-null do not.
                                if (!string.Equals(systemType, fInfo.SuoShuXiTong)) continue;
                                XmlElement element1 = xmlDoc.CreateElement("", XmlDictionary.WorkFlow, ""); 
                                element1.SetAttribute(XmlDictionary.name, fInfo.LiuChengMingCheng);
                                element1.SetAttribute(XmlDictionary.id, fInfo.LiuChengID.ToString());
                                element0.AppendChild(element1);
                            }
                        }
                    }
                }
            }
 
            return xmlDoc;
        }

        /// <summary>
        /// 序列化工作流
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        public XmlDocument SerializerOneWorkFlow(long flowId)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode pNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(pNode);
            XmlElement root0 = xmlDoc.CreateElement("", XmlDictionary.WorkFlowProcesses, "");
            // The root carries a fixed Version of 2.
            root0.SetAttribute("Version", "2"); 
            xmlDoc.AppendChild(root0);
            // Index 0 is right because the new root has no children yet. If flowId is not positive
            // or has no template, the document is returned with an empty root.
            SerializerWorkflow(Convert.ToInt64(flowId), xmlDoc, 0);
            return xmlDoc;
        }

        /// <summary>
        /// 序列化所有工作流
        /// </summary>
        /// <returns></returns>
        public XmlDocument SerializerAllWorkFlow()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode pNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(pNode);
            XmlElement root0 = xmlDoc.CreateElement("", XmlDictionary.WorkFlowProcesses, "");
            root0.SetAttribute("Version", "2");
            xmlDoc.AppendChild(root0);
            // The same id table as in BuildAllWorkFlowTreeXml drives this loop, and ids are taken
            // from column 0 without regard to system type.
            DataTable dt = m_FlowDefinition.GetAllFowIDNameCollection();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    object idO = dt.Rows[i][0];
                    // root0.ChildNodes.Count is read before each call, so it equals the position
                    // the next process element will take: after two flows are written the count is
                    // 2, and the third flow lands at index 2. A skipped flow appends nothing, so
                    // later indexes stay aligned.
                    if (idO != null)
                        SerializerWorkflow(Convert.ToInt64(idO), xmlDoc, root0.ChildNodes.Count);
                }
            }
            return xmlDoc;
        }

        /// <summary>
        /// 序列化工作流
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public XmlDocument SerializerWorkflow(long flowId, XmlDocument xmlDoc, int index)
        {
            // A caller passing its own document must supply the declaration as child 0 and the
            // process root as child 1, with index equal to the root's current child count, since
            // the helpers locate the new process element by these positions. Ids of zero or less
            // return the document untouched.
            if (flowId > default(long))
            {
                FLOWCTRLTBL fInfo = m_FlowDefinition.GetFlowTemplateInfo(flowId);
                if (fInfo != null)
                {
                    // FlowToXmlElement must run first because the two following calls look the
                    // process element up by index. Before it is appended, ChildNodes.Item(index)
                    // returns null and the AppendChild call on it throws.
                    xmlDoc = FlowToXmlElement(fInfo, xmlDoc);
                    xmlDoc = ActivitiesToXmlElement(flowId, xmlDoc,index);
                    xmlDoc = LineToXmlElement(flowId, xmlDoc,index); 
                }
            }
            return xmlDoc;
        }

        /// <summary>
        /// Builds the process element with Id, Code, Name and a fixed private access level, and
        /// appends it to the root. It then fills a ProcessHeader with eight text children, followed
        /// by empty FormalParameters, DataFields and Participants sections.
        /// </summary>
        private XmlDocument FlowToXmlElement(FLOWCTRLTBL info, XmlDocument xmlDoc)
        {
            XmlElement element0 = xmlDoc.CreateElement("", XmlDictionary.WorkFlowProcess, "");
            element0.SetAttribute(XmlDictionary.Id, info.LiuChengID.ToString());
            element0.SetAttribute(XmlDictionary.Code, info.LiuChengBianMa.ToString());
            element0.SetAttribute(XmlDictionary.Name, info.LiuChengMingCheng);
            element0.SetAttribute(XmlDictionary.AcessLevel, XmlDictionary.PRIVATE);
            xmlDoc.ChildNodes.Item(1).AppendChild(element0);
            
            XmlElement element1 = xmlDoc.CreateElement("", XmlDictionary.ProcessHeader, "");
            element1.SetAttribute(XmlDictionary.DurationUnit, XmlDictionary.D);
            element0.AppendChild(element1);

            XmlElement element2_0 = xmlDoc.CreateElement("", XmlDictionary.Version, "");
            XmlText node2_0;
            // Null and empty strings are both written as empty text, so each header child holds
            // exactly one text node.
            if (string.IsNullOrEmpty(info.LiuChengBanBen))
                node2_0 = xmlDoc.CreateTextNode("");
            else
                node2_0 = xmlDoc.CreateTextNode(info.LiuChengBanBen);
            element1.AppendChild(element2_0);
            element2_0.AppendChild(node2_0);
            XmlElement element2_1 = xmlDoc.CreateElement("", XmlDictionary.Duration, "");
            // LiuChengShiXian and ChuangJianShiJian are written with the parameterless ToString.
            // Their text therefore follows the default format of each property's type, and neither
            // gets the empty check used for the string fields.
            XmlText node2_1 = xmlDoc.CreateTextNode(info.LiuChengShiXian.ToString());
            element1.AppendChild(element2_1);
            element2_1.AppendChild(node2_1);

            XmlElement element2_2 = xmlDoc.CreateElement("", XmlDictionary.Creator, "");
            XmlText node2_2;
            if (string.IsNullOrEmpty(info.ChuangJianRen))
                node2_2 = xmlDoc.CreateTextNode("");
            else
                node2_2 = xmlDoc.CreateTextNode(info.ChuangJianRen);
            element1.AppendChild(element2_2);
            element2_2.AppendChild(node2_2);

            XmlElement element2_3 = xmlDoc.CreateElement("", XmlDictionary.CreatedDate, "");
            XmlText node2_3 = xmlDoc.CreateTextNode(info.ChuangJianShiJian.ToString());
            element1.AppendChild(element2_3);
            element2_3.AppendChild(node2_3);

            XmlElement element2_4 = xmlDoc.CreateElement("", XmlDictionary.CaseNoPrefix, "");
            XmlText node2_4;
            if (string.IsNullOrEmpty(info.BianHaoQianZhui))
                node2_4 = xmlDoc.CreateTextNode("");
            else
                node2_4 = xmlDoc.CreateTextNode(info.BianHaoQianZhui);
            element1.AppendChild(element2_4);
            element2_4.AppendChild(node2_4);

            XmlElement element2_5 = xmlDoc.CreateElement("", XmlDictionary.Catalog, "");
            XmlText node2_5;
            if (string.IsNullOrEmpty(info.SuoShuXiTong))
                node2_5 = xmlDoc.CreateTextNode("");
            else
                node2_5 = xmlDoc.CreateTextNode(info.SuoShuXiTong);
            element1.AppendChild(element2_5);
            element2_5.AppendChild(node2_5);

            XmlElement element2_6 = xmlDoc.CreateElement("", XmlDictionary.Description, "");
            XmlText node2_6;
            if (string.IsNullOrEmpty(info.LiuChengMiaoShu))
                node2_6 = xmlDoc.CreateTextNode("");
            else
                node2_6 = xmlDoc.CreateTextNode(info.LiuChengMiaoShu);
            element1.AppendChild(element2_6);
            element2_6.AppendChild(node2_6);

            XmlElement element2_7 = xmlDoc.CreateElement("", XmlDictionary.Remark, "");
            XmlText node2_7;
            if (string.IsNullOrEmpty(info.BeiZhu))
                node2_7 = xmlDoc.CreateTextNode("");
            else
                node2_7 = xmlDoc.CreateTextNode(info.BeiZhu);
            element1.AppendChild(element2_7);
            element2_7.AppendChild(node2_7);

            // These three sections are always written empty; nothing in this class fills them.
            XmlElement element3 = xmlDoc.CreateElement("", XmlDictionary.FormalParameters, "");
            element0.AppendChild(element3);
            XmlElement element4 = xmlDoc.CreateElement("", XmlDictionary.DataFields, "");
            element0.AppendChild(element4);
            XmlElement element5 = xmlDoc.CreateElement("", XmlDictionary.Participants, "");
            element0.AppendChild(element5);
            return xmlDoc;
        }

        /// <summary>
        /// 活动序列化成XmlElement
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private XmlDocument ActivitiesToXmlElement(long flowId, XmlDocument xmlDoc,int index)
        {
            // Activities is appended to the process before any activity is read, so a flow without
            // activities still gets an empty Activities element.
            XmlElement element0 = xmlDoc.CreateElement("", XmlDictionary.Activities, "");
            xmlDoc.ChildNodes.Item(1).ChildNodes.Item(index).AppendChild(element0);

            // In the default unchecked context the (int) cast keeps only the low 32 bits of
            // flowId, so only ids up to int.MaxValue pass unchanged.
            Hashtable activityTable = m_FlowActivity.GetActivityIdNameHash((int)flowId);
            if (activityTable != null && activityTable.Count > 0)
            {
                FlowActivityEx fEx = new FlowActivityEx(m_handler);
                // Hashtable enumeration has no set order, so Activity elements are not guaranteed
                // to follow id or insertion order. Each key is unboxed to int, and keys of zero or
                // less are skipped.
                foreach (int activityId in activityTable.Keys)
                {
                    if (activityId > 0)
                    {
                        // The node supplies ids, name and flags, while fRna from FlowActivityEx
                        // supplies the icon bytes and the X and Y position. An activity whose node
                        // is not found is left out.
                        MwFlowNode fNInfo = m_FlowActivity.GetActivityById(activityId);
                        MwFlowTempRNA fRna = fEx.GetFlowTempRNAInfo(activityId);
                        if (fNInfo != null)
                        {
                            XmlElement childElement = ActivityToXmlElement(fNInfo, fRna, xmlDoc);
                            element0.AppendChild(childElement);
                            // The Implementation element listing the activity's tasks is added
                            // after the activity's own children, so it becomes the last child.
                            XmlElement taskElement = taskToXmlElement(activityId, xmlDoc);
                            childElement.AppendChild(taskElement);
                        }
                    }
                }
            }
            return xmlDoc;
        }

        /// <summary>
        /// 活动序列化成XmlElement
        /// </summary>
        /// <param name="info"></param>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private static XmlElement ActivityToXmlElement(MwFlowNode info, MwFlowTempRNA fRna, XmlDocument xmlDoc)
        {
            // Writes Id from ID and TopologyId from IdInFlow, then an empty Description, an Icon,
            // an empty Performer and sixteen ExtendedAttribute name and value pairs. Several XML
            // names differ from their source: WarningTimeLimit comes from WakeTime, CheckFinish
            // from UnionFlag, CheckSync from CheckFrontNodeDone, AllowAppend from CanReturnToWin,
            // RoleFilterDepth from RoleFilterDeep and RoleFilterReference from
            // ReferActiveActivity.
            XmlElement element0 = xmlDoc.CreateElement("", XmlDictionary.Activity, "");
            element0.SetAttribute(XmlDictionary.Id, info.ID.ToString());
            element0.SetAttribute(XmlDictionary.TopologyId, info.IdInFlow.ToString());
            element0.SetAttribute(XmlDictionary.Name, info.Name.ToString());

            XmlElement element00 = xmlDoc.CreateElement("", XmlDictionary.Description, "");
            element0.AppendChild(element00);

            XmlElement child0 = xmlDoc.CreateElement("", XmlDictionary.Icon, "");
    
            byte[] nodeImg = fRna.NormalImgBinary;
            string nodeImgStr = "";
            // Image bytes are Base64-encoded at three bytes to four characters, so {1, 2, 3}
            // becomes AQID. A null or empty array leaves the Icon text empty.
            if (!(nodeImg == null || nodeImg.Length <= 0))
                nodeImgStr = Convert.ToBase64String(nodeImg);

            XmlText text0 = xmlDoc.CreateTextNode(nodeImgStr);
            child0.AppendChild(text0);
            element0.AppendChild(child0);
            XmlElement element1 = xmlDoc.CreateElement("", XmlDictionary.Performer, "");
            element0.AppendChild(element1);
            XmlElement element2 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttributes, "");
            element0.AppendChild(element2);

            XmlElement element2_0 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_0.SetAttribute(XmlDictionary.Name, XmlDictionary.xpos);
            element2_0.SetAttribute(XmlDictionary.Value, fRna.X.ToString());
            element2.AppendChild(element2_0);

            XmlElement element2_1 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_1.SetAttribute(XmlDictionary.Name, XmlDictionary.ypos);
            element2_1.SetAttribute(XmlDictionary.Value, fRna.Y.ToString());
            element2.AppendChild(element2_1);

            XmlElement element2_2 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");

            element2_2.SetAttribute(XmlDictionary.Name, XmlDictionary.ActivityType);
            element2_2.SetAttribute(XmlDictionary.Value, info.NodeType.ToString());
            element2.AppendChild(element2_2);

            XmlElement element2_3 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_3.SetAttribute(XmlDictionary.Name, XmlDictionary.Subflow);
            element2_3.SetAttribute(XmlDictionary.Value, info.SubFlowID.ToString());
            element2.AppendChild(element2_3);

            XmlElement element2_4 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_4.SetAttribute(XmlDictionary.Name, XmlDictionary.TimeLimit);
            element2_4.SetAttribute(XmlDictionary.Value, info.TimeLimit.ToString());
            element2.AppendChild(element2_4);

            XmlElement element2_5 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_5.SetAttribute(XmlDictionary.Name, XmlDictionary.WarningTimeLimit);
            element2_5.SetAttribute(XmlDictionary.Value, info.WakeTime.ToString());
            element2.AppendChild(element2_5);

            XmlElement element2_6 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_6.SetAttribute(XmlDictionary.Name, XmlDictionary.UseTimeLimit);
            
            // Boolean flags are written as 1 or 0, while the other values use their own ToString.
            element2_6.SetAttribute(XmlDictionary.Value, info.CalculateTime ? "1" :"0");
            element2.AppendChild(element2_6);

            XmlElement element2_7 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_7.SetAttribute(XmlDictionary.Name, XmlDictionary.CooperateFlag);
            element2_7.SetAttribute(XmlDictionary.Value, info.CooperateFlag.ToString());
            element2.AppendChild(element2_7);

            XmlElement element2_8 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_8.SetAttribute(XmlDictionary.Name, XmlDictionary.CheckFinish);
            element2_8.SetAttribute(XmlDictionary.Value, info.UnionFlag.ToString());
            element2.AppendChild(element2_8);

            XmlElement element2_9 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_9.SetAttribute(XmlDictionary.Name, XmlDictionary.CheckSync);
            element2_9.SetAttribute(XmlDictionary.Value, info.CheckFrontNodeDone ? "1" : "0");
            element2.AppendChild(element2_9);

            XmlElement element2_10 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_10.SetAttribute(XmlDictionary.Name, XmlDictionary.AllowBack);
            // AllowBack is always written as 1 without reading the node, and RoleFilterType below
            // is likewise fixed at 1.
            element2_10.SetAttribute(XmlDictionary.Value, "1");
            element2.AppendChild(element2_10);

            XmlElement element2_11 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_11.SetAttribute(XmlDictionary.Name, XmlDictionary.AllowAppend);
            element2_11.SetAttribute(XmlDictionary.Value, info.CanReturnToWin? "1" :"0");
            element2.AppendChild(element2_11);

            XmlElement element2_12 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_12.SetAttribute(XmlDictionary.Name, XmlDictionary.RoleFilterType);
            element2_12.SetAttribute(XmlDictionary.Value, "1");
            element2.AppendChild(element2_12);

            XmlElement element2_13 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_13.SetAttribute(XmlDictionary.Name, XmlDictionary.RoleFilterDepth);
            element2_13.SetAttribute(XmlDictionary.Value, info.RoleFilterDeep.ToString());
            element2.AppendChild(element2_13);

            XmlElement element2_14 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_14.SetAttribute(XmlDictionary.Name, XmlDictionary.RoleFilterReference);
            element2_14.SetAttribute(XmlDictionary.Value, info.ReferActiveActivity.ToString()); 
            element2.AppendChild(element2_14);

            XmlElement element2_15 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
            element2_15.SetAttribute(XmlDictionary.Name, XmlDictionary.Remark);
            element2_15.SetAttribute(XmlDictionary.Value, info.Remark);
            element2.AppendChild(element2_15);

            return element0;
        }

        /// <summary>
        /// Builds one Implementation element per call, with one Task child per task read for the
        /// activity, and returns it empty when there are none. A new task reader is created from
        /// m_handler on every call, so each activity costs one such creation and one lookup.
        /// </summary>
        private XmlElement taskToXmlElement(long activityId,XmlDocument xmlDoc)
        {
            XmlElement element0 = xmlDoc.CreateElement("", XmlDictionary.Implementation, "");
            MwFlowFunCodeLib[] tasks = WorkflowModelObjects.CreateFlowActivityTask(m_handler).GetTaskByActivityId(activityId);
            if (tasks != null && tasks.Length > 0)
            {
                foreach (MwFlowFunCodeLib task in tasks)
                {

                    // Task Id comes from EventCode and Type is always the APPLICATION value. Its
                    // ActualParameters hold TaskName, TaskURL, ViewName and Remark in that order.
                    XmlElement card0 = xmlDoc.CreateElement("", XmlDictionary.Task, "");
                    card0.SetAttribute(XmlDictionary.Id, task.EventCode.ToString());
                    card0.SetAttribute(XmlDictionary.Type, XmlDictionary.APPLICATION);
                    XmlElement card1 = xmlDoc.CreateElement("", XmlDictionary.ActualParameters, "");
                    //name
                    XmlElement card1_0 = xmlDoc.CreateElement("", XmlDictionary.ActualParameter, "");
                    card1_0.SetAttribute(XmlDictionary.Name, XmlDictionary.TaskName);
                    XmlText card1_0Node;
                    // Null and empty EventName and Url are both written as empty text.
                    if (string.IsNullOrEmpty(task.EventName))
                        card1_0Node = xmlDoc.CreateTextNode("");
                    else
                        card1_0Node = xmlDoc.CreateTextNode(task.EventName);
                    card1_0.AppendChild(card1_0Node);
                    card1.AppendChild(card1_0);

                    //url
                    XmlElement card1_1 = xmlDoc.CreateElement("", XmlDictionary.ActualParameter, "");
                    card1_1.SetAttribute(XmlDictionary.Name, XmlDictionary.TaskURL);
                    XmlText card1_1Node;
                    if (string.IsNullOrEmpty(task.Url))
                        card1_1Node = xmlDoc.CreateTextNode("");
                    else
                        card1_1Node = xmlDoc.CreateTextNode(task.Url);
                    card1_1.AppendChild(card1_1Node);
                    card1.AppendChild(card1_1);

                    //viewname无
                    XmlElement card1_2 = xmlDoc.CreateElement("", XmlDictionary.ActualParameter, "");
                    card1_2.SetAttribute(XmlDictionary.Name, XmlDictionary.ViewName);
                    XmlText card1_2Node = xmlDoc.CreateTextNode("");
                    card1_1.AppendChild(card1_2Node);
                    card1.AppendChild(card1_2);

                    //remark
                    XmlElement card1_3 = xmlDoc.CreateElement("", XmlDictionary.ActualParameter, "");
                    card1_3.SetAttribute(XmlDictionary.Name, XmlDictionary.Remark);
                    XmlText card1_3Node = xmlDoc.CreateTextNode("");
                    card1_3.AppendChild(card1_3Node);
                    card1.AppendChild(card1_3);

                    card0.AppendChild(card1);
                    element0.AppendChild(card0);
                    

                }
            }
            return element0;
        }

        /// <summary>
        /// 线序列化
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private XmlDocument LineToXmlElement(long flowId, XmlDocument xmlDoc, int index)
        { 
            // A new FlowRoute is created per flow. The Transitions element is attached to the
            // process at index before any lines are read, so a flow without lines still gets an
            // empty Transitions.
            FlowRoute fRoute = WorkflowModelObjects.CreateFlowRoute(m_handler);
            XmlElement element0 = xmlDoc.CreateElement("", XmlDictionary.Transitions, "");
            xmlDoc.ChildNodes.Item(1).ChildNodes.Item(index).AppendChild(element0);

            List<LineStruct> lines = fRoute.GetLinesInFlow(flowId);
            if (lines != null && lines.Count > 0)
            {
                foreach (LineStruct line in lines)
                {
                    // Id and TopologyId both take LineID, so the two attributes always carry the
                    // same value.
                    XmlElement childElement = xmlDoc.CreateElement("", XmlDictionary.Transition, "");
                    childElement.SetAttribute(XmlDictionary.Id, Convert.ToString(line.LineID));
                    childElement.SetAttribute(XmlDictionary.TopologyId, Convert.ToString(line.LineID));
                    element0.AppendChild(childElement);

                    //from 和 to
                    if (line.InnerStartNodeID > 0)
                        childElement.SetAttribute(XmlDictionary.From, Convert.ToString(line.InnerStartNodeID));
                    else
                        childElement.SetAttribute(XmlDictionary.From, "");

                    // As with From above, To is the inner node id when positive and an empty
                    // string otherwise, so an end id of 0 yields an empty To attribute.
                    if (line.InnerEndNodeID > 0)
                        childElement.SetAttribute(XmlDictionary.To, Convert.ToString(line.InnerEndNodeID));
                    else
                        childElement.SetAttribute(XmlDictionary.To, "");

                    // ExtendedAttributes holds six entries in fixed order. Path and Expression are
                    // always empty, RuleId and GroupId are set only when positive, and DrawBack
                    // and Remark come last.
                    XmlElement element = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttributes, "");
                    childElement.AppendChild(element);
                    //连线路径[]
                    XmlElement element0_0 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
                    element0_0.SetAttribute(XmlDictionary.Name, XmlDictionary.Path); 
                    element0_0.SetAttribute(XmlDictionary.Value, "");
                    element.AppendChild(element0_0);
                    XmlElement element1 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
                    element1.SetAttribute(XmlDictionary.Name, XmlDictionary.RuleId);
                    // A RuleID of zero or less is written as an empty value rather than the
                    // number, so 0 and -1 both become empty.
                    if (line.RuleID > 0)
                        element1.SetAttribute(XmlDictionary.Value, Convert.ToString(line.RuleID)); //路由规则关系
                    else
                        element1.SetAttribute(XmlDictionary.Value, "");
                    element.AppendChild(element1);
                    XmlElement element2 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
                    element2.SetAttribute(XmlDictionary.Name, XmlDictionary.GroupId);
                    if (line.Group > 0)
                        element2.SetAttribute(XmlDictionary.Value, Convert.ToString(line.Group));
                    else
                        element2.SetAttribute(XmlDictionary.Value, "");
                    element.AppendChild(element2);

                    XmlElement element3 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
                    element3.SetAttribute(XmlDictionary.Name, XmlDictionary.DrawBack);
                    if (line.Group > 0)
                        element3.SetAttribute(XmlDictionary.Value, Convert.ToString(line.BackFlag));
                    else
                        element3.SetAttribute(XmlDictionary.Value, "");
                    element.AppendChild(element3);

                    //动态条件表达式
                    XmlElement element4 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
                    element4.SetAttribute(XmlDictionary.Name, XmlDictionary.Expression);
                    element4.SetAttribute(XmlDictionary.Value, "");
                    element.AppendChild(element4);

                    XmlElement element5 = xmlDoc.CreateElement("", XmlDictionary.ExtendedAttribute, "");
                    element5.SetAttribute(XmlDictionary.Name, XmlDictionary.Remark);
                    // Null and empty remarks are both written as an empty value.
                    if (string.IsNullOrEmpty(line.Remark))
                        element5.SetAttribute(XmlDictionary.Value, "");
                    else
                        element5.SetAttribute(XmlDictionary.Value, line.Remark);
                    element.AppendChild(element5);

                }
            }
            return xmlDoc;
        }
    }
}
