using System;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 316 VelroMex's mobile business services (VelroMex/ThreePartREST.svc, VelroMex.Code.Common/*.svc): the chat room's
    /// messages and live video records. Each test uses names and user IDs of its own.
    /// </summary>
    [TestFixture]
    public class VelroMexTests
    {
        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(path));
        }

        private static string Value(XElement answer, string name)
        {
            foreach (XElement e in answer.Descendants())
                if (e.Name.LocalName == name) return e.Value;
            return null;
        }

        [Test]
        public void ChatMessagesAreKeptAndPagedByRoom()
        {
            const string room = "/VelroMex/ThreePartREST.svc/WebSocket/";
            Assert.That(Get(room + "CreateMsgTable").Value, Is.EqualTo("OK"));
            string key = "room" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.That(Get(room + "RecordChatMsg?msg=first&sender=alice&receiver=" + key).Value, Is.EqualTo("OK"));
            Assert.That(Get(room + "RecordChatMsg?msg=second&sender=bob&receiver=" + key).Value, Is.EqualTo("OK"));

            XElement page = Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=&pageSize=1");
            Assert.That(Value(page, "ResultCode"), Is.EqualTo("200"));
            Assert.That(Value(page, "Msg"), Is.EqualTo("second"));
            string id = Value(page, "ID");
            XElement before = Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=" + id + "&pageSize=10");
            Assert.That(Value(before, "Msg"), Is.EqualTo("first"));

            Assert.That(Value(Get(room + "GetHistoryRoomChatMsg?key=" + key + "&msgId=x&pageSize=10"), "ResultMessage"), Is.EqualTo("参数错误"));
            Assert.That(Get(room + "RecordChatMsg?msg=&sender=alice&receiver=" + key).Value, Does.Contain("不能为空"));
            Assert.That(Get(room + "RecordUserOffLineTime?datetime=2024-01-02%2003:04:05&username=alice" + key).Value, Is.EqualTo("OK"));
            Assert.That(Get(room + "RecordUserOffLineTime?datetime=never&username=alice" + key).Value, Does.Contain("不正确"));
        }

        [Test]
        public void LiveVideoStartsListsAndStops()
        {
            WorkflowData.Execute("DELETE FROM LIVE_RECORD WHERE 用户ID = 31601");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 31601");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (31601, N'直播员')");
            const string live = "/VelroMex.Code.Common/LiveREST.svc/";
            XElement started = Get(live + "StartLive?userId=31601&streamName=&position=30.1,120.2&preImgUrl=a.png");
            Assert.That(Value(started, "ResultCode"), Is.EqualTo("200"));
            Assert.That(Value(started, "streamName"), Is.EqualTo("stream41601"));
            Assert.That(Get(live + "GetIsLiveList").ToString(), Does.Contain("直播员"));

            Assert.That(Value(Get(live + "StopLive?userId=31601"), "ResultCode"), Is.EqualTo("200"));
            Assert.That(Get(live + "GetIsLiveList").ToString(), Does.Not.Contain("直播员"));
            // A user ID that is not a number is refused before the job.
            Assert.That((int)Site.Send("GET", live + "StartLive?userId=abc&streamName=&position=&preImgUrl=").StatusCode, Is.GreaterThanOrEqualTo(400));
        }
    }
}
