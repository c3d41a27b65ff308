/*
 * Seeds one station's events, work orders, purchase-order amounts, valve tasks and its own
 * maintenance business into the database, then calls the case service's report endpoints over HTTP
 * and checks the per-station numbers each returns for the January period, its Excel export and its
 * refusal of bad arguments. Data runs once before every test and first calls RemoveData, so rows
 * left by an aborted earlier run cannot double any count. RemoveData runs again after the last
 * test. The gathering-project tests build their own rows inside each test and share only that
 * final cleanup. Get and Post parse every reply as a JSON object, so an answer of any other shape
 * fails at the parse.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 302_TelnoDex's enterprise reports, counted per station, and its GIS gathering projects
    /// (Services/TelnoDex/REST/CaseManageREST.svc), through the started program, with a station, events,
    /// purchase orders, maintenance tasks, a project and a layer's configuration of the test's own.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TelnoDexReportsTests
    {
        /// <summary>
        /// Base path of the case service; every request helper in this class puts it in front of
        /// the endpoint name.
        /// </summary>
        const string Svc = "/Services/TelnoDex/REST/CaseManageREST.svc/";
        /// <summary>
        /// Every name carries a TD marker, so cleanup can delete exactly the rows and tables this
        /// fixture made and no one else's.
        /// </summary>
        const string Station = "站点_TD报表站", Care = "TD报表养护", TaskTable = "TD_报表任务表", AccountTable = "TD_报表台账表";
        /// <summary>
        /// Query string shared by the period-based reports. Every seeded row that should count
        /// falls strictly inside the two bounds, so the expected numbers do not depend on whether
        /// the service includes the last day.
        /// </summary>
        const string January = "dateFrom=2026-01-01&dateTo=2026-01-31";
        /// <summary>
        /// Organisation ID under which the station is registered in FLOW_GROUPS; RemoveData deletes
        /// the station by this ID, not by its name.
        /// </summary>
        const int StationId = 9517;

        /// <summary>
        /// Sends a GET to the service and parses the body as one JSON object; a reply that is an
        /// array or not JSON throws here instead of at an assertion.
        /// </summary>
        static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Svc + path));
        }

        /// <summary>
        /// Percent-encodes a query value. Station and business names are Chinese and must reach the
        /// service intact.
        /// </summary>
        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Inserts one event row into the given event table, handled by the test station. The three
        /// event tables used here are all expected to have these five columns. When updated is left
        /// out, null is passed for the update time.
        /// </summary>
        static void Event(string table, string code, string state, string reported, string updated = null)
        {
            WorkflowData.Execute("INSERT INTO " + table + " (事件编号, 事件状态, 上报时间, 更新时间, 处理站点) VALUES (@p0, @p1, @p2, @p3, @p4)",
                code, state, DateTime.Parse(reported), updated == null ? (object)null : DateTime.Parse(updated), Station);
        }

        [OneTimeSetUp]
        public void Data()
        {
            // Clearing first makes setup repeatable after an aborted run, because many inserts
            // below use fixed codes that the reports would otherwise count twice.
            RemoveData();
            // Registers the station under StationId with type 2. The event rows below name this
            // station as their handling station.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, @p1, 2)", StationId, Station);
            // Hazards: one left open from before January, one reported and handled in it, one reported
            // and still open, one void.
            Event("事件隐患上报表", "TDR-H1", "处理中", "2025-12-20");
            // Handled inside the period, so it counts as new and as finished.
            Event("事件隐患上报表", "TDR-H2", "已处理", "2026-01-10", "2026-01-12");
            // Reported inside the period and still open, so it counts as new and as still
            // outstanding.
            Event("事件隐患上报表", "TDR-H3", "处理中", "2026-01-15");
            // A void hazard, expected to be left out of every count.
            Event("事件隐患上报表", "TDR-H4", "无效", "2026-01-16");
            // A fault with its work order, whose purchase orders come to 150 less 30 deleted.
            Event("事件故障上报表", "TDR-F1", "处理中", "2026-01-05");
            // The fault's work order TDR-C1 is left unfinished (是否结束 0), which the repair report
            // later shows as one unfinished and none finished.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES ('TDR-F1', 'TDR-C1', N'TD报表故障', N'TD报表流程', 0)");
            // Two orders made and one deleted; the repair report is expected to add the made
            // amounts and subtract the deleted one: 100 + 50 − 30 = 120.
            foreach (var order in new[] { Tuple.Create("生成采购订单", 100m), Tuple.Create("生成采购订单", 50m), Tuple.Create("删除采购订单", 30m) })
            {
                // Each header row is dated inside the period and is not marked as a failed issue
                // (是否发料失败 0).
                WorkflowData.Execute("INSERT INTO CIV_SAP_耗材记录表 (工单编号, 操作类型, 操作时间, 是否发料失败) VALUES ('TDR-C1', @p0, @p1, 0)", order.Item1, new DateTime(2026, 1, 6));
                // Takes the newest header ID of TDR-C1 so each detail row points at the header
                // just inserted. This holds because the loop inserts exactly one header before
                // each detail.
                WorkflowData.Execute("INSERT INTO CIV_SAP_耗材记录明细表 (PID, 金额) VALUES (@p0, @p1)",
                    Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_SAP_耗材记录表 WHERE 工单编号 = 'TDR-C1'")), order.Item2);
            }
            // A third-party supervision order finished in January, and two valve tasks of the station ending in it, one done.
            Event("第三方施工事件表", "TDR-T1", "处理中", "2026-01-02");
            // The supervision work order TDR-C3 is registered in the third-party order table, so
            // the case report can count it.
            WorkflowData.Execute("INSERT INTO 第三方施工工单表 (工单编号) VALUES ('TDR-C3')");
            // The order's flow 施工管控流程 is marked ended with an end time inside the period, which
            // makes it the one 第三方管控单 the case report expects.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 是否结束, 结束时间) VALUES ('TDR-T1', 'TDR-C3', N'施工管控流程', 1, @p0)", new DateTime(2026, 1, 8));
            // One valve of the station in the valve ledger; the tasks below are tied to it by its
            // ID.
            WorkflowData.Execute("INSERT INTO 阀门台账表 (设备名称, 所属站点) VALUES (N'TD报表阀', @p0)", Station);
            // The first pass makes a done task and the second an undone one.
            foreach (int done in new[] { 1, 0 })
            {
                // INSERT … SELECT adds one task for every valve of the station in 阀门台账表. Only one
                // valve is seeded, so the loop gives exactly two tasks, both ending inside the
                // period.
                WorkflowData.Execute("INSERT INTO 阀门任务表 (计划ID, 是否完成, 结束时间) SELECT ID, @p0, @p1 FROM 阀门台账表 WHERE 所属站点 = @p2", done, new DateTime(2026, 1, 25), Station);
            }
            // A maintenance business with two tasks of a device of the station in January, one done,
            // and one task that was removed.
            WorkflowData.Execute("CREATE TABLE " + TaskTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 计划ID int, 是否存在 int, 是否完成 varchar(10), 开始时间 datetime, 结束时间 datetime)");
            // The maintenance business gets its own task and ledger tables. 设备养护配置表 links them
            // under the name Care, and RemoveData drops them.
            WorkflowData.Execute("CREATE TABLE " + AccountTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), 所属站点 nvarchar(50))");
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备任务表, 设备台账表) VALUES (@p0, @p1, @p2)", Care, TaskTable, AccountTable);
            // The single ledger row of a freshly created IDENTITY(1,1) table gets ID 1, which is
            // the plan ID the tasks below use.
            WorkflowData.Execute("INSERT INTO " + AccountTable + " (设备名称, 所属站点) VALUES (N'TD阀', @p0)", Station);
            // Three tasks of that device: present and done, present and not done, and removed
            // (是否存在 0) but done. Only the first two should count, giving 2 tasks, 1 done, 50%.
            foreach (var task in new[] { Tuple.Create(1, "1"), Tuple.Create(1, "0"), Tuple.Create(0, "1") })
            {
                WorkflowData.Execute("INSERT INTO " + TaskTable + " (计划ID, 是否存在, 是否完成, 开始时间, 结束时间) VALUES (1, @p0, @p1, @p2, @p3)",
                    task.Item1, task.Item2, new DateTime(2026, 1, 3), new DateTime(2026, 1, 20));
            }
        }

        [OneTimeTearDown]
        public void RemoveData()
        {
            // Valve tasks are deleted before their ledger rows, because the subquery finds the
            // tasks through the ledger IDs of the station.
            WorkflowData.Execute("DELETE FROM 阀门任务表 WHERE 计划ID IN (SELECT ID FROM 阀门台账表 WHERE 所属站点 = @p0)", Station);
            WorkflowData.Execute("DELETE FROM 阀门台账表 WHERE 所属站点 = @p0", Station);
            WorkflowData.Execute("DELETE FROM 第三方施工工单表 WHERE 工单编号 = 'TDR-C3'");
            foreach (string table in new[] { "事件隐患上报表", "事件故障上报表", "第三方施工事件表" })
            {
                // All three event tables are cleared by the handling station, so every event that
                // Event inserted goes, whatever its code.
                WorkflowData.Execute("DELETE FROM " + table + " WHERE 处理站点 = @p0", Station);
            }
            WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 IN ('TDR-C1', 'TDR-C3')");
            // Details go before their headers for the same reason: they are found through the
            // header IDs of TDR-C1.
            WorkflowData.Execute("DELETE FROM CIV_SAP_耗材记录明细表 WHERE PID IN (SELECT ID FROM CIV_SAP_耗材记录表 WHERE 工单编号 = 'TDR-C1')");
            WorkflowData.Execute("DELETE FROM CIV_SAP_耗材记录表 WHERE 工单编号 = 'TDR-C1'");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", StationId);
            WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", Care);
            // DROP TABLE IF EXISTS lets teardown, and the cleanup at the start of setup, run even
            // when the tables were never made.
            WorkflowData.Execute("DROP TABLE IF EXISTS " + TaskTable);
            WorkflowData.Execute("DROP TABLE IF EXISTS " + AccountTable);
            // The gathering tests leave their rows in place, so their reports, projects and layer
            // configuration are also removed here.
            WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_REPORT WHERE 工单编号 IN ('TDG-C1', 'TDG-C2')");
            WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_PROJECT WHERE 工单编号 = 'TDG-C1'");
            WorkflowData.Execute("DELETE FROM 工单设备编辑配置表 WHERE 图层名称 = @p0", GatherLayer);
            WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", GatherTable);
        }

        [Test]
        public void TheHazardsOfEachStationAreCountedOverThePeriod()
        {
            // Hazard counts for every station come back as a list, one row per station.
            JObject answer = Get("EnterpriseHiddenDangerinfo?" + January);
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            // Single fails if the station is missing or listed twice.
            JToken row = answer["getMe"].Single(r => (string)r["站点"] == Station);
            // Expected for the period: 上阶段遗留 1 (H1, reported before it and still open), 新增隐患 2 (H2
            // and H3; the void H4 is left out), 完成隐患 1 (H2), 遗留隐患 2 (H1 and H3) and 超期未处理 2.
            Assert.That(new[] { "上阶段遗留", "新增隐患", "完成隐患", "遗留隐患", "超期未处理" }.Select(c => (int)row[c]), Is.EqualTo(new[] { 1, 2, 1, 2, 2 }), row.ToString());
            // The export answers with a file name as the first element of getMe; only its .xlsx
            // extension is checked.
            Assert.That((string)Get("ExportEnterpriseHiddenDangerinfo?" + January)["getMe"][0], Does.EndWith(".xlsx"));

            // An unparseable start date with an empty end date is expected to give the argument
            // error 1001.
            Assert.That((string)Get("EnterpriseHiddenDangerinfo?dateFrom=someday&dateTo=")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void TheEventsOfAStationAreCountedByKind()
        {
            // With a station named, the answer holds a single row for it.
            JObject answer = Get("GetEnterpriseEventReportList?" + January + "&station=" + Q(Station));
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            JToken row = answer["getMe"].Single();
            // Expected: 4 events in all, 2 hazards (H2 and H3 reported in the period; H1 is
            // earlier and H4 void), 1 fault (F1), 1 third-party event (T1), no emergency events.
            Assert.That(new[] { "事件总数", "隐患事件", "故障事件", "第三方施工事件", "险情事件" }.Select(c => (int)row[c]), Is.EqualTo(new[] { 4, 2, 1, 1, 0 }), row.ToString());
            Assert.That((string)Get("ExportEnterpriseEventReportList?" + January + "&station=" + Q(Station))["getMe"][0], Does.EndWith(".xlsx"));

            // A station that does not exist is refused with 1002 and a null getMe, not an empty
            // list.
            JObject refused = Get("GetEnterpriseEventReportList?" + January + "&station=" + Q("站点_TD无此站"));
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1002"));
            Assert.That(refused["getMe"].Type, Is.EqualTo(JTokenType.Null));
        }

        [Test]
        public void TheTasksOfAStationAreItsEventsFinishedOrdersAndItsDevicesTasks()
        {
            JObject answer = Get("GetEnterpriseCaseReportList?" + January + "&station=" + Q(Station));
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            JToken row = answer["getMe"].Single();
            // 任务总数 2 is the finished supervision order plus the one done valve task; no patrol
            // order was seeded.
            Assert.That(new[] { (int)row["第三方管控单"], (int)row["第三方巡视单"], (int)row["任务总数"] }, Is.EqualTo(new[] { 1, 0, 2 }), "the order and the task done: " + row);
            // The valve figures 1/1/2 come from the two valve tasks, one done; the station has no
            // regulator tasks, so those figures are 0/0/0.
            Assert.That((string)row["阀门养护"] + " " + (string)row["调压器养护"], Is.EqualTo("1/1/2 0/0/0"));
            Assert.That((string)Get("ExportEnterpriseCaseReportList?" + January + "&station=" + Q(Station))["getMe"][0], Does.EndWith(".xlsx"));

            // An end date that is not a date gives 1001, even with the station left empty.
            Assert.That((string)Get("GetEnterpriseCaseReportList?dateFrom=2026-01-01&dateTo=later&station=")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void TheRepairsOfAStationCarryTheirPurchaseOrders()
        {
            // The repair report is asked for the event name 维修 and user 0.
            JObject answer = Get("EnterpriseRepairRemoveChangeinfo?" + January + "&station=" + Q(Station) + "&eventName=" + Q("维修") + "&userID=0");
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            JToken row = answer["getMe"].Single();
            // The fault F1 is the one new event; its work order is still open, so one unfinished
            // and none finished.
            Assert.That(new[] { (int)row["新增事件"], (int)row["未完成"], (int)row["已完成"] }, Is.EqualTo(new[] { 1, 1, 0 }), row.ToString());
            // Read as a double because the amount is a decimal sum: 100 + 50 − 30 = 120.
            Assert.That((double)row["采购订单金额"], Is.EqualTo(120), "the orders made less those deleted");
            Assert.That((string)Get("ExportEnterpriseRepairRemoveChangeinfo?" + January + "&station=" + Q(Station) + "&eventName=" + Q("维修") + "&userID=0")["getMe"][0], Does.EndWith(".xlsx"));

            // An empty station with the event name 巡检 is refused with 1001.
            Assert.That((string)Get("EnterpriseRepairRemoveChangeinfo?" + January + "&station=&eventName=" + Q("巡检") + "&userID=0")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void TheMaintenanceTasksOfAStationsDevicesAreCountedWithTheirRate()
        {
            // Care is the business configured in setup; the service finds its task and ledger
            // tables through 设备养护配置表.
            JObject answer = Get("EnterpriseEquipmentsMaintenance?" + January + "&equipmentType=" + Q(Care));
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            JToken row = answer["getMe"].Single(r => (string)r["站点"] == Station);
            // Joined as one string so the rate's formatting is checked too: 1 of 2 done gives 50%.
            Assert.That((string)row["任务总数"] + "/" + (string)row["已完成"] + "/" + (string)row["完成率"], Is.EqualTo("2/1/50%"), "the removed task is not counted: " + row);
            Assert.That((string)Get("ExportEnterpriseEquipmentsMaintenance?" + January + "&equipmentType=" + Q(Care))["getMe"][0], Does.EndWith(".xlsx"));

            // A business name with no configuration is refused with 1003.
            Assert.That((string)Get("EnterpriseEquipmentsMaintenance?" + January + "&equipmentType=" + Q("TD无此养护"))["say"]["statusCode"], Is.EqualTo("1003"));
        }

        /// <summary>
        /// Fixed codes shared by the gathering tests and by RemoveData, which deletes by them.
        /// </summary>
        const string GatherCase = "TDG-C1", GatherLayer = "TD采集阀门层", GatherTable = "TD_采集反馈表";

        /// <summary>
        /// Posts a raw JSON body to a service endpoint and parses the reply as a JSON object.
        /// </summary>
        static JObject Post(string path, string body)
        {
            return JObject.Parse(Site.Post(Svc + path, body));
        }

        /// <summary>
        /// Makes a fresh gathering project for GatherCase and returns its ID. It first deletes any
        /// earlier project of that case and that project's GIS data, so the lookup by 工单编号 finds
        /// exactly the row just inserted.
        /// </summary>
        static int GatherProject()
        {
            WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_REPORT WHERE ProjectID IN (SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 工单编号 = @p0)", GatherCase);
            WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_PROJECT WHERE 工单编号 = @p0", GatherCase);
            // The project's reporter and gatherer are the same user, by whose name the unfinished
            // list is later filtered.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_PROJECT (事件编号, 工单编号, 工程名称, 上报人名称, 采集人名称, 上报时间) VALUES ('TDG-E1', @p0, N'TD采集工程', N'TD采集甲', N'TD采集甲', @p1)", GatherCase, DateTime.Now);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 工单编号 = @p0", GatherCase));
        }

        [Test]
        public void AGatheringProjectKeepsItsGisDataUntilFinishedAndExported()
        {
            int project = GatherProject();
            // The stored point comes back with its new ID, which the update below needs.
            JObject posted = Post("PostSingleGISData?projectID=" + project, "{\"GeomType\":\"管点\",\"Operation\":\"新增\",\"NewGeom\":\"1,2\",\"LayerName\":\"TD阀门\",\"NewAtt\":\"口径:100\"}");
            Assert.That((string)posted["say"]["statusCode"], Is.EqualTo("0000"), posted.ToString());
            int point = (int)posted["getMe"][0]["ID"];
            // Two lines in one batch; this endpoint puts its status at the top level, not under
            // say.
            Assert.That((string)Post("PostGISDatas?projectID=" + project, "[{\"GeomType\":\"管线\",\"NewGeom\":\"1,2;3,4\"},{\"GeomType\":\"管线\",\"NewGeom\":\"3,4;5,6\"}]")["statusCode"], Is.EqualTo("0000"));
            JToken data = Get("GetGisProject?caseNo=" + GatherCase)["getMe"][0];
            // Data come back in upload order, the point first and then the two lines.
            Assert.That(data["gisDatas"].Select(d => (string)d["GeomType"] + (string)d["NewGeom"]), Is.EqualTo(new[] { "管点1,2", "管线1,2;3,4", "管线3,4;5,6" }), data.ToString());
            Assert.That((string)data["gisDatas"][0]["事件编号"], Is.EqualTo("TDG-E1"), "a data of the project's event");

            // The point is moved to 7,8 and given a new calibre; this endpoint answers with a
            // numeric ResultCode, 200 on success.
            Assert.That((int)Post("UpdateGISData", "{\"ID\":" + point + ",\"GeomType\":\"管点\",\"NewGeom\":\"7,8\",\"NewAtt\":\"口径:150\"}")["ResultCode"], Is.EqualTo(200));
            // Deletes the third entry, the second line.
            Assert.That((int)Get("DeleteGISData?ID=" + (int)data["gisDatas"][2]["ID"])["ResultCode"], Is.EqualTo(200));
            // Reading by the project's event code should give the same data: the moved point and
            // the one remaining line.
            data = Get("GetGisProjectByEventCode?eventCode=TDG-E1")["getMe"][0];
            Assert.That(data["gisDatas"].Select(d => (string)d["NewGeom"] + (string)d["NewAtt"]), Is.EqualTo(new[] { "7,8口径:150", "1,2;3,4" }), data.ToString());

            // A lambda so the same query can run before and after the project is finished.
            Func<JToken> unfinished = () => Get("GetUnfinishedGisProjectWithPaging?pageSize=10&pageIndex=1&reporter=" + Q("TD采集甲"))["getMe"];
            Assert.That(unfinished().Select(p => (int)p["ID"]), Is.EqualTo(new[] { project }));
            // Finishing stores the bounding rectangle and should drop the project from the
            // unfinished list.
            Assert.That((int)Get("SetPoj2Finished?ID=" + project + "&BoundRect=" + Q("0,0,10,10"))["ResultCode"], Is.EqualTo(200));
            Assert.That(unfinished(), Is.Empty);
            // Marks the project as exported; the reread below checks the rectangle, the finished
            // flag and the export flag together.
            Assert.That((int)Get("SetGisPojHasExported?caseno=" + GatherCase)["ResultCode"], Is.EqualTo(200));
            data = Get("GetGisProject?caseNo=" + GatherCase)["getMe"][0];
            Assert.That((string)data["BoundRect"] + "/" + (int)data["IsGatherFinish"] + "/" + (string)data["IsExportedPointLineTable"], Is.EqualTo("0,0,10,10/1/1"));

            // Deletion checks the project against the work order: a project ID with another case
            // number is refused with -100.
            Assert.That((int)Get("DelPojAllGisData?caseno=TDG-other&pojID=" + project)["ResultCode"], Is.EqualTo(-100), "not the work order's project");
            Assert.That((int)Get("DelPojAllGisData?caseno=" + GatherCase + "&pojID=" + project)["ResultCode"], Is.EqualTo(200));
            Assert.That(Get("GetGisProject?caseNo=" + GatherCase)["getMe"][0]["gisDatas"], Is.Empty);

            // The remaining refusals: an unknown project, an unknown case, a page size that is not
            // a number, an unknown project to finish, and a doing-box query without an event.
            Assert.That((string)Post("PostSingleGISData?projectID=0", "{\"GeomType\":\"管点\"}")["say"]["statusCode"], Is.EqualTo("1002"));
            Assert.That((string)Get("GetGisProject?caseNo=TDG-none")["say"]["statusCode"], Is.EqualTo("1002"));
            Assert.That((string)Get("GetUnfinishedGisProjectWithPaging?pageSize=x&pageIndex=1&reporter=")["say"]["statusCode"], Is.EqualTo("1001"));
            Assert.That((int)Get("SetPoj2Finished?ID=0&BoundRect=")["ResultCode"], Is.EqualTo(-100));
            Assert.That((string)Get("GetStardEventDoingBoxByEventID?userID=" + WorkflowData.UserA + "&flowName=&flowNode=&eventID=")["say"]["statusCode"], Is.EqualTo("1001"), "no event asked");
        }

        [Test]
        public void AWorkOrdersGisEditKeepsTheAttributesUnderTheLayersFieldNames()
        {
            // Clears this test's rows first, so a rerun starts from a single report of TDG-C2.
            WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_REPORT WHERE 工单编号 = 'TDG-C2'");
            WorkflowData.Execute("DELETE FROM 工单设备编辑配置表 WHERE 图层名称 = @p0", GatherLayer);
            WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", GatherTable);
            // An edit report of the layer with no attributes yet; the edit below fills them.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (工单编号, LayerName, Operation, NewGeom, NewAtt) VALUES ('TDG-C2', @p0, N'编辑', '1,1', '')", GatherLayer);
            // The layer's configuration has an empty field set and points at GatherTable as its
            // feedback table.
            WorkflowData.Execute("INSERT INTO 工单设备编辑配置表 (图层名称, 反馈表名, 字段集, GIS图层, 图层类型, 所属站点) VALUES (@p0, @p1, '', 'TD_GIS阀门', 1, '')", GatherLayer, GatherTable);
            // Field name and alias pairs: 口径 is shown as 管径 and 材质 as 材料, in that display order.
            foreach (var field in new[] { Tuple.Create("口径", "管径", 1), Tuple.Create("材质", "材料", 2) })
            {
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 显示顺序) VALUES (@p0, @p1, @p2, @p3)", GatherTable, field.Item1, field.Item2, field.Item3);
            }

            // The values are sent under their aliases. They are expected to be stored under the
            // field names, 管径 200 as 口径:200 and 材料 钢 as 材质:钢, and the geometry is replaced by xy.
            JObject edited = Post("EditGISAttrs?caseNO=TDG-C2&xy=" + Q("5,6"), "[{\"FieldName\":\"管径\",\"FieldValue\":\"200\"},{\"FieldName\":\"材料\",\"FieldValue\":\"钢\"}]");
            Assert.That((int)edited["ResultCode"], Is.EqualTo(200), edited.ToString());
            Assert.That(WorkflowData.Scalar("SELECT NewGeom + '|' + NewAtt FROM CIV_PATROL_ATT_REPORT WHERE 工单编号 = 'TDG-C2'"), Is.EqualTo("5,6|口径:200,材质:钢"));
            // A case with no report is refused with -100.
            Assert.That((int)Post("EditGISAttrs?caseNO=TDG-none&xy=1", "[]")["ResultCode"], Is.EqualTo(-100));

            // The layer's configuration with no field set takes every field of its feedback table.
            JObject configs = Get("GetGISDeviceConfigList?userId=");
            Assert.That((string)configs["say"]["statusCode"], Is.EqualTo("0000"), configs.ToString());
            JToken layer = configs["getMe"].Single(c => (string)c["alias"] == GatherLayer);
            // layerName comes from the GIS图层 column, and fileds, spelled as the service serves it,
            // lists the feedback table's fields in display order.
            Assert.That((string)layer["layerName"] + "/" + (string)layer["fileds"], Is.EqualTo("TD_GIS阀门/口径,材质"));
        }
    }
}
