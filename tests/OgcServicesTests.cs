/*
 * Checks the WMS and WMTS services against the map service urban. SetUp puts its map document back
 * before every test. Tests that change the data dictionary or the configuration folders undo those
 * changes in TearDown or finally. Image fetches a PNG and asserts its type, GetMap builds a 256 by
 * 256 WMS request, and Red and Blue classify pixels. The drawing tests therefore read the map at
 * pixel positions worked out from the extent: 1000 m across 256 pixels is about 3.9 m a pixel,
 * which puts the valve at 128,128.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 087_CityServerWMSServer (rest/services/wmsserver.svc) and 088_CityServerWMTSServer (rest/services/wmtsserver.svc) on
    /// the map service urban (ConfCenter/default/MapServers/urban.civs: extent 509000,3320000 - 510000,3321000 in the solution's
    /// Gauss projection about 114°E, layers 给水管线 and 阀门, tiles of 256 pixels from 509000,3321000 at 4 and 2 metres a
    /// pixel), whose map document tests/GisMaps/urban.json the GIS server stand-in draws: the pipe P1 from 509000 to 510000
    /// along 3320500 (blue), the valve V1 at 509500,3320500 (red), white made transparent.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class OgcServicesTests
    {
        private const string Wms = "/rest/services/wmsserver.svc/", Wmts = "/rest/services/wmtsserver.svc/WMTS/";
        /// <summary>
        /// Capabilities documents use these namespaces; looked up without them, Element returns
        /// null.
        /// </summary>
        private static readonly XNamespace W = "http://www.opengis.net/wms", T = "http://www.opengis.net/wmts/1.0", Ows = "http://www.opengis.net/ows/1.1", XLink = "http://www.w3.org/1999/xlink";

        [SetUp]
        public void FreshMap()
        {
            GisMaps.Put("urban");
        }

        [TearDown]
        public void NoWmsSetting()
        {
            // Removes the nodes the capabilities test adds, even when it fails, so other tests see
            // no service address setting.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (9610, 9611)");
        }

        [Test]
        public void WmsCapabilitiesListTheLayersInLongitudeAndLatitudeAndTheServiceAddressSetForTheCaller()
        {
            // A top node WMS配置 with a child named by the caller's address. The child's value is
            // the address the capabilities publish, with the map name appended.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (9610, -1, N'WMS配置', '')");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (9611, 9610, '127.0.0.1', 'http://gis.example/wms/', 1)");
            XElement capability = XDocument.Parse(Site.Get(Wms + "urban?service=WMS&request=GetCapabilities&version=1.3.0")).Root.Element(W + "Capability");
            Assert.That(capability.Element(W + "Request").Element(W + "GetMap").Descendants(W + "OnlineResource").First().Attribute(XLink + "href").Value, Is.EqualTo("http://gis.example/wms/urban"));
            XElement root = capability.Element(W + "Layer");
            Assert.That(root.Element(W + "Name").Value, Is.EqualTo("urban"));
            Assert.That(root.Elements(W + "Layer").Select(l => l.Element(W + "Name").Value), Is.EqualTo(new[] { "给水管线", "阀门" }));
            XElement box = root.Element(W + "EX_GeographicBoundingBox");
            // The extent converted to longitude and latitude. 1e-4 degrees is roughly ten metres,
            // so small conversion differences pass.
            Assert.That((double)box.Element(W + "westBoundLongitude"), Is.EqualTo(114.0933).Within(1e-4));
            Assert.That((double)box.Element(W + "eastBoundLongitude"), Is.EqualTo(114.1036).Within(1e-4));
            Assert.That((double)box.Element(W + "southBoundLatitude"), Is.EqualTo(29.9989).Within(1e-4));
            Assert.That((double)box.Element(W + "northBoundLatitude"), Is.EqualTo(30.0080).Within(1e-4));

            // An unknown map answers a message rather than XML, so the raw text is checked.
            Assert.That(Site.Get(Wms + "nomap?service=WMS&request=GetCapabilities"), Does.Contain("数据服务不存在：nomap"));
            // The capabilities also answer on a path with the operation name after the map.
            Assert.That(XDocument.Parse(Site.Get(Wms + "urban/GetCapabilities?service=WMS&request=GetCapabilities&version=1.3.0")).Root.Element(W + "Capability").Element(W + "Layer").Element(W + "Name").Value, Is.EqualTo("urban"));
        }

        [Test]
        public void WmtsCapabilitiesGiveATileMatrixForEachLevelOfTheMapsTilesOrAVectorTileDocumentAndAMissingOneAnswersNothing()
        {
            XElement contents = XDocument.Parse(Site.Get(Wmts + "urban?request=GetCapabilities&SERVICE=WMTS&version=1.0.0")).Root.Element(T + "Contents");
            Assert.That(contents.Element(T + "Layer").Element(Ows + "Identifier").Value, Is.EqualTo("urban"));
            // Tiles are 256 pixels wide. At 4 m a pixel one tile spans 1024 m, so the 1000 m
            // extent fits in 1x1 at level 0. At 2 m a tile spans 512 m, giving 2x2 at level 1.
            var matrices = contents.Element(T + "TileMatrixSet").Elements(T + "TileMatrix").ToList();
            Assert.That(matrices.Select(m => m.Element(Ows + "Identifier").Value + ":" + m.Element(T + "MatrixWidth").Value + "x" + m.Element(T + "MatrixHeight").Value),
                Is.EqualTo(new[] { "0:1x1", "1:2x2" }));
            // The top-left corner is the tile origin, x then y.
            Assert.That(matrices[0].Element(T + "TopLeftCorner").Value, Is.EqualTo("509000 3321000"));

            // A vector tile document that doesn't exist answers an empty body.
            Assert.That(Site.Get(Wmts + "none.mut?request=GetCapabilities&SERVICE=WMTS"), Is.Empty);
            // Documents for .mut names are read from the mut folder two levels above the test
            // output and served as written.
            string mut = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "mut");
            try
            {
                Directory.CreateDirectory(mut);
                File.WriteAllText(Path.Combine(mut, "vt.xml"), "<Capabilities><!-- 矢量瓦片 --><Contents>vt</Contents></Capabilities>");
                Assert.That(XDocument.Parse(Site.Get(Wmts + "vt.mut?request=GetCapabilities&SERVICE=WMTS")).Root.Element("Contents").Value, Is.EqualTo("vt"));
            }
            finally
            {
                // Removed whatever the assertion gives, so no document stays behind.
                Directory.Delete(mut, true);
            }
        }

        private const string WholeMap = "509000,3320000,510000,3321000";

        private static Bitmap Image(string path)
        {
            // Send returns the raw response, so the content type can be checked before the body is
            // read.
            using (var response = Site.Send("GET", path))
            {
                Assert.That(response.ContentType, Is.EqualTo("image/png"), path);
                // GDI+ needs a bitmap's stream open for the bitmap's whole life. The body is
                // therefore copied into a memory stream that outlives the disposed response.
                var bytes = new MemoryStream();
                response.GetResponseStream().CopyTo(bytes);
                return new Bitmap(new MemoryStream(bytes.ToArray()));
            }
        }

        private static string GetMap(string bbox, string crs, string request = "GetMap")
        {
            // An empty crs asks for the map's own coordinates. With transparent=true, the tests
            // expect empty pixels to have alpha 0.
            return Wms + "urban?service=WMS&request=" + request + "&version=1.3.0&format=image/png&layers=&styles=&bbox=" + bbox + "&crs=" + crs + "&width=256&height=256&transparent=true";
        }

        /// <summary>
        /// Loose thresholds accept antialiased colours, but full alpha is required so a transparent
        /// pixel never counts.
        /// </summary>
        private static bool Red(Color c) { return c.A == 255 && c.R > 200 && c.G < 60 && c.B < 60; }

        private static bool Blue(Color c) { return c.A == 255 && c.R < 60 && c.G < 60 && c.B > 200; }

        [Test]
        public void WmtsMatricesCountTheTilesFromAnOriginLeftOfAndAboveTheExtent()
        {
            string servers = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default", "MapServers");
            string civs = Path.Combine(servers, "urban088.civs");
            var service = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(servers, "urban.civs")));
            service["m_MapServiceInfo"]["mapName"] = "urban088";
            // A copy of urban with its origin moved 1000 m left of and above the extent. It gets
            // its own map name so urban stays as it is.
            service["m_MapServiceInfo"]["tileInfo"]["origin"] = new Newtonsoft.Json.Linq.JObject { ["x"] = 508000, ["y"] = 3322000 };
            File.WriteAllText(civs, service.ToString());
            try
            {
                // The new file is seen only after the configuration reloads. Finally deletes the
                // file and reloads again.
                Site.Get("/rest/services.svc/ReLoadAllConfig");
                var matrices = XDocument.Parse(Site.Get(Wmts + "urban088?request=GetCapabilities&SERVICE=WMTS&version=1.0.0")).Root.Element(T + "Contents").Element(T + "TileMatrixSet").Elements(T + "TileMatrix");
                // At level 0, 1024 m tiles counted from 508000 reach 510000 in column 1 (2000 /
                // 1024 = 1.95), so there are 2 columns; rows count the same way down from 3322000.
                // At level 1, 512 m tiles give 2000 / 512 = 3.9, so 4x4.
                Assert.That(matrices.Select(m => m.Element(Ows + "Identifier").Value + ":" + m.Element(T + "MatrixWidth").Value + "x" + m.Element(T + "MatrixHeight").Value),
                    Is.EqualTo(new[] { "0:2x2", "1:4x4" }));
            }
            finally
            {
                File.Delete(civs);
                Site.Get("/rest/services.svc/ReLoadAllConfig");
            }
        }

        [Test]
        public void AWmsMapIsDrawnInTheMapsOwnCoordinatesAndABoxOfTooFewValuesIsRefused()
        {
            // The whole extent in 256 pixels: the valve at 509500,3320500 lands on 128,128, the
            // pipe runs along row 128, and 40,40 is empty.
            using (Bitmap map = Image(GetMap(WholeMap, "")))
            {
                Assert.That(map.Width + "x" + map.Height, Is.EqualTo("256x256"));
                Assert.That(Red(map.GetPixel(128, 128)), Is.True);
                Assert.That(Blue(map.GetPixel(40, 128)), Is.True);
                Assert.That(map.GetPixel(40, 40).A, Is.EqualTo(0));
            }
            // In the notes image the valve's place is opaque but not red, and the pipe leaves
            // nothing.
            using (Bitmap notes = Image(GetMap(WholeMap, "", "GetMapNote")))
            {
                Assert.That(notes.GetPixel(128, 128).A == 255 && notes.GetPixel(128, 128).R < 60, Is.True);
                Assert.That(notes.GetPixel(40, 128).A, Is.EqualTo(0));
            }
            // The operations' own paths.
            string query = "?request=GetMap&version=1.3.0&format=image/png&layers=&styles=&bbox=" + WholeMap + "&crs=&width=256&height=256&transparent=true";
            using (Bitmap map = Image(Wms + "urban/GetMap" + query))
                Assert.That(Red(map.GetPixel(128, 128)) && map.GetPixel(40, 40).A == 0, Is.True);
            // The notes path also works with a trailing slash.
            using (Bitmap notes = Image(Wms + "urban/GetMapNote/" + query))
                Assert.That(notes.GetPixel(40, 128).A, Is.EqualTo(0));
            // A box of two values instead of four fails with status 500.
            using (var response = Site.Send("GET", GetMap("509000,3320000", "")))
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
        }

        [Test]
        public void AWmsMapIsDrawnForABoxInLongitudeAndLatitudeBaidusOrEitherWebMercator()
        {
            // Around the valve (114.0985°E, 30.0035°N): a box a little smaller than the map.
            double w = 114.0945, s = 29.9999, e = 114.1025, n = 30.0071;
            // As a WMS client writes it at the capabilities' address.
            using (Bitmap map = Image(Wms + "urban?SERVICE=WMS&VERSION=1.3.0&REQUEST=GetMap&FORMAT=image/png&LAYERS=urban&STYLES=&CRS=EPSG:4326&BBOX=" + w + "," + s + "," + e + "," + n + "&WIDTH=256&HEIGHT=256&TRANSPARENT=TRUE"))
                Assert.That(Enumerable.Range(120, 17).Any(x => Enumerable.Range(120, 17).Any(y => Red(map.GetPixel(x, y)))), Is.True);
            // EPSG:3857 as the capabilities publish it: web Mercator on the GCJ-02 offset coordinates.
            double gw, gs, ge, gn;
            // Corners go to GCJ-02 first and then to Mercator, matching what the capabilities
            // publish for EPSG:3857.
            WGS84Convert.ToGCJ02(w, s, out gw, out gs);
            WGS84Convert.ToGCJ02(e, n, out ge, out gn);
            double[] low = WGS84Convert.Lonlat2Mercator(gw, gs), high = WGS84Convert.Lonlat2Mercator(ge, gn);
            using (Bitmap map = Image(GetMap(low[0] + "," + low[1] + "," + high[0] + "," + high[1], "EPSG:3857")))
                Assert.That(Enumerable.Range(120, 17).Any(x => Enumerable.Range(120, 17).Any(y => Red(map.GetPixel(x, y)))), Is.True);
            // EPSG:900914: Baidu's longitude and latitude (BD-09).
            double bw, bs, be, bn;
            // Only the corners move to BD-09; the box stays in longitude and latitude.
            WGS84Convert.ToBaidu09(w, s, out bw, out bs);
            WGS84Convert.ToBaidu09(e, n, out be, out bn);
            using (Bitmap map = Image(GetMap(bw + "," + bs + "," + be + "," + bn, "EPSG:900914")))
                Assert.That(Enumerable.Range(120, 17).Any(x => Enumerable.Range(120, 17).Any(y => Red(map.GetPixel(x, y)))), Is.True);
            // EPSG:900913: web Mercator on WGS84 itself.
            low = WGS84Convert.Lonlat2Mercator(w, s);
            high = WGS84Convert.Lonlat2Mercator(e, n);
            using (Bitmap map = Image(GetMap(low[0] + "," + low[1] + "," + high[0] + "," + high[1], "EPSG:900913")))
                Assert.That(Enumerable.Range(120, 17).Any(x => Enumerable.Range(120, 17).Any(y => Red(map.GetPixel(x, y)))), Is.True);
        }

        [Test]
        public void AWmsMapDrawsTheLayersAskedWithTheFeaturesMeetingTheirConditionsAndAConditionNotInBase64IsRefused()
        {
            string map = Wms + "urban?service=WMS&request=GetMap&version=1.3.0&format=image/png&styles=&bbox=" + WholeMap + "&crs=&width=256&height=256&transparent=true";
            // show:1 draws only layer 1, the valves: red at the centre and nothing on the pipe.
            using (Bitmap valves = Image(map + "&layers=show:1"))
                Assert.That(Red(valves.GetPixel(128, 128)) && valves.GetPixel(40, 128).A == 0, Is.True);
            // The condition is a layer number, a colon and a where clause, encoded as UTF-8 then
            // base64. It is URL-escaped because base64 can hold +, / and =. No valve named V2
            // exists, so the valve layer draws nothing.
            string noValve = Uri.EscapeDataString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1:编号='V2'")));
            using (Bitmap pipes = Image(map + "&layers=&layerDefs=" + noValve))
                Assert.That(Enumerable.Range(120, 17).Any(x => Red(pipes.GetPixel(x, 128))) || !Blue(pipes.GetPixel(40, 128)), Is.False);
            // %25%25 decodes to "%%", which isn't base64, so the request fails with 500.
            using (var response = Site.Send("GET", map + "&layers=&layerDefs=%25%25"))
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
        }

        [Test]
        public void AWmsMapIsDrawnForTheBoxTheCapabilitiesPublishInACoordinateSystem()
        {
            // The map's whole box, as the capabilities give it for the system, holds the valve in its middle.
            foreach (string crs in new[] { "EPSG:3857", "EPSG:900915" })
            {
                // Given crs, the capabilities add a BoundingBox in that system. Its attributes
                // become the request's box in minx,miny,maxx,maxy order.
                XElement box = XDocument.Parse(Site.Get(Wms + "urban?service=WMS&request=GetCapabilities&version=1.3.0&crs=" + crs)).Root
                    .Element(W + "Capability").Element(W + "Layer").Element(W + "BoundingBox");
                Assert.That((string)box.Attribute("CRS"), Is.EqualTo(crs));
                string bbox = string.Join(",", new[] { "minx", "miny", "maxx", "maxy" }.Select(a => (string)box.Attribute(a)));
                using (Bitmap map = Image(GetMap(bbox, crs)))
                    Assert.That(Enumerable.Range(120, 17).Any(x => Enumerable.Range(120, 17).Any(y => Red(map.GetPixel(x, y)))), Is.True, crs + " " + bbox);
            }
        }

        [Test]
        public void AWmtsTileIsTheMapInTheTilesBoxAndALevelTheTilesLackIsRefused()
        {
            // Level 1 (2 metres a pixel), row 0, column 1: 509512,3320488 - 510024,3321000; the pipe at row 250 ends at column 244.
            using (Bitmap tile = Image(Wmts + "urban?request=GetTile&SERVICE=WMTS&version=1.0.0&layer=urban&style=Blue&format=image/png&TILEMATRIXSET=urban&TILEMATRIX=1&TILEROW=0&TILECOL=1"))
            {
                // Column 100 lies on the pipe; column 250 is past its end at 244.
                Assert.That(Blue(tile.GetPixel(100, 250)), Is.True);
                Assert.That(tile.GetPixel(250, 250).A, Is.EqualTo(0));
                // The valve at 509500 falls in column 0, left of this tile's 509512, so no red
                // appears on the pipe row.
                Assert.That(Enumerable.Range(0, 256).Any(x => Red(tile.GetPixel(x, 250))), Is.False);
            }
            // A missing level answers a message naming the level instead of an image.
            Assert.That(Site.Get(Wmts + "urban?request=GetTile&SERVICE=WMTS&version=1.0.0&layer=urban&style=default&format=image/png&TILEMATRIXSET=urban&TILEMATRIX=5&TILEROW=0&TILECOL=0"),
                Does.Contain("地图服务urban没有该级切片：5"));
        }

        [Test]
        public void TheServicesSampleOperationsAnswerTheValueSentAndRefuseNoComposite()
        {
            // The sample operation echoes its input inside its answer text.
            Assert.That(XDocument.Parse(Site.Post(Wms.Replace("wmsserver.svc/", "wmsserver.svc/GetData"), "5")).Root.Value, Is.EqualTo("You entered: 5"));
            // With BoolValue true, StringValue comes back with "Suffix" appended.
            XElement composite = XDocument.Parse(Site.Post("/rest/services/wmtsserver.svc/GetDataUsingDataContract", "{\"BoolValue\":true,\"StringValue\":\"Hi \"}")).Root;
            Assert.That(composite.Elements().Single(e => e.Name.LocalName == "StringValue").Value, Is.EqualTo("Hi Suffix"));
            // A null composite fails with status 500, and the error text names the argument.
            using (var response = Site.Send("POST", "/rest/services/wmtsserver.svc/GetDataUsingDataContract", "null"))
                Assert.That((int)response.StatusCode + " " + Site.Read(response), Does.StartWith("500").And.Contain("composite"));
        }
    }
}
