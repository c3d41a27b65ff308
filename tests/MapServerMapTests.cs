/*
 * Exercises the map service's REST operations end to end against the test map mapdrawing, which is
 * rewritten before every test so that edits made by one test never reach the next. Requests go out
 * through Site and come back as JSON, text, bytes or images. Images are decoded into bitmaps and
 * checked pixel by pixel at known map points. Tests that need extra rows in the GIS or workflow
 * database create them through WorkflowData and, where a try/finally is used, remove them
 * afterwards. Status turns both success and HTTP error responses into a status code, so refusals
 * can be asserted without catching exceptions.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityServer.Lawer.CivCoorTrans.supportClasses;

namespace CityInterface.Tests
{
    /// <summary>
    /// 059_CityServerMapServer's map service jobs (rest/services/mapserver.svc) on the map service
    /// mapdrawing (ConfCenter/default/MapServers/mapdrawing.civs, its document tests/GisMaps/mapdrawing.json,
    /// 400 x 400 map units): valves V1 (100,100, 口径 100) and V2 (300,300, 口径 300, with media files) in layer 0 阀门
    /// (with a legend icon and the annotation field 编号), pipes P1 (y 50, PE, 口径 200, laid 2020-05-01) and P2 (y 350,
    /// 球墨铸铁, 口径 300, laid 2023-08-01: 铺设日期, in the GIS server's document only, as are their GUIDs g059-P1 and g059-P2) in layer 1 管线, area 东片 (200..380 square) in layer 2 片区, hydrants H1
    /// (250,120) and H2 (60,300) in layer 3 消火栓 (its Int32 field 巡检分区号 in the GIS server's document only) (valves, pipes and hydrants the network 给水); tiles of 256
    /// pixels from the origin 0,400 at 2 (level 0) and 1 (level 1) map units a pixel.
    /// </summary>
    [TestFixture]
    public class MapServerMapTests
    {
        /// <summary>
        /// Relative path of the map service under test; every request here is built by appending an
        /// operation and a query string to it.
        /// </summary>
        private const string Map = "/rest/services/mapserver.svc/mapdrawing";

        /// <summary>
        /// Percent-escapes a value for a query string, so CJK field names, quotes, braces and
        /// commas in JSON geometry survive as single parameter values.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [SetUp]
        public void FreshMap()
        {
            // Runs before each test and rewrites the map document, undoing writes such as the one
            // EditRegInfo makes to the hydrant layer.
            GisMaps.Put("mapdrawing");
        }

        private static Bitmap Image(string path)
        {
            // Fetches the response body as bytes and decodes it as an image; a body that is not an
            // image makes the Bitmap constructor throw.
            return new Bitmap(new MemoryStream(Site.GetBytes(path)));
        }

        /// <summary>The pixel at a map point of a 400 x 400 image of the whole map.</summary>
        private static Color At(Bitmap image, int x, int y)
        {
            // Image rows grow downwards while map y grows upwards, so the row is 400 - y; V1 at
            // (100,100) is pixel (100,300). Only valid for a 400 x 400 image of the 0..400 box,
            // and y = 0 gives row 400, which is outside the image.
            return image.GetPixel(x, 400 - y);
        }

        private static HttpStatusCode Status(string path)
        {
            // A successful response is disposed once its code is read; an error status reaches the
            // catch below as a WebException.
            try
            {
                using (var response = Site.Send("GET", path))
                    return response.StatusCode;
            }
            catch (WebException e) when (e.Response is HttpWebResponse failed)
            {
                // Only failures that carry an HTTP response are turned into a code; a WebException
                // without one, such as a refused connection, still propagates and fails the test.
                return failed.StatusCode;
            }
        }

        [Test]
        public void TheMapInfoListsTheLayersTheLegendTheIconedOnesAndALayersDetailsItsFields()
        {
            // f=json returns the service description: its layers in id order and the tile scheme.
            JObject info = JObject.Parse(Site.Get(Map + "?f=json"));
            Assert.That(info["layers"].Select(l => (string)l["name"]), Is.EqualTo(new[] { "阀门", "管线", "片区", "消火栓", "工地关键点" }));
            // Level 1 of the tile scheme is one map unit per pixel, which the tile test relies on.
            Assert.That((double)info["tileInfo"]["lods"][1]["resolution"], Is.EqualTo(1));
            // With a callback the same JSON comes back wrapped as a JSONP call to that function.
            string script = Site.Get(Map + "?f=json&callback=show");
            Assert.That(script, Does.StartWith("show({").And.EndWith("})"));

            // The annotation's map info: the layers the GIS server keeps annotation for.
            Assert.That(JObject.Parse(Site.Get(Map + "?f=json&annotation=1"))["layers"].Select(l => (string)l["name"]), Is.EqualTo(new[] { "阀门" }));
            // Layer ids with dynamic annotation; only layer 0, the valves, has the annotation
            // field.
            Assert.That(JArray.Parse(Site.Get(Map + "/GetDynamicAnnotationList?f=json")).Select(l => (int)l["id"]), Is.EqualTo(new[] { 0 }));

            JObject legend = JObject.Parse(Site.Get(Map + "/Legend?f=json"));
            Assert.That(legend["layers"].Select(l => (string)l["layerName"]), Is.EqualTo(new[] { "阀门" }));
            // The legend icon is sent as Base64 PNG data inline, so only its prefix is checked.
            Assert.That((string)legend["layers"][0]["legend"][0]["imageData"], Does.StartWith("iVBORw0KGgo"));

            JObject pipes = JObject.Parse(Site.Get(Map + "/1?f=json"));
            // Layer details list the fields in the document's order; the GIS-server-only fields of
            // the pipes are absent.
            Assert.That(pipes["fields"].Select(fd => (string)fd["name"]), Is.EqualTo(new[] { "OID", "ElemID", "编号", "管材", "口径" }));
            // The map has five layers, ids 0 to 4, so id 7 is an unknown layer and answers 404.
            Assert.That(Status(Map + "/7?f=json"), Is.EqualTo(HttpStatusCode.NotFound));
        }

        [Test]
        public void AnExportDrawsTheShownLayersFeaturesTheirConditionsSelectAndABoxOutOfOrderIsRefused()
        {
            // With transparent=true, pixels where nothing is drawn keep alpha 0, which the later
            // asserts use to mean empty.
            using (Bitmap all = Image(Map + "/export?f=image&bbox=0,0,400,400&size=400,400&format=png&transparent=true"))
            {
                Assert.That(all.Width + "x" + all.Height, Is.EqualTo("400x400"));
                Assert.That(At(all, 100, 100).ToArgb(), Is.EqualTo(Color.Red.ToArgb()), "valve V1");
                // P1 runs along y 50 from x 50 to 350, so map point (200,50) lies on it.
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
            // xmin 400 is greater than xmax 0, so the box is inverted and must be refused.
            Assert.That(Status(Map + "/export?f=image&bbox=400,0,0,400&size=400,400&format=png"), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void AnExportedPngEndsWithItsEndChunk()
        {
            // Reads the raw bytes rather than decoding them, so the check covers the exact end of
            // the PNG stream.
            byte[] png = Site.GetBytes(Map + "/export?f=image&bbox=0,0,400,400&size=400,400&format=png&transparent=true");
            // The IEND chunk: no data, its type and its CRC.
            Assert.That(png.Skip(png.Length - 12), Is.EqualTo(new byte[] { 0, 0, 0, 0, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 }));
        }

        [Test]
        public void ATileIsTheMapDrawnInItsBoxOfTheTileSchemeAndOneOfALevelOutOfItIsBlank()
        {
            // Tiles are addressed level/row/column and are 256 pixels square.
            using (Bitmap tile = Image(Map + "/tile/0/0/0"))
            {
                Assert.That(tile.Width, Is.EqualTo(256));
                // Level 0: 2 map units a pixel from 0,400, so V1 (100,100) is at pixel 50,150.
                Assert.That(tile.GetPixel(50, 150).ToArgb(), Is.EqualTo(Color.Red.ToArgb()));
            }
            // Level 1 is one unit per pixel, so column 1 spans x 256..512 and row 1 spans y 400 -
            // 256 = 144 down to -112; P1 at x 300, y 50 maps to pixel (300 - 256, 144 - 50) = (44,
            // 94).
            using (Bitmap tile = Image(Map + "/tile/1/1/1"))
                // Level 1, tile 1,1: map 256..512 x, 144..-112 y; V2 (300,300) is out of it, V1 is not either; P1 at y 50 is row 94.
                Assert.That(tile.GetPixel(44, 94).ToArgb(), Is.EqualTo(Color.Blue.ToArgb()));
            // Level 9 is outside the tile scheme's two levels; the answer is a 1-pixel blank image
            // rather than an error.
            using (Bitmap blank = Image(Map + "/tile/9/0/0"))
                Assert.That(blank.Width, Is.EqualTo(1));
        }

        [Test]
        public void IdentifyFindsTheFeatureAtThePointWithinTheToleranceAndNothingElsewhere()
        {
            // Display 400 pixels over 400 map units, so the tolerance of 5 pixels is 5 map units.
            // Test geometries are appended at the end of this string.
            string at = Map + "/identify?f=json&geometryType=esriGeometryPoint&tolerance=5&mapExtent=0,0,400,400&imageDisplay=400,400,96&layers=all&geometry=";
            // (103,98) is about 3.6 units from V1 at (100,100), inside the tolerance, and far from
            // every other feature.
            JObject hit = JObject.Parse(Site.Get(at + Q("{\"x\":103,\"y\":98}")));
            Assert.That(hit["results"].Select(r => (string)r["layerName"] + ":" + (string)r["attributes"]["编号"]), Is.EqualTo(new[] { "阀门:V1" }));
            // The result carries the feature's own geometry, not the clicked point.
            Assert.That((double)hit["results"][0]["geometry"]["x"], Is.EqualTo(100));
            // The geometry may also be given as plain x,y; (150,150) is more than 5 units from
            // every feature.
            Assert.That(JObject.Parse(Site.Get(at + "150,150"))["results"].Count(), Is.EqualTo(0));
            // Only the pipes asked: the valve is not found.
            Assert.That(JObject.Parse(Site.Get(at.Replace("layers=all", "layers=all:1") + "100,100"))["results"].Count(), Is.EqualTo(0));
            // A geometry that is neither JSON nor x,y is a bad request.
            Assert.That(Status(at + "abc"), Is.EqualTo(HttpStatusCode.BadRequest));
            // identify2 takes the point as x and y parameters; (300,50) lies on P1.
            Assert.That((string)JObject.Parse(Site.Get(Map + "/identify2?x=300&y=50"))["attributes"]["编号"], Is.EqualTo("P1"));
        }

        /// <summary>A condition as the clients send it past the services' parameter check (which refuses quotes): encryption=1, Base64 of its URL encoding.</summary>
        private static string Where(string condition)
        {
            // Steps: escape the condition as a URL value, take its UTF-8 bytes, Base64 them, then
            // escape again for the query string because Base64 output can contain +, / and =. For
            // 管材='PE' the quotes reach the server only inside the Base64 text.
            return "&encryption=1&where=" + Q(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Uri.EscapeDataString(condition))));
        }

        [Test]
        public void AQuerySelectsByConditionAreaAndIdsAndRefusesAnUnknownField()
        {
            // outFields=* returns all attributes; only P1 is PE.
            JObject pe = JObject.Parse(Site.Get(Map + "/1/query?f=json&outFields=*" + Where("管材='PE'")));
            Assert.That(pe["features"].Select(f => (string)f["attributes"]["编号"] + ":" + (double)f["attributes"]["口径"]), Is.EqualTo(new[] { "P1:200" }));
            // The second vertex of P1's first path has x 350, its end point.
            Assert.That(pe["features"][0]["geometry"]["paths"][0][1][0].Value<double>(), Is.EqualTo(350));

            string box = Q("{\"xmin\":250,\"ymin\":250,\"xmax\":400,\"ymax\":400}");
            // The envelope covers x and y 250..400, which contains V2 at (300,300) and not V1.
            JObject inBox = JObject.Parse(Site.Get(Map + "/0/query?f=json&outFields=编号&geometryType=esriGeometryEnvelope&geometry=" + box));
            Assert.That(inBox["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "V2" }));
            // This where is sent plain because it has no quotes; both valves, 口径 100 and 300,
            // exceed 50.
            JObject ids = JObject.Parse(Site.Get(Map + "/0/query?f=json&returnIdsOnly=true&where=" + Q("口径>50")));
            Assert.That(ids["objectIds"].Select(i => (long)i), Is.EqualTo(new[] { 1L, 2L }));
            // objectIds selects by object id; id 2 of the pipe layer is P2.
            JObject byId = JObject.Parse(Site.Get(Map + "/1/query?f=json&outFields=编号&objectIds=2"));
            Assert.That(byId["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P2" }));
            // All of them from the layer's class table in the GIS database, a page at a time.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9411");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9411, N'管线')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9411");
            WorkflowData.Execute("CREATE TABLE MA9411 (OID int, 编号 nvarchar(20), 管材 nvarchar(20), 口径 float, xyPoints2 nvarchar(200))");
            // P3 is a third PE pipe present only in the table, so its appearance proves the table
            // is read.
            WorkflowData.Execute("INSERT INTO MA9411 VALUES (1, 'P1', 'PE', 200, '50,50,350,50'), (2, 'P2', N'球墨铸铁', 300, '50,350,350,350'), (3, 'P3', 'PE', 100, '0,0,1,1')");
            // Two rows are PE, P1 then P3; with one row a page, page 2 gives P3, so pageIndex
            // counts from 1.
            JObject page = JObject.Parse(Site.Get(Map + "/1/queryAll?f=json&outFields=编号&pageIndex=2&pageSize=1" + Where("管材='PE'")));
            Assert.That(page["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P3" }));
            // P3's points 0,0,1,1 make its second vertex (1,1), so its y is 1.
            Assert.That(page["features"][0]["geometry"]["paths"][0][1][1].Value<double>(), Is.EqualTo(1));

            // One condition over several layers; the answer is an array with one entry per layer
            // in the order asked.
            JArray layers = JArray.Parse(Site.Get(Map + "/mutiLayerQuery?layerIds=0,1&outFields=编号&where=" + Q("口径=300")));
            Assert.That(layers.Select(l => (string)l["layerName"] + ":" + string.Join(",", l["features"].Select(f => (string)f["attributes"]["编号"]))), Is.EqualTo(new[] { "阀门:V2", "管线:P2" }));

            // A condition on a field the layer lacks: the GIS server refuses it and the query answers nothing.
            Assert.That(Site.Get(Map + "/1/query?f=json&outFields=*&where=" + Q("埋深>1")), Is.Empty);
        }

        [Test]
        public void StatisticsGroupAndSumInTheAreaFieldLimitsAndCollectionsCountTheDevicesAndAnUnknownFieldIsRefused()
        {
            // The box covers the whole map, so every pipe is counted.
            string all = "&geometryType=civGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":400}");
            JObject sums = JObject.Parse(Site.Get(Map + "/1/simpleStatistics?statisticField=口径&statisticType=sum&groupField=管材" + all));
            // Grouped by 管材, each group's result is named field + _求和: PE 200 from P1, 球墨铸铁 300
            // from P2. Group order is not checked.
            Assert.That(sums["features"].Select(f => (string)f["attributes"]["管材"] + ":" + (string)f["attributes"]["口径_求和"]), Is.EquivalentTo(new[] { "PE:200", "球墨铸铁:300" }));
            string south = "&geometryType=civGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":100}");
            // The southern box y 0..100 contains only P1 at y 50, so the PE count is 1 and there
            // is no 球墨铸铁 group.
            JObject count = JObject.Parse(Site.Get(Map + "/1/simpleStatistics?statisticField=口径&statisticType=count&groupField=管材" + south));
            Assert.That(count["features"].Select(f => (string)f["attributes"]["管材"] + ":" + (string)f["attributes"]["口径_计数"]), Is.EqualTo(new[] { "PE:1" }));
            // A group field the layer lacks must not return OK.
            Assert.That(Status(Map + "/1/simpleStatistics?statisticField=口径&statisticType=sum&groupField=埋深" + all), Is.Not.EqualTo(HttpStatusCode.OK));

            JObject limits = JObject.Parse(Site.Get(Map + "/0/GetFieldLimit?fields=口径" + all));
            // Valve calibres are 100 and 300, so max 300, min 100 and sum 400.
            Assert.That((string)limits["data"][0]["maxValue"] + "," + (string)limits["data"][0]["minValue"] + "," + (string)limits["data"][0]["sumValue"], Is.EqualTo("300,100,400"));
            // The distinct values found, in ascending order.
            Assert.That(limits["data"][0]["existingValues"].Select(v => (string)v), Is.EqualTo(new[] { "100", "300" }));

            // The lines' length and the other devices' count, of the features that reach into the area.
            JObject pipes = JObject.Parse(Site.Get(Map + "/1/equipmentCollect?x=1" + south));
            // Line layers report length: P1 runs from x 50 to 350, so 300, even though the south
            // box cuts nothing from it.
            Assert.That(pipes["features"].Select(f => (string)f["attributes"]["图层名称"] + ":" + (string)f["attributes"]["统计结果"]), Is.EqualTo(new[] { "管线:300" }));
            string west = Q("{\"rings\":[[[0,0],[200,0],[200,200],[0,200],[0,0]]]}");
            // A polygon geometry over x and y 0..200: V1 counts 1, and P1 crosses it, giving its
            // full length of 300.
            JObject devices = JObject.Parse(Site.Get(Map + "/DevCollect?layerIds=0,1&geometry=" + west));
            Assert.That(devices["features"].Select(f => (string)f["attributes"]["图层名称"] + ":" + (string)f["attributes"]["统计结果"]), Is.EqualTo(new[] { "阀门:1", "管线:300" }));
        }

        [Test]
        public void AnOfflineTaskIsTakenOutOnceThenDownloadedAndAnUnknownOneIsRefused()
        {
            // The task list that CreateOfflineTask and DownloadOfflineTask look up by name; its
            // Handler list is empty.
            File.WriteAllText(Path.Combine(GisMaps.Folder, "mapdrawing.tasks.json"), "[{\"CaseID\":1,\"TaskName\":\"offline059\",\"Handler\":[]}]");
            Func<string, string> success = path => (string)JObject.Parse(Site.Get(Map + path))["Success"];
            // Download only succeeds after the task has been taken out.
            Assert.That(success("/DownloadOfflineTask?taskName=offline059"), Is.Not.EqualTo("true"), "not out yet");
            Assert.That(success("/CreateOfflineTask?taskName=offline059"), Is.EqualTo("true"));
            // A task can be taken out only once.
            Assert.That(success("/CreateOfflineTask?taskName=offline059"), Is.Not.EqualTo("true"), "already out");
            Assert.That(success("/DownloadOfflineTask?taskName=offline059"), Is.EqualTo("true"));
            // A task name absent from the list is refused.
            Assert.That(success("/CreateOfflineTask?taskName=none059"), Is.Not.EqualTo("true"));
        }

        [Test]
        public void TheHydrantsInAnAreaComeFromTheHydrantLayerAndAMapWithoutOneIsRefused()
        {
            // The box x 0..200, y 200..400 holds H2 at (60,300); H1 at (250,120) is outside.
            string west = "&geometryType=esriGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":200,\"xmax\":200,\"ymax\":400}");
            JObject found = JObject.Parse(Site.Get(Map + "/queryHydrant?outFields=编号" + west));
            Assert.That(found["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "H2" }));
            Assert.That((double)found["features"][0]["geometry"]["x"], Is.EqualTo(60));
            string all = "&geometryType=esriGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":400}");
            JObject ids = JObject.Parse(Site.Get(Map + "/queryHydrant?returnIdsOnly=true" + all));
            Assert.That(ids["objectIds"].Select(i => (long)i), Is.EqualTo(new[] { 1L, 2L }));
            // The answer names the id of the hydrant layer it used, 3 in this map.
            Assert.That((int)ids["layerid"], Is.EqualTo(3));
            // The urban map has no hydrant layer, so the error code is set in the JSON body rather
            // than as a status.
            Assert.That((string)JObject.Parse(Site.Get("/rest/services/mapserver.svc/urban/queryHydrant?returnIdsOnly=true" + all))["error"]["code"], Is.EqualTo("1001"));
        }

        [Test]
        public void AOneFieldQueryFindsTheTextWithinTheFieldOrTheWholeValueAndAnUnknownFieldIsRefused()
        {
            // Without exmatch the text may match within the value: 铸铁 is inside P2's 球墨铸铁.
            JObject within = JObject.Parse(Site.Get(Map + "/1/queryBy1LikeCondition?fieldName=管材&text=" + Q("铸铁")));
            Assert.That(within["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P2" }));
            // With exmatch=true the whole value must equal the text, so V matches neither V1 nor
            // V2.
            Assert.That(JObject.Parse(Site.Get(Map + "/0/queryBy1LikeCondition?fieldName=编号&text=V&exmatch=true"))["features"].Count(), Is.EqualTo(0));
            Assert.That(JObject.Parse(Site.Get(Map + "/0/queryBy1LikeCondition?fieldName=编号&text=V2&exmatch=true"))["features"].Select(f => (double)f["attributes"]["口径"]), Is.EqualTo(new[] { 300.0 }));
            // An unknown field answers an empty body.
            Assert.That(Site.Get(Map + "/1/queryBy1LikeCondition?fieldName=埋深&text=1"), Is.Empty);
        }

        [Test]
        public void AnExportForABoxInGcj02OrBaiduLongitudeAndLatitudeDrawsTheMapThereAndABoxOfTooFewValuesIsRefused()
        {
            // The map service urban (see OgcServicesTests): its valve at 114.0985°E, 30.0035°N is in the middle of this box.
            GisMaps.Put("urban");
            // WGS84 corners of a box around the urban valve; the out variables receive each
            // converted corner.
            double w = 114.0945, s = 29.9999, e = 114.1025, n = 30.0071, x0, y0, x1, y1;
            // Looks for a red pixel in the 17 x 17 block at pixels 120..136, the centre of the
            // 256-pixel image, where the valve should land if the box is converted back correctly.
            Func<Bitmap, bool> valve = map => Enumerable.Range(120, 17).Any(x => Enumerable.Range(120, 17).Any(y => map.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()));
            string urban = "/rest/services/mapserver.svc/urban/";
            // The box is sent in GCJ-02 coordinates, so the service must convert it back to place
            // the valve in the centre.
            WGS84Convert.ToGCJ02(w, s, out x0, out y0);
            WGS84Convert.ToGCJ02(e, n, out x1, out y1);
            using (Bitmap map = Image(urban + "exportGCJ02?f=image&size=256,256&format=png&transparent=true&bbox=" + x0 + "," + y0 + "," + x1 + "," + y1))
                Assert.That(valve(map), Is.True);
            // Same box converted to BD-09 for the Baidu export.
            WGS84Convert.ToBaidu09(w, s, out x0, out y0);
            WGS84Convert.ToBaidu09(e, n, out x1, out y1);
            using (Bitmap map = Image(urban + "exportBaidu?f=image&size=256,256&format=png&transparent=true&bbox=" + x0 + "," + y0 + "," + x1 + "," + y1))
                Assert.That(valve(map), Is.True);
            // A bbox with two values instead of four must not return OK.
            Assert.That(Status(urban + "exportBaidu?f=image&size=256,256&format=png&bbox=114.09,29.99"), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ARouteIsSavedListedReplacedAndDeletedAndOneWithoutANameOrWithBadPointsIsRefused()
        {
            // Clears this map's saved routes so the list counts below start at zero.
            WorkflowData.Execute("DELETE FROM MAPSERVER_PATH WHERE MAPSERVERNAME = 'mapdrawing'");
            string lines = Q("[{\"type\":\"line\",\"pStart\":[0,0,10],\"pEnd\":[100,0,10],\"length\":100,\"pIndex\":0}]");
            string route = Map + "/SavePathOperate?pathname=" + Q("巡线059") + "&angleSpeed=1&leanAngle=30&height=20&heightlightPoint=" + Q("[{\"layerName\":\"阀门\",\"oid\":[1,2]}]") + "&lineInfo=" + lines;
            // First save with straight speed 5.
            Assert.That((bool)JObject.Parse(Site.Get(route + "&strightSpeed=5"))["success"], Is.True);
            // Same name saved again with speed 8: the save replaces the route rather than adding
            // one, as the single list entry below shows.
            Assert.That((bool)JObject.Parse(Site.Get(route + "&strightSpeed=8"))["success"], Is.True);
            JToken saved = JArray.Parse(Site.Get(Map + "/GetPathList")).Single();
            // The JSON parameters come back as JSON values: the line's end x is 100.
            Assert.That((string)saved["pathname"] + ":" + (string)saved["strightSpeed"] + ":" + (double)saved["lineInfo"][0]["pEnd"][0], Is.EqualTo("巡线059:8:100"));
            Assert.That(saved["heightlightPoint"][0]["oid"].Select(o => (double)o), Is.EqualTo(new[] { 1.0, 2.0 }));

            string roam = Map + "/RoamSavePathOperate?pathname=" + Q("漫游059") + "&Speed=3&model=car&sightDirection=front&height=2&distance=5&pointInfo=";
            // A roaming route is stored apart from flight routes and listed by RoamGetPathList.
            Assert.That((bool)JObject.Parse(Site.Get(roam + Q("[[0,0],[10,10]]")))["success"], Is.True);
            Assert.That(JArray.Parse(Site.Get(Map + "/RoamGetPathList")).Select(r => (string)r["pathname"] + ":" + (double)r["pointInfo"][1][0]), Is.EqualTo(new[] { "漫游059:10" }));
            Assert.That(JArray.Parse(Site.Get(Map + "/GetPathList")).Count, Is.EqualTo(1), "the roaming route is not a flight route");

            // An empty name is refused with success false, not with an error status.
            Assert.That((bool)JObject.Parse(Site.Get(Map + "/SavePathOperate?pathname=&strightSpeed=5"))["success"], Is.False);
            // A pointInfo that is not JSON is refused the same way.
            Assert.That((bool)JObject.Parse(Site.Get(roam + "abc"))["success"], Is.False);
            Assert.That((bool)JObject.Parse(Site.Get(Map + "/DeletePathOperate?pathname=" + Q("巡线059")))["success"], Is.True);
            // The route is already gone, so a second delete reports false.
            Assert.That((bool)JObject.Parse(Site.Get(Map + "/DeletePathOperate?pathname=" + Q("巡线059")))["success"], Is.False);
            Assert.That(JArray.Parse(Site.Get(Map + "/GetPathList")), Is.Empty);
            Assert.That((bool)JObject.Parse(Site.Get(Map + "/RoamDeletePathOperate?pathname=" + Q("漫游059")))["success"], Is.True);
        }

        [Test]
        public void AFeaturesAttachmentsAreItsMediaFilesAndOneItHasNotIsNotFound()
        {
            // Random.Next excludes its upper bound, so ids run 590000..599998; a random id keeps
            // this test's row from colliding with leftovers.
            string oid = new Random().Next(590000, 599999).ToString(), store = "attachment" + oid + ".txt";
            // The media folder under the test directory where STORENAME MediaFiles points.
            string media = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", "MediaFiles"));
            Directory.CreateDirectory(media);
            // Six CJK characters written as UTF-8 without BOM take 18 bytes, matching FILESIZE in
            // the row below.
            File.WriteAllText(Path.Combine(media, store), "阀门照片说明");
            WorkflowData.Execute("insert into CIV_MEDIAFILE(MAPSERVERNAME,LAYERID,DEVOID,CLASSNAME,FILENAME,UPLOADUSERNAME,DESCRIPT,FILESIZE,STORENAME,STOREFILENAME,UPLOADDATE) values('mapdrawing','0',@p0,'文档',N'说明.txt','张三','','18','MediaFiles',@p1,GETDATE())", oid, store);
            try
            {
                // The attachment is found by layer 0 and the feature id stored as DEVOID.
                JToken info = JObject.Parse(Site.Get(Map + "/0/" + oid + "/attachments?f=json"))["attachmentInfos"].Single();
                // The content type follows the .txt extension of the file name.
                Assert.That((string)info["name"] + ":" + (string)info["contentType"] + ":" + (int)info["size"], Is.EqualTo("说明.txt:text/plain:18"));
                // The attachment id leads to the stored file's content.
                Assert.That(Site.Get(Map + "/0/" + oid + "/attachments/" + (int)info["id"]), Is.EqualTo("阀门照片说明"));
                // The same id under layer 1 does not match the row's LAYERID, so it answers 404.
                Assert.That(Status(Map + "/1/" + oid + "/attachments/" + (int)info["id"]), Is.EqualTo(HttpStatusCode.NotFound), "another layer's feature");
            }
            finally
            {
                // Cleanup runs even after a failed assert, removing the row and the file.
                WorkflowData.Execute("delete from CIV_MEDIAFILE where MAPSERVERNAME = 'mapdrawing' and DEVOID = @p0", oid);
                File.Delete(Path.Combine(media, store));
            }
        }

        [Test]
        public void TheLayersPublicFieldsAreThoseAllHaveAndLayersTheServiceLacksHaveNone()
        {
            // The fields both layers have, in the first layer's order; the pipes' 管材 is not in the
            // valve layer, so it is left out.
            Assert.That(JArray.Parse(Site.Get(Map + "/QueryPublicFields?layerNames=" + Q("阀门,管线"))).Select(f => (string)f), Is.EqualTo(new[] { "OID", "ElemID", "编号", "口径" }));
            // When no field is common, here because neither layer exists, the answer is plain text
            // rather than JSON.
            Assert.That(Site.Get(Map + "/QueryPublicFields?layerNames=" + Q("水表,阀门井")), Is.EqualTo("未查询到公共字段!"));
        }

        [Test]
        public void APointLayersFeaturesInTheAreaComeWithTheirFieldsAndCoordinatesAndALineLayerIsRefused()
        {
            string west = "&geometryType=esriGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":200,\"ymax\":200}");
            // The layer is named, not numbered; the box x and y 0..200 holds V1 only.
            JObject valves = JObject.Parse(Site.Get(Map + "/QueryPointGeometrys?layerId=" + Q("阀门") + "&fields=编号" + west));
            Assert.That(valves["features"].Select(f => (string)f["attributes"]["编号"] + "@" + (double)f["geometry"]["x"] + "," + (double)f["geometry"]["y"]), Is.EqualTo(new[] { "V1@100,100" }));
            // A line layer is refused with 400.
            Assert.That(Status(Map + "/QueryPointGeometrys?layerId=" + Q("管线") + "&fields=编号" + west), Is.EqualTo(HttpStatusCode.BadRequest));
        }

        [Test]
        public void TheMapServicesWmtsCapabilitiesListItsTileLevelsAndAnUnknownServiceIsRefused()
        {
            System.Xml.Linq.XNamespace t = "http://www.opengis.net/wmts/1.0", ows = "http://www.opengis.net/ows/1.1";
            string capabilities = "/WMTS?SERVICE=WMTS&VERSION=1.0.0&REQUEST=GetCapabilities";
            // Parses the WMTS capabilities XML and takes its Contents element in the WMTS
            // namespace.
            var contents = System.Xml.Linq.XDocument.Parse(Site.Get("/rest/services/mapserver.svc/urban" + capabilities)).Root.Element(t + "Contents");
            // The tile matrices match the scheme's two levels, 0 and 1.
            Assert.That(contents.Element(t + "TileMatrixSet").Elements(t + "TileMatrix").Select(m => m.Element(ows + "Identifier").Value), Is.EqualTo(new[] { "0", "1" }));
            Assert.That(Status("/rest/services/mapserver.svc/nomap059" + capabilities), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void TheDamagedPipesPlacesAreListed()
        {
            // The place text is inserted and must come back among the listed places; finally
            // removes it.
            WorkflowData.Execute("insert into DamagePipe(损坏位置) values(N'059测试路管线P1')");
            try
            {
                Assert.That(JArray.Parse(Site.Get(Map + "/queryDamagePipeCoordinate?area=")).Select(p => (string)p), Does.Contain("059测试路管线P1"));
            }
            finally
            {
                WorkflowData.Execute("delete from DamagePipe where 损坏位置 = N'059测试路管线P1'");
            }
        }

        [Test]
        public void TheFeaturesWithMediaFilesInAnAreaAreFoundAndALayerTheMapLacksIsRefused()
        {
            string all = "&geometryType=esriGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":400}");
            // In layer 0 only V2 has media files, so over the whole map only object 2 is found.
            // Substring(1) drops the leading & of the shared fragment.
            Assert.That(JObject.Parse(Site.Get(Map + "/0/QueryMediaInfo?" + all.Substring(1)))["objectIds"].Select(i => (long)i), Is.EqualTo(new[] { 2L }));
            string west = "&geometryType=esriGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":200,\"ymax\":200}");
            // The western box holds V1 only, which has no media files.
            Assert.That(JObject.Parse(Site.Get(Map + "/0/QueryMediaInfo?" + west.Substring(1)))["objectIds"], Is.Empty);
            // Layer 9 does not exist in this map.
            Assert.That(Status(Map + "/9/QueryMediaInfo?" + all.Substring(1)), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ALayersDevicesAreCollectedAreaByAreaOfTheAreaLayerOrThePatrolAreasAndANameFieldTheAreasLackIsRefused()
        {
            // Flattens the answer to area name: results, one per area, for comparing as a single
            // string.
            Func<JToken, string> counts = areas => string.Join(";", areas.Select(a => (string)a["areaName"] + ":" + string.Join(",", a["featureSet"]["features"].Select(f => (string)f["attributes"]["统计结果"]))));
            // Areas come from layer 片区 with names in its field 名称; an empty areaServerName still
            // finds the layer. 东片 (200..380) holds V2 at (300,300) only.
            Assert.That(counts(JArray.Parse(Site.Get(Map + "/0/equipmentCollect2?areaServerName=&areaLayerName=" + Q("片区") + "&areaNameField=" + Q("名称") + "&isPatrolArea=false"))), Is.EqualTo("东片:1"));
            // For pipes the result is length: P2 at y 350 reaches into 东片, giving its full 300.
            Assert.That(counts(JArray.Parse(Site.Get(Map + "/1/equipmentCollect2?areaServerName=mapdrawing&areaLayerName=" + Q("片区") + "&areaNameField=" + Q("名称") + "&isPatrolArea=false"))), Is.EqualTo("东片:300"));
            // A patrol area over x and y 0..200; areas are read from this table when isPatrolArea
            // is true.
            WorkflowData.Execute("insert into CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST) values (N'059西区', '{\"rings\":[[[0,0],[200,0],[200,200],[0,200],[0,0]]]}', 0, 1)");
            try
            {
                // Other patrol areas may exist, so only this test's area is picked out by name; it
                // holds V1.
                JToken west = JArray.Parse(Site.Get(Map + "/0/equipmentCollect2?areaServerName=&areaLayerName=&areaNameField=&isPatrolArea=true")).Single(a => (string)a["areaName"] == "059西区");
                Assert.That((string)west["featureSet"]["features"][0]["attributes"]["统计结果"], Is.EqualTo("1"));
            }
            finally
            {
                WorkflowData.Execute("delete from CIV_PATROL_AREA where NAME = N'059西区'");
            }
            // A name field the area layer lacks is a bad request.
            Assert.That(Status(Map + "/0/equipmentCollect2?areaServerName=&areaLayerName=" + Q("片区") + "&areaNameField=" + Q("区名") + "&isPatrolArea=false"), Is.EqualTo(HttpStatusCode.BadRequest));
        }

        [Test]
        public void EveryLayersDevicesAreCollectedOverTheWholeMapAndAnUnknownServiceIsRefused()
        {
            JObject all = JObject.Parse(Site.Get(Map + "/equipmentCollect3"));
            // Whole-map totals per layer: points counted, pipes as total length 300 + 300.
            Assert.That(all["features"].Select(f => (string)f["attributes"]["图层名称"] + ":" + (string)f["attributes"]["统计结果"]), Is.EqualTo(new[] { "阀门:2", "管线:600", "片区:1", "消火栓:2", "工地关键点:2" }));
            // An unknown map service must not return OK.
            Assert.That(Status("/rest/services/mapserver.svc/nomap059/equipmentCollect3"), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ThePressureContoursRunFromTheLowestPressureNowAndAnUnknownServiceHasNone()
        {
            // Saves a pressure station at (150,150) with one sensor and a current reading; the
            // random number keeps names unique between runs.
            var scada = new CityServer.CommonDbMethods.ScadaDbOper(WorkflowData.ConnectionString);
            string no = "P059" + new Random().Next(10000, 99999);
            scada.SaveSensor(no + "_p", "出口压力", scada.SaveStation(no, "测压站" + no, "测压点", 150, 150, ""), "压力", "MPa");
            scada.SaveValue(no + "_p", 0.0059, DateTime.Now);
            JObject contour = JObject.Parse(Site.Get(Map + "/GetContourInfo"));
            Assert.That(contour["colors"].Count(), Is.EqualTo(contour["isovalues"].Count()));
            // The lowest isovalue is at most the lowest current reading, here this test's reading.
            Assert.That((double)contour["isovalues"].First(), Is.LessThanOrEqualTo(0.0059));
            // An unknown service gives an empty list, not an error.
            Assert.That(JObject.Parse(Site.Get("/rest/services/mapserver.svc/nomap059/GetContourInfo"))["isovalues"], Is.Empty);
        }

        [Test]
        public void APipeNetworksDevicesAreCollectedByFieldValuesAndAConditionOnAnUnknownFieldIsRefused()
        {
            string all = "&geometryType=civGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":400}");
            // The where parameter is left empty and the geometry fragment follows it; one entry
            // comes back for the network 给水.
            JToken net = JArray.Parse(Site.Get(Map + "/DevCollectByNetComField?netNames=" + Q("给水") + "&fields=" + Q("口径,管材") + "&where=" + all)).Single();
            Assert.That((string)net["pipeNetName"], Is.EqualTo("给水"));
            // Pipe lengths grouped by each field's values: each pipe is 300 long and differs in
            // both fields.
            Assert.That(net["lineInfos"].Select(l => (string)l["field"] + ":" + string.Join(";", l["lineFldVues"].Select(v => (string)v["fldVue"] + "=" + (double)v["nlen"]))),
                Is.EqualTo(new[] { "口径:200=300;300=300", "管材:PE=300;球墨铸铁=300" }));
            // Points counted by value: valves of 口径 100 and 300, one each; only 口径 groups points.
            Assert.That(net["pntInfos"].Select(p => (string)p["field"] + ":" + string.Join(";", p["pntFldVues"].Select(v => (string)v["fldVue"] + "=" + (int)v["nNum"]))),
                Is.EqualTo(new[] { "口径:100=1;300=1" }));
            // A condition on an unknown field must not return OK.
            Assert.That(Status(Map + "/DevCollectByNetComField?netNames=" + Q("给水") + "&fields=" + Q("口径") + "&where=" + Q("埋深>1") + all), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void TheIsobandsAndIsolinesOfTheReadingsAreDrawnOverTheBoxAndAServiceWithoutContourSettingsIsRefused()
        {
            // ConfCenter/default/MapServers/mapdrawing.contour: the readings of MapDrawingPressure, isovalues 0, 0.3, 0.6, blue then red.
            WorkflowData.Execute("DROP TABLE IF EXISTS MapDrawingPressure");
            WorkflowData.Execute("CREATE TABLE MapDrawingPressure (X float, Y float, PV float, PT nvarchar(20))");
            // Readings are 0.1 along y 50 and 0.5 along y 350, so pressure rises northwards and
            // the 0.3 value falls near y 200.
            WorkflowData.Execute("INSERT INTO MapDrawingPressure VALUES (50, 50, 0.1, '2026-12-01 08:00'), (350, 50, 0.1, '2026-12-01 08:00'), (50, 350, 0.5, '2026-12-01 08:00'), (350, 350, 0.5, '2026-12-01 08:00')");
            string box = "mapExtent=0,0,400,400&width=400&height=400&vtime=" + Q("2026-12-01 08:00");
            using (Bitmap bands = Image(Map + "/ExportIsoband?" + box))
            {
                // Point (200,20) lies in the low band (below 0.3, blue) and (200,380) in the high
                // band (0.3 to 0.6, red).
                Color low = At(bands, 200, 20), high = At(bands, 200, 380);
                Assert.That(low.A > 0 && low.B > 200 && low.R < 60, Is.True, "below 0.3: " + low);
                Assert.That(high.A > 0 && high.R > 200 && high.B < 60, Is.True, "0.3 to 0.6: " + high);
            }
            // For other systems: the isovalues from the readings (0 to 0.6 in three colours), the same bands here.
            using (Bitmap bands = Image(Map + "/IsobandNew/Export?bbox=0,0,400,400&size=400,400&vtime=" + Q("2026-12-01 08:00")))
                Assert.That(At(bands, 200, 380).R > 200 && At(bands, 200, 20).B > 200, Is.True);
            using (Bitmap lines = Image(Map + "/ExportIsoline?" + box))
            {
                // Somewhere between y 100 and 299 on x 200 a red pixel must show the 0.3 isoline.
                Assert.That(Enumerable.Range(100, 200).Any(y => At(lines, 200, y).A > 0 && At(lines, 200, y).R > 200), Is.True, "the 0.3 line");
                // Isolines draw no fill, so the low corner stays transparent.
                Assert.That(At(lines, 200, 20).A, Is.EqualTo(0));
            }
            // urban has no contour settings, so it must not return OK.
            Assert.That(Status("/rest/services/mapserver.svc/urban/ExportIsoband?" + box), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void WithoutTheReadingsTableTheIsobandsAreTheStationsReadingsAndAStationWithoutAReadingIsLeftOut()
        {
            // Without MapDrawingPressure the readings are the real-time values of the sensors 出厂压力 of the stations 压力监测点
            // (the defaults of a .contour that names none); no history table HIS20990101, so the real-time table.
            WorkflowData.Execute("DROP TABLE IF EXISTS MapDrawingPressure");
            // Creates the data kind, station type and sensor type the contour defaults look for;
            // each new id is read back with MAX(ID).
            WorkflowData.Execute("INSERT INTO DataKind (Name) VALUES (N'等值线压力')");
            int kind = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM DataKind WHERE Name = N'等值线压力'"));
            WorkflowData.Execute("INSERT INTO stationtype (Name) VALUES (N'压力监测点')");
            int type = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM stationtype WHERE Name = N'压力监测点'"));
            WorkflowData.Execute("INSERT INTO sensortype (Name, DataKindID) VALUES (N'出厂压力', @p0)", kind);
            int sensorType = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM sensortype WHERE Name = N'出厂压力'"));
            // The station at the centre has no reading yet.
            object[][] stations = { new object[] { 50, 50, 0.1 }, new object[] { 350, 50, 0.1 }, new object[] { 200, 200, DBNull.Value },
                                    new object[] { 50, 350, 0.5 }, new object[] { 350, 350, 0.5 } };
            try
            {
                // Each station gets one sensor, with ids 905900 + i, and a real-time value, DBNull
                // for the centre station.
                for (int i = 0; i < stations.Length; i++)
                {
                    WorkflowData.Execute("INSERT INTO station (Name, StationTypeID, X, Y) VALUES (@p0, @p1, @p2, @p3)", "等值线站" + i, type, stations[i][0], stations[i][1]);
                    int station = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM station WHERE Name = @p0", "等值线站" + i));
                    WorkflowData.Execute("INSERT INTO sensor (ID, Name, StationID, SensorTypeID) VALUES (@p0, @p1, @p2, @p3)", (905900 + i).ToString(), "等值线压力" + i, station, sensorType);
                    WorkflowData.Execute("INSERT INTO SensorRealTime (SensorID, LastTime, LastValue) VALUES (@p0, GETDATE(), @p1)", 905900 + i, stations[i][2]);
                }
                // The vtime has no history table, so real-time values are used; the bands match
                // those of the readings table.
                using (Bitmap bands = Image(Map + "/IsobandNew/Export?bbox=0,0,400,400&size=400,400&vtime=" + Q("2099-01-01 08:00")))
                    Assert.That(At(bands, 200, 380).R > 200 && At(bands, 200, 20).B > 200, Is.True);
            }
            finally
            {
                // Children are removed before the rows they reference: readings, sensors and
                // stations, then the types. The id range covers all five sensors.
                WorkflowData.Execute("DELETE FROM SensorRealTime WHERE SensorID BETWEEN 905900 AND 905909");
                WorkflowData.Execute("DELETE FROM sensor WHERE SensorTypeID = @p0", sensorType);
                WorkflowData.Execute("DELETE FROM station WHERE StationTypeID = @p0", type);
                WorkflowData.Execute("DELETE FROM sensortype WHERE ID = @p0", sensorType);
                WorkflowData.Execute("DELETE FROM stationtype WHERE ID = @p0", type);
                WorkflowData.Execute("DELETE FROM DataKind WHERE ID = @p0", kind);
            }
        }

        [Test]
        public void TheDevicesLaidInAPeriodAreCollectedAndADateFieldTheLayerLacksIsRefused()
        {
            string all = "&geometryType=civGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":400}");
            // Builds one request per call and joins the results as layer:result pairs.
            Func<string, string> collected = query => string.Join(";", JObject.Parse(Site.Get(Map + "/1/equipmentCollect4?" + query + all))["features"]
                .Select(f => (string)f["attributes"]["图层名称"] + ":" + (string)f["attributes"]["统计结果"]));
            // Only P2's 铺设日期 falls within the period, so only its 300 is counted.
            Assert.That(collected("staDateField=" + Q("铺设日期") + "&startTime=2023-01-01&endTime=2023-12-31"), Is.EqualTo("管线:300"), "P2 only");
            // With no date field all pipes count: 300 + 300.
            Assert.That(collected("staDateField=&startTime=&endTime="), Is.EqualTo("管线:600"));
            // A date field the layer lacks must not return OK.
            Assert.That(Status(Map + "/1/equipmentCollect4?staDateField=" + Q("竣工日期") + "&startTime=2023-01-01&endTime=" + all), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ThePatrolAreasIdsAreWrittenIntoTheLayersKeyFieldAndAFieldNotInt32IsRefused()
        {
            // A patrol area over x 200..400, y 0..200.
            WorkflowData.Execute("insert into CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST) values (N'059南区', '{\"rings\":[[[200,0],[400,0],[400,200],[200,200],[200,0]]]}', 0, 1)");
            try
            {
                long id = Convert.ToInt64(WorkflowData.Scalar("select ID from CIV_PATROL_AREA where NAME = N'059南区'"));
                // Writes each hydrant's patrol area id into the named Int32 field of the map
                // document.
                Assert.That(Site.Get(Map + "/EditRegInfo?layerName=" + Q("消火栓") + "&layerKeyFld=" + Q("巡检分区号")), Does.Contain("success"));
                // Reads the document back, since the edit lands there; FreshMap restores it for
                // the next test.
                JToken hydrants = JObject.Parse(GisMaps.Read("mapdrawing"))["layers"][3]["features"];
                // H1 at (250,120) lies in the square, so it gets the area's id.
                Assert.That((long)hydrants[0]["attributes"]["巡检分区号"], Is.EqualTo(id), "H1 lies in the area");
                Assert.That(hydrants[1]["attributes"]["巡检分区号"], Is.Null, "H2 lies outside it");
            }
            finally
            {
                WorkflowData.Execute("delete from CIV_PATROL_AREA where NAME = N'059南区'");
            }
            // 编号 is not an Int32 field, so it must not return OK.
            Assert.That(Status(Map + "/EditRegInfo?layerName=" + Q("消火栓") + "&layerKeyFld=" + Q("编号")), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void TheHealthMapDrawsEachPipeInItsGradesColourAndAMapWithoutAPipeNetworkIsRefused()
        {
            // The pipes' scores (管长/100) in the class 管线健康检查结果 (MA9512): P1 5 (好), P2 15 (中).
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9512");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9512, N'管线健康检查结果')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9512");
            WorkflowData.Execute("CREATE TABLE MA9512 (GUID nvarchar(50), 管长 float)");
            WorkflowData.Execute("INSERT INTO MA9512 (GUID, 管长) VALUES ('g059-P1', 500), ('g059-P2', 1500)");
            string file = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default", "PipeNetHealthSettings01.json"));
            // Score 管长/100: P1 500 gives 5, within 好 up to 10 (#00FF00, Lime); P2 1500 gives 15,
            // within 中 up to 20 (yellow).
            File.WriteAllText(file, "{\"condition\":\"管长/100\",\"indexLevels\":[{\"levelName\":\"好\",\"maxValue\":10,\"color\":\"#00FF00\"},{\"levelName\":\"中\",\"maxValue\":20,\"color\":\"#FFFF00\"}]}");
            try
            {
                using (Bitmap map = Image(Map + "/exportPipeNetHealth?mapExtent=0,0,400,400&width=400&height=400"))
                {
                    Assert.That(At(map, 200, 50).ToArgb(), Is.EqualTo(Color.Lime.ToArgb()), "P1 好");
                    Assert.That(At(map, 200, 350).ToArgb(), Is.EqualTo(Color.Yellow.ToArgb()), "P2 中");
                    // Midway between the pipes nothing is drawn.
                    Assert.That(At(map, 200, 200).A, Is.EqualTo(0));
                }
                // A 400 x 200 image of the southern half: pixel row 150 is map y 200 - 150 = 50,
                // on P1.
                using (Bitmap half = Image(Map + "/PipeNetHealth/Export?bbox=0,0,400,200&size=400,200"))
                    Assert.That(half.GetPixel(200, 150).ToArgb(), Is.EqualTo(Color.Lime.ToArgb()));
                // The sample map has no pipe network, so the health map is a bad request.
                Assert.That(Status("/rest/services/mapserver.svc/sample/exportPipeNetHealth?mapExtent=0,0,400,400&width=400&height=400"), Is.EqualTo(HttpStatusCode.BadRequest));
            }
            finally
            {
                // Removes the settings file so other tests see none.
                File.Delete(file);
            }
        }

        [Test]
        public void ThePatrolCoverMapDrawsThePipesPatrolledInThePeriodOrThoseNotAndABadPeriodIsRefused()
        {
            // The patrol results of 管线 for May 2031 (class 2031年5月管线巡线结果, MA9513): P1 patrolled on the 3rd, P2 not.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9513");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9513, N'2031年5月管线巡线结果')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9513");
            // One int column per day, Day1 to Day31, each 0 unless set.
            WorkflowData.Execute("CREATE TABLE MA9513 (GUID nvarchar(50), " + string.Join(", ", Enumerable.Range(1, 31).Select(d => "Day" + d + " int DEFAULT 0")) + ")");
            // Only P1 has a patrol, on day 3.
            WorkflowData.Execute("INSERT INTO MA9513 (GUID, Day3) VALUES ('g059-P1', 1), ('g059-P2', 0)");
            string query = "/exportPatrolLinCover?startTime=2031-05-01&endTime=2031-05-31&mapExtent=0,0,400,400&width=400&height=400&projectName=&bCoverd=";
            // bCoverd=true draws the pipes patrolled in the period, in lime.
            using (Bitmap covered = Image(Map + query + "true"))
            {
                Assert.That(At(covered, 200, 50).ToArgb(), Is.EqualTo(Color.Lime.ToArgb()), "P1 patrolled");
                Assert.That(At(covered, 200, 350).A, Is.EqualTo(0));
            }
            // bCoverd=false draws those not patrolled, in red, through the second export path.
            using (Bitmap uncovered = Image(Map + "/PatrolLinCover/Export?startTime=2031-05-01&endTime=2031-05-31&bbox=0,0,400,400&size=400,400&projectName=&bCoverd=false"))
            {
                Assert.That(At(uncovered, 200, 350).ToArgb(), Is.EqualTo(Color.Red.ToArgb()), "P2 not patrolled");
                Assert.That(At(uncovered, 200, 50).A, Is.EqualTo(0));
            }
            // An end before the start is a bad request.
            Assert.That(Status(Map + query.Replace("endTime=2031-05-31", "endTime=2031-04-30") + "true"), Is.EqualTo(HttpStatusCode.BadRequest));
        }
    }
}
