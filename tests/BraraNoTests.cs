/*
 * Exercises the valve-upkeep REST service against a SQL Server database that the fixture seeds
 * itself: users, groups, an upkeep business row, its account and task tables and three valves with
 * differing equipment and GIS states. Each test calls service operations through Site or
 * JsonService, then checks the answer and often the tables directly with Scalar or Count. Remove
 * runs first in setup, so rows left by an aborted run cannot collide with the inserts, and again
 * as teardown. Tests that create rows Remove does not reach delete them in their own finally
 * blocks.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 046_CityServerBraraNo at rest/services/brarano.svc: the valve upkeep of this fixture's business (BN阀门养护: its
    /// account BN_阀门台账表 with each valve's equipment and GIS states, its tasks BN_阀门任务表) through 302's maintenance
    /// with the filters the part adds, its areas, its planners, the third-party works' supervision records and their
    /// sync, a project flow's steps and the part's hook on reported upkeep hazards; users, groups and data its own.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BraraNoTests
    {
        private const string Svc = "brarano";
        /// <summary>
        /// Biz must match the 业务名称 of the config row inserted in setup, and Account and Tasks must
        /// be the table names that row points to; the service finds both tables through that row.
        /// </summary>
        private const string Biz = "BN阀门养护", Account = "BN_阀门台账表", Tasks = "BN_阀门任务表", Hazards = "BN_养护隐患表";
        /// <summary>
        /// Ids share values across different tables: Worker and StationGroup are both 4601 but live
        /// in FLOW_USERS and FLOW_GROUPS. ProjectFlow is a flow id used by the project-flow test
        /// and by Remove.
        /// </summary>
        private const int Worker = 4601, Outsider = 4602, StationGroup = 4601, RoleGroup = 4602, Department = 4603, ProjectFlow = 4601;

        /// <summary>
        /// Forwards to JsonService.Q; every string placed in a query below goes through it,
        /// including the Chinese filter values.
        /// </summary>
        private static string Q(string value)
        {
            return JsonService.Q(value);
        }

        /// <summary>An operation whose contract names no format (XML).</summary>
        private static XElement Xml(string method, string operation, string body = null)
        {
            // The operation may carry its own query string, since it is appended after the service
            // path as is. The using block disposes the response once its body has been read and
            // parsed.
            using (var response = Site.Send(method, "/rest/services/" + Svc + ".svc/" + operation, body))
                return XElement.Parse(Site.Read(response));
        }

        private static XElement[] All(XElement answer, string name)
        {
            // Matches on LocalName, so any XML namespace on the answer's elements does not affect
            // the lookup.
            return answer.Descendants().Where(d => d.Name.LocalName == name).ToArray();
        }

        private static string One(XElement answer, string name)
        {
            // Takes the first match and throws if there is none, which makes a missing element
            // fail the test.
            return All(answer, name).First().Value;
        }

        private static int Count(string sql, params object[] values)
        {
            // Also used to read a single ID, as any scalar convertible to int works.
            return Convert.ToInt32(Scalar(sql, values));
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            Remove();
            // Worker gets a station, the upkeep role and the department below; Outsider gets only
            // the department. The planner test depends on this difference.
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (@p0, N'BN甲', 'bn.a', N'正常'), (@p1, N'BN乙', 'bn.b', N'正常')", Worker, Outsider);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, VISIBLE) VALUES (@p0, N'站点_BN', 2, 'BN-Z', 1, N'业务系统'), (@p1, N'BN养护员', 2, 'BN-R', 1, N'业务系统'), (@p2, N'BN维修部', 1, 'BN', 1, N'业务系统')",
                StationGroup, RoleGroup, Department);
            // @p0 is reused for Worker in three rows, while @p4 binds Outsider to the department
            // (@p3) only.
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1), (@p0, @p2), (@p0, @p3), (@p4, @p3)", Worker, StationGroup, RoleGroup, Department, Outsider);

            Execute("CREATE TABLE " + Account + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), GIS编号 varchar(50), GIS图层 nvarchar(50), 坐标位置 varchar(100), 所属站点 nvarchar(50), " +
                "是否删除 int, 状态 nvarchar(20), 设备状态 nvarchar(20), GIS状态 nvarchar(20), 区域名称 nvarchar(50), 计划养护开始时间 datetime, 计划养护结束时间 datetime, 养护人 nvarchar(50))");
            Execute("CREATE TABLE " + Tasks + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 计划类型 nvarchar(20), 开始时间 datetime, 结束时间 datetime, 审核状态 nvarchar(20), " +
                "任务养护人 nvarchar(50), 养护人ID varchar(20), 业务名称 nvarchar(50), 是否存在 int, 反馈ID int, 延期时间 varchar(20), 完成时间 datetime, 养护类型 nvarchar(20), 所属站点 nvarchar(50), 养护任务名称 nvarchar(200), 任务创建人 nvarchar(50), 创建时间 datetime)");
            // The task code prefix 'BNT' is what the hazard test's task number starts with, the
            // staff role matches RoleGroup's name, and the plan type 月检 matches keepType in the
            // task test.
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 台账显示字段, 台账字段集, 任务字段集, 任务显示字段集, 任务编码前缀, 养护人员角色, 是否自动派发, 添加到停气列表, 计划养护类型) " +
                "VALUES (@p0, @p1, @p2, N'设备名称,设备状态', N'设备名称,GIS编号,设备状态,GIS状态', N'任务编号', N'任务编号', 'BNT', N'BN养护员', 0, 0, N'月检')", Biz, Account, Tasks);
            // These four fields are the 台账字段集 of the config row; each gets a field definition so
            // the service can describe the account columns.
            foreach (string field in new[] { "设备名称", "GIS编号", "设备状态", "GIS状态" })
                Field(Account, field);
            Field(Tasks, "任务编号");
            // Three valves get IDs 1, 2 and 3 in insert order, which is the order the ID-ascending
            // lists return them in.
            string valve = "INSERT INTO " + Account + " (设备名称, GIS编号, GIS图层, 坐标位置, 所属站点, 是否删除, 设备状态, GIS状态) VALUES (@p0, @p1, N'阀门', '100,100', N'站点_BN', 0, @p2, @p3)";
            Execute(valve, "BN阀1", "BNV1", "正常", "已审核");
            // BN阀2 has a null equipment state, which the list test expects the 正常 filter to
            // include.
            Execute(valve, "BN阀2", "BNV2", null, "待审核");
            Execute(valve, "BN阀3", "BNV3", "损坏", "已审核");
        }

        private static void Field(string table, string field)
        {
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p1, N'台账', N'文本', N'文本框', 0, '', 1, 1)", table, field);
        }

        [OneTimeTearDown]
        public void Remove()
        {
            // Role links go before the users, and both statements share the same two parameters.
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1); DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", Worker, Outsider);
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1, @p2)", StationGroup, RoleGroup, Department);
            // Each of the three tables also has field definitions, so both are removed. DROP TABLE
            // IF EXISTS lets this run before setup, when the tables may not exist yet.
            foreach (string table in new[] { Account, Tasks, Hazards })
            {
                Execute("DROP TABLE IF EXISTS " + table);
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
            }
            Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0; DELETE FROM 设备养护区域表 WHERE 业务名称 = @p0", Biz);
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 IN (N'BN第三方施工', N'养护隐患上报')");
            // The LIKE 'BN-%' patterns cover every event and case number the tests use, including
            // those of the repair test.
            Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 LIKE 'BN-%'; DELETE FROM 第三方施工事件表 WHERE 事件编号 LIKE 'BN-%'");
            Execute("DELETE FROM 第三方施工工单表 WHERE 工单编号 LIKE 'BN-%'; DELETE FROM 第三方施工监管表 WHERE 工单编号 LIKE 'BN-%'");
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'BN工程流程'", ProjectFlow);
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = 'BN_立项表'");
        }

        private static string ScheduleList(string operation, string bizName, string equipStatus, string gisStatus)
        {
            // Only the operation, business and two state filters vary; every other filter is sent
            // empty, and paging is the first page of ten sorted by ID ascending.
            return "Maintenance/" + Worker + "/" + operation + "?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&bizName=" + Q(bizName) + "&dateFrom=&dateTo=&station=&area=&planStatus=&useStatus=" +
                "&taskInfo=&typeValve=&filter=&equipStatus=" + Q(equipStatus) + "&gisStatus=" + Q(gisStatus);
        }

        private static string[] Valves(JToken answer)
        {
            // Each getMe row holds a WebRow list of cells; the cell whose FieldName is 设备名称 gives
            // the valve name. First throws if a row lacks that cell.
            return answer["getMe"].Select(p => (string)p["WebRow"].First(c => (string)c["FieldName"] == "设备名称")["FieldValue"]).ToArray();
        }

        [Test]
        public void ThePlansAreListedAndExportedByTheirEquipmentAndGisStates()
        {
            // Worked case: BN阀1 is 正常 and BN阀2 has no state, so both come back and totalRcdNum is
            // 2, while BN阀3 (损坏) is left out.
            JToken normal = JsonService.Get(Svc, ScheduleList("ScheduleList", Biz, "正常", ""));
            Assert.That(Valves(normal), Is.EqualTo(new[] { "BN阀1", "BN阀2" }), "正常 takes the plans with no state too: " + normal);
            Assert.That((int)normal["totalRcdNum"], Is.EqualTo(2));
            Assert.That(Valves(JsonService.Get(Svc, ScheduleList("ScheduleList", Biz, "损坏", ""))), Is.EqualTo(new[] { "BN阀3" }));
            // Only BN阀2 is 待审核 on the GIS side; combining 正常 with 已审核 on the next line leaves only
            // BN阀1, since BN阀2 fails the GIS filter.
            Assert.That(Valves(JsonService.Get(Svc, ScheduleList("ScheduleList", Biz, "", "待审核"))), Is.EqualTo(new[] { "BN阀2" }));
            Assert.That(Valves(JsonService.Get(Svc, ScheduleList("ScheduleList", Biz, "正常", "已审核"))), Is.EqualTo(new[] { "BN阀1" }));
            // An unknown business gives an empty list together with a non-empty error message
            // rather than a failure status.
            JToken unknown = JsonService.Get(Svc, ScheduleList("ScheduleList", "BN无此养护", "正常", ""));
            Assert.That(unknown["getMe"], Is.Empty);
            Assert.That((string)unknown["say"]["errMsg"], Is.Not.Empty);

            // The export uses the XML form and answers with one element under getMe whose value
            // names the produced .xls file; an unknown business yields no element at all.
            XElement export = Xml("GET", ScheduleList("ExportScheduleList", Biz, "损坏", ""));
            Assert.That(All(export, "getMe").Single().Elements().Single().Value, Does.Contain(".xls"), export.ToString());
            Assert.That(All(Xml("GET", ScheduleList("ExportScheduleList", "BN无此养护", "损坏", "")), "getMe").Single().Elements(), Is.Empty);
        }

        [Test]
        public void TheBusinessesAreasComeWithTheirIds()
        {
            // BN旧区 has IsExist 0 and must not be listed. The station is stored wrapped as
            // '%,站点_BN,%', and both areas have parent ID 0.
            Execute("INSERT INTO 设备养护区域表 (区域名称, 站点, 业务名称, 上级区域ID, IsExist) VALUES (N'BN东区', N'%,站点_BN,%', @p0, 0, 1), (N'BN旧区', N'%,站点_BN,%', @p0, 0, 0)", Biz);
            int id = Count("SELECT ID FROM 设备养护区域表 WHERE 区域名称 = N'BN东区'");
            JToken areas = JsonService.Get(Svc, "Maintenance/" + Worker + "/BizAreaName?bizName=" + Q(Biz) + "&station=" + Q("站点_BN"));
            Assert.That(areas["getMe"].Select(a => (string)a["Name"] + ":" + (string)a["ID"] + ":" + (string)a["ParentID"]), Is.EqualTo(new[] { "BN东区:" + id + ":0" }), areas.ToString());
            // Empty business and station give status 1001 instead of a list.
            Assert.That((string)JsonService.Get(Svc, "Maintenance/" + Worker + "/BizAreaName?bizName=&station=")["say"]["statusCode"], Is.EqualTo("1001"));
        }

        /// <summary>The plans the filters pick get tasks (MultiTentativeInfoSaveInfo), whose maker is then set (TaskMaker).</summary>
        [Test]
        public void TasksAreMadeForThePlansTheFiltersPick()
        {
            // The window spans one month and the plan type matches the config row's 计划养护类型; userID
            // is sent as a string.
            var schedule = new { ID = "", bizType = Biz, dateFrom = "2030-01-01 00:00:00", dateEnd = "2030-01-31 00:00:00", keepType = "月检", taskName = "BN一月", userID = Worker.ToString(), userName = "BN甲" };
            // The equipStatus filter 损坏 limits the new tasks to BN阀3; flag is sent as false.
            var list = new { schedule, flag = false, userID = Worker.ToString(), bizName = Biz, equipStatus = "损坏" };
            XElement made = Xml("POST", "Maintenance/" + Worker + "/MultiTentativeInfoSaveInfo", JsonConvert.SerializeObject(list));
            Assert.That(One(made, "statusCode"), Is.EqualTo("0000"), made.ToString());
            // A task's 计划ID holds the account row's ID, so the join finds the valve the task was
            // made for.
            Assert.That(Scalar("SELECT a.设备名称 FROM " + Tasks + " t JOIN " + Account + " a ON a.ID = t.计划ID WHERE t.养护任务名称 = N'BN一月'"), Is.EqualTo("BN阀3"));
            Assert.That(Count("SELECT COUNT(*) FROM " + Tasks + " WHERE 养护任务名称 = N'BN一月'"), Is.EqualTo(1), "the damaged valve only");

            // dateFrom lies after dateEnd, and the service is expected to refuse it with status
            // 1002.
            var backwards = new { schedule = new { ID = "", bizType = Biz, dateFrom = "2030-02-01 00:00:00", dateEnd = "2030-01-01 00:00:00", keepType = "月检", taskName = "BN倒序", userID = Worker.ToString(), userName = "BN甲" },
                flag = false, userID = Worker.ToString(), bizName = Biz, equipStatus = "损坏" };
            Assert.That(One(Xml("POST", "Maintenance/" + Worker + "/MultiTentativeInfoSaveInfo", JsonConvert.SerializeObject(backwards)), "statusCode"), Is.EqualTo("1002"));

            // {0} takes the operation and {1} the quoted business name. The list form gets five
            // more parameters appended below, which the export form does not send.
            string tasks = "Maintenance/" + Worker + "/{0}?planType=&cureMan=&taskInfo=&pageSize=10&pageIndex=1&sortFields=" + Q("任务编号") + "&direction=asc&bizName={1}&dateFrom=&dateTo=&endDateFrom=&endDateTo=" +
                "&checkState=&station=&area=&gisCode=&pageType=&taskField=";
            JToken listed = JsonService.Get(Svc, string.Format(tasks, "ScheduleTasks", Q(Biz)) + "&deviceID=&feedBackState=&notStartTime=-1&id=&typeValve=");
            Assert.That(listed["getMe"].Select(t => (string)t["BizName"]), Is.EqualTo(new[] { Biz }), listed.ToString());
            Assert.That(JsonService.Get(Svc, string.Format(tasks, "ScheduleTasks", Q("BN无此养护")) + "&deviceID=&feedBackState=&notStartTime=-1&id=&typeValve=")["getMe"], Is.Empty);
            JToken exported = JsonService.Get(Svc, string.Format(tasks, "ScheduleTasksExport", Q(Biz)));
            Assert.That((string)exported["getMe"][0], Does.Contain(".xls"), exported.ToString());

            // userName is the value expected in 任务创建人 afterwards; planId is sent empty and the
            // window is that of the BN一月 task.
            string maker = "CaseManage/TaskMaker?dateFrom=" + Q("2030-01-01 00:00:00") + "&dateEnd=" + Q("2030-01-31 00:00:00") + "&planId=&userId=" + Worker + "&userName=" + Q("BN组长");
            // The body carries the same business and equipment filter as when the task was made,
            // so the BN一月 task is the one whose maker changes.
            JToken set = JsonService.Post(Svc, maker, JsonConvert.SerializeObject(new { bizName = Biz, equipStatus = "损坏" }));
            Assert.That((string)set["statusCode"], Is.EqualTo("0000"), set.ToString());
            Assert.That(Scalar("SELECT 任务创建人 FROM " + Tasks + " WHERE 养护任务名称 = N'BN一月'"), Is.EqualTo("BN组长"));
            // An unknown business makes TaskMaker answer 1002.
            Assert.That((string)JsonService.Post(Svc, maker, JsonConvert.SerializeObject(new { bizName = "BN无此养护" }))["statusCode"], Is.EqualTo("1002"));
        }

        [Test]
        public void ThePlannersAreTheStationsUpkeepStaff()
        {
            // Worker belongs to StationGroup and holds the BN养护员 role, so Worker is listed with
            // that station's name.
            JToken planners = JsonService.Get(Svc, "Maintenance/" + Worker + "/GetplanInfoList?bizName=" + Q(Biz));
            Assert.That(planners["getMe"].Select(u => (string)u["Name"] + "@" + (string)u["StationName"]), Is.EqualTo(new[] { "BN甲@站点_BN" }), planners.ToString());
            // Outsider is only in the department, so no station scopes the lookup and the list
            // comes back empty.
            Assert.That(JsonService.Get(Svc, "Maintenance/" + Outsider + "/GetplanInfoList?bizName=" + Q(Biz))["getMe"], Is.Empty, "a user of no station sees nobody");
        }

        /// <summary>The third-party works' supervision records, listed and exported, and the sync of their sites into the work orders.</summary>
        [Test]
        public void ThirdPartyWorksAreListedAndTheirSitesCopiedToTheirWorkOrders()
        {
            // 事件主表 points the event type at 第三方施工事件表, and the summary field is the site name.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (N'BN第三方施工', N'BN监管', N'第三方施工事件表', N'施工点名称', N',业务系统', 1, 1)");
            // BN-TE2 is marked deleted (是否删除 1) and has an empty builder; it is the case the sync
            // must skip.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件名称, 事件状态, 施工点名称, 施工地点, 施工单位, 上报站点, 是否删除) VALUES ('BN-TE1', N'BN第三方施工', N'处理中', N'BN工地', N'长江路', N'BN建设', N',站点_BN,', 0), " +
                "('BN-TE2', N'BN第三方施工', N'处理中', N'BN删工地', N'黄河路', N'', N',站点_BN,', 1)");
            // These rows map each event number to its work order number under the flow name the
            // record query filters on.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES ('BN-TE1', 'BN-TC1', N'BN第三方施工', N'BN监管流程', 0), ('BN-TE2', 'BN-TC2', N'BN第三方施工', N'BN监管流程', 0)");
            // Only BN-TC1 has a supervision record, which is why the record list below holds a
            // single element.
            Execute("INSERT INTO 第三方施工监管表 (工单编号, 施工进度, 施工动态, 上报人, 上报时间) VALUES ('BN-TC1', N'五成', N'开挖', N'BN甲', '2030-03-01 10:00:00')");
            Execute("INSERT INTO 第三方施工工单表 (工单编号) VALUES ('BN-TC1'), ('BN-TC2')");

            string query = "ThirdConstruction/GetThirdConsRecordWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&userId=" + Worker + "&flowName={0}&reporter=&eventInfo=&dateFrom=&dateTo=&station=" + Q("站点_BN");
            XElement records = Xml("GET", string.Format(query, Q("BN监管流程")));
            // Single throws if more than one record comes back, so a listed BN-TC2 would also fail
            // here.
            XElement record = All(records, "getMe").Single().Elements().Single();
            // The four values come from different tables: site name and address from the event,
            // progress from the supervision record, and the station from the event's 上报站点.
            Assert.That(One(record, "ConstructionPlace") + "|" + One(record, "ConstructionAddr") + "|" + One(record, "Progress") + "|" + One(record, "station"), Is.EqualTo("BN工地|长江路|五成|站点_BN"), records.ToString());
            Assert.That(All(Xml("GET", string.Format(query, Q("BN无此流程"))), "getMe").Single().Elements(), Is.Empty);
            XElement export = Xml("GET", "ThirdConstruction/ExportThirdConsRecord?sortFields=ID&direction=1&flowName=" + Q("BN监管流程") + "&reporter=&eventInfo=&dateFrom=&dateTo=&station=");
            Assert.That(All(export, "getMe").Single().Elements().Single().Value, Does.Contain(".xls"), export.ToString());

            // The sync answers with an empty string; its effect is checked in the work order
            // table.
            Assert.That((string)JsonService.Get(Svc, "SyncEventInfoToCase"), Is.Empty);
            Assert.That(Scalar("SELECT 施工点名称 || '|' || 施工地点 || '|' || 施工单位 FROM 第三方施工工单表 WHERE 工单编号 = 'BN-TC1'"), Is.EqualTo("BN工地|长江路|BN建设"));
            // BN-TC2's work order keeps a database NULL, so Scalar returns DBNull.Value rather
            // than null.
            Assert.That(Scalar("SELECT 施工地点 FROM 第三方施工工单表 WHERE 工单编号 = 'BN-TC2'"), Is.EqualTo(DBNull.Value), "a deleted event's site is not copied");
        }

        /// <summary>The supervision records' export sorted by a column of the supervision table, or by none.</summary>
        [Test]
        public void TheSupervisionExportSortsByItsOwnColumnsOrByNone()
        {
            // Two passes: one sorts by 施工进度, a column of the supervision table, the other sends an
            // empty sort field.
            foreach (string sort in new[] { Q("施工进度"), "" })
            {
                // direction is sent as 1 here, whereas the list query above uses desc.
                XElement export = Xml("GET", "ThirdConstruction/ExportThirdConsRecord?sortFields=" + sort + "&direction=1&flowName=" + Q("BN监管流程") + "&reporter=&eventInfo=&dateFrom=&dateTo=&station=");
                Assert.That(All(export, "getMe").Single().Elements().Single().Value, Does.Contain(".xls"), export.ToString());
            }
        }

        [Test]
        public void AProjectFlowsStepsAreListedWithTheirForms()
        {
            // The flow row, its two nodes and the first node's form config are removed by Remove
            // through ProjectFlow and the flow name.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, N'BN工程流程', 1)", ProjectFlow);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (460101, @p0, 1, N'立项申请', 1), (460102, @p0, 2, N'施工进度管理', 2)", ProjectFlow);
            // Only the first step is given a form table, BN_立项表, whose field definition is
            // inserted on the next line.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 表名, 字段集) VALUES (N'BN工程流程', N'立项申请', 'BN_立项表', N'项目名称')");
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES ('BN_立项表', N'项目名称', N'项目名称', N'立项', N'文本', N'文本框', 0, '', 1, 1)");
            JToken steps = JsonService.Get(Svc, "ProjectManage/GetProjectFlowData?flowName=" + Q("BN工程流程") + "&caseNo=BN-PC1");
            Assert.That(steps["getMe"].Select(s => (string)s["name"]), Is.EqualTo(new[] { "立项申请", "施工管理" }), steps.ToString());
            // An unknown flow gives an empty list and an error message containing 获取节点信息失败.
            JToken none = JsonService.Get(Svc, "ProjectManage/GetProjectFlowData?flowName=" + Q("BN无此流程") + "&caseNo=BN-PC1");
            Assert.That(none["getMe"], Is.Empty);
            Assert.That((string)none["say"]["errMsg"], Does.Contain("获取节点信息失败"));
        }

        /// <summary>A repair case of this fixture's event type at its second step, in the case overview and in its undertaker's doing box.</summary>
        [Test]
        public void ACaseAtHandIsInTheOverviewAndItsUndertakersDoingBox()
        {
            // This flow's id 4602 lies outside Remove's reach, so the finally block below deletes
            // it along with the other rows this test adds.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (4602, N'BN抢修流程', 1)");
            // 派工 is the first node and 维修 the second; the case sits at 维修 when listed.
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 序号) VALUES (460201, 4602, 1, N'派工', 1, 1), (460202, 4602, 2, N'维修', 0, 2)");
            Execute("CREATE TABLE BN_抢修事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), 上报人名称 nvarchar(50), " +
                "上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int)");
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (N'BN抢修事件', N'BN抢修', N'BN_抢修事件表', N'地址', N',业务系统', 1, 1)");
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'BN抢修事件', N'BN抢修流程')");
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'BN抢修流程', 'repair.html')");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'BN抢修流程', N'派工', N'派工'), (N'BN抢修流程', N'维修', N'处理')");
            Execute("INSERT INTO BN_抢修事件表 (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES ('BN-RE1', N'BN抢修事件', N'处理中', N'珠江路1号', N'BN乙', '2030-04-01 08:00:00', N'站点_BN', 0)");
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES ('BN-RE1', 'BN-RC1', N'BN抢修事件', N'BN抢修流程', '2030-04-01 08:10:00', 0)");
            // One template serves both steps: @p0 is ID0, @p1 the activity, @p3 and @p4 the start
            // and finish times, @p5 the previous step's ID0, @p6 the current flag.
            string step = "INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 承办意见, 移交方向, PRESTEP, 流水号, 历史标志, 现状标志) VALUES (@p0, 'BN-RC1', 4602, @p1, @p2, @p3, @p4, N'', 1, @p5, 0, 0, @p6)";
            // The first step is finished, with no previous step and current flag 0.
            Execute(step, 4602001, 460201, Worker, new DateTime(2030, 4, 1, 8, 10, 0), new DateTime(2030, 4, 1, 9, 0, 0), 0, 0);
            // The second step has no finish time, points back to 4602001 and is flagged current,
            // so the case stands at 维修.
            Execute(step, 4602002, 460202, Worker, new DateTime(2030, 4, 1, 9, 0, 0), null, 4602001, 1);
            // The current-step table repeats the second step with the same ID0 and activity.
            Execute("INSERT INTO CIV_NOW_LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志) VALUES (4602002, 'BN-RC1', 4602, 460202, @p0, '2030-04-01 09:00:00', 0, 1)", Worker);
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES ('BN_抢修事件表', N'地址', N'地址', N'事件', N'文本', N'文本框', 0, '', 1, 1)");
            // This row places the case at 维修 in Worker's doing box; Outsider has none.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 案件名称, 承办人, 承办人ID, 承办时间, 活动ID, 活动名称, 流程ID, 流程名称, 移交方向) VALUES (4602002, 'BN-RC1', N'BN抢修', N'BN甲', @p0, '2030-04-01 09:00:00', 460202, N'维修', 4602, N'BN抢修流程', 1)", Worker);
            try
            {
                string overview = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&sysType=" + Q("业务系统") + "&eventType=" + Q("BN抢修事件") +
                    "&businessType={0}&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=";
                JToken box = JsonService.Get(Svc, string.Format(overview, Q("BN抢修")));
                // Summary is taken from the event's 地址 column, named as 摘要字段 in the event config.
                Assert.That(box["getMe"].Select(c => (string)c["CaseNo"] + ":" + (string)c["ActiveName"] + ":" + (string)c["Summary"]), Is.EqualTo(new[] { "BN-RC1:维修:珠江路1号" }), box.ToString());
                // Filtering on a business type no event config uses gives an empty list.
                Assert.That(JsonService.Get(Svc, string.Format(overview, Q("BN无此业务")))["getMe"], Is.Empty);

                string doing = "CaseBox/{0}/StardEventDoingBox?pageSize=10&pageIndex=1&sortFields=" + Q("案件编号") + "&direction=asc&sysType=" + Q("业务系统") + "&businessType=" + Q("BN抢修") +
                    "&operType=&eventState=&caseStatus=&flowName=&flowNodeName=&eventInfo=&dateFrom=&dateTo=&isReaded=&isFav=";
                JToken mine = JsonService.Get(Svc, string.Format(doing, Worker));
                Assert.That(mine["getMe"].Select(c => (string)c["CaseNo"] + ":" + (string)c["ActiveName"]), Is.EqualTo(new[] { "BN-RC1:维修" }), mine.ToString());
                // Outsider has no doing row, so the same query for that user comes back empty.
                Assert.That(JsonService.Get(Svc, string.Format(doing, Outsider))["getMe"], Is.Empty, "not in the other user's box");
            }
            finally
            {
                // The case status row for BN-RC1 is left to Remove, whose 'BN-%' pattern covers
                // it.
                Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = 'BN-RC1'; DELETE FROM LANDFLOWGLOB WHERE 案件编号 = 'BN-RC1'; DELETE FROM CIV_NOW_LANDFLOWGLOB WHERE 案件编号 = 'BN-RC1'");
                Execute("DROP TABLE IF EXISTS BN_抢修事件表; DELETE FROM 工单表字段配置表 WHERE 表名 = 'BN_抢修事件表'");
                Execute("DELETE FROM FLOWNODE WHERE 流程ID = 4602; DELETE FROM FLOWCTRLTBL WHERE 流程ID = 4602; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'BN抢修事件'");
                Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'BN抢修流程'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'BN抢修流程'; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'BN抢修事件'");
            }
        }

        /// <summary>The part's hook (302's event report runs it for 事件接口配置 CityServer.BraraNo.dll): a reported upkeep hazard marks its valve 异常.</summary>
        [Test]
        public void AReportedUpkeepHazardMarksItsValveAbnormal()
        {
            EnsureUsers();
            // The hazard table is dropped by Remove, which lists it with the account and task
            // tables.
            Execute("CREATE TABLE " + Hazards + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, " +
                "更新时间 datetime, 更新状态 nvarchar(50), 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 任务编号 varchar(50), GIS编号 varchar(50), GIS图层 nvarchar(50), 业务名称 nvarchar(50))");
            // Only this config row carries 事件接口配置, which names the assembly the event report is
            // expected to run for this event.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报, 事件接口配置) VALUES (N'养护隐患上报', N'BN养护', @p0, N'GIS编号', N',业务系统', 0, 1, 'CityServer.BraraNo.dll')", Hazards);
            // {0} is replaced with string.Replace rather than string.Format, because the JSON's
            // own braces would make Format throw. The values name valve BNV4 and this business.
            string body = "{\"BizCode\":\"BN\",\"EventName\":\"养护隐患上报\",\"TableName\":\"" + Hazards + "\",\"DataParam\":{\"caseInfo\":{\"UserID\":" + UserA + "}," +
                "\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"任务编号\",\"FieldValue\":\"{0}\"},{\"FieldName\":\"GIS编号\",\"FieldValue\":\"BNV4\"},{\"FieldName\":\"GIS图层\",\"FieldValue\":\"阀门\"},{\"FieldName\":\"业务名称\",\"FieldValue\":\"" + Biz + "\"}]}}}";
            // BNV4 starts as 正常; the finally block deletes it so the other tests still see only
            // three valves.
            Execute("INSERT INTO " + Account + " (设备名称, GIS编号, GIS图层, 所属站点, 是否删除, 设备状态) VALUES (N'BN阀4', 'BNV4', N'阀门', N'站点_BN', 0, N'正常')");
            try
            {
                // With an empty task number the report itself succeeds, but the valve must keep
                // its state.
                JObject noTask = JObject.Parse(Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostEventData", body.Replace("{0}", "")));
                Assert.That((string)noTask["errMsg"], Is.Empty, noTask.ToString());
                Assert.That(Scalar("SELECT 设备状态 FROM " + Account + " WHERE GIS编号 = 'BNV4'"), Is.EqualTo("正常"), "a hazard of no task leaves the valve");
                // The task number starts with BNT, the task code prefix of the config row; after
                // this report BNV4 reads 异常.
                JObject done = JObject.Parse(Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostEventData", body.Replace("{0}", "BNT000000001")));
                Assert.That((string)done["errMsg"], Is.Empty, done.ToString());
                Assert.That(Scalar("SELECT 设备状态 FROM " + Account + " WHERE GIS编号 = 'BNV4'"), Is.EqualTo("异常"));
                // Only BN阀4 is 异常, so the list filtered on that state returns just that valve,
                // closing the loop from report to plan list.
                Assert.That(Valves(JsonService.Get(Svc, ScheduleList("ScheduleList", Biz, "异常", ""))), Is.EqualTo(new[] { "BN阀4" }));
            }
            finally
            {
                Execute("DELETE FROM " + Account + " WHERE GIS编号 = 'BNV4'");
            }
        }
    }
}
