/*
 * Exercises the map-service jobs of the aux data server, which query, edit and link user records
 * against the valves of the sample map; each test sends an HTTP GET and checks the JSON answer.
 * FreshMap puts the sample map back before every test, so records added, linked or deleted in one
 * test never reach another. Gis builds the path and query string and hands them to GetJson, which
 * the other part of this partial class declares. Users flattens an attributesList into a
 * comma-separated list of 户号 values. Tests whose answer is a bare JSON array or plain text call
 * Site.Get with Query instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 003_CityServerAuxDataServer: the jobs on the map service's layers, which the GIS server does, here on the
    /// map sample (tests/GisMaps/sample.json): valves V1 (OID 1, at 100,100, with media) and V2 (OID 2, at 300,300)
    /// in layer 0 (阀门), linked to the user table 用户信息 by 编号 = 设备编号: users A001 and A002 (OIDs 1, 2, using
    /// 12.5 and 30) on V1, A003 and A004 (OIDs 3, 4, using 8 and 20) on none; layer 1 (给水管线) has no table.
    /// </summary>
    public partial class AuxDataServerTests
    {
        private const string User = "用户信息";

        /// <summary>
        /// Takes the query as alternating name and value items and escapes only the values, so
        /// names must already be URL-safe. For ("0/X", "a", "1", "b", "x y") the request goes to
        /// /sample/0/X?a=1&amp;b=x%20y. The items must come in pairs, because an odd count makes
        /// the last name look past the end of the array for its value.
        /// </summary>
        private static JObject Gis(string path, params string[] query)
        {
            for (int i = 0; i < query.Length; i += 2)
                path += (i == 0 ? "?" : "&") + query[i] + "=" + Uri.EscapeDataString(query[i + 1]);
            return GetJson("/sample/" + path);
        }

        /// <summary>
        /// Keeps the server's record order, so a comparison with "A001,A002" checks the order as
        /// well. An empty list gives an empty string, and a record without 户号 adds an empty piece.
        /// </summary>
        private static string Users(JObject result)
        {
            return string.Join(",", result["attributesList"].Select(a => (string)a["户号"]));
        }

        /// <summary>
        /// A closed square ring from 0,0 to 150,150. It holds V1 at 100,100 but not V2 at 300,300,
        /// so area queries with it reach only V1's linked users, A001 and A002.
        /// </summary>
        private const string AroundV1 = "{\"rings\":[[[0,0],[150,0],[150,150],[0,150],[0,0]]]}";

        /// <summary>
        /// Runs before each test because several tests add, link and delete records. Without it,
        /// values such as the OID 5 expected from AddAuxRecord would depend on the order the tests
        /// run in.
        /// </summary>
        [SetUp]
        public void FreshMap()
        {
            GisMaps.Put("sample");
        }

        [Test]
        public void GetAuxLinkLayersGivesTheLayersLinkedToTheTableAndRefusesAnUnknownTable()
        {
            // Only layer 0 is linked to the user table, so the list holds exactly one id:name
            // pair. An unknown table gives success false, with the table name in the message.
            JObject result = Gis("GetAuxLinkLayers", "auxTableName", User);
            Assert.That(result["layers"].Select(l => (string)l["id"] + ":" + (string)l["name"]), Is.EqualTo(new[] { "0:阀门" }));
            result = Gis("GetAuxLinkLayers", "auxTableName", "水表");
            Assert.That((bool)result["success"], Is.False);
            Assert.That((string)result["message"], Does.Contain("附属数据表不存在：水表"));
        }

        [Test]
        public void GetAuxAttByAuxIDsGivesTheRecordsFieldsAndRefusesAnUnknownField()
        {
            // OIDs 1 and 3 come back in ascending order with the requested fields. auxDataFlds
            // puts OID first even though it was not asked for.
            JObject result = Gis("0/GetAuxAttByAuxIDs", "auxTblName", User, "auxObjectIds", "1,3", "axtField", "户号,电话");
            Assert.That(result["attributesList"].Select(a => (string)a["OID"] + ":" + (string)a["户号"] + ":" + (string)a["电话"]), Is.EqualTo(new[] { "1:A001:13800000001", "3:A003:13800000003" }));
            Assert.That(result["auxDataFlds"].Select(f => (string)f), Is.EqualTo(new[] { "OID", "户号", "电话" }));
            // A field the table lacks is named in the failure message.
            Assert.That((string)Gis("0/GetAuxAttByAuxIDs", "auxTblName", User, "auxObjectIds", "1", "axtField", "门牌")["message"], Does.Contain("没有字段：门牌"));
        }

        [Test]
        public void AuxRecordsAreAddedToAFeatureUpdatedAndDeletedAndAnUnknownOneIsRefused()
        {
            // The sample holds records 1 to 4, so the new record gets OID 5, which comes back as
            // the message text. It is bound to V2, which had no users, so V2 then lists only A005.
            JObject added = Gis("0/AddAuxRecord", "objectId", "2", "auxTblName", User, "civObject", "{\"户号\":\"A005\",\"月用水量\":5}");
            Assert.That((bool)added["success"], Is.True);
            Assert.That((string)added["message"], Is.EqualTo("5"));
            Assert.That(Users(Gis("0/GetBindAuxDataByObject", "objectId", "2", "auxTblName", User, "auxDataFlds", "户号")), Is.EqualTo("A005"));

            // The update finds its record by the OID inside civObject. A civObject without an OID
            // is refused with exactly the message checked two lines below.
            Assert.That((bool)Gis("0/UpdateAuxRecord", "auxTblName", User, "civObject", "{\"OID\":5,\"电话\":\"13900000005\"}")["success"], Is.True);
            Assert.That((string)Gis("0/GetAuxAttByAuxIDs", "auxTblName", User, "auxObjectIds", "5", "axtField", "电话")["attributesList"][0]["电话"], Is.EqualTo("13900000005"));
            Assert.That((string)Gis("0/UpdateAuxRecord", "auxTblName", User, "civObject", "{\"电话\":\"1\"}")["message"], Is.EqualTo("civObject中缺少OID"));

            // Once record 5 is deleted, a lookup of it with an empty field list gives an empty
            // list rather than an error. Deleting it a second time fails and names the record.
            Assert.That((bool)Gis("0/DelAuxRecord", "auxTblName", User, "auxObjectId", "5")["success"], Is.True);
            Assert.That(Gis("0/GetAuxAttByAuxIDs", "auxTblName", User, "auxObjectIds", "5", "axtField", "")["attributesList"].Count(), Is.EqualTo(0));
            JObject refused = Gis("0/DelAuxRecord", "auxTblName", User, "auxObjectId", "5");
            Assert.That((bool)refused["success"], Is.False);
            Assert.That((string)refused["message"], Does.Contain("没有记录：5"));
        }

        [Test]
        public void GetNotLinkAuxDataOIDSortsTheUnlinkedRecordsThatMeetTheConditionAndGivesNoneForAnUnlinkedLayer()
        {
            // The pairs are kept in one array so that the same query serves layers 0 and 1. The
            // unlinked records are A003 (8) and A004 (20), so sorting 月用水量 in descending order
            // gives 4 and then 3.
            string[] sorted = { "auxTblName", User, "whereStr", "", "sortFieldName", "月用水量", "sortType", "desc", "encryption", "0" };
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/0/GetNotLinkAuxDataOID?" + Query(sorted))).Select(o => (long)o), Is.EqualTo(new[] { 4L, 3L }));
            // With encryption 1 the condition is URL-escaped first and then Base64-encoded as
            // UTF-8. Of the unlinked records, only A003 with 8 meets "< 10", so the answer is [3].
            string where = Convert.ToBase64String(Encoding.UTF8.GetBytes(Uri.EscapeDataString("月用水量 < 10")));
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/0/GetNotLinkAuxDataOID?" + Query("auxTblName", User, "whereStr", where, "sortFieldName", "", "sortType", "", "encryption", "1"))).Select(o => (long)o), Is.EqualTo(new[] { 3L }));
            // Layer 1 has no link to the table, so it answers with an empty array rather than an
            // error.
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/1/GetNotLinkAuxDataOID?" + Query(sorted))).Count, Is.EqualTo(0));
        }

        /// <summary>
        /// Uses the same pairing as Gis but returns only the query string, for endpoints whose
        /// answer is not a JSON object. The integer division drops a trailing unpaired item: five
        /// items give two pairs.
        /// </summary>
        private static string Query(params string[] query)
        {
            return string.Join("&", Enumerable.Range(0, query.Length / 2).Select(i => query[2 * i] + "=" + Uri.EscapeDataString(query[2 * i + 1])));
        }

        [Test]
        public void GetBindAuxDataByObjectGivesTheFeaturesRecordsAndRefusesAnUnknownFeature()
        {
            // V1 carries A001 and A002, in that order. A feature id the layer lacks, such as 9, is
            // named in the message.
            Assert.That(Users(Gis("0/GetBindAuxDataByObject", "objectId", "1", "auxTblName", User, "auxDataFlds", "户号,月用水量")), Is.EqualTo("A001,A002"));
            Assert.That((string)Gis("0/GetBindAuxDataByObject", "objectId", "9", "auxTblName", User, "auxDataFlds", "户号")["message"], Does.Contain("没有要素：9"));
        }

        [Test]
        public void GetAuxDataTblStructGivesTheFieldTypesAndRefusesAnUnknownTable()
        {
            // The user table has five fields and the last is 月用水量 of the double type. A failure
            // from this endpoint is reported under Success with a capital letter.
            JObject result = Gis("0/GetAuxDataTblStruct", "auxTblName", User);
            Assert.That(result["Fields"].Select(f => (string)f["name"] + ":" + (string)f["type"]).Last(), Is.EqualTo("月用水量:civFieldTypeDouble"));
            Assert.That(result["Fields"].Count(), Is.EqualTo(5));
            Assert.That((bool)Gis("0/GetAuxDataTblStruct", "auxTblName", "水表")["Success"], Is.False);
        }

        [Test]
        public void GetAuxDataFldValuesGivesTheValuesThatMeetTheConditionAndNoneForAnInvalidOne()
        {
            // A002 (30) and A004 (20) meet ">= 20", while A001 (12.5) and A003 (8) do not. A
            // condition on a field the table lacks gives an empty array, not an error.
            string values = Site.Get(Service + "/sample/0/GetAuxDataFldValues?" + Query("auxTblName", User, "fldName", "户号", "strCon", "月用水量>=20"));
            Assert.That(JArray.Parse(values).Select(v => (string)v), Is.EqualTo(new[] { "A002", "A004" }));
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/0/GetAuxDataFldValues?" + Query("auxTblName", User, "fldName", "户号", "strCon", "门牌>1"))).Count, Is.EqualTo(0));
        }

        [Test]
        public void AddAuxLinkInfoAndDelAuxLinkInfoLinkAndUnlinkARecordAndRefuseAnUnknownRecord()
        {
            // Links the unlinked record A003 to V2, which then lists only A003. Linking a record
            // OID that does not exist fails.
            Assert.That((bool)Gis("0/AddAuxLinkInfo", "objectId", "2", "auxTblName", User, "auxOID", "3", "oper", "张三")["success"], Is.True);
            Assert.That(Users(Gis("0/GetBindAuxDataByObject", "objectId", "2", "auxTblName", User, "auxDataFlds", "户号")), Is.EqualTo("A003"));
            Assert.That((bool)Gis("0/AddAuxLinkInfo", "objectId", "2", "auxTblName", User, "auxOID", "9", "oper", "张三")["success"], Is.False);

            // Unlinking the same pair leaves V2 with no users, so Users returns an empty string.
            Assert.That((bool)Gis("0/DelAuxLinkInfo", "objectId", "2", "auxTblName", User, "aux0ID", "3")["success"], Is.True);
            Assert.That(Users(Gis("0/GetBindAuxDataByObject", "objectId", "2", "auxTblName", User, "auxDataFlds", "户号")), Is.EqualTo(""));
        }

        [Test]
        public void DevQueryByAuxInfoGivesTheFeaturesOfTheRecordsAndRefusesUnknownRecords()
        {
            // With record 1, each record gives an entry paired with its feature, so users 1 and 2
            // on V1 give 1:1,1:2. With record 0 only the distinct features come back, so records
            // 1, 2 and 3 give just 1, because record 3 is on no feature. A list of only unknown
            // records fails.
            Assert.That((string)Gis("0/DevQueryByAuxInfo", "auxTableName", User, "auxObjectIds", "1,2", "record", "1")["result"], Is.EqualTo("1:1,1:2"));
            Assert.That((string)Gis("0/DevQueryByAuxInfo", "auxTableName", User, "auxObjectIds", "1,2,3", "record", "0")["result"], Is.EqualTo("1"));
            Assert.That((bool)Gis("0/DevQueryByAuxInfo", "auxTableName", User, "auxObjectIds", "9", "record", "0")["success"], Is.False);
        }

        [Test]
        public void ExportAuxAttByIDsWritesTheRecordsAndRefusesAnUnknownField()
        {
            // Unique keeps the files of different runs apart. The CSV is written under
            // CityTemp\AuxDataExport as <outName>.csv and starts with a header of OID and the
            // requested fields. The rows follow in OID order, with 30 and 20 written without
            // decimals.
            string name = Unique();
            JObject result = Gis("0/ExportAuxAttByIDs", "auxTableName", User, "auxObjectIds", "2,4", "outFields", "户号,月用水量", "outName", name);
            Assert.That((bool)result["success"], Is.True);
            Assert.That(File.ReadAllLines(Path.Combine(CityTemp, "AuxDataExport", name + ".csv"), Encoding.UTF8), Is.EqualTo(new[] { "OID,户号,月用水量", "2,A002,30", "4,A004,20" }));
            Assert.That((bool)Gis("0/ExportAuxAttByIDs", "auxTableName", User, "auxObjectIds", "2", "outFields", "门牌", "outName", name)["success"], Is.False);
        }

        [Test]
        public void QueryObjectIdsGivesTheRecordsOfTheFeaturesInTheAreaAndRefusesAnUnlinkedLayer()
        {
            // Only V1 lies inside AroundV1, so its linked records 1 and 2 come back.
            JObject result = Gis("0/QueryObjectIds", "relationshipTableName", User, "objectIds", "", "geometryType", "civGeometryPolygon", "geometry", AroundV1, "where", "", "whereAuxData", "", "encryption", "0");
            Assert.That(result["objectIds"].Select(o => (long)o), Is.EqualTo(new[] { 1L, 2L }));
            // The envelope covers both valves and where narrows them to V1. whereAuxData then
            // keeps only A002 (30 > 20), which gives record 2.
            result = Gis("0/QueryObjectIds", "relationshipTableName", User, "objectIds", "", "geometryType", "civGeometryEnvelope", "geometry", "{\"xmin\":0,\"ymin\":0,\"xmax\":500,\"ymax\":500}", "where", "OID=1", "whereAuxData", "月用水量>20", "encryption", "0");
            Assert.That(result["objectIds"].Select(o => (long)o), Is.EqualTo(new[] { 2L }));
            // Layer 1 has no link to the table, so it is refused with 没有关联 before the empty
            // geometry matters.
            result = Gis("1/QueryObjectIds", "relationshipTableName", User, "objectIds", "", "geometryType", "", "geometry", "", "where", "", "whereAuxData", "", "encryption", "0");
            Assert.That((string)result["message"], Does.Contain("没有关联"));
        }

        [Test]
        public void QueryByObjectIdsGivesTheRecordsAsFeaturesAndRefusesAnUnknownTable()
        {
            // Records come back as features under the linked layer's name, and their attributes
            // include 用户名.
            JObject result = Gis("0/QueryByObjectIds", "relationshipTableName", User, "objectIds", "2,3");
            Assert.That((string)result["layerName"], Is.EqualTo("阀门"));
            Assert.That(result["features"].Select(f => (string)f["attributes"]["OID"] + ":" + (string)f["attributes"]["用户名"]), Is.EqualTo(new[] { "2:李四", "3:王五" }));
            Assert.That((string)Gis("0/QueryByObjectIds", "relationshipTableName", "水表", "objectIds", "2")["message"], Does.Contain("附属数据表不存在"));
        }

        [Test]
        public void GetMediaFileListByGeomGivesTheFilesOfTheMediaFeaturesInTheAreaAndRefusesAnUnknownLayer()
        {
            // Clears layer 0's media rows for the sample so that rows left by earlier runs cannot
            // add files; V1 and V2 then get one photo each.
            Execute("delete from CIV_MEDIAFILE where MAPSERVERNAME='sample' and LAYERID='0'");
            MediaFile("0", "1", "照片", "阀门V1.jpg", "V1");
            MediaFile("0", "2", "照片", "阀门V2.jpg", "V2");
            // The envelope covers both valves, yet only V1's file comes back. The sample gives
            // media only to V1, although V2 also has a row.
            JObject result = Gis("0/GetMediaFileListByGeom", "geometryType", "civGeometryEnvelope", "geometry", "{\"xmin\":0,\"ymin\":0,\"xmax\":500,\"ymax\":500}", "MediaKeyWord", "", "strDevCon", "");
            Assert.That(result["mediaFileList"].Select(f => (string)f["fileName"]), Is.EqualTo(new[] { "阀门V1.jpg" }));
            // Layer 7 does not exist on the sample, and the message names it.
            Assert.That((string)Gis("7/GetMediaFileListByGeom", "geometryType", "civGeometryEnvelope", "geometry", "{\"xmin\":0,\"ymin\":0,\"xmax\":5,\"ymax\":5}", "MediaKeyWord", "", "strDevCon", "")["message"], Does.Contain("图层不存在：7"));
        }

        [Test]
        public void SendMessageByAuxDataRecordsAMessageForEachPhoneAndRefusesNoContent()
        {
            // The unique sender lets the count query see only this test's rows. Users 1 and 2 both
            // have phone numbers, so two messages are recorded, one for each phone.
            string sender = Unique();
            JObject result = Gis("0/SendMessageByAuxData", "phoneNumberField", "电话", "objectIds", "1,2", "relationshipTableName", User, "systemName", "营收", "sender", sender, "content", "明日停水", "exportSMSTxt", "false");
            Assert.That((int)result["count"], Is.EqualTo(2));
            Assert.That(Scalar("select count(*) from CIV_SHORTMESSAGE_RECORD where SENDER=@p0 and CONTENT=N'明日停水' and USERPHONE in ('13800000001','13800000002')", sender), Is.EqualTo(2));
            // Empty content is refused with the exact message checked below.
            result = Gis("0/SendMessageByAuxData", "phoneNumberField", "电话", "objectIds", "1", "relationshipTableName", User, "systemName", "营收", "sender", sender, "content", "", "exportSMSTxt", "false");
            Assert.That((string)result["message"], Is.EqualTo("短信内容和电话字段不能为空"));
        }

        [Test]
        public void GetWaterByRangeSumsTheWaterOfTheUsersOfTheFeaturesInTheAreaAndRefusesAnInvalidMonth()
        {
            // YS2025 is shared, not given a prefix per test, so it is created only if sysobjects
            // lacks it and is emptied before each run.
            if (Convert.ToInt32(Scalar("select count(*) from sysobjects where name='YS2025'")) == 0)
                Execute("CREATE TABLE YS2025 (USERID nvarchar(50), USERNAME nvarchar(50), READDATE datetime, WATERVOLUME float, READER nvarchar(50), STARTMARK float, ENDMARK float)");
            Execute("delete from YS2025");
            // A004 is outside AroundV1, so its 100 is left out. Month three sums A001's 10 and
            // A002's 5 over two users, and month four has A001's 7 alone.
            Reading("YS", "A001", new DateTime(2025, 3, 5), 10, 0);
            Reading("YS", "A002", new DateTime(2025, 3, 20), 5, 0);
            Reading("YS", "A004", new DateTime(2025, 3, 1), 100, 0);
            Reading("YS", "A001", new DateTime(2025, 4, 2), 7, 10);

            JObject result = Gis("0/GetWaterByRange", "relationshipTableName", User, "geometry", AroundV1, "startYear", "2025", "startMonth", "3", "endYear", "2025", "endMonth", "4", "keyField", "户号");
            Assert.That(result["getMe"].Select(m => (string)m["month"] + ":" + (double)m["waterVolume"] + ":" + (int)m["count"]), Is.EqualTo(new[] { "2025-03:15:2", "2025-04:7:1" }));
            // A start month of 13 is refused with statusCode -2.
            result = Gis("0/GetWaterByRange", "relationshipTableName", User, "geometry", AroundV1, "startYear", "2025", "startMonth", "13", "endYear", "2025", "endMonth", "4", "keyField", "户号");
            Assert.That((string)result["say"]["statusCode"], Is.EqualTo("-2"));
        }

        [Test]
        public void AuxDataQueryGivesTheRecordsOfTheLayersFeaturesInTheAreaAndRefusesAQuotedCondition()
        {
            // Within the area, A002 with 30 is the only record that meets "月用水量>20", and the
            // answer is the single string 1#2.
            JObject result = Gis("AuxDataQuery", "geometryType", "civGeometryPolygon", "geometry", AroundV1, "auxTblName", User, "devName", "阀门", "devAttCon", "", "auxAttCon", "月用水量>20");
            Assert.That((string)result["result"], Is.EqualTo("1#2"));
            // A condition containing a single quote is refused with 参数中存在非法字符, so the raw answer
            // text is read instead of being parsed.
            string refused = Site.Get(Service + "/sample/AuxDataQuery?" + Query("geometryType", "civGeometryPolygon", "geometry", AroundV1, "auxTblName", User, "devName", "阀门", "devAttCon", "", "auxAttCon", "户号='A002'"));
            Assert.That(refused, Does.Contain("参数中存在非法字符"));
        }

        [Test]
        public void QueryCountCountsTheRecordsOfEachLinkedLayerInTheAreaAndRefusesAnUnknownMapService()
        {
            // Both V1 records fall in the area, so the one linked layer reports a count of 2 with
            // OIDs 1,2 as its content. An unknown map service name is named in the message.
            JObject result = Gis("QueryCount", "geometryType", "civGeometryPolygon", "geometry", AroundV1, "auxTblNames", User);
            Assert.That(result["result"].Select(r => (string)r["layerName"] + ":" + (string)r["count"] + ":" + (string)r["content"]), Is.EqualTo(new[] { "阀门:2:1,2" }));
            Assert.That((string)GetJson("/nosuch/QueryCount?geometryType=&geometry=&auxTblNames=x")["message"], Is.EqualTo("数据服务不存在：nosuch"));
        }
    }
}
