/*
 * Tests the second patrol service, whose replies are XML: the result element holds a status text
 * (Success, ErrorUnKnow, DBOperError or Failed), with out parameters beside it. V and All
 * therefore search by local name and ignore namespaces. Bodies are anonymous objects serialized to
 * JSON whose member names must match the service's contract fields, as Man, Phone and PlanType
 * build them. Rows are seeded and checked through WorkflowData. Within each test, later calls
 * depend on ids and rows made by earlier ones, so the order of calls matters.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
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
            // The body is the object's JSON, so any dates inside it must already be in the
            // /Date(ms)/ form.
            return XElement.Parse(Site.Post(Svc + op, JObject.FromObject(body).ToString()));
        }

        internal static string V(XElement e, string name)
        {
            // Searches the element itself and everything below it. The first match in document
            // order wins, and a missing name gives null instead of an exception.
            XElement found = e.DescendantsAndSelf().FirstOrDefault(c => c.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        internal static XElement[] All(XElement e, string name)
        {
            // Searches descendants only, so a list reply yields one element per item.
            return e.Descendants().Where(c => c.Name.LocalName == name).ToArray();
        }

        internal static string Q(string text)
        {
            // Callers never pass null here, because Uri.EscapeDataString rejects it.
            return Uri.EscapeDataString(text);
        }

        /// <summary>A patrol man as the service takes him ([Serializable]: by his fields, all of them).</summary>
        internal static object Man(int id, string login, string name, string dept, int phone)
        {
            // Every field is set because the service binds this type by its fields. The real id of
            // a new man comes from the workflow user row, not from this id.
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
            // Deleting first lets a rerun reuse the same random id. The code is 1- followed by the
            // id, which GetCurrentUserDept returns as _DeptCode.
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", id);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, @p1, 1, @p2, 1, 1, 0)", id, name, "1-" + id);
        }

        private static int AddPhone(string number)
        {
            // The service does not return the new id, so it is read back by number, taking the
            // highest if the number repeats.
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

            // Adding creates a workflow user whose 工号 is the login, plus a role row in the
            // department.
            Assert.That(V(Post("AddPatrolMen", new { pmen = Man(0, login, name, "巡检队", phone), ploginname = login, ppwd = "pw", deptid = dept }), "AddPatrolMenResult"), Is.EqualTo("Success"));
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT 用户ID FROM FLOW_USERS WHERE 工号 = @p0", login));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 用户ID = @p0 AND 机构ID = @p1", id, dept), Is.EqualTo(1));
            // Site.Send keeps the raw response so the 500 status and its text can be read. This
            // second add reuses the login and must be refused.
            using (var held = Site.Send("POST", Svc + "AddPatrolMen", JObject.FromObject(new { pmen = Man(0, login, name, "巡检队", 0), ploginname = login, ppwd = "pw", deptid = dept }).ToString()))
            {
                Assert.That((int)held.StatusCode, Is.EqualTo(500), "a login name held");
                Assert.That(Site.Read(held), Does.Contain("用户已存在"));
            }

            // The list joins in the phone number from PHONE, and adding marks the phone as used.
            XElement listed = All(Get("GetPatrolMen"), "PatrolMenMod").Single(m => V(m, "nPTMen_ID") == id.ToString());
            Assert.That(new[] { V(listed, "strPTMen_Logname"), V(listed, "strPTMen_Name"), V(listed, "strPTMen_PhoneNum") },
                Is.EqualTo(new[] { login, name, WorkflowData.Scalar("SELECT PHONE_NUMBER FROM PHONE WHERE PHONE_ID = @p0", phone) }));
            Assert.That(WorkflowData.Scalar("SELECT PHONE_USED FROM PHONE WHERE PHONE_ID = @p0", phone), Is.EqualTo(1));

            // An edit renames both the patrol man and the workflow user behind him.
            Assert.That(V(Post("EditPatrolMen", new { pmen = Man(id, login, name + "改", "巡检队", 0) }), "EditPatrolMenResult"), Is.EqualTo("Success"));
            XElement one = Get("GetPatrolMen_BY_ID?nPTMen_ID=" + id);
            Assert.That(V(one, "strPTMen_Name"), Is.EqualTo(name + "改"));
            Assert.That(WorkflowData.Scalar("SELECT 名称 FROM FLOW_USERS WHERE 用户ID = @p0", id), Is.EqualTo(name + "改"));

            // Deleting frees the phone. A second delete finds nothing and fails, and the man no
            // longer appears in GetPatrolMen_BY_ID.
            Assert.That(V(Get("DelPatrolMen?nPTMen_ID=" + id), "DelPatrolMenResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT PHONE_USED FROM PHONE WHERE PHONE_ID = @p0", phone), Is.EqualTo(0), "his phone is free again");
            Assert.That(V(Get("DelPatrolMen?nPTMen_ID=" + id), "DelPatrolMenResult"), Is.EqualTo("DBOperError"));
            Assert.That(All(Get("GetPatrolMen_BY_ID?nPTMen_ID=" + id), "strPTMen_Name"), Is.Empty);
        }

        [Test]
        public void APatrolManWithoutUserOrPhoneIsListedAndDeleted()
        {
            int man = new Random().Next(9300000, 9399999);
            // Inserted directly with no phone and no workflow user. The list still includes him,
            // with an empty login.
            WorkflowData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, EXIST, DEPARTMENT) VALUES (@p0, NULL, N'巡检员', 1, N'队')", man);
            Assert.That(V(All(Get("GetPatrolMen"), "PatrolMenMod").Single(m => V(m, "nPTMen_ID") == man.ToString()), "strPTMen_Logname"), Is.EqualTo(""));
            Assert.That(V(Get("DelPatrolMen?nPTMen_ID=" + man), "DelPatrolMenResult"), Is.EqualTo("Success"));
        }

        [Test]
        public void PatrolMansPhotoIsUploadedAndDownloaded()
        {
            int id = new Random().Next(9700000, 9799999);
            string login = ProjectFlowData.Unique("xj"), guid = Guid.NewGuid().ToString("N");
            // The photo is tied to the login through this user history row.
            WorkflowData.Execute("INSERT INTO FLOW_USER_HISTORY (ID0, 用户ID, 工号, 名称) VALUES (@p0, @p0, @p1, N'巡检员')", id, login);
            // The site root, two levels up. Uploads are expected in its UpLoadFile folder, under
            // the guid as file name.
            string web = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "web"));
            byte[] jpeg = { 255, 216, 255, 224, 1, 2, 3, 4 };
            Directory.CreateDirectory(Path.Combine(web, "UpLoadFile"));
            File.WriteAllBytes(Path.Combine(web, "UpLoadFile", guid + ".jpg"), jpeg);

            // Upload takes in the file named by the guid and removes it, so a second upload of the
            // same guid finds nothing.
            Assert.That(V(Get("UploadPatrolManPhoto?userlogname=" + login + "&userguid=" + guid), "UploadPatrolManPhotoResult"), Is.EqualTo("Success"));
            Assert.That(File.Exists(Path.Combine(web, "UpLoadFile", guid + ".jpg")), Is.False, "the uploaded file is taken in");
            Assert.That(V(Get("UploadPatrolManPhoto?userlogname=" + login + "&userguid=" + guid), "UploadPatrolManPhotoResult"), Is.EqualTo("ErrorUnKnow"), "no such upload");

            // The photo is read back by the user's id.
            XElement down = Get("DownloadPatrolManPhoto?userlogname=" + id);
            Assert.That(V(down, "DownloadPatrolManPhotoResult"), Is.EqualTo("Success"));
            // The path is relative to the site root and serves the same bytes that were placed for
            // upload.
            Assert.That(V(down, "path"), Does.StartWith("DownLoadFiles/").And.EndWith(".jpg"));
            Assert.That(Site.GetBytes("/" + V(down, "path")), Is.EqualTo(jpeg));
            Assert.That(V(Get("DownloadPatrolManPhoto?userlogname=-1"), "DownloadPatrolManPhotoResult"), Is.EqualTo("ErrorUnKnow"));
        }

        [Test]
        public void PhonesAreAddedChangedGivenToAPatrolManAndDeleted()
        {
            string number = ProjectFlowData.Unique("137");
            // Two phones: one to edit and assign, the other for the man to hold first.
            int phone = AddPhone(number), other = AddPhone(number + "b"), man = new Random().Next(9800000, 9899999);
            // EditPhone updates by id, and -1 matches no row.
            Assert.That(V(Post("EditPhone", new { phone = Phone(phone, number, "M2") }), "EditPhoneResult"), Is.EqualTo("Success"));
            XElement listed = All(Get("GetPhone"), "PhoneMod").Single(p => V(p, "nPhone_Id") == phone.ToString());
            Assert.That(new[] { V(listed, "strPhone_Number"), V(listed, "strPhone_Model"), V(listed, "nPhone_Used") }, Is.EqualTo(new[] { number, "M2", "0" }));
            Assert.That(V(Post("EditPhone", new { phone = Phone(-1, number, "M2") }), "EditPhoneResult"), Is.EqualTo("DBOperError"));

            // The man is inserted already holding the second phone. Its used flag is set by hand
            // because the insert bypasses the service.
            WorkflowData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, EXIST, DEPARTMENT) VALUES (@p0, @p1, N'巡检员', 1, N'队')", man, other);
            WorkflowData.Execute("UPDATE PHONE SET PHONE_USED = 1 WHERE PHONE_ID = @p0", other);
            // Setting a phone moves the used flag: the new phone becomes 1 and the former one 0.
            Assert.That(V(Get("SetPatrolPhone?nPTMen_ID=" + man + "&nPhoneId=" + phone), "SetPatrolPhoneResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT PHONEID FROM PATROLMEN WHERE PATROLMANID = @p0", man), Is.EqualTo(phone));
            Assert.That(new[] { WorkflowData.Scalar("SELECT PHONE_USED FROM PHONE WHERE PHONE_ID = @p0", phone), WorkflowData.Scalar("SELECT PHONE_USED FROM PHONE WHERE PHONE_ID = @p0", other) },
                Is.EqualTo(new object[] { 1, 0 }), "the new phone in use, the former free");
            Assert.That(V(Get("SetPatrolPhone?nPTMen_ID=-1&nPhoneId=" + other), "SetPatrolPhoneResult"), Is.EqualTo("DBOperError"), "no such patrol man");

            // Deleting a phone clears it from the man, leaving PHONEID 0. A second delete fails.
            Assert.That(V(Get("DelPhone?nPhoneId=" + phone), "DelPhoneResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT PHONEID FROM PATROLMEN WHERE PATROLMANID = @p0", man), Is.EqualTo(0));
            Assert.That(V(Get("DelPhone?nPhoneId=" + phone), "DelPhoneResult"), Is.EqualTo("DBOperError"));
        }

        [Test]
        public void DepartmentsAndTheirPatrolMenAreFoundForAUser()
        {
            // All three ids come from one draw: user is dept * 10 and man is dept * 10 + 1, so
            // 965000 gives 9650000 and 9650001 and they never collide.
            int dept = new Random().Next(960000, 969999), user = dept * 10, man = dept * 10 + 1;
            string name = ProjectFlowData.Unique("巡检部");
            Department(dept, name);
            // Old role rows are cleared first, so a rerun with the same draw does not add
            // duplicates.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1)", user, man);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, N'主管', @p2), (@p1, N'巡检员', @p3)", user, man, ProjectFlowData.Unique("zg"), ProjectFlowData.Unique("xj"));
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p2), (@p1, @p2)", user, man, dept);
            // The patrol man shares the department's role with the supervisor, and his DEPARTMENT
            // holds the department name.
            WorkflowData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, EXIST, DEPARTMENT) VALUES (@p0, 0, N'巡检员', 1, @p1)", man, name);

            Assert.That(All(Get("GetAllPatrolDept"), "string").Select(s => s.Value), Does.Contain(name));
            XElement depts = Get("GetCurrentUserDept?userID=" + user);
            // DeptMod is [Serializable]: its fields go out.
            Assert.That(All(depts, "DeptMod").Select(d => V(d, "_DeptCode") + ":" + V(d, "_DeptName")).Distinct(), Is.EqualTo(new[] { "1-" + dept + ":" + name }));
            // The supervisor's patrol men include the one in his department. An unknown user gives
            // DBOperError.
            Assert.That(All(Get("GetUsedPatrolMen?userID=" + user), "PatrolMenMod").Select(m => V(m, "nPTMen_ID")), Does.Contain(man.ToString()));
            Assert.That(V(Get("GetUsedPatrolMen?userID=-1"), "GetUsedPatrolMenResult"), Is.EqualTo("DBOperError"), "no such user");
        }

        [Test]
        public void PositionsTracksAndTheirGapsAreReadAndTrackPointsDeleted()
        {
            int man = new Random().Next(9900000, 9999999);
            // One current position, a track on each of two days, and one ten-minute gap on the
            // first day.
            WorkflowData.Execute("INSERT INTO PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (@p0, '2030-05-01 10:00:00', '114.1,30.2')", man);
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR) VALUES (@p0, '2030-05-01 09:00:00', '2030-05-01 09:00:01,114.1,30.1|2030-05-01 09:00:05,114.2,30.2|'), " +
                "(@p0, '2030-05-03 09:00:00', 'other day|')", man);
            WorkflowData.Execute("INSERT INTO PATROLERROR (PATROLERID, ERRTIMESTART, ERRTIMEEND) VALUES (@p0, '2030-05-01 09:10:00', '2030-05-01 09:20:00')", man);

            Assert.That(All(Get("GetAllCurLocation"), "CurLocationMod").Where(c => V(c, "PccPTManID") == man.ToString()).Select(c => V(c, "CurLocate")), Is.EqualTo(new[] { "114.1,30.2" }));
            Assert.That(V(Get("GetCurLoction?PTManID=" + man), "GetCurLoctionResult"), Is.EqualTo("114.1,30.2"));
            Assert.That(V(Get("GetCurLoction?PTManID=-1"), "GetCurLoctionResult"), Is.Empty);
            // Both types give the same result for this data.
            foreach (int type in new[] { 0, 1 })
            {
                // The range covers the first two days, so the later day's track is left out. Each
                // entry is keyed by the track's start time.
                XElement[] tracks = All(Get("GetHisLoction?PTManID=" + man + "&startTime=2030-05-01&endTime=2030-05-02&type=" + type), "KeyValueOfdateTimestring");
                Assert.That(tracks.Select(t => V(t, "Key") + "=" + V(t, "Value")), Is.EqualTo(new[] { "2030-05-01T09:00:00=2030-05-01 09:00:01,114.1,30.1|2030-05-01 09:00:05,114.2,30.2|" }), "type " + type);
            }
            // A start and end on the same day still include the gap within that day.
            XElement gaps = Get("GetHisError?PTManID=" + man + "&startTime=2030-05-01&endTime=2030-05-01");
            Assert.That(All(gaps, "KeyValueOfdateTimedateTime").Select(t => V(t, "Key") + "=" + V(t, "Value")), Is.EqualTo(new[] { "2030-05-01T09:10:00=2030-05-01T09:20:00" }));

            // The point at 09:00:01 of the track kept at 09:00:00 (JSON dates are UTC milliseconds; the host runs on UTC).
            long track = (long)(new DateTime(2030, 5, 1, 9, 0, 0, DateTimeKind.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            // Wraps milliseconds in the /Date(...)/ form that the JSON bodies use.
            Func<long, string> date = ms => "/Date(" + ms + ")/";
            // TraceTime names the kept track by its start, and Time names the point 1000 ms later.
            // The stored string loses that point and keeps the next one.
            var point = new { TraceTime = date(track), Time = date(track + 1000), Position = "114.1,30.1" };
            Assert.That(V(Post("CommitTraceDelete", new { patrolerID = man, points = new[] { point } }), "CommitTraceDeleteResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = @p0 AND PATROLTIME = '2030-05-01 09:00:00'", man), Is.EqualTo("2030-05-01 09:00:05,114.2,30.2|"));
            // An hour later no track is kept, so the delete has nothing to act on.
            var nowhere = new { TraceTime = date(track + 3600000), Time = date(track + 3601000), Position = "1,1" };
            Assert.That(V(Post("CommitTraceDelete", new { patrolerID = man, points = new[] { nowhere } }), "CommitTraceDeleteResult"), Is.EqualTo("ErrorUnKnow"), "no track kept then");
        }

        [Test]
        public void MessagesAreSentAndSqlRunForTheClient()
        {
            int man = new Random().Next(9600000, 9699999);
            string text = ProjectFlowData.Unique("到解放路巡检");
            Assert.That(V(Post("SendPatrolMessage", new { message = new { NUserId = man, StrDetail = text } }), "SendPatrolMessageResult"), Is.EqualTo("Success"));
            // A sent message is stored unread, with ISGET 0, under the recipient's id.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROLSHORTMESSAGE WHERE PATROLERID = @p0 AND MSG_DETAIL = @p1 AND ISGET = 0", man, text), Is.EqualTo(1));

            Assert.That(V(Get("GetDataBaseType"), "DataBaseType"), Is.EqualTo("SQLSERVER"));
            string select = "SELECT MSG_DETAIL FROM PATROLSHORTMESSAGE WHERE PATROLERID = " + man;
            // The data set comes back as XML text inside XmlDataSet, so it is parsed a second time
            // to reach the rows.
            Assert.That(XElement.Parse(V(Get("GetXmlDataSet?oprstr=" + Q(select)), "XmlDataSet")).Descendants("MSG_DETAIL").Single().Value, Is.EqualTo(text));
            // A query with no rows is reported as ErrorUnKnow, not as an empty set.
            Assert.That(V(Get("GetXmlDataSet?oprstr=" + Q(select + " AND 1 = 0")), "GetXmlDataSetResult"), Is.EqualTo("ErrorUnKnow"), "no rows");
            XElement run = Get("GetOpeResult?oprstr=" + Q("UPDATE PATROLSHORTMESSAGE SET ISGET = 1 WHERE PATROLERID = " + man));
            // OpeResult is the number of rows changed, here the one message.
            Assert.That(new[] { V(run, "GetOpeResultResult"), V(run, "OpeResult") }, Is.EqualTo(new[] { "Success", "1" }));
            Assert.That(V(Get("GetOpeResult?oprstr=" + Q("UPDATE NOSUCHTABLE SET A = 1")), "GetOpeResultResult"), Is.EqualTo("ErrorUnKnow"));
        }

        /// <summary>Pictures as the handheld keeps them in one field: a GZIP packet of files (name, length, bytes each).</summary>
        private static byte[] Packet(string name, byte[] data)
        {
            // The GZip stream leaves this stream open, so it can still be read after the
            // compressor is disposed.
            var memory = new MemoryStream();
            // The usings close the writer and then the compressor, which flushes the compressed
            // data. ToArray must come after both, or the packet is cut short.
            using (var zip = new GZipStream(memory, CompressionMode.Compress, true))
            using (var writer = new BinaryWriter(zip, Encoding.UTF8))
            {
                // A length-prefixed UTF-8 name, then the byte count as a four-byte int, then the
                // bytes themselves. A reader must take them in this order.
                writer.Write(name);
                writer.Write(data.Length);
                writer.Write(data);
            }
            return memory.ToArray();
        }

        private static object PlanType(string name, string baseType, bool children)
        {
            // The column 阀门编号 is what row plans fill. The feedback word 阀门状态 becomes a column of
            // the type's _反馈 table. areaType becomes the meta type's parent table.
            return new
            {
                newTypeName = name, baseTypeName = baseType, areaType = "点范围", equipName = "阀门", layerId = 3, hasChildren = children, isFeedBack = true,
                linkWords = new[] { new { WordName = "阀门编号", WordTitleName = "编号", DataSource = "阀门", IDType = "GUID" } },
                feedBacks = new[] { new { GroupName = "", Word = "阀门状态", Name = "状态", DataType = "string", CanBeNull = true, DefaultValue = "" } },
                tableColumns = new[] { new { Name = "阀门编号", DataType = "varchar", Length = "(50)", CanBeNull = true, DefaultValue = "" } }
            };
        }

        [Test]
        public void PlanTypeIsMadeAndItsRowPlansImportedAssignedShownAndDeleted()
        {
            // T is the type escaped for query strings, while the plain name goes into JSON bodies
            // and SQL.
            string type = ProjectFlowData.Unique("阀门巡检"), T = Q(type);
            int man = new Random().Next(9500000, 9599999);
            Assert.That(V(Post("ExecuteCreateProcess", PlanType(type, "PatrolPieceModel", true)), "ExecuteCreateProcessResult"), Is.EqualTo("Success"));
            // An unknown base type fails the whole creation.
            Assert.That(V(Post("ExecuteCreateProcess", PlanType(type + "b", "NoSuchBaseTable", true)), "ExecuteCreateProcessResult"), Is.EqualTo("ErrorUnKnow"));
            XElement meta = All(Get("GetMetaTypePlans"), "PTMTTBL").Single(m => V(m, "StrPlanTableName") == type);
            Assert.That(new[] { V(meta, "StrParentTabelName"), V(meta, "BHasChildren"), V(meta, "StrEquipmentName") }, Is.EqualTo(new[] { "点范围", "true", "阀门" }));
            Assert.That(V(All(Get("GetPatrolMetaTypes"), "K9PatrolMetaType").Single(m => V(m, "MetaTypeName") == type), "NeedFeedBack"), Is.EqualTo("true"));
            // The columns include the declared one and 巡检员编号, which the body never declared, and
            // leave out ID.
            Assert.That(All(Get("GetTableColumns?tableName=" + T), "TableColumn").Select(c => V(c, "Name")), Does.Contain("阀门编号").And.Contain("巡检员编号").And.Not.Contain("ID"));
            Assert.That(V(Get("GetTableColumns?tableName=" + Q(type + "b")), "GetTableColumnsResult"), Is.EqualTo("ErrorUnKnow"));
            Assert.That(All(Get("GetAllEventLinkWords?tableName=" + T), "EventLinkWord").Select(w => V(w, "Word")), Is.EqualTo(new[] { "阀门编号" }));

            // The handheld's rows come as SQL of its own.
            string rows = "INSERT INTO [" + type + "] (区域, 阀门编号, 是否已分配, 是否常规, 是否启用, 计划录入时间) VALUES ('1,1', 'FM-1', 0, 0, 1, '2030-05-01 08:00:00');" +
                          "INSERT INTO [" + type + "] (区域, 阀门编号, 是否已分配, 是否常规, 是否启用, 计划录入时间) VALUES ('2,2', 'FM-2', 0, 0, 1, '2030-05-01 09:00:00')";
            // receivedPlans is SQL text run as given: two inserts separated by ';'.
            Assert.That(V(Get("ImportRowPlanToTable?tableName=" + T + "&receivedPlans=" + Q(rows)), "ImportRowPlanToTableResult"), Is.EqualTo("Success"));
            Assert.That(V(Get("ImportRowPlanToTable?tableName=" + T + "&receivedPlans=" + Q("INSERT INTO [" + type + "] (NOSUCH) VALUES (1)")), "ImportRowPlanToTableResult"), Is.EqualTo("ErrorUnKnow"));
            XElement[] pieces = All(Get("GetPlanListFromTable?tableName=" + T), "PatrolPieceModel");
            // Rows come newest 计划录入时间 first, so the 2,2 row leads and the first inserted row sits
            // at index 1.
            Assert.That(pieces.Select(p => V(p, "StrGeoArea")), Is.EqualTo(new[] { "2,2", "1,1" }), "latest first");
            string first = V(pieces[1], "NID"), second = V(pieces[0], "NID");

            // Only the first row is assigned, and the dates are /Date(ms)/ values.
            var plan = new { PlanTypeID = 1, CheckerID = man, CheckerName = "巡检员", PatrolDept = "一队", Start = "/Date(1903856400000)/", End = "/Date(1903942800000)/",
                AssignerID = 1, AssignerName = "主管", PointIds = new[] { int.Parse(first) }, IsAll = false, IsNormal = false, IsUsed = true };
            XElement assigned = Post("AssignPointRowPlan", new { tableName = type, pointPlan = plan });
            // changedRowCount is the number of rows assigned. An unknown plan type gives -1.
            Assert.That(new[] { V(assigned, "AssignPointRowPlanResult"), V(assigned, "changedRowCount") }, Is.EqualTo(new[] { "Success", "1" }));
            XElement refused = Post("AssignPointRowPlan", new { tableName = type + "b", pointPlan = plan });
            Assert.That(new[] { V(refused, "AssignPointRowPlanResult"), V(refused, "changedRowCount") }, Is.EqualTo(new[] { "ErrorUnKnow", "-1" }), "no such plan type");
            // Only the assigned row belongs to the man, now marked assigned and carrying his and
            // the assigner's names.
            XElement mine = All(Get("GetPlanListFromTableByPatrolManID?tableName=" + T + "&patrolmanid=" + man), "PatrolPieceModel").Single();
            Assert.That(new[] { V(mine, "NID"), V(mine, "BIsAssigned"), V(mine, "StrPatrolManName"), V(mine, "StrAssignMan") }, Is.EqualTo(new[] { first, "true", "巡检员", "主管" }));
            // ItemDetail is XML text holding the row's columns by name.
            Assert.That(V(XElement.Parse(V(Get("GetPlanListItemFromTableByID?tableName=" + T + "&id=" + first), "ItemDetail")), "阀门编号"), Is.EqualTo("FM-1"));
            Assert.That(V(Get("GetPlanListItemFromTableByID?tableName=" + T + "&id=-1"), "GetPlanListItemFromTableByIDResult"), Is.EqualTo("ErrorUnKnow"));
            Assert.That(V(All(Get("GetRowPlanDetail?tableName=" + T + "&id=" + first), "TableColumn").Single(c => V(c, "Name") == "阀门编号"), "Value"), Is.EqualTo("FM-1"));

            // The row's feedback: its words, and its pictures unpacked where the web serves them.
            byte[] jpeg = { 255, 216, 255, 224, 9, 8, 7 };
            // The first plan gets two feedback rows: a word with its value, and a packet of
            // pictures in 多媒体.
            WorkflowData.Execute("INSERT INTO PATROLFEEDBACK (计划表名称, 计划编号, 反馈描述, 反馈值类型, 反馈值) VALUES (@p0, @p1, N'阀门状态', 'string', N'正常')", type, int.Parse(first));
            WorkflowData.Execute("INSERT INTO PATROLFEEDBACK (计划表名称, 计划编号, 多媒体) VALUES (@p0, @p1, @p2)", type, int.Parse(first), Packet("a.jpg", jpeg));
            XElement[] feedback = All(Get("GetRowPlanFeedBack?tableName=" + T + "&id=" + first), "FeedBackRow");
            // The packet row appears as the word 多媒体 with an empty value and a list of URLs. Each
            // URL serves the unpacked bytes.
            Assert.That(feedback.Select(f => V(f, "Word") + "=" + V(f, "Value")), Is.EqualTo(new[] { "阀门状态=正常", "多媒体=" }));
            string url = All(feedback[1], "string").Single().Value;
            Assert.That(Site.GetBytes("/" + url), Is.EqualTo(jpeg));
            // With no feedback rows, this call gives ErrorUnKnow while GetPlanFeedBack gives
            // DBOperError.
            Assert.That(V(Get("GetRowPlanFeedBack?tableName=" + T + "&id=" + second), "GetRowPlanFeedBackResult"), Is.EqualTo("ErrorUnKnow"));
            // GetPlanFeedBack reads the type's own _反馈 table, not PATROLFEEDBACK.
            WorkflowData.Execute("INSERT INTO [" + type + "_反馈] (计划ID, 反馈时间, 阀门状态) VALUES (@p0, '2030-05-01 10:00:00', N'损坏')", int.Parse(first));
            Assert.That(All(Get("GetPlanFeedBack?tableName=" + T + "&id=" + first), "FeedBackRow").Select(f => V(f, "Word") + "=" + V(f, "Value")), Does.Contain("阀门状态=损坏"));
            Assert.That(V(Get("GetPlanFeedBack?tableName=" + T + "&id=" + second), "GetPlanFeedBackResult"), Is.EqualTo("DBOperError"), "no feedback");

            // Deleting both rows also removes their PATROLFEEDBACK rows. The empty table then
            // lists as ErrorUnKnow, and a second delete fails.
            Assert.That(V(Post("DeleteRowPlanFromTable", new { tableName = type, rowPlanIDs = new[] { int.Parse(first), int.Parse(second) }, AreaType = "点范围" }), "DeleteRowPlanFromTableResult"), Is.EqualTo("Success"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROLFEEDBACK WHERE 计划表名称 = @p0", type), Is.EqualTo(0));
            Assert.That(V(Get("GetPlanListFromTable?tableName=" + T), "GetPlanListFromTableResult"), Is.EqualTo("ErrorUnKnow"));
            Assert.That(V(Post("DeleteRowPlanFromTable", new { tableName = type, rowPlanIDs = new[] { int.Parse(first) }, AreaType = "点范围" }), "DeleteRowPlanFromTableResult"), Is.EqualTo("ErrorUnKnow"));
        }

        [Test]
        public void LinePlanKeepsItsPointsAndItsRowsLinkToEvents()
        {
            string type = ProjectFlowData.Unique("管线巡检"), T = Q(type);
            Assert.That(V(Post("ExecuteCreateProcess", PlanType(type, "PatrolPieceModel", true)), "ExecuteCreateProcessResult"), Is.EqualTo("Success"));
            // The line plan becomes one row of the type's table. Its points are kept in LINEPOINTS
            // under the table's name.
            var line = new { TableName = type, Area = "解放路", AddMan = "主管", AddTime = "/Date(1903856400000)/", IsUsed = true, IsNormal = false };
            var points = new[] { new { CoordernateX = 114.5, CoordernateY = 30.5, Position = "路口", Remark = "", StartTime = "08:00", EndTime = "09:00" },
                                 new { CoordernateX = 114.6, CoordernateY = 30.6, Position = "桥头", Remark = "", StartTime = "09:00", EndTime = "10:00" } };
            XElement inserted = Post("InsertLinePlanRow", new { linePlan = line, LinePoints = points });
            Assert.That(new[] { V(inserted, "InsertLinePlanRowResult"), V(inserted, "pointCount") }, Is.EqualTo(new[] { "Success", "2" }));
            // A line without points is refused.
            Assert.That(V(Post("InsertLinePlanRow", new { linePlan = line, LinePoints = new object[0] }), "InsertLinePlanRowResult"), Is.EqualTo("ErrorUnKnow"), "no points");
            XElement row = All(Get("GetPlanListFromTable?tableName=" + T), "PatrolPieceModel").Single();
            // The completion rate reads arrived points over total points.
            Assert.That(V(row, "StrCompeteRate"), Is.EqualTo("0 / 2"), "arrived at none of its two points");
            string id = V(row, "NID");
            XElement[] linePoints = All(Get("GetLinePoints?tableName=" + T + "&lineID=" + id), "LinePoint");
            Assert.That(linePoints.Select(p => V(p, "Position") + "@" + V(p, "CoordernateX") + "," + V(p, "CoordernateY")), Is.EqualTo(new[] { "路口@114.5,30.5", "桥头@114.6,30.6" }));
            Assert.That(All(Get("GetLinePoints?tableName=" + T + "&lineID=-1"), "LinePoint"), Is.Empty);

            // The events the row led to, and the values of its link words.
            WorkflowData.Execute("UPDATE [" + type + "] SET 阀门编号 = 'FM-9' WHERE ID = @p0", int.Parse(id));
            // The event link names the same word and value that the row now holds.
            WorkflowData.Execute("INSERT INTO EVENTLINK (计划表名, 计划ID, 事件编号, 上报时间, 关联字段, 字段值, GUID) VALUES (@p0, @p1, 'SJ-1', '2030-05-01 10:00:00', N'阀门编号', 'FM-9', 'g-1')", type, int.Parse(id));
            XElement link = All(Get("GetCaseLinks?tableName=" + T + "&planItemID=" + id), "EventLink").Single();
            Assert.That(new[] { V(link, "CaseNo"), V(link, "LinkWord"), V(link, "LinkValue") }, Is.EqualTo(new[] { "SJ-1", "阀门编号", "FM-9" }));
            Assert.That(All(Get("GetCaseLinks?tableName=" + T + "&planItemID=-1"), "EventLink"), Is.Empty);
            // Link infos are word:value lines, each ending in a newline.
            Assert.That(V(Get("GetPointPlanEventLinkInfos?tableName=" + T + "&planItemID=" + id), "linkInfos"), Is.EqualTo("阀门编号:FM-9\n"));
            Assert.That(V(Get("GetPointPlanEventLinkInfos?tableName=" + T + "&planItemID=-1"), "GetPointPlanEventLinkInfosResult"), Is.EqualTo("ErrorUnKnow"));

            // Deleting with 线范围 also removes the row's LINEPOINTS and EVENTLINK rows.
            Assert.That(V(Post("DeleteRowPlanFromTable", new { tableName = type, rowPlanIDs = new[] { int.Parse(id) }, AreaType = "线范围" }), "DeleteRowPlanFromTableResult"), Is.EqualTo("Success"));
            Assert.That(new[] { WorkflowData.Scalar("SELECT COUNT(*) FROM LINEPOINTS WHERE 计划表名 = @p0", type), WorkflowData.Scalar("SELECT COUNT(*) FROM EVENTLINK WHERE 计划表名 = @p0", type) },
                Is.EqualTo(new object[] { 0, 0 }), "its points and event links go with it");
        }

        [Test]
        public void FlowsAreListedWithTheDescriptionsOfTheirEvents()
        {
            // The shared test flow must exist before its description is added.
            WorkflowData.EnsureFlow();
            string words = ProjectFlowData.Unique("井盖丢失");
            var description = new { FlowID = WorkflowData.FlowId, FlowName = "测试流程", Description = words };
            // operCode selects add or delete. Deleting twice fails the second time.
            Assert.That(V(Post("ModifyFlowDescription", new { flowNameCode = description, operCode = "add" }), "ModifyFlowDescriptionResult"), Is.EqualTo("Success"));
            XElement[] flows = All(Get("GetFlowNameCodeList?userID=" + WorkflowData.UserA), "FlowNameCode");
            Assert.That(flows.Where(f => V(f, "FlowID") == WorkflowData.FlowId.ToString()).Select(f => V(f, "FlowName") + ":" + V(f, "Description")), Does.Contain("测试流程:" + words));
            Assert.That(V(Post("ModifyFlowDescription", new { flowNameCode = description, operCode = "delete" }), "ModifyFlowDescriptionResult"), Is.EqualTo("Success"));
            Assert.That(V(Post("ModifyFlowDescription", new { flowNameCode = description, operCode = "delete" }), "ModifyFlowDescriptionResult"), Is.EqualTo("ErrorUnKnow"), "already gone");
        }

        [Test]
        public void AreaPlansAreDrawnIntoGridsAssignedChangedAndDeleted()
        {
            string name = ProjectFlowData.Unique("区域");
            // A closed 500 by 500 square, with points written as x,y, each followed by '|'.
            var area = new { AreaName = name, OriginalArea = "1000,1000|1500,1000|1500,1500|1000,1500|1000,1000|", Remark = "r" };
            Assert.That(V(Post("CreateAreaPlan", new { area }), "CreateAreaPlanResult"), Is.EqualTo("Success"));
            // Two points enclose no area, so creation reports Failed.
            Assert.That(V(Post("CreateAreaPlan", new { area = new { AreaName = name, OriginalArea = "1000,1000|3000,1000|", Remark = "" } }), "CreateAreaPlanResult"), Is.EqualTo("Failed"), "not an area");
            XElement made = All(Get("GetAreaPlanList"), "PatrolArea").Single(a => V(a, "AreaName") == name);
            int id = int.Parse(V(made, "ID"));
            // The service works out AreaBoundary from the grids it draws. It is kept here to
            // compare after the update.
            Assert.That(V(made, "AreaBoundary"), Does.Contain("|"), "the outline of its grids");
            string boundary = V(made, "AreaBoundary");

            var changed = new { ID = id, AreaName = name + "改", OriginalArea = "1000,1000|1500,1000|1500,1500|1000,1500|1000,1000|", Remark = "r" };
            // Only the name changes, so the same original area must give the same outline.
            Assert.That(V(Post("UpdateAreaPlan", new { area = changed }), "UpdateAreaPlanResult"), Is.EqualTo("Success"));
            XElement updated = All(Get("GetAreaPlanList"), "PatrolArea").Single(a => V(a, "ID") == id.ToString());
            Assert.That(new[] { V(updated, "AreaName"), V(updated, "AreaBoundary") }, Is.EqualTo(new[] { name + "改", boundary }), "the same area, the same outline");
            Assert.That(V(Post("UpdateAreaPlan", new { area = new { ID = -1, AreaName = "x", OriginalArea = changed.OriginalArea } }), "UpdateAreaPlanResult"), Is.EqualTo("ErrorUnKnow"));

            int man = new Random().Next(9400000, 9499999);
            // With ID 0 and a new name, assigning adds this area with the man and the assigner
            // set. It is found afterwards by name.
            var assigned = new { ID = 0, AreaName = name + "甲", OriginalArea = "o", AreaBoundary = "b", CircumRectangle = "c", PatrolManID = man, PatrolManName = "巡检员", BIsAssigned = true,
                StrAssignMan = "主管", DtmAssignTime = "/Date(1903856400000)/", PlanStartTime = "/Date(1903856400000)/", PlanEndTime = "/Date(1903942800000)/" };
            Assert.That(V(Post("AssignAreaPlan", new { areas = new[] { assigned } }), "AssignAreaPlanResult"), Is.EqualTo("Success"));
            XElement given = All(Get("GetAreaPlanList"), "PatrolArea").Single(a => V(a, "AreaName") == name + "甲");
            Assert.That(new[] { V(given, "PatrolManID"), V(given, "BIsAssigned"), V(given, "StrAssignMan") }, Is.EqualTo(new[] { man.ToString(), "true", "主管" }));

            // Both areas go in one call. Deleting the first again then fails.
            Assert.That(V(Post("DeleteAreaPlan", new { areaIDs = new[] { id, int.Parse(V(given, "ID")) } }), "DeleteAreaPlanResult"), Is.EqualTo("Success"));
            Assert.That(V(Post("DeleteAreaPlan", new { areaIDs = new[] { id } }), "DeleteAreaPlanResult"), Is.EqualTo("ErrorUnKnow"));
        }

        [Test]
        public void AnAreaWithSlantingSidesIsDrawnIntoGrids()
        {
            string name = ProjectFlowData.Unique("区域");
            // Five points closing a four-sided shape with two slanting sides.
            var area = new { AreaName = name, OriginalArea = "1000,1000|1200,1000|1500,1200|1500,1300|1000,1000|", Remark = "" };
            Assert.That(V(Post("CreateAreaPlan", new { area }), "CreateAreaPlanResult"), Is.EqualTo("Success"), "a plain four-sided area");
            int id = int.Parse(V(All(Get("GetAreaPlanList"), "PatrolArea").Single(a => V(a, "AreaName") == name), "ID"));
            Assert.That(V(Post("DeleteAreaPlan", new { areaIDs = new[] { id } }), "DeleteAreaPlanResult"), Is.EqualTo("Success"));
        }

        [Test]
        public void TrackGapsAreListedHandledAndDeleted()
        {
            // The error type id is the man's id, so each run gets its own type.
            int man = new Random().Next(9300000, 9399999), kind = man;
            WorkflowData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, EXIST, DEPARTMENT) VALUES (@p0, 0, @p1, 1, N'一队')", man, "巡检员" + man);
            WorkflowData.Execute("INSERT INTO ERRORTYPE (CHECKERR_TYPEID, CHECKERR_DETAIL) VALUES (@p0, N'信号中断')", kind);
            WorkflowData.Execute("INSERT INTO PATROLERROR (PATROLERID, PATROLERRTYPEID, ERRTIMESTART, ERRTIMEEND, ISEXIST) VALUES (@p0, @p1, '2030-05-01 09:00:00', '2030-05-01 09:30:00', 1)", man, kind);
            int gap = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(PATROLERRID) FROM PATROLERROR WHERE PATROLERID = @p0", man));
            // Lists this man's gaps only. abType picks pending (1) or handled (0), and endTime
            // bounds them.
            Func<string, XElement[]> mine = t => All(Get("GetAbnormities?abType=" + t + "&endTime=2030-05-02"), "PatrolAbnormity").Where(a => V(a, "PatrolManName") == "巡检员" + man).ToArray();
            Assert.That(mine("1").Select(a => V(a, "ErrDetail")), Is.EqualTo(new[] { "信号中断" }), "pending");
            Assert.That(mine("0"), Is.Empty);
            // With the bound inside the gap, which ends later, type 2 leaves the gap out.
            Assert.That(All(Get("GetAbnormities?abType=2&endTime=2030-05-01T09:10:00"), "PatrolAbnormity").Where(a => V(a, "ID") == gap.ToString()), Is.Empty, "ends after the time asked");

            // Giving a reason moves the gap from pending to handled.
            Assert.That(V(Post("ManageAbnormity", new { abnormity = new { ID = gap, ErrReason = "隧道内" } }), "ManageAbnormityResult"), Is.EqualTo("Success"));
            Assert.That(mine("0").Select(a => V(a, "ErrReason")), Is.EqualTo(new[] { "隧道内" }), "handled");
            // Deleting twice fails the second time, and a deleted gap can no longer be handled.
            Assert.That(V(Get("DeleteAbnormity?abID=" + gap), "DeleteAbnormityResult"), Is.EqualTo("Success"));
            Assert.That(V(Get("DeleteAbnormity?abID=" + gap), "DeleteAbnormityResult"), Is.EqualTo("ErrorUnKnow"));
            Assert.That(V(Post("ManageAbnormity", new { abnormity = new { ID = gap, ErrReason = "x" } }), "ManageAbnormityResult"), Is.EqualTo("ErrorUnKnow"));
        }

        [Test]
        public void PatrolMenAreCountedOverAPeriod()
        {
            int man = new Random().Next(9200000, 9299999);
            WorkflowData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, EXIST, DEPARTMENT) VALUES (@p0, 0, @p1, 1, N'一队')", man, "统计员" + man);
            // Two events inside the period and one a month before it.
            WorkflowData.Execute("INSERT INTO EVENTINFO (CHECKER_ID, EVENTDESC, HAPPENTIME) VALUES (@p0, N'漏水', '2030-05-01 10:00:00'), (@p0, N'井盖', '2030-05-01 11:00:00'), (@p0, N'早', '2030-04-01 11:00:00')", man);
            WorkflowData.Execute("INSERT INTO ERRORTYPE (CHECKERR_TYPEID, CHECKERR_DETAIL) VALUES (@p0, N'信号中断')", man);
            WorkflowData.Execute("INSERT INTO PATROLERROR (PATROLERID, PATROLERRTYPEID, ERRTIMESTART, ERRTIMEEND, ISEXIST) VALUES (@p0, @p0, '2030-05-01 09:00:00', '2030-05-01 09:30:00', 1)", man);
            XElement stats = Get("GetPatrolManStatistics?start=2030-05-01&end=2030-05-02");
            XElement mine = All(stats, "PatrolManStatistics").Single(s => V(s, "PATROLMANID") == man.ToString());
            // Only the two events inside the period are counted. With no points, the point count
            // is 0/0/0.
            Assert.That(new[] { V(mine, "PATROLMANNAME"), V(mine, "REPORTEVENTCOUNT"), V(mine, "NORMALPOINTCOUNT") }, Is.EqualTo(new[] { "统计员" + man, "2", "0/0/0" }));
            // Gaps are counted per error type and given as text.
            Assert.That(V(mine, "ERRORCOUNT"), Is.EqualTo("信号中断:1次"));
        }

        /// <summary>The SQL Server Agent job of a plan type without subtasks (ADD_PATROL_PLAN_&lt;type&gt;_NormalTask, kept in msdb).</summary>
        private static string Job(string type)
        {
            // Joins the job to its step, schedule and server, so a job missing any of these is not
            // found. No row becomes an empty string through Convert.ToString.
            return Convert.ToString(WorkflowData.Scalar("SELECT s.command FROM msdb.dbo.sysjobs j JOIN msdb.dbo.sysjobsteps s ON s.job_id = j.job_id " +
                "JOIN msdb.dbo.sysjobschedules c ON c.job_id = j.job_id JOIN msdb.dbo.sysjobservers v ON v.job_id = j.job_id WHERE j.name = @p0", "ADD_PATROL_PLAN_" + type + "_NormalTask"));
        }

        [Test]
        public void PlanTypeWithoutSubtasksGetsItsDailyJob()
        {
            string type = ProjectFlowData.Unique("消防栓巡检");
            Assert.That(V(Post("ExecuteCreateProcess", PlanType(type, "PatrolPieceModel", false)), "ExecuteCreateProcessResult"), Is.EqualTo("Success"));
            // The job runs the type's procedure, which must exist as a stored procedure.
            Assert.That(Job(type), Is.EqualTo("EXEC PK9_" + type + "_NormalTask"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM sysobjects WHERE name = @p0 AND xtype = 'P'", "PK9_" + type + "_NormalTask"), Is.EqualTo(1), "the procedure the job runs");
            Assert.That(V(Post("ExecuteCreateProcess", PlanType(type + "b", "NoSuchBaseTable", false)), "ExecuteCreateProcessResult"), Is.EqualTo("ErrorUnKnow"));
            // A failed creation leaves no job behind.
            Assert.That(Job(type + "b"), Is.Empty);
        }

        [Test]
        public void PlanTypeIsDroppedWithItsJob()
        {
            string type = ProjectFlowData.Unique("排气阀巡检"), T = Q(type);
            Assert.That(V(Post("ExecuteCreateProcess", PlanType(type, "PatrolPieceModel", false)), "ExecuteCreateProcessResult"), Is.EqualTo("Success"));
            XElement dropped = Get("DropPlanTypeByName?tableName=" + T + "&conjunct=false");
            // Dropping removes the type's table, its procedure and its job, and IsDroped reports
            // it.
            Assert.That(new[] { V(dropped, "DropPlanTypeByNameResult"), V(dropped, "IsDroped") }, Is.EqualTo(new[] { "Success", "true" }));
            Assert.That(new[] { Job(type), Convert.ToString(WorkflowData.Scalar("SELECT COUNT(*) FROM sysobjects WHERE name IN (@p0, @p1)", type, "PK9_" + type + "_NormalTask")) }, Is.EqualTo(new[] { "", "0" }));
            XElement again = Get("DropPlanTypeByName?tableName=" + T + "&conjunct=false");
            // A second drop finds nothing to remove.
            Assert.That(new[] { V(again, "DropPlanTypeByNameResult"), V(again, "IsDroped") }, Is.EqualTo(new[] { "ErrorUnKnow", "false" }), "nothing left to drop");
        }
    }
}
