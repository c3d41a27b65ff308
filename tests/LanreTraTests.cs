/*
 * Exercises the LanreTra REST service and its report page over HTTP, on rows each test puts in
 * itself. Get sends one operation under Svc and parses the XML answer, and the answers are read
 * with helpers brought in statically together with Execute and Scalar. Most tests build their keys
 * on ProjectFlowData.Unique, so their filters do not meet rows of earlier runs. The hot line test
 * instead empties its own year first. Tests that add fixed-id FLOWDOINGCASE rows or plants remove
 * them in finally blocks. Several operations, when asked for nothing, answer with a status code in
 * the XML.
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
    /// 174 LanreTra (Services/LanreTra/REST/ProjectManageREST.svc and its page LanreTra/AjaxReport.aspx): the hot line's events counted
    /// by type over the days asked, those with a place listed and their details, an operation whose work nothing holds answering 501,
    /// and the page, on events the test puts in (in 2033, a year of their own).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class LanreTraTests
    {
        /// <summary>
        /// A site-relative path which, unlike the JsonService services, does not sit under
        /// rest/services.
        /// </summary>
        private const string Svc = "/Services/LanreTra/REST/ProjectManageREST.svc/";

        /// <summary>
        /// Every XML operation in these tests goes through here, with the text fetched by Site.Get.
        /// </summary>
        private static XElement Get(string operation)
        {
            return Xml(Site.Get(Svc + operation));
        }

        [Test]
        public void HotLineEventsAreCountedByTypeAndTheirPlacesListed()
        {
            // The counts by type, month and station read every hot line event in the days asked
            // for, so the test's year is emptied first.
            Execute("DELETE FROM 热线上报事件表 WHERE 上报时间 >= '2033-01-01' AND 上报时间 < '2034-01-01'");
            string code = ProjectFlowData.Unique("RX");
            // HOTXX_9 holds the value counted as event type and HOTXX_2 the name returned in the
            // details. The appended SELECT SCOPE_IDENTITY() makes Scalar return the new row's ID.
            string insert = "INSERT INTO 热线上报事件表 (事件编号, 事件状态, 上报人部门, 上报时间, 处理站点, 坐标位置, HOTXX_9, HOTXX_2) VALUES (@p0, N'处理中', N'客服部', @p1, N'站点_东区', @p2, @p3, N'王先生'); SELECT SCOPE_IDENTITY()";
            // Only the first ID is kept, because the details are asked for by it.
            int first = Convert.ToInt32(Scalar(insert, code + "-1", "2033-02-03 09:00:00", "100,200", "漏水"));
            // The second event has no position, so it is counted but not listed among the events
            // with places.
            Scalar(insert, code + "-2", "2033-02-04 09:00:00", null, "漏水");
            Scalar(insert, code + "-3", "2033-02-05 09:00:00", "300,400", "无水");
            // The fourth event falls in the following month: outside the days asked for by type
            // and by station, but inside the range asked for by month.
            Scalar(insert, code + "-4", "2033-03-05 09:00:00", "300,400", "水压低");

            XElement byType = Get("ProjectManage/GetHotlineEventStatByType?dateFrom=2033-02-01&dateTo=2033-02-28");
            // Order is not asserted, so both sides are sorted. The first month holds two 漏水 and
            // one 无水.
            Assert.That(All(byType, "HotlineEventByType").Select(t => V(t, "EventType") + V(t, "Sum")).OrderBy(t => t), Is.EqualTo(new[] { "无水1", "漏水2" }.OrderBy(t => t)), byType.ToString());

            XElement byMonth = Get("ProjectManage/GetHotlineEventStatByMonth?eventType=&dateFrom=2033-02-01&dateTo=2033-03-31");
            // Month numbers with their counts: three events in the first month and one in the
            // next.
            Assert.That(All(byMonth, "HotlineEventByMonth").Select(m => V(m, "Month") + "/" + V(m, "Sum")), Is.EqualTo(new[] { "2/3", "3/1" }), byMonth.ToString());
            XElement byStation = Get("ProjectManage/GetHotlineEventStatByStation?dateFrom=2033-02-01&dateTo=2033-02-28");
            // All three of that month's events share one station, hence 3 and a share of 100.
            Assert.That(All(byStation, "HotlineEventByStation").Select(m => V(m, "Station") + "/" + V(m, "Sum") + "/" + V(m, "Percent")), Is.EqualTo(new[] { "站点_东区/3/100" }), byStation.ToString());

            XElement placed = Get("ProjectManage/GetHotlineEventInfo?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&dateFrom=2033-02-01&dateTo=2033-02-28");
            // The event without a position is left out. DealDepart drops the 站点_ prefix of the
            // stored station, so 站点_东区 becomes 东区.
            Assert.That(All(placed, "HotlineEventInfo").Select(e => V(e, "XY") + "/" + V(e, "DealDepart")), Is.EqualTo(new[] { "100,200/东区", "300,400/东区" }), "those with a place");
            // ids takes row IDs; one ID gives exactly one detail.
            XElement detail = All(Get("ProjectManage/GetHotlineEventInfoList?ids=" + first), "HotlineEventDetailInfo").Single();
            Assert.That(new[] { V(detail, "EventCode"), V(detail, "Name") }, Is.EqualTo(new[] { code + "-1", "王先生" }));

            // The raw status is asserted here, since Get would try to parse the body.
            using (var response = Site.Send("GET", Svc + "StatisticReport/QueryLeakTaskDepart"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented), "its work is held by no file");
        }

        [Test]
        public void LeakAndRepairEventsAreCountedByStation()
        {
            // A station name of its own, so every filter below can pick this test's rows out of
            // shared tables.
            string station = ProjectFlowData.Unique("LT站");
            // @p3 fills both the reporting and the handling station.
            string leak = "INSERT INTO 检漏维修事件表 (事件编号, 事件类型, 事件内容, 上报站点, 处理站点, 上报时间, 口径, 口径_验证) VALUES (@p0, @p1, @p2, @p3, @p3, @p4, @p5, @p6)";
            Execute(leak, station + "-1", "明漏", "管道漏水", station, "2034-04-02 09:00:00", "DN100", null);
            // The second leak has a verified diameter that differs from its 口径.
            Execute(leak, station + "-2", "暗漏", "施工损坏", station, "2034-04-03 09:00:00", "DN50", "DN600");
            Execute(leak, station + "-3", "明漏", "管道漏水", station, "2034-05-10 09:00:00", "DN100", null);
            // A hot line burst at the same station, which the repair statistics count together
            // with the leak events.
            Execute("INSERT INTO 热线上报事件表 (事件编号, 上报站点, 上报时间, HOTXX_10) VALUES (@p0, @p1, '2034-04-05 09:00:00', N'爆管')", station + "-4", station);
            const string april = "?dateFrom=2034-04-01&dateTo=2034-04-30";

            XElement leaks = All(Get("ProjectManage/GetLeakEventStatisticInfo" + april), "LeakEventStatisticModel").Single(m => V(m, "ReprotStation") == station);
            // From the asked month's rows, -1 is a 明漏 of DN100 and -2 an 暗漏 whose verified DN600
            // puts it in DN300_600 instead of its DN50, for a total of 2. The -3 leak lies in the
            // following month and is not counted.
            Assert.That(new[] { "DN100_300", "DN300_600", "Leak_In", "Leak_Out", "Total" }.Select(n => V(leaks, n)), Is.EqualTo(new[] { "1", "1", "1", "1", "2" }), leaks.ToString());
            XElement repairs = All(Get("ProjectManage/GetRepairEventStatisticInfo" + april), "RepairEventStatisticModel").Single(m => V(m, "ReprotStation") == station);
            // The three events of the asked month are counted one in each column, and the hot line
            // burst is among them.
            Assert.That(new[] { V(repairs, "ThirdParty"), V(repairs, "SelfCheck"), V(repairs, "Squib") }, Is.EqualTo(new[] { "1", "1", "1" }), repairs.ToString());
            XElement bursts = Get("ProjectManage/GetTubeEventForFlexWithPaging?pageSize=10&pageIndex=1&sortFields=" + Uri.EscapeDataString("事件编号") + "&direction=asc&eventName=&pipeDN=&dealStation=" + Uri.EscapeDataString(station) + "&dateFrom=2034-04-01&dateTo=2034-05-31");
            // Over both months the list holds the two 管道漏水 leaks but not the 施工损坏 leak or the hot
            // line report. PipeDN is empty because their 口径_验证 is null.
            Assert.That(All(bursts, "TubeEventModel").Select(e => V(e, "EventCode") + "/" + V(e, "PipeDN")), Is.EqualTo(new[] { station + "-1/", station + "-3/" }), bursts.ToString());

            // With empty days the answer is 4001 rather than every event.
            Assert.That(V(Get("ProjectManage/GetRepairEventStatisticInfo?dateFrom=&dateTo="), "statusCode"), Is.EqualTo("4001"), "no days asked");
        }

        [Test]
        public void AStationsProjectsAreListedWithTheirSiteLogsAndCountedByKind()
        {
            string station = ProjectFlowData.Unique("LT工区");
            // @p0 serves as both the case number and the project name.
            string project = "INSERT INTO 工程管理项目表 (工单编号, 项目类别, 项目名称, 处理站点, 是否重大项目, 上报时间) VALUES (@p0, @p1, @p0, @p2, @p3, '2034-06-01')";
            Execute(project, station + "-1", "技改", station, "是");
            Execute(project, station + "-2", "大修理", station, null);
            string log = "INSERT INTO 工程管理现场信息表 (工单编号, 当日日期, 完成进度, 隐蔽工程, 工程完成情况) VALUES (@p0, @p1, @p2, @p3, N'铺管')";
            // -1 gets two site logs, and the later one carries 60 and two photos.
            Execute(log, station + "-1", "2034-06-02", "30", null);
            Execute(log, station + "-1", "2034-06-03", "60", "a.jpg,b.jpg");
            // The fixed ID0 is deleted before the insert so that a row left by a failed run cannot
            // collide; the finally block removes it again.
            Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 17400001");
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称) VALUES (17400001, @p0, N'施工')", station + "-1");
            try
            {
                // The query ends with isBigProject=, so appending the escaped 是 narrows it to
                // major projects.
                string list = "ProjectManage/GetProjectForFlexWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&projectType=&dealStation=" + Uri.EscapeDataString(station) + "&projectInfo=&dateFrom=&dateTo=&isBigProject=";
                XElement projects = Get(list);
                // For -1 the list shows the later log's progress with a percent sign, the first
                // photo of its comma list, and the current step from FLOWDOINGCASE. -2 has no log
                // and no current step and shows 未开工 and 工程已竣工.
                Assert.That(All(projects, "ProjectInfoModel").Select(p => V(p, "CaseNo") + "/" + V(p, "ConstructProgress") + "/" + V(p, "Photo") + "/" + V(p, "ActiveName")),
                    Is.EqualTo(new[] { station + "-1/60%/a.jpg/施工", station + "-2/未开工//工程已竣工" }), projects.ToString());
                Assert.That(All(Get(list + Uri.EscapeDataString("是")), "ProjectInfoModel").Select(p => V(p, "CaseNo")), Is.EqualTo(new[] { station + "-1" }), "the major ones");
                XElement kinds = Get("ProjectManage/GetProjectTypeNum?dealStation=" + Uri.EscapeDataString(station) + "&projectType=&projectInfo=&dateFrom=&dateTo=");
                // Counts per kind, plus the whole and the major ones; 外来资金 appears with 0, and
                // order is ignored.
                Assert.That(All(kinds, "ProjectTypeNum").Select(k => V(k, "ProjectType") + V(k, "Num")), Is.EquivalentTo(new[] { "全部2", "外来资金0", "技改1", "大修理1", "重大项目1" }), kinds.ToString());
            }
            finally
            {
                Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 17400001");
            }
        }

        [Test]
        public void AProjectsSiteLogsAreListedByYearAndMonth()
        {
            string caseNo = ProjectFlowData.Unique("LT日志");
            string log = "INSERT INTO 工程管理现场信息表 (工单编号, 当日日期, 完成进度, 隐蔽工程, 工程完成情况, 录入人) VALUES (@p0, @p1, @p2, @p3, @p4, N'测试甲')";
            // Two logs in one month and one in the next; the first carries two photos and the
            // third one.
            Execute(log, caseNo, "2034-03-05", "20", "a.jpg,b.jpg", "开挖");
            Execute(log, caseNo, "2034-03-20", "40", null, "铺管");
            Execute(log, caseNo, "2034-04-02", "70", "c.jpg", "回填");

            XElement logs = Get("ProjectManage/GetReportLogInfoWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&caseNo=" + caseNo + "&dateFrom=2034-03-01&dateTo=2034-03-31");
            // Only the first month's logs are returned, in ID order.
            Assert.That(All(logs, "ReportLogModel").Select(l => V(l, "ProjectFinishInfo")), Is.EqualTo(new[] { "开挖", "铺管" }), logs.ToString());
            // The answer's text holds the latest progress, 70.
            Assert.That(Get("ProjectManage/GetProgressByCaseNO?caseno=" + caseNo).Value, Does.Contain("70"));
            Assert.That(All(Get("ProjectManage/GetProjectLogYearList?caseNo=" + caseNo), "string").Select(e => e.Value), Is.EqualTo(new[] { "2034" }));
            XElement months = Get("ProjectManage/GetProjectLogByYearList?caseNo=" + caseNo + "&year=2034");
            // Per month the answer gives the number of logs, the latest progress, and the photos
            // counted over the comma lists: 2 in the first month and 1 in the next.
            Assert.That(All(months, "ProjectLogByYearModel").Select(m => V(m, "Month") + "/" + V(m, "LogNum") + "/" + V(m, "Progress") + "/" + V(m, "PhotoNum")),
                Is.EqualTo(new[] { "3/2/40/2", "4/1/70/1" }), months.ToString());
            XElement days = Get("ProjectManage/GetProjectLogByMonthList?caseNo=" + caseNo + "&year=2034&month=3");
            Assert.That(All(days, "ProjectLogByMonthModel").Select(d => V(d, "Day") + "/" + V(d, "ProjectDesc")), Is.EqualTo(new[] { "5/开挖", "20/铺管" }), days.ToString());
            // A year without logs answers 3001.
            Assert.That(V(Get("ProjectManage/GetProjectLogByYearList?caseNo=" + caseNo + "&year=2035"), "statusCode"), Is.EqualTo("3001"), "no log that year");
        }

        [Test]
        public void TheProjectsPlansPaymentsPurchasesAndProgressAreListed()
        {
            string name = ProjectFlowData.Unique("LT工程");
            const string page = "pageSize=10&pageIndex=1&sortFields=ID&direction=asc";
            Execute("INSERT INTO 工程管理计划表 (项目类别, 项目名称, 计划制定时间) VALUES (N'技改', @p0, '2034-07-01')", name);
            // Plans are filtered by the month they were made in, so a different month gives none.
            Assert.That(All(Get("ProjectManage/GetProjectPlanWithPaging?" + page + "&projectType=&projectInfo=" + Uri.EscapeDataString(name) + "&dateFrom=2034-07-01&dateTo=2034-07-31"), "ProjectPlanModel").Select(m => V(m, "ProjectName")), Is.EqualTo(new[] { name }));
            Assert.That(All(Get("ProjectManage/GetProjectPlanWithPaging?" + page + "&projectType=&projectInfo=" + Uri.EscapeDataString(name) + "&dateFrom=2034-08-01&dateTo=2034-08-31"), "ProjectPlanModel"), Is.Empty, "made in another month");

            Execute("INSERT INTO 工程管理项目表 (工单编号, 项目名称, 计划资金) VALUES (@p0, @p0, '200')", name);
            Execute("INSERT INTO 工程管理进度款信息表 (工单编号, 支付类型, 支付金额) VALUES (@p0, N'预付款', '50'), (@p0, N'进度款', '30')", name);
            // Only the payment of the asked type comes back.
            Assert.That(All(Get("ProjectManage/GetPaymentInfoWithPaging?" + page + "&caseNo=" + Uri.EscapeDataString(name) + "&payType=" + Uri.EscapeDataString("进度款") + "&payInfo="), "PaymentModel").Select(m => V(m, "PayMoney")), Is.EqualTo(new[] { "30" }));
            Execute("INSERT INTO 工程管理设备采购进度表 (工单编号, 名称, 支出金额) VALUES (@p0, N'阀门', 30), (@p0, N'水表', 20)", name);
            Assert.That(All(Get("ProjectManage/GetDevicePaymentInfoWithPaging?" + page + "&caseNo=" + Uri.EscapeDataString(name)), "DevicePaymentModel").Select(m => V(m, "Name")), Is.EqualTo(new[] { "阀门", "水表" }));
            // Purchases of 30 + 20 = 50 against a plan of 200 give 25.00.
            Assert.That(Get("ProjectManage/GetDevicePaymentProgress?caseNo=" + Uri.EscapeDataString(name)).Value, Is.EqualTo("25.00"), "spent of the planned money, in percent");
            Execute("INSERT INTO 工程管理重大工程进度表 (工单编号, 工程进度情况, 录入时间) VALUES (@p0, N'主管完成', '2034-07-05')", name);
            Assert.That(All(Get("ProjectManage/GetProgressInfoWithPaging?" + page + "&caseNo=" + Uri.EscapeDataString(name) + "&dateFrom=2034-07-01&dateTo=2034-07-31"), "ProgressInfoModel").Select(m => V(m, "ProgressInfo")), Is.EqualTo(new[] { "主管完成" }));

            Execute("INSERT INTO 工程管理项目情况表 (项目类型, 工程名称, 合同金额) VALUES (N'安装', @p0, '90')", name);
            Assert.That(All(Get("ProjectManage/GetProjectHistoryInfoWithPaging?" + page + "&projectType=&projectInfo=" + Uri.EscapeDataString(name)), "ProjectHistoryModel").Select(m => V(m, "ContractCost")), Is.EqualTo(new[] { "90" }));
            // Scalar with SCOPE_IDENTITY returns the new ID, which the map-state update below
            // takes.
            int odd = Convert.ToInt32(Scalar("INSERT INTO 工程管理零星工程信息表 (项目名称, 施工日期, GIS完成情况) VALUES (@p0, '2034-07-03', N'未更新'); SELECT SCOPE_IDENTITY()", name));
            string odds = "ProjectManage/GetOddProjectInfoWithPaging?" + page + "&projectInfo=" + Uri.EscapeDataString(name) + "&dateFrom=2034-07-01&dateTo=2034-07-31";
            Assert.That(All(Get(odds), "OddProjectModel").Select(m => V(m, "GISState")), Is.EqualTo(new[] { "未更新" }));
            // The update's answer is not checked; the list after it must show the change.
            Get("ProjectManage/UpdateGISState?id=" + odd);
            Assert.That(All(Get(odds), "OddProjectModel").Select(m => V(m, "GISState")), Is.EqualTo(new[] { "已更新" }), "the map updated");
            // Id 0 matches no project and answers 2001.
            Assert.That(V(Get("ProjectManage/UpdateGISState?id=0"), "statusCode"), Is.EqualTo("2001"), "no such project");
        }

        [Test]
        public void SafetyHazardsDeviceFaultsAndWaterQualityEventsAreListedWithTheirWorkOrders()
        {
            string code = ProjectFlowData.Unique("LT事件"), depart = ProjectFlowData.Unique("LT部门");
            // Two hazards of one department, of which only the first is of level 一级.
            Execute("INSERT INTO 安全隐患上报表 (事件编号, 隐患级别, 上报人部门, 隐患内容, 上报时间) VALUES (@p0, N'一级', @p1, N'井盖缺失', '2034-08-02'), (@p2, N'二级', @p1, N'护栏损坏', '2034-08-03')", code + "-1", depart, code + "-2");
            XElement hazards = Get("ProjectManage/GetSafetyEventForFlex?level=" + Uri.EscapeDataString("一级") + "&depart=" + Uri.EscapeDataString(depart) + "&dateFrom=2034-08-01&dateTo=2034-08-31&info=");
            Assert.That(All(hazards, "SafetyEventModel").Select(m => V(m, "EventCode") + "/" + V(m, "Content")), Is.EqualTo(new[] { code + "-1/井盖缺失" }), hazards.ToString());

            Execute("INSERT INTO 故障上报事件表 (事件编号, 事件状态, 上报人部门, 设备名称, 上报时间) VALUES (@p0, N'处理中', @p1, N'水泵', '2034-08-04')", code + "-3", depart);
            // These case rows tie G3 to fault -3 and G4 to quality event -4; the dealer and the
            // feedback are read through them.
            Execute("INSERT INTO 工单流程状态表 (工单编号, 事件编号) VALUES (@p0, @p1), (@p2, @p3)", code + "-G3", code + "-3", code + "-G4", code + "-4");
            Execute("INSERT INTO 维修执行工单表 (工单编号, 受理人, 维修内容) VALUES (@p0, N'维修甲', N'换泵')", code + "-G3");
            XElement faults = Get("ProjectManage/GetDeviceFaultList?pageSize=10&pageIndex=1&sortFields=" + Uri.EscapeDataString("事件编号") + "&direction=asc&depart=" + Uri.EscapeDataString(depart) + "&eventState=&dateFrom=2034-08-01&dateTo=2034-08-31");
            // The dealer comes from 维修执行工单表 through the fault's case.
            Assert.That(All(faults, "DeviceFault").Select(m => V(m, "EventCode") + "/" + V(m, "Dealer")), Is.EqualTo(new[] { code + "-3/维修甲" }), faults.ToString());

            Execute("INSERT INTO 水厂水质事件表 (事件编号, 事件状态, 上报站点, 异常情况, 上报时间) VALUES (@p0, N'已处理', @p1, N'浊度高', '2034-08-05')", code + "-4", depart);
            Execute("INSERT INTO 水厂水质事件工单表 (工单编号, 解决措施) VALUES (@p0, N'加药')", code + "-G4");
            XElement quality = Get("ProjectManage/GetWaterQualityEventList?pageSize=10&pageIndex=1&sortFields=" + Uri.EscapeDataString("事件编号") + "&direction=asc&depart=" + Uri.EscapeDataString(depart) + "&eventState=" + Uri.EscapeDataString("已处理") + "&dateFrom=2034-08-01&dateTo=2034-08-31");
            // FeedbackInfo is the 解决措施 of the quality event's case.
            Assert.That(All(quality, "WaterQuality").Select(m => V(m, "EventCode") + "/" + V(m, "FeedbackInfo")), Is.EqualTo(new[] { code + "-4/加药" }), quality.ToString());
            // With 处理中 and no days asked, the list is empty, since the only quality event is 已处理.
            Assert.That(All(Get("ProjectManage/GetWaterQualityEventList?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&depart=" + Uri.EscapeDataString(depart) + "&eventState=" + Uri.EscapeDataString("处理中") + "&dateFrom=&dateTo="), "WaterQuality"), Is.Empty);
        }

        [Test]
        public void PipeBurstsAreCountedByMonthStationAndDiameterAndLeaksByDay()
        {
            // September and October 2034 are this test's own.
            string station = ProjectFlowData.Unique("LT爆管站");
            // Every leak in this test carries DN100 as 口径_验证.
            string leak = "INSERT INTO 检漏维修事件表 (事件编号, 事件类型, 事件内容, 上报站点, 处理站点, 上报时间, 口径_验证) VALUES (@p0, @p1, @p2, @p3, @p3, @p4, 'DN100')";
            Execute(leak, station + "-1", "明漏", "管道漏水", station, "2034-09-03 09:00:00");
            Execute(leak, station + "-2", "暗漏", "施工损坏", station, "2034-09-04 09:00:00");
            // A hot line burst in the second month, whose HOTXX_27 gives the diameter 200.
            Execute("INSERT INTO 热线上报事件表 (事件编号, 上报站点, 处理站点, 上报时间, HOTXX_20, HOTXX_27) VALUES (@p0, @p1, @p1, '2034-10-06 09:00:00', N'爆管', '200')", station + "-3", station);
            // A burst marked in HOTXX_10 rather than HOTXX_20, with no handling station.
            Execute("INSERT INTO 热线上报事件表 (事件编号, 上报站点, 上报时间, HOTXX_10) VALUES (@p0, @p1, '2034-09-05 09:00:00', N'爆管')", station + "-4", station);
            const string autumn = "?dateFrom=2034-09-01&dateTo=2034-10-31";

            XElement months = Get("ProjectManage/GetTubeEventStatByMonth" + autumn + "&eventName=");
            // One burst in each month: the 管道漏水 leak and the hot line report with HOTXX_20.
            // Neither the 施工损坏 leak nor the HOTXX_10 report is counted here.
            Assert.That(All(months, "TubeEventByMonth").Select(m => V(m, "Month") + "/" + V(m, "Sum")), Is.EqualTo(new[] { "9/1", "10/1" }), months.ToString());
            XElement stations = Get("ProjectManage/GetTubeEventStatByStation" + autumn);
            // The same two events give the station a count of 2.
            Assert.That(All(stations, "TubeEventByStation").Where(m => V(m, "Station") == station).Select(m => V(m, "Sum")), Is.EqualTo(new[] { "2" }), stations.ToString());
            XElement diameters = Get("ProjectManage/GetTubeEventStatByDN" + autumn);
            // DN100 comes from the leak and DN200 from the hot line report's HOTXX_27.
            Assert.That(All(diameters, "TubeEventByDN").Select(m => V(m, "Diameter") + "/" + V(m, "LeakSum") + "/" + V(m, "HotlineSum")), Is.EqualTo(new[] { "DN100/1/0", "DN200/0/1" }), diameters.ToString());
            // The diameters and handling stations offered as filters include the test's values.
            Assert.That(All(Get("ProjectManage/GetTubeEventPipeDN"), "string").Select(e => e.Value), Does.Contain("DN100").And.Contain("DN200"));
            Assert.That(All(Get("ProjectManage/GetTubeEventDealStation"), "string").Select(e => e.Value), Does.Contain(station));

            XElement leaks = All(Get("ProjectManage/GetLeakEventMonthInfo?year=2034&month=9"), "LeakEventMonthModel").Single(m => V(m, "ReporterStation") == station);
            // Leak days are the two days on which leaks were reported; days with zero are dropped
            // from the check.
            Assert.That(All(leaks, "TimeData").Where(d => V(d, "Value") != "0").Select(d => V(d, "Date")), Is.EqualTo(new[] { "2034-09-03", "2034-09-04" }), leaks.ToString());
            XElement repairs = All(Get("ProjectManage/GetRepairEventMonthInfo?year=2034&month=9"), "LeakEventMonthModel").Single(m => V(m, "ReporterStation") == station);
            // The repair days add the day of the HOTXX_10 hot line report.
            Assert.That(All(repairs, "TimeData").Where(d => V(d, "Value") != "0").Select(d => V(d, "Date")), Is.EqualTo(new[] { "2034-09-03", "2034-09-04", "2034-09-05" }), "the bursts the hot line took too");
            // A month with no events answers 1004.
            Assert.That(V(Get("ProjectManage/GetLeakEventMonthInfo?year=2036&month=2"), "statusCode"), Is.EqualTo("1004"), "a month with none");
        }

        [Test]
        public void ProjectsAreListedByKindAndThoseUnderWayForTheirLogs()
        {
            string name = ProjectFlowData.Unique("LT项目");
            string project = "INSERT INTO 工程管理项目表 (工单编号, 项目类别, 项目名称, 是否重大项目, 立项会签部门, 上报时间) VALUES (@p0, @p1, @p2, @p3, N'工程部', '2034-11-02')";
            // Two projects under one name, of which only the first is major.
            Execute(project, name + "-1", "技改", name, "是");
            Execute(project, name + "-2", "大修理", name, "否");
            Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 17400002");
            // Only -2 gets a current step, 施工建设.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称) VALUES (17400002, @p0, N'施工建设')", name + "-2");
            try
            {
                string filter = "pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userId=&projectInfo=" + Uri.EscapeDataString(name) + "&dateFrom=2034-11-01&dateTo=2034-11-30&isBig=&projectType=";
                // projectType comes last in the filter and is filled with a comma list that
                // matches both kinds.
                Assert.That(All(Get("ProjectManage/GetProjectInfoWithPaging?" + filter + Uri.EscapeDataString("技改,大修理")), "ProjectInfoModel").Select(p => V(p, "CaseNo")), Is.EqualTo(new[] { name + "-1", name + "-2" }));
                // Replace fills the empty isBig filter with 是.
                Assert.That(All(Get("ProjectManage/GetProjectInfoWithPaging?" + filter.Replace("isBig=", "isBig=" + Uri.EscapeDataString("是"))), "ProjectInfoModel").Select(p => V(p, "CaseNo")), Is.EqualTo(new[] { name + "-1" }));
                Assert.That(All(Get("ProjectManage/GetProjectInfoForLogWithPaging?" + filter), "ProjectInfoModel").Select(p => V(p, "CaseNo") + "/" + V(p, "ActiveName")), Is.EqualTo(new[] { name + "-2/施工建设" }), "those at a building step");
                XElement replies = Get("ProjectManage/GetReplyFormWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userID=&projectType=" + Uri.EscapeDataString("技改") + "&projectInfo=" + Uri.EscapeDataString(name) + "&dateFrom=2034-11-01&dateTo=2034-11-30");
                // The reply form carries the project's 立项会签部门.
                Assert.That(All(replies, "ReplyFormModel").Select(p => V(p, "ProjectName") + "/" + V(p, "ApprovalSignDepart")), Is.EqualTo(new[] { name + "/工程部" }), replies.ToString());
            }
            finally
            {
                Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 17400002");
            }
        }

        [Test]
        public void AProjectsFlowStepsShowWhichAreDone()
        {
            // The node activity ids are flowId × 10 + 1 and + 2, and the same number is the
            // FLOWDOINGCASE ID0 that the finally block removes.
            const int flowId = 1740101;
            string flow = ProjectFlowData.Unique("LT流程"), caseNo = ProjectFlowData.Unique("LT工单");
            // Nodes go before the flow row when an earlier run's leftovers are cleared.
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, @p1, 1)", flowId, flow);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (@p0, @p1, 1, N'立项', 1), (@p2, @p1, 2, N'施工', 2)", flowId * 10 + 1, flowId, flowId * 10 + 2);
            Execute("INSERT INTO 工单流程状态表 (工单编号, 流程名称, 是否结束) VALUES (@p0, @p1, 0)", caseNo, flow);
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称) VALUES (@p0, @p1, N'施工')", flowId, caseNo);
            // A history row in which 立项 was passed forward by a named operator.
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 流程名称, 节点名称, 移交方向, 操作人名称, 操作时间) VALUES (@p0, @p1, N'立项', 1, N'测试甲', '2034-12-01 08:00:00')", caseNo, flow);
            try
            {
                XElement steps = Get("ProjectManage/GetProjectProcessList?caseNo=" + caseNo);
                // 立项 is done, with the history row's operator as its undertaker; 施工 is in hand
                // with no undertaker, because its FLOWDOINGCASE row names none.
                Assert.That(All(steps, "ProjectProcessModel").Select(m => V(m, "NodeName") + "/" + V(m, "NodeState") + "/" + V(m, "Undertaker")), Is.EqualTo(new[] { "立项/已办/测试甲", "施工/在办/" }), steps.ToString());
                // An empty case number answers 2001.
                Assert.That(V(Get("ProjectManage/GetProjectProcessList?caseNo="), "statusCode"), Is.EqualTo("2001"));
            }
            finally
            {
                Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = @p0", flowId);
            }
        }

        [Test]
        public void TheProjectOverviewListsProjectsWithTheirStepAndConfiguration()
        {
            // A project kept as the event of a configured business, its case at a step.
            string name = ProjectFlowData.Unique("总览工程174"), caseNo = name + "-GD";
            // The configuration row is replaced rather than added again on reruns.
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'工程总览174'");
            Execute("INSERT INTO 工单事件配置表 (业务编码, 业务类型, 事件名称, 事件主表) VALUES ('GC174', N'工程174', N'工程总览174', N'工程管理项目表')");
            Execute("INSERT INTO 工程管理项目表 (工单编号, 项目类别, 项目名称, 计划资金, 立项申请时间, 处理站点, 事件名称, 事件编号, 事件状态) VALUES (@p0, N'管网改造', @p1, '80', '2034-12-01', N'站点_东区', N'工程总览174', @p1, N'处理中')", caseNo, name);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, N'工程总览174', N'工程流程174', 0)", name, caseNo);
            // ID0 is the table's highest value plus one, taken within the same statement, so no
            // fixed id is needed; on an empty table COALESCE makes it 1.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称, 承办人) SELECT COALESCE(MAX(ID0), 0) + 1, @p0, N'施工', N'施工员174' FROM FLOWDOINGCASE", caseNo);
            // {0} takes the project type, and the name filter keeps only this run's project.
            string ask = "ProjectManage/GetProjectOverviewWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&userId=&projectType={0}&projectInfo=" + Uri.EscapeDataString(name) + "&dateFrom=&dateTo=";
            XElement overview = Get(string.Format(ask, Uri.EscapeDataString("管网改造")));
            // Step and undertaker come from FLOWDOINGCASE, the flow name from the case state row,
            // and the business type from the event configuration.
            Assert.That(All(overview, "ProjectOverviewModel").Select(p => V(p, "ProjectName") + "/" + V(p, "ActiveName") + "/" + V(p, "UndertakeMan") + "/" + V(p, "FlowName") + "/" + V(p, "BusinessType")),
                Is.EqualTo(new[] { name + "/施工/施工员174/工程流程174/工程174" }), overview.ToString());
            // Refused: projects of another kind.
            Assert.That(All(Get(string.Format(ask, Uri.EscapeDataString("道路工程"))), "ProjectOverviewModel"), Is.Empty);
        }

        [Test]
        public void TheCasesWithoutPicturesAreListed()
        {
            string code = ProjectFlowData.Unique("RXP");
            // One row has a value, one is NULL and one is empty; both the NULL and the empty row
            // count as missing.
            Execute("INSERT INTO 热线上报事件表 (事件编号, 坐标位置) VALUES (@p0, N'1.jpg'), (@p1, NULL), (@p2, '')", code + "-1", code + "-2", code + "-3");
            // The answer is read as text, not parsed; the field passed as the image field is 坐标位置,
            // which holds a file name here.
            string missing = Site.Get(Svc + "CaseManage/QueryAllMissImgCases?tableName=" + Uri.EscapeDataString("热线上报事件表") + "&imgField=" + Uri.EscapeDataString("坐标位置") + "&retField=" + Uri.EscapeDataString("事件编号"));
            Assert.That(missing, Does.Contain(code + "-2").And.Contain(code + "-3").And.Not.Contain(code + "-1"));
            // A table name that is not a bare name is answered with EX1001.
            string refused = Site.Get(Svc + "CaseManage/QueryAllMissImgCases?tableName=" + Uri.EscapeDataString("热线上报事件表;drop") + "&imgField=x&retField=y");
            Assert.That(refused, Does.Contain("EX1001"));
        }

        [Test]
        public void TheReportPageIsServed()
        {
            string page = Site.Get("/LanreTra/AjaxReport.aspx");
            Assert.That(page, Does.Contain("<title>").And.Contain("AjaxReport"));
            Assert.That(page, Does.Contain("id=\"form1\""));
        }

        [Test]
        public void AWaterPlantsPatrolPointsShowWhetherTheirTasksWereFedBack()
        {
            // May 2020's tasks, on a plant of the test's own.
            string plant = ProjectFlowData.Unique("LT水厂");
            // Scalar with SCOPE_IDENTITY returns the plant's ID, which its points take as PID.
            int plantId = Convert.ToInt32(Scalar("INSERT INTO 舟山三巡场站台账表 (名称) VALUES (@p0); SELECT SCOPE_IDENTITY()", plant));
            string point = "INSERT INTO 舟山三巡点台账表 (PID, 名称, 种类, 巡检类型, 状态) VALUES (@p0, @p1, @p2, @p3, N'在用'); SELECT SCOPE_IDENTITY()";
            // There are two 班巡 points, A泵 and B池, and one 厂巡 point, C区; only A泵 and C区 get tasks.
            int pump = Convert.ToInt32(Scalar(point, plantId, "A泵", "泵房", "班巡"));
            Scalar(point, plantId, "B池", "水池", "班巡");
            int yard = Convert.ToInt32(Scalar(point, plantId, "C区", "厂区", "厂巡"));
            string task = "INSERT INTO 场站设备养护任务表 (任务编号, 设备ID, 是否反馈, 完成时间) VALUES (@p0, @p1, @p2, @p3)";
            // A fed-back pump task in the morning, a fed-back yard task in the evening, and an
            // earlier yard task that was not fed back.
            Execute(task, plant + "-1", pump, 1, "2020-05-10 10:00:00");
            Execute(task, plant + "-2", yard, 1, "2020-05-10 18:00:00");
            Execute(task, plant + "-3", yard, 0, "2020-05-10 09:00:00");
            // A cached shift result, for A泵 alone.
            Execute("INSERT INTO 班组巡查统计分析缓存表 (水厂, 巡检点名称, 巡检班次, 反馈状态, 开始时间, 结束时间) VALUES (@p0, N'A泵', N'白班', N'正常', '2020-05-10 07:00:00', '2020-05-10 16:00:00')", plant);
            // The fault report is stamped with the current time, with the plant's name as the
            // using department.
            Execute("INSERT INTO 资产报故表 (事件编号, 事件状态, 使用部门名称, 报故时间) VALUES (@p0, N'处理中', @p1, @p2)", plant + "-F", plant, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            string f = "factoryName=" + Uri.EscapeDataString(plant);

            XElement shift = Get("Feedback/GetFeedbackResultList?" + f + "&dateFrom=2020-05-10&dateTo=2020-05-10");
            // For the day, A泵 has a fed-back task and B池 none; C区 is a 厂巡 point and is not in this
            // list.
            Assert.That(All(shift, "FeedbackModel").Select(m => V(m, "Name") + "/" + V(m, "IsFeedback")), Is.EquivalentTo(new[] { "A泵/已检", "B池/未检" }), shift.ToString());
            Assert.That(V(Get("Feedback/GetFeedbackResultList?" + f + "&dateFrom=&dateTo="), "statusCode"), Is.EqualTo("2001"), "no days asked");
            // A plant name with no points answers 2001 as well.
            Assert.That(V(Get("Feedback/GetFeedbackDayResultList?factoryName=" + Uri.EscapeDataString(plant + "无")), "statusCode"), Is.EqualTo("2001"), "a plant with no points");

            XElement month = Get("Feedback/GetFeedbackMonthResultList?" + f + "&year=2020&month=5");
            XElement a = All(month, "FeedbackDayModel").Single(m => V(m, "Name") == "A泵");
            // Of A泵's month, only the day shift starting in the morning carries a state other than
            // 未检.
            Assert.That(All(a, "FBResult").Where(r => V(r, "State") != "未检").Select(r => V(r, "JobType") + "/" + V(r, "TimeFrom") + "/" + V(r, "State")), Is.EqualTo(new[] { "白班/2020-05-10 07:00:00/正常" }), month.ToString());
            XElement yardDay = Get("Feedback/GetFeedbackFactoryDayResultList?" + f + "&dateFrom=2020-05-10&dateTo=2020-05-10");
            // C区's day comes in two rounds: the morning task was not fed back, giving 未巡, and the
            // evening one was, giving 已检.
            Assert.That(All(yardDay, "FeedbackFactoryDayModel").Select(m => V(m, "Name") + "/" + V(m, "JobType") + "/" + V(m, "IsFeedback")), Is.EquivalentTo(new[] { "C区/早巡/未巡", "C区/晚巡/已检" }), yardDay.ToString());
            XElement cached = Get("Feedback/GetFeedbackMonthResultListNew?" + f + "&year=2020&month=5");
            // The cached month gives A泵 its cached shift and B池 no results.
            Assert.That(All(cached, "FeedbackDayModel").Select(m => V(m, "Name") + "/" + string.Join(",", All(m, "FBResult").Select(r => V(r, "JobType") + V(r, "State")))), Is.EquivalentTo(new[] { "A泵/白班正常", "B池/" }), cached.ToString());
            Assert.That(V(Get("Feedback/GetFeedbackMonthResultListNew?" + f + "&year=2020&month=6"), "statusCode"), Is.EqualTo("2001"), "no cache that month");
            // Asked with no days, each 班巡 point comes back with two results.
            Assert.That(All(Get("Feedback/GetFeedbackDayResultList?" + f), "FeedbackDayModel").Select(m => V(m, "Name") + All(m, "FBResult").Length), Is.EquivalentTo(new[] { "A泵2", "B池2" }));

            // The summary covers every plant, so this plant's row is picked out by name; its
            // expected strings rest on the points, tasks and fault report above.
            XElement total = All(Get("Feedback/GetThreePatrolTotalList"), "ThreePatrolTotal").Single(m => V(m, "factory") == plant);
            Assert.That(new[] { V(total, "bzxc"), V(total, "wtcz") }, Is.EqualTo(new[] { "0,0,2", "1,0" }), total.ToString());
        }

        [Test]
        public void APlantsMonthIsPutInTheCache()
        {
            string plant = ProjectFlowData.Unique("LT缓存水厂");
            int plantId = Convert.ToInt32(Scalar("INSERT INTO 舟山三巡场站台账表 (名称) VALUES (@p0); SELECT SCOPE_IDENTITY()", plant));
            int pump = Convert.ToInt32(Scalar("INSERT INTO 舟山三巡点台账表 (PID, 名称, 种类, 巡检类型, 状态) VALUES (@p0, N'E泵', N'泵房', N'班巡', N'在用'); SELECT SCOPE_IDENTITY()", plantId));
            // A fed-back task on one day of the month.
            Execute("INSERT INTO 场站设备养护任务表 (任务编号, 设备ID, 是否反馈, 完成时间) VALUES (@p0, @p1, 1, '2020-04-10 10:00:00')", plant + "-1", pump);
            // An earlier cache row of 异常 for another day, which the update must replace.
            Execute("INSERT INTO 班组巡查统计分析缓存表 (水厂, 巡检点名称, 巡检班次, 反馈状态, 开始时间, 结束时间) VALUES (@p0, N'E泵', N'白班', N'异常', '2020-04-03 07:00:00', '2020-04-03 16:00:00')", plant);
            try
            {
                string f = "factoryName=" + Uri.EscapeDataString(plant) + "&year=2020&month=4";
                // Rebuilds the plant's cache for that month.
                Assert.That(V(Get("Feedback/UpdateFeedbackMonthCacheData?" + f), "statusCode"), Is.EqualTo("0000"));
                XElement cached = All(Get("Feedback/GetFeedbackMonthResultListNew?" + f), "FeedbackDayModel").Single();
                // 30 days × 2 shifts = 60 results.
                Assert.That(All(cached, "FBResult").Length, Is.EqualTo(60), "both shifts of each of April's days: " + cached);
                // Only the shift of the fed-back task is other than 未检, and the 异常 row is gone.
                Assert.That(All(cached, "FBResult").Where(r => V(r, "State") != "未检").Select(r => V(r, "JobType") + V(r, "State")), Is.EqualTo(new[] { "白班正常" }), "the month's former rows replaced");
                // Refused: a plant with no points.
                Assert.That(V(Get("Feedback/UpdateFeedbackMonthCacheData?factoryName=" + Uri.EscapeDataString(plant + "无") + "&year=2020&month=4"), "statusCode"), Is.EqualTo("2001"));
            }
            finally
            {
                // Plant, points and tasks are removed even when an assertion fails.
                RemovePlant(plantId);
            }
        }

        [Test]
        public void AWorkersStationTasksAreListedForTheMobile()
        {
            const int user = 17411;
            // Deleting before inserting keeps a rerun from meeting its own earlier user.
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0; INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'巡检员174')", user);
            string plant = ProjectFlowData.Unique("LT移动水厂");
            int plantId = Convert.ToInt32(Scalar("INSERT INTO 舟山三巡场站台账表 (名称) VALUES (@p0); SELECT SCOPE_IDENTITY()", plant));
            // The point's 编码 comes back as Code.
            int pump = Convert.ToInt32(Scalar("INSERT INTO 舟山三巡点台账表 (PID, 名称, 种类, 编码) VALUES (@p0, N'D泵', N'泵房', 'LT-D'); SELECT SCOPE_IDENTITY()", plantId));
            string task = "INSERT INTO 场站设备养护任务表 (任务编号, 设备ID, 任务养护人, 是否反馈, 完成时间) VALUES (@p0, @p1, @p2, @p3, @p4)";
            // Three tasks: one of the worker's that was not fed back, one that was fed back, and
            // one of another person.
            Execute(task, plant + "-1", pump, "巡检员174", 0, null);
            Execute(task, plant + "-2", pump, "巡检员174", 1, "2020-06-10 10:00:00");
            Execute(task, plant + "-3", pump, "他人174", 0, null);
            try
            {
                // isFeedback=0 asks for tasks not fed back; bizName comes last so that a name can
                // be appended.
                string list = "Feedback/GetFeedbackResultListForMobile?pageSize=0&pageIndex=0&sortFields=&direction=&userId=" + user + "&isFeedback=0&dateFrom=&dateTo=&bizName=";
                XElement mine = Get(list);
                // The worker may hold other tasks, so only this plant's tasks are checked, and
                // just the first one qualifies.
                Assert.That(All(mine, "FeedbackMobileModel").Where(m => V(m, "TaskCode").StartsWith(plant)).Select(m => V(m, "TaskCode") + "/" + V(m, "FactoryName") + "/" + V(m, "Name") + "/" + V(m, "Code") + "/" + V(m, "IsFeedback")),
                    Is.EqualTo(new[] { plant + "-1/" + plant + "/D泵/LT-D/未检" }), "the worker's tasks not fed back: " + mine);
                // Refused: a business whose ledgers no row of 设备关系配置表 names.
                Assert.That(V(Get(list + Uri.EscapeDataString(plant + "无")), "statusCode"), Is.EqualTo("00042"));
            }
            finally
            {
                RemovePlant(plantId);
            }
        }

        /// <summary>A plant of a test's own taken out again with its points and their tasks (the plants' summary reads every plant, the station tasks' other lists every task).</summary>
        private static void RemovePlant(int plantId)
        {
            // Tasks go first, found through the points' PID, then the points, then the plant;
            // deleting the points first would leave the tasks beyond reach by PID.
            Execute("DELETE FROM 场站设备养护任务表 WHERE 设备ID IN (SELECT ID FROM 舟山三巡点台账表 WHERE PID = @p0); DELETE FROM 舟山三巡点台账表 WHERE PID = @p0; DELETE FROM 舟山三巡场站台账表 WHERE ID = @p0", plantId);
        }

        [Test]
        public void TheOneKeyCloseFinishesTheCasesAtTheRepairFeedbackStep()
        {
            // A case at 维修反馈 in the hands of 刘强, the user 241 that CloseWork_ZS finishes as, begun through the engine on a flow of the test's own.
            const int flowId = 1740501, activity = 17405011, group = 1740502, user = 241;
            // Removes rows that a failed earlier run left under these ids, with purview and nodes
            // cleared before the flow.
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0; DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p1; DELETE FROM FLOWNODE WHERE 流程ID = @p1; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p1", activity, flowId);
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0 OR 机构ID = @p1; DELETE FROM FLOW_USERS WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p1", user, group);
            WorkflowData.EnsureFlow();
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'刘强'); INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p1, N'W174维修组', 2); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, group);
            // 年份 is set to the current year; the case number itself is supplied later by the test.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'W174报故维修', @p0, 5, 1, 'W174', N'测试', 0, 1, @p1)", flowId, DateTime.Now.Year);
            // A single node, 维修反馈, at serial 1, which is where the engine must place a new case.
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                "VALUES (@p0, @p1, 1, N'维修反馈', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", activity, flowId);
            // The group, and through it user 241, may act on that step.
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", activity, group);
            // Refused first: a step at 维修反馈 that the engine holds no case of is not finished.
            Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 17405099; INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人) VALUES (17405099, 'W174-NONE', N'W174报故维修', N'维修反馈', N'刘强')");
            try
            {
                // The close takes no parameters. With only the row the engine holds no case for at
                // the step, it answers 1007.
                Assert.That(V(Get("CloseWork_ZS"), "statusCode"), Is.EqualTo("1007"));
            }
            finally
            {
                // Removed so that the real close below does not meet this row again.
                Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 17405099");
            }
            string caseNo = ProjectFlowData.Unique("W174C"), eventCode = caseNo + "-E";
            // Creates the case through the engine's SOAP call as user 241, with a custom case
            // number; the call's result must be that number.
            Assert.That(Soap.Result(Soap.Call("/MelveTec/WFServices/WorkFlowEngine.asmx", "http://MelveTec.WFServices.org/", "CreateNewCase", "<UserID>" + user + "</UserID><FlowID>" + flowId +
                "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>报故</CaseName>"), "http://MelveTec.WFServices.org/", "CreateNewCase"), Is.EqualTo(caseNo));
            // The engine put the case at 维修反馈 under user 241's name.
            Assert.That(Scalar("SELECT 活动名称 + '/' + 承办人 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("维修反馈/刘强"));
            // The state row ties the case to its fault event, and both start unfinished.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 是否结束) VALUES (@p0, @p1, N'W174报故维修', 0)", eventCode, caseNo);
            Execute("INSERT INTO 故障上报事件表 (事件编号, 事件状态) VALUES (@p0, N'处理中')", eventCode);
            XElement closed = Get("CloseWork_ZS");
            Assert.That(V(closed, "statusCode"), Is.EqualTo("0000"), closed.ToString());
            // The close ends the case in the engine, marks the state row as ended and sets the
            // fault event to 已处理.
            Assert.That(Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo("0"));
            Assert.That(Scalar("SELECT 是否结束 FROM 工单流程状态表 WHERE 工单编号 = @p0", caseNo).ToString(), Is.EqualTo("1"));
            Assert.That(Scalar("SELECT 事件状态 FROM 故障上报事件表 WHERE 事件编号 = @p0", eventCode), Is.EqualTo("已处理"));
        }
    }
}
