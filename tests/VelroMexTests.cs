/*
 * Integration tests that call the mobile business services over HTTP through Site.Get and
 * Site.Send, parse each XML answer with XElement, and check the outcome both in the answer and in
 * the database through WorkflowData, or through OracleData for the materials slips. Most setup
 * deletes rows with the same keys before inserting them, so a rerun starts from the same state.
 * Third-party services are answered by local stub gateways opened in using blocks, so a stub
 * answers only while its block is open. DoingFlow must run before DoingCase for the same flow id,
 * and Value lets assertions find a field by local name without knowing its nesting or namespace.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 316 VelroMex's mobile business services (VelroMex/ThreePartREST.svc, VelroMex.Code.Common/*.svc): the chat room's
    /// messages and live video records. Each test uses names and user IDs of its own.
    /// </summary>
    [TestFixture]
    public class VelroMexTests
    {
        /// <summary>
        /// The DingTalk and WeChat Work apps of the data dictionary (钉钉微应用, 微信微应用), which DDModule and WXModule read
        /// once, at their first use (060's WeChat sign-in, any call through the proxy): put in before any test runs
        /// (FirstConversion). Apps 待办316 (agent 316009) and 工单316 (agent 1000316, secret wxsecret316).
        /// </summary>
        public static void WorkApps()
        {
            // Only the presence of node 31610 is checked, so a second call adds nothing; the other
            // eight rows are expected to have been inserted with it in the same statement.
            if (Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODEID = 31610")) > 0)
                return;
            // Two roots with PARENTID -1 (31610 and 31615) each hold a corpID, the app entries and
            // a 通知跳转 base that the notification tests expect at the start of their message URLs. A
            // DingTalk app's value is its agent id alone, with the secret in its own corpSecret
            // row. A WeChat app's value is "agentid,secret", so there is no corpSecret row under
            // 31615.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31610, N'钉钉微应用', '', -1), (31611, 'corpID', 'corp316', 31610), " +
                "(31612, 'corpSecret', 'secret316', 31610), (31613, N'待办316', '316009', 31610), (31614, N'通知跳转', 'http://127.0.0.1/m316/', 31610), " +
                "(31615, N'微信微应用', '', -1), (31616, 'corpID', 'wxcorp316', 31615), (31617, N'工单316', '1000316,wxsecret316', 31615), (31618, N'通知跳转', 'http://127.0.0.1/w316/', 31615)");
        }

        /// <summary>An event type 事件316 whose cases run on the flow (id, name) with one node, for the doing boxes.</summary>
        internal static void DoingFlow(int flowId, string flow, string node)
        {
            // DoingCase inserts into this same table by its literal name, so the two names must
            // stay equal.
            const string events = "V316_事件表";
            // The table is created only when missing, so its rows build up across tests and runs;
            // each test tells its rows apart by event name and code.
            WorkflowData.Execute("IF OBJECT_ID('" + events + "') IS NULL CREATE TABLE " + events + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 varchar(50), 事件状态 nvarchar(20), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 地址 nvarchar(100))");
            // Removing the flow's nodes and control row first lets DoingFlow be called again with
            // the same id without key clashes.
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId);
            // @p0 serves as both the flow id and the flow code, and the year comes from the clock,
            // so the row matches the current year.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'V', N'测试', 0, 1, @p2)", flowId, flow, DateTime.Now.Year);
            // The single node has node ID 1 and activity id flowId * 100 + 1, for example 316501
            // for flow 3165. DoingCase computes the same activity id so that its cases sit at this
            // node.
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                "VALUES (@p0, @p1, 1, @p2, 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", flowId * 100 + 1, flowId, node);
            // Registers the event type named 事件 plus the flow id (事件3165 for flow 3165) against
            // the events table, flow and node. DoingCase uses the same name for its event rows.
            CaseFlows.Configure("事件" + flowId, events, flow, "", "", node, "");
        }

        /// <summary>A case of DoingFlow's flow at its node in the user's doing box since now; answers its number.</summary>
        internal static string DoingCase(int flowId, string flow, string node, int user)
        {
            // Ten hex characters of a fresh GUID behind an E or C prefix give codes that are
            // unlikely to repeat across calls and runs.
            string eventCode = "E" + Guid.NewGuid().ToString("N").Substring(0, 10), caseNo = "C" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The event is open (处理中) and not deleted (是否删除 0), timestamped now.
            WorkflowData.Execute("INSERT INTO V316_事件表 (事件名称, 事件编号, 事件状态, 上报时间, 是否删除, 地址) VALUES (@p0, @p1, N'处理中', @p2, 0, N'地址316')", "事件" + flowId, eventCode, DateTime.Now);
            // This row ties the event code to the case number and leaves it unfinished (是否结束 0).
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, @p2, @p3, @p4, 0)", eventCode, caseNo, "事件" + flowId, flow, DateTime.Now);
            // ID0 is computed inside the INSERT…SELECT as the current maximum plus one. COALESCE
            // makes it 1 on an empty table. The handler id is the given user and the handling time
            // is now, which is what the notification tests treat as new.
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 案件名称, 流程ID, 流程名称, 活动ID, 活动名称, 承办人, 承办人ID, 承办时间, 前承办人, 移交方向) " +
                "SELECT COALESCE(MAX(ID0), 0) + 1, @p0, @p1, @p2, @p3, @p4, @p5, N'承办316', @p6, @p7, N'派单316', 1 FROM FLOWDOINGCASE", caseNo, "事件" + flowId, flowId, flow, flowId * 100 + 1, node, user, DateTime.Now);
            // The notification tests expect this number at the end of the pushed message URL.
            return caseNo;
        }

        /// <summary>
        /// XElement.Parse throws when the answer is not well-formed XML, so a service that answers
        /// with an error page fails the test here.
        /// </summary>
        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(path));
        }

        /// <summary>
        /// Only descendants are searched, never the answer element itself. The first match in
        /// document order wins, and its Value joins all nested text. Null is returned when no
        /// element has the name, so an assertion then compares null with the expected text.
        /// </summary>
        private static string Value(XElement answer, string name)
        {
            foreach (XElement e in answer.Descendants())
                if (e.Name.LocalName == name) return e.Value;
            return null;
        }

        /// <summary>
        /// Messages are recorded into a room, then read back a page at a time, newest first, using
        /// a message id as the cursor.
        /// </summary>
        [Test]
        public void ChatMessagesAreKeptAndPagedByRoom()
        {
            const string room = "/VelroMex/ThreePartREST.svc/WebSocket/";
            // The table call is made on every run, and it is expected to answer OK even when the
            // table was made by an earlier run.
            Assert.That(Get(room + "CreateMsgTable").Value, Is.EqualTo("OK"));
            // A fresh room key keeps messages from earlier runs out of the history, so the room
            // holds exactly the two messages sent next.
            string key = "room" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The order matters: "first" is recorded before "second", and the paging checks rely
            // on that.
            Assert.That(Get(room + "RecordChatMsg?msg=first&sender=alice&receiver=" + key).Value, Is.EqualTo("OK"));
            Assert.That(Get(room + "RecordChatMsg?msg=second&sender=bob&receiver=" + key).Value, Is.EqualTo("OK"));

            // An empty msgId starts at the newest end, so with pageSize 1 the page holds only
            // "second".
            XElement page = Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=&pageSize=1");
            Assert.That(Value(page, "ResultCode"), Is.EqualTo("200"));
            Assert.That(Value(page, "Msg"), Is.EqualTo("second"));
            // The id of the newest message becomes the cursor for the next page.
            string id = Value(page, "ID");
            // Paging from that id returns older messages, and "first" is the only one left.
            XElement before = Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=" + id + "&pageSize=10");
            Assert.That(Value(before, "Msg"), Is.EqualTo("first"));

            // A msgId that is not a number is refused with 参数错误 instead of being treated as empty.
            Assert.That(Value(Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=x&pageSize=10"), "ResultMessage"), Is.EqualTo("参数错误"));
            // An empty msg is refused, and the answer contains 不能为空.
            Assert.That(Get(room + "RecordChatMsg?msg=&sender=alice&receiver=" + key).Value, Does.Contain("不能为空"));
            // The datetime is a parseable date and time, with %20 encoding the space. The user
            // name carries the room key, so runs don't share users.
            Assert.That(Get(room + "RecordUserOffLineTime?datetime=2024-01-02%2003:04:05&username=alice" + key).Value, Is.EqualTo("OK"));
            // An unparseable datetime is refused with a message containing 不正确.
            Assert.That(Get(room + "RecordUserOffLineTime?datetime=never&username=alice" + key).Value, Does.Contain("不正确"));
        }

        /// <summary>
        /// A live session is started for a seeded user, appears in the live list under the user's
        /// name, and disappears once stopped.
        /// </summary>
        [Test]
        public void LiveVideoStartsListsAndStops()
        {
            // Earlier live records and the user row are cleared, so the list only shows what this
            // run starts.
            WorkflowData.Execute("DELETE FROM LIVE_RECORD WHERE 用户ID = 31601");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 31601");
            // The list check searches for this user name, 直播员.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (31601, N'直播员')");
            const string live = "/VelroMex.Code.Common/LiveREST.svc/";
            // streamName is left empty, so the answer's stream name comes from the service.
            XElement started = Get(live + "StartLive?userId=31601&streamName=&position=30.1,120.2&preImgUrl=a.png");
            Assert.That(Value(started, "ResultCode"), Is.EqualTo("200"));
            // For user 31601 with no stream name given, the expected name is stream41601.
            Assert.That(Value(started, "streamName"), Is.EqualTo("stream41601"));
            // The whole XML of the list is searched as text, so the name may appear in any
            // element.
            Assert.That(Get(live + "GetIsLiveList").ToString(), Does.Contain("直播员"));

            // After StopLive, the same name must be gone from the list.
            Assert.That(Value(Get(live + "StopLive?userId=31601"), "ResultCode"), Is.EqualTo("200"));
            Assert.That(Get(live + "GetIsLiveList").ToString(), Does.Not.Contain("直播员"));
            // A user ID that is not a number is refused before the job.
            Assert.That((int)Site.Send("GET", live + "StartLive?userId=abc&streamName=&position=&preImgUrl=").StatusCode, Is.GreaterThanOrEqualTo(400));
        }

        /// <summary>
        /// A DingTalk code is exchanged through the stub for an account. The platform user with the
        /// matching 工号 gets that account written into ddid, and an unknown code is refused.
        /// </summary>
        [Test]
        public void ADingTalkSignInLinksTheAccountToItsUserAndAnUnknownCodeIsRefused()
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 31602");
            // The platform's own users sign in with its default password (the one the sign-in gives).
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态, PASSWORD) VALUES (31602, N'钉钉员316', 'dd316', N'正常', @p0)",
                Peldavia.MapGISCitySvr.Lawer.Base.EncryptHelper.SHA_EncryptHash("3.1415926"));
            // Earlier role links and groups are removed before the two groups are rebuilt.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 31602");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (31603, 31604)");
            // The user gets one group of type 1 and one of type 2 (the latter with visible set to
            // 手持系统), both linked through FLOW_USER_ROLE.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (31603, N'钉钉部门316', 1, '1-31603', 1)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, visible) VALUES (31604, N'钉钉巡检316', 2, '2-31604', 1, N'手持系统')");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (31602, 31603), (31602, 31604)");
            // The corp id and secret match the corpID and corpSecret rows that WorkApps writes
            // under 31610.
            var apis = new CityInterface.Stubs.ThirdPartyApis { CorpId = "corp316", CorpSecret = "secret316" };
            // Only code316 is known to the stub, and it maps to account dduser316.
            apis.Codes["code316"] = "dduser316";
            // The account's jobnumber equals the seeded 工号 dd316, and the test expects the sign-in
            // to link the account to that user.
            apis.Users["dduser316"] = new Newtonsoft.Json.Linq.JObject { ["name"] = "钉钉员316", ["jobnumber"] = "dd316", ["mobile"] = "13800316000" };
            // The gateway answers the proxy routes on the local port with the stub's data until
            // the using block disposes it.
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                XElement signedIn = Get("/VelroMex/ThreePartREST.svc/dd/GetWUserUserBean?code=code316");
                // The ddid column must hold the account after sign-in. Any failure message
                // includes the full answer for diagnosis.
                Assert.That(WorkflowData.Scalar("SELECT ddid FROM FLOW_USERS WHERE 用户ID = 31602"), Is.EqualTo("dduser316"), signedIn.ToString());
                Assert.That(Value(signedIn, "ResultCode"), Is.EqualTo("200"), signedIn.ToString());
                // A code the stub doesn't know is refused, with a ResultMessage ending in "invalid
                // code".
                Assert.That(Value(Get("/VelroMex/ThreePartREST.svc/dd/GetWUserUserBean?code=nocode316"), "ResultMessage"), Does.EndWith("invalid code"));
            }
        }

        /// <summary>
        /// A text pushed through the service account reaches every follower under the stub's tag,
        /// and an empty text is refused.
        /// </summary>
        [Test]
        public void TheServiceAccountSendsATextToEachFollowerAndAnEmptyOneIsRefused()
        {
            var apis = new CityInterface.Stubs.ThirdPartyApis();
            // Two followers sit under tag 客服316, so a successful push sends exactly two messages.
            apis.Tags["客服316"] = new System.Collections.Generic.List<string> { "o316a", "o316b" };
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                const string fwh = "/VelroMex/ThreePartREST.svc/";
                // The stub's own token is saved first, so the push that follows uses a token the
                // stub accepts.
                Assert.That(Get(fwh + "FWH/SaveToken?msg=" + apis.Token).Value, Is.EqualTo("保存成功"));
                // A successful push answers with an empty value.
                Assert.That(Get(fwh + "MsgPushForCheckWXService?msg=" + Uri.EscapeDataString("停水通知316")).Value, Is.Empty);
                // Each sent message is reduced to "touser:content". EquivalentTo ignores the order
                // in which the two were sent.
                Assert.That(apis.Sent.Select(m => (string)m.Value["touser"] + ":" + m.Value["text"]["content"]),
                    Is.EquivalentTo(new[] { "o316a:停水通知316", "o316b:停水通知316" }));
                // An empty msg is refused before anything is sent.
                Assert.That(Get(fwh + "MsgPushForCheckWXService?msg=").Value, Is.EqualTo("消息不能为空"));
            }
        }

        /// <summary>
        /// Hotline orders are listed for a user, marked read, fed back with a picture, then listed
        /// as handled. Each step's report to the hotline is recorded by the stub.
        /// </summary>
        [Test]
        public void TheHotlinesOrdersAreListedReadAndFedBackThroughItsInterfaceAndAnUnknownOrderIsRefused()
        {
            // The hotline settings hang under the 通用配置 node. Node 31620 is created only when no
            // such node exists, and the same choice reappears below as common ?? 31620.
            object common = WorkflowData.Scalar("SELECT TOP 1 NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            if (common == null) WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31620, N'通用配置', '', -1)");
            // Address, token and key rows are rebuilt under that parent; the token and key equal
            // the stub's.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (31621, 31622, 31623)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31621, N'绍兴热线_IPAddr', 'http://127.0.0.1:8120/sxhotline/api/', @p0), (31622, N'绍兴热线_Token', 'tok316', @p0), (31623, N'绍兴热线_Key', 'key316', @p0)", common ?? 31620);
            // Feedback rows for the known and unknown task ids are cleared, so the feedback counts
            // start from nothing.
            WorkflowData.Execute("DELETE FROM CallCenter_Feedback WHERE TaskID IN ('316001', '316999')");
            var hotline = new CityInterface.Stubs.CallCenterHotline { Token = "tok316", Key = "key316" };
            // One order, task 316001, belongs to user 31605, the user the calls below pass.
            hotline.Orders.Add(new Newtonsoft.Json.Linq.JObject { ["work_task_seq"] = 316001, ["userId"] = "31605", ["complain_person"] = "报修人316", ["save_date"] = "2026-01-01 08:00:00" });
            const string cc = "/VelroMex.Code.Common/CallCenterREST.svc/";
            // The finally block removes the settings even when an assertion fails, so tests that
            // expect no token or key don't inherit them.
            try
            {
                // The hotline stub serves the path prefix that the address row points at.
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").CallCenter("/sxhotline/api/", hotline))
                {
                    XElement list = Get(cc + "GetCaseListByUserIdAndType?userId=31605&type=0");
                    // The three fields are joined, so the expected text is "200" + "316001" +
                    // "未阅读": a list of type 0 shows the order as unread.
                    Assert.That(Value(list, "ResultCode") + Value(list, "WorkTaskSeq") + Value(list, "StateName"), Is.EqualTo("200316001未阅读"), list.ToString());
                    Assert.That(Value(Get(cc + "SetCaseRead?caseNo=316001&reporter=" + Uri.EscapeDataString("维修员316") + "&reporterId=31605&position=1,2&preengageTime="), "ResultCode"), Is.EqualTo("200"));
                    // Feedback is POSTed as a JSON body; NodeType 3 and the picture name are the
                    // parts checked afterwards.
                    string done = Site.Read(Site.Send("POST", cc + "Feedback", "{\"TaskID\":\"316001\",\"NodeType\":3,\"ReporterID\":31605,\"Description\":\"已修复\",\"Picture\":\"a.jpg\"}"));
                    Assert.That(Value(XElement.Parse(done), "ResultCode"), Is.EqualTo("200"), done);
                    // The hotline should have seen two steps for task 316001: 0 after the read,
                    // then 3 after the feedback, which matches its NodeType.
                    Assert.That(hotline.Steps, Is.EqualTo(new[] { new System.Collections.Generic.KeyValuePair<int, int>(316001, 0), new System.Collections.Generic.KeyValuePair<int, int>(316001, 3) }));
                    XElement fed = Get(cc + "GetCaseFeedbackInfo?caseNo=316001");
                    // Two Picture fields are expected: one empty and one holding the feedback's
                    // picture under /SXRepairImage/.
                    Assert.That(fed.Descendants().Where(e => e.Name.LocalName == "Picture").Select(e => e.Value), Is.EquivalentTo(new[] { "", "/SXRepairImage/a.jpg" }));
                    // Both counts in the answer are expected to be 0 after the feedback.
                    Assert.That(Get(cc + "GetUndoingCaseNumByUserId?userId=31605").Descendants().Where(e => e.Name.LocalName == "int").Select(e => e.Value), Is.EqualTo(new[] { "0", "0" }));
                    // After the feedback, the order is listed under type 1.
                    Assert.That(Value(Get(cc + "GetCaseListByUserIdAndType?userId=31605&type=1"), "WorkTaskSeq"), Is.EqualTo("316001"));

                    // An order the hotline doesn't know is refused with 工单不存在.
                    Assert.That(Value(Get(cc + "SetCaseRead?caseNo=316999&reporter=x&reporterId=31605&position=&preengageTime="), "ResultMessage"), Is.EqualTo("工单不存在"));
                }
            }
            finally
            {
                // Only the three hotline rows are removed; a 31620 root created above stays for
                // later tests.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (31621, 31622, 31623)");
            }
        }

        /// <summary>Without the hotline's interface (no token or key), a resource is fetched from the hotline's server only.</summary>
        [Test]
        public void WithoutTheHotlinesInterfaceAResourceIsFetchedFromTheHotlinesServerOnly()
        {
            // Same parent lookup as in the hotline test, but only the address row is written, with
            // no token or key.
            object common = WorkflowData.Scalar("SELECT TOP 1 NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            if (common == null) WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31620, N'通用配置', '', -1)");
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (31621, 31622, 31623)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31621, N'绍兴热线_IPAddr', 'http://127.0.0.1:8120/sxhotline/api/', @p0)", common ?? 31620);
            const string download = "/VelroMex.Code.Common/CallCenterREST.svc/DownloadByteResource?path=";
            try
            {
                // Two stubs answer the same image on different ports, so any refusal comes from
                // the requested path, not from a server that fails to answer.
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").Route("/sxhotline/", (c, p, b) => "图316"))
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8121/").Route("/files/", (c, p, b) => "图316"))
                {
                    // A path under the hotline's configured address is fetched and answers 200.
                    Assert.That(Value(Get(download + Uri.EscapeDataString("http://127.0.0.1:8120/sxhotline/WorkTaskImages/a316.jpg")), "ResultCode"), Is.EqualTo("200"));
                    // A path on the other server is refused with a message ending in 资源路径无效, even
                    // though that server would answer.
                    Assert.That(Value(Get(download + Uri.EscapeDataString("http://127.0.0.1:8121/files/a316.jpg")), "ResultMessage"), Does.EndWith("资源路径无效"));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (31621, 31622, 31623)");
            }
        }

        /// <summary>
        /// The column name is pasted into the SQL, so it must be a real FLOW_USERS column; the
        /// callers pass wxid or ddid. The user is replaced, so repeated runs don't clash, and gets
        /// the default password hash.
        /// </summary>
        private static void WorkUser(int id, string name, string loginName, string column, string account)
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", id);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态, PASSWORD, " + column + ") VALUES (@p0, @p1, @p2, N'正常', @p3, @p4)",
                id, name, loginName, Peldavia.MapGISCitySvr.Lawer.Base.EncryptHelper.SHA_EncryptHash("3.1415926"), account);
        }

        /// <summary>
        /// The account is already stored in wxid, and a sign-in with a known code is expected to
        /// return that user's name.
        /// </summary>
        [Test]
        public void AWeChatWorkSignInFindsTheAccountsUserAndAnUnknownCodeIsRefused()
        {
            WorkUser(31630, "微信员316", "wx316", "wxid", "wxuser316");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 31630");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (31631, 31632)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (31631, N'微信部门316', 1, '1-31631', 1)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, visible) VALUES (31632, N'微信巡检316', 2, '2-31632', 1, N'手持系统')");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (31630, 31631), (31630, 31632)");
            // The corp id matches WorkApps' corpID under 31615, and the secret is the one after
            // the comma in the 工单316 value.
            var apis = new CityInterface.Stubs.ThirdPartyApis { CorpId = "wxcorp316", CorpSecret = "wxsecret316" };
            apis.Codes["wxcode316"] = "wxuser316";
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                // appName is given already percent-encoded and appended as is; the code is
                // appended on each call.
                const string signIn = "/VelroMex/ThreePartREST.svc/WX/GetWXUserUserBean?appName=%E5%B7%A5%E5%8D%95316&code=";
                XElement signedIn = Get(signIn + "wxcode316");
                // The joined result is expected to be "200" followed by the user's 名称.
                Assert.That(Value(signedIn, "ResultCode") + Value(signedIn, "TrueName"), Is.EqualTo("200微信员316"), signedIn.ToString());
                // An unknown code is refused with a message ending in 微信服务获取用户ID失败.
                Assert.That(Value(Get(signIn + "nocode316"), "ResultMessage"), Does.EndWith("微信服务获取用户ID失败"));
            }
        }

        /// <summary>
        /// Cases are added to a WeChat user's doing box between notification calls; only a later
        /// call for a configured app pushes a news message, and an unknown app name is refused.
        /// </summary>
        [Test]
        public void AWeChatWorkAppIsToldOfEachNewCaseInItsDoingBoxesAndAnUnknownAppIsRefused()
        {
            const int flowId = 3165;
            const string flow = "微信流程316", node = "派单316";
            // The login name and the wxid account are both wxdo316, and the stub knows that
            // account.
            WorkUser(31640, "承办316", "wxdo316", "wxid", "wxdo316");
            DoingFlow(flowId, flow, node);
            var apis = new CityInterface.Stubs.ThirdPartyApis { CorpId = "wxcorp316", CorpSecret = "wxsecret316" };
            // The stub registers agent 1000316 under 工单316, the agent id held in WorkApps' 工单316
            // value.
            apis.Agents["1000316"] = "工单316";
            apis.Users["wxdo316"] = new Newtonsoft.Json.Linq.JObject { ["name"] = "承办316" };
            // The app name is appended per call, so the same URL serves the configured app and the
            // unknown one.
            string notice = "/VelroMex/ThreePartREST.svc/WX/WXDoingCaseNotification?flowName=" + Uri.EscapeDataString(flow) + "&nodeName=" + Uri.EscapeDataString(node) + "&appName=";
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                // The first look only notes the cases at hand; each later one tells of the cases new since.
                DoingCase(flowId, flow, node, 31640);
                // The first call for 工单316 answers empty, and no message should be sent by it.
                Assert.That(Get(notice + Uri.EscapeDataString("工单316")).Value, Is.Empty);
                DoingCase(flowId, flow, node, 31640);
                // An app with no dictionary entry is refused with a message that names it.
                Assert.That(Get(notice + Uri.EscapeDataString("无此应用316")).Value, Is.EqualTo("请先配置无此应用316微应用corpid和corpsecret"));
                string caseNo = DoingCase(flowId, flow, node, 31640);
                // The second call for 工单316 also answers empty; its push is checked through the
                // stub's record.
                Assert.That(Get(notice + Uri.EscapeDataString("工单316")).Value, Is.Empty);
                // Single fails unless exactly one message went out in total.
                var sent = apis.Sent.Single();
                // The path "/message/send", the touser "wxdo316" and the agentid "1000316" are
                // joined, giving "/message/sendwxdo3161000316".
                Assert.That(sent.Key + (string)sent.Value["touser"] + sent.Value["agentid"], Is.EqualTo("/message/sendwxdo3161000316"));
                var article = sent.Value["news"]["articles"].Single();
                // The news title is the flow name and the node name joined by a hyphen.
                Assert.That((string)article["title"], Is.EqualTo("微信流程316-派单316"));
                // The URL starts with the WeChat 通知跳转 base, DoingCaseDetail and this user's uid,
                // and ends with the last case added.
                Assert.That((string)article["url"], Does.StartWith("http://127.0.0.1/w316/DoingCaseDetail?uid=31640&").And.EndWith("&caseNo=" + caseNo));
            }
        }

        /// <summary>
        /// Same sequence as the WeChat case, with the DingTalk app 待办316 and its OA message format.
        /// </summary>
        [Test]
        public void ADingTalkAppIsToldOfEachNewCaseInItsDoingBoxesAndANamelessAppIsRefused()
        {
            const int flowId = 3166;
            const string flow = "钉钉流程316", node = "派单316";
            WorkUser(31641, "承办316", "dddo316", "ddid", "dddo316");
            DoingFlow(flowId, flow, node);
            var apis = new CityInterface.Stubs.ThirdPartyApis { CorpId = "corp316", CorpSecret = "secret316" };
            apis.Users["dddo316"] = new Newtonsoft.Json.Linq.JObject { ["name"] = "承办316" };
            string notice = "/VelroMex/ThreePartREST.svc/dd/DDDoingCaseNotification?flowName=" + Uri.EscapeDataString(flow) + "&nodeName=" + Uri.EscapeDataString(node) + "&appName=";
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                // An empty appName is refused with 请指明接收推送消息的应用名 before anything else happens.
                Assert.That(Get(notice).Value, Is.EqualTo("请指明接收推送消息的应用名"));
                DoingCase(flowId, flow, node, 31641);
                // The first call for 待办316 answers empty, and no message should be sent by it.
                Assert.That(Get(notice + Uri.EscapeDataString("待办316")).Value, Is.Empty);
                string caseNo = DoingCase(flowId, flow, node, 31641);
                // The second call also answers empty; its push is checked through the stub's
                // record.
                Assert.That(Get(notice + Uri.EscapeDataString("待办316")).Value, Is.Empty);
                // Single fails unless exactly one message went out in total.
                var sent = apis.Sent.Single();
                // The path "/router/rest", userid_list "dddo316", agent_id "316009" and msgtype
                // "oa" are joined, giving "/router/restdddo316316009oa"; 316009 is the 待办316 value
                // in WorkApps.
                Assert.That(sent.Key + (string)sent.Value["userid_list"] + sent.Value["agent_id"] + sent.Value["msgtype"], Is.EqualTo("/router/restdddo316316009oa"));
                // msgcontent holds a JSON document as a string, so it is parsed on its own.
                var message = Newtonsoft.Json.Linq.JObject.Parse((string)sent.Value["msgcontent"]);
                // The title and message_url are joined by a space. The URL uses the DingTalk 通知跳转
                // base and ends with the last case added.
                Assert.That((string)message["body"]["title"] + " " + message["message_url"], Does.StartWith("钉钉流程316-派单316 http://127.0.0.1/m316/DoingCaseDetail?uid=31641&").And.EndWith("&caseNo=" + caseNo));
            }
        }

        /// <summary>
        /// Rebuilds a one-person group named after the user plus 部, with code "1-" plus the group
        /// id and the given type, and links the user to it. The group name later shows as the
        /// patrol agency.
        /// </summary>
        private static void PlanMan(int id, string name, int department, int type)
        {
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", department);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型) VALUES (@p0, @p1, @p2, @p3)", department, name + "部", "1-" + department, type);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", id);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, @p1)", id, name);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", id, department);
        }

        [Test]
        public void APlansCaseOffersItsPatrolMenAndIsDispatchedToThemAndOneWithoutAPlanOrCycleIsRefused()
        {
            // The plan flow (code 1002): 计划分派 by the dispatcher's department, then 巡检反馈 by the patrol man's.
            const int flow = 316150, dispatch = 31615001, feedback = 31615002;
            // Called before the flow rows below are written.
            WorkflowData.EnsureFlow();
            // The dispatcher 316153 sits in group 316151, and the patrol man 316154 sits in group
            // 316152.
            PlanMan(316153, "调度员316", 316151, 1);
            PlanMan(316154, "巡检员316", 316152, 1);
            // The patrol man needs his own PATROLMAN row, with STATE 0 and EXIST 1.
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID = 316154; INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (316154, 0, 1)");
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1); DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p2; DELETE FROM FLOWNODE WHERE 流程ID = @p2", dispatch, feedback, flow);
            // Any other flow with code 1002 is removed too, so exactly one flow carries that code
            // when the service looks it up.
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0 OR 流程编码 = '1002'", flow);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'巡检计划316', '1002', 5, 1, 'XJ', N'巡检', 0, 1, @p1)", flow, DateTime.Now.Year);
            // @p2 fills both the node ID and the 序号, so each node's order follows its ID.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            // Node 1, 计划分派, has type 1; node 2, 巡检反馈, has type 0.
            WorkflowData.Execute(node, dispatch, flow, 1, "计划分派", 1);
            WorkflowData.Execute(node, feedback, flow, 2, "巡检反馈", 0);
            // One line leads from node 1 to node 2, so a dispatch moves the case to the feedback
            // node.
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", flow);
            // Each node's activity is granted to one group: dispatch to the dispatcher's group and
            // feedback to the patrol man's.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, 316151), (@p1, 316152)", dispatch, feedback);
            WorkflowData.Execute("DELETE FROM PATROL_PLANTBL WHERE PLANNAME = N'计划316'; DELETE FROM PATROL_PLANAREA WHERE AREANAME = N'片区316'");
            // The area stores the patrol man's id as text, and the plan picks it up through its
            // area.
            WorkflowData.Execute("INSERT INTO PATROL_PLANAREA (AREANAME, PATROLMANID) VALUES (N'片区316', '316154')");
            // MAX(ID) takes the newest area with this name.
            WorkflowData.Execute("INSERT INTO PATROL_PLANTBL (PLANNAME, ISEXIT, ISTEMP, AREAID) SELECT N'计划316', 1, 0, MAX(ID) FROM PATROL_PLANAREA WHERE AREANAME = N'片区316'");
            // The plan and cycle ids are generated by the database, so they are read back and
            // passed in the calls below.
            string plan = WorkflowData.Scalar("SELECT ID FROM PATROL_PLANTBL WHERE PLANNAME = N'计划316'").ToString();
            WorkflowData.Execute("DELETE FROM PATROL_PLANCYCLE WHERE PLANCYCLE = N'每天316'; INSERT INTO PATROL_PLANCYCLE (PLANCYCLE, TIMELEN, TIMEUNIT, TIMES, ISEXIST) VALUES (N'每天316', 1, 'DAY', 1, 1)");
            string cycle = WorkflowData.Scalar("SELECT ID FROM PATROL_PLANCYCLE WHERE PLANCYCLE = N'每天316'").ToString();
            const string plans = "/VelroMex.Code.Common/PatrolPlanREST.svc/";

            // The plan's patrol man (its area's) is offered, checked.
            XElement made = Get(plans + "CreatePlanCase?userID=316153&planCaseName=" + Uri.EscapeDataString("计划316") + "&planid=" + plan + "&selectdefault=1");
            // On success, ResultMessage carries the new case number used in the dispatch.
            Assert.That(Value(made, "ResultCode"), Is.EqualTo("200"), made.ToString());
            string caseNo = Value(made, "ResultMessage");
            // Single fails unless exactly one entry has the patrol man's name as its text; its
            // parent holds that entry's other fields.
            XElement man = made.Descendants().Single(e => e.Name.LocalName == "text" && e.Value == "巡检员316").Parent;
            // The entry is expected to come back with its flag set to true.
            Assert.That(Value(man, "ckecked"), Is.EqualTo("true"));

            // The URL ends with cid=, so it can be sent once without a cycle and once with the
            // cycle id appended.
            string dispatchPlan = plans + "DispatchPlan?userID=316153&trueName=" + Uri.EscapeDataString("调度员316") + "&caseno=" + caseNo + "&taskname=&planIds=" + plan
                + "&chkPlan=" + Uri.EscapeDataString("计划316") + "&undertakemanid=316154&undertakeman=" + Uri.EscapeDataString("巡检员316")
                + "&begintime=2032-08-06&endtime=2032-08-09&desc=x&count=1&weekend=0&cid=";
            // Without a cycle, the dispatch is refused with -5001.
            Assert.That(Value(Get(dispatchPlan), "ResultCode"), Is.EqualTo("-5001"));
            XElement dispatched = Get(dispatchPlan + cycle);
            Assert.That(Value(dispatched, "ResultCode"), Is.EqualTo("200"), dispatched.ToString());
            // The joined text expects the case at 巡检反馈, handled by the patrol man 316154.
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 + '|' + CAST(承办人ID AS nvarchar(20)) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("巡检反馈|316154"));
            // The plan flow row records the patrol man's name, his group's name (PlanMan's name
            // plus 部) and the dispatcher as assigner.
            Assert.That(WorkflowData.Scalar("SELECT PATROLMANNAME + '|' + PATROL_AGENCY + '|' + ASSIGNER FROM PATROL_PLANFLOW WHERE PLAN_ID = @p0 AND CASENO = @p1", plan, caseNo),
                Is.EqualTo("巡检员316|巡检员316部|调度员316"));
            // The range covers four days, two of them a Saturday and Sunday. With weekend=0 and a
            // daily cycle, two task units are expected.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROL_TASKUNIT u JOIN PATROL_PLANFLOW f ON f.ID = u.PLANFLOWID WHERE f.CASENO = @p0", caseNo).ToString(), Is.EqualTo("2"));

            // With no planid, creating a plan case is refused with -3001.
            Assert.That(Value(Get(plans + "CreatePlanCase?userID=316153&planCaseName=x&planid=&selectdefault=1"), "ResultCode"), Is.EqualTo("-3001"));
        }

        /// <summary>
        /// Sites are filtered by state and code, ordered with followed sites first or by distance,
        /// flagged for a patrol today, and followed or unfollowed.
        /// </summary>
        [Test]
        public void ConstructionSitesAreListedFollowedAndTheirPatrolsReadAndAMissingFollowIsRefused()
        {
            // Patrol records go first, because they refer to the sites through 工程ID.
            WorkflowData.Execute("DELETE FROM 日常巡检记录表 WHERE 工程ID IN (SELECT ID FROM 工程台账表 WHERE 工程编码 LIKE 'GC316%'); DELETE FROM 工程台账表 WHERE 工程编码 LIKE 'GC316%'");
            WorkflowData.Execute("DELETE FROM FOCUS_PROJECT WHERE user_id = 'u316'");
            // A lies at 10,10 and B at 0,0, both 在建工程. C is 已完工 with no coordinates, so the state
            // filter leaves it out.
            WorkflowData.Execute("INSERT INTO 工程台账表 (工程编码, 工程名称, 工程状态, 坐标, 施工员) VALUES ('GC316A', N'工地316甲', N'在建工程', '10,10', N'施工员甲'), " +
                "('GC316B', N'工地316乙', N'在建工程', '0,0', N'施工员乙'), ('GC316C', N'工地316丙', N'已完工', '', '')");
            string a = WorkflowData.Scalar("SELECT ID FROM 工程台账表 WHERE 工程编码 = 'GC316A'").ToString(), b = WorkflowData.Scalar("SELECT ID FROM 工程台账表 WHERE 工程编码 = 'GC316B'").ToString();
            // A has a patrol record today, so its isTodayFeedBack is expected to be true.
            WorkflowData.Execute("INSERT INTO 日常巡检记录表 (工程ID, 巡检时间, 巡检人, 现场描述) VALUES (@p0, @p1, N'巡检316', N'围挡完好')", a, DateTime.Now);
            const string svc = "/VelroMex.Code.Common/SXConstructionPatrol.svc/";

            // B is followed before listing, so the default order puts it first.
            Assert.That(Value(Get(svc + "updateFocusState?userId=u316&projectID=" + b + "&isFocus=1"), "ResultCode"), Is.EqualTo("200"));
            // The followed first; by distance from (9,9) the nearest first; today's patrol marked.
            string list = svc + "getConstructionsList?userId=u316&searchInfo=GC316&pageIndex=1&pageSize=10&projectState=" + Uri.EscapeDataString("在建工程") + "&sortType=";
            XElement followed = Get(list);
            // statusCode "200" and totalRcdNum "2" are joined, giving "2002": only A and B are
            // 在建工程.
            Assert.That(Value(followed, "statusCode") + Value(followed, "totalRcdNum"), Is.EqualTo("2002"), followed.ToString());
            var sites = followed.Descendants().Where(e => e.Name.LocalName == "Construction").ToList();
            // B comes first as the followed site, with no patrol today. A follows, unfollowed,
            // with today's patrol.
            Assert.That(sites.Select(e => Value(e, "projectNo") + Value(e, "hasFocus") + Value(e, "isTodayFeedBack")), Is.EqualTo(new[] { "GC316Btruefalse", "GC316Afalsetrue" }));
            // Sorted by distance from 9,9, A is about 1.41 away and B about 12.7, so A comes first
            // even though B is followed.
            XElement near = Get(list + Uri.EscapeDataString("距离") + "&position=9,9");
            Assert.That(near.Descendants().Where(e => e.Name.LocalName == "projectNo").Select(e => e.Value), Is.EqualTo(new[] { "GC316A", "GC316B" }));

            XElement patrols = Get(svc + "getFeedBackList?projectId=" + a);
            Assert.That(Value(patrols, "ResultCode") + Value(patrols, "patrolMan") + Value(patrols, "patrolDescription"), Is.EqualTo("200巡检316围挡完好"));
            // A site with no patrol record answers 暂无反馈记录.
            Assert.That(Value(Get(svc + "getFeedBackList?projectId=" + b), "ResultMessage"), Is.EqualTo("暂无反馈记录"));
            // Every element's text is collected; the completed site C must not be among the names.
            var names = Get(svc + "getAllProjectNameList").Descendants().Select(e => e.Value).ToList();
            Assert.That(names, Does.Contain("工地316甲").And.Contain("工地316乙").And.Not.Contain("工地316丙"));

            // The first unfollow of B succeeds.
            Assert.That(Value(Get(svc + "updateFocusState?userId=u316&projectID=" + b + "&isFocus=0"), "ResultMessage"), Is.EqualTo("已取消关注"));
            // The second unfollow finds nothing left to remove and is expected to fail.
            Assert.That(Value(Get(svc + "updateFocusState?userId=u316&projectID=" + b + "&isFocus=0"), "ResultMessage"), Does.StartWith("取消关注失败"));
            // An empty userId is refused with 参数缺失.
            Assert.That(Value(Get(svc + "updateFocusState?userId=&projectID=" + b + "&isFocus=1"), "ResultMessage"), Is.EqualTo("参数缺失"));
        }

        /// <summary>
        /// With pageIndex 0 and pageSize 0, every matching site is returned, still nearest first
        /// from 9,9: A before B.
        /// </summary>
        [Test]
        public void SitesSortedByDistanceWithoutPagingAreAllListed()
        {
            WorkflowData.Execute("DELETE FROM 工程台账表 WHERE 工程编码 LIKE 'JL316%'");
            WorkflowData.Execute("INSERT INTO 工程台账表 (工程编码, 工程名称, 工程状态, 坐标) VALUES ('JL316A', N'工地316A', N'在建工程', '10,10'), ('JL316B', N'工地316B', N'在建工程', '0,0')");
            XElement near = Get("/VelroMex.Code.Common/SXConstructionPatrol.svc/getConstructionsList?userId=u316d&searchInfo=JL316&pageIndex=0&pageSize=0&projectState="
                + Uri.EscapeDataString("在建工程") + "&sortType=" + Uri.EscapeDataString("距离") + "&position=9,9");
            Assert.That(near.Descendants().Where(e => e.Name.LocalName == "projectNo").Select(e => e.Value), Is.EqualTo(new[] { "JL316A", "JL316B" }), near.ToString());
        }

        [Test]
        public void UnbindingASlipFromOneWorkOrderKeepsItBoundToAnother()
        {
            object common = WorkflowData.Scalar("SELECT TOP 1 NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            if (common == null) WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31620, N'通用配置', '', -1)");
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 31650");
            // The materials database setting is pipe-separated and hangs under the 通用配置 node like
            // the hotline rows.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31650, N'绍兴第三方材料_数据库连接字符串', '127.0.0.1|NC316.|CITYORA|city|city', @p0)", common ?? 31620);
            WorkflowData.Execute("DELETE FROM 维修材料NC WHERE VBILLCODE = 'LL316U'");
            // One slip is bound to two work orders, so unbinding it from one must leave the other
            // row.
            WorkflowData.Execute("INSERT INTO 维修材料NC (VBILLCODE, 工单编号) VALUES ('LL316U', 'GD316X'), ('LL316U', 'GD316Y')");

            // Only unbindCodes is filled, and only for GD316X.
            XElement unbound = Get("/VelroMex.Code.Common/SXThirdPartMaterialREST.svc/SXSavaTableDataData?caseNo=GD316X&eventCode=&eventTableName=&vbillcodes=&unbindCodes=LL316U");
            Assert.That(Value(unbound, "ResultMessage"), Does.Contain("解绑成功"), unbound.ToString());
            // The GD316Y row is expected to remain, with 是否删除 still NULL.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 维修材料NC WHERE VBILLCODE = 'LL316U' AND 工单编号 = 'GD316Y' AND 是否删除 IS NULL").ToString(), Is.EqualTo("1"));
        }

        [Test]
        public void TheMaterialsSystemsSlipsAreReadAndBoundToAWorkOrderAndOneWithoutAnOrderIsRefused()
        {
            // The materials system's Oracle database (host|prefix|SID|user|password): the stand-in's CITYORA, under the owner NC316.
            object common = WorkflowData.Scalar("SELECT TOP 1 NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            if (common == null) WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31620, N'通用配置', '', -1)");
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 31650");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31650, N'绍兴第三方材料_数据库连接字符串', '127.0.0.1|NC316.|CITYORA|city|city', @p0)", common ?? 31620);
            // Slips use the H316 header ids, so both tables are cleared by that prefix.
            OracleData.Execute("DELETE FROM VM_IC_MATERIAL_H WHERE CGENERALHID LIKE 'H316%'");
            OracleData.Execute("DELETE FROM VM_IC_MATERIAL_B WHERE CGENERALHID LIKE 'H316%'");
            // Slip A is dated two days before slip B, and the date filters below choose between
            // them.
            OracleData.Execute("INSERT INTO VM_IC_MATERIAL_H (CGENERALHID, VBILLCODE, CBIZNAME, DBILLDATE) VALUES ('H316A', 'LL316A', '领料316', '2031-05-02 09:00:00')");
            OracleData.Execute("INSERT INTO VM_IC_MATERIAL_H (CGENERALHID, VBILLCODE, CBIZNAME, DBILLDATE) VALUES ('H316B', 'LL316B', '领料316', '2031-05-04 09:00:00')");
            // Each entry is row|material|name|quantity: material M316 appears twice (quantities 2
            // and 3), V316 once (quantity 1).
            foreach (var line in new[] { "1|M316|管件316|2", "2|M316|管件316|3", "3|V316|阀门316|1" })
            {
                string[] v = line.Split('|');
                // The Oracle statement uses :p parameters. The quantity fills both NASSISTNUM and
                // NSHOULDASSISTNUM.
                OracleData.Execute("INSERT INTO VM_IC_MATERIAL_B (CGENERALHID, CROWNO, CMATERIALOID, MATERIALNAME, NASSISTNUM, NSHOULDASSISTNUM) VALUES ('H316A', :p0, :p1, :p2, :p3, :p3)", v[0], v[1], v[2], int.Parse(v[3]));
            }
            // Bound rows and the field setup for 维修材料NC are rebuilt, and each of the four fields
            // is listed for that table.
            WorkflowData.Execute("DELETE FROM 维修材料NC WHERE 工单编号 = 'GD316'; DELETE FROM 工单表字段配置表 WHERE 表名 = N'维修材料NC'");
            foreach (string field in new[] { "VBILLCODE", "MATERIALNAME", "NASSISTNUM", "工单编号" })
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 类型, 形态, 显示顺序) VALUES (N'维修材料NC', @p0, @p0, N'文本', N'文本框', 1)", field);
            const string svc = "/VelroMex.Code.Common/SXThirdPartMaterialREST.svc/";
            // The history is filtered by case and 领料316 and ordered DESC; the date and paging
            // parts are appended per call.
            string history = svc + "getMaterailHistory?caseNo=GD316&userName=" + Uri.EscapeDataString("领料316") + "&orderField=&direction=DESC";

            // A range covering both slips with page 0 and pageSize 0 lists both, newest first: B
            // then A.
            XElement both = Get(history + "&dateFrom=2031-05-01&dateTo=2031-05-05&page=0&pageSize=0");
            Assert.That(both.Descendants().Where(e => e.Name.LocalName == "vbillcode").Select(e => e.Value), Is.EqualTo(new[] { "LL316B", "LL316A" }), both.ToString());
            // A range that ends before B's date leaves only A.
            Assert.That(Value(Get(history + "&dateFrom=2031-05-01&dateTo=2031-05-03&page=1&pageSize=10"), "vbillcode"), Is.EqualTo("LL316A"));
            // With no dates, page 2 of size 1 in DESC order is the older slip, A.
            Assert.That(Value(Get(history + "&dateFrom=&dateTo=&page=2&pageSize=1"), "vbillcode"), Is.EqualTo("LL316A"));
            XElement lines = Get(svc + "getMaterailInfos?cgeneralhid=H316A");
            // All three lines of A come back; EquivalentTo ignores their order.
            Assert.That(lines.Descendants().Where(e => e.Name.LocalName == "crowno").Select(e => e.Value), Is.EquivalentTo(new[] { "1", "2", "3" }));

            // Bound: a row for each material of the slip, its lines' quantities summed; then listed as bound, and unbound.
            XElement saved = Get(svc + "SXSavaTableDataData?caseNo=GD316&eventCode=&eventTableName=V316_无此表&vbillcodes=LL316A&unbindCodes=");
            // The event table named here doesn't exist, yet the bind is still expected to answer
            // 200.
            Assert.That(Value(saved, "ResultCode"), Is.EqualTo("200"), saved.ToString());
            // Lines of the same material are summed: 管件316 gives 2 + 3 = 5 and 阀门316 gives 1. MIN
            // and MAX of the "name:quantity" strings then give "管件316:5" and "阀门316:1".
            Assert.That(WorkflowData.Scalar("SELECT MIN(MATERIALNAME + ':' + NASSISTNUM) + ',' + MAX(MATERIALNAME + ':' + NASSISTNUM) FROM 维修材料NC WHERE 工单编号 = 'GD316'"), Is.EqualTo("管件316:5,阀门316:1"));
            // Once bound, the history's ResultMessage names the bound slip.
            Assert.That(Value(Get(history + "&dateFrom=&dateTo=&page=0&pageSize=0"), "ResultMessage"), Is.EqualTo("LL316A"));
            Assert.That(Value(Get(svc + "SXSavaTableDataData?caseNo=GD316&eventCode=&eventTableName=&vbillcodes=&unbindCodes=LL316A"), "ResultMessage"), Does.Contain("解绑成功"));
            // After unbinding, nothing is listed as bound.
            Assert.That(Value(Get(history + "&dateFrom=&dateTo=&page=0&pageSize=0"), "ResultMessage"), Is.Empty);

            // An empty caseNo is refused with CaseNo不能为空.
            Assert.That(Value(Get(svc + "getMaterailHistory?caseNo=&userName=&dateFrom=&dateTo=&page=0&pageSize=0&orderField=&direction="), "ResultMessage"), Is.EqualTo("CaseNo不能为空"));
            // An empty cgeneralhid is refused with -101.
            Assert.That(Value(Get(svc + "getMaterailInfos?cgeneralhid="), "ResultCode"), Is.EqualTo("-101"));
            // A bind call with neither slips to bind nor slips to unbind is refused with -100.
            Assert.That(Value(Get(svc + "SXSavaTableDataData?caseNo=GD316&eventCode=&eventTableName=&vbillcodes=&unbindCodes="), "ResultCode"), Is.EqualTo("-100"));
        }
    }
}
