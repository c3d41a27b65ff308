/*
 * Tests the case manager's CM_ operations over HTTP. Each call is a GET, or a plain-text POST, to
 * the OMS service, and its JSON reply carries success, message and root. The tests share one
 * database: the upgrade test runs the repair that creates missing catalogue tables, and the others
 * create, list, change and remove catalogue tables and fields. IDs returned by one call, such as a
 * table ID or a field ID, are passed to the next call, so the calls in each test must run in the
 * order written. Some results are checked directly against the database through WorkflowData.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's case manager, the CM_ operations of the OMS service (rest/services/OMS.svc), on the
    /// catalogue tables of schema/062_CityServer_CaseManager.sql.
    /// </summary>
    [TestFixture]
    public class CaseManagerTests
    {
        /// <summary>
        /// The operation, with its query string, is appended to the service path without escaping,
        /// so callers must pass values that are already valid in a URL. The reply must be a JSON
        /// object, or JObject.Parse throws.
        /// </summary>
        public static JObject Get(string operation)
        {
            return JObject.Parse(Site.Get("/rest/services/OMS.svc/" + operation));
        }

        /// <summary>
        /// The JSON body is sent as text/plain, not application/json, and the reply is parsed the
        /// same way as Get's.
        /// </summary>
        public static JObject Post(string operation, string json)
        {
            return JObject.Parse(Site.Post("/rest/services/OMS.svc/" + operation, json, "text/plain"));
        }

        [Test]
        public void TheUpgradeListsWhatTheRepairThenCreates()
        {
            // The case manager reports that it is not ready until the catalogue tables exist.
            Assert.That((bool)Get("CM_GetCaseMangerState")["success"], Is.False);
            // The upgrade check only reports: its message lists what the repair would create, here
            // a table and an index.
            string check = (string)Get("CM_Table_Upgrade")["message"];
            Assert.That(check, Does.Contain("创建 [工单事件模板表]"));
            Assert.That(check, Does.Contain("MI_LANDFLOWGLOB_NEXTSTEP"));

            // The repair creates the tables that are missing (its keyless definitions, CIV_PATROL_TASK and 设备养护审核表, are the schema's: 329 and 302).
            string repair = (string)Get("CM_Table_UpdateDataBase")["message"];
            // The repair must report no creation error. After it, the check must no longer list
            // the table or the index, and the index must exist exactly once.
            Assert.That(repair, Does.Not.Contain("创建时发生错误"));
            check = (string)Get("CM_Table_Upgrade")["message"];
            Assert.That(check, Does.Not.Contain("工单事件模板表").And.Not.Contain("LANDFLOWGLOB"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM sys.indexes WHERE name = 'MI_LANDFLOWGLOB_DONESTEP'"), Is.EqualTo(1));
        }

        [Test]
        public void ATableIsCreatedListedUpdatedAndRemovedFromTheCatalogue()
        {
            // The created table's name comes back upper-cased, so cm_event_a becomes CM_EVENT_A.
            // Its ID is kept for the later update and removal.
            var created = Get("CM_Table_CreateTable?tableType=事件表&tableName=cm_event_a&alias=甲事件");
            Assert.That((string)created["root"]["Name"], Is.EqualTo("CM_EVENT_A"));
            int id = (int)created["root"]["ID"];
            // Creating the same name a second time is refused, and so is the table type 台账.
            var again = Get("CM_Table_CreateTable?tableType=事件表&tableName=cm_event_a&alias=甲事件");
            Assert.That((bool)again["success"], Is.False);
            Assert.That((bool)Get("CM_Table_CreateTable?tableType=台账&tableName=cm_x&alias=x")["success"], Is.False);

            // LoadTable matches on a name fragment. The new table has no group, so it is listed
            // under 其他表, with 15 extra fields counted.
            var item = Get("CM_Table_LoadTable?filter=cm_event").SelectToken("root[0]");
            Assert.That((string)item["groupName"], Is.EqualTo("其他表"));
            Assert.That((int)item["Statistics"]["ExtraFieldCount"], Is.EqualTo(15));

            // A new name renames the table itself too.
            Assert.That((bool)Get("CM_Table_UpdateTable?tableID=" + id + "&tableName=CM_EVENT_B&tableStyle=2&alias=乙事件&interfaceName=&officeTmpl=a.doc")["success"], Is.True);
            // The lookup is given the lower-case name and still finds the renamed CM_EVENT_B, so
            // table names are matched without regard to case.
            Assert.That((string)Get("CM_Table_GetTableInfo?tableName=cm_event_b")["root"]["Table"]["Alias"], Is.EqualTo("乙事件"));
            // The pattern [AB] matches both the old name and the new one, so a single result of
            // CM_EVENT_B means the rename replaced the old table rather than copying it.
            Assert.That(WorkflowData.Scalar("SELECT name FROM sysobjects WHERE name LIKE 'CM_EVENT_[AB]'"), Is.EqualTo("CM_EVENT_B"));
            // After removal with removeFields=true, the lookup by name fails.
            Assert.That((bool)Get("CM_Table_RemoveTable?tableID=" + id + "&removeFields=true")["success"], Is.True);
            Assert.That((bool)Get("CM_Table_GetTableInfo?tableName=cm_event_b")["success"], Is.False);
        }

        [Test]
        public void ATableOfTheDatabaseJoinsTheCatalogueWithItsColumns()
        {
            // A database table outside the catalogue is listed as unattached. AddTables then
            // attaches it with only the two named columns, which is exactly what ReloadFields
            // returns.
            Assert.That(Get("CM_Table_LoadUnattachedTables")["root"].Select(t => (string)t["Name"]), Does.Contain("客服事件表"));
            Get("CM_Table_AddTables?tableName=客服事件表&alias=客服&fieldNames=事件编号,地址");
            Assert.That(Get("CM_Table_ReloadFields?tableName=客服事件表")["root"].Select(f => (string)f["Name"]), Is.EquivalentTo(new[] { "事件编号", "地址" }));

            // A table with configured fields and no catalogue entry is put back by the check.
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名) VALUES ('station', 'name')");
            // The check returns the names of the tables it put back. The catalogue then holds
            // exactly one row for station.
            Assert.That(Get("CM_Table_CheckTables")["root"].Select(t => (string)t), Does.Contain("station"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 工单表配置表 WHERE 表名 = 'station'"), Is.EqualTo(1));
        }

        [Test]
        public void FieldsAreConfiguredOrderedAndRemoved()
        {
            Get("CM_Table_CreateTable?tableType=工单表&tableName=cm_case_b&alias=乙工单");
            // Store types are taken from the columns: ID is bigint and 工单编号 is varchar(50).
            // EquivalentTo ignores the order of the results.
            var added = Get("CM_Table_AddFields?tableName=CM_CASE_B&fieldNames=ID,工单编号")["root"];
            Assert.That(added.Select(f => (string)f["StoreType"]), Is.EquivalentTo(new[] { "bigint", "varchar(50)" }));
            int idField = (int)added.First(f => (string)f["Name"] == "ID")["ID"], codeField = (int)added.First(f => (string)f["Name"] == "工单编号")["ID"];

            // The field is read back, changed in place as JSON, and posted as a one-element array,
            // so UpdateFields receives the whole field object and not only the changed alias.
            var field = Get("CM_Table_GetField?fieldID=" + codeField)["root"];
            field["Alias"] = "编号";
            Assert.That((bool)Post("CM_Table_UpdateFields", new JArray(field).ToString())["success"], Is.True);
            // The order of the posted array becomes the new order: the code field first, then ID,
            // both in group 基本. ID has no alias, so its name shows as its alias.
            Post("CM_Table_ChangeOrder", "[{\"ID\":" + codeField + ",\"groupName\":\"基本\"},{\"ID\":" + idField + ",\"groupName\":\"基本\"}]");
            Assert.That(Get("CM_Table_LoadFieldsByGroup?tableName=CM_CASE_B&groupName=基本")["root"].Select(f => (string)f["Alias"]), Is.EqualTo(new[] { "编号", "ID" }));
            Assert.That((string)Get("CM_Table_LoadGroup?tableName=CM_CASE_B")["root"][0]["value"], Is.EqualTo("基本"));
            Assert.That((string)Get("CM_Table_LoadFieldAlias?tableName=CM_CASE_B")["root"][0]["text"], Is.EqualTo("编号"));

            // An unknown field ID in the list makes ChangeOrder fail.
            Assert.That((bool)Post("CM_Table_ChangeOrder", "[{\"ID\":987654,\"groupName\":\"基本\"}]")["success"], Is.False);
            // A removed field can no longer be read by its ID.
            Assert.That((bool)Get("CM_Table_RemoveFields?fieldIDs=" + idField)["success"], Is.True);
            Assert.That((bool)Get("CM_Table_GetField?fieldID=" + idField)["success"], Is.False);
            // The removed column is listed again as one of the table's columns, unconfigured.
            Assert.That((int)Get("CM_Table_LoadFields?tableName=CM_CASE_B")["root"].First(f => (string)f["Name"] == "ID")["ID"], Is.EqualTo(0));
        }

        [Test]
        public void ExceptionValuesOfFieldsRaiseAnEvent()
        {
            // Event kinds are read from the event configuration table, so one is inserted there
            // directly.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表) VALUES ('管网漏水', '维修', 'CM_EVENT_LEAK')");
            Assert.That(Get("CM_Table_LoadEventType")["root"].Select(e => (string)e["Name"]), Does.Contain("管网漏水"));
            Get("CM_Table_CreateTable?tableType=工单表&tableName=cm_case_c&alias=丙");
            int fieldId = (int)Get("CM_Table_AddFields?tableName=CM_CASE_C&fieldNames=工单编号")["root"][0]["ID"];

            // The exception value 是 is tied to event 管网漏水 on the field. The exception page shows
            // that event, and the table's statistics count one exception event.
            Assert.That((bool)Get("CM_Table_EditExceptionValue?exceptionValue=是&exceptionEvent=管网漏水&fieldIDs=" + fieldId)["success"], Is.True);
            Assert.That((string)Get("CM_Table_LoadExceptionPage?selectionIds=" + fieldId)["root"][0]["ExceptionEvent"], Is.EqualTo("管网漏水"));
            Assert.That((int)Get("CM_Table_GetTableInfo?tableName=CM_CASE_C")["root"]["Statistics"]["ExceptionEvents"], Is.EqualTo(1));
            // A field ID that does not exist makes the edit fail.
            Assert.That((bool)Get("CM_Table_EditExceptionValue?exceptionValue=是&exceptionEvent=管网漏水&fieldIDs=987654")["success"], Is.False);
        }

        [Test]
        public void PastedAliasesAreReadLineByLine()
        {
            // The text is split into lines at CRLF. With an empty pasteSpilter, each tab-separated
            // line still yields a value and a text, kept in the order pasted.
            var pasted = Get("CM_Table_Pastetxt?pastetxt=" + System.Uri.EscapeDataString("DN\t管径\r\nCZ\t材质") + "&pasteSpilter=");
            Assert.That(pasted["root"].Select(p => (string)p["value"] + "=" + (string)p["text"]), Is.EqualTo(new[] { "DN=管径", "CZ=材质" }));
            // With a comma as separator, the second line has none, and the message names that
            // line, counting from 1.
            Assert.That((string)Get("CM_Table_Pastetxt?pastetxt=DN,管径%0ACZ&pasteSpilter=,")["message"], Is.EqualTo("第2行缺少分隔符"));
        }
    }
}
