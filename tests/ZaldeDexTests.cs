/*
 * Drives the meter project REST service over HTTP against a SQL Server database, covering
 * applications, surveys, customers, fees, files, materials, bills, payments, completion,
 * settlement, meter hook-up and the case flow. Helpers send requests to paths under Svc, parse
 * each answer as XML, and read its statusCode, errMsg and getMe values through the statically
 * imported V and All. Direct SQL puts in the rows the service cannot create itself and reads back
 * what it wrote. A one-time setup writes the dictionary nodes the service looks up types in. Each
 * test applies for its own project under a unique apply number, and the flow tests pass a case
 * between users A and B through the WorkFlow operations.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 231 ZaldeDex (Services/ZaldeDex/REST/MeterProjectREST.svc) on 220's meter project BLL (158's and the data layer's classes):
    /// a project applied for and surveyed, its customers and fees, boxes, project data, materials, files, contracts, meter
    /// hook-up, bills, payments, completion and settlements, and the flow operations on its case, on rows the test puts in
    /// (its own dictionary nodes 23101-23119 and flow 23102, WorkflowData's users).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ZaldeDexTests
    {
        /// <summary>
        /// Every operation path is appended to this base. Query strings are built by hand, so
        /// values holding Chinese text or braces go through Q first.
        /// </summary>
        private const string Svc = "/Services/ZaldeDex/REST/MeterProjectREST.svc/";

        private static XElement Get(string operation)
        {
            // The answer body is parsed into an XElement, and V and All then read named values and
            // repeated elements from it.
            return Xml(Site.Get(Svc + operation));
        }

        private static XElement Send(string method, string operation, string body)
        {
            // The response is disposed once it has been read. Callers pass a null body for DELETE
            // and for the GET below.
            using (var response = Site.Send(method, Svc + operation, body))
                return Xml(Site.Read(response));
        }

        private static string Code(XElement answer)
        {
            // Success is "0000" in every assertion. The refusal codes the tests expect are
            // compared as plain strings.
            return V(answer, "statusCode");
        }

        /// <summary>A project applied for through the service, its ID.</summary>
        private static int Apply(string apply, string customer = "绿城物业")
        {
            // The application is posted with a fixed address, state and apply date, and success
            // means an empty errMsg. The project ID is then read from the main table by apply
            // number, so each caller passes a ProjectFlowData.Unique value to match only this
            // project.
            XElement done = Send("POST", "MeterApplyInfo/MeterProjectApply", "{\"ApplyNo\":\"" + apply + "\",\"CustomerName\":\"" + customer + "\",\"Address\":\"湖滨路8号\",\"ST\":\"1\",\"ApplyTime\":\"2024-03-01\"}");
            Assert.That(V(done, "errMsg"), Is.Empty);
            return Convert.ToInt32(Scalar("SELECT PROJECTID FROM CIV_GCGL_PROJECT_MAIN WHERE APPLYNO = @p0", apply));
        }

        /// <summary>The project's survey: a residential project (the dictionary's 居民新装, 03).</summary>
        private static void Survey(int project)
        {
            // Type 03 matches the child node the Dictionary setup writes under the project-type
            // parent. Later reads depend on this to turn the type back into its name.
            Assert.That(Code(Send("POST", "MeterExploreInfo", "{\"ProjectID\":" + project + ",\"ProjectTypeID\":\"03\",\"Explorer\":\"勘查员甲\",\"ProjectName\":\"绿城湖滨苑\"}")), Is.EqualTo("0000"));
        }

        private static string Q(string value)
        {
            // Percent-encodes a value for the query string. Apply numbers and numeric IDs are put
            // into queries without escaping.
            return Uri.EscapeDataString(value);
        }

        /// <summary>A workbook of the rows (the first its headers) where the project's imports read it: the program's
        /// BufFile/OutFiles/UpLoadFiles/HBGC/&lt;folder&gt; (or the folder given whole).</summary>
        private static string Workbook(string folder, params string[][] rows)
        {
            // A rooted folder is used as it stands. Otherwise the base is two levels above the
            // test output directory, with the HBGC upload folder below it.
            string dir = Path.IsPathRooted(folder) ? folder
                : Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles", "HBGC", folder);
            Directory.CreateDirectory(dir);
            // A fresh GUID name keeps workbooks left by earlier runs from being read. Only the
            // bare name is returned, because the import operations take a file name and find the
            // folder themselves.
            string name = Guid.NewGuid().ToString("N") + ".xls";
            // HSSFWorkbook writes the binary .xls format the extension names. Every cell is
            // written as a string, so figures such as 600 reach the import as text.
            var book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            // Row 0 holds the header texts the imports match columns by, and the data rows follow
            // in the order given.
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            using (var fs = File.Create(Path.Combine(dir, name)))
                book.Write(fs);
            return name;
        }

        [OneTimeSetUp]
        public void Dictionary()
        {
            // The test's own node range is cleared first, so the setup can run again. PARENTID is
            // text, and '-1' is what the two parent nodes get.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 23101 AND 23119");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (23101, N'户表工程性质', '', '-1', 1)");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (23102, N'居民新装', '03', '23101', 1)");
            // One top node of the file types: the dictionary reads the children of the first one of that name.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'文件类型'); DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'文件类型'");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (23103, N'文件类型', '', '-1', 1)");
            string[] types = { "施工图", "CAD设计图", "评审文档", "竣工图", "施工结算协议", "合同" };
            // Each file type gets NODEID 23104 upward with the same ORDERID. @p1 is bound twice,
            // so the type's name is both its NODENAME and its NODEVALUE.
            for (int i = 0; i < types.Length; i++)
                Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (@p0, @p1, @p1, '23103', @p0)", 23104 + i, types[i]);
        }

        [Test]
        public void AnApplicationIsSurveyedIntoAnAcceptNumberWithItsMeters()
        {
            string apply = ProjectFlowData.Unique("ZD");
            int project = Apply(apply);
            // Posting the same apply number again, even with another customer name, is refused
            // with an error message and a code other than 0000.
            Assert.That(V(Send("POST", "MeterApplyInfo/MeterProjectApply", "{\"ApplyNo\":\"" + apply + "\",\"CustomerName\":\"又一家\"}"), "errMsg"), Is.EqualTo("EX53001:申请号已存在"));
            Assert.That(Code(Send("POST", "MeterApplyInfo/MeterProjectApply", "{\"ApplyNo\":\"" + apply + "\",\"CustomerName\":\"又一家\"}")), Is.Not.EqualTo("0000"), "a refused application is no success");

            XElement accept = Get("MeterExploreInfo/GetAcceptNO/03?projectID=" + project);
            // The accept number is the type followed by the project ID padded to six digits: type
            // 03 and project 42 give 03000042.
            Assert.That(V(accept, "getMe"), Is.EqualTo("03" + project.ToString("000000")));
            // Type 9 is not among the dictionary's values, so no number is made.
            Assert.That(V(Get("MeterExploreInfo/GetAcceptNO/9?projectID=" + project), "errMsg"), Is.EqualTo("EX35002:不合法的工程性质"));

            string survey = "{\"ProjectID\":" + project + ",\"ApplyNO\":\"" + apply + "\",\"AcceptNO\":\"" + V(accept, "getMe") + "\",\"ProjectTypeID\":\"03\",\"ExploreInfo\":\"六层住宅\"," +
                "\"Explorer\":\"勘查员甲\",\"ExplorerID\":7,\"ExplorerTime\":\"2024-03-02\",\"R_Address\":\"湖滨路8号东\",\"ProjectName\":\"绿城湖滨苑\"}";
            // The survey carries the accept number just obtained. Reading it back shows the
            // customer name taken from the posted project name.
            Assert.That(Code(Send("POST", "MeterExploreInfo", survey)), Is.EqualTo("0000"));
            XElement info = All(Get("MeterExploreInfo/" + project), "MeterExploreInfo").Single();
            Assert.That(new[] { V(info, "Explorer"), V(info, "AcceptNO"), V(info, "ProjectName"), V(info, "CustomerName") },
                Is.EqualTo(new[] { "勘查员甲", "03" + project.ToString("000000"), "绿城湖滨苑", "绿城湖滨苑" }), "the accept number and the customer's name written back");
            // Only the exact quoted value "03", the ProjectTypeID, is replaced. The accept number
            // keeps its prefix, and the type 08, which the dictionary lacks, is refused with 5002.
            Assert.That(Code(Send("PUT", "MeterExploreInfo/" + project, survey.Replace("\"03\"", "\"08\""))), Is.EqualTo("5002"), "a project type the dictionary does not hold");

            // Two meter rows of 12 and 2 meters give the survey its Total of 14, read back below.
            Assert.That(Code(Send("POST", "MeterExploreDetail/" + project, "[{\"MeterType\":\"机械表\",\"MeterBore\":\"DN20\",\"MeterNum\":12},{\"MeterType\":\"远传表\",\"MeterBore\":\"DN50\",\"MeterNum\":2}]")), Is.EqualTo("0000"));
            XElement[] meters = All(Get("MeterExploreDetail/" + project), "MeterExploreDetail");
            Assert.That(meters.Select(m => V(m, "MeterBore")), Is.EqualTo(new[] { "DN20", "DN50" }));
            Assert.That(V(All(Get("MeterExploreInfo/" + project), "MeterExploreInfo").Single(), "Total"), Is.EqualTo("14"));
            // Deleting by the second row's ID leaves only the DN20 row, and rows come back in the
            // order they were posted.
            Assert.That(Code(Send("DELETE", "MeterExploreDetailByID/" + V(meters[1], "ID"), null)), Is.EqualTo("0000"));
            Assert.That(All(Get("MeterExploreDetail/" + project), "MeterExploreDetail").Select(m => V(m, "MeterBore")), Is.EqualTo(new[] { "DN20" }));

            // Deleting by project removes all of its meter rows. Deleting the survey after that
            // still returns the project's row, but with an empty explorer.
            Assert.That(Code(Send("DELETE", "MeterExploreDetail/" + project, null)), Is.EqualTo("0000"));
            Assert.That(All(Get("MeterExploreDetail/" + project), "MeterExploreDetail"), Is.Empty);
            Assert.That(Code(Send("DELETE", "MeterExploreInfo/" + project, null)), Is.EqualTo("0000"));
            Assert.That(V(All(Get("MeterExploreInfo/" + project), "MeterExploreInfo").Single(), "Explorer"), Is.Empty, "the survey removed, the application stays");
        }

        [Test]
        public void AProjectsCustomersAreKeptImportedAndExportedWithTheirFees()
        {
            int project = Apply(ProjectFlowData.Unique("ZD"));
            Survey(project);
            string customers = "[{\"S_HM\":\"王一\",\"ApplyAddr\":\"1栋101\",\"Bore\":\"DN20\"},{\"S_HM\":\"王二\",\"ApplyAddr\":\"1栋102\",\"Bore\":\"DN20\"}]";
            // Customers are posted as a list for the project named in the query. Each customer
            // also gets a fee row, as the count after the delete shows.
            Assert.That(Code(Send("POST", "CustomerInfos?projectID=" + project, customers)), Is.EqualTo("0000"));
            XElement[] kept = All(Get("CustomerInfo?projectID=" + project), "CustomerInfo");
            Assert.That(kept.Select(c => V(c, "S_HM")), Is.EqualTo(new[] { "王一", "王二" }));
            Assert.That(Code(Get("CustomerInfo?projectID=0")), Is.EqualTo("3001"));
            // With one row per page sorted by ascending ID, page 2 holds the second customer,
            // while totalRcdNum still counts both.
            XElement page = Get("CustomerInfoPage?mark=0&projectID=" + project + "&pageSize=1&pageIndex=2&sortFields=ID&direction=asc");
            Assert.That(new[] { V(page, "totalRcdNum"), V(All(page, "CustomerInfo").Single(), "S_HM") }, Is.EqualTo(new[] { "2", "王二" }));
            // An empty pageSize is refused with EX3001.
            Assert.That(Code(Get("CustomerInfoPage?mark=0&projectID=" + project + "&pageSize=&pageIndex=1&sortFields=ID&direction=asc")), Is.EqualTo("EX3001"));

            string first = V(kept[0], "ID"), second = V(kept[1], "ID");
            // A POST with an existing ID updates that customer in place. The answers to the update
            // and the delete are not checked, only the list that results.
            Send("POST", "CustomerInfoPage", "{\"ID\":" + first + ",\"ProjectID\":" + project + ",\"S_HM\":\"王一一\",\"ApplyAddr\":\"1栋101\"}");
            Send("POST", "CustomerInfoDel", "{\"ID\":" + second + ",\"ProjectID\":" + project + "}");
            Assert.That(All(Get("CustomerInfo?projectID=" + project), "CustomerInfo").Select(c => V(c, "S_HM")), Is.EqualTo(new[] { "王一一" }));
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_GCGL_METERPRO_FEE_DETAIL WHERE PROJECTID = @p0", project), Is.EqualTo(1), "the deleted customer's fee row with it");

            // The fee row is addressed by the customer's ID. HeJi is posted as 900, the sum of 800
            // and 100, and is stored as given.
            Send("POST", "ProjectFeeDetail/" + first, "[{\"ID\":" + first + ",\"ProjectID\":" + project + ",\"LouCheng\":\"1\",\"GongChengKuan\":800,\"KanChaSheJiFei\":100,\"HeJi\":900}]");
            XElement fee = All(Get("ProjectFeeDetail?projectID=" + project), "ProjectFeeDetail").Single();
            Assert.That(new[] { V(fee, "HuMing"), V(fee, "GongChengKuan"), V(fee, "HeJi") }, Is.EqualTo(new[] { "王一一", "800", "900" }));
            // The fee row shows the customer's name as HuMing and the survey's type by its
            // dictionary name, not by its value 03.
            Assert.That(V(fee, "ProjectTypeID"), Is.EqualTo("居民新装"), "the survey's project type by its name");
            int bare = Apply(ProjectFlowData.Unique("ZD"));
            Send("POST", "CustomerInfos?projectID=" + bare, "[{\"S_HM\":\"王三\",\"ApplyAddr\":\"2栋101\",\"Bore\":\"DN20\"}]");
            // A project without a survey still lists a fee row for each of its customers.
            Assert.That(All(Get("ProjectFeeDetail?projectID=" + bare), "ProjectFeeDetail").Select(f => V(f, "HuMing")), Is.EqualTo(new[] { "王三" }), "a project not surveyed yet");
            Assert.That(V(All(Get("ProjectFeeDetailPage?projectID=" + project + "&pageSize=10&pageIndex=1&sortFields=ID&direction=asc"), "ProjectFeeDetail").Single(), "GongChengKuan"), Is.EqualTo("800"));
            // pageSize 0 is refused just like an empty one.
            Assert.That(Code(Get("ProjectFeeDetailPage?projectID=" + project + "&pageSize=0&pageIndex=1&sortFields=ID&direction=asc")), Is.EqualTo("EX3001"));
            // Export answers with the path of a workbook with a fixed name, not with the file's
            // content.
            Assert.That(V(Get("ExportProjectFeeInfo?projectID=" + project), "getMe"), Does.EndWith("/预算信息.xlsx"));
            // The ID column ties the workbook row to the first customer's fee row, so its
            // GongChengKuan becomes 600.
            string fees = Workbook("PROJECTFEE", new[] { "ID", "楼层", "工程款", "勘查设计费" }, new[] { first, "2", "600", "50" });
            Assert.That(Code(Get("ImportProjectFeeInfos?fileName=" + fees + "&projectID=" + project + "&userTrueName=" + Q("预算员"))), Is.EqualTo("0000"));
            Assert.That(V(All(Get("ProjectFeeDetail?projectID=" + project), "ProjectFeeDetail").Single(), "GongChengKuan"), Is.EqualTo("600"), "the workbook's fees");
            // A file name that is not in the upload folder gives 2001.
            Assert.That(Code(Get("ImportProjectFeeInfos?fileName=none.xls&projectID=" + project + "&userTrueName=x")), Is.EqualTo("2001"));

            // The project's budget header is kept apart from the per-customer fee rows. A PUT for
            // project 0 is refused with 5001.
            Assert.That(Code(Send("POST", "ProjectFee", "{\"ProjectID\":" + project + ",\"YuSuanRen\":\"预算员\",\"YuSuanRiQi\":\"2024-03-05\",\"ShuiSunDanJia\":2}")), Is.EqualTo("0000"));
            Assert.That(V(All(Get("ProjectFee?projectID=" + project), "ProjectFee").Single(), "YuSuanRen"), Is.EqualTo("预算员"));
            Assert.That(Code(Send("PUT", "ProjectFee/0", "{\"ProjectID\":0}")), Is.EqualTo("5001"));

            string exported = V(Get("ExportCustomerInfo?mark=0&projectID=" + project), "getMe");
            Assert.That(exported, Does.EndWith("/水表信息.xlsx"));
            // The customer import reads the name and address columns by their Chinese headers.
            string workbook = Workbook("CUSTOMERIMPORT", new[] { "客户名称", "客户地址" }, new[] { "李三", "2栋201" });
            // The import stamps each row with the userTrueName it is given. The list afterwards
            // holds only the workbook's customer.
            Assert.That(Code(Get("ImportCustomerInfos?fileName=" + workbook + "&projectID=" + project + "&userTrueName=" + Q("录入员"))), Is.EqualTo("0000"));
            Assert.That(All(Get("CustomerInfo?projectID=" + project), "CustomerInfo").Select(c => V(c, "S_HM") + "/" + V(c, "OPERATOR")), Is.EqualTo(new[] { "李三/录入员" }),
                "the workbook's customers in place of those it does not hold");
            Assert.That(Code(Get("ImportCustomerInfos?fileName=none.xls&projectID=" + project + "&userTrueName=x")), Is.EqualTo("2001"));
        }

        [Test]
        public void AProjectsDataGeometryAndContractAreKept()
        {
            string apply = ProjectFlowData.Unique("ZD");
            int project = Apply(apply);
            // Saving project data answers getMe 1, and the row read back holds the builder, the
            // detail and the name that were posted.
            Assert.That(V(Send("POST", "MeterProjectInfo", "{\"ProjectID\":" + project + ",\"ApplyNO\":\"" + apply + "\",\"ProjectName\":\"绿城物业\",\"ProjectState\":\"施工\",\"Builder\":\"一队\",\"ProjectDetail\":\"六层住宅\"}"), "getMe"), Is.EqualTo("1"));
            XElement info = All(Get("MeterProjectInfo?projectID=" + project), "MeterProjectInfo").Single();
            Assert.That(new[] { V(info, "Builder"), V(info, "ProjectDetail"), V(info, "ProjectName") }, Is.EqualTo(new[] { "一队", "六层住宅", "绿城物业" }));
            // A non-numeric project ID is refused with 3001.
            Assert.That(Code(Get("MeterProjectInfo?projectID=x")), Is.EqualTo("3001"));

            string geometry = "{\"rings\":[[[1,1],[1,2],[2,2],[1,1]]]}";
            // The geometry JSON is escaped into a string field and comes back unchanged. The
            // project's new name is then listed among all projects in state 施工.
            Assert.That(V(Send("POST", "MeterProjectInfo/ProjectInfo", "{\"ProjectID\":" + project + ",\"ProjectName\":\"绿城二期\",\"ProjectGeometry\":\"" + geometry.Replace("\"", "\\\"") + "\"}"), "getMe"), Is.EqualTo("1"));
            Assert.That(V(All(Get("MeterProjectInfo/ProjectInfo?projectID=" + project), "MeterProjectGeoInfo").Single(), "ProjectGeometry"), Is.EqualTo(geometry));
            Assert.That(All(Get("MeterAllProjectInfo?states=" + Q("施工")), "MeterProjectGeoInfo").Select(g => V(g, "ProjectName")), Does.Contain("绿城二期"));
            Assert.That(Code(Send("POST", "MeterProjectInfo/ProjectInfo", "{\"ProjectID\":0}")), Is.EqualTo("3001"));

            // SaveContractNO answers a bare value: 1 when saved, and -1 below for an empty
            // contract number. The contract type is left empty.
            Assert.That(Get("SaveContractNO?projectID=" + project + "&contractNO=HT-" + apply + "&saveMan=" + Q("合同员") + "&contractType=").Value, Is.EqualTo("1"));
            // Both contract lists are filtered by the unique apply number, so each holds exactly
            // this project with its contract number. Only the paged one also takes an accept
            // number.
            XElement contracts = Get("GetContractProjectListWithPaging?projectName=&applyNumber=" + apply + "&acceptNumber=&pageIndex=1&pageSize=10&sortFields=ProjectID&direction=asc");
            Assert.That(new[] { V(contracts, "totalRcdNum"), V(All(contracts, "ContractCaseInfo").Single(), "ContractNO") }, Is.EqualTo(new[] { "1", "HT-" + apply }));
            XElement list = Get("GetContractProjectList?projectName=&applyNumber=" + apply + "&pageIndex=1&pageSize=10&sortFields=ProjectID&direction=asc");
            Assert.That(new[] { V(list, "totalRcdNum"), V(All(list, "ContractCaseInfo").Single(), "ContractNO") }, Is.EqualTo(new[] { "1", "HT-" + apply }));
            Assert.That(Get("SaveContractNO?projectID=" + project + "&contractNO=&saveMan=x&contractType=").Value, Is.EqualTo("-1"), "no contract number");
        }

        [Test]
        public void TheMaterialStoreAndAProjectsMaterialsAreKept()
        {
            string name = ProjectFlowData.Unique("球阀");
            // Material store workbooks are read from their own folder, so the full path is given
            // and Workbook uses it as it stands.
            string folder = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles", "Mobile", "temp", "temp", "材料库", "主材");
            // A unique material name lets the store query by name find just this row, with a total
            // of 1.
            string workbook = Workbook(folder, new[] { "材料名称", "单位", "规格型号", "价格", "厂家", "定价时间" }, new[] { name, "个", "DN25", "35", "阀门厂", "2024-01" });
            Assert.That(Code(Get("ImportMaterialLib?fileName=" + workbook + "&type=1")), Is.EqualTo("0000"));
            XElement store = Get("MaterialLib?pageSize=10&pageNum=1&sortField=ID&isDesc=asc&name=" + Q(name) + "&spec=&priceTime=&type=1");
            XElement material = All(store, "MaterialDetail").Single();
            Assert.That(new[] { V(material, "Spec"), V(material, "Price"), V(store, "totalRcdNum") }, Is.EqualTo(new[] { "DN25", "35", "1" }));
            Assert.That(Code(Get("ImportMaterialLib?fileName=none.xls&type=1")), Is.EqualTo("2001"));
            Assert.That(Code(Send("DELETE", "MaterialLib?materialID=" + V(material, "ID"), null)), Is.EqualTo("0000"));
            Assert.That(All(Get("MaterialLib?pageSize=10&pageNum=1&sortField=ID&isDesc=asc&name=" + Q(name) + "&spec=&priceTime=&type=1"), "MaterialDetail"), Is.Empty);
            // Material ID 0 is refused with 5001.
            Assert.That(Code(Send("DELETE", "MaterialLib?materialID=0", null)), Is.EqualTo("5001"));

            int project = Apply(ProjectFlowData.Unique("ZD"));
            // Materials are posted as a list for the project. Reading back with type=1 finds the
            // row with its name and quantity, and deleting it by ID empties the list.
            Assert.That(V(Send("POST", "MeterMaterialDetail", "[{\"ProjectID\":" + project + ",\"Name\":\"" + name + "\",\"Spec\":\"DN25\",\"Unit\":\"个\",\"Num\":4,\"InOut\":1,\"Price\":35,\"Exist\":1}]"), "statusCode"), Is.EqualTo("0000"));
            XElement taken = All(Get("MeterMaterialDetail?projectID=" + project + "&type=1"), "MaterialDetail").Single();
            Assert.That(new[] { V(taken, "Name"), V(taken, "Num") }, Is.EqualTo(new[] { name, "4" }));
            Send("DELETE", "MeterMaterialDetail/" + V(taken, "ID"), null);
            Assert.That(All(Get("MeterMaterialDetail?projectID=" + project + "&type=1"), "MaterialDetail"), Is.Empty);
            // An empty list is refused with 3001.
            Assert.That(V(Send("POST", "MeterMaterialDetail", "[]"), "statusCode"), Is.EqualTo("3001"));
        }

        [Test]
        public void AProjectsFilesAreKeptByTheirKinds()
        {
            int project = Apply(ProjectFlowData.Unique("ZD"));
            // Builds a one-file list for this project. Only the file name and the url, which is
            // derived from it, differ between kinds.
            Func<string, string> file = name => "[{\"ProjectID\":" + project + ",\"FileName\":\"" + name + "\",\"url\":\"files/" + name + "\",\"Uploader\":\"设计员\"}]";
            Assert.That(Code(Send("POST", "CADDrawingInfo", file("总图.dwg"))), Is.EqualTo("0000"));
            Assert.That(Code(Send("POST", "PsDocInfo", file("评审.doc"))), Is.EqualTo("0000"));
            Assert.That(Code(Send("POST", "SGDrawingInfo", file("施工.dwg"))), Is.EqualTo("0000"));
            Assert.That(Code(Send("POST", "JGDrawingInfo", file("竣工.jpg"))), Is.EqualTo("0000"));
            Assert.That(Code(Send("POST", "SettleProtocolAttachment", file("协议.pdf"))), Is.EqualTo("0000"));
            // The general attachment operation takes its kind from DicType, here 合同 under 文件类型,
            // both of which the Dictionary setup made.
            Assert.That(Code(Send("POST", "AttachmentInfo/commcon", file("合同.pdf").Replace("\"Uploader\"", "\"DicType\":\"合同,文件类型\",\"Uploader\""))), Is.EqualTo("0000"));
            Func<string, string> names = op => string.Join(",", All(Get(op + "projectID=" + project), "AttachmentInfo").Select(a => V(a, "FileName")));
            // Each kind is read back by its own operation. AttachmentInfoList returns the
            // construction drawings, so it repeats 施工.dwg.
            Assert.That(new[] { names("CADDrawingInfo?"), names("PsDocInfo?"), names("SGDrawingInfo?"), names("JGDrawingInfo?"), names("SettlementProtocol?"), names("AttachmentInfoList?") },
                Is.EqualTo(new[] { "总图.dwg", "评审.doc", "施工.dwg", "竣工.jpg", "协议.pdf", "施工.dwg" }), "each kind by its own; the drawing import page's are the construction drawings");
            // Reading by type and parent names, with no projectID in the query, finds the contract
            // file posted under that type.
            Assert.That(names("AttachmentInfos?type=" + Q("合同") + "&parent=" + Q("文件类型") + "&"), Is.EqualTo("合同.pdf"));
            // The panel read filters by the dictionary name 竣工图 and returns the file's url as
            // posted.
            XElement panel = All(Get("AttachmentsForPanel?projectID=" + project + "&fileType=" + Q("竣工图")), "AttachmentInfo").Single();
            Assert.That(V(panel, "url"), Is.EqualTo("files/竣工.jpg"));
            // A GET on AttachmentInfo with an ID removes that file, as the empty
            // completion-drawing list right after shows.
            Assert.That(Code(Get("AttachmentInfo?ID=" + V(panel, "ID"))), Is.EqualTo("0000"));
            Assert.That(names("JGDrawingInfo?"), Is.Empty, "deleted");
            Assert.That(Code(Send("POST", "CADDrawingInfo", "[]")), Is.EqualTo("3001"));
            // A type name missing under 文件类型 gives 1019.
            Assert.That(Code(Get("AttachmentInfos?projectID=" + project + "&type=" + Q("无此类") + "&parent=" + Q("文件类型"))), Is.EqualTo("1019"));

            string template = ProjectFlowData.Unique("合同模板");
            // Two rows share the unique template name, but only one has FILETYPE 合同模板. The paged
            // list returns just that one, with a total of 1.
            Execute("INSERT INTO CIV_GCGL_PROJECT_FILE_INFO (FILETYPE, FILENAME, URL, UPLOADER, EXIST) VALUES (N'合同模板', @p0, 'templates/a.doc', N'法务', 1)", template);
            Execute("INSERT INTO CIV_GCGL_PROJECT_FILE_INFO (FILETYPE, FILENAME, URL, UPLOADER, EXIST) VALUES (N'其他', @p0, 'templates/b.doc', N'法务', 1)", template);
            XElement templates = Get("GetAttachmentListPaging?fileName=" + Q(template) + "&uploader=" + Q("法务") + "&pageIndex=1&pageSize=10&sortFields=ID&direction=asc");
            Assert.That(new[] { V(templates, "totalRcdNum"), V(All(templates, "AttachmentInfo").Single(), "url") }, Is.EqualTo(new[] { "1", "templates/a.doc" }));
        }

        [Test]
        public void BillsPaymentsAndTheMeterStoreAreKept()
        {
            string accept = ProjectFlowData.Unique("SL");
            // The bill is tied to a unique accept number. The register date is sent without a time
            // and comes back with midnight.
            string bill = "{\"AcceptNO\":\"" + accept + "\",\"BillNO\":\"FP001\",\"BillDepartment\":\"自来水公司\",\"BillSumValue\":\"1200\",\"RegisterMan\":\"收费员\",\"RegisterTime\":\"2024-04-01\",\"State\":\"未开票\"}";
            Assert.That(Code(Send("POST", "BillInfoManage/AddOrUpdateBillInfo", bill)), Is.EqualTo("0000"));
            // The register-date range from 03-31 to 04-01 takes in the bill's own day. The other
            // filters are left empty.
            XElement bills = Get("BillInfoManage/GetBillInfoListBox?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&acceptNO=" + accept + "&registerMan=&registerTimeFrom=2024-03-31&registerTimeTo=2024-04-01&makeBillTimeFrom=&makeBillTimeTo=&state=");
            XElement one = All(bills, "BillInfo").Single();
            Assert.That(new[] { V(one, "BillNO"), V(one, "RegisterTime") }, Is.EqualTo(new[] { "FP001", "2024-04-01 00:00:00" }));
            // QueryCondition answers plain strings, among them the billing department just posted.
            Assert.That(All(Get("BillInfoManage/QueryCondition"), "string").Select(e => e.Value), Does.Contain("自来水公司"));
            // Putting the bill's ID in as its first property turns the same call into an update of
            // its state.
            Assert.That(Code(Send("POST", "BillInfoManage/AddOrUpdateBillInfo", bill.Replace("{", "{\"ID\":" + V(one, "ID") + ",").Replace("未开票", "已开票"))), Is.EqualTo("0000"));
            Assert.That(Scalar("SELECT STATE FROM CIV_GCGL_METERPRO_BILL WHERE ID = @p0", int.Parse(V(one, "ID"))), Is.EqualTo("已开票"));
            // DeleteBillInfo answers a bare 1.
            Assert.That(Get("BillInfoManage/DeleteBillInfo?billId=" + V(one, "ID")).Value, Is.EqualTo("1"));
            // A bill with no accept number is refused with 3001.
            Assert.That(Code(Send("POST", "BillInfoManage/AddOrUpdateBillInfo", "{\"BillNO\":\"FP002\"}")), Is.EqualTo("3001"), "no accept number");

            string meter = ProjectFlowData.Unique("水表");
            Assert.That(Code(Send("POST", "MeterInfoManage/AddOrUpdateMeterInfo", "{\"MaterialName\":\"" + meter + "\",\"Spec\":\"DN20\",\"Count\":\"50\",\"Price\":\"120\"}")), Is.EqualTo("0000"));
            // The row is read straight from the store table, with spec and count joined as
            // DN20/50.
            Assert.That(Scalar("SELECT SPEC + '/' + COUNT FROM CIV_GCGL_METERPRO_METER_LIB WHERE MATERIALNAME = @p0", meter), Is.EqualTo("DN20/50"));
            // A meter with no material name is refused with 3001.
            Assert.That(Code(Send("POST", "MeterInfoManage/AddOrUpdateMeterInfo", "{\"Spec\":\"DN20\"}")), Is.EqualTo("3001"));

            int project = Apply(ProjectFlowData.Unique("ZD"));
            // This fee row supplies the budget of 1000 and the amount due of 900 that FeeInfo
            // reports.
            Execute("INSERT INTO CIV_GCGL_METERPRO_FEE (PROJECTID, 预算工程款, 应收工程款, EXIST) VALUES (@p0, 1000, 900, 1)", project);
            Assert.That(Code(Send("POST", "PayDetail1", "{\"ProjectID\":" + project + ",\"PayNo\":\"1\",\"XiangMuGongChengKuan\":500,\"IsPay\":1}")), Is.EqualTo("0000"));
            Assert.That(Code(Send("POST", "PayDetail", "[{\"ProjectID\":" + project + ",\"PayNo\":\"2\",\"XiangMuGongChengKuan\":300,\"KanChaSheJiFei\":50,\"IsPay\":0}]")), Is.EqualTo("0000"));
            XElement fee = Get("FeeInfo?projectID=" + project);
            // FeeInfo sums the payments. Paid is 500 from the IsPay 1 row, paying is 300+50=350
            // from the IsPay 0 row, and left is 900-500=400, the amount due less what is paid.
            Assert.That(new[] { V(fee, "predictTotalMoney"), V(fee, "totalMoney"), V(fee, "payedTotalMoney"), V(fee, "payingTotalMoney"), V(fee, "leftTotalMoney") },
                Is.EqualTo(new[] { "1000", "900", "500", "350", "400" }));
            XElement[] paid = All(Xml(Site.Get(Svc + "PayDetail?projectID=" + project)), "MeterPayDetail");
            // Each payment's totalMoney adds up its fee columns, so the second comes to 350.
            Assert.That(paid.Select(d => V(d, "PayNo") + "/" + V(d, "totalMoney")), Is.EqualTo(new[] { "1/500", "2/350" }));
            // A payment is deleted by its ID, passed as pay_Index, and one row remains.
            Assert.That(Code(Send("DELETE", "PayDetail?pay_Index=" + V(paid[1], "ID"), null)), Is.EqualTo("0000"));
            Assert.That(All(Xml(Site.Get(Svc + "PayDetail?projectID=" + project)), "MeterPayDetail"), Has.Length.EqualTo(1));
            // A payment with no project is refused with 3001.
            Assert.That(Code(Send("POST", "PayDetail1", "{\"PayNo\":\"3\"}")), Is.EqualTo("3001"));
        }

        [Test]
        public void AProjectIsCompletedAcceptedAndSettled()
        {
            int project = Apply(ProjectFlowData.Unique("ZD"));
            // The completion flags are sent as 1 and 0 and come back as they were sent, together
            // with the operator's name.
            Assert.That(V(Send("POST", "UpdateProjectBoolInfo", "{\"projectID\":" + project + ",\"customerInfo\":1,\"materialInfo\":1,\"juGongTu\":0,\"operateMan\":\"施工员\"}"), "statusCode"), Is.EqualTo("0000"));
            XElement flags = All(Get("GetProjectBoolInfo?projectID=" + project), "CompletionData").Single();
            Assert.That(new[] { V(flags, "customerInfo"), V(flags, "juGongTu"), V(flags, "operateMan") }, Is.EqualTo(new[] { "1", "0", "施工员" }));

            // This fee row holds the advised payment, duration and builder that the protocol reads
            // back.
            Execute("INSERT INTO CIV_GCGL_METERPRO_FEE (PROJECTID, 建议付施工单位款, 建议工期, 建议施工队, EXIST) VALUES (@p0, 8000, 20, N'二队', 1)", project);
            Assert.That(Code(Send("POST", "SettlementProtocol", "{\"projectID\":" + project + ",\"buider\":\"二队\",\"planWorkDay\":15,\"payRate\":0.8,\"startTime\":\"2024-05-01\",\"dispacthUser\":\"调度员\"}")), Is.EqualTo("0000"));
            XElement protocol = All(Get("SettlementProtocolInfo?projectID=" + project), "SettlementProtocol").Single();
            // planWorkDay is the posted 15, while the advised 20 comes from the fee row. startTime
            // comes back with a midnight time.
            Assert.That(new[] { V(protocol, "buider"), V(protocol, "planWorkDay"), V(protocol, "startTime"), V(protocol, "adviceBuider"), V(protocol, "adviceDataNum") },
                Is.EqualTo(new[] { "二队", "15", "2024-05-01 00:00:00", "二队", "20" }));
            Assert.That(Code(Send("POST", "SettlementProtocol", "{\"projectID\":0}")), Is.EqualTo("3001"));

            // Acceptance, the builder's settlement and the revenue are three separate posts that
            // each answer getMe 1.
            Assert.That(V(Send("POST", "finalAcceptanceInfo", "{\"projectID\":" + project + ",\"yanShouResult\":\"合格\",\"projectYanShouYuan\":\"验收员\"}"), "getMe"), Is.EqualTo("1"));
            Assert.That(V(Send("POST", "constructionTeamSettle", "{\"projectID\":" + project + ",\"realPayMoney\":7600,\"managementFee\":400}"), "getMe"), Is.EqualTo("1"));
            Assert.That(V(Send("POST", "projectRevnueSituation", "{\"projectID\":" + project + ",\"gainCustomerMoney\":9000}"), "getMe"), Is.EqualTo("1"));
            XElement acceptance = Get("getFinalAcceptanceInfo?projectID=" + project);
            // getFinalAcceptanceInfo brings the three together with the builder taken from the
            // settlement protocol.
            Assert.That(new[] { V(acceptance, "yanShouResult"), V(acceptance, "realPayMoney"), V(acceptance, "gainCustomerMoney"), V(acceptance, "buider") },
                Is.EqualTo(new[] { "合格", "7600", "9000", "二队" }));
            Assert.That(V(Send("POST", "financialSettleInfo", "{\"projectID\":" + project + ",\"settlementAmount\":\"7600\",\"operateMan\":\"会计\"}"), "getMe"), Is.EqualTo("1"));
            // The financial settlement read repeats the acceptance result beside the amount and
            // the operator.
            XElement settled = Get("getFinancialSettle?projectID=" + project);
            Assert.That(new[] { V(settled, "settlementAmount"), V(settled, "operateMan"), V(settled, "yanShouResult") }, Is.EqualTo(new[] { "7600", "会计", "合格" }));
            Assert.That(Code(Send("POST", "financialSettleInfo", "{\"projectID\":0}")), Is.EqualTo("3001"));
        }

        [Test]
        public void AProjectsConstructionAndExplorersAreShown()
        {
            int project = Apply(ProjectFlowData.Unique("ZD"));
            Execute("INSERT INTO CIV_GCGL_PROJECT_STATE_INFO (PROJECTID, STATE, REPORTER, REPORTTIME, EXIST) VALUES (@p0, N'开挖', N'施工员', '2024-06-01', 1)", project);
            Execute("INSERT INTO CIV_GCGL_PROJECT_STATE_INFO (PROJECTID, STATE, REPORTER, REPORTTIME, EXIST) VALUES (@p0, N'回填', N'施工员', '2024-06-03', 1)", project);
            Execute("INSERT INTO CIV_GCGL_PROJECT_EVENT_INFO (PROJECTID, TYPE, REPORTER, REPORTTIME) VALUES (@p0, N'漏接', N'监理', '2024-06-02')", project);
            // States come back newest report first: 回填 on 06-03 before 开挖 on 06-01.
            Assert.That(All(Get("Construction/GetConstructionState?projectID=" + project), "ConstructionStateModel").Select(c => V(c, "State")), Is.EqualTo(new[] { "回填", "开挖" }));
            // Supervision events come from their own table, and the element name is used as the
            // service spells it.
            Assert.That(All(Get("Construction/GetConstructionSupervision?projectID=" + project), "ConstuctionSurpvisionModel").Select(c => V(c, "Type")), Is.EqualTo(new[] { "漏接" }));

            EnsureUsers();
            string explorer = ProjectFlowData.Unique("勘查员");
            Execute("INSERT INTO CIV_GCGL_METERPRO_EXPLORE_RESULT (PROJECTID, EXPLORER, EXIST) VALUES (@p0, @p1, 1)", project, explorer);
            // The explorer written to this project's survey result is among the names returned for
            // user A.
            Assert.That(All(Get("QueryExploreMan?UserID=" + UserA), "string").Select(e => e.Value), Does.Contain(explorer));
            // Rows from earlier runs under this 机构ID are cleared, so that the group of type 2
            // named 勘探员 holds only user B.
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 23101; DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 23101");
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (23101, N'勘探员', 2, '2-23101', 1, 1, 0)");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 23101)", UserB);
            // GetExploreMenNames lists exactly B, the only member of that group.
            Assert.That(All(Get("MeterApplyInfo/GetExploreMenNames"), "FlowUser").Select(u => V(u, "UserID")), Is.EqualTo(new[] { UserB.ToString() }));
        }

        /// <summary>
        /// The check flow's ID, passed to CaseFlows.Make on every call to CheckedProject.
        /// </summary>
        private const int Flow = 23102;

        /// <summary>A project applied for whose case is a check flow's (表后检查) launched through the service by user A and at
        /// user B's hands (its step answered); the flow's nodes, in a row: 发起 (A), 表后检查 (B), 财务结算 (A), 户表新装完成 (B), 归档 (A).</summary>
        private static int CheckedProject(string apply, out string step)
        {
            CaseFlows.Make(Flow, "表后检查", new[] { "发起", "表后检查", "财务结算", "户表新装完成", "归档" }, "ABABA");
            // 表后检查 taken by whoever of its handlers accepts it (合放, One_Many): a case handed back to it is accepted there.
            Execute("UPDATE FLOWNODE SET 本节点协办标志 = 4 WHERE 活动ID = @p0", CaseFlows.Activity(Flow, 1));
            int project = Apply(apply);
            // A launches the case with B as the handler, and the launch answers a bare 1.
            Assert.That(Get("MeterCheck/" + UserA + "/LaunchMeterCheckFlow?underTakeMan=" + UserB + "&projectID=" + project).Value, Is.EqualTo("1"));
            // The case number is taken from the flow case table and copied onto the project's main
            // row.
            string caseNo = (string)Scalar("SELECT CaseNO FROM CIV_GCGL_METERPRO_FLOW_CASEINFO WHERE PROJECTID = @p0", project);
            Execute("UPDATE CIV_GCGL_PROJECT_MAIN SET CASENO = @p0 WHERE PROJECTID = @p1", caseNo, project);
            // step is the ID0 of the case's open row at B. The WorkFlow operations below take it
            // as stepID.
            step = Convert.ToString(Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
            return project;
        }

        private static XElement[] Box(string operation, string apply)
        {
            XElement box = Get(operation.Replace("{apply}", apply));
            // Fails the test with the service's errMsg unless the box answers 0000, then returns
            // the box's case rows.
            Assert.That(Code(box), Is.EqualTo("0000"), V(box, "errMsg"));
            return All(box, "MeterProjectCaseInfo");
        }

        /// <summary>
        /// The doing-box template, where {apply} is filled in per call. One test switches
        /// queryActiveOnly to true and adds a step name.
        /// </summary>
        private const string Doing = "DoingProjectCaseInfo?applyNo={apply}&acceptNo=&activeName=&pageSize=10&pageIndex=1&sortFields=&direction=&ProjectName=&distractCenter=&queryActiveOnly=false";

        private static string CaseOperation(string operation, string caseInfo)
        {
            // Returns the answer's text: empty on success, otherwise the service's message, such
            // as 数据请求错误 for a bad step or user.
            return Xml(Site.Post(Svc + "WorkFlow/" + operation, caseInfo)).Value;
        }

        [Test]
        public void AProjectsCaseIsBoxedDepositedAndHandedOnThroughItsFlow()
        {
            EnsureUsers();
            string apply = ProjectFlowData.Unique("ZD");
            string step;
            int project = CheckedProject(apply, out step);
            // An empty underTakeMan makes the launch answer -1.
            Assert.That(Get("MeterCheck/" + UserA + "/LaunchMeterCheckFlow?underTakeMan=&projectID=" + project).Value, Is.EqualTo("-1"), "no one to hand it to");

            // After the launch the case sits in B's doing box at 表后检查, with the recorded step and
            // the default customer name. It is not in A's box.
            XElement doing = Box("MeterProject/" + UserB + "/" + Doing, apply).Single();
            Assert.That(new[] { V(doing, "ActiveName"), V(doing, "StepID"), V(doing, "CustomerName") }, Is.EqualTo(new[] { "表后检查", step, "绿城物业" }));
            Assert.That(Box("MeterProject/" + UserA + "/" + Doing, apply), Is.Empty);
            // A's done box holds A's own step, 发起.
            Assert.That(V(Box("MeterProject/" + UserA + "/DoneProjectCaseInfo?applyNo={apply}&acceptNo=&activeName=&pageSize=10&pageIndex=1&sortFields=&direction=&ProjectName=&queryActiveOnly=false", apply).Single(), "ActiveName"),
                Is.EqualTo("发起"), "A's step done");
            // At least one, because B may hold cases from other tests.
            Assert.That(int.Parse(Get("MeterProject/" + UserB + "/GetDoingProjectCaseNum").Value), Is.GreaterThanOrEqualTo(1));
            // A non-numeric user ID in the path is refused with 3001.
            Assert.That(Code(Get("MeterProject/x/" + Doing.Replace("{apply}", apply))), Is.EqualTo("3001"));
            string history = "DoneProjectCaseInfo/" + UserA + "/HistoryBox?pageSize=10&pageIndex=1&sortFields=&direction=&proApplyNo={apply}&proAcceptNo=&ProjectName=&activeName=&activeFrom=&activeTo=&queryActiveOnly=false" +
                "&proState=&proCustom=&applyDateFrom=&applyDateTo=&settleDateFrom=&settleDateTo=&depositDateFrom=&depositDateTo=&contractNo=&distractCenter=&station=&exploreMan=&meterProperty=&meterPrjType=&depositMan=&builder=";
            // A's history box shows the case at its current step, 表后检查.
            Assert.That(V(Box(history, apply).Single(), "ActiveName"), Is.EqualTo("表后检查"));

            // The handover tree for direction 1 from B's step offers the next activity with A, in
            // the activityID/userID form that undertakeman takes below.
            Assert.That(Site.Post(Svc + "WorkFlow/GetHandoverTree", "{\"stepID\":" + step + ",\"direction\":1}"), Does.Contain(CaseFlows.Activity(Flow, 2) + "/" + UserA));

            string deposit = "DoneProjectCaseInfo/" + UserB + "/DepositBox?pageSize=10&pageIndex=1&sortFields=&direction=&proApplyNo={apply}&proAcceptNo=&ProjectName=&activeName=";
            // Depositing with an opinion puts the case in B's deposit box, and undepositing takes
            // it out again.
            Assert.That(CaseOperation("CaseDeposit", "{\"stepID\":" + step + ",\"userID\":\"" + UserB + "\",\"opinion\":\"等材料\"}"), Is.Empty);
            Assert.That(V(Box(deposit, apply).Single(), "DepoistOpinion"), Is.EqualTo("等材料"));
            Assert.That(Xml(Site.Get(Svc + "MeterProject/" + UserB + "/DepositManList")).Value, Does.Contain("测试乙"));
            Assert.That(CaseOperation("CaseUnDeposit", "{\"stepID\":" + step + "}"), Is.Empty);
            Assert.That(Box(deposit, apply), Is.Empty);
            // A non-numeric userID gives 数据请求错误.
            Assert.That(CaseOperation("CaseDeposit", "{\"stepID\":" + step + ",\"userID\":\"x\"}"), Is.EqualTo("数据请求错误"));
            Assert.That(Box("DoneProjectCaseInfo/" + UserB + "/CanceledBox?pageSize=10&pageIndex=1&sortFields=&direction=&proApplyNo={apply}&proAcceptNo=&ProjectName=&activeName=", apply), Is.Empty);
            Assert.That(Code(Get("DoneProjectCaseInfo/x/CanceledBox?pageSize=10&pageIndex=1&sortFields=&direction=&proApplyNo=&proAcceptNo=&ProjectName=&activeName=")), Is.EqualTo("3001"));

            // Hands the case on from a given step to the next activity with A as handler. It is
            // used once from the first step and again after the hand-back.
            Func<string, string> toA = at => CaseOperation("CaseHandOver", "{\"stepID\":" + at + ",\"undertakeman\":\"" + CaseFlows.Activity(Flow, 2) + "/" + UserA + "\",\"direction\":1,\"opinion\":\"可结算\"}");
            Assert.That(toA(step), Is.Empty);
            // The hand-over opens a new step for A. The case also shows when the box is filtered
            // to 财务结算 with queryActiveOnly=true.
            string atA = V(Box("MeterProject/" + UserA + "/" + Doing, apply).Single(), "StepID");
            Assert.That(Box("MeterProject/" + UserA + "/" + Doing.Replace("activeName=", "activeName=" + Q("财务结算")).Replace("queryActiveOnly=false", "queryActiveOnly=true"), apply), Has.Length.EqualTo(1));
            // The opinion A writes on the step before handing it back (the workflow hands it back with the step's own).
            Execute("UPDATE LANDFLOWGLOB SET 承办意见 = N'再查' WHERE ID0 = @p0", int.Parse(atA));
            // Handing back returns the case to B under a new step, so it leaves A's box and B's
            // step ID is read afresh.
            Assert.That(CaseOperation("CaseHandBack", "{\"stepID\":" + atA + ",\"opinion\":\"再查\"}"), Is.Empty);
            Assert.That(Box("MeterProject/" + UserA + "/" + Doing, apply), Is.Empty);
            string again = V(Box("MeterProject/" + UserB + "/" + Doing, apply).Single(), "StepID");
            Assert.That(toA(again), Is.Empty);
            // Drawing back from B's step after handing it on brings the case back to 表后检查 with B.
            Assert.That(CaseOperation("CaseDrawBack", "{\"stepID\":" + again + "}"), Is.Empty, "B draws the case back");
            Assert.That(Box("MeterProject/" + UserA + "/" + Doing, apply), Is.Empty);
            Assert.That(V(Box("MeterProject/" + UserB + "/" + Doing, apply).Single(), "ActiveName"), Is.EqualTo("表后检查"));
            // Step 0 gives 数据请求错误.
            Assert.That(CaseOperation("CaseHandOver", "{\"stepID\":0}"), Is.EqualTo("数据请求错误"));
            // Finish takes B's current step ID, read fresh because every move makes a new step.
            // The case then leaves the box.
            Assert.That(CaseOperation("CaseFinish", "{\"stepID\":" + V(Box("MeterProject/" + UserB + "/" + Doing, apply).Single(), "StepID") + "}"), Is.Empty);
            Assert.That(Box("MeterProject/" + UserB + "/" + Doing, apply), Is.Empty, "filed");
            Assert.That(CaseOperation("CaseFinish", "{\"stepID\":0}"), Is.EqualTo("数据请求错误"));
        }

        [Test]
        public void TheProjectsAtFinancialSettlementAreSettledTogetherAndDrawnBack()
        {
            EnsureUsers();
            string apply = ProjectFlowData.Unique("ZD");
            string step;
            int project = CheckedProject(apply, out step);
            // Hands B's step on to A at 财务结算, without an opinion.
            Assert.That(CaseOperation("CaseHandOver", "{\"stepID\":" + step + ",\"undertakeman\":\"" + CaseFlows.Activity(Flow, 2) + "/" + UserA + "\",\"direction\":1}"), Is.Empty);
            // The amount is stored as the text '7600' and is what the settlement box shows as
            // FinancialMoney.
            Execute("INSERT INTO CIV_GCGL_METERPRO_FINANCIAL (PROJECTID, 结算金额, EXIST) VALUES (@p0, '7600', 1)", project);

            XElement box = Get("MeterProject/" + UserA + "/GetFinancialSettleInfo?pageSize=10&pageIndex=1&sortFields=ID0&applyNO=" + apply + "&acceptNO=&projectName=");
            XElement atSettlement = All(box, "FinancialInfo").Single();
            Assert.That(new[] { V(atSettlement, "ActiveName"), V(atSettlement, "FinancialMoney") }, Is.EqualTo(new[] { "财务结算", "7600" }));
            // A non-numeric user is refused here with 1004, where the other boxes answer 3001.
            Assert.That(Code(Get("MeterProject/x/GetFinancialSettleInfo?pageSize=10&pageIndex=1&sortFields=ID0&applyNO=&acceptNO=&projectName=")), Is.EqualTo("1004"));
            // A project name containing braces finds nothing and is not an error.
            Assert.That(All(Get("MeterProject/" + UserA + "/GetFinancialSettleInfo?pageSize=10&pageIndex=1&sortFields=ID0&applyNO=" + apply + "&acceptNO=&projectName=" + Uri.EscapeDataString("{户表}")), "FinancialInfo"), Is.Empty, "a name with braces");

            // One entry per case: its step, its project, the settling user and the next activity
            // with B as handler.
            string settle = "[{\"stepID\":" + V(atSettlement, "StepID") + ",\"projectID\":\"" + project + "\",\"userID\":\"" + UserA + "\",\"userTrueName\":\"测试甲\"," +
                "\"undertakeman\":\"" + CaseFlows.Activity(Flow, 3) + "/" + UserB + "\",\"direction\":1}]";
            // CaseFinishMany settles the listed cases together and writes one settlement code, JS
            // followed by nine digits, onto each financial row.
            Assert.That(CaseOperation("CaseFinishMany", settle), Is.Empty);
            string code = (string)Scalar("SELECT 结算单编号 FROM CIV_GCGL_METERPRO_FINANCIAL WHERE PROJECTID = @p0", project);
            Assert.That(code, Does.Match("^JS\\d{9}$"));
            // The settlement list sums its projects' amounts, here a single 7600.
            // GetJieSuanProjects lists those projects by code.
            XElement list = All(Get("MeterProject/" + UserA + "/GetJieSuanDanList?pageSize=10&pageIndex=1&sortFields=FinancialNO&applyNo=" + apply + "&acceptNo=&projectName=&settleCode="), "FinancialSettle").Single();
            Assert.That(new[] { V(list, "settlementCode"), V(list, "operateMan"), V(list, "sumFee") }, Is.EqualTo(new[] { code, "测试甲", "7600" }));
            Assert.That(All(Get("GetJieSuanProjects?settleCode=" + code), "FinancialInfo").Select(f => V(f, "ApplyNO") + "/" + V(f, "FinancialMoney")), Is.EqualTo(new[] { apply + "/7600" }));
            // After settlement the case has moved on to B at 户表新装完成.
            Assert.That(V(Box("MeterProject/" + UserB + "/" + Doing, apply).Single(), "ActiveName"), Is.EqualTo("户表新装完成"));
            // An empty list is refused with 结算数据为空.
            Assert.That(CaseOperation("CaseFinishMany", "[]"), Is.EqualTo("结算数据为空"));

            // Drawing back by code returns the case to 财务结算 with A, clears the code from the
            // financial row and removes its list rows.
            Assert.That(Xml(Site.Get(Svc + "MeterProject/" + UserA + "/BatchDrawbackProject?balanceNumber=" + code)).Value, Is.EqualTo("1"));
            Assert.That(V(Box("MeterProject/" + UserA + "/" + Doing, apply).Single(), "ActiveName"), Is.EqualTo("财务结算"), "drawn back to settlement");
            Assert.That(Scalar("SELECT 结算单编号 FROM CIV_GCGL_METERPRO_FINANCIAL WHERE PROJECTID = @p0", project), Is.Empty);
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_GCGL_METERPRO_FINANCIAL_LIST WHERE FinancialNO = @p0", code), Is.EqualTo(0));
            // A second draw-back with the same code answers 0.
            Assert.That(Xml(Site.Get(Svc + "MeterProject/" + UserA + "/BatchDrawbackProject?balanceNumber=" + code)).Value, Is.EqualTo("0"), "no such settlement now");

            // Cancelling A's step ends the case, so it leaves A's doing box.
            Assert.That(CaseOperation("CaseCancel", "{\"stepID\":" + V(Box("MeterProject/" + UserA + "/" + Doing, apply).Single(), "StepID") + "}"), Is.Empty);
            Assert.That(Box("MeterProject/" + UserA + "/" + Doing, apply), Is.Empty, "the case ended");
        }

        [Test]
        public void AProjectsMetersAreHookedUpThroughTheHookFlow()
        {
            EnsureUsers();
            const int HookFlow = 23103;
            // A three-step hook flow with its own ID: A dispatches, B hooks up, and A finishes.
            CaseFlows.Make(HookFlow, "桂林户表水表挂接", new[] { "派单", "水表挂接", "完成" }, "ABA");
            string apply = ProjectFlowData.Unique("ZD");
            int project = Apply(apply);
            // Two customers with bores DN20 and DN25. The bore statistics later count one of each.
            Send("POST", "CustomerInfos?projectID=" + project, "[{\"S_HM\":\"赵一\",\"Bore\":\"DN20\"},{\"S_HM\":\"赵二\",\"Bore\":\"DN25\"}]");
            // The project at construction (施工) of its case, in A's hands.
            string caseNo = "ZDC-" + apply;
            Execute("UPDATE CIV_GCGL_PROJECT_MAIN SET CASENO = @p0 WHERE PROJECTID = @p1", caseNo, project);
            // A doing row written by hand puts the case at 施工 with A. Its ID0 is 23100000 plus the
            // project ID, so project 57 gives 23100057 and each project gets its own row.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 案件名称, 流程ID, 流程名称, 活动ID, 活动名称, 承办人ID, 承办时间) VALUES (@p0, @p1, @p1, 23104, N'户表新装', 2310401, N'施工', @p2, GETDATE())",
                23100000 + project, caseNo, UserA);
            string waiting = "MeterHook/" + UserA + "/GetMeterHookProjectList?projectName=&applyNumber=" + apply + "&acceptNumber=&pageIndex=1&pageSize=10&sortFields=&direction=";
            // The waiting list shows the project at 施工 in A's hands.
            Assert.That(All(Get(waiting), "MeterHookCaseInfo").Select(h => V(h, "ActiveName")), Is.EqualTo(new[] { "施工" }));

            // Launching the hook flow hands it to B with the opinion. The project then leaves A's
            // waiting list.
            Assert.That(Get("MeterHook/" + UserA + "/LaunchMeterHookFlow?underTakeMan=" + UserB + "&projectID=" + project + "&opinion=" + Q("请挂表")).Value, Is.EqualTo("1"));
            Assert.That(All(Get(waiting), "MeterHookCaseInfo"), Is.Empty, "its hook-up is open");
            XElement hooking = All(Get("MeterHook/" + UserB + "/GetDoingMeterHookCaseInfo?projectName=&applyNumber=" + apply + "&acceptNumber=&pageSize=10&pageIndex=1&sortFields=&direction="), "MeterHookCaseInfo").Single();
            Assert.That(V(hooking, "ActiveName"), Is.EqualTo("水表挂接"));
            XElement info = All(Get("MeterHook/GetMeterHookProjectInfo?projectID=" + project), "MeterHookProjectInfo").Single();
            // The hook record names B by true name, is not finished (0) and points at B's open
            // step.
            Assert.That(new[] { V(info, "MeterHookPerson"), V(info, "FinishFlag"), V(info, "StepID") }, Is.EqualTo(new[] { "测试乙", "0", V(hooking, "StepID") }));
            // Project 0 makes the launch answer -1.
            Assert.That(Get("MeterHook/" + UserA + "/LaunchMeterHookFlow?underTakeMan=" + UserB + "&projectID=0&opinion=").Value, Is.EqualTo("-1"));

            // What the mobile client reports of the first customer's meter and of the check.
            int first = Convert.ToInt32(Scalar("SELECT MIN(ID) FROM CIV_GCGL_METERPRO_CUSTOMER_INFO WHERE PROJECTID = @p0", project));
            // Marks the first customer's meter as hooked. The count and the names read next come
            // from this row and from the check row.
            Execute("UPDATE CIV_GCGL_METERPRO_CUSTOMER_WATERINFO SET BarCode = 'B-1', SteelSeal = 'S-1', MeterReading = 3, HookMan = N'装表员', HookTime = GETDATE() WHERE UserID = @p0", first);
            Execute("INSERT INTO CIV_GCGL_METERPRO_PARTCHECKINFO (PROJECTID, USERID, CHECKMAN) VALUES (@p0, @p1, N'验表员')", project, first);
            // Only the first customer is hooked, so the count is 1.
            Assert.That(Get("GetCustomerHookNum?projectID=" + project).Value, Is.EqualTo("1"));
            Assert.That(All(Get("MeterHook/GetMeterHookMenNames/" + project), "string").Select(e => e.Value), Is.EqualTo(new[] { "装表员" }));
            Assert.That(All(Get("MeterHook/GetPartFinishMenNames/" + project), "string").Select(e => e.Value), Is.EqualTo(new[] { "验表员" }));
            Assert.That(All(Get("MeterHook/GetMeterCustomerStatInfo?projectID=" + project), "MeterCustomerStat").Select(c => V(c, "Bore") + ":" + V(c, "Count")), Is.EqualTo(new[] { "DN20:1", "DN25:1" }));
            // Customers come in ID order, and the second one, not hooked, has an empty bar code.
            Assert.That(All(Get("CustomerDetailInfo?projectID=" + project), "CustomerInfo").Select(c => V(c, "BarCode")), Is.EqualTo(new[] { "B-1", "" }));
            // isHook=1 with caseNo=ALL lists only the hooked customer.
            XElement hooked = Get("CustomerDetailInfoWithPaging?projectID=" + project + "&isHook=1&caseNo=ALL&pageIndex=1&pageSize=10&sortFields=ID&direction=asc");
            Assert.That(All(hooked, "CustomerInfo").Select(c => V(c, "S_HM")), Is.EqualTo(new[] { "赵一" }));
            Assert.That(Code(Get("CustomerDetailInfo?projectID=0")), Is.EqualTo("3001"));
            Assert.That(V(Get("ExportMeterHookInfo?projectID=" + project), "getMe"), Does.EndWith(".xlsx"));

            Execute("INSERT INTO MobileDigRecord (BarCode, SteelSeal, MeterReading, MeterProperty) VALUES (@p0, 'S-9', 5, 'J1')", "OLD-" + apply);
            // The update passes the old bar code, seal and reading of the record put in, with its
            // join ID J1. The record is then found under the new bar code with the new seal.
            Assert.That(Get("MeterHook/UpdateMeterHookBarCode?barCode=NEW-" + apply + "&steelSeal=S-10&meterReading=6&hookMan=" + Q("装表员") + "&joinID=J1&oldBarCode=OLD-" + apply + "&oldSteelSeal=S-9&oldMeterReading=5").Value, Is.EqualTo("1"));
            Assert.That(Scalar("SELECT SteelSeal FROM MobileDigRecord WHERE BarCode = @p0", "NEW-" + apply), Is.EqualTo("S-10"));
            // All-empty values answer -1.
            Assert.That(Get("MeterHook/UpdateMeterHookBarCode?barCode=&steelSeal=&meterReading=0&hookMan=&joinID=&oldBarCode=&oldSteelSeal=&oldMeterReading=0").Value, Is.EqualTo("-1"));

            // Updating the book, confirming the water information and recording who received the
            // construction each write the main row. The one query reads the confirmer and the
            // receiver, and needs a book update time to be set.
            Assert.That(Get("MeterHook/UpdateBook?projectID=" + project).Value, Is.EqualTo("1"));
            Assert.That(Get("MeterHook/ConfirmWaterInfo?projectID=" + project + "&userName=" + Q("抄表员")).Value, Is.EqualTo("1"));
            Assert.That(Code(Get("MeterHook/UpdateContructInfo?projectID=" + project + "&contructReceiveMan=" + Q("施工负责人"))), Is.EqualTo("0000"));
            Assert.That(Scalar("SELECT WATERCONFIRMMAN + '/' + CONTRUCTRECEIVEMAN FROM CIV_GCGL_PROJECT_MAIN WHERE PROJECTID = @p0 AND BOOKUPDATETIME IS NOT NULL", project), Is.EqualTo("抄表员/施工负责人"));
            Assert.That(Code(Get("MeterHook/UpdateContructInfo?projectID=0&contructReceiveMan=x")), Is.EqualTo("3001"));
        }

        [Test]
        public void TheTestApplicationOfTheBillingSystemIsAccepted()
        {
            // The billing system's test application is sent as a GET with no body, and its answer
            // is not checked.
            Send("GET", "MeterApplyInfo/MeterProjectTest", null);
            // The count is exact, so the application must exist just once after the call, however
            // many runs came before.
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_GCGL_PROJECT_MAIN WHERE APPLYNO = '10000'"), Is.EqualTo(1), "244's acceptance of application 10000, once");
        }
    }
}
