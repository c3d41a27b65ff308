using System;
using System.Configuration;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>037_TaldaLorHydCalc at rest/services/hydcalc.svc, map server HydModel (ConfCenter\default\MapServers):
    /// the jobs on the hydraulic model database (048's InitDataBaseTable, on the SQL Server the HydCalcDBServer setting names).</summary>
    [TestFixture]
    public class HydCalcTests
    {
        private const string Service = "/rest/services/hydcalc.svc/HydModel";

        /// <summary>The hydraulic model database the service names (水力模型) on the SQL Server of web.config.</summary>
        private static readonly string ModelDb = new SqlConnectionStringBuilder(ConfigurationManager.AppSettings["ConnectionString"]) { InitialCatalog = "水力模型" }.ConnectionString;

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

        private static long AddPlan(string name, int state)
        {
            long id = Ids.Next(1000000, int.MaxValue);
            Sql("insert into 方案信息 (ID, 方案名称, 创建人, 创建时间, 方案状态) values (@p0, @p1, N'张三', @p2, @p3)", id, name, new DateTime(2024, 5, 1, 8, 30, 0), state);
            return id;
        }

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
            Assert.That(Get("InitHydDataBase"), Is.EqualTo("true"));
        }

        [Test]
        public void InitHydDataBaseCreatesTheTablesOnceAndRefusesAnUnknownMapServer()
        {
            Assert.That(Get("InitHydDataBase"), Is.EqualTo("true"));
            foreach (string table in new[] { "方案类型", "方案信息", "水力模型管段", "水力运算结果点表", "水力模型优化调度方案" })
                Assert.That(Convert.ToInt32(Sql("select count(name) from sysobjects where name = @p0", table)), Is.EqualTo(1), table);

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
            string field = "[{\"FieldName\":\"ID,Name\",\"FieldValue\":\"(" + id + ",42)\"},{\"FieldName\":\"ID\",\"FieldValue\":\"(" + (id + 1) + ")\"}]";
            Assert.That(Get("AddRecordToDBTab", "TableName", "方案类型", "Field", field), Is.EqualTo("true"));
            Assert.That(Convert.ToString(Sql("select Name from 方案类型 where ID = @p0", id)).Trim(), Is.EqualTo("42"));
            Assert.That(Convert.ToInt32(Sql("select count(*) from 方案类型 where ID = @p0", id + 1)), Is.EqualTo(0));

            Assert.That(Get("AddRecordToDBTab", "TableName", "方案类型", "Field", "null"), Is.EqualTo("false"));
        }

        [Test]
        public void AddRecordToDBTabPostTakesTextValuesFromTheForm()
        {
            long id = Ids.Next(1000000, int.MaxValue);
            string field = "[{\"FieldName\":\"ID,方案名称,创建人,创建时间\",\"FieldValue\":\"(" + id + ",N'夜间降压',N'李四','2024-06-02 22:15:00')\"}]";
            string form = "TableName=" + Uri.EscapeDataString("方案信息") + "&Field=" + Uri.EscapeDataString(field);
            Assert.That(Site.Post(Service + "/AddRecordToDBTab", form, "application/x-www-form-urlencoded"), Is.EqualTo("true"));
            Assert.That(Sql("select 方案名称 + '/' + 创建人 from 方案信息 where ID = @p0", id), Is.EqualTo("夜间降压/李四"));
        }

        [Test]
        public void GetRecordFromDBTabAnswersTheRowsTheConditionSelectsAndRefusesAnUnknownTable()
        {
            long id = AddPlan("管网冲洗", 2);
            AddPlan("管网冲洗", 5);
            JArray rows = JArray.Parse(Get("GetRecordFromDBTab", "TableName", "方案信息", "sql", "ID=" + id));
            Assert.That(rows.Count, Is.EqualTo(1));
            Assert.That((string)rows[0]["方案名称"], Is.EqualTo("管网冲洗"));
            Assert.That((int)rows[0]["方案状态"], Is.EqualTo(2));
            Assert.That((string)rows[0]["创建时间"], Is.EqualTo("2024-05-01 08:30:00"));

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
            Assert.That(Get("DeleteRecordFromDBTab", "TableName", "方案信息", "sql", "ID=" + id), Is.EqualTo("false"));
        }

        [Test]
        public void UpdateRecordFromDBTabSetsTheValueAndAnswersWhetherARowMatched()
        {
            long id = AddPlan("高峰调度", 1);
            Assert.That(Get("UpdateRecordFromDBTab", "TableName", "方案信息", "SetValue", "方案状态=3", "sql", "ID=" + id), Is.EqualTo("true"));
            Assert.That(Convert.ToInt32(Sql("select 方案状态 from 方案信息 where ID = @p0", id)), Is.EqualTo(3));
            Assert.That(Get("UpdateRecordFromDBTab", "TableName", "方案信息", "SetValue", "方案状态=4", "sql", "ID=" + (id + 1)), Is.EqualTo("false"));
        }
    }
}
