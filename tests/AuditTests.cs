/*
 * Drives the audit service over HTTP with GET query strings and text/plain or multipart POST
 * bodies, then checks each XML reply against rows read back from ATTR_AUDIT and the flow tables.
 * Small helpers build the service path, parse replies and find elements by local name, so the
 * tests never deal with XML namespaces. Each test creates its own records and feeds the ID
 * returned by the insert into later calls, so the steps within a test must run in the order
 * written.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 120's audit service (Services/Peldavia_MapGISCitySvr_Audit/REST/AuditREST.svc) through its plug-in (248's Audit, group "Audit"
    /// of the services' Assembly.xml): reported data corrections in ATTR_AUDIT, their audit, the features entered into the map of the
    /// GIS server stand-in, the auditors of a role and the files of a report.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class AuditTests
    {
        /// <summary>
        /// Every helper prefixes this path, so tests name only the operation and its query string.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Audit/REST/AuditREST.svc/";

        private static XElement Xml(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        private static XElement Post(string path, string form)
        {
            return XElement.Parse(Site.Post(Svc + path, form, "text/plain"));
        }

        private static string Value(XElement e, string name)
        {
            // Matching on local name ignores the reply's namespace. Descendants are searched in
            // document order and the first match wins. First throws when the element is absent, so
            // a missing field fails the test instead of yielding null.
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        private static XElement[] Records(XElement list)
        {
            // Gathers every AttrEditBase element at any depth. A reply with no records gives an
            // empty array.
            return list.Descendants().Where(e => e.Name.LocalName == "AttrEditBase").ToArray();
        }

        private static string Q(string value)
        {
            // Escapes non-ASCII text and separators. For example, "250,40" becomes "250%2C40", so
            // it reaches the service as one parameter value.
            return Uri.EscapeDataString(value);
        }

        [Test]
        public void CorrectionIsReportedOnceListedByStateAndAudited()
        {
            string report = "InsertAttr?MapFlag=" + Q("阀门") + "&EquipFlag=AU-1&Oper=2&AttrField=" + Q("口径") + "&OldValue=DN100&NewValue=DN150&Reporter=" + Q("审核甲") + "&AuditUser=" + Q("审核乙") + "&EventID=7";
            XElement first = Xml(report);
            Assert.That(Value(first, "IsSuccess"), Is.EqualTo("true"), Value(first, "Msg"));
            string id = Value(first, "ID");
            // An identical second report comes back with an empty ID, showing that the service
            // treats it as already made.
            Assert.That(Value(Xml(report), "ID"), Is.Empty, "the same report again is taken as made");
            // The body is sent as text/plain. A different EquipFlag makes this a new record, and
            // its ID must exceed the first one.
            XElement posted = Post("InsertAttr", "MapFlag=" + Q("阀门") + "&EquipFlag=AU-2&Oper=2&AttrField=" + Q("口径") + "&OldValue=DN100&NewValue=DN200&Reporter=" + Q("审核甲"));
            Assert.That(int.Parse(Value(posted, "ID")), Is.GreaterThan(int.Parse(id)));
            // A count of exactly two proves that the repeated report added no row.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM ATTR_AUDIT WHERE 设备标识 IN ('AU-1', 'AU-2')"), Is.EqualTo(2));

            XElement waiting = Xml("GetAttrEdit?AuditState=" + Q("未审核"));
            // Single fails if the ID appears zero times or more than once among the waiting
            // records.
            XElement record = Records(waiting).Single(r => Value(r, "ID") == id);
            // Joining the two fields with a space lets one assertion check both the new value and
            // the event number.
            Assert.That(Value(record, "NewValue") + " " + Value(record, "EventID"), Is.EqualTo("DN150 7"));

            Assert.That(Value(Xml("UpdateAudit?ID=" + id + "&AuditState=" + Q("已审核") + "&AuditInfo=" + Q("同意") + "&Auditor=" + Q("审核乙") + "&CASENO=AJ-1"), "IsSuccess"), Is.EqualTo("true"));
            // The POSTed record is sent back with an empty CASENO and must still succeed.
            Assert.That(Value(Post("UpdateAudit", "ID=" + Value(posted, "ID") + "&AuditState=" + Q("退回") + "&AuditInfo=x&Auditor=y&CASENO="), "IsSuccess"), Is.EqualTo("true"));
            // Once audited, the record must no longer be listed under the waiting state.
            Assert.That(Records(Xml("GetAttrEdit?AuditState=" + Q("未审核"))).Select(r => Value(r, "ID")), Has.No.Member(id));
            // The SQL + concatenates the audit info and CASENO, so both are checked in one value.
            Assert.That(WorkflowData.Scalar("SELECT 审核信息 + CASENO FROM ATTR_AUDIT WHERE ID = @p0", int.Parse(id)), Is.EqualTo("同意AJ-1"));
            // A state with no records returns a message rather than an empty list.
            Assert.That(Value(Xml("GetAttrEdit?AuditState=" + Q("无此状态")), "Msg"), Is.EqualTo("没有需要审核的记录！"));
        }

        [Test]
        public void ReportedFeatureIsEnteredIntoTheMapWhenSubmitted()
        {
            // Everything inside runs while this object exists, and it is disposed when the block
            // ends, even after a failed assertion.
            using (new OldMapService("audit18", "lawer"))
            {
                // AttrField and NewValue are parallel comma lists, so 编号 pairs with FM9 and 口径
                // with DN80.
                string report = "InsertAttrForEquip?MapFlag=" + Q("阀门") + "&EquipFlag=&Oper=AddNew&AttrField=" + Q("编号,口径") + "&NewValue=FM9,DN80&Reporter=" + Q("审核甲") +
                                "&AuditUser=&EventID=&Geometry=" + Q("250,40") + "&GeometryType=point";
                string id = Value(Xml(report), "ID");
                // Cutting at '?' reuses the same parameters as the POST body.
                Assert.That(Value(Post("InsertAttrForEquip", report.Substring(report.IndexOf('?') + 1)), "ID"), Is.Empty, "the same report again");

                // mapServerName matches the name passed when the block opened.
                XElement done = Xml("SubmitEnteringData?ID=" + id + "&AuditState=" + Q("已入库") + "&Auditor=" + Q("审核乙") + "&AuditInfo=ok&mapServerName=audit18");
                Assert.That(Value(done, "IsSuccess"), Is.EqualTo("true"), Value(done, "Msg"));
                // The map named at the block's start must now hold the reported attribute.
                Assert.That(GisMaps.Read("lawer"), Does.Contain("\"编号\": \"FM9\""));
                Assert.That(WorkflowData.Scalar("SELECT 审核状态 FROM ATTR_AUDIT WHERE ID = @p0", int.Parse(id)), Is.EqualTo("已入库"));

                // Appending to the service name makes it unknown. The raw response is read and
                // then disposed by the using.
                using (var refused = Site.Send("GET", Svc + "SubmitEnteringData?ID=" + id + "&AuditState=x&Auditor=x&AuditInfo=x&mapServerName=audit18无"))
                    Assert.That(Site.Read(refused), Does.Contain("服务名无效"));
            }
        }

        [Test]
        public void AreaReportIsRefusedTwiceAndFoundByItsReporter()
        {
            // GeoExtent separates points with semicolons and coordinates with commas.
            string report = "InsertAttrForGeo?Oper=" + Q("图形修改") + "&Reporter=" + Q("审核丙") + "&GeoType=polygon&GeoExtent=" + Q("0,0;1,0;1,1") + "&Discribe=" + Q("缺管段") + "&AuditUser=" + Q("审核乙");
            Assert.That(Value(Xml(report), "IsSuccess"), Is.EqualTo("true"));
            // Resubmitting the same report is answered with a message rather than a second record.
            Assert.That(Value(Xml(report), "Msg"), Is.EqualTo("此特定计划已经存在，请勿重复提交！"));

            // Empty AuditState and AuditUser plus a wide time window leave only Oper and Reporter
            // to narrow the search.
            XElement found = Xml("SelectAttrEdit?Oper=" + Q("图形修改") + "&Reporter=" + Q("审核丙") + "&AuditState=&StartTime=2000-01-01&EndTime=2100-01-01&AuditUser=");
            Assert.That(Records(found).Select(r => Value(r, "Discribe")), Is.EqualTo(new[] { "缺管段" }));
            // A start time later than every record, with no end time, yields the zero-records
            // message.
            Assert.That(Value(Xml("SelectAttrEdit?Oper=&Reporter=" + Q("审核丙") + "&AuditState=&StartTime=2100-01-01&EndTime=&AuditUser="), "Msg"), Is.EqualTo("查询到0条记录！"));
        }

        [Test]
        public void OnlyAnAuditorOfThePipeAuditRoleTakesOverARecord()
        {
            // Links are deleted before the users and groups they refer to, so the fixed IDs can be
            // inserted again on every run.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (18201, 18202)");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (18201, 18202)");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 18201");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (18201, N'审核员丁', 'au18.d'), (18202, N'巡线员戊', 'au18.e')");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER) VALUES (18201, N'管网审核', 2, '2-18201', 1, 1)");
            // Only the first user is linked to the group, so the role lookup must return that user
            // alone.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (18201, 18201)");
            Assert.That(Xml("GetAuditRoleName?roleName=" + Q("管网审核")).Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value), Is.EqualTo(new[] { "审核员丁" }));

            // The record starts with an empty AuditUser so that the takeover below can be checked.
            string id = Value(Xml("InsertAttr?MapFlag=a&EquipFlag=AU-9&Oper=2&AttrField=b&OldValue=1&NewValue=2&Reporter=r&AuditUser=&EventID="), "ID");
            // A user outside the role is refused with a message, and the auditor stays unchanged
            // until the next call.
            Assert.That(Value(Xml("AlterAuditUser?ID=" + id + "&AuditUser=" + Q("巡线员戊")), "Msg"), Is.EqualTo("该用户没有审核权限"));
            Assert.That(Value(Xml("AlterAuditUser?ID=" + id + "&AuditUser=" + Q("审核员丁")), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(WorkflowData.Scalar("SELECT 审核人 FROM ATTR_AUDIT WHERE ID = @p0", int.Parse(id)), Is.EqualTo("审核员丁"));
        }

        [Test]
        public void FileOfAReportIsKeptAndListedWithIt()
        {
            string id = Value(Xml("InsertAttr?MapFlag=a&EquipFlag=AU-F&Oper=2&AttrField=b&OldValue=1&NewValue=3&Reporter=r&AuditUser=&EventID="), "ID");
            // The upload folder lies two levels above the test directory and ends in the record
            // ID. Its relative part must match the FileUrl checked below.
            string folder = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles", "CorrectPropertyFiles", id);
            try
            {
                const string boundary = "----au18";
                // A hand-built multipart body holds one part named filedata, and the closing
                // boundary ends with "--".
                string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"现场.txt\"\r\nContent-Type: text/plain\r\n\r\n阀门已更换\r\n--" + boundary + "--\r\n";
                Assert.That(Value(XElement.Parse(Site.Post(Svc + "UpLoad?ID=" + id + "&Folder=CorrectPropertyFiles", body, "multipart/form-data; boundary=" + boundary)), "IsSuccess"), Is.EqualTo("true"));
                // Read as UTF-8 so the Chinese content compares exactly.
                Assert.That(File.ReadAllText(Path.Combine(folder, "现场.txt"), Encoding.UTF8), Is.EqualTo("阀门已更换"));

                XElement record = Records(Xml("GetAttrEdit?AuditState=" + Q("未审核"))).Single(r => Value(r, "ID") == id);
                Assert.That(Value(record, "FileUrl"), Is.EqualTo("BufFile/OutFiles/UpLoadFiles/CorrectPropertyFiles/" + id + "/现场.txt"));
            }
            finally
            {
                // Removing the folder recursively keeps a file from this run from lingering into
                // the next.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
