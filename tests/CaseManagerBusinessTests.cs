/*
 * Drives the case manager's report, ledger, curing and feedback endpoints through Post and Get and
 * checks the JSON each returns under root, success or message. An item is created, read back
 * through its list or query endpoint, changed or reordered, and then removed, after which its
 * query reports failure. Tests that need rows or tables seed them first with WorkflowData.Execute,
 * because the list endpoints read those tables. Each test keeps the IDs it gets back and passes
 * them into later calls, so the steps inside a test must run in the order written.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.CaseManagerTests;

namespace CityInterface.Tests
{
    /// <summary>062's case manager: reports, ledger models, equipment ledgers, curings and feedbacks.</summary>
    [TestFixture]
    public class CaseManagerBusinessTests
    {
        /// <summary>
        /// A report whose default view holds the placeholder {c1}. Clause c1 is bound to filter 岗,
        /// whose value fills the clause's {0}, and the report has one extra view, 全部. The first
        /// test posts the whole report; the third parses only its DefaultView.
        /// </summary>
        private const string Report = "{\"Name\":\"岗位表\",\"Group\":\"统计\",\"DefaultView\":{\"Name\":\"(属性视图)\",\"Express\":\"select 名称 from FLOW_GROUPS where 名称 like 'CM岗%' {c1}\"," +
            "\"Clauses\":[{\"Name\":\"c1\",\"FilterName\":\"岗\",\"Express\":\"and 名称 = {0}\"}]},\"Filters\":[{\"Name\":\"岗\",\"Alias\":\"岗位\"}],\"Views\":[{\"Name\":\"全部\",\"Express\":\"select 1\"}]}";

        [Test]
        public void AReportKeepsItsViewsClausesAndFilters()
        {
            // The new report's ID comes back under root, and every later call in this test names
            // the report by that ID.
            int id = (int)Post("CM_Table_OperateReport", Report)["root"]["ID"];
            // The list entry gives only viewName and filterName, which here are the extra view 全部
            // and the filter 岗, not the default view.
            var listed = Get("CM_Table_LoadReports")["root"].First(r => (int)r["ID"] == id);
            Assert.That((string)listed["viewName"] + "|" + (string)listed["filterName"], Is.EqualTo("全部|岗"));
            // With vf=v the default view comes first, then that view's clauses, then the other
            // views: (属性视图), c1, 全部.
            Assert.That(Get("CM_Table_GetReport?reportId=" + id + "&vf=v")["root"].Select(v => (string)v["Name"]), Is.EqualTo(new[] { "(属性视图)", "c1", "全部" }));

            // The filter at index 0 is replaced by the escaped JSON. Only its alias changes, from
            // 岗位 to 所属岗位.
            Assert.That((bool)Get("CM_Table_OperateFilter?reportId=" + id + "&filterIndex=0&strFilter=" + System.Uri.EscapeDataString("{\"Name\":\"岗\",\"Alias\":\"所属岗位\"}"))["success"], Is.True);
            Assert.That(Get("CM_Table_GetReport?reportId=" + id + "&vf=f")["root"].Select(f => (string)f["Alias"]), Is.EqualTo(new[] { "所属岗位" }));
            // The connection list is only checked for containing scada; it may hold other entries.
            Assert.That(Get("CM_Table_GetConnects")["root"].Select(c => (string)c["value"]), Does.Contain("scada"));

            Assert.That((bool)Get("CM_Table_RmoveReport?reportIDs=" + id)["success"], Is.True);
            // After removal, even a call with empty filter arguments is answered with a message
            // naming the missing report ID.
            Assert.That((string)Get("CM_Table_OperateFilter?reportId=" + id + "&filterIndex=&strFilter=")["message"], Is.EqualTo("报表不存在: " + id));
        }

        [Test]
        public void AViewsClausesFollowItsExpression()
        {
            // ReloadClauses keeps the existing clause x and adds one clause per {name}
            // placeholder, putting a and b ahead of it.
            var view = Post("CM_Table_ReloadClauses", "{\"Name\":\"v\",\"Express\":\"select 1 {a} {b}\",\"Clauses\":[{\"Name\":\"x\",\"Express\":\"and 1=1\"}]}")["root"];
            Assert.That(view["Clauses"].Select(c => (string)c["Name"]), Is.EqualTo(new[] { "a", "b", "x" }));
            // ExpressChange instead rebuilds the clauses from the expression, so x is dropped
            // because it has no placeholder, and only a is left.
            view = Post("CM_Table_ExpressChange", "{\"Name\":\"v\",\"Express\":\"select 1 {a}\",\"Clauses\":[{\"Name\":\"x\",\"Express\":\"and 1=1\"}]}")["root"];
            Assert.That(view["Clauses"].Select(c => (string)c["Name"]), Is.EqualTo(new[] { "a" }));
        }

        [Test]
        public void AViewIsCheckedAndPreviewedWithItsFilterValues()
        {
            // These two groups match the view's like 'CM岗%' pattern and give the preview its rows.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (名称, 类型, 级别, INDEXORDER) VALUES ('CM岗甲', 2, 1, 3), ('CM岗乙', 2, 1, 4)");
            var view = JObject.Parse(Report)["DefaultView"];
            // The default view's expression passes the check with its {c1} placeholder still
            // unfilled. The misspelled statement below fails it.
            Assert.That((bool)Post("CM_Table_CheckExpress", new JObject { ["Express"] = view["Express"] }.ToString())["success"], Is.True);
            Assert.That((bool)Post("CM_Table_CheckExpress", "{\"Express\":\"selec 名称 frm FLOW_GROUPS\"}")["success"], Is.False);

            // The value CM岗乙 for filter 岗 fills clause c1, which narrows the query to that one
            // name.
            var one = Post("CM_Table_Preview", new JObject { ["View"] = view, ["Values"] = new JObject { ["岗"] = "CM岗乙" } }.ToString());
            Assert.That(one["root"].Select(r => (string)r["名称"]), Is.EqualTo(new[] { "CM岗乙" }));
            // Without Values, clause c1 adds nothing, so both seeded groups are returned.
            Assert.That(Post("CM_Table_Preview", new JObject { ["View"] = view }.ToString())["root"].Count(), Is.EqualTo(2));
        }

        [Test]
        public void LedgerModelsAreAddedOrderedAndRemoved()
        {
            // The two models are created with Order 1 and 2; the reorder below swaps them.
            int valve = (int)Post("CM_Ledger_OperateLedger", "{\"Name\":\"阀门台账\",\"Type\":\"管网\",\"TableName\":\"CM_VALVE\",\"Order\":1}")["root"]["ID"];
            int hydrant = (int)Post("CM_Ledger_OperateLedger", "{\"Name\":\"消火栓台账\",\"Type\":\"管网\",\"TableName\":\"CM_HYDRANT\",\"Order\":2}")["root"]["ID"];
            // The order of the IDs in ledgerIds becomes the new order. The hydrant comes first, so
            // the valve's Order becomes 2.
            Get("CM_Ledger_ReOrder?ledgerIds=" + hydrant + "," + valve);
            Assert.That(Get("CM_Ledger_LoadLedgers")["root"].Select(l => (string)l["name"]), Is.EqualTo(new[] { "消火栓台账", "阀门台账" }));
            Assert.That((int)Get("CM_Ledger_QueryLedgers?ledgerId=" + valve)["root"]["Order"], Is.EqualTo(2));

            // The tables a ledger model can be on are the catalogue's tables that mark rows deleted.
            WorkflowData.Execute("CREATE TABLE CM_PIPE_LEDGER (ID int, 是否删除 int)");
            // An empty fieldNames registers the table in the catalogue without configuring any
            // fields.
            Get("CM_Table_AddTables?tableName=CM_PIPE_LEDGER&alias=管段&fieldNames=");
            // This checks membership only, since other catalogue tables may qualify as well.
            Assert.That(Get("CM_Ledger_LoadLedgerTable")["root"].Select(t => (string)t["value"]), Does.Contain("CM_PIPE_LEDGER").And.Not.Contain("CM_EVENT_A"));

            // Both models are removed by one call, with their IDs joined by a comma in ledgerId.
            Assert.That((bool)Get("CM_Ledger_RmoveLedger?ledgerId=" + valve + "," + hydrant)["success"], Is.True);
            Assert.That((bool)Get("CM_Ledger_QueryLedgers?ledgerId=" + valve)["success"], Is.False);
        }

        [Test]
        public void EquipmentLedgersAreAddedUpdatedAndRemoved()
        {
            // Level is sent as a string. The add returns the new ID under root.ID.
            int id = (int)Post("CM_Business_AddOrEidtLedger", "{\"Name\":\"阀门\",\"Type\":\"管网\",\"TableName\":\"CM_LEDGER\",\"Level\":\"2\"}")["root"]["ID"];
            // Posting with an existing ID edits that record instead of adding one; its name
            // becomes 阀门井.
            Assert.That((bool)Post("CM_Business_AddOrEidtLedger", "{\"ID\":" + id + ",\"Name\":\"阀门井\",\"Type\":\"管网\",\"TableName\":\"CM_LEDGER\",\"Level\":\"2\"}")["success"], Is.True);
            Assert.That(Get("CM_Business_ReloadLedger")["root"].Select(l => (string)l["Name"]), Does.Contain("阀门井"));
            Assert.That((bool)Get("CM_Business_RemoveLedgers?ledgerIds=" + id)["success"], Is.True);
            Assert.That((bool)Get("CM_Business_QueryLedger?ledgerId=" + id)["success"], Is.False);
            // Editing an ID that has been removed fails rather than creating a new ledger.
            Assert.That((bool)Post("CM_Business_AddOrEidtLedger", "{\"ID\":" + id + ",\"Name\":\"阀门井\"}")["success"], Is.False);
        }

        [Test]
        public void ACuringKeepsItsMaterialsAndItsFeedbacksEvents()
        {
            // A row in the material library makes 螺栓 appear in the curing material list, under
            // fieldName.
            WorkflowData.Execute("INSERT INTO 工单材料库表 (材料名称) VALUES ('螺栓')");
            Assert.That(Get("CM_Bussiness_GetCuringMaterials")["root"].Select(m => (string)m["fieldName"]), Does.Contain("螺栓"));
            // An empty ID adds a curing. Here root is the bare ID, not an object holding it as
            // most add endpoints return.
            int id = (int)Post("CM_Business_AddOrEidtCuring", "{\"ID\":\"\",\"Name\":\"泵站养护\",\"Types\":\"保养\",\"LedgerTable\":\"CM_PUMP_LEDGER\"," +
                "\"SelectedMaterial\":[{\"materialNames\":\"螺栓\",\"materialDefaultValues\":\"4\",\"curingType\":\"保养\",\"layer\":\"泵\"}]}")["root"];
            var curing = Get("CM_Business_QueryCurings?curingId=" + id)["root"];
            // The material's default value round-trips as the string 4.
            Assert.That((string)curing["SelectedMaterial"][0]["materialDefaultValues"], Is.EqualTo("4"));
            Assert.That(Get("CM_Business_ReloadCurings")["root"].Select(c => (string)c["Name"]), Does.Contain("泵站养护"));

            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型) VALUES ('泵故障', '养护')");
            // A feedback that names this curing, equipment 泵 and event 泵故障 makes that event
            // related to the curing.
            Post("CM_Feedback_OperateFeedback", "{\"Name\":\"泵站养护\",\"TableName\":\"CM_PUMP_FB\",\"EquipmentName\":\"泵\",\"EventName\":\"泵故障\"}");
            // With no related events given, the check fails and lists the events the curing
            // requires in relativeEventNames. Giving 泵故障 makes it pass.
            var check = Get("CM_Business_CheckRelative?curingName=泵站养护&relativeEventText=");
            Assert.That((bool)check["success"], Is.False);
            Assert.That((string)check["relativeEventNames"], Is.EqualTo("泵故障"));
            Assert.That((bool)Get("CM_Business_CheckRelative?curingName=泵站养护&relativeEventText=泵故障")["success"], Is.True);
            // Events named in selectedEvents come back with Check set to true.
            Assert.That((bool)Get("CM_Business_LoadRelativeEvents?selectedEvents=泵故障")["root"].First(e => (string)e["Name"] == "泵故障")["Check"], Is.True);

            Assert.That((bool)Get("CM_Business_RemoveCurings?curingIds=" + id)["success"], Is.True);
            Assert.That((bool)Get("CM_Business_QueryCurings?curingId=" + id)["success"], Is.False);
        }

        [Test]
        public void FeedbacksOfACuringChooseFromItsLedgersEquipmentAndParts()
        {
            // The choices of equipment and part for a curing come from the 设备类型 and 部件类型 columns
            // of its ledger table.
            WorkflowData.Execute("CREATE TABLE CM_VALVE_LEDGER (ID int, 设备类型 varchar(50), 部件类型 varchar(50))");
            WorkflowData.Execute("INSERT INTO CM_VALVE_LEDGER (设备类型, 部件类型) VALUES ('阀门', '阀杆'), ('阀门', '阀体'), ('井盖', '盖板')");
            // Types holds two types separated by a comma, and LedgerTable ties the curing to the
            // table seeded above.
            Post("CM_Business_AddOrEidtCuring", "{\"ID\":\"\",\"Name\":\"阀门养护\",\"Types\":\"巡检,保养\",\"LedgerTable\":\"CM_VALVE_LEDGER\",\"SelectedMaterial\":[]}");
            var business = Get("CM_Feedback_LoadBuinessNameForEquipment")["root"].First(b => (string)b["value"] == "阀门养护");
            Assert.That((bool)business["checkPart"] && (bool)business["checkTypeCode"], Is.True);
            // Equipment names come back distinct and in the asserted order, 井盖 before 阀门. The
            // parts below are compared without regard to order.
            Assert.That(Get("CM_Feedback_LoadEquipment?buinessName=阀门养护")["root"].Select(e => (string)e), Is.EqualTo(new[] { "井盖", "阀门" }));
            Assert.That(Get("CM_Feedback_LoadPart?buinessName=阀门养护")["root"].Select(e => (string)e), Is.EquivalentTo(new[] { "盖板", "阀杆", "阀体" }));
            Assert.That(Get("CM_Feedback_LoadFeedbackType")["root"].Select(t => (string)t["value"]), Does.Contain("巡检"));
            // An unknown curing name gives a failure message that names it.
            Assert.That((string)Get("CM_Feedback_LoadEquipment?buinessName=无此养护")["message"], Is.EqualTo("养护不存在: 无此养护"));

            // One feedback picks an equipment and a part, the other a filter field and value. The
            // two lists below tell them apart on that basis.
            int equipped = (int)Post("CM_Feedback_OperateFeedback", "{\"Name\":\"阀门养护\",\"TableName\":\"CM_VALVE_FB\",\"EquipmentName\":\"阀门\",\"PartName\":\"阀杆\"}")["root"]["ID"];
            int filtered = (int)Post("CM_Feedback_OperateFeedback", "{\"Name\":\"阀门养护\",\"TableName\":\"CM_VALVE_FB\",\"FilterField\":\"口径\",\"FilterValue\":\"300\"}")["root"]["ID"];
            // The curing's equipment feedbacks include only the equipment one, and the filter list
            // includes the filtered one but not the equipment one.
            Assert.That(Get("CM_Business_LoadEquipmentFeedbacks?curingName=阀门养护")["root"].Select(f => (int)f["ID"]), Is.EqualTo(new[] { equipped }));
            Assert.That(Get("CM_Feedback_LoadFilterFeedbacks")["root"].Select(f => (int)f["ID"]), Does.Contain(filtered).And.Not.Contain(equipped));
            Assert.That((bool)Get("CM_Feedback_RemoveFeedback?feedbackIDs=" + filtered)["success"], Is.True);
            Assert.That((bool)Get("CM_Feedback_QueryFeedback?fbId=" + filtered)["success"], Is.False);
        }

        [Test]
        public void PatrolFeedbacksAreOrderedAndMarkedRemoved()
        {
            int a = (int)Post("CM_Feedback_OperatePatrolFeedback", "{\"LayerName\":\"CM阀门\",\"TableName\":\"CM_PATROL_A\"}")["root"]["ID"];
            int b = (int)Post("CM_Feedback_OperatePatrolFeedback", "{\"LayerName\":\"CM消火栓\",\"TableName\":\"CM_PATROL_B\"}")["root"]["ID"];
            // Listing b before a in patrolOrder puts the hydrant layer first.
            Get("CM_Feedback_ChangPatrolOrder?patrolOrder=" + b + "," + a);
            // Only layers starting with CM are compared, so patrol feedbacks from other data do
            // not affect the order check.
            Assert.That(Get("CM_Feedback_LoadPatrolFeedbacks")["root"].Select(f => (string)f["LayerName"]).Where(n => n.StartsWith("CM")), Is.EqualTo(new[] { "CM消火栓", "CM阀门" }));
            Assert.That((bool)Get("CM_Feedback_RemovePatrolFeedback?patrolFeedbackIDs=" + a)["success"], Is.True);
            Assert.That((bool)Get("CM_Feedback_QueryPatrolFeedback?fbId=" + a)["success"], Is.False);
            // Removal sets 是否删除 to 1 on the row in 工单设备反馈配置表 instead of deleting it, and the query
            // above then treats the row as missing.
            Assert.That(WorkflowData.Scalar("SELECT 是否删除 FROM 工单设备反馈配置表 WHERE ID = @p0", a), Is.EqualTo(1));
        }

        [Test]
        public void JobFeedbacksAreAddedAndRemoved()
        {
            int id = (int)Post("CM_Feedback_OperateJobFeedback", "{\"LayerName\":\"管段\",\"TableName\":\"CM_JOB\",\"Stations\":\"一所\",\"GroupName\":\"管网\"}")["root"]["ID"];
            // GroupName is read back from the stored job feedback.
            Assert.That((string)Get("CM_Feedback_QueryJobFeedback?fbId=" + id)["root"]["GroupName"], Is.EqualTo("管网"));
            Assert.That((bool)Get("CM_Feedback_RemoveJobFeedback?jobFeedbackIDs=" + id)["success"], Is.True);
            Assert.That((bool)Get("CM_Feedback_QueryJobFeedback?fbId=" + id)["success"], Is.False);
        }
    }
}
