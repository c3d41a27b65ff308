/*
 * Exercises the case management and new-notice services end to end. Each test writes rows straight
 * into the database through WorkflowData, calls endpoints through Site.Get or Site.Post, and
 * checks the JSON or XML answer and often the rows left behind. Configuration runs once before any
 * test and builds the event type, its tables, the flow's node and field rows. RemoveConfiguration
 * clears all of these by their fixed names at the end. Maintenance tests add their business rows
 * through CareConfiguration, which inserts them once and skips them on later calls. Tests share
 * these tables, so most checks filter on codes made unique with a Guid or on the test's own rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 302_TelnoDex's case management service (Services/TelnoDex/REST/CaseManageREST.svc) and 318_AldeLia's
    /// new task notices (AldeLia/NewNotificationREST.svc), through the started program, with the
    /// configuration and data the tests put into the database stand-in: an event type whose events are
    /// in TD_测试事件表 and whose work orders run on WorkflowData's flow (测试流程), created through the
    /// workflow engine's service.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TelnoDexTests
    {
        /// <summary>
        /// Base paths of the services called; each endpoint name is appended to them, and EngineNs
        /// is the namespace the engine's SOAP calls and results are read under.
        /// </summary>
        const string Svc = "/Services/TelnoDex/REST/CaseManageREST.svc/";
        const string Notices = "/AldeLia/NewNotificationREST.svc/";
        const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", EngineNs = "http://MelveTec.WFServices.org/";
        /// <summary>
        /// Names of the event type, business type and tables that Configuration creates; teardown
        /// drops and deletes by these names, so every test's rows in them go too.
        /// </summary>
        const string EventName = "TD测试事件", EventTable = "TD_测试事件表", CaseTable = "TD_测试工单表", SubSystem = "TD业务";
        const string GisLayer = "TD测试阀门层";
        /// <summary>
        /// MetaFlow only gets node rows from the meta test; Care names the maintenance business
        /// that CareConfiguration binds to the task, ledger and feedback tables.
        /// </summary>
        const string MetaFlow = "TD测试流程", Care = "TD阀门养护", TaskTable = "TD_阀门任务表", AccountTable = "TD_阀门台账表", FeedbackTable = "TD_阀门反馈表";

        /// <summary>
        /// Most answers carry a say block with statusCode and errMsg next to the getMe payload; a
        /// few endpoints (UpdateGISInfo, DrawbackEvent, PostFlowNodeData) put statusCode and errMsg
        /// at the top.
        /// </summary>
        static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Svc + path));
        }

        /// <summary>
        /// The notices service answers in XML, so its text is loaded into a document for Tips and
        /// Text to read.
        /// </summary>
        static XmlDocument GetXml(string path)
        {
            var doc = new XmlDocument();
            doc.LoadXml(Site.Get(Notices + path));
            return doc;
        }

        /// <summary>
        /// Escapes a query value so the Chinese names, semicolons and quotes the tests send reach
        /// the service unchanged.
        /// </summary>
        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            // Clears what an interrupted earlier run may have left, so the CREATE TABLE statements
            // below do not fail on an existing name.
            RemoveConfiguration();
            MobileSettings.Ensure();
            WorkflowData.EnsureFlow();
            // 工单编号 links an event to its work order, and 是否删除 is the deleted flag the case queries
            // read.
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 更新状态 nvarchar(50), 更新时间 datetime, 工单编号 varchar(50))");
            // Work-order table shared by both flow nodes: 受理 fills 处理意见 and 现场照片, 审核 fills 审核意见.
            WorkflowData.Execute("CREATE TABLE " + CaseTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 处理意见 nvarchar(200), 现场照片 nvarchar(500), 审核意见 nvarchar(200))");
            // Task, ledger and feedback tables used only by the maintenance tests, bound to the
            // business in CareConfiguration.
            WorkflowData.Execute("CREATE TABLE " + TaskTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 反馈ID int, 计划ID int, 是否存在 int, 任务养护人 nvarchar(200), 开始时间 datetime, 审核状态 nvarchar(20), 养护类型 nvarchar(20), 完成时间 datetime, 结束时间 datetime, 延期时间 varchar(20), 所属站点 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE " + AccountTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), GIS编号 varchar(50), 坐标位置 varchar(100), 是否删除 int, 所属站点 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE " + FeedbackTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 检查结果 nvarchar(50), 备注 nvarchar(200))");

            // Registers the event type under business type TD维修 with its main table and 地址 as
            // summary field; the type list, done box and count tests query by TD维修.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (@p0, N'TD维修', @p1, N'地址', N',业务系统', 1)", EventName, EventTable);
            WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, N'测试流程')", EventName);
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'测试流程', 'case.html')");
            // One node row per step of 测试流程, each naming the work-order table and its own field
            // set; the form and flow-data endpoints build one node per row.
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (N'测试流程', N'受理', N'处理', @p0, N'处理意见,现场照片')", CaseTable);
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (N'测试流程', N'审核', N'审核', @p0, N'审核意见')", CaseTable);
            // 显示顺序 decides the form order: in the event table 事件编号 (1) and 事件状态 (3) sit in 基本信息
            // and 地址 (2) in 位置, so the meta test expects groups 基本信息 then 位置.
            Field(CaseTable, "处理意见", "处理意见", "处理", "文本框", 1);
            Field(CaseTable, "现场照片", "现场照片", "处理", "图片", 2);
            Field(CaseTable, "审核意见", "审核意见", "审核", "文本框", 3);
            Field(EventTable, "事件编号", "编号", "基本信息", "文本框", 1);
            Field(EventTable, "地址", "事发地址", "位置", "文本框", 2);
            Field(EventTable, "事件状态", "状态", "基本信息", "文本框", 3);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            // DROP TABLE IF EXISTS keeps teardown usable when setup stopped part way or a table
            // was never made.
            foreach (string table in new[] { EventTable, CaseTable, TaskTable, FeedbackTable, AccountTable })
            {
                WorkflowData.Execute("DROP TABLE IF EXISTS " + table);
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
            }
            // Deletes configuration rows and the rows individual tests add (nodes of MetaFlow,
            // maintenance businesses, menus, cached counts, device registration, GIS reports), so
            // the fixture leaves nothing behind by name.
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'测试流程'");
            WorkflowData.Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 IN (N'测试流程', @p0)", MetaFlow);
            WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 IN (@p0, N'TD阀门巡查')", Care);
            WorkflowData.Execute("DELETE FROM 设备养护反馈配置表 WHERE 业务名称 = @p0", Care);
            WorkflowData.Execute("DELETE FROM SYSPURVIEW WHERE RESID IN (SELECT NODEID FROM SYSMENUTREE WHERE VISIBLE = @p0)", SubSystem);
            WorkflowData.Execute("DELETE FROM SYSMENUTREE WHERE VISIBLE = @p0", SubSystem);
            WorkflowData.Execute("DELETE FROM 工单用户工单数量缓存表 WHERE 菜单名称 = N'在办工单'");
            WorkflowData.Execute("DELETE FROM RE_USER_NOTIFICATION WHERE registration_id = 'dev-td-b'");
            WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_REPORT WHERE LayerName = @p0", GisLayer);
            WorkflowData.Execute("DELETE FROM 工单设备编辑配置表 WHERE 图层名称 = @p0", GisLayer);
        }

        static void Field(string table, string name, string alias, string group, string shape, int order)
        {
            // One field display row: type 文本, editable (只读 0), no validation rule, 可否补正 1; order
            // is 显示顺序.
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p2, @p3, N'文本', @p4, 0, '', 1, @p5)",
                table, name, alias, group, shape, order);
        }

        /// <summary>
        /// An event of TD_测试事件表 with its work order: a case of 测试流程 that user A (测试甲) creates
        /// through the engine, at 受理 in A's hands.
        /// </summary>
        static string OpenCase(string eventCode)
        {
            // A fresh case number per call, so many tests can open cases without clashing; the
            // engine is asked to use it as the custom case number.
            string caseNo = "TD-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // Creates the case through the engine's SOAP CreateNewCase for user A and the flow,
            // then reads the result element.
            string created = Soap.Result(Soap.Call(Engine, EngineNs, "CreateNewCase",
                "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>测试工单</CaseName>"), EngineNs, "CreateNewCase");
            // The engine must echo the requested number, since the rows below and the tests look
            // the case up by it.
            Assert.That(created, Is.EqualTo(caseNo));
            // The event row points at the case through 工单编号; the 工单流程状态表 row (是否结束 0) then ties
            // event, case and flow together for the case endpoints.
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 是否删除, 工单编号) VALUES (@p0, @p1, N'处理中', N'长江路1号', N'测试甲', @p2, 0, @p3)",
                eventCode, EventName, DateTime.Now, caseNo);
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, @p2, N'测试流程', @p3, 0)",
                eventCode, caseNo, EventName, DateTime.Now);
            return caseNo;
        }

        /// <summary>A test's case taken out of A's hands (the notices count A's cases at hand).</summary>
        static void CloseCase(string caseNo)
        {
            // Only the in-hand row goes; the event and flow-state rows stay, and the tests cope by
            // filtering on their own codes.
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
        }

        [Test]
        public void FlowNodeMetaComesFromTheNodesConfiguration()
        {
            // MetaFlow's 受理 node lists 事件编号 and 地址 but not 事件状态, though all three have field rows
            // for the table.
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 表名, 字段集) VALUES (@p0, N'受理', @p1, N'事件编号,地址')", MetaFlow, EventTable);
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 地址, 事件状态) VALUES ('TD-0001', @p0, N'长江路1号', N'待处理')", EventName);

            // The answer groups fields in display order, shows 地址 under its alias 事发地址, and gives
            // values only for the two fields of the node's set, read from event TD-0001.
            JObject answer = Get("GetFlowNodeMeta?flowName=" + Q(MetaFlow) + "&nodeName=" + Q("受理") + "&eventCode=TD-0001");
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            JObject meta = (JObject)answer["getMe"][0];
            Assert.That(meta["Groups"].Select(g => (string)g["GroupName"]), Is.EqualTo(new[] { "基本信息", "位置" }));
            Assert.That((string)meta["Groups"][1]["Schema"][0]["Alias"], Is.EqualTo("事发地址"));
            Assert.That(meta["Values"].ToDictionary(v => (string)v["FieldName"], v => (string)v["FieldValue"]),
                Is.EquivalentTo(new Dictionary<string, string> { { "事件编号", "TD-0001" }, { "地址", "长江路1号" } }),
                "the fields of the node's field set only, with the event's values");

            // A flow with no node configuration answers 1001 with 流程信息未配置.
            answer = Get("GetFlowNodeMeta?flowName=" + Q("TD未配置流程") + "&nodeName=" + Q("受理") + "&eventCode=");
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)answer["say"]["errMsg"], Does.Contain("流程信息未配置"));
        }

        [Test]
        public void TheFlowTableInfoOfACaseGivesItsTablesFormsWithTheCasesValues()
        {
            string caseNo = OpenCase("TD-FT-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // A filled work-order row for the case, so the form carries its value back.
                WorkflowData.Execute("INSERT INTO " + CaseTable + " (工单编号, 处理意见) VALUES (@p0, N'已关阀')", caseNo);

                // Asked at the node the case stands on, the answer marks 受理 as edit and every
                // field as editable (ReadOnly 0).
                JObject answer = Get("GetFlowTableInfo?eventCode=&caseNo=" + caseNo + "&flowName=" + Q("测试流程") + "&nodeName=" + Q("受理"));
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                JToken info = answer["getMe"][0];
                Assert.That(info["FlowInfoConfig"].Select(c => (string)c["NodeName"] + (string)c["ViewState"]), Is.EqualTo(new[] { "受理edit" }), "the step at hand");
                JToken table = info["TableMetaDatas"].Single(t => (string)t["TableName"] == CaseTable);
                Assert.That(table["FlowNodeMeta"]["Values"].Single(v => (string)v["FieldName"] == "处理意见")["FieldValue"].ToString(), Is.EqualTo("已关阀"));
                Assert.That(table["FlowNodeMeta"]["Groups"].SelectMany(g => g["Schema"]).Select(f => (int)f["ReadOnly"]), Has.All.EqualTo(0));

                // The overview variant returns the same tables but with every field ReadOnly 1.
                JObject overview = Get("CaseOverviewGetFlowTableInfo?eventCode=&caseNo=" + caseNo + "&flowName=" + Q("测试流程") + "&nodeName=" + Q("受理"));
                Assert.That(overview["getMe"][0]["TableMetaDatas"].SelectMany(t => t["FlowNodeMeta"]["Groups"]).SelectMany(g => g["Schema"]).Select(f => (int)f["ReadOnly"]), Has.All.EqualTo(1), "the overview only shows");

                // Without a node name the call answers 2001.
                JObject refused = Get("GetFlowTableInfo?eventCode=&caseNo=" + caseNo + "&flowName=" + Q("测试流程") + "&nodeName=");
                Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("2001"));
            }
            finally
            {
                CloseCase(caseNo);
            }
        }

        [Test]
        public void AnEventsDetailIsFoundFromItsTypeAndFromItsWorkOrder()
        {
            string eventCode = "TD-ED-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string caseNo = OpenCase(eventCode);
            try
            {
                // The main table is taken from the type list the service reports for TD维修, not
                // from the constant, so both endpoints are checked against each other.
                JObject types = Get("GetAllEventInfoList?bizType=" + Q("TD维修") + "&eventName=");
                JToken type = types["getMe"].Single(t => (string)t["EventName"] == EventName);
                JObject detail = Get("GetEventDetailInfo?tableName=" + Q((string)type["EventMainTable"]) + "&eventName=" + Q(EventName) + "&eventCode=" + eventCode + "&fieldGroup=");
                Assert.That((string)detail["say"]["statusCode"], Is.EqualTo("0000"), detail.ToString());
                Assert.That(detail["getMe"][0]["Values"].Single(v => (string)v["FieldName"] == "地址")["FieldValue"].ToString(), Is.EqualTo("长江路1号"));

                // Lookup by case number goes through the flow-state row OpenCase wrote to find the
                // event.
                JObject fromCase = Get("GetEventDetailInfoFromCase?caseNo=" + caseNo);
                Assert.That(fromCase["getMe"][0]["Values"].Single(v => (string)v["FieldName"] == "事件编号")["FieldValue"].ToString(), Is.EqualTo(eventCode), fromCase.ToString());

                // An unknown case answers 1004 with a null getMe.
                JObject refused = Get("GetEventDetailInfoFromCase?caseNo=TD-无此工单");
                Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1004"));
                Assert.That(refused["getMe"].Type, Is.EqualTo(JTokenType.Null));
            }
            finally
            {
                CloseCase(caseNo);
            }
        }

        [Test]
        public void ACasesFlowMapShowsItsStepAtHandWithItsUndertaker()
        {
            string caseNo = OpenCase("TD-FM-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                JObject map = Get("GetCaseFlowMap?caseNo=" + caseNo + "&userId=");
                Assert.That((string)map["say"]["statusCode"], Is.EqualTo("0000"), map.ToString());
                // A new case has one node, 受理, in state DOING with user A as undertaker; the three
                // values are joined so one comparison checks them all.
                Assert.That(map["getMe"].Select(n => (string)n["nodeName"] + (string)n["nodeState"] + (string)n["undertakeMan"]), Is.EqualTo(new[] { "受理DOING测试甲" }), map.ToString());
                Assert.That(Get("GetCaseFlowMap?caseNo=" + caseNo + "&userId=" + WorkflowData.UserB)["getMe"], Is.Empty, "B holds no step of it");
            }
            finally
            {
                CloseCase(caseNo);
            }
        }

        [Test]
        public void TheGisReportsOfALayerAreListedWithTheirNewAttributesAndCountedUntilUpdated()
        {
            // Edit configuration for the layer: its feedback table and the attribute fields 口径 and
            // 材质.
            WorkflowData.Execute("INSERT INTO 工单设备编辑配置表 (图层名称, 反馈表名, 字段集, GIS图层) VALUES (@p0, 'TD_阀门编辑表', N'口径,材质', @p0)", GisLayer);
            // Every report shares this insert with IsUpdate 0 (not yet updated); NewAtt holds
            // name:value pairs separated by commas.
            string report = "INSERT INTO CIV_PATROL_ATT_REPORT (工单编号, 事件状态, 上报人名称, 上报时间, LayerName, Operation, OldGeom, NewGeom, NewAtt, IsUpdate) VALUES (@p0, @p1, N'测试甲', @p2, @p3, @p4, @p5, @p6, @p7, 0)";
            // C1 is an hour older than C2, which fixes their order under the ascending sort below.
            WorkflowData.Execute(report, "TDG-C1", "待处理", DateTime.Now.AddHours(-1), GisLayer, "新增", "", "100,200", "口径:200,材质:钢");
            WorkflowData.Execute(report, "TDG-C2", "待处理", DateTime.Now, GisLayer, "编辑", "10,20", "", "口径:300,口径:400");
            // C3 has state 无效 and must be left out of the list.
            WorkflowData.Execute(report, "TDG-C3", "无效", DateTime.Now, GisLayer, "新增", "", "1,2", "口径:100");
            // History row on C1 at node GIS属性更新; its operator's name comes back as C1's VerifyMan.
            WorkflowData.Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) VALUES ('TDG-C1', N'GIS属性更新', N'测试乙', @p0, 1)", DateTime.Now);

            // Sorted by 上报时间 ascending: C1 before C2, C3 dropped, so totalRcdNum is 2.
            JObject list = Get("GetGISInfoList?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=asc&layerName=" + Q(GisLayer) + "&updateState=&info=&operation=&dateFrom=&dateTo=&userID=");
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(2), "the void report is left out: " + list);
            JToken first = list["getMe"][0], second = list["getMe"][1];
            // C1's NewAtt '口径:200,材质:钢' splits into two cells in their written order.
            Assert.That(first["WebRow"].Select(c => (string)c["FieldName"] + "=" + (string)c["FieldValue"]), Is.EqualTo(new[] { "口径=200", "材质=钢" }));
            Assert.That((string)first["VerifyMan"], Is.EqualTo("测试乙"));
            // C2 has an empty NewGeom, so its XY falls back to OldGeom 10,20; its NewAtt
            // '口径:300,口径:400' names 口径 twice and only 300 is kept.
            Assert.That((string)second["XY"], Is.EqualTo("10,20"), "an edit without a new geometry stays where it was");
            Assert.That(second["WebRow"].Select(c => (string)c["FieldValue"]), Is.EqualTo(new[] { "300" }), "a repeated attribute keeps its first value");

            JObject export = Get("ExportGISInfoList?layerName=" + Q(GisLayer));
            Assert.That((string)export["say"]["statusCode"], Is.EqualTo("0000"), export.ToString());
            Assert.That((string)export["getMe"][0], Does.EndWith(".xlsx"));

            // Marks C1 updated by its ID; the count with editType=1 then leaves only C2 on the
            // layer, so Num is 1.
            Assert.That((string)Get("UpdateGISInfo?id=" + (int)first["ID"])["statusCode"], Is.EqualTo("0000"));
            JObject counts = Get("GetGISInfoListNum?updateState=&info=&operation=&dateFrom=&dateTo=&userID=&editType=1");
            Assert.That((int)counts["getMe"].Single(c => (string)c["Status"] == GisLayer)["Num"], Is.EqualTo(1), "only the report not yet updated: " + counts);

            // An id of 0 answers 1004, and a sort field carrying ';drop' is refused with 1001.
            Assert.That((string)Get("UpdateGISInfo?id=0")["statusCode"], Is.EqualTo("1004"));
            Assert.That((string)Get("GetGISInfoList?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间;drop") + "&direction=&layerName=&updateState=&info=&operation=&dateFrom=&dateTo=&userID=")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void TheLeakEventTypesAreTheDistinctValuesOfTheFieldAsked()
        {
            // Two events with the same state value, so the distinct list must hold TD泄漏 once.
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态) VALUES ('TD-LK-1', @p0, N'TD泄漏'), ('TD-LK-2', @p0, N'TD泄漏')", EventName);
            JObject types = Get("GetLeakEventTypeList?tableName=" + EventTable + "&typeField=" + Q("事件状态"));
            Assert.That(types["getMe"].Select(t => (string)t).Count(t => t == "TD泄漏"), Is.EqualTo(1), types.ToString());

            // An unknown table answers 2001.
            JObject refused = Get("GetLeakEventTypeList?tableName=TD_无此表&typeField=" + Q("事件状态"));
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("2001"));
        }

        [Test]
        public void ARolesUsersAreListedByTheRolesName()
        {
            JObject users = Get("GetRoleInfo?role=" + Q("受理岗"));
            // Role 受理岗 lists only user A, id and name joined; an empty role answers 1001.
            Assert.That(users["getMe"].Select(u => (string)u["用户ID"] + (string)u["用户名"]), Is.EqualTo(new[] { WorkflowData.UserA + "测试甲" }), users.ToString());
            Assert.That((string)Get("GetRoleInfo?role=")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void ProjectFlowDataGivesEachNodesFilledFieldsAndFiles()
        {
            // The case exists only as a work-order row and one finished LANDFLOWGLOB step; no
            // engine case is created.
            string caseNo = "TD-PM-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            WorkflowData.Execute("INSERT INTO " + CaseTable + " (工单编号, 处理意见, 现场照片) VALUES (@p0, N'已关阀', 'photos/a.jpg')", caseNo);
            // ID0 is taken as MAX + 1 because the row is written directly; COALESCE gives 1 on an
            // empty table.
            int step = Convert.ToInt32(WorkflowData.Scalar("SELECT COALESCE(MAX(ID0), 0) + 1 FROM LANDFLOWGLOB"));
            // A start-activity step with 历史标志 1, 现状标志 0 and a finish time, which the service shows
            // as 受理 finished.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 历史标志, 现状标志) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p5, 1, 0)",
                step, caseNo, WorkflowData.FlowId, WorkflowData.StartActivity, WorkflowData.UserA, DateTime.Now);

            JObject answer = Get("GetProjectFlowData?flowName=" + Q("测试流程") + "&caseNo=" + caseNo);
            Assert.That((string)answer["say"]["errMsg"], Is.Empty, answer.ToString());
            // 受理's set holds 处理意见 (filled) and 现场照片 (a picture field, listed under files), so
            // indexVal is 1/1; 审核's only field 审核意见 is empty, so 0/1 and unfinished.
            JToken accept = answer["getMe"].Single(n => (string)n["name"] == "受理"), check = answer["getMe"].Single(n => (string)n["name"] == "审核");
            Assert.That((string)accept["otherData"]["indexVal"], Is.EqualTo("1/1"), "处理意见 filled; the photo is a file");
            Assert.That((string)accept["files"][0]["fieldName"], Is.EqualTo("现场照片"));
            Assert.That((string)accept["files"][0]["fileData"]["paths"], Is.EqualTo("photos/a.jpg"));
            Assert.That((bool)accept["isFinish"], Is.True, "its step is finished");
            Assert.That((string)check["otherData"]["indexVal"], Is.EqualTo("0/1"));
            Assert.That((bool)check["isFinish"], Is.False);
            // totalRcdNum is the largest file count of any node: 受理's single photo.
            Assert.That((int)answer["totalRcdNum"], Is.EqualTo(1), "the most files of a node");

            // An unknown flow gives errMsg 获取节点信息失败 and an empty getMe.
            answer = Get("GetProjectFlowData?flowName=" + Q("TD无此流程") + "&caseNo=" + caseNo);
            Assert.That((string)answer["say"]["errMsg"], Does.Contain("获取节点信息失败"));
            Assert.That(answer["getMe"], Is.Empty);
        }

        static void CareConfiguration()
        {
            // Several tests call this and the rows last until RemoveConfiguration, so a second
            // call inserts nothing.
            if (Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM 设备养护配置表 WHERE 业务名称 = @p0", Care)) > 0)
                return;
            // 手持任务列表字段 sets the mobile row's fields; 台账检索字段 ',设备名称,GIS编号,' comes back without its
            // outer commas as ledgerFastIndexes; 计划养护类型 gives plan types 月检 and 季检.
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 手持任务列表字段, 台账显示字段, 任务显示字段集, 任务字段集, 台账检索字段, 计划养护类型) VALUES (@p0, @p1, @p2, N'任务编号,设备名称,养护类型', N'设备名称', N'任务编号,设备名称,反馈状态', N'任务编号,设备名称', N',设备名称,GIS编号,', N'月检,季检')", Care, AccountTable, TaskTable);
            WorkflowData.Execute("INSERT INTO 设备养护反馈配置表 (业务名称, 反馈类型, 设备反馈表, 包含字段集) VALUES (@p0, '', @p1, N'检查结果,备注')", Care, FeedbackTable);
            Field(TaskTable, "任务编号", "任务编号", "任务", "文本框", 1);
            // 设备名称 has alias 阀门, the key the task lists show it under.
            Field(AccountTable, "设备名称", "阀门", "台账", "文本框", 2);
            Field(AccountTable, "GIS编号", "GIS编号", "台账", "文本框", 4);
            Field(TaskTable, "养护类型", "养护类型", "任务", "文本框", 3);
        }

        [Test]
        public void TheMobileTaskListHoldsTheUsersDispatchedTasksNearestFirst()
        {
            CareConfiguration();
            // 他人阀 sits one unit from 近阀 but only user B holds its task, so distance alone cannot
            // bring it in.
            WorkflowData.Execute("INSERT INTO " + AccountTable + " (设备名称, GIS编号, 坐标位置) VALUES (N'近阀', 'FM-1', '100,100'), (N'远阀', 'FM-2', '1200,100'), (N'他人阀', 'FM-3', '100,101')");
            // 计划ID links each task to its ledger row by GIS编号.
            string task = "INSERT INTO " + TaskTable + " (任务编号, 计划ID, 是否存在, 任务养护人, 开始时间, 审核状态, 养护类型) VALUES (@p0, (SELECT ID FROM " + AccountTable + " WHERE GIS编号 = @p1), 1, @p2, @p3, @p4, N'巡检')";
            // TDM-1's 任务养护人 lists two users, user A among them, so it counts as A's task.
            WorkflowData.Execute(task, "TDM-1", "FM-2", "测试乙,测试甲", DateTime.Today, "已分派");
            WorkflowData.Execute(task, "TDM-2", "FM-1", "测试甲", DateTime.Today, "已分派");
            // TDM-3 is B's only and TDM-4 is 已完成, so neither is listed for A.
            WorkflowData.Execute(task, "TDM-3", "FM-3", "测试乙", DateTime.Today, "已分派");
            WorkflowData.Execute(task, "TDM-4", "FM-1", "测试甲", DateTime.Today, "已完成");

            JObject answer = Get("GetEquipmentMaintenanceTasksToMobile?userID=" + WorkflowData.UserA + "&pageSize=10&pageIndex=1&sortFields=" + Q("距离") + "&direction=asc&bizName=" + Q(Care) +
                "&dateFrom=&dateTo=&station=&orderTime=&position=" + Q("103,104"));
            // Of four tasks only TDM-1 and TDM-2 are A's and 已分派, so totalRcdNum is 2.
            Assert.That((int)answer["totalRcdNum"], Is.EqualTo(2), answer.ToString());
            var rows = answer["getMe"].Select(r => r["MobileRow"].ToDictionary(c => (string)c["FieldName"], c => (string)c["FieldValue"])).ToList();
            Assert.That(rows.Select(r => r["阀门"]), Is.EqualTo(new[] { "近阀", "远阀" }), "测试甲's dispatched tasks, the nearest first");
            // From 103,104 to 近阀 at 100,100 is √(3²+4²) = 5 m, shown 5.0米; to 远阀 at 1200,100 about
            // 1097 m, shown 1.1公里.
            Assert.That(rows[0]["距离"], Is.EqualTo("5.0米"));
            Assert.That(rows[1]["距离"], Is.EqualTo("1.1公里"));
            Assert.That((string)answer["getMe"][0]["TaskCode"], Is.EqualTo("TDM-2"));

            // With no user the call answers 1001 and its message.
            JObject refused = Get("GetEquipmentMaintenanceTasksToMobile?userID=&pageSize=10&pageIndex=1&sortFields=&direction=&bizName=" + Q(Care) + "&dateFrom=&dateTo=&station=&orderTime=&position=");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)refused["say"]["errMsg"], Is.EqualTo("用户未登录或不明确的业务名称"));
        }

        [Test]
        public void TheMobileTaskListServesFieldsWithoutTheMaintenanceTypeAndNoSortField()
        {
            CareConfiguration();
            // A second business with only 手持任务列表字段 set, called with no sort field; its task must
            // still be listed.
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 手持任务列表字段) VALUES (N'TD阀门巡查', @p0, @p1, N'任务编号')", AccountTable, TaskTable);
            WorkflowData.Execute("INSERT INTO " + AccountTable + " (设备名称, GIS编号) VALUES (N'巡查阀', 'FN-1')");
            WorkflowData.Execute("INSERT INTO " + TaskTable + " (任务编号, 计划ID, 是否存在, 任务养护人, 审核状态) VALUES ('TDN-1', (SELECT ID FROM " + AccountTable + " WHERE GIS编号 = 'FN-1'), 1, N'测试乙', N'已分派')");
            JObject answer = Get("GetEquipmentMaintenanceTasksToMobile?userID=" + WorkflowData.UserB + "&pageSize=10&pageIndex=1&sortFields=&direction=asc&bizName=" + Q("TD阀门巡查") +
                "&dateFrom=&dateTo=&station=&orderTime=&position=");
            Assert.That(answer["getMe"].Select(t => (string)t["TaskCode"]), Does.Contain("TDN-1"), answer.ToString());
        }

        [Test]
        public void TheWebTaskListPagesTheTasksOfExistingDevicesWithTheirStateCounts()
        {
            CareConfiguration();
            // 是否删除 1 marks 废阀 as deleted.
            WorkflowData.Execute("INSERT INTO " + AccountTable + " (设备名称, GIS编号, 是否删除) VALUES (N'东阀', 'FW-1', 0), (N'废阀', 'FW-2', 1)");
            string task = "INSERT INTO " + TaskTable + " (任务编号, 计划ID, 是否存在, 审核状态, 完成时间) VALUES (@p0, (SELECT ID FROM " + AccountTable + " WHERE GIS编号 = @p1), @p2, @p3, @p4)";
            // TDW-1 and TDW-2 are on 东阀, TDW-3 and TDW-4 on the deleted 废阀, and TDW-5 has 是否存在 0.
            WorkflowData.Execute(task, "TDW-1", "FW-1", 1, "已分派", DBNull.Value);
            WorkflowData.Execute(task, "TDW-2", "FW-1", 1, "已完成", DateTime.Today);
            // Only TDW-2 gets a feedback ID, which the ID query with feedBackState=1 picks out.
            WorkflowData.Execute("UPDATE " + TaskTable + " SET 反馈ID = 7 WHERE 任务编号 = 'TDW-2'");
            WorkflowData.Execute(task, "TDW-3", "FW-2", 1, "已完成", DateTime.Today);
            WorkflowData.Execute(task, "TDW-4", "FW-2", 1, "已分派", DBNull.Value);
            WorkflowData.Execute(task, "TDW-5", "FW-1", 0, "已分派", DBNull.Value);
            // taskInfo TDW keeps the query to these tasks; pages of two, descending by 任务编号.
            string query = "?userID=" + WorkflowData.UserA + "&planType=&cureMan=&taskInfo=TDW&pageSize=2&pageIndex=1&sortFields=" + Q("任务编号") + "&direction=desc&bizName=" + Q(Care) +
                "&dateFrom=&dateTo=&endDateFrom=&endDateTo=&checkState=&station=&area=&gisCode=&notStartTime=0&typeValve=&pageType=&taskField=";

            JObject answer = Get("GetEquipmentMaintenanceScheduleTasks" + query + "&deviceID=&feedBackState=&id=");
            // TDW-4 and TDW-5 drop out, leaving TDW-1, TDW-2 and TDW-3; the first page of two in
            // descending order is TDW-3, TDW-2.
            Assert.That((int)answer["totalRcdNum"], Is.EqualTo(3), "a deleted device's unfinished task and a removed task are left out: " + answer);
            var rows = answer["getMe"].Select(r => r["WebRow"].ToDictionary(c => (string)c["FieldName"], c => (string)c["FieldValue"])).ToList();
            Assert.That(rows.Select(r => r["任务编号"]), Is.EqualTo(new[] { "TDW-3", "TDW-2" }));
            Assert.That(rows.Select(r => r["阀门"] + r["反馈状态"]), Is.EqualTo(new[] { "废阀已反馈", "东阀已反馈" }));

            // Counts over the same three: TDW-1 已分派, TDW-2 and TDW-3 已完成, 3 in all.
            JObject counts = Get("GetTaskBoxStateNum" + query);
            var states = counts["getMe"].ToDictionary(c => (string)c["Status"], c => (int)c["Num"]);
            Assert.That(new[] { states["已分派"], states["已完成"], states["全部"] }, Is.EqualTo(new[] { 1, 2, 3 }), counts.ToString());

            // The export covers all three tasks, not only the page.
            JObject exported = Get("EquipmentMaintenanceScheduleTasksExport" + query);
            Assert.That((int)exported["totalRcdNum"], Is.EqualTo(3), exported.ToString());
            Assert.That((string)exported["getMe"][0], Does.EndWith(".xlsx"));

            JObject ids = Get("GetEquipmentMaintenanceScheduleTasksID?userID=" + WorkflowData.UserA + "&cureMan=&taskInfo=TDW&bizName=" + Q(Care) +
                "&dateFrom=&dateTo=&endDateFrom=&endDateTo=&checkState=&station=&area=&gisCode=&deviceID=&feedBackState=1&notStartTime=0&id=");
            Assert.That(ids["getMe"].Select(i => (string)i), Is.EqualTo(new[] { WorkflowData.Scalar("SELECT ID FROM " + TaskTable + " WHERE 任务编号 = 'TDW-2'").ToString() }), "the one with a feedback: " + ids);

            // Device FW-1's history holds TDW-1 and TDW-2 (TDW-5 is removed), each tagged with the
            // layer asked.
            JObject history = Get("GetHistoryMaintenanceScheduleTasks?userID=" + WorkflowData.UserA + "&bizName=" + Q(Care) + "&gisCode=FW-1&gisLayer=" + Q("阀门"));
            Assert.That(history["getMe"].Select(t => (string)t["TaskCode"]), Is.EquivalentTo(new[] { "TDW-1", "TDW-2" }), "the device's tasks: " + history);
            Assert.That(history["getMe"].Select(t => (string)t["GisLayer"]), Has.All.EqualTo("阀门"));

            // An unknown business answers 1002 with an empty getMe.
            JObject refused = Get("GetEquipmentMaintenanceScheduleTasks" + query.Replace(Q(Care), Q("TD无此养护")) + "&deviceID=&feedBackState=&id=");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1002"));
            Assert.That(refused["getMe"], Is.Empty);
        }

        [Test]
        public void AMaintenanceBusinessGivesItsLedgerSearchFormAndItsPlanTypes()
        {
            CareConfiguration();
            JObject config = Get("GetMaintenceConfig?bizName=" + Q(Care));
            Assert.That((string)config["getMe"][0]["ledgerFastIndexes"], Is.EqualTo("设备名称,GIS编号"), config.ToString());
            JObject form = Get("GetMaintenceQueryConfig?bizName=" + Q(Care));
            Assert.That(form["getMe"][0]["Groups"].SelectMany(g => g["Schema"]).Select(f => (string)f["FieldName"]), Is.EqualTo(new[] { "设备名称", "GIS编号" }), form.ToString());
            Assert.That(Get("GetMaintenancePlanCureType?bizName=" + Q(Care))["getMe"].Select(t => (string)t), Is.EqualTo(new[] { "月检", "季检" }));
            JObject feedbacks = Get("GetMaintenanceFBConfigList?bizName=" + Q(Care));
            Assert.That(feedbacks["getMe"].Select(f => (string)f["deviceFBTbl"] + ":" + (string)f["fileds"]), Is.EqualTo(new[] { FeedbackTable + ":检查结果,备注" }), feedbacks.ToString());

            // An unknown business answers 1003.
            JObject refused = Get("GetMaintenceConfig?bizName=" + Q("TD无此养护"));
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1003"));
        }

        [Test]
        public void StationTasksAreCountedByStateUnderTheStationsAndPeriodsAsked()
        {
            const string care = "TD场站养护";
            string[] tables = { "TD_场站表", "TD_场站设备表", "TD_场站台账表", "TD_场站任务表" };
            try
            {
                WorkflowData.Execute("CREATE TABLE TD_场站表 (ID int IDENTITY(1,1) PRIMARY KEY, 名称 nvarchar(50), 设备类型 nvarchar(50))");
                WorkflowData.Execute("CREATE TABLE TD_场站设备表 (ID int IDENTITY(1,1) PRIMARY KEY, PID int, 名称 nvarchar(50), 编号 varchar(50), 设备类型 nvarchar(50), 部件名称 nvarchar(50), 部件类型 nvarchar(50))");
                WorkflowData.Execute("CREATE TABLE TD_场站台账表 (ID int IDENTITY(1,1) PRIMARY KEY, PID int, 设备类型 nvarchar(50), 养护内容 nvarchar(50), 养护周期 nvarchar(20), 业务名称 nvarchar(50))");
                WorkflowData.Execute("CREATE TABLE TD_场站任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 设备ID int, 任务编号 varchar(50), 审核状态 nvarchar(20), 是否存在 int, 开始时间 datetime, 任务养护人 nvarchar(50))");
                // Two relation levels: stations in TD_场站表 and their equipment in TD_场站设备表, whose
                // PID points at a station.
                WorkflowData.Execute("INSERT INTO 设备关系配置表 (业务类型, 级别, 设备台账表) VALUES (@p0, 1, 'TD_场站表'), (@p0, 2, 'TD_场站设备表')", care);
                WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 任务显示字段集) VALUES (@p0, 'TD_场站台账表', 'TD_场站任务表', N'任务编号')", care);
                WorkflowData.Execute("INSERT INTO TD_场站表 (名称, 设备类型) VALUES (N'TD一号站', N'门站'), (N'TD二号站', N'调压站')");
                WorkflowData.Execute("INSERT INTO TD_场站设备表 (PID, 名称, 设备类型) VALUES (1, N'一号调压器', N'调压器'), (2, N'二号调压器', N'调压器')");
                WorkflowData.Execute("INSERT INTO TD_场站台账表 (PID, 设备类型, 养护内容, 养护周期, 业务名称) VALUES (1, N'调压器', N'检查', N'月', @p0), (2, N'调压器', N'检查', N'季', @p0)", care);
                // TDS-4 has 是否存在 0 and must never be counted or listed.
                WorkflowData.Execute("INSERT INTO TD_场站任务表 (设备ID, 任务编号, 审核状态, 是否存在) VALUES (1, 'TDS-1', N'已分派', 1), (1, 'TDS-2', N'已完成', 1), (2, 'TDS-3', N'已分派', 1), (2, 'TDS-4', N'已分派', 0)");
                string query = "GetStationTaskBoxStateNum?userID=" + WorkflowData.UserA + "&cureMan=&taskInfo=&pageSize=&pageIndex=&sortFields=&direction=&bizName=" + Q(care) + "&equipmentType=&partType=&dateFrom=&dateTo=&station=&checkState=&stationName=";

                JObject gate = Get(query + "&stationType=" + Q("门站") + "&periodTypes=");
                // 门站 is TD一号站 alone; its tasks TDS-1 (已分派) and TDS-2 (已完成) give 1 and 1. The
                // answer may repeat a status, so only each first row is read.
                var gateStates = gate["getMe"].GroupBy(c => (string)c["Status"]).ToDictionary(g => g.Key, g => (int)g.First()["Num"]);
                Assert.That(new[] { gateStates["已分派"], gateStates["已完成"] }, Is.EqualTo(new[] { 1, 1 }), gate.ToString());
                JObject quarterly = Get(query + "&stationType=&periodTypes=" + Q("季"));
                Assert.That((int)quarterly["getMe"].First(c => (string)c["Status"] == "已分派")["Num"], Is.EqualTo(1), "the removed task is not counted: " + quarterly);

                // Listing 已分派 by 任务编号 gives TDS-1 at TD一号站 and TDS-3 at TD二号站, each row naming its
                // station.
                JObject list = Get("GetStationMaintenanceScheduleTasks?userID=" + WorkflowData.UserA + "&cureMan=&taskInfo=&pageSize=10&pageIndex=1&sortFields=" + Q("任务编号") + "&direction=asc&bizName=" + Q(care) +
                    "&stationType=&equipmentType=&partType=&deviceID=&dateFrom=&dateTo=&station=&checkState=" + Q("已分派") + "&feedBackState=&stationName=&periodTypes=");
                Assert.That((int)list["totalRcdNum"], Is.EqualTo(2), list.ToString());
                Assert.That(list["getMe"].Select(t => (string)t["TaskCode"] + "@" + (string)t["WebRow"].Single(c => (string)c["FieldName"] == "场站名称")["FieldValue"]), Is.EqualTo(new[] { "TDS-1@TD一号站", "TDS-3@TD二号站" }));

                JObject export = Get("stationMaintenanceScheduleTasksExport?userID=" + WorkflowData.UserA + "&cureMan=&taskInfo=&pageSize=&pageIndex=&sortFields=&direction=&bizName=" + Q(care) +
                    "&stationType=&equipmentType=&partType=&deviceID=&dateFrom=&dateTo=&station=&checkState=" + Q("已分派") + "&feedBackState=&stationName=&periodTypes=");
                Assert.That((string)export["getMe"][0], Does.EndWith(".xlsx"), export.ToString());

                // Without a business name the count answers 1001.
                JObject refused = Get(query.Replace(Q(care), "") + "&stationType=&periodTypes=");
                Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1001"));
            }
            finally
            {
                foreach (string table in tables)
                {
                    WorkflowData.Execute("DROP TABLE IF EXISTS " + table);
                }
                WorkflowData.Execute("DELETE FROM 设备关系配置表 WHERE 业务类型 = @p0", care);
                WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", care);
            }
        }

        [Test]
        public void TheAreasOfAMaintenanceBusinessAreThoseOfTheStationAsked()
        {
            try
            {
                // 站点 holds a LIKE pattern '%,name,%'. For TD一站 only TD东区 matches: TD旧区 has IsExist
                // 0 and TD他区 belongs to another business. With no station both existing areas
                // return.
                WorkflowData.Execute("INSERT INTO 设备养护区域表 (区域名称, 站点, 业务名称, IsExist) VALUES (N'TD东区', N'%,TD一站,%', @p0, 1), (N'TD西区', N'%,TD二站,%', @p0, 1), (N'TD旧区', N'%,TD一站,%', @p0, 0), (N'TD他区', N'%,TD一站,%', N'TD其他养护', 1)", Care);
                string query = "GetAreaNameRelateToBiz?userID=" + WorkflowData.UserA + "&bizName=" + Q(Care) + "&station=";
                JObject ofStation = Get(query + Q("TD一站"));
                Assert.That(ofStation["getMe"].Select(a => (string)a), Is.EqualTo(new[] { "TD东区" }), ofStation.ToString());
                Assert.That(Get(query)["getMe"].Select(a => (string)a), Is.EqualTo(new[] { "TD东区", "TD西区" }));
                Assert.That((string)Get("GetAreaNameRelateToBiz?userID=" + WorkflowData.UserA + "&bizName=&station=")["say"]["statusCode"], Is.EqualTo("1001"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 设备养护区域表 WHERE 区域名称 IN (N'TD东区', N'TD西区', N'TD旧区', N'TD他区')");
            }
        }

        [Test]
        public void FeedbackSchemaOfAMaintenanceTaskComesFromItsBusinessConfiguration()
        {
            CareConfiguration();
            // 任务编号 gets a field row but is not in the business's 包含字段集, so the schema leaves it
            // out.
            Field(FeedbackTable, "检查结果", "检查结果", "反馈", "文本框", 1);
            Field(FeedbackTable, "备注", "备注", "反馈", "文本框", 2);
            Field(FeedbackTable, "任务编号", "任务编号", "反馈", "文本框", 3);
            WorkflowData.Execute("INSERT INTO " + FeedbackTable + " (任务编号, 检查结果, 备注) VALUES ('TDT-2', N'正常', N'无渗漏')");
            int feedbackId = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM " + FeedbackTable + " WHERE 任务编号 = 'TDT-2'"));
            // TDT-1 has no feedback (反馈ID NULL); TDT-2 points at the feedback row just written.
            WorkflowData.Execute("INSERT INTO " + TaskTable + " (任务编号, 反馈ID) VALUES ('TDT-1', NULL), ('TDT-2', @p0)", feedbackId);

            JObject fresh = Get("GetFeedbackTableSchema?bizName=" + Q(Care) + "&taskCode=TDT-1&feedbackType=");
            Assert.That((string)fresh["say"]["statusCode"], Is.EqualTo("0000"), fresh.ToString());
            Assert.That(fresh["getMe"][0]["Groups"][0]["Schema"].Select(f => (string)f["FieldName"]), Is.EqualTo(new[] { "检查结果", "备注" }),
                "the feedback table's fields that the business includes");

            JObject done = Get("GetFeedbackTableSchema?bizName=" + Q(Care) + "&taskCode=TDT-2&feedbackType=");
            var values = done["getMe"][0]["Values"].ToDictionary(v => (string)v["FieldName"], v => (string)v["FieldValue"]);
            Assert.That(values["检查结果"], Is.EqualTo("正常"), "a task with a feedback shows it: " + done);

            // Listing the business's feedback records finds TDT-2's; an empty business answers
            // 2001.
            JObject listed = Get("GetFeedbackTableListDetail?bizName=" + Q(Care) + "&caseNo=&projectNo=&eventCode=");
            Assert.That(listed["getMe"].Select(m => m["Values"].Single(v => (string)v["FieldName"] == "检查结果")["FieldValue"].ToString()), Does.Contain("正常"), "the business's feedback records: " + listed);
            Assert.That((string)Get("GetFeedbackTableListDetail?bizName=&caseNo=&projectNo=&eventCode=")["say"]["statusCode"], Is.EqualTo("2001"));

            // The sheet built from the task and feedback tables carries TDT-2's values, all
            // read-only; empty table names answer 2001.
            JObject sheet = Get("GetMaintenanceFeedBackInformation?userID=&bizTaskTable=" + TaskTable + "&bizFeedBackTable=" + FeedbackTable + "&taskCode=TDT-2&bizName=" + Q(Care) + "&feedBackType=");
            JToken sheetForm = sheet["getMe"][0]["TableMetaDatas"][0]["FlowNodeMeta"];
            Assert.That(sheetForm["Values"].Single(v => (string)v["FieldName"] == "检查结果")["FieldValue"].ToString(), Is.EqualTo("正常"), sheet.ToString());
            Assert.That(sheetForm["Groups"].SelectMany(g => g["Schema"]).Select(f => (int)f["ReadOnly"]), Has.All.EqualTo(1), "the feedback sheet is only seen");
            Assert.That((string)Get("GetMaintenanceFeedBackInformation?userID=&bizTaskTable=&bizFeedBackTable=&taskCode=&bizName=" + Q(Care) + "&feedBackType=")["say"]["statusCode"], Is.EqualTo("2001"));

            // An unconfigured business answers 2001 with the message about 设备养护配置表.
            JObject refused = Get("GetFeedbackTableSchema?bizName=" + Q("TD未配置养护") + "&taskCode=TDT-1&feedbackType=");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("2001"));
            Assert.That((string)refused["say"]["errMsg"], Does.Contain("设备养护配置表的配置不正确"));
        }

        [Test]
        public void DrawingBackAnEventDeletesItsOpenWorkOrderAndItsCurrentStep()
        {
            // The engine case supplies the LANDFLOWGLOB step; its mirror in CIV_NOW_LANDFLOWGLOB
            // gets the same ID0 as the current step (现状标志 1).
            string caseNo = OpenCase("TD-E-1");
            int step = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
            WorkflowData.Execute("INSERT INTO CIV_NOW_LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 历史标志, 现状标志) VALUES (@p0, @p1, @p2, @p3, @p4, 0, 1)",
                step, caseNo, WorkflowData.FlowId, WorkflowData.StartActivity, WorkflowData.UserA);

            string draw = "DrawbackEvent?eventCode=TD-E-1&eventName=" + Q(EventName) + "&eventMainTable=" + Q(EventTable) + "&uid=" + WorkflowData.UserA;
            JObject answer = Get(draw);
            // errMsg carries the number of work orders deleted.
            Assert.That((string)answer["statusCode"], Is.EqualTo("0000"), answer.ToString());
            Assert.That((string)answer["errMsg"], Is.EqualTo("1"), "one work order deleted");
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo), Is.EqualTo(0));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_NOW_LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo), Is.EqualTo(0),
                "the case optimization's copy follows the workflow");
            // The event returns to 待处理 with an empty 工单编号.
            Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM " + EventTable + " WHERE 事件编号 = 'TD-E-1'"), Is.EqualTo("待处理"));
            Assert.That(WorkflowData.Scalar("SELECT 工单编号 FROM " + EventTable + " WHERE 事件编号 = 'TD-E-1'"), Is.EqualTo(""));

            // With the case gone there is nothing left to draw back: 1002 and 无法撤回.
            answer = Get(draw);
            Assert.That((string)answer["statusCode"], Is.EqualTo("1002"));
            Assert.That((string)answer["errMsg"], Does.Contain("无法撤回"));
        }

        [Test]
        public void AStepSentBackIsRecordedInTheCaseHistory()
        {
            string caseNo = OpenCase("TD-R-1");
            // Direction -1 sends the step back; Opinion must appear as the history row's 描述.
            string body = "{\"caseInfo\":{\"FlowName\":\"测试流程\",\"NodeName\":\"受理\",\"CaseNo\":\"" + caseNo + "\",\"EventCode\":\"TD-R-1\",\"EventName\":\"" + EventName +
                "\",\"EventMainTable\":\"" + EventTable + "\",\"UserID\":" + WorkflowData.UserA + ",\"Direction\":-1,\"Opinion\":\"退回重填\"},\"flowNodeMeta\":{\"Values\":[]}}";
            try
            {
                JObject answer = JObject.Parse(Site.Post(Svc + "PostFlowNodeData?reportSingleEvent=", body));
                Assert.That((string)answer["errMsg"], Is.Empty, answer.ToString());
                Assert.That(WorkflowData.Scalar("SELECT 描述 FROM 工单历史操作记录表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("退回重填"));
            }
            finally
            {
                CloseCase(caseNo);
            }
        }

        [Test]
        public void ReportingAnEventMakesItsWorkOrderAndHandsItOnToTheUndertaker()
        {
            // Registers device dev-td-b for user B, so the push for B's new step has an address.
            Site.Get("/VelmeTec/Rest.svc/updateInfo?userId=" + WorkflowData.UserB + "&loginName=wftest.b&userName=b&registrationId=dev-td-b");
            // The event has no work order yet and the body's CaseNo is empty, so posting creates
            // the case.
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 是否删除) VALUES ('TD-P-1', @p0, N'待处理', N'黄河路2号', 0)", EventName);
            // Undertakeman joins activity ID and user ID with '/', here the 审核 activity and user
            // B; Direction 1 moves forward and the values fill the work-order row.
            string body = "{\"caseInfo\":{\"FlowName\":\"测试流程\",\"NodeName\":\"受理\",\"CaseNo\":\"\",\"EventCode\":\"TD-P-1\",\"EventName\":\"" + EventName +
                "\",\"EventMainTable\":\"" + EventTable + "\",\"UserID\":" + WorkflowData.UserA + ",\"Undertakeman\":\"" + WorkflowData.CheckActivity + "/" + WorkflowData.UserB +
                "\",\"Direction\":1,\"Opinion\":\"请审核\"},\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"处理意见\",\"FieldValue\":\"已关阀\"},{\"FieldName\":\"现场照片\",\"FieldValue\":\"photos/b.jpg\"}]}}";

            var pushes = new List<CityInterface.Stubs.SmsGateway.Push>();
            JObject answer;
            // The gateway stub collects pushes sent to its path, set up with MobileSettings' key
            // and secret.
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").JPush("/jpush/v3/push", MobileSettings.AppKey, MobileSettings.MasterSecret, pushes))
            {
                answer = JObject.Parse(Site.Post(Svc + "PostFlowNodeData?reportSingleEvent=", body));
                Assert.That((string)answer["errMsg"], Is.Empty, answer.ToString());
                // Polls up to 300 times at 100 ms, about 30 s, and stops once a push is captured;
                // each read locks the list the stub shares.
                for (int i = 0; i < 300; i++)
                {
                    lock (pushes) if (pushes.Count > 0) break;
                    System.Threading.Thread.Sleep(100);
                }
                lock (pushes)
                {
                    // The push text names the flow and node, and goes only to B's registered
                    // device.
                    Assert.That(pushes.Select(p => p.Content), Does.Contain("您有1条[测试流程][受理]任务，请及时处理"), "the undertaker's device is told");
                    Assert.That(pushes.First().RegistrationIds, Is.EqualTo(new[] { "dev-td-b" }));
                }
            }
            // The new case number is read from the flow-state row the post wrote for the event.
            string caseNo = (string)WorkflowData.Scalar("SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = 'TD-P-1'");
            Assert.That(caseNo, Is.Not.Null.And.Not.Empty);
            // After the post the case is at 审核 in user B's hands, the work-order row holds the
            // value, the event is 处理中 and the history holds the opinion.
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(WorkflowData.UserB), "at 审核 with 测试乙");
            Assert.That(WorkflowData.Scalar("SELECT 处理意见 FROM " + CaseTable + " WHERE 工单编号 = @p0", caseNo), Is.EqualTo("已关阀"));
            Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM " + EventTable + " WHERE 事件编号 = 'TD-P-1'"), Is.EqualTo("处理中"));
            Assert.That(WorkflowData.Scalar("SELECT 描述 FROM 工单历史操作记录表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("请审核"));
            Assert.That(WorkflowData.Scalar("SELECT 活动ID FROM CIV_NOW_LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo), Is.EqualTo(WorkflowData.CheckActivity),
                "the case optimization's copy holds the case's current step");

            // An unknown flow answers 1004 with 流程信息未配置.
            answer = JObject.Parse(Site.Post(Svc + "PostFlowNodeData?reportSingleEvent=", body.Replace("测试流程", "TD无此流程")));
            Assert.That((string)answer["statusCode"], Is.EqualTo("1004"));
            Assert.That((string)answer["errMsg"], Does.Contain("流程信息未配置"));
        }

        [Test]
        public void ABatchReportWithFewerNodesAndUndertakersThanFlowsAnswersForEachFlow()
        {
            // Two flow names joined by a comma with one node name and no undertaker; the answer is
            // expected as 1005 with 流程信息未配置.
            string body = "{\"caseInfo\":{\"FlowName\":\"TD无此流程,TD无此流程二\",\"NodeName\":\"受理\",\"CaseNo\":\"\",\"EventCode\":\"TD-B-1\",\"EventName\":\"" + EventName +
                "\",\"EventMainTable\":\"" + EventTable + "\",\"UserID\":" + WorkflowData.UserA + ",\"Direction\":1,\"Opinion\":\"\"},\"flowNodeMeta\":{\"Values\":[]}}";
            JObject answer = JObject.Parse(Site.Post(Svc + "PostFlowNodeData?reportSingleEvent=", body));
            Assert.That((string)answer["statusCode"], Is.EqualTo("1005"), answer.ToString());
            Assert.That((string)answer["errMsg"], Does.Contain("流程信息未配置"));
        }

        [Test]
        public void NoticesCountTheUsersCasesAtHandOnlineAndFromTheCache()
        {
            // This case gives user A one case at hand.
            OpenCase("TD-N-1");
            // A parent menu 工单管理 and a child 在办工单 whose page URL names 测试流程, the child granted to
            // a role.
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, PAGEURL, VISIBLE, ORDERID) VALUES (N'工单管理', -1, '', @p0, 1)", SubSystem);
            int parent = Convert.ToInt32(WorkflowData.Scalar("SELECT NODEID FROM SYSMENUTREE WHERE VISIBLE = @p0 AND NODENAME = N'工单管理'", SubSystem));
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, PAGEURL, VISIBLE, ORDERID) VALUES (N'在办工单', @p0, 'case/doing.html?flowName=测试流程', @p1, 2)", parent, SubSystem);
            int menu = Convert.ToInt32(WorkflowData.Scalar("SELECT NODEID FROM SYSMENUTREE WHERE VISIBLE = @p0 AND NODENAME = N'在办工单'", SubSystem));
            WorkflowData.Execute("INSERT INTO SYSPURVIEW (RESID, ROLECODE, ROLETYPE) VALUES (@p0, '2-9501', 1)", menu);

            // Online, A gets one notice for 在办工单 under 工单管理, mode OnlineGet, count 1.
            XmlDocument online = GetXml("GetMyNotifications?userID=" + WorkflowData.UserA + "&subSystem=" + Q(SubSystem) + "&tag=");
            Assert.That(Text(online, "ResultCode"), Is.EqualTo("200"), online.OuterXml);
            XmlNode tip = Tips(online).Single();
            Assert.That(Text(tip, "ModuleName"), Is.EqualTo("在办工单"));
            Assert.That(Text(tip, "ParentName"), Is.EqualTo("工单管理"));
            Assert.That(Text(tip, "Mode"), Is.EqualTo("OnlineGet"));
            Assert.That(Text(tip, "Count"), Is.EqualTo("1"), "302's CaseDealNotification counts A's case at hand");

            // The cache must be written before it is read back for A.
            XmlDocument written = GetXml("WriteCacheNotification");
            Assert.That(Text(written, "statusCode"), Is.EqualTo("0000"), written.OuterXml);
            XmlDocument cached = GetXml("ReadCacheNotification?userID=" + WorkflowData.UserA + "&subSystem=" + Q(SubSystem));
            XmlNode cachedTip = Tips(cached).Single(t => Text(t, "ModuleName") == "在办工单");
            Assert.That(Text(cachedTip, "Count"), Is.EqualTo("1"), "the plug wrote A's count into the cache");
            Assert.That(Text(cachedTip, "Desc"), Is.EqualTo("您有新的在办工单"));

            // A user with no case at hand in any flow (the cache counts every 业务系统 flow's cases, and other
            // fixtures leave cases with 测试乙), so no cached count.
            XmlDocument none = GetXml("ReadCacheNotification?userID=9509&subSystem=" + Q(SubSystem));
            // A user with no cached count answers -100 with EX3001.
            Assert.That(Text(none, "ResultCode"), Is.EqualTo("-100"));
            Assert.That(Text(none, "ResultMessage"), Does.Contain("EX3001"));
        }

        [Test]
        public void TheDoneBoxListsACaseOfAnEventTableThatHadNoDeletedFlag()
        {
            // The event type's own table lacks 是否删除: the done box's query gives the table that column before it reads it.
            const string name = "TD已办事件", table = "TD_已办事件表";
            // Unique codes, since the done box reads rows other runs may leave.
            string eventCode = "TD-DB-" + Guid.NewGuid().ToString("N").Substring(0, 8), caseNo = "TD-DBC-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The table has no 是否删除 column.
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                "上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 地址 nvarchar(200))");
            try
            {
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限) VALUES (@p0, N'TD维修', @p1, N'地址', N',业务系统')", name, table);
                WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, N'测试流程')", name);
                WorkflowData.Execute("INSERT INTO " + table + " (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间) VALUES (@p0, @p1, N'已办结', N'测试甲', @p2)", eventCode, name, DateTime.Now);
                // The flow-state row is finished (是否结束 1), and the step's 已办事件 受理 becomes the
                // row's ActiveName.
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, @p2, N'测试流程', @p3, 1)", eventCode, caseNo, name, DateTime.Now);
                int step = Convert.ToInt32(WorkflowData.Scalar("SELECT COALESCE(MAX(ID0), 0) + 1 FROM LANDFLOWGLOB"));
                WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 历史标志, 现状标志, 已办事件) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p5, 1, 0, N'受理')",
                    step, caseNo, WorkflowData.FlowId, WorkflowData.StartActivity, WorkflowData.UserA, DateTime.Now);

                // The query ends with sortFields= so each call appends its sort column.
                string box = "GetStardEventDoneBox?userID=" + WorkflowData.UserA + "&pageSize=10&pageIndex=1&direction=desc&sysType=&eventType=" + Q(name) +
                    "&businessType=&flowName=&flowNodeName=&eventState=&eventInfo=&dateFrom=&dateTo=&sortFields=";
                JObject done = Get(box + "ID0");
                Assert.That((string)done["say"]["statusCode"], Is.EqualTo("0000"), done.ToString());
                Assert.That(done["getMe"].Select(c => (string)c["CaseNo"] + "/" + (string)c["EventCode"] + "/" + (string)c["ActiveName"]), Is.EqualTo(new[] { caseNo + "/" + eventCode + "/受理" }));
                // COUNT of a column counts non-null values, so 0 shows the column now exists with
                // no values; the query would fail on a missing column.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(是否删除) FROM " + table), Is.EqualTo(0), "the column is there, empty");

                // A sort on a column the box lacks answers 1004.
                Assert.That((string)Get(box + Q("TD无此列"))["say"]["statusCode"], Is.EqualTo("1004"), "a sort on a column the box does not hold");
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE IF EXISTS " + table);
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", name);
                WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", name);
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件名称 = @p0", name);
                WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo);
            }
        }

        [Test]
        public void TheCaseOverviewFiltersOnAWorkOrderFieldWhoseValueHasAQuote()
        {
            string caseNo = OpenCase("TD-CO-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // The SQL literal doubles the quote, so the stored value is O'NEIL.
            WorkflowData.Execute("INSERT INTO " + CaseTable + " (工单编号, 处理意见) VALUES (@p0, N'O''NEIL')", caseNo);
            // The list header gains 处理意见 so the overview can filter on it; finally resets it to
            // NULL.
            WorkflowData.Execute("UPDATE 工单流程配置表 SET 列表表头 = N'事件编号,处理意见' WHERE 流程名称 = N'测试流程'");
            try
            {
                var param = new JObject { ["pageSize"] = "10", ["pageIndex"] = "1", ["sortFields"] = "工单编号", ["direction"] = "desc", ["sysType"] = "业务系统", ["eventType"] = EventName, ["flowName"] = "测试流程",
                    ["filerList"] = new JArray(new JObject { ["columnName"] = "处理意见", ["columnWhere"] = "=", ["columnValue"] = "O'NEIL" }) };
                JObject box = JObject.Parse(Site.Post(Svc + "GetCaseEditableOverviewBoxWithPaging", param.ToString()));
                Assert.That((string)box["say"]["statusCode"], Is.EqualTo("0000"), box.ToString());
                // The filter 处理意见 = O'NEIL matches only this case.
                Assert.That(box["getMe"].Select(c => (string)c["CaseNo"]), Is.EqualTo(new[] { caseNo }));
            }
            finally
            {
                WorkflowData.Execute("UPDATE 工单流程配置表 SET 列表表头 = NULL WHERE 流程名称 = N'测试流程'");
                CloseCase(caseNo);
            }
        }

        [Test]
        public void AFieldsValuesAreReadOnlyUnderAPlainTableAndFieldName()
        {
            // A plain field name is read; a name with a quote is refused with a message ending
            // 表名或字段名无效.
            JObject found = Get("GetFieldValueFromTable?tableName=" + EventTable + "&fieldValue=" + Q("事件状态") + "&filter=&encryption=");
            Assert.That((string)found["say"]["statusCode"], Is.EqualTo("0000"), found.ToString());
            JObject refused = Get("GetFieldValueFromTable?tableName=" + EventTable + "&fieldValue=" + Q("O'NEIL") + "&filter=&encryption=");
            Assert.That((string)refused["say"]["errMsg"], Does.EndWith("表名或字段名无效"), refused.ToString());
        }

        [Test]
        public void TheDoneBoxStateCountsKeepToTheBusinessTypeAsked()
        {
            string eventCode = "TD-DS-" + Guid.NewGuid().ToString("N").Substring(0, 8), caseNo = "TD-DSC-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 上报时间, 是否删除) VALUES (@p0, @p1, N'已办结', @p2, 0)", eventCode, EventName, DateTime.Now);
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, @p2, N'测试流程', @p3, 1)", eventCode, caseNo, EventName, DateTime.Now);
            int step = Convert.ToInt32(WorkflowData.Scalar("SELECT COALESCE(MAX(ID0), 0) + 1 FROM LANDFLOWGLOB"));
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 历史标志, 现状标志, 已办事件) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p5, 1, 0, N'受理')",
                step, caseNo, WorkflowData.FlowId, WorkflowData.StartActivity, WorkflowData.UserA, DateTime.Now);
            try
            {
                JObject counts = Get("GetDoneEventStateNum?userID=" + WorkflowData.UserA + "&businessType=" + Q("TD维修") + "&eventState=&eventInfo=&dateFrom=&dateTo=");
                Assert.That((string)counts["say"]["statusCode"], Is.EqualTo("0000"), counts.ToString());
                // At least one, since other finished TD维修 events in the table may also be counted.
                Assert.That(counts["getMe"].Where(c => (string)c["Status"] == "已办结").Select(c => (int)c["Num"]).Single(), Is.GreaterThanOrEqualTo(1));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo);
            }
        }

        static IEnumerable<XmlNode> Tips(XmlDocument doc)
        {
            // Each child of the root's DataList element is one notice; Single throws when the
            // answer has no DataList.
            return doc.DocumentElement.ChildNodes.Cast<XmlNode>().Single(n => n.LocalName == "DataList").ChildNodes.Cast<XmlNode>();
        }

        static string Text(XmlNode node, string name)
        {
            // Takes a document or a node and reads its first child with that local name; null when
            // absent, so an assertion reports a mismatch instead of throwing.
            XmlNode child = (node is XmlDocument d ? d.DocumentElement : node).ChildNodes.Cast<XmlNode>().FirstOrDefault(n => n.LocalName == name);
            return child == null ? null : child.InnerText;
        }
    }
}
