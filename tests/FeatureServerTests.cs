/*
 * Exercises the feature server's REST endpoints over HTTP through Site. Each answer is checked as
 * JSON, and its effect is checked in the stored sample map (GisMaps) and in the ATTR_AUDIT table
 * (WorkflowData). Every request is built under Service: Get parses an object answer, Refused
 * demands an error and returns its message, and Where packs a query condition into the encoded
 * form the table services read. An edit sent for audit is only recorded at first, so the tests
 * read the map before and after each audit call. Tests that need the starting values restore the
 * map with GisMaps.Put, and created files are removed in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 114's feature server (rest/services/featureserver.svc): the audit of attribute edits and geometry errors
    /// (ATTR_AUDIT) written onto the sample map's features when audited, the unit's batch edits on the GIS server
    /// stand-in, and the table data services (ConfCenter MapServers/*.table).
    /// </summary>
    [TestFixture]
    public class FeatureServerTests
    {
        /// <summary>
        /// Every helper appends its relative path to this prefix, so the paths handed to Get,
        /// Refused and Pending start without a slash.
        /// </summary>
        private const string Service = "/rest/services/featureserver.svc/";

        private static string Q(string value)
        {
            // Percent-escapes one query value. Null is turned into an empty string first, because
            // Uri.EscapeDataString throws on null, so an absent value simply becomes an empty
            // parameter.
            return Uri.EscapeDataString(value ?? "");
        }

        private static JObject Get(string path)
        {
            // Only answers that are JSON objects go through here. Endpoints that answer with an
            // array, such as the pending and history lists, are read with Site.Get and
            // JArray.Parse instead, since JObject.Parse rejects an array.
            return JObject.Parse(Site.Get(Service + path));
        }

        private static string Refused(string path)
        {
            // The whole answer is the assertion message, so a call that unexpectedly succeeds
            // shows what it returned instead of a bare failure.
            JObject answer = Get(path);
            Assert.That(answer["error"], Is.Not.Null, answer.ToString());
            // Returns the error's message for the caller's Does.Contain check; an error object
            // without a message gives null.
            return (string)answer["error"]["message"];
        }

        /// <summary>A query condition as the clients send it past the services' parameter check: encryption=1, Base64.</summary>
        private static string Where(string where)
        {
            // The condition is percent-escaped, its UTF-8 bytes are Base64-encoded, and the Base64
            // is escaped once more, since it may hold '+', '/' and '='. For the condition "a":
            // escaping leaves "a", Base64 gives "YQ==", and Q turns that into "YQ%3D%3D".
            return "where=" + Q(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Uri.EscapeDataString(where)))) + "&encryption=1";
        }

        private static JArray Valves()
        {
            // Reads the stored sample map afresh on every call, so the result always reflects the
            // last request. The tests treat index 0 as the feature with objectId 1 and index 1 as
            // objectId 2.
            return (JArray)JObject.Parse(GisMaps.Read("sample"))["layers"][0]["features"];
        }

        private static string Pending(string reporter)
        {
            // Lists the records waiting for audit, filtered by reporter alone with every other
            // filter left empty. Callers parse the raw text as a JSON array.
            return Site.Get(Service + "sample/getUpdateAttForAudit?auditor=&reporter=" + Q(reporter) + "&reporterDepart=&starttime=&endtime=&operAliasName=&reporttime=&layerName=&chushen=");
        }

        [Test]
        public void AnAttributeEditWaitsForItsAuditorAndIsWrittenOnTheFeatureWhenAudited()
        {
            // Restoring the sample map makes the first valve's 编号 start at V1, which the oldValues
            // below and the later checks rely on.
            GisMaps.Put("sample");
            string edit = "sample/0/updateAttByAudit?objectId=1&fieldNames=" + Q("编号") + "&oldValues=V1&newValues=V114&operName=" + Q("属性修改") +
                "&reporter=fs114a&auditor=fs114.au&operAliasName=" + Q("改编号") + "&reporterDepart=" + Q("管网所114") + "&identifier=GW&chushen=&reporterStation=" + Q("一站");
            // Two new values against a single field name must be refused with 个数不一致. The Single
            // call below also proves that this refused call recorded nothing.
            Assert.That(Refused(edit.Replace("&oldValues=V1&newValues=V114", "&oldValues=V1&newValues=V114,X")), Does.Contain("个数不一致"));
            JObject submitted = Get(edit);
            // The record's id is what the audit call identifies it by; objectId and fieldNames are
            // left empty there.
            int id = (int)submitted["id"];

            JObject waiting = (JObject)JArray.Parse(Pending("fs114a")).Single();
            // The pending record carries the layer's name, the object id, the new value and the
            // state 未审核, joined here for one comparison.
            Assert.That((string)waiting["layerName"] + "," + waiting["objectId"] + "," + waiting["newValues"] + "," + waiting["auditState"], Is.EqualTo("阀门,1,V114,未审核"));
            Assert.That((string)Valves()[0]["attributes"]["编号"], Is.EqualTo("V1"), "not on the map before it is audited");

            // An empty auditState approves the record, and only this call writes V114 onto the
            // feature.
            Assert.That((bool)Get("sample/0/auditUpdateAtt?objectId=&id=" + id + "&fieldNames=&fieldValues=&opinion=" + Q("同意") + "&auditState=")["success"], Is.True);
            Assert.That((string)Valves()[0]["attributes"]["编号"], Is.EqualTo("V114"));
            // Once audited, the record leaves the reporter's pending list but stays in the audit
            // history.
            Assert.That(JArray.Parse(Pending("fs114a")), Is.Empty);
            JObject history = (JObject)JArray.Parse(Site.Get(Service + "sample/getUpdatedAttForAuditHistory?auditor=fs114.au&reporter=fs114a")).Single();
            // The history keeps the reporter's department and identifier from the submission,
            // together with the auditor's opinion.
            Assert.That((string)history["auditState"] + "," + history["opinion"] + "," + history["reporterDepart"] + "," + history["identifier"], Is.EqualTo("已审核,同意,管网所114,GW"));
            Assert.That(JArray.Parse(Site.Get(Service + "sample/GetUpdatedAttReportDepartList")).Select(d => (string)d), Does.Contain("管网所114"));
            // A second audit of the same id is refused because the record is no longer 未审核, so an
            // edit is applied once only.
            Assert.That(Refused("sample/0/auditUpdateAtt?objectId=&id=" + id + "&fieldNames=&fieldValues=&opinion=&auditState="), Does.Contain("不在未审核状态"));

            // Refused by the auditor: the record is kept, the map is not changed.
            id = (int)Get(edit.Replace("V114", "V115"))["id"];
            // With auditState 未通过 the call still succeeds, but the map keeps V114 instead of
            // taking V115.
            Assert.That((bool)Get("sample/0/auditUpdateAtt?objectId=&id=" + id + "&fieldNames=&fieldValues=&opinion=&auditState=" + Q("未通过"))["success"], Is.True);
            Assert.That((string)Valves()[0]["attributes"]["编号"], Is.EqualTo("V114"));

            // Without audit, and written and audited at once: both on the map at once.
            Assert.That((bool)Get("sample/0/nonAuditUpdateAtt?objectId=2&fieldNames=" + Q("编号") + "&oldValues=&newValues=N114&operName=x&reporter=fs114a&operAliasName=")["success"], Is.True);
            // nonAuditUpdateAtt writes straight onto the second feature, with no audit step in
            // between.
            Assert.That((string)Valves()[1]["attributes"]["编号"], Is.EqualTo("N114"));
            // UpdateAttAndAudit on objectId 9, which the sample lacks, is refused with a message
            // naming the feature.
            Assert.That(Refused("sample/0/UpdateAttAndAudit?objectId=9&fieldNames=" + Q("编号") + "&oldValues=&newValues=A9&operName=x&reporter=fs114a&auditor=fs114.au&operAliasName=&reporterDepart=&chushen="), Does.Contain("没有要素：9"));
            // The refused combined call leaves no audit row carrying its new value.
            Assert.That(WorkflowData.Scalar("SELECT count(*) FROM ATTR_AUDIT WHERE 提交人 = 'fs114a' AND 新值 = 'A9'"), Is.EqualTo(0));
        }

        [Test]
        public void AGeometryErrorWithAFirstReviewerGoesToTheAuditorAfterTheFirstReview()
        {
            // The report names both a first reviewer (chushen) and an auditor, so it starts
            // waiting for its first review. The jhfw geometry is escaped JSON, and the query
            // string ends with reporterStation.
            string report = "sample/reportGeometryErrorByAudit?reporter=fs114b&auditor=fs114.au&jhxx=point&jhfw=" + Q("{\"x\":1,\"y\":2}") + "&errorDescription=" + Q("缺阀门") +
                "&operAliasName=&chushen=fs114.first&reporterStation=";
            // An empty jhfw is refused with 几何范围不能为空.
            Assert.That(Refused(report.Replace("&jhfw=" + Q("{\"x\":1,\"y\":2}"), "&jhfw=")), Does.Contain("几何范围不能为空"));
            int id = (int)Get(report)["id"];
            // The final audit is refused while the record still waits for its first review.
            Assert.That(Refused("sample/auditUpdateGeometry?id=" + id + "&opinion=&auditState="), Does.Contain("不在未审核状态"));
            // The first review is addressed at the service root, without the map's name, and names
            // fs114.au2 as the auditor.
            Assert.That((bool)Get("AuditPreUpdate?id=" + id + "&opinion=" + Q("属实") + "&auditor=fs114.au2")["success"], Is.True);
            // A second first review is refused because the record has left 未审核_初审.
            Assert.That(Refused("AuditPreUpdate?id=" + id + "&opinion=&auditor="), Does.Contain("不在未审核_初审状态"));
            Assert.That((bool)Get("sample/auditUpdateGeometry?id=" + id + "&opinion=" + Q("已补") + "&auditState=")["success"], Is.True);
            // SQL Server's + joins the three columns. The stored auditor is fs114.au2 from the
            // first review, not fs114.au from the report, and the opinion is the final audit's. A
            // NULL column would make the whole result NULL.
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 + 审核人 + 审核信息 FROM ATTR_AUDIT WHERE ID = @p0", id), Is.EqualTo("已审核fs114.au2已补"));

            // Its attachments (their folder under CityTemp) are read by name.
            string folder = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", "FeatureServer", "GeometryError", id.ToString());
            // Attachments are read from CityTemp/default/FeatureServer/GeometryError/<id>, two
            // folders above the test directory. The test writes the file itself so it can check
            // reading by name.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "现场.txt"), "fs114");
            try
            {
                // The file name is escaped because it is not ASCII.
                Assert.That(Site.Get(Service + "sample/getAttachmentDetail/" + id + "/" + Q("现场.txt")), Is.EqualTo("fs114"));
                // A missing attachment is answered with HTTP 404 rather than a JSON error, so the
                // raw response is read through Site.Send.
                using (HttpWebResponse missing = Site.Send("GET", Service + "sample/getAttachmentDetail/" + id + "/none.txt"))
                    Assert.That(missing.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
            }
            finally
            {
                // The folder is deleted recursively whatever the assertions did, so the next run
                // starts without it.
                Directory.Delete(folder, true);
            }
        }

        [Test]
        public void TheAuditorsPendingEditsAreCountedInTheirNotices()
        {
            // The user and the audit rows are recreated on every run, so the count depends on
            // these rows alone.
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 11401");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (11401, N'审核员114', 'fs114.n', N'正常')");
            WorkflowData.Execute("DELETE FROM ATTR_AUDIT WHERE 审核人 = 'fs114.n'");
            // Two of the three rows wait (未审核 and 未审核_初审) and one is audited. The expected count
            // is therefore 2: both waiting states count and the audited one does not.
            WorkflowData.Execute("INSERT INTO ATTR_AUDIT (审核人, 审核状态) VALUES ('fs114.n', N'未审核'), ('fs114.n', N'未审核_初审'), ('fs114.n', N'已审核')");
            var doc = new XmlDocument();
            // The notifications come from another service as XML. They are asked for user ID
            // 11401, whose 工号 fs114.n is the rows' 审核人.
            doc.LoadXml(Site.Get("/AldeLia/NewNotificationREST.svc/GetMyNotifications?userID=11401&subSystem=webgis&tag="));
            // Nodes are matched by LocalName so the answer's namespace does not matter. Single
            // demands exactly one DataList and exactly one 属性审核 tip.
            XmlNode tip = doc.DocumentElement.ChildNodes.Cast<XmlNode>().Single(n => n.LocalName == "DataList").ChildNodes.Cast<XmlNode>()
                .Single(t => t.ChildNodes.Cast<XmlNode>().Any(c => c.LocalName == "ModuleName" && c.InnerText == "属性审核"));
            Assert.That(tip.ChildNodes.Cast<XmlNode>().Single(c => c.LocalName == "Count").InnerText, Is.EqualTo("2"));
        }

        [Test]
        public void BatchEditsChangeTheFeaturesInTheAreaOnTheMapOrAfterTheirAudit()
        {
            GisMaps.Put("sample");
            // The envelope covers the first valve only, as the next check shows: the second valve
            // keeps V2.
            string area = Q("{\"xmin\":0,\"ymin\":0,\"xmax\":150,\"ymax\":150}");
            // Empty con and Log add no further condition, so 编号 is set on every feature inside the
            // area.
            Assert.That((bool)Get("sample/UpdateAttBatch?layerId=0&geometry=" + area + "&fields=" + Q("编号") + "&fieldValues=B114&con=&Log=&encryption=")["success"], Is.True);
            Assert.That(Valves().Select(v => (string)v["attributes"]["编号"]), Is.EqualTo(new[] { "B114", "V2" }));
            // A field the layer lacks is refused with a message naming the field.
            Assert.That(Refused("sample/UpdateAttBatch?layerId=0&geometry=" + area + "&fields=" + Q("口径") + "&fieldValues=1&con=&Log=&encryption="), Does.Contain("没有字段：口径"));

            // The parameter brush copies the first valve's attributes onto the others in the area.
            Assert.That((bool)Get("sample/UpdateParamBatch?layerId=0&oId=1&geometry=&log=")["success"], Is.True);
            // With geometry empty, the brush reaches the second valve too, although it lies
            // outside the envelope used above.
            Assert.That(Valves().Select(v => (string)v["attributes"]["编号"]), Is.EqualTo(new[] { "B114", "B114" }));

            // The batch edit by audit is only recorded here, and the answer returns the record's
            // id.
            int id = (int)Get("sample/0/UpdateAttByAuditBatch?geometry=" + area + "&fieldNames=" + Q("编号") + "&newValues=C114&operName=x&reporter=fs114c&auditor=fs114.au&operAliasName=&reporterDepart=")["id"];
            Assert.That(Valves().Select(v => (string)v["attributes"]["编号"]), Is.EqualTo(new[] { "B114", "B114" }));
            Assert.That((bool)Get("sample/0/AuditUpdateAttBatch?id=" + id + "&opinion=&auditState=")["success"], Is.True);
            // Once audited, C114 is written only on the valve inside the area; the second valve
            // keeps B114 from the brush.
            Assert.That(Valves().Select(v => (string)v["attributes"]["编号"]), Is.EqualTo(new[] { "C114", "B114" }));

            Assert.That((bool)Get("sample/BatchDeletePnt?nLayerID=0&strNodOIDs=2")["success"], Is.True);
            // After OID 2 is deleted, only OID 1 is left in the layer.
            Assert.That(Valves().Select(v => (int)v["OID"]), Is.EqualTo(new[] { 1 }));
            // Deleting the same point again is refused with a message naming the missing feature.
            Assert.That(Refused("sample/BatchDeletePnt?nLayerID=0&strNodOIDs=2"), Does.Contain("没有要素：2"));
        }

        [Test]
        public void ReportStatisticsCountEachDepartmentsEditsByState()
        {
            // The rows are filed under the service name fs114stat, the same segment the statistics
            // URLs use, so other services' rows stay out of these counts.
            WorkflowData.Execute("DELETE FROM ATTR_AUDIT WHERE 服务名 = 'fs114stat'");
            WorkflowData.Execute("INSERT INTO ATTR_AUDIT (服务名, 提交部门, 审核状态, 提交时间) VALUES ('fs114stat', N'甲所', N'已审核', '2031-02-01'), ('fs114stat', N'甲所', N'未审核', '2031-02-02'), " +
                "('fs114stat', N'乙所', N'未审核_初审', '2031-02-03'), ('fs114stat', N'乙所', N'已审核', '2030-01-01')");
            JArray stat = JArray.Parse(Site.Get(Service + "fs114stat/getReportStat?starttime=2031-01-01&endtime=2031-12-31"));
            // 甲所 has two rows in range, one audited and one waiting, giving 211. 乙所 has one
            // waiting row in range, since 未审核_初审 counts as waiting, giving 101. Its audited row
            // lies before the start time and is left out.
            Assert.That(stat.Select(s => (string)s["reporterDepart"] + s["total"] + s["audited"] + s["waiting"]), Is.EqualTo(new[] { "乙所101", "甲所211" }));
            JObject xls = Get("fs114stat/getReportStatXls?starttime=2031-01-01&endtime=2031-12-31");
            // The workbook's URL ends with the file name 属性编辑统计.xlsx.
            Assert.That((string)xls["url"], Does.EndWith("属性编辑统计.xlsx"));
            // A start time that is not a date is refused with the message Bad Request.
            Assert.That(Refused("fs114stat/getReportStat?starttime=" + Q("不是日期") + "&endtime="), Is.EqualTo("Bad Request"));
        }

        [Test]
        public void TableDataServicesAreQueriedCountedAndExported()
        {
            WorkflowData.Execute("DROP TABLE IF EXISTS fs114_pipe");
            // Three pipes: PE at (1,1), 钢 at (50,50) and PE at (200,200). The envelope and the
            // condition below each rule out some of them.
            WorkflowData.Execute("CREATE TABLE fs114_pipe (OID int, 材质 nvarchar(20), 长度 float, X float, Y float)");
            WorkflowData.Execute("INSERT INTO fs114_pipe (OID, 材质, 长度, X, Y) VALUES (1, N'PE', 10, 1, 1), (2, N'钢', 20, 50, 50), (3, N'PE', 5, 200, 200)");
            string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default", "MapServers", "fs114表格.table");
            // The .table file names the table and its connection, the display name 管段, point
            // geometry built from the X and Y columns, OID as the object id, and only 材质 and 长度 as
            // fields.
            File.WriteAllText(file, "{\"dataSource\":{\"ip\":\"127.0.0.1,1433\",\"dbName\":\"CityInterface\",\"userId\":\"sa\",\"password\":\"city\",\"tableName\":\"fs114_pipe\"}," +
                "\"name\":\"管段\",\"geometryType\":\"civGeometryPoint\",\"objectIdFieldName\":\"OID\",\"geometryFieldNames\":\"X,Y\"," +
                "\"fields\":[{\"name\":\"材质\",\"alias\":\"管材\",\"type\":\"civFieldTypeString\"},{\"name\":\"长度\",\"alias\":\"长度\",\"type\":\"civFieldTypeDouble\"}]}");
            // The service is addressed by the file name without its .table extension, escaped
            // because it is not ASCII.
            string table = "CivTableData/" + Q("fs114表格");
            try
            {
                Assert.That((string)Get(table)["name"], Is.EqualTo("管段"));
                string query = table + "/query?" + Where("材质 = 'PE'") + "&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":100,\"ymax\":100}") + "&geometryType=civGeometryEnvelope";
                // The PE rows are OID 1 and 3, and only OID 1 lies inside the 0..100 envelope, so
                // the count is 1.
                Assert.That((int)Get(query + "&returnCountOnly=true")["count"], Is.EqualTo(1));
                // Without a geometry both PE rows come back, in OID order.
                Assert.That(Get(table + "/query?" + Where("材质 = 'PE'") + "&returnIdsOnly=true")["objectIds"].Select(i => (int)i), Is.EqualTo(new[] { 1, 3 }));
                JObject features = Get(table + "/query?objectIds=2,3&outFields=" + Q("长度"));
                // outFields limits the attributes to 长度. The float values are written with a
                // fractional part: 20.0 and 5.0.
                Assert.That(features["features"].Select(f => f["attributes"].ToString(Newtonsoft.Json.Formatting.None)), Is.EqualTo(new[] { "{\"长度\":20.0}", "{\"长度\":5.0}" }));
                // A condition carrying a second statement is refused with 不合法.
                Assert.That(Refused(table + "/query?" + Where("1=1; drop table fs114_pipe")), Does.Contain("不合法"));

                // The distinct values of 材质: PE appears once although two rows hold it.
                // EquivalentTo ignores the order.
                Assert.That(JArray.Parse(Site.Get(Service + table + "/queryFieldValues?fieldName=" + Q("材质"))).Select(v => (string)v), Is.EquivalentTo(new[] { "PE", "钢" }));
                // X is a column of the table but not one of the file's fields, so it is refused
                // with 字段不存在.
                Assert.That(Refused(table + "/queryFieldValues?fieldName=X"), Does.Contain("字段不存在"));
                // queryGeometry takes a plain where, not the encoded form. 长度 > 8 holds for OID 1
                // (10) and OID 2 (20), whose objectId comes back as an integer read as long.
                Assert.That(JArray.Parse(Site.Get(Service + table + "/queryGeometry?geometry=&where=" + Q("长度 > 8"))).Select(f => (long)f["attributes"]["objectId"]), Is.EqualTo(new[] { 1L, 2L }));

                JObject statis = Get(table + "/GetStatisInfoByIds?objectIds=1,3");
                // OID 1 and OID 3 hold 10 and 5, so the count is 2 and the sum of 长度 is 15.
                Assert.That((int)statis["count"] + "," + (double)statis["sums"]["长度"], Is.EqualTo("2,15"));
                // An empty objectIds is refused with 没有指定记录.
                Assert.That(Refused(table + "/GetStatisInfoByIds?objectIds="), Does.Contain("没有指定记录"));
                // The export is named after the file's display name 管段, not after the file name.
                Assert.That((string)Get(table + "/ExportTableDataByIds?objectIds=1,2")["url"], Does.EndWith("管段.xlsx"));

                // A table name with no .table file behind it is answered with HTTP 404.
                using (HttpWebResponse missing = Site.Send("GET", Service + "CivTableData/fs114none/query?where=&returnCountOnly=true"))
                    Assert.That(missing.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
            }
            finally
            {
                // The file is deleted even when an assertion fails, so the service's tables are
                // left as they were.
                File.Delete(file);
            }
        }

        [Test]
        public void TableDataRecordsByIdsTakeAnEmptyNumberAndAFractionalSingle()
        {
            WorkflowData.Execute("DROP TABLE IF EXISTS fs114_meter");
            // 读数 is a real (single-precision) column, and 长度 is a float that may be NULL.
            WorkflowData.Execute("CREATE TABLE fs114_meter (OID int, 长度 float, 读数 real, X float, Y float)");
            // The second row's 长度 is NULL.
            WorkflowData.Execute("INSERT INTO fs114_meter (OID, 长度, 读数, X, Y) VALUES (1, 10, 2.5, 1, 1), (2, NULL, 1.5, 2, 2)");
            string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default", "MapServers", "fs114表计.table");
            File.WriteAllText(file, "{\"dataSource\":{\"ip\":\"127.0.0.1,1433\",\"dbName\":\"CityInterface\",\"userId\":\"sa\",\"password\":\"city\",\"tableName\":\"fs114_meter\"}," +
                "\"name\":\"表计\",\"geometryType\":\"civGeometryPoint\",\"objectIdFieldName\":\"OID\",\"geometryFieldNames\":\"X,Y\"," +
                "\"fields\":[{\"name\":\"长度\",\"alias\":\"长度\",\"type\":\"civFieldTypeDouble\"},{\"name\":\"读数\",\"alias\":\"读数\",\"type\":\"civFieldTypeSingle\"}]}");
            try
            {
                JObject statis = Get("CivTableData/" + Q("fs114表计") + "/GetStatisInfoByIds?objectIds=1,2");
                // The NULL 长度 is skipped in the sum, giving 10, while its row still counts, giving
                // 2. The singles 2.5 and 1.5 add to exactly 4, since both are exact in binary.
                Assert.That((int)statis["count"] + "," + (double)statis["sums"]["长度"] + "," + (double)statis["sums"]["读数"], Is.EqualTo("2,10,4"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void AGeometryErrorReportedByFormTakesItsAttachmentsAndListsThem()
        {
            string form = "reporter=fs114c&auditor=fs114.au&jhxx=point&jhfw=" + Q("{\"x\":3,\"y\":4}") + "&errorDescription=" + Q("错位") + "&operAliasName=&chushen=&reporterStation=";
            // The same report sent as a urlencoded POST form. With chushen empty it starts at 未审核.
            JObject reported = JObject.Parse(Site.Post(Service + "sample/reportGeometryErrorByAudit", form, "application/x-www-form-urlencoded"));
            int id = (int)reported["id"];
            // SQL's + joins reporter and state for one comparison.
            Assert.That(WorkflowData.Scalar("SELECT 提交人 + 审核状态 FROM ATTR_AUDIT WHERE ID = @p0", id), Is.EqualTo("fs114c未审核"));
            string folder = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", "FeatureServer", "GeometryError", id.ToString());
            // The boundary named in the content type must match the delimiters in the body.
            const string multipart = "multipart/form-data; boundary=fs114bound";
            // A hand-built multipart body holding one file part, filedata, containing site.txt.
            // The CRLFs and the closing boundary are part of the multipart form.
            string body = "--fs114bound\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"site.txt\"\r\nContent-Type: text/plain\r\n\r\nfs114c\r\n--fs114bound--\r\n";
            try
            {
                Assert.That((bool)JObject.Parse(Site.Post(Service + "sample/uploadGeometryErrorAttachment/" + id, body, multipart))["success"], Is.True);
                // The list gives the names of the record's attachment files.
                Assert.That(JArray.Parse(Site.Get(Service + "sample/getGeometryErrorAttachmentList?id=" + id)).Select(n => (string)n), Is.EqualTo(new[] { "site.txt" }));
                Assert.That(Site.Get(Service + "sample/getAttachmentDetail/" + id + "/site.txt"), Is.EqualTo("fs114c"));
                // A body with only the closing boundary has no filedata part, and the refusal
                // names that part.
                JObject empty = JObject.Parse(Site.Post(Service + "sample/uploadGeometryErrorAttachment/" + id, "--fs114bound--\r\n", multipart));
                Assert.That((string)empty["error"]["message"], Does.Contain("filedata"));
                // An id with no record behind it is refused with 记录不存在.
                Assert.That(Refused("sample/getGeometryErrorAttachmentList?id=-1"), Does.Contain("记录不存在"));
            }
            finally
            {
                // Exists is checked first, since a failed upload may never have created the
                // folder.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
