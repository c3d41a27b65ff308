/*
 * Tests the calnero.svc REST service from end to end. Each test seeds SQL Server tables through
 * WorkflowData, calls an operation over HTTP with Site.Get (through Json for JSON answers,
 * XElement.Parse for XML ones), and asserts on the parsed answer. Rows are keyed by values from
 * ProjectFlowData.Unique. The per-branch queries find a branch only after Company registers it in
 * 资产汇总表 with this host as both of its servers. The patrol test also runs a listener that records
 * what the service forwards to the data centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 004's one picture and patrol data connection (rest/services/calnero.svc): a branch's events counted by kind and
    /// grade, and all branches' through their servers (资产汇总表, here the program itself); a site's token; the event
    /// definitions; the day's patrol tasks and their trails sent to the data centre (a route of the HTTP stand-in).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class CalneRoTests
    {
        /// <summary>
        /// Every request path starts with this prefix, so each test names only the operation and
        /// its query string.
        /// </summary>
        private const string Svc = "/rest/services/calnero.svc/";
        /// <summary>
        /// Company writes this value as both bizIp and webgisIp, so the all-branch count and the
        /// token request reach each registered branch through this host.
        /// </summary>
        private const string Host = "127.0.0.1:8117";

        /// <summary>
        /// Parses into a JToken, not a JObject, because some operations answer an array and others
        /// an object; an answer that is not JSON makes JToken.Parse throw, which fails the test.
        /// </summary>
        private static JToken Json(string query)
        {
            return JToken.Parse(Site.Get(Svc + query));
        }

        private static void Company(string name, string station)
        {
            WorkflowData.Execute("INSERT INTO 资产汇总表 (companyName, station, bizIp, webgisIp) VALUES (@p0, @p1, @p2, @p2)", name, station, Host);
        }

        [Test]
        public void ABranchsEventsAreCountedByKindAndGradeHereAndThroughEachBranchsServer()
        {
            // A unique station keeps this test's three events apart from any other events inside
            // the same date range.
            string station = ProjectFlowData.Unique("站点_图");
            // Three events on one station: two 阀门 kinds, one pending (待处理) and one handled (已处理),
            // and one 管网 event closed as 无效; their grades are 一级, 二级 and 一级.
            foreach (var e in new[] { new[] { "阀门漏水", "一级", "待处理" }, new[] { "阀门损坏", "二级", "已处理" }, new[] { "管网破损", "一级", "无效" } })
                WorkflowData.Execute("INSERT INTO 巡检维修事件表 (事件编号, 事件类型, 级别, 事件状态, 处理站点, 上报时间) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                    ProjectFlowData.Unique("E"), e[0], e[1], e[2], station, new DateTime(2031, 3, 5));
            // Traced: the two valve events give 2 reported, 1 done and 1 at hand, so 阀门 reads
            // 2/1/1. The invalid pipe event adds nothing, so 管网 reads 0/0/0. Kinds without events
            // are still listed with zeros.
            JArray kinds = (JArray)Json("OnePicture/GetYHEventSum?type=" + Q("事件类型") + "&startTime=2031-03-01&endTime=2031-04-01&station=" + Q(station));
            // The closed-as-invalid event counts nowhere; each kind: reported, done, at hand.
            Assert.That(kinds.Select(k => (string)k["name"] + ":" + string.Join("/", k["data"].Select(d => (int)d["value"]))),
                Is.EqualTo(new[] { "阀门:2/1/1", "管网:0/0/0", "调压:0/0/0", "流量计:0/0/0" }));
            // Empty startTime and endTime are accepted and leave the range open; only the station
            // limits the count here.
            JArray grades = (JArray)Json("OnePicture/GetYHEventSum?type=" + Q("级别") + "&startTime=&endTime=&station=" + Q(station));
            // The first value of each grade is its reported count: grade one has 1 (the invalid
            // event is dropped), grade two has 1, and the third grade has none, giving 1, 1, 0.
            Assert.That(grades.Select(k => (int)k["data"][0]["value"]), Is.EqualTo(new[] { 1, 1, 0 }));
            string company = ProjectFlowData.Unique("分公司");
            // The branch is registered only after the local counts, so that it can be found in the
            // all-branch answer below.
            Company(company, station);
            // The answer's data holds one entry per company in 资产汇总表, each with its own per-kind
            // data, and each is fetched through that branch's bizIp.
            JToken all = Json("OnePicture/GetYHEventSumByType?type=" + Q("事件类型") + "&startTime=2031-03-01&endTime=2031-04-01");
            // Single both finds the new branch by name and asserts that it is listed exactly once.
            JToken mine = all["data"].Single(c => (string)c["company"] == company);
            // The branch's station is the one holding the events, so its first kind's reported
            // count is 2, the same as the local 阀门 count.
            Assert.That((int)mine["data"][0]["data"][0]["value"], Is.EqualTo(2));
            // A type other than 级别 or 事件类型 is refused with success false and a message that names
            // the two accepted values.
            JToken refused = Json("OnePicture/GetYHEventSumByType?type=" + Q("部门") + "&startTime=&endTime=");
            Assert.That((bool)refused["success"], Is.False);
            Assert.That((string)refused["message"], Is.EqualTo("type参数的值为：【级别】或者【事件类型】"));
        }

        [Test]
        public void ASitesTokenIsAskedOfItsWebGisServerForTheUser()
        {
            // Only the company name is used to look the site up, so it is unique while the station
            // can stay fixed.
            string company = ProjectFlowData.Unique("令牌");
            Company(company, "站点_令牌");
            WorkflowData.EnsureUsers();
            // The lowest-numbered user with a non-empty 工号 supplies the login sent with the token
            // request.
            string login = Convert.ToString(WorkflowData.Scalar("SELECT TOP 1 工号 FROM FLOW_USERS WHERE 工号 IS NOT NULL AND 工号 <> '' ORDER BY 用户ID"));
            // The token is asked of the web GIS server that Company registered for this company,
            // and a known user gets a non-empty token with success true.
            JToken token = Json("OnePicture/GetToken?userName=" + Q(login) + "&company=" + Q(company));
            Assert.That((bool)token["success"], Is.True);
            Assert.That((string)token["token"], Is.Not.Empty);
            // An unknown user gets an empty token and success false; the two asserts below make
            // two separate requests.
            Assert.That((string)Json("OnePicture/GetToken?userName=" + Q("无此人" + company) + "&company=" + Q(company))["token"], Is.Empty);
            Assert.That((bool)Json("OnePicture/GetToken?userName=" + Q("无此人" + company) + "&company=" + Q(company))["success"], Is.False);
        }

        [Test]
        public void AnEventClassesDefinitionsAreItsConfiguredEventsAndTheCacheToHistoryJobIsNotWritten()
        {
            // A unique 业务类型 keeps this type's configured events apart from those of any other
            // type.
            string type = ProjectFlowData.Unique("燃气巡检");
            // The rows go in against their display order (显示顺序 2, then 1), so the expected order
            // shows that the definitions come back sorted by that column.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (业务类型, 事件名称, 显示顺序) VALUES (@p0, N'管线泄漏', 2), (@p0, N'阀门异常', 1)", type);
            // This operation answers XML rather than JSON; the names are the texts of its string
            // elements.
            XElement defs = XElement.Parse(Site.Get(Svc + "EventManage/GetEventDef?eventType=" + Q(type)));
            Assert.That(All(defs, "string").Select(s => s.Value), Is.EqualTo(new[] { "阀门异常", "管线泄漏" }));
            // A type with no configured events gives no string elements rather than an error.
            Assert.That(All(XElement.Parse(Site.Get(Svc + "EventManage/GetEventDef?eventType=" + Q(type + "无"))), "string"), Is.Empty);
            // Send returns the response itself, so its status code can be checked; the using block
            // disposes it.
            using (var response = Site.Send("GET", Svc + "InsertCacheDataToHistroyData?tableName=x"))
                Assert.That(response.StatusCode, Is.EqualTo((HttpStatusCode)501));
        }

        [Test]
        public void TheDaysPatrolTasksAreSentToTheDataCentreOnceEachAndAnAbsentEncryptionProgramStopsTheRun()
        {
            // The data centre takes {"data":"<payload>"}, the payload (a JSON array, or its encryption) as it is, unescaped.
            var taken = new List<KeyValuePair<string, string>>();
            // The route answers every request under /dc/ with a success body and records the path
            // together with the unwrapped payload. The lock guards the list because the callback
            // can run on a listener thread rather than on the test's thread.
            using (var centre = new SmsGateway("http://127.0.0.1:8120/").Route("/dc/", (context, p, body) =>
            {
                // The 9 characters of the leading {"data":" and the 2 of the trailing "} are cut
                // off; for example, {"data":"[1]"} has length 14, and Substring(9, 3) leaves [1].
                lock (taken) taken.Add(new KeyValuePair<string, string>(context.Request.Url.AbsolutePath, body.Substring(9, body.Length - 11)));
                context.Response.ContentType = "application/json";
                return "{\"code\":\"200\",\"msg\":\"ok\"}";
            }))
            {
                // Clears any earlier configuration node and its children first, so that the fixed
                // NODEIDs below can be inserted again when the test is rerun.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'业务数据接口对接配置' OR PARENTID = 40400 OR NODEID = 40400");
                // A root node (PARENTID -1) under which the service looks up its data-centre
                // settings by name.
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (40400, N'业务数据接口对接配置', '', -1)");
                // The company id and name, the encryption program's host, the data-centre base
                // url, and the task and trail paths added to it; the assertion below shows the
                // task path resolving to /dc/task.
                string[][] settings = { new[] { "企业ID", "QY1" }, new[] { "企业名称", "测试燃气" }, new[] { "加密程序IP", "127.0.0.1" }, new[] { "接口url", "http://127.0.0.1:8120/dc" },
                    new[] { "巡检信息url", "task" }, new[] { "巡检轨迹url", "trail" } };
                // The children get consecutive NODEIDs from 40401 upward, and the same number is
                // reused as ORDERID so that they keep this order.
                for (int i = 0; i < settings.Length; i++)
                    WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (@p0, @p1, @p2, 40400, @p0)", 40401 + i, settings[i][0], settings[i][1]);
                string code = ProjectFlowData.Unique("XJ");
                // Both the user's name and 工号 are the unique code, and the phone is the one
                // expected back in PAT_PHONE.
                WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号, PHONE) VALUES (@p0, @p0, '13800000001')", code);
                // MAX takes the newest row should this name occur more than once.
                int user = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(用户ID) FROM FLOW_USERS WHERE 名称 = @p0", code));
                // A task inside the queried day whose UserIDs holds the user id wrapped in commas
                // (",id,"). Its counters are 2 of 2 points arrived and 1 of 2 fed back, and the
                // service reports it as 未完成.
                WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK (Name, Code, UserIDs, UserNames, StartTime, EndTime, IsExist, IsSend, ArriveSum, TotalSum, FeedbackSum, TotalFBSum) " +
                    "VALUES (@p0, @p0, @p1, @p2, '2035-06-01 08:00:00', '2035-06-01 18:00:00', 1, '1', 2, 2, 1, 2)", code, "," + user + ",", code);
                // Both ends lie on the task's day, so the task above falls inside the period sent.
                string day = "&dateFrom=" + Q("2035-06-01 00:00:00") + "&dateTo=" + Q("2035-06-01 23:59:59");
                // isEncryption=0 posts the payload as a plain JSON array.
                XElement sent = XElement.Parse(Site.Get(Svc + "DataConnectionOfPatrol?isEncryption=0" + day));
                // On failure, the service's errMsg becomes the assertion message.
                Assert.That(V(sent, "statusCode"), Is.EqualTo("0000"), V(sent, "errMsg"));
                // Single asserts that exactly one post reached /dc/task and that it carried
                // exactly one task.
                JToken task = JArray.Parse(taken.Single(t => t.Key == "/dc/task").Value).Single();
                // The phone comes back wrapped in commas like UserIDs, and COMPANY_ID is the 企业ID
                // setting.
                Assert.That((string)task["Missioncode"] + "|" + (string)task["Status"] + "|" + (string)task["PAT_PHONE"] + "|" + (string)task["COMPANY_ID"],
                    Is.EqualTo(code + "|未完成|,13800000001,|QY1"));
                // The task sent is also recorded in PatrolTaskDataConnection, with the same
                // comma-wrapped phone.
                Assert.That(WorkflowData.Scalar("SELECT PAT_PHONE FROM PatrolTaskDataConnection WHERE Missioncode = @p0", code), Is.EqualTo(",13800000001,"));
                // isEncryption=1 needs the encryption program at the configured host; with nothing
                // answering there, the run stops with statusCode -0001.
                XElement refused = XElement.Parse(Site.Get(Svc + "DataConnectionOfPatrol?isEncryption=1" + day));
                Assert.That(V(refused, "statusCode"), Is.EqualTo("-0001"));
            }
        }
    
        /// <summary>GetArriveSum: a station's dispatched patrol tasks of the period summed (181's task statistics: points, arrived,
        /// fed back; a task without its feedback total counts its points); a task not dispatched, or outside the period, counts nowhere.</summary>
        [Test]
        public void AStationsPatrolTasksArrivalsAreSummed()
        {
            // Unique station and patroller names keep these tasks out of other tests' sums.
            string station = ProjectFlowData.Unique("站点_准点"), man = ProjectFlowData.Unique("巡线员");
            // A random id from a fixed range serves as both the group id and the user id, so
            // reruns seldom reuse an id.
            int id = new Random(Guid.NewGuid().GetHashCode()).Next(5000000, 5999999);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 级别, INDEXORDER) VALUES (@p0, @p1, 2, 1, 1)", id, station);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常')", id, man);
            // The same id on both sides binds the patroller to the station group.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", id);
            // Each array holds the state, then TotalSum, ArriveSum, FeedbackSum and TotalFBSum.
            // Two tasks are 已派发 and one is 待派发, and the Station and UserNames values are wrapped
            // in commas.
            foreach (object[] t in new[] { new object[] { "已派发", 10, 8, 5, 6 }, new object[] { "已派发", 4, 4, 2, 0 }, new object[] { "待派发", 7, 7, 7, 7 } })
                WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK (Name, UserNames, Station, CheckState, IsExist, StartTime, EndTime, TotalSum, ArriveSum, FeedbackSum, TotalFBSum) " +
                    "VALUES (N'准点', @p0, @p1, @p2, 1, '2031-05-01', '2031-05-02', @p3, @p4, @p5, @p6)", "," + man + ",", "," + station + ",", t[0], t[1], t[2], t[3], t[4]);
            JToken sum = Json("OnePicture/GetArriveSum?startTime=2031-05-01&endTime=2031-05-31&station=" + Q(station));
            // Traced: total is 10 + 4 = 14, arrived is 8 + 4 = 12, and fed back is 5 + 2 = 7. The
            // feedback total is 6 + 4 = 10, because the second task's TotalFBSum of 0 counts its 4
            // points. The 待派发 task's sevens add nothing.
            Assert.That(string.Join("|", (int)sum["total"], (int)sum["arriveSum"], (int)sum["feedbackSum"], (int)sum["feedbackTotalNum"]), Is.EqualTo("14|12|7|10"));
            // The tasks lie outside the following month, so the same station sums to zero there.
            Assert.That((int)Json("OnePicture/GetArriveSum?startTime=2031-06-01&endTime=2031-06-30&station=" + Q(station))["total"], Is.EqualTo(0));
        }
    }
}
