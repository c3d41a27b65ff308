using System;
using System.Linq;
using NUnit.Framework;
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
            // The workflow engine's settings, as the program has them (web/conf), from this process's folder (tests/bin).
            ZalraVia.Configuration.DefaultConfig.Config_Path = "../../web/conf/SysDictionary.Config";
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
    }
}
