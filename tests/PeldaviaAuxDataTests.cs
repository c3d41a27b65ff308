using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 301's aux data service at Services/Peldavia_MapGISCitySvr_AuxData/REST/AuxDataREST.svc through its AuxData plug-in:
    /// the records of the table 用户信息 linked to the valves (layer 0) of the GIS server stand-in's map tests/GisMaps/sample.json,
    /// published as an old map service: added, changed, read, deleted, found by condition, and the features they belong to.
    /// </summary>
    [TestFixture]
    public class PeldaviaAuxDataTests
    {
        private const string Service = "/Services/Peldavia_MapGISCitySvr_AuxData/REST/AuxDataREST.svc/";
        private static readonly string Table = Uri.EscapeDataString("用户信息");
        private const string NoQuery = "&inSR=0&text=&spatialRel=&returnGeometry=false&outSR=0&outFields=&paging=&orderby=&f=&limitPolygon=&limitType=&limitSR=0";

        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        private static string[] Values(XElement reply, string name)
        {
            return reply.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        [Test]
        public void AuxRecordsAreAddedChangedReadFoundAndDeleted()
        {
            using (var map = new OldMapService("sample"))
            {
                string layer = map.Name + "/AuxDataServer/0/";
                string record = Uri.EscapeDataString("{\"户号\":\"A009\",\"用户名\":\"孙七\",\"月用水量\":\"40\"}");
                XElement added = Get(layer + "AppendAuxRecord?featureOID=2&auxTabName=" + Table + "&record=" + record);
                Assert.That(Values(added, "Success"), Is.EqualTo(new[] { "true" }));
                Assert.That(Values(added, "OID"), Is.EqualTo(new[] { "5" }));
                Assert.That(Values(Get(layer + "UpdateAuxRecord?auxTabName=" + Table + "&recordOID=5&record=" + Uri.EscapeDataString("{\"电话\":\"13900000009\"}")), "Success"), Is.EqualTo(new[] { "true" }));

                string read = string.Join("", Values(Get(layer + "QueryAuxAttByIDs?auxTableName=" + Table + "&OIDs=5"), "ID"));
                StringAssert.Contains("\"电话\":\"13900000009\"", read);
                StringAssert.Contains("\"设备编号\":\"V2\"", read);
                // The new record belongs to valve 2, the first two to valve 1.
                StringAssert.Contains("\"OID\":\"2\",\"用户信息.OID\":\"5", string.Join("", Values(Get(layer + "DevQueryByAuxInfo?AuxTableName=" + Table + "&strOID=1,5&bRecord=1"), "ID")));
                Assert.That(Values(Get(layer + "GetAuxDataIDs?geometryType=&geometry=&where=" + NoQuery + "&strAuxTableName=" + Table
                    + "&strCon=" + Uri.EscapeDataString("月用水量 > 20")), "string"), Is.EqualTo(new[] { "2", "5" }));
                Assert.That(Values(Get(layer + "GetDataIDs?geometryType=Envelope&geometry=0,0,200,200&where=" + NoQuery), "string"), Is.EqualTo(new[] { "1" }));

                Assert.That(Values(Get(layer + "DeleteAuxRecord?auxTabName=" + Table + "&auxRecordOIDs=5"), "Success"), Is.EqualTo(new[] { "true" }));
                // What the GIS server refuses: a record that is not there, a table the map lacks; an operation not yet written answers 501.
                Assert.That(Values(Get(layer + "DeleteAuxRecord?auxTabName=" + Table + "&auxRecordOIDs=5"), "Success"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrTableNotExist", string.Join("", Values(Get(layer + "QueryAuxAttByIDs?auxTableName=h18&OIDs=1"), "errorMsg")));
                using (var response = Site.Send("GET", Service + map.Name + "/AuxDataServer/Layers"))
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented));
            }
        }

        private static string[] Entries(XElement reply, string key)
        {
            return reply.Descendants().Where(e => e.Name.LocalName == "Key" && e.Value == key).Select(e => ((XElement)e.NextNode).Value).ToArray();
        }

        [Test]
        public void AuxTableRecordsAreFoundByTheirFeaturesReadAndExportedAndAnUnknownTableIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                string layer = map.Name + "/AuxDataServer/0/";
                // Valve 1 holds the users 1 and 2, valve 2 none.
                Assert.That(Values(Get(layer + "QueryAuxDataIDs?TableName=" + Table + "&ReferenceIDs=1"), "string"), Is.EqualTo(new[] { "1", "2" }));
                Assert.That(Values(Get(layer + "QueryAuxDataIDs?TableName=" + Table + "&ReferenceIDs=2"), "string"), Is.Empty);
                Assert.That(Values(XElement.Parse(Site.Post(Service + layer + "QueryAuxDataIDs", "TableName=" + Table + "&ReferenceIDs=1,2", "text/plain")), "string"), Is.EqualTo(new[] { "1", "2" }));

                XElement read = XElement.Parse(Site.Post(Service + layer + "QueryAuxTableData", "TableName=" + Table + "&OIDs=1,3", "text/plain"));
                Assert.That(Values(read, "totalRcdNum").Concat(Entries(read, "户号")), Is.EqualTo(new[] { "2", "A001", "A003" }));
                Assert.That(Values(read, "displayFieldList").Single(), Does.Contain("户号"));
                XElement refused = Get(layer + "QueryAuxTableData?TableName=h18&OIDs=1");
                Assert.That(Values(refused, "isSuccess"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrTableNotExist", Values(refused, "Msg")[0]);

                XElement exported = XElement.Parse(Site.Post(Service + layer + "ExportAuxTableDataNew", "TableName=" + Table + "&OIDs=2", "text/plain"));
                string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", Values(exported, "exportUrl")[0]);
                try
                {
                    var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(File.OpenRead(file)).GetSheetAt(0);
                    int column = sheet.GetRow(0).Cells.FindIndex(c => c.StringCellValue == "户号");
                    Assert.That(sheet.LastRowNum + ":" + sheet.GetRow(1).GetCell(column).StringCellValue, Is.EqualTo("1:A002"));
                }
                finally
                {
                    File.Delete(file);
                }
                Assert.That(Values(XElement.Parse(Site.Post(Service + layer + "ExportAuxTableDataNew", "TableName=h18&OIDs=2", "text/plain")), "isSuccess"), Is.EqualTo(new[] { "false" }));
            }
        }
    }
}
