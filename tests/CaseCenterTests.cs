/*
 * Tests the casecenter.svc REST operations through JsonService against SQL Server: each test
 * inserts the rows it needs, calls an operation, and checks both the answer and the rows the
 * operation wrote. Users first calls Cleanup to clear leftovers, then seeds two users, one station
 * group and the SMS-code settings that several tests share. Cleanup runs again after all tests and
 * deletes by the C009 markers and fixed ids. Tests that create their own tables or configuration
 * remove them in finally blocks. The platform tests start a gateway built by Platforms, and the
 * import tests write files into the folder Upload computes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 009_CityServerCaseCenter at rest/services/casecenter.svc: the life cycle configurations and a device's life
    /// cycle, the repair counts, a station's users, the case states, the public messages, the cases sent back, the
    /// task fences and the sign-in by an SMS code and by a picture code. Its own keys: users 9091-9092, the
    /// department 9093, the layer and table names starting with C009.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class CaseCenterTests
    {
        /// <summary>
        /// The service name passed to JsonService on every call in this class.
        /// </summary>
        const string Svc = "casecenter";

        [OneTimeSetUp]
        public void Users()
        {
            // Cleanup runs first, so rows left by an aborted run do not collide with the fixed ids
            // inserted below.
            Cleanup();
            // User 9091 has a phone and belongs to group 9093; 9092 has no phone and no group,
            // which the SMS test and the station tests rely on.
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, PHONE, 状态) VALUES (9091, N'中心甲', 'c009.a', 'pw-a', '13900000091', N'正常')");
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, 状态) VALUES (9092, N'中心乙', 'c009.b', 'pw-b', N'正常')");
            // The group's 编码, 2-9093, is the role code that SYSPURVIEW grants a menu to in the
            // menu test.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (9093, N'C009站', 2, '2-9093')");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (9091, 9093)");
            // The SMS settings are a root node 4090 with named children; Cleanup's 4090–4097 range
            // also covers the handheld settings added by the arrival test.
            string sms = "INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, @p1, @p2, @p3)";
            Execute(sms, 4090, "验证码短信服务参数", "", -1);
            Execute(sms, 4091, "accessKeyId", "key-4090", 4090);
            Execute(sms, 4092, "accessSecret", "secret", 4090);
            Execute(sms, 4093, "SignName", "水务热线", 4090);
            Execute(sms, 4094, "TemplateCode", "SMS_C009", 4090);
        }

        [OneTimeTearDown]
        public void Cleanup()
        {
            // Role rows go before their users and group, and every other table is cleared by the
            // C009 markers or fixed ids that the tests use.
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (9091, 9092)");
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (9091, 9092)");
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 9093");
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN 4090 AND 4097");
            Execute("DELETE FROM CIV_PATROL_TASK_POINT WHERE FieldValue = 'C009-P'");
            Execute("DELETE FROM CIV_PATROL_TASK WHERE Name = N'C009任务'");
            Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 LIKE 'C009-%'");
            Execute("DELETE FROM 工单延期申请表 WHERE 工单编号 LIKE 'C009-%'");
            Execute("DELETE FROM CIV_DEVICE_LIFECYCLE WHERE gis_code LIKE 'C009-%'");
            Execute("DELETE FROM 设备维修记录表 WHERE 设备ID LIKE 'C009-%'");
            Execute("DELETE FROM 公告管理信息表 WHERE 标题 LIKE N'C009%'");
            Execute("DELETE FROM CIV_TRACE_FENCE WHERE 任务编号 LIKE 'C009-%'");
            Execute("DELETE FROM 用户登录记录表 WHERE 用户登录名 LIKE 'c009.%'");
            Execute("DELETE FROM 工单抄送记录表 WHERE 工单编号 LIKE 'C009-%'");
            Execute("DELETE FROM CIV_PATROL_AREA WHERE Name LIKE 'C009%'");
            Execute("DELETE FROM 工单设备反馈配置表 WHERE 图层名称 LIKE 'C009%'");
        }

        static JToken Get(string operation)
        {
            // Sends a GET for the operation on this service and returns the parsed JSON answer.
            return JsonService.Get(Svc, operation);
        }

        [Test]
        public void LifeCycleConfigurationsAreKeptChangedAndTakenBack()
        {
            // The layer name starts with C009, so the name=C009 filter below reaches this
            // configuration, and Single asserts it is the only match.
            var config = new JObject { ["图层名称"] = "C009阀门", ["记录名称"] = "维修记录", ["业务主表"] = "C009维修表", ["操作时间"] = "维修时间", ["操作人"] = "维修人", ["描述"] = "维修" };
            // statusCode 0000 is the service's success code throughout this class.
            Assert.That((string)JsonService.Post(Svc, "EmentLifeCycle/AddLayerConfig", config.ToString())["statusCode"], Is.EqualTo("0000"));
            JToken kept = Get("EmentLifeCycle/GetLayerConfigs?name=C009").SelectToken("getMe").Single();
            Assert.That((string)kept["业务主表"], Is.EqualTo("C009维修表"));

            // The configuration read back, including its ID, is edited in place and posted whole
            // to UpdateLayerConfig.
            kept["描述"] = "抢修";
            Assert.That((string)JsonService.Post(Svc, "EmentLifeCycle/UpdateLayerConfig", kept.ToString())["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("EmentLifeCycle/GetLayerConfigs?name=C009").SelectToken("getMe[0].描述"), Is.EqualTo("抢修"));

            // Deleted by the ID the read returned, after which the filtered list is empty.
            Get("EmentLifeCycle/DelLayerConfigs?Id=" + (int)kept["ID"]);
            Assert.That(Get("EmentLifeCycle/GetLayerConfigs?name=C009")["getMe"], Is.Empty);
        }

        [Test]
        public void TheInspectedLayersGetTheirLifeCycleConfigurationOnce()
        {
            // An inspected GIS layer with its feedback table, from which AutofillInspection
            // derives a life-cycle configuration.
            Execute("INSERT INTO 工单设备反馈配置表 (GIS图层, 反馈表名) VALUES (N'C009阀门丙', N'C009巡检反馈表')");
            try
            {
                // Run twice: the second run must not add a duplicate configuration, as Single
                // below asserts.
                for (int i = 0; i < 2; i++)
                    Assert.That((string)Get("EmentLifeCycle/AutofillInspection?isAll=false")["statusCode"], Is.EqualTo("0000"));
                JToken config = Get("EmentLifeCycle/GetLayerConfigs?name=" + JsonService.Q("C009阀门丙"))["getMe"].Single();
                // The derived configuration is named 巡检记录, reads the layer's feedback table, and
                // takes 反馈时间 as its time field.
                Assert.That((string)config["记录名称"] + "/" + (string)config["业务主表"] + "/" + (string)config["操作时间"], Is.EqualTo("巡检记录/C009巡检反馈表/反馈时间"));
            }
            finally
            {
                Execute("DELETE FROM 工单设备反馈配置表 WHERE GIS图层 = N'C009阀门丙'");
                Execute("DELETE FROM 生命周期记录配置表 WHERE 图层名称 = N'C009阀门丙'");
            }
        }

        [Test]
        public void AValvesLifeCycleListsItsRecordsNewestFirstAndAMissingTableIsRefused()
        {
            // The business table the configuration points at; its 维修时间 and 维修人 columns are named
            // as 操作时间 and 操作人.
            Execute("CREATE TABLE C009维修表 (ID int IDENTITY(1,1) PRIMARY KEY, GIS编号 nvarchar(50), 维修时间 datetime, 维修人 nvarchar(50))");
            try
            {
                Execute("INSERT INTO 生命周期记录配置表 (图层名称, 记录名称, 业务主表, 操作时间, 操作人, 描述) VALUES (N'C009阀门甲', N'维修记录', N'C009维修表', N'维修时间', N'维修人', N'维修')");
                // FM-1 has two records and FM-2 one. Only FM-1 is asked for, and the later record
                // comes first.
                Execute("INSERT INTO C009维修表 (GIS编号, 维修时间, 维修人) VALUES ('FM-1', '2026-01-02 08:00:00', N'张三'), ('FM-1', '2026-03-04 09:00:00', N'李四'), ('FM-2', '2026-05-01 09:00:00', N'王五')");
                JToken records = Get("EmentLifeCycle/GetLifeCycleOfValve?No=FM-1&layerName=" + JsonService.Q("C009阀门甲"));
                Assert.That(records["getMe"].Select(r => (string)r["操作人"]), Is.EqualTo(new[] { "李四", "张三" }), records.ToString());
                // Each record is labelled with the configuration's 记录名称 as its 操作类型.
                Assert.That((string)records.SelectToken("getMe[0].操作类型"), Is.EqualTo("维修记录"));

                // A configuration whose 业务主表 does not exist is answered with statusCode 0004 under
                // say, rather than with an error.
                Execute("INSERT INTO 生命周期记录配置表 (图层名称, 记录名称, 业务主表) VALUES (N'C009阀门乙', N'维修记录', N'C009无此表')");
                Assert.That((string)Get("EmentLifeCycle/GetLifeCycleOfValve?No=FM-1&layerName=" + JsonService.Q("C009阀门乙"))["say"]["statusCode"], Is.EqualTo("0004"));
            }
            finally
            {
                Execute("DELETE FROM 生命周期记录配置表 WHERE 图层名称 LIKE N'C009%'");
                Execute("DROP TABLE C009维修表");
            }
        }

        [Test]
        public void ADevicesLifecycleIsListedNewestFirstAndAnEmptyCodeIsRefused()
        {
            // Three records of one device: an install, a repair, and a third one marked is_deleted
            // = 1, which is left out.
            Execute("INSERT INTO CIV_DEVICE_LIFECYCLE (gis_code, gis_layer, source_type, desc_info, create_time, is_deleted) VALUES " +
                    "('C009-D1', N'阀门', 1, N'安装', '2026-01-01 08:00:00', 0), ('C009-D1', N'阀门', 2, N'维修', '2026-02-01 08:00:00', 0), ('C009-D1', N'阀门', 3, N'撤回', '2026-03-01 08:00:00', 1)");
            JToken records = Get("GetDeviceLifecycleByGisCode?gisCode=C009-D1");
            // Newest first among the records not deleted: 维修, then 安装.
            Assert.That(records["getMe"].Select(r => (string)r["descInfo"]), Is.EqualTo(new[] { "维修", "安装" }));

            // An empty gisCode is refused with statusCode 1000 and 参数不能为空.
            records = Get("GetDeviceLifecycleByGisCode?gisCode=");
            Assert.That((string)records["say"]["statusCode"], Is.EqualTo("1000"));
            Assert.That((string)records["say"]["errMsg"], Is.EqualTo("参数不能为空"));
        }

        [Test]
        public void DevicesRepairedMoreThanTheGivenTimesAreListedAndANonNumberIsRefused()
        {
            // R1 is repaired three times and R2 twice.
            Execute("INSERT INTO 设备维修记录表 (设备ID) VALUES ('C009-R1'), ('C009-R1'), ('C009-R1'), ('C009-R2'), ('C009-R2')");
            JToken devices = Get("EmentRepair/GetEmentRepairInfo?RepairNum=2");
            // RepairNum=2 lists devices repaired more than twice: R1 with 3 qualifies and R2 with
            // 2 does not. The C009 prefix filters out devices from the rest of the table.
            Assert.That(devices["getMe"].Where(d => ((string)d["设备ID"]).StartsWith("C009")).Select(d => (string)d["设备ID"] + ":" + (int)d["RepairNum"]), Is.EqualTo(new[] { "C009-R1:3" }));

            // A RepairNum that is not a number is refused with 参数错误.
            Assert.That((string)Get("EmentRepair/GetEmentRepairInfo?RepairNum=x")["say"]["errMsg"], Is.EqualTo("参数错误"));
        }

        [Test]
        public void TheUsersOfAStationAreNamed()
        {
            // The station's only member through FLOW_USER_ROLE is user 9091; a station name that
            // does not exist gives an empty list.
            Assert.That(Get("BizCommon/9092/GetUserNamesByStation?station=" + JsonService.Q("C009站"))["getMe"].Select(n => (string)n), Is.EqualTo(new[] { "中心甲" }));
            Assert.That(Get("BizCommon/9092/GetUserNamesByStation?station=" + JsonService.Q("C009无此站"))["getMe"], Is.Empty);
        }

        [Test]
        public void TheUsersOfARoleAreListed()
        {
            // The role name given is a FLOW_GROUPS name, and each member comes back with its user
            // id, name and group id.
            JToken users = Get("caseService/getUsersByRoleName?roleName=" + JsonService.Q("C009站"));
            Assert.That(users["getMe"].Select(u => (int)u["userID"] + ":" + (string)u["userName"] + ":" + (int)u["institutionID"]), Is.EqualTo(new[] { "9091:中心甲:9093" }));
            Assert.That(Get("caseService/getUsersByRoleName?roleName=" + JsonService.Q("C009无此角色"))["getMe"], Is.Empty);
        }

        [Test]
        public void UsersAreAddedToAMapSolutionOnceAndAnUnknownSolutionIsRefused()
        {
            // A map solution whose 关联用户 already holds user 1, in comma-wrapped form.
            Execute("INSERT INTO CIV_MAPCONFIGS (Title, ConfigJSON, MapServerName, 关联用户) VALUES ('c009map', '{}', 'urban', ',1,')");
            try
            {
                object id = Scalar("SELECT ID FROM CIV_MAPCONFIGS WHERE Title = 'c009map'");
                // Adding 9091 and 1 appends only 9091, because 1 is already present, giving
                // ,1,9091,; an empty answer means success.
                Assert.That((string)Get("MapSolution/AddUserToMap?id=" + id + "&userList=9091,1"), Is.EqualTo(""));
                Assert.That(Scalar("SELECT 关联用户 FROM CIV_MAPCONFIGS WHERE ID = @p0", id), Is.EqualTo(",1,9091,"));
                // The refusal message names the unknown solution id.
                Assert.That((string)Get("MapSolution/AddUserToMap?id=-1&userList=9091"), Is.EqualTo("地图方案不存在：-1"));
            }
            finally
            {
                Execute("DELETE FROM CIV_MAPCONFIGS WHERE Title = 'c009map'");
            }
        }

        [Test]
        public void ASystemsMenusAndTheRolesGrantedThemAreListed()
        {
            // Two top-level menu nodes of the system c009web, ordered by ORDERID; only the first
            // is granted, to role code 2-9093.
            Execute("INSERT INTO SYSMENUTREE (NODEID, NODENAME, PARENTID, VISIBLE, ORDERID) VALUES (90901, N'巡检', 0, 'c009web', 1), (90902, N'报表', 0, 'c009web', 2)");
            Execute("INSERT INTO SYSPURVIEW (RESID, ROLECODE) VALUES (90901, '2-9093')");
            try
            {
                // GetAllSystem lists the VISIBLE values, c009web among them.
                Assert.That(Get("RoleFunction/GetAllSystem")["getMe"].Select(n => (string)n), Does.Contain("c009web"));
                Assert.That(Get("RoleFunction/getFunctionList?sys=c009web")["getMe"].Select(f => (string)f["name"]), Is.EqualTo(new[] { "巡检", "报表" }));
                // Each role granted a menu of the system is listed with its people: the group
                // whose 编码 is 2-9093, with its one member.
                Assert.That(Get("RoleFunction/getRoleList?sys=c009web")["getMe"].Select(r => (string)r["role"] + ":" + (string)r["people"]), Is.EqualTo(new[] { "C009站:中心甲" }));
                Assert.That(Get("RoleFunction/getRoleList?sys=c009none")["getMe"], Is.Empty);
            }
            finally
            {
                Execute("DELETE FROM SYSPURVIEW WHERE RESID IN (90901, 90902)");
                Execute("DELETE FROM SYSMENUTREE WHERE NODEID IN (90901, 90902)");
            }
        }

        [Test]
        public void OpenCasesGetTheirStatesAndFinishedOnesGoToHistory()
        {
            // One open case and one that has ended (是否结束 1); the open one also has a delay
            // request.
            Execute("INSERT INTO 工单流程状态表 (工单编号, 流程名称, 是否结束) VALUES ('C009-GD-1', N'维修', 0), ('C009-GD-2', N'维修', 1)");
            Execute("INSERT INTO 工单延期申请表 (工单编号) VALUES ('C009-GD-1')");
            // UpdateCaseState rewrites 更新状态 for every case. The open case gets 已发 with 延期 added
            // for its delay request, and the ended case gets 历史.
            Assert.That((string)Get("UpdateCaseState"), Is.EqualTo(""));
            Assert.That(Scalar("SELECT 更新状态 FROM 工单流程状态表 WHERE 工单编号 = 'C009-GD-1'"), Is.EqualTo("已发,延期"));
            Assert.That(Scalar("SELECT 更新状态 FROM 工单流程状态表 WHERE 工单编号 = 'C009-GD-2'"), Is.EqualTo("历史"));
        }

        [Test]
        public void ACaseIsWarnedTwoHoursBeforeItsTimeLimitAndOverdueFromIt()
        {
            // GetCaseState is called directly with in-memory tables: a delay table with no rows,
            // and a time-limit table that gives GD-1 a due time.
            var delays = new System.Data.DataTable();
            delays.Columns.Add("工单编号");
            var limits = new System.Data.DataTable();
            limits.Columns.Add("工单编号");
            limits.Columns.Add("预计完成时间");
            limits.Rows.Add("GD-1", "2026-01-01 14:00:00");
            DateTime due = new DateTime(2026, 1, 1, 14, 0, 0);
            // Traced: three hours before the due time gives only 已发. Ninety minutes before lies
            // inside the two-hour window and adds 预警. At the due time itself it is 超期. GD-2 has no
            // time-limit row, so it stays 已发.
            Assert.That(CityServer.CaseCenter.CaseOper.GetCaseState(delays, limits, "维修", "GD-1", due.AddHours(-3)), Is.EqualTo("已发"));
            Assert.That(CityServer.CaseCenter.CaseOper.GetCaseState(delays, limits, "维修", "GD-1", due.AddMinutes(-90)), Is.EqualTo("已发,预警"));
            Assert.That(CityServer.CaseCenter.CaseOper.GetCaseState(delays, limits, "维修", "GD-1", due), Is.EqualTo("已发,超期"));
            Assert.That(CityServer.CaseCenter.CaseOper.GetCaseState(delays, limits, "维修", "GD-2", due), Is.EqualTo("已发"));
        }

        [Test]
        public void PublicMessagesOfADepartmentArePaged()
        {
            // Two notices are sent to the station group and one to 别处, a department that is no
            // group.
            Execute("INSERT INTO 公告管理信息表 (标题, 发起人, 接收部门, 排序, 公告内容, 发起时间) VALUES " +
                    "(N'C009停水', N'中心甲', N'C009站', 1, N'明日停水', '2026-02-01'), (N'C009检修', N'中心甲', N'C009站', 2, N'管网检修', '2026-02-02'), (N'C009其他', N'中心甲', N'别处', 3, N'无关', '2026-02-03')");
            // With one notice per page in ascending ID order, page 2 holds the second of the two
            // matching notices, and totalRcdNum counts both.
            JToken page = Get("MessageManage/GetPublicMessageListWithPaging?pageSize=1&pageIndex=2&sortFields=ID&direction=asc&department=" + JsonService.Q("C009站") + "&reporter=&info=&dateFrom=&dateTo=");
            Assert.That((int)page["totalRcdNum"], Is.EqualTo(2), page.ToString());
            Assert.That(page["getMe"].Select(m => (string)m["Title"]), Is.EqualTo(new[] { "C009检修" }));
            // A receiving department that is no group of FLOW_GROUPS gets its own notices.
            JToken other = Get("MessageManage/GetPublicMessageListWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&department=" + JsonService.Q("别处") + "&reporter=&info=&dateFrom=&dateTo=");
            Assert.That(other["getMe"].Select(m => (string)m["Title"]), Is.EqualTo(new[] { "C009其他" }), other.ToString());
        }

        [Test]
        public void CasesToSendBackAreListedAndAnUnknownCaseIsRefused()
        {
            // An event table with the columns the list reads; the configuration below names it as
            // C009事件's main table.
            Execute("CREATE TABLE C009事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 nvarchar(50), 事件状态 nvarchar(50), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 nvarchar(100), 是否删除 int)");
            try
            {
                // A chain follows: the event's configuration, its flow, an event row, a case
                // linked to it by 事件编号, and that case's doing step 派单; the list joins them to show
                // the case with its active step.
                Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表, 摘要字段, 事件权限) VALUES (N'C009事件', N'C009事件表', N'事件编号', N',业务')");
                Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'C009事件', N'C009流程')");
                Execute("INSERT INTO C009事件表 (事件名称, 事件编号, 处理站点, 上报时间) VALUES (N'C009事件', 'C009-SJ-1', N'C009站', '2026-02-01')");
                Execute("INSERT INTO 工单流程状态表 (工单编号, 事件编号, 流程名称, 是否结束) VALUES ('C009-GD-3', 'C009-SJ-1', N'C009流程', 0)");
                Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称) VALUES (909101, 'C009-GD-3', N'派单')");
                JToken list = Get("GetCaseOverViewListForDrawBack?pageSize=10&pageIndex=1&sortFields=&direction=&sysType=&eventType=" + JsonService.Q("C009事件") + "&businessType=&station=&eventState=&eventInfo=&reporDateFrom=&reporDateTo=&flowName=&caseState=");
                Assert.That(list["getMe"].Select(c => (string)c["caseNo"] + "/" + (string)c["ActiveName"]), Is.EqualTo(new[] { "C009-GD-3/派单" }), list.ToString());

                // A POST with an empty body for a case number that does not exist answers the JSON
                // string 未查询到工单.
                using (var response = JsonService.Send(Svc, "POST", "CaseBackCase?nodeName=" + JsonService.Q("受理") + "&caseNos=C009-GD-404&opinion=x", ""))
                    Assert.That(Site.Read(response), Is.EqualTo("\"未查询到工单\""));
            }
            finally
            {
                Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'C009事件'");
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'C009事件'");
                Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 909101");
                Execute("DROP TABLE C009事件表");
            }
        }

        [Test]
        public void AUsersRunningTaskFencesAreListed()
        {
            // Only T1 is both running (是否执行 1) and not deleted: T2 is stopped and T3 is deleted.
            Execute("INSERT INTO CIV_TRACE_FENCE (任务编号, 区域坐标, 用户ID, 是否执行, 是否删除) VALUES ('C009-T1', 'a', 9091, 1, 0), ('C009-T2', 'b', 9091, 0, 0), ('C009-T3', 'c', 9091, 1, 1)");
            Assert.That(Get("TraceFence/GetUserTaskFence?userId=9091")["getMe"].Select(f => (string)f["taskCode"]), Is.EqualTo(new[] { "C009-T1" }));
            Assert.That(Get("TraceFence/GetUserTaskFence?userId=9092")["getMe"], Is.Empty);
        }

        [Test]
        public void APlansArrivalRadiiAreSetThenChangedAndAPlanWithoutIdIsRefused()
        {
            // Removes radii that an earlier run left for these two plan ids.
            Execute("DELETE FROM CIV_PATROL_RADIUS WHERE PlanID IN (90901, 90902)");
            string radii = "[{\"planID\":90901,\"pointRadius\":30,\"lineRadius\":20,\"specialPoints\":\"\",\"SpecialRadius\":\"\"},{\"planID\":90902,\"pointRadius\":10,\"lineRadius\":10,\"specialPoints\":\"\",\"SpecialRadius\":\"\"}]";
            Assert.That((string)JsonService.Post(Svc, "PatrolPlan/TaskAdvancedSet", radii)["statusCode"], Is.EqualTo("0000"));
            // Posting plan 90901 a second time replaces its radii rather than adding a row, as
            // Single below asserts.
            Assert.That((string)JsonService.Post(Svc, "PatrolPlan/TaskAdvancedSet", "[{\"planID\":90901,\"pointRadius\":50,\"lineRadius\":25,\"specialPoints\":\"P1\",\"SpecialRadius\":\"{}\"}]")["statusCode"], Is.EqualTo("0000"));
            JToken plan = Get("PatrolPlan/GetTaskAdvancedSet?planId=90901")["getMe"].Single();
            Assert.That((int)plan["PointRadius"] + "/" + (int)plan["LineRadius"] + "/" + (string)plan["SpecialPoints"], Is.EqualTo("50/25/P1"));
            // planId=-1 lists every plan, both of this test's plans among them.
            Assert.That(Get("PatrolPlan/GetTaskAdvancedSet?planId=-1")["getMe"].Select(p => (int)p["PlanID"]), Is.SupersetOf(new[] { 90901, 90902 }));

            // A plan with id 0 is refused with statusCode 1000.
            Assert.That((string)JsonService.Post(Svc, "PatrolPlan/TaskAdvancedSet", "[{\"planID\":0}]")["statusCode"], Is.EqualTo("1000"));
        }

        [Test]
        public void ACopyOfACaseIsRecordedAndOneWithoutReceiverIsRefused()
        {
            var copy = new JObject { ["SenderID"] = "9091", ["ReceiverID"] = "9092", ["JobCode"] = "C009-GD-CC", ["FlowName"] = "维修", ["NodeName"] = "派单", ["CcTime"] = "2026-02-01 10:00:00" };
            Assert.That((string)JsonService.Post(Svc, "PatrolPlan/addCopyGiveRecord", copy.ToString())["statusCode"], Is.EqualTo("0000"));
            // The record keeps the sender, the receiver and the node of the copy.
            Assert.That(Scalar("SELECT 发送人ID + '>' + 接收人ID + '/' + 节点名称 FROM 工单抄送记录表 WHERE 工单编号 = 'C009-GD-CC'"), Is.EqualTo("9091>9092/派单"));

            // Without a ReceiverID, the copy is refused with statusCode 1000.
            copy.Remove("ReceiverID");
            Assert.That((string)JsonService.Post(Svc, "PatrolPlan/addCopyGiveRecord", copy.ToString())["statusCode"], Is.EqualTo("1000"));
        }

        [Test]
        public void ACasesStepIsItsStepAtHandOrItsLastOne()
        {
            // GD-5 is open with the doing step 维修; GD-6 has ended and has two history rows, the
            // later being 归档.
            Execute("INSERT INTO 工单流程状态表 (工单编号, 流程名称, 是否结束) VALUES ('C009-GD-5', N'维修', 0), ('C009-GD-6', N'维修', 1)");
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称) VALUES (909105, 'C009-GD-5', N'维修')");
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 操作时间) VALUES ('C009-GD-6', N'派单', '2026-02-01 08:00:00'), ('C009-GD-6', N'归档', '2026-02-02 08:00:00')");
            try
            {
                // Each case's 活动名称 becomes its doing step if it has one, and otherwise the node of
                // its latest history row.
                Assert.That((string)Get("UpdateCaseFlowSataeTableForNodeName"), Is.EqualTo(""));
                Assert.That(Scalar("SELECT 活动名称 FROM 工单流程状态表 WHERE 工单编号 = 'C009-GD-5'"), Is.EqualTo("维修"));
                Assert.That(Scalar("SELECT 活动名称 FROM 工单流程状态表 WHERE 工单编号 = 'C009-GD-6'"), Is.EqualTo("归档"));
            }
            finally
            {
                Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 909105");
                Execute("DELETE FROM 工单历史操作记录表 WHERE 工单编号 = 'C009-GD-6'");
            }
        }

        [Test]
        public void AFieldOfARecordIsSetAndAnUnknownRecordIsRefused()
        {
            // The record starts with 设备ID C009-F1 and is found again by its ID.
            Execute("INSERT INTO 设备维修记录表 (设备ID) VALUES ('C009-F1')");
            object id = Scalar("SELECT ID FROM 设备维修记录表 WHERE 设备ID = 'C009-F1'");
            // One field of one row is set by table, field and ID; an ID that matches no row is
            // refused with 1000.
            Assert.That((string)Get("UpdateTableFieldValue?tableName=" + JsonService.Q("设备维修记录表") + "&fieldName=" + JsonService.Q("设备ID") + "&fieldValue=C009-F2&id=" + id)["statusCode"], Is.EqualTo("0000"));
            Assert.That(Scalar("SELECT 设备ID FROM 设备维修记录表 WHERE ID = @p0", id), Is.EqualTo("C009-F2"));
            Assert.That((string)Get("UpdateTableFieldValue?tableName=" + JsonService.Q("设备维修记录表") + "&fieldName=" + JsonService.Q("设备ID") + "&fieldValue=x&id=-9")["statusCode"], Is.EqualTo("1000"));
        }

        [Test]
        public void RecordsOfTablesAreFoundByAFieldAndAnUnknownFieldIsRefused()
        {
            Execute("INSERT INTO 设备维修记录表 (设备ID) VALUES ('C009-S1'), ('C009-S1'), ('C009-S2')");
            // Each returned record is itself a JSON string, so it is parsed again to read its
            // fields; two of the rows hold C009-S1.
            JToken records = Get("GetRecordsFromTables?showFields=" + JsonService.Q("设备ID") + "&tableNames=" + JsonService.Q("设备维修记录表") + "&key=" + JsonService.Q("设备ID") + "&value=C009-S1&sortFields=ID");
            Assert.That(records["getMe"].Select(r => (string)JObject.Parse((string)r)["设备ID"]), Is.EqualTo(new[] { "C009-S1", "C009-S1" }));
            // A key field that does not exist gives statusCode 1000 under say.
            Assert.That((string)Get("GetRecordsFromTables?showFields=&tableNames=" + JsonService.Q("设备维修记录表") + "&key=C009无此字段&value=x&sortFields=")["say"]["statusCode"], Is.EqualTo("1000"));
        }

        [Test]
        public void MaintenanceTasksAreCountedByAreaAndAnUnknownBusinessIsRefused()
        {
            Execute("CREATE TABLE C009台账表 (ID int IDENTITY(1,1) PRIMARY KEY, 区域名称 nvarchar(50), 是否删除 int)");
            Execute("CREATE TABLE C009任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 计划ID int, 是否完成 int, 是否存在 int, 开始时间 datetime, 结束时间 datetime)");
            try
            {
                // The business names its ledger table and task table; the area rows below give one
                // top area with two sub-areas.
                Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表) VALUES (N'C009养护', N'C009台账表', N'C009任务表')");
                Execute("INSERT INTO 设备养护区域表 (区域名称, 区域坐标, 区域类型, 业务名称, IsExist) VALUES (N'C009一区', 'rings', 0, N'C009养护', 1)");
                object top = Scalar("SELECT ID FROM 设备养护区域表 WHERE 区域名称 = N'C009一区'");
                Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, 上级区域ID, 业务名称, IsExist) VALUES (N'C009甲片', 1, @p0, N'C009养护', 1), (N'C009乙片', 1, @p0, N'C009养护', 1)", top);
                // Each sub-area has one live ledger row; 乙片's second row is deleted.
                Execute("INSERT INTO C009台账表 (区域名称, 是否删除) VALUES (N'C009甲片', 0), (N'C009乙片', 0), (N'C009乙片', 1)");
                Execute("INSERT INTO C009任务表 (计划ID, 是否完成, 是否存在, 开始时间, 结束时间) VALUES (1, 1, 1, '2026-02-01', '2026-02-02'), (1, 0, 1, '2026-02-03', '2026-02-04'), (2, 1, 1, '2026-02-01', '2026-02-02'), (3, 1, 1, '2026-02-01', '2026-02-02'), (2, 1, 1, '2026-05-01', '2026-05-02')");

                // The top area's 2/3 is the sum of its sub-areas within the dates: 甲片 has 1 done
                // of 2 and 乙片 1 of 1. Its rings come from the top area's coordinates.
                JToken areas = Get("Maintance/TotalMaintanceTotalTask?bizName=" + JsonService.Q("C009养护") + "&oneLevelAreaName=&startDate=2026-01-01&endDate=2026-03-01");
                JToken area = areas["getMe"].Single();
                Assert.That((string)area["areaName"] + ":" + (int)area["doneTaskTotal"] + "/" + (int)area["taskTotal"] + "/" + (string)area["areaRings"], Is.EqualTo("C009一区:2/3/rings"), areas.ToString());

                // With no dates, the sub-areas are counted separately, and 乙片's task from a later
                // month also counts, making 2/2.
                areas = Get("Maintance/TotalTaskStatistics?bizName=" + JsonService.Q("C009养护") + "&oneLevelAreaName=" + JsonService.Q("C009一区") + "&areaName=&startDate=&endDate=");
                Assert.That(areas["getMe"].Select(a => (string)a["areaName"] + ":" + (int)a["doneTaskTotal"] + "/" + (int)a["taskTotal"]), Is.EquivalentTo(new[] { "C009甲片:1/2", "C009乙片:2/2" }));

                // An unknown business is refused with its name in the message.
                Assert.That((string)Get("Maintance/TotalMaintanceTotalTask?bizName=" + JsonService.Q("C009无此业务") + "&oneLevelAreaName=&startDate=&endDate=")["say"]["errMsg"], Is.EqualTo("业务不存在：C009无此业务"));
            }
            finally
            {
                Execute("DELETE FROM 设备养护区域表 WHERE 业务名称 = N'C009养护'");
                Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = N'C009养护'");
                Execute("DROP TABLE C009台账表");
                Execute("DROP TABLE C009任务表");
            }
        }

        static SmsGateway Platforms()
        {
            // The gateway is configured with app id c009-applet and its secret. code-a maps to
            // member-a, and two members are listed by name. Callers dispose it with using.
            return new SmsGateway("http://127.0.0.1:8120/").WorkPlatforms("c009-applet", "c009-secret",
                new Dictionary<string, string> { ["code-a"] = "member-a" }, new Dictionary<string, string> { ["member-a"] = "成员甲", ["member-b"] = "成员乙" });
        }

        static string Sha1(string text)
        {
            // The lower-case hex SHA-1 of the UTF-8 text, the form in which the returned signature
            // is compared.
            using (var sha1 = SHA1.Create())
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        [Test]
        public void AWeChatWorkMemberIsNamedByItsCodeTheMembersListedAndThePageSigned()
        {
            using (Platforms())
            {
                string app = "corpid=c009-applet&secret=c009-secret";
                // A known code yields its member id, and an unknown code yields an empty string.
                Assert.That((string)Get("GetQywqID?" + app + "&code=code-a"), Is.EqualTo("member-a"));
                Assert.That((string)Get("GetQywqID?" + app + "&code=code-x"), Is.EqualTo(""));
                Assert.That(Get("GetQywxUserList?secret=c009-secret&corpId=c009-applet")["getMe"].Select(u => (string)u["key"] + ":" + (string)u["title"]), Is.EqualTo(new[] { "member-a:成员甲", "member-b:成员乙" }));
                JToken config = Get("GetQywxSignature?secret=c009-secret&url=" + JsonService.Q("http://page/a") + "&agentId=7&corpId=c009-applet");
                // The signature must equal the SHA-1 of jsapi_ticket, noncestr, timestamp and url
                // joined in that order, using the nonce and time that the answer itself returns.
                Assert.That((string)config["signature"], Is.EqualTo(Sha1("jsapi_ticket=ticket-c009-applet&noncestr=" + config["nonceStr"] + "&timestamp=" + config["timeStamp"] + "&url=http://page/a")));
                // A wrong secret makes the operation fail with HTTP 500.
                using (var response = JsonService.Send(Svc, "GET", "GetQywqID?corpid=c009-applet&secret=wrong&code=code-a"))
                    Assert.That((int)response.StatusCode, Is.EqualTo(500));
            }
        }

        [Test]
        public void ADingTalkUserIsNamedByItsCodeTheUsersListedAndThePageSigned()
        {
            using (Platforms())
            {
                Assert.That((string)Get("GetDdAppletOpenid?appkey=c009-applet&secret=c009-secret&js_code=code-a"), Is.EqualTo("member-a"));
                Assert.That((string)Get("GetDdAppletOpenid?appkey=c009-applet&secret=c009-secret&js_code=code-x"), Is.EqualTo(""));
                Assert.That(Get("GetDdUserList?appkey=c009-applet&secret=c009-secret")["getMe"].Select(u => (string)u["key"]), Is.EqualTo(new[] { "member-a", "member-b" }));
                JToken config = Get("GetDdSignature?appkey=c009-applet&secret=c009-secret&url=" + JsonService.Q("http://page/b") + "&agentId=8&corpId=corp");
                Assert.That((string)config["signature"], Is.EqualTo(Sha1("jsapi_ticket=ticket-c009-applet&noncestr=" + config["nonceStr"] + "&timestamp=" + config["timeStamp"] + "&url=http://page/b")));
            }
        }

        [Test]
        public void AMiniProgramAccountIsBoundSignsInAndOnceUnboundNoLonger()
        {
            using (Platforms())
            {
                // The mini-program openid is obtained from the code through the gateway; binding
                // and token requests below need no gateway.
                string openid = (string)Get("GetWxAppletOpenid?js_code=code-a");
                Assert.That(openid, Is.EqualTo("member-a"));
                Assert.That((string)Get("GetWxAppletOpenid?js_code=code-x"), Is.EqualTo(""));
            }
            // Binding c009.a to the openid for type wx answers empty on success, while qq is
            // refused as no valid platform type.
            Assert.That((string)Get("BindAppletOpenid?username=c009.a&openid=member-a&type=wx"), Is.EqualTo(""));
            Assert.That((string)Get("BindAppletOpenid?username=c009.a&openid=member-a&type=qq"), Is.EqualTo("平台类型无效：qq"));
            // Once bound, the openid gets a token for wx but not for dd.
            Assert.That((string)Get("OpenidGetToken?openid=member-a&type=wx"), Is.Not.Empty);
            Assert.That((string)Get("OpenidGetToken?openid=member-a&type=dd"), Is.EqualTo(""));

            // After user 9091's wx binding is removed, the same openid no longer gets a token.
            Assert.That((string)Get("UnBindAppletOpenid?userId=9091&type=wx"), Is.EqualTo(""));
            Assert.That((string)Get("OpenidGetToken?openid=member-a&type=wx"), Is.EqualTo(""));
        }

        [Test]
        public void ASignInTakesTheCodeSentToTheUsersPhoneAndRefusesAnother()
        {
            using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
            {
                // The code goes to the phone of the login's user; the test reads it back from the
                // template parameters the gateway received.
                Assert.That((string)Get("SendMessageByUserName?loginName=c009.a"), Is.EqualTo(""));
                var sms = gateway.Received.Single();
                Assert.That(sms["PhoneNumbers"], Is.EqualTo("13900000091"));
                string code = (string)JObject.Parse(sms["TemplateParam"])["code"];

                // c009.b has no phone, so nothing is sent and the received count stays at one.
                Assert.That((string)Get("SendMessageByUserName?loginName=c009.b"), Is.EqualTo("获取当前用户的手机号码失败，请确定该用户是否绑定手机！"));
                Assert.That(gateway.Received.Count, Is.EqualTo(1));

                string login = "DoubleCheckLogin?username=c009.a&password=pw-a&client=c009web&referer=&ip=&expiration=&callback=&skipMenuTest=&keyID=k9&code=";
                // The wrong code is any value that differs from the sent one: 1111 if the code is
                // 0000, otherwise 0000.
                Assert.That((string)Get(login + (code == "0000" ? "1111" : "0000")).SelectToken("error.message"), Is.EqualTo("errMsg:验证码错误"));
                // The right code, together with the password, passes the double check and yields
                // success.
                JToken token = Get(login + code);
                Assert.That((bool)token["success"], Is.True, token.ToString());

                // The same code also signs in by phone, answering a non-error text, while a
                // different code is refused.
                Assert.That((string)Get("PhoneMessageLogin?phone=13900000091&code=" + code), Does.Not.StartWith("errMsg").And.Not.Empty);
                Assert.That((string)Get("PhoneMessageLogin?phone=13900000091&code=" + (code == "0000" ? "1111" : "0000")), Is.EqualTo("errMsg:验证码错误"));
            }
        }

        [Test]
        public void APictureCodeIsAskedForAndOnceRemovedFromTheCacheNoLongerAnswers()
        {
            // The answer carries a cache key and the picture's code.
            JToken picture = Get("GetVerificationCode");
            string key = (string)picture["key"];
            Assert.That((string)picture["code"], Is.Not.Empty, picture.ToString());
            // Signs in with the given key and the guess "-", and returns the error message.
            Func<string, string> login = k => (string)Get("VerificationCodeCheckLogin?username=c009.a&password=pw-a&client=&referer=&ip=&expiration=&callback=&skipMenuTest=&keyID=k9&rsaUser=&key=" + k + "&code=-").SelectToken("error.message");
            // The first wrong guess is checked against the cached code and refused as a wrong
            // code.
            Assert.That(login(key), Is.EqualTo("errMsg:验证码错误"));
            // A code once tried is gone: the next guess is not checked against it.
            Assert.That(login(key), Is.EqualTo("errMsg;验证码超时或无效"));

            // A fresh key, whose cache entry is removed under VerificationCode_ followed by the
            // key.
            key = (string)Get("GetVerificationCode")["key"];
            Assert.That((string)Get("CaseManage/RemoveCache?key=VerificationCode_" + key)["say"]["statusCode"], Is.EqualTo("0000"));
            Assert.That(login(key), Is.EqualTo("errMsg;验证码超时或无效"));
            // Removing a key that is no longer cached answers statusCode 1000.
            Assert.That((string)Get("CaseManage/RemoveCache?key=VerificationCode_" + key)["say"]["statusCode"], Is.EqualTo("1000"));
        }

        static string Upload(string name)
        {
            // The folder BufFile/OutFiles/UpLoadFiles two levels above the test directory is
            // created if missing; the import operations are given only the file name.
            string folder = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles");
            System.IO.Directory.CreateDirectory(folder);
            return System.IO.Path.Combine(folder, name);
        }

        /// <summary>
        /// Writes an .xlsx file with one named sheet into the upload folder, each string array
        /// becoming a row of text cells.
        /// </summary>
        static void Workbook(string name, string sheet, params string[][] rows)
        {
            var book = new NPOI.XSSF.UserModel.XSSFWorkbook();
            var page = book.CreateSheet(sheet);
            for (int r = 0; r < rows.Length; r++)
            {
                var row = page.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            using (var file = System.IO.File.Create(Upload(name)))
                book.Write(file);
        }

        [Test]
        public void PatrolAreasAreImportedFromAnUploadedListAndAnEmptyListIsRefused()
        {
            // Each coordinate pair in the list joins x and y with '-', and is stored as a rings
            // polygon with commas; a file with only its header is refused.
            System.IO.File.WriteAllText(Upload("c009-areas.csv"), "区域名称,坐标\nC009区,[[[1-2]-[3-4]-[5-1]-[1-2]]]\n");
            System.IO.File.WriteAllText(Upload("c009-none.csv"), "区域名称,坐标\n");
            string import = "ImportDmaList?parentID=&station=C009站&areaType=巡检区域&businessType=&filePath=";
            Assert.That((string)Get(import + "c009-areas.csv")["say"]["statusCode"], Is.EqualTo("0000"));
            // With an empty parentID, the area is stored at ParentID -1 under the given station.
            Assert.That(Scalar("SELECT AreaPolygon FROM CIV_PATROL_AREA WHERE Name = N'C009区' AND station = N'C009站' AND ParentID = -1"), Is.EqualTo("{\"rings\":[[[1,2],[3,4],[5,1],[1,2]]]}"));
            Assert.That((string)Get(import + "c009-none.csv")["say"]["errMsg"], Is.EqualTo("未在上传文件中找到区域数据"));
        }

        [Test]
        public void KeyPointsAreReadFromAnUploadedWorkbookAndOneWithoutCoordinatesIsRefused()
        {
            // 级别 需反馈 becomes type 1 and 一般 becomes type 0; the X and Y columns are joined as x,y.
            Workbook("c009-keys.xlsx", "C009关注点", new[] { "级别", "备注", "X坐标", "Y坐标" }, new[] { "需反馈", "桥下", "10", "20" }, new[] { "一般", "路口", "30", "40" });
            // A workbook without the X and Y columns is refused.
            Workbook("c009-keys-bad.xlsx", "C009关注点", new[] { "级别", "备注" }, new[] { "需反馈", "桥下" });
            JToken points = Get("ExportKeyPointList?filePath=c009-keys.xlsx");
            Assert.That(points["getMe"].Select(p => (string)p["type"] + (string)p["remark"] + (string)p["x"] + "," + (string)p["y"]), Is.EqualTo(new[] { "1桥下10,20", "0路口30,40" }), points.ToString());
            Assert.That((string)Get("ExportKeyPointList?filePath=c009-keys-bad.xlsx")["say"]["errMsg"], Is.EqualTo("导入模板有误,没有横座标纵座标"));
        }

        [Test]
        public void PlanPointsAreReadFromAnUploadedWorkbookOfAConfiguredLayerAndAnUnconfiguredOneIsRefused()
        {
            // Only a sheet named after a configured 图层名称 is read, and its rows take that
            // configuration's GIS layer.
            Execute("INSERT INTO 工单设备反馈配置表 (图层名称, 流程名称, 节点名称, GIS图层, 是否删除) VALUES (N'C009阀门', N'巡检流程', N'巡检反馈', N'阀门', 0)");
            Workbook("c009-points.xlsx", "C009阀门", new[] { "编号", "名称", "X坐标", "Y坐标" }, new[] { "F1", "一号阀", "10", "20" });
            Workbook("c009-points-bad.xlsx", "C009消火栓", new[] { "编号", "名称", "X坐标", "Y坐标" }, new[] { "H1", "一号栓", "10", "20" });
            JToken points = Get("ExportList?filePath=c009-points.xlsx");
            // Each point takes 编号 as FieldValue, X,Y as Position and 名称 as Remark; a sheet whose
            // layer is not configured is refused by name.
            Assert.That(points["getMe"].Select(p => string.Join("|", (string)p["LayerName"], (string)p["GisLayer"], (string)p["FieldValue"], (string)p["Position"], (string)p["Remark"])),
                Is.EqualTo(new[] { "C009阀门|阀门|F1|10,20|一号阀" }), points.ToString());
            Assert.That((string)Get("ExportList?filePath=c009-points-bad.xlsx")["say"]["errMsg"], Is.EqualTo("模板中巡检对象[C009消火栓]缺失"));
        }

        [Test]
        public void AreasAreImportedUnderTheirParentsOnceAndANameAlreadyThereIsRefused()
        {
            // A two-level tree: 甲 at the top, and 乙 under it through 上级区域. The coordinates inside
            // the rings JSON join x and y with '-'.
            System.IO.File.WriteAllText(Upload("c009-tree.csv"), "ID,区域名称,,上级区域,层级,坐标\n"
                + "1,C009甲,,,一级,\"{\"\"rings\"\":[[[1-2]-[3-4]-[1-2]]]}\"\n2,C009乙,,C009甲,二级,\"{\"\"rings\"\":[[[5-6]-[7-8]-[5-6]]]}\"\n");
            string import = "ImportArea?filePath=c009-tree.csv&parentID=-1&userID=9091&userName=中心甲&businessType=&isShowThree=false&type=巡检";
            Assert.That((string)Get(import)["say"]["statusCode"], Is.EqualTo("0000"));
            // 一级 is stored as AreaType 0 at ParentID -1, with the importing user's id wrapped in
            // commas; 二级 is stored as AreaType 1 under the parent's new ID.
            object parent = Scalar("SELECT ID FROM CIV_PATROL_AREA WHERE Name = N'C009甲' AND AreaType = 0 AND ParentID = -1 AND UserIDs = ',9091,'");
            Assert.That(parent, Is.Not.Null);
            Assert.That(Scalar("SELECT AreaPolygon FROM CIV_PATROL_AREA WHERE Name = N'C009乙' AND AreaType = 1 AND ParentID = @p0", parent), Is.EqualTo("{\"rings\":[[[5,6],[7,8],[5,6]]]}"));
            // A second import of the same names is refused, and the message lists both names.
            Assert.That((string)Get(import)["say"]["errMsg"], Is.EqualTo("C009甲,C009乙区域重名，请修改后重新进行上传"));
        }

        [Test]
        public void ALedgersTemplateIsWrittenItsWorkbookImportedAndAnUnknownLedgerIsRefused()
        {
            Execute("CREATE TABLE C009导入表 (ID int IDENTITY(1,1) PRIMARY KEY, 编号 nvarchar(50), 名称 nvarchar(50))");
            try
            {
                // Both of C009台账's fields have aliases; C009无别名台账 lists 位置, which has no alias
                // row, so its template is refused.
                Execute("INSERT INTO 工单台账模型配置表 (台账名称, 台账表名, 台账添加字段集, 检索字段集) VALUES (N'C009台账', N'C009导入表', N'编号,名称', N'编号')");
                Execute("INSERT INTO 工单台账模型配置表 (台账名称, 台账表名, 台账添加字段集, 检索字段集) VALUES (N'C009无别名台账', N'C009导入表', N'编号,位置', N'编号')");
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名) VALUES (N'C009导入表', N'编号', N'设备编号'), (N'C009导入表', N'名称', N'设备名称')");
                // The template's path is relative to the site root, and its header row holds the
                // field aliases.
                string template = (string)Get("AccountOperr/AccountExport?accountName=C009台账")["getMe"][0];
                Assert.That(template, Is.EqualTo("/BufFile/OutFiles/DownLoadFiles/ExportExcel/C009台账台账模板文件/C009台账导入模板.xls"));
                // The path is resolved from two levels above the test directory, the same root
                // that Upload uses.
                using (var file = System.IO.File.OpenRead(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..") + template))
                {
                    var header = new NPOI.HSSF.UserModel.HSSFWorkbook(file).GetSheet("C009台账").GetRow(0);
                    Assert.That(new[] { header.GetCell(0).StringCellValue, header.GetCell(1).StringCellValue }, Is.EqualTo(new[] { "设备编号", "设备名称" }));
                }
                Assert.That((string)Get("AccountOperr/AccountExport?accountName=C009无别名台账")["say"]["errMsg"], Is.EqualTo("请检查C009无别名台账台账配置"));

                Workbook("c009-ledger.xlsx", "C009台账", new[] { "设备编号", "设备名称" }, new[] { "A1", "一号" }, new[] { "A2", "二号" });
                // The import maps the workbook's alias headers back to their columns, and an
                // unknown ledger is refused with EX1001.
                Assert.That((string)Get("AccountOperr/AccountImport?accountName=C009台账&filePath=c009-ledger.xlsx")["statusCode"], Is.EqualTo("0000"));
                Assert.That(Scalar("SELECT COUNT(*) FROM C009导入表 WHERE (编号 = 'A1' AND 名称 = N'一号') OR (编号 = 'A2' AND 名称 = N'二号')"), Is.EqualTo(2));
                Assert.That((string)Get("AccountOperr/AccountImport?accountName=C009未知台账&filePath=c009-ledger.xlsx")["statusCode"], Is.EqualTo("EX1001"));
            }
            finally
            {
                Execute("DROP TABLE C009导入表");
                Execute("DELETE FROM 工单台账模型配置表 WHERE 台账名称 LIKE N'C009%'");
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'C009导入表'");
            }
        }

        [Test]
        public void APointIsArrivedAtWithinTheRequiredAccuracyAndRadiusAndRefusedBeyond()
        {
            // The handheld settings require a GPS accuracy of at most 10 and an arrival radius of
            // 50.
            string node = "INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, @p1, @p2, @p3)";
            Execute(node, 4095, "手持参数配置", "", -1);
            Execute(node, 4096, "GPS坐标精度要求", "10", 4095);
            Execute(node, 4097, "设备巡检到位半径", "50", 4095);
            // ArriveSum starts at 2, so the arrival's increment shows as 3.
            Execute("INSERT INTO CIV_PATROL_TASK (Name, ArriveSum) VALUES (N'C009任务', 2)");
            object task = Scalar("SELECT MAX(ID) FROM CIV_PATROL_TASK WHERE Name = N'C009任务'");
            Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, Position, FieldValue) VALUES (@p0, '100,200', 'C009-P')", task);
            object point = Scalar("SELECT MAX(ID) FROM CIV_PATROL_TASK_POINT WHERE TaskID = @p0", task);
            string arrive = "ArrivePointByID?id=" + point + "&userId=9091&arriveMan=中心甲";
            // An accuracy of 20 exceeds the required 10 and is refused, with both numbers in the
            // message.
            Assert.That((string)Get(arrive + "&location=&accuracy=20"), Is.EqualTo("gps定位当前的精度为：20大于标准要求：10"));
            // With good accuracy, a location far from the point's stored position exceeds the
            // radius of 50, and the task's count stays at 2.
            Assert.That((string)Get(arrive + "&location=120.1,30.2&accuracy=5"), Is.EqualTo("当前位置距离该设备的距离大于到位预设值：50"));
            Assert.That(Scalar("SELECT ArriveSum FROM CIV_PATROL_TASK WHERE ID = @p0", task), Is.EqualTo(2));
            // An empty location with acceptable accuracy is accepted: the point is marked arrived
            // by 9091 with a time, and the task's ArriveSum rises from 2 to 3.
            Assert.That((string)Get(arrive + "&location=&accuracy=5"), Is.Empty);
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_PATROL_TASK_POINT WHERE ID = @p0 AND IsArrive = 1 AND ArriveMan = 9091 AND ArriveTime IS NOT NULL", point), Is.EqualTo(1));
            Assert.That(Scalar("SELECT ArriveSum FROM CIV_PATROL_TASK WHERE ID = @p0", task), Is.EqualTo(3));
        }

        [Test]
        public void TheFencesOfFinishedOrOverdueTasksAreStoppedAndThoseOfRunningOnesKept()
        {
            // S1 is finished, S2 is past its EndTime, and S3 is running and not yet due.
            Execute("INSERT INTO CIV_PATROL_TASK (Name, Code, IsFinish, IsExist, EndTime) VALUES (N'C009任务', 'C009-S1', 1, 1, '2099-01-01'), (N'C009任务', 'C009-S2', 0, 1, '2000-01-01'), (N'C009任务', 'C009-S3', 0, 1, '2099-01-01')");
            Execute("INSERT INTO CIV_TRACE_FENCE (任务编号, 区域坐标, 用户ID, 是否执行, 是否删除) VALUES ('C009-S1', 'a', 9092, 1, 0), ('C009-S2', 'b', 9092, 1, 0), ('C009-S3', 'c', 9092, 1, 0)");
            // The fences of the finished and the overdue task get 是否执行 0, while S3's fence keeps
            // running.
            Assert.That((string)Get("TraceFence/StopTraceFence"), Is.Empty);
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_TRACE_FENCE WHERE 任务编号 IN ('C009-S1', 'C009-S2') AND 是否执行 = 0"), Is.EqualTo(2));
            Assert.That(Scalar("SELECT 是否执行 FROM CIV_TRACE_FENCE WHERE 任务编号 = 'C009-S3'"), Is.EqualTo(1));
        }

        [Test]
        public void AUsersDayInsideHisFenceIsRecordedOnceAndADayWithoutTracesRecordsNothing()
        {
            // A square fence from 0.5 to 100.5 on both axes, for user 9091.
            Execute("INSERT INTO CIV_TRACE_FENCE (任务编号, 区域坐标, 用户ID, 是否执行, 是否删除) VALUES ('C009-D1', '{\"rings\":[[[0.5,0.5],[100.5,0.5],[100.5,100.5],[0.5,100.5]]]}', 9091, 1, 0)");
            object fence = Scalar("SELECT ID FROM CIV_TRACE_FENCE WHERE 任务编号 = 'C009-D1'");
            // Two fixes inside five minutes and 10 apart, one outside.
            Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR) VALUES (9091, '2032-04-07 10:00:00', @p0)",
                "2032-04-07 10:00:00,10.5_10.5_0_0_0_0_5_GPS|2032-04-07 10:05:00,20.5_10.5_0_0_0_0_5_GPS|2032-04-07 10:06:00,500.5_10.5_0_0_0_0_5_GPS");
            try
            {
                // Other fences may also be counted for that day, hence "at least one".
                Assert.That((int)Get("TraceFence/InFenceDailyStatistic?statDate=2032-04-07")["getMe"][0], Is.GreaterThanOrEqualTo(1));
                // The time inside is counted in seconds, five minutes being 300, and the distance
                // is the 10-unit gap between the two fixes inside the fence.
                Assert.That(new[] { Scalar("SELECT 区域内时长 FROM CIV_TRACE_FENCE_DAY WHERE 围栏ID = @p0", fence), Scalar("SELECT 区域内里程 FROM CIV_TRACE_FENCE_DAY WHERE 围栏ID = @p0", fence) }.Select(Convert.ToDouble),
                    Is.EqualTo(new[] { 300.0, 10.0 }));
                // A day without traces adds no row, and running the traced day again does not add
                // a second row for the fence.
                Get("TraceFence/InFenceDailyStatistic?statDate=2032-04-08");
                Get("TraceFence/InFenceDailyStatistic?statDate=2032-04-07");
                Assert.That(Scalar("SELECT COUNT(*) FROM CIV_TRACE_FENCE_DAY WHERE 围栏ID = @p0", fence), Is.EqualTo(1));
            }
            finally
            {
                Execute("DELETE FROM CIV_TRACE_FENCE_DAY WHERE 围栏ID = @p0", fence);
                Execute("DELETE FROM CIV_TRACE_FENCE WHERE ID = @p0", fence);
                Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 9091");
            }
        }

        [Test]
        public void ALeakTasksCoveredLengthAddsTheSegmentsItsPatrollerPassedNearAndNotOthers()
        {
            // L1 runs along y 0 from x 0 to 100 with length 100; L2 runs along y 1000 with length
            // 70. Both lie in area 9093.
            Execute("INSERT INTO CIV_PATROL_AREA_LINE (AreaId, Geom, FieldName, FieldValue, LayerName, PipeLen) VALUES (9093, '0,0|100,0', '编号', 'C009-L1', 'C009管线', 100), (9093, '0,1000|100,1000', '编号', 'C009-L2', 'C009管线', 70)");
            // The task for area 9093 starts with length 0; the one for 9094 already has 500.
            Execute("INSERT INTO CIV_LEAK_TASK (AreaID, UserIDs, StartTime, EndTime, CheckState, IsExist, PipeLenth) VALUES (9093, '9092', '2040-05-06 00:00:00', '2040-05-06 23:59:59', N'已派发', 1, 0), (9094, '9092', '2040-05-06 00:00:00', '2040-05-06 23:59:59', N'已派发', 1, 500)");
            // Three fixes: two close to L1 (at y 5 and y 3) and one far away (at y 900).
            Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR) VALUES (9092, '2040-05-06 10:00:00', '2040-05-06 10:00:00,10,5|2040-05-06 10:01:00,50,3|2040-05-06 10:02:00,50,900')");
            try
            {
                Assert.That((string)Get("Patrol/UpdateLeakPipeCoverRate?layerName=C009管线&curDay=2040-05-06"), Is.Empty);
                // Each of the two near fixes records one pass of L1; L2 gets none.
                Assert.That(Scalar("SELECT COUNT(*) FROM CIV_PATROL_AREA_LINE_ARRIVE WHERE FieldValue = 'C009-L1' AND ArriveManId = '9092'"), Is.EqualTo(2), "its two passes");
                Assert.That(Scalar("SELECT COUNT(*) FROM CIV_PATROL_AREA_LINE_ARRIVE WHERE FieldValue = 'C009-L2'"), Is.EqualTo(0));
                // The task's covered length becomes the length of the segments passed, 100.
                Assert.That(Convert.ToDouble(Scalar("SELECT PipeLenth FROM CIV_LEAK_TASK WHERE AreaID = 9093")), Is.EqualTo(100.0));
                Assert.That(Convert.ToDouble(Scalar("SELECT PipeLenth FROM CIV_LEAK_TASK WHERE AreaID = 9094")), Is.EqualTo(500.0), "a longer length already recorded stays");
            }
            finally
            {
                Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 9092");
                Execute("DELETE FROM CIV_PATROL_AREA_LINE_ARRIVE WHERE LayerName = 'C009管线'");
                Execute("DELETE FROM CIV_PATROL_AREA_LINE WHERE LayerName = 'C009管线'");
                Execute("DELETE FROM CIV_LEAK_TASK WHERE AreaID IN (9093, 9094)");
            }
        }

        [Test]
        public void AMonthsOvertimeIsReckonedWeekByWeekFromTheAttendanceWorkbookAndNoMonthIsRefused()
        {
            // Before 08:30 and after 18:30 on workdays: 40 + 70 + 30 + 120 minutes, closed by the rest day; another month's row is left out.
            string[] head = { "姓名", "日期", "日期类型", "进门时间", "出门时间" };
            Workbook("c009-attendance.xlsx", "考勤", head,
                new[] { "C009甲", "2030-01-07", "工作日", "2030-01-07 07:50:00", "2030-01-07 19:40:00" },
                new[] { "C009甲", "2030-01-08", "工作日", "2030-01-08 08:00:00", "2030-01-08 20:30:00" },
                new[] { "C009甲", "2030-01-12", "休息日", "", "" },
                new[] { "C009甲", "2030-02-04", "工作日", "2030-02-04 06:00:00", "2030-02-04 23:00:00" },
                new[] { "C009乙", "2030-01-07", "工作日", "2030-01-07 08:20:00", "2030-01-07 18:40:00" },
                new[] { "C009乙", "2030-01-12", "休息日", "", "" });
            // Traced: 甲's 40 + 70 + 30 + 120 = 260 minutes make 4.33 hours, and 乙's 10 + 10 = 20
            // minutes make 0.33 hours.
            Assert.That(Get("CaculateOutWorkTime?filePath=c009-attendance.xlsx&month=2030-01&userName=").Select(t => (string)t),
                Is.EqualTo(new[] { "C009甲-------第1周：4.33 hour,总加分：2", "C009乙-------第1周：0.33 hour,总加分：0" }));
            // A userName narrows the result to that person.
            Assert.That(Get("CaculateOutWorkTime?filePath=c009-attendance.xlsx&month=2030-01&userName=C009乙").Select(t => (string)t), Is.EqualTo(new[] { "C009乙-------第1周：0.33 hour,总加分：0" }));
            // An empty month is refused with a message giving the yyyy-MM format.
            Assert.That(Get("CaculateOutWorkTime?filePath=c009-attendance.xlsx&month=&userName=").Select(t => (string)t), Is.EqualTo(new[] { "查询月份不能为空，格式为yyyy-MM" }));
        }

        [Test]
        public void AWeekStillOpenWhenAPersonsRowsEndIsCountedForHimAloneAndTheNextStartsAtHisFirstWeek()
        {
            // 甲's rows end on a workday (40 + 70 minutes); 乙's start with a rest day and end on a workday (10 + 10 minutes).
            Workbook("c009-attendance-open.xlsx", "考勤", new[] { "姓名", "日期", "日期类型", "进门时间", "出门时间" },
                new[] { "C009甲", "2030-01-07", "工作日", "2030-01-07 07:50:00", "2030-01-07 19:40:00" },
                new[] { "C009乙", "2030-01-05", "休息日", "", "" },
                new[] { "C009乙", "2030-01-07", "工作日", "2030-01-07 08:20:00", "2030-01-07 18:40:00" });
            // Traced: 甲's 40 + 70 = 110 minutes make 1.83 hours; 乙's leading rest day does not
            // open a week of its own.
            Assert.That(Get("CaculateOutWorkTime?filePath=c009-attendance-open.xlsx&month=2030-01&userName=").Select(t => (string)t),
                Is.EqualTo(new[] { "C009甲-------第1周：1.83 hour,总加分：0", "C009乙-------第1周：0.33 hour,总加分：0" }));
        }

        [Test]
        public void AMaintenanceLedgerIsImportedFromAWorkbookAndAnUnconfiguredBusinessIsRefused()
        {
            // A record the workbook names by its ID is changed (and marked not deleted), one with no ID added, both under the business's name.
            Execute("CREATE TABLE C009养护台账 (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), 业务名称 nvarchar(50), 是否删除 int)");
            try
            {
                // The business names its ledger table, whose single field 设备名称 may be edited.
                Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 台账字段集, 台账显示字段, 能否编辑台账) VALUES (N'C009养护', N'C009养护台账', N'设备名称', N'设备名称', 1)");
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 类型, 形态, 显示顺序) VALUES (N'C009养护台账', N'设备名称', N'设备名称', N'文本', N'文本框', 1)");
                // The existing row's new ID is written into the workbook, so the import updates
                // that row.
                object old = Scalar("INSERT INTO C009养护台账 (设备名称) VALUES (N'旧阀'); SELECT SCOPE_IDENTITY()");
                Workbook("c009-schedule.xlsx", "Sheet1", new[] { "ID", "设备名称" }, new[] { old.ToString(), "东阀" }, new[] { "", "西阀" });
                string import = "Maintenance/9091/ImportScheduleList?dateFrom=&dateTo=&station=&area=&filePath=c009-schedule.xlsx&bizName=";
                JToken done = Get(import + "C009养护");
                // The rows are written before the "one map" ledger sync (302's CommercialOper), which is not yet written: the status is that sync's.
                Assert.That(done["getMe"].Select(t => (string)t), Is.EqualTo(new[] { "" }), done.ToString());
                // The old row is renamed 东阀 with the business name and 是否删除 0. The new 西阀 row gets
                // the business name, but 是否删除 stays NULL and reads as empty.
                Assert.That(Scalar("SELECT GROUP_CONCAT(设备名称 + '/' + 业务名称 + '/' + ISNULL(CAST(是否删除 AS varchar(5)), '')) FROM (SELECT * FROM C009养护台账 ORDER BY ID)"), Is.EqualTo("东阀/C009养护/0,西阀/C009养护/"));
                // An unconfigured business is refused with statusCode 1003.
                Assert.That((string)Get(import + "C009无养护")["say"]["statusCode"], Is.EqualTo("1003"));
            }
            finally
            {
                Execute("DROP TABLE C009养护台账");
                Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = N'C009养护'");
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'C009养护台账'");
            }
        }

        [Test]
        public void AnAreasPipeLengthAndSegmentsAreTakenFromTheMapAndAnUnknownLayerIsRefused()
        {
            // The area holds the pipe P1 (50,50 to 350,50) of the map MapServerName names (mapdrawing, published as an old map
            // service), not P2 (at y 350); the pipes' lengths are their 管长.
            Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, ISEXIST) VALUES (N'C009管段区', '{\"rings\":[[[0,0],[400,0],[400,100],[0,100],[0,0]]]}', 1)");
            object area = Scalar("SELECT ID FROM CIV_PATROL_AREA WHERE NAME = N'C009管段区'");
            // A dispatched leak task on the area, whose TotalLenth the update sets.
            Execute("INSERT INTO CIV_LEAK_TASK (AreaID, CheckState, IsExist) VALUES (@p0, N'已派发', 1)", area);
            try
            {
                PatrolStandardRestTests.OnTheMap(() =>
                {
                    // Adds a double field 管长 to the map's 管线 layer, sets every pipe's value to
                    // 300.5, and writes the map file back before the update runs.
                    string doc = System.IO.Path.Combine(GisMaps.Folder, "mapdrawing.json");
                    JObject map = JObject.Parse(System.IO.File.ReadAllText(doc));
                    JToken pipes = map["layers"].Single(l => (string)l["name"] == "管线");
                    ((JArray)pipes["fields"]).Add(new JObject { ["name"] = "管长", ["type"] = "civFieldTypeDouble" });
                    foreach (JToken pipe in pipes["features"]) pipe["attributes"]["管长"] = 300.5;
                    System.IO.File.WriteAllText(doc, map.ToString());
                    Assert.That((string)Get("Patrol/UpdateAreaPipeInfo?layerName=" + Uri.EscapeDataString("管线") + "&curDay="), Is.Empty);
                    // The area's PipeLen and the task's TotalLenth are both 300, which is also
                    // P1's drawn length from x 50 to 350; the segment row keeps the attribute
                    // 300.5.
                    Assert.That(Convert.ToDouble(Scalar("SELECT PipeLen FROM CIV_PATROL_AREA WHERE ID = @p0", area)), Is.EqualTo(300.0));
                    Assert.That(Convert.ToDouble(Scalar("SELECT TotalLenth FROM CIV_LEAK_TASK WHERE AreaID = @p0", area)), Is.EqualTo(300.0));
                    // The segment row stores its FieldValue, its geometry with three decimals, and
                    // its end point as Position; only P1 is stored for the area.
                    Assert.That(Scalar("SELECT FieldValue + ' ' + Geom + ' ' + Position FROM CIV_PATROL_AREA_LINE WHERE AreaId = @p0 AND PipeLen = 300.5", area), Is.EqualTo("P1 50.000,50.000|350.000,50.000 350.000,50.000"));
                    Assert.That(Scalar("SELECT COUNT(*) FROM CIV_PATROL_AREA_LINE WHERE AreaId = @p0", area), Is.EqualTo(1));
                    // An unknown layer is refused with 图层名或地图服务名错误.
                    Assert.That((string)Get("Patrol/UpdateAreaPipeInfo?layerName=C009无此层&curDay="), Is.EqualTo("图层名或地图服务名错误"));
                });
            }
            finally
            {
                Execute("DELETE FROM CIV_PATROL_AREA_LINE WHERE AreaId = @p0", area);
                Execute("DELETE FROM CIV_LEAK_TASK WHERE AreaID = @p0", area);
                Execute("DELETE FROM CIV_PATROL_AREA WHERE ID = @p0", area);
            }
        }
    }
}
