/*
 * Drives the leak evacuation REST service over HTTP against a SQL Server database. Plans are
 * posted as url-encoded bodies and read back as XML. Tasks, sub-plans and task points are seeded
 * straight into the tables through WorkflowData and then read and changed through the service. Key
 * points are uploaded as a generated workbook. Xml and Value turn each reply into elements looked
 * up by local name, so namespaces in the replies do not matter. Tests that open workflow cases
 * call WorkflowData.EnsureFlow first.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 133's leak evacuation service (Services/Peldavia_MapGISCitySvr_Leak_SX/REST/Leak_SXREST.svc) through its plug-in (256's Leak_SX,
    /// group "Leak_SX"): plans with their areas and key points kept, refused under a name held, changed and read; a task's sub-plan
    /// read and changed, and its progress written.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class LeakSXTests
    {
        /// <summary>
        /// Relative to the server root, as KeyPoints shows by prepending Site.Root.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Leak_SX/REST/Leak_SXREST.svc/";

        /// <summary>
        /// A reply that is not XML, such as an error page, fails the test with the raw text as its
        /// message instead of an XmlException.
        /// </summary>
        private static XElement Xml(string text)
        {
            try { return XElement.Parse(text); }
            catch (System.Xml.XmlException) { throw new AssertionException(text); }
        }

        /// <summary>
        /// Matches on local name only and takes the first element in document order. A missing
        /// element makes First throw InvalidOperationException.
        /// </summary>
        private static string Value(XElement e, string name)
        {
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        /// <summary>
        /// Takes alternating names and values and joins them as name=value with ampersands. Only
        /// the values are escaped, so names must already be URL-safe. Form("a", "1 2", "b", "x")
        /// gives "a=1%202&amp;b=x", and an odd last item is dropped by the integer halving.
        /// </summary>
        private static string Form(params string[] pairs)
        {
            return string.Join("&", Enumerable.Range(0, pairs.Length / 2).Select(i => pairs[2 * i] + "=" + Uri.EscapeDataString(pairs[2 * i + 1])));
        }

        [Test]
        public void PlanIsKeptOnceChangedAndReadWithItsAreasAndKeyPoints()
        {
            // A plan with one area and one key point. AllowSameName 0 is what lets the second
            // identical post below be refused.
            string plan = Form("PlanType", "0", "PlanName", "泄漏18甲", "PlanAddr", "东街", "UserName", "张三", "UserID", "18", "AreaRings", "1@1,2@2,3@1",
                               "AreaType", "1", "AreaColor", "red", "PointList", "[{\"Position\":\"1,1\",\"Remark\":\"路口\"}]", "AllowSameName", "0");
            // The body holds url-encoded pairs even though it is sent as text/plain, and the reply
            // is parsed as XML.
            XElement added = Xml(Site.Post(Svc + "InsertLeakPlan?f=xml", plan, "text/plain"));
            Assert.That(Value(added, "IsSuccess"), Is.EqualTo("true"), Value(added, "Msg"));
            string id = Value(added, "PlanID");
            // Posting the same plan again fails with the name-taken message.
            Assert.That(Value(Xml(Site.Post(Svc + "InsertLeakPlan?f=xml", plan, "text/plain")), "Msg"), Is.EqualTo("此计划名称已经存在，请更换名称！"));

            XElement read = Xml(Site.Get(Svc + "GetLeakPlan?IDList=" + id));
            // The ring text comes back unchanged as AreaRange, and the key point's remark comes
            // back as Remark.
            Assert.That(Value(read, "Name") + " " + Value(read, "AreaRange") + " " + Value(read, "Remark"), Is.EqualTo("泄漏18甲 1@1,2@2,3@1 路口"));

            // The change replaces the name, address and area and sends an empty key-point list.
            string change = Form("PlanID", id, "PlanName", "泄漏18乙", "PlanAddr", "西街", "AreaID", "", "AreaRings", "5@5,6@6,7@5", "AreaType", "2",
                                 "AreaColor", "blue", "PointList", "[]", "AllowSameName", "0");
            Assert.That(Value(Xml(Site.Post(Svc + "UpdateLeakPlan?f=xml", change, "text/plain")), "IsSuccess"), Is.EqualTo("true"));
            read = Xml(Site.Get(Svc + "GetLeakPlan?IDList=" + id));
            // PlanAddr is read back under the name Position.
            Assert.That(Value(read, "Name") + " " + Value(read, "Position") + " " + Value(read, "AreaRange"), Is.EqualTo("泄漏18乙 西街 5@5,6@6,7@5"));
            // The empty PointList clears the key points. The element is still written, and Single
            // also demands that it appear exactly once, but it has no children.
            Assert.That(read.Descendants().Where(e => e.Name.LocalName == "PlanKeyPoints").Single().HasElements, Is.False);

            // An IDList that is not a plain list of IDs is refused with the parameter-format
            // message.
            XElement refused = Xml(Site.Get(Svc + "GetLeakPlan?IDList=1;drop"));
            Assert.That(Value(refused, "IsSuccess") + " " + Value(refused, "Msg"), Is.EqualTo("false 参数格式有误"));
        }

        [Test]
        public void TaskIsReadWithItsSubPlanAndItsProgressWritten()
        {
            // Inserts the task directly and reads its new ID through SCOPE_IDENTITY in the same
            // batch. TotalSum 2 and ArriveSum 0 mean two points are expected and none has been
            // reached.
            int task = Convert.ToInt32(WorkflowData.Scalar("INSERT INTO SX_LEAK_TASK (Name, CaseNo, Depart, UserName, UserID, StartTime, EndTime, ArriveSum, TotalSum) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, '2026-05-01', '2026-05-02', 0, 2); SELECT CAST(SCOPE_IDENTITY() AS int)", "疏散18", "LK18-1", "巡检班", "李四", "19"));
            // The sub-plan's Advise1 column is what the task info reports as Advise.
            WorkflowData.Execute("INSERT INTO SX_LEAK_PLAN_SUB (TaskID, Name, Position, UserName, UserID, Advise1) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", task, "疏散18", "北街", "李四", "19", "封路");
            WorkflowData.Execute("INSERT INTO SX_LEAK_TASK_POINT (TaskID, Position, IsArrive) VALUES (@p0, '3,4', '0')", task);

            XElement info = Xml(Site.Get(Svc + "GetLeakTaskInfo?TaskIDs=" + task));
            Assert.That(Value(info, "IsSuccess"), Is.EqualTo("true"), Value(info, "Msg"));
            // StartTime is reported as the date alone with slashes, and the case number comes back
            // under the element name CaseNO.
            Assert.That(Value(info, "CaseNO") + " " + Value(info, "StartTime") + " " + Value(info, "Advise") + " " + Value(info, "TotalSum"), Is.EqualTo("LK18-1 2026/05/01 封路 2"));
            XElement sub = Xml(Site.Get(Svc + "GetLeakSubPlan?TaskID=" + task));
            Assert.That(Value(sub, "Position"), Is.EqualTo("北街"));
            // The sub-plan's own ID is the one inside its LeakPlanBase element, not the first ID
            // in the reply.
            string subPlan = Value(sub.Descendants().First(e => e.Name.LocalName == "LeakPlanBase"), "ID");
            // Posts a sub-plan change with the given rings and area types. Areas are separated by
            // '|' in the rings, the types and the colours alike.
            Func<string, string, XElement> changeSub = (rings, types) => Xml(Site.Post(Svc + "UpdateLeakSubPlan?f=xml", Form("PlanID", subPlan, "PlanAdvise", "绕行",
                "PlanAddr", "北街", "AreaID", "", "AreaRings", rings, "AreaType", types, "AreaColor", "red|blue"), "text/plain"));
            // Two rings with one type give counts that differ, so the change is refused with the
            // area-format message.
            Assert.That(Value(changeSub("1@1,2@2,3@1|5@5,6@6,7@5", "1"), "Msg"), Is.EqualTo("区域信息格式有误！"));
            // With one type per ring the change is taken.
            Assert.That(Value(changeSub("1@1,2@2,3@1|5@5,6@6,7@5", "1|2"), "IsSuccess"), Is.EqualTo("true"));
            sub = Xml(Site.Get(Svc + "GetLeakSubPlan?TaskID=" + task));
            // Both areas come back in order, each under its own AreaRange, together with the new
            // advice.
            Assert.That(Value(sub, "Advise") + " " + string.Join(" ", sub.Descendants().Where(e => e.Name.LocalName == "AreaRange").Select(e => e.Value)),
                        Is.EqualTo("绕行 1@1,2@2,3@1 5@5,6@6,7@5"));

            // TaskChanges lists name|value pairs separated by '*', and the ID pair names the task
            // to change. Here ArriveSum becomes 1.
            XElement written = Xml(Site.Post(Svc + "UpdateLeakTask?f=xml", Form("TaskChanges", "ID|" + task + "*ArriveSum|1"), "text/plain"));
            Assert.That(Value(written, "IsSuccess"), Is.EqualTo("true"), Value(written, "Msg"));
            // Checked in the table itself rather than through the service.
            Assert.That(WorkflowData.Scalar("SELECT ArriveSum FROM SX_LEAK_TASK WHERE ID = @p0", task), Is.EqualTo(1));
            // A field name that contains a space is refused with the field-name message.
            Assert.That(Value(Xml(Site.Post(Svc + "UpdateLeakTask?f=xml", Form("TaskChanges", "ID|" + task + "*Arrive Sum|1"), "text/plain")), "Msg"), Is.EqualTo("字段名有误"));
        }

        [Test]
        public void APlansKeyPointsAreReadOnceWhateverItsAreas()
        {
            // Two areas and one key point. The single remark is expected once, so reading a plan
            // may not repeat its key points for each area.
            string plan = Form("PlanType", "0", "PlanName", "泄漏20丙", "PlanAddr", "南街", "UserName", "王五", "UserID", "20", "AreaRings", "1@1,2@2,3@1|5@5,6@6,7@5",
                               "AreaType", "1|2", "AreaColor", "red|blue", "PointList", "[{\"Position\":\"1,1\",\"Remark\":\"路口\"}]", "AllowSameName", "0");
            XElement added = Xml(Site.Post(Svc + "InsertLeakPlan?f=xml", plan, "text/plain"));
            Assert.That(Value(added, "IsSuccess"), Is.EqualTo("true"), Value(added, "Msg"));
            XElement read = Xml(Site.Get(Svc + "GetLeakPlan?IDList=" + Value(added, "PlanID")));
            Assert.That(read.Descendants().Where(e => e.Name.LocalName == "Remark").Select(e => e.Value), Is.EqualTo(new[] { "路口" }));
        }

        [Test]
        public void TasksAreListedOnceEachWithTheirSubPlansOrNone()
        {
            // Inserts a task whose name also serves as its case number, since @p0 fills both, and
            // returns the new ID.
            Func<string, int> newTask = name => Convert.ToInt32(WorkflowData.Scalar("INSERT INTO SX_LEAK_TASK (Name, CaseNo, UserName, UserID, TotalSum) " +
                "VALUES (@p0, @p0, N'王五', '20', 1); SELECT CAST(SCOPE_IDENTITY() AS int)", name));
            int two = newTask("疏散20甲"), none = newTask("疏散20乙");
            // Gives the first task two sub-plans and the second none, in one multi-row INSERT that
            // binds @p0 twice.
            WorkflowData.Execute("INSERT INTO SX_LEAK_PLAN_SUB (TaskID, Name, Position, UserName, UserID) VALUES (@p0, N'疏散20甲', N'南街', N'王五', '20'), (@p0, N'疏散20甲', N'西街', N'王五', '20')", two);

            XElement info = Xml(Site.Get(Svc + "GetLeakTaskInfo?TaskIDs=" + two + "," + none));
            Assert.That(Value(info, "IsSuccess"), Is.EqualTo("true"), Value(info, "Msg"));
            // Each task must appear once, with its sub-plans counted inside it: two for the first
            // and zero for the second. EquivalentTo ignores their order.
            Assert.That(info.Descendants().Where(e => e.Name.LocalName == "LeakTaskBase").Select(t => Value(t, "CaseNO") + ":" + t.Descendants().Count(e => e.Name.LocalName == "LeakPlanBase")),
                        Is.EquivalentTo(new[] { "疏散20甲:2", "疏散20乙:0" }));
        }

        [Test]
        public void LeakCaseIsCreatedOnItsFlowByThoseWhoMayStartIt()
        {
            WorkflowData.EnsureFlow();
            // WFCreateCase answers with the new case number as the root element's text, and an
            // empty text means no case was made.
            string made = XElement.Parse(Site.Get(Svc + "WFCreateCase?flowName=" + Uri.EscapeDataString("测试流程") + "&userID=" + WorkflowData.UserA + "&caseName=" + Uri.EscapeDataString("泄漏18"))).Value;
            Assert.That(made, Is.Not.Empty);
            // Exactly one current-step row exists for the new case.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", made), Is.EqualTo(1), "the case handed on to its second step");
            // An empty answer here is the refusal.
            Assert.That(XElement.Parse(Site.Get(Svc + "WFCreateCase?flowName=" + Uri.EscapeDataString("测试流程") + "&userID=" + WorkflowData.UserB + "&caseName=x")).Value, Is.Empty,
                        "the second step's user may not start a case");
        }

        /// <summary>
        /// Writes the rows as string cells on one sheet of an in-memory .xls workbook. It then
        /// posts the workbook by hand as multipart/form-data under the field name filedata and
        /// returns the parsed XML reply.
        /// </summary>
        private static XElement KeyPoints(params string[][] rows)
        {
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            var sheet = book.CreateSheet("关键点");
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            var file = new System.IO.MemoryStream();
            book.Write(file);
            // A fresh random boundary keeps the separator from matching bytes inside the workbook.
            string boundary = "----leak" + Guid.NewGuid().ToString("N");
            // The part headers end with a blank line before the file bytes. The tail's leading
            // CRLF closes the part, and the trailing "--" ends the body.
            byte[] head = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"points18.xls\"\r\nContent-Type: application/vnd.ms-excel\r\n\r\n");
            byte[] tail = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Site.Root + Svc + "ExportKeyPointList?f=xml");
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(head, 0, head.Length);
                // WriteTo copies the whole buffer whatever the stream's position, which Write left
                // at the end.
                file.WriteTo(stream);
                stream.Write(tail, 0, tail.Length);
            }
            // The response is disposed once Site.Read has read it.
            using (var response = (System.Net.HttpWebResponse)request.GetResponse())
                return Xml(Site.Read(response));
        }

        [Test]
        public void KeyPointsAreReadFromAnUploadedWorkbookAndOneWithoutCoordinatesIsRefused()
        {
            // The first row is the header. Each data row becomes a Position of x,y in row order,
            // and a blank remark does not drop its row.
            XElement read = KeyPoints(new[] { "X坐标", "纵座标", "备注" }, new[] { "512.3", "880.1", "路口" }, new[] { "10", "20", "" });
            Assert.That(Value(read, "IsSuccess"), Is.EqualTo("true"), Value(read, "Msg"));
            Assert.That(read.Descendants().Where(e => e.Name.LocalName == "Position").Select(e => e.Value), Is.EqualTo(new[] { "512.3,880.1", "10,20" }));

            // A row with an empty coordinate makes the whole import fail with the empty-coordinate
            // message.
            Assert.That(Value(KeyPoints(new[] { "X坐标", "纵坐标" }, new[] { "1", "" }), "Msg"), Is.EqualTo("有记录坐标值为空，未导入，请检查"));
            // A sheet without coordinate columns is refused with the template message.
            Assert.That(Value(KeyPoints(new[] { "名称" }, new[] { "阀门" }), "Msg"), Is.EqualTo("导入模板有误,没有横坐标纵坐标"));
        }

        [Test]
        public void LeakCaseStepIsHandedOnAndAStepNotThereIsRefused()
        {
            WorkflowData.EnsureFlow();
            string made = XElement.Parse(Site.Get(Svc + "WFCreateCase?flowName=" + Uri.EscapeDataString("测试流程") + "&userID=" + WorkflowData.UserA + "&caseName=" + Uri.EscapeDataString("泄漏交接18"))).Value;
            object step = WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", made);
            Func<object> doing = () => WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", made);
            Assert.That(doing(), Is.EqualTo(1));
            // Hands the step on with next activity 0 and no next user, and an empty answer means
            // success.
            string handed = XElement.Parse(Site.Get(Svc + "CaseHandOverForSX?ID0=" + step + "&nextActID=0&nextUserID=&option=" + Uri.EscapeDataString("同意"))).Value;
            // The flow's second step is its last: the case is archived, out of the doing box.
            Assert.That(handed, Is.Empty);
            Assert.That(doing(), Is.EqualTo(0));
            // Every row of the case is now history, and none is left current.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 历史标志 = 0", made), Is.EqualTo(0));
            // ID0 0 matches no step, so the service answers that it could not fetch the current
            // step.
            Assert.That(XElement.Parse(Site.Get(Svc + "CaseHandOverForSX?ID0=0&nextActID=0&nextUserID=&option=")).Value, Is.EqualTo("获取当前步骤失败"));
        }
    }
}
