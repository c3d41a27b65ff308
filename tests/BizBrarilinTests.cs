/*
 * Drives the BRARILIN REST service over HTTP and checks its XML answers against rows that each
 * test writes straight into the database and removes again. The small helpers parse an answer,
 * escape query values, pick one named value out of any depth of the answer, and unwrap the
 * DataList that list calls return. Most tests seed rows, call one or more service methods in
 * order, then read the tables back to see the effect. Cleanup sits in finally blocks where a
 * failed assertion would otherwise leave rows behind, and always deletes child rows before their
 * parent rows.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 097_CitySvrBizBRARILIN (Services/CitySvr_Biz_BRARILIN/REST/BizBRARILINRest.svc, answers XML): the patrol
    /// task units done, the apps a device reports, a case's feedbacks and readers, the valve jobs of a
    /// connection with their feedbacks, and the third-party construction projects (its own ThreePartConstruction).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BizBrarilinTests
    {
        /// <summary>
        /// Every call appends a method name and its query string to this path.
        /// </summary>
        const string Svc = "/Services/CitySvr_Biz_BRARILIN/REST/BizBRARILINRest.svc/";

        /// <summary>
        /// Parses the whole answer as XML, so an answer that is not XML fails the test with a parse
        /// exception instead of a false assertion.
        /// </summary>
        static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        /// <summary>
        /// Percent-encodes a query value, so Chinese text, commas and semicolons reach the service
        /// as one parameter.
        /// </summary>
        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// DescendantsAndSelf yields the element itself and then its descendants in document order,
        /// so the first element with that local name wins whatever its namespace or depth. A
        /// missing name gives null, which lets an equality assertion fail with a message instead of
        /// throwing.
        /// </summary>
        static string Field(XElement e, string name)
        {
            XElement f = e.DescendantsAndSelf().FirstOrDefault(d => d.Name.LocalName == name);
            return f == null ? null : f.Value;
        }

        /// <summary>
        /// First throws when the answer has no DataList child, so an error answer fails here. The
        /// children come back as they are: some answers hold one child whose text is a JSON array
        /// (see the feedback test).
        /// </summary>
        static XElement[] Data(XElement answer)
        {
            return answer.Elements().First(e => e.Name.LocalName == "DataList").Elements().ToArray();
        }

        [Test]
        public void TheHelloAnswerHoldsNoUsersRows()
        {
            // HelloWorld is the only call here that reads the raw text without parsing it as XML.
            string answer = Site.Get(Svc + "HelloWorld");
            Assert.That(answer, Does.Contain("BizBRARILINRest"));
            // The answer must not contain the text PASSWORD anywhere.
            Assert.That(answer, Does.Not.Contain("PASSWORD"));
        }

        [Test]
        public void PatrolTaskUnitsAreSetDoneByTheirTasks()
        {
            // Three units of a plan flow of the test's own (PLANFLOWID 97000), the third of another plan kind (PLANLB 1).
            WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE PLANFLOWID = 97000");
            // The three rows are inserted in one statement, so their TASK_IDs are taken as
            // consecutive below.
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, TASKSTATE, PLANLB) VALUES (97000, 0, 0), (97000, 0, 0), (97000, 0, 1)");
            try
            {
                // MIN gives the first row only because the DELETE above cleared any rows left by
                // an earlier run.
                int first = Convert.ToInt32(WorkflowData.Scalar("SELECT MIN(TASK_ID) FROM PATROL_TASKUNIT WHERE PLANFLOWID = 97000"));
                int second = first + 1, third = first + 2;
                // Reads TASKSTATE back as text: 0 is open and 100 is done in these assertions.
                Func<int, string> state = id => WorkflowData.Scalar("SELECT TASKSTATE FROM PATROL_TASKUNIT WHERE TASK_ID = @p0", id).ToString();
                // The list holds the first and third ids, so the call succeeds as a whole even
                // though the third unit is left alone.
                Assert.That(Field(XElement.Parse(Site.Post(Svc + "CompletePatrolTask?IDList=" + Q(first + "," + third) + "&userId=1", "")), "ResultCode"), Is.EqualTo("1"));
                Assert.That(state(first), Is.EqualTo("100"));
                // The third unit has PLANLB 1, which this call does not set done.
                Assert.That(state(third), Is.EqualTo("0"), "a unit of another plan kind");
                // The units done again, or of no such task: nothing changes, and the call says so.
                Assert.That(Field(XElement.Parse(Site.Post(Svc + "CompletePatrolTask?IDList=" + Q((third + 1000) + "") + "&userId=1", "")), "ResultCode"), Is.EqualTo("-1"));
                // The second unit was never in a list, so it stays open.
                Assert.That(state(second), Is.EqualTo("0"));
                // A list that is not comma-separated numbers is turned away with this message, and
                // nothing is updated.
                Assert.That(Field(XElement.Parse(Site.Post(Svc + "CompletePatrolTask?IDList=" + Q("1;drop") + "&userId=1", "")), "ResultMessage"), Is.EqualTo("传递巡线任务ID无效"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE PLANFLOWID = 97000");
            }
        }

        [Test]
        public void ADevicesAppsReplaceItsEarlierList()
        {
            // Eight hex digits of a new GUID keep the device serial apart from other runs.
            string device = "BB-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            JArray apps = new JArray(new JObject { ["deviceSerialNum"] = device, ["appName"] = "巡检", ["packageName"] = "a.b", ["versionName"] = "1.0" },
                                     new JObject { ["deviceSerialNum"] = device, ["appName"] = "地图", ["packageName"] = "c.d", ["versionName"] = "2.0" });
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "ReportAppInfo", apps.ToString())), "ResultCode"), Is.EqualTo("1"));
            // The second report lists only the first app.
            apps.RemoveAt(1);
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "ReportAppInfo", apps.ToString())), "ResultCode"), Is.EqualTo("1"));
            // One row after two reports shows a report replaces the device's earlier rows instead
            // of adding to them.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM APPLICATION_INFO WHERE DEVICE_SERIAL_NUM = @p0", device).ToString(), Is.EqualTo("1"), "the device's list as last reported");
            // The remaining row is the app left in the second report.
            Assert.That(WorkflowData.Scalar("SELECT 应用名称 FROM APPLICATION_INFO WHERE DEVICE_SERIAL_NUM = @p0", device), Is.EqualTo("巡检"));
            WorkflowData.Execute("DELETE FROM APPLICATION_INFO WHERE DEVICE_SERIAL_NUM = @p0", device);
        }

        [Test]
        public void ACasesFeedbacksAndReadersAreKept()
        {
            string caseNo = "BB-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Two feedback rows for the same case number.
            WorkflowData.Execute("INSERT INTO CIV_GD_CASEFEEDBACK (CASENO) VALUES (@p0), (@p0)", caseNo);
            XElement list = Get("FetchFeedbackList?caseNo=" + caseNo);
            // The DataList holds a single element whose text is a JSON array, one entry per
            // feedback row.
            Assert.That(JArray.Parse(Data(list).Single().Value).Count, Is.EqualTo(2), list.ToString());
            // A case with no feedbacks gives an empty array, not an error.
            Assert.That(JArray.Parse(Data(Get("FetchFeedbackList?caseNo=BB-无此案卷")).Single().Value), Is.Empty, "a case of no feedbacks");

            Assert.That(Field(Get("ReadCase?caseNo=" + caseNo + "&flowName=" + Q("处置流程") + "&userID=" + WorkflowData.UserA + "&userName=" + Q("测试甲")), "ResultCode"), Is.EqualTo("200"));
            // The same user reads the same case a second time.
            Get("ReadCase?caseNo=" + caseNo + "&flowName=" + Q("处置流程") + "&userID=" + WorkflowData.UserA + "&userName=" + Q("测试甲"));
            // Still one read record, so a repeated read by one user is not recorded again.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_READRECORD WHERE CASENO = @p0", caseNo).ToString(), Is.EqualTo("1"), "read once");
            WorkflowData.Execute("DELETE FROM CIV_GD_CASEFEEDBACK WHERE CASENO = @p0", caseNo);
            WorkflowData.Execute("DELETE FROM CIV_GD_READRECORD WHERE CASENO = @p0", caseNo);
        }

        [Test]
        public void AValveManListsHisOpenJobsWithTheirFeedbacksAndClosesOne()
        {
            // One connection row dated today; the valve jobs below hang from it.
            WorkflowData.Execute("INSERT INTO CIV_TOUCHPASS (碰通日期, 事件状态, 是否存在) VALUES (@p0, 0, 1)", DateTime.Today);
            // MAX(ID) is taken as the row just inserted.
            int touch = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_TOUCHPASS"));
            // Two jobs for valve person '97': one open (状态 '0') and one already done ('1').
            WorkflowData.Execute("INSERT INTO 阀门事件表 (碰通ID, 工程名称, 阀门人员ID, 阀门人员, 状态) VALUES (@p0, N'BB-管道改线', '97', N'测试甲', '0'), (@p0, N'BB-已办', '97', N'测试甲', '1')", touch);
            int job = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM 阀门事件表 WHERE 工程名称 = N'BB-管道改线'"));
            // One feedback for the open job; its number FM-97 and operator are checked below.
            WorkflowData.Execute("INSERT INTO 阀门碰通反馈表 (阀门事件ID, 阀门名称, 阀门编号, 开关操作人员, 新旧阀门) VALUES (@p0, N'一号阀', 'FM-97', N'测试乙', N'新')", job);
            try
            {
                // Only the open job is listed for the person, so state '1' rows are left out.
                XElement jobs = Get("GetFMEventList?userId=97");
                Assert.That(Data(jobs).Select(j => Field(j, "projectName")), Is.EqualTo(new[] { "BB-管道改线" }), jobs.ToString());
                // Feedbacks are asked for by connection id, not job id, and are reached through
                // the jobs of that connection.
                XElement feedbacks = Get("GetFMfkList?ptID=" + touch);
                Assert.That(feedbacks.Descendants().Where(e => e.Name.LocalName == "bh").Select(e => e.Value), Is.EqualTo(new[] { "FM-97" }), feedbacks.ToString());
                // The feedback's own id, used for the detail call.
                string fb = feedbacks.Descendants().First(e => e.Name.LocalName == "id").Value;
                Assert.That(Field(Get("GetFMfkDetailByID?id=" + fb), "kgczry"), Is.EqualTo("测试乙"));
                // A non-numeric id gets an answer whose ResultCode is not 200 instead of a fault.
                Assert.That(Field(Get("GetFMfkDetailByID?id=x"), "ResultCode"), Is.Not.EqualTo("200"));
                // The equipment info of a job reports the feedback's switch operator as operater.
                Assert.That(Field(Get("GetFMEquipBaseInfo?eventID=" + job), "operater"), Is.EqualTo("测试乙"));

                // Setting state 1 closes the job, so the next listing is empty.
                Assert.That(Field(Get("UpdateFMState?id=" + job + "&state=1"), "ResultCode"), Is.EqualTo("200"));
                Assert.That(Data(Get("GetFMEventList?userId=97")), Is.Empty);
                // An id with no job gives -100.
                Assert.That(Field(Get("UpdateFMState?id=0&state=1"), "ResultCode"), Is.EqualTo("-100"), "no such job");
            }
            finally
            {
                // Feedbacks, then jobs, then the connection, so no child row outlives its parent.
                WorkflowData.Execute("DELETE FROM 阀门碰通反馈表 WHERE 阀门事件ID = @p0", job);
                WorkflowData.Execute("DELETE FROM 阀门事件表 WHERE 碰通ID = @p0", touch);
                WorkflowData.Execute("DELETE FROM CIV_TOUCHPASS WHERE ID = @p0", touch);
            }
        }

        [Test]
        public void ARegulatorManListsHisOpenJobsWithTheirNewAndOldRegulatorsAndClosesOne()
        {
            WorkflowData.Execute("INSERT INTO CIV_TOUCHPASS (碰通日期, 事件状态, 是否存在) VALUES (@p0, 0, 1)", DateTime.Today);
            int touch = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_TOUCHPASS"));
            // The regulator person id is numeric here, unlike the valve person's text id.
            WorkflowData.Execute("INSERT INTO 调压事件表 (碰通ID, 工程名称, 调压人员ID, 调压人员, 状态) VALUES (@p0, N'BB-调压改线', 9797, N'测试甲', '0')", touch);
            int job = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM 调压事件表 WHERE 碰通ID = @p0", touch));
            // One feedback in the new-regulator table and one in the old-regulator table, both for
            // the same job.
            WorkflowData.Execute("INSERT INTO 新增调压器碰通反馈表 (调压事件ID, 调压器名称, 调压器编号, 开通人员) VALUES (@p0, N'新调压器', 'TY-N97', N'测试乙')", job);
            WorkflowData.Execute("INSERT INTO 老调压器碰通反馈表 (调压事件ID, 日期, 调压器名称, 调压器编号, 开关操作人员) VALUES (@p0, '2031-08-01', N'老调压器', 'TY-O97', N'测试丙')", job);
            try
            {
                XElement jobs = Get("GetTYEventList?userId=9797");
                Assert.That(Data(jobs).Select(j => Field(j, "projectName")), Is.EqualTo(new[] { "BB-调压改线" }), jobs.ToString());
                XElement feedbacks = Get("GetTYfkList?ptID=" + touch);
                // Both tables' feedbacks come back as TYfkData items in one list.
                XElement[] items = feedbacks.Descendants().Where(e => e.Name.LocalName == "TYfkData").ToArray();
                // isNew tells them apart: 1 for the new table's row, 0 for the old's; sorting
                // makes the comparison independent of answer order.
                Assert.That(items.Select(e => Field(e, "bh") + ":" + Field(e, "isNew")).OrderBy(x => x), Is.EqualTo(new[] { "TY-N97:1", "TY-O97:0" }), feedbacks.ToString());
                // Each detail call reads its own table: ktry holds the new table's 开通人员, kgczry
                // the old table's 开关操作人员.
                Assert.That(Field(Get("GetTYNewfkDetailByID?id=" + Field(items.Single(e => Field(e, "isNew") == "1"), "id")), "ktry"), Is.EqualTo("测试乙"));
                Assert.That(Field(Get("GetTYOldfkDetailByID?id=" + Field(items.Single(e => Field(e, "isNew") == "0"), "id")), "kgczry"), Is.EqualTo("测试丙"));
                // operater comes from the old-regulator feedback's operator, not the new one's.
                Assert.That(Field(Get("GetTYEquipBaseInfo?eventID=" + job), "operater"), Is.EqualTo("测试丙"));
                // Non-numeric ids here and for the user id below are answered with a code other
                // than 200.
                Assert.That(Field(Get("GetTYEquipBaseInfo?eventID=x"), "ResultCode"), Is.Not.EqualTo("200"));

                Assert.That(Field(Get("UpdateTYState?id=" + job + "&state=1"), "ResultCode"), Is.EqualTo("200"));
                // Once the job is closed the person's open list is empty.
                Assert.That(Data(Get("GetTYEventList?userId=9797")), Is.Empty);
                Assert.That(Field(Get("GetTYEventList?userId=x"), "ResultCode"), Is.Not.EqualTo("200"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 新增调压器碰通反馈表 WHERE 调压事件ID = @p0", job);
                WorkflowData.Execute("DELETE FROM 老调压器碰通反馈表 WHERE 调压事件ID = @p0", job);
                WorkflowData.Execute("DELETE FROM 调压事件表 WHERE 碰通ID = @p0", touch);
                WorkflowData.Execute("DELETE FROM CIV_TOUCHPASS WHERE ID = @p0", touch);
            }
        }

        [Test]
        public void AReportedConstructionIsKeptWithItsFirstFollowUp()
        {
            // A random suffix keeps the project name unique, so rows can be found and deleted by
            // name.
            string name = "BB-报" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Each form control is a Name/Value pair; the names are column names of the target
            // table.
            Func<string, string, JObject> control = (n, v) => new JObject { ["Name"] = n, ["Value"] = v };
            var controls = new JArray(control("工程名称", name), control("施工地点", "BB路2号"), control("上报人ID", WorkflowData.UserA.ToString()), control("工程状态", "未完工"),
                control("插旗", "是"), control("备注", "BB-报备"), control("无此字段", "x"));
            try
            {
                // The table to write comes from the query string and the controls from the posted
                // JSON.
                XElement reported = XElement.Parse(Site.Post(Svc + "ReportThreePartGDFormForBRARILIN?table=CIV_THREEPART_CONSTRUCTION", controls.ToString()));
                Assert.That(Field(reported, "ResultCode"), Is.EqualTo("200"), reported.ToString());
                int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_THREEPART_CONSTRUCTION WHERE 工程名称 = @p0", name));
                // The service assigns the event number: SG followed by today's date as yyyyMMdd.
                Assert.That((string)WorkflowData.Scalar("SELECT 事件编号 FROM CIV_THREEPART_CONSTRUCTION WHERE ID = @p0", id), Does.StartWith("SG" + DateTime.Now.ToString("yyyyMMdd")));
                // The report also writes a first follow-up row (table spelled CONSTUCTION)
                // carrying the same 插旗 and 备注.
                Assert.That(WorkflowData.Scalar("SELECT 插旗 FROM CIV_THREEPART_CONSTUCTION_FOLLOW WHERE CONSTRUCTIONID = @p0 AND 备注 = N'BB-报备'", id), Is.EqualTo("是"));

                // A table name the service does not accept gives -200.
                XElement refused = XElement.Parse(Site.Post(Svc + "ReportThreePartGDFormForBRARILIN?table=BB_无此表", controls.ToString()));
                Assert.That(Field(refused, "ResultCode"), Is.EqualTo("-200"));
            }
            finally
            {
                // Follow-ups are found through the project name, since the id may never have been
                // read if the report failed.
                WorkflowData.Execute("DELETE FROM CIV_THREEPART_CONSTUCTION_FOLLOW WHERE CONSTRUCTIONID IN (SELECT ID FROM CIV_THREEPART_CONSTRUCTION WHERE 工程名称 = @p0)", name);
                WorkflowData.Execute("DELETE FROM CIV_THREEPART_CONSTRUCTION WHERE 工程名称 = @p0", name);
            }
        }

        [Test]
        public void ConstructionProjectsOfAReporterAreListedWithTheirFollowUps()
        {
            // A project reported by UserA, in state 施工中, with one follow-up below.
            WorkflowData.Execute("INSERT INTO CIV_THREEPART_CONSTRUCTION (事件编号, 工程名称, 施工地点, 工程状态, 上报人, 上报人ID, 上报时间, 是否存在) VALUES ('BB-C1', N'BB-燃气改迁', N'BB路', N'施工中', N'测试甲', @p0, '2031-08-01', 1)", WorkflowData.UserA);
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_THREEPART_CONSTRUCTION WHERE 事件编号 = 'BB-C1'"));
            WorkflowData.Execute("INSERT INTO CIV_THREEPART_CONSTUCTION_FOLLOW (CONSTRUCTIONID, 跟进时间, 工程状态, 备注, 是否存在) VALUES (@p0, '2031-08-02', N'施工中', N'BB-已插旗', 1)", id);
            try
            {
                // The key narrows the list to this project; startIndex and endIndex page the
                // result from 1 to 10.
                XElement list = Get("FetchConstructList?uid=" + WorkflowData.UserA + "&type=&startTime=&endTime=&startIndex=1&endIndex=10&key=" + Q("BB-燃气") + "&reportName=");
                XElement project = Data(list).Single();
                // followCount counts the project's follow-up rows.
                Assert.That(Field(project, "followCount"), Is.EqualTo("1"), list.ToString());
                // BZ carries the follow-up's 备注.
                Assert.That(Field(Data(Get("GetLastFollowInfo?constructID=" + id)).Single(), "BZ"), Is.EqualTo("BB-已插旗"));
                // Query string shared by both base-list calls: UserA's projects matching the key,
                // no department or dates.
                string mine = "departID=&userID=" + WorkflowData.UserA + "&key=" + Q("BB-燃气") + "&startTime=&endTime=";
                Assert.That(Data(Get("FetchConstructBaseList?state=0&" + mine)).Select(p => Field(p, "pojName")), Is.EqualTo(new[] { "BB-燃气改迁" }));
                // State 3 leaves out a project still 施工中.
                Assert.That(Data(Get("FetchConstructBaseList?state=3&" + mine)), Is.Empty, "not done");
                Assert.That(Data(Get("FetchConstructBaseList2?state=0&" + mine)).Select(p => Field(p, "eventNum")), Is.EqualTo(new[] { "BB-C1" }));
                // With no dates every follow-up is listed; a start time after the follow-up's time
                // lists none.
                Assert.That(Data(Get("GetConstructFollowList?constructionID=" + id + "&startTime=&endTime=")).Select(f => Field(f, "BZ")), Is.EqualTo(new[] { "BB-已插旗" }));
                Assert.That(Data(Get("GetConstructFollowList?constructionID=" + id + "&startTime=2031-09-01&endTime=")), Is.Empty);

                // A follow-up posted as JSON whose state is 已完工.
                string follow = new JObject { ["CONSTRUCTIONID"] = id.ToString(), ["GJSJ"] = "2031-08-03 09:00:00", ["SBR"] = "测试甲", ["SBRID"] = WorkflowData.UserA.ToString(), ["state"] = "已完工", ["BZ"] = "BB-已交底" }.ToString();
                XElement reported = XElement.Parse(Site.Post(Svc + "FollowReport", follow));
                Assert.That(Field(reported, "ResultCode"), Is.EqualTo("200"), reported.ToString());
                XElement detail = Get("GetConstructionDetaiByID?id=" + id);
                // The detail now shows state 已完工, so a follow-up report also updates the project's
                // state.
                Assert.That(Field(detail, "pojName") + Field(detail, "state"), Is.EqualTo("BB-燃气改迁已完工"), detail.ToString());
                Assert.That(Field(Get("GetConstructionDetaiByID?id=x"), "ResultCode"), Is.Not.EqualTo("200"));
                // Another user's list does not include UserA's project.
                Assert.That(Data(Get("FetchConstructList?uid=" + WorkflowData.UserB + "&type=&startTime=&endTime=&startIndex=1&endIndex=10&key=" + Q("BB-燃气") + "&reportName=")), Is.Empty);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM CIV_THREEPART_CONSTUCTION_FOLLOW WHERE CONSTRUCTIONID = @p0", id);
                WorkflowData.Execute("DELETE FROM CIV_THREEPART_CONSTRUCTION WHERE ID = @p0", id);
            }
        }

        [Test]
        public void APatrolTaskUnitIsSetDone()
        {
            // Clearing leftovers first makes MIN(TASK_ID) below pick this test's row.
            WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE PLANFLOWID = 97001");
            WorkflowData.Execute("INSERT INTO PATROL_TASKUNIT (PLANFLOWID, TASKSTATE, PLANLB) VALUES (97001, 0, 1)");
            try
            {
                int id = Convert.ToInt32(WorkflowData.Scalar("SELECT MIN(TASK_ID) FROM PATROL_TASKUNIT WHERE PLANFLOWID = 97001"));
                // Unlike CompletePatrolTask, this call sets a PLANLB 1 unit done.
                Assert.That(Field(XElement.Parse(Site.Post(Svc + "SetTaskStateDone?taskId=" + id + "&userId=1", "")), "ResultCode"), Is.EqualTo("1"));
                Assert.That(WorkflowData.Scalar("SELECT TASKSTATE FROM PATROL_TASKUNIT WHERE TASK_ID = @p0", id).ToString(), Is.EqualTo("100"));
                // An id with no unit gives -1.
                Assert.That(Field(XElement.Parse(Site.Post(Svc + "SetTaskStateDone?taskId=" + (id + 1000) + "&userId=1", "")), "ResultCode"), Is.EqualTo("-1"), "no such unit");
                // The escaped id reads 1;drop, which is not a number, so it is turned away with
                // this message.
                Assert.That(Field(XElement.Parse(Site.Post(Svc + "SetTaskStateDone?taskId=1%3Bdrop&userId=1", "")), "ResultMessage"), Is.EqualTo("设置任务表完成状态失败，任务ID无效"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROL_TASKUNIT WHERE PLANFLOWID = 97001");
            }
        }
    }
}
