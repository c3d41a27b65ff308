/*
 * Drives the virtual flow meter service of one map through every operation type in turn. Each step
 * depends on the state the one before it left. Url appends the fixed display, extent and tolerance
 * values that every call needs. Oper fills in the operation type, the point and the meter fields.
 */
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 118's virtual flow meters (Services/Peldavia_MapGISCitySvr_Virtualmeter/REST/VirtualmeterREST.svc) through 273's
    /// plug-in, on the GIS server stand-in's map virtualmeter (tests/GisMaps): its layer 虚拟流量表 and a pipe along y = 200.
    /// </summary>
    [TestFixture]
    public class PeldaviaVirtualmeterTests
    {
        private static string Url(string service, string query)
        {
            // An image 800 pixels wide over an extent 1000 units wide makes one pixel 1.25 map
            // units.
            return "/Services/Peldavia_MapGISCitySvr_Virtualmeter/REST/VirtualmeterREST.svc/" + service + "/VirtualmeterServer/virtualmeter?" + query
                + "&inRS=1&user=&lose=&loserate=&remark=&imageDisplay=800,400&mapExtent=0,0,1000,500&tolerance=5&limitPolygon=&limitType=&limitSR=0";
        }

        private static XElement Oper(string service, string type, string geometry, string oid = "", string region = "", string no = "", string position = "", string total = "", string watermeters = "")
        {
            // Only position is URL-encoded.
            return XElement.Parse(Site.Get(Url(service, "type=" + type + "&geometryType=Point&geometry=" + geometry + "&oid=" + oid + "&region=" + region
                + "&no=" + no + "&position=" + WebUtility.UrlEncode(position) + "&total=" + total + "&watermeters=" + watermeters)));
        }

        private static string Value(XElement reply, string name)
        {
            return OldMapService.Find(reply, name).Value;
        }

        [Test]
        public void MetersAreLocatedAddedFoundEditedReckonedAndDeleted()
        {
            using (var map = new OldMapService("virtualmeter"))
            {
                // The click's tolerance is 5 pixels of 1.25 map units: 6.25 from the pipe.
                Assert.That(Value(Oper(map.Name, "0", "100,205"), "IsPipe"), Is.EqualTo("true"));
                // y 205 is 5 from the pipe and within 6.25; y 210 is 10 away and outside.
                Assert.That(Value(Oper(map.Name, "0", "100,210"), "IsPipe"), Is.EqualTo("false"));

                Assert.That(Value(Oper(map.Name, "1", "300,300", no: "XN2", position: "西街", total: "90", watermeters: "10,20"), "IsAdded"), Is.EqualTo("true"));
                XElement found = Oper(map.Name, "5", "1,1", region: "250,250,350,250,350,350,250,350");
                Assert.That(Value(found, "totalRcdNum"), Is.EqualTo("1"));
                Assert.That(Value(found, "ID"), Does.Contain("\"编号\":\"XN2\"").And.Contain("\"位置\":\"西街\""));
                // Without a region the count is 2, so the map held one meter before the add.
                Assert.That(Value(Oper(map.Name, "5", "1,1"), "totalRcdNum"), Is.EqualTo("2"));

                Assert.That(Value(Oper(map.Name, "2", "1,1", oid: "2", total: "120"), "IsEdited"), Is.EqualTo("true"));
                XElement loss = Oper(map.Name, "4", "1,1", oid: "2");
                // Meter 2 now has a total of 120 with meters of 10 and 20: loss is 120 - 30 = 90
                // and the rate is 90 / 120 = 0.75.
                Assert.That(Value(loss, "Lose") + "|" + Value(loss, "LoseRate"), Is.EqualTo("90|0.75"));
                loss = Oper(map.Name, "4", "1,1", total: "30", watermeters: "10,10");
                // With no oid the given values are used: 30 - 20 = 10, and 10 / 30 is shown as
                // 0.333.
                Assert.That(Value(loss, "Lose") + "|" + Value(loss, "LoseRate"), Is.EqualTo("10|0.333"));

                Assert.That(Value(Oper(map.Name, "3", "1,1", oid: "2"), "IsDeleted"), Is.EqualTo("true"));
                // The server refuses a meter it does not hold: the plug-in answers no result.
                Assert.That(XElement.Parse(Site.Get(Url(map.Name, "type=3&geometryType=Point&geometry=1,1&oid=2&region=&no=&position=&total=&watermeters="))).Attributes().Any(a => a.Name.LocalName == "nil"), Is.True);
                // The count is back to one after the delete.
                Assert.That(Value(Oper(map.Name, "5", "1,1"), "totalRcdNum"), Is.EqualTo("1"));

                // An empty geometry makes the service fail with status 500, and the count after it
                // shows meter 1 was left in place.
                using (var response = Site.Send("GET", Url(map.Name, "type=3&geometryType=Point&geometry=&oid=1&region=&no=&position=&total=&watermeters=")))
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                Assert.That(Value(Oper(map.Name, "5", "1,1"), "totalRcdNum"), Is.EqualTo("1"));
            }
            // Outside the map scope, an unknown service name is answered with a message that names
            // it.
            using (var response = Site.Send("GET", Url("nosuchmap", "type=0&geometryType=Point&geometry=1,1&oid=&region=&no=&position=&total=&watermeters=")))
                Assert.That(Site.Read(response), Is.EqualTo("服务名nosuchmap无效"));
        }
    }
}
