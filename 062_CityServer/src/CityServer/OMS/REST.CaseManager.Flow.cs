/*
 * Serves the case manager's REST operations over event types, their attached workflows and extend
 * pages, and over workflows, their nodes, node extensions, node extend pages and time rules. Each
 * public operation wraps its work in a lambda passed to CaseManagerJob, which turns the lambda's
 * result object into the returned Message. The lambdas read posted JSON or query-string values,
 * look up existing rows through the shared Access object and save changes back through it.
 * Failures come back in one of two ways: a BaseResult with only a message, or an ArgumentException
 * thrown by the ById/Named lookup helpers. Reorder operations give each listed ID a 1-based Order
 * matching its place in the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.OMS.CaseManager;
using Newtonsoft.Json;
using Table = CityServer.OMS.CaseManager.Table;

namespace CityServer.OMS
{
    /// <summary>
    /// The case manager's operations on event types, their flows and extend pages (CM_Event_) and on
    /// the workflow's flows, nodes, node extend pages and time rules (CM_Flow_), handing on to
    /// CaseManager.Access.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Reads a posted yes/no value: only "1" or "true" in any letter case counts as true, so
        /// "True" gives true, while "yes", "0", an empty string or null give false.
        /// </summary>
        private static bool Flag(string value)
        {
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        #region 事件类型

        /// <summary>A posted event type (CM_Event_EventType, its values as text) as the case manager's EventType.</summary>
        private static EventType EventTypeOf(CM_Event_EventType posted)
        {
            // A CreateMode that is null or not an integer leaves createMode at 0 instead of
            // throwing, since TryParse sets its out value to 0 on failure.
            int createMode;
            int.TryParse(posted.CreateMode, out createMode);
            // An empty or null ID becomes 0, which SaveEventType and Access treat as a new row;
            // any other ID goes through int.Parse, which throws on non-numeric text. The other
            // text values are copied as posted, and the yes/no ones pass through Flag.
            return new EventType
            {
                ID = string.IsNullOrEmpty(posted.ID) ? 0 : int.Parse(posted.ID),
                Name = posted.Name, Code = posted.Code, BusinessType = posted.BusinessType, TableName = posted.TableName,
                SummaryFields = posted.SummaryFields, Reportable = Flag(posted.Reportable), ReportFromMobile = Flag(posted.ReportFromMobile),
                ReportFromWeb = Flag(posted.ReportFromWeb), Editable = Flag(posted.Editable), CreateMode = createMode,
                ReportFields = posted.ReportFields, EditableFields = posted.EditableFields, DisplayFields = posted.DisplayFields,
                TransitFields = posted.TransitFields, Roles = posted.Roles, TopWhere = posted.TopWhere, ReportPage = posted.ReportPage,
                DealPage = posted.DealPage, RelatedEvents = posted.RelatedEvents, RelatedEventFields = posted.RelatedEventFields,
                InterfaceConfig = posted.InterfaceConfig, ImageExpression = posted.ImageExpression, IncludDoing = posted.IncludDoing,
                CustomHeader = posted.CustomHeader, CustomFileter = posted.CustomFileter, Order = posted.Order,
            };
        }

        /// <summary>Saves a posted event type whose name and code no other event type has.</summary>
        private static BaseResult SaveEventType(Stream requestStream, bool add)
        {
            // The body is read as the string-valued CM_Event_EventType and only then converted, so
            // parsing of IDs, flags and CreateMode happens in EventTypeOf.
            var eventType = EventTypeOf(ReadJson<CM_Event_EventType>(requestStream));
            // An add always clears the ID, so an ID left in the posted body never reaches the
            // repeat checks or AddEventType.
            if (add)
                eventType.ID = 0;
            // The name check runs before the code check, so when both repeat only the name message
            // is returned and nothing is saved.
            if (Access.IsEventNameRepeat(eventType))
                return new BaseResult { message = "事件名称重复: " + eventType.Name };
            if (Access.IsEventCodeRepeat(eventType))
                return new BaseResult { message = "业务编码重复: " + eventType.Code };
            // An add returns the event type Access hands back in root; an update returns only
            // whether UpdateEventType succeeded.
            if (add)
                return new CM_Event_EventTypeResult { success = true, root = Access.AddEventType(eventType) };
            return new BaseResult { success = Access.UpdateEventType(eventType) };
        }

        /// <summary>
        /// Throws ArgumentException for an unknown ID instead of returning null, so the lambdas
        /// calling it stop at that point with no partial result object.
        /// </summary>
        private static EventType EventTypeById(int eventTypeId)
        {
            var eventType = Access.GetEventType(eventTypeId);
            if (eventType == null)
                throw new ArgumentException("事件类型不存在: " + eventTypeId);
            return eventType;
        }

        public Message CM_Event_LoadBusinessType()
        {
            return CaseManagerJob(() =>
            {
                var result = new LoadBusinessType { success = true };
                // Business types are collected from all event types, dropping null or empty ones
                // and duplicates; each becomes an item whose text and value are the same string.
                foreach (var type in Access.QueryEventTypes().Select(e => e.BusinessType).Where(t => !string.IsNullOrEmpty(t)).Distinct())
                    result.root.Add(new BusinessTypeItem { text = type, value = type });
                return result;
            });
        }

        public Message CM_Event_LoadEventTable()
        {
            return CaseManagerJob(() => new CM_Event_LoadEventTable { success = true, root = Access.QueryEventTables() });
        }

        public Message CM_Event_LoadEventTypeTable()
        {
            return CaseManagerJob(() =>
            {
                var events = Access.QueryEventTypes();
                // groupOrder is built once from every event type's business type and then called
                // per row with that row's business type.
                var groupOrder = GroupOrder(events.Select(e => e.BusinessType));
                var result = new CM_Event_LoadEventTableResult { success = true };
                // Booleans and CreateMode are sent as text through ToString, e.g. "True" or
                // "False", and the flow count gets a 个 suffix, so 3 attached flows show as "3个".
                foreach (var e in events)
                    result.root.Add(new CM_Event_EventTypeItem
                    {
                        ID = e.ID, name = e.Name, code = e.Code, businessType = e.BusinessType, tableName = e.TableName,
                        summaryFields = e.SummaryFields, reportable = e.Reportable.ToString(), editable = e.Editable.ToString(),
                        createMode = e.CreateMode.ToString(), reportFields = e.ReportFields, editableFields = e.EditableFields,
                        displayFields = e.DisplayFields, transitFields = e.TransitFields, roles = e.Roles, topWhere = e.TopWhere,
                        reportPage = e.ReportPage, dealPage = e.DealPage, relatedEvents = e.RelatedEvents,
                        relatedEventFields = e.RelatedEventFields, interfaceConfig = e.InterfaceConfig,
                        groupOrder = groupOrder(e.BusinessType), order = e.Order, flowCount = e.FlowCount + "个",
                    });
                return result;
            });
        }

        public Message CM_Event_LoadEventFields(string tableName)
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_Event_LoadEventFields { success = true };
                // Lists the fields Access reports for the given table name, passing through each
                // field's ID, name, group and order unchanged.
                foreach (var field in Access.QueryFields(tableName))
                    result.root.Add(new CM_Event_EventFieldsItem { ID = field.ID, fieldName = field.Name, group = field.Group, order = field.Order });
                return result;
            });
        }

        /// <summary>The body: an event type (CM_Event_EventType's JSON).</summary>
        public Message CM_Event_AddEventTable(Stream requestStream)
        {
            // Both add and edit go through SaveEventType; only the add flag differs.
            return CaseManagerJob(() => SaveEventType(requestStream, true));
        }

        /// <summary>The body: an event type (CM_Event_EventType's JSON) with its ID.</summary>
        public Message CM_Event_EditEventTable(Stream requestStream)
        {
            return CaseManagerJob(() => SaveEventType(requestStream, false));
        }

        public Message CM_Event_LoadDepartmentAndRoles()
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_Event_LoadDepartmentAndRoles { success = true };
                // The result always holds two entries, departments first and roles second, each
                // labelled by its groupType text.
                result.root.Add(new CM_Event_LoadItem { groupType = "部门", root = Access.QueryGroups(GroupType.Department) });
                result.root.Add(new CM_Event_LoadItem { groupType = "角色", root = Access.QueryGroups(GroupType.Role) });
                return result;
            });
        }

        public Message CM_Event_QueryEventType(int eventTypeId)
        {
            // An unknown ID throws inside EventTypeById, so no CM_Event_EventTypeResult is built
            // for it.
            return CaseManagerJob(() => new CM_Event_EventTypeResult { success = true, root = EventTypeById(eventTypeId) });
        }

        public Message CM_Event_RemoveEventTable(string eventTypeIDs)
        {
            // ToList runs RemoveEventType for every ID before All checks the results, so a failed
            // removal does not stop the later ones; success is true only when every removal
            // returned true.
            return CaseManagerJob(() => new BaseResult { success = Ids(eventTypeIDs).Select(Access.RemoveEventType).ToList().All(removed => removed) });
        }

        public Message CM_Event_ReOrder(string eventTypeIDs)
        {
            return CaseManagerJob(() =>
            {
                // Orders are 1-based positions in the list Ids yields, so IDs 7 then 3 give event
                // type 7 Order 1 and event type 3 Order 2.
                var ids = Ids(eventTypeIDs).ToList();
                for (int i = 0; i < ids.Count; i++)
                {
                    // Each event type is saved as soon as it is renumbered, so an unknown ID
                    // throws after the IDs before it already hold their new Order.
                    var eventType = EventTypeById(ids[i]);
                    eventType.Order = i + 1;
                    Access.UpdateEventType(eventType);
                }
                return new BaseResult { success = true };
            });
        }

        #endregion

        #region 事件流程

        public Message CM_Event_LoadEvenFlows(int eventTypeId)
        {
            return CaseManagerJob(() =>
            {
                var eventType = EventTypeById(eventTypeId);
                var result = new CM_Event_EvenFlowResult { success = true };
                // Event flows are matched by the event type's business type and name, not by its
                // ID, so renaming an event type changes which flows this finds.
                foreach (var f in Access.QueryEventFlows(eventType.BusinessType, eventType.Name))
                    result.root.Add(new CM_Event_EvenFlowItem { ID = f.ID, BusinessType = f.BusinessType, EventName = f.EventName, FlowName = f.FlowName, FlowRoles = f.FlowRoles, order = f.Order });
                return result;
            });
        }

        public Message CM_Event_ReorderEventFlows(string eventFlowIds)
        {
            return CaseManagerJob(() =>
            {
                var ids = Ids(eventFlowIds).ToList();
                for (int i = 0; i < ids.Count; i++)
                {
                    // With business type and name passed as null, the lookup is by event flow ID
                    // alone; only the first match is used.
                    var eventFlow = Access.QueryEventFlows(null, null, ids[i]).FirstOrDefault();
                    // Returns a message for a missing ID, but the flows listed before it keep the
                    // Order already saved in earlier passes.
                    if (eventFlow == null)
                        return new BaseResult { message = "事件流程不存在: " + ids[i] };
                    eventFlow.Order = i + 1;
                    Access.UpdateEventFlow(eventFlow);
                }
                return new BaseResult { success = true };
            });
        }

        /// <summary>The workflow's flows that the event type does not start yet.</summary>
        public Message CM_Event_ReloadFlows(int eventTypeId)
        {
            return CaseManagerJob(() =>
            {
                var eventType = EventTypeById(eventTypeId);
                // Attached flows are compared by name, so the result holds every flow whose name
                // none of this event type's event flows carry.
                var attached = Access.QueryEventFlows(eventType.BusinessType, eventType.Name).Select(f => f.FlowName).ToList();
                return new CM_Event_FlowsResult { success = true, root = Access.QueryFlows().Where(f => !attached.Contains(f.Name)).ToList() };
            });
        }

        public Message CM_Event_LoadFlows()
        {
            return CaseManagerJob(() => new CM_Event_FlowsResult { success = true, root = Access.QueryFlows() });
        }

        public Message CM_Event_AddEvenFlow(int eventTypeId, string flowName, string roles, int order)
        {
            return CaseManagerJob(() =>
            {
                var eventType = EventTypeById(eventTypeId);
                // Three checks run before anything is saved: the event type must exist (else
                // EventTypeById throws), the flow name must exist, and the event type must not
                // already have that flow.
                if (Access.GetFlow(flowName) == null)
                    return new BaseResult { message = "流程不存在: " + flowName };
                if (Access.QueryEventFlows(eventType.BusinessType, eventType.Name).Any(f => f.FlowName == flowName))
                    return new BaseResult { message = "事件已有流程: " + flowName };
                // The order is stored as passed in and is not checked against the event type's
                // other flows; the new row is returned in root.
                var eventFlow = Access.AddEventFlow(new EventFlow { BusinessType = eventType.BusinessType, EventName = eventType.Name, FlowName = flowName, FlowRoles = roles, Order = order });
                return new CM_Result<EventFlow> { success = true, root = eventFlow };
            });
        }

        public Message CM_Event_RemoveEvenFlow(string eventFlowIds)
        {
            // As with removing event types, ToList makes every removal run before All combines the
            // results.
            return CaseManagerJob(() => new BaseResult { success = Ids(eventFlowIds).Select(Access.RemoveEventFlow).ToList().All(removed => removed) });
        }

        public Message CM_Event_EditEvenFlow(int eventTypeId, int eventFlowId, string roles)
        {
            return CaseManagerJob(() =>
            {
                var eventType = EventTypeById(eventTypeId);
                // Filtering on the event type's name means an event flow ID that belongs to a
                // differently named event type gives the not-found message; the business type is
                // not compared.
                var eventFlow = Access.QueryEventFlows(null, null, eventFlowId).FirstOrDefault(f => f.EventName == eventType.Name);
                if (eventFlow == null)
                    return new BaseResult { message = "事件流程不存在: " + eventFlowId };
                eventFlow.FlowRoles = roles;
                return new BaseResult { success = Access.UpdateEventFlow(eventFlow) };
            });
        }

        #endregion

        #region 流程节点

        /// <summary>
        /// Looks a flow up by name and throws ArgumentException when Access returns null, so
        /// callers can use the result without a null check.
        /// </summary>
        private static Flow FlowNamed(string flowName)
        {
            var flow = Access.GetFlow(flowName);
            if (flow == null)
                throw new ArgumentException("流程不存在: " + flowName);
            return flow;
        }

        /// <summary>
        /// Looks a flow node up by ID with the same throw-on-missing rule as FlowNamed.
        /// </summary>
        private static FlowNode FlowNodeById(int flowNodeId)
        {
            var flowNode = Access.GetFlowNode(flowNodeId);
            if (flowNode == null)
                throw new ArgumentException("流程节点不存在: " + flowNodeId);
            return flowNode;
        }

        public Message CM_Event_ReloadFlowNodes(string flowName)
        {
            return CaseManagerJob(() =>
            {
                // An unknown flow name throws in FlowNamed before any nodes are queried.
                var nodes = Access.QueryFlowNodes(FlowNamed(flowName).ID);
                var result = new CM_Event_FlowNodesResult { success = true };
                foreach (var node in nodes)
                {
                    // A node with no extension reads its extension values from an empty
                    // FlowNodeExtend, so such rows show extendID 0 and the default value of each
                    // extension field. groupName repeats the flow name.
                    var e = node.Extend ?? new FlowNodeExtend();
                    result.root.Add(new CM_Event_FlowNodesItem
                    {
                        ID = node.ID, name = node.Name, aliasName = e.NodeAliasName, flowID = node.FlowID, type = node.Type, order = node.Order,
                        nodeID = node.NodeID, extendID = e.ID, UnionMark = e.UnionMark, IsCheckPreviousDoing = e.IsCheckPreviousDoing,
                        MarkOfThisNode = e.MarkOfThisNode, flowName = node.FlowName, extendHandover = e.Handover, extendNodeType = e.NodeType,
                        extendTableName = e.TableName, extendSeeFields = e.SeeFields, extendFields = e.Fields, extendWebPage = e.WebPage,
                        extendMobilePage = e.MobilePage, extendEditableLater = e.EditableLater.ToString(), extendRollbackable = e.Rollbackable.ToString(),
                        extendRollbackNode = e.RollbackNode, extendPageCount = node.ExtendPageCount.ToString(), groupName = node.FlowName,
                        eventInformation = e.EventsInformation, tranferable = e.Transferable, extendRelativeEvents = e.RelativeEvents,
                        rollbackMode = e.RollbackMode.ToString(),
                    });
                }
                return result;
            });
        }

        public Message CM_Event_GetFlow(string flowName)
        {
            return CaseManagerJob(() => new CM_Result<Flow> { success = true, root = FlowNamed(flowName) });
        }

        /// <summary>The case tables (those with 工单编号) a node's form can be on.</summary>
        public Message CM_Event_LoadTables(int flowNodeId)
        {
            return CaseManagerJob(() =>
            {
                // The node is looked up only so that an unknown ID throws; the case tables
                // returned are the same for every node.
                FlowNodeById(flowNodeId);
                return new CM_Event_FlowTablesResult { success = true, root = Access.QueryCaseTables() };
            });
        }

        /// <summary>The nodes of the node's flow before it, which it can be sent back to.</summary>
        public Message CM_Event_LoadRollbackNodes(int flowNodeId)
        {
            return CaseManagerJob(() =>
            {
                var node = FlowNodeById(flowNodeId);
                // Only nodes of the same flow with a strictly lower Order are offered, so the
                // flow's lowest-ordered node gets an empty list and nodes sharing its Order are
                // left out.
                return new CM_Event_RollbackNodesResult { success = true, root = Access.QueryFlowNodes(node.FlowID).Where(n => n.Order < node.Order).ToList() };
            });
        }

        /// <summary>The names of the curings' feedbacks a node can show.</summary>
        public Message CM_Event_LoadFeedbacks()
        {
            // Feedback names are deduplicated, so feedbacks sharing a name appear once.
            return CaseManagerJob(() => new CM_Event_FeedbacksResult { success = true, root = Access.QueryFeedbacks().Select(f => f.Name).Distinct().ToList() });
        }

        /// <summary>nodeExtend: the JSON of the node's extension (FlowNodeExtend); the node's row is added when it has none.</summary>
        public Message CM_Event_EditFlowNodeExtend(int flowNodeId, string nodeExtend)
        {
            return CaseManagerJob(() =>
            {
                var node = FlowNodeById(flowNodeId);
                // The posted JSON supplies the extension's settings, but its ID, FlowName and
                // NodeName are overwritten from the node below.
                var extend = JsonConvert.DeserializeObject<FlowNodeExtend>(nodeExtend);
                // The ID comes from the node's current extension, or 0 when it has none. This
                // makes the choice between update and add depend on the stored node, whatever ID
                // was posted.
                extend.ID = node.Extend == null ? 0 : node.Extend.ID;
                extend.FlowName = node.FlowName;
                extend.NodeName = node.Name;
                if (extend.ID > 0)
                    Access.UpdateFlowNodeExtend(extend);
                else
                    Access.AddFlowNodeExtend(extend);
                // The node's marks are updated from the extension after it is saved, on both the
                // update and the add path.
                Access.UpdateFlowNodeMarks(flowNodeId, extend);
                return new BaseResult { success = true };
            });
        }

        public Message CM_Event_GetFlowNode(int flowNodeId)
        {
            return CaseManagerJob(() =>
            {
                var node = FlowNodeById(flowNodeId);
                return new CM_Event_GetFlowNodeResult
                {
                    success = true,
                    root = new CM_Event_FlowNodeItem
                    {
                        ID = node.ID, Name = node.Name, FlowID = node.FlowID, Type = node.Type, FlowName = node.FlowName, Order = node.Order,
                        NodeType = node.Extend == null ? null : node.Extend.NodeType, Rollbackable = node.Extend != null && node.Extend.Rollbackable,
                        Extend = node.Extend, ExtendPageCount = node.ExtendPageCount,
                    }
                };
            });
        }

        public Message CM_Event_RemoveFlowNodeExtend(int flowNodeExtendID)
        {
            // Removes by the extension's own ID, not the node's, and returns Access's result as
            // success.
            return CaseManagerJob(() => new BaseResult { success = Access.RemoveFlowNodeExtend(flowNodeExtendID) });
        }

        #endregion

        #region 事件辅助视图

        public Message CM_Event_ReloadEventExtendPages(string eventName)
        {
            // Pages are listed by event name, not by event type ID.
            return CaseManagerJob(() => new CM_Event_EventExtendPages { success = true, root = Access.QueryEventExtendPages(eventName) });
        }

        public Message CM_Event_GetEventExtendPage(int eventExtendPageId)
        {
            return CaseManagerJob(() =>
            {
                // With the name passed as null, the lookup is by page ID alone; a missing page
                // returns a message instead of throwing.
                var page = Access.QueryEventExtendPages(null, eventExtendPageId).FirstOrDefault();
                if (page == null)
                    return new BaseResult { message = "事件辅助视图不存在: " + eventExtendPageId };
                return new CM_Event_EventExtendPage { success = true, root = page };
            });
        }

        /// <summary>strEventExtendPage: the JSON of the page (EventExtendPage); ID 0 adds it, another ID updates that one.</summary>
        public Message CM_Event_OperateEventExtendPage(string strEventExtendPage)
        {
            return CaseManagerJob(() =>
            {
                var page = JsonConvert.DeserializeObject<EventExtendPage>(strEventExtendPage);
                // Only an ID above 0 updates, returning just success; 0 or a negative ID adds the
                // page and returns the added page in root.
                if (page.ID > 0)
                    return new BaseResult { success = Access.UpdateEventExtendPage(page) };
                return new CM_Event_EventExtendPage { success = true, root = Access.AddEventExtendPage(page) };
            });
        }

        public Message CM_Event_RemoveEventExtendPage(int eventExtendId)
        {
            return CaseManagerJob(() => new BaseResult { success = Access.RemoveEventExtendPage(eventExtendId) });
        }

        public Message CM_Event_ReorderEventExtendPages(string eventExtendPageIDs)
        {
            return CaseManagerJob(() =>
            {
                var ids = Ids(eventExtendPageIDs).ToList();
                for (int i = 0; i < ids.Count; i++)
                {
                    // Each page is saved as it is renumbered, so a missing ID returns a message
                    // after the pages before it already hold their new 1-based Order.
                    var page = Access.QueryEventExtendPages(null, ids[i]).FirstOrDefault();
                    if (page == null)
                        return new BaseResult { message = "事件辅助视图不存在: " + ids[i] };
                    page.Order = i + 1;
                    Access.UpdateEventExtendPage(page);
                }
                return new BaseResult { success = true };
            });
        }

        #endregion

        #region 流程

        /// <summary>
        /// Looks a flow up by numeric ID and throws ArgumentException when it is missing, like
        /// FlowNamed does for names.
        /// </summary>
        private static Flow FlowById(int flowId)
        {
            var flow = Access.GetFlow(flowId);
            if (flow == null)
                throw new ArgumentException("流程不存在: " + flowId);
            return flow;
        }

        /// <summary>The flow's extension, saved (added when the flow has none).</summary>
        private static void SaveFlowExtend(Flow flow, FlowExtend extend)
        {
            // FlowName always comes from the flow, so it never depends on the posted extension. An
            // ID above 0 updates the existing row; otherwise a new extension row is added.
            extend.FlowName = flow.Name;
            if (extend.ID > 0)
                Access.UpdateFlowExtend(extend);
            else
                Access.AddFlowExtend(extend);
        }

        /// <summary>The flows with their extensions, grouped by system; errorNodes names the nodes that have no node configuration.</summary>
        public Message CM_Flow_ReloadFlows()
        {
            return CaseManagerJob(() =>
            {
                // Every flow costs one extra node query here, to build its errorNodes list.
                var flows = Access.QueryFlows();
                var groupOrder = GroupOrder(flows.Select(f => f.System));
                var result = new CM_Flow_ReloadFlows { success = true };
                for (int i = 0; i < flows.Count; i++)
                {
                    var f = flows[i];
                    // A flow with no extension is shown with the values of an empty FlowExtend and
                    // extendID 0.
                    var e = f.Extend ?? new FlowExtend();
                    result.root.Add(new CM_Flow_FlowsItems
                    {
                        ID = f.ID, name = f.Name, aliasName = f.ToString(), Code = f.Code, extendID = e.ID, extendWebPage = e.WebPage,
                        extendMobilePage = e.MobilePage, extendPageCount = f.ExtendPageCount.ToString(), flowEndBehavior = e.FlowEndBehavior.ToString(),
                        useFixedCodingRule = e.UseFixedCodingRule.ToString(), interfaceConfig = e.InterfaceConfig,
                        errorNodes = string.Join(",", Access.QueryFlowNodes(f.ID).Where(n => n.Extend == null).Select(n => n.Name)),
                        group = f.System, customHeader = e.CustomHeader, customFileter = e.CustomFileter,
                        groupOrder = groupOrder(f.System), order = i,
                    });
                }
                return result;
            });
        }

        /// <summary>The flow's extension; the coding rule (自定义前缀) is 0 the flow's own prefix, 1 twelve digits, 2 a custom prefix.</summary>
        public Message CM_Flow_GetFlow(int flowId)
        {
            return CaseManagerJob(() =>
            {
                var f = FlowById(flowId);
                var e = f.Extend ?? new FlowExtend();
                return new CM_Flow_FlowsResult
                {
                    success = true,
                    root = new CM_Flow_FlowItem
                    {
                        ID = f.ID, name = f.Name, codingDefaultText = f.Prefix, coding12Text = f.Code, codingCustomText = f.Prefix,
                        flowEndBehavior = e.FlowEndBehavior.ToString(), webPage = e.WebPage, interfaceConfig = e.InterfaceConfig,
                        useFixedCodingRule = e.UseFixedCodingRule.ToString(), codingDefaultChecked = e.UseFixedCodingRule == 0,
                        coding12Checked = e.UseFixedCodingRule == 1, codingCustomChecked = e.UseFixedCodingRule == 2,
                        customHeader = e.CustomHeader, customFileter = e.CustomFileter,
                    }
                };
            });
        }

        /// <summary>strFlow: the JSON of CM_Flow_FlowExtend (flowEndBehavior by name or number, FlowCoding the coding rule).</summary>
        public Message CM_Flow_EditFlow(int flowId, string strFlow)
        {
            return CaseManagerJob(() =>
            {
                var flow = FlowById(flowId);
                // A flow with no extension starts from a new FlowExtend, which SaveFlowExtend then
                // adds because its ID is 0.
                var posted = JsonConvert.DeserializeObject<CM_Flow_FlowExtend>(strFlow);
                var extend = flow.Extend ?? new FlowExtend();
                // An empty or missing flowEndBehavior keeps the stored value. Otherwise Enum.Parse
                // accepts a member name in any letter case or a number, and throws
                // ArgumentException for an unknown name.
                if (!string.IsNullOrEmpty(posted.flowEndBehavior))
                    extend.FlowEndBehavior = (FlowEndBehavior)Enum.Parse(typeof(FlowEndBehavior), posted.flowEndBehavior, true);
                // These fields are replaced by whatever is posted, so a field left out of the JSON
                // is saved with its default value.
                extend.WebPage = posted.WebPage;
                extend.UseFixedCodingRule = posted.FlowCoding;
                extend.InterfaceConfig = posted.FlowInterfaceConfig;
                extend.CustomHeader = posted.CustomHeader;
                extend.CustomFileter = posted.CustomFileter;
                SaveFlowExtend(flow, extend);
                return new BaseResult { success = true };
            });
        }

        public Message CM_Flow_RemoveFlowExtend(int flowExtendID)
        {
            return CaseManagerJob(() => new BaseResult { success = Access.RemoveFlowExtend(flowExtendID) });
        }

        public Message CM_Flow_ReOrder(string flowIDs)
        {
            return CaseManagerJob(() =>
            {
                var ids = Ids(flowIDs).ToList();
                for (int i = 0; i < ids.Count; i++)
                {
                    var flow = FlowById(ids[i]);
                    // A flow with no extension gets a new one holding only its Order, so
                    // reordering also adds extension rows; an unknown flow ID throws after the
                    // earlier flows are saved.
                    var extend = flow.Extend ?? new FlowExtend();
                    extend.Order = i + 1;
                    SaveFlowExtend(flow, extend);
                }
                return new BaseResult { success = true };
            });
        }

        public Message CM_Flow_ReloadFlowNodes(int flowId)
        {
            // The flow is looked up first so that an unknown ID throws, and its nodes are then
            // queried by that flow's ID.
            return CaseManagerJob(() => new CM_Flow_FlowNodesResult { success = true, root = Access.QueryFlowNodes(FlowById(flowId).ID) });
        }

        /// <summary>The links between the flow's nodes (FLOWTEMPRLA).</summary>
        public Message CM_Flow_GetFlowLink(int flowId)
        {
            // An unknown flow ID throws before any links are queried.
            return CaseManagerJob(() => new CM_Flow_LinkInformationResult { success = true, root = Access.QueryFlowLinks(FlowById(flowId).ID) });
        }

        /// <summary>The tables of the flow's nodes (case tables) and, unless onlyCaseTable is true, of the events that start it.</summary>
        public Message CM_Flow_GetEventAndCaseTableNames(string flowName, string onlyCaseTable)
        {
            return CaseManagerJob(() =>
            {
                var flow = FlowNamed(flowName);
                // The node tables come only from nodes that have an extension; nodes without one
                // add nothing.
                var tables = Access.QueryFlowNodes(flow.ID).Where(n => n.Extend != null).Select(n => n.Extend.TableName).ToList();
                // Event tables are added unless onlyCaseTable is "1" or "true", so a missing or
                // null value includes them.
                if (!Flag(onlyCaseTable))
                {
                    var events = Access.QueryEventTypes();
                    // Each event type whose event flows name this flow contributes its table, at
                    // the cost of one event-flow query per event type.
                    foreach (var e in events)
                        if (Access.QueryEventFlows(e.BusinessType, e.Name).Any(f => f.FlowName == flow.Name))
                            tables.Add(e.TableName);
                }
                var result = new CM_PublicClassResult { success = true };
                // Empty table names and duplicates are removed, so a table used by both a node and
                // an event appears once, with the same text and value.
                foreach (var table in tables.Where(t => !string.IsNullOrEmpty(t)).Distinct())
                    result.root.Add(new CM_PublicClassItems { text = table, value = table });
                return result;
            });
        }

        #endregion

        #region 流程节点辅助视图

        public Message CM_Flow_ReloadFlowNodeExtendPages(int flowNodeId)
        {
            return CaseManagerJob(() =>
            {
                var node = FlowNodeById(flowNodeId);
                // Pages are looked up by the node's flow name and node name, so they belong to the
                // node by name rather than by node ID.
                return new CM_Flow_FlowNodeExtendPages { success = true, root = Access.QueryFlowNodeExtendPages(node.FlowName, node.Name) };
            });
        }

        public Message CM_Flow_GetFlowNodeExtendPage(int flowNodeExtendPageId)
        {
            return CaseManagerJob(() =>
            {
                // A missing page returns a message instead of throwing.
                var page = Access.GetFlowNodeExtendPage(flowNodeExtendPageId);
                if (page == null)
                    return new BaseResult { message = "节点辅助视图不存在: " + flowNodeExtendPageId };
                return new CM_Flow_FlowNodeExtendPage { success = true, root = page };
            });
        }

        /// <summary>strFlowNodeExtendPage: the JSON of the page (FlowNodeExtendPage) of the node; ID 0 adds it.</summary>
        public Message CM_Flow_OperateFlowNodeExtendPage(string strFlowNodeExtendPage, int flowNodeId)
        {
            return CaseManagerJob(() =>
            {
                var node = FlowNodeById(flowNodeId);
                var page = JsonConvert.DeserializeObject<FlowNodeExtendPage>(strFlowNodeExtendPage);
                // FlowName and NodeName always come from the node given by ID, replacing any
                // posted values. An unknown node throws before the page is saved.
                page.FlowName = node.FlowName;
                page.NodeName = node.Name;
                // An ID above 0 updates and returns only success; any other ID adds the page and
                // returns it in root.
                if (page.ID > 0)
                    return new BaseResult { success = Access.UpdateFlowNodeExtendPage(page) };
                return new CM_Flow_FlowNodeExtendPage { success = true, root = Access.AddFlowNodeExtendPage(page) };
            });
        }

        public Message CM_Flow_RemoveFlowNodeExtendPage(int flowNodeExtendId)
        {
            return CaseManagerJob(() => new BaseResult { success = Access.RemoveFlowNodeExtendPage(flowNodeExtendId) });
        }

        public Message CM_Flow_ReorderFlowNodeExtendPages(string flowNodeExtendPageIDs)
        {
            return CaseManagerJob(() =>
            {
                var ids = Ids(flowNodeExtendPageIDs).ToList();
                for (int i = 0; i < ids.Count; i++)
                {
                    // Pages are renumbered and saved one at a time, so a missing ID returns a
                    // message after the pages before it already hold their new 1-based Order.
                    var page = Access.GetFlowNodeExtendPage(ids[i]);
                    if (page == null)
                        return new BaseResult { message = "节点辅助视图不存在: " + ids[i] };
                    page.Order = i + 1;
                    Access.UpdateFlowNodeExtendPage(page);
                }
                return new BaseResult { success = true };
            });
        }

        #endregion

        #region 流程时限

        public Message CM_Flow_ReloadFlowTimers(string flowName)
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_Flow_ReloadFlowTimersResult { success = true };
                foreach (var t in Access.QueryFlowTimers(flowName))
                    result.root.Add(new CM_Flow_ReloadFlowTimers
                    {
                        ID = t.ID, Name = t.Name, FlowName = t.FlowName, StartNode = t.StartNode, EndNode = t.EndNode,
                        TimeLimit = t.TimeLimit + t.TimeUnit, TimeUnit = t.TimeUnit, TimeLimitField = t.TimeLimitField,
                        TimeoutField = t.TimeoutField, TimeLimitInt = t.TimeLimit,
                    });
                return result;
            });
        }

        /// <summary>The time fields (时间) of a node's table, which a rule's limit and overdue are written to.</summary>
        public Message CM_Flow_ReloadTimeLimit(string flowNodeTableName)
        {
            return CaseManagerJob(() => new CM_Flow_ReloadTimeLimit
            {
                success = true,
                root = Access.QueryFields(flowNodeTableName).Where(f => Access.SimplizeStoreType(f.StoreType) == "时间").ToList()
            });
        }

        /// <summary>strFlowTimer: the JSON of the rule (FlowTimer) on nodes of its flow; ID 0 adds it.</summary>
        public Message CM_Flow_OperateFlowTimer(string strFlowTimer)
        {
            return CaseManagerJob(() =>
            {
                var timer = JsonConvert.DeserializeObject<FlowTimer>(strFlowTimer);
                // The rule's flow must exist (FlowNamed throws otherwise), and its nodes are
                // compared by name.
                var nodes = Access.QueryFlowNodes(FlowNamed(timer.FlowName).ID).Select(n => n.Name).ToList();
                // The start node is checked before the end node, so when both are unknown only the
                // start node is named in the message.
                foreach (var node in new[] { timer.StartNode, timer.EndNode })
                    if (!nodes.Contains(node))
                        return new BaseResult { message = "流程节点不存在: " + node };
                // An ID above 0 updates and returns only success; any other ID adds the rule and
                // returns it in root.
                if (timer.ID > 0)
                    return new BaseResult { success = Access.UpdateFlowTimer(timer) };
                return new CM_Result<FlowTimer> { success = true, root = Access.AddFlowTimer(timer) };
            });
        }

        public Message CM_Flow_RemoveFlowTimer(int flowTimerID)
        {
            // Removes by rule ID and returns Access's result as success.
            return CaseManagerJob(() => new BaseResult { success = Access.RemoveFlowTimer(flowTimerID) });
        }

        #endregion
    }
}
