/*
 * Drives the workflow REST service over HTTP through Site and checks its answers against the
 * database through WorkflowData and ProjectFlowData. Before every test the shared flow is ensured.
 * Each test then makes its own cases or rows under unique names and reads their state back by case
 * number. JSON operations go through Get and Post with f=json, while operations answering in plain
 * text are read through Text, which returns the text of the single XML element sent back. Most
 * case operations need the case's current step ID. That ID changes after every hand-on, hand-back
 * or drawback, so tests re-read it through Step instead of reusing an old value.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 131's workflow service (MapgisCity_WorkFlow.Code.Common/WorkFlowREST.svc) on CityWorkFlow's WorkFlowSupport and the
    /// engine: flows designed, cases of WorkflowData's flow (测试流程: 受理 → 审核) created and handed on in the service's
    /// two families of forms, their records, undertakers, the data dictionary, attachments and a system's menus.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MapgisCityWorkFlowTests
    {
        /// <summary>
        /// Every operation name is appended to this base path. The dictionary test builds its own
        /// path one level up, because GetDataDictionaryList sits beside WorkFlow/ rather than under
        /// it.
        /// </summary>
        private const string Svc = "/MapgisCity_WorkFlow.Code.Common/WorkFlowREST.svc/WorkFlow/";
        /// <summary>
        /// Held as strings because request bodies and query strings carry user IDs as text. Holder
        /// assertions compare against WorkflowData.UserA and UserB themselves.
        /// </summary>
        private static readonly string UserA = WorkflowData.UserA.ToString(), UserB = WorkflowData.UserB.ToString();

        [SetUp]
        public void Flow()
        {
            // Runs before every test, so each test finds the flow that its cases and undertaker
            // lists rely on.
            WorkflowData.EnsureFlow();
        }

        private static JToken Get(string path)
        {
            // Joins f=json with "?" or "&" depending on whether the path already has a query. For
            // example, "WMGetFlowNode?flowID=3" becomes "...WMGetFlowNode?flowID=3&f=json", and
            // "WFCreateFlow" becomes "...WFCreateFlow?f=json".
            return JToken.Parse(Site.Get(Svc + path + (path.Contains("?") ? "&" : "?") + "f=json"));
        }

        private static JToken Post(string path, object body)
        {
            // Always appends "?f=json", so paths given to Post must not carry a query of their
            // own.
            return JToken.Parse(Site.Post(Svc + path + "?f=json", JsonConvert.SerializeObject(body)));
        }

        private static string Text(string path, object body)
        {
            // Sent without f=json, so the service answers with one XML element. Most case
            // operations leave its text empty on success and put a message there on refusal.
            return XElement.Parse(Site.Post(Svc + path, JsonConvert.SerializeObject(body))).Value;
        }

        private static int Step(string caseNo)
        {
            // Reads the ID0 of the case's row in FLOWDOINGCASE, which is the step the case
            // currently stands at.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
        }

        /// <summary>A case of 测试流程 made by 测试甲 through the mobile form, at 受理.</summary>
        private static string NewCase()
        {
            // The new case number comes back as the answer's text. The check that follows lets
            // callers hand the case on at once from the start activity.
            string caseNo = Text("CreateCase", new { userID = UserA, caseName = ProjectFlowData.Unique("移动案件"), flowID = WorkflowData.FlowId, option = "新建" });
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("受理"));
            return caseNo;
        }

        private static JArray Rows(JToken table)
        {
            // ResultCode must be 200 before the table is read, and the whole answer is put into
            // the failure message. DataList[0] is itself a JSON string and is parsed a second time
            // into the rows.
            Assert.That((int)table["ResultCode"], Is.EqualTo(200), table.ToString());
            return JArray.Parse((string)table["DataList"][0]);
        }

        /// <summary>
        /// Designs a flow from scratch and removes it through the service. The finally block
        /// removes the row by name even when an assertion fails midway.
        /// </summary>
        [Test]
        public void FlowsAreDesignedNodesLinksAndRolesSetAndDeleted()
        {
            string name = ProjectFlowData.Unique("服务设计流程");
            try
            {
                // The first create answers with an empty errMsg. The identical request on the next
                // line must then be refused with the duplicate-name message.
                Assert.That((string)Get("WFCreateFlow?flowID=&flowName=" + Uri.EscapeDataString(name) + "&code=9611&type=0&text=x&timelimit=5&prefix=WS&usedName=&newName=")["say"]["errMsg"], Is.Empty);
                Assert.That((string)Get("WFCreateFlow?flowID=&flowName=" + Uri.EscapeDataString(name) + "&code=9611&type=0&text=x&timelimit=5&prefix=WS&usedName=&newName=")["say"]["errMsg"], Is.EqualTo("流程名称已存在"));
                // With an empty flowName the same operation returns the list of flows in getMe.
                // The new one is picked out by its unique name to learn its ID.
                JToken flow = Get("WFCreateFlow?flowName=")["getMe"].First(f => (string)f["FlowName"] == name);
                int flowId = (int)flow["FlowID"];
                Assert.That((string)flow["Prefix"], Is.EqualTo("WS"));

                // Two nodes, 1 and 2, with NODEVALUE 0 and 1; the link on the next line joins 1 to
                // 2.
                Assert.That(Text("WMUpdateFlowNode", new[] { new { PARENTID = flowId, NODEID = 1, NODENAME = "受理", NODEVALUE = 0, NODEORDER = 1, X = 100, Y = 40 },
                    new { PARENTID = flowId, NODEID = 2, NODENAME = "办结", NODEVALUE = 1, NODEORDER = 2, X = 300, Y = 40 } }), Is.EqualTo("节点更新成功"));
                Assert.That(Text("WMUpdateFlowLink", new[] { new { FlowID = flowId, STNOD = 1, ENDNOD = 2 } }), Is.EqualTo("节点更新成功"));
                Assert.That(Text("WMUpdateFlowUser", new[] { new { flowID = flowId, NodeID = 1, name = "受理岗", usename = "测试甲" } }), Is.EqualTo("用户信息更新成功"));
                // A role name that does not exist makes the update fail. The valid role is set
                // again on the next line because the read below expects exactly one role on node
                // 1.
                Assert.That(Text("WMUpdateFlowUser", new[] { new { flowID = flowId, NodeID = 1, name = "没有这个角色" } }), Is.EqualTo("用户信息更新失败"));
                Assert.That(Text("WMUpdateFlowUser", new[] { new { flowID = flowId, NodeID = 1, name = "受理岗", usename = "测试甲" } }), Is.EqualTo("用户信息更新成功"));

                JToken nodes = Get("WMGetFlowNode?flowID=" + flowId)["getMe"];
                Assert.That(nodes.Select(n => (string)n["NODENAME"]), Is.EqualTo(new[] { "受理", "办结" }));
                Assert.That(nodes.Select(n => (int)n["NODEVALUE"]), Is.EqualTo(new[] { 0, 1 }));
                Assert.That((decimal)nodes[1]["X"], Is.EqualTo(300));
                // The same statusCode is expected here for an unknown flow as for an unknown node
                // further down.
                Assert.That((string)Get("WMGetFlowNode?flowID=-7")["say"]["statusCode"], Is.EqualTo("1001"));

                JToken role = Get("WMGetFlowUser?NodeID=1&FlowID=" + flowId)["getMe"].Single();
                Assert.That((string)role["name"], Is.EqualTo("受理岗"));
                Assert.That((string)role["usename"], Is.EqualTo("测试甲"));
                Assert.That(role["userList"].Select(u => (string)u["name"]), Is.EqualTo(new[] { "测试甲" }));
                Assert.That((string)Get("WMGetFlowUser?NodeID=9&FlowID=" + flowId)["say"]["statusCode"], Is.EqualTo("1001"));

                // The second delete of the same name must report failure, so a delete only
                // succeeds while the flow exists.
                Assert.That((string)Get("WMDeleteFlow?flowName=" + Uri.EscapeDataString(name))["say"]["errMsg"], Is.EqualTo("删除成功"));
                Assert.That((string)Get("WMDeleteFlow?flowName=" + Uri.EscapeDataString(name))["say"]["errMsg"], Is.EqualTo("删除失败"));
            }
            finally
            {
                // Cleans up the row directly even when the service delete already ran, so that
                // reruns with a failed test leave no flow behind.
                WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程名称 = @p0", name);
            }
        }

        [Test]
        public void ACaseOfTheWFFormsIsHandedOnBackDepositedAndFinished()
        {
            // Given nextMenCode, WFCreateCase creates the case and hands it straight on to 审核 for
            // UserB.
            string caseNo = Text("WFCreateCase", new { flowName = "测试流程", userID = UserA, nextMenCode = UserB, caseName = ProjectFlowData.Unique("WF案件"), option = "新建" });
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB));
            // An unknown flow name also yields empty text. For WFCreateCase an empty answer
            // therefore proves nothing, and only the step and holder checks above show that a case
            // was made.
            Assert.That(Text("WFCreateCase", new { flowName = "没有这个流程", userID = UserA, nextMenCode = UserB, caseName = "x" }), Is.Empty);

            int step = Step(caseNo);
            // The deposit opinion is stored in FLOW_DEPOIST keyed by the step ID, and the same ID
            // lifts the deposit again.
            Assert.That(Text("WFCaseDeposit", new { ID0 = step.ToString(), userID = UserB, option = "等材料" }), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 沉淀意见 FROM FLOW_DEPOIST WHERE 案件记录 = @p0", step), Is.EqualTo("等材料"));
            Assert.That(Text("WFCaseUnDeposit", new { ID0 = step.ToString() }), Is.Empty);

            // After the hand-back the case stands at a new 受理 step, so Step is read afresh for the
            // next-activity query and the later hand-over.
            Assert.That(Text("WFCaseHandBack", new { ID0 = Step(caseNo).ToString(), option = "退回补正" }), Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("受理"));
            Assert.That(Get("WFGetNextActives?ID0=" + Step(caseNo)).Select(n => (string)n["Name"]), Is.EqualTo(new[] { "审核" }));
            int again = Step(caseNo);
            Assert.That(Text("WFCaseHandOver", new { ID0 = again.ToString(), nextActiveID = WorkflowData.CheckActivity.ToString(), nextMenCode = UserB, option = "再审" }), Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB));
            // The drawback takes the ID of the step that handed the case on. The check below shows
            // that this same step becomes current again rather than a new one being made.
            Assert.That(Text("WFCaseDrawBack", new { ID0 = again.ToString() }), Is.Empty);
            Assert.That(Step(caseNo), Is.EqualTo(again), "drawn back to the step that handed it on");
            // An ID0 with no step behind it yields the failure message instead of an empty answer.
            Assert.That(Text("WFCaseHandOver", new { ID0 = "-5", nextMenCode = UserB }), Is.EqualTo("获取当前步骤失败"));

            Assert.That(Text("WFCaseFinish", new { ID0 = Step(caseNo).ToString() }), Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.Null);
            // Trace of the steps: 受理 at creation, 审核, hand back to 受理, hand over to 审核, drawn back
            // to the same 受理, then finished. The drawn-back 审核 leaves no record, so the procedure
            // lists 受理, 审核, 受理.
            Assert.That(Rows(Get("WFFetchCaseProcedure?caseNo=" + caseNo)).Select(r => (string)r["步骤名称"]), Is.EqualTo(new[] { "受理", "审核", "受理" }));
        }

        [Test]
        public void ACaseOfTheMobileFormsIsHandedOnBackAndFinished()
        {
            // An empty userID yields empty text, just as success would, and no case is made.
            Assert.That(Text("CreateCase", new { userID = "", caseName = "x", flowID = WorkflowData.FlowId }), Is.Empty);
            string caseNo = NewCase();
            int step = Step(caseNo);
            // Both operations list the single next activity. The first returns it by ID and the
            // second by Name.
            Assert.That(Get("GetNextActives?stepID=" + step).Select(n => (int)n["ID"]), Is.EqualTo(new[] { WorkflowData.CheckActivity }));
            Assert.That(Get("GetNextActives2?stepID=" + step).Select(n => (string)n["Name"]), Is.EqualTo(new[] { "审核" }));
            // The hand-over tree is asked for by step and direction through POST, and by next
            // activity name through GET. Both must list the second test user.
            Assert.That(Post("GetHandoverTree", new { userID = UserA, stepID = step, direction = 1 }).ToString(), Does.Contain("测试乙"));
            Assert.That(Get("GetHandoverTree?stepID=" + step + "&nextActiveName=" + Uri.EscapeDataString("审核")).ToString(), Does.Contain("测试乙"));

            // A missing user is refused with the not-logged-in message before the other fields are
            // looked at.
            Assert.That(Text("CaseHandOver", new { userID = "" }), Is.EqualTo("EX23001:用户未登录或已退出"));
            Assert.That(Text("CaseHandOver", new { userID = UserA, stepID = step, caseNo, flowID = WorkflowData.FlowId, activeID = WorkflowData.StartActivity,
                nextActiveID = WorkflowData.CheckActivity.ToString(), undertakeman = UserB, option = "同意" }), Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));
            // The opinion is stored on the handed-on step's LANDFLOWGLOB row. Only its end is
            // checked, since the stored text may have a prefix.
            Assert.That(WorkflowData.Scalar("SELECT 承办意见 FROM LANDFLOWGLOB WHERE ID0 = @p0", step), Does.EndWith("同意"));

            // The drawback restores the original step ID. A second drawback finds no successor
            // step and is refused.
            Assert.That(Text("CaseDrawBack", new { userID = UserA, stepID = step }), Is.Empty);
            Assert.That(Step(caseNo), Is.EqualTo(step));
            Assert.That(Text("CaseDrawBack", new { userID = UserA, stepID = step }), Is.EqualTo("没有找到此案件步骤的后继步骤信息。"));

            // Without an undertakeman the target is unclear and the hand-over is refused. The next
            // line names the target as "activityID/userID", for example "5/7" for activity 5 and
            // user 7.
            Assert.That(Text("CaseHandOver2", new { userID = UserA, stepID = step }), Is.EqualTo("EX43001:不明确的移交目标"));
            Assert.That(Text("CaseHandOver2", new { userID = UserA, stepID = step, undertakeman = WorkflowData.CheckActivity + "/" + UserB }), Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));
            // UserB hands the case back from the current 审核 step, so it returns to UserA at 受理.
            Assert.That(Text("CaseHandBack", new { userID = UserB, stepID = Step(caseNo), option = "补正" }), Is.Empty);
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserA));

            // In the JSON form, stepID 0 gives a ResultCode of -33001, while a real step gives 200
            // and finishes the case.
            Assert.That((int)Post("CaseFinish2", new { userID = UserB, stepID = 0 })["ResultCode"], Is.EqualTo(-33001));
            Assert.That((int)Post("CaseFinish2", new { userID = UserB, stepID = Step(caseNo) })["ResultCode"], Is.EqualTo(200));
            Assert.That(ProjectFlowData.Step(caseNo), Is.Null);
            // A second case is made because the first is already finished. It is finished through
            // the text form after that form refuses an empty user.
            string other = NewCase();
            Assert.That(Text("CaseFinish", new { userID = "", stepID = Step(other) }), Is.EqualTo("EX23001:用户未登录或已退出"));
            Assert.That(Text("CaseFinish", new { userID = UserA, stepID = Step(other) }), Is.Empty);
            Assert.That(ProjectFlowData.Step(other), Is.Null);
        }

        [Test]
        public void AStepIsHandedOnAtOnceToTheNextActivitysUndertakers()
        {
            string caseNo = NewCase();
            // Neither nextActiveID nor undertakeman is given. The service picks the next activity
            // and hands the step to that activity's undertaker, who is UserB.
            Assert.That(Text("CaseHandOver3", new { userID = UserA, stepID = Step(caseNo), caseNo, flowID = WorkflowData.FlowId, activeID = WorkflowData.StartActivity, option = "同意" }), Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB), "审核岗's user");

            string other = NewCase();
            // The JSON form refuses stepID 0 with ResultCode -33001, the same code CaseFinish2
            // gives.
            Assert.That((int)Post("MobileCaseHandOver", new { userID = UserA, stepID = 0, caseNo = other })["ResultCode"], Is.EqualTo(-33001));
            JToken moved = Post("MobileCaseHandOver", new { userID = UserA, stepID = Step(other), caseNo = other, activeID = WorkflowData.StartActivity,
                nextActiveID = WorkflowData.CheckActivity.ToString(), undertakeman = WorkflowData.CheckActivity + "/" + UserB });
            Assert.That((int)moved["ResultCode"], Is.EqualTo(200));
            // On success the message is empty and ResultCode is 200.
            Assert.That((string)moved["ResultMessage"], Is.Empty);
            Assert.That(ProjectFlowData.Holder(other), Is.EqualTo(WorkflowData.UserB));
        }

        [Test]
        public void ACasesProcedureTimesAndDepositsAreRead()
        {
            string caseNo = NewCase();
            // Only the step, the next activity and the undertaker are given. The caseNo, flowID
            // and activeID fields are left out here.
            Assert.That(Text("CaseHandOver", new { userID = UserA, stepID = Step(caseNo), nextActiveID = WorkflowData.CheckActivity.ToString(), undertakeman = UserB, option = "请审核" }), Is.Empty);
            // After one hand-over there are two records: the first step is done and the 审核 step is
            // still in progress.
            Assert.That(Rows(Get("FetchCaseProcedure?caseNo=" + caseNo)).Select(r => (string)r["办理状态"]), Is.EqualTo(new[] { "已办", "在办" }));
            JArray procedure = Rows(Get("FetchCaseProcedureNew?caseNo=" + caseNo));
            Assert.That((string)procedure[0]["交办意见"], Does.EndWith("请审核"));
            // The handling time is given as text ending in the hours unit. The check on the next
            // line reads the 审核 row's time limit as 1 and not overdue.
            Assert.That((string)procedure[1]["处理时长"], Does.EndWith("小时"));
            JArray times = Rows(Get("GetOverdueTableInfo?caseNo=" + caseNo));
            Assert.That((double)times[1]["时限"], Is.EqualTo(1));
            Assert.That((string)times[1]["是否超期"], Is.EqualTo("否"));
            // Deposited at the 审核 step, so the single deposit row carries that step's name and the
            // given opinion.
            Assert.That(Text("WFCaseDeposit", new { ID0 = Step(caseNo).ToString(), userID = UserB, option = "暂缓" }), Is.Empty);
            JArray deposits = Rows(Get("FetchCaseDepoist?caseNo=" + caseNo));
            Assert.That((string)deposits.Single()["沉淀意见"], Is.EqualTo("暂缓"));
            Assert.That((string)deposits.Single()["步骤名称"], Is.EqualTo("审核"));

            // An empty case number gives ResultCode -100 with the empty-case-number message. An
            // unknown case number for the overdue table still gives 200, with no rows.
            JToken none = Get("FetchCaseDepoist?caseNo=");
            Assert.That((int)none["ResultCode"], Is.EqualTo(-100));
            Assert.That((string)none["ResultMessage"], Is.EqualTo("案件编号为空"));
            Assert.That(Rows(Get("GetOverdueTableInfo?caseNo=none")), Is.Empty);
        }

        [Test]
        public void TheUndertakersOfAFlowsNodesAreListed()
        {
            string flow = Uri.EscapeDataString("测试流程");
            // Both second-node operations, one by flow name alone and one filtered by UserA's
            // role, must include the undertaker of 审核.
            Assert.That(Get("WFGetCaseSecondNodeUndertakemen?flowName=" + flow).ToString(), Does.Contain("测试乙"));
            Assert.That(Get("WFGetSecondNodUndertakemenTreeByRegRole?flowName=" + flow + "&userID=" + UserA).ToString(), Does.Contain("测试乙"));
            string caseNo = NewCase();
            // Here the user ID comes before the operation name in the path, and the list is asked
            // for by case number and activity name.
            Assert.That(Get(UserA + "/handoverUserList?caseNum=" + caseNo + "&activeName=" + Uri.EscapeDataString("受理")).ToString(), Does.Contain("测试乙"));

            JToken men = Get("GetFlowUnderTakeMenNames?flowName=" + flow + "&nodeName=" + Uri.EscapeDataString("审核"));
            // getMe holds plain names rather than objects, so each token is read as a string.
            Assert.That(men["getMe"].Select(m => (string)m), Is.EqualTo(new[] { "测试乙" }));
            JToken none = Get("GetFlowUnderTakeMenNames?flowName=" + flow + "&nodeName=" + Uri.EscapeDataString("没有"));
            // A node name that does not exist gives statusCode 0001 instead of an empty list.
            Assert.That((string)none["say"]["statusCode"], Is.EqualTo("0001"));
        }

        [Test]
        public void TheDataDictionaryIsReadByNodeParentAndValue()
        {
            string top = ProjectFlowData.Unique("工作流字典");
            // Builds three levels under a unique top node with PARENTID -1: 类别, valued 甲类, below
            // it, and 小类, valued 一, below 类别.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (@p0, '', -1, 1)", top);
            int topId = Convert.ToInt32(WorkflowData.Scalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = @p0", top));
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (N'类别', N'甲类', @p0, 1)", topId);
            // The top node has only the one child, so selecting by PARENTID yields 类别's ID.
            int kindId = Convert.ToInt32(WorkflowData.Scalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE PARENTID = @p0", topId));
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (N'小类', N'一', @p0, 1)", kindId);

            string svc = "/MapgisCity_WorkFlow.Code.Common/WorkFlowREST.svc/";
            // With a trailing slash after the user ID, nodeName returns the direct children of the
            // named node.
            JToken items = JToken.Parse(Site.Get(svc + "WorkFlow/" + UserA + "/?nodeName=" + Uri.EscapeDataString(top) + "&f=json"));
            Assert.That(items.Select(i => (string)i["NODENAME"]), Is.EqualTo(new[] { "类别" }));
            // dictionaryValue returns the NODEVALUE of the node with that ID as XML text, and
            // empty text for an ID that does not exist.
            Assert.That(XElement.Parse(Site.Get(svc + "WorkFlow/" + UserA + "/dictionaryValue?dictionaryName=" + Uri.EscapeDataString(top) + "&nodeId=" + kindId)).Value, Is.EqualTo("甲类"));
            Assert.That(XElement.Parse(Site.Get(svc + "WorkFlow/" + UserA + "/dictionaryValue?dictionaryName=" + Uri.EscapeDataString(top) + "&nodeId=-3")).Value, Is.Empty);
            Assert.That(Get(UserA + "/dictionaryValues").Select(i => (string)i["NODENAME"]), Does.Contain(top).And.Contain("小类"));
            // With a parent name given, the values under 类别 of that parent are returned, which
            // here is just 一. With the parent name left empty, nothing is returned.
            Assert.That(Get(UserA + "/dictionaryValues?nodeName=" + Uri.EscapeDataString("类别") + "&parentNodeName=" + Uri.EscapeDataString(top)).Select(i => (string)i["NODEVALUE"]), Is.EqualTo(new[] { "一" }));
            Assert.That(Get(UserA + "/dictionaryValues?nodeName=" + Uri.EscapeDataString("类别") + "&parentNodeName="), Is.Empty);

            // Names are passed comma-separated, and one entry comes back per name in the same
            // order. An unknown name still gets an entry, with an empty childList.
            JToken lists = JToken.Parse(Site.Get(svc + "GetDataDictionaryList?nodeNameArr=" + Uri.EscapeDataString(top + ",没有这个节点") + "&f=json"));
            Assert.That(lists.Select(l => (string)l["parentNODENAME"]), Is.EqualTo(new[] { top, "没有这个节点" }));
            Assert.That(lists[0]["childList"].Select(i => (string)i["NODEVALUE"]), Is.EqualTo(new[] { "甲类" }));
            Assert.That(lists[1]["childList"], Is.Empty);
        }

        [Test]
        public void AttachmentsAreAddedAndSystemMenusListed()
        {
            string file = ProjectFlowData.Unique("附件") + ".jpg";
            // A stored attachment answers "1". The path is then checked in CIV_COMMON_ATTACHMENT,
            // keyed by the unique file name.
            Assert.That(Text(UserA + "/Attachment", new { fileName = file, fileSize = 12.5, createTime = "2024-01-02 10:00:00", userid = UserA, path = "工作流/附件" }), Is.EqualTo("1"));
            Assert.That(WorkflowData.Scalar("SELECT path FROM CIV_COMMON_ATTACHMENT WHERE fileName = @p0", file), Is.EqualTo("工作流/附件"));
            // A fileSize that cannot be read as a number must fail with an HTTP error status. The
            // response is disposed by the using block.
            using (var bad = Site.Send("POST", Svc + UserA + "/Attachment", "{\"fileSize\":\"大\"}"))
                Assert.That((int)bad.StatusCode, Is.GreaterThanOrEqualTo(400), "a size that is no number");

            string system = ProjectFlowData.Unique("执法监督");
            // A unique system node under PARENTID -1 gets two menus, with 案件受理 at ORDERID 2 and
            // 案件审核 at ORDERID 1.
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, ORDERID) VALUES (@p0, -1, 1)", system);
            object systemId = WorkflowData.Scalar("SELECT NODEID FROM SYSMENUTREE WHERE NODENAME = @p0", system);
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, ORDERID) VALUES (N'案件受理', @p0, 2)", systemId);
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, ORDERID) VALUES (N'案件审核', @p0, 1)", systemId);
            JToken menus = Post("SystemMenu", new { systemType = system });
            // Menus come back in ORDERID order, so 案件审核 comes first even though it was inserted
            // second.
            Assert.That(menus.Select(m => (string)m["flowName"]), Is.EqualTo(new[] { "案件审核", "案件受理" }));
            Assert.That(menus.Select(m => (string)m["Count"]), Is.All.EqualTo("0"));
            // An unknown system type gives an empty list rather than an error.
            Assert.That(Post("SystemMenu", new { systemType = "没有这个系统" }), Is.Empty);
        }
    }
}
