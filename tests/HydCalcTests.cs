using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>037_TaldaLorHydCalc at rest/services/hydcalc.svc, map server HydModel (ConfCenter\default\MapServers):
    /// the jobs on the hydraulic model database (048's InitDataBaseTable, on the SQL Server the HydCalcDBServer setting names),
    /// and the model jobs on the GIS server's map HydModel (tests/GisMaps/HydModel.json: pipes P1-P2-P3 in a row, P4 off
    /// the joint of P2 and P3 to the user U1, valves V1 and V2 at the far ends of P2 and P3, the source S1 at the start of P1).</summary>
    [TestFixture]
    public class HydCalcTests
    {
        /// <summary>
        /// The map server name is part of the base path; each operation is added after a slash.
        /// </summary>
        private const string Service = "/rest/services/hydcalc.svc/HydModel";

        /// <summary>The hydraulic model database the service names (水力模型) on the SQL Server of web.config.</summary>
        private static readonly string ModelDb = new SqlConnectionStringBuilder(ConfigurationManager.AppSettings["ConnectionString"]) { InitialCatalog = "水力模型" }.ConnectionString;

        /// <summary>
        /// IDs are drawn from 1000000 up to int.MaxValue − 1; rows are not deleted afterwards, so
        /// random IDs keep repeated runs from clashing.
        /// </summary>
        private static readonly Random Ids = new Random();

        private static object Sql(string sql, params object[] values)
        {
            using (var connection = new SqlConnection(ModelDb))
            using (var command = new SqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// The creation time is fixed so that GetRecordFromDBTab can be checked against its
        /// formatted text.
        /// </summary>
        private static long AddPlan(string name, int state)
        {
            long id = Ids.Next(1000000, int.MaxValue);
            Sql("insert into 方案信息 (ID, 方案名称, 创建人, 创建时间, 方案状态) values (@p0, @p1, N'张三', @p2, @p3)", id, name, new DateTime(2024, 5, 1, 8, 30, 0), state);
            return id;
        }

        /// <summary>
        /// Names and values alternate: Get("X", "a", "1", "b", "2") gives Service/X?a=1&amp;b=2.
        /// Only the values are escaped, and an odd count throws on query[i + 1].
        /// </summary>
        private static string Get(string operation, params string[] query)
        {
            string path = Service + "/" + operation;
            for (int i = 0; i < query.Length; i += 2)
                path += (i == 0 ? "?" : "&") + query[i] + "=" + Uri.EscapeDataString(query[i + 1]);
            return Site.Get(path);
        }

        [OneTimeSetUp]
        public void CreateTheModelTables()
        {
            // Every test depends on this: without these tables, the database jobs have nothing to
            // read or write.
            Assert.That(Get("InitHydDataBase"), Is.EqualTo("true"));
        }

        [Test]
        public void InitHydDataBaseCreatesTheTablesOnceAndRefusesAnUnknownMapServer()
        {
            // A second call still answers true, and each table is counted exactly once in
            // sysobjects.
            Assert.That(Get("InitHydDataBase"), Is.EqualTo("true"));
            foreach (string table in new[] { "方案类型", "方案信息", "水力模型管段", "水力运算结果点表", "水力模型优化调度方案" })
                Assert.That(Convert.ToInt32(Sql("select count(name) from sysobjects where name = @p0", table)), Is.EqualTo(1), table);

            // A map server name the configuration lacks is refused with 数据服务不存在 followed by the
            // name.
            using (var response = Site.Send("GET", "/rest/services/hydcalc.svc/NoSuchMap/InitHydDataBase"))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("数据服务不存在：NoSuchMap"));
            }
        }

        [Test]
        public void AddRecordToDBTabInsertsTheFirstFieldListAndRefusesFieldsThatAreNoList()
        {
            long id = Ids.Next(1000000, int.MaxValue);
            // Field holds two entries. Only the first, which has two columns, is inserted; the
            // check that id + 1 is absent shows the second is ignored.
            string field = "[{\"FieldName\":\"ID,Name\",\"FieldValue\":\"(" + id + ",42)\"},{\"FieldName\":\"ID\",\"FieldValue\":\"(" + (id + 1) + ")\"}]";
            Assert.That(Get("AddRecordToDBTab", "TableName", "方案类型", "Field", field), Is.EqualTo("true"));
            Assert.That(Convert.ToString(Sql("select Name from 方案类型 where ID = @p0", id)).Trim(), Is.EqualTo("42"));
            Assert.That(Convert.ToInt32(Sql("select count(*) from 方案类型 where ID = @p0", id + 1)), Is.EqualTo(0));

            // A Field that is not a list is answered with false rather than an error.
            Assert.That(Get("AddRecordToDBTab", "TableName", "方案类型", "Field", "null"), Is.EqualTo("false"));
        }

        [Test]
        public void AddRecordToDBTabPostTakesTextValuesFromTheForm()
        {
            long id = Ids.Next(1000000, int.MaxValue);
            // Text values go with N'' literals inside FieldValue, and the form is sent URL-encoded
            // in the body.
            string field = "[{\"FieldName\":\"ID,方案名称,创建人,创建时间\",\"FieldValue\":\"(" + id + ",N'夜间降压',N'李四','2024-06-02 22:15:00')\"}]";
            string form = "TableName=" + Uri.EscapeDataString("方案信息") + "&Field=" + Uri.EscapeDataString(field);
            Assert.That(Site.Post(Service + "/AddRecordToDBTab", form, "application/x-www-form-urlencoded"), Is.EqualTo("true"));
            Assert.That(Sql("select 方案名称 + '/' + 创建人 from 方案信息 where ID = @p0", id), Is.EqualTo("夜间降压/李四"));
        }

        [Test]
        public void GetRecordFromDBTabAnswersTheRowsTheConditionSelectsAndRefusesAnUnknownTable()
        {
            long id = AddPlan("管网冲洗", 2);
            // A second plan with the same name but another state shows that the condition ID=…
            // selects only the first.
            AddPlan("管网冲洗", 5);
            JArray rows = JArray.Parse(Get("GetRecordFromDBTab", "TableName", "方案信息", "sql", "ID=" + id));
            Assert.That(rows.Count, Is.EqualTo(1));
            Assert.That((string)rows[0]["方案名称"], Is.EqualTo("管网冲洗"));
            Assert.That((int)rows[0]["方案状态"], Is.EqualTo(2));
            Assert.That((string)rows[0]["创建时间"], Is.EqualTo("2024-05-01 08:30:00"));

            // An unknown table answers 500, and the message names the table.
            using (var response = Site.Send("GET", Service + "/GetRecordFromDBTab?TableName=NoSuchTable"))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("NoSuchTable"));
            }
        }

        [Test]
        public void DeleteRecordFromDBTabAnswersWhetherARowWentAway()
        {
            long id = AddPlan("临时方案", 1);
            Assert.That(Get("DeleteRecordFromDBTab", "TableName", "方案信息", "sql", "ID=" + id), Is.EqualTo("true"));
            Assert.That(Convert.ToInt32(Sql("select count(*) from 方案信息 where ID = @p0", id)), Is.EqualTo(0));
            // Deleting the same ID again finds no row and answers false.
            Assert.That(Get("DeleteRecordFromDBTab", "TableName", "方案信息", "sql", "ID=" + id), Is.EqualTo("false"));
        }

        [Test]
        public void UpdateRecordFromDBTabSetsTheValueAndAnswersWhetherARowMatched()
        {
            long id = AddPlan("高峰调度", 1);
            Assert.That(Get("UpdateRecordFromDBTab", "TableName", "方案信息", "SetValue", "方案状态=3", "sql", "ID=" + id), Is.EqualTo("true"));
            Assert.That(Convert.ToInt32(Sql("select 方案状态 from 方案信息 where ID = @p0", id)), Is.EqualTo(3));
            // id + 1 matches no row, so the update answers false.
            Assert.That(Get("UpdateRecordFromDBTab", "TableName", "方案信息", "SetValue", "方案状态=4", "sql", "ID=" + (id + 1)), Is.EqualTo("false"));
        }

        /// <summary>The job under the map server (Service's, or another) answers 500 with the reason.</summary>
        private static void Refused(string path, string reason, string service = Service)
        {
            // The path goes after the given service base, so another map server can be tried.
            using (var response = Site.Send("GET", service + "/" + path))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain(reason));
            }
        }

        [Test]
        public void GetDemandInfoGivesTheNodesDemandsAndRefusesAnUnknownNode()
        {
            // A fresh copy of the map means edits made by other tests do not carry over.
            GisMaps.Put("HydModel");
            // Node 1 of layer 0 has two demands, node 2 has none, and node 99 is not on the map.
            JArray rows = JArray.Parse(Get("GetDemandInfo", "nLayerID", "0", "nOID", "1"));
            Assert.That(rows.Select(r => (string)r["基本需水量"] + "/" + (string)r["需水量模式"]), Is.EqualTo(new[] { "1.5/居民", "0.5/商业" }));
            Assert.That(JArray.Parse(Get("GetDemandInfo", "nLayerID", "0", "nOID", "2")).Count, Is.EqualTo(0));
            Refused("GetDemandInfo?nLayerID=0&nOID=99", "ErrFeatureNotExist");
        }

        [Test]
        public void EditDemandInfoKeepsTheDemandsAndRefusesOnesWithoutABase()
        {
            GisMaps.Put("HydModel");
            // strDemandInfo is "base,pattern". The rejected non-numeric base must leave the stored
            // 2.5 as it was.
            Assert.That(Get("EditDemandInfo", "nLayerID", "0", "nOID", "2", "strDemandInfo", "2.5,居民"), Is.EqualTo("true"));
            Assert.That((string)JArray.Parse(Get("GetDemandInfo", "nLayerID", "0", "nOID", "2"))[0]["基本需水量"], Is.EqualTo("2.5"));
            Refused("EditDemandInfo?nLayerID=0&nOID=2&strDemandInfo=" + Uri.EscapeDataString("多,居民"), "需水量无效");
            Assert.That((string)JArray.Parse(Get("GetDemandInfo", "nLayerID", "0", "nOID", "2"))[0]["基本需水量"], Is.EqualTo("2.5"));
        }

        [Test]
        public void GetModelConfigInfoGivesTheSettingsOfTheTypeAndRefusesAMapTheServerLacks()
        {
            GisMaps.Put("HydModel");
            // Type 1 lists the demand patterns and type 7 lists nothing; once the map file is
            // deleted, the call answers ErrMapNotExist.
            Assert.That(JArray.Parse(Get("GetModelConfigInfo", "nConfigType", "1")).Select(t => (string)t), Is.EqualTo(new[] { "居民", "商业" }));
            Assert.That(JArray.Parse(Get("GetModelConfigInfo", "nConfigType", "7")).Count, Is.EqualTo(0));
            File.Delete(Path.Combine(GisMaps.Folder, "HydModel.json"));
            Refused("GetModelConfigInfo?nConfigType=1", "ErrMapNotExist");
        }

        [Test]
        public void ModelCheckFindsTheLooseNodeAndThePipeWithoutItsDiameter()
        {
            GisMaps.Put("HydModel");
            // Each check becomes "name:layer=oids". The map gives one isolated node (oid 3 in
            // layer 0) and one pipe without a diameter (oid 3 in layer 2).
            JArray checks = JArray.Parse(Get("ModelCheck"));
            Assert.That(checks.Select(c => (string)c["checkName"] + ":" + string.Join(";", c["dataList"].Select(d => (string)d["nLayerID"] + "=" + string.Join(",", d["oidList"])))),
                Is.EqualTo(new[] { "孤立节点:0=3", "属性缺失:2=3" }));
            Refused("ModelCheck", "数据服务不存在：NoSuchMap", "/rest/services/hydcalc.svc/NoSuchMap");
        }

        [Test]
        public void GetModelSpaceForBaiduGivesTheNodesAndPipesInBaiduCoordinatesAndFailsWhenBaiduRefusesTheKey()
        {
            GisMaps.Put("HydModel");
            // The gateway on port 8121 answers Baidu's geoconv calls for this key. J1 must fall
            // within the given ranges, and each pipe's xyPoints must join the coordinates of its
            // from-point and to-point, J1 being Point[0] and V1 Point[3].
            using (new SmsGateway("http://*:8121/").BaiduGeoconv("YOUR_BAIDU_AK"))
            {
                JObject space = JObject.Parse(Get("GetModelSpaceForBaidu"));
                Assert.That(space["Point"].Select(p => (string)p["Code"]), Is.EqualTo(new[] { "J1", "J2", "J9", "V1", "V2", "U1", "S1" }));
                Assert.That(space["Pipe"].Select(p => (string)p["Code"] + ":" + (string)p["FromCode"] + "-" + (string)p["ToCode"]), Is.EqualTo(new[] { "P1:J1-V1", "P2:V1-J2", "P3:J2-V2", "P4:J2-U1" }));
                double[] j1 = ((string)space["Point"][0]["xyPoints"]).Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                Assert.That(j1[0], Is.InRange(70.0, 140.0));
                Assert.That(j1[1], Is.InRange(0.0, 56.0));
                Assert.That((string)space["Pipe"][0]["xyPoints"], Is.EqualTo(space["Point"][0]["xyPoints"] + "," + space["Point"][3]["xyPoints"]));
            }
            // With any other key the conversion fails, and the service answers 500 with this
            // message.
            using (new SmsGateway("http://*:8121/").BaiduGeoconv("another key"))
                Refused("GetModelSpaceForBaidu", "Index was out of range");
        }

        [Test]
        public void HydBreakAnlyClosesTheValvesAroundTheBrokenPipeAndRefusesAnUnknownPipe()
        {
            GisMaps.Put("HydModel");
            // The numbers in each group are sorted before comparing, so the service's order does
            // not matter. A break on P3 closes V1 and V2, cuts off U1 through P4, and finds no
            // source.
            JArray result = JArray.Parse(Get("HydBreakAnly", "layerName", "管段", "dataNo", "P3"));
            Assert.That(result.Select(r => (string)r["typeName"] + "=" + string.Join("|", r["dataList"].Select(d => (string)d["layerName"] + ":" + string.Join(",", d["dataNoList"].Select(n => (string)n).OrderBy(n => n))))),
                Is.EqualTo(new[] { "事故点=管段:P3", "阀门=阀门:V1,V2", "用户=用户:U1", "管段=管段:P2,P3,P4", "水源=" }));
            Refused("HydBreakAnly?layerName=" + Uri.EscapeDataString("管段") + "&dataNo=P9", "没有编号为P9的管段");
        }

        [Test]
        public void HydCalcAnlyRunsAtAValidTimeOnly()
        {
            GisMaps.Put("HydModel");
            // Hour 5 is accepted, while hour 24 is refused as 模拟时间无效.
            Assert.That(Get("HydCalcAnly", "day", "1", "hour", "5", "minute", "30"), Is.EqualTo("true"));
            Refused("HydCalcAnly?day=1&hour=24&minute=30", "模拟时间无效");
        }

        [Test]
        public void QualitySpreadAnlyReachesOnePipeFurtherEachHourAndRefusesNoHours()
        {
            GisMaps.Put("HydModel");
            // Starting from P1, the first hour reaches P2; the second reaches P3 and P4, which
            // both leave the joint at the end of P2. Zero hours are refused.
            JArray result = JArray.Parse(Get("QualitySpreadAnly", "strNo", "P1", "hour", "2"));
            Assert.That(result.Select(r => (string)r["nTime"] + ":" + string.Join(",", r["dataNoList"])), Is.EqualTo(new[] { "1:P1,P2", "2:P1,P2,P3,P4" }));
            Refused("QualitySpreadAnly?strNo=P1&hour=0", "模拟时长无效");
        }
    }
}
