/*
 * Tests CaseBoxDoing.ashx's new, doing and done listings by driving one case through the
 * WorkFlowEngine.asmx SOAP service and then reading the handler's XML packet. NewBoxCase creates
 * the case as user A and adds a CASEBOX row for it. HandOver gives the first step to user B at the
 * check activity, and the done test then finishes that step and archives the case. Rows keeps only
 * the handler rows of the test's own case number, so other cases in a box do not disturb Single or
 * Is.Empty.
 */
using System;
using System.Linq;
using System.Xml;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 203_MelveTecWFServices' handler MelveTec/WFServices/CaseBoxDoing.ashx: the sponsor's case box
    /// (CASEBOX rows) with its new, doing and done cases, read through the workflow engine's steps.
    /// </summary>
    [TestFixture]
    public class CaseBoxDoingTests
    {
        /// <summary>
        /// The namespace passed with every engine call, and used again to read each call's result
        /// element.
        /// </summary>
        private const string Ns = "http://MelveTec.WFServices.org/";
        private const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx";
        private const string Handler = "/MelveTec/WFServices/CaseBoxDoing.ashx";

        [Test]
        public void ABoxRequestWithoutAUserIsRefused()
        {
            // With no userID parameter, the handler answers Success=false and gives its message as
            // the root element's text.
            XmlDocument answer = Packet(Site.Get(Handler + "?op=loadcaseboxdonedata"));
            Assert.That(answer.DocumentElement.GetAttribute("Success"), Is.EqualTo("false"));
            Assert.That(answer.DocumentElement.InnerText, Is.EqualTo("无法获取userID"));
        }

        [Test, Category("SqlServer")]
        public void NewBoxListsTheSponsorsNewCaseWithItsBoxData()
        {
            // A case only just created is listed in its sponsor's new box, with the box row's
            // title, sponsor and area, but not yet in the doing box.
            string caseNo = NewBoxCase(out int first);
            XmlElement row = Rows("loadcaseboxnewdata", WorkflowData.UserA, caseNo).Single();
            Assert.That(Field(row, "ID0"), Is.EqualTo(first.ToString()));
            Assert.That(Field(row, "BoxTitle"), Is.EqualTo("占道经营"));
            Assert.That(Field(row, "BoxSponsorName"), Is.EqualTo("测试甲"));
            Assert.That(Field(row, "Citys"), Is.EqualTo("武昌"));
            Assert.That(Rows("loadcaseboxnewdata", WorkflowData.UserB, caseNo), Is.Empty, "a case is in its sponsor's box only");
            Assert.That(Rows("loadcaseboxdoingdata", WorkflowData.UserA, caseNo), Is.Empty);
        }

        [Test, Category("SqlServer")]
        public void DoingBoxListsTheCaseOnceAtItsCurrentStep()
        {
            string caseNo = NewBoxCase(out int first);
            // After the hand-over, the case leaves the new box and is listed once in the doing
            // box, at the 审核 step that user B now holds.
            HandOver(first);
            XmlElement row = Rows("loadcaseboxdoingdata", WorkflowData.UserA, caseNo).Single();
            Assert.That(Field(row, "Step"), Is.EqualTo("审核"));
            Assert.That(Field(row, "RespID"), Is.EqualTo(WorkflowData.UserB.ToString()));
            Assert.That(Field(row, "RespName"), Is.EqualTo("测试乙"));
            Assert.That(Field(row, "RealityBegin"), Is.Not.Empty);
            Assert.That(Rows("loadcaseboxnewdata", WorkflowData.UserA, caseNo), Is.Empty);
        }

        [Test, Category("SqlServer")]
        public void DoneBoxListsTheArchivedCaseOnce()
        {
            string caseNo = NewBoxCase(out int first);
            HandOver(first);
            // 现状标志 = 1 picks the step that is current now, the one the hand-over created, and not
            // the first step.
            int next = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo));
            // The current step is finished first, with SetThisStepFinish answering true, and the
            // case is then archived from that step.
            Assert.That(Soap.Result(Soap.Call(Engine, Ns, "SetThisStepFinish", "<StepID0>" + next + "</StepID0><FunctionID>0</FunctionID>"), Ns, "SetThisStepFinish"), Is.EqualTo("true"));
            // A null fault means the archive call returned without a SOAP fault.
            Assert.That(Soap.Fault(Soap.Call(Engine, Ns, "SetThisCaseArchive", "<CaseNo>" + caseNo + "</CaseNo><StepID>" + next + "</StepID>")), Is.Null);

            // The done row carries the last step's ID0 and an end time, and the case no longer
            // shows as doing.
            XmlElement row = Rows("loadcaseboxdonedata", WorkflowData.UserA, caseNo).Single();
            Assert.That(Field(row, "ID0"), Is.EqualTo(next.ToString()));
            Assert.That(Field(row, "RealityEnd"), Is.Not.Empty);
            Assert.That(Rows("loadcaseboxdoingdata", WorkflowData.UserA, caseNo), Is.Empty);
        }

        /// <summary>A case created through the engine by user A, with its CASEBOX row sponsored by A.</summary>
        private static string NewBoxCase(out int firstStep)
        {
            WorkflowData.EnsureFlow();
            // Twelve hex characters of a new GUID make the case number unique to this call.
            string caseNo = "CBX-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string created = Soap.Result(Soap.Call(Engine, Ns, "CreateNewCase",
                "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>案件箱案件</CaseName>"), Ns, "CreateNewCase");
            // CreateNewCase answers with the custom case number it was given.
            Assert.That(created, Is.EqualTo(caseNo));
            // Read straight after creation, so the ID0 found is the case's first step, the one
            // HandOver later moves on.
            firstStep = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
            // The next BOXID is the highest one present plus one, which is 1 when CASEBOX is
            // empty.
            int boxId = Convert.ToInt32(WorkflowData.Scalar("SELECT COALESCE(MAX(BOXID), 0) + 1 FROM CASEBOX"));
            WorkflowData.Execute("INSERT INTO CASEBOX (BOXID, CASENUMBER, BOXTITLE, BOXSPONSOR, CITYS, BOXCREATETIME) VALUES (@p0, @p1, N'占道经营', @p2, N'武昌', @p3)",
                boxId, caseNo, WorkflowData.UserA, DateTime.Now);
            return caseNo;
        }

        private static void HandOver(int step)
        {
            // HandDirection 1 moves the step forward with an opinion and assigns user B to the
            // check activity with no preset time limit. An empty result is taken as success.
            string handover = Soap.Result(Soap.Call(Engine, Ns, "HandoverThisStep",
                "<info><StepID0>" + step + "</StepID0><CurrentUserID>" + WorkflowData.UserA + "</CurrentUserID><HandDirection>1</HandDirection><Opinion>同意</Opinion></info>" +
                "<Polymer><ActivityAndUserPolymer><ActivityID>" + WorkflowData.CheckActivity + "</ActivityID><UserID>" + WorkflowData.UserB + "</UserID><Preset_TimeLimite>0</Preset_TimeLimite></ActivityAndUserPolymer></Polymer>"), Ns, "HandoverThisStep");
            Assert.That(handover, Is.Empty);
        }

        /// <summary>The rows of the case the box answers (its newest 100 cases).</summary>
        private static XmlElement[] Rows(string op, int userId, string caseNo)
        {
            // pageSize 100 with pageIndex 0 reads a single page, so the case must be among that
            // page's rows for Rows to find it.
            XmlDocument answer = Packet(Site.Get(Handler + "?op=" + op + "&userID=" + userId + "&pageSize=100&pageIndex=0"));
            Assert.That(answer.DocumentElement.GetAttribute("Success"), Is.EqualTo("true"));
            // Filtering on CaseNumber leaves only the test's own rows, so Single and Is.Empty
            // assert on this case alone.
            return answer.SelectNodes("//FilledDataTable").Cast<XmlElement>().Where(r => Field(r, "CaseNumber") == caseNo).ToArray();
        }

        private static string Field(XmlElement row, string name)
        {
            XmlNode node = row.SelectSingleNode(name);
            // A missing child element reads as "", so Is.Empty also holds for an absent field.
            return node == null ? "" : node.InnerText;
        }

        private static XmlDocument Packet(string text)
        {
            var doc = new XmlDocument();
            doc.LoadXml(text);
            return doc;
        }
    }
}
