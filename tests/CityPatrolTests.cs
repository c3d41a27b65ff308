/*
 * Drives the patrol manager's pages and handlers over HTTP against the running site, while rows
 * are seeded and results read back directly through WorkflowData. Call, Json and WithReferer turn
 * alternating name/value pairs into a GET query, and User and Department replace their rows before
 * inserting them, so a test can run again over its own leftovers. Each test seeds rows under ids
 * and names of its own, calls the handlers, and checks both the answer and the tables behind it,
 * with the refused cases checked after the accepted ones. Tests that need a session sign in
 * through MelveTecMessageTests.Browser, after a password hash is written onto the user's
 * FLOW_USERS row.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 001's patrol manager pages (CityPatrol/&lt;folder&gt;/*.aspx, CityPortal/*.aspx) and handlers (*.ashx) with 160's plans:
    /// event kinds and working hours, holidays, states and leaves, patrol men and their phones, plan kinds, cycles and plans,
    /// feedback items and their report, the patrol statistics, the pictures of events. Each test uses users 1001xx and names
    /// of its own, and the year 2032.
    /// </summary>
    [TestFixture]
    public class CityPatrolTests
    {
        /// <summary>
        /// Every handler path the tests pass is relative to this folder, so
        /// "PatrolManager/PatrolSetData.ashx" is requested as
        /// /CityPatrol/PatrolManager/PatrolSetData.ashx.
        /// </summary>
        private const string Patrol = "/CityPatrol/";

        /// <summary>
        /// Answers the raw response text; used where a handler answers plain text such as "1", "0",
        /// "-1" or an error message rather than JSON.
        /// </summary>
        private static string Call(string handler, params string[] pairs)
        {
            return Site.Get(Patrol + handler + "?" + Query(pairs));
        }

        private static string Query(string[] pairs)
        {
            // Reads the array two at a time and escapes only the values, so { "method", "X", "id",
            // "5" } becomes "method=X&id=5"; with an odd count the integer division drops the last
            // element.
            return string.Join("&", Enumerable.Range(0, pairs.Length / 2).Select(i => pairs[2 * i] + "=" + Uri.EscapeDataString(pairs[2 * i + 1])));
        }

        private static JToken Json(string handler, params string[] pairs)
        {
            // Parses the whole body as JSON, so a handler that answers HTML or plain text makes
            // the test fail here with a parse error.
            return JToken.Parse(Call(handler, pairs));
        }

        /// <summary>
        /// Same GET as Call but made with its own request so a Referer header can be set; the
        /// export calls, whose answers carry a link to the written file, go through this.
        /// </summary>
        private static string WithReferer(string handler, params string[] pairs)
        {
            // Site.Root is prepended here because the request is built by hand rather than through
            // Site.Get.
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Patrol + handler + "?" + Query(pairs));
            request.Referer = "http://127.0.0.1:8117/CityInterface/";
            // The response is disposed once its body is read, which releases the connection for
            // the next request.
            using (var response = (HttpWebResponse)request.GetResponse())
                return Site.Read(response);
        }

        /// <summary>
        /// Deletes before inserting so a rerun leaves exactly one FLOW_USERS row and one role row
        /// for the id; the department id is written as given and is not checked against
        /// FLOW_GROUPS.
        /// </summary>
        private static void User(int id, string name, int department)
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", id);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, @p1)", id, name);
            // Clearing every role row of the user first makes the given department the user's only
            // one.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", id);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", id, department);
        }

        /// <summary>
        /// Replaces the group with type 1 and code "1-" plus its id, so department 100101 gets code
        /// "1-100101" and sits under the code "1" that the patrol man tree reads as its root.
        /// </summary>
        private static void Department(int id, string name)
        {
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", id);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型) VALUES (@p0, @p1, @p2, 1)", id, name, "1-" + id);
        }

        [Test]
        public void PagesShowTheirTitleAndControls()
        {
            // Each entry is the page path, the title it must show, then zero or more control ids
            // that must appear in its markup.
            var pages = new[]
            {
                new[] { "CityPatrol/ExPages/UnReadMsgTip.aspx", "未读消息提示" },
                new[] { "CityPatrol/PatrolEvent/PatrolEvents.aspx", "巡检事件", "ok", "cancle" },
                new[] { "CityPatrol/PatrolManager/AllCase.aspx", "全部案件" },
                new[] { "CityPatrol/PatrolManager/AllEvents.aspx", "事件上报", "btnReport", "iptFilePath", "fileupload" },
                new[] { "CityPatrol/PatrolManager/CaseDoing.aspx", "在办案件", "btnEClose" },
                new[] { "CityPatrol/PatrolManager/CaseDone.aspx", "已办案件" },
                new[] { "CityPatrol/PatrolManager/CivPatrolTaskDetail.aspx", "巡检任务明细" },
                new[] { "CityPatrol/PatrolManager/CivPatrolTaskView.aspx", "巡检任务查看" },
                new[] { "CityPatrol/PatrolManager/PatrolMenManager2.aspx", "巡检员管理" },
                new[] { "CityPatrol/PatrolManager/ShortMessage.aspx", "短消息" },
                new[] { "CityPatrol/PatrolManager/TaskInfo_ELNOTO.aspx", "巡检任务信息" },
                new[] { "CityPatrol/PatrolPlan/PatrolAssigned.aspx", "计划分派" },
                new[] { "CityPatrol/PatrolPlan/PatrolFeedbakSet.aspx", "反馈项设置" },
                new[] { "CityPatrol/PatrolPlan/PatrolPlanToDo.aspx", "待办计划" },
                new[] { "CityPatrol/PatrolStatistic/CommonStatistic.aspx", "巡检统计" },
                new[] { "CityPatrol/PatrolStatistic/StatisticArrive_BRARILIN.aspx", "到位统计" },
                new[] { "CityPatrol/PatrolStatistic/StatisticEventSource.aspx", "事件来源统计" },
                new[] { "CityPatrol/PatrolStatistic/StatisticEventSourceV3.aspx", "事件来源统计" },
                new[] { "CityPatrol/PatrolStatistic/StatisticRealMilV2.aspx", "有效里程统计" },
                new[] { "CityPatrol/UserManager/HolidayManager.aspx", "节假日管理", "btnCancel" },
                new[] { "CityPortal/PatrolMenManager.aspx", "巡检员管理" },
                new[] { "CityPortal/PatrolPhoneManager.aspx", "巡检手机管理" },
                new[] { "CityPortal/PatrolPlanCycleMng.aspx", "巡检周期管理" },
                new[] { "Product/Patrol/cityfw/CityPatrol/PatrolStatistic/StatisticRealMil/JL.aspx", "有效里程统计" },
                new[] { "Product/Patrol/cityfw/CityPatrol/PatrolStatistic/StatisticRealMil/XX.aspx", "有效里程统计" },
            };
            // A page passes when its title matches with any whitespace around it, the markup
            // carries a __VIEWSTATE field, and every listed control id appears as id="...".
            foreach (string[] page in pages)
            {
                string html = Site.Get("/" + page[0]);
                // The expected title is placed into the pattern as it stands, so it works here
                // only because none of the listed titles holds a regex special character.
                Assert.That(System.Text.RegularExpressions.Regex.IsMatch(html, @"<title>\s*" + page[1] + @"\s*</title>"), Is.True, page[0]);
                StringAssert.Contains("__VIEWSTATE", html, page[0]);
                foreach (string control in page.Skip(2))
                    StringAssert.Contains("id=\"" + control + "\"", html, page[0]);
            }
            // A page name that does not exist must answer 404 rather than some fallback page.
            using (var response = Site.Send("GET", "/CityPatrol/PatrolManager/NoSuchPage.aspx"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
        }

        /// <summary>
        /// Posts one file to AllEvents.aspx as a single-part multipart body built by hand, under
        /// the field name fileupload that the events page lists among its controls.
        /// </summary>
        private static string Upload(string fileName, byte[] content)
        {
            // A fresh boundary per call; the file's bytes only need to avoid this exact sequence,
            // which a random GUID makes unlikely.
            string boundary = "----patrol" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            // The part header ends with a blank line (two CRLFs), after which the raw file bytes
            // follow directly.
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"fileupload\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            // The closing delimiter is the boundary followed by "--", preceded by the CRLF that
            // ends the file's bytes.
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(head, 0, head.Length);
            body.Write(content, 0, content.Length);
            body.Write(tail, 0, tail.Length);
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + "/CityPatrol/PatrolManager/AllEvents.aspx");
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            // The whole body is buffered first so it can be written to the request stream in one
            // call.
            byte[] data = body.ToArray();
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            using (var response = (HttpWebResponse)request.GetResponse())
                return Site.Read(response);
        }

        /// <summary>
        /// Checks that an uploaded picture is packed into a zip whose path the page hands back, and
        /// that a non-picture produces neither the archive nor the success message.
        /// </summary>
        [Test]
        public void AnEventsPicturesArePackedForItsReport()
        {
            byte[] png;
            // A 4x4 bitmap saved as PNG gives real picture bytes without any file on disk.
            using (var bitmap = new System.Drawing.Bitmap(4, 4))
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                png = memory.ToArray();
            }
            // The file name holds non-ASCII characters, which go into the part header as UTF-8.
            string page = Upload("现场.png", png);
            StringAssert.Contains("文件上传成功", page);
            // Pulls the path out of the script that fills iptFilePath; that script writes each
            // backslash doubled, so every doubled pair is turned back into one before the path is
            // used.
            string zip = System.Text.RegularExpressions.Regex.Match(page, @"#iptFilePath'\)\.val\('([^']+)'\)").Groups[1].Value.Replace("\\\\", "\\");
            StringAssert.EndsWith(".zip", zip);
            // The path is opened directly by this process, with backslashes turned into slashes
            // first, so it must name a file readable from here; the archive must hold exactly one
            // entry and that entry must end in .png.
            using (var archive = new ZipArchive(File.OpenRead(zip.Replace('\\', '/'))))
                Assert.That(archive.Entries.Single().Name, Does.EndWith(".png"));

            // Refused: what is not a picture is not kept; no archive is made.
            string refused = Upload("notes.txt", Encoding.UTF8.GetBytes("not a picture"));
            // The refused upload is checked on two counts: the page shows no archive path and no
            // success message.
            StringAssert.DoesNotContain(".zip", refused);
            StringAssert.DoesNotContain("文件上传成功", refused);
        }

        /// <summary>
        /// Adds, changes and deletes an event kind and a working time through PatrolSetData.ashx,
        /// whose write methods answer "1" on success and "0" when no row was touched.
        /// </summary>
        [Test]
        public void EventKindsAndWorkingHoursAreKept()
        {
            const string set = "PatrolManager/PatrolSetData.ashx";
            Assert.That(Call(set, "method", "InsertEventtype", "source", "巡检上报", "etype", "井盖破损1001"), Is.EqualTo("1"));
            // The name made for this test is unique, so Single finds the new kind and yields the
            // id the later calls need.
            JToken kind = Json(set, "method", "GetAllPatrolType").Single(k => (string)k["etype"] == "井盖破损1001");
            Assert.That(Call(set, "method", "UpdateEventtype", "id", (string)kind["id"], "source", "热线上报", "etype", "井盖缺失1001"), Is.EqualTo("1"));
            // The kind is found again by id because the update changed its name.
            Assert.That((string)Json(set, "method", "GetAllPatrolType").Single(k => (string)k["id"] == (string)kind["id"])["source"], Is.EqualTo("热线上报"));
            Assert.That(Call(set, "method", "DelEventtype", "id", (string)kind["id"]), Is.EqualTo("1"));
            // Deleting the same id a second time touches no row, so the handler answers "0"
            // instead of "1".
            Assert.That(Call(set, "method", "DelEventtype", "id", (string)kind["id"]), Is.EqualTo("0"));

            Assert.That(Call(set, "method", "InsertWorkTime", "sttime", "07:10", "endtime", "15:10", "remark", "早班1001"), Is.EqualTo("1"));
            // Working times are found by their remark, since that is the one value the test owns.
            JToken hours = Json(set, "method", "GetAllWorkTime").Single(t => (string)t["remark"] == "早班1001");
            Assert.That(Call(set, "method", "UpdateWorkTime", "timeid", (string)hours["timeid"], "sttime", "07:30", "endtime", "15:30", "remark", "早班1001"), Is.EqualTo("1"));
            // The stored start time comes back in the same hh:mm form it was sent in.
            Assert.That((string)Json(set, "method", "GetAllWorkTime").Single(t => (string)t["remark"] == "早班1001")["sttime"], Is.EqualTo("07:30"));
            Assert.That(Call(set, "method", "DelWorkTime", "timeid", (string)hours["timeid"]), Is.EqualTo("1"));
        }

        /// <summary>
        /// Covers holidays, user states and leaves through UserManagerData.ashx, whose JSON answers
        /// carry Say.StatusCode: "0000" on success, "3001" when times are missing, "5001" when the
        /// state id is not a number.
        /// </summary>
        [Test]
        public void HolidaysStatesAndLeavesAreKept()
        {
            const string users = "UserManager/UserManagerData.ashx";
            JToken added = Json(users, "method", "AddHoliday", "stime", "2032-10-01", "etime", "2032-10-07", "remark", "国庆1001", "type", "法定");
            Assert.That((string)added["Say"]["StatusCode"], Is.EqualTo("0000"));
            // The search range holds only the holiday's first days while the holiday runs past it,
            // so the holiday is found as long as the two spans overlap.
            JToken holiday = Json(users, "method", "GetHoliday", "stime", "2032-09-30", "etime", "2032-10-02")["rows"].Single(h => (string)h["remark"] == "国庆1001");
            Assert.That((string)Json(users, "method", "UpdateHoliday", "id", (string)holiday["id"], "stime", "2032-10-01", "etime", "2032-10-08", "remark", "国庆1001", "type", "法定")["Say"]["StatusCode"], Is.EqualTo("0000"));
            Assert.That((string)Json(users, "method", "DeleteHoliday", "id", (string)holiday["id"])["Say"]["StatusCode"], Is.EqualTo("0000"));
            // After the delete the same search no longer finds the remark.
            Assert.That(Json(users, "method", "GetHoliday", "stime", "2032-09-30", "etime", "2032-10-02")["rows"].Any(h => (string)h["remark"] == "国庆1001"), Is.False);
            // Refused: a holiday without its times.
            JToken refused = Json(users, "method", "AddHoliday", "stime", "", "etime", "2032-10-07");
            Assert.That((string)refused["Say"]["StatusCode"], Is.EqualTo("3001"));

            // The state added here becomes the leave kind below, and its id is passed as sid.
            Assert.That((string)Json(users, "method", "AddUserState", "sname", "调休1001")["Say"]["StatusCode"], Is.EqualTo("0000"));
            // The state's id is read back from the list by the name made for it.
            string state = (string)Json(users, "method", "GetUserState")["rows"].Single(s => (string)s["tname"] == "调休1001")["id"];

            Department(100101, "巡检一班1001");
            User(100102, "巡检员1001甲", 100101);
            // A task unit with TASKSTATE 0 that falls inside the leave's days; the leave must
            // change its state and deleting the leave must set it back.
            WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE USERID = 100102");
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (USERID, TASKSTART, TASKEND, TASKSTATE) VALUES (100102, '2032-03-02 08:00:00', '2032-03-02 17:00:00', 0)");
            // The multi-user form takes the user ids in uid; one user is enough for the checks
            // below.
            JToken leave = Json(users, "method", "AddUserLeaveRecordMul", "uid", "100102", "stime", "2032-03-01", "etime", "2032-03-03", "sid", state, "remark", "调休1001");
            Assert.That((string)leave["Say"]["StatusCode"], Is.EqualTo("0000"));
            // Only one leave exists for this user at this point, so Single both finds it and
            // proves no second record was made.
            JToken record = Json(users, "method", "GetUserLeaveRecord", "uid", "100102")["rows"].Single();
            Assert.That((string)record["uname"], Is.EqualTo("巡检员1001甲"));
            // The record names the user and the kind through their ids, so uname and ltypename are
            // joins back to FLOW_USERS and the state list.
            Assert.That((string)record["ltypename"], Is.EqualTo("调休1001"));
            // The task in the leave is no longer to be done.
            Assert.That(WorkflowData.Scalar("SELECT TASKSTATE FROM PATROL_TASKUNIT WHERE USERID = 100102").ToString(), Is.Not.EqualTo("0"));
            // The task state is compared as text because Scalar answers an object; any value but
            // "0" passes the check above, and after the delete it must be exactly "0" again.
            Assert.That((string)Json(users, "method", "DeleteUserLeaveRecord", "id", (string)record["id"])["Say"]["StatusCode"], Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT TASKSTATE FROM PATROL_TASKUNIT WHERE USERID = 100102").ToString(), Is.EqualTo("0"));
            // One user's leave; refused without its days.
            Assert.That((string)Json(users, "method", "AddUserLeaveRecord", "uid", "100102", "stime", "2032-04-01", "etime", "2032-04-02", "sid", state, "remark", "病假1001")["Say"]["StatusCode"], Is.EqualTo("0000"));
            // The earlier record was deleted, so this again is the user's only one.
            JToken single = Json(users, "method", "GetUserLeaveRecord", "uid", "100102")["rows"].Single();
            // The leave's remark was different, yet ltypename still shows the state's name, so the
            // kind comes from sid and not from the remark.
            Assert.That((string)single["ltypename"], Is.EqualTo("调休1001"));
            // Removed so a rerun again finds exactly one record per Single.
            Json(users, "method", "DeleteUserLeaveRecord", "id", (string)single["id"]);
            // An empty start time is refused with "3001", as for holidays.
            Assert.That((string)Json(users, "method", "AddUserLeaveRecord", "uid", "100102", "stime", "", "etime", "2032-04-02", "sid", state)["Say"]["StatusCode"], Is.EqualTo("3001"));
            // The patrol men's states of the map's legend: frozen, normal and the kinds kept here, with their codes.
            Assert.That(Json("PatrolManager/DataPatrolMan.ashx", "method", "GetPatrolmanStateList")["GetMe"].Select(s => (string)s["PState"] + "/" + (string)s["PStateCode"]), Does.Contain("调休1001/" + state).And.Contain("冻结/-1"));
            // Once the state is deleted it must also vanish from the legend of the patrol man
            // states.
            Assert.That((string)Json(users, "method", "DeleteUserState", "sid", state)["Say"]["StatusCode"], Is.EqualTo("0000"));
            Assert.That(Json("PatrolManager/DataPatrolMan.ashx", "method", "GetPatrolmanStateList")["GetMe"].Select(s => (string)s["PState"]), Does.Not.Contain("调休1001"));
            // Refused: a leave of a kind that is not a number; a password changed by no one signed in.
            Assert.That((string)Json(users, "method", "AddUserLeaveRecordMul", "uid", "100102", "stime", "2032-03-01", "etime", "2032-03-03", "sid", "x")["Say"]["StatusCode"], Is.EqualTo("5001"));
            // Without a signed-in session the password change answers with its not-signed-in
            // message rather than a status code.
            Assert.That((string)Json(users, "method", "UpdatePwd", "OldPwd", "a", "NewPwd", "b")["Say"]["Message"], Is.EqualTo("用户未登录或已自动退出"));
        }

        /// <summary>
        /// Relates phones to a patrol man, moves him to another phone, freezes, reactivates and
        /// deletes him through DataPatrolMan.ashx, checking the phone list and the patrol man list
        /// at each step.
        /// </summary>
        [Test]
        public void PatrolMenAreGivenPhonesFrozenAndDeleted()
        {
            const string men = "PatrolManager/DataPatrolMan.ashx";
            Department(100111, "巡检二班1001");
            User(100112, "巡检员1001乙", 100111);
            // The patrol man row and both phone numbers are cleared first, so the phones start out
            // unrelated and RelatePhone creates the man's row.
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID = 100112");
            WorkflowData.Execute("DELETE FROM PATROL_PHONE WHERE PHONE_NUMBER IN ('1390100111', '1390100112')");
            WorkflowData.Execute("INSERT INTO PATROL_PHONE (PHONE_NUMBER) VALUES ('1390100111'), ('1390100112')");
            // The phone ids are made by the database, so they are read back by number.
            string phone = WorkflowData.Scalar("SELECT PHONE_ID FROM PATROL_PHONE WHERE PHONE_NUMBER = '1390100111'").ToString();
            string other = WorkflowData.Scalar("SELECT PHONE_ID FROM PATROL_PHONE WHERE PHONE_NUMBER = '1390100112'").ToString();

            // A phone that no patrol man holds is listed as unused; after RelatePhone it must be
            // gone from that list.
            Assert.That(Json(men, "method", "GetNousedPhone").Any(p => (string)p["phonenumber"] == "1390100111"), Is.True);
            Assert.That(Call(men, "method", "RelatePhone", "userid", "100112", "phoneid", phone), Is.EqualTo("1"));
            // The listing joins the man to his phone number and to his department's name.
            JToken man = Json(men, "method", "GetAllPatrolMan").Single(m => (string)m["userid"] == "100112");
            Assert.That((string)man["PHONE"], Is.EqualTo("1390100111"));
            Assert.That((string)man["DEPARTMENT"], Is.EqualTo("巡检二班1001"));
            Assert.That(Json(men, "method", "GetNousedPhone").Any(p => (string)p["phonenumber"] == "1390100111"), Is.False);
            // An empty extent still counts as a valid move from the old phone to the new one.
            Assert.That(Call(men, "method", "UpdateRelatePhone", "userid", "100112", "oldphoneid", phone, "newphoneid", other, "extent", ""), Is.EqualTo("1"));
            // A successful state change answers an empty body; the same call after the man is
            // deleted answers the failure text.
            Assert.That(Call(men, "method", "UpdatePatrolmanState", "userid", "100112", "state", "2"), Is.Empty);

            // From here on the man holds the second phone, so that id is the one passed.
            Assert.That((string)Json(men, "method", "FrozenPatrolman", "userid", "100112", "phoneid", other)["Say"]["StatusCode"], Is.EqualTo("0000"));
            // After freezing, the listing reports this man's frozen column as "0".
            Assert.That((string)Json(men, "method", "GetAllPatrolMan").Single(m => (string)m["userid"] == "100112")["frozen"], Is.EqualTo("0"));
            Assert.That((string)Json(men, "method", "ActivePatrolman", "userid", "100112", "phoneid", other)["Say"]["StatusCode"], Is.EqualTo("0000"));
            // The department appears in the department list as soon as one patrol man is in it.
            Assert.That(Json(men, "method", "GetALLPartment").Any(d => (string)d["departmentname"] == "巡检二班1001"), Is.True);
            // Only one user is in this department, so Single fails if the lookup brings in anyone
            // else.
            Assert.That((string)Json(men, "method", "GetPersonByPartment", "PartmentID", "100111").Single()["username"], Is.EqualTo("巡检员1001乙"));
            // Once deleted, a second delete of the same man is answered "1003".
            Assert.That((string)Json(men, "method", "DeletePatrolman", "userid", "100112", "phoneid", other)["Say"]["StatusCode"], Is.EqualTo("0000"));
            // Refused: a patrol man who is not there; a state that cannot be set.
            Assert.That((string)Json(men, "method", "DeletePatrolman", "userid", "100112", "phoneid", other)["Say"]["StatusCode"], Is.EqualTo("1003"));
            // The state change that answered empty earlier now fails because the man is gone.
            Assert.That(Call(men, "method", "UpdatePatrolmanState", "userid", "100112", "state", "2"), Is.EqualTo("修改巡检员状态失败"));
        }

        /// <summary>
        /// Sets, freezes, activates, unrelates and deletes a patrol user through
        /// DataPatrolMan.ashx, reading the PATROLMAN row back after each step as
        /// "phone|type|exist".
        /// </summary>
        [Test]
        public void PatrolUsersAreSetFrozenActivatedAndDeleted()
        {
            const string men = "PatrolManager/DataPatrolMan.ashx";
            Department(100161, "巡检五班1001");
            User(100162, "巡检员1001戊", 100161);
            User(100163, "职员1001己", 100161);
            // Both users start without a PATROLMAN row; only 100162 is then made a patrol man, so
            // the two fall on opposite sides of each patrol-versus-common lookup.
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID IN (100162, 100163)");
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (100162, 0, 1)");
            // A missing phone reads as 0 and a missing type as empty, and with no row at all the
            // query answers null, which is what the delete is checked against.
            Func<string> man = () => WorkflowData.Scalar("SELECT CAST(ISNULL(PHONE_ID, 0) AS nvarchar(10)) + '|' + ISNULL(TYPE, '') + '|' + CAST(EXIST AS nvarchar(10)) FROM PATROLMAN WHERE USERID = 100162")?.ToString();

            // Lists every user of the department, patrol man or not, in this order.
            Assert.That(Json(men, "method", "GetPersonByDepartment", "PartmentID", "100161").Select(u => (string)u["username"]), Is.EqualTo(new[] { "巡检员1001戊", "职员1001己" }));
            // The common-user lookup leaves out anyone with a PATROLMAN row.
            Assert.That(Json(men, "method", "GetCommonUserByDept", "deptid", "100161").Select(u => (string)u["username"]), Is.EqualTo(new[] { "职员1001己" }), "not a patrol man yet");
            const string plans = "PatrolPlan/PatrolPlanData.ashx";
            Assert.That(Json(plans, "method", "GetPatrolmanByDept", "deptid", "100161").Select(u => (string)u["username"]), Does.Contain("巡检员1001戊"));
            // GetUserByDept starts its list with a 全部 entry and, like GetCommonUserByDept, leaves
            // out the patrol man.
            Assert.That(Json(plans, "method", "GetUserByDept", "deptid", "100161").Select(u => (string)u["username"]), Is.EqualTo(new[] { "全部", "职员1001己" }));
            // The department is listed because one patrol man is in it.
            Assert.That(Json(plans, "method", "GetPatrolDepartment").Select(d => (string)d["Department"]), Does.Contain("巡检五班1001"), "a patrol man's department");
            // Sets phone 5 and type 2 while EXIST stays 1, so the row reads "5|2|1".
            Assert.That((string)Json(men, "method", "UpdatePatrolUser", "userid", "100162", "phoneid", "5", "usertype", "2")["Say"]["StatusCode"], Is.EqualTo("0000"));
            Assert.That(man(), Is.EqualTo("5|2|1"));
            // Freezing only turns EXIST to 0 and leaves the phone and type as they were.
            Json(men, "method", "FrozenPatrolUser", "userid", "100162", "phoneid", "5", "usertype", "2");
            Assert.That(man(), Is.EqualTo("5|2|0"));
            Json(men, "method", "ActivePatrolUser", "userid", "100162", "phoneid", "5", "usertype", "2");
            Assert.That(man(), Is.EqualTo("5|2|1"));
            // Unrelating the phone sets PHONE_ID to null, which the read maps to 0, while type and
            // existence stay.
            Assert.That(Call(men, "method", "DelRelatePhone", "userid", "100162", "phoneid", "5"), Is.EqualTo("1"));
            Assert.That(man(), Is.EqualTo("0|2|1"));
            // Freezing a plain user marks the 状态 column of FLOW_USERS instead of a PATROLMAN row.
            Assert.That((string)Json(men, "method", "FrozenUser", "userid", "100163", "phoneid", "")["Say"]["StatusCode"], Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT 状态 FROM FLOW_USERS WHERE 用户ID = 100163").ToString(), Is.EqualTo("冻结"));
            // Deleting removes the PATROLMAN row entirely rather than clearing EXIST.
            Json(men, "method", "DeletePatrolUser", "userid", "100162", "phoneid", "5", "usertype", "2");
            Assert.That(man(), Is.Null);
            // Refused: a patrol man who is no longer there; no user named.
            Assert.That((string)Json(men, "method", "FrozenPatrolUser", "userid", "100162", "phoneid", "5", "usertype", "2")["Say"]["StatusCode"], Is.EqualTo("1003"));
            // With an empty user id the answer's Say part carries the code EX13001.
            StringAssert.Contains("EX13001", Json(men, "method", "UpdatePatrolUser", "userid", "", "phoneid", "5", "usertype", "2")["Say"].ToString());
        }

        /// <summary>
        /// Adds a parent and a child plan kind and a cycle through PatrolPlanData.ashx, seeds an
        /// area and a plan in the tables, then checks the lookups, renames, the cycle and kind
        /// changes, and the refusals.
        /// </summary>
        [Test]
        public void PlanKindsCyclesAndPlansAreKeptAndFound()
        {
            const string plans = "PatrolPlan/PatrolPlanData.ashx";
            // pid 0 makes a top-level kind; the child below is made with the parent's id as pid.
            Assert.That(Call(plans, "method", "InsertPlanType", "pid", "0", "ptype", "管网巡检1001"), Is.EqualTo("1"));
            string parent = (string)Json(plans, "method", "GetPatrolPType").Single(t => (string)t["name"] == "管网巡检1001")["id"];
            Assert.That(Call(plans, "method", "InsertPlanType", "pid", parent, "ptype", "阀门巡检1001"), Is.EqualTo("1"));
            string child = (string)Json(plans, "method", "GetPatrolCType", "pid", parent).Single(t => (string)t["name"] == "阀门巡检1001")["id"];
            // A cycle of length 10 in the unit 天; its id ties the seeded plan to it.
            Assert.That(Call(plans, "method", "InsertPlanCycle", "cycle", "每旬1001", "timelen", "10", "timeunit", "天"), Is.EqualTo("1"));
            JToken cycle = Json(plans, "method", "GetPlanCycle").Single(c => (string)c["cycle"] == "每旬1001");

            // The area and plan are written straight into the tables, the plan joined to the child
            // kind and the cycle by id.
            WorkflowData.Execute("DELETE FROM PATROL_PLANAREA WHERE AREANAME = N'东区1001'");
            WorkflowData.Execute("INSERT INTO PATROL_PLANAREA (AREANAME, AREATYPE) VALUES (N'东区1001', 1)");
            WorkflowData.Execute("DELETE FROM PATROL_PLANTBL WHERE PLANNAME = N'东区阀门1001'");
            WorkflowData.Execute("INSERT INTO PATROL_PLANTBL (PLANNAME, PLANTYPEID, AREAID, ISFEEDBACK, PLAN_MAKER, PLAN_CREATETIME, PLANCYCLEID, ISOPEN, ISTEMP, ISEXIT) "
                + "SELECT N'东区阀门1001', @p0, ID, 1, N'计划员', '2032-04-01 09:00:00', @p1, 1, 0, 1 FROM PATROL_PLANAREA WHERE AREANAME = N'东区1001'", child, (string)cycle["id"]);

            // Empty start and end times and area 0 still find the plan, so total must be exactly 1
            // for its unique name.
            JToken byFilter = Json(plans, "method", "GetPatrolPlanByFilter", "pname", "东区阀门1001", "ptype", parent, "ctype", child, "stime", "", "etime", "", "parea", "0");
            Assert.That((int)byFilter["total"], Is.EqualTo(1));
            JToken byFilter2 = Json(plans, "method", "GetPatrolPlanByFilter2", "pname", "东区阀门1001", "ptype", parent, "ctype", child, "stime", "", "etime", "", "parea", "0");
            Assert.That(byFilter2.ToString(), Does.Contain("东区1001"), byFilter2.ToString());
            // A name holding an apostrophe must still be answered with "0000" rather than an
            // error.
            Assert.That((string)Json(plans, "method", "GetPatrolPlanByFilter", "pname", "O'NEIL", "stime", "", "etime", "")["StatusCode"], Is.EqualTo("0000"), "a name with an apostrophe");
            // GetPatrolPlanByC joins the plan to its area and cycle by name, which the two checks
            // below read.
            JToken byC = Json(plans, "method", "GetPatrolPlanByC", "planname", "东区阀门1001");
            Assert.That((string)byC["rows"].Single()["AREANAME"], Is.EqualTo("东区1001"));
            Assert.That((string)byC["rows"].Single()["PLANCYCLE"], Is.EqualTo("每旬1001"));
            Assert.That(Json(plans, "method", "GetPatrolPlanArea2").Any(a => a.ToString().Contains("东区1001")), Is.True);
            // The choices of the plan pages: cycles, kinds under a parent, areas (all of them; the patrol's own, type 0, after 全部), feedback items of a kind.
            Assert.That(Json(plans, "method", "GetPatrolPlanCycle").Select(c => (string)c["PLANCYCLE"]), Does.Contain("每旬1001"));
            // GetPatrolPlanType lists kinds that have a parent, so the child is there and its
            // parent is not.
            Assert.That(Json(plans, "method", "GetPatrolPlanType").Select(c => (string)c["PLANTYPE"]), Does.Contain("阀门巡检1001").And.Not.Contain("管网巡检1001"));
            Assert.That(Json(plans, "method", "GetPatrolPlanArea").Select(c => (string)c["AREANAME"]), Does.Contain("东区1001"));
            // GetPtype does the opposite: only top-level kinds.
            Assert.That(Json(plans, "method", "GetPtype").Select(c => (string)c["text"]), Does.Contain("管网巡检1001").And.Not.Contain("阀门巡检1001"), "the parent kinds");
            // GetPlanType nests each child under its parent, and this parent has exactly one
            // child.
            JToken tree = Json(plans, "method", "GetPlanType").Single(t => (string)t["text"] == "管网巡检1001");
            Assert.That(tree["children"].Select(c => (string)c["text"]), Is.EqualTo(new[] { "阀门巡检1001" }));
            // The area seeded here has AREATYPE 1, so GetPatrolPlanArea3, which begins with 全部 and
            // shows the patrol's own type-0 areas, leaves it out.
            JToken own = Json(plans, "method", "GetPatrolPlanArea3");
            Assert.That(new[] { (string)own[0]["name"], own.Any(a => (string)a["name"] == "东区1001").ToString() }, Is.EqualTo(new[] { "全部", "False" }));
            // A feedback item of the child kind; GetFBItemByTypeID answers its description and
            // event description as fieldname/eventdesc.
            WorkflowData.Execute("INSERT INTO PATROL_FBBASEINFO (PLANTYPEID, FB_DESC, FB_TYPE, FB_GROUP, EVENT_DESC) VALUES (@p0, N'阀门状态', 'text', N'阀门', N'阀门损坏')", child);
            Assert.That(Json(plans, "method", "GetFBItemByTypeID", "typeid", child).Select(i => (string)i["fieldname"] + "/" + (string)i["eventdesc"]), Is.EqualTo(new[] { "阀门状态/阀门损坏" }));
            // An empty kind id answers an empty list rather than every item.
            Assert.That(Json(plans, "method", "GetFBItemByTypeID", "typeid", ""), Is.Empty, "no kind");
            string id = (string)byC["rows"].Single()["ID"];
            // The rename is keyed by id and checked by the old name as well; after it only the new
            // name finds the plan.
            JToken renamed = Json(plans, "method", "UpdatePlanName", "id", id, "oldname", "东区阀门1001", "newname", "东区阀门1001改");
            Assert.That(renamed.ToString(), Does.Contain("0000"));
            Assert.That((int)Json(plans, "method", "GetPatrolPlanByC", "planname", "东区阀门1001改")["total"], Is.EqualTo(1));
            // A new name with an apostrophe is also accepted with "0000".
            Assert.That(Call(plans, "method", "UpdatePlanName", "id", id, "oldname", "东区阀门1001改", "newname", "O'NEIL1001"), Does.Contain("0000"), "a name with an apostrophe");

            // Cycle changes and deletes answer "1" on success, as the kind change does.
            Assert.That(Call(plans, "method", "UpdatePlanCycle", "id", (string)cycle["id"], "cycle", "每旬1001", "timelen", "11", "timeunit", "天"), Is.EqualTo("1"));
            Assert.That(Call(plans, "method", "DelPlanCycle", "id", (string)cycle["id"]), Is.EqualTo("1"));
            Assert.That(Call(plans, "method", "UpdatePlanType", "id", child, "pid", parent, "ptype", "闸阀巡检1001"), Is.EqualTo("1"));
            // Refused: a kind that plans still have; a name another plan has; a plan of no name.
            Assert.That(Call(plans, "method", "DelPlanType", "id", child), Is.EqualTo("-1"));
            // A name no plan has answers total 0 rather than an error.
            Assert.That((int)Json(plans, "method", "GetPatrolPlanByC", "planname", "无此计划1001")["total"], Is.EqualTo(0));
            WorkflowData.Execute("DELETE FROM PATROL_PLANTBL WHERE PLANNAME = N'西区阀门1001'");
            // A second plan of the same kind is seeded, which is what makes the rename to its name
            // clash and keeps the kind in use.
            WorkflowData.Execute("INSERT INTO PATROL_PLANTBL (PLANNAME, PLANTYPEID, ISEXIT, ISTEMP) VALUES (N'西区阀门1001', @p0, 1, 0)", child);
            // Renaming to a name another plan already has is refused with 该计划名称已存在.
            StringAssert.Contains("该计划名称已存在", Call(plans, "method", "UpdatePlanName", "id", id, "oldname", "东区阀门1001改", "newname", "西区阀门1001"));
            // A plan deleted is kept out of use (ISEXIT 0).
            string west = WorkflowData.Scalar("SELECT ID FROM PATROL_PLANTBL WHERE PLANNAME = N'西区阀门1001'").ToString();
            // DeletePlanById answers "1" but leaves the row in place with ISEXIT 0, which the next
            // check reads.
            Assert.That(Call(plans, "method", "DeletePlanById", "id", west), Is.EqualTo("1"));
            Assert.That(WorkflowData.Scalar("SELECT ISEXIT FROM PATROL_PLANTBL WHERE ID = @p0", west).ToString(), Is.EqualTo("0"));
            // The feedback item is removed so the next run's GetFBItemByTypeID check sees only its
            // own row.
            WorkflowData.Execute("DELETE FROM PATROL_FBBASEINFO WHERE PLANTYPEID = @p0", child);
        }

        /// <summary>
        /// Builds the plan flow and a department for each step, creates a plan case, dispatches it
        /// to a patrol man, checks the task units it makes, then works the dispatcher's boxes in a
        /// signed-in session.
        /// </summary>
        [Test]
        public void APlansCaseIsMadeWithThePatrolMenItMayGoTo()
        {
            // The plan flow (code 1002, as 160's plan case names it): 计划分派 by the dispatching department, then 巡检反馈 by the patrol's.
            WorkflowData.EnsureFlow();
            // Activity ids are the flow id times 100 plus the node number, as CaseFlows builds
            // them.
            const int flow = 100150, dispatch = 10015001, feedback = 10015002;
            Department(100151, "调度室1001");
            Department(100152, "巡检四班1001");
            User(100153, "调度员1001", 100151);
            User(100154, "巡检员1001丁", 100152);
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID = 100154");
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (100154, 0, 1)");
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1)", dispatch, feedback);
            WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", flow);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
            // Any flow already holding code 1002 is removed along with this one, so the plan case
            // can only find the flow made here.
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0 OR 流程编码 = '1002'", flow);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'巡检计划', '1002', 5, 1, 'XJ', N'巡检', 0, 1, @p1)", flow, DateTime.Now.Year);
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            // The first node is type 1, the start; the second is type 0.
            WorkflowData.Execute(node, dispatch, flow, 1, "计划分派", 1);
            WorkflowData.Execute(node, feedback, flow, 2, "巡检反馈", 0);
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", flow);
            // Each step is given to a department, not a user, so whoever is in that department may
            // take it.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, 100151)", dispatch);
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, 100152)", feedback);
            WorkflowData.Execute("DELETE FROM PATROL_PLANTBL WHERE PLANNAME = N'北区管网1001'");
            WorkflowData.Execute("DELETE FROM PATROL_EQUIPS WHERE EQUIP_TYPE = N'阀门1001'");
            // The entity list holds three ids, split by a comma and a bar; the three zeros of
            // ISARRIVE and POINTNUM 3 below come from this.
            WorkflowData.Execute("INSERT INTO PATROL_EQUIPS (EQUIP_TYPE, EQUIP_ENTITIES) VALUES (N'阀门1001', 'F1,F2|F3')");
            // EQUIP_ENTITYIDS holds the id of the equipment row, not the entities themselves.
            WorkflowData.Execute("INSERT INTO PATROL_PLANTBL (PLANNAME, ISEXIT, ISTEMP, EQUIP_ENTITYIDS) SELECT N'北区管网1001', 1, 0, MAX(ID) FROM PATROL_EQUIPS WHERE EQUIP_TYPE = N'阀门1001'");
            string plan = WorkflowData.Scalar("SELECT ID FROM PATROL_PLANTBL WHERE PLANNAME = N'北区管网1001'").ToString();

            const string plans = "PatrolPlan/PatrolPlanData.ashx";
            // selectdefault 0 is passed as it stands; the case comes back in ResultMessage with
            // ResultCode 200.
            JToken made = Json(plans, "method", "CreatePlanCase", "UserID", "100153", "planCaseName", "北区管网1001", "planid", plan, "selectdefault", "0");
            Assert.That((int)made["ResultCode"], Is.EqualTo(200), made.ToString());
            string caseNo = (string)made["ResultMessage"];
            // A new case starts at the dispatching step, 计划分派.
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo("计划分派"));
            // DataList of the answer names the patrol man the case may be handed to.
            StringAssert.Contains("巡检员1001丁", made["DataList"].ToString());
            // The tree of whom the dispatching step may hand the plan to: the patrol's department and its man; no tree for a step that is not there.
            string step = WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString();
            // The tree is asked for by the ID0 of the case's current doing row.
            JToken tree = Json(plans, "method", "GetDispatchTree", "ID0", step);
            Assert.That((bool)tree["success"], Is.True);
            StringAssert.Contains("巡检员1001丁", tree["tree"].ToString());
            // An ID0 that has no doing row is answered with a status other than 200.
            using (var response = Site.Send("GET", Patrol + plans + "?method=GetDispatchTree&ID0=0"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));

            // Dispatched, the case goes on to the patrol man's feedback, and the plan keeps its record of it with his department.
            WorkflowData.Execute("DELETE FROM PATROL_PLANCYCLE WHERE PLANCYCLE = N'每天1001'");
            // A one-day cycle whose id is passed as cid in the dispatch.
            WorkflowData.Execute("INSERT INTO PATROL_PLANCYCLE (PLANCYCLE, TIMELEN, TIMEUNIT, TIMES, ISEXIST) VALUES (N'每天1001', 1, 'DAY', 1, 1)");
            string cycle = WorkflowData.Scalar("SELECT ID FROM PATROL_PLANCYCLE WHERE PLANCYCLE = N'每天1001'").ToString();
            // The dispatch span runs from a Friday to the following Monday with weekend 0;
            // undertakemanid is the patrol man who takes the feedback step.
            JToken dispatched = Json(plans, "method", "DispatchPlan", "caseno", caseNo, "taskname", "", "planIds", plan, "chkPlan", "北区管网1001", "undertakemanid", "100154",
                "undertakeman", "巡检员1001丁", "begintime", "2032-08-06", "endtime", "2032-08-09", "desc", "请巡检", "count", "1", "cid", cycle, "weekend", "0", "UserID", "100153", "UserTrueName", "调度员1001");
            Assert.That((int)dispatched["ResultCode"], Is.EqualTo(200), dispatched.ToString());
            // The case moves on to 巡检反馈 and into the patrol man's hands.
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo("巡检反馈"), dispatched.ToString());
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo("100154"));
            // PATROL_PLANFLOW keeps the patrol man's id and name, his department's name and the
            // dispatcher's name.
            Assert.That(WorkflowData.Scalar("SELECT CAST(USERID AS nvarchar(20)) + '|' + PATROLMANNAME + '|' + PATROL_AGENCY + '|' + ASSIGNER FROM PATROL_PLANFLOW WHERE Plan_ID = @p0 AND CASENO = @p1", plan, caseNo),
                Is.EqualTo("100154|巡检员1001丁|巡检四班1001|调度员1001"), dispatched.ToString());
            // Its task units (InitTaskTBL): a day each from Friday to the last day, the weekend left out, a 0 for each of the plan's three valves.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROL_TASKUNIT u JOIN PATROL_PLANFLOW f ON f.ID = u.PLANFLOWID WHERE f.CASENO = @p0", caseNo).ToString(), Is.EqualTo("2"));
            // Friday through Monday with the weekend left out leaves two units; both read the same
            // here, so MIN over the joined string still checks each one.
            Assert.That(WorkflowData.Scalar("SELECT MIN(CAST(u.USERID AS nvarchar(20)) + '|' + ISARRIVE + '|' + CAST(POINTNUM AS nvarchar(20))) FROM PATROL_TASKUNIT u JOIN PATROL_PLANFLOW f ON f.ID = u.PLANFLOWID WHERE f.CASENO = @p0", caseNo), Is.EqualTo("100154|0,0,0|3"));
            // The latest unit starts on the Monday and the earliest ends at the midnight that
            // begins the Saturday, so each unit spans one whole day.
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT MAX(TASKSTART) FROM PATROL_TASKUNIT u JOIN PATROL_PLANFLOW f ON f.ID = u.PLANFLOWID WHERE f.CASENO = @p0", caseNo)), Is.EqualTo(new DateTime(2032, 8, 9)));
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT MIN(TASKEND) FROM PATROL_TASKUNIT u JOIN PATROL_PLANFLOW f ON f.ID = u.PLANFLOWID WHERE f.CASENO = @p0", caseNo)), Is.EqualTo(new DateTime(2032, 8, 7)));
            // The dispatcher's boxes, signed in through the portal: the plan's case done (with its plan), drawn back to his new cases, deleted.
            WorkflowData.Execute("UPDATE FLOW_USERS SET 工号 = 'patrol1001.d', PASSWORD = @p0 WHERE 用户ID = 100153", ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash("pw1001"));
            // The Browser keeps the session cookie from SignIn, so every Send below runs as the
            // dispatcher.
            var browser = new MelveTecMessageTests.Browser();
            browser.SignIn("patrol1001.d", "pw1001");
            string box = Patrol + plans + "?method=";
            // After the dispatch the case is among the dispatcher's done cases; the box is paged
            // by page and rows in the posted body.
            JToken done = JToken.Parse(browser.Send(box + "GetPlanDone", "page=1&rows=100"));
            StringAssert.Contains(caseNo, done.ToString());
            // PlanDoneDesc answers the plan behind the case, whose name is the plan's.
            Assert.That((string)JToken.Parse(browser.Send(box + "PlanDoneDesc&caseno=" + caseNo)).Single()["pname"], Is.EqualTo("北区管网1001"));
            string doneStep = (string)done["rows"].Single(r => (string)r["caseno"] == caseNo)["id"];
            // Drawing back the done step answers an empty body and puts the case among his undone
            // ones.
            Assert.That(browser.Send(box + "PlanDoneDrowBack&id=" + doneStep), Is.Empty);
            JToken undone = JToken.Parse(browser.Send(box + "GetPlanUndone", "page=1&rows=100"));
            Assert.That((string)undone["rows"].Single(r => (string)r["caseno"] == caseNo)["cname"], Is.EqualTo("北区管网1001"));
            // The name search finds the case by its plan name.
            StringAssert.Contains(caseNo, browser.Send(box + "GetPlanDoneByC", "casename=" + Uri.EscapeDataString("北区管网1001")));
            // A name holding an apostrophe finds nothing and still answers a total.
            Assert.That((int)JToken.Parse(browser.Send(box + "GetPlanDoneByC", "casename=" + Uri.EscapeDataString("O'NEIL")))["total"], Is.EqualTo(0), "a name with an apostrophe");
            // GetAllNewCase filters by flow code, and the case is on the flow with code 1002.
            StringAssert.Contains(caseNo, browser.Send(Patrol + "PatrolManager/DataPatrolMan.ashx?method=GetAllNewCase&FlowCode=1002"));
            // Taken in hand (a hand-over direction under 100000, as the engine keeps a case opened), it is in his doing box.
            WorkflowData.Execute("UPDATE FLOWDOINGCASE SET 移交方向 = 1 WHERE 案件编号 = @p0", caseNo);
            // With the hand-over direction set to 1 the case is listed as one he is doing.
            StringAssert.Contains(caseNo, browser.Send(box + "GetPlanTodone", "page=1&rows=100"));
            // Refused: no one signed in has no boxes.
            Assert.That(Call(plans, "method", "GetPlanTodone").Contains(caseNo), Is.False);
            // Deleting the undone case answers "1" and removes its doing row.
            Assert.That(browser.Send(box + "DelPlanUndone&caseno=" + caseNo), Is.EqualTo("1"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo("0"));
            // Refused: a plan's case with no plan chosen.
            JToken refused = Json(plans, "method", "CreatePlanCase", "UserID", "100153", "planCaseName", "北区管网1001", "planid", "");
            // An empty plan id is refused with ResultCode -3001.
            Assert.That((int)refused["ResultCode"], Is.EqualTo(-3001));
        }

        /// <summary>
        /// Seeds a parent and a child kind, a cycle and two plans, one temporary, and reads the
        /// plan list back newest first.
        /// </summary>
        [Test]
        public void AllPlansInUseAreListedNewestFirst()
        {
            const string plans = "PatrolPlan/PatrolPlanData.ashx";
            WorkflowData.Execute("DELETE FROM PATROL_PLANTBL WHERE PLANNAME LIKE N'全部计划1001%'");
            WorkflowData.Execute("DELETE FROM PATROL_PLANTYPE WHERE PLANTYPE IN (N'全部管网1001', N'全部阀门1001')");
            WorkflowData.Execute("DELETE FROM PATROL_PLANCYCLE WHERE PLANCYCLE = N'全部周期1001'");
            // The parent kind has PID 0 and the child takes its id, so a plan of the child shows
            // both names.
            WorkflowData.Execute("INSERT INTO PATROL_PLANTYPE (PID, PLANTYPE, EXIST) VALUES (0, N'全部管网1001', 1)");
            WorkflowData.Execute("INSERT INTO PATROL_PLANTYPE (PID, PLANTYPE, EXIST) SELECT ID, N'全部阀门1001', 1 FROM PATROL_PLANTYPE WHERE PLANTYPE = N'全部管网1001'");
            WorkflowData.Execute("INSERT INTO PATROL_PLANCYCLE (PLANCYCLE, TIMELEN, TIMEUNIT, TIMES, ISEXIST) VALUES (N'全部周期1001', 1, 'DAY', 1, 1)");
            // Both plans get a creation time far beyond any real one, so the newest-first list
            // puts this test's plan on its first row whatever else is stored; @p1 is ISTEMP.
            string insert = "INSERT INTO PATROL_PLANTBL (PLANNAME, PLANTYPEID, PLANCYCLEID, ISFEEDBACK, PLAN_MAKER, PLAN_CREATETIME, ISOPEN, ISTEMP, ISEXIT) "
                + "SELECT @p0, t.ID, c.ID, 0, N'计划员1001', '2099-01-01 09:00:00', 1, @p1, 1 FROM PATROL_PLANTYPE t, PATROL_PLANCYCLE c WHERE t.PLANTYPE = N'全部阀门1001' AND c.PLANCYCLE = N'全部周期1001'";
            WorkflowData.Execute(insert, "全部计划1001", 0);
            WorkflowData.Execute(insert, "全部计划1001临时", 1);
            // This list is asked for by a form POST with page and rows.
            JToken all = JToken.Parse(Site.Post(Patrol + plans + "?method=GetAllPlan", "page=1&rows=20", "application/x-www-form-urlencoded"));
            JToken plan = all["rows"].First();
            Assert.That(new[] { (string)plan["PLANNAME"], (string)plan["PTYPE"], (string)plan["PLANTYPE"], (string)plan["PLANCYCLE"], (string)plan["ISFEEDBACK"] },
                Is.EqualTo(new[] { "全部计划1001", "全部管网1001", "全部阀门1001", "全部周期1001", "否" }), all.ToString());
            // Total counts all plans in use, so it is only known to be at least this one.
            Assert.That((int)all["total"], Is.GreaterThanOrEqualTo(1));
            // Refused: a temporary plan is not one of the plans.
            Assert.That(all["rows"].Any(r => (string)r["PLANNAME"] == "全部计划1001临时"), Is.False);
        }

        [Test]
        public void TheFeedbacksEventKindsAreThePatrolsOwn()
        {
            // One kind is reported by the patrol's source and one by another; only the first may
            // be offered as a feedback event kind.
            WorkflowData.Execute("DELETE FROM EVENTTYPE WHERE EVENT_TYPEID IN (100171, 100172)");
            WorkflowData.Execute("INSERT INTO EVENTTYPE (EVENT_TYPEID, EVENT_TYPE, EVENT_SOURCE) VALUES (100171, N'井盖破损1001', N'巡检上报'), (100172, N'热线投诉1001', N'热线')");
            JToken kinds = Json("PatrolPlan/PatrolPlanData.ashx", "method", "GetFbEvent");
            // Each kind is offered as an id and text pair.
            Assert.That(kinds.Single(k => (string)k["id"] == "100171")["text"].ToString(), Is.EqualTo("井盖破损1001"));
            // Refused: a kind another source reports.
            Assert.That(kinds.Any(k => (string)k["id"] == "100172"), Is.False);
        }

        [Test]
        public void ThePatrolMenAreShownUnderTheirDepartments()
        {
            // The root group with code "1" is inserted only when no group with id 1 exists, and
            // its id is then read back by code.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) SELECT 1, N'全部', 1, '1', 0 WHERE NOT EXISTS (SELECT 1 FROM FLOW_GROUPS WHERE 机构ID = 1)");
            string root = WorkflowData.Scalar("SELECT 机构ID FROM FLOW_GROUPS WHERE 编码 = '1'").ToString();
            Department(100181, "巡检五班1001");
            Department(100182, "巡检六班1001");
            User(100183, "巡检员1001戊", 100181);
            User(100184, "巡检员1001己", 100182);
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID IN (100183, 100184)");
            // 100183 is a patrol man in the patrol (EXIST 1); 100184 is no longer in it (EXIST 0).
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (100183, 0, 1), (100184, 0, 0)");
            JToken tree = Json("PatrolStatistic/PatrolStatisticData2.ashx", "method", "GetPatrolmanTree");
            // Department nodes have ids "d" plus the group id and user nodes "u" plus the user id;
            // departments sit under the root's node.
            JToken unit = tree["children"].Single(d => (string)d["id"] == "d" + root);
            JToken team = unit["children"].Single(d => (string)d["text"] == "巡检五班1001");
            // The department holds its one patrol man and no one else.
            Assert.That(team["children"].Select(u => (string)u["id"] + "/" + (string)u["text"]), Is.EqualTo(new[] { "u100183/巡检员1001戊" }));
            // Refused: a patrol man no longer in the patrol (EXIST 0), and his department with him.
            Assert.That(tree.ToString(), Does.Not.Contain("巡检员1001己").And.Not.Contain("巡检六班1001"));
            // A team is under its own department only, not under one whose code merely begins the same (1-185 and 1-1856-1).
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (100185, 100186, 100187)");
            // Code 1-1856-1 begins with 1-185 as text, so a match on the prefix alone would also
            // place the small team under 1-185.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型) VALUES (100185, N'巡检七班1001', '1-185', 1), (100186, N'巡检八班1001', '1-1856', 1), (100187, N'八班一组1001', '1-1856-1', 1)");
            // The patrol man put in the small team is what brings its branch into the tree.
            User(100188, "巡检员1001辛", 100187);
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID = 100188");
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (100188, 0, 1)");
            unit = Json("PatrolStatistic/PatrolStatisticData2.ashx", "method", "GetPatrolmanTree")["children"].Single(d => (string)d["id"] == "d" + root);
            // The team hangs under the department whose code is its own code's parent, 1-1856.
            Assert.That(unit["children"].Single(d => (string)d["id"] == "d100186")["children"].Select(d => (string)d["text"]), Is.EqualTo(new[] { "八班一组1001" }));
            // The department whose code only shares the first characters is still listed, with no
            // children.
            Assert.That(unit["children"].Single(d => (string)d["id"] == "d100185")["children"], Is.Empty);
        }

        /// <summary>
        /// Sets two feedback items for a plan kind, seeds two feedback records, then checks the
        /// report grid's structure, a filtered list, the counts, the exports and the refusals
        /// through CivPatrolTaskReportOper.ashx.
        /// </summary>
        [Test]
        public void FeedbackItemsAreSetAndReported()
        {
            const string plans = "PatrolPlan/PatrolPlanData.ashx";
            const string report = "PatrolManager/CivPatrolTaskReportOper.ashx";
            WorkflowData.Execute("DELETE FROM PATROL_FEEDBACK WHERE PLANTYPEID = 100121");
            // Items are sent as parenthesized value lists joined by "|"; two lists make two items,
            // as the count below shows.
            JToken set = Json(plans, "method", "InsertFeedback", "plantypeid", "100121", "datas", "('阀门','text','阀门状态','',0,'')|('阀门','text','是否漏水','漏水',0,'')");
            Assert.That((bool)set["success"], Is.True);
            Assert.That(Call(plans, "method", "GetFBSetNumByType", "typeid", "100121"), Is.EqualTo("2"));
            // The report reads its field list from the items, in the order they were given.
            Assert.That(Json(report, "method", "GetFiledByPlanType", "plantype", "100121").Select(f => (string)f["desc"]), Is.EqualTo(new[] { "阀门状态", "是否漏水" }));

            Department(100122, "巡检三班1001");
            User(100123, "巡检员1001丙", 100122);
            // Two feedback records, each answering both items; their times fall inside the span
            // the report asks for.
            WorkflowData.Execute("INSERT INTO PATROL_FEEDBACK (FB_RECORDID, PLANTYPEID, USERID, FB_TIME, FB_DESC, FB_VALUE) VALUES "
                + "(10012101, 100121, 100123, '2032-07-02 10:00:00', N'阀门状态', N'开'), (10012101, 100121, 100123, '2032-07-02 10:00:00', N'是否漏水', N'是'), "
                + "(10012102, 100121, 100123, '2032-07-03 10:00:00', N'阀门状态', N'关'), (10012102, 100121, 100123, '2032-07-03 10:00:00', N'是否漏水', N'否')");
            // Kind, time span and user are sent with every report call; each call adds its own
            // method and parameters.
            string[] span = { "plantypeid", "100121", "starttime", "2032-07-01", "endtime", "2032-07-31", "userid", "100123" };
            // The grid's structure comes back in msg as script text that holds a field for each
            // item.
            JToken grid = Json(report, span.Concat(new[] { "method", "GetFeedBackStruct", "tablename", "tbl", "sql", "" }).ToArray());
            StringAssert.Contains("field: '是否漏水'", (string)grid["msg"]);
            // The sql parameter is one condition written as item,operator,value; leak "是" matches
            // one of the two records.
            JToken leaking = Json(report, span.Concat(new[] { "method", "GetFeedBackList", "sql", "是否漏水,=,是" }).ToArray());
            Assert.That((int)leaking["total"], Is.EqualTo(1));
            // Rows are turned around so each item becomes a column, and the feedback user's name
            // comes from FLOW_USERS.
            Assert.That((string)leaking["rows"].Single()["阀门状态"], Is.EqualTo("开"));
            Assert.That((string)leaking["rows"].Single()["反馈人"], Is.EqualTo("巡检员1001丙"));
            JToken counts = Json(report, span.Concat(new[] { "method", "GetStaticsList", "sql", "" }).ToArray());
            // Each item and value pair comes back counted once, in the order asserted.
            Assert.That(counts["rows"].Select(r => (string)r["反馈项"] + (string)r["反馈值"] + (string)r["数量"]), Is.EqualTo(new[] { "是否漏水否1", "是否漏水是1", "阀门状态关1", "阀门状态开1" }));
            // The export answers success with a link ending in the file name it wrote.
            JToken export = JToken.Parse(WithReferer(report, span.Concat(new[] { "method", "ExportDetailToExcel", "sql", "" }).ToArray()));
            Assert.That((bool)export["success"], Is.True);
            StringAssert.EndsWith("/反馈明细.xls", (string)export["msg"]);
            // The rectification report of the feedback items marked 是 (是否漏水), and the report page's departments.
            JToken rectify = JToken.Parse(WithReferer(report, span.Concat(new[] { "method", "ExportStaticsToExcel", "sql", "", "filter", "是否漏水" }).ToArray()));
            // With the item 是否漏水 chosen the rectification report is written under its own file
            // name.
            StringAssert.EndsWith("/整改报表.xls", (string)rectify["msg"]);
            JToken depts = Json(report, "method", "GetDept");
            // The department list starts with 全部 and holds the department of the feedback user.
            Assert.That(new[] { (string)depts[0]["deptname"], depts.Any(d => (string)d["deptname"] == "巡检三班1001").ToString() }, Is.EqualTo(new[] { "全部", "True" }));
            // Refused: a rectification report of no items chosen; a report of no table to show it in; a condition with an operator the report does not know.
            Assert.That((bool)JToken.Parse(WithReferer(report, span.Concat(new[] { "method", "ExportStaticsToExcel", "sql", "", "filter", "" }).ToArray()))["success"], Is.False);
            // An empty table name is refused with the plain text 参数错误.
            Assert.That(Call(report, span.Concat(new[] { "method", "GetFeedBackStruct", "tablename", "", "sql", "" }).ToArray()), Is.EqualTo("参数错误"));
            // A condition whose operator is not one the report knows is answered with a status
            // other than 200.
            using (var response = Site.Send("GET", Patrol + report + "?" + Query(span.Concat(new[] { "method", "GetFeedBackList", "sql", "是否漏水,drop,是" }).ToArray())))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        /// <summary>
        /// Seeds one user's statistics, history and task rows, then checks the counted result, the
        /// grid script, the chart, the export and the refusals through PatrolStatisticData2.ashx.
        /// </summary>
        [Test]
        public void PatrolStatisticsAreCountedAndExported()
        {
            const string stats = "PatrolStatistic/PatrolStatisticData2.ashx";
            // The user is given department 100101 by id alone; no group row is needed for the
            // counts.
            User(100131, "巡检员1001庚", 100101);
            WorkflowData.Execute("DELETE FROM PATROLSTATISTICS WHERE 用户编号 = 100131");
            // Two days of statistics: online time 7200 and 3600, valid time 3600 each, total
            // mileage 5000 and 1000, valid mileage 4200 and 800.
            WorkflowData.Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 在线时长, 有效时长, 在线里程, 有效里程) VALUES (100131, '2032-07-02', 7200, 3600, 5000, 4200), (100131, '2032-07-03', 3600, 3600, 1000, 800)");
            WorkflowData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 100131");
            // Two history rows, only one of them with ISOVER 1.
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, ISOVER) VALUES (100131, '2032-07-02 09:00:00', 1), (100131, '2032-07-02 10:00:00', 0)");
            WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE USERID = 100131");
            // One task unit with 3 of 4 points reached and 2 of 4 feedbacks given.
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (USERID, TASKSTART, TASKEND, ARRIVENUM, POINTNUM, FEEDBACKNUM, FEEDBACKSUM) VALUES (100131, '2032-07-02 08:00:00', '2032-07-02 17:00:00', 3, 4, 2, 4)");
            // Two ids and two names, matched by position; 100132 has no rows at all.
            string[] who = { "ids", "100131,100132", "name", "甲,乙", "stime", "2032-07-01", "etime", "2032-07-31 23:59:59" };
            JToken result = Json(stats, who.Concat(new[] { "method", "GetStatisticResult", "code", "255" }).ToArray());
            Assert.That((string)result["Say"]["StatusCode"], Is.EqualTo("0000"));
            // Each result row is one statistic by name, with a column "u" plus user id for each
            // user asked for.
            Func<string, string> row = name => result["rows"].Single(r => (string)r["name"] == name)["u100131"].ToString();
            // Valid mileage 4200 plus 800 is 5000, and total mileage 5000 plus 1000 is 6000.
            Assert.That(row("有效里程"), Is.EqualTo("5000"));
            Assert.That(row("总里程"), Is.EqualTo("6000"));
            // Valid time 3600 plus 3600 seconds is 7200, shown as 2.
            Assert.That(row("有效在线时长"), Is.EqualTo("2"));
            // Only the history row with ISOVER 1 is counted.
            Assert.That(row("出圈次数"), Is.EqualTo("1"));
            // Points reached and feedbacks are shown as done/total from the task unit.
            Assert.That(row("到位情况"), Is.EqualTo("3/4"));
            Assert.That(row("反馈情况"), Is.EqualTo("2/4"));
            // A user with no rows gets 0 rather than an empty cell.
            Assert.That((string)result["rows"].Single(r => (string)r["name"] == "有效里程")["u100132"], Is.EqualTo("0"));
            // The grid's script with a column for each user, and the chart of an item.
            string table = Call(stats, who.Concat(new[] { "method", "GetStatisticTable", "code", "255", "height", "300" }).ToArray());
            // The grid script holds a "0000" status and a column for each of the two users.
            Assert.That(table, Does.Contain("0000").And.Contain("u100131").And.Contain("u100132"));
            string chart = Call(stats, who.Concat(new[] { "method", "PaintChart", "code", "1", "title", "里程1001" }).ToArray());
            // The chart shows the valid mileage of 5000 as 5; the seeded user is labeled with his
            // FLOW_USERS name, while 100132, who has no user row, keeps the name passed for him.
            Assert.That(chart, Does.Contain("0000").And.Contain("里程1001").And.Contain("<set label='巡检员1001庚' value='5'/>").And.Contain("<set label='乙' value='0'/>"));
            // Two ids with only one name are refused with "5001".
            Assert.That(Call(stats, "method", "GetStatisticTable", "ids", "100131,100132", "name", "甲", "code", "1"), Does.Contain("5001"), "a name for each user");
            JToken export = JToken.Parse(WithReferer(stats, who.Concat(new[] { "method", "ExportStatisticResult", "code", "3" }).ToArray()));
            // The export answers its file's link in GetMe.
            StringAssert.EndsWith("/统计结果.xlsx", (string)export["GetMe"]);
            // Refused: no users to count.
            Assert.That((string)Json(stats, "method", "GetStatisticResult", "ids", "", "stime", "2032-07-01", "etime", "2032-07-31", "code", "1")["Say"]["StatusCode"], Is.Not.EqualTo("0000"));
        }

        [Test]
        public void AnEventsPicturesAreShownWithTheirNotes()
        {
            // A photo row whose GUID is the file name without its extension; the handler joins the
            // two to show the remark with the picture.
            WorkflowData.Execute("DELETE FROM PATROL_PHOTOINFO WHERE GUID = 'pic1001'");
            WorkflowData.Execute("INSERT INTO PATROL_PHOTOINFO (GUID, REMARK, TIME) VALUES ('pic1001', N'阀门井', '2032-05-01 10:00:00')");
            // The file names are a comma list with a comma at each end, and filepath is put before
            // each name in the answer.
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Patrol + "ExPages/ShowPictureData.ashx?method=GetPictures&filenames=" + Uri.EscapeDataString(",pic1001.jpg,") + "&filepath=/pics");
            request.Referer = "http://127.0.0.1:8117/CityInterface/";
            string shown;
            using (var response = (HttpWebResponse)request.GetResponse())
                shown = Site.Read(response);
            StringAssert.Contains("/pics/pic1001.jpg", shown);
            StringAssert.Contains("阀门井", shown);
            // A note that quotes a name is kept as written.
            WorkflowData.Execute("DELETE FROM PATROL_PHOTOINFO WHERE GUID = 'pic1002'");
            // A remark holding double quotes must come back as the same string once the answer is
            // parsed as JSON.
            WorkflowData.Execute("INSERT INTO PATROL_PHOTOINFO (GUID, REMARK, TIME) VALUES ('pic1002', N'\"东门\"阀门井', '2032-05-01 11:00:00')");
            request = (HttpWebRequest)WebRequest.Create(Site.Root + Patrol + "ExPages/ShowPictureData.ashx?method=GetPictures&filenames=" + Uri.EscapeDataString(",pic1002.jpg,") + "&filepath=/pics");
            request.Referer = "http://127.0.0.1:8117/CityInterface/";
            using (var response = (HttpWebResponse)request.GetResponse())
                Assert.That((string)JToken.Parse(Site.Read(response))["GetMe"].Single()["remark"], Is.EqualTo("\"东门\"阀门井"));
            // Refused: an event that has no pictures shows none.
            StringAssert.DoesNotContain("url", Call("ExPages/ShowPictureData.ashx", "method", "GetPictures", "EventID", "0"));
        }

        /// <summary>
        /// Seeds a patrol man, a plan point and an event with a zipped picture in the former patrol
        /// system's tables, then reads them back through OldPatrolData.ashx.
        /// </summary>
        [Test]
        public void TheFormerPatrolSystemsPlansEventsAndPicturesAreShown()
        {
            const string old = "OldPatrol/OldPatrolData.ashx";
            WorkflowData.Execute("DELETE FROM PATROLMEN WHERE PATROLMANID = 100141");
            // A patrol man of 297's PATROLMEN in full (its own service reads each one's user, login name and department).
            Department(100142, "老巡检班1001");
            // The user, his login name and his department must all exist for GetUsers to list the
            // PATROLMEN row.
            User(100141, "老巡检员1001", 100142);
            WorkflowData.Execute("UPDATE FLOW_USERS SET 工号 = 'old1001' WHERE 用户ID = 100141");
            WorkflowData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, EXIST, DEPARTMENT) VALUES (100141, 0, N'老巡检员1001', 1, N'老巡检班1001')");
            WorkflowData.Execute("DELETE FROM PATROLTYPE WHERE PATROLTYPEID = 100141");
            // The point's kind gives the plan its ptype name.
            WorkflowData.Execute("INSERT INTO PATROLTYPE (PATROLTYPEID, PATROLTYPENAME) VALUES (100141, N'消火栓巡检1001')");
            WorkflowData.Execute("DELETE FROM FIREPLUGPOINTS WHERE CHECKUSERID = 100141");
            // POINTX and POINTY come back joined as "10,20" in ptxy.
            WorkflowData.Execute("INSERT INTO FIREPLUGPOINTS (PATROLTYPEID, CHECKUSERID, PATROLPOINTPOSITION, PATROLDEPT, ADDBY, ADDTIME, POINTX, POINTY) VALUES (100141, 100141, N'南门', N'一班', N'调度', '2032-02-01 09:00:00', 10, 20)");
            Assert.That(Json(old, "method", "GetUsers").Any(u => (string)u["username"] == "老巡检员1001"), Is.True);
            // The kind fireplug reads the plan points of FIREPLUGPOINTS for the user inside the
            // span.
            JToken plans = Json(old, "method", "GetOldPlanByC", "ptype", "fireplug", "userid", "100141", "stime", "2032-01-01", "etime", "2032-12-31");
            Assert.That((int)plans["total"], Is.EqualTo(1));
            Assert.That((string)plans["rows"].Single()["ptype"], Is.EqualTo("消火栓巡检1001"));
            Assert.That((string)plans["rows"].Single()["ptxy"], Is.EqualTo("10,20"));

            WorkflowData.Execute("DELETE FROM EVENTINFO WHERE CHECKER_ID = 100141");
            byte[] archive;
            using (var memory = new MemoryStream())
            {
                // leaveOpen true keeps the stream usable after the archive is disposed; both
                // usings close before ToArray, so the archive is complete in the bytes taken.
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                using (var entry = zip.CreateEntry("井盖.jpg").Open())
                    entry.Write(new byte[] { 1, 2, 3 }, 0, 3);
                archive = memory.ToArray();
            }
            // The zip bytes go into FIRSTPICS as a blob; GetPictures answers a link listing the
            // file names taken from it.
            WorkflowData.Execute("INSERT INTO EVENTINFO (CHECKER_ID, REPORT_NAME, EVENT_ROAD, EVENT_DETAIL, HAPPENTIME, CASENO, FIRSTPICS) VALUES (100141, N'老巡检员1001', N'南路', N'井盖缺失', '2032-02-02 10:00:00', 'OLD1001', @p0)", archive);
            // Empty times and case number leave only the user as the filter.
            JToken events = Json(old, "method", "GetOldEventByC", "userid", "100141", "stime", "", "etime", "", "caseno", "");
            Assert.That((string)events["rows"].Single()["detail"], Is.EqualTo("井盖缺失"));
            string eid = (string)events["rows"].Single()["id"];
            string shown = Call(old, "method", "GetPictures", "eid", eid);
            StringAssert.StartsWith("../ExPages/ShowEventPic.aspx?filenames=,", shown);
            // The picture names end in .jpg and are served from the folder named in filepath.
            StringAssert.Contains(".jpg,&filepath=/BufFile/OutFiles/DownLoadFiles/EventPics", shown);
            // Refused: plans of a kind the former system had not; an event that is not there shows no pictures.
            using (var response = Site.Send("GET", Patrol + old + "?method=GetOldPlanByC&ptype=pump&userid=100141&stime=&etime="))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
            // An event id with no row answers an empty body.
            Assert.That(Call(old, "method", "GetPictures", "eid", "0"), Is.Empty);
        }

        [Test]
        public void TheCaseHandlerShowsTheSignedInUsersCases()
        {
            // Signed in through the portal (MelveTec/UI/Logon.aspx), whose session holds UserID, UserName and UserTrueName.
            const int flow = 100190, step = 10019001;
            // Makes a flow and a doing row for the signed-in user, plus a count configuration for
            // its step, then checks the case handler's lists and counts in that session.
            WorkflowData.EnsureFlow();
            // The user's department id is written as given; only his user row and login matter
            // here.
            User(100191, "案件员1001", 100151);
            // The user's login records are cleared before signing in.
            WorkflowData.Execute("DELETE FROM USERLOGINFO WHERE USERID = 100191");
            WorkflowData.Execute("UPDATE FLOW_USERS SET 工号 = 'case1001.a', PASSWORD = @p0 WHERE 用户ID = 100191", ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash("pw1001"));
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0 OR 流程编码 = 'CP1001'", flow);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'案件1001', 'CP1001', 5, 1, 'CP', N'巡检', 0, 1, @p1)", flow, DateTime.Now.Year);
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0", flow);
            // ID0 is taken as one above the largest in the table, so the row gets an id no other
            // doing row has.
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 案件名称, 流程ID, 流程名称, 活动ID, 活动名称, 承办人, 承办人ID, 承办时间) SELECT COALESCE(MAX(ID0), 0) + 1, 'CP1001-1', N'井盖缺失1001', @p0, N'案件1001', @p1, N'核实', N'案件员1001', 100191, '2032-08-01 09:00:00' FROM FLOWDOINGCASE", flow, step);
            WorkflowData.Execute("DELETE FROM PATROL_CASECOUNTCONFIG WHERE FLOWID = @p0", flow);
            // The count configuration ties the menu entries to the flow and its step name, which
            // GetCaseCountByConf counts.
            WorkflowData.Execute("INSERT INTO PATROL_CASECOUNTCONFIG (FIRSTMENU, SECONDMENU, FLOWID, ACTIVENAME) VALUES (N'案件1001', N'核实', @p0, N'核实')", flow);
            var browser = new MelveTecMessageTests.Browser();
            browser.SignIn("case1001.a", "pw1001");
            string handler = Patrol + "PatrolManager/CaseData.ashx?method=";
            // The doing list is asked for by flow code and paged by page and rows.
            JToken doing = JToken.Parse(browser.Send(handler + "GetCaseDoing2&FlowCode=CP1001", "page=1&rows=10"));
            Assert.That((string)doing["rows"].Single()["caseno"] + "|" + (string)doing["rows"].Single()["aname"], Is.EqualTo("CP1001-1|核实"), doing.ToString());
            JToken counts = JToken.Parse(browser.Send(handler + "GetCaseCountByConf"));
            // Count and TCount both read 1 for the one doing row of this flow.
            Assert.That(counts.Where(c => (string)c["FirstMenu"] == "案件1001").Select(c => (string)c["Count"] + "/" + (string)c["TCount"]), Is.EqualTo(new[] { "1/1" }));
            // Not an administrator (no 管理员 role): told so.
            Assert.That(browser.Send(handler + "IsAdmin"), Is.EqualTo("false"));
            // Refused: no one signed in gets nothing.
            Assert.That(Call("PatrolManager/CaseData.ashx", "method", "GetCaseDoing2", "FlowCode", "CP1001"), Is.Empty);
        }
    }
}
