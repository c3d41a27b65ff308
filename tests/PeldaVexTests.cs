/*
 * Each test seeds rows straight into the database with WorkflowData's Execute and Scalar, calls
 * the peldavex service over HTTP through Site.Get or Site.Post, and then checks both the JSON
 * answer and the rows the call left behind. Keys are built from a fresh random number so that rows
 * from earlier runs, which these tests never delete, do not match. Answers carry data in a "getMe"
 * array, and their status sits either at the top level as "statusCode" or under "say". Most tests
 * end with a call that must be refused or come back empty.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 054_CityServerMaintenancePeldaVex at rest/services/maintenance/peldavex.svc: the ledger devices of a well-entry
    /// application, and a device's work ticket on a case.
    /// </summary>
    [TestFixture]
    public class PeldaVexTests
    {
        /// <summary>
        /// Every request URL is this prefix followed by the operation path and its query string.
        /// </summary>
        private const string Service = "/rest/services/maintenance/peldavex.svc/";

        [Test]
        public void AnApplicationsDevicesAreSetAndRemoved()
        {
            // A random suffix keeps this run's case number apart from the rows that earlier runs
            // left in 下井申请表.
            string caseNo = "XJ" + new Random().Next();
            Execute("insert into 下井申请表 (工单编号) values (@p0)", caseNo);
            int id = Convert.ToInt32(Scalar("select ID from 下井申请表 where 工单编号 = @p0", caseNo));
            // The application's numeric ID goes in the query and the device ids go in the body as
            // a JSON array; the later check shows they are stored in 台账编号 as one comma list.
            JObject set = JObject.Parse(Site.Post(Service + "AddAccountIDs?eventid=" + id, "[\"11\",\"12\",\"13\"]"));
            Assert.That((string)set["statusCode"], Is.EqualTo("0000"), set.ToString());
            // The device is removed by case number, not by ID. Trace: after storing 11, 12 and 13,
            // removing 12 must leave exactly "11,13", so order is kept and no spaces are added.
            Assert.That((string)JObject.Parse(Site.Get(Service + "DeleteAccountInfo?equipId=12&caseNo=" + caseNo))["statusCode"], Is.EqualTo("0000"));
            Assert.That(Scalar("select 台账编号 from 下井申请表 where ID = @p0", id), Is.EqualTo("11,13"));
            // Refused: an event id that is no number, a case with no devices.
            Assert.That((string)JObject.Parse(Site.Post(Service + "AddAccountIDs?eventid=x1", "[\"1\"]"))["statusCode"], Is.EqualTo("1004"));
            // No application has the case number "NONE", so 1004 is expected.
            Assert.That((string)JObject.Parse(Site.Get(Service + "DeleteAccountInfo?equipId=12&caseNo=NONE"))["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void ADevicesWorkTicketIsReadWithItsFeedback()
        {
            string caseNo = "ZYP" + new Random().Next();
            // The ticket and the task share device 77 and the case number, while FeedbackID (901)
            // exists only on the task row, so the answer has to join the two tables.
            Execute("insert into 下井作业票 (台账ID, 工单编号, 作业单位, 监护人, 水深, 作业开始时间) values (77, @p0, N'排水一队', N'王五', N'1.2', '2024-05-01 08:00:00')", caseNo);
            Execute("insert into 检查下井任务表 (计划ID, 反馈ID, 工单编号) values (77, 901, @p0)", caseNo);
            JObject ticket = JObject.Parse(Site.Get(Service + "GetAssignmentTicketList?equipId=77&caseNo=" + caseNo));
            JToken t = ticket["getMe"][0];
            // Each seeded ticket column must come back under its answer key: 作业单位 as AssignDept,
            // 监护人 as Guardian, 水深 as WaterDepth.
            Assert.That(new[] { (string)t["AssignDept"], (string)t["Guardian"], (string)t["WaterDepth"], (string)t["FeedbackID"] }, Is.EqualTo(new[] { "排水一队", "王五", "1.2", "901" }));
            // Same case number but device 78: no ticket matches, which shows that both equipId and
            // caseNo filter the lookup.
            JObject none = JObject.Parse(Site.Get(Service + "GetAssignmentTicketList?equipId=78&caseNo=" + caseNo));
            Assert.That((string)none["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void RoadRepairExpensesAreEnteredChangedFoundAndDeleted()
        {
            // The random payee is what later queries filter on, so they see only the two entries
            // made here.
            string payee = "施工队" + new Random().Next();
            // Template slots: {0} is type, {1} is name, {2} is desp. The amounts are the same for
            // both entries.
            string entry = "CaseManage/setExpense?inputer=admin&inputTime=&expenseType=1&type={0}&name={1}&payee=" + Uri.EscapeDataString(payee) + "&primaryAmount=100&adjustedAmount=90&adjustTime=2024-05-01&primaryTotal=100&payment=50&paymentTime=2024-05-02&total=50&desp={2}";
            Assert.That((string)JObject.Parse(Site.Get(Service + string.Format(entry, Uri.EscapeDataString("油料"), Uri.EscapeDataString("东路修复"), Uri.EscapeDataString("沥青"))))["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)JObject.Parse(Site.Get(Service + string.Format(entry, Uri.EscapeDataString("人工"), Uri.EscapeDataString("西路修复"), "")))["statusCode"], Is.EqualTo("0000"));
            // Only the first entry's desp holds 沥青 (the second's is empty), so a content search
            // finds exactly one entry.
            JObject found = JObject.Parse(Site.Get(Service + "CaseManage/queryExpense?type=1&payee=" + Uri.EscapeDataString(payee) + "&content=" + Uri.EscapeDataString("沥青") + "&pageNumber=1&pageSize=10"));
            Assert.That((int)found["totalRcdNum"], Is.EqualTo(1));
            int id = (int)found["getMe"][0]["id"];
            // Amounts come back as strings, so 90 is compared as "90".
            Assert.That((string)found["getMe"][0]["adjustedAmount"], Is.EqualTo("90"));

            // The change is keyed by the found id. It lowers the adjusted amount to 80 and records
            // updatePerson.
            Assert.That((string)JObject.Parse(Site.Get(Service + "CaseManage/updateExpense?updatePerson=auditor&updateTime=&expenseType=1&type=" + Uri.EscapeDataString("油料") + "&name=" + Uri.EscapeDataString("东路修复") + "&payee=" + Uri.EscapeDataString(payee) + "&primaryAmount=100&adjustedAmount=80&adjustTime=2024-05-03&primaryTotal=100&payment=80&paymentTime=2024-05-04&total=80&desp=&id=" + id))["statusCode"], Is.EqualTo("0000"));
            // The table columns behind the change: adjustedAmount is stored in 审计调整金额 and
            // updatePerson in 修改人.
            Assert.That(Scalar("select 审计调整金额 + '|' + 修改人 from 路面修复费用表 where ID = @p0", id), Is.EqualTo("80|auditor"));
            // With an empty type both entries count (totalRcdNum 2), but a page size of 1 returns
            // one entry per page.
            JObject paged = JObject.Parse(Site.Get(Service + "CaseManage/queryExpense?type=&payee=" + Uri.EscapeDataString(payee) + "&content=&pageNumber=2&pageSize=1"));
            Assert.That(new[] { (int)paged["totalRcdNum"], paged["getMe"].Count() }, Is.EqualTo(new[] { 2, 1 }));
            // Page 2 holds 东路修复, the entry made first, so 西路修复 fills page 1.
            Assert.That((string)paged["getMe"][0]["name"], Is.EqualTo("东路修复"));

            // idArr takes the ids to delete; here it is a single one.
            Assert.That((string)JObject.Parse(Site.Get(Service + "CaseManage/delExpense?idArr=" + id))["statusCode"], Is.EqualTo("0000"));
            // After deletion the dictionary listing for type 1 must no longer include the id.
            Assert.That(JObject.Parse(Site.Get(Service + "CaseManage/getExpenseDict?content=&type=1"))["getMe"].Any(e => (int)e["id"] == id), Is.False);
            // Refused: ids that are no numbers, a change of an entry that is not there.
            Assert.That((string)JObject.Parse(Site.Get(Service + "CaseManage/delExpense?idArr=x"))["statusCode"], Is.EqualTo("1004"));
            // The id was just deleted, so this change targets a missing entry and expects 1002,
            // unlike the 1004 for non-numeric ids.
            Assert.That((string)JObject.Parse(Site.Get(Service + "CaseManage/updateExpense?updatePerson=a&updateTime=&expenseType=1&type=&name=&payee=&primaryAmount=&adjustedAmount=&adjustTime=&primaryTotal=&payment=&paymentTime=&total=&desp=&id=" + id))["statusCode"], Is.EqualTo("1002"));
        }

        [Test]
        public void AnAreasPolygonIsFoundByName()
        {
            string area = "片区" + new Random().Next();
            // The polygon is stored as "x,y;x,y" text.
            Execute("insert into CIV_PATROL_AREA (Name, AreaPolygon, AreaType, IsExist) values (@p0, N'1,1;5,1;5,5;1,1', 1, 1)", area);
            JObject found = JObject.Parse(Site.Get(Service + "MaintenanceStatistics/GetAreaPoints?area=" + Uri.EscapeDataString(area)));
            // GetAreaPoints returns the stored polygon unchanged, as one string in getMe.
            Assert.That(found["getMe"].Select(p => (string)p), Is.EqualTo(new[] { "1,1;5,1;5,5;1,1" }));
            Assert.That((string)JObject.Parse(Site.Get(Service + "MaintenanceStatistics/GetAreaPoints?area=" + Uri.EscapeDataString("无此" + area)))["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void AFloodWarningIsIssuedListedAndReleased()
        {
            string level = "蓝色" + new Random().Next();
            // planID is left empty, and the warning is still issued.
            JObject started = JObject.Parse(Site.Get(Service + "StartFloodAlarm?alarmLevel=" + Uri.EscapeDataString(level) + "&planID="));
            Assert.That((string)started["say"]["statusCode"], Is.EqualTo("0000"), started.ToString());
            // Single fails if the random level shows up zero times or twice, so one start must add
            // exactly one warning.
            JToken issued = JObject.Parse(Site.Get(Service + "GetAlarmList"))["getMe"].Single(a => (string)a["AlarmLevel"] == level);
            Assert.That((string)issued["AlarmState"], Is.EqualTo("预警中"));
            // A second warning releases the first; then it is released itself.
            string next = "橙色" + new Random().Next();
            // This answer is not checked. Its effect shows in the final listing, where the first
            // warning has also been released.
            JObject.Parse(Site.Get(Service + "StartFloodAlarm?alarmLevel=" + Uri.EscapeDataString(next) + "&planID="));
            // endMissions=true is passed with no level, so this call ends the warning that is
            // current at that moment.
            Assert.That((string)JObject.Parse(Site.Get(Service + "EndFloodAlarm?endMissions=true"))["say"]["statusCode"], Is.EqualTo("0000"));
            JArray alarms = (JArray)JObject.Parse(Site.Get(Service + "GetAlarmList"))["getMe"];
            // Both levels must read 已解除, and the two-item expectation also requires exactly one
            // row per level.
            Assert.That(alarms.Where(a => (string)a["AlarmLevel"] == level || (string)a["AlarmLevel"] == next).Select(a => (string)a["AlarmState"]), Is.EqualTo(new[] { "已解除", "已解除" }));
        }

        [Test]
        public void PatrolPlansAreListedByLayerAndType()
        {
            string layer = "图层" + new Random().Next(), area = "片区" + new Random().Next();
            Execute("insert into CIV_PATROL_AREA (NAME, AREAPOLYGON, ISEXIST) values (@p0, '1,1;2,2;3,1', 1)", area);
            object areaId = Scalar("select ID from CIV_PATROL_AREA where NAME = @p0", area);
            // Two plans share the layer and type. Only the live one (IsExist 1, running 2024-05-01
            // to 2024-05-31) may be counted.
            Execute("insert into CIV_PATROL_PLAN (Name, AreaID, FilterNames, PatrolType, IsExist, StartTime, EndTime) values (N'雨水井巡检', @p0, @p1, N'日常巡检', 1, '2024-05-01', '2024-05-31')", areaId, layer);
            Execute("insert into CIV_PATROL_PLAN (Name, AreaID, FilterNames, PatrolType, IsExist) values (N'已删计划', @p0, @p1, N'日常巡检', 0)", areaId, layer);
            // Empty dateFrom and dateTo apply no period limit, since the live plan is still found.
            JObject plans = JObject.Parse(Site.Get(Service + "PatrolStatistics/GetPatrolPlanListInfo?pageSize=10&pageIndex=1&planType=" + Uri.EscapeDataString("日常巡检") + "&layerName=" + Uri.EscapeDataString(layer) + "&dateFrom=&dateTo="));
            Assert.That((int)plans["totalRcdNum"], Is.EqualTo(1), plans.ToString());
            Assert.That((string)plans["getMe"][0]["AreaName"], Is.EqualTo(area));
            // Another type, or a period the plan does not reach, lists none.
            Assert.That((int)JObject.Parse(Site.Get(Service + "PatrolStatistics/GetPatrolPlanListInfo?pageSize=10&pageIndex=1&planType=" + Uri.EscapeDataString("专项") + "&layerName=" + Uri.EscapeDataString(layer) + "&dateFrom=&dateTo="))["totalRcdNum"], Is.EqualTo(0));
            // June starts after the plan's EndTime of 2024-05-31, so the count is 0 even with no
            // type filter.
            Assert.That((int)JObject.Parse(Site.Get(Service + "PatrolStatistics/GetPatrolPlanListInfo?pageSize=10&pageIndex=1&planType=&layerName=" + Uri.EscapeDataString(layer) + "&dateFrom=2024-06-01&dateTo=2024-06-30"))["totalRcdNum"], Is.EqualTo(0));
        }

        [Test]
        public void ADictionaryNodesItemsAreListedAndANamelessNodeRefused()
        {
            string node = "选项" + new Random().Next();
            // The parent node has PARENTID -1. The child row takes the parent's NODEID through the
            // SELECT, which ties it to this run's node.
            Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, '', -1)", node);
            Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) SELECT N'雨水', N'1', NODEID FROM SYSDATADICTIONARY WHERE NODENAME = @p0", node);
            // The listing returns the named node's child rows, not the node itself.
            JObject items = JObject.Parse(Site.Get(Service + "dictionary/GetSelectItemList?nodeName=" + Uri.EscapeDataString(node)));
            Assert.That((string)items["getMe"][0]["NODENAME"], Is.EqualTo("雨水"), items.ToString());
            // An empty nodeName is refused with 1001.
            Assert.That((string)JObject.Parse(Site.Get(Service + "dictionary/GetSelectItemList?nodeName="))["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void AWellEntryTasksFeedbackIsFoundAndItsRecordsTiedToItsCase()
        {
            string task = "RW" + new Random().Next(), caseNo = "XJ" + new Random().Next();
            // The task row links the task number to feedback 55 and a case number.
            Execute("insert into 检查下井任务表 (任务编号, 反馈ID, 工单编号) values (@p0, 55, @p1)", task, caseNo);
            JObject feedback = JObject.Parse(Site.Get(Service + "GetGasFeedBackIDInfo?taskNO=" + task));
            // The feedback id comes back as a string in getMe.
            Assert.That((string)feedback["getMe"][0], Is.EqualTo("55"), feedback.ToString());
            Assert.That((string)JObject.Parse(Site.Get(Service + "GetGasFeedBackIDInfo?taskNO=" + task + "N"))["say"]["statusCode"], Is.EqualTo("1004"));
            // The task number stored in 作业单位 only marks this ticket so its ID can be read back.
            Execute("insert into 下井作业票 (台账ID, 作业单位) values (-1, @p0)", task);
            object ticket = Scalar("select ID from 下井作业票 where 作业单位 = @p0", task);
            // The URL ends at feedbackIds= so each call can append either the ticket ID or a bad
            // value.
            string tie = "AssociateCaseToFBRecord?taskTable=" + Uri.EscapeDataString("检查下井任务表") + "&taskCode=" + task + "&feedbackTable=" + Uri.EscapeDataString("下井作业票") + "&feedbackIds=";
            Assert.That((string)JObject.Parse(Site.Get(Service + tie + ticket))["statusCode"], Is.EqualTo("0000"));
            // Tying the records copies the task's 工单编号 onto the feedback row.
            Assert.That(Scalar("select 工单编号 from 下井作业票 where ID = @p0", ticket), Is.EqualTo(caseNo));
            // Refused: feedback ids that are no numbers, a table name that is no plain name.
            Assert.That((string)JObject.Parse(Site.Get(Service + tie + "x"))["statusCode"], Is.EqualTo("1004"));
            // An escaped " t" is inserted just before &taskCode, which turns the task table into
            // "检查下井任务表 t", not a plain name, so 1004 is expected.
            Assert.That((string)JObject.Parse(Site.Get(Service + tie.Replace("&taskCode", Uri.EscapeDataString(" t") + "&taskCode") + ticket))["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void ADevicesDefectRecordsAreReadByTypeAndNumber()
        {
            string well = "JC" + new Random().Next();
            Execute("insert into 检查井缺陷基本信息 (检查井编号, 坐标位置) values (@p0, '120.1,30.2')", well);
            // The answer gives the stored coordinate as pos and the row's columns under
            // data.equipmentInfo.
            JObject found = JObject.Parse(Site.Get(Service + "EquipmentOpr/GetEquipmentInfo?deviceType=" + Uri.EscapeDataString("检查井") + "&deviceNo=" + well));
            Assert.That((string)found["getMe"][0]["pos"], Is.EqualTo("120.1,30.2"), found.ToString());
            Assert.That((string)found["getMe"][0]["data"]["equipmentInfo"]["检查井编号"], Is.EqualTo(well));
            // Another number has no record.
            Assert.That(JObject.Parse(Site.Get(Service + "EquipmentOpr/GetEquipmentInfo?deviceType=" + Uri.EscapeDataString("检查井") + "&deviceNo=" + well + "N"))["getMe"].Count(), Is.EqualTo(0));
        }

        [Test]
        public void ADeviceNumberAskedWithItsTypeIsReadFromThatTypeOnly()
        {
            string no = "JY" + new Random().Next();
            Execute("insert into 检查井缺陷基本信息 (检查井编号, 坐标位置) values (@p0, '120.1,30.2')", no);
            // The same number is put in two defect tables, each with its own coordinate.
            Execute("insert into 雨水口缺陷基本信息 (雨水口编号, 坐标位置) values (@p0, '120.3,30.4')", no);
            JObject found = JObject.Parse(Site.Get(Service + "EquipmentOpr/GetEquipmentInfo?deviceType=" + Uri.EscapeDataString("检查井") + "&deviceNo=" + no));
            // Only the 检查井 coordinate may come back, which shows that deviceType chooses the table
            // searched.
            Assert.That(found["getMe"].Select(d => (string)d["pos"]), Is.EqualTo(new[] { "120.1,30.2" }), found.ToString());
        }

        [Test]
        public void EachWellsLatestWaterLevelIsMapped()
        {
            string well = "SW" + new Random().Next();
            // Two readings of one well on consecutive days: 0.4 first, then 0.9.
            Execute("insert into 井水位定期检查记录表 (GIS编号, GIS坐标, 水位, 监测日期) values (@p0, '120.5,30.5', N'0.4', '2024-05-01')", well);
            Execute("insert into 井水位定期检查记录表 (GIS编号, GIS坐标, 水位, 监测日期) values (@p0, '120.5,30.5', N'0.9', '2024-05-02')", well);
            // This operation answers with a bare array of features (attributes plus geometry), not
            // the getMe wrapper.
            JArray wells = JArray.Parse(Site.Get(Service + "GetInspectionWellInfo"));
            var mine = wells.Where(w => (string)w["attributes"]["GIS编号"] == well).ToList();
            Assert.That(mine.Count, Is.EqualTo(1), wells.ToString());
            // One feature per well, with the reading from the later date (0.9). x is the part of
            // GIS坐标 before the comma.
            Assert.That(new[] { (string)mine[0]["attributes"]["水位"], (string)mine[0]["geometry"]["x"] }, Is.EqualTo(new[] { "0.9", "120.5" }));
        }

        [Test]
        public void AConstructionSitesEventIsReadWithItsOrder()
        {
            // The order number is derived from the event number, and the link between them exists
            // only in 工单流程状态表.
            string evt = "GDSJ" + new Random().Next(), order = evt + "G";
            Execute("insert into 工单流程状态表 (事件编号, 工单编号) values (@p0, @p1)", evt, order);
            Execute("insert into 建设工地工单表 (工单编号, 工地名称, 施工单位, 施工单位联系人) values (@p0, N'地铁三号线', N'市政一公司', N'孙七')", order);
            Execute("insert into 建设工地事件表 (事件编号, 工单编号, 工地类别, 工地地点) values (@p0, @p1, N'地铁工地', N'东路')", evt, order);
            // Caseno takes the event number. GdName and Fixer come from the order table and GdType
            // from the event's 工地类别.
            JToken site = JObject.Parse(Site.Get(Service + "GetJsgdInfoByCaseno?Caseno=" + evt))["getMe"][0];
            Assert.That(new[] { (string)site["GdName"], (string)site["GdType"], (string)site["Fixer"] }, Is.EqualTo(new[] { "地铁三号线", "地铁工地", "孙七" }));
            // An unknown event number answers EX0001.
            Assert.That((string)JObject.Parse(Site.Get(Service + "GetJsgdInfoByCaseno?Caseno=" + evt + "N"))["say"]["statusCode"], Is.EqualTo("EX0001"));
        }

        [Test]
        public void AWarningLevelsPlansAreFoundAndItsWarningsCountedByMonth()
        {
            string level = "红色" + new Random().Next(), cycle = "每日" + new Random().Next();
            Execute("insert into CIV_PATROL_CYCLE (Name, CycleLen, Unit) values (@p0, 1, N'天')", cycle);
            // The plan is tied to the level through fangxunLevel and to the cycle through CycleID.
            // The answer's PlanCycle is the cycle's name.
            Execute("insert into CIV_PATROL_PLAN (Name, CycleID, FilterNames, UserNames, fangxunLevel, IsExist, UseFlag) select N'泵站值守', ID, N'泵站', N'王五', @p0, 1, 1 from CIV_PATROL_CYCLE where Name = @p1", level, cycle);
            JObject plans = JObject.Parse(Site.Get(Service + "GetFloodAlarmMissions?alarmLevel=" + Uri.EscapeDataString(level)));
            Assert.That(new[] { (string)plans["getMe"][0]["PlanName"], (string)plans["getMe"][0]["PlanCycle"] }, Is.EqualTo(new[] { "泵站值守", cycle }), plans.ToString());
            Assert.That((string)JObject.Parse(Site.Get(Service + "GetFloodAlarmMissions?alarmLevel=" + Uri.EscapeDataString(level + "N")))["say"]["statusCode"], Is.EqualTo("EX0001"));

            // Four warnings in 2091: two in June, one in July, one in November.
            Execute("insert into 气象预警表 (发布时间, 预警等级) values ('2091-06-03 08:00:00', @p0), ('2091-06-20 08:00:00', @p0), ('2091-07-01 08:00:00', @p0), ('2091-11-01 08:00:00', @p0)", level);
            JToken counted = JObject.Parse(Site.Get(Service + "GetAlertStatisticsByYear?year=2091&monthFrom=&monthTo="))["getMe"].Single(a => (string)a["alertLevel"] == level);
            // With empty month bounds the expected list is exactly June with 2 and July with 1. No
            // month appears with a zero count, and the November warning is not in the list.
            Assert.That(counted["statisticsList"].Select(m => (int)m["month"] + ":" + (int)m["count"]), Is.EqualTo(new[] { "6:2", "7:1" }));
            // Refused: a month that is no number.
            Assert.That((string)JObject.Parse(Site.Get(Service + "GetAlertStatisticsByYear?year=2091&monthFrom=x&monthTo="))["say"]["statusCode"], Is.EqualTo("2001"));
        }
    }
}
