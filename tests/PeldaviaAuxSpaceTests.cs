/*
 * Exercises the aux data service's feature routes on the sample map: the coordinates of points and
 * lines, feature attributes and their workbook export, distinct field values of features or of
 * their records, and the features that have records. Each test opens an OldMapService for the
 * length of its using block and sends requests through Site. It parses replies as XML and, through
 * Values, collects elements by local name. Failures are checked by isSuccess or Success together
 * with an error code in Msg.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 301's aux data service through its AuxData plug-in on the GIS server stand-in's map tests/GisMaps/sample.json
    /// (valves V1 at 100,100 and V2 at 300,300 on layer 0, the pipe P1 on layer 1, the users of 用户信息 linked to V1):
    /// the coordinates and attributes of features by id, their export, the values of a field among the features or
    /// their records, and the features that have records.
    /// </summary>
    [TestFixture]
    public class PeldaviaAuxSpaceTests
    {
        private const string Service = "/Services/Peldavia_MapGISCitySvr_AuxData/REST/AuxDataREST.svc/";
        private static readonly string Table = Uri.EscapeDataString("用户信息");
        private const string NoQuery = "&inSR=0&text=&spatialRel=&returnGeometry=false&outSR=0&outFields=&paging=&orderby=&f=&limitPolygon=&limitType=&limitSR=0";
        /// <summary>
        /// Empty geometry and where plus the empty remaining parameters, so every feature of the
        /// layer qualifies.
        /// </summary>
        private const string All = "geometryType=&geometry=&where=" + NoQuery;

        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        private static string[] Values(XElement reply, string name)
        {
            return reply.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        [Test]
        public void PointsAndLinesGiveTheirCoordinatesAndAnUnknownLayerIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                // Feature 2 of layer 0 is valve V2 at 300,300.
                XElement valves = Get(map.Name + "/AuxDataServer/0/QueryPntSpaceInfo?strDataIDs=2");
                // Concat puts the isSuccess value before the Oid value. Equality with two items
                // proves each occurs exactly once.
                Assert.That(Values(valves, "isSuccess").Concat(Values(valves, "Oid")), Is.EqualTo(new[] { "true", "2" }));
                Assert.That(Values(valves, "x").Concat(Values(valves, "y")), Is.EqualTo(new[] { "300", "300" }));
                XElement pipe = Get(map.Name + "/AuxDataServer/1/QueryLinSpaceInfo?strDataIDs=1");
                // Concat lists all x values, then all y values. P1's two points give x 100, 300
                // and y 100, 300.
                Assert.That(Values(pipe, "x").Concat(Values(pipe, "y")), Is.EqualTo(new[] { "100", "300", "100", "300" }));
                XElement refused = Get(map.Name + "/AuxDataServer/9/QueryLinSpaceInfo?strDataIDs=1");
                Assert.That(Values(refused, "isSuccess"), Is.EqualTo(new[] { "false" }));
                // Only a non-empty message is required for the unknown layer, not any particular
                // code.
                Assert.That(Values(refused, "Msg")[0], Is.Not.Empty);
            }
        }

        [Test]
        public void FeatureAttributesAreReadAndExportedAndAnUnknownLayerIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                // The ID element holds the feature's attributes as text. Valve 2's 编号 begins with
                // V2.
                StringAssert.Contains("\"编号\":\"V2", string.Join("", Values(Get(map.Name + "/AuxDataServer/0/QueryDataAttByIDs?OIDs=2"), "ID")));
                XElement exported = XElement.Parse(Site.Post(Service + map.Name + "/AuxDataServer/0/ExportDataAttByIDs", "OIDs=1", "text/plain"));
                Assert.That(Values(exported, "Success"), Is.EqualTo(new[] { "true" }));
                // The export's Result is a path relative to the site root, two folders above the
                // test directory.
                string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", Values(exported, "Result")[0]);
                try
                {
                    var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(File.OpenRead(file)).GetSheetAt(0);
                    int column = sheet.GetRow(0).Cells.FindIndex(c => c.StringCellValue == "编号");
                    // A LastRowNum of 1 means a single data row under the header, and its 编号 cell
                    // holds V1.
                    Assert.That(sheet.LastRowNum + ":" + sheet.GetRow(1).GetCell(column).StringCellValue, Is.EqualTo("1:V1"));
                }
                finally
                {
                    // Deletes the workbook even when the assertion fails.
                    File.Delete(file);
                }
                // Both attribute routes refuse layer 9 with Success false.
                Assert.That(Values(Get(map.Name + "/AuxDataServer/9/ExportDataAttByIDs?OIDs=1"), "Success"), Is.EqualTo(new[] { "false" }));
                Assert.That(Values(Get(map.Name + "/AuxDataServer/9/QueryDataAttByIDs?OIDs=1"), "Success"), Is.EqualTo(new[] { "false" }));
            }
        }

        [Test]
        public void FieldValuesOfTheChosenFeaturesAndOfTheirRecordsAndAnUnknownFieldIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                string layer = map.Name + "/AuxDataServer/0/";
                // The envelope 0,0,200,200 contains V1 at 100,100 but not V2 at 300,300, so only
                // V1 is listed. Each value comes in its own string element.
                Assert.That(Values(Get(layer + "GetDataFldValues?geometryType=Envelope&geometry=0,0,200,200&where=" + NoQuery + "&fldName=" + Uri.EscapeDataString("编号")), "string"),
                    Is.EqualTo(new[] { "V1" }));
                // Every feature qualifies, but h18 is not a field of the layer.
                XElement refused = Get(layer + "GetDataFldValues?" + All + "&fldName=h18");
                Assert.That(Values(refused, "isSuccess"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrFieldNotExist", Values(refused, "Msg")[0]);

                // Records across all features whose 月用水量 exceeds 10. The URL is reused below with
                // different fldName values.
                string aux = layer + "GetAuxDataFldValues?" + All + "&strAuxTableName=" + Table + "&strCon=" + Uri.EscapeDataString("月用水量 > 10");
                // 户号 values of the matching records: A001 and A002.
                Assert.That(Values(Get(aux + "&fldName=" + Uri.EscapeDataString("户号")), "string"), Is.EqualTo(new[] { "A001", "A002" }));
                StringAssert.Contains("ErrFieldNotExist", Values(Get(aux + "&fldName=h18"), "Msg")[0]);
                // An unknown table is reported as ErrTableNotExist even though fldName is given.
                StringAssert.Contains("ErrTableNotExist", Values(Get(layer + "GetAuxDataFldValues?" + All + "&strAuxTableName=h18&strCon=&fldName=x"), "Msg")[0]);
            }
        }

        [Test]
        public void FeaturesWithRecordsOfATableAreFoundAndAnUnknownTableIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                string layer = map.Name + "/AuxDataServer/0/GetLinkedDataIDs?" + All + "&strAuxTableName=";
                // Only valve 1 has linked records, so its id is the only one returned.
                Assert.That(Values(Get(layer + Table), "string"), Is.EqualTo(new[] { "1" }));
                XElement refused = Get(layer + "h18");
                Assert.That(Values(refused, "isSuccess"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrTableNotExist", Values(refused, "Msg")[0]);
            }
        }
    }
}
