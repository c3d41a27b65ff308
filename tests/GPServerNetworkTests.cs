/*
 * Drives the pipe network analyses of the waternet map service over HTTP and checks their JSON
 * answers against the fixed geometry of that map. Every test starts from the map that SetUp lays
 * down with GisMaps.Put. Some tests then rewrite waternet.json through AddFeatures, or seed the
 * workflow database's patrol tables, before calling the service. Parameters are escaped by Q, and
 * answers are flattened into short layer:ids strings so a whole result compares in order. Each
 * test ends with a request the service must refuse, checked as status 500 with the expected
 * message in the body.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 030_CityServer's analyses on the pipe network of the map service waternet (tests/GisMaps/waternet.json): the
    /// source S1 at (0,0) feeds the pipes P1 (to valve V1 at 100,0), P2, P3 (to valve V2 at 300,0) and P4 (to meter
    /// M2 at 400,0) along the x axis, and P5 from (200,0) up to meter M1; apart from them the drainage pipes D1, D2.
    /// </summary>
    [TestFixture]
    public class GPServerNetworkTests
    {
        /// <summary>
        /// Relative path of the waternet map under the GP service; each request appends an
        /// operation name and its query, while the image downloads go to the service root instead.
        /// </summary>
        private const string Service = "/rest/services/gpserver.svc/waternet";

        /// <summary>
        /// Percent-encodes a value with Uri.EscapeDataString so the Chinese layer names, braces,
        /// commas, colons and quotes in the parameters survive in a query string or form body.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Takes the error object out of a JSON failure body; callers read its details array, whose
        /// second entry carries the message. A body without an error member yields null, and
        /// indexing that result then throws.
        /// </summary>
        private static JObject Error(string body)
        {
            return (JObject)JObject.Parse(body)["error"];
        }

        [SetUp]
        public void PutMap()
        {
            // Runs before every test, so each one starts from the waternet map as Put places it,
            // whatever an earlier test wrote into the document.
            GisMaps.Put("waternet");
        }

        [Test]
        public void ClosingAValveCutsOffThePipesAndMetersBeyondItAndAFeatureThatIsNoValveIsRefused()
        {
            // Closing V1 (阀门:1) cuts off everything beyond it: P2 to P4 along the axis, the branch
            // P5 and both meters. Each group is flattened to type=layer:ids, with layers joined by
            // semicolons, so one array compares the whole answer in order.
            JArray search = JArray.Parse(Site.Get(Service + "/WaterCloseSearch?strValveInfo=" + Q("阀门:1")));
            Assert.That(search.Select(r => (string)r["civFeatureMetaTypeName"] + "=" + string.Join(";", r["resultList"].Select(l => (string)l["layerName"] + ":" + string.Join(",", l["objectIds"])))),
                Is.EqualTo(new[] { "关闭阀门=阀门:1", "受影响用户=水表:1,2", "受影响管段=给水管线:2,3,4,5" }));

            // Closing V2 cuts off only P4 and M2: the region is what they cover.
            JObject coverage = JObject.Parse(Site.Get(Service + "/WaterCloseCoverage?strValveInfo=" + Q("阀门:2")));
            // The data list names the cut-off features per layer, pipes first and then meters.
            Assert.That(coverage["dataList"].Select(d => (string)d["layerName"] + ":" + string.Join(",", d["dataOidList"])), Is.EqualTo(new[] { "给水管线:4", "水表:2" }));
            // Only the distinct x values of the region's first ring are checked: P4 runs from V2
            // at x 300 to M2 at x 400, so those are the only two, whatever the ring's y extent or
            // point order.
            Assert.That(coverage["region"]["rings"][0].Select(p => (double)p[0]).Distinct(), Is.EquivalentTo(new[] { 300.0, 400.0 }));

            // A meter is not a valve, so the search is answered with status 500; the failing
            // response is read through Send and disposed by the using block.
            using (var response = Site.Send("GET", Service + "/WaterCloseSearch?strValveInfo=" + Q("水表:1")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("不是阀门：水表"));
            }
        }

        [Test]
        public void AVerticalSectionRunsAlongTheJoinedPipesWithItsDrawingAndAGapIsRefused()
        {
            // Pipes 1, 2 and 3 of layer 0 run end to end from (0,0) to (300,0), so the section
            // also gathers the point features on them: S1 at the start and V1, V2 at the joints.
            JObject section = JObject.Parse(Site.Get(Service + "/VertSurfaceAnly?objectInfo=" + Q("0:1,2,3")));
            Assert.That(section["featureSets"].Select(s => (string)s["layerName"] + ":" + string.Join(",", s["features"].Select(f => (string)f["attributes"]["编号"]))),
                Is.EqualTo(new[] { "给水管线:P1,P2,P3", "水源:S1", "阀门:V1,V2" }));
            // The answer names an image on the server by path; it is fetched from the service root
            // rather than the map, and only its first two bytes, the letters B and M, are
            // compared.
            byte[] image = Site.GetBytes("/rest/services/gpserver.svc/GetAnlyResultImge?imgPath=" + Q((string)section["imgPath"]));
            Assert.That(image.Take(2), Is.EqualTo(new[] { (byte)'B', (byte)'M' }));

            // The drainage section takes the pipes from either end.
            JObject drain = JObject.Parse(Site.Post(Service + "/DrainVertSurfaceAnly", "objectInfo=" + Q("4:2,1"), "application/x-www-form-urlencoded"));
            // D2 is given before D1 and the answer keeps that order, so the pipes need not be
            // listed from one particular end.
            Assert.That(drain["featureSets"][0]["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "D2", "D1" }));

            // P1 ends at x 100 and P3 begins at x 200, so without P2 the chain breaks; the message
            // in details[1] names pipe 3, the one that does not join.
            Assert.That((string)Error(Site.Get(Service + "/VertSurfaceAnly?objectInfo=" + Q("0:1,3")))["details"][1], Is.EqualTo("管段不连续：给水管线 3"));
        }

        [Test]
        public void PatrolPathsMarkThePipesNearThemAndTheAreasTotalTheirPatrolledLength()
        {
            // The patrols of 2031-05-03 (TRACESTR: time,x,y|...): one along P1 and P2; P5 is too small (管径 40) to count.
            WorkflowData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 3001");
            // One trace of three points: (20,2) and (150,3) lie a few units above P1 and P2, and
            // the last, (200,60), lies beside P5, whose small diameter keeps it out of the count.
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR, ERRORTYPE) VALUES (3001, '2031-05-03 09:00:00', '0900,20,2|0910,150,3|0920,200,60', 0)");
            // All patrol areas are cleared so only the two inserted here exist. 西段 spans x -10 to
            // 250 and y up to 150; 东段 spans x 250 to 450 in a narrow band around the axis.
            WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA");
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST) VALUES (N'西段', @p0, 0, 1), (N'东段', @p1, 0, 1)",
                "{\"rings\":[[[-10,-10],[250,-10],[250,150],[-10,150],[-10,-10]]]}", "{\"rings\":[[[250,-10],[450,-10],[450,10],[250,10],[250,-10]]]}");

            // The analysis answer is only checked to contain the current day in yyyy-MM-dd form,
            // so this line shows the run took place, not what it found.
            Assert.That(Site.Get(Service + "/PatrolAnly?date=2031-05-03"), Does.Contain(DateTime.Now.ToString("yyyy-MM-dd")));
            Func<string, JObject> total = query => JObject.Parse(Site.Get(Service + "/TotalPatrolPipeLenByArea?" + query));
            JObject west = total("startDate=2031-05-01&endDate=2031-05-31&areaName=" + Q("西段"));
            // 西段 holds P1, P2, P3 (reaching in from 200 to 300) and P5, 0.4 km; P1 and P2 were patrolled.
            Assert.That((double)west["totalPipeLen"] + ":" + (double)west["donePipeLen"] + ":" + (double)west["coverRate"], Is.EqualTo("0.4:0.2:50"));
            // A period that starts the day after the patrol leaves nothing done.
            Assert.That((double)total("startDate=2031-05-04&endDate=2031-05-31&areaName=" + Q("西段"))["donePipeLen"], Is.EqualTo(0));

            // The areas' names go on the pipes of this month's results.
            JObject named = JObject.Parse(Site.Get(Service + "/UpdatePatrolRegInfo"));
            // The answer maps each area name to a pipe count. 西段 holds P1, P2, P3 and P5. 东段, from
            // x 250, holds P3 again and P4, so a pipe crossing the border counts in both areas.
            Assert.That((string)named["西段"] + "," + (string)named["东段"], Is.EqualTo("4,2"));

            // An area name that CIV_PATROL_AREA does not hold is refused by name.
            using (var response = Site.Send("GET", Service + "/TotalPatrolPipeLenByArea?startDate=2031-05-01&endDate=2031-05-31&areaName=" + Q("北段")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("巡检分区不存在：北段"));
            }
        }

        [Test]
        public void TwoFeaturesAreConnectedByTheShortestWayThroughThePipesAndAnUnconnectedPairHasNone()
        {
            // The way runs from pipe P1 (layer 0, OID 1) to meter M2 (layer 2, OID 2) at (400,0).
            // The only way is along the axis through all four axis pipes, and the answer is
            // grouped per layer.
            JArray way = JArray.Parse(Site.Get(Service + "/ConnectionJudgeNew?layerId0=0&objectId0=1&layerId1=2&objectId1=2"));
            Assert.That(way.Select(s => (string)s["layerName"] + ":" + string.Join(",", s["features"].Select(f => (string)f["attributes"]["编号"]))), Is.EqualTo(new[] { "给水管线:P1,P2,P3,P4" }));
            // The 3D form lays the pipes end to end from the first.
            JObject path = JObject.Parse(Site.Post(Service + "/ConnectionJudge3D", "layerId0=0&objectId0=1&layerId1=0&objectId1=5", "application/x-www-form-urlencoded"));
            // Each path entry is one pipe's line, and its second point l[1] is where that pipe
            // ends: P1 at (100,0), P2 at (200,0) and P5 at (200,100).
            Assert.That(path["path"].Select(l => (double)l[1][0] + "," + (double)l[1][1]), Is.EqualTo(new[] { "100,0", "200,0", "200,100" }));
            // Picked at two points: P1 near (50,1) and P5 near (200,50).
            JObject picked = JObject.Parse(Site.Get(Service + "/connectionJudge?geometryType=civGeometryPoint&geometry1=" + Q("{\"x\":50,\"y\":1}") + "&geometry2=" + Q("{\"x\":201,\"y\":50}") + "&imageDisplay=100,100&mapExtent=0,0,100,100&tolerance=2"));
            // A 100-pixel display over a 100-unit extent makes a pixel equal a map unit. A
            // tolerance of 2 therefore reaches P1 from (50,1) and P5 from (201,50).
            Assert.That((bool)picked["isConnected"], Is.True);
            // The pipe joining the two picks is reported too: P2 links P1's end at x 100 to P5's
            // start at x 200.
            Assert.That(picked["objectIds"].Select(o => (string)o), Is.EqualTo(new[] { "1", "2", "5" }));
            // paths[0][0][0] is each returned pipe's first x coordinate, which is enough to tell
            // P1, P2 and P5 apart.
            Assert.That(picked["validProperty"].Select(p => (string)p["attributes"]["编号"] + "@" + p["geometry"]["paths"][0][0][0]), Is.EqualTo(new[] { "P1@0", "P2@100", "P5@200" }));

            // The drainage pipes are not joined to the water pipes.
            Assert.That(JArray.Parse(Site.Get(Service + "/ConnectionJudgeNew?layerId0=0&objectId0=1&layerId1=4&objectId1=1")), Is.Empty);
            // For an unconnected pair the 3D form answers with an strErr message rather than an
            // empty list.
            Assert.That((string)JObject.Parse(Site.Get(Service + "/ConnectionJudge3D?layerId0=0&objectId0=1&layerId1=4&objectId1=1"))["strErr"], Is.EqualTo("两点不连通!"));
        }

        [Test]
        public void ACrossSectionFindsThePipesTheLineCutsWithItsDrawingAndALineCuttingNoneIsRefused()
        {
            // The line up from (250,-10) to (250,150) cuts P3 alone.
            JObject section = JObject.Parse(Site.Get(Service + "/ProfileMapAnly?point0=" + Q("{\"x\":250,\"y\":-10}") + "&point1=" + Q("{\"x\":250,\"y\":150}")));
            // The section line at x 250 crosses only the axis between 200 and 300, where P3 lies;
            // P5 stands at x 200 and is missed.
            Assert.That(section["featureSets"].Select(s => (string)s["layerName"] + ":" + string.Join(",", s["features"].Select(f => (string)f["attributes"]["编号"]))), Is.EqualTo(new[] { "给水管线:P3" }));
            // The drawing is fetched from the service root like the vertical section's, checking
            // the same two leading bytes.
            Assert.That(Site.GetBytes("/rest/services/gpserver.svc/GetAnlyResultImge?imgPath=" + Q((string)section["imgPath"])).Take(2), Is.EqualTo(new[] { (byte)'B', (byte)'M' }));

            // The GP task form: by the pipes named, and by two points (the line from (150,50) to (350,-50) cuts P5, then P3).
            JObject task = JObject.Parse(Site.Get(Service + "/breakSurface?breaksurfacetype=2&geometryType=&geometry1=&geometry2=&objectIds=4,5&lineSFName=" + Q("给水管线")));
            // breaksurfacetype 2 takes the pipes by objectIds from the layer named in lineSFName
            // and leaves the geometry parameters empty; type 1 below does the reverse.
            JToken result = task["results"][0]["value"];
            Assert.That(result["pipeLines"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P4", "P5" }));
            // imageUrl is a relative tail appended to the breakSurface path of the map.
            Assert.That(Site.GetBytes(Service + "/breakSurface" + (string)result["imageUrl"]).Take(2), Is.EqualTo(new[] { (byte)'B', (byte)'M' }));
            JObject byPoints = JObject.Parse(Site.Get(Service + "/breakSurface?breaksurfacetype=1&geometryType=civGeometryPoint&geometry1=" + Q("{\"x\":150,\"y\":50}") + "&geometry2=" + Q("{\"x\":350,\"y\":-50}") + "&objectIds=&lineSFName="));
            // Worked: the line y = 50 - (x - 150) / 2 crosses P5 at x 200, y 25, and reaches the
            // axis (P3) at x 250. The pipes therefore come in order along the line from its first
            // point.
            Assert.That(byPoints["results"][0]["value"]["pipeLines"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P5", "P3" }));

            // The short diagonal from (50,50) to (60,60) lies clear of every pipe, so the error's
            // second detail carries the refusal.
            Assert.That((string)JObject.Parse(Site.Get(Service + "/ProfileMapAnly?point0=" + Q("{\"x\":50,\"y\":50}") + "&point1=" + Q("{\"x\":60,\"y\":60}")))["error"]["details"][1], Is.EqualTo("断面线没有切中管段"));
        }

        private static string[] Groups(JArray incident)
        {
            // Drops groups whose resultList is empty, so an incident's answer is compared only by
            // the groups it fills. Each remaining group becomes type=layer:ids, with layers joined
            // by semicolons.
            return incident.Where(g => g["resultList"].Any()).Select(g => (string)g["civFeatureMetaTypeName"] + "=" + string.Join(";", g["resultList"].Select(l => (string)l["layerName"] + ":" + string.Join(",", l["objectIds"])))).ToArray();
        }

        [Test]
        public void ABrokenPipeIsClosedOffByTheValvesAroundItAndAFailedValveIsPassed()
        {
            // Builds the request for a burst at (150, y). Extent and display are both 100 wide, so
            // the tolerance of 5 spans 5 map units. The query ends with an empty invalidateValves
            // so that a failed valve can be appended.
            Func<int, string> at = y => Service + "/IncidentOperNew?geometry=" + Q("{\"x\":150,\"y\":" + y + "}") + "&imageDisplay=100,100&mapExtent=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":100,\"ymax\":100}") +
                "&isexactAcc=false&tolerance=5&isOpenFlg=0&barrier=&layerIDs=&invalidateValves=";
            // (150,1) lies 1 unit above P2, between V1 at x 100 and V2 at x 300. Those two valves
            // shut it off together with P3 and the branch P5 that hangs between them.
            string near = at(1);
            Assert.That(Groups(JArray.Parse(Site.Get(near))), Is.EqualTo(new[] { "爆管发生点=给水管线:2", "需关断设备=阀门:1,2", "受影响用户=水表:1", "受影响管段=给水管线:2,3,5" }));
            // With V2 failed the water runs on past it to P4 and M2.
            Assert.That(Groups(JArray.Parse(Site.Get(near + Q("阀门:2")))), Is.EqualTo(new[] { "爆管发生点=给水管线:2", "需关断设备=阀门:1", "受影响用户=水表:1,2", "受影响管段=给水管线:2,3,4,5", "失效关断设备=阀门:2" }));
            // The pipe named: P1 between the source and V1.
            Assert.That(Groups(JArray.Parse(Site.Get(Service + "/IncidentOperNew_SH?layerID=0&ObjID=1&isexactAcc=false&tolerance=0&invalidateValves=&isOpenFlg=0"))),
                Is.EqualTo(new[] { "爆管发生点=给水管线:1", "需关断设备=阀门:1", "受影响管段=给水管线:1", "受影响水源=水源:1" }));

            // (150,50) is 50 units from P2 below and 50 from P5 beside it, far beyond the
            // tolerance, so no pipe is found.
            using (var response = Site.Send("GET", at(50)))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("爆管点附近没有管段"));
            }
        }

        [Test]
        public void AQuerysFeaturesAreExportedToAnExcelFileAndAConditionOnAnUnknownFieldIsRefused()
        {
            // The export query leaves everything but outFields and where empty; each call appends
            // its own escaped where clause.
            string query = Service + "/0/queryExport?geometryType=&geometry=&inSR=0&bufdistance=0&text=&spatialRel=&outSR=0&orderby=&outFields=" + Q("编号,管径") + "&where=";
            // Only P1, P2 and P3 have 管径 over 100; the answer names the exported file rather than
            // carrying it.
            string fileName = (string)JObject.Parse(Site.Get(query + Q("管径 > 100")))["fileName"];
            // The file is looked up by name anywhere under the web folder two levels above the map
            // folder. Single fails the test if none or several match, and the deletes in finally
            // keep earlier runs' files from piling up.
            string file = Directory.GetFiles(Path.Combine(GisMaps.Folder, "..", "..", "web"), fileName, SearchOption.AllDirectories).Single();
            try
            {
                byte[] xls = Site.GetBytes(Service + "/0/queryExport/" + fileName);
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new MemoryStream(xls)).GetSheetAt(0);
                // Row 0 holds the requested field names and each later row one feature's two
                // cells, in the answer's order.
                Assert.That(Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r).GetCell(0) + ":" + sheet.GetRow(r).GetCell(1)), Is.EqualTo(new[] { "编号:管径", "P1:300", "P2:200", "P3:200" }));
            }
            finally
            {
                File.Delete(file);
            }
            // By the features' ids.
            fileName = (string)JObject.Parse(Site.Post(Service + "/0/QueryExportbyObjectIDs", "objectIds=4,5&outField=" + Q("编号"), "application/x-www-form-urlencoded"))["fileName"];
            file = Directory.GetFiles(Path.Combine(GisMaps.Folder, "..", "..", "web"), fileName, SearchOption.AllDirectories).Single();
            try
            {
                // This export is read straight from disk instead of being downloaded.
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new MemoryStream(File.ReadAllBytes(file))).GetSheetAt(0);
                // Rows 1 to LastRowNum skip the header row.
                Assert.That(Enumerable.Range(1, sheet.LastRowNum).Select(r => sheet.GetRow(r).GetCell(0).ToString()), Is.EqualTo(new[] { "P4", "P5" }));
            }
            finally
            {
                File.Delete(file);
            }

            // A where clause on a field the layer lacks is refused by the field's name.
            using (var response = Site.Send("GET", query + Q("口径 > 100")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("查询条件中的字段不存在：口径"));
            }
        }

        /// <summary>Adds features to a layer of the map document waternet as the stand-in keeps it.</summary>
        private static void AddFeatures(int layer, params string[] features)
        {
            string path = Path.Combine(GisMaps.Folder, "waternet.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            foreach (string feature in features)
                ((JArray)map["layers"][layer]["features"]).Add(JObject.Parse(feature));
            // The whole document is written back, with the new features after the existing ones of
            // that layer.
            File.WriteAllText(path, map.ToString());
        }

        [Test]
        public void TheTopologyChecksFindLoosePointsAndLinesTooClosePointsAndOverlappingLinesAndStepThroughThePipes()
        {
            // V3 at (50,50) touches no pipe. P6 lies apart at y 200, and P7 lies on P1 from x 20
            // to 60 without sharing any end.
            AddFeatures(1, "{\"OID\":3,\"attributes\":{\"编号\":\"V3\"},\"geometry\":{\"x\":50,\"y\":50}}");
            AddFeatures(0, "{\"OID\":6,\"attributes\":{\"编号\":\"P6\"},\"geometry\":{\"paths\":[[[0,200],[50,200]]]}}",
                "{\"OID\":7,\"attributes\":{\"编号\":\"P7\"},\"geometry\":{\"paths\":[[[20,0],[60,0]]]}}");
            // The checks' GET forms are not operations of the contract: the form goes in the POST body.
            Func<string, string[]> check = query => JArray.Parse(Site.Post(Service + "/" + query.Split('?')[0], query.Split('?')[1], "application/x-www-form-urlencoded")).Select(i => (string)i).ToArray();
            // The first entry of each check's answer is a count and the rest are the findings: one
            // isolated valve, V3.
            Assert.That(check("CheckiIsolatedPnt?nlayerId=1&geometry="), Is.EqualTo(new[] { "1", "3" }));
            // There are two isolated lines, P6 and P7: P7 overlaps P1 yet meets no pipe end.
            Assert.That(check("CheckiIsolatedLine?nlayerId=0&geometry=" + Q("{\"xmin\":-10,\"ymin\":-10,\"xmax\":500,\"ymax\":500}")), Is.EqualTo(new[] { "2", "6", "7" }));
            // Valves and meters within 150 of each other: V1 and V3, V1 and M1, V2 and M1, V2 and M2; of one layer alone V1 and V3.
            Assert.That(check("OverlapCheck?LayerID=1,2&dTolerance=150&bCrossLayer=true&bExcludeNeighbour=false&bOnlyIsolated=false&nGeomType="), Is.EqualTo(new[] { "4", "1:1,1:3", "1:1,2:1", "1:2,2:1", "1:2,2:2" }));
            // Worked distances: V1 (100,0) to V3 (50,50) is 70.7, and V1 and V2 to M1 (200,100)
            // are 141.4 each. V2 to M2 is 100, while V3 to M1 is 158.1, over 150. Without crossing
            // layers only V1 and V3 remain, both in layer 1.
            Assert.That(check("OverlapCheck?LayerID=1,2&dTolerance=150&bCrossLayer=false&bExcludeNeighbour=false&bOnlyIsolated=false&nGeomType="), Is.EqualTo(new[] { "1", "1:1,1:3" }));
            // P7 runs along P1 within the 0.01 tolerance, so one overlapping pair is found.
            Assert.That(check("OverlapLineCheck?LayerID=0&dTolerance=0.01&bCrossLayer=false&nGeomType="), Is.EqualTo(new[] { "1", "0:1,0:7" }));

            // Two steps from P1: P2 to (200,0), then P3 and P5 (P7 lies on P1 but meets no end).
            JArray steps = JArray.Parse(Site.Post(Service + "/TopoDegreeCheck", "nLayerId=0&nOID=1&nLevel=2", "application/x-www-form-urlencoded"));
            // Level 1 reaches P2, whose far end is (200,0). Level 2 goes on to P3, ending at
            // (300,0), and to P5, ending at (200,100). Only the point entries are compared here;
            // the three polylines P2, P3 and P5 are counted next.
            Assert.That(steps.Where(s => (string)s["geometryType"] == "civGeometryPoint").Select(s => (int)s["nLevel"] + "@" + (double)s["geometry"]["x"] + "," + (double)s["geometry"]["y"]),
                Is.EqualTo(new[] { "1@200,0", "2@300,0", "2@200,100" }));
            Assert.That(steps.Count(s => (string)s["geometryType"] == "civGeometryPolyline"), Is.EqualTo(3));

            // OID 9 is not in the pipe layer, so the check is refused with the layer's name.
            using (var response = Site.Send("POST", Service + "/TopoDegreeCheck", "nLayerId=0&nOID=9&nLevel=2", "application/x-www-form-urlencoded"))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("图层给水管线中没有要素：9"));
            }
        }

        [Test]
        public void TheOverlappingLinesCheckAcrossLayersFindsALineOfOneNetworkOnAPipeOfTheOther()
        {
            // D3 on the drainage layer copies P7's line onto P1, so crossing layers the only pair
            // is layer 0 OID 1 with layer 4 OID 3.
            AddFeatures(4, "{\"OID\":3,\"attributes\":{\"编号\":\"D3\"},\"geometry\":{\"paths\":[[[20,0],[60,0]]]}}");
            string found = Site.Post(Service + "/OverlapLineCheck", "LayerID=0,4&dTolerance=0.01&bCrossLayer=true", "application/x-www-form-urlencoded");
            Assert.That(JArray.Parse(found).Select(i => (string)i), Is.EqualTo(new[] { "1", "0:1,4:3" }));
        }

        [Test]
        public void TheAttributeChecksFindRepeatedValuesAndJointsOfDifferentDiametersAndAFieldTheLayerLacksIsRefused()
        {
            // The checks' GET forms are not operations of the contract: the form goes in the POST body.
            Func<string, string, JArray> check = (operation, form) => JArray.Parse(Site.Post(Service + "/" + operation, form, "application/x-www-form-urlencoded"));
            // P2 and P3 share 管径 200, the only repeated value, so the answer gives the count 1 and
            // then value:OIDs.
            Assert.That(check("CheckRepeatValue", "nlayerId=0&strFieldName=" + Q("管径")).Select(i => (string)i), Is.EqualTo(new[] { "1", "200:2,3" }));
            // The tee at (200,0) joins P2, P3 (200) and P5 (40); the reducers at (100,0) and (300,0) are two pipes each.
            string diameters = "strCheckLayerID=0&bConsiderCorner=false&bFour=false&bEqualNo=false&geometry=&bThree=true&bBigSmall=";
            // With bBigSmall false only the tee counts: P2 and P3 at 200 meet P5 at 40 at (200,0).
            Assert.That(check("CheckPipeDiameter", diameters + "false").Select(i => (string)i), Is.EqualTo(new[] { "1", "200,0:2,3,5" }));
            // With bBigSmall true the two reducers at (100,0) and (300,0) are added to the tee,
            // making 3 findings; only that count is compared.
            Assert.That((string)check("CheckPipeDiameter", diameters + "true")[0], Is.EqualTo("3"));

            // A field the pipe layer lacks is refused with the layer's name and the field.
            using (var response = Site.Send("POST", Service + "/CheckRepeatValue", "nlayerId=0&strFieldName=" + Q("口径"), "application/x-www-form-urlencoded"))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("图层给水管线中没有字段：口径"));
            }
        }
    }
}
