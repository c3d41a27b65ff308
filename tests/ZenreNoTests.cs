/*
 * Drives the zenreno service over HTTP and checks its XML or JSON answers against rows the tests
 * write straight into SQL Server through WorkflowData. One-time setup clears, then re-creates, the
 * event, flow and node configuration of a test event bound to the test flow. Application inserts a
 * project approval with its in-progress work order rows. OpenCase creates a real case through the
 * workflow engine's SOAP service and adds its event rows. Names carry the Run suffix or a random
 * case number, so rows left by other runs do not reach the assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 006_CityServerZenreNo at rest/services/zenreno.svc: the second supply (二次供水) and no-negative-pressure (无负压)
    /// project approvals (their lists, numbers and statistics), the second supply history records, the case boxes,
    /// the SMS reply that fills an installation's user rating, and its flow hooks (PatrolInterface, named by a flow's
    /// 接口配置 as CityServer.ZenreNo.dll) as 302's case manager runs them.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ZenreNoTests
    {
        private const string Service = "/rest/services/zenreno.svc";
        private const string Second = "北海_二次供水项目审批事件工单表", NoPressure = "北海_无负压项目审批事件工单表";
        private const string EventName = "ZN二供审批", TestFlow = "测试流程";
        /// <summary>
        /// Eight hex characters fixed for the run, added to names so that queries match only this
        /// run's rows.
        /// </summary>
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 8);

        private static string Q(string value)
        {
            // Percent-encodes a query value, so Chinese names and signs such as + survive in the
            // URL.
            return Uri.EscapeDataString(value);
        }

        /// <summary>The elements of that local name in an XML reply (the operations without a JSON format answer XML).</summary>
        private static List<XElement> Xml(string path, string name)
        {
            // Matching by local name ignores the namespace of the service's XML.
            return XDocument.Parse(Site.Get(Service + path)).Descendants().Where(e => e.Name.LocalName == name).ToList();
        }

        private static string Field(XElement e, string name)
        {
            // The text of the first child with that local name, or null when there is none.
            return e.Elements().Where(c => c.Name.LocalName == name).Select(c => c.Value).FirstOrDefault();
        }

        /// <summary>An application in the table given, with its work order at the node given (FLOWDOINGCASE, 工单流程状态表, FLOW_CASEINFO).</summary>
        private static string Application(string table, string name, DateTime reported, string mode, string supply, string maker, string node = "技术审核")
        {
            // A fresh case number serves as both 事件编号 and 工单编号; 受理编号 is the same number prefixed
            // with SL.
            string caseNo = "ZN-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Execute("INSERT INTO [" + table + "] (事件编号, 工单编号, 受理编号, 项目名称, 工程地址, 上报人名称, 业务类型, 上报时间, 受理时间, 事件状态, 是否删除, 加压方式, 供水方式, 二供设备厂家) " +
                    "VALUES (@p0, @p0, @p1, @p2, N'北海大道1号', N'测试甲', N'新建', @p3, @p3, N'处理中', 0, @p4, @p5, @p6)", caseNo, "SL" + caseNo, name, reported, mode, supply, maker);
            // The case is placed at the given node through FLOWDOINGCASE, with a random ID0 from
            // 300000000 to 399999999.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称) VALUES (@p0, @p1, @p2)", new Random().Next(300000000, 400000000), caseNo, node);
            // 是否结束 0 and 历史标志 0 keep the order in progress, which the project list shows as 进行中.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 是否结束) VALUES (@p0, @p0, 0)", caseNo);
            Execute("INSERT INTO FLOW_CASEINFO (案件编号, 历史标志) VALUES (@p0, 0)", caseNo);
            return caseNo;
        }

        [Test]
        public void TestAnswersTheFirstUsersName()
        {
            Execute("INSERT INTO FLOW_USERS (名称) VALUES (N'增能测试')");
            // The inserted user makes sure FLOW_USERS is not empty; the answer is a JSON string
            // equal to the first name the table returns.
            Assert.That(JToken.Parse(Site.Get(Service + "/CaseManage/test")).ToString(), Is.EqualTo(Convert.ToString(Scalar("SELECT TOP 1 名称 FROM FLOW_USERS"))));
        }

        [Test]
        public void ProjectListsShowTheApprovalsOfTheFlowAskedFor()
        {
            string name = "ZN项目" + Run;
            string second = Application(Second, name, DateTime.Now, "水箱+变频", "总表", "");
            string noPressure = Application(NoPressure, name, DateTime.Now, "罐式无负压", "一户一表", "");
            // The type parameter is left last, so each call below appends the flow type it asks
            // for.
            string query = "/galreno/GetProjectInfoWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&state=&activeName=&projectInfo=" + Q(name) +
                           "&dateFrom=&dateTo=&flowNodeName=" + Q("技术审核") + "&type=";
            // 全部 covers both approval tables.
            List<XElement> all = Xml(query + Q("全部"), "ziLiaoWeiHu");
            Assert.That(all.Select(e => Field(e, "工程编号")), Is.EquivalentTo(new[] { second, noPressure }));
            XElement only = Xml(query + Q("无负压项目审批流程"), "ziLiaoWeiHu").Single();
            Assert.That(Field(only, "工程编号"), Is.EqualTo(noPressure));
            Assert.That(Field(only, "当前环节"), Is.EqualTo("技术审核"));
            Assert.That(Field(only, "是否结束"), Is.EqualTo("进行中"));
            // Another type of flow is none of the approvals.
            Assert.That(Xml(query + Q("户表报装流程"), "ziLiaoWeiHu"), Is.Empty);
            // Reported today, within a period that ends today.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // Setting both period ends to today still includes a case reported today, so the end
            // day counts in full.
            Assert.That(Xml(query.Replace("&dateFrom=&dateTo=", "&dateFrom=" + today + "&dateTo=" + today) + Q("全部"), "ziLiaoWeiHu").Select(e => Field(e, "工程编号")), Is.EquivalentTo(new[] { second, noPressure }));
        }

        [Test]
        public void CaseNumbersCountThisYearsApplicationsOfTheTable()
        {
            // table=2 is the no-pressure table: of the two applications added below, only the one
            // reported this year raises the count, by one.
            int before = (int)JObject.Parse(Site.Get(Service + "/galreno/GetCaseNO?table=2"))["totalRcdNum"];
            Application(NoPressure, "ZN编号" + Run, DateTime.Now, "箱式无负压", "总表", "");
            Application(NoPressure, "ZN编号" + Run, DateTime.Now.AddYears(-1), "箱式无负压", "总表", "");
            Assert.That((int)JObject.Parse(Site.Get(Service + "/galreno/GetCaseNO?table=2"))["totalRcdNum"], Is.EqualTo(before + 1));
            // The table is a number: WCF refuses any other before the operation runs.
            using (var response = Site.Send("GET", Service + "/galreno/GetCaseNO?table=x"))
                Assert.That((int)response.StatusCode, Is.GreaterThanOrEqualTo(400));
        }

        [Test]
        public void HistoryRecordsAreSavedListedAndDeleted()
        {
            string project = "ZN泵房" + Run;
            // SaveOneData takes a JSON body and answers XML whose statusCode 0000 marks a saved
            // record.
            string saved = Site.Post(Service + "/SaveOneData", new JObject { ["项目名称"] = project, ["地址"] = "海城路8号", ["加压方式"] = "水箱+变频", ["设备厂家"] = "甲厂" }.ToString());
            Assert.That(XDocument.Parse(saved).Descendants().Single(e => e.Name.LocalName == "statusCode").Value, Is.EqualTo("0000"), saved);
            JObject list = JObject.Parse(Site.Get(Service + "/galreno/getHistroyData?pageSize=10&pageIndex=1&ID=&eventInfo=&sortFields=ID&direction=desc&projectName=" + Q(project) +
                                                   "&projectAddress=&jiayatype=&forequip=&shenpiNO=&equipToWork=&dateFrom=&dateTo="));
            // Single also proves that the project name matches exactly one record.
            JToken record = list["getMe"].Single();
            Assert.That((string)record["地址"], Is.EqualTo("海城路8号"));
            Assert.That((string)record["设备厂家"], Is.EqualTo("甲厂"));

            // The record's ID from the list deletes it; the reply is an XML element whose text is
            // success.
            Assert.That(XElement.Parse(Site.Get(Service + "/deleteHistoryByID?id=" + (string)record["ID"])).Value, Is.EqualTo("success"));
            Assert.That(JObject.Parse(Site.Get(Service + "/galreno/getHistroyData?pageSize=10&pageIndex=1&ID=&eventInfo=&sortFields=ID&direction=desc&projectName=" + Q(project) +
                                               "&projectAddress=&jiayatype=&forequip=&shenpiNO=&equipToWork=&dateFrom=&dateTo="))["getMe"], Is.Empty);
            // An ID matching no record answers fail.
            Assert.That(XElement.Parse(Site.Get(Service + "/deleteHistoryByID?id=0")).Value, Is.EqualTo("fail"));
        }

        [Test]
        public void ExportListImportsTheRowsOfAWorkbook()
        {
            string project = "ZN导入" + Run, file = "zn-" + Run + ".xls";
            // Only the file name is passed to ExportList, so the workbook must sit in this upload
            // folder two levels above the test directory.
            string folder = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles");
            Directory.CreateDirectory(folder);
            var book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("二供");
            string[] heads = { "项目名称", "地址", "用户数量（户）", "设备（水箱）材质" };
            // Row 0 holds the headings, row 1 an empty row under them, and row 2 the one project
            // to import.
            IRow head = sheet.CreateRow(0), unit = sheet.CreateRow(1), row = sheet.CreateRow(2);
            for (int i = 0; i < heads.Length; i++)
            {
                head.CreateCell(i).SetCellValue(heads[i]);
                unit.CreateCell(i).SetCellValue("");
            }
            row.CreateCell(0).SetCellValue(project);
            row.CreateCell(1).SetCellValue("海城路 9 号");
            // A numeric cell; the check below expects it back as 120.
            row.CreateCell(2).SetCellValue(120);
            row.CreateCell(3).SetCellValue("不锈钢");
            using (var stream = File.Create(Path.Combine(folder, file)))
                book.Write(stream);

            JObject imported = JObject.Parse(Site.Get(Service + "/ExportList?filePath=" + Q(file)));
            Assert.That((string)imported["say"]["statusCode"], Is.EqualTo("0000"), imported.ToString());
            // The spaces in the address are dropped on import: 海城路 9 号 becomes 海城路9号.
            Assert.That(Scalar("SELECT 用户数量 + '/' + 设备水箱材质 + '/' + 地址 FROM 北海_二供历史数据表 WHERE 项目名称 = @p0", project), Is.EqualTo("120/不锈钢/海城路9号"));
            JObject missing = JObject.Parse(Site.Get(Service + "/ExportList?filePath=" + Q("zn-none-" + Run + ".xls")));
            // A file name with no file behind it answers 1001.
            Assert.That((string)missing["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void StatisticsCountTheApprovalsByModeSupplyAndMaker()
        {
            // A year no other test reports in: the statistics count every application of the two tables.
            string maker = "ZN厂" + Run;
            var day = new DateTime(2031, 3, 5);
            Application(Second, "ZN统计", day, "水箱+变频", "总表", maker);
            Application(NoPressure, "ZN统计", day, "罐式无负压", "一户一表", maker);
            // A month later and with no maker, so it counts in April's 罐式无负压 and 总表 but not for
            // the maker.
            Application(NoPressure, "ZN统计", day.AddMonths(1), "罐式无负压", "总表", "");

            List<XElement> months = Xml("/statistical/GetJiaYaReportInfo?year=2031&dateFrom=&dateTo=", "jiaYa");
            // Twelve month rows, then the 合计 row.
            Assert.That(months.Select(m => Field(m, "时间")), Is.EqualTo(Enumerable.Range(1, 12).Select(m => m + "月").Concat(new[] { "合计" })));
            // Index 2 is March and 3 is April: March has one 水箱+变频 (counted as 水箱变频) and one
            // 罐式无负压, April one 罐式无负压, so 合计 at index 12 gives 2.
            Assert.That(new[] { Field(months[2], "水箱变频"), Field(months[2], "罐式无负压"), Field(months[3], "罐式无负压"), Field(months[12], "罐式无负压") }, Is.EqualTo(new[] { "1", "1", "1", "2" }));
            XElement supply = Xml("/statistical/GetGongShuiReportInfo?year=&dateFrom=2031-03-01&dateTo=2031-04-30", "gongShui").Single();
            // The period spans both months: 总表 counts the March 二次供水 case and the April one, 一户一表
            // only the March no-pressure case, giving 2 and 1.
            Assert.That(new[] { Field(supply, "总表"), Field(supply, "一户一表") }, Is.EqualTo(new[] { "2", "1" }));

            Assert.That(Xml("/statistical/GetEquipNum", "string").Select(e => e.Value), Does.Contain(maker));
            // Two applications name the maker, one in each table, so its count over the year is 2.
            Assert.That(Xml("/statistical/GetEquipInfo?equipName=" + Q(maker) + "&year=&dateFrom=2031-01-01&dateTo=2031-12-31", "string").Select(e => e.Value), Is.EqualTo(new[] { "2" }));
            // Neither a year nor a period: refused.
            Assert.That(Xml("/statistical/GetJiaYaReportInfo?year=&dateFrom=&dateTo=", "statusCode").Single().Value, Is.EqualTo("1005"));
        }

        [Test]
        public void SmsReplyRatesTheInstallationItAnswers()
        {
            // The dictionary rows are re-created with fixed node IDs, so earlier copies are
            // removed first, by name or by parent.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME IN (N'短信发送接口配置', N'短信回填表配置') OR PARENTID IN (86001, 86002)");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (86001, N'短信发送接口配置', '', -1), (86002, N'短信回填表配置', '', -1)");
            // 有效时长 24 sits under the SMS send configuration; the back-fill configuration lists
            // 户表报装申请, the table the reply below is expected to fill.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (86003, N'有效时长', '24', 86001), (86004, N'户表报装申请', '1', 86002)");
            // A random number keeps the mobile from matching another application's row.
            string mobile = "139" + new Random().Next(10000000, 99999999);
            string caseNo = "ZN-SMS-" + Run;
            Execute("INSERT INTO 户表报装申请 (工单编号, 联系人电话号码, 短信发送时间) VALUES (@p0, @p1, @p2)", caseNo, mobile, DateTime.Now.AddHours(-2));
            string old = "ZN-SMS-OLD-" + Run, oldMobile = "138" + new Random().Next(10000000, 99999999);
            // This one was sent three days ago, past the 24 hours; the first was sent two hours
            // ago, within them.
            Execute("INSERT INTO 户表报装申请 (工单编号, 联系人电话号码, 短信发送时间) VALUES (@p0, @p1, @p2)", old, oldMobile, DateTime.Now.AddDays(-3));

            // Both replies carry the same sendTime, so only each row's stored 短信发送时间 separates the
            // accepted reply from the late one.
            Site.Post(Service + "/BackFillInfo", new JObject { ["mobile"] = mobile, ["smsContent"] = "1", ["sendTime"] = "2031-01-02 10:00:00" }.ToString());
            // A reply of 1 is stored as the rating 满意, with the reply text as 评价内容.
            Assert.That(Scalar("SELECT 用户评价 + '/' + 评价内容 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("满意/1"));
            // A reply after the valid time rates nothing.
            Site.Post(Service + "/BackFillInfo", new JObject { ["mobile"] = oldMobile, ["smsContent"] = "3", ["sendTime"] = "2031-01-02 10:00:00" }.ToString());
            Assert.That(Scalar("SELECT 用户评价 FROM 户表报装申请 WHERE 工单编号 = @p0", old), Is.EqualTo(DBNull.Value));
        }

        /// <summary>
        /// The case boxes over the events of 工单事件配置表: an approval whose work order runs on the test flow, created
        /// through the workflow engine, in the overview box (by its event type) and in its handler's box.
        /// </summary>
        [Test]
        public void CaseBoxesListTheApprovalsAtTheirStep()
        {
            string caseNo = OpenCase(false);
            string overview = "/galreno/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&sysType=&businessType=&operType=&station=&eventState=&eventInfo=" +
                              caseNo + "&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=&jianseDanwei=&equipFor=&projectDegsinNo=&waterTableNo=&eventType=";
            // eventInfo holds the case number and eventType is appended last, so exactly one item
            // is expected for the test's event type.
            XElement item = Xml(overview + Q(EventName), "CaseItem").Single();
            Assert.That(Field(item, "ActiveName"), Is.EqualTo("受理"));
            Assert.That(Field(item, "FlowName"), Is.EqualTo(TestFlow));
            // An event type with no configuration lists nothing.
            Assert.That(Xml(overview + Q("ZN无此事件"), "CaseItem"), Is.Empty);

            // The handler's box of overdue cases: a case past its time limit at 受理, not one within it. (The box reads the
            // events of the flow asked for: an event configured elsewhere with no main table would break a box of all events.)
            string inTime = OpenCase(false);
            // A default limit of 1 from 受理 to 受理; the limit records below carry their expected
            // finish times themselves.
            Execute("INSERT INTO 工单时限规则配置表 (流程名称, 规则名称, 开始节点, 结束节点, 默认时限) VALUES (@p0, @p1, N'受理', N'受理', 1)", TestFlow, "ZN受理时限" + Run);
            object rule = Scalar("SELECT ID FROM 工单时限规则配置表 WHERE 规则名称 = @p0", "ZN受理时限" + Run);
            // Both records are current: caseNo was due a day ago, so it is overdue, while inTime
            // is due tomorrow.
            Execute("INSERT INTO 工单时限记录表 (规则ID, 工单编号, 开始时间, 预计完成时间, 现状标志) VALUES (@p0, @p1, @p2, @p3, 1), (@p0, @p4, @p2, @p5, 1)",
                rule, caseNo, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1), inTime, DateTime.Now.AddDays(1));
            string doing = "/CaseBox/StardOverTimeForWFY?pageSize=10&pageIndex=1&sortFields=" + Q("承办时间") + "&direction=desc&sysType=&businessType=&operType=&eventState=&caseStatus=&flowName=" + Q(TestFlow) + "&flowNodeName=&eventInfo=" +
                           "ZNC-&dateFrom=&dateTo=&isReaded=&isFav=&userID=";
            Assert.That(Xml(doing + UserA, "CaseItem").Select(e => Field(e, "CaseNo")), Is.EqualTo(new[] { caseNo }));
            // UserB handles none of these cases.
            Assert.That(Xml(doing + UserB, "CaseItem"), Is.Empty);
        }

        /// <summary>
        /// The flow hooks: a case of a flow whose 接口配置 names CityServer.ZenreNo.dll, put aside (302's CaseDeposit), tells the
        /// WeChat business hall that its application failed, when it came from the WeChat account; one that did not, tells nothing.
        /// </summary>
        [Test]
        public void DepositingAWeChatApplicationTellsTheHall()
        {
            string fromWeChat = OpenCase(true), other = OpenCase(false);
            var states = new List<KeyValuePair<string, string>>();
            // The gateway stub takes the WeChat callbacks for the two cases and records each case
            // number with the state it was sent.
            using (new SmsGateway("http://*:8121/").WeiXinCallBack(new[] { fromWeChat, other }, states))
            {
                foreach (string caseNo in new[] { fromWeChat, other })
                {
                    // The case's step in LANDFLOWGLOB, which CaseDeposit takes as StepID.
                    int step = Convert.ToInt32(Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
                    string answer = Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/CaseDeposit", new JObject
                    {
                        ["CaseNo"] = caseNo, ["StepID"] = step, ["UserID"] = UserA, ["FlowName"] = TestFlow, ["EventCode"] = caseNo, ["EventMainTable"] = Second, ["Opinion"] = "资料不全"
                    }.ToString());
                    // A successful deposit answers an empty JSON string.
                    Assert.That(JToken.Parse(answer).ToString(), Is.Empty, answer);
                }
            }
            // Only the case from the WeChat account is reported, with 审核失败.
            Assert.That(states, Is.EqualTo(new[] { new KeyValuePair<string, string>(fromWeChat, "审核失败") }));
        }

        /// <summary>A case of the test flow created through the engine by user A, whose event is an application of 二次供水 of the test's event type.</summary>
        private static string OpenCase(bool fromWeChat)
        {
            string caseNo = "ZNC-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The engine takes the custom case number and answers it back on success.
            string created = Soap.Result(Soap.Call("/MelveTec/WFServices/WorkFlowEngine.asmx", "http://MelveTec.WFServices.org/", "CreateNewCase",
                "<UserID>" + UserA + "</UserID><FlowID>" + FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>二供审批</CaseName>"), "http://MelveTec.WFServices.org/", "CreateNewCase");
            Assert.That(created, Is.EqualTo(caseNo));
            // The step in hand, as the case boxes read it (the engine leaves its 历史标志 unset).
            Execute("UPDATE LANDFLOWGLOB SET 历史标志 = 0 WHERE 案件编号 = @p0", caseNo);
            // 申请来源 微信公众号 marks the application as coming from the WeChat account; any other
            // source, here 窗口, does not.
            Execute("INSERT INTO [" + Second + "] (事件编号, 事件名称, 事件状态, 工单编号, 项目名称, 上报人名称, 上报时间, 是否删除, 申请来源) VALUES (@p0, @p1, N'处理中', @p0, N'二供项目', N'测试甲', @p2, 0, @p3)",
                caseNo, EventName, DateTime.Now, fromWeChat ? "微信公众号" : "窗口");
            // The state row names the event and the flow that the case boxes filter on.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p0, @p1, @p2, @p3, 0)", caseNo, EventName, TestFlow, DateTime.Now);
            return caseNo;
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            // Leftovers of an interrupted run are removed first, then EnsureFlow runs before the
            // flow's configuration rows are written.
            RemoveConfiguration();
            EnsureFlow();
            // The event's main table is the 二次供水 table, which is where OpenCase writes the event
            // rows.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (@p0, N'ZN二供', @p1, N'项目名称', N',业务系统', 1)", EventName, Second);
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", EventName, TestFlow);
            // Naming CityServer.ZenreNo.dll as the flow's 接口配置 is what makes the case manager run
            // the hooks on deposit.
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面, 接口配置) VALUES (@p0, 'case.html', 'CityServer.ZenreNo.dll')", TestFlow);
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (@p0, N'受理', N'处理'), (@p0, N'审核', N'审核')", TestFlow);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", EventName);
            Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", EventName);
            Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0", TestFlow);
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", TestFlow);
            // Limit rules carry the run suffix, so the rules of all runs are removed by prefix.
            Execute("DELETE FROM 工单时限规则配置表 WHERE 规则名称 LIKE N'ZN受理时限%'");
        }
    }
}
