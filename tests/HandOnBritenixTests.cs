/*
 * Saves an order of the second work-order form against a patrol event, edits it and dispatches it
 * into a flow. Each step is checked by its status code and by the rows it leaves. Answers are XML
 * and are read through Field. Rows marked with the HO- prefix are removed around every test.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 179's second form of the work orders (EventManageV2/...), handed on to its siblings' members of the same
    /// names: the order saved and dispatched by 176's CaseManageSelveLia, the order edited by 180's EventManageOper,
    /// on 179's order tables (BritenixFlowData's flow and users).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HandOnBritenixTests
    {
        const string Svc = "/Services/MapgisCity_BRITENIX_Product/REST/CaseManageREST.svc/EventManageV2/";

        /// <summary>
        /// Returns the value of the first element whose local name matches, searching the element
        /// itself and its descendants in document order, or null if there is none.
        /// </summary>
        static string Field(XElement e, string name)
        {
            XElement f = e.DescendantsAndSelf().FirstOrDefault(d => d.Name.LocalName == name);
            return f == null ? null : f.Value;
        }

        /// <summary>
        /// Adds an untreated patrol event and returns its ID; MAX picks the newest row when earlier
        /// rows share the description.
        /// </summary>
        static int AddEvent(string description)
        {
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTSOURCE, EVENTSTATE, EVENTTYPE, EVENTCLASS, ADDRESS, DESCRIPTION, REPORTERID, REPORTERNAME, REPORTTIME, EXIST) " +
                "VALUES (N'巡线上报', N'未处理', N'漏水', N'明漏', N'HO路1号', @p0, @p1, N'测试甲', @p2, 1)", description, WorkflowData.UserA, DateTime.Now);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION = @p0", description));
        }

        /// <summary>
        /// Running as both set-up and tear-down clears rows left by a failed run as well as the
        /// rows this run made.
        /// </summary>
        [SetUp, TearDown]
        public void RemoveRows()
        {
            BritenixFlowData.Remove("HO-");
            WorkflowData.Execute("DELETE FROM CIV_GD_WX_CASELIST WHERE 事件描述 LIKE 'HO-%'");
        }

        [Test]
        public void AnOrderOfTheSecondFormIsSavedEditedAndDispatchedToItsRepairer()
        {
            BritenixFlowData.EnsureFlow();
            int eventId = AddEvent("HO-order");
            JObject order = new JObject { ["EventSource"] = "巡线上报", ["EventID"] = eventId.ToString(), ["Level"] = "24", ["ReportMan"] = "测试甲", ["Address"] = "HO路1号",
                ["Description"] = "HO-order", ["OccurTime"] = "2031-01-02 03:04:05", ["WaterMeterNo"] = "HO-表1" };
            XElement saved = XElement.Parse(Site.Post(Svc + "SaveCaseInfo", order.ToString()));
            Assert.That(Field(saved, "statusCode"), Is.EqualTo("0000"), saved.ToString());
            // The new CaseID is read from the single child of getMe.
            string caseId = Field(saved.Elements().First(e => e.Name.LocalName == "getMe").Elements().Single(), "CaseID");
            Assert.That(WorkflowData.Scalar("SELECT 表卡号 FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", int.Parse(caseId)), Is.EqualTo("HO-表1"));
            order["EventID"] = "";
            // An order without an event ID is refused with 1003.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "SaveCaseInfo", order.ToString())), "statusCode"), Is.EqualTo("1003"), "no event");

            order["CaseID"] = caseId;
            order["Description"] = "HO-order 已查明";
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "EditCaseInfo", order.ToString())), "statusCode"), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT 事件描述 FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", int.Parse(caseId)), Is.EqualTo("HO-order 已查明"));
            order["CaseID"] = "x";
            order["Description"] = "HO-other";
            // A CaseID that is not a number changes nothing, so the saved description stays as it
            // was edited.
            Site.Post(Svc + "EditCaseInfo", order.ToString());
            Assert.That(WorkflowData.Scalar("SELECT 事件描述 FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", int.Parse(caseId)), Is.EqualTo("HO-order 已查明"), "no order of that ID");

            // The dispatcher ID comes last so that each call can append a different one.
            string launch = "LaunchWXFlow?dispatchMan=" + Uri.EscapeDataString("测试甲") + "&flowName=" + Uri.EscapeDataString(BritenixFlowData.Flow) + "&underTakeMan=" + WorkflowData.UserB +
                "&caseID=" + caseId + "&eventID=" + eventId + "&opinion=" + Uri.EscapeDataString("请修复") + "&dispatchManID=";
            // The answer is 1001 when the dispatcher is not a user ID.
            Assert.That(Field(XElement.Parse(Site.Get(Svc + launch + "x")), "statusCode"), Is.EqualTo("1001"), "a dispatcher that is no user ID");
            XElement launched = XElement.Parse(Site.Get(Svc + launch + WorkflowData.UserA));
            Assert.That(Field(launched, "statusCode"), Is.EqualTo("0000"), launched.ToString());
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", int.Parse(caseId));
            // Both sides are compared as text, so the column's numeric type does not matter.
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo(WorkflowData.UserB.ToString()));
            Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("待接受"));
            // Dispatch leaves the case with UserB, a feedback row waiting to be accepted, and the
            // patrol event marked as dispatched.
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", eventId), Is.EqualTo("已分派"));
        }
    }
}
