/*
 * Calls the mobile REST operations over HTTP after writing the rows they read straight into SQL
 * Server, then checks the XML replies and, for writes, the tables. Project inserts a project under
 * a fresh name that also serves as its case, apply and accept number, so filters on that name meet
 * only this test's rows. Flow and Step delete and reinsert the fixed flow, node and case ids
 * declared below, so every run starts from the same workflow rows. Get and Post prefix Svc and
 * turn the reply into XML, while Status returns only the status for calls meant to fail.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 230 MapgisCity_PRINOTO_Mobile (Services/MapgisCity_PRINOTO_Mobile/REST/PRINOTO_MobileREST.svc) through 220's MobileBussinessMgr
    /// (158's): the handler's meter project tasks and the projects at construction, a project's construction states and supervision
    /// reports, the meter hook-up (projects, customers, hooks reported), a project's extent and the patrol events with their heat map,
    /// on rows the test puts in (its own user 23001 and flows 23002, 23003).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PrinotoMobileTests
    {
        private const string Svc = "/Services/MapgisCity_PRINOTO_Mobile/REST/PRINOTO_MobileREST.svc/";
        /// <summary>
        /// Fixed ids, not generated ones, let Flow, Step and the hook test delete the previous
        /// run's rows before inserting new ones.
        /// </summary>
        private const int User = 23001, NewFlow = 23002, HookFlow = 23003, TaskActivity = 2300101, HookActivity = 2300301;

        private static XElement Get(string operation)
        {
            return Xml(Site.Get(Svc + operation));
        }

        private static XElement Post(string operation, string body)
        {
            return Xml(Site.Post(Svc + operation, body));
        }

        /// <summary>
        /// Returns the status without reading or asserting on the body, for operations that are
        /// expected to fail.
        /// </summary>
        private static HttpStatusCode Status(string method, string operation, string body = null)
        {
            using (var response = Site.Send(method, Svc + operation, body))
                return response.StatusCode;
        }

        private static int Project(string name)
        {
            // The same name fills the case, apply and accept numbers. SCOPE_IDENTITY returns the
            // new project's id for later queries.
            return Convert.ToInt32(Scalar("INSERT INTO CIV_GCGL_PROJECT_MAIN (CASENO, APPLYNO, ACCEPTNO, PROJECTNAME, PROJECTADDR, PROJECTSTATE, EXIST) VALUES (@p0, @p0, @p0, @p0, N'七星路', N'施工', 1); SELECT SCOPE_IDENTITY()", name));
        }

        private static void Flow(int flow, string name, int activity, string node, int type)
        {
            // Old rows of this flow and activity are removed first, since every run inserts under
            // the same ids.
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 活动ID = @p1", flow, activity);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称) VALUES (@p0, @p1)", flow, name);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点名称, 节点类型) VALUES (@p0, @p1, @p2, @p3)", activity, flow, node, type);
        }

        private static void Step(int id0, string caseNo, int flow, string flowName, int activity, string activityName)
        {
            // Writes a case step handled by User at the current time, together with its
            // LANDFLOWGLOB row under the same ID0.
            Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = @p0; DELETE FROM LANDFLOWGLOB WHERE ID0 = @p0", id0);
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 案件名称, 流程ID, 流程名称, 活动ID, 活动名称, 承办人ID, 承办时间) VALUES (@p0, @p1, @p1, @p2, @p3, @p4, @p5, @p6, GETDATE())",
                id0, caseNo, flow, flowName, activity, activityName, User);
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID) VALUES (@p0, @p1, @p2)", id0, caseNo, flow);
        }

        [Test]
        public void TheHandlersTasksAndTheProjectsAtConstructionAreListed()
        {
            string name = ProjectFlowData.Unique("户表");
            int project = Project(name);
            Flow(NewFlow, "桂林户表新装", TaskActivity, "施工", 2);
            // Two steps sit on the same case: one on flow 1 and one on NewFlow. The task list is
            // expected to return only the flow-1 step, 23000001.
            Step(23000001, name, 1, "户表流程", TaskActivity, "施工");
            Step(23000002, name, NewFlow, "桂林户表新装", TaskActivity, "施工");

            XElement task = All(Get("GetTaskList?UserID=" + User + "&applyNo=" + Uri.EscapeDataString(name) + "&acceptNo=&pageSize=10&pageIndex=1&sortFields=ID0&direction=desc"), "MeterProjectCaseInfo").Single();
            Assert.That(new[] { V(task, "ProjectID"), V(task, "StepID"), V(task, "ActiveName"), V(task, "IsOver") }, Is.EqualTo(new[] { project.ToString(), "23000001", "施工", "1" }));
            // Another handler sees nothing, and empty paging and sort fields are accepted.
            Assert.That(All(Get("GetTaskList?UserID=" + (User + 1) + "&applyNo=" + Uri.EscapeDataString(name) + "&acceptNo=&pageSize=&pageIndex=&sortFields=&direction="), "MeterProjectCaseInfo"), Is.Empty, "another handler");
            // Without a user id the call must not succeed.
            Assert.That(Status("GET", "GetTaskList?UserID=&applyNo=&acceptNo=&pageSize=&pageIndex=&sortFields=&direction="), Is.Not.EqualTo(HttpStatusCode.OK), "no user");

            XElement brief = All(Get("GetProjectList?UserID=" + User + "&applyNo=&acceptNo=&pageSize=&pageIndex=&sortFields=&direction="), "TaskProjectBrief").Single(p => V(p, "projectName") == name);
            // No state has been reported for the project yet, so its schedule shows 暂未上报.
            Assert.That(new[] { V(brief, "caseNo"), V(brief, "schedule") }, Is.EqualTo(new[] { name, "暂未上报" }));
            Assert.That(All(Get("GetProjectList?UserID=" + (User + 1) + "&applyNo=&acceptNo=&pageSize=&pageIndex=&sortFields=&direction="), "TaskProjectBrief").Where(p => V(p, "projectName") == name), Is.Empty, "another handler");
        }

        [Test]
        public void AProjectsStatesAndSupervisionReportsAreKeptAndListed()
        {
            int project = Project(ProjectFlowData.Unique("户表"));
            // ResultCode 1 marks a stored state; otherwise ResultMessage is shown as the failure
            // text.
            XElement reported = Post("ReportProjectState", "{\"projectId\":" + project + ",\"state\":\"开挖\",\"stateId\":1,\"reporterId\":" + User + ",\"reporter\":\"施工员\",\"position\":\"1,2\",\"isFinish\":0,\"exist\":1}");
            Assert.That(V(reported, "ResultCode"), Is.EqualTo("1"), V(reported, "ResultMessage"));
            XElement states = Get("GetProjectStateList?projectID=" + project + "&startDate=2000-01-01&endDate=2100-01-01&pageSize=10&pageIndex=1");
            Assert.That(new[] { V(states, "ResultCode"), All(states, "ProjectState").Single().Descendants().Single(e => e.Name.LocalName == "state").Value }, Is.EqualTo(new[] { "1", "开挖" }));
            // No date is sent with the state. A range from 2000 to 2100 found it, while a range
            // ending early in 2000 finds nothing.
            Assert.That(All(Get("GetProjectStateList?projectID=" + project + "&startDate=2000-01-01&endDate=2000-02-01&pageSize=10&pageIndex=1"), "ProjectState"), Is.Empty, "before the state");
            Assert.That(Status("POST", "ReportProjectState", "null"), Is.Not.EqualTo(HttpStatusCode.OK), "no state");

            // Three reports on consecutive days, with details 第1次 to 第3次.
            for (int i = 1; i <= 3; i++)
                Execute("INSERT INTO CIV_GCGL_PROJECT_EVENT_INFO (PROJECTID, TYPE, REPORTERID, REPORTER, REPORTTIME, DETAIL) VALUES (@p0, N'安全', @p1, N'监管员', @p2, @p3)", project, User, "2031-05-0" + i + " 10:00:00", "第" + i + "次");
            XElement page = Get("GetJianGuanReportList?projectID=" + project + "&startDate=2031-05-01&endDate=2031-06-01&pageSize=2&pageIndex=2");
            // With a page size of 2 and the 3 reports listed newest first, page 2 holds only the
            // oldest, 第1次. ResultCode carries 3, the count in range, as the patrol list does
            // below.
            Assert.That(V(page, "ResultCode"), Is.EqualTo("3"));
            Assert.That(All(page, "ProjectState").Select(s => V(s, "detail")), Is.EqualTo(new[] { "第1次" }), "the second page, latest first");
        }

        [Test]
        public void MetersAreHookedUpAndAnAcceptedOneIsRefused()
        {
            string name = ProjectFlowData.Unique("户表");
            int project = Project(name);
            string hookCase = name + "挂接";
            Flow(HookFlow, "桂林户表水表挂接", HookActivity, "水表挂接", 1);
            Step(23000003, hookCase, HookFlow, "桂林户表水表挂接", HookActivity, "水表挂接");
            // The FLOW_USERS row gives User the name that HookMan shows once a hook is reported.
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", User);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, N'挂接员', 'gj23001')", User);
            // The join and case rows tie the hook case to the project. The acceptance row, keyed
            // by the project name as APPLYID, supplies customerName.
            Execute("INSERT INTO CIV_GCGL_METERPRO_FLOW_METERJOIN (PROJECTID, METERHOOKCASENO) VALUES (@p0, @p1)", project, hookCase);
            Execute("INSERT INTO CIV_GCGL_METERPRO_FLOW_CASEINFO (PROJECTID, CaseNO, FinishFlag) VALUES (@p0, @p1, 0)", project, hookCase);
            Execute("INSERT INTO CIV_GCGL_METERPRO_ACCEPTINFO (APPLYID, CUSTOMERNAME, CONTACTMEN, PHONE) VALUES (@p0, N'张三', N'李四', '13800000000')", name);
            int open = Convert.ToInt32(Scalar("INSERT INTO CIV_GCGL_METERPRO_CUSTOMER_INFO (PROJECTID, S_CID, S_HM, METEREDITTYPE, ORDERID, EXIST) VALUES (@p0, 'C1', N'张三', N'新装', 1, 1); SELECT SCOPE_IDENTITY()", project));
            // This second customer has IsEnsure set, and that is why its hook report is refused
            // later.
            int accepted = Convert.ToInt32(Scalar("INSERT INTO CIV_GCGL_METERPRO_CUSTOMER_INFO (PROJECTID, S_CID, S_HM, METEREDITTYPE, ORDERID, IsEnsure, EXIST) VALUES (@p0, 'C2', N'王五', N'新装', 2, 1, 1); SELECT SCOPE_IDENTITY()", project));
            // Each customer gets a water-meter row whose UserID is that customer's id;
            // ReportHookSign2 names the customer by this id.
            foreach (int customer in new[] { open, accepted })
                Execute("INSERT INTO CIV_GCGL_METERPRO_CUSTOMER_WATERINFO (PROJECTID, UserID) VALUES (@p0, @p1)", project, customer);

            string projects = "GetWaterMeterHookProjectList?UserID=" + User + "&applyNo=&acceptNo=&pageSize=&pageIndex=&sortFields=&direction=";
            XElement item = All(Get(projects), "HookProjectItem").Single(p => V(p, "projectName") == name);
            // There are two customers and none is hooked yet, so userNum is 2 and doneNum is 0.
            Assert.That(new[] { V(item, "caseNo"), V(item, "customerName"), V(item, "userNum"), V(item, "doneNum"), V(item, "schedule") }, Is.EqualTo(new[] { hookCase, "张三", "2", "0", "尚未监测" }));
            // Each item is read as S_CID, IsHooked and IsPartChecked joined together. C100 is the
            // open customer, unhooked and unchecked; C201 is the accepted one, unhooked but
            // checked.
            Assert.That(All(Get("GetHookUserList?projectID=" + project), "HookUserItem").Select(u => V(u, "S_CID") + V(u, "IsHooked") + V(u, "IsPartChecked")), Is.EqualTo(new[] { "C100", "C201" }));

            // The {0} is filled in with Replace, not string.Format, because the JSON's own braces
            // would make Format throw.
            string hook = "{\"ProjectID\":" + project + ",\"UserID\":\"{0}\",\"HookMan\":\"" + User + "\",\"NewBarCode\":\"B001\",\"NewDS\":\"12\",\"URL\":\"a.jpg\",\"IsSupplyWaterNow\":\"1\",\"MeterEditType\":\"新装\"}";
            XElement hooked = Post("ReportHookSign2", hook.Replace("{0}", open.ToString()));
            Assert.That(V(hooked, "ResultCode"), Is.EqualTo("1"), V(hooked, "ResultMessage"));
            XElement user = All(Get("GetHookUserList?projectID=" + project), "HookUserItem").First();
            // HookMan is reported as User's id but read back as the FLOW_USERS name.
            Assert.That(new[] { V(user, "IsHooked"), V(user, "NewBarCode"), V(user, "NewDS"), V(user, "HookMan") }, Is.EqualTo(new[] { "1", "B001", "12", "挂接员" }));
            // doneNum follows the hooked count: it was 0 before the report and is 1 now.
            Assert.That(V(All(Get(projects), "HookProjectItem").Single(p => V(p, "projectName") == name), "doneNum"), Is.EqualTo("1"));

            XElement refused = Post("ReportHookSign2", hook.Replace("{0}", accepted.ToString()));
            // The accepted customer's report is refused with -1 and a message naming the
            // acceptance.
            Assert.That(new[] { V(refused, "ResultCode"), V(refused, "ResultMessage") }, Is.EqualTo(new[] { "-1", "上报失败[此用户挂接数据已验收]" }));
            // A project without customers answers with a non-OK status, not an empty list.
            Assert.That(Status("GET", "GetHookUserList?projectID=0"), Is.Not.EqualTo(HttpStatusCode.OK), "a project without customers");

            // Customer C9 has no row before this call. The query below then finds one holding the
            // barcode and surveyor sent by this GET.
            Assert.That(V(Get("ReportHookSign?projectID=" + project + "&cid=C9&barcode=B009&Surveyor=" + Uri.EscapeDataString("抄表员") + "&SurveyTime=&MeterReading=3&S_CH=&S_MCID=&URL=&GISX=&GISY=&IsSupplyWater=0"), "ResultCode"), Is.EqualTo("1"));
            Assert.That(Scalar("SELECT BarCode + Surveyor FROM CIV_GCGL_METERPRO_CUSTOMER_WATERINFO WHERE PROJECTID = @p0 AND S_CID = 'C9'", project), Is.EqualTo("B009抄表员"));
        }

        [Test]
        public void AProjectsExtentIsSavedAndReadBack()
        {
            int project = Project(ProjectFlowData.Unique("户表"));
            // This operation answers 0 for success and -1 for a missing project, unlike the 1 used
            // by the state and hook reports.
            Assert.That(V(Get("ReportProjectExtend?projectId=" + project + "&geometryStr=" + Uri.EscapeDataString("1,1;2,2;1,2")), "ResultCode"), Is.EqualTo("0"));
            Assert.That(All(Get("GetProjectExtend?projectId=" + project), "resultContent").Single().Value, Is.EqualTo("1,1;2,2;1,2"));
            // A body wrapped as cb(...) is stored as the JSON inside it, without the callback
            // name.
            Assert.That(V(Xml(Site.Post(Svc + "ReportProjectExtend?projectId=" + project, "cb({\"rings\":[[[3,3],[4,4],[3,4]]]})", "text/plain")), "ResultCode"), Is.EqualTo("0"), "a JSONP body");
            Assert.That(All(Get("GetProjectExtend?projectId=" + project), "resultContent").Single().Value, Is.EqualTo("{\"rings\":[[[3,3],[4,4],[3,4]]]}"));

            Assert.That(V(Get("GetProjectExtend?projectId="), "ResultCode"), Is.EqualTo("-1"), "no project");
            Assert.That(V(Get("ReportProjectExtend?projectId=&geometryStr=1,1"), "ResultCode"), Is.EqualTo("-1"), "no project");
        }

        [Test]
        public void PatrolEventsArePagedAndTheirPlacesGivenForTheHeatMap()
        {
            string reporter = ProjectFlowData.Unique("巡线");
            // Three events on consecutive days at positions 1,1 to 3,3, all under one fresh
            // reporter name that the range filters on.
            for (int i = 1; i <= 3; i++)
                Execute("INSERT INTO CIV_GD_PATROLEVENT (EventState, EventType, Position, Description, ReporterID, ReporterName, ReportTime) VALUES (N'待处理', N'漏水', @p0, @p1, 1, @p2, @p3)",
                    i + "," + i, "第" + i + "件", reporter, "2031-04-0" + i + " 09:00:00");
            string range = "startTime=2031-04-01&endTime=2031-04-30&reporterName=" + Uri.EscapeDataString(reporter);
            XElement page = Get("GetPatrolEventList?pageSize=2&pageIndex=1&" + range);
            Assert.That(V(page, "ResultCode"), Is.EqualTo("3"));
            // Page 1 with a size of 2 holds the two latest events, newest first; ResultCode again
            // carries the total, 3.
            Assert.That(All(page, "PatrolEventItem").Select(e => V(e, "Description")), Is.EqualTo(new[] { "第3件", "第2件" }));
            // The heat map is not paged and returns every position in range, in any order.
            Assert.That(All(Get("GetHeatMapGeometryList?" + range), "HeatMapItem").Select(e => V(e, "geometry")), Is.EquivalentTo(new[] { "1,1", "2,2", "3,3" }));
            // A page size that is not a number ends in a non-OK status.
            Assert.That(Status("GET", "GetPatrolEventList?pageSize=x&pageIndex=1&" + range), Is.Not.EqualTo(HttpStatusCode.OK), "a page size that is no number");
        }
    }
}
