/*
 * Turns a workflow design held in XML into database records, either inserting a new flow with its
 * activities and transitions or updating an existing one in place. SaveOrUpdateWorkFlowByXml walks
 * every process element and hands each one to LoadWorkFlow. LoadWorkFlow chooses create or update
 * by looking up the element's id attribute, then runs that path inside its own DbTransactionScope.
 * The create path stores the flow header first, then activities, then transitions, all keyed by
 * the new flow ID. The update path snapshots the flow's current activity and line IDs, rewrites or
 * adds what the XML holds, and then deletes stored items whose IDs the XML no longer lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;

using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel.Entity;

namespace MelveTec.WorkFlowModel.FlowDesignSerializer
{
    /// <summary>
    /// 工作流反序列化
    /// </summary>
    public class WorkFlowDeserializer
    {
        /// <summary>
        /// Handler passed to every DAO and helper object created here, and used to open the
        /// transaction scope in LoadWorkFlow.
        /// </summary>
        private IDataBaseHandler m_handler = null;
        /// <summary>
        /// Used only to look up an existing flow definition by the XML id.
        /// </summary>
        private FlowDefinition m_FlowDefinition = null;
        /// <summary>
        /// Reads activity IDs for the deletion snapshot, fetches activities by ID, saves updated
        /// ones and deletes removed ones.
        /// </summary>
        private FlowActivity m_FlowActivity = null;
        /// <summary>
        /// Reads and creates transition lines, and deletes those the XML no longer lists.
        /// </summary>
        private FlowRoute m_FlowRoute = null;

        public WorkFlowDeserializer(IDataBaseHandler handler)
        {
            m_handler = handler;
            // All three helpers are built from the same handler as the field above.
            m_FlowDefinition = WorkflowModelObjects.CreateFlowDefinition(handler);
            m_FlowActivity = WorkflowModelObjects.CreateFlowActivity(handler);
            m_FlowRoute = WorkflowModelObjects.CreateFlowRoute(m_handler);
        }

        /// <summary>
        /// 通过XML保存或更新流程
        /// </summary>
        /// <param name="xmlDoc">XML文档对象</param>
        /// <param name="isCreate">是否是创建，当xml节点中包含流程ID属性并与数据库中流程信息冲突会用到</param>
        /// <returns>refreshGroupIds刷新问题分组使用</returns>
        public List<string> SaveOrUpdateWorkFlowByXml(XmlDocument xmlDoc, bool isCreate)
        {
            //为了刷新问题分组
            List<string> refreshGroupIds = new List<string>();
            // Process elements are selected by a relative path from the document node, so they
            // must sit under the root element named by WorkFlowProcesses; if none are found the
            // result list is empty.
            XmlNodeList processes = xmlDoc.SelectNodes(XmlDictionary.WorkFlowProcesses + "/" + XmlDictionary.WorkFlowProcess);
            for (int i = 0; i < processes.Count; i++)
            {
                // Each process is saved in its own transaction inside LoadWorkFlow, so a failure
                // on a later process does not undo earlier ones that already completed.
                string groupId = LoadWorkFlow(processes[i], isCreate);
                // An empty ID means creation produced no flow ID; the exception stops the loop and
                // the IDs gathered so far are not returned.
                if (string.IsNullOrEmpty(groupId))
                {
                    throw new Exception("流程保存失败!");
                }
                // For an update this is the id attribute from the XML; for a create it is the
                // newly stored LiuChengID.
                refreshGroupIds.Add(groupId);
            }
            return refreshGroupIds;
        }

        /// <summary>
        /// 载入一个流程
        /// </summary>
        /// <param name="flowElement">流程节点</param>
        /// <param name="isCreate">是否是创建，当xml节点中包含流程ID属性并与数据库中流程信息冲突时会用到</param>
        private string LoadWorkFlow(XmlNode flowElement, bool isCreate)
        {
            // Stays empty only when the element has no id and creation returns no ID.
            string groupId = "";
            //通过xml节点中的id属性判读流程原来是否存在
            FLOWCTRLTBL temInfo = null;
            // The create/update choice rests only on the id attribute and the database lookup. No
            // id means create, an id that finds a stored flow with a positive LiuChengID means
            // update, and an id that finds nothing means create.
            if (flowElement.Attributes[XmlDictionary.Id] == null)
            {
                //xml没有定义id说明应该是新建工作流
                isCreate = true;
            }
            else
            {
                groupId = flowElement.Attributes[XmlDictionary.Id].Value;
                // The id must be numeric text, or Convert.ToInt64 throws.
                temInfo = m_FlowDefinition.GetFlowTemplateInfo(Convert.ToInt64(groupId));
                if (temInfo != null && temInfo.LiuChengID > 0)
                {
                    //数据库里有相应ID的流程定义说明是保存
                    isCreate = false;
                }
                else
                {
                    //xml有定义id，但是流程不存在说明应该是新建工作流
                    isCreate = true;
                }
            }
            // Complete is reached only when the create or update returns without throwing; an
            // exception leaves the using block without it.
            using (DbTransactionScope scope = new DbTransactionScope(m_handler))
            {
                if (isCreate)
                {
                    // On create the returned ID replaces any id read from the XML, so the caller
                    // gets the ID actually stored.
                    groupId = CreateWorkFlow(flowElement);
                }
                else
                {
                    //进行数据库更新操作
                    UpdateWorkFlow(flowElement, temInfo);
                }
                scope.Complete();
            }
            // For example, an element with id "42" that matches a stored flow returns "42", while
            // one with no id returns the LiuChengID the insert produced.
            return groupId;
        }

        /// <summary>
        ///  创建新的XML
        /// </summary>
        private string CreateWorkFlow(XmlNode flowElement)
        {
            //创建流程对象
            string flowId = CreateFlowByXml(flowElement);
            //创建活动对象
            CreateFlowActivitiesByXml(flowElement, flowId);
            //创建环节
            CreateFlowLinesByXml(flowElement, flowId);
            // flowId is the LiuChengID string from CreateFlowByXml, and the activity and line rows
            // above were keyed by it, which is why the header row is stored first.
            return flowId;
        }

        /// <summary>
        /// 创建流程对象
        /// </summary>
        /// <param name="flowElement">xml文档中的流程节点</param>
        /// <returns>LiuChengID</returns>
        private string CreateFlowByXml(XmlNode flowElement)
        {
            // Every field starts empty, so a missing ProcessHeader leaves them empty rather than
            // null.
            string name = "", code = "", version = "", duration = "", creator = "", createdDate = "", caseNoPrefix = "", catalog = "", description = "", remark = "";

            // The Name and Code attributes must both exist; indexing a missing attribute gives
            // null, and reading Value then throws.
            name = flowElement.Attributes[XmlDictionary.Name].Value;
            code = flowElement.Attributes[XmlDictionary.Code].Value;

            // Only the first ProcessHeader is read. When it is present, each of its eight child
            // elements must exist, because every lookup takes index 0 of its result.
            XmlNodeList headerList = flowElement.SelectNodes(XmlDictionary.ProcessHeader);
            if (headerList != null && headerList.Count > 0)
            {
                version = headerList[0].SelectNodes(XmlDictionary.Version)[0].InnerText;
                duration = headerList[0].SelectNodes(XmlDictionary.Duration)[0].InnerText;
                creator = headerList[0].SelectNodes(XmlDictionary.Creator)[0].InnerText;
                createdDate = headerList[0].SelectNodes(XmlDictionary.CreatedDate)[0].InnerText;
                caseNoPrefix = headerList[0].SelectNodes(XmlDictionary.CaseNoPrefix)[0].InnerText;
                catalog = headerList[0].SelectNodes(XmlDictionary.Catalog)[0].InnerText;
                description = headerList[0].SelectNodes(XmlDictionary.Description)[0].InnerText;
                remark = headerList[0].SelectNodes(XmlDictionary.Remark)[0].InnerText;
            }
            FLOWCTRLTBL info = new FLOWCTRLTBL();
            // The code is cut down so it fits Int32. Only the last 10 digits are kept, and the
            // leading digit is dropped when the 10-digit value is above 2147483647. For example,
            // "20230512345678" becomes "0512345678", which
            // is 512345678, and "4123456789" becomes "123456789". Codes shorter than 10 characters
            // are parsed as they are.
            if (code.Length >= 10)
            {
                code = code.Substring(code.Length - 10);
                if (Convert.ToInt64(code) > int.MaxValue)
                {
                    code = code.Substring(1);
                }
            }
            // Codes under 10 characters go straight to Convert.ToInt32, so they must be digits
            // within Int32 range.
            info.LiuChengBianMa = Convert.ToInt32(code);
            info.LiuChengMingCheng = name;
            info.LiuChengBanBen = version;
            // Duration has no fallback, so a missing header or empty duration text makes this
            // conversion throw.
            info.LiuChengShiXian = Convert.ToDouble(duration);
            info.ChuangJianRen = creator;
            DateTime tempDate = DateTime.Now;
            // A created date that does not parse falls back to the current time instead of
            // failing.
            if (!DateTime.TryParse(createdDate, out tempDate)) tempDate = DateTime.Now;
            info.ChuangJianShiJian = tempDate;
            info.BianHaoQianZhui = caseNoPrefix;
            // An empty catalog is stored as the default category text; the update path has no such
            // fallback.
            if (string.IsNullOrEmpty(catalog)) catalog = "未分类";
            info.SuoShuXiTong = catalog;
            info.LiuChengMiaoShu = description;
            info.BeiZhu = remark;
            // The DAO writes info, and LiuChengID is read back from the same object afterwards.
            DAO4FLOWCTRLTBL dao = new DAO4FLOWCTRLTBL(info, m_handler);
            dao.Save();
            // A LiuChengID still 0 after Save is reported as an empty string, which
            // SaveOrUpdateWorkFlowByXml treats as failure.
            if (info.LiuChengID == 0) return ""; else return info.LiuChengID.ToString();
        }

        /// <summary>
        /// 创建所有活动节点
        /// </summary>
        /// <param name="flowElement">xml文档中的流程节点</param>
        /// <param name="flowId">流程ID</param>
        private void CreateFlowActivitiesByXml(XmlNode flowElement, string flowId)
        {
            // The Activities container is checked first, then its Activity children; a flow
            // without either stores no activities.
            XmlNodeList activityListElement = flowElement.SelectNodes(XmlDictionary.Activities);
            if (activityListElement != null && activityListElement.Count > 0)
            {
                XmlNodeList activityList = flowElement.SelectNodes(XmlDictionary.Activities + "/" + XmlDictionary.Activity);
                if (activityList != null && activityList.Count > 0)
                {
                    // Activities are stored in XML document order.
                    foreach (XmlNode activityElement in activityList)
                    {
                        string activityID = "";
                        activityID = CreateOneFlowActivityByXml(activityElement, flowId);
                    }
                }
            }
        }

        /// <summary>
        /// 创建一个活动节点
        /// </summary>
        /// <param name="activityElement">xml文档中的活动节点</param>
        /// <param name="flowId">流程ID</param>
        private string CreateOneFlowActivityByXml(XmlNode activityElement, string flowId)
        {
            // All values start as empty strings, and the defaults below apply to any that the XML
            // leaves out or leaves empty.
            string topologyId = "", name = "", iconBase64Str = "", xpos = "", ypos = "", activityType = "", subflow = "", timeLimit = "", warningTimeLimit = "", useTimeLimit = "", cooperateFlag = "", checkFinish = "", checkSync = "",
                allowBack = "", allowAppend = "", roleFilterType = "", roleFilterDepth = "", roleFilterReference = "", remark = "";

            // The TopologyId and Name attributes must be present, because Value is read straight
            // from the indexer.
            topologyId = activityElement.Attributes[XmlDictionary.TopologyId].Value;
            name = activityElement.Attributes[XmlDictionary.Name].Value;

            // Only the first Icon element is used, and its text is taken as Base64 image data.
            XmlNodeList iconList = activityElement.SelectNodes(XmlDictionary.Icon);
            if (iconList != null && iconList.Count > 0)
            {
                iconBase64Str = iconList[0].InnerText;
            }

            // Only the first ExtendedAttributes block is read.
            XmlNodeList extendedAttributesList = activityElement.SelectNodes(XmlDictionary.ExtendedAttributes);
            if (extendedAttributesList != null && extendedAttributesList.Count > 0)
            {
                XmlNodeList extendedAttributeList = extendedAttributesList[0].SelectNodes(XmlDictionary.ExtendedAttribute);
                if (extendedAttributeList != null && extendedAttributeList.Count > 0)
                {
                    foreach (XmlNode extendedAttribute in extendedAttributeList)
                    {
                        // Every ExtendedAttribute needs both a Name and a Value attribute.
                        string attriName = extendedAttribute.Attributes[XmlDictionary.Name].Value;
                        string attriValue = extendedAttribute.Attributes[XmlDictionary.Value].Value;
                        // Names match case-sensitively; unknown names are ignored, and a repeated
                        // name keeps the last value.
                        if ("xpos".Equals(attriName))
                        {
                            xpos = attriValue;
                        }
                        else if ("ypos".Equals(attriName))
                        {
                            ypos = attriValue;
                        }
                        else if ("ActivityType".Equals(attriName))
                        {
                            activityType = attriValue;
                        }
                        else if ("Subflow".Equals(attriName))
                        {
                            subflow = attriValue;
                        }
                        else if ("TimeLimit".Equals(attriName))
                        {
                            timeLimit = attriValue;
                        }
                        else if ("WarningTimeLimit".Equals(attriName))
                        {
                            warningTimeLimit = attriValue;
                        }
                        else if ("UseTimeLimit".Equals(attriName))
                        {
                            useTimeLimit = attriValue;
                        }
                        else if ("CooperateFlag".Equals(attriName))
                        {
                            cooperateFlag = attriValue;
                        }
                        else if ("CheckFinish".Equals(attriName))
                        {
                            checkFinish = attriValue;
                        }
                        else if ("CheckSync".Equals(attriName))
                        {
                            checkSync = attriValue;
                        }
                        else if ("AllowBack".Equals(attriName))
                        {
                            allowBack = attriValue;
                        }
                        else if ("AllowAppend".Equals(attriName))
                        {
                            allowAppend = attriValue;
                        }
                        else if ("RoleFilterType".Equals(attriName))
                        {
                            roleFilterType = attriValue;
                        }
                        else if ("RoleFilterDepth".Equals(attriName))
                        {
                            roleFilterDepth = attriValue;
                        }
                        else if ("RoleFilterReference".Equals(attriName))
                        {
                            roleFilterReference = attriValue;
                        }
                        else if ("Remark".Equals(attriName))
                        {
                            remark = attriValue;
                        }
                    }
                }
            }
            //对于流程不确定是否允许为空的字段进行填充对应的默认值
            FLOWNODE node = new FLOWNODE();
            // Each empty value gets a fixed default before conversion. For example, a missing
            // CooperateFlag becomes "1" and is stored as 1, while a missing TimeLimit is stored as
            // 0.0.
            if (string.IsNullOrEmpty(timeLimit)) timeLimit = "0.00"; node.BanLiShiXian = Convert.ToDouble(timeLimit);
            if (string.IsNullOrEmpty(cooperateFlag)) cooperateFlag = "1"; node.BenJieDianXieBanBiaoZhi = Convert.ToInt32(cooperateFlag);
            if (string.IsNullOrEmpty(checkFinish)) checkFinish = "1"; node.LianHeBiaoZhi = Convert.ToInt32(checkFinish);
            if (string.IsNullOrEmpty(checkSync)) checkSync = "1"; node.ShiFouJianChaQianMianZaiBan = Convert.ToInt32(checkSync);
            if (string.IsNullOrEmpty(allowAppend)) allowAppend = "1"; node.BuZhengGongNeng = Convert.ToInt32(allowAppend);
            if (string.IsNullOrEmpty(roleFilterReference)) roleFilterReference = "0"; node.CanZhaoHuoDong = Convert.ToInt32(roleFilterReference);
            if (string.IsNullOrEmpty(roleFilterDepth)) roleFilterDepth = "0"; node.JiaoSeGuoLvShenDu = Convert.ToInt32(roleFilterDepth);
            if (string.IsNullOrEmpty(roleFilterType)) roleFilterType = "0"; node.LeiXing = Convert.ToInt32(roleFilterType);
            // topologyId was read from a required attribute, so it falls back to "1" only when
            // that attribute is present but empty.
            if (string.IsNullOrEmpty(topologyId)) topologyId = "1"; node.JieDianID = Convert.ToInt32(topologyId);
            if (string.IsNullOrEmpty(activityType)) activityType = "0"; node.JieDianLeiXing = Convert.ToInt32(activityType);
            if (string.IsNullOrEmpty(name)) name = "活动1"; node.JieDianMingCheng = name;
            if (string.IsNullOrEmpty(useTimeLimit)) useTimeLimit = "1"; node.JiSuanShiXian = Convert.ToInt32(useTimeLimit);
            // flowId must be an integer string; the same conversion happens again for the layout
            // row below.
            node.LiuChengID = Convert.ToInt32(flowId);
            if (string.IsNullOrEmpty(warningTimeLimit)) warningTimeLimit = "0.000000"; node.XianShiTiXing = warningTimeLimit;
            // The topology ID serves as both the node ID and the sequence number, so an activity
            // with TopologyId "7" gets JieDianID 7 and XuHao 7.
            node.XuHao = Convert.ToInt32(topologyId);
            if (string.IsNullOrEmpty(subflow)) subflow = "0"; node.ZiLiuChengID = Convert.ToInt32(subflow);
            node.BeiZhu = remark;
            // The node row is saved before the layout row, and HuoDongID is read from node after
            // this save.
            DAO4FLOWNODE dao = new DAO4FLOWNODE(node, m_handler);
            dao.Save();

            // A second row holds the drawing data for the same node, linked by the flow ID and the
            // topology node ID.
            FLOWTEMPRNA modelInfo = new FLOWTEMPRNA();
            modelInfo.ZhengChangTuXiang = "";
            // Without icon text the image bytes are left unset; with icon text, invalid Base64
            // throws FormatException.
            if (!string.IsNullOrEmpty(iconBase64Str)) modelInfo.ZhengChangTuXiangYuan = Convert.FromBase64String(iconBase64Str);
            modelInfo.LiuChengID = Convert.ToInt32(flowId);
            modelInfo.JieDianID = Convert.ToInt32(topologyId);
            // xpos and ypos have no defaults, so both must be given as integer strings. Decimal
            // text like "12.5" fails here, while the update path parses positions as doubles.
            modelInfo.X = Convert.ToInt32(xpos);
            modelInfo.Y = Convert.ToInt32(ypos);
            modelInfo.JieDianMingCheng = name;
            DAO4FLOWTEMPRNA modelDAO = new DAO4FLOWTEMPRNA(modelInfo, m_handler);
            modelDAO.Save();
            // Returns HuoDongID as read from node after Save.
            return node.HuoDongID.ToString();
        }

        /// <summary>
        /// 创建环节
        /// </summary>
        /// <param name="flowElement">XML文档中的流程节点</param>
        /// <param name="flowId">流程ID</param>
        private void CreateFlowLinesByXml(XmlNode flowElement, string flowId)
        {
            // Transitions are found as Transition children under the Transitions element; with
            // none, no lines are created.
            XmlNodeList lineListElement = flowElement.SelectNodes(XmlDictionary.Transitions + "/" + XmlDictionary.Transition);
            if (lineListElement != null && lineListElement.Count > 0)
            {
                foreach (XmlNode lineElement in lineListElement)
                {
                    // Each transition goes through the single-line creator, which the update path
                    // also uses for new lines.
                    createOneFlowLineByXml(lineElement, flowId);
                }
            }
        }

        /// <summary>
        /// 创建一个环节
        /// </summary>
        /// <param name="lineElement">XML文档中的转移节点</param>
        /// <param name="flowId">流程ID</param>
        private void createOneFlowLineByXml(XmlNode lineElement, string flowId)
        {
            //获得起始结束点
            string fromId = "", toId = "", ruleId = "", groupId = "", drawBack = "", expression = "", remark = "";
            // The From and To attributes must exist; To may be empty text, but From must hold an
            // integer.
            fromId = lineElement.Attributes[XmlDictionary.From].Value;
            toId = lineElement.Attributes[XmlDictionary.To].Value;
            // Extended attributes are read from every ExtendedAttributes block, not just the
            // first, because the path selects all matching children.
            XmlNodeList attriList = lineElement.SelectNodes(XmlDictionary.ExtendedAttributes + "/" + XmlDictionary.ExtendedAttribute);
            if (attriList != null && attriList.Count > 0)
            {
                foreach (XmlNode attri in attriList)
                {
                    string attriName = attri.Attributes[XmlDictionary.Name].Value;
                    string attriValue = attri.Attributes[XmlDictionary.Value].Value;
                    // Matching is case-sensitive, and a repeated name keeps the last value.
                    if ("RuleId".Equals(attriName))
                    {
                        ruleId = attriValue;
                    }
                    else if ("GroupId".Equals(attriName))
                    {
                        groupId = attriValue;
                    }
                    else if ("DrawBack".Equals(attriName))
                    {
                        drawBack = attriValue;
                    }
                    else if ("Expression".Equals(attriName))
                    {
                        expression = attriValue;
                    }
                    else if ("Remark".Equals(attriName))
                    {
                        remark = attriValue;
                    }
                }
            }
            LineStruct entity = new LineStruct();
            entity.FlowId = Convert.ToInt32(flowId);
            entity.InnerStartNodeID = Convert.ToInt32(fromId);
            // An empty To becomes end node 0, and empty group, rule or draw-back values also
            // become 0.
            entity.InnerEndNodeID = string.IsNullOrEmpty(toId) ? 0 : Convert.ToInt32(toId);
            entity.Group = string.IsNullOrEmpty(groupId) ? 0 : Convert.ToInt32(groupId);
            entity.RuleID = string.IsNullOrEmpty(ruleId) ? 0 : Convert.ToInt32(ruleId);
            entity.BackFlag = string.IsNullOrEmpty(drawBack) ? 0 : Convert.ToInt32(drawBack);
            entity.Remark = remark;
            // The line is written through m_FlowRoute rather than a DAO, keyed by the flow ID and
            // the start and end node IDs as written in the XML.
            m_FlowRoute.CreateLine(entity);
        }

        /// <summary>
        /// 更新工作流
        /// </summary>
        private void UpdateWorkFlow(XmlNode flowElement, FLOWCTRLTBL flowInfo)
        {
            //因为更新的时候会添加和删除环节，所以要记录当前流程中的所有环节ID，在更新完成后将在XML中不存在的环节删除。
            //这样做的目的是为了防止某个环节在系统中已经被使用而产生外键约束导致删除失败
            int[] activityIDList = m_FlowActivity.GetActivityIDInFlow(flowInfo.LiuChengID);

            //b)将原有的连接线也做同样的处理。
            List<LineStruct> lineIDList = m_FlowRoute.GetLinesInFlow(Convert.ToInt64(flowInfo.LiuChengID));

            // The snapshot above is taken before any change, so items added in the steps below are
            // never candidates for deletion at the end.
            UpdateFlowByXml(flowElement, flowInfo);
            // Activities are updated before lines, and both take the flow ID from the stored
            // record rather than from the XML.
            UpdataActivitiesByXml(flowElement, flowInfo.LiuChengID.ToString());
            UpDateFlowLinesByXml(flowElement, flowInfo.LiuChengID.ToString());

            // Deletion comes last: IDs from the snapshot that no XML element lists by id are
            // removed.
            ClearUpDeletedElement(activityIDList, lineIDList, flowElement, flowInfo);
        }

        /// <summary>
        /// 更新一个流程
        /// </summary>
        private void UpdateFlowByXml(XmlNode flowElement, FLOWCTRLTBL flowInfo)
        {
            // Reads the header the same way as CreateFlowByXml, with the same need for Name, Code
            // and, when the header is present, every header child.
            string name = "", code = "", version = "", duration = "", creator = "", createdDate = "", caseNoPrefix = "", catalog = "", description = "", remark = "";

            name = flowElement.Attributes[XmlDictionary.Name].Value;
            code = flowElement.Attributes[XmlDictionary.Code].Value;

            XmlNodeList headerList = flowElement.SelectNodes(XmlDictionary.ProcessHeader);
            if (headerList != null && headerList.Count > 0)
            {
                version = headerList[0].SelectNodes(XmlDictionary.Version)[0].InnerText;
                duration = headerList[0].SelectNodes(XmlDictionary.Duration)[0].InnerText;
                creator = headerList[0].SelectNodes(XmlDictionary.Creator)[0].InnerText;
                createdDate = headerList[0].SelectNodes(XmlDictionary.CreatedDate)[0].InnerText;
                caseNoPrefix = headerList[0].SelectNodes(XmlDictionary.CaseNoPrefix)[0].InnerText;
                catalog = headerList[0].SelectNodes(XmlDictionary.Catalog)[0].InnerText;
                description = headerList[0].SelectNodes(XmlDictionary.Description)[0].InnerText;
                remark = headerList[0].SelectNodes(XmlDictionary.Remark)[0].InnerText;
            }
            // Code is converted as it stands here, without the 10-digit trimming done on create,
            // so it must fit in Int32.
            flowInfo.LiuChengBianMa = Convert.ToInt32(code);
            flowInfo.LiuChengMingCheng = name;
            flowInfo.LiuChengBanBen = version;
            // Duration and created date have no fallback here, so empty or unparsable text throws.
            flowInfo.LiuChengShiXian = Convert.ToDouble(duration);
            flowInfo.ChuangJianRen = creator;
            flowInfo.ChuangJianShiJian = DateTime.Parse(createdDate);
            flowInfo.BianHaoQianZhui = caseNoPrefix;
            // Catalog is stored as read, even when it is empty.
            flowInfo.SuoShuXiTong = catalog;
            flowInfo.LiuChengMiaoShu = description;
            flowInfo.BeiZhu = remark;

            // flowInfo is the record loaded in LoadWorkFlow, so fields not assigned above keep
            // their loaded values, including LiuChengID.
            DAO4FLOWCTRLTBL dao = new DAO4FLOWCTRLTBL(flowInfo, m_handler);
            dao.Save();
        }

        /// <summary>
        /// 更新活动节点
        /// </summary>
        /// <param name="flowElement">xml文档中的流程节点</param>
        /// <param name="flowId">流程ID</param>
        private void UpdataActivitiesByXml(XmlNode flowElement, string flowId)
        {
            // With no Activities element nothing is updated here, and the clean-up at the end then
            // deletes every activity in the snapshot.
            XmlNodeList activityListElement = flowElement.SelectNodes(XmlDictionary.Activities);
            if (activityListElement != null && activityListElement.Count > 0)
            {
                XmlNodeList activityList = flowElement.SelectNodes(XmlDictionary.Activities + "/" + XmlDictionary.Activity);
                if (activityList != null && activityList.Count > 0)
                {
                    foreach (XmlNode activityElement in activityList)
                    {
                        string activityID = "";
                        // An activity without an id is new and is created with the same defaults
                        // as on create.
                        if (activityElement.Attributes[XmlDictionary.Id] == null)
                        {
                            //更新流程时，对于新添加的活动节点需要创建
                            activityID = CreateOneFlowActivityByXml(activityElement, flowId);
                        }
                        else
                        {
                            activityID = activityElement.Attributes[XmlDictionary.Id].Value;

                            // An id that finds nothing, a record with ID 0, or a record from
                            // another flow is treated as new, so an element copied from a
                            // different flow gets a fresh row instead of moving the existing one.
                            MwFlowNode fn = m_FlowActivity.GetActivityById(Convert.ToInt32(activityID));
                            //对于原有的节点ID是数据库中不存在的
                            if (fn == null || fn.ID == 0 || fn.FlowID != Convert.ToInt32(flowId))
                            {
                                activityID = CreateOneFlowActivityByXml(activityElement, flowId);
                            }
                            else
                            {
                                activityID = activityElement.Attributes[XmlDictionary.Id].Value;

                                // Existing activities get only their name, type, position and icon
                                // rewritten.
                                UpDateOneFlowActivityByXml(activityElement, flowId, fn);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新一条活动记录
        /// </summary>
        private void UpDateOneFlowActivityByXml(XmlNode activityElement, string flowId, MwFlowNode fn)
        {
            // Only these five values are taken from the XML; other extended attributes such as
            // TimeLimit are ignored on update.
            string name = "", xpos = "", ypos = "", activityType = "", iconBase64Str = "";

            // The Name attribute must be present.
            name = activityElement.Attributes[XmlDictionary.Name].Value;

            XmlNodeList iconList = activityElement.SelectNodes(XmlDictionary.Icon);
            if (iconList != null && iconList.Count > 0)
            {
                iconBase64Str = iconList[0].InnerText;
            }

            XmlNodeList extendedAttributesList = activityElement.SelectNodes(XmlDictionary.ExtendedAttributes);
            if (extendedAttributesList != null && extendedAttributesList.Count > 0)
            {
                XmlNodeList extendedAttributeList = extendedAttributesList[0].SelectNodes(XmlDictionary.ExtendedAttribute);
                if (extendedAttributeList != null && extendedAttributeList.Count > 0)
                {
                    foreach (XmlNode extendedAttribute in extendedAttributeList)
                    {
                        string attriName = extendedAttribute.Attributes[XmlDictionary.Name].Value;
                        string attriValue = extendedAttribute.Attributes[XmlDictionary.Value].Value;
                        if ("xpos".Equals(attriName))
                        {
                            xpos = attriValue;
                        }
                        else if ("ypos".Equals(attriName))
                        {
                            ypos = attriValue;
                        }
                        else if ("ActivityType".Equals(attriName))
                        {
                            activityType = attriValue;
                        }
                    }
                }
            }
            // As on create, an empty type becomes 0 and an empty name becomes the default activity
            // name.
            if (string.IsNullOrEmpty(activityType)) activityType = "0"; fn.NodeType = Convert.ToInt32(activityType);
            if (string.IsNullOrEmpty(name)) name = "活动1"; fn.Name = name;
            fn.FlowID = Convert.ToInt32(flowId);
            // The activity row is saved before its drawing row is looked up.
            m_FlowActivity.SaveActivity(fn);

            // The drawing row is found by the flow ID and the node's IdInFlow, not by the
            // activity's database ID.
            MwFlowTempRNA changeData = new FlowActivityEx(m_handler).GetFlowTempRNAInfo(Convert.ToInt64(flowId), Convert.ToInt64(fn.IdInFlow));
            // Positions are parsed as doubles and rounded to the nearest integer, with halves
            // going to the even neighbour: "120.6" gives 121, "12.5" gives 12 and "13.5" gives 14.
            // Empty text throws.
            double x = Convert.ToDouble(xpos);
            double y = Convert.ToDouble(ypos);
            changeData.X = Convert.ToInt32(x);
            changeData.Y = Convert.ToInt32(y);
            changeData.NodeName = name;
            // Without an Icon element iconBase64Str stays empty and Convert.FromBase64String
            // returns an empty array, so the stored image is replaced by zero bytes.
            changeData.NormalImgBinary = Convert.FromBase64String(iconBase64Str);
            // A new FlowActivityEx on the same handler writes the changed row.
            new FlowActivityEx(m_handler).SaveData(changeData);
        }

        /// <summary>
        /// 更新环节
        /// </summary>
        /// <param name="flowElement">XML文档中的流程节点</param>
        /// <param name="flowId">流程ID</param>
        private void UpDateFlowLinesByXml(XmlNode flowElement, string flowId)
        {
            // Lines are handled in document order, and each is either updated in place or created.
            XmlNodeList lineListElement = flowElement.SelectNodes(XmlDictionary.Transitions + "/" + XmlDictionary.Transition);
            if (lineListElement != null && lineListElement.Count > 0)
            {
                foreach (XmlNode lineElement in lineListElement)
                {
                    // A transition without an id is new.
                    if (lineElement.Attributes[XmlDictionary.Id] == null)
                    {
                        //更新流程时，对于新添加的连接线需要创建
                        createOneFlowLineByXml(lineElement, flowId);
                        continue;
                    }
                    string lineId = lineElement.Attributes[XmlDictionary.Id].Value;
                    // The lookup takes both the flow ID and the line id; when it returns null the
                    // element is created as a new line.
                    FLOWTEMPRLA info = m_FlowRoute.GetLineInfo(Convert.ToInt64(flowId), Convert.ToInt64(lineId));
                    if (info != null)
                    {
                        UpDateOneLineByXml(lineElement, info);
                    }
                    else
                    {
                        //更新流程时，对于新添加的连接线需要创建
                        createOneFlowLineByXml(lineElement, flowId);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// 更新原有的线，并保存到数据库中
        /// </summary>
        private void UpDateOneLineByXml(XmlNode lineElement, FLOWTEMPRLA lineInfo)
        {
            // Reads extended attributes the same way as createOneFlowLineByXml, but applies them
            // to a loaded line record.
            string fromId = "", toId = "", ruleId = "", groupId = "", drawBack = "", expression = "", remark = "";
            // Here an empty From becomes 0, while To is converted directly and must hold an
            // integer, which is the reverse of the create path.
            fromId = lineElement.Attributes[XmlDictionary.From].Value;
            toId = lineElement.Attributes[XmlDictionary.To].Value;
            XmlNodeList attriList = lineElement.SelectNodes(XmlDictionary.ExtendedAttributes + "/" + XmlDictionary.ExtendedAttribute);
            if (attriList != null && attriList.Count > 0)
            {
                foreach (XmlNode attri in attriList)
                {
                    string attriName = attri.Attributes[XmlDictionary.Name].Value;
                    string attriValue = attri.Attributes[XmlDictionary.Value].Value;
                    if ("RuleId".Equals(attriName))
                    {
                        ruleId = attriValue;
                    }
                    else if ("GroupId".Equals(attriName))
                    {
                        groupId = attriValue;
                    }
                    else if ("DrawBack".Equals(attriName))
                    {
                        drawBack = attriValue;
                    }
                    else if ("Expression".Equals(attriName))
                    {
                        expression = attriValue;
                    }
                    else if ("Remark".Equals(attriName))
                    {
                        remark = attriValue;
                    }
                }
            }

            // Remark overwrites the stored value even when the XML gives none.
            lineInfo.BeiZhu = remark;
            lineInfo.ENDNOD = Convert.ToInt32(toId);
            lineInfo.FenZu = string.IsNullOrEmpty(groupId) ? 0 : Convert.ToInt32(groupId);
            lineInfo.GuiZeID = string.IsNullOrEmpty(ruleId) ? 0 : Convert.ToInt32(ruleId);
            lineInfo.STNOD = string.IsNullOrEmpty(fromId) ? 0 : Convert.ToInt32(fromId);
            lineInfo.TuiHuiBiaoJi = string.IsNullOrEmpty(drawBack) ? 0 : Convert.ToInt32(drawBack);
            // The loaded record is saved back through its DAO, so fields not assigned above keep
            // their loaded values.
            DAO4FLOWTEMPRLA dao = new DAO4FLOWTEMPRLA(lineInfo, m_handler);
            dao.Save();
        }

        /// <summary>
        /// 清除XML中已不存在的活动节点和连接线
        /// </summary>
        private void ClearUpDeletedElement(int[] activitiyList, List<LineStruct> lineList, XmlNode flowElement, FLOWCTRLTBL flowInfo)
        {
            // XML ids are collected into two lists, and then each snapshot ID is checked against
            // them.
            List<int> xmlLineIdList = new List<int>();
            List<int> xmlActivityIdList = new List<int>();
            List<int> hasLines = new List<int>();
            List<int> hasActivitys = new List<int>();


            // Only elements that carry an id attribute count as kept, and those ids must be
            // integers.
            XmlNodeList activityList = flowElement.SelectNodes(XmlDictionary.Activities + "/" + XmlDictionary.Activity);
            if (activityList != null && activityList.Count > 0)
            {
                foreach (XmlNode activityElement in activityList)
                {
                    if (activityElement.Attributes[XmlDictionary.Id] != null)
                    {
                        xmlActivityIdList.Add(Convert.ToInt32(activityElement.Attributes[XmlDictionary.Id].Value));
                    }
                }
            }
            // Transitions are collected the same way, by their id attribute.
            XmlNodeList lineListElement = flowElement.SelectNodes(XmlDictionary.Transitions + "/" + XmlDictionary.Transition);
            if (lineListElement != null && lineListElement.Count > 0)
            {
                foreach (XmlNode lineElement in lineListElement)
                {
                    if (lineElement.Attributes[XmlDictionary.Id] != null)
                    {
                        xmlLineIdList.Add(Convert.ToInt32(lineElement.Attributes[XmlDictionary.Id].Value));
                    }
                }
            }
            //删除XML中不存在的环节
            foreach (int activityID in activitiyList)
            {
                // For example, a snapshot of [3, 5, 8] with XML ids [3, 8] deletes only activity
                // 5.
                if (xmlActivityIdList.Contains(activityID))
                {
                    continue;
                }
                // Deletion is by ID only, through m_FlowActivity.
                m_FlowActivity.DeleteActivity(activityID);
            }
            //删除XML中不存在的连接线
            foreach (LineStruct lineID in lineList)
            {
                // Lines are compared by LineID, and the delete call also passes the flow ID.
                if (xmlLineIdList.Contains(lineID.LineID))
                {
                    continue;
                }
                m_FlowRoute.DeleteOneLine(Convert.ToInt64(flowInfo.LiuChengID), lineID.LineID);
            }
        }
    }
}
