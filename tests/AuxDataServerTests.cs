/*
 * Exercises the aux data server's service-wide jobs: relationship and layer lists read from the
 * sample map service file, and jobs backed by database tables for edit review, short messages,
 * yearly water-use tables, media files and CSV export. Each test seeds its own rows through
 * Execute under a name from Unique, so tests neither clean up after themselves nor collide with
 * other runs. GetJson, Unique, CityTemp, Reading and MediaFile are shared with the map-service
 * tests in the other part of this partial class. Answers are read as JSON through Site, except for
 * downloads, which are read from the raw response.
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
    /// 003_CityServerAuxDataServer at rest/services/auxdataserver.svc: the layer lists of the
    /// map service file ConfCenter\default\MapServers\sample.civs, and the jobs kept in the database
    /// (the jobs on the GIS server are in AuxDataServerGisTests.cs).
    /// </summary>
    [TestFixture]
    public partial class AuxDataServerTests
    {
        /// <summary>
        /// Every request path is appended to this base, with the map service name and layer id
        /// following it where a job needs them.
        /// </summary>
        private const string Service = "/rest/services/auxdataserver.svc";

        /// <summary>
        /// Two folders above the test output directory. Exported CSVs and stored media files are
        /// looked for beneath it, so it must be the folder the server writes to.
        /// </summary>
        private static readonly string CityTemp = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default"));


        /// <summary>
        /// Parses the answer as a JSON object and throws on anything else, so jobs that answer with
        /// arrays or plain text go through Site.Get directly.
        /// </summary>
        private static JObject GetJson(string path)
        {
            return JObject.Parse(Site.Get(Service + path));
        }

        private static string Unique()
        {
            // Returns T followed by the first 12 hex digits of a new GUID. Starting with a letter
            // and containing no hyphens lets it serve as a SQL table name or prefix, as well as a
            // file name or sender.
            return "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        [Test]
        public void RelationshipListGivesTheLayersWithAuxDataOfTheMapService()
        {
            // Only 阀门 has relationships, and its two tables are listed in this order. An unknown
            // service gives an object with success false instead of an array.
            JArray list = JArray.Parse(Site.Get(Service + "/sample/GetRelationshipList"));
            Assert.That(list.Count, Is.EqualTo(1));
            Assert.That((string)list[0]["layerName"], Is.EqualTo("阀门"));
            Assert.That(list[0]["relationships"].Select(r => (string)r["relationshipTableName"]), Is.EqualTo(new[] { "用户信息", "维修记录" }));
            Assert.That((bool)GetJson("/nosuch/GetRelationshipList")["success"], Is.False);
        }

        [Test]
        public void AuxLayerListGivesTheNonSpatialLayers()
        {
            // Only layer 10 is non-spatial. For this job, failure is reported under Msg.
            JObject result = GetJson("/sample/Layers");
            Assert.That((bool)result["isSuccess"], Is.True);
            Assert.That(result["layerIds"].Select(t => (string)t), Is.EqualTo(new[] { "10" }));
            Assert.That((string)GetJson("/nosuch/Layers")["Msg"], Is.EqualTo("数据服务不存在：nosuch"));
        }

        [Test]
        public void AuxDataListGivesTheLayersAuxDataWhoseNameHoldsTheTag()
        {
            // tag keeps the aux data whose name contains it. Of layer 0's two tables, only 维修记录
            // with key 2 contains 维修. An empty tag lists both, and a non-numeric layer id fails.
            JObject result = GetJson("/sample/0?tag=" + Uri.EscapeDataString("维修") + "&f=json");
            Assert.That((bool)result["Success"], Is.True);
            Assert.That(result["List"].Select(p => (string)p["Key"] + "=" + (string)p["Value"]), Is.EqualTo(new[] { "2=维修记录" }));
            Assert.That(GetJson("/sample/0?tag=&f=json")["List"].Count(), Is.EqualTo(2));
            Assert.That((bool)GetJson("/sample/abc?tag=&f=json")["Success"], Is.False);
        }

        [Test]
        public void ReportedAuxEditWaitsForReviewAndAnIncompleteOneIsRefused()
        {
            // A table name from Unique makes the unaudited query below see only this test's
            // reports.
            string table = Unique();
            JObject status = JObject.Parse(Site.Post(Service + "/AuxEdit/ReportAuxEditRecord",
                "{\"layerId\":3,\"layerName\":\"阀门\",\"featureOID\":12,\"auxTableName\":\"" + table + "\",\"auxRecordOID\":5,\"oldValue\":\"a\",\"newValue\":\"b\",\"operateType\":2,\"operatePerson\":\"张三\"}"));
            // 0000 means the report was accepted; it then waits as unaudited.
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"));

            JObject unaudited = GetJson("/AuxEdit/GetUnAuditAuxEditRecord?layerId=3&featureOID=12&auxTableName=" + table + "&auxRecordOID=5");
            Assert.That(unaudited["getMe"].Count(), Is.EqualTo(1));
            Assert.That((string)unaudited["getMe"][0]["newValue"], Is.EqualTo("b"));
            Assert.That((string)unaudited["getMe"][0]["operatePerson"], Is.EqualTo("张三"));

            // Type 2 needs the new value as well as the old one.
            status = JObject.Parse(Site.Post(Service + "/AuxEdit/ReportAuxEditRecord",
                "{\"layerId\":3,\"featureOID\":12,\"auxTableName\":\"" + table + "\",\"auxRecordOID\":5,\"oldValue\":\"a\",\"operateType\":2,\"operatePerson\":\"张三\"}"));
            Assert.That((string)status["statusCode"], Is.EqualTo("-1"));
            // A query that filters only on the table still finds a single record, so the refused
            // report was never stored.
            Assert.That(GetJson("/AuxEdit/GetUnAuditAuxEditRecord?layerId=&featureOID=&auxTableName=" + table + "&auxRecordOID=")["getMe"].Count(), Is.EqualTo(1));
        }

        [Test]
        public void AuditedAuxEditRecordsAreFilteredByOperateType()
        {
            // Three rows for one feature: AUDITSTATE 1 for a type 1 edit and a type 3 edit, and 0
            // for a waiting type 3 edit. NEWVALUE tells them apart in the answers.
            string table = Unique();
            const string insert = "insert into CIV_AUXEDIT_RECORD(LAYERID,FEATUREOID,AUXTABLENAME,AUXRECORDOID,OLDVALUE,NEWVALUE,OPERATETYPE,OPERATEPERSON,OPERATETIME,AUDITSTATE) values(4,7,@p0,1,'x',@p1,@p2,'李四',GETDATE(),@p3)";
            Execute(insert, table, "deleted", 1, 1);
            Execute(insert, table, "added", 3, 1);
            Execute(insert, table, "waiting", 3, 0);

            // Filtering on type 3 leaves only the audited "added" row. An empty type gives both
            // audited rows, and type 4 is refused with -1.
            JObject audited = GetJson("/AuxEdit/GetAuditedAuxEditRecord?layerId=4&featureOID=7&auxTableName=" + table + "&operateType=3");
            Assert.That(audited["getMe"].Select(r => (string)r["newValue"]), Is.EqualTo(new[] { "added" }));
            Assert.That(GetJson("/AuxEdit/GetAuditedAuxEditRecord?layerId=4&featureOID=7&auxTableName=" + table + "&operateType=")["getMe"].Count(), Is.EqualTo(2));
            Assert.That((string)GetJson("/AuxEdit/GetAuditedAuxEditRecord?layerId=4&featureOID=7&auxTableName=" + table + "&operateType=4")["say"]["statusCode"], Is.EqualTo("-1"));
        }

        [Test]
        public void ShortMessageRecordsArePagedNewestFirst()
        {
            // Three messages one day apart, all under a user code from Unique so that the paging
            // sees no other rows.
            string user = Unique();
            const string insert = "insert into CIV_SHORTMESSAGE_RECORD(USERCODE,USERNAME,USERPHONE,CONTENT,SENDTIME) values(@p0,'王五','13800000000',@p1,@p2)";
            Execute(insert, user, "first", new DateTime(2024, 3, 1, 8, 0, 0));
            Execute(insert, user, "second", new DateTime(2024, 3, 2, 8, 0, 0));
            Execute(insert, user, "third", new DateTime(2024, 3, 3, 8, 0, 0));

            // Page 1 with size 2 holds the two newest messages, while totalRcdNum counts all
            // three. sendTime is written with seconds.
            JObject page = GetJson("/GetShortMessageRecord?pageSize=2&pageIndex=1&userInfo=" + user + "&dateFrom=&dateTo=");
            Assert.That((int)page["totalRcdNum"], Is.EqualTo(3));
            Assert.That(page["getMe"].Select(m => (string)m["content"]), Is.EqualTo(new[] { "third", "second" }));
            Assert.That((string)page["getMe"][0]["sendTime"], Is.EqualTo("2024-03-03 08:00:00"));

            // dateTo at the last second of the second day drops the third message, leaving second
            // and then first.
            page = GetJson("/GetShortMessageRecord?pageSize=2&pageIndex=1&userInfo=" + user + "&dateFrom=2024-03-01&dateTo=2024-03-02 23:59:59");
            Assert.That(page["getMe"].Select(m => (string)m["content"]), Is.EqualTo(new[] { "second", "first" }));
            // A page size of 0 is refused with -1.
            Assert.That((string)GetJson("/GetShortMessageRecord?pageSize=0&pageIndex=1&userInfo=&dateFrom=&dateTo=")["say"]["statusCode"], Is.EqualTo("-1"));
        }

        /// <summary>Yearly water use tables &lt;prefix&gt;&lt;yyyy&gt; of the test's own prefix.</summary>
        private static string WaterTables(params int[] years)
        {
            // Creates one table per year, named prefix plus the four-digit year, which is how
            // Reading picks its table from date.Year. The columns are in the order that Reading's
            // insert fills.
            string prefix = Unique();
            foreach (int year in years)
            {
                Execute("CREATE TABLE " + prefix + year + " (USERID nvarchar(50), USERNAME nvarchar(50), READDATE datetime, WATERVOLUME float, READER nvarchar(50), STARTMARK float, ENDMARK float)");
            }
            return prefix;
        }

        private static void Reading(string prefix, string user, DateTime date, double volume, double startMark)
        {
            // The insert relies on column order, so the table must have exactly the seven columns
            // WaterTables creates. ENDMARK is startMark + volume: a reading of 12.5 from 100 ends
            // at 112.5.
            Execute("insert into " + prefix + date.Year + " values(@p0,'赵六',@p1,@p2,'抄表员',@p3,@p4)", user, date, volume, startMark, startMark + volume);
        }

        [Test]
        public void WaterUseInfoReadsTheUsersReadingsOfTheYear()
        {
            // The readings are inserted out of date order and include another user. The answer
            // holds only U1's readings, sorted by read date.
            string prefix = WaterTables(2024);
            Reading(prefix, "U1", new DateTime(2024, 2, 1), 12.5, 100);
            Reading(prefix, "U1", new DateTime(2024, 1, 1), 10, 90);
            Reading(prefix, "U2", new DateTime(2024, 1, 1), 3, 10);

            JObject result = GetJson("/GetWaterUseInfo?userId=U1&year=2024&tablePrefix=" + prefix);
            Assert.That((string)result["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(result["getMe"].Select(d => (string)d["readDate"] + ":" + (double)d["waterVolume"]), Is.EqualTo(new[] { "2024-01-01:10", "2024-02-01:12.5" }));
            Assert.That((double)result["getMe"][1]["endMark"], Is.EqualTo(112.5));
            // A two-digit year and a prefix that starts with a digit are both refused with -1.
            Assert.That((string)GetJson("/GetWaterUseInfo?userId=U1&year=24&tablePrefix=" + prefix)["say"]["statusCode"], Is.EqualTo("-1"));
            Assert.That((string)GetJson("/GetWaterUseInfo?userId=U1&year=2024&tablePrefix=" + "2YS")["say"]["statusCode"], Is.EqualTo("-1"));
        }

        [Test]
        public void WaterUseDataSpansTheYearTablesOfTheRange()
        {
            // Two year tables, so that a range can cross the year boundary.
            string prefix = WaterTables(2023, 2024);
            Reading(prefix, "U1", new DateTime(2023, 11, 1), 1, 0);
            Reading(prefix, "U1", new DateTime(2023, 12, 1), 2, 1);
            Reading(prefix, "U1", new DateTime(2024, 1, 1), 3, 3);
            Reading(prefix, "U1", new DateTime(2024, 2, 1), 4, 6);

            // December through the end of January picks the December and January readings, 2 and
            // 3, drawn from both tables.
            JObject result = GetJson("/GetWaterUseData?userId=U1&startTime=2023-12-01&endTime=2024-01-31&tablePrefix=" + prefix + "&dbName=");
            Assert.That(result["getMe"].Select(d => (double)d["waterVolume"]), Is.EqualTo(new[] { 2.0, 3.0 }));
            // A year without its table is passed over.
            Assert.That(GetJson("/GetWaterUseData?userId=U1&startTime=2022-01-01&endTime=2023-11-30&tablePrefix=" + prefix + "&dbName=")["getMe"].Count(), Is.EqualTo(1));
            // A start after the end is refused with 时间范围无效, and an unknown dbName gives -1.
            Assert.That((string)GetJson("/GetWaterUseData?userId=U1&startTime=2024-02-01&endTime=2024-01-01&tablePrefix=" + prefix + "&dbName=")["say"]["errMsg"], Is.EqualTo("时间范围无效"));
            Assert.That((string)GetJson("/GetWaterUseData?userId=U1&startTime=2024-01-01&endTime=2024-02-01&tablePrefix=" + prefix + "&dbName=nosuch")["say"]["statusCode"], Is.EqualTo("-1"));
        }

        [Test]
        public void StatisticWaterUseMonthDataSumsTheUsersByMonth()
        {
            // U3 is not asked for, so month one sums U1's 10 and U2's 5 over two users, and month
            // two has U1's 7.
            string prefix = WaterTables(2024);
            Reading(prefix, "U1", new DateTime(2024, 1, 5), 10, 0);
            Reading(prefix, "U2", new DateTime(2024, 1, 20), 5, 0);
            Reading(prefix, "U3", new DateTime(2024, 1, 20), 100, 0);
            Reading(prefix, "U1", new DateTime(2024, 2, 5), 7, 10);

            JObject result = GetJson("/StatisticWaterUseMonthData?auxObjectIds=U1,U2&startTime=2024-01-01&endTime=2024-12-31&tablePrefix=" + prefix + "&dbName=&userWhere=");
            Assert.That(result["getMe"].Select(m => (string)m["month"] + ":" + (double)m["waterVolume"] + ":" + (int)m["count"]), Is.EqualTo(new[] { "2024-01:15:2", "2024-02:7:1" }));
            // With no ids, every user is taken, and "WATERVOLUME > 6" drops U2's 5. Month one is
            // 10 + 100 = 110 and month two is 7.
            result = GetJson("/StatisticWaterUseMonthData?auxObjectIds=&startTime=2024-01-01&endTime=2024-12-31&tablePrefix=" + prefix + "&dbName=&userWhere=" + Uri.EscapeDataString("WATERVOLUME > 6"));
            Assert.That(result["getMe"].Select(m => (string)m["month"] + ":" + (double)m["waterVolume"]), Is.EqualTo(new[] { "2024-01:110", "2024-02:7" }));
            // A start time that is not a date is refused with -1.
            Assert.That((string)GetJson("/StatisticWaterUseMonthData?auxObjectIds=&startTime=x&endTime=2024-12-31&tablePrefix=" + prefix + "&dbName=&userWhere=")["say"]["statusCode"], Is.EqualTo("-1"));
        }

        private static string MediaFile(string layerId, string devOid, string className, string fileName, string content)
        {
            // Writes the content to a new file named by Unique under CityTemp\MediaFiles. It then
            // adds a CIV_MEDIAFILE row for the sample service that points at the file through
            // STORENAME and STOREFILENAME. FILESIZE is the content's character count as text, and
            // the return value is the stored file name.
            string store = Unique();
            Directory.CreateDirectory(Path.Combine(CityTemp, "MediaFiles"));
            File.WriteAllText(Path.Combine(CityTemp, "MediaFiles", store), content);
            Execute("insert into CIV_MEDIAFILE(MAPSERVERNAME,LAYERID,DEVOID,CLASSNAME,FILENAME,UPLOADUSERNAME,DESCRIPT,FILESIZE,STORENAME,STOREFILENAME,UPLOADDATE) values('sample',@p0,@p1,@p2,@p3,'张三','',@p4,'MediaFiles',@p5,GETDATE())",
                layerId, devOid, className, fileName, content.Length.ToString(), store);
            return store;
        }

        [Test]
        public void MediaFileListGroupsTheFeaturesFilesByClass()
        {
            // A random layer id keeps out rows from earlier runs, since these media rows are never
            // deleted.
            string layer = new Random().Next(1000, 1000000).ToString();
            // Feature 8 gets three files in two classes; feature 9 gets a fourth file that must
            // not appear.
            MediaFile(layer, "8", "照片", "a.jpg", "A");
            MediaFile(layer, "8", "视频", "b.mp4", "BB");
            MediaFile(layer, "8", "照片", "c.jpg", "C");
            MediaFile(layer, "9", "照片", "d.jpg", "D");

            JObject result = GetJson("/sample/" + layer + "/GetMediaFileList?OID=8");
            Assert.That((bool)result["success"], Is.True);
            Assert.That(result["mediaFileList"].Count(), Is.EqualTo(3));
            // Classes may come in any order, but within a class the files keep their insert order.
            Assert.That(result["items"].Select(i => (string)i["className"] + ":" + string.Join(",", i["mediaFileList"].Select(f => (string)f["fileName"]))),
                Is.EquivalentTo(new[] { "照片:a.jpg,c.jpg", "视频:b.mp4" }));
            Assert.That((string)GetJson("/sample/" + layer + "/GetMediaFileList?OID=0")["message"], Is.EqualTo("OID无效"));
        }

        [Test]
        public void DownloadMediaFileSendsTheStoredFile()
        {
            string layer = new Random().Next(1000, 1000000).ToString();
            // The download path is the feature OID followed by the escaped file name. Asking for
            // the same name under feature 9, which has no such file, gives 404.
            MediaFile(layer, "8", "文档", "说明.txt", "管线说明");

            using (var response = Site.Send("GET", Service + "/sample/" + layer + "/DownloadMediaFile/8/" + Uri.EscapeDataString("说明.txt")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(200));
                Assert.That(Site.Read(response), Is.EqualTo("管线说明"));
            }
            using (var response = Site.Send("GET", Service + "/sample/" + layer + "/DownloadMediaFile/9/" + Uri.EscapeDataString("说明.txt")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(404));
            }
        }

        [Test]
        public void ExportAuxAttByIDsFromGdbWritesTheRecordsToTheExportFolder()
        {
            string table = Unique();
            // The table carries its own OID column, and the first address contains a comma.
            Execute("CREATE TABLE " + table + " (OID int, 用户名 nvarchar(50), 地址 nvarchar(100))");
            Execute("insert into " + table + " values(1,'甲','一路, 1号')");
            Execute("insert into " + table + " values(2,'乙','二路')");
            Execute("insert into " + table + " values(3,'丙','三路')");

            // The ids are given as 3,1 but the rows come out in OID order. The file is found from
            // subFolder and fileName, and the address containing a comma is quoted as one CSV
            // field.
            JObject result = GetJson("/ExportAuxAttByIDsFromGdb?auxTableName=" + table + "&auxObjectIds=3,1&outFields=" + Uri.EscapeDataString("OID,地址") + "&outName=" + table + "&isGisDb=true");
            Assert.That((bool)result["success"], Is.True);
            Assert.That((string)result["subFolder"], Is.EqualTo("AuxDataExport"));
            string file = Path.Combine(CityTemp, "AuxDataExport", (string)result["fileName"]);
            Assert.That(File.ReadAllLines(file, Encoding.UTF8), Is.EqualTo(new[] { "OID,地址", "1,\"一路, 1号\"", "3,三路" }));

            // A field name containing a space is refused. A non-numeric OID is named in the
            // message.
            Assert.That((bool)GetJson("/ExportAuxAttByIDsFromGdb?auxTableName=" + table + "&auxObjectIds=1&outFields=" + Uri.EscapeDataString("OID,地 址") + "&outName=x&isGisDb=false")["success"], Is.False);
            Assert.That((string)GetJson("/ExportAuxAttByIDsFromGdb?auxTableName=" + table + "&auxObjectIds=a&outFields=&outName=x&isGisDb=false")["message"], Is.EqualTo("OID无效：a"));
        }
    }
}
