using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using CityInterface.Stubs;
using CityServer.AlSMSService;
using CityServer.AlSMSService.Model;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 002_CityServerAlSMSService at rest/services/alsmsservice.svc, through the operation
    /// interceptor (CityOperationInterceptor, InterceptionType.AllAccess: log and JSON/XML), and
    /// its sending of messages to the SMS web API (the stand-in the tests start on 127.0.0.1:8120).
    /// </summary>
    [TestFixture]
    public class AlSMSServiceTests
    {
        private const string Service = "/rest/services/alsmsservice.svc";

        private static readonly string LogDb = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "Log", "CityServerLog.db"));

        [Test]
        public void AnEmptyPhoneNumberIsRefused()
        {
            string xml = Site.Get(Service + "/CaseManage/SendSmsVerificationCodeForLogin?phoneNumber=");
            Assert.That(xml, Does.Contain("<statusCode>1001</statusCode>"));
            Assert.That(xml, Does.Contain("<errMsg>手机号码不能为空</errMsg>"));
        }

        [Test]
        public void TheInterceptorLogsTheInvocationWithItsUrlAndParameters()
        {
            string trace = Guid.NewGuid().ToString("N");
            Site.Get(Service + "/CaseManage/SendSmsVerificationCodeForLoginByUserName?loginName=&trace=" + trace);
            string row = null;
            for (int i = 0; i < 50 && row == null; i++)
            {
                Thread.Sleep(200);
                using (var db = new SQLiteConnection("Data Source=" + LogDb + ";Read Only=True"))
                using (var command = db.CreateCommand())
                {
                    db.Open();
                    command.CommandText = "SELECT 操作名 || '|' || 模块名 || '|' || 日志类型 || '|' || 描述 FROM MAIN WHERE 描述 LIKE @trace AND 描述 LIKE '请求网址%'";
                    command.Parameters.AddWithValue("@trace", "%" + trace + "%");
                    row = command.ExecuteScalar() as string;
                }
            }
            Assert.That(row, Is.Not.Null, "no log row of the interceptor");
            Assert.That(row, Does.StartWith("SendSmsVerificationCodeForLoginByUserName|CityServer.AlSMSService|operation|"));
            Assert.That(row, Does.Contain("请求方法：GET"));
            Assert.That(row, Does.Contain("参数：[\"\"]"));
        }

        [Test]
        public void TheInterceptorAnswersJsonWhenTheRequestAsksForIt()
        {
            JObject status = JObject.Parse(Site.Get(Service + "/CaseManage/SendSmsVerificationCodeForLoginByUserName?loginName=&f=json"));
            Assert.That((string)status["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)status["errMsg"], Is.EqualTo("用户名不能为空"));
            Assert.That(Site.Get(Service + "/CaseManage/SendSmsVerificationCodeForLoginByUserName?loginName=&f=xml"), Does.StartWith("<Status"));
        }

        [Test]
        public void SendSmsSendsTheTemplateMessageToTheApiAndReadsItsCode()
        {
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
            {
                var config = new SmsApiConfig { AccessKeyId = "key-1", AccessKeySecret = "secret", SignName = "水务", TemplateCode = "SMS_1" };
                Status sent = ShortMessageService.SendSMS(config, new SendSmsRequest { PhoneNumbers = "13800000001", SignName = "水务", TemplateCode = "SMS_1", TemplateParam = "{\"code\":\"4711\"}" });
                Assert.That(sent.statusCode, Is.EqualTo("0000"));
                var received = gateway.Received.Single();
                Assert.That(received["Action"], Is.EqualTo("SendSms"));
                Assert.That(received["AccessKeyId"], Is.EqualTo("key-1"));
                Assert.That(received["PhoneNumbers"], Is.EqualTo("13800000001"));
                Assert.That(received["TemplateParam"], Is.EqualTo("{\"code\":\"4711\"}"));

                Status refused = ShortMessageService.SendSMS(config, new SendSmsRequest { PhoneNumbers = "12345", SignName = "水务", TemplateCode = "SMS_1", TemplateParam = "{}" });
                Assert.That(refused.statusCode, Is.EqualTo("1000"));
                Assert.That(refused.errMsg, Is.EqualTo("状态码 isv.MOBILE_NUMBER_ILLEGAL"));
            }
            Status unreachable = ShortMessageService.SendSMS(new SmsApiConfig { AccessKeyId = "k", AccessKeySecret = "s" }, new SendSmsRequest { PhoneNumbers = "13800000001", SignName = "s", TemplateCode = "t", TemplateParam = "{}" });
            Assert.That(unreachable.statusCode, Is.EqualTo("1002"));
        }
    }
}
