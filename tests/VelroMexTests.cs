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
        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(path));
        }

        private static string Value(XElement answer, string name)
        {
            foreach (XElement e in answer.Descendants())
                if (e.Name.LocalName == name) return e.Value;
            return null;
        }

        [Test]
        public void ChatMessagesAreKeptAndPagedByRoom()
        {
            const string room = "/VelroMex/ThreePartREST.svc/WebSocket/";
            Assert.That(Get(room + "CreateMsgTable").Value, Is.EqualTo("OK"));
            string key = "room" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.That(Get(room + "RecordChatMsg?msg=first&sender=alice&receiver=" + key).Value, Is.EqualTo("OK"));
            Assert.That(Get(room + "RecordChatMsg?msg=second&sender=bob&receiver=" + key).Value, Is.EqualTo("OK"));

            XElement page = Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=&pageSize=1");
            Assert.That(Value(page, "ResultCode"), Is.EqualTo("200"));
            Assert.That(Value(page, "Msg"), Is.EqualTo("second"));
            string id = Value(page, "ID");
            XElement before = Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=" + id + "&pageSize=10");
            Assert.That(Value(before, "Msg"), Is.EqualTo("first"));

            Assert.That(Value(Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=x&pageSize=10"), "ResultMessage"), Is.EqualTo("参数错误"));
            Assert.That(Get(room + "RecordChatMsg?msg=&sender=alice&receiver=" + key).Value, Does.Contain("不能为空"));
            Assert.That(Get(room + "RecordUserOffLineTime?datetime=2024-01-02%2003:04:05&username=alice" + key).Value, Is.EqualTo("OK"));
            Assert.That(Get(room + "RecordUserOffLineTime?datetime=never&username=alice" + key).Value, Does.Contain("不正确"));
        }

        [Test]
        public void LiveVideoStartsListsAndStops()
        {
            WorkflowData.Execute("DELETE FROM LIVE_RECORD WHERE 用户ID = 31601");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 31601");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (31601, N'直播员')");
            const string live = "/VelroMex.Code.Common/LiveREST.svc/";
            XElement started = Get(live + "StartLive?userId=31601&streamName=&position=30.1,120.2&preImgUrl=a.png");
            Assert.That(Value(started, "ResultCode"), Is.EqualTo("200"));
            Assert.That(Value(started, "streamName"), Is.EqualTo("stream41601"));
            Assert.That(Get(live + "GetIsLiveList").ToString(), Does.Contain("直播员"));

            Assert.That(Value(Get(live + "StopLive?userId=31601"), "ResultCode"), Is.EqualTo("200"));
            Assert.That(Get(live + "GetIsLiveList").ToString(), Does.Not.Contain("直播员"));
            // A user ID that is not a number is refused before the job.
            Assert.That((int)Site.Send("GET", live + "StartLive?userId=abc&streamName=&position=&preImgUrl=").StatusCode, Is.GreaterThanOrEqualTo(400));
        }

        [Test]
        public void ADingTalkSignInLinksTheAccountToItsUserAndAnUnknownCodeIsRefused()
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 31602");
            // The platform's own users sign in with its default password (the one the sign-in gives).
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态, PASSWORD) VALUES (31602, N'钉钉员316', 'dd316', N'正常', @p0)",
                Peldavia.MapGISCitySvr.Lawer.Base.EncryptHelper.SHA_EncryptHash("3.1415926"));
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 31602");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (31603, 31604)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (31603, N'钉钉部门316', 1, '1-31603', 1)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, visible) VALUES (31604, N'钉钉巡检316', 2, '2-31604', 1, N'手持系统')");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (31602, 31603), (31602, 31604)");
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (31610, 31611, 31612)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31610, N'钉钉微应用', '', -1), (31611, 'corpID', 'corp316', 31610), (31612, 'corpSecret', 'secret316', 31610)");
            var apis = new CityInterface.Stubs.ThirdPartyApis { CorpId = "corp316", CorpSecret = "secret316" };
            apis.Codes["code316"] = "dduser316";
            apis.Users["dduser316"] = new Newtonsoft.Json.Linq.JObject { ["name"] = "钉钉员316", ["jobnumber"] = "dd316", ["mobile"] = "13800316000" };
            try
            {
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
                {
                    XElement signedIn = Get("/VelroMex/ThreePartREST.svc/dd/GetWUserUserBean?code=code316");
                    Assert.That(WorkflowData.Scalar("SELECT ddid FROM FLOW_USERS WHERE 用户ID = 31602"), Is.EqualTo("dduser316"), signedIn.ToString());
                    Assert.That(Value(signedIn, "ResultCode"), Is.EqualTo("200"), signedIn.ToString());
                    Assert.That(Value(Get("/VelroMex/ThreePartREST.svc/dd/GetWUserUserBean?code=nocode316"), "ResultMessage"), Does.EndWith("invalid code"));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (31610, 31611, 31612)");
            }
        }

        [Test]
        public void TheServiceAccountSendsATextToEachFollowerAndAnEmptyOneIsRefused()
        {
            var apis = new CityInterface.Stubs.ThirdPartyApis();
            apis.Tags["客服316"] = new System.Collections.Generic.List<string> { "o316a", "o316b" };
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OGCProxy(apis))
            {
                const string fwh = "/VelroMex/ThreePartREST.svc/";
                Assert.That(Get(fwh + "FWH/SaveToken?msg=" + apis.Token).Value, Is.EqualTo("保存成功"));
                Assert.That(Get(fwh + "MsgPushForCheckWXService?msg=" + Uri.EscapeDataString("停水通知316")).Value, Is.Empty);
                Assert.That(apis.Sent.Select(m => (string)m.Value["touser"] + ":" + m.Value["text"]["content"]),
                    Is.EquivalentTo(new[] { "o316a:停水通知316", "o316b:停水通知316" }));
                Assert.That(Get(fwh + "MsgPushForCheckWXService?msg=").Value, Is.EqualTo("消息不能为空"));
            }
        }

        [Test]
        public void TheHotlinesOrdersAreListedReadAndFedBackThroughItsInterfaceAndAnUnknownOrderIsRefused()
        {
            object common = WorkflowData.Scalar("SELECT TOP 1 NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            if (common == null) WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31620, N'通用配置', '', -1)");
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (31621, 31622, 31623)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (31621, N'绍兴热线_IPAddr', 'http://127.0.0.1:8120/sxhotline/api/', @p0), (31622, N'绍兴热线_Token', 'tok316', @p0), (31623, N'绍兴热线_Key', 'key316', @p0)", common ?? 31620);
            WorkflowData.Execute("DELETE FROM CallCenter_Feedback WHERE TaskID IN ('316001', '316999')");
            var hotline = new CityInterface.Stubs.CallCenterHotline { Token = "tok316", Key = "key316" };
            hotline.Orders.Add(new Newtonsoft.Json.Linq.JObject { ["work_task_seq"] = 316001, ["userId"] = "31605", ["complain_person"] = "报修人316", ["save_date"] = "2026-01-01 08:00:00" });
            const string cc = "/VelroMex.Code.Common/CallCenterREST.svc/";
            try
            {
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").CallCenter("/sxhotline/api/", hotline))
                {
                    XElement list = Get(cc + "GetCaseListByUserIdAndType?userId=31605&type=0");
                    Assert.That(Value(list, "ResultCode") + Value(list, "WorkTaskSeq") + Value(list, "StateName"), Is.EqualTo("200316001未阅读"), list.ToString());
                    Assert.That(Value(Get(cc + "SetCaseRead?caseNo=316001&reporter=" + Uri.EscapeDataString("维修员316") + "&reporterId=31605&position=1,2&preengageTime="), "ResultCode"), Is.EqualTo("200"));
                    string done = Site.Read(Site.Send("POST", cc + "Feedback", "{\"TaskID\":\"316001\",\"NodeType\":3,\"ReporterID\":31605,\"Description\":\"已修复\",\"Picture\":\"a.jpg\"}"));
                    Assert.That(Value(XElement.Parse(done), "ResultCode"), Is.EqualTo("200"), done);
                    Assert.That(hotline.Steps, Is.EqualTo(new[] { new System.Collections.Generic.KeyValuePair<int, int>(316001, 0), new System.Collections.Generic.KeyValuePair<int, int>(316001, 3) }));
                    XElement fed = Get(cc + "GetCaseFeedbackInfo?caseNo=316001");
                    Assert.That(fed.Descendants().Where(e => e.Name.LocalName == "Picture").Select(e => e.Value), Is.EquivalentTo(new[] { "", "/SXRepairImage/a.jpg" }));
                    Assert.That(Get(cc + "GetUndoingCaseNumByUserId?userId=31605").Descendants().Where(e => e.Name.LocalName == "int").Select(e => e.Value), Is.EqualTo(new[] { "0", "0" }));
                    Assert.That(Value(Get(cc + "GetCaseListByUserIdAndType?userId=31605&type=1"), "WorkTaskSeq"), Is.EqualTo("316001"));

                    Assert.That(Value(Get(cc + "SetCaseRead?caseNo=316999&reporter=x&reporterId=31605&position=&preengageTime="), "ResultMessage"), Is.EqualTo("工单不存在"));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (31621, 31622, 31623)");
            }
        }
    }
}
