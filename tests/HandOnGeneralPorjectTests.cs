/*
 * Calls three jobs of the generalporject JSON service and checks the answers against rows seeded
 * straight into the database: device feedback on a maintenance task, the ledger list filtered by
 * fault, and the case overview box. The first two tests tag their rows with HO26 plus a random
 * six-digit number and delete them in finally. The overview test uses fixed IDs and runs Cleanup
 * both before and after. The static using of WorkflowData lets Execute and Scalar be called
 * unqualified.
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
    /// 026's ZJ jobs handed on (rest/services/generalporject.svc): a maintenance task's feedback by its number
    /// (053's device feedback on the task's device), the case overview box (302's) and the ledger list (053's).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HandOnGeneralPorjectTests
    {
        /// <summary>
        /// The service name passed to JsonService with every call.
        /// </summary>
        private const string Svc = "generalporject";
        private const string FeedbackTable = "设备管理_设备巡检反馈表_设备";
        /// <summary>
        /// Query values are escaped by JsonService.Q.
        /// </summary>
        private static string Q(string value) => JsonService.Q(value);

        [Test]
        public void ATasksFeedbackIsKeptOnItsDeviceAndATaskOfNoDeviceIsRefused()
        {
            // Seeding from a GUID's hash gives a different number on each run, even when runs
            // start close together.
            int k = new Random(Guid.NewGuid().GetHashCode()).Next(100000, 999999);
            string biz = "HO26泵" + k, taskNo = "HO26RW" + k;
            // The feedback configuration ties the business name to the feedback table and lists
            // the two fields that feedback may fill.
            Execute("insert into 设备养护反馈配置表 (业务名称, 设备反馈表, 包含字段集) values (@p0, @p1, N'设备综合评价,检查情况')", biz, FeedbackTable);
            foreach (string field in new[] { "设备综合评价", "检查情况" })
                Execute("insert into 工单表字段配置表 (表名, 字段名, 别名, 类型, 显示顺序) select @p0, @p1, @p1, N'文本', 1 where not exists (select 1 from 工单表字段配置表 where 表名 = @p0 and 字段名 = @p1)", FeedbackTable, field);
            Execute("insert into 设备管理_养护任务表 (任务编号, 任务状态, 是否删除) values (@p0, N'已分派', 0)", taskNo);
            int task = Convert.ToInt32(Scalar("select ID from 设备管理_养护任务表 where 任务编号 = @p0", taskNo));
            // The device point is marked as needing feedback and carries the business name
            // configured above; its device ID is the random number k.
            Execute("insert into 设备管理_养护任务设备点表 (任务ID, 设备ID, 设备名称, 设备编号, 设备业务名称, 需要反馈, 是否删除) values (@p0, @p1, N'泵', @p2, @p3, 1, 0)", task, k, "HO26SB" + k, biz);
            int point = Convert.ToInt32(Scalar("select ID from 设备管理_养护任务设备点表 where 任务ID = @p0", task));
            try
            {
                var feedback = JsonConvert.SerializeObject(new { Values = new[] { new { FieldName = "设备综合评价", FieldValue = "良好" }, new { FieldName = "检查情况", FieldValue = "HO26正常" } } });
                // Feedback is addressed by task number, and the values land in the feedback table
                // under the task's device point.
                JToken done = JsonService.Post(Svc, "MaintenanceZJ/9/DeviceFeedback?taskNo=" + taskNo, feedback);
                Assert.That((string)done["statusCode"], Is.EqualTo("0000"), done.ToString());
                Assert.That(Scalar("select 检查情况 from " + FeedbackTable + " where 任务设备点ID = @p0", point), Is.EqualTo("HO26正常"));
                // Besides storing the value, the service flags the device point as answered.
                Assert.That(Scalar("select 是否反馈 from 设备管理_养护任务设备点表 where ID = @p0", point), Is.EqualTo(1));

                JToken refused = JsonService.Post(Svc, "MaintenanceZJ/9/DeviceFeedback?taskNo=HO26NONE" + k, feedback);
                // An unknown task number is refused with 1005.
                Assert.That((string)refused["statusCode"], Is.EqualTo("1005"), refused.ToString());
            }
            finally
            {
                // Cleanup also removes lifecycle records filed under the business name.
                Execute("delete from " + FeedbackTable + " where 任务设备点ID = @p0; delete from 设备管理_设备生命周期记录表 where 业务类型 = @p1", point, biz);
                Execute("delete from 设备管理_养护任务设备点表 where 任务ID = @p0; delete from 设备管理_养护任务表 where ID = @p0; delete from 设备养护反馈配置表 where 业务名称 = @p1", task, biz);
            }
        }

        [Test]
        public void TheLedgerListsAGroupsFaultyDeviceAndRefusesALedgerTableThatIsMissing()
        {
            int k = new Random(Guid.NewGuid().GetHashCode()).Next(100000, 999999);
            string biz = "HO26台账" + k, lost = "HO26缺表" + k, type = "HO26类" + k, sys = "HO26系统" + k, ledger = "设备管理_设备台账表_设备";
            // biz points at the real ledger table, while lost points at a table that does not
            // exist.
            Execute("insert into 设备养护配置表 (业务名称, 设备台账表) values (@p0, @p1), (@p2, 'HO26_无此台账表')", biz, ledger, lost);
            // Both devices sit under the system sys with the category type.
            Execute("insert into 设备关系配置表 (设备名称, 父设备名称, 业务类型, 级别) values (@p0, @p2, @p3, 1), (@p1, @p2, @p3, 1)", biz, lost, type, sys);
            // One ledger row is normal and one is faulty, and each has its own device number.
            foreach (string fault in new[] { "正常", "故障" })
                Execute("insert into " + ledger + " (业务名称, 设备类别, 设备名称, 设备编号, 所属部门, 状态, 故障, 是否删除) values (@p0, @p1, N'泵', @p2, N'HO26站', N'启用', @p3, 0)", biz, type, "HO26" + fault + k, fault);
            try
            {
                // The fault filter is left as {0} so that each call can fill in its own value.
                string list = "MaintenanceZJ/GetAccountList?fault={0}&sys=" + Q(sys) + "&all=false&startTime=&endTime=&startTimeBF=&endTimeBF=&status=&info=&pageIndex=1&pageSize=10&fj=&userName=&sortFields=&direction=";
                // The group value joins system, category and business name with @.
                JToken faulty = JsonService.Post(Svc, string.Format(list, Q("故障")), JsonConvert.SerializeObject(new { station = "", dept = "HO26站", groupValue = sys + "@" + type + "@" + biz }));
                Assert.That((string)faulty["say"]["statusCode"], Is.EqualTo("0000"), faulty.ToString());
                // The first element of getMe is itself a JSON string and is parsed again; only the
                // faulty device is listed.
                Assert.That(JArray.Parse((string)faulty["getMe"][0]).Select(r => (string)r["设备编号"]), Is.EqualTo(new[] { "HO26故障" + k }));

                JToken refused = JsonService.Post(Svc, string.Format(list, ""), JsonConvert.SerializeObject(new { station = "", dept = "", groupValue = "" }));
                // With no group and no fault, the expected code is 2001, where the listing meets
                // the ledger table that does not exist.
                Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("2001"), refused.ToString());
            }
            finally
            {
                Execute("delete from " + ledger + " where 业务名称 = @p0; delete from 设备关系配置表 where 设备名称 in (@p0, @p1); delete from 设备养护配置表 where 业务名称 in (@p0, @p1)", biz, lost);
            }
        }

        [Test]
        public void TheCaseOverviewListsACaseAtHandAndHasNoneForAnEventNotConfigured()
        {
            const int flow = 58261, worker = 58261;
            // Clears rows left by a failed run, since this test reuses fixed IDs.
            Cleanup(flow);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, N'HO26抢修流程', 1)", flow);
            // The flow has a 派工 step followed by a 维修 step.
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 序号) VALUES (5826101, @p0, 1, N'派工', 1, 1), (5826102, @p0, 2, N'维修', 0, 2)", flow);
            Execute("CREATE TABLE HO26_抢修事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), 上报人名称 nvarchar(50), " +
                "上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int)");
            // The summary field 地址 is what the overview returns as Summary.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (N'HO26抢修事件', N'HO26抢修', N'HO26_抢修事件表', N'地址', N',业务系统', 1, 1)");
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'HO26抢修事件', N'HO26抢修流程')");
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'HO26抢修流程', 'repair.html')");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'HO26抢修流程', N'派工', N'派工'), (N'HO26抢修流程', N'维修', N'处理')");
            Execute("INSERT INTO HO26_抢修事件表 (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES ('HO26-E1', N'HO26抢修事件', N'处理中', N'钱江路1号', N'HO26乙', '2030-04-01 08:00:00', N'站点_HO26', 0)");
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES ('HO26-E1', 'HO26-C1', N'HO26抢修事件', N'HO26抢修流程', '2030-04-01 08:10:00', 0)");
            string step = "INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 承办意见, 移交方向, PRESTEP, 流水号, 历史标志, 现状标志) VALUES (@p0, 'HO26-C1', @p1, @p2, @p3, @p4, @p5, N'', 1, @p6, 0, 0, @p7)";
            // The first step is finished: it has a close time and 现状标志 0.
            Execute(step, 582610001, flow, 5826101, worker, new DateTime(2030, 4, 1, 8, 10, 0), new DateTime(2030, 4, 1, 9, 0, 0), 0, 0);
            // The second step points back to the first through PRESTEP, has no close time and
            // carries 现状标志 1, so the case stands at 维修.
            Execute(step, 582610002, flow, 5826102, worker, new DateTime(2030, 4, 1, 9, 0, 0), null, 582610001, 1);
            Execute("INSERT INTO CIV_NOW_LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志) VALUES (582610002, 'HO26-C1', @p0, 5826102, @p1, '2030-04-01 09:00:00', 0, 1)", flow, worker);
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES ('HO26_抢修事件表', N'地址', N'地址', N'事件', N'文本', N'文本框', 0, '', 1, 1)");
            try
            {
                string overview = "CaseManageZJ/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&sysType=" + Q("业务系统") + "&eventType={0}" +
                    "&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=";
                JToken box = JsonService.Get(Svc, string.Format(overview, Q("HO26抢修事件")));
                // The one case is listed with its current step's name and its address as the
                // summary.
                Assert.That(box["getMe"].Select(c => (string)c["CaseNo"] + ":" + (string)c["ActiveName"] + ":" + (string)c["Summary"]), Is.EqualTo(new[] { "HO26-C1:维修:钱江路1号" }), box.ToString());
                JToken none = JsonService.Get(Svc, string.Format(overview, Q("HO26无此事件")));
                // An event with no configuration still answers 0000, with a total of 0 and an
                // empty list.
                Assert.That((string)none["say"]["statusCode"] + "|" + (string)none["totalRcdNum"] + "|" + none["getMe"].Count(), Is.EqualTo("0000|0|0"), none.ToString());
            }
            finally
            {
                Cleanup(flow);
            }
        }

        /// <summary>
        /// Removes runtime rows first, then the event table and its field definitions, then the
        /// flow and configuration rows. DROP TABLE IF EXISTS keeps the call from failing when the
        /// table is absent.
        /// </summary>
        private static void Cleanup(int flow)
        {
            Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 = 'HO26-C1'; DELETE FROM CIV_NOW_LANDFLOWGLOB WHERE 案件编号 = 'HO26-C1'; DELETE FROM 工单流程状态表 WHERE 工单编号 = 'HO26-C1'");
            Execute("DROP TABLE IF EXISTS HO26_抢修事件表; DELETE FROM 工单表字段配置表 WHERE 表名 = 'HO26_抢修事件表'");
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'HO26抢修事件'", flow);
            Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'HO26抢修流程'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'HO26抢修流程'; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'HO26抢修事件'");
        }
    }
}
