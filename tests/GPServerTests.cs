/*
 * Calls the GP service at its root and under the sample, pipenet, waternet and mapdrawing maps,
 * and checks each answer against data the test sets up first. The data comes three ways: rows
 * written into the workflow and GIS database tables with WorkflowData.Execute, JSON settings files
 * in the Solution folder that the service reads and writes, and map documents laid down by
 * GisMaps.Put and then edited on disk. Tests that create settings files delete them in finally
 * blocks, so a later run starts without them. HealthResults seeds the health results and patrol
 * areas that several tests build on. Refusals come back either as status 500 with a message in the
 * body or as an error or message member in an ordinary answer.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 030_CityServer at rest/services/gpserver.svc (CityServer.GPServer): the GP tasks' metadata,
    /// the drainage plans (their tables made by the service itself) and the CAD export log.
    /// </summary>
    [TestFixture]
    public class GPServerTests
    {
        /// <summary>
        /// Root of the GP service; each request appends a map name, or nothing for the root
        /// operations, and then the operation.
        /// </summary>
        private const string Service = "/rest/services/gpserver.svc";

        /// <summary>
        /// The ConfCenter/default folder two levels above the test directory, which holds the
        /// PipeNetHealthSettings files. Tests delete or write those files there directly to control
        /// what the service reads.
        /// </summary>
        private static readonly string Solution = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default"));

        /// <summary>
        /// Escapes a parameter value with Uri.EscapeDataString for query strings and form bodies.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string Area(string name, string menu, int size)
        {
            // Serialises an area whose single ring runs (0,0), (size,0), (size,size) and back to
            // (0,0), then escapes it. rings[0][1][0] of an answer is therefore the size, which the
            // update test reads back.
            return Q(JsonConvert.SerializeObject(new { name, relatedMenuName = menu, geometry = new { rings = new[] { new[] { new[] { 0, 0 }, new[] { size, 0 }, new[] { size, size }, new[] { 0, 0 } } } } }));
        }

        [Test]
        public void DrainagePlanIsFoundByEachPipeItHoldsAndGoneOnceDeleted()
        {
            // The first call makes the plan tables if they are missing; its answer is not used,
            // since the next call is the one that lists the plans.
            Site.Get(Service + "/sample/CreatePlanTable");
            // Once the tables stand, the same job lists the plans instead of creating them.
            Assert.That(JToken.Parse(Site.Get(Service + "/sample/CreatePlanTable")).Type, Is.EqualTo(JTokenType.Array));

            // The plan closes valves 11 and 12, opens 13 and holds pipes 701 and 702. The service
            // answers with its message as a JSON string, quotes included.
            Assert.That(Site.Get(Service + "/sample/InsertData?strName=" + Q("东区切换") + "&strMetaData=m&strSrcRoad=" + Q("一号泵") +
                "&strDesRoad=" + Q("二号泵") + "&strCloseOID=11,12&strOpenOID=13&strPipeOID=701,702"), Is.EqualTo("\"数据保存成功\""));
            // Querying by one pipe of the plan finds exactly that plan.
            JArray plans = JArray.Parse(Site.Get(Service + "/sample/QueryData?strOID=702"));
            Assert.That(plans.Count, Is.EqualTo(1));
            // strSrcRoad and strDesRoad come back as strSrcPump and strDesPump, and the close and
            // open lists come back as given.
            Assert.That((string)plans[0]["strName"] + "|" + plans[0]["strSrcPump"] + ">" + plans[0]["strDesPump"] + "|" + plans[0]["strCloseValveOID"] + "|" + plans[0]["strOpenValveOID"],
                Is.EqualTo("东区切换|一号泵>二号泵|11,12|13"));
            // A pipe matches whole, not as a part of another's id.
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/QueryData?strOID=70")).Count, Is.EqualTo(0));

            // The listing form of CreatePlanTable supplies the plan's GUID, and the new plan is
            // taken to be the last entry.
            JArray all = JArray.Parse(Site.Get(Service + "/sample/CreatePlanTable"));
            string guid = (string)((JObject)all[all.Count - 1])["GUID"];
            // Deleting by GUID removes the plan, so querying its pipe again finds nothing.
            Assert.That(Site.Get(Service + "/sample/DeleteData?strGUID=" + guid), Is.EqualTo("\"数据删除成功\""));
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/QueryData?strOID=702")).Count, Is.EqualTo(0));
        }

        [Test]
        public void BufferAnalyseAnswersItsTaskAndParameters()
        {
            // With f=json the task answers with its metadata: its name and two parameters, the
            // second an output whose default is null.
            JObject task = JObject.Parse(Site.Get(Service + "/sample/bufferAnalyse?f=json"));
            Assert.That((string)task["name"], Is.EqualTo("BufferAnalyseTask"));
            Assert.That(((JArray)task["parameters"]).Count, Is.EqualTo(2));
            Assert.That((string)task["parameters"][0]["name"] + "," + task["parameters"][1]["direction"],
                Is.EqualTo("buffer_Analyse_As_Json,esriGPParameterDirectionOutput"));
            Assert.That(task["parameters"][1]["defaultValue"].Type, Is.EqualTo(JTokenType.Null));
        }
   
        [Test]
        public void HealthAreasAreKeptPerMenuAndASecondOneOfTheSameNameIsRefused()
        {
            // The areas are kept in PipeNetHealthSettings02.json. Deleting it first makes the test
            // start with no areas, and the finally block removes what the test adds.
            string file = Path.Combine(Solution, "PipeNetHealthSettings02.json");
            File.Delete(file);
            try
            {
                // The same name is accepted under two menus, since areas are unique by name within
                // one menu, as the third call shows.
                Assert.That(Site.Get(Service + "/sample/AddPipeNetHealthAssiArea?areaInfo=" + Area("东区", "健康度", 10)), Does.Contain("添加成功"));
                Assert.That(Site.Get(Service + "/sample/AddPipeNetHealthAssiArea?areaInfo=" + Area("东区", "老化", 20)), Does.Contain("添加成功"));
                Assert.That((string)JObject.Parse(Site.Get(Service + "/sample/AddPipeNetHealthAssiArea?areaInfo=" + Area("东区", "健康度", 30)))["error"]["message"], Is.EqualTo("同名的区域已经存在"));
                // An empty areaInfo is refused as malformed, and the refusal comes as an error
                // member in the answer.
                Assert.That((string)JObject.Parse(Site.Get(Service + "/sample/AddPipeNetHealthAssiArea?areaInfo="))["error"]["message"], Is.EqualTo("areaInfo参数格式不正确"));

                // The update matches by name and menu and replaces the geometry with the 40-wide
                // ring; an unknown name such as 西区 is refused.
                Assert.That(Site.Get(Service + "/sample/UpdatePipeNetHealthAssiArea?areaInfo=" + Area("东区", "健康度", 40)), Does.Contain("success"));
                Assert.That((string)JObject.Parse(Site.Get(Service + "/sample/UpdatePipeNetHealthAssiArea?areaInfo=" + Area("西区", "健康度", 40)))["error"]["message"], Is.EqualTo("区域不存在"));
                JArray areas = JArray.Parse(Site.Get(Service + "/sample/GetPipeNetHealthAssiAreas?relatedMenuName=" + Q("健康度")));
                Assert.That(areas.Count, Is.EqualTo(1));
                // Only the 健康度 area is listed, and its ring's second point has x 40, so the update
                // replaced the size 10.
                Assert.That((double)areas[0]["geometry"]["rings"][0][1][0], Is.EqualTo(40));

                // Deleting needs both the name and the menu; the 老化 area of the same name stays.
                Site.Get(Service + "/sample/DeletePipeNetHealthAssiArea?name=" + Q("东区") + "&relatedMenuName=" + Q("健康度"));
                Assert.That(JArray.Parse(Site.Get(Service + "/sample/GetPipeNetHealthAssiAreas?relatedMenuName=" + Q("健康度"))).Count, Is.EqualTo(0));
                Assert.That(JArray.Parse(Site.Get(Service + "/sample/GetPipeNetHealthAssiAreas?relatedMenuName=" + Q("老化"))).Count, Is.EqualTo(1));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void HealthRulesAreAnsweredAsSavedAndAnEmptyOneIsRefused()
        {
            // With the rules file absent, the service answers an empty ranks list.
            string file = Path.Combine(Solution, "PipeNetHealthSettings01.json");
            File.Delete(file);
            try
            {
                Assert.That(JObject.Parse(Site.Get(Service + "/sample/GetPipeNetHealthExpress")).ToString(Formatting.None), Is.EqualTo("{\"ranks\":[]}"));
                string rules = "{\"ranks\":[{\"name\":\"优\",\"min\":80}]}";
                Assert.That(Site.Get(Service + "/sample/SavePipeNetHealthExpress?info=" + Q(rules)), Does.Contain("设置成功"));
                // The saved text comes back character for character.
                Assert.That(Site.Get(Service + "/sample/GetPipeNetHealthExpress"), Is.EqualTo(rules));
                // An empty info is refused, and the next read shows the stored rules untouched.
                Assert.That((string)JObject.Parse(Site.Get(Service + "/sample/SavePipeNetHealthExpress?info="))["error"]["message"], Is.EqualTo("参数不能为空"));
                Assert.That(Site.Get(Service + "/sample/GetPipeNetHealthExpress"), Is.EqualTo(rules));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void CadExportLogIsPagedNewestFirstForActiveUsersOfTheDepartment()
        {
            // Earlier rows of the two test users and their department are cleared before
            // inserting, so reruns keep the same counts.
            WorkflowData.Execute("DELETE FROM 导出CAD记录表 WHERE 用户ID IN (9301, 9302)");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (9301, 9302)");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (9301, 9302)");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 9301");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (9301, N'测绘科', 1)");
            // Two users share the one department: the first has status 正常 and the second 停用, whose
            // export is left out of the log.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态) VALUES (9301, N'导图甲', 'cad.a', N'正常'), (9302, N'导图乙', 'cad.b', N'停用')");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (9301, 9301), (9302, 9301)");
            // Four exports: three by the active user at different times, and one by the inactive
            // user, later than all of them.
            foreach (var row in new[] { new object[] { 9301, "2031-05-01 08:00:00", "a1.dwg" }, new object[] { 9301, "2031-05-03 08:00:00", "a2.dwg" },
                new object[] { 9301, "2031-05-02 08:00:00", "a3.dwg" }, new object[] { 9302, "2031-05-04 08:00:00", "b1.dwg" } })
                WorkflowData.Execute("INSERT INTO 导出CAD记录表 (用户ID, 导出时间, 地图服务名, 导出图层, 范围, 文件名, IP地址) VALUES (@p0, @p1, 'sample', '管线', '0,0,1,1', @p2, '127.0.0.1')", row);

            // The user and department filters match parts of names: 导图 matches both users and 测绘
            // matches the department. Pages hold two rows, and pageIndex starts at 0 and is
            // appended per call.
            string query = "/getCADLogNew?startDate=2031-05-01&endDate=2031-05-31&user=" + Q("导图") + "&departName=" + Q("测绘") + "&pageSize=2&pageIndex=";
            JObject first = JObject.Parse(Site.Get(Service + query + "0"));
            // total counts every matching row across pages: the three of the active user.
            Assert.That((int)first["total"], Is.EqualTo(3));
            Assert.That(first["userList"].Select(u => (string)u), Is.EqualTo(new[] { "导图甲" }));
            Assert.That(first["departNameList"].Select(u => (string)u), Is.EqualTo(new[] { "测绘科" }));
            // Newest first: a2, then a3, then a1 on the second page, against the insertion order
            // a1, a2, a3.
            Assert.That(first["data"].Select(d => (string)d["fileName"]), Is.EqualTo(new[] { "a2.dwg", "a3.dwg" }));
            Assert.That(JObject.Parse(Site.Get(Service + query + "1"))["data"].Select(d => (string)d["fileName"]), Is.EqualTo(new[] { "a1.dwg" }));
            // A period before the exports finds none.
            Assert.That((int)JObject.Parse(Site.Get(Service + "/getCADLogNew?startDate=2030-01-01&endDate=2030-12-31&user=&departName=&pageSize=2&pageIndex=0"))["total"], Is.EqualTo(0));

            // The older log takes the condition itself, each row with its user's first department.
            JArray log = JArray.Parse(Site.Get(Service + "/getCADLog?where=" + Q("where t.用户ID = 9301")));
            // The older form takes a whole where clause over its t alias. Rows are sorted here
            // because their order is not part of the check, and each row gives the user's login
            // name and department.
            Assert.That(log.Select(l => (string)l["fileName"] + ":" + l["loginName"] + ":" + l["department"]).OrderBy(x => x), Is.EqualTo(new[] { "a1.dwg:cad.a:测绘科", "a2.dwg:cad.a:测绘科", "a3.dwg:cad.a:测绘科" }));
            // This condition is answered with the message 参数中存在非法字符 in the body instead of rows.
            Assert.That(Site.Get(Service + "/getCADLog?where=" + Q("where t.工号 = 'cad.a'")), Does.Contain("参数中存在非法字符"));
        }
   
        [Test]
        public void NullValueCheckFindsTheEmptyFieldInTheAreaAndRefusesAFieldTheLayerLacks()
        {
            // Lays down the sample map, whose valve layer 0 then gets two more features on disk.
            GisMaps.Put("sample");
            // Two valves more in the map document: one with an empty number inside the area, one without a number outside it.
            string path = Path.Combine(GisMaps.Folder, "sample.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            JArray valves = (JArray)map["layers"][0]["features"];
            // OID 3 has an empty 编号 inside the area; OID 4 has no attributes at all and lies at
            // (900,900).
            valves.Add(JObject.Parse("{\"OID\":3,\"attributes\":{\"编号\":\"\"},\"geometry\":{\"x\":150,\"y\":150}}"));
            valves.Add(JObject.Parse("{\"OID\":4,\"attributes\":{},\"geometry\":{\"x\":900,\"y\":900}}"));
            File.WriteAllText(path, map.ToString());

            string area = "{\"xmin\":0,\"ymin\":0,\"xmax\":500,\"ymax\":500}";
            // The 0-500 envelope holds only OID 3. The ring out to 1000 reaches OID 4 as well, so
            // a feature lacking the field is reported just like OID 3. The answer is a bare JSON
            // array of OIDs without a count.
            Assert.That(Site.Post(Service + "/sample/CheckNullValue", "nlayerId=0&strFieldName=" + Q("编号") + "&geometry=" + Q(area), "application/x-www-form-urlencoded"), Is.EqualTo("[3]"));
            Assert.That(Site.Post(Service + "/sample/CheckNullValue", "nlayerId=0&strFieldName=" + Q("编号") + "&geometry=" + Q("{\"rings\":[[[0,0],[1000,0],[1000,1000],[0,1000],[0,0]]]}"), "application/x-www-form-urlencoded"), Is.EqualTo("[3,4]"));
            // A field the valve layer lacks is refused with status 500 and the layer's name.
            using (var response = Site.Send("POST", Service + "/sample/CheckNullValue", "nlayerId=0&strFieldName=" + Q("口径") + "&geometry=" + Q(area), "application/x-www-form-urlencoded"))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("图层阀门中没有字段：口径"));
            }
        }
   
        [Test]
        public void EndNodeHandlingIsWrittenOnTheFeatureAndKeptInItsHistoryAndAnUnknownFeatureIsRefused()
        {
            GisMaps.Put("sample");
            // The valve layer gets the fields of the handling.
            string path = Path.Combine(GisMaps.Folder, "sample.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            // The three handling fields are added to the valve layer as string fields so the
            // service has somewhere to write the values.
            foreach (string field in new[] { "处理人", "处理时间", "处理状态" })
                ((JArray)map["layers"][0]["fields"]).Add(new JObject { ["name"] = field, ["type"] = "civFieldTypeString" });
            File.WriteAllText(path, map.ToString());

            // Each value comes with the name of the field it goes into; objectId 2 is the second
            // valve.
            string handled = "objectId=2&dealMan=" + Q("张三") + "&dealManField=" + Q("处理人") + "&dealTime=2031-05-01&dealTimeField=" + Q("处理时间") +
                "&dealState=" + Q("已处理") + "&dealStateField=" + Q("处理状态");
            Assert.That((bool)JObject.Parse(Site.Post(Service + "/sample/0/NetEndNodeHandle", handled, "application/x-www-form-urlencoded"))["success"], Is.True);
            // GisMaps.Read returns the document as the service left it, so the written values are
            // checked on the feature itself.
            JObject valve = (JObject)JObject.Parse(GisMaps.Read("sample"))["layers"][0]["features"].First(f => (int)f["OID"] == 2);
            Assert.That((string)valve["attributes"]["处理人"] + "," + valve["attributes"]["处理时间"] + "," + valve["attributes"]["处理状态"], Is.EqualTo("张三,2031-05-01,已处理"));

            JArray history = JArray.Parse(Site.Post(Service + "/sample/0/NetEndNodeHandleHistory", "objectId=2", "application/x-www-form-urlencoded"));
            // The last history entry holds the handling just written; valve 1, never handled, has
            // no history.
            Assert.That(history.Select(h => (string)h["处理人"] + "," + h["处理时间"] + "," + h["处理状态"]).Last(), Is.EqualTo("张三,2031-05-01,已处理"));
            Assert.That(JArray.Parse(Site.Post(Service + "/sample/0/NetEndNodeHandleHistory", "objectId=1", "application/x-www-form-urlencoded")).Count, Is.EqualTo(0));

            // An unknown objectId is answered with an error member naming it, and it leaves
            // nothing in the history.
            JObject refused = JObject.Parse(Site.Post(Service + "/sample/0/NetEndNodeHandle", handled.Replace("objectId=2", "objectId=9"), "application/x-www-form-urlencoded"));
            Assert.That((string)refused["error"]["message"], Does.Contain("没有要素：9"));
            Assert.That(JArray.Parse(Site.Post(Service + "/sample/0/NetEndNodeHandleHistory", "objectId=9", "application/x-www-form-urlencoded")).Count, Is.EqualTo(0));
        }
   
        [Test]
        public void PrintPagesCoverTheAreaTopRowFirstAndAScaleAboveOneOrAnUnknownPaperIsRefused()
        {
            // At 25.4 dpi a pixel is a millimetre: A4 upright is 210 x 297 pixels.
            string page = Service + "/sample/printMap/calcPage?paperSize={0}&margin=10,10,10,10&dpi=25.4&orientation=portrait&scale={1}&geometry=";
            // Each call fills in the paper size and the scale and appends the escaped area. A
            // scale of -1 fits the area to one page, and the answer is rows of pages.
            JArray one = JArray.Parse(Site.Get(string.Format(page, "A4", "-1") + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":100,\"ymax\":100}")));
            JToken fit = one[0][0];
            // The square area fits the 190-wide printable width; the page is centred upright.
            Assert.That((int)fit["left"] + "," + fit["top"] + "," + fit["width"] + "," + fit["height"], Is.EqualTo("10,54,190,190"));
            // Worked: margins of 10 leave 190 by 277 printable. The 100-square area is drawn 190
            // by 190 at left 10. The spare height 277 - 190 = 87 is split evenly, so top is 10 +
            // 43.5 = 53.5, answered as 54.
            Assert.That((int)fit["paperPixWidth"] + "x" + fit["paperPixHeight"], Is.EqualTo("210x297"));

            // 1:1000 makes 500 m 500 mm: three pages across, two down, the top row first.
            JArray pages = JArray.Parse(Site.Get(string.Format(page, "A4", "0.001") + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":500,\"ymax\":500}")));
            // Worked: at this scale each page covers its whole paper, 210 by 297 mm of ground.
            // Three columns make 630 across the 500, so 65 hangs over each side and is clipped:
            // 0-145, 145-355, 355-500. Two rows make 594 over the 500, with 47 over each end:
            // 0-250 and 250-500.
            Assert.That(pages.Select(row => row.Count()), Is.EqualTo(new[] { 3, 3 }));
            Assert.That(pages[0].Select(p => (double)p["extent"]["xmin"] + "-" + (double)p["extent"]["xmax"]), Is.EqualTo(new[] { "0-145", "145-355", "355-500" }));
            // The first row is the top one, covering y 250 to 500, and the second row covers 0 to
            // 250.
            Assert.That(pages.Select(row => (double)row[0]["extent"]["ymin"] + "-" + (double)row[0]["extent"]["ymax"]), Is.EqualTo(new[] { "250-500", "0-250" }));

            // A scale above 1 and a paper name the service does not know are each refused with
            // their own message.
            foreach (var refused in new[] { new[] { "A4", "2", "比例尺不支持" }, new[] { "B9", "-1", "纸张大小未识别" } })
                using (var response = Site.Send("GET", string.Format(page, refused[0], refused[1]) + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":100,\"ymax\":100}")))
                {
                    Assert.That((int)response.StatusCode, Is.EqualTo(500));
                    Assert.That(Site.Read(response), Does.Contain(refused[2]));
                }
        }

        [Test]
        public void AFileOfTheSolutionsTemporaryFolderIsDownloadedWithItsTypeAndAMissingOneRefused()
        {
            // A GPTest folder under the temporary CityTemp/default folder beside ConfCenter, where
            // the download operation looks; it is created here and removed whole in finally.
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", "GPTest"));
            Directory.CreateDirectory(folder);
            // Seven bytes under a .png name; the download must report image/png and return them
            // byte for byte.
            File.WriteAllBytes(Path.Combine(folder, "断面.png"), new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            try
            {
                using (var response = Site.Send("GET", Service + "/sample/fileDownload/GPTest/" + Q("断面.png")))
                {
                    Assert.That(response.ContentType, Is.EqualTo("image/png"));
                    using (var memory = new MemoryStream())
                    {
                        response.GetResponseStream().CopyTo(memory);
                        Assert.That(memory.ToArray(), Is.EqualTo(new byte[] { 137, 80, 78, 71, 1, 2, 3 }));
                    }
                }
                // A name not in the folder gives status 500.
                using (var response = Site.Send("GET", Service + "/sample/fileDownload/GPTest/none.png"))
                    Assert.That((int)response.StatusCode, Is.EqualTo(500));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
   
        /// <summary>
        /// The pipe layer of the map service pipenet (给水管线) has its health results in the GIS database's
        /// class 给水管线健康检查结果 (MA9501); the patrol areas are 东片 and 西片 (and 旧片, no longer in use).
        /// </summary>
        private static void HealthResults()
        {
            // Follows the pattern the tests use throughout: the class is registered in MPDB_FCLS
            // by id and name, and its attributes table is MA followed by that id. The table is
            // then rebuilt from scratch.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9501");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9501, N'给水管线健康检查结果')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9501");
            WorkflowData.Execute("CREATE TABLE MA9501 (OID int, GUID nvarchar(50), 管长 float, 分区名称 nvarchar(50), 敷设年代 datetime)");
            // Laying dates are set relative to now, so the pipes' ages of 5, 55, 25 and 45 years
            // stay the same whatever day the test runs.
            DateTime now = DateTime.Now;
            // Pipe 1 is 1000 long in 东片, pipe 2 is 500 in 东片, pipe 3 is 2000 in 西片 and pipe 4 is
            // 250 in 西片; each GUID is h followed by the OID.
            foreach (var pipe in new[] { new object[] { 1, 1000.0, "东片", now.AddYears(-5) }, new object[] { 2, 500.0, "东片", now.AddYears(-55) },
                new object[] { 3, 2000.0, "西片", now.AddYears(-25) }, new object[] { 4, 250.0, "西片", now.AddYears(-45) } })
                WorkflowData.Execute("INSERT INTO MA9501 (OID, GUID, 管长, 分区名称, 敷设年代) VALUES (@p0, @p1, @p2, @p3, @p4)", pipe[0], "h" + pipe[0], pipe[1], pipe[2], ((DateTime)pipe[3]).ToString("yyyy-MM-dd HH:mm:ss"));
            WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA");
            // All three areas share one polygon; 旧片 has ISEXIST 0, which keeps it out of the lists
            // of areas in use.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST) VALUES (N'东片', @p0, 0, 1), (N'西片', @p0, 0, 1), (N'旧片', @p0, 0, 0)",
                "{\"rings\":[[[0,0],[10,0],[10,10],[0,0]]]}");
        }

        [Test]
        public void HealthByAgeTotalsEachAreasPipesAndAMapWithoutAPipeNetworkIsRefused()
        {
            HealthResults();
            // Worked: 东片 has pipe 1, under 10 years, giving 1 km in 优, and pipe 2, at 55 years,
            // giving 0.5 km in 差. 西片 has pipe 3, at 25 years, giving 2 km in 中, and pipe 4, at 45
            // years, giving 0.25 km in 可. 全区 adds the two areas, and 旧片 does not appear.
            JObject stat = JObject.Parse(Site.Get(Service + "/pipenet/PipeNetHealthStat"));
            // Kilometres by age: 优 under 10 years, 良 10-20, 中 20-40, 可 40-50, 差 50 and over; then the whole.
            Assert.That(stat["features"].Select(f => string.Join(",", new[] { "分区", "优", "良", "中", "可", "差" }.Select(k => (string)f["attributes"][k]))),
                Is.EqualTo(new[] { "东片,1,0,0,0,0.5", "西片,0,0,2,0.25,0", "全区,1,0,2,0.25,0.5" }));
            // Each area feature carries its polygon, the inserted ring of four points.
            Assert.That(stat["features"][0]["geometry"]["rings"][0].Count(), Is.EqualTo(4));

            // sample has no pipe network layer, so the same statistic is refused there.
            using (var response = Site.Send("GET", Service + "/sample/PipeNetHealthStat"))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("没有可支持的管网图层"));
            }
        }
   
        [Test]
        public void PatrolCoverageTotalsThePipesPatrolledInThePeriodByAreaAndByDay()
        {
            // The monthly patrol results of the pipe layer 给水管线 (map service pipenet) for May 2031: class
            // 2031年5月给水管线巡线结果 (MA9502), one row a pipe with its patrols on each day (Day1..Day31).
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9502");
            // The class is named after the month and the pipe layer, and MA9502 gets one column
            // per day of the month, each defaulting to 0 patrols.
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9502, N'2031年5月给水管线巡线结果')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9502");
            WorkflowData.Execute("CREATE TABLE MA9502 (GUID nvarchar(50), 管长 float, 分区名称 nvarchar(50), " + string.Join(", ", Enumerable.Range(1, 31).Select(d => "Day" + d + " int DEFAULT 0")) + ")");
            // g1, 1000 long in 东片, is patrolled on day 3; g2, 500 long, is never patrolled; g3,
            // 2000 long in 西片, is patrolled twice on day 10.
            WorkflowData.Execute("INSERT INTO MA9502 (GUID, 管长, 分区名称, Day3) VALUES ('g1', 1000, N'东片', 1)");
            WorkflowData.Execute("INSERT INTO MA9502 (GUID, 管长, 分区名称) VALUES ('g2', 500, N'东片')");
            WorkflowData.Execute("INSERT INTO MA9502 (GUID, 管长, 分区名称, Day10) VALUES ('g3', 2000, N'西片', 2)");
            WorkflowData.Execute("DELETE FROM CIV_PATROL_AREA");
            WorkflowData.Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON, AREATYPE, ISEXIST) VALUES (N'东片', @p0, 0, 1), (N'西片', @p0, 0, 1)", "{\"rings\":[[[0,0],[10,0],[10,10],[0,0]]]}");

            Func<string, string[]> byArea = query => JObject.Parse(Site.Get(Service + "/pipenet/TotalPatrolPipeLen?" + query))["features"]
                .Select(f => (string)f["attributes"]["分区"] + ":" + (double)f["attributes"]["总管长"] + ":" + (double)f["attributes"]["本期已巡管长"] + ":" + (double)f["attributes"]["巡线覆盖率"]).ToArray();
            // Worked: 东片 totals 1.5 km with 1 done, and 1 / 1.5 is 66.67 per cent at two places.
            // 西片 has 2 of 2, which is 100, and 全区 has 3 of 3.5, which is 85.71. g3 counts its 2 km
            // once, though it has two patrols that day.
            Assert.That(byArea("startDate=2031-05-01&endDate=2031-05-31"), Is.EqualTo(new[] { "东片:1.5:1:66.67", "西片:2:2:100", "全区:3.5:3:85.71" }));
            // From the 5th the patrol of the 3rd is outside the period.
            Assert.That(byArea("startDate=2031-05-05&endDate=2031-05-31"), Is.EqualTo(new[] { "东片:1.5:0:0", "西片:2:2:100", "全区:3.5:2:57.14" }));
            // A period without result tables has only the areas' fields, no features.
            Assert.That(JObject.Parse(Site.Get(Service + "/pipenet/TotalPatrolPipeLen?startDate=2031-07-01&endDate=2031-07-31"))["features"].Count(), Is.EqualTo(0));

            // Up to seven days are counted day by day, for the area asked.
            JArray days = JArray.Parse(Site.Get(Service + "/pipenet/TotalPatrolPipeLen2?startDate=2031-05-02&endDate=2031-05-04&areaName=" + Q("东片")));
            // A period of three days from day 2 to day 4 comes back as one row per day. Only day 3
            // has g1's 1 km, which is 66.67 per cent of the area's 1.5.
            Assert.That(days.Select(d => (string)d["dateDay"] + ":" + (double)d["donePipeLen"] + ":" + (double)d["coverRate"]), Is.EqualTo(new[] { "2031-05-02:0:0", "2031-05-03:1:66.67", "2031-05-04:0:0" }));
            // The area's total length is the same on every day.
            Assert.That(days.Select(d => (double)d["totalPipeLen"]).Distinct(), Is.EqualTo(new[] { 1.5 }));
        }
   
        [Test]
        public void PatrolCoverageOfAPeriodInJanuaryIsCountedByWeekFromTheMondayInDecember()
        {
            // The patrol results of 给水管线 for January 2032 (MA9503): a pipe of 东片 patrolled on the 6th.
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 9503");
            // Uses the same layout for the next month's class 9503, with g1 patrolled on day 6.
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9503, N'2032年1月给水管线巡线结果')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9503");
            WorkflowData.Execute("CREATE TABLE MA9503 (GUID nvarchar(50), 管长 float, 分区名称 nvarchar(50), " + string.Join(", ", Enumerable.Range(1, 31).Select(d => "Day" + d + " int DEFAULT 0")) + ")");
            WorkflowData.Execute("INSERT INTO MA9503 (GUID, 管长, 分区名称, Day6) VALUES ('g1', 1000, N'东片', 1)");
            // 2032-01-01 is a Thursday: the weeks start on Monday 2031-12-29.
            JArray weeks = JArray.Parse(Site.Get(Service + "/pipenet/TotalPatrolPipeLen2?startDate=2032-01-01&endDate=2032-01-20&areaName=" + Q("东片")));
            // This period is longer than seven days, so it is counted by named weeks instead of
            // days. The day-6 patrol falls in the second week, which starts on the month's first
            // Monday.
            Assert.That(weeks.Select(w => (string)w["dateDay"] + ":" + (double)w["donePipeLen"]), Is.EqualTo(new[] { "第一周:0", "第二周:1", "第三周:0", "第四周:0", "第五周:0" }));
        }

        [Test]
        public void HealthByTheSavedRulesTotalsEachGradeByAreaAndOverall()
        {
            // Builds on the four pipes HealthResults writes; this test replaces the rules file and
            // deletes it afterwards.
            HealthResults();
            string file = Path.Combine(Solution, "PipeNetHealthSettings01.json");
            File.Delete(file);
            try
            {
                // The score is a pipe's length in hundreds of metres: 好 up to 10, 中 over 10 up to 20, 差 over 20.
                string rules = "{\"condition\":\"管长/100\",\"indexLevels\":[{\"levelName\":\"好\",\"maxValue\":10,\"color\":\"#00FF00\"},{\"levelName\":\"中\",\"maxValue\":20,\"color\":\"#FFFF00\"},{\"levelName\":\"差\",\"maxValue\":20,\"color\":\"#FF0000\"}]}";
                // Worked scores with 管长/100: pipe 1 scores 10, pipe 2 scores 5, pipe 3 scores 20
                // and pipe 4 scores 2.5. 好 takes scores up to 10 (pipes 1, 2 and 4), 中 takes those
                // over 10 up to 20 (pipe 3), and 差 takes none.
                Site.Get(Service + "/pipenet/SavePipeNetHealthExpress?info=" + Q(rules));

                JObject byArea = JObject.Parse(Site.Get(Service + "/pipenet/PipeNetHealthStatByArea"));
                // After the area, the fields follow the order of the saved levels.
                Assert.That(byArea["fields"].Select(f => (string)f["name"]), Is.EqualTo(new[] { "分区", "好", "中", "差" }));
                // 东片 has 1 + 0.5 km in 好; 西片 has 0.25 km in 好 and 2 km in 中; 全区 adds the two.
                Assert.That(byArea["features"].Select(f => string.Join(",", new[] { "分区", "好", "中", "差" }.Select(k => (string)f["attributes"][k]))),
                    Is.EqualTo(new[] { "东片,1.5,0,0", "西片,0.25,2,0", "全区,1.75,2,0" }));

                JObject total = JObject.Parse(Site.Get(Service + "/pipenet/PipeNetHealthStatTotal"));
                // The totals per level carry each level's colour as 图例 in the levels' order, and 差
                // is listed even at 0.
                Assert.That(total["features"].Select(f => (string)f["attributes"]["级别"] + ":" + (double)f["attributes"]["管长"] + ":" + (string)f["attributes"]["图例"]),
                    Is.EqualTo(new[] { "好:1.75:#00FF00", "中:2:#FFFF00", "差:0:#FF0000" }));
            }
            finally
            {
                File.Delete(file);
            }
        }
   
        [Test]
        public void HealthByTheSavedRulesPutsTheScoresOverTheGradeBeforeTheLastInTheLast()
        {
            HealthResults();
            // A pipe of 西片 2500 long: its score 25 is over 中's 20 and under 差's own 100.
            WorkflowData.Execute("INSERT INTO MA9501 (OID, GUID, 管长, 分区名称) VALUES (5, 'h5', 2500, N'西片')");
            // Unlike the test above, this one does not delete the rules file first; the save below
            // overwrites it.
            string file = Path.Combine(Solution, "PipeNetHealthSettings01.json");
            try
            {
                // 差's maximum is 100 here, so pipe 5's score of 25, over 中's 20, falls into the
                // last level and gives 西片 2.5 km in 差.
                Site.Get(Service + "/pipenet/SavePipeNetHealthExpress?info=" + Q("{\"condition\":\"管长/100\",\"indexLevels\":[{\"levelName\":\"好\",\"maxValue\":10},{\"levelName\":\"中\",\"maxValue\":20},{\"levelName\":\"差\",\"maxValue\":100}]}"));
                JToken west = JObject.Parse(Site.Get(Service + "/pipenet/PipeNetHealthStatByArea"))["features"].Single(f => (string)f["attributes"]["分区"] == "西片");
                Assert.That((string)west["attributes"]["差"], Is.EqualTo("2.5"));
                JObject total = JObject.Parse(Site.Get(Service + "/pipenet/PipeNetHealthStatTotal"));
                // 好 stays at 1.75 and 中 at 2, and 差 is now 2.5 from pipe 5.
                Assert.That(total["features"].Select(f => (string)f["attributes"]["级别"] + ":" + (double)f["attributes"]["管长"]), Is.EqualTo(new[] { "好:1.75", "中:2", "差:2.5" }));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void HealthItemsAreUpdatedByNameAndAPipesScoreIsAnsweredWithThem()
        {
            HealthResults();
            string rulesFile = Path.Combine(Solution, "PipeNetHealthSettings01.json"), itemsFile = Path.Combine(Solution, "PipeNetHealthSettings.json");
            // The rules file holds only the score condition, with no levels.
            File.WriteAllText(rulesFile, "{\"condition\":\"管长/100\",\"indexLevels\":[]}");
            // The items file holds two items, 管长 and 敷设年代, in that order.
            File.WriteAllText(itemsFile, "[{\"type\":\"input\",\"name\":\"管长\",\"alias\":\"长度\"},{\"type\":\"datetime\",\"name\":\"敷设年代\",\"alias\":\"年代\"}]");
            try
            {
                // The update matches the item by name, here changing its alias and adding
                // maxValue; an unknown name is refused through an error member.
                Assert.That(Site.Get(Service + "/pipenet/UpdatePipeNetHealthItem?itemInfo=" + Q("{\"type\":\"input\",\"name\":\"管长\",\"alias\":\"管段长度\",\"maxValue\":\"5000\"}")), Does.Contain("修改成功"));
                Assert.That((string)JObject.Parse(Site.Get(Service + "/pipenet/UpdatePipeNetHealthItem?itemInfo=" + Q("{\"type\":\"input\",\"name\":\"口径\",\"alias\":\"口径\"}")))["error"]["message"], Is.EqualTo("指标项不经存在"));
                JArray items = JArray.Parse(Site.Get(Service + "/pipenet/GetPipeNetHealthItems"));
                // The items keep their order, and only 管长 has changed.
                Assert.That(items.Select(i => (string)i["name"] + ":" + i["alias"]), Is.EqualTo(new[] { "管长:管段长度", "敷设年代:年代" }));
                Assert.That((string)items[0]["maxValue"], Is.EqualTo("5000"));

                // Pipe h2 is 500 long, so its score under 管长/100 is 5. The answer also gives its
                // attributes and the fields, labelled with the items' aliases.
                JObject score = JObject.Parse(Site.Get(Service + "/pipenet/PipeNetHealthGetinfo?layerId=0&guid=h2"));
                Assert.That((double)score["value"], Is.EqualTo(5));
                Assert.That((string)score["attributes"]["管长"], Is.EqualTo("500"));
                Assert.That(score["fields"].Select(f => (string)f["alias"]), Is.EqualTo(new[] { "管段长度", "年代" }));
                // A pipe the results do not hold has no score.
                Assert.That(JObject.Parse(Site.Get(Service + "/pipenet/PipeNetHealthGetinfo?layerId=0&guid=h9"))["value"].Type, Is.EqualTo(JTokenType.Null));
            }
            finally
            {
                File.Delete(rulesFile);
                File.Delete(itemsFile);
            }
        }
   
        [Test]
        public void AreaNamesAreThoseOfThePatrolAreasInUse()
        {
            HealthResults();
            // 旧片 is not in use, so only the two live patrol areas are listed.
            Assert.That(JArray.Parse(Site.Get(Service + "/GetAreaNameList")).Select(n => (string)n), Is.EqualTo(new[] { "东片", "西片" }));
        }

        /// <summary>A child's text of the data contract's XML answer, by its local name.</summary>
        private static string Of(System.Xml.Linq.XElement answer, string name)
        {
            // Matches by local name so the contract's XML namespace plays no part; First throws
            // when no such child exists.
            return answer.Elements().First(e => e.Name.LocalName == name).Value;
        }

        [Test]
        public void TheUsersOfTheDevicesAreFoundAndTheirRecordsReadOrExportedAndAnUnknownTableRefused()
        {
            GisMaps.Put("sample");
            // The valve V1 (OID 1) serves the users A001 and A002 (records 1 and 2 of 用户信息).
            var ids = System.Xml.Linq.XElement.Parse(Site.Get(Service + "/sample/QueryUserIdsByDevIds?AuxTableName=" + Q("用户信息") + "&LayerID=0&IDs=1"));
            // The XML answer holds IsSuccess and the users' record ids as one comma-separated
            // text.
            Assert.That(Of(ids, "IsSuccess") + ":" + Of(ids, "IDs"), Is.EqualTo("true:1,2"));

            // Fields picks the columns returned, and ExportFlag 0 asks for the records themselves.
            var users = System.Xml.Linq.XElement.Parse(Site.Get(Service + "/sample/QueryUserInfoByUserIds?AuxTableName=" + Q("用户信息") + "&LayerID=0&IDs=1,2&Fields=" + Q("户号,用户名") + "&ExportFlag=0"));
            // Each record is a list of Key/Value children, turned here into one dictionary per
            // user.
            var rows = users.Elements().First(e => e.Name.LocalName == "UserInfos").Elements()
                .Select(r => r.Elements().ToDictionary(p => Of(p, "Key"), p => Of(p, "Value")));
            Assert.That(rows.Select(u => u["户号"] + ":" + u["用户名"]), Is.EqualTo(new[] { "A001:张三", "A002:李四" }));
            // ExportFlag 1 answers with an ExportURL instead, whose file name carries 爆管影响用户.
            var exported = System.Xml.Linq.XElement.Parse(Site.Post(Service + "/sample/QueryUserInfoByUserIds", "AuxTableName=" + Q("用户信息") + "&LayerID=0&IDs=2&Fields=" + Q("用户名,电话") + "&ExportFlag=1", "application/x-www-form-urlencoded"));
            Assert.That(Of(exported, "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Of(exported, "ExportURL"), Does.Contain("爆管影响用户"));

            // A table the service does not hold is answered with IsSuccess false and a code in
            // Msg, not with an HTTP error.
            var refused = System.Xml.Linq.XElement.Parse(Site.Get(Service + "/sample/QueryUserIdsByDevIds?AuxTableName=" + Q("维修") + "&LayerID=0&IDs=1"));
            Assert.That(Of(refused, "IsSuccess") + ":" + Of(refused, "Msg"), Is.EqualTo("false:ErrTableNotExist"));
        }

        [Test]
        public void TheChecksAndTheEndNodesHandlingAnswerTheirGetFormsAndAFieldTheLayerLacksIsRefused()
        {
            GisMaps.Put("waternet");
            // These checks run on the unchanged waternet map through their GET forms, and each
            // answer is compared as raw JSON text.
            Func<string, string> get = query => Site.Get(Service + "/waternet/" + query);
            // With no isolated points or lines, the answer is the count alone, 0.
            Assert.That(get("CheckiIsolatedPnt?nlayerId=1&geometry="), Is.EqualTo("[\"0\"]"));
            Assert.That(get("CheckiIsolatedLine?nlayerId=0&geometry="), Is.EqualTo("[\"0\"]"));
            Assert.That(get("CheckRepeatValue?nlayerId=0&strFieldName=" + Q("管径")), Is.EqualTo("[\"1\",\"200:2,3\"]"));
            // Every pipe has a 编号, so the null check answers an empty array, without a count.
            Assert.That(get("CheckNullValue?nlayerId=0&strFieldName=" + Q("编号") + "&geometry="), Is.EqualTo("[]"));
            Assert.That(get("CheckPipeDiameter?strCheckLayerID=0&bConsiderCorner=false&bThree=true&bFour=false&bBigSmall=false&bEqualNo=false&geometry="), Is.EqualTo("[\"1\",\"200,0:2,3,5\"]"));
            // Without the extra valve V3 of the network tests, three pairs remain within 150: V1
            // with M1, V2 with M1 and V2 with M2.
            Assert.That(get("OverlapCheck?LayerID=1,2&dTolerance=150&bCrossLayer=true&bExcludeNeighbour=false&bOnlyIsolated=false&nGeomType="), Is.EqualTo("[\"3\",\"1:1,2:1\",\"1:2,2:1\",\"1:2,2:2\"]"));
            Assert.That(get("OverlapLineCheck?LayerID=0&dTolerance=0.01&bCrossLayer=false&nGeomType="), Is.EqualTo("[\"0\"]"));
            // Level 1 from P1 gives one point at level 1 and one polyline marked level 0.
            Assert.That(JArray.Parse(get("TopoDegreeCheck?nLayerId=0&nOID=1&nLevel=1")).Select(s => (int)s["nLevel"] + ":" + s["geometryType"]), Is.EqualTo(new[] { "1:civGeometryPoint", "0:civGeometryPolyline" }));

            // The end node handling by its GET form, then its history.
            GisMaps.Put("sample");
            string path = Path.Combine(GisMaps.Folder, "sample.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            ((JArray)map["layers"][0]["fields"]).Add(new JObject { ["name"] = "处理人", ["type"] = "civFieldTypeString" });
            // Only 处理人 is added; the handling below leaves the time and state values, and their
            // field names, empty.
            File.WriteAllText(path, map.ToString());
            Assert.That((bool)JObject.Parse(Site.Get(Service + "/sample/0/NetEndNodeHandle?objectId=1&dealMan=" + Q("李四") + "&dealManField=" + Q("处理人") + "&dealTime=&dealTimeField=&dealState=&dealStateField="))["success"], Is.True);
            // The last history entry carries the handler just written.
            Assert.That(JArray.Parse(Site.Get(Service + "/sample/0/NetEndNodeHandleHistory?objectId=1")).Select(h => (string)h["处理人"]).Last(), Is.EqualTo("李四"));

            using (var response = Site.Send("GET", Service + "/waternet/CheckRepeatValue?nlayerId=0&strFieldName=" + Q("口径")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("图层给水管线中没有字段：口径"));
            }
        }

        [Test]
        public void TheHealthResultsGetTheirScoresFromThePipesAndTheirEndsAndAMapWithoutAPipeNetworkIsRefused()
        {
            // The map service mapdrawing: its pipes 管线 (class 9411) with their ends' numbers, its valves 阀门 (9521) with
            // their depths, and the pipes' health results 管线健康检查结果 (9512).
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID IN (9411, 9512, 9521)");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9411, N'管线'), (9512, N'管线健康检查结果'), (9521, N'阀门')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9411");
            WorkflowData.Execute("CREATE TABLE MA9411 (OID int, GUID nvarchar(50), 竣工日期 nvarchar(20), 本点号 nvarchar(20), 上点号 nvarchar(20))");
            int year = DateTime.Now.Year;
            // Completion dates are set 3 and 12 years before the current year, and the third pipe
            // has none. The pipes chain J1-J2, J2-J3 and J3-J9 by their point numbers.
            WorkflowData.Execute("INSERT INTO MA9411 VALUES (1, 'a1', @p0, 'J1', 'J2'), (2, 'a2', @p1, 'J2', 'J3'), (3, 'a3', NULL, 'J3', 'J9')", (year - 3) + "-06-01", (year - 12) + "-06-01");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9512");
            WorkflowData.Execute("CREATE TABLE MA9512 (GUID nvarchar(50), 系统运行年限 float, 上次试压时间 float, 覆盖层最小深度 float)");
            // The result rows start empty except for their GUIDs, which match the pipes' GUIDs.
            WorkflowData.Execute("INSERT INTO MA9512 (GUID) VALUES ('a1'), ('a2'), ('a3')");
            WorkflowData.Execute("DROP TABLE IF EXISTS MA9521");
            WorkflowData.Execute("CREATE TABLE MA9521 (本点号 nvarchar(20), 埋深 float)");
            // Depths of the valves by point number; J9 has no row.
            WorkflowData.Execute("INSERT INTO MA9521 VALUES ('J1', 1.2), ('J2', 0.762), ('J3', 2)");

            // Each job fills one column of MA9512 and answers with its success text. Worked depth:
            // a1's ends J1 at 1.2 and J2 at 0.762 give the smaller 0.762, and 0.762 / 0.0762 = 10.
            // a2's ends J2 and J3 give the same. a3's end J9 has no valve row, so a3 scores 0.
            foreach (string job in new[] { "AutoUpdateRunYearHealth", "AutoUpdatePressTestHealth", "AutoUpdateMinDeepHealth" })
                Assert.That(Site.Get(Service + "/mapdrawing/" + job), Is.EqualTo("更新成功"));
            // 3 years: 3 and 7; 12 years: 1 and 0; no date: 0 and 0. The smaller depth of the ends over 0.0762, at most 20 (J9 is no valve: 0).
            Assert.That(new[] { "a1", "a2", "a3" }.Select(g => g + "," + string.Join(",", new[] { "系统运行年限", "上次试压时间", "覆盖层最小深度" }.Select(c => WorkflowData.Scalar("SELECT " + c + " FROM MA9512 WHERE GUID = @p0", g)))),
                Is.EqualTo(new[] { "a1,3,7,10", "a2,1,0,10", "a3,0,0,0" }));

            // On sample the job's answer is the refusal message itself rather than 更新成功.
            Assert.That(Site.Get(Service + "/sample/AutoUpdateRunYearHealth"), Is.EqualTo("没有可支持的管网图层"));
        }

        [Test]
        public void ARouteRunsStraightBetweenTheTwoPointsAndAPointThatIsNoneIsRefused()
        {
            // Worked: the straight way from (0,0) to (30,40) is sqrt(30² + 40²) = 50.
            JObject route = JObject.Parse(Site.Get(Service + "/sample/RoutePlaning2?personLocationPnt=" + Q("{\"x\":0,\"y\":0}") + "&accidentLocationPnt=" + Q("{\"x\":30,\"y\":40}")));
            Assert.That((double)route["RoadPaths"][0]["dRodeLength"], Is.EqualTo(50));
            // A start given as 0,0 instead of a JSON point is refused through errMsg.
            Assert.That((string)JObject.Parse(Site.Get(Service + "/sample/RoutePlaning2?personLocationPnt=0,0&accidentLocationPnt=" + Q("{\"x\":30,\"y\":40}")))["errMsg"], Is.EqualTo("起点或终点格式不正确"));
        }

        /// <summary>Adds features to a layer of a map document as the stand-in keeps it.</summary>
        private static void AddFeatures(string mapName, int layer, params string[] features)
        {
            string path = Path.Combine(GisMaps.Folder, mapName + ".json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            foreach (string feature in features)
                ((JArray)map["layers"][layer]["features"]).Add(JObject.Parse(feature));
            // The whole document is written back, with the new features after the existing ones of
            // that layer.
            File.WriteAllText(path, map.ToString());
        }

        private static string[] Groups(JToken groups)
        {
            // Flattens each per-layer group to layerName:ids, with the ids joined by commas in the
            // answer's order.
            return groups.Select(g => (string)g["layerName"] + ":" + string.Join(",", g["objectIds"])).ToArray();
        }

        [Test]
        public void ThePipesOfAnAreaAreGroupedByTheirJoinsAndTracedFromAFeatureUpToAClosedValveAndAPointAreaIsRefused()
        {
            // waternet: S1 - P1 - V1 - P2 - (200,0) - P3 - V2 - P4 - M2 along the x axis, P5 up to M1; apart, D1 - D2.
            GisMaps.Put("waternet");
            // One envelope around the whole map, reused by the calls below.
            string all = Q("{\"xmin\":-10,\"ymin\":-10,\"xmax\":450,\"ymax\":350}");
            // The answer is an array of connected groups, each one an array of per-layer id lists.
            JArray groups = JArray.Parse(Site.Get(Service + "/waternet/PipeRegConnectionAnly?geometry=" + all));
            // All the water features form one group through the pipes, and the drainage pipes D1
            // and D2 form another.
            Assert.That(groups.Select(g => string.Join(" ", Groups(g))), Is.EqualTo(new[] { "给水管线:1,2,3,4,5 阀门:1,2 水表:1,2 水源:1", "排水管线:1,2" }));
            // The area up to x 250 holds P1, P2, P3 (in part) and P5, and the points V1, M1, S1.
            Assert.That(Groups(JArray.Parse(Site.Get(Service + "/waternet/PipeRegConnectionAnly?geometry=" + Q("{\"xmin\":-10,\"ymin\":-10,\"xmax\":250,\"ymax\":150}")))[0]),
                Is.EqualTo(new[] { "给水管线:1,2,3,5", "阀门:1", "水表:1", "水源:1" }));

            // From V1; with the valves' states V2 (closed) stops the trace.
            string path = Path.Combine(GisMaps.Folder, "waternet.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            // Feature index 1 of layer 1 is V2 (OID 2), and its state is set to 关闭 in the
            // document.
            map["layers"][1]["features"][1]["attributes"]["mdValveState"] = "关闭";
            File.WriteAllText(path, map.ToString());
            // Traces from V1 (layer 1, OID 1) over the whole envelope, with or without the valves'
            // states.
            Func<string, JObject> from = state => JObject.Parse(Site.Get(Service + "/waternet/SelRegConnectionAnly?layerId=1&objectId=1&geometry=" + all + "&useValveState=" + state));
            JObject open = from("false");
            // Ignoring the states, all five water pipes connect, the drainage pipes do not, and
            // the end nodes are the meters and the source.
            Assert.That(Groups(open["regCon"]).Concat(Groups(open["regNotCon"])).Concat(Groups(open["endnodes"])), Is.EqualTo(new[] { "给水管线:1,2,3,4,5", "排水管线:1,2", "水表:1,2", "水源:1" }));
            JObject closed = from("true");
            // With the states, the trace stops at V2. P4 moves to the unconnected part, V2 becomes
            // an end node, and M1 is the only meter reached.
            Assert.That(Groups(closed["regCon"]).Concat(Groups(closed["regNotCon"])).Concat(Groups(closed["endnodes"])),
                Is.EqualTo(new[] { "给水管线:1,2,3,5", "给水管线:4", "排水管线:1,2", "阀门:2", "水表:1", "水源:1" }));

            // Both operations refuse a point given as the area.
            foreach (string job in new[] { "PipeRegConnectionAnly?geometry=", "SelRegConnectionAnly?layerId=1&objectId=1&useValveState=false&geometry=" })
                using (var response = Site.Send("GET", Service + "/waternet/" + job + Q("{\"x\":1,\"y\":2}")))
                {
                    Assert.That((int)response.StatusCode, Is.EqualTo(500));
                    Assert.That(Site.Read(response), Does.Contain("该功能暂时不支持这类区域的查询分析"));
                }
        }

        [Test]
        public void TheEndNodesAndIsolatedNodesOfThePipeNetworkAreListedOrExportedAndAConditionOnAnUnknownFieldIsRefused()
        {
            // mapdrawing: the valves V1 (100,100) and V2 (300,300) are on no pipe; V9 ends P1 at (50,50), V0 is far off.
            GisMaps.Put("mapdrawing");
            // V9 at (50,50) is where P1 ends, and V0 at (900,900) lies apart from everything.
            AddFeatures("mapdrawing", 0, "{\"OID\":3,\"attributes\":{\"编号\":\"V9\"},\"geometry\":{\"x\":50,\"y\":50}}", "{\"OID\":4,\"attributes\":{\"编号\":\"V0\"},\"geometry\":{\"x\":900,\"y\":900}}");
            // string.Format fills the four parameters per call, and an empty argument leaves that
            // parameter empty.
            string query = Service + "/mapdrawing/NetEndNodQuery?geometry={0}&where={1}&orderBy={2}&requestXls={3}";
            JObject nodes = JObject.Parse(Site.Get(string.Format(query, "", "", Q("编号"), "")));
            // V9 is the end node. V1, V2 and V0 are isolated, listed as 4, 1, 2 because they are
            // ordered by 编号.
            Assert.That(Groups(nodes["endnodes"]).Concat(Groups(nodes["acnodes"])), Is.EqualTo(new[] { "阀门:3", "阀门:4,1,2" }));
            JObject inArea = JObject.Parse(Site.Get(string.Format(query, Q("{\"xmin\":0,\"ymin\":0,\"xmax\":200,\"ymax\":200}"), Q("OID <> 3"), "", "")));
            // Inside the 0-200 square and without OID 3, no end node is left and V1 alone is
            // isolated; V2 at (300,300) lies outside.
            Assert.That(inArea["endnodes"].Count() + ":" + string.Join(" ", Groups(inArea["acnodes"])), Is.EqualTo("0:阀门:1"));

            // With requestXls true the answer names a file written into CityTemp/default, which is
            // read from disk and deleted in finally.
            string fileName = (string)JObject.Parse(Site.Get(string.Format(query, "", "", "", "true")))["fileName"];
            string file = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default", fileName));
            try
            {
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new MemoryStream(File.ReadAllBytes(file))).GetSheetAt(0);
                // Columns 1 and 3 hold type and 编号. The header comes first, then the end node,
                // then the isolated valves in the order the layer holds them, since no orderBy is
                // given.
                Assert.That(Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r).GetCell(1) + ":" + sheet.GetRow(r).GetCell(3)), Is.EqualTo(new[] { "类型:编号", "末端点:V9", "孤立点:V1", "孤立点:V2", "孤立点:V0" }));
            }
            finally
            {
                File.Delete(file);
            }

            // The valve layer has no 管径, so the condition is refused by the field's name.
            using (var response = Site.Send("GET", string.Format(query, "", Q("管径 > 1"), "", "")))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("查询条件中的字段不存在：管径"));
            }
        }

        [Test]
        public void TheHitDetectionsSchemesFindThePipesTooCloseAndTooShallowAndAnUnknownSchemeIsRefused()
        {
            // waternet's schemes: the water pipes no nearer than 250 to the drainage pipes (D1, D2 at y 300; P5 reaches y 100),
            // and no shallower than 0.7 (P1 lies 0.5 deep, P2 1.2).
            GisMaps.Put("waternet");
            string path = Path.Combine(GisMaps.Folder, "waternet.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            // The document gets two schemes: type 2 keeps layers 0 and 4 at least 250 apart, and
            // type 1 keeps layer 0 at least 0.7 deep.
            map["hitRules"] = JArray.Parse("[{\"hitType\":2,\"name\":\"间距\",\"layers\":[0,4],\"distance\":250},{\"hitType\":1,\"name\":\"埋深\",\"layers\":[0],\"distance\":0.7}]");
            // features[0] is P1 and features[1] is P2; the other pipes get no depth.
            map["layers"][0]["features"][0]["attributes"]["埋深"] = 0.5;
            map["layers"][0]["features"][1]["attributes"]["埋深"] = 1.2;
            File.WriteAllText(path, map.ToString());
            // A ring around the whole map, appended to every call.
            string area = "&geometry=" + Q("{\"rings\":[[[-10,-10],[450,-10],[450,350],[-10,350],[-10,-10]]]}");

            // Rules are listed by hitType, and only the distance scheme has type 2.
            Assert.That(JArray.Parse(Site.Get(Service + "/waternet/GetHitDetectRulInfo?hitType=2")).Select(r => (string)r), Is.EqualTo(new[] { "间距" }));
            JArray hits = JArray.Parse(Site.Get(Service + "/waternet/HitDetect?hitType=2&ruleName=" + Q("间距") + area));
            // D2 lies 200 from P5 and D1 lies 223.61 from it, both under 250, so both pairs are
            // hits with the distance in 值.
            Assert.That(hits.Select(h => (string)h["objectId0"] + "-" + h["layerId1"] + ":" + h["objectId1"] + "=" + h["值"]), Is.EqualTo(new[] { "5-4:1=223.61", "5-4:2=200" }));
            JArray shallow = JArray.Parse(Site.Get(Service + "/waternet/DeepDetec?hitType=1&ruleName=" + Q("埋深") + area));
            // Only P1, at 0.5, is shallower than 0.7. P2 at 1.2 passes, and pipes without a depth
            // are not reported.
            Assert.That(shallow.Select(h => (string)h["图层"] + ":" + h["objectId"] + "=" + h["值"]), Is.EqualTo(new[] { "给水管线:1=0.5" }));

            // 埋深 is a type 1 scheme, so asking for it with hitType 2 finds no scheme.
            using (var response = Site.Send("GET", Service + "/waternet/HitDetect?hitType=2&ruleName=" + Q("埋深") + area))
            {
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
                Assert.That(Site.Read(response), Does.Contain("检测方案不存在：埋深"));
            }
        }

        [Test]
        public void AHitDetectionDescribesTheTwoFeaturesThatCollide()
        {
            // waternet's water pipe P5 (layer 0 给水管线) comes within 250 of the drainage pipes D1 and D2 (layer 4 排水管线).
            GisMaps.Put("waternet");
            string path = Path.Combine(GisMaps.Folder, "waternet.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            // The document gets only the distance scheme between layers 0 and 4.
            map["hitRules"] = JArray.Parse("[{\"hitType\":2,\"name\":\"间距\",\"layers\":[0,4],\"distance\":250}]");
            File.WriteAllText(path, map.ToString());
            string area = "&geometry=" + Q("{\"rings\":[[[-10,-10],[450,-10],[450,350],[-10,350],[-10,-10]]]}");

            JArray hits = JArray.Parse(Site.Get(Service + "/waternet/HitDetect?hitType=2&ruleName=" + Q("间距") + area));
            // Each hit is described as layer:OID of one feature, a dash, and then the other
            // feature's layer:OID.
            Assert.That(hits.Select(h => (string)h["描述"]), Is.EqualTo(new[] { "给水管线:5 - 排水管线:1", "给水管线:5 - 排水管线:2" }));
        }

        [Test]
        public void TheWaterLevelFloodsTheGroundBelowItInTheAreaAndALevelThatIsNoNumberIsRefused()
        {
            // A layer of plots in waternet's document: 低洼 (ground 3) and 高地 (8) in the area, 远处 (1) outside it.
            GisMaps.Put("waternet");
            string path = Path.Combine(GisMaps.Folder, "waternet.json");
            JObject map = JObject.Parse(File.ReadAllText(path));
            ((JArray)map["layers"]).Add(JObject.Parse("{\"id\":5,\"name\":\"地块\",\"geometryType\":\"polygon\",\"fields\":[{\"name\":\"名称\"},{\"name\":\"地面高程\"}],\"features\":[" +
                "{\"OID\":1,\"attributes\":{\"名称\":\"低洼\",\"地面高程\":3},\"geometry\":{\"rings\":[[[0,0],[50,0],[50,50],[0,0]]]}}," +
                "{\"OID\":2,\"attributes\":{\"名称\":\"高地\",\"地面高程\":8},\"geometry\":{\"rings\":[[[100,100],[150,100],[150,150],[100,100]]]}}," +
                "{\"OID\":3,\"attributes\":{\"名称\":\"远处\",\"地面高程\":1},\"geometry\":{\"rings\":[[[900,900],[950,900],[950,950],[900,900]]]}}]}"));
            // Adds layer 5 of plots with ground heights 3, 8 and 1; the third lies far outside the
            // query envelope.
            File.WriteAllText(path, map.ToString());

            // At level 5 only ground below it floods: 低洼 at 3 does, and 高地 at 8 does not. 远处 at 1
            // is lower but outside the area. The plot comes back with its geometry, whose third
            // ring point has x 50.
            JArray flooded = JArray.Parse(Site.Get(Service + "/waternet/OverFlowInfo?dWLevel=5&geometry=" + Q("{\"xmin\":-10,\"ymin\":-10,\"xmax\":450,\"ymax\":350}")));
            Assert.That(flooded[0]["features"].Select(f => (string)f["attributes"]["名称"] + "@" + f["geometry"]["rings"][0][2][0]), Is.EqualTo(new[] { "低洼@50" }));
            // With no area every plot is tried, and level 9 is above every ground height, so all
            // three come back.
            Assert.That(JArray.Parse(Site.Get(Service + "/waternet/OverFlowInfo?dWLevel=9&geometry="))[0]["features"].Count(), Is.EqualTo(3));

            // A level that does not parse as a number gives status 500.
            using (var response = Site.Send("GET", Service + "/waternet/OverFlowInfo?dWLevel=high&geometry="))
                Assert.That((int)response.StatusCode, Is.EqualTo(500));
        }

        [Test]
        public void PipesThatCrossEachOtherUnjoinedAreFoundAndThoseApartInHeightAreNot()
        {
            // The network 生活给水管线 (9601) of the GIS database: its pipes 管线_生活给水管线 (9611) A from (0,0) to (10,0) and
            // B from (5,-5) to (5,5), both 1 high (管中心高程), cross; C from (8,-5) to (8,5), 5 high, passes over A. Each
            // pipe ends at two joints 三通_生活给水管线 (9612) of its own.
            WorkflowData.Execute("DELETE FROM MPDB_NCLS");
            // The net classes and their member classes are cleared, so this network is the only
            // one in those tables.
            WorkflowData.Execute("INSERT INTO MPDB_NCLS (NClsID, Name) VALUES (9601, N'生活给水管线')");
            WorkflowData.Execute("DELETE FROM MPDB_FCLS WHERE FCLSID IN (9611, 9612)");
            WorkflowData.Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (9611, N'管线_生活给水管线'), (9612, N'三通_生活给水管线')");
            WorkflowData.Execute("DELETE FROM MPDB_NETFCLS");
            // Both feature classes are tied to the network 9601.
            WorkflowData.Execute("INSERT INTO MPDB_NETFCLS (FCLSID, NCLSID) VALUES (9611, 9601), (9612, 9601)");
            // The network's edge and node tables and its classes' attribute and shape tables are
            // rebuilt from scratch.
            foreach (string table in new[] { "MNE9601", "MNN9601", "MA9611", "MF9611", "MA9612", "MF9612" })
                WorkflowData.Execute("DROP TABLE IF EXISTS " + table);
            WorkflowData.Execute("CREATE TABLE MNE9601 (FCLSID int, FID int, FROMNOD int, TONOD int, ENABLE int)");
            WorkflowData.Execute("CREATE TABLE MNN9601 (ELEMID int, FCLSID int, FID int, ENABLE int)");
            WorkflowData.Execute("CREATE TABLE MA9611 (OID int, 管径 float, 起点管中心高程 float, 终点管中心高程 float)");
            WorkflowData.Execute("CREATE TABLE MF9611 (FID int, data varbinary(max))");
            WorkflowData.Execute("CREATE TABLE MA9612 (OID int)");
            WorkflowData.Execute("CREATE TABLE MF9612 (FID int, data varbinary(max))");
            // Each row holds x0, y0, x1, y1 and height: A along the x axis, and B and C upright at
            // x 5 and x 8.
            var pipes = new[] { new double[] { 0, 0, 10, 0, 1 }, new double[] { 5, -5, 5, 5, 1 }, new double[] { 8, -5, 8, 5, 5 } };
            for (int i = 0; i < pipes.Length; i++)
            {
                // The shape: the number of points (Int16) at byte 2, then each point's x and y from byte 6.
                byte[] shape = new byte[6 + 32];
                // Writes the point count 2 as an Int16 at byte 2, then the four coordinates as
                // 8-byte doubles from byte 6, making 38 bytes.
                BitConverter.GetBytes((short)2).CopyTo(shape, 2);
                for (int c = 0; c < 4; c++)
                    BitConverter.GetBytes(pipes[i][c]).CopyTo(shape, 6 + 8 * c);
                // Shape and attributes share the id i + 1, and the height goes into the columns of
                // both ends.
                WorkflowData.Execute("INSERT INTO MF9611 (FID, data) VALUES (@p0, @p1)", i + 1, shape);
                WorkflowData.Execute("INSERT INTO MA9611 VALUES (@p0, 300, @p1, @p1)", i + 1, pipes[i][4]);
                // Pipe i runs from node 2i + 1 to node 2i + 2, so no two pipes share a node and
                // none is joined to another.
                WorkflowData.Execute("INSERT INTO MNE9601 VALUES (9611, @p0, @p1, @p2, 0)", i + 1, 2 * i + 1, 2 * i + 2);
                WorkflowData.Execute("INSERT INTO MNN9601 VALUES (@p0, 9612, @p0, 0), (@p1, 9612, @p1, 0)", 2 * i + 1, 2 * i + 2);
            }

            // A and B cross at (5,0) at the same height 1 without a shared node, so they are
            // reported. C crosses A at (8,0) but 4 higher and is not reported, and B and C never
            // meet.
            JArray crossings = JArray.Parse(Site.Get(Service + "/sample/GetPiplineintersection"));
            Assert.That(crossings.Select(c => (string)c["FCLSName1"] + ":" + c["OID1"] + "-" + c["FCLSName2"] + ":" + c["OID2"] + " " + c["message"]),
                Is.EqualTo(new[] { "管线_生活给水管线:1-管线_生活给水管线:2 相交" }));
        }
    }
}
