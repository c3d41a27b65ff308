/*
 * Drives the field events web service end to end: tests write rows straight into the workflow,
 * repair and dictionary tables through WorkflowData, call the service over HTTP through Site, and
 * check the XML that comes back (often holding JSON text) or the workbooks and pages the export
 * calls leave under Exports. Case and Step build a repair case and a flow step that holds it.
 * AssessmentTimes and ClosedCases build the dictionary thresholds and the three finished cases
 * that the statistics and export tests count. Get, Value and Values read replies by local element
 * name, so the service's XML namespaces do not matter. Rows with fixed keys are deleted before
 * they are inserted, so a rerun starts from the same rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 175's field events service (MapgisCity_AltaBex.Code.Common/EventManagerREST.svc) and the data layer it hands on to (225):
    /// the hotline's and the patrol's events, the repair cases and their boxes, their statistics and workbooks, the devices a
    /// case is linked to. Each test puts in cases of its own (case numbers AB175-*, users 175xx, the month 2031-03).
    /// </summary>
    [TestFixture]
    public class AltaBexEventManagerTests
    {
        private const string Service = "/MapgisCity_AltaBex.Code.Common/EventManagerREST.svc/";
        /// <summary>
        /// Two folders above the test binaries; Exports below it is where export calls are expected
        /// to leave their files, and Workbook and the page test open them there by the name the
        /// service returns.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Exports = Path.Combine(Root, "BufFile", "OutFiles", "DownLoadFiles", "CityServer_EventManage");

        /// <summary>
        /// Parses the whole reply as XML, so it throws on any answer that is not XML; calls
        /// expected to fail go through Site.Send instead, where the status code can be read.
        /// </summary>
        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        /// <summary>
        /// Matches on local name only and includes the element itself, so it works when the named
        /// element is the reply's root; it returns null when no element has the name, and an assert
        /// then compares null.
        /// </summary>
        private static string Value(XElement answer, string name)
        {
            return answer.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
        }

        /// <summary>
        /// Only descendants, in document order, so the assertions that compare whole arrays also
        /// check the order the service listed them in.
        /// </summary>
        private static string[] Values(XElement answer, string name)
        {
            return answer.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        /// <summary>
        /// Percent-escapes the value so Chinese text, quotes, braces and commas reach the service
        /// unchanged in the query string.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>A case of the list with its site feedback (a pipe repair), closed when no step of the flow holds it.</summary>
        private static void Case(string caseNo, string dpt, string reported, string dispatched, string arrived, string ended, string fixMan)
        {
            // Clearing the case and its feedback first lets reruns and different tests reuse a
            // case number: AB175-S1 and S2 are built here by ClosedCases with one department and
            // by the paging test with another, and the later call's row is the one that counts.
            WorkflowData.Execute("DELETE FROM CIV_GD_WX_CASELIST WHERE CaseNo = @p0", caseNo);
            WorkflowData.Execute("DELETE FROM CIV_GD_WX_GW_FEEDBACK WHERE CASENO = @p0", caseNo);
            // The customer number is K followed by the case number, which is why the box searches
            // pass customerNo=KAB175-B; the customer name becomes 客户 plus the case number, as the
            // export test reads back.
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_CASELIST (CaseNo, EventSource, 事件类型, 上报时间, 客户编号, 联系电话, 客户名称, 客户地址, 信息类型, 发送部门, 事项内容, 派单时间) "
                + "VALUES (@p0, N'热线', N'漏水', @p1, @p2, '13800017500', N'客户' + @p0, N'一路', N'管道维修', @p3, N'路面冒水', @p4)",
                caseNo, reported, "K" + caseNo, dpt, dispatched);
            // A null ended gives an open case with no feedback row; otherwise the feedback's 主管规格
            // of 200 falls within the DN<=300 entry that AssessmentTimes writes.
            if (ended != null)
                WorkflowData.Execute("INSERT INTO CIV_GD_WX_GW_FEEDBACK (CASENO, 到场时间, 结束时间, 维修员, 维修方法, 是否有材料, 主管规格) VALUES (@p0, @p1, @p2, @p3, N'更换管段', N'是', 200)",
                    caseNo, arrived, ended, fixMan);
        }

        /// <summary>
        /// Writes one FLOWDOINGCASE row under the fixed ID0, replacing any earlier one, and the
        /// case number also fills 案件名称; preActivity and preMan are read back by the boxes as the
        /// previous activity and handler.
        /// </summary>
        private static void Step(int id0, string caseNo, int flowId, string flowName, int activityId, string activity, int userId, string preActivity = null, string preMan = null)
        {
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = @p0", id0);
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 案件名称, 流程ID, 流程名称, 活动ID, 活动名称, 承办人, 承办人ID, 承办意见, 前活动, 前承办人) "
                + "VALUES (@p0, @p1, @p1, @p2, @p3, @p4, @p5, N'维修员', @p6, N'请办理', @p7, @p8)", id0, caseNo, flowId, flowName, activityId, activity, userId, preActivity, preMan);
        }

        /// <summary>The assessment times of the statistics (minutes to arrive, hours to repair) in the data dictionary.</summary>
        private static void AssessmentTimes()
        {
            // Each triple is a parent node name, a child node name and its value: 管道维修 is 20 under
            // 到场考核时间, and 管道维修DN<=300 is 4 under 维修考核时间.
            foreach (var node in new[] { new[] { "到场考核时间", "管道维修", "20" }, new[] { "维修考核时间", "管道维修DN<=300", "4" } })
            {
                // The parent node is only added when missing, with PARENTID 0, so repeated runs do
                // not multiply it.
                if (WorkflowData.Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODENAME = @p0", node[0]).ToString() == "0")
                    WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, '', 0)", node[0]);
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = @p0", node[1]);
                // The child takes its PARENTID from the parent's NODEID through the select, so it
                // hangs under whichever parent row exists; the child itself was deleted just
                // before, which keeps one value per run.
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) SELECT @p0, @p1, NODEID FROM SYSDATADICTIONARY WHERE NODENAME = @p2", node[1], node[2], node[0]);
            }
        }

        /// <summary>Three closed cases of 2031-06 (the month no other test's cases are in): 咸安's arrived in 15 and 10 minutes and
        /// were repaired in 2 hours and 1, 温泉's in 30 minutes and 3 hours.</summary>
        private static void ClosedCases()
        {
            // Thresholds go in before the cases so every statistics call already finds them; the
            // cases are inserted in S1, S2, S3 order, which the ascending ID sort in the
            // statistics tests relies on.
            AssessmentTimes();
            Case("AB175-S1", "咸安营业所", "2031-06-05 08:00:00", "2031-06-05 08:10:00", "2031-06-05 08:25:00", "2031-06-05 10:10:00", "维修员175甲");
            Case("AB175-S2", "温泉营业所", "2031-06-06 08:00:00", "2031-06-06 08:10:00", "2031-06-06 08:40:00", "2031-06-06 11:10:00", "维修员175乙");
            Case("AB175-S3", "咸安营业所", "2031-06-07 08:00:00", "2031-06-07 08:10:00", "2031-06-07 08:20:00", "2031-06-07 09:10:00", "维修员175甲");
        }

        [Test]
        public void PatrolEventsAreListedAndTheirStateChanged()
        {
            // No delete comes first, so every run adds a row; MAX(ID) below picks the one this run
            // just added.
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EventState, EventType, ReporterName, ReportTime, DeviceNo) VALUES (N'未处理', N'漏水', N'巡检员175', '2031-03-01 09:00:00', 'AB175-P1')");
            string id = WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_GD_PATROLEVENT WHERE DeviceNo = 'AB175-P1'").ToString();
            // A page size of 1000, sorted by descending ID, puts the newest event on the first
            // page.
            XElement list = Get("GetPatrolEvents?customerNo=&pageSize=1000&pageIndex=1&sortFields=ID&direction=desc");
            CollectionAssert.Contains(Values(list, "DeviceNo"), "AB175-P1");

            // The state is passed as escaped text; success comes back as the string true inside
            // the XML.
            Assert.That(Value(Get("ChangePatrolEventStateById?eventID=" + id + "&stateID=" + Q("已关闭")), "success"), Is.EqualTo("true"));
            // Once its state has been changed, the event must be gone from the list.
            CollectionAssert.DoesNotContain(Values(Get("GetPatrolEvents?customerNo=&pageSize=1000&pageIndex=1&sortFields=ID&direction=desc"), "DeviceNo"), "AB175-P1");

            // Refused: an event that is not there, a sort field the events have not.
            Assert.That(Value(Get("ChangePatrolEventStateById?eventID=0&stateID=x"), "success"), Is.EqualTo("false"));
            // A refused sort field answers with a non-OK status, so the reply is read raw through
            // Site.Read to find the message 排序字段无效 rather than parsed by Get.
            using (var response = Site.Send("GET", Service + "GetPatrolEvents?customerNo=&pageSize=10&pageIndex=1&sortFields=nope&direction=desc"))
            {
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
                StringAssert.Contains("排序字段无效", Site.Read(response));
            }
        }

        [Test]
        public void HotlineEventsAreListedAndTheirStateChanged()
        {
            // The 未处理 dictionary node is made when missing, and its NODEID rather than the text is
            // stored as the event's EventState.
            if (WorkflowData.Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODENAME = N'未处理'").ToString() == "0")
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (N'未处理', '', 0)");
            object pending = WorkflowData.Scalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'未处理'");
            WorkflowData.Execute("INSERT INTO CIV_GD_HOTLINEEVENT (EventState, EventType, 事件类型, 上报时间, 联系电话, 客户名称) VALUES (@p0, N'热线', N'漏水', '2031-03-01 09:00:00', '1750001', N'热线客户175')", pending);
            string id = WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_GD_HOTLINEEVENT WHERE 联系电话 = '1750001'").ToString();

            // The row is found by its customer name, set through the 客户名称 column and listed as
            // CustomerName.
            XElement list = Get("EventManage/GetHotlineEvents?customerNo=&pageSize=1000&pageIndex=1&sortFields=ID&direction=desc");
            CollectionAssert.Contains(Values(list, "CustomerName"), "热线客户175");
            // The 17501 path segment is the acting user; after stateId 0 is set, the event must
            // drop out of the list.
            Assert.That(Value(Get("EventManage/17501/ChangeHotlineEventStateById?hotId=" + id + "&stateId=0"), "success"), Is.EqualTo("true"));
            CollectionAssert.DoesNotContain(Values(Get("EventManage/GetHotlineEvents?customerNo=&pageSize=1000&pageIndex=1&sortFields=ID&direction=desc"), "CustomerName"), "热线客户175");

            // Refused: an event that is not there.
            XElement none = Get("EventManage/17501/ChangeHotlineEventStateById?hotId=0&stateId=0");
            // An event id of 0 matches no event, so the reply carries success false and the
            // message 修改失败.
            Assert.That(Value(none, "success"), Is.EqualTo("false"));
            Assert.That(Value(none, "msg"), Is.EqualTo("修改失败"));
        }

        [Test]
        public void CustomersAreFoundByNumber()
        {
            WorkflowData.Execute("DELETE FROM yhjbxx WHERE yhbh = 'AB175-U1'");
            WorkflowData.Execute("INSERT INTO yhjbxx (yhbh, yhmc, yhdz, yhsj, chmc) VALUES ('AB175-U1', N'营业客户', N'二路', '13900017500', N'一册')");
            // A partial number, AB175-U, is enough to find customer AB175-U1 with its name and 册
            // name.
            XElement found = Get("EventManage/QueryCustomerByNo?customerNo=AB175-U");
            Assert.That(Value(found, "yhmc"), Is.EqualTo("营业客户"));
            Assert.That(Value(found, "chmc"), Is.EqualTo("一册"));
            // No match gives a reply with no yhbh elements rather than an error.
            Assert.That(Values(Get("EventManage/QueryCustomerByNo?customerNo=AB175-none"), "yhbh"), Is.Empty);
        }

        [Test]
        public void CaseBoxesListTheCasesOfTheirSteps()
        {
            // An open case: no arrival, end or repairer, so no feedback row is written.
            Case("AB175-B1", "咸安营业所", "2031-03-02 08:00:00", "2031-03-02 08:10:00", null, null, null);
            // The case's step sits at activity 41 of flow 4 with user 17501; its previous activity
            // 受理 comes back later as LastActivityName.
            Step(1750101, "AB175-B1", 4, "维修流程", 41, "维修派单", 17501, "受理", "受理员175");
            // A second step, for the delay case AB175-D1 in flow 5, gives the delay box something
            // to hold for the same user.
            Step(1750102, "AB175-D1", 5, "工单延时", 51, "延时审批", 17501);
            WorkflowData.Execute("DELETE FROM CIV_GD_CASEDELAY WHERE CaseNo = 'AB175-B1'");
            // The delay row ties case AB175-B1 to its delay case AB175-D1, so the delay box
            // reaches D1 through a search for B1's customer.
            WorkflowData.Execute("INSERT INTO CIV_GD_CASEDELAY (CaseNo, CaseStep, DelayCaseNo, Applicator, ApplicationTime, CurrentEndTime, DelayTimeLength, Reason) "
                + "VALUES ('AB175-B1', N'现场维修', 'AB175-D1', N'维修员', '2031-03-03 09:00:00', '2031-03-04 09:00:00', '24', N'材料未到')");
            // The list's own ID, not the case number, is what GetDelayCaseSubList takes as caseId.
            string id = WorkflowData.Scalar("SELECT ID FROM CIV_GD_WX_CASELIST WHERE CaseNo = 'AB175-B1'").ToString();
            const string page = "&pageSize=10&pageIndex=1&sortFields=ID&direction=desc";

            // Exactly one case must come back, at the activity its step holds.
            XElement dispatch = Get("EventManage/17501/GetDispatchCaseList?customerNo=KAB175-B" + page);
            Assert.That(Values(dispatch, "CaseNo"), Is.EqualTo(new[] { "AB175-B1" }));
            Assert.That(Value(dispatch, "ActivityName"), Is.EqualTo("维修派单"));
            XElement delayed = Get("EventManage/17501/GetDelayCaseList?customerNo=KAB175-B" + page);
            Assert.That(Value(delayed, "DelayCaseNo"), Is.EqualTo("AB175-D1"));
            Assert.That(Value(Get("EventManage/17501/GetDelayCaseSubList?caseId=" + id), "Reason"), Is.EqualTo("材料未到"));
            // The in-progress box is filtered by the handler, flow 4 and activity 41 of the step
            // above.
            XElement doing = Get("EventManage/GetDoingCaseList?CustomerNo=KAB175-B&FlowNo=&transactionManId=17501&flowId=4&activeId=41" + page);
            Assert.That(Value(doing, "LastActivityName"), Is.EqualTo("受理"));

            // Another user's boxes hold none of them; a user that is not a number is refused.
            Assert.That(Values(Get("EventManage/17502/GetDispatchCaseList?customerNo=KAB175-B" + page), "CaseNo"), Is.Empty);
            // The user segment x is not a number, so the call must not answer OK.
            using (var response = Site.Send("GET", Service + "EventManage/x/GetDelayCaseList?customerNo=" + page))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void FinishedSupervisedAndSearchedCasesAreListed()
        {
            // A closed case whose feedback names 维修员175乙, which the search returns as FixMan.
            Case("AB175-F1", "温泉营业所", "2031-03-02 08:00:00", "2031-03-02 08:10:00", "2031-03-02 08:40:00", "2031-03-02 11:10:00", "维修员175乙");
            WorkflowData.Execute("DELETE FROM FLOW_CASEINFO WHERE 案件编号 = 'AB175-F1'");
            // The FLOW_CASEINFO row with a 办结时间 is what the finished box is expected to find for
            // flow 4.
            WorkflowData.Execute("INSERT INTO FLOW_CASEINFO (案件编号, 案件名称, 流程ID, 办结时间) VALUES ('AB175-F1', N'漏水', 4, '2031-03-02 12:00:00')");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 17503");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (17503, N'受理员175')");
            WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE ID0 = 1750301");
            // The accepting step at activity 13 is done by user 17503, whose FLOW_USERS name
            // 受理员175 the search returns as HotTransactionMan.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 已办事件, 承办时间) VALUES (1750301, 'AB175-F1', 4, 13, 17503, N'受理', '2031-03-02 08:05:00')");
            const string page = "&pageSize=10&pageIndex=1&sortFields=ID&direction=desc";

            Assert.That(Values(Get("EventManage/GetFinishCaseList?userId=17501&CustomerNo=KAB175-F&FlowNo=&flowId=4&activeId=" + page), "CaseNo"), Is.EqualTo(new[] { "AB175-F1" }));
            // activityname carries 已归档 with its single quotes, escaped by Q; the date range
            // brackets the case's report time.
            XElement found = Get("EventManage/17501/GetSearchCaseList?externalCondition=&configValue=&fixStartTime=&fixEndTime=&fixMan=&CaseNo=AB175-F&hotReceiver=&sendDpt=&startDate=2031-03-01&endDate=2031-03-31"
                + "&customerphone=&customeraddr=&eventcategory=&activityname=" + Q("'已归档'") + "&customerno=&customername=" + page);
            Assert.That(Value(found, "HotTransactionMan"), Is.EqualTo("受理员175"));
            Assert.That(Value(found, "FixMan"), Is.EqualTo("维修员175乙"));
            // columnStr is checked only for containing the repairer's column name.
            Assert.That(Value(found, "columnStr"), Does.Contain("维修员"));

            // A step now holds the case at activity 42, so the supervised list shows that
            // activity, and the archived search below must no longer find it.
            Step(1750103, "AB175-F1", 4, "维修流程", 42, "咸安现场维修", 17501);
            Assert.That(Values(Get("EventManage/GetSuperviseFinishCaseList?userId=17501&CustomerNo=KAB175-F&FlowNo=&flowId=4" + page), "ActivityName"), Is.EqualTo(new[] { "咸安现场维修" }));
            // The case is no longer archived once a step holds it; a flow that is not a number is refused.
            Assert.That(Values(Get("EventManage/17501/GetSearchCaseList?externalCondition=&configValue=&fixStartTime=&fixEndTime=&fixMan=&CaseNo=AB175-F&hotReceiver=&sendDpt=&startDate=&endDate="
                + "&customerphone=&customeraddr=&eventcategory=&activityname=" + Q("'已归档'") + "&customerno=&customername=" + page), "CaseNo"), Is.Empty);
            // A flow id of x is not a number, so the call must not answer OK.
            using (var response = Site.Send("GET", Service + "EventManage/GetFinishCaseList?userId=17501&CustomerNo=&FlowNo=&flowId=x&activeId=" + page))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void SearchedCasesArePagedInTheOrderAsked()
        {
            // S2 is inserted first but reported an hour later than S1, so ID order and report-time
            // order disagree, and only a real sort by 上报时间 puts S1 first; these calls also replace
            // ClosedCases' rows under the same numbers.
            Case("AB175-S2", "咸安营业所", "2031-04-02 09:00:00", "2031-04-02 09:10:00", null, null, null);
            Case("AB175-S1", "咸安营业所", "2031-04-02 08:00:00", "2031-04-02 08:10:00", null, null, null);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 17503");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (17503, N'受理员175')");
            WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE ID0 IN (1750302, 1750303)");
            // Each case gets an accepting step by user 17503, like the one the finished-case
            // search reads HotTransactionMan from.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 已办事件, 承办时间) VALUES (1750302, 'AB175-S1', 4, 13, 17503, N'受理', '2031-04-02 08:05:00'), (1750303, 'AB175-S2', 4, 13, 17503, N'受理', '2031-04-02 09:05:00')");
            string search = "EventManage/17501/GetSearchCaseList?externalCondition=&configValue=&fixStartTime=&fixEndTime=&fixMan=&CaseNo=AB175-S&hotReceiver=&sendDpt=&startDate=&endDate="
                + "&customerphone=&customeraddr=&eventcategory=&activityname=" + Q("'已归档'") + "&customerno=&customername=&pageSize=1&sortFields=" + Q("上报时间") + "&direction=asc&pageIndex=";

            // The earlier report comes first although it was put in last.
            Assert.That(Values(Get(search + "1"), "CaseNo"), Is.EqualTo(new[] { "AB175-S1" }));
            // With a page size of 1, page 2 must hold exactly the second case.
            Assert.That(Values(Get(search + "2"), "CaseNo"), Is.EqualTo(new[] { "AB175-S2" }));
        }

        [Test]
        public void ACaseIsDeletedWithItsStepsAndFeedback()
        {
            Case("AB175-X1", "咸安营业所", "2031-03-02 08:00:00", "2031-03-02 08:10:00", "2031-03-02 08:40:00", "2031-03-02 11:10:00", "维修员175乙");
            Step(1750104, "AB175-X1", 4, "维修流程", 41, "维修派单", 17501);
            string id = WorkflowData.Scalar("SELECT ID FROM CIV_GD_WX_CASELIST WHERE CaseNo = 'AB175-X1'").ToString();
            // The case is deleted by its list ID; the two counts below check that its feedback and
            // its flow step went with it.
            Assert.That(Value(Get("EventManage/DeleteCaseByCaseID?caseID=" + id), "success"), Is.EqualTo("true"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_GW_FEEDBACK WHERE CASENO = 'AB175-X1'").ToString(), Is.EqualTo("0"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = 'AB175-X1'").ToString(), Is.EqualTo("0"));
            // The ID is gone after the first delete, so a second one must not answer OK.
            using (var response = Site.Send("GET", Service + "EventManage/DeleteCaseByCaseID?caseID=" + id))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ClosedCasesAreCountedAndJudgedInTime()
        {
            ClosedCases();
            // The date range covers the three closed cases only, sorted by ascending ID, which is
            // their insertion order.
            const string range = "wxlx=&sspq=&date1=2031-06-01&date2=2031-06-30&pageSize=10&pageIndex=1&sortFields=ID&direction=asc";
            XElement cases = Get("EventManage/GetSearchStatisticCaseList?hasMaterial=&" + range);
            Assert.That(Values(cases, "CaseNo"), Is.EqualTo(new[] { "AB175-S1", "AB175-S2", "AB175-S3" }));
            // 20 minutes to arrive and 4 hours to repair are the assessment times.
            Assert.That(Values(cases, "IsArrived"), Is.EqualTo(new[] { "及时", "不及时", "及时" }));
            // Dispatch at 08:10 and arrival at 08:25, 08:40 and 08:20 give 15, 30 and 10 minutes
            // against the 20-minute threshold, hence the judgements above; ends at 10:10, 11:10
            // and 09:10 are 2, 3 and 1 whole hours after dispatch.
            Assert.That(Values(cases, "FixHour"), Is.EqualTo(new[] { "2", "3", "1" }));

            // All three cases have the information type 管道维修, so a single row with a count of 3
            // comes back as JSON text in ExportJSON.
            Assert.That(Value(Get("EventManage/GetInfoTypeStatisticCaseList?" + range), "ExportJSON"), Is.EqualTo("[{\"信息类型\":\"管道维修\",\"数量\":3}]"));
            XElement byDpt = Get("EventManage/GetSendDptStatisticCaseList?" + range);
            // 咸安营业所 sent two of the cases and 温泉营业所 one; the element names stand for the two
            // departments.
            Assert.That(Value(byDpt, "XAStatisticNumber"), Is.EqualTo("2"));
            Assert.That(Value(byDpt, "WQStatisticNumber"), Is.EqualTo("1"));
            // 维修员175甲 repaired S1 and S3, so the count is 2.
            JArray byMan = JArray.Parse(Value(Get("EventManage/GetFixManStatisticCaseList?" + range), "fixManJSON"));
            Assert.That((string)byMan.Single(m => (string)m["维修员"] == "维修员175甲")["管道维修"], Is.EqualTo("2"));
            // The range spans two months; the month with no case must still appear, with 0.
            JArray months = JArray.Parse(Value(Get("EventManage/GetHistoryStatisticCaseList?wxlx=&sspq=&date1=2031-06-01&date2=2031-07-31&pageSize=10&pageIndex=1&sortFields=ID&direction=asc"), "ExportJSON"));
            Assert.That(months.Select(m => (string)m["年月"] + "=" + (string)m["管道维修"]), Is.EqualTo(new[] { "2031.06=3", "2031.07=0" }));
            JArray manInTime = JArray.Parse(Value(Get("EventManage/GetFixManInTimePercentStatisticCaseList?" + range), "ExportJSON"));
            // 维修员175乙's only case, S2, arrived in 30 minutes, over the 20-minute threshold, so the
            // rate is 0.00%.
            Assert.That((string)manInTime.Single(m => (string)m["维修员"] == "维修员175乙")["管道维修到场及时率"], Is.EqualTo("0.00%"));
            JArray dptInTime = JArray.Parse(Value(Get("EventManage/GetSendDptInTimePercentStatisticCaseList?" + range), "ExportJSON"));
            // Both of 咸安's cases arrived within 20 minutes, giving 100.00%, listed under the area
            // name without the 营业所 suffix.
            Assert.That((string)dptInTime.Single(m => (string)m["所属片区"] == "咸安")["管道维修到场及时率"], Is.EqualTo("100.00%"));

            // Refused: a month with no closed case has none; a sort field the cases have not.
            Assert.That(Values(Get("EventManage/GetSearchStatisticCaseList?hasMaterial=&wxlx=&sspq=&date1=2031-08-01&date2=2031-08-31&pageSize=10&pageIndex=1&sortFields=ID&direction=asc"), "CaseNo"), Is.Empty);
            // An unknown sort field must not answer OK.
            using (var response = Site.Send("GET", Service + "EventManage/GetSearchStatisticCaseList?hasMaterial=&wxlx=&sspq=&date1=2031-06-01&date2=2031-06-30&pageSize=10&pageIndex=1&sortFields=nope&direction=asc"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ADepartmentIsCountedByTypeWhenTheOneBeforeItHasNoCase()
        {
            AssessmentTimes();
            Case("AB175-J1", "咸安营业所", "2031-09-05 08:00:00", "2031-09-05 08:10:00", "2031-09-05 08:25:00", "2031-09-05 10:10:00", "维修员175甲");
            Case("AB175-J2", "咸嘉营业所", "2031-09-06 08:00:00", "2031-09-06 08:10:00", "2031-09-06 08:25:00", "2031-09-06 10:10:00", "维修员175乙");
            // The range holds one 咸安 case and one 咸嘉 case and no 温泉 case, so WQ must come out 0
            // while XJ still counts 咸嘉's single case.
            XElement byDpt = Get("EventManage/GetSendDptStatisticCaseList?wxlx=&sspq=&date1=2031-09-01&date2=2031-09-30&pageSize=10&pageIndex=1&sortFields=ID&direction=asc");
            Assert.That(Value(byDpt, "WQStatisticNumber"), Is.EqualTo("0"));
            Assert.That(Value(byDpt, "XJStatisticNumber"), Is.EqualTo("1"), "咸嘉's case, with none of 温泉's");
        }

        /// <summary>
        /// Opens a file from Exports and returns one string array per row of the first sheet, or of
        /// the named one; missing rows become empty arrays so indexes match sheet row numbers, and
        /// missing cells become empty strings. Row 0 is the header, so data starts at index 1.
        /// </summary>
        private static string[][] Workbook(string name, string sheet = null)
        {
            using (FileStream file = File.OpenRead(Path.Combine(Exports, name)))
            {
                IWorkbook book = WorkbookFactory.Create(file);
                ISheet s = sheet == null ? book.GetSheetAt(0) : book.GetSheet(sheet);
                return Enumerable.Range(0, s.LastRowNum + 1).Select(r => s.GetRow(r))
                    .Select(row => row == null ? new string[0] : Enumerable.Range(0, row.LastCellNum).Select(c => row.GetCell(c)?.ToString() ?? "").ToArray()).ToArray();
            }
        }

        /// <summary>
        /// The body is sent as JSON, and the reply's XML root text is returned, which holds the
        /// file name, page name or result that the call gives.
        /// </summary>
        private static string Posted(string path, object body)
        {
            return XElement.Parse(Site.Post(Service + path, Newtonsoft.Json.JsonConvert.SerializeObject(body))).Value;
        }

        [Test]
        public void CasesAndStatisticsAreExportedToWorkbooks()
        {
            ClosedCases();
            // The select fills the 案件列表 template, and the reply's text is the workbook's name
            // under Exports.
            string grid = Get("EventManage/ExportDataGrid?sqlStr=" + Q("select CaseNo, 事件类型, 客户名称, 发送部门 from CIV_GD_WX_CASELIST where CaseNo = 'AB175-S2'") + "&templateName=" + Q("案件列表")).Value;
            Assert.That(Workbook(grid)[1], Is.EqualTo(new[] { "AB175-S2", "漏水", "客户AB175-S2", "温泉营业所" }));
            // The delete and insert go as one batch; the device's Guid is kept with its braces,
            // and the linked-cases query below matches it in that form.
            WorkflowData.Execute("DELETE FROM CIV_WX_GD_GISRECORD WHERE caseno = 'AB175-S3'; INSERT INTO CIV_WX_GD_GISRECORD (Guid, caseno, 图层名称, 维修次数, 挂接时间) VALUES ('{AB175-D3}', 'AB175-S3', N'阀门175', 1, '2031-06-07 09:00:00')");
            string linked = Get("EventManage/ExportDataGrid?sqlStr=" + Q("select CaseNo, 事件类型, 客户名称, 发送部门 from CIV_GD_WX_CASELIST where CaseNo in (select caseno from CIV_WX_GD_GISRECORD where Guid = '{AB175-D3}')") + "&templateName=" + Q("案件列表")).Value;
            Assert.That(Workbook(linked)[1][0], Is.EqualTo("AB175-S3"), "the cases of a device named by its Guid as kept, in braces");

            // sqlStr is a JSON object mapping sheet names to queries, and exportIds names the
            // sheets to fill.
            string sheets = Get("EventManage/ExportMultiSheet?sqlStr=" + Q("{\"反馈\":\"select CASENO, 维修员, 维修方法 from CIV_GD_WX_GW_FEEDBACK where CASENO = 'AB175-S1'\",\"案件\":\"select CaseNo, 事件类型, 客户名称, 发送部门 from CIV_GD_WX_CASELIST where CaseNo = 'AB175-S1'\"}")
                + "&templateName=" + Q("案件列表") + "&exportIds=" + Q("反馈,案件")).Value;
            // The reply is a JSON array: item 1 holds the workbook's name, while item 0 is where
            // the refused calls below put their message.
            string multi = (string)JArray.Parse(sheets)[1];
            // The first sheet holds the feedback query's row: case, repairer and repair method.
            Assert.That(Workbook(multi)[1], Is.EqualTo(new[] { "AB175-S1", "维修员175甲", "更换管段" }));
            Assert.That(Workbook(multi, "案件")[1][0], Is.EqualTo("AB175-S1"));

            string closed = Get("EventManage/ExportStatisticCase?hasMaterial=&wxlx=&sspq=&date1=2031-06-01&date2=2031-06-30&pageSize=10&pageIndex=1&sortFields=ID&direction=asc&templateName=" + Q("统计案件")).Value;
            // Column 18 of the closed-case workbook holds the arrival judgement, in the same order
            // as the statistics list.
            Assert.That(Workbook(closed).Skip(1).Select(r => r[0] + ":" + r[18]), Is.EqualTo(new[] { "AB175-S1:及时", "AB175-S2:不及时", "AB175-S3:及时" }));

            // exportJson uses single quotes; the 统计报表 template places its first data row at sheet
            // row 10.
            string json = Posted("EventManage/ExportStatisticThroughJson", new { templateName = "统计报表", exportFileName = "信息类型统计175", exportJson = "[{'信息类型':'管道维修','数量':'3'}]" });
            Assert.That(Workbook(json)[10], Is.EqualTo(new[] { "管道维修", "3" }));
            // The returned path ends with the template name as the file name.
            StringAssert.EndsWith("/信息类型175.xlsx", Posted("EventManage/ExportDataTableThroughJson", new { templateName = "信息类型175", exportJson = "[{'信息类型':'管道维修'}]" }));
            // The file is named by inXlsName.
            StringAssert.EndsWith("/案件175.xlsx", Posted("EventManage/ExportFromSql", new { inSql = "select CaseNo from CIV_GD_WX_CASELIST where CaseNo like 'AB175-S%'", inXlsName = "案件175" }));

            // Refused: a template that is not there, a sheet the template has not, queries that are no JSON object.
            StringAssert.Contains("Could not find", Site.Get(Service + "EventManage/ExportDataGrid?sqlStr=" + Q("select CaseNo from CIV_GD_WX_CASELIST") + "&templateName=" + Q("没有的模板")));
            // A sheet the template does not have is told back by name in item 0.
            Assert.That((string)JArray.Parse(Get("EventManage/ExportMultiSheet?sqlStr=" + Q("{\"案件\":\"select 1\"}") + "&templateName=" + Q("案件列表") + "&exportIds=" + Q("其他")).Value)[0], Is.EqualTo("模板中没有页签：其他"));
            // A sqlStr that is no JSON object still gives an array, with a non-empty message
            // first.
            Assert.That((string)JArray.Parse(Get("EventManage/ExportMultiSheet?sqlStr=" + Q("select 1") + "&templateName=" + Q("案件列表") + "&exportIds=" + Q("案件")).Value)[0], Is.Not.Empty, "a failure is told as one");
        }

        [Test]
        public void AStatisticsProcedureFillsATemplateShownAsAPage()
        {
            ClosedCases();
            // REPLACE strips any single quotes from the value passed in, so 咸安营业所 matches whether
            // or not it arrives quoted; only the 咸安 cases S1 and S3 are selected, ordered by case
            // number.
            WorkflowData.Execute("CREATE PROCEDURE AltaBexCases175 @dpt nvarchar(50) AS SELECT CaseNo, 事件类型, 客户名称, 发送部门 FROM CIV_GD_WX_CASELIST WHERE 发送部门 = REPLACE(@dpt, '''', '') AND CaseNo LIKE 'AB175-S%' ORDER BY CaseNo");
            // MyParameter pairs the procedure's parameter name dpt with its value through an
            // underscore.
            string page = Posted("EventManage/ExportStatistic", new { procName = "AltaBexCases175", MyParameter = "dpt_咸安营业所", templateName = "案件列表" });
            StringAssert.EndsWith(".html", page);
            // The page is HTML-decoded first, so the cell text can be matched as plain characters.
            string html = WebUtility.HtmlDecode(File.ReadAllText(Path.Combine(Exports, page)));
            StringAssert.Contains("<td>AB175-S1</td><td>漏水</td>", html);
            StringAssert.Contains("<td>AB175-S3</td>", html);
            // A workbook of the same name sits beside the page; with row 0 as the header, S1 and
            // S3 are rows 1 and 2.
            Assert.That(Workbook(page.Replace(".html", ".xls"))[2][0], Is.EqualTo("AB175-S3"));
            // Refused: a procedure that finds nothing makes no page.
            Assert.That(Posted("EventManage/ExportStatistic", new { procName = "AltaBexCases175", MyParameter = "dpt_无此部门", templateName = "案件列表" }), Is.Empty);
        }

        [Test]
        public void MiscStatementsRunAndOtherStatementsAreNot()
        {
            string inserted = Posted("EventManage/SqlMiscOp", new { inSql = "insert into CIV_GD_PATROLEVENT (EventType, DeviceNo) values ('misc', 'AB175-M1')" });
            // A select returns its rows as JSON text in outResult.
            Assert.That(Value(XElement.Parse(Site.Post(Service + "EventManage/SqlMiscOp", "{\"inSql\":\"select DeviceNo from CIV_GD_PATROLEVENT where DeviceNo = 'AB175-M1'\"}")), "outResult"), Is.EqualTo("[{\"DeviceNo\":\"AB175-M1\"}]"));
            XElement other = XElement.Parse(Site.Post(Service + "EventManage/SqlMiscOp", "{\"inSql\":\"drop table CIV_GD_PATROLEVENT\"}"));
            // A drop statement is not run: outNumber is empty, and the count below shows the table
            // and its row still exist.
            Assert.That(Value(other, "outNumber"), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_PATROLEVENT WHERE DeviceNo = 'AB175-M1'").ToString(), Is.EqualTo("1"));
        }

        [Test]
        public void ADeviceIsLinkedToACaseAndItsRepairsCounted()
        {
            Case("AB175-L1", "咸安营业所", "2031-03-02 08:00:00", "2031-03-02 08:10:00", "2031-03-02 08:40:00", "2031-03-02 11:10:00", "维修员175丙");
            WorkflowData.Execute("DELETE FROM CIV_WX_GD_GISRECORD WHERE caseno = 'AB175-L1'");
            // The repairer of the case's source is a user of a department.
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 17506");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (17506, N'维修员175丙')");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 17506");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称) VALUES (17506, N'维修班175')");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = 17506");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (17506, 17506)");
            // The reply is the number of cases marked: 1 for an existing case, 0 for a case number
            // with no row.
            Assert.That(Get("EventManage/UpdateCaseDeviceStatus?isLinked=" + Q("是") + "&caseNo=AB175-L1").Value, Is.EqualTo("1"));
            Assert.That(Get("EventManage/UpdateCaseDeviceStatus?isLinked=" + Q("是") + "&caseNo=AB175-none").Value, Is.EqualTo("0"));

            using (var map = new OldMapService("altabex"))
            {
                // The query adds device {AB175-G1} of layer 消火栓 to the case; the map service's
                // name is appended last, so the same link can be sent with a service that does not
                // exist.
                string link = "BindRelationShipOper?caseNo=AB175-L1&Guid=" + Q("{AB175-G1}") + "&layerName=" + Q("消火栓") + "&layerID=0&repairCount=1&auditor=" + Q("审核员")
                    + "&auditorID=3&remark=" + Q("换阀") + "&OID=1&oper=add&geometry=&position=" + Q("100,100") + "&mapServerName=";
                Assert.That(Value(Get(link + map.Name), "success"), Is.EqualTo("true"));
                // After binding, the map's stored data must show 维修次数 as 2.
                StringAssert.Contains("\"维修次数\": \"2\"", GisMaps.Read("altabex"));
                XElement bound = Get("QueryCaseBindInfo?caseNo=AB175-L1");
                Assert.That(Value(bound, "isSuccess"), Is.EqualTo("true"));
                StringAssert.Contains("{AB175-G1}", bound.ToString());

                // Department 17506 is found through FLOW_USER_ROLE for user 17506, whose name
                // matches the case's repairer, so the case is listed.
                XElement source = Get("GetCaseSource?startTime=2031-03-01&endTime=2031-03-31&department=17506&repairMan=");
                StringAssert.Contains("AB175-L1", source.ToString());
                // An empty start time is refused with the message 时间参数不能为空.
                Assert.That(Value(Get("GetCaseSource?startTime=&endTime=2031-03-31&department=0&repairMan="), "Msg"), Is.EqualTo("时间参数不能为空"));

                // Refused: a map service that is not published; the case's link is not kept then.
                WorkflowData.Execute("DELETE FROM CIV_WX_GD_GISRECORD WHERE caseno = 'AB175-L1'");
                // The link was deleted just before, so the zero count below shows the failed bind
                // kept no link.
                Assert.That(Value(Get(link + "AB175无此服务"), "success"), Is.EqualTo("false"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_WX_GD_GISRECORD WHERE caseno = 'AB175-L1'").ToString(), Is.EqualTo("0"));
            }
        }

        [Test]
        public void TheRepairedDevicesOfALayerAreListedWithTheirGisFields()
        {
            Case("AB175-G1", "咸安营业所", "2031-03-02 08:00:00", "2031-03-02 08:10:00", "2031-03-02 08:40:00", "2031-03-02 11:10:00", "维修员175丁");
            // A second case whose number sorts after and whose device's Guid sorts before: each keeps its own device's fields.
            Case("AB175-G2", "咸安营业所", "2031-03-03 08:00:00", "2031-03-03 08:10:00", "2031-03-03 08:40:00", "2031-03-03 11:10:00", "维修员175丁");
            WorkflowData.Execute("DELETE FROM CIV_WX_GD_GISRECORD WHERE caseno IN ('AB175-G1', 'AB175-G2')");
            // G1's device is {AB175-D1} and G2's is {AB175-D0}, both on layer 泵站175, the name that
            // MPDB_FCLS gives class 17501 below.
            WorkflowData.Execute("INSERT INTO CIV_WX_GD_GISRECORD (Guid, caseno, 图层名称, 维修次数, 挂接时间) VALUES ('{AB175-D1}', 'AB175-G1', N'泵站175', 3, '2031-03-02 11:00:00'), ('{AB175-D0}', 'AB175-G2', N'泵站175', 1, '2031-03-03 11:00:00')");
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 17501");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (17501, N'泵站175')");
            WorkflowData.Execute("DELETE FROM MPDB_FLDINF WHERE CLSID = 17501");
            // The field rows name table MA17501 and its 编号, 口径 and Guid columns, from which the
            // device attributes are read.
            WorkflowData.Execute("INSERT INTO MPDB_FLDINF (CLSID, TableName, FldName, AliasName, EdtEnable) VALUES (17501, 'MA17501', N'编号', '', 0), (17501, 'MA17501', N'口径', '', 0), (17501, 'MA17501', N'Guid', '', 8)");
            // The device table is created only when it does not yet exist, then emptied, so reruns
            // start with just these two devices.
            WorkflowData.Execute("IF OBJECT_ID('MA17501') IS NULL CREATE TABLE MA17501 (Guid nvarchar(50), 编号 nvarchar(50), 口径 int)");
            WorkflowData.Execute("DELETE FROM MA17501");
            WorkflowData.Execute("INSERT INTO MA17501 (Guid, 编号, 口径) VALUES ('{AB175-D1}', 'P-17501', 300), ('{AB175-D0}', 'P-17500', 100)");

            // The reply's text is a JSON array with one item per repaired device of the layer in
            // the range.
            JArray devices = JArray.Parse(Get("EventManage/GetGisFixAttributes?startDate=2031-03-01&endDate=2031-03-31&deviceType=" + Q("泵站175")).Value);
            JObject device = (JObject)devices.Single(d => (string)d["案卷编号"] == "AB175-G1");
            // The key is matched ignoring case, and the stored {AB175-D1} comes back without its
            // braces.
            Assert.That((string)device.GetValue("guid", StringComparison.OrdinalIgnoreCase), Is.EqualTo("AB175-D1"));
            Assert.That((string)device["编号"], Is.EqualTo("P-17501"));
            Assert.That((string)device["口径"], Is.EqualTo("300"));
            // G2 must get P-17500, its own device's number, not the first device's.
            Assert.That((string)devices.Single(d => (string)d["案卷编号"] == "AB175-G2")["编号"], Is.EqualTo("P-17500"));
            // Refused: a layer the GIS database has not.
            using (var response = Site.Send("GET", Service + "EventManage/GetGisFixAttributes?startDate=2031-03-01&endDate=2031-03-31&deviceType=" + Q("无此图层175")))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void TheHandheldListsTheCasesAUserIsDoing()
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 17504");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (17504, N'派单员175')");
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 活动ID = 17541");
            // Activity 17541 is the dispatch node of flow 175, the step before the one the
            // handheld user holds.
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点名称) VALUES (17541, 175, N'派单175')");
            // User 17505 holds case AB175-H1 at activity 17542; the previous activity and handler
            // are 派单175 and 派单员175.
            Step(1750105, "AB175-H1", 175, "维修175", 17542, "现场维修", 17505, "派单175", "派单员175");
            WorkflowData.Execute("DELETE FROM LANDFLOWGLOB WHERE ID0 = 1750501");
            // The dispatch step's opinion 尽快处理 is what the handheld reply returns as Opinion.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办意见, 承办时间) VALUES (1750501, 'AB175-H1', 175, 17541, 17504, N'尽快处理', '2031-03-02 08:05:00')");

            // planID 0 leaves no flow out, so the case comes back with ResultCode 200.
            XElement doing = Get("EventManage/GetDoingCase?userID=17505&planID=0");
            Assert.That(Value(doing, "ResultCode"), Is.EqualTo("200"));
            Assert.That(Value(doing, "CaseNo"), Is.EqualTo("AB175-H1"));
            Assert.That(Value(doing, "Opinion"), Is.EqualTo("尽快处理"));
            // The plan's flow is left out.
            Assert.That(Value(Get("EventManage/GetDoingCase?userID=17505&planID=175"), "ResultCode"), Is.EqualTo("-400"));
        }
    }
}
