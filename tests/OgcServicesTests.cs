using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 087_CityServerWMSServer (rest/services/wmsserver.svc) and 088_CityServerWMTSServer (rest/services/wmtsserver.svc) on
    /// the map service urban (ConfCenter/default/MapServers/urban.civs: extent 509000,3320000 - 510000,3321000 in the solution's
    /// Gauss projection about 114°E, layers 给水管线 and 阀门, tiles of 256 pixels from 509000,3321000 at 4 and 2 metres a
    /// pixel), whose map document tests/GisMaps/urban.json the GIS server stand-in draws.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class OgcServicesTests
    {
        private const string Wms = "/rest/services/wmsserver.svc/", Wmts = "/rest/services/wmtsserver.svc/WMTS/";
        private static readonly XNamespace W = "http://www.opengis.net/wms", T = "http://www.opengis.net/wmts/1.0", Ows = "http://www.opengis.net/ows/1.1", XLink = "http://www.w3.org/1999/xlink";

        [SetUp]
        public void FreshMap()
        {
            GisMaps.Put("urban");
        }

        [TearDown]
        public void NoWmsSetting()
        {
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (9610, 9611)");
        }

        [Test]
        public void WmsCapabilitiesListTheLayersInLongitudeAndLatitudeAndTheServiceAddressSetForTheCaller()
        {
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (9610, -1, N'WMS配置', '')");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE, ORDERID) VALUES (9611, 9610, '127.0.0.1', 'http://gis.example/wms/', 1)");
            XElement capability = XDocument.Parse(Site.Get(Wms + "urban?service=WMS&request=GetCapabilities&version=1.3.0")).Root.Element(W + "Capability");
            Assert.That(capability.Element(W + "Request").Element(W + "GetMap").Descendants(W + "OnlineResource").First().Attribute(XLink + "href").Value, Is.EqualTo("http://gis.example/wms/urban"));
            XElement root = capability.Element(W + "Layer");
            Assert.That(root.Element(W + "Name").Value, Is.EqualTo("urban"));
            Assert.That(root.Elements(W + "Layer").Select(l => l.Element(W + "Name").Value), Is.EqualTo(new[] { "给水管线", "阀门" }));
            XElement box = root.Element(W + "EX_GeographicBoundingBox");
            Assert.That((double)box.Element(W + "westBoundLongitude"), Is.EqualTo(114.0933).Within(1e-4));
            Assert.That((double)box.Element(W + "eastBoundLongitude"), Is.EqualTo(114.1036).Within(1e-4));
            Assert.That((double)box.Element(W + "southBoundLatitude"), Is.EqualTo(29.9989).Within(1e-4));
            Assert.That((double)box.Element(W + "northBoundLatitude"), Is.EqualTo(30.0080).Within(1e-4));

            Assert.That(Site.Get(Wms + "nomap?service=WMS&request=GetCapabilities"), Does.Contain("数据服务不存在：nomap"));
        }

        [Test]
        public void WmtsCapabilitiesGiveATileMatrixForEachLevelOfTheMapsTilesAndAMissingVectorTileDocumentAnswersNothing()
        {
            XElement contents = XDocument.Parse(Site.Get(Wmts + "urban?request=GetCapabilities&SERVICE=WMTS&version=1.0.0")).Root.Element(T + "Contents");
            Assert.That(contents.Element(T + "Layer").Element(Ows + "Identifier").Value, Is.EqualTo("urban"));
            var matrices = contents.Element(T + "TileMatrixSet").Elements(T + "TileMatrix").ToList();
            Assert.That(matrices.Select(m => m.Element(Ows + "Identifier").Value + ":" + m.Element(T + "MatrixWidth").Value + "x" + m.Element(T + "MatrixHeight").Value),
                Is.EqualTo(new[] { "0:1x1", "1:2x2" }));
            Assert.That(matrices[0].Element(T + "TopLeftCorner").Value, Is.EqualTo("509000 3321000"));

            Assert.That(Site.Get(Wmts + "none.mut?request=GetCapabilities&SERVICE=WMTS"), Is.Empty);
        }
    }
}
