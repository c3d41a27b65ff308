/*
 * Tests the VELRONIA REST service by calling it over HTTP with f=json and checking both the JSON
 * answers and the rows it writes. One department and one guard with fixed IDs are created once for
 * the whole fixture. Clean removes everything keyed with VL- or addressed at VL路, both before that
 * setup and after all tests, so leftovers from an earlier run cannot block the fixed-ID inserts.
 * Danger builds a hidden danger, its order and the guard's doing case for several tests. Tests
 * that add configuration rows or tables remove them in finally blocks.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 100_CitySvrBizVELRONIA (Services/CitySvr_Biz_VELRONIA/REST/BizVELRONIARest.svc; asked for JSON with f=json): a
    /// guard's arrival at a hidden danger's order (the fence report, the doing orders' coordinates, the arrivals and their
    /// check), the opinions and feedbacks on a hidden danger, the valves a valve order opens and closes, and the events its
    /// attribute audits, leak sync and temporary events report through the mobile service's plug-in (259's, into EVENTINFO).
    /// Its own department (kind 1) and guard: 10000 and 10001 (护管甲).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BizVelroniaTests
    {
        const string Svc = "/Services/CitySvr_Biz_VELRONIA/REST/BizVELRONIARest.svc/";
        /// <summary>
        /// Both IDs are inserted explicitly into the user and group tables, and Clean deletes by
        /// them.
        /// </summary>
        const int Depart = 10000, Guard = 10001;

        static JObject Get(string path)
        {
            // Appends f=json after "?" or "&" as the path needs. "GetAllDoingCaseCoor" becomes
            // "…?f=json", while "GetValveOrderInfo?eventCode=…" gets "&f=json".
            return JObject.Parse(Site.Get(Svc + path + (path.Contains("?") ? "&" : "?") + "f=json"));
        }

        static JObject Post(string path, JToken body)
        {
            // The same query handling as Get; the JSON token is sent as its text.
            return JObject.Parse(Site.Post(Svc + path + (path.Contains("?") ? "&" : "?") + "f=json", body.ToString()));
        }

        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Converts the first column of the first row to int. The tests use it both for IDs and for
        /// COUNT(*) results.
        /// </summary>
        static int Id(string sql, params object[] values)
        {
            return Convert.ToInt32(WorkflowData.Scalar(sql, values));
        }

        [OneTimeSetUp]
        public void Guards()
        {
            Clean();
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, N'护管甲', 'vl.a')", Guard);
            // The department is of kind 1 with code '1-10000' and 级别 1. Its name, VL-一站, is what
            // the arrival list reports as the group.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (@p0, N'VL-一站', 1, '1-10000', 1)", Depart);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", Guard, Depart);
        }

        [OneTimeTearDown]
        public void Clean()
        {
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", Guard);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", Guard);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", Depart);
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 LIKE 'VL-%'");
            // These tables are keyed by 事件编号, and every test event number starts with VL-.
            foreach (string table in new[] { "绍兴隐患事件表", "绍兴隐患处置意见表", "工单流程状态表", "开关阀指令事件表", "开关阀指令执行记录表" })
                WorkflowData.Execute("DELETE FROM " + table + " WHERE 事件编号 LIKE 'VL-%'");
            // These tables are keyed by 工单编号, which Danger always starts with VL-GD.
            foreach (string table in new[] { "绍兴隐患工单表", "绍兴隐患到位表", "绍兴隐患反馈表" })
                WorkflowData.Execute("DELETE FROM " + table + " WHERE 工单编号 LIKE 'VL-%'");
            // Patrol events, audits and leak details get generated IDs, so they are found by their
            // address, pipe or device prefix instead.
            WorkflowData.Execute("DELETE FROM EVENTINFO WHERE EVENTADDR LIKE 'VL路%'; DELETE FROM PATROL_EVENTINFO WHERE PIPEID0 LIKE 'VL-%'; DELETE FROM ATTR_AUDIT WHERE 设备标识 LIKE 'VL-%'");
            WorkflowData.Execute("DELETE FROM JIANLOUDETAIL WHERE 管线位置 LIKE 'VL路%'; DELETE FROM 绍兴检漏事件表 WHERE 管线位置 LIKE 'VL路%'; DELETE FROM 绍兴临时事件表 WHERE 地址 LIKE 'VL路%'");
        }

        /// <summary>The patrol event (EVENTINFO) of an ID: its source, type, content, address, position, reporter and reporter's ID.</summary>
        static string PatrolEvent(object id)
        {
            // In SQL Server, "+" makes the whole string NULL when any column is NULL, and
            // Convert.ToString turns that into an empty string. A missing field therefore fails
            // the comparison as a whole, while an empty one shows as nothing between two bars.
            return Convert.ToString(WorkflowData.Scalar("SELECT EVENT_SOURCE + '|' + EVENT_TYPEID + '|' + EVENTDESC + '|' + EVENTADDR + '|' + PATROLPOSITION + '|' + REPORTER + '|' + REPORTERID FROM EVENTINFO WHERE EVENT_ID = @p0", id));
        }

        /// <summary>A hidden danger (事件编号 VL-YHn) with its order (VL-GDn) at the guard's hand.</summary>
        static void Danger(int n)
        {
            // The event's 坐标位置 100,200 and 区域位置 0,0,1,1 are the values the arrival report sends
            // back as XY and Area.
            WorkflowData.Execute("INSERT INTO 绍兴隐患事件表 (事件编号, 事件名称, 事件类型, 隐患位置, 坐标位置, 区域位置, 事件状态) VALUES (@p0, N'隐患事件', N'隐患点', N'VL路2号', '100,200', '0,0,1,1', N'处理中')", "VL-YH" + n);
            // This row links the hidden danger's event number to its order number, and the order
            // is looked up through it.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间) VALUES (@p0, @p1, N'绍兴隐患事件', N'隐患处置', GETDATE())", "VL-YH" + n, "VL-GD" + n);
            WorkflowData.Execute("INSERT INTO 绍兴隐患工单表 (工单编号) VALUES (@p0)", "VL-GD" + n);
            // The doing case's ID0 is 1000000 + n, so each n gets its own row; Danger(1) gives
            // 1000001. The case is handled by the guard.
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 承办人ID, 承办人) VALUES (@p0, @p1, @p2, N'护管甲')", 1000000 + n, "VL-GD" + n, Guard);
        }

        [Test]
        public void AGuardsArrivalInTheFenceIsRecordedListedAndChecked()
        {
            Danger(1);
            // ArriveXY lies half a unit off the order's XY.
            var arrival = new JObject { ["CaseNo"] = "VL-GD1", ["XY"] = "100,200", ["Area"] = "0,0,1,1", ["UserID"] = Guard, ["UserName"] = "护管甲", ["ArriveTime"] = "2031-05-05 09:00:00", ["ArriveXY"] = "100.5,200.5" };
            JObject reported = Post("ReportInFence", arrival);
            Assert.That((int)reported["ResultCode"], Is.EqualTo(200), reported.ToString());
            Assert.That(WorkflowData.Scalar("SELECT 是否已到位 FROM 绍兴隐患事件表 WHERE 事件编号 = 'VL-YH1'").ToString(), Is.EqualTo("1"));
            arrival["CaseNo"] = "";
            // An empty case number is refused before any table is touched.
            Assert.That((int)Post("ReportInFence", arrival)["ResultCode"], Is.Not.EqualTo(200), "no order");
            arrival["CaseNo"] = "VL-无此工单";
            // An order number tied to no hidden danger fails at the event-table update.
            Assert.That((string)Post("ReportInFence", arrival)["ResultMessage"], Does.Contain("更新事件表失败"), "an order of no hidden danger");

            JObject doing = Get(Guard + "/GetAllDoingCaseCoor");
            // The exact one-element list holds because it is read before Danger(4) below adds a
            // second doing case for the same guard.
            Assert.That(doing["DataList"].Select(d => (string)d["CaseNo"] + "@" + (string)d["XY"]), Is.EqualTo(new[] { "VL-GD1@100,200" }), doing.ToString());
            // The user segment "x" is not a number, so the request is refused.
            Assert.That((int)Get("x/GetAllDoingCaseCoor")["ResultCode"], Is.Not.EqualTo(200));

            JObject arrivals = Get("GetHiddenDangerArriveInfo?id=&eventCode=VL-YH1");
            JToken got = arrivals["getMe"].Single();
            Assert.That((string)got["group"], Is.EqualTo("VL-一站"), arrivals.ToString());
            Assert.That((string)got["address"], Is.EqualTo("VL路2号"));
            Assert.That((string)got["arriveStatus"], Is.EqualTo("已到位"));
            // The arrival row's own ID, taken from the listing, picks the row whose status is
            // changed.
            Get("UpdateArriveStatus?id=" + (string)got["ID"] + "&arriveStatus=" + Q("无效到位"));
            Assert.That((string)Get("GetHiddenDangerArriveInfo?id=" + (string)got["ID"] + "&eventCode=")["getMe"].Single()["arriveStatus"], Is.EqualTo("无效到位"));
            // An unknown event may come back as an empty array, a null or a bare value, and all of
            // these are accepted as no arrivals.
            Assert.That(Get("GetHiddenDangerArriveInfo?id=&eventCode=VL-无此事件")["getMe"], Is.Empty.Or.Null.Or.InstanceOf<JValue>());

            // The day's reset: a hidden danger not yet dealt with is to be reached again, one dealt with keeps its arrival.
            Danger(4);
            // VL-YH4 is marked reached, fed back and 已处理, while VL-YH1 stays 处理中.
            WorkflowData.Execute("UPDATE 绍兴隐患事件表 SET 是否已到位 = '1', 是否已反馈 = '1', 事件状态 = N'已处理' WHERE 事件编号 = 'VL-YH4'");
            Get("UpdateArriveFeedState");
            Assert.That(WorkflowData.Scalar("SELECT 是否已到位 FROM 绍兴隐患事件表 WHERE 事件编号 = 'VL-YH1'").ToString(), Is.EqualTo("0"));
            Assert.That(WorkflowData.Scalar("SELECT 是否已反馈 FROM 绍兴隐患事件表 WHERE 事件编号 = 'VL-YH4'").ToString(), Is.EqualTo("1"));
        }

        [Test]
        public void TheOpinionsAndFeedbacksOnAHiddenDangerAreListedInTimeOrder()
        {
            Danger(2);
            WorkflowData.Execute("INSERT INTO 绍兴隐患处置意见表 (事件编号, 处置意见, 发送人名称, 发送时间, 接收人, 发送方式) VALUES ('VL-YH2', N'加强盯防', N'护管甲', '2031-05-05 08:00', N'施工方', N'短信')");
            // Two feedbacks are written, at 10:00 and 11:00, and the later one is then flagged as
            // deleted.
            WorkflowData.Execute("INSERT INTO 绍兴隐患反馈表 (工单编号, 是否到位, 现场描述, 上报时间, 上报人) VALUES ('VL-GD2', N'已到位', N'现场已围挡', '2031-05-05 10:00', N'护管甲'), ('VL-GD2', N'已到位', N'已删除的', '2031-05-05 11:00', N'护管甲')");
            WorkflowData.Execute("UPDATE 绍兴隐患反馈表 SET 是否删除 = 1 WHERE 现场描述 = N'已删除的'");

            JObject messages = Get("GetHiddenMessageInfo?id=&eventCode=VL-YH2");
            Assert.That(messages["getMe"].Select(m => (string)m["Opinion"]), Is.EqualTo(new[] { "加强盯防" }), messages.ToString());
            Assert.That((string)messages["getMe"][0]["SendWay"], Is.EqualTo("短信"));

            JObject both = Get("GetHiddenMessageandFeedbackInfo?eventCode=VL-YH2");
            // The opinion is sent before the feedback, so the combined list labels them in that
            // order through t7.
            Assert.That(both["getMe"].Select(m => (string)m["t7"]), Is.EqualTo(new[] { "处置意见", "反馈" }), both.ToString());
            Assert.That((string)both["getMe"][1]["t3"], Is.EqualTo("现场已围挡"), "the deleted feedback left out");
            JToken none = Get("GetHiddenMessageandFeedbackInfo?eventCode=VL-无此事件")["getMe"];
            // An unknown event may answer with no getMe, a null or an empty array.
            Assert.That(none == null || none.Type == JTokenType.Null || !none.Any(), none?.ToString());
        }

        [Test]
        public void AValveOrdersValvesAreAddedInTheirOrderAndFound()
        {
            WorkflowData.Execute("INSERT INTO 开关阀指令事件表 (事件编号) VALUES ('VL-KG1')");
            int order = Id("SELECT ID FROM 开关阀指令事件表 WHERE 事件编号 = 'VL-KG1'");
            // The valves are posted out of order, operation 2 first. The lookup is expected to
            // return them sorted by 操作顺序.
            var valves = new JArray(
                new JObject { ["GIS图层"] = "阀门", ["阀门编号"] = "FM-2", ["GIS编号"] = "1002", ["规格"] = "DN300", ["位置"] = "VL路口", ["X"] = "1", ["Y"] = "2", ["开关状态"] = "开", ["指令内容"] = "开启", ["操作顺序"] = 2 },
                new JObject { ["GIS图层"] = "阀门", ["阀门编号"] = "FM-1", ["GIS编号"] = "1001", ["规格"] = "DN200", ["位置"] = "VL桥头", ["X"] = "3", ["Y"] = "4", ["开关状态"] = "关", ["指令内容"] = "关闭", ["操作顺序"] = 1 });
            Assert.That((string)Post("AddValveOrderInfo?eventid=" + order, valves)["statusCode"], Is.EqualTo("0000"));

            JObject found = Get("GetValveOrderInfo?eventCode=VL-KG1&info=");
            Assert.That(found["getMe"].Select(v => (string)v["阀门编号"]), Is.EqualTo(new[] { "FM-1", "FM-2" }), found.ToString());
            // The info filter "桥头" matches the 位置 VL桥头, so only the DN200 valve comes back.
            Assert.That(Get("GetValveOrderInfo?eventCode=VL-KG1&info=" + Q("桥头"))["getMe"].Select(v => (string)v["规格"]), Is.EqualTo(new[] { "DN200" }));
            // Page 2 with size 1, sorted ascending by 操作顺序, is the second valve. totalRcdNum still
            // counts both valves.
            JObject paged = Get("GetValveOrderInfoWithPaging?pageSize=1&pageIndex=2&sortFields=" + Q("操作顺序") + "&direction=asc&eventCode=VL-KG1&info=&dateFrom=&dateTo=");
            Assert.That(paged["getMe"].Select(v => (string)v["阀门编号"]), Is.EqualTo(new[] { "FM-2" }), paged.ToString());
            Assert.That((int)paged["totalRcdNum"], Is.EqualTo(2));

            Assert.That((string)Post("AddValveOrderInfo?eventid=", valves)["statusCode"], Is.EqualTo("1004"), "no order");
            Assert.That((string)Get("GetValveOrderInfo?eventCode=&info=")["say"]["statusCode"], Is.EqualTo("1004"));
            // A sort column that does not exist is answered with 1004, not with a failed query.
            Assert.That((string)Get("GetValveOrderInfoWithPaging?pageSize=1&pageIndex=1&sortFields=" + Q("无此列") + "&direction=asc&eventCode=VL-KG1&info=&dateFrom=&dateTo=")["say"]["statusCode"], Is.EqualTo("1004"));
            Post("AddValveOrderInfo?eventid=0", valves);
            // The first post wrote two rows, so a count still at 2 shows that eventid 0 added
            // none.
            Assert.That(Id("SELECT COUNT(*) FROM 开关阀指令执行记录表 WHERE 事件编号 LIKE 'VL-%'"), Is.EqualTo(2), "nothing for an order that is not there");
        }

        [Test]
        public void ARepairsPipeIsReadFromItsPatrolEvent()
        {
            // Only PIPEID0 and TABLENAME are set; the service answers them as gisNO and layerName.
            WorkflowData.Execute("INSERT INTO PATROL_EVENTINFO (PIPEID0, TABLENAME) VALUES ('VL-P7', N'给水管线')");
            int id = Id("SELECT MAX(ID) FROM PATROL_EVENTINFO WHERE PIPEID0 = 'VL-P7'");
            try
            {
                JToken pipe = Get("GetRepairGis?eventid=" + id)["DataList"].Single();
                Assert.That((string)pipe["gisNO"] + "@" + (string)pipe["layerName"], Is.EqualTo("VL-P7@给水管线"));
                Assert.That((string)Get("GetRepairGis?eventid=-1")["ResultMessage"], Does.Contain("该任务不存在"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROL_EVENTINFO WHERE ID = @p0", id);
            }
        }

        [Test]
        public void AHiddenDangersStateIsChangedAndItsKindsListed()
        {
            Danger(3);
            // EditEventState needs a configuration row that maps an event name to its main table.
            // The finally block deletes only this pair.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (N'隐患事件', N'绍兴隐患事件表')");
            try
            {
                // The new state lands in 事件状态 and the opinion in 更新状态.
                JObject changed = Get("EventManage/EditEventState?eventMainTable=" + Q("绍兴隐患事件表") + "&eventCode=VL-YH3&eventState=" + Q("已处理") + "&opinion=" + Q("已复查"));
                Assert.That((string)changed["statusCode"], Is.EqualTo("0000"), changed.ToString());
                Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM 绍兴隐患事件表 WHERE 事件编号 = 'VL-YH3'"), Is.EqualTo("已处理"));
                Assert.That(WorkflowData.Scalar("SELECT 更新状态 FROM 绍兴隐患事件表 WHERE 事件编号 = 'VL-YH3'"), Is.EqualTo("已复查"));
                // A main table that no configuration names is refused with 3001.
                Assert.That((string)Get("EventManage/EditEventState?eventMainTable=" + Q("BB_无此表") + "&eventCode=VL-YH3&eventState=x&opinion=y")["statusCode"], Is.EqualTo("3001"));
                // The box types include 隐患点, the 事件类型 that Danger writes.
                Assert.That(Get("EventManage/GetEventBoxType")["getMe"].Select(t => (string)t), Has.Member("隐患点"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'隐患事件' AND 事件主表 = N'绍兴隐患事件表'");
            }
        }

        [Test]
        public void TheDrainageFaultsOfAnAreaAreListedAndExported()
        {
            // The area name ends in six random hex digits, so it is unique for this run.
            string area = "VL-区" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The polygon is the square from 0,0 to 10,10, given as ESRI-style JSON rings.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, ISEXIST) VALUES (@p0, '{\"rings\":[[[0,0],[10,0],[10,10],[0,10],[0,0]]]}', 1)", area);
            // VL-in at 5,5 lies inside the square, VL-out at 50,50 outside. VL-gone lies inside
            // but is flagged deleted, so only VL-in is expected.
            WorkflowData.Execute("INSERT INTO 排水故障上报事件表 (事件编号, 泵站名称, 坐标位置, 上报时间, 是否删除) VALUES ('VL-in', N'VL-一号泵站', '5,5', '2031-03-02', 0), ('VL-out', N'VL-二号泵站', '50,50', '2031-03-02', 0), ('VL-gone', N'VL-三号泵站', '6,6', '2031-03-02', 1)");
            try
            {
                string period = "&area=" + Q(area) + "&startTime=2031-03-01&endTime=2031-03-03";
                JObject list = Get("GetBoosterTroubleInfoWithPaging?pageSize=10&pageIndex=1&eventType=" + period);
                Assert.That(list["getMe"].Select(b => (string)b["事件编号"]), Is.EqualTo(new[] { "VL-in" }), list.ToString());
                // Substring(1) drops the leading "&", so the export's query string starts right
                // after "?".
                Assert.That((string)Get("ExportBoosterTroubleInfo?" + period.Substring(1))["getMe"][0], Does.Contain(".xls"));
                // An area name with no polygon is answered with 1002.
                Assert.That((string)Get("GetBoosterTroubleInfoWithPaging?pageSize=10&pageIndex=1&eventType=&area=" + Q("VL-无此区") + "&startTime=2031-03-01&endTime=2031-03-03")["say"]["statusCode"], Is.EqualTo("1002"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 排水故障上报事件表 WHERE 事件编号 LIKE 'VL-%'");
                WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA WHERE NAME = @p0", area);
            }
        }

        /// <summary>An attribute edit's audit (InsertAttr): its event reported first, its ID in the audit row, then the
        /// event 属性编辑事件 with the change; one who may not report 属性编辑事件 is refused.</summary>
        [Test]
        public void AnAttributeEditsAuditReportsItsEventAndWritesItsIdIntoTheAuditRows()
        {
            const string table = "VL_属性编辑事件表";
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 nvarchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                "上报时间 datetime, 更新时间 datetime, 更新状态 nvarchar(50), 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 nvarchar(100), 变更内容 nvarchar(500), GIS图层 nvarchar(50), GIS编号 nvarchar(50))");
            // 事件权限 is a comma-delimited list, and ",VL-一站," names the guard's department between
            // its commas.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 业务编码, 事件主表, 事件权限, 是否发起, 是否上报) VALUES (N'属性编辑事件', N'VL审核', 'VLSX', @p0, N',VL-一站,', 0, 1)", table);
            // One field configuration row is added for each column the audit's event fills.
            foreach (string field in new[] { "坐标位置", "变更内容", "GIS图层", "GIS编号" })
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p1, N'基本', N'文本', N'文本框', 0, '', 1, 1)", table, field);
            try
            {
                // AttrField, OldValue and NewValue are parallel comma lists: the i-th field
                // changed from the i-th old value to the i-th new value.
                var edit = new JObject { ["UserID"] = Guard, ["MapFlag"] = "阀门", ["EquipFlag"] = "VL-FM1", ["Oper"] = "2", ["AttrField"] = "口径,材质", ["OldValue"] = "DN100,钢", ["NewValue"] = "DN150,PE",
                    ["Reporter"] = "护管甲", ["AuditUser"] = "审核甲", ["Time"] = "2031-05-05 09:00:00", ["RoadName"] = "VL路3号", ["Position"] = "10,20" };
                JObject done = Post("InsertAttr", edit);
                Assert.That((int)done["ResultCode"], Is.EqualTo(200), done.ToString());
                // The audit row is found by its device, auditor and new value. Its EVENT_ID must
                // be the ID of the patrol event reported for it.
                int eventId = Id("SELECT EVENT_ID FROM ATTR_AUDIT WHERE 设备标识 = 'VL-FM1' AND 审核人 = N'审核甲' AND 新值 = 'DN150,PE'");
                Assert.That(PatrolEvent(eventId), Is.EqualTo("属性审核|0||VL路3号|10,20|护管甲|" + Guard));
                // Each field becomes name:old->new, joined by commas. 口径 from DN100 to DN150 and
                // 材质 from 钢 to PE give "口径:DN100->DN150,材质:钢->PE".
                Assert.That(WorkflowData.Scalar("SELECT 变更内容 FROM " + table + " WHERE GIS编号 = 'VL-FM1'"), Is.EqualTo("口径:DN100->DN150,材质:钢->PE"));

                // User 10002 is in no department on the permission list, so reporting the event is
                // refused.
                edit["UserID"] = Guard + 1;
                edit["EquipFlag"] = "VL-FM2";
                Assert.That((string)Post("InsertAttr", edit)["ResultMessage"], Is.EqualTo("没有配置【属性编辑事件】"), "one who may not report it");
            }
            finally
            {
                // The configuration rows are deleted before the event table they name is dropped.
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'属性编辑事件'; DROP TABLE " + table, table);
            }
        }

        /// <summary>A leak event synced into the patrol events (SyncData2OldSys): reported as 检漏上报, its details kept under the event's
        /// ID; only leak events (JL..) are synced.</summary>
        [Test]
        public void ALeakEventIsSyncedIntoThePatrolEventsWithItsDetails()
        {
            // The leak row holds only the reporter's name, not an ID.
            WorkflowData.Execute("INSERT INTO 绍兴检漏事件表 (事件编号, 上报时间, 上报人名称, 坐标位置, 管线位置, GIS编号, GIS图层, 漏点类型, 初判级别, 漏点大小, 漏点管径, 材质, 漏点地面) " +
                "VALUES ('JLVL-1', '2031-05-06 10:00:00', N'护管甲', '30,40', N'VL路5号', 'VL-P5', N'给水管线', N'明漏', N'一级', N'大', 'DN200', N'铸铁', N'沥青')");
            Assert.That(Site.Get(Svc + "SyncData2OldSys?eventCode=JLVL-1&f=json"), Does.Contain("True"));
            int eventId = Id("SELECT EVENT_ID FROM JIANLOUDETAIL WHERE 管线位置 = N'VL路5号' AND 漏点类型 = N'明漏' AND 漏点管径 = 'DN200'");
            // REPORTERID comes out as the guard's user ID, although the leak row gave only the
            // reporter's name.
            Assert.That(PatrolEvent(eventId), Is.EqualTo("检漏上报|0||VL路5号|30,40|护管甲|" + Guard));

            // Renaming the event so its number no longer starts with JL makes a second sync a
            // no-op.
            WorkflowData.Execute("UPDATE 绍兴检漏事件表 SET 事件编号 = 'VL-JL2' WHERE 事件编号 = 'JLVL-1'");
            Site.Get(Svc + "SyncData2OldSys?eventCode=VL-JL2&f=json");
            // One detail row is still there from the first sync, and the renamed event adds none.
            Assert.That(Id("SELECT COUNT(*) FROM JIANLOUDETAIL WHERE 管线位置 = N'VL路5号'"), Is.EqualTo(1), "not a leak event");
        }

        /// <summary>The key points synced into the hidden dangers (SyncHiddenDangerEvent): one kept before keeps its code, a new one is
        /// numbered YH, the year and its ID in seven digits.</summary>
        [Test]
        public void ASyncedHiddenDangerKeepsItsCode()
        {
            // Two key points share a timestamp. Only the first one already has a hidden danger.
            WorkflowData.Execute("INSERT INTO 隐患管网关键点 (关键点名称, 有效, AddTime, isdel) VALUES (N'VL路10号', 0, '2031-05-08 08:00', 0), (N'VL路11号', 0, '2031-05-08 08:00', 0)");
            int kept = Id("SELECT ID FROM 隐患管网关键点 WHERE 关键点名称 = N'VL路10号'");
            // ID0 ties the existing hidden danger to the first key point's ID, which is how a
            // synced point keeps its code.
            WorkflowData.Execute("INSERT INTO 绍兴隐患事件表 (ID0, 事件编号, 事件名称, 事发地址, 事件状态) VALUES (@p0, 'VL-YH10', N'隐患事件', N'VL路10号', N'已处理')", kept);
            try
            {
                Get("SyncHiddenDangerEvent");
                Assert.That(WorkflowData.Scalar("SELECT 事件编号 FROM 绍兴隐患事件表 WHERE ID0 = @p0", kept), Is.EqualTo("VL-YH10"));
                int added = Id("SELECT ID FROM 绍兴隐患事件表 WHERE 事发地址 = N'VL路11号'");
                // The new code is "YH", the two-digit year and the row's ID in seven digits. An ID
                // of 42 gives "YH", the year's two digits, then "0000042".
                Assert.That(WorkflowData.Scalar("SELECT 事件编号 FROM 绍兴隐患事件表 WHERE ID = @p0", added), Is.EqualTo("YH" + DateTime.Now.ToString("yy") + added.ToString("D7")));
            }
            finally
            {
                // LIKE 'VL路1_号' matches exactly one character after 1, so it removes both VL路10号
                // and VL路11号.
                WorkflowData.Execute("DELETE FROM 绍兴隐患事件表 WHERE 事发地址 LIKE N'VL路1_号'; DELETE FROM 隐患管网关键点 WHERE 关键点名称 LIKE N'VL路1_号'");
            }
        }

        /// <summary>The valves' new numbers fed back on patrol points (GetRepairGisStatisticsInfo) from a feedback table that has both
        /// number columns, all of them when no dates are given.</summary>
        [Test]
        public void TheValvesNewNumbersFedBackAreListedWithoutDates()
        {
            const string table = "VL_阀门反馈表";
            // The feedback table has both 新阀门编号 and 新编阀门编号.
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int, GIS图层 nvarchar(50), GIS编号 nvarchar(50), 新阀门编号 nvarchar(50), 新编阀门编号 nvarchar(50), GIS坐标 nvarchar(50))");
            WorkflowData.Execute("INSERT INTO " + table + " VALUES (1, N'阀门', 'VL-F1', 'VL-XF1', 'VL-XF1', '1,2')");
            // This configuration row maps a layer name to the feedback table that is read for it.
            WorkflowData.Execute("INSERT INTO 工单设备反馈配置表 (图层名称, 反馈表名) VALUES (N'VL阀门', @p0)", table);
            // FeedbackID 1 points at row ID 1 of the feedback table, and GisLayer and FieldValue
            // match that row.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK_POINT (Type, GisLayer, FieldValue, FeedbackID, FeedbackTime, Remark) VALUES (1, N'阀门', 'VL-F1', 1, '2025-05-07 09:00', N'VL路9号')");
            try
            {
                // Every paging, sorting and date parameter is left empty.
                JObject list = Get("GetRepairGisStatisticsInfo?pageSize=&pageIndex=&sortFields=&direction=&dateFrom=&dateTo=");
                Assert.That((string)list["getMe"][0], Does.Contain("VL-XF1"), list.ToString());
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM CIV_PATROL_TASK_POINT WHERE FieldValue = 'VL-F1'; DELETE FROM 工单设备反馈配置表 WHERE 反馈表名 = @p0; DROP TABLE " + table, table);
            }
        }

        /// <summary>A leak event whose details hold a quote is synced with them as they are.</summary>
        [Test]
        public void ALeakEventsDetailsWithAQuoteAreSyncedAsTheyAre()
        {
            // In the SQL literal the doubled quote stores one single quote, and the sync must
            // carry it over unchanged.
            WorkflowData.Execute("INSERT INTO 绍兴检漏事件表 (事件编号, 上报时间, 上报人名称, 坐标位置, 管线位置, GIS编号, GIS图层, 漏点类型, 初判级别, 漏点大小, 漏点管径, 材质, 漏点地面) " +
                "VALUES ('JLVL-3', '2031-05-06 10:00:00', N'护管甲', '30,40', N'VL路8号', 'VL-P8', N'给水管线', N'明漏', N'一级', N'大', 'DN200', N'铸铁', N'O''Neil广场')");
            Assert.That(Site.Get(Svc + "SyncData2OldSys?eventCode=JLVL-3&f=json"), Does.Contain("True"));
            Assert.That(WorkflowData.Scalar("SELECT 漏点地面 FROM JIANLOUDETAIL WHERE 管线位置 = N'VL路8号'"), Is.EqualTo("O'Neil广场"));
        }

        /// <summary>302's hook for 绍兴临时事件表 (事件接口配置 CitySvr_Biz_VELRONIA.dll): a temporary event reported in the case manager is
        /// archived and reported as a patrol event of its type; not while 临时事件同步到老表 is 0.</summary>
        [Test]
        public void ATemporaryEventReportedInTheCaseManagerIsArchivedAndReportedAsAPatrolEvent()
        {
            // 事件接口配置 names the service's own library for this event, which is the hook the case
            // manager calls.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 事件权限, 是否发起, 是否上报, 事件接口配置) VALUES (N'VL临时事件', N'VL临时', N'绍兴临时事件表', N',业务系统', 0, 1, 'CitySvr_Biz_VELRONIA.dll')");
            // Type 9100 with source 巡检上报 is what the patrol event of the report below must carry.
            WorkflowData.Execute("INSERT INTO EVENTTYPE (EVENT_TYPEID, EVENT_TYPE, EVENT_SOURCE) VALUES (9100, N'VL井盖缺失', N'巡检上报')");
            // Posts one temporary event to the case manager. The reporting user is the guard, and
            // the 类型 field holds the type name of 9100.
            Func<string, JObject> report = address => JObject.Parse(Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostEventData",
                "{\"BizCode\":\"VLLS\",\"EventName\":\"VL临时事件\",\"TableName\":\"绍兴临时事件表\",\"DataParam\":{\"caseInfo\":{\"UserID\":" + Guard + "},\"flowNodeMeta\":{\"Values\":[" +
                "{\"FieldName\":\"类型\",\"FieldValue\":\"VL井盖缺失\"},{\"FieldName\":\"地址\",\"FieldValue\":\"" + address + "\"},{\"FieldName\":\"事件描述\",\"FieldValue\":\"井盖丢失\"},{\"FieldName\":\"坐标位置\",\"FieldValue\":\"50,60\"}]}}}"));
            try
            {
                JObject done = report("VL路6号");
                Assert.That((string)done["errMsg"], Is.Empty, done.ToString());
                Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM 绍兴临时事件表 WHERE 地址 = N'VL路6号'"), Is.EqualTo("已处理"));
                Assert.That(PatrolEvent(Id("SELECT MAX(EVENT_ID) FROM EVENTINFO WHERE EVENTADDR = N'VL路6号'")), Is.EqualTo("巡检上报|9100|井盖丢失|VL路6号|50,60|护管甲|" + Guard));

                // The second report is made while the general setting 临时事件同步到老表 is "0".
                EvleVelCarTests.WithDictionary("通用配置", () => Assert.That((string)report("VL路7号")["errMsg"], Is.Empty), "临时事件同步到老表", "0");
                Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM 绍兴临时事件表 WHERE 地址 = N'VL路7号'"), Is.EqualTo("已处理"));
                Assert.That(Id("SELECT COUNT(*) FROM EVENTINFO WHERE EVENTADDR = N'VL路7号'"), Is.EqualTo(0), "not synced to the patrol events");
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'VL临时事件'; DELETE FROM EVENTTYPE WHERE EVENT_TYPEID = 9100");
            }
        }
    }
}
