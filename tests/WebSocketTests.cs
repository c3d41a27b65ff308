/*
 * Exercises the notice and online-state calls through the test site and judges each answer by its
 * statusCode, with "0000" taken as accepted and "0001" as refused. Each notice test picks a random
 * six-digit user ID, so leftover notices from earlier runs are unlikely to match it. A notice is
 * recorded, read from the unread and all-notice lists, and then marked read. The patroller test
 * seeds a PATROLMAN row and reads back the column the call writes. The tip test switches a
 * SYSDATADICTIONARY node on and off around the call.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 086_CityServerWebSocket at rest/services/websocket.svc: the system notices of CIV_系统通知记录表 (recorded, listed,
    /// marked read) and a patroller's online state.
    /// </summary>
    [TestFixture]
    public class WebSocketTests
    {
        /// <summary>
        /// Some calls add a WebSocket/ segment after this prefix and others, such as
        /// GetUnreadNotice and UpdateNoticeState, do not, so the prefix itself must stay without
        /// it.
        /// </summary>
        private const string Service = "/rest/services/websocket.svc/";

        [Test]
        public void ANoticeIsRecordedListedUnreadAndMarkedRead()
        {
            // Next's upper bound is exclusive, so IDs run from 900000 to 999998. The same value is
            // sent as receiver and later as uid, and it is put into the content so each run's
            // notice is distinct.
            string user = new Random().Next(900000, 999999).ToString();
            JObject recorded = JObject.Parse(Site.Post(Service + "WebSocket/RecordSysNofication",
                JsonConvert.SerializeObject(new { msgType = "工单", msgContent = "新工单" + user, receiver = user })));
            Assert.That((string)recorded["statusCode"], Is.EqualTo("0000"), recorded.ToString());
            // The recorded notice's ID comes back in info as a string, and it is the msgId the
            // lists must report.
            string id = (string)recorded["info"];
            JArray unread = JArray.Parse(Site.Get(Service + "GetUnreadNotice?uid=" + user + "&onlySelf=1"));
            // Comparing against a one-element array proves the receiver has exactly this one
            // unread notice, so a reused ID that still has unread notices fails here.
            Assert.That(unread.Select(n => (string)n["msgId"]), Is.EqualTo(new[] { id }));
            Assert.That((string)unread[0]["senderName"], Is.EqualTo("system"));

            // Marking read is checked three ways: the call answers 0000, the unread list becomes
            // empty, and the all-notice list still holds the notice with isReaded 1. Single throws
            // if the user has any other notice.
            Assert.That((string)JObject.Parse(Site.Get(Service + "UpdateNoticeState?uid=" + user + "&noticeIds=" + id))["statusCode"], Is.EqualTo("0000"));
            Assert.That(JArray.Parse(Site.Get(Service + "GetUnreadNotice?uid=" + user + "&onlySelf=1")), Is.Empty);
            Assert.That((int)JArray.Parse(Site.Get(Service + "GetAllNotice?uid=" + user + "&onlySelf=1")).Single()["isReaded"], Is.EqualTo(1));

            // Refused: a notice to no one, ids that are no numbers.
            Assert.That((string)JObject.Parse(Site.Post(Service + "WebSocket/RecordSysNofication", JsonConvert.SerializeObject(new { msgContent = "x" })))["statusCode"], Is.EqualTo("0001"));
            // A semicolon-separated ID list is refused as a whole with 0001.
            Assert.That((string)JObject.Parse(Site.Get(Service + "UpdateNoticeState?uid=" + user + "&noticeIds=1;2"))["statusCode"], Is.EqualTo("0001"));
        }

        [Test]
        public void AUserMarksOnlyHisOwnNoticesRead()
        {
            // other is user plus one, at most 999999, so both IDs stay six digits; the notice is
            // addressed to other only.
            string user = new Random().Next(900000, 999999).ToString(), other = (int.Parse(user) + 1).ToString();
            string id = (string)JObject.Parse(Site.Post(Service + "WebSocket/RecordSysNofication",
                JsonConvert.SerializeObject(new { msgType = "工单", msgContent = "新工单" + other, receiver = other })))["info"];
            // Marking another user's notice still answers 0000, so only the next line shows that
            // nothing changed: other's unread list still holds exactly that notice.
            Assert.That((string)JObject.Parse(Site.Get(Service + "UpdateNoticeState?uid=" + user + "&noticeIds=" + id))["statusCode"], Is.EqualTo("0000"));
            Assert.That(JArray.Parse(Site.Get(Service + "GetUnreadNotice?uid=" + other + "&onlySelf=1")).Select(n => (string)n["msgId"]), Is.EqualTo(new[] { id }));
        }

        [Test]
        public void APatrollersOnlineStateIsSet()
        {
            int user = new Random().Next(900000, 999999);
            // The row must exist before the call, and it starts at STATE 0 so that reading back 1
            // shows the call wrote it.
            Execute("insert into PATROLMAN (USERID, STATE) values (@p0, 0)", user);
            Assert.That((string)JObject.Parse(Site.Get(Service + "WebSocket/UpdateUserState?uid=" + user + "&isOnline=1"))["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToInt32(Scalar("select STATE from PATROLMAN where USERID = @p0", user)), Is.EqualTo(1));
            // An isOnline value outside the accepted ones, here 2, is refused with 0001.
            Assert.That((string)JObject.Parse(Site.Get(Service + "WebSocket/UpdateUserState?uid=" + user + "&isOnline=2"))["statusCode"], Is.EqualTo("0001"));
        }

        [Test]
        public void TheNewMessageTipFollowsTheDictionary()
        {
            // The parent node is inserted only when none exists, so repeated runs keep a single
            // 通用配置 node.
            Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) SELECT N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'开启推送'");
            // With no 开启推送 node, the call's plain body is the text false.
            Assert.That(Site.Get(Service + "WebSocket/IsAbleNewMessageTip"), Is.EqualTo("false"));
            // The child takes 通用配置's NODEID as PARENTID and holds 是, which turns the answer to
            // true.
            Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) SELECT N'开启推送', N'是', NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            try
            {
                Assert.That(Site.Get(Service + "WebSocket/IsAbleNewMessageTip"), Is.EqualTo("true"));
            }
            finally
            {
                // The node is removed in finally even when the assertion fails, so later tests and
                // runs see the tip off again.
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'开启推送'");
            }
        }
    }
}
