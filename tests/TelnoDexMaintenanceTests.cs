/*
 * Two fixtures drive further jobs of the case management REST service against the SQL Server
 * database that also holds WorkflowData's shared flow. TelnoDexMaintenanceTests opens cases
 * through the workflow engine's SOAP interface (OpenCase, HandOverToB). It then asks the REST
 * service about hand-over trees, step logs, flow maps, hand-backs, event reports and event-box
 * exports. TelnoDexEquipmentTests fills device ledgers, task tables and station tables, then
 * checks feedback counts, ledgers, station lists, linked events, ledger saves and a batch check's
 * withdrawal. Each setup runs its own teardown first, so the fixed names and IDs are free again;
 * cases made in the engine's shared tables are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 302_TelnoDex's case management service (Services/TelnoDex/REST/CaseManageREST.svc): the jobs that
    /// reach the members written for its case centre (the hand-over tree's users and station filter, a
    /// case's step log, its flow map's branches and its hand-back to a named node, the event box's export
    /// by type),
    /// with a case of WorkflowData's flow
    /// (测试流程) and the event types this fixture configures (business type TDM维修).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TelnoDexMaintenanceTests
    {
        const string Svc = "/Services/TelnoDex/REST/CaseManageREST.svc/";
        /// <summary>
        /// SOAP endpoint and namespace of the workflow engine; OpenCase, HandOverToB and the
        /// batch-check test build their requests with them.
        /// </summary>
        const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", EngineNs = "http://MelveTec.WFServices.org/";
        /// <summary>
        /// Both event types share BizType, and the export tests filter by it, so they see exactly
        /// these two types. Only FlowEvent is bound to a flow (in Configuration), which is how the
        /// two exports tell them apart.
        /// </summary>
        const string BizType = "TDM维修", EventTable = "TDM_事件表", PlainTable = "TDM_登记事件表", FlowEvent = "TDM流程事件", PlainEvent = "TDM登记事件";
        const string Flow = "TDM流程";
        /// <summary>
        /// FlowStart and FlowDeal are the activity IDs of node 1 (上报) and node 2 (处理) of this
        /// fixture's own flow.
        /// </summary>
        const int FlowId = 9517, FlowStart = 951701, FlowDeal = 951702;
        const string CaseTable = "TDM_工单表";

        static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Svc + path));
        }

        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            // The teardown does nothing on a clean database, so running it first is safe; after a
            // crashed run it frees the tables and names.
            RemoveConfiguration();
            // OpenCase creates cases on WorkflowData's flow, so that flow is set up before any
            // test runs.
            WorkflowData.EnsureFlow();
            // The two event tables have identical columns, so the same insert and export code
            // works on either.
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 是否置顶 int, 更新状态 nvarchar(50), 更新时间 datetime, 工单编号 varchar(50))");
            WorkflowData.Execute("CREATE TABLE " + PlainTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 是否置顶 int, 更新状态 nvarchar(50), 更新时间 datetime, 工单编号 varchar(50))");
            // Each type its own main table: 302 decides once a run whether types share one (EventMethod.IsMultEventCommonTable), on what the
            // database held at its first call.
            foreach (string[] type in new[] { new[] { FlowEvent, EventTable }, new[] { PlainEvent, PlainTable } })
            {
                // Both types are inserted with the same permission string and flags; only their
                // main table differs.
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, @p1, @p2, N'地址', N',业务系统', 1, 0)", type[0], BizType, type[1]);
            }
            // FlowEvent's work orders run on a flow of this fixture's own, whose first node anyone starts.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'TDM', N'测试', 0, 1, @p2)",
                FlowId, Flow, DateTime.Now.Year);
            // One template serves both nodes: @p2 fills both 节点ID and 序号, and @p4 is the node
            // type.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            // Node 1, 上报, is the start node (type 1); node 2, 处理, is an ordinary node (type 0).
            WorkflowData.Execute(node, FlowStart, FlowId, 1, "上报", 1);
            WorkflowData.Execute(node, FlowDeal, FlowId, 2, "处理", 0);
            // A single forward line from node 1 to node 2 (退回标记 0), so 处理 is the only node
            // reachable from 上报.
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", FlowId);
            // A undertakes 上报 and B 处理; the report test relies on B being the only user of 处理.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1), (@p2, @p3)", FlowStart, WorkflowData.UserA, FlowDeal, WorkflowData.UserB);
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'case.html')", Flow);
            WorkflowData.Execute("CREATE TABLE " + CaseTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 处理意见 nvarchar(200))");
            // At 上报 the form writes the field 处理意见 into CaseTable; the field's own layout comes
            // from the next insert.
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (@p0, N'上报', N'处理', @p1, N'处理意见')", Flow, CaseTable);
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, N'处理意见', N'处理意见', N'处理', N'文本', N'文本框', 0, '', 1, 1)", CaseTable);
            // Binding FlowEvent to the flow is what makes its events start work orders; PlainEvent
            // has no such row.
            WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", FlowEvent, Flow);
            // One event per type, both at station 站点_TDM and not deleted, so each export finds the
            // event it expects (TDM-E-1 or TDM-E-2).
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES ('TDM-E-1', @p0, N'待处理', N'长江路7号', N'测试甲', @p1, N'站点_TDM', 0)", FlowEvent, DateTime.Now);
            WorkflowData.Execute("INSERT INTO " + PlainTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES ('TDM-E-2', @p0, N'待处理', N'黄河路8号', N'测试乙', @p1, N'站点_TDM', 0)", PlainEvent, DateTime.Now);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            // Tables are dropped first, then the configuration rows, with the flow's lines,
            // purviews and nodes before the flow itself.
            WorkflowData.Execute("DROP TABLE IF EXISTS " + EventTable);
            WorkflowData.Execute("DROP TABLE IF EXISTS " + PlainTable);
            WorkflowData.Execute("DROP TABLE IF EXISTS " + CaseTable);
            WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", CaseTable);
            WorkflowData.Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", Flow);
            WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0", BizType);
            WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0", Flow);
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0", Flow);
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1)", FlowStart, FlowDeal);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", FlowId);
        }

        /// <summary>A case of 测试流程 that user A (测试甲) creates through the engine, at 受理 in A's hands: its step.</summary>
        static int OpenCase(out string caseNo)
        {
            // A random 12-hex-digit suffix keeps the case numbers of repeated runs and of
            // different tests apart.
            caseNo = "TDM-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // The engine echoes the custom case number on success, so anything else here means the
            // case was not created.
            string created = Soap.Result(Soap.Call(Engine, EngineNs, "CreateNewCase",
                "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>测试工单</CaseName>"), EngineNs, "CreateNewCase");
            Assert.That(created, Is.EqualTo(caseNo));
            // ID0 of the case's doing row is its current step; a new case has exactly one such
            // row, at 受理.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
        }

        /// <summary>
        /// Walks the tree depth first and collects the Value of every node that shows a checkbox,
        /// i.e. the selectable users. A node without ChildNodes counts as a leaf.
        /// </summary>
        static string[] Users(JToken node)
        {
            var found = new System.Collections.Generic.List<string>();
            if ((bool?)node["ShowCheckBox"] == true)
                found.Add((string)node["Value"]);
            foreach (JToken child in node["ChildNodes"] ?? new JArray())
                found.AddRange(Users(child));
            return found.ToArray();
        }

        [Test]
        public void TheHandOverTreeKeepsOnlyTheUsersOfTheStationAsked()
        {
            string caseNo;
            int step = OpenCase(out caseNo);
            try
            {
                // An empty Station means no filter. Each user value has the form activity/user, so
                // the expected entry is CheckActivity followed by "/" and UserB.
                JObject all = JObject.Parse(Site.Post(Svc + "GetHandoverTreeForWeb", "{\"StepID\":" + step + ",\"Direction\":1,\"Station\":\"\"}"));
                Assert.That(Users(all["getMe"][0]), Is.EqualTo(new[] { WorkflowData.CheckActivity + "/" + WorkflowData.UserB }), all.ToString());

                JObject station = JObject.Parse(Site.Post(Svc + "GetHandoverTreeForWeb", "{\"StepID\":" + step + ",\"Direction\":1,\"Station\":\"审核岗\"}"));
                // Filtering on 审核岗 keeps B, so the filter passes users who stand in that station.
                Assert.That(Users(station["getMe"][0]), Is.EqualTo(new[] { WorkflowData.CheckActivity + "/" + WorkflowData.UserB }), "B stands in 审核岗");

                JObject other = JObject.Parse(Site.Post(Svc + "GetHandoverTreeForWeb", "{\"StepID\":" + step + ",\"Direction\":1,\"Station\":\"受理岗\"}"));
                // Filtering on 受理岗 leaves no one, because the only undertaker of the next node is
                // B.
                Assert.That(Users(other["getMe"][0]), Is.Empty, "no undertaker of 审核 stands in 受理岗: " + other);
            }
            finally
            {
                // The case lives in the engine's shared doing table, so it is removed even when an
                // assertion fails.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
            }
        }

        [Test]
        public void ACasesLogListsItsStepsWithTheirUndertakers()
        {
            string caseNo;
            OpenCase(out caseNo);
            try
            {
                JObject log = Get("EventLogQuery?caseNo=" + caseNo);
                // A new case has one step, so Single fails on both an empty log and extra rows.
                JToken step = log["getMe"].Single();
                Assert.That((string)step["NodeName"], Is.EqualTo("受理"), log.ToString());
                Assert.That((string)step["OperName"], Is.EqualTo("测试甲"));
                // The department is an empty string, not null or missing, when the user belongs to
                // no department.
                Assert.That((string)step["OperDepart"], Is.Empty, "测试甲 stands in no department");
                Assert.That((string)step["State"], Is.EqualTo("在办"));

                // An unknown case number gives an empty list rather than an error.
                Assert.That(Get("EventLogQuery?caseNo=TDM-无此工单")["getMe"], Is.Empty);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
            }
        }

        /// <summary>A's step of the case handed on to B at 审核 through the engine: B's step.</summary>
        static int HandOverToB(string caseNo, int step)
        {
            // Direction 1 hands on, with one target: B at CheckActivity and no preset time limit.
            string handover = Soap.Result(Soap.Call(Engine, EngineNs, "HandoverThisStep",
                "<info><StepID0>" + step + "</StepID0><CurrentUserID>" + WorkflowData.UserA + "</CurrentUserID><HandDirection>1</HandDirection><Opinion>请审核</Opinion></info>" +
                "<Polymer><ActivityAndUserPolymer><ActivityID>" + WorkflowData.CheckActivity + "</ActivityID><UserID>" + WorkflowData.UserB + "</UserID><Preset_TimeLimite>0</Preset_TimeLimite></ActivityAndUserPolymer></Polymer>"), EngineNs, "HandoverThisStep");
            // The engine answers with an empty string on success and with a message otherwise.
            Assert.That(handover, Is.Empty);
            // After the hand-over the case's doing row is B's step at 审核, so its ID0 is the step
            // the hand-back must name.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
        }

        [Test]
        public void ACaseHandedBackToANamedNodeReturnsToItsUndertakerThereAndItsMapShowsWhereAStepCameFrom()
        {
            string caseNo;
            int step = OpenCase(out caseNo);
            try
            {
                int checkStep = HandOverToB(caseNo, step);
                JObject map = Get("GetFlowMapDataForCaseNoWithBranch?caseNo=" + caseNo + "&userId=&isAll=");
                // Only the step in hand has state DOING; Single fails if the map shows none or
                // several.
                JToken atHand = map["getMe"][0]["nodes"].Single(n => (string)n["nodeState"] == "DOING");
                // The node in hand carries the node it came from and that node's ID: 审核, from 受理,
                // node 1, i.e. "审核<受理:1".
                Assert.That((string)atHand["nodeName"] + "<" + (string)atHand["preFlowNode"] + ":" + (int)atHand["preNodeID"], Is.EqualTo("审核<受理:1"), map.ToString());
                // An unknown case still answers with one map entry, but with no nodes.
                Assert.That(Get("GetFlowMapDataForCaseNoWithBranch?caseNo=TDM-无此工单&userId=&isAll=")["getMe"][0]["nodes"], Is.Empty);

                // The hand-back names this row by event code and main table, so the row is
                // inserted with the case number as its event code.
                WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 是否删除) VALUES (@p0, @p1, N'处理中', 0)", caseNo, FlowEvent);
                // "{0}" is a placeholder filled by string.Replace. string.Format would fail on the
                // JSON's own braces.
                string body = "{\"StepID\":" + checkStep + ",\"CaseNo\":\"" + caseNo + "\",\"FlowName\":\"测试流程\",\"NodeName\":\"审核\",\"BackToNode\":\"{0}\",\"EventCode\":\"" + caseNo +
                    "\",\"EventMainTable\":\"" + EventTable + "\",\"UserID\":" + WorkflowData.UserB + ",\"IsCreate\":1,\"Opinion\":\"资料不全\"}";
                string refused = Site.Post(Svc + "CaseHandBack", body.Replace("{0}", "无此节点"));
                // Naming a node the case never passed through is refused with a message that names
                // the node.
                Assert.That(refused, Does.Contain("无此节点"), "the case never stood at that node");
                // After the refusal the case is still in B's hands.
                Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(WorkflowData.UserB));

                // Success is an empty JSON string, i.e. the two-character body "".
                string done = Site.Post(Svc + "CaseHandBack", body.Replace("{0}", "受理"));
                Assert.That(done, Is.EqualTo("\"\""), done);
                // The case is back at the start activity, with A as its undertaker and B's opinion
                // as the case's opinion.
                Assert.That(WorkflowData.Scalar("SELECT 活动ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(WorkflowData.StartActivity));
                Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(WorkflowData.UserA), "back in A's hands");
                Assert.That(WorkflowData.Scalar("SELECT 承办意见 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("资料不全"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
                // The hand-back also writes the history table, so its rows for this case are
                // removed too.
                WorkflowData.Execute("DELETE FROM 工单历史操作记录表 WHERE 工单编号 = @p0", caseNo);
            }
        }

        [Test]
        public void AnEventReportedWithNoUndertakerNamedGoesToTheUsersOfTheFlowsNextNode()
        {
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 处理站点, 是否删除) VALUES ('TDM-P-1', @p0, N'待处理', N'汉江路3号', N'站点_TDM', 0)", FlowEvent);
            // Undertakeman is empty and CaseNo blank, so the service must start a new case and
            // choose the undertakers of the next node itself.
            string body = "{\"caseInfo\":{\"FlowName\":\"" + Flow + "\",\"NodeName\":\"上报\",\"CaseNo\":\"\",\"EventCode\":\"TDM-P-1\",\"EventName\":\"" + FlowEvent +
                "\",\"EventMainTable\":\"" + EventTable + "\",\"UserID\":" + WorkflowData.UserA + ",\"Undertakeman\":\"\",\"Direction\":1,\"Opinion\":\"请处理\"},\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"处理意见\",\"FieldValue\":\"已到场\"}]}}";
            string caseNo = null;
            try
            {
                // An empty errMsg means the report started a case.
                JObject answer = JObject.Parse(Site.Post(Svc + "PostFlowNodeData?reportSingleEvent=", body));
                Assert.That((string)answer["errMsg"], Is.Empty, answer.ToString());
                // The new case number is found through the status row that links the event code to
                // its work order.
                caseNo = (string)WorkflowData.Scalar("SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = 'TDM-P-1'");
                // Since 处理 has only B in FLOW_ROLE_PURVIEW, the case goes to B.
                Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(WorkflowData.UserB), "the one user of 处理");

                // With 处理's purview removed, the second report has no one to hand the case to.
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0", FlowDeal);
                WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 处理站点, 是否删除) VALUES ('TDM-P-2', @p0, N'待处理', N'汉江路4号', N'站点_TDM', 0)", FlowEvent);
                // A second event (TDM-P-2) is used because TDM-P-1 already has its work order.
                JObject refused = JObject.Parse(Site.Post(Svc + "PostFlowNodeData?reportSingleEvent=", body.Replace("TDM-P-1", "TDM-P-2")));
                Assert.That((string)refused["errMsg"], Does.Contain("未设置承办人"), "处理 has no users: " + refused);
            }
            finally
            {
                // The purview is restored only if the test removed it, so a failure before that
                // point does not insert a duplicate.
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) SELECT @p0, @p1 WHERE NOT EXISTS (SELECT 1 FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0)", FlowDeal, WorkflowData.UserB);
                // The doing rows are found through the status rows, so they must be deleted before
                // those rows.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 IN ('TDM-P-1', 'TDM-P-2'))");
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 IN ('TDM-P-1', 'TDM-P-2')");
                WorkflowData.Execute("DELETE FROM " + EventTable + " WHERE 事件编号 IN ('TDM-P-1', 'TDM-P-2')");
            }
        }

        [Test]
        public void TheEventBoxIsExportedWithASheetForEachEventType()
        {
            // Every filter but the business type, system type and user is empty, so the export
            // holds all events of BizType visible to A.
            string query = "sortFields=" + Q("上报时间") + "&direction=asc&userID=" + WorkflowData.UserA + "&sysType=" + Q("业务系统") + "&businessType=" + Q(BizType) +
                "&eventState=&eventName=&eventInfo=&station=&reportDepart=&reporter=&dateFrom=&dateTo=&exludeStates=&area=&timeType=";
            // The no-flow export answers with one path to a written workbook in getMe.
            JObject noFlow = Get("ExportEventBoxInfoByTypeNoFlow?" + query);
            Assert.That((string)noFlow["say"]["statusCode"], Is.EqualTo("0000"), noFlow.ToString());
            // Sheets also checks that the workbook holds the event code TDM-E-2.
            string[] sheets = Sheets((string)noFlow["getMe"].Single(), "TDM-E-2");
            // There is one sheet per exported event type, named after the type; only PlainEvent
            // has no flow.
            Assert.That(sheets, Is.EqualTo(new[] { PlainEvent }), "only the type that starts no flow");

            JObject withFlow = Get("ExportEventBoxInfoByType?" + query);
            Assert.That((string)withFlow["say"]["statusCode"], Is.EqualTo("0000"), withFlow.ToString());
            // With flows, the export holds only FlowEvent, whose flow A may start at 上报.
            Assert.That(Sheets((string)withFlow["getMe"].Single(), "TDM-E-1"), Is.EqualTo(new[] { FlowEvent }), "the type whose flow A starts");

            // Only the user changes. B has no purview at the start node, so there is nothing to
            // export.
            JObject refused = Get("ExportEventBoxInfoByType?" + query.Replace("userID=" + WorkflowData.UserA, "userID=" + WorkflowData.UserB));
            Assert.That(refused["getMe"], Is.Empty, "B starts no flow of the type");
            Assert.That((string)refused["say"]["statusCode"], Is.Not.EqualTo("0000"));
        }

        /// <summary>
        /// Walks a sheet from its first to its last row index, skipping rows that were never
        /// written, for which GetRow returns null.
        /// </summary>
        static System.Collections.Generic.IEnumerable<NPOI.SS.UserModel.IRow> Rows(NPOI.SS.UserModel.ISheet sheet)
        {
            for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
                if (sheet.GetRow(i) != null)
                    yield return sheet.GetRow(i);
        }

        /// <summary>The sheets' names of a written workbook, which holds the text given.</summary>
        static string[] Sheets(string path, string text)
        {
            // The returned path is relative to the site and may use backslashes. It is resolved
            // against the folder two levels above the test directory, after turning backslashes
            // into slashes and dropping leading slashes.
            string file = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), path.Replace('\\', '/').TrimStart('/'));
            Assert.That(File.Exists(file), file);
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    var book = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
                    // Every cell of every sheet, as text, so the given code is found whichever
                    // sheet holds it.
                    var cells = Enumerable.Range(0, book.NumberOfSheets).SelectMany(i => Rows(book.GetSheetAt(i)).SelectMany(r => r.Cells)).Select(c => c.ToString());
                    Assert.That(cells, Does.Contain(text));
                    return Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)).ToArray();
                }
            }
            finally
            {
                // The workbook's whole folder is deleted, even when an assertion failed, so
                // exports do not pile up between runs.
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }
    }

    /// <summary>
    /// 302_TelnoDex's maintenance jobs that reach the members written for them: the feedback counts of
    /// a business's tasks and of its station tasks, the station ledger, a user's stations, the events
    /// linked to a device, a batch check's tasks and its sending back, with the businesses this
    /// fixture configures (TDM阀门养护 on its valves, TDM场站养护 on its stations) and user 9517 (TDM丙).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TelnoDexEquipmentTests
    {
        const string Svc = "/Services/TelnoDex/REST/CaseManageREST.svc/";
        const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", EngineNs = "http://MelveTec.WFServices.org/";
        const string Care = "TDM阀门养护", Account = "TDM_阀门台账表", Tasks = "TDM_阀门任务表";
        const string StationCare = "TDM场站养护";
        const string LinkedEvent = "TDM设备事件", LinkedTable = "TDM_设备事件表";
        /// <summary>
        /// User, Department, Role and StationGroup are looked up by these IDs and removed by them
        /// at teardown.
        /// </summary>
        const int User = 9517, Department = 951701, Role = 951702, StationGroup = 951703;
        /// <summary>
        /// Every table this fixture creates. The teardown drops each one and also deletes its field
        /// configuration, including the one a test adds for TDM_场站设备表.
        /// </summary>
        static readonly string[] Tables = { Account, Tasks, LinkedTable, "TDM_场站表", "TDM_场站设备表", "TDM_场站台账表", "TDM_场站任务表" };

        static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Svc + path));
        }

        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            RemoveConfiguration();
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER) VALUES (@p0, N'TDM丙', 'tdm.c', 9)", User);
            // One department (type 1) and two type-2 groups, a role and a station named with the
            // 站点_ prefix the station list expects.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'TDM养护所', 1, '1-9517', 1, 1, 0), (@p1, N'TDM巡检员', 2, '2-9517', 1, 1, 0), (@p2, N'站点_TDM东站', 2, '2-95173', 1, 1, 0)",
                Department, Role, StationGroup);
            // The user stands in all three groups, so department, role and station lookups all
            // find them.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1), (@p0, @p2), (@p0, @p3)", User, Department, Role, StationGroup);

            WorkflowData.Execute("CREATE TABLE " + Account + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), GIS编号 varchar(50), GIS图层 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 所属站点 nvarchar(50), 区域名称 nvarchar(50), 业务名称 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE " + Tasks + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 反馈ID int, 计划ID int, 是否存在 int, 任务养护人 nvarchar(200), 开始时间 datetime, 审核状态 nvarchar(20), 养护类型 nvarchar(20), " +
                "完成时间 datetime, 结束时间 datetime, 延期时间 varchar(20), 所属站点 nvarchar(50), 审核ID int, 是否送审 int, 计划类型 nvarchar(20))");
            // The valve business names its ledger and task tables, plus the fields each list and
            // search shows.
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 手持任务列表字段, 台账显示字段, 任务显示字段集, 任务字段集, 任务审核列表字段, 台账检索字段) VALUES (@p0, @p1, @p2, N'任务编号', N'设备名称', N'任务编号,设备名称', N'任务编号,设备名称', N'任务编号,设备名称', N'设备名称')",
                Care, Account, Tasks);
            // Field configuration gives the task code and device name the aliases the service
            // reports.
            Field(Tasks, "任务编号", "任务编号");
            Field(Account, "设备名称", "阀门");
            WorkflowData.Execute("INSERT INTO " + Account + " (设备名称, GIS编号, 是否删除) VALUES (N'北阀', 'TDM-V1', 0), (N'南阀', 'TDM-V2', 0)");
            // A task's 计划ID is the ID of the ledger row with the given GIS code, found by a
            // subquery.
            string task = "INSERT INTO " + Tasks + " (任务编号, 计划ID, 是否存在, 审核状态, 反馈ID) VALUES (@p0, (SELECT ID FROM " + Account + " WHERE GIS编号 = @p1), 1, @p2, @p3)";
            // Tasks 1 and 3 have a feedback ID and task 2 has none, hence the expected counts of 2
            // with feedback, 1 without and 3 in all.
            WorkflowData.Execute(task, "TDMT-1", "TDM-V1", "已完成", 5);
            WorkflowData.Execute(task, "TDMT-2", "TDM-V1", "已分派", DBNull.Value);
            WorkflowData.Execute(task, "TDMT-3", "TDM-V2", "已完成", 6);

            WorkflowData.Execute("CREATE TABLE TDM_场站表 (ID int IDENTITY(1,1) PRIMARY KEY, 名称 nvarchar(50), 设备类型 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE TDM_场站设备表 (ID int IDENTITY(1,1) PRIMARY KEY, PID int, 名称 nvarchar(50), 编号 varchar(50), 设备类型 nvarchar(50), 部件名称 nvarchar(50), 部件类型 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE TDM_场站台账表 (ID int IDENTITY(1,1) PRIMARY KEY, PID int, 设备类型 nvarchar(50), 养护内容 nvarchar(50), 养护周期 nvarchar(20), 业务名称 nvarchar(50), 是否删除 int, 计划养护开始时间 datetime, 计划养护结束时间 datetime)");
            WorkflowData.Execute("CREATE TABLE TDM_场站任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 设备ID int, 任务编号 varchar(50), 审核状态 nvarchar(20), 是否存在 int, 开始时间 datetime, 任务养护人 nvarchar(50), 反馈ID int, 所属站点 nvarchar(50))");
            // Stations form level 1 and their devices level 2 of the station business.
            WorkflowData.Execute("INSERT INTO 设备关系配置表 (业务类型, 级别, 设备台账表) VALUES (@p0, 1, 'TDM_场站表'), (@p0, 2, 'TDM_场站设备表')", StationCare);
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 任务显示字段集, 台账显示字段) VALUES (@p0, 'TDM_场站台账表', 'TDM_场站任务表', N'任务编号', N'场站名称,设备名称,养护周期')", StationCare);
            WorkflowData.Execute("INSERT INTO TDM_场站表 (名称, 设备类型) VALUES (N'TDM一号站', N'门站'), (N'TDM二号站', N'调压站')");
            WorkflowData.Execute("INSERT INTO TDM_场站设备表 (PID, 名称, 设备类型) VALUES (1, N'一号调压器', N'调压器'), (2, N'二号调压器', N'调压器')");
            // Station 1 is checked monthly within March and station 2 twice a year over the first
            // half year. The ledger test filters by these periods and plan windows.
            WorkflowData.Execute("INSERT INTO TDM_场站台账表 (PID, 设备类型, 养护内容, 养护周期, 业务名称, 计划养护开始时间, 计划养护结束时间) VALUES (1, N'调压器', N'检查', N'每月', @p0, '2026-03-01', '2026-03-31 23:59:59'), (2, N'调压器', N'检查', N'一年两次', @p0, '2026-01-01', '2026-06-30 23:59:59')", StationCare);
            // One station task has feedback and two do not, hence the counts 1, 2 and 3.
            WorkflowData.Execute("INSERT INTO TDM_场站任务表 (设备ID, 任务编号, 审核状态, 是否存在, 反馈ID) VALUES (1, 'TDMS-1', N'已完成', 1, 3), (1, 'TDMS-2', N'已分派', 1, NULL), (2, 'TDMS-3', N'已分派', 1, NULL)");

            WorkflowData.Execute("CREATE TABLE " + LinkedTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报时间 datetime, GIS编号 varchar(50), 是否删除 int)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, N'TDM设备', @p1, '', N',业务系统', 1, 0)", LinkedEvent, LinkedTable);
            // TDM-L-3 is marked deleted and reported by someone else, so neither the device's nor
            // the user's events include it.
            WorkflowData.Execute("INSERT INTO " + LinkedTable + " (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, GIS编号, 是否删除) VALUES ('TDM-L-1', @p0, N'待处理', N'TDM丙', '2026-05-01 08:00:00', 'TDM-V1', 0), " +
                "('TDM-L-2', @p0, N'待处理', N'TDM丙', '2026-05-02 08:00:00', 'TDM-V2', 0), ('TDM-L-3', @p0, N'待处理', N'测试甲', '2026-05-03 08:00:00', 'TDM-V1', 1)", LinkedEvent);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            // Field configuration rows are keyed by table name, so each is removed along with its
            // table.
            foreach (string table in Tables)
            {
                WorkflowData.Execute("DROP TABLE IF EXISTS " + table);
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
            }
            WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 IN (@p0, @p1)", Care, StationCare);
            WorkflowData.Execute("DELETE FROM 设备关系配置表 WHERE 业务类型 = @p0", StationCare);
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", LinkedEvent);
            // Batch-check rows of the valve business may be left by a failed batch-check test.
            WorkflowData.Execute("DELETE FROM 设备养护审核表 WHERE 业务名称 = @p0", Care);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", User);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1, @p2)", Department, Role, StationGroup);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", User);
        }

        /// <summary>
        /// One text-box field in group 基本 with display order 1, so a table can be given just the
        /// alias its list needs.
        /// </summary>
        static void Field(string table, string name, string alias)
        {
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p2, N'基本', N'文本', N'文本框', 0, '', 1, 1)", table, name, alias);
        }

        /// <summary>
        /// Maps each status to its count. ToDictionary throws on a repeated status, so a duplicated
        /// count fails the test.
        /// </summary>
        static Dictionary<string, int> Counts(JObject answer)
        {
            return answer["getMe"].ToDictionary(c => (string)c["Status"], c => (int)c["Num"]);
        }

        [Test]
        public void ADeviceLevelWithoutDisplayFieldsShowsItsConfiguredFields()
        {
            // Level 2 has no display fields of its own in its configuration, so the test gives its
            // table a field alias and expects that field's values.
            Field("TDM_场站设备表", "名称", "设备名称");
            // level=2 asks for the devices, not the stations, of the station business.
            JObject answer = Get("GetSpecialDeviceCollection?userID=" + User + "&deviceName=&parentDevice=&bizName=" + Q(StationCare) + "&level=2");
            Assert.That(answer["getMe"].Select(d => (string)d["WebRow"][0]["FieldValue"]), Is.EquivalentTo(new[] { "一号调压器", "二号调压器" }), answer.ToString());
        }

        [Test]
        public void TheTasksOfABusinessAreCountedByTheirFeedback()
        {
            JObject counts = Get("FbkTaskNumTip?userID=" + WorkflowData.UserA + "&cureMan=&taskInfo=&pageSize=&pageIndex=&sortFields=&direction=&bizName=" + Q(Care) +
                "&dateFrom=&dateTo=&endDateFrom=&endDateTo=&station=&checkState=&area=&gisCode=&deviceID=&feedBackState=");
            // Counts by feedback ID: 2 with feedback, 1 without, 3 in all.
            Assert.That(Counts(counts), Is.EqualTo(new Dictionary<string, int> { { "已反馈", 2 }, { "未反馈", 1 }, { "全部", 3 } }), counts.ToString());

            JObject refused = Get("FbkTaskNumTip?userID=" + WorkflowData.UserA + "&cureMan=&taskInfo=&pageSize=&pageIndex=&sortFields=&direction=&bizName=" + Q("TDM无此养护") +
                "&dateFrom=&dateTo=&endDateFrom=&endDateTo=&station=&checkState=&area=&gisCode=&deviceID=&feedBackState=");
            // An unknown business answers with 1002 and an empty list.
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1002"));
            Assert.That(refused["getMe"], Is.Empty);
        }

        [Test]
        public void StationTasksAreCountedByFeedbackAndTheLedgerFilteredByStationPeriodAndPlan()
        {
            string query = "GetStationFbkTasksNumTips?userID=" + WorkflowData.UserA + "&cureMan=&taskInfo=&pageSize=&pageIndex=&sortFields=&direction=&bizName=" + Q(StationCare) +
                "&stationType=&equipmentType=&partType=&deviceID=&dateFrom=&dateTo=&station=&checkState=&feedBackState=&stationName=&periodTypes=";
            JObject counts = Get(query);
            Assert.That(Counts(counts), Is.EqualTo(new Dictionary<string, int> { { "已反馈", 1 }, { "未反馈", 2 }, { "全部", 3 } }), counts.ToString());
            // Removing the escaped business name leaves bizName empty, which answers with 1001.
            Assert.That((string)Get(query.Replace(Q(StationCare), ""))["say"]["statusCode"], Is.EqualTo("1001"));

            string ledger = "GetStationAccountList?userID=" + WorkflowData.UserA + "&pageSize=10&pageIndex=1&sortFields=" + Q("场站名称") + "&direction=asc&equipmentType=&partType=&bizName=" + Q(StationCare);
            // Only TDM一号站 has station type 门站.
            JObject gate = Get(ledger + "&stationType=" + Q("门站") + "&dateFrom=&dateTo=&stationName=&periodTypes=");
            Assert.That(gate["getMe"].Select(d => (string)d["StationName"]), Is.EqualTo(new[] { "TDM一号站" }), gate.ToString());
            // The name filter matches both stations; the period 一年两次 keeps only the second.
            JObject halfYear = Get(ledger + "&stationType=&dateFrom=&dateTo=&stationName=" + Q("TDM") + "&periodTypes=" + Q("一年两次"));
            Assert.That(halfYear["getMe"].Select(d => (string)d["StationName"]), Is.EqualTo(new[] { "TDM二号站" }), halfYear.ToString());
            // Station 1's plan starts inside the window and station 2's, which starts earlier, is
            // left out.
            JObject march = Get(ledger + "&stationType=&dateFrom=" + Q("2026-02-01") + "&dateTo=" + Q("2026-04-01") + "&stationName=&periodTypes=");
            Assert.That(march["getMe"].Select(d => (string)d["StationName"]), Is.EqualTo(new[] { "TDM一号站" }), "planned to start in March: " + march);
        }

        [Test]
        public void AUsersStationsAreListedOnceForAConfiguredBusiness()
        {
            JObject stations = Get("GetMaintenceStationList?bizName=" + Q(Care) + "&userID=" + User + "&sysType=");
            Assert.That(stations["getMe"].Select(s => (string)s), Does.Contain("站点_TDM东站"), stations.ToString());
            // The user reaches the station through more than one group, yet each station appears
            // once.
            Assert.That(stations["getMe"].Select(s => (string)s), Is.Unique);
            JObject refused = Get("GetMaintenceStationList?bizName=" + Q("TDM无此养护") + "&userID=" + User + "&sysType=");
            // An unknown business answers with 1003.
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void TheEventsOfADeviceAreThoseLinkedToItsGisCode()
        {
            JObject linked = Get("GetDeviceRelateEvent?userID=" + WorkflowData.UserA + "&events=" + Q(LinkedEvent) + "&gisCode=TDM-V1&deviceCode=");
            // Two events carry GIS code TDM-V1, but TDM-L-3 is deleted, so only TDM-L-1 remains.
            Assert.That(linked["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "TDM-L-1" }), "a deleted event is left out: " + linked);
            JObject refused = Get("GetDeviceRelateEvent?userID=" + WorkflowData.UserA + "&events=&gisCode=&deviceCode=");
            // With no event type and no code there is nothing to search, and the answer is 1001.
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void AUsersReportedEventsAndARolesDepartmentsAreListed()
        {
            JObject history = Get("GetEventHistoryByUserID?type=" + Q(LinkedEvent) + "&userID=" + User + "&dateFrom=&dateTo=");
            // The user reported TDM-L-1 and TDM-L-2; they come newest first.
            Assert.That(history["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "TDM-L-2", "TDM-L-1" }), "TDM丙's, the latest first: " + history);
            JObject may = Get("GetEventHistoryByUserID?type=" + Q(LinkedEvent) + "&userID=" + User + "&dateFrom=" + Q("2026-05-02") + "&dateTo=");
            // dateFrom on the second day drops the event of the first.
            Assert.That(may["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "TDM-L-2" }));
            Assert.That((string)Get("GetEventHistoryByUserID?type=&userID=9599999&dateFrom=&dateTo=")["say"]["statusCode"], Is.EqualTo("1001"));

            JObject departments = Get("GetPatrolPersonDepartmentList?roleName=" + Q("TDM巡检员"));
            // The role's users stand in TDM养护所, so that is the one department listed.
            Assert.That(departments["getMe"].Select(d => (string)d), Is.EqualTo(new[] { "TDM养护所" }), departments.ToString());
            Assert.That(Get("GetPatrolPersonDepartmentList?roleName=" + Q("TDM无此角色"))["getMe"], Is.Empty);
        }

        /// <summary>A ledger record's form: 设备名称 and GIS编号 editable, 坐标位置 read only, with the values given.</summary>
        static string LedgerForm(string user, int id, string name, string gisCode)
        {
            // Builds the JSON the ledger jobs take: a schema marking which fields are read only,
            // the values, and a scheduleTask naming the user, the record ID (0 for a new one),
            // ledger table, business and area.
            return "{\"flowNodeMeta\":{\"Groups\":[{\"GroupName\":\"基本\",\"Schema\":[{\"FieldName\":\"设备名称\",\"ReadOnly\":0,\"Type\":\"文本\"},{\"FieldName\":\"GIS编号\",\"ReadOnly\":0,\"Type\":\"文本\"}," +
                "{\"FieldName\":\"坐标位置\",\"ReadOnly\":1,\"Type\":\"文本\"}]}],\"Values\":[{\"FieldName\":\"设备名称\",\"FieldValue\":\"" + name + "\"},{\"FieldName\":\"GIS编号\",\"FieldValue\":\"" + gisCode +
                "\"},{\"FieldName\":\"坐标位置\",\"FieldValue\":\"1,1\"}]},\"scheduleTask\":{\"UserID\":\"" + user + "\",\"ID\":" + id + ",\"BizAccountTable\":\"" + Account + "\",\"BizName\":\"" + Care + "\",\"Area\":\"TDM东区\"}}";
        }

        [Test]
        public void ALedgerRecordIsAddedAndSavedFromItsFormsEditableFields()
        {
            try
            {
                // Both jobs then hand the record to the "one map" ledger sync (CommercialOper), whatever it answers.
                Site.Post(Svc + "AddAccountInfo?userID=" + WorkflowData.UserA, LedgerForm(WorkflowData.UserA.ToString(), 0, "西阀", "TDM-V9"));
                // The empty last part shows that the read-only coordinates were not written, while
                // the business and area from scheduleTask were.
                Assert.That(WorkflowData.Scalar("SELECT 设备名称 || '@' || 业务名称 || '@' || 区域名称 || '@' || IFNULL(坐标位置, '') FROM " + Account + " WHERE GIS编号 = 'TDM-V9'"), Is.EqualTo("西阀@" + Care + "@TDM东区@"),
                    "the editable fields with the business and area, not the read-only one");
                // The new record's ID lets the save name it.
                int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM " + Account + " WHERE GIS编号 = 'TDM-V9'"));

                Site.Post(Svc + "SaveAccountInfo?userID=" + WorkflowData.UserA, LedgerForm(WorkflowData.UserA.ToString(), id, "西阀二", "TDM-V9"));
                Assert.That(WorkflowData.Scalar("SELECT 设备名称 FROM " + Account + " WHERE ID = @p0", id), Is.EqualTo("西阀二"));
                // Saving with the record's ID changes that row only; the valve TDM-V1 keeps its
                // name.
                Assert.That(WorkflowData.Scalar("SELECT 设备名称 FROM " + Account + " WHERE GIS编号 = 'TDM-V1'"), Is.EqualTo("北阀"), "only that record");

                // Without a user the add is refused with 1001 and writes nothing.
                JObject refused = JObject.Parse(Site.Post(Svc + "AddAccountInfo?userID=", LedgerForm("", 0, "空阀", "TDM-V8")));
                Assert.That((string)refused["statusCode"], Is.EqualTo("1001"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM " + Account + " WHERE GIS编号 = 'TDM-V8'"), Is.EqualTo(0));
            }
            finally
            {
                // Records added here are removed even when an assertion failed, so a rerun can add
                // them again.
                WorkflowData.Execute("DELETE FROM " + Account + " WHERE GIS编号 IN ('TDM-V8', 'TDM-V9')");
            }
        }

        [Test]
        public void ABatchChecksTasksAreListedAndSendingItBackUnchecksThem()
        {
            string caseNo = "TDM-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // The batch check needs a real work order in the engine, so a case is created with the
            // same number as the check's event.
            Assert.That(Soap.Result(Soap.Call(Engine, EngineNs, "CreateNewCase", "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo +
                "</CustomCaseNo><CaseName>送审</CaseName>"), EngineNs, "CreateNewCase"), Is.EqualTo(caseNo));
            // 是否通过 -1 marks the check as not yet decided; its ID is what the tasks are tied to.
            WorkflowData.Execute("INSERT INTO 设备养护审核表 (事件编号, 事件名称, 送审名称, 业务名称, 工单编号, 是否通过) VALUES (@p0, N'TDM审核', N'三月送审', @p1, @p2, -1)", caseNo, Care, caseNo);
            int check = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM 设备养护审核表 WHERE 工单编号 = @p0", caseNo));
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p0, N'TDM审核', N'测试流程', @p1, 0)", caseNo, DateTime.Now);
            // Tasks 1 and 3 are sent to this check and wait for it, while task 2 stays outside.
            WorkflowData.Execute("UPDATE " + Tasks + " SET 审核ID = @p0, 审核状态 = N'待审核', 是否送审 = 1 WHERE 任务编号 IN ('TDMT-1', 'TDMT-3')", check);
            try
            {
                JObject verify = Get("GetEquipmentNeedVerifyTasks?userID=" + WorkflowData.UserA + "&pageSize=10&pageIndex=1&sortFields=" + Q("任务编号") + "&direction=asc&caseNo=" + caseNo);
                // Sorted by task code ascending, the check lists exactly the two tasks sent to it.
                Assert.That(verify["getMe"].Select(t => (string)t["TaskCode"]), Is.EqualTo(new[] { "TDMT-1", "TDMT-3" }), verify.ToString());
                Assert.That((string)Get("GetEquipmentNeedVerifyTasks?userID=" + WorkflowData.UserA + "&pageSize=10&pageIndex=1&sortFields=&direction=&caseNo=TDM-无此工单")["say"]["statusCode"], Is.EqualTo("1002"));

                // Withdrawing the check names it by ID together with the table holding its tasks.
                JObject back = Get("DrawBackCheckInfo?userID=" + WorkflowData.UserA + "&id=" + check + "&taskTableName=" + Q(Tasks));
                Assert.That((string)back["statusCode"], Is.EqualTo("0000"), back.ToString());
                // The withdrawal resets both tasks to 未审核, with check ID 0 and not sent.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM " + Tasks + " WHERE 审核状态 = N'未审核' AND 审核ID = 0 AND 是否送审 = 0"), Is.EqualTo(2), "its tasks are unchecked again");
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备养护审核表 WHERE ID = @p0", check), Is.EqualTo(0));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(0), "its work order is withdrawn");

                // Withdrawing the same check again fails with 1004, since its row is gone.
                JObject again = Get("DrawBackCheckInfo?userID=" + WorkflowData.UserA + "&id=" + check + "&taskTableName=" + Q(Tasks));
                Assert.That((string)again["statusCode"], Is.EqualTo("1004"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 = @p0", caseNo);
                // The tasks go back to the state the setup gave them, so the feedback counts of
                // other tests still hold.
                WorkflowData.Execute("UPDATE " + Tasks + " SET 审核ID = NULL, 审核状态 = N'已完成', 是否送审 = NULL WHERE 任务编号 IN ('TDMT-1', 'TDMT-3')");
            }
        }
    }
}
