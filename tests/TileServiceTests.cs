using System.Drawing;
using System.IO;
using System.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 146's tile service (Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc) through its plug-in (269's Tile, group "Tile"): an
    /// old map service of tests/GisMaps/lawer.json, its description, and with a tile scheme in its configuration (gis:tileInfo: the
    /// GIS server's map, tiles of 256 pixels) a tile that the GIS server draws.
    /// </summary>
    [TestFixture]
    public class TileServiceTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/";
        private static readonly string Servers = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "CityInterface", "Servers"));

        [Test]
        public void TileServiceIsDescribedAndItsTilesDrawn()
        {
            using (new OldMapService("tile18", "lawer"))
            {
                Assert.That(Site.Get(Svc + "tile18/MapServer/"), Does.Contain("水表"));
                string config = Path.Combine(Servers, "tile18.xml");
                File.WriteAllText(config, File.ReadAllText(config).Replace("</MapServer>",
                    "<gis:tileInfo><gis:Format>PNG</gis:Format><gis:ConnectType /><gis:DSN>127.0.0.1</gis:DSN><gis:GDB /><gis:LoginID /><gis:Psd /><gis:MapPath /><gis:Aux1>8130</gis:Aux1>" +
                    "<gis:Aux2>lawer</gis:Aux2><gis:Aux3 /><gis:Height>256</gis:Height><gis:Width>256</gis:Width><gis:DPI>96</gis:DPI><gis:OriginX>0</gis:OriginX><gis:OriginY>450</gis:OriginY><gis:LODInfos><gis:Lod><gis:LevelID>8</gis:LevelID>" +
                    "<gis:Scale>16000</gis:Scale><gis:Resolution>4</gis:Resolution></gis:Lod></gis:LODInfos></gis:tileInfo></MapServer>"));
                StringAssert.Contains("\"success\":true", Site.Get("/rest/services/OMS.svc/I_RefreshMapServiceCache"));
                // The map's scheme (the GIS server's metadata): level 8 is 4 map units a pixel, its tile 0/0 holds (0, 450) to (1024, -574),
                // the top left of the features; the pipe GX1 passes (200, 200) at pixel (50, 62).
                using (var response = Site.Send("GET", Svc + "tile18/MapServer/Tile/8/0/0/"))
                using (var tile = new Bitmap(response.GetResponseStream()))
                {
                    Assert.That(tile.Width, Is.EqualTo(256));
                    Assert.That(Enumerable.Range(60, 5).Any(y => tile.GetPixel(50, y).ToArgb() != Color.White.ToArgb()), Is.True, "the pipe GX1");
                    Assert.That(tile.GetPixel(250, 250).ToArgb(), Is.EqualTo(Color.White.ToArgb()), "nothing at (1000, -550)");
                }
            }
            Assert.That(Site.Get(Svc + "tile18/MapServer/"), Does.Contain("瓦片服务名tile18无效"));
        }
    }
}
