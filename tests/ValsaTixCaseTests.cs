/*
 * Drives one contact-form case through its flow with the WorkFlow calls and checks the open step
 * after each move. ContactCase opens a case, and StepOf reads its current step id, which changes
 * with every move and so is read again before each call that needs it. The tests cover hand-over,
 * hand-back, suspension, finishing and cancelling, then the trees of people a step can go to, and
 * finally a project's files stored, listed and deleted.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's case steps (WorkFlow/...) and project files, on a contact form's case (工程联系单: 受理 → 审核 → 复核).</summary>
    public partial class ValsaTixTests
    {
        /// <summary>A contact form of the project sent on: its case, at 审核 with 测试乙.</summary>
        internal static string ContactCase(int project)
        {
            // The contact-list row is written straight to its table, and CreatePrjContactFlow then
            // turns it into a case sent on to UserB. The reply's first element is the case number
            // that StepOf and the step checks key on.
            int contact = ValsaTixData.Record("CIV_RENTELIN_PROJECT_CONTACT_LIST", "PROJECTID, LAUNCHMAN, LAUNCHMANID, CONTENT", project, "测试甲", WorkflowData.UserA, "改线");
            return (string)Me(Post("VisaManage/" + UserA + "/CreatePrjContactFlow", new { ID = contact, ProjectID = project, NextUserID = UserB }))[0];
        }

        internal static int StepOf(string caseNo)
        {
            // Reads the case's open step id from FLOWDOINGCASE. Each hand-over, hand-back or new
            // case gives a new id, so callers read it again rather than reuse an old one.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
        }

        [Test]
        public void ACasesStepIsHandedOnBackDepositedFinishedAndCancelled()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("工程联系单", 9611, "受理", "审核", "复核");
            string caseNo = ContactCase(project);
            int step = StepOf(caseNo);

            // From 审核 the only next step is 复核. Asking for 办结 as the next step gives an empty
            // list, because the flow has no such step.
            JArray next = (JArray)Get("WorkFlow/GetNextActives?stepID=" + step + "&nextBizActiveName=");
            Assert.That(next.Select(n => (string)n["Name"]), Is.EqualTo(new[] { "复核" }));
            Assert.That((int)next[0]["UnionFlag"], Is.EqualTo(1));
            Assert.That(Get("WorkFlow/GetNextActives?stepID=" + step + "&nextBizActiveName=办结"), Is.Empty);
            Assert.That(Post("WorkFlow/GetHandoverTree", new { stepID = step, direction = 1, nextActiveID = "" }).ToString(), Does.Contain("测试乙"));

            // A request with no user and step id 0 is rejected before anything moves.
            Assert.That((string)Post("WorkFlow/CaseHandOver", new { userID = "", stepID = 0 }), Is.EqualTo("数据请求错误"));
            // undertakeman joins the receiving activity id and the user id with "/". 961103 is the
            // third id SystemFlows lists for this flow, the 复核 step. An empty reply means the move
            // succeeded.
            Assert.That((string)Post("WorkFlow/CaseHandOver", new { userID = UserB, stepID = step, CaseNO = caseNo, undertakeman = "961103/" + UserB, direction = 1, opinion = "同意", flowName = "工程联系单", activeName = "审核" }), Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("复核"));
            // The hand-back needs the fresh step id, because the hand-over gave the case a new
            // one. It returns the case to 审核.
            Assert.That((string)Post("WorkFlow/CaseHandBack", new { stepID = StepOf(caseNo), opinion = "退回补正" }), Is.Null.Or.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));
            // Each move adds a row to the procedure, so the trail reads 受理, 审核, 复核 and then 审核
            // again.
            Assert.That(Rows(Get("WorkFlow/FetchCaseProcedure?caseNo=" + caseNo)).Select(r => (string)r["步骤名称"]), Is.EqualTo(new[] { "受理", "审核", "复核", "审核" }));
            Assert.That(Get("WorkFlow/FetchCaseProcedure?caseNo=")["DataList"], Is.Null.Or.Empty);

            // Read again because the hand-back opened a new step. The suspension record is keyed
            // by this id in 案件记录.
            step = StepOf(caseNo);
            Assert.That((string)Post("WorkFlow/CaseDeposit", new { userID = UserB, stepID = step, opinion = "等材料" }), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 沉淀意见 FROM FLOW_DEPOIST WHERE 案件记录 = @p0", step), Is.EqualTo("等材料"));
            // Failures come back as text that begins with a fixed message, so only that prefix is
            // checked.
            Assert.That((string)Post("WorkFlow/CaseDeposit", new { userID = UserB, stepID = 0 }), Does.StartWith("挂起案卷失败"));
            Assert.That((string)Post("WorkFlow/CaseUnDeposit", new { stepID = step }), Is.Empty);
            Assert.That((string)Post("WorkFlow/CaseUnDeposit", new { stepID = 0 }), Does.StartWith("取消挂起失败"));

            // CaseHandOver2 takes the same hand-over as a URL-encoded form instead of JSON. The
            // Chinese values are escaped, and activeID 961102 is the current 审核 step.
            string form = "CaseNo=" + caseNo + "&projectID=" + project + "&activeID=961102&ActiveName=" + Uri.EscapeDataString("审核") + "&direction=1&flowID=9611&flowName=" + Uri.EscapeDataString("工程联系单") +
                          "&nextActiveName=" + Uri.EscapeDataString("复核") + "&opinion=" + Uri.EscapeDataString("同意") + "&stepID=" + step + "&undertakeman=961103/" + UserB + "&userID=" + UserB + "&userTrueName=x";
            Assert.That((string)Parse("CaseHandOver2", Site.Post(Svc + "WorkFlow/CaseHandOver2?f=json", form, "application/x-www-form-urlencoded")), Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("复核"));

            Assert.That((string)Post("WorkFlow/CaseFinish", new { stepID = 1 }), Is.EqualTo("数据请求错误"));
            Assert.That((string)Post("WorkFlow/CaseFinish", new { stepID = StepOf(caseNo), CaseNO = caseNo, projectID = project.ToString(), opinion = "同意", flowName = "工程联系单", activeName = "复核" }), Is.Empty);
            // A finished case has no open step left, and its row in the project case-flow table is
            // flagged finished.
            Assert.That(ProjectFlowData.Step(caseNo), Is.Null);
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT FinishFlag FROM CIV_RENTELIN_PROJECT_CASEFLOW WHERE CaseNO = @p0", caseNo)), Is.EqualTo(1));

            // A second, untouched case is needed because the first one is finished. Cancelling it
            // also leaves no open step.
            string other = ContactCase(project);
            Assert.That((string)Post("WorkFlow/CaseCancel", new { stepID = 0 }), Is.EqualTo("注销失败:原因是错误的步骤ID"));
            Assert.That((string)Post("WorkFlow/CaseCancel", new { stepID = StepOf(other) }), Is.Empty);
            Assert.That(ProjectFlowData.Step(other), Is.Null);
        }

        [Test]
        public void TheFlowsTreesOfTheUnitsAndHandOverFiltersAreGiven()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("工程联系单", 9611, "受理", "审核", "复核");
            string caseNo = ContactCase(project);
            int step = StepOf(caseNo);
            // 复核 is open to 测试乙's unit too: the hand-over filters keep units (not roles) and their people of the role given.
            int unit = ValsaTixData.Units();
            // Gives activity 961103 to the organisation two past the id that Units returns.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (961103, @p0)", unit + 2);

            JToken flows = Get("WorkFlow/SystemFlows?systemName=工程");
            JToken contact = flows["ChildNodes"].Single(f => (string)f["Text"] == "工程联系单");
            // The flow's node is found by its text, and its Value lists the flow's activity ids in
            // step order.
            Assert.That((string)contact["Value"], Is.EqualTo("961101,961102,961103"));
            Assert.That(Get("WorkFlow/SystemFlows?systemName=无此系统")["ChildNodes"], Is.Empty);

            Assert.That(Post("WorkFlow/PriveligeTree", new { projectID = project.ToString(), flowName = "工程联系单" }).ToString(), Does.Contain("测试乙"));
            Assert.That(Post("WorkFlow/PriveligeTree", new { projectID = "", flowName = "工程联系单" }).Type, Is.EqualTo(JTokenType.Null));
            JToken filtered = Post("WorkFlow/GetHandoverFilterTree", new { stepID = step, direction = 1, nextActiveID = "", projectID = project.ToString(), flowName = "工程联系单", activeName = "复核" });
            Assert.That(filtered.ToString(), Does.Contain("测试乙"));
            JToken hf = Post("WorkFlow/GetHandoverFilterHFTree", new { userID = UserB, projectID = project.ToString(), stepID = step, direction = 1, nextActiveName = "复核" });
            Assert.That(hf.ToString(), Does.Contain("测试乙"));
            // Naming a step the flow doesn't have leaves UserB out of the tree.
            Assert.That(Post("WorkFlow/GetHandoverFilterHFTree", new { userID = UserB, projectID = project.ToString(), stepID = step, direction = 1, nextActiveName = "无此节点" }).ToString(), Does.Not.Contain("测试乙"));
            string form = "FilterDefaultDepart=&FilterDefaultRole=&FilterTopDepart=&HasHideDepart=0&activeID=961102&caseNo=" + caseNo + "&flowID=9611&nextActiveID=&nextActiveName=" + Uri.EscapeDataString("复核") +
                          "&projectID=" + project + "&stepID=" + step + "&undertakeman=&userID=" + UserB + "&userTrueName=x";
            // The form variant of the same query, with empty filter settings, still reaches UserB.
            Assert.That(Parse("HFTree2", Site.Post(Svc + "WorkFlow/GetHandoverFilterHFTree2?f=json", form, "application/x-www-form-urlencoded")).ToString(), Does.Contain("测试乙"));
            string start = Post("StartManage/" + UserA + "/GetStartHandoverTree", new { flowName = "工程联系单", activeName = "审核", projectID = project.ToString() }).ToString();
            Assert.That(start, Does.Contain("测试乙").And.Not.Contain("测试甲"), "the people of the step's role (审核岗)");

            // Messages are sent as an array. An empty reply means they were stored, and the
            // content is then found by case number.
            string sent = (string)Post("WorkFlow/CaseSendMessage", new { FlowMessages = new[] { new { ProjectID = project.ToString(), CONTENT = "请复核", SENDER = "测试甲", SENDERID = UserA, RECEIVEMAN = "测试乙", RECEIVEMANID = UserB, CASENO = caseNo } } });
            Assert.That(sent, Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT CONTENT FROM CIV_RENTELIN_PROJECT_MESSAGE WHERE CASENO = @p0", caseNo), Is.EqualTo("请复核"));
        }

        [Test]
        public void AProjectsFilesAreKeptListedAndDeleted()
        {
            int project = ValsaTixData.Project("在建");
            // Both files are saved in one call. The reply's first element is their new ids joined
            // by commas, in the order posted, which is why ids[1] is the photo below.
            JToken saved = Post("AttachmentIn", new[]
            {
                new { ProjectID = project.ToString(), FileType = "开工报告", FileName = "报告.pdf", FileSize = "12", FilePath = "files/g-1/报告.pdf", Uploader = "测试甲", FileCode = "K1" },
                new { ProjectID = project.ToString(), FileType = "事件上报", FileName = "现场.jpg", FileSize = "30", FilePath = "files/g-2/现场.jpg", Uploader = "测试甲", FileCode = "K2" },
            });
            string[] ids = ((string)Me(saved)[0]).Split(',');
            Assert.That(ids.Length, Is.EqualTo(2));
            Assert.That(Me(Post("AttachmentIn", new object[0]), "EX21001")[0].ToString(), Is.Empty);

            JToken file = Me(Get("AttachmentOut?projectID=" + project + "&fileType=开工报告")).Single();
            Assert.That((string)file["FileName"], Is.EqualTo("报告.pdf"));
            Assert.That((string)file["FilePath"], Is.EqualTo("files/g-1/报告.pdf"));
            Assert.That(Me(Get("AttachmentOut?projectID=" + project + "&fileType="), "Ex21001"), Is.Empty);
            // For 事件上报发起 the GUID is the folder in the file's path. For 事件上报查看 it is a comma list
            // of full paths, where an entry like none matches nothing, so exactly one record comes
            // back.
            Assert.That((string)Me(Get("AttachmentOut2?flag=事件上报发起&GUID=g-2")).Single()["FileName"], Is.EqualTo("现场.jpg"));
            Assert.That((string)Me(Get("AttachmentOut2?flag=事件上报查看&GUID=files/g-2/现场.jpg,none")).Single()["ID"], Is.EqualTo(ids[1]));
            Assert.That(Me(Get("AttachmentOut2?flag=&GUID=g-2"), "Ex21001"), Is.Empty);
            Assert.That(Me(Get("AttachmentToOut?IDS=" + string.Join(",", ids))).Count, Is.EqualTo(2));
            Assert.That(Me(Get("AttachmentToOut?IDS="), "EX21001"), Is.Empty);

            // Delete reports 1 for a removed record and -1 when no id is given, and the deleted
            // file no longer lists for its project.
            Assert.That((int)Me(Get("AttachmentDel?ID=" + ids[0]))[0], Is.EqualTo(1));
            Assert.That(Me(Get("AttachmentOut?projectID=" + project + "&fileType=开工报告")), Is.Empty);
            Assert.That((int)Me(Get("AttachmentDel?ID="), "EX21001")[0], Is.EqualTo(-1));
        }

        /// <summary>
        /// Checks that ResultCode is 200, then parses DataList's first element, which holds the
        /// rows as a JSON string, into an array.
        /// </summary>
        private static JArray Rows(JToken table)
        {
            Assert.That((int)table["ResultCode"], Is.EqualTo(200), table.ToString());
            return JArray.Parse((string)table["DataList"][0]);
        }
    }
}
