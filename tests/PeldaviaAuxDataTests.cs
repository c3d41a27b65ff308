/*
 * Checks the aux-data REST service against maps made available for the length of each test. Each
 * test works inside a using block over an OldMapService and builds its paths from the map's Name.
 * Replies are XML. Values gathers the text of every element with a given local name anywhere in a
 * reply, and Entries reads the element that follows a matching Key, so key-value lists can be
 * checked by key. QueryGuid runs a query on the map service and returns the paging guid that
 * fieldlimit and StatReport take. Refused returns the status code and body of a call that fails.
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
    /// 301's aux data service at Services/Peldavia_MapGISCitySvr_AuxData/REST/AuxDataREST.svc through its AuxData plug-in:
    /// the records of the table 用户信息 linked to the valves (layer 0) of the GIS server stand-in's map tests/GisMaps/sample.json,
    /// published as an old map service: added, changed, read, deleted, found by condition, and the features they belong to.
    /// </summary>
    [TestFixture]
    public class PeldaviaAuxDataTests
    {
        /// <summary>
        /// Every aux path below is appended to this root, which already ends in a slash.
        /// </summary>
        private const string Service = "/Services/Peldavia_MapGISCitySvr_AuxData/REST/AuxDataREST.svc/";
        /// <summary>
        /// The table name is escaped once here because it goes into many query strings.
        /// </summary>
        private static readonly string Table = Uri.EscapeDataString("用户信息");
        /// <summary>
        /// Appended to the two id searches so that their query strings carry every parameter, each
        /// left empty or 0.
        /// </summary>
        private const string NoQuery = "&inSR=0&text=&spatialRel=&returnGeometry=false&outSR=0&outFields=&paging=&orderby=&f=&limitPolygon=&limitType=&limitSR=0";

        private static XElement Get(string path)
        {
            // Every aux call made through this helper is a GET whose reply is parsed as XML.
            return XElement.Parse(Site.Get(Service + path));
        }

        private static string[] Values(XElement reply, string name)
        {
            // Matches on LocalName, so namespaces in the reply play no part. The values come in
            // document order, and the array is empty when no element has the name.
            return reply.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        [Test]
        public void AuxRecordsAreAddedChangedReadFoundAndDeleted()
        {
            using (var map = new OldMapService("sample"))
            {
                string layer = map.Name + "/AuxDataServer/0/";
                string record = Uri.EscapeDataString("{\"户号\":\"A009\",\"用户名\":\"孙七\",\"月用水量\":\"40\"}");
                // The record is attached to feature 2 and gets OID 5, after the sample's four
                // records.
                XElement added = Get(layer + "AppendAuxRecord?featureOID=2&auxTabName=" + Table + "&record=" + record);
                Assert.That(Values(added, "Success"), Is.EqualTo(new[] { "true" }));
                Assert.That(Values(added, "OID"), Is.EqualTo(new[] { "5" }));
                // The update names only the changed field, 电话.
                Assert.That(Values(Get(layer + "UpdateAuxRecord?auxTabName=" + Table + "&recordOID=5&record=" + Uri.EscapeDataString("{\"电话\":\"13900000009\"}")), "Success"), Is.EqualTo(new[] { "true" }));

                // The ID elements hold JSON text; they are joined so that the containment checks
                // can match across them.
                string read = string.Join("", Values(Get(layer + "QueryAuxAttByIDs?auxTableName=" + Table + "&OIDs=5"), "ID"));
                StringAssert.Contains("\"电话\":\"13900000009\"", read);
                // 设备编号 V2 was not in the record that was sent, so it was set when the record was
                // attached to feature 2.
                StringAssert.Contains("\"设备编号\":\"V2\"", read);
                // The new record belongs to valve 2, the first two to valve 1.
                StringAssert.Contains("\"OID\":\"2\",\"用户信息.OID\":\"5", string.Join("", Values(Get(layer + "DevQueryByAuxInfo?AuxTableName=" + Table + "&strOID=1,5&bRecord=1"), "ID")));
                // The condition picks the records whose 月用水量 is above 20: record 2, and record 5
                // with 40.
                Assert.That(Values(Get(layer + "GetAuxDataIDs?geometryType=&geometry=&where=" + NoQuery + "&strAuxTableName=" + Table
                    + "&strCon=" + Uri.EscapeDataString("月用水量 > 20")), "string"), Is.EqualTo(new[] { "2", "5" }));
                // The envelope from 0,0 to 200,200 finds only valve 1.
                Assert.That(Values(Get(layer + "GetDataIDs?geometryType=Envelope&geometry=0,0,200,200&where=" + NoQuery), "string"), Is.EqualTo(new[] { "1" }));

                // Deleting record 5 undoes the append, so the sample keeps its four records for
                // the other tests.
                Assert.That(Values(Get(layer + "DeleteAuxRecord?auxTabName=" + Table + "&auxRecordOIDs=5"), "Success"), Is.EqualTo(new[] { "true" }));
                // What the GIS server refuses: a record that is not there, a table the map lacks.
                Assert.That(Values(Get(layer + "DeleteAuxRecord?auxTabName=" + Table + "&auxRecordOIDs=5"), "Success"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrTableNotExist", string.Join("", Values(Get(layer + "QueryAuxAttByIDs?auxTableName=h18&OIDs=1"), "errorMsg")));
            }
        }

        [Test]
        public void AuxLayersAreTheMapsTablesAndAnUnknownServiceIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                // The map's one table 用户信息, numbered after its layers 0-2.
                XElement layers = Get(map.Name + "/AuxDataServer/Layers");
                // isSuccess comes first and the table's number second, so the expected pair is
                // true then 3.
                Assert.That(Values(layers, "isSuccess").Concat(Values(layers, "string")), Is.EqualTo(new[] { "true", "3" }));
                // A service name that no map has gives a refusal whose body contains 无效.
                StringAssert.Contains("无效", Refused("nosuch" + map.Name + "/AuxDataServer/Layers"));
            }
        }

        [Test]
        public void AuxDataListGivesTheLayersRelationshipsWhoseNameHoldsTheTagAndALayerNotInTheMapIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                // The tag filters the layer's relationships by name; 用户 matches 用户信息, listed under
                // key 1.
                XElement list = Get(map.Name + "/AuxDataServer/?layerid=0&tag=" + Uri.EscapeDataString("用户") + "&f=json");
                Assert.That(Values(list, "Success").Concat(Entries(list, "1")), Is.EqualTo(new[] { "true", "用户信息" }));
                // 维修 matches no relationship, so the reply has no Key elements at all.
                Assert.That(Values(Get(map.Name + "/AuxDataServer/?layerid=0&tag=" + Uri.EscapeDataString("维修") + "&f=json"), "Key"), Is.Empty);
                // Layer 9 is not in the map, so the call answers Success false and does not raise
                // an error.
                Assert.That(Values(Get(map.Name + "/AuxDataServer/?layerid=9&tag=&f=json"), "Success"), Is.EqualTo(new[] { "false" }));
            }
        }

        [Test]
        public void AuxDataGivesTheRecordsLinkedToTheLayersFeaturesAndALayerNotInTheMapIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                // Valve 1 holds the users A001 and A002; the records 3 and 4 belong to no valve.
                XElement whole = Get(map.Name + "/AuxDataServer/GetWholeAuxData?layerid=0&f=json");
                // totalRcdNum counts only the records linked to the layer's features: two of the
                // table's four.
                Assert.That(Values(whole, "Success").Concat(Values(whole, "totalRcdNum")), Is.EqualTo(new[] { "true", "2" }));
                // Each ID element must hold one of the two users, so neither record 3 nor record 4
                // can be listed.
                Assert.That(Values(whole, "ID").Select(a => a.Contains("\"户号\":\"A001\"") || a.Contains("\"户号\":\"A002\"")), Is.EqualTo(new[] { true, true }));
                // download by table name gives the same two records; an unknown table gives no
                // totalRcdNum at all.
                Assert.That(Values(Get(map.Name + "/AuxDataServer/download?layerid=0&tag=&auxid=" + Table + "&f=json"), "totalRcdNum"), Is.EqualTo(new[] { "2" }));
                Assert.That(Values(Get(map.Name + "/AuxDataServer/download?layerid=0&tag=&auxid=h18&f=json"), "totalRcdNum"), Is.Empty);
                XElement refused = Get(map.Name + "/AuxDataServer/GetWholeAuxData?layerid=9&f=json");
                Assert.That(Values(refused, "Success"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrLayerNotExist", Values(refused, "errorMsg")[0]);
            }
        }

        private static string[] Entries(XElement reply, string key)
        {
            // Takes the element directly after each Key with the given value, so each Key must be
            // followed by its value element.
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
                // The POST sends the same parameters as a text/plain body, and for features 1 and
                // 2 it gives the union, which is only valve 1's records.
                Assert.That(Values(XElement.Parse(Site.Post(Service + layer + "QueryAuxDataIDs", "TableName=" + Table + "&ReferenceIDs=1,2", "text/plain")), "string"), Is.EqualTo(new[] { "1", "2" }));

                // Reading records 1 and 3 by OID returns both, even though record 3 belongs to no
                // valve.
                XElement read = XElement.Parse(Site.Post(Service + layer + "QueryAuxTableData", "TableName=" + Table + "&OIDs=1,3", "text/plain"));
                Assert.That(Values(read, "totalRcdNum").Concat(Entries(read, "户号")), Is.EqualTo(new[] { "2", "A001", "A003" }));
                // displayFieldList appears once and names 户号 among the fields.
                Assert.That(Values(read, "displayFieldList").Single(), Does.Contain("户号"));
                XElement refused = Get(layer + "QueryAuxTableData?TableName=h18&OIDs=1");
                Assert.That(Values(refused, "isSuccess"), Is.EqualTo(new[] { "false" }));
                StringAssert.Contains("ErrTableNotExist", Values(refused, "Msg")[0]);

                // The export writes a file and replies with its path, which the test resolves from
                // two levels above the test directory.
                XElement exported = XElement.Parse(Site.Post(Service + layer + "ExportAuxTableDataNew", "TableName=" + Table + "&OIDs=2", "text/plain"));
                string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", Values(exported, "exportUrl")[0]);
                try
                {
                    // NPOI's HSSF reader opens the exported workbook in the older binary Excel
                    // format; row 0 holds the headers, and the 户号 column is found by its header
                    // text.
                    var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(File.OpenRead(file)).GetSheetAt(0);
                    int column = sheet.GetRow(0).Cells.FindIndex(c => c.StringCellValue == "户号");
                    // LastRowNum counts from zero, so 1 means one data row under the header:
                    // record 2, with 户号 A002.
                    Assert.That(sheet.LastRowNum + ":" + sheet.GetRow(1).GetCell(column).StringCellValue, Is.EqualTo("1:A002"));
                }
                finally
                {
                    // The exported file is deleted even when the check fails.
                    File.Delete(file);
                }
                Assert.That(Values(XElement.Parse(Site.Post(Service + layer + "ExportAuxTableDataNew", "TableName=h18&OIDs=2", "text/plain")), "isSuccess"), Is.EqualTo(new[] { "false" }));
            }
        }

        [Test]
        public void AuxTableHeaderGivesItsFieldsAndAnUnknownTableIsRefused()
        {
            using (var map = new OldMapService("sample"))
            {
                // Using the table's name as the path gives its field list: one element per field,
                // each with a name and a type.
                XElement fields = Get(map.Name + "/AuxDataServer/" + Table + "?f=json");
                Assert.That(fields.Elements().Select(f => Values(f, "name")[0] + ":" + Values(f, "type")[0]),
                    Is.EqualTo(new[] { "户号:STR_TYPE", "用户名:STR_TYPE", "电话:STR_TYPE", "设备编号:STR_TYPE", "月用水量:DOUBLE_TYPE" }));
                // Send returns the raw response, so the status code can be checked even though the
                // call fails.
                using (var response = Site.Send("GET", Service + map.Name + "/AuxDataServer/h18?f=json"))
                {
                    // An unknown table answers HTTP 500, with the error name in the body.
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                    StringAssert.Contains("ErrTableNotExist", Site.Read(response));
                }
            }
        }

        /// <summary>The guid under which 313's map query keeps its condition (as ReportTests find it), and a call refused with it.</summary>
        private static string QueryGuid(string service, string where)
        {
            // Queries layer 0 of the map service over the envelope from -10,-10 to 500,500 with
            // the given condition; the reply's pagingGuid names the stored result.
            XElement found = XElement.Parse(Site.Get("/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc/" + service + "/MapServer/0/query?geometryType=Envelope&geometry=-10,-10,500,500&where=" + Uri.EscapeDataString(where) + "&f=json"));
            // Takes the first pagingGuid and throws if the reply has none.
            return Values(found, "pagingGuid")[0];
        }

        private static string Refused(string path)
        {
            // Status code and body are joined into one string, so a check can match both, as in
            // 500 followed by the message.
            using (var response = Site.Send("GET", Service + path))
                return (int)response.StatusCode + " " + Site.Read(response);
        }

        [Test]
        public void FieldLimitsOfAQueriedSetAreTheReportServicesAndAnUnknownQueryIsRefused()
        {
            using (var map = new OldMapService("waternet"))
            {
                // Limits of 起点高程 over the pipes with 管径 200: the smallest is 8 and the largest 9.
                XElement limits = Get(map.Name + "/AuxDataServer/fieldlimit?auxid=&guid=" + QueryGuid(map.Name, "管径 = 200") + "&fields=" + Uri.EscapeDataString("起点高程") + "&f=json");
                Assert.That(Values(limits, "minValue").Concat(Values(limits, "maxValue")), Is.EqualTo(new[] { "8", "9" }));
                // A fresh Guid was never issued by any query, so the call fails with 500 and
                // 查询条件无效.
                Assert.That(Refused(map.Name + "/AuxDataServer/fieldlimit?auxid=&guid=" + Guid.NewGuid() + "&fields=x&f=json"), Does.StartWith("500 ").And.Contains("查询条件无效"));
            }
        }

        [Test]
        public void AQueriedSetIsCountedAsTheReportServiceCountsItAndAnUnknownQueryIsRefused()
        {
            using (var map = new OldMapService("waternet"))
            {
                // The grouping and counted fields and the report type are fixed strings, reused
                // for the refused call below.
                string fields = "&xFields=" + Uri.EscapeDataString("1*编号*3*") + "&yFields=" + Uri.EscapeDataString("起点高程,管长") + "&reportType=5,3&f=json";
                XElement counted = Get(map.Name + "/AuxDataServer/StatReport?guid=" + QueryGuid(map.Name, "管径 = 200") + fields);
                // The expected count of 3 and the 编号 values P2 and P3 are what the same query over
                // pipes with 管径 200 must give.
                Assert.That(Values(counted, "lngStRltNum"), Is.EqualTo(new[] { "3" }));
                Assert.That(Entries(counted, "编号"), Is.EqualTo(new[] { "P2", "P3" }));
                StringAssert.Contains("查询条件无效", Refused(map.Name + "/AuxDataServer/StatReport?guid=" + Guid.NewGuid() + fields));
            }
        }
    }
}
