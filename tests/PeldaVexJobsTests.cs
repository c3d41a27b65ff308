using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 054_CityServerMaintenancePeldaVex's jobs that pick their tables from configuration (设备养护配置表, 工单事件配置表)
    /// or keep the patrol areas' and feedback rows' stations, each test with its own configuration rows and names.
    /// </summary>
    [TestFixture]
    public class PeldaVexJobsTests
    {
        private const string Service = "/rest/services/maintenance/peldavex.svc/";

        private static JObject Get(string path) => JObject.Parse(Site.Get(Service + path));

        private static readonly Random Rnd = new Random();

        private static string Own(string prefix) => prefix + Rnd.Next(100000, 999999);

        [Test]
        public void AMaintenanceBusinessIsListedFromItsConfiguredTables()
        {
            string biz = Own("井养护"), place = Own("西路");
            Execute("insert into 设备养护配置表 (业务名称, 设备台账表, 设备任务表) values (@p0, '检查井台账表', '检查井任务表')", biz);
            Execute("insert into 设备养护反馈配置表 (业务名称, 设备反馈表) values (@p0, '检查井养护反馈表')", biz);
            Execute("insert into 检查井台账表 (位置, GIS编号) values (@p0, N'J9')", place);
            Execute("insert into 检查井养护反馈表 (养护描述, 反馈时间, 养护前拍照, 站点) values (N'清淤', '2024-05-01 09:00:00', N'a.jpg', N'一站')");
            Execute("insert into 检查井任务表 (计划ID, 反馈ID, 业务名称) values ((select max(ID) from 检查井台账表 where 位置 = @p0), (select max(ID) from 检查井养护反馈表), @p1)", place, biz);
            JObject list = Get("Statistics/GetFacilityMaintenanceList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&facilityType=" + Uri.EscapeDataString(biz) + "&location=" + Uri.EscapeDataString(place) + "&eventInfo=&station=");
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(1), list.ToString());
            Assert.That(new[] { (string)list["getMe"][0]["业务名称"], (string)list["getMe"][0]["GIS编号"], (string)list["getMe"][0]["问题描述"] }, Is.EqualTo(new[] { biz, "J9", "清淤" }));
            // Refused: a business the configuration does not hold.
            Assert.That((string)Get("Statistics/GetFacilityMaintenanceList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&facilityType=" + Uri.EscapeDataString("无" + biz) + "&location=&eventInfo=&station=")["say"]["statusCode"], Is.EqualTo("1003"));
        }

        /// <summary>The automatic pre-warning run (AutoStartPreAlarmTask, a GET that a timed caller starts): every open weather warning of the
        /// year is released, and the flood-season pump stations whose upkeep names its level get their planned end; one planned already keeps it.</summary>
        [Test]
        public void TheAutomaticPreWarningRunEndsItsLevelsPumpStationUpkeepAndReleasesTheWarning()
        {
            string level = Own("预警级");
            Execute("insert into 设备养护配置表 (业务名称, 设备台账表) values (N'泵站防汛任务', '泵站台账表')");
            object config = Scalar("select max(ID) from 设备养护配置表 where 业务名称 = N'泵站防汛任务'");
            try
            {
                Execute("insert into 泵站台账表 (名称, 养护类型) values (@p0, @p1)", level + "甲", level);
                Execute("insert into 泵站台账表 (名称, 养护类型, 计划养护结束时间) values (@p0, @p1, '2030-01-01 00:00:00')", level + "乙", level);
                Execute("insert into 气象预警表 (发布时间, 预警等级) values (@p0, @p1)", DateTime.Now, level);
                JObject run = Get("AutoStartPreAlarmTask");
                Assert.That((string)run["getMe"][0], Is.Empty, run.ToString());
                Assert.That(Convert.ToDateTime(Scalar("select 计划养护结束时间 from 泵站台账表 where 名称 = @p0", level + "甲")).Date, Is.EqualTo(DateTime.Today));
                Assert.That(Convert.ToDateTime(Scalar("select 计划养护结束时间 from 泵站台账表 where 名称 = @p0", level + "乙")), Is.EqualTo(new DateTime(2030, 1, 1)));
                Assert.That(Scalar("select count(*) from 气象预警表 where 预警等级 = @p0 and 解除时间 is null", level), Is.EqualTo(0));
            }
            finally
            {
                Execute("delete from 设备养护配置表 where ID = @p0", config);
            }
        }

        /// <summary>An open weather warning of the test's own level, met first by the automatic alarm runs (they stop at the first warning
        /// they cannot serve): its ID below every other warning's. With a patrol plan of its level (of today, one fixed point) and a pump
        /// station ledger whose upkeep names the level (泵站防汛任务, tasks in 泵站任务表) unless plan is false. Answers the warning's and
        /// the plan's IDs and the ledger's name.</summary>
        private static object[] OwnWarning(string level, bool plan)
        {
            Execute("insert into 气象预警表 (ID, 发布时间, 预警等级) values ((select coalesce(min(ID), 0) - 1 from 气象预警表), @p0, @p1)", DateTime.Now, level);
            object warning = Scalar("select ID from 气象预警表 where 预警等级 = @p0", level), planId = null;
            if (plan)
            {
                Execute("insert into CIV_PATROL_CYCLE (Name, CycleLen, Unit, Frequency, IsExist) values (@p0, 1, N'日', 1, 1)", level);
                Execute("insert into CIV_PATROL_AREA (Name, AreaPolygon, AreaType, IsExist, ParentID, Area) values (@p0, '[[[0,0],[100,0],[100,100],[0,0]]]', 0, 1, 0, 5000)", level);
                Execute("insert into CIV_PATROL_PLAN (Name, CycleID, AreaID, UserIDs, UserNames, StartTime, EndTime, fangxunLevel, IsExist, UseFlag, NeedFeedBack, WeekEndTask) " +
                        "select @p0, C.ID, A.ID, ',1,', N'防汛员', @p1, @p1, @p0, 1, 1, '1', '1' from CIV_PATROL_CYCLE C, CIV_PATROL_AREA A where C.Name = @p0 and A.Name = @p0", level, DateTime.Today);
                planId = Scalar("select ID from CIV_PATROL_PLAN where Name = @p0", level);
                Execute("insert into CIV_PATROL_PLAN_POINT (PlanId, LayerName, GisLayer, FieldName, FieldValue, Position, Remark) values (@p0, N'泵站', N'泵站', N'编号', N'B1', '10,10', '')", planId);
            }
            Execute("insert into 设备养护配置表 (业务名称, 任务编码前缀, 设备台账表, 设备任务表, 是否自动派发) values (N'泵站防汛任务', 'FX', '泵站台账表', '泵站任务表', '1')");
            Execute("insert into 泵站台账表 (名称, 养护类型, 所属站点, 养护人, 养护人ID, GIS编号) values (@p0, @p0, N'一站', N'防汛员', '1', N'B1')", level);
            return new[] { warning, planId };
        }

        private static void Release(object warning)
        {
            Execute("update 气象预警表 set 解除时间 = @p0 where ID = @p1", DateTime.Now, warning);
            Execute("delete from 设备养护配置表 where 业务名称 = N'泵站防汛任务' and 设备任务表 = '泵站任务表'");
        }

        /// <summary>The automatic alarm task run (AutoCreateAlarmTask, a GET a timed caller starts): for an open warning, the patrol plans of
        /// its level get today's tasks marked with the level, and the pump stations whose upkeep names it an upkeep task of today, assigned;
        /// a warning of a level without plans stops the run.</summary>
        [Test]
        public void TheAutomaticAlarmRunMakesTheWarningLevelsTasks()
        {
            string level = Own("汛级");
            object[] own = OwnWarning(level, true);
            try
            {
                JObject run = JObject.Parse("{\"a\":" + Site.Get(Service + "AutoCreateAlarmTask") + "}");
                Assert.That(Scalar("select count(*) from CIV_PATROL_TASK where PlanID = @p0 and 防汛级别 = @p1", own[1], level), Is.EqualTo(1), run.ToString());
                Assert.That(Scalar("select T.审核状态 + '|' + T.养护类型 from 泵站任务表 T join 泵站台账表 L on T.计划ID = L.ID where L.名称 = @p0 and T.是否完成 is null", level), Is.EqualTo("已分派|" + level));
                Assert.That(Convert.ToDateTime(Scalar("select 计划养护开始时间 from 泵站台账表 where 名称 = @p0", level)).Date, Is.EqualTo(DateTime.Today));
            }
            finally
            {
                Release(own[0]);
            }
            // Refused: a warning of a level without patrol plans.
            string bare = Own("汛级");
            own = OwnWarning(bare, false);
            try
            {
                Assert.That(Site.Get(Service + "AutoCreateAlarmTask"), Is.EqualTo("\"获取预警信息失败\""));
                Assert.That(Scalar("select count(*) from 泵站任务表 T join 泵站台账表 L on T.计划ID = L.ID where L.名称 = @p0", bare), Is.EqualTo(0));
            }
            finally
            {
                Release(own[0]);
            }
        }

        /// <summary>The automatic alarm close (AutoClostAlarmTask): for an open warning, its level's patrol tasks and pump station upkeep tasks
        /// are finished and the ledger's planned end set; a warning of a level without plans stops the run and keeps its tasks.</summary>
        [Test]
        public void TheAutomaticAlarmCloseFinishesTheWarningLevelsTasks()
        {
            string level = Own("汛级");
            object[] own = OwnWarning(level, true);
            try
            {
                Execute("insert into 泵站任务表 (计划ID, 结束时间, 审核状态, 是否存在) select ID, @p1, N'已分派', 1 from 泵站台账表 where 名称 = @p0", level, DateTime.Today.AddHours(23));
                Execute("insert into CIV_PATROL_TASK (PlanID, Name, IsFinish, IsExist) values (@p0, @p1, 0, 1)", own[1], level);
                JObject run = JObject.Parse(Site.Get(Service + "AutoClostAlarmTask"));
                Assert.That(Scalar("select IsFinish from CIV_PATROL_TASK where PlanID = @p0", own[1]), Is.EqualTo(1), run.ToString());
                Assert.That(Scalar("select T.审核状态 + '|' + cast(T.是否完成 as nvarchar(10)) from 泵站任务表 T join 泵站台账表 L on T.计划ID = L.ID where L.名称 = @p0", level), Is.EqualTo("已完成|1"));
                Assert.That(Convert.ToDateTime(Scalar("select 计划养护结束时间 from 泵站台账表 where 名称 = @p0", level)).Date, Is.EqualTo(DateTime.Today));
            }
            finally
            {
                Release(own[0]);
            }
            // Refused: a warning of a level without patrol plans; its ledger's task stays open.
            string bare = Own("汛级");
            own = OwnWarning(bare, false);
            try
            {
                Execute("insert into 泵站任务表 (计划ID, 审核状态, 是否存在) select ID, N'已分派', 1 from 泵站台账表 where 名称 = @p0", bare);
                Assert.That((string)JObject.Parse(Site.Get(Service + "AutoClostAlarmTask"))["getMe"][0], Is.EqualTo("获取预警信息失败"));
                Assert.That(Scalar("select T.审核状态 from 泵站任务表 T join 泵站台账表 L on T.计划ID = L.ID where L.名称 = @p0", bare), Is.EqualTo("已分派"));
            }
            finally
            {
                Release(own[0]);
            }
        }

        [Test]
        public void LedgerRowsGetTheirPlannedMaintenanceTasks()
        {
            string biz = Own("井计划"), man = Own("养护员");
            Execute("insert into 设备养护配置表 (业务名称, 任务编码前缀, 设备台账表, 设备任务表) values (@p0, 'JP', '检查井台账表', '检查井任务表')", biz);
            Execute("insert into FLOW_USERS (名称) values (@p0)", man);
            Execute("insert into 检查井台账表 (位置, GIS编号, 所属站点, 计划养护开始时间, 计划养护结束时间, 养护人) values (@p0, N'J7', N'一站', '2024-05-01', '2024-05-08', @p0)", man);
            object ledger = Scalar("select ID from 检查井台账表 where 位置 = @p0", man);
            JObject made = Get("CreateMultPlanInfo?data=" + Uri.EscapeDataString(biz + ":" + ledger) + "&keepType=" + Uri.EscapeDataString("清淤"));
            Assert.That((string)made["say"]["statusCode"], Is.EqualTo("0000"), made.ToString());
            string code = (string)made["getMe"][0][0];
            Assert.That(code, Does.StartWith("JP"));
            Assert.That(Scalar("select 审核状态 + '|' + 任务养护人 + '|' + 养护类型 from 检查井任务表 where 任务编号 = @p0", code), Is.EqualTo("已分派|" + man + "|清淤"));
            // Refused: a business the configuration does not hold.
            Assert.That((string)Get("CreateMultPlanInfo?data=" + Uri.EscapeDataString("无" + biz + ":" + ledger) + "&keepType=")["say"]["statusCode"], Is.EqualTo("1005"));
        }

        [Test]
        public void AFeedbackRowTakesTheStationOfItsPatrolTask()
        {
            string station = Own("站");
            Execute("insert into 检查井养护反馈表 (养护描述) values (@p0)", station);
            int fb = Convert.ToInt32(Scalar("select ID from 检查井养护反馈表 where 养护描述 = @p0", station));
            Execute("insert into CIV_PATROL_TASK (Station, Description) values (@p0, @p0)", station);
            Execute("insert into CIV_PATROL_TASK_POINT (TaskID, FeedbackID, FeedbackTable) values ((select max(ID) from CIV_PATROL_TASK where Description = @p0), @p1, '检查井养护反馈表')", station, fb);
            Assert.That((string)Get("Statistics/UpdateStationByTable?tableName=检查井养护反馈表")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Scalar("select 站点 from 检查井养护反馈表 where ID = @p0", fb), Is.EqualTo(station));
            // Refused: a table name that is no plain name.
            Assert.That((string)Get("Statistics/UpdateStationByTable?tableName=" + Uri.EscapeDataString("a;b"))["errMsg"], Is.EqualTo("无效的表名"));
        }

        [Test]
        public void APatrolAreaTakesTheStationsOfItsPatrollers()
        {
            string r = Rnd.Next(100000, 999999).ToString(), man = "巡" + r, area = "区" + r;
            Execute("insert into FLOW_GROUPS (名称, 类型) values (@p0, 2)", "站点_" + r);
            Execute("insert into FLOW_USERS (名称) values (@p0)", man);
            Execute("insert into FLOW_USER_ROLE (用户ID, 机构ID) values ((select max(用户ID) from FLOW_USERS where 名称 = @p0), (select max(机构ID) from FLOW_GROUPS where 名称 = @p1))", man, "站点_" + r);
            Execute("insert into CIV_PATROL_AREA (Name, UserNames, IsExist) values (@p0, @p1, 1)", area, "," + man + ",");
            Execute("insert into CIV_PATROL_AREA (Name, UserNames, IsExist) values (@p0, @p1, 0)", "旧" + area, "," + man + ",");
            Assert.That((string)Get("RefreshTable")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Scalar("select Station from CIV_PATROL_AREA where Name = @p0", area), Is.EqualTo(",站点_" + r + ","));
            // An area no longer in use keeps no station.
            Assert.That(Scalar("select Station from CIV_PATROL_AREA where Name = @p0", "旧" + area), Is.EqualTo(DBNull.Value));
        }

        [Test]
        public void ASiteUnderSupervisionGetsItsPatrolAreaAndKeyPoint()
        {
            string r = Rnd.Next(100000, 999999).ToString(), man = "工巡" + r, order = "GD" + r, idle = "GX" + r;
            Execute("insert into FLOW_GROUPS (名称, 类型) values (@p0, 2)", "站点_工" + r);
            Execute("insert into FLOW_USERS (名称) values (@p0)", man);
            Execute("insert into FLOW_USER_ROLE (用户ID, 机构ID) values ((select max(用户ID) from FLOW_USERS where 名称 = @p0), (select max(机构ID) from FLOW_GROUPS where 名称 = @p1))", man, "站点_工" + r);
            foreach (string[] o in new[] { new[] { order, "工地监管" }, new[] { idle, "工地登记" } })
            {
                Execute("insert into 建设工地工单表 (工单编号, 工地名称, 位置区域, 巡查人员) values (@p0, @p1, '{\"rings\":[[[0,0],[10,0],[10,10],[0,0]]]}', @p2)", o[0], "工地" + o[0], man);
                Execute("insert into 建设工地事件表 (工单编号, 事件编号, 工地类别, 坐标位置) values (@p0, @p0, N'房建', N'5,5')", o[0]);
                Execute("insert into 工单流程状态表 (事件编号, 工单编号, 流程名称, 是否结束) values (@p0, @p0, N'工地流程', 0)", o[0]);
                Execute("insert into FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称) select coalesce(max(ID0), 0) + 1, @p0, N'工地流程', @p1 from FLOWDOINGCASE", o[0], o[1]);
            }
            Assert.That((string)Get("SynPatrolArea")["statusCode"], Is.EqualTo("0000"));
            string name = "工地" + order + "|" + order + "|房建";
            Assert.That(Scalar("select UserNames + '|' + cast(AreaType as varchar) from CIV_PATROL_AREA where Name = @p0 and IsExist = 1", name), Is.EqualTo("," + man + ",|1"));
            Assert.That(Scalar("select k.Geometry from CIV_PATROL_KEYPOINT k join 建设工地工单表 t on t.AreaID = k.AreaID where t.工单编号 = @p0", order), Is.EqualTo("5,5"));
            // A site whose case is not under supervision gets no area.
            Assert.That(Scalar("select AreaID from 建设工地工单表 where 工单编号 = @p0", idle), Is.EqualTo(DBNull.Value));
        }

        /// <summary>
        /// SyncSitekeyData: the open sites (事件状态 set, not 无效) kept as points of the layer 工地关键点 of the map service MapServerName
        /// names (mapdrawing): one the layer's attribute table (MPDB_FCLS's class, MA9541 here) holds takes its state there, a new one is
        /// added at its 坐标位置, one no longer open is deleted from the layer; without the layer's class in the GIS database refused.
        /// </summary>
        [Test]
        public void SiteKeyPointsAreSyncedIntoTheGisLayer()
        {
            string r = Rnd.Next(100000, 999999).ToString(), kept = "GK" + r, added = "GN" + r, dropped = "GX" + r;
            GisMaps.Put("mapdrawing");
            Execute("delete from MPDB_FCLS where Name = N'工地关键点' or FCLSID = 9541");
            Execute("drop table if exists MA9541");
            Execute("create table MA9541 (OID int, 编号 nvarchar(200), 事件状态 nvarchar(50))");
            Execute("insert into MA9541 (OID, 编号, 事件状态) values (1, @p0, N'未处理'), (2, @p1, N'处理中')", kept, dropped);
            foreach (string[] site in new[] { new[] { kept, "处理中", "" }, new[] { added, "未处理", "120,80" }, new[] { dropped, "无效", "" } })
            {
                Execute("insert into 建设工地工单表 (工单编号, 档案编号, 位置, 施工单位, 施工单位联系人, 施工单位联系人电话) values (@p0, @p1, N'东路口', N'一公司', N'王五', '13900000000')", site[0], "DA" + site[0]);
                Execute("insert into 建设工地事件表 (工单编号, 事件编号, 工地名称, 工地类别, 工地地点, 坐标位置, 事件状态) values (@p0, @p0, @p1, N'房建', N'东路', @p2, @p3)", site[0], "工地" + site[0], site[2], site[1]);
            }
            Assert.That((string)Get("CaseManageOper/SyncSitekeyData")["say"]["statusCode"], Is.EqualTo("0101"));
            Execute("insert into MPDB_FCLS (FCLSID, Name) values (9541, N'工地关键点')");
            Get("CaseManageOper/SyncSitekeyData");
            Assert.That(Scalar("select 事件状态 from MA9541 where OID = 1"), Is.EqualTo("处理中"));
            JToken points = JObject.Parse(GisMaps.Read("mapdrawing"))["layers"][4]["features"];
            Assert.That(points.Select(f => (int)f["OID"]), Does.Contain(1).And.Not.Contain(2));
            JToken point = points.Single(f => (string)f["attributes"]["编号"] == added);
            Assert.That((string)point["attributes"]["工地名称"] + "|" + (string)point["attributes"]["施工单位联系人电话"] + "|" + (double)point["geometry"]["x"] + "," + (double)point["geometry"]["y"],
                Is.EqualTo("工地" + added + "|13900000000|120,80"));
        }

        /// <summary>
        /// BlockageAnalysis: the blocks of a map's network (waternet's 给水: pipes P1-P4 in a row, P5 off P3's start, valves V1
        /// between P1 and P2 and V2 between P3 and P4), each with the valves that close it and the pipes it holds; a network the
        /// map lacks refused.
        /// </summary>
        [Test]
        public void ANetworksBlocksComeWithTheirValvesAndPipes()
        {
            GisMaps.Put("waternet");
            JObject blocks = Get("CaseManageOper/waternet/BlockageAnalysis?strNetName=" + Uri.EscapeDataString("给水"));
            JToken found = blocks["getMe"][0];
            Assert.That((string)found["count"], Is.EqualTo("3"), blocks.ToString());
            Assert.That(found["layer"].Select(b => string.Join(";", b.Select(f => (string)f["layerID"] + ":" + (string)f["noid"]))),
                Is.EquivalentTo(new[] { "1:1;0:1", "1:1;1:2;0:2;0:3;0:5", "1:2;0:4" }));
            JObject refused = Get("CaseManageOper/waternet/BlockageAnalysis?strNetName=" + Uri.EscapeDataString("燃气"));
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1009"));
            Assert.That(refused["getMe"][0]["layer"], Is.Empty);
        }

        [Test]
        public void PoliceReportsAreListedInTheEventBox()
        {
            string ev = Own("警情"), code = Own("JQ");
            Execute("insert into 工单事件配置表 (业务类型, 事件名称, 事件主表, 是否上报, 摘要字段) values (N'排水事件', @p0, '警情信息表', 1, N'事发地址')", ev);
            Execute("insert into 警情信息表 (事件名称, 事件编号, 事件状态, 上报人名称, 上报时间, 更新时间, 事发地址, 积水深度, 坐标位置) values (@p0, @p1, N'待处理', N'王五', '2024-05-01 09:00:00', '2024-05-01 09:00:00', N'北路', N'0.3', N'5,6')", ev, code);
            string box = "EventManage/GetEventOverviewWithPagingForPoliceEvent?pageSize=10&pageIndex=1&sortFields=" + Uri.EscapeDataString("上报时间") + "&direction=desc&userID=&station=&businessType=&eventState=&eventName={0}&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=";
            JObject list = Get(string.Format(box, Uri.EscapeDataString(ev)));
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(1), list.ToString());
            Assert.That(new[] { (string)list["getMe"][0]["EventCode"], (string)list["getMe"][0]["积水深度"], (string)list["getMe"][0]["积水面积"], (string)list["getMe"][0]["XY"] }, Is.EqualTo(new[] { code, "0.3", "0", "5,6" }));
            // Refused: an event the configuration does not hold.
            Assert.That((string)Get(string.Format(box, Uri.EscapeDataString("无" + ev)))["say"]["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void TunnelProblemsAreListedWithTheirRepairs()
        {
            string ev = Own("隧道问题"), kind = Own("风机"), code = Own("SD");
            Execute("insert into 工单事件配置表 (业务类型, 事件名称, 事件主表) values (N'设备问题管理', @p0, '隧道问题事件表')", ev);
            Execute("insert into 隧道问题事件表 (事件名称, 事件编号, 事件状态, 上报人名称, 上报时间, 故障设施类型, 事件类型) values (@p0, @p1, N'待处理', N'张三', '2024-05-01 09:00:00', @p2, N'损坏')", ev, code, kind);
            Execute("insert into 工单流程状态表 (事件编号, 工单编号) values (@p0, @p0)", code);
            Execute("insert into 隧道设备维修过程表 (工单编号, 维修后照片, 处理人员) values (@p0, N'b.jpg', N'李四')", code);
            JObject list = Get("Statistics/GetTunnelPatrolAndDealList?pageSize=10&pageIndex=1&dateFrom=2024-04-01&dateTo=2024-06-01&eventType=" + Uri.EscapeDataString(ev) + "&eventInfo=" + Uri.EscapeDataString(kind));
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(1), list.ToString());
            Assert.That(new[] { (string)list["getMe"][0]["事件编号"], (string)list["getMe"][0]["处置后照片"] }, Is.EqualTo(new[] { code, "b.jpg" }));
            // An event kind the configuration does not hold lists nothing.
            Assert.That(Get("Statistics/GetTunnelPatrolAndDealList?pageSize=10&pageIndex=1&dateFrom=&dateTo=&eventType=" + Uri.EscapeDataString("无" + ev) + "&eventInfo=")["getMe"], Is.Empty);
        }
    }
}
