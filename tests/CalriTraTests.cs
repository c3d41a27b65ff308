using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityInterface.Stubs;

namespace CityInterface.Tests
{
    /// <summary>
    /// 094_CityServerCalriTra (rest/services/calritra.svc, whose one operation is the test): its hook
    /// (PatrolInterface), which the case manager's event report runs for the event types whose 事件接口配置
    /// names the part, sends each reported patrol repair event on to the hotline system (the HTTP stand-in's
    /// hotline route at the dictionary's 热线系统IP) with the reporter's department; the report goes on when the
    /// hotline system refuses it.
    /// </summary>
    [TestFixture]
    public class CalriTraTests
    {
        const string EventName = "CT巡检维修", Report = "/Services/TelnoDex/REST/CaseManageREST.svc/PostEventData";
        const int Department = 9401;

        [OneTimeSetUp]
        public void Configuration()
        {
            Remove();
            WorkflowData.EnsureUsers();
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报, 事件接口配置) VALUES (@p0, N'CT业务', N'巡检维修事件表', N'事发地址', N',业务系统', 0, 1, 'CityServer.CalriTra.dll')", EventName);
            // The dictionary's first 通用配置 node is the one read: a node of the test's own only when there is none.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 9400, N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (9401, N'热线系统IP', '127.0.0.1:8120', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'CT维修部', 1); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p1, @p0)", Department, WorkflowData.UserA);
        }

        [OneTimeTearDown]
        public void Remove()
        {
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 巡检维修事件表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (9400, 9401)");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", Department);
        }

        static string Body(string content)
        {
            string values = string.Join(",", new[] { "上报人名称:测试甲", "用户电话:13900009401", "事发地址:长江路9号", "事件类型:漏水", "事件内容:" + content, "事件描述:路面渗水" }
                .Select(v => "{\"FieldName\":\"" + v.Split(':')[0] + "\",\"FieldValue\":\"" + v.Split(':')[1] + "\"}"));
            return "{\"BizCode\":\"CT\",\"EventName\":\"" + EventName + "\",\"TableName\":\"巡检维修事件表\",\"DataParam\":{\"caseInfo\":{\"UserID\":" + WorkflowData.UserA + "},\"flowNodeMeta\":{\"Values\":[" + values + "]}}}";
        }

        [Test]
        public void AReportedRepairEventGoesToTheHotlineSystem()
        {
            using (var hotline = new SmsGateway("http://127.0.0.1:8120/").HotlineSubmit("YOUR_APP_ID", "YOUR_APP_SECRET"))
            {
                JObject done = JObject.Parse(Site.Post(Report, Body("管道漏水")));
                Assert.That((string)done["errMsg"], Is.Empty, done.ToString());
                string code = (string)WorkflowData.Scalar("SELECT 事件编号 FROM 巡检维修事件表 WHERE 事件名称 = @p0 AND 事件内容 = N'管道漏水'", EventName);
                JObject sent = hotline.HotlineEvents.Single();
                Assert.That((string)sent["tmpKey"] + "|" + (string)sent["exterId"] + "|" + (string)sent["area"] + "|" + (string)sent["phone"] + "|" + (string)sent["name"] + "|" + (string)sent["repContent"] + "|" + (string)sent["remark"],
                    Is.EqualTo("zc_gis_submit|" + code + "|CT维修部|13900009401|测试甲|管道漏水|路面渗水"));
            }
        }

        [Test]
        public void AnEventTheHotlineSystemRefusesIsStillReported()
        {
            using (var hotline = new SmsGateway("http://127.0.0.1:8120/").HotlineSubmit("CT其他应用", "CT其他密钥"))
            {
                JObject done = JObject.Parse(Site.Post(Report, Body("阀门损坏")));
                Assert.That((string)done["errMsg"], Is.Empty, done.ToString());
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 巡检维修事件表 WHERE 事件名称 = @p0 AND 事件内容 = N'阀门损坏'", EventName), Is.EqualTo(1));
                Assert.That(hotline.HotlineEvents, Is.Empty, "the hotline system knows no such app");
            }
        }
    }
}
