/*
 * Tests the galdarex REST service against SQL Server. Each test seeds rows through WorkflowData,
 * calls the service over HTTP through JsonService, Site or Soap, and checks the JSON or XML
 * answer. The one-time setup adds one field configuration row for each pair in Fields, and the
 * teardown deletes those rows again, so every test in the fixture runs with those columns
 * configured. The case box test first has the workflow engine create a case over SOAP, then ties
 * that case to an event in a table the test creates itself; its finally block removes what it
 * added even when an assertion fails. The SMS and push tests run against a gateway stub on port
 * 8121 that records what reaches it.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 080's service (rest/services/galdarex.svc): a hotline order's other events of the same customer with
    /// their work orders, review and handling records (热线工单事件表, 巡检维修调度审核表, 热线工单处理过程表); the case box
    /// by its POST form, on a case of WorkflowData's flow (测试流程) that the engine opens for an event of this fixture's own.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class GaldaRexTests
    {
        /// <summary>
        /// The service name that JsonService.Get and JsonService.Post are called with.
        /// </summary>
        const string Svc = "galdarex";
        /// <summary>
        /// Each entry is a table name followed by a column name; both Configuration and Cleanup
        /// loop over these pairs, so adding a pair here both configures it and removes it.
        /// </summary>
        static readonly string[][] Fields = { new[] { "热线工单事件表", "反映内容" }, new[] { "巡检维修调度审核表", "是否结束" }, new[] { "热线工单处理过程表", "处理描述" } };

        [OneTimeSetUp]
        public void Configuration()
        {
            // The column name is bound to @p1 twice, as both 字段名 and 别名, and every other column
            // gets a fixed value; these rows stay in place until Cleanup runs after the whole
            // fixture.
            foreach (string[] f in Fields)
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p1, N'基本信息', N'文本', N'文本框', 0, '', 1, 1)", f[0], f[1]);
        }

        [OneTimeTearDown]
        public void Cleanup()
        {
            // Deletes by the same table and column pair that Configuration inserted.
            foreach (string[] f in Fields)
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0 AND 字段名 = @p1", f[0], f[1]);
        }

        [Test]
        public void ACustomersOtherOrdersComeWithTheirRecordsAndAnUnknownEventHasNone()
        {
            // Two events belong to customer H27-KH-1 and a third to H27-KH-2, so asking for
            // H27-SJ-1 must return only the same customer's other event, H27-SJ-2.
            WorkflowData.Execute("INSERT INTO 热线工单事件表 (事件编号, 事件名称, 热线编号, 用户编号, 反映内容) VALUES " +
                                 "('H27-SJ-1', N'热线工单事件', 'H27-RX-11', 'H27-KH-1', N'水压低'), ('H27-SJ-2', N'热线工单事件', 'H27-RX-12', 'H27-KH-1', N'漏水'), " +
                                 "('H27-SJ-3', N'热线工单事件', 'H27-RX-13', 'H27-KH-2', N'停水')");
            // Only H27-SJ-2 gets a work order, H27-GD-12, and the review and handling rows below
            // are keyed on it; this is what puts caseNo and caseDetail into the answer.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称) VALUES ('H27-SJ-2', 'H27-GD-12', N'热线工单事件', N'热线工单处理流程')");
            WorkflowData.Execute("INSERT INTO 巡检维修调度审核表 (工单编号, 事件编号, 是否结束) VALUES ('H27-GD-12', 'H27-SJ-2', N'否')");
            WorkflowData.Execute("INSERT INTO 热线工单处理过程表 (工单编号, 到场人员, 处理描述) VALUES ('H27-GD-12', N'H27到场', N'已修复')");

            JArray answer = (JArray)JsonService.Get(Svc, "GetEventAndCaseInfoByKHBH?eventName=" + JsonService.Q("热线工单事件") + "&eventCode=H27-SJ-1");
            // Exactly one entry: the asked event H27-SJ-1 itself and H27-SJ-3 of the other
            // customer are both left out; the whole answer is the failure message.
            Assert.That(answer.Count, Is.EqualTo(1), answer.ToString());
            Assert.That((string)answer[0]["khbh"], Is.EqualTo("H27-KH-1"));
            Assert.That((string)answer[0]["eventCode"], Is.EqualTo("H27-SJ-2"));
            Assert.That((string)answer[0]["caseNo"], Is.EqualTo("H27-GD-12"));
            // The detail parts are checked only for the seeded text they must contain, not for
            // their exact shape.
            Assert.That(answer[0]["eventDetail"].ToString(), Does.Contain("漏水"));
            Assert.That(answer[0]["caseDetail"].ToString(), Does.Contain("已修复"));

            // An event code with no row gives an empty array, not an error.
            answer = (JArray)JsonService.Get(Svc, "GetEventAndCaseInfoByKHBH?eventName=" + JsonService.Q("热线工单事件") + "&eventCode=H27-SJ-9");
            Assert.That(answer.Count, Is.EqualTo(0));
        }

        /// <summary>
        /// The SOAP workflow engine's path, and the namespace used both to build the call and to
        /// read its result.
        /// </summary>
        const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", EngineNs = "http://MelveTec.WFServices.org/";
        /// <summary>
        /// The event name and its main table exist only while the case box test runs; that test
        /// creates them and its finally block removes them.
        /// </summary>
        const string Flow = "测试流程", EventName = "H27调度事件", EventTable = "H27_调度事件表";

        /// <summary>The case box's answer (XML, the operation's default) to a POST of the form.</summary>
        static XElement CaseBox(string form)
        {
            // The form goes as application/x-www-form-urlencoded, and the answer is parsed as XML,
            // so an answer that is not XML throws here.
            return XElement.Parse(Site.Post("/rest/services/galdarex.svc/CaseManage/GetCaseOverviewBoxWithPaging", form, "application/x-www-form-urlencoded"));
        }

        static string Field(XElement e, string name)
        {
            // Matches on the local name at any depth and ignores namespaces; used on the whole
            // answer, it returns the first match anywhere, for example the first item's CaseNo.
            XElement f = e.Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            // Null when the element is absent, so an assertion on a missing field fails with a
            // comparison against null.
            return f == null ? null : f.Value;
        }

        [Test]
        public void TheCaseBoxByPostListsAFlowsCaseAndHasNoneForAnEventWithoutFlow()
        {
            WorkflowData.EnsureFlow();
            // The flow's page and its node are marked with h27.html and H27派单; the finally block
            // deletes those rows by these marker values, not by flow name.
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'h27.html')", Flow);
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (@p0, N'受理', N'H27派单')", Flow);
            WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", EventName, Flow);
            // The summary field is 地址 and the event's 事件权限 contains 业务系统, which is the sysType
            // value the form below sends.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, N'H27调度', @p1, N'地址', N',业务系统', 1, 1)", EventName, EventTable);
            // A bare event main table holding the columns the case box reads; the finally block
            // drops it.
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 varchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                                 "上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 地址 nvarchar(200))");
            // caseNo is "H27-" followed by 12 hex digits of a new GUID; Substring(4) skips "H27-",
            // so the department name reuses those same 12 digits and is unique to this run as
            // well.
            string caseNo = "H27-" + Guid.NewGuid().ToString("N").Substring(0, 12), department = "H27部门" + caseNo.Substring(4);
            try
            {
                // The engine answers with the case number it opened, which must be the custom
                // number sent, so later lookups by caseNo find this case.
                Assert.That(Soap.Result(Soap.Call(Engine, EngineNs, "CreateNewCase", "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo +
                            "</CustomCaseNo><CaseName>调度</CaseName>"), EngineNs, "CreateNewCase"), Is.EqualTo(caseNo));
                WorkflowData.Execute("INSERT INTO " + EventTable + " (事件名称, 事件编号, 事件状态, 上报人名称, 上报时间, 处理站点, 是否删除, 地址) VALUES (@p0, 'H27-DD-1', N'处理中', N'调度甲', '2026-02-13 09:00:00', N'站点_H27', 0, N'珠江路3号')", EventName);
                // This status row is what links event H27-DD-1 to the engine's case and to the
                // flow.
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称) VALUES ('H27-DD-1', @p0, @p1, @p2)", caseNo, EventName, Flow);

                // {0} is the event type, filled in by string.Format; every other parameter is sent
                // empty.
                string form = "pageSize=10&pageIndex=1&sortFields=&direction=&sysType=" + JsonService.Q("业务系统") + "&eventType={0}&businessType=&operType=&station=&eventState=&eventInfo=" +
                              "&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=&dcMan=";
                XElement answer = CaseBox(string.Format(form, JsonService.Q(EventName)));
                Assert.That(Field(answer, "statusCode"), Is.EqualTo("0000"), answer.ToString());
                // Items are found by a local name ending in CaseItemNew and by their case number,
                // so other cases already in the box do not matter.
                XElement item = answer.Descendants().FirstOrDefault(e => e.Name.LocalName.EndsWith("CaseItemNew") && Field(e, "CaseNo") == caseNo);
                Assert.That(item, Is.Not.Null, answer.ToString());
                // 受理 is the node configured for the flow above, showing the case is read at its
                // first step.
                Assert.That(Field(item, "ActiveName"), Is.EqualTo("受理"));
                Assert.That(Field(item, "EventCode"), Is.EqualTo("H27-DD-1"));

                // An event name with no configuration gives success with no records, not an error.
                answer = CaseBox(string.Format(form, JsonService.Q("H27无此事件")));
                // Joining the three values into "0000|0|0" checks them in one assertion and shows
                // all three on failure.
                Assert.That(Field(answer, "statusCode") + "|" + Field(answer, "totalRcdNum") + "|" + answer.Descendants().Count(e => e.Name.LocalName.EndsWith("CaseItemNew")), Is.EqualTo("0000|0|0"), answer.ToString());

                // The department case box lists the same case by its handler's department, and has none for the same unknown event.
                WorkflowData.Execute("INSERT INTO FLOW_GROUPS (名称, 类型) VALUES (@p0, 1)", department);
                // MAX(机构ID) picks a single group even if several have this name.
                WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT @p0, MAX(机构ID) FROM FLOW_GROUPS WHERE 名称 = @p1", WorkflowData.UserA, department);
                // The department box is reached by GET, filters by department and underDept
                // instead of dcMan, and uses the same {0} slot for the event type.
                string dept = "/rest/services/galdarex.svc/CaseManage/GetCaseOverviewBoxWithPagingGaldaRex?pageSize=10&pageIndex=1&sortFields=&direction=&sysType=" + JsonService.Q("业务系统") +
                              "&eventType={0}&businessType=&operType=&department=" + JsonService.Q(department) + "&eventState=&eventInfo=&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=&underDept=";
                answer = XElement.Parse(Site.Get(string.Format(dept, JsonService.Q(EventName))));
                Assert.That(answer.Descendants().Any(e => e.Name.LocalName.EndsWith("CaseItemNew") && Field(e, "CaseNo") == caseNo), Is.True, answer.ToString());
                XElement none = XElement.Parse(Site.Get(string.Format(dept, JsonService.Q("H27无此事件"))));
                Assert.That(Field(none, "statusCode") + "|" + Field(none, "totalRcdNum") + "|" + none.Descendants().Count(e => e.Name.LocalName.EndsWith("CaseItemNew")), Is.EqualTo("0000|0|0"));
            }
            finally
            {
                // Cleanup runs in dependency order: the open case, the user's role, the event
                // table, and then the configuration rows.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID IN (SELECT 机构ID FROM FLOW_GROUPS WHERE 名称 = @p0)", department);
                WorkflowData.Execute("DROP TABLE " + EventTable);
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", EventName);
                WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", EventName);
                WorkflowData.Execute("DELETE FROM 工单流程节点配置表 WHERE 操作类型 = N'H27派单'");
                WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 办理页面 = 'h27.html'");
            }
        }

        [Test]
        public void TheEventOverviewListsAConfiguredEventAndRefusesOneNotConfigured()
        {
            // ev is 总览 plus six random digits, for example 总览123456, and Substring(2) drops the
            // two-character prefix to give the code ZL123456, so rows from earlier runs do not
            // match.
            string ev = "总览" + new Random().Next(100000, 999999), code = "ZL" + ev.Substring(2);
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (业务类型, 事件名称, 事件主表, 是否上报, 摘要字段) VALUES (N'排水事件', @p0, '警情信息表', 1, N'事发地址')", ev);
            // This field configuration on 警情信息表 is what lets the summary field 事发地址 come back as
            // Summary.
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名) VALUES ('警情信息表', N'事发地址', N'事发地址')");
            WorkflowData.Execute("INSERT INTO 警情信息表 (事件名称, 事件编号, 事件状态, 上报人名称, 上报时间, 更新时间, 事发地址) VALUES (@p0, @p1, N'待处理', N'赵六', '2024-05-02 09:00:00', '2024-05-02 09:00:00', N'南路')", ev, code);
            // Results are sorted by 上报时间, newest first; {0} is the event name, escaped with
            // Uri.EscapeDataString.
            string box = "/rest/services/galdarex.svc/EventManage/GetEventOverviewWithPaging?pageSize=10&pageIndex=1&sortFields=" + Uri.EscapeDataString("上报时间") + "&direction=desc&userID=&station=&businessType=&eventState=&eventName={0}&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=";
            XElement list = XElement.Parse(Site.Get(string.Format(box, Uri.EscapeDataString(ev))));
            Assert.That(Field(list, "totalRcdNum"), Is.EqualTo("1"), list.ToString());
            // Field takes the first match in the whole list, which is this event's record because
            // the total is 1.
            Assert.That(new[] { Field(list, "EventCode"), Field(list, "ReporterName"), Field(list, "Summary") }, Is.EqualTo(new[] { code, "赵六", "南路" }));
            // An event name that is not configured is refused with 1003, unlike the case box,
            // which answers 0000 with no records.
            Assert.That(Field(XElement.Parse(Site.Get(string.Format(box, Uri.EscapeDataString("无" + ev)))), "statusCode"), Is.EqualTo("1003"));
        }

        [Test]
        public void TheHotlinesOrdersAreReceivedAsEventsOnceAndTheirStateFollowed()
        {
            // The hotline order number is RX plus six random digits, so each run's order is new to
            // 热线工单事件表.
            string order = "RX" + new Random().Next(100000, 999999);
            // The insert happens only when 热线工单事件 is not yet configured, so reruns add no
            // duplicate configuration.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (业务类型, 事件名称, 事件主表, 是否发起) SELECT N'热线', N'热线工单事件', '热线工单事件表', 0 WHERE NOT EXISTS (SELECT 1 FROM 工单事件配置表 WHERE 事件名称 = N'热线工单事件')");
            WorkflowData.Execute("INSERT INTO view_gis_order (ORDERID, PHONE, REFCONTENT, ADDRESS, STATE) VALUES (@p0, '13800000000', N'水压低', N'东街1号', N'处理中')", order);
            // ReceiveWork takes no parameters and its answer is ignored; its effect is checked
            // directly in the database.
            Site.Get("/rest/services/galdarex.svc/HotlineOper/ReceiveWork");
            // The order's state is 处理中, but the new event starts as 待处理.
            Assert.That(WorkflowData.Scalar("SELECT 反映内容 + '|' + 事件状态 FROM 热线工单事件表 WHERE 热线编号 = @p0", order), Is.EqualTo("水压低|待处理"));
            // Received again once handled: no second event, the event handled.
            WorkflowData.Execute("UPDATE view_gis_order SET STATE = N'已处理' WHERE ORDERID = @p0", order);
            Site.Get("/rest/services/galdarex.svc/HotlineOper/ReceiveWork");
            // A count of exactly 1 in state 已处理 shows both that no second event was made and that
            // the existing event's state was updated.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 热线工单事件表 WHERE 热线编号 = @p0 AND 事件状态 = N'已处理'", order), Is.EqualTo(1));
        }

        /// <summary>An SMS sent through the SMS platform (GisManage/SendMessage, its form by POST too) with the merchant of the dictionary's
        /// 短信平台对接配置, signed; numbers that are no mobile numbers refused by the platform (EX1001).</summary>
        [Test]
        public void AMessageIsSentThroughTheSmsPlatformWithItsMerchantsSign()
        {
            // Dict is the parent node and Dict+1 to Dict+3 its children; the range is cleared
            // before inserting so rows left by an interrupted run cannot collide, and cleared
            // again in finally.
            const int Dict = 8060;
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p0 + 3", Dict);
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'短信平台对接配置', '', -1), (@p0 + 1, N'AccessKey', 'ak080', @p0), (@p0 + 2, N'商户编码', 'cp080', @p0), (@p0 + 3, N'短信模板编码', 'tpl080', @p0)", Dict);
            try
            {
                // The stub accepts template SMS for merchant cp080 with key ak080, the same values
                // the dictionary holds, and stops listening when the using block ends.
                using (var gateway = new CityInterface.Stubs.SmsGateway("http://*:8121/").TempletSms("cp080", "ak080"))
                {
                    Assert.That((string)JsonService.Get(Svc, "GisManage/SendMessage?userInfos=13900008001,13900008002&content=" + JsonService.Q("停水通知"))["statusCode"], Is.EqualTo("0000"));
                    // The same operation by POST, with the form sent as text/plain.
                    Assert.That((string)JsonService.Post(Svc, "GisManage/SendMessage", "userInfos=13900008003&content=" + JsonService.Q("复水"), "text/plain")["statusCode"], Is.EqualTo("0000"));
                    // Each recorded message as numbers:template, in send order; the two numbers of
                    // the GET arrive together in a single message.
                    Assert.That(gateway.TempletSent.Select(m => m[0] + ":" + m[1]), Is.EqualTo(new[] { "13900008001,13900008002:tpl080", "13900008003:tpl080" }));
                    // A value that is not a mobile number is refused with EX1001 and the message
                    // 手机号码错误.
                    JToken refused = JsonService.Get(Svc, "GisManage/SendMessage?userInfos=abc&content=x");
                    Assert.That(new[] { (string)refused["statusCode"], (string)refused["errMsg"] }, Is.EqualTo(new[] { "EX1001", "手机号码错误" }));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p0 + 3", Dict);
            }
        }

        /// <summary>A water outage notice pushed to the WeChat official account (GisManage/MessagePush) with its user, title, type, time,
        /// region and remark; one without title refused by the account's gateway (EX1001).</summary>
        [Test]
        public void AnOutageNoticeIsPushedToWeChat()
        {
            using (var gateway = new CityInterface.Stubs.SmsGateway("http://*:8121/").WeChatPush())
            {
                // Builds the push query where only the title, first, changes between calls.
                string push(string first) => "GisManage/MessagePush?ID=U080&first=" + JsonService.Q(first) + "&type=" + JsonService.Q("计划停水") + "&date=2024-06-01&region=" + JsonService.Q("东区") + "&remark=" + JsonService.Q("请储水");
                Assert.That((string)JsonService.Get(Svc, push("停水通知"))["statusCode"], Is.EqualTo("0000"));
                // Single also requires that exactly one push reached the stub, with user, title,
                // type, time, region and remark in that order.
                Assert.That(gateway.WeChatPushed.Single(), Is.EqualTo(new[] { "U080", "停水通知", "计划停水", "2024-06-01", "东区", "请储水" }));
                // An empty title is refused with EX1001.
                Assert.That((string)JsonService.Get(Svc, push(""))["statusCode"], Is.EqualTo("EX1001"));
            }
        }
    }
}
