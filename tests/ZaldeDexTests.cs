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
    /// (its own dictionary nodes 23101-23109, user 23101 and flow 23102).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ZaldeDexTests
    {
        private const string Svc = "/Services/ZaldeDex/REST/MeterProjectREST.svc/";

        private static XElement Get(string operation)
        {
            return Xml(Site.Get(Svc + operation));
        }

        private static XElement Send(string method, string operation, string body)
        {
            using (var response = Site.Send(method, Svc + operation, body))
                return Xml(Site.Read(response));
        }

        private static string Code(XElement answer)
        {
            return V(answer, "statusCode");
        }

        /// <summary>A project applied for through the service, its ID.</summary>
        private static int Apply(string apply, string customer = "绿城物业")
        {
            XElement done = Send("POST", "MeterApplyInfo/MeterProjectApply", "{\"ApplyNo\":\"" + apply + "\",\"CustomerName\":\"" + customer + "\",\"Address\":\"湖滨路8号\",\"ST\":\"1\",\"ApplyTime\":\"2024-03-01\"}");
            Assert.That(V(done, "errMsg"), Is.Empty);
            return Convert.ToInt32(Scalar("SELECT PROJECTID FROM CIV_GCGL_PROJECT_MAIN WHERE APPLYNO = @p0", apply));
        }

        /// <summary>The project's survey: a residential project (the dictionary's 居民新装, 03).</summary>
        private static void Survey(int project)
        {
            Assert.That(Code(Send("POST", "MeterExploreInfo", "{\"ProjectID\":" + project + ",\"ProjectTypeID\":\"03\",\"Explorer\":\"勘查员甲\",\"ProjectName\":\"绿城湖滨苑\"}")), Is.EqualTo("0000"));
        }

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>A workbook of the rows (the first its headers) where the project's imports read it: the program's
        /// BufFile/OutFiles/UpLoadFiles/HBGC/&lt;folder&gt;.</summary>
        private static string Workbook(string folder, params string[][] rows)
        {
            string dir = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles", "HBGC", folder);
            Directory.CreateDirectory(dir);
            string name = Guid.NewGuid().ToString("N") + ".xls";
            var book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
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
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 23101 AND 23109");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (23101, N'户表工程性质', '', '-1', 1)");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (23102, N'居民新装', '03', '23101', 1)");
        }

        [Test]
        public void AnApplicationIsSurveyedIntoAnAcceptNumberWithItsMeters()
        {
            string apply = ProjectFlowData.Unique("ZD");
            int project = Apply(apply);
            Assert.That(V(Send("POST", "MeterApplyInfo/MeterProjectApply", "{\"ApplyNo\":\"" + apply + "\",\"CustomerName\":\"又一家\"}"), "errMsg"), Is.EqualTo("EX53001:申请号已存在"));

            XElement accept = Get("MeterExploreInfo/GetAcceptNO/03?projectID=" + project);
            Assert.That(V(accept, "getMe"), Is.EqualTo("03" + project.ToString("000000")));
            Assert.That(V(Get("MeterExploreInfo/GetAcceptNO/9?projectID=" + project), "errMsg"), Is.EqualTo("EX35002:不合法的工程性质"));

            string survey = "{\"ProjectID\":" + project + ",\"ApplyNO\":\"" + apply + "\",\"AcceptNO\":\"" + V(accept, "getMe") + "\",\"ProjectTypeID\":\"03\",\"ExploreInfo\":\"六层住宅\"," +
                "\"Explorer\":\"勘查员甲\",\"ExplorerID\":7,\"ExplorerTime\":\"2024-03-02\",\"R_Address\":\"湖滨路8号东\",\"ProjectName\":\"绿城湖滨苑\"}";
            Assert.That(Code(Send("POST", "MeterExploreInfo", survey)), Is.EqualTo("0000"));
            XElement info = All(Get("MeterExploreInfo/" + project), "MeterExploreInfo").Single();
            Assert.That(new[] { V(info, "Explorer"), V(info, "AcceptNO"), V(info, "ProjectName"), V(info, "CustomerName") },
                Is.EqualTo(new[] { "勘查员甲", "03" + project.ToString("000000"), "绿城湖滨苑", "绿城湖滨苑" }), "the accept number and the customer's name written back");
            Assert.That(Code(Send("PUT", "MeterExploreInfo/" + project, survey.Replace("\"03\"", "\"08\""))), Is.EqualTo("5002"), "a project type the dictionary does not hold");

            Assert.That(Code(Send("POST", "MeterExploreDetail/" + project, "[{\"MeterType\":\"机械表\",\"MeterBore\":\"DN20\",\"MeterNum\":12},{\"MeterType\":\"远传表\",\"MeterBore\":\"DN50\",\"MeterNum\":2}]")), Is.EqualTo("0000"));
            XElement[] meters = All(Get("MeterExploreDetail/" + project), "MeterExploreDetail");
            Assert.That(meters.Select(m => V(m, "MeterBore")), Is.EqualTo(new[] { "DN20", "DN50" }));
            Assert.That(V(All(Get("MeterExploreInfo/" + project), "MeterExploreInfo").Single(), "Total"), Is.EqualTo("14"));
            Assert.That(Code(Send("DELETE", "MeterExploreDetailByID/" + V(meters[1], "ID"), null)), Is.EqualTo("0000"));
            Assert.That(All(Get("MeterExploreDetail/" + project), "MeterExploreDetail").Select(m => V(m, "MeterBore")), Is.EqualTo(new[] { "DN20" }));

            Assert.That(Code(Send("DELETE", "MeterExploreInfo/" + project, null)), Is.EqualTo("0000"));
            Assert.That(V(All(Get("MeterExploreInfo/" + project), "MeterExploreInfo").Single(), "Explorer"), Is.Empty, "the survey removed, the application stays");
        }

        [Test]
        public void AProjectsCustomersAreKeptImportedAndExportedWithTheirFees()
        {
            int project = Apply(ProjectFlowData.Unique("ZD"));
            Survey(project);
            string customers = "[{\"S_HM\":\"王一\",\"ApplyAddr\":\"1栋101\",\"Bore\":\"DN20\"},{\"S_HM\":\"王二\",\"ApplyAddr\":\"1栋102\",\"Bore\":\"DN20\"}]";
            Assert.That(Code(Send("POST", "CustomerInfos?projectID=" + project, customers)), Is.EqualTo("0000"));
            XElement[] kept = All(Get("CustomerInfo?projectID=" + project), "CustomerInfo");
            Assert.That(kept.Select(c => V(c, "S_HM")), Is.EqualTo(new[] { "王一", "王二" }));
            Assert.That(Code(Get("CustomerInfo?projectID=0")), Is.EqualTo("3001"));
            XElement page = Get("CustomerInfoPage?mark=0&projectID=" + project + "&pageSize=1&pageIndex=2&sortFields=ID&direction=asc");
            Assert.That(new[] { V(page, "totalRcdNum"), V(All(page, "CustomerInfo").Single(), "S_HM") }, Is.EqualTo(new[] { "2", "王二" }));
            Assert.That(Code(Get("CustomerInfoPage?mark=0&projectID=" + project + "&pageSize=&pageIndex=1&sortFields=ID&direction=asc")), Is.EqualTo("EX3001"));

            string first = V(kept[0], "ID"), second = V(kept[1], "ID");
            Send("POST", "CustomerInfoPage", "{\"ID\":" + first + ",\"ProjectID\":" + project + ",\"S_HM\":\"王一一\",\"ApplyAddr\":\"1栋101\"}");
            Send("POST", "CustomerInfoDel", "{\"ID\":" + second + ",\"ProjectID\":" + project + "}");
            Assert.That(All(Get("CustomerInfo?projectID=" + project), "CustomerInfo").Select(c => V(c, "S_HM")), Is.EqualTo(new[] { "王一一" }));
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_GCGL_METERPRO_FEE_DETAIL WHERE PROJECTID = @p0", project), Is.EqualTo(1), "the deleted customer's fee row with it");

            Send("POST", "ProjectFeeDetail/" + first, "[{\"ID\":" + first + ",\"ProjectID\":" + project + ",\"LouCheng\":\"1\",\"GongChengKuan\":800,\"KanChaSheJiFei\":100,\"HeJi\":900}]");
            XElement fee = All(Get("ProjectFeeDetail?projectID=" + project), "ProjectFeeDetail").Single();
            Assert.That(new[] { V(fee, "HuMing"), V(fee, "GongChengKuan"), V(fee, "HeJi") }, Is.EqualTo(new[] { "王一一", "800", "900" }));
            Assert.That(V(fee, "ProjectTypeID"), Is.EqualTo("居民新装"), "the survey's project type by its name");
            Assert.That(Code(Get("ProjectFeeDetailPage?projectID=" + project + "&pageSize=0&pageIndex=1&sortFields=ID&direction=asc")), Is.EqualTo("EX3001"));

            Assert.That(Code(Send("POST", "ProjectFee", "{\"ProjectID\":" + project + ",\"YuSuanRen\":\"预算员\",\"YuSuanRiQi\":\"2024-03-05\",\"ShuiSunDanJia\":2}")), Is.EqualTo("0000"));
            Assert.That(V(All(Get("ProjectFee?projectID=" + project), "ProjectFee").Single(), "YuSuanRen"), Is.EqualTo("预算员"));
            Assert.That(Code(Send("PUT", "ProjectFee/0", "{\"ProjectID\":0}")), Is.EqualTo("5001"));

            string exported = V(Get("ExportCustomerInfo?mark=0&projectID=" + project), "getMe");
            Assert.That(exported, Does.EndWith("/水表信息.xlsx"));
            string workbook = Workbook("CUSTOMERIMPORT", new[] { "客户名称", "客户地址" }, new[] { "李三", "2栋201" });
            Assert.That(Code(Get("ImportCustomerInfos?fileName=" + workbook + "&projectID=" + project + "&userTrueName=" + Q("录入员"))), Is.EqualTo("0000"));
            Assert.That(All(Get("CustomerInfo?projectID=" + project), "CustomerInfo").Select(c => V(c, "S_HM") + "/" + V(c, "OPERATOR")), Is.EqualTo(new[] { "李三/录入员" }),
                "the workbook's customers in place of those it does not hold");
            Assert.That(Code(Get("ImportCustomerInfos?fileName=none.xls&projectID=" + project + "&userTrueName=x")), Is.EqualTo("2001"));
        }
    }
}
