/*
 * Drives the report service over HTTP against a map service that each test opens and disposes, and
 * checks the XML it answers. Every call goes through Get or Refused, which put the service path
 * and the map's name in front of the operation. V and Rows then flatten the replies into strings
 * for the assertions to compare. Tests that count a queried set first run a map query through
 * QueryGuid and pass its guid on, so that call must come first. Tests that save schemes delete the
 * scheme file in finally, since the saved file outlives the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 324's layer reports (Services/Peldavia_MapGISCitySvr_Report/REST/ReportREST.svc) through 266's plug-in Report (Assembly.xml)
    /// on a map service of the GIS server stand-in (tests/GisMaps/waternet.json, layer 0 给水管线: P1 管径 300, P2 and P3 200, P4 100,
    /// P5 40, each 管长 100, 起点高程 10, 9, 8, 7, 8, P1-P4 along the x axis from 0 to 400 and P5 from (200,0) up to (200,100)):
    /// a field's limits, the saved report schemes, the statistics by a scheme, by a query's guid and straight from a layer, and the
    /// preset pipe statistics of the database.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ReportTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Report/REST/ReportREST.svc/";
        /// <summary>
        /// Two levels above the test output folder; the scheme file that DropSchemes removes is
        /// found under it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        /// <summary>
        /// Escapes the Chinese field names and the separators of conditions and field lists, so
        /// each reaches the service as a single query value.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static XElement Get(string service, string query)
        {
            return XElement.Parse(Site.Get(Svc + service + "/ReportServer/" + query));
        }

        private static string V(XElement reply, string name)
        {
            // Matches on local name only, so the data-contract namespaces of the replies need not
            // be known. The first match in document order wins, the element itself included. A
            // missing element gives null, so an assertion fails by value rather than by throwing.
            XElement found = reply.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        /// <summary>The rows of a ReportResult, each "key=value" joined by ';' (null for a nil result).</summary>
        private static List<string> Rows(XElement reply)
        {
            // A reply with no direct resultString child is taken as a nil result; returning null
            // lets tests assert Is.Null for that case.
            if (reply.Elements().All(e => e.Name.LocalName != "resultString")) return null;
            // Each ArrayOfKeyValueOfstringstring is one result row, and its pairs are joined in
            // reply order, so a row of the layer's 管径 groups reads like 管径=300;管长_求和=100.
            return reply.Descendants().Where(e => e.Name.LocalName == "ArrayOfKeyValueOfstringstring")
                .Select(r => string.Join(";", r.Elements().Select(kv => V(kv, "Key") + "=" + V(kv, "Value")))).ToList();
        }

        /// <summary>The status and text of a call that the service refuses.</summary>
        private static string Refused(string service, string query)
        {
            // The status number comes first so tests can check for 500, while the body text
            // carries the service's message, such as 预设统计名无效.
            using (HttpWebResponse reply = Site.Send("GET", Svc + service + "/ReportServer/" + query))
                return (int)reply.StatusCode + " " + Site.Read(reply);
        }

        /// <summary>The guid under which 313's map query keeps its condition (258's plug-in, Tools.QueryList).</summary>
        private static string QueryGuid(string service, string where)
        {
            // The envelope from -10 to 500 covers all five pipes, so only the where condition
            // narrows the set; with 管径 = 200 it holds P2 and P3.
            XElement found = XElement.Parse(Site.Get("/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc/" + service + "/MapServer/0/query?geometryType=Envelope&geometry=-10,-10,500,500&where=" + Q(where) + "&f=json"));
            return V(found, "pagingGuid");
        }

        private static string Scheme(string service, string operation, string name, string yFields)
        {
            // Always uses layer 0, grouped by 管径, with reportType 3, the sum that shows up as
            // 管长_求和 in the counts. The raw text is returned because some tests look for the i:nil
            // marker in it and others parse it.
            return Site.Get(Svc + service + "/ReportServer/layerReport?operation=" + operation + "&layerId=0&reportName=" + name + "&xFields=" + Q("1*管径*1*") + "&yFields=" + Q(yFields) + "&reportType=3&f=json");
        }

        private static void DropSchemes(string service)
        {
            // Schemes are saved per map service in this file, so deleting it resets every scheme
            // of that service.
            string file = Path.Combine(Root, "ConfCenter", "CityInterface", "Conf", "CityInterface", service + "_Report.xml");
            if (File.Exists(file)) File.Delete(file);
        }

        [Test]
        public void FieldLimitsAreTakenOverTheLayerOrAQueriedSetAndAnUnknownQueryIsRefused()
        {
            using (var map = new OldMapService("waternet"))
            {
                // Over the whole layer, the 管径 values 300, 200, 200, 100 and 40 give minimum 40,
                // maximum 300, sum 840 and average 840 / 5 = 168. existingValues lists each value
                // once, so 200 appears only once.
                XElement all = Get(map.Name, "fieldlimit?layerid=0&fields=" + Q("管径") + "&f=json");
                Assert.That(V(all, "Success"), Is.EqualTo("true"), V(all, "Message"));
                Assert.That(new[] { V(all, "minValue"), V(all, "maxValue"), V(all, "averageValue"), V(all, "sumValue") }, Is.EqualTo(new[] { "40", "300", "168", "840" }));
                Assert.That(all.Descendants().Where(e => e.Name.LocalName == "existingValues").Single().Elements().Select(e => e.Value), Is.EqualTo(new[] { "300", "200", "100", "40" }));

                // These are limits over a queried set: P2 and P3 have 起点高程 9 and 8, which gives
                // minimum 8, maximum 9 and sum 17.
                XElement queried = Get(map.Name, "fieldlimit?guid=" + QueryGuid(map.Name, "管径 = 200") + "&fields=" + Q("起点高程") + "&f=json");
                Assert.That(new[] { V(queried, "minValue"), V(queried, "maxValue"), V(queried, "sumValue") }, Is.EqualTo(new[] { "8", "9", "17" }));

                // A fresh guid matches no saved query, so the service answers with Success false
                // rather than an HTTP error.
                XElement unknown = Get(map.Name, "fieldlimit?guid=" + Guid.NewGuid() + "&fields=" + Q("管径") + "&f=json");
                Assert.That(V(unknown, "Success") + " " + V(unknown, "Message"), Is.EqualTo("false 查询条件无效"));
            }
        }

        [Test]
        public void SchemesAreAddedFoundChangedAndDeletedAndAnUnknownOperationIsRefused()
        {
            using (var map = new OldMapService("waternet"))
            {
                try
                {
                    // Each call returns the scheme as saved. Add, then query, then list must run
                    // in this order, because each step reads what the one before it left.
                    Assert.That(V(XElement.Parse(Scheme(map.Name, "O_ADD", "bydn", "管长")), "Operation"), Is.EqualTo("O_ADD"));
                    Assert.That(V(XElement.Parse(Scheme(map.Name, "O_QUERY", "bydn", "")), "yFields"), Is.EqualTo("管长"));
                    XElement listed = Get(map.Name, "layerReports?layerId=0&f=json");
                    Assert.That(listed.Elements().Select(r => V(r, "ReportName") + "|" + V(r, "xFields")), Is.EqualTo(new[] { "bydn|1*管径*1*" }));

                    // The operation is accepted in lower case and echoed back in upper case; the
                    // update replaces yFields, as the next query shows.
                    Assert.That(V(XElement.Parse(Scheme(map.Name, "o_update", "bydn", "起点高程")), "Operation"), Is.EqualTo("O_UPDATE"));
                    Assert.That(V(XElement.Parse(Scheme(map.Name, "O_QUERY", "bydn", "")), "yFields"), Is.EqualTo("起点高程"));

                    // A delete answers with the scheme it removed. After that, both a query and a
                    // second delete answer nil rather than fail.
                    Assert.That(V(XElement.Parse(Scheme(map.Name, "O_DELETE", "bydn", "")), "ReportName"), Is.EqualTo("bydn"));
                    Assert.That(Scheme(map.Name, "O_QUERY", "bydn", ""), Does.Contain("i:nil=\"true\""));
                    Assert.That(Scheme(map.Name, "O_DELETE", "bydn", ""), Does.Contain("i:nil=\"true\""), "deleting what is not there");
                    // An operation outside the known set gives HTTP 500 instead of a nil result.
                    Assert.That(Refused(map.Name, "layerReport?operation=O_COPY&layerId=0&reportName=bydn"), Does.StartWith("500 "));
                }
                finally
                {
                    // Runs even when an assertion fails, so a half-finished scheme cannot leak
                    // into the next test.
                    DropSchemes(map.Name);
                }
            }
        }

        [Test]
        public void ASavedSchemeIsCountedOverAnAreaAndAnUnknownSchemeIsRefused()
        {
            using (var map = new OldMapService("waternet"))
            {
                try
                {
                    // The envelope's x range of -10 to 150 crosses only P1 (0-100) and P2
                    // (100-200). Each is 100 long, so each 管径 group sums to 100.
                    Scheme(map.Name, "O_ADD", "lensum", "管长");
                    XElement result = Get(map.Name, "GetEntrustResultByFilter?layerId=0&geometryType=Envelope&geometry=-10,-10,150,10&reportName=lensum&f=json");
                    Assert.That(Rows(result), Is.EqualTo(new[] { "管径=300;管长_求和=100", "管径=200;管长_求和=100" }));
                    // An unknown scheme name is refused with the message 预设统计名无效 in the body.
                    Assert.That(Refused(map.Name, "GetEntrustResultByFilter?layerId=0&geometryType=Envelope&geometry=-10,-10,150,10&reportName=nosuch&f=json"), Does.Contain("预设统计名无效"));
                }
                finally
                {
                    DropSchemes(map.Name);
                }
            }
        }

        [Test]
        public void ASavedSchemeIsCountedOverAQueriedSetAndAnUnknownGuidIsRefused()
        {
            using (var map = new OldMapService("waternet"))
            {
                try
                {
                    Scheme(map.Name, "O_ADD", "lensum", "管长");
                    // P2 and P3 both have 管径 200 and a length of 100, so they fold into one row
                    // that sums to 200.
                    XElement result = Get(map.Name, "GetEntrustResult?guid=" + QueryGuid(map.Name, "管径 = 200") + "&reportName=lensum&f=json");
                    Assert.That(Rows(result), Is.EqualTo(new[] { "管径=200;管长_求和=200" }));
                    Assert.That(Refused(map.Name, "GetEntrustResult?guid=" + Guid.NewGuid() + "&reportName=lensum&f=json"), Does.Contain("查询条件无效"));
                }
                finally
                {
                    DropSchemes(map.Name);
                }
            }
        }

        [Test]
        public void AQueriedSetIsCountedByTheFieldsGivenAndAnUnknownGuidIsRefused()
        {
            using (var map = new OldMapService("waternet"))
            {
                // reportType lists one statistic per y field, in order. As the row keys show, 5
                // gives the maximum of 起点高程 and 3 gives the sum of 管长. Grouping by 编号 keeps each
                // pipe in its own row.
                string fields = "&xFields=" + Q("1*编号*3*") + "&yFields=" + Q("起点高程,管长") + "&reportType=5,3&f=json";
                XElement result = Get(map.Name, "StatReport?guid=" + QueryGuid(map.Name, "管径 = 200") + fields);
                Assert.That(V(result, "lngStRltNum"), Is.EqualTo("3"));
                Assert.That(Rows(result), Is.EqualTo(new[] { "编号=P2;起点高程_最大值=9;管长_求和=100", "编号=P3;起点高程_最大值=8;管长_求和=100" }));
                Assert.That(Refused(map.Name, "StatReport?guid=" + Guid.NewGuid() + fields), Does.Contain("查询条件无效"));
            }
        }

        [Test]
        public void ALayerIsCountedStraightByGetOrPostAndAnUnknownFieldGivesNoResult()
        {
            using (var map = new OldMapService("waternet"))
            {
                // The envelope reaches x 250, so it catches P1, P2, P3 and P5, which rises from
                // (200,0). The range field puts 300, 200 and 200 into 150-400 and 40 into 0-150,
                // which gives counts of 3 and 1.
                string asked = "layerId=0&geometryType=Envelope&geometry=" + Q("-10,-10,250,10") + "&xFields=" + Q("2*管径*1*0;1;150;1|150;0;400;1;") + "&yFields=" + Q("编号") + "&reportType=1&f=json";
                Assert.That(Rows(Get(map.Name, "DirectStatistics?" + asked)), Is.EqualTo(new[] { "管径=150-400;编号_计数=3", "管径=0-150;编号_计数=1" }));
                // The same parameters posted as a form must give the same rows as the GET.
                Assert.That(Rows(XElement.Parse(Site.Post(Svc + map.Name + "/ReportServer/DirectStatistics", asked, "application/x-www-form-urlencoded"))),
                    Is.EqualTo(new[] { "管径=150-400;编号_计数=3", "管径=0-150;编号_计数=1" }));
                // Swapping the y field for one the layer lacks yields a nil result, so Rows gives
                // null.
                Assert.That(Rows(Get(map.Name, "DirectStatistics?" + asked.Replace(Q("编号"), Q("口径")))), Is.Null);
            }
        }

        [Test]
        public void TheSpecialStatisticsLeaveOutTheGroupsThatCountToNothing()
        {
            using (var map = new OldMapService("waternet"))
            {
                // reportType 9 is the standard deviation, as the key 起点高程_标准差 shows, taken over
                // all five pipes.
                string asked = "layerId=0&geometryType=Envelope&geometry=" + Q("-10,-10,500,500") + "&xFields=" + Q("1*管径*1*") + "&yFields=" + Q("起点高程") + "&reportType=9&f=json";
                // The plain call keeps all four 管径 groups, including the ones that hold a single
                // pipe.
                Assert.That(Rows(Get(map.Name, "DirectStatistics?" + asked)).Count, Is.EqualTo(4));
                // Only 管径 200 holds two pipes, with 起点高程 9 and 8. Their mean is 8.5 and each is
                // 0.5 off it, so the deviation is 0.5. The single-pipe groups count to nothing,
                // and the _SX call leaves them out.
                Assert.That(Rows(Get(map.Name, "DirectStatistics_SX?" + asked)), Is.EqualTo(new[] { "管径=200;起点高程_标准差=0.5" }));
                Assert.That(Rows(XElement.Parse(Site.Post(Svc + map.Name + "/ReportServer/DirectStatistics_SX", asked, "application/x-www-form-urlencoded"))).Count, Is.EqualTo(1));
            }
        }

        [Test]
        public void SeveralLayersAreCountedByAClassFieldAndALayerWithoutItGivesNoResult()
        {
            using (var map = new OldMapService("waternet"))
            {
                // The polygon spans x from -10 to 250 around the axis and takes in P1, P2, P3 and
                // P5; the reportType is appended on each call.
                string asked = "geometryType=Polygon&geometry=" + Q("-10,-10,250,-10,250,10,-10,10") + "&xFields=" + Q("1*管径*1*") + "&yFields=" + Q("起点高程") + "&reportType=";
                XElement sum = XElement.Parse(Site.Post(Svc + map.Name + "/ReportServer/MulLayerDirectStatistics", "layerId=0&" + asked + "1", "application/x-www-form-urlencoded"));
                // Type 1 sums 起点高程 per 管径: 300 gives 10, 200 gives 9 + 8 = 17 and 40 gives 8. The
                // 100 pipe, P4, lies outside the polygon. Every key carries the 0- prefix.
                Assert.That(Rows(sum), Is.EqualTo(new[] { "0-300=10", "0-200=17", "0-40=8" }));
                XElement length = XElement.Parse(Site.Post(Svc + map.Name + "/ReportServer/MulLayerDirectStatistics", "layerId=0&" + asked + "2", "application/x-www-form-urlencoded"));
                // Type 2 sums the length instead: P2 and P3 together give 200, and each other
                // group gives 100.
                Assert.That(Rows(length), Is.EqualTo(new[] { "0-300=100", "0-200=200", "0-40=100" }));
                XElement without = XElement.Parse(Site.Post(Svc + map.Name + "/ReportServer/MulLayerDirectStatistics", "layerId=0,1&" + asked + "1", "application/x-www-form-urlencoded"));
                // Adding layer 1, which lacks the class field, makes the whole answer nil, not
                // just that layer's part.
                Assert.That(Rows(without), Is.Null);
            }
        }

        [Test]
        public void ThePresetPipeStatisticsAreReadFromTheNewestBatchAndNoneIsAFailure()
        {
            // The using statement holds the whole try/finally, so the tables are cleared before
            // the map service is disposed.
            using (var map = new OldMapService("waternet"))
            try
            {
                // Both tables are emptied first so that the failure case sees no rows at all.
                WorkflowData.Execute("DELETE FROM PipeSum_SurveyInfo");
                WorkflowData.Execute("DELETE FROM PipeSum_SubjectTbl");
                XElement none = Get(map.Name, "GetPreinstallStatisticsResult");
                Assert.That(V(none, "IsSuccess") + " " + V(none, "Msg"), Is.EqualTo("false 统计结果为空"));

                var older = new DateTime(2030, 1, 1);
                var newer = new DateTime(2030, 2, 1);
                // Only the rows with the newest insertdate count. The older 9 / 900 row is
                // ignored, which leaves 给水管线 at 3 / 12.5 and 排水管线 at 5 / 40.
                WorkflowData.Execute("INSERT INTO PipeSum_SurveyInfo (fclsname, cnt, pipelen, insertdate) VALUES (N'给水管线', 9, 900, @p0), (N'给水管线', 3, 12.5, @p1), (N'排水管线', 5, 40, @p1)", older, newer);
                // The classify value holds groups split by ';', each with a 数量 and an optional 长度
                // in brackets.
                WorkflowData.Execute("INSERT INTO PipeSum_SubjectTbl (fclsname, fieldname, STATISTICSTYPE, classifyval, insertdate) VALUES (N'给水管线', N'管径', 1, @p0, @p1)",
                    "DN100(数量:3,长度:12.5);DN200(数量:1)", newer);
                XElement result = Get(map.Name, "GetPreinstallStatisticsResult");
                Assert.That(V(result, "IsSuccess"), Is.EqualTo("true"));
                Assert.That(result.Elements().Single(e => e.Name.LocalName == "PipeNetResult").Elements().Select(s => V(s, "key") + ":" + V(s, "count") + ":" + V(s, "length")),
                    Is.EqualTo(new[] { "排水管线:5:40", "给水管线:3:12.5" }));
                XElement theme = result.Descendants().Single(e => e.Name.LocalName == "ThemeMapResult");
                // The theme name joins fclsname and fieldname with '-'.
                Assert.That(V(theme, "ThemeName"), Is.EqualTo("给水管线-管径"));
                // DN200 gives no 长度, which reads as 0.
                Assert.That(theme.Descendants().Where(e => e.Name.LocalName == "SingleResult").Select(s => V(s, "key") + ":" + V(s, "count") + ":" + V(s, "length")),
                    Is.EqualTo(new[] { "DN100:3:12.5", "DN200:1:0" }));
            }
            finally
            {
                // Cleared again whatever the outcome; otherwise these rows would change what later
                // runs see as the newest batch.
                WorkflowData.Execute("DELETE FROM PipeSum_SurveyInfo");
                WorkflowData.Execute("DELETE FROM PipeSum_SubjectTbl");
            }
        }
    }
}
