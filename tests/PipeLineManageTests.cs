/*
 * Drives the PipeLineManageREST service end to end and checks what it writes against SQL Server
 * queries made on the side. Box and Cases build the paged list URLs for a user's case boxes, so a
 * test can find its own case by a unique project name. The workflow tests need EnsureFlow to run
 * first, then approve a project and hand its step on; later assertions read the state this leaves
 * in each user's boxes. The other tests create projects, bid sections, fees, application cases and
 * material rows by service call or direct insert, then read them back as lists and totals.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 163 MapgisCity_GCGL_GL_PipeLine (Services/MapgisCity_GCGL_GL_PipeLine/REST/PipeLineManageREST.svc): a pipeline project
    /// approved into its type's flow, kept, listed in its user's boxes and its case handed on; its bid sections and mobile
    /// events; the fees paid out and taken in; the material store.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PipeLineManageTests
    {
        private const string Svc = "/Services/MapgisCity_GCGL_GL_PipeLine/REST/PipeLineManageREST.svc/";

        private static XElement[] Box(string box, int user, string name)
        {
            // The project name is URL-escaped, and the other filters are left empty, so only the
            // unique name narrows the box to this test's case; the first page of 10 is read.
            return All(Xml(Site.Get(Svc + "PipeLine/" + user + "/" + box + "?projectName=" + Uri.EscapeDataString(name) + "&projectNo=&pageSize=10&pageIndex=1&sortFields=&direction=&activeName=")), "ProjectCaseInfo");
        }

        [Test]
        public void AProjectIsApprovedKeptListedAndHandedOn()
        {
            // EnsureFlow has to run before approval, because the project type given is the name of
            // the flow it prepares, and approval into a type with no flow fails with 1019.
            EnsureFlow();
            string name = ProjectFlowData.Unique("管线工程");
            XElement made = Xml(Site.Post(Svc + "PipeLine/" + UserA + "/PipeProjectApproval", "{\"ProjectName\":\"" + name + "\",\"ProjectType\":\"测试流程\",\"ProjectAddr\":\"解放路\"}"));
            Assert.That(V(made, "statusCode"), Is.EqualTo("0000"), V(made, "errMsg"));
            // A new project number begins with the flow id followed by the current year, so the
            // test checks only that prefix.
            Assert.That(V(Xml(Site.Get(Svc + "PipeLine/" + UserA + "/GainProjectNo?projectType=" + Uri.EscapeDataString("测试流程"))), "getMe"), Does.StartWith(FlowId + DateTime.Now.Year.ToString()));
            // The project id is read from the table by its unique name, for the modify and
            // read-back calls below.
            string id = Convert.ToString(Scalar("SELECT PROJECTID FROM CIV_GLGD_PIPELINEPRO_MAIN WHERE PROJECTNAME = @p0", name));

            // Modify changes only the fields it is sent; the read-back still has the type from
            // approval together with the new address and budget.
            XElement modified = Xml(Site.Post(Svc + "PipeApprovalModify", "{\"ProjectID\":" + id + ",\"ProjectName\":\"" + name + "\",\"ProjectAddr\":\"中山路\",\"ProjectBudget\":\"300万\"}"));
            Assert.That(V(modified, "statusCode"), Is.EqualTo("0000"), V(modified, "errMsg"));
            XElement kept = Xml(Site.Get(Svc + "PipeApproval/Infos?projectID=" + id));
            Assert.That(new[] { V(kept, "ProjectName"), V(kept, "ProjectAddr"), V(kept, "ProjectBudget"), V(kept, "ProjectType") }, Is.EqualTo(new[] { name, "中山路", "300万", "测试流程" }));
            // ProjectID 0 matches no project and gives statusCode 3001.
            Assert.That(V(Xml(Site.Post(Svc + "PipeApprovalModify", "{\"ProjectID\":0,\"ProjectAddr\":\"x\"}")), "statusCode"), Is.EqualTo("3001"), "no project");

            XElement doing = Box("DoingBox", UserA, name).Single();
            Assert.That(V(doing, "ActiveName"), Is.EqualTo("受理"));
            // The handover names the next activity and its user as activity/user in undertakeman;
            // direction 1 moves the case forward, and the same body serves the tree query and the
            // handover.
            string step = "{\"stepID\":" + V(doing, "StepID") + ",\"direction\":1,\"undertakeman\":\"" + CheckActivity + "/" + UserB + "\",\"opinion\":\"同意\"}";
            Assert.That(Site.Post(Svc + "WorkFlow/GetHandoverTree", step), Does.Contain("审核"));
            // A successful handover answers with an empty value; a failed one would carry a
            // message.
            Assert.That(Xml(Site.Post(Svc + "WorkFlow/CaseHandOver", step)).Value, Is.Empty);
            // After the handover the first user's case sits in DoneBox at the step it left, and
            // the second user's DoingBox holds it at the next step.
            Assert.That(Box("DoneBox", UserA, name).Select(c => V(c, "ActiveName")), Is.EqualTo(new[] { "受理" }));
            Assert.That(Box("DoingBox", UserB, name).Select(c => V(c, "ActiveName")), Is.EqualTo(new[] { "审核" }));
            Assert.That(Site.Get(Svc + "WorkFlow/FetchCaseProcedure?caseNo=" + Uri.EscapeDataString(V(doing, "CaseNO"))), Does.Contain("受理").And.Contain("审核"));

            Assert.That(V(Xml(Site.Post(Svc + "PipeLine/" + UserA + "/PipeProjectApproval", "{\"ProjectName\":\"" + name + "\",\"ProjectType\":\"无此流程\"}")), "statusCode"), Is.EqualTo("1019"), "a type without a flow");
            // stepID 0 matches no step, so finishing and depositing both answer the request-error
            // text.
            Assert.That(Xml(Site.Post(Svc + "WorkFlow/CaseFinish", "{\"stepID\":0}")).Value, Is.EqualTo("数据请求错误"), "no step");
            Assert.That(Xml(Site.Post(Svc + "WorkFlow/CaseDeposit", "{\"stepID\":0}")).Value, Is.EqualTo("数据请求错误"), "no step");
        }

        private static XElement[] Cases(string box, string query)
        {
            return All(Xml(Site.Get(Svc + "PipeLine/" + UserA + "/" + box + "?" + query + "&pageSize=10&pageIndex=1&sortFields=&direction=&activeName=")), "ProjectCaseInfo");
        }

        [Test]
        public void ProjectsCasesAreListedByTheirStateAndSuspended()
        {
            EnsureFlow();
            string name = ProjectFlowData.Unique("管线挂起");
            // by filters a box by project name; open filters ProjectCase by abstract and flow type
            // with no time limit; the two filter strings take different parameters.
            string by = "projectName=" + Uri.EscapeDataString(name) + "&projectNo=";
            string open = "projectAbstract=" + Uri.EscapeDataString(name) + "&projectStatus=&projectType=" + Uri.EscapeDataString("测试流程") + "&startTime=&endTime=";
            Assert.That(V(Xml(Site.Post(Svc + "PipeLine/" + UserA + "/PipeProjectApproval", "{\"ProjectName\":\"" + name + "\",\"ProjectType\":\"测试流程\"}")), "statusCode"), Is.EqualTo("0000"));
            string step = V(Box("DoingBox", UserA, name).Single(), "StepID");
            Assert.That(Xml(Site.Post(Svc + "WorkFlow/CaseHandOver", "{\"stepID\":" + step + ",\"direction\":1,\"undertakeman\":\"" + CheckActivity + "/" + UserB + "\",\"opinion\":\"同意\"}")).Value, Is.Empty);

            XElement all = Cases("AllCase", by).Single();
            Assert.That(new[] { V(all, "ActiveName"), V(all, "CaseState"), V(all, "FlowName") }, Is.EqualTo(new[] { "审核", "进行中", "测试流程" }));
            // JustProject still lists the project because it has no bid section yet.
            Assert.That(Cases("JustProject", by), Has.Length.EqualTo(1), "no bid section yet");
            Assert.That(Cases("ProjectCase", open), Has.Length.EqualTo(1));
            // NodeIDone gives the activities a user has handled on the project: the first user did
            // the first step, and the second user has done nothing yet.
            Assert.That(All(Xml(Site.Get(Svc + "NodeIDone?userID=" + UserA + "&projectID=" + V(all, "ProjectID") + "&bidID=")), "string").Select(e => e.Value), Is.EqualTo(new[] { "受理" }));
            Assert.That(All(Xml(Site.Get(Svc + "NodeIDone?userID=" + UserB + "&projectID=" + V(all, "ProjectID") + "&bidID=")), "string"), Is.Empty, "not done by the other");

            // The same body suspends and resumes the case, so resuming reverses exactly the
            // suspension made here.
            string held = "{\"stepID\":" + V(all, "StepID") + ",\"userID\":\"" + UserB + "\",\"opinion\":\"缓建\"}";
            Assert.That(Xml(Site.Post(Svc + "WorkFlow/CaseDeposit", held)).Value, Is.Empty);
            XElement deposited = Cases("Deposit", by).Single();
            // A suspended case shows its state, the opinion and the depositing user in the Deposit
            // box, and it drops out of the open ProjectCase list until it is resumed.
            Assert.That(new[] { V(deposited, "CaseState"), V(deposited, "DepoistOpinion"), V(deposited, "DepoistMen") }, Is.EqualTo(new[] { "挂起", "缓建", "测试乙" }));
            Assert.That(Cases("ProjectCase", open), Is.Empty, "suspended");
            Assert.That(All(Xml(Site.Get(Svc + "PipeLine/" + UserA + "/ActiveNames?whereType=1")), "activeName").Select(e => e.Value), Does.Contain("审核"));
            Assert.That(Xml(Site.Post(Svc + "WorkFlow/CaseUnDeposit", held)).Value, Is.Empty);
            // Resuming empties the Deposit box for this name and puts the case back in
            // ProjectCase.
            Assert.That(Cases("Deposit", by), Is.Empty);
            Assert.That(Cases("ProjectCase", open), Has.Length.EqualTo(1));
        }

        [Test]
        public void AProjectsBidSectionsAreAddedAndRemovedAndItsMobileEventsListedAndRemoved()
        {
            string name = ProjectFlowData.Unique("管线标段");
            int[] ids = PipeLineAndroidTests.Project(name);
            string sections = Svc + "PipeLine/" + UserA + "/AllBidSection?projectID=" + ids[0];
            Assert.That(V(Xml(Site.Post(Svc + "NewBidSection", "{\"ProjectID\":\"" + ids[0] + "\",\"BidSectionName\":\"二标段\"}")), "statusCode"), Is.EqualTo("0000"));
            // A bid section without a name is refused with 3001 and adds nothing, so the list
            // still has two sections.
            Assert.That(V(Xml(Site.Post(Svc + "NewBidSection", "{\"ProjectID\":\"" + ids[0] + "\"}")), "statusCode"), Is.EqualTo("3001"), "no name");
            XElement[] listed = All(Xml(Site.Get(sections)), "BidSectionCaseInfo");
            // Sections are listed in the order they were added; the first is the one the project
            // helper made, with id ids[1].
            Assert.That(listed.Select(b => V(b, "BidSectionName") + "/" + V(b, "ProjectName")), Is.EqualTo(new[] { "一标段/" + name, "二标段/" + name }));
            Assert.That(V(listed[0], "BidSectionID"), Is.EqualTo(ids[1].ToString()));
            string second = "{\"ProjectID\":\"" + ids[0] + "\",\"BidSectionID\":\"" + V(listed[1], "BidSectionID") + "\"}";
            Assert.That(V(Xml(Site.Post(Svc + "DelBidSection", second)), "statusCode"), Is.EqualTo("0000"));
            // Deleting the same section a second time answers 1004, the same code as for a mobile
            // event that is already gone.
            Assert.That(V(Xml(Site.Post(Svc + "DelBidSection", second)), "statusCode"), Is.EqualTo("1004"), "removed already");
            Assert.That(All(Xml(Site.Get(sections)), "BidSectionCaseInfo").Length, Is.EqualTo(1));
            // The event is inserted straight into the table, and SCOPE_IDENTITY returns its id for
            // the delete call.
            int ev = Convert.ToInt32(Scalar("INSERT INTO CIV_GLGD_PIPELINEPRO_EVENT_INFO (PROJECTID, BIDSECTIONID, TYPE, DETAIL, REPORTTIME, EXIST) VALUES (@p0, @p1, N'监管', N'回填不实', GETDATE(), 1); SELECT SCOPE_IDENTITY()", ids[0], ids[1]));
            string events = Svc + "Construction/MobileEvents?projectID=" + ids[0] + "&bidID=" + ids[1];
            Assert.That(All(Xml(Site.Get(events)), "MobileEvents").Select(e => V(e, "Detail")), Is.EqualTo(new[] { "回填不实" }));
            Assert.That(V(Xml(Site.Post(Svc + "Construction/DelMobileEvents", "{\"ID\":\"" + ev + "\"}")), "statusCode"), Is.EqualTo("0000"));
            Assert.That(All(Xml(Site.Get(events)), "MobileEvents"), Is.Empty);
            Assert.That(V(Xml(Site.Post(Svc + "Construction/DelMobileEvents", "{\"ID\":\"" + ev + "\"}")), "statusCode"), Is.EqualTo("1004"), "removed already");
        }

        [Test]
        public void FeesPaidOutAndTakenInAreKeptSummedAndDeleted()
        {
            // A unique project key keeps these fee rows apart from those of earlier runs, so the
            // counts and sums cover only this test.
            string project = ProjectFlowData.Unique("P");
            foreach (string money in new[] { "12.5", "7.5" })
                Assert.That(V(Xml(Site.Post(Svc + "ProjectFeeManage/AddOrUpdateProjectPayoutFee", "{\"ID\":\"0\",\"ProjectID\":\"" + project + "\",\"PayoutType\":\"材料款\",\"Money\":\"" + money + "\",\"ReceiveDepartment\":\"甲\"}")), "statusCode"), Is.EqualTo("0000"));
            string list = Svc + "ProjectFeeManage/GetPayoutFeeList?projectID=" + project + "&payoutType=&receiveDepartment=&pageSize=10&pageIndex=1&sortFields=ID&direction=desc";
            XElement paid = Xml(Site.Get(list));
            // Two payouts of 12.5 and 7.5 give totalRcdNum 2 and statisticNum1 20.
            Assert.That(new[] { V(paid, "totalRcdNum"), V(paid, "statisticNum1"), V(paid, "statusCode") }, Is.EqualTo(new[] { "2", "20", "0000" }));
            // The list is sorted by ID descending, so Last picks the lower ID, the fee added first
            // (12.5).
            string first = All(paid, "PayoutFeeInfo").Select(f => V(f, "ID")).Last();
            // An update with the ID changes that row only; 12.5 becomes 2.5, so the sum is 2.5 +
            // 7.5 = 10.
            Assert.That(V(Xml(Site.Post(Svc + "ProjectFeeManage/AddOrUpdateProjectPayoutFee", "{\"ID\":\"" + first + "\",\"PayoutType\":\"施工款\",\"Money\":\"2.5\"}")), "statusCode"), Is.EqualTo("0000"));
            Assert.That(V(Xml(Site.Get(list)), "statisticNum1"), Is.EqualTo("10"));
            // Delete answers 1 when a fee was removed and -1 when none matches, as feeId -1 shows.
            Assert.That(Xml(Site.Get(Svc + "ProjectFeeManage/DeleteProjectPayoutFee?feeId=" + first)).Value, Is.EqualTo("1"));
            Assert.That(Xml(Site.Get(Svc + "ProjectFeeManage/DeleteProjectPayoutFee?feeId=-1")).Value, Is.EqualTo("-1"), "no fee");
            Assert.That(V(Xml(Site.Get(list)), "totalRcdNum"), Is.EqualTo("1"));

            Assert.That(V(Xml(Site.Post(Svc + "ProjectFeeManage/AddOrUpdateProjectIncomeFee", "{\"ID\":\"0\",\"ProjectID\":\"" + project + "\",\"IncomeType\":\"工程款\",\"Money\":\"30\",\"PayoutDepartment\":\"乙\"}")), "statusCode"), Is.EqualTo("0000"));
            XElement taken = Xml(Site.Get(Svc + "ProjectFeeManage/GetIncomeFeeList?projectID=" + project + "&incomeType=&payoutDepartment=" + Uri.EscapeDataString("乙") + "&pageSize=10&pageIndex=1&sortFields=ID&direction=desc"));
            // The income list is filtered by paying department, and its single row gives both the
            // total and the fields of that row.
            Assert.That(new[] { V(taken, "totalRcdNum"), V(taken, "statisticNum1"), V(taken, "IncomeType"), V(taken, "statusCode") }, Is.EqualTo(new[] { "1", "30", "工程款", "0000" }));
            Assert.That(Xml(Site.Get(Svc + "ProjectFeeManage/DeleteProjectIncomeFee?feeId=" + V(taken, "ID"))).Value, Is.EqualTo("1"));
        }
        /// <summary>A finished case of 桂林管道审批申请 on the project's bid section, filling the form given (its case number).</summary>
        private static string ApplicationCase(int[] ids, string form, int finished)
        {
            // Each call deletes and re-inserts the flow row, so the flow exists exactly once
            // however many cases are made.
            const int Flow = 16301, Step = 16301000;
            string caseNo = ProjectFlowData.Unique("GL");
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", Flow);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, N'桂林管道审批申请', 1)", Flow);
            // finished goes into FinishFlag, and form names the table whose rows belong to the
            // case; the queries below match both.
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_CASEFLOW (ProjectID, BIDSECTIONID, CaseNO, FinishFlag, TABLENAME) VALUES (@p0, @p1, @p2, @p3, @p4)", ids[0], ids[1], caseNo, finished, form);
            // ID0 is Step plus the current row count of the case-flow table, which grows with
            // every call: if the table was empty before, the first call gives 16301001 and the
            // second 16301002.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 承办时间) VALUES (@p0 + (SELECT COUNT(*) FROM CIV_GLGD_PIPELINEPRO_CASEFLOW), @p1, @p2, GETDATE())", Step, caseNo, Flow);
            Execute("INSERT INTO FLOW_CASEINFO (案件编号, 流程ID, 开始时间, 办结时间) VALUES (@p0, @p1, GETDATE(), GETDATE())", caseNo, Flow);
            return caseNo;
        }

        [Test]
        public void FinishedPaymentAndWaterApplicationsAreListedWithTheirSums()
        {
            string name = ProjectFlowData.Unique("管线统计");
            int[] ids = PipeLineAndroidTests.Project(name);
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_APPLY_PAYMENT (案件编号, 类型, 本期申请拨款, 实付金额, 申请日期) VALUES (@p0, N'材料款', '100', '90', '2026-03-01')", ApplicationCase(ids, "材料款支付表", 1));
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_APPLY_PAYMENT (案件编号, 类型, 本期申请拨款, 实付金额, 申请日期) VALUES (@p0, N'材料款', '50', '50', '2026-03-02')", ApplicationCase(ids, "材料款支付表", 0));
            XElement paid = Xml(Site.Get(Svc + "QueryStatistic/GetProjectProgressPaymentList?projectName=" + Uri.EscapeDataString(name) + "&projectNo=&applyStartDate=&applyEndDate=&type=&pageSize=10&pageIndex=1&sortFields=PROJECTID&direction=desc"));
            // Two payment cases are made, but only the one with FinishFlag 1 is listed; the
            // unfinished one (0) is left out.
            Assert.That(All(paid, "ProjectProgressPayment").Select(p => V(p, "ProjectName") + "/" + V(p, "BidSectionName")), Is.EqualTo(new[] { name + "/一标段" }), "the unfinished case is not listed");
            Assert.That(V(paid, "totalRcdNum"), Is.EqualTo("1"));

            string stop = ApplicationCase(ids, "停水审批表", 1), wash = ApplicationCase(ids, "管道冲洗表", 1);
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_APPLY_STOP (案件编号, 影响范围, 水损单价, 水损总量, 水损总价, 申请停水结束日期, 操作人, 操作时间) VALUES (@p0, N'漓江路', 2, 10, 20, '2026-03-05', N'王五', '2026-03-05')", stop);
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_APPLY_WASH (案件编号, 影响范围, 水损单价, 水损总量, 水损总价, 申请冲洗结束日期, 操作人, 操作时间) VALUES (@p0, N'漓江路', 2, 5, 10, '2026-03-06', N'王五', '2026-03-06')", wash);
            string water = Svc + "QueryStatistic/GetProjectWaterUsageList?projectName=" + Uri.EscapeDataString(name) + "&projectNo=&applyType={0}&applyYear=2026&applyMonth={1}&pageSize=10&pageIndex=1&sortFields=PROJECTID&direction=desc";
            XElement used = Xml(Site.Get(string.Format(water, "", "2")));
            // Stop and wash total 10 + 5 = 15 in statisticNum1 and 20 + 10 = 30 in statisticNum2;
            // month 2 includes the dates of 5 and 6 March.
            Assert.That(new[] { V(used, "totalRcdNum"), V(used, "statisticNum1"), V(used, "statisticNum2") }, Is.EqualTo(new[] { "2", "15", "30" }), "the month from the 20th of February");
            // Filtering by the stop application type leaves only the stop row, whose total is 10.
            Assert.That(V(Xml(Site.Get(string.Format(water, Uri.EscapeDataString("停水审批申请"), "2"))), "statisticNum1"), Is.EqualTo("10"));
            Assert.That(V(Xml(Site.Get(string.Format(water, "", "3"))), "totalRcdNum"), Is.EqualTo("0"), "another month");
        }
        [Test]
        public void MaterialTypesAndTheStoreAreKeptAndOnlyItsStatementsRun()
        {
            string type = ProjectFlowData.Unique("管材");
            // The service returns the new type id as the body, and the id is checked against the
            // type table.
            string typeId = Xml(Site.Get(Svc + "MaterialManage/" + UserA + "/GenerateNewMaterialType?typeName=" + Uri.EscapeDataString(type))).Value;
            Assert.That(Scalar("SELECT TypeName FROM CIV_GLGD_PIPELINEPRO_MATERIAL_TYPE WHERE TypeID = @p0", typeId), Is.EqualTo(type));
            int id = Convert.ToInt32(Scalar("INSERT INTO CIV_GLGD_PIPELINEPRO_MATERIAL_LIB (TYPEID, MATERIALNAME, SPEC, PRICE, EXIST) VALUES (@p0, N'球墨铸铁管', 'DN300', '100', 1); SELECT SCOPE_IDENTITY()", typeId));
            string store = Svc + "MaterialManage/" + UserA + "/GetMaterialStorage?queryType=&materialType=" + Uri.EscapeDataString(type) + "&materialName=&materialSpec=&extralProjectType=&pageSize=10&pageIndex=1&sortFields=ID&direction=desc";
            Assert.That(All(Xml(Site.Get(store)), "AppliedMaterial").Select(m => V(m, "MATERIALNAME") + "/" + V(m, "PRICE") + "/" + V(m, "MaterialTypeName")), Is.EqualTo(new[] { "球墨铸铁管/100/" + type }));
            // EditMaterial answers getMe 1 on success, and the store list then shows the new
            // price.
            XElement edited = Xml(Site.Post(Svc + "MaterialManage/" + UserA + "/EditMaterial", "{\"ID\":" + id + ",\"MATERIALNAME\":\"球墨铸铁管\",\"SPEC\":\"DN300\",\"PRICE\":\"120\"}"));
            Assert.That(V(edited, "getMe"), Is.EqualTo("1"), V(edited, "errMsg"));
            Assert.That(V(Xml(Site.Get(store)), "PRICE"), Is.EqualTo("120"));
            // The applied materials of every plan when no plan is named.
            string material = ProjectFlowData.Unique("钢管");
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_MATERIAL_AMOUNT_APPLY (MATERIALNAME, MODIFYMAN, Status, 计划名称, 计划使用时间, 计划到货时间) VALUES (@p0, N'王五', 1, N'一期计划', '2026-03-01', '2026-03-02')", material);
            string applied = Svc + "MaterialManage/" + UserA + "/GetAppliedOrSupervisedMaterialApply?planName=&queryType=" + Uri.EscapeDataString("材料审批") + "&materialType=&materialName=" + Uri.EscapeDataString(material) +
                "&materialMan=&projectName=&projectID=&printStatus=&applyStatus=1&pageSize=10&pageIndex=1&sortFields=ID&direction=desc";
            Assert.That(All(Xml(Site.Get(applied)), "AppliedMaterial").Select(m => V(m, "planName")), Is.EqualTo(new[] { "一期计划" }));

            // A select through MaterialMiscOp runs and returns one matching row, with an empty
            // error.
            XElement found = Xml(Site.Post(Svc + "MaterialManage/MaterialMiscOp", "{\"inSql\":\"select ID from CIV_GLGD_PIPELINEPRO_MATERIAL_LIB where ID = " + id + "\"}"));
            Assert.That(new[] { V(found, "outNumber"), V(found, "outError") }, Is.EqualTo(new[] { "1", "" }));
            // A drop statement is not run: outNumber stays empty, and the count below shows the
            // type table and its row are still there.
            XElement refused = Xml(Site.Post(Svc + "MaterialManage/MaterialMiscOp", "{\"inSql\":\"drop table CIV_GLGD_PIPELINEPRO_MATERIAL_TYPE\"}"));
            Assert.That(V(refused, "outNumber"), Is.Empty, "only a select, insert, update or delete runs");
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_GLGD_PIPELINEPRO_MATERIAL_TYPE WHERE TypeID = @p0", typeId), Is.EqualTo(1));
        }
    }
}
