/*
 * Integration tests for the ObreRel project-management REST service, each run against a live
 * database. Each test seeds its own rows through Execute or Scalar, whose @p0, @p1… placeholders
 * take the extra arguments in order. It then calls one operation by a relative URL. XML answers
 * are read through Get, Xml and All, and JSON answers through JObject or JArray. Results are
 * projected into joined strings and compared with an exact expected sequence, and refusals are
 * checked by their status codes. Seeded keys are either unique names from ProjectFlowData.Unique
 * or fixed ids that are deleted first, so a rerun starts from the same rows.
 */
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
    /// 173 ObreRel (Services/ObreRel/REST/ProjectManageREST.svc): the planned projects and the money plans listed by their words and
    /// dates, the building water-well main tasks with their tasks fed back, and a user's tasks of the business through 302's
    /// YangHuTaskList.FetchYHTaskList (302's FetchYHTaskList operation, which 173's water-well lists call), the patrol statistics;
    /// on rows and a maintenance business the test puts in.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ObreRelTests
    {
        /// <summary>
        /// Base path of the service. Get and most direct Site.Get calls prefix it; the
        /// FetchYHTaskList URL further down is absolute because it targets another service.
        /// </summary>
        private const string Svc = "/Services/ObreRel/REST/ProjectManageREST.svc/";
        /// <summary>
        /// Business name used both as the key of the 设备养护配置表 row and as the bizName query value.
        /// Its configuration row is deleted before it is inserted, so exactly one row matches.
        /// </summary>
        private const string Biz = "W173水暖井";

        /// <summary>
        /// Appends the operation, with its query string, to Svc and parses the reply as XML.
        /// Operations that answer JSON are called through Site.Get and JObject.Parse instead.
        /// </summary>
        private static XElement Get(string operation)
        {
            return Xml(Site.Get(Svc + operation));
        }

        [Test]
        public void APatrolMansEventsAreListed()
        {
            // Clears the reporter's earlier events so that the expected list stays at exactly one
            // code across reruns.
            Execute("DELETE FROM CIV_GD_PATROLEVENT WHERE REPORTERID = 17391");
            // Of the three events, only the first is both of the listed kind and has EXIST = 1.
            // The second has another type and class, and the third is flagged EXIST = 0.
            Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTCODE, EVENTTYPE, EVENTCLASS, EVENTSTATE, REPORTERID, REPORTERNAME, ADDRESS, REPORTTIME, EXIST) VALUES " +
                "('E17391', N'漏水', N'明漏173', N'待处理', 17391, N'巡查员173', N'东路1号', '2031-07-02 09:00:00', 1), ('E17392', N'管网普查', N'普查173', N'待处理', 17391, N'巡查员173', N'东路2号', '2031-07-02 10:00:00', 1), " +
                "('E17393', N'漏水', N'明漏173', N'待处理', 17391, N'巡查员173', N'东路3号', '2031-07-02 11:00:00', 0)");
            // The {0} slot takes the reporter id, and the other filters are left empty. The range
            // ends on the day of the reports, and an event timed in the morning of dateTo is still
            // expected, so the end day counts whole.
            string list = "EventManage/GetEventInfoList?reporterID={0}&dateFrom=2031-07-01&dateTo=2031-07-02&eventType=&eventClass=&eventInfo=";
            // This operation answers JSON. The rows are under "getMe", and a refusal carries its
            // status under "say".
            JObject events = JObject.Parse(Site.Get(Svc + string.Format(list, "17391")));
            // Projects each returned event to "code/address", so a wrong row or a wrong field
            // shows up in one string comparison.
            Assert.That(events["getMe"].Select(e => (string)e["EventCode"] + "/" + (string)e["Address"]), Is.EqualTo(new[] { "E17391/东路1号" }), events.ToString());
            // Refused: a reporter with no events (the census and the deleted ones are none of the list).
            Assert.That((string)JObject.Parse(Site.Get(Svc + string.Format(list, "17399")))["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void TheCustomerFlowsCasesAreCountedInTheDays()
        {
            // Two cases of a customer service flow begun in the days asked, one before them; a flow of another business is not counted.
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID IN (17395, 17396); DELETE FROM FLOW_CASEINFO WHERE 流程ID IN (17395, 17396); DELETE FROM 工单事件流程配置表 WHERE 流程名称 IN (N'W173报装', N'W173巡检')");
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称) VALUES (17395, N'W173报装'), (17396, N'W173巡检')");
            // The mapping ties each flow to a business type. Only the 客户服务 flow is expected in the
            // overview, so the 巡检 flow serves as the "other business".
            Execute("INSERT INTO 工单事件流程配置表 (业务类型, 事件名称, 流程名称) VALUES (N'客户服务', N'W173报装', N'W173报装'), (N'巡检', N'W173巡检', N'W173巡检')");
            // Cases 1 and 2 begin inside the asked month, case 3 begins the day before it starts,
            // and case 4 belongs to the other flow. That gives 2 counted cases for W173报装.
            Execute("INSERT INTO FLOW_CASEINFO (案件编号, 案件名称, 流程ID, 开始时间) VALUES ('W173-1', N'W173报装', 17395, '2031-08-02'), ('W173-2', N'W173报装', 17395, '2031-08-03'), " +
                "('W173-3', N'W173报装', 17395, '2031-07-30'), ('W173-4', N'W173巡检', 17396, '2031-08-02')");
            XElement counts = Get("CaseManage/GetFlowOverviewNum?dateFrom=2031-08-01&dateTo=2031-08-31");
            // The database is shared, so rows are filtered to the W173 prefix before comparing.
            // Each row is rendered as "Status/Num".
            Assert.That(All(counts, "EventItemState").Where(c => V(c, "Status").StartsWith("W173")).Select(c => V(c, "Status") + "/" + V(c, "Num")), Is.EqualTo(new[] { "W173报装/2" }), counts.ToString());
            // Refused: days with no case.
            Assert.That(V(Get("CaseManage/GetFlowOverviewNum?dateFrom=1999-01-01&dateTo=1999-01-02"), "statusCode"), Is.EqualTo("1004"));
        }

        [Test]
        public void PlannedProjectsAndMoneyPlansAreListedByWordsAndDates()
        {
            // A unique project name keeps the eventInfo filter from matching rows left by other
            // tests or earlier runs.
            string name = ProjectFlowData.Unique("厂区改造");
            // One planned project starting on the first day of the month, with total investment
            // 500. Its start date decides which month's query finds it.
            Execute("INSERT INTO 工程计划事件表 (工程编号, 项目名称, 项目性质, 计划开工时间, 总投资) VALUES (@p0, @p1, N'新建', '2031-03-01', '500')", name + "-1", name);
            // One money-income plan row for the same project name, dated mid-month, so the March
            // query on the income list should count it once.
            Execute("INSERT INTO 资金收入计划明细表 (编号, 项目名称, 合同名称, 本月计划收入, 日期) VALUES (@p0, @p1, N'供水合同', '80', '2031-03-15')", name + "-2", name);
            // Shared paging: page 1 of size 10, sorted by ID descending. Each list query appends
            // its own filters.
            string page = "pageSize=10&pageIndex=1&sortFields=ID&direction=desc";
            XElement projects = Get("ProjectManage/GetYearProjectWithPaging?" + page + "&eventInfo=" + Uri.EscapeDataString(name) + "&dateFrom=2031-03-01&dateTo=2031-03-31");
            // AllInvest echoes 总投资, so exactly one model with "500" shows that the name and date
            // filters selected only this run's row.
            Assert.That(All(projects, "YearProjectModel").Select(p => V(p, "AllInvest")), Is.EqualTo(new[] { "500" }), projects.ToString());
            Assert.That(V(projects, "totalRcdNum"), Is.EqualTo("1"));
            // The same name with an April range must find nothing, because the project is planned
            // to start in March.
            Assert.That(All(Get("ProjectManage/GetYearProjectWithPaging?" + page + "&eventInfo=" + Uri.EscapeDataString(name) + "&dateFrom=2031-04-01&dateTo=2031-04-30"), "YearProjectModel"), Is.Empty, "planned to start before");
            XElement income = Get("ProjectManage/GetMoneyIncomeWithPaging?" + page + "&info=" + Uri.EscapeDataString(name) + "&dateFrom=2031-03-01&dateTo=2031-03-31");
            Assert.That(V(income, "totalRcdNum"), Is.EqualTo("1"), income.ToString());
        }

        [Test]
        public void ThePaymentResearchAndAssetPlansAreListedAndTheYearsProjectsExportedAndDeleted()
        {
            string name = ProjectFlowData.Unique("资金计划");
            // The payment and research tables take the unique name as both 编号 and 项目名称. @p0
            // appears twice but is bound to one argument.
            Execute("INSERT INTO 资金支出计划明细表 (编号, 项目名称, 本月计划付款, 日期) VALUES (@p0, @p0, '60', '2031-03-15')", name);
            Execute("INSERT INTO 科研经费明细表 (编号, 项目名称, 本月计划额, 日期) VALUES (@p0, @p0, '20', '2031-03-15')", name);
            // The fixed-asset table is matched on 资产名称, so the info filter has to search that
            // column for this row to be counted.
            Execute("INSERT INTO 固定无形资产资金计划明细表 (资产名称, 本月计划额, 日期) VALUES (@p0, '30', '2031-03-15')", name);
            // The query deliberately ends with "dateTo=" so that the loop can append the month's
            // last day. The same string is reused for all three lists.
            string page = "?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&info=" + Uri.EscapeDataString(name) + "&dateFrom=2031-03-01&dateTo=";
            foreach (string list in new[] { "GetMoneyPayWithPaging", "GetResearchFundWithPaging", "GetFixedAssetsWithPaging" })
            {
                XElement march = Get("ProjectManage/" + list + page + "2031-03-31");
                Assert.That(V(march, "totalRcdNum"), Is.EqualTo("1"), list + march);
                // Replace moves dateFrom to April, and the appended value closes April. Each list
                // must then report 0, which shows the mid-March rows are filtered by date and not
                // only by name.
                Assert.That(V(Get("ProjectManage/" + list + page.Replace("2031-03-01", "2031-04-01") + "2031-04-30"), "totalRcdNum"), Is.EqualTo("0"), list + ": another month");
            }

            // Inserts a year-plan row and reads back its identity through SCOPE_IDENTITY. The id
            // is needed later to delete it.
            int id = Convert.ToInt32(Scalar("INSERT INTO 工程年度计划 (工程编号, 项目名称, 计划开始时间) VALUES (@p0, @p0, '2031-03-02'); SELECT SCOPE_IDENTITY()", name));
            // Export filtered by the same name and March range. choseData also carries the name,
            // and the answer must hold one string that mentions the year-plan sheet.
            XElement exported = Get("ProjectManage/ExportYearProjectInfo?eventState=&eventInfo=" + Uri.EscapeDataString(name) + "&dateFrom=2031-03-01&dateTo=2031-03-31&choseData=" + Uri.EscapeDataString(name));
            Assert.That(V(exported, "statusCode"), Is.EqualTo("0000"), exported.ToString());
            Assert.That(All(exported, "string").Single().Value, Does.Contain("年度计划表信息"));
            // Only the row's absence is asserted afterwards; the reply to the delete call is not
            // checked.
            Get("ProjectManage/DeleteYearProjectInfo?ID=" + id);
            Assert.That(Scalar("SELECT COUNT(*) FROM 工程年度计划 WHERE ID = @p0", id).ToString(), Is.EqualTo("0"));
        }

        [Test]
        public void AProjectsFlowStepsAndRecordsAreShown()
        {
            // A fixed flow id whose activity ids follow flowId * 10 + node number, for example
            // 17301011 for node 1.
            const int flowId = 1730101;
            string flow = ProjectFlowData.Unique("O173流程"), caseNo = ProjectFlowData.Unique("O173GC");
            // Clears nodes and flow header of this id before reseeding, so the node list below
            // holds exactly three nodes.
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, @p1, 1)", flowId, flow);
            // @p2 is used twice, so each node's 节点ID and 序号 are equal; the node order is therefore
            // 1, 2, 3.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (@p0, @p1, @p2, @p3, @p2)";
            Execute(node, flowId * 10 + 1, flowId, 1, "工程立项");
            Execute(node, flowId * 10 + 2, flowId, 2, "施工");
            Execute(node, flowId * 10 + 3, flowId, 3, "验收");
            // The work-order status row stays open (是否结束 = 0), so the case counts as in progress.
            Execute("INSERT INTO 工单流程状态表 (工单编号, 流程名称, 是否结束) VALUES (@p0, @p1, 0)", caseNo, flow);
            // The case is currently at 施工. The process list must therefore show that node as 在办
            // and the later node as 待办.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称) VALUES (@p0, @p1, @p2, N'施工')", flowId, caseNo, flow);
            // A history record of the first node done by the seeded handler. It supplies the 已办
            // state and the undertaker name for 工程立项.
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 流程名称, 节点名称, 移交方向, 操作人部门, 操作人名称, 操作时间, 描述) VALUES (@p0, @p1, N'工程立项', 1, N'工程部', N'测试甲', '2031-03-02 10:00:00', N'同意')", caseNo, flow);
            try
            {
                // The node list for the flow leaves out the first, project-creation node and
                // returns the other two in sequence order.
                Assert.That(All(Get("ProjectManage/GetFlowNodeNameList?flowName=" + Uri.EscapeDataString(flow)), "string").Select(e => e.Value), Is.EqualTo(new[] { "施工", "验收" }), "its nodes but the project's own");
                XElement steps = Get("ProjectManage/GetProjectProcessList?caseNo=" + caseNo);
                // Each step is rendered as "name/state/undertaker". Only the finished step has an
                // undertaker; the current and future steps end with an empty one.
                Assert.That(All(steps, "ProjectProcessModel").Select(m => V(m, "NodeName") + "/" + V(m, "NodeState") + "/" + V(m, "Undertaker")),
                    Is.EqualTo(new[] { "工程立项/已办/测试甲", "施工/在办/", "验收/待办/" }), steps.ToString());
                // An empty case number is refused with 2001, a different code from the
                // table-record check below.
                Assert.That(V(Get("ProjectManage/GetProjectProcessList?caseNo="), "statusCode"), Is.EqualTo("2001"));
                // tableName holds two comma-separated tables. The status table has a row for the
                // case and the other table does not, so the flags come back 1 and 0 in the order
                // asked.
                XElement records = Get("ProjectManage/GetTableRecordAndID?caseNo=" + caseNo + "&tableName=" + Uri.EscapeDataString("工单流程状态表,户表报装事件表"));
                Assert.That(All(records, "TableAndIDModel").Select(m => V(m, "tableName") + V(m, "isExsist")), Is.EqualTo(new[] { "工单流程状态表1", "户表报装事件表0" }), records.ToString());
                // Without a case number the record lookup refuses with 1001, even with a table
                // name given.
                Assert.That(V(Get("ProjectManage/GetTableRecordAndID?caseNo=&tableName=x"), "statusCode"), Is.EqualTo("1001"));
            }
            finally
            {
                // FLOWDOINGCASE is not cleared at the start of the test, so its fixed-ID row is
                // removed here whether or not the assertions passed.
                Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = @p0", flowId);
            }
        }

        [Test]
        public void TheCaseOverviewBoxListsTheConfiguredBusinesssCases()
        {
            // A business configured in 工单事件配置表: its event kept in the planned projects' table, its case at a step of its flow.
            const int flowId = 1730201;
            // These names and ids are fixed rather than unique, so every table they touch is
            // cleared first in the next two statements.
            const string biz = "W173概览", evt = "W173计划事件", flow = "W173计划流程", caseNo = "W173C-1";
            Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0; DELETE FROM 工程计划事件表 WHERE 事件名称 = @p1; DELETE FROM 工单流程状态表 WHERE 工单编号 = @p2; DELETE FROM LANDFLOWGLOB WHERE 案件编号 = @p2", biz, evt, caseNo);
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p1; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p1", flowId, flow);
            // The event config points to 工程计划事件表, with 项目名称 as its summary field. Its permission
            // ",工程管理" matches the sysType passed to the box queries below.
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES ('W173', @p0, @p1, N'工程计划事件表', N'项目名称', N',工程管理', 0, 1)", biz, evt);
            Execute("INSERT INTO 工程计划事件表 (事件名称, 事件编号, 事件状态, 上报人名称, 处理站点, 上报时间, 项目名称, 负责人) VALUES (@p0, 'W173E-1', N'处理中', N'计划员173', N'东站173', '2031-09-01 08:00:00', N'东路改管173', N'负责人173')", evt);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, @p1, 1)", flowId, flow);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (@p0, @p1, 1, N'计划审核', 1)", flowId * 10 + 1, flowId);
            // The node configuration gives 计划审核 the operation type 审核, which the box reports as
            // OperType.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (@p0, N'计划审核', N'审核')", flow);
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'plan.html')", flow);
            // Parameters are bound in order: @p0 is the flow, @p1 the business and @p2 the event,
            // so the VALUES list reads business, event, flow.
            Execute("DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0; INSERT INTO 工单事件流程配置表 (业务类型, 事件名称, 流程名称) VALUES (@p1, @p2, @p0)", flow, biz, evt);
            // The status row links event code W173E-1 to case W173C-1. This is how the box joins
            // the planned-project row to its case.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES ('W173E-1', @p0, @p1, @p2, 0)", caseNo, evt, flow);
            // Current step row: ID0 = flowId * 100 = 173020100, activity 17302011 (node 1),
            // handler 17391, 历史标志 0. It places the case at 计划审核 for user 17391.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志) VALUES (@p0, @p1, @p2, @p3, 17391, '2031-09-01 09:00:00', 0)", flowId * 100, caseNo, flowId, flowId * 10 + 1);
            // The box URL keeps one {0} slot for the business type and leaves every other filter
            // empty.
            string box = "ProjectManage/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=ID0&direction=desc&sysType=" + Uri.EscapeDataString("工程管理") +
                "&eventType=&businessType={0}&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&flowName=&flowNodeName=";
            XElement cases = Get(string.Format(box, Uri.EscapeDataString(biz)));
            // Summary equals 项目名称 because the configured summary field is 项目名称. ActiveName comes
            // from the node and OperType from the node configuration.
            Assert.That(All(cases, "ProjectItem").Select(c => V(c, "CaseNo") + "/" + V(c, "ActiveName") + "/" + V(c, "项目名称") + "/" + V(c, "OperType") + "/" + V(c, "Summary")),
                Is.EqualTo(new[] { "W173C-1/计划审核/东路改管173/审核/东路改管173" }), cases.ToString());
            // The year's plan box: the planned project with its case at its step (its summary field a field of the table's configuration).
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'工程计划事件表' AND 字段名 = N'项目名称'; INSERT INTO 工单表字段配置表 (表名, 字段名) VALUES (N'工程计划事件表', N'项目名称')");
            // The year-plan box filters on the project name through eventInfo. It uses page size
            // and index 0 and empty sort fields, unlike the case box.
            string plans = "ProjectManage/GetAnnualPlanBoxWithPaging?pageSize=0&pageIndex=0&sortFields=&direction=&sysType=" + Uri.EscapeDataString("工程管理") +
                "&eventType=&businessType={0}&operType=&station=&eventState=&eventInfo=" + Uri.EscapeDataString("东路改管173") + "&dateFrom=&dateTo=&flowName=&flowNodeName=&caseState=&userId=&projectState=&isReport=";
            XElement plan = Get(string.Format(plans, Uri.EscapeDataString(biz)));
            // The plan row reports the current step's node as 处理环节 next to the project's 负责人.
            Assert.That(All(plan, "AnnualPlan").Select(p => V(p, "项目名称") + "/" + V(p, "处理环节") + "/" + V(p, "负责人")), Is.EqualTo(new[] { "东路改管173/计划审核/负责人173" }), plan.ToString());
            // The done box of the user who did the step before it.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 已办事件, 现状标志, 历史标志) VALUES (@p0, @p1, @p2, @p3, 17392, '2031-09-01 08:00:00', '2031-09-01 09:00:00', N'已办', 0, 1)", flowId * 100 - 1, caseNo, flowId, flowId * 10 + 1);
            // {0} in the path takes the user id; the business is fixed in the query.
            string doneBox = "Maintenance/{0}/StardEventDoneBox?pageSize=10&pageIndex=1&sortFields=ID0&direction=desc&sysType=" + Uri.EscapeDataString("工程管理") + "&eventType=&businessType=" + Uri.EscapeDataString(biz) +
                "&flowName=&flowNodeName=&eventState=&eventInfo=&dateFrom=&dateTo=&caseState=";
            // A second event of the business, kept in a table of its own without the deleted flag: the flag is added and the box still answers.
            string bare = ProjectFlowData.Unique("W173事件表");
            // The second event's table is created with no deleted-flag column. After the done box
            // runs, the existing comment's expectation is that the flag has been added.
            Execute("CREATE TABLE [" + bare + "] (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 nvarchar(50), 事件状态 nvarchar(50), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 nvarchar(200))");
            // Configures that table as a second event of the same business with an empty summary
            // field, so the box has to handle both events in one query.
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES ('W173', @p0, @p1, @p2, N'', N',工程管理', 0, 1)", biz, evt + "乙", bare);
            Execute("INSERT INTO 工单事件流程配置表 (业务类型, 事件名称, 流程名称) VALUES (@p0, @p1, @p2)", biz, evt + "乙", flow);
            // User 17392 did the earlier step, so its done box lists the case once with its event
            // code.
            XElement done = Get(string.Format(doneBox, 17392));
            Assert.That(All(done, "CaseItem").Select(c => V(c, "CaseNo") + "/" + V(c, "EventCode")), Is.EqualTo(new[] { "W173C-1/W173E-1" }), done.ToString());
            // User 17391 holds the open step with 历史标志 0, which does not count as done.
            Assert.That(All(Get(string.Format(doneBox, 17391)), "CaseItem"), Is.Empty, "the step at hand is not done");
            // None: a business no row configures.
            XElement none = Get(string.Format(box, "W173none"));
            // An unconfigured business is not refused: it answers 0000 with a total of 0 and no
            // items, and the three values are joined into one string.
            Assert.That(V(none, "statusCode") + "|" + V(none, "totalRcdNum") + "|" + All(none, "ProjectItem").Length, Is.EqualTo("0000|0|0"), none.ToString());
            none = Get(string.Format(plans, "W173none"));
            Assert.That(V(none, "statusCode") + "|" + V(none, "totalRcdNum") + "|" + All(none, "AnnualPlan").Length, Is.EqualTo("0000|0|0"), none.ToString());
        }

        [Test]
        public void TheEventBoxListsAndCountsTheEventsAUserMayBegin()
        {
            // A project business's event, begun at the first step of its flow by the user's group, handled at the user's station.
            const int flowId = 1730301, user = 17394, group = 17394, station = 17395;
            const string biz = "W173编报", evt = "W173编报事件", flow = "W173编报流程";
            Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0; DELETE FROM 工程计划事件表 WHERE 事件名称 = @p1; DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p2; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p2", biz, evt, flow);
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p1; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId, flowId * 10 + 1);
            // Clears the user, the user's roles and both groups, so the role inserts below do not
            // duplicate.
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p1, @p2)", user, group, station);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'编报员173')", user);
            // Group type 1 is the plain group that may begin the flow. Type 2 is the station
            // group, whose name matches the first event's 处理站点.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'W173编报组', 1), (@p1, N'站点_W173', 2)", group, station);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1), (@p0, @p2)", user, group, station);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, @p1, 1)", flowId, flow);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 序号) VALUES (@p0, @p1, 1, N'编报', 1, 1)", flowId * 10 + 1, flowId);
            // The purview gives the plain group the right to act at the flow's first node
            // (activity 17303011), which is what lets the user begin this business.
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", flowId * 10 + 1, group);
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'plan.html')", flow);
            Execute("INSERT INTO 工单事件流程配置表 (业务类型, 事件名称, 流程名称) VALUES (@p0, @p1, @p2)", biz, evt, flow);
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES ('W173B', @p0, @p1, N'工程计划事件表', N'项目名称', N',工程管理', 0, 1)", biz, evt);
            // Two events of the business: B-1 is 待处理 at the user's station and B-2 is 已处理 at
            // another station. Only B-1 is expected in the box.
            Execute("INSERT INTO 工程计划事件表 (事件名称, 事件编号, 事件状态, 上报人名称, 处理站点, 上报时间, 更新时间, 项目名称, 负责人, 总投资) VALUES " +
                "(@p0, 'W173B-1', N'待处理', N'编报员173', N'站点_W173', '2031-10-01 08:00:00', '2031-10-01 08:00:00', N'西路改管173', N'负责人173', '300'), " +
                "(@p0, 'W173B-2', N'已处理', N'编报员173', N'站点_他站173', '2031-10-02 08:00:00', '2031-10-02 08:00:00', N'北路改管173', N'负责人173', '200')", evt);
            // The template starts with "&" so it can follow "area=" in the box URL. The export
            // call below drops that first character.
            string query = "&sortFields=ID&direction=desc&userID={0}&businessType=" + Uri.EscapeDataString(biz) + "&eventState=&eventName=&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sysType=" + Uri.EscapeDataString("工程管理");
            XElement box = Get("ProjectManage/GetEventBoxWithPagingForTJ?pageSize=10&pageIndex=1&area=" + string.Format(query, user));
            Assert.That(All(box, "EventItemInfo").Select(e => V(e, "EventCode") + "/" + V(e, "项目名称") + "/" + V(e, "Summary")), Is.EqualTo(new[] { "W173B-1/西路改管173/西路改管173" }), box.ToString());
            // The counts call takes the same filters minus the sort pair, which is removed by
            // Replace.
            XElement counts = Get("ProjectManage/GetEventBoxStateNumForTJ?" + string.Format(query, user).Replace("&sortFields=ID&direction=desc", ""));
            // Does.Contain is used because the count list may hold other states besides 待处理.
            Assert.That(All(counts, "EventItemState").Select(c => V(c, "Status") + "/" + V(c, "Num")), Does.Contain("待处理/1"), counts.ToString());
            // Substring(1) strips the leading "&" so the query starts right after "?". The answer
            // is a file name with an Excel extension.
            Assert.That(V(Get("ProjectManage/ExportEventBoxInfoForTJ?" + string.Format(query, user).Substring(1)), "string"), Does.EndWith(".xls").Or.EndWith(".xlsx"));
            // A second event of the business, kept in a table without the projects' fields: left out of the box.
            Execute("INSERT INTO 工单事件流程配置表 (业务类型, 事件名称, 流程名称) VALUES (@p0, @p1, @p2)", biz, evt + "乙", flow);
            // The second event is kept in 户表报装申请 with summary field 工程名称. The box must still
            // return only B-1.
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES ('W173B', @p0, @p1, N'户表报装申请', N'工程名称', N',工程管理', 0, 1)", biz, evt + "乙");
            box = Get("ProjectManage/GetEventBoxWithPagingForTJ?pageSize=10&pageIndex=1&area=" + string.Format(query, user));
            Assert.That(All(box, "EventItemInfo").Select(e => V(e, "EventCode")), Is.EqualTo(new[] { "W173B-1" }), box.ToString());
            // None: a user whose groups may begin none of its flows has no events.
            XElement none = Get("ProjectManage/GetEventBoxWithPagingForTJ?pageSize=10&pageIndex=1&area=" + string.Format(query, 17399));
            Assert.That(V(none, "statusCode") + "|" + V(none, "totalRcdNum") + "|" + All(none, "EventItemInfo").Length, Is.EqualTo("0000|0|0"), none.ToString());
        }

        [Test]
        public void TheBuildingPatrolsFeedbackIsCountedByPerson()
        {
            // Only this test's task codes are removed. The ledger row below is inserted fresh on
            // every run.
            Execute("DELETE FROM 楼宇水暖井任务表 WHERE 任务编号 LIKE 'FK173-%'");
            int well = Convert.ToInt32(Scalar("INSERT INTO 楼宇水暖井台账表 (设备名称, GIS编号) VALUES (N'反馈井173', 'G173'); SELECT SCOPE_IDENTITY()"));
            string task = "INSERT INTO 楼宇水暖井任务表 (任务编号, 计划ID, 是否存在, 反馈人, 开始时间) VALUES (@p0, @p1, @p2, @p3, @p4)";
            // Feedback by person: 甲 has two tasks in the month; 乙 has one counted task, one with
            // 是否存在 = 0 and one in the next month. That gives 2 and 1.
            Execute(task, "FK173-1", well, 1, "反馈员173甲", "2031-11-02 08:00:00");
            Execute(task, "FK173-2", well, 1, "反馈员173甲", "2031-11-03 08:00:00");
            Execute(task, "FK173-3", well, 1, "反馈员173乙", "2031-11-04 08:00:00");
            Execute(task, "FK173-4", well, 0, "反馈员173乙", "2031-11-04 08:00:00");
            Execute(task, "FK173-5", well, 1, "反馈员173乙", "2031-12-04 08:00:00");
            XElement total = Get("CaseManage/StationFeedBackManTotal?dateFrom=2031-11-01&dateTo=2031-11-30&type=" + Uri.EscapeDataString("楼宇巡检"));
            // The reply is an XML string wrapping a JSON array of people with 人员名称 and 反馈量.
            JArray people = JArray.Parse(All(total, "string").Single().Value);
            // Filters to this test's people and sorts ordinally, so the comparison does not depend
            // on the order the service returns.
            Assert.That(people.Where(p => ((string)p["人员名称"]).StartsWith("反馈员173")).Select(p => (string)p["人员名称"] + "/" + (string)p["反馈量"]).OrderBy(p => p, StringComparer.Ordinal),
                Is.EqualTo(new[] { "反馈员173乙/1", "反馈员173甲/2" }), total.ToString());
            // Refused: days with no feedback give nothing.
            Assert.That(All(Get("CaseManage/StationFeedBackManTotal?dateFrom=1999-11-01&dateTo=1999-11-30&type=" + Uri.EscapeDataString("楼宇巡检")), "string").SelectMany(e => JArray.Parse(e.Value)), Is.Empty);
        }

        [Test]
        public void WaterWellTasksAreGatheredAndAUsersTasksListed()
        {
            EnsureUsers();
            Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", Biz);
            // Configures the business: the ledger and task tables, the mobile list fields 任务编号 and
            // 水表编号, and 任务编号 as the task field set.
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 手持任务列表字段, 任务字段集) VALUES (@p0, N'楼宇水暖井台账表', N'楼宇水暖井任务表', N'任务编号,水表编号', N'任务编号')", Biz);
            foreach (var f in new[] { new[] { "楼宇水暖井任务表", "任务编号" }, new[] { "楼宇水暖井台账表", "水表编号" } })
            {
                // Delete then insert keeps exactly one field-config row for each table and field
                // pair.
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0 AND 字段名 = @p1", f[0], f[1]);
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p1, N'任务', N'文本', N'文本框', 0, '', 1, 1)", f[0], f[1]);
            }
            string meter = ProjectFlowData.Unique("SB");
            int well = Convert.ToInt32(Scalar("INSERT INTO 楼宇水暖井台账表 (设备名称, 水表编号) VALUES (N'一号井', @p0); SELECT SCOPE_IDENTITY()", meter));
            // Task template returning the new identity. @p2 is 是否完成, @p3 the handler list and @p4
            // the audit state.
            string task = "INSERT INTO 楼宇水暖井任务表 (任务编号, 计划ID, 是否存在, 是否完成, 任务养护人, 开始时间, 审核状态) VALUES (@p0, @p1, 1, @p2, @p3, '2031-05-01', @p4); SELECT SCOPE_IDENTITY()";
            int done = Convert.ToInt32(Scalar(task, meter + "-1", well, 1, "测试甲", "已完成"));
            // The open task lists two handlers separated by a comma, with user A's name second, so
            // the user match must find a name inside a list.
            int open = Convert.ToInt32(Scalar(task, meter + "-2", well, 0, "测试乙,测试甲", "已分派"));
            // This task belongs only to the other user, so it must not appear in user A's lists.
            int others = Convert.ToInt32(Scalar(task, meter + "-3", well, 0, "测试乙", "已分派"));
            Execute("DELETE FROM 楼宇水暖井主任务表 WHERE 执行人ID = ',9501,'");
            // The main task's 任务ID holds the done and open ids joined by a comma, and its executor
            // id is wrapped in commas.
            Execute("INSERT INTO 楼宇水暖井主任务表 (任务名称, 任务ID, 执行人ID, 执行人) VALUES (N'五月巡查', @p0, ',9501,', N'测试甲')", done + "," + open);

            XElement main = All(Get("Maintenance/" + UserA + "/GetWaterWellMainTasksList"), "WaterWellMainTaskModel").Single();
            // Of the two sub-tasks, the completed one counts as fed back and the open one as not,
            // so the counts are 1 and 1.
            Assert.That(new[] { V(main, "taskName"), V(main, "feedbackSubTaskCount"), V(main, "unFeedbackSubTaskCount") }, Is.EqualTo(new[] { "五月巡查", "1", "1" }));

            // Absolute path to the case-manage service. {0} is the user id and {1} the task type;
            // codes sort by 任务编号 within the month.
            string list = "/Services/TelnoDex/REST/CaseManageREST.svc/FetchYHTaskList?bizName=" + Uri.EscapeDataString(Biz) + "&userID={0}&position=&condition=&taskType={1}&pageSize=0&pageIndex=0&sort=" +
                Uri.EscapeDataString("任务编号") + "&dateFrom=2031-05-01&dateTo=2031-05-31&accountFilterFields=";
            JObject all = JObject.Parse(Site.Get(string.Format(list, UserA, "1")));
            Assert.That((int)all["ResultCode"], Is.EqualTo(200), all.ToString());
            Assert.That(all["DataList"].Select(t => (string)t["TaskCode"]), Is.EqualTo(new[] { meter + "-1", meter + "-2" }), "测试甲's tasks; a module number selects no state");
            // MobileRow carries the configured mobile list fields, and the ledger's 水表编号 makes the
            // meter value appear there.
            Assert.That(all["DataList"][0]["MobileRow"].Select(c => (string)c["FieldValue"]), Does.Contain(meter));
            // A state name as taskType narrows the list to tasks in that audit state, here only
            // the open task.
            JObject dispatched = JObject.Parse(Site.Get(string.Format(list, UserA, Uri.EscapeDataString("已分派"))));
            Assert.That(dispatched["DataList"].Select(t => (int)t["ID"]), Is.EqualTo(new[] { open }));
            // User 0 is answered with ResultCode -100 instead of an empty list.
            Assert.That((int)JObject.Parse(Site.Get(string.Format(list, 0, "1")))["ResultCode"], Is.EqualTo(-100), "no user");
            // 173's own lists of the tasks asked for by their IDs, and by the well's meter.
            string wells = "Maintenance/" + UserA + "/GetWaterWell{0}bizName=" + Uri.EscapeDataString(Biz) + "&subTaskIDs={1}&position=&condition=&taskType=1&sort=" + Uri.EscapeDataString("任务编号");
            // All three ids are asked for, but the other user's task is dropped, leaving user A's
            // two tasks in code order.
            XElement byIds = Get(string.Format(wells, "TasksList?", done + "," + open + "," + others));
            Assert.That(All(byIds, "ScheduleTask").Select(t => V(t, "TaskCode")), Is.EqualTo(new[] { meter + "-1", meter + "-2" }), byIds.ToString());
            // The meter filter combined with the ids of done and others keeps only done. others
            // has the same meter but is not user A's.
            XElement byMeter = Get(string.Format(wells, "TaskByWaterMeterNo?waterMeterNo=" + meter + "&", done + "," + others));
            Assert.That(All(byMeter, "ScheduleTask").Select(t => V(t, "TaskCode")), Is.EqualTo(new[] { meter + "-1" }), byMeter.ToString());
            // With an empty id list, the meter alone selects user A's tasks on that well.
            XElement byMeterOnly = Get(string.Format(wells, "TaskByWaterMeterNo?waterMeterNo=" + meter + "&", ""));
            Assert.That(All(byMeterOnly, "ScheduleTask").Select(t => V(t, "TaskCode")), Is.EqualTo(new[] { meter + "-1", meter + "-2" }), "no task IDs: the meter's tasks");
            // An id list that is not plain comma-separated numbers is answered with ResultCode
            // -100.
            Assert.That(V(Get(string.Format(wells, "TasksList?", "1;drop")), "ResultCode"), Is.EqualTo("-100"), "no task IDs");
        }

        [Test]
        public void PatrolStatisticsAreAnswered()
        {
            // No rows are seeded here; the asserted list size and first validRate are the fixed
            // answers expected from the service for that month.
            JObject arrive = JObject.Parse(Site.Get(Svc + "GetPatrolArriveStat?startTime=2031-01-01&endTime=2031-01-31"));
            Assert.That((bool)arrive["success"], Is.True);
            Assert.That(arrive["list"].Count(), Is.EqualTo(6));
            JObject distance = JObject.Parse(Site.Get(Svc + "GetPatrolDistanceStat?startTime=2031-01-01&endTime=2031-01-31"));
            Assert.That((double)distance["list"][0]["validRate"], Is.EqualTo(68.7));
        }

        [Test]
        public void AStationsPointsGetTheDaysTasksAndTheirTasksAreListed()
        {
            string biz = ProjectFlowData.Unique("OR场站"), station = ProjectFlowData.Unique("OR泵站");
            // Station of type 一级B. Its points name it as 父设备类型, which the task list reports back
            // as StationType.
            int stationId = Convert.ToInt32(Scalar("INSERT INTO 设备养护场站台帐表 (名称, 设备类型) VALUES (@p0, N'一级B'); SELECT SCOPE_IDENTITY()", station));
            string point = "INSERT INTO 设备养护巡检点台帐表 (PID, 名称, 设备类型, 父设备类型, 任务养护人) VALUES (@p0, @p1, N'泵', N'一级B', @p2); SELECT SCOPE_IDENTITY()";
            int pump = Convert.ToInt32(Scalar(point, stationId, "1号泵", "养护甲"));
            // The second point has no maintainer, so the automatic creation below must skip it.
            int idle = Convert.ToInt32(Scalar(point, stationId, "2号泵", null));
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备任务表, 任务编码前缀) VALUES (@p0, N'场站设备养护任务表', 'ORT')", biz);
            // The relation configuration puts the station ledger at level 1 and the point ledger
            // at level 2 for this business.
            Execute("INSERT INTO 设备关系配置表 (业务类型, 级别, 设备台账表) VALUES (@p0, 1, N'设备养护场站台帐表'), (@p0, 2, N'设备养护巡检点台帐表')", biz);
            // One task on the pump, inside the queried month, for the business and maintainer of
            // this test.
            Execute("INSERT INTO 场站设备养护任务表 (任务编号, 业务名称, 设备ID, 开始时间, 结束时间, 任务养护人, 是否反馈) VALUES (@p0, @p1, @p2, '2021-03-02 00:00:00', '2021-03-02 23:59:59', N'养护甲', 0)", station + "-T", biz, pump);
            // The URL ends with "bizName=" so the business can be appended. The bare string is the
            // no-business case at the end.
            string list = "CaseManage/1/StationCureTasks?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&stationType=&equipmentName=" + Uri.EscapeDataString(station) +
                "&equipmentType=&taskCode=&isFeedback=&feedbackUserId=&dateFrom=2021-03-01&dateTo=2021-03-31&bizName=";
            XElement tasks = Get(list + Uri.EscapeDataString(biz));
            Assert.That(All(tasks, "StationTaskInfo").Select(t => V(t, "TaskCode") + "/" + V(t, "EquipmentName") + "/" + V(t, "StationType")), Is.EqualTo(new[] { station + "-T/1号泵/一级B" }), tasks.ToString());
            Assert.That(V(Get(list), "statusCode"), Is.EqualTo("1001"), "no business named");

            // The day's tasks: the business 场站养护, for each point with a maintainer that has none today, once.
            Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = N'场站养护'");
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备任务表, 任务编码前缀) VALUES (N'场站养护', N'场站设备养护任务表', 'CZ')");
            try
            {
                // The first call creates today's tasks and answers 0000. The second answers 1001
                // because every point with a maintainer already has one.
                Assert.That(V(Get("StationTask/AutoCreate"), "statusCode"), Is.EqualTo("0000"));
                Assert.That(V(Get("StationTask/AutoCreate"), "statusCode"), Is.EqualTo("1001"), "none left without a task today");
            }
            finally
            {
                Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = N'场站养护'");
            }
            // Today's date without a time. Compared as a lower bound, it covers tasks created at
            // any time today.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // Exactly one CZ-prefixed task for the pump today shows that the second call created
            // nothing more.
            Assert.That(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 场站设备养护任务表 WHERE 设备ID = @p0 AND 业务名称 = N'场站养护' AND 任务养护人 = N'养护甲' AND 任务编号 LIKE 'CZ%' AND 开始时间 >= @p1", pump, today)), Is.EqualTo(1));
            Assert.That(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 场站设备养护任务表 WHERE 设备ID = @p0 AND 业务名称 = N'场站养护'", idle)), Is.EqualTo(0), "a point with no maintainer (the table holds other ledgers' tasks too)");
        }

        [Test]
        public void AStationsWaterQualityIsListedAndExported()
        {
            // The station names its own table (<station>水体水质表), which the test makes.
            string station = ProjectFlowData.Unique("OR水站");
            // The service reads a table named after the station; the unique station name keeps
            // this table apart from others.
            Execute("CREATE TABLE [" + station + "水体水质表] (ID int IDENTITY(1,1) PRIMARY KEY, Device_ID int, Name nvarchar(50), checktime datetime, 浊度 nvarchar(20))");
            // One reading in the queried month and one in the next, so only the 0.3 turbidity row
            // is expected.
            Execute("INSERT INTO [" + station + "水体水质表] (Device_ID, Name, checktime, 浊度) VALUES (1, N'1号仪', '2031-05-02 08:00:00', '0.3'), (1, N'1号仪', '2031-06-02 08:00:00', '0.9')");
            string query = "?pageSize=10&pageIndex=1&sortFields=checktime&direction=asc&dateFrom=2031-05-01&dateTo=2031-05-31&station=" + Uri.EscapeDataString(station);
            XElement rows = Get("ProjectManage/GetWaterQualityList" + query);
            // Name and checktime come back aliased as 设备名称 and 监测时间. The expected time string uses
            // the current culture's DateTime formatting.
            Assert.That(All(rows, "TableColumn").Select(c => V(c, "FieldName") + "=" + V(c, "FieldValue")), Is.EqualTo(new[] { "设备名称=1号仪", "监测时间=" + new DateTime(2031, 5, 2, 8, 0, 0), "浊度=0.3" }), rows.ToString());
            // Replace swaps the sort field for one that is not a column, and the call answers
            // EX1001.
            Assert.That(V(Get("ProjectManage/GetWaterQualityList" + query.Replace("=checktime", "=x")), "statusCode"), Is.EqualTo("EX1001"), "a sort field that is no column");
            // Appending a suffix to the query turns the station into one without a table, which
            // also answers EX1001.
            Assert.That(V(Get("ProjectManage/GetWaterQualityList" + query + "无"), "statusCode"), Is.EqualTo("EX1001"), "a station with no table");
            XElement export = Get("ProjectManage/ExportWaterQualityList" + query);
            // Status and string count are joined, so "00001" means status 0000 with exactly one
            // string.
            Assert.That(V(export, "statusCode") + All(export, "string").Length, Is.EqualTo("00001"), export.ToString());
        }

        [Test]
        public void TheReclaimedWatersReadingsAndTheWaterWellsUsersAreCopied()
        {
            string sensor = ProjectFlowData.Unique("ORS");
            Execute("INSERT INTO 再生水1号2号RO数据 (SensorID, SensorName, SensorDesc, Value) VALUES (@p0, N'1号RO', N'产水流量', '12.5')", sensor + "-1");
            Execute("INSERT INTO 再生水3号4号RO数据 (SensorID, SensorName, SensorDesc, Value) VALUES (@p0, N'3号RO', N'产水流量', '7')", sensor + "-3");
            // The sync copies rows from both RO tables into 再生水历史数据.
            Assert.That(V(Get("SyncZSWaterHisData"), "statusCode"), Is.EqualTo("0000"));
            // Both sensors' name and value appear in the history table in sensor-id order, so each
            // source table contributed its row.
            Assert.That(Convert.ToString(Scalar("SELECT GROUP_CONCAT(SensorName + Value) FROM (SELECT SensorName, Value FROM 再生水历史数据 WHERE SensorID LIKE @p0 ORDER BY SensorID)", sensor + "%")), Is.EqualTo("1号RO12.5,3号RO7"));

            string user = ProjectFlowData.Unique("ORU");
            // Two ledger users; their 开通水状态 values show up in MA29 as 使用状态, and 用户电话 as 联系人电话.
            Execute("INSERT INTO 楼宇水暖井台账表 (用户编号, 用户姓名, 用户电话, 开通水状态) VALUES (@p0, N'住户甲', '5551', N'已开通'), (@p1, N'住户乙', '5552', N'未开通')", user + "-1", user + "-2");
            // A third user flagged 是否删除 = 1 must not be copied.
            Execute("INSERT INTO 楼宇水暖井台账表 (用户编号, 用户姓名, 是否删除) VALUES (@p0, N'住户丙', 1)", user + "-3");
            // The copy's reply is not checked; only MA29's rows are.
            Site.Get(Svc + "Maintenance/User2GisMA29");
            Assert.That(Convert.ToString(Scalar("SELECT GROUP_CONCAT(用户编号 + 用户名称 + 使用状态 + ISNULL(联系人电话, '')) FROM (SELECT * FROM MA29 WHERE 用户编号 LIKE @p0 ORDER BY 用户编号)", user + "%")),
                Is.EqualTo(user + "-1住户甲已开通5551," + user + "-2住户乙未开通5552"), "the deleted user is not copied");
            // An account changed since is refreshed in MA29 on the next run.
            Execute("UPDATE 楼宇水暖井台账表 SET 用户姓名 = N'住户丁' WHERE 用户编号 = @p0", user + "-1");
            Site.Get(Svc + "Maintenance/User2GisMA29");
            Assert.That(Convert.ToString(Scalar("SELECT 用户名称 FROM MA29 WHERE 用户编号 = @p0", user + "-1")), Is.EqualTo("住户丁"));
        }

        [Test]
        public void ABusinesssScheduledTasksAreListedCountedByStateAndExported()
        {
            string biz = ProjectFlowData.Unique("OR井"), meter = ProjectFlowData.Unique("ORM"), station = ProjectFlowData.Unique("OR站");
            // Configuration for the ledger, task table, ledger display field, task display fields
            // and task field set under a unique business name.
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 台账显示字段, 任务显示字段集, 任务字段集) VALUES (@p0, N'楼宇水暖井台账表', N'楼宇水暖井任务表', N'水表编号', N'任务编号,反馈状态', N'任务编号')", biz);
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'楼宇水暖井任务表' AND 字段名 = N'任务编号'");
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (N'楼宇水暖井任务表', N'任务编号', N'任务编号', N'任务', N'文本', N'文本框', 0, '', 1, 1)");
            // The meter value also serves as GIS编号, so each task's GisCode is expected to equal
            // the meter.
            int well = Convert.ToInt32(Scalar("INSERT INTO 楼宇水暖井台账表 (设备名称, 水表编号, GIS编号) VALUES (N'二号井', @p0, @p0); SELECT SCOPE_IDENTITY()", meter));
            string task = "INSERT INTO 楼宇水暖井任务表 (任务编号, 计划ID, 是否存在, 任务养护人, 开始时间, 完成时间, 审核状态, 所属站点) VALUES (@p0, @p1, 1, N'测试甲', '2031-07-02', @p2, @p3, @p4)";
            // The first task is finished with a completion date and its identity kept. The second
            // has no completion time and stays 已分派.
            int done = Convert.ToInt32(Scalar(task + "; SELECT SCOPE_IDENTITY()", meter + "-1", well, "2031-07-03", "已完成", station));
            Execute(task, meter + "-2", well, null, "已分派", station);
            // A feedback row with 是否正常 = 否 is linked through 反馈ID to the finished task only, which
            // makes it 已反馈 and abnormal.
            Execute("UPDATE 楼宇水暖井任务表 SET 反馈ID = @p0 WHERE ID = @p1", Convert.ToInt32(Scalar("INSERT INTO 楼宇水暖井设备巡查反馈表 (是否正常) VALUES (N'否'); SELECT SCOPE_IDENTITY()")), done);
            // {0} takes the escaped business name. Paging is 0/0 with no sort, and the station
            // filter keeps only this run's tasks.
            string query = "?planType=&cureMan=&taskInfo=&pageSize=0&pageIndex=0&sortFields=&direction=&bizName={0}&dateFrom=2031-07-01&dateTo=2031-07-31&endDateFrom=&endDateTo=&checkState=&station=" +
                Uri.EscapeDataString(station) + "&area=&gisCode=&normal=&filter=";
            string b = Uri.EscapeDataString(biz);
            XElement tasks = Get("Maintenance/1/ScheduleTasks" + string.Format(query, b) + "&deviceID=&feedBackState=&notStartTime=0&id=&typeValve=");
            // Ordered before comparing: the linked task reads 已反馈 and the other 未反馈, both carrying
            // the ledger's GIS code.
            Assert.That(All(tasks, "ScheduleTask").Select(t => V(t, "TaskCode") + "/" + V(t, "IsFeedBack") + "/" + V(t, "GisCode")).OrderBy(t => t),
                Is.EqualTo(new[] { meter + "-1/已反馈/" + meter, meter + "-2/未反馈/" + meter }), tasks.ToString());
            // normal=否 keeps only tasks whose feedback marked the device not normal.
            XElement abnormal = Get("Maintenance/1/ScheduleTasks" + string.Format(query, b).Replace("&normal=", "&normal=" + Uri.EscapeDataString("否")) + "&deviceID=&feedBackState=&notStartTime=0&id=&typeValve=");
            Assert.That(All(abnormal, "ScheduleTask").Select(t => V(t, "TaskCode")), Is.EqualTo(new[] { meter + "-1" }), "those whose feedback found it not normal");
            // A business name with a suffix has no configuration and is answered 1002.
            Assert.That(V(Get("Maintenance/1/ScheduleTasks" + string.Format(query, b + "无") + "&deviceID=&feedBackState=&notStartTime=0&id=&typeValve="), "statusCode"), Is.EqualTo("1002"), "a business with no configuration");

            XElement counts = Get("Maintenance/1/GetTaskBoxStateNum" + string.Format(query, b) + "&notStartTime=0&typeValve=");
            // Zero counts are dropped before comparing, so only 全部 2, 已分派 1 and 已完成 1 remain.
            Assert.That(All(counts, "EventItemState").Where(c => V(c, "Num") != "0").Select(c => V(c, "Status") + V(c, "Num")).OrderBy(c => c), Is.EqualTo(new[] { "全部2", "已分派1", "已完成1" }.OrderBy(c => c)), counts.ToString());
            XElement export = Get("Maintenance/1/ScheduleTasksExport" + string.Format(query, b));
            Assert.That(V(export, "statusCode") + All(export, "string").Length, Is.EqualTo("00001"), export.ToString());
        }

        [Test]
        public void TentativeTasksAreMadeForWellsUnderOneMainTask()
        {
            string biz = ProjectFlowData.Unique("OR临"), name = ProjectFlowData.Unique("OR主任务");
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 任务编码前缀) VALUES (@p0, N'楼宇水暖井台账表', N'楼宇水暖井任务表', 'ORL')", biz);
            int well = Convert.ToInt32(Scalar("INSERT INTO 楼宇水暖井台账表 (设备名称, 所属站点) VALUES (N'三号井', N'东站'); SELECT SCOPE_IDENTITY()"));
            // The JSON body keeps a literal {0} for the end date, filled by Replace. string.Format
            // would fail on the JSON's own braces.
            string body = "{\"flag\":true,\"taskName\":\"" + name + "\",\"createUserID\":\"1\",\"createUserName\":\"管理员\",\"schedule\":{\"ID\":\"" + well + "\",\"bizType\":\"" + biz +
                "\",\"dateFrom\":\"2031-08-01\",\"dateEnd\":\"{0}\",\"keepType\":\"巡查\",\"userID\":\",9501,\",\"userName\":\"测试甲\"}}";
            // The end date after the start makes one task for the well under a new main task.
            XElement saved = Xml(Site.Post(Svc + "Maintenance/1/MultiTentativeInfoSaveInfo", body.Replace("{0}", "2031-08-31")));
            Assert.That(V(saved, "statusCode"), Is.EqualTo("0000"), saved.ToString());
            // The task code starts with the configured prefix ORL and the task is 已分派. Its station
            // is copied from the well's 所属站点.
            Assert.That(Convert.ToString(Scalar("SELECT 任务编号 + '/' + 审核状态 + '/' + 所属站点 FROM 楼宇水暖井任务表 WHERE 计划ID = @p0", well)), Does.StartWith("ORL").And.EndWith("/已分派/东站"));
            // The main task is found by joining its 任务ID text to the task's ID, and must list the
            // named executor.
            Assert.That(Convert.ToString(Scalar("SELECT m.执行人 FROM 楼宇水暖井主任务表 m JOIN 楼宇水暖井任务表 t ON m.任务ID = CAST(t.ID AS varchar(20)) WHERE m.任务名称 = @p0 AND t.计划ID = @p1", name, well)), Is.EqualTo("测试甲"));
            // An end date before the start date is refused with 1002.
            XElement refused = Xml(Site.Post(Svc + "Maintenance/1/MultiTentativeInfoSaveInfo", body.Replace("{0}", "2031-07-31")));
            Assert.That(V(refused, "statusCode"), Is.EqualTo("1002"), "it ends before it begins");
        }

        /// <summary>A workbook of one sheet, its first row the headers, put where the imports read it: its name.</summary>
        private static string Workbook(params string[][] rows)
        {
            // The .xls extension matches the HSSF writer, which produces the legacy binary format.
            string name = ProjectFlowData.Unique("OR导入") + ".xls";
            // The upload folder sits two levels above the test directory under
            // BufFile/OutFiles/UpLoadFiles.
            string folder = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles");
            System.IO.Directory.CreateDirectory(folder);
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            var sheet = book.CreateSheet("Sheet1");
            // GetRow ?? CreateRow creates each row on its first cell, so rows of any length,
            // including an empty cell, are written.
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    (sheet.GetRow(r) ?? sheet.CreateRow(r)).CreateCell(c).SetCellValue(rows[r][c]);
            using (var file = System.IO.File.Create(System.IO.Path.Combine(folder, name)))
                book.Write(file);
            // Only the file name is returned; the import operations take it as filePath relative
            // to the upload folder.
            return name;
        }

        [Test]
        public void ALedgerIsImportedFromAWorkbook()
        {
            // The business's ledger is the test's own table; a record the workbook names by its ID is changed, one with no ID added.
            string biz = ProjectFlowData.Unique("OR台账"), table = biz + "表";
            // The test's own ledger table has a nullable 是否删除, so a row with no flag set keeps
            // NULL.
            Execute("CREATE TABLE [" + table + "] (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), 业务名称 nvarchar(50), 是否删除 int)");
            // 能否编辑台账 = 1 allows writing the ledger, with 设备名称 as its only field.
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 台账字段集, 台账显示字段, 能否编辑台账) VALUES (@p0, @p1, N'设备名称', N'设备名称', 1)", biz, table);
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 类型, 形态, 显示顺序) VALUES (@p0, N'设备名称', N'设备名称', N'文本', N'文本框', 1)", table);
            int old = Convert.ToInt32(Scalar("INSERT INTO [" + table + "] (设备名称) VALUES (N'旧阀'); SELECT SCOPE_IDENTITY()"));
            // A header row, then a row naming the existing record's ID (an update) and a row with
            // an empty ID (an insert).
            string file = Workbook(new[] { "ID", "设备名称" }, new[] { old.ToString(), "东阀" }, new[] { "", "西阀" });
            string import = "Maintenance/1/ImportScheduleList?bizName={0}&dateFrom=&dateTo=&station=&area=&filePath={1}";
            XElement done = Get(string.Format(import, Uri.EscapeDataString(biz), file));
            // The rows are written before the "one map" ledger sync (302's CommercialOper), which is not yet written: its status is that sync's.
            Assert.That(All(done, "string").Select(e => e.Value), Is.EqualTo(new[] { "" }), done.ToString());
            // The updated row is renamed, tagged with the business and set to 0. The inserted row
            // gets the business but a NULL flag.
            Assert.That(Convert.ToString(Scalar("SELECT GROUP_CONCAT(设备名称 + '/' + 业务名称 + '/' + ISNULL(CAST(是否删除 AS varchar(5)), '')) FROM (SELECT * FROM [" + table + "] ORDER BY ID)")), Is.EqualTo("东阀/" + biz + "/0,西阀/" + biz + "/"), "the one changed is marked not deleted");
            // Refused: a business with no configuration, and a file outside the upload folder.
            Assert.That(V(Get(string.Format(import, Uri.EscapeDataString(biz + "无"), file)), "statusCode"), Is.EqualTo("1003"));
            Assert.That(V(Get(string.Format(import, Uri.EscapeDataString(biz), Uri.EscapeDataString("../" + file))), "statusCode"), Is.EqualTo("1009"));
            // Still two rows, so neither refused call wrote anything.
            Assert.That(Scalar("SELECT COUNT(*) FROM [" + table + "]").ToString(), Is.EqualTo("2"));
        }

        [Test]
        public void PlannedProjectsAreImportedFromAWorkbookOnceEach()
        {
            // The event 工程计划事件, reported without a flow into the planned projects' table by the test's user's group.
            const int user = 17381;
            string biz = ProjectFlowData.Unique("OR计划"), name = ProjectFlowData.Unique("OR导入项目");
            // User, group and role all use 17381 and are cleared first, so reruns insert them
            // cleanly.
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_USERS WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", user);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'计划员173'); INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'W173计划组', 1); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", user);
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'工程计划事件'");
            // The permission ",W173计划组," names the user's group, which allows this user to report
            // the event.
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表, 字段集, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (@p0, @p0, N'工程计划事件', N'工程计划事件表', N'项目编号,项目名称', N'项目名称', N',W173计划组,', 0, 1)", biz);
            foreach (string field in new[] { "项目编号", "项目名称" })
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 类型) SELECT N'工程计划事件表', @p0, @p0, N'文本' WHERE NOT EXISTS (SELECT 1 FROM 工单表字段配置表 WHERE 表名 = N'工程计划事件表' AND 字段名 = @p0)", field);
            // A project whose number is already in the table, so the workbook's first row counts
            // as a duplicate.
            Execute("INSERT INTO 工程计划事件表 (项目编号, 项目名称) VALUES (@p0, @p1)", name + "-1", name);
            try
            {
                // Two workbook rows: number -1 repeats the existing project under a new name, and
                // number -2 is new.
                string file = Workbook(new[] { "项目编号", "项目名称" }, new[] { name + "-1", name + "甲" }, new[] { name + "-2", name + "乙" });
                string import = "ProjectManage/ImportPlanProjectInfoList?userID=" + user + "&userName=" + Uri.EscapeDataString("计划员173") + "&filePath={0}";
                XElement done = Get(string.Format(import, file));
                Assert.That(All(done, "string").Select(e => e.Value), Is.EqualTo(new[] { "计划总数为2个，排除重复数据，成功导入1个！" }), done.ToString());
                // Number -1 keeps its original name and -2 is added, matching the reported total
                // of 2 with 1 imported.
                Assert.That(Convert.ToString(Scalar("SELECT GROUP_CONCAT(项目编号 + '/' + 项目名称) FROM (SELECT * FROM 工程计划事件表 WHERE 项目编号 LIKE @p0 ORDER BY 项目编号)", name + "%")),
                    Is.EqualTo(name + "-1/" + name + "," + name + "-2/" + name + "乙"), "the project already planned is not imported again");
                // Refused: a workbook that is not there.
                Assert.That(V(Get(string.Format(import, "none" + file)), "statusCode"), Is.EqualTo("1007"));
            }
            finally
            {
                // The event configuration is removed in finally so that the next run's insert
                // meets no old row.
                Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0", biz);
            }
        }

        [Test]
        public void TheLiftPumpHousesPointsAreConfiguredForFeedback()
        {
            // The stations of type 一级A are this test's alone; 提升泵房's points are fed back on 提升泵房设备反馈表's fields of their group.
            Execute("UPDATE 设备养护场站台帐表 SET 是否删除 = 1 WHERE 设备类型 = N'一级A'");
            int station = Convert.ToInt32(Scalar("INSERT INTO 设备养护场站台帐表 (名称, 设备类型) VALUES (N'提升泵房', N'一级A'); SELECT SCOPE_IDENTITY()"));
            string point = ProjectFlowData.Unique("OR格栅"), bare = ProjectFlowData.Unique("OR无字段");
            // Two points under the station; only the first gets feedback fields, because the field
            // group is set to its name.
            Execute("INSERT INTO 设备养护巡检点台帐表 (PID, 名称, 父设备类型) VALUES (@p0, @p1, N'一级A'), (@p0, @p2, N'一级A')", station, point, bare);
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 显示顺序) VALUES (N'提升泵房设备反馈表', N'电流', N'电流', @p0, 1), (N'提升泵房设备反馈表', N'噪音', N'噪音', @p0, 2)", point);
            // While the point with no fields in its group remains, the configuration is refused
            // with EX1001.
            Assert.That(V(Get("StationTask/AddFeedBackToConfigure"), "statusCode"), Is.EqualTo("EX1001"), "a point whose group has no fields");
            // Flagging that point deleted removes it from the run, and the configuration then
            // succeeds.
            Execute("UPDATE 设备养护巡检点台帐表 SET 是否删除 = 1 WHERE 名称 = @p0", bare);
            Assert.That(V(Get("StationTask/AddFeedBackToConfigure"), "statusCode"), Is.EqualTo("0000"));
            // The feedback config stores the table name followed by a comma-wrapped field list.
            // One row concatenated gives the table name, then ",电流,噪音,".
            Assert.That(Convert.ToString(Scalar("SELECT GROUP_CONCAT(设备反馈表 + 包含字段集) FROM 设备养护反馈配置表 WHERE 业务名称 = N'场站养护' AND 设备名称 = N'一级A巡检点' AND 反馈类型 = @p0", point)),
                Is.EqualTo("提升泵房设备反馈表,电流,噪音,"));
        }
    }
}
