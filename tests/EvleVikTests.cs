/*
 * Tests the evlevik service through JsonService on rows the fixture puts in. Repairs runs once and
 * first calls Remove, so rows left by an interrupted run do not double up. It then adds three
 * burst work orders EV-C1 to EV-C3, a 维修工程 flow with a site node and a review node, one worker, an
 * event table with its configuration, and case history rows. Remove runs again after all tests.
 * Every key starts with EV, so its LIKE deletes reach only these rows. Tests read the answer's
 * getMe list and totalRcdNum, and its say.statusCode on refusal. The SCADA test runs against
 * SmsGateway's ScadaPlatform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityInterface.Stubs;

namespace CityInterface.Tests
{
    /// <summary>
    /// 075_CityServerEvleVik at rest/services/evlevik.svc: the burst repairs counted by a column of their work orders,
    /// the repair overview box (the cases of the 维修工程 flow with their repair, its site workers, filtered by how the
    /// leak was found and by a drawn area), the field reports of asset edits counted by layer, and the sync of the
    /// station-tree monitoring platform (the HTTP stand-in's scada route) into the monitoring tables, on work orders,
    /// cases, reports and stations the tests put in.
    /// </summary>
    [TestFixture]
    public class EvleVikTests
    {
        const string Svc = "evlevik", EventName = "EV维修事件", EventTable = "EV_维修事件表";
        /// <summary>
        /// Worker and FlowId share a value, but one is a user id and the other a flow id, in
        /// different tables.
        /// </summary>
        const int FlowId = 7501, Site = 750101, Check = 750102, Worker = 7501;

        [OneTimeSetUp]
        public void Repairs()
        {
            Remove();
            // The order template fixes 完工时间, 管径, 漏水部位 and 复核情况说明. The parameters are the number,
            // the receive time, the position as "lng,lat", the material and the detection method.
            string order = "INSERT INTO 爆管抢修工程工单表 (工单编号, 接到报修时间, 完工时间, 爆管位置, 管径, 管材, 检漏方式, 漏水部位, 复核情况说明) VALUES (@p0, @p1, '2031-07-02', @p2, 'DN100', @p3, @p4, N'接口', N'已复核')";
            WorkflowData.Execute(order, "EV-C1", "2031-07-01", "120.05,30.05", "EV球墨铸铁", "EV听音");
            // EV-C2 shares C1's material but uses another detection method and lies far from the
            // other two.
            WorkflowData.Execute(order, "EV-C2", "2031-07-03", "120.50,30.50", "EV球墨铸铁", "EV相关仪");
            // EV-C3 is received two months after C1, so a one-month window leaves it out. Its
            // position lies next to C1's.
            WorkflowData.Execute(order, "EV-C3", "2031-09-01", "120.06,30.06", "EVPE", "EV听音");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'EV工')", Worker);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, N'维修工程', 1)", FlowId);
            // The site node is ordered 1 and the review node 2. The review node is set as the 审核
            // step just below.
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (@p0, @p2, 1, N'现场作业', 1), (@p1, @p2, 2, N'复核', 2)", Site, Check, FlowId);
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'维修工程', 'ev.html'); INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'维修工程', N'复核', N'审核')");
            // The event table is created here because 工单事件配置表 names it as the event main table for
            // EventName.
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (@p0, N'EV业务', @p1, N'地址', N',业务系统', 1, 1)", EventName, EventTable);
            foreach (string n in new[] { "1", "2", "3" })
            {
                WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 上报时间) VALUES (@p0, @p1, N'处理中', '2031-07-01')", "EV-E" + n, EventName);
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 事件名称, 工单编号, 流程名称, 是否结束) VALUES (@p0, @p1, @p2, N'维修工程', 0)", "EV-E" + n, EventName, "EV-C" + n);
                // Each case gets a finished site row and an open review row with 办结时间 NULL. For n
                // = 1 the IDs are 7501002 and 7501003, and for n = 2 they are 7501004 and 7501005,
                // so they never collide.
                WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 历史标志) VALUES (@p0, @p1, @p2, @p3, @p4, '2031-07-01', '2031-07-02', 0), (@p5, @p1, @p2, @p6, @p4, '2031-07-02', NULL, 0)",
                    7501000 + int.Parse(n) * 2, "EV-C" + n, FlowId, Site, Worker, 7501001 + int.Parse(n) * 2, Check);
            }
        }

        [OneTimeTearDown]
        public void Remove()
        {
            WorkflowData.Execute("DELETE FROM 爆管抢修工程工单表 WHERE 工单编号 LIKE 'EV-C%'; DELETE FROM FLOW_USERS WHERE 用户ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p1; DELETE FROM FLOWNODE WHERE 流程ID = @p1", Worker, FlowId);
            // DROP TABLE IF EXISTS does nothing when the table is absent, which is the case when
            // Remove runs before Repairs has made it.
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'维修工程'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'维修工程'; DROP TABLE IF EXISTS " + EventTable);
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单流程状态表 WHERE 工单编号 LIKE 'EV-C%'; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'EV-C%'", EventName);
            // Also clears the report rows and the layer configuration that individual tests add.
            WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_REPORT WHERE 工单编号 LIKE 'EV-R%'; DELETE FROM 工单设备编辑配置表 WHERE GIS图层 = N'EV阀门层'");
        }

        [Test]
        public void TheRepairsAreCountedByAColumnOfTheirWorkOrders()
        {
            // Grouped by 管材 within one month, C1 and C2 share a material and C3 falls outside,
            // which leaves a single group of 2.
            JToken answer = JsonService.Get(Svc, "CaseManage/GetCaseRepairInfo?type=" + JsonService.Q("管材") + "&dateFrom=2031-07-01&dateTo=2031-07-31");
            Assert.That(answer["getMe"].Select(r => (string)r["类型"] + "=" + (string)r["总数"]), Is.EqualTo(new[] { "EV球墨铸铁=2" }));
            // A column name carrying ";" is refused with EX1001, and the error sits under say.
            JToken refused = JsonService.Get(Svc, "CaseManage/GetCaseRepairInfo?type=" + JsonService.Q("管材;") + "&dateFrom=&dateTo=");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("EX1001"));
        }

        [Test]
        public void TheRepairBoxShowsEachCasesRepairAndKeepsThoseFoundInTheArea()
        {
            // {0} takes the detection method and {1} the drawn area. Every other filter is left
            // empty.
            string query = "CaseManage/GetRepairCaseOverviewBoxWithPaging?sortFields=" + JsonService.Q("工单编号") + "&direction=asc&sysType=" + JsonService.Q("业务系统") + "&eventType=" + JsonService.Q(EventName) +
                "&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=" + JsonService.Q("维修工程") +
                "&flowNodeName=&caseState=&userId=&inspectMode={0}&position=&caliber=&material=&leakMode=&leakPosition=&Reason=&eventArea={1}";
            // The ring spans lng 120.0–120.1 and lat 30.0–30.1. C1 at 120.05,30.05 and C3 at
            // 120.06,30.06 fall inside it, while C2 at 120.50,30.50 falls outside.
            string area = JsonService.Q("{\"rings\":[[[120.0,30.0],[120.1,30.0],[120.1,30.1],[120.0,30.1]]]}");
            JToken box = JsonService.Get(Svc, string.Format(query, JsonService.Q("EV听音"), area));
            // repairman is the worker who handled the site node, which is the same worker for
            // every case.
            Assert.That(box["getMe"].Select(c => (string)c["CaseNo"] + ":" + (string)c["inspectionMode"] + ":" + (string)c["repairman"]), Is.EqualTo(new[] { "EV-C1:EV听音:EV工", "EV-C3:EV听音:EV工" }), box.ToString());
            Assert.That((int)box["totalRcdNum"], Is.EqualTo(2));
            Assert.That(JsonService.Get(Svc, string.Format(query, JsonService.Q("EV相关仪"), area))["getMe"], Is.Empty, "EV-C2 lies outside the area");
            // An empty area turns the area filter off, so C2 is found by its detection method
            // alone.
            Assert.That(JsonService.Get(Svc, string.Format(query, JsonService.Q("EV相关仪"), ""))["getMe"].Select(c => (string)c["CaseNo"]), Is.EqualTo(new[] { "EV-C2" }));
        }

        [Test]
        public void TheFieldReportsOfAssetEditsAreCountedByLayer()
        {
            WorkflowData.Execute("INSERT INTO 工单设备编辑配置表 (图层名称, GIS图层) VALUES (N'EV阀门层', N'EV阀门层')");
            // R1 is not yet updated, R2 is updated, and R3 has state 无效. The counts expect R3 to
            // be left out and each of the other two to count once in its state.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (事件编号, 工单编号, 事件状态, 上报人名称, 上报时间, LayerName, Operation, IsUpdate) VALUES ('EV-R1', 'EV-R1', N'处理中', N'EV工', '2031-07-05', N'EV阀门层', N'修改', 0), ('EV-R2', 'EV-R2', N'处理中', N'EV工', '2031-07-06', N'EV阀门层', N'修改', 1), ('EV-R3', 'EV-R3', N'无效', N'EV工', '2031-07-06', N'EV阀门层', N'修改', 0)");
            string query = "GisUpdate/GetGISInfoListNum?updateState={0}&info=&operation=&dateFrom=2031-07-01&dateTo=2031-07-31&checkDateFrom=&checkDateTo=&userID=&editType=&citeName=";
            // Picks the count of the row whose Status is the layer name.
            Func<JToken, int> valves = states => (int)states.Single(s => (string)s["Status"] == "EV阀门层")["Num"];
            Assert.That(valves(JsonService.Get(Svc, string.Format(query, ""))["getMe"]), Is.EqualTo(1), "not yet updated, the invalid one left out");
            Assert.That(valves(JsonService.Get(Svc, string.Format(query, "1"))["getMe"]), Is.EqualTo(1));
            // With updateState 1 and the layer named, only R2 is listed.
            JToken list = JsonService.Get(Svc, "GisUpdate/GetGISInfoList?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("上报时间") + "&direction=asc&layerName=" + JsonService.Q("EV阀门层") +
                "&updateState=1&info=&operation=&dateFrom=2031-07-01&dateTo=2031-07-31&checkDateFrom=&checkDateTo=&userID=&citeName=");
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(1), list.ToString());
        }

        [Test]
        public void AReportWhoseAttributesRepeatAKeyIsExported()
        {
            // NewAtt names the attribute 口径 twice. The export must still succeed.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (事件编号, 工单编号, 事件状态, 上报人名称, 上报时间, LayerName, Operation, IsUpdate, NewAtt) VALUES ('EV-R9', 'EV-R9', N'处理中', N'EV工', '2031-08-05', N'EV导出层', N'修改', 0, N'口径:100,口径:200')");
            JToken export = JsonService.Get(Svc, "GisUpdate/ExportGISInfoListByQuery?layerName=" + JsonService.Q("EV导出层") + "&updateState=&operation=&dateFrom=&dateTo=&checkDateFrom=&checkDateTo=&citeName=");
            Assert.That((string)export["say"]["statusCode"], Is.EqualTo("0000"), export.ToString());
            Assert.That(export["getMe"].Count(), Is.EqualTo(1), "the file");
        }

        [Test]
        public void TheStationTreePlatformIsSyncedWithItsAccount()
        {
            // The first 8 hex digits of a new GUID give a station number that no earlier run used.
            string no = "EV" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var flow = new SmsGateway.ScadaSensor { Id = no + "_q", Name = "流量", Type = "流量", Unit = "m3/h" };
            flow.Values.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 3, 1, 8, 0, 0), 12.5));
            var stations = new List<SmsGateway.ScadaStation> { new SmsGateway.ScadaStation { StationNo = no, Name = "EV站", StationType = "流量站", Lng = 120.2, Lat = 30.2, Sensors = { flow } } };
            // With the arguments "city", "city", the sync succeeds and writes the sensor's only
            // value into SensorRealTime.
            using (new SmsGateway("http://127.0.0.1:8120/").ScadaPlatform("city", "city", stations))
            {
                JToken synced = JsonService.Get(Svc, "SyncScadaData");
                Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), synced.ToString());
                Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT LastValue FROM SensorRealTime WHERE SensorID = @p0", no + "_q")), Is.EqualTo(12.5));
            }
            // The same stations, but a different second argument, make the token request fail with
            // the message checked below.
            using (new SmsGateway("http://127.0.0.1:8120/").ScadaPlatform("city", "changed", stations))
            {
                JToken refused = JsonService.Get(Svc, "SyncScadaData");
                Assert.That((string)refused["errMsg"], Is.EqualTo("取令牌失败：用户名或密码错误"));
            }
        }
    }
}
