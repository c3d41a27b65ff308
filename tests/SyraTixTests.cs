using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The mobile settings (nodes under 手持参数配置 in SYSDATADICTIONARY) that 315 and 317 read through
    /// 317's dictionary cache, which loads them once: every fixture that uses them puts them in first.
    /// </summary>
    public static class MobileSettings
    {
        public const string AppKey = "jpush-app", MasterSecret = "jpush-secret";

        public static void Ensure()
        {
            if (Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODEID = 9800")) > 0)
                return;
            string sql = "INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (@p0, @p1, @p2, @p3)";
            WorkflowData.Execute(sql, 9800, -1, "手持参数配置", "");
            WorkflowData.Execute(sql, 9801, 9800, "EnableJPush", "1");
            WorkflowData.Execute(sql, 9802, 9800, "JPushAPPKEY", AppKey);
            WorkflowData.Execute(sql, 9803, 9800, "JPushMasterSecret", MasterSecret);
            WorkflowData.Execute(sql, 9804, 9800, "GpsInterval", "30");
        }
    }

    /// <summary>
    /// 315's mobile base service at SyraTix.Code.Common/BaseREST.svc (answers in JSON with f=json):
    /// a patrol man 巡检张 (mb.zhang, 9801) of the department 巡检部 with the 手持系统 role 巡检员, and a
    /// web user 王五 (mb.wang, 9802) who has no 手持系统 role.
    /// </summary>
    [TestFixture]
    public class SyraTixTests
    {
        private const string Service = "/SyraTix.Code.Common/BaseREST.svc/";
        private const int Zhang = 9801, Wang = 9802;

        private static JObject Call(string operation)
        {
            return JObject.Parse(Site.Get(Service + operation + (operation.Contains("?") ? "&" : "?") + "f=json"));
        }

        private static string Hash(string password)
        {
            return ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(password);
        }

        [OneTimeSetUp]
        public void Users()
        {
            MobileSettings.Ensure();
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", Zhang, Wang);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1)", Zhang, Wang);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (9801, 9802, 9803)");
            string user = "INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PHONE, 状态, PASSWORD) VALUES (@p0, @p1, @p2, @p3, N'正常', @p4)";
            WorkflowData.Execute(user, Zhang, "巡检张", "mb.zhang", "13900009801", Hash("pass-z"));
            WorkflowData.Execute(user, Wang, "王五", "mb.wang", "13900009802", Hash("pass-w"));
            string group = "INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型, VISIBLE) VALUES (@p0, @p1, @p2, @p3, @p4)";
            WorkflowData.Execute(group, 9801, "巡检部", "1-9801", 1, "");
            WorkflowData.Execute(group, 9802, "巡检员", "2-9802", 2, "手持系统");
            WorkflowData.Execute(group, 9803, "地图_城区", "2-9803", 2, "手持系统");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9801)", Zhang);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9802)", Zhang);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9803)", Zhang);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9801)", Wang);
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, PHONE_ID) VALUES (@p0, 0, 98)", Zhang);
            WorkflowData.Execute("INSERT INTO PATROL_PHONE (PHONE_ID, PHONE_NUMBER) VALUES (98, '13700009801')");
        }

        private static T Until<T>(Func<T> read, Func<T, bool> done)
        {
            T value = read();
            for (int i = 0; i < 50 && !done(value); i++)
            {
                Thread.Sleep(100);
                value = read();
            }
            return value;
        }

        [Test]
        public void LoginChecksThePasswordAndRecordsTheSignIn()
        {
            JObject login = Call("UserLogin?userName=mb.zhang&password=pass-z&deviceid=pad-1&serialnumber=SN1&deviceInfo=&token=");
            Assert.That((int)login["ResultCode"], Is.EqualTo(200), (string)login["ResultMessage"]);
            JToken user = login["DataList"][0];
            Assert.That((int)user["UserID"], Is.EqualTo(Zhang));
            Assert.That((string)user["FullRole"], Is.EqualTo("巡检员,地图_城区"));
            Assert.That((string)user["Department"], Is.EqualTo("巡检部"));
            Assert.That(Until(() => WorkflowData.Scalar("SELECT LINE FROM USERLOGINFO WHERE USERID = @p0", Zhang), v => v != null), Is.EqualTo("1"));
            Assert.That(Until(() => WorkflowData.Scalar("SELECT STATE FROM PATROLMAN WHERE USERID = @p0", Zhang), v => Convert.ToInt32(v) == 1), Is.EqualTo(1));

            JObject wrong = Call("UserLogin?userName=mb.zhang&password=nope&deviceid=pad-1&serialnumber=SN1&deviceInfo=&token=");
            Assert.That((int)wrong["ResultCode"], Is.EqualTo(-400));
            Assert.That((string)wrong["ResultMessage"], Is.EqualTo("密码输入错误！"));
        }

        [Test]
        public void AUserWithoutAMobileRoleCannotSignIn()
        {
            JObject login = Call("UserLogin?userName=mb.wang&password=pass-w&deviceid=&serialnumber=SN2&deviceInfo=&token=");
            Assert.That((int)login["ResultCode"], Is.EqualTo(-400));
            Assert.That((string)login["ResultMessage"], Is.EqualTo("该用户未关联到有效的<手持系统>角色"));
        }

        [Test]
        public void MessagesGoToTheReceiverAndAreReadAndDeleted()
        {
            Assert.That((int)Call("SendMessage?MsgDetail=" + Uri.EscapeDataString("到3号阀门") + "&SenderID=9802&ReceiverID=9801&Msg_ID=&SESSION_ID=77")["ResultCode"], Is.EqualTo(200));
            JObject inbox = Call("GetShortMessage?UserID=9801&msgState=0");
            JToken message = inbox["DataList"].Single(m => (int)m["SESSION_ID"] == 77);
            Assert.That((string)message["Msg_Detail"], Is.EqualTo("到3号阀门"));
            Assert.That((string)message["Sender"], Is.EqualTo("王五"));
            Assert.That((string)message["Receiver"], Is.EqualTo("巡检张"));
            string id = (string)message["Msg_ID"];
            Assert.That((string)Call("GetUnReadCount?user=9801")["DataList"][0], Is.EqualTo("1"));

            Assert.That((int)Call("SetMessageState?id=" + id + "&status=1")["ResultCode"], Is.EqualTo(200));
            Assert.That((string)Call("GetUnReadCount?user=9801")["DataList"][0], Is.EqualTo("0"));
            Assert.That(Call("GetSendedShortMessage?UserID=9802&msgState=1")["DataList"].Select(m => (string)m["Msg_ID"]), Does.Contain(id));
            Assert.That(Call("GetShortMessagePC?receiverID=9802&UserID=9801&msgState=-1&startTime=&endTime=")["DataList"].Count(), Is.EqualTo(1));
            Assert.That(Call("GetSendedShortMessagePC?acceptID=9801&UserID=9802&msgState=-1&startTime=2000-01-01&endTime=2000-01-02")["DataList"].Count(), Is.EqualTo(0));
            Assert.That((string)Call("GetHistoryMessage?Msg_ID=" + id)["DataList"][0]["Msg_ID"], Is.EqualTo(id));

            Assert.That((int)Call("DeleteShortMessageByMsgId?msgId=" + id)["ResultCode"], Is.EqualTo(200));
            Assert.That((int)Call("DeleteShortMessageByMsgId?msgId=" + id)["ResultCode"], Is.EqualTo(-404));
            JObject empty = Call("SendMessage?MsgDetail=&SenderID=9802&ReceiverID=9801&Msg_ID=&SESSION_ID=");
            Assert.That((string)empty["ResultMessage"], Is.EqualTo("消息内容不能为空"));
        }

        [Test]
        public void TheMessageUserListsGroupUsersByDepartment()
        {
            JObject users = Call("GetShortMsgUserList");
            Assert.That(users["DataList"].Where(u => (int)u["DepartID"] == 9801).Select(u => (string)u["UserName"]), Is.EquivalentTo(new[] { "巡检张", "王五" }));
            JToken department = Call("GetShortMsgUserListPC")["DataList"].Single(d => (int)d["DepartID"] == 9801);
            Assert.That((string)department["DepartName"], Is.EqualTo("巡检部"));
            Assert.That(department["Users"].Count(), Is.EqualTo(2));
        }

        [Test]
        public void ThePhoneNumberAndDepartmentAreLookedUp()
        {
            Assert.That((string)Call("GetPhoneNum?UserID=9801")["DataList"][0], Is.EqualTo("13700009801"));
            Assert.That((int)Call("GetPhoneNum?UserID=9802")["ResultCode"], Is.EqualTo(-404));
            Assert.That((string)Call("GetDepartID?DepartCode=1-9801")["DataList"][0], Is.EqualTo("9801"));
            Assert.That((int)Call("GetDepartID?DepartCode=none")["ResultCode"], Is.EqualTo(-100));
        }

        [Test]
        public void TheServiceAnswersItsTimeAndItsDatabase()
        {
            Assert.That((int)Call("TestDB")["ResultCode"], Is.EqualTo(200));
            JObject time = Call("SystemCurrentTime");
            Assert.That((int)time["ResultCode"], Is.EqualTo(200));
            Assert.That(DateTime.Parse((string)time["DataList"][0]), Is.EqualTo(DateTime.Now).Within(TimeSpan.FromMinutes(1)));
        }

        [Test]
        public void ASingleRowOfATableIsReadAsNameValuePairs()
        {
            JObject row = Call("GetTableSingleRowInfo?tableName=FLOW_USERS&whereClause=" + Uri.EscapeDataString("工号 = 'mb.wang'") + "&columns=名称,PHONE");
            Assert.That(row["DataList"].Select(p => (string)p["key"] + "=" + (string)p["value"]), Is.EqualTo(new[] { "名称=王五", "PHONE=13900009802" }));
            JObject none = Call("GetTableSingleRowInfo?tableName=&whereClause=&columns=");
            Assert.That((string)none["ResultMessage"], Is.EqualTo("Argument tableName cannot be empty."));
        }
    }
}
