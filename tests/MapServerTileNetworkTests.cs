using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 059_CityServerMapServer's tiles asked the SuperMap and WMTS ways and its vector tiles (on the map service
    /// mapdrawing: tiles of 256 pixels, levels 0 and 1; see MapServerMapTests), and its queries along the pipes of
    /// the map service waternet (P1..P4 along the x axis from 0 to 400, P5 from 200,0 up to 200,100; the drainage
    /// pipes D1, D2 at y 300; see GPServerNetworkTests).
    /// </summary>
    [TestFixture]
    public class MapServerTileNetworkTests
    {
        private const string Service = "/rest/services/mapserver.svc/";

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string Point(double x, double y)
        {
            return Q("{\"x\":" + x + ",\"y\":" + y + "}");
        }

        [Test]
        public void SuperMapAndSuperWmtsTilesAreTheMapsTilesAndAMissingLevelIsRefused()
        {
            GisMaps.Put("mapdrawing");
            byte[] tile = Site.GetBytes(Service + "mapdrawing/tile/1/0/1?blankTile=true");
            Assert.That(Site.GetBytes(Service + "mapdrawing/SuperMap/tile/1/0/1?blankTile=true&superIp=a&superPort=1&superRestName=r"), Is.EqualTo(tile));
            string wmts = Service + "mapdrawing/SuperWMTS?Layer=mapdrawing&SERVICE=WMTS&TileRow=0&TileCol=1&VERSION=1.0.0&TileMatrixSet=s&STYLE=default&TileMatrix={0}&REQUEST=GetTile";
            Assert.That(Site.GetBytes(string.Format(wmts, Q("EPSG:4526:1"))), Is.EqualTo(tile));
            using (var refused = Site.Send("GET", string.Format(wmts, "7")))
            {
                Assert.That(refused.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                Assert.That(Site.Read(refused), Does.Contain("没有该级切片"));
            }
        }

        /// <summary>Alone: OgcServicesTests puts and deletes the folder mut too.</summary>
        [Test, NonParallelizable]
        public void VectorTilesAreTheFilesOfTheirFolderAndAMissingOneAnswersNothing()
        {
            string root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            string mut = Path.Combine(root, "mut"), muvt = Path.Combine(root, "muvt");
            try
            {
                Directory.CreateDirectory(Path.Combine(mut, "tilevt", "3", "2"));
                File.WriteAllText(Path.Combine(mut, "tilevt", "3", "2", "5.x-protobuf"), "mut 3/2/5");
                Directory.CreateDirectory(Path.Combine(muvt, "tilevt", "3", "2"));
                File.WriteAllText(Path.Combine(muvt, "tilevt", "3", "2", "5.pbf"), "muvt 3/2/5");
                string wmts = Service + "WMTS_MUT10?mapServerName=tilevt.mut&Layer=tilevt&Version=1.0.0&Format=application/x-protobuf&TileMatrixSet=s&Request=GetTile&Service=WMTS&TileMatrix={0}&TileRow=2&TileCol=5";
                using (var response = Site.Send("GET", string.Format(wmts, Q("EPSG:4326:3"))))
                {
                    Assert.That(response.ContentType, Is.EqualTo("application/x-protobuf"));
                    Assert.That(Site.Read(response), Is.EqualTo("mut 3/2/5"));
                }
                Assert.That(Site.Get(string.Format(wmts, "4")), Is.Empty);
                Assert.That(Site.Get(Service + "WMTS_MUVT10/3/2/5?mapServerName=tilevt.mut"), Is.EqualTo("muvt 3/2/5"));
                Assert.That(Site.Get(Service + "WMTS_MUVT10/3/5/2?mapServerName=tilevt.mut"), Is.Empty);
            }
            finally
            {
                if (Directory.Exists(mut)) Directory.Delete(mut, true);
                if (Directory.Exists(muvt)) Directory.Delete(muvt, true);
            }
        }

        [Test]
        public void AdjoinLinesAreThePipesMeetingTheSelectedOnesEndsAndAnUnsafeConditionIsRefused()
        {
            GisMaps.Put("waternet");
            JObject adjoin = JObject.Parse(Site.Get(Service + "waternet/QueryAdjoinLine?layerId=0&where=" + Q("OID=2") + "&geometry=&geometryType="));
            Assert.That(adjoin["features"].Select(f => (string)f["attributes"]["编号"]).OrderBy(n => n), Is.EqualTo(new[] { "P1", "P3", "P5" }));
            using (var refused = Site.Send("GET", Service + "waternet/QueryAdjoinLine?layerId=0&where=" + Q("1=1;drop table x") + "&geometry=&geometryType="))
            {
                Assert.That(refused.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                Assert.That(Site.Read(refused), Does.Contain("非法字符"));
            }
        }

        [Test]
        public void FollowLineGivesThePipesBetweenTwoPointsAndNothingWithoutAWholeExtent()
        {
            GisMaps.Put("waternet");
            string asked = "mapPoint0=" + Point(50, 0) + "&mapPoint1=" + Point(350, 0) + "&imageDisplay=400,400&mapExtent=";
            JObject way = JObject.Parse(Site.Get(Service + "waternet/queryFollowLine?" + asked + "0,-200,400,200"));
            Assert.That((bool)way["isConnected"], Is.True);
            Assert.That(way["objectIds"].Select(id => (string)id), Is.EqualTo(new[] { "1", "2", "3", "4" }));
            JObject branch = JObject.Parse(Site.Post(Service + "waternet/queryFollowLine", "mapPoint0=" + Point(150, 0) + "&mapPoint1=" + Point(200, 60) + "&imageDisplay=400,400&mapExtent=0,-200,400,200", "application/x-www-form-urlencoded"));
            Assert.That(branch["objectIds"].Select(id => (string)id), Is.EqualTo(new[] { "2", "5" }));
            JObject apart = JObject.Parse(Site.Get(Service + "waternet/queryFollowLine?mapPoint0=" + Point(50, 0) + "&mapPoint1=" + Point(50, 300) + "&imageDisplay=400,400&mapExtent=0,-200,400,200"));
            Assert.That((bool)apart["isConnected"], Is.False);
            Assert.That(Site.Get(Service + "waternet/queryFollowLine?" + asked + "0,-200,400"), Is.Empty);
        }
    }
}
