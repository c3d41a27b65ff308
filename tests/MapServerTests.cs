using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 059_CityServerMapServer at rest/services/mapserver.svc (CityServer.MapServer): the water
    /// service areas, kept as the GIS server's location lines ("state:name", tests/GisMaps/sample.json).
    /// </summary>
    [TestFixture]
    public class MapServerTests
    {
        private const string Service = "/rest/services/mapserver.svc";

        [Test]
        public void ServicePlacesAreTheLocationLinesWithAStateFilteredByIt()
        {
            GisMaps.Put("sample");
            JObject all = JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state="));
            Assert.That((bool)all["success"], Is.True);
            // ":城东区" names no state, so only ":城东区:东街" is a service area (state 城东区, name 东街).
            Assert.That(all["list"].Select(p => (string)p["State"] + ":" + p["Name"] + ":" + p["ID"]), Is.EqualTo(new[] { "城东区:东街:2" }));
            Assert.That(JObject.Parse((string)all["list"][0]["Geometry"])["rings"][0].Count(), Is.EqualTo(4));
            Assert.That(JObject.Parse(Site.Get(Service + "/sample/GetServicePlaceInfo?state=" + System.Uri.EscapeDataString("城西区")))["list"].Count(), Is.EqualTo(0));
        }
    }
}
