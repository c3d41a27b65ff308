/*
 * Tests a mobile case-manager service that answers in XML: event types from SYSDATADICTIONARY,
 * reporting an event, and a repairer's steps through a work order. Get and Post parse the answer,
 * while Field and Content pick out values by local name. Each test checks the database through
 * WorkflowData. Orders come from BritenixFlowData.DispatchedOrder, and RemoveRows deletes them,
 * together with the dictionary rows, after every test.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 234_MapgisCityELRINIXMobile, the other product's mobile service (Services/MapgisCity_ELRINIX_Mobile/REST/CaseManagerREST.svc,
    /// answers XML): the event types of the data dictionary, an event reported, and a repairer's work orders
    /// (BritenixFlowData's, dispatched to 测试乙): listed, read, accepted and arrived at by their repairer only,
    /// finished and handed on.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ElrinixMobileTests
    {
        const string Svc = "/Services/MapgisCity_ELRINIX_Mobile/REST/CaseManagerREST.svc/";

        static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        static XElement Post(string path, JObject body)
        {
            return XElement.Parse(Site.Post(Svc + path, body.ToString()));
        }

        /// <summary>
        /// Returns the value of the first element, itself included, whose local name matches, or
        /// null if there is none. Namespaces are ignored.
        /// </summary>
        static string Field(XElement e, string name)
        {
            XElement f = e.DescendantsAndSelf().FirstOrDefault(d => d.Name.LocalName == name);
            return f == null ? null : f.Value;
        }

        /// <summary>
        /// Returns the children of the answer's first resultContent child. First throws when the
        /// answer has no such child.
        /// </summary>
        static XElement[] Content(XElement answer)
        {
            return answer.Elements().First(e => e.Name.LocalName == "resultContent").Elements().ToArray();
        }

        [TearDown]
        public void RemoveRows()
        {
            BritenixFlowData.Remove("EM-");
            // The node range covers the dictionary rows inserted below. The PARENTID clause also
            // catches any row placed under the two roots.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 9571 AND 9579 OR PARENTID IN (9571, 9572)");
        }

        [Test]
        public void TheEventTypesCarryTheirContentsAndAnEventReportedIsKept()
        {
            // Type 9573 sits under root 9571 and content 9574 under root 9572. Both share the name
            // EM漏水, and the answer nests 明漏 as that type's SubItem.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (9571, -1, N'维修工单上报类型', '', 1), (9572, -1, N'维修工单上报内容', '', 2), " +
                "(9573, 9571, N'EM漏水', '', 1), (9574, 9572, N'EM漏水', N'明漏', 1)");
            XElement type = Content(Get("GetEventType")).Single(t => Field(t, "NODENNAME") == "EM漏水");
            Assert.That(type.Elements().First(e => e.Name.LocalName == "SubItem").Elements().Select(s => Field(s, "NODENNAME")), Is.EqualTo(new[] { "明漏" }));

            // ReportID carries UserA's id as a string.
            XElement reported = Post("ReportEvent", new JObject { ["EventType"] = "EM漏水", ["EventClass"] = "明漏", ["Address"] = "EM路", ["Description"] = "EM-report", ["ReportID"] = WorkflowData.UserA.ToString(), ["ReportName"] = "测试甲" });
            // The new event is found by its unique description and must start as 未处理.
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION = 'EM-report' AND EVENTSTATE = N'未处理'")), Is.EqualTo(1), reported.ToString());
        }

        [Test]
        public void ARepairerHandlesHisOrderAndHandsItOn()
        {
            int caseId = BritenixFlowData.DispatchedOrder("EM-order", "EM路5号");
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);

            // UserB's list must hold the order. Its ID0 is the current step, which CaseHandOver
            // needs later.
            XElement order = Content(Get("GetWXCaseList?UserID=" + WorkflowData.UserB)).Single(c => Field(c, "CaseID") == caseId.ToString());
            string step = Field(order, "ID0");
            JObject report = new JObject { ["CaseID"] = caseId.ToString(), ["ReportManID"] = WorkflowData.UserB.ToString(), ["ReportMan"] = "测试乙", ["Description"] = "已到场", ["Picture"] = "", ["Recording"] = "" };
            // A deep copy lets other differ from report in ReportManID alone, without changing
            // report.
            JObject other = (JObject)report.DeepClone();
            other["ReportManID"] = WorkflowData.UserA.ToString();

            // A read by UserA, who is not the order's repairer, is refused with -1.
            Assert.That(Field(Post("ReadGD", other), "ResultCode"), Is.EqualTo("-1"), "not the order's repairer");
            Assert.That(Field(Post("ReadGD", report), "ResultCode"), Is.EqualTo("1"));
            // The steps go read, accept, arrive. After the arrival, the feedback row reads 处理中.
            Assert.That(Field(Post("Accept", report), "ResultCode"), Is.EqualTo("1"));
            Assert.That(Field(Post("ReportArrive", report), "ResultCode"), Is.EqualTo("1"));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("处理中"));

            Assert.That(Field(Post("ReportProcess", report), "ResultCode"), Is.EqualTo("1"));
            // Handing over with the step's ID0 moves the case on to the 工单审核 activity.
            XElement handed = Post("CaseHandOver?ID0=" + step, report);
            Assert.That(Field(handed, "ResultCode"), Is.EqualTo("1"), handed.ToString());
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("工单审核"));

            // An empty UserID is answered with a message instead of a list.
            Assert.That(Field(Get("GetWXCaseList?UserID="), "ResultMessage"), Is.EqualTo("未传入用户ID"));
        }

        [Test]
        public void ANewOrderIsCountedAndOneHandedBackLeavesTheFlow()
        {
            int caseId = BritenixFlowData.DispatchedOrder("EM-back", "EM路6号");
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);
            XElement count = Get("GetNewMsgCount?UserID=" + WorkflowData.UserB);
            // GetNewMsgCount lists the new case ids as string elements.
            Assert.That(count.Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Has.Member(caseId.ToString()), count.ToString());

            string step = WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString();
            // The hand-back posts an empty body and passes the case, the step and an option in the
            // query. Afterwards the case has no row left in FLOWDOINGCASE.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "CaseHandBack?CaseID=" + caseId + "&ID0=" + step + "&option=x", "")), "ResultCode"), Is.EqualTo("1"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo("0"));
            Assert.That(Get("GetNewMsgCount?UserID=" + WorkflowData.UserB).Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Has.No.Member(caseId.ToString()), "no longer his");
            // A second hand-back of the same step answers -1, because the step's row is gone.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "CaseHandBack?CaseID=" + caseId + "&ID0=" + step + "&option=x", "")), "ResultCode"), Is.EqualTo("-1"), "its step is gone");
        }
    }
}
