/*
 * Drives the renmevex REST service end to end over HTTP. Each test writes its own rows with
 * WorkflowData, calls an operation through Site, parses the JSON or XML reply, and checks both the
 * reply and any rows the call changed. Keys built from Guid or Random fragments keep separate runs
 * apart, and dictionary nodes, tables and settings a test creates are removed in its finally
 * block. Call serves the JSON operations that must answer 200; tests that expect an error status
 * or XML use Site directly. OrgSyncSettings and DepartmentOf are shared by the organisation sync
 * tests.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using CityInterface.Stubs;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 041_CityServerRenmeVex at rest/services/renmevex.svc: a work order's valve operation records, the valve
    /// records' push check, a hydrant's maintenance records, the hydrant flushing statistics of a
    /// first-level area, on rows each test puts in the database stand-in itself (own keys).
    /// </summary>
    [TestFixture]
    public class RenmeVexTests
    {
        /// <summary>
        /// The operations are appended after the trailing slash.
        /// </summary>
        private const string Service = "/rest/services/renmevex.svc/";

        /// <summary>
        /// POST sends an empty body and GET a null one. Any status other than 200 fails the test
        /// and shows the body as the message, so refusals that still arrive with 200 are read from
        /// their statusCode fields.
        /// </summary>
        private static JToken Call(string method, string operation)
        {
            using (var response = Site.Send(method, Service + operation, method == "POST" ? "" : null))
            {
                string body = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), body);
                return JToken.Parse(body);
            }
        }

        /// <summary>
        /// Escapes a value for the query string, so commas, slashes, Chinese text and JSON arrays
        /// reach the service intact.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [Test]
        public void ValveOperationRecordsAreListedByWorkOrderAndDeleted()
        {
            // A fresh case number per run limits the listing to this test's single row.
            string caseNo = "RV041-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            WorkflowData.Execute("INSERT INTO 闸门操作内容表 (工单编号, 闸门编号, 口径, 操作类别, 闸门状态, GUID, 设备选择, 所属分区) VALUES (@p0, 'ZM-1', 'DN300', '关闭', '关', 'g-041', '120.5,36.1', '东区')", caseNo);
            JToken list = Call("GET", "GetValveStateChangeRecord?caseNo=" + Q(caseNo));
            Assert.That((string)list["say"]["statusCode"], Is.EqualTo("0000"));
            // Single fails the test unless the work order has exactly one record.
            JToken record = list["getMe"].Single();
            Assert.That((string)record["valveNo"], Is.EqualTo("ZM-1"));
            Assert.That((string)record["belongArea"], Is.EqualTo("东区"));

            // The id from the listing is the key the delete takes, sent as a POST.
            JToken deleted = Call("POST", "DeleteValveStateChangeRecord?recordId=" + (int)record["id"]);
            Assert.That((string)deleted["statusCode"], Is.EqualTo("0000"));
            Assert.That(Call("GET", "GetValveStateChangeRecord?caseNo=" + Q(caseNo))["getMe"], Is.Empty);

            // An empty case number and a non-numeric record id are both expected to answer 1001 in
            // their statusCode.
            Assert.That((string)Call("GET", "GetValveStateChangeRecord?caseNo=")["say"]["statusCode"], Is.EqualTo("1001"));
            Assert.That((string)Call("POST", "DeleteValveStateChangeRecord?recordId=abc")["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void ValveRecordsPushCheckTellsWhichValvesHaveARecordInTheirPeriod()
        {
            string gis = "RV041-V" + Guid.NewGuid().ToString("N").Substring(0, 6);
            WorkflowData.Execute("INSERT INTO 设备养护阀门记录表 (GIS编号, 到场时间) VALUES (@p0, '2026-03-05 10:00:00')", gis);
            // The three parameters are parallel comma lists, pairing the same valve with two
            // periods. Its one record falls only in the first period, so isPush comes back 1 and
            // then 0.
            JToken result = Call("GET", "JN_TabPushTest?gisNode=" + Q(gis + "," + gis) + "&dateFrom=" + Q("2026-03-01,2026-04-01") + "&dateTo=" + Q("2026-03-31,2026-04-30"));
            Assert.That((string)result["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(result["getMe"].Select(item => (int)item["isPush"]), Is.EqualTo(new[] { 1, 0 }));

            // Two valves but only one period make the lists differ in length, and the service
            // answers EX1001.
            JToken refused = Call("GET", "JN_TabPushTest?gisNode=" + Q(gis + "," + gis) + "&dateFrom=2026-03-01&dateTo=2026-03-31");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("EX1001"));
        }

        [Test]
        public void MaintenanceRecordsOfAHydrantComeByItsGuid()
        {
            string guid = Guid.NewGuid().ToString("N");
            // The ledger row's GUID is what the service is asked for, and the maintenance record
            // stores that same GUID in its GIS编号 column.
            WorkflowData.Execute("INSERT INTO 消防栓台账表 (GIS编号, GUID) VALUES ('RV041-H', @p0)", guid);
            object account = WorkflowData.Scalar("SELECT ID FROM 消防栓台账表 WHERE GUID = @p0", guid);
            WorkflowData.Execute("INSERT INTO 设备养护消防栓记录表 (GIS编号, 放水量, 反馈人, 到场时间) VALUES (@p0, '12', '张工', '2026-03-05 10:00:00')", guid);
            object record = WorkflowData.Scalar("SELECT ID FROM 设备养护消防栓记录表 WHERE GIS编号 = @p0", guid);
            // The task row joins the ledger row as its plan (计划ID) and the record as its feedback
            // (反馈ID), which supplies the task number checked below.
            WorkflowData.Execute("INSERT INTO 消防栓任务表 (任务编号, 计划ID, 反馈ID) VALUES (@p0, @p1, @p2)", "T-" + guid, account, record);

            JToken hydrant = Call("GET", "Maintenance/GetHydrantsMaintenanceInfo?GUID=" + guid);
            Assert.That((string)hydrant["say"]["statusCode"], Is.EqualTo("0000"));
            JToken item = hydrant["getMe"].Single();
            Assert.That((string)item["放水量"], Is.EqualTo("12"));
            // The record's 反馈人 comes back under the name 片区管网管理员.
            Assert.That((string)item["片区管网管理员"], Is.EqualTo("张工"));
            Assert.That((string)item["任务编号"], Is.EqualTo("T-" + guid));

            // An unknown GUID answers an empty list, not an error status.
            Assert.That(Call("GET", "Maintenance/GetHydrantsMaintenanceInfo?GUID=" + Guid.NewGuid().ToString("N"))["getMe"], Is.Empty);

            // The statistics operation answers XML. Every filter but eventInfo is empty, and the
            // GUID given there matches the one seeded record, so totalRcdNum is 1 and the row's
            // text holds the reporter.
            XDocument list = XDocument.Parse(Site.Get(Service + "Statistics/GetHydrantRecord?pageSize=10&pageIndex=1&sortFields=&direction=&dateFrom=&dateTo=&department=&person=&eventInfo=" + guid + "&nature=&situation="));
            Assert.That(list.Descendants().First(e => e.Name.LocalName == "totalRcdNum").Value, Is.EqualTo("1"));
            StringAssert.Contains("张工", list.Descendants().First(e => e.Name.LocalName == "string").Value);
        }

        [Test]
        public void HydrantFlushingStatisticsCountTheTasksOfAFirstLevelAreasSubareas()
        {
            string area = "RV041区" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // A first-level area of type 0, with a subarea of type 1 below it, both for the
            // business 消防栓放水.
            WorkflowData.Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, 业务名称, IsExist) VALUES (@p0, 0, '消防栓放水', 1)", area);
            object parent = WorkflowData.Scalar("SELECT ID FROM 设备养护区域表 WHERE 区域名称 = @p0", area);
            WorkflowData.Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, 业务名称, 上级区域ID, IsExist) VALUES (@p0, 1, '消防栓放水', @p1, 1)", area + "-1", parent);
            // The hydrant belongs to the subarea by name. Its two tasks in the queried month, one
            // finished and one not, give planCount 2 and finishCount 1.
            WorkflowData.Execute("INSERT INTO 消防栓台账表 (GIS编号, 区域名称) VALUES (@p0, @p1)", area, area + "-1");
            object account = WorkflowData.Scalar("SELECT ID FROM 消防栓台账表 WHERE GIS编号 = @p0", area);
            WorkflowData.Execute("INSERT INTO 消防栓任务表 (计划ID, 开始时间, 结束时间, 是否完成) VALUES (@p0, '2026-03-01', '2026-03-10', 1)", account);
            WorkflowData.Execute("INSERT INTO 消防栓任务表 (计划ID, 开始时间, 结束时间, 是否完成) VALUES (@p0, '2026-03-01', '2026-03-10', 0)", account);

            // Asking by the first-level name counts the tasks of hydrants in its subareas.
            XDocument reply = XDocument.Parse(Site.Get(Service + "FirePlug/GetFirePlugTaskStatistic?dateFrom=2026-03-01&dateTo=2026-03-31&oneLevelAreaName=" + Q(area)));
            // Returns the text of the first element with the given local name, ignoring XML
            // namespaces.
            Func<string, string> value = name => reply.Descendants().First(e => e.Name.LocalName == name).Value;
            Assert.That(value("statusCode"), Is.EqualTo("0000"));
            Assert.That(value("oneLevelAreaName"), Is.EqualTo(area));
            Assert.That(value("planCount"), Is.EqualTo("2"));
            Assert.That(value("finishCount"), Is.EqualTo("1"));
        }
        [Test]
        public void RegionAnalysisFindsTheRepairEventsInsideTheRing()
        {
            string inside = "RV041-E" + Guid.NewGuid().ToString("N").Substring(0, 8), outside = inside + "X";
            // Two events in different event tables. The first lies inside the ring and has a row
            // in 工单流程状态表; the second lies 5.5 units east of the ring's edge at 987660 and has
            // none.
            WorkflowData.Execute("INSERT INTO 管道维修事件表 (事件编号, 事件名称, 坐标位置, 是否删除) VALUES (@p0, '管道维修', '987655.5,123457.5', 0)", inside);
            WorkflowData.Execute("INSERT INTO 暗漏维修事件表 (事件编号, 事件名称, 坐标位置) VALUES (@p0, '暗漏维修', '987665.5,123457.5')", outside);
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 开始时间) VALUES (@p0, '2026-03-01 08:00:00')", inside);

            // The ring is a JSON array of x,y corners. Other events may fall inside it too, so
            // only this test's prefix is picked from the reply.
            JToken found = Call("GET", "GetRegionAnalysisCase?rings=" + Q("[[987654,123456],[987660,123456],[987660,123460],[987654,123460]]"));
            Assert.That((string)found["say"]["statusCode"], Is.EqualTo("0000"));
            JToken item = found["getMe"].Single(e => ((string)e["caseNo"]).StartsWith("RV041-E"));
            Assert.That((string)item["caseNo"], Is.EqualTo(inside));
            Assert.That((string)item["caseName"], Is.EqualTo("管道维修"));
        }

        [Test]
        public void SurveyLedgerAttributesTakeTheCaseNumberAndFlowOfTheirProcess()
        {
            // A random process ID keeps this test's rows apart from other runs.
            int process = new Random().Next(100000000, 200000000);
            WorkflowData.Execute("INSERT INTO node_wF_ProcessInfo (ProcessID, CaseNo, FlowName) VALUES (@p0, @p1, '普查问题上报')", process, "PC" + process);
            WorkflowData.Execute("INSERT INTO node_wF_AOAttr (ProcessID) VALUES (@p0)", process);
            // With isUpdateAll the service is expected to fill CaseNo and FlowName of the
            // attribute row from its process, and to answer an empty string on success.
            Assert.That((string)Call("GET", "UpdatePCAccountInfo?isUpdateAll=true"), Is.EqualTo(""));
            Assert.That(WorkflowData.Scalar("SELECT CaseNo FROM node_wF_AOAttr WHERE ProcessID = @p0", process), Is.EqualTo("PC" + process));
            Assert.That(WorkflowData.Scalar("SELECT FlowName FROM node_wF_AOAttr WHERE ProcessID = @p0", process), Is.EqualTo("普查问题上报"));
        }
        [Test]
        public void FeedbackOfAWorkOrderIsItsFeedbackStepsHandling()
        {
            int activity = new Random().Next(410000000, 419999999);
            string caseNo = "RV041-F" + activity;
            // The activity is a node named 反馈 of flow 4101. The case's global row points at that
            // activity, with handler 9501 and both start and end times set.
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点名称) VALUES (@p0, 4101, '反馈')", activity);
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 活动ID, 承办人ID, 承办时间, 办结时间) VALUES (@p0, @p1, @p0, 9501, '2026-03-01 08:00:00', '2026-03-02 09:00:00')", activity, caseNo);
            JToken feedback = Call("GET", "GetFeedbackInfo?CaseNo=" + Q(caseNo));
            Assert.That((string)feedback["say"]["statusCode"], Is.EqualTo("0000"));
            // The feedback's userID is the handler of the 反馈 step.
            Assert.That((string)feedback["getMe"].Single()["userID"], Is.EqualTo("9501"));

            // A case number with no such step answers 1002.
            Assert.That((string)Call("GET", "GetFeedbackInfo?CaseNo=" + Q(caseNo + "N"))["say"]["statusCode"], Is.EqualTo("1002"));
        }
        [Test]
        public void SignedInUserComesWithDepartmentAndRolesByToken()
        {
            // The same random number serves as user ID and department ID, which the role row below
            // relies on.
            int id = new Random().Next(41000000, 41999999);
            string token = "rv041" + Guid.NewGuid().ToString("N");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型) VALUES (@p0, 'RV041部门', 'RV041', 1)", id);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, token, 状态, EMAIL, phone) VALUES (@p0, '任测试', @p1, @p2, '正常', 'rv@041', '123')", id, "rv" + id, token);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", id);
            // The reply is an array holding one user. The token finds him, and his department and
            // roles come through the role row.
            JToken user = Call("GET", "getUserInfo?token=" + token).Single();
            Assert.That((string)user["loginName"], Is.EqualTo("rv" + id));
            Assert.That((string)user["depart"]["name"], Is.EqualTo("RV041部门"));
            Assert.That(user["roles"].Select(r => (int)r["OID"]), Is.EqualTo(new[] { id }));

            // A token with an extra character matches no user, and the reply must not be 200.
            using (var response = Site.Send("GET", Service + "getUserInfo?token=" + token + "x"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }
        [Test]
        public void CustodyLogOfAWorkOrderTellsItsReportsAndTheFencesDay()
        {
            int id = new Random().Next(42000000, 42999999);
            string caseNo = "RV041-C" + id, name = "监护员" + id;
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, @p1, @p2, '正常')", id, name, "c" + id);
            // The user row links the report's 上报人 name to the user ID the fence is kept under. The
            // fence's day row then supplies the time and mileage.
            WorkflowData.Execute("INSERT INTO CIV_TRACE_FENCE (任务编号, 区域坐标, 用户ID, 是否执行, 是否删除) VALUES (@p0, '', @p1, 1, 0)", caseNo, id);
            object fence = WorkflowData.Scalar("SELECT ID FROM CIV_TRACE_FENCE WHERE 任务编号 = @p0", caseNo);
            // 7200 seconds in the area and 1500 in mileage come back as regionTime 120 (7200 / 60)
            // and regionMileage 1.5 (1500 / 1000).
            WorkflowData.Execute("INSERT INTO CIV_TRACE_FENCE_DAY (围栏ID, 到场时间, 离场时间, 区域内时长, 区域内里程, 记录日期) VALUES (@p0, '2026-03-05 08:00:00', '2026-03-05 10:00:00', 7200, 1500, '2026-03-05')", fence);
            WorkflowData.Execute("INSERT INTO 监护管理日志 (工单编号, 上报人, 上报时间, 市政施工进度) VALUES (@p0, @p1, '2026-03-05 09:00:00', '开挖50%')", caseNo, name);

            JToken log = Call("GET", "CaseManage/getCustodyLog?caseNo=" + Q(caseNo));
            Assert.That((string)log["say"]["statusCode"], Is.EqualTo("0000"));
            JToken item = log["getMe"].Single();
            Assert.That((string)item["userID"], Is.EqualTo(id.ToString()));
            Assert.That((string)item["schedule"], Is.EqualTo("开挖50%"));
            Assert.That((string)item["regionTime"], Is.EqualTo("120"));
            Assert.That((string)item["regionMileage"], Is.EqualTo("1.5"));

            // A case number with no log answers an empty list.
            Assert.That(Call("GET", "CaseManage/getCustodyLog?caseNo=" + Q(caseNo + "N"))["getMe"], Is.Empty);

            // A work order without a fence: its log is listed without the fence's day.
            WorkflowData.Execute("INSERT INTO 监护管理日志 (工单编号, 上报人, 上报时间, 市政施工进度) VALUES (@p0, @p1, '2026-03-06 09:00:00', '回填')", caseNo + "F", name);
            // The report's case has no fence, so regionTime is empty while the schedule is still
            // given.
            JToken unfenced = Call("GET", "CaseManage/getCustodyLog?caseNo=" + Q(caseNo + "F"))["getMe"].Single();
            Assert.That((string)unfenced["schedule"] + "|" + (string)unfenced["regionTime"], Is.EqualTo("回填|"));
        }
        [Test]
        public void EventStatisticsCountAnEventsReportsInThePeriod()
        {
            string eventName = "RV041事件" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The event configuration names 局部管网改造事件表 as the table the event's reports are counted
            // in.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (@p0, '局部管网改造事件表')", eventName);
            WorkflowData.Execute("INSERT INTO 局部管网改造事件表 (事件编号, 事件名称, 上报时间, 坐标位置) VALUES (@p0, @p1, '2026-03-05 09:00:00', '1000.5,2000.5')", eventName + "-1", eventName);
            // The two reports are two months apart. The one-month period counts one of them, and
            // empty bounds count both.
            WorkflowData.Execute("INSERT INTO 局部管网改造事件表 (事件编号, 事件名称, 上报时间, 坐标位置) VALUES (@p0, @p1, '2026-05-05 09:00:00', '1000.5,2000.5')", eventName + "-2", eventName);

            string period = "startTime=2026-03-01&endTime=2026-03-31&eventNames=" + Q(eventName) + "&area=";
            Assert.That((int)Call("GET", "EventStatics/GetEventCount?" + period)["getMe"].Single()["eventCount"], Is.EqualTo(1));
            Assert.That((int)Call("GET", "EventStatics/GetEventCount?startTime=&endTime=&eventNames=" + Q(eventName) + "&area=")["getMe"].Single()["eventCount"], Is.EqualTo(2));
        }
        [Test]
        public void ConstructionProjectsUnderCustodyComeWithTheirAreaAndState()
        {
            string caseNo = "RV041-P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The project's area is an empty ring set. The state row marks its work order ended,
            // which the list shows as 已完工.
            WorkflowData.Execute("INSERT INTO 工程监护工单表 (工单编号, 工程名称, 施工区域, 上报时间) VALUES (@p0, @p1, '{\"rings\":[]}', '2031-03-05 09:00:00')", caseNo, "工程" + caseNo);
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (工单编号, 是否结束) VALUES (@p0, 1)", caseNo);
            XDocument list = XDocument.Parse(Site.Get(Service + "PojManage/GetPojList?startTime=2031-03-01&endTime=2031-03-31"));
            // Picks this test's PojStatu element by its pojName, since other projects of the month
            // may be listed too.
            XElement project = list.Descendants().Single(e => e.Name.LocalName == "PojStatu" && e.Elements().Any(c => c.Name.LocalName == "pojName" && c.Value == "工程" + caseNo));
            Assert.That(project.Elements().Single(c => c.Name.LocalName == "status").Value, Is.EqualTo("已完工"));
            // For the following month the project is not listed.
            Assert.That(XDocument.Parse(Site.Get(Service + "PojManage/GetPojList?startTime=2031-04-01&endTime=2031-04-30")).Descendants().Any(e => e.Value == "工程" + caseNo), Is.False);
        }
        [Test]
        public void SurveyStatisticsCountEachAreasProblemsByStateAndLayer()
        {
            // Clears this test's dictionary range first, so rows left by an earlier run cannot
            // make a second copy of the config nodes.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410100 AND 410109");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410100, '普查统计配置', '', -1)");
            // The config names the layers counted and which of them are the valve and hydrant
            // layers. The test's own layer names keep other problems out of the counts.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410101, '统计设备图层', 'RV041阀门,RV041消防栓', 410100)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410102, '阀门图层', 'RV041阀门', 410100)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410103, '消防栓图层', 'RV041消防栓', 410100)");
            string road = "RV041路" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // A parent area with a road below it. The statistics are asked for by the parent's ID
            // and broken down per child area.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (Name, IsExist) VALUES (@p0, 1)", road + "片");
            object parent = WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_AREA WHERE Name = @p0", road + "片");
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (Name, ParentID, IsExist) VALUES (@p0, @p1, 1)", road, parent);
            string[] layers = { "RV041阀门", "RV041消防栓", "RV041阀门" }, states = { "已处理", "已处理", "未处理" };
            for (int i = 0; i < 3; i++)
            {
                // Three problems on the road: two handled (one valve, one hydrant) and one valve
                // unhandled. This gives planNum 3, finishNum 2, and 1 each in the finished valve,
                // finished hydrant and unfinished valve counts.
                WorkflowData.Execute("INSERT INTO 普查台账表 (GIS编号, 道路名称) VALUES (@p0, @p1)", road + i, road);
                WorkflowData.Execute("INSERT INTO 普查问题上报事件表 (GIS编号, GIS图层, 事件状态, 上报时间) VALUES (@p0, @p1, @p2, '2026-03-05 09:00:00')", road + i, layers[i], states[i]);
            }

            JToken stats = Call("GET", "GetPCStatisticsInfo?parentID=" + parent + "&areaType=&dateFrom=2026-03-01&dateTo=2026-03-31")["getMe"].Single();
            Assert.That((int)stats["planNum"], Is.EqualTo(3));
            Assert.That((int)stats["finishNum"], Is.EqualTo(2));
            Assert.That((int)stats["finishValveNum"], Is.EqualTo(1));
            Assert.That((int)stats["finishHydrantNum"], Is.EqualTo(1));
            Assert.That((int)stats["unfinishValveNum"], Is.EqualTo(1));
            Assert.That(stats["datas"].Single()["areaName"].ToString(), Is.EqualTo(road));

            // With the statistics config deleted, the same call must fail with a status other than
            // 200.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410100 AND 410109");
            using (var response = Site.Send("GET", Service + "GetPCStatisticsInfo?parentID=" + parent + "&areaType=&dateFrom=&dateTo="))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void AccountsListTheCheckedRowsOfTheConfiguredLedgerAndAnUnknownLedgerIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string table = "RV041台账" + key, name = "RV041台账名" + key;
            // A ledger table with a per-run name, dropped again in finally.
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 设施编号 nvarchar(50), GIS图层 nvarchar(50), 检查时间 datetime, 是否删除 int, 所属站点 nvarchar(100), 录入时间 datetime)");
            try
            {
                // The ledger model names the table, its search field 设施编号 and the two shown
                // fields. The field config gives each shown field its label and form.
                WorkflowData.Execute("INSERT INTO 工单台账模型配置表 (台账名称, 台账表名, 检索字段集, 前端显示字段集) VALUES (@p0, @p1, '设施编号', '设施编号,检查时间')", name, table);
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 形态) VALUES (@p0, '设施编号', '设施编号', '文本框'), (@p0, '检查时间', '检查时间', '日期')", table);
                // Two valve rows match FM and one hydrant does not. One valve has no check time,
                // and only the checked valve is expected back.
                WorkflowData.Execute("INSERT INTO " + table + " (设施编号, GIS图层, 检查时间) VALUES ('FM-1', '阀门', '2026-03-05 10:00:00'), ('FM-2', '阀门', NULL), ('XF-1', '消火栓', '2026-03-06 10:00:00')");
                // Filters by the layer type 阀门 and the search text FM, newest ID first.
                JToken list = Call("GET", "GetAccountPageList?type=" + Q("阀门") + "&accountName=" + Q(name) + "&info=FM&pageSize=10&pageIndex=1&sortFields=ID&direction=desc");
                Assert.That((string)list["say"]["statusCode"], Is.EqualTo("0000"), list.ToString());
                JToken row = list["getMe"].Single()["WebRow"];
                // WebRow holds the shown fields in their configured order, with the date formatted
                // to seconds.
                Assert.That(row.Select(c => (string)c["FieldValue"]), Is.EqualTo(new[] { "FM-1", "2026-03-05 10:00:00" }));
                // An unknown ledger name answers 4001.
                Assert.That((string)Call("GET", "GetAccountPageList?accountName=" + Q(name + "X") + "&pageSize=10&pageIndex=1")["say"]["statusCode"], Is.EqualTo("4001"));
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE " + table);
                WorkflowData.Execute("DELETE FROM 工单台账模型配置表 WHERE 台账名称 = @p0", name);
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
            }
        }

        [Test]
        public void FaultAccountTypesAreTheKindsItsSchemesViewGivesAndABrokenViewIsRefused()
        {
            string scheme = "RV041故障台账" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The view's expression is SQL that yields three rows of two kinds, so the reply lists
            // each kind once.
            WorkflowData.Execute("INSERT INTO 报表视图配置表 (方案名, 视图名, 表达式) VALUES (@p0, 'T', @p1)", scheme, "select N'阀门' as 设施类别 union all select N'消火栓' union all select N'阀门'");
            // A second scheme whose expression names a table that does not exist.
            WorkflowData.Execute("INSERT INTO 报表视图配置表 (方案名, 视图名, 表达式) VALUES (@p0, 'T', 'select 设施类别 from RV041无此表')", scheme + "坏");
            JToken types = Call("GET", "GetFaultAccountTypeList?schemeName=" + Q(scheme));
            Assert.That((string)types["say"]["statusCode"], Is.EqualTo("0000"));
            // The order of the kinds is not fixed, so both sides are sorted before comparing.
            Assert.That(types["getMe"].Select(t => (string)t).OrderBy(t => t), Is.EqualTo(new[] { "消火栓", "阀门" }.OrderBy(t => t)));
            // The broken view answers -0001.
            Assert.That((string)Call("GET", "GetFaultAccountTypeList?schemeName=" + Q(scheme + "坏"))["say"]["statusCode"], Is.EqualTo("-0001"));
        }

        [Test]
        public void PatrolWorkOrdersTakeTheirSurveyProblemAsRemarkAndOthersAreLeft()
        {
            string caseNo = "RV041-W" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Two work orders: one from 巡检系统 and one from 热线, each with a survey problem pointing
            // at it.
            WorkflowData.Execute("INSERT INTO 附属设施事件表 (工单编号, 信息来源, 备注) VALUES (@p0, '巡检系统', ''), (@p1, '热线', '')", caseNo, caseNo + "R");
            WorkflowData.Execute("INSERT INTO 普查问题上报事件表 (GIS编号, 附属设施工单编号) VALUES (@p0, @p0), (@p1, @p1)", caseNo, caseNo + "R");
            object problem = WorkflowData.Scalar("SELECT ID FROM 普查问题上报事件表 WHERE 附属设施工单编号 = @p0", caseNo);
            // WorkContextSync works over all rows, and an empty errMsg marks success.
            XDocument status = XDocument.Parse(Site.Get(Service + "WorkContextSync"));
            Assert.That(status.Root.Elements().Single(e => e.Name.LocalName == "errMsg").Value, Is.Empty);
            // The 巡检系统 order's 备注 becomes the ID of its survey problem, while the 热线 order keeps
            // its empty remark.
            Assert.That(WorkflowData.Scalar("SELECT 备注 FROM 附属设施事件表 WHERE 工单编号 = @p0", caseNo).ToString(), Is.EqualTo(problem.ToString()));
            Assert.That(WorkflowData.Scalar("SELECT 备注 FROM 附属设施事件表 WHERE 工单编号 = @p0", caseNo + "R").ToString(), Is.Empty);
        }

        [Test]
        public void UsersKnownToTheRepairSystemAreLinkedOnce()
        {
            string number = "rv041." + Guid.NewGuid().ToString("N").Substring(0, 6);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号, 状态) VALUES (N'RV041人', @p0, N'正常')", number);
            try
            {
                // The sync is called twice to show that the second call adds no duplicate link.
                Assert.That((string)Call("GET", "SyncUserForSonSystem")["statusCode"], Is.EqualTo("0000"));
                Assert.That((string)Call("GET", "SyncUserForSonSystem")["statusCode"], Is.EqualTo("0000"));
                // Exactly one link row must pair the user's number with itself in both gonghao and
                // wxgonghao.
                Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM 子系统用户关联关系表 WHERE gonghao = @p0 AND wxgonghao = @p0", number)), Is.EqualTo(1));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 工号 = @p0", number);
            }
        }

        /// <summary>The organisation platform's interface settings (组织机构同步接口配置): its address the HTTP stand-in on 127.0.0.1.</summary>
        private static void OrgSyncSettings()
        {
            // Clears the range first, so the insert never meets nodes left by an earlier run.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410110 AND 410113");
            // The clientId and key set here are what the organisation tests compare with what the
            // platform accepts.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410110, N'组织机构同步接口配置', '', -1), (410111, 'clientId', 'c041', 410110), " +
                "(410112, 'key', 'k041', 410110), (410113, 'url', 'http://127.0.0.1:8121', 410110)");
            // The organisation's root (机构ID 1), under which the top departments go.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) SELECT 1, N'全部', 1, '1', 0 WHERE NOT EXISTS (SELECT 1 FROM FLOW_GROUPS WHERE 机构ID = 1)");
        }

        private static string DepartmentOf(string account)
        {
            // Returns the name of the user's department, a group of type 1, through his role rows.
            // It is empty when he has none, since Convert.ToString turns null and DBNull into an
            // empty string.
            return Convert.ToString(WorkflowData.Scalar("SELECT g.名称 FROM FLOW_USERS u JOIN FLOW_USER_ROLE r ON u.用户ID = r.用户ID JOIN FLOW_GROUPS g ON r.机构ID = g.机构ID WHERE u.工号 = @p0 AND g.类型 = 1", account));
        }

        [Test]
        public void TheOrganisationPlatformsDepartmentsAndUsersAreTakenAndAWrongKeyIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string company = "RV041公司" + key, account = "rv041o" + key;
            // The platform answers a company with one child department, and one user in that child
            // (group d2).
            JArray departments = new JArray(new JObject { ["_id"] = "d1", ["name"] = company, ["remark"] = "",
                ["children"] = new JArray(new JObject { ["_id"] = "d2", ["name"] = company + "一部", ["remark"] = "" }) });
            JArray users = new JArray(new JObject { ["_id"] = "u1", ["account"] = account, ["name"] = "RV041职员", ["mobile"] = "13900000041", ["group"] = "d2" });
            // The settings go in first, because the service reads the client ID, key and URL from
            // the dictionary.
            OrgSyncSettings();
            try
            {
                // The gateway expects the key other, while the settings hold k041. The token
                // request is refused, the service answers the error text, and no user is placed.
                using (new SmsGateway("http://*:8121/").OrgSync("c041", "other", departments, users))
                    Assert.That((string)Call("GET", "SyncGroupsAndUserForDaData"), Is.EqualTo("获取组织架构失败！err:token无效"));
                Assert.That(DepartmentOf(account), Is.Empty);
                // With the keys matching, the sync answers an empty string and the user lands in
                // the child department.
                using (new SmsGateway("http://*:8121/").OrgSync("c041", "k041", departments, users))
                    Assert.That((string)Call("GET", "SyncGroupsAndUserForDaData"), Is.Empty);
                Assert.That(DepartmentOf(account), Is.EqualTo(company + "一部"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410110 AND 410113");
            }
        }

        [Test]
        public void TheUnitDatabasesDepartmentsAndUsersAreCopiedAndAUserAlreadyHereGetsHisDepartment()
        {
            // The unit database (the userDB connection: the stand-in's database UnitDB).
            Action<string, object[]> unit = (sql, values) =>
            {
                // Runs SQL on the unit database over its own connection, binding @p0, @p1 and so
                // on the same way WorkflowData does.
                using (var conn = new SqlConnection("Data Source=127.0.0.1,1433;Initial Catalog=UnitDB;User ID=sa;Password=city"))
                using (var cmd = new SqlCommand(sql, conn))
                {
                    for (int i = 0; i < values.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            };
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string company = "RV041单位" + key, account = "rv041u" + key;
            OrgSyncSettings();
            try
            {
                // The unit database's three tables are recreated on every run, so only this test's
                // rows can be copied from it.
                unit("DROP TABLE IF EXISTS FLOW_GROUPS; DROP TABLE IF EXISTS FLOW_USERS; DROP TABLE IF EXISTS FLOW_USER_ROLE", new object[0]);
                unit("CREATE TABLE FLOW_GROUPS (机构ID int, 名称 nvarchar(100), 编码 nvarchar(50), 类型 int, 级别 int, 备注 nvarchar(128))", new object[0]);
                unit("CREATE TABLE FLOW_USERS (用户ID int, 名称 nvarchar(50), 工号 nvarchar(50), PHONE nvarchar(50), EMAIL nvarchar(100), PASSWORD nvarchar(128))", new object[0]);
                unit("CREATE TABLE FLOW_USER_ROLE (用户ID int, 机构ID int)", new object[0]);
                // Groups 11 and 12 with codes 1-11 and 1-11-12 make 二部 a child of the company.
                // Group 13 is a further top-level group.
                unit("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型, 级别, 备注) VALUES (11, @p0, '1-11', 1, 1, ''), (12, @p1, '1-11-12', 1, 2, ''), (13, N'一般用户', '1-13', 1, 1, '')",
                    new object[] { company, company + "二部" });
                // User 21 is new here. User 22, number account + "x", already exists locally
                // without a department.
                unit("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PHONE, EMAIL, PASSWORD) VALUES (21, N'RV041职员', @p0, '13900000041', '', 'pw041')", new object[] { account });
                unit("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PHONE, EMAIL, PASSWORD) VALUES (22, N'RV041旧职员', @p0, '', '', 'pw')", new object[] { account + "x" });
                // The role rows put user 21 in 二部 and user 22 in the company.
                unit("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (21, 12), (22, 11)", new object[0]);
                // A user this database has already, without a department: only given the unit's.
                WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, N'RV041旧职员', @p1, N'正常')", 4142000 + new Random().Next(900), account + "x");
                // An empty answer means the copy ran; the checks below read the local tables.
                Assert.That((string)Call("GET", "SyncGroupsAndUserForLocal"), Is.Empty);
                Assert.That(DepartmentOf(account), Is.EqualTo(company + "二部"));
                Assert.That(DepartmentOf(account + "x"), Is.EqualTo(company));
                // The new user's password is copied as the unit database stores it.
                Assert.That(WorkflowData.Scalar("SELECT PASSWORD FROM FLOW_USERS WHERE 工号 = @p0", account), Is.EqualTo("pw041"));
                // The parent link survives the copy: 二部's code starts with the company's code
                // followed by a hyphen.
                Assert.That(Convert.ToString(WorkflowData.Scalar("SELECT p.名称 FROM FLOW_GROUPS g JOIN FLOW_GROUPS p ON g.编码 LIKE p.编码 + '-%' WHERE g.名称 = @p0 AND p.名称 = @p1", company + "二部", company)), Is.EqualTo(company));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410110 AND 410113");
            }
        }

        [Test]
        public void ASurveyProblemIsAssignedToTheRepairServicesFlowAndRefusedWhileThatFlowIsNotConfigured()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string eventCode = "RVPC-" + key;
            // EnsureUsers provides UserA and UserB for the assignment.
            WorkflowData.EnsureUsers();
            WorkflowData.Execute("INSERT INTO 普查问题上报事件表 (事件编号, 事件类型, 事件状态, 上报站点, 事件地址, GIS编号, 设施口径) VALUES (@p0, N'阀门井盖', N'待处理', N'RV041站', N'长江路2号', @p1, 'DN100')", eventCode, "G" + key);
            // The flow ID of the repair flow this test makes. CaseFlows.Activity derives the
            // activity ID passed in userids from it.
            const int flowId = 4141;
            // Removing the flow's node configuration first makes the first call meet an
            // unconfigured flow.
            WorkflowData.Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'附属设施处理流程'");
            // userids joins the target activity and user with a slash, which Q escapes.
            JToken refused = Call("GET", "pcAassign?eventCode=" + eventCode + "&userID=" + WorkflowData.UserA + "&station=S&userids=" + Q(CaseFlows.Activity(flowId, 1) + "/" + WorkflowData.UserB));
            // The refusal puts 1000 in statusCode and an errMsg starting with EX1004.
            Assert.That((string)refused["statusCode"] + (string)refused["errMsg"], Does.StartWith("1000EX1004"));

            // The repair service's flow (310's SyncOper.SyncPcAssignInfo): 附属设施处理流程 from 派单, the event 附属设施维护 in 附属设施事件表.
            CaseFlows.Make(flowId, "附属设施处理流程", new[] { "派单", "处理" }, "AB");
            // Configures the event 附属设施维护 on 附属设施事件表 for the flow, starting at 派单, with the list
            // of fields the new event row is expected to carry.
            CaseFlows.Configure("附属设施维护", "附属设施事件表", "附属设施处理流程", "", "附属设施事件表", "派单", "上报站点,设施类别,GIS编号,设施口径,信息来源");
            // Its summary is the fault's address (the table has no 地址): every flow's box unions the configured events' summaries.
            WorkflowData.Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'设施故障地址' WHERE 事件名称 = N'附属设施维护'");
            // Sets the operation type of the 派单 node to 上报 before the second call.
            WorkflowData.Execute("UPDATE 工单流程节点配置表 SET 操作类型 = N'上报' WHERE 流程名称 = N'附属设施处理流程' AND 节点名称 = N'派单'");
            JToken assigned = Call("GET", "pcAassign?eventCode=" + eventCode + "&userID=" + WorkflowData.UserA + "&station=S&userids=" + Q(CaseFlows.Activity(flowId, 1) + "/" + WorkflowData.UserB));
            Assert.That((string)assigned["errMsg"], Is.Empty, assigned.ToString());
            // On success statusCode carries the new event row's ID, not a code.
            string id = (string)assigned["statusCode"];
            // The problem's type 阀门井盖 becomes 设施类别 阀门, its GIS number and caliber are copied, and
            // 信息来源 is set to 巡检系统.
            Assert.That(WorkflowData.Scalar("SELECT 设施类别 + '|' + GIS编号 + '|' + 设施口径 + '|' + 信息来源 FROM 附属设施事件表 WHERE ID = @p0", id), Is.EqualTo("阀门|G" + key + "|DN100|巡检系统"));
            string caseNo = Convert.ToString(WorkflowData.Scalar("SELECT 工单编号 FROM 附属设施事件表 WHERE ID = @p0", id));
            Assert.That(caseNo, Is.Not.Empty);
            // The survey problem moves to 处理中 and records the new work order's number.
            Assert.That(WorkflowData.Scalar("SELECT 事件状态 + '|' + 附属设施工单编号 FROM 普查问题上报事件表 WHERE 事件编号 = @p0", eventCode), Is.EqualTo("处理中|" + caseNo));
        }

        [Test]
        public void HydrantNumbersComeFromTheirCodesOrTheirAreasPrefixAndAnUnknownLayerIsRefused()
        {
            // The GIS database's hydrant layer 市政消防栓 (MA4101, schema/059_CityServerMapServer_041.sql) beside the hydrants' ledger.
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string area = "RV041区" + key, prefix = "RVX" + key;
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410120 AND 410121");
            // The dictionary maps this test's area name to its number prefix.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410120, N'消防栓编号对应关系', '', -1), (410121, @p0, @p1, 410120)", area, prefix);
            try
            {
                // In the layer MA4101, RVG1 has no number but an area, and RVG2 has a number but
                // no area.
                WorkflowData.Execute("INSERT INTO MA4101 (编号, 消防栓编号, 所属区域) VALUES (@p0, NULL, @p1), (@p2, @p3, NULL)", "RVG1" + key, area, "RVG2" + key, "RVO" + key);
                // In the ledger, RVG1 has neither number nor code, and RVG2 carries the
                // identification code RVC.
                WorkflowData.Execute("INSERT INTO 消防栓台账表 (GIS编号, 消防栓编号, 消防栓识别码) VALUES (@p0, NULL, NULL), (@p1, @p2, @p3)", "RVG1" + key, "RVG2" + key, "RVO" + key, "RVC" + key);
                // An unknown layer answers a fixed message naming that layer.
                Assert.That((string)Call("GET", "UpdateSFSNumberOnTime?layerName=" + Q("RV041无此层")), Is.EqualTo("获取RV041无此层对应的gis数据库表失败，请联系gis系统管理员！"));
                // An empty layer name is expected to answer an empty string and to write the
                // numbers checked below.
                Assert.That((string)Call("GET", "UpdateSFSNumberOnTime?layerName="), Is.Empty);
                // Reads a hydrant's number from MA4101 by 编号, or from the ledger by GIS编号.
                Func<string, string, object> number = (table, gis) => WorkflowData.Scalar("SELECT 消防栓编号 FROM " + table + " WHERE " + (table == "MA4101" ? "编号" : "GIS编号") + " = @p0", gis);
                // RVG1 is numbered from its area's prefix: prefix-0001, the first number, written
                // to both tables.
                Assert.That(new[] { number("MA4101", "RVG1" + key), number("消防栓台账表", "RVG1" + key) }, Is.EqualTo(new[] { prefix + "-0001", prefix + "-0001" }));
                // RVG2 takes its ledger code RVC as its number in both tables.
                Assert.That(new[] { number("MA4101", "RVG2" + key), number("消防栓台账表", "RVG2" + key) }, Is.EqualTo(new[] { "RVC" + key, "RVC" + key }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410120 AND 410121");
                WorkflowData.Execute("DELETE FROM MA4101 WHERE 编号 IN (@p0, @p1)", "RVG1" + key, "RVG2" + key);
            }
        }

        [Test]
        public void HydrantsWithoutAnAreaGetTheDistrictWhosePatrolAreaHoldsThemAndAnUnknownLayerIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            // Clears these district names, so only the test's two polygons can match.
            WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA WHERE NAME IN (N'天桥所', N'历下区', N'市中区', N'槐荫所', N'西客站管网所')");
            // 历下区 comes first in the table: each polygon keeps its own district.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON) VALUES (N'历下区', '{\"rings\":[[[2000,2000],[2100,2000],[2100,2100],[2000,2100]]]}')");
            // Two squares: 历下区 from 2000 to 2100 and 天桥所 from 1000 to 1100 on both axes.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON) VALUES (N'天桥所', '{\"rings\":[[[1000,1000],[1100,1000],[1100,1100],[1000,1100]]]}')");
            try
            {
                // One hydrant inside each square and one at (5, 5), inside neither.
                WorkflowData.Execute("INSERT INTO MA4101 (编号, 横座标, 纵座标) VALUES (@p0, 1050, 1050), (@p1, 5, 5), (@p2, 2050, 2050)", "RVA1" + key, "RVA2" + key, "RVA3" + key);
                Assert.That((string)Call("GET", "UpdateSFSArea?layerName=" + Q("RV041无此层")), Is.EqualTo("获取RV041无此层对应的gis数据库表失败，请联系gis系统管理员！"));
                Assert.That((string)Call("GET", "UpdateSFSArea?layerName=" + Q("市政消防栓")), Is.Empty);
                // The district is written without its last character: 天桥所 gives 天桥 and 历下区 gives
                // 历下.
                Assert.That(WorkflowData.Scalar("SELECT 所属区域 FROM MA4101 WHERE 编号 = @p0", "RVA1" + key), Is.EqualTo("天桥"));
                // Outside every polygon the area stays NULL.
                Assert.That(WorkflowData.Scalar("SELECT 所属区域 FROM MA4101 WHERE 编号 = @p0", "RVA2" + key), Is.EqualTo(DBNull.Value));
                Assert.That(WorkflowData.Scalar("SELECT 所属区域 FROM MA4101 WHERE 编号 = @p0", "RVA3" + key), Is.EqualTo("历下"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA WHERE NAME IN (N'天桥所', N'历下区')");
                WorkflowData.Execute("DELETE FROM MA4101 WHERE 编号 IN (@p0, @p1, @p2)", "RVA1" + key, "RVA2" + key, "RVA3" + key);
            }
        }

        [Test]
        public void TheDevicesRunningYearsAreReckonedFromTheirBuildDateIntoTheMapAndAnUnknownMapIsRefused()
        {
            // The map service rv041map (mapdrawing published as an old map service, as the edit reaches it) whose layer 消火栓 is
            // the class 4103 of its GIS database (the connection rv041mapDB, schema/059_CityServerMapServer_041.sql); its build date
            // field is the dictionary's; the stand-in's document is given the field 运行年限.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410130 AND 410131");
            // The dictionary names the build-date field 建设年代 for the layer 消火栓 of the map
            // rv041map.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410130, N'rv041map管网年限计算字段配置', '', -1), (410131, N'消火栓', N'建设年代', 410130)");
            WorkflowData.Execute("DELETE FROM MA4103 WHERE OID IN (1, 2)");
            // H1 has a build year, and H2 has an empty build date.
            WorkflowData.Execute("INSERT INTO MA4103 (OID, 编号, 运行年限, 建设年代) VALUES (1, 'H1', 0, '2015'), (2, 'H2', 0, '')");
            try
            {
                // OldMapService publishes mapdrawing under the name rv041map for the length of the
                // using block.
                using (new OldMapService("rv041map", "mapdrawing"))
                {
                    string doc = Path.Combine(GisMaps.Folder, "mapdrawing.json");
                    // The map document is read, the layer 消火栓 gains the string field 运行年限, and the
                    // document is written back before the call, so the service has a field to
                    // write into.
                    JObject map = JObject.Parse(File.ReadAllText(doc));
                    ((JArray)map["layers"].Single(l => (string)l["name"] == "消火栓")["fields"]).Add(new JObject { ["name"] = "运行年限", ["type"] = "civFieldTypeString" });
                    File.WriteAllText(doc, map.ToString());
                    JToken done = Call("GET", "MaintainEquipRuningLife?mapName=rv041map");
                    Assert.That((string)done["statusCode"], Is.EqualTo("0000"), done.ToString());
                }
                JToken[] hydrants = JObject.Parse(GisMaps.Read("mapdrawing"))["layers"].Single(l => (string)l["name"] == "消火栓")["features"].ToArray();
                // H1's value is the current year minus its build year, and H2's empty build date
                // leaves its value empty.
                Assert.That(hydrants.Select(f => (string)f["attributes"]["运行年限"]), Is.EqualTo(new[] { (DateTime.Now.Year - 2015).ToString(), null }));
                JToken refused = Call("GET", "MaintainEquipRuningLife?mapName=RV041无此图");
                // An unknown map answers 1000 with an error that begins 异常：数据服务不存在.
                Assert.That((string)refused["statusCode"] + (string)refused["errMsg"], Does.StartWith("1000异常：数据服务不存在"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410130 AND 410131");
                WorkflowData.Execute("DELETE FROM MA4103 WHERE OID IN (1, 2)");
            }
        }

        [Test]
        public void AnInspectorsDayInsideHisFenceIsRecordedAndADayWithoutTracesRecordsNothing()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            // The user ID is drawn from a Random seeded by a new GUID's hash, so runs rarely share
            // it.
            int user = 4143000 + new Random(Guid.NewGuid().GetHashCode()).Next(900);
            // Adds the working-day hours only when that row is missing, leaving an existing one
            // alone.
            WorkflowData.Execute("INSERT INTO WORKTIMESET (TIMESTART, TIMEEND, REMARK) SELECT '08:00', '18:00', N'监护工作日时长' WHERE NOT EXISTS (SELECT 1 FROM WORKTIMESET WHERE REMARK = N'监护工作日时长')");
            // A square fence from 0.5 to 100.5 on both axes, active and not deleted.
            WorkflowData.Execute("INSERT INTO CIV_TRACE_FENCE (任务编号, 区域坐标, 用户ID, 是否执行, 是否删除) VALUES (@p0, '{\"rings\":[[[0.5,0.5],[100.5,0.5],[100.5,100.5],[0.5,100.5]]]}', @p1, 1, 0)", "RVF-" + key, user);
            object fence = WorkflowData.Scalar("SELECT ID FROM CIV_TRACE_FENCE WHERE 任务编号 = @p0", "RVF-" + key);
            // Two fixes inside the fence five minutes and 10 apart, one outside.
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR) VALUES (@p0, '2031-03-05 10:00:00', @p1)", user,
                "2031-03-05 10:00:00,10.5_10.5_0_0_0_0_5_GPS|2031-03-05 10:05:00,20.5_10.5_0_0_0_0_5_GPS|2031-03-05 10:06:00,500.5_10.5_0_0_0_0_5_GPS");
            try
            {
                // The reply counts the fences recorded for the day. Other fences may be counted
                // too, hence at least one.
                Assert.That((int)Call("GET", "TraceFence/InFenceDailyStatistic?statDate=2031-03-05")["getMe"][0], Is.GreaterThanOrEqualTo(1));
                // Only the two inside points count. Being five minutes apart they give 300
                // seconds, and moving from x 10.5 to 20.5 they give 10 units. The third point, at
                // x 500.5, is outside.
                Assert.That(new[] { WorkflowData.Scalar("SELECT 区域内时长 FROM CIV_TRACE_FENCE_DAY WHERE 围栏ID = @p0", fence), WorkflowData.Scalar("SELECT 区域内里程 FROM CIV_TRACE_FENCE_DAY WHERE 围栏ID = @p0", fence) }.Select(Convert.ToDouble),
                    Is.EqualTo(new[] { 300.0, 10.0 }));
                // Another day without traces adds nothing; the same day again takes the place of its record.
                Call("GET", "TraceFence/InFenceDailyStatistic?statDate=2031-03-06");
                // Recomputing the same day replaces its row, so exactly one row remains.
                Call("GET", "TraceFence/InFenceDailyStatistic?statDate=2031-03-05");
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_TRACE_FENCE_DAY WHERE 围栏ID = @p0", fence), Is.EqualTo(1));
            }
            finally
            {
                // Deletes the fence, its day rows and the user's traces in one batch.
                WorkflowData.Execute("DELETE FROM CIV_TRACE_FENCE WHERE ID = @p0; DELETE FROM CIV_TRACE_FENCE_DAY WHERE 围栏ID = @p0; DELETE FROM PATROLHISTORY WHERE PATROLERID = @p1", fence, user);
            }
        }

        [Test]
        public void MaintenanceRecordsOfAValveComeByItsGuidAndNoneForADeletedValve()
        {
            string guid = Guid.NewGuid().ToString("N"), gone = Guid.NewGuid().ToString("N");
            // Two ledger rows with the same valve number, one live and one deleted, each under its
            // own GUID.
            WorkflowData.Execute("INSERT INTO 阀门台账表 (GIS编号, GUID, 是否删除) VALUES ('RV041-V', @p0, 0), ('RV041-V', @p1, 1)", guid, gone);
            WorkflowData.Execute("INSERT INTO 设备养护阀门记录表 (GIS编号, 反馈人, 阀门开关状态, 到场时间) VALUES (@p0, N'李工', N'开', '2026-03-05 10:00:00'), (@p1, N'李工', N'关', '2026-03-05 10:00:00')", guid, gone);
            // For each GUID, a task joins its ledger row and the record stored under the same
            // GUID.
            foreach (string g in new[] { guid, gone })
                WorkflowData.Execute("INSERT INTO 阀门任务表 (任务编号, 计划ID, 反馈ID, 是否存在) SELECT @p1, a.ID, r.ID, 1 FROM 阀门台账表 a, 设备养护阀门记录表 r WHERE a.GUID = @p0 AND r.GIS编号 = @p0", g, "T-" + g);

            JToken valve = Call("GET", "Maintenance/GetValveMaintenanceInfo?GUID=" + guid);
            Assert.That((string)valve["say"]["statusCode"], Is.EqualTo("0000"), valve.ToString());
            JToken item = valve["getMe"].Single();
            // The record's 反馈人 comes back as 推试人, together with the task number and the switch
            // state.
            Assert.That((string)item["任务编号"] + "|" + (string)item["推试人"] + "|" + (string)item["阀门开关状态"], Is.EqualTo("T-" + guid + "|李工|开"));
            // The deleted valve's GUID answers an empty list.
            Assert.That(Call("GET", "Maintenance/GetValveMaintenanceInfo?GUID=" + gone)["getMe"], Is.Empty);
        }

        [Test]
        public void TheWebsitesAreTheMainSystemsAndTheRepairSubsystemsOfTheLinkedUserAndAnUnknownSiteIsRefused()
        {
            // The repair subsystem (维修子系统配置: its address, this program, and its website) and its user linked to ours.
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string main = "rv041m" + key, sub = "rv041s" + key;
            int user = 4144000 + new Random(Guid.NewGuid().GetHashCode()).Next(900);
            // Two users with tokens, a main user and a repair user; only the main user's token is
            // sent below.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态, token, tokenexpiration) VALUES (@p0, N'RV041主', @p1, N'正常', @p2, 1e13), (@p3, N'RV041子', @p4, N'正常', @p5, 1e13)",
                user, "rvw" + key, "tm" + key, user + 1, "rvx" + key, "ts" + key);
            WorkflowData.Execute("INSERT INTO CIV_WEBSITES (Client, Title) VALUES (@p0, N'RV041主系统'), (@p1, N'RV041维修系统')", main, sub);
            // Links the main user's number to the repair user's number.
            WorkflowData.Execute("INSERT INTO 子系统用户关联关系表 (gonghao, wxgonghao) VALUES (@p0, @p1)", "rvw" + key, "rvx" + key);
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410140 AND 410142");
            // The repair subsystem's IP is this site's root without the CityInterface suffix, so
            // the service calls back into this program. The client value is the repair site's key.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410140, N'维修子系统配置', '', -1), (410141, 'IP', @p0, 410140), (410142, 'client', @p1, 410140)",
                Site.Root.Substring(0, Site.Root.Length - "CityInterface".Length), sub);
            try
            {
                // The main client's answer lists its own site and then the repair site, reached
                // through the linked user.
                JArray sites = JArray.Parse(Site.Get(Service + "GetWebSiteConfig?client=" + main + "&token=tm" + key + "&isShowAllMenu=true"));
                Assert.That(sites.Select(site => (string)site["title"]), Is.EqualTo(new[] { "RV041主系统", "RV041维修系统" }));
                // An unknown client gives a status other than 200.
                using (var response = Site.Send("GET", Service + "GetWebSiteConfig?client=" + main + "x&token=tm" + key + "&isShowAllMenu=true"))
                    Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410140 AND 410142");
                WorkflowData.Execute("DELETE FROM CIV_WEBSITES WHERE Client IN (@p0, @p1)", main, sub);
            }
        }

        [Test]
        public void AFieldsValuesOfATableAreFoundByTheFilterAndAnUnknownFieldIsRefused()
        {
            string guid = Guid.NewGuid().ToString("N");
            // Three rows under one GUID: one live, one deleted, and one with a NULL deleted flag.
            WorkflowData.Execute("INSERT INTO 阀门台账表 (GIS编号, GUID, 是否删除) VALUES ('RV041-F1', @p0, 0), ('RV041-F2', @p0, 1), ('RV041-F3', @p0, NULL)", guid);
            Func<string, XDocument> get = query => XDocument.Parse(Site.Get(Service + "CommonService/GetFieldValueFromTable?tableName=" + Q("阀门台账表") + "&" + query));
            // The filter is SQL text (the service's interceptor refuses quotes in values): the rows from this test's first on.
            object first = WorkflowData.Scalar("SELECT MIN(ID) FROM 阀门台账表 WHERE GUID = @p0", guid);
            // The filter keeps rows from the test's first ID on. The deleted row is expected to be
            // left out and the NULL one kept.
            XDocument found = get("fieldName=" + Q("GIS编号") + "&filter=" + Q("ID >= " + first));
            // The order of the values is not fixed, so they are sorted before comparing.
            Assert.That(found.Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value).OrderBy(v => v), Is.EqualTo(new[] { "RV041-F1", "RV041-F3" }));
            // An unknown field answers 1004.
            Assert.That(get("fieldName=" + Q("无此字段") + "&filter=").Descendants().Single(e => e.Name.LocalName == "statusCode").Value, Is.EqualTo("1004"));
        }

        [Test]
        public void MapRequestsAreTheMapServersAnswersAndAnUnknownMapIsRefused()
        {
            // Puts the map document mapdrawing in place for the map requests below.
            GisMaps.Put("mapdrawing");
            JObject info = JObject.Parse(Site.Get(Service + "mapdrawing?f=json"));
            Assert.That(info["layers"].Select(l => (string)l["name"]), Does.Contain("阀门"));
            // The first four bytes must be the PNG file signature, as format=png asks.
            byte[] image = Site.GetBytes(Service + "mapdrawing/export?f=image&bbox=0,0,400,400&size=400,400&format=png");
            Assert.That(image.Take(4), Is.EqualTo(new byte[] { 0x89, 0x50, 0x4E, 0x47 }));
            // Whatever its status, an unknown map's body must contain 数据服务不存在.
            using (var response = Site.Send("GET", Service + "RV041无此图?f=json"))
                Assert.That(Site.Read(response), Does.Contain("数据服务不存在"));
        }

        [Test]
        public void MaintenancePlansAndTheirTasksAreListedByAreaAndAnUnknownBusinessIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string biz = "RV041养护" + key, account = "RV041养护台账" + key, tasks = "RV041养护任务" + key;
            // Ledger and task tables with per-run names, dropped in finally.
            WorkflowData.Execute("CREATE TABLE " + account + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), GIS编号 varchar(50), GIS图层 nvarchar(50), 坐标位置 varchar(100), 所属站点 nvarchar(50), 是否删除 int, 状态 nvarchar(20), 区域名称 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE " + tasks + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 计划类型 nvarchar(20), 开始时间 datetime, 结束时间 datetime, 审核状态 nvarchar(20), " +
                "任务养护人 nvarchar(50), 养护人ID varchar(20), 是否存在 int, 反馈ID int, 延期时间 varchar(20), 完成时间 datetime, 所属站点 nvarchar(50))");
            try
            {
                // The business config ties the name to both tables and to the fields shown, and
                // sets the task code prefix RVT.
                WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 台账显示字段, 台账字段集, 任务字段集, 任务显示字段集, 任务编码前缀) VALUES (@p0, @p1, @p2, N'设备名称', N'设备名称,GIS编号', N'任务编号', N'任务编号,设备名称', 'RVT')", biz, account, tasks);
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 形态) VALUES (@p0, '设备名称', '设备名称', '文本框'), (@p0, 'GIS编号', 'GIS编号', '文本框'), (@p1, '任务编号', '任务编号', '文本框')", account, tasks);
                WorkflowData.Execute("INSERT INTO " + account + " (设备名称, GIS编号, GIS图层, 坐标位置, 区域名称) VALUES (N'栓1', 'RVX1', N'消防栓', '1,1', N'东区'), (N'栓2', 'RVX2', N'消防栓', '2,2', N'西区')");
                // One task per ledger row, numbered RVT- plus the GIS code and awaiting 审核.
                WorkflowData.Execute("INSERT INTO " + tasks + " (任务编号, 计划ID, 开始时间, 审核状态, 是否存在) SELECT 'RVT-' + GIS编号, ID, '2026-03-05 09:00:00', N'待审核', 1 FROM " + account);
                // Collects the GisCode values from the XML reply of a path under Maintenance/0/.
                Func<string, string[]> codes = path => XDocument.Parse(Site.Get(Service + "Maintenance/0/" + path)).Descendants().Where(e => e.Name.LocalName == "GisCode").Select(e => e.Value).ToArray();
                // Filtering by the area 东区 leaves only the first device.
                Assert.That(codes("ScheduleList?pageSize=10&pageIndex=1&bizName=" + Q(biz) + "&area=" + Q("东区")), Is.EqualTo(new[] { "RVX1" }));
                // The task search for RVX2 finds that device's one task.
                Assert.That(codes("ScheduleTasksForXFS?pageSize=10&pageIndex=1&notStartTime=0&bizName=" + Q(biz) + "&taskInfo=RVX2"), Is.EqualTo(new[] { "RVX2" }));
                XDocument refused = XDocument.Parse(Site.Get(Service + "Maintenance/0/ScheduleList?pageSize=10&pageIndex=1&bizName=" + Q(biz + "X")));
                // An unknown business answers 1003.
                Assert.That(refused.Descendants().Single(e => e.Name.LocalName == "statusCode").Value, Is.EqualTo("1003"));
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE " + account);
                WorkflowData.Execute("DROP TABLE " + tasks);
                WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", biz);
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 IN (@p0, @p1)", account, tasks);
            }
        }

        [Test]
        public void EventBoxListsTheEventsOfTheFlowsTheUserStartsWithTheirFaultAndAnotherUserIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string biz = "RV041业务" + key, table = "RV041事件表" + key, eventName = "RV041事件" + key, flow = "RV041流程" + key;
            // User, group and flow share the random number, and the node ID is ten times it so
            // that it stays apart.
            int user = 4141000 + new Random().Next(900), group = user, flowId = user, node = user * 10;
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 是否置顶 int, 更新状态 nvarchar(50), 更新时间 datetime)");
            try
            {
                WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, N'RV041调度', @p1, N'正常'), (@p2, N'RV041旁人', @p3, N'正常')", user, "rv" + key, user + 1, "rv2" + key);
                WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (@p0, @p1, 2, @p1, 1)", group, "RV041岗" + key);
                WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, group);
                // The event configuration ties the event to the business, its table and the
                // summary field 地址.
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, @p1, @p2, N'地址', N',业务系统', 1, 0)", eventName, biz, table);
                WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'case.html')", flow);
                WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", eventName, flow);
                WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'RV', N'测试', 0, 1, @p2)", flowId, flow, DateTime.Now.Year);
                // The flow's first node 上报. FLOW_ROLE_PURVIEW lets only this group start it, which
                // decides whose box shows the event.
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "VALUES (@p0, @p1, 1, N'上报', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", node, flowId);
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", node, group);
                WorkflowData.Execute("INSERT INTO " + table + " (事件编号, 事件名称, 事件状态, 地址, 上报时间, 处理站点, 是否删除) VALUES (@p0, @p1, N'待处理', N'长江路1号', '2031-01-01 08:00:00', @p2, 0)", "RVE-" + key, eventName, "RV041岗" + key);
                // The linked survey report's type 是否有护栏-否 is what the test expects to come back as
                // the fault 护栏.
                WorkflowData.Execute("INSERT INTO 工单事件工单关联表 (事件编号, 事件名称, 业务类型) VALUES (@p0, N'普查问题上报', N'是否有护栏-否')", "RVE-" + key);
                // The user ID is appended to this query for each call.
                string box = "EventManage/GetEventBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&businessType=" + Q(biz) + "&sysType=" + Q("业务系统") + "&userID=";
                JToken events = Call("GET", box + user);
                Assert.That((string)events["say"]["statusCode"], Is.EqualTo("0000"), events.ToString());
                JToken item = events["getMe"].Single();
                Assert.That((string)item["EventCode"] + ":" + (string)item["fault"], Is.EqualTo("RVE-" + key + ":护栏"), item.ToString());
                // The other user holds no role that may start the flow and is answered 1004.
                Assert.That((string)Call("GET", box + (user + 1))["say"]["statusCode"], Is.EqualTo("1004"));
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE " + table);
                WorkflowData.Execute("DELETE FROM 工单事件工单关联表 WHERE 事件编号 = @p0", "RVE-" + key);
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p1; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p1", node, flowId);
                WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 业务类型 = @p1", flow, biz);
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0; DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", user, user + 1);
            }
        }

        [Test]
        public void ReportCentreFillsItsSchemesTemplateWithTheViewsAndAnUnknownSchemeGivesNothing()
        {
            string scheme = "RV041报表" + Guid.NewGuid().ToString("N").Substring(0, 6);
            WorkflowData.Execute("INSERT INTO 报表方案配置表 (方案名, 导出模板) VALUES (@p0, 'RepairOrder')", scheme);
            // The view named (属性视图) gives the order number, and 材料 gives the material rows.
            WorkflowData.Execute("INSERT INTO 报表视图配置表 (方案名, 视图名, 表达式) VALUES (@p0, '(属性视图)', @p1), (@p0, '材料', @p2)", scheme, "select N'" + scheme + "' as 编号", "select N'RV041阀门' as 名称, '2' as 数量");
            // The form's data field is a JSON object of filters, here a range for 录入时间.
            string body = "data=" + Uri.EscapeDataString("{\"录入时间\":\"2026-03-01,2026-03-31\"}");
            // The HTML reply fills the RepairOrder template, with the 编号 value after 工单号： and the
            // material's name in the body.
            string html = Site.Post(Service + "ReportCenter/QueryReportResult?schemeName=" + Q(scheme) + "&userid=&orderWhere=", body, "application/x-www-form-urlencoded");
            Assert.That(html, Does.Contain("工单号：" + scheme).And.Contain("RV041阀门"));
            // The export answers with an Excel content type.
            using (var response = Site.Send("POST", Service + "ReportCenter/ExportExcel?schemeName=" + Q(scheme) + "&fileName=rv&userid=", body, "application/x-www-form-urlencoded"))
                Assert.That(response.ContentType, Does.StartWith("application/vnd.ms-excel"));
            // An unknown scheme answers an empty body.
            using (var response = Site.Send("POST", Service + "ReportCenter/QueryReportResult?schemeName=" + Q(scheme + "X") + "&userid=&orderWhere=", body, "application/x-www-form-urlencoded"))
                Assert.That(Site.Read(response), Is.Empty);
        }

        [Test]
        public void AccountsAreExportedAndAnUnknownLedgerIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string table = "RV041出台账" + key, name = "RV041出台账名" + key;
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 设施编号 nvarchar(50), GIS图层 nvarchar(50), 检查时间 datetime, 是否删除 int, 所属站点 nvarchar(100), 录入时间 datetime)");
            try
            {
                WorkflowData.Execute("INSERT INTO 工单台账模型配置表 (台账名称, 台账表名, 检索字段集, 前端显示字段集) VALUES (@p0, @p1, '设施编号', '设施编号,检查时间')", name, table);
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 形态) VALUES (@p0, '设施编号', '设施编号', '文本框'), (@p0, '检查时间', '检查时间', '日期')", table);
                WorkflowData.Execute("INSERT INTO " + table + " (设施编号, GIS图层, 检查时间) VALUES ('FM-1', '阀门', '2026-03-05 10:00:00'), ('XF-1', '消火栓', '2026-03-06 10:00:00')");
                // Exports the valve rows matching FM. The last string element of the reply is the
                // file name.
                XDocument export = XDocument.Parse(Site.Get(Service + "ExportAccountList?type=" + Q("阀门") + "&accountName=" + Q(name) + "&info=FM&dateFrom=&dateTo=&IDArrs=&sqlWhere=&faultState=&procesState="));
                Assert.That(export.Descendants().First(e => e.Name.LocalName == "statusCode").Value, Is.EqualTo("0000"), export.ToString());
                Assert.That(export.Descendants().Last(e => e.Name.LocalName == "string").Value, Does.EndWith(".xlsx").Or.EndWith(".xls"));
                XDocument refused = XDocument.Parse(Site.Get(Service + "ExportAccountList?type=&accountName=" + Q(name + "X") + "&info=&dateFrom=&dateTo=&IDArrs=&sqlWhere=&faultState=&procesState="));
                // An unknown ledger answers any code but 0000.
                Assert.That(refused.Descendants().First(e => e.Name.LocalName == "statusCode").Value, Is.Not.EqualTo("0000"));
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE " + table);
                WorkflowData.Execute("DELETE FROM 工单台账模型配置表 WHERE 台账名称 = @p0", name);
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
            }
        }

        [Test]
        public void FaultAccountsArePagedAndExportedByTheirSchemesClausesAndABrokenViewIsRefused()
        {
            string scheme = "RV041故障页" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Three rows: two valves and a hydrant, with one valve reported before the start date.
            const string rows = "select N'阀门' as 设施类别, 'FM-1' as 设施编号, '2026-03-05' as 上报时间, 'E1' as 事件编号 union all select N'消火栓', 'XF-1', '2026-03-06', 'E2' union all select N'阀门', 'FM-2', '2026-02-01', 'E3'";
            // The expression has places {0} to {4} for the clauses configured below, and each
            // clause has {value} for the request's filter value.
            WorkflowData.Execute("INSERT INTO 报表视图配置表 (方案名, 视图名, 表达式) VALUES (@p0, 'T', @p1)", scheme, "select eve.设施类别, eve.设施编号, eve.上报时间 from (" + rows + ") eve where 1=1 {0}{1}{2}{3}{4}");
            WorkflowData.Execute("INSERT INTO 报表视图子句配置表 (方案名, 视图名, 子句名, 表达式) VALUES (@p0, 'T', '1', @p1), (@p0, 'T', '2', @p2), (@p0, 'T', '3', @p3), (@p0, 'T', '4', @p4)",
                scheme, " and eve.上报时间 >= '{value}'", " and eve.上报时间 <= '{value}'", " and eve.设施类别 = '{value}'", " and eve.设施编号 like '%{value}%'");
            WorkflowData.Execute("INSERT INTO 报表视图配置表 (方案名, 视图名, 表达式) VALUES (@p0, 'T', 'select 设施类别 from RV041无此表 where 1=1 {0}{1}{2}{3}{4}')", scheme + "坏");
            WorkflowData.Execute("INSERT INTO 报表视图子句配置表 (方案名, 视图名, 子句名, 表达式) VALUES (@p0, 'T', '1', ' and 1=1'), (@p0, 'T', '2', ' and 1=1')", scheme + "坏");
            // dateFrom excludes FM-2, the type list names both kinds, and the rows are ordered by
            // number.
            string query = "&userid=&orderWhere=" + Q("order by 设施编号") + "&dateFrom=2026-03-01&dateTo=&info=&type=" + Q("阀门,消火栓");
            // Page size 1 and page index 2: of FM-1 and XF-1 in number order the second is XF-1,
            // while totalRcdNum counts 2.
            JToken page = Call("GET", "GetFaultAccountPageList?schemeName=" + Q(scheme) + query + "&pageSize=1&pageIndex=2&caseStatus=");
            Assert.That((string)page["say"]["statusCode"], Is.EqualTo("0000"), page.ToString());
            Assert.That((int)page["totalRcdNum"], Is.EqualTo(2));
            Assert.That(page["getMe"].Single()["values"].Select(v => (string)v), Is.EqualTo(new[] { "消火栓", "XF-1", "2026-03-06" }));
            // The broken scheme answers -0001.
            Assert.That((string)Call("GET", "GetFaultAccountPageList?schemeName=" + Q(scheme + "坏") + query + "&pageSize=1&pageIndex=1&caseStatus=")["say"]["statusCode"], Is.EqualTo("-0001"));

            XDocument export = XDocument.Parse(Site.Get(Service + "ExportFaultAccountList?schemeName=" + Q(scheme) + query + "&label=" + Q("故障") + "&tempId=&caseStatus="));
            Assert.That(export.Descendants().First(e => e.Name.LocalName == "statusCode").Value, Is.EqualTo("0000"), export.ToString());
            // The last string element names the exported file, which contains 故障台账列表.
            Assert.That(export.Descendants().Last(e => e.Name.LocalName == "string").Value, Does.Contain("故障台账列表"));
            XDocument broken = XDocument.Parse(Site.Get(Service + "ExportFaultAccountList?schemeName=" + Q(scheme + "坏") + "&userid=&orderWhere=&dateFrom=2026-03-01&dateTo=&info=&type=&label=x&tempId=&caseStatus="));
            // The helper's query answers no table for a broken view, which the workbook refuses.
            Assert.That(broken.Descendants().First(e => e.Name.LocalName == "statusCode").Value + "|" + broken.Descendants().First(e => e.Name.LocalName == "errMsg").Value, Is.EqualTo("0001|导出失败"));
        }

        [Test]
        public void MaintenancePlansAreExportedTheirTasksCountedByStateAndListedByPostAndAnUnknownBusinessIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string biz = "RV041养护出" + key, account = "RV041养护出台账" + key, tasks = "RV041养护出任务" + key;
            WorkflowData.Execute("CREATE TABLE " + account + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), GIS编号 varchar(50), GIS图层 nvarchar(50), 坐标位置 varchar(100), 所属站点 nvarchar(50), 是否删除 int, 状态 nvarchar(20), 区域名称 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE " + tasks + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 计划类型 nvarchar(20), 开始时间 datetime, 结束时间 datetime, 审核状态 nvarchar(20), " +
                "任务养护人 nvarchar(50), 养护人ID varchar(20), 是否存在 int, 反馈ID int, 延期时间 varchar(20), 完成时间 datetime, 所属站点 nvarchar(50))");
            try
            {
                WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 台账显示字段, 台账字段集, 任务字段集, 任务显示字段集, 任务编码前缀) VALUES (@p0, @p1, @p2, N'设备名称', N'设备名称,GIS编号', N'任务编号', N'任务编号,设备名称', 'RVT')", biz, account, tasks);
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 形态) VALUES (@p0, '设备名称', '设备名称', '文本框'), (@p0, 'GIS编号', 'GIS编号', '文本框'), (@p1, '任务编号', '任务编号', '文本框')", account, tasks);
                WorkflowData.Execute("INSERT INTO " + account + " (设备名称, GIS编号, GIS图层, 坐标位置, 区域名称) VALUES (N'栓1', 'RVY1', N'消防栓', '1,1', N'东区'), (N'栓2', 'RVY2', N'消防栓', '2,2', N'西区')");
                WorkflowData.Execute("INSERT INTO " + tasks + " (任务编号, 计划ID, 开始时间, 审核状态, 是否存在) SELECT 'RVT-' + GIS编号, ID, '2026-03-05 09:00:00', N'待审核', 1 FROM " + account);
                // Exports the plans of area 东区. The last string element of the reply is the file
                // name.
                XDocument export = XDocument.Parse(Site.Get(Service + "Maintenance/0/ExportScheduleList?pageSize=10&pageIndex=1&bizName=" + Q(biz) + "&area=" + Q("东区")));
                Assert.That(export.Descendants().First(e => e.Name.LocalName == "statusCode").Value, Is.EqualTo("0000"), export.ToString());
                Assert.That(export.Descendants().Last(e => e.Name.LocalName == "string").Value, Does.EndWith(".xlsx").Or.EndWith(".xls"));

                // The state counts are only checked for a 0000 answer.
                XDocument states = XDocument.Parse(Site.Get(Service + "Maintenance/0/GetTaskBoxStateNumForXFS?pageSize=10&pageIndex=1&notStartTime=0&bizName=" + Q(biz)));
                Assert.That(states.Descendants().First(e => e.Name.LocalName == "statusCode").Value, Is.EqualTo("0000"), states.ToString());

                // The same task search sent as a form POST finds RVY2 only.
                string posted = Site.Post(Service + "Maintenance/0/ScheduleTasks", "pageSize=10&pageIndex=1&notStartTime=0&bizName=" + Q(biz) + "&taskInfo=RVY2", "application/x-www-form-urlencoded");
                Assert.That(XDocument.Parse(posted).Descendants().Where(e => e.Name.LocalName == "GisCode").Select(e => e.Value), Is.EqualTo(new[] { "RVY2" }), posted);
                XDocument refused = XDocument.Parse(Site.Get(Service + "Maintenance/0/ExportScheduleList?pageSize=10&pageIndex=1&bizName=" + Q(biz + "X")));
                // An unknown business answers any code but 0000.
                Assert.That(refused.Descendants().First(e => e.Name.LocalName == "statusCode").Value, Is.Not.EqualTo("0000"));
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE " + account);
                WorkflowData.Execute("DROP TABLE " + tasks);
                WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", biz);
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 IN (@p0, @p1)", account, tasks);
            }
        }

        [Test]
        public void SurveyStatisticsDetailsListAnAreasProblemsOfAStateAndLayer()
        {
            // Clears this test's dictionary range before refilling it.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410110 AND 410119");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410110, '普查统计配置', '', -1)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410111, '统计设备图层', 'RV041阀门,RV041消防栓', 410110)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410112, '阀门图层', 'RV041阀门', 410110)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410113, '消防栓图层', 'RV041消防栓', 410110)");
            string road = "RV041详路" + Guid.NewGuid().ToString("N").Substring(0, 6);
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (Name, IsExist) VALUES (@p0, 1)", road + "片");
            object parent = WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_AREA WHERE Name = @p0", road + "片");
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (Name, ParentID, IsExist) VALUES (@p0, @p1, 1)", road, parent);
            string[] layers = { "RV041阀门", "RV041消防栓", "RV041阀门" }, states = { "已处理", "已处理", "未处理" };
            for (int i = 0; i < 3; i++)
            {
                // Ledger rows give the details' shown fields, and the problems give their state
                // and layer.
                WorkflowData.Execute("INSERT INTO 普查台账表 (GIS编号, 道路名称, GIS图层, 检查时间) VALUES (@p0, @p1, @p2, '2026-03-04 09:00:00')", road + i, road, layers[i]);
                WorkflowData.Execute("INSERT INTO 普查问题上报事件表 (GIS编号, GIS图层, 事件状态, 上报时间) VALUES (@p0, @p1, @p2, '2026-03-05 09:00:00')", road + i, layers[i], states[i]);
            }
            // The survey ledger whose shown fields the details take.
            WorkflowData.Execute("DELETE FROM 工单台账模型配置表 WHERE 台账名称 = N'普查台账'");
            // The shown fields of the 普查台账 model start with GIS编号, which is the first WebRow cell
            // read below.
            WorkflowData.Execute("INSERT INTO 工单台账模型配置表 (台账名称, 台账表名, 检索字段集, 前端显示字段集) VALUES (N'普查台账', N'普查台账表', 'GIS编号', 'GIS编号,道路名称')");
            WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'普查台账表'");
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 形态) VALUES (N'普查台账表', 'GIS编号', 'GIS编号', '文本框'), (N'普查台账表', '道路名称', '道路名称', '文本框')");
            try
            {
                // state 1 picks handled problems, 0 unhandled and empty all. type is the kind 阀门
                // or 消防栓, matched to the configured layers. The codes are sorted before comparing.
                Func<string, string, string[]> codes = (state, type) => Call("GET", "GetPCStatisticsDetailInfo?parentID=" + parent + "&areaType=&dateFrom=2026-03-01&dateTo=2026-03-31&areaName=" + Q(road) + "&state=" + state + "&type=" + Q(type) + "&pageSize=10&pageIndex=1")["getMe"]
                    .Select(r => (string)r["WebRow"][0]["FieldValue"]).OrderBy(c => c).ToArray();
                Assert.That(codes("1", "阀门"), Is.EqualTo(new[] { road + "0" }));
                Assert.That(codes("0", "阀门"), Is.EqualTo(new[] { road + "2" }));
                Assert.That(codes("1", "消防栓"), Is.EqualTo(new[] { road + "1" }));
                // With no state or type all three problems of the road are listed.
                Assert.That(codes("", ""), Is.EqualTo(new[] { road + "0", road + "1", road + "2" }));
                // A month with no problems gives totalRcdNum 0.
                JToken none = Call("GET", "GetPCStatisticsDetailInfo?parentID=" + parent + "&areaType=&dateFrom=2026-04-01&dateTo=2026-04-30&areaName=" + Q(road) + "&state=&type=&pageSize=10&pageIndex=1");
                Assert.That((int)none["totalRcdNum"], Is.EqualTo(0));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410110 AND 410119");
                WorkflowData.Execute("DELETE FROM 工单台账模型配置表 WHERE 台账名称 = N'普查台账'");
            }
        }

        [Test]
        public void AHydrantsLatestFeedbackInThePeriodIsWrittenIntoTheMapAndALayerWithoutAFeedbackTableIsRefused()
        {
            // The map MapServerName names (mapdrawing) published as an old map service; its layer 消火栓 is the configured hydrant
            // layer, whose feedback table (工单设备反馈配置表) the test makes.
            WorkflowData.Execute("IF OBJECT_ID('RV041消火栓反馈表') IS NULL CREATE TABLE RV041消火栓反馈表 (ID int IDENTITY(1,1) PRIMARY KEY, GIS编号 nvarchar(50), GIS图层 nvarchar(50), 反馈时间 datetime, 消防栓性质 nvarchar(50), 压力值 nvarchar(20))");
            // The table is kept between runs, so its rows are cleared first.
            WorkflowData.Execute("DELETE FROM RV041消火栓反馈表");
            // H1 has two feedbacks on the same day, the later being 市政消防 at 0.3. H2's feedback
            // falls outside the day queried.
            WorkflowData.Execute("INSERT INTO RV041消火栓反馈表 (GIS编号, GIS图层, 反馈时间, 消防栓性质, 压力值) VALUES ('H1', N'消火栓', '2037-05-01 08:00:00', N'封闭式小区', '0.1'), " +
                "('H1', N'消火栓', '2037-05-01 09:00:00', N'市政消防', '0.3'), ('H2', N'消火栓', '2037-05-03 09:00:00', N'市政消防', '0.5')");
            WorkflowData.Execute("DELETE FROM 工单设备反馈配置表 WHERE 图层名称 = N'消火栓'");
            WorkflowData.Execute("INSERT INTO 工单设备反馈配置表 (图层名称, 反馈表名, GIS图层) VALUES (N'消火栓', 'RV041消火栓反馈表', N'消火栓')");
            // The root 通用配置 is added only when the dictionary lacks one. The hydrant layer node
            // then goes under whichever root exists.
            bool madeRoot = Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置' AND PARENTID = -1")) == 0;
            if (madeRoot) WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410150, N'通用配置', '', -1)");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410151, N'消防栓图层配置', N'消火栓', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置' AND PARENTID = -1))");
            try
            {
                PatrolStandardRestTests.OnTheMap(() =>
                {
                    string doc = Path.Combine(GisMaps.Folder, "mapdrawing.json");
                    JObject map = JObject.Parse(File.ReadAllText(doc));
                    // Adds the fields 点类型 and 管网工作压 to the layer, so the sync has fields to write
                    // into.
                    foreach (string field in new[] { "点类型", "管网工作压" })
                        ((JArray)map["layers"].Single(l => (string)l["name"] == "消火栓")["fields"]).Add(new JObject { ["name"] = field, ["type"] = "civFieldTypeString" });
                    File.WriteAllText(doc, map.ToString());
                    JToken done = Call("GET", "SyncHydrantsFeedBack?startTime=" + Q("2037-05-01 00:00:00") + "&endTime=" + Q("2037-05-01 23:59:59") + "&isAll=false");
                    Assert.That((string)done["statusCode"], Is.EqualTo("0000"), (string)done["errMsg"]);
                    JToken[] hydrants = JObject.Parse(GisMaps.Read("mapdrawing"))["layers"].Single(l => (string)l["name"] == "消火栓")["features"].ToArray();
                    // H1 takes its latest feedback of the day, giving 市政 and 0.3, and H2 gets
                    // nothing.
                    Assert.That(hydrants.Select(f => (string)f["attributes"]["点类型"] + "/" + (string)f["attributes"]["管网工作压"]), Is.EqualTo(new[] { "市政/0.3", "/" }));
                    // Points the hydrant layer at a name with no feedback table configured, so the
                    // next sync is refused.
                    WorkflowData.Execute("UPDATE SYSDATADICTIONARY SET NODEVALUE = N'RV041无此层' WHERE NODEID = 410151");
                    JToken refused = Call("GET", "SyncHydrantsFeedBack?startTime=&endTime=&isAll=true");
                    Assert.That((string)refused["statusCode"] + (string)refused["errMsg"], Does.StartWith("0001获取消防栓反馈表失败"));
                });
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (410150, 410151)");
                WorkflowData.Execute("DELETE FROM 工单设备反馈配置表 WHERE 图层名称 = N'消火栓'");
                WorkflowData.Execute("DELETE FROM RV041消火栓反馈表");
            }
        }

        [Test]
        public void SurveyFaultsAreListedByDepartmentAndExportedFromTheEventBoxWithTheirRepairOrdersAndABadSortOrAnUnknownBusinessIsRefused()
        {
            // The repair system's orders (its linked server's 附属设施工单表, 附属设施事件表, 工单流程状态表) stand in this database.
            string key = Guid.NewGuid().ToString("N").Substring(0, 6);
            string caseNo = "RVPC-" + key, code = "RVPE-" + key, dept = "RV041所" + key, man = "RV041普查员" + key, biz = "RV041普查" + key, table = "RV041普查事件" + key, flow = "RV041普查流程" + key;
            // The flow ID is the user ID plus 1000, and the node ID ten times the user ID plus
            // one, keeping all three apart.
            int user = 4142000 + new Random().Next(900), flowId = user + 1000, node = user * 10 + 1;
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, @p1, @p2, N'正常')", user, man, "rvp" + key);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (@p0, @p1, 1, @p1, 1)", user, dept);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", user);
            // Two survey problems share one event code and work order and differ by GIS numbers
            // ending .1 and .2. Only the first has a repair remark and a reply.
            WorkflowData.Execute("INSERT INTO 普查问题上报事件表 (事件编号, 附属设施工单编号, GIS编号, 事件地址, 事件类型, 事件内容, 处理结果, 回复人, 回复时间, 维修备注, 上报人名称, 事件状态, 处理结果通知区所, 是否删除, 其他问题上报) " +
                "VALUES (@p0, @p1, @p0 + '.1', N'长江路2号', N'阀门', N'井盖破损', N'已修复', N'检查员', '2031-02-02 10:00:00', N'换盖', @p2, N'已处理', N'是', 0, N'无'), (@p0, @p1, @p0 + '.2', '', N'阀门', '', '', '', NULL, '', @p2, N'已处理', N'否', 0, '')", code, caseNo, man);
            WorkflowData.Execute("INSERT INTO 附属设施工单表 (工单编号, 故障原因, 设施口径, 设施编号) VALUES (@p0, N'井盖缺失', 'DN300', 'F-1')", caseNo);
            WorkflowData.Execute("INSERT INTO 附属设施事件表 (工单编号, 上报时间) VALUES (@p0, '2031-02-01 09:00:00')", caseNo);
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (工单编号, 是否结束, 结束时间) VALUES (@p0, 1, '2031-02-02 10:00:00')", caseNo);
            // A patrol area and a task in it, linked to the event code, give the road name RV041路.
            object area = WorkflowData.Scalar("INSERT INTO CIV_PATROL_AREA (NAME) VALUES (N'RV041路'); SELECT SCOPE_IDENTITY()");
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK (Code, AreaID) VALUES (@p0, @p1); INSERT INTO 工单事件工单关联表 (任务编号, 事件编号) VALUES (@p0, @p2)", "RVPT-" + key, area, code);
            // The event box of the test's own business: an event of its own table whose flow starts at a node some post may start.
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 是否置顶 int, 更新状态 nvarchar(50), 更新时间 datetime)");
            try
            {
                WorkflowData.Execute("INSERT INTO " + table + " (事件编号, 事件名称, 事件状态, 上报时间, 是否删除) VALUES (@p0, @p1, N'已处理', '2031-02-01 08:00:00', 0)", code, biz);
                WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, @p0, @p1, N'地址', N',业务系统', 1, 0)", biz, table);
                WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'case.html'); INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p1, @p0)", flow, biz);
                WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'RP', N'测试', 0, 1, @p2)", flowId, flow, DateTime.Now.Year);
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "VALUES (@p0, @p1, 1, N'上报', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1); INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p2)", node, flowId, user);

                // The test expects one fault row for the department's work order, sorted by 工单号.
                JToken ledger = Call("GET", "PC/FaultByDept?dept=" + Q(dept) + "&type=&dateFrom=2031-02-01&dateTo=2031-02-03&pageSize=10&pageIndex=1&sortFields=" + Q("工单号") + "&direction=desc");
                Assert.That((string)ledger["say"]["statusCode"], Is.EqualTo("0000"), ledger.ToString());
                JToken fault = ledger["getMe"].Single();
                // The fields come from the work order (故障原因, 设施口径, 设施编号), from its state row
                // (ended, so 已完成), from the event's report time and from the first problem's 维修备注.
                Assert.That(string.Join("/", new[] { "caseNo", "type1", "caliber", "equipNo", "caseStatus", "assignTime", "remark" }.Select(f => (string)fault[f])),
                    Is.EqualTo(caseNo + "/井盖缺失/DN300/F-1/已完成/2031-02-01 09:00:00/换盖"));
                // A sort field of 1 is refused with 1001.
                Assert.That((string)Call("GET", "PC/FaultByDept?dept=" + Q(dept) + "&type=&dateFrom=&dateTo=&pageSize=10&pageIndex=1&sortFields=1&direction=desc")["say"]["statusCode"], Is.EqualTo("1001"));

                // Builds the form for a business, with the event code to export.
                Func<string, string> form = business => "sysType=" + Q("业务系统") + "&businessType=" + Q(business) + "&PcEventCodeList=" + code;
                JToken export = JToken.Parse(Site.Post(Service + "EventManage/PcExportEventBoxInfo", form(biz), "application/x-www-form-urlencoded"));
                Assert.That((string)export["say"]["errMsg"], Is.Empty);
                // Both problems are exported, each with the work order's state, the patrol area's
                // name as road and the reporter's name.
                Assert.That(export["getMe"].Select(f => (string)f["gisNo"] + ":" + (string)f["caseStatus"] + ":" + (string)f["roadName"] + ":" + (string)f["reportMan"]).OrderBy(f => f),
                    Is.EqualTo(new[] { code + ".1:已完成:RV041路:" + man, code + ".2:已完成:RV041路:" + man }));
                JToken unknown = JToken.Parse(Site.Post(Service + "EventManage/PcExportEventBoxInfo", form(biz + "无"), "application/x-www-form-urlencoded"));
                // An unknown business gives an error message and no rows.
                Assert.That((string)unknown["say"]["errMsg"], Is.Not.Empty);
                Assert.That(unknown["getMe"], Is.Empty);
            }
            finally
            {
                WorkflowData.Execute("DROP TABLE " + table);
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p1; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p1", node, flowId);
                WorkflowData.Execute("DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 业务类型 = @p1", flow, biz);
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0; DELETE FROM FLOW_USERS WHERE 用户ID = @p0", user);
            }
        }

        [Test]
        public void TheRegionsAreTheMarkedFirstAndSecondLevelAreasAndTheLeakAreasThatStandAndARemovedLeakAreaIsLeftOut()
        {
            // The leak areas are read through the connection DB_JNWater (this database).
            string ring = "{\"rings\":[[[0,0],[10,0],[10,10],[0,0]]]}";
            // The mark names' prefixes 一级分区_ and 二级分区— put the marks at the first and second
            // level. SCOPE_IDENTITY returns each new ID.
            object first = WorkflowData.Scalar("INSERT INTO WebMapMarkTBL (markName, geometry, geometryType) VALUES (N'一级分区_东区', @p0, 'civGeometryPolygon'); SELECT SCOPE_IDENTITY()", ring);
            object second = WorkflowData.Scalar("INSERT INTO WebMapMarkTBL (markName, geometry, geometryType) VALUES (N'二级分区—第三分区', @p0, 'civGeometryPolygon'); SELECT SCOPE_IDENTITY()", ring);
            // The leak areas sit under an area named 第三分区, the same name as the second-level
            // mark's suffix.
            object parent = WorkflowData.Scalar("INSERT INTO CIV_PATROL_AREA (NAME, ISEXIST) VALUES (N'第三分区', 1); SELECT SCOPE_IDENTITY()");
            object leak = WorkflowData.Scalar("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, ISEXIST, ParentID) VALUES (N'RV041检漏区', @p0, 1, @p1); SELECT SCOPE_IDENTITY()", ring, parent);
            object removed = WorkflowData.Scalar("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, ISEXIST, ParentID) VALUES (N'RV041撤区', @p0, 0, @p1); SELECT SCOPE_IDENTITY()", ring, parent);
            try
            {
                JToken regions = Call("GET", "GisManage/GetRegionData");
                Assert.That((string)regions["say"]["statusCode"], Is.EqualTo("0000"), regions.ToString());
                // Entry 0 of the reply is the first level, 1 the second, and 2 the leak areas.
                Func<int, JToken[]> level = i => regions["getMe"][i]["regionData"].ToArray();
                Assert.That(level(0).Single(m => (string)m["id"] == first.ToString())["geometry"]["rings"], Is.Not.Empty);
                Assert.That(level(1).Select(m => (string)m["id"]), Does.Contain(second.ToString()));
                // Leak area IDs carry the prefix leak_.
                Assert.That((string)level(2).Single(m => (string)m["id"] == "leak_" + leak)["name"], Is.EqualTo("RV041检漏区"));
                // ISEXIST 0 keeps the removed area out.
                Assert.That(level(2).Select(m => (string)m["id"]), Does.Not.Contain("leak_" + removed));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM WebMapMarkTBL WHERE id IN (@p0, @p1); DELETE FROM CIV_PATROL_AREA WHERE ID IN (@p2, @p3, @p4)", first, second, parent, leak, removed);
            }
        }

        [Test]
        public void TheDmaPlatformsAreasAndTheirEvaluationsAreTakenAndCountedAndAWrongAuthorisationCodeIsRefused()
        {
            // The DMA platform (the HTTP stand-in's route) at the data dictionary's DMA接口配置; its areas replace AH_DMA_INFO's.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410160 AND 410162");
            // The dictionary gives the DMA platform's address and the authorisation code s041.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (410160, N'DMA接口配置', '', -1), " +
                "(410161, N'地址', 'http://127.0.0.1:8120/openapi/getgeofq.php', 410160), (410162, N'授权码', 's041', 410160)");
            // Builds a platform area record with fixed values and its list of status values.
            Func<string, int[], JObject> area = (id, status) => new JObject { ["id"] = id, ["name"] = "分区" + id, ["qx"] = 117.0, ["qy"] = 31.8, ["house"] = 120,
                ["mnf"] = 2.5, ["riqi"] = "2036-03-01", ["daysum"] = 300.0, ["avgpress"] = 0.3, ["bumen"] = "25", ["status"] = new JArray(status) };
            // RVD1's statuses are 1, 2, 3, 0, 2, and RVD2's are 1, 1, 1, 1, 3.
            JArray areas = new JArray(area("RVD1", new[] { 1, 2, 3, 0, 2 }), area("RVD2", new[] { 1, 1, 1, 1, 3 }));
            try
            {
                using (new SmsGateway("http://127.0.0.1:8120/").DmaPlatform("s041", areas))
                {
                    JToken done = Call("GET", "SynDailyDmaEvalInfo");
                    Assert.That((string)done["statusCode"], Is.EqualTo("0000"), (string)done["errMsg"]);
                    JToken info = Call("GET", "GetDmaEvalInfo");
                    JToken dma = info["dmaList"].Single(d => (string)d["id"] == "RVD1");
                    // The five statuses map in order to mnfAvgRate, flowPerPipe, flowPerService,
                    // ili and newLeakage.
                    Assert.That(new[] { "mnfAvgRate", "flowPerPipe", "flowPerService", "ili", "newLeakage", "house" }.Select(f => (int)dma[f]), Is.EqualTo(new[] { 1, 2, 3, 0, 2, 120 }));
                    // The area's qx and qy come back converted into planar x and y, rounded to
                    // whole units.
                    Assert.That(Math.Round((double)dma["x"]) + "/" + Math.Round((double)dma["y"]), Is.EqualTo("500000/3519675"));
                    // Each list counts the areas per status value 0 to 3. ili statuses 0 and 1
                    // give 1, 1, 0, 0, and newLeakage statuses 2 and 3 give 0, 0, 1, 1.
                    Assert.That(info["ili"].Select(s => (double)s["value"]), Is.EqualTo(new[] { 1.0, 1, 0, 0 }));
                    Assert.That(info["newLeakage"].Select(s => (double)s["value"]), Is.EqualTo(new[] { 0.0, 0, 1, 1 }));
                    // One day's analysis for RVD2 returns its mnf and daily sum.
                    JToken day = Call("GET", "QueryDmaAnalysisData?dmaid=RVD2&from=2036-03-01&to=2036-03-01").Single();
                    Assert.That((string)day["date"] + "/" + (double)day["mnf"] + "/" + (double)day["daySum"], Is.EqualTo("2036-03-01/2.5/300"));
                }
                // A wrong authorisation code in the dictionary makes the sync answer -1002.
                WorkflowData.Execute("UPDATE SYSDATADICTIONARY SET NODEVALUE = 'other' WHERE NODEID = 410162");
                using (new SmsGateway("http://127.0.0.1:8120/").DmaPlatform("s041", new JArray()))
                    Assert.That((string)Call("GET", "SynDailyDmaEvalInfo")["statusCode"], Is.EqualTo("-1002"));
                // The failed sync leaves the earlier areas in place.
                Assert.That(Call("GET", "GetDmaEvalInfo")["dmaList"].Select(d => (string)d["id"]).OrderBy(d => d), Is.EqualTo(new[] { "RVD1", "RVD2" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 410160 AND 410162");
            }
        }
    }
}
