/*
 * Exercises the aux data service's record queries and exports on the sample map, for records found
 * by condition, by their own ids and by the features they belong to. Each test opens an
 * OldMapService on that map for the length of its using block, sends requests through Site to the
 * service root, and parses each reply as XML. Values then collects elements by local name, so the
 * assertions read Success, ID, Result and errorMsg whatever namespace the reply uses. Exports
 * reply with a site-relative workbook path, which Sheet opens, reads and deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 301's aux data service through its AuxData plug-in: the records of the table 用户信息 of the GIS server stand-in's map
    /// tests/GisMaps/sample.json (users 1 and 2 belong to valve 1 of layer 0) found by condition and by their features, the valves found
    /// by condition and area, and the records written to workbooks; a table the map lacks is refused.
    /// </summary>
    [TestFixture]
    public class PeldaviaAuxQueryTests
    {
        /// <summary>
        /// Service root. The map name, the AuxDataServer layer and the operation are appended to it
        /// in each request.
        /// </summary>
        private const string Service = "/Services/Peldavia_MapGISCitySvr_AuxData/REST/AuxDataREST.svc/";
        /// <summary>
        /// Escaped once so the non-ASCII table name travels as UTF-8 percent escapes in every query
        /// string that uses it.
        /// </summary>
        private static readonly string Table = Uri.EscapeDataString("用户信息");
        /// <summary>
        /// The remaining query parameters, all empty or zero. Parameters placed before it in a URL
        /// carry their own values, so each query route still gets the full parameter list.
        /// </summary>
        private const string NoQuery = "&inSR=0&text=&spatialRel=&returnGeometry=false&outSR=0&outFields=&paging=&orderby=&f=&limitPolygon=&limitType=&limitSR=0";

        /// <summary>
        /// Prefixes Service and parses the whole reply. A reply that is not XML throws, which fails
        /// the test.
        /// </summary>
        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        /// <summary>
        /// Returns every match in document order. Comparing with a one-item array therefore also
        /// proves the element occurs exactly once.
        /// </summary>
        private static string[] Values(XElement reply, string name)
        {
            return reply.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        /// <summary>The 户号 column of the workbook at the site path, which is then deleted.</summary>
        private static string[] Sheet(string url)
        {
            // The exported path is relative to the site root, two folders above the test
            // directory.
            string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", url);
            try
            {
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(File.OpenRead(file)).GetSheetAt(0);
                // Finds the column by its header text in row 0, so the test does not depend on
                // column order.
                int column = sheet.GetRow(0).Cells.FindIndex(c => c.StringCellValue == "户号");
                // LastRowNum is the zero-based index of the last row. With a header and two
                // records it is 2, and Range(1, 2) reads rows 1 and 2.
                return Enumerable.Range(1, sheet.LastRowNum).Select(r => sheet.GetRow(r).GetCell(column).StringCellValue).ToArray();
            }
            finally
            {
                // Runs even when reading throws, so no exported workbook is left behind.
                File.Delete(file);
            }
        }

        [Test]
        public void AuxRecordsAreFoundByConditionAndByTheirFeaturesAndAnUnknownTableIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                // Layer 0 holds the valves that the 用户信息 records are linked to.
                string layer = map.Name + "/AuxDataServer/0/";
                // An empty geometry and where select the features, while strCon filters the
                // records on their own field. Per the asserts it keeps A002 and drops A004.
                XElement found = Get(layer + "AuxQueryByAuxCon?geometryType=&geometry=&where=" + NoQuery + "&strAuxTableName=" + Table
                    + "&strCon=" + Uri.EscapeDataString("月用水量 > 20"));
                Assert.That(Values(found, "Success"), Is.EqualTo(new[] { "true" }));
                // Each ID element holds a record as text of the form "户号":"A002". Joining them
                // lets one Contains search all records.
                string rows = string.Join("", Values(found, "ID"));
                StringAssert.Contains("\"户号\":\"A002\"", rows);
                Assert.That(rows, Does.Not.Contain("A004"));

                // Valve 1 holds users A001 and A002. A003 is not linked to it, so its key must be
                // absent.
                XElement byDevice = Get(layer + "QueryAuxAttByDevIDs?auxTableName=" + Table + "&OIDs=1");
                rows = string.Join("", Values(byDevice, "ID"));
                Assert.That(new[] { "A001", "A002", "A003" }.Select(r => rows.Contains("\"" + r + "\"")), Is.EqualTo(new[] { true, true, false }));
                // Valve 2 has no records, so no 户号 key appears anywhere in the reply.
                Assert.That(string.Join("", Values(Get(layer + "QueryAuxAttByDevIDs?auxTableName=" + Table + "&OIDs=2"), "ID")), Does.Not.Contain("户号"));

                // The valves themselves, by condition and area: V1 lies in the rectangle, V2 outside it.
                XElement valves = Get(layer + "query?geometryType=Envelope&geometry=0,0,200,200&where=" + Uri.EscapeDataString("编号 <> 'V9'") + NoQuery);
                // The query route returns the features themselves, filtered both by the where
                // condition and by the envelope.
                Assert.That(Values(valves, "Success"), Is.EqualTo(new[] { "true" }));
                rows = string.Join("", Values(valves, "ID"));
                Assert.That(new[] { "V1", "V2" }.Select(v => rows.Contains("\"编号\":\"" + v)), Is.EqualTo(new[] { true, false }));
                // Layer 9 is not in the map, so the query reports ErrLayerNotExist in errorMsg.
                StringAssert.Contains("ErrLayerNotExist", string.Join("", Values(Get(map.Name + "/AuxDataServer/9/query?geometryType=&geometry=&where=" + NoQuery), "errorMsg")));

                // h18 is a table the map lacks. The request is refused even though strCon is
                // empty.
                XElement refused = Get(layer + "AuxQueryByAuxCon?geometryType=&geometry=&where=" + NoQuery + "&strAuxTableName=h18&strCon=");
                Assert.That(Values(refused, "Success"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrTableNotExist", string.Join("", Values(refused, "errorMsg")));
                // The by-feature route refuses the unknown table the same way.
                StringAssert.Contains("ErrTableNotExist", string.Join("", Values(Get(layer + "QueryAuxAttByDevIDs?auxTableName=h18&OIDs=1"), "errorMsg")));
            }
        }

        [Test]
        public void AuxRecordsAreExportedByTheirIdsAndFeaturesAndAnUnknownTableIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                string layer = map.Name + "/AuxDataServer/0/";
                // Exports records by their own ids. Ids 3 and 4 are A003 and A004.
                XElement byIds = Get(layer + "ExportAuxAttByIDs?auxTableName=" + Table + "&OIDs=3,4");
                Assert.That(Values(byIds, "Success"), Is.EqualTo(new[] { "true" }));
                Assert.That(Sheet(Values(byIds, "Result")[0]), Is.EqualTo(new[] { "A003", "A004" }));
                // The same parameters are posted as a plain-text body instead of a query string.
                XElement byDevice = XElement.Parse(Site.Post(Service + layer + "ExportAuxAttByDevIDs", "auxTableName=" + Table + "&OIDs=1", "text/plain"));
                Assert.That(Sheet(Values(byDevice, "Result")[0]), Is.EqualTo(new[] { "A001", "A002" }));
                // This route takes the layer as nLayerID and replies with the bare path as the
                // element's whole value, with no Success or Result elements.
                string path = XElement.Parse(Site.Post(Service + map.Name + "/ExportAuxDataByAuxIDs", "nLayerID=0&auxTblName=" + Table + "&auxIDs=2", "text/plain")).Value;
                Assert.That(Sheet(path), Is.EqualTo(new[] { "A002" }));

                XElement refused = Get(layer + "ExportAuxAttByDevIDs?auxTableName=h18&OIDs=1");
                Assert.That(Values(refused, "Success"), Is.EqualTo(new[] { "false" }));
                // A refused export puts its error text in Result rather than in errorMsg.
                StringAssert.Contains("ErrTableNotExist", Values(refused, "Result")[0]);
                // Send keeps the raw response so its status can be checked. This route signals the
                // unknown table with HTTP 500 and the error text in the body.
                using (var response = Site.Send("POST", Service + map.Name + "/ExportAuxDataByAuxIDs", "nLayerID=0&auxTblName=h18&auxIDs=2", "text/plain"))
                {
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                    StringAssert.Contains("ErrTableNotExist", Site.Read(response));
                }
            }
        }
    }
}
