/*
 * Exercises the repairers' mobile service, whose answers are XML, and checks the database after
 * each call. The helpers parse each answer and find elements by local name only, so the answers'
 * namespaces play no part. Content returns the children of resultContent. The dictionary test
 * inserts its own type and content nodes and checks how they nest. The report test checks the
 * stored event. The order tests use BritenixFlowData.DispatchedOrder to get an order at UserB's
 * repair step, then drive it through the service. RemoveRows clears the GM- orders and the
 * dictionary nodes after every test.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 233_MapgisCityBRITENIXGLMobile, the repairers' mobile service (Services/MapgisCity_BRITENIX_GL_Mobile/REST/CaseManagerREST.svc,
    /// answers XML): the event types and contents of the data dictionary, an event reported (its position
    /// also as longitude and latitude, through the solution's transform), and a repairer's work orders
    /// (BritenixFlowData's, dispatched to 测试乙): counted, listed, read, accepted, arrived at, handed on.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BritenixGLMobileTests
    {
        const string Svc = "/Services/MapgisCity_BRITENIX_GL_Mobile/REST/CaseManagerREST.svc/";
        /// <summary>
        /// Node ids of the two dictionary lists the first test inserts. The teardown deletes them
        /// and every node under them.
        /// </summary>
        const int Types = 9561, Contents = 9562;

        static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        static XElement Post(string path, JObject body)
        {
            return XElement.Parse(Site.Post(Svc + path, body.ToString()));
        }

        /// <summary>
        /// Returns the value of the first element with this local name, in document order, in e or
        /// below it, or null when there is none. Because e itself is included, one call reaches
        /// both flat and nested answers.
        /// </summary>
        static string Field(XElement e, string name)
        {
            XElement f = e.DescendantsAndSelf().FirstOrDefault(d => d.Name.LocalName == name);
            return f == null ? null : f.Value;
        }

        /// <summary>
        /// The children of the answer's direct resultContent element. First throws when that
        /// element is missing, which fails the calling test.
        /// </summary>
        static XElement[] Content(XElement answer)
        {
            return answer.Elements().First(e => e.Name.LocalName == "resultContent").Elements().ToArray();
        }

        /// <summary>
        /// Runs after every test, including failed ones, so rows left when an assertion threw are
        /// removed too.
        /// </summary>
        [TearDown]
        public void RemoveRows()
        {
            BritenixFlowData.Remove("GM-");
            // Deletes both lists and their children, in case a test's own delete was not reached.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (@p0, @p1) OR PARENTID IN (@p0, @p1)", Types, Contents);
        }

        [Test]
        public void TheEventTypesCarryTheirContentsFromTheDataDictionary()
        {
            // Two root lists (PARENTID -1): the event types and the event contents.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (@p0, -1, N'维修工单上报类型', '', 1), (@p1, -1, N'维修工单上报内容', '', 2)", Types, Contents);
            // Each content child carries the name of its type in NODENAME and its own text in
            // NODEVALUE. 9565 and 9566 name GM漏水, so that type should get 明漏 and 暗漏, in ORDERID
            // order.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (9563, @p0, N'GM漏水', '', 1), (9564, @p0, N'GM设施', '', 2), " +
                "(9565, @p1, N'GM漏水', N'明漏', 1), (9566, @p1, N'GM漏水', N'暗漏', 2), (9567, @p1, N'GM设施', N'井盖', 3)", Types, Contents);

            XElement[] types = Content(Get("GetEventType"));
            XElement leak = types.Single(t => Field(t, "NODENNAME") == "GM漏水");
            // The contents come back as SubItem children of their type; their NODENNAME holds the
            // content text, 明漏 and 暗漏.
            Assert.That(leak.Elements().First(e => e.Name.LocalName == "SubItem").Elements().Select(s => Field(s, "NODENNAME")), Is.EqualTo(new[] { "明漏", "暗漏" }));
            // Only the two inserted types are expected, in ORDERID order, so the lists must be
            // otherwise empty in the database.
            Assert.That(types.Select(t => Field(t, "NODENNAME")), Is.EqualTo(new[] { "GM漏水", "GM设施" }));

            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (@p0, @p1) OR PARENTID IN (@p0, @p1)", Types, Contents);
            // With the lists deleted, the service answers an empty resultContent rather than an
            // error.
            Assert.That(Content(Get("GetEventType")), Is.Empty, "no types kept");

            // The patrol reports' common phrases, the same way from their two lists.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (956101, -1, N'巡线上报内容常用语一级列表', '', 1), (956102, -1, N'巡线上报内容常用语二级列表', '', 2), " +
                "(956103, 956101, N'GM占压', '', 1), (956104, 956102, N'GM占压', N'违章建筑', 1)");
            // The try/finally removes these ids even when an assertion fails, since the teardown
            // only deletes Types, Contents and their children.
            try
            {
                XElement phrase = Content(Get("GetContentType")).Single(t => Field(t, "NODENNAME") == "GM占压");
                Assert.That(phrase.Elements().First(e => e.Name.LocalName == "SubItem").Elements().Select(p => Field(p, "NODENNAME")), Is.EqualTo(new[] { "违章建筑" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 956101 AND 956104");
            }
            // After the delete, the phrase is no longer returned.
            Assert.That(Content(Get("GetContentType")).Select(t => Field(t, "NODENNAME")), Has.No.Member("GM占压"));
        }

        [Test]
        public void AnEventReportedIsKeptWithItsReportersDepartmentAndNumber()
        {
            WorkflowData.EnsureUsers();
            // The reporter's 机构ID row gets 类型 1 for this test and is set back to 2 in finally. The
            // stored REPORTERGROUP is then expected to be 受理岗.
            WorkflowData.Execute("UPDATE FLOW_GROUPS SET 类型 = 1 WHERE 机构ID = @p0", WorkflowData.UserA);
            try
            {
                XElement reported = Post("ReportEvent", new JObject { ["EventType"] = "漏水", ["EventClass"] = "明漏", ["Address"] = "GM路", ["Description"] = "GM-report", ["ReportID"] = WorkflowData.UserA.ToString(), ["ReportName"] = "测试甲", ["Position"] = "" });
                // ReportEvent's ResultCode carries the new event's ID, not a status.
                int id = int.Parse(Field(reported, "ResultCode"));
                Assert.That(id, Is.GreaterThan(0), reported.ToString());
                Assert.That(WorkflowData.Scalar("SELECT REPORTERGROUP FROM CIV_GD_PATROLEVENT WHERE ID = @p0", id), Is.EqualTo("受理岗"));
                // EVENTCODE is PE, the two-digit year, and the ID padded to seven digits: ID 42
                // gives PE, the year digits, then 0000042.
                Assert.That(WorkflowData.Scalar("SELECT EVENTCODE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", id), Is.EqualTo("PE" + DateTime.Now.ToString("yy") + id.ToString("0000000")));
                Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", id), Is.EqualTo("未处理"));
                // A window of ten minutes either side of now, so the new event falls inside it.
                string period = "&startTime=" + Uri.EscapeDataString(DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss")) + "&endTime=" + Uri.EscapeDataString(DateTime.Now.AddMinutes(10).ToString("yyyy-MM-dd HH:mm:ss"));
                Assert.That(Get("FetchPatrolList2?uid=" + WorkflowData.UserA + "&type=" + Uri.EscapeDataString("巡线上报") + period + "&startIndex=1&endIndex=50").ToString(), Does.Contain("GM-report"), "the reporter's of the period");
                // An unknown source with empty times must not list the event.
                Assert.That(Get("FetchPatrolList2?uid=" + WorkflowData.UserA + "&type=" + Uri.EscapeDataString("无此来源") + "&startTime=&endTime=&startIndex=1&endIndex=9").ToString(), Does.Not.Contain("GM-report"));
            }
            finally
            {
                WorkflowData.Execute("UPDATE FLOW_GROUPS SET 类型 = 2 WHERE 机构ID = @p0", WorkflowData.UserA);
            }
        }

        [Test]
        public void ARepairersOrderIsCountedListedReadAcceptedArrivedAtAndHandedOn()
        {
            // After this call the order is at 工单维修, with UserB as its repairer.
            int caseId = BritenixFlowData.DispatchedOrder("GM-order", "GM路7号");
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);

            XElement count = Get("GetNewMsgCount?UserID=" + WorkflowData.UserB);
            // GetNewMsgCount lists the new orders' ids as string elements, and the new order
            // should be among them.
            Assert.That(count.Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Has.Member(caseId.ToString()), count.ToString());

            XElement order = Content(Get("GetWXCaseList?UserID=" + WorkflowData.UserB + "&NodeName=")).Single(c => Field(c, "CaseID") == caseId.ToString());
            Assert.That(Field(order, "Address"), Is.EqualTo("GM路7号"));
            // ID0 of the order's step, which CaseHandOver needs later.
            string step = Field(order, "ID0");

            // One body serves every call below; only Description changes before the final hand-on.
            JObject report = new JObject { ["CaseID"] = caseId.ToString(), ["ReportManID"] = WorkflowData.UserB.ToString(), ["ReportMan"] = "测试乙", ["Description"] = "已到场", ["Picture"] = "", ["Recording"] = "", ["ReportType"] = "到场" };
            // Each call moves 处理状态 on: ReadGD sets 已阅读, Accept sets 待处理 and takes the order out of
            // the new list, and ReportArrive sets 处理中.
            Assert.That(Field(Post("ReadGD", report), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("已阅读"));
            Assert.That(Field(Post("Accept", report), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("待处理"));
            Assert.That(Count("GetNewMsgCount?UserID=" + WorkflowData.UserB, caseId), Is.False, "accepted: no longer new");
            Assert.That(Field(Post("ReportArrive", report), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("处理中"));

            // Handing on before ReportProcess is refused with this message, so the calls must come
            // in this order.
            XElement early = Post("CaseHandOver?ID0=" + step, report);
            Assert.That(Field(early, "ResultMessage"), Is.EqualTo("完工之前必须先处理工单"));
            Assert.That(Field(Post("ReportProcess", report), "ResultCode"), Is.EqualTo("200"));
            report["Description"] = "已修复";
            // After ReportProcess the hand-on succeeds. The flow case then moves to 工单审核 and the
            // feedback reads 已完成.
            XElement handed = Post("CaseHandOver?ID0=" + step, report);
            Assert.That(Field(handed, "ResultCode"), Is.EqualTo("200"), handed.ToString());
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("工单审核"));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("已完成"));

            // Without a UserID the list call is refused with a message rather than answering an
            // empty list.
            XElement refused = Get("GetWXCaseList?UserID=&NodeName=");
            Assert.That(Field(refused, "ResultMessage"), Is.EqualTo("未传入用户ID"));
        }

        [Test]
        public void ARepairersOrderHandedBackLeavesTheFlow()
        {
            int caseId = BritenixFlowData.DispatchedOrder("GM-back", "GM路9号");
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);
            // The step is read straight from FLOWDOINGCASE, since this test does not call the
            // list.
            string step = WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString();
            // CaseHandBack takes all its arguments in the query string; the body is empty.
            XElement back = XElement.Parse(Site.Post(Svc + "CaseHandBack?CaseID=" + caseId + "&ID0=" + step + "&option=" + Uri.EscapeDataString("非本站"), ""));
            Assert.That(Field(back, "ResultCode"), Is.EqualTo("200"), back.ToString());
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo("0"));
            // The flow case is gone, and the order stays with an empty CASENO rather than being
            // deleted.
            Assert.That(WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId), Is.EqualTo(""), "the order waits to be dispatched again");
            // Handing back with the same step again gets -200, because that step no longer exists.
            XElement refused = XElement.Parse(Site.Post(Svc + "CaseHandBack?CaseID=" + caseId + "&ID0=" + step + "&option=x", ""));
            Assert.That(Field(refused, "ResultCode"), Is.EqualTo("-200"), "its step is gone");
        }

        /// <summary>
        /// True when caseId appears as a string element anywhere in the answer at path.
        /// </summary>
        static bool Count(string path, int caseId)
        {
            return Get(path).Descendants().Where(e => e.Name.LocalName == "string").Any(e => e.Value == caseId.ToString());
        }
    }
}
