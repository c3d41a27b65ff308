/*
 * Calls the OMS service's data operations one group per test and checks both the answers and what
 * they leave in the database and configuration files. Answers are JSON read by Get and Post. Ok
 * checks the success flag; Refused also checks that the message contains a given part. Every test
 * that writes first keeps what it must restore: the highest dictionary node ID, the tables
 * present, a file's text, or the old service configuration. It restores that in finally, so a
 * failed run leaves nothing behind. Unpublish is the shared undo for published services: it
 * removes their files in both configuration folders and writes the old ServiceConfig.xml back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service, its data management jobs (D_): the module tree, the data dictionary and
    /// the MongoDB one, the database check and repair, the transform parameters, services
    /// published from the GIS server stand-in's maps (vector, tile, IMS, combined), 3D scenes, the
    /// services' metadata, table data services and micro services. Files the jobs write into the
    /// configuration centre are taken away again.
    /// </summary>
    [TestFixture]
    public class OmsDataTests
    {
        private const string Service = "/rest/services/OMS.svc/";
        /// <summary>
        /// The GIS server the publishing operations list and read maps from, given as query
        /// arguments.
        /// </summary>
        private const string Gis = "GISServerIP=127.0.0.1&GISServerPort=8130";
        /// <summary>
        /// Two levels above the test output, where the configuration centre lives.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Solution = Path.Combine(Root, "ConfCenter", "default");
        /// <summary>
        /// Connection fields of the test database, placed before the table operations' own
        /// arguments.
        /// </summary>
        private const string Database = "ip=127.0.0.1,1433&dbName=CityInterface&userName=sa&password=city&keyID=";

        private static JToken Get(string operation)
        {
            return JToken.Parse(Site.Get(Service + operation));
        }

        private static JToken Post(string operation, string body)
        {
            // Bodies go as plain text, since import and publishing read them raw.
            return JToken.Parse(Site.Post(Service + operation, body, "text/plain"));
        }

        private static string Q(string value)
        {
            // Escapes values holding spaces, slashes or Chinese text for use in query strings.
            return Uri.EscapeDataString(value);
        }

        private static void Ok(JToken answer)
        {
            // The server's message becomes the failure text, so a failed step shows its reason.
            Assert.That((bool)answer["success"], Is.True, (string)answer["message"]);
        }

        private static void Refused(JToken answer, string message)
        {
            // Only part of the message is matched, since the server adds the item's name around
            // it.
            Assert.That((bool)answer["success"], Is.False);
            Assert.That((string)answer["message"], Does.Contain(message));
        }

        /// <summary>The old configuration of the map services (ConfCenter/CityInterface/Servers), which publishing keeps up.</summary>
        private static readonly string OldServers = Path.Combine(Root, "ConfCenter", "CityInterface", "Servers");

        private static string OldServiceConfig()
        {
            return File.ReadAllText(Path.Combine(OldServers, "ServiceConfig.xml"));
        }

        /// <summary>The map services the test publishes taken away whatever happens, and the old configuration as it was.</summary>
        private static void Unpublish(string oldConfig, params string[] files)
        {
            // Each file is named with its extension, for example "md瓦片一.tile". Its old-style file
            // has the same base name with .xml. Missing files are skipped, so the list may name
            // services a test never reached.
            foreach (string file in files)
            {
                string path = Path.Combine(Solution, "MapServers", file);
                if (File.Exists(path)) File.Delete(path);
                string old = Path.Combine(OldServers, Path.GetFileNameWithoutExtension(file) + ".xml");
                if (File.Exists(old)) File.Delete(old);
            }
            // The text read before publishing is written back whole, dropping every entry that
            // publishing added.
            File.WriteAllText(Path.Combine(OldServers, "ServiceConfig.xml"), oldConfig);
        }

        [Test]
        public void ModuleTreeListsThePublishedServicesAndTheRepairForTheAdministrator()
        {
            JToken tree = Get("D_GetDataModuleTree?userMode=admin");
            // tree[0] holds the data services, with vector ones under id "vector". tree[1] holds
            // the tools.
            JToken vector = tree[0]["children"].First(n => (string)n["id"] == "vector");
            Assert.That(vector["children"].Select(n => (string)n["text"]), Does.Contain("sample"));
            Assert.That(tree[1]["children"].Select(n => (string)n["id"]), Does.Contain("repair"));
            // The repair entry appears in admin mode only.
            Assert.That(Get("D_GetDataModuleTree?userMode=user")[1]["children"].Select(n => (string)n["id"]), Has.No.Member("repair"));
        }

        [Test]
        public void DictionaryNodesAreAddedEditedOrderedFoundAndDeleted()
        {
            // Returns NULL when the table is empty. Finally removes every node above this value.
            object last = WorkflowData.Scalar("SELECT MAX(NODEID) FROM SYSDATADICTIONARY");
            try
            {
                DictionaryNodes();
            }
            finally
            {
                // The nodes the test made (通用配置 among them when there was none), for the tests that read the common settings.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID > @p0", last is DBNull ? 0 : last);
            }
        }

        private static void DictionaryNodes()
        {
            // A successful add returns the new node's ID in message; the following calls use it as
            // the parent.
            string top = (string)Get("D_AddDataDictionaryToTop?nodeName=md字典&nodeValue=v")["message"];
            // Top-level names are unique, and so are names under one parent.
            Refused(Get("D_AddDataDictionaryToTop?nodeName=md字典&nodeValue=v"), "已经存在");
            string a = (string)Get("D_AddDataDictionary?nodeID=" + top + "&nodeName=md甲&nodeValue=1")["message"];
            string b = (string)Get("D_AddDataDictionary?nodeID=" + top + "&nodeName=md乙&nodeValue=2")["message"];
            Refused(Get("D_AddDataDictionary?nodeID=" + top + "&nodeName=md乙&nodeValue=3"), "已经存在");
            // A parent ID that no node has is refused.
            Refused(Get("D_AddDataDictionary?nodeID=769999&nodeName=x&nodeValue=3"), "不存在");
            // The order given in multiselect becomes the nodes' order: md乙, then md甲.
            Ok(Get("D_ChangeDataDictionaryOrder?multiselect=" + b + "," + a));
            JToken list = Get("D_GetDataDictionaryList?nodeID=" + top)["root"];
            Assert.That(list.Select(n => (string)n["nodeName"]), Is.EqualTo(new[] { "md乙", "md甲" }));
            // Children of a top node are at level 2.
            Assert.That((string)list[0]["nodeLevel"], Is.EqualTo("2"));
            Ok(Get("D_EditDataDictionary?nodeID=" + a + "&nodeName=md丙&nodeValue=9"));
            // Renaming a node to a sibling's name is refused, the same as adding one.
            Refused(Get("D_EditDataDictionary?nodeID=" + a + "&nodeName=md乙&nodeValue=9"), "已经存在");
            Assert.That(Get("D_FindDataDictionaryItem?key=md丙")["root"].Single()["nodeValue"].ToString(), Is.EqualTo("9"));
            // nodeID -1 lists the top-level nodes.
            Assert.That(Get("D_GetDataDictionaryList?nodeID=-1")["root"].Select(n => (string)n["nodeName"]), Does.Contain("md字典"));

            // Common nodes go under the top node 通用配置, which is created when missing. The query
            // checks the parent's name.
            string common = (string)Get("D_AddCommonDataDictionary?nodeName=md常用&nodeValue=x")["message"];
            Refused(Get("D_AddCommonDataDictionary?nodeName=md常用&nodeValue=y"), "已经存在");
            Assert.That(WorkflowData.Scalar("SELECT t.NODENAME FROM SYSDATADICTIONARY n JOIN SYSDATADICTIONARY t ON t.NODEID = n.PARENTID WHERE n.NODEID = @p0", common), Is.EqualTo("通用配置"));
            // The top-one operation answers the ID of that 通用配置 node.
            Assert.That((string)Get("D_GetDataDictionaryTopOne")["message"], Is.EqualTo(WorkflowData.Scalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置' AND PARENTID = -1").ToString()));

            // Nodes other tests put in without the row ID that the OMS's own rows have.
            WorkflowData.Execute("UPDATE SYSDATADICTIONARY SET ID0 = NODEID WHERE ID0 IS NULL");
            // Exported before the delete so the import below can restore the nodes.
            string export = Site.Get(Service + "D_GetDataDictionaryExport");
            Assert.That(export, Does.Contain("md丙"));
            // Deleting the top node removes its children too, so a second delete finds nothing.
            Ok(Get("D_DeleteDataDictionary?nodeID=" + top));
            Refused(Get("D_DeleteDataDictionary?nodeID=" + top), "不存在");
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE PARENTID = @p0", top), Is.EqualTo(0));
            // Import refuses text that isn't JSON, then entries with an invalid node number.
            Refused(Post("D_ImportDataDictionary", "not json"), "格式不正确");
            Refused(Post("D_ImportDataDictionary", "[{\"ID0\":\"x\",\"nodeID\":\"1\",\"parentID\":\"-1\"}]"), "节点编号不正确");
            // Importing the export brings the deleted nodes back with their order, with md丙 in
            // md甲's old place.
            Ok(Post("D_ImportDataDictionary", export));
            Assert.That(Get("D_GetDataDictionaryList?nodeID=" + top)["root"].Select(n => (string)n["nodeName"]), Is.EqualTo(new[] { "md乙", "md丙" }));
        }

        [Test]
        public void TheMongoDictionaryIsKeptInTheFileServerTheDictionaryNames()
        {
            MongoFileServer.Name();
            try
            {
                // Init fills the dictionary with its default entries, PointRadius and
                // PolylineRadius first.
                Ok(Get("D_InitMongoDBDataDictionary"));
                Assert.That(Get("D_GetMongoDBDataDictionaryList")["root"].Select(d => (string)d["Key"]).Take(2), Is.EqualTo(new[] { "PointRadius", "PolylineRadius" }));
                // The new entry's id comes back in message, and the edits below use it.
                Assert.That((string)Get("D_AddMongoDBDataDictionary?description=d&label=l&key=mdk&value=v")["message"], Is.EqualTo("14"));
                Refused(Get("D_AddMongoDBDataDictionary?description=d&label=l&key=mdk&value=v"), "已经存在");
                Ok(Get("D_EditMongoDBDataDictionary?id=14&description=d2&label=l2&key=mdk&value=v2"));
                // Changing an entry's key to one another entry already has is refused.
                Refused(Get("D_EditMongoDBDataDictionary?id=14&description=d&label=l&key=PointRadius&value=v"), "已经存在");
                Assert.That((string)Get("D_GetMongoDBDataDictionary?key=mdk")["root"]["Value"], Is.EqualTo("v2"));
                Ok(Get("D_DeleteMongoDBDataDictionary?key=mdk"));
                Refused(Get("D_DeleteMongoDBDataDictionary?key=mdk"), "不存在");
            }
            finally
            {
                // Runs in finally so it happens even when an assertion fails.
                MongoFileServer.Forget();
            }
            // With the 文件服务器地址 node gone, every Mongo operation, Init included, is refused with
            // the same message.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'文件服务器地址'");
            foreach (string operation in new[] { "D_GetMongoDBDataDictionaryList", "D_GetMongoDBDataDictionary?key=PointRadius", "D_AddMongoDBDataDictionary?description=d&label=l&key=k&value=v",
                                                 "D_EditMongoDBDataDictionary?id=1&description=d&label=l&key=k&value=v", "D_DeleteMongoDBDataDictionary?key=k", "D_InitMongoDBDataDictionary" })
                Refused(Get(operation), "未创建MongoDB数据库连接");
        }

        [Test]
        public void DatabaseCheckFindsTheMissingOmsTablesAndTheRepairMakesThem()
        {
            // Records the tables present before the test, so the repair's extra tables can be told
            // apart.
            var before = new HashSet<string>(Tables());
            // Dropped so the check has one missing table to report.
            WorkflowData.Execute("DROP TABLE IF EXISTS CIVROLEMENU");
            try
            {
                JToken faults = Get("D_DataValid")["root"];
                // Both missing and present tables are listed, with states 缺失 and 正常.
                Assert.That(faults.Any(f => (string)f["content"] == "缺少数据表：CIVROLEMENU" && (string)f["state"] == "缺失"), Is.True);
                Assert.That(faults.Any(f => (string)f["content"] == "数据表FLOW_USER_ROLE" && (string)f["state"] == "正常"), Is.True);
                // The repair creates every missing table, so a second check reports none.
                Ok(Get("D_FixDataBase"));
                Assert.That(Get("D_DataValid")["root"].Where(f => (string)f["state"] == "缺失"), Is.Empty);
                Assert.That(Tables(), Does.Contain("CIVROLEMENU"));
            }
            finally
            {
                // The tables the repair made that the schema does not (CIV_MOBILE_METADATA, which the mobile jobs make their own way).
                foreach (string table in Tables().Where(t => !before.Contains(t)))
                    WorkflowData.Execute("DROP TABLE [" + table + "]");
            }
        }

        private static List<string> Tables()
        {
            var tables = new List<string>();
            // Each call opens its own connection; sysobjects type 'U' lists the user tables.
            using (var conn = new System.Data.SqlClient.SqlConnection(WorkflowData.ConnectionString))
            {
                conn.Open();
                using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT name FROM sysobjects WHERE type = 'U'", conn))
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read()) tables.Add(reader.GetString(0));
            }
            return tables;
        }

        [Test]
        public void TransformParametersOfTheSolutionAreReadChangedAndSaved()
        {
            string file = Path.Combine(Solution, "trans_params.json");
            string original = File.ReadAllText(file);
            try
            {
                // Reads the solution's central meridian and the parameter names of the current
                // transform type.
                JToken config = Get("D_GetSevenParamsConfig");
                Assert.That((string)config["transParams"]["middleLine"], Is.EqualTo("114"));
                Assert.That(((JObject)config["params"]).Properties().Select(p => p.Name), Is.EqualTo(new[] { "x_off", "y_off", "angle", "m" }));
                // Changing the type answers the new type's parameter names, which here include
                // z_angle.
                Assert.That(((JObject)Get("D_ChangeTransType?transType=3")["params"]).Properties().Select(p => p.Name), Does.Contain("z_angle"));
                Refused(Get("D_ChangeTransType?transType=2"), "不支持的转换类型");
                // Parameter values arrive as strings in the body and are stored as numbers, so
                // "1.5" becomes 1.5. The query carries the ellipse, type, meridian and rev.
                Ok(JToken.Parse(Site.Post(Service + "D_SaveSevenParamsConfig?ellipseType=3&transType=3&middleLine=117&rev=1",
                    "{\"x_off\":\"1.5\",\"y_off\":\"2\",\"z_off\":\"3\",\"x_angle\":\"0\",\"y_angle\":\"0\",\"z_angle\":\"0\",\"m\":\"1\"}", "text/plain")));
                JObject saved = JObject.Parse(File.ReadAllText(file));
                Assert.That((double)saved["seven_param"]["x_off"], Is.EqualTo(1.5));
                Assert.That((int)saved["transType"], Is.EqualTo(3));
                // An unknown ellipse type is refused, and so is a parameter that isn't a number,
                // which the message names.
                Refused(JToken.Parse(Site.Post(Service + "D_SaveSevenParamsConfig?ellipseType=9&transType=3&middleLine=117&rev=1", "{}", "text/plain")), "不支持的椭球类型");
                Refused(JToken.Parse(Site.Post(Service + "D_SaveSevenParamsConfig?ellipseType=3&transType=3&middleLine=117&rev=1", "{\"x_off\":\"a\"}", "text/plain")), "参数x_off不正确");
            }
            finally
            {
                // The file's text is written back whatever happened.
                File.WriteAllText(file, original);
            }
        }

        [Test]
        public void MapsOfTheGisServerArePublishedAsVectorServicesWithTheirLayers()
        {
            GisMaps.Put("sample");
            // Read before any publishing, so Unpublish restores the state from before the test.
            string oldConfig = OldServiceConfig();
            try
            {
                Assert.That(Get("D_GetGISServerMapList?" + Gis)["root"].Select(m => (string)m["value"]), Does.Contain("sample"));
                Ok(Get("D_PublicVectorService?" + Gis + "&projectName=sample&serviceName=md矢量&description=" + Q("管网")));
                // Publishing a second time under the same name is refused, and the log records the
                // refusal.
                Refused(Get("D_PublicVectorService?" + Gis + "&projectName=sample&serviceName=md矢量&description=x"), "已经存在");
                JToken log = Get("D_GetPublishVectorLog");
                // The log is finished and holds the refusal. Deleting it leaves no log, so a
                // second delete is refused.
                Assert.That((bool)log["finish"], Is.True);
                Assert.That((string)log["content"], Does.Contain("发布失败：服务[md矢量]已经存在"));
                Ok(Get("D_DeletePublishVectorLog"));
                Refused(Get("D_DeletePublishVectorLog"), "没有发布日志");
                // A map document the server doesn't have is refused.
                Refused(Get("D_PublicVectorService?" + Gis + "&projectName=md无此图&serviceName=md矢量2&description=x"), "地图文档不存在");

                JToken service = Get("D_GetVectorService?key=md矢量")["root"].Single();
                Assert.That((string)service["description"], Is.EqualTo("管网"));
                // Layers come back comma-joined in the map's order.
                Assert.That((string)service["layers"], Is.EqualTo("阀门,给水管线,定位线"));
                Assert.That((string)service["xmax"], Is.EqualTo("500"));
                // The server address used for publishing is listed.
                Assert.That(Get("D_GetVectorIP")["root"].Select(a => (string)a["value"]), Does.Contain("127.0.0.1:8130"));
                // The published service is served: the Lawer reads its layers' details.
                Assert.That((string)Get("D_GetLayerList?serviceName=md矢量")["root"][0]["relayerName"], Is.EqualTo("用户信息"));
                JToken layer = Get("D_GetLayerMetaDataPreview?serviceName=md矢量&layerID=0&expandAll=true")[0];
                Assert.That(layer["children"].Select(c => (string)c["text"]), Does.Contain("编号：civFieldTypeString").And.Contain("关联表：用户信息"));
                // Without expandAll, the preview lists only the layers.
                Assert.That(Get("D_GetMetaDataPreview?serviceName=md矢量&expandAll=false")[0]["children"].Select(c => (string)c["text"]), Is.EqualTo(new[] { "阀门", "给水管线", "定位线" }));
                Refused(Get("D_GetLayerList?serviceName=md无此服务"), "不存在");

                // The old configuration names the service, with its layers in a file of its own.
                Assert.That(OldServiceConfig(), Does.Contain(">md矢量</gis:ServiceName>"));
                // Each service also gets an old-style layer file named after it.
                Assert.That(File.ReadAllText(Path.Combine(OldServers, "md矢量.xml")), Does.Contain(">给水管线</gis:LayerName>"));

                Ok(Get("D_DeleteVectorService?serviceName=md矢量"));
                Refused(Get("D_DeleteVectorService?serviceName=md矢量"), "不存在");
                // Deleting the service also takes it out of the old configuration.
                Assert.That(OldServiceConfig(), Does.Not.Contain("md矢量"));
            }
            finally
            {
                Unpublish(oldConfig, "md矢量.civs");
            }
        }

        [Test]
        public void TileServicesArePublishedAndCombinedByTheirLevels()
        {
            // A map document with six levels and no layers is enough for tile publishing.
            File.WriteAllText(Path.Combine(GisMaps.Folder, "md瓦片.json"), "{\"tileLevels\":6,\"layers\":[]}");
            string oldConfig = OldServiceConfig();
            try
            {
                Ok(Get("D_PublicCIVTileService?" + Gis + "&projectName=md瓦片&serviceName=md瓦片一&description=a"));
                Ok(Get("D_PublicCIVTileService?" + Gis + "&projectName=md瓦片&serviceName=md瓦片二&description=b"));
                Refused(Get("D_PublicCIVTileService?" + Gis + "&projectName=md瓦片&serviceName=md瓦片二&description=b"), "已经存在");
                // Both services made from the document are found by its name, each with server
                // type civtiled.
                Assert.That(Get("D_GetCIVTileService?key=md瓦片")["root"].Select(s => (string)s["serverType"]), Is.EqualTo(new[] { "civtiled", "civtiled" }));
                Assert.That(Get("D_GetCIVTileIP")["root"].Select(a => (string)a["value"]), Is.EqualTo(new[] { "127.0.0.1:8130" }));
                // One entry per level, 0 to 5.
                Assert.That(Get("D_GetTileServiceLevelInfo?serviceName=md瓦片一")["root"].Count(), Is.EqualTo(6));

                // The second range must start after the first ends. Ranges 0 to 3 and 3 to 5 share
                // level 3, so this is refused.
                Refused(Get("D_PublicCombinedTileService?fMapServerName=md瓦片一&fMapServerMin=0&fMapServerMax=3&sMapServerName=md瓦片二&sMapServerMin=3&sMapServerMax=5&combinedTileServiceName=md组合&description=c"), "之后");
                // The second service has only levels 0 to 5, so asking for 3 to 9 is refused with
                // the range named.
                Refused(Get("D_PublicCombinedTileService?fMapServerName=md瓦片一&fMapServerMin=0&fMapServerMax=2&sMapServerName=md瓦片二&sMapServerMin=3&sMapServerMax=9&combinedTileServiceName=md组合&description=c"), "没有第3到9级");
                Ok(Get("D_PublicCombinedTileService?fMapServerName=md瓦片一&fMapServerMin=0&fMapServerMax=2&sMapServerName=md瓦片二&sMapServerMin=3&sMapServerMax=5&combinedTileServiceName=md组合&description=c"));
                // A combined service isn't offered for further combining.
                Assert.That(Get("D_GetTileServiceListForCombined")["root"].Select(s => (string)s["value"]), Has.No.Member("md组合"));
                // A new combined service has extend level 0. The setting accepts values from 0 to
                // 5.
                Assert.That((int)Get("D_GetExtendLevel?serviceName=md组合")["extendLevel"], Is.EqualTo(0));
                Ok(Get("D_SetExtendLevel?serviceName=md组合&extendLevel=2"));
                Assert.That((int)Get("D_GetExtendLevel?serviceName=md组合")["extendLevel"], Is.EqualTo(2));
                Refused(Get("D_SetExtendLevel?serviceName=md组合&extendLevel=9"), "0到5");
                // Only combined services have an extend level.
                Refused(Get("D_GetExtendLevel?serviceName=md瓦片一"), "不存在");

                Ok(Get("D_PublicIMSTileService?" + Gis + "&projectName=md瓦片&serviceName=md影像&description=i"));
                Assert.That(Get("D_GetIMSTileService?key=md影像")["root"].Single()["serverType"].ToString(), Is.EqualTo("ims"));
                Assert.That(Get("D_GetIMSServerTileList?TileServerIP=127.0.0.1&TileServerPort=8130")["root"].Select(m => (string)m["value"]), Does.Contain("md瓦片"));
                Assert.That(Get("D_GetTileServerTileList?TileServerIP=127.0.0.1&TileServerPort=8130")["root"].Select(m => (string)m["value"]), Does.Contain("md瓦片"));
                Assert.That(Get("D_GetIMSTileIP")["root"].Count(), Is.EqualTo(1));
                Ok(Get("D_DeleteIMSTileService?serviceName=md影像"));
                Refused(Get("D_DeleteIMSTileService?serviceName=md影像"), "不存在");
                // The combined service is deleted before its parts, through the same operation as
                // plain tile services.
                foreach (string name in new[] { "md组合", "md瓦片一", "md瓦片二" }) Ok(Get("D_DeleteCIVTileService?serviceName=" + Q(name)));
                Refused(Get("D_DeleteCIVTileService?serviceName=md组合"), "不存在");
            }
            finally
            {
                Unpublish(oldConfig, "md瓦片一.tile", "md瓦片二.tile", "md组合.tile", "md影像.ims");
            }
        }

        [Test]
        public void ThreeDScenesArePublishedOnceAndDeleted()
        {
            string file = Path.Combine(Solution, "ThreeDServices.json");
            // Recorded so the file is removed only if the test created it.
            bool had = File.Exists(file);
            try
            {
                Ok(Get("D_PublicThreeDService?IGSServerName=md场景&IP=127.0.0.1&Port=8090&Describe=d&PublishTime="));
                Refused(Get("D_PublicThreeDService?IGSServerName=md场景&IP=127.0.0.1&Port=8090&Describe=d&PublishTime="), "已经存在");
                // A port that isn't a number is refused.
                Refused(Get("D_PublicThreeDService?IGSServerName=md场景2&IP=127.0.0.1&Port=x&Describe=d&PublishTime="), "端口不正确");
                Assert.That((string)Get("D_GetThreeDService")["root"].First(s => (string)s["IGSServerName"] == "md场景")["Port"], Is.EqualTo("8090"));
                Ok(Get("D_DeleteThreeDService?IGSServerName=md场景"));
                Refused(Get("D_DeleteThreeDService?IGSServerName=md场景"), "不存在");
            }
            finally
            {
                if (!had && File.Exists(file)) File.Delete(file);
            }
        }

        [Test]
        public void TableDataServicesPublishADatabaseTableWithItsKeyField()
        {
            // A fresh table with three rows, two of them PE.
            WorkflowData.Execute("DROP TABLE IF EXISTS md_pipe");
            WorkflowData.Execute("CREATE TABLE md_pipe (OID int, 材质 nvarchar(20), X float, Y float)");
            WorkflowData.Execute("INSERT INTO md_pipe (OID, 材质, X, Y) VALUES (1, N'PE', 1, 2), (2, N'钢', 3, 4), (3, N'PE', 5, 6)");
            // objectIdFieldName names KEY, which the table lacks, so the first publish is refused.
            // Replacing KEY with OID makes the body valid.
            string body = "{\"serviceName\":\"md表格\",\"dataSource\":{\"ip\":\"127.0.0.1,1433\",\"dbName\":\"CityInterface\",\"userId\":\"sa\",\"password\":\"city\",\"tableName\":\"md_pipe\"}," +
                          "\"name\":\"管网\",\"geometryType\":\"civGeometryPoint\",\"objectIdFieldName\":\"KEY\",\"geometryFieldNames\":\"X,Y\",\"fields\":[{\"name\":\"材质\",\"type\":\"civFieldTypeString\"}]}";
            try
            {
                Assert.That(Get("D_GetDataBaseTableList?" + Database)["root"].Select(t => (string)t["value"]), Does.Contain("md_pipe"));
                Assert.That(Get("D_GetTableDataFieldList?" + Database + "&tableName=md_pipe")["root"].Select(f => (string)f["text"]), Is.EqualTo(new[] { "OID", "材质", "X", "Y" }));
                Refused(Get("D_GetTableDataFieldList?" + Database + "&tableName=md_none"), "不存在");
                // Returns each distinct value of the field once: PE and 钢.
                Assert.That(Get("D_GetFieldInfo?" + Database + "&tableName=md_pipe&fieldName=材质&serviceName=")["root"].Select(v => (string)v["value"]), Is.EqualTo(new[] { "PE", "钢" }));

                Refused(Post("D_PublicTableDataService", body), "没有主键字段[KEY]");
                Ok(Post("D_PublicTableDataService", body.Replace("KEY", "OID")));
                Refused(Post("D_PublicTableDataService", body.Replace("KEY", "OID")), "已经存在");
                Assert.That(Get("D_GetTableDataService?key=md表格")["root"].Single()["tableName"].ToString(), Is.EqualTo("md_pipe"));
                // Editing keeps the service name and changes the data name, which is read back by
                // service name.
                Ok(Post("D_EditTableDataService", body.Replace("KEY", "OID").Replace("管网", "管网二")));
                Assert.That((string)Get("D_GetTableDataByServiceName?serviceName=md表格")["name"], Is.EqualTo("管网二"));
                Ok(Get("D_DeleteTableDataService?serviceName=md表格"));
                Refused(Get("D_DeleteTableDataService?serviceName=md表格"), "不存在");
                // Editing a deleted service is refused.
                Refused(Post("D_EditTableDataService", body.Replace("KEY", "OID")), "不存在");
            }
            finally
            {
                // The configuration is read at cleanup, so this only removes the service's files
                // and writes ServiceConfig.xml back unchanged.
                Unpublish(OldServiceConfig(), "md表格.table");
            }
        }

        [Test]
        public void MicroServicesOfTheSolutionRunAsProcessesOfTheirSites()
        {
            string file = Path.Combine(Solution, "MicroService.json");
            // A site folder with a bin subfolder, which the directory operation lists.
            string folder = Path.Combine(Path.GetTempPath(), "md-site");
            Directory.CreateDirectory(Path.Combine(folder, "bin"));
            // The check is refused while no configuration file exists.
            Refused(Get("D_CheckMicroService"), "没有微服务配置文件");
            object last = WorkflowData.Scalar("SELECT MAX(NODEID) FROM SYSDATADICTIONARY");
            // One service of site md站点 whose command line keeps a process alive for 120 seconds.
            // That covers the start, restart and stop checks.
            File.WriteAllText(file, "{\"sites\":[],\"services\":[{\"guid\":\"md-g1\",\"site\":\"md站点\",\"name\":\"sleeper\",\"cmdLine\":\"sleep 120\",\"groupName\":\"基础\",\"groupOrder\":1,\"order\":1}]}");
            try
            {
                Ok(Get("D_CheckMicroService"));
                Assert.That(Get("D_GetDirectories?directory=" + Q(folder)).Select(d => (string)d["text"]), Is.EqualTo(new[] { "bin" }));
                Refused(Get("D_GetDirectories?directory=" + Q(folder + "/none")), "不存在");
                Ok(Get("D_AddMicroServiceSite?name=md站点&path=" + Q(folder) + "&port=18555"));
                // A port one site uses can't go to another, and the port check refuses ports
                // already in use.
                Refused(Get("D_AddMicroServiceSite?name=md站点2&path=" + Q(folder) + "&port=18555"), "已被占用");
                Refused(Get("D_CheckMicroServicePort?port=8117"), "已被占用");
                Ok(Get("D_CheckMicroServicePort?port=18556"));

                // Starting the site starts its services. The list gives each service's state and
                // process ID.
                Ok(Get("D_StartMicroServiceSite?name=md站点"));
                JToken service = Get("D_GetMicroServiceList")["root"].Single();
                Assert.That((string)service["state"], Is.EqualTo("运行中"));
                int pid = (int)service["pid"];
                Assert.That(Process.GetProcessById(pid).HasExited, Is.False);
                Ok(Get("D_ReStartMicroService?guid=md-g1"));
                // Restarting starts a new process, so the ID changes.
                Assert.That((int)Get("D_GetMicroServiceList")["root"].Single()["pid"], Is.Not.EqualTo(pid));
                Ok(Get("D_StopMicroService?guid=md-g1"));
                Assert.That((string)Get("D_GetMicroServiceList")["root"].Single()["state"], Is.EqualTo("已停止"));
                Ok(Get("D_StartMicroService?guid=md-g1"));
                Ok(Get("D_RestartMicroServiceSite?name=md站点"));
                Ok(Get("D_StopMicroServiceSite?name=md站点"));
                Ok(Get("D_DestroyMicroServiceSite?name=md站点"));
                // Once the site is destroyed, both its service and the site itself are unknown.
                Refused(Get("D_StartMicroService?guid=md-g1"), "不存在");
                Refused(Get("D_StopMicroServiceSite?name=md站点"), "不存在");

                // The address is kept as a dictionary node named by nodeName.
                Ok(Get("D_AddMicroServiceUrl?nodeName=md微服务地址&nodeValue=" + Q("http://127.0.0.1:9100")));
                Assert.That(WorkflowData.Scalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = N'md微服务地址'"), Is.EqualTo("http://127.0.0.1:9100"));
                // A value that isn't a full address is refused.
                Refused(Get("D_AddMicroServiceUrl?nodeName=md微服务地址&nodeValue=9100"), "地址不正确");
            }
            finally
            {
                // Removes the dictionary nodes added since the test began. The file pattern also
                // catches files named MicroService.json plus a suffix.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID > @p0", last is DBNull ? 0 : last);
                foreach (string f in Directory.GetFiles(Solution, "MicroService.json*")) File.Delete(f);
            }
        }
    }
}
