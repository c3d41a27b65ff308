using System;
using System.Linq;
using System.Xml.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 304_MelsaRio's case management (Services/MelsaRio/REST/CaseManageREST.svc, answers XML) on 302's cases:
    /// the return and postponement requests and their review (the second-level service that a review calls is
    /// the tests' HTTP stand-in, named by the data dictionary's 二级服务IP), the orders not looked at in time,
    /// the case overviews by handler and by postponement, an event's closing and acceptance, a case's steps,
    /// rows and going back to a node, and the client's reports. An event type of MR_测试事件表 whose work
    /// orders run on WorkflowData's flow (测试流程), created through the workflow engine.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MelsaRioTests
    {
        const string Svc = "/Services/MelsaRio/REST/CaseManageREST.svc/";
        const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", EngineNs = "http://MelveTec.WFServices.org/";
        const string EventName = "MR测试事件", EventTable = "MR_测试事件表", CaseTable = "MR_测试工单表";
        /// <summary>
        /// NODEIDs of the dictionary rows this fixture inserts and deletes. Settings is used only
        /// when no 通用配置 node exists yet.
        /// </summary>
        const int Settings = 9541, SecondIp = 9542, TimeOut = 9543;

        static XElement Get(string path)
        {
            // Parses the whole answer, so a non-XML reply fails the test with an exception.
            return XElement.Parse(Site.Get(Svc + path));
        }

        static string Text(string path)
        {
            // Value joins all descendant text. For answers that are a bare string this is that
            // string, and an empty string means the call succeeded.
            return Get(path).Value;
        }

        static string Q(string value)
        {
            // Escapes Chinese text, quotes and semicolons so they reach the service as literal
            // query values.
            return Uri.EscapeDataString(value);
        }

        static string Field(XElement e, string name)
        {
            // Matches by local name at any depth, ignoring namespaces. On a list answer it
            // therefore finds statusCode wherever it sits, and it gives null if the name is
            // absent.
            XElement f = e.Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            return f == null ? null : f.Value;
        }

        static XElement[] Items(XElement answer)
        {
            // First() throws when the answer has no getMe element, so an error answer fails here,
            // not in a later assertion.
            XElement getMe = answer.Elements().First(e => e.Name.LocalName == "getMe");
            return getMe.Elements().ToArray();
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            // Clearing first lets CREATE TABLE and the configuration inserts succeed after an
            // interrupted run left tables or rows behind.
            RemoveConfiguration();
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 地址 nvarchar(200), 热线编号 varchar(50), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 更新状态 nvarchar(50), 更新时间 datetime)");
            WorkflowData.Execute("CREATE TABLE " + CaseTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 处理意见 nvarchar(200))");
            // 事件主表 ties the event name to EventTable, the table the rollback and close calls are
            // given by name later.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 业务编码, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (@p0, N'MR维修', 'MR', @p1, N'地址', N',业务系统', 1)", EventName, EventTable);
            WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, N'测试流程')", EventName);
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'测试流程', 'case.html')");
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (N'测试流程', N'受理', N'处理', @p0, N'处理意见')", CaseTable);
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (N'测试流程', N'审核', N'审核', @p0, N'处理意见')", CaseTable);
            // An existing 通用配置 node is reused as the parent. Otherwise one is created with id
            // Settings, which teardown deletes again.
            object general = WorkflowData.Scalar("SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            int parent = general == null || general == DBNull.Value ? Settings : Convert.ToInt32(general);
            if (parent == Settings)
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (@p0, -1, N'通用配置', '')", Settings);
            // The host and port match the SmsGateway listeners the approval tests start, so the
            // service's second-level call reaches them.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (@p0, @p1, N'二级服务IP', '127.0.0.1:8120')", SecondIp, parent);
            // The timeout test expects an order dispatched two hours ago to count as late and one
            // dispatched just now not to.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (@p0, @p1, N'超时时限', '30')", TimeOut, parent);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            // The flow created by EnsureFlow is left in place, and only this fixture's tables and
            // rows are removed.
            WorkflowData.Execute("DROP TABLE IF EXISTS " + EventTable);
            WorkflowData.Execute("DROP TABLE IF EXISTS " + CaseTable);
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'测试流程'");
            WorkflowData.Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            // Status rows from OpenCase and from the report test are removed here by event name;
            // FLOWDOINGCASE rows are removed by CloseCase.
            WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (@p0, @p1, @p2)", Settings, SecondIp, TimeOut);
        }

        /// <summary>An event of MR_测试事件表 with its work order: a case of 测试流程 that user A creates through the engine, at 受理.</summary>
        static string OpenCase(string eventCode, string hotline = null)
        {
            // Twelve random hex digits keep case numbers unique across tests and runs, because
            // each case's rows outlive the test.
            string caseNo = "MR-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // The engine returns the case number it stored; asserting it equals the custom number
            // shows the case was created under it.
            string created = Soap.Result(Soap.Call(Engine, EngineNs, "CreateNewCase",
                "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>测试工单</CaseName>"), EngineNs, "CreateNewCase");
            Assert.That(created, Is.EqualTo(caseNo));
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 热线编号, 上报人名称, 上报时间, 是否删除) VALUES (@p0, @p1, N'处理中', N'延陵路1号', @p2, N'测试甲', @p3, 0)",
                eventCode, EventName, hotline, DateTime.Now);
            // This row links the event code to the case number, and the event, overview and
            // rollback calls go through it.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, @p2, N'测试流程', @p3, 0)",
                eventCode, caseNo, EventName, DateTime.Now);
            return caseNo;
        }

        static int Step(string caseNo)
        {
            // The newest LANDFLOWGLOB step is the one at hand, so this value changes after each
            // handover. A case with no steps would make Convert throw on DBNull.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID0) FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
        }

        static void HandOverToB(string caseNo)
        {
            // Hands user A's current step forward (HandDirection 1) to user B at CheckActivity. An
            // empty result means success, and afterwards the case sits at 审核 held by B.
            string handover = Soap.Result(Soap.Call(Engine, EngineNs, "HandoverThisStep",
                "<info><StepID0>" + Step(caseNo) + "</StepID0><CurrentUserID>" + WorkflowData.UserA + "</CurrentUserID><HandDirection>1</HandDirection><Opinion>同意</Opinion></info>" +
                "<Polymer><ActivityAndUserPolymer><ActivityID>" + WorkflowData.CheckActivity + "</ActivityID><UserID>" + WorkflowData.UserB + "</UserID><Preset_TimeLimite>0</Preset_TimeLimite></ActivityAndUserPolymer></Polymer>"), EngineNs, "HandoverThisStep");
            Assert.That(handover, Is.Empty);
        }

        static void CloseCase(string caseNo)
        {
            // Only the in-progress row is deleted; event, status and step rows stay until teardown
            // or for good.
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
        }

        [Test]
        public void AReturnRequestIsListedUntilReviewedAndItsReviewIsSentToTheSecondLevelService()
        {
            string caseNo = OpenCase("MR-B-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // An empty answer means the return request was stored.
                Assert.That(Text("ApplyBackInfo?caseNo=" + caseNo + "&applyMan=" + Q("测试甲") + "&applyReason=" + Q("不归本站")), Is.Empty);
                // Filtering eventInfo by this case number keeps requests from other cases out of
                // Single() below.
                XElement list = Get("GetApplyBackListInfo?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventInfo=" + caseNo + "&dateFrom=&dateTo=");
                Assert.That(Field(list, "statusCode"), Is.EqualTo("0000"), list.ToString());
                XElement request = Items(list).Single();
                Assert.That(Field(request, "applyReason"), Is.EqualTo("不归本站"));
                Assert.That(Field(request, "applyMan"), Is.EqualTo("测试甲"));

                using (var second = new SmsGateway("http://127.0.0.1:8120/"))
                {
                    // The route answers a JSON empty string, which the service takes as the
                    // second-level service's consent.
                    second.Route("/CityInterface/Services/CitySvr_Biz_MiveLor/REST/MiveLorRest.svc/PDAVerifyBack/", (c, p, b) => "\"\"");
                    // isAgree=0 rejects the request, and the opinion is still forwarded.
                    Assert.That(Text("AgreeApplyBackInfo?ID=" + Field(request, "ID") + "&assess=" + Q("测试乙") + "&assessDept=" + Q("审核岗") + "&Opinion=" + Q("不同意") + "&isAgree=0"), Is.Empty);
                    // Received holds the forwarded request's parameters by name, so caseNo and
                    // opinion show what the service sent.
                    Assert.That(second.Received.Single()["caseNo"], Is.EqualTo(caseNo), "the review goes to the second-level service");
                    Assert.That(second.Received.Single()["opinion"], Is.EqualTo("不同意"));
                }
                Assert.That(Items(Get("GetApplyBackListInfo?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventInfo=" + caseNo + "&dateFrom=&dateTo=")), Is.Empty, "reviewed");
                Assert.That(WorkflowData.Scalar("SELECT 审核意见 FROM 工单退单申请表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("不同意"));

                // A case not in progress is refused with an error-prefixed message; only its start
                // is checked.
                Assert.That(Text("ApplyBackInfo?caseNo=MR-无此工单&applyMan=a&applyReason=b"), Does.StartWith("error工单不存在或已办结"));
                // A non-numeric ID is refused before any lookup.
                Assert.That(Text("AgreeApplyBackInfo?ID=abc&assess=a&assessDept=b&Opinion=c&isAgree=1"), Is.EqualTo("error工单信息不准确"));
                // A sort field carrying a semicolon is refused with 1004 instead of being put into
                // the query.
                Assert.That(Field(Get("GetApplyBackListInfo?pageSize=10&pageIndex=1&sortFields=" + Q("ID;drop") + "&direction=&eventInfo=&dateFrom=&dateTo="), "statusCode"), Is.EqualTo("1004"));
            }
            finally
            {
                CloseCase(caseNo);
            }
        }

        [Test]
        public void APostponementRequestCarriesItsDateAndHotlineNumberAndIsReviewed()
        {
            string eventCode = "MR-P-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string caseNo = OpenCase(eventCode);
            // The hotline number comes from 热线上报事件表 by event code, since OpenCase left the event's
            // own 热线编号 null here.
            WorkflowData.Execute("INSERT INTO 热线上报事件表 (事件编号, 热线编号) VALUES (@p0, 'RX-01')", eventCode);
            try
            {
                // dealyTo is the parameter name the service reads.
                Assert.That(Text("ApplyPostponeInfo?caseNo=" + caseNo + "&applyMan=" + Q("测试甲") + "&applyReason=" + Q("缺料") + "&dealyTo=2030-01-02"), Is.Empty);
                XElement request = Items(Get("GetApplyPostponeListInfo?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventInfo=" + caseNo + "&dateFrom=&dateTo=")).Single();
                Assert.That(DateTime.Parse(Field(request, "applyTo")), Is.EqualTo(new DateTime(2030, 1, 2)));
                Assert.That(Field(request, "hotCaseNo"), Is.EqualTo("RX-01"));

                using (var second = new SmsGateway("http://127.0.0.1:8120/"))
                {
                    second.Route("/CityInterface/Services/CitySvr_Biz_MiveLor/REST/MiveLorRest.svc/PDAVerifyDelay/", (c, p, b) => "\"审批失败\"");
                    // The second-level answer is returned raw after an "error" prefix, JSON quotes
                    // included.
                    Assert.That(Text("AgreeApplyPostponeInfo?ID=" + Field(request, "ID") + "&assess=a&assessDept=b&Opinion=c&isAgree=1"), Is.EqualTo("error\"审批失败\""), "the second-level service's refusal");
                }
                // The request leaves the pending list even though the second-level service
                // refused.
                Assert.That(Items(Get("GetApplyPostponeListInfo?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventInfo=" + caseNo + "&dateFrom=&dateTo=")), Is.Empty, "the review is kept");

                // A value that does not parse as a date is refused.
                Assert.That(Text("ApplyPostponeInfo?caseNo=" + caseNo + "&applyMan=a&applyReason=b&dealyTo=" + Q("明天")), Is.EqualTo("error延期时间无效"));
                Assert.That(Text("AgreeApplyPostponeInfo?ID=&assess=a&assessDept=b&Opinion=c&isAgree=1"), Is.EqualTo("error工单信息不准确"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 热线上报事件表 WHERE 事件编号 = @p0", eventCode);
                CloseCase(caseNo);
            }
        }

        [Test]
        public void OrdersNotLookedAtInTimeAreRecordedOnceAndListed()
        {
            string caseNo = "MR-T-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // This order was dispatched two hours ago and never looked at, so it is late.
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_CASELIST (CASENO, lookTime, isLook, 派遣时间, 当前受理人员, 派遣备注) VALUES (@p0, @p1, 0, @p1, N'测试乙', N'尽快')", caseNo, DateTime.Now.AddHours(-2));
            // The "-新" order dispatched just now is not late; its number starts with caseNo, so
            // Single() below proves it is absent from the list.
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_CASELIST (CASENO, lookTime, isLook) VALUES (@p0, @p1, 0)", caseNo + "-新", DateTime.Now);
            try
            {
                Assert.That(Text("CaseManage/InsertTimeOutCaseInfo"), Is.EqualTo("success"));
                Assert.That(Text("CaseManage/InsertTimeOutCaseInfo"), Is.EqualTo("success"));
                XElement list = Get("GetTimeOutCaseInfo?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventInfo=" + Q("MR-T-") + "&dateFrom=&dateTo=");
                XElement item = Items(list).Single(i => Field(i, "caseNo").StartsWith(caseNo));
                Assert.That(Field(item, "caseNo"), Is.EqualTo(caseNo), "the order looked at now is not late");
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM 工单派遣超时补正表 WHERE 工单编号 = @p0", caseNo)), Is.EqualTo(1), "recorded once");

                // A quote in the sort field is refused with 1004.
                Assert.That(Field(Get("GetTimeOutCaseInfo?pageSize=10&pageIndex=1&sortFields=" + Q("派遣时间'") + "&direction=&eventInfo=&dateFrom=&dateTo="), "statusCode"), Is.EqualTo("1004"));
            }
            finally
            {
                // LIKE with caseNo + "%" removes both orders inserted above.
                WorkflowData.Execute("DELETE FROM CIV_GD_WX_CASELIST WHERE CASENO LIKE @p0", caseNo + "%");
                WorkflowData.Execute("DELETE FROM 工单派遣超时补正表 WHERE 工单编号 = @p0", caseNo);
            }
        }

        [Test]
        public void TheOverviewIsNarrowedToAHandlersCasesAndToCasesWithAPostponementRequest()
        {
            // Both cases start at 受理 held by user A; only the second is handed over and given a
            // postponement request.
            string plain = OpenCase("MR-O1-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string delayed = OpenCase("MR-O2-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                HandOverToB(delayed);
                WorkflowData.Execute("INSERT INTO 工单延期申请表 (工单编号, 申请人, 申请时间, 延期时间) VALUES (@p0, N'测试乙', @p1, @p1)", delayed, DateTime.Now);
                // Each case's step at hand, as the database's trigger on LANDFLOWGLOB keeps it for the overview.
                foreach (string caseNo in new[] { plain, delayed })
                    WorkflowData.Execute("INSERT INTO CIV_NOW_LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志) SELECT ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 0, 1 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo);
                // eventInfo=MR-O matches both cases' event codes, and the ForCZ calls below repeat
                // these filters inline.
                string query = "&sysType=&eventType=" + Q(EventName) + "&businessType=&operType=&station=&eventState=&eventInfo=MR-O&dateFrom=&dateTo=&flowName=&flowNodeName=";

                // userName narrows the list to cases held by that login; B holds only the
                // handed-over case.
                XElement byHandler = Get("CaseManage/GetCaseOverviewBoxWithPagingForCZ?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&sysType=&businessType=&operType=&station=&eventState=&eventInfo=MR-O&dateFrom=&dateTo=&flowName=&flowNodeName=&userName=wftest.b");
                Assert.That(Items(byHandler).Select(c => Field(c, "CaseNo")), Is.EqualTo(new[] { delayed }), byHandler.ToString());

                // isDelay=1 keeps cases with a row in 工单延期申请表, and isDelay=0 keeps the rest, one
                // case here, as totalRcdNum confirms.
                XElement withDelay = Get("CaseManage/GetCaseOverviewForDelayBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc" + query + "&isDelay=1");
                Assert.That(Items(withDelay).Select(c => Field(c, "CaseNo")), Is.EqualTo(new[] { delayed }));
                XElement without = Get("CaseManage/GetCaseOverviewForDelayBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc" + query + "&isDelay=0");
                Assert.That(Items(without).Select(c => Field(c, "CaseNo")), Is.EqualTo(new[] { plain }));
                Assert.That(Field(without, "totalRcdNum"), Is.EqualTo("1"));

                XElement all = Get("CaseManage/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc" + query);
                // The case numbers are random, so their sort order is not known and the set is
                // compared without order.
                Assert.That(Items(all).Select(c => Field(c, "CaseNo")), Is.EquivalentTo(new[] { plain, delayed }));

                XElement none = Get("CaseManage/GetCaseOverviewBoxWithPagingForCZ?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&sysType=&businessType=&operType=&station=&eventState=&eventInfo=MR-O&dateFrom=&dateTo=&flowName=&flowNodeName=&userName=wftest.a");
                Assert.That(Items(none).Select(c => Field(c, "CaseNo")), Is.EqualTo(new[] { plain }), "A holds only the case not handed over");
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单延期申请表 WHERE 工单编号 = @p0", delayed);
                WorkflowData.Execute("DELETE FROM CIV_NOW_LANDFLOWGLOB WHERE 案件编号 IN (@p0, @p1)", plain, delayed);
                CloseCase(plain);
                CloseCase(delayed);
            }
        }

        [Test]
        public void ACaseGoesBackToANodeItWasHandledAtAndShowsItsStepsAndRows()
        {
            string eventCode = "MR-R-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string caseNo = OpenCase(eventCode);
            try
            {
                // At the first node there is no earlier node to go back to, so the status is 1001.
                Assert.That(Field(Get("GetRollbackArbitrarilyNodeInfo?caseNo=" + caseNo + "&flowName=" + Q("测试流程")), "statusCode"), Is.EqualTo("1001"), "no node before the first");
                // The handover tree for the current step lists the next node 审核 and user B's name;
                // a step id of -1 matches no step and lists no users.
                string tree = Site.Post(Svc + "WorkFlow/GetHandoverTreeForMobile", new JObject { ["StepID"] = Step(caseNo), ["Direction"] = 1, ["Station"] = "" }.ToString());
                Assert.That(tree, Does.Contain("测试乙").And.Contain("审核"));
                Assert.That(Site.Post(Svc + "WorkFlow/GetHandoverTreeForMobile", new JObject { ["StepID"] = -1, ["Direction"] = 1 }.ToString()), Does.Not.Contain("测试乙"));
                HandOverToB(caseNo);
                XElement nodes = Get("GetRollbackArbitrarilyNodeInfo?caseNo=" + caseNo + "&flowName=" + Q("测试流程"));
                // After the handover, 受理 is the only earlier node the case was handled at.
                Assert.That(Items(nodes).Select(n => n.Value), Is.EqualTo(new[] { "受理" }));

                // GetProcessInfo wraps a JSON array in a string element, with one entry per step
                // in order, here 受理 by A and 审核 by B.
                JArray steps = JArray.Parse(Get("GetProcessInfo?caseNo=" + caseNo).Descendants().First(e => e.Name.LocalName == "string").Value);
                Assert.That(steps.Select(s => (string)s["节点名称"] + (string)s["承办人"]), Is.EqualTo(new[] { "受理测试甲", "审核测试乙" }));
                WorkflowData.Execute("INSERT INTO " + CaseTable + " (工单编号, 处理意见) VALUES (@p0, N'已修复')", caseNo);
                // The answer is JSON keyed by the node's table name with that case's rows, so the
                // row inserted above appears under CaseTable.
                JObject rows = JObject.Parse(Get("GetFeedbackInfo?caseNo=" + caseNo).Descendants().First(e => e.Name.LocalName == "string").Value);
                Assert.That((string)rows[CaseTable][0]["处理意见"], Is.EqualTo("已修复"));

                // Sends the case from 审核, at its current step, back to 受理 as user B.
                string body = new JObject
                {
                    ["caseInfo"] = new JObject
                    {
                        ["CaseNo"] = caseNo, ["StepID"] = Step(caseNo), ["BackToNode"] = "受理", ["FlowName"] = "测试流程", ["NodeName"] = "审核",
                        ["EventCode"] = eventCode, ["EventMainTable"] = EventTable, ["Opinion"] = "重新受理", ["IsCreate"] = 1, ["UserID"] = WorkflowData.UserB
                    }
                }.ToString();
                string backText = Site.Post(Svc + "BackToEveryNodeData", body);
                XElement back = XElement.Parse(backText);
                Assert.That(Field(back, "statusCode"), Is.EqualTo("0000"), back.ToString());
                Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("受理"));
                // The case returns to 受理 held by user A, the user who handled that node before.
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo)), Is.EqualTo(WorkflowData.UserA));

                // A body with only CaseNo lacks the step and node fields, so the call is refused
                // with 1001.
                XElement refused = XElement.Parse(Site.Post(Svc + "BackToEveryNodeData", new JObject { ["caseInfo"] = new JObject { ["CaseNo"] = caseNo } }.ToString()));
                Assert.That(Field(refused, "statusCode"), Is.EqualTo("1001"));
                // An unknown case gives ResultCode -100.
                Assert.That(Field(Get("GetFeedbackInfo?caseNo=MR-无此工单"), "ResultCode"), Is.EqualTo("-100"));
            }
            finally
            {
                CloseCase(caseNo);
            }
        }

        [Test]
        public void AnEventIsClosedAndToldAcceptedAndHotline()
        {
            string free = "MR-E1-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // This event has a hotline number and no work order; the taken event has a work order
            // and a null hotline number.
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 热线编号) VALUES (@p0, @p1, N'待处理', 'RX-9')", free, EventName);
            string taken = "MR-E2-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string caseNo = OpenCase(taken);
            try
            {
                // An empty answer means no work order exists yet for the event.
                Assert.That(Text("EventIsAssignInfo?eventCode=" + free), Is.Empty, "no work order yet");
                Assert.That(Text("EventIsAssignInfo?eventCode=" + taken), Is.EqualTo("事件已受理，工单编号：" + caseNo));
                Assert.That(Text("EventIsHotlineInfo?eventName=" + Q(EventName) + "&eventCode=" + free), Is.Empty);
                Assert.That(Text("EventIsHotlineInfo?eventName=" + Q(EventName) + "&eventCode=" + taken), Is.EqualTo("非热线事件"));
                // The answer is the flow configured for the event, 测试流程, not the other flow name
                // passed in.
                Assert.That(Items(Get("EventManage/getTrueFlowInfo?flowName=" + Q("其他流程") + "&eventCode=" + taken)).Single().Value, Is.EqualTo("测试流程"));

                // Closing writes eventState into the event's 事件状态 column, and an empty answer
                // means success.
                Assert.That(Text("EventColseInfo?eventMainTable=" + EventTable + "&eventCode=" + free + "&eventState=" + Q("已处理") + "&opinion=" + Q("热线已回复") + "&operateMan=wftest.a&responsibleMan="), Is.Empty);
                Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM " + EventTable + " WHERE 事件编号 = @p0", free), Is.EqualTo("已处理"));
                // An unknown event code gives the EX3001 error text.
                Assert.That(Text("EventColseInfo?eventMainTable=" + EventTable + "&eventCode=MR-无此事件&eventState=" + Q("已处理") + "&opinion=&operateMan=&responsibleMan="), Is.EqualTo("errorEX3001：事件信息不存在，请核查"));
            }
            finally
            {
                CloseCase(caseNo);
            }
        }

        [Test]
        public void TheClientsReportsCountAndListTheirRowsInThePeriod()
        {
            string caseNo = "MR-S-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            WorkflowData.Execute("INSERT INTO 常州供水工单表 (工单编号, 抢修日期, 抢修地址, 接报内容, 特殊接报内容, 抢修队名) VALUES (@p0, '2031-03-04', N'延陵路', N'爆管', N'无', N'一队')", caseNo);
            WorkflowData.Execute("INSERT INTO 巡检上报事件表 (事件编号, 事件, 上报时间) VALUES (@p0, N'MR漏水', '2031-03-04'), (@p0, N'MR漏水', '2031-03-05')", caseNo);
            // This row has no key of its own, so cleanup deletes it by its 反映类型 value.
            WorkflowData.Execute("INSERT INTO LORVAREN_常州供水事件上报表 (反映类型, 区域, 发生日期) VALUES (N'MR水压', N'MR新北', '2031-03-04')");
            WorkflowData.Execute("INSERT INTO 热线上报事件表 (事件编号, 热线编号, 上报时间, 片区, 发生地址, 口径) VALUES (@p0, 'RX-S', '2031-03-04', N'MR新北', N'延陵路', 'DN100')", caseNo);
            // The status row maps the event code to a work order of the same number, which lets
            // the hotline list reach the repair row and its team.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称) VALUES (@p0, @p0, N'MR报表')", caseNo);
            try
            {
                // Each report answers one item whose text is a JSON array of rows.
                JArray repairs = JArray.Parse(Items(Get("GetRepairRecordStaticsList?dateFrom=2031-03-01&dateTo=2031-03-31")).Single().Value);
                JToken repair = repairs.Single(r => (string)r["工单编号"] == caseNo);
                // The normal and special report contents are joined with a comma.
                Assert.That((string)repair["接报内容"], Is.EqualTo("爆管,无"));
                Assert.That((string)repair["热线编号"], Is.EqualTo("RX-S"));
                // A month outside the rows' day leaves the order out of the report.
                Assert.That(JArray.Parse(Items(Get("GetRepairRecordStaticsList?dateFrom=2031-04-01&dateTo=2031-04-30")).Single().Value).Any(r => (string)r["工单编号"] == caseNo), Is.False);
                // The export answers with a file name ending in .xlsx.
                Assert.That(Items(Get("GetRepairRecordStaticsListExport?dateFrom=2031-03-01&dateTo=2031-03-31")).Single().Value, Does.EndWith(".xlsx"));

                JArray patrol = JArray.Parse(Items(Get("GetPatrolReportEventList?dateFrom=2031-03-01&dateTo=2031-03-31")).Single().Value);
                Assert.That((int)patrol.Single(r => (string)r["事件"] == "MR漏水")["数量"], Is.EqualTo(2));
                JArray types = JArray.Parse(Items(Get("GetHotlineEventTypeList?dateFrom=2031-03-01&dateTo=2031-03-31")).Single().Value);
                Assert.That((int)types.Single(r => (string)r["反映类型"] == "MR水压")["数量"], Is.EqualTo(1));
                JArray areas = JArray.Parse(Items(Get("GetHotlineEventByAreaList?dateFrom=2031-03-01&dateTo=2031-03-31")).Single().Value);
                Assert.That((int)areas.Single(r => (string)r["区域"] == "MR新北")["数量"], Is.EqualTo(1));

                // timeType names the date column the period filter applies to.
                XElement hotline = Get("GetHotlineCaseList?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&timeType=" + Q("上报时间") + "&dateFrom=2031-03-01&dateTo=2031-03-31&keyInfo=");
                XElement row = Items(hotline).Single(i => Field(i, "HotlineCode") == "RX-S");
                Assert.That(Field(row, "CaseNo"), Is.EqualTo(caseNo));
                Assert.That(Field(row, "Caliber"), Is.EqualTo("DN100"));
                Assert.That(Field(row, "ServiceMan"), Is.EqualTo("一队"), "the repair team of its work order");
                Assert.That(Items(Get("ExportHotlineCaseList?timeType=" + Q("上报时间") + "&dateFrom=2031-03-01&dateTo=2031-03-31&keyInfo=")).Count(i => Field(i, "HotlineCode") == "RX-S"), Is.EqualTo(1));

                // A timeType that is not a known column is refused with 1004.
                Assert.That(Field(Get("GetHotlineCaseList?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&timeType=" + Q("无此字段") + "&dateFrom=2031-03-01&dateTo=2031-03-31&keyInfo="), "statusCode"), Is.EqualTo("1004"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 常州供水工单表 WHERE 工单编号 = @p0", caseNo);
                WorkflowData.Execute("DELETE FROM 巡检上报事件表 WHERE 事件编号 = @p0", caseNo);
                WorkflowData.Execute("DELETE FROM LORVAREN_常州供水事件上报表 WHERE 反映类型 = N'MR水压'");
                WorkflowData.Execute("DELETE FROM 热线上报事件表 WHERE 事件编号 = @p0", caseNo);
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 = @p0", caseNo);
            }
        }
    }
}
