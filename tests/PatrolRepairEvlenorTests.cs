/*
 * Exercises the repair service over HTTP with JSON replies, on rows each test writes through
 * WorkflowData's Execute and Scalar. The intake test runs the SmsGateway bill service, fed with
 * forms built by Form, only for the length of its using block. The hot line checks therefore
 * succeed inside that block and fail after disposal. The event box, overview and dispatch tests
 * clear their own configuration, insert flows, groups, events and cases, and read list, count and
 * export operations built from shared query strings. The overview test hides every other reported
 * configuration and restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityInterface.Stubs;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 167 MapgisCity_PatrolRepair_EVLENOR (Services/MapgisCity_PatrolRepair_EVLENOR/REST/PatrolRepairREST.svc): the hot line's work forms
    /// (its work form service, the HTTP stand-in's /evlenor/) taken in as repair events of 302's case manager, the hot line's link
    /// checked, and the dispatch and repair department statistics over the repair events and work orders, on rows the test puts in.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolRepairEvlenorTests
    {
        private const string Svc = "/Services/MapgisCity_PatrolRepair_EVLENOR/REST/PatrolRepairREST.svc/";

        private static JObject Get(string operation)
        {
            // Every operation read through this helper must answer a JSON object; an array or bare
            // string makes JObject.Parse throw.
            return JObject.Parse(Site.Get(Svc + operation));
        }

        private static SmsGateway.BillForm Form(string task, string status)
        {
            var form = new SmsGateway.BillForm { Status = status };
            // Each field holds its own name suffixed with the task, e.g. for task T the address
            // field holds address-T, so every stored column can be traced to its form field.
            // receiveTime is the one field given a fixed timestamp instead.
            foreach (string field in new[] { "receiveTime", "receiveType", "receiveArea", "receiveContent", "receiveComment", "address", "contactName", "contactPhone", "customerID", "dealDepartment" })
                form.Fields[field] = field == "receiveTime" ? "2031-08-01 09:30:00" : field + "-" + task;
            // taskID carries the task itself, which becomes the event number the test looks up.
            form.Fields["taskID"] = task;
            form.Fields["receivePerson"] = "测试甲";
            return form;
        }

        [Test]
        public void TheHotLinesWorkFormsAreTakenInAsRepairEventsOnce()
        {
            EnsureUsers();
            // Only one configuration row for this event name may exist, so an earlier one is
            // removed before the row the intake writes under is inserted.
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'事件上报'");
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (N'事件上报', N'巡检维修', N'巡检维修事件表', N'事发地址', N',业务系统', 1)");
            string shifted = ProjectFlowData.Unique("RX"), dealt = ProjectFlowData.Unique("RX");
            // One form is in the SHIFT state and one is in DEAL; only the SHIFT form is expected
            // to be taken in.
            var forms = new List<SmsGateway.BillForm> { Form(shifted, "SHIFT"), Form(dealt, "DEAL") };
            // The bill service answers only while this block is open, and disposing it is what
            // makes the last link check fail.
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/").BillService(forms))
            {
                Assert.That((string)Get("TestHotlineLink")["statusCode"], Is.EqualTo("0000"));
                // Calling CodeConvertInfo performs the intake, and its reply must not carry
                // EX1003.
                Assert.That(JToken.Parse(Site.Get(Svc + "CodeConvertInfo")).ToString(), Does.Not.Contain("EX1003"));
                // receiveType lands in the event content, address in the address and
                // dealDepartment in the department, each recognised by its task suffix.
                Assert.That(Scalar("SELECT 事件内容 + '/' + 事发地址 + '/' + 处理部门 FROM 巡检维修事件表 WHERE 事件编号 = @p0", shifted),
                    Is.EqualTo("receiveType-" + shifted + "/address-" + shifted + "/dealDepartment-" + shifted));
                Assert.That(Scalar("SELECT COUNT(*) FROM 巡检维修事件表 WHERE 事件编号 = @p0", dealt), Is.EqualTo(0), "a form the hot line does not hand on");
                // A second intake over the same forms must leave a single row.
                Site.Get(Svc + "CodeConvertInfo");
                Assert.That(Scalar("SELECT COUNT(*) FROM 巡检维修事件表 WHERE 事件编号 = @p0", shifted), Is.EqualTo(1), "taken in once");
            }
            Assert.That((string)Get("TestHotlineLink")["statusCode"], Is.EqualTo("4001"), "the hot line unreachable");
        }

        [Test]
        public void TheEventBoxListsCountsAndExportsTheEventsAUserMayBeginAtHisStation()
        {
            // A repair business's event begun at the first step of its flow by the user's group, one handled at his station and one elsewhere.
            const int flowId = 1670301, user = 16731, group = 16731, station = 16732;
            const string biz = "E167报修", evt = "E167报修事件", flow = "E167报修流程";
            // The activity id is flowId*10+1, which is 16703011, and the later inserts use the
            // same value. Events and configuration are cleared by name, and nodes, permission and
            // flow are cleared by id.
            Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0; DELETE FROM 巡检维修事件表 WHERE 事件名称 = @p1; DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p2; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p2", biz, evt, flow);
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p1; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId, flowId * 10 + 1);
            // User 16731 and user+8, which is 16739, are cleared along with both groups. The group
            // shares the number 16731 with the user, but in a separate table.
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p3); DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p3); DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p1, @p2)", user, group, station, user + 8);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'报修员167'), (@p1, N'无站员167')", user, user + 8);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'E167报修组', 1), (@p1, N'站点_E167', 2)", group, station);
            // The first user belongs to both the group and the station, and the second belongs
            // only to the group, which makes him the refused case later.
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1), (@p0, @p2), (@p3, @p1)", user, group, station, user + 8);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, @p1, 1)", flowId, flow);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 序号) VALUES (@p0, @p1, 1, N'上报', 1, 1)", flowId * 10 + 1, flowId);
            // Permission on the first-step activity goes to the group, and this is what lets the
            // user begin the event.
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", flowId * 10 + 1, group);
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'repair.html')", flow);
            Execute("INSERT INTO 工单事件流程配置表 (业务类型, 事件名称, 流程名称) VALUES (@p0, @p1, @p2)", biz, evt, flow);
            // 是否发起 0 with 是否上报 1 and 事件权限 naming the system places this event among those the box
            // lists.
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES ('E167', @p0, @p1, N'巡检维修事件表', N'事发地址', N',业务系统', 0, 1)", biz, evt);
            // The two pending events differ only in their station: the first matches the user's
            // station group name and the second does not.
            Execute("INSERT INTO 巡检维修事件表 (事件名称, 事件编号, 事件状态, 事件类型, 事发地址, 上报人名称, 处理站点, 上报时间, 更新时间) VALUES " +
                "(@p0, 'E167-1', N'待处理', N'漏水', N'南路1号', N'报修员167', N'站点_E167', '2031-10-01 08:00:00', '2031-10-01 08:00:00'), " +
                "(@p0, 'E167-2', N'待处理', N'漏水', N'南路2号', N'报修员167', N'站点_他站167', '2031-10-02 08:00:00', '2031-10-02 08:00:00')", evt);
            // userID is left as {0} so the same filters serve both users, and the business type
            // and system are URL-escaped.
            string query = "userID={0}&businessType=" + Uri.EscapeDataString(biz) + "&eventState=&eventName=&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sysType=" + Uri.EscapeDataString("业务系统");
            JObject box = Get("GetEventBoxWithPaging_EVLENOR?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&area=&" + string.Format(query, user));
            // Only E167-1 comes back, which shows the station filter; the reply is printed on
            // failure.
            Assert.That(box["getMe"].Select(e => (string)e["EventCode"] + "/" + (string)e["EventType"] + "/" + (string)e["Summary"]), Is.EqualTo(new[] { "E167-1/漏水/南路1号" }), box.ToString());
            JObject counts = Get("GetEventBoxStateNum_EVLENOR?timeType=&" + string.Format(query, user));
            Assert.That(counts["getMe"].Select(c => (string)c["Status"] + "/" + (string)c["Num"]), Does.Contain("待处理/1"), counts.ToString());
            // The export answers with a file name, which is checked only by its extension.
            Assert.That((string)Get("ExportEventBoxInfo_EVLENOR?sortFields=ID&direction=desc&" + string.Format(query, user))["getMe"].First(), Does.EndWith(".xls").Or.EndWith(".xlsx"));
            Assert.That((string)Get("ExportEventBoxInfoByType_EVLENOR?sortFields=ID&direction=desc&" + string.Format(query, user))["getMe"].First(), Is.Not.Empty);
            // The case overview box: the event's case at the step of its flow, and its export.
            Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 = 'E167C-1'; DELETE FROM LANDFLOWGLOB WHERE 案件编号 = 'E167C-1'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", flow);
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (@p0, N'上报', N'办理')", flow);
            Execute("DELETE FROM 巡检维修工单表 WHERE 工单编号 = 'E167C-1'; INSERT INTO 巡检维修工单表 (工单编号, 维修人员, 事件是否属实) VALUES ('E167C-1', N'维修工167', N'是')");
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES ('E167-1', 'E167C-1', @p0, @p1, 0)", evt, flow);
            // The open case points at the first node's activity and names the user as handler, and
            // the overview shows these as step name and handler name. ID0 is flowId*100, which is
            // 167030100.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志) VALUES (@p0, 'E167C-1', @p1, @p2, @p3, '2031-10-01 09:00:00', 0)", flowId * 100, flowId, flowId * 10 + 1, user);
            // {0} takes the business type, and the same query serves the list with a Get prefix
            // and the export with an Export prefix.
            string cases = "CaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=ID0&direction=desc&sysType=" + Uri.EscapeDataString("业务系统") + "&businessType={0}&operType=&station=&eventName=&eventState=&eventInfo=&dateFrom=&dateTo=&flowName=&dealDept=&caseState=";
            JObject overview = Get("Get" + string.Format(cases, Uri.EscapeDataString(biz)));
            Assert.That(overview["getMe"].Select(c => (string)c["CaseNo"] + "/" + (string)c["ActiveName"] + "/" + (string)c["UnderTakeMan"]), Is.EqualTo(new[] { "E167C-1/上报/报修员167" }), overview.ToString());
            Assert.That((string)Get("Export" + string.Format(cases, Uri.EscapeDataString(biz)))["getMe"].First(), Does.EndWith(".zip"));
            // An unknown business type still answers 0000, with zero records and an empty list.
            JObject none = Get("Get" + string.Format(cases, "E167none"));
            Assert.That((string)none["say"]["statusCode"] + "|" + (string)none["totalRcdNum"] + "|" + none["getMe"].Count(), Is.EqualTo("0000|0|0"), none.ToString());
            // The replacement acts on the escaped business type inside the box query, so the box
            // sees the unknown type and answers the same way.
            none = Get("GetEventBoxWithPaging_EVLENOR?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&area=&" + string.Format(query, user).Replace(Uri.EscapeDataString(biz), "E167none"));
            Assert.That((string)none["say"]["statusCode"] + "|" + (string)none["totalRcdNum"] + "|" + none["getMe"].Count(), Is.EqualTo("0000|0|0"), none.ToString());
            // Refused: a user of the group with no station.
            Assert.That((string)Get("GetEventBoxWithPaging_EVLENOR?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&area=&" + string.Format(query, user + 8))["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void DispatchesAndRepairDepartmentsAreCounted()
        {
            EnsureUsers();
            // The work order number is the event number plus -GD, which ties the status, history
            // and repair rows to one event.
            string code = ProjectFlowData.Unique("WX"), order = code + "-GD";
            Execute("INSERT INTO 巡检维修事件表 (事件编号, 上报时间, 上报人名称, 事件类型, 事件内容, 事发地址) VALUES (@p0, '2031-09-02 08:00:00', N'巡线员', N'漏水', N'阀门井漏水', N'江汉路')", code);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 是否结束) VALUES (@p0, @p1, 0)", code, order);
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) VALUES (@p0, N'派工', N'测试甲', '2031-09-02 09:00:00', 1)", order);
            Execute("INSERT INTO 一般维修工单表 (工单编号, 处理部门, 维修人员) VALUES (@p0, N'受理岗', N'测试乙')", order);
            // The GetMaintainDept check below relies on UserB's group row having type 1.
            Execute("UPDATE FLOW_GROUPS SET 类型 = 1 WHERE 机构ID = @p0", UserB);

            JObject dispatch = Get("GetDispatchInfo?pageSize=10&pageIndex=1&sortFields=事件编号&direction=desc&dateFrom=2031-09-01&dateTo=2031-09-03&dept=");
            // getMe holds a JSON array serialized as a string, so it is parsed a second time.
            JArray rows = JArray.Parse((string)dispatch["getMe"][0]);
            JToken row = rows.Single(r => (string)r["事件编号"] == code);
            Assert.That(new[] { (string)row["上报地址"], (string)row["处理人"] }, Is.EqualTo(new[] { "江汉路", "测试乙" }));
            // A date range that starts after the report day returns nothing.
            Assert.That(Get("GetDispatchInfo?pageSize=10&pageIndex=1&sortFields=事件编号&direction=desc&dateFrom=2031-09-03&dateTo=2031-09-04&dept=")["getMe"], Is.Empty, "reported before");
            Assert.That((string)Get("ExportDispatchInfo?dateFrom=2031-09-01&dateTo=2031-09-03&dept=")["getMe"].First(), Does.Contain(code));
            Assert.That(Get("GetMaintainDept")["getMe"].Select(d => (string)d), Does.Contain("审核岗"), "测试乙's unit");
        }

        /// <summary>
        /// The event overview unions the main tables of every configured event that is reported and not started from the box (no
        /// business filter before the union), so the test's configuration is the only one while it runs; a configured main table
        /// without the events' columns (事件类型) fails the overview.
        /// </summary>
        [Test]
        public void TheEventOverviewListsCountsAndExportsEveryConfiguredEventAndATableWithoutTheEventColumnsFailsIt()
        {
            // bare names a table that is created with only the name and code columns.
            const string biz = "E167总览", evt = "E167总览事件", bare = "E167无类型表";
            Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0; DELETE FROM 巡检维修事件表 WHERE 事件名称 = @p1", biz, evt);
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES ('E167O', @p0, @p1, N'巡检维修事件表', N'事发地址', N',业务系统', 0, 1)", biz, evt);
            Execute("INSERT INTO 巡检维修事件表 (事件名称, 事件编号, 事件状态, 事件类型, 事发地址, 上报人名称, 处理站点, 上报时间, 更新时间) VALUES " +
                "(@p0, 'E167O-1', N'待处理', N'漏水', N'北路1号', N'报修员167', N'站点_E167', '2031-11-01 08:00:00', '2031-11-01 08:00:00'), " +
                "(@p0, 'E167O-2', N'已处理', N'爆管', N'北路2号', N'报修员167', N'站点_E167', '2031-11-02 08:00:00', '2031-11-02 08:00:00')", evt);
            // Adding 1000 takes every other reported configuration out of the union, e.g. 1
            // becomes 1001, and the finally block returns it to 1.
            Execute("UPDATE 工单事件配置表 SET 是否上报 = 是否上报 + 1000 WHERE 是否上报 = 1 AND 业务类型 <> @p0", biz);
            try
            {
                string query = "userID=&station=&businessType=" + Uri.EscapeDataString(biz) + "&eventState=&eventName=&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sysType=" + Uri.EscapeDataString("业务系统");
                JObject list = Get("GetEventOverviewWithPaging_EVLENOR?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&sameStation=&" + query);
                // With ID descending, the second inserted event comes first.
                Assert.That(list["getMe"].Select(e => (string)e["EventCode"] + "/" + (string)e["EventType"] + "/" + (string)e["Summary"]), Is.EqualTo(new[] { "E167O-2/爆管/北路2号", "E167O-1/漏水/北路1号" }), list.ToString());
                JObject counts = Get("GetEventOverviewStateNum_EVLENOR?" + query);
                Assert.That(counts["getMe"].Select(c => (string)c["Status"] + "/" + (string)c["Num"]), Does.Contain("待处理/1").And.Contain("已处理/1"), counts.ToString());
                Assert.That((string)Get("ExportEventOverviewInfo_EVLENOR?sortFields=" + Uri.EscapeDataString("上报时间") + "&direction=desc&" + query)["getMe"].First(), Does.EndWith(".xls").Or.EndWith(".xlsx"));

                // The table is created inside the try, so the finally drop runs even when this or
                // a later assertion fails.
                Execute("CREATE TABLE " + bare + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 nvarchar(50))");
                // Registering the bare table as a reported main table makes the union fail, and
                // the service reports that as 1004.
                Execute("INSERT INTO 工单事件配置表 (业务类型, 事件名称, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (@p0, N'E167无类型事件', @p1, '', N',业务系统', 0, 1)", biz, bare);
                Assert.That((string)Get("GetEventOverviewWithPaging_EVLENOR?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&sameStation=&" + query)["say"]["statusCode"], Is.EqualTo("1004"));
            }
            finally
            {
                // The flag is restored before the test's own rows go, which puts the other
                // configurations back as they were.
                Execute("UPDATE 工单事件配置表 SET 是否上报 = 是否上报 - 1000 WHERE 是否上报 > 1000");
                Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0", biz);
                // The table is dropped only if it exists, since a failure can come before it is
                // created.
                Execute("IF OBJECT_ID(N'" + bare + "') IS NOT NULL DROP TABLE " + bare);
            }
        }
    }
}
