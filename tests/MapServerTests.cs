/*
 * Drives the map service over HTTP against fixed data and checks its JSON answers. A one-time
 * setup rebuilds two GIS classes in the catalog: a pipe class 9401 with four rows and a valve
 * class 9402 with two. The statistics, totals and colour tests all read these rows. Tests that
 * need other classes insert and rebuild their own first. The service-area tests rewrite the map
 * sample before they run, so adds, updates and deletes made in one test do not reach another.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 059_CityServerMapServer at rest/services/mapserver.svc (CityServer.MapServer): the water
    /// service areas, kept as the GIS server's location lines ("state:name", tests/GisMaps/sample.json);
    /// the pipe network statistics on the GIS database's tables (the catalog MPDB_FCLS and each
    /// class's MA table, put in by the tests); the classes' model colours; the damage points.
    /// </summary>
    [TestFixture]
    public class MapServerTests
    {
        /// <summary>
        /// Path prefix without a trailing slash; each test appends a slash and the map name or
        /// operation.
        /// </summary>
        private const string Service = "/rest/services/mapserver.svc";

        /// <summary>
        /// Percent-escapes a query value so Chinese names, commas, brackets and JSON survive in the
        /// URL.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Runs once before all tests. Every step deletes or drops first, so a rerun on the same
        /// database starts from the same rows. In MA9401, the NULL 管材 of row 3 feeds the "-" group,
        /// and the NULL 竣工日期 of row 4 is the row the year totals leave out.
        /// </summary>
        [OneTimeSetUp]
        public void GisTables()
        {
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID IN (9401, 9402)");
            // 9401 carries a colour with an "|r,g,b" part and 9402 one without, which the colour
            // test relies on.
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name, 模型颜色) VALUES (9401, N'测试管段', N'管|255,0,0'), (9402, N'测试阀门', N'阀')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9401");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9402");
            WorkflowData.Execute("CREATE TABLE MA9401 (OID int, 管长 float, 管材 nvarchar(20), 口径 int, 竣工日期 datetime)");
            WorkflowData.Execute("CREATE TABLE MA9402 (OID int, 口径 int, 竣工日期 datetime)");
            WorkflowData.Execute("INSERT INTO MA9401 (OID, 管长, 管材, 口径, 竣工日期) VALUES (1, 100.25, 'PE', 80, '2015-06-01'), (2, 50.25, 'PE', 200, '2016-03-01'), (3, 20, NULL, 400, '2016-09-01'), (4, 5, N'球墨铸铁', 200, NULL)");
            // The valve sizes 100 and 300 join the pipe sizes in the band counts.
            WorkflowData.Execute("INSERT INTO MA9402 (OID, 口径, 竣工日期) VALUES (1, 100, '2016-01-01'), (2, 300, '2016-02-01')");
        }

        [Test]
        public void ServicePlacesAreTheLocationLinesWithAStateFilteredByIt()
        {
            // Rewrites the map sample so that service-area edits from earlier runs are gone.
            GisMaps.Put("sample");
            // An empty state asks for every area that has a state.
            JObject all = JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state="));
            Assert.That((bool)all["success"], Is.True);
            // ":城东区" names no state, so only ":城东区:东街" is a service area (state 城东区, name 东街).
            Assert.That(all["list"].Select(p => (string)p["State"] + ":" + p["Name"] + ":" + p["ID"]), Is.EqualTo(new[] { "城东区:东街:2" }));
            // The geometry comes back as a JSON string, so it is parsed a second time before its
            // rings are read.
            Assert.That(JObject.Parse((string)all["list"][0]["Geometry"])["rings"][0].Count(), Is.EqualTo(4));
            // A state with no areas gives an empty list, not a failure.
            Assert.That(JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state=" + Q("城西区")))["list"].Count(), Is.EqualTo(0));
        }

        [Test]
        public void AServicePlaceAddedIsListedUnderItsStateAsUpdatedUntilDeletedAndOneWithoutAStateIsRefused()
        {
            GisMaps.Put("sample");
            // A ring whose second vertex has x 700, which the check on the listed geometry reads
            // back.
            string ring = Q("{\"rings\":[[[600,600],[700,600],[700,700],[600,600]]]}");
            Assert.That((bool)JObject.Parse(Site.Get(Service + "/sample/AddServicePlace?serviceName=" + Q("西街") + "&state=" + Q("开通") + "&geometry=" + ring))["success"], Is.True);
            JArray opened = (JArray)JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state=" + Q("开通")))["list"];
            Assert.That(opened.Select(p => (string)p["Name"]), Is.EqualTo(new[] { "西街" }));
            Assert.That(JObject.Parse((string)opened[0]["Geometry"])["rings"][0][1][0].Value<double>(), Is.EqualTo(700));

            // The same add with an empty state is refused with the message 保存失败.
            JObject refused = JObject.Parse(Site.Get(Service + "/sample/AddServicePlace?serviceName=" + Q("北街") + "&state=&geometry=" + ring));
            Assert.That((string)refused["message"], Is.EqualTo("保存失败"));

            // An update replaces the area (a new one under the new state); one of an id not there changes nothing.
            Site.Get(Service + "/sample/UpdateServicePlace?id=" + (int)opened[0]["ID"] + "&serviceName=" + Q("西街") + "&state=" + Q("停用") + "&geometry=" + ring);
            Assert.That(JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state=" + Q("开通")))["list"].Count(), Is.EqualTo(0));
            JArray stopped = (JArray)JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state=" + Q("停用")))["list"];
            Assert.That(stopped.Select(p => (string)p["Name"]), Is.EqualTo(new[] { "西街" }));
            Site.Get(Service + "/sample/UpdateServicePlace?id=99&serviceName=" + Q("南街") + "&state=" + Q("停用") + "&geometry=" + ring);
            // Still one area under 停用, because the update of id 99 added nothing.
            Assert.That(JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state=" + Q("停用")))["list"].Count(), Is.EqualTo(1));

            Site.Get(Service + "/sample/DeleteServicePlace?id=" + (int)stopped[0]["ID"]);
            Assert.That(JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state=" + Q("停用")))["list"].Count(), Is.EqualTo(0));
            // With the added area deleted, only the sample's own 东街 remains in the full list.
            Assert.That(JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state="))["list"].Count(), Is.EqualTo(1));
        }

        [Test]
        public void AnUpdateOrDeleteOfAServicePlaceThatIsNotThereReportsFailure()
        {
            GisMaps.Put("sample");
            string ring = Q("{\"rings\":[[[600,600],[700,600],[700,700],[600,600]]]}");
            // Id 99 is not in sample, so both the update and the delete answer success false.
            Assert.That((bool)JObject.Parse(Site.Get(Service + "/sample/UpdateServicePlace?id=99&serviceName=" + Q("南街") + "&state=" + Q("停用") + "&geometry=" + ring))["success"], Is.False);
            Assert.That((bool)JObject.Parse(Site.Get(Service + "/sample/DeleteServicePlace?id=99"))["success"], Is.False);
        }

        [Test]
        public void StatisticsOfAnEmptyPipeClassOfLayersMissingAFieldAndOfLayersAskedInAnotherOrder()
        {
            // Uses its own classes 9404 and 9405 so the shared fixture rows stay as the other
            // tests expect them. MA9404 is left empty, and MA9405 has only an install date.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID IN (9404, 9405)");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9404, N'空测试管段'), (9405, N'测试水表')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9404");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9405");
            WorkflowData.Execute("CREATE TABLE MA9404 (OID int, 管长 float)");
            WorkflowData.Execute("CREATE TABLE MA9405 (OID int, 安装日期 datetime)");
            WorkflowData.Execute("INSERT INTO MA9405 (OID, 安装日期) VALUES (1, '2014-05-01'), (2, '2014-07-01')");

            // A pipe class with no rows totals 0.
            Assert.That((double)JObject.Parse(Site.Get(Service + "/StatisticsMngArea?areaName=&layerNames=" + Q("空测试管段")))["空测试管段"], Is.EqualTo(0));

            // 测试阀门 has no 管长, so only 测试管段's lengths are summed.
            JObject sums = JObject.Parse(Site.Get(Service + "/Statistics?gfld=" + Q("口径") + "&sfld=" + Q("管长") + "&stype=SUM&sections=&layerName=" + Q("测试管段,测试阀门")));
            // The sums come back without fractions: size 200 gets 50.25 + 5, shown as 55, and size
            // 80 gets 100.25, shown as 100. The keys are sorted here because their order is not
            // checked, and the response text serves as the failure message.
            Assert.That(sums["datas"].Children<JProperty>().Select(p => p.Name + "=" + p.Value).OrderBy(v => v), Is.EqualTo(new[] { "200=55", "400=20", "80=100" }), sums.ToString());

            // Each layer is counted by the date field given in its place in the request.
            JObject years = JObject.Parse(Site.Get(Service + "/StatAddAndScrap?layerNames=" + Q("测试水表,测试管段") + "&groupFields=" + Q("安装日期,竣工日期")));
            // 测试水表 is counted, so its two 2014 rows give 2. 测试管段 sums its lengths instead: 100.25
            // in 2015, and 50.25 + 20 in 2016, with the undated row dropped.
            Assert.That(years["测试水表"].Select(y => (string)y["year"] + "=" + (double)y["value"]), Is.EqualTo(new[] { "2014=2" }), years.ToString());
            Assert.That(years["测试管段"].Select(y => (string)y["year"] + "=" + (double)y["value"]), Is.EquivalentTo(new[] { "2015=100.25", "2016=70.25" }));
        }

        [Test]
        public void ClassTotalsSumPipeLengthsAndCountOtherClassesInTheOrderAsked()
        {
            // 无此类 has no catalog row, yet it still gets a key in the position it was asked.
            JObject totals = JObject.Parse(Site.Get(Service + "/StatisticsMngArea?areaName=&layerNames=" + Q("测试阀门,测试管段,无此类")));
            Assert.That(totals.Properties().Select(p => p.Name), Is.EqualTo(new[] { "测试阀门", "测试管段", "无此类" }));
            // 测试阀门 is counted (two rows), while 测试管段 sums 管长: 100.25 + 50.25 + 20 + 5 = 175.5.
            Assert.That((double)totals["测试阀门"], Is.EqualTo(2));
            Assert.That((double)totals["测试管段"], Is.EqualTo(175.5));
            Assert.That(totals["无此类"].Type, Is.EqualTo(JTokenType.Null));
        }

        [Test]
        public void StatisticsByBandOrGroupAndAnUnknownAggregateRefused()
        {
            // Each inner array is a band edge: [100] gives "<100", [100,300] gives "100~300" and
            // [300] gives ">=300". Counting 口径 over both classes, 80 falls below, 200, 200 and 100
            // fall in the middle (100 is included, 300 is not), and 400 and 300 fall above.
            JObject bands = JObject.Parse(Site.Get(Service + "/Statistics?gfld=" + Q("口径") + "&sfld=&stype=COUNT&sections=" + Q("[[100],[100,300],[300]]") + "&layerName=" + Q("测试管段,测试阀门")));
            Assert.That(bands["fields"].Select(f => (string)f), Is.EqualTo(new[] { "<100", "100~300", ">=300" }));
            Assert.That(bands["datas"].Children<JProperty>().Select(p => p.Name + "=" + p.Value), Is.EqualTo(new[] { "<100=1", "100~300=3", ">=300=2" }));

            // Grouping by 管材: PE sums 100.25 + 50.25, read as the int 150, and the NULL material
            // is grouped under "-" with 20.
            JObject groups = JObject.Parse(Site.Get(Service + "/Statistics?gfld=" + Q("管材") + "&sfld=" + Q("管长") + "&stype=SUM&sections=&layerName=" + Q("测试管段")));
            Assert.That((int)groups["datas"]["PE"], Is.EqualTo(150));
            Assert.That((int)groups["datas"]["-"], Is.EqualTo(20));
            Assert.That((int)groups["datas"]["球墨铸铁"], Is.EqualTo(5));

            // MEDIAN is not an aggregate the service accepts, so it answers success false with
            // code -1000.
            JObject refused = JObject.Parse(Site.Get(Service + "/Statistics?gfld=" + Q("管材") + "&sfld=&stype=MEDIAN&sections=&layerName=" + Q("测试管段")));
            Assert.That((bool)refused["success"], Is.False);
            Assert.That((string)refused["statusCode"] + (string)refused["errMsg"], Is.EqualTo("-1000统计类型无效"));
        }

        [Test]
        public void CompletionsAreTotalledByYearAndTheListsAreRequired()
        {
            // Both classes group by 竣工日期. The pipe lengths are summed per year, and the two
            // valves, both from 2016, are counted.
            JObject years = JObject.Parse(Site.Get(Service + "/StatAddAndScrap?layerNames=" + Q("测试管段,测试阀门") + "&groupFields=" + Q("竣工日期,竣工日期")));
            Assert.That(years["测试管段"].Select(y => (string)y["year"] + "=" + (double)y["value"]), Is.EquivalentTo(new[] { "2015=100.25", "2016=70.25" }));
            Assert.That(years["测试阀门"].Select(y => (string)y["year"] + "=" + (double)y["value"]), Is.EqualTo(new[] { "2016=2" }));

            // An empty groupFields is refused with -1000 and 参数不能为空.
            JObject refused = JObject.Parse(Site.Get(Service + "/StatAddAndScrap?layerNames=" + Q("测试管段") + "&groupFields="));
            Assert.That((string)refused["statusCode"] + (string)refused["errMsg"], Is.EqualTo("-1000参数不能为空"));
        }

        [Test]
        public void ModelColoursAreListedForTheClassesThatGiveOne()
        {
            // Each entry is a tuple serialised as Item1 to Item3: class id, name, and the colour
            // as hex, so 255,0,0 becomes #FF0000.
            JArray colours = JArray.Parse(Site.Get(Service + "/sample/Query3DFlowInfo"));
            // 测试阀门's colour "阀" has no "|r,g,b" part and is left out.
            Assert.That(colours.Select(c => (long)c["Item1"] + ":" + c["Item2"] + ":" + c["Item3"]), Is.EqualTo(new[] { "9401:测试管段:#FF0000" }));
        }

        [Test]
        public void DamagePointsAreListedAsStored()
        {
            // Emptying the table first makes the listing exactly the two inserted coordinate
            // strings, in insertion order.
            WorkflowData.Execute("DELETE FROM DamagePoint");
            WorkflowData.Execute("INSERT INTO DamagePoint (损坏位置) VALUES (N'100,200'), (N'300,400')");
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/queryDamagePointCoordinate?area=")).Select(p => (string)p), Is.EqualTo(new[] { "100,200", "300,400" }));
        }
   
        [Test]
        public void FieldValuesOfALayerAreTheDistinctOnesMeetingTheConditionAndAnOddFieldNameIsRefused()
        {
            // The layer 给水管线 of the map service pipenet is the GIS database's class 9403 (MA9403).
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9403");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9403, N'给水管线')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9403");
            WorkflowData.Execute("CREATE TABLE MA9403 (OID int, 管材 nvarchar(20), 口径 int)");
            // Rows 1 to 3 meet 口径 >= 100, giving PE twice and 球墨铸铁 once. PVC, at 50, appears only
            // in the list with no condition.
            WorkflowData.Execute("INSERT INTO MA9403 (OID, 管材, 口径) VALUES (1, 'PE', 100), (2, 'PE', 200), (3, N'球墨铸铁', 300), (4, 'PVC', 50)");

            // nFlag 1 marks success, and the distinct values are sorted here because their order
            // is not checked.
            JObject values = JObject.Parse(Site.Get(Service + "/pipenet/0/queryFieldValuesEX?fieldName=" + Q("管材") + "&condition=" + Q("口径 >= 100")));
            Assert.That((int)values["nFlag"], Is.EqualTo(1));
            Assert.That(values["fieldValues"].Select(v => (string)v).OrderBy(v => v), Is.EqualTo(new[] { "PE", "球墨铸铁" }));
            // With no condition all four rows count, giving three distinct materials.
            Assert.That(JObject.Parse(Site.Get(Service + "/pipenet/0/queryFieldValuesEX?fieldName=" + Q("管材") + "&condition="))["fieldValues"].Count(), Is.EqualTo(3));

            // A field name containing "-" is refused with nFlag 0 and an empty list rather than an
            // error status.
            JObject refused = JObject.Parse(Site.Get(Service + "/pipenet/0/queryFieldValuesEX?fieldName=" + Q("管材-口径") + "&condition="));
            Assert.That((int)refused["nFlag"], Is.EqualTo(0));
            Assert.That(refused["fieldValues"].Count(), Is.EqualTo(0));
        }
   
        [Test]
        public void CommonFieldsAreTheEditableOnesAllTheNetworksLayersOfTheTypeShareAndBothListsAreRequired()
        {
            // The network 给水管网 of the map service pipenet holds two line layers and a point layer.
            string query = Service + "/pipenet/QueryPipeNetToalFields?pipenetNames=" + Q("给水管网") + "&layerType=";
            // Without hasUNVisible, the two line layers share 编号 and 管材. With true, 备注 joins them,
            // and the point layer shares only 编号.
            Assert.That(JArray.Parse(Site.Get(query + "civGeometryPolyline&hasUNVisible=")).Select(f => (string)f), Is.EqualTo(new[] { "编号", "管材" }));
            Assert.That(JArray.Parse(Site.Get(query + "civGeometryPolyline&hasUNVisible=true")).Select(f => (string)f), Is.EqualTo(new[] { "编号", "管材", "备注" }));
            Assert.That(JArray.Parse(Site.Get(query + "civGeometryPoint&hasUNVisible=")).Select(f => (string)f), Is.EqualTo(new[] { "编号" }));
            // An empty layerType answers a plain-text message instead of JSON.
            Assert.That(Site.Get(query + "&hasUNVisible="), Is.EqualTo("pipenetNames和layerType为必传参数!"));
        }
    }
}
