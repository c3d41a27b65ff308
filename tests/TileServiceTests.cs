using System;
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

        private const string Level8 = "<gis:Lod><gis:LevelID>8</gis:LevelID><gis:Scale>16000</gis:Scale><gis:Resolution>4</gis:Resolution></gis:Lod>";

        private static void Scheme(string service, string lods)
        {
            string config = Path.Combine(Servers, service + ".xml");
            File.WriteAllText(config, File.ReadAllText(config).Replace("</MapServer>",
                "<gis:tileInfo><gis:Format>PNG</gis:Format><gis:ConnectType /><gis:DSN>127.0.0.1</gis:DSN><gis:GDB /><gis:LoginID /><gis:Psd /><gis:MapPath /><gis:Aux1>8130</gis:Aux1>" +
                "<gis:Aux2>lawer</gis:Aux2><gis:Aux3 /><gis:Height>256</gis:Height><gis:Width>256</gis:Width><gis:DPI>96</gis:DPI><gis:OriginX>0</gis:OriginX><gis:OriginY>450</gis:OriginY><gis:LODInfos>" +
                lods + "</gis:LODInfos></gis:tileInfo></MapServer>"));
            StringAssert.Contains("\"success\":true", Site.Get("/rest/services/OMS.svc/I_RefreshMapServiceCache"));
        }

        [Test]
        public void TileServiceIsDescribedAndItsTilesDrawn()
        {
            using (new OldMapService("tile18", "lawer"))
            {
                Assert.That(Site.Get(Svc + "tile18/MapServer/"), Does.Contain("水表"));
                Scheme("tile18", Level8);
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

        [Test]
        public void AreaIsExportedFromItsTilesAndOneLeftOfTheSchemeIsBlank()
        {
            using (new OldMapService("tile18b", "lawer"))
            {
                // The GIS server's whole scheme, levels 0 to 8 (1024 / 2^level map units a pixel).
                Scheme("tile18b", string.Concat(Enumerable.Range(0, 9).Select(l => "<gis:Lod><gis:LevelID>" + l + "</gis:LevelID><gis:Scale>" + (4000 << (8 - l)) +
                    "</gis:Scale><gis:Resolution>" + (1024 >> l) + "</gis:Resolution></gis:Lod>")));
                // (0, 450) to (1024, -574) in 256 pixels is level 8, the tiles 0/0 to 1/1: the pipe GX1 at pixel (50, 62) as in the tile 0/0.
                string export = Svc + "tile18b/MapServer/export?size=256,256&format=png&transparent=false&imageSR=0&bboxSR=0&f=image&bbox=";
                using (var response = Site.Send("GET", export + "0,-574,1024,450"))
                using (var area = new Bitmap(response.GetResponseStream()))
                {
                    Assert.That(area.Width + "x" + area.Height, Is.EqualTo("256x256"));
                    Assert.That(Enumerable.Range(60, 5).Any(y => area.GetPixel(50, y).ToArgb() != Color.White.ToArgb()), Is.True, "the pipe GX1");
                    Assert.That(area.GetPixel(250, 250).ToArgb(), Is.EqualTo(Color.White.ToArgb()), "nothing at (1000, -550)");
                }
                // A box left of the scheme's origin has no tiles: refused.
                using (var response = Site.Send("GET", export + "-2048,-574,-1024,450"))
                    Assert.That((int)response.StatusCode, Is.EqualTo(500));
            }
        }
    }
}
