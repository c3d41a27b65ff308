/*
 * Runs the geocode service's HTTP routes against the test site and checks their JSON or text
 * replies: place-name search on tables the test creates, Gauss projection and its reverse with the
 * solution's parameters and with the handheld ones, shifts between the WGS84, GCJ-02 and BD-09
 * systems, and the location-line tree of a GIS map. A namespace-wide setup fixture writes settings
 * that the program reads only once, so they exist before any test starts a conversion. The helpers
 * N and Numbers pass exact doubles between calls, so each reverse call starts from the forward
 * result itself.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 027_CityServerGeocodeServer at rest/services/geocodeserver.svc: place-name search in the GIS
    /// database and coordinate conversions on the solution's transform parameters
    /// (ConfCenter\default\trans_params.json: WGS84, central meridian 114, no shift).
    /// GetLocline reads the location lines of the GIS server's map (tests/GisMaps/sample.json); the oracle search is not tested here.
    /// </summary>
    /// <summary>What the program reads once (on its first coordinate conversion; the mobile settings; the file center's
    /// MongoDB file server, on its first file job), put in before all tests.</summary>
    [SetUpFixture]
    public class FirstConversion
    {
        /// <summary>
        /// A OneTimeSetUp inside a SetUpFixture runs once, before every fixture in this namespace,
        /// so these rows are stored before the first request of any test.
        /// </summary>
        [OneTimeSetUp]
        public void Before()
        {
            // The handheld parameters must come first: they are read on the first conversion, and
            // rows added after it would never be seen.
            GeocodeServerTests.HandheldParameters();
            MobileSettings.Ensure();
            VelroMexTests.WorkApps();
            MongoFileServer.BindFileCenter();
        }
    }

    [TestFixture]
    public class GeocodeServerTests
    {
        private const string Service = "/rest/services/geocodeserver.svc";


        /// <summary>
        /// The "R" format writes a double that parses back to the same value, and the invariant
        /// culture keeps '.' as the decimal mark on any locale, so the reverse checks at 1e-7 start
        /// from the exact forward result.
        /// </summary>
        private static string N(JToken value)
        {
            return ((double)value).ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits comma-separated text from the Gauss routes into doubles. Any part that is not a
        /// number throws a FormatException, which fails the test.
        /// </summary>
        private static double[] Numbers(string text)
        {
            return text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// The handheld transform parameters CoordinateTrans_App reads once, on the program's first
        /// conversion (of any service's): central meridian 117 and a shift of 1000 m north, 2000 m
        /// east. Put in before any test runs (FirstConversion).
        /// </summary>
        public static void HandheldParameters()
        {
            // Node 2700 is the group row, and the four rows below it name 2700 as parent.
            // four_param reads north shift 1000, east shift 2000, then 1 and 0.
            string sql = "insert into SYSDATADICTIONARY(NODEID, PARENTID, NODENAME, NODEVALUE) values(@p0, @p1, @p2, @p3)";
            Execute(sql, 2700, 0, "手持七参数配置", "");
            Execute(sql, 2701, 2700, "ellipsetype", "3");
            Execute(sql, 2702, 2700, "middleline", "117");
            Execute(sql, 2703, 2700, "transtype", "1");
            Execute(sql, 2704, 2700, "four_param", "1000,2000,1,0");
        }

        [Test]
        public void GeocodeInfoNamesLocNameAsTheSingleLineField()
        {
            JObject info = JObject.Parse(Site.Get(Service + "/anymap?f=json"));
            Assert.That((string)info["singleLineAddressField"]["name"], Is.EqualTo("LOC_NAME"));
        }

        [Test]
        public void FindAddressCandidatesSearchesTheLayersAnnotationsByName()
        {
            // A random ACLSID gives fresh MA and MANN table names on each run, so rows left from
            // earlier runs do not change the counts.
            int aclsid = new Random().Next(100000, 999999);
            string layer = "地名" + aclsid;
            Execute("insert into MPDB_ACLS(ACLSID, Name) values(@p0, @p1)", aclsid, layer);
            Execute("create table MA" + aclsid + " (OID int, LOC_NAME nvarchar(100), LOC_WIDTH float, LOC_HEIGHT float)");
            Execute("create table MANN" + aclsid + " (AnnID int, X float, Y float)");
            // Each name row and annotation point share an id (OID 1 with AnnID 1). Row 1 is 20
            // wide and 10 high at point 100,200.
            Execute("insert into MA" + aclsid + " values(1, @p0, 20, 10)", "人民路水厂");
            Execute("insert into MANN" + aclsid + " values(1, 100, 200)");
            // This name does not contain the search text, which is why total is 1, not 2.
            Execute("insert into MA" + aclsid + " values(2, @p0, 4, 4)", "解放大道");
            Execute("insert into MANN" + aclsid + " values(2, 5, 5)");

            JObject result = JObject.Parse(Site.Get(Service + "/anymap/findAddressCandidates?f=json&LOC_NAME=" +
                Uri.EscapeDataString("人民路") + "&layerName=" + Uri.EscapeDataString(layer) + "&page_size=10&page_num=1"));

            Assert.That((int)result["total"], Is.EqualTo(1));
            Assert.That((int)result["spatialReference"]["wkid"], Is.EqualTo(4526));
            JToken candidate = result["candidates"].Single();
            Assert.That((string)candidate["address"], Is.EqualTo("人民路水厂"));
            Assert.That((double)candidate["score"], Is.EqualTo(100));
            Assert.That((double)candidate["location"]["x"], Is.EqualTo(100));
            Assert.That((double)candidate["location"]["y"], Is.EqualTo(200));
            // The extent is the annotation point plus or minus half the row's size: x 100±20/2
            // gives 90..110, y 200±10/2 gives 195..205.
            Assert.That((double)candidate["extent"]["xmin"], Is.EqualTo(90));
            Assert.That((double)candidate["extent"]["xmax"], Is.EqualTo(110));
            Assert.That((double)candidate["extent"]["ymin"], Is.EqualTo(195));
            Assert.That((double)candidate["extent"]["ymax"], Is.EqualTo(205));
        }

        [Test]
        public void FindAddressCandidatesWithoutTextOrOfAnUnknownLayerFindsNothing()
        {
            // The search text is a single space and the paging values are empty. The reply still
            // has total 0, an empty list and wkid 4526, and no error.
            JObject result = JObject.Parse(Site.Get(Service + "/anymap/findAddressCandidates?f=json&LOC_NAME=%20&layerName=x&page_size=&page_num="));
            Assert.That((int)result["total"], Is.EqualTo(0));
            Assert.That(result["candidates"], Is.Empty);
            Assert.That((int)result["spatialReference"]["wkid"], Is.EqualTo(4526));

            // A random GUID in the layer name makes sure no layer has that name.
            result = JObject.Parse(Site.Get(Service + "/anymap/findAddressCandidates?f=json&LOC_NAME=abc&layerName=none-" + Guid.NewGuid().ToString("N") + "&page_size=&page_num="));
            Assert.That((int)result["total"], Is.EqualTo(0));
            Assert.That(result["candidates"], Is.Empty);
        }

        [Test]
        public void CoordinateTransProjectsOnTheSolutionsParametersAndReverseUndoesIt()
        {
            JObject xy = JObject.Parse(Site.Get(Service + "/CoordinateTrans?B=30&L=114.1"));
            // x is the northing, y the easting with its 500000 m false easting.
            Assert.That((double)xy["x"], Is.EqualTo(3320117.6).Within(0.5));
            // 509648.6 minus the 500000 false easting leaves 9648.6 m, the distance of 0.1° of
            // longitude east of meridian 114 at latitude 30.
            Assert.That((double)xy["y"], Is.EqualTo(509648.6).Within(0.5));

            JObject bl = JObject.Parse(Site.Get(Service + "/CoordinateTransReverse?x=" + N(xy["x"]) + "&y=" + N(xy["y"])));
            Assert.That((double)bl["B"], Is.EqualTo(30).Within(1e-7));
            Assert.That((double)bl["L"], Is.EqualTo(114.1).Within(1e-7));
        }

        [Test]
        public void CoordinateTransAppUsesTheHandheldParametersAndReverseAppUndoesIt()
        {
            JObject solution = JObject.Parse(Site.Get(Service + "/CoordinateTrans?B=30&L=114.1"));
            // 117.1 about 117 projects as 114.1 about 114 does, then shifted by the four parameters.
            JObject xy = JObject.Parse(Site.Get(Service + "/CoordinateTrans_App?B=30&L=117.1"));
            // Both points lie 0.1° east of their own meridian, so the projections match. Only the
            // four-parameter shift of 1000 north and 2000 east is left.
            Assert.That((double)xy["x"], Is.EqualTo((double)solution["x"] + 1000).Within(0.01));
            Assert.That((double)xy["y"], Is.EqualTo((double)solution["y"] + 2000).Within(0.01));

            JObject bl = JObject.Parse(Site.Get(Service + "/CoordinateTransReverse_APP?x=" + N(xy["x"]) + "&y=" + N(xy["y"])));
            Assert.That((double)bl["B"], Is.EqualTo(30).Within(1e-7));
            Assert.That((double)bl["L"], Is.EqualTo(117.1).Within(1e-7));
        }

        [Test]
        public void ToGoogleExtentTurnsBothCornersIntoGcj02Mercator()
        {
            // The extent JSON puts the easting in x and the northing in y, while
            // CoordinateTransReverse takes x as northing. So this converts the lower-left corner
            // 509000 east, 3320000 north.
            JObject corner = JObject.Parse(Site.Get(Service + "/CoordinateTransReverse?x=3320000&y=509000"));
            JObject expected = JObject.Parse(Site.Get(Service + "/WGS84ToGCJ02Mercator?B=" + N(corner["B"]) + "&L=" + N(corner["L"])));

            JObject fromJson = JObject.Parse(Site.Get(Service + "/ToGoogleExtent?pipenetExtentJson=" +
                Uri.EscapeDataString("{\"xmin\":509000,\"ymin\":3320000,\"xmax\":510000,\"ymax\":3321000}")));
            JObject fromBbox = JObject.Parse(Site.Get(Service + "/ToGooglebboxExtent?bbox=509000,3320000,510000,3321000"));

            Assert.That((double)fromJson["xmin"], Is.EqualTo((double)expected["x"]).Within(0.01));
            Assert.That((double)fromJson["ymin"], Is.EqualTo((double)expected["y"]).Within(0.01));
            // 1000 m of Gauss width becomes about 1154 m, because Mercator stretches by 1/cos 30°
            // ≈ 1.1547 at this latitude.
            Assert.That((double)fromJson["xmax"] - (double)fromJson["xmin"], Is.EqualTo(1154).Within(5));
            foreach (string key in new[] { "xmin", "ymin", "xmax", "ymax" })
                Assert.That((double)fromBbox[key], Is.EqualTo((double)fromJson[key]).Within(1e-6), key);
        }

        [Test]
        public void GaussProjectForwardAndBackwardAreInverseAndWrapACallback()
        {
            // The input is longitude,latitude pairs, and the output is easting,northing pairs, the
            // other order from CoordinateTrans. An empty callback returns plain comma-separated
            // text.
            double[] en = Numbers(Site.Get(Service + "/GaussProjectForward?ellipsoidType=CGCS2000&middleLine=114&lonlat=114.1,30,113.9,31&callback="));
            Assert.That(en.Length, Is.EqualTo(4));
            Assert.That(en[0], Is.EqualTo(509648.6).Within(0.5));
            Assert.That(en[1], Is.EqualTo(3320117.6).Within(0.5));
            // The second point, 113.9, lies west of meridian 114, so its easting is below the
            // 500000 false easting.
            Assert.That(en[2], Is.LessThan(500000));

            string wrapped = Site.Get(Service + "/GaussProjectBackward?ellipsoidType=CGCS2000&middleLine=114&xy=" +
                string.Join(",", en.Select(v => v.ToString("R", CultureInfo.InvariantCulture))) + "&callback=jQuery.cb_1");
            Assert.That(wrapped, Does.StartWith("jQuery.cb_1(\"").And.EndWith("\")"));
            // Takes off the callback name, the opening parenthesis and quote, and the closing
            // quote and parenthesis, leaving the number list.
            double[] lonlat = Numbers(wrapped.Substring("jQuery.cb_1(\"".Length, wrapped.Length - "jQuery.cb_1(\"\")".Length));
            Assert.That(lonlat, Is.EqualTo(new[] { 114.1, 30, 113.9, 31 }).Within(1e-8));
        }

        [Test]
        public void GaussProjectRefusesACallbackThatIsNoNameAndAnUnknownEllipsoid()
        {
            // "cb(1)" holds parentheses and "1cb" starts with a digit. The route returns 400 for
            // both and does not wrap the output in them.
            using (var response = Site.Send("GET", Service + "/GaussProjectForward?ellipsoidType=CGCS2000&middleLine=114&lonlat=114.1,30&callback=" + Uri.EscapeDataString("cb(1)")))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.BadRequest));
            using (var response = Site.Send("GET", Service + "/GaussProjectBackward?ellipsoidType=CGCS2000&middleLine=114&xy=509648,3320117&callback=1cb"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.BadRequest));
            // An unknown ellipsoid gets 500, not 400, and the error text carries the name that was
            // sent.
            using (var response = Site.Send("GET", Service + "/GaussProjectForward?ellipsoidType=Krasovsky&middleLine=114&lonlat=114.1,30&callback="))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                Assert.That(Site.Read(response), Does.Contain("未知的椭球类型Krasovsky"));
            }
        }

        [Test]
        public void Wgs84ToGcj02OffsetsInChinaAndGcj02MercatorComesBack()
        {
            JObject gcj = JObject.Parse(Site.Get(Service + "/WGS84ToGCJ02?B=30&L=114"));
            // Inside China the shifted point moves east by 0.001–0.01° and south by the same
            // range.
            Assert.That((double)gcj["L"] - 114, Is.InRange(0.001, 0.01));
            Assert.That((double)gcj["B"] - 30, Is.InRange(-0.01, -0.001));
            JObject abroad = JObject.Parse(Site.Get(Service + "/WGS84ToGCJ02?B=48.85&L=2.35"));
            // The point outside China comes back unchanged. It is compared exactly, with no
            // tolerance.
            Assert.That((double)abroad["L"], Is.EqualTo(2.35));
            Assert.That((double)abroad["B"], Is.EqualTo(48.85));

            JObject mercator = JObject.Parse(Site.Get(Service + "/WGS84ToGCJ02Mercator?B=30&L=114"));
            // Web Mercator of the GCJ-02 point: x = R * lon in radians.
            Assert.That((double)mercator["x"], Is.EqualTo(6378137 * (double)gcj["L"] * Math.PI / 180).Within(0.01));
            JObject back = JObject.Parse(Site.Get(Service + "/GCJ02MercatorToWGS84?x=" + N(mercator["x"]) + "&y=" + N(mercator["y"])));
            Assert.That((double)back["L"], Is.EqualTo(114).Within(1e-7));
            Assert.That((double)back["B"], Is.EqualTo(30).Within(1e-7));
        }

        [Test]
        public void Bd09MercatorToGcjRemovesBaidusOffset()
        {
            // Mercator of the BD-09 point 114.0065, 30.006, which lies about Baidu's offset from 114, 30.
            double x = 6378137 * 114.0065 * Math.PI / 180;
            // Spherical Mercator northing R·ln(tan(π/4 + φ/2)). Here 30.006·π/360 is φ/2 in
            // radians.
            double y = 6378137 * Math.Log(Math.Tan(Math.PI / 4 + 30.006 * Math.PI / 360));
            JObject gcj = JObject.Parse(Site.Get(Service + "/BD09MercatorToGCjWGS?x=" + x.ToString("R", CultureInfo.InvariantCulture) + "&y=" + y.ToString("R", CultureInfo.InvariantCulture)));
            // The 0.001° tolerance only asks that the removed offset land near the GCJ-02 point,
            // not on an exact inverse.
            Assert.That((double)gcj["L"], Is.EqualTo(114).Within(0.001));
            Assert.That((double)gcj["B"], Is.EqualTo(30).Within(0.001));
        }

        [Test]
        public void GetLoclineBuildsTheTreeOfTheLocationLinesAndRefusesAMapWithoutThem()
        {
            // Both maps are put in place before the requests: sample has the location-line layer
            // and HydModel does not.
            GisMaps.Put("sample");
            GisMaps.Put("HydModel");
            JArray tree = JArray.Parse(Site.Get(Service + "/sample/GetLocline?keyfield=" + Uri.EscapeDataString("城东")));
            // Each district is flattened to "name>children", so the one expected entry says that a
            // single district matched, with one street under it.
            Assert.That(tree.Select(l => (string)l["name"] + ">" + string.Join(",", l["children"].Select(c => (string)c["name"]))), Is.EqualTo(new[] { "城东区>东街" }));
            Assert.That(tree[0]["geometry"]["rings"][0].Count(), Is.EqualTo(5));
            // Streets are leaves, so their children field is JSON null and not an empty array.
            Assert.That((string)tree[0]["children"][0]["children"].Type.ToString(), Is.EqualTo("Null"));
            // Only the street matches: its district is filled in above it, without a shape.
            tree = JArray.Parse(Site.Get(Service + "/sample/GetLocline?keyfield=" + Uri.EscapeDataString("东街")));
            Assert.That((string)tree[0]["name"] + ">" + (string)tree[0]["children"][0]["name"], Is.EqualTo("城东区>东街"));
            // A district added only to hold a matching street has a null geometry.
            Assert.That(tree[0]["geometry"].Type, Is.EqualTo(JTokenType.Null));

            using (var response = Site.Send("GET", Service + "/HydModel/GetLocline?keyfield=x"))
            {
                // A map without the location-line layer gives a 500 status whose body names the
                // missing layer.
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("图层不存在：定位线"));
            }
        }
    }
}
