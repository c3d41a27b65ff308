/*
 * These tests drive the normeno service over JSON and check what the SMS gateway listening on port
 * 8121 received, or which database rows changed. One-time setup adds three users and the SMS
 * account dictionary rows, and every test shares them. The hand-over test adds its own station,
 * flow, events and cases. Teardown removes all rows by id or by the 'NN-' prefix, and setup calls
 * it first, so rows left by an earlier aborted run cannot collide with the inserts.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityInterface.Stubs;

namespace CityInterface.Tests
{
    /// <summary>
    /// 082_CityServerNormeNo at rest/services/normeno.svc: SMS to the users named (their phones in FLOW_USERS) through
    /// the SMS platform (the HTTP stand-in's sms.aspx route, through the defaultProxy on 127.0.0.1:8121, with the
    /// dictionary's 短信平台对接配置 account), the GisManage forms of it and their forward through the server proxy
    /// to the service's own address, and the hand-over of the cases at their last 现场施工 step to the undertaker's
    /// station, on users, flows and events the tests put in.
    /// </summary>
    [TestFixture]
    public class NormeNoTests
    {
        const string Svc = "normeno";
        /// <summary>
        /// Station, UserA and FlowId all use 8201, but in different tables. Dict to Dict + 2 is the
        /// id range that teardown deletes from the dictionary.
        /// </summary>
        const int UserA = 8201, UserB = 8202, UserC = 8203, Station = 8201, Dict = 8200, FlowId = 8201, Site = 820101;

        [OneTimeSetUp]
        public void Users()
        {
            Remove();
            // 丙 is given a NULL phone so that the no-phone case can be tested.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, PHONE) VALUES (@p0, N'NN甲', '13900008201'), (@p1, N'NN乙', '13900008202'), (@p2, N'NN丙', NULL)", UserA, UserB, UserC);
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'短信平台对接配置', '', -1), (@p1, N'用户账号', 'nn-account', @p0), (@p2, N'用户密码', 'nn-password', @p0)", Dict, Dict + 1, Dict + 2);
        }

        [OneTimeTearDown]
        public void Remove()
        {
            // Role rows for the three users are deleted too, because the hand-over test links
            // UserA to the station.
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1, @p2); DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1, @p2)", UserA, UserB, UserC);
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p2", Dict, Dict + 2, Station);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'NN-%'", FlowId);
            WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 LIKE 'NN-%'; DELETE FROM 巡检事件表 WHERE 事件编号 LIKE 'NN-%'");
        }

        [Test]
        public void TheUsersNamedAreSentTheMessageAtTheirPhones()
        {
            using (var gateway = new SmsGateway("http://*:8121/").SmsSend("nn-account", "nn-password"))
            {
                // Two ids are comma-joined. The gateway must then see a single message whose
                // phones are joined in the same order: "13900008201,13900008202:工单已派发".
                JToken sent = JsonService.Get(Svc, "CaseManage/SendMessage?userIds=" + UserA + "," + UserB + "&content=" + JsonService.Q("工单已派发"));
                Assert.That((string)sent["statusCode"], Is.EqualTo("0000"));
                Assert.That(gateway.SmsSent.Select(m => m.Key + ":" + m.Value), Is.EqualTo(new[] { "13900008201,13900008202:工单已派发" }));

                JsonService.Get(Svc, "CaseManage/SendMessage?userIds=" + UserC + "&content=" + JsonService.Q("无号码"));
                // The count is still 1 from the first call, so the phoneless user added no
                // message.
                Assert.That(gateway.SmsSent.Count, Is.EqualTo(1), "丙 has no phone: nothing is sent");
            }
        }

        [Test]
        public void TheGisManageFormsSendOrForwardTheMessage()
        {
            using (var gateway = new SmsGateway("http://*:8121/").SmsSend("nn-account", "nn-password"))
            {
                string forwarded = null;
                // The route captures the userIds and content of the forwarded call and answers
                // with an empty JSON object.
                gateway.Route("/CityInterface/rest/services/NormeNo.svc/CaseManage/SendMessage", (context, p, body) => { forwarded = p["userIds"] + ":" + p["content"]; return "{}"; });
                Assert.That((string)JsonService.Get(Svc, "GisManage/SendMessage?userInfos=" + UserA + "&content=" + JsonService.Q("停水通知"))["statusCode"], Is.EqualTo("0000"));
                // The same form is sent as a text/plain POST body and must give the same result as
                // the GET.
                Assert.That((string)JsonService.Post(Svc, "GisManage/SendMessage", "userInfos=" + UserB + "&content=" + JsonService.Q("复水通知"), "text/plain")["statusCode"], Is.EqualTo("0000"));
                Assert.That(gateway.SmsSent.Select(m => m.Key + ":" + m.Value), Is.EqualTo(new[] { "13900008201:停水通知", "13900008202:复水通知" }));

                Assert.That((string)JsonService.Get(Svc, "GisManage/SendMessageForward?userInfos=" + UserA + "&content=" + JsonService.Q("转发通知"))["statusCode"], Is.EqualTo("0000"));
                Assert.That(forwarded, Is.EqualTo(UserA + ":转发通知"), "to the service at the address the code names, through the server proxy");

                JToken refused = JsonService.Get(Svc, "GisManage/SendMessage?userInfos=&content=" + JsonService.Q("停水通知"));
                Assert.That((string)refused["statusCode"], Is.EqualTo("EX1001"));
                Assert.That(gateway.SmsSent.Count, Is.EqualTo(2));
            }
        }

        [Test]
        public void ACaseAtItsLastStepIsHandedToTheUndertakersStation()
        {
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'站点_NN', 2); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p1, @p0)", Station, UserA);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称) VALUES (@p0, N'巡检工单流程'); INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称) VALUES (@p1, @p0, 1, N'现场施工')", FlowId, Site);
            WorkflowData.Execute("INSERT INTO 巡检事件表 (事件编号, 事件状态, 处理站点, 是否删除) VALUES ('NN-1', N'处理中', N'站点_原', NULL), ('NN-2', N'待处理', N'站点_原', NULL)");
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES ('NN-1', 'NN-C1'), ('NN-2', 'NN-C2')");
            // Both cases sit at the 现场施工 activity with status flag '0', and their undertaker is
            // UserA, whose role row ties them to 站点_NN.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 现状标志, 办结时间) VALUES (820101, 'NN-C1', @p0, @p1, @p2, '0', '2031-05-01'), (820102, 'NN-C2', @p0, @p1, @p2, '0', '2031-05-01')", FlowId, Site, UserA);

            JToken error = JsonService.Get(Svc, "UpdateDealStation");
            // Success is an empty string. On failure, the returned token is shown as the assert
            // message.
            Assert.That((string)error, Is.Empty, error.ToString());
            // NN-1, which is 处理中, takes the undertaker's station, and its former station is kept
            // in 原处理站点.
            Assert.That(WorkflowData.Scalar("SELECT 处理站点 || '|' || 原处理站点 FROM 巡检事件表 WHERE 事件编号 = 'NN-1'"), Is.EqualTo("站点_NN|站点_原"));
            Assert.That(WorkflowData.Scalar("SELECT 处理站点 FROM 巡检事件表 WHERE 事件编号 = 'NN-2'"), Is.EqualTo("站点_原"), "an event not yet handled stays");
        }
    }
}
