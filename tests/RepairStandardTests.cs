/*
 * Drives the repair-order REST service, whose XML replies carry ResultCode, ResultMessage and a
 * DataList; Rows asserts code 200 and turns the DataList's first string into a JSON array. Orders
 * come from the dispatched-order helper, tagged with "RS-", and the TearDown removes everything
 * under that prefix. Tests take an order through read, accept, arrive, repair, delay, done and
 * send-back, checking both the reply codes and the rows the service writes, which they read with
 * WorkflowData.Scalar. Later steps need the case number and step id (ID0) read from earlier ones.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 101_CitySvrRepairStandard (Services/CitySvr_Repair_Standard/REST/RepairStandardRest.svc, answers XML) on
    /// the BRITENIX product's work orders (BritenixFlowData's flow, an order dispatched to 测试乙): the lists of
    /// orders at hand, done, of today, by condition and per undertaker (schema/101_CitySvrRepairStandard.sql's
    /// procedures), the mobile handling of an order (read, accept, done: handed on to its check), its steps,
    /// the reported events and their states, and the statements the client sends.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class RepairStandardTests
    {
        /// <summary>
        /// Service root, ending in a slash, that operations are appended to.
        /// </summary>
        const string Svc = "/Services/CitySvr_Repair_Standard/REST/RepairStandardRest.svc/";

        static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        static string Field(XElement e, string name)
        {
            // Searches the element itself and all descendants by local name, ignoring namespaces,
            // and returns the first in document order, or null when absent, so a missing field
            // fails an assertion instead of throwing.
            XElement f = e.DescendantsAndSelf().FirstOrDefault(d => d.Name.LocalName == name);
            return f == null ? null : f.Value;
        }

        /// <summary>The first table of a ResultDataTable answer (its DataList's first string, JSON).</summary>
        static JArray Rows(XElement answer)
        {
            // Checks the code first, with the whole answer as the failure message, before the
            // DataList is parsed.
            Assert.That(Field(answer, "ResultCode"), Is.EqualTo("200"), answer.ToString());
            // DataList must be a direct child; its first child holds the table as a JSON string.
            XElement list = answer.Elements().First(e => e.Name.LocalName == "DataList");
            return JArray.Parse(list.Elements().First().Value);
        }

        static string Q(string value)
        {
            // Escapes values for the query string, which is needed for the non-ASCII sources, tags
            // and opinions.
            return Uri.EscapeDataString(value);
        }

        [TearDown]
        public void RemoveRows()
        {
            // Runs after every test, failed ones included; every test's data must carry the "RS-"
            // prefix to be removed here.
            BritenixFlowData.Remove("RS-");
        }

        [Test]
        public void AnOrderAtHandIsListedForItsRepairerAndAmongAllOrders()
        {
            // The address is matched later by the tag "RS路8" in the condition search.
            int caseId = BritenixFlowData.DispatchedOrder("RS-list", "RS路8号");
            string billCode = (string)WorkflowData.Scalar("SELECT 工单编号 FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);

            // The order is dispatched to UserB, so it appears in B's in-progress and today lists.
            Assert.That(Rows(Get("FetchDoingCaseList?userID=" + WorkflowData.UserB)).Select(r => (int)r["工单ID"]), Has.Member(caseId));
            Assert.That(Rows(Get("FetchTodayCaseList?userID=" + WorkflowData.UserB)).Select(r => (int)r["工单ID"]), Has.Member(caseId));
            Assert.That(Rows(Get("FetchDoneCaseList?userID=" + WorkflowData.UserA)).Select(r => (int)r["工单ID"]), Has.Member(caseId), "A dispatched it");
            // One count row per undertaker; at least one because other orders may also be open for
            // B.
            JToken count = Rows(Get("GetAllUserCaseNum")).Single(r => (int)r["承办人ID"] == WorkflowData.UserB);
            Assert.That((int)count["在办数"], Is.GreaterThanOrEqualTo(1));

            JToken all = Rows(Get("FetchAllCaseList")).Single(r => (int)r["工单ID"] == caseId);
            Assert.That((string)all["处理状态"], Is.EqualTo("未接受"));
            Assert.That((string)all["维修人员"], Is.EqualTo("测试乙"));
            // The tag matches the address prefix, and only this order's bill number comes back.
            Assert.That(Rows(Get("FetchAllCaseByCondition?source=" + Q("巡线上报") + "&start=&end=&tag=" + Q("RS路8"))).Select(r => (string)r["工单编号"]), Is.EqualTo(new[] { billCode }));

            // User 0 has no orders and gets code -100 rather than an empty table.
            XElement none = Get("FetchDoingCaseList?userID=0");
            Assert.That(Field(none, "ResultCode"), Is.EqualTo("-100"));
            Assert.That(Field(none, "ResultMessage"), Does.Contain("没有查询到在办工单"));
            // A tag that matches no address gives -400.
            Assert.That(Field(Get("FetchAllCaseByCondition?source=" + Q("巡线上报") + "&start=&end=&tag=" + Q("RS无此地址")), "ResultCode"), Is.EqualTo("-400"));
        }

        [Test]
        public void TheRepairerReadsAcceptsAndFinishesAnOrderWhichGoesOnToItsCheck()
        {
            int caseId = BritenixFlowData.DispatchedOrder("RS-mobile");
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);

            XElement doing = Get("GetMaintenanceDoingCase?UserID=" + WorkflowData.UserB);
            Assert.That(Field(doing, "ResultCode"), Is.EqualTo("200"), doing.ToString());
            // Picks this order out of B's in-progress items; its ID0 is the step id CaseDone
            // needs.
            XElement order = doing.Descendants().Where(e => e.Name.LocalName == "CaseItemV2").Single(e => Field(e, "CaseID") == caseId.ToString());
            string step = Field(order, "ID0");

            Assert.That(Field(Get("CaseRead?CaseID=" + caseId), "ResultCode"), Is.EqualTo("200"));
            // Reading the order stamps its read time.
            Assert.That(WorkflowData.Scalar("SELECT 阅单时间 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.Not.EqualTo(DBNull.Value));
            Assert.That(Field(Get("CaseReceive?UserID=" + WorkflowData.UserB + "&CaseID=" + caseId + "&Opinion=" + Q("马上到")), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("已接受"));

            // The JSON body CaseDone expects, with description, photo and recording.
            string feedback = new JObject { ["Desc"] = "已换管", ["Photo"] = "a.jpg", ["Record"] = "" }.ToString();
            // Posted rather than fetched, because the feedback travels in the body while the case,
            // user and step ids go in the query.
            string doneText = Site.Post(Svc + "CaseDone?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB + "&StepID=" + step, feedback);
            XElement done = XElement.Parse(doneText);
            Assert.That(Field(done, "ResultCode"), Is.EqualTo("200"), done.ToString());
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("已完工"));
            Assert.That(WorkflowData.Scalar("SELECT 描述 FROM CIV_GD_WX_REPORT WHERE CaseID = @p0 AND 类型名 = N'完工'", caseId), Is.EqualTo("已换管"));
            // Finishing hands the flow on to the next activity.
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("工单审核"), "on to its check");

            JArray steps = Rows(Get("FetchCaseProcedure?caseNo=" + caseNo));
            // The procedure lists the three steps in order: dispatch, repair and check.
            Assert.That(steps.Select(s => (string)s["步骤名称"]), Is.EqualTo(new[] { "派单", "工单维修", "工单审核" }));

            // Removing the order's flow row makes it read as sent back, so the service refuses it
            // with -408.
            WorkflowData.Execute("DELETE FROM CIV_GD_WX_CASE_FLOW WHERE CaseID = @p0", caseId);
            XElement refused = Get("CaseRead?CaseID=" + caseId);
            Assert.That(Field(refused, "ResultCode"), Is.EqualTo("-408"));
            Assert.That(Field(refused, "ResultMessage"), Is.EqualTo("该维修工单已被退单"));
        }

        [Test]
        public void TheRepairerArrivesRepairsAndAsksADelayWhichTheOrdersDetailShows()
        {
            int caseId = BritenixFlowData.DispatchedOrder("RS-arrive");
            string report = new JObject { ["Desc"] = "RS到场", ["Photo"] = "p.jpg", ["Record"] = "" }.ToString();
            // Arrival is posted with a report body.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "CaseArrive?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB, report)), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("已到场"));
            report = new JObject { ["Desc"] = "RS维修", ["Photo"] = "", ["Record"] = "" }.ToString();
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "CaseRepair?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB, report)), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("处理中"));
            // The delay request writes a CASEDELAY row awaiting review.
            Assert.That(Field(Get("CaseDelay?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB + "&ApplyFinishTime=2031-01-02&Opinion=" + Q("RS缺料")), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT STATE FROM CIV_GD_CASEDELAY WHERE CaseID = @p0 AND REASON = N'RS缺料'", caseId), Is.EqualTo("待审核"));

            XElement detail = Get("FetchCaseDetail?caseID=" + caseId);
            Assert.That(Field(detail, "ResultCode"), Is.EqualTo("200"), detail.ToString());
            // SupersetOf, because the detail may hold remarks beyond these two reports.
            Assert.That(detail.Descendants().Where(e => e.Name.LocalName == "Remark").Select(e => e.Value), Is.SupersetOf(new[] { "RS到场", "RS维修" }));
            Assert.That(Field(detail, "Reason"), Is.EqualTo("RS缺料"));
            // An id with no order gets a code other than 200.
            Assert.That(Field(Get("FetchCaseDetail?caseID=-1"), "ResultCode"), Is.Not.EqualTo("200"));

            // A repair report that reads as SQL is refused; the order sent back takes no more reports.
            report = new JObject { ["Desc"] = "1; drop table x", ["Photo"] = "", ["Record"] = "" }.ToString();
            // A description holding a semicolon and a statement is answered with -405.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "CaseRepair?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB, report)), "ResultCode"), Is.EqualTo("-405"));
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);
            // The step id is read from FLOWDOINGCASE, because this test never fetched the
            // in-progress list.
            string step = WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString();
            Assert.That(Field(Get("CaseBack?UserID=" + WorkflowData.UserB + "&CaseID=" + caseId + "&StepID=" + step + "&Opinion=" + Q("RS非本站")), "ResultCode"), Is.EqualTo("200"));
            // Sending the order back removes its flow case.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo("0"), "its flow case gone");
            // Once the order is sent back, a further report gets -408.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "CaseArrive?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB, report)), "ResultCode"), Is.EqualTo("-408"));
        }

        [Test]
        public void AnOrderNotFromAPatrolEventIsSentBackWhole()
        {
            int caseId = BritenixFlowData.DispatchedOrder("RS-noevent");
            // Saved so the finally block can restore the event link.
            object eventId = WorkflowData.Scalar("SELECT EVENTID FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);
            string step = WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString();
            string report = new JObject { ["Desc"] = "RS到场", ["Photo"] = "", ["Record"] = "" }.ToString();
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "CaseArrive?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB, report)), "ResultCode"), Is.EqualTo("200"));
            // Clearing EVENTID makes the order one that did not come from a patrol event.
            WorkflowData.Execute("UPDATE CIV_GD_WX_CASELIST SET EVENTID = NULL WHERE CASEID = @p0", caseId);
            try
            {
                Assert.That(Field(Get("CaseBack?UserID=" + WorkflowData.UserB + "&CaseID=" + caseId + "&StepID=" + step + "&Opinion=" + Q("RS非本站")), "ResultCode"), Is.EqualTo("200"));
                // The order's feedback state becomes 退单.
                Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("退单"));
            }
            finally
            {
                // Puts the event link back even when an assertion fails.
                WorkflowData.Execute("UPDATE CIV_GD_WX_CASELIST SET EVENTID = @p0 WHERE CASEID = @p1", eventId, caseId);
            }
        }

        [Test]
        public void TheSearchConditionsCarryTheReportTypesWithTheirContents()
        {
            // Ids above the current maximum plus 3000 leave room for the four new nodes, e.g.
            // maximum 120 gives ids 3121 to 3124.
            int top = Convert.ToInt32(WorkflowData.Scalar("SELECT ISNULL(MAX(NODEID), 0) FROM SYSDATADICTIONARY")) + 3000;
            // The dictionary's two roots, those of the tests' own where no other stands.
            object types = WorkflowData.Scalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'维修工单上报类型'");
            // Either root may be missing; a missing one is created with an id from the reserved
            // range.
            object contents = WorkflowData.Scalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'维修工单上报内容'");
            // The assignment inside the call leaves types holding the new id for the child rows
            // and for the final check.
            if (types == null || types == DBNull.Value)
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (@p0, -1, N'维修工单上报类型', '', 1)", types = top + 1);
            if (contents == null || contents == DBNull.Value)
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (@p0, -1, N'维修工单上报内容', '', 2)", contents = top + 2);
            // One child under the types root and one under the contents root with the same name;
            // the content rows are matched to their type by that name.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (@p0, @p1, N'RS-类型', '', 1), (@p2, @p3, N'RS-类型', N'RS-内容', 1)", top + 3, types, top + 4, contents);
            try
            {
                XElement cond = Get("FetchSearchCondition");
                Assert.That(Field(cond, "ResultCode"), Is.EqualTo("200"), cond.ToString());
                string[] eventTypes = cond.Descendants().First(e => e.Name.LocalName == "EventTypes").Elements().Select(e => e.Value).ToArray();
                Assert.That(eventTypes[0], Is.EqualTo("全部"));
                // Index 0 is the "全部" entry, so a real type sits at an index above 0.
                int at = Array.IndexOf(eventTypes, "RS-类型");
                Assert.That(at, Is.GreaterThan(0), cond.ToString());
                // EventContents lines up with EventTypes by index, so the same position holds this
                // type's contents.
                XElement ours = cond.Descendants().First(e => e.Name.LocalName == "EventContents").Elements().ElementAt(at);
                Assert.That(ours.Elements().Select(e => e.Value), Is.EqualTo(new[] { "全部", "RS-内容" }));
            }
            finally
            {
                // Deletes ids top+1 to top+4; a root is only removed here if this test created it,
                // since existing roots have lower ids.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", top + 1, top + 4);
            }
            // Without the report types (the roots were the test's own) the conditions are refused.
            if (types.Equals(top + 1))
                Assert.That(Field(Get("FetchSearchCondition"), "ResultCode"), Is.EqualTo("-400"));
        }

        [Test]
        public void ReportedEventsAreListedByValidityAndSourceAndTheirStateIsChanged()
        {
            // One open patrol event and one void hotline event, dated in July 2031 so the date
            // search below finds only these.
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTSOURCE, EVENTSTATE, DESCRIPTION, ADDRESS, REPORTTIME, EXIST) VALUES (N'巡线上报', N'未处理', 'RS-valid', N'RS街', '2031-07-01', 1), (N'热线上报', N'无效', 'RS-void', N'RS街', '2031-07-02', 1)");
            // The valid event's id, used for both state changes.
            int valid = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION = 'RS-valid'"));

            Assert.That(Rows(Get("FetchValidEventList")).Select(r => (string)r["DESCRIPTION"]), Has.Member("RS-valid").And.No.Member("RS-void"));
            Assert.That(Rows(Get("FetchInvalidEventList")).Select(r => (string)r["DESCRIPTION"]), Has.Member("RS-void").And.No.Member("RS-valid"));
            // Source, date range and tag together select only the void event.
            Assert.That(Rows(Get("FetchSourceEventByCondition?source=" + Q("热线上报") + "&start=2031-07-01&end=2031-07-31&tag=RS-")).Select(r => (string)r["DESCRIPTION"]), Is.EqualTo(new[] { "RS-void" }));

            // Changes state through the source-aware call.
            Assert.That(Field(Get("ChangeEventState?source=" + Q("巡线上报") + "&id=" + valid + "&state=" + Q("已处理")), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", valid), Is.EqualTo("已处理"));
            // Changes state through the id-only call.
            Assert.That(Field(Get("ChangePatrolEventStateById?id=" + valid + "&state=" + Q("无效")), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", valid), Is.EqualTo("无效"));

            // A non-numeric id gives -200.
            Assert.That(Field(Get("ChangePatrolEventStateById?id=x&state=a"), "ResultCode"), Is.EqualTo("-200"));
            Assert.That(Field(Get("FetchSourceEventByCondition?source=" + Q("无此来源") + "&start=&end=&tag="), "ResultCode"), Is.EqualTo("-100"));
        }

        [Test]
        public void TheClientsStatementsAnswerTheirRows()
        {
            // The client's SQL text is sent escaped in the query string, and the rows come back in
            // the DataList.
            JArray users = Rows(Get("ExecuteDataSet?sql=" + Q("SELECT 名称 FROM FLOW_USERS WHERE 用户ID = " + WorkflowData.UserA)));
            Assert.That((string)users.Single()["名称"], Is.EqualTo("测试甲"));
            // Either code passes, since the procedure may return no rows.
            Assert.That(Field(Get("ParameterExecuteDataSet?sql=CIV_PROC_VALID_EVENT"), "ResultCode"), Is.EqualTo("200").Or.EqualTo("-100"), "a procedure of the database by its name");

            // A statement on a table that does not exist gives -100.
            XElement refused = Get("ExecuteDataSet?sql=" + Q("SELECT * FROM RS_无此表"));
            Assert.That(Field(refused, "ResultCode"), Is.EqualTo("-100"));
        }
    }
}
