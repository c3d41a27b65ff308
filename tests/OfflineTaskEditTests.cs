/*
 * Drives the offline-edit task service over HTTP against a workflow that each test's SetUp writes
 * into the database. SetUp clears every row the flow and its task areas can leave, then builds the
 * flow again: four steps, with lines from create to edit, from edit to check and from edit to
 * delete check, each step granted to one user. NewTask is the shared start of most tests. It
 * creates a case, which the service moves straight on to the edit step, stores the case's area,
 * and returns the case number that later calls and Step look for in a user's list of cases in
 * hand. TearDown removes the folder kept per task name, so a name taken in one test is free again
 * in the next.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 061_CityServerOfflineTaskEdit (rest/services/offlinetaskedit.svc): offline edit tasks as cases of the workflow's
    /// flow 离线任务 (创建 → 离线编辑 → 审核, or 离线编辑 → 删除审核), with each task's area in CIV_TASK_INFO.
    /// Each step is taken by one of the users it is handed to (本节点协办标志 4, one of many), who accepts it.
    /// The users, roles and working time are WorkflowData's: 测试甲 (受理岗) creates and edits, 测试乙 (审核岗) checks.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class OfflineTaskEditTests
    {
        private const string Service = "/rest/services/offlinetaskedit.svc/";
        /// <summary>
        /// IDs of the flow and its four steps. SetUp's cleanup deletes rights and functions by the
        /// range Create to DeleteCheck, so any new step needs an ID inside that range.
        /// </summary>
        private const int Flow = 9601, Create = 960101, Edit = 960102, Check = 960103, DeleteCheck = 960104;
        /// <summary>
        /// A 100 by 100 square at the origin. The other tests place their rings relative to it,
        /// either overlapping it or not.
        /// </summary>
        private const string Area = "{\"rings\":[[[0,0],[100,0],[100,100],[0,100],[0,0]]]}";

        /// <summary>
        /// This folder is two levels above the test output. A subfolder here named after a task
        /// makes that name taken, as the refusal test shows.
        /// </summary>
        private static readonly string TaskFolder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", "AppServer", "task"));

        private static JToken Get(string path, params string[] query)
        {
            // Query items come as name and value pairs. The first pair gets "?" and the rest get
            // "&", and only values are escaped, so Get("x", "a", "1", "b", "2 3") asks for
            // "x?a=1&b=2%203".
            for (int i = 0; i < query.Length; i += 2)
                path += (i == 0 ? "?" : "&") + query[i] + "=" + Uri.EscapeDataString(query[i + 1]);
            return JToken.Parse(Site.Get(Service + path));
        }

        /// <summary>An operation's POST form: its fields form-encoded.</summary>
        private static JToken Post(string path, params string[] form)
        {
            // Pairs become a body with no leading "?". Range stops at Length / 2, so an odd last
            // item is dropped.
            string body = string.Join("&", Enumerable.Range(0, form.Length / 2).Select(i => form[2 * i] + "=" + Uri.EscapeDataString(form[2 * i + 1])));
            return JToken.Parse(Site.Post(Service + path, body, "application/x-www-form-urlencoded"));
        }

        [TearDown]
        public void NoTaskFolders()
        {
            // Most tests create no folder, and Directory.Delete throws on a missing one, hence the
            // check.
            if (Directory.Exists(TaskFolder))
                Directory.Delete(TaskFolder, true);
        }

        [SetUp]
        public void OfflineTaskFlow()
        {
            EnsureFlow();
            // This flow's case numbers start with its prefix LX, so this clears the task areas
            // that earlier runs stored.
            Execute("DELETE FROM CIV_TASK_INFO WHERE CASEID LIKE 'LX-%'");
            // Case rows are removed first, then the rights, functions, lines, nodes and the flow
            // itself, so each test starts from the definition below.
            foreach (string table in new[] { "LANDFLOWGLOB", "FLOWDOINGCASE", "FLOW_CASEINFO" })
                Execute("DELETE FROM " + table + " WHERE 流程ID = @p0", Flow);
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID BETWEEN @p0 AND @p1", Create, DeleteCheck);
            Execute("DELETE FROM FLOW_FUNCODELIB WHERE 活动ID BETWEEN @p0 AND @p1", Create, DeleteCheck);
            Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", Flow);
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", Flow);
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", Flow);
            // The flow row: prefix LX, case counter back at 1, numbering under the current year.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'离线任务', @p0, 5, 1, 'LX', N'测试', 0, 1, @p1)",
                Flow, DateTime.Now.Year);
            // One template serves all steps. @p2 is both the node number and its order, 本节点协办标志 4
            // hands each step to many users, and only Create gets node type 1.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 4, 0, 0, 0, 0, 0, @p2, 1)";
            Execute(node, Create, Flow, 1, "创建", 1);
            Execute(node, Edit, Flow, 2, "离线编辑", 0);
            Execute(node, Check, Flow, 3, "审核", 0);
            Execute(node, DeleteCheck, Flow, 4, "删除审核", 0);
            // Lines join node numbers, not step IDs: 1→2, 2→3 to the check, and 2→4 to the delete
            // check, so both later steps branch from the edit.
            string line = "INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, @p1, @p2, @p3, 0, 0, 0)";
            Execute(line, Flow, 1, 1, 2);
            Execute(line, Flow, 2, 2, 3);
            Execute(line, Flow, 3, 2, 4);
            // Each pair grants one step to one user. The first user creates and edits, and the
            // second handles both checks.
            foreach (var purview in new[] { new[] { Create, UserA }, new[] { Edit, UserA }, new[] { Check, UserB }, new[] { DeleteCheck, UserB } })
                Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", purview[0], purview[1]);
        }

        private static string NewTask(string name, string geometry = Area)
        {
            // Creation goes through GET. The answer carries the case number, which starts with the
            // flow's prefix.
            JToken created = Get("createOfflineEditTask", "userId", UserA.ToString(), "taskName", name, "taskState", "新建", "option", "开始编辑", "quyu", "东区", "geometry", geometry);
            string caseNo = (string)created["caseNO"];
            Assert.That(caseNo, Does.StartWith("LX"), created.ToString());
            // The area is stored by a separate POST under the same case number. NewTask always
            // follows creation with it, so every case the tests make has both.
            Assert.That((bool)Post("insertCivTaskInfo", "userId", UserA.ToString(), "caseNO", caseNo, "prjguid", "p-" + name, "geometry", geometry, "geometryType", "esriGeometryPolygon", "quyu", "东区")["success"], Is.True);
            return caseNo;
        }

        [Test]
        public void ATaskIsCreatedWithItsAreaAndOneOverlappingItOrOfANameInUseIsRefused()
        {
            string caseNo = NewTask("管网修测一");
            // The case is already at the edit step in the creator's list, because creation passes
            // the first step.
            JArray doing = (JArray)Post("getDoingCaseList", "userId", UserA.ToString());
            JToken task = doing.Single(c => (string)c["caseNO"] == caseNo);
            Assert.That((string)task["activeName"], Is.EqualTo("离线编辑"));
            Assert.That((string)task["caseName"], Is.EqualTo("管网修测一"));
            Assert.That((string)task["option"], Is.EqualTo("开始编辑"));
            Assert.That((string)task["quyu"], Is.EqualTo("东区"));
            // Points are compared as "x,y" text, so the check holds whether the JSON has integers
            // or decimals.
            Assert.That(task["geometry"]["rings"][0].Select(p => (double)p[0] + "," + (double)p[1]), Is.EqualTo(new[] { "0,0", "100,0", "100,100", "0,100", "0,0" }));
            Assert.That(((JArray)Get("getAllTaskEdge")).Single(c => (string)c["caseNO"] == caseNo)["underTakenMan"].ToString(), Is.EqualTo("测试甲"));

            // This square covers 50 to 150 on both axes, so its corner overlaps a quarter of the
            // first task.
            JToken overlapping = Get("createOfflineEditTask", "userId", UserA.ToString(), "taskName", "管网修测二", "taskState", "新建", "option", "", "quyu", "东区",
                "geometry", "{\"rings\":[[[50,50],[150,50],[150,150],[50,150],[50,50]]]}");
            Assert.That(overlapping.ToString(), Does.Contain("任务区域与已有任务重叠"));
            // A triangle far from the first task, so only the repeated name can cause the refusal.
            // Sent as POST, the refusal comes back under error.message.
            Assert.That(Post("createOfflineEditTask", "userId", UserA.ToString(), "taskName", "管网修测一", "taskState", "新建", "option", "", "quyu", "东区",
                "geometry", "{\"rings\":[[[500,500],[600,500],[600,600],[500,500]]]}")["error"]["message"].ToString(), Is.EqualTo("任务名称重复"));
            // No case has this name yet; the folder alone makes it taken. TearDown removes the
            // folder so the test that later creates this name can do so.
            Directory.CreateDirectory(Path.Combine(TaskFolder, "管网修测五"));
            Assert.That(Get("createOfflineEditTask", "userId", UserA.ToString(), "taskName", "管网修测五", "taskState", "新建", "option", "", "quyu", "东区",
                "geometry", "{\"rings\":[[[500,500],[600,500],[600,600],[500,500]]]}").ToString(), Does.Contain("该任务名称已被占用"));
        }

        [Test]
        public void ATaskBesideAnotherAlongTheSameLineIsCreated()
        {
            NewTask("管网修测六");
            // This square lies on the same lines y = 0 and y = 100 as the first one but starts at
            // x = 200. The areas don't overlap, so NewTask's asserts pass.
            NewTask("管网修测七", "{\"rings\":[[[200,0],[300,0],[300,100],[200,100],[200,0]]]}");
        }

        private static JToken Step(string caseNo, int userId)
        {
            // Returns null when the user doesn't hold the case, which the tests use to confirm a
            // hand-over. Two entries for one case throw.
            return ((JArray)Get("getDoingCaseList", "userId", userId.ToString())).SingleOrDefault(c => (string)c["caseNO"] == caseNo);
        }

        [Test]
        public void ATaskIsHandedToTheCheckerBackToTheEditorAndToTheDeleteCheckAndAnUnknownStepIsRefused()
        {
            string caseNo = NewTask("管网修测三");
            JToken editing = Step(caseNo, UserA);
            // Asks, from the case's current entry, who may take the check step. The answer is a
            // tree of step, role and user, and each user's hiddenValue joins step ID and user ID
            // with "/".
            JToken next = Post("getFlowNodeUsers", "id0", (string)editing["id0"], "nextStep", "审核");
            Assert.That((string)next["text"], Is.EqualTo("审核"));
            Assert.That(next["children"].Select(r => (string)r["text"]), Is.EqualTo(new[] { "审核岗" }));
            Assert.That(next["children"][0]["children"].Select(u => (string)u["text"] + ":" + (string)u["hiddenValue"]), Does.Contain("测试乙:" + Check + "/" + UserB));

            Assert.That((bool)Get("handOverOfflineEditTask", "id0", (string)editing["id0"], "activeId", Edit.ToString(), "userId", UserB.ToString(), "caseNo", caseNo, "option", "已修测")["success"], Is.True);
            Assert.That(Step(caseNo, UserA), Is.Null);
            JToken checking = Step(caseNo, UserB);
            Assert.That((string)checking["activeName"], Is.EqualTo("审核"));
            Assert.That((string)checking["option"], Is.EqualTo("已修测"));

            // Sends the check back to the editor. The returned case shows bRollback in the
            // editor's list.
            Assert.That((string)Post("handBackOfflineEditTask", "id0", (string)checking["id0"], "option", "重测")["caseNO"], Is.Not.Null);
            editing = Step(caseNo, UserA);
            Assert.That((string)editing["activeName"], Is.EqualTo("离线编辑"));
            Assert.That((bool)editing["bRollback"], Is.True);

            // From the returned edit, the line to the delete check hands the case to the second
            // user.
            Assert.That((bool)Post("handDelOfflineEditTask", "id0", (string)editing["id0"], "activeId", Edit.ToString(), "userId", UserB.ToString(), "caseNo", caseNo, "option", "作废")["success"], Is.True);
            Assert.That((string)Step(caseNo, UserB)["activeName"], Is.EqualTo("删除审核"));

            // The other fields are valid, so an id0 that matches no case entry is the only cause
            // of the refusal.
            Assert.That((string)Post("handOverOfflineEditTask", "id0", "999999", "activeId", Edit.ToString(), "userId", UserB.ToString(), "caseNo", caseNo, "option", "")["error"]["message"], Is.EqualTo("移交失败"));
        }

        [Test]
        public void ATaskWhoseStepIsDoneIsSummedUpAsDone()
        {
            string caseNo = NewTask("管网修测五");
            // Queried again on each call so the update below shows. strCon is passed as condition
            // text, and caseName holds the case number.
            Func<string> state = () => (string)((JArray)Get("queryOfflineEditTaskInfo", "strCon", "活动ID = " + Edit)).Single(c => (string)c["caseName"] == caseNo)["caseState"];
            Assert.That(state(), Is.EqualTo("未完成"));
            // Setting the case's history flag is enough to turn its summary to done.
            Execute("UPDATE LANDFLOWGLOB SET 历史标志 = 1 WHERE 案件编号 = @p0", caseNo);
            Assert.That(state(), Is.EqualTo("已完成"));
        }

        [Test]
        public void TheStepsFunctionsAndTheTasksSummaryAreReadAndADeletedTaskLeavesTheLists()
        {
            string caseNo = NewTask("管网修测四");
            // Two functions of the edit step. SetUp's range delete removes them before the next
            // test.
            Execute("INSERT INTO FLOW_FUNCODELIB (事件号, 活动ID, 事件名称, FORMID) VALUES (960201, @p0, N'编辑', 11)", Edit);
            Execute("INSERT INTO FLOW_FUNCODELIB (事件号, 活动ID, 事件名称, FORMID) VALUES (960202, @p0, N'上传', 12)", Edit);
            // Each function comes back as its FORMID text, in any order, hence EquivalentTo.
            Assert.That(((JArray)Get("getFunCodeLibByHDID", "activeId", Edit.ToString())).Select(f => (string)f), Is.EquivalentTo(new[] { "11", "12" }));
            // The check step has no functions, and the POST form of the same operation answers an
            // empty array.
            Assert.That(((JArray)Post("getFunCodeLibByHDID", "activeId", Check.ToString())).Count, Is.EqualTo(0));

            JToken summary = ((JArray)Get("queryOfflineEditTaskInfo", "strCon", "活动ID = " + Edit)).Single(c => (string)c["caseName"] == caseNo);
            Assert.That((string)summary["caseNodeName"], Is.EqualTo("离线编辑"));
            Assert.That((string)summary["caseUnderPeople"], Is.EqualTo("测试甲"));
            Assert.That((string)summary["caseCreateProple"], Is.EqualTo("测试甲"));
            Assert.That((string)summary["caseBelongReg"], Is.EqualTo("东区"));
            // The area ring is written as "x,y" per point, each followed by ";", the last point
            // included.
            Assert.That((string)summary["caseRegGeomInfo"], Is.EqualTo("0,0;100,0;100,100;0,100;0,0;"));
            // A condition on the check step leaves this case out, since the case is at the edit
            // step.
            Assert.That(((JArray)Get("queryOfflineEditTaskInfo", "strCon", "活动ID = " + Check)).Any(c => (string)c["caseName"] == caseNo), Is.False);

            // Deleting the case removes it from both the user's list and the edge list.
            Assert.That((bool)Post("deleteOfflineEditTask", "caseNO", caseNo)["success"], Is.True);
            Assert.That(Step(caseNo, UserA), Is.Null);
            Assert.That(((JArray)Get("getAllTaskEdge")).Any(c => (string)c["caseNO"] == caseNo), Is.False);
        }
    }
}
