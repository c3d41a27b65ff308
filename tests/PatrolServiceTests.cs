using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 322's patrol service (Services/Peldavia_MapGISCitySvr_PatrolService/REST/PatrolREST.svc) on its SQL Server DAL (297, the
    /// DBDAL setting): the patrol men and their users, photos and phones, the departments, positions, tracks and messages, and
    /// SQL run for the client. Each reply is the operation's ErrorMsg with its out parameters beside it.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolServiceTests
    {
        internal const string Svc = "/Services/Peldavia_MapGISCitySvr_PatrolService/REST/PatrolREST.svc/";

        internal static XElement Get(string query)
        {
            return XElement.Parse(Site.Get(Svc + query));
        }

        internal static XElement Post(string op, object body)
        {
            return XElement.Parse(Site.Post(Svc + op, JObject.FromObject(body).ToString()));
        }

        internal static string V(XElement e, string name)
        {
            XElement found = e.DescendantsAndSelf().FirstOrDefault(c => c.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        internal static XElement[] All(XElement e, string name)
        {
            return e.Descendants().Where(c => c.Name.LocalName == name).ToArray();
        }

        internal static string Q(string text)
        {
            return Uri.EscapeDataString(text);
        }

        /// <summary>A patrol man as the service takes him ([Serializable]: by his fields, all of them).</summary>
        internal static object Man(int id, string login, string name, string dept, int phone)
        {
            return new { bIsOnline = false, nPTMen_Exist = 1, nPTMen_ID = id, nPTMen_PhoneID = phone, strPTMen_Dept = dept, strPTMen_Detail = "",
                strPTMen_Logname = login, strPTMen_Name = name, strPTMen_PhoneNum = "" };
        }

        private static object Phone(int id, string number, string model)
        {
            return new { nPhone_Id = id, nPhone_Used = 0, strPhone_Factory = "厂家", strPhone_Model = model, strPhone_Number = number, strPhone_Remark = "" };
        }

        /// <summary>A department of the membership (类型 1, the level Membership.DepartmentDeep names).</summary>
        internal static void Department(int id, string name)
        {
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", id);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, @p1, 1, @p2, 0, 1, 0)", id, name, "1-" + id);
        }

        private static int AddPhone(string number)
        {
            Assert.That(V(Post("AddPhone", new { phone = Phone(0, number, "M1") }), "AddPhoneResult"), Is.EqualTo("Success"));
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(PHONE_ID) FROM PHONE WHERE PHONE_NUMBER = @p0", number));
        }

        [Test]
        public void PatrolMenAreAddedWithTheirUserChangedAndDeleted()
        {
            int dept = new Random().Next(970000, 979999);
            string login = ProjectFlowData.Unique("xj"), name = ProjectFlowData.Unique("巡检员");
            Department(dept, ProjectFlowData.Unique("巡检队"));
            int phone = AddPhone(ProjectFlowData.Unique("139"));

            Assert.That(V(Post("AddPatrolMen", new { pmen = Man(0, login, name, "巡检队", phone), ploginname = login, ppwd = "pw", deptid = dept }), "AddPatrolMenResult"), Is.EqualTo("Success"));
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT 用户ID FROM FLOW_USERS WHERE 工号 = @p0", login));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 用户ID = @p0 AND 机构ID = @p1", id, dept), Is.EqualTo(1));
            using (var held = Site.Send("POST", Svc + "AddPatrolMen", JObject.FromObject(new { pmen = Man(0, login, name, "巡检队", 0), ploginname = login, ppwd = "pw", deptid = dept }).ToString()))
            {
                Assert.That((int)held.StatusCode, Is.EqualTo(500), "a login name held");
                Assert.That(Site.Read(held), Does.Contain("用户已存在"));
            }

            XElement listed = All(Get("GetPatrolMen"), "PatrolMenMod").Single(m => V(m, "nPTMen_ID") == id.ToString());
            Assert.That(new[] { V(listed, "strPTMen_Logname"), V(listed, "strPTMen_Name"), V(listed, "strPTMen_PhoneNum") },
                Is.EqualTo(new[] { login, name, WorkflowData.Scalar("SELECT PHONE_NUMBER FROM PHONE WHERE PHONE_ID = @p0", phone) }));
            Assert.That(WorkflowData.Scalar("SELECT PHONE_USED FROM PHONE WHERE PHONE_ID = @p0", phone), Is.EqualTo(1));

            Assert.That(V(Post("EditPatrolMen", new { pmen = Man(id, login, name + "改", "巡检队", 0) }), "EditPatrolMenResult"), Is.EqualTo("Success"));
            XElement one = Get("GetPatrolMen_BY_ID?nPTMen_ID=" + id);
            Assert.That(V(one, "strPTMen_Name"), Is.EqualTo(name + "改"));
            Assert.That(WorkflowData.Scalar("SELECT 名称 FROM FLOW_USERS WHERE 用户ID = @p0", id), Is.EqualTo(name + "改"));

            Assert.That(V(Get("DelPatrolMen?nPTMen_ID=" + id), "DelPatrolMenResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT PHONE_USED FROM PHONE WHERE PHONE_ID = @p0", phone), Is.EqualTo(0), "his phone is free again");
            Assert.That(V(Get("DelPatrolMen?nPTMen_ID=" + id), "DelPatrolMenResult"), Is.EqualTo("DBOperError"));
            Assert.That(All(Get("GetPatrolMen_BY_ID?nPTMen_ID=" + id), "strPTMen_Name"), Is.Empty);
        }

        [Test]
        public void PatrolMansPhotoIsUploadedAndDownloaded()
        {
            int id = new Random().Next(9700000, 9799999);
            string login = ProjectFlowData.Unique("xj"), guid = Guid.NewGuid().ToString("N");
            WorkflowData.Execute("INSERT INTO FLOW_USER_HISTORY (ID0, 用户ID, 工号, 名称) VALUES (@p0, @p0, @p1, N'巡检员')", id, login);
            string web = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "web"));
            byte[] jpeg = { 255, 216, 255, 224, 1, 2, 3, 4 };
            Directory.CreateDirectory(Path.Combine(web, "UpLoadFile"));
            File.WriteAllBytes(Path.Combine(web, "UpLoadFile", guid + ".jpg"), jpeg);

            Assert.That(V(Get("UploadPatrolManPhoto?userlogname=" + login + "&userguid=" + guid), "UploadPatrolManPhotoResult"), Is.EqualTo("Success"));
            Assert.That(File.Exists(Path.Combine(web, "UpLoadFile", guid + ".jpg")), Is.False, "the uploaded file is taken in");
            Assert.That(V(Get("UploadPatrolManPhoto?userlogname=" + login + "&userguid=" + guid), "UploadPatrolManPhotoResult"), Is.EqualTo("ErrorUnKnow"), "no such upload");

            // The photo is read back by the user's id.
            XElement down = Get("DownloadPatrolManPhoto?userlogname=" + id);
            Assert.That(V(down, "DownloadPatrolManPhotoResult"), Is.EqualTo("Success"));
            Assert.That(V(down, "path"), Does.StartWith("DownLoadFiles/").And.EndWith(".jpg"));
            Assert.That(Site.GetBytes("/" + V(down, "path")), Is.EqualTo(jpeg));
            Assert.That(V(Get("DownloadPatrolManPhoto?userlogname=-1"), "DownloadPatrolManPhotoResult"), Is.EqualTo("ErrorUnKnow"));
        }

        [Test]
        public void PhonesAreAddedChangedGivenToAPatrolManAndDeleted()
        {
            string number = ProjectFlowData.Unique("137");
            int phone = AddPhone(number), other = AddPhone(number + "b"), man = new Random().Next(9800000, 9899999);
            Assert.That(V(Post("EditPhone", new { phone = Phone(phone, number, "M2") }), "EditPhoneResult"), Is.EqualTo("Success"));
            XElement listed = All(Get("GetPhone"), "PhoneMod").Single(p => V(p, "nPhone_Id") == phone.ToString());
            Assert.That(new[] { V(listed, "strPhone_Number"), V(listed, "strPhone_Model"), V(listed, "nPhone_Used") }, Is.EqualTo(new[] { number, "M2", "0" }));
            Assert.That(V(Post("EditPhone", new { phone = Phone(-1, number, "M2") }), "EditPhoneResult"), Is.EqualTo("DBOperError"));

            WorkflowData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, EXIST, DEPARTMENT) VALUES (@p0, @p1, N'巡检员', 1, N'队')", man, other);
            WorkflowData.Execute("UPDATE PHONE SET PHONE_USED = 1 WHERE PHONE_ID = @p0", other);
            Assert.That(V(Get("SetPatrolPhone?nPTMen_ID=" + man + "&nPhoneId=" + phone), "SetPatrolPhoneResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT PHONEID FROM PATROLMEN WHERE PATROLMANID = @p0", man), Is.EqualTo(phone));
            Assert.That(new[] { WorkflowData.Scalar("SELECT PHONE_USED FROM PHONE WHERE PHONE_ID = @p0", phone), WorkflowData.Scalar("SELECT PHONE_USED FROM PHONE WHERE PHONE_ID = @p0", other) },
                Is.EqualTo(new object[] { 1, 0 }), "the new phone in use, the former free");
            Assert.That(V(Get("SetPatrolPhone?nPTMen_ID=-1&nPhoneId=" + other), "SetPatrolPhoneResult"), Is.EqualTo("DBOperError"), "no such patrol man");

            Assert.That(V(Get("DelPhone?nPhoneId=" + phone), "DelPhoneResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT PHONEID FROM PATROLMEN WHERE PATROLMANID = @p0", man), Is.EqualTo(0));
            Assert.That(V(Get("DelPhone?nPhoneId=" + phone), "DelPhoneResult"), Is.EqualTo("DBOperError"));
        }

        [Test]
        public void DepartmentsAndTheirPatrolMenAreFoundForAUser()
        {
            int dept = new Random().Next(960000, 969999), user = dept * 10, man = dept * 10 + 1;
            string name = ProjectFlowData.Unique("巡检部");
            Department(dept, name);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1)", user, man);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, N'主管', @p2), (@p1, N'巡检员', @p3)", user, man, ProjectFlowData.Unique("zg"), ProjectFlowData.Unique("xj"));
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p2), (@p1, @p2)", user, man, dept);
            WorkflowData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, EXIST, DEPARTMENT) VALUES (@p0, 0, N'巡检员', 1, @p1)", man, name);

            Assert.That(All(Get("GetAllPatrolDept"), "string").Select(s => s.Value), Does.Contain(name));
            XElement depts = Get("GetCurrentUserDept?userID=" + user);
            // DeptMod is [Serializable]: its fields go out.
            Assert.That(All(depts, "DeptMod").Select(d => V(d, "_DeptCode") + ":" + V(d, "_DeptName")).Distinct(), Is.EqualTo(new[] { "1-" + dept + ":" + name }));
            Assert.That(All(Get("GetUsedPatrolMen?userID=" + user), "PatrolMenMod").Select(m => V(m, "nPTMen_ID")), Does.Contain(man.ToString()));
            Assert.That(V(Get("GetUsedPatrolMen?userID=-1"), "GetUsedPatrolMenResult"), Is.EqualTo("DBOperError"), "no such user");
        }

        [Test]
        public void PositionsTracksAndTheirGapsAreReadAndTrackPointsDeleted()
        {
            int man = new Random().Next(9900000, 9999999);
            WorkflowData.Execute("INSERT INTO PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (@p0, '2030-05-01 10:00:00', '114.1,30.2')", man);
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR) VALUES (@p0, '2030-05-01 09:00:00', '2030-05-01 09:00:01,114.1,30.1|2030-05-01 09:00:05,114.2,30.2|'), " +
                "(@p0, '2030-05-03 09:00:00', 'other day|')", man);
            WorkflowData.Execute("INSERT INTO PATROLERROR (PATROLERID, ERRTIMESTART, ERRTIMEEND) VALUES (@p0, '2030-05-01 09:10:00', '2030-05-01 09:20:00')", man);

            Assert.That(All(Get("GetAllCurLocation"), "CurLocationMod").Where(c => V(c, "PccPTManID") == man.ToString()).Select(c => V(c, "CurLocate")), Is.EqualTo(new[] { "114.1,30.2" }));
            Assert.That(V(Get("GetCurLoction?PTManID=" + man), "GetCurLoctionResult"), Is.EqualTo("114.1,30.2"));
            Assert.That(V(Get("GetCurLoction?PTManID=-1"), "GetCurLoctionResult"), Is.Empty);
            foreach (int type in new[] { 0, 1 })
            {
                XElement[] tracks = All(Get("GetHisLoction?PTManID=" + man + "&startTime=2030-05-01&endTime=2030-05-02&type=" + type), "KeyValueOfdateTimestring");
                Assert.That(tracks.Select(t => V(t, "Key") + "=" + V(t, "Value")), Is.EqualTo(new[] { "2030-05-01T09:00:00=2030-05-01 09:00:01,114.1,30.1|2030-05-01 09:00:05,114.2,30.2|" }), "type " + type);
            }
            XElement gaps = Get("GetHisError?PTManID=" + man + "&startTime=2030-05-01&endTime=2030-05-01");
            Assert.That(All(gaps, "KeyValueOfdateTimedateTime").Select(t => V(t, "Key") + "=" + V(t, "Value")), Is.EqualTo(new[] { "2030-05-01T09:10:00=2030-05-01T09:20:00" }));

            // The point at 09:00:01 of the track kept at 09:00:00 (JSON dates are UTC milliseconds; the host runs on UTC).
            long track = (long)(new DateTime(2030, 5, 1, 9, 0, 0, DateTimeKind.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            Func<long, string> date = ms => "/Date(" + ms + ")/";
            var point = new { TraceTime = date(track), Time = date(track + 1000), Position = "114.1,30.1" };
            Assert.That(V(Post("CommitTraceDelete", new { patrolerID = man, points = new[] { point } }), "CommitTraceDeleteResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = @p0 AND PATROLTIME = '2030-05-01 09:00:00'", man), Is.EqualTo("2030-05-01 09:00:05,114.2,30.2|"));
            var nowhere = new { TraceTime = date(track + 3600000), Time = date(track + 3601000), Position = "1,1" };
            Assert.That(V(Post("CommitTraceDelete", new { patrolerID = man, points = new[] { nowhere } }), "CommitTraceDeleteResult"), Is.EqualTo("ErrorUnKnow"), "no track kept then");
        }

        [Test]
        public void MessagesAreSentAndSqlRunForTheClient()
        {
            int man = new Random().Next(9600000, 9699999);
            string text = ProjectFlowData.Unique("到解放路巡检");
            Assert.That(V(Post("SendPatrolMessage", new { message = new { NUserId = man, StrDetail = text } }), "SendPatrolMessageResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROLSHORTMESSAGE WHERE PATROLERID = @p0 AND MSG_DETAIL = @p1 AND ISGET = 0", man, text), Is.EqualTo(1));

            Assert.That(V(Get("GetDataBaseType"), "DataBaseType"), Is.EqualTo("SQLSERVER"));
            string select = "SELECT MSG_DETAIL FROM PATROLSHORTMESSAGE WHERE PATROLERID = " + man;
            Assert.That(XElement.Parse(V(Get("GetXmlDataSet?oprstr=" + Q(select)), "XmlDataSet")).Descendants("MSG_DETAIL").Single().Value, Is.EqualTo(text));
            Assert.That(V(Get("GetXmlDataSet?oprstr=" + Q(select + " AND 1 = 0")), "GetXmlDataSetResult"), Is.EqualTo("ErrorUnKnow"), "no rows");
            XElement run = Get("GetOpeResult?oprstr=" + Q("UPDATE PATROLSHORTMESSAGE SET ISGET = 1 WHERE PATROLERID = " + man));
            Assert.That(new[] { V(run, "GetOpeResultResult"), V(run, "OpeResult") }, Is.EqualTo(new[] { "Success", "1" }));
            Assert.That(V(Get("GetOpeResult?oprstr=" + Q("UPDATE NOSUCHTABLE SET A = 1")), "GetOpeResultResult"), Is.EqualTo("ErrorUnKnow"));
        }
    }
}
