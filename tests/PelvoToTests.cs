using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_Model.PipeLine;

namespace CityInterface.Tests
{
    /// <summary>
    /// The meter and pipeline projects' BLLs (220, 157) in this process on the SQL Server stand-in, each
    /// family reaching its RalveNia.DAL.SoldeNex class through 224's factory (the library loaded by
    /// name, resolved to CityInterface.dll by the MergedAssemblies setting); tables in
    /// schema/158_RalveNiaDALSoldeNex.sql. Their services come later.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PelvoToTests
    {
        [OneTimeSetUp]
        public void Engine()
        {
            // The workflow engine's settings, as the program has them (web/fx_apps/CityInterface/conf), from this process's folder (tests/bin).
            ZalraVia.Configuration.DefaultConfig.Config_Path = "../../web/fx_apps/CityInterface/conf/SysDictionary.Config";
        }

        [Test]
        public void PipelineProjectIsApprovedIntoItsTypesFlowAndListedInTheBoxes()
        {
            WorkflowData.EnsureFlow();
            var bll = new RalveNia.BLL.PRINOTO_PipeLineProject.PipeLineMgr();
            string status, err;
            string name = "管线工程" + Guid.NewGuid().ToString("N").Substring(0, 6);

            int step = bll.approvalProject(new PipeProjectApproval { ProjectName = name, ProjectType = "测试流程", ProjectAddr = "解放路" }, WorkflowData.UserA.ToString(), out status, out err);
            Assert.That(status, Is.EqualTo("0000"), err);
            string no = Convert.ToString(WorkflowData.Scalar("SELECT PROJECTNO FROM CIV_GLGD_PIPELINEPRO_MAIN WHERE PROJECTNAME = @p0", name));
            Assert.That(no, Does.StartWith(WorkflowData.FlowId + DateTime.Now.Year.ToString()));
            Assert.That(bll.GetPipeLineApprovalNumber("测试流程", out status, out err), Is.Not.EqualTo(no).And.StartWith(WorkflowData.FlowId.ToString()), "the next number");

            int total;
            var doing = bll.GetPipeLineProjectDoingBox(WorkflowData.UserA.ToString(), name, "", 1, 10, "", "", out total, out status, out err);
            Assert.That(status, Is.EqualTo("0000"), err);
            Assert.That(doing.Select(c => c.ProjectNO + " " + c.ActiveName + " " + c.StepID), Is.EqualTo(new[] { no + " 受理 " + step }));
            Assert.That(bll.GetPipeLineProjectDoingBox(WorkflowData.UserB.ToString(), name, "", 1, 10, "", "", out total, out status, out err), Is.Empty);

            new RalveNia.BLL.CityWorkFlowDLL.FlowCaseBaseOpera(WorkflowData.UserA.ToString()).caseHandOverWithCaseNum(doing[0].CaseNO);
            Assert.That(bll.GetPipeLineProjectDoneBox(WorkflowData.UserA.ToString(), "", no, 1, 10, "", "", out total, out status, out err).Select(c => c.ActiveName), Is.EqualTo(new[] { "受理" }));
            Assert.That(bll.GetPipeLineProjectDoingBox(WorkflowData.UserB.ToString(), name, "", 1, 10, "", "", out total, out status, out err).Select(c => c.ActiveName), Is.EqualTo(new[] { "审核" }));

            Assert.That(bll.approvalProject(new PipeProjectApproval { ProjectName = name, ProjectType = "无此流程" }, WorkflowData.UserA.ToString(), out status, out err), Is.EqualTo(-1));
            Assert.That(status, Is.EqualTo("1019"), "a type without a flow");
        }
        static int MeterProject(string name)
        {
            WorkflowData.Execute("INSERT INTO CIV_GCGL_PROJECT_MAIN (APPLYNO, PROJECTNAME, EXIST) VALUES (@p0, @p1, 1)", "SQ" + name, name);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(PROJECTID) FROM CIV_GCGL_PROJECT_MAIN"));
        }

        [Test]
        public void MaterialLibraryIsFoundByNamePagedAndDeletedSoftly()
        {
            for (int i = 1; i <= 3; i++)
                WorkflowData.Execute("INSERT INTO CIV_GCGL_MATERIALLIB_GL (MATERIALNAME, UNIT, SPEC, PRICE, PRICETIME, EXIST) VALUES (@p0, N'个', 'DN' + @p1, @p2, '2021-01', 1)", "球阀PT", (i * 10).ToString(), i * 1.5);
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MaterialMgr();
            int total; string status, err;

            var page = bll.GetMaterialLib("球阀PT", "", "", "1", 2, 2, "SPEC", "asc", out total, out status, out err);
            Assert.That(page.Select(m => m.Spec + " " + m.Price), Is.EqualTo(new[] { "DN30 4.5" }));
            Assert.That(total, Is.EqualTo(3));
            Assert.That(bll.DeleteMaterialLib(page[0].ID, out status, out err), Is.EqualTo(1));
            Assert.That(bll.GetMaterialLib("球阀PT", "", "", "1", 0, 0, "", "", out total, out status, out err).Count, Is.EqualTo(2));
            Assert.That(bll.GetMaterialLib("球阀PT", "", "", "-1", 0, 0, "", "", out total, out status, out err).Single().Spec, Is.EqualTo("DN30"), "a deleted one keeps its type, negated");
            Assert.That(bll.GetMaterialLib("球阀PT", "", "", "主材", 0, 0, "", "", out total, out status, out err), Is.Null);
            Assert.That(status, Is.EqualTo("1004"), "a type that is no number");
        }

        [Test]
        public void ProjectCustomersAreSavedInOrderUpdatedAndDeletedWithTheirFeeRows()
        {
            int project = MeterProject("客户工程");
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterExploreMgr();
            string status, err;

            Assert.That(bll.InsertCustomerInfos(project.ToString(), new[] { "张三", "李四" }.Select(n => new CustomerInfo { S_HM = n, MeterGroupNo = "1" }).ToList(), out status, out err), Is.EqualTo(1));
            var customers = bll.GetCustomerInfo(project, out status, out err);
            Assert.That(customers.Select(c => c.S_HM + " " + c.MeterGroupNo), Is.EqualTo(new[] { "张三 1", "李四 1" }));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GCGL_METERPRO_FEE_DETAIL WHERE PROJECTID = @p0", project), Is.EqualTo(2));

            customers[1].S_HM = "李四明";
            Assert.That(bll.UpdateCustomerInfo(customers[1], out status, out err), Is.EqualTo(1));
            Assert.That(bll.DeleteCustomerInfo(customers[0].ID.ToString(), project.ToString(), out status, out err), Is.EqualTo(1));
            Assert.That(bll.GetCustomerInfo(project, out status, out err).Select(c => c.S_HM), Is.EqualTo(new[] { "李四明" }));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GCGL_METERPRO_FEE_DETAIL WHERE PROJECTID = @p0", project), Is.EqualTo(1));
            Assert.That(bll.GetCustomerInfo(0, out status, out err), Is.Null);
            Assert.That(status, Is.EqualTo("3001"));
        }

        [Test]
        public void ProjectGeometryReportedFromTheMobileIsReadBack()
        {
            int project = MeterProject("实体工程");
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MobileBussinessMgr();
            string status, err;

            Assert.That(bll.GetProjectExtend(project.ToString(), out status, out err), Is.Null);
            Assert.That(bll.ReportProjectExtend(project.ToString(), "POLYGON((1 1,2 1,2 2,1 1))", out status, out err), Is.True, err);
            Assert.That(bll.ReportProjectExtend(project.ToString(), "POLYGON((1 1,3 1,3 3,1 1))", out status, out err), Is.True, err);
            Assert.That(bll.GetProjectExtend(project.ToString(), out status, out err), Is.EqualTo("POLYGON((1 1,3 1,3 3,1 1))"));
            Assert.That(bll.ReportProjectExtend("", "POLYGON((0 0,1 0,1 1,0 0))", out status, out err), Is.False);
            Assert.That(status, Is.EqualTo("1210"));
        }
        [Test]
        public void ReturnedMetersCountAgainstAProjectsMetersUntilTheReturnIsDeleted()
        {
            int project = MeterProject("表务工程");
            WorkflowData.Execute("INSERT INTO CIV_GCGL_METERPRO_METER_RECORD (PROJECTID, MATERIALNAME, SPEC, COUNT, PRICE, EXIST) VALUES (@p0, N'水表', 'DN20', 5, 80, 1)", project);
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterListMaintenance();

            Assert.That(bll.InsertUserReturnMeterRecord(new WaterMeterMaintenance { ProjectID = project, MaterialName = "水表", Spec = "DN20", Count = 2, Price = 80 }), Is.EqualTo(1));
            Assert.That(bll.GetUserMeterSumRecord(project.ToString()).Select(m => m.Spec + " " + m.SumCount), Is.EqualTo(new[] { "DN20 3" }));
            var returned = bll.GetUserMeterRecord(project.ToString()).Single(m => m.Count < 0);
            Assert.That(returned.ApplyNumber, Is.EqualTo("SQ表务工程"));
            Assert.That(bll.DeleteUserMeterREcord(returned), Is.EqualTo(1));
            Assert.That(bll.GetUserMeterSumRecord(project.ToString()).Single().SumCount, Is.EqualTo(5));
            Assert.That(bll.InsertUserReturnMeterRecord(new WaterMeterMaintenance { MaterialName = "水表", Count = 1 }), Is.EqualTo(-1), "no project");
            Assert.That(bll.GetRecordsCount("CIV_GCGL_PROJECT_MAIN", "PROJECTNAME = '表务工程'"), Is.EqualTo(1));
            Assert.That(bll.GetRecordsCount("CIV_GCGL_PROJECT_MAIN; DROP TABLE X", ""), Is.EqualTo(-1), "no table of that name");
        }

        [Test]
        public void ProjectPaymentsAreSavedAndSummedAgainstWhatItOwes()
        {
            int project = MeterProject("缴费工程");
            WorkflowData.Execute("INSERT INTO CIV_GCGL_METERPRO_FEE (PROJECTID, 预算工程款, 应收工程款, EXIST) VALUES (@p0, 1200, 1000, 1)", project);
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterPayManager();
            string status, err;

            Assert.That(bll.UpdatePayDetail(new List<MeterPayDetail>
            {
                new MeterPayDetail { ProjectID = project, PayNo = "JF-1", XiangMuGongChengKuan = 300, KanChaSheJiFei = 100, IsPay = 1 },
                new MeterPayDetail { ProjectID = project, PayNo = "JF-2", XiangMuGongChengKuan = 250 }
            }, out status, out err), Is.EqualTo(2));
            MeterPayDetail fee = bll.GetFeeInfo(project, out status, out err);
            Assert.That(new[] { fee.predictTotalMoney, fee.totalMoney, fee.payedTotalMoney, fee.payingTotalMoney, fee.leftTotalMoney }, Is.EqualTo(new[] { 1200.0, 1000, 400, 250, 600 }));

            var second = bll.GetPayDetail(project, out status, out err).Single(p => p.PayNo == "JF-2");
            second.IsPay = 1;
            Assert.That(bll.UpdatePayDetail(second, out status, out err), Is.EqualTo(1));
            Assert.That(bll.GetFeeInfo(project, out status, out err).leftTotalMoney, Is.EqualTo(350));
            Assert.That(bll.DeletePayDetail(second.ID.ToString(), out status, out err), Is.EqualTo(1));
            Assert.That(bll.GetPayDetail(project, out status, out err).Select(p => p.PayNo), Is.EqualTo(new[] { "JF-1" }));
            Assert.That(bll.UpdatePayDetail(new MeterPayDetail { PayNo = "JF-3" }, out status, out err), Is.EqualTo(-1));
            Assert.That(status, Is.EqualTo("3001"), "a payment of no project");
        }

        [Test]
        public void CompletionFlagsOfAProjectAreSavedOnceAndReadBack()
        {
            int project = MeterProject("完工工程");
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterFinishMgr();
            string status, err;

            Assert.That(bll.GetProjectBoolInfo(project, out status, out err), Is.Null);
            Assert.That(bll.UpdateProjectBoolInfo(new CompletionData { projectID = project, customerInfo = 1, materialInfo = 0, juGongTu = 1, operateMan = "测试甲" }, out status, out err), Is.EqualTo(1));
            Assert.That(bll.UpdateProjectBoolInfo(new CompletionData { projectID = project, customerInfo = 1, materialInfo = 1, juGongTu = 1, operateMan = "测试乙" }, out status, out err), Is.EqualTo(1));
            CompletionData read = bll.GetProjectBoolInfo(project, out status, out err);
            Assert.That(new[] { read.customerInfo, read.materialInfo, read.juGongTu }, Is.EqualTo(new[] { 1, 1, 1 }));
            Assert.That(read.operateMan, Is.EqualTo("测试乙"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GCGL_METERPRO_COMPLETION WHERE PROJECTID = @p0", project), Is.EqualTo(1));
            Assert.That(bll.UpdateProjectBoolInfo(new CompletionData(), out status, out err), Is.EqualTo(-1), "no project");
        }

        [Test]
        public void AttachmentsArePagedByNameAndUploader()
        {
            foreach (string name in new[] { "施工图A.dwg", "施工图B.dwg", "合同.pdf" })
                WorkflowData.Execute("INSERT INTO CIV_GCGL_METERPRO_ATTACHMENT (PROJECTID, FILETYPE, FILENAME, UPLOADER, EXIST) VALUES (1, N'施工图', @p0, N'附件甲', 1)", name);
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.AttachmentInfoMgr();

            Assert.That(bll.GetAttachmentListPaging("施工图", "附件甲", 2, 1, "FILENAME", "asc").Select(a => a.FileName), Is.EqualTo(new[] { "施工图B.dwg" }));
            Assert.That(bll.GetAttachmentListPaging("", "附件甲", 0, 0, "", "").Count, Is.EqualTo(3));
            Assert.That(bll.GetAttachmentListPaging("施工图", "附件乙", 1, 10, "", ""), Is.Empty);
            Assert.That(bll.GetRecordsCount("CIV_GCGL_METERPRO_ATTACHMENT", "UPLOADER = N'附件甲'"), Is.EqualTo(3));
        }
        static string CaseOf(int project)
        {
            WorkflowData.EnsureFlow();
            string caseNo = new RalveNia.BLL.CityWorkFlowDLL.FlowCaseBaseOpera(WorkflowData.UserA.ToString()).createCaseAndHandOver("表务案卷", WorkflowData.FlowId.ToString(), WorkflowData.UserB.ToString());
            WorkflowData.Execute("UPDATE CIV_GCGL_PROJECT_MAIN SET CASENO = @p0 WHERE PROJECTID = @p1", caseNo, project);
            return caseNo;
        }

        [Test]
        public void AnApplicationMakesAProjectWhoseCaseIsInItsHandlersBoxes()
        {
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterProjectMgr();
            string status, err;
            string apply = "SQ" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int project = bll.InsertMeterProjectApplyInfo(new MeterApplyInfo { ApplyNo = apply, CustomerName = "申办客户", Address = "中山路1号" }, out err);
            Assert.That(project, Is.GreaterThan(0), err);
            Assert.That(bll.InsertMeterProjectApplyInfo(new MeterApplyInfo { ApplyNo = apply }, out err), Is.EqualTo(-1), "an apply number taken");
            Assert.That(bll.GetMeterProjectInfo(project.ToString(), out status, out err).ProjectAddr, Is.EqualTo("中山路1号"));
            string caseNo = CaseOf(project);

            int total;
            var doing = bll.GetDoingProjectCaseInfo(WorkflowData.UserB.ToString(), apply, "", "审核", 10, 1, "", "", out total, out status, out err, "", "", true);
            Assert.That(doing.Select(c => c.CaseNO + " " + c.CustomerName + " " + c.ActiveName), Is.EqualTo(new[] { caseNo + " 申办客户 审核" }));
            Assert.That(bll.GetDoingProjectCaseInfo(WorkflowData.UserB.ToString(), apply, "", "受理", 10, 1, "", "", out total, out status, out err, "", "", true), Is.Empty);
            Assert.That(bll.GetDoneProjectCaseInfo(WorkflowData.UserA.ToString(), apply, "", "", 10, 1, "", "", out total, out status, out err, "", false).Select(c => c.ActiveName), Is.EqualTo(new[] { "受理" }));
            Assert.That(bll.GetHistoryCaseInfoWithPaging("", 10, 1, "", "", apply, "", out total, out status, out err, "", "", "", "", false, "申办", "申办客户",
                "", "", "", "", "", "", "", "", "", "", "", "", "", "").Select(c => c.ActiveName), Is.EqualTo(new[] { "审核" }));
            Assert.That(bll.GetDoingProjectCaseInfo("", apply, "", "", 10, 1, "", "", out total, out status, out err, "", "", false), Is.Null);
            Assert.That(status, Is.EqualTo("3001"), "no user");
        }

        [Test]
        public void TheHookFlowIsLaunchedForAProjectAndListedForItsHandler()
        {
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterProjectMgr();
            string status, err;
            int project = bll.InsertMeterProjectApplyInfo(new MeterApplyInfo { ApplyNo = "GJ" + Guid.NewGuid().ToString("N").Substring(0, 8), CustomerName = "挂表客户" }, out err);
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("UPDATE FLOWCTRLTBL SET 流程名称 = N'桂林户表水表挂接' WHERE 流程ID = @p0", WorkflowData.FlowId);

            Assert.That(bll.LaunchMeterHookFlow(WorkflowData.UserA, "", project.ToString(), "请挂表", out err), Is.EqualTo(-1), "no one to hand it to");
            Assert.That(bll.LaunchMeterHookFlow(WorkflowData.UserA, WorkflowData.UserB.ToString(), project.ToString(), "请挂表", out err), Is.EqualTo(1), err);
            int total;
            var hook = bll.GetDoingMeterHookCaseInfo(WorkflowData.UserB.ToString(), "", "", "", 10, 1, "", "", out total, out status, out err).Single(c => c.ProjectID == project.ToString());
            Assert.That(hook.CustomerName + " " + hook.ActiveName, Is.EqualTo("挂表客户 审核"));
            Assert.That(bll.GetMeterHookProjectInfo(project.ToString(), out status, out err).Single().FinishFlag, Is.EqualTo(0));
            Assert.That(bll.LaunchMeterHookFlow(WorkflowData.UserA, WorkflowData.UserB.ToString(), "0", "", out err), Is.EqualTo(-1), "no project");
        }

        [Test]
        public void AttachmentsOfAFileTypeAreStampedWithItAndReadByIt()
        {
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME IN (N'文件类型', N'施工图')");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (N'文件类型', '', -1)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) SELECT N'施工图', N'施工图', NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'文件类型'");
            int project = MeterProject("附件工程");
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterProjectMgr();
            string status, err;

            Assert.That(bll.UpdateSGDrawingInfo(new List<AttachmentInfo> { new AttachmentInfo { ProjectID = project, FileName = "总图.dwg", FileType = "其它" } }, out status, out err), Is.EqualTo(1), err);
            var drawings = bll.GetSGDrawingInfo(project, out status, out err);
            Assert.That(drawings.Select(a => a.FileName + " " + a.FileType), Is.EqualTo(new[] { "总图.dwg 施工图" }));
            Assert.That(bll.DeleteAttachmentInfo(drawings[0].ID, out status, out err), Is.EqualTo(1));
            Assert.That(bll.GetSGDrawingInfo(project, out status, out err), Is.Empty);
            Assert.That(bll.GetCADDrawingInfo(project, out status, out err), Is.Null);
            Assert.That(status, Is.EqualTo("1019"), "a file type the dictionary lacks");
        }

        [Test]
        public void SettlementAcceptanceAndFinancialFormsAreKeptPerProject()
        {
            int project = MeterProject("结算工程");
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterProjectMgr();
            string status, err;

            Assert.That(bll.UpdateSettlementProtocolInfo(new SettlementProtocol { projectID = project, buider = "一号施工队", planWorkDay = 20, payRate = 0.8f, startTime = "2021-04-01" }, out status, out err), Is.EqualTo(1), err);
            Assert.That(bll.UpdateFinalAcceptanceInfo(new FinalAcceptance { projectID = project, yanShouResult = "合格", ifShiYa = 1 }, out status, out err), Is.EqualTo(1), err);
            Assert.That(bll.UpdateConstructionTeamSettle(new FinalAcceptance { projectID = project, JieSuanJinE = 5000, qiTaKouKuan = 200 }, out status, out err), Is.EqualTo(1), err);
            Assert.That(bll.UpdateFinancialInfo(new FinancialSettle { projectID = project, settlementCode = "JS-001", settlementAmount = "4800" }, out status, out err), Is.EqualTo(1), err);

            FinancialSettle settle = bll.GetFinancialSettleInfo(project.ToString(), out status, out err);
            Assert.That(new object[] { settle.buider, settle.planWorkDay, settle.yanShouResult, settle.ifShiYa, settle.JieSuanJinE, settle.settlementCode, settle.settlementAmount },
                Is.EqualTo(new object[] { "一号施工队", 20, "合格", 1, 5000.0, "JS-001", "4800" }));
            Assert.That(WorkflowData.Scalar("SELECT 结算单编号 FROM CIV_GCGL_METERPRO_FINANCIAL WHERE PROJECTID = @p0", project), Is.EqualTo("JS-001"));
            Assert.That(bll.UpdateFinalAcceptanceInfo(new FinalAcceptance(), out status, out err), Is.EqualTo(-1));
            Assert.That(status, Is.EqualTo("3001"), "no project");
        }

        [Test]
        public void BillsAreSavedFoundByTheirAcceptNumberAndDeleted()
        {
            var bll = new RalveNia.BLL.PRINOTO_MeterProject.MeterProjectMgr();
            string status, err;
            int id = bll.AddOrUpdateBillInfo(new BillInfo { AcceptNO = "SL-9", BillNO = "B1", BillDepartment = "营业所", RegisterTime = "2021-05-03" }, out status, out err);
            Assert.That(id, Is.GreaterThan(0), err);
            Assert.That(bll.AddOrUpdateBillInfo(new BillInfo { ID = id, AcceptNO = "SL-9", BillNO = "B2", BillDepartment = "营业所" }, out status, out err), Is.EqualTo(id));

            int total;
            Assert.That(bll.GetBillInfoWithPaging(10, 1, "", "", "SL-9", "", "", "", "", "", "", out total, out status, out err).Select(b => b.BillNO), Is.EqualTo(new[] { "B2" }));
            Assert.That(bll.GetBillInfoQueryCon(), Has.Member("营业所"));
            Assert.That(bll.DeleteBillInfo(id), Is.EqualTo(1));
            Assert.That(bll.GetBillInfoWithPaging(10, 1, "", "", "SL-9", "", "", "", "", "", "", out total, out status, out err), Is.Empty);
            Assert.That(bll.AddOrUpdateBillInfo(new BillInfo { BillNO = "B3" }, out status, out err), Is.EqualTo(-1), "no accept number");
        }
    }
}
