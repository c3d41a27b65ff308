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
        private const string Service = "/rest/services/gpserver.svc/waternet";

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static JObject Error(string body)
        {
            return (JObject)JObject.Parse(body)["error"];
        }

        [SetUp]
        public void PutMap()
        {
            GisMaps.Put("waternet");
        }

        [Test]
        public void ClosingAValveCutsOffThePipesAndMetersBeyondItAndAFeatureThatIsNoValveIsRefused()
        {
            JArray search = JArray.Parse(Site.Get(Service + "/WaterCloseSearch?strValveInfo=" + Q("阀门:1")));
            Assert.That(search.Select(r => (string)r["civFeatureMetaTypeName"] + "=" + string.Join(";", r["resultList"].Select(l => (string)l["layerName"] + ":" + string.Join(",", l["objectIds"])))),
                Is.EqualTo(new[] { "关闭阀门=阀门:1", "受影响用户=水表:1,2", "受影响管段=给水管线:2,3,4,5" }));

            // Closing V2 cuts off only P4 and M2: the region is what they cover.
            JObject coverage = JObject.Parse(Site.Get(Service + "/WaterCloseCoverage?strValveInfo=" + Q("阀门:2")));
            Assert.That(coverage["dataList"].Select(d => (string)d["layerName"] + ":" + string.Join(",", d["dataOidList"])), Is.EqualTo(new[] { "给水管线:4", "水表:2" }));
            Assert.That(coverage["region"]["rings"][0].Select(p => (double)p[0]).Distinct(), Is.EquivalentTo(new[] { 300.0, 400.0 }));

            using (var response = Site.Send("GET", Service + "/WaterCloseSearch?strValveInfo=" + Q("水表:1")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("不是阀门：水表"));
            }
        }

        [Test]
        public void AVerticalSectionRunsAlongTheJoinedPipesWithItsDrawingAndAGapIsRefused()
        {
            JObject section = JObject.Parse(Site.Get(Service + "/VertSurfaceAnly?objectInfo=" + Q("0:1,2,3")));
            Assert.That(section["featureSets"].Select(s => (string)s["layerName"] + ":" + string.Join(",", s["features"].Select(f => (string)f["attributes"]["编号"]))),
                Is.EqualTo(new[] { "给水管线:P1,P2,P3", "水源:S1", "阀门:V1,V2" }));
            byte[] image = Site.GetBytes("/rest/services/gpserver.svc/GetAnlyResultImge?imgPath=" + Q((string)section["imgPath"]));
            Assert.That(image.Take(2), Is.EqualTo(new[] { (byte)'B', (byte)'M' }));

            // The drainage section takes the pipes from either end.
            JObject drain = JObject.Parse(Site.Post(Service + "/DrainVertSurfaceAnly", "objectInfo=" + Q("4:2,1"), "application/x-www-form-urlencoded"));
            Assert.That(drain["featureSets"][0]["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "D2", "D1" }));

            Assert.That((string)Error(Site.Get(Service + "/VertSurfaceAnly?objectInfo=" + Q("0:1,3")))["details"][1], Is.EqualTo("管段不连续：给水管线 3"));
        }

        [Test]
        public void PatrolPathsMarkThePipesNearThemAndTheAreasTotalTheirPatrolledLength()
        {
            // The patrols of 2031-05-03 (TRACESTR: time,x,y|...): one along P1 and P2; P5 is too small (管径 40) to count.
            WorkflowData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 3001");
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR, ERRORTYPE) VALUES (3001, '2031-05-03 09:00:00', '0900,20,2|0910,150,3|0920,200,60', 0)");
            WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA");
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST) VALUES (N'西段', @p0, 0, 1), (N'东段', @p1, 0, 1)",
                "{\"rings\":[[[-10,-10],[250,-10],[250,150],[-10,150],[-10,-10]]]}", "{\"rings\":[[[250,-10],[450,-10],[450,10],[250,10],[250,-10]]]}");

            Assert.That(Site.Get(Service + "/PatrolAnly?date=2031-05-03"), Does.Contain(DateTime.Now.ToString("yyyy-MM-dd")));
            Func<string, JObject> total = query => JObject.Parse(Site.Get(Service + "/TotalPatrolPipeLenByArea?" + query));
            JObject west = total("startDate=2031-05-01&endDate=2031-05-31&areaName=" + Q("西段"));
            // 西段 holds P1, P2, P3 (reaching in from 200 to 300) and P5, 0.4 km; P1 and P2 were patrolled.
            Assert.That((double)west["totalPipeLen"] + ":" + (double)west["donePipeLen"] + ":" + (double)west["coverRate"], Is.EqualTo("0.4:0.2:50"));
            Assert.That((double)total("startDate=2031-05-04&endDate=2031-05-31&areaName=" + Q("西段"))["donePipeLen"], Is.EqualTo(0));

            // The areas' names go on the pipes of this month's results.
            JObject named = JObject.Parse(Site.Get(Service + "/UpdatePatrolRegInfo"));
            Assert.That((string)named["西段"] + "," + (string)named["东段"], Is.EqualTo("4,2"));

            using (var response = Site.Send("GET", Service + "/TotalPatrolPipeLenByArea?startDate=2031-05-01&endDate=2031-05-31&areaName=" + Q("北段")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("巡检分区不存在：北段"));
            }
        }
    }
}
