/*
 * These tests drive the BaiduV2 REST service over HTTP and check both its replies and the requests
 * it passes on. One-time setup fills a shared BaiduMapData with three places and starts two
 * gateways: one on port 8120 that also geocodes addresses, and one on every interface at 8121 that
 * also converts coordinates under citykey. Many tests do not hard-code pipe-network points; they
 * fetch the expected point from BdLL2Pipenet through Pipenet, so they check that the endpoints
 * agree with each other. The fixture state is shared and some tests change it, so tests note each
 * gateway's Received count before a call and read only what comes after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 005_CityServerBaiduv2 at rest/services/BaiduV2.svc (the URL its pages name): Baidu's web APIs
    /// fetched through the server proxy (069's proxy.svc, ConfCenter/default/CityServerProxy.xml) at the
    /// addresses of BaiduAPIConfig.xml (the outside web API stand-in on 127.0.0.1:8120) or, for the hosts the
    /// code names itself, through the defaultProxy on 127.0.0.1:8121 (the stand-in again), answering from the
    /// places given below; points in the pipe network on the solution's transform
    /// (ConfCenter/default/trans_params.json), or a client's own (Web4Config.xml, trans_params/mobile.json:
    /// 1000 m east, 2000 m north).
    /// </summary>
    [TestFixture]
    public class BaiduV2Tests
    {
        private const string Service = "/rest/services/BaiduV2.svc";
        /// <summary>
        /// Each gateway records the requests it is sent in Received, one entry per request, indexed
        /// by parameter name.
        /// </summary>
        private SmsGateway local, named;
        /// <summary>
        /// One instance serves the whole fixture, so keys, texts and speech results a test adds
        /// stay in place for the tests that run after it.
        /// </summary>
        private readonly BaiduMapData data = new BaiduMapData();

        /// <summary>
        /// Plant and Station have addresses in 天津市, the city the service sends as city and region;
        /// Outside lies elsewhere and is used for filtering and for a row that already has a point.
        /// </summary>
        private static readonly BaiduPlace Plant = new BaiduPlace { Name = "东湖水厂", Address = "天津市东湖路1号", Telephone = "022-1", Lng = 114.3712, Lat = 30.5561 };
        private static readonly BaiduPlace Station = new BaiduPlace { Name = "青山加压站", Address = "天津市青山路8号", Telephone = "022-2", Lng = 114.4011, Lat = 30.6302 };
        private static readonly BaiduPlace Outside = new BaiduPlace { Name = "外地水厂", Address = "他市湖滨路2号", Lng = 113.1, Lat = 29.5 };

        [OneTimeSetUp]
        public void Start()
        {
            data.Places.AddRange(new[] { Plant, Station, Outside });
            // Keyed by address, so addresses must be distinct or ToDictionary throws; each value
            // is a longitude, latitude pair.
            var places = data.Places.ToDictionary(p => p.Address, p => new KeyValuePair<double, double>(p.Lng, p.Lat));
            local = new SmsGateway("http://127.0.0.1:8120/").BaiduMap(data).BaiduGeocoder(places);
            // The asterisk prefix makes this gateway listen on every host interface, not only
            // loopback.
            named = new SmsGateway("http://*:8121/").BaiduMap(data).BaiduGeoconv("citykey");
        }

        [OneTimeTearDown]
        public void Stop()
        {
            // Releases both listening ports once all tests in the fixture have run.
            local.Dispose();
            named.Dispose();
        }

        /// <summary>
        /// Percent-encodes the value so Chinese addresses and the comma in coordinate lists survive
        /// in a query string or form body.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Round-trip format with the invariant culture, so 114.3712 is always written as
        /// "114.3712" with a dot and parses back to the same double.
        /// </summary>
        private static string N(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>The pipe network point of a BD-09 point, as BdLL2Pipenet gives it.</summary>
        private static JObject Pipenet(BaiduPlace place)
        {
            // Returns the {x, y} object the other tests treat as the reference point.
            return JObject.Parse(Site.Get(Service + "/BdLL2Pipenet?lon=" + N(place.Lng) + "&lat=" + N(place.Lat)));
        }

        [Test]
        public void PipenetPointsGoBackToTheBaiduPointTheyCameFrom()
        {
            JObject xy = Pipenet(Plant);
            // Sends the pipe-network numbers back through the inverse conversion, whose result is
            // an array whose first entry holds x as longitude and y as latitude.
            JObject back = JObject.Parse(Site.Get(Service + "/Pipenet2BdLL?x=" + N((double)xy["x"]) + "&y=" + N((double)xy["y"])));
            Assert.That((int)back["status"], Is.EqualTo(0));
            Assert.That((double)back["result"][0]["x"], Is.EqualTo(Plant.Lng).Within(1e-6));
            Assert.That((double)back["result"][0]["y"], Is.EqualTo(Plant.Lat).Within(1e-6));
            // Easting about 500 km on the 114th meridian, northing that of latitude 30.5.
            Assert.That((double)xy["x"], Is.EqualTo(535000).Within(5000));
            Assert.That((double)xy["y"], Is.EqualTo(3380000).Within(10000));
        }

        [Test]
        public void PipenetPointIsRefusedANonNumericLongitude()
        {
            // Send hands back the response rather than throwing, so the test can check its status;
            // any status other than 200 passes.
            using (var response = Site.Send("GET", Service + "/BdLL2Pipenet?lon=east&lat=30.5"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void GeocoderAddsThePipenetPointOfTheAddressInTheCity()
        {
            // Other tests also call this gateway, so only requests from this offset on belong to
            // this test.
            int asked = local.Received.Count;
            JObject get = JObject.Parse(Site.Get(Service + "/Geocoder?address=" + Q(Plant.Address)));
            // The same lookup sent as a form POST must give the same kind of answer as the GET.
            JObject post = JObject.Parse(Site.Post(Service + "/Geocoder", "address=" + Q(Station.Address), "application/x-www-form-urlencoded"));
            Assert.That((int)get["status"], Is.EqualTo(0), get.ToString());
            Assert.That((double)get["result"]["location"]["lng"], Is.EqualTo(Plant.Lng));
            // Comparing the JSON text checks keys, order and number formatting, not only the
            // values.
            Assert.That(get["result"]["xyLocation"].ToString(), Is.EqualTo(Pipenet(Plant).ToString()));
            Assert.That(post["result"]["xyLocation"].ToString(), Is.EqualTo(Pipenet(Station).ToString()));
            var request = local.Received[asked];
            // The service forwards the address with the city and key added.
            Assert.That(new[] { request["address"], request["city"], request["ak"] }, Is.EqualTo(new[] { Plant.Address, "天津市", "citykey" }));
        }

        [Test]
        public void GeocoderPassesOnAnAddressTheApiDoesNotKnow()
        {
            // This address is not among the places, so the API's failure status and null result
            // must come back unchanged.
            JObject reply = JObject.Parse(Site.Get(Service + "/Geocoder?address=" + Q("天津市无名路")));
            Assert.That((int)reply["status"], Is.EqualTo(1));
            Assert.That(reply["result"], Is.Null);
        }

        [Test]
        public void GeocoderReverseAsksTheAddressOfAPipenetPoint()
        {
            JObject xy = Pipenet(Station);
            // The location is "x,y" in pipe-network units; the service must convert it to a map
            // point before asking for the address.
            JObject reply = JObject.Parse(Site.Get(Service + "/GeocoderReverse?location=" + N((double)xy["x"]) + "," + N((double)xy["y"])));
            Assert.That((string)reply["result"]["formatted_address"], Is.EqualTo(Station.Address));
        }

        [Test]
        public void GeocoderReverseIsRefusedALocationWithoutTwoNumbers()
        {
            // A single number with no comma cannot be split into two coordinates.
            using (var response = Site.Send("GET", Service + "/GeocoderReverse?location=3380000"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void PlaceSearchTakesTheNextKeyWhenOneIsSpentAndAddsSuggestionsOnce()
        {
            // With placekey1 marked spent, the first search fails and the service must retry with
            // placekey2; the key stays spent for later tests.
            data.SpentKeys.Add("placekey1");
            int asked = local.Received.Count, suggested = named.Received.Count;
            JObject reply = JObject.Parse(Site.Get(Service + "/PlaceSearch?query=" + Q("水厂") + "&page_size=10&page_num=0&client=web"));
            Assert.That((int)reply["status"], Is.EqualTo(0), reply.ToString());
            // Only the city's places (the client's cityName is the region), the suggestion's copy not repeated.
            Assert.That(reply["results"].Select(r => (string)r["name"]), Is.EqualTo(new[] { Plant.Name }));
            Assert.That(reply["results"][0]["xyLocation"].ToString(), Is.EqualTo(Pipenet(Plant).ToString()));
            // All searches this call caused, in order: the spent key first, then the next one.
            var searches = local.Received.Skip(asked).ToList();
            Assert.That(searches.Select(r => r["ak"]), Is.EqualTo(new[] { "placekey1", "placekey2" }));
            Assert.That(searches.Last()["region"], Is.EqualTo("天津市"));
            // The suggestion request goes to the other gateway, exactly once and only with the key
            // that worked.
            Assert.That(named.Received.Skip(suggested).Select(r => r["ak"]), Is.EqualTo(new[] { "placekey2" }), "the suggestion");

            // One match with a page size of 10 fills only page 0, so asking for page 1 yields
            // status 1.
            JObject post = JObject.Parse(Site.Post(Service + "/PlaceSearch", "query=" + Q("加压站") + "&page_size=10&page_num=1&client=web", "application/x-www-form-urlencoded"));
            Assert.That((int)post["status"], Is.EqualTo(1), "page 1 of one place holds none");
        }

        [Test]
        public void PlaceSearchIsRefusedMoreThanAHundredAPage()
        {
            int asked = local.Received.Count;
            // A page size of 101 gets an empty body, and the check below confirms nothing was
            // forwarded.
            Assert.That(Site.Get(Service + "/PlaceSearch?query=" + Q("水厂") + "&page_size=101&page_num=0&client=web"), Is.Empty);
            Assert.That(local.Received.Count, Is.EqualTo(asked));
        }

        [Test]
        public void BaiduDataConvertDrawsTheResultsOnTheClientsTransform()
        {
            // The second entry has no location, so the total counts only the first, giving 1.
            string results = "[{\"name\":\"a\",\"location\":{\"lng\":" + N(Plant.Lng) + ",\"lat\":" + N(Plant.Lat) + "}},{\"name\":\"no point\"}]";
            JObject web = JObject.Parse(Site.Post(Service + "/BaiduDataConvert?client=web", results));
            JObject mobile = JObject.Parse(Site.Post(Service + "/BaiduDataConvert?client=mobile", results));
            Assert.That((int)web["total"], Is.EqualTo(1));
            Assert.That(web["results"][0]["xyLocation"].ToString(), Is.EqualTo(Pipenet(Plant).ToString()));
            // The mobile transform must give x larger by 2000 and y larger by 1000 than the web
            // one, within a millimetre.
            Assert.That((double)mobile["results"][0]["xyLocation"]["x"] - (double)web["results"][0]["xyLocation"]["x"], Is.EqualTo(2000).Within(1e-3));
            Assert.That((double)mobile["results"][0]["xyLocation"]["y"] - (double)web["results"][0]["xyLocation"]["y"], Is.EqualTo(1000).Within(1e-3));
        }

        [Test]
        public void BaiduDataConvertIsRefusedResultsWithoutPoints()
        {
            // Once every entry lacks a point, the service refuses the request instead of returning
            // an empty list.
            using (var response = Site.Send("POST", Service + "/BaiduDataConvert?client=web", "[{\"name\":\"a\"}]"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void CoordsConvPassesOnTheApisConversion()
        {
            JObject reply = JObject.Parse(Site.Get(Service + "/CoordsConv?coords=" + Q("114.1,30.5") + "&from=1&to=5"));
            // The expected point is computed locally with the same helper, and the reply must
            // match it to 1e-9.
            double[] bd = SmsGateway.ToBd09(114.1, 30.5);
            Assert.That((int)reply["status"], Is.EqualTo(0), reply.ToString());
            Assert.That(new[] { (double)reply["result"][0]["x"], (double)reply["result"][0]["y"] }, Is.EqualTo(bd).Within(1e-9));
            // With from=3 the API's status 21 is passed back as it stands.
            Assert.That((int)JObject.Parse(Site.Get(Service + "/CoordsConv?coords=" + Q("114.1,30.5") + "&from=3&to=5"))["status"], Is.EqualTo(21));
        }

        [Test]
        public void GetBaiduPlaceConfigAnswersTheCityAndThePlaceKeys()
        {
            JObject reply = JObject.Parse(Site.Get(Service + "/GetBaiduPlaceConfig?client=web"));
            Assert.That((string)reply["city"], Is.EqualTo("天津市"));
            // The place keys come back joined by commas, in the order they are tried.
            Assert.That((string)reply["aks"], Is.EqualTo("placekey1,placekey2"));
        }

        [Test]
        public void TheJavaScriptApiLoadsItsScriptsThroughThisService()
        {
            // Script addresses are rewritten so the browser fetches them through BdJSRedirect,
            // with the original URL appended after the question mark.
            string redirect = Site.Root + Service + "/BdJSRedirect?";
            string loader = Site.Get(Service + "/BdAPI");
            Assert.That(loader, Does.Contain("src=\"" + redirect + "http://api.map.baidu.com/getscript?v=2.0&ak=citykey\""));

            // Setting Texts for a path makes the map data answer that path with this body and
            // content type.
            data.Texts["/getscript"] = new KeyValuePair<string, string>(
                "var u=\"http://api.map.baidu.com/images/blank.gif\";a.style.display=\"none\";b.onclick=function(){a.U()};", "text/javascript");
            string script = Site.Get(Service + "/BdJSRedirect?http://api.map.baidu.com/getscript?v=2.0&ak=citykey");
            Assert.That(named.Received.Last()["ak"], Is.EqualTo("citykey"));
            // The returned script routes the image URL through BdJSRedirect2, replaces
            // a.style.display="none" with display="block" and makes the click handler call
            // closePanorama.
            Assert.That(script, Is.EqualTo("var u=\"" + redirect.Replace("BdJSRedirect?", "BdJSRedirect2?")
                + "http://api.map.baidu.com/images/blank.gif\";display=\"block\";b.onclick=function(){closePanorama()};"));
            // A URL whose host is not the map API's host gets an empty body.
            Assert.That(Site.Get(Service + "/BdJSRedirect?http://127.0.0.1:8120/getscript?v=2.0&ak=citykey"), Is.Empty, "an address off the map API's host");
        }

        [Test]
        public void TheJavaScriptApisModulesComeWithoutTheCopyright()
        {
            // Binary resources pass through unchanged; the first four bytes must be the PNG
            // signature.
            byte[] logo = Site.GetBytes(Service + "/BdJSRedirect2?http://api.map.baidu.com/images/copyright_logo.png");
            Assert.That(logo.Take(4), Is.EqualTo(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }));

            data.Texts["/getmodules"] = new KeyValuePair<string, string>("{\"m\":\"s.cssText='width:77px;height:32px;'+a.providerName+'x'\"}", "application/json");
            string modules = Site.Get(Service + "/BdJSRedirect2?http://api.map.baidu.com/getmodules?v=2.0&mod=pano");
            // The width and height are set to zero, display:none is added, and the a.providerName
            // term is removed.
            Assert.That(modules, Is.EqualTo("{\"m\":\"s.cssText='width:0px;height:0px;display:none;'+'x'\"}"));
            Assert.That(Site.Get(Service + "/BdJSRedirect2?http://127.0.0.1:8120/getmodules?v=2.0&mod=pano"), Is.Empty, "an address off the map API's host");
        }

        [Test]
        public void BdPanoramaPageLoadsTheApiAndCallsBackTheNamedApp()
        {
            // The app name contains a double quote to check that the page escapes it inside its
            // script.
            string page = Site.Get(Service + "/BdPanorama.html?swfobject=" + Q("map\"App"));
            // The loader script is taken from the absolute address of BdAPI on this site.
            Assert.That(page, Does.Contain("src=\"http://127.0.0.1:8117/CityInterface/rest/services/BaiduV2.svc/BdAPI\""));
            Assert.That(page, Does.Contain("getElementById(\"map\\\"App\")"));
        }

        [Test]
        public void BatchGeocoderFillsThePointsOfTheRowsWithout()
        {
            // A random suffix keeps this table apart from one left behind by an earlier run.
            string table = "BATCHGEO" + new Random().Next(1000, 9999);
            Execute("create table " + table + " (地址 nvarchar(100), 坐标 nvarchar(100))");
            // Four rows: a null point, an empty point, an address the API does not know, and a row
            // that already has a point.
            Execute("insert into " + table + " (地址, 坐标) values (@p0, null), (@p1, ''), (@p2, null), (@p3, '1,2')",
                Plant.Address, Station.Address, "天津市无名路", Outside.Address);
            Execute("delete from SYSDATADICTIONARY where NODENAME = @p0", "批量地理编码");
            // The dictionary value names the table, the address column and the point column for
            // BatchGeocoder; the delete before it leaves a single such entry.
            Execute("insert into SYSDATADICTIONARY (PARENTID, NODENAME, NODEVALUE) values (0, @p0, @p1)", "批量地理编码", table + ",地址,坐标");
            try
            {
                Assert.That(Site.Get(Service + "/BatchGeocoder"), Is.EqualTo("success"));
                foreach (BaiduPlace place in new[] { Plant, Station })
                {
                    JObject xy = Pipenet(place);
                    // Filled points are written as "x,y" using invariant-culture default
                    // formatting.
                    Assert.That(Scalar("select 坐标 from " + table + " where 地址 = @p0", place.Address), Is.EqualTo(((double)xy["x"]).ToString(CultureInfo.InvariantCulture) + "," + ((double)xy["y"]).ToString(CultureInfo.InvariantCulture)));
                }
                // A failed lookup leaves the column NULL.
                Assert.That(Scalar("select 坐标 from " + table + " where 地址 = @p0", "天津市无名路"), Is.EqualTo(DBNull.Value));
                // A row that already has a point is left as it was.
                Assert.That(Scalar("select 坐标 from " + table + " where 地址 = @p0", Outside.Address), Is.EqualTo("1,2"));
            }
            finally
            {
                // Cleanup runs even when an assertion fails, so the dictionary entry and the table
                // do not outlive the test.
                Execute("delete from SYSDATADICTIONARY where NODENAME = @p0", "批量地理编码");
                Execute("drop table " + table);
            }
        }

        [Test]
        public void SpeechRecognitionAnswersTheApisText()
        {
            // Five bytes encoded as Base64; registering this string in Speech sets the text the
            // API will return for it.
            string speech = Convert.ToBase64String(new byte[] { 1, 2, 3, 4, 5 });
            data.Speech[speech] = "东湖路爆管";
            // len must equal the number of decoded bytes, here 5.
            string body = "{\"format\":\"pcm\",\"rate\":16000,\"dev_pid\":1537,\"channel\":1,\"token\":\"t\",\"cuid\":\"c\",\"len\":5,\"speech\":\"" + speech + "\"}";
            JObject reply = JObject.Parse(Site.Post(Service + "/SpeechRecognition", body));
            Assert.That((int)reply["err_no"], Is.EqualTo(0), reply.ToString());
            Assert.That((string)reply["result"][0], Is.EqualTo("东湖路爆管"));
        }
    }
}
