using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>038_CityServerImageServer at rest/services/imageserver.svc.</summary>
    [TestFixture]
    public class ImageServerTests
    {
        private const string Service = "/rest/services/imageserver.svc";

        [Test]
        public void TileMapAnswersTheGridItBuildsFromTheNumbers()
        {
            JObject map = JObject.Parse(Site.Get(Service + "/dem/tilemap/7/12/34/3/5"));
            Assert.That((bool)map["valid"], Is.True);
            Assert.That((int)map["location"]["left"], Is.EqualTo(34));
            Assert.That((int)map["location"]["top"], Is.EqualTo(12));
            Assert.That((int)map["location"]["width"], Is.EqualTo(3));
            Assert.That((int)map["location"]["height"], Is.EqualTo(5));
            Assert.That(map["data"].Select(v => (int)v), Is.EqualTo(Enumerable.Repeat(1, 15)));
        }

        [Test]
        public void MapInfoAnnouncesAnElevationCacheOfLercTiles()
        {
            JObject info = JObject.Parse(Site.Get(Service + "/dem"));
            Assert.That((string)info["cacheType"], Is.EqualTo("Elevation"));
            Assert.That((string)info["tileInfo"]["format"], Is.EqualTo("LERC"));
            Assert.That((int)info["tileInfo"]["rows"], Is.EqualTo(256));
        }

        [Test]
        public void LercTileHasTheSizeAndErrorBoundTheMapInfoAnnounces()
        {
            byte[] tile = Site.GetBytes(Service + "/dem/tile/3/2/1");
            var reader = new BinaryReader(new MemoryStream(tile));
            Assert.That(Encoding.ASCII.GetString(reader.ReadBytes(10)), Is.EqualTo("CntZImage "));
            reader.ReadInt32();
            reader.ReadInt32();
            Assert.That(reader.ReadInt32(), Is.EqualTo(256));
            Assert.That(reader.ReadInt32(), Is.EqualTo(256));
            Assert.That(reader.ReadDouble(), Is.EqualTo(0.0999));
        }

        [Test]
        public void TestIsReachedBeforeTheMapNameTemplate()
        {
            Assert.That(Site.Get(Service + "/Test?type=probe"), Is.EqualTo("probe"));
        }
    }
}
