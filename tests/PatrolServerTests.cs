/*
 * Tests the patrol service's JSON endpoints over HTTP against a SQL Server database. Each test
 * seeds rows through WorkflowData, calls the service through Get or Post, and checks the parsed
 * reply or the rows left behind. Patroller builds a complete patroller that most tests start from:
 * user, department and role groups, phone, patrol record, position and login line. AreaQuery
 * builds the area form that the area, plan and task tests reuse, often rewritten with Replace.
 * Refusals are read through Refused, which requires an error object in the reply and returns its
 * message.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 065's patrol service (rest/services/patrolserver.svc): the messages between patrollers, the duty monitor and the
    /// playback, 319's patrollers, departments and traces handed on, the patrol areas with their routes and key points,
    /// the plans with their points and frequency, the workbooks of points, the tasks and the stations' statistics.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolServerTests
    {
        /// <summary>
        /// Every request path is appended to this root, so the helpers take only the operation and
        /// its query.
        /// </summary>
        private const string Service = "/rest/services/patrolserver.svc/";
        /// <summary>
        /// Resolved two directories above the test output. The workbook test writes its .xls file
        /// here and passes the service only the bare file name, so the service has to read from
        /// this same folder.
        /// </summary>
        private static readonly string CityTemp = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default"));

        private static string Q(string value)
        {
            // Null becomes an empty parameter instead of an exception, so callers can pass
            // optional values straight through.
            return Uri.EscapeDataString(value ?? "");
        }

        private static JToken Get(string path)
        {
            // Every reply is parsed as JSON whatever its shape, so callers cast to JObject or
            // JArray themselves. A reply that is not JSON fails here.
            return JToken.Parse(Site.Get(Service + path));
        }

        private static JToken Post(string path, string form)
        {
            // The form goes as a text/plain body instead of a query string. AddPatrolArea is
            // called both ways, so the service must accept either.
            return JToken.Parse(Site.Post(Service + path, form, "text/plain"));
        }

        private static string Refused(JToken answer)
        {
            // The whole reply is the failure message, so an unexpected success shows what came
            // back instead of failing on a null reference.
            Assert.That(answer["error"], Is.Not.Null, answer.ToString());
            return (string)answer["error"]["message"];
        }

        /// <summary>A patroller (role 巡检员) of a department of its own (named after it), online or not, placed at 10.5,20.5.</summary>
        private static int Patroller(string name, int line = 1)
        {
            // Seeding from a fresh Guid keeps two quick calls from drawing the same number.
            // Doubling makes the id even, so the role group at user + 1 is odd and never equals
            // another patroller's department id. For example, 3600000 gives user 7200000,
            // department 7200000 with code Z7200000, role 7200001 and phone 1387200000.
            int user = new Random(Guid.NewGuid().GetHashCode()).Next(3500000, 3999999) * 2;
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 状态) VALUES (@p0, @p1, N'正常')", user, name);
            // Type 1 is the department and type 2 the role. The station name the service reports
            // is this department's name, the patroller's name followed by 站.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型) VALUES (@p0, @p1, @p2, 1), (@p3, N'巡检员', @p4, 2)", user, name + "站", "Z" + user, user + 1, "R" + user);
            // One role row ties the user to the department and the other to the patroller role.
            // The department lookups and the station statistics reach the patroller through these
            // rows.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0), (@p0, @p1)", user, user + 1);
            WorkflowData.Execute("INSERT INTO PATROL_PHONE (PHONE_NUMBER) VALUES (@p0)", "138" + user);
            // The phone id is looked up by its number because PATROL_PHONE assigns it. The line
            // also becomes the patrol man's STATE: the monitor test expects 1 on duty and 0 off
            // duty.
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, PHONE_ID, EXIST) VALUES (@p0, @p1, (SELECT MAX(PHONE_ID) FROM PATROL_PHONE WHERE PHONE_NUMBER = @p2), 1)", user, line, "138" + user);
            // Every patroller sits at 10.5,20.5, which GetPatrolerPosition reads back.
            WorkflowData.Execute("INSERT INTO PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (@p0, '2030-05-01 08:00:00', '10.5,20.5')", user);
            WorkflowData.Execute("INSERT INTO USERLOGINFO (ID0, USERID, LINE) VALUES (@p0, @p0, @p1)", user, line.ToString());
            return user;
        }

        /// <summary>
        /// The user is both owner and sole patroller of the area. The form holds a closed ring, a
        /// two-point route and two key points separated by '|'. An empty parent makes a top-level
        /// area. Tests rewrite this string with Replace, so its parameter names and escaped values
        /// must stay exactly as built here.
        /// </summary>
        private static string AreaQuery(string name, string parent, int user)
        {
            return "userId=" + user + "&areaName=" + Q(name) + "&parentId=" + parent + "&userIds=" + user + "&userNames=" + Q("巡检甲") + "&areaPolygon=" + Q("{\"rings\":[[[0,0],[9,0],[9,9],[0,0]]]}") +
                "&fillColor=" + Q("#ff0000") + "&fillAlpha=0.5&patrolPaths=" + Q("1,1 8,8") + "&patrolKeyPoints=" + Q("2,2|3,3");
        }

        [Test]
        public void MessagesBetweenTwoPatrollersAreSentAndReadBack()
        {
            int a = Patroller(ProjectFlowData.Unique("收")), b = Patroller(ProjectFlowData.Unique("发"));
            // The two send endpoints (toUsers and toUser) are used in opposite directions, so the
            // history holds one message each way.
            Assert.That((bool)Get("sendShortMessage?f=json&content=" + Q("到东门") + "&toUsers=" + a + "&fromUserId=" + b)["IsSuccess"], Is.True);
            Assert.That((bool)Get("patrol/0/SendMessage?f=json&content=" + Q("收到") + "&toUser=" + b + "&fromUserId=" + a)["IsSuccess"], Is.True);
            JArray both = (JArray)Get("historyShortMessages?f=json&toUserId=" + a + "&fromUserId=" + b + "&time=" + Q("2000-01-01"));
            // The history holds both directions between the pair, in the order they were sent.
            Assert.That(both.Select(m => (string)m["MSG_DETAIL"] + ":" + m["SENDERID"]), Is.EqualTo(new[] { "到东门:" + b, "收到:" + a }));
            // The time is a lower bound, and nothing was sent after the later date.
            Assert.That(Get("historyShortMessages?f=json&toUserId=" + a + "&fromUserId=" + b + "&time=" + Q("2099-01-01")), Is.Empty, "none since then");
            Assert.That(Refused(Get("historyShortMessages?f=json&toUserId=" + a + "&fromUserId=x&time=")), Is.EqualTo("发送人不正确"));
            // Non-numeric recipients are reported through IsSuccess false, not as an error object.
            Assert.That((bool)Get("sendShortMessage?f=json&content=x&toUsers=" + Q("a,b") + "&fromUserId=" + b)["IsSuccess"], Is.False);
        }

        [Test]
        public void TheDutyMonitorAndThePlaybackShowWhoPatrolledWhere()
        {
            string name = ProjectFlowData.Unique("执勤");
            int on = Patroller(name), off = Patroller(name + "乙", 0);
            JObject monitor = (JObject)Get("patrolMonitor?f=json");
            Assert.That(monitor["onDuty"].Select(p => (string)p["Perinfo"]["USERID"]), Does.Contain(on.ToString()).And.Not.Contain(off.ToString()));
            Assert.That(monitor["lastOnDuty"].Select(p => (string)p["Perinfo"]["USERID"]), Does.Contain(off.ToString()));

            // Two history rows on consecutive days. The first carries two trace points ending at
            // 131,241 and a distance of 50.
            WorkflowData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR, TRACEDISTANCE, LASTX, LASTY) VALUES " +
                "(@p0, '2030-05-01 09:00:00', '2030-05-01 09:00:00,100,200|2030-05-01 09:05:00,131,241|', 50, 131, 241), (@p0, '2030-05-02 09:00:00', '2030-05-02 09:00:00,300,400|', 0, 300, 400)", on);
            // The cutoff falls late on the first day, before the second row. So the latest row up
            // to it is the first one, with LASTX 131 and the patroller's name joined in.
            JToken last = ((JArray)Get("patrolHistory?f=json&time=" + Q("2030-05-01 23:00:00"))).Single(h => (int)h["PATROLERID"] == on);
            Assert.That((string)last["PATROLTIME"] + "," + last["LASTX"] + "," + last["PATROLERNAME"], Is.EqualTo("2030-05-01 09:00:00,131," + name));
            Assert.That(Refused(Get("patrolHistory?f=json&time=x")), Is.EqualTo("时间不是时间"));

            JObject trace = (JObject)Get("historyTrace?f=json&userId=" + on + "&time=" + Q("2030-05-01 15:00"));
            Assert.That((bool)trace["rntinfo"]["IsSuccess"], Is.True, trace.ToString());
            // The trace covers only the day asked for: the 131 point is in it and the next day's
            // 300 point is not.
            Assert.That((string)trace["Ppoint"].Single()["Ppoint"], Does.Contain("131").And.Not.Contain("300"), "that day's trace only");
            Assert.That(Refused(Get("historyTrace?f=json&userId=x&time=")), Is.EqualTo("人员编号不正确"));
        }

        [Test]
        public void ThePatrollersDepartmentsAndTracesAreThePatrolServices()
        {
            string name = ProjectFlowData.Unique("人员");
            int user = Patroller(name);
            // A single id yields one point, the position that Patroller wrote.
            JObject place = (JObject)Get("GetPatrolerPosition?IDList=" + user);
            Assert.That((string)place["Ppoint"].Single()["point"]["Position"], Is.EqualTo("10.5,20.5"));
            // An unknown id comes back as a failed rntinfo, not as an error object.
            Assert.That((bool)Get("GetPatrolerPosition?IDList=-3")["rntinfo"]["IsSuccess"], Is.False);
            Assert.That((string)Get("GetDepartmentByID?UserID=" + user), Does.Contain(name + "站"));
            // An empty SenderID is still accepted, and exactly one message row is stored for the
            // recipient.
            Assert.That((bool)Get("SendMessageV2?IDList=" + user + "&MsgDetail=" + Q("集合") + "&SenderID=")["IsSuccess"], Is.True);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROLSHORTMESSAGE WHERE PATROLERID = @p0", user), Is.EqualTo(1));
            // A non-numeric id is refused through rntinfo.Msg, even though the dates and extent
            // are valid.
            Assert.That((string)Get("GetPerHisPosition?IDList=x&STTime=2030-04-02&ENDTime=2030-04-02&xmin=0&xmax=0&ymin=0&ymax=0")["rntinfo"]["Msg"], Is.EqualTo("人员编号不正确"));
        }

        [Test]
        public void AreasAreKeptWithTheirRoutesKeyPointsAndPatrollers()
        {
            string name = ProjectFlowData.Unique("片区");
            int user = Patroller(name);
            JObject added = (JObject)Get("AddPatrolArea?" + AreaQuery(name, "", user));
            int id = (int)added["area"]["ID"];
            // The route comes back as PathPolygon, the user list unchanged, and the station as the
            // user's department name. AreaType is 0 for an area without a parent.
            Assert.That((string)added["area"]["PathPolygon"] + "|" + added["area"]["UserIDs"] + "|" + added["area"]["Station"] + "|" + added["area"]["AreaType"], Is.EqualTo("1,1 8,8|" + user + "|" + name + "站|0"));
            Assert.That(added["keyPoints"].Select(p => (string)p["Geometry"]), Is.EqualTo(new[] { "2,2", "3,3" }));
            Assert.That(Refused(Get("AddPatrolArea?" + AreaQuery(name, "", user))), Is.EqualTo("已存在同名区域,请更换名称再进行保存"));

            // The child is posted as a body with the first area as its parent. It gets AreaType 1
            // and carries its parent's name.
            JObject child = (JObject)Post("AddPatrolArea", AreaQuery(name + "子", id.ToString(), user));
            Assert.That((string)child["area"]["ParentName"] + "," + child["area"]["AreaType"], Is.EqualTo(name + ",1"));
            // The user's areas are listed parent first, then child.
            Assert.That(((JArray)Get("GetPatrolArea?userId=" + user)).Select(a => (string)a["area"]["Name"]), Is.EqualTo(new[] { name, name + "子" }));
            Assert.That((int)Get("GetPatrolAreaById?areaId=" + id)["area"]["hasChild"], Is.EqualTo(1));

            // Turns the add form into a modify form. The empty parentId becomes an unused x
            // parameter after areaId and areaType. The two key points are swapped for one, which
            // then replaces them.
            JObject modified = (JObject)Post("ModifyPatrolArea", AreaQuery(name + "改", "", user).Replace("&parentId=", "&areaId=" + id + "&areaType=0&x=").Replace(Q("2,2|3,3"), Q("4,4")));
            Assert.That((string)modified["area"]["Name"] + "," + modified["keyPoints"].Single()["Geometry"], Is.EqualTo(name + "改,4,4"));
            // Renaming the parent to its child's name is refused like a duplicate add.
            Assert.That(Refused(Get("ModifyPatrolArea?" + AreaQuery(name + "子", "", user).Replace("&parentId=", "&areaId=" + id + "&areaType=0&x="))), Is.EqualTo("已存在同名区域,请更换名称再进行保存"));

            // Order matters: the parent is refused while it has a child. Then the child is deleted
            // and is no longer found.
            Assert.That(Refused(Get("DeletePatrolArea?areaId=" + id)), Is.EqualTo("该区域下有子区域，不能删除"));
            Assert.That((bool)Get("DeletePatrolArea?areaId=" + (int)child["area"]["ID"])["success"], Is.True);
            Assert.That(Refused(Get("GetPatrolAreaById?areaId=" + (int)child["area"]["ID"])), Is.EqualTo("区域不存在"));
            // Each patroller has a department of its own, so the list is exactly this user.
            Assert.That(((JArray)Get("GetXJYInfoList?userId=" + user)).Select(p => (int)p["USERID"]), Is.EqualTo(new[] { user }), "the patrollers of the user's department");
        }

        [Test]
        public void PlansAreMadeWithTheirPointsOnAnAreaAndAFrequency()
        {
            string name = ProjectFlowData.Unique("计划");
            int user = Patroller(name);
            int area = (int)Get("AddPatrolArea?" + AreaQuery(name, "", user))["area"]["ID"];
            // The frequency row is inserted directly, and its generated ID is the planFrequency
            // the form carries.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_CYCLE (Name, CycleLen, Unit, Frequency, IsExist) VALUES (@p0, 1, N'天', 2, 1)", name);
            string cycle = Convert.ToString(WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_CYCLE WHERE Name = @p0", name));
            Assert.That(((JArray)Get("GetPlanFrequences")).Single(c => (string)c["Name"] == name)["Frequency"].ToString(), Is.EqualTo("2"));

            string points = "[{\"LayerName\":\"阀门\",\"GisLayer\":\"阀门\",\"FieldName\":\"编号\",\"FieldValue\":\"F1\",\"Position\":\"1,2\",\"Remark\":\"东门\"}]";
            // Later calls alter this form with Replace, so each replaced fragment must appear in
            // it exactly as built here.
            string form = "userId=" + user + "&patrolAreaId=" + area + "&planName=" + Q(name) + "&planFrequency=" + cycle + "&validWeekBteween=1-4&validWeekDayBetween=1-5&startTime=" + Q("2030-05-01") +
                "&endTime=" + Q("2030-06-01") + "&patrolWay=" + Q("步行") + "&remark=r&patrolPointClassIds=7&patrolPointClassNames=" + Q("阀门") + "&patrolPlanPoints=" + Q(points);
            JObject plan = (JObject)Post("AddPatrolPlan", form);
            int id = (int)plan["plan"]["ID"];
            // Joined with commas, the expected text reads: area name, cycle name, UserIDs as the
            // user id between commas, the creator as the patroller's name, and the travel way.
            Assert.That((string)plan["plan"]["AreaName"] + "," + plan["plan"]["CycleName"] + "," + plan["plan"]["UserIDs"] + "," + plan["plan"]["Creator"] + "," + plan["plan"]["Travel"],
                Is.EqualTo(name + "," + name + ",," + user + "," + "," + name + ",步行"));
            Assert.That(((JArray)Get("GetPatrolPlanPointList?planId=" + id)).Select(p => (string)p["FieldValue"] + "@" + p["Position"]), Is.EqualTo(new[] { "F1@1,2" }));
            // Posting the same form again hits the duplicate-name check.
            Assert.That(Refused(Post("AddPatrolPlan", form)), Is.EqualTo("已存在同名计划,请更换名称再进行保存"));
            // The name is changed too, so the duplicate-name check passes and the unknown
            // frequency is what gets refused.
            Assert.That(Refused(Post("AddPatrolPlan", form.Replace("planFrequency=" + cycle, "planFrequency=-1").Replace(Q(name), Q(name + "乙")))), Is.EqualTo("巡检频次不存在"));

            // Modify takes planId in place of userId. The empty point array leaves the plan with
            // no points, and the travel way changes.
            JObject modified = (JObject)Get("ModifyPatrolPlan?" + form.Replace("userId=" + user, "planId=" + id).Replace(Q(points), Q("[]")).Replace("patrolWay=" + Q("步行"), "patrolWay=" + Q("车巡")));
            Assert.That((string)modified["plan"]["Travel"] + "," + ((JArray)modified["points"]).Count, Is.EqualTo("车巡,0"));
            // validWeekDayBetween is read back as StartWeekday.
            Assert.That((string)Get("GetPatrolPlanById?planId=" + id)["plan"]["StartWeekday"], Is.EqualTo("1-5"));
            Assert.That(Refused(Get("GetPatrolPlanById?planId=-1")), Is.EqualTo("计划不存在"));
        }

        [Test]
        public void WorkbooksOfPointsAreTheTemplateOfTheFeedbackLayers()
        {
            string layer = ProjectFlowData.Unique("阀门");
            // This configuration row gives the layer a sheet in the template and maps it to the
            // GIS layer 阀门. It also makes the layer a point class.
            WorkflowData.Execute("INSERT INTO 工单设备反馈配置表 (图层名称, 流程名称, 节点名称, GIS图层, 是否删除) VALUES (@p0, N'巡检流程', N'巡检反馈', N'阀门', 0)", layer);
            byte[] template = Site.GetBytes(Service + "PatrolTask/DownImportTpl?userId=1");
            IWorkbook book = new HSSFWorkbook(new MemoryStream(template));
            Assert.That(book.GetSheet(layer).GetRow(0).Cells.Select(c => c.StringCellValue), Is.EqualTo(new[] { "编号", "位置", "横坐标", "纵坐标" }));
            Assert.That(((JArray)Get("GetPatrolPointClassInfoList?returnKeyPointClassOnly=false")).Select(c => (string)c["Name"]), Does.Contain(layer));

            ISheet sheet = book.GetSheet(layer);
            string[][] rows = { new[] { "V1", "东门", "10", "20" }, new[] { "V2", "西门", "30", "40" } };
            // Rows start at 1 so the header stays on row 0. The cells are code, place, x and y.
            for (int i = 0; i < rows.Length; i++)
            {
                IRow row = sheet.CreateRow(i + 1);
                for (int j = 0; j < 4; j++)
                {
                    row.CreateCell(j).SetCellValue(rows[i][j]);
                }
            }
            // Other layers' sheets are removed so the import sees only this layer's points. The
            // loop walks backwards so each removal does not shift the indices still to visit.
            for (int s = book.NumberOfSheets - 1; s >= 0; s--)
            {
                if (book.GetSheetName(s) != layer)
                {
                    book.RemoveSheetAt(s);
                }
            }
            string file = layer + ".xls";
            Directory.CreateDirectory(CityTemp);
            using (FileStream fs = File.Create(Path.Combine(CityTemp, file)))
            {
                book.Write(fs);
            }
            JArray points = (JArray)Get("GetPatrolPlanPointsFromXls?filePath=" + Q(file));
            // Each row becomes one point: the sheet name as layer, the configured GIS layer, the
            // code, x and y joined as Position, and the place as Remark.
            Assert.That(points.Select(p => (string)p["LayerName"] + "," + p["GisLayer"] + "," + p["FieldValue"] + "," + p["Position"] + "," + p["Remark"]),
                Is.EqualTo(new[] { layer + ",阀门,V1,10,20,东门", layer + ",阀门,V2,30,40,西门" }));
            Assert.That(((JArray)Get("GetPatrolKeyPointsFromXls?filePath=" + Q(file))).Select(p => (string)p["x"] + "," + p["y"]), Is.EqualTo(new[] { "10,20", "30,40" }));
            Assert.That(Refused(Get("GetPatrolPlanPointsFromXls?filePath=" + Q("none.xls"))), Is.EqualTo("没有找到该文件，请确定文件是否存在！"));

            // Row 2 takes row 1's code V1, so the rewritten file holds a repeated code and the
            // import is refused with a message naming the layer.
            sheet.GetRow(2).GetCell(0).SetCellValue("V1");
            using (FileStream fs = File.Create(Path.Combine(CityTemp, file)))
            {
                book.Write(fs);
            }
            Assert.That(Refused(Get("GetPatrolPlanPointsFromXls?filePath=" + Q(file))), Is.EqualTo("导入的" + layer + "存在重复编号，请检查"));
        }

        [Test]
        public void ALayerWhoseNameCannotNameASheetIsLeftOutOfTheTemplate()
        {
            string layer = ProjectFlowData.Unique("阀门");
            // The second row's layer name has a colon, which a sheet name cannot hold. The
            // template must still build and include the first layer.
            WorkflowData.Execute("INSERT INTO 工单设备反馈配置表 (图层名称, 流程名称, 节点名称, GIS图层, 是否删除) VALUES (@p0, N'巡检流程', N'巡检反馈', N'阀门', 0), (@p1, N'巡检流程', N'巡检反馈', N'阀门', 0)", layer, layer + ":旧");
            try
            {
                IWorkbook book = new HSSFWorkbook(new MemoryStream(Site.GetBytes(Service + "PatrolTask/DownImportTpl?userId=1")));
                Assert.That(book.GetSheet(layer), Is.Not.Null);
            }
            finally
            {
                // The colon row is removed so later templates are built without it.
                WorkflowData.Execute("DELETE FROM 工单设备反馈配置表 WHERE 图层名称 = @p0", layer + ":旧");
            }
        }

        [Test]
        public void TasksAndTheStationsStatisticsAreReadFromThePatrolTasks()
        {
            string name = ProjectFlowData.Unique("站点");
            int user = Patroller(name);
            int area = (int)Get("AddPatrolArea?" + AreaQuery(name, "", user))["area"]["ID"];
            // Two tasks on consecutive days in the same area and station, with the station written
            // between commas. Each task has 4 points to reach, 2 feedbacks expected, and 200 of
            // pipe of which 50 is patrolled.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK (Name, AreaID, Station, StartTime, EndTime, UserNames, ArriveSum, TotalSum, FeedbackSum, TotalFBSum, PipeLenth, TotalLenth, IsExist) VALUES " +
                "(@p0, @p1, @p2, '2031-01-02 08:00:00', '2031-01-02 18:00:00', N',甲,', 3, 4, 1, 2, 50, 200, 1), (@p0, @p1, @p2, '2031-01-03 08:00:00', '2031-01-03 18:00:00', N',乙,', 1, 4, 1, 2, 50, 200, 1)",
                name, area, "," + name + "站,");
            // The first task's id, to which one arrived point is attached.
            string task = Convert.ToString(WorkflowData.Scalar("SELECT MIN(ID) FROM CIV_PATROL_TASK WHERE Name = @p0", name));
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, LayerName, FieldValue, Position, IsArrive) VALUES (@p0, N'阀门', 'V9', '1,1', 1)", task);
            JObject one = (JObject)Get("GetPatrolTaskById?taskId=" + task);
            Assert.That((string)one["task"]["AreaName"] + "," + one["points"].Single()["FieldValue"], Is.EqualTo(name + ",V9"));
            Assert.That(Refused(Get("GetPatrolTaskById?taskId=-1")), Is.EqualTo("任务不存在"));
            JToken areaInfo = ((JArray)Get("GetAreaInfoOfPatrolTask?dateFrom=" + Q("2031-01-01") + "&dateTo=" + Q("2031-01-05"))).Single(a => (int)a["AreaID"] == area);
            // Both tasks fall in the range, so the count is 2. The comma-wrapped names ,甲, and ,乙,
            // are merged into 甲,乙.
            Assert.That((int)areaInfo["TaskCount"] + "," + areaInfo["UserNames"], Is.EqualTo("2,甲,乙"));

            string period = "startTime=" + Q("2031-01-01") + "&endTime=" + Q("2031-01-05");
            JToken station = Get("patrolwork/PatrolTaskStatisticByStation?" + period)["getMe"].Single(s => (string)s["station"] == name + "站");
            // Sums over both tasks. Arrived: 3 + 1 = 4 of 4 + 4 = 8, rate 0.5. Feedback: 1 + 1 = 2
            // of 2 + 2 = 4, rate 0.5. Pipe: 50 + 50 = 100 of 200 + 200 = 400, coverage 0.25.
            Assert.That((int)station["到位点数"] + "," + station["需到位数"] + "," + station["到位率"] + "," + station["反馈率"] + "," + station["覆盖率"], Is.EqualTo("4,8,0.5,0.5,0.25"));
            JToken pipes = Get("patrolwork/PatrolPipeStatisticByArea?" + period)["getMe"].Single(s => (string)s["area"] == name);
            Assert.That((double)pipes["patrolMile"] + "/" + (double)pipes["lineMile"], Is.EqualTo("100/400"));

            // Two days of valid mileage for the patroller, both inside the period.
            WorkflowData.Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 有效里程) VALUES (@p0, '2031-01-02', 1500), (@p0, '2031-01-03', 500)", user);
            JToken mile = Get("patrolwork/MileStatisticByStation?" + period)["getMe"].Single(s => (string)s["station"] == name + "站");
            // 1500 + 500 = 2000 reads back as 2, so the sum is divided by a thousand. The line
            // mileage is the tasks' 400, and the alias is the department code Z + user.
            Assert.That((double)mile["validMile"] + "/" + (double)mile["lineMile"] + "/" + mile["aliasName"], Is.EqualTo("2/400/Z" + user));
            // An unparsable start time comes back as status 1002 in say, instead of a getMe list.
            Assert.That((string)Get("patrolwork/MileStatisticByStation?startTime=x&endTime=")["say"]["statusCode"], Is.EqualTo("1002"));
        }

        [Test]
        public void TheEventsOfTheConfiguredTypesAreCountedByTheirReportingDepartment()
        {
            string kind = ProjectFlowData.Unique("管网065");
            // The event table is created only if absent, so it persists across runs. The
            // configuration row points the event name at it.
            WorkflowData.Execute("IF OBJECT_ID('巡检065事件表') IS NULL CREATE TABLE 巡检065事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 nvarchar(50), 事件状态 nvarchar(20), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 nvarchar(100), 是否置顶 int, 是否删除 int)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表, 显示顺序) VALUES (@p0, '巡检065事件表', 1)", kind);
            // 一所 gets four rows, but one is deleted and one falls outside the year, leaving 2. 二所
            // gets one.
            WorkflowData.Execute("INSERT INTO 巡检065事件表 (事件名称, 上报人部门, 上报时间, 是否删除) VALUES (@p0, N'一所', '2031-02-01', 0), (@p0, N'一所', '2031-02-02', 0), (@p0, N'二所', '2031-02-02', 0), " +
                "(@p0, N'一所', '2031-02-03', 1), (@p0, N'一所', '2032-01-01', 0)", kind);
            JObject counted = (JObject)Get("patrolwork/EventReportStatisticByDept?depts=" + Q("一所,二所") + "&eventNames=" + Q(kind) + "&startTime=" + Q("2031-01-01") + "&endTime=" + Q("2031-12-31"));
            // Counts come per department, in the order the departments were asked.
            Assert.That(counted["getMe"].Select(e => (string)e["dept"] + ":" + e["count"]), Is.EqualTo(new[] { "一所:2", "二所:1" }), counted.ToString());
            // Empty start and end set no date limit, and 二所 still has its one event.
            Assert.That(Get("patrolwork/EventReportStatisticByDept?depts=" + Q("二所") + "&eventNames=" + Q(kind) + "&startTime=&endTime=")["getMe"].Single()["count"].ToString(), Is.EqualTo("1"));
            Assert.That((string)Get("patrolwork/EventReportStatisticByDept?depts=&eventNames=" + Q(kind) + "&startTime=x&endTime=")["say"]["statusCode"], Is.EqualTo("1002"));
        }
    }
}
