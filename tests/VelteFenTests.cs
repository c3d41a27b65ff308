using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 124's water meter book service (Services/Peldavia_MapGISCitySvr_VelteFen/REST/VelteFenREST.svc) through its plug-in (236's
    /// VelteFen, group "VelteFen"), which asks the GIS server stand-in for the area of the meter book holding a meter.
    /// </summary>
    [TestFixture]
    public class VelteFenTests
    {
        private const string velteFen = "/Services/Peldavia_MapGISCitySvr_VelteFen/REST/VelteFenREST.svc/";

        private static string Value(XElement e, string name)
        {
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        [Test]
        public void WaterMeterBookIsTheAreaHoldingTheMeter()
        {
            using (new OldMapService("veltefen18", "lawer"))
            {
                XElement book = XElement.Parse(Site.Get(velteFen + "veltefen18/VelteFen/export?nLayerID=2&strWaterMeterNo=SB001"));
                Assert.That(Value(book, "isSuccess"), Is.EqualTo("true"));
                Assert.That(Value(book, "bookNo") + " " + Value(book, "devCode"), Is.EqualTo("CB-07 YYZ-03"));
                Assert.That(Value(book, "x") + "," + Value(book, "y"), Is.EqualTo("150,120"));
                Assert.That(XElement.Parse(Site.Get(velteFen + "veltefen18/VelteFen/export?nLayerID=2&strWaterMeterNo=SB002")).Descendants().Where(e => e.Name.LocalName == "bookNo"), Is.Empty, "a meter outside every area");
                Assert.That(Site.Get(velteFen + "veltefen18无/VelteFen/export?nLayerID=2&strWaterMeterNo=SB001"), Does.Contain("无效"));
            }
        }
    }
}
