/*
 * Drives the meter and material maintenance REST service through its XML answers, on projects,
 * rows and tables each test makes for itself. Project inserts a live project row and answers its
 * identity, which the paths and JSON bodies then carry. Workbook writes an .xls file in a fresh
 * temp folder for the import operations, which take the file name and the folder separately. Plain
 * writes answer a count in XML, so the tests look for >1<, >2< or >-1< in the raw text, while the
 * store operations answer a statusCode and their rows under getMe.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 164 MapGisCity_PRINOTO_MeterListMaintenance (Services/MapGisCity_PRINOTO_MeterListMaintenance/REST/MeterListMaintenanceREST.svc) on
    /// 224's MeterListMaintenance: a project's budget and maintenance materials in the tables the caller names (the test's own), the
    /// material store by level with its edits, imports and exports, the meter store, the meters and materials a project takes and the
    /// maintainer's box, on projects and rows the test puts in.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MeterListMaintenanceTests
    {
        /// <summary>
        /// Operations follow the trailing slash as area/number/operation, where the number is the
        /// caller's user id, as the import and maintainer's box tests show.
        /// </summary>
        private const string Svc = "/Services/MapGisCity_PRINOTO_MeterListMaintenance/REST/MeterListMaintenanceREST.svc/";
        /// <summary>
        /// The test's own budget and maintenance tables, handed to the service by name.
        /// </summary>
        private const string Budget = "T164_BUDGET", Maintain = "T164_MAINTAIN";

        private static XElement Get(string operation)
        {
            return Xml(Site.Get(Svc + operation));
        }

        /// <summary>
        /// Escapes Chinese text, names and folder paths for the query strings.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static int Project(string name)
        {
            // The name fills all four case columns, so searches by project name or apply number
            // find it, and EXIST 1 marks it live; SCOPE_IDENTITY answers a decimal, hence the
            // conversion.
            return Convert.ToInt32(Scalar("INSERT INTO CIV_GCGL_PROJECT_MAIN (CASENO, APPLYNO, ACCEPTNO, PROJECTNAME, EXIST) VALUES (@p0, @p0, @p0, @p0, 1); SELECT SCOPE_IDENTITY()", name));
        }

        /// <summary>A workbook of material rows under the import's headers, in a folder of its own; answers the folder.</summary>
        private static string Workbook(string fileName, params string[][] rows)
        {
            // A GUID folder keeps each workbook alone, so an import never picks up another test's
            // file.
            string folder = Path.Combine(Path.GetTempPath(), "t164-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            string[] headers = { "类别", "材料名称", "规格型号", "单价", "数量", "定价时间" };
            // r runs up to rows.Length inclusive: sheet row 0 takes the headers and sheet row r
            // takes rows[r - 1], so one data row makes sheet rows 0 and 1.
            for (int r = 0; r <= rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                string[] values = r == 0 ? headers : rows[r - 1];
                for (int c = 0; c < values.Length; c++)
                    row.CreateCell(c).SetCellValue(values[c]);
            }
            // HSSF writes the older .xls format, matching the .xls names the tests give.
            using (var fs = File.Create(Path.Combine(folder, fileName)))
                book.Write(fs);
            return folder;
        }

        [Test]
        public void ABudgetTablesMaterialsAreKeptSummedCopiedAndDeleted()
        {
            foreach (string table in new[] { Budget, Maintain })
            {
                // Dropped and made again so each run starts from empty tables with the columns the
                // service reads and writes; COUNT and PRICE are text columns.
                Execute("DROP TABLE IF EXISTS " + table);
                Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, PROJECTID int, TYPE nvarchar(50), MATERIALNAME nvarchar(100), SPEC nvarchar(100), COUNT nvarchar(50), " +
                    "PRICE nvarchar(50), MAKER nvarchar(100), SUREPRICETIME nvarchar(50), MATERIALCODE nvarchar(50), UNIT nvarchar(20), ACCEPTMAN nvarchar(50), MODIFYMAN nvarchar(50), " +
                    "MODIFYTIME datetime, OPERATOR nvarchar(50), OPERATORID nvarchar(50), EXIST int)");
            }
            int project = Project(ProjectFlowData.Unique("预算"));
            // The shared part of the insert query; each call appends the name, price, count and
            // taker.
            string insert = "BudgetMaterial/1/InsertMaterial?tableName=" + Budget + "&projectid=" + project + "&spec=DN20&modifyman=a&modifydate=2031-01-02&materialCode=&surePriceTime=2031-01&unit=" + Q("个");
            // >1< is the one row added.
            Assert.That(Site.Get(Svc + insert + "&materialName=" + Q("阀门") + "&price=10&count=3&acceptman=" + Q("张三")), Does.Contain(">1<"));
            Assert.That(Site.Get(Svc + insert + "&materialName=" + Q("弯头") + "&price=2.5&count=4&acceptman=" + Q("李四")), Does.Contain(">1<"));

            XElement list = Get("BudgetMaterial/1/GetBudgetMaterialList?acceptMan=&tableName=" + Budget + "&projectID=" + project + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc");
            // 40 = 10 × 3 + 2.5 × 4, price times count summed over the project's rows.
            Assert.That(new[] { V(list, "totalRecordCount"), V(list, "sumMaterialPrice") }, Is.EqualTo(new[] { "2", "40" }));
            XElement[] rows = All(list, "BudgetMaterial");
            Assert.That(rows.Select(r => V(r, "MaterialName")), Is.EqualTo(new[] { "阀门", "弯头" }));

            XElement sum = Xml(Site.Get(Svc + "BudgetMaterial/1/GetSumBudgetOrMaintenanceMaterial?acceptMan=" + Q("张三") + "&projectid=" + project + "&tableName=" + Budget));
            // Only 张三's rows: 阀门 with count 3 and 3 × 10 = 30.
            Assert.That(All(sum, "BudgetMaterial").Select(r => V(r, "MaterialName") + V(r, "SumCount") + "/" + V(r, "SumPrice")), Is.EqualTo(new[] { "阀门3/30" }), "the taker's");

            string edited = "{\"AcceptMan\":\"李四\",\"Count\":\"5\",\"MaterialName\":\"弯头\",\"Price\":\"2\",\"Spec\":\"DN25\",\"SurePriceTime\":\"2031-02\",\"tableName\":\"" + Budget + "\"}";
            // The row ID goes in the path and the table name in the JSON body; the second row, 弯头,
            // gets a new spec, count and price.
            Assert.That(Site.Post(Svc + "BudgetMaterial/1/UpdateMaterial/" + V(rows[1], "ID"), edited), Does.Contain(">1<"));
            Assert.That(Scalar("SELECT SPEC + '/' + COUNT FROM " + Budget + " WHERE ID = @p0", int.Parse(V(rows[1], "ID"))), Is.EqualTo("DN25/5"));
            // Each taker once, in this order.
            Assert.That(All(Get("BudgetMaterial/1/GetMaintenanceAcceptMan?projectID=" + project + "&tableName=" + Budget), "AcceptMan").Select(e => e.Value), Is.EqualTo(new[] { "张三", "李四" }));

            // >2<: both budget rows copied into the maintenance table for the same project.
            Assert.That(Site.Get(Svc + "BudgetMaterial/1/BatchCopyBudgets?projectID=" + project + "&fromTable=" + Budget + "&toTable=" + Maintain), Does.Contain(">2<"));
            // The distinct price times of the copied rows, the edited row's later one first.
            Assert.That(All(Get("BudgetMaterial/1/QueryLibConditions?tableName=" + Maintain), "string").Select(e => e.Value), Is.EqualTo(new[] { "2031-02", "2031-01" }));
            // The price time is given as a year alone and the name as one character, and 阀门 is
            // still the one row matched.
            XElement store = Get("BudgetMaterial/1/QueryMaterialStorage?operatorName=&surePriceTime=2031&tableName=" + Maintain + "&materialName=" + Q("阀") + "&pageIndex=1&pageSize=10&sortFields=&direction=");
            Assert.That(new[] { V(store, "totalRecordCount"), V(All(store, "BudgetMaterial").Single(), "MaterialName") }, Is.EqualTo(new[] { "1", "阀门" }));

            string folder = Workbook("预算.xls", new[] { "管材", "PE管", "DE63", "30", "2", "2031-03" });
            // Adds the workbook's single row to the project; >1< is the count added.
            Assert.That(Site.Get(Svc + "BudgetMaterial/1/ImportExcelDataBudgetMaterial?fileName=" + Q("预算.xls") + "&filePath=" + Q(folder) + "&projectID=" + project + "&tableName=" + Budget), Does.Contain(">1<"));
            // ids takes the first row's ID, removing 阀门.
            Assert.That(Site.Get(Svc + "BudgetMaterial/1/DeleteBudgetMaterialsWithBatch?tableName=" + Budget + "&ids=" + V(rows[0], "ID")), Does.Contain(">1<"));
            // In ID order: the edited 弯头, then the imported PE管.
            Assert.That(All(Get("BudgetMaterial/1/GetBudgetMaterialList?acceptMan=&tableName=" + Budget + "&projectID=" + project + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc"), "BudgetMaterial")
                .Select(r => V(r, "MaterialName")), Is.EqualTo(new[] { "弯头", "PE管" }));

            Assert.That(Site.Get(Svc + "BudgetMaterial/1/DeleteBudgetMaterialsWithBatch?tableName=" + Q(Budget + ";drop") + "&ids=1"), Does.Contain(">-1<"), "a table name that is no plain name");
            Assert.That(Site.Get(Svc + insert.Replace("projectid=" + project, "projectid=x") + "&materialName=x&price=1&count=1&acceptman="), Does.Contain(">-1<"), "no project");
        }

        [Test]
        public void TheMaterialStoreIsKeptByLevelEditedImportedAndExported()
        {
            // A unique name keeps these store rows apart from earlier runs and other tests.
            string name = ProjectFlowData.Unique("闸阀");
            // Builds one store entry of that name as JSON, with spec and price varying and the
            // type and price time fixed.
            Func<string, string, string> material = (spec, price) => "{\"MaterialName\":\"" + name + "\",\"Price\":\"" + price + "\",\"Spec\":\"" + spec +
                "\",\"SurePriceTime\":\"2031-05\",\"Type\":\"阀门\"}";
            XElement added = Xml(Site.Post(Svc + "ProjectMaterialStorage/1/AddMaterial", material("DN100", "800")));
            // 0000 with 1 under getMe: one row added.
            Assert.That(new[] { V(added, "statusCode"), All(added, "getMe").Single().Value }, Is.EqualTo(new[] { "0000", "1" }));
            // Same name, spec and price time with another price; it is refused with 1002 instead
            // of adding a row.
            XElement again = Xml(Site.Post(Svc + "ProjectMaterialStorage/1/AddMaterial", material("DN100", "900")));
            Assert.That(V(again, "statusCode"), Is.EqualTo("1002"), "the same material and price time");
            Xml(Site.Post(Svc + "ProjectMaterialStorage/1/AddMaterial", material("DN150", "1200")));

            // Empty Spec and SurePriceTime match all of the name's rows: the two specs, DN100
            // still at its first price.
            XElement[] level = All(Get("ProjectMaterialStorage/1/GetMaterialByLevel?Name=" + Q(name) + "&Spec=&SurePriceTime="), "ProjectMaterialStorage");
            Assert.That(level.Select(m => V(m, "Spec")), Is.EqualTo(new[] { "DN100", "DN150" }));
            // Filling the spec and the time narrows to DN150's one row, whose ID the edit needs.
            XElement one = All(Get("ProjectMaterialStorage/1/GetMaterialByLevel?Name=" + Q(name) + "&Spec=DN150&SurePriceTime=2031-05"), "ProjectMaterialStorage").Single();
            string id = V(one, "ID");
            // Replace puts the ID first in the JSON object by rewriting its only opening brace.
            XElement edited = Xml(Site.Post(Svc + "ProjectMaterialStorage/1/EditMaterial", material("DN150", "1100").Replace("{", "{\"ID\":" + id + ",")));
            Assert.That(V(edited, "statusCode"), Is.EqualTo("0000"));
            // PRICE is read back as text, hence the string 1100.
            Assert.That(Scalar("SELECT PRICE FROM CIV_GCGL_METERPRO_MATERIAL_LIB WHERE ID = @p0", int.Parse(id)), Is.EqualTo("1100"));
            // isRealDeleted=0 marks the row, and the level query then leaves it out.
            Assert.That(V(Xml(Site.Get(Svc + "ProjectMaterialStorage/1/DeleteMaterial?isRealDeleted=0&DeleteIds=" + id)), "statusCode"), Is.EqualTo("0000"));
            Assert.That(All(Get("ProjectMaterialStorage/1/GetMaterialByLevel?Name=" + Q(name) + "&Spec=&SurePriceTime="), "ProjectMaterialStorage"), Has.Length.EqualTo(1), "marked deleted");
            // DeleteIds that are no numbers give 1001.
            Assert.That(V(Xml(Site.Get(Svc + "ProjectMaterialStorage/1/DeleteMaterial?isRealDeleted=1&DeleteIds=x")), "statusCode"), Is.EqualTo("1001"), "no ids");

            // A DN200 row of the same name, so the import adds a new store row.
            string folder = Workbook("材料.xls", new[] { "阀门", name, "DN200", "1500", "1", "2031-05" });
            // The 9 in the path becomes the OperatorId, and userName the Operator, of the rows
            // imported.
            XElement imported = Get("ProjectMaterialStorage/9/ImportMaterial?userName=" + Q("库管") + "&fileName=" + Q("材料.xls") + "&filePath=" + Q(folder));
            Assert.That(All(imported, "getMe").Single().Value, Is.EqualTo("1"));
            // Filtered by spec and person, then by the unique name, since other runs may hold
            // DN200 rows by the same person.
            XElement kept = All(Get("ProjectMaterialStorage/9/AllProjectMaterial?spec=DN200&priceTime=&type=&person=" + Q("库管") + "&isExport=&pageIndex=1&pageSize=10&sortFields=&direction="), "ProjectMaterialStorage")
                .Single(m => V(m, "MaterialName") == name);
            Assert.That(new[] { V(kept, "Operator"), V(kept, "OperatorId"), V(kept, "Price") }, Is.EqualTo(new[] { "库管", "9", "1500" }));
            Assert.That(V(Get("ProjectMaterialStorage/9/ImportMaterial?userName=x&fileName=none.xls&filePath=" + Q(folder)), "errMsg"), Is.Not.Empty, "no such workbook");

            // Answers the path of the file written, under getMe.
            string path = All(Get("ProjectMaterialStorage/1/ExportAllMaterial"), "getMe").Single().Value;
            Assert.That(path, Does.EndWith("材料库.xlsx"));
        }

        [Test]
        public void TheMeterStoreIsListedExportedAndItsRowsDeleted()
        {
            // A unique spec makes the new meter row the only one the spec filter finds.
            string spec = ProjectFlowData.Unique("DN");
            // Put in directly with EXIST 1 and the price as text.
            int id = Convert.ToInt32(Scalar("INSERT INTO CIV_GCGL_METERPRO_METER_LIB (MATERIALNAME, SPEC, PRICE, SUREPRICETIME, EXIST) VALUES (N'水表', @p0, '120', '2031-06', 1); SELECT SCOPE_IDENTITY()", spec));
            // The element name is read as the service writes it.
            XElement all = Get("MeterStorage/1/AllMeter?spec=" + spec + "&priceTime=2031-06&pageIndex=1&pageSize=10&sortFields=&direction=");
            Assert.That(new[] { V(all, "totalRecordCount"), V(All(all, "WaterMeterStorsge").Single(), "Price") }, Is.EqualTo(new[] { "1", "120" }));
            // The price times on offer include the new row's.
            Assert.That(All(Get("MeterStorage/1/QueryCondition"), "string").Select(e => e.Value), Does.Contain("2031-06"));
            Assert.That(All(Get("ProjectMaterialStorage/1/ExportAllMeter?spec=" + spec + "&priceTime=&sortFields=&direction="), "getMe").Single().Value, Does.EndWith("水表库.xlsx"));
            // The choices of a field among the rows of the spec chosen; a field it does not know gives none.
            Assert.That(All(Get("MeterListMaintenance/1/GainFieldValue?spec=" + spec + "&priceTime=&price=&typeCode=priceTime"), "string").Select(e => e.Value), Is.EqualTo(new[] { "2031-06" }));
            Assert.That(All(Get("MeterListMaintenance/1/GainFieldValue?spec=" + spec + "&priceTime=&price=&typeCode=colour"), "string"), Is.Empty);
            // >1<: one row deleted, after which the list by that spec is empty.
            Assert.That(Site.Get(Svc + "MeterStorage/1/DeleteRecords?idArray=" + id), Does.Contain(">1<"));
            Assert.That(All(Get("MeterStorage/1/AllMeter?spec=" + spec + "&priceTime=&pageIndex=1&pageSize=10&sortFields=&direction="), "WaterMeterStorsge"), Is.Empty);
            Assert.That(Site.Get(Svc + "MeterStorage/1/DeleteRecords?idArray=x"), Does.Contain(">-1<"), "no ids");
        }

        [Test]
        public void AProjectsMetersAndMaterialsAreRecordedAndItsMaintainerSeesIt()
        {
            string name = ProjectFlowData.Unique("表务");
            int project = Project(name);
            // Found by its unique name, the new project must be the only one listed.
            Assert.That(All(Get("MeterListMaintenance/1/GetUsersList?projectName=" + Q(name) + "&applyNumber=&pageIndex=1&pageSize=10&sortFields=&direction="), "MeterProjectCaseInfo")
                .Select(p => V(p, "ProjectID")), Is.EqualTo(new[] { project.ToString() }));
            // Five meters recorded for the project, so giving two back leaves 5 - 2 = 3 in the
            // sum.
            Execute("INSERT INTO CIV_GCGL_METERPRO_METER_RECORD (PROJECTID, MATERIALNAME, SPEC, COUNT, PRICE, EXIST) VALUES (@p0, N'水表', 'DN20', 5, 120, 1)", project);
            string meter = "{\"ProjectID\":" + project + ",\"MaterialName\":\"水表\",\"Spec\":\"DN20\",\"Count\":2,\"Price\":120,\"ModifyMan\":\"a\"}";
            // ReturnMeter adds a record of the two given back.
            Assert.That(Site.Post(Svc + "MeterListMaintenance/1/ReturnMeter", meter), Does.Contain(">1<"));
            Assert.That(All(Get("MeterListMaintenance/1/GetUserMetersSum?projectID=" + project), "WaterMeterMaintenanceSum").Select(m => V(m, "SumCount")), Is.EqualTo(new[] { "3" }), "two given back");
            // The last record listed is the returned one, and its IDO names it for DeleteMeter.
            string returned = V(All(Get("MeterListMaintenance/1/GetUserMeters?projectID=" + project), "WaterMeterMaintenance").Last(), "IDO");
            Assert.That(Site.Post(Svc + "MeterListMaintenance/1/DeleteMeter", "{\"IDO\":" + returned + "}"), Does.Contain(">1<"));
            Assert.That(Site.Post(Svc + "MeterListMaintenance/1/ReturnMeter", "{\"ProjectID\":" + project + ",\"Count\":0}"), Does.Contain(">-1<"), "no meters");

            string use = "{\"ProjectID\":" + project + ",\"Type\":\"管材\",\"MaterialName\":\"PE管\",\"Spec\":\"DE63\",\"Count\":6,\"Price\":30}";
            // Records six of PE管; the sum and the list then show that one record with 6.
            Assert.That(Site.Post(Svc + "MaterialListMaintenance/1/AddMaterialUseRecord", use), Does.Contain(">1<"));
            Assert.That(All(Get("MaterialListMaintenance/1/GetProjectMaterialSumList?projectID=" + project), "MaterialMaintenanceSum").Select(m => V(m, "SumCount")), Is.EqualTo(new[] { "6" }));
            Assert.That(All(Get("MaterialListMaintenance/1/GetProjectMaterialList?projectID=" + project), "MaterialMaintenance").Select(m => V(m, "MaterialName") + V(m, "Count")), Is.EqualTo(new[] { "PE管6" }));
            // The project now appears among those with material use.
            Assert.That(All(Get("MaterialListMaintenance/1/GetMaterialUseList?projectName=" + Q(name) + "&applyNumber=&pageIndex=1&pageSize=10&sortFields=&direction="), "MaterialProjectCaseInfo")
                .Select(p => V(p, "ProjectID")), Is.EqualTo(new[] { project.ToString() }));
            // A store row whose name is the project's unique name, so the spec choices for that
            // name are only DE63.
            Execute("INSERT INTO CIV_GCGL_METERPRO_MATERIAL_LIB (TYPE, MATERIALNAME, SPEC, PRICE, SUREPRICETIME, EXIST) VALUES (N'管材', @p0, 'DE63', '30', '2031-07', 1)", name);
            Assert.That(All(Get("MaterialListMaintenance/1/GainMaterialFieldValue?type=&materialName=" + Q(name) + "&priceTime=&spec=&price=&typeCode=spec"), "string").Select(e => e.Value), Is.EqualTo(new[] { "DE63" }));

            // ID0 is fixed, so a row left by an earlier run is removed before the insert.
            Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 16400001");
            // The case number is the project's name, and 承办人ID 16401 is the user the box is asked
            // for in the path.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人ID, 承办时间) VALUES (16400001, @p0, N'户表流程', N'材料维护', 16401, GETDATE())", name);
            XElement box = Get("BudgetMaterial/16401/MaintainBox?pageSize=10&pageIndex=1&sortFields=AcceptTime&direction=desc&proApplyNo=&proAcceptNo=&ProjectName=" + Q(name) + "&activeName=" + Q("材料维护"));
            // One case, whose StepID is the ID0 inserted.
            Assert.That(new[] { V(box, "totalRcdNum"), V(All(box, "MeterProjectCaseInfo").Single(), "StepID") }, Is.EqualTo(new[] { "1", "16400001" }));
            Assert.That(V(Get("BudgetMaterial/x/MaintainBox?pageSize=10&pageIndex=1&sortFields=&direction=&proApplyNo=&proAcceptNo=&ProjectName=&activeName="), "statusCode"), Is.EqualTo("3001"), "no user");

            // Send is used in place of Get so the HTTP status can be read: 501.
            using (var response = Site.Send("GET", Svc + "BudgetMaterial/1/ExportMaterialTable?projectID=" + project))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented), "the maintenance table is named nowhere");
        }
    }
}
