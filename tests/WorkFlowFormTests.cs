/*
 * Before any test, the fixture writes its form configurations as text files into the form
 * service's configuration folder and builds a three-step flow; afterwards it deletes those files.
 * Most tests make an order through Order: it inserts a patrol event, has the service copy the
 * event into CIV_GD_WX_CASELIST, and saves the dispatch form so a case starts on the flow.
 * ToRepair then hands that case on through the separate workflow service. Answers are XML read by
 * local element name: ResultCode is 200 on success and negative on each refusal checked, and
 * DataList holds the payload. Keys from Key keep each call's rows apart across runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 232's workflow form service (MapgisCity_WorkFlowForm.Code.Common/WorkFlowFormREST.svc, answers XML): the forms of a flow's steps
    /// and of the event sources (the test's own form configurations under Conf/MapgisCity_WorkFlowForm), a patrol event copied into an
    /// order (CIV_GD_WX_CASELIST) and dispatched on the test's flow WF232维修 (派单 → 维修 → 办结, flow code 1003, the setting WeiXiu_Code),
    /// its forms, feedbacks, delay (工单延时) and hand-back requests, steps, people and departments.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class WorkFlowFormTests
    {
        const string Svc = "/MapgisCity_WorkFlowForm.Code.Common/WorkFlowFormREST.svc/";
        /// <summary>
        /// These are the flow IDs given to CaseFlows.Make. DelayFlow's flow is made inside its own
        /// test and deleted there again.
        /// </summary>
        const int Flow = 23201, DelayFlow = 23202;
        /// <summary>
        /// The form files are named after these two names, so renaming either also renames the
        /// files the service is asked for.
        /// </summary>
        const string FlowName = "WF232维修", Source = "WF232巡检";
        /// <summary>
        /// WriteAllText does not create folders, so this configuration folder under the solution
        /// root must already exist when the fixture starts.
        /// </summary>
        static readonly string Conf = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "ConfCenter", "CityInterface", "Conf", "MapgisCity_WorkFlowForm");
        /// <summary>
        /// Each key is a file name without .txt. A step's form is named flow_step, the order's
        /// overall form 工单总表_flow, the event source's form is the source name alone, and
        /// source_flow holds the field mapping used to copy an event into an order.
        /// </summary>
        static readonly Dictionary<string, string> Forms = new Dictionary<string, string>
        {
            [FlowName + "_派单"] = Form("CIV_GD_WX_CASELIST", "派单", "事件描述", "派单员"),
            [FlowName + "_维修"] = Form("CIV_GD_WX_CASELIST", "维修", "事件描述", "坐标"),
            ["工单总表_" + FlowName] = Form("CIV_GD_WX_CASELIST", "工单", "事件描述", "发生地址"),
            [Source] = Form("CIV_GD_PATROLEVENT", "事件", "DESCRIPTION"),
            [Source + "_" + FlowName] = "{\"EventSource\":\"CIV_GD_PATROLEVENT\",\"CaseList\":\"CIV_GD_WX_CASELIST\",\"Entities\":[{\"From\":\"DESCRIPTION\",\"To\":\"事件描述\"},{\"From\":\"ADDRESS\",\"To\":\"发生地址\"}]}",
        };

        /// <summary>
        /// Builds a form with one group that has a text box per control name. For example,
        /// Form("T", "G", "a") serializes to
        /// {"TableName":"T","Groups":[{"Name":"G","Controls":[{"Name":"a","Type":"文本框"}]}]}.
        /// </summary>
        static string Form(string table, string group, params string[] controls)
        {
            return JsonConvert.SerializeObject(new { TableName = table, Groups = new[] { new { Name = group, Controls = controls.Select(c => new { Name = c, Type = "文本框" }) } } });
        }

        [OneTimeSetUp]
        public void Configure()
        {
            foreach (var form in Forms)
                File.WriteAllText(Path.Combine(Conf, form.Key + ".txt"), form.Value);
            // The steps are made in the order 派单, 维修, 办结. CaseFlows.Activity(Flow, n) later picks
            // them by that position, so 1 is 维修 and 2 is 办结.
            CaseFlows.Make(Flow, FlowName, new[] { "派单", "维修", "办结" }, "ABA");
            // Make must run first, so the flow row exists before its flow code 1003 is written.
            WorkflowData.Execute("UPDATE FLOWCTRLTBL SET 流程编码 = '1003' WHERE 流程ID = @p0", Flow);
        }

        [OneTimeTearDown]
        public void Unconfigure()
        {
            // Only the files this fixture wrote are deleted, found by the same keys.
            foreach (string name in Forms.Keys)
                File.Delete(Path.Combine(Conf, name + ".txt"));
        }

        static XElement Get(string path) => XElement.Parse(Site.Get(Svc + path));
        /// <summary>
        /// Every answer is parsed as XML, and Post sends its body serialized as JSON.
        /// </summary>
        static XElement Post(string path, object body) => XElement.Parse(Site.Post(Svc + path, JsonConvert.SerializeObject(body)));
        /// <summary>
        /// Percent-encodes a value so the Chinese names and any reserved characters reach the query
        /// string intact.
        /// </summary>
        static string E(string value) => Uri.EscapeDataString(value);
        /// <summary>
        /// Produces WF232- followed by the first ten hex digits of a new GUID, such as
        /// WF232-3f2a9c01d4. It serves as a one-off event code, case number or dictionary name.
        /// </summary>
        static string Key() => "WF232-" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// Reads the first ResultCode at any depth; it throws if there is none or if the text is
        /// not an integer.
        /// </summary>
        static int Code(XElement answer) => int.Parse(Texts(answer, "ResultCode").First());
        /// <summary>
        /// Collects the text of every element with that local name, at any depth and in document
        /// order. Names and values of one form therefore come back as parallel arrays.
        /// </summary>
        static string[] Texts(XElement answer, string name) => answer.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        /// <summary>
        /// Joins the texts of DataList's direct children with |, so two items give a|b and no items
        /// give an empty string. First throws if the answer has no top-level DataList.
        /// </summary>
        static string Data(XElement answer) => string.Join("|", answer.Elements().First(e => e.Name.LocalName == "DataList").Elements().Select(e => e.Value));
        /// <summary>
        /// Pairs up the arguments: Controls("坐标", "1,2", "坐标", "3,4") gives two controls both named
        /// 坐标. An odd last argument is dropped by the integer division.
        /// </summary>
        static object[] Controls(params string[] nameValues) =>
            Enumerable.Range(0, nameValues.Length / 2).Select(i => (object)new { Name = nameValues[2 * i], Value = nameValues[2 * i + 1] }).ToArray();

        /// <summary>A patrol event copied into an order (its row's ID) and dispatched on WF232维修 by 测试甲: its case number.</summary>
        static string Order(out int id)
        {
            // The key is both the event code and the description, so the copied order's 事件描述 holds
            // it and later reads can tell it starts with WF232-.
            string text = Key();
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTCODE, DESCRIPTION, ADDRESS, EVENTSTATE, REPORTTIME) VALUES (@p0, @p0, N'二路', N'待处理', @p1)", text, DateTime.Now);
            int eventId = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_GD_PATROLEVENT WHERE EVENTCODE = @p0", text));
            // The service copies the event through the source_flow mapping. The new order row is
            // then found by EVENTSOURCE and EVENTID, not from the answer.
            Assert.That(Code(Get("EventSourceToCaseList?source=" + E(Source) + "&id=" + eventId + "&flowName=" + E(FlowName))), Is.EqualTo(200));
            id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_GD_WX_CASELIST WHERE EVENTSOURCE = @p0 AND EVENTID = @p1", Source, eventId));
            // Saving the dispatch form with the flow name and UserA starts the case on the flow
            // and gives the row the CASENO read back below. A refused save leaves CASENO NULL.
            Assert.That(Code(Post("SaveGDCaseInfo?table=CIV_GD_WX_CASELIST&id=" + id + "&flowName=" + E(FlowName) + "&userID=" + WorkflowData.UserA, Controls("派单员", "测试甲"))), Is.EqualTo(200));
            return WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE ID = @p0", id).ToString();
        }

        /// <summary>
        /// Reads the case's current step ID from FLOWDOINGCASE; it must be read again after each
        /// hand-on because the step changes.
        /// </summary>
        static int Step(string caseNo) => Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));

        /// <summary>The order's case handed on from 派单 to 维修 (测试乙) through 131's workflow service: the new step.</summary>
        static int ToRepair(string caseNo)
        {
            // Hands the current step on to activity 1 of the flow, 维修, for UserB, through the
            // workflow service at its own path.
            string body = JsonConvert.SerializeObject(new { ID0 = Step(caseNo).ToString(), nextActiveID = CaseFlows.Activity(Flow, 1).ToString(), nextMenCode = WorkflowData.UserB.ToString(), option = "请维修" });
            // That service answers without text on success, so an empty Value is the success
            // check.
            Assert.That(XElement.Parse(Site.Post("/MapgisCity_WorkFlow.Code.Common/WorkFlowREST.svc/WorkFlow/WFCaseHandOver", body)).Value, Is.Empty);
            // Step is read again because handing on gives the case a new ID0, the one the
            // hand-back test needs.
            return Step(caseNo);
        }

        [Test]
        public void FormsAreReadByFlowStepAndBySource()
        {
            XElement step = Get("GetGDFormByFlowStep?flow=" + E(FlowName) + "&step=" + E("维修"));
            Assert.That(Code(step), Is.EqualTo(200));
            // Texts collects every Name in document order, so the controls 事件描述 and 坐标 come before
            // the group's own name, 维修.
            Assert.That(Texts(step, "Name"), Is.EqualTo(new[] { "事件描述", "坐标", "维修" }));
            // An unknown step gives -404.
            Assert.That(Code(Get("GetGDFormByFlowStep?flow=" + E(FlowName) + "&step=" + E("没有的环节"))), Is.EqualTo(-404));

            XElement source = Get("GetGDFormBySource?source=" + E(Source));
            // The source's form is found by the source name alone, which is the file named Source.
            Assert.That(Texts(source, "TableName"), Is.EqualTo(new[] { "CIV_GD_PATROLEVENT" }));
            Assert.That(Code(Get("GetGDFormBySource?source=" + E("没有的来源"))), Is.EqualTo(-404));
        }

        [Test]
        public void AFormIsReportedIntoItsTableAndReadBackByCase()
        {
            string caseNo = Key();
            // The apostrophe in the value checks quoting in the insert. The file-transfer control
            // 图片 is not written, so it reads back as the - from ISNULL.
            XElement report = Post("ReportGDForm?table=CIV_GD_WX_CASELIST", new object[] { new { Name = "CaseNo", Value = caseNo }, new { Name = "事件描述", Value = "O'Neil 漏水" }, new { Name = "图片", Type = "文件传输", Value = "a.jpg" } });
            Assert.That(Code(report), Is.EqualTo(200));
            // Data(report) is the new row's ID, and matching both ID and CASENO ties the row to
            // this report.
            Assert.That(WorkflowData.Scalar("SELECT 事件描述 + '/' + ISNULL(图片, '-') FROM CIV_GD_WX_CASELIST WHERE ID = @p0 AND CASENO = @p1", int.Parse(Data(report)), caseNo), Is.EqualTo("O'Neil 漏水/-"));

            XElement values = Get("GetGDFormValueByCaseNo?CaseNo=" + caseNo + "&tableName=CIV_GD_WX_CASELIST");
            Assert.That(Code(values), Is.EqualTo(200));
            // Names and values come as parallel arrays, so the value is taken at the index where
            // 事件描述's name stands.
            Assert.That(Texts(values, "Value")[Array.IndexOf(Texts(values, "Name"), "事件描述")], Is.EqualTo("O'Neil 漏水"));

            // Refused: a control that is no column of the table, a case with no record.
            Assert.That(Code(Post("ReportGDForm?table=CIV_GD_WX_CASELIST", Controls("没有的列", "x"))), Is.EqualTo(-200));
            // A case number with no record gives -500.
            Assert.That(Code(Get("GetGDFormValueByCaseNo?CaseNo=" + Key() + "&tableName=CIV_GD_WX_CASELIST")), Is.EqualTo(-500));
        }

        [Test]
        public void AnEventIsCopiedToAnOrderOnceAndDispatchedOnItsFlow()
        {
            int id;
            string caseNo = Order(out id);
            int eventId = Convert.ToInt32(WorkflowData.Scalar("SELECT EVENTID FROM CIV_GD_WX_CASELIST WHERE ID = @p0", id));
            // Copying the same event again returns the order's values rather than adding a row;
            // the second Value is the address taken from the mapping.
            XElement again = Get("EventSourceToCaseList?source=" + E(Source) + "&id=" + eventId + "&flowName=" + E(FlowName));
            Assert.That(Texts(again, "Value")[1], Is.EqualTo("二路"));
            // Exactly one order exists for the event after both copies.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_CASELIST WHERE EVENTSOURCE = @p0 AND EVENTID = @p1", Source, eventId), Is.EqualTo(1));
            // The dispatched case sits with UserA on Flow, and the next line shows the event
            // marked as 已分派.
            Assert.That(WorkflowData.Scalar("SELECT 流程ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0 AND 承办人ID = @p1", caseNo, WorkflowData.UserA), Is.EqualTo(Flow));
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", eventId), Is.EqualTo("已分派"));

            // Refused: a source with no mapping to the flow, a flow that is not there.
            Assert.That(Code(Get("EventSourceToCaseList?source=" + E("没有的来源") + "&id=" + eventId + "&flowName=" + E(FlowName))), Is.EqualTo(-404));
            // This bare order row has no case number. Its 事件描述 is set to caseNo so it can be
            // found, and MAX(ID) picks the row just inserted.
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_CASELIST (事件描述) VALUES (@p0)", caseNo);
            int bare = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_GD_WX_CASELIST WHERE 事件描述 = @p0", caseNo));
            Assert.That(Code(Post("SaveGDCaseInfo?table=CIV_GD_WX_CASELIST&id=" + bare + "&flowName=" + E("没有的流程") + "&userID=" + WorkflowData.UserA, Controls("派单员", "x"))), Is.EqualTo(-400));
            // The refused save leaves CASENO NULL, so a dispatch on an unknown flow starts no
            // case.
            Assert.That(WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE ID = @p0", bare), Is.EqualTo(DBNull.Value));
        }

        [Test]
        public void AnOrdersFormsFollowItsSteps()
        {
            int id;
            string caseNo = Order(out id);
            ToRepair(caseNo);
            // The step at hand shows 维修's form; the detail shows the form of the step the order was handed on from.
            XElement current = Get("GetCurrentGDDetailByCaseNo?caseNo=" + caseNo);
            // After ToRepair, the current detail follows the step the case is now on, so it shows
            // 维修's form; its first value is the copied description key.
            Assert.That(Texts(current, "Name"), Is.EqualTo(new[] { "事件描述", "坐标", "维修" }));
            Assert.That(Texts(current, "Value")[0], Does.StartWith("WF232-"));
            // The plain detail shows 派单's form, whose group name comes last in Name order.
            Assert.That(Texts(Get("GetGDDetailByCaseNo?caseNo=" + caseNo), "Name").Last(), Is.EqualTo("派单"));
            // 派单's form has the controls 事件描述 then 派单员, so the second value is the dispatcher
            // saved by Order.
            Assert.That(Texts(Get("GetGDDetailByCaseNoAndSource?CaseNo=" + caseNo + "&source=" + E(FlowName + "_派单")), "Value")[1], Is.EqualTo("测试甲"));
            // The overall form's second control is 发生地址, copied from the event's ADDRESS.
            Assert.That(Texts(Get("GetGDDetailByIDAndSource?id=" + id + "&source=" + E("工单总表_" + FlowName)), "Value")[1], Is.EqualTo("二路"));

            // Refused: a case that is no order, an order's ID that is not there.
            foreach (string op in new[] { "GetCurrentGDDetailByCaseNo?caseNo=", "GetGDDetailByCaseNo?caseNo=", "GetGDDetailByCaseNoAndSource?source=x&CaseNo=" })
                Assert.That(Code(Get(op + Key())), Is.EqualTo(-403), op);
            // A lookup by ID refuses a missing row with -500 instead.
            Assert.That(Code(Get("GetGDDetailByIDAndSource?id=-1&source=" + E("工单总表_" + FlowName))), Is.EqualTo(-500));
        }

        [Test]
        public void AnOrdersValuesAreUpdatedAndSavedByItsCaseNumber()
        {
            int id;
            string caseNo = Order(out id);
            // Both controls name 坐标, and the read-back below shows the first value, 1,2, is the
            // one kept.
            Assert.That(Code(Post("UpdateGDCaseBaseInfo?table=CIV_GD_WX_CASELIST&id=" + id, Controls("坐标", "1,2", "坐标", "3,4"))), Is.EqualTo(200));
            XElement saved = Post("SaveGDCaseInfoByCaseno?table=CIV_GD_WX_CASELIST&caseno=" + caseNo + "&flowName=" + E(FlowName) + "&userID=" + WorkflowData.UserA, Controls("派单员", "测试乙"));
            // Saving by case number answers with the case's current step ID.
            Assert.That(Data(saved), Is.EqualTo(Step(caseNo).ToString()));
            // Both updates land on the same row: 坐标 from the first call, and 派单员 replaced by the
            // second.
            Assert.That(WorkflowData.Scalar("SELECT 坐标 + '/' + 派单员 FROM CIV_GD_WX_CASELIST WHERE ID = @p0", id), Is.EqualTo("1,2/测试乙"));

            // Refused: nothing to update, a case number that is no order's.
            Assert.That(Code(Post("UpdateGDCaseBaseInfo?table=CIV_GD_WX_CASELIST&id=" + id, new object[0])), Is.EqualTo(-500));
            // An unknown field must not report 200; the exact code is left open.
            Assert.That(Code(Post("SaveGDCaseInfoByCaseno?table=CIV_GD_WX_CASELIST&caseno=" + caseNo + "&flowName=" + E(FlowName) + "&userID=" + WorkflowData.UserA, Controls("没有的字段", "x"))), Is.Not.EqualTo(200), "a failed update is no success");
            // An unknown case number makes the service fail with HTTP 500, so the raw response is
            // sent to reach its status instead of parsing XML.
            using (var response = Site.Send("POST", Svc + "SaveGDCaseInfoByCaseno?table=CIV_GD_WX_CASELIST&caseno=" + Key() + "&flowName=x&userID=1", "[]"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        [Test]
        public void AnOrdersMobileDetailIsFilledFromItsRow()
        {
            int id;
            string caseNo = Order(out id);
            XElement detail = Get("GetGDListInfoByCaseNo?caseNo=" + caseNo);
            Assert.That(Code(detail), Is.EqualTo(200));
            // The mobile detail's second value is the address copied from the event.
            Assert.That(Texts(detail, "Value")[1], Is.EqualTo("二路"));
            // A case number with no order gives -500.
            Assert.That(Code(Get("GetGDListInfoByCaseNo?caseNo=" + Key())), Is.EqualTo(-500));
        }

        [Test]
        public void AFeedbackReplacesTheCasesEarlierOne()
        {
            string caseNo = Key();
            // 初报 and then 续报 are posted for the same case. The second replaces the first, leaving
            // one row that holds the flow and step names with the last type.
            foreach (string type in new[] { "初报", "续报" })
                Assert.That(Code(Post("Feedback?caseNo=" + caseNo + "&flowName=" + E(FlowName) + "&stepName=" + E("维修") + "&tableName=CIV_RENTELIN_PROJECT_FEEDBACK_INFO", Controls("TYPE", type))), Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_RENTELIN_PROJECT_FEEDBACK_INFO WHERE CASENO = @p0", caseNo), Is.EqualTo(1));
            Assert.That(WorkflowData.Scalar("SELECT FLOWNAME + STEPNAME + TYPE FROM CIV_RENTELIN_PROJECT_FEEDBACK_INFO WHERE CASENO = @p0", caseNo), Is.EqualTo(FlowName + "维修续报"));
            // Refused: a table without the feedback's columns.
            Assert.That(Code(Post("Feedback?caseNo=" + caseNo + "&flowName=a&stepName=b&tableName=CIV_GD_WX_FEEDBACK", Controls("TYPE", "x"))), Is.EqualTo(-200));
        }

        [Test]
        public void ADelayIsAppliedForOnTheDelayFlow()
        {
            // The delay flow is made for this test only; the end of the test deletes it again.
            CaseFlows.Make(DelayFlow, "工单延时", new[] { "申请延期", "延时审批" }, "AB");
            // Clears the row MyTest writes for its fixed case WX-2014-1-1, so the Reason check
            // below can only see this run's row.
            WorkflowData.Execute("DELETE FROM CIV_GD_CASEDELAY WHERE CaseNo = 'WX-2014-1-1'");
            string caseNo = Key();
            var bean = new { UserID = WorkflowData.UserA, CaseNo = caseNo, CaseStep = "维修", Applicator = "测试甲", ApplicationTime = "2031-05-02 09:00:00", CurrentEndTime = "2031-05-03", DelayTimeLength = 2, Reason = "材料未到" };
            XElement applied = Post("ApplicateCaseDelay", bean);
            Assert.That(Code(applied), Is.EqualTo(200));
            // Data(applied) is the ID0 of a new 申请延期 step on DelayFlow, and that step's case
            // number is the delay case the record must name.
            object delayCase = WorkflowData.Scalar("SELECT 案件编号 FROM FLOWDOINGCASE WHERE ID0 = @p0 AND 流程ID = @p1 AND 活动名称 = N'申请延期'", int.Parse(Data(applied)), DelayFlow);
            // The record joins the delay case number, the reason and the length, so it reads
            // delayCase/材料未到/2.
            Assert.That(WorkflowData.Scalar("SELECT DelayCaseNo + '/' + Reason + '/' + DelayTimeLength FROM CIV_GD_CASEDELAY WHERE CaseNo = @p0", caseNo), Is.EqualTo(delayCase + "/材料未到/2"));
            // The service's own trial applies its fixed request.
            Assert.That(Code(Get("MyTest")), Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT Reason FROM CIV_GD_CASEDELAY WHERE CaseNo = 'WX-2014-1-1'"), Is.EqualTo("测试"));

            // Refused: no flow of the setting DelayFlowName.
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", DelayFlow);
            // Once the flow row is gone, both the apply call and MyTest answer -300.
            Assert.That(Code(Post("ApplicateCaseDelay", bean)), Is.EqualTo(-300));
            Assert.That(Code(Get("MyTest")), Is.EqualTo(-300));
        }

        [Test]
        public void ACaseIsHandedBackWithItsRequest()
        {
            int id;
            string caseNo = Order(out id);
            int step = ToRepair(caseNo);
            var bean = new { UserID = WorkflowData.UserB, ID0 = step, CaseNo = caseNo, CaseStep = "维修", Applicator = "测试乙", ApplicationTime = "2031-05-02 09:00:00", Reason = "非本班组" };
            // UserB asks to hand the 维修 step back; the next lines show the case returned to 派单
            // with UserA and the request stored with its applicant and reason.
            Assert.That(Code(Post("ApplicateCaseBack", bean)), Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0 AND 承办人ID = @p1", caseNo, WorkflowData.UserA), Is.EqualTo("派单"));
            Assert.That(WorkflowData.Scalar("SELECT Applicator + Reason FROM CIV_GD_CASEBACK WHERE CaseNo = @p0", caseNo), Is.EqualTo("测试乙非本班组"));

            // Refused: a step that is not there; nothing is recorded.
            string other = Key();
            // Step ID -5 makes the service fail with HTTP 500, and the next check shows no request
            // row was left behind for that case.
            using (var response = Site.Send("POST", Svc + "ApplicateCaseBack", JsonConvert.SerializeObject(new { UserID = 1, ID0 = -5, CaseNo = other, Reason = "x" })))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_CASEBACK WHERE CaseNo = @p0", other), Is.EqualTo(0));
        }

        [Test]
        public void ACasesStepsAreListedInTheirOrder()
        {
            int id;
            string caseNo = Order(out id);
            ToRepair(caseNo);
            XElement axis = Get("GetTimeAxis?caseNo=" + caseNo);
            Assert.That(Code(axis), Is.EqualTo(200));
            // The time axis lists the steps in the order they were taken, with the person who
            // handled each.
            Assert.That(Texts(axis, "ActiveName"), Is.EqualTo(new[] { "派单", "维修" }));
            Assert.That(Texts(axis, "TransactionMan"), Is.EqualTo(new[] { "测试甲", "测试乙" }));
            // %7C is an encoded |, joining activities 1 and 2, that is 维修 and 办结, as the parallel
            // steps.
            XElement through = Get("GetThroughFlowSteps?caseNo=" + caseNo + "&parallelingStep=" + CaseFlows.Activity(Flow, 1) + "%7C" + CaseFlows.Activity(Flow, 2));
            Assert.That(Code(through), Is.EqualTo(200));
            // The answer is the steps passed so far, 派单 then 维修.
            Assert.That(Data(through), Is.EqualTo("派单|维修"));
            // An unknown case gives an empty DataList rather than an error.
            Assert.That(Data(Get("GetTimeAxis?caseNo=" + Key())), Is.Empty);
        }

        [Test]
        public void AUsersCasesAreCountedAndListed()
        {
            // This flow's doing cases are cleared first so only the new order counts. After the
            // hand-on UserB holds one case and UserA none, and a user with none is left out of the
            // count.
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0", Flow);
            int id;
            string caseNo = Order(out id);
            ToRepair(caseNo);
            XElement count = Get("GetUserCaseNum?CurUserID=1&UserIDs=" + WorkflowData.UserA + "," + WorkflowData.UserB + "&UserTypes=");
            Assert.That(Texts(count, "UserID"), Is.EqualTo(new[] { WorkflowData.UserB.ToString() }));
            Assert.That(Texts(count, "CaseCount"), Is.EqualTo(new[] { "1" }));

            XElement lists = Get("GetUserCaseList?UserID=" + WorkflowData.UserA);
            Assert.That(Code(lists), Is.EqualTo(200));
            Assert.That(Texts(lists, "TabLabel"), Is.EqualTo(new[] { "在办案件", "今日已办" }));
            XElement[] tabs = lists.Descendants().Where(e => e.Name.LocalName == "UserCaseInfo").ToArray();
            // The case has left UserA's in-progress tab and appears under the tab of cases done
            // today.
            Assert.That(Texts(tabs[0], "Value"), Does.Not.Contain(caseNo));
            Assert.That(Texts(tabs[1], "Value"), Does.Contain(caseNo));
            XElement refused = Get("GetUserCaseList?UserID=x");
            // A non-numeric user ID gives a negative code and no data.
            Assert.That(Code(refused), Is.LessThan(0));
            Assert.That(Data(refused), Is.Empty);
        }

        [Test]
        public void DepartmentsAndPatrolmenAreFoundByUser()
        {
            // Users 23201 to 23203 each get a department of their own ID with the matching code
            // from codes; 23204 gets none. Earlier runs' rows for these IDs are deleted first.
            int[] users = { 23201, 23202, 23203, 23204 };
            foreach (int u in users)
            {
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0; DELETE FROM FLOW_USERS WHERE 用户ID = @p0; DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", u);
                WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID = @p0; DELETE FROM PATROLPOSITON WHERE PATROLERID = @p0", u);
                WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER) VALUES (@p0, @p1, @p1, 1)", u, "表单" + u);
            }
            string[] codes = { "7-232", "7-232-1", "1-1" };
            for (int i = 0; i < codes.Length; i++)
                WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, @p1, 1, @p1, 1, 1, 0); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", users[i], codes[i]);

            // 7-232's user gets its own code and 7-232-1, whose code extends it. 7-232-1's user
            // gets only its own code.
            Assert.That(Texts(Get("GetDepartment?UserID=23201"), "DeptCode"), Is.EqualTo(new[] { "7-232", "7-232-1" }));
            Assert.That(Texts(Get("GetDepartment?UserID=23202"), "DeptCode"), Is.EqualTo(new[] { "7-232-1" }));
            // The sub-bureau's people (SACode) see every department.
            XElement all = Get("GetDepartment?UserID=23203");
            Assert.That(Code(all), Is.EqualTo(200));
            Assert.That(Texts(all, "DeptCode"), Is.SupersetOf(codes));
            // A user in no department gets an empty list.
            Assert.That(Texts(Get("GetDepartment?UserID=23204"), "DeptCode"), Is.Empty);

            // Patrolmen of the configured kind (PATROLMAN.EXIST 2 by default), online by their GPS state, with their last position.
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (23201, 1, 2), (23202, 0, 2), (23203, 1, 1)");
            // Only 23201 has a position, and it comes back as stored.
            WorkflowData.Execute("INSERT INTO PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (23201, @p0, '100,200')", DateTime.Now);
            XElement men = Get("GetUserPosition?CurUserID=1&UserIDs=23201,23202,23203&UserTypes=1");
            Assert.That(Texts(men, "UserID"), Is.EqualTo(new[] { "23201", "23202" }));
            Assert.That(Texts(men, "StateName"), Is.EqualTo(new[] { "在线", "离线" }));
            Assert.That(Texts(men, "UserPosition")[0], Is.EqualTo("100,200"));
            // IDs that are no numbers name no one.
            Assert.That(Texts(Get("GetUserPosition?CurUserID=1&UserIDs=x&UserTypes=1"), "UserID"), Is.Empty);
        }

        [Test]
        public void EventsDictionaryAndQueriedValuesAreRead()
        {
            string text = Key();
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTCODE, DESCRIPTION, REPORTERID) VALUES (@p0, @p0, 7)", text);
            // The event list must include the row just inserted, found by its unique description.
            Assert.That(Texts(Get("GetPatrolEventList"), "Description"), Does.Contain(text));

            // NODEID is fixed at 23299 and deleted first so the insert cannot collide, while the
            // name is a fresh key.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 23299; INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (23299, @p0, 'v', 0)", text);
            Assert.That(Data(Get("GetNodeIdByNodeName?nodename=" + text)), Is.EqualTo("23299"));
            // A name that is not in the dictionary gives -401.
            Assert.That(Code(Get("GetNodeIdByNodeName?nodename=" + Key())), Is.EqualTo(-401));

            // The [$uid$] in the SQL is replaced by the uid argument, so the query reads UserA's
            // name.
            Assert.That(Data(Get("GetDefaultValuesBySQL?uid=" + WorkflowData.UserA + "&sql=" + E("select 名称 from FLOW_USERS where 用户ID = [$uid$]"))), Is.EqualTo("测试甲"));
            // SQL that fails to run gives -100.
            Assert.That(Code(Get("GetDefaultValuesBySQL?uid=1&sql=" + E("select x from nowhere"))), Is.EqualTo(-100));
            string users = "select 名称, 工号 from FLOW_USERS where 用户ID in (" + WorkflowData.UserA + ", " + WorkflowData.UserB + ") order by 用户ID";
            // Each element named string holds one column's values joined by | in row order: first
            // the names, then the job numbers.
            Assert.That(Texts(Get("GetDictValuesBySQL?uid=1&sql=" + E(users)), "string"), Is.EqualTo(new[] { "测试甲|测试乙", "wftest.a|wftest.b" }));
        }
    }
}
