/*
 * Exercises the OMS service's Web4 configuration operations over HTTP, checking both the JSON
 * answers and the files they leave on disk. Every test runs between KeepConfig and PutConfigBack.
 * The setup snapshots Web4Config.xml and app.xml as bytes. The teardown writes them back and
 * deletes any .bak files, the Web4 program folder and the solution's Web4Module folder, so tests
 * can change shared files without affecting one another. Requests go through Get, Post and
 * PostText, and Done asserts the success flag. Some tests also query the database through
 * WorkflowData to confirm rows were removed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.OmsUsersTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service: the Web4 client's configuration (W4_, W5_) in the solution's
    /// Web4Config.xml (put back after each test), its program folder beside the service (Web4),
    /// the solutions and the menus' and UI resources' export and import.
    /// </summary>
    [TestFixture]
    public class OmsWeb4ConfigTests
    {
        /// <summary>
        /// Root is two folders above the test binaries' directory, and every other path hangs off
        /// it. For example, a test directory of X/bin/Debug gives Root X, which must hold
        /// ConfCenter.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        /// <summary>
        /// The "default" solution, which SolutionsAreListedCheckedAndChanged expects to be the
        /// current one.
        /// </summary>
        private static readonly string Solution = Path.Combine(Root, "ConfCenter", "default");
        private static readonly string ConfigFile = Path.Combine(Solution, "Web4Config.xml");
        /// <summary>
        /// Tests create this folder only when they need it, and the teardown deletes it with its
        /// contents, so nothing placed here outlives a test.
        /// </summary>
        private static readonly string Program = Path.Combine(Root, "Web4");

        /// <summary>
        /// Raw bytes rather than text, so that writing them back reproduces the files exactly,
        /// encoding included.
        /// </summary>
        private byte[] config, app;

        [SetUp]
        public void KeepConfig()
        {
            // The snapshot is taken before each test so the teardown has a state to return to. If
            // either file is missing, the setup throws and the test does not run.
            config = File.ReadAllBytes(ConfigFile);
            app = File.ReadAllBytes(Path.Combine(Root, "ConfCenter", "app.xml"));
        }

        [TearDown]
        public void PutConfigBack()
        {
            // NUnit runs TearDown after failing tests too, so a failed assertion still leaves the
            // files as they were found.
            File.WriteAllBytes(ConfigFile, config);
            File.WriteAllBytes(Path.Combine(Root, "ConfCenter", "app.xml"), app);
            // Removes any .bak files left in the solution folder during the test.
            foreach (string bak in Directory.GetFiles(Solution, "*.bak"))
                File.Delete(bak);
            if (Directory.Exists(Program))
                Directory.Delete(Program, true);
            // The export/import test builds this module folder. Deleting it keeps the module lists
            // down to that test's n1 on the next run.
            if (Directory.Exists(Path.Combine(Solution, "OMS", "Web4Module")))
                Directory.Delete(Path.Combine(Solution, "OMS", "Web4Module"), true);
        }

        private static void Done(JToken answer)
        {
            // The service's message is used as the failure text, so a failing call reports the
            // service's own reason.
            Assert.That((bool)answer["success"], Is.True, (string)answer["message"]);
        }

        private static JToken PostText(string operation, string body)
        {
            // Sends the body as text/plain, for operations that take raw file content such as
            // configuration XML or exported menu JSON.
            return JToken.Parse(Site.Post(Service + operation, body, "text/plain"));
        }

        [Test]
        public void WebsitesAreAddedEditedOrderedAndDeleted()
        {
            Done(Post("W4_AddWebsite", "{\"client\":\"pipe\",\"title\":\"管网\",\"mapSelect\":\"方案一\"}"));
            Done(Post("W4_AddWebsite", "{\"client\":\"rev\",\"title\":\"营收\"}"));
            // Websites are keyed by client, so adding pipe a second time is refused even though
            // the title differs.
            Assert.That((string)Post("W4_AddWebsite", "{\"client\":\"pipe\",\"title\":\"x\"}")["message"], Is.EqualTo("站点已存在：pipe"));
            // Titles must also be unique, so renaming rev to pipe's title is refused.
            Assert.That((string)Post("W4_EditWebsite", "{\"client\":\"rev\",\"title\":\"管网\"}")["message"], Is.EqualTo("站点标题已存在：管网"));
            Done(Post("W4_EditWebsite", "{\"client\":\"pipe\",\"cityName\":\"武汉市\"}"));
            Assert.That((string)Get("W4_GetWebsite?title=" + Q("管网"))["root"]["cityName"], Is.EqualTo("武汉市"));

            // An empty afterClient moves rev to the front. The expected order rev, web, mobile,
            // pipe shows that web and mobile are already in the config and that new sites are
            // appended.
            Done(Get("Web4_DragSingleWebsite?client=rev&afterClient="));
            Assert.That(Get("W4_GetInitConfig")["root"].Select(s => (string)s["client"]), Is.EqualTo(new[] { "rev", "web", "mobile", "pipe" }));
            Assert.That((string)Get("Web4_DragSingleWebsite?client=rev&afterClient=nosuch")["message"], Is.EqualTo("站点不存在：nosuch"));

            // The new child site's id comes back under roleID and later selects it in the module
            // tree.
            string child = (string)Get("W4_AddChildWebsite?webSiteName=" + Q("子站") + "&icon=&subSystemCatalog=p&client=pipe")["roleID"];
            JToken tree = Get("W4_GetWeb4ModuleTree?userMode=&select=" + child);
            JToken site = tree[0]["children"].Single(s => (string)s["id"] == "website-pipe");
            // The website node is titled with the site's title, holds the child, and is expanded
            // because the selected child lies inside it.
            Assert.That((string)site["text"] + (string)site["children"][0]["text"] + (bool)site["expanded"], Is.EqualTo("管网子站True"));

            // childIDs lets the delete also remove the child's SYSMENUTREE row, which the count
            // below confirms.
            Done(Get("W4_DeleteWebsite?client=pipe&childIDs=" + child));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSMENUTREE WHERE NODEID = @p0", child), Is.EqualTo(0));
            Assert.That((string)Get("W4_GetWebsite?title=" + Q("管网"))["message"], Is.EqualTo("站点不存在：管网"));
        }

        [Test]
        public void TheMapsLayersAndExtentAreSet()
        {
            // A shared query tail for both layer kinds. An empty oldLabel on each call means the
            // layer is added rather than renamed.
            string set = "&type=dynamic&visible=true&alpha=1&url=" + Q("http://10.0.0.1:9000/rest/services/mapserver.svc/sample") + "&proxyurl=&icon=&token=";
            Done(Get("W4_SetOperationalMapConfig?oldLabel=&label=" + Q("管网") + "&servicename=sample" + set));
            Done(Get("W4_SetBaseMapConfig?oldLabel=&label=" + Q("影像") + "&servicename=img" + set));
            Done(Get("W4_SetPipeNetLayer?label=" + Q("管网")));
            Done(Get("W4_ChangeAnnotation?label=" + Q("管网") + "&annotation=false"));
            // The vector answer is the service name of the layer chosen as the pipe network, here
            // sample.
            Assert.That((string)Get("W4_GetOperationalVector?subSystemValue=")["message"], Is.EqualTo("sample"));
            // A rename whose oldLabel matches no layer is refused.
            Assert.That((string)Get("W4_SetBaseMapConfig?oldLabel=" + Q("无") + "&label=a&servicename=" + set)["message"], Is.EqualTo("图层不存在：无"));

            Done(Get("W4_SetMapExtent?mapExtent=" + Q("0,0,10,10") + "&city=" + Q("武汉市")));
            JToken init = Get("W4_GetMapInit");
            // The extent is stored space-separated although it was sent with commas, so
            // "0,0,10,10" comes back as "0 0 10 10".
            Assert.That((string)init["initialextent"] + "|" + (string)init["city"] + "|" + (string)init["basemaps"][0]["label"], Is.EqualTo("0 0 10 10|武汉市|影像"));
            // Looking an extent up by service name gives that service's own extent, not the map
            // extent just set.
            Assert.That((string)Get("W4_GetMapExtentByServiceName?serviceName=sample")["initialextent"], Is.EqualTo("0 0 500 500"));

            // The layers are pointed at the site's GIS server, keeping their paths.
            WorkflowData.Execute("INSERT INTO CIV_门户_站点资源表 (站点代码, 站点名称, 服务器地址, 服务器端口号) VALUES ('w4site', N'站', '127.0.0.1', '8117')");
            // Only the host and port of each layer URL are replaced by the site's server address
            // and port. The path after them stays.
            Done(Get("W4_InitServerName?siteCode=w4site"));
            Assert.That((string)Get("W4_GetOperationalMapLayer?token=")["root"][0]["url"], Is.EqualTo("http://127.0.0.1:8117/rest/services/mapserver.svc/sample"));
            Assert.That((string)Get("W4_InitServerName?siteCode=nosuch")["message"], Is.EqualTo("站点不存在：nosuch"));

            Done(Get("W4_DeleteOperationalMapLayer?label=" + Q("管网") + "&token="));
            // Deleting the pipe-network layer leaves the vector answer empty.
            Assert.That((string)Get("W4_GetOperationalVector?subSystemValue=")["message"], Is.EqualTo(""));
        }

        [Test]
        public void TheMapIsStartedFromTheSolutionsServices()
        {
            // Rebuilds the operational layers from the solution's .civs files, so the comparison
            // below expects one layer per file, in name order.
            Done(Get("W4_InitMap"));
            JToken init = Get("W4_GetMapInit");
            var services = Directory.GetFiles(Path.Combine(Solution, "MapServers"), "*.civs").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToList();
            Assert.That(init["operationallayers"].Select(l => (string)l["servicename"]), Is.EqualTo(services));
            // HydModel comes first and is the pipe network's; sample is the first with an extent.
            Assert.That((string)init["pipeNetService"] + "|" + (string)init["initialextent"], Is.EqualTo("HydModel|0 0 500 500"));
            // Moving sample to the front pushes HydModel into second place.
            Done(Get("W4_ChangeOperationalMapLayerOrder?multiselect=sample&token="));
            Assert.That(Get("W4_GetOperationalMapConfig?token=")["root"].Select(l => (string)l["label"]).Take(2), Is.EqualTo(new[] { "sample", "HydModel" }));
            Assert.That((string)Get("W4_ChangeOperationalMapLayerOrder?multiselect=nosuch&token=")["message"], Is.EqualTo("图层不存在：nosuch"));
        }

        [Test]
        public void SolutionsAreListedCheckedAndChanged()
        {
            JToken list = Get("W4_GetSolutionList")["root"];
            // CityInterface is not offered as a solution, and choosing it is refused below.
            Assert.That(list.Select(s => (string)s["value"]), Does.Contain("default").And.Not.Contains("CityInterface"));
            Assert.That((bool)list.Single(s => (string)s["value"] == "default")["current"], Is.True);
            Done(Get("W4_ChangeSolution?solution=default"));
            Assert.That((string)Get("W4_ChangeSolution?solution=CityInterface")["message"], Is.EqualTo("方案不存在：CityInterface"));
            Done(Get("W4_CheckSolution"));
            // "none" names projection parameters the solution lacks, so the check passes before
            // this site is added and fails after. The teardown removes the site again by restoring
            // the file.
            Done(Post("W4_AddWebsite", "{\"client\":\"chk\",\"title\":\"校验\",\"transParams\":\"none\"}"));
            Assert.That((string)Get("W4_CheckSolution")["message"], Is.EqualTo("站点chk的投影转换参数不存在：none"));
        }

        [Test]
        public void ThePatrolsServicePathsAreSet()
        {
            // The point paths are written to initconfig.json inside the program folder, so the
            // folder has to exist first. The last assertion reads that file back.
            Directory.CreateDirectory(Program);
            Done(Get("W4_SetPointPath?newPath=" + Q("rest/services/a")));
            Assert.That((string)Get("W4_GetPointPath")["message"], Is.EqualTo("rest/services/a"));
            // An empty oldPath sets the path without a comparison.
            Done(Get("W4_SetPointPathFor3?newPath=b&oldPath="));
            // A non-empty oldPath must match the stored one. On a mismatch the call is refused,
            // reports the current value b, and leaves b in place.
            Assert.That((string)Get("W4_SetPointPathFor3?newPath=c&oldPath=x")["message"], Is.EqualTo("原服务路径已改变：b"));
            Assert.That((string)Get("W4_GetPointPathFor3")["message"], Is.EqualTo("b"));
            Assert.That((string)JObject.Parse(File.ReadAllText(Path.Combine(Program, "initconfig.json")))["pointpath"], Is.EqualTo("rest/services/a"));
        }

        [Test]
        public void TheProgramsImagesLoginPagesAndThemesAreListed()
        {
            // Each image folder gets one 3-byte png named after the folder, so every listing below
            // has a known first entry.
            foreach (string dir in new[] { "icon", "logo", "bg", "ImageStationIcon", "gisgather" })
            {
                Directory.CreateDirectory(Path.Combine(Program, "assets", "images", dir));
                File.WriteAllBytes(Path.Combine(Program, "assets", "images", dir, dir + ".png"), new byte[] { 1, 2, 3 });
            }
            // A second file in icon shows that the listing returns every image there, in name
            // order.
            File.WriteAllBytes(Path.Combine(Program, "assets", "images", "icon", "a.gif"), new byte[5]);
            Directory.CreateDirectory(Path.Combine(Program, "themes", "blue"));
            File.WriteAllText(Path.Combine(Program, "login.html"), "");
            File.WriteAllText(Path.Combine(Program, "index.html"), "");

            Assert.That(Get("W4_GetAllImageForIcon")["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "assets/images/icon/a.gif", "assets/images/icon/icon.png" }));
            Assert.That((string)Get("W4_GetAllImageForLogo")["root"][0]["name"], Is.EqualTo("assets/images/logo/logo.png"));
            Assert.That((string)Get("W4_GetAllImageForBg")["root"][0]["name"], Is.EqualTo("assets/images/bg/bg.png"));
            Assert.That((string)Get("W4_GetAllImageForChildStationIcon")["root"][0]["name"], Is.EqualTo("assets/images/ImageStationIcon/ImageStationIcon.png"));
            Assert.That(Get("W4_GetImageOrderByFile?maxLength=1&path=assets/images/gisgather")["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "assets/images/gisgather/gisgather.png" }));
            // A path that does not lead to an image folder under the program folder is refused.
            Assert.That((string)Get("W5_GetImageOrderByFile?maxLength=1&path=../ConfCenter")["message"], Is.EqualTo("图片目录不存在：../ConfCenter"));
            // W4_GetImage returns the file's raw bytes, here the 3 bytes written above.
            Assert.That(Site.GetBytes(Service + "W4_GetImage?imagePath=assets/images/logo/logo.png"), Is.EqualTo(new byte[] { 1, 2, 3 }));
            // W4_GetImage2 serves the gif but answers 404 for the logo png.
            Assert.That(Site.GetBytes(Service + "W4_GetImage2?imagePath=assets/images/icon/a.gif").Length, Is.EqualTo(5));
            using (var response = Site.Send("GET", Service + "W4_GetImage2?imagePath=assets/images/logo/logo.png"))
                Assert.That((int)response.StatusCode, Is.EqualTo(404));
            // Only login.html is offered as a login page, not index.html, although both exist.
            Assert.That(Get("W4_GetLoginPage")["root"].Select(p => (string)p["value"]), Is.EqualTo(new[] { "login.html" }));
            Assert.That(Get("W4_GetThemes")["root"].Select(p => (string)p["value"]), Is.EqualTo(new[] { "blue" }));
        }

        [Test]
        public void TheSolutionsConfigFilesAreReadAndSaved()
        {
            JToken names = Get("W4_GetAllConfigName")["root"];
            // ConnectionString.xml sits in the solution but is neither listed nor readable through
            // the service.
            Assert.That(names.Select(n => (string)n["value"]), Does.Contain("Web4Config.xml").And.Contain("trans_params.json").And.Not.Contain("ConnectionString.xml"));
            Assert.That((string)Get("W4_GetConfigContent?fileName=Web4Config.xml")["message"], Does.Contain("<website>"));
            Assert.That((string)Get("W4_GetConfigContent?fileName=ConnectionString.xml")["message"], Is.EqualTo("该配置文件不可编辑：ConnectionString.xml"));
            // The saved text is the snapshot with one city name swapped, so this assumes the
            // snapshot's first cityName is the one replaced.
            string text = Encoding.UTF8.GetString(config).Replace("天津市", "北京市");
            Done(PostText("W4_SaveConfigContent?fileName=Web4Config.xml", text));
            Assert.That(XDocument.Load(ConfigFile).Descendants("cityName").First().Value, Is.EqualTo("北京市"));
            // Text that does not parse as XML is refused.
            Assert.That((string)PostText("W4_SaveConfigContent?fileName=Web4Config.xml", "<configuration>")["message"], Does.StartWith("配置内容格式不正确"));
        }

        [Test]
        public void MenusAndUIResourcesAreExportedAndImported()
        {
            // from is a fresh random client, and to is the same code with a y in front, so each
            // run works on clients no other run has used.
            string from = "x" + Guid.NewGuid().ToString("N").Substring(0, 8), to = "y" + from;
            string site = (string)Get("W4_AddChildWebsite?webSiteName=" + Q("管网") + "&icon=&subSystemCatalog=p&client=" + from)["roleID"];
            Done(Get("W4_AddMenu?parentID=" + site + "&menuName=" + Q("查询") + "&pageUrl=q.html&imageUrl=&config=&subSystemValue=" + from + "&relatedRoleList=2-987654"));
            string menus = Encoding.UTF8.GetString(Site.GetBytes(Service + "W4_ExportMenus?client=" + from));
            // The export keeps each menu's role codes.
            Assert.That(JArray.Parse(menus)[0]["children"][0]["roles"].Select(r => (string)r), Is.EqualTo(new[] { "2-987654" }));

            Done(PostText("W4_ImportMenus?path=menu.json&client=" + to, menus));
            JToken tree = Get("Web4GetMenuList?client=" + to);
            Assert.That((string)tree[0]["text"] + (string)tree[0]["children"][0]["text"], Is.EqualTo("管网查询"));
            // Imported menus arrive in the other client without their role grants.
            Assert.That(tree[0]["children"][0]["roleList"], Is.Empty);
            // An empty array is refused, and so is any type other than menu or ui.
            Assert.That((string)PostText("W5_ImportMenus?client=" + to + "&type=menu", "[]")["message"], Is.EqualTo("导入文件中没有内容"));
            Assert.That((string)PostText("W5_ImportMenus?client=" + to + "&type=x", menus)["message"], Is.EqualTo("导入类型应为menu或ui"));

            Done(Get("W4_AddPageUI?label=" + Q("页头") + "&url=h.html&left=1&top=&right=&bottom=&client=2&config=&relatedRoleList="));
            string ui = Encoding.UTF8.GetString(Site.GetBytes(Service + "W4_ExportPageUI?client=2"));
            // A module is a folder under OMS/Web4Module holding ui.json and menu.json. Both module
            // lists therefore show n1, and the teardown deletes the folder.
            Directory.CreateDirectory(Path.Combine(Solution, "OMS", "Web4Module", "n1"));
            File.WriteAllText(Path.Combine(Solution, "OMS", "Web4Module", "n1", "ui.json"), ui);
            File.WriteAllText(Path.Combine(Solution, "OMS", "Web4Module", "n1", "menu.json"), menus);
            Assert.That(Get("W4_GetImportModuleList")["root"].Select(m => (string)m["value"]), Is.EqualTo(new[] { "n1" }));
            Assert.That(Get("W4_GetMenusImportModuleList")["root"].Select(m => (string)m["value"]), Is.EqualTo(new[] { "n1" }));
            Done(Get("W4_ImportPageUIFromModule?path=n1&client=1"));
            // The UI resource keeps its left position of 1 when imported into client 1.
            Assert.That(Get("Web4GetUIList?client=1").Select(u => (string)u["text"] + (string)u["left"]), Does.Contain("页头1"));
            Done(Get("W4_ImportMenusFromModule?path=n1&client=" + to));
            Assert.That((string)Get("W4_ImportMenusFromModule?path=n2&client=" + to)["message"], Is.EqualTo("模块不存在：n2"));
            // The page UI can also be imported from posted file content rather than from a module
            // folder.
            Done(PostText("W4_ImportPageUI?path=ui.json&client=1", ui));
        }
    }
}
