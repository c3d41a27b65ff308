/*
 * Exercises the aux data service's table routes on the sample map: the tables linked to a layer
 * and their link field, a table's field structure in two reply shapes, and the records linked to
 * features, read and exported. Each test opens an OldMapService for the length of its using block
 * and sends requests through Site. It parses replies as XML and, through Values, collects elements
 * by local name. An unknown layer or table comes back as isSuccess, Success or m_strSuccess false
 * with an error code.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 301's aux data service through its AuxData plug-in: the tables linked to a layer of the GIS server stand-in's
    /// map tests/GisMaps/sample.json, their fields, and the records linked to the layer's features, read and exported.
    /// </summary>
    [TestFixture]
    public class PeldaviaAuxTablesTests
    {
        private const string Service = "/Services/Peldavia_MapGISCitySvr_AuxData/REST/AuxDataREST.svc/";
        private static readonly string Table = Uri.EscapeDataString("用户信息");

        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        private static string[] Values(XElement reply, string name)
        {
            return reply.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        [Test]
        public void ALayersTablesAreListedWithTheirLinkFieldAndAnUnknownLayerIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                XElement valves = Get(map.Name + "/AuxDataServer/0/GetAuxDataTablesInfo");
                // Concatenating the three lists and comparing with three items proves there is
                // exactly one table and one link field.
                Assert.That(Values(valves, "isSuccess").Concat(Values(valves, "TableName")).Concat(Values(valves, "ReferenceField")),
                    Is.EqualTo(new[] { "true", "用户信息", "设备编号" }));
                // The pipes have no table.
                XElement pipes = Get(map.Name + "/AuxDataServer/1/GetAuxDataTablesInfo");
                // Only the true flag remains, so no TableName element appears.
                Assert.That(Values(pipes, "isSuccess").Concat(Values(pipes, "TableName")), Is.EqualTo(new[] { "true" }));
                XElement refused = Get(map.Name + "/AuxDataServer/9/GetAuxDataTablesInfo");
                Assert.That(Values(refused, "isSuccess"), Is.EqualTo(new[] { "false" }));
                // Layer 9 is not in the map.
                StringAssert.Contains("ErrLayerNotExist", Values(refused, "Msg")[0]);
            }
        }

        [Test]
        public void ATablesFieldsAreGivenInBothFormsAndAnUnknownTableIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                XElement fields = Get(map.Name + "/AuxDataServer/0/GetAuxTblAttStru?auxTabName=" + Table);
                Assert.That(Values(fields, "Success"), Is.EqualTo(new[] { "true" }));
                // Zip pairs each field name with its type in order. Last checks that the final
                // field is 月用水量 of DOUBLE_TYPE.
                Assert.That(Values(fields, "name").Zip(Values(fields, "type"), (n, t) => n + ":" + t).Last(), Is.EqualTo("月用水量:DOUBLE_TYPE"));
                Assert.That(Values(Get(map.Name + "/AuxDataServer/0/GetAuxTblAttStru?auxTabName=h18"), "Success"), Is.EqualTo(new[] { "false" }));

                // This route sits at the service root and takes the map name and layer as query
                // parameters instead of path segments. Its reply uses m_-prefixed element names.
                XElement stru = Get("GetAuxDataAttStru?mapServerName=" + map.Name + "&strLayerID=0&strAuxTabName=" + Table);
                Assert.That(Values(stru, "m_strSuccess"), Is.EqualTo(new[] { "true" }));
                // Each field number is prefixed to its real name. The first two fields are
                // numbered 0 and 1.
                Assert.That(Values(stru, "m_strFldRealName").Zip(Values(stru, "m_strFldNO"), (n, i) => i + n).Take(2), Is.EqualTo(new[] { "0户号", "1用户名" }));
                XElement refused = Get("GetAuxDataAttStru?mapServerName=" + map.Name + "&strLayerID=0&strAuxTabName=h18");
                Assert.That(Values(refused, "m_strSuccess"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrTableNotExist", Values(refused, "m_strMsgInfo")[0]);
            }
        }

        [Test]
        public void TheRecordsOfFeaturesAreReadAndExportedAndAnUnknownTableIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                string layer = map.Name + "/AuxDataServer/0/";
                // Valve 1 holds the users 1 and 2, valve 2 none; no valve named is all valves.
                XElement read = Get(layer + "GetAuxTableData?tableName=" + Table + "&OIDs=&paging=");
                // Empty OIDs reads every valve's records: valve 1's two users and none from valve
                // 2, totalling 2.
                Assert.That(Values(read, "isSuccess").Concat(Values(read, "totalRcdNum")), Is.EqualTo(new[] { "true", "2" }));
                // Posting OIDs=2 in a plain-text body reads valve 2, which holds no records, so
                // the total is 0 and not a failure.
                XElement none = XElement.Parse(Site.Post(Service + layer + "GetAuxTableData", "tableName=" + Table + "&OIDs=2", "text/plain"));
                Assert.That(Values(none, "isSuccess").Concat(Values(none, "totalRcdNum")), Is.EqualTo(new[] { "true", "0" }));
                XElement refused = Get(layer + "GetAuxTableData?tableName=h18&OIDs=1&paging=");
                Assert.That(Values(refused, "isSuccess"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrTableNotExist", Values(refused, "Msg")[0]);

                // The export reply names its workbook in fileName, not Result.
                XElement exported = Get(layer + "ExportAuxTableData?tableName=" + Table + "&OIDs=1");
                string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", Values(exported, "fileName")[0]);
                try
                {
                    var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(File.OpenRead(file)).GetSheetAt(0);
                    int column = sheet.GetRow(0).Cells.FindIndex(c => c.StringCellValue == "户号");
                    // A LastRowNum of 2 means two data rows. Row 2 is the second user, A002.
                    Assert.That(sheet.LastRowNum + ":" + sheet.GetRow(2).GetCell(column).StringCellValue, Is.EqualTo("2:A002"));
                }
                finally
                {
                    File.Delete(file);
                }
                // A refused export gives a single empty fileName rather than an error flag.
                Assert.That(Values(Get(layer + "ExportAuxTableData?tableName=h18&OIDs=1"), "fileName"), Is.EqualTo(new[] { "" }));
            }
        }
    }
}
