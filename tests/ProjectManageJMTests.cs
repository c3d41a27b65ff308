using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 172 MapgisCity_ProjectManage_JM (Services/MapgisCity_ProjectManage_JM/REST/ProjectManageREST.svc): the manhole cover projects'
    /// boxes on 302's case manager: a project event's work order of the flow 工程信息管理 at its handler's hand and in the overview,
    /// with the project's name, place and type, and an event deleted out of them, on a flow and events the test makes.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectManageJMTests
    {
        private const string Svc = "/Services/MapgisCity_ProjectManage_JM/REST/ProjectManageREST.svc/";
        private const string EventName = "工程信息172", Table = "工程信息管理事件表", Flow = "工程信息管理";
        private const int FlowId = 17201;

        private static XElement DoingBox(int user, string info, string flow = Flow, string isReaded = "")
        {
            XElement box = Xml(Site.Get(Svc + "StardEventDoingBoxForJM?userID=" + user + "&pageSize=10&pageIndex=1&sortFields=承办时间&direction=desc&sysType=&businessType=&operType=&eventState=&flowName=" +
                Uri.EscapeDataString(flow) + "&flowNodeName=&eventInfo=" + Uri.EscapeDataString(info) + "&dateFrom=&dateTo=&isReaded=" + isReaded));
            Assert.That(V(box, "statusCode"), Is.EqualTo("0000"), V(box, "errMsg"));
            return box;
        }

        private static XElement[] Doing(int user, string info)
        {
            return All(DoingBox(user, info), "ProCaseItem");
        }

        // Of this event type only: the overview unions the main table of every event type it takes, and other
        // fixtures configure event types whose tables this database does not hold.
        private static XElement[] Overview(string info)
        {
            XElement box = Xml(Site.Get(Svc + "GetCaseOverviewBoxWithPagingForJM?pageSize=10&pageIndex=1&sortFields=事件编号&direction=desc&sysType=&eventType=" + Uri.EscapeDataString(EventName) +
                "&businessType=&operType=&station=&eventState=&eventInfo=" + Uri.EscapeDataString(info) + "&dateFrom=&dateTo=&flowName=" + Uri.EscapeDataString(Flow) + "&flowNodeName="));
            Assert.That(V(box, "statusCode"), Is.EqualTo("0000"), V(box, "errMsg"));
            return All(box, "ProCaseItem");
        }

        [Test]
        public void AProjectsWorkOrderIsInItsHandlersBoxAndTheOverviewUntilDeleted()
        {
            // The case manager's upgrade makes the time limit records that the doing box counts (062's CaseManager/Initialization.cs).
            Execute("IF OBJECT_ID('工单时限记录表') IS NULL CREATE TABLE [工单时限记录表] ([ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY, [规则ID] bigint NULL, [工单编号] varchar(50) NULL, " +
                "[开始时间] datetime NULL, [预计完成时间] datetime NULL, [实际完成时间] datetime NULL, [现状标志] int NULL)");
            CaseFlows.Make(FlowId, Flow, new[] { "登记", "现场核实", "归档" }, "ABA");
            CaseFlows.Configure(EventName, Table, Flow, "", Table, "登记", "工程名称,工程地点,工程类型", "现场核实", "工程类型");
            Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'工程地点' WHERE 事件名称 = @p0", EventName);
            string code = ProjectFlowData.Unique("JM");
            string project = "井盖更换" + code;
            Execute("INSERT INTO " + Table + " (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, 是否删除) VALUES (@p0, @p1, N'待处理', N'测试甲', GETDATE(), 0)", code, EventName);
            string made = CaseFlows.Step(Flow, "登记", "", code, EventName, Table, UserA, CaseFlows.Activity(FlowId, 1), UserB, "工程名称", project, "工程地点", "人民路", "工程类型", "井盖");
            Assert.That(made, Does.Contain("\"errMsg\":\"\""), made);

            XElement item = Doing(UserB, project).Single();
            Assert.That(new[] { V(item, "EventCode"), V(item, "工程名称"), V(item, "工程地点"), V(item, "ActiveName") }, Is.EqualTo(new[] { code, project, "人民路", "现场核实" }));
            Assert.That(Doing(UserA, project), Is.Empty, "not at A's hand");
            XElement read = DoingBox(UserB, project, Flow, "1");
            Assert.That(new[] { All(read, "ProCaseItem").Length.ToString(), V(read, "totalRcdNum") }, Is.EqualTo(new[] { "0", "0" }), "not yet read by B: the total counts the rows returned");
            Assert.That(All(DoingBox(UserB, project, "无此流程172"), "ProCaseItem"), Is.Empty, "a flow no event takes");
            Assert.That(Overview(project).Select(i => V(i, "EventCode")), Is.EqualTo(new[] { code }));

            JObject deleted = JObject.Parse(Site.Get(Svc + "DeleteProjectItem?eventCode=" + code + "&caseNo="));
            Assert.That((string)deleted["statusCode"], Is.EqualTo("0000"), deleted.ToString());
            Assert.That(Doing(UserB, project), Is.Empty);
            Assert.That(Overview(project), Is.Empty);
            Assert.That((string)JObject.Parse(Site.Get(Svc + "DeleteProjectItem?eventCode=none&caseNo="))["statusCode"], Is.EqualTo("1001"), "no such event");
        }
    }
}
