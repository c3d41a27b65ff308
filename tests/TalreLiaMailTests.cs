/*
 * Drives the mail REST service with plain query strings or form posts and reduces each XML answer
 * to an IsSuccess|Msg pair through Result. Helpers build the template calls, read one template
 * back from the list, and count outbox rows written by the database-backed gateway. SmsGateway
 * listeners record what the HTTP gateways receive, so a test checks both the answer and what
 * actually went out. The template test edits the shared template file and the user tests insert
 * water users, and each puts things back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CityInterface.Stubs;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 312 TalreLia's mail (SMS) service (Services/TalreLia/REST/MailREST.svc): the SMS templates kept in
    /// ConfCenter/CityInterface/conf/TalreLia/MailTemplates.xml; messages sent through a project's gateway (NORTARIX: the
    /// procedure ywdx of its database; BELLELOR: the SMS web service, the HTTP stand-in's /sms.asmx route through the
    /// defaultProxy on 127.0.0.1:8121; SOLDANIA: its mail service; EVLENOR, YCGS, SYGS, SZGS: the SMS web service at the
    /// address of their conf/TalreLia files, the stand-in on 127.0.0.1:8120); messages to water users found by their numbers, and the users' notice to the customer
    /// service system's bulletins.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TalreLiaMailTests
    {
        private const string Svc = "/Services/TalreLia/REST/MailREST.svc/";
        /// <summary>
        /// Resolved two levels above the test directory to the template file the service edits; the
        /// template test reads it whole before changing anything.
        /// </summary>
        private static readonly string Templates = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")),
            "ConfCenter", "CityInterface", "conf", "TalreLia", "MailTemplates.xml");

        private static string Q(string value)
        {
            // Escaping keeps Chinese text, spaces and angle brackets intact in the query, so a
            // text such as 312 <抢修> reaches the gateway unchanged.
            return Uri.EscapeDataString(value);
        }

        /// <summary>IsSuccess and Msg of an answer.</summary>
        private static string Result(string xml)
        {
            // Matching on local names ignores the answer's namespace; First throws when an element
            // is missing, failing the test, and an empty Msg yields a pair such as true|.
            XElement root = XDocument.Parse(xml).Root;
            return root.Elements().First(e => e.Name.LocalName == "IsSuccess").Value + "|" + root.Elements().First(e => e.Name.LocalName == "Msg").Value;
        }

        private static string Template(string title, string content, string oper)
        {
            return Result(Site.Get(Svc + "MailTemplateOper?Title=" + Q(title) + "&Content=" + Q(content) + "&OperType=" + oper));
        }

        private static string ContentOf(string title)
        {
            // SingleOrDefault gives null once the title is gone, which the delete check relies on,
            // and throws if two templates share a title.
            return XDocument.Parse(Site.Get(Svc + "GetMailTemplates")).Descendants().Where(e => e.Name.LocalName == "MailTemplate")
                .Where(t => t.Elements().First(e => e.Name.LocalName == "title").Value == title)
                .Select(t => t.Elements().First(e => e.Name.LocalName == "content").Value).SingleOrDefault();
        }

        private static long Outbox(string number, string text)
        {
            // COUNT(*) comes back as an object and is converted so the counts of several numbers
            // can be added.
            return Convert.ToInt64(WorkflowData.Scalar("SELECT COUNT(*) FROM SmsOutbox WHERE sjh = @p0 AND dxnr = @p1", number, text));
        }

        [Test]
        public void TemplatesAreAddedChangedAndDeletedOnceEachByTitle()
        {
            // The file's text is restored in finally, so a failed assertion still leaves the
            // template file as it was.
            string saved = File.ReadAllText(Templates);
            try
            {
                Assert.That(Template("312检修通知", "明日检修", "add"), Is.EqualTo("true|"));
                // A second add under an existing title is refused, and the read below shows the
                // first content was kept.
                Assert.That(Template("312检修通知", "重复", "add"), Is.EqualTo("false|已有同名模板，请修改名称后重试"));
                Assert.That(ContentOf("312检修通知"), Is.EqualTo("明日检修"));
                Assert.That(Template("312检修通知", "后日检修", "edit"), Is.EqualTo("true|"));
                Assert.That(ContentOf("312检修通知"), Is.EqualTo("后日检修"));
                Assert.That(Template("312检修通知", "", "delete"), Is.EqualTo("true|"));
                Assert.That(ContentOf("312检修通知"), Is.Null);
                Assert.That(Template("312检修通知", "x", "edit"), Is.EqualTo("false|没有对应模板，请刷新页面后重试"));
                // An OperType the service does not know fails with an empty message.
                Assert.That(Template("312检修通知", "x", "copy"), Is.EqualTo("false|"));
            }
            finally
            {
                File.WriteAllText(Templates, saved);
            }
        }

        [Test]
        public void MessagesGoThroughTheProjectsGatewayAndAreRefusedWithoutNumbersOrGateway()
        {
            // This project sends through its database, so success reports the number of messages
            // and each number gets its own outbox row.
            Assert.That(Result(Site.Get(Svc + "SendMail?ProjectName=NORTARIX&PhoneNumbers=13931200001,13931200002&MailText=" + Q("312停水"))),
                Is.EqualTo("true|成功发送2条短信;"));
            Assert.That(Outbox("13931200001", "312停水") + Outbox("13931200002", "312停水"), Is.EqualTo(2));

            // This listener is reached through the proxy, not by address, and takes the
            // credentials the project's gateway is expected to send.
            using (var gateway = new SmsGateway("http://*:8121/").PostSms("SMS_USER_PLACEHOLDER", "SMS_PASSWORD_PLACEHOLDER"))
            {
                // Sent as a form post so the text with a space and angle brackets arrives in the
                // body; the listener must record exactly that text.
                Assert.That(Result(Site.Post(Svc + "SendMail", "ProjectName=BELLELOR&PhoneNumbers=13931200003&MailText=" + Q("312 <抢修>"), "application/x-www-form-urlencoded")),
                    Is.EqualTo("true|"));
                Assert.That(gateway.PostSmsReceived.Select(m => m.Key + ":" + m.Value), Is.EqualTo(new[] { "13931200003:312 <抢修>" }));
                // One malformed number makes the whole answer false and names that number.
                Assert.That(Result(Site.Get(Svc + "SendMail?ProjectName=BELLELOR&PhoneNumbers=13931200003,0571&MailText=x")), Is.EqualTo("false|号码错误: 0571"));
            }
            Assert.That(Result(Site.Get(Svc + "SendMail?ProjectName=NORTARIX&PhoneNumbers=&MailText=x")), Is.EqualTo("false|参数无效"));
            // An unknown project is checked on the raw answer, not through Result.
            Assert.That(Site.Get(Svc + "SendMail?ProjectName=NOSUCH&PhoneNumbers=13931200001&MailText=x"), Does.Contain("没有NOSUCH对应的短信接口"));
        }

        [Test]
        public void OtherProjectsSendThroughTheirServicesAndWrongNumbersAreRefused()
        {
            // Only the numbers change between the two sends of this project, so they are appended
            // per call.
            string soldania = Svc + "SendMail?ProjectName=SOLDANIA&MailText=" + Q("312通知") + "&PhoneNumbers=";
            // One listener serves both the SMS route and the project's note path; PostSms and
            // SendNote each return the listener, so both are set up in one chain.
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/").PostSms("u", "p").SendNote("/SOLDANIA/MailService.asmx"))
            {
                // Three numbers give one submitted and one failed, so the repeated number is sent
                // once and the malformed one is counted as failed.
                Assert.That(Result(Site.Get(soldania + "13931200021,0571,13931200021")), Is.EqualTo("true|提交成功：1条，失败：1条"));
                Assert.That(gateway.SendNotes.Select(m => m.Key + ":" + m.Value), Is.EqualTo(new[] { "13931200021:312通知" }));

                foreach (string project in new[] { "EVLENOR", "YCGS" })
                {
                    Assert.That(Result(Site.Get(Svc + "SendMail?ProjectName=" + project + "&PhoneNumbers=13931200022,13931200023&MailText=" + project)), Is.EqualTo("true|"));
                    Assert.That(Result(Site.Get(Svc + "SendMail?ProjectName=" + project + "&PhoneNumbers=13931200022,0571&MailText=x")), Is.EqualTo("false|号码错误: 0571"));
                }
                // Only the valid sends reach the gateway, in call order; the refused calls add
                // nothing.
                Assert.That(gateway.PostSmsReceived.Select(m => m.Key + ":" + m.Value),
                    Is.EqualTo(new[] { "13931200022:EVLENOR", "13931200023:EVLENOR", "13931200022:YCGS", "13931200023:YCGS" }));
            }
            // Once the listener is gone, the same send fails.
            Assert.That(Result(Site.Get(soldania + "13931200021")), Does.StartWith("false|"));
        }

        [Test]
        public void ProjectsThatNameTheUsersSendTheirNamesAndNumbersWithoutNamesAreRefused()
        {
            // Users with phones, sent to by id; their names must reach the gateway along with
            // their numbers.
            WorkflowData.Execute("INSERT INTO WaterUserInfo (用户号, 用户名, 移动电话, 用户地址) VALUES ('312U4', '312赵六', '13931200014', '312二路1号'), ('312U5', '312钱七', '13931200015', '312二路2号')");
            try
            {
                using (var gateway = new SmsGateway("http://127.0.0.1:8120/").PostSms("u", "p"))
                {
                    foreach (string project in new[] { "SYGS", "SZGS" })
                    {
                        Assert.That(Result(Site.Get(Svc + "SendMailToUser?ProjectName=" + project + "&UserIds=312U4,312U5&MailText=" + project + "&AuxTableName=&LayerName=")), Is.EqualTo("true|"));
                        // These projects refuse a plain number send because no names come with the
                        // numbers.
                        Assert.That(Result(Site.Get(Svc + "SendMail?ProjectName=" + project + "&PhoneNumbers=13931200014,13931200015&MailText=x")), Is.EqualTo("false|姓名与号码个数不符"));
                    }
                    // Both projects send to both users, and only the membership is checked, not
                    // the order.
                    Assert.That(gateway.PostSmsReceived.Select(m => m.Key + ":" + m.Value), Is.EquivalentTo(new[] { "13931200014:SYGS", "13931200015:SYGS", "13931200014:SZGS", "13931200015:SZGS" }));
                    // Names are recorded for each send, so each user appears once per project and
                    // Distinct reduces them to one pair each.
                    Assert.That(gateway.PostSmsNames.Select(m => m.Key + ":" + m.Value).Distinct(), Is.EquivalentTo(new[] { "13931200014:312赵六", "13931200015:312钱七" }));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM WaterUserInfo WHERE 用户号 IN ('312U4', '312U5')");
            }
        }

        [Test]
        public void UsersAreTextedAndNoticedByTheirNumbersAndThoseWithoutAPhoneAreRefused()
        {
            // The third user has an empty phone, to show that users without a number are skipped
            // or refused.
            WorkflowData.Execute("INSERT INTO WaterUserInfo (用户号, 用户名, 移动电话, 用户地址) VALUES ('312U1', '312张三', '13931200011', '312一路1号'), ('312U2', '312李四', '13931200012', '312一路2号'), ('312U3', '312王五', '', '312一路3号')");
            try
            {
                // Two ids, of which only one has a phone, give exactly one message.
                Assert.That(Result(Site.Get(Svc + "SendMailToUser?ProjectName=NORTARIX&UserIds=312U1,312U3&MailText=" + Q("312欠费") + "&AuxTableName=&LayerName=")),
                    Is.EqualTo("true|成功发送1条短信;"));
                Assert.That(Outbox("13931200011", "312欠费"), Is.EqualTo(1));
                Assert.That(Result(Site.Get(Svc + "SendMailToUser?ProjectName=NORTARIX&UserIds=312U3&MailText=x&AuxTableName=&LayerName=")),
                    Is.EqualTo("false|没有查询到相应电话号码,请检查数据库"));

                Assert.That(Result(Site.Post(Svc + "phoneNotice", "UserIds=312U1,312U2&NoticeType=" + Q("312停水公告"), "application/x-www-form-urlencoded")), Does.StartWith("true|"));
                // The bulletin's content joins each user's id, name, phone and address with commas
                // and separates users by a semicolon and a line break tag.
                Assert.That(WorkflowData.Scalar("SELECT CONTENT FROM bd_bulletin WHERE TITLE = @p0 AND BULLETINTYPE = 'GIS'", "312停水公告"),
                    Is.EqualTo("312U1,312张三,13931200011,312一路1号;</br>312U2,312李四,13931200012,312一路2号"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM WaterUserInfo WHERE 用户号 IN ('312U1', '312U2', '312U3')");
            }
        }
    }
}
