/*
 * Seeds fixed meter rows once for the fixture, queries them through the water meter REST service,
 * and checks its JSON answers; the area export instead posts a form and reads an XML reply. Every
 * ID range is deleted before the inserts, so reruns start from the same rows and the assertions
 * can name exact OIDs. Each MA attribute row with geometry shares its number with an MF row, and
 * that row's XMIN and YMIN come back as x and y. Exports are checked by resolving the returned
 * relative path under the solution root and testing that the file exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 327's water meter queries (Services/Peldavia_MapGISCitySvr_WelriTra/REST/WaterMeterQueryREST.svc) on the GIS
    /// database's meter classes (schema/327_PeldaviaMapGISCitySvrWelriTra.sql): a meter book's users and connection
    /// points, a connection point's users, a meter and the meters under it, and their exports to Excel; and the users'
    /// attribute data in an area, from the GIS server stand-in (GVP_TorveZaOper.ExportUserInfo).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class WelriTraTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_WelriTra/REST/WaterMeterQueryREST.svc/";
        /// <summary>
        /// This is two levels above the test output directory. The export assertions resolve the
        /// paths the service returns against it, so they assume the service writes its files
        /// beneath this folder.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        /// <summary>
        /// Every answer is parsed as a JSON object; a reply that is not JSON throws here and fails
        /// the test before any assertion runs.
        /// </summary>
        private static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Svc + path));
        }

        [OneTimeSetUp]
        public void AMeterBookWithAUserAndAConnectionPoint()
        {
            // Each range is cleared before the inserts so the fixed IDs cannot collide with rows
            // of an earlier run. MA32703 is cleared without a matching MF table because its users
            // are inserted below with no geometry row.
            WorkflowData.Execute("DELETE FROM MF32701 WHERE FID BETWEEN 3270100 AND 3270199");
            WorkflowData.Execute("DELETE FROM MA32701 WHERE OID BETWEEN 3270100 AND 3270199");
            WorkflowData.Execute("DELETE FROM MF32702 WHERE FID BETWEEN 3270200 AND 3270299");
            WorkflowData.Execute("DELETE FROM MA32702 WHERE OID BETWEEN 3270200 AND 3270299");
            WorkflowData.Execute("DELETE FROM MA32703 WHERE OID BETWEEN 3270300 AND 3270399");
            // A user's meter of book B327 that hangs on no connection point.
            WorkflowData.Execute("INSERT INTO MF32701 (FID, XMIN, YMIN, XMAX, YMAX) VALUES (3270101, 114.25, 30.5, 114.25, 30.5)");
            // The empty 接水点编号 keeps this meter off every connection point. Its 抄表号, B327-01,
            // begins with the queried book B327, as do those of the connection point and its two
            // users; the sub-meter's C327-01 does not.
            WorkflowData.Execute("INSERT INTO MA32701 (OID, 用户号, 户名, 抄表号, 装表位置, 接水点编号) VALUES (3270101, 'U327-1', N'张三327', 'B327-01', N'一楼', '')");
            // Connection point J327-1 of the book (a larger meter, G327-1) with a meter under it, and its two users.
            WorkflowData.Execute("INSERT INTO MF32702 (FID, XMIN, YMIN, XMAX, YMAX) VALUES (3270201, 114.5, 30.75, 114.5, 30.75)");
            // G327-1 has an empty 上一级用户号, so it heads the chain. G327-2 below names it as parent
            // and is the only meter under it.
            WorkflowData.Execute("INSERT INTO MA32702 (OID, 用户号, 上一级用户号, 户名, 抄表号, 装表位置, 接水点编号) VALUES (3270201, 'G327-1', '', N'接水点甲327', 'B327-02', N'路口', 'J327-1')");
            WorkflowData.Execute("INSERT INTO MF32702 (FID, XMIN, YMIN, XMAX, YMAX) VALUES (3270202, 114.625, 30.875, 114.625, 30.875)");
            WorkflowData.Execute("INSERT INTO MA32702 (OID, 用户号, 上一级用户号, 户名, 抄表号, 装表位置, 接水点编号) VALUES (3270202, 'G327-2', 'G327-1', N'考核表327', 'C327-01', N'小区', 'J327-2')");
            // Both users name J327-1 in 接水点编号, which gives that point a userCount of 2 and gives
            // QueryAux its two users.
            WorkflowData.Execute("INSERT INTO MA32703 (OID, 用户号, 户名, 抄表号, 装表位置, 接水点编号) VALUES (3270301, 'A327-1', N'李四327', 'B327-03', N'二楼', 'J327-1')");
            WorkflowData.Execute("INSERT INTO MA32703 (OID, 用户号, 户名, 抄表号, 装表位置, 接水点编号) VALUES (3270302, 'A327-2', N'王五327', 'B327-04', N'三楼', 'J327-1')");
        }

        [Test]
        public void MeterBookListsItsUsersAndConnectionPointsAndExportsThem()
        {
            JObject book = Get("Query?waterMeterGroupName=B327");
            Assert.That((bool)book["success"], Is.True, (string)book["msg"]);
            // Single asserts the book has exactly one direct user; the users of J327-1 are counted
            // on the point rather than listed here.
            JToken user = book["data"]["users"].Single();
            Assert.That((long)user["oid"], Is.EqualTo(3270101));
            // 114.25 is the XMIN and XMAX of FID 3270101, so x is read from the matching MF row.
            Assert.That((double)user["x"], Is.EqualTo(114.25));
            Assert.That(user["attributes"].Select(a => (string)a), Does.Contain("张三327"));
            JToken point = book["data"]["groups"].Single();
            Assert.That((string)point["foreignValue"], Is.EqualTo("J327-1"));
            Assert.That((int)point["userCount"], Is.EqualTo(2));

            JObject export = Get("Export?waterMeterGroupName=B327");
            Assert.That((bool)export["success"], Is.True, (string)export["msg"]);
            // The returned path is site-relative with a leading slash. Trimming the slash stops
            // Path.Combine from treating it as rooted and discarding Root.
            Assert.That(File.Exists(Path.Combine(Root, ((string)export["file"]).TrimStart('/'))), Is.True, (string)export["file"]);

            // %20 sends a single space, and this blank book name is refused with success false and
            // the fixed message.
            JObject refused = Get("Query?waterMeterGroupName=%20");
            Assert.That((bool)refused["success"], Is.False);
            Assert.That((string)refused["msg"], Is.EqualTo("传入的表册号无效。"));
        }

        [Test]
        public void ConnectionPointListsTheUsersOnIt()
        {
            JObject aux = Get("QueryAux?groupName=J327-1");
            Assert.That((bool)aux["success"], Is.True, (string)aux["msg"]);
            // EquivalentTo ignores order, because the order of the two users is not asserted. A
            // point with no users, J327-9, gives an empty list rather than a failure.
            Assert.That(aux["data"]["auxUsers"].Select(u => (long)u["oid"]), Is.EquivalentTo(new[] { 3270301L, 3270302L }));
            Assert.That(Get("QueryAux?groupName=J327-9")["data"]["auxUsers"], Is.Empty);
        }

        [Test]
        public void MeterIsFoundWithTheMetersUnderIt()
        {
            JObject meter = Get("QueryMeter?meterId=G327-1");
            Assert.That((bool)meter["success"], Is.True, (string)meter["msg"]);
            // Only G327-1 matches the ID, and its y of 30.75 is the YMIN of FID 3270201.
            JToken found = meter["data"]["meters"].Single();
            Assert.That((string)found["name"], Is.EqualTo("接水点甲327"));
            Assert.That((double)found["y"], Is.EqualTo(30.75));

            JObject under = Get("QuerySubMeter?meterId=G327-1");
            Assert.That((bool)under["success"], Is.True, (string)under["msg"]);
            // Only direct children are listed: G327-2 hangs under G327-1, and G327-2 itself has
            // none.
            Assert.That(under["data"]["meters"].Select(m => (string)m["id"]), Is.EqualTo(new[] { "G327-2" }));
            Assert.That(Get("QuerySubMeter?meterId=G327-2")["data"]["meters"], Is.Empty);

            // The paged form: its rows start with their number, before the meter's own columns.
            JObject page = Get("QuerySubMeter1?meterId=G327-1&pageIndex=1&pageSize=1");
            Assert.That((bool)page["success"], Is.True, (string)page["msg"]);
            JToken first = page["data"]["meters"].Single();
            // Joining id, x and oid into one string checks that the fields land under the right
            // names even though each row starts with its number.
            Assert.That((string)first["id"] + "|" + (double)first["x"] + "|" + (long)first["oid"], Is.EqualTo("G327-2|114.625|3270202"));
            // With one sub-meter and a page size of 1, page 2 lies past the end and comes back
            // empty.
            Assert.That(Get("QuerySubMeter1?meterId=G327-1&pageIndex=2&pageSize=1")["data"]["meters"], Is.Empty);
        }

        [Test]
        public void UsersAttributeDataInAnAreaArePagedAndExported()
        {
            // map.Name supplies mapServerName for every post in this block; the unknown-map call
            // below runs after the block ends.
            using (var map = new OldMapService("waternet"))
            {
                // Layer 2 (水表, sent as its number plus one) of the map waternet: M1 at (200,100), M2 at (400,0).
                Func<string, string, XElement> post = (area, export) => XElement.Parse(Site.Post(Svc + "ExportAuxDataSX", "mapServerName=" + map.Name +
                    "&layerID=3&geometryType=Envelope&geometry=" + area + "&paging=0,10&exportFlag=" + export + "&queryCondition=", "application/x-www-form-urlencoded"));
                // The reply's elements carry a namespace, so they are matched by local name. First
                // throws if the element is absent, which fails the test.
                Func<XElement, string, string> value = (reply, name) => reply.Descendants().First(e => e.Name.LocalName == name).Value;
                // The envelope from (150,50) to (250,150) encloses M1 at (200,100) and not M2 at
                // (400,0), so totalNum is 1.
                XElement found = post("150,50,250,150", "0");
                Assert.That(value(found, "isSuccess"), Is.EqualTo("true"), value(found, "errMsg"));
                Assert.That(value(found, "totalNum"), Is.EqualTo("1"));
                // Attributes come as key/value pairs, and selecting the values whose key is 编号
                // yields the numbers of the found meters.
                Assert.That(found.Descendants().Where(e => e.Name.LocalName == "KeyValueOfstringstring" && value(e, "Key") == "编号").Select(e => value(e, "Value")), Is.EqualTo(new[] { "M1" }));
                // The envelope from (0,-10) to (500,150) encloses both M1 at (200,100) and M2 at
                // (400,0), so totalNum is 2.
                Assert.That(value(post("0,-10,500,150", "0"), "totalNum"), Is.EqualTo("2"));

                XElement exported = post("0,-10,500,150", "1");
                // The export path may use backslashes, so they are turned into slashes and the
                // leading slash is trimmed before the path is combined with Root.
                Assert.That(File.Exists(Path.Combine(Root, value(exported, "filePath").Replace('\\', '/').TrimStart('/'))), Is.True, value(exported, "filePath"));
            }
            // The unknown map name nomap327 must appear in the reply's text alongside the fixed
            // wording.
            using (var response = Site.Send("POST", Svc + "ExportAuxDataSX", "mapServerName=nomap327&layerID=3&geometryType=&geometry=&paging=0,10&exportFlag=0&queryCondition=", "application/x-www-form-urlencoded"))
                Assert.That(Site.Read(response), Does.Contain("nomap327服务名无效"));
        }
    }
}
