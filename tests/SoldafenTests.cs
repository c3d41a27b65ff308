using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityInterface.Stubs;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 077's services (rest/services/soldafen.svc): a device's repair history (the temporary repair events of the device
    /// or near its place).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class SoldafenTests
    {
        private static XElement Call(string query)
        {
            return XElement.Parse(Site.Get("/rest/services/soldafen.svc/" + query));
        }

        private static string V(XElement e, string name)
        {
            return e.Descendants().First(d => d.Name.LocalName == name).Value;
        }

        /// <summary>
        /// The device's own events and those reported within 50 of its place are listed (a farther, a void and a deleted
        /// one are not); a request without the layer, the device or its place is refused.
        /// </summary>
        [Test]
        public void ADevicesRepairsAreItsOwnAndThoseNearItAndTheDeviceMustBeNamed()
        {
            string device = "V" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string near = device + "-near", own = device + "-own";
            Execute("INSERT INTO 绍兴临时事件表 (事件编号, 事件状态, 类型, GIS编号, GIS图层, 坐标位置, 地址, 事件描述, 上报人名称, 上报时间, 是否删除) VALUES " +
                    "(@p0, '处理中', '漏水', @p1, '阀门', '81230.5,52310.5', '甲路', '漏了', '张三', '2031-03-01 10:00:00', 0), " +
                    "(@p2, '处理中', '隐患点', NULL, NULL, '81210,52330', '乙路', '近处', '李四', '2031-03-02 10:00:00', NULL), " +
                    "(@p3, '处理中', '隐患点', NULL, NULL, '81290,52340', '丙路', '远处', '王五', '2031-03-03 10:00:00', NULL), " +
                    "(@p4, '无效', '漏水', @p1, '阀门', '81230,52310', '丁路', '无效', '赵六', '2031-03-04 10:00:00', NULL), " +
                    "(@p5, '处理中', '漏水', @p1, '阀门', '81230,52310', '戊路', '删了', '钱七', '2031-03-05 10:00:00', 1)",
                    own, device, near, device + "-far", device + "-void", device + "-deleted");
            XElement history = Call("CaseManage/GetDeviceRepairHis?layerName=" + Uri.EscapeDataString("阀门") + "&gisKeyValue=" + device + "&gisPos=81230,52310");
            Assert.That(V(history, "statusCode"), Is.EqualTo("0000"));
            XElement repairs = history.Descendants().Single(d => d.Name.LocalName == "DeviceRepairHis" && V(d, "eventType") == "临时维修");
            Assert.That(repairs.Descendants().Where(d => d.Name.LocalName == "eventCode").Select(d => d.Value), Is.EqualTo(new[] { near, own }));
            Assert.That(V(Call("CaseManage/GetDeviceRepairHis?layerName=&gisKeyValue=" + device + "&gisPos=81230,52310"), "errMsg"), Is.EqualTo("设备图层名称不能为空"));
            Assert.That(V(Call("CaseManage/GetDeviceRepairHis?layerName=x&gisKeyValue=&gisPos=81230,52310"), "errMsg"), Is.EqualTo("设备编号或GUID不能为空"));
            Assert.That(V(Call("CaseManage/GetDeviceRepairHis?layerName=x&gisKeyValue=" + device + "&gisPos="), "errMsg"), Is.EqualTo("设备坐标位置不能为空"));
        }

        /// <summary>
        /// An area of the user's station is listed with its key points once set patrolled; an area that does not exist
        /// cannot be set.
        /// </summary>
        [Test]
        public void AnAreaSetPatrolledIsListedWithItsKeyPoints()
        {
            int id = new Random().Next(7700000, 7799999);
            string station = "站" + id;
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, @p1, @p1)", id, "巡" + id);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, @p1, 2)", id, station);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", id);
            Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST, Station, ParentID, Area) VALUES (@p0, '', 1, 1, @p1, 0, 12.5)", "区" + id, "," + station + ",");
            int area = Convert.ToInt32(Scalar("SELECT MAX(ID) FROM CIV_PATROL_AREA WHERE NAME = @p0", "区" + id));
            Execute("INSERT INTO CIV_PATROL_KEYPOINT (Geometry, AreaID) VALUES ('1,2', @p0), ('3,4', @p0)", area);
            JToken set = JsonService.Get("soldafen", "SetArea2Type?areaId=" + area + "&checkedflag=true&type=" + JsonService.Q("巡检") + "&uid=" + id + "&userName=x");
            Assert.That((string)set["statusCode"], Is.EqualTo("0000"), set.ToString());
            JToken info = JsonService.Get("soldafen", "FetchAreaList?UserID=" + id + "&station=" + JsonService.Q(station) + "&areaType=1")["getMe"].Single();
            Assert.That(new[] { (string)info["Name"], (string)info["isPatrol"], (string)info["Points"] }, Is.EqualTo(new[] { "区" + id, "1", "1,2|3,4" }));
            JToken refused = JsonService.Get("soldafen", "SetArea2Type?areaId=" + (area + 100000) + "&checkedflag=true&type=" + JsonService.Q("巡检") + "&uid=" + id + "&userName=x");
            Assert.That((string)refused["statusCode"] + " " + (string)refused["errMsg"], Is.EqualTo("0001 当前区域异常"));
        }
    

        private static string Text(string query)
        {
            return (string)JsonService.Get("soldafen", query);
        }

        /// <summary>
        /// A wrong work order is finished in the workflow (no step left in hand) and its state set ended; a number
        /// the workflow does not hold changes nothing.
        /// </summary>
        [Test]
        public void AWrongCaseIsClosedAndAnUnknownOneIsLeft()
        {
            const int flow = 7703;
            CaseFlows.Make(flow, "错单流程077", new[] { "受理", "办结" }, "AB");
            string eventCode = "E77" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string caseNo = CaseFlows.Open(flow, eventCode, "错单077", "错单流程077");
            Assert.That(Text("CloseErrCase?caseNo=" + caseNo), Is.Empty);
            Assert.That(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo)), Is.EqualTo(0));
            Assert.That(Convert.ToInt32(Scalar("SELECT 是否结束 FROM 工单流程状态表 WHERE 工单编号 = @p0", caseNo)), Is.EqualTo(1));
            string unknown = eventCode + "-x";
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p0, N'错单077', N'错单流程077', 0)", unknown);
            Assert.That(Text("CloseErrCase?caseNo=" + unknown), Is.Empty);
            Assert.That(Convert.ToInt32(Scalar("SELECT 是否结束 FROM 工单流程状态表 WHERE 工单编号 = @p0", unknown)), Is.EqualTo(0));
        }

        /// <summary>
        /// A hidden danger event in hand whose work order has left the flow is flagged deleted; one with no station is
        /// skipped.
        /// </summary>
        [Test]
        public void AHiddenDangerWhoseOrderLeftTheFlowIsDeletedAndOneWithoutStationIsSkipped()
        {
            string code = "YH77" + Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (string e in new[] { code, code + "-s" })
            {
                Execute("INSERT INTO 绍兴隐患事件表 (事件编号, 事件状态, 处理站点, 是否删除) VALUES (@p0, N'处理中', @p1, 0)", e, e == code ? "站" + code : "");
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES (@p0, @p1, N'隐患', N'隐患流程', 0)", e, "W" + e);
                Assert.That(Text("YHSJ/AutoFixYHHandMan?eventCode=" + e), Is.Empty);
            }
            Assert.That(Convert.ToInt32(Scalar("SELECT 是否删除 FROM 绍兴隐患事件表 WHERE 事件编号 = @p0", code)), Is.EqualTo(1));
            Assert.That(Convert.ToInt32(Scalar("SELECT 是否删除 FROM 绍兴隐患事件表 WHERE 事件编号 = @p0", code + "-s")), Is.EqualTo(0));
        }

        /// <summary>
        /// The reporter's department of an event in a configured event table is set to its top-level department; one
        /// under no top-level department is left.
        /// </summary>
        [Test]
        public void AnEventsSecondLevelDepartmentBecomesItsTopLevelOne()
        {
            int id = new Random().Next(7710000, 7799999);
            const string events = "S77_上报事件表";
            Execute("IF OBJECT_ID('" + events + "') IS NULL CREATE TABLE " + events + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 nvarchar(50), 上报人部门 nvarchar(100))");
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (@p0, @p1, 1, @p2), (@p3, @p4, 2, @p5), (@p6, @p7, 2, @p8)",
                id, "司" + id, "S" + id, id + 1, "科" + id, "S" + id + "01", id + 2, "办" + id, "X" + id);
            Execute("INSERT INTO " + events + " (事件编号, 上报人部门) VALUES (@p0, @p1), (@p2, @p3)", "D" + id, "科" + id, "D" + id + "-x", "办" + id);
            Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (@p0, @p1)", "部门事件" + id, events);
            try
            {
                Assert.That(Text("EVENT/UpdateDep2OneLeveDep"), Is.Empty);
            }
            finally
            {
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", "部门事件" + id);
            }
            Assert.That(Scalar("SELECT 上报人部门 FROM " + events + " WHERE 事件编号 = @p0", "D" + id), Is.EqualTo("司" + id));
            Assert.That(Scalar("SELECT 上报人部门 FROM " + events + " WHERE 事件编号 = @p0", "D" + id + "-x"), Is.EqualTo("办" + id));
        }

        /// <summary>
        /// A hydrant task point fed back on 2020-04-14/15 is pointed at a copy of its feedback in the hydrant records; one
        /// fed back on another day is left.
        /// </summary>
        [Test]
        public void AHydrantFeedbackOfTheFixedDaysIsCopiedAndOthersAreLeft()
        {
            string gis = "XF" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int feedback = Convert.ToInt32(Scalar("INSERT INTO 巡检消防栓新记录表 (GIS图层, GIS编号, 备注, 出水情况) VALUES (N'消防栓', @p0, N'完好', N'正常'); SELECT SCOPE_IDENTITY()", gis));
            Execute("INSERT INTO CIV_PATROL_TASK_POINT (LayerName, FieldValue, FeedbackID, FeedbackTime) VALUES (N'消防栓', @p0, @p1, '2020-04-15 09:00:00'), (N'消防栓', @p2, @p1, '2020-04-17 09:00:00')",
                gis, feedback, gis + "-late");
            Assert.That(Text("FixxfsPatrolData"), Is.Empty);
            Assert.That(Scalar("SELECT r.GIS编号 + '|' + r.备注 + '|' + r.出水情况 FROM CIV_PATROL_TASK_POINT p JOIN 巡检消防栓记录表 r ON r.ID = p.FeedbackID WHERE p.FieldValue = @p0", gis),
                Is.EqualTo(gis + "|完好|正常"));
            Assert.That(Convert.ToInt32(Scalar("SELECT FeedbackID FROM CIV_PATROL_TASK_POINT WHERE FieldValue = @p0", gis + "-late")), Is.EqualTo(feedback));
        }
    

        /// <summary>
        /// A binocular camera's finished task is listed with its warnings' images, its located track points and its events
        /// with their pipe distances, and reading the events sets them read; a task of another state is not listed.
        /// </summary>
        [Test]
        public void ACameraTaskIsListedWithItsTrackAndEventsWhichAreThenRead()
        {
            string task = "CT" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 双目摄像头任务表 VALUES (@p0, @p1, '2031-05-01 08:00:00', '2031-05-01 09:00:00', N'车1', '5', '2031-05-01 07:00:00', '2031-05-01 09:30:00')", task, "巡" + task);
            Execute("INSERT INTO 双目摄像头轨迹表 VALUES (@p0, 'f1', N'甲路', '30.1', '120.2', '81230', '52310', '2031-05-01 08:10:00'), (@p0, 'f2', N'乙路', '', '', '0', '0', '2031-05-01 08:20:00')", task);
            Execute("INSERT INTO 双目摄像头事件表 VALUES (@p0, @p1, 'f1', 'f9', '30.1', '120.2', '81230', '52310', '2031-05-01 08:10:00', N'占压', '1', N'车1', '1', '3', '5', 0, '2031-05-01 08:10:00')", task + "-e", task);
            Execute("INSERT INTO 双目摄像头管段距离表 VALUES (@p0, '2', N'给水管', 'k', '5')", task + "-e");
            string list = "GetCameraTaskList?taskStatus={0}&pageIndex=1&pageSize=10&searchInfo=" + task + "&sTimeF=&sTimeT=&eTimeF=&eTimeT=&cTimeF=&cTimeT=&uTimeF=&uTimeT=";
            XElement tasks = Call(string.Format(list, "5"));
            XElement found = tasks.Descendants().Single(d => d.Name.LocalName == "CameraTask");
            Assert.That(new[] { V(found, "taskStatus"), V(found, "warningCount") }, Is.EqualTo(new[] { "结束", "1" }));
            Assert.That(V(found, "warningImg"), Does.EndWith("/ai/" + task + "/f9.jpg"));
            Assert.That(Call(string.Format(list, "1")).Descendants().Count(d => d.Name.LocalName == "CameraTask"), Is.EqualTo(0));
            Assert.That(Call("GetCameraTraceList?taskId=" + task).Descendants().Where(d => d.Name.LocalName == "frame").Select(d => d.Value), Is.EqualTo(new[] { "f1" }));
            XElement ev = Call("GetCameraEventList?taskId=" + task).Descendants().Single(d => d.Name.LocalName == "CameraEvent");
            Assert.That(new[] { V(ev, "type"), V(ev, "layerName"), V(ev, "eImg").Substring(V(ev, "eImg").IndexOf("/ai/")) }, Is.EqualTo(new[] { "占压", "给水管", "/ai/" + task + "/f9.jpg" }));
            Call("ReadCameraEvent");
            Assert.That(Convert.ToInt32(Scalar("SELECT IsRead FROM 双目摄像头事件表 WHERE EVENTID = @p0", task + "-e")), Is.EqualTo(1));
        }
    

        /// <summary>
        /// A patrol robot's task is listed by its state and name with its counts and equipment; one of another state is not.
        /// </summary>
        [Test]
        public void ARobotsPatrolTaskIsListedByStateAndName()
        {
            // The robot interface's configuration, which the robot jobs read first (its server is not called by the list).
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 7790 AND 7793");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (7790, '-1', N'机器人巡检接口配置', ''), " +
                    "(7791, '7790', N'请求Url', 'http://127.0.0.1:8120'), (7792, '7790', N'用户名', 'robot'), (7793, '7790', N'密码', 'robot')");
            string task = "RT" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 机器人巡检任务表 VALUES (@p0, @p1, '2031-06-01 08:00:00', '2031-06-01 09:00:00', '60', '5', N'已验收', 3, 3, 0, 2, 1, 0, '25', '60', '[]', @p2, '[]')",
                task, "泵房" + task, "[{\"devicename\":\"电机\",\"status\":\"异常\",\"tem\":81.5}]");
            string list = "GetRobotPatrolTask?pageIndex=1&pageSize=10&sortField=&desc=&sTimeF=&sTimeT=&eTimeF=&eTimeT=&taskStatus={0}&taskInfo=" + task;
            XElement found = Call(string.Format(list, "5")).Descendants().Single(d => d.Name.LocalName == "TaskInfoModal2");
            Assert.That(new[] { V(found, "taskname"), V(found, "alarmdnum"), V(found, "devicename") }, Is.EqualTo(new[] { "泵房" + task, "1", "电机" }));
            Assert.That(Call(string.Format(list, "2")).Descendants().Count(d => d.Name.LocalName == "TaskInfoModal2"), Is.EqualTo(0));
        }
    

        /// <summary>
        /// A maintenance area with a live sub-area is told to have children, one without is not; a kind the job does not
        /// know is refused.
        /// </summary>
        [Test]
        public void AMaintenanceAreaHasChildrenWhenALiveSubAreaNamesIt()
        {
            string name = "养" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 设备养护区域表 (区域名称, 上级区域ID, IsExist) VALUES (@p0, 0, 1)", name);
            int parent = Convert.ToInt32(Scalar("SELECT MAX(ID) FROM 设备养护区域表 WHERE 区域名称 = @p0", name));
            Execute("INSERT INTO 设备养护区域表 (区域名称, 上级区域ID, IsExist) VALUES (@p0, @p1, 1)", name + "-1", parent);
            Func<int, string, JToken> has = (id, type) => JsonService.Get("soldafen", "GetAreaHasChild?id=" + id + "&type=" + JsonService.Q(type));
            Assert.That((int)has(parent, "养护")["getMe"].Single(), Is.EqualTo(1));
            Assert.That((int)has(parent + 1, "养护")["getMe"].Single(), Is.EqualTo(0));
            Assert.That((string)has(parent, "其他")["say"]["statusCode"], Is.EqualTo("0001"));
        }

        /// <summary>
        /// The hidden danger watchers listed are the users of the 隐患盯防 unit; a user of another unit is not.
        /// </summary>
        [Test]
        public void TheHiddenDangerWatchersAreTheUsersOfTheirUnit()
        {
            int id = new Random().Next(7800000, 7899999);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, @p1, @p1), (@p2, @p3, @p3)", id, "盯" + id, id + 1, "别" + id);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'隐患盯防', 2), (@p1, @p2, 2)", id, id + 1, "别组" + id);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0), (@p1, @p1)", id, id + 1);
            JToken people = JsonService.Get("soldafen", "YHReportForm/GetPeopleList");
            Assert.That(people.Select(p => (string)p), Does.Contain("盯" + id).And.Not.Contain("别" + id));
        }
    

        /// <summary>
        /// A new area is written with its size and key points and its parent then has a child; a second area of the same
        /// name is refused.
        /// </summary>
        [Test]
        public void ANewAreaIsWrittenWithItsKeyPointsAndASameNamedOneIsRefused()
        {
            string name = "区" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Func<string, int, JToken> add = (n, parent) => JsonService.Post("soldafen", "AddNewArea", "Name=" + Uri.EscapeDataString(n) + "&ParentID=" + parent +
                "&PathPolygon=&AreaPolygon=" + Uri.EscapeDataString("{\"rings\":[[[0,0],[10,0],[10,10],[0,10]]]}") + "&AreaType=1&UserIDs=&UserNames=&Points=&Station=" +
                "&KeyPoints=" + Uri.EscapeDataString("[{\"Geometry\":\"1,2\",\"Class\":\"阀门\",\"LayerName\":\"阀门\",\"Remark\":\"r\"}]") + "&isDutyStation=0",
                "application/x-www-form-urlencoded");
            JToken parentArea = add(name, 0)["getMe"].Single();
            int parentId = (int)parentArea["ID"];
            Assert.That((double)parentArea["Area"], Is.EqualTo(100));
            Assert.That(Scalar("SELECT Class FROM SX_AREA_KEYPOINT WHERE AreaID = @p0", parentId), Is.EqualTo("阀门"));
            Assert.That((string)add(name + "-1", parentId)["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That((int)JsonService.Get("soldafen", "GetAreaHasChild?id=" + parentId + "&type=" + JsonService.Q("巡检"))["getMe"].Single(), Is.EqualTo(1));
            JToken refused = add(name, 0);
            Assert.That((string)refused["say"]["statusCode"] + " " + (string)refused["say"]["errMsg"], Is.EqualTo("0001 已存在同名区域,请更换名称再进行保存"));
        }
    

        /// <summary>
        /// The temporary repair and leak events reported within 50 of a place are given with their kinds and times, oldest
        /// first; one farther is not.
        /// </summary>
        [Test]
        public void TheEventsNearAPlaceAreGivenWithTheirKindsAndTimes()
        {
            string code = "ET" + Guid.NewGuid().ToString("N").Substring(0, 8);
            double x = new Random().Next(900000, 990000);
            Execute("INSERT INTO 绍兴临时事件表 (事件编号, 类型, 坐标位置, 上报时间) VALUES (@p0, N'漏水', @p1, '2031-07-02 10:00:00'), (@p2, N'爆管', @p3, '2031-07-03 10:00:00')",
                code, x + ",62310", code + "-far", (x + 100) + ",62310");
            Execute("INSERT INTO 绍兴检漏事件表 (事件编号, 漏点类型, 坐标位置, 上报时间) VALUES (@p0, N'明漏', @p1, '2031-07-01 10:00:00')", code + "-leak", (x + 30) + ",62310");
            JToken times = JsonService.Get("soldafen", "CaseManage/GetEventTypeTime?geometry=" + Uri.EscapeDataString("{\"x\":" + x + ",\"y\":62310}"))["getMe"];
            Assert.That(times.Select(t => (string)t["type"]), Is.EqualTo(new[] { "明漏", "漏水" }));
            Assert.That((string)times[0]["time"], Does.Contain("2031"));
        }

        /// <summary>
        /// The temporary repairs, leak repairs and fed-back patrol points whose place lies in the extent are mapped with
        /// their kinds (one outside it, a void one and one whose place is no number are not); no extent is refused.
        /// </summary>
        [Test]
        public void TheRepairsInAnExtentAreMappedAndAnExtentIsNeeded()
        {
            string code = "RP" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int x = new Random().Next(700000, 790000), task = new Random().Next(700000, 790000);
            Execute("INSERT INTO 绍兴临时事件表 (事件编号, 事件状态, 类型, 坐标位置, 地址) VALUES (@p0, N'处理中', N'漏水', @p1, N'甲路'), " +
                    "(@p2, N'处理中', N'漏水', @p3, N'乙路'), (@p4, N'无效', N'漏水', @p1, N'丙路'), (@p5, N'处理中', N'漏水', N'甲,乙', N'丁路')",
                    code, x + ".5,52310", code + "-far", (x + 500) + ",52310", code + "-void", code + "-text");
            Execute("INSERT INTO 绍兴检漏事件表 (事件编号, 事件状态, 坐标位置, 漏点类型) VALUES (@p0, N'处理中', @p1, N'明漏')", code + "-leak", (x + 10) + ",52320");
            Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, Position, FeedbackID, Remark) VALUES (@p0, @p1, 5, N'反馈'), (@p2, @p1, 0, N'未反馈')", task, (x + 20) + ",52330", task + 1);
            XElement points = Call("CaseManage/GetDeviceRepairPoints?extent=" + (x - 50) + ",52000," + (x + 50) + ",52400");
            Assert.That(V(points, "statusCode"), Is.EqualTo("0000"));
            var mine = points.Descendants().Where(d => d.Name.LocalName == "LeakPoint").Select(d => V(d, "type") + " " + V(d, "eventCode"))
                .Where(p => p.Contains(code) || p.Contains(task.ToString()) || p.Contains((task + 1).ToString()));
            Assert.That(mine, Is.EquivalentTo(new[] { "临时维修 " + code, "检漏维修 " + code + "-leak", "巡检反馈 " + task }));
            XElement refused = Call("CaseManage/GetDeviceRepairPoints?extent=");
            Assert.That(V(refused, "statusCode") + " " + V(refused, "errMsg"), Is.EqualTo("0004 extent不能为空"));
        }

        /// <summary>
        /// The camera vendor's tasks (its linked server's views, standing in this database) are copied with their tracks,
        /// their events placed on the map and the events' pipe warnings, a finished one once; a local task not finished is
        /// copied again from the vendor's.
        /// </summary>
        [Test]
        public void TheCameraVendorsTasksAreCopiedWithTheirTracksEventsAndWarnings()
        {
            string task = "CS" + Guid.NewGuid().ToString("N").Substring(0, 8), running = task + "-r";
            Execute("INSERT INTO VIEW_TASK VALUES (@p0, @p1, '2032-05-01 08:00:00', '2032-05-01 09:00:00', N'车2', '5', '2032-05-01 07:00:00', '2032-05-01 09:30:00'), " +
                    "(@p2, N'新名', '2032-05-02 08:00:00', '', N'车2', '1', '2032-05-02 07:00:00', '2032-05-02 08:30:00')", task, "巡" + task, running);
            Execute("INSERT INTO VIEW_TRACE VALUES (@p0, 'f1', N'甲路', 30.1, 120.2, '2032-05-01 08:10:00')", task);
            Execute("INSERT INTO VIEW_EVENT VALUES (@p0, @p1, 'f1', 'f9', 30.1, 120.2, '2032-05-01 08:10:00', N'占压', '1', N'车2', '1', '3', '5')", task + "-e", task);
            Execute("INSERT INTO VIEW_WARN VALUES (@p0, '2', N'给水管', 'k', '5')", task + "-e");
            Execute("INSERT INTO 双目摄像头任务表 VALUES (@p0, N'旧名', '2032-05-02 08:00:00', '', N'车2', '1', '2032-05-02 07:00:00', '2032-05-02 07:30:00')", running);
            Assert.That(Text("SyncCameraViewData"), Is.Empty);
            Assert.That(Text("SyncCameraViewData"), Is.Empty);
            Assert.That(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 双目摄像头任务表 WHERE TASKID = @p0", task)), Is.EqualTo(1));
            Assert.That(Scalar("SELECT ADDRESS FROM 双目摄像头轨迹表 WHERE TASKID = @p0", task), Is.EqualTo("甲路"));
            Assert.That(Convert.ToDouble(Scalar("SELECT X FROM 双目摄像头事件表 WHERE TASKID = @p0", task)), Is.Not.EqualTo(0));
            Assert.That(Scalar("SELECT LAYERNAME FROM 双目摄像头管段距离表 WHERE EVENTID = @p0", task + "-e"), Is.EqualTo("给水管"));
            Assert.That(Scalar("SELECT TASKNAME FROM 双目摄像头任务表 WHERE TASKID = @p0", running), Is.EqualTo("新名"));
        }

        /// <summary>
        /// The robot server's tasks started in the period are copied with their details, once however often synced, a
        /// local one not executed replaced by the server's; a sync the server refuses (another password) answers its reason
        /// and copies nothing.
        /// </summary>
        [Test]
        public void ARobotsTasksOfAPeriodAreCopiedWithTheirDetails()
        {
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 7790 AND 7793");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (7790, '-1', N'机器人巡检接口配置', ''), " +
                    "(7791, '7790', N'请求Url', 'http://127.0.0.1:8120'), (7792, '7790', N'用户名', 'robot'), (7793, '7790', N'密码', 'robot')");
            string task = "RS" + Guid.NewGuid().ToString("N").Substring(0, 8), running = task + "-r", later = task + "-l";
            Func<string, string, string, int, JObject> detail = (id, name, start, state) => new JObject { ["taskid"] = id, ["taskname"] = name, ["starttime"] = start,
                ["endtime"] = "", ["totaltime"] = "60", ["taskstate"] = state, ["taskstateValue"] = state == 5 ? "已验收" : "执行中", ["taskallnum"] = 2, ["taskfinishednum"] = 2, ["taskunfinishednum"] = 0,
                ["normalnum"] = 1, ["alarmdnum"] = 1, ["unrecognizednum"] = 0, ["temprature"] = "25", ["humidity"] = "60", ["normalList"] = new JArray(),
                ["alarmList"] = new JArray(new JObject { ["devicename"] = "水泵", ["status"] = "异常", ["tem"] = 70.5 }), ["unrecognizedList"] = new JArray() };
            Execute("INSERT INTO 机器人巡检任务表 (taskid, taskname, taskstate) VALUES (@p0, N'旧名', N'执行中')", running);
            string hash = string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes("robot<SALT>")).Select(b => b.ToString("x2")));
            string sync = "SyncRobotPatrolTaskData?startTime=2032-07-01%2000:00:00&endTime=2032-07-31%2023:59:59";
            using (new SmsGateway("http://127.0.0.1:8120/").PatrolRobot("robot", hash, new[] { detail(task, "泵房", "2032-07-02 08:00:00", 5),
                detail(running, "新名", "2032-07-03 08:00:00", 2), detail(later, "后", "2032-08-01 08:00:00", 5) }))
            {
                Assert.That(Text(sync), Is.Empty);
                Assert.That(Text(sync), Is.Empty);
            }
            Assert.That(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 机器人巡检任务表 WHERE taskid = @p0", task)), Is.EqualTo(1));
            Assert.That((string)Scalar("SELECT alarmList FROM 机器人巡检任务表 WHERE taskid = @p0", task), Does.Contain("水泵"));
            Assert.That(Scalar("SELECT taskname FROM 机器人巡检任务表 WHERE taskid = @p0", running), Is.EqualTo("新名"));
            Assert.That(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 机器人巡检任务表 WHERE taskid = @p0", later)), Is.EqualTo(0));
            using (new SmsGateway("http://127.0.0.1:8120/").PatrolRobot("robot", "another", new[] { detail(later, "后", "2032-07-05 08:00:00", 5) }))
                Assert.That(Text(sync), Is.EqualTo("token无效"));
            Assert.That(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 机器人巡检任务表 WHERE taskid = @p0", later)), Is.EqualTo(0));
        }

        /// <summary>A device's own repairs whose place is blank or has no comma are left out, the others still listed.</summary>
        [Test]
        public void ADevicesRepairsWithoutAPlaceAreLeftOut()
        {
            string device = "W" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 绍兴临时事件表 (事件编号, 事件状态, 类型, GIS编号, GIS图层, 坐标位置, 上报时间) VALUES " +
                    "(@p0, '处理中', '漏水', @p1, '阀门', '12345,67890', '2031-03-01 10:00:00'), (@p2, '处理中', '漏水', @p1, '阀门', '', '2031-03-02 10:00:00')",
                    device + "-own", device, device + "-blank");
            Execute("INSERT INTO 绍兴检漏事件表 (事件编号, 事件状态, GIS编号, GIS图层, 坐标位置, 上报时间) VALUES (@p0, '处理中', @p1, '阀门', '12345', '2031-03-03 10:00:00')",
                    device + "-leak", device);
            XElement history = Call("CaseManage/GetDeviceRepairHis?layerName=" + Uri.EscapeDataString("阀门") + "&gisKeyValue=" + device + "&gisPos=12345,67890");
            Assert.That(V(history, "statusCode"), Is.EqualTo("0000"));
            Assert.That(history.Descendants().Where(d => d.Name.LocalName == "eventCode").Select(d => d.Value), Is.EqualTo(new[] { device + "-own" }));
        }

        /// <summary>A new area sent without a parent is written as a top-level one.</summary>
        [Test]
        public void ANewAreaWithoutAParentIsTopLevel()
        {
            string name = "区" + Guid.NewGuid().ToString("N").Substring(0, 8);
            JToken added = JsonService.Post("soldafen", "AddNewArea", "Name=" + Uri.EscapeDataString(name) + "&PathPolygon=&AreaPolygon=&AreaType=1&UserIDs=&UserNames=&Points=&Station=&KeyPoints=&isDutyStation=0",
                "application/x-www-form-urlencoded");
            Assert.That((string)added["say"]["statusCode"], Is.EqualTo("0000"), added.ToString());
            Assert.That(Convert.ToInt32(Scalar("SELECT ParentID FROM SX_AREA_MANAGE WHERE Name = @p0", name)), Is.EqualTo(0));
        }

        /// <summary>The camera tasks asked for with status 0 are those of every status.</summary>
        [Test]
        public void TheCameraTasksOfStatusZeroAreAllOfThem()
        {
            string task = "CZ" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 双目摄像头任务表 VALUES (@p0, @p0, '2031-05-01 08:00:00', '2031-05-01 09:00:00', N'车1', '5', '2031-05-01 07:00:00', '2031-05-01 09:30:00'), " +
                    "(@p1, @p1, '2031-05-02 08:00:00', '', N'车1', '1', '2031-05-02 07:00:00', '2031-05-02 08:30:00')", task + "-a", task + "-b");
            XElement tasks = Call("GetCameraTaskList?taskStatus=0&pageIndex=1&pageSize=10&searchInfo=" + task + "&sTimeF=&sTimeT=&eTimeF=&eTimeT=&cTimeF=&cTimeT=&uTimeF=&uTimeT=");
            Assert.That(tasks.Descendants().Where(d => d.Name.LocalName == "taskId").Select(d => d.Value), Is.EquivalentTo(new[] { task + "-a", task + "-b" }));
        }
    }
}
