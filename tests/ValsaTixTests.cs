using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 300's gas project management (ValsaTix/GasProjectManageREST.svc) on 131's workflow helper and the engine, each
    /// module on its own tables: a project of the tests' own (ValsaTixData) with its units and crew, and two-step
    /// flows (受理 by 测试甲 → 审核 by 测试乙) under the names the modules start.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ValsaTixTests
    {
        internal const string Svc = "/ValsaTix/GasProjectManageREST.svc/";
        internal static readonly string UserA = WorkflowData.UserA.ToString(), UserB = WorkflowData.UserB.ToString();

        internal static JToken Get(string path)
        {
            string answer = Site.Get(Svc + path + (path.Contains("?") ? "&" : "?") + "f=json");
            try { return JToken.Parse(answer); } catch (JsonReaderException) { Assert.Fail(path + ": " + answer); return null; }
        }

        internal static JToken Post(string path, object body)
        {
            string answer = Site.Post(Svc + path + "?f=json", JsonConvert.SerializeObject(body));
            try { return JToken.Parse(answer); } catch (JsonReaderException) { Assert.Fail(path + ": " + answer); return null; }
        }

        /// <summary>The list of a Results answer, after its status is checked.</summary>
        internal static JArray Me(JToken results, string status = "")
        {
            Assert.That((string)results["say"]["statusCode"], Is.EqualTo(status), results.ToString());
            return (JArray)results["getMe"];
        }

        internal static string Paging(int size = 20)
        {
            return "pageSize=" + size + "&pageIndex=1&sortFields=ID&direction=desc";
        }

        [Test]
        public void VisaContactConfirmationAndVisaRecordsGoThroughTheirFlows()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("工程联系单", 9611);
            ValsaTixData.Flow("工程量现场确认单", 9612);

            Assert.That(Me(Get("VisaManage/" + UserA + "/GetAllSecondVisaProject?projectName=" + ValsaTixData.Name(project) + "&isFromStartTask=0&" + Paging())).Select(p => (string)p["ProjectID"]),
                Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("VisaManage/" + UserB + "/GetAllSecondVisaProject?projectName=" + ValsaTixData.Name(project) + "&isFromStartTask=0&" + Paging())), Is.Empty, "测试乙 does not build it");

            int contact = ValsaTixData.Record("CIV_RENTELIN_PROJECT_CONTACT_LIST", "PROJECTID, LAUNCHMAN, LAUNCHMANID, CONTENT, PLANSTARTTIME, VISA_TYPE, SUPER_OPINION",
                project, "测试甲", WorkflowData.UserA, "改线", "2024-03-01", "变更", "可以");
            string caseNo = (string)Me(Post("VisaManage/" + UserA + "/CreatePrjContactFlow", new { ID = contact, ProjectID = project, NextUserID = UserB }))[0];
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));
            Assert.That((string)Me(Post("VisaManage/x/CreatePrjContactFlow", new { ID = contact, ProjectID = project, NextUserID = UserB }), "EX21001")[0], Is.Empty, "no user");

            JToken read = Me(Get("VisaManage/" + UserA + "/GetLatestPrjContactInfo?stage=监理&projectID=" + project + "&CaseNO=&planStartDateFrom=2024-01-01&planStartDateTo=&caseStatus=办理中&" + Paging())).Single();
            Assert.That((string)read["SUPER_OPINION"], Is.EqualTo("可以"));
            Assert.That((string)read["ProjectName"], Is.EqualTo(ValsaTixData.Name(project)));
            Assert.That((string)read["Stage"], Is.EqualTo("监理"));
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetContactProjectList?" + Paging() + "&projectName=" + ValsaTixData.Name(project))).Count, Is.EqualTo(1));

            int confirm = ValsaTixData.Record("CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM", "PROJECTID, LAUNCHMANID, CONS_CONTENT, CONTACT_CaseNO", project, WorkflowData.UserA, "管长 20 米", caseNo);
            string confirmCase = (string)Me(Post("VisaManage/" + UserA + "/CreatePrjConfirmFlow", new { ID = confirm, ProjectID = project, NextUserID = UserB }))[0];
            Assert.That((string)Me(Get("VisaManage/" + UserA + "/GetLatestPrjConfirmInfo?projectID=" + project + "&contactCaseNO=" + caseNo + "&" + Paging())).Single()["CaseNO"], Is.EqualTo(confirmCase));
            Assert.That((string)Me(Get("VisaManage/" + UserA + "/GetProjectLatestPrjConfirmInfo?stage=&projectID=" + project)).Single()["CONS_CONTENT"], Is.EqualTo("管长 20 米"));
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetAllSecondConfirmProject?projectName=" + ValsaTixData.Name(project) + "&" + Paging())).Single()["CaseNO"].ToString(), Is.EqualTo(confirmCase));

            JArray details = Me(Get("VisaManage/" + UserA + "/GetProjectVisaDetailsV1?projectID=" + project + "&changeType=全部"));
            Assert.That(details.Select(d => (string)d["QueryType"]), Is.EquivalentTo(new[] { "工程联系单", "工程量现场确认单" }));
            JToken contactRow = details.Single(d => (string)d["CaseNO"] == caseNo);
            Assert.That((string)contactRow["VISA_TYPE"], Is.EqualTo("变更"));
            Assert.That((string)contactRow["ConfirmCaseNO"], Is.EqualTo(confirmCase));
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetProjectVisaDetails?projectID=" + project + "&changeType=工程量现场确认单")).Count, Is.EqualTo(1));

            ValsaTixData.Record("CIV_RENTELIN_PROJECT_VISA", "PROJECTID, LAUNCHMANID, VISACONTENT, CUSTOMEROPINION", project, WorkflowData.UserA, "签证", "同意");
            Assert.That((string)Me(Get("VisaManage/" + UserA + "/GetLatestPrjVisaInfo?projectID=" + project + "&" + Paging())).Single()["CUSTOMEROPINION"], Is.EqualTo("同意"));
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetLatestPrjVisaInfo?projectID=" + project + "&sortFields=ID;drop&pageSize=1&pageIndex=1"), "EX310002"), Is.Empty);
        }
    }

    /// <summary>
    /// The tests' own gas projects: ValsaTixTests' users (WorkflowData's 测试甲 builds, 测试乙 supervises) on a project of
    /// CIV_RENTELIN_PROJECT_MAIN with its crew, and two-step flows under the names the modules start.
    /// </summary>
    internal static class ValsaTixData
    {
        /// <summary>A new project in the state given, 测试甲 its pipe builder (施工员), 测试乙 its supervisor: its ID.</summary>
        public static int Project(string state)
        {
            WorkflowData.EnsureUsers();
            string name = ProjectFlowData.Unique("燃气工程");
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_MAIN (PROJECTNAME, PROJECTADDR, EASCODE, PROJECTCODE, PROJECTTYPE, CREATEUSER, CREATEUSERID, CREATETIME, PROJECTSTATE, EXIST) " +
                                 "VALUES (@p0, N'测试路 1 号', @p1, @p1, N'居民', N'测试甲', @p2, '2024-01-02 09:00:00', @p3, 1)", name, "EAS" + name.Substring(4), WorkflowData.UserA, state);
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_RENTELIN_PROJECT_MAIN WHERE PROJECTNAME = @p0", name));
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CREW (PROJECTID, UNIT, TYPE, USERID, USERNAME, EXIST) VALUES (@p0, N'管道安装施工单位', N'施工员', @p1, N'测试甲', 1)", id, WorkflowData.UserA);
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CREW (PROJECTID, UNIT, TYPE, USERID, USERNAME, EXIST) VALUES (@p0, N'监理单位', N'专业监理工程师', @p1, N'测试乙', 1)", id, WorkflowData.UserB);
            return id;
        }

        /// <summary>A row of a module's table (the columns named, comma separated, with the values given): its ID.</summary>
        public static int Record(string table, string columns, params object[] values)
        {
            WorkflowData.Execute("INSERT INTO " + table + " (" + columns + ") VALUES (" + string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM " + table));
        }

        public static string Name(int project)
        {
            return (string)WorkflowData.Scalar("SELECT PROJECTNAME FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project);
        }

        /// <summary>A flow of the name (受理 by 测试甲 → 审核 by 测试乙), made anew under its ID.</summary>
        public static void Flow(string name, int flowId)
        {
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0)", flowId);
            WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", flowId);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flowId);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0 OR 流程名称 = @p1", flowId, name);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'GAS', N'工程', 0, 1, @p2)",
                flowId, name, DateTime.Now.Year);
            string[] steps = { "受理", "审核" };
            for (int i = 0; i < steps.Length; i++)
            {
                int active = flowId * 100 + i + 1;
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                                     "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)", active, flowId, i + 1, steps[i], i == 0 ? 1 : 0);
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", active, i == 0 ? WorkflowData.UserA : WorkflowData.UserB);
            }
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", flowId);
        }
    }
}
