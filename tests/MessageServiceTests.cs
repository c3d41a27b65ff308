/*
 * Checks how the message service queues and sends SMS messages. SendMessage, by GET or POST, must
 * write one row per phone number into SMSDATA with state 0. SendMessageJob must pass recent
 * waiting rows to an SmsGateway listening locally on port 8120. It sets state 1 when the gateway
 * acknowledges and 2 when it answers otherwise or cannot be reached. Each test draws fresh random
 * phone numbers and reads SMSDATA through its own connection, so it sees only its own rows.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 214_CityServerMessageService at rest/services/messageservice.svc: messages kept in SMSDATA
    /// (GET and POST SendMessage) and sent by SendMessageJob through the SMS plug (112) to the SMS
    /// web API (the stand-in the tests start on 127.0.0.1:8120, the SmsWebServiceUrl setting).
    /// </summary>
    [TestFixture]
    public class MessageServiceTests
    {
        private const string Service = "/rest/services/messageservice.svc";

        /// <summary>
        /// Shared by all tests; Random is not thread-safe, so every use locks on it.
        /// </summary>
        private static readonly Random random = new Random();

        private static string NewPhone()
        {
            // '139' plus an eight-digit draw gives an eleven-digit number that keys a test's rows
            // by phone alone.
            lock (random) return "139" + random.Next(10000000, 99999999);
        }

        private static SqlConnection Open()
        {
            // Each call opens its own connection, which the caller disposes.
            var conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]);
            conn.Open();
            return conn;
        }

        /// <summary>The phone's rows: content, system, sender, state, platform reply.</summary>
        private static List<string[]> Rows(string phone)
        {
            var rows = new List<string[]>();
            using (var conn = Open())
            using (var comm = conn.CreateCommand())
            {
                // Ordered by ID so rows come back in insert order; the column order fixes the
                // indexes the tests read: 0 content, 3 state, 4 platform reply.
                comm.CommandText = "select 短信内容, 系统名称, 发送人, 发送状态, 短信平台返回结果 from SMSDATA where 电话号码 = @phone order by ID";
                comm.Parameters.AddWithValue("@phone", phone);
                using (var reader = comm.ExecuteReader())
                    while (reader.Read())
                        rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i))).ToArray());
            }
            return rows;
        }

        private static void Insert(string phone, string content, DateTime recorded)
        {
            using (var conn = Open())
            using (var comm = conn.CreateCommand())
            {
                // State 0 is waiting; the recorded time lets the job tests put a row inside or
                // outside the window the job sends from.
                comm.CommandText = "insert into SMSDATA(电话号码, 短信内容, 发送状态, 记录时间) values (@phone, @content, 0, @recorded)";
                comm.Parameters.AddWithValue("@phone", phone);
                comm.Parameters.AddWithValue("@content", content);
                comm.Parameters.AddWithValue("@recorded", recorded);
                comm.ExecuteNonQuery();
            }
        }

        [Test]
        public void SendMessageKeepsOneWaitingRowPerPhoneNumber()
        {
            string a = NewPhone(), b = NewPhone();
            // Two numbers joined by a comma, an empty token, and content escaped for its Chinese
            // text.
            JObject reply = JObject.Parse(Site.Get(Service + "/SendMessage?phoneNumbers=" + a + "," + b + "&systemName=patrol&sender=tom&token=&content=" + Uri.EscapeDataString("管道巡检")));
            Assert.That((bool)reply["success"], Is.True, reply.ToString());
            foreach (string phone in new[] { a, b })
            {
                // Exactly one row per phone; a second row for the same number would fail Single.
                var row = Rows(phone).Single();
                Assert.That(row.Take(4), Is.EqualTo(new[] { "管道巡检", "patrol", "tom", "0" }));
            }
        }

        [Test]
        public void SendMessageWithoutPhoneNumbersAnswersTheFailure()
        {
            // phoneNumbers is missing; the reply must carry success false and a message rather
            // than an error status.
            JObject reply = JObject.Parse(Site.Get(Service + "/SendMessage?systemName=patrol&sender=tom&token=&content=x"));
            Assert.That((bool)reply["success"], Is.False);
            Assert.That((string)reply["msg"], Is.Not.Empty);
        }

        [Test]
        public void SendMessagePostTakesTheContentFromTheBody()
        {
            string phone = NewPhone();
            // With text/plain the value after 'content=' is stored as it stands, spaces included.
            JObject reply = JObject.Parse(Site.Post(Service + "/SendMessage?phoneNumbers=" + phone + "&systemName=case&sender=ann&token=", "content=pipe burst at gate 3", "text/plain"));
            Assert.That((bool)reply["success"], Is.True, reply.ToString());
            Assert.That(Rows(phone).Single().Take(4), Is.EqualTo(new[] { "pipe burst at gate 3", "case", "ann", "0" }));
        }

        [Test]
        public void SendMessagePostDecodesOnlyAFormBody()
        {
            string form = NewPhone(), text = NewPhone();
            // The form body is percent-escaped and must come back decoded, while the text body
            // keeps '+' and '%' as written; form decoding would turn that '+' into a space.
            Site.Post(Service + "/SendMessage?phoneNumbers=" + form + "&systemName=case&sender=ann&token=", "content=" + Uri.EscapeDataString("停水 50%+1"), "application/x-www-form-urlencoded");
            Site.Post(Service + "/SendMessage?phoneNumbers=" + text + "&systemName=case&sender=ann&token=", "content=1+1 = 2, 50%", "text/plain");
            Assert.That(Rows(form).Single()[0], Is.EqualTo("停水 50%+1"));
            Assert.That(Rows(text).Single()[0], Is.EqualTo("1+1 = 2, 50%"));
        }

        [Test]
        public void SendMessageJobSendsTheRecentWaitingRowsAndMarksThemSent()
        {
            string phone = NewPhone(), old = NewPhone();
            Insert(phone, "停水通知", DateTime.Now);
            // Two hours old, outside the window the job sends from.
            Insert(old, "过期通知", DateTime.Now.AddHours(-2));
            // Answers the gateway's send path with the acknowledgment text; the gateway keeps each
            // call's phone and content in Received.
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/").Route("/Service.asmx/SendMessge", (c, p, b) => "提交成功"))
            {
                JObject reply = JObject.Parse(Site.Get(Service + "/SendMessageJob"));
                Assert.That((bool)reply["success"], Is.True, reply.ToString());
                var received = gateway.Received.Where(r => r["phone"] == phone).Single();
                // The job appends the bracketed signature to the stored content.
                Assert.That(received["content"], Is.EqualTo("停水通知【示例公司】"));
                Assert.That(gateway.Received.Any(r => r["phone"] == old), Is.False, "a row older than InvalidTime was sent");
            }
            // Read after the gateway is disposed and the job has answered: the recent row is 1,
            // the old row still 0.
            Assert.That(Rows(phone).Single()[3], Is.EqualTo("1"));
            Assert.That(Rows(old).Single()[3], Is.EqualTo("0"));
        }

        [Test]
        public void SendMessageJobMarksARowFailedWhenTheGatewayDoesNotAcknowledgeIt()
        {
            string phone = NewPhone();
            Insert(phone, "未受理", DateTime.Now);
            // Any answer other than the acknowledgment marks the row 2.
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/").Route("/Service.asmx/SendMessge", (c, p, b) => "余额不足"))
                Site.Get(Service + "/SendMessageJob");
            Assert.That(Rows(phone).Single()[3], Is.EqualTo("2"));
        }

        [Test]
        public void SendMessageJobMarksARowFailedWhenTheApiCannotBeReached()
        {
            string phone = NewPhone();
            Insert(phone, "unreachable", DateTime.Now);
            // Nothing listens on the gateway's port here, so the send fails; the job still answers
            // success and stores the failure text in the reply column.
            JObject reply = JObject.Parse(Site.Get(Service + "/SendMessageJob"));
            Assert.That((bool)reply["success"], Is.True, reply.ToString());
            var row = Rows(phone).Single();
            Assert.That(row[3], Is.EqualTo("2"));
            Assert.That(row[4], Is.Not.Empty);
        }
    }
}
