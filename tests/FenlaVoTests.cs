/*
 * Drives the fenlavo REST service end to end over HTTP and checks its JSON answers against the
 * database rows, GIS map files, workbooks and stub gateways the calls change. Helpers build the
 * query strings: Q escapes values, Get prefixes the service path and parses JSON, Unique makes
 * run-specific names, and Project, BuildProject and SentDesign create the sketch, build and design
 * projects most tests start from. The database and map folder are shared, so tests filter by
 * run-unique names or compare against a snapshot taken before their own rows go in. Dictionary
 * nodes, map files and marked project nodes are removed or restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 043's engineering projects (rest/services/fenlavo.svc): the projects through their stages and audits
    /// (PROJECT_INFO_GIS, PROJECT_AUDITOR_INFO), the points, lines and areas drawn for them, the files uploaded,
    /// the map marks with their groups and the geometry errors reported for audit (120's ATTR_AUDIT).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class FenlaVoTests
    {
        /// <summary>
        /// Base path of the service. Get and the direct Site calls append an operation name, and
        /// often a query string, after its trailing slash, so operation names here never start with
        /// a slash.
        /// </summary>
        private const string Service = "/rest/services/fenlavo.svc/";
        /// <summary>
        /// Project node name of the sketch stage. It is sent as proNode when sketches are listed,
        /// submitted, deleted or drawn, and it is the currentNode the auditor record is taken from.
        /// </summary>
        private const string Sketch = "草图管理";
        /// <summary>The IDs of the data dictionary's nodes the tests put in (Settings to Settings + 13).</summary>
        private const int Settings = 4304300;

        /// <summary>
        /// Percent-encodes a value for a query string or a form body. Node names, JSON fragments
        /// and lists joined with '|' or ',' need it, or '&amp;', '{' and non-ASCII text would split
        /// or break the parameters. Null becomes an empty string, because Uri.EscapeDataString
        /// throws on null; the parameter then still appears as "name=".
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }

        /// <summary>
        /// GETs Service + path and parses the body as JSON, so a body that is not JSON fails the
        /// test at parse time. Some count operations answer with a JSON string that holds JSON, and
        /// their callers parse the result a second time.
        /// </summary>
        private static JToken Get(string path)
        {
            return JToken.Parse(Site.Get(Service + path));
        }

        /// <summary>
        /// Prefix plus the first 8 hex digits of a new Guid. Repeated runs against the same
        /// database then make distinct users, groups and project names, and filters on those names
        /// match only the rows of this run.
        /// </summary>
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A sketch (规划) project created by the user given: its code.</summary>
        private static string Project(string creater)
        {
            // proType and projectSource are left empty here; the service answers with a code
            // starting "GH", which the assertions below hold. BuildProject passes a type and a
            // source and gets a "GC" code instead.
            JToken added = Get("AddProtData?proName=" + Q(creater + "工程") + "&region=R1&creater=" + Q(creater) + "&createDate=2031-01-01&station=S&planner=p" +
                "&proType=&projectClient=&entrustContacts=&parentCode=&projectSource=&associatedNumber=&addNotes=" + Q("备注"));
            // errMsg is the assertion message, so a failed add reports the service's own reason.
            Assert.AreEqual("0000", (string)added["statusCode"], (string)added["errMsg"]);
            StringAssert.StartsWith("GH", (string)added["info"]);
            return (string)added["info"];
        }

        /// <summary>
        /// Lists one page of ten of a node's projects. isCheck "0" gives the projects a user
        /// created that are not yet sent, "1" those waiting for that user's audit, as the submit
        /// test shows; totalRcdNum counts every match, not only the page. proName narrows the list
        /// by name.
        /// </summary>
        private static JToken List(string proNode, string userName, string isCheck, string proName = "")
        {
            return Get("GetProData?proNode=" + Q(proNode) + "&proStatus=&proName=" + Q(proName) + "&userName=" + Q(userName) + "&isCheck=" + isCheck +
                "&dateStart=&dateEnd=&creater=&region=&orderField=&isDesc=&pageIndex=1&pageSize=10&proType=&proClient=&isDesignChange=" +
                "&projectSource=&isCAD=0&measureUnit=&supervisorUnit=&installBuilUnit=&isMeasureReview=");
        }

        /// <summary>
        /// One sketch goes through the creator's list, submission to a single auditor, the
        /// auditor's waiting list, and deletion with a record of who deleted it.
        /// </summary>
        [Test]
        public void AProjectIsAddedListedSubmittedAndDeleted()
        {
            string creater = Unique("规划员");
            string auditor = Unique("审核员");
            string code = Project(creater);

            // A new sketch is listed once for its creator, with auditStatus 未审核 and the notes
            // given as addNotes.
            JToken mine = List(Sketch, creater, "0");
            Assert.AreEqual(1, (int)mine["totalRcdNum"]);
            Assert.AreEqual(code, (string)mine["getMe"][0]["proCode"]);
            Assert.AreEqual("未审核", (string)mine["getMe"][0]["auditStatus"]);
            Assert.AreEqual("备注", (string)mine["getMe"][0]["notes"]);

            // The auditor is sent wrapped in commas; the submission test further down finds
            // auditor names in PROJECT_AUDITOR_INFO.Auditor in the same ",name," form.
            JToken sent = Get("ChangeProState?proNode=" + Q(Sketch) + "&toProStatus=" + Q("待审核") + "&proCode=" + code + "&auditor=" + Q("," + auditor + ",") +
                "&opinion=" + Q("请审核") + "&fileUrl=&submitter=" + Q(creater));
            Assert.AreEqual("0000", (string)sent["statusCode"], (string)sent["errMsg"]);
            // Once submitted, the project leaves the creator's isCheck=0 list and is the only
            // entry in the auditor's isCheck=1 list; the opinion sent shows up as submitteOpinion.
            Assert.AreEqual(0, (int)List(Sketch, creater, "0")["totalRcdNum"]);
            JToken waiting = List(Sketch, auditor, "1");
            Assert.AreEqual(code, (string)waiting["getMe"].Single()["proCode"]);
            JToken submitted = Get("GetProSubmitInfo?proCode=" + code + "&proNode=" + Q(Sketch));
            Assert.AreEqual("请审核", (string)submitted["getMe"].Single()["submitteOpinion"]);

            // Deleting needs the project's name along with its code; afterwards the auditor's
            // waiting list is empty and PROJECT_DEL_RECORD holds one row for the code and the
            // deleter.
            JToken deleted = Get("DeleteProData?proCode=" + code + "&proName=" + Q(creater + "工程") + "&proDeleter=" + Q(creater) + "&proNode=" + Q(Sketch));
            Assert.AreEqual("0000", (string)deleted["statusCode"], (string)deleted["errMsg"]);
            Assert.AreEqual(0, (int)List(Sketch, auditor, "1")["totalRcdNum"]);
            Assert.AreEqual(1, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM PROJECT_DEL_RECORD WHERE ProjectCode = @p0 AND Deleter = @p1", code, creater)));
        }

        /// <summary>
        /// Refusals: a delete with an empty proName answers EX1001 and the project is still listed;
        /// a submission to the build stage's audit (施工管理) with no auditor fails because no
        /// supervision unit user can be found.
        /// </summary>
        [Test]
        public void AProjectIsNotDeletedWithoutItsNameNorSentToBuildAuditWithoutASupervisor()
        {
            string creater = Unique("规划员");
            string code = Project(creater);
            JToken refused = Get("DeleteProData?proCode=" + code + "&proName=&proDeleter=x&proNode=" + Q(Sketch));
            Assert.AreEqual("EX1001", (string)refused["statusCode"]);
            Assert.AreEqual(1, (int)List(Sketch, creater, "0")["totalRcdNum"]);

            JToken noAuditor = Get("ChangeProState?proNode=" + Q("施工管理") + "&toProStatus=" + Q("待审核") + "&proCode=" + code + "&auditor=&opinion=&fileUrl=&submitter=" + Q(creater));
            Assert.AreEqual("EX1001", (string)noAuditor["statusCode"]);
            StringAssert.StartsWith("获取监理单位用户失败", (string)noAuditor["errMsg"]);
        }

        /// <summary>
        /// Three points and a line are posted in one JSON array, then a project area, then the map
        /// is read back, edited, and a point is deleted.
        /// </summary>
        [Test]
        public void AProjectsPointsLinesAndAreaAreDrawnAndAPointGoesWithItsLines()
        {
            string code = Project(Unique("规划员"));
            // Each "Pn:x,y" entry is split at ':' into its point number and geometry, so P1 sits
            // at 0,0, P2 at 3,4 and P3 at 9,9.
            string points = string.Join(",", new[] { "P1:0,0", "P2:3,4", "P3:9,9" }.Select(p => "{\"proCode\":\"" + code + "\",\"proNode\":\"" + Sketch +
                "\",\"geomType\":\"civGeometryPoint\",\"geometry\":\"" + p.Split(':')[1] + "\",\"layerName\":\"阀门\",\"pointNo\":\"" + p.Split(':')[0] + "\"}"));
            // The line runs from 0,0 to 3,4, so its distance is 5 (a 3-4-5 triangle). Its end
            // coordinates are those of P1 and P2, and the map lists it under the code "P1-P2".
            string line = "{\"proCode\":\"" + code + "\",\"proNode\":\"" + Sketch + "\",\"geomType\":\"civGeometryPolyline\",\"geometry\":\"0,0|3,4\"," +
                "\"firstPoint\":\"0,0\",\"lastPoint\":\"3,4\",\"distance\":\"5\",\"layerName\":\"管段\",\"fieldNames\":\"材质\",\"fieldValues\":\"PE\"}";
            JToken added = JToken.Parse(Site.Post(Service + "AddPointLineData", "[" + points + "," + line + "]"));
            Assert.AreEqual("0000", (string)added["statusCode"], (string)added["errMsg"]);
            // The area is a triangle given as x,y pairs joined with '|'; it comes back under the
            // layer 工程区域 with a code starting "QY".
            Assert.AreEqual("0000", (string)Get("AddRegion?proCode=" + code + "&geomType=civGeometryPolygon&geometry=" + Q("0,0|9,0|9,9"))["statusCode"]);

            JToken map = Get("GetProMapData?proCode=" + code + "&proNode=" + Q(Sketch))["getMe"];
            // The area's code has a suffix the test does not fix, so codes starting "QY" are
            // folded to "QY" on both sides before the sets are compared.
            CollectionAssert.AreEquivalent(new[] { "P1", "P2", "P3", "P1-P2", "QY000000" }.Select(c => c.StartsWith("QY") ? "QY" : c),
                map.Select(f => ((string)f["code"]).StartsWith("QY") ? "QY" : (string)f["code"]));
            Assert.AreEqual("5", (string)map.Single(f => (string)f["code"] == "P1-P2")["distance"]);
            Assert.AreEqual("工程区域", (string)map.Single(f => ((string)f["code"]).StartsWith("QY"))["layerName"]);

            // movePoint finds features by their old geometry, not by code: P3 moves from 9,9 to
            // 8,8, and the line from 0,0|3,4 to 0,0|6,8 with the new distance 10 (a 6-8-10
            // triangle).
            JToken moved = JToken.Parse(Site.Post(Service + "movePoint", "[{\"proCode\":\"" + code + "\",\"layerName\":\"阀门\",\"geomType\":\"civGeometryPoint\"," +
                "\"oldGeometry\":\"9,9\",\"newGeometry\":\"8,8\"},{\"proCode\":\"" + code + "\",\"layerName\":\"管段\",\"geomType\":\"civGeometryPolyline\"," +
                "\"oldGeometry\":\"0,0|3,4\",\"newGeometry\":\"0,0|6,8\",\"distance\":\"10\"}]"));
            Assert.AreEqual("0000", (string)moved["statusCode"], (string)moved["errMsg"]);
            // The same attribute edit is made by GET on the line and by form POST on the point P1;
            // for a polygon geomType the service answers EX1001.
            Assert.AreEqual("0000", (string)Get("EditPipeAttData?proCode=" + code + "&pipeCode=P1-P2&geomType=civGeometryPolyline&fieldNames=" + Q("材质") +
                "&fieldValues=PVC&remarks=" + Q("改材质"))["statusCode"]);
            Assert.AreEqual("0000", (string)JToken.Parse(Site.Post(Service + "EditPipeAttData", "proCode=" + code + "&pipeCode=P1&geomType=civGeometryPoint&fieldNames=" +
                Q("口径") + "&fieldValues=300&remarks=r", "application/x-www-form-urlencoded"))["statusCode"]);
            Assert.AreEqual("EX1001", (string)Get("EditPipeAttData?proCode=" + code + "&pipeCode=P1&geomType=civGeometryPolygon&fieldNames=a&fieldValues=b&remarks=")["statusCode"]);
            map = Get("GetProMapData?proCode=" + code + "&proNode=" + Q(Sketch))["getMe"];
            Assert.AreEqual("8,8", (string)map.Single(f => (string)f["code"] == "P3")["geometry"]);
            // The line now carries the moved geometry, distance 10, the edited value PVC and the
            // remark, read in that order and joined with '|'.
            Assert.AreEqual("0,0|6,8|10|PVC|改材质", string.Join("|", new[] { "geometry", "distance", "fieldValues", "remarks" }.Select(k => (string)map.Single(f => (string)f["code"] == "P1-P2")[k])));
            Assert.AreEqual("300", (string)map.Single(f => (string)f["code"] == "P1")["fieldValues"]);

            // Deleting P2 also removes the line P1-P2 that ends at it, so apart from the area only
            // P1 and P3 remain.
            Assert.AreEqual("0000", (string)Get("DelPointLineData?proCode=" + code + "&pipeCode=P2&geomType=civGeometryPoint")["statusCode"]);
            map = Get("GetProMapData?proCode=" + code + "&proNode=" + Q(Sketch))["getMe"];
            CollectionAssert.AreEquivalent(new[] { "P1", "P3" }, map.Where(f => (string)f["layerName"] != "工程区域").Select(f => (string)f["code"]));
        }

        /// <summary>A project of the build stage (施工管理): its code.</summary>
        private static string BuildProject(string creater)
        {
            // With type 给水 and source 规划 the code starts with "GC"; tests use these projects at
            // the build stage (施工管理).
            JToken added = Get("AddProtData?proName=" + Q(creater + "工程") + "&region=R1&creater=" + Q(creater) + "&createDate=2031-01-01&station=S&planner=p" +
                "&proType=" + Q("给水") + "&projectClient=c&entrustContacts=e&parentCode=&projectSource=" + Q("规划") + "&associatedNumber=&addNotes=");
            StringAssert.StartsWith("GC", (string)added["info"]);
            return (string)added["info"];
        }

        /// <summary>
        /// The build rate divides the length built, taken from the project's drawn lines, by the
        /// design length found in the design map file; the rate is shown only once that file holds
        /// the project's pipe.
        /// </summary>
        [Test]
        public void TheBuildRateIsTheLengthBuiltOverTheLengthDesignedInTheGis()
        {
            string creater = Unique("施工员");
            string code = BuildProject(creater);
            // A single line is drawn with a distance text of 2000米; the listing reports
            // resultLength 2 for it.
            JToken line = JToken.Parse(Site.Post(Service + "AddPointLineData", "[{\"proCode\":\"" + code + "\",\"proNode\":\"施工管理\",\"geomType\":\"civGeometryPolyline\"," +
                "\"geometry\":\"0,0|0,2\",\"upperNo\":\"A\",\"pointNo\":\"B\",\"distance\":\"2000米\",\"layerName\":\"管段\"}]"));
            Assert.AreEqual("0000", (string)line["statusCode"], (string)line["errMsg"]);
            // isCheck=3 with the creator's name as proName and no user lists the build project on
            // its own, so Single below holds.
            string list = "GetProData?proNode=" + Q("施工管理") + "&proStatus=&proName=" + Q(creater) + "&userName=&isCheck=3&dateStart=&dateEnd=&creater=&region=&orderField=&isDesc=" +
                "&pageIndex=1&pageSize=10&proType=&proClient=&isDesignChange=&projectSource=&isCAD=0&measureUnit=&supervisorUnit=&installBuilUnit=&isMeasureReview=";

            // 设计管网 (the map service sheji) holds the project's designed pipe, 4 long.
            Directory.CreateDirectory(GisMaps.Folder);
            string map = Path.Combine(GisMaps.Folder, "sheji.json");
            // The map file is removed first, so the project's design length is unknown:
            // designLength is null while resultLength is already 2.
            File.Delete(map);
            JToken unknown = Get(list)["getMe"].Single();
            Assert.AreEqual("2", (string)unknown["resultLength"]);
            Assert.IsNull((string)unknown["designLength"]);
            // Two designed pipes: L1 with this project's code and 管长 4, and L2, 9 long, whose 工程编号
            // is the code with an 'X' in front. Only the exact code counts, so designLength is 4
            // and buildRate 2 / 4 = 50%.
            File.WriteAllText(map, "{\"layers\":[{\"id\":1,\"name\":\"设计管线\",\"geometryType\":\"line\",\"fields\":[{\"name\":\"编号\",\"type\":\"civFieldTypeString\"}," +
                "{\"name\":\"工程编号\",\"type\":\"civFieldTypeString\"},{\"name\":\"管长\",\"type\":\"civFieldTypeDouble\"}],\"features\":[" +
                "{\"OID\":1,\"attributes\":{\"编号\":\"L1\",\"工程编号\":\"" + code + "\",\"管长\":4},\"geometry\":{\"paths\":[[[0,0],[0,4]]]}}," +
                "{\"OID\":2,\"attributes\":{\"编号\":\"L2\",\"工程编号\":\"X" + code + "\",\"管长\":9},\"geometry\":{\"paths\":[[[0,0],[0,9]]]}}]}]}");
            try
            {
                JToken project = Get(list)["getMe"].Single();
                Assert.AreEqual("4", (string)project["designLength"]);
                Assert.AreEqual("50%", (string)project["buildRate"]);
            }
            finally
            {
                // The design map is removed whatever the outcome, so later tests do not find this
                // project's pipe.
                File.Delete(map);
            }
        }

        /// <summary>
        /// A build result file is added, renamed, edited, sent for audit, drawn on, audited,
        /// reviewed and deleted, each step read back from the file list.
        /// </summary>
        [Test]
        public void BuildResultsAreUploadedNamedEditedSentForAuditAndDeleted()
        {
            string code = BuildProject(Unique("施工员"));
            string node = "&proNode=" + Q("施工管理");
            // The answer's info holds the new file record's ID; it keys the later edits, drawings
            // and the delete.
            JToken added = Get("AddBuildFileData?proCode=" + code + "&uploader=u1&uploadDate=2031-01-02&pFileUrl=p.xls&lFileUrl=l.xls&pictureUrl=a.png" + node + "&pipeLength=3&sectionName=s1");
            Assert.AreEqual("0000", (string)added["statusCode"], (string)added["errMsg"]);
            string id = (string)added["info"];
            // The file list of the project's build node; isReview=0 with no date or type filters
            // gives just this one record.
            string files = "GetBuildFileData?userName=&proCode=" + code + node + "&dateStart=&dateEnd=&type=&isReview=0";
            Assert.AreEqual(id, (string)Get(files)["getMe"].Single()["ID"]);

            // AddSectionName replaces the section name s1 with s2, which the database read below
            // confirms.
            Assert.AreEqual("0000", (string)Get("AddSectionName?sectionName=s2&fileID=" + id)["statusCode"]);
            // The edit replaces both file URLs; the list then shows l2.xls, and BuildFileCheck
            // records a1 as the initiating auditor.
            Assert.AreEqual("0000", (string)Get("EditBuildFileData?proCode=" + code + node + "&fileID=" + id + "&reviser=r&reviseDate=2031-01-03&pFileUrl=p2.xls&lFileUrl=l2.xls")["statusCode"]);
            Assert.AreEqual("0000", (string)Get("BuildFileCheck?proCode=" + code + "&fileID=" + id + "&auditoType=t&auditInitiationTime=2031-01-03&initiatingAuditor=a1")["statusCode"]);
            JToken file = Get(files)["getMe"].Single();
            Assert.AreEqual("l2.xls", (string)file["lineFielUrl"]);
            Assert.AreEqual("a1", (string)file["InitiatingAuditor"]);
            Assert.AreEqual("s2", Convert.ToString(WorkflowData.Scalar("SELECT SectionName FROM PROJECT_BUILD_RESULT_RECORD WHERE ID = @p0", int.Parse(id))));

            // The section's points and lines drawn from its files, then its audit (returned, so open to edits) and the building unit's review.
            JToken drawn = JToken.Parse(Site.Post(Service + "AddPointLineData", "[{\"proCode\":\"" + code + "\",\"proNode\":\"施工管理\",\"geomType\":\"civGeometryPoint\"," +
                "\"geometry\":\"1,1\",\"layerName\":\"阀门\",\"pointNo\":\"S1\",\"fileID\":\"" + id + "\"},{\"proCode\":\"" + code + "\",\"proNode\":\"施工管理\"," +
                "\"geomType\":\"civGeometryPoint\",\"geometry\":\"2,2\",\"layerName\":\"阀门\",\"pointNo\":\"S9\",\"fileID\":\"0\"}]"));
            Assert.AreEqual("0000", (string)drawn["statusCode"], (string)drawn["errMsg"]);
            // Map data asked for by fileID holds only the point S1 drawn for that file, not S9,
            // which was drawn with fileID 0.
            Assert.AreEqual("S1", (string)Get("GettBuildMapData?proCode=" + code + node + "&fileID=" + id)["getMe"].Single()["code"]);
            // Query shared by the audit and the review calls; only state, buildReviewer and
            // isReview differ between them.
            string check = "BuilStageCheck?fileID=" + id + "&auditoType=" + Q("成果审核") + "&auditor=a1&operation=" + Q("不合格") + "&totalAuditor=&manageReviewOpinions=&manageReviewer=" +
                "&buildReviewOpinions=" + Q("同意") + "&reviewCheck=1&proCode=" + code;
            // With isReview=0 the call records the audit: state 驳回, auditor a1 and the opinion
            // 不合格.
            Assert.AreEqual("0000", (string)Get(check + "&state=" + Q("驳回") + "&buildReviewer=&isReview=0")["statusCode"]);
            // With isReview=1 and an empty state, the call records the building unit's review by
            // b1 while the audit state 驳回 stays, as the joined fields below show.
            Assert.AreEqual("0000", (string)Get(check + "&state=&buildReviewer=b1&isReview=1")["statusCode"]);
            JToken audited = Get(files)["getMe"].Single();
            Assert.AreEqual("驳回|a1|不合格|1|b1|同意", string.Join("|", new[] { "auditStatus", "actualAuditor", "auditOpinion", "isEdit", "buildReviewer", "buildReviewOpinions" }.Select(k => (string)audited[k])));

            // Deleting the file leaves the project's file list empty.
            Assert.AreEqual("0000", (string)Get("DeleteBuildFile?proCode=" + code + node + "&fileID=" + id)["statusCode"]);
            Assert.AreEqual(0, Get(files)["getMe"].Count());
        }

        /// <summary>
        /// Scrapped pipes are added in batches as '|'-separated lists, marked dug out, and deleted
        /// by ID, first through GET and then through POST forms.
        /// </summary>
        [Test]
        public void PipesToScrapAreAddedMarkedDugOutAndDeleted()
        {
            string code = "BF" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // oIDs, gisCodes, geometrys and distances are parallel lists: the first entry of each
            // describes G11 and the second G12, so the lists must stay the same length and order.
            JToken added = Get("AddProScrapData?layerID=1&layerName=" + Q("给水管线") + "&oIDs=" + Q("11|12") + "&gisCodes=" + Q("G11|G12") + "&geomType=civGeometryPolyline" +
                "&geometrys=" + Q("0,0,1,1|1,1,2,2") + "&IsDigOut=0&ProjectCode=" + code + "&distances=" + Q("1.5|2"));
            Assert.AreEqual("0000", (string)added["statusCode"], (string)added["errMsg"]);
            JToken scraps = Get("GetProScrapData?proCode=" + code)["getMe"];
            CollectionAssert.AreEquivalent(new[] { "G11", "G12" }, scraps.Select(s => (string)s["gisCode"]));
            string first = (string)scraps.Single(s => (string)s["gisCode"] == "G11")["ID"];
            string second = (string)scraps.Single(s => (string)s["gisCode"] == "G12")["ID"];

            // attrValue 1 sets isDigOut on the IDs given; deleting G12 leaves G11 alone, dug out.
            Assert.AreEqual("0000", (string)Get("BatchEditScrapAttrValue?IDs=" + first + "&attrValue=1")["statusCode"]);
            Assert.AreEqual("0000", (string)Get("BatchDeleteScrapData?IDs=" + second)["statusCode"]);
            JToken left = Get("GetProScrapData?proCode=" + code)["getMe"].Single();
            Assert.AreEqual("G11", (string)left["gisCode"]);
            Assert.AreEqual("1", (string)left["isDigOut"]);

            // The same by their POST forms: a pipe added (JSON), marked and deleted (forms).
            JToken posted = JToken.Parse(Site.Post(Service + "AddProScrapData", "{\"layerID\":\"1\",\"layerName\":\"给水管线\",\"oIDs\":\"13\",\"gisCodes\":\"G13\"," +
                "\"geomType\":\"civGeometryPolyline\",\"geometrys\":\"2,2,3,3\",\"IsDigOut\":\"0\",\"ProjectCode\":\"" + code + "\",\"distances\":\"1\"}"));
            Assert.AreEqual("0000", (string)posted["statusCode"], (string)posted["errMsg"]);
            string third = (string)Get("GetProScrapData?proCode=" + code)["getMe"].Single(x => (string)x["gisCode"] == "G13")["ID"];
            string form = "application/x-www-form-urlencoded";
            Assert.AreEqual("0000", (string)JToken.Parse(Site.Post(Service + "BatchEditScrapAttrValue", "IDs=" + third + "&attrValue=1", form))["statusCode"]);
            Assert.AreEqual("1", (string)Get("GetProScrapData?proCode=" + code)["getMe"].Single(x => (string)x["gisCode"] == "G13")["isDigOut"]);
            // IDs may hold several IDs separated by commas; removing G11 and G13 together empties
            // the project's scrap list.
            Assert.AreEqual("0000", (string)JToken.Parse(Site.Post(Service + "BatchDeleteScrapData", "IDs=" + Q(first + "," + third), form))["statusCode"]);
            Assert.AreEqual(0, Get("GetProScrapData?proCode=" + code)["getMe"].Count());
        }

        /// <summary>A design project (设计管理) of the designer given, edited to its name and sent to the auditor: the ID of its audit record.</summary>
        private static string SentDesign(string designer, string auditor, out string code)
        {
            JToken added = Get("AddProtData?proName=x&region=R1&creater=" + Q(designer) + "&createDate=2031-01-01&station=S&planner=p&proType=" + Q("给水") +
                "&projectClient=c&entrustContacts=e&parentCode=&projectSource=&associatedNumber=&addNotes=");
            code = (string)added["info"];
            Assert.AreEqual("0000", (string)Get("EditProtData?proCode=" + code + "&proName=" + Q(designer + "设计") + "&region=R2&creater=" + Q(designer) + "&createDate=2031-01-01" +
                "&planner=p&proType=" + Q("给水") + "&projectClient=c&entrustContacts=e&parentCode=&associatedNumber=&addNotes=")["statusCode"]);
            Assert.AreEqual("0000", (string)Get("ChangeProState?proNode=" + Q("设计管理") + "&toProStatus=" + Q("待审核") + "&proCode=" + code + "&auditor=" + Q("," + auditor + ",") +
                "&opinion=&fileUrl=&submitter=" + Q(designer))["statusCode"]);
            return (string)Get("GetProSubmitInfo?proCode=" + code + "&proNode=" + Q("设计管理"))["getMe"].Single()["id"];
        }

        private static JToken Check(string proNode, string code, string state, string id, string auditor, string operation)
        {
            // The opinion is the operation plus 意见, so approving with 批准 records 批准意见 and
            // returning with 驳回 records 驳回意见, as later assertions read. proNode is where the
            // project goes after the audit.
            return Get("ProCheck?proNode=" + Q(proNode) + "&toProStatus=&proCode=" + code + "&opinion=" + Q(operation + "意见") + "&state=" + Q(state) + "&id=" + id +
                "&actualAuditor=" + Q(auditor) + "&auditoDate=2031-01-05&operation=" + Q(operation) + "&isReview=0&comReviewStatus=&comReviewOption=&buildCompleteder=" +
                "&transferToReview=&buildToCompleteReviewer=&buildToCompleteStatus=&manageToCompleteReviewer=&manageToCompleteStatus=&isWholeReview=0" +
                "&buildToCompleteOpinion=&manageToCompleteOpinion=");
        }

        /// <summary>
        /// Two designs are sent to one auditor; one is approved on to the build stage and the other
        /// returned, and both leave the auditor's waiting list.
        /// </summary>
        [Test]
        public void ADesignIsApprovedIntoTheBuildStageOrReturnedToItsDesigner()
        {
            string designer = Unique("设计员");
            string auditor = Unique("审核员");
            string approved, returned;
            string approvedId = SentDesign(designer, auditor, out approved);
            string returnedId = SentDesign(designer, auditor, out returned);
            Assert.AreEqual(2, (int)List("设计管理", auditor, "1")["totalRcdNum"]);

            // Approving passes the build node 施工管理 with state 未审核, moving the project there;
            // returning passes 设计管理 with 驳回, keeping the project with its designer.
            Assert.AreEqual("0000", (string)Check("施工管理", approved, "未审核", approvedId, auditor, "批准")["statusCode"]);
            Assert.AreEqual("0000", (string)Check("设计管理", returned, "驳回", returnedId, auditor, "驳回")["statusCode"]);

            Assert.AreEqual(0, (int)List("设计管理", auditor, "1")["totalRcdNum"]);
            // The returned design is back in the designer's own list under its edited name, with
            // the state and opinion of the audit.
            JToken back = List("设计管理", designer, "0", designer)["getMe"].Single(p => (string)p["proCode"] == returned);
            Assert.AreEqual("驳回", (string)back["auditStatus"]);
            Assert.AreEqual("驳回意见", (string)back["auditOpinion"]);
            Assert.AreEqual(designer + "设计", (string)back["proName"]);
            // The approved project's row shows the design done, the auditor as design reviewer,
            // and the node now 施工管理.
            Assert.AreEqual("设计完成|" + auditor + "|施工管理", string.Join("|", WorkflowData.Scalar("SELECT DesignStatus FROM PROJECT_INFO_GIS WHERE ProjectCode = @p0", approved),
                WorkflowData.Scalar("SELECT DesignReviewer FROM PROJECT_INFO_GIS WHERE ProjectCode = @p0", approved), WorkflowData.Scalar("SELECT ProjectNode FROM PROJECT_INFO_GIS WHERE ProjectCode = @p0", approved)));
            JToken record = Get("GetProSubmitInfo?proCode=" + approved + "&proNode=" + Q("设计管理"))["getMe"].Single();
            Assert.AreEqual(auditor + "|批准|批准意见", (string)record["actualAuditor"] + "|" + (string)record["auditoOperation"] + "|" + (string)record["auditoOpinion"]);
        }

        /// <summary>
        /// Plans in progress and done are counted per period and per area, completions per year,
        /// and the same counts are exported as a zipped workbook.
        /// </summary>
        [Test]
        public void ThePlansInProgressAndDoneAreCountedWithTheirLengthsInAPeriodAndExported()
        {
            // A year between 3000 and 8999 is picked at random, so the periods queried hold only
            // the rows this test puts in.
            int year = new Random(Guid.NewGuid().GetHashCode()).Next(3000, 9000);
            string going = Unique("GH"), done = Unique("GH"), area = Unique("区");
            WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode, PlanStatus, CreateDate, Region) VALUES " +
                "(@p0, N'进行中的规划', N'规划管理', N'委托设计', @p2, @p3), (@p1, N'完成的规划', N'规划管理', N'规划转设计', @p2, @p3)", going, done, year + "-03-01", area);
            // Lengths are free text in mixed units. The expected sums show metres turned into
            // kilometres and the surrounding text ignored: 1500米 + 0.5公里 = 2 for the plan in
            // progress, 长3公里 = 3 for the plan done.
            WorkflowData.Execute("INSERT INTO PROJECT_LINE_INFO (ProjectCode, Distance) VALUES (@p0, N'1500米'), (@p0, N'0.5公里'), (@p1, N'长3公里')", going, done);

            // The running stage is counted in the GIS databases of the areas the data dictionary names (统计分析功能配置信息/区域名称).
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'统计分析功能配置信息', '', -1), (@p1, N'区域名称', @p2, @p0)",
                Settings, Settings + 1, area);
            try
            {
                // The period runs from the first of January of the chosen year to the first of
                // January of the next.
                string period = "&startTime=" + year + "-01-01&endTime=" + (year + 1) + "-01-01";
                JToken inProgress = Get("StatisticalManage/GetStageQuantity?status=" + Q("进行中") + period)["data"];
                JToken finished = Get("StatisticalManage/GetStageQuantity?status=" + Q("已完成") + period)["data"];
                // In progress (委托设计): one plan, 2 long; done (规划转设计): one plan, 3 long.
                Assert.AreEqual("1|2|1|3", (string)inProgress["planCount"] + "|" + (string)inProgress["planLen"] + "|" + (string)finished["planCount"] + "|" + (string)finished["planLen"]);
                // The following year holds no plans, so its count in progress is 0.
                Assert.AreEqual(0, (int)Get("StatisticalManage/GetStageQuantity?status=" + Q("进行中") + "&startTime=" + (year + 1) + "-01-01&endTime=" + (year + 2) + "-01-01")["data"]["planCount"]);

                // By area (the dictionary's areas): the area's plans done and in progress, whenever they were made.
                JToken byArea = Get("StatisticalManage/GetAreaAnalyseData")["data"].Single();
                // Single holds because the dictionary names just the one area; the plans are
                // counted there although only their Region links them to it.
                Assert.AreEqual(area + "|1|3|1|2", string.Join("|", (string)byArea["area"], (string)byArea["complete"]["planCount"], (string)byArea["complete"]["planLen"],
                    (string)byArea["proceed"]["planCount"], (string)byArea["proceed"]["planLen"]));
                // The year's overview of the area's completions: a project completed that year.
                string completed = Unique("GC");
                // A project at 竣工完结 made within the year, with 2公里 of line.
                WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode, CompleteStatus, CreateDate, Region) VALUES (@p0, N'竣工', N'竣工管理', N'竣工完结', @p1, @p2)",
                    completed, year + "-05-01", area);
                WorkflowData.Execute("INSERT INTO PROJECT_LINE_INFO (ProjectCode, Distance) VALUES (@p0, N'2公里')", completed);
                JToken overview = Get("StatisticalManage/GetAreaAnalyseOverViewData?year=" + year)["data"].Single();
                // The area's overview for the year shows one completion of length 2 and a total of
                // 1; the next year's total is 0.
                Assert.AreEqual(area + "|1|2|1", string.Join("|", (string)overview["area"], (string)overview["recordNum"], (string)overview["recordLen"], (string)overview["sum"]));
                Assert.AreEqual(0, (int)Get("StatisticalManage/GetAreaAnalyseOverViewData?year=" + (year + 1))["data"].Single()["sum"]);

                string export = "LifeCycleDataExport?startTime=" + year + "-01-01&endTime=" + year + "-12-31&statisticsType=" + Q("按状态统计") + "&timeDimension=";
                // Grouping by week (周) is refused with success false; by year (年) the export
                // succeeds.
                Assert.IsFalse((bool)Get(export + Q("周"))["success"]);
                JToken exported = Get(export + Q("年"));
                Assert.IsTrue((bool)exported["success"], exported.ToString());
                // The answer gives a folder and a file name under CityTemp/default, found from the
                // test directory two levels up.
                string zip = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", (string)exported["subFolder"], (string)exported["fileName"]);
                using (ZipArchive archive = ZipFile.OpenRead(zip))
                using (Stream entry = archive.Entries.Single().Open())
                using (MemoryStream xls = new MemoryStream())
                {
                    // The zip entry's stream is copied into memory and rewound to 0; the workbook
                    // is then read from the start of a seekable stream instead of from where the
                    // copy ended.
                    entry.CopyTo(xls);
                    xls.Position = 0;
                    var sheet = new HSSFWorkbook(xls).GetSheetAt(0);
                    // Row 1 is the year's 已完成 line with 1 project of length 3, row 2 its 进行中 line
                    // with 1 of length 2; counts and lengths are read as numeric cells.
                    Assert.AreEqual(year + "年|已完成|1|3", string.Join("|", sheet.GetRow(1).GetCell(0).StringCellValue, sheet.GetRow(1).GetCell(1).StringCellValue,
                        sheet.GetRow(1).GetCell(2).NumericCellValue, sheet.GetRow(1).GetCell(3).NumericCellValue));
                    Assert.AreEqual("进行中|1|2", string.Join("|", sheet.GetRow(2).GetCell(1).StringCellValue, sheet.GetRow(2).GetCell(2).NumericCellValue, sheet.GetRow(2).GetCell(3).NumericCellValue));
                }
            }
            finally
            {
                // Removes this test's area nodes, so later statistics do not count the area.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings, Settings + 9);
            }
        }

        /// <summary>
        /// A sketch's drawings are queued for the GIS by a user, then written into the sample map,
        /// and the queue entry is marked done.
        /// </summary>
        [Test]
        public void AProjectsPointsAndLinesAreQueuedAndPutIntoTheGis()
        {
            string creater = Unique("规划员");
            string code = Project(creater);
            // A user ID between 4000000 and 4999999 is picked at random and given the creator's
            // name, so the queueing user is known to the service.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(4000000, 4999999);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常')", user, creater);
            string item = "{\"proCode\":\"" + code + "\",\"proNode\":\"" + Sketch + "\",";
            // Points are given as "X:x,Y:y"; their fieldNames list four fields whose values are
            // blank apart from 编号. The line joins Q1 to Q2 through upperNo and pointNo and lies on
            // the layer 给水管线.
            JToken added = JToken.Parse(Site.Post(Service + "AddPointLineData", "[" + item + "\"geomType\":\"civGeometryPoint\",\"geometry\":\"X:0,Y:0\",\"layerName\":\"阀门\",\"pointNo\":\"Q1\",\"fieldNames\":\"编号,本点号,横坐标,纵坐标\",\"fieldValues\":\"VQ1,,,\"}," +
                item + "\"geomType\":\"civGeometryPoint\",\"geometry\":\"X:6,Y:8\",\"layerName\":\"阀门\",\"pointNo\":\"Q2\",\"fieldNames\":\"编号,本点号,横坐标,纵坐标\",\"fieldValues\":\"VQ2,,,\"}," +
                item + "\"geomType\":\"civGeometryPolyline\",\"geometry\":\"0,0|6,8\",\"upperNo\":\"Q1\",\"pointNo\":\"Q2\",\"distance\":\"10\",\"layerName\":\"给水管线\",\"fieldNames\":\"编号,上点号,本点号\",\"fieldValues\":\"LQ,,\"}]"));
            Assert.AreEqual("0000", (string)added["statusCode"], (string)added["errMsg"]);

            using (var service = new OldMapService())
            {
                // The user ID is the first path segment, before the map service's name.
                string draw = "/" + service.Name + "/DrawData2Gis?serverIp=&serverPort=&netName=" + Q("给水网络") + "&proCode=";
                // Unknown user -1 gives 0001; the right user with a fresh project that has nothing
                // drawn gives 0002; this project is queued with 0000, leaving one queue row with
                // no toGISTime.
                Assert.AreEqual("0001", (string)Get("-1" + draw + code)["statusCode"]);
                Assert.AreEqual("0002", (string)Get(user + draw + Project(creater))["statusCode"]);
                JToken queued = Get(user + draw + code);
                Assert.AreEqual("0000", (string)queued["statusCode"], (string)queued["errMsg"]);
                Assert.AreEqual(1, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM PORJECT_DATA2GISINFO WHERE pojCode = @p0 AND toGISTime IS NULL", code)));

                // IISDrawData2Gis carries out the queued drawing: the points' 编号 values land in
                // layer 0 of the sample map, and the line LQ, with its path, is the last feature
                // of layer 1.
                JToken done = Get("IISDrawData2Gis?proCode=" + code);
                Assert.AreEqual("0000", (string)done["statusCode"], (string)done["errMsg"]);
                JObject map = JObject.Parse(GisMaps.Read("sample"));
                CollectionAssert.IsSubsetOf(new[] { "VQ1", "VQ2" }, map["layers"][0]["features"].Select(f => (string)f["attributes"]["编号"]));
                JToken pipe = map["layers"][1]["features"].Last();
                Assert.AreEqual("LQ:[[[0,0],[6,8]]]", (string)pipe["attributes"]["编号"] + ":" + pipe["geometry"]["paths"].ToString(Newtonsoft.Json.Formatting.None));
                // Once drawn, the queue row has its toGISTime set, so no open row is left for the
                // project.
                Assert.AreEqual(0, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM PORJECT_DATA2GISINFO WHERE pojCode = @p0 AND toGISTime IS NULL", code)));
            }
        }

        /// <summary>
        /// Each stage's list, counts and choice lists show the projects of one run-unique name: two
        /// sketches, a design sent and changed, and a build project.
        /// </summary>
        [Test]
        public void TheStagesListsAndCountsShowTheirProjects()
        {
            string name = Unique("列表");
            Project(name);
            Project(name);
            // Two sketches by the same creator are listed in the plan list as 草图.
            JToken plans = Get("GetPlanProjectList?areaName=&createTime=&planMan=&auditor=&createMan=" + Q(name) + "&state=&info=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc&cycle=");
            Assert.AreEqual(2, (int)plans["totalRcdNum"]);
            Assert.AreEqual("草图", (string)plans["getMe"][0]["state"]);
            // Without sortFields the plan list refuses with -0002 in say.statusCode.
            Assert.AreEqual("-0002", (string)Get("GetPlanProjectList?areaName=&createTime=&planMan=&auditor=&createMan=" + Q(name) + "&state=&info=&pageIndex=1&pageSize=10&sortFields=&direction=&cycle=")["say"]["statusCode"]);
            // The count answer is a JSON string holding JSON, so it is parsed again: 2 in all,
            // both 草图 (CTNum) and none at audit (SHNum).
            JToken planCounts = JToken.Parse((string)Get("GetCountNumOfStateType?areaName=&createTime=&planMan=&auditor=&createMan=" + Q(name) + "&state=&info="));
            Assert.AreEqual("2|2|0", (string)planCounts["total"] + "|" + (string)planCounts["CTNum"] + "|" + (string)planCounts["SHNum"]);
            StringAssert.Contains(name, (string)Get("GetSelectValueOfPlanProject"), "the creators to choose from");

            string design;
            SentDesign(name, Unique("审核员"), out design);
            // ProChangeStateEdit opens a design change on a design already sent for audit;
            // designChangeNum then counts it once.
            Assert.AreEqual("0000", (string)Get("ProChangeStateEdit?proCode=" + design)["statusCode"]);
            JToken designs = Get("GetDesignProjectList?areaName=&createTime=&wtf=&type=&info=" + Q(name) + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc");
            // Sent for audit and changed, it is listed under both states.
            CollectionAssert.AreEquivalent(new[] { design + "设计审核", design + "设计变更" }, designs["getMe"].Select(d => (string)d["projectNo"] + (string)d["projectStatus"]));
            Assert.AreEqual(1, (int)Get("GetCountNumOfDesignStateType?areaName=&createTime=&wtf=&type=&info=" + Q(name))["designChangeNum"]);

            string build = BuildProject(name);
            string unit = Unique("勘测");
            // The measure unit and supervisor set here are what the build list and its counts
            // filter and show.
            JToken edited = Get("EditBuilData?proCode=" + build + "&builState=" + Q("施工中") + "&builManage=&builCompany=bc&installBuilCompany=ib&constructor=k&builContact=t" +
                "&builRemarks=r&measure=" + Q(unit) + "&supervisor=" + Q(unit + "监理") + "&engineerConstruction=ec&majorRepairNum=1&entrustingDate=2031-01-01&engineeringStatus=es");
            Assert.AreEqual("0000", (string)edited["statusCode"], (string)edited["errMsg"]);
            JToken builds = Get("GetBuildProjectList?areaName=&createTime=&measurementUnit=" + Q(unit) + "&supervisionUnit=&info=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc");
            JToken listed = builds["getMe"].Single();
            Assert.AreEqual(build + "|" + unit + "监理", (string)listed["planNo"] + "|" + (string)listed["supervisionUnit"]);
            // The build counts come back as a JSON string as well, with a total of 1 for the unit.
            JToken buildCounts = JToken.Parse((string)Get("GetCountNumOfBuildStateType?areaName=&createTime=&measurementUnit=" + Q(unit) + "&supervisionUnit=&info="));
            Assert.AreEqual("1", (string)buildCounts["total"]);
            StringAssert.Contains(unit, (string)Get("GetSelectValueOfBuildProject"));
        }

        /// <summary>
        /// A plan's distance adds up its lines across units: 1500米 + 0.5公里 = 2.
        /// </summary>
        [Test]
        public void APlansLengthIsThatOfAllItsLines()
        {
            string name = Unique("管长");
            string plan = Project(name);
            WorkflowData.Execute("INSERT INTO PROJECT_LINE_INFO (ProjectCode, Distance) VALUES (@p0, N'1500米'), (@p0, N'0.5公里')", plan);
            JToken plans = Get("GetPlanProjectList?areaName=&createTime=&planMan=&auditor=&createMan=" + Q(name) + "&state=&info=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc&cycle=");
            Assert.AreEqual(plan + "|2", (string)plans["getMe"].Single()["planNo"] + "|" + (double)plans["getMe"].Single()["distance"]);
        }

        /// <summary>
        /// Sorting by ProjectName puts the design named …a设计 before …b设计, although the latter was
        /// created first.
        /// </summary>
        [Test]
        public void TheDesignsAreListedByTheFieldAsked()
        {
            string name = Unique("排序");
            string later, sooner;
            SentDesign(name + "b", Unique("审核员"), out sooner);
            SentDesign(name + "a", Unique("审核员"), out later);
            JToken designs = Get("GetDesignProjectList?areaName=&createTime=&wtf=&type=&info=" + Q(name) + "&pageIndex=1&pageSize=10&sortFields=ProjectName&direction=asc");
            CollectionAssert.AreEqual(new[] { later, sooner }, designs["getMe"].Select(d => (string)d["projectNo"]));
        }

        /// <summary>
        /// Braces in the name, "{组}" followed by the unique suffix, do not stop the sketch list or
        /// GetProDatas from finding the projects.
        /// </summary>
        [Test]
        public void AProjectWhoseNameHoldsBracesIsListed()
        {
            string name = Unique("{组}");
            string sketch = Project(name);
            JToken listed = List(Sketch, name, "0", name);
            Assert.AreEqual(sketch, (string)listed["getMe"].Single()["proCode"], listed.ToString());
            string build = BuildProject(name);
            JToken datas = Get("GetProDatas?proNode=" + Q("施工管理") + "&proStatus=&proName=" + Q(name) + "&userName=&isCheck=3&dateStart=&dateEnd=&creater=&region=&orderField=&isDesc=" +
                "&pageIndex=1&pageSize=10&proType=&proClient=&isDesignChange=&projectSource=&isCAD=0&measureUnit=&supervisorUnit=&installBuilUnit=");
            Assert.AreEqual(build, (string)datas["getMe"].Single()["proCode"], datas.ToString());
        }

        /// <summary>
        /// A design waiting for audit makes one text to its auditor through the SMS gateway; asking
        /// to send twice sends it once and records one 待审核 row.
        /// </summary>
        [Test]
        public void TheAuditorsAreTextedOnceAboutTheirNewAuditsThroughTheSmsPlatform()
        {
            string designer = Unique("设计员");
            string auditor = Unique("审核员");
            // A user ID between 5000000 and 5999999 is picked at random and its phone number is
            // built from it, so the message for this auditor can be picked out of everything the
            // gateway receives.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(5000000, 5999999);
            string phone = "139" + user.ToString("D8");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态, PHONE) VALUES (@p0, @p1, N'正常', @p2)", user, auditor, phone);
            string code;
            SentDesign(designer, auditor, out code);
            // The gateway account and password go into the dictionary; the stub below answers with
            // the same pair, and the nodes Settings + 2 to Settings + 4 are removed in finally.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'短信平台对接配置', '', -1), (@p1, N'用户账号', 'fv043', @p0), (@p2, N'用户密码', 'pw043', @p0)",
                Settings + 2, Settings + 3, Settings + 4);
            try
            {
                using (var gateway = new SmsGateway("http://*:8121/").SendBatch("fv043", "pw043"))
                {
                    // The send is asked for twice; the gateway received one message for the
                    // auditor's number, naming the design node and the project's code.
                    Assert.AreEqual("0000", (string)Get("FlowNodeSendMessage")["statusCode"]);
                    Assert.AreEqual("0000", (string)Get("FlowNodeSendMessage")["statusCode"]);
                    KeyValuePair<string, string> sent = gateway.SendBatchReceived.Single(m => m.Key == phone);
                    StringAssert.StartsWith("您在 设计管理 节点有新的待办事项，编号：" + code + "，", sent.Value);
                }
                // PROJECT_MESSAGE_SENDING holds one 待审核 row for the project, which stops the
                // second call from sending again.
                Assert.AreEqual(1, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM PROJECT_MESSAGE_SENDING WHERE ProjectCode = @p0 AND SendType = N'待审核'", code)));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings + 2, Settings + 4);
            }
        }

        /// <summary>
        /// A project of type 报废 gets a code starting "BF" and shows in the scrap list as 待提交审核, in
        /// the summary, among the project parameters at 报废管理, and in the creators to choose from.
        /// </summary>
        [Test]
        public void AScrapProjectIsListedSummedAndAmongTheProjectsParameters()
        {
            string creater = Unique("报废员");
            JToken added = Get("AddProtData?proName=" + Q(creater + "报废") + "&region=R1&creater=" + Q(creater) + "&createDate=2031-01-01&station=S&planner=p&proType=" + Q("报废") +
                "&projectClient=&entrustContacts=&parentCode=&projectSource=&associatedNumber=&addNotes=");
            string code = (string)added["info"];
            StringAssert.StartsWith("BF", code);
            JToken scraps = Get("GetScrapProjectList?areaName=&createTime=&createMan=" + Q(creater) + "&auditor=&info=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc");
            Assert.AreEqual(code + "|待提交审核", (string)scraps["getMe"].Single()["projectCode"] + "|" + (string)scraps["getMe"].Single()["state"]);
            JToken summary = Get("GetScrapSummary?areaName=&createTime=&createMan=" + Q(creater) + "&auditor=&info=");
            // zs is the total, dtjsh those waiting to be submitted and dsh those at audit: 1, 1
            // and 0 for the one new project.
            Assert.AreEqual("1|1|0", (string)summary["zs"] + "|" + (string)summary["dtjsh"] + "|" + (string)summary["dsh"]);
            JToken parameters = Get("GetProParameter?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&projectName=" + Q(creater) + "&projectStage=&region=&planStart=&planEnd=" +
                "&designStart=&designEnd=&completionStart=&completionEnd=&Planner=&PlanningAuditor=&Designer=&DesignReviewer=&builder=&ConstructionAuditor=");
            Assert.AreEqual(code + "|报废管理", (string)parameters["getMe"].Single()["ProjectNum"] + "|" + (string)parameters["getMe"].Single()["EngineeringPhase"]);
            StringAssert.Contains(creater, (string)Get("GetSelectValueOfScrapProject"), "the creators to choose from");
            // A creator name with an extra character matches no scrap project.
            Assert.AreEqual(0, Get("GetScrapProjectList?areaName=&createTime=&createMan=" + Q(creater + "无") + "&auditor=&info=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc")["getMe"].Count());
        }

        /// <summary>
        /// The extent of rings is their bounding box: the triangle 0,0 / 4,0 / 4,3 gives 0, 0, 4,
        /// 3. A single point gives a box of zero size, and neither input gives an error.
        /// </summary>
        [Test]
        public void AnAreasExtentIsThatOfItsRingsOrOfItsPoint()
        {
            JToken area = Get("map/GetAreaRespon?rings=" + Q("[[[0,0],[4,0],[4,3]]]") + "&xy=");
            Assert.AreEqual("0|0|4|3", string.Join("|", new[] { "xmin", "ymin", "xmax", "ymax" }.Select(k => (string)area[k])));
            JToken point = Get("map/GetAreaRespon?rings=&xy=" + Q("1,2"));
            Assert.AreEqual("1|2|1|2", string.Join("|", new[] { "xmin", "ymin", "xmax", "ymax" }.Select(k => (string)point[k])));
            Assert.IsNotNull(Get("map/GetAreaRespon?rings=&xy=")["error"]);
        }

        [Test]
        public void ImportedPointsAndLinesAreCheckedForMissingAndRepeatedPointNumbers()
        {
            // Local builders of one point and one line, with just the fields the check reads.
            string P(string no) { return "{\"geomType\":\"civGeometryPoint\",\"layerName\":\"阀门\",\"geometry\":\"1,1\",\"pointNo\":\"" + no + "\"}"; }
            string L(string upper, string no) { return "{\"geomType\":\"civGeometryPolyline\",\"layerName\":\"管段\",\"upperNo\":\"" + upper + "\",\"pointNo\":\"" + no + "\"}"; }
            // Both ends of the line exist as points, so the check answers 0000, 检查完成 and no
            // errors.
            JToken good = JToken.Parse(Site.Post(Service + "GisDataCheck", "[" + P("A") + "," + P("B") + "," + L("A", "B") + "]"));
            Assert.AreEqual("0000|检查完成|0", (string)good["statusCode"] + "|" + (string)good["msg"] + "|" + good["errorList"].Count());

            // A line to C, which is not among the points, and a line from B to B: each error's
            // reason is the text after its last ';', listed in input order, and the code is
            // EX1001.
            JToken lines = JToken.Parse(Site.Post(Service + "GisDataCheck", "[" + P("A") + "," + P("B") + "," + L("A", "C") + "," + L("B", "B") + "]"));
            Assert.AreEqual("EX1001", (string)lines["statusCode"]);
            CollectionAssert.AreEqual(new[] { "点表中无对应点", "上点号和本点号相同" }, lines["errorList"].Select(e => ((string)e).Split(';').Last()));
            // A repeated point number gives the separate code EX1002 with the reason 存在重复值.
            JToken points = JToken.Parse(Site.Post(Service + "GisDataCheck", "[" + P("A") + "," + P("A") + "]"));
            Assert.AreEqual("EX1002|存在重复值", (string)points["statusCode"] + "|" + ((string)points["errorList"][0]).Split(';').Last());
        }

        /// <summary>
        /// Departments and users are synced from the organisation platform stub into FLOW_GROUPS,
        /// FLOW_USERS and FLOW_USER_ROLE, once the configured client and key match.
        /// </summary>
        [Test]
        public void TheCompanysDepartmentsAndUsersAreTakenFromTheOrganisationPlatform()
        {
            string company = Unique("公司");
            string account = Unique("zh");
            // The company d1 has one child department d2; the user u1 belongs to d2, and u2 to d9,
            // which is not in the tree.
            JArray departments = new JArray(new JObject { ["_id"] = "d1", ["name"] = company, ["remark"] = "r",
                ["children"] = new JArray(new JObject { ["_id"] = "d2", ["name"] = company + "一部", ["remark"] = "" }) });
            JArray users = new JArray(new JObject { ["_id"] = "u1", ["account"] = account, ["name"] = account + "名", ["mobile"] = "13900000001", ["group"] = "d2" },
                new JObject { ["_id"] = "u2", ["account"] = account + "x", ["name"] = "无部门", ["group"] = "d9" });
            // The organisation's root (机构ID 1), under which the platform's top departments go, and a user already there.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) SELECT 1, N'全部', 1, '1', 0 WHERE NOT EXISTS (SELECT 1 FROM FLOW_GROUPS WHERE 机构ID = 1)");
            // A user ID between 6000000 and 6999999 is picked at random for a user already in the
            // table under the account plus 旧.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, @p1, @p1, N'正常')", new Random(Guid.NewGuid().GetHashCode()).Next(6000000, 6999999), account + "旧");
            // Client ID, key and URL of the sync go in as the nodes Settings + 5 to Settings + 8,
            // removed in finally.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'组织机构同步接口配置', '', -1), (@p1, 'clientId', 'c043', @p0), " +
                "(@p2, 'key', 'k043', @p0), (@p3, 'url', 'http://org.example', @p0)", Settings + 5, Settings + 6, Settings + 7, Settings + 8);
            try
            {
                // The stub expects key k043; the configured one matches only in the second call. A
                // mismatch answers with the token error text, a match with an empty string.
                using (new SmsGateway("http://*:8121/").OrgSync("c043", "other", departments, users))
                    Assert.AreEqual("获取组织架构失败！err:token无效", (string)Get("SyncCompanyGroupsAndUsers?detail="));
                using (new SmsGateway("http://*:8121/").OrgSync("c043", "k043", departments, users))
                    Assert.AreEqual("", (string)Get("SyncCompanyGroupsAndUsers?detail="));
                // u1 ends up in the department 一部 through FLOW_USER_ROLE, by account (工号).
                Assert.AreEqual(company + "一部", Convert.ToString(WorkflowData.Scalar("SELECT g.名称 FROM FLOW_USERS u JOIN FLOW_USER_ROLE r ON u.用户ID = r.用户ID JOIN FLOW_GROUPS g ON r.机构ID = g.机构ID WHERE u.工号 = @p0", account)));
                // The department's 编码 extends the company's with '-', which is how the nesting is
                // stored.
                Assert.AreEqual(company, Convert.ToString(WorkflowData.Scalar("SELECT p.名称 FROM FLOW_GROUPS g JOIN FLOW_GROUPS p ON g.编码 LIKE p.编码 + '-%' WHERE g.名称 = @p0 AND p.名称 = @p1", company + "一部", company)));
                // u2, whose department is unknown, is not created.
                Assert.AreEqual(0, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USERS WHERE 工号 = @p0", account + "x")));
                // queryInstall finds the synced user's name under the company.
                Assert.AreEqual(new[] { account + "名" }, Get("queryInstall?company=" + Q(company)).Select(u => (string)u).ToArray());
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings + 5, Settings + 8);
            }
        }

        /// <summary>
        /// An approved plan is offered to the GIS only once a design project names it as
        /// parentCode.
        /// </summary>
        [Test]
        public void AnApprovedPlanIsOfferedToTheGisOnceADesignIsEntrustedFromIt()
        {
            string planner = Unique("规划员");
            string plan = Project(planner);
            // The plan is approved at 规划管理 with state 通过 and no submission ID; until a design
            // comes from it, nothing is offered.
            Assert.AreEqual("0000", (string)Check("规划管理", plan, "通过", "", Unique("审核员"), "批准")["statusCode"]);
            string offered = "GetPlanToGisData?proName=&creater=" + Q(planner) + "&planner=&region=&dateStart=&dateEnd=";
            Assert.AreEqual(0, Get(offered)["getMe"].Count());

            // parentCode is the plan's code; that link is what puts the plan into the GIS offer.
            JToken design = Get("AddProtData?proName=" + Q(planner + "设计") + "&region=R1&creater=" + Q(planner) + "&createDate=2031-01-01&station=S&planner=p&proType=" + Q("给水") +
                "&projectClient=c&entrustContacts=e&parentCode=" + plan + "&projectSource=&associatedNumber=&addNotes=");
            Assert.AreEqual("0000", (string)design["statusCode"], (string)design["errMsg"]);
            Assert.AreEqual(plan, (string)Get(offered)["getMe"].Single()["proCode"]);

            // The build and completion stages' projects (GetProDatas): a build project entrusted from the plan.
            string build = BuildProject(planner);
            // GetProDatas lists the build stage's project with its node 施工管理.
            JToken datas = Get("GetProDatas?proNode=" + Q("施工管理") + "&proStatus=&proName=" + Q(planner) + "&userName=&isCheck=3&dateStart=&dateEnd=&creater=&region=&orderField=&isDesc=" +
                "&pageIndex=1&pageSize=10&proType=&proClient=&isDesignChange=&projectSource=&isCAD=0&measureUnit=&supervisorUnit=&installBuilUnit=");
            Assert.AreEqual(build + "|施工管理", (string)datas["getMe"].Single()["proCode"] + "|" + (string)datas["getMe"].Single()["projectNode"]);
        }

        /// <summary>
        /// The design map's export draws only pipes whose 设计状态 is 设计中; the annotation export draws
        /// labels for the features that pass the layer's condition.
        /// </summary>
        [Test]
        public void TheMapExportDrawsOnlyThePipesBeingDesigned()
        {
            // 设计管网 (the map service sheji): a pipe being designed at y 50, a finished one at y 300.
            Directory.CreateDirectory(GisMaps.Folder);
            string map = Path.Combine(GisMaps.Folder, "sheji.json");
            // bbox and size are both 400, so one map unit is one pixel; image rows count from the
            // top, so map y 50 is pixel row 350 and y 300 is row 100.
            File.WriteAllText(map, "{\"layers\":[{\"id\":1,\"name\":\"设计管线\",\"geometryType\":\"line\",\"annotation\":\"编号\",\"fields\":[{\"name\":\"编号\",\"type\":\"civFieldTypeString\"}," +
                "{\"name\":\"设计状态\",\"type\":\"civFieldTypeString\"}],\"features\":[{\"OID\":1,\"attributes\":{\"编号\":\"L1\",\"设计状态\":\"设计中\"},\"geometry\":{\"paths\":[[[0,50],[200,50],[400,50]]]}}," +
                "{\"OID\":2,\"attributes\":{\"编号\":\"L2\",\"设计状态\":\"已完成\"},\"geometry\":{\"paths\":[[[0,300],[200,300],[400,300]]]}}]}]}");
            try
            {
                // The request ends with "layers=", so the layer list is appended per call; without
                // it the request is refused below.
                string export = "sheji/export?f=image&bbox=0,0,400,400&size=400,400&dpi=&imageSR=&bboxSR=&format=png&layerDefs=&transparent=true&time=&layerTimeOptions=" +
                    "&dynamicLayers=&gdbVersion=&mapScale=&annotation=&disableCache=&token=&layers=";
                using (Bitmap image = new Bitmap(new MemoryStream(Site.GetBytes(Service + export + "show:1"))))
                {
                    // L1 at y 50 is drawn blue at x 200; at L2's height the pixel is fully
                    // transparent (alpha 0).
                    Assert.AreEqual(Color.Blue.ToArgb(), image.GetPixel(200, 400 - 50).ToArgb(), "the pipe being designed");
                    Assert.AreEqual(0, image.GetPixel(200, 400 - 300).A, "the finished pipe is left out");
                }
                // Its annotation, for the layer's condition given (its first pipe): the label at the line's middle vertex.
                string labels = "sheji/exportDynamicAnnotation?f=image&bbox=0,0,400,400&size=400,400&dpi=&imageSR=&bboxSR=&format=png&transparent=true&time=&layerTimeOptions=" +
                    "&layers=show:1&gdbVersion=&mapScale=&layerDefs=" + Q("1:OID<2");
                using (Bitmap image = new Bitmap(new MemoryStream(Site.GetBytes(Service + labels))))
                {
                    Assert.AreEqual(Color.Black.ToArgb(), image.GetPixel(204, 400 - 50).ToArgb());
                    Assert.AreEqual(0, image.GetPixel(204, 400 - 300).A);
                }
                using (var refused = Site.Send("GET", Service + export))
                    Assert.AreNotEqual(System.Net.HttpStatusCode.OK, refused.StatusCode, "no layer to hold the condition");
            }
            finally
            {
                File.Delete(map);
            }
        }

        [Test]
        public void ASubmissionIsRecordedForTheUsersOfTheNextAuditsRoles()
        {
            // A submission is recorded for the users of the roles of the next audit; for the final
            // completion audit the role is named after the project's region.
            string planner = Unique("规划员");
            string code = Project(planner);
            string region = Unique("区");
            // The project is given a region of its own, so the role looked up for the final
            // completion audit is one no other test creates.
            WorkflowData.Execute("UPDATE PROJECT_INFO_GIS SET Region = @p1 WHERE ProjectCode = @p0", code, region);
            // The sketch's audit: the users of the roles 规划管理 and 草图审核.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(7000000, 7999999);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'草图审核', 2)", user);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常')", user, planner + "审");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", user);
            // A submission from 草图管理 is recorded under the node 规划管理, with the submitter given.
            Assert.AreEqual("0000", (string)Get("AddAuditorRecord?proCode=" + code + "&currentNode=" + Q(Sketch) + "&submitter=" + Q(planner) + "&operation=")["statusCode"]);
            JToken record = Get("GetProSubmitInfo?proCode=" + code + "&proNode=" + Q("规划管理"))["getMe"].Single();
            Assert.AreEqual(planner, (string)record["submitter"]);
            // The role's user is among the auditors, stored between commas.
            StringAssert.Contains("," + planner + "审,", Convert.ToString(WorkflowData.Scalar("SELECT Auditor FROM PROJECT_AUDITOR_INFO WHERE ProjectCode = @p0", code)));

            // The final completion audit goes to the role of the project's region (<region>竣工终审), which has no users here.
            JToken refused = Get("AddAuditorRecord?proCode=" + code + "&currentNode=" + Q("竣工初审") + "&submitter=" + Q(planner) + "&operation=" + Q("批准"));
            Assert.AreEqual("EX1001", (string)refused["statusCode"]);
            StringAssert.Contains(region + "竣工终审", (string)refused["errMsg"]);
        }

        /// <summary>
        /// A project at 竣工完结 is listed among the completed projects as 竣工验收 with its length,
        /// filtered by its final reviewer.
        /// </summary>
        [Test]
        public void TheCompletedProjectsAreListedWithTheirStateAndLength()
        {
            string auditor = Unique("终审");
            string code = Unique("GC");
            WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode, CompleteStatus, Complete2Reviewer, CreateDate) VALUES (@p0, N'竣工的工程', N'竣工管理', N'竣工完结', @p1, '2031-01-01')",
                code, auditor);
            // 1.5公里 + 长500米 = 2, the text around the numbers ignored and metres turned into
            // kilometres.
            WorkflowData.Execute("INSERT INTO PROJECT_LINE_INFO (ProjectCode, Distance) VALUES (@p0, N'1.5公里'), (@p0, N'长500米')", code);
            string list = "GetCompletedProjectList?areaName=&createTime=&measurementUnit=&supervisionUnit=&info=&pageIndex=1&pageSize=10&sortFields=ID&direction=asc&completeAuditor=";
            // completeAuditor matches Complete2Reviewer; a name with an extra character finds
            // nothing.
            JToken done = Get(list + Q(auditor))["getMe"].Single();
            Assert.AreEqual(code + "|竣工验收|2", (string)done["planNo"] + "|" + (string)done["state"] + "|" + (string)done["distance"]);
            Assert.AreEqual(0, Get(list + Q(auditor + "无"))["getMe"].Count());
        }

        /// <summary>
        /// A CAD file is added to a project's design node, listed among the CAD files, and deleted
        /// by its ID.
        /// </summary>
        [Test]
        public void AProjectsFilesAreUploadedAndListed()
        {
            string code = Project(Unique("设计员"));
            JToken added = Get("AddProFileData?proCode=" + code + "&uploader=u1&uploadDate=2031-01-02&fileUrl=" + Q("cad/a.dwg") + "&proNode=" + Q("设计管理") +
                "&isCAD=1&resultType=&pipeLength=&isSurvey=0");
            Assert.AreEqual("0000", (string)added["statusCode"], (string)added["errMsg"]);
            JToken files = Get("GetProFileData?proCode=" + code + "&proNode=" + Q("设计管理") + "&isCAD=1&isSurvey=0");
            Assert.AreEqual("0000", (string)files["say"]["statusCode"], (string)files["say"]["errMsg"]);
            Assert.AreEqual(1, files["getMe"].Count());
            // The delete takes the record's ID as fielID together with isCAD; afterwards neither
            // the CAD list nor the other file list holds anything.
            Assert.AreEqual("0000", (string)Get("DeleteProFile?fielID=" + (string)files["getMe"][0]["ID"] + "&isCAD=1")["statusCode"]);
            Assert.AreEqual(0, Get("GetProFileData?proCode=" + code + "&proNode=" + Q("设计管理") + "&isCAD=1&isSurvey=0")["getMe"].Count());
            Assert.AreEqual(0, Get("GetProFileData?proCode=" + code + "&proNode=" + Q("设计管理") + "&isCAD=0&isSurvey=0")["getMe"].Count());
        }

        /// <summary>
        /// Map mark groups are made, renamed and deleted, and the private marks in them are seen
        /// only by their owner, moved between groups and removed.
        /// </summary>
        [Test]
        public void MarksAreGroupedSeenByTheirOwnerAndRemoved()
        {
            string group = Unique("分组");
            JToken made = Get("addGroup?name=" + Q(group));
            Assert.AreEqual("0000", (string)made["statusCode"], (string)made["errMsg"]);
            // A second group of the same name answers 1002, as does renaming a group that does not
            // exist (int.MaxValue).
            Assert.AreEqual("1002", (string)Get("addGroup?name=" + Q(group))["statusCode"]);
            string groupId = (string)made["info"];
            Assert.AreEqual("0000", (string)Get("UpdateGroupsName?id=" + groupId + "&name=" + Q(group + "改"))["statusCode"]);
            Assert.IsTrue(Get("GetGroupAll").Any(g => (string)g["name"] == group + "改"));
            Assert.AreEqual("1002", (string)Get("UpdateGroupsName?id=" + int.MaxValue + "&name=x")["statusCode"]);

            string owner = Unique("u");
            string name = Unique("标注");
            // The mark is private (私有), so the list shows it for its owner as currentUser and not
            // for any other user.
            JToken mark = Get("AddMapMark2?gonghao=" + owner + "&markName=" + Q(name) + "&station=S&geometry=" + Q("{\"x\":1,\"y\":2}") +
                "&geometryType=civGeometryPoint&symbol=s&permission=" + Q("私有") + "&groupId=" + groupId);
            Assert.IsNotNull(mark["success"], mark.ToString());
            // The list is filtered by the mark's unique name; currentUser is appended per call.
            string list = "GetMapMarkList2?gonghao=&keyWords=" + Q(name) + "&station=S&geometry=&geometryType=&currentUser=";
            JToken seen = Get(list + owner).Single();
            Assert.AreEqual(groupId, (string)seen["groupid"]);
            Assert.AreEqual(2.0, (double)seen["geometry"]["y"]);
            Assert.AreEqual(0, Get(list + Unique("u")).Count());

            string id = (string)seen["id"];
            // Moving a mark into a group that does not exist gives an error.
            Assert.IsNotNull(Get("EditMapMark?id=" + id + "&groupId=" + int.MaxValue)["error"]);

            // A second mark by form, and both out of the group at once (by form), then in it again (by the list of IDs).
            string form = "application/x-www-form-urlencoded";
            Assert.IsNotNull(JToken.Parse(Site.Post(Service + "AddMapMark2", "gonghao=" + owner + "&markName=" + Q(name + "二") + "&station=S&geometry=" + Q("{\"x\":3,\"y\":4}") +
                "&geometryType=civGeometryPoint&symbol=s&permission=" + Q("私有") + "&groupId=" + groupId, form))["success"]);
            string both = string.Join(",", Get(list + owner).Select(m => (string)m["id"]));
            // editMapMarks by form takes a comma-separated list of IDs; an empty groupId takes
            // both marks out of their group, and EditMapMarks by GET puts them back.
            Assert.IsNotNull(JToken.Parse(Site.Post(Service + "editMapMarks", "id=" + Q(both) + "&groupId=", form))["success"]);
            Assert.IsTrue(Get(list + owner).All(m => string.IsNullOrEmpty((string)m["groupid"])));
            Assert.IsNotNull(Get("EditMapMarks?id=" + Q(both) + "&groupId=" + groupId)["success"]);
            Assert.IsTrue(Get(list + owner).All(m => (string)m["groupid"] == groupId));
            // An empty list of IDs gives an error.
            Assert.IsNotNull(Get("EditMapMarks?id=&groupId=" + groupId)["error"]);

            Assert.IsNotNull(Get("RemoveMapMark2?id=" + id)["success"]);
            // Removing an already removed mark gives an error; the second mark is removed by form,
            // leaving the owner with no marks.
            Assert.IsNotNull(Get("RemoveMapMark2?id=" + id)["error"]);
            Assert.IsNotNull(JToken.Parse(Site.Post(Service + "RemoveMapMark2", "id=" + both.Split(',').Last(), form))["success"]);
            Assert.AreEqual(0, Get(list + owner).Count());
            // Deleting the group twice: 0000, then 1002.
            Assert.AreEqual("0000", (string)Get("deleteGroupByID?id=" + groupId)["statusCode"]);
            Assert.AreEqual("1002", (string)Get("deleteGroupByID?id=" + groupId)["statusCode"]);
        }

        /// <summary>
        /// A geometry error is reported for one auditor, listed as waiting, audited with a track
        /// and counted per station, and the counts are exported to a workbook.
        /// </summary>
        [Test]
        public void AGeometryErrorIsReportedAuditedAndCounted()
        {
            string auditor = Unique("a");
            string station = Unique("站点");
            // The query ends with "jhfw=", so the geometry is appended per call; the first call
            // leaves it empty and gets an error.
            string report = "map/reportGeometryErrorByAudit?reporter=u1&auditor=" + auditor + "&jhxx=civGeometryPoint&errorDescription=" + Q("错位") +
                "&operAliasName=o&chushen=&reporterStation=" + Q(station) + "&eventType=" + Q("漏测") + "&eventSource=s&address=ad&contactNumber=1&reporterDepart=d" +
                "&layerIds=1&objectIds=2&reporterName=n&auditorName=an&tablePrefix=&handleStation=" + Q(station) + "&jhfw=";
            Assert.IsNotNull(Get(report)["error"]);
            JToken reported = Get(report + Q("{\"x\":1,\"y\":2}"));
            Assert.IsTrue((bool)reported["success"], reported.ToString());
            string id = (string)reported["id"];

            // The auditor's waiting list; it ends with "tablePrefix=" so a prefix can be appended
            // for the last check.
            string waiting = "map/getUpdateGraphForAudit?auditor=" + auditor + "&reporter=&starttime=&endtime=&operAliasName=&reporterDepart=&reporttime=&layerName=" +
                "&chushen=&eventstate=&eventType=&tablePrefix=";
            JToken error = Get(waiting).Single();
            Assert.AreEqual("未审核", (string)error["auditState"]);
            Assert.AreEqual("漏测", (string)error["eventType"]);

            // Auditing an ID that does not exist gives an error; the real audit stores the track
            // 1,3 and the after picture.
            Assert.IsNotNull(Get("map/auditUpdateGraph?id=" + int.MaxValue + "&opinion=ok&auditState=&gj=&auditAfterFileUrl=&tablePrefix=")["error"]);
            JToken audited = Get("map/auditUpdateGraph?id=" + id + "&opinion=ok&auditState=&gj=" + Q("1,3") + "&auditAfterFileUrl=after.png&tablePrefix=");
            Assert.IsTrue((bool)audited["success"], audited.ToString());
            // Counted for the run's unique station: 1 audited and 0 waiting.
            JToken stat = Get("map/getErrorStat?starttime=2020-01-01&endtime=2099-01-01&tablePrefix=&station=" + Q(station)).Single();
            Assert.AreEqual(1, (int)stat["audited"]);
            Assert.AreEqual(0, (int)stat["waiting"]);
            JToken workbook = Get("map/getErrorStatXls?starttime=2020-01-01&endtime=2099-01-01&tablePrefix=&station=" + Q(station));
            // The workbook's url is escaped and relative to the folder two levels above the test
            // directory, so it is unescaped and appended to that folder's path.
            Assert.IsTrue(File.Exists(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..") + Uri.UnescapeDataString((string)workbook["url"])), workbook.ToString());

            // A table prefix holding ';' is refused with 表名前缀无效.
            StringAssert.Contains("表名前缀无效", Site.Get(Service + waiting + Q("a;b")));
        }

        /// <summary>
        /// A report with a first reviewer (chushen) waits as 未审核_初审, becomes 未审核 after the first
        /// review, gets its pictures, is audited, and shows in the history and its export.
        /// </summary>
        [Test]
        public void AFirstReviewedErrorGoesToItsAuditorWithItsPicturesIntoTheHistoryAndItsExport()
        {
            string auditor = Unique("a");
            string reporter = Unique("r");
            JToken reported = Get("map/reportGeometryErrorByAudit?reporter=" + reporter + "&auditor=" + auditor + "&jhxx=civGeometryPoint&jhfw=" + Q("{\"x\":1,\"y\":2}") +
                "&errorDescription=e&operAliasName=o&chushen=c1&reporterStation=S&eventType=t&eventSource=s&address=" + Q("东街1号") + "&contactNumber=1&reporterDepart=d" +
                "&layerIds=1&objectIds=2&reporterName=n&auditorName=an&tablePrefix=&handleStation=S");
            string id = (string)reported["id"];
            string waiting = "map/getUpdateGraphForAudit?auditor=" + auditor + "&reporter=&starttime=&endtime=&operAliasName=&reporterDepart=&reporttime=&layerName=" +
                "&chushen=&eventstate=&eventType=&tablePrefix=";
            Assert.AreEqual("未审核_初审", (string)Get(waiting).Single()["auditState"]);
            Assert.IsTrue((bool)Get("map/auditUpdateGraph_chushen?id=" + id + "&opinion=" + Q("初审过") + "&auditState=&tablePrefix=")["success"]);
            Assert.AreEqual("未审核", (string)Get(waiting).Single()["auditState"]);
            // sendPic stores the before and error pictures; the final audit adds the after picture
            // and the track 1,3, which the history then shows.
            Assert.IsTrue((bool)Get("map/sendPic?id=" + id + "&auditBeforeFileUrl=b.png&auditAfterFileUrl=&errorFileUrl=e.png&tablePrefix=")["success"]);
            Assert.IsTrue((bool)Get("map/auditUpdateGraph?id=" + id + "&opinion=ok&auditState=&gj=" + Q("1,3") + "&auditAfterFileUrl=after.png&tablePrefix=")["success"]);

            // The history filter is the reporter plus part of the address: 东街 matches 东街1号.
            string history = "&starttime=&endtime=&auditState=&reporter=" + reporter + "&operAliasName=&reporterDepart=&audittime=&auditMan=&layerName=&station=&objectId=" +
                "&eventType=&eventSource=&address=" + Q("东街") + "&contactNumber=&gj=&tablePrefix=";
            JToken done = Get("map/getAuditHistory?operators=" + history).Single();
            Assert.AreEqual("已审核|b.png|e.png|after.png|1,3", string.Join("|", new[] { "auditState", "auditBeforeFileUrl", "errorFileUrl", "auditAfterFileUrl", "gj" }.Select(k => (string)done[k])));
            // The export takes the same filter; the query here starts with an empty auditor.
            JToken export = Get("map/exportErrorRecordsXls?auditor=" + history);
            Assert.IsTrue((bool)export["success"], export.ToString());
            Assert.IsTrue(File.Exists(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..") + Uri.UnescapeDataString((string)export["url"])));
        }

        /// <summary>
        /// An error reported by form keeps its reporter, and a file posted to it as multipart form
        /// data can be listed and read back.
        /// </summary>
        [Test]
        public void AnErrorReportedByFormKeepsItsAttachments()
        {
            string reporter = Unique("r");
            string form = "reporter=" + reporter + "&auditor=a1&jhxx=civGeometryPoint&jhfw=" + Q("{\"x\":3,\"y\":4}") + "&errorDescription=e&eventType=t&tablePrefix=";
            JToken reported = JToken.Parse(Site.Post(Service + "map/reportGeometryErrorByAudit", form, "application/x-www-form-urlencoded"));
            Assert.IsTrue((bool)reported["success"], reported.ToString());
            string id = (string)reported["id"];
            Assert.AreEqual(reporter, Convert.ToString(WorkflowData.Scalar("SELECT 提交人 FROM ATTR_AUDIT WHERE ID = @p0", int.Parse(id))));

            // Attachments go to a folder named after the report's ID under
            // CityTemp/default/FeatureServer/GeometryError; the finally block removes it.
            string folder = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", "FeatureServer", "GeometryError", id);
            const string boundary = "----fv43";
            // One part named filedata, a text file whose content is 错位, closed by the boundary
            // followed by "--".
            string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"现场.txt\"\r\nContent-Type: text/plain\r\n\r\n错位\r\n--" + boundary + "--\r\n";
            try
            {
                JToken uploaded = JToken.Parse(Site.Post(Service + "map/uploadGeometryErrorAttachment/" + id, body, "multipart/form-data; boundary=" + boundary));
                Assert.IsTrue((bool)uploaded["success"], uploaded.ToString());
                // Uploading to an ID that does not exist gives an error; the listing shows the
                // file name and the detail call returns its content.
                Assert.IsNotNull(JToken.Parse(Site.Post(Service + "map/uploadGeometryErrorAttachment/" + int.MaxValue, body, "multipart/form-data; boundary=" + boundary))["error"]);
                StringAssert.Contains("现场.txt", Site.Get(Service + "map/getGeometryErrorAttachmentList?id=" + id));
                Assert.AreEqual("错位", Site.Get(Service + "map/getAttachmentDetail/" + id + "/" + Q("现场.txt")));
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// queryInstall lists the users of a company's departments: the user linked to the
        /// company's own group is not among them, the team's user is, and asking by the team's name
        /// gives the same user.
        /// </summary>
        [Test]
        public void TheInstallersOfACompanyAreTheUsersOfItsDepartments()
        {
            string company = Unique("建设单位");
            // A random ID serves the company group, its first user and the group code; ID + 1
            // serves the team and the second user. The team's code is the company's plus "-01".
            int id = new Random(Guid.NewGuid().GetHashCode()).Next(3000000, 3999999);
            string code = "FV" + id;
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (@p0, @p1, 1, @p2), (@p3, @p4, 1, @p5)", id, company, code, id + 1, company + "一队", code + "-01");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常'), (@p2, @p3, N'正常')", id, company + "甲", id + 1, company + "乙");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0), (@p1, @p1)", id, id + 1);
            Assert.AreEqual(new[] { company + "乙" }, Get("queryInstall?company=" + Q(company)).Select(u => (string)u).ToArray());
            Assert.AreEqual(new[] { company + "乙" }, Get("queryInstall?company=" + Q(company + "一队")).Select(u => (string)u).ToArray());
            Assert.AreEqual(0, Get("queryInstall?company=" + Q(company + "无")).Count());
        }

        [Test]
        public void AnAttributeEditIsKeptForAuditOnlyWithAValueForEachFieldAndWrittenOnTheFeatureWhenAudited()
        {
            // Puts the sample map in place, so feature OID 1 starts from its known attributes.
            GisMaps.Put("sample");
            string reporter = Unique("r");
            // One field name is given, so newValues must hold one value; "V43,X" holds two and is
            // refused.
            string edit = "sample/0/updateAtt?objectId=1&fieldNames=" + Q("编号") + "&oldValues=V1&operName=" + Q("属性修改") + "&reporter=" + reporter +
                "&auditor=a1&operAliasName=o&reporterDepart=d&identifier=i&chushen=&reporterStation=S&eventSource=s&newValues=";
            Assert.IsNotNull(Get(edit + Q("V43,X"))["error"]);
            JToken kept = Get(edit + "V43");
            Assert.IsTrue((bool)kept["success"], kept.ToString());
            int id = (int)kept["id"];
            // The edit is kept as an ATTR_AUDIT row with the new value, state 未审核 and layer 0; the
            // map is not changed yet.
            Assert.AreEqual("V43|未审核|0", string.Join("|", WorkflowData.Scalar("SELECT 新值 FROM ATTR_AUDIT WHERE ID = @p0", id),
                WorkflowData.Scalar("SELECT 审核状态 FROM ATTR_AUDIT WHERE ID = @p0", id), WorkflowData.Scalar("SELECT 图层ID FROM ATTR_AUDIT WHERE ID = @p0", id)));

            string audit = "sample/0/auditUpdateAttr?objectId=&fieldNames=&fieldValues=&opinion=" + Q("同意") + "&auditState=&id=" + id;
            // The audit writes V43 onto feature OID 1 of the sample map; auditing the same record
            // again gives an error.
            Assert.IsTrue((bool)Get(audit)["success"]);
            Assert.AreEqual("V43", (string)JObject.Parse(GisMaps.Read("sample"))["layers"][0]["features"].Single(f => (int)f["OID"] == 1)["attributes"]["编号"]);
            Assert.IsNotNull(Get(audit)["error"], "audited once only");
        }

        /// <summary>
        /// GetLifeCycleData: a stage's projects and their lengths against the GIS database of the connection named after the
        /// stage (规划: the class 管段_规划 of its MPDB_FCLS, MA9431 here); a project in the layer is recorded; without the class refused.
        /// </summary>
        [Test]
        public void AStagesProjectsAreCountedAgainstTheGisLayerOfItsStage()
        {
            string code = Unique("GH");
            // The class row and its table MA9431 are made again from nothing, so the layer holds
            // only this test's feature and recordNum and recordLength can be compared as absolute
            // values.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9431");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9431");
            WorkflowData.Execute("CREATE TABLE MA9431 (OID int, 管长 float, 工程编号 nvarchar(50), region nvarchar(50), 录入时间 nvarchar(50))");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9431, N'管段_规划')");
            // Counts taken before the project goes in; sum, unRecordNum and totalLength are
            // compared as differences because other tests leave plans behind.
            JToken before = Get("StatisticalManage/GetLifeCycleData?status=" + Q("规划"))["data"];
            WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode) VALUES (@p0, N'生命周期', N'规划管理')", code);
            WorkflowData.Execute("INSERT INTO PROJECT_LINE_INFO (ProjectCode, Distance) VALUES (@p0, N'1500米')", code);
            WorkflowData.Execute("INSERT INTO MA9431 (OID, 管长, 工程编号, region) VALUES (1, 1000, @p0, N'R1')", code);
            JToken after = Get("StatisticalManage/GetLifeCycleData?status=" + Q("规划"));
            Assert.AreEqual("", (string)after["errMsg"], after.ToString());
            // One more plan, recorded in the layer with 管长 1000, read as recordLength 1;
            // unRecordNum does not grow since the project is in the layer.
            Assert.AreEqual("1|1|1|0", string.Join("|", (int)after["data"]["sum"] - (int)before["sum"], (int)after["data"]["recordNum"], (double)after["data"]["recordLength"],
                (int)after["data"]["unRecordNum"] - (int)before["unRecordNum"]));
            // The added 1500米 raises totalLength by 1.5, within a tolerance of 0.011.
            Assert.AreEqual(1.5, (double)after["data"]["totalLength"] - (double)before["totalLength"], 0.011);
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9431");
            // Without the class row the call answers with an error naming the class table.
            StringAssert.Contains("MA", (string)Get("StatisticalManage/GetLifeCycleData?status=" + Q("规划"))["errMsg"]);
        }
    
        /// <summary>
        /// InsertProjcetEauipDataToGis/UpdateProjcetEauipDataToGis at the completion stage (竣工; the stages before it take the
        /// sketches and build data other tests draw): a project's point and line added to the map service 工程GIS数据维护配置/竣工服务名
        /// names (their feature ids kept), their attributes sent again, and deleted from the map once the project is 竣工完结; a stage
        /// whose service the dictionary lacks refused.
        /// </summary>
        [Test]
        public void ACompletionProjectsPointsAndLinesAreKeptInTheMapOfItsStage()
        {
            using (var map = new OldMapService("mapdrawing"))
            {
                string code = Unique("GC");
                // The completion stage's map service name goes in as Settings + 5 and Settings +
                // 6, the same nodes the organisation sync uses; both tests remove them in finally.
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'工程GIS数据维护配置', '', -1), (@p1, N'竣工服务名', @p2, @p0)",
                    Settings + 5, Settings + 6, map.Name);
                try
                {
                    WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode) VALUES (@p0, N'入图', N'竣工管理')", code);
                    // The point's FieldNames include a field the map lacks (无此字段); the point is
                    // still drawn, with 编号 set.
                    WorkflowData.Execute("INSERT INTO PROJECT_POINT_INFO (ProjectCode, ProjectNode, LayerName, Geometry, FieldNames, FieldValues) VALUES (@p0, N'竣工管理', N'阀门', '{\"x\":3,\"y\":4}', N'编号,无此字段', @p1)", code, code + "V,x");
                    WorkflowData.Execute("INSERT INTO PROJECT_LINE_INFO (ProjectCode, ProjectNode, LayerName, Geometry, FieldNames, FieldValues) VALUES (@p0, N'竣工管理', N'管线', '{\"paths\":[[[0,0],[5,5]]]}', N'编号', @p1)", code, code + "L");
                    // Lists the features of a layer whose 编号 is the number given, as
                    // "OID@geometry" joined with ';'; an empty string means none.
                    Func<int, string, string> feature = (layer, number) => string.Join(";", JObject.Parse(GisMaps.Read("mapdrawing"))["layers"][layer]["features"]
                        .Where(f => (string)f["attributes"]["编号"] == number).Select(f => f["OID"] + "@" + f["geometry"].ToString(Newtonsoft.Json.Formatting.None)));
                    // A successful run answers without a statusCode.
                    Assert.IsNull((string)Get("InsertProjcetEauipDataToGis?status=" + Q("竣工"))["statusCode"]);
                    string point = (string)WorkflowData.Scalar("SELECT GeomId FROM PROJECT_POINT_INFO WHERE ProjectCode = @p0", code);
                    // The feature's OID is the GeomId stored on the point row; its geometry starts
                    // with x 3 and y 4, more keys following.
                    StringAssert.StartsWith(point + "@{\"x\":3,\"y\":4,", feature(0, code + "V"));
                    StringAssert.StartsWith(WorkflowData.Scalar("SELECT GeomId FROM PROJECT_LINE_INFO WHERE ProjectCode = @p0", code) + "@", feature(1, code + "L"));

                    WorkflowData.Execute("UPDATE PROJECT_POINT_INFO SET FieldValues = @p1 WHERE ProjectCode = @p0", code, code + "W,x");
                    // The update sends the attributes again onto the same feature: its 编号 becomes
                    // the new value, its OID unchanged.
                    Assert.IsNull((string)Get("UpdateProjcetEauipDataToGis?status=" + Q("竣工"))["statusCode"]);
                    StringAssert.StartsWith(point + "@", feature(0, code + "W"));

                    // Once the project is 竣工完结, the next insert run removes both features from the
                    // map and sets gisDel to 1 on both rows.
                    WorkflowData.Execute("UPDATE PROJECT_INFO_GIS SET CompleteStatus = N'竣工完结' WHERE ProjectCode = @p0", code);
                    Assert.IsNull((string)Get("InsertProjcetEauipDataToGis?status=" + Q("竣工"))["statusCode"]);
                    Assert.AreEqual("|1|1", feature(0, code + "W") + feature(1, code + "L") + "|" + WorkflowData.Scalar("SELECT gisDel FROM PROJECT_POINT_INFO WHERE ProjectCode = @p0", code)
                        + "|" + WorkflowData.Scalar("SELECT gisDel FROM PROJECT_LINE_INFO WHERE ProjectCode = @p0", code));

                    // With no 施工服务名 in the dictionary, the insert answers 1000 and the update
                    // 1002.
                    Assert.AreEqual("1000", (string)Get("InsertProjcetEauipDataToGis?status=" + Q("施工"))["statusCode"]);
                    Assert.AreEqual("1002", (string)Get("UpdateProjcetEauipDataToGis?status=" + Q("施工"))["statusCode"]);
                }
                finally
                {
                    WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings + 5, Settings + 6);
                }
            }
        }

        /// <summary>
        /// InsertProjcetEauipDataToGis at the design stage: the features of the design map (工程GIS数据维护配置/设计服务名, designnet)
        /// whose 工程编号 is a design project's marked 设计中 in the class table of the design network's database (MPDB_FCLS's 设计管线,
        /// MA9432 here), then 设计完成 once its design is done; another project's feature untouched. A code with an apostrophe
        /// (O'Neil's) is found as well.
        /// </summary>
        [TestCase("GCFVDESIGN1")]
        [TestCase("GCFV-O'NEIL")]
        public void ADesignProjectsFeaturesAreMarkedInTheDesignNetworkDatabase(string code)
        {
            using (var map = new OldMapService("designnet"))
            {
                // The design map's feature code is replaced with the case's code, so the same map
                // file serves both cases.
                File.WriteAllText(Path.Combine(GisMaps.Folder, "designnet.json"), GisMaps.Read("designnet").Replace("GCFVDESIGN1", code));
                // Rows left by an earlier run of the case are cleared and the class table MA9432
                // is made again with OIDs 1 and 2 and no 设计状态.
                WorkflowData.Execute("DELETE FROM PROJECT_INFO_GIS WHERE ProjectCode = @p0", code);
                WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9432");
                WorkflowData.Execute("DROP TABLE IF EXISTS MA9432");
                WorkflowData.Execute("CREATE TABLE MA9432 (OID int, 设计状态 nvarchar(50))");
                WorkflowData.Execute("INSERT INTO MA9432 (OID) VALUES (1), (2)");
                WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9432, N'设计管线')");
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'工程GIS数据维护配置', '', -1), (@p1, N'设计服务名', @p2, @p0)",
                    Settings + 7, Settings + 8, map.Name);
                try
                {
                    // A design waiting for audit (待审核): the run marks the matching feature's row,
                    // OID 1, 设计中 and leaves OID 2 empty.
                    WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode, AuditStatus) VALUES (@p0, N'设计入图', N'设计管理', N'待审核')", code);
                    Assert.IsNull((string)Get("InsertProjcetEauipDataToGis?status=" + Q("设计"))["statusCode"]);
                    Assert.AreEqual("设计中|", WorkflowData.Scalar("SELECT 设计状态 FROM MA9432 WHERE OID = 1") + "|" + WorkflowData.Scalar("SELECT 设计状态 FROM MA9432 WHERE OID = 2"));
                    // Once the design is done and audited, the next run marks the same row 设计完成.
                    WorkflowData.Execute("UPDATE PROJECT_INFO_GIS SET DesignStatus = N'设计完成', AuditStatus = N'已审核' WHERE ProjectCode = @p0", code);
                    Assert.IsNull((string)Get("InsertProjcetEauipDataToGis?status=" + Q("设计"))["statusCode"]);
                    Assert.AreEqual("设计完成", WorkflowData.Scalar("SELECT 设计状态 FROM MA9432 WHERE OID = 1"));
                }
                finally
                {
                    WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings + 7, Settings + 8);
                    WorkflowData.Execute("DELETE FROM PROJECT_INFO_GIS WHERE ProjectCode = @p0", code);
                }
            }
        }

        /// <summary>
        /// GetTrendData: the stages' projects of each month of this year and the two before; a plan done (规划转设计) made in
        /// March two years ago counted there with its length, the running stage read in the GIS databases of the dictionary's
        /// areas (统计分析功能配置信息/区域名称, one without a database counting nothing); without the areas refused.
        /// </summary>
        [Test]
        public void TheStagesDoneAreTrendedByMonthOverThreeYears()
        {
            string done = Unique("GH"), status = "StatisticalManage/GetTrendData?status=" + Q("已完成");
            // The area nodes are cleared first; with no areas configured the call's errMsg starts
            // with 错误.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings + 10, Settings + 11);
            StringAssert.StartsWith("错误", (string)Get(status)["errMsg"]);
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'统计分析功能配置信息', '', -1), (@p1, N'区域名称', @p2, @p0)",
                Settings + 10, Settings + 11, Unique("区"));
            try
            {
                // preYear is the year two before the current one; index 2 is March, whose counts
                // are taken before the plan goes in.
                JToken before = Get(status)["data"]["preYear"][2]["data"];
                // A plan done (规划转设计) dated in March two years ago, 2公里 long.
                WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode, PlanStatus, CreateDate) VALUES (@p0, N'趋势', N'规划管理', N'规划转设计', @p1)",
                    done, (DateTime.Now.Year - 2) + "-03-15");
                WorkflowData.Execute("INSERT INTO PROJECT_LINE_INFO (ProjectCode, Distance) VALUES (@p0, N'2公里')", done);
                JToken after = Get(status);
                Assert.That((string)after["errMsg"], Is.Null.Or.Empty, after.ToString());
                JToken march = after["data"]["preYear"][2];
                // March gains one plan, 2 in length, and one in the total.
                Assert.AreEqual("3月|1|2|1", string.Join("|", (string)march["time"], (int)march["data"]["planCount"] - (int)before["planCount"],
                    (double)march["data"]["planLen"] - (double)before["planLen"], (int)march["data"]["totalCount"] - (int)before["totalCount"]));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings + 10, Settings + 11);
                WorkflowData.Execute("DELETE FROM PROJECT_INFO_GIS WHERE ProjectCode = @p0", done);
            }
        }

        /// <summary>
        /// The design stage's choice list: the project types (or, for any other name, the entrusting units) of the projects at a
        /// design state, once each; a deleted project's left out.
        /// </summary>
        [Test]
        public void TheDesignChoicesAreTheTypesOrClientsOfTheDesignProjects()
        {
            // Two design projects share a client; the second, with its own type, is marked
            // deleted.
            string code = Unique("GC"), gone = Unique("GC"), type = Unique("类型"), client = Unique("单位"), goneType = Unique("类型");
            WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode, AuditStatus, ProjectType, ProjectClient, IsDelete) VALUES " +
                "(@p0, N'选项', N'设计管理', N'待审核', @p1, @p2, NULL), (@p3, N'选项', N'设计管理', N'待审核', @p4, @p2, '1')", code, type, client, gone, goneType);
            try
            {
                // Asked for 工程类型, the list holds the live project's type but neither the deleted
                // project's type nor the client.
                List<string> types = Get("GetSelectValueOfDesignProject?name=" + Q("工程类型")).ToObject<List<string>>();
                Assert.That(types, Does.Contain(type).And.Not.Contain(goneType).And.Not.Contain(client));
                // Asked for 委托单位, the client appears once, although both rows carry it, and no
                // type is among the clients.
                List<string> clients = Get("GetSelectValueOfDesignProject?name=" + Q("委托单位")).ToObject<List<string>>();
                Assert.That(clients.Count(c => c == client), Is.EqualTo(1));
                Assert.That(clients, Does.Not.Contain(type));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PROJECT_INFO_GIS WHERE ProjectCode IN (@p0, @p1)", code, gone);
            }
        }

        /// <summary>The client's operation log goes to the log database (its MAIN table) as the project operations' log; a body without the log refused.</summary>
        [Test]
        public void AnOperationLogIsWrittenToTheLogDatabase()
        {
            string trace = Unique("日志");
            // The answer to a logged operation is the JSON empty string.
            Assert.That(Site.Post(Service + "AddOperLog", "{\"log\":\"" + trace + "\"}"), Is.EqualTo("\"\""));
            // The log database sits two levels above the test directory, under Log, and is opened
            // read-only.
            string logDb = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "Log", "CityServerLog.db"));
            string row = null;
            // The row is not required to be there when the answer arrives, so the test polls up to
            // 50 times, 200 ms apart, about 10 seconds in all.
            for (int i = 0; i < 50 && row == null; i++)
            {
                System.Threading.Thread.Sleep(200);
                using (var db = new System.Data.SQLite.SQLiteConnection("Data Source=" + logDb + ";Read Only=True"))
                using (var command = db.CreateCommand())
                {
                    db.Open();
                    command.CommandText = "SELECT 操作名 || '|' || 模块名 || '|' || 日志类型 FROM MAIN WHERE 描述 = @trace";
                    command.Parameters.AddWithValue("@trace", trace);
                    row = command.ExecuteScalar() as string;
                }
            }
            // The row records the operation name, the module AddOperLog and the log type.
            Assert.That(row, Is.EqualTo("工程操作日志记录|AddOperLog|日志"));
            // A body of null has no log and the service answers with status 500.
            using (var refused = Site.Send("POST", Service + "AddOperLog", "null"))
                Assert.That((int)refused.StatusCode, Is.EqualTo(500));
        }

        /// <summary>
        /// InsertProjcetEauipDataToGis/UpdateProjcetEauipDataToGis at the planning (规划) and build (施工) stages: a project's point
        /// and line added to the map service 工程GIS数据维护配置 names for the stage (their feature ids kept), their attributes sent
        /// again, and deleted from the map once the project leaves the stage (规划转设计; on to 竣工管理). A run takes every project of
        /// the stage and stops at the first drawing it cannot put in the map (a layer the map lacks, a geometry not in its JSON form,
        /// as other tests draw them), so the projects other tests leave are set aside (their node marked) for the test.
        /// </summary>
        [TestCase("规划", "规划管理", "PlanStatus = N'规划转设计'")]
        [TestCase("施工", "施工管理", "ProjectNode = N'竣工管理'")]
        public void APlanningOrBuildProjectIsKeptInTheMapOfItsStage(string stage, string node, string leaves)
        {
            using (var map = new OldMapService("mapdrawing"))
            {
                // The insert query is kept, since it runs twice: once to draw, once after the
                // project leaves the stage.
                string code = Unique("GC"), insert = "InsertProjcetEauipDataToGis?status=" + Q(stage);
                // The map service name goes in under the stage's own key, stage plus 服务名, as
                // Settings + 12 and Settings + 13.
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'工程GIS数据维护配置', '', -1), (@p1, @p2, @p3, @p0)",
                    Settings + 12, Settings + 13, stage + "服务名", map.Name);
                // Every project whose node ends in 管理 has '#' appended, so the run sees only this
                // test's project; the finally block strips the '#' again.
                WorkflowData.Execute("UPDATE PROJECT_INFO_GIS SET ProjectNode = ProjectNode + N'#' WHERE ProjectNode LIKE N'%管理'");
                try
                {
                    // The project, its point and its line sit at the node of the case.
                    WorkflowData.Execute("INSERT INTO PROJECT_INFO_GIS (ProjectCode, ProjectName, ProjectNode) VALUES (@p0, N'入图', @p1)", code, node);
                    WorkflowData.Execute("INSERT INTO PROJECT_POINT_INFO (ProjectCode, ProjectNode, LayerName, Geometry, FieldNames, FieldValues) VALUES (@p0, @p1, N'阀门', '{\"x\":3,\"y\":4}', N'编号', @p2)", code, node, code + "V");
                    WorkflowData.Execute("INSERT INTO PROJECT_LINE_INFO (ProjectCode, ProjectNode, LayerName, Geometry, FieldNames, FieldValues) VALUES (@p0, @p1, N'管线', '{\"paths\":[[[0,0],[5,5]]]}', N'编号', @p2)", code, node, code + "L");
                    Func<int, string, string> feature = (layer, number) => string.Join(";", JObject.Parse(GisMaps.Read("mapdrawing"))["layers"][layer]["features"]
                        .Where(f => (string)f["attributes"]["编号"] == number).Select(f => f["OID"] + "@" + f["geometry"].ToString(Newtonsoft.Json.Formatting.None)));
                    JToken added = Get(insert);
                    Assert.IsNull((string)added["statusCode"], (string)added["errMsg"]);
                    string point = (string)WorkflowData.Scalar("SELECT GeomId FROM PROJECT_POINT_INFO WHERE ProjectCode = @p0", code);
                    StringAssert.StartsWith(point + "@{\"x\":3,\"y\":4,", feature(0, code + "V"));
                    // The line's feature keeps its GeomId as OID and its path 0,0 to 5,5.
                    StringAssert.StartsWith(WorkflowData.Scalar("SELECT GeomId FROM PROJECT_LINE_INFO WHERE ProjectCode = @p0", code) + "@{\"paths\":[[[0,0],[5,5]]]", feature(1, code + "L"));

                    WorkflowData.Execute("UPDATE PROJECT_POINT_INFO SET FieldValues = @p1 WHERE ProjectCode = @p0", code, code + "W");
                    Assert.IsNull((string)Get("UpdateProjcetEauipDataToGis?status=" + Q(stage))["statusCode"]);
                    StringAssert.StartsWith(point + "@", feature(0, code + "W"));

                    // The case's condition moves the project out of the stage; the next insert run
                    // removes both features and sets gisDel to 1.
                    WorkflowData.Execute("UPDATE PROJECT_INFO_GIS SET " + leaves + " WHERE ProjectCode = @p0", code);
                    Assert.IsNull((string)Get(insert)["statusCode"]);
                    Assert.AreEqual("|1|1", feature(0, code + "W") + feature(1, code + "L") + "|" + WorkflowData.Scalar("SELECT gisDel FROM PROJECT_POINT_INFO WHERE ProjectCode = @p0", code)
                        + "|" + WorkflowData.Scalar("SELECT gisDel FROM PROJECT_LINE_INFO WHERE ProjectCode = @p0", code));
                }
                finally
                {
                    // Node names ending in 管理# lose the '#' marker.
                    WorkflowData.Execute("UPDATE PROJECT_INFO_GIS SET ProjectNode = REPLACE(ProjectNode, N'#', N'') WHERE ProjectNode LIKE N'%管理#'");
                    WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings + 12, Settings + 13);
                }
            }
        }
}
}
