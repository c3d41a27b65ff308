/*
 * Checks the map library's geometry and wire contracts without any server. Polygons built from
 * coordinate strings are asked whether rectangles and points lie inside them, and are clipped and
 * buffered. Rectangles are shifted back into their bounds. Data contracts go through
 * DataContractJsonSerializer by way of Write and Read, a JSON object model is built and parsed,
 * and a Code128 encoder's symbols and image are checked. The tests share no state, so they may run
 * in any order.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Json;
using System.Runtime.Serialization.Json;
using System.Text;
using NUnit.Framework;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace CityInterface.Tests
{
    /// <summary>
    /// Rules the core's services rest on: the Lawer's limit-area geometry (292's LimitTool), its query
    /// contracts and rectangles, the JSON of the Office templates (System.Json) and their bar codes
    /// (Robot.Code128).
    /// </summary>
    [TestFixture]
    public class LawerTests
    {
        /// <summary>
        /// Formats the four corners of an axis-aligned square as one x,y list and parses it as a
        /// polygon, so Square(0, 0, 10) gives "0,0,10,0,10,10,0,10". The cast holds because the
        /// "Polygon" type name is passed.
        /// </summary>
        private static Polygon Square(double x0, double y0, double size)
        {
            return (Polygon)Filter_Con_Geom.StringToGeom("Polygon",
                string.Format("{0},{1},{2},{1},{2},{3},{0},{3}", x0, y0, x0 + size, y0 + size), 0);
        }

        [Test]
        public void APolygonTellsWhetherARectangleLiesWithinAcrossOrOutside()
        {
            var limit = Square(0, 0, 10);
            // Envelope arguments are XMin, YMin, XMax, YMax, as the clipping test reads them back.
            // The answer is three-way: 1 for wholly inside, 0 for crossing the edge (8..12 runs
            // past 10), and -1 for wholly outside.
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
            // The overlap of the 0..10 square with the 8..12 rectangle comes back through the out
            // parameter as a polygon, and true means the two share area.
            Assert.That(Square(0, 0, 10).IsEnvelopeIn(new Envelope(8, 8, 12, 12), out common), Is.True);
            Envelope back;
            // IsEnvelope reports whether that polygon is an axis-aligned rectangle and hands back
            // its bounds. Here they are 8..10 on both axes, because the square's far corner caps
            // the rectangle.
            Assert.That(common.IsEnvelope(out back), Is.True);
            Assert.That(new[] { back.XMin, back.YMin, back.XMax, back.YMax }, Is.EqualTo(new[] { 8.0, 8.0, 10.0, 10.0 }));
            // The squares 0..10 and 20..25 share nothing, so the answer is false.
            Assert.That(Square(0, 0, 10).IsPolygonIn(Square(20, 20, 5), out common), Is.False);
        }

        /// <summary>
        /// Serializes by the type's data contract into memory and decodes the bytes as UTF-8, so a
        /// test can compare the exact JSON text.
        /// </summary>
        private static string Write<T>(T value)
        {
            var stream = new MemoryStream();
            new DataContractJsonSerializer(typeof(T)).WriteObject(stream, value);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>
        /// Does the reverse of Write: the text is encoded as UTF-8 and deserialized as T.
        /// </summary>
        private static T Read<T>(string json)
        {
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(json)));
        }

        [Test]
        public void ARectangleIsMovedBackInsideItsBounds()
        {
            var bounds = new Envelope(0, 0, 10, 10);
            var low = new Envelope(8, -2, 12, 2);
            // DoWithin keeps the rectangle's size and returns true when it moved it. Here x runs 2
            // past the right bound and y runs 2 below zero, so x shifts by -2 and y by +2, which
            // gives 6,0,10,4.
            Assert.That(low.DoWithin(bounds), Is.True);
            Assert.That(low.ToString(), Is.EqualTo("6,0,10,4"));
            var high = new Envelope(2, 8, 4, 12);
            // Only y overflows, so 8..12 drops by 2 to 6..10 and x stays at 2..4.
            high.DoWithin(bounds);
            Assert.That(high.ToString(), Is.EqualTo("2,6,4,10"));
        }

        [Test]
        public void FieldsAndAttributesOfTheIDAloneAreWritten()
        {
            var fields = new Att_Stru { Fields = new[] { new MapGISField { Name = "ID", Alias = "ID" } } };
            // The aliases go out as one string member holding name, quote-colon-quote, alias,
            // which is why the inner quotes are escaped. The exact match shows that no other
            // member, not even Fields, is written.
            Assert.That(Write(fields), Is.EqualTo("{\"fieldAliases\":\"ID\\\":\\\"ID\"}"));
            var feature = new Feature();
            feature.Attributes.Atts["ID"] = "7";
            // The attribute dictionary is written as an object keyed by field name. Only the start
            // is matched because further members follow.
            Assert.That(Write(feature), Does.StartWith("{\"attributes\":{\"ID\":\"7\"}"));
        }

        [Test]
        public void AClonedResultKeepsItsDisplayFieldsAndNeedsNoFeatures()
        {
            // Clone carries displayFieldList across, and a result whose Features was never set
            // clones without failing, leaving Features null.
            var clone = (FindResult)new FindResult { displayFieldList = "编号,管径" }.Clone();
            Assert.That(clone.displayFieldList, Is.EqualTo("编号,管径"));
            Assert.That(clone.Features, Is.Null);
        }

        [Test]
        public void AWildcardLayerFilterIsWrittenBackAndCanBeSetAgain()
        {
            // Serialization both parses a layer filter when set and writes it back when read, so
            // the text that goes in is the text that comes out.
            var layers = new ExportFilterLayers { Serialization = "*" };
            Assert.That(layers.Serialization, Is.EqualTo("*"));
            layers.Serialization = "hide:1,2";
            Assert.That(layers.Serialization, Is.EqualTo("hide:1,2"));
        }

        [Test]
        public void ContractsReadFromTheWireKeepTheirLists()
        {
            var map = Read<MapInfo>("{\"layers\":[{\"id\":\"3\",\"name\":\"阀门\"}]}");
            Assert.That(map.Layers.Count, Is.EqualTo(1));
            // DataContractJsonSerializer runs no constructor or field initializer. An empty rather
            // than null list from "{}" therefore shows that the type supplies ListIDs while it is
            // being read.
            Assert.That(Read<Filter_Con_IDs>("{}").ListIDs, Is.Empty);
            Assert.That(Read<ExportFilterLayerDefs>("{\"Serialization\":\"0:a\"}").Serialization, Is.EqualTo("0:a"));
        }

        [Test]
        public void ATableWithoutRowsIsWrittenAsAnEmptyJsonArray()
        {
            // The table's name becomes the single key, and its rows, none here, become the array.
            Assert.That(Tools.DataTable2Json(new System.Data.DataTable("t")), Is.EqualTo("{\"t\":[]}"));
        }

        [Test]
        public void AQueryFilterKeepsItsOutputSpatialReference()
        {
            // Both constructor overloads are checked, and in each the int given last is kept as
            // the result condition's OutSR.
            Assert.That(new FILTER_CON("m", "0", "1,2", "", "", true, 2).ResultCon.OutSR, Is.EqualTo(2));
            Assert.That(new FILTER_CON("m", "0", "", "", 1, 0, "", "", "", true, 3, "", "", "", "json").ResultCon.OutSR, Is.EqualTo(3));
        }

        [Test]
        public void ABufferedLineCoversItsNeighbourhoodOnly()
        {
            var line = new Polyline();
            var path = new PointCollection { new MapPoint(0, 0), new MapPoint(10, 0) };
            line.Paths = new ObservableCollection<PointCollection> { path };
            // Buffers the segment from (0,0) to (10,0) by 1. A point 0.5 from the line falls
            // inside the area, and one 2 away does not.
            var area = line.Buf(1);
            Assert.That(area.IsPointIn(new MapPoint(5, 0.5)), Is.True);
            Assert.That(area.IsPointIn(new MapPoint(5, 2)), Is.False);
        }

        [Test]
        public void JsonMembersAreMadeWhereTheyAreSetAndReadBack()
        {
            var jo = new JsonObject();
            // Assigning through a member that does not exist yet creates the intermediate objects,
            // so "document" need not be added first.
            jo["document"]["title"] = "单";
            // Assigning a list makes the member an array, and items added to it are then reached
            // by position, as [0] shows.
            jo["tables"]["t"] = new System.Collections.Generic.List<JsonProperty>();
            jo["tables"]["t"].Add(new JsonObject());
            jo["tables"]["t"][0]["n"] = 2.5;
            Assert.That(jo.ToString(), Is.EqualTo("{\"document\":{\"title\":\"单\"},\"tables\":{\"t\":[{\"n\":2.5}]}}"));
            // Parsing the written text gives the same tree: strings and numbers come back through
            // explicit casts, and array items come back as JsonObject.
            var back = JsonObject.Parse(jo.ToString());
            Assert.That((string)back["document"]["title"], Is.EqualTo("单"));
            Assert.That((double)back["tables"]["t"][0]["n"], Is.EqualTo(2.5));
            Assert.That(back["tables"]["t"][0], Is.InstanceOf<JsonObject>());
            // The closing brace is missing, and Parse throws FormatException rather than returning
            // part of the object.
            Assert.Throws<System.FormatException>(() => JsonObject.Parse("{\"a\":1"));
        }

        [Test]
        public void Code128EndsWithItsCheckSymbolAndRefusesWhatItsSetLacks()
        {
            // Start A (103), "AB" (33, 34): (103 + 1*33 + 2*34) % 103 = 101.
            Assert.That(Robot.Code128.Symbols("AB", Robot.Code128.Encode.Code128A), Is.EqualTo(new[] { 103, 33, 34, 101 }));
            // Set C packs the digits two per symbol, "12" and "34", and weights them by position:
            // 105 + 1×12 + 2×34 = 185, and 185 mod 103 = 82.
            Assert.That(Robot.Code128.Symbols("1234", Robot.Code128.Encode.Code128C), Is.EqualTo(new[] { 105, 12, 34, (105 + 12 + 68) % 103 }));
            // Set A has no lowercase letters, so "ab" is refused with ArgumentException.
            Assert.Throws<System.ArgumentException>(() => Robot.Code128.Symbols("ab", Robot.Code128.Encode.Code128A));
            // The bitmap has the height that was asked for, and the using block disposes it.
            using (var image = Robot.Code128.GetCodeImage("AB", 50, Robot.Code128.Encode.Code128A))
                Assert.That(image.Height, Is.EqualTo(50));
        }
    }
}
