using System;
using System.Collections.Generic;
using System.Text;
using CityInterface.Stubs;
using GeoIntelligenceServer.ImsBaseOper;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>155_GeoIntelligenceServerImsBaseOper through its class: its caller, 148's OGC WMTS tile
    /// (OGCREST), is not yet in the build; the GIS server's image tile store is the stand-in's route.</summary>
    [TestFixture]
    public class ImsBaseOperTests
    {
        [Test]
        public void TileIsReadFromItsPageOfThePyramid()
        {
            // Level 3 holds 8×8 tiles after the 1 + 4 + 16 = 21 above it; a 1024-pixel image in 256-pixel pages is
            // stored in blocks of 4×4 tiles, so row 5, col 6 is in block (1, 1) at 21 + 32 + 16, place (1, 2) in it.
            // Level 1 (2×2) fits in one block: row 1, col 0 is page 1 + 2.
            var pages = new Dictionary<string, string> { { "dem/75", "tile 3-5-6" }, { "dem/3", "tile 1-1-0" } };
            using (new SmsGateway("http://127.0.0.1:8120/").ImageTiles(pages))
            {
                Assert.That(Encoding.UTF8.GetString(BaseWMTS.IMSGetTile(3, 5, 6, 1024, 256, "dem", "127.0.0.1:8120")), Is.EqualTo("tile 3-5-6"));
                Assert.That(Encoding.UTF8.GetString(BaseWMTS.IMSGetTile(1, 1, 0, 1024, 256, "dem", "127.0.0.1:8120")), Is.EqualTo("tile 1-1-0"));
                // A row beyond the level asks for page -1, which the store does not hold.
                Assert.That(() => BaseWMTS.IMSGetTile(1, 2, 0, 1024, 256, "dem", "127.0.0.1:8120"), Throws.Exception.With.Message.Contains("404"));
            }
        }
    }
}
