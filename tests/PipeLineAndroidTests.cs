/*
 * Inserts a pipeline project, its bid section and a case at the 施工 activity of flow FlowId
 * straight into SQL Server. It then checks that the mobile service lists the project and records
 * the states and supervision reports posted for it. Project is internal so other fixtures can
 * build the same project, and Doing reads the whole doing list and picks one project by name. Xml,
 * V, All, Scalar and Execute come in through the static imports.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 228 MapgisCity_GCGL_GL_PipeLine_Android (Services/MapgisCity_GCGL_GL_PipeLine_Android/REST/PipeLineAndroid.svc): the pipeline
    /// projects under construction in their flow (a case at 施工 of 桂林管道外审工程) listed with their bid section and latest state,
    /// and the mobile client's construction states and supervision reports, on a project the test puts in.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PipeLineAndroidTests
    {
        private const string Svc = "/Services/MapgisCity_GCGL_GL_PipeLine_Android/REST/PipeLineAndroid.svc/";
        /// <summary>
        /// Step serves as ID0 of both the doing case and its flow global row.
        /// </summary>
        private const int FlowId = 22801, Step = 22801001;

        /// <summary>A project with its extent and one bid section (ids: project, bid section).</summary>
        internal static int[] Project(string name)
        {
            // The unique name doubles as case number, project name and project number.
            int project = Convert.ToInt32(Scalar("INSERT INTO CIV_GLGD_PIPELINEPRO_MAIN (CASENO, PROJECTNAME, PROJECTTYPE, PROJECTNO, PROJECTCONTENT, PROJECTADDRESS, PROJECTMAN, EXIST) VALUES (@p0, @p0, N'外审', @p0, N'DN300给水管', N'漓江路', N'李工', 1); SELECT SCOPE_IDENTITY()", name));
            int geom = Convert.ToInt32(Scalar("INSERT INTO CIV_GLGD_PIPELINEPRO_GEOM (ProjectID, Geometry) VALUES (@p0, '1,1;2,2;3,1'); SELECT SCOPE_IDENTITY()", project));
            // The main row can point to its geometry only after both rows exist.
            Execute("UPDATE CIV_GLGD_PIPELINEPRO_MAIN SET GEOMID = @p0 WHERE PROJECTID = @p1", geom, project);
            int bid = Convert.ToInt32(Scalar("INSERT INTO CIV_GLGD_PIPELINEPRO_BIDSECTION (PROJECTID, BIDSECTIONID, BIDSECTIONNAME) VALUES (@p0, 'B1', N'一标段'); SELECT SCOPE_IDENTITY()", project));
            return new[] { project, bid };
        }

        private static XElement Doing(string name)
        {
            XElement answer = Xml(Site.Get(Svc + "GetDoingPipeProjectList"));
            Assert.That(V(answer, "ResultCode"), Is.EqualTo("0"), V(answer, "ResultErrorDetail"));
            // SingleOrDefault gives null when the project is not listed and throws if two entries
            // share the name.
            return All(answer, "PipeProjectInfo").SingleOrDefault(p => V(p, "projectName") == name);
        }

        [Test]
        public void AProjectAtConstructionIsListedAndItsStatesAndReportsAreKept()
        {
            // A unique name keeps this project apart from those left by other runs.
            string name = ProjectFlowData.Unique("管线工程");
            int[] ids = Project(name);
            // The flow and step ids are fixed, so rows from an earlier run are removed before they
            // are inserted again.
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM FLOWDOINGCASE WHERE ID0 = @p1; DELETE FROM LANDFLOWGLOB WHERE ID0 = @p1", FlowId, Step);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称) VALUES (@p0, N'桂林管道外审工程')", FlowId);
            // With the flow registered but no case yet, the project is not listed.
            Assert.That(Doing(name), Is.Null, "no case yet");
            // The case-flow row ties the project and bid section to the case number that the doing
            // case and flow global rows carry.
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_CASEFLOW (ProjectID, BIDSECTIONID, CaseNO) VALUES (@p0, @p1, @p2)", ids[0], ids[1], name);
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 案件名称, 流程ID, 流程名称, 活动名称, 承办时间) VALUES (@p0, @p1, @p1, @p2, N'桂林管道外审工程', N'施工', GETDATE())", Step, name, FlowId);
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID) VALUES (@p0, @p1, @p2)", Step, name, FlowId);

            XElement doing = Doing(name);
            // Before any state is reported, schedule reads 暂未上报.
            Assert.That(new[] { V(doing, "projectID"), V(doing, "caseNo"), V(doing, "bidID"), V(doing, "bidName"), V(doing, "projectGeometry"), V(doing, "schedule") },
                Is.EqualTo(new[] { ids[0].ToString(), name, ids[1].ToString(), "一标段", "1,1;2,2;3,1", "暂未上报" }));

            // The state is posted as a JSON body, and ResultCode 1 means it was stored.
            XElement state = Xml(Site.Post(Svc + "PipeProjectReportState", "{\"projectId\":" + ids[0] + ",\"bidID\":\"" + ids[1] + "\",\"state\":\"开挖\",\"stateId\":2,\"reporterId\":9,\"reporter\":\"王五\",\"position\":\"1,1\",\"isFinish\":0,\"exist\":1}"));
            Assert.That(V(state, "ResultCode"), Is.EqualTo("1"), V(state, "ResultErrorDetail"));
            // schedule now shows the latest reported state.
            Assert.That(V(Doing(name), "schedule"), Is.EqualTo("开挖"));

            XElement report = Xml(Site.Post(Svc + "PipeReport", "{\"projectID\":\"" + ids[0] + "\",\"caseNo\":\"" + name + "\",\"type\":\"监管\",\"subType\":\"质量监管\",\"money\":\"300\",\"reporterID\":\"9\",\"reporter\":\"王五\",\"detail\":\"回填不实\"}"));
            Assert.That(V(report, "ResultCode"), Is.EqualTo("1"), V(report, "ResultErrorDetail"));
            Assert.That(Scalar("SELECT MONEY + '/' + CONVERT(nvarchar(20), BIDSECTIONID) + '/' + DETAIL FROM CIV_GLGD_PIPELINEPRO_EVENT_INFO WHERE CASENO = @p0", name), Is.EqualTo("0/-1/回填不实"),
                "a quality report carries no money; no bid section is -1");

            // A JSON null body is refused with ResultCode 0 and the failure message.
            XElement refused = Xml(Site.Post(Svc + "PipeReport", "null"));
            Assert.That(new[] { V(refused, "ResultCode"), V(refused, "ResultMessage") }, Is.EqualTo(new[] { "0", "上报失败" }), "no report");
            Assert.That(V(Xml(Site.Post(Svc + "PipeProjectReportState", "null")), "ResultCode"), Is.EqualTo("0"), "no state");
        }
    }
}
