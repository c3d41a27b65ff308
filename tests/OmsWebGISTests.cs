/*
 * Drives the WebGIS sub-system endpoints end to end over HTTP and checks both the JSON answers and
 * the files and tables those endpoints change. Before each test, a new sub-system with a random
 * name gets a config.xml and a program folder under the solution root, and both are deleted
 * afterwards. Roles and menus, layer roles, base and operational maps, the map extent, config
 * files, frame and login settings, and the program's images and widgets each have one test.
 * NewSubSystem must run before any helper, because S, ConfigFile, AddRole and AddMenu all read the
 * sub and program fields it sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.OmsUsersTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service: the WebGIS sub-systems (W_), each configured by its config.xml in the
    /// solution (ConfCenter/default/sub/config.xml) and run from its program folder beside the
    /// service (assets/images, widgets, appconfigs/configlogin.xml); roles on FLOW_GROUPS and
    /// CIVROLEMENU, layer roles on LayerRole_Info and LayerRole_Role_Layer.
    /// </summary>
    [TestFixture]
    public class OmsWebGISTests
    {
        /// <summary>
        /// Two levels above the test output directory. The ConfCenter tree and every program folder
        /// are written beneath it, so the service under test must resolve its files from the same
        /// root.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        /// <summary>
        /// Set again for every test by NewSubSystem. sub names the sub-system and its ConfCenter
        /// folder, and program is always "wprog" followed by sub.
        /// </summary>
        private string sub, program;

        /// <summary>
        /// For a sub of "w3f9c0a12" this gives Root/ConfCenter/default/w3f9c0a12/config.xml, the
        /// file the menu and config tests load back with XDocument.
        /// </summary>
        private string ConfigFile => Path.Combine(Root, "ConfCenter", "default", sub, "config.xml");

        [SetUp]
        public void NewSubSystem()
        {
            // Runs before the sub-system is made, so AddOU calls in later tests find the same
            // starting state every time.
            EnsureTopOU();
            // Eight hex digits of a new GUID keep this run's sub-system apart from those of other
            // tests and earlier runs.
            sub = "w" + Guid.NewGuid().ToString("N").Substring(0, 8);
            program = "wprog" + sub;
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            // Starts from an old title, empty basemap and operational-layer lists and an empty
            // widget container. The config-content test looks for this title, and the menu test
            // expects exactly one widget after its single add.
            File.WriteAllText(ConfigFile, "<configuration><title>旧标题</title><map><basemaps /><operationallayers /></map><widgetcontainer /></configuration>");
            Directory.CreateDirectory(Path.Combine(Root, program, "appconfigs"));
            // The login config sits inside the program folder rather than the ConfCenter tree,
            // which is why calls that touch program files also pass folder.
            File.WriteAllText(Path.Combine(Root, program, "appconfigs", "configlogin.xml"), "<configuration><title>登录</title></configuration>");
        }

        /// <summary>
        /// Deletes both trees recursively, so nothing a test wrote to the config or program folder
        /// carries into the next test.
        /// </summary>
        [TearDown]
        public void RemoveSubSystem()
        {
            Directory.Delete(Path.GetDirectoryName(ConfigFile), true);
            Directory.Delete(Path.Combine(Root, program), true);
        }

        /// <summary>
        /// Both fields go to the service with every sub-system call. The string begins with
        /// "&amp;", so calls that put it first strip that character, as in "W_GetMapExtent?" +
        /// S.Substring(1).
        /// </summary>
        private string S => "&subSystemValue=" + sub + "&subSystemName=x";

        /// <summary>
        /// Fails the test unless the answer's success flag is true, using the service's message as
        /// the failure text so a refused call explains itself.
        /// </summary>
        private static void Done(JToken answer)
        {
            Assert.That((bool)answer["success"], Is.True, (string)answer["message"]);
        }

        /// <summary>
        /// Adds a role with description "d" to this sub-system and returns the roleID from the
        /// answer, failing at once if the add is refused.
        /// </summary>
        private string AddRole(string name)
        {
            JToken added = Get("W_AddRole?roleName=" + Q(name) + "&description=d&subSystemValue=" + sub);
            Done(added);
            return (string)added["roleID"];
        }

        /// <summary>
        /// Adds a widget menu under parent with every layout field empty and icon i.png. The new
        /// menu's ID comes back in the roleID field, the same field that menu-group adds use.
        /// </summary>
        private string AddMenu(string parent, string label, string url)
        {
            JToken added = Get("W_AddMenu?parentMenuID=" + parent + "&label=" + Q(label) + "&url=" + Q(url) + "&icon=i.png&config=&top=&bottom=&left=&right=&preload=" + S + "&folder=" + program);
            Done(added);
            return (string)added["roleID"];
        }

        [Test]
        public void RolesAreAddedEditedAndDeleted()
        {
            string role = AddRole("查询员");
            // Adding a second role of the same name is refused.
            Assert.That((string)Get("W_AddRole?roleName=" + Q("查询员") + "&description=&subSystemValue=" + sub)["message"], Is.EqualTo("角色名称已存在或不可用"));
            // A name not used before is refused here with the same message, so the check covers
            // more than duplicates.
            Assert.That((string)Get("W_AddRole?roleName=" + Q("地图_管网") + "&description=&subSystemValue=" + sub)["message"], Is.EqualTo("角色名称已存在或不可用"));
            Done(Get("W_EditRole?roleID=" + role + "&roleName=" + Q("浏览员") + "&description=x"));
            // After the edit, the sub-system's plain role list holds just the renamed role.
            Assert.That(Get("W_GetRoleListPlain?subSystemValue=" + sub)["list"].Select(r => (string)r["roleName"]), Is.EqualTo(new[] { "浏览员" }));
            Done(Get("W_DeleteRole?roleID=" + role));
            // Once the role is deleted, editing it reports that the role does not exist.
            Assert.That((string)Get("W_EditRole?roleID=" + role + "&roleName=a&description=")["message"], Is.EqualTo("角色不存在"));
        }

        [Test]
        public void ARoleIsGrantedMenusAndUsers()
        {
            string role = AddRole("管理员");
            string group = (string)Get("W_AddMenuGroup?parentMenuID=-1&label=" + Q("查询") + "&icon=g.png" + S + "&folder=" + program)["roleID"];
            // A new menu is granted to all the sub-system's roles; the role's menus are then set.
            string menu = AddMenu(group, "管线查询", "widgets/Query/QueryWidget.swf");
            // root[0] is the group and its first child is the new menu, which starts checked
            // because the add granted it to this role.
            Assert.That((bool)Get("W_GetMenuByRoleWithLevel?roleID=" + role + S)["root"][0]["children"][0]["checked"], Is.True);
            // An empty menuNameList leaves the role with no menus. The tree read next still shows
            // the group, but its menu is now unchecked.
            Done(Post("W_SetMenuToRole", "{\"roleID\":\"" + role + "\",\"menuNameList\":\"\"}"));
            JToken tree = Get("W_GetMenuByRoleWithLevel?roleID=" + role + S)["root"][0];
            Assert.That((string)tree["text"], Is.EqualTo("查询"));
            Assert.That((bool)tree["children"][0]["checked"], Is.False);
            // Setting menus on role ID 987654 answers that the role does not exist, rather than
            // failing silently.
            Assert.That((string)Post("W_SetMenuToRole", "{\"roleID\":\"987654\",\"menuNameList\":\"" + menu + "\"}")["message"], Is.EqualTo("角色不存在"));

            // The department is named after the sub-system, so the user cannot clash with the
            // users of other tests.
            string user = AddUser(AddOU("部门" + sub), "u" + sub, "张" + sub);
            Done(Post("W_ChooseUserToRole", "{\"roleID\":\"" + role + "\",\"userList\":\"" + user + "\"}"));
            // The role's user list holds exactly the one chosen user.
            Assert.That(Get("W_GetUserByRole?roleID=" + role)["userList"].Select(u => (string)u["userID"]), Is.EqualTo(new[] { user }));
            Assert.That((string)Post("W_ChooseUserToRole", "{\"roleID\":\"987654\",\"userList\":\"" + user + "\"}")["message"], Is.EqualTo("角色不存在"));
        }

        [Test]
        public void TheClientShowsAUserTheMenusOfItsRoles()
        {
            string role = AddRole("抄表员");
            string group = (string)Get("W_AddMenuGroup?parentMenuID=-1&label=" + Q("抄表") + "&icon=" + S + "&folder=" + program)["roleID"];
            // Two menus in one group, of which only the first is granted below, so the served
            // config can show that grants are applied.
            string read = AddMenu(group, "抄表", "r.swf"), audit = AddMenu(group, "审核", "a.swf");
            Done(Post("W_SetMenuToRole", "{\"roleID\":\"" + role + "\",\"menuNameList\":\"" + read + "\"}"));
            string user = AddUser(AddOU("部门" + sub), "t" + sub, "赵" + sub);
            Done(Post("W_ChooseUserToRole", "{\"roleID\":\"" + role + "\",\"userList\":\"" + user + "\"}"));
            // Writes the user's token and expiration directly into FLOW_USERS, so the
            // configuration centre request below runs as this user without a login.
            WorkflowData.Execute("UPDATE FLOW_USERS SET token = @p0, tokenexpiration = 99999999999999 WHERE 用户ID = @p1", "tk" + sub, user);

            // The configuration centre serves the sub-system's config.xml with the menus the user's roles are granted.
            string config = Site.Get("/rest/services/configcenter.svc/" + sub + "/ConfigData/config.xml?token=tk" + sub);
            // Only the granted menu's widget is served; the audit menu exists in the config but
            // the role lacks it.
            Assert.That(config, Does.Contain("r.swf").And.Not.Contain("a.swf"));
        }

        [Test]
        public void MenuGroupsAndMenusAreWrittenToTheConfigWithTheirGrants()
        {
            string role = AddRole("值班员");
            string group = (string)Get("W_AddMenuGroup?parentMenuID=-1&label=" + Q("分析") + "&icon=g.png" + S + "&folder=" + program)["roleID"];
            // A parent group ID that names no group is refused.
            Assert.That((string)Get("W_AddMenuGroup?parentMenuID=987&label=a&icon=" + S + "&folder=" + program)["message"], Is.EqualTo("上级菜单组不存在"));
            Done(Get("W_EditMenuGroup?menuID=" + group + "&label=" + Q("空间分析") + "&icon=h.png" + S + "&folder=" + program));
            Assert.That((string)Get("W_GetMenuGroupInfo?menuID=" + group + S)["info"]["label"], Is.EqualTo("空间分析"));

            string menu = AddMenu(group, "爆管分析", "widgets/Burst/BurstWidget.swf");
            JToken info = Get("W_GetMenuInfo?menuID=" + menu + S);
            // The new menu is granted to the only role in the sub-system.
            Assert.That(info["roleList"].Select(r => (string)r["roleID"]), Is.EqualTo(new[] { role }));
            Assert.That((string)info["info"]["parentID"], Is.EqualTo(group));
            // A menu with an empty url is refused.
            Assert.That((string)Get("W_AddMenu?parentMenuID=" + group + "&label=a&url=&icon=&config=&top=&bottom=&left=&right=&preload=" + S + "&folder=" + program)["message"], Is.EqualTo("菜单的组件地址不能为空"));

            // An empty relatedRoleList removes every role grant. The new label, preload value and
            // menu ID are written to the widget element in config.xml.
            Done(Get("W_EditMenu?menuID=" + menu + "&label=" + Q("爆管") + "&url=widgets/B.swf&icon=&config=c.xml&top=&bottom=&left=&right=&preload=open" + S + "&relatedRoleList=&folder=" + program));
            XElement widget = XDocument.Load(ConfigFile).Descendants("widget").Single();
            // The three attributes are joined before comparing, e.g. "爆管" + "open" + the menu ID.
            Assert.That((string)widget.Attribute("label") + (string)widget.Attribute("preload") + (string)widget.Attribute("ID"), Is.EqualTo("爆管open" + menu));
            Assert.That(Get("W_GetMenuInfo?menuID=" + menu + S)["roleList"], Is.Empty);

            // Deleting the group also removes its menu from config.xml, so deleting the menu
            // afterwards finds nothing.
            Done(Get("W_DeleteMenuGroup?menuID=" + group + S));
            Assert.That(XDocument.Load(ConfigFile).Descendants("widget"), Is.Empty);
            Assert.That((string)Get("W_DeleteMenu?menuID=" + menu + S)["message"], Is.EqualTo("菜单不存在"));
        }

        [Test]
        public void MenusAndUIResourcesAreDraggedAndShownInTheModuleTree()
        {
            string a = (string)Get("W_AddMenuGroup?parentMenuID=-1&label=A&icon=" + S + "&folder=" + program)["roleID"];
            string b = (string)Get("W_AddMenuGroup?parentMenuID=-1&label=B&icon=" + S + "&folder=" + program)["roleID"];
            string m1 = AddMenu(a, "m1", "w1.swf"), m2 = AddMenu(a, "m2", "w2.swf");
            // Parent -2 files these entries under the UI branch of the module tree rather than
            // under the menu groups.
            string ui1 = AddMenu("-2", "header", "h.swf"), ui2 = AddMenu("-2", "footer", "f.swf");

            // Moves m1 into group B. menuList gives the order of the children at the target, here
            // just m1.
            Done(Get("W_DragMenu?menuID=" + m1 + "&newParentID=" + b + "&menuList=" + m1 + S));
            // Puts B ahead of A at the top level.
            Done(Get("W_DragMenuGroup?menuID=" + b + "&newParentID=-1&menuList=" + b + "," + a + S));
            // Reverses the two UI entries, so footer now comes before header.
            Done(Get("W_DragUI?menuID=" + ui2 + "&newParentID=-2&menuList=" + ui2 + "," + ui1 + S));
            // Dragging a group onto itself is refused because no target group is found.
            Assert.That((string)Get("W_DragMenuGroup?menuID=" + a + "&newParentID=" + a + "&menuList=" + S)["message"], Is.EqualTo("目标菜单组不存在"));

            // select=menu-<id> names the node to open. The answer is a list of top-level branches,
            // each picked out by its id.
            JToken tree = Get("W_GetWebGISModuleTree?userMode=&select=menu-" + m2 + S);
            JToken menus = tree.Single(n => (string)n["id"] == "menuManage");
            // Each group is flattened to "text:children", so the expected value reads as B holding
            // m1 and listed first, and A keeping m2.
            Assert.That(menus["children"].Select(n => (string)n["text"] + ":" + string.Join(",", n["children"].Select(c => (string)c["text"]))), Is.EqualTo(new[] { "B:m1", "A:m2" }));
            // A is expanded because it holds the selected m2.
            Assert.That((bool)menus["children"][1]["expanded"], Is.True);
            Assert.That(tree.Single(n => (string)n["id"] == "uiManage")["children"].Select(n => (string)n["text"]), Is.EqualTo(new[] { "footer", "header" }));
            // An unknown sub-system value makes the whole tree request fail.
            Assert.That((bool)Get("W_GetWebGISModuleTree?userMode=&select=&subSystemValue=nosuch&subSystemName=")["success"], Is.False);
        }

        [Test]
        public void LayerRolesHoldLayersOfAMapServiceAndUsers()
        {
            // A sub-system value ending in _sample ties the layer role to the sample map service.
            // The bare sub has no map service, as the request with it shows.
            string visible = sub + "_sample";
            JToken added = Get("W_AddLayerRole?roleName=" + Q("阀门图层") + "&description=d&subSystemValue=" + visible);
            Done(added);
            string role = (string)added["roleID"];
            Assert.That((string)Get("W_AddLayerRole?roleName=" + Q("阀门图层") + "&description=&subSystemValue=" + visible)["message"], Is.EqualTo("角色名称已存在"));
            Done(Get("W_EditLayerRole?roleID=" + role + "&roleName=" + Q("阀门") + "&description=x"));

            // The trailing comma leaves an empty entry in the layer list, and the set is still
            // accepted.
            Done(Post("W_SetLayerToLayerRole", "{\"roleID\":\"" + role + "\",\"mapServerName\":\"sample\",\"layerNameList\":\"阀门,\"}"));
            // A layer the service does not have is refused, and the message names that layer.
            Assert.That((string)Post("W_SetLayerToLayerRole", "{\"roleID\":\"" + role + "\",\"mapServerName\":\"sample\",\"layerNameList\":\"水厂\"}")["message"], Is.EqualTo("图层不存在：水厂"));
            JToken service = Get("W_GetLayerByLayerRole?roleID=" + role + "&subSystemValue=" + visible + "&subSystemName=x")["root"][0];
            // The service node's id repeats the service name around "group", as in
            // "sample|group|sample".
            Assert.That((string)service["id"], Is.EqualTo("sample|group|sample"));
            // Every layer of the service is listed, and only the ones the role holds are checked.
            Assert.That(service["children"].Select(l => (string)l["text"] + "=" + (bool)l["isChecked"]), Is.EqualTo(new[] { "阀门=True", "给水管线=False" }));
            Assert.That((string)Get("W_GetLayerByLayerRole?roleID=" + role + "&subSystemValue=" + sub + "&subSystemName=x")["message"], Is.EqualTo("请选择地图服务"));

            string user = AddUser(AddOU("部门" + sub), "l" + sub, "李" + sub);
            Done(Post("W_ChooseUserToLayerRole", "{\"roleID\":\"" + role + "\",\"userList\":\"" + user + "\"}"));
            Assert.That(Get("W_GetUserByLayerRole?roleID=" + role)["userList"].Select(u => (string)u["userID"]), Is.EqualTo(new[] { user }));
            // The layer role appears in the layerRoleManage branch under its edited name.
            Assert.That(Get("W_GetWebGISModuleTree?userMode=&select=" + S).Single(n => (string)n["id"] == "layerRoleManage")["children"].Select(n => (string)n["text"]), Is.EqualTo(new[] { "阀门" }));

            Done(Get("W_DeleteLayerRole?roleID=" + role));
            // Deleting the layer role also removes its rows in LayerRole_Role_Layer.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM LayerRole_Role_Layer WHERE LayerRoleID = @p0", role), Is.EqualTo(0));
            Assert.That((string)Get("W_DeleteLayerRole?roleID=" + role)["message"], Is.EqualTo("角色不存在"));
        }

        [Test]
        public void BaseMapsAreSetOrderedAndDeleted()
        {
            // Shared query for the base-map calls. An empty oldLabel adds a layer, and a filled
            // oldLabel renames that layer.
            string set = "W_SetBaseMapConfig?type=tiled&visible=true&alpha=1&url=u&proxyurl=&icon=&token=&subSystemValue=" + sub;
            Done(Get(set + "&oldLabel=&label=" + Q("影像") + "&servicename=img"));
            Done(Get(set + "&oldLabel=&label=" + Q("矢量") + "&servicename=vec"));
            // Adding a label that already exists is refused, and the message names it.
            Assert.That((string)Get(set + "&oldLabel=&label=" + Q("影像") + "&servicename=x")["message"], Is.EqualTo("图层名称已存在：影像"));
            // Renames 影像 to 影像图 and points it at service img2 in the same call.
            Done(Get(set + "&oldLabel=" + Q("影像") + "&label=" + Q("影像图") + "&servicename=img2"));
            Done(Get("W_ChangeBaseMapLayerOrder?multiselect=" + Q("矢量,影像图") + "&token=&subSystemValue=" + sub));
            // Each entry is "label:servicename", in the order just set.
            Assert.That(Get("W_GetBaseMapLayer?token=&subSystemValue=" + sub)["root"].Select(l => (string)l["text"] + ":" + (string)l["value"]), Is.EqualTo(new[] { "矢量:vec", "影像图:img2" }));
            Done(Get("W_DeleteBaseMapLayer?label=" + Q("矢量") + "&token=&subSystemValue=" + sub));
            // After 矢量 is deleted, only the renamed layer's type and url remain.
            Assert.That(Get("W_GetBaseMapConfig?token=&subSystemValue=" + sub)["root"].Select(l => (string)l["type"] + ":" + (string)l["url"]), Is.EqualTo(new[] { "tiled:u" }));
            Assert.That((string)Get("W_DeleteBaseMapLayer?label=" + Q("矢量") + "&token=&subSystemValue=" + sub)["message"], Is.EqualTo("图层不存在：矢量"));
            // The sample service appears among the vector services but not among the tiled ones.
            Assert.That(Get("W_GetVectorList?token=")["root"].Select(s => (string)s["value"]), Does.Contain("sample"));
            Assert.That(Get("W_GetTileList?token=")["root"].Select(s => (string)s["value"]), Does.Not.Contain("sample"));
        }

        [Test]
        public void OperationalLayersTakeThePipeNetworkAndAnnotation()
        {
            string set = "W_SetOperationalMapConfig?oldLabel=&type=dynamic&visible=true&alpha=1&url=u&proxyurl=&icon=&token=&subSystemValue=" + sub;
            Done(Get(set + "&label=" + Q("管网") + "&servicename=sample"));
            Done(Get(set + "&label=" + Q("阀门") + "&servicename=valve"));
            // Before any pipe-network layer is chosen, the operational-vector message is empty.
            Assert.That((string)Get("W_GetOperationalVector?subSystemValue=" + sub)["message"], Is.EqualTo(""));
            Done(Get("W_SetPipeNetLayer?label=" + Q("管网") + "&subSystemValue=" + sub));
            // Once 管网 is the pipe-network layer, the answer names its service, sample.
            Assert.That((string)Get("W_GetOperationalVector?subSystemValue=" + sub)["message"], Is.EqualTo("sample"));
            Done(Get("W_ChangeAnnotation?label=" + Q("阀门") + "&annotation=true&subSystemValue=" + sub));
            // Annotation accepts only true or false.
            Assert.That((string)Get("W_ChangeAnnotation?label=" + Q("阀门") + "&annotation=yes&subSystemValue=" + sub)["message"], Is.EqualTo("注记状态应为true或false"));
            Done(Get("W_ChangeOperationalMapLayerOrder?multiselect=" + Q("阀门") + "&token=&subSystemValue=" + sub));
            // The pipe-network layer now reports type pipenet instead of the dynamic it was added
            // with, and it has no annotation. 阀门 comes first although the order list named only
            // it.
            Assert.That(Get("W_GetOperationalMapConfig?token=&subSystemValue=" + sub)["root"].Select(l => (string)l["label"] + ":" + (string)l["type"] + ":" + (string)l["annotation"]), Is.EqualTo(new[] { "阀门:dynamic:true", "管网:pipenet:" }));
            Done(Get("W_DeleteOperationalMapLayer?label=" + Q("阀门") + "&token=&subSystemValue=" + sub));
            Assert.That(Get("W_GetOperationalMapLayer?token=&subSystemValue=" + sub)["root"].Select(l => (string)l["text"]), Is.EqualTo(new[] { "管网" }));
            // The deleted layer can no longer be made the pipe-network layer.
            Assert.That((string)Get("W_SetPipeNetLayer?label=" + Q("阀门") + "&subSystemValue=" + sub)["message"], Is.EqualTo("图层不存在：阀门"));
        }

        [Test]
        public void TheMapExtentIsSetOrTakenFromAService()
        {
            Done(Get("W_SetMapExtent?mapExtent=" + Q("1 2 3 4") + S));
            // The extent is stored as the four space-separated numbers it was given.
            Assert.That((string)Get("W_GetMapExtent?" + S.Substring(1))["initialextent"], Is.EqualTo("1 2 3 4"));
            // Three numbers are refused, since xmin, ymin, xmax and ymax are all needed.
            Assert.That((string)Get("W_SetMapExtent?mapExtent=" + Q("1 2 3") + S)["message"], Is.EqualTo("地图范围应为xmin ymin xmax ymax四个数"));
            // The extent is taken from the named service, here the sample service's full extent.
            Assert.That((string)Get("W_GetMapExtentByServiceName?serviceName=sample" + S)["fullextent"], Is.EqualTo("0 0 500 500"));
            // A service that gives no extent, HydModel here, makes the call fail.
            Assert.That((bool)Get("W_GetMapExtentByServiceName?serviceName=HydModel" + S)["success"], Is.False);
        }

        [Test]
        public void ConfigFilesOfTheSubSystemAreReadAndSaved()
        {
            // The file comes back as the message text, still holding the title written in
            // NewSubSystem.
            Assert.That((string)Get("W_GetConfigContent?fileName=config.xml&subSystemValue=" + sub)["message"], Does.Contain("<title>旧标题</title>"));
            // The new content is sent as a raw text/plain body. Site.Post returns the reply text,
            // which is then parsed as JSON here.
            Done(JToken.Parse(Site.Post(Service + "W_SaveConfigContent?fileName=config.xml&subSystemValue=" + sub, "<configuration><title>新</title></configuration>", "text/plain")));
            Assert.That(File.ReadAllText(ConfigFile), Does.Contain("<title>新</title>"));
            // Unclosed XML is refused with a message that starts with the format error, and the
            // file is left as the last good save.
            Assert.That((string)JToken.Parse(Site.Post(Service + "W_SaveConfigContent?fileName=config.xml&subSystemValue=" + sub, "<configuration>", "text/plain"))["message"], Does.StartWith("配置内容格式不正确"));
            // A file name that climbs out of the sub-system folder is refused.
            Assert.That((bool)Get("W_GetConfigContent?fileName=" + Q("../../app.xml") + "&subSystemValue=" + sub)["success"], Is.False);
        }

        [Test]
        public void TheFramesAndLoginPagesSettingsAreSet()
        {
            Done(Get("W_SetTitle?title=" + Q("管网系统") + S));
            Done(Get("W_SetLogo?logo=assets/images/logo.png" + S));
            Done(Get("W_SetTitleImg?titleImg=t.png" + S));
            Done(Get("W_SetFlagIcon?flagIcon=f.png" + S));
            Done(Get("W_SetBackImg?backImg=b.png" + S));
            // Two numbers separated by a comma, the only form accepted, as the "half" request
            // below shows.
            Done(Get("W_SetPercentHeightAndWidth?percentHeightAndWidth=0.5,0.8" + S));
            // These three also need the program folder, and a folder that does not exist is
            // refused by name.
            Done(Get("W_SetClientAppName?clientAppName=" + Q("管网") + S + "&folder=" + program));
            Done(Get("W_SetWidgetSkin?widgetSkin=blue" + S + "&folder=" + program));
            Done(Get("W_EditWebGISTitle?newTitle=" + Q("欢迎") + S + "&folder=" + program));
            // Reads back all nine settings in one answer, matched key by key against what was set.
            JToken init = Get("W_GetInitConfig?" + S.Substring(1) + "&folder=" + program);
            Assert.That(new[] { "title", "logo", "titleImg", "flagIcon", "backImg", "percentHeightAndWidth", "clientAppName", "widgetSkin", "webGISTitle" }.Select(k => (string)init[k]),
                Is.EqualTo(new[] { "管网系统", "assets/images/logo.png", "t.png", "f.png", "b.png", "0.5,0.8", "管网", "blue", "欢迎" }));
            Assert.That((string)Get("W_SetPercentHeightAndWidth?percentHeightAndWidth=half" + S)["message"], Is.EqualTo("容忍系数应为以逗号分隔的两个数"));
            Assert.That((string)Get("W_SetWidgetSkin?widgetSkin=blue" + S + "&folder=nosuch")["message"], Is.EqualTo("子系统程序目录不存在：nosuch"));
        }

        [Test]
        public void TheProgramsIconsAndWidgetsAreListedAndServed()
        {
            string images = Path.Combine(Root, program, "assets", "images");
            Directory.CreateDirectory(Path.Combine(images, "menu"));
            Directory.CreateDirectory(Path.Combine(images, "login"));
            Directory.CreateDirectory(Path.Combine(Root, program, "widgets", "Query"));
            // Four distinct bytes let the served file be compared exactly, while b.gif's 2048 zero
            // bytes check the length of a larger file.
            File.WriteAllBytes(Path.Combine(images, "menu", "a.png"), new byte[] { 137, 80, 78, 71 });
            File.WriteAllBytes(Path.Combine(images, "menu", "b.gif"), new byte[2048]);
            File.WriteAllBytes(Path.Combine(images, "close.png"), new byte[4]);
            File.WriteAllBytes(Path.Combine(images, "menu", "c.swf"), new byte[4]);
            File.WriteAllBytes(Path.Combine(images, "login", "bg.jpg"), new byte[4]);
            File.WriteAllBytes(Path.Combine(Root, program, "widgets", "Query", "QueryWidget.swf"), new byte[4]);
            string f = "&folder=" + program;

            // assets/images/close.png and the login images are kept for the program's own use.
            Assert.That(Get("W_GetAllImageForMenu?" + S.Substring(1) + f)["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "assets/images/menu/a.png", "assets/images/menu/b.gif" }));
            // maxLength=1 cuts the list to one entry, a.png.
            Assert.That(Get("W_GetImageOrderByFile?maxLength=1" + S + f)["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "assets/images/menu/a.png" }));
            // The swf file in the menu images folder is listed separately from the images.
            Assert.That(Get("W_GetAllSwfForMenu?" + S.Substring(1) + f)["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "assets/images/menu/c.swf" }));
            Assert.That(Get("W_GetAllImageForLogin?" + S.Substring(1) + f)["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "assets/images/login/bg.jpg" }));
            // With maxLength=0 the one widget under the widgets folder is still listed, whether
            // ordered by file or by name.
            Assert.That(Get("W_GetWidgetOrderByFile?maxLength=0" + S + f)["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "widgets/Query/QueryWidget.swf" }));
            Assert.That(Get("W_GetWidgetOrderByName?maxLength=0" + S + f)["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "widgets/Query/QueryWidget.swf" }));
            // Each image endpoint serves the file's bytes unchanged.
            Assert.That(Site.GetBytes(Service + "W_GetImageForMenu?imagePath=assets/images/menu/a.png" + S + f), Is.EqualTo(new byte[] { 137, 80, 78, 71 }));
            Assert.That(Site.GetBytes(Service + "W_GetImageForMenu2?imagePath=assets/images/menu/b.gif" + S + f).Length, Is.EqualTo(2048));
            Assert.That(Site.GetBytes(Service + "W_GetImage?imagePath=assets/images/login/bg.jpg" + S + f).Length, Is.EqualTo(4));
            // A path that climbs out of the program folder answers 404 instead of the file.
            using (var response = Site.Send("GET", Service + "W_GetImage?imagePath=../../ConfCenter/app.xml" + S + f))
                Assert.That((int)response.StatusCode, Is.EqualTo(404));
        }
    }
}
