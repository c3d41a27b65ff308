using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 066's pattern server (rest/services/patternserver.svc): WGS84 longitude and latitude to and from the
    /// Gauss plane of meridian 120, for points, point lists, lines and bands.
    /// </summary>
    [TestFixture]
    public class PatternServerTests
    {
        private const string Service = "/rest/services/patternserver.svc/";

        private static JObject Post(string operation, string json)
        {
            return JObject.Parse(Site.Post(Service + operation, json));
        }

        [Test]
        public void PointsGoToThePlaneAndBack()
        {
            JObject xy = Post("GetCoorTransToXY", "[{\"OID\":7,\"b\":30.25,\"l\":120.15}]");
            Assert.That((string)xy["say"]["statusCode"], Is.EqualTo("0000"));
            JToken p = xy["getMe"][0];
            Assert.That((int)p["OID"], Is.EqualTo(7));
            // 0.15 degrees east of the central meridian: about 14.4 km east of the false easting of 500 km.
            Assert.That((double)p["x"], Is.EqualTo(514436.5).Within(1.0));
            Assert.That((double)p["y"], Is.EqualTo(3347836.6).Within(1.0));

            JObject bl = Post("BatchGetCoorTransToBL", "[[{\"OID\":7,\"x\":" + (double)p["x"] + ",\"y\":" + (double)p["y"] + "}],[]]");
            JToken back = bl["getMe"][0][0];
            Assert.That((double)back["b"], Is.EqualTo(30.25).Within(1e-6));
            Assert.That((double)back["l"], Is.EqualTo(120.15).Within(1e-6));
            Assert.That(bl["getMe"][1], Is.Empty);

            JObject point = Post("GePointCoorTransToXY", "[[120.15,30.25]]");
            Assert.That((double)point["getMe"][0][0], Is.EqualTo((double)p["x"]).Within(1e-6));
            JObject line = Post("GetLineCoorTransToXY", "[[[[120.15,30.25],[120.0,30.0]]]]");
            Assert.That((double)line["getMe"][0][0][1][0], Is.EqualTo(500000.0).Within(1e-3));

            // No body: the list is null and the job fails.
            Assert.That((int)Site.Send("POST", Service + "GetCoorTransToXY", "", "application/json").StatusCode, Is.EqualTo(500));
        }
    }
}
