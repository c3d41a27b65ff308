/*
 * Calls the workflow SOAP services through Soap.Call with the service namespace and reads the
 * answers with Soap.Result, Soap.Find and Soap.Fault. The argument checks run without a database.
 * The SqlServer tests first run WorkflowData.EnsureFlow and create a case under a fresh number
 * through CreateNewCase. They then read its current step from LANDFLOWGLOB and hand it over,
 * archive it or query it. A handover needs the step id, the current user, a direction, an opinion
 * and at least one activity with a user in Polymer. Each later assertion depends on the step rows
 * the engine wrote before it.
 */
using System;
using System.Linq;
using System.Xml;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 203_MelveTecWFServices: the workflow web services under MelveTec/WFServices (WorkFlowEngine,
    /// WorkFlowQuery, WorkFlowModelProvider, WorkMethodCaller), over the workflow engine (205, 207, 192).
    /// </summary>
    [TestFixture]
    public class MelveTecWFServicesTests
    {
        /// <summary>
        /// Namespace used for every SOAP action and result element.
        /// </summary>
        private const string Ns = "http://MelveTec.WFServices.org/";
        private const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx";
        private const string Query = "/MelveTec/WFServices/WorkFlowQuery.asmx";
        private const string Caller = "/MelveTec/WFServices/WorkMethodCaller.asmx";

        [Test]
        public void EngineHelloWorldAnswersItsNamedValues()
        {
            // The arguments are sent as raw XML child elements of the call.
            XmlDocument answer = Soap.Call(Engine, Ns, "HelloWorld", "<X>a</X><Y>b</Y>");
            XmlNode result = Soap.Find(answer, Ns, "HelloWorldResult");
            Assert.That(result, Is.Not.Null);
            // The result's items are fixed strings, not the values that were sent.
            Assert.That(result.ChildNodes.Cast<XmlNode>().Select(n => n.InnerText), Is.EqualTo(new[] { "test1", "test22" }));
        }

        [Test]
        public void CallerInvokesAnotherWebServiceByItsWsdl()
        {
            // The target is the user provider service on the same site, reached through Site.Root.
            string url = Site.Root + "/ZalraVia/UAMServices/Services/UserProviderSVC.asmx";
            // Caller invokes the named method at the given URL and answers with that method's
            // string result.
            string result = Soap.Result(Soap.Call(Caller, Ns, "Call", "<url>" + url + "</url><methodname>HelloWorld</methodname>"), Ns, "Call");
            Assert.That(result, Is.EqualTo("Hello World"));
        }

        [Test]
        public void CallerRefusesAMissingUrl()
        {
            // An empty url is answered with a parameter error as the result, not as a fault.
            string result = Soap.Result(Soap.Call(Caller, Ns, "Call", "<url></url><methodname>HelloWorld</methodname>"), Ns, "Call");
            Assert.That(result, Is.EqualTo("url,op参数错误"));
        }

        [Test]
        public void HandoverWithoutItsInformationIsRefused()
        {
            // With no arguments at all, the engine answers with its parameter error as a result.
            Assert.That(Soap.Result(Soap.Call(Engine, Ns, "HandoverThisStep"), Ns, "HandoverThisStep"), Is.EqualTo("参数错误"));
        }

        [Test]
        public void HandoverToNobodyIsRefused()
        {
            // The info is complete but Polymer is empty, so no user is chosen and the handover is
            // refused.
            string result = Soap.Result(Soap.Call(Engine, Ns, "HandoverThisStep",
                "<info><StepID0>1</StepID0><CurrentUserID>1</CurrentUserID><HandDirection>1</HandDirection><Opinion>x</Opinion></info><Polymer />"), Ns, "HandoverThisStep");
            Assert.That(result, Is.EqualTo("还未选择人呢！"));
        }

        [Test]
        public void NewCaseWithoutAUserIsRefusedBeforeTheEngineRuns()
        {
            // UserID 0 is rejected with a SOAP fault carrying this text.
            string fault = Soap.Fault(Soap.Call(Engine, Ns, "CreateNewCase", "<UserID>0</UserID><FlowID>1</FlowID><CustomCaseNo>x</CustomCaseNo><CaseName>x</CaseName>"));
            Assert.That(fault, Does.Contain("UserID IS Error!"));
        }

        [Test]
        public void StepInfoOfNoStepIsEmpty()
        {
            // Step 0 raises no fault, and the result element is absent from the answer.
            XmlDocument answer = Soap.Call(Query, Ns, "GetStepInfoByID", "<StepID0>0</StepID0>");
            Assert.That(Soap.Fault(answer), Is.Null);
            Assert.That(Soap.Find(answer, Ns, "GetStepInfoByIDResult"), Is.Null);
        }

        [Test, Category("SqlServer")]
        public void ACaseCreatedThroughTheEngineMovesOnOneStep()
        {
            WorkflowData.EnsureFlow();
            // A random suffix of 12 hex digits gives each run its own case number.
            string caseNo = "WFT-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string created = Soap.Result(Soap.Call(Engine, Ns, "CreateNewCase",
                "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>测试案件</CaseName>"), Ns, "CreateNewCase");
            // CreateNewCase answers with the custom case number it was given.
            Assert.That(created, Is.EqualTo(caseNo));
            // The row with 现状标志 = 1 is read as the case's current step.
            int first = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo));
            Assert.That(WorkflowData.Scalar("SELECT 活动ID FROM LANDFLOWGLOB WHERE ID0 = @p0", first), Is.EqualTo(WorkflowData.StartActivity));

            // Hands the first step forward to CheckActivity with UserB as its user.
            string handover = Soap.Result(Soap.Call(Engine, Ns, "HandoverThisStep",
                "<info><StepID0>" + first + "</StepID0><CurrentUserID>" + WorkflowData.UserA + "</CurrentUserID><HandDirection>1</HandDirection><Opinion>同意</Opinion></info>" +
                "<Polymer><ActivityAndUserPolymer><ActivityID>" + WorkflowData.CheckActivity + "</ActivityID><UserID>" + WorkflowData.UserB + "</UserID><Preset_TimeLimite>0</Preset_TimeLimite></ActivityAndUserPolymer></Polymer>"), Ns, "HandoverThisStep");
            // An empty result means the handover went through; a refusal comes back as text.
            Assert.That(handover, Is.Empty);

            // The old step's 现状标志 drops to 0, and a new row with 1 holds CheckActivity and UserB.
            Assert.That(WorkflowData.Scalar("SELECT 现状标志 FROM LANDFLOWGLOB WHERE ID0 = @p0", first), Is.EqualTo(0));
            int next = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo));
            Assert.That(WorkflowData.Scalar("SELECT 活动ID FROM LANDFLOWGLOB WHERE ID0 = @p0", next), Is.EqualTo(WorkflowData.CheckActivity));
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM LANDFLOWGLOB WHERE ID0 = @p0", next), Is.EqualTo(WorkflowData.UserB));

            // UserB's steps in progress include the new step's id.
            XmlNode doing = Soap.Find(Soap.Call(Query, Ns, "GetUserDoingSteps", "<userID>" + WorkflowData.UserB + "</userID>"), Ns, "GetUserDoingStepsResult");
            Assert.That(doing.ChildNodes.Cast<XmlNode>().Select(n => n.InnerText), Does.Contain(next.ToString()));

            XmlDocument info = Soap.Call(Query, Ns, "GetStepInfoByID", "<StepID0>" + next + "</StepID0>");
            Assert.That(Soap.Find(info, Ns, "CaseNo").InnerText, Is.EqualTo(caseNo));
            Assert.That(Soap.Find(info, Ns, "ActivityName").InnerText, Is.EqualTo("审核"));
            // The new step's front activities include the start activity, 受理.
            Assert.That(Soap.Result(Soap.Call(Query, Ns, "GetStepFrontActivities", "<StepID0>" + next + "</StepID0>"), Ns, "GetStepFrontActivities"), Does.Contain("受理"));
        }

        [Test, Category("SqlServer")]
        public void AHandedOverCaseKeepsItsRemainingDaysAsItsLimit()
        {
            WorkflowData.EnsureFlow();
            string caseNo = "WFT-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // The creation result is not checked here; the step lookup below depends on the case
            // existing.
            Soap.Call(Engine, Ns, "CreateNewCase", "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>时限案件</CaseName>");
            int first = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo));
            string handover = Soap.Result(Soap.Call(Engine, Ns, "HandoverThisStep",
                "<info><StepID0>" + first + "</StepID0><CurrentUserID>" + WorkflowData.UserA + "</CurrentUserID><HandDirection>1</HandDirection><Opinion>同意</Opinion></info>" +
                "<Polymer><ActivityAndUserPolymer><ActivityID>" + WorkflowData.CheckActivity + "</ActivityID><UserID>" + WorkflowData.UserB + "</UserID><Preset_TimeLimite>0</Preset_TimeLimite></ActivityAndUserPolymer></Polymer>"), Ns, "HandoverThisStep");
            Assert.That(handover, Is.Empty);
            // The flow allows 5 days; a case handed over at once has nearly all of them left.
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("SELECT 案件时限 FROM FLOW_CASEINFO WHERE 案件编号 = @p0", caseNo)), Is.InRange(4.0, 5.0));
        }

        [Test, Category("SqlServer")]
        public void AStepIsHandedToAUserWhoseTwoDelegatesBothDelegateToAThird()
        {
            WorkflowData.EnsureFlow();
            // 9511 delegates to 9512 and 9513, each of whom delegates to 9514: no circle.
            WorkflowData.Execute("DELETE FROM FLOW_ENTRUST WHERE 委托ID BETWEEN 951101 AND 951104; DELETE FROM FLOW_USERS WHERE 用户ID BETWEEN 9511 AND 9514");
            for (int user = 9511; user <= 9514; user++)
                WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, @p1)", user, "委托" + user);
            // Each pair is a principal and a delegate: 9511 delegates to 9512 and 9513, and both
            // of those delegate to 9514.
            int[,] entrusts = { { 9511, 9512 }, { 9511, 9513 }, { 9512, 9514 }, { 9513, 9514 } };
            for (int i = 0; i < 4; i++)
                WorkflowData.Execute("INSERT INTO FLOW_ENTRUST (委托ID, 委托人ID, 代理人ID, 生效日期, 是否全权委托, 状态) VALUES (@p0, @p1, @p2, @p3, 1, 1)",
                    951101 + i, entrusts[i, 0], entrusts[i, 1], DateTime.Today.AddDays(-1));
            string caseNo = "WFT-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Soap.Call(Engine, Ns, "CreateNewCase", "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>委托案件</CaseName>");
            int first = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo));
            string handover = Soap.Result(Soap.Call(Engine, Ns, "HandoverThisStep",
                "<info><StepID0>" + first + "</StepID0><CurrentUserID>" + WorkflowData.UserA + "</CurrentUserID><HandDirection>1</HandDirection><Opinion>同意</Opinion></info>" +
                "<Polymer><ActivityAndUserPolymer><ActivityID>" + WorkflowData.CheckActivity + "</ActivityID><UserID>9511</UserID><Preset_TimeLimite>0</Preset_TimeLimite></ActivityAndUserPolymer></Polymer>"), Ns, "HandoverThisStep");
            Assert.That(handover, Is.Empty);
            // The current step stays with 9511 itself rather than passing to a delegate.
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo), Is.EqualTo(9511));
        }

        [Test, Category("SqlServer")]
        public void ModelProviderAnswersTheFlowsNextActivityAndItsAcceptors()
        {
            WorkflowData.EnsureFlow();
            const string Model = "/MelveTec/WFServices/WorkFlowModelProvider.asmx";
            // The start activity's only next activity is CheckActivity.
            XmlNode next = Soap.Find(Soap.Call(Model, Ns, "GetNextActivitiesByActivityID", "<ActivityID>" + WorkflowData.StartActivity + "</ActivityID>"), Ns, "GetNextActivitiesByActivityIDResult");
            Assert.That(next.ChildNodes.Cast<XmlNode>().Select(n => n.InnerText), Is.EqualTo(new[] { WorkflowData.CheckActivity.ToString() }));
            // The method name is called exactly as the service spells it.
            XmlNode acceptors = Soap.Find(Soap.Call(Model, Ns, "GetAcceptorsByByActivityID", "<ActivityID>" + WorkflowData.CheckActivity + "</ActivityID>"), Ns, "GetAcceptorsByByActivityIDResult");
            Assert.That(acceptors.ChildNodes.Cast<XmlNode>().Select(n => n.InnerText), Does.Contain(WorkflowData.UserB.ToString()));
        }

        [Test, Category("SqlServer")]
        public void ACaseIsArchivedThroughTheEngine()
        {
            WorkflowData.EnsureFlow();
            string caseNo = "WFT-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Soap.Call(Engine, Ns, "CreateNewCase", "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>归档案件</CaseName>");
            // Taken right after creation, the case's row is its first step.
            int step = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
            // Finishing the step answers with the string true.
            Assert.That(Soap.Result(Soap.Call(Engine, Ns, "SetThisStepFinish", "<StepID0>" + step + "</StepID0><FunctionID>0</FunctionID>"), Ns, "SetThisStepFinish"), Is.EqualTo("true"));
            // Archiving needs both the case number and the step, and it must raise no fault.
            Assert.That(Soap.Fault(Soap.Call(Engine, Ns, "SetThisCaseArchive", "<CaseNo>" + caseNo + "</CaseNo><StepID>" + step + "</StepID>")), Is.Null);
            // Archiving sets 历史标志 to 1 on that step.
            Assert.That(WorkflowData.Scalar("SELECT 历史标志 FROM LANDFLOWGLOB WHERE ID0 = @p0", step), Is.EqualTo(1));
        }
    }
}
