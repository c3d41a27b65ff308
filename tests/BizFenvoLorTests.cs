/*
 * Exercises the pipe-project service under Svc against SQL Server. Each test seeds rows straight
 * into the tables with WorkflowData.Execute, calls one or more service methods through Site, and
 * then checks two things: the XML answer, read with Field and Data, and the rows the service
 * wrote. Key gives every test its own case numbers and project names, so checks on contained text
 * do not pick up rows left behind by other tests or runs. Rows added to FLOWDOINGCASE and form
 * files written under ConfCenter are removed in finally blocks; other seeded rows stay. Controls
 * and Report build the JSON control lists and query strings that the form and feedback methods
 * take.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 099_CitySvrBizFenvoLor (Services/CitySvr_Biz_FenvoLor/REST/FenvoLorRest.svc, answers XML): the mobile client of
    /// 300's gas pipe projects: the projects a crew member reports on, the weld tests' batches and the supervisor on
    /// site, the survey's hand-over check, the pre-acceptance records, on 300's tables.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BizFenvoLorTests
    {
        /// <summary>
        /// Ends with a slash, so a method name and its query string are appended directly, e.g. Svc
        /// + "GetTestNumber?caseno=FL-…".
        /// </summary>
        const string Svc = "/Services/CitySvr_Biz_FenvoLor/REST/FenvoLorRest.svc/";

        static XElement Get(string path)
        {
            // The answer body must be XML; XElement.Parse throws an XmlException on anything else,
            // which fails the test before any assertion runs.
            return XElement.Parse(Site.Get(Svc + path));
        }

        static string Field(XElement e, string name)
        {
            // Matches on LocalName so a namespace on the answer's elements does not matter. Only
            // direct children are searched, and the first match wins.
            XElement f = e.Elements().FirstOrDefault(d => d.Name.LocalName == name);
            // Returns null when the field is absent, so an Is.EqualTo check on a missing
            // ResultCode fails rather than throws.
            return f == null ? null : f.Value;
        }

        static string Data(XElement answer)
        {
            // Joins the text of every child of DataList with no separator, so Does.Contain checks
            // look across all items at once. Is.EqualTo("1") therefore needs the items' texts to
            // join to exactly "1". First throws if the answer has no DataList element.
            return string.Concat(answer.Elements().First(e => e.Name.LocalName == "DataList").Elements().Select(e => e.Value));
        }

        static string Key()
        {
            // "N" formats the GUID as 32 hex digits with no hyphens; the first 8 give an
            // 11-character value such as "FL-3f2a9c01", short enough for name and case-number
            // columns.
            return "FL-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        static int Project(string name, string state)
        {
            // Values are bound in the order of the @p placeholders. The type columns are fixed,
            // and only the name and the state vary.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_MAIN (PROJECTNAME, PROJECTTYPE, USEGASTYPE, PROJECTSTATE, EXIST) VALUES (@p0, N'庭院', N'民用', @p1, 1)", name, state);
            // The name comes from Key and so is unique; MAX(ID) for it is the row just inserted,
            // even if the same name were reused.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_RENTELIN_PROJECT_MAIN WHERE PROJECTNAME = @p0", name));
        }

        /// <summary>
        /// The crew member is on both projects, so the only thing that separates them is
        /// PROJECTSTATE: 在建 is listed, 关闭 is not.
        /// </summary>
        [Test]
        public void ACrewMemberReportsOnTheOpenProjectsOfHisCrew()
        {
            string open = Key(), closed = Key();
            // Random().Next(9999) yields 0 to 9998, giving a user ID from 990000 to 999998, apart
            // from the fixed small IDs other tests use.
            int user = 990000 + new Random().Next(9999);
            foreach (int id in new[] { Project(open, "在建"), Project(closed, "关闭") })
                WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CREW (PROJECTID, UNIT, TYPE, USERID, EXIST) VALUES (@p0, N'管道安装施工单位', N'施工员', @p1, 1)", id, user);
            XElement answer = Get("FetchNeedReportList?userID=" + user);
            Assert.That(Field(answer, "ResultCode"), Is.EqualTo("200"));
            Assert.That(Data(answer), Does.Contain(open));
            Assert.That(Data(answer), Does.Not.Contain(closed));
            // Goes through Site.Send rather than Get because the answer to a non-numeric ID is not
            // expected to be a 200 XML body.
            Assert.That(Site.Send("GET", Svc + "FetchNeedReportList?userID=x").StatusCode, Is.Not.EqualTo(System.Net.HttpStatusCode.OK), "a user's ID is a number");
        }

        /// <summary>
        /// Two welds are seeded, and only the second is marked up to standard; each gets one NDT
        /// record. The test then checks the batch counter, the weld list and the refusal for an
        /// unknown case.
        /// </summary>
        [Test]
        public void AWeldTestsNextBatchCountsTheBatchesDone()
        {
            string caseNo = Key();
            // ID is read back by case number, since the insert returns nothing; the later inserts
            // link to it through NDTID.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_NDT_INFO (CASENO) VALUES (@p0)", caseNo);
            object ndt = WorkflowData.Scalar("SELECT ID FROM CIV_RENTELIN_PROJECT_NDT_INFO WHERE CASENO = @p0", caseNo);
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_NDT_DETAIL (NDTID, CODE) VALUES (@p0, N'焊口1'), (@p0, N'焊口2')", ndt);
            WorkflowData.Execute("UPDATE CIV_RENTELIN_PROJECT_NDT_DETAIL SET ISSTANDARD = '1' WHERE NDTID = @p0 AND CODE = N'焊口2'", ndt);
            // One record per weld of this case, i.e. two rows, both in what the service counts as
            // batch 1.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_NDT_RECORD (WELDID) SELECT ID FROM CIV_RENTELIN_PROJECT_NDT_DETAIL WHERE NDTID = @p0", ndt);

            // The first read gives "1", one TestNumberAdd gives "2". The order matters: the add
            // must run between the two reads.
            Assert.That(Data(Get("GetTestNumber?caseno=" + caseNo)), Is.EqualTo("1"));
            Assert.That(Field(Get("TestNumberAdd?caseno=" + caseNo), "ResultCode"), Is.EqualTo("200"));
            Assert.That(Data(Get("GetTestNumber?caseno=" + caseNo)), Is.EqualTo("2"));
            // The welds still to test: those not up to standard.
            string welds = Data(Get("FetchNDTTestList?caseno=" + caseNo));
            Assert.That(welds, Does.Contain("焊口1"));
            Assert.That(welds, Does.Not.Contain("焊口2"));
            // A case with no welds has nothing to count.
            XElement refused = Get("TestNumberAdd?caseno=" + Key());
            Assert.That(Field(refused, "ResultCode"), Is.EqualTo("-100"));
            Assert.That(Field(refused, "ResultMessage"), Does.Contain("检测失败，请重新检测"));
        }

        /// <summary>
        /// SetIsInsite writes inInsite into ISSUPERVISORARRIVE of the case's row; a case number
        /// with no row is answered -100.
        /// </summary>
        [Test]
        public void TheSupervisorIsSetOnSiteOfAWeldTestThatIs()
        {
            string caseNo = Key();
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_NDT_INFO (CASENO) VALUES (@p0)", caseNo);
            Assert.That(Field(Get("SetIsInsite?caseno=" + caseNo + "&inInsite=1"), "ResultCode"), Is.EqualTo("200"));
            // ToString makes the check independent of whether the column comes back as a number or
            // as text.
            Assert.That(WorkflowData.Scalar("SELECT ISSUPERVISORARRIVE FROM CIV_RENTELIN_PROJECT_NDT_INFO WHERE CASENO = @p0", caseNo).ToString(), Is.EqualTo("1"));
            Assert.That(Field(Get("SetIsInsite?caseno=" + Key() + "&inInsite=1"), "ResultCode"), Is.EqualTo("-100"));
        }

        /// <summary>
        /// Two handlers, 991 and 992, hold the same survey step. The handover answer is checked as
        /// feedback piles up: 100 none, 400 partial, 300 one not qualified, 200 all qualified.
        /// </summary>
        [Test]
        public void ASurveyIsHandedOverOnlyWhenEachSurveyorFoundItQualified()
        {
            string caseNo = Key();
            // ID0 is computed inside the insert as MAX(ID0)+1, or 1 on an empty table. The second
            // insert reads the first one's row, so the two get consecutive IDs.
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人ID, 承办人) SELECT COALESCE(MAX(ID0), 0) + 1, @p0, N'开工报告', N'勘察确认', 991, N'甲' FROM FLOWDOINGCASE", caseNo);
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人ID, 承办人) SELECT COALESCE(MAX(ID0), 0) + 1, @p0, N'开工报告', N'勘察确认', 992, N'乙' FROM FLOWDOINGCASE", caseNo);
            try
            {
                // Each call adds one more feedback row and then asks again; rows accumulate, so
                // the asserts below must run in this order.
                Func<string, int, string> feedback = (result, user) =>
                {
                    WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_FEEDBACK_INFO (FLOWNAME, STEPNAME, CASENO, UserID, RESULT) VALUES (N'开工报告', N'勘察确认', @p0, @p1, @p2)", caseNo, user, result);
                    return Field(Get("ProjectIsHandover?caseno=" + caseNo), "ResultCode");
                };
                Assert.That(Field(Get("ProjectIsHandover?caseno=" + caseNo), "ResultCode"), Is.EqualTo("100"), "no feedback yet");
                Assert.That(feedback("合格", 991), Is.EqualTo("400"), "乙 has not fed back");
                Assert.That(feedback("不合格", 992), Is.EqualTo("300"));
                // 992 now has a 不合格 and a later 合格 row; 200 shows only the later one is taken.
                Assert.That(feedback("合格", 992), Is.EqualTo("200"), "the last feedback of each counts");
                Assert.That(Field(Get("ProjectIsHandover?caseno=" + Key()), "ResultMessage"), Does.Contain("不存在该记录"));
            }
            finally
            {
                // Only the doing-case rows are removed, so they do not show up in other tests'
                // task lists; the feedback rows stay.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
            }
        }

        /// <summary>
        /// The record is found by both project ID and case number; a non-numeric project ID is
        /// answered with 工程不存在 instead of a query error.
        /// </summary>
        [Test]
        public void APreAcceptancesRecordsAreReadByItsProject()
        {
            string caseNo = Key();
            int project = Project(Key(), "在建");
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD (PROJECTID, CASENO, PREACCEPTANCE_CONTENT, ISQUALIFIED) VALUES (@p0, @p1, N'管道试压', N'合格')", project, caseNo);
            XElement answer = Get("FetchPreCheckRecord?projectID=" + project + "&caseno=" + caseNo);
            Assert.That(Field(answer, "ResultCode"), Is.EqualTo("200"));
            Assert.That(Data(answer), Does.Contain("管道试压"));
            Assert.That(Field(Get("FetchPreCheckRecord?projectID=x&caseno=" + caseNo), "ResultMessage"), Does.Contain("工程不存在"));
        }
        /// <summary>
        /// A survey row and a doing-case row at 勘察确认 are assigned to one user. The paged list must
        /// include the survey's ID, and the single task read by ID must carry the case number.
        /// </summary>
        [Test]
        public void ASurveyorsTasksAreTheSurveysAtHisConfirmation()
        {
            int project = Project(Key(), "在建");
            string caseNo = Key();
            int user = 990000 + new Random().Next(9999);
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_SURVEY (CASENO, PROJECTID) VALUES (@p0, @p1)", caseNo, project);
            // The survey's ID is the taskID the list reports, so it is read back before the
            // service is called.
            int task = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_RENTELIN_PROJECT_SURVEY WHERE CASENO = @p0", caseNo));
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人ID) SELECT COALESCE(MAX(ID0), 0) + 1, @p0, N'开工报告', N'勘察确认', @p1 FROM FLOWDOINGCASE", caseNo, user);
            try
            {
                XElement answer = Get("FetchProsfectDoingList?uid=" + user + "&startIndex=1&endIndex=10");
                Assert.That(Field(answer, "ResultCode"), Is.EqualTo("200"));
                // DataList items hold JSON text, so the ID is looked for as the literal
                // "taskID":<id> with no quotes around the number.
                Assert.That(Data(answer), Does.Contain("\"taskID\":" + task));
                Assert.That(Field(Get("FetchProsfectDoingList?uid=" + user + "&startIndex=a&endIndex=10"), "ResultMessage"), Does.Contain("传递参数有误"));
                // The task ID goes in the path, not the query, and "x" in that slot is answered as
                // a bad parameter.
                Assert.That(Data(Get("GetProspectTask/" + task)), Does.Contain(caseNo));
                Assert.That(Field(Get("GetProspectTask/x"), "ResultMessage"), Does.Contain("传递参数有误"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
            }
        }

        /// <summary>
        /// Three forms on one project, all with BUILD_AGREE 同意 and a finished case flow. The one
        /// with SUPER_AGREE 不同意 is left out, and so is the one a quantity confirmation already
        /// points at.
        /// </summary>
        [Test]
        public void TheContactFormsToConfirmAreThoseAgreedAndFinishedNotYetConfirmed()
        {
            int project = Project(Key(), "在建");
            string agreed = Key(), confirmed = Key(), refused = Key();
            foreach (string c in new[] { agreed, confirmed, refused })
            {
                // @p1 fills both CASENO and CONTENT, so the case number shows up in the list
                // however the form is rendered.
                WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CONTACT_LIST (PROJECTID, CASENO, CONTENT, BUILD_AGREE, SUPER_AGREE) VALUES (@p0, @p1, @p1, N'同意', @p2)", project, c, c == refused ? "不同意" : "同意");
                WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CASEFLOW (PROJECTID, CASENO, FINISHFLAG, EXIST) VALUES (@p0, @p1, 1, 1)", project, c);
            }
            // CONTACT_CASENO ties this confirmation to the "confirmed" form; its own case number
            // is a fresh Key and plays no part.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM (PROJECTID, CASENO, CONTACT_CASENO) VALUES (@p0, @p1, @p2)", project, Key(), confirmed);
            string list = Data(Get("FetchNeedGCLXDList?projectid=" + project));
            Assert.That(list, Does.Contain(agreed));
            Assert.That(list, Does.Not.Contain(confirmed));
            Assert.That(list, Does.Not.Contain(refused));
            Assert.That(Field(Get("FetchNeedGCLXDList?projectid=x"), "ResultMessage"), Does.Contain("传递参数有误"));
        }

        /// <summary>
        /// The contact case waits at 审核. Finishing it without feedback changes nothing; once a 同意
        /// feedback for that step exists, the case leaves the flow, its case flow is flagged
        /// finished, and the project moves to 暂缓开工.
        /// </summary>
        [Test]
        public void ACaseIsFinishedAndItsProjectPausedOnlyOnceItsStepHasFedBack()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("工程联系单", 9911);
            string caseNo = ValsaTixTests.ContactCase(project);
            // The step ID is the case's current ID0, which both finish calls need along with the
            // case number.
            int step = ValsaTixTests.StepOf(caseNo);
            XElement refused = Get("CaseFinishAndChangeStateTask?ID0=" + step + "&caseno=" + caseNo + "&projectID=" + project);
            // Refused (no feedback of the case yet; the task's answer keeps its own empty error, not the finish's message).
            Assert.That(Field(refused, "ResultCode"), Is.EqualTo("-100"));
            Assert.That(WorkflowData.Scalar("SELECT PROJECTSTATE FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project), Is.EqualTo("在建"));
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));

            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_FEEDBACK_INFO (PROJECTID, CASENO, FLOWNAME, STEPNAME, RESULT) VALUES (@p0, @p1, N'工程联系单', N'审核', N'同意')", project, caseNo);
            Assert.That(Field(Get("CaseFinishAndChangeStateTask?ID0=" + step + "&caseno=" + caseNo + "&projectID=" + project), "ResultCode"), Is.EqualTo("200"));
            Assert.That(ProjectFlowData.Step(caseNo), Is.Null);
            // Convert.ToInt32 lets the flag compare as 1 whether the column is a bit, an integer
            // or text.
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT FinishFlag FROM CIV_RENTELIN_PROJECT_CASEFLOW WHERE CaseNO = @p0", caseNo)), Is.EqualTo(1));
            Assert.That(WorkflowData.Scalar("SELECT PROJECTSTATE FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project), Is.EqualTo("暂缓开工"));

            // A case finished as it stands (no feedback asked), its project left as it is.
            string other = ValsaTixTests.ContactCase(project);
            // ID0 0 matches no step, so the case number alone is not enough to finish it.
            Assert.That(Field(Get("CaseFinish?ID0=0&caseno=" + other), "ResultMessage"), Does.Contain("该案件不存在"));
            Assert.That(Field(Get("CaseFinish?ID0=" + ValsaTixTests.StepOf(other) + "&caseno=" + other), "ResultCode"), Is.EqualTo("200"));
            Assert.That(ProjectFlowData.Step(other), Is.Null);
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT FinishFlag FROM CIV_RENTELIN_PROJECT_CASEFLOW WHERE CaseNO = @p0", other)), Is.EqualTo(1));
        }
        /// <summary>
        /// Report posts the approval's controls for the restart step against the restart table.
        /// Only a case that already has a row there gets the value written.
        /// </summary>
        [Test]
        public void ARestartsApprovalIsWrittenToItsRecord()
        {
            string caseNo = Key();
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_RESTART (CASENO) VALUES (@p0)", caseNo);
            // Project and step are 1 here; the write is checked only by the case number.
            Assert.That(Field(Report(1, 1, caseNo, "复工报告", "复工审批", "CIV_RENTELIN_PROJECT_RESTART", Controls("ISDIRECTORAPPROVED", "同意", "SUPERVISEDESCRIPTION", "可以复工")), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT SUPERVISEDESCRIPTION FROM CIV_RENTELIN_PROJECT_RESTART WHERE CASENO = @p0", caseNo), Is.EqualTo("可以复工"));
            // No record of the case: nothing is written.
            Assert.That(Field(Report(1, 1, Key(), "复工报告", "复工审批", "CIV_RENTELIN_PROJECT_RESTART", Controls("ISDIRECTORAPPROVED", "同意")), "ResultCode"), Is.EqualTo("-100"));
        }
        /// <summary>
        /// The form layout is read from a text file named after source, two directories above the
        /// test binaries. The file is written before the call and deleted in finally, so it never
        /// outlives the test.
        /// </summary>
        [Test]
        public void ACasesFormIsFilledFromItsRecord()
        {
            string caseNo = Key(), source = Key();
            // GetFullPath resolves the two ".." so Combine yields a plain absolute path.
            string file = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "ConfCenter", "CityInterface", "Conf", "MapgisCity_WorkFlowForm", source + ".txt");
            // The form's JSON names the restart table and one control, SUPERVISEDESCRIPTION, whose
            // stored value must show up in the answer.
            System.IO.File.WriteAllText(file, "{\"TableName\":\"CIV_RENTELIN_PROJECT_RESTART\",\"Groups\":[{\"Name\":\"复工\",\"Controls\":[{\"Name\":\"SUPERVISEDESCRIPTION\",\"Type\":\"文本框\"}]}]}");
            try
            {
                WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_RESTART (CASENO, SUPERVISEDESCRIPTION) VALUES (@p0, @p1)", caseNo, caseNo + "-desc");
                XElement form = Get("GetFromValueByCaseno?CaseNo=" + caseNo + "&source=" + source);
                Assert.That(Field(form, "ResultCode"), Is.EqualTo("200"));
                // Checks the whole answer's XML text, since the value may sit anywhere in the
                // groups and controls.
                Assert.That(form.ToString(), Does.Contain(caseNo + "-desc"));
                Assert.That(Field(Get("GetFromValueByCaseno?CaseNo=" + Key() + "&source=" + source), "ResultMessage"), Does.Contain("案件不存在"));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
        /// <summary>
        /// ReportEventAndLog takes a JSON body and answers with the new row's ID in ResultCode; the
        /// row is then found by that ID, the description and the project.
        /// </summary>
        [Test]
        public void AnEventOnAProjectIsReportedForItsAudit()
        {
            string text = Key();
            // A project ID of its own, far from the projects other fixtures make.
            int project = new Random().Next(970000000, 980000000);
            XElement answer = XElement.Parse(Site.Post(Svc + "ReportEventAndLog", "{\"projectid\":\"" + project + "\",\"EventType\":\"质量\",\"Description\":\"" + text + "\",\"money\":\"300\",\"CHECKEDDEPT\":\"一队\",\"ReportID\":\"5\"}"));
            // int.Parse throws if ResultCode is not a number, so an error answer fails here.
            int id = int.Parse(Field(answer, "ResultCode"));
            Assert.That(id, Is.GreaterThan(0));
            // MONEY is compared with the string "300", so the column comes back as text.
            Assert.That(WorkflowData.Scalar("SELECT MONEY FROM CIV_GD_RENTELIN_PROJECT_EVENTANDLOG WHERE ID = @p0 AND DESCRIPTION = @p1 AND PROJECTID = @p2 AND EXIST = 1", id, text, project), Is.EqualTo("300"));
            // A body without projectid is refused with exactly 工程为空.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "ReportEventAndLog", "{\"Description\":\"x\"}")), "ResultMessage"), Is.EqualTo("工程为空"));
        }
        /// <summary>
        /// The contact flow gets three steps, and one extra unit is granted an activity; the
        /// handover tree for the case at its current step must then include 测试乙.
        /// </summary>
        [Test]
        public void AProjectCasesHandOverTreeHoldsTheProjectsPeople()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("工程联系单", 9914, "受理", "审核", "复核");
            string caseNo = ValsaTixTests.ContactCase(project);
            int step = ValsaTixTests.StepOf(caseNo);
            int unit = ValsaTixData.Units();
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (991403, @p0)", unit + 2);
            // The step, direction and case go in the JSON body and the project in the query; an
            // empty nextActiveID leaves the next activity to the flow.
            string tree = Site.Post(Svc + "WorkFlow/GetHandoverTree?projectID=" + project, "{\"stepID\":" + step + ",\"direction\":1,\"nextActiveID\":\"\",\"caseNo\":\"" + caseNo + "\"}");
            Assert.That(tree, Does.Contain("测试乙"));
            // Nothing sent of the case: no tree.
            Assert.That(Site.Post(Svc + "WorkFlow/GetHandoverTree?projectID=" + project, "null"), Does.Not.Contain("测试乙"));
        }
        /// <summary>
        /// An inspection form whose ATTACHMENT lists two upload paths is reported. Each path
        /// becomes a FILEINFO row of the project, and the form keeps those rows' IDs instead of the
        /// paths.
        /// </summary>
        [Test]
        public void AnInspectionsFilesAreKeptAsTheProjectsAttachments()
        {
            // The test users must exist before the form is posted.
            WorkflowData.EnsureUsers();
            int project = ValsaTixData.Project("在建");
            // The planned acceptance is five days ahead at noon; the format puts a literal
            // 12:00:00 after the date.
            string text = Key(), plan = DateTime.Now.AddDays(5).ToString("yyyy-MM-dd 12:00:00");
            // An empty recordid makes the post a new record; ID carries the project.
            string path = "ReportGDForm?uid=" + WorkflowData.UserA + "&recordid=&table=CIV_RENTELIN_PROJECT_INSPECTION_INFO&ID=" + project;
            XElement answer = XElement.Parse(Site.Post(Svc + path, Controls("PLANACCEPTANCETIME", plan, "CONTENTINFO", text, "ATTACHMENT", "upload/" + text + "/a.jpg,upload/" + text + "/b.pdf")));
            Assert.That(Field(answer, "ResultCode"), Is.EqualTo("200"));
            string ids = WorkflowData.Scalar("SELECT ATTACHMENT FROM CIV_RENTELIN_PROJECT_INSPECTION_INFO WHERE CONTENTINFO = @p0 AND PROJECTID = @p1", text, project).ToString();
            // The IDs in ATTACHMENT are wrapped in commas so that each file ID is matched whole:
            // for "41,42" the text ",41,42," matches "%,41,%" and "%,42,%", but not "%,4,%". Both
            // files must match, giving a count of 2.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_RENTELIN_PROJECT_FILEINFO WHERE PROJECTID = @p0 AND FILETYPE = N'施工报验' AND UPLOADER = N'测试甲' AND EXIST = 1 AND URL LIKE @p1 AND ',' + @p2 + ',' LIKE '%,' + CAST(ID AS varchar) + ',%'",
                project, "upload/" + text + "/%", ids).ToString(), Is.EqualTo("2"), "the form holds its files' IDs");
            // A plan too soon is refused before any file is kept.
            answer = XElement.Parse(Site.Post(Svc + path, Controls("PLANACCEPTANCETIME", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "ATTACHMENT", "upload/" + text + "/c.jpg")));
            // A plan time of now is refused, and no FILEINFO row with the c.jpg path is created.
            Assert.That(Field(answer, "ResultCode"), Is.EqualTo("-100"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_RENTELIN_PROJECT_FILEINFO WHERE URL = @p0", "upload/" + text + "/c.jpg").ToString(), Is.EqualTo("0"));
        }
        /// <summary>
        /// A restart record is created through ReportGDForm; CreateAndHandOver then starts flow
        /// 9943, because that flow's 发起 form file names the restart table.
        /// </summary>
        [Test]
        public void AReportsRecordStartsTheFlowWhoseFormNamesItsTable()
        {
            const int flowId = 9943;
            const string flow = "FL复工流程", table = "CIV_RENTELIN_PROJECT_RESTART";
            // Builds flow 9943 with steps 发起 and 审核, so a form file named flow + "_发起.txt" is the
            // first step's form.
            CaseFlows.Make(flowId, flow, new[] { "发起", "审核" }, "AB");
            int project = ValsaTixData.Project("在建");
            string text = Key();
            string file = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "ConfCenter", "CityInterface", "Conf", "MapgisCity_WorkFlowForm", flow + "_发起.txt");
            System.IO.File.WriteAllText(file, "{\"TableName\":\"" + table + "\",\"Groups\":[]}");
            try
            {
                XElement answer = XElement.Parse(Site.Post(Svc + "ReportGDForm?uid=" + WorkflowData.UserA + "&recordid=&table=" + table + "&ID=" + project, Controls("DESCRIPTION", text)));
                Assert.That(Field(answer, "ResultCode"), Is.EqualTo("200"));
                // The record is found by its unique description and project, because ReportGDForm
                // does not return its ID in ResultCode.
                object id = WorkflowData.Scalar("SELECT ID FROM " + table + " WHERE DESCRIPTION = @p0 AND PROJECTID = @p1", text, project);
                answer = Get("CreateAndHandOver?recordid=" + id + "&uid=" + WorkflowData.UserA + "&projectID=" + project + "&table=" + table);
                Assert.That(Field(answer, "ResultCode"), Is.EqualTo("200"));
                // CreateAndHandOver writes the new case number back into the record, and that
                // number is used to find the doing case.
                string caseNo = WorkflowData.Scalar("SELECT CASENO FROM " + table + " WHERE ID = @p0", id).ToString();
                Assert.That(WorkflowData.Scalar("SELECT 流程ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo).ToString(), Is.EqualTo(flowId.ToString()));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_RENTELIN_PROJECT_CASEFLOW WHERE PROJECTID = @p0 AND CASENO = @p1", project, caseNo).ToString(), Is.EqualTo("1"));
                // A table no form names starts no flow.
                answer = XElement.Parse(Site.Post(Svc + "ReportGDForm?uid=" + WorkflowData.UserA + "&recordid=&table=CIV_RENTELIN_PROJECT_VISA&ID=" + project, Controls("DESCRIPTION", text)));
                Assert.That(Field(answer, "ResultMessage"), Does.Contain("未找到业务表"));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
        /// <summary>
        /// Turns name/value pairs into the control list the form services take. For example,
        /// ("RESULT", "同意") gives [{"Name":"RESULT","Type":"","Value":"同意"}]. An odd number of
        /// arguments throws IndexOutOfRangeException on the last name.
        /// </summary>
        static string Controls(params string[] nameValues)
        {
            Newtonsoft.Json.Linq.JArray controls = new Newtonsoft.Json.Linq.JArray();
            for (int i = 0; i < nameValues.Length; i += 2)
                controls.Add(new Newtonsoft.Json.Linq.JObject { ["Name"] = nameValues[i], ["Type"] = "", ["Value"] = nameValues[i + 1] });
            return controls.ToString();
        }

        /// <summary>
        /// Posts controls as the body of ReportFeedback; every other argument goes in the query,
        /// and testNumber is left empty.
        /// </summary>
        static XElement Report(int project, int step, string caseNo, string flow, string stepName, string table, string controls)
        {
            // The flow and step names are Chinese, so they are escaped; the table name and numbers
            // are ASCII and passed as they are.
            return XElement.Parse(Site.Post(Svc + "ReportFeedback?testNumber=&projectID=" + project + "&ID0=" + step + "&caseNo=" + caseNo + "&flowName=" + Uri.EscapeDataString(flow) +
                                            "&stepName=" + Uri.EscapeDataString(stepName) + "&tableName=" + table, controls));
        }

        /// <summary>
        /// Two reports for the same case, flow and step leave one row, holding the later RESULT. A
        /// control naming no column of the table is answered -200.
        /// </summary>
        [Test]
        public void AStepsFeedbackIsKeptAsItsLastReport()
        {
            string caseNo = Key();
            const string table = "CIV_RENTELIN_PROJECT_FEEDBACK_INFO";
            Assert.That(Field(Report(1, 1, caseNo, "工程联系单", "审核", table, Controls("RESULT", "不同意", "UserID", "5")), "ResultCode"), Is.EqualTo("200"));
            Assert.That(Field(Report(1, 1, caseNo, "工程联系单", "审核", table, Controls("RESULT", "同意", "UserID", "5")), "ResultCode"), Is.EqualTo("200"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_RENTELIN_PROJECT_FEEDBACK_INFO WHERE CASENO = @p0", caseNo).ToString(), Is.EqualTo("1"));
            Assert.That(WorkflowData.Scalar("SELECT RESULT FROM CIV_RENTELIN_PROJECT_FEEDBACK_INFO WHERE CASENO = @p0 AND FLOWNAME = N'工程联系单' AND STEPNAME = N'审核'", caseNo), Is.EqualTo("同意"));
            Assert.That(Field(Report(1, 1, caseNo, "工程联系单", "审核", table, Controls("NO_SUCH_FIELD", "x")), "ResultCode"), Is.EqualTo("-200"));
        }

        /// <summary>
        /// A 不合格 opinion with no reason is refused, and the case stays at 审核. A 合格 opinion with
        /// content is answered 2000, writes a checked pre-acceptance record by the named user,
        /// moves the project to 待综验 and ends the case.
        /// </summary>
        [Test]
        public void APreAcceptanceOnSiteIsRecordedAndFinishesItsCase()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("工程联系单", 9912);
            string caseNo = ValsaTixTests.ContactCase(project);
            int step = ValsaTixTests.StepOf(caseNo);
            // The pre-acceptance row must exist first; the service reports against it by project
            // and case.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_PREACCEPTANCE (PROJECTID, CASENO, LAUNCHUNIT, LAUNCHMAN, LAUNCHMANID, LAUNCHTIME) VALUES (@p0, @p1, N'测试施工单位', N'测试甲', @p2, '2024-03-01 09:00:00')", project, caseNo, WorkflowData.UserA);
            const string table = "CIV_RENTELIN_PROJECT_PREACCEPTANCE";

            XElement refused = Report(project, step, caseNo, "竣工验收预验", "现场确认", table, Controls("UserID", WorkflowData.UserB.ToString(), "ISQUALIFIED", "不合格"));
            Assert.That(Field(refused, "ResultMessage"), Does.Contain("意见不合格时原因不能为空"));
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));

            XElement done = Report(project, step, caseNo, "竣工验收预验", "现场确认", table,
                Controls("UserID", WorkflowData.UserB.ToString(), "UserName", "测试乙", "ISQUALIFIED", "合格", "PREACCEPTANCE_CONTENT", "管道试压"));
            Assert.That(Field(done, "ResultCode"), Is.EqualTo("2000"));
            Assert.That(WorkflowData.Scalar("SELECT CHECK_FLAG FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD WHERE CASENO = @p0", caseNo).ToString(), Is.EqualTo("1"));
            Assert.That(WorkflowData.Scalar("SELECT PREACCEPTANCE_MAN FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD WHERE CASENO = @p0", caseNo), Is.EqualTo("测试乙"));
            Assert.That(WorkflowData.Scalar("SELECT PROJECTSTATE FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project), Is.EqualTo("待综验"));
            Assert.That(ProjectFlowData.Step(caseNo), Is.Null);
        }
        /// <summary>
        /// One weld with one test record in batch 2. The project's weld list must show the weld,
        /// the record's supervisor and the batch; another project ID must not show this weld.
        /// </summary>
        [Test]
        public void AProjectsWeldsAreListedWithTheirTestsTheLatestFirst()
        {
            int project = Project(Key(), "在建");
            string caseNo = Key();
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_NDT_INFO (PROJECTID, CASENO) VALUES (@p0, @p1)", project, caseNo);
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_NDT_DETAIL (NDTID, PROJECTID, CODE, NUMBER) SELECT ID, @p0, N'焊口9', '3' FROM CIV_RENTELIN_PROJECT_NDT_INFO WHERE CASENO = @p1", project, caseNo);
            object weld = WorkflowData.Scalar("SELECT ID FROM CIV_RENTELIN_PROJECT_NDT_DETAIL WHERE PROJECTID = @p0", project);
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_NDT_RECORD (WELDID, SUPERVISOR, TESTBATCH) VALUES (@p0, N'测试乙', '2')", weld);
            string answer = XElement.Parse(Site.Get(Svc + "GetNDT_RECORDList?projectID=" + project)).ToString();
            Assert.That(answer, Does.Contain("焊口9"));
            Assert.That(answer, Does.Contain("测试乙"));
            // ">2<" matches an element whose whole text is 2, not a 2 inside some other value.
            Assert.That(answer, Does.Contain(">2<"), "its test batch");
            // Adding 100000 gives a project ID other than the seeded one, so the list for it must
            // not hold this weld.
            Assert.That(XElement.Parse(Site.Get(Svc + "GetNDT_RECORDList?projectID=" + (project + 100000))).ToString(), Does.Not.Contain("焊口9"));
        }

        /// <summary>
        /// The step name picks the source: 监理单位确认 returns the confirmation's CONS_CONTENT, 建设单位二次确认
        /// the feedback's FEEDBACKOPINION. Is.EqualTo shows each returns just that one value.
        /// </summary>
        [Test]
        public void AContactFormsConfirmationShowsWhatItsStepHasSaid()
        {
            string caseNo = Key();
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM (CASENO, CONS_CONTENT) VALUES (@p0, N'管道 20 米')", caseNo);
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_FEEDBACK_INFO (CASENO, FEEDBACKOPINION) VALUES (@p0, N'属实')", caseNo);
            Assert.That(Data(Get("GetGCXLDContent?caseno=" + caseNo + "&nodeName=" + Uri.EscapeDataString("监理单位确认"))), Is.EqualTo("管道 20 米"));
            Assert.That(Data(Get("GetGCXLDContent?caseno=" + caseNo + "&nodeName=" + Uri.EscapeDataString("建设单位二次确认"))), Is.EqualTo("属实"));
            Assert.That(Field(Get("GetGCXLDContent?caseno=" + caseNo + "&nodeName="), "ResultMessage"), Does.Contain("nodeName不能为空"));
        }

        /// <summary>
        /// Failed items come only from the highest PICI: round 2 has 标志桩 failed and 警示带 passed, so
        /// the round-1 failure 阀门井 is no longer listed.
        /// </summary>
        [Test]
        public void ACompositeChecksFailedItemsAreThoseOfItsLastRound()
        {
            int project = Project(Key(), "在建");
            string caseNo = Key();
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK (PROJECTID, CASENO, ACCEPTANCE_ITEM, PARTICIPATINGOPINION, PICI) VALUES (@p0, @p1, N'阀门井', N'不合格', 1), (@p0, @p1, N'标志桩', N'不合格', 2), (@p0, @p1, N'警示带', N'合格', 2)", project, caseNo);
            string items = Data(Get("FetchCompositeCheckRecord?projectID=" + project + "&caseno=" + caseNo));
            Assert.That(items, Does.Contain("标志桩"));
            Assert.That(items, Does.Not.Contain("阀门井"));
            Assert.That(items, Does.Not.Contain("警示带"));
            Assert.That(Field(Get("FetchCompositeCheckRecord?projectID=x&caseno=" + caseNo), "ResultMessage"), Does.Contain("工程不存在"));
        }
        /// <summary>
        /// Only projects with ISFOCUS 1 for the leader are listed, and the page bounds count rows
        /// from 1. The leader follows just one project, so starting at row 2 leaves it out.
        /// </summary>
        [Test]
        public void ALeaderSeesThePageOfTheProjectsHeFollows()
        {
            // Next(9999) gives 980000 to 989998, apart from the crew user IDs drawn from 990000
            // up.
            int leader = 980000 + new Random().Next(9999);
            string followed = Key(), dropped = Key();
            int a = Project(followed, "在建"), b = Project(dropped, "在建");
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_LEADERFOCUS (LEADERID, PROJECTID, ISFOCUS) VALUES (@p0, @p1, 1), (@p0, @p2, 0)", leader, a, b);
            string page = Data(Get("FetchLeadAttentionProject?uid=" + leader + "&startIndex=1&endIndex=10"));
            Assert.That(page, Does.Contain(followed));
            Assert.That(page, Does.Not.Contain(dropped));
            Assert.That(Data(Get("FetchLeadAttentionProject?uid=" + leader + "&startIndex=2&endIndex=10")), Does.Not.Contain(followed), "the second row on");
            Assert.That(Field(Get("FetchLeadAttentionProject?uid=x&startIndex=1&endIndex=10"), "ResultMessage"), Does.Contain("传递参数有误"));
        }
    }
}
