/*
 * Checks the telbetra service over HTTP: hydrant flushing records found and exported, the
 * undertakers of one flow's cases, work areas kept through CollectOper, and the maintenance plans
 * of a valve business. A one-time setup seeds three flushing records, one user and two cases,
 * running the teardown first so left-overs are cleared. The teardown also removes the work areas,
 * the maintenance and field configuration, the group and the two tables the plans test creates,
 * and tolerates their absence. JSON answers go through JsonService; XML answers go through Xml,
 * which asserts the HTTP status, and One, which picks a single element.
 */
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 052_CityServerTELBETRA at rest/services/telbetra.svc: the hydrants' flushing records (found by date, department and
    /// text, and exported) and the undertakers of the engineering flow's cases, on records and cases the tests put in.
    /// </summary>
    [TestFixture]
    public class TelbetraTests
    {
        const string Svc = "telbetra";

        [OneTimeSetUp]
        public void Records()
        {
            Remove();
            // @p4 fills both the flushing time and the entry time, so each record is entered when
            // it was flushed.
            string record = "INSERT INTO 消火栓排放记录表 (GIS编号, 所属道路, 部门, 排放人, 排放时间, 排水量, 浊度, 化验员, 录入时间) VALUES (@p0, @p1, @p2, @p3, @p4, '12', '0.3', N'TB化验员', @p4)";
            // Two records in TB一所 on different days and one in TB二所; two of the three lie on
            // TB湘江路, one in each department.
            WorkflowData.Execute(record, "TB-XH1", "TB湘江路", "TB一所", "TB张", "2031-09-01 09:00");
            WorkflowData.Execute(record, "TB-XH2", "TB赣江路", "TB一所", "TB李", "2031-09-02 09:00");
            WorkflowData.Execute(record, "TB-XH3", "TB湘江路", "TB二所", "TB王", "2031-09-03 09:00");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (5201, N'TB承办人')");
            // The same undertaker handles a case in flow 23 and a case in flow 24, so the
            // undertaker list can tell the two flows apart.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID) VALUES (5201001, 'TB-C1', 23, 520101, 5201), (5201002, 'TB-C2', 24, 520102, 5201)");
        }

        [OneTimeTearDown]
        public void Remove()
        {
            WorkflowData.Execute("DELETE FROM 消火栓排放记录表 WHERE GIS编号 LIKE 'TB-%'; DELETE FROM FLOW_USERS WHERE 用户ID = 5201; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'TB-C%'");
            WorkflowData.Execute("DELETE FROM 采集作业区台账 WHERE 作业区名称 LIKE N'TB%'; DELETE FROM 设备养护配置表 WHERE 业务名称 = N'TB阀门养护'; DROP TABLE IF EXISTS TB_阀门台账表; DROP TABLE IF EXISTS TB_阀门任务表");
            WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = 'TB_阀门台账表'; DELETE FROM FLOW_GROUPS WHERE 机构ID = 5201; DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 5201");
        }

        [Test]
        public void TheFlushingRecordsAreFoundByDepartmentAndTextAndExported()
        {
            string query = "GetHydrantEmissionRecord?dateFrom=2031-09-01&dateTo=2031-09-30&department={0}&info={1}";
            JToken one = JsonService.Get(Svc, string.Format(query, JsonService.Q("TB一所"), ""));
            // The later of the two TB一所 records comes first.
            Assert.That(one["getMe"].Select(r => (string)r["GISNo"] + ":" + (string)r["emissionMan"]), Is.EqualTo(new[] { "TB-XH2:TB李", "TB-XH1:TB张" }), "latest first");
            JToken road = JsonService.Get(Svc, string.Format(query, "", JsonService.Q("TB湘江")));
            // The text filter matches the road, picking both TB湘江路 records across departments,
            // again latest first.
            Assert.That(road["getMe"].Select(r => (string)r["GISNo"]), Is.EqualTo(new[] { "TB-XH3", "TB-XH1" }));
            Assert.That(JsonService.Get(Svc, string.Format(query, JsonService.Q("TB三所"), ""))["getMe"], Is.Empty);

            JToken export = JsonService.Get(Svc, "ExportHydrantEmissionRecord?dateFrom=2031-09-01&dateTo=2031-09-30&department=" + JsonService.Q("TB一所") + "&info=&sortcolumn=GIS编号&sortdirection=asc");
            Assert.That((string)export["say"]["statusCode"], Is.EqualTo("0000"), export.ToString());
            // The export answers with a single string holding the report title.
            Assert.That((string)export["getMe"].Single(), Does.Contain("消火栓排放记录统计表"));
        }

        [Test]
        public void TheEngineeringFlowsUndertakersAreListed()
        {
            Assert.That(JsonService.Get(Svc, "TELBETRA_GetUndertaker")["getMe"].Select(u => (string)u), Does.Contain("TB承办人"));
            // With its flow 23 case gone, the user is left only on the flow 24 case; this also
            // removes TB-C1 for the rest of the fixture.
            WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 = 'TB-C1'");
            Assert.That(JsonService.Get(Svc, "TELBETRA_GetUndertaker")["getMe"].Select(u => (string)u), Does.Not.Contain("TB承办人"), "only the engineering flow's (23) cases");
        }

        [Test]
        public void WorkAreasAreAddedChangedListedAndDeleted()
        {
            // ID 0 makes a new area; the polygon is a flat list of coordinates.
            string area = JsonConvert.SerializeObject(new { ID = 0, name = "TB东区", userNames = "TB张,TB李", userIds = "1,2", polygon = "0,0,10,0,10,10" });
            // An empty answer means success; refusals come back as message text.
            Assert.That((string)JsonService.Post(Svc, "CollectOper/OperCollectArea", area), Is.Empty);
            JToken listed = JsonService.Get(Svc, "CollectOper/GetCollectAreaList").Single(a => (string)a["name"] == "TB东区");
            Assert.That((string)listed["userNames"] + "|" + (string)listed["polygon"], Is.EqualTo("TB张,TB李|0,0,10,0,10,10"));
            // The add returns nothing, so the new area's ID is read back from the list.
            int id = (int)listed["ID"];
            // The same ID with new users changes the area rather than adding one.
            Assert.That((string)JsonService.Post(Svc, "CollectOper/OperCollectArea", JsonConvert.SerializeObject(new { ID = id, name = "TB东区", userNames = "TB王", userIds = "3", polygon = "0,0,5,5" })), Is.Empty);
            Assert.That((string)JsonService.Get(Svc, "CollectOper/GetCollectAreaList").Single(a => (int)a["ID"] == id)["userNames"], Is.EqualTo("TB王"));
            Assert.That((string)JsonService.Post(Svc, "CollectOper/OperCollectArea", JsonConvert.SerializeObject(new { ID = 0, name = "" })), Is.EqualTo("作业区名称不能为空"));
            Assert.That((string)JsonService.Get(Svc, "CollectOper/DelCollectArea?id=" + id), Is.Empty);
            // Deleting the same ID again reports that the area no longer exists.
            Assert.That((string)JsonService.Get(Svc, "CollectOper/DelCollectArea?id=" + id), Is.EqualTo("作业区不存在"));
        }

        static XElement Xml(string method, string operation, string body = null)
        {
            // The body is read before the status is asserted, so a failed status shows the
            // answer's text.
            using (var response = Site.Send(method, "/rest/services/" + Svc + ".svc/" + operation, body))
            {
                string text = Site.Read(response);
                Assert.That((int)response.StatusCode, Is.EqualTo(200), text);
                return XElement.Parse(text);
            }
        }

        static string One(XElement answer, string name)
        {
            // Takes the first element of that local name anywhere in the answer, whatever its
            // namespace.
            return answer.Descendants().First(d => d.Name.LocalName == name).Value;
        }

        /// <summary>The valve plans of a business through 302's maintenance: listed, given tasks, deleted; the linked pipe kinds are refused (501).</summary>
        [Test]
        public void ThePlansAreListedGivenTasksAndDeleted()
        {
            // The ledger and task tables the business points to; the teardown drops them, so a
            // failed run does not keep them.
            WorkflowData.Execute("CREATE TABLE TB_阀门台账表 (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), GIS编号 varchar(50), GIS图层 nvarchar(50), 坐标位置 varchar(100), 所属站点 nvarchar(50), 是否删除 int, 状态 nvarchar(20), 计划养护开始时间 datetime, 计划养护结束时间 datetime, 养护人 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE TB_阀门任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 计划类型 nvarchar(20), 开始时间 datetime, 结束时间 datetime, 审核状态 nvarchar(20), 任务养护人 nvarchar(50), 养护人ID varchar(20), 业务名称 nvarchar(50), 是否存在 int, 养护类型 nvarchar(20), 所属站点 nvarchar(50), 养护任务名称 nvarchar(200), 任务名称 nvarchar(200), 创建时间 datetime)");
            // Binds the business name to the two tables with task prefix TBT and automatic
            // dispatch off.
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 台账显示字段, 台账字段集, 任务编码前缀, 是否自动派发, 添加到停气列表) VALUES (N'TB阀门养护', 'TB_阀门台账表', 'TB_阀门任务表', N'设备名称', N'设备名称', 'TBT', 0, 0)");
            // A station group with the user in it; the ledger rows name that station as theirs.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, VISIBLE) VALUES (5201, N'站点_TB', 2, 'TB-Z', 1, N'业务系统'); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (5201, 5201)");
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES ('TB_阀门台账表', N'设备名称', N'设备名称', N'台账', N'文本', N'文本框', 0, '', 1, 1)");
            WorkflowData.Execute("INSERT INTO TB_阀门台账表 (设备名称, GIS编号, GIS图层, 所属站点, 是否删除) VALUES (N'TB阀1', 'TBV1', N'阀门', N'站点_TB', 0), (N'TB阀2', 'TBV2', N'阀门', N'站点_TB', 0)");
            // Sorted by ID ascending, so TBV1 comes before TBV2; pointLineType is filled per call.
            string list = "Maintenance/5201/ScheduleList?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&bizName=" + JsonService.Q("TB阀门养护") + "&dateFrom=&dateTo=&station=&area=&planStatus=&useStatus=&taskInfo=&typeValve=&pointLineType={0}&filter=";
            JToken plans = JsonService.Get(Svc, string.Format(list, ""));
            Assert.That(plans["getMe"].Select(p => (string)p["GisCode"]), Is.EqualTo(new[] { "TBV1", "TBV2" }), plans.ToString());
            // Any pointLineType value is refused with 501.
            using (var refused = Site.Send("GET", "/rest/services/" + Svc + ".svc/" + string.Format(list, "PL130700")))
                Assert.That((int)refused.StatusCode, Is.EqualTo(501), "what the linked pipe kinds select is written nowhere");

            // The first plan, TBV1, receives the single task.
            int plan = (int)plans["getMe"][0]["ID"];
            var task = new { ID = plan.ToString(), bizType = "TB阀门养护", keepType = "月检", userID = "5201", userName = "TB承办人", dateFrom = "2031-10-01 00:00:00", dateEnd = "2031-10-31 00:00:00", taskName = "TB十月" };
            Assert.That(One(Xml("POST", "Maintenance/5201/TentativeInfoSave", JsonConvert.SerializeObject(new[] { task })), "statusCode"), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM TB_阀门任务表 WHERE 计划ID = @p0", plan), Is.EqualTo(1));
            // An empty array is refused with an error message rather than a status.
            Assert.That(One(Xml("POST", "Maintenance/5201/TentativeInfoSave", "[]"), "errMsg"), Is.EqualTo("没有传入数据"));

            // flag false and an empty schedule ID ask for a task for every plan the empty filters
            // pick, so both ledger rows get one.
            var all = new { flag = false, userID = "5201", bizName = "TB阀门养护", schedule = new { ID = "", bizType = "TB阀门养护", keepType = "季检", userID = "5201", userName = "TB承办人", dateFrom = "2031-11-01 00:00:00", dateEnd = "2031-11-30 00:00:00", taskName = "TB十一月" } };
            JToken made = JsonService.Post(Svc, "Maintenance/5201/MultiTentativeInfoSaveInfo", JsonConvert.SerializeObject(all));
            Assert.That((string)made["statusCode"], Is.EqualTo("0000"), made.ToString());
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM TB_阀门任务表 WHERE 养护任务名称 = N'TB十一月'"), Is.EqualTo(2), "a task for each plan the filters pick");
            // A body without a schedule is refused with 0004.
            Assert.That((string)JsonService.Post(Svc, "Maintenance/5201/MultiTentativeInfoSaveInfo", JsonConvert.SerializeObject(new { flag = false, bizName = "TB阀门养护" }))["statusCode"], Is.EqualTo("0004"));

            // taskInfo TBV2 narrows the delete to the second ledger row; the listing below must
            // keep only TBV1.
            string delete = "Maintenance/DeleteRecordList?userID=5201&bizName={0}&dateFrom=&dateTo=&station=&area=&planStatus=&useStatus=&taskInfo=TBV2&typeValve=&pointLineType=&filter=";
            XElement deleted = Xml("GET", string.Format(delete, JsonService.Q("TB阀门养护")));
            Assert.That(One(deleted, "errMsg"), Is.EqualTo("此次共删除 1 条台账！"), deleted.ToString());
            Assert.That(JsonService.Get(Svc, string.Format(list, ""))["getMe"].Select(p => (string)p["GisCode"]), Is.EqualTo(new[] { "TBV1" }));
            // An unknown business name gives a status other than 0000.
            Assert.That(One(Xml("GET", string.Format(delete, JsonService.Q("TB无此养护"))), "statusCode"), Is.Not.EqualTo("0000"));
        }
    }
}
