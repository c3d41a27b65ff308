using System.Collections.ObjectModel;
using System.Json;
using NUnit.Framework;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace CityInterface.Tests
{
    /// <summary>
    /// Rules the core's services rest on: the Lawer's limit-area geometry (292's LimitTool), the
    /// JSON of the Office templates (System.Json) and their bar codes (Robot.Code128).
    /// </summary>
    [TestFixture]
    public class LawerTests
    {
        private static Polygon Square(double x0, double y0, double size)
        {
            return (Polygon)Filter_Con_Geom.StringToGeom("Polygon",
                string.Format("{0},{1},{2},{1},{2},{3},{0},{3}", x0, y0, x0 + size, y0 + size), 0);
        }

        [Test]
        public void APolygonTellsWhetherARectangleLiesWithinAcrossOrOutside()
        {
            var limit = Square(0, 0, 10);
            Assert.That(limit.IsEnvelopeWithIn(new Envelope(2, 2, 4, 4)), Is.EqualTo(1));
            Assert.That(limit.IsEnvelopeWithIn(new Envelope(8, 8, 12, 12)), Is.EqualTo(0));
            Assert.That(limit.IsEnvelopeWithIn(new Envelope(20, 20, 30, 30)), Is.EqualTo(-1));
            Assert.That(limit.IsPointIn(new MapPoint(5, 5)), Is.True);
            Assert.That(limit.IsPointIn(new MapPoint(15, 5)), Is.False);
        }

        [Test]
        public void ClippingARectangleByThePolygonGivesTheCommonRectangle()
        {
            Polygon common;
            Assert.That(Square(0, 0, 10).IsEnvelopeIn(new Envelope(8, 8, 12, 12), out common), Is.True);
            Envelope back;
            Assert.That(common.IsEnvelope(out back), Is.True);
            Assert.That(new[] { back.XMin, back.YMin, back.XMax, back.YMax }, Is.EqualTo(new[] { 8.0, 8.0, 10.0, 10.0 }));
            Assert.That(Square(0, 0, 10).IsPolygonIn(Square(20, 20, 5), out common), Is.False);
        }

        [Test]
        public void ABufferedLineCoversItsNeighbourhoodOnly()
        {
            var line = new Polyline();
            var path = new PointCollection { new MapPoint(0, 0), new MapPoint(10, 0) };
            line.Paths = new ObservableCollection<PointCollection> { path };
            var area = line.Buf(1);
            Assert.That(area.IsPointIn(new MapPoint(5, 0.5)), Is.True);
            Assert.That(area.IsPointIn(new MapPoint(5, 2)), Is.False);
        }

        [Test]
        public void JsonMembersAreMadeWhereTheyAreSetAndReadBack()
        {
            var jo = new JsonObject();
            jo["document"]["title"] = "单";
            jo["tables"]["t"] = new System.Collections.Generic.List<JsonProperty>();
            jo["tables"]["t"].Add(new JsonObject());
            jo["tables"]["t"][0]["n"] = 2.5;
            Assert.That(jo.ToString(), Is.EqualTo("{\"document\":{\"title\":\"单\"},\"tables\":{\"t\":[{\"n\":2.5}]}}"));
            var back = JsonObject.Parse(jo.ToString());
            Assert.That((string)back["document"]["title"], Is.EqualTo("单"));
            Assert.That((double)back["tables"]["t"][0]["n"], Is.EqualTo(2.5));
            Assert.That(back["tables"]["t"][0], Is.InstanceOf<JsonObject>());
            Assert.Throws<System.FormatException>(() => JsonObject.Parse("{\"a\":1"));
        }

        [Test]
        public void Code128EndsWithItsCheckSymbolAndRefusesWhatItsSetLacks()
        {
            // Start A (103), "AB" (33, 34): (103 + 1*33 + 2*34) % 103 = 101.
            Assert.That(Robot.Code128.Symbols("AB", Robot.Code128.Encode.Code128A), Is.EqualTo(new[] { 103, 33, 34, 101 }));
            Assert.That(Robot.Code128.Symbols("1234", Robot.Code128.Encode.Code128C), Is.EqualTo(new[] { 105, 12, 34, (105 + 12 + 68) % 103 }));
            Assert.Throws<System.ArgumentException>(() => Robot.Code128.Symbols("ab", Robot.Code128.Encode.Code128A));
            using (var image = Robot.Code128.GetCodeImage("AB", 50, Robot.Code128.Encode.Code128A))
                Assert.That(image.Height, Is.EqualTo(50));
        }
    }
}
