using System;
using System.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 044_CityServerVALVORIO at rest/services/valvorio.svc: the text messages sent to the SMS platform
    /// at the address its code names (the HTTP stand-in's route /sendSms, reached through the proxy on
    /// 127.0.0.1:8121) with the account of the data dictionary's 短信平台对接配置, and the departments of
    /// users.
    /// </summary>
    [TestFixture]
    public class ValvorioTests
    {
        private const string Service = "/rest/services/valvorio.svc/";
        private const int Settings = 4404400;

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [Test]
        public void MessagesAreSignedWithTheConfiguredAccountAndARefusalIsReported()
        {
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings, Settings + 9);
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'短信平台对接配置', '', -1), (@p1, N'用户账号', 'jm044', @p0), (@p2, N'用户密码', 'pw044', @p0)",
                Settings, Settings + 1, Settings + 2);
            try
            {
                using (var gateway = new SmsGateway("http://*:8121/").SendSms("jm044", "pw044"))
                {
                    JObject sent = JObject.Parse(Site.Get(Service + "SendMessage?phonelist=13800004401,13800004402&msg=" + Q("抢修通知")));
                    Assert.That((string)sent["statusCode"], Is.EqualTo("0000"), (string)sent["errMsg"]);
                    JObject posted = JObject.Parse(Site.Post(Service + "SendMessage", "phonelist=13800004403&msg=" + Q("停水通知"), "application/x-www-form-urlencoded"));
                    Assert.That((string)posted["statusCode"], Is.EqualTo("0000"), (string)posted["errMsg"]);
                    Assert.That(gateway.SendSmsReceived.Select(m => m.Key + ":" + m.Value), Is.EqualTo(new[] { "13800004401,13800004402:【示例单位】抢修通知", "13800004403:【示例单位】停水通知" }));

                    JObject refused = JObject.Parse(Site.Get(Service + "SendMessage?phonelist=12345&msg=x"));
                    Assert.That((string)refused["statusCode"] + " " + (string)refused["errMsg"], Is.EqualTo("EX1001 号码格式错误"));
                }
                Execute("UPDATE SYSDATADICTIONARY SET NODEVALUE = 'other' WHERE NODEID = @p0", Settings + 2);
                using (new SmsGateway("http://*:8121/").SendSms("jm044", "pw044"))
                    Assert.That((string)JObject.Parse(Site.Get(Service + "SendMessage?phonelist=13800004401&msg=x"))["errMsg"], Is.EqualTo("账号或签名错误"));
            }
            finally
            {
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings, Settings + 9);
            }
        }

        [Test]
        public void TheDepartmentsOfTheUsersNamedAreListedOnce()
        {
            int first = 4404401, second = 4404402, third = 4404403, department = 4404410, other = 4404411, station = 4404412;
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1, @p2); DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1, @p2); DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p3, @p4, @p5)",
                first, second, third, department, other, station);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'部门甲一'), (@p1, N'部门甲二'), (@p2, N'部门乙一')", first, second, third);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (@p0, N'044管网部', 1, '044-1'), (@p1, N'044营业部', 1, '044-2'), (@p2, N'站点_044', 2, '044-3')", department, other, station);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p3), (@p1, @p3), (@p2, @p4), (@p0, @p5)", first, second, third, department, other, station);

            JObject two = JObject.Parse(Site.Get(Service + "JM_GetDepartment?userList=" + Q("部门甲一,部门甲二")));
            Assert.That((string)two["say"]["statusCode"], Is.EqualTo("0000"), two.ToString());
            Assert.That(two["getMe"].Select(d => (string)d), Is.EqualTo(new[] { "044管网部" }), "the departments only, once");
            JObject posted = JObject.Parse(Site.Post(Service + "JM_GetDepartment", "userList=" + Q("部门甲一,部门乙一"), "application/x-www-form-urlencoded"));
            Assert.That(posted["getMe"].Select(d => (string)d), Is.EquivalentTo(new[] { "044管网部", "044营业部" }));
            Assert.That(JObject.Parse(Site.Get(Service + "JM_GetDepartment?userList=" + Q("无此人")))["getMe"], Is.Empty);
        }
    }
}
