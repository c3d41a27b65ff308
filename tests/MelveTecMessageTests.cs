/*
 * Signs a user in through the logon page and drives the message pages with a Browser that keeps
 * cookies, checking both the visible text and the MESSAGETBL rows. Before each test,
 * PutUsersAndMessages deletes every row of users 3501 and 3502, recreates both users with one
 * password hash, and inserts one message in each direction, so every test starts from the same two
 * messages. Pages are compared through Text, and forms are posted back with their hidden fields.
 * Each later step must use the page that the previous request returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 197's message pages (MelveTec/Modules/Message/*.aspx, on the DevExpress controls' stand-in) for a user signed in
    /// through 199's sign-in page (MelveTec/UI/Logon.aspx): the messages received and sent (MessageManage), a talk with one
    /// user (MessageShow), a message to users or roles (MessageGroup); the inner messages are MESSAGETBL's.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MelveTecMessageTests
    {
        /// <summary>
        /// MESSAGETBL stores these ids as strings, so its queries use '3501' and '3502', while the
        /// user tables take the numbers.
        /// </summary>
        private const int Me = 3501, Other = 3502;
        private const string Pages = "/MelveTec/Modules/Message/";

        /// <summary>A browser: the session's and the sign-in's cookies kept, a page's form posted back.</summary>
        internal sealed class Browser
        {
            /// <summary>
            /// Each Browser has its own container, so two instances are two separate sessions.
            /// </summary>
            private readonly CookieContainer cookies = new CookieContainer();

            /// <summary>
            /// Sends a GET, or a UTF-8 form POST when a body is given, carrying the session's
            /// cookies.
            /// </summary>
            public string Send(string path, string body = null)
            {
                var request = (HttpWebRequest)WebRequest.Create(Site.Root + path);
                request.CookieContainer = cookies;
                if (body != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    using (var stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
                }
                HttpWebResponse response;
                // An error status still returns its page, because the WebException's response is
                // read; only exceptions without a response propagate.
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
                // The response is disposed once Site.Read has taken its body.
                using (response) return Site.Read(response);
            }

            /// <summary>
            /// No __EVENTTARGET is set: the button is one of the fields, so the page sees a plain
            /// submit of that button.
            /// </summary>
            public string PostBack(string path, string page, IDictionary<string, string> fields)
            {
                var form = Regex.Matches(page, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"").Cast<Match>()
                    .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
                foreach (var f in fields) form[f.Key] = f.Value;
                return Send(path, string.Join("&", form.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value))));
            }

            /// <summary>
            /// Loads the logon page for its hidden fields, then posts the name, the password and
            /// the button; the returned page shows whether sign-in succeeded.
            /// </summary>
            public string SignIn(string name, string password)
            {
                string page = Send("/MelveTec/UI/Logon.aspx");
                return PostBack("/MelveTec/UI/Logon.aspx", page, new Dictionary<string, string> { { "LoginName", name }, { "Password", password }, { "LoginButton", "登录" } });
            }
        }

        /// <summary>
        /// Replaces tags with spaces, decodes entities, turns non-breaking spaces into spaces and
        /// collapses runs of whitespace, so
        /// "&lt;td&gt;a&lt;/td&gt;&lt;td&gt;&amp;nbsp;b&lt;/td&gt;" becomes " a b ".
        /// </summary>
        private static string Text(string html)
        {
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")).Replace('\u00a0', ' '), "\\s+", " ");
        }

        /// <summary>
        /// Counts messages with exactly this sender, receiver and text, which shows whether a page
        /// wrote, deleted or left a row.
        /// </summary>
        private static long Messages(string from, string to, string text)
        {
            return Convert.ToInt64(WorkflowData.Scalar("SELECT COUNT(*) FROM MESSAGETBL WHERE SEND = @p0 AND RECEIVE = @p1 AND MESSAGE = @p2", from, to, text));
        }

        [SetUp]
        public void PutUsersAndMessages()
        {
            // Clears both users' messages in either direction before the users are recreated.
            WorkflowData.Execute("DELETE FROM MESSAGETBL WHERE SEND IN ('3501', '3502') OR RECEIVE IN ('3501', '3502')");
            WorkflowData.Execute("DELETE FROM USERLOGINFO WHERE USERID IN (@p0, @p1)", Me, Other);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", Me, Other);
            // Both users get the hash of the same password; sign-in posts the plain text.
            string password = ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash("msg-pw");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, INDEXORDER) VALUES (@p0, N'消息甲', 'msgtest.a', @p1, 1)", Me, password);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, INDEXORDER) VALUES (@p0, N'消息乙', 'msgtest.b', @p1, 2)", Other, password);
            // Message 350101 goes from Other to Me with ZT '1', and 350102 goes back with ZT '0'.
            WorkflowData.Execute("INSERT INTO MESSAGETBL (ID, SEND, RECEIVE, MESSAGE, COMEFROM, COMETIME, ZT, MSGTYPE, SENDHIS, RECEIVEHIS) VALUES (350101, '3502', '3501', N'管道巡查通知', N'消息乙', '2026-01-02 10:00:00', '1', 'NORMAL', '0', '0')");
            WorkflowData.Execute("INSERT INTO MESSAGETBL (ID, SEND, RECEIVE, MESSAGE, COMEFROM, COMETIME, ZT, MSGTYPE, SENDHIS, RECEIVEHIS) VALUES (350102, '3501', '3502', N'已收到', N'消息甲', '2026-01-02 11:00:00', '0', 'NORMAL', '0', '0')");
        }

        [Test]
        public void TheMessagesReceivedAndSentAreListedAndOneIsDeleted()
        {
            var browser = new Browser();
            StringAssert.Contains("用户名和密码不匹配", Text(browser.SignIn("msgtest.a", "wrong")));
            // After the failed sign-in, the manage page answers with a format error text instead
            // of the lists.
            StringAssert.Contains("Input string was not in a correct format", browser.Send(Pages + "MessageManage.aspx"));

            StringAssert.Contains("登录成功", Text(browser.SignIn("msgtest.a", "msg-pw")));
            string page = browser.Send(Pages + "MessageManage.aspx");
            string text = Text(page);
            // Times are shown as month/day/year with a 24-hour clock.
            StringAssert.Contains("收到的消息 发送者 时间 内容 消息乙 01/02/2026 10:00:00 管道巡查通知", text);
            StringAssert.Contains("发出的消息 接收者 时间 内容 消息乙 01/02/2026 11:00:00 已收到", text);

            // Takes the first checkbox of the grid, which belongs to the received message.
            string box = Regex.Match(page, "name=\"(DataGrid1\\$[^\"]*ChbSelect)\"").Groups[1].Value;
            string button = Regex.Match(page, "name=\"(btnDeleteRead)\"").Groups[1].Value;
            // Ticks that box and posts the delete button; only the received message disappears.
            string after = Text(browser.PostBack(Pages + "MessageManage.aspx", page, new Dictionary<string, string> { { box, "on" }, { button, "删除" } }));
            StringAssert.DoesNotContain("管道巡查通知", after);
            StringAssert.Contains("已收到", after);
            Assert.That(Messages("3502", "3501", "管道巡查通知"), Is.EqualTo(0));
            Assert.That(Messages("3501", "3502", "已收到"), Is.EqualTo(1));
        }

        [Test]
        public void AMessageIsSentToAUserWithTheTalkShown()
        {
            var browser = new Browser();
            browser.SignIn("msgtest.a", "msg-pw");
            // The recipient's id and name travel in the query string; the name is escaped because
            // it is not ASCII.
            string path = Pages + "MessageShow.aspx?SendToID=3502&SendToName=" + Uri.EscapeDataString("消息乙");
            string page = browser.Send(path);
            StringAssert.Contains("发送给“消息乙”", Text(page));
            // The talk includes the earlier message sent to that user.
            StringAssert.Contains("已收到", Text(page));

            // Posting the text and the send button writes one row, and the returned page shows the
            // new message.
            string sent = browser.PostBack(path, page, new Dictionary<string, string> { { "Send_Meno", "请核对阀门" }, { "Send", "发送" } });
            Assert.That(Messages("3501", "3502", "请核对阀门"), Is.EqualTo(1));
            StringAssert.Contains("请核对阀门", Text(sent));
            // An empty text is refused with a prompt, posted from the page that was just returned.
            StringAssert.Contains("请填写消息内容。", Text(browser.PostBack(path, sent, new Dictionary<string, string> { { "Send_Meno", "" }, { "Send", "发送" } })));
        }

        [Test]
        public void AMessageIsSentToTheUsersPickedAndRefusedWithoutASession()
        {
            string path = Pages + "MessageGroup.aspx?SendType=user&SendToID=3502&SendToName=" + Uri.EscapeDataString("消息乙");
            var browser = new Browser();
            // A fresh browser without SendType gets a page that names the missing parameter.
            StringAssert.Contains("SendType", new Browser().Send(Pages + "MessageGroup.aspx"));
            string page = browser.Send(path);
            StringAssert.Contains("value=\"消息乙\"", page);
            // Without a sign-in the page still loads, but posting is refused with the
            // session-ended message and nothing is written.
            StringAssert.Contains("抱歉，会话已终止，请重新登录", browser.PostBack(path, page, new Dictionary<string, string> { { "txtMessage", "明天停水" }, { "butSend", "发送" } }));
            Assert.That(Messages("3501", "3502", "明天停水"), Is.EqualTo(0));

            browser.SignIn("msgtest.a", "msg-pw");
            page = browser.Send(path);
            // Once signed in, sending answers with a script that closes the window.
            StringAssert.Contains("window.close()", browser.PostBack(path, page, new Dictionary<string, string> { { "txtMessage", "明天停水" }, { "butSend", "发送" } }));
            Assert.That(Messages("3501", "3502", "明天停水"), Is.EqualTo(1));
        }

        [Test]
        public void TheHistoryIsClearedBeforeAnyUserIsPicked()
        {
            // No SendToID is given, so no user is picked.
            string path = Pages + "MessageGroup.aspx?SendType=user";
            var browser = new Browser();
            browser.SignIn("msgtest.a", "msg-pw");
            string page = browser.Send(path);
            string cleared = browser.PostBack(path, page, new Dictionary<string, string> { { "butClear", "清除历史" } });
            // Clearing the history returns the form again without a format error.
            StringAssert.DoesNotContain("Input string was not in a correct format", cleared);
            StringAssert.Contains("name=\"txtMessage\"", cleared);
        }
    }
}
