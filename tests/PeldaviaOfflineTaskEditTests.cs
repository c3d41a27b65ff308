/*
 * Exercises the offline task service over HTTP, reading mostly JSON and in one call XML. Before
 * each test, SetUp runs OfflineTaskEditTests' flow setup. NewTask then creates a case for UserA
 * and stores its area, and Step finds that case in a user's list of cases in progress. The users,
 * Execute and other shared values come from WorkflowData through the static using. The clipping
 * tests write projects under TaskFolder/<name> and always delete that folder in finally.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 245_PeldaviaMapGISCitySvrOfflineTask (Services/Peldavia_MapGISCitySvr_OfflineTaskEdit/REST/OfflineTaskEditREST.svc):
    /// offline edit tasks as cases of the workflow's flow 离线任务 (OfflineTaskEditTests' flow: 创建 → 离线编辑 → 审核),
    /// each task's area in CIV_TASK_INFO, and its map clipped by the GIS server into its project under BufFile/task/.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaOfflineTaskEditTests
    {
        private const string Service = "/Services/Peldavia_MapGISCitySvr_OfflineTaskEdit/REST/OfflineTaskEditREST.svc/";
        /// <summary>
        /// Activity IDs of the flow's edit and check steps; the service writes users of a step as
        /// "activity/user".
        /// </summary>
        private const int Edit = 960102, Check = 960103;
        /// <summary>
        /// A closed ring of x,y pairs: the square 0–100, with its first point repeated last.
        /// </summary>
        private const string Area = "0,0,100,0,100,100,0,100,0,0";

        /// <summary>
        /// Fixed to a folder named BufFile two levels above the test directory.
        /// </summary>
        private static readonly string TaskFolder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "BufFile", "task"));

        /// <summary>
        /// Arguments come in name, value pairs: Get("a", "x", "1 2") asks for "a?x=1%202".
        /// </summary>
        private static JToken Get(string path, params string[] query)
        {
            for (int i = 0; i < query.Length; i += 2)
                path += (i == 0 ? "?" : "&") + query[i] + "=" + Uri.EscapeDataString(query[i + 1]);
            return JToken.Parse(Site.Get(Service + path));
        }

        private static JToken Post(string path, params string[] form)
        {
            // Encodes name, value pairs as a form body; the count of pairs is form.Length / 2.
            string body = string.Join("&", Enumerable.Range(0, form.Length / 2).Select(i => form[2 * i] + "=" + Uri.EscapeDataString(form[2 * i + 1])));
            return JToken.Parse(Site.Post(Service + path, body, "application/x-www-form-urlencoded"));
        }

        [SetUp]
        public void OfflineTaskFlow()
        {
            // Runs before every test, so each test finds the flow it hands cases through.
            new OfflineTaskEditTests().OfflineTaskFlow();
        }

        private static string NewTask(string name)
        {
            // The reply's caseNO, starting with "LX", keys every later call about this task.
            JToken created = Get("createOfflineEditTask", "userId", UserA.ToString(), "taskName", name, "taskState", "新建", "option", "开始编辑", "quyu", "西区");
            string caseNo = (string)created["caseNO"];
            Assert.That(caseNo, Does.StartWith("LX"), created.ToString());
            // Stores the square Area as a polygon against the case.
            Assert.That((bool)Post("insertCivTaskInfo", "userId", UserA.ToString(), "caseNO", caseNo, "prjguid", "p-" + name, "geometry", Area, "geometryType", "Polygon", "quyu", "西区")["success"], Is.True);
            return caseNo;
        }

        private static JToken Step(string caseNo, int userId)
        {
            // Null when the user does not hold the case, which the deletion test relies on; a case
            // listed twice makes it throw.
            return ((JArray)Get("getDoingCaseList", "userId", userId.ToString())).SingleOrDefault(c => (string)c["caseNO"] == caseNo);
        }

        [Test]
        public void ATaskIsCreatedWithItsAreaAndANameInUseIsRefused()
        {
            string caseNo = NewTask("老管网修测一");
            JToken task = Step(caseNo, UserA);
            Assert.That((string)task["activeName"], Is.EqualTo("离线编辑"));
            Assert.That((string)task["option"], Is.EqualTo("开始编辑"));
            Assert.That((string)task["quyu"], Is.EqualTo("西区"));
            // The stored area comes back as the same closed ring of five points.
            Assert.That(task["geometry"]["rings"][0].Select(p => (double)p[0] + "," + (double)p[1]), Is.EqualTo(new[] { "0,0", "100,0", "100,100", "0,100", "0,0" }));
            JToken edge = ((JArray)Get("getAllTaskEdge")).Single(c => (string)c["caseNO"] == caseNo);
            Assert.That((string)edge["underTakenMan"], Is.EqualTo("测试甲"));

            // Creating a second task with a name in use is refused with code 1001, here through
            // POST.
            Assert.That((string)Post("createOfflineEditTask", "userId", UserA.ToString(), "taskName", "老管网修测一", "taskState", "新建", "option", "", "quyu", "西区")["error"]["code"], Is.EqualTo("1001"));
        }

        [Test]
        public void ATaskIsHandedToTheCheckerAndBackAndAnUnknownStepIsRefused()
        {
            string caseNo = NewTask("老管网修测二");
            // This answer is XML rather than JSON, so it is parsed with XElement.
            System.Xml.Linq.XElement first = System.Xml.Linq.XElement.Parse(Site.Get(Service + "getFlowUsers?flowName=" + Uri.EscapeDataString("离线任务")));
            Assert.That(first.Descendants().Where(e => e.Name.LocalName == "Value").Select(e => e.Value), Does.Contain(Edit + "/" + UserA));
            // An unknown flow still answers, and the answer holds the text of the start point.
            Assert.That(Site.Get(Service + "getFlowUsers?flowName=nosuchflow"), Does.Contain("起始点"));
            JToken editing = Step(caseNo, UserA);
            // The next step and its users are found from the current step's id0.
            JToken next = Post("getFlowNodeUsers", "id0", (string)editing["id0"]);
            Assert.That((string)next["text"], Is.EqualTo("审核"));
            Assert.That(next["children"][0]["children"].Select(u => (string)u["hiddenValue"]), Does.Contain(Check + "/" + UserB));

            // Hands the case to UserB at the check step; its option becomes the new step's option.
            Assert.That((bool)Get("handOverOfflineEditTask", "id0", (string)editing["id0"], "activeId", Edit.ToString(), "userId", UserB.ToString(), "caseNo", caseNo, "option", "已修测")["success"], Is.True);
            JToken checking = Step(caseNo, UserB);
            Assert.That((string)checking["activeName"], Is.EqualTo("审核"));
            Assert.That((string)checking["option"], Is.EqualTo("已修测"));

            // Handing back is not checked by its reply; instead the case must reappear for UserA
            // marked bRollback.
            Post("handBackOfflineEditTask", "id0", (string)checking["id0"], "option", "重测");
            Assert.That((bool)Step(caseNo, UserA)["bRollback"], Is.True);

            // An unknown id0 is refused with a message, not an exception.
            Assert.That((string)Post("handOverOfflineEditTask", "id0", "999999", "activeId", Edit.ToString(), "userId", UserB.ToString(), "caseNo", caseNo, "option", "")["error"]["message"], Is.EqualTo("移交失败"));
        }

        [Test]
        public void AStepsFunctionsAreReadAndADeletedTaskLeavesTheListsAndAnUnknownCaseIsRefused()
        {
            string caseNo = NewTask("老管网修测三");
            // Gives the edit step one function row with FORMID 21; the check step has none.
            Execute("INSERT INTO FLOW_FUNCODELIB (事件号, 活动ID, 事件名称, FORMID) VALUES (960211, @p0, N'编辑', 21)", Edit);
            Assert.That(((JArray)Post("getFunCodeLibByHDID", "activeId", Edit.ToString())).Select(f => (string)f), Is.EqualTo(new[] { "21" }));
            Assert.That(((JArray)Get("getFunCodeLibByHDID", "activeId", Check.ToString())).Count, Is.EqualTo(0));

            // After deletion the case leaves both lists, and a second delete returns an
            // errorMessage.
            Assert.That((bool)Get("deleteOfflineEditTask", "caseNO", caseNo)["success"], Is.True);
            Assert.That(Step(caseNo, UserA), Is.Null);
            Assert.That(((JArray)Get("getAllTaskEdge")).Any(c => (string)c["caseNO"] == caseNo), Is.False);
            Assert.That((string)Post("deleteOfflineEditTask", "caseNO", caseNo)["errorMessage"], Is.Not.Empty);
        }

        [Test]
        public void TheMapIsClippedToTheTasksProjectThatIsDownloadedAndUploadedAndAnUnknownMapIsRefused()
        {
            // A random task name keeps the folder under TaskFolder apart from other runs.
            string name = "clip" + Guid.NewGuid().ToString("N").Substring(0, 6);
            try
            {
                using (var map = new OldMapService())
                {
                    // Clips to the envelope 0,0–150,150; only the valve at x = 100 falls inside.
                    JToken clipped = Get(map.Name + "/clipMap2Civproj", "userName", "测试甲", "geometry", "0,0,150,150", "geometryType", "Envelope", "caseNO", "LX-c1", "taskName", name, "quyu", "西区");
                    Assert.That((string)clipped["fileName"], Is.EqualTo(name + ".civproj"));
                    // An upper-case GUID with hyphens.
                    Assert.That((string)clipped["prjguid"], Does.Match("^[0-9A-F-]{36}$"));
                    JObject project = JObject.Parse(Site.Get(Service + map.Name + "/fileDownload/OfflineEditTask/" + name + ".civproj"));
                    JToken valves = project["layers"].Single(l => (string)l["name"] == "阀门");
                    Assert.That(valves["features"].Select(f => (double)f["geometry"]["x"]), Is.EqualTo(new[] { 100.0 }));

                    const string boundary = "----ot245";
                    string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"" + name + ".civproj\"\r\nContent-Type: application/octet-stream\r\n\r\n{\"edited\":1}\r\n--" + boundary + "--\r\n";
                    // Uploading replaces the project, and downloading it gives back exactly the
                    // uploaded text.
                    Assert.That((bool)JToken.Parse(Site.Post(Service + "fileUpload?fileName=" + name + ".civproj&subFolder=OfflineEditTask", body, "multipart/form-data; boundary=" + boundary))["success"], Is.True);
                    Assert.That(Site.Get(Service + map.Name + "/fileDownload/OfflineEditTask/" + name + ".civproj"), Is.EqualTo("{\"edited\":1}"));
                    // After clipping and uploading, the task folder holds two files.
                    Assert.That(Directory.GetFiles(Path.Combine(TaskFolder, name)).Length, Is.EqualTo(2));
                }
                // Once the map service is disposed, an unknown map name is refused.
                Assert.That(Site.Get(Service + "nosuchmap/clipMap2Civproj?userName=a&geometry=0,0,1,1&geometryType=Envelope&caseNO=x&taskName=" + name + "&quyu="), Does.Contain("服务名无效"));
            }
            finally
            {
                if (Directory.Exists(Path.Combine(TaskFolder, name)))
                    Directory.Delete(Path.Combine(TaskFolder, name), true);
            }
        }

        [Test]
        public void ATasksProjectWhoseNameHoldsAnUnderscoreIsDownloadedAsUploaded()
        {
            string name = "up_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // An underscore in the name must not change where the project is stored or found.
            Directory.CreateDirectory(Path.Combine(TaskFolder, name));  // the task's folder, as its clipping makes it
            try
            {
                const string boundary = "----ot245";
                string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"" + name + ".civproj\"\r\nContent-Type: application/octet-stream\r\n\r\n{\"edited\":2}\r\n--" + boundary + "--\r\n";
                Assert.That((bool)JToken.Parse(Site.Post(Service + "fileUpload?fileName=" + name + ".civproj&subFolder=OfflineEditTask", body, "multipart/form-data; boundary=" + boundary))["success"], Is.True);
                // The download goes through map name "sample", with no clipping done for this
                // task.
                Assert.That(Site.Get(Service + "sample/fileDownload/OfflineEditTask/" + name + ".civproj"), Is.EqualTo("{\"edited\":2}"));
            }
            finally
            {
                if (Directory.Exists(Path.Combine(TaskFolder, name)))
                    Directory.Delete(Path.Combine(TaskFolder, name), true);
            }
        }
    }
}
