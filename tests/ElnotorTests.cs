/*
 * Tests three elnotor endpoints against SQL Server: building a temporary patrol task from event
 * rows, setting an event's state by its voice code, and recounting a task's arrival and feedback
 * sums. Each test creates uniquely named tables or rows through WorkflowData, calls the service
 * through Json, and reads the outcome back with Int or Scalar. No test removes what it wrote.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 014's smart pipe network services (rest/services/elnotor.svc): a temporary patrol task over the GIS devices of
    /// chosen events, an event's state set by the voice hotline's bill number, and the repair of the tasks' point counts.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ElnotorTests
    {
        private const string Svc = "/rest/services/elnotor.svc/";

        /// <summary>
        /// Sends a GET when body is null and a POST of body otherwise, then parses the answer as
        /// JSON.
        /// </summary>
        private static JToken Json(string query, string body = null)
        {
            return JToken.Parse(body == null ? Site.Get(Svc + query) : Site.Post(Svc + query, body));
        }

        /// <summary>
        /// Reads one value from the database and converts it to int.
        /// </summary>
        private static int Int(string sql, params object[] values)
        {
            return Convert.ToInt32(WorkflowData.Scalar(sql, values));
        }

        [Test]
        public void ATemporaryTaskTakesTheChosenEventsDevicesAsItsPointsAndAnEventWithoutADeviceIsRefused()
        {
            string name = ProjectFlowData.Unique("临时");
            string table = name + "事件";
            // A fresh IDENTITY table numbers its rows 1, 2 and 3 for E1, E2 and E3, and these are
            // the ids the posted bodies name. E3 has empty GIS fields.
            WorkflowData.Execute("CREATE TABLE [" + table + "] (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 nvarchar(50), GIS图层 nvarchar(50), GIS编号 nvarchar(50), GIS坐标 nvarchar(50))");
            WorkflowData.Execute("INSERT INTO [" + table + "] (事件编号, GIS图层, GIS编号, GIS坐标) VALUES ('E1', N'阀门', 'F-1', '10,20'), ('E2', N'消火栓', 'X-2', '30,40'), ('E3', '', '', '')");
            WorkflowData.Execute("INSERT INTO CIV_PATROL_CYCLE (Name, CycleLen, Unit, Frequency, IsExist) VALUES (@p0, 1, '日', 1, 1)", name);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p0)", name);
            // MAX picks out the user just inserted under this unique name.
            int user = Int("SELECT MAX(用户ID) FROM FLOW_USERS WHERE 名称 = @p0", name);
            string query = "TaskOper/InsertTempTask?name=" + Q(name) + "&cycleID=0&areaID=0&filterIDs=" + Q("7,") + "&travel=" + Q("步行") + "&startTime=2031-05-01&endTime=2031-05-02&userIDs=" +
                Q("," + user + ",") + "&creatorID=" + user + "&description=&planType=&userNams=" + Q(name);
            // The body picks rows 1 and 2, so the task should get two points, F-1 and X-2, taken
            // from their GIS编号.
            JToken made = Json(query, "[{\"id\":1,\"tableName\":\"" + table + "\"},{\"id\":2,\"tableName\":\"" + table + "\"}]");
            Assert.That((string)made["say"]["errMsg"], Is.EqualTo("添加成功"));
            int task = Int("SELECT ID FROM CIV_PATROL_TASK WHERE Name = @p0", name);
            Assert.That(WorkflowData.Scalar("SELECT Type + '|' + Creator + '|' + UserNames FROM CIV_PATROL_TASK WHERE ID = @p0", task), Is.EqualTo("临时|" + name + "|" + name));
            Assert.That(Int("SELECT TotalSum FROM CIV_PATROL_TASK WHERE ID = @p0", task), Is.EqualTo(2));
            Assert.That(Int("SELECT COUNT(*) FROM CIV_PATROL_TASK_POINT WHERE TaskID = @p0 AND FieldValue IN ('F-1', 'X-2')", task), Is.EqualTo(2));
            // Replace renames both the name and the userNams parameter. The body picks only E3,
            // which has no device. The refusal (1005) must leave no task under the new name.
            JToken refused = Json(query.Replace(Q(name), Q(name + "无")), "[{\"id\":3,\"tableName\":\"" + table + "\"}]");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1005"));
            Assert.That(Int("SELECT COUNT(*) FROM CIV_PATROL_TASK WHERE Name = @p0", name + "无"), Is.EqualTo(0));
        }

        [Test]
        public void TheHotlineSetsTheStateOfTheEventItKnowsByItsBillNumber()
        {
            string table = ProjectFlowData.Unique("语音事件");
            WorkflowData.Execute("CREATE TABLE [" + table + "] (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 nvarchar(50), 事件状态 nvarchar(20), 语音编号 nvarchar(50))");
            // Only E1 carries the code table + "B". E2 keeps its state, which shows that only the
            // matching row is updated.
            WorkflowData.Execute("INSERT INTO [" + table + "] (事件编号, 事件状态, 语音编号) VALUES ('E1', N'处理中', @p0), ('E2', N'处理中', 'other')", table + "B");
            // The event-type row uses the new table both as its event name and as its main table.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (业务类型, 事件名称, 事件主表) VALUES (N'语音', @p0, @p0)", table);
            JToken done = Json("ChangeEventByYyCode?code=" + Q(table + "B") + "&status=" + Q("已处理"));
            Assert.That((string)done["statusCode"], Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM [" + table + "] WHERE 事件编号 = 'E1'"), Is.EqualTo("已处理"));
            Assert.That(WorkflowData.Scalar("SELECT 事件状态 FROM [" + table + "] WHERE 事件编号 = 'E2'"), Is.EqualTo("处理中"));
            // An unknown code answers 4001, read at the top level like the success status rather
            // than under say.
            Assert.That((string)Json("ChangeEventByYyCode?code=" + Q(table + "无") + "&status=" + Q("已处理"))["statusCode"], Is.EqualTo("4001"));
        }

        [Test]
        public void ATasksCountsAreThoseOfItsPointsReachedAndFedBackInTheFaultsDaysCappedAtItsTotals()
        {
            string name = ProjectFlowData.Unique("修复");
            // TotalSum 1 and TotalFBSum 2 act as the caps. Both sums start at 0.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK (Name, TotalSum, TotalFBSum, ArriveSum, FeedbackSum) VALUES (@p0, 1, 2, 0, 0)", name);
            int task = Int("SELECT ID FROM CIV_PATROL_TASK WHERE Name = @p0", name);
            // Both points arrived, but only the first one has feedback.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, IsArrive, ArriveTime, IsFeedback, FeedbackTime) VALUES " +
                "(@p0, 1, '2021-04-18 08:00:00', 1, '2021-04-18 09:00:00'), (@p0, 1, '2021-04-18 10:00:00', 0, NULL)", task);
            // The recount's answer is not checked; only the stored sums are.
            Json("FixData/PatrolTask");
            // Arrivals count 2 and are capped at TotalSum 1. Feedbacks count 1, which is under the
            // cap of 2. The result is 1/1.
            Assert.That(WorkflowData.Scalar("SELECT CAST(ArriveSum AS varchar) + '/' + CAST(FeedbackSum AS varchar) FROM CIV_PATROL_TASK WHERE ID = @p0", task), Is.EqualTo("1/1"));
        }
    }
}
