/*
 * Drives the maintenance service's JSON operations, and the SOAP web service on it, over HTTP, and
 * checks their effects with direct SQL through WorkflowData. The one-time setup creates the
 * fixture's own event table and registers it as the main table of 热线派单 in 工单事件配置表; the one-time
 * teardown removes both. Each test seeds rows with distinctive prefixes or random keys, calls one
 * operation, and asserts on the reply's status code and on the stored rows. Most tests delete what
 * they made in a finally block. PendingDelay builds the case, the time limit and the pending delay
 * request that the delay tests approve or refuse.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The hotline's orders queued for dispatch, updated, and its delay replies, the event overview, a task's feedback and the transfer projects: 058's service (rest/services/maintenance/zallato.svc, GetDelayReplyInfo) and
    /// 153's web service on it (Hotline2GISInterface/Hotline2GisWebService.asmx), on a hotline dispatch event
    /// table of this fixture's own (热线派单 of 工单事件配置表) with its cases' pending delays (工单延期申请表) and
    /// time limits (工单时限记录表).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HotlineTests
    {
        /// <summary>
        /// Passed as the service to every JsonService call; each test appends its operation and
        /// query.
        /// </summary>
        const string Svc = "maintenance/zallato";
        /// <summary>
        /// Both Soap.Call and Soap.Result take this namespace, the latter to find the operation's
        /// result element.
        /// </summary>
        const string Asmx = "/Hotline2GISInterface/Hotline2GisWebService.asmx", Ns = "http://www.gisvendor.example/civ";
        const string EventTable = "H27_热线派单事件表";

        [OneTimeSetUp]
        public void Configuration()
        {
            // Only the columns the delay and update operations read are created. The row below
            // registers the table so the service finds it through 工单事件配置表.
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 工单编号 varchar(50), 热线工单编号 varchar(50))");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (N'热线派单', @p0)", EventTable);
        }

        [OneTimeTearDown]
        public void Cleanup()
        {
            // The configuration row goes before the table, so no configuration is left naming a
            // table that no longer exists.
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = @p0", EventTable);
            WorkflowData.Execute("DROP TABLE " + EventTable);
        }

        /// <summary>A hotline case with a delay asked until the given time: the id of its request and of its time limit.</summary>
        static int[] PendingDelay(string serial, string caseNo, string until)
        {
            // A reply carries only the hotline number (serial), so this row is what leads from it
            // to the case. The event number is the case number prefixed with E.
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 工单编号, 热线工单编号) VALUES (@p0, @p1, @p2)", "E" + caseNo, caseNo, serial);
            // The limit starts at a fixed earlier time, so an approval shows as a changed value
            // and a refusal as none.
            WorkflowData.Execute("INSERT INTO 工单时限记录表 (工单编号, 预计完成时间) VALUES (@p0, '2026-01-01 08:00:00')", caseNo);
            // MAX(ID) for this case number picks the limit just inserted, even if an earlier run
            // left a row with the same case number.
            int limit = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM 工单时限记录表 WHERE 工单编号 = @p0", caseNo));
            // The request points at the limit by id, passed as a string, and starts in 待审核, the
            // state the reply operations look for. until is the time the limit moves to if the
            // request is approved.
            WorkflowData.Execute("INSERT INTO 工单延期申请表 (工单编号, 时限ID, 延期时间, 延期状态) VALUES (@p0, @p1, @p2, N'待审核')", caseNo, limit.ToString(), until);
            int request = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM 工单延期申请表 WHERE 工单编号 = @p0", caseNo));
            // Index 0 is the request id and index 1 the time limit id; the callers check both.
            return new[] { request, limit };
        }

        [Test]
        public void AnApprovedDelayMovesTheCasesTimeLimitAndAnUnknownOneIsRefused()
        {
            int[] ids = PendingDelay("H27-RX-1", "H27-GD-1", "2026-03-01 10:00:00");
            // Sdtg carries the decision, Yqsj the new time, and Pfr and Pfbz the approver and
            // remark. The asserts read these back as 延期状态, 审批人 and 审批意见.
            var reply = new JObject { ["SerialNumber"] = "H27-RX-1", ["Sdtg"] = "同意", ["Yqsj"] = "2026-03-01 10:00:00", ["Pfr"] = "审批甲", ["Pfbz"] = "准" };
            JToken answer = JsonService.Post(Svc, "GetDelayReplyInfo", reply.ToString());
            Assert.That((string)answer["statusCode"], Is.EqualTo("0000"), answer.ToString());
            // The three columns are joined with '/' so that one scalar checks state, approver and
            // remark together.
            Assert.That(WorkflowData.Scalar("SELECT 延期状态 + '/' + 审批人 + '/' + 审批意见 FROM 工单延期申请表 WHERE ID = @p0", ids[0]), Is.EqualTo("同意/审批甲/准"));
            // The approval moves the limit's 预计完成时间 to exactly the time sent in Yqsj.
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 预计完成时间 FROM 工单时限记录表 WHERE ID = @p0", ids[1])), Is.EqualTo(new DateTime(2026, 3, 1, 10, 0, 0)));

            // No delay of that hotline number waits for its reply (this one is answered already).
            answer = JsonService.Post(Svc, "GetDelayReplyInfo", reply.ToString());
            // The first reply moved the request out of 待审核, so the repeat finds nothing to answer
            // and gets a different code.
            Assert.That((string)answer["statusCode"], Is.EqualTo("1000"));
        }

        [Test]
        public void DelaysAskedTogetherAreApprovedByIdAndAnEmptyBatchOrAnUnknownIdIsRefused()
        {
            // Two requests are sent as one JSON array. The second leaves out applyReason and is
            // still accepted.
            var asked = new JArray(new JObject { ["caseNo"] = "H27-GD-5", ["timeID"] = "H27-5", ["applyTime"] = "2026-05-01 10:00:00", ["applyMan"] = "申请丙", ["applyReason"] = "缺料" },
                                   new JObject { ["caseNo"] = "H27-GD-6", ["timeID"] = "H27-6", ["applyTime"] = "2026-05-02 10:00:00", ["applyMan"] = "申请丙" });
            JToken answer = JsonService.Post(Svc, "setMultApplyOverTime", asked.ToString());
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            // The count is 2 only if both items of the batch were stored in 已申请.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 工单延期申请表 WHERE 工单编号 IN ('H27-GD-5', 'H27-GD-6') AND 延期状态 = N'已申请'"), Is.EqualTo(2));
            // An empty array is refused with 1004, not treated as nothing to do.
            Assert.That((string)JsonService.Post(Svc, "setMultApplyOverTime", "[]")["say"]["statusCode"], Is.EqualTo("1004"));

            int[] ids = PendingDelay("H27-RX-7", "H27-GD-7", "2026-06-01 10:00:00");
            // isAgree=1 approves the request found by its id, and oPinion carries the remark.
            answer = JsonService.Get(Svc, "AgreeApplyDelay?ID=" + ids[0] + "&isAgree=1&oPinion=" + JsonService.Q("准"));
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            // Approval by id moves the time limit just as the reply by hotline number does.
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 预计完成时间 FROM 工单时限记录表 WHERE ID = @p0", ids[1])), Is.EqualTo(new DateTime(2026, 6, 1, 10, 0, 0)));
            // A negative id matches no request and gets the same refusal code as the empty batch.
            Assert.That((string)JsonService.Get(Svc, "AgreeApplyDelay?ID=-27&isAgree=1&oPinion=")["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void AnEventsValvesAreKeptWithItsCaseAndListedAndAnUnknownEventIsRefused()
        {
            // The valve event is made first and its id is read back by event number. 工单流程状态表 then
            // ties that event number to a case number, which the listing shows on every valve.
            WorkflowData.Execute("INSERT INTO 阀门启闭申请事件表 (事件编号) VALUES ('H27-FM-1')");
            string id = Convert.ToString(WorkflowData.Scalar("SELECT MAX(ID) FROM 阀门启闭申请事件表 WHERE 事件编号 = 'H27-FM-1'"));
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES ('H27-FM-1', 'H27-FMGD-1')");
            var valves = new JArray(new JObject { ["编号"] = "H27-F1", ["GIS图层"] = "阀门", ["口径"] = "DN200", ["阀门状态"] = "开", ["开关圈数"] = "12" },
                                    new JObject { ["编号"] = "H27-F2", ["GIS图层"] = "阀门", ["地理位置"] = "一路" });
            // The event's id goes in the query, and the valves go in the body as a JSON array
            // keyed by column names. Items may leave columns out, as the second one does.
            Assert.That((string)JsonService.Post(Svc, "AddValveOrderInfo?eventid=" + id, valves.ToString())["statusCode"], Is.EqualTo("0000"));
            valves = new JArray(new JObject { ["编号"] = "H27-F3", ["GIS图层"] = "排气阀" });
            // AttachValveWithEvent names the event table explicitly and adds to the same event, so
            // the list grows to three.
            Assert.That((string)JsonService.Post(Svc, "AttachValveWithEvent?eventTable=" + JsonService.Q("阀门启闭申请事件表") + "&eventId=" + id, valves.ToString())["statusCode"], Is.EqualTo("0000"));

            JToken list = JsonService.Get(Svc, "GetValveOrderInfo?eventCode=H27-FM-1")["getMe"];
            // Worked case: two valves come from the first call and one from the second, listed in
            // that order. Each carries case number H27-FMGD-1, found through the event number.
            Assert.That(list.Select(v => (string)v["编号"] + "/" + (string)v["工单编号"]), Is.EqualTo(new[] { "H27-F1/H27-FMGD-1", "H27-F2/H27-FMGD-1", "H27-F3/H27-FMGD-1" }));
            // The optional columns survive per item: 开关圈数 of the first and 地理位置 of the second.
            Assert.That((string)list[0]["开关圈数"] + (string)list[1]["地理位置"], Is.EqualTo("12一路"));

            // An event id that exists nowhere is refused, and so is an empty event code in the
            // listing.
            Assert.That((string)JsonService.Post(Svc, "AddValveOrderInfo?eventid=-27", valves.ToString())["statusCode"], Is.EqualTo("1004"));
            Assert.That((string)JsonService.Get(Svc, "GetValveOrderInfo?eventCode=")["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void TheLeakLedgerPagesAStationsLiveLeakReportsAndASortWithSqlInItIsRefused()
        {
            // Four reports of one station and reporter. Three fall inside the queried range, and
            // one of those three is marked deleted; the fourth falls outside the range.
            WorkflowData.Execute("INSERT INTO 检漏事件上报表 (漏点编号, 漏点地址, 反应区名, 管径, 报漏日期, 上报时间, 上报人名称, 处理部门, 是否删除) VALUES " +
                "('H27LD01', N'一路', N'东区', 'DN100', '2031-03-02', '2031-03-02 09:00:00', N'检漏甲', N'H27站', 0), " +
                "('H27LD02', N'二路', N'东区', 'DN200', '2031-03-05', '2031-03-05 09:00:00', N'检漏甲', N'H27站', 0), " +
                "('H27LD03', N'三路', N'东区', 'DN300', '2031-03-06', '2031-03-06 09:00:00', N'检漏甲', N'H27站', 1), " +
                "('H27LD04', N'四路', N'东区', 'DN300', '2031-04-06', '2031-04-06 09:00:00', N'检漏甲', N'H27站', 0)");
            // {0} is the page number and {1} the sort field. With one row per page, the page
            // number selects a single report.
            string query = "GetLeakAccountInfo?pageSize=1&pageIndex={0}&station=" + JsonService.Q("H27站") + "&dateFrom=2031-03-01&dateTo=2031-03-31&searchInfo=H27LD&sortFields={1}&direction=desc&reportMan=" + JsonService.Q("检漏甲");
            JToken first = JsonService.Get(Svc, string.Format(query, 1, "漏点编号"));
            // Only two rows qualify: the deleted one and the one outside the date range are
            // excluded.
            Assert.That((int)first["totalRcdNum"], Is.EqualTo(2), first.ToString());
            JToken leak = first["getMe"].Single();
            // Sorted by 漏点编号 descending, page 1 holds H27LD02 and page 2 holds H27LD01.
            Assert.That(new[] { (string)leak["漏点编号"], (string)leak["漏点地址"], (string)leak["管径"] }, Is.EqualTo(new[] { "H27LD02", "二路", "DN200" }));
            // The report date comes back as a string that parses to the stored day.
            Assert.That(DateTime.Parse((string)leak["报漏日期"]), Is.EqualTo(new DateTime(2031, 3, 5)));
            Assert.That((string)JsonService.Get(Svc, string.Format(query, 2, "漏点编号"))["getMe"].Single()["漏点编号"], Is.EqualTo("H27LD01"));
            // A sort by what is no column of the ledger falls back to the report time; the service's parameter check refuses a value with SQL in it.
            Assert.That((string)JsonService.Get(Svc, string.Format(query, 1, "x"))["getMe"].Single()["漏点编号"], Is.EqualTo("H27LD02"));
            // Send returns the raw response, which the using block disposes. The refusal text is
            // searched in the body without parsing it as JSON.
            using (var refused = JsonService.Send(Svc, "GET", string.Format(query, 1, JsonService.Q("x;drop"))))
                Assert.That(Site.Read(refused), Does.Contain("非法字符"));
        }

        /// <summary>The part's hook (302's event report runs it for 事件接口配置 CityServer.Maintenance.Zallato.dll): a leak reported into
        /// 检漏事件上报表 gets the day's next 漏点编号; the 101st of a day is refused.</summary>
        [Test]
        public void AReportedLeakIsNumberedByTheDayAndTheHundredAndFirstOfADayIsRefused()
        {
            const string name = "H27检漏上报";
            WorkflowData.EnsureFlow();
            // This event configuration is deleted in finally. The shared flow set up by EnsureFlow
            // is left in place.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报, 事件接口配置) VALUES (@p0, N'H27检漏', N'检漏事件上报表', N'漏点地址', N',业务系统', 0, 1, 'CityServer.Maintenance.Zallato.dll')", name);
            try
            {
                // 漏点编号 is posted empty so the hook fills it, and {0} stands for the address.
                // Replace is used instead of string.Format because the body's own JSON braces
                // would break Format.
                string body = "{\"BizCode\":\"JL\",\"EventName\":\"" + name + "\",\"TableName\":\"检漏事件上报表\",\"DataParam\":{\"caseInfo\":{\"UserID\":" + WorkflowData.UserA + "}," +
                    "\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"漏点编号\",\"FieldValue\":\"\"},{\"FieldName\":\"漏点地址\",\"FieldValue\":\"{0}\"}]}}}";
                // A leak number is the day as yyyyMMdd followed by a two-digit count. If three
                // reports already fall on the day, the new one ends in 04.
                string today = DateTime.Now.ToString("yyyyMMdd");
                // Inserting '-' at position 6 and then at position 4 turns yyyyMMdd into
                // yyyy-MM-dd. The count has no 是否删除 filter, so deleted rows are included.
                int before = Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM 检漏事件上报表 WHERE 上报时间 > @p0 AND 上报时间 < @p1", today.Insert(6, "-").Insert(4, "-") + " 00:00:00", today.Insert(6, "-").Insert(4, "-") + " 23:59:59"));
                JObject reported = JObject.Parse(Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostEventData", body.Replace("{0}", "H27漏点一")));
                Assert.That((string)reported["errMsg"], Is.Empty, reported.ToString());
                Assert.That(WorkflowData.Scalar("SELECT 漏点编号 FROM 检漏事件上报表 WHERE 漏点地址 = N'H27漏点一'"), Is.EqualTo(today + (before + 1).ToString("d2")));

                // Filler rows, marked deleted but still counted, bring the day to 100 reports.
                // Worked case: with before = 5, the first report makes 6 and the loop adds rows
                // for i = 6 to 99, which is 94 rows, for a total of 100. If before is 99 or more,
                // the loop adds nothing.
                for (int i = before + 1; i < 100; i++)
                    WorkflowData.Execute("INSERT INTO 检漏事件上报表 (漏点地址, 上报时间, 是否删除) VALUES (N'H27填充', @p0, 1)", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                JObject refused = JObject.Parse(Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostEventData", body.Replace("{0}", "H27漏点百一")));
                // The refusal comes back as an error text naming BeforeEventReport, and the row is
                // never stored.
                Assert.That((string)refused["errMsg"], Does.Contain("BeforeEventReport"), refused.ToString());
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 检漏事件上报表 WHERE 漏点地址 = N'H27漏点百一'"), Is.EqualTo(0));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", name);
            }
        }

        [Test]
        public void TheWebServiceRefusesADelayAndRefusesAReplyWithoutItsHotlineNumber()
        {
            int[] ids = PendingDelay("H27-RX-2", "H27-GD-2", "2026-04-01 10:00:00");
            // {0} is the hotline number. The remaining elements are sent empty, alongside the
            // decision, approver, remark and time.
            string reply = "<replyInfo><SerialNumber>{0}</SerialNumber><TaskNumber /><Pfr>审批乙</Pfr><Pfsj /><Sdtg>不同意</Sdtg><Pfbz>不准</Pfbz>" +
                           "<Yqsj>2026-04-01 10:00:00</Yqsj><Yqyy /><Sqr /><Sqsj /><Slzd /></replyInfo>";
            // Soap.Result gives the text of the operation's result, here true for a refusal that
            // was recorded.
            Assert.That(Soap.Result(Soap.Call(Asmx, Ns, "GetDelayReplyInfo", string.Format(reply, "H27-RX-2")), Ns, "GetDelayReplyInfo"), Is.EqualTo("true"));
            Assert.That(WorkflowData.Scalar("SELECT 延期状态 + '/' + 审批人 FROM 工单延期申请表 WHERE ID = @p0", ids[0]), Is.EqualTo("不同意/审批乙"));
            // A refusal records the decision and approver but leaves the time limit at the value
            // PendingDelay set.
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 预计完成时间 FROM 工单时限记录表 WHERE ID = @p0", ids[1])), Is.EqualTo(new DateTime(2026, 1, 1, 8, 0, 0)));

            // An empty hotline number is answered with false.
            Assert.That(Soap.Result(Soap.Call(Asmx, Ns, "GetDelayReplyInfo", string.Format(reply, "")), Ns, "GetDelayReplyInfo"), Is.EqualTo("false"));
        }

        [Test]
        public void AnOrderIsQueuedForItsStationAndResentOnceAndOneOfNoKnownStationIsRefused()
        {
            var order = new JObject { ["SerialNumber"] = "H27-RX-5", ["TaskNumber"] = "H27-RW-5", ["Slzd"] = "管网运行部", ["Fynr"] = "爆管" };
            // The first call queues the order in 热线派单数据记录表 for its department's station.
            Assert.That((string)JsonService.Post(Svc, "GetHotlineInfo", order.ToString())["statusCode"], Is.EqualTo("0000"));
            order["Fynr"] = "爆管'漏水";
            // Posting the same SerialNumber again with changed content leaves one queue row, which
            // now holds the later content.
            Assert.That((string)JsonService.Post(Svc, "GetHotlineInfo", order.ToString())["statusCode"], Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 热线派单数据记录表 WHERE 热线编号 = 'H27-RX-5'"), Is.EqualTo(1));
            var queued = JObject.Parse((string)WorkflowData.Scalar("SELECT 热线工单信息 FROM 热线派单数据记录表 WHERE 热线编号 = 'H27-RX-5'"));
            // The ASCII apostrophe in Fynr is stored as ‘, so the queued JSON holds no plain
            // single quote.
            Assert.That((string)queued["Fynr"], Is.EqualTo("爆管‘漏水"));
            Assert.That((string)queued["TaskNumber"], Is.EqualTo("H27-RW-5"));

            order = new JObject { ["SerialNumber"] = "H27-RX-6", ["Slzd"] = "H27无此部门" };
            // A department that maps to no station is refused with 1000, and nothing is queued for
            // it.
            Assert.That((string)JsonService.Post(Svc, "GetHotlineInfo", order.ToString())["statusCode"], Is.EqualTo("1000"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 热线派单数据记录表 WHERE 热线编号 = 'H27-RX-6'"), Is.EqualTo(0));
            // The station that takes a department's orders; none for a department that is not there.
            Assert.That((string)JsonService.Get(Svc, "GetStationByDepartment?station=" + JsonService.Q("管网运行部")), Is.EqualTo("站点_管网部"));
            Assert.That((string)JsonService.Get(Svc, "GetStationByDepartment?station=" + JsonService.Q("H27无此部门")), Is.Empty);
        }

        [Test]
        public void TheWebServiceUpdatesAnOrdersEventAndWorkOrderAndRefusesAnUnknownOne()
        {
            // One event row and one repair order share hotline number H27-RX-8; the update
            // rewrites both.
            WorkflowData.Execute("INSERT INTO 热线派单事件表 (事件编号, 热线工单编号, 处理部门, 反应内容) VALUES ('H27-SJ-8', 'H27-RX-8', N'管网运行部', N'漏水')");
            WorkflowData.Execute("INSERT INTO 热线维修工单表 (工单编号, 热线工单编号, 处理部门, 反应内容) VALUES ('H27-GD-8', 'H27-RX-8', N'管网运行部', N'漏水')");
            string order = "<hotline><SerialNumber>{0}</SerialNumber><TaskNumber>H27-RW-8</TaskNumber><Jbsj>2026-02-08 08:00:00</Jbsj><Fynr>大量漏水</Fynr>" +
                           "<Fsrq>2026-02-08 07:30:00</Fsrq><Jzsj>2026-02-09 08:00:00</Jzsj><Slzd>管网运行部</Slzd></hotline>";
            // {0} is the hotline number; the other elements carry the new content, the times and
            // the department.
            Assert.That(Soap.Result(Soap.Call(Asmx, Ns, "UpdateHotlineInfo", string.Format(order, "H27-RX-8")), Ns, "UpdateHotlineInfo"), Is.EqualTo("true"));
            // Both tables take the new content and the department's station, 站点_管网部, the same
            // station GetStationByDepartment returns. The event row also takes the task number.
            Assert.That(WorkflowData.Scalar("SELECT 反应内容 + '/' + 处理站点 + '/' + 任务编号 FROM 热线派单事件表 WHERE 热线工单编号 = 'H27-RX-8'"), Is.EqualTo("大量漏水/站点_管网部/H27-RW-8"));
            Assert.That(WorkflowData.Scalar("SELECT 反应内容 + '/' + 处理站点 FROM 热线维修工单表 WHERE 热线工单编号 = 'H27-RX-8'"), Is.EqualTo("大量漏水/站点_管网部"));

            // A hotline number that neither table holds is answered with false.
            Assert.That(Soap.Result(Soap.Call(Asmx, Ns, "UpdateHotlineInfo", string.Format(order, "H27-RX-99")), Ns, "UpdateHotlineInfo"), Is.EqualTo("false"));
        }

        [Test]
        public void TheEventOverviewByPostListsAnEventsReportsAndRefusesAnEventWithoutConfiguration()
        {
            const string table = "H27_巡查事件表", name = "H27巡查事件";
            // The table carries the columns the overview reads. 地址 is the summary field named in
            // the configuration below.
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 varchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                                 "上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否置顶 int, 是否删除 int, 地址 nvarchar(200))");
            // 事件权限 holds the system name preceded by a comma. The requests' sysType is 业务系统, which
            // selects this event.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限) VALUES (@p0, N'H27巡查', @p1, N'地址', N',业务系统')", name, table);
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, N'地址', N'地址', N'基本信息', N'文本', N'文本框', 0, '', 1, 1)", table);
            try
            {
                WorkflowData.Execute("INSERT INTO " + table + " (事件名称, 事件编号, 事件状态, 上报人名称, 上报时间, 处理站点, 是否删除, 地址) VALUES " +
                                     "(@p0, 'H27-XC-1', N'待处理', N'巡查甲', '2026-02-11 09:00:00', N'站点_H27', 0, N'长江路1号'), (@p0, 'H27-XC-2', N'待处理', N'巡查乙', '2026-02-12 09:00:00', N'站点_H27', 0, N'黄河路2号')", name);
                // Every filter is sent, empty where unused, and {0} is the event name.
                string form = "pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userID=&station=&businessType=&eventState=&eventName={0}&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=" + JsonService.Q("业务系统");
                // The query goes as a form body, so the content type is given explicitly.
                JToken answer = JsonService.Post(Svc, "EventManage/GetEventOverviewWithPaging", string.Format(form, JsonService.Q(name)), "application/x-www-form-urlencoded");
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                // Both rows count because both belong to this event and are not deleted.
                Assert.That((int)answer["totalRcdNum"], Is.EqualTo(2));
                Assert.That(answer["getMe"].ToString(), Does.Contain("H27-XC-1").And.Contain("黄河路2号"));

                // Its events counted by state, and exported to a workbook.
                JToken states = JsonService.Get(Svc, "EventManage/GetEventOverviewStateNum?userID=&station=&businessType=&eventState=&eventName=" + JsonService.Q(name) +
                    "&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sysType=" + JsonService.Q("业务系统") + "&sameStation=");
                // Of the state counts, 全部 and 待处理 each come to 2, since both events wait in 待处理.
                Assert.That(states["getMe"].Where(t => (string)t["Status"] == "全部" || (string)t["Status"] == "待处理").Select(t => (int)t["Num"]), Is.EqualTo(new[] { 2, 2 }), states.ToString());
                JToken exported = JsonService.Get(Svc, "EventManage/WJ_ExportEventOverviewInfo?sortFields=ID&direction=asc&userID=&sysType=" + JsonService.Q("业务系统") +
                    "&station=&businessType=&eventState=&eventName=" + JsonService.Q(name) + "&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=");
                // The export answers with a single path that ends in the workbook's name.
                Assert.That((string)exported["getMe"].Single(), Does.EndWith("事件总览列表.xlsx"), exported.ToString());

                answer = JsonService.Post(Svc, "EventManage/GetEventOverviewWithPaging", string.Format(form, JsonService.Q("H27无此事件")), "application/x-www-form-urlencoded");
                // An event name with no configuration row is refused with 1003.
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("1003"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", name);
                WorkflowData.Execute("DROP TABLE " + table);
            }
        }

        [Test]
        public void TheEventOverviewTakesABusinessTypeItsCountsADateRangeAndItsExportASortWithItsOwnDirection()
        {
            const string table = "H53_巡查事件表", name = "H53巡查事件", sys = "H53巡查系统";
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 varchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                                 "上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否置顶 int, 是否删除 int, 地址 nvarchar(200))");
            // 事件权限 is a comma followed by sys, so sysType=sys in the requests selects this event.
            // 是否上报 is set to 1 here.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报) VALUES (@p0, N'H53巡查', @p1, N'地址', @p2, 1)", name, table, "," + sys);
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, N'地址', N'地址', N'基本信息', N'文本', N'文本框', 0, '', 1, 1)", table);
            try
            {
                WorkflowData.Execute("INSERT INTO " + table + " (事件名称, 事件编号, 事件状态, 上报人名称, 上报时间, 处理站点, 是否删除, 地址) VALUES " +
                                     "(@p0, 'H53-XC-1', N'待处理', N'巡查甲', '2026-02-11 09:00:00', N'站点_H53', 0, N'长江路1号'), (@p0, 'H53-XC-2', N'待处理', N'巡查乙', '2026-02-12 09:00:00', N'站点_H53', 0, N'黄河路2号')", name);
                // The filter is by businessType alone, with eventName left empty.
                string form = "pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userID=&station=&businessType=" + JsonService.Q("H53巡查") +
                              "&eventState=&eventName=&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=" + JsonService.Q(sys);
                JToken answer = JsonService.Post(Svc, "EventManage/GetEventOverviewWithPaging", form, "application/x-www-form-urlencoded");
                // The status code and total are joined so that one assert reports both.
                Assert.That((string)answer["say"]["statusCode"] + "|" + (int)answer["totalRcdNum"], Is.EqualTo("0000|2"), answer.ToString());

                // The range covers a single day, which holds only the second event, so the state
                // count is 待处理:1.
                JToken states = JsonService.Get(Svc, "EventManage/GetEventStatesOverviewNum?userID=&eventName=" + JsonService.Q(name) + "&dateFrom=" + JsonService.Q("2026-02-12 00:00:00") +
                    "&dateTo=" + JsonService.Q("2026-02-12 23:59:59") + "&sysType=" + JsonService.Q(sys) + "&station=");
                Assert.That(states["getMe"].Select(t => (string)t["Status"] + ":" + (int)t["Num"]), Is.EqualTo(new[] { "待处理:1" }), states.ToString());

                string export = "EventManage/WJ_ExportEventOverviewInfo?sortFields={0}&direction=asc&userID=&sysType=" + JsonService.Q(sys) +
                    "&station=&businessType=&eventState=&eventName={1}&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=";
                // sortFields carries its own direction, 'ID desc', while direction=asc is also
                // sent. The export still succeeds.
                JToken exported = JsonService.Get(Svc, string.Format(export, JsonService.Q("ID desc"), JsonService.Q(name)));
                Assert.That((string)exported["getMe"].Single(), Does.EndWith("事件总览列表.xlsx"), exported.ToString());
                // Refused: an export of an event without configuration.
                JToken none = JsonService.Get(Svc, string.Format(export, "ID", JsonService.Q("H53无此事件")));
                // The export refuses an unconfigured event with 1004, where the paging query used
                // 1003.
                Assert.That((string)none["say"]["statusCode"], Is.EqualTo("1004"), none.ToString());
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", name);
                WorkflowData.Execute("DROP TABLE " + table);
            }
        }

        /// <summary>The event box (and its WJ form) of a user's station, each event with its cases' steps (their undertaker and his department), on a case the engine opens.</summary>
        [TestCase("GetEventBoxWithPaging"), TestCase("GetEventBoxWithPagingOfWJ")]
        public void TheEventBoxListsAStationsEventWithItsFlowLogAndRefusesAUserWithoutDispatch(string operation)
        {
            // A random six-character key makes the table, event, flow and case names unique, so
            // the two test cases and any leftover rows cannot collide.
            string key = Guid.NewGuid().ToString("N").Substring(0, 6), table = "Z058事件表" + key, name = "Z058事件" + key, flow = "Z058流程" + key, caseNo = "Z058-" + key;
            // All ids come from one random base. Station and flow reuse the user id, the
            // department is one above it, the bystander two above, and the node is ten times it.
            // With a draw of 7, the user is 5805007, the department 5805008, the bystander 5805009
            // and the node 58050070.
            int user = 5805000 + new Random().Next(900), station = user, department = user + 1, flowId = user, node = user * 10;
            const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", EngineNs = "http://MelveTec.WFServices.org/";
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 是否置顶 int, 更新状态 nvarchar(50), 更新时间 datetime)");
            try
            {
                // The first user is the dispatcher. The second joins no group and is used for the
                // refusal.
                WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, N'Z058调度', @p1, N'正常'), (@p2, N'Z058旁人', @p3, N'正常')", user, "z" + key, user + 2, "z2" + key);
                // The station has type 2 and the department type 1. The dispatcher joins both, and
                // the department's name is the one the flow log shows.
                WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (@p0, @p1, 2, @p1, 1), (@p2, @p3, 1, @p3, 1)", station, "站点_Z058" + key, department, "Z058部门" + key);
                WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1), (@p0, @p2)", user, station, department);
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, N'Z058调度', @p1, N'地址', N',业务系统', 1, 0)", name, table);
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, N'地址', N'地址', N'基本信息', N'文本', N'文本框', 0, '', 1, 1)", table);
                WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'z058.html')", flow);
                WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", name, flow);
                WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'ZL', N'测试', 0, 1, @p2)", flowId, flow, DateTime.Now.Year);
                // The flow has a single node, 派单, which is granted to the station through
                // FLOW_ROLE_PURVIEW below.
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "VALUES (@p0, @p1, 1, N'派单', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", node, flowId);
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", node, station);
                // The event waits at the dispatcher's station. Its event number is E followed by
                // the case number.
                WorkflowData.Execute("INSERT INTO " + table + " (事件编号, 事件名称, 事件状态, 地址, 上报时间, 处理站点, 是否删除) VALUES (@p0, @p1, N'待处理', N'淮河路5号', '2031-01-01 08:00:00', @p2, 0)", "E" + caseNo, name, "站点_Z058" + key);
                // CreateNewCase is called on the engine's SOAP service with the dispatcher and the
                // custom case number, and it answers with that number.
                Assert.That(Soap.Result(Soap.Call(Engine, EngineNs, "CreateNewCase", "<UserID>" + user + "</UserID><FlowID>" + flowId + "</FlowID><CustomCaseNo>" + caseNo +
                            "</CustomCaseNo><CaseName>派单</CaseName>"), EngineNs, "CreateNewCase"), Is.EqualTo(caseNo));
                // This row ties the event to its case, so the box can attach the case's steps as
                // flowLog.
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, @p2, @p3, 0)", "E" + caseNo, caseNo, name, flow);

                // {0} is the user id, and businessType selects this event's configuration.
                string box = "EventManage/" + operation + "?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userID={0}&businessType=" + JsonService.Q("Z058调度") +
                             "&eventState=&eventName=&eventInfo=&station=&reportDepart=&reporter=&dateFrom=&dateTo=&area=&sysType=" + JsonService.Q("业务系统") + "&timeType=";
                JToken events = JsonService.Get(Svc, string.Format(box, user));
                Assert.That((string)events["say"]["statusCode"], Is.EqualTo("0000"), events.ToString());
                JToken item = events["getMe"].Single();
                Assert.That((string)item["EventCode"] + "|" + (string)item["Summary"], Is.EqualTo("E" + caseNo + "|淮河路5号"), item.ToString());
                // flowLog begins with the node name, undertaker, his department and the state,
                // separated by commas.
                Assert.That((string)item["flowLog"], Does.StartWith("派单,Z058调度,Z058部门" + key + ",进行中,"), item.ToString());
                // The second user holds no group, so his box is refused with 1004.
                Assert.That((string)JsonService.Get(Svc, string.Format(box, user + 2))["say"]["statusCode"], Is.EqualTo("1004"));
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE " + table);
                // The engine's rows for the case are removed before the flow definition, and user
                // roles before groups and users.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0; DELETE FROM LANDFLOWGLOB WHERE 案件编号 = @p0; DELETE FROM 工单流程状态表 WHERE 工单编号 = @p0", caseNo);
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p1; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p1", node, flowId);
                WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p1; DELETE FROM 工单表字段配置表 WHERE 表名 = @p2", flow, name, table);
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p1, @p2); DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p3)", user, station, department, user + 2);
            }
        }

        [Test]
        public void TransferProjectsAreAddedListedSummedAndDeletedAndOneWithoutNameIsRefused()
        {
            // Two projects of one kind, the second differing only in name and peopleNum.
            var project = new JObject { ["name"] = "H27转户一期", ["produceName"] = "H27建设", ["time"] = "2031-05-01", ["changeDetail"] = "已转户", ["protypes"] = "H27老旧小区",
                                        ["peopleNum"] = "120", ["money"] = "80" };
            Assert.That((string)JsonService.Post(Svc, "TransformInset", project.ToString())["statusCode"], Is.EqualTo("0000"));
            project["name"] = "H27转户二期";
            project["peopleNum"] = "30";
            Assert.That((string)JsonService.Post(Svc, "TransformInset", project.ToString())["statusCode"], Is.EqualTo("0000"));

            // The list is filtered by name prefix, date range and kind and sorted by ID ascending,
            // so the project added second is item 1.
            JToken list = JsonService.Get(Svc, "GetTransformate?pageSize=10&pageIndex=1&name=" + JsonService.Q("H27转户") + "&startDate=2031-04-01&endDate=2031-06-01&sortFields=ID&direction=asc&changeDetail=&protypes=" + JsonService.Q("H27老旧小区"));
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(2), list.ToString());
            Assert.That((string)list["getMe"][1]["name"], Is.EqualTo("H27转户二期"));

            JToken sums = JsonService.Get(Svc, "GetTransformAnalysis");
            JToken kind = sums["getMe"].Single(t => (string)t["name"] == "H27老旧小区");
            // The kind's sums count 2 projects and 120 + 30 = 150 people.
            Assert.That(new[] { (string)kind["typeNum"], (string)kind["peopleNum"] }, Is.EqualTo(new[] { "2", "150" }));

            // Deleting the first by its listed ID leaves one match when only the name filter is
            // given.
            Assert.That((string)JsonService.Get(Svc, "DeleteTransformate?ID=" + (string)list["getMe"][0]["ID"])["statusCode"], Is.EqualTo("0000"));
            list = JsonService.Get(Svc, "GetTransformate?pageSize=10&pageIndex=1&name=" + JsonService.Q("H27转户") + "&startDate=&endDate=&sortFields=&direction=&changeDetail=&protypes=");
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(1));

            project["name"] = "";
            // A project with an empty name is refused with 1000.
            Assert.That((string)JsonService.Post(Svc, "TransformInset", project.ToString())["statusCode"], Is.EqualTo("1000"));
        }

        [Test]
        public void TheServiceUpdatesAnOrderAndRefusesAnUnknownOne()
        {
            WorkflowData.Execute("INSERT INTO 热线派单事件表 (事件编号, 热线工单编号, 处理部门, 反应内容) VALUES ('H27-SJ-9', 'H27-RX-9', N'管网运行部', N'漏水')");
            WorkflowData.Execute("INSERT INTO 热线维修工单表 (工单编号, 热线工单编号, 处理部门, 反应内容) VALUES ('H27-GD-9', 'H27-RX-9', N'管网运行部', N'漏水')");
            var order = new JObject { ["SerialNumber"] = "H27-RX-9", ["Jbsj"] = "2026-02-09 08:00:00", ["Fsrq"] = "2026-02-09 07:30:00", ["Jzsj"] = "2026-02-10 08:00:00",
                                      ["Slzd"] = "管网运行部", ["Fynr"] = "路面渗水" };
            // The JSON update does what the SOAP one does; the repair order takes the new Fynr as
            // 反应内容.
            Assert.That((string)JsonService.Post(Svc, "UpdateHotlineInfo", order.ToString())["statusCode"], Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT 反应内容 FROM 热线维修工单表 WHERE 热线工单编号 = 'H27-RX-9'"), Is.EqualTo("路面渗水"));

            order["SerialNumber"] = "H27-RX-98";
            // A hotline number that no row holds is refused with 1000.
            Assert.That((string)JsonService.Post(Svc, "UpdateHotlineInfo", order.ToString())["statusCode"], Is.EqualTo("1000"));
        }

        [Test]
        public void ATasksFeedbackOfItsRelatedEventsIsListedAndAnEventWithoutTaskIsRefused()
        {
            const string feedback = "H27_巡查反馈表";
            WorkflowData.Execute("CREATE TABLE " + feedback + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 检查情况 nvarchar(200), 是否删除 int)");
            // The maintenance feedback configuration names the feedback table and its list field
            // 检查情况 for business H27巡查. The field configuration gives that field the alias 检查结果,
            // which is the key in the returned rows.
            WorkflowData.Execute("INSERT INTO 设备养护反馈配置表 (业务名称, 设备反馈表, 前端列表字段) VALUES (N'H27巡查', @p0, N'检查情况')", feedback);
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, N'检查情况', N'检查结果', N'基本信息', N'文本', N'文本框', 0, '', 1, 1)", feedback);
            try
            {
                // The chain runs from event H27-JL-1 to case H27-RWGD-1. The link table lists
                // H27-FK-1 under that case, so the feedback rows of H27-FK-1 belong to this task.
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES ('H27-JL-1', 'H27-RWGD-1')");
                WorkflowData.Execute("INSERT INTO 工单事件工单关联表 (任务编号, 事件编号) VALUES ('H27-RWGD-1', 'H27-FK-1')");
                // Only the first row should be listed: the second is deleted and the third belongs
                // to another event.
                WorkflowData.Execute("INSERT INTO " + feedback + " (事件编号, 检查情况, 是否删除) VALUES ('H27-FK-1', N'阀门锈蚀', 0), ('H27-FK-1', N'已删除的', 1), ('H27-FK-9', N'别的任务', 0)");

                string query = "GetJLFeedbackTableList?bizName=" + JsonService.Q("H27巡查") + "&caseNo=&projectNo=&type=" + JsonService.Q("前端列表字段") + "&eventCode=";
                JToken answer = JsonService.Get(Svc, query + "H27-JL-1");
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                // getMe holds one string, and that string is itself a JSON array of rows.
                JArray rows = JArray.Parse((string)answer["getMe"].Single());
                Assert.That(rows.Select(r => (string)r["检查结果"]), Is.EqualTo(new[] { "阀门锈蚀" }));

                answer = JsonService.Get(Svc, query + "H27-JL-9");
                // An event with no case link has no task, and the request is refused with 2002.
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("2002"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", feedback);
                WorkflowData.Execute("DELETE FROM 设备养护反馈配置表 WHERE 业务名称 = N'H27巡查'");
                WorkflowData.Execute("DROP TABLE " + feedback);
            }
        }

        [Test]
        public void TheDepartmentsThatReportedLiveEventsAreListedAndAMissingEventTableIsRefused()
        {
            const string table = "Z058_部门事件表";
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人部门 nvarchar(50), 是否删除 int)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否上报, 是否发起) VALUES (N'Z058部门上报', N'Z058部门', @p0, 1, 0)", table);
            try
            {
                // Only the first row qualifies: the second is deleted, the third is in 无效, and the
                // fourth belongs to another event.
                WorkflowData.Execute("INSERT INTO " + table + " (事件名称, 事件状态, 上报人部门, 是否删除) VALUES (N'Z058部门上报', N'待处理', N'Z058一所', 0), (N'Z058部门上报', N'待处理', N'Z058二所', 1), " +
                    "(N'Z058部门上报', N'无效', N'Z058三所', 0), (N'别的事件', N'待处理', N'Z058四所', 0)");
                JToken departs = JsonService.Get(Svc, "GetDepartList");
                Assert.That((string)departs["say"]["statusCode"], Is.EqualTo("0000"), departs.ToString());
                // Departments from other event tables may also appear, so only names with this
                // test's prefix are compared.
                Assert.That(departs["getMe"].Select(d => (string)d).Where(d => d.StartsWith("Z058")), Is.EqualTo(new[] { "Z058一所" }));

                // A second configuration of the same event points at a table that does not exist.
                // This makes the whole listing fail with EX0002.
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否上报, 是否发起) VALUES (N'Z058部门上报', N'Z058部门', 'Z058_无此表', 1, 0)");
                Assert.That((string)JsonService.Get(Svc, "GetDepartList")["say"]["statusCode"], Is.EqualTo("EX0002"));
            }
            finally
            {
                // Deleting by business type removes both configuration rows.
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = N'Z058部门'");
                WorkflowData.Execute("DROP TABLE " + table);
            }
        }

        /// <summary>The leak reports whose case waits at 热线派单 reported to the hotline (RePort2Hotline, on the HTTP stand-in's hotline
        /// service): a report with its address gets the hotline's number; one without address is refused by the hotline and keeps none.</summary>
        [Test]
        public void LeakReportsWaitingForDispatchAreReportedToTheHotline()
        {
            // An eight-character key keeps the event numbers unique, and each case number is C
            // followed by the event number.
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), good = "H58-JL-" + key, bad = "H58-JLX-" + key;
            var random = new Random();
            foreach (string e in new[] { good, bad })
            {
                // Each case waits at 热线派单 in FLOWDOINGCASE. Its random ID0 comes from a range the
                // other tests in this fixture do not use.
                WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称) VALUES (@p0, @p1, N'热线派单')", random.Next(300000000, 400000000), "C" + e);
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, N'检漏事件上报', N'检漏上报处理流程', 0)", e, "C" + e);
                // The good report carries an address; the bad one carries an empty address.
                WorkflowData.Execute("INSERT INTO 检漏事件上报表 (事件编号, 工单编号, 事件状态, 是否删除, 上报时间, 上报人名称, 处理部门, 反应区名, 漏点地址) VALUES (@p0, @p1, N'处理中', 0, '2026-02-05 10:00:00', N'检漏员甲', N'管网部', N'东区', @p2)",
                    e, "C" + e, e == good ? "东路8号" : "");
            }
            try
            {
                // The stub records each hotline call in HotlineCalls, and the using block disposes
                // it once the asserts are done.
                using (var gateway = new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").ZallaToHotline(new System.Collections.Generic.HashSet<string>()))
                {
                    // The operation answers with an empty body, so its effects are checked through
                    // the recorded calls and the table.
                    Assert.That(JsonService.Get(Svc, "RePort2Hotline?eventCode=").ToString(), Is.Empty);
                    // Each recorded call is an array of strings. The one whose element 2 is the
                    // address has, as element 1, the number that must now be stored.
                    string number = gateway.HotlineCalls.Single(c => c[2] == "东路8号")[1];
                    Assert.That(WorkflowData.Scalar("SELECT 热线工单编号 FROM 检漏事件上报表 WHERE 事件编号 = @p0", good), Is.EqualTo(number));
                    // The report the hotline refused keeps a null 热线工单编号.
                    Assert.That(WorkflowData.Scalar("SELECT 热线工单编号 FROM 检漏事件上报表 WHERE 事件编号 = @p0", bad), Is.EqualTo(DBNull.Value));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (@p0, @p1)", "C" + good, "C" + bad);
            }
        }

        /// <summary>The hotline's orders' states sent back (RxCaseStatusUpdate): an open repair order's acceptance, a finished one's
        /// closing with its handling; an order number no repair order holds sends nothing.</summary>
        [Test]
        public void RepairOrdersStatesAreSentBackToTheHotline()
        {
            // Two hotline numbers are built from the key: the one ending in 1 is the open order
            // and the one ending in 2 the finished one.
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), open = "58" + key + "1", done = "58" + key + "2";
            WorkflowData.Execute("INSERT INTO 热线维修工单表 (工单编号, 热线工单编号, 任务编号, 处理人, 处理内容) VALUES (@p0, @p1, 'T1', N'维修甲', N'更换管段'), (@p2, @p3, 'T2', N'维修乙', N'补漏')", "C" + open, open, "C" + done, done);
            // 是否结束 is 0 for the open case and 1 for the finished one, and that is what picks the
            // call each gets.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, N'热线派单', N'热线派单流程', 0), (@p2, @p3, N'热线派单', N'热线派单流程', 1)", "E" + open, "C" + open, "E" + done, "C" + done);
            using (var gateway = new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").ZallaToHotline(new System.Collections.Generic.HashSet<string> { open, done }))
            {
                // Each item is a hotline number and a task number separated by a comma. The third
                // names a number that no repair order holds.
                JsonService.Post(Svc, "RxCaseStatusUpdate", new JArray(open + ",T1", done + ",T2", "58无此单,T3").ToString());
                // Exactly two calls, in this order: the open order goes to ChangeGDCheckStatus and
                // the finished one to GetFinishInfo, each with its number and task.
                Assert.That(gateway.HotlineCalls.Select(c => string.Join("|", c)), Is.EqualTo(new[] { "ChangeGDCheckStatus|" + open + "|T1", "GetFinishInfo|" + done + "|T2" }));
            }
        }

        /// <summary>The hotline's orders overdue at their step (RxCaseOverTimeUpdate, the case's time limit of the rule that ends at its
        /// activity): one more than 30 days past its limit voided, one 10 days past kept.</summary>
        [Test]
        public void OrdersOverdueAMonthAtTheirStepAreVoidedAndOnesOverdueLessAreKept()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), old = "H58OT" + key + "a", recent = "H58OT" + key + "b", node = "H58超时" + key;
            // The rule ends at the unique node name, and each case below waits at that node, so
            // this rule's limit is the one measured.
            WorkflowData.Execute("INSERT INTO 工单时限规则配置表 (流程名称, 规则名称, 开始节点, 结束节点) VALUES (N'热线派单流程', @p0, N'热线派单', @p0)", node);
            long rule = Convert.ToInt64(WorkflowData.Scalar("SELECT MAX(ID) FROM 工单时限规则配置表 WHERE 结束节点 = @p0", node));
            var random = new Random();
            foreach (var c in new[] { old, recent })
            {
                // Worked case: old is 40 days past its limit and recent is 10. Only more than 30
                // days voids an order.
                int days = c == old ? 40 : 10;
                WorkflowData.Execute("INSERT INTO 热线派单事件表 (事件编号, 工单编号, 事件状态, 是否删除) VALUES (@p0, @p1, N'处理中', 0)", "E" + c, "C" + c);
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, N'热线派单', N'热线派单流程', 0)", "E" + c, "C" + c);
                WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称) VALUES (@p0, @p1, @p2)", random.Next(400000000, 500000000), "C" + c, node);
                // Each limit starts one day before it ends and ends the given number of days ago.
                WorkflowData.Execute("INSERT INTO 工单时限记录表 (工单编号, 规则ID, 开始时间, 预计完成时间) VALUES (@p0, @p1, @p2, @p3)", "C" + c, rule,
                    DateTime.Now.AddDays(-days - 1).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.AddDays(-days).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            try
            {
                Assert.That(JsonService.Get(Svc, "RxCaseOverTimeUpdate").ToString(), Is.Empty);
                // The old event ends up deleted and in 无效, while the recent one stays undeleted in
                // 处理中.
                Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM 热线派单事件表 WHERE 事件编号 = @p0 AND 是否删除 = 1", "E" + old), Is.EqualTo("无效"));
                Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM 热线派单事件表 WHERE 事件编号 = @p0 AND 是否删除 = 0", "E" + recent), Is.EqualTo("处理中"));
            }
            finally
            {
                // Cleanup goes by the unique node name, which matches both waiting cases and the
                // rule.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 活动名称 = @p0; DELETE FROM 工单时限规则配置表 WHERE 结束节点 = @p0", node);
            }
        }

        /// <summary>The orders dispatched twice for one hotline number and waiting at 热线派单 (RxCaseHandBackUpdate): their events voided;
        /// the one order of another number kept.</summary>
        [Test]
        public void OrdersDispatchedTwiceForOneHotlineNumberAreVoidedAndASingleOneIsKept()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), twice = "H58HB" + key, once = "H58HB1" + key;
            // flowId comes from a random base and the node is ten times it, so the FLOWNODE row
            // named 热线派单 belongs to this test alone.
            int flowId = 5806000 + new Random().Next(900), node = flowId * 10;
            var random = new Random();
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                "VALUES (@p0, @p1, 1, N'热线派单', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", node, flowId);
            // The cases are twice+a and twice+b, which share one hotline number, and once, which
            // has its own.
            string[] cases = { twice + "a", twice + "b", once };
            foreach (string c in cases)
            {
                WorkflowData.Execute("INSERT INTO 热线维修工单表 (工单编号, 热线工单编号) VALUES (@p0, @p1)", "C" + c, c == once ? once : twice);
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, N'热线派单', N'热线派单流程', 0)", "E" + c, "C" + c);
                // Every case waits at this flow's 热线派单 node with a random ID0 from this test's
                // range.
                WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程ID, 活动ID, 活动名称) VALUES (@p0, @p1, @p2, @p3, N'热线派单')", random.Next(500000000, 600000000), "C" + c, flowId, node);
                WorkflowData.Execute("INSERT INTO 热线派单事件表 (事件编号, 工单编号, 事件状态, 是否删除) VALUES (@p0, @p1, N'处理中', 0)", "E" + c, "C" + c);
            }
            try
            {
                Assert.That(JsonService.Get(Svc, "RxCaseHandBackUpdate").ToString(), Is.Empty);
                // Worked case: two waiting orders share a hotline number, so both events become
                // 无效, while the single order stays 处理中.
                Assert.That(cases.Select(c => WorkflowData.Scalar("SELECT 事件状态 FROM 热线派单事件表 WHERE 事件编号 = @p0", "E" + c)), Is.EqualTo(new[] { "无效", "无效", "处理中" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0", flowId);
            }
        }

        /// <summary>The users, groups and their roles copied into the water delivery database (SynscUserInfoForSS: three MERGEs from
        /// PELVENO's tables; both databases' tables are the stand-in's own), each once, with the columns the copy names.</summary>
        [Test]
        public void TheUsersGroupsAndRolesAreCopiedIntoTheDeliveryDatabaseOnce()
        {
            // The group id reuses the user id, which comes from a random base.
            int user = 5807000 + new Random().Next(900), group = user;
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态, qywxid) VALUES (@p0, N'H58送水', @p1, N'正常', 'wx58')", user, "h58ss" + user);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 城市) VALUES (@p0, N'H58送水站', 2, 'h58', N'东城')", group);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, group);
            try
            {
                // The copy answers with an empty body. Each count below must be exactly 1, so
                // copying must not duplicate rows that already exist.
                Assert.That(JsonService.Get(Svc, "SynscUserInfoForSS").ToString(), Is.Empty);
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USERS WHERE 用户ID = @p0 AND qywxid = 'wx58'", user), Is.EqualTo(1));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_GROUPS WHERE 机构ID = @p0 AND 城市 = N'东城'", group), Is.EqualTo(1));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 用户ID = @p0", user), Is.EqualTo(1));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p1; DELETE FROM FLOW_USERS WHERE 用户ID = @p0", user, group);
            }
        }

        /// <summary>The orders that the program's service log shows refused, sent again from it (GetHotlineInfoIIS: the OMS's
        /// S_GetServiceLog of the day over HTTP at the dictionary's ipPort, under /Cityinterface/): an order refused while its
        /// department was excluded is queued; one whose number an event already holds is not.</summary>
        [Test]
        public void AnOrderTheServiceLogShowsRefusedIsSentAgainAndOneAlreadyDispatchedIsNot()
        {
            var random = new Random();
            // The hotline numbers are random, with distinct prefixes, so log entries from earlier
            // runs do not match.
            string again = "58" + random.Next(100000, 999999) + random.Next(10000, 99999), held = "59" + random.Next(100000, 999999) + random.Next(10000, 99999);
            string day = DateTime.Now.ToString("yyyy-MM-dd");
            // Remembers whether the 通用配置 root existed, so that finally removes it only if this
            // test made it.
            bool madeRoot = Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'")) == 0;
            // The root is inserted only when missing. The two entries below hang under it through
            // its NODEID.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) SELECT N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (N'ipPort', '127.0.0.1:8117', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))");
            // While 管网运行部 is listed as excluded, GetHotlineInfo refuses its orders, and each
            // refusal lands in the service log.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (N'排除的受理站点', N'管网运行部', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))");
            try
            {
                foreach (string serial in new[] { again, held })
                    Assert.That((string)JsonService.Post(Svc, "GetHotlineInfo", new JObject { ["SerialNumber"] = serial, ["Slzd"] = "管网运行部", ["Fynr"] = "爆管" }.ToString())["statusCode"], Is.EqualTo("1000"));
                // Lifting the exclusion lets a resent order be queued. held then gets an event
                // row, so it counts as already dispatched.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'排除的受理站点'");
                WorkflowData.Execute("INSERT INTO 热线派单事件表 (事件编号, 热线工单编号, 事件状态) VALUES (@p0, @p0, N'处理中')", held);
                // The service log is written in the background.
                string log = "/rest/services/OMS.svc/S_GetServiceLog?queryDate=" + day + "&startTime=00:00&endTime=23:59&IP=&module=&operation=&logType=" + JsonService.Q("热线派单失败") + "&start=0&limit=10&description=" + held;
                // Polls up to 100 times at 200 ms apart, about 20 seconds, until the log query for
                // held returns a row.
                for (int i = 0; i < 100 && !JObject.Parse(Site.Get(log))["root"].Any(); i++) System.Threading.Thread.Sleep(200);
                var status = JsonService.Get(Svc, "GetHotlineInfoIIS?startTime=" + day + "&endTime=" + day);
                // errMsg lists each resent number followed by ';': again is in it and held is not.
                Assert.That((string)status["errMsg"], Does.Contain(again + ";").And.Not.Contain(held), status.ToString());
                // The two numbers together have one queue row, and the next assert shows it is
                // again's.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 热线派单数据记录表 WHERE 热线编号 IN (@p0, @p1)", again, held), Is.EqualTo(1));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 热线派单数据记录表 WHERE 热线编号 = @p0", again), Is.EqualTo(1));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME IN (N'ipPort', N'排除的受理站点'); DELETE FROM 热线派单数据记录表 WHERE 热线编号 = @p0; DELETE FROM 热线派单事件表 WHERE 事件编号 = @p1", again, held);
                // The root is removed only when this test inserted it.
                if (madeRoot) WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'");
            }
        }

        /// <summary>The queued hotline orders dispatched into their flow (GetHotlineInfoForForRxCase into 热线派单流程, GetHotlineInfoForSS's water
        /// deliveries into 送水流程): the orders name no creator, so the case is created by the first step's default undertaker and handed to
        /// the repair supervisor of the department's station, its event in 热线派单事件表; an order of a department without supervisor
        /// refused, staying queued.</summary>
        [TestCase("GetHotlineInfoForForRxCase", "热线派单数据记录表", "热线编号", "热线工单信息", "热线派单流程", "维修主管分派", "热线派单", 5808)]
        [TestCase("GetHotlineInfoForSS", "热线送水数据记录表", "热线工单编号", "数据信息", "送水流程", "主管转派", "热线送水", 5809)]
        public void AQueuedOrderIsDispatchedIntoItsFlowAndOneWithoutSupervisorStaysQueued(string operation, string queue, string number, string info, string flow, string assign, string eventName, int flowId)
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), good = "H58RX" + key, bad = "H58RY" + key;
            // Group ids are flowId times 1000 plus a random draw. For flowId 5808 and a draw of
            // 12, the station is 5808012, 抢修主管 is 5808013 and the department is 5808014.
            int group = flowId * 1000 + new Random().Next(900);
            // Orders already waiting with a null IsDeal are parked under 58, so the run sees only
            // this test's orders. finally sets them back to null.
            WorkflowData.Execute("UPDATE " + queue + " SET IsDeal = 58 WHERE IsDeal IS NULL");
            try
            {
                // A three-node flow: 热线派单, then this case's assignment node, then 维修处理.
                CaseFlows.Make(flowId, flow, new[] { "热线派单", assign, "维修处理" }, "ABB");
                CaseFlows.Configure(eventName, "热线派单事件表", flow, "", "热线派单事件表", "热线派单", "热线工单编号,任务编号,反应内容,处理站点,处理部门");
                WorkflowData.Execute("UPDATE 工单流程节点配置表 SET 操作类型 = N'上报' WHERE 流程名称 = @p0", flow);
                // UserB joins the station 站点_管网部, the group 抢修主管 and the department 管网运行部, which
                // makes him the one the case is handed to.
                WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (@p0, N'站点_管网部', 2, 'h58a', 1), (@p1, N'抢修主管', 2, 'h58b', 1), (@p2, N'管网运行部', 1, 'h58c', 1)", group, group + 1, group + 2);
                WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1), (@p0, @p2), (@p0, @p3)", WorkflowData.UserB, group, group + 1, group + 2);
                string order = "INSERT INTO " + queue + " (" + number + ", " + info + ") VALUES (@p0, @p1)";
                // The bad order names a department that no user belongs to, so dispatch finds no
                // undertaker.
                WorkflowData.Execute(order, bad, new JObject { ["SerialNumber"] = bad, ["Slzd"] = "H58无此部门", ["Fynr"] = "爆管" }.ToString());
                // The answer reports 无承办人, and the order stays queued with a null IsDeal. It is
                // then deleted so the good order runs alone.
                Assert.That(JsonService.Get(Svc, operation).ToString(), Does.Contain("无承办人"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM " + queue + " WHERE " + number + " = @p0 AND IsDeal IS NULL", bad), Is.EqualTo(1));
                WorkflowData.Execute("DELETE FROM " + queue + " WHERE " + number + " = @p0", bad);

                WorkflowData.Execute(order, good, new JObject { ["SerialNumber"] = good, ["TaskNumber"] = "T" + key, ["Slzd"] = "管网运行部", ["Fynr"] = "爆管" }.ToString());
                Assert.That(JsonService.Get(Svc, operation).ToString(), Is.Empty);
                // A dispatched order is marked with IsDeal 1.
                Assert.That(WorkflowData.Scalar("SELECT IsDeal FROM " + queue + " WHERE " + number + " = @p0", good), Is.EqualTo(1));
                string caseNo = Convert.ToString(WorkflowData.Scalar("SELECT 工单编号 FROM 热线派单事件表 WHERE 热线工单编号 = @p0", good));
                Assert.That(caseNo, Is.Not.Empty);
                // The new case waits at the assignment node with UserB as undertaker.
                Assert.That(WorkflowData.Scalar("SELECT 活动名称 + '|' + CAST(承办人ID AS varchar) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(assign + "|" + WorkflowData.UserB));
                Assert.That(WorkflowData.Scalar("SELECT 处理部门 FROM 热线派单事件表 WHERE 热线工单编号 = @p0", good), Is.EqualTo("管网运行部"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 流程ID = @p0; DELETE FROM FLOW_CASEINFO WHERE 流程ID = @p0", flowId);
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0); DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId);
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID IN (@p0, @p1, @p2); DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1, @p2)", group, group + 1, group + 2);
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p1; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p1; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p1", eventName, flow);
                // Deleting by event name also removed the 热线派单 configuration made in the one-time
                // setup, so it is put back for the other tests.
                if (eventName == "热线派单")
                    WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (N'热线派单', @p0)", EventTable);
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 IN (SELECT 事件编号 FROM 热线派单事件表 WHERE 热线工单编号 = @p0); DELETE FROM 热线派单事件表 WHERE 热线工单编号 = @p0; DELETE FROM 热线维修工单表 WHERE 热线工单编号 = @p0", good);
                // Removes both orders and returns the parked rows to a null IsDeal.
                WorkflowData.Execute("DELETE FROM " + queue + " WHERE " + number + " IN (@p0, @p1); UPDATE " + queue + " SET IsDeal = NULL WHERE IsDeal = 58", good, bad);
            }
        }
            /// <summary>The one-map's six months of patrol from a start (GetOneMapLineAnalysis, on 181's workload and task reports): the
        /// patrollers of the user's stations each month; a user of no station sees none.</summary>
        [Test]
        public void TheOneMapCountsTheUsersStationsPatrollersForSixMonthsAndAUserOfNoStationSeesNone()
        {
            const string table = "S181_一图事件表", name = "S181一图事件";
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 上报人名称 nvarchar(50), 上报时间 datetime)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否上报, 是否发起) VALUES (@p0, N'S181', @p1, 1, 0)", name, table);
            // Users are inserted without ids and read back by 工号.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (N'S181巡线员', 'S181a'), (N'S181无站点', 'S181b')");
            int user = Convert.ToInt32(WorkflowData.Scalar("SELECT 用户ID FROM FLOW_USERS WHERE 工号 = 'S181a'"));
            int none = Convert.ToInt32(WorkflowData.Scalar("SELECT 用户ID FROM FLOW_USERS WHERE 工号 = 'S181b'"));
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER) VALUES (18181, N'站点_S181一图', 2, 's181', 1, 1)");
            // Only the first user joins group 18181, and he alone gets a PATROLMAN row.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 18181); INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (@p0, 0, 1)", user);
            try
            {
                JToken answer = JsonService.Get(Svc, "GetOneMapLineAnalysis?dateFrom=2026-11-01&dateTo=2027-04-30&userID=" + user);
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                // The six months run from November to April across the year end, so the month
                // numbers are 11, 12, 1, 2, 3, 4.
                Assert.That(answer["getMe"].Select(m => (int)m["month"]), Is.EqualTo(new[] { 11, 12, 1, 2, 3, 4 }));
                // Each month counts the one patroller, returned as a double.
                Assert.That(answer["getMe"].Select(m => (double)m["online"]), Is.All.EqualTo(1.0));
                answer = JsonService.Get(Svc, "GetOneMapLineAnalysis?dateFrom=2026-11-01&dateTo=2027-04-30&userID=" + none);
                // The user of no station gets 0 for every month.
                Assert.That(answer["getMe"].Select(m => (double)m["online"]), Is.All.EqualTo(0.0), answer.ToString());
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID = @p0; DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 18181; DELETE FROM FLOW_GROUPS WHERE 机构ID = 18181; DELETE FROM FLOW_USERS WHERE 工号 IN ('S181a', 'S181b')", user);
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", name);
                WorkflowData.Execute("DROP TABLE " + table);
            }
        }

        /// <summary>The reported events of a system counted by event and by state (GetEventOverviewNum, GetEventStatesOverviewNum, over every
        /// event table of the system, here this test's own): deleted ones and other states are left out; a system whose table is
        /// missing, or that has no event in a counted state, is refused.</summary>
        [Test]
        public void TheReportedEventsAreCountedByEventAndStateAndASystemWithAMissingTableOrNoEventIsRefused()
        {
            const string table = "S181_计数事件表", name = "S181计数事件", sys = "S181计数";
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 varchar(50), 事件状态 nvarchar(20), 上报站点 nvarchar(50), 处理站点 nvarchar(50), 是否删除 int)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报) VALUES (@p0, N'S181', @p1, '', @p2, 1)", name, table, "," + sys);
            try
            {
                string query = "?userID=&eventName=&dateFrom=&dateTo=&station=&sysType=" + JsonService.Q(sys);
                // Before any event exists, the count by state is refused with 1004.
                Assert.That((string)JsonService.Get(Svc, "EventManage/GetEventStatesOverviewNum" + query)["say"]["statusCode"], Is.EqualTo("1004"));
                // Five rows: two waiting, one of them with 是否删除 NULL; one handled; one waiting but
                // deleted; and one in the draft state 草稿.
                WorkflowData.Execute("INSERT INTO " + table + " (事件名称, 事件编号, 事件状态, 处理站点, 是否删除) VALUES (@p0, 'S181-1', N'待处理', N'站点_S181', 0), (@p0, 'S181-2', N'待处理', N'站点_S181', NULL), " +
                    "(@p0, 'S181-3', N'已处理', N'站点_S181', 0), (@p0, 'S181-4', N'待处理', N'站点_S181', 1), (@p0, 'S181-5', N'草稿', N'站点_S181', 0)", name);
                JToken byEvent = JsonService.Get(Svc, "EventManage/GetEventOverviewNum" + query);
                // Worked count: rows 1, 2 and 3 are counted, since a NULL 是否删除 counts as not
                // deleted. The deleted row and the draft are left out, so the total is 3.
                Assert.That(byEvent["getMe"].Select(t => (string)t["Status"] + ":" + (int)t["Num"]), Is.EqualTo(new[] { name + ":3" }), byEvent.ToString());
                JToken byState = JsonService.Get(Svc, "EventManage/GetEventStatesOverviewNum" + query);
                // By state the counts are 待处理 2 and 已处理 1, compared in any order.
                Assert.That(byState["getMe"].Select(t => (string)t["Status"] + ":" + (int)t["Num"]), Is.EquivalentTo(new[] { "待处理:2", "已处理:1" }), byState.ToString());

                // A second event of the same system whose table is missing makes the count fail
                // with 1004.
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报) VALUES (N'S181无表事件', N'S181', 'S181_无此表', '', @p0, 1)", "," + sys);
                Assert.That((string)JsonService.Get(Svc, "EventManage/GetEventOverviewNum" + query)["say"]["statusCode"], Is.EqualTo("1004"));
            }
            finally
            {
                // Both configuration rows share this 事件权限, so one delete removes them.
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件权限 = @p0", "," + sys);
                WorkflowData.Execute("DROP TABLE " + table);
            }
        }

        /// <summary>A user's home counts over one system's event tables (GetEventAndCaseStatistic, here this test's own system, so no other
        /// fixture's table joins the union): the events a reporter reported, those waiting for dispatch at the user's station, the cases the
        /// user has open and has handled; a reporter of no event of the system counts none.</summary>
        [Test]
        public void TheHomeCountsAReportersEventsAndTheUsersCasesAndAReporterOfNoEventGetsNone()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6), table = "Z058统计表" + key, name = "Z058统计" + key, flow = "Z058统计流程" + key, sys = "Z058统计" + key;
            // Station, flow and user share one random id, and the node is ten times it.
            int user = 5808000 + new Random().Next(900), station = user, flowId = user, node = user * 10;
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                "上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int)");
            try
            {
                // @p0 serves as both user id and group id, so the user belongs to his own station.
                WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, N'Z058统计员', @p2, N'正常'); INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (@p0, @p1, 2, @p1, 1); " +
                    "INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", station, "站点_Z058统计" + key, "zt" + key);
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, N'Z058统计', @p1, '', @p2, 1, 0)", name, table, "," + sys);
                WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'z058.html'); INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p1, @p0); " +
                    "INSERT INTO 工单流程节点配置表 (流程名称, 节点名称) VALUES (@p0, N'派单')", flow, name);
                WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'ZT', N'测试', 0, 1, 2031)", flowId, flow);
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "VALUES (@p0, @p1, 1, N'派单', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1); INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p2)", node, flowId, station);
                // Three events of the reporter (one waiting at the user's station, one in a case the user has open, one in a case he handled),
                // one of another reporter waiting at another station and one deleted.
                WorkflowData.Execute("INSERT INTO " + table + " (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES (@p1, @p0, N'待处理', N'Z058报者', '2031-01-01', @p4, 0), " +
                    "(@p2, @p0, N'处理中', N'Z058报者', '2031-01-02', @p4, 0), (@p3, @p0, N'已处理', N'Z058报者', '2031-01-03', @p4, 0), ('X' + @p1, @p0, N'待处理', N'Z058旁人', '2031-01-04', N'站点_别处', 0), " +
                    "('D' + @p1, @p0, N'待处理', N'Z058报者', '2031-01-05', @p4, 1)", name, "E1" + key, "E2" + key, "E3" + key, "站点_Z058统计" + key);
                // The open case C2 has 是否结束 0 and the handled case C3 has 1.
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, @p4, @p5, 0), (@p2, @p3, @p4, @p5, 1)", "E2" + key, "C2" + key, "E3" + key, "C3" + key, name, flow);
                // The open case waits in FLOWDOINGCASE with the user as undertaker, which makes it
                // count as in hand.
                WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程ID, 流程名称, 活动ID, 活动名称, 承办人ID, 承办人, 承办时间) VALUES (@p0, @p1, @p0, @p2, @p3, N'派单', @p0, N'Z058统计员', '2031-01-02')", user, "C2" + key, flow, node);
                // The handled case is a history row in LANDFLOWGLOB with the user as undertaker.
                WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 已办事件, 承办时间, 办结时间, 现状标志, 历史标志) VALUES (@p0, @p1, @p0, @p2, @p0, N'派单', '2031-01-03', '2031-01-03', 0, 1)", user, "C3" + key, node);

                string query = "EventManage/GetEventAndCaseStatistic?userID=" + user + "&sysType=" + JsonService.Q(sys) + "&reporter=";
                JToken answer = JsonService.Get(Svc, query + JsonService.Q("Z058报者"));
                JToken item = answer["getMe"].Single();
                // Worked counts: 3 events reported, excluding the other reporter's and the deleted
                // one; 1 waiting at the user's station; 1 case open; and 1 handled.
                Assert.That(new[] { (int)item["上报事件数量"], (int)item["待调度事件数量"], (int)item["在办工单数量"], (int)item["已办工单数量"] }, Is.EqualTo(new[] { 3, 1, 1, 1 }), answer.ToString());
                JToken none = JsonService.Get(Svc, query + JsonService.Q("Z058无此人"));
                // An unknown reporter still gets one item, with 0 reported events.
                Assert.That((int)none["getMe"].Single()["上报事件数量"], Is.EqualTo(0), none.ToString());
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE " + table);
                // The case rows are removed by case number before the flow, configuration, group
                // and user rows.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0; DELETE FROM LANDFLOWGLOB WHERE 案件编号 = @p1; DELETE FROM 工单流程状态表 WHERE 工单编号 IN (@p0, @p1)", "C2" + key, "C3" + key);
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p1; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p1", node, flowId);
                WorkflowData.Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p1", flow, name);
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0; DELETE FROM FLOW_USERS WHERE 用户ID = @p0", station);
            }
        }
    }
}
