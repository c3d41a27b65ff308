/*
 * Checks two jobs of the case management REST service against rows a one-time setup writes
 * straight into the workflow database: a flow node's copy-to tree, and the delay and send-back of
 * a maintenance task. Configuration first runs RemoveConfiguration, so rows left by an aborted run
 * cannot collide with the fixed IDs. It then inserts a flow with one node, a unit with a sub-unit,
 * a post, four users, the node's copy-to groups, a task table and two businesses that each allow
 * only one of the two task jobs. Each test calls the service over HTTP through Get and then reads
 * the database back to see what the job wrote.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 302_TelnoDex's case management service (Services/TelnoDex/REST/CaseManageREST.svc): a flow node's
    /// copy-to tree (the copy-to groups bound to the node, FLOW_ROLE_PURVIEWCC, in the unit and post trees
    /// with their default users checked) and a maintenance task delayed and sent back, with the flow, groups,
    /// users, task table and businesses this fixture puts in (names TDC...).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TelnoDexCopyToAndTaskTests
    {
        /// <summary>
        /// Every job name is appended after the trailing slash, so the helpers only pass the job
        /// and its query string.
        /// </summary>
        const string Svc = "/Services/TelnoDex/REST/CaseManageREST.svc/";
        const string Flow = "TDC抄送流程", TaskTable = "TDC_养护任务表", DelayBiz = "TDC可延期养护", RollbackBiz = "TDC可退单养护";
        /// <summary>
        /// These IDs are what RemoveConfiguration deletes by. Unit, Team and Post share values with
        /// UserA, UserB and UserC, but they live in different tables (groups and users), so they do
        /// not clash.
        /// </summary>
        const int FlowId = 9531, Active = 953101, Unit = 95311, Team = 95312, Post = 95313, UserA = 95311, UserB = 95312, UserC = 95313, UserD = 95314;

        /// <summary>
        /// Parses the whole answer as one JSON object, so an error page or a non-object body throws
        /// here and fails the test.
        /// </summary>
        static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Svc + path));
        }

        /// <summary>
        /// Escapes the Chinese names and any reserved characters so they survive as query-string
        /// values.
        /// </summary>
        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            // DELETE and DROP TABLE IF EXISTS do nothing on a clean database, so calling the
            // teardown first is harmless and clears leftovers of a crashed run.
            RemoveConfiguration();
            // The flow's year is set to the current one.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'TDC', N'测试', 0, 1, @p2)", FlowId, Flow, DateTime.Now.Year);
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                                 "VALUES (@p0, @p1, 1, N'抄送', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", Active, FlowId);
            // The team's code starts with the unit's code and the post has type 2, not 1; the tree
            // test expects the team to appear as the unit's sub-unit and the post as a group of
            // its own.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, INDEXORDER) VALUES (@p0, N'TDC单位', 1, 'TDC95311', 1), (@p1, N'TDC班组', 1, 'TDC95311-95312', 2), (@p2, N'TDC岗', 2, 'TDC95313', 1)", Unit, Team, Post);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态, INDEXORDER) VALUES (@p0, N'TDC甲', N'正常', 1), (@p1, N'TDC乙', N'正常', 2), (@p2, N'TDC丙', N'正常', 3), (@p3, N'TDC丁', N'正常', 4)", UserA, UserB, UserC, UserD);
            // A and B stand in the unit, C in the post and D in the team. Parameters @p4 to @p6
            // pick Unit, Team and Post.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p4), (@p1, @p4), (@p2, @p6), (@p3, @p5)", UserA, UserB, UserC, UserD, Unit, Team, Post);
            // The node's copy-to groups as 064's WMUpdateFlowUserInfo writes them: the unit with A, the post with C.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEWCC (活动ID, 机构ID, 默认承办人, 备注) VALUES (@p0, @p1, @p2, N'TDC单位'), (@p0, @p3, @p4, N'TDC岗')", Active, Unit, UserA.ToString(), Post, UserC.ToString());

            // The columns are those the delay and send-back jobs write: the time, reason and
            // person for each, plus 完成时间 and 是否完成 for a send-back.
            WorkflowData.Execute("CREATE TABLE " + TaskTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 审核状态 nvarchar(20), 是否完成 int, 完成时间 datetime, " +
                                 "延期时间 datetime, 延期原因 nvarchar(100), 延期人 nvarchar(50), 退单时间 datetime, 退单原因 nvarchar(200), 退单人 nvarchar(50))");
            // Both businesses point at the same task table. DelayBiz may delay but not send back,
            // RollbackBiz the reverse, so each test can show a refusal and a success on one row.
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备任务表, 能否延期, 能否退单) VALUES (@p0, @p2, 1, 0), (@p1, @p2, 0, 1)", DelayBiz, RollbackBiz, TaskTable);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            // Copy-to rows and user roles go before the users, groups and node they refer to.
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEWCC WHERE 活动ID = @p0", Active);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1, @p2, @p3)", UserA, UserB, UserC, UserD);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1, @p2, @p3)", UserA, UserB, UserC, UserD);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1, @p2)", Unit, Team, Post);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DROP TABLE IF EXISTS " + TaskTable);
            WorkflowData.Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 IN (@p0, @p1)", DelayBiz, RollbackBiz);
        }

        [Test]
        public void TheCopyToTreeHoldsTheNodesGroupsWithTheirDefaultUsersChecked()
        {
            // The node is looked up by the flow's name and the node's name, not by its ID.
            JObject answer = Get("GetNodeMenCCTree?flowName=" + Q(Flow) + "&ActiveName=" + Q("抄送"));
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            // Single fails if the unit is missing from the tree or appears more than once.
            JToken unit = answer["getMe"].Single(g => (string)g["title"] == "TDC单位");
            // The sub-unit comes first, then the unit's own users in INDEXORDER (甲 1, 乙 2).
            Assert.That(unit["children"].Select(c => (string)c["title"]), Is.EqualTo(new[] { "TDC班组", "TDC甲", "TDC乙" }), "the unit's sub-unit by its code, then its users");
            Assert.That(unit["children"].Where(c => (bool)c["check"]).Select(c => (string)c["title"]), Is.EqualTo(new[] { "TDC甲" }));
            // D is reached only through the team, so the team node carries its own users as
            // children.
            Assert.That((string)unit["children"][0]["children"][0]["title"], Is.EqualTo("TDC丁"));
            JToken post = answer["getMe"].Single(g => (string)g["title"] == "TDC岗");
            // Key and check flag are joined into one string, e.g. "95313True": the post holds only
            // C, checked because C is its default user.
            Assert.That(post["children"].Select(c => (string)c["key"] + (bool)c["check"]), Is.EqualTo(new[] { UserC + "True" }));

            // An unknown flow answers with status 1001 and an empty list, not an error page.
            answer = Get("GetNodeMenCCTree?flowName=" + Q("TDC无此流程") + "&ActiveName=" + Q("抄送"));
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("1001"));
            Assert.That(answer["getMe"], Is.Empty);
        }

        [Test]
        public void ATaskIsDelayedOnlyWhereItsBusinessAllowsDelays()
        {
            // Each test inserts its own task code, so the tests share no rows; the whole table is
            // dropped at teardown.
            WorkflowData.Execute("INSERT INTO " + TaskTable + " (任务编号, 审核状态) VALUES ('TDC-D-1', N'已分派')");
            // The task row exists, but RollbackBiz forbids delays, so the refusal comes from the
            // business's setting.
            JObject refused = Get("DelayTask?bizName=" + Q(RollbackBiz) + "&caseNo=TDC-D-1&time=2030-01-02&reason=" + Q("下雨") + "&man=" + Q("TDC甲"));
            Assert.That((int)refused["ResultCode"], Is.Not.EqualTo(200));
            Assert.That((string)refused["ResultMessage"], Does.Contain("不能延期"));

            JObject done = Get("DelayTask?bizName=" + Q(DelayBiz) + "&caseNo=TDC-D-1&time=2030-01-02&reason=" + Q("下雨") + "&man=" + Q("TDC甲"));
            Assert.That((int)done["ResultCode"], Is.EqualTo(200), done.ToString());
            // The two text columns are joined into one scalar so both are checked with one query.
            Assert.That(WorkflowData.Scalar("SELECT 延期原因 + '/' + 延期人 FROM " + TaskTable + " WHERE 任务编号 = 'TDC-D-1'"), Is.EqualTo("下雨/TDC甲"));
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 延期时间 FROM " + TaskTable + " WHERE 任务编号 = 'TDC-D-1'")), Is.EqualTo(new DateTime(2030, 1, 2)));
        }

        [Test]
        public void ATaskSentBackIsDoneInTheState退单()
        {
            // 是否完成 starts at 0 so the send-back's change to 1 is visible.
            WorkflowData.Execute("INSERT INTO " + TaskTable + " (任务编号, 审核状态, 是否完成) VALUES ('TDC-R-1', N'已分派', 0)");
            JObject refused = Get("RollbackTask?bizName=" + Q(DelayBiz) + "&caseNo=TDC-R-1&time=2030-01-03&reason=" + Q("地址不符") + "&man=" + Q("TDC乙"));
            Assert.That((string)refused["ResultMessage"], Does.Contain("不能退单"));
            // A refused send-back leaves the task's state as it was.
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 FROM " + TaskTable + " WHERE 任务编号 = 'TDC-R-1'"), Is.EqualTo("已分派"));

            // The business allows send-backs, but no row has code TDC-R-9, so the job must fail on
            // the lookup.
            JObject unknown = Get("RollbackTask?bizName=" + Q(RollbackBiz) + "&caseNo=TDC-R-9&time=2030-01-03&reason=" + Q("地址不符") + "&man=" + Q("TDC乙"));
            Assert.That((int)unknown["ResultCode"], Is.Not.EqualTo(200), "no task has that code");

            JObject done = Get("RollbackTask?bizName=" + Q(RollbackBiz) + "&caseNo=TDC-R-1&time=2030-01-03&reason=" + Q("地址不符") + "&man=" + Q("TDC乙"));
            Assert.That((int)done["ResultCode"], Is.EqualTo(200), done.ToString());
            // A send-back sets the state to 退单, marks the task done and records the reason and
            // person: "退单/1/地址不符/TDC乙".
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 + '/' + CAST(是否完成 AS varchar(5)) + '/' + 退单原因 + '/' + 退单人 FROM " + TaskTable + " WHERE 任务编号 = 'TDC-R-1'"), Is.EqualTo("退单/1/地址不符/TDC乙"));
            // The time passed in time is stored as the completion time, not as a separate
            // send-back time only.
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 完成时间 FROM " + TaskTable + " WHERE 任务编号 = 'TDC-R-1'")), Is.EqualTo(new DateTime(2030, 1, 3)));
        }
    }
}
