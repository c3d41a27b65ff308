using System;
using System.Collections.Generic;
using System.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 176_MapgisCityBRITENIXGL (Services/MapgisCity_BRITENIX_GL/REST/CaseManagerREST.svc, answers JSON), the connector
    /// of the 3H hotline: a task the hotline dispatches becomes a work order of the BRITENIX flow (BritenixFlowData) for
    /// the repairer of its account; receiving and rejecting the order are reported back to the hotline. The hotline is
    /// the HTTP stand-in on 127.0.0.1:8120 (setting 3HHotLineServiceUrl, under /3h/): its token, a task's detail, and
    /// the task's accept, go and reject, each answered {code: "0"} or refused.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BritenixGLTests
    {
        const string Svc = "/Services/MapgisCity_BRITENIX_GL/REST/CaseManagerREST.svc/";
        const string Api = "/3h/wap/v1/mobile/";

        static long Stamp(DateTime time)
        {
            // The hotline's times: milliseconds since 1970 (UTC), as 048's DBTool reads them.
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>The hotline stand-in: the tasks it knows, and the task actions (accept, go, reject ...) it received with their bodies.</summary>
        static SmsGateway Hotline(Dictionary<string, string> tasks, List<KeyValuePair<string, JObject>> actions, bool refuse = false)
        {
            var hotline = new SmsGateway("http://127.0.0.1:8120/");
            hotline.Route(Api + "auth", (c, p, b) => new JObject { ["code"] = "0", ["data"] = new JObject { ["access_token"] = "GL-TOKEN", ["userId"] = p["userId"] } }.ToString());
            hotline.Route(Api + "hotline/task/", (c, p, b) =>
            {
                string id = c.Request.Url.AbsolutePath.Substring((Api + "hotline/task/").Length).Split('/')[0];
                if (!tasks.ContainsKey(id))
                    return new JObject { ["code"] = "1", ["message"] = "任务不存在" }.ToString();
                DateTime now = DateTime.Now;
                return new JObject
                {
                    ["code"] = "0",
                    ["data"] = new JObject
                    {
                        ["taskId"] = id, ["issueType"] = "漏水", ["issueContent"] = "明漏", ["issueAddress"] = "GL路3号", ["receiveComment"] = tasks[id],
                        ["createTime"] = Stamp(now.AddMinutes(-30)).ToString(), ["assignTime"] = Stamp(now.AddMinutes(-20)).ToString(), ["acceptTime"] = Stamp(now.AddMinutes(-25)).ToString(),
                        ["bookingStartTime"] = Stamp(now).ToString(), ["bookingEndtime"] = Stamp(now.AddHours(4)).ToString(), ["arrivedDeadLine"] = Stamp(now.AddHours(1)).ToString(),
                        ["replyDeadLine"] = Stamp(now.AddHours(24)).ToString(), ["assignStation"] = "GL-一站", ["assignPerson"] = "测试甲", ["assignComment"] = "尽快",
                        ["contactName"] = "王先生", ["contactPhone"] = "13900000176", ["meterCardId"] = "GL-B176"
                    }
                }.ToString();
            });
            hotline.Route(Api + "task/", (c, p, b) =>
            {
                string[] path = c.Request.Url.AbsolutePath.Substring((Api + "task/").Length).Split('/');
                lock (actions) actions.Add(new KeyValuePair<string, JObject>(c.Request.HttpMethod + " " + path[0] + "/" + path[1], JObject.Parse(b)));
                return refuse ? new JObject { ["code"] = "1", ["message"] = "任务已关闭" }.ToString() : new JObject { ["code"] = "0" }.ToString();
            });
            return hotline;
        }

        static JObject NewMessage(string taskId)
        {
            return JObject.Parse(Site.Post(Svc + "NewMessage", new JObject { ["taskId"] = taskId, ["userAccount"] = "wftest.b", ["userId"] = 30176 }.ToString()));
        }

        [SetUp]
        public void Flow()
        {
            BritenixFlowData.EnsureFlow();
        }

        [TearDown]
        public void Clean()
        {
            BritenixFlowData.Remove("GL-");
        }

        [Test]
        public void AHotlineTaskBecomesAnOrderDispatchedToTheRepairerOfItsAccount()
        {
            string task = "GL-T-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var tasks = new Dictionary<string, string> { [task] = "GL-" + task };
            var actions = new List<KeyValuePair<string, JObject>>();
            using (Hotline(tasks, actions))
            {
                Assert.That((int)NewMessage(task)["ResultCode"], Is.EqualTo(200));
                Assert.That((int)NewMessage(task)["ResultCode"], Is.EqualTo(200), "the task again");
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task)), Is.EqualTo(1), "one order a task");
                Assert.That(WorkflowData.Scalar("SELECT HotLineUserID FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task), Is.EqualTo("30176"));
                string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task);
                Assert.That(caseNo, Is.Not.Null.And.Not.Empty, "dispatched into the flow");
                Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo(WorkflowData.UserB.ToString()));
                Assert.That(WorkflowData.Scalar("SELECT EVENTSOURCE FROM CIV_GD_PATROLEVENT WHERE EventCode = @p0", task), Is.EqualTo("热线上报"));

                JObject refused = JObject.Parse(Site.Get(Svc + "CaseCreateByTaskCode?taskCode=GL-无此任务"));
                Assert.That((int)refused["ResultCode"], Is.EqualTo(-405), refused.ToString());
                Assert.That((string)refused["ResultMessage"], Does.Contain("任务不存在"));
            }
        }

        [Test]
        public void ReceivingAndRejectingAnOrderAreReportedToTheHotline()
        {
            string task = "GL-R-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var tasks = new Dictionary<string, string> { [task] = "GL-" + task };
            var actions = new List<KeyValuePair<string, JObject>>();
            using (Hotline(tasks, actions))
            {
                NewMessage(task);
                int caseId = Convert.ToInt32(WorkflowData.Scalar("SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task));
                JObject received = JObject.Parse(Site.Get(Svc + "CaseReceive?UserID=" + WorkflowData.UserB + "&CaseID=" + caseId + "&Opinion=" + Uri.EscapeDataString("收到")));
                Assert.That((int)received["ResultCode"], Is.GreaterThan(0), received.ToString());
                Assert.That(actions.Select(a => a.Key), Is.EqualTo(new[] { "PUT " + task + "/accept", "PUT " + task + "/go" }));
                Assert.That((string)actions[0].Value["userId"], Is.EqualTo("30176"), "the hotline's own user of the task");

                actions.Clear();
                JObject back = JObject.Parse(Site.Get(Svc + "CaseBack?UserID=" + WorkflowData.UserB + "&CaseID=" + caseId + "&StepID=0&Opinion=" + Uri.EscapeDataString("不归本站")));
                Assert.That(actions.Select(a => a.Key), Is.EqualTo(new[] { "PUT " + task + "/reject" }), back.ToString());
                Assert.That((string)actions[0].Value["rejectReason"], Is.EqualTo("不归本站"));
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task)), Is.EqualTo(0), "the hotline's order goes");
            }

            // The hotline refuses: the order is not received.
            string closed = "GL-C-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            tasks[closed] = "GL-" + closed;
            using (Hotline(tasks, actions))
                NewMessage(closed);
            int closedId = Convert.ToInt32(WorkflowData.Scalar("SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", closed));
            using (Hotline(tasks, actions, refuse: true))
            {
                JObject refused = JObject.Parse(Site.Get(Svc + "CaseReceive?UserID=" + WorkflowData.UserB + "&CaseID=" + closedId + "&Opinion=x"));
                Assert.That((int)refused["ResultCode"], Is.EqualTo(-405), refused.ToString());
                Assert.That((string)refused["ResultMessage"], Does.Contain("任务已关闭"));
            }
        }
    }
}
