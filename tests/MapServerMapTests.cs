using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 059_CityServerMapServer's map service jobs (rest/services/mapserver.svc) on the map service
    /// mapdrawing (ConfCenter/default/MapServers/mapdrawing.civs, its document tests/GisMaps/mapdrawing.json,
    /// 400 x 400 map units): valves V1 (100,100, 口径 100) and V2 (300,300, 口径 300) in layer 0 阀门
    /// (with a legend icon and the annotation field 编号), pipes P1 (y 50, PE, 口径 200) and P2 (y 350,
    /// 球墨铸铁, 口径 300) in layer 1 管线, area 东片 (200..380 square) in layer 2 片区; tiles of 256
    /// pixels from the origin 0,400 at 2 (level 0) and 1 (level 1) map units a pixel.
    /// </summary>
    [TestFixture]
    public class MapServerMapTests
    {
        private const string Map = "/rest/services/mapserver.svc/mapdrawing";

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [SetUp]
        public void FreshMap()
        {
            GisMaps.Put("mapdrawing");
        }

        private static Bitmap Image(string path)
        {
            return new Bitmap(new MemoryStream(Site.GetBytes(path)));
        }

        /// <summary>The pixel at a map point of a 400 x 400 image of the whole map.</summary>
        private static Color At(Bitmap image, int x, int y)
        {
            return image.GetPixel(x, 400 - y);
        }

        private static HttpStatusCode Status(string path)
        {
            try
            {
                using (var response = Site.Send("GET", path))
                    return response.StatusCode;
            }
            catch (WebException e) when (e.Response is HttpWebResponse failed)
            {
                return failed.StatusCode;
            }
        }

        [Test]
        public void TheMapInfoListsTheLayersTheLegendTheIconedOnesAndALayersDetailsItsFields()
        {
            JObject info = JObject.Parse(Site.Get(Map + "?f=json"));
            Assert.That(info["layers"].Select(l => (string)l["name"]), Is.EqualTo(new[] { "阀门", "管线", "片区" }));
            Assert.That((double)info["tileInfo"]["lods"][1]["resolution"], Is.EqualTo(1));
            string script = Site.Get(Map + "?f=json&callback=show");
            Assert.That(script, Does.StartWith("show({").And.EndWith("})"));

            // The annotation's map info: the layers the GIS server keeps annotation for.
            Assert.That(JObject.Parse(Site.Get(Map + "?f=json&annotation=1"))["layers"].Select(l => (string)l["name"]), Is.EqualTo(new[] { "阀门" }));
            Assert.That(JArray.Parse(Site.Get(Map + "/GetDynamicAnnotationList?f=json")).Select(l => (int)l["id"]), Is.EqualTo(new[] { 0 }));

            JObject legend = JObject.Parse(Site.Get(Map + "/Legend?f=json"));
            Assert.That(legend["layers"].Select(l => (string)l["layerName"]), Is.EqualTo(new[] { "阀门" }));
            Assert.That((string)legend["layers"][0]["legend"][0]["imageData"], Does.StartWith("iVBORw0KGgo"));

            JObject pipes = JObject.Parse(Site.Get(Map + "/1?f=json"));
            Assert.That(pipes["fields"].Select(fd => (string)fd["name"]), Is.EqualTo(new[] { "OID", "ElemID", "编号", "管材", "口径" }));
            Assert.That(Status(Map + "/7?f=json"), Is.EqualTo(HttpStatusCode.NotFound));
        }

        [Test]
        public void AnExportDrawsTheShownLayersFeaturesTheirConditionsSelectAndABoxOutOfOrderIsRefused()
        {
            using (Bitmap all = Image(Map + "/export?f=image&bbox=0,0,400,400&size=400,400&format=png&transparent=true"))
            {
                Assert.That(all.Width + "x" + all.Height, Is.EqualTo("400x400"));
                Assert.That(At(all, 100, 100).ToArgb(), Is.EqualTo(Color.Red.ToArgb()), "valve V1");
                Assert.That(At(all, 200, 50).ToArgb(), Is.EqualTo(Color.Blue.ToArgb()), "pipe P1");
                Assert.That(At(all, 200, 250).ToArgb(), Is.EqualTo(Color.FromArgb(0, 160, 0).ToArgb()), "area 东片's outline");
                Assert.That(At(all, 100, 250).A, Is.EqualTo(0), "nothing there: transparent");
            }
            // Only the pipes, and of them those under 250.
            using (Bitmap pe = Image(Map + "/export?f=image&bbox=0,0,400,400&size=400,400&format=png&layers=show:1&layerDefs=" + Q("1:口径<250")))
            {
                Assert.That(At(pe, 200, 50).ToArgb(), Is.EqualTo(Color.Blue.ToArgb()));
                Assert.That(At(pe, 200, 350).A, Is.EqualTo(0), "P2 is of 300");
                Assert.That(At(pe, 100, 100).A, Is.EqualTo(0), "the valves are hidden");
            }
            // The annotation of the valves: a bar where each one's label stands.
            using (Bitmap labels = Image(Map + "/exportDynamicAnnotation?f=image&bbox=0,0,400,400&size=400,400&format=png&layers=show:0"))
            {
                Assert.That(At(labels, 104, 100).ToArgb(), Is.EqualTo(Color.Black.ToArgb()));
                Assert.That(At(labels, 200, 50).A, Is.EqualTo(0));
            }
            Assert.That(Status(Map + "/export?f=image&bbox=400,0,0,400&size=400,400&format=png"), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ATileIsTheMapDrawnInItsBoxOfTheTileSchemeAndOneOfALevelOutOfItIsBlank()
        {
            using (Bitmap tile = Image(Map + "/tile/0/0/0"))
            {
                Assert.That(tile.Width, Is.EqualTo(256));
                // Level 0: 2 map units a pixel from 0,400, so V1 (100,100) is at pixel 50,150.
                Assert.That(tile.GetPixel(50, 150).ToArgb(), Is.EqualTo(Color.Red.ToArgb()));
            }
            using (Bitmap tile = Image(Map + "/tile/1/1/1"))
                // Level 1, tile 1,1: map 256..512 x, 144..-112 y; V2 (300,300) is out of it, V1 is not either; P1 at y 50 is row 94.
                Assert.That(tile.GetPixel(44, 94).ToArgb(), Is.EqualTo(Color.Blue.ToArgb()));
            using (Bitmap blank = Image(Map + "/tile/9/0/0"))
                Assert.That(blank.Width, Is.EqualTo(1));
        }

        [Test]
        public void IdentifyFindsTheFeatureAtThePointWithinTheToleranceAndNothingElsewhere()
        {
            string at = Map + "/identify?f=json&geometryType=esriGeometryPoint&tolerance=5&mapExtent=0,0,400,400&imageDisplay=400,400,96&layers=all&geometry=";
            JObject hit = JObject.Parse(Site.Get(at + Q("{\"x\":103,\"y\":98}")));
            Assert.That(hit["results"].Select(r => (string)r["layerName"] + ":" + (string)r["attributes"]["编号"]), Is.EqualTo(new[] { "阀门:V1" }));
            Assert.That((double)hit["results"][0]["geometry"]["x"], Is.EqualTo(100));
            Assert.That(JObject.Parse(Site.Get(at + "150,150"))["results"].Count(), Is.EqualTo(0));
            // Only the pipes asked: the valve is not found.
            Assert.That(JObject.Parse(Site.Get(at.Replace("layers=all", "layers=all:1") + "100,100"))["results"].Count(), Is.EqualTo(0));
            Assert.That(Status(at + "abc"), Is.EqualTo(HttpStatusCode.BadRequest));
            Assert.That((string)JObject.Parse(Site.Get(Map + "/identify2?x=300&y=50"))["attributes"]["编号"], Is.EqualTo("P1"));
        }

        /// <summary>A condition as the clients send it past the services' parameter check (which refuses quotes): encryption=1, Base64 of its URL encoding.</summary>
        private static string Where(string condition)
        {
            return "&encryption=1&where=" + Q(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Uri.EscapeDataString(condition))));
        }

        [Test]
        public void AQuerySelectsByConditionAreaAndIdsAndRefusesAnUnknownField()
        {
            JObject pe = JObject.Parse(Site.Get(Map + "/1/query?f=json&outFields=*" + Where("管材='PE'")));
            Assert.That(pe["features"].Select(f => (string)f["attributes"]["编号"] + ":" + (double)f["attributes"]["口径"]), Is.EqualTo(new[] { "P1:200" }));
            Assert.That(pe["features"][0]["geometry"]["paths"][0][1][0].Value<double>(), Is.EqualTo(350));

            string box = Q("{\"xmin\":250,\"ymin\":250,\"xmax\":400,\"ymax\":400}");
            JObject inBox = JObject.Parse(Site.Get(Map + "/0/query?f=json&outFields=编号&geometryType=esriGeometryEnvelope&geometry=" + box));
            Assert.That(inBox["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "V2" }));
            JObject ids = JObject.Parse(Site.Get(Map + "/0/query?f=json&returnIdsOnly=true&where=" + Q("口径>50")));
            Assert.That(ids["objectIds"].Select(i => (long)i), Is.EqualTo(new[] { 1L, 2L }));
            JObject byId = JObject.Parse(Site.Get(Map + "/1/query?f=json&outFields=编号&objectIds=2"));
            Assert.That(byId["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P2" }));
            // All of them from the layer's class table in the GIS database, a page at a time.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9411");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9411, N'管线')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9411");
            WorkflowData.Execute("CREATE TABLE MA9411 (OID int, 编号 nvarchar(20), 管材 nvarchar(20), 口径 float, xyPoints2 nvarchar(200))");
            WorkflowData.Execute("INSERT INTO MA9411 VALUES (1, 'P1', 'PE', 200, '50,50,350,50'), (2, 'P2', N'球墨铸铁', 300, '50,350,350,350'), (3, 'P3', 'PE', 100, '0,0,1,1')");
            JObject page = JObject.Parse(Site.Get(Map + "/1/queryAll?f=json&outFields=编号&pageIndex=2&pageSize=1" + Where("管材='PE'")));
            Assert.That(page["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P3" }));
            Assert.That(page["features"][0]["geometry"]["paths"][0][1][1].Value<double>(), Is.EqualTo(1));

            JArray layers = JArray.Parse(Site.Get(Map + "/mutiLayerQuery?layerIds=0,1&outFields=编号&where=" + Q("口径=300")));
            Assert.That(layers.Select(l => (string)l["layerName"] + ":" + string.Join(",", l["features"].Select(f => (string)f["attributes"]["编号"]))), Is.EqualTo(new[] { "阀门:V2", "管线:P2" }));

            // A condition on a field the layer lacks: the GIS server refuses it and the query answers nothing.
            Assert.That(Site.Get(Map + "/1/query?f=json&outFields=*&where=" + Q("埋深>1")), Is.Empty);
        }

        [Test]
        public void StatisticsGroupAndSumInTheAreaFieldLimitsAndCollectionsCountTheDevicesAndAnUnknownFieldIsRefused()
        {
            string all = "&geometryType=civGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":400}");
            JObject sums = JObject.Parse(Site.Get(Map + "/1/simpleStatistics?statisticField=口径&statisticType=sum&groupField=管材" + all));
            Assert.That(sums["features"].Select(f => (string)f["attributes"]["管材"] + ":" + (string)f["attributes"]["口径_求和"]), Is.EquivalentTo(new[] { "PE:200", "球墨铸铁:300" }));
            string south = "&geometryType=civGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":100}");
            JObject count = JObject.Parse(Site.Get(Map + "/1/simpleStatistics?statisticField=口径&statisticType=count&groupField=管材" + south));
            Assert.That(count["features"].Select(f => (string)f["attributes"]["管材"] + ":" + (string)f["attributes"]["口径_计数"]), Is.EqualTo(new[] { "PE:1" }));
            Assert.That(Status(Map + "/1/simpleStatistics?statisticField=口径&statisticType=sum&groupField=埋深" + all), Is.Not.EqualTo(HttpStatusCode.OK));

            JObject limits = JObject.Parse(Site.Get(Map + "/0/GetFieldLimit?fields=口径" + all));
            Assert.That((string)limits["data"][0]["maxValue"] + "," + (string)limits["data"][0]["minValue"] + "," + (string)limits["data"][0]["sumValue"], Is.EqualTo("300,100,400"));
            Assert.That(limits["data"][0]["existingValues"].Select(v => (string)v), Is.EqualTo(new[] { "100", "300" }));

            // The lines' length and the other devices' count, of the features that reach into the area.
            JObject pipes = JObject.Parse(Site.Get(Map + "/1/equipmentCollect?x=1" + south));
            Assert.That(pipes["features"].Select(f => (string)f["attributes"]["图层名称"] + ":" + (string)f["attributes"]["统计结果"]), Is.EqualTo(new[] { "管线:300" }));
            string west = Q("{\"rings\":[[[0,0],[200,0],[200,200],[0,200],[0,0]]]}");
            JObject devices = JObject.Parse(Site.Get(Map + "/DevCollect?layerIds=0,1&geometry=" + west));
            Assert.That(devices["features"].Select(f => (string)f["attributes"]["图层名称"] + ":" + (string)f["attributes"]["统计结果"]), Is.EqualTo(new[] { "阀门:1", "管线:300" }));
        }
    }
}
