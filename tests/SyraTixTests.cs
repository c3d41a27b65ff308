/*
 * Integration tests drive the mobile base service over HTTP and check its JSON replies plus the
 * database rows and files it leaves behind. Call and WithBasic build the request URLs and parse
 * the replies. Until polls for effects that may show up only after the response, and Put writes
 * fixture files with a chosen modification time. The one-time setup seeds the mobile settings
 * through MobileSettings.Ensure, then deletes and re-inserts two users and their groups, so the
 * tests can rely on user ids 9801 and 9802. Tests that create files under the mobile Conf folder
 * or the OMS state remove them in finally blocks.
 */
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The mobile settings (nodes under 手持参数配置 in SYSDATADICTIONARY) that 315 and 317 read through
    /// 317's dictionary cache, which loads them once: they are put in before all tests (FirstConversion), since any fixture may load it first.
    /// </summary>
    public static class MobileSettings
    {
        /// <summary>
        /// Kept as public constants so tests can compare service output with the values seeded
        /// under node 9800.
        /// </summary>
        public const string AppKey = "jpush-app", MasterSecret = "jpush-secret";

        public static void Ensure()
        {
            // Node 9800 is the parent row, so its presence is the sign that a fixture already ran
            // Ensure; a second call inserts nothing and avoids duplicate NODEIDs.
            if (Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODEID = 9800")) > 0)
                return;
            string sql = "INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (@p0, @p1, @p2, @p3)";
            // The parent row has PARENTID -1 and an empty value; the four rows that follow hang
            // under it by PARENTID 9800 and carry the name/value pairs the service looks up.
            WorkflowData.Execute(sql, 9800, -1, "手持参数配置", "");
            WorkflowData.Execute(sql, 9801, 9800, "EnableJPush", "1");
            WorkflowData.Execute(sql, 9802, 9800, "JPushAPPKEY", AppKey);
            WorkflowData.Execute(sql, 9803, 9800, "JPushMasterSecret", MasterSecret);
            // GpsInterval 30 and EnableJPush 1 are the values that
            // TheMobileConfigurationIsTheUsersSchemesSettingsAndMenus reads back through
            // GetMobileConfig.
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
        /// <summary>
        /// Relative to Site's root; every operation name is appended directly after the trailing
        /// slash.
        /// </summary>
        private const string Service = "/SyraTix.Code.Common/BaseREST.svc/";
        /// <summary>
        /// Zhang is the patrol user with mobile roles; Wang has only the department and serves as
        /// the user without a mobile role.
        /// </summary>
        private const int Zhang = 9801, Wang = 9802;

        private static JObject Call(string operation)
        {
            // Appends f=json with the right separator: "TestDB" becomes "TestDB?f=json", while
            // "GetPhoneNum?UserID=9801" becomes "GetPhoneNum?UserID=9801&f=json". Operations that
            // answer in XML are fetched with Site.Get directly instead.
            return JObject.Parse(Site.Get(Service + operation + (operation.Contains("?") ? "&" : "?") + "f=json"));
        }

        private static string Hash(string password)
        {
            // Passwords are stored as this hash, so the fixture inserts and the password-change
            // checks compare against Hash(...) and never against plain text.
            return ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(password);
        }

        [OneTimeSetUp]
        public void Users()
        {
            MobileSettings.Ensure();
            // Deleting before inserting makes the setup repeatable across runs; users, role links
            // and the three groups 9801 to 9803 are cleared first.
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", Zhang, Wang);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1)", Zhang, Wang);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (9801, 9802, 9803)");
            string user = "INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PHONE, 状态, PASSWORD) VALUES (@p0, @p1, @p2, @p3, N'正常', @p4)";
            WorkflowData.Execute(user, Zhang, "巡检张", "mb.zhang", "13900009801", Hash("pass-z"));
            WorkflowData.Execute(user, Wang, "王五", "mb.wang", "13900009802", Hash("pass-w"));
            // 类型 1 marks a department and 类型 2 a role; only the roles whose VISIBLE is 手持系统 count
            // as mobile roles for sign-in.
            string group = "INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型, VISIBLE) VALUES (@p0, @p1, @p2, @p3, @p4)";
            WorkflowData.Execute(group, 9801, "巡检部", "1-9801", 1, "");
            WorkflowData.Execute(group, 9802, "巡检员", "2-9802", 2, "手持系统");
            WorkflowData.Execute(group, 9803, "地图_城区", "2-9803", 2, "手持系统");
            // Zhang gets the department plus both mobile roles, so his FullRole lists two roles;
            // Wang gets only the department at 69, which is why his sign-in is refused.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9801)", Zhang);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9802)", Zhang);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9803)", Zhang);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9801)", Wang);
            // STATE starts at 0 so the login test can watch it turn to 1; PHONE_ID 98 links to the
            // patrol phone inserted next, which GetPhoneNum returns.
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, PHONE_ID) VALUES (@p0, 0, 98)", Zhang);
            WorkflowData.Execute("INSERT INTO PATROL_PHONE (PHONE_ID, PHONE_NUMBER) VALUES (98, '13700009801')");
        }

        /// <summary>
        /// Reads once, then up to 50 more times at 100 ms intervals (about five seconds) until done
        /// accepts the value. The last value is returned even if done never held, so the caller's
        /// assertion shows what was actually read.
        /// </summary>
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
            // The result message is passed as the assertion text so a failed login reports the
            // service's reason.
            Assert.That((int)login["ResultCode"], Is.EqualTo(200), (string)login["ResultMessage"]);
            JToken user = login["DataList"][0];
            Assert.That((int)user["UserID"], Is.EqualTo(Zhang));
            // The expected FullRole lists only the two 手持系统 roles, comma-joined; the department
            // 巡检部 (类型 1) appears in Department instead.
            Assert.That((string)user["FullRole"], Is.EqualTo("巡检员,地图_城区"));
            Assert.That((string)user["Department"], Is.EqualTo("巡检部"));
            // Both the login row (LINE "1") and the patrol state going from 0 to 1 are read
            // through Until so the check tolerates rows written after the reply.
            Assert.That(Until(() => WorkflowData.Scalar("SELECT LINE FROM USERLOGINFO WHERE USERID = @p0", Zhang), v => v != null), Is.EqualTo("1"));
            Assert.That(Until(() => WorkflowData.Scalar("SELECT STATE FROM PATROLMAN WHERE USERID = @p0", Zhang), v => Convert.ToInt32(v) == 1), Is.EqualTo(1));

            // The wrong password uses the same device and serial number, so the -400 reply comes
            // from the password check alone.
            JObject wrong = Call("UserLogin?userName=mb.zhang&password=nope&deviceid=pad-1&serialnumber=SN1&deviceInfo=&token=");
            Assert.That((int)wrong["ResultCode"], Is.EqualTo(-400));
            Assert.That((string)wrong["ResultMessage"], Is.EqualTo("密码输入错误！"));
        }

        [Test]
        public void AUserWithoutAMobileRoleCannotSignIn()
        {
            // Wang's password is correct, so the -400 is caused only by his lack of a 手持系统 role.
            JObject login = Call("UserLogin?userName=mb.wang&password=pass-w&deviceid=&serialnumber=SN2&deviceInfo=&token=");
            Assert.That((int)login["ResultCode"], Is.EqualTo(-400));
            Assert.That((string)login["ResultMessage"], Is.EqualTo("该用户未关联到有效的<手持系统>角色"));
        }

        [Test]
        public void MessagesGoToTheReceiverAndAreReadAndDeleted()
        {
            // Wang (9802) sends to Zhang (9801); SESSION_ID 77 is what picks this message out of
            // Zhang's inbox at 115, since the inbox may hold others.
            Assert.That((int)Call("SendMessage?MsgDetail=" + Uri.EscapeDataString("到3号阀门") + "&SenderID=9802&ReceiverID=9801&Msg_ID=&SESSION_ID=77")["ResultCode"], Is.EqualTo(200));
            JObject inbox = Call("GetShortMessage?UserID=9801&msgState=0");
            JToken message = inbox["DataList"].Single(m => (int)m["SESSION_ID"] == 77);
            Assert.That((string)message["Msg_Detail"], Is.EqualTo("到3号阀门"));
            Assert.That((string)message["Sender"], Is.EqualTo("王五"));
            Assert.That((string)message["Receiver"], Is.EqualTo("巡检张"));
            string id = (string)message["Msg_ID"];
            // The unread count for 9801 is expected to be "1" here and "0" after SetMessageState
            // marks the message as read (status 1).
            Assert.That((string)Call("GetUnReadCount?user=9801")["DataList"][0], Is.EqualTo("1"));

            Assert.That((int)Call("SetMessageState?id=" + id + "&status=1")["ResultCode"], Is.EqualTo(200));
            Assert.That((string)Call("GetUnReadCount?user=9801")["DataList"][0], Is.EqualTo("0"));
            // Once read, the message shows in the sender's sent list when filtered by msgState 1.
            Assert.That(Call("GetSendedShortMessage?UserID=9802&msgState=1")["DataList"].Select(m => (string)m["Msg_ID"]), Does.Contain(id));
            // msgState -1 with empty start and end times applies no state or time filter, so
            // exactly the one message in this conversation is returned.
            Assert.That(Call("GetShortMessagePC?receiverID=9802&UserID=9801&msgState=-1&startTime=&endTime=")["DataList"].Count(), Is.EqualTo(1));
            // The same query restricted to a day in 2000 returns nothing, which shows the time
            // range is applied.
            Assert.That(Call("GetSendedShortMessagePC?acceptID=9801&UserID=9802&msgState=-1&startTime=2000-01-01&endTime=2000-01-02")["DataList"].Count(), Is.EqualTo(0));
            Assert.That((string)Call("GetHistoryMessage?Msg_ID=" + id)["DataList"][0]["Msg_ID"], Is.EqualTo(id));

            Assert.That((int)Call("DeleteShortMessageByMsgId?msgId=" + id)["ResultCode"], Is.EqualTo(200));
            // Deleting the same id a second time finds no row and answers -404.
            Assert.That((int)Call("DeleteShortMessageByMsgId?msgId=" + id)["ResultCode"], Is.EqualTo(-404));
            // An empty MsgDetail is refused with a message before anything is stored.
            JObject empty = Call("SendMessage?MsgDetail=&SenderID=9802&ReceiverID=9801&Msg_ID=&SESSION_ID=");
            Assert.That((string)empty["ResultMessage"], Is.EqualTo("消息内容不能为空"));
        }

        [Test]
        public void TheMessageUserListsGroupUsersByDepartment()
        {
            JObject users = Call("GetShortMsgUserList");
            // Both users belong to department 9801, so the flat list is expected to hold exactly
            // their two display names for that department.
            Assert.That(users["DataList"].Where(u => (int)u["DepartID"] == 9801).Select(u => (string)u["UserName"]), Is.EquivalentTo(new[] { "巡检张", "王五" }));
            // The PC variant nests users under each department, and the 9801 entry is expected to
            // carry the department name and both users.
            JToken department = Call("GetShortMsgUserListPC")["DataList"].Single(d => (int)d["DepartID"] == 9801);
            Assert.That((string)department["DepartName"], Is.EqualTo("巡检部"));
            Assert.That(department["Users"].Count(), Is.EqualTo(2));
        }

        [Test]
        public void ThePhoneNumberAndDepartmentAreLookedUp()
        {
            // The number comes from PATROL_PHONE through Zhang's PATROLMAN.PHONE_ID, not from his
            // FLOW_USERS.PHONE; Wang has no patrol row, so he gets -404.
            Assert.That((string)Call("GetPhoneNum?UserID=9801")["DataList"][0], Is.EqualTo("13700009801"));
            Assert.That((int)Call("GetPhoneNum?UserID=9802")["ResultCode"], Is.EqualTo(-404));
            // The lookup is by the group's 编码, so "1-9801" maps back to id "9801"; an unknown code
            // answers -100, not -404.
            Assert.That((string)Call("GetDepartID?DepartCode=1-9801")["DataList"][0], Is.EqualTo("9801"));
            Assert.That((int)Call("GetDepartID?DepartCode=none")["ResultCode"], Is.EqualTo(-100));
        }

        [Test]
        public void TheServiceAnswersItsTimeAndItsDatabase()
        {
            Assert.That((int)Call("TestDB")["ResultCode"], Is.EqualTo(200));
            JObject time = Call("SystemCurrentTime");
            Assert.That((int)time["ResultCode"], Is.EqualTo(200));
            // The server time is compared with the test machine's clock within one minute, so both
            // are expected to run in the same time zone.
            Assert.That(DateTime.Parse((string)time["DataList"][0]), Is.EqualTo(DateTime.Now).Within(TimeSpan.FromMinutes(1)));
        }

        [Test]
        public void ASingleRowOfATableIsReadAsNameValuePairs()
        {
            // The where clause is URL-escaped because of its spaces and quotes. The reply lists
            // key/value pairs in the order of the columns parameter: 名称 first, then PHONE.
            JObject row = Call("GetTableSingleRowInfo?tableName=FLOW_USERS&whereClause=" + Uri.EscapeDataString("工号 = 'mb.wang'") + "&columns=名称,PHONE");
            Assert.That(row["DataList"].Select(p => (string)p["key"] + "=" + (string)p["value"]), Is.EqualTo(new[] { "名称=王五", "PHONE=13900009802" }));
            JObject none = Call("GetTableSingleRowInfo?tableName=&whereClause=&columns=");
            Assert.That((string)none["ResultMessage"], Is.EqualTo("Argument tableName cannot be empty."));
            // A table name containing a quote is refused with its own message before any query is
            // built.
            Assert.That((string)Call("GetTableSingleRowInfo?tableName=O'NEIL&whereClause=&columns=")["ResultMessage"], Is.EqualTo("Argument tableName or columns is not a plain name."));
        }

        [Test]
        public void PositionsBuildTheDaysTrackAndAnEarlierTimeIsRefused()
        {
            // Report times are built on today's date because the track is kept per day.
            string day = DateTime.Today.ToString("yyyy-MM-dd");
            // User 9803 has no FLOW_USERS row; position reports are keyed only by this id. cpu 1,
            // battery 2, memory 3, speed 4 and accuracy 5 show up in that order in each track
            // entry.
            string report = "ReportPosition?userId=9803&memory=3&speed=4&accuracy=5&cpu=1&battery=2";
            // An accepted position answers ResultCode 1, not 200.
            Assert.That((int)Call(report + "&x=100&y=200&reportTime=" + Uri.EscapeDataString(day + " 09:00:00"))["ResultCode"], Is.EqualTo(1));
            Assert.That((int)Call(report + "&x=130&y=240&reportTime=" + Uri.EscapeDataString(day + " 09:01:00"))["ResultCode"], Is.EqualTo(1));
            // The distance is the straight line between the two fixes: from (100,200) to (130,240)
            // is sqrt(30² + 40²) = 50.
            Assert.That(WorkflowData.Scalar("SELECT TRACEDISTANCE FROM PATROLHISTORY WHERE PATROLERID = 9803"), Is.EqualTo(50.0));
            // Each fix is appended as "time,x,y,cpu,battery,memory,speed,accuracy|", so two
            // reports give two entries each ending in a bar.
            Assert.That((string)WorkflowData.Scalar("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = 9803"),
                Is.EqualTo(day + " 09:00:00,100,200,1,2,3,4,5|" + day + " 09:01:00,130,240,1,2,3,4,5|"));
            // The current position holds only the latest fix, "130,240".
            Assert.That(WorkflowData.Scalar("SELECT PATROLPOSITION FROM PATROLPOSITON WHERE PATROLERID = 9803"), Is.EqualTo("130,240"));

            // 08:00 is earlier than the stored 09:01, so the report is refused with 时间异常 and the
            // track stays unchanged.
            JObject earlier = Call(report + "&x=1&y=2&reportTime=" + Uri.EscapeDataString(day + " 08:00:00"));
            Assert.That((string)earlier["ResultMessage"], Is.EqualTo("时间异常"));

            Assert.That((int)Call("ReportGPSSignalException?userId=9803")["ResultCode"], Is.EqualTo(200));
            // The signal exception sets ERRORTYPE to -10, and the GPS-close report at 190
            // overwrites it with -20.
            Assert.That(WorkflowData.Scalar("SELECT ERRORTYPE FROM PATROLHISTORY WHERE PATROLERID = 9803"), Is.EqualTo(-10));
            Assert.That((int)Call("ReportGPSClose?userId=9803")["ResultCode"], Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT ERRORTYPE FROM PATROLHISTORY WHERE PATROLERID = 9803"), Is.EqualTo(-20));
        }

        [Test]
        public void EventsAreReportedWithTheirPictureOrItsFileName()
        {
            // Event type 98 is deleted and re-inserted so the test can be run again;
            // TheFlowsAUserMayStartCarryTheEventTypes does the same.
            WorkflowData.Execute("DELETE FROM EVENTTYPE WHERE EVENT_TYPEID = 98");
            WorkflowData.Execute("INSERT INTO EVENTTYPE (EVENT_TYPEID, EVENT_TYPE, EVENT_SOURCE) VALUES (98, N'管道漏水', N'巡检上报')");
            Assert.That(Call("GetEventType?EventSource=" + Uri.EscapeDataString("巡检上报"))["DataList"].Select(t => (string)t["TypeName"]), Does.Contain("管道漏水"));

            // Query values are escaped because they hold Chinese text, spaces and colons; the
            // picture itself travels as the POST body.
            string report = Service + "ReportEvent?ESource=&EType=98&Desc=" + Uri.EscapeDataString("东路漏水") + "&Addr=" + Uri.EscapeDataString("东路3号")
                + "&UserID=9801&CaseNO=&Position=1,2&ETime=" + Uri.EscapeDataString("2036-01-02 10:00:00") + "&EquipEntity=V98&EquipType=valve&f=json";
            // ReportEvent signals success with ResultCode 0, not 200.
            Assert.That((int)JObject.Parse(Site.Post(report, "PICTURE", "application/octet-stream"))["ResultCode"], Is.EqualTo(0));
            // The reporter's name is filled in from UserID 9801, so EVENTINFO holds Zhang's
            // display name.
            Assert.That(WorkflowData.Scalar("SELECT REPORTER FROM EVENTINFO WHERE EVENTDESC = @p0", "东路漏水"), Is.EqualTo("巡检张"));
            // The stored picture bytes are expected to equal the UTF-8 bytes of the posted body
            // "PICTURE".
            Assert.That((byte[])WorkflowData.Scalar("SELECT p.FIRSTPICS FROM PATROL_EVENTINFO p JOIN EVENTINFO e ON e.EVENT_SID = p.ID WHERE e.EVENTDESC = @p0", "东路漏水"),
                Is.EqualTo(System.Text.Encoding.UTF8.GetBytes("PICTURE")));
            // The same report with an empty UserID is refused as not signed in.
            JObject anonymous = JObject.Parse(Site.Post(report.Replace("UserID=9801", "UserID="), "PICTURE", "application/octet-stream"));
            Assert.That((string)anonymous["ResultMessage"], Is.EqualTo("用户未登录或已退出"));

            // ReportEvent2 takes the whole event as a JSON body, and FileName replaces the picture
            // bytes.
            var second = new JObject { ["EventSource"] = "巡检上报", ["EventType"] = "98", ["Desc"] = "西路爆管", ["Addr"] = "西路", ["UserID"] = "9801",
                ["CaseNO"] = "", ["Position"] = "3,4", ["ReportTime"] = "2036-01-02 11:00:00", ["EquipEntity"] = "P98", ["EquipType"] = "pipe", ["FileName"] = "p98.jpg" };
            JObject reported = JObject.Parse(Site.Post(Service + "ReportEvent2?f=json", second.ToString()));
            // DataList[0] carries the new EVENT_ID, which the following queries and
            // InsertEventFileInfo use.
            int eventId = (int)reported["DataList"][0];
            Assert.That(WorkflowData.Scalar("SELECT EVENTDESC FROM EVENTINFO WHERE EVENT_ID = @p0", eventId), Is.EqualTo("西路爆管"));
            // The file name lands in PATROL_EVENTINFO.EVENT_DESC, linked to the event through
            // EVENT_SID.
            Assert.That(WorkflowData.Scalar("SELECT p.EVENT_DESC FROM PATROL_EVENTINFO p JOIN EVENTINFO e ON e.EVENT_SID = p.ID WHERE e.EVENT_ID = @p0", eventId), Is.EqualTo("p98.jpg"));

            JObject file = Call("InsertEventFileInfo?fk=" + eventId + "&fileName=p98.jpg&fileType=1");
            // fileType 1 records the file with FILESRC "cityweb_eventinfo"; fileType 0 is refused
            // with -5001.
            Assert.That(WorkflowData.Scalar("SELECT FILESRC FROM CIV_XJ_FILEINFO WHERE ID = @p0", (int)file["DataList"][0]), Is.EqualTo("cityweb_eventinfo"));
            Assert.That((int)Call("InsertEventFileInfo?fk=" + eventId + "&fileName=p98.jpg&fileType=0")["ResultCode"], Is.EqualTo(-5001));
        }

        [Test]
        public void TheFlowsAUserMayStartCarryTheEventTypes()
        {
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("DELETE FROM EVENTTYPE WHERE EVENT_TYPEID = 98");
            WorkflowData.Execute("INSERT INTO EVENTTYPE (EVENT_TYPEID, EVENT_TYPE, EVENT_SOURCE) VALUES (98, N'管道漏水', N'巡检上报')");
            // This operation answers a bare JSON array rather than the usual result object, so it
            // is parsed as a JArray.
            JArray flows = JArray.Parse(Site.Get(Service + "GetUserCanCreateCaseFlow?userID=" + WorkflowData.UserA + "&f=json"));
            JToken flow = flows.Single(f => (string)f["FlowID"] == WorkflowData.FlowId.ToString());
            Assert.That((string)flow["FlowName"], Is.EqualTo("测试流程"));
            // Each flow lists its event types as "id,name", so type 98 appears as "98,管道漏水".
            Assert.That(flow["Descriptions"].Select(d => (string)d), Does.Contain("98,管道漏水"));
            // UserB is expected not to be allowed to start the test flow.
            Assert.That(JArray.Parse(Site.Get(Service + "GetUserCanCreateCaseFlow?userID=" + WorkflowData.UserB + "&f=json")).Select(f => (string)f["FlowID"]),
                Does.Not.Contain(WorkflowData.FlowId.ToString()));
        }

        /// <summary>
        /// Two levels above the test output directory; the service's web and BufFile folders are
        /// resolved from here.
        /// </summary>
        private static readonly string Root = System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        /// <summary>
        /// Files put here are read by the download and menu operations, and tests remove the whole
        /// folder when they finish.
        /// </summary>
        private static readonly string MobileConf = System.IO.Path.Combine(Root, "web", "Services", "Peldavia_MapGISCitySvr_Mobile", "Conf");

        /// <summary>
        /// Returns the full path so callers can delete the file afterwards.
        /// </summary>
        private static string Put(string directory, string name, string content, DateTime? changed = null)
        {
            System.IO.Directory.CreateDirectory(directory);
            string file = System.IO.Path.Combine(directory, name);
            System.IO.File.WriteAllText(file, content);
            // The time is set after writing because writing the content would otherwise leave the
            // current time as the modification time.
            if (changed != null) System.IO.File.SetLastWriteTime(file, changed.Value);
            return file;
        }

        [Test]
        public void UploadedFilesAreKeptInsideTheirFolders()
        {
            string photo = Service + "UploadFile?FileName=p9801.jpg&Flag=PHOTO&f=json";
            // A PHOTO upload keeps its file name and is written under Mobile/temp/temp below the
            // upload folder.
            Assert.That((string)JObject.Parse(Site.Post(photo, "JPEG", "application/octet-stream"))["DataList"][0], Is.EqualTo("p9801.jpg"));
            Assert.That(System.IO.File.ReadAllText(System.IO.Path.Combine(Root, "BufFile", "OutFiles", "UpLoadFiles", "Mobile", "temp", "temp", "p9801.jpg")), Is.EqualTo("JPEG"));
            // A name that climbs out with "../../" is refused with -1.
            Assert.That((int)JObject.Parse(Site.Post(photo.Replace("p9801.jpg", "..%2F..%2Fp9801.jpg"), "JPEG", "application/octet-stream"))["ResultCode"], Is.EqualTo(-1));

            // The path is relative to the upload folder, so "Server/r9801.txt" ends up under
            // UpLoadFiles/Server.
            string resource = Service + "UploadByteResource?path=Server%2Fr9801.txt&encryption=&f=json";
            Assert.That((int)JObject.Parse(Site.Post(resource, "RES", "application/octet-stream"))["ResultCode"], Is.EqualTo(200));
            // TestFileExist answers in XML even when f=json is absent, so only the ResultCode
            // element is checked as text.
            Assert.That(Site.Get(Service + "TestFileExist?path=Server%2Fr9801.txt"), Does.Contain("<ResultCode>200</ResultCode>"));
            Assert.That(Site.Get(Service + "TestFileExist?path=Server%2Fnone.txt"), Does.Contain("<ResultCode>-404</ResultCode>"));
            Assert.That(Call("Files?rootDirectory=" + Uri.EscapeDataString("BufFile/OutFiles/UpLoadFiles/Server"))["DataList"].Select(f => (string)f), Does.Contain("r9801.txt"));
            // An .aspx name under the same folder is refused with -500.
            Assert.That((int)JObject.Parse(Site.Post(resource.Replace("r9801.txt", "shell.aspx"), "<%@ Page %>", "application/octet-stream"))["ResultCode"], Is.EqualTo(-500));
        }

        [Test]
        public void AnExceptionLogIsKeptAndSentToCloudStorage()
        {
            var files = new System.Collections.Generic.Dictionary<string, string>();
            // The stub listens on a local port and records each file sent to its upload path into
            // files; disposing it at the end of the using block stops it.
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").QiniuUpload("/qiniu/", "<QINIU_ACCESS_KEY>", "<QINIU_SECRET_KEY>", files))
            {
                string log = Service + "UploadExceptionFile?FileName=crash9801.log&encryption=&f=json";
                Assert.That((int)JObject.Parse(Site.Post(log, "NullReferenceException at Map", "application/octet-stream"))["ResultCode"], Is.EqualTo(200));
                Assert.That(System.IO.File.ReadAllText(System.IO.Path.Combine(Root, "BufFile", "Mobile", "Logs", "crash9801.log")), Is.EqualTo("NullReferenceException at Map"));
                // The upload to the stub arrives after the reply, so the dictionary is read under
                // a lock and polled through Until.
                Assert.That(Until(() => { lock (files) return files.ContainsKey("crash9801.log") ? files["crash9801.log"] : null; }, v => v != null), Is.EqualTo("NullReferenceException at Map"));
                // An empty log body is refused with -3004.
                Assert.That((int)JObject.Parse(Site.Post(log, "", "application/octet-stream"))["ResultCode"], Is.EqualTo(-3004));
            }
        }

        [Test]
        public void ConfigurationFilesAreServedFromTheMobileConfFolderOnly()
        {
            // Written below the mobile Conf folder, from which the download operations resolve
            // their paths.
            string file = Put(System.IO.Path.Combine(MobileConf, "DownLoad"), "update9801.xml", "<update version=\"2\"/>");
            try
            {
                // DownloadStringResource wraps the file text in a JSON string, so it is parsed as
                // a JToken; DownloadByteResource returns the raw bytes.
                Assert.That((string)JToken.Parse(Site.Get(Service + "DownloadStringResource?path=DownLoad%2Fupdate9801.xml&f=json")), Is.EqualTo("<update version=\"2\"/>"));
                Assert.That(Site.Get(Service + "DownloadByteResource?path=DownLoad%2Fupdate9801.xml"), Is.EqualTo("<update version=\"2\"/>"));
                // A path climbing out of Conf toward web.config yields an empty body rather than
                // an error result.
                Assert.That(Site.Get(Service + "DownloadByteResource?path=..%2F..%2F..%2Fweb.config"), Is.Empty);
            }
            finally
            {
                // The whole Conf folder is removed, not just the one file, so no fixture file is
                // left for other tests.
                System.IO.Directory.Delete(MobileConf, true);
            }
        }

        [Test]
        public void TheAppAndMapUpdatesAreTheNewestFiles()
        {
            // The service names the newest app by its upper-cased path (the Windows host it was written for ignores case).
            var changed = new DateTime(2036, 1, 2, 3, 4, 5);
            // The APK folder is named after the app, so appName APP9801 finds patrol.apk here.
            Put(System.IO.Path.Combine(Root, "BufFile", "Mobile", "APK", "APP9801"), "patrol.apk", "APK-BYTES", changed);
            Assert.That((string)Call("AppModifyTime?client=android&appName=APP9801&version=")["ResultMessage"], Is.EqualTo("APP9801/PATROL.APK,2036-01-02 03:04:05"));
            // There is no folder for ios, so that client gets 目录不存在.
            Assert.That((string)Call("AppModifyTime?client=ios&appName=APP9801&version=")["ResultMessage"], Is.EqualTo("目录不存在"));
            Assert.That(Site.Get(Service + "DownloadApk?FileName=APP9801%2Fpatrol.apk"), Is.EqualTo("APK-BYTES"));
            // A file name that climbs out of the APK folder yields an empty body.
            Assert.That(Site.Get(Service + "DownloadApk?FileName=..%2F..%2F..%2Fweb%2Fweb.config"), Is.Empty);

            string maps = System.IO.Path.Combine(Root, "BufFile", "Mobile", "Map");
            Put(maps, "城区9801.zip", "ZIP", changed);
            // The two times are for the dynamic map zip and the tile package; no "none" tile file
            // exists, so the tile time falls back to 1900-01-01 00:00:00.
            Assert.That(Call("MapModifyTime?dynamicName=" + Uri.EscapeDataString("城区9801") + "&tileName=none")["DataList"].Select(t => (string)t),
                Is.EqualTo(new[] { "2036-01-02 03:04:05", "1900-01-01 00:00:00" }));
            Assert.That((string)Call("GetMapTime?mapFileName=" + Uri.EscapeDataString("城区9801.zip") + "&type=")["DataList"][0], Is.EqualTo("2036-01-02 03:04:05"));
            Assert.That((int)Call("GetMapTime?mapFileName=none.zip&type=")["ResultCode"], Is.EqualTo(-404));

            WorkflowData.Execute("DELETE FROM CIV_MAP_MOBILE WHERE Name = N'城区9801'");
            // The stored MapConfig is JSON with two layers: a vector layer matching the zip just
            // written and a tile layer that has no file.
            WorkflowData.Execute("INSERT INTO CIV_MAP_MOBILE (Name, MapConfig, ClientType) VALUES (N'城区9801', @p0, 'android')",
                "{\"Layers\":[{\"Name\":\"城区9801\",\"Type\":\"vector\",\"Label\":\"城区图\"},{\"Name\":\"郊区9801\",\"Type\":\"tile\",\"Label\":\"郊区图\"}]}");
            JToken download = Call("GetMobileDownloadInfos?mapRol=" + Uri.EscapeDataString("城区9801"))["DataList"].Single();
            // Only the vector layer is listed; TotalBytes "3" is the size of the three-byte "ZIP"
            // file.
            Assert.That(new[] { (string)download["Uri"], (string)download["Type"], (string)download["Description"], (string)download["TotalBytes"] },
                Is.EqualTo(new[] { "Map/城区9801.zip", "vector", "城区图", "3" }));
            // The tile layer 郊区9801 has no file, so GetMapInfo returns an empty list.
            Assert.That(Call("GetMapInfo?mapRole=" + Uri.EscapeDataString("城区9801") + "&fileName=" + Uri.EscapeDataString("郊区9801"))["DataList"], Is.Empty);
        }

        [Test]
        public void AnAppFoundOnlyInTheMobileConfFolderIsTheUpdate()
        {
            // APP9802 has no APK folder, so the service falls back to an .apk in Conf and reports
            // it by its plain file name.
            string file = Put(MobileConf, "patrol9802.apk", "APK-CONF", new DateTime(2036, 1, 2, 3, 4, 5));
            try
            {
                Assert.That((string)Call("AppModifyTime?client=android&appName=APP9802&version=")["ResultMessage"], Is.EqualTo("patrol9802.apk,2036-01-02 03:04:05"));
                Assert.That(Site.Get(Service + "DownloadApk?FileName=patrol9802.apk"), Is.EqualTo("APK-CONF"));
            }
            finally
            {
                // Only this file is removed, because the Conf folder may not have been created by
                // this test alone.
                System.IO.File.Delete(file);
            }
        }

        [Test]
        public void TheMobileConfigurationIsTheUsersSchemesSettingsAndMenus()
        {
            WorkflowData.Execute("DELETE FROM CIV_MAP_MOBILE WHERE Name = N'城区'");
            WorkflowData.Execute("INSERT INTO CIV_MAP_MOBILE (Name, MapConfig, ClientType) VALUES (N'城区', @p0, 'android')", "{\"Layers\":[{\"Name\":\"城区\",\"Type\":\"vector\",\"Label\":\"城区图\"}]}");
            // Zhang holds the role 地图_城区 and is expected to get exactly the 城区 scheme; Wang,
            // without such a role, gets -404.
            JToken scheme = Call("GetMapConfigByRole?userID=9801")["DataList"].Single();
            Assert.That((string)scheme["Name"] + "/" + (string)scheme["Layers"][0]["Label"], Is.EqualTo("城区/城区图"));
            Assert.That((string)Call("GetMapConfig?mapRole=" + Uri.EscapeDataString("城区") + "&client=android")["DataList"][0]["ClientType"], Is.EqualTo("android"));
            // The scheme is stored for android only, so asking for ios answers -404.
            Assert.That((int)Call("GetMapConfig?mapRole=" + Uri.EscapeDataString("城区") + "&client=ios")["ResultCode"], Is.EqualTo(-404));
            Assert.That((int)Call("GetMapConfigByRole?userID=9802")["ResultCode"], Is.EqualTo(-404));

            // The reply follows the order of the requested names, GpsInterval then EnableJPush,
            // not the order of their node ids.
            Assert.That(Call("GetMobileConfig?configNames=GpsInterval,EnableJPush")["DataList"].Select(c => (string)c["Name"] + "=" + (string)c["Value"]),
                Is.EqualTo(new[] { "GpsInterval=30", "EnableJPush=1" }));
            Assert.That((string)Call("GetMobileConfig?configNames=")["ResultMessage"], Is.EqualTo("未指定配置名称"));

            // Role menus are read from files named role_<role name>.json in this folder.
            string roles = System.IO.Path.Combine(MobileConf, "Roles");
            try
            {
                Put(roles, "role_巡检员.json", "{\"Title\":\"巡检\",\"MainMenus\":[{\"MenuID\":\"1\",\"Name\":\"巡检\"}],\"MapToolBars\":[],\"MapMoreMenus\":[]}");
                Put(roles, "role_地图_城区.json", "{\"Title\":\"地图\",\"MainMenus\":[{\"MenuID\":\"1\",\"Name\":\"巡检\"},{\"MenuID\":\"2\",\"Name\":\"地图\"}],\"MapToolBars\":[{\"MenuID\":\"3\",\"Name\":\"量测\"}],\"MapMoreMenus\":[]}");
                // Zhang's two role files are merged: the title comes from 巡检员, his first role, and
                // menu 1, present in both files, appears once, giving the main menus 巡检 and 地图.
                JToken menu = Call("GetUserMenuListByLoginName?loginName=mb.zhang")["DataList"].Single();
                Assert.That((string)menu["Title"], Is.EqualTo("巡检"));
                Assert.That(menu["MainMenus"].Select(m => (string)m["Name"]), Is.EqualTo(new[] { "巡检", "地图" }));
                Assert.That(menu["MapToolBars"].Select(m => (string)m["Name"]), Is.EqualTo(new[] { "量测" }));
                // Wang has no mobile role and so no menu (-404); an unknown login name answers
                // -401.
                Assert.That((int)Call("GetUserMenuList?UserID=9802")["ResultCode"], Is.EqualTo(-404));
                Assert.That((int)Call("GetUserMenuListByLoginName?loginName=nobody")["ResultCode"], Is.EqualTo(-401));
            }
            finally
            {
                System.IO.Directory.Delete(MobileConf, true);
            }

            // The expected result depends on whether the dictionary has a 手持七参数配置 node, which this
            // fixture does not insert.
            JObject trans = Call("GetTransParamsConfig?userID=9801&isCoarseLocate=0");
            object node = WorkflowData.Scalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'手持七参数配置'");
            Assert.That((int)trans["ResultCode"], Is.EqualTo(node == null ? -404 : 200));
        }

        [Test]
        public void TheUsersPictureAndPasswordAreChanged()
        {
            // The picture name is sent in a JSON body and stored as-is in FLOW_USERS.USERIMGE.
            Assert.That((int)JObject.Parse(Site.Post(Service + "UploadUserIcoAndUpdate?f=json", "{\"UserID\":9802,\"Icon\":\"w9802.png\"}"))["ResultCode"], Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT USERIMGE FROM FLOW_USERS WHERE 用户ID = 9802"), Is.EqualTo("w9802.png"));

            Assert.That((int)Call("ChangePwd?userID=9802&pwd=next-w")["ResultCode"], Is.EqualTo(200));
            // ChangePwd stores the hash of the new password, as shown by comparing with
            // Hash("next-w").
            Assert.That(WorkflowData.Scalar("SELECT PASSWORD FROM FLOW_USERS WHERE 用户ID = 9802"), Is.EqualTo(Hash("next-w")));
            // ChangePassword checks originalPwd against the stored hash before setting newPwd, so
            // this call turns next-w back into pass-w.
            string change = "{\"loginName\":\"mb.wang\",\"originalPwd\":\"next-w\",\"newPwd\":\"pass-w\"}";
            Assert.That((int)JObject.Parse(Site.Post(Service + "ChangePassword?f=json", change))["ResultCode"], Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT PASSWORD FROM FLOW_USERS WHERE 用户ID = 9802"), Is.EqualTo(Hash("pass-w")));
            // An unknown login name answers -401.
            Assert.That((int)JObject.Parse(Site.Post(Service + "ChangePassword?f=json", change.Replace("mb.wang", "nobody")))["ResultCode"], Is.EqualTo(-401));
            // The original password no longer right (next-w): refused, the password kept.
            Assert.That((int)JObject.Parse(Site.Post(Service + "ChangePassword?f=json", change.Replace("\"pass-w", "\"wrong-w")))["ResultCode"], Is.EqualTo(-400));
            Assert.That(WorkflowData.Scalar("SELECT PASSWORD FROM FLOW_USERS WHERE 用户ID = 9802"), Is.EqualTo(Hash("pass-w")));

            // With the OMS switch for complex passwords on, a simple one is refused.
            string state = System.IO.Path.Combine(Root, "ConfCenter", "default", "OMS", "OMSState.txt");
            // OMSState.txt with UserPasswordSolution "1" turns on the complex-password rule for
            // ChangePwd.
            Put(System.IO.Path.GetDirectoryName(state), "OMSState.txt", "{\"UserPasswordSolution\":\"1\"}");
            try
            {
                Assert.That((string)Call("ChangePwd?userID=9802&pwd=simple")["ResultMessage"], Is.EqualTo("登陆密码要求至少8位，且包含大写字母、小写字母、数字或特殊符号中的三个"));
                // "Pass-w-2036" is eleven characters with upper case, lower case, digits and
                // symbols, so it meets the rule of at least eight characters with three of the
                // four kinds.
                Assert.That((int)Call("ChangePwd?userID=9802&pwd=" + Uri.EscapeDataString("Pass-w-2036"))["ResultCode"], Is.EqualTo(200));
            }
            finally
            {
                // Removing the state file turns the rule off again for the other tests.
                System.IO.File.Delete(state);
            }
            // Wang's hash is set back to pass-w so other tests that sign him in with that password
            // still reach the role check.
            WorkflowData.Execute("UPDATE FLOW_USERS SET PASSWORD = @p0 WHERE 用户ID = 9802", Hash("pass-w"));
        }

        [Test]
        public void SigningOutAndOnlineStatesAreKept()
        {
            // User 9804 exists only in these rows: online (LINE '1') on device pad-4 with a load
            // count of 3.
            WorkflowData.Execute("DELETE FROM USERLOGINFO WHERE USERID = 9804");
            WorkflowData.Execute("INSERT INTO USERLOGINFO (ID0, USERID, LINE, ATT2, ATT3, LOADCOUNT) VALUES (9804, 9804, '1', '1', 'pad-4', 3)");
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE) VALUES (9804, 1)");
            // IsOnline answers in XML, so the online flag is matched as the text of the string
            // element.
            Assert.That(Site.Get(Service + "IsOnline?UserID=9804&deviceid=pad-4"), Does.Contain("<a:string>1</a:string>"));
            // Logging out answers 0, sets LINE to "0" and the patrol STATE to 0.
            Assert.That((int)Call("UserLogOut?UserID=9804&deviceid=pad-4")["ResultCode"], Is.EqualTo(0));
            Assert.That(WorkflowData.Scalar("SELECT LINE FROM USERLOGINFO WHERE USERID = 9804"), Is.EqualTo("0"));
            Assert.That(WorkflowData.Scalar("SELECT STATE FROM PATROLMAN WHERE USERID = 9804"), Is.EqualTo(0));
            Assert.That(Site.Get(Service + "IsOnline?UserID=9804&deviceid=pad-4"), Does.Contain("<a:string>0</a:string>"));
            // Asking with another device id than the recorded pad-4 answers -100.
            Assert.That(Site.Get(Service + "IsOnline?UserID=9804&deviceid=other"), Does.Contain("<ResultCode>-100</ResultCode>"));

            Assert.That((int)Call("SetUserOnline?UserID=9804")["ResultCode"], Is.EqualTo(200));
            // Setting the user online again sets LINE back to "1" and raises LOADCOUNT from 3 to
            // 4.
            Assert.That(WorkflowData.Scalar("SELECT LINE + ',' + CAST(LOADCOUNT AS nvarchar) FROM USERLOGINFO WHERE USERID = 9804"), Is.EqualTo("1,4"));
            Assert.That(WorkflowData.Scalar("SELECT STATE FROM PATROLMAN WHERE USERID = 9804"), Is.EqualTo(1));

            WorkflowData.Execute("DELETE FROM CIV_MOBILE_SINGLE_LOGIN WHERE UserID IN (9804, 9805)");
            string single = "INSERT INTO CIV_MOBILE_SINGLE_LOGIN (LoginUserName, UserID, LastGetNotificationTime, isOnline, offLineType) VALUES (@p0, @p1, @p2, 1, 0)";
            WorkflowData.Execute(single, "late", 9804, DateTime.Now.AddHours(-1));
            WorkflowData.Execute(single, "recent", 9805, DateTime.Now);
            // With an interval of 0, user 9804, whose last notification was an hour ago, is marked
            // offline with offLineType 2, while 9805 stays online.
            Site.Get(Service + "CheckLoginState?onlineStateInterval=0");
            Assert.That(WorkflowData.Scalar("SELECT CAST(isOnline AS nvarchar) + ',' + CAST(offLineType AS nvarchar) FROM CIV_MOBILE_SINGLE_LOGIN WHERE UserID = 9804"), Is.EqualTo("0,2"));
            Assert.That(WorkflowData.Scalar("SELECT isOnline FROM CIV_MOBILE_SINGLE_LOGIN WHERE UserID = 9805"), Is.EqualTo(1));

            // CheckSingleLogin answers a fixed message here regardless of the credentials.
            Assert.That((string)Call("CheckSingleLogin?username=mb.zhang&pwd=pass-z&serialnumber=SN1")["ResultMessage"], Is.EqualTo("服务测试"));
        }

        /// <summary>The login code that 002's SMS service keeps in the shared cache (Redis) for the phone.</summary>
        private static void LoginCode(string phone, string code)
        {
            // The code expires after five minutes; the key is the login prefix plus the phone
            // number.
            CityServer.Lawer.Redis.Cache.InsertT("SmsVerificationCode_Login_" + phone, code, DateTime.Now.AddMinutes(5));
        }

        private static JObject WithBasic(string path, string user, string password)
        {
            // f=json is appended with "&", so path must already contain a query string.
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Site.Root + Service + path + "&f=json");
            // The header carries "user:" followed by the AES-encrypted password, Base64-encoded as
            // UTF-8; login operations read their credentials from it.
            request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(user + ":" + SyraTix.Util.AESUtill.doEncryptAES(password)));
            using (var response = (System.Net.HttpWebResponse)request.GetResponse())
                return JObject.Parse(Site.Read(response));
        }

        [Test]
        public void AnSmsCodeSignsInThePhonesUserOnce()
        {
            // Without the cache these sign-ins cannot find any code, so the test stops early with
            // a clear reason.
            Assert.That(CityServer.Lawer.Redis.Cache.IsCacheAvailable(), Is.True, "the Redis that run.sh starts");
            // The number is Zhang's FLOW_USERS.PHONE, which identifies the user to sign in.
            LoginCode("13900009801", "5821");
            string sms = "UserSmsLogin?phoneNumber=13900009801&deviceid=&serialnumber=SN1&deviceInfo=&verificationCode=";
            // A wrong code is refused without using up the stored one, so 5821 still works on the
            // next call.
            Assert.That((string)Call(sms + "1111")["ResultMessage"], Is.EqualTo("验证码错误"));
            JObject login = Call(sms + "5821");
            Assert.That((int)login["ResultCode"], Is.EqualTo(200), (string)login["ResultMessage"]);
            Assert.That((string)login["DataList"][0]["LoginName"], Is.EqualTo("mb.zhang"));
            // A successful sign-in consumes the code, so reusing it is reported as expired or
            // invalid.
            Assert.That((string)Call(sms + "5821")["ResultMessage"], Is.EqualTo("验证码超时或无效"));
            Assert.That((string)Call("UserSmsLogin?phoneNumber=13900000000&deviceid=&serialnumber=SN1&deviceInfo=&verificationCode=1")["ResultMessage"], Is.EqualTo("该手机号未注册"));
        }

        [Test]
        public void APasswordAndAnSmsCodeSignInTogether()
        {
            // A fresh code is stored because the SMS sign-in test may already have used the
            // previous one.
            LoginCode("13900009801", "7314");
            string both = "UserPwdAndSmsLogin?deviceid=&serialnumber=SN1&deviceInfo=&verificationCode=";
            // The password is checked first and the code is not consumed, so the correct retry on
            // the next call still succeeds with 7314.
            Assert.That((string)WithBasic(both + "7314", "mb.zhang", "wrong")["ResultMessage"], Is.EqualTo("密码输入错误！"));
            JObject login = WithBasic(both + "7314", "mb.zhang", "pass-z");
            Assert.That((int)login["ResultCode"], Is.EqualTo(200), (string)login["ResultMessage"]);
            Assert.That((string)WithBasic(both + "7314", "mb.zhang", "pass-z")["ResultMessage"], Is.EqualTo("验证码超时或无效"));
            // Without the Basic header the credentials cannot be read and the call is refused
            // before the code is checked.
            Assert.That((string)Call(both + "7314")["ResultMessage"], Is.EqualTo("登录凭证解析失败"));

            // The plain login takes the same credentials from the header.
            Assert.That((int)WithBasic("UserLogin?userName=&password=&deviceid=&serialnumber=SN1&deviceInfo=&token=", "mb.zhang", "pass-z")["ResultCode"], Is.EqualTo(200));
        }
    }
}
