using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 310 TordaNia's case management (Services/TordaNia/REST/CaseManageREST.svc): the doing boxes of the pipe repairs and hidden
    /// leaks, the hidden leaks' order statistics by detecting unit, the partial modifications' process records and pressure tests,
    /// and the repair orders' work sheets.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TordaNiaBoxTests
    {
        private const string Svc = "/Services/TordaNia/REST/CaseManageREST.svc/";

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string Value(XElement e, string name)
        {
            XElement found = e.Descendants().FirstOrDefault(d => d.Name.LocalName == name);
            return found == null ? null : found.Value;
        }

        /// <summary>The items of a list answer whose member name has the value given.</summary>
        private static XElement[] ItemsWith(XElement results, string name, string value)
        {
            return results.Descendants().Where(d => d.Name.LocalName == name && d.Value == value).Select(d => d.Parent).ToArray();
        }

        /// <summary>A flow of the nodes given ("ABA") and an event type of the event table on it; its case of the event opened at the
        /// first node in user A's hands; answers the case's number.</summary>
        private static string Case(int flow, string flowName, string[] nodes, string eventName, string eventTable, string eventCode)
        {
            CaseFlows.Make(flow, flowName, nodes, "ABA");
            CaseFlows.Configure(eventName, eventTable, flowName, "", eventTable.Replace("事件表", "工单表"), nodes[0], "");
            return CaseFlows.Open(flow, eventCode, eventName, flowName);
        }

        private static void Remove(int flow, string flowName, string eventName)
        {
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p1; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p1", flowName, eventName);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
        }

        /// <summary>The pipe repairs' doing box (StardEventDoingBoxForJN, counted on 管道维修流程 with its T-SQL "&lt; &gt;"): the case
        /// its holder has, with its event's hotline number and address; not in the other user's box; a sort by no column fails its query.</summary>
        [Test]
        public void APipeRepairIsInItsHoldersDoingBoxAndASortByNoColumnIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), name = "TN在办" + key;
            const string flow = "管道维修流程";
            try
            {
                string caseNo = Case(3161, flow, new[] { "工单填写", "签证审核", "归档" }, name, "管道维修事件表", "TNBX" + key);
                WorkflowData.Execute("INSERT INTO 管道维修事件表 (事件名称, 事件编号, 事件状态, 热线工单号, 漏水地址) VALUES (@p0, @p1, N'处理中', @p2, N'历山路9号')", name, "TNBX" + key, "RX" + key);
                string box = Svc + "StardEventDoingBoxForJN?pageSize=10&pageIndex=1&direction=desc&sysType=&businessType=&operType=&eventState=&flowName=" + Q(flow) +
                    "&flowNodeName=&eventInfo=&dateFrom=&dateTo=&isReaded=&isHandback=&sortFields=ID0&userID=";
                XElement held = XElement.Parse(Site.Get(box + WorkflowData.UserA));
                XElement item = ItemsWith(held, "CaseNo", caseNo).Single();
                Assert.That(Value(item, "热线工单号") + "|" + Value(item, "漏水地址") + "|" + Value(item, "ActiveName"), Is.EqualTo("RX" + key + "|历山路9号|工单填写"), held.ToString());
                Assert.That(ItemsWith(XElement.Parse(Site.Get(box + WorkflowData.UserB)), "CaseNo", caseNo), Is.Empty);
                Assert.That(Value(XElement.Parse(Site.Get(box.Replace("sortFields=ID0", "sortFields=" + Q("无此列")) + WorkflowData.UserA)), "statusCode"), Is.EqualTo("1004"));
            }
            finally
            {
                Remove(3161, flow, name);
                WorkflowData.Execute("DELETE FROM 管道维修事件表 WHERE 事件编号 = @p0", "TNBX" + key);
            }
        }

        /// <summary>The hidden leaks' doing box (DarkLeakStardEventDoingBoxForJN) by its flow: its holder's case, found by the team in
        /// its reporter's name and not by another team; a flow that no event type runs on has none.</summary>
        [Test]
        public void AHiddenLeakIsInItsHoldersDoingBoxByItsTeamAndAFlowOfNoEventHasNone()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), name = "TN暗漏在办" + key;
            const string flow = "TN暗漏在办流程";
            try
            {
                string caseNo = Case(3162, flow, new[] { "派单", "审核", "归档" }, name, "暗漏维修事件表", "TNDB" + key);
                WorkflowData.Execute("INSERT INTO 暗漏维修事件表 (事件名称, 事件编号, 事件状态, 上报人名称, 漏水地址) VALUES (@p0, @p1, N'处理中', N'李四(一专班)', N'山大路')", name, "TNDB" + key);
                string box = Svc + "DarkLeakStardEventDoingBoxForJN?pageSize=10&pageIndex=1&sortFields=ID0&direction=desc&sysType=&businessType=&operType=&eventState=&flowNodeName=" +
                    "&eventInfo=&dateFrom=&dateTo=&dateFrom1=&dateTo1=&isReaded=&isHandback=&facilityType=&userID=" + WorkflowData.UserA + "&flowName=";
                XElement held = XElement.Parse(Site.Get(box + Q(flow) + "&trainSet=" + Q("一专班")));
                XElement item = ItemsWith(held, "CaseNo", caseNo).Single();
                Assert.That(Value(item, "EventCode") + "|" + Value(item, "ReporterName") + "|" + Value(item, "ActiveName"), Is.EqualTo("TNDB" + key + "|李四(一专班)|派单"), held.ToString());
                Assert.That(ItemsWith(XElement.Parse(Site.Get(box + Q(flow) + "&trainSet=" + Q("二专班"))), "CaseNo", caseNo), Is.Empty);
                XElement none = XElement.Parse(Site.Get(box + Q("TN无事件流程" + key) + "&trainSet="));
                Assert.That(Value(none, "statusCode") + "|" + Value(none, "totalRcdNum") + "|" + Value(none, "CaseNo"), Is.EqualTo("0000|0|"), none.ToString());
            }
            finally
            {
                Remove(3162, flow, name);
                WorkflowData.Execute("DELETE FROM 暗漏维修事件表 WHERE 事件编号 = @p0", "TNDB" + key);
            }
        }

        /// <summary>The same box on the facilities' flow (附属设施处理流程): its order's result, found by the facility's kind and the
        /// event's dispatch day, not by another kind or day.</summary>
        [Test]
        public void AFacilityOrderIsInTheDoingBoxWithItsResultByItsKindAndDispatchDay()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), name = "TN附属在办" + key;
            const string flow = "附属设施处理流程";
            try
            {
                string caseNo = Case(3164, flow, new[] { "派单", "接单", "签证" }, name, "附属设施事件表", "TNFB" + key);
                WorkflowData.Execute("INSERT INTO 附属设施事件表 (事件名称, 事件编号, 事件状态, 设施类别, 派工时间) VALUES (@p0, @p1, N'处理中', N'消防栓', '2024-07-08 10:00:00')", name, "TNFB" + key);
                WorkflowData.Execute("INSERT INTO 附属设施工单表 (工单编号, 事件编号, 处理结果) VALUES (@p0, @p1, N'已更换')", caseNo, "TNFB" + key);
                Func<string, string, XElement[]> box = (kind, day) => ItemsWith(XElement.Parse(Site.Get(Svc + "DarkLeakStardEventDoingBoxForJN?pageSize=10&pageIndex=1&sortFields=ID0&direction=desc" +
                    "&sysType=&businessType=&operType=&eventState=&flowNodeName=&eventInfo=&dateFrom=&dateTo=&isReaded=&isHandback=&trainSet=&userID=" + WorkflowData.UserA +
                    "&flowName=" + Q(flow) + "&facilityType=" + Q(kind) + "&dateFrom1=" + day + "&dateTo1=" + day)), "CaseNo", caseNo);
                Assert.That(box("消防栓", "2024-07-08").Select(i => Value(i, "DealResult")), Is.EqualTo(new[] { "已更换" }));
                Assert.That(box("阀门", "2024-07-08").Concat(box("消防栓", "2024-07-09")), Is.Empty);
            }
            finally
            {
                Remove(3164, flow, name);
                WorkflowData.Execute("DELETE FROM 附属设施事件表 WHERE 事件编号 = @p0; DELETE FROM 附属设施工单表 WHERE 事件编号 = @p0", "TNFB" + key);
            }
        }

        /// <summary>The deposit box (CaseManage/GetCaseDepositBoxWithPaging) of a business no event is configured for has none.</summary>
        [Test]
        public void TheDepositBoxOfABusinessOfNoEventHasNone()
        {
            XElement none = XElement.Parse(Site.Get(Svc + "CaseManage/GetCaseDepositBoxWithPaging?pageSize=10&pageIndex=1&sortFields=ID0&direction=desc&businessType=" + Q("TN无此业务" + Guid.NewGuid().ToString("N").Substring(0, 8)) +
                "&station=&projectState=&depositMan=&eventInfo=&dateFrom=&dateTo=&fileCode=&meterNo="));
            Assert.That(Value(none, "statusCode") + "|" + Value(none, "totalRcdNum") + "|" + Value(none, "CaseNo"), Is.EqualTo("0000|0|"), none.ToString());
        }

        /// <summary>The hidden leaks' order statistics (GetEventOrderStatisticReport) of a detecting unit: its events by state and its
        /// open orders by their node, also by its leak address; their detail (GetEventOrderStatisticDatailInfo) by state, node and unit,
        /// refused without the unit; both exported.</summary>
        [Test]
        public void AHiddenLeakUnitsEventsAreCountedByStateAndItsOpenOrdersByNode()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), name = "TN暗漏统计" + key, unit = "TN检漏队" + key;
            const string flow = "TN暗漏统计流程";
            try
            {
                string caseNo = Case(3163, flow, new[] { "派单", "接单鉴定", "签证" }, name, "暗漏维修事件表", "TNST" + key);
                WorkflowData.Execute("INSERT INTO 暗漏维修事件表 (事件名称, 事件编号, 事件状态, 检漏单位, 漏水地址, 上报时间) VALUES (@p0, @p1, N'处理中', @p2, N'花园路', '2024-05-02 09:00:00')", name, "TNST" + key, unit);
                WorkflowData.Execute("INSERT INTO 暗漏维修事件表 (事件名称, 事件编号, 事件状态, 检漏单位, 漏水地址, 上报时间) VALUES (@p0, @p1, N'无效', @p2, N'解放路', '2024-05-03 09:00:00')", name, "TNSX" + key, unit);
                WorkflowData.Execute("INSERT INTO 暗漏维修工单表 (工单编号, 事件编号, 检漏单位, 漏水区域, 定点编号) VALUES (@p0, @p1, @p2, N'历城区', 'DD310')", caseNo, "TNST" + key, unit);
                Func<string, XElement> report = area => XElement.Parse(Site.Get(Svc + "GetEventOrderStatisticReport?dateFrom=2024-05-01&dateTo=2024-05-31&leakageArea=" + Q(area) + "&leakageUnit=" + Q(unit)));
                XElement all = report("");
                Assert.That(string.Join("|", new[] { "事件总数", "无效数", "处理中", "待处理", "管网所派单", "接单鉴定", "事件总数合计", "管网所派单合计" }.Select(n => Value(all, n))),
                    Is.EqualTo("2|1|1|0|1|0|2|1"), all.ToString());
                XElement byAddress = report("花园路");
                Assert.That(Value(byAddress, "事件总数") + "|" + Value(byAddress, "无效数") + "|" + Value(byAddress, "管网所派单"), Is.EqualTo("1|0|1"), byAddress.ToString());
                string detail = Svc + "GetEventOrderStatisticDatailInfo?dateFrom=2024-05-01&dateTo=2024-05-31&leakageArea=&leakageUnit=&param=";
                XElement found = XElement.Parse(Site.Get(detail + Q("总数,管网所派单," + unit)));
                Assert.That(Value(found, "工单编号") + "|" + Value(found, "工单状态") + "|" + Value(found, "定点编号"), Is.EqualTo(caseNo + "|派单|DD310"), found.ToString());
                Assert.That(Value(XElement.Parse(Site.Get(detail + Q("处理中,接单鉴定," + unit))), "工单编号"), Is.Null);
                using (var response = Site.Send("GET", detail + Q("总数")))
                    Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
                foreach (string export in new[] { "GetEventOrderStatisticReportExportUrl?dateFrom=&dateTo=&leakageArea=&leakageUnit=" + Q(unit),
                    "GetEventOrderStatisticDatailInfoExportUrl?dateFrom=&dateTo=&leakageArea=&leakageUnit=&param=" + Q("总数,派单," + unit) })
                {
                    XElement exported = XElement.Parse(Site.Get(Svc + export));
                    Assert.That(Value(exported, "statusCode") + "|" + Value(exported, "string"), Does.StartWith("0000|").And.EndWith(".xlsx"), exported.ToString());
                }
            }
            finally
            {
                Remove(3163, flow, name);
                WorkflowData.Execute("DELETE FROM 暗漏维修事件表 WHERE 事件名称 = @p0; DELETE FROM 暗漏维修工单表 WHERE 检漏单位 = @p1", name, unit);
            }
        }

        /// <summary>A partial modification's process records (GetProcessListInfo) and pressure tests (GetWaterPressureTestListInfo,
        /// GetWaterPressureTestCheckList by state and applied day) with their order's project; a deleted order's records and a test
        /// of no state are left out; a check list sorted by no column fails its query.</summary>
        [Test]
        public void APartialModificationsProcessRecordsAndPressureTestsAreListedWithItsProject()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), caseNo = "TNJG" + key;
            try
            {
                WorkflowData.Execute("INSERT INTO 局部管网改造工单表 (工单编号, 工程编号, 工程名称, 工程地址, 施工单位, 甲方现场负责人, 配属队伍) VALUES (@p0, 'GC310', N'工业南路改管', N'工业南路', N'二建', N'赵工', N'三队')", caseNo);
                WorkflowData.Execute("INSERT INTO 局改过程控制记录表 (工单编号, 日期, 控制点状态, 沟槽断面深, 填写人) VALUES (@p0, '2024-06-01 10:00:00', N'合格', '1.5', N'钱')", caseNo);
                WorkflowData.Execute("INSERT INTO 局改工程水压试验合格证明表 (工单编号, 申请试压时间, 起止地址, 管径, 状态) VALUES (@p0, '2031-06-02 08:00:00', N'一号井至二号井', 'DN300', N'待审核'), (@p0, '2031-06-02 09:00:00', N'三号井', 'DN200', '')", caseNo);
                XElement process = XElement.Parse(Site.Get(Svc + "GetProcessListInfo?id=&caseNo=" + caseNo));
                Assert.That(string.Join("|", new[] { "工程编号", "甲方现场负责人", "配属队伍", "填写时间", "控制点状态", "沟槽断面深", "填写人" }.Select(n => Value(process, n))),
                    Is.EqualTo("GC310|赵工|三队|2024-06-01 10:00:00|合格|1.5|钱"), process.ToString());
                XElement tests = XElement.Parse(Site.Get(Svc + "GetWaterPressureTestListInfo?id=&caseNo=" + caseNo));
                Assert.That(ItemsWith(tests, "工单编号", caseNo).Select(t => Value(t, "工程名称") + "|" + Value(t, "起止地址") + "|" + Value(t, "管径")), Is.EqualTo(new[] { "工业南路改管|一号井至二号井|DN300" }), tests.ToString());
                string check = Svc + "GetWaterPressureTestCheckList?pageSize=10&pageIndex=1&direction=desc&dateFrom=2031-06-02&dateTo=2031-06-02&status=" + Q("待审核") + "&sortFields=";
                XElement listed = XElement.Parse(Site.Get(check + "ID"));
                Assert.That(ItemsWith(listed, "工单编号", caseNo).Select(t => Value(t, "起止地址") + "|" + Value(t, "申请试压时间")), Is.EqualTo(new[] { "一号井至二号井|2031-06-02 08:00:00" }), listed.ToString());
                Assert.That(Value(XElement.Parse(Site.Get(check + Q("无此列"))), "statusCode"), Is.EqualTo("1006"));
                WorkflowData.Execute("UPDATE 局部管网改造工单表 SET 是否删除 = 1 WHERE 工单编号 = @p0", caseNo);
                Assert.That(Value(XElement.Parse(Site.Get(Svc + "GetProcessListInfo?id=&caseNo=" + caseNo)), "工单编号"), Is.Null);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 局部管网改造工单表 WHERE 工单编号 = @p0; DELETE FROM 局改过程控制记录表 WHERE 工单编号 = @p0; DELETE FROM 局改工程水压试验合格证明表 WHERE 工单编号 = @p0", caseNo);
            }
        }

        /// <summary>The work sheets of a pipe repair's and a hidden leak's order (GetWorkSheetDetailInfo, GetWaterLeakWorkSheetDetailInfo)
        /// as JSON; a deleted order's is an empty list, as is that of a pipe repair's order number with a quote, which no order has.</summary>
        [Test]
        public void ARepairOrdersWorkSheetIsGivenUntilItIsDeleted()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                WorkflowData.Execute("INSERT INTO 管道维修工单表 (工单编号, 漏水原因) VALUES (@p0, N'接口老化')", "TNWP" + key);
                WorkflowData.Execute("INSERT INTO 暗漏维修工单表 (工单编号, 漏水原因) VALUES (@p0, N'管体破裂')", "TNWD" + key);
                Func<string, string, string[]> sheet = (job, caseNo) => XElement.Parse(Site.Get(Svc + job + "?caseNo=" + Q(caseNo))).Descendants().Where(d => d.Name.LocalName == "string").Select(d => d.Value).ToArray();
                Assert.That(sheet("GetWorkSheetDetailInfo", "TNWP" + key).Single(), Does.Contain("\"TNWP" + key + "\"").And.Contain("接口老化"));
                Assert.That(sheet("GetWaterLeakWorkSheetDetailInfo", "TNWD" + key).Single(), Does.Contain("\"TNWD" + key + "\"").And.Contain("管体破裂"));
                WorkflowData.Execute("UPDATE 管道维修工单表 SET 是否删除 = 1 WHERE 工单编号 = @p0; UPDATE 暗漏维修工单表 SET 是否删除 = 1 WHERE 工单编号 = @p1", "TNWP" + key, "TNWD" + key);
                Assert.That(sheet("GetWorkSheetDetailInfo", "TNWP" + key).Concat(sheet("GetWaterLeakWorkSheetDetailInfo", "TNWD" + key)), Is.EqualTo(new[] { "[]", "[]" }));
                Assert.That(sheet("GetWorkSheetDetailInfo", "TN'" + key), Is.EqualTo(new[] { "[]" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 管道维修工单表 WHERE 工单编号 = @p0; DELETE FROM 暗漏维修工单表 WHERE 工单编号 = @p1", "TNWP" + key, "TNWD" + key);
            }
        }
    }
}
