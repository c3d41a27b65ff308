/*
 * Drives the SMS service end to end over HTTP. A one-time setup writes three SMS setting groups
 * and two users into the patrol database. Each test then calls a CaseManage operation through
 * Site.Get and reads the status it answers, while an SmsGateway opened in a using block records
 * the messages that reached the SMS web API so their fields can be checked. The rows stay for the
 * whole fixture, so the tests depend on Settings having run first and on RemoveSettings deleting
 * only the ids and logins it added. Two tests also read the interceptor's SQLite log and switch
 * the reply between JSON and XML.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using CityInterface.Stubs;
using CityServer.AlSMSService;
using CityServer.AlSMSService.Model;
using CityServer.Lawer;
using DatabaseDAL;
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
        /// <summary>
        /// Base path of the service; Call and the XML tests append "/CaseManage/" and the operation
        /// with its query.
        /// </summary>
        private const string Service = "/rest/services/alsmsservice.svc";

        /// <summary>
        /// Every setup write goes through this helper, so the service under test must read the same
        /// patrol database for the rows to be seen.
        /// </summary>
        private static readonly DatabaseHelper Db = DatabaseHelper.PatrolDBInstance;

        /// <summary>
        /// Runs one parameterized statement and fails the test unless exactly one row was affected,
        /// using the helper's error text as the failure message.
        /// </summary>
        private static void Execute(string sql, params object[] values)
        {
            var prms = new List<DbParameter>();
            // Parameters are named p0, p1, … after their position, which matches the @p0…
            // placeholders written in the SQL.
            for (int i = 0; i < values.Length; i++)
            {
                // An int value gets an int parameter; any other value goes into a string parameter
                // of size 200.
                DbParameter prm = values[i] is int ? Db.Oper.GetIntDbParameter("p" + i) : Db.Oper.GetStringDbParameter("p" + i, 200);
                prm.Value = values[i];
                prms.Add(prm);
            }
            // An insert that touches no row, or more than one, stops the setup here rather than
            // failing later in a test.
            Assert.That(Db.ParameterExecuteNoQuery(sql, prms, CommandType.Text, out string err), Is.EqualTo(1), err);
        }

        /// <summary>The SMS settings that LoadSmsApiConfig reads: a node and its four children.</summary>
        private static void SmsSettings(int id, string name, string template)
        {
            // The four children point back to the group node through PARENTID, which is how they
            // belong to the group.
            string sql = "insert into SYSDATADICTIONARY(NODEID, NODENAME, NODEVALUE, PARENTID) values(@p0, @p1, @p2, @p3)";
            // The group node has an empty value and parent -1, and its children take the next four
            // ids. For example, 4200 gives children 4201 to 4204.
            Execute(sql, id, name, "", -1);
            // The key is built from the group id, so a received key such as key-4200 shows which
            // group the service read.
            Execute(sql, id + 1, "accessKeyId", "key-" + id, id);
            Execute(sql, id + 2, "accessSecret", "secret", id);
            Execute(sql, id + 3, "SignName", "水务热线", id);
            Execute(sql, id + 4, "TemplateCode", template, id);
        }

        [OneTimeSetUp]
        public void Settings()
        {
            // Each group uses five ids starting at 4200, 4210 and 4220, so the groups never
            // overlap and all of them stay inside the 4200–4299 range that teardown deletes. The
            // distinct template codes let a test tell which group a message used.
            SmsSettings(4200, "工单办理短信服务配置", "SMS_CASE");
            SmsSettings(4210, "事件办理短信服务配置", "SMS_EVENT");
            SmsSettings(4220, "验证码短信服务参数", "SMS_CODE");
            string user = "insert into FLOW_USERS(名称, 工号, PHONE, 状态) values(@p0, @p1, @p2, @p3)";
            // One user has a phone number and one has an empty phone; the login-code tests rely on
            // both.
            Execute(user, "李四", "lisi", "13900000042", "正常");
            Execute(user, "王五", "wangwu", "", "正常");
        }

        [OneTimeTearDown]
        public void RemoveSettings()
        {
            // Deletes by id range and by login, so only what Settings added is removed.
            Db.ExecuteNonQuery("delete from SYSDATADICTIONARY where NODEID between 4200 and 4299");
            Db.ExecuteNonQuery("delete from FLOW_USERS where 工号 in ('lisi', 'wangwu')");
        }

        private static JObject Call(string path)
        {
            // The path already carries its "?" and parameters, so "&f=json" joins the query and
            // asks the interceptor for a JSON answer.
            return JObject.Parse(Site.Get(Service + "/CaseManage/" + path + "&f=json"));
        }

        [Test]
        public void CaseInfoIsSentWithTheCaseTemplateOfTheDataDictionary()
        {
            // The gateway records every request it receives; disposing it at the end of the block
            // stops it before the next test opens its own.
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
            {
                JObject status = Call("SendOutCaseInfo?phoneNumbers=13800000007&caseno=GD-0042&processname=维修流程&nodename=派单&assignor=张三&time=2026-12-13 09:30");
                // In these tests, "0000" is the status when the message was handed to the API.
                Assert.That((string)status["statusCode"], Is.EqualTo("0000"));
                // Single() also proves that exactly one message was sent.
                var sms = gateway.Received.Single();
                // key-4200 shows that the case-handling group was chosen, not the event group or
                // the code group.
                Assert.That(sms["AccessKeyId"], Is.EqualTo("key-4200"));
                Assert.That(sms["PhoneNumbers"], Is.EqualTo("13800000007"));
                Assert.That(sms["SignName"], Is.EqualTo("水务热线"));
                Assert.That(sms["TemplateCode"], Is.EqualTo("SMS_CASE"));
                // TemplateParam is reparsed and written without formatting, so whitespace does not
                // matter. Key order does matter: it must follow the five query values in order.
                Assert.That(JObject.Parse(sms["TemplateParam"]).ToString(Newtonsoft.Json.Formatting.None),
                    Is.EqualTo("{\"caseno\":\"GD-0042\",\"processname\":\"维修流程\",\"nodename\":\"派单\",\"assignor\":\"张三\",\"time\":\"2026-12-13 09:30\"}"));
            }
        }

        [Test]
        public void EventInfoIsSentWithTheEventTemplateAndAFailedSendingIsReported()
        {
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
            {
                JObject status = Call("SendOutEventInfo?phoneNumbers=13800000008&eventcode=SJ-7&eventname=漏水&reportr=赵六&reporttime=2026-12-13");
                Assert.That((string)status["statusCode"], Is.EqualTo("0000"));
                var sms = gateway.Received.Single();
                Assert.That(sms["TemplateCode"], Is.EqualTo("SMS_EVENT"));
                Assert.That((string)JObject.Parse(sms["TemplateParam"])["eventname"], Is.EqualTo("漏水"));

                // "123" is not a valid mobile number. The gateway's refusal code comes back inside
                // errMsg with status "1000".
                status = Call("SendOutEventInfo?phoneNumbers=123&eventcode=SJ-8&eventname=漏水&reportr=赵六&reporttime=2026-12-13");
                Assert.That((string)status["statusCode"], Is.EqualTo("1000"));
                Assert.That((string)status["errMsg"], Is.EqualTo("短信发送失败，状态码 isv.MOBILE_NUMBER_ILLEGAL"));
            }
        }

        [Test]
        public void MissingSmsSettingsAreNamed()
        {
            // Renaming the group node hides it from a lookup by name; the finally block restores
            // the name so later tests still find the event group.
            Db.ExecuteNonQuery("update SYSDATADICTIONARY set NODENAME = '停用' where NODEID = 4210");
            try
            {
                JObject status = Call("SendOutEventInfo?phoneNumbers=13800000008&eventcode=SJ-9&eventname=漏水&reportr=赵六&reporttime=2026-12-13");
                Assert.That((string)status["statusCode"], Is.EqualTo("1001"));
                // The error names the group that was missing.
                Assert.That((string)status["errMsg"], Is.EqualTo("缺少'事件办理短信服务配置'配置"));
            }
            finally
            {
                Db.ExecuteNonQuery("update SYSDATADICTIONARY set NODENAME = '事件办理短信服务配置' where NODEID = 4210");
            }
        }

        [Test]
        public void LoginCodeGoesOnlyToARegisteredPhone()
        {
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
            {
                Assert.That((string)Call("SendSmsVerificationCodeForLogin?phoneNumber=13900000042")["statusCode"], Is.EqualTo("0000"));
                var sms = gateway.Received.Single();
                Assert.That(sms["PhoneNumbers"], Is.EqualTo("13900000042"));
                Assert.That(sms["TemplateCode"], Is.EqualTo("SMS_CODE"));
                JObject code = JObject.Parse(sms["TemplateParam"]);
                // The code is four digits, and the validity period is 5.
                Assert.That((string)code["code"], Does.Match("^[0-9]{4}$"));
                Assert.That((int)code["validityPeriod"], Is.EqualTo(5));

                // This number belongs to no user. The count of 1 checked below proves that nothing
                // was sent for it.
                JObject unknown = Call("SendSmsVerificationCodeForLogin?phoneNumber=13900000043");
                Assert.That((string)unknown["statusCode"], Is.EqualTo("1002"));
                Assert.That((string)unknown["errMsg"], Is.EqualTo("该手机号未注册"));
                Assert.That(gateway.Received.Count, Is.EqualTo(1));
            }
        }

        [Test]
        public void LoginCodeByUserNameGoesToTheUsersPhone()
        {
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
            {
                // By login name the user's phone is read from FLOW_USERS. A user with an empty
                // phone gets 1002, like an unregistered number, and an unknown login gets 1003.
                Assert.That((string)Call("SendSmsVerificationCodeForLoginByUserName?loginName=lisi")["statusCode"], Is.EqualTo("0000"));
                Assert.That(gateway.Received.Single()["PhoneNumbers"], Is.EqualTo("13900000042"));

                JObject noPhone = Call("SendSmsVerificationCodeForLoginByUserName?loginName=wangwu");
                Assert.That((string)noPhone["statusCode"], Is.EqualTo("1002"));
                JObject unknown = Call("SendSmsVerificationCodeForLoginByUserName?loginName=nobody");
                Assert.That((string)unknown["statusCode"], Is.EqualTo("1003"));
                Assert.That((string)unknown["errMsg"], Is.EqualTo("手机号查询失败"));
                Assert.That(gateway.Received.Count, Is.EqualTo(1));
            }
        }

        /// <summary>
        /// The log database sits two folders above the test directory and is opened read-only.
        /// </summary>
        private static readonly string LogDb = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "Log", "CityServerLog.db"));

        [Test]
        public void AnEmptyPhoneNumberIsRefused()
        {
            // Without f the interceptor answers XML, so the reply is checked by substring.
            string xml = Site.Get(Service + "/CaseManage/SendSmsVerificationCodeForLogin?phoneNumber=");
            Assert.That(xml, Does.Contain("<statusCode>1001</statusCode>"));
            Assert.That(xml, Does.Contain("<errMsg>手机号码不能为空</errMsg>"));
        }

        [Test]
        public void TheInterceptorLogsTheInvocationWithItsUrlAndParameters()
        {
            // A fresh GUID is sent as an extra query parameter so that this call's log row can be
            // found among all the others.
            string trace = Guid.NewGuid().ToString("N");
            Site.Get(Service + "/CaseManage/SendSmsVerificationCodeForLoginByUserName?loginName=&trace=" + trace);
            string row = null;
            // Polls up to 50 times at 200 ms, about 10 seconds, because the row may not be written
            // when the reply arrives. Each round opens a new read-only connection.
            for (int i = 0; i < 50 && row == null; i++)
            {
                Thread.Sleep(200);
                using (var db = new SQLiteConnection("Data Source=" + LogDb + ";Read Only=True"))
                using (var command = db.CreateCommand())
                {
                    db.Open();
                    // The four columns are joined with '|' so one scalar can be checked by prefix.
                    // The second LIKE keeps only the row whose description begins with the request
                    // URL text.
                    command.CommandText = "SELECT 操作名 || '|' || 模块名 || '|' || 日志类型 || '|' || 描述 FROM MAIN WHERE 描述 LIKE @trace AND 描述 LIKE '请求网址%'";
                    command.Parameters.AddWithValue("@trace", "%" + trace + "%");
                    row = command.ExecuteScalar() as string;
                }
            }
            Assert.That(row, Is.Not.Null, "no log row of the interceptor");
            // The row holds the operation name, then the module, then the log type.
            Assert.That(row, Does.StartWith("SendSmsVerificationCodeForLoginByUserName|CityServer.AlSMSService|operation|"));
            Assert.That(row, Does.Contain("请求方法：GET"));
            // The parameter list holds the single empty loginName.
            Assert.That(row, Does.Contain("参数：[\"\"]"));
        }

        [Test]
        public void TheInterceptorAnswersJsonWhenTheRequestAsksForIt()
        {
            JObject status = JObject.Parse(Site.Get(Service + "/CaseManage/SendSmsVerificationCodeForLoginByUserName?loginName=&f=json"));
            Assert.That((string)status["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)status["errMsg"], Is.EqualTo("用户名不能为空"));
            // With f=xml the same call answers a Status element instead of JSON.
            Assert.That(Site.Get(Service + "/CaseManage/SendSmsVerificationCodeForLoginByUserName?loginName=&f=xml"), Does.StartWith("<Status"));
        }

        [Test]
        public void SendSmsSendsTheTemplateMessageToTheApiAndReadsItsCode()
        {
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
            {
                // Calls the static sender directly, bypassing the web operation and the data
                // dictionary, so the config is built by hand.
                var config = new SmsApiConfig { AccessKeyId = "key-1", AccessKeySecret = "secret", SignName = "水务", TemplateCode = "SMS_1" };
                Status sent = ShortMessageService.SendSMS(config, new SendSmsRequest { PhoneNumbers = "13800000001", SignName = "水务", TemplateCode = "SMS_1", TemplateParam = "{\"code\":\"4711\"}" });
                Assert.That(sent.statusCode, Is.EqualTo("0000"));
                var received = gateway.Received.Single();
                Assert.That(received["Action"], Is.EqualTo("SendSms"));
                Assert.That(received["AccessKeyId"], Is.EqualTo("key-1"));
                Assert.That(received["PhoneNumbers"], Is.EqualTo("13800000001"));
                Assert.That(received["TemplateParam"], Is.EqualTo("{\"code\":\"4711\"}"));

                // The gateway refuses the number, and its code is returned in errMsg with status
                // "1000".
                Status refused = ShortMessageService.SendSMS(config, new SendSmsRequest { PhoneNumbers = "12345", SignName = "水务", TemplateCode = "SMS_1", TemplateParam = "{}" });
                Assert.That(refused.statusCode, Is.EqualTo("1000"));
                Assert.That(refused.errMsg, Is.EqualTo("状态码 isv.MOBILE_NUMBER_ILLEGAL"));
            }
            // The gateway has been disposed by now, and the same kind of send is expected to
            // answer "1002".
            Status unreachable = ShortMessageService.SendSMS(new SmsApiConfig { AccessKeyId = "k", AccessKeySecret = "s" }, new SendSmsRequest { PhoneNumbers = "13800000001", SignName = "s", TemplateCode = "t", TemplateParam = "{}" });
            Assert.That(unreachable.statusCode, Is.EqualTo("1002"));
        }
    }
}
