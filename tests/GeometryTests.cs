/*
 * Drives the geometry REST service over HTTP and reads every answer as XML, checking lengths, area
 * and perimeter, the refusal of a one-point path, projection, and point and line buffers. Geometry
 * goes into the URL as JSON escaped by Q. Doubles flattens each answer into the text of its double
 * elements, so most checks compare strings such as "9".
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 122's geometry service (Services/Peldavia_MapGISCitySvr_Geometry/REST/GeometryREST.svc) through its plug-in (253's Geometry,
    /// group "Geometry"): coordinates passed through, lengths and areas computed, and buffers from the GIS server stand-in.
    /// </summary>
    [TestFixture]
    public class GeometryTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Geometry/REST/GeometryREST.svc/";

        /// <summary>
        /// Escapes the whole value, including braces, quotes and commas, so a JSON geometry arrives
        /// as one query parameter.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Matches on the local name only, so double elements are found whatever namespace the
        /// service gives them; values keep document order.
        /// </summary>
        private static string[] Doubles(string text)
        {
            return XElement.Parse(text).Descendants().Where(e => e.Name.LocalName == "double").Select(e => e.Value).ToArray();
        }

        [Test]
        public void LengthsAndAreasAreMeasuredInTheMapsUnits()
        {
            // The path runs from 0,0 to 3,4 (5 units) and then from 3,4 to 3,8 (4 units), so its
            // one length is 9.
            Assert.That(Doubles(Site.Get(Svc + "lengths?sr=1&polylines=" + Q("[{\"paths\":[[[0,0],[3,4],[3,8]]]}]") + "&f=json")), Is.EqualTo(new[] { "9" }));
            // The same operation also accepts a POST body sent as text/plain: the path from 0,0 to
            // 6,8 has length 10.
            Assert.That(Doubles(Site.Post(Svc + "lengths", "sr=1&polylines=" + Q("[{\"paths\":[[[0,0],[6,8]]]}]") + "&f=1", "text/plain")), Is.EqualTo(new[] { "10" }));
            string[] square = Doubles(Site.Get(Svc + "areasAndLengths?sr=1&polygons=" + Q("[{\"rings\":[[[0,0],[2,0],[2,2],[0,2],[0,0]]]}]") + "&f=json"));
            // The 2 by 2 square has area 4 and perimeter 8; the area is parsed and compared within
            // a tolerance, while the perimeter is compared as exact text.
            Assert.That(double.Parse(square[0]), Is.EqualTo(4).Within(1e-9), "area");
            Assert.That(square[1], Is.EqualTo("8"), "perimeter");
            // A path with a single point gets the service's message that a length needs at least
            // two points.
            Assert.That(Site.Get(Svc + "lengths?sr=1&polylines=" + Q("[{\"paths\":[[[0,0]]]}]") + "&f=json"), Does.Contain("计算长度时点要大于等于2个"));
            // A bare array of points comes back with its coordinates unchanged, wrapped as one
            // ring, even though the two spatial references differ.
            Assert.That(XElement.Parse(Site.Get(Svc + "project?inSR=4326&outSR=2&geometries=" + Q("[[1.5,2],[3,4]]") + "&f=json")).Value, Is.EqualTo("{geometries:[{rings:[[[1.5,2],[3,4]]]}]}"));
        }

        [Test]
        public void APathsGeometryIsProjectedAsPaths()
        {
            // A geometry given as paths stays in paths form instead of being turned into rings.
            Assert.That(XElement.Parse(Site.Get(Svc + "project?inSR=4326&outSR=2&geometries=" + Q("{\"paths\":[[[1.5,2],[3,4]]]}") + "&f=json")).Value, Is.EqualTo("{geometries:[{paths:[[[1.5,2],[3,4]]]}]}"));
        }

        [Test]
        public void BuffersOfPointsAndLinesComeFromTheGisServer()
        {
            // The registration named geometry18 lasts only for this using block, so every request
            // that names it must stay inside.
            using (new OldMapService("geometry18", "lawer"))
            {
                XElement buffer = XElement.Parse(Site.Get(Svc + "BufferCalculate?ServerName=geometry18&strDotsInfo=" + Q("1;100!100") + "&strLineInfo=" + Q("1;1!0!0:1!10!0") + "&strRegInfo=&dradius=5"));
                Assert.That(buffer.Elements().First(e => e.Name.LocalName == "bSuccess").Value, Is.EqualTo("true"));
                double[] point = buffer.Elements().Single(e => e.Name.LocalName == "PntBufferResult").Descendants().Where(e => e.Name.LocalName == "double").Select(e => double.Parse(e.Value)).ToArray();
                // The values are read as alternating x and y: a radius of 5 around 100,100 gives a
                // least x of 95 and a greatest y of 105.
                Assert.That(point.Where((v, i) => i % 2 == 0).Min(), Is.EqualTo(95).Within(1e-6));
                Assert.That(point.Where((v, i) => i % 2 == 1).Max(), Is.EqualTo(105).Within(1e-6));
                double[] line = buffer.Elements().Single(e => e.Name.LocalName == "LinBufferResult").Descendants().Where(e => e.Name.LocalName == "double").Select(e => double.Parse(e.Value)).ToArray();
                // The line's buffer spans x from -5 to 15, which is the segment from 0 to 10
                // widened by the radius of 5 at each end.
                Assert.That(new[] { line.Where((v, i) => i % 2 == 0).Min(), line.Where((v, i) => i % 2 == 0).Max() }, Is.EqualTo(new[] { -5.0, 15.0 }).Within(1e-6));
                // A server name with one extra character is refused with the invalid-service-name
                // message.
                Assert.That(Site.Get(Svc + "BufferCalculate?ServerName=geometry18无&strDotsInfo=" + Q("1;100!100") + "&strLineInfo=&strRegInfo=&dradius=5"), Does.Contain("服务名无效"));
            }
        }
    }
}
