using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 029_CityServerLORROVEXWeiXin at rest/services/lorrovex.svc: an installation order's steps as the
    /// WeChat business hall shows them (GetPojHistory).
    /// </summary>
    [TestFixture]
    public class LorrovexWeiXinTests
    {
        private const string Service = "/rest/services/lorrovex.svc";
        private static readonly Random random = new Random();

        /// <summary>An order of a new case number: its FLOWNODE and LANDFLOWGLOB rows for each node
        /// (taken on day d, done on day d + 1), its history (a step back and an unmapped node among them).</summary>
        private static string Order(string applyNo, int deleted, int state)
        {
            int id = random.Next(100000, 900000) * 10;
            string caseNo = "WX" + id;
            Execute("insert into [户表报装工单表] (工单编号, 申请号, 是否删除) values (@p0, @p1, @p2)", caseNo, applyNo, deleted);
            Execute("insert into [工单流程状态表] (工单编号, 是否结束) values (@p0, @p1)", caseNo, state);
            string[] nodes = { "用户申请", "设计院派工", "现场勘察", "设计图纸", "归档" };
            for (int i = 0; i < nodes.Length; i++)
            {
                Execute("insert into FLOWNODE (活动ID, 流程ID, 节点名称) values (@p0, 2900, @p1)", id + i, nodes[i]);
                Execute("insert into LANDFLOWGLOB (ID0, 案件编号, 活动ID, 承办时间, 办结时间, 移交方向) values (@p0, @p1, @p2, @p3, @p4, 1)",
                    id + i, caseNo, id + i, new DateTime(2024, 1, 1 + i, 9, 0, 0), new DateTime(2024, 1, 2 + i, 9, 0, 0));
                Execute("insert into [工单历史操作记录表] (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) values (@p0, @p1, @p2, @p3, 1)",
                    caseNo, nodes[i], "办理人" + i, new DateTime(2024, 1, 2 + i, 9, 0, 0));
            }
            Execute("insert into [工单历史操作记录表] (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) values (@p0, N'施工', N'退回人', @p1, -1)",
                caseNo, new DateTime(2024, 2, 1));
            return caseNo;
        }

        private static JObject History(string applyNo)
        {
            return JObject.Parse(Site.Get(Service + "/GetPojHistory?applyNo=" + Uri.EscapeDataString(applyNo)));
        }

        private static string Day(JToken time)
        {
            return DateTime.Parse((string)time).ToString("yyyy-MM-dd HH:mm");
        }

        [Test]
        public void TestAnswersTheFirstUsersName()
        {
            Execute("insert into FLOW_USERS (名称) values (N'微信测试')");
            Assert.That(JToken.Parse(Site.Get(Service + "/CaseManage/test")).ToString(), Is.EqualTo(Convert.ToString(Scalar("select top 1 名称 from FLOW_USERS"))));
        }

        [Test]
        public void GetPojHistoryAnswersEachWeiXinStepOnceNewestFirst()
        {
            string applyNo = "SQ" + random.Next();
            string caseNo = Order(applyNo, 0, 3);
            Execute("insert into FLOW_USERS (名称, PHONE) values (N'办理人3', '13900000003')");
            Execute("insert into FLOWDOINGCASE (ID0, 案件编号) values (@p0, @p1)", random.Next(100000000, 200000000), caseNo);
            Execute("insert into FLOW_DEPOIST (沉淀ID, 案件记录, 沉淀意见) select ID0 + 1, ID0, N'等待用户资料' from FLOWDOINGCASE where 案件编号 = @p0", caseNo);

            JObject reply = History(applyNo);
            Assert.That((string)reply["say"]["statusCode"], Is.EqualTo("0000"), reply.ToString());
            JArray steps = (JArray)reply["getMe"];
            Assert.That(steps.Select(s => (string)s["stepName"]), Is.EqualTo(new[] { "设计、预算及合同", "现场勘查", "报装受理" }));
            Assert.That(steps.Select(s => (string)s["doneMan"]), Is.EqualTo(new[] { "办理人3", "办理人2", "办理人0" }));
            Assert.That((string)steps[0]["doneManTel"], Is.EqualTo("13900000003"));
            Assert.That(steps.Select(s => (bool)s["isDepost"]), Is.EqualTo(new[] { true, false, false }));
            Assert.That((string)steps[0]["depostReason"], Is.EqualTo("等待用户资料"));
            // 现场勘查 runs from taking 设计院派工 to finishing 现场勘察; 报装受理 is 用户申请.
            Assert.That(new[] { Day(steps[1]["startTime"]), Day(steps[1]["endTime"]) }, Is.EqualTo(new[] { "2024-01-02 09:00", "2024-01-04 09:00" }));
            Assert.That(new[] { Day(steps[2]["startTime"]), Day(steps[2]["endTime"]) }, Is.EqualTo(new[] { "2024-01-01 09:00", "2024-01-02 09:00" }));
            // 设计、预算及合同 starts when 现场勘察 is done and ends when 通知缴费 is taken (not yet).
            Assert.That(Day(steps[0]["startTime"]), Is.EqualTo("2024-01-04 09:00"));
            Assert.That((string)steps[0]["endTime"], Is.Empty);
        }

        [Test]
        public void GetPojHistoryRefusesNoDeletedAndUnknownOrders()
        {
            string applyNo = "SQ" + random.Next();
            Order(applyNo, 1, 0);
            Assert.That((string)History(" ")["say"]["statusCode"], Is.EqualTo("0001"));
            Assert.That((string)History(applyNo)["say"]["statusCode"], Is.EqualTo("0002"));
            Assert.That((string)History("SQ-none")["say"]["statusCode"], Is.EqualTo("0002"));
        }
    }
}
