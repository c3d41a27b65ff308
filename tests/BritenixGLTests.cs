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
        /// <summary>
        /// Path of the hotline's API on the local server; every route below is registered under it.
        /// </summary>
        const string Api = "/3h/wap/v1/mobile/";

        /// <summary>
        /// Local times are turned into UTC first, so the stamp does not depend on the machine's
        /// time zone.
        /// </summary>
        static long Stamp(DateTime time)
        {
            // The hotline's times: milliseconds since 1970 (UTC), as 048's DBTool reads them.
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>The hotline stand-in: the tasks it knows, and the task actions (accept, go, reject ...) it received with their bodies.</summary>
        static SmsGateway Hotline(Dictionary<string, string> tasks, List<KeyValuePair<string, JObject>> actions, bool refuse = false)
        {
            var hotline = new SmsGateway("http://127.0.0.1:8120/");
            // The token route echoes the request's userId parameter back beside a fixed token.
            hotline.Route(Api + "auth", (c, p, b) => new JObject { ["code"] = "0", ["data"] = new JObject { ["access_token"] = "GL-TOKEN", ["userId"] = p["userId"] } }.ToString());
            hotline.Route(Api + "hotline/task/", (c, p, b) =>
            {
                // The task id is the first path segment after hotline/task/:
                // …/hotline/task/GL-T-1a2b3c4d gives GL-T-1a2b3c4d.
                string id = c.Request.Url.AbsolutePath.Substring((Api + "hotline/task/").Length).Split('/')[0];
                // An unknown id gets code 1 with 任务不存在, which the connector passes on in its
                // ResultMessage, as the GL-无此任务 check shows.
                if (!tasks.ContainsKey(id))
                    return new JObject { ["code"] = "1", ["message"] = "任务不存在" }.ToString();
                // All the task's times are relative to now and are sent as millisecond stamps in
                // strings, so each run sees a task that is current.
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
                // The path after task/ is the task id, then the action: PUT …/task/GL-A-x/arrived
                // is recorded as "PUT GL-A-x/arrived".
                string[] path = c.Request.Url.AbsolutePath.Substring((Api + "task/").Length).Split('/');
                // The list is locked because the route can run apart from the test's own code.
                // JObject.Parse requires every action body to be JSON.
                lock (actions) actions.Add(new KeyValuePair<string, JObject>(c.Request.HttpMethod + " " + path[0] + "/" + path[1], JObject.Parse(b)));
                // With refuse set, every action is answered code 1 with 任务已关闭, which the tests
                // expect to find in the connector's ResultMessage.
                return refuse ? new JObject { ["code"] = "1", ["message"] = "任务已关闭" }.ToString() : new JObject { ["code"] = "0" }.ToString();
            });
            return hotline;
        }

        /// <summary>
        /// Announces a task to the connector as the hotline would, for the account wftest.b and
        /// hotline user 30176. The tests then find the order by CASECODE, which holds the task id.
        /// </summary>
        static JObject NewMessage(string taskId)
        {
            return JObject.Parse(Site.Post(Svc + "NewMessage", new JObject { ["taskId"] = taskId, ["userAccount"] = "wftest.b", ["userId"] = 30176 }.ToString()));
        }

        [SetUp]
        public void Flow()
        {
            // The connector dispatches into this flow, so it must exist before any test posts a
            // task.
            BritenixFlowData.EnsureFlow();
        }

        [TearDown]
        public void Clean()
        {
            // Removes the orders, flow cases and events whose event descriptions start with GL-.
            BritenixFlowData.Remove("GL-");
        }

        [Test]
        public void AHotlineTaskBecomesAnOrderDispatchedToTheRepairerOfItsAccount()
        {
            // A fresh task id for each run, so orders left by other runs never match its CASECODE.
            string task = "GL-T-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var tasks = new Dictionary<string, string> { [task] = "GL-" + task };
            var actions = new List<KeyValuePair<string, JObject>>();
            using (Hotline(tasks, actions))
            {
                Assert.That((int)NewMessage(task)["ResultCode"], Is.EqualTo(200));
                // Announcing the same task twice still answers 200 but keeps a single order, which
                // the count below checks.
                Assert.That((int)NewMessage(task)["ResultCode"], Is.EqualTo(200), "the task again");
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task)), Is.EqualTo(1), "one order a task");
                // HotLineUserID keeps the hotline's own userId from the message, 30176.
                Assert.That(WorkflowData.Scalar("SELECT HotLineUserID FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task), Is.EqualTo("30176"));
                string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task);
                Assert.That(caseNo, Is.Not.Null.And.Not.Empty, "dispatched into the flow");
                // The flow case is with UserB, the repairer for the account wftest.b.
                Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo(WorkflowData.UserB.ToString()));
                // The event is stored with the task id as EventCode and 热线上报 as its source.
                Assert.That(WorkflowData.Scalar("SELECT EVENTSOURCE FROM CIV_GD_PATROLEVENT WHERE EventCode = @p0", task), Is.EqualTo("热线上报"));

                // For a task the hotline does not know, CaseCreateByTaskCode answers -405 and
                // carries the hotline's message.
                JObject refused = JObject.Parse(Site.Get(Svc + "CaseCreateByTaskCode?taskCode=GL-无此任务"));
                Assert.That((int)refused["ResultCode"], Is.EqualTo(-405), refused.ToString());
                Assert.That((string)refused["ResultMessage"], Does.Contain("任务不存在"));
            }
        }

        [Test]
        public void ArrivingRepairingAndAskingADelayAreReportedToTheHotline()
        {
            string task = "GL-A-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var tasks = new Dictionary<string, string> { [task] = "GL-" + task };
            var actions = new List<KeyValuePair<string, JObject>>();
            using (Hotline(tasks, actions))
            {
                NewMessage(task);
                int caseId = Convert.ToInt32(WorkflowData.Scalar("SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task));
                string at = "?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB;
                // Arriving without a photo is refused with -405 before anything is sent to the
                // hotline, so the action list stays empty.
                JObject noPhoto = JObject.Parse(Site.Post(Svc + "CaseArrive" + at, new JObject { ["Desc"] = "到了", ["Photo"] = "" }.ToString()));
                Assert.That((int)noPhoto["ResultCode"], Is.EqualTo(-405), "no photo");
                Assert.That(actions, Is.Empty);

                // With a photo, the connector sends files first and then arrived, and arrived
                // carries the hotline userId.
                JObject arrived = JObject.Parse(Site.Post(Svc + "CaseArrive" + at, new JObject { ["Desc"] = "到了", ["Photo"] = "GL-a.jpg", ["Record"] = "" }.ToString()));
                Assert.That((int)arrived["ResultCode"], Is.EqualTo(200), arrived.ToString());
                Assert.That(actions.Select(a => a.Key), Is.EqualTo(new[] { "PUT " + task + "/files", "PUT " + task + "/arrived" }));
                Assert.That((string)actions[1].Value["userId"], Is.EqualTo("30176"));
                Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("已到场"));

                actions.Clear();
                // Repairing sends only files and sets 处理状态 to 处理中.
                JObject repaired = JObject.Parse(Site.Post(Svc + "CaseRepair" + at, new JObject { ["Desc"] = "换管", ["Photo"] = "GL-r.jpg", ["Record"] = "" }.ToString()));
                Assert.That((int)repaired["ResultCode"], Is.EqualTo(200), repaired.ToString());
                Assert.That(actions.Select(a => a.Key), Is.EqualTo(new[] { "PUT " + task + "/files" }));
                Assert.That(WorkflowData.Scalar("SELECT 处理状态 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId), Is.EqualTo("处理中"));

                actions.Clear();
                // The delay is a GET carrying the wished finish time and the opinion. The hotline
                // gets delay with the opinion as comment, and the request is stored as 待审核.
                JObject delayed = JObject.Parse(Site.Get(Svc + "CaseDelay" + at + "&ApplyFinishTime=2031-01-02&Opinion=" + Uri.EscapeDataString("缺料")));
                Assert.That((int)delayed["ResultCode"], Is.EqualTo(200), delayed.ToString());
                Assert.That(actions.Select(a => a.Key), Is.EqualTo(new[] { "PUT " + task + "/delay" }));
                Assert.That((string)actions[0].Value["comment"], Is.EqualTo("缺料"));
                Assert.That(WorkflowData.Scalar("SELECT STATE FROM CIV_GD_CASEDELAY WHERE CaseID = @p0", caseId), Is.EqualTo("待审核"));

                JObject info = JObject.Parse(Site.Get(Svc + "GongDanInfo?CaseID=" + caseId));
                // GongDanInfo's getMe holds one row, whose address comes from the hotline's task
                // detail.
                Assert.That((string)info["getMe"].Single()["Address"], Is.EqualTo("GL路3号"), info.ToString());
                string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);
                // The current step's ID0 is passed to CaseDone as StepID.
                long step = Convert.ToInt64(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
                // at.Replace puts StepID first: ?CaseID=… becomes ?StepID=…&CaseID=…. CaseDone
                // accepts an empty photo and moves the case on to 工单审核.
                JObject done = JObject.Parse(Site.Post(Svc + "CaseDone" + at.Replace("?", "?StepID=" + step + "&"), new JObject { ["Desc"] = "修好", ["Photo"] = "", ["Record"] = "" }.ToString()));
                Assert.That((int)done["ResultCode"], Is.EqualTo(200), done.ToString());
                Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("工单审核"), "on to its check");
            }
            // A new server that refuses every action; the delay asked through it is refused with
            // -405 and the hotline's message.
            using (Hotline(tasks, new List<KeyValuePair<string, JObject>>(), refuse: true))
            {
                int caseId = Convert.ToInt32(WorkflowData.Scalar("SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task));
                JObject refused = JObject.Parse(Site.Get(Svc + "CaseDelay?CaseID=" + caseId + "&UserID=" + WorkflowData.UserB + "&ApplyFinishTime=2031-01-03&Opinion=x"));
                Assert.That((int)refused["ResultCode"], Is.EqualTo(-405), refused.ToString());
                Assert.That((string)refused["ResultMessage"], Does.Contain("任务已关闭"));
            }
        }

        [Test]
        public void TheHotlinesUnacceptedTasksBecomeOrdersAndAnEventOfFinishedOrdersIsDone()
        {
            string task = "GL-U-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var tasks = new Dictionary<string, string> { [task] = "GL-" + task };
            using (SmsGateway hotline = Hotline(tasks, new List<KeyValuePair<string, JObject>>()))
            {
                // Added to the server Hotline returned, this route lists one unaccepted task for
                // wftest.b, which CaseCreateUnAccepted turns into an order.
                hotline.Route(Api + "tasksync/task/getPDAUnAccepted", (c, p, b) => new JObject { ["code"] = "0", ["data"] = new JArray(new JObject { ["taskId"] = task, ["userAccount"] = "wftest.b", ["userId"] = "30176" }) }.ToString());
                // The answer is not read; the database check after the block shows whether the
                // order was dispatched.
                Site.Get(Svc + "CaseCreateUnAccepted");
            }
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task);
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo(WorkflowData.UserB.ToString()), "dispatched to the account's repairer");
            using (SmsGateway hotline = Hotline(tasks, new List<KeyValuePair<string, JObject>>()))
            {
                // A second server refuses the list, and the connector passes its message back with
                // -405.
                hotline.Route(Api + "tasksync/task/getPDAUnAccepted", (c, p, b) => new JObject { ["code"] = "1", ["message"] = "无权访问" }.ToString());
                JObject refused = JObject.Parse(Site.Get(Svc + "CaseCreateUnAccepted"));
                Assert.That((int)refused["ResultCode"], Is.EqualTo(-405));
                Assert.That((string)refused["ResultMessage"], Does.Contain("无权访问"));
            }

            // The order finished: its event is done; an event with an order at hand stays.
            int caseId = Convert.ToInt32(WorkflowData.Scalar("SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task));
            // Another order still at 工单维修; its event must not be finished.
            int open = BritenixFlowData.DispatchedOrder("GL-open");
            // Only the hotline order's feedback is set to 已完工, after which FinishEvent sets that
            // order's event to 已处理.
            WorkflowData.Execute("UPDATE CIV_GD_WX_FEEDBACK SET 处理状态 = N'已完工' WHERE CaseID = @p0", caseId);
            Site.Get(Svc + "FinishEvent");
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = (SELECT EVENTID FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0)", caseId), Is.EqualTo("已处理"));
            // The open order's event is left as it was.
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = (SELECT EVENTID FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0)", open), Is.Not.EqualTo("已处理"));
        }

        [Test]
        public void AWaterUsersGisPositionIsConvertedToGpsAndWgs84()
        {
            // A random oid, with a user number built from it, so rows left by another run rarely
            // collide; the finally deletes the row.
            int oid = new Random().Next(1760000, 1769999);
            string user = "GL-U" + oid;
            WorkflowData.Execute("INSERT INTO WATERUSERINFO (用户号, oid, GISX, GISY) VALUES (@p0, @p1, 38500000.5, 3300000.5)", user, oid);
            try
            {
                // ConvertUserInfoXY fills GPSX and ConvertUserInfoXYV2 fills WGSY for the row. The
                // tests only check that these values are not empty.
                JObject gps = JObject.Parse(Site.Get(Svc + "ConvertUserInfoXY?oid=" + oid));
                Assert.That((int)gps["ResultCode"], Is.EqualTo(200), gps.ToString());
                Assert.That(Convert.ToString(WorkflowData.Scalar("SELECT GPSX FROM WATERUSERINFO WHERE 用户号 = @p0", user)), Is.Not.Empty);
                JObject wgs = JObject.Parse(Site.Get(Svc + "ConvertUserInfoXYV2?oid=" + oid));
                Assert.That((int)wgs["ResultCode"], Is.EqualTo(200), wgs.ToString());
                Assert.That(Convert.ToString(WorkflowData.Scalar("SELECT WGSY FROM WATERUSERINFO WHERE 用户号 = @p0", user)), Is.Not.Empty);
                // A non-numeric oid is refused with oid格式错误 before any lookup.
                Assert.That((string)JObject.Parse(Site.Get(Svc + "ConvertUserInfoXY?oid=x1"))["ResultMessage"], Is.EqualTo("oid格式错误"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM WATERUSERINFO WHERE 用户号 = @p0", user);
            }
        }

        [Test]
        public void AReportIsCreatedOnTheHotlineAsARecordOrARecordDispatched()
        {
            // made records each create call's path after hotline/task/ together with its
            // HappenedAddress. refuse is captured by the route, so setting it later changes the
            // next answer.
            var made = new List<string>();
            bool refuse = false;
            using (SmsGateway hotline = Hotline(new Dictionary<string, string>(), new List<KeyValuePair<string, JObject>>()))
            {
                // The route also receives createdlandpq, whose path begins with createdl, as the
                // recorded paths show.
                hotline.Route(Api + "hotline/task/createdl", (c, p, b) =>
                {
                    lock (made) made.Add(c.Request.Url.AbsolutePath.Substring((Api + "hotline/task/").Length) + " " + (string)JObject.Parse(b)["HappenedAddress"]);
                    return refuse ? new JObject { ["code"] = "1", ["message"] = "来电号码无效" }.ToString() : new JObject { ["code"] = "0" }.ToString();
                });
                // Posts a report for UserB with the given DLType: 0 leads to a createdl call, and
                // 1 to a createdlandpq call, as the assertion after shows.
                Func<int, JObject> report = type => JObject.Parse(Site.Post(Svc + "CreatedlAndpq?uid=" + WorkflowData.UserB, new JObject
                {
                    ["mobileDLObj"] = new JObject { ["Creator"] = "测试乙", ["DLType"] = type }, ["HappenedAddress"] = "GL路9号", ["HappenedTime"] = "2031-01-02 08:00:00",
                    ["JiebaoTime"] = "2031-01-02 08:05:00", ["YyjsTime"] = "2031-01-02 12:00:00", ["YyksTime"] = "2031-01-02 09:00:00"
                }.ToString()));
                Assert.That((int)report(0)["ResultCode"], Is.EqualTo(200));
                Assert.That((int)report(1)["ResultCode"], Is.EqualTo(200));
                Assert.That(made, Is.EqualTo(new[] { "createdl GL路9号", "createdlandpq GL路9号" }));
                refuse = true;
                // With refuse set, the same report fails and carries 来电号码无效.
                JObject refused = report(1);
                Assert.That((int)refused["ResultCode"], Is.Not.EqualTo(200));
                Assert.That((string)refused["ResultMessage"], Does.Contain("来电号码无效"));
            }
        }

        [Test]
        public void AnOrderFinishedByItsRepairerIsHandedOnToItsCheck()
        {
            // Two orders at 工单维修; only done is marked 已完工 below.
            int done = BritenixFlowData.DispatchedOrder("GL-done"), open = BritenixFlowData.DispatchedOrder("GL-open");
            WorkflowData.Execute("UPDATE CIV_GD_WX_FEEDBACK SET 处理状态 = N'已完工' WHERE CaseID = @p0", done);
            // HandOverFinishCase moves finished orders on; its answer is shown only when the first
            // assertion fails.
            string handed = Site.Get(Svc + "HandOverFinishCase");
            // The current activity of an order's flow case, looked up through its CASENO.
            string at = "SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = (SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0)";
            Assert.That(WorkflowData.Scalar(at, done), Is.EqualTo("工单审核"), handed);
            Assert.That(WorkflowData.Scalar(at, open), Is.EqualTo("工单维修"), "not finished");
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
                // Receiving sends accept and then go for the task, both with the hotline's own
                // userId.
                Assert.That(actions.Select(a => a.Key), Is.EqualTo(new[] { "PUT " + task + "/accept", "PUT " + task + "/go" }));
                Assert.That((string)actions[0].Value["userId"], Is.EqualTo("30176"), "the hotline's own user of the task");

                actions.Clear();
                // CaseBack sends reject with the opinion as rejectReason, and the hotline's order
                // is deleted.
                JObject back = JObject.Parse(Site.Get(Svc + "CaseBack?UserID=" + WorkflowData.UserB + "&CaseID=" + caseId + "&StepID=0&Opinion=" + Uri.EscapeDataString("不归本站")));
                Assert.That(actions.Select(a => a.Key), Is.EqualTo(new[] { "PUT " + task + "/reject" }), back.ToString());
                Assert.That((string)actions[0].Value["rejectReason"], Is.EqualTo("不归本站"));
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", task)), Is.EqualTo(0), "the hotline's order goes");
            }

            // The hotline refuses: the order is not received.
            string closed = "GL-C-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The second task is added to the same dictionary and announced on a normal server, so
            // its order exists before the refusing server answers.
            tasks[closed] = "GL-" + closed;
            using (Hotline(tasks, actions))
                NewMessage(closed);
            int closedId = Convert.ToInt32(WorkflowData.Scalar("SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE CASECODE = @p0", closed));
            using (Hotline(tasks, actions, refuse: true))
            {
                // With every action refused, CaseReceive fails with -405 and the hotline's
                // message.
                JObject refused = JObject.Parse(Site.Get(Svc + "CaseReceive?UserID=" + WorkflowData.UserB + "&CaseID=" + closedId + "&Opinion=x"));
                Assert.That((int)refused["ResultCode"], Is.EqualTo(-405), refused.ToString());
                Assert.That((string)refused["ResultMessage"], Does.Contain("任务已关闭"));
            }
        }
    }
}
