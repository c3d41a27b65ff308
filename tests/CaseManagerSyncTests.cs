/*
 * Checks the case manager's sync of configured tables from a second SQL Server database, and its
 * conversion of coordinates stored in configured fields. The one-time setup builds the source
 * database's catalogue tables from the schema script and configures a table that exists only
 * there. The sync test compares the two databases, previews the steps, runs the sync, and then
 * finds the table locally and gone from the comparison. The conversion test saves the settings
 * with CompleteSetConfig, then runs the task first in text mode, which leaves the stored values
 * unchanged, and then for real.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.CaseManagerTests;

namespace CityInterface.Tests
{
    /// <summary>062's case manager: the sync of its tables from another database, and the coordinate conversion of stored data.</summary>
    [TestFixture]
    public class CaseManagerSyncTests
    {
        /// <summary>Another database of the SQL Server stand-in (a file of its own) as the sync's source.</summary>
        private const string Source = "Data Source=127.0.0.1,1433;Initial Catalog=CMSyncSource;User ID=sa;Password=city";

        /// <summary>
        /// Runs one statement on the source database, opening a connection for each call and
        /// disposing of it afterwards.
        /// </summary>
        private static void OnSource(string sql)
        {
            using (var conn = new SqlConnection(Source))
            using (var cmd = new SqlCommand(sql, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        [OneTimeSetUp]
        public void SourceDatabase()
        {
            // The source's catalogue tables as the schema defines them; a pipe table configured there only.
            string schema = File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "schema", "062_CityServer_CaseManager.sql"));
            // Each CREATE TABLE for the two catalogue tables is cut from the script up to its
            // closing line and run on the source. Singleline lets .*? span lines, and the lazy
            // match stops at the first closing line.
            foreach (Match table in Regex.Matches(schema, @"CREATE TABLE (工单表配置表|工单表字段配置表) \(.*?\n\);", RegexOptions.Singleline))
                OnSource(table.Value);
            // CM_SYNC_PIPE exists only on the source, with an identity key and two varchar fields,
            // both configured in the source's catalogue.
            OnSource("CREATE TABLE CM_SYNC_PIPE (ID bigint IDENTITY(1,1) PRIMARY KEY, 管径 varchar(20), 材质 varchar(50))");
            OnSource("INSERT INTO 工单表配置表 (表名, 别名) VALUES ('CM_SYNC_PIPE', '管段')");
            OnSource("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 类型, 显示顺序) VALUES ('CM_SYNC_PIPE', '管径', '管径', '文本', 1), ('CM_SYNC_PIPE', '材质', '材质', '文本', 2)");
        }

        [Test]
        public void ATableOfAnotherDatabaseIsComparedAndSynced()
        {
            string source = Uri.EscapeDataString(Source);
            // Parse splits the connection string into its parts; InitialCatalog is the source
            // database's name.
            Assert.That((string)Get("CM_Table_Parse?connectionString=" + source)["root"]["InitialCatalog"], Is.EqualTo("CMSyncSource"));
            Assert.That(Get("CM_Table_GetDataBaseList?datasource=127.0.0.1,1433&userid=sa&password=city&keyID=")["root"].Select(d => (string)d["value"]), Does.Contain("CityInterface"));

            var pair = Get("CM_Table_ReloadSyncTable?connectionString=" + source + "&checkboxHide=true")["root"].First(p => (string)p["TableName"] == "CM_SYNC_PIPE");
            // DiffType is a combination of flags, sent as a decimal string: 1 | 4 | 0x100 is 261.
            Assert.That((string)pair["DiffType"], Is.EqualTo((1 | 4 | 0x100).ToString()));
            Assert.That(Get("CM_Table_LoadSyncTables")["root"].Select(p => (string)p["TableName"]), Does.Contain("CM_SYNC_PIPE"));
            // SyncConfirm returns the steps the sync would take as lines of text, without running
            // them.
            var confirm = Get("CM_Table_SyncConfirm?connectionString=" + source + "&selectSyncs=CM_SYNC_PIPE&removeExtraFields=false&changeFieldType=true&reduceFieldLength=false")["root"];
            Assert.That(confirm.Select(c => (string)c), Does.Contain("[CM_SYNC_PIPE] 创建表").And.Contain("[CM_SYNC_PIPE] 添加字段配置: 管径, 材质"));

            Assert.That((bool)Get("CM_Table_StartSync?connectionString=" + source + "&selectSyncs=CM_SYNC_PIPE&removeExtraFields=false&changeFieldType=true&reduceFieldLength=false")["success"], Is.True);
            // After the sync, the local table has the source's column types, including bigint for
            // the key.
            Assert.That(Get("CM_Table_LoadFields?tableName=CM_SYNC_PIPE")["root"].Select(f => (string)f["StoreType"]), Is.EquivalentTo(new[] { "bigint", "varchar(20)", "varchar(50)" }));
            Assert.That(Get("CM_Table_GetSyncTables")["root"].Select(t => (string)t["Name"]), Does.Contain("CM_SYNC_PIPE"));
            // Once synced, the table no longer differs and leaves the comparison.
            Assert.That(Get("CM_Table_ReloadSyncTable?connectionString=" + source + "&checkboxHide=true")["root"].Select(p => (string)p["TableName"]), Does.Not.Contain("CM_SYNC_PIPE"));
            // A selection that names no differing table is refused.
            Assert.That((string)Get("CM_Table_StartSync?connectionString=" + source + "&selectSyncs=无此表&removeExtraFields=false&changeFieldType=true&reduceFieldLength=false")["message"], Is.EqualTo("未选择要同步的表"));
        }

        [Test]
        public void StoredCoordinatesAreConvertedWithTheCompletedSettings()
        {
            WorkflowData.Execute("CREATE TABLE CM_TRANS_POINT (ID int IDENTITY(1,1) PRIMARY KEY, 坐标 varchar(100))");
            WorkflowData.Execute("INSERT INTO CM_TRANS_POINT (坐标) VALUES ('1000,2000'), ('3000,4000')");
            // Giving the field the 形态 坐标控件 makes it a conversion task, with 2 rows and type
            // geometry*.
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 形态) VALUES ('CM_TRANS_POINT', '坐标', '坐标控件')");
            var task = Get("CM_Table_ReloadTransformFields")["root"].First(t => (string)t["TableName"] == "CM_TRANS_POINT");
            Assert.That((string)task["Count"] + (string)task["Type"], Is.EqualTo("2geometry*"));

            // Plane to plane with a four-parameter shift (the plane's X is the northing, its Y the easting).
            string settings = Uri.EscapeDataString(new JObject { ["sCoordTypeSelectI"] = 1, ["tCoordTypeSelectI"] = 1, ["param4"] = true, ["p4XOffsetText"] = "100", ["p4YOffsetText"] = "200", ["p4KText"] = "1" }.ToString());
            // The text's first value takes the Y offset and its second the X offset, at scale 1:
            // 1000+200 and 2000+100 give 1200,2100.
            Assert.That((string)Get("CM_Table_TestTrans?transConfig=" + settings + "&sourceCoord=1000,2000")["root"]["text"], Is.EqualTo("1200,2100"));
            // A single value is not a coordinate pair, so the result is flagged with backColor
            // Red.
            Assert.That((string)Get("CM_Table_TestTrans?transConfig=" + settings + "&sourceCoord=1000")["root"]["backColor"], Is.EqualTo("Red"));
            // CompleteSetConfig stores the settings; transSetConfig returns them, and the task
            // below runs with them.
            Assert.That((bool)Get("CM_Table_CompleteSetConfig?transConfig=" + settings)["success"], Is.True);
            Assert.That((string)Get("CM_Table_transSetConfig")["root"]["p4YOffsetText"], Is.EqualTo("200"));

            string tasks = Uri.EscapeDataString(new JArray(task).ToString());
            // The task is sent as a one-element array. Text mode leaves the stored value
            // unchanged.
            Assert.That((bool)Get("CM_Table_TestMode?transTask=" + tasks + "&textMode=true")["success"], Is.True);
            Assert.That(WorkflowData.Scalar("SELECT 坐标 FROM CM_TRANS_POINT WHERE ID = 1"), Is.EqualTo("1000,2000"));
            // Without text mode the conversion is written back, so 3000,4000 becomes 3200,4100.
            Assert.That((bool)Get("CM_Table_TestMode?transTask=" + tasks + "&textMode=false")["success"], Is.True);
            Assert.That(WorkflowData.Scalar("SELECT 坐标 FROM CM_TRANS_POINT WHERE ID = 2"), Is.EqualTo("3200,4100"));
        }
    }
}
