/*
 * Drives the maintenance REST service end to end against the database and checks both the JSON
 * replies and the rows they leave, read back with Scalar. Most tests start with Business, which
 * writes a business's configuration rows and two ledger devices under a random six-digit suffix,
 * so runs do not collide. The service then names those devices as "ID-业务名称". Get and Post wrap
 * every call, and Code reads statusCode at the top level or under "say". Workbook writes .xls
 * files into the upload folder two levels above the test directory, where the import endpoints
 * find them by file name alone.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 053_CityServerMaintenance at rest/services/maintenance.svc: the equipment ledger of a business
    /// (设备养护配置表's ledger table, grouped by 设备关系配置表), its plans and tasks, the handset's
    /// arrival and feedback, the departments' feedback and QR codes, repair records and counts.
    /// </summary>
    [TestFixture]
    public class MaintenanceTests
    {
        /// <summary>
        /// Prefix that Get, Post and the raw Site calls put before each endpoint path.
        /// </summary>
        private const string Service = "/rest/services/maintenance.svc/";
        /// <summary>
        /// One ledger table shared by every business made here; its rows are told apart by 业务名称 and
        /// by the suffix in their numbers.
        /// </summary>
        private const string Ledger = "设备管理_设备台账表_设备";
        /// <summary>
        /// Source of the six-digit suffixes, the user IDs and the workbook file names.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>A business of its own (ledger, category, system) with two devices; answers the business name.</summary>
        private static string Business(out string type, out string sys, out int[] ids)
        {
            // Next's upper bound is exclusive, so k runs from 100000 to 999998. Every name built
            // from one call carries the same k. "测试泵" is three characters, so biz.Substring(3)
            // later gives k back: for k = 123456, biz is "测试泵123456".
            int k = random.Next(100000, 999999);
            string biz = "测试泵" + k;
            type = "泵类" + k;
            sys = "测试系统" + k;
            Execute("insert into 设备养护配置表 (业务名称, 设备台账表, 台账检索字段) values (@p0, @p1, N'设备名称,安装地点')", biz, Ledger);
            // The relation row has the business as its device name, the category as its parent and
            // the system as its business type. GetAccountGroupInfo nests this as system, category,
            // business.
            Execute("insert into 设备关系配置表 (设备名称, 父设备名称, 业务类型, 级别) values (@p0, @p1, @p2, 1)", biz, type, sys);
            ids = new int[2];
            for (int i = 0; i < 2; i++)
            {
                // Device 0 is 正常 at 东路0 and device 1 is 故障 at 东路1. Their numbers are "SB"+k+i,
                // e.g. SB1234560 and SB1234561. Both are in 一站, 启用 and not deleted. They share a
                // fixed 启用时间 that the GIS number check relies on.
                Execute("insert into " + Ledger + " (业务名称, 设备类别, 设备名称, 设备编号, 所属部门, 状态, 故障, 安装地点, 启用时间, 是否删除) values (@p0, @p1, @p2, @p3, N'一站', N'启用', @p4, @p5, '2024-03-01', 0)",
                    biz, type, "泵" + i + "-" + k, "SB" + k + i, i == 0 ? "正常" : "故障", "东路" + i);
                // The insert returns no ID, so it is read back through the device number, which
                // the suffix makes unique.
                ids[i] = Convert.ToInt32(Scalar("select ID from " + Ledger + " where 设备编号 = @p0", "SB" + k + i));
            }
            return biz;
        }

        /// <summary>
        /// Parses the text from Site.Get as a JSON object; a reply that is not an object throws and
        /// fails the test.
        /// </summary>
        private static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Service + path));
        }

        /// <summary>
        /// Json.NET serialises the body, so an anonymous type becomes a JSON object keyed by its
        /// property names and an array becomes a JSON array.
        /// </summary>
        private static JObject Post(string path, object body)
        {
            return JObject.Parse(Site.Post(Service + path, JsonConvert.SerializeObject(body)));
        }

        /// <summary>
        /// Some replies nest their status in "say"; when that key is absent, ?? falls back to the
        /// reply itself.
        /// </summary>
        private static string Code(JObject reply)
        {
            return (string)(reply["say"] ?? reply)["statusCode"];
        }

        [Test]
        public void TheLedgerIsGroupedCountedAndListed()
        {
            string type, sys;
            int[] ids;
            string biz = Business(out type, out sys, out ids);
            // The system is unique to this business, so the tree has one branch on each level:
            // system, then category, then business.
            JObject groups = Get("Maintenance/GetAccountGroupInfo?sys=" + Uri.EscapeDataString(sys));
            JToken leaf = groups["getMe"][0]["items"][0]["items"][0];
            // The leaf id is the relation row's ID, then "-", then the business name.
            Assert.That((string)leaf["id"], Is.EqualTo(Convert.ToInt32(Scalar("select ID from 设备关系配置表 where 设备名称 = @p0", biz)) + "-" + biz));
            Assert.That((string)leaf["value"], Is.EqualTo(sys + "@" + type + "@" + biz));
            Assert.That((int)leaf["count"], Is.EqualTo(2));
            // The category's count is the two devices Business inserted.
            Assert.That((int)Get("Maintenance/GetAccountSysTypes?sys=" + Uri.EscapeDataString(sys) + "&bizName=")["getMe"][0]["count"], Is.EqualTo(2));

            // Format template: {0} is the fault filter and {1} is the info search; the other
            // filters are left empty.
            string list = "Maintenance/GetAccountList?fault={0}&sys=" + Uri.EscapeDataString(sys) + "&all=false&startTime=&endTime=&startTimeBF=&endTimeBF=&status=&info={1}&pageIndex=1&pageSize=10&fj=&userName=&sortFields=&direction=";
            // Fault 故障, department 一站 and group value "system@category" together match only device
            // 1. getMe[0] is itself a JSON string of rows, so it is parsed a second time below.
            JObject faulty = Post(string.Format(list, Uri.EscapeDataString("故障"), ""), new { station = "", dept = "一站", groupValue = sys + "@" + type });
            Assert.That(Code(faulty), Is.EqualTo("0000"));
            JArray rows = JArray.Parse((string)faulty["getMe"][0]);
            // The expected number is "SB"+k+"1", with k recovered from the business name.
            Assert.That(rows.Select(r => (string)r["设备编号"]), Is.EqualTo(new[] { "SB" + biz.Substring(3) + "1" }));
            // With no group filter, the info text 东路0 matches only device 0's 安装地点, a column named
            // in the business's 台账检索字段.
            JArray byPlace = JArray.Parse((string)Post(string.Format(list, "", Uri.EscapeDataString("东路0")), new { station = "", dept = "", groupValue = "" })["getMe"][0]);
            Assert.That(byPlace.Select(r => (int)r["ID"]), Is.EqualTo(new[] { ids[0] }));

            // With one row per page, page 2 holds the second device; totalRcdNum still counts both
            // devices whatever the page.
            JObject equipment = Get("Maintenance/GetEquipmentList?pageSize=1&pageIndex=2&bizName=" + Uri.EscapeDataString(biz) + "&emType=&emInfo=&station=&status=&department=&sTime=&eTime=");
            Assert.That((int)equipment["totalRcdNum"], Is.EqualTo(2));
            // The second row is ids[1], the later insert.
            Assert.That((int)equipment["getMe"][0]["ID"], Is.EqualTo(ids[1]));
            Assert.That(Get("Maintenance/getEquipmentType?bizName=" + Uri.EscapeDataString(biz))["getMe"].Select(t => (string)t), Is.EqualTo(new[] { type }));

            // The businesses with their categories, and the departments of a category's ledgers (none for a category that has none).
            Assert.That((string)Get("Maintenance/GetBizInfoData")["getMe"].Single(b => (string)b["bizName"] == biz)["parent"], Is.EqualTo(type));
            // The body is an array of categories and the reply is a plain JSON array of department
            // names; both devices' 一站 must be among them.
            Assert.That(JArray.Parse(Site.Post(Service + "Maintenance/GetDerpartmentQrcode", JsonConvert.SerializeObject(new[] { type }))).Select(d => (string)d), Does.Contain("一站"));
            Assert.That(JArray.Parse(Site.Post(Service + "Maintenance/GetDerpartmentQrcode", JsonConvert.SerializeObject(new[] { "无此类" + type }))), Is.Empty);

            // A device's QR code picture kept in the file centre, its path on the device; a device of no number is refused.
            Assert.That(Code(Post("Maintenance/addEquipmentQRCode", new[] { new { bizName = biz, id = ids[1].ToString(), qrcode = "data:image/jpeg;base64,/9j/AAAA" } })), Is.EqualTo("0000"));
            Assert.That((string)Scalar("select 二维码 from " + Ledger + " where ID = @p0", ids[1]), Does.EndWith(biz + "-" + ids[1] + ".jpg"));
            // ID 0 matches no device, so the call answers 1001 even though the picture has no data
            // URL prefix.
            Assert.That(Code(Post("Maintenance/addEquipmentQRCode", new[] { new { bizName = biz, id = "0", qrcode = "/9j/AAAA" } })), Is.EqualTo("1001"));

            // A business without a ledger is refused.
            JObject refused = Get("Maintenance/GetLifeCycleData?bizName=" + Uri.EscapeDataString("无此业务") + "&emId=1");
            Assert.That(Code(refused), Is.EqualTo("1001"));
        }

        [Test]
        public void ChangesOfDevicesAreKeptInTheirLifeCycle()
        {
            string type, sys;
            int[] ids;
            string biz = Business(out type, out sys, out ids);
            // Devices are named to the service as "ID-业务名称".
            string device = ids[0] + "-" + biz;
            Assert.That(Code(Post("Maintenance/ChangeStatus?status=" + Uri.EscapeDataString("报废") + "&userId=9", new[] { device })), Is.EqualTo("0000"));
            Assert.That(Code(Post("Maintenance/ChangePerson?personName=" + Uri.EscapeDataString("李四") + "&userId=9&remark=", new[] { device })), Is.EqualTo("0000"));
            Assert.That(Scalar("select 状态 + '|' + 责任人 from " + Ledger + " where ID = @p0", ids[0]), Is.EqualTo("报废|李四"));
            // Scrapping the device also stamps 报废时间.
            Assert.That(Scalar("select count(*) from " + Ledger + " where ID = @p0 and 报废时间 is not null", ids[0]), Is.EqualTo(1));
            // With sysInfo GX, the new number starts with GX followed by the 启用时间 from Business
            // written as eight digits.
            Assert.That(Code(Post("Maintenance/GenerateGisNumber?sysInfo=GX", new[] { device })), Is.EqualTo("0000"));
            Assert.That((string)Scalar("select 设备编号 from " + Ledger + " where ID = @p0", ids[0]), Does.StartWith("GX20240301"));

            JObject life = Get("Maintenance/GetLifeCycleData?bizName=" + Uri.EscapeDataString(biz) + "&emId=" + ids[0]);
            // The life cycle lists both changes in the order they were made; the change of person
            // is recorded as 变更负责人.
            Assert.That(life["getMe"].Select(l => (string)l["operType"]), Is.EqualTo(new[] { "报废", "变更负责人" }));
            Assert.That((string)life["getMe"][1]["operDesc"], Does.Contain("李四"));

            // Its transfers among the life cycle's records (设备管理_设备生命周期记录表); a business without a ledger is refused.
            Execute("insert into 设备管理_设备生命周期记录表 (业务类型, 设备ID, 操作类型, 操作人, 操作描述, 操作时间) values (@p0, @p1, N'调拨', N'调度员', N'调往二站', '2024-05-01')", biz, ids[0]);
            // The route carries user 9. Single passes only if the status and person changes above
            // are not returned as transfers, leaving just the inserted 调拨 row.
            JToken moved = Get("Maintenance/9/GetAllocationRecordData?bizName=" + Uri.EscapeDataString(biz) + "&emId=" + ids[0])["getMe"].Single();
            Assert.That((string)moved["allocationPerson"] + "|" + (string)moved["operDesc"], Is.EqualTo("调度员|调往二站"));
            Assert.That(Code(Get("Maintenance/9/GetAllocationRecordData?bizName=" + Uri.EscapeDataString("无此业务") + "&emId=" + ids[0])), Is.EqualTo("1001"));

            // Deleting only sets 是否删除 to 1; the row stays, as the next check shows.
            Assert.That(Code(Post("Maintenance/DeleteEquips?userId=9", new[] { device })), Is.EqualTo("0000"));
            Assert.That(Scalar("select 是否删除 from " + Ledger + " where ID = @p0", ids[0]), Is.EqualTo(1));
            // A state the ledger does not know, and a device that is not "ID-业务名称", are refused.
            Assert.That(Code(Post("Maintenance/ChangeStatus?status=" + Uri.EscapeDataString("坏了") + "&userId=9", new[] { ids[1] + "-" + biz })), Is.EqualTo("1001"));
            // "x" has no "-" and so names no device.
            Assert.That(Code(Post("Maintenance/DeleteEquips?userId=9", new[] { "x" })), Is.EqualTo("1001"));
        }

        /// <summary>A cycle of one day (the patrol standard's CIV_PATROL_CYCLE).</summary>
        private static int DailyCycle()
        {
            // A cycle one 日 long; the row is read back as the highest ID in the table.
            Execute("insert into CIV_PATROL_CYCLE (Name, CycleLen, Unit, Frequency, IsExist) values (N'每天', 1, N'日', 1, 1)");
            return Convert.ToInt32(Scalar("select max(ID) from CIV_PATROL_CYCLE"));
        }

        [Test]
        public void APlanMakesTasksWhoseDevicesTheHandsetReachesAndFeedsBack()
        {
            string type, sys;
            int[] ids;
            string biz = Business(out type, out sys, out ids);
            // User IDs here fall in 800000 to 899998, apart from the 700000 range used for
            // temporary tasks.
            int user = random.Next(800000, 899999);
            Execute("insert into FLOW_USERS (用户ID, 名称) values (@p0, N'养护工')", user);
            Execute("insert into FLOW_GROUPS (名称, 类型) values (@p0, 1)", "养护班" + user);
            // Links the user to the new group's 机构ID. This is where 巡检人部门 in the task detail comes
            // from.
            Execute("insert into FLOW_USER_ROLE (用户ID, 机构ID) select @p0, max(机构ID) from FLOW_GROUPS where 名称 = @p1", user, "养护班" + user);
            // Names the feedback table and the two fields that the form checked below must offer.
            Execute("insert into 设备养护反馈配置表 (业务名称, 设备反馈表, 包含字段集) values (@p0, N'设备管理_设备巡检反馈表_设备', N'设备综合评价,检查情况')", biz);
            // The not exists guard keeps the shared field configuration from growing a duplicate
            // on every run.
            Execute("insert into 工单表字段配置表 (表名, 字段名, 别名, 类型, 显示顺序) select N'设备管理_设备巡检反馈表_设备', N'设备综合评价', N'综合评价', N'文本', 1 where not exists (select 1 from 工单表字段配置表 where 表名 = N'设备管理_设备巡检反馈表_设备' and 字段名 = N'设备综合评价')");
            Execute("insert into 工单表字段配置表 (表名, 字段名, 别名, 类型, 显示顺序) select N'设备管理_设备巡检反馈表_设备', N'检查情况', N'检查情况', N'文本', 2 where not exists (select 1 from 工单表字段配置表 where 表名 = N'设备管理_设备巡检反馈表_设备' and 字段名 = N'检查情况')");
            int cycle = DailyCycle();
            string planName = "养护计划" + biz;
            // The plan runs on the daily cycle from yesterday to the end of the day after
            // tomorrow. idInfos joins both device keys with a comma, and the executor is the user
            // just made.
            JObject created = Post("Maintenance/CreatePlan", new
            {
                creatorID = user.ToString(), cycleID = cycle.ToString(), startTime = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), endTime = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd 23:59:59"),
                planName, userIDs = user.ToString(), userNames = "养护工", idInfos = ids[0] + "-" + biz + "," + ids[1] + "-" + biz, station = "一站"
            });
            Assert.That((string)created["statusCode"], Is.EqualTo("0000"), created.ToString());
            // The new plan's ID comes back in errMsg.
            int plan = int.Parse((string)created["errMsg"]);
            JObject plans = Get("Maintenance/-1/GetPlanList?dateFrom=&dateTo=&pageIndex=1&pageSize=10&searchInfo=" + Uri.EscapeDataString(planName) + "&station=&createMan=&executor=&department=");
            Assert.That((string)plans["getMe"][0]["planName"], Is.EqualTo(planName));
            // The plan's equipType is the category of its devices.
            Assert.That((string)plans["getMe"][0]["equipType"], Is.EqualTo(type));

            Assert.That((string)Get("Maintenance/" + user + "/CreateTask?planId=" + plan)["statusCode"], Is.EqualTo("0000"));
            JObject tasks = Get("Maintenance/-1/GetTaskList?dateFrom=&dateTo=&pageIndex=&pageSize=&searchInfo=&station=&createMan=&executor=&cycle=&status=&taskType=&planId=" + plan + "&orderField=&isDesc=&equipType=");
            Assert.That((int)tasks["totalRcdNum"], Is.GreaterThanOrEqualTo(1));
            // A daily plan over several days can yield several tasks, so the one whose window
            // covers the current moment is picked.
            JToken task = tasks["getMe"].First(t => DateTime.Parse((string)t["startTime"]) <= DateTime.Now && DateTime.Parse((string)t["endTime"]) >= DateTime.Now);
            int taskId = (int)task["ID"];
            string taskNo = (string)task["taskNo"];
            // Worked example: task ID 42 gives RWYH00000042, i.e. "RWYH" plus the ID padded to
            // eight digits.
            Assert.That(taskNo, Is.EqualTo("RWYH" + taskId.ToString("D8")));

            // The handset: the user's current tasks and devices, the device reached, its feedback form, the feedback.
            JObject mine = Get("Maintenance/" + user + "/GetTasks?taskStatus=&searchKeyword=&startTime=&endTime=&pageIndex=&pageSize=&orderField=&isDesc=");
            // Task ids come back as JSON integers that are read as long, so taskId is widened to
            // match.
            Assert.That(mine["getMe"].Select(t => (long)t["id"]), Does.Contain((long)taskId));
            string deviceNo = (string)Scalar("select 设备编号 from " + Ledger + " where ID = @p0", ids[0]);
            Assert.That((string)Get("Maintenance/" + user + "/DeviceArriveByNo?deviceNo=" + deviceNo)["statusCode"], Is.EqualTo("0000"));
            JObject form = Get("Maintenance/GetFeedbackSchemaByDeviceNo?deviceNo=" + deviceNo + "&taskNo=" + taskNo);
            Assert.That(form["getMe"][0]["Values"].Select(v => (string)v["FieldName"]), Is.EquivalentTo(new[] { "设备综合评价", "检查情况" }));
            var feedback = new { Values = new[] { new { FieldName = "设备综合评价", FieldValue = "良好" }, new { FieldName = "检查情况", FieldValue = "运转正常" } } };
            // deviceId is left empty because the device is named by its number.
            JObject fed = Post("Maintenance/" + user + "/DeviceFeedback?deviceNo=" + deviceNo + "&deviceId=&taskNo=" + taskNo, feedback);
            Assert.That(Code(fed), Is.EqualTo("0000"), fed.ToString());
            // getMe[0] is the ID of the new feedback row, where the submitted 设备综合评价 must be
            // stored.
            Assert.That(Scalar("select 设备综合评价 from 设备管理_设备巡检反馈表_设备 where ID = @p0", (int)fed["getMe"][0]), Is.EqualTo("良好"));
            // The user's devices of his running tasks by their feedback (GetAllTaskDevices); a user that is no number refused.
            string devices = "Maintenance/{0}/GetAllTaskDevices?deviceFeedbackState={1}&deviceSearchKeyword=" + Uri.EscapeDataString(biz.Replace("测试泵", "")) + "&deviceNo=";
            Assert.That(Get(string.Format(devices, user, Uri.EscapeDataString("已反馈")))["getMe"].Select(d => (int)d["device"]["deviceId"]), Is.EqualTo(new[] { ids[0] }));
            // Device 1 was neither reached nor fed back, so it is the only one 未反馈.
            Assert.That(Get(string.Format(devices, user, Uri.EscapeDataString("未反馈")))["getMe"].Select(d => (int)d["device"]["deviceId"]), Is.EqualTo(new[] { ids[1] }));
            Assert.That(Code(Get(string.Format(devices, "x", ""))), Is.EqualTo("1001"));

            JObject detail = Get("Maintenance/GetTaskDetail?taskId=" + taskId);
            // 设备ID comes back as a string, so the ID is compared in text form.
            JToken point = detail["getMe"].First(p => (string)p["设备ID"] == ids[0].ToString());
            // Arrival and feedback each set their own flag on the task's point for device 0.
            Assert.That(new[] { (int)point["是否到位"], (int)point["是否反馈"] }, Is.EqualTo(new[] { 1, 1 }));
            Assert.That((string)point["反馈人"], Is.EqualTo("养护工"));
            Assert.That((string)point["巡检人部门"], Is.EqualTo("养护班" + user));
            Assert.That(Get("Maintenance/GetDevicesByTaskId?taskId=" + taskId + "&taskFeedbackState=" + Uri.EscapeDataString("未反馈") + "&searchKeyword=&searchBizNames=&dept=")["getMe"].Select(d => (int)d["deviceId"]),
                Is.EqualTo(new[] { ids[1] }));
            // Operation type YH returns the single feedback just made.
            Assert.That(Get("Maintenance/GetDeviceLifecycle?bizName=" + Uri.EscapeDataString(biz) + "&deviceNo=" + deviceNo + "&deviceId=&operType=YH")["getMe"].Count(), Is.EqualTo(1));
            JObject maintained = Get("Maintenance/GetMaintainRecordData?bizName=" + Uri.EscapeDataString(biz) + "&emId=" + ids[0]);
            Assert.That(maintained["getMe"].Any(m => (int)m["taskId"] == taskId && (int)m["isFeedback"] == 1), Is.True);

            // The handset's device by its number or ID with its tasks and attributes, the feedback form by the device's ID,
            // the plan's devices, the task's businesses and its devices by department, the cycles.
            string byNo = "Maintenance/" + user + "/{0}?bizName=" + Uri.EscapeDataString(biz) + "&deviceNo={1}";
            JToken info = Get(string.Format(byNo, "GetDeviceInfo", deviceNo))["getMe"][0];
            // FieldValue is turned to text with ToString because the field's JSON type is not
            // fixed.
            Assert.That(info["Values"].First(v => (string)v["FieldName"] == "设备编号")["FieldValue"].ToString(), Is.EqualTo(deviceNo));
            Assert.That(Get(string.Format(byNo, "GetDeviceAndTasks", deviceNo))["getMe"][0]["tasks"].Select(t => (string)t["taskNo"]), Does.Contain(taskNo));
            Assert.That(Get("Maintenance/" + user + "/GetDeviceAndTasksById?bizName=" + Uri.EscapeDataString(biz) + "&deviceId=" + ids[0])["getMe"][0]["tasks"].Select(t => (string)t["taskNo"]), Does.Contain(taskNo));
            Assert.That((string)Get(string.Format(byNo, "GetDeviceAttributeInfo", deviceNo) + "&deviceId=")["getMe"].First(a => (string)a["key"] == "设备编号")["value"], Is.EqualTo(deviceNo));
            Assert.That(Get("Maintenance/GetFeedbackSchemaByDeviceId?deviceId=" + ids[0] + "&taskNo=" + taskNo)["getMe"][0]["Groups"][0]["Schema"].Select(f => (string)f["FieldName"]), Does.Contain("检查情况"));
            // The plan holds both devices; the order is not checked.
            Assert.That(Get("Maintenance/GetYHPlanEquipmentList?planId=" + plan)["getMe"].Select(d => (int)d["ID"]), Is.EquivalentTo(ids));
            Assert.That(Get("Maintenance/GetDeviceBizNamesByTaskId?taskId=" + taskId + "&deptName=")["getMe"].Select(b => (string)b), Is.EqualTo(new[] { biz }));
            // This reply is a bare JSON array with no getMe wrapper. Both devices belong to 一站, so
            // there is one department holding both.
            JArray departs = JArray.Parse(Site.Get(Service + "TaskOper/GetTaskDepartDetail?taskId=" + taskId));
            Assert.That(departs.Single()["yhDetail"].Select(d => (string)d["设备ID"]), Is.EquivalentTo(ids.Select(i => i.ToString())));
            Assert.That(Get("Maintenance/FetchPlanCycleList?userID=" + user)["getMe"].Select(c => (string)c["ID"]), Does.Contain(cycle.ToString()));
            Assert.That(Get("Maintenance/GetPatrilerExecuter")["getMe"].Select(n => (string)n), Does.Contain("养护工"));
            // The tasks' states: done once each device that needs its feedback has it, not before.
            Assert.That(JToken.Parse(Site.Get(Service + "Maintenance/UpdateTaskState")).ToString(), Is.Empty);
            Assert.That(Scalar("select 任务状态 from 设备管理_养护任务表 where ID = @p0", taskId), Is.EqualTo("已分派"));
            string otherNo = (string)Scalar("select 设备编号 from " + Ledger + " where ID = @p0", ids[1]);
            // Device 1 is reached before its feedback; this reply is not checked.
            Get("Maintenance/" + user + "/DeviceArriveByNo?deviceNo=" + otherNo);
            Assert.That(Code(Post("Maintenance/" + user + "/DeviceFeedback?deviceNo=" + otherNo + "&deviceId=&taskNo=" + taskNo, feedback)), Is.EqualTo("0000"));
            // On this second run every device has its feedback, so the task turns 已完成.
            Site.Get(Service + "Maintenance/UpdateTaskState");
            Assert.That(Scalar("select 任务状态 from 设备管理_养护任务表 where ID = @p0", taskId), Is.EqualTo("已完成"));
            // The patrol persons of the stations (groups of type 2 named 站点_...).
            Execute("insert into FLOW_GROUPS (名称, 类型, VISIBLE) values (@p0, 2, 'all')", "站点_养护" + user);
            Execute("insert into FLOW_USER_ROLE (用户ID, 机构ID) select @p0, max(机构ID) from FLOW_GROUPS where 名称 = @p1", user, "站点_养护" + user);
            Assert.That((string)Get("Maintenance/GetPatrolerInfoList?deptName=")["getMe"].Single(p => (int)p["ID"] == user)["StationName"], Is.EqualTo("站点_养护" + user));
            // No device has the number NONE, so the call answers 1002.
            Assert.That(Code(Get(string.Format(byNo, "GetDeviceAndTasks", "NONE"))), Is.EqualTo("1002"));
            // Device ID 0 gives 1005, the same code as an unknown device number below.
            Assert.That(Code(Get("Maintenance/GetFeedbackSchemaByDeviceId?deviceId=0&taskNo=" + taskNo)), Is.EqualTo("1005"));
            Assert.That(Code(Get("Maintenance/GetYHPlanEquipmentList?planId=0")), Is.EqualTo("1001"));

            // Refused: a plan that does not exist, a device that is in no task.
            Assert.That((string)Get("Maintenance/" + user + "/CreateTask?planId=0")["statusCode"], Is.EqualTo("0001"));
            Assert.That(Code(Get("Maintenance/GetFeedbackSchemaByDeviceNo?deviceNo=NONE&taskNo=" + taskNo)), Is.EqualTo("1005"));
        }

        [Test]
        public void ThePlansAreEditedAndTheSchedulerMakesTheirTasksToBeDispatched()
        {
            string type, sys;
            int[] ids;
            string biz = Business(out type, out sys, out ids);
            // User 9 creates this plan over today and tomorrow on a new daily cycle, with device 0
            // as its only device.
            JObject created = Post("Maintenance/CreatePlan", new
            {
                creatorID = "9", cycleID = DailyCycle().ToString(), startTime = DateTime.Today.ToString("yyyy-MM-dd"), endTime = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd 23:59:59"),
                planName = "自动" + biz, userIDs = "9", userNames = "养护工", idInfos = ids[0] + "-" + biz, station = "一站"
            });
            // As in CreatePlan above, the new plan's ID comes back in errMsg.
            int plan = int.Parse((string)created["errMsg"]);
            // The edit renames the plan and keeps its window; the new name is read from
            // 设备管理_养护计划模板表.
            Assert.That((string)Post("Maintenance/EditPlan", new { planId = plan.ToString(), planName = "改名" + biz, startTime = DateTime.Today.ToString("yyyy-MM-dd"),
                endTime = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd 23:59:59"), remarks = "改" })["statusCode"], Is.EqualTo("0000"));
            Assert.That(Scalar("select 计划名称 from 设备管理_养护计划模板表 where ID = @p0", plan), Is.EqualTo("改名" + biz));

            // With dispatchTask=0 the scheduler only makes the tasks, leaving at least one of this
            // plan 待分派.
            Assert.That((string)Get("Maintenance/CreateTaskAuto?dispatchTask=0")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Scalar("select count(*) from 设备管理_养护任务表 where 计划ID = @p0 and 任务状态 = N'待分派'", plan), Is.GreaterThanOrEqualTo(1));
            // Refused: a plan that is not there, an end before the start.
            Assert.That((string)Post("Maintenance/EditPlan", new { planId = "0", planName = "x", startTime = "2024-01-01", endTime = "2024-01-02" })["statusCode"], Is.EqualTo("1001"));
            // The plan exists, but its end comes before its start, so the edit is refused with
            // 1001.
            Assert.That((string)Post("Maintenance/EditPlan", new { planId = plan.ToString(), planName = "x", startTime = "2024-01-02", endTime = "2024-01-01" })["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void TasksAreCountedByStateDispatchedEditedAndDeleted()
        {
            string type, sys;
            int[] ids;
            string biz = Business(out type, out sys, out ids);
            // A range apart from the 800000 users of the plan test.
            int user = random.Next(700000, 799999);
            string name = "临时养护" + biz;
            // The window starts tomorrow, so the task has not begun and is counted as 未处理 rather
            // than 进行中.
            JObject temp = Post("Maintenance/CreateTempTask", new
            {
                creatorName = "调度", startTime = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), endTime = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"),
                planName = name, userIDs = user.ToString(), userNames = "临时工", idInfos = ids[1] + "-" + biz, station = "站" + biz
            });
            Assert.That((string)temp["statusCode"], Is.EqualTo("0000"), temp.ToString());
            // The new task's ID comes back in errMsg.
            int taskId = int.Parse((string)temp["errMsg"]);
            // The station is unique to this business, so the counts see only this task.
            string counts = "Maintenance/-1/GetStatusNum?dateFrom=&dateTo=&pageIndex=&pageSize=&searchInfo=&station=" + Uri.EscapeDataString("站" + biz) + "&createMan=&executor=&cycle=&taskType=&equipType=";
            JObject states = Get(counts);
            // All six states must be present with exactly these numbers; 全部 counts the one task.
            Assert.That(states["getMe"].ToDictionary(s => (string)s["Status"], s => (int)s["Num"]), Is.EquivalentTo(new System.Collections.Generic.Dictionary<string, int>
                { { "全部", 1 }, { "待分派", 0 }, { "未处理", 1 }, { "进行中", 0 }, { "已完成", 0 }, { "已超期", 0 } }));

            // EditTask takes the task's ID in planId. Moving the start to yesterday puts the
            // current moment inside the window, so the task becomes 进行中.
            Assert.That((string)Post("Maintenance/EditTask", new { planId = taskId.ToString(), planName = name + "改", startTime = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), endTime = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"), remarks = "改期" })["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get(counts)["getMe"].First(s => (string)s["Status"] == "进行中")["Num"].Value<int>(), Is.EqualTo(1));
            Assert.That((string)Get("Maintenance/DispatchTask?taskId=" + taskId)["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("Maintenance/DeleteTask?taskId=" + taskId)["statusCode"], Is.EqualTo("0000"));
            // After deletion 全部 drops to 0, so deleted tasks are no longer counted.
            Assert.That(Get(counts)["getMe"].First(s => (string)s["Status"] == "全部")["Num"].Value<int>(), Is.EqualTo(0));
            // Refused: a task without executors, a task id that is no number.
            Assert.That((string)Post("Maintenance/CreateTempTask", new { planName = name, startTime = "2024-01-01", endTime = "2024-01-02", idInfos = "" })["statusCode"], Is.EqualTo("1001"));
            // The task id "x" is no number, which this endpoint answers with 1004.
            Assert.That((string)Get("Maintenance/DeleteTask?taskId=x")["statusCode"], Is.EqualTo("1004"));
        }

        [Test]
        public void DepartmentsKeepTheirQrCodesAndTheirFeedbackOnATask()
        {
            // random.Next() gives a non-negative int, which makes the department name new on each
            // run.
            string dept = "部门" + random.Next();
            // A new department is answered with an empty JSON string; adding the same name again
            // is answered with text starting 已经存在该部门.
            Assert.That(JToken.Parse(Site.Get(Service + "QrcodeOper/AddDepartQrcode?name=" + Uri.EscapeDataString(dept) + "&creator=admin")).ToString(), Is.Empty);
            Assert.That(JToken.Parse(Site.Get(Service + "QrcodeOper/AddDepartQrcode?name=" + Uri.EscapeDataString(dept) + "&creator=admin")).ToString(), Does.StartWith("已经存在该部门"));
            // Each row comes as its columns' Key/Value pairs.
            // A department's QR code picture kept in the file centre, its path on the department; a name that is no file name is refused.
            Assert.That(Site.Post(Service + "QrcodeOper/AddEquipmentQRCodeNew", JsonConvert.SerializeObject(new[] { dept + "-data:image/jpeg;base64,/9j/AAAA" })), Is.EqualTo("\"\""));
            // "a/b" holds a path separator, so no file can be named after it.
            Assert.That((string)JToken.Parse(Site.Post(Service + "QrcodeOper/AddEquipmentQRCodeNew", JsonConvert.SerializeObject(new[] { "a/b-data:image/jpeg;base64,/9j/AAAA" }))), Does.StartWith("失败部门名称有误"));
            JArray found = JArray.Parse(Site.Get(Service + "QrcodeOper/GetDepartQrcode?departmentName=" + Uri.EscapeDataString(dept)));
            // Each row comes as a list of Key/Value pairs, turned here into a dictionary by column
            // name.
            var row = found.Single().ToDictionary(c => (string)c["Key"], c => (string)c["Value"]);
            Assert.That(row["部门名称"], Is.EqualTo(dept));
            // The picture is kept under 部门二维码 as "部门名称.jpg", in a backslash-separated path.
            Assert.That(row["二维码"], Does.EndWith("部门二维码\\" + dept + ".jpg"));

            // The reply is ignored; the empty search that follows proves the deletion.
            Site.Get(Service + "QrcodeOper/DelDepartQrcode?id=" + row["ID"]);
            Assert.That(JArray.Parse(Site.Get(Service + "QrcodeOper/GetDepartQrcode?departmentName=" + Uri.EscapeDataString(dept))), Is.Empty);

            // The task is written straight into the table as 已分派 and is named after the department
            // so it can be found again.
            Execute("insert into 设备管理_养护任务表 (任务名称, 任务状态, 是否删除) values (@p0, N'已分派', 0)", dept);
            int task = Convert.ToInt32(Scalar("select ID from 设备管理_养护任务表 where 任务名称 = @p0", dept));
            // The department feedback table's field 备注 must be configured before a value for it
            // can be saved; the guard prevents duplicates.
            Execute("insert into 工单表字段配置表 (表名, 字段名, 别名, 类型, 显示顺序) select N'设备管理_部门巡检反馈表', N'备注', N'备注', N'文本', 1 where not exists (select 1 from 工单表字段配置表 where 表名 = N'设备管理_部门巡检反馈表' and 字段名 = N'备注')");
            var body = new { Values = new[] { new { FieldName = "备注", FieldValue = "已巡完" } } };
            JObject saved = Post("Maintenance/9/DeptFeedback?deptName=" + Uri.EscapeDataString(dept) + "&taskId=" + task, body);
            Assert.That(Code(saved), Is.EqualTo("0000"), saved.ToString());
            JObject info = Get("Maintenance/9/GetDeptFeedbackInfo?deptName=" + Uri.EscapeDataString(dept) + "&taskId=" + task);
            Assert.That((string)info["getMe"][0]["Values"].First(v => (string)v["FieldName"] == "备注")["FieldValue"], Is.EqualTo("已巡完"));
            // A taskId that is no number is refused with 1001.
            Assert.That(Code(Get("Maintenance/9/GetDeptFeedbackInfo?deptName=" + Uri.EscapeDataString(dept) + "&taskId=x")), Is.EqualTo("1001"));
        }

        [Test]
        public void RepairsOfAnEventAreRecordedAndCounted()
        {
            string type, sys;
            int[] ids;
            string biz = Business(out type, out sys, out ids);
            string code = "SJ" + random.Next();
            // The event row must exist in the table named by tableName, or addRepairRecord answers
            // 1002, as the last checks show.
            Execute("insert into 设备管理_维修记录表 (事件编号, 上报人名称) values (@p0, N'报修人')", code);
            // eqInfo is the "ID-业务名称" key of device 0, with the business name escaped for the
            // query string.
            JObject repaired = Get("Maintenance/addRepairRecord?tableName=" + Uri.EscapeDataString("设备管理_维修记录表") + "&eventID=" + code + "&eqInfo=" + ids[0] + "-" + Uri.EscapeDataString(biz) + "&userName=" + Uri.EscapeDataString("维修工"));
            Assert.That((string)repaired["statusCode"], Is.EqualTo("0000"), repaired.ToString());
            // Device 0 started as 正常; recording the repair marks it 故障.
            Assert.That(Scalar("select 故障 from " + Ledger + " where ID = @p0", ids[0]), Is.EqualTo("故障"));
            JObject records = Get("Maintenance/9/GetRepairRecordData?bizName=" + Uri.EscapeDataString(biz) + "&emId=" + ids[0]);
            Assert.That((string)records["getMe"].Single()["EventCode"], Is.EqualTo(code));
            string deviceNo = (string)Scalar("select 设备编号 from " + Ledger + " where ID = @p0", ids[0]);
            Assert.That((string)Get("Maintenance/GetDeviceRepairRecord?bizName=" + Uri.EscapeDataString(biz) + "&deviceNo=" + deviceNo + "&deviceId=")["getMe"].Single()["EventCode"], Is.EqualTo(code));
            Assert.That(Get("Maintenance/GetEventEqmentList?eventType=&tableName=" + Uri.EscapeDataString("设备管理_维修记录表") + "&eventCode=" + code)["getMe"].Select(e => (int)e["ID"]), Is.EqualTo(new[] { ids[0] }));

            JObject faults = Get("Maintenance/GetEquipmentFaultNumber?bizName=" + Uri.EscapeDataString(biz));
            // Both devices now count as faulty: device 1 from Business and device 0 from the
            // repair.
            Assert.That((int)faults["getMe"].Single()["number"], Is.EqualTo(2));
            Assert.That((int)Get("Maintenance/GetBizEquipmentNumber?bizName=" + Uri.EscapeDataString(biz) + "&sysType=")["getMe"].Single()["number"], Is.EqualTo(2));
            // The period is the year and the month without a leading zero, joined by a dot. The
            // business has one count in it, from the record just made.
            JObject month = Get("Maintenance/GetMaintainNumber?date=" + DateTime.Now.ToString("yyyy.M"));
            Assert.That((int)month["getMe"].Single(m => (string)m["bizName"] == biz)["number"], Is.EqualTo(1));
            // Refused: an event that is not in its table, a period that is no year or month.
            Assert.That((string)Get("Maintenance/addRepairRecord?tableName=" + Uri.EscapeDataString("设备管理_维修记录表") + "&eventID=NONE&eqInfo=" + ids[0] + "-" + Uri.EscapeDataString(biz) + "&userName=x")["statusCode"], Is.EqualTo("1002"));
            // "abc" is no year or month, so the count is refused with 1001.
            Assert.That(Code(Get("Maintenance/GetRepairNumber?date=abc")), Is.EqualTo("1001"));
        }

        /// <summary>A workbook of one sheet named after the business, the header row and one device, put where the import reads it.</summary>
        private static string Workbook(string biz, params string[][] rows)
        {
            // A random name keeps workbooks apart; the import endpoints receive only this name,
            // never the folder.
            string name = "ledger" + random.Next() + ".xls";
            // The folder is BufFile/OutFiles/UpLoadFiles, two levels above the test directory;
            // CreateDirectory does nothing if it already exists.
            string folder = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles");
            System.IO.Directory.CreateDirectory(folder);
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            // The sheet is named after the business.
            var sheet = book.CreateSheet(biz);
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    (sheet.GetRow(r) ?? sheet.CreateRow(r)).CreateCell(c).SetCellValue(rows[r][c]);
            using (var file = System.IO.File.Create(System.IO.Path.Combine(folder, name)))
                book.Write(file);
            return name;
        }

        [Test]
        public void ADeviceIsAddedCoupledFromAWorkbookAndRelinkedToItsCategory()
        {
            string type, sys;
            int[] ids;
            string biz = Business(out type, out sys, out ids);
            // The three ledger fields the form below fills must be configured for the ledger; the
            // guard avoids duplicates.
            foreach (string field in new[] { "业务名称", "设备名称", "设备编号" })
                Execute("insert into 工单表字段配置表 (表名, 字段名, 别名, 类型) select @p0, @p1, @p1, N'文本' where not exists (select 1 from 工单表字段配置表 where 表名 = @p0 and 字段名 = @p1)", Ledger, field);
            // "OU" plus k gives a device number unique to this run.
            string no = "OU" + biz.Substring(3);
            var form = new { Values = new[] { new { FieldName = "业务名称", FieldValue = biz }, new { FieldName = "设备名称", FieldValue = "耦合泵" }, new { FieldName = "设备编号", FieldValue = no } } };
            JObject saved = Post("Maintenance/SaveTableDataInfo?tableName=" + Uri.EscapeDataString(Ledger) + "&userId=9", form);
            Assert.That(Code(saved), Is.EqualTo("0000"), saved.ToString());
            // getMe[0] is the new ledger row's ID.
            int id = (int)saved["getMe"][0];
            // A device saved through the form starts its life cycle with a single 入库 record.
            Assert.That(Get("Maintenance/GetLifeCycleData?bizName=" + Uri.EscapeDataString(biz) + "&emId=" + id)["getMe"].Select(l => (string)l["operType"]), Is.EqualTo(new[] { "入库" }));
            // A form with no values is answered with 2001.
            Assert.That(Code(Post("Maintenance/SaveTableDataInfo?tableName=" + Uri.EscapeDataString(Ledger) + "&userId=9", new { Values = new object[0] })), Is.EqualTo("2001"));

            // The device of the workbook coupled under the first device; a device number the ledger has not is refused.
            var coupling = new { filePath = Workbook(biz, new[] { "业务名称", "设备编号" }, new[] { biz, no }), idInfos = new[] { ids[0] + "-" + biz } };
            Assert.That(Code(Post("Maintenance/ImportCoupling?userId=9", coupling)), Is.EqualTo("0000"));
            Assert.That(Scalar("select 父设备ID from " + Ledger + " where ID = @p0", id), Is.EqualTo(ids[0]));
            // The number with an added X is in no ledger row, so the coupling is refused with
            // 1002.
            Assert.That(Code(Post("Maintenance/ImportCoupling?userId=9", new { filePath = Workbook(biz, new[] { "业务名称", "设备编号" }, new[] { biz, no + "X" }), idInfos = coupling.idInfos })), Is.EqualTo("1002"));

            // The ledger's records relinked to their category of 设备关系配置表; a business without a ledger is refused.
            Assert.That((string)Get("Maintenance/9/InitSonAccountTable?bizName=" + Uri.EscapeDataString(biz))["statusCode"], Is.EqualTo("0000"));
            // After relinking, TYPEID equals the ID of the business's row in 设备关系配置表.
            Assert.That(Scalar("select TYPEID from " + Ledger + " where ID = @p0", ids[0]), Is.EqualTo(Scalar("select ID from 设备关系配置表 where 设备名称 = @p0", biz)));
            Assert.That((string)Get("Maintenance/9/InitSonAccountTable?bizName=" + Uri.EscapeDataString("无此业务" + biz))["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void ALedgerWorkbookIsImported()
        {
            string type, sys;
            int[] ids;
            string biz = Business(out type, out sys, out ids);
            foreach (string field in new[] { "设备名称", "设备编号", "状态" })
                Execute("insert into 工单表字段配置表 (表名, 字段名, 别名, 类型) select @p0, @p1, @p1, N'文本' where not exists (select 1 from 工单表字段配置表 where 表名 = @p0 and 字段名 = @p1)", Ledger, field);
            // The header has no 业务名称 column, yet the imported row must carry the business.
            string[] header = { "设备类别", "设备名称", "设备编号", "状态" };
            string no = "IM" + biz.Substring(3);
            string good = Workbook(biz, header, new[] { type, "导入泵", no, "启用" });
            JObject imported = JObject.Parse(Site.Get(Service + "Maintenance/ImportTemplateData?userName=admin&filePath=" + good));
            Assert.That((string)imported["statusCode"], Is.EqualTo("0000"), imported.ToString());
            // SQL joins the three columns with "|", so one comparison checks name, state and
            // business together.
            Assert.That(Scalar("select 设备名称 + '|' + 状态 + '|' + 业务名称 from " + Ledger + " where 设备编号 = @p0", no), Is.EqualTo("导入泵|启用|" + biz));
            // Refused: a state the ledger does not know, a device number that is there already.
            JObject badState = JObject.Parse(Site.Get(Service + "Maintenance/ImportTemplateData?userName=admin&filePath=" + Workbook(biz, header, new[] { type, "坏泵", no + "x", "坏了" })));
            // The unknown state 坏了 makes errMsg mention the 状态 column.
            Assert.That((string)badState["errMsg"], Does.Contain("状态"));
            JObject twice = JObject.Parse(Site.Get(Service + "Maintenance/ImportTemplateData?userName=admin&filePath=" + good));
            // Importing the same workbook again is refused with EX1001, and the check below shows
            // no second row was written.
            Assert.That((string)twice["statusCode"], Is.EqualTo("EX1001"));
            Assert.That(Scalar("select count(*) from " + Ledger + " where 设备编号 = @p0", no), Is.EqualTo(1));

            // The business's template: a sheet of its ledger's fields under the download folder; a business without a ledger is refused.
            Execute("update 设备养护配置表 set 台账字段集 = N'设备名称,设备编号,状态' where 业务名称 = @p0", biz);
            // The body lists the businesses to export, one sheet each; the reply's getMe[0] is a
            // path relative to the same root the upload folder uses.
            JObject exported = Post("Maintenance/ExportTemplate?exportName=" + Uri.EscapeDataString("模板" + biz), new[] { biz });
            Assert.That(Code(exported), Is.EqualTo("0000"), exported.ToString());
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            // The path comes with backslashes, which are turned into forward slashes before it is
            // appended to the root.
            using (var file = System.IO.File.OpenRead(root + ((string)exported["getMe"][0]).Replace('\\', '/')))
                Assert.That(new NPOI.HSSF.UserModel.HSSFWorkbook(file).GetSheet(biz), Is.Not.Null);
            Assert.That(Code(Post("Maintenance/ExportTemplate?exportName=x", new[] { "无此业务" + biz })), Is.EqualTo("1001"));
        }

        [Test]
        public void ATemplateOfTwoBusinessesHeadsEachSheetByItsOwnLedgersKey()
        {
            string type, sys;
            int[] ids;
            // The second call overwrites type, sys and ids; only the two business names are used
            // afterwards.
            string first = Business(out type, out sys, out ids), second = Business(out type, out sys, out ids);
            // The two field sets start differently: the first business's begins with 所在水站, the
            // second's with 设备名称.
            Execute("update 设备养护配置表 set 台账字段集 = N'所在水站,设备名称' where 业务名称 = @p0", first);
            Execute("update 设备养护配置表 set 台账字段集 = N'设备名称,设备编号' where 业务名称 = @p0", second);
            JObject exported = Post("Maintenance/ExportTemplate?exportName=" + Uri.EscapeDataString("模板" + second), new[] { first, second });
            Assert.That(Code(exported), Is.EqualTo("0000"), exported.ToString());
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            using (var file = System.IO.File.OpenRead(root + ((string)exported["getMe"][0]).Replace('\\', '/')))
            {
                var book = new NPOI.HSSF.UserModel.HSSFWorkbook(file);
                // The first sheet's first header is 所在水站, the first field of its own set.
                Assert.That(book.GetSheet(first).GetRow(0).GetCell(0).StringCellValue, Is.EqualTo("所在水站"));
                // The second sheet's first header is 设备类别, not the 设备名称 that starts its field set.
                Assert.That(book.GetSheet(second).GetRow(0).GetCell(0).StringCellValue, Is.EqualTo("设备类别"));
            }
        }
    }
}
