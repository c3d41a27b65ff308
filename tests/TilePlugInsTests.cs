using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using CityInterface.Stubs;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The tile plug-ins of 146's tile service (Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc), each given to a tile service of
    /// the test's own by its LinkGroup in Assembly.xml's "Tile" group: 238's DynamicTile, 241's SelveLiaTile, 268's ArcgisTile,
    /// 272's WMTSTile, 271's TianDiTuProject and 242's TianDiTuLocalProject, on the outside tile servers' stand-in (127.0.0.1:8120)
    /// or a tile cache folder of the test's.
    /// </summary>
    [TestFixture]
    public class TilePlugInsTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/";
        private const string Gateway = "http://127.0.0.1:8120/";
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string AssemblyXml = Path.Combine(Root, "ConfCenter", "CityInterface", "Assembly", "CityInterface", "Assembly.xml");
        private static readonly string Servers = Path.Combine(Root, "ConfCenter", "CityInterface", "Servers");

        // A longitude and latitude scheme from (-180, 90), levels 0 to 10 (a level is its place in the list), tiles of 256 pixels at 96 DPI:
        // level 10 is 0.17578125 degrees a tile.
        private static readonly string Scheme = "<gis:Height>256</gis:Height><gis:Width>256</gis:Width><gis:DPI>96</gis:DPI><gis:OriginX>-180</gis:OriginX><gis:OriginY>90</gis:OriginY><gis:LODInfos>" +
            string.Concat(Enumerable.Range(0, 11).Select(l => "<gis:Lod><gis:LevelID>" + l + "</gis:LevelID><gis:Scale>" + (288895.8549360992 * (1 << (10 - l))).ToString("R", System.Globalization.CultureInfo.InvariantCulture) +
                "</gis:Scale><gis:Resolution>" + (0.0006866455078125 * (1 << (10 - l))).ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "</gis:Resolution></gis:Lod>")) + "</gis:LODInfos>";

        /// <summary>The tile source of a tile service's scheme (all ten fields that the configuration's reader asks for).</summary>
        private static string Source(string format, string dsn = "", string mapPath = "", string aux1 = "", string aux2 = "", string aux3 = "", string gdb = "", string loginId = "", string psd = "")
        {
            return "<gis:Format>" + format + "</gis:Format><gis:ConnectType /><gis:DSN>" + dsn + "</gis:DSN><gis:GDB>" + gdb + "</gis:GDB><gis:LoginID>" + loginId +
                "</gis:LoginID><gis:Psd>" + psd + "</gis:Psd><gis:MapPath>" + mapPath + "</gis:MapPath><gis:Aux1>" + aux1 + "</gis:Aux1><gis:Aux2>" + aux2 +
                "</gis:Aux2><gis:Aux3>" + aux3 + "</gis:Aux3>" + Scheme;
        }

        /// <summary>A tile service of the lawer map whose tiles the plug-in gives (its LinkGroup), with the tile scheme and source given.</summary>
        private sealed class PlugTileService : IDisposable
        {
            private readonly string assembly = File.ReadAllText(AssemblyXml);
            private readonly OldMapService map;
            public readonly string Name;

            public PlugTileService(string plugIn, string tileInfo)
            {
                Name = "plug" + Guid.NewGuid().ToString("N").Substring(0, 6);
                // Before the service is first asked for: the plug-in found for a name is kept.
                File.WriteAllText(AssemblyXml, assembly.Replace("</Root>", "<LinkGroup ServiceName=\"" + Name + "\"><LinkItem><AssemblyGroup>Tile</AssemblyGroup>" +
                    "<AssemblyItem>" + plugIn + "</AssemblyItem></LinkItem></LinkGroup></Root>"));
                try
                {
                    map = new OldMapService(Name, "lawer");
                    string config = Path.Combine(Servers, Name + ".xml");
                    File.WriteAllText(config, File.ReadAllText(config).Replace("</MapServer>", "<gis:tileInfo>" + tileInfo + "</gis:tileInfo></MapServer>"));
                    StringAssert.Contains("\"success\":true", Site.Get("/rest/services/OMS.svc/I_RefreshMapServiceCache"));
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }

            public HttpWebResponse Tile(string level, string row, string col)
            {
                return Site.Send("GET", Svc + Name + "/MapServer/Tile/" + level + "/" + row + "/" + col + "/");
            }

            public HttpWebResponse Export(string bbox, string size)
            {
                return Site.Send("GET", Svc + Name + "/MapServer/export?format=png&transparent=true&imageSR=0&bboxSR=0&f=image&size=" + size + "&bbox=" + bbox);
            }

            public void Dispose()
            {
                if (map != null) map.Dispose();
                File.WriteAllText(AssemblyXml, assembly);
            }
        }

        /// <summary>A tile picture: the colour over the left three quarters, white to its right, shaded a little pixel by pixel (so it has some bytes).</summary>
        private static byte[] Picture(Color colour)
        {
            using (var bitmap = new Bitmap(256, 256))
            using (var memory = new MemoryStream())
            {
                for (int x = 0; x < 256; x++)
                    for (int y = 0; y < 256; y++)
                        bitmap.SetPixel(x, y, x < 192 ? Color.FromArgb(colour.R, colour.G, (colour.B + y % 8) % 256) : Color.FromArgb(255, 255, 255 - y % 8));
                bitmap.Save(memory, ImageFormat.Png);
                return memory.ToArray();
            }
        }

        private static byte[] Bytes(HttpWebResponse response)
        {
            using (response)
            using (var memory = new MemoryStream())
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), () => Site.Read(response));
                response.GetResponseStream().CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>The plug-in gave no tile (its stream is null): the service's answer is empty.</summary>
        private static void NoTile(HttpWebResponse response)
        {
            Assert.That(Bytes(response), Is.Empty);
        }

        private static Bitmap Image(HttpWebResponse response)
        {
            byte[] bytes = Bytes(response);
            Assert.That(bytes, Is.Not.Empty, "no picture");
            return new Bitmap(new MemoryStream(bytes));
        }

        private static bool IsRed(Color c)
        {
            return c.A > 200 && c.R > 200 && c.G < 60;
        }

        [Test]
        public void DynamicTileHandsOnTheTileOfTheOtherProgramsTileService()
        {
            byte[] picture = Picture(Color.Red);
            using (var gateway = new SmsGateway(Gateway).PathTiles("/cityInterface/services/peldavia_mapgiscitysvr_tile/rest/tilerest.svc/remote/mapserver/tile/",
                new Dictionary<string, byte[]> { { "10/335/1689", picture } }))
            using (var service = new PlugTileService("DynamicTile", Source("PNG", "127.0.0.1", aux1: "8120", aux2: "remote")))
            {
                Assert.That(Bytes(service.Tile("10", "335", "1689")), Is.EqualTo(picture));
                // A tile that service does not hold: none.
                NoTile(service.Tile("10", "335", "1690"));
                Assert.That(gateway.Received.Count, Is.EqualTo(2));
            }
        }

        [Test]
        public void SelveLiaTileAsksTheTileServerWithItsToken()
        {
            byte[] picture = Picture(Color.Red);
            using (new SmsGateway(Gateway).PathTiles("/ServiceEngine/ecity/rest/services/dxt/MapServer/tile/", new Dictionary<string, byte[]> { { "3/4/5", picture } }, "/token/tokentest.ashx"))
            using (var service = new PlugTileService("SelveLiaTile", Source("PNG")))
            {
                Assert.That(Bytes(service.Tile("3", "4", "5")), Is.EqualTo(picture));
                NoTile(service.Tile("3", "4", "6"));
            }
            // Without its token (no token page: the tile server refuses the request) there is no tile either.
            using (new SmsGateway(Gateway).PathTiles("/ServiceEngine/ecity/rest/services/dxt/MapServer/tile/", new Dictionary<string, byte[]> { { "3/4/5", picture } }, "/elsewhere"))
            using (var service = new PlugTileService("SelveLiaTile", Source("PNG")))
                NoTile(service.Tile("3", "4", "5"));
        }

        [Test]
        public void ArcgisTileReadsItsCacheFolderAndExportsFromIt()
        {
            string cache = Path.Combine(Root, "run", "arcgiscache" + Guid.NewGuid().ToString("N").Substring(0, 6));
            // Level 10, row 335 (0x14f), column 1689 (0x699).
            Directory.CreateDirectory(Path.Combine(cache, "L10", "R0000014f"));
            byte[] picture = Picture(Color.Red);
            File.WriteAllBytes(Path.Combine(cache, "L10", "R0000014f", "C00000699.png"), picture);
            try
            {
                using (var service = new PlugTileService("ArcgisTile", Source("png", cache)))
                {
                    Assert.That(Bytes(service.Tile("10", "335", "1689")), Is.EqualTo(picture));
                    // The tile's left half (116.89453125 to 116.982421875 degrees, 30.9375 to 31.11328125) in 128 x 256 pixels: red.
                    using (var area = Image(service.Export("116.89453125,30.9375,116.982421875,31.11328125", "128,256")))
                    {
                        Assert.That(area.Width + "x" + area.Height, Is.EqualTo("128x256"));
                        Assert.That(IsRed(area.GetPixel(64, 128)), Is.True);
                    }
                    // A level that is no number is refused.
                    using (var response = service.Tile("x", "335", "1689"))
                    {
                        Assert.That((int)response.StatusCode, Is.EqualTo(500));
                        Assert.That(Site.Read(response), Does.Contain("瓦片级数无法转换成16进制"));
                    }
                }
            }
            finally
            {
                Directory.Delete(cache, true);
            }
        }

        [Test]
        public void WMTSTileAsksTheWMTSServerForItsLayersTile()
        {
            byte[] picture = Picture(Color.Red);
            using (var gateway = new SmsGateway(Gateway).WmtsTiles("/wmts", new Dictionary<string, byte[]> { { "vec/c/10/335/1689", picture } }))
            using (var service = new PlugTileService("WMTSTile", Source("PNG", Gateway + "wmts", "vec", "default", "c", gdb: "1.0.0", loginId: "city", psd: "pw")))
            {
                Assert.That(Bytes(service.Tile("10", "335", "1689")), Is.EqualTo(picture));
                Assert.That(gateway.Received.Last()["username"] + "/" + gateway.Received.Last()["STYLE"], Is.EqualTo("city/default"));
                using (var area = Image(service.Export("116.89453125,30.9375,116.982421875,31.11328125", "128,256")))
                    Assert.That(IsRed(area.GetPixel(64, 128)), Is.True);
                // A negative row is no tile; one the server does not hold neither.
                NoTile(service.Tile("10", "-1", "1689"));
                NoTile(service.Tile("10", "336", "1689"));
            }
        }

        [Test]
        public void TianDiTuProjectGivesTheWMTSTileInGaussProjection()
        {
            using (new SmsGateway(Gateway).WmtsTiles("/tdt/wmts", new Dictionary<string, byte[]> { { "vec/c/10/335/1689", Picture(Color.Red) } }))
            using (var service = new PlugTileService("TianDiTuProject", Source("PNG", Gateway + "tdt/wmts", "vec|c", "117,0,0")))
            {
                // The tile redrawn on the plane of the meridian 117: three pixels wider, the red part to the left.
                using (var tile = Image(service.Tile("10", "335", "1689")))
                {
                    Assert.That(tile.Width, Is.EqualTo(259));
                    Assert.That(IsRed(tile.GetPixel(60, tile.Height / 2)), Is.True);
                    Assert.That(IsRed(tile.GetPixel(240, tile.Height / 2)), Is.False);
                }
                // 10 km around (500000, 3435000) on that plane lie in the tile's red part.
                using (var area = Image(service.Export("495000,3430000,505000,3440000", "100,100")))
                    Assert.That(IsRed(area.GetPixel(50, 50)), Is.True);
                // A tile the server does not hold: none.
                NoTile(service.Tile("10", "336", "1689"));
            }
        }

        [Test]
        public void TianDiTuProjectExportsTheTilesItHasBesideOneTheServerLacks()
        {
            using (new SmsGateway(Gateway).WmtsTiles("/tdt/wmts", new Dictionary<string, byte[]> { { "vec/c/10/335/1689", Picture(Color.Red) } }))
            using (var service = new PlugTileService("TianDiTuProject", Source("PNG", Gateway + "tdt/wmts", "vec|c", "117,0,0")))
            {
                // 20 km east of 495000: the tile's red part, then the next column's tile (1690), which the server does not hold.
                using (var area = Image(service.Export("495000,3430000,515000,3440000", "200,100")))
                {
                    Assert.That(IsRed(area.GetPixel(50, 50)), Is.True);
                    Assert.That(IsRed(area.GetPixel(190, 50)), Is.False);
                }
            }
        }

        [Test]
        public void TianDiTuLocalProjectGivesTheWMTSTileInLocalCoordinates()
        {
            // The local plane: three points (longitude, latitude) and where they lie on it.
            const string pairs = "116.9,30.95,1000,1000;117.05,30.95,15330,1000;116.9,31.1,1000,17620";
            using (new SmsGateway(Gateway).WmtsTiles("/tdt/wmts", new Dictionary<string, byte[]> { { "vec/c/10/335/1689", Picture(Color.Red) } }))
            using (var service = new PlugTileService("TianDiTuLocalProject", Source("PNG", Gateway + "tdt/wmts", "vec|c", "CGCS2000,117,0,0", aux3: pairs)))
            {
                using (var tile = Image(service.Tile("10", "335", "1689")))
                {
                    Assert.That(tile.Width, Is.EqualTo(260));
                    Assert.That(IsRed(tile.GetPixel(60, tile.Height / 2)), Is.True);
                }
                using (var area = Image(service.Export("2000,5000,6000,9000", "100,100")))
                    Assert.That(IsRed(area.GetPixel(50, 50)), Is.True);
            }
            // Fewer than three point pairs: no local plane, no tile.
            using (new SmsGateway(Gateway).WmtsTiles("/tdt/wmts", new Dictionary<string, byte[]> { { "vec/c/10/335/1689", Picture(Color.Red) } }))
            using (var service = new PlugTileService("TianDiTuLocalProject", Source("PNG", Gateway + "tdt/wmts", "vec|c", "CGCS2000,117,0,0", aux3: "116.9,30.95,1000,1000;117.05,30.95,15330,1000")))
                NoTile(service.Tile("10", "335", "1689"));
        }
    }
}
