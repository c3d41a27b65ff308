/*
 * Drives the OMS service's mobile operations over HTTP and checks their JSON answers. Each test
 * works one area end to end: it adds, edits and deletes module trees, map solutions, transform
 * parameters, handheld settings, menus, roles, previews, highlight configuration, versions and
 * devices. Small helpers parse the answers and assert on the success flag and the message
 * fragment. Rows that no operation creates, such as users, are written straight into the workflow
 * database, and menus can be reset from a configuration file under the mobile service's Conf
 * folder. Each test uses its own names, and most remove what they create before they end.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service, its mobile WebGIS jobs (M_): the module tree, map solutions and their
    /// maps, the handheld's settings and transform parameters, menus, roles, screen previews, the
    /// maps' highlight configuration, versions and devices. Each test uses names of its own in the
    /// shared database.
    /// </summary>
    [TestFixture]
    public class OmsMobileTests
    {
        private const string Service = "/rest/services/OMS.svc/";
        private const string Handheld = "手持系统";
        /// <summary>
        /// Two folders above the test output directory; the mobile service's Conf path is built
        /// from it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string MobileConf = Path.Combine(Root, "CityInterface", "Services", "Peldavia_MapGISCitySvr_Mobile", "Conf");

        private static JToken Get(string operation)
        {
            return JToken.Parse(Site.Get(Service + operation));
        }

        /// <summary>
        /// The body is sent as text/plain, and the operations read it as JSON.
        /// </summary>
        private static JToken Post(string operation, string body)
        {
            return JToken.Parse(Site.Post(Service + operation, body, "text/plain"));
        }

        private static string Q(string value)
        {
            // Needed for the Chinese solution and system names and for file paths placed in query
            // strings.
            return Uri.EscapeDataString(value);
        }

        private static void Ok(JToken answer)
        {
            // The service's message becomes the failure text, so a refusal explains itself.
            Assert.That((bool)answer["success"], Is.True, (string)answer["message"]);
        }

        private static void Refused(JToken answer, string message)
        {
            // Checks only a fragment of the message, so wording around it may change without
            // breaking the test.
            Assert.That((bool)answer["success"], Is.False);
            Assert.That((string)answer["message"], Does.Contain(message));
        }

        /// <summary>A user of department 7690 with the handheld version given; its ID.</summary>
        private static int User(int id, string login, string name, string version)
        {
            // Removing the role links and the user row first lets a rerun reuse the same fixed ID
            // without a key clash.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", id);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", id);
            // The handheld version is stored in the 备注 column; the version tests read it back from
            // there.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, 状态, 备注) VALUES (@p0, @p1, @p2, N'正常', @p3)", id, name, login, version);
            // The department is created only when missing, so every helper call can share it.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, VISIBLE) SELECT 7690, N'移动测试部', 1, '1-7690', '' WHERE NOT EXISTS (SELECT 1 FROM FLOW_GROUPS WHERE 机构ID = 7690)");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 7690)", id);
            return id;
        }

        /// <summary>
        /// A solution of the fixture's own keeps CIV_MAP_MOBILE (which the last solution's
        /// deletion drops) for the other tests.
        /// </summary>
        [OneTimeSetUp]
        public void KeepTheSolutionsTable()
        {
            WorkflowData.Execute("INSERT INTO CIV_MAP_MOBILE (Name, MapConfig, ClientType) SELECT 'md保留', '{}', 'android' WHERE NOT EXISTS (SELECT 1 FROM CIV_MAP_MOBILE WHERE Name = 'md保留')");
        }

        [OneTimeTearDown]
        public void DropTheKeptSolution()
        {
            // Removes only the fixture's kept row; solutions the tests add are deleted by the
            // tests themselves.
            WorkflowData.Execute("DELETE FROM CIV_MAP_MOBILE WHERE Name = 'md保留'");
        }

        [Test]
        public void ModuleTreeHoldsTheRolesByGroupAndTheMenusAndTheThemeIsTheHomePageNode()
        {
            const string system = "md树系统";
            string roleID = (string)Get("M_AddRole?roleName=md树角色&group=md组&description=d&subSystemValue=" + Q(system))["message"];
            string menuID = (string)Get("M_AddMenu?parentID=0&menuAlias=md树菜单&menuName=mdTree&menuIcon=&subSystemValue=" + Q(system) + "&relatedRoleList=")["message"];
            // select names the new menu, and the test then expects the menus node to come back
            // expanded; subSystemName becomes the root's text.
            JToken root = Get("M_GetMobileModuleTree?userMode=admin&select=" + menuID + "&subSystemValue=" + Q(system) + "&subSystemName=" + Q("测试"))[0];
            Assert.That((string)root["text"], Is.EqualTo("测试"));
            // The roles node groups roles by their group, and here the single group is md组,
            // holding the new role.
            JToken group = root["children"].First(c => (string)c["id"] == "roles")["children"].Single();
            Assert.That((string)group["text"], Is.EqualTo("md组"));
            Assert.That((string)group["children"][0]["roleID"], Is.EqualTo(roleID));
            JToken menus = root["children"].First(c => (string)c["id"] == "menus");
            Assert.That((bool)menus["expanded"], Is.True);
            Assert.That((string)menus["children"][0]["code"], Is.EqualTo("mdTree"));

            // Without a HomePage row the theme falls back to normal; with one, its NODEVALUE is
            // the theme.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = 'HomePage'");
            Assert.That((string)Get("M_GetTheme")["message"], Is.EqualTo("normal"));
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (76901, 'HomePage', 'grid', 0)");
            Assert.That((string)Get("M_GetTheme")["message"], Is.EqualTo("grid"));
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = 'HomePage'");
        }

        [Test]
        public void MapSolutionsAreAddedRenamedGivenTheirUsersAndDeleted()
        {
            // Two users with different versions; their IDs are returned by the helper.
            int a = User(7601, "md.a", "移动甲", "2.1.0"), b = User(7602, "md.b", "移动乙", "2.0.9");
            Ok(Get("M_AddMapSolution?name=md方案&subSystemValue=" + Q(Handheld) + "&clientType=android"));
            Refused(Get("M_AddMapSolution?name=md方案&subSystemValue=" + Q(Handheld) + "&clientType=android"), "已经存在");
            // userList is one comma-separated string of user IDs, inside a JSON body.
            Ok(Post("M_ChooseUserToMapSolution", "{\"userList\":\"" + a + "," + b + "\",\"name\":\"md方案\",\"subSystemValue\":\"" + Handheld + "\"}"));
            Assert.That(Get("M_GetUserByMapSolution?name=md方案&subSystemValue=" + Q(Handheld))["root"].Select(u => (string)u["userName"]), Is.EquivalentTo(new[] { "移动甲", "移动乙" }));
            // The message shows that a solution is backed by a role named 地图_ plus the solution
            // name.
            Refused(Post("M_ChooseUserToMapSolution", "{\"userList\":\"" + a + "\",\"name\":\"md无此方案\",\"subSystemValue\":\"" + Handheld + "\"}"), "不存在角色：地图_md无此方案");

            Ok(Get("M_EditMapSolution?oldName=md方案&newName=md方案2&subSystemValue=" + Q(Handheld) + "&clientType=android"));
            // Renaming keeps the two users assigned before.
            Assert.That(Get("M_GetUserByMapSolution?name=md方案2&subSystemValue=" + Q(Handheld))["root"].Count(), Is.EqualTo(2));
            Ok(Get("M_DeleteMapSolution?name=md方案2&subSystemValue=" + Q(Handheld) + "&clientType=android"));
            Refused(Get("M_DeleteMapSolution?name=md方案2&subSystemValue=" + Q(Handheld) + "&clientType=android"), "不存在");
            // After deletion only the department link from User remains, so the solution's role
            // link was removed with it.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 用户ID = @p0", a), Is.EqualTo(1));
        }

        [Test]
        public void MapStartAndLayersOfASolutionAreKeptInItsConfiguration()
        {
            Ok(Get("M_AddMapSolution?name=md地图&subSystemValue=" + Q(Handheld) + "&clientType=ios"));
            // sample is taken to be a vector service that exists, since the next call with an
            // unknown name is refused.
            Ok(Get("M_EditMapInit?name=md地图&fullextent=1,2,3,4&vectorService=sample&isVectorQueryOnline=true"));
            Refused(Get("M_EditMapInit?name=md地图&fullextent=1,2,3,4&vectorService=md无此服务"), "不存在");
            JToken start = Get("M_GetMapInit?name=md地图")["results"].Single();
            Assert.That((string)start["fullextent"], Is.EqualTo("1,2,3,4"));
            Assert.That((string)start["vectorService"], Is.EqualTo("sample"));

            Ok(Get("M_AddMapConfig?solutionName=md地图&baseflag=true&name=影像&label=L1&url=http://a"));
            Ok(Get("M_AddMapConfig?solutionName=md地图&baseflag=true&name=矢量&label=L2&url=http://b"));
            Refused(Get("M_AddMapConfig?solutionName=md地图&baseflag=true&name=矢量"), "已经存在");
            // The two base maps' guids, in their current order; the next call swaps them.
            var order = Get("M_GetLayerOrder?name=md地图&basemap=true")["root"].Select(l => (string)l["guid"]).ToList();
            Ok(Get("M_ChangeLayerOrder?name=md地图&basemap=true&multiselect=" + order[1] + "," + order[0]));
            Ok(Get("M_EditMapConfig?solutionName=md地图&guid=" + order[0] + "&guidpm=" + order[0] + "&name=影像&label=L1&baseflag=false&baseflagpm=true&url=http://c"));
            JToken config = Get("M_GetMapConfig?name=md地图")["root"];
            Assert.That(config["basemaps"].Select(l => (string)l["name"]), Is.EqualTo(new[] { "矢量" }));
            Assert.That((string)config["layers"][0]["url"], Is.EqualTo("http://c"));
            // The layer is now looked up among layers (baseflag=false), not base maps.
            Ok(Get("M_DeleteMapConfig?solutionName=md地图&baseflag=false&name=影像"));
            Refused(Get("M_DeleteMapConfig?solutionName=md地图&baseflag=false&name=影像"), "不存在");
            Assert.That(Get("M_GetServiceName?type=vector")["root"].Select(s => (string)s["value"]), Does.Contain("sample"));
            Refused(Get("M_GetServiceName?type=md"), "不支持");
            Ok(Get("M_DeleteMapSolution?name=md地图&subSystemValue=" + Q(Handheld) + "&clientType=ios"));
        }

        [Test]
        public void TransformParametersAreTheHandheldsOrASolutionsOwn()
        {
            // Sets the handheld's parameters, with four-parameter values for transType 1.
            Ok(Post("M_SetSevenParams", "{\"ellipseType\":4,\"middleLine\":114,\"transType\":1,\"four_param\":{\"x_off\":\"10\",\"y_off\":\"20\",\"m\":\"0\",\"angle\":\"1\"}}"));
            Assert.That((string)Get("M_GetSevenParamsByTransType?transType=1")["root"]["y_off"], Is.EqualTo("20"));
            Assert.That((double)Get("M_GetSevenParams")["root"]["middleLine"], Is.EqualTo(114));
            Refused(Get("M_GetSevenParamsByTransType?transType=9"), "不支持的转换类型");
            Refused(Post("M_SetSevenParams", "not json"), "格式不正确");
            // The export is indented JSON text, hence the space after the colon.
            Assert.That(Site.Get(Service + "M_GetSevenParamsExport"), Does.Contain("\"x_off\": \"10\""));

            Ok(Get("M_AddMapSolution?name=md参数&subSystemValue=" + Q(Handheld) + "&clientType=android"));
            // A new solution with no parameters of its own returns the handheld's, so x_off is
            // still 10.
            Assert.That((string)Get("M_GetMobileSevenParamsConfig?solutionName=md参数")["root"]["four_param"]["x_off"], Is.EqualTo("10"));
            string own = "{\"middleLine\":117,\"transType\":3}";
            // The solution name goes in the query string and the parameters in the body.
            Ok(JToken.Parse(Site.Post(Service + "M_SetMobileSevenParamsConfig?solutionName=" + Q("md参数"), own)));
            Assert.That((double)Get("M_GetMobileSevenParamsConfig?solutionName=md参数")["root"]["middleLine"], Is.EqualTo(117));
            Refused(JToken.Parse(Site.Post(Service + "M_SetMobileSevenParamsConfig?solutionName=" + Q("md无此方案"), own)), "不存在");
            Ok(Get("M_DeleteMapSolution?name=md参数&subSystemValue=" + Q(Handheld) + "&clientType=android"));
        }

        [Test]
        public void HandheldSettingsAreAddedEditedDeletedAndReset()
        {
            // Settings other tests put in without the row ID that the OMS's own rows have.
            WorkflowData.Execute("UPDATE SYSDATADICTIONARY SET ID0 = NODEID WHERE ID0 IS NULL");
            // PointRadius is one of the settings present before the test; it is reset further
            // down.
            Assert.That(Get("M_GetKeyValue")["root"].Select(k => (string)k["Key"]), Does.Contain("PointRadius"));
            Ok(Get("M_AddKeyValue?label=L&desc=D&key=mdKey&value=1"));
            Refused(Get("M_AddKeyValue?label=L&desc=D&key=mdKey&value=2"), "已经存在");
            // Editing goes by row id, which only the listing gives.
            int id = (int)Get("M_GetKeyValue")["root"].First(k => (string)k["Key"] == "mdKey")["id"];
            Ok(Get("M_EditKeyValue?id=" + id + "&label=L&desc=D&key=mdKey&value=3"));
            Assert.That((string)Get("M_GetKeyValue")["root"].First(k => (string)k["Key"] == "mdKey")["Value"], Is.EqualTo("3"));
            Ok(Get("M_DeleteKeyValue?key=mdKey"));
            // A second delete touches no row and is refused.
            Refused(Get("M_DeleteKeyValue?key=mdKey"), "受影响行数为0");
            Ok(Get("M_EditKeyValue?id=" + (int)Get("M_GetKeyValue")["root"].First(k => (string)k["Key"] == "PointRadius")["id"] + "&label=L&desc=D&key=PointRadius&value=999"));
            Ok(Get("M_ResetKeyValue"));
            // The reset puts PointRadius back to 100, whatever was saved before.
            Assert.That((string)Get("M_GetKeyValue")["root"].First(k => (string)k["Key"] == "PointRadius")["Value"], Is.EqualTo("100"));
            // The reset also drops the settings that other fixtures share; they are put back, and a save has the service read them again.
            MobileSettings.Ensure();
            Ok(Get("M_AddKeyValue?label=L&desc=D&key=mdKey&value=1"));
            Ok(Get("M_DeleteKeyValue?key=mdKey"));
        }

        [Test]
        public void MenusAreAddedEditedMovedResetAndDeletedWithTheTitle()
        {
            const string system = "md菜单系统";
            string role = (string)Get("M_AddRole?roleName=md菜单角色&subSystemValue=" + Q(system))["message"];
            // A menu group; its returned ID becomes the parent of the next menu.
            string group = (string)Get("M_AddMenu_Group?parentID=0&menuAlias=md组&subSystemValue=" + Q(system))["message"];
            Refused(Get("M_AddMenu_Group?parentID=0&menuAlias=md组&subSystemValue=" + Q(system)), "已经存在");
            string menu = (string)Get("M_AddMenu?parentID=" + group + "&menuAlias=md巡检&menuName=mdPatrol&menuIcon=p.png&subSystemValue=" + Q(system) + "&relatedRoleList=" + role)["message"];
            // The same menu name under another parent is still refused, so names are unique within
            // the subsystem.
            Refused(Get("M_AddMenu?parentID=0&menuAlias=x&menuName=mdPatrol&subSystemValue=" + Q(system)), "已经存在");
            JToken info = Get("M_GetMenu?menuID=" + menu)["root"][0];
            Assert.That((string)info["relatedRoleNameList"], Is.EqualTo("md菜单角色"));
            // An empty relatedRoleList clears the role link set when the menu was added.
            Ok(Get("M_EditMenu?menuID=" + menu + "&menuAlias=md巡检2&menuName=mdPatrol&menuIcon=&relatedRoleList="));
            Assert.That((string)Get("M_GetMenu?menuID=" + menu)["root"][0]["menuAlias"], Is.EqualTo("md巡检2"));
            // Moves the menu to the top level; menuList gives the new order of the siblings.
            Ok(Get("M_DragMainMenu?menuID=" + menu + "&newParentID=0&menuList=" + menu + "," + group));
            Assert.That(WorkflowData.Scalar("SELECT PARENTID FROM SYSMENUTREE WHERE NODEID = @p0", menu), Is.EqualTo(0));
            // Deletes the group; afterwards looking it up is refused.
            Ok(Get("M_DeleteMenu?menuID=" + group + "&subSystemValue=" + Q(system)));
            Refused(Get("M_GetMenu?menuID=" + group), "不存在");

            Directory.CreateDirectory(Path.Combine(MobileConf, "Roles"));
            // The reset reads this file; its one main menu, ID 76950 with alias 任务, becomes a menu
            // tree row.
            File.WriteAllText(Path.Combine(MobileConf, "Roles", "menu_setting.json"),
                "{\"Title\":\"巡检\",\"MainMenus\":[{\"MenuID\":\"76950\",\"Alias\":\"任务\",\"Name\":\"Task\",\"Icon\":\"\",\"children\":[]}],\"MapToolBars\":[],\"MapMoreMenus\":[]}");
            Ok(Get("M_ResetMenu?subSystemValue=" + Q(system)));
            Assert.That(WorkflowData.Scalar("SELECT NODENAME FROM SYSMENUTREE WHERE NODEID = 76950"), Is.EqualTo("任务"));
            // The reset also drops menus added earlier, such as the one moved above.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSMENUTREE WHERE NODEID = @p0", menu), Is.EqualTo(0));
            Ok(Get("M_SetTitle?mobileTitle=md标题"));
            Assert.That((string)Get("M_GetTitle")["message"], Is.EqualTo("md标题"));
            Refused(Get("M_SetTitle?mobileTitle="), "不能为空");
        }

        [Test]
        public void RolesAreAddedEditedGivenUsersAndMenusAndDeleted()
        {
            const string system = "md角色系统";
            int a = User(7603, "md.c", "移动丙", "2.1.0");
            // Role names starting with 地图_ are refused, as that prefix marks a map solution's
            // role.
            Refused(Get("M_AddRole?roleName=地图_md&subSystemValue=" + Q(system)), "不能以");
            string role = (string)Get("M_AddRole?roleName=md巡检员&group=md班组&description=d&subSystemValue=" + Q(system))["message"];
            Refused(Get("M_AddRole?roleName=md巡检员&subSystemValue=" + Q(system)), "已经存在");
            Ok(Get("M_EditRole?roleID=" + role + "&roleName=md巡检员2&group=md班组&description=e"));
            // The plain list holds only the renamed role, since this subsystem has no other.
            Assert.That(Get("M_GetRoleListPlain?subSystemValue=" + Q(system))["list"].Select(r => (string)r["roleName"]), Is.EqualTo(new[] { "md巡检员2" }));
            // Renaming a group renames it for every role of the subsystem that is in it.
            Ok(Get("M_SetRoleGroupName?oldName=md班组&newName=md二组&subSystemValue=" + Q(system)));
            Assert.That(Get("M_GetRoleGroup?subSystemValue=" + Q(system))["root"].Select(g => (string)g["text"]), Is.EqualTo(new[] { "md二组" }));

            Ok(Post("M_ChooseUserToRole", "{\"userList\":\"" + a + "\",\"roleID\":\"" + role + "\"}"));
            Assert.That((string)Get("M_GetUserByRole?roleID=" + role)["root"].Single()["userName"], Is.EqualTo("移动丙"));
            string menu = (string)Get("M_AddMenu?parentID=0&menuAlias=md上报&menuName=mdReport&subSystemValue=" + Q(system) + "&relatedRoleList=")["message"];
            Ok(Post("M_SetMenuToRole", "{\"roleID\":\"" + role + "\",\"menuList\":\"" + menu + "\"}"));
            // The menu given to the role comes back checked.
            Assert.That((bool)Get("M_GetMenuByRole?roleID=" + role + "&roleName=md巡检员2&subSystemValue=" + Q(system))["root"].Single()["checked"], Is.True);
            // An unknown role ID is refused.
            Refused(Post("M_SetMenuToRole", "{\"roleID\":\"769999\",\"menuList\":\"" + menu + "\"}"), "不存在");

            Ok(Get("M_DeleteRole?roleID=" + role));
            Refused(Get("M_DeleteRole?roleID=" + role), "不存在");
            // Role links share the 机构ID column of FLOW_USER_ROLE, and deleting the role leaves no
            // user linked to it.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 机构ID = @p0", role), Is.EqualTo(0));
        }

        [Test]
        public void PreviewsAreImagesOfTheChosenMenus()
        {
            const string system = "md预览系统";
            // The group is named MainMenus, and the new menu is placed under it.
            string main = (string)Get("M_AddMenu_Group?parentID=0&menuAlias=MainMenus&subSystemValue=" + Q(system))["message"];
            string menu = (string)Get("M_AddMenu?parentID=" + main + "&menuAlias=md任务&menuName=mdPreviewTask&subSystemValue=" + Q(system) + "&relatedRoleList=")["message"];
            string query = "theme=dark&update=true&mobileTitle=T&newcheckmenu=" + menu + "&roleID=&roleName=&width=200&height=300&subSystemValue=" + Q(system);
            // The first cell of the grid (three columns) under the title bar holds the menu's mark.
            int cell = 200 / 3, x = cell / 2, y = 300 / 12 + 8 + 4 + cell / 4;
            using (var image = new System.Drawing.Bitmap(new MemoryStream(Site.GetBytes(Service + "M_GetPreview?mainPage=1&" + query))))
            {
                Assert.That(image.Size, Is.EqualTo(new System.Drawing.Size(200, 300)));
                // On the first page the only menu's mark is black at that point.
                Assert.That(image.GetPixel(x, y).ToArgb(), Is.EqualTo(System.Drawing.Color.Black.ToArgb()));
            }
            using (var image = new System.Drawing.Bitmap(new MemoryStream(Site.GetBytes(Service + "M_GetPreview?mainPage=2&" + query))))
                Assert.That(image.GetPixel(x, y).ToArgb(), Is.EqualTo(System.Drawing.Color.FromArgb(34, 34, 34).ToArgb()), "the second page is empty");
            // Only the leading bytes of the toolbar and more-bar previews are checked, not what
            // they show.
            Assert.That(Site.GetBytes(Service + "M_GetToolBarPreview?" + query).Take(4), Is.EqualTo(new byte[] { 0x89, 0x50, 0x4E, 0x47 }));
            Assert.That(Site.GetBytes(Service + "M_GetMoreBarPreview?morePage=1&" + query).Take(4), Is.EqualTo(new byte[] { 0x89, 0x50, 0x4E, 0x47 }));
        }

        [Test]
        public void HighlightFieldsOfAMapsLayersAreSetAndTheMapsAdded()
        {
            string file = Path.Combine(Path.GetTempPath(), "md高亮图.json");
            // Each entry is a layer name and its comma-separated fields.
            File.WriteAllText(file, "[{\"Key\":\"阀门\",\"Value\":\"编号,口径\"},{\"Key\":\"管线\",\"Value\":\"编号,材质\"}]");
            // The map takes the file's name without extension, md高亮图, as the next checks show.
            Ok(Get("M_HighLightAddMap?dataPath=" + Q(file)));
            Refused(Get("M_HighLightAddMap?dataPath=" + Q(file)), "已经配置");
            Assert.That(Get("M_GetMapList")["root"].Select(m => (string)m["value"]), Does.Contain("md高亮图"));
            Ok(Get("M_SetHighlightField?mapName=md高亮图&layerName=阀门&fieldName=口径"));
            // Exactly one field of the layer is highlighted after setting it.
            Assert.That(Get("M_GetFieldList?mapName=md高亮图&layerName=阀门")["root"].Where(f => (bool)f["isHighlight"]).Select(f => (string)f["fieldName"]), Is.EqualTo(new[] { "口径" }));
            Ok(Get("M_SetIsEquipment?mapName=md高亮图&layerName=阀门"));
            // Sets 材质 as the highlight field of the layers that have that field, here 管线.
            Ok(Get("M_HighLightBatchSet?mapName=md高亮图&keyword=材质"));
            JToken layers = Get("M_GetLayerList?mapName=md高亮图")["root"];
            Assert.That((bool)layers.First(l => (string)l["layerName"] == "阀门")["isEquipment"], Is.True);
            Assert.That((string)layers.First(l => (string)l["layerName"] == "管线")["highlightField"], Is.EqualTo("材质"));
            Refused(Get("M_SetHighlightField?mapName=md高亮图&layerName=md无此图层&fieldName=x"), "没有图层");
            Ok(Get("M_DeleteHighlightField?mapName=md高亮图&layerName=阀门"));
            Ok(Get("M_ResetHighlightField?mapName=md高亮图"));
            // After the reset, every layer's highlightField is empty.
            Assert.That(Get("M_GetLayerList?mapName=md高亮图")["root"].All(l => (string)l["highlightField"] == ""), Is.True);
            Ok(Get("M_DeleteMapHighlightConfig?mapName=md高亮图"));
            Refused(Get("M_DeleteMapHighlightConfig?mapName=md高亮图"), "没有高亮配置");

            // key filters the online maps, and only sample matches samp.
            Assert.That(Get("M_GetOnlineMapList?key=samp")["root"].Select(m => (string)m["value"]), Is.EqualTo(new[] { "sample" }));
            Ok(Get("M_HighLightAddOnlineMap?mapName=sample"));
            // Layers come from the online service's own data, not from a file.
            Assert.That(Get("M_GetLayerList?mapName=sample")["root"].Select(l => (string)l["layerName"]), Is.EquivalentTo(new[] { "阀门", "给水管线" }));
            Refused(Get("M_HighLightAddOnlineMap?mapName=md无此服务"), "不存在");
            Ok(Get("M_DeleteMapHighlightConfig?mapName=sample"));
        }

        [Test]
        public void HandheldVersionsAndTheirUsersAreFound()
        {
            // Versions that sort above the remarks other tests' users have.
            User(7604, "md.d", "移动丁", "龥9.1");
            User(7605, "md.e", "移动戊", "龥9.0");
            Assert.That((string)Get("M_GetMobileVersionTopOne")["message"], Is.EqualTo("龥9.1"));
            Assert.That(Get("M_GetVersionList")["root"].Select(v => (string)v["value"]).Take(2), Is.EqualTo(new[] { "龥9.1", "龥9.0" }));
            Assert.That(Get("M_GetUserInfoByVersion?version=" + Q("龥9.0"))["root"].Select(u => (string)u["userName"]), Is.EqualTo(new[] { "移动戊" }));
            // With an empty type the key is matched against the login (工号); with type=version it
            // is matched against the version.
            Assert.That(Get("M_GetUserByKey?key=md.d&type=")["root"].Single()["version"].ToString(), Is.EqualTo("龥9.1"));
            Assert.That(Get("M_GetUserByKey?key=" + Q("龥9.0") + "&type=version")["root"].Single()["userName"].ToString(), Is.EqualTo("移动戊"));
            Assert.That(Get("M_GetUserByKey?key=md无此人&type=")["root"].Count(), Is.EqualTo(0));
        }

        [Test]
        public void DevicesAreRegisteredConnectedToUsersAndDeletedOnlyWhenFree()
        {
            // An empty version, since this user is only linked to a device.
            int a = User(7606, "md.f", "移动己", "");
            Ok(Get("M_AddMobileInfo?phoneNumber=13876900001&brand=b&model=m&network=4G&serialNumber=s"));
            // Registering the same phone number twice is refused.
            Refused(Get("M_AddMobileInfo?phoneNumber=13876900001&brand=b"), "已经登记");
            string id = (string)Get("M_GetMobileInfos")["root"].First(d => (string)d["phoneNumber"] == "13876900001")["id"];
            Ok(Get("M_EditMobileInfo?id=" + id + "&phoneNumber=13876900002&brand=b2&model=m&network=5G&serialNumber=s"));
            // userIds is one comma-separated string, here with a trailing comma.
            Ok(Post("M_EditConnectUser", "{\"id\":\"" + id + "\",\"userIds\":\"" + a + ",\"}"));
            Assert.That((string)Get("M_GetUserByManage?id=" + id)["root"].Single()["userName"], Is.EqualTo("移动己"));
            // A device with a linked user cannot be deleted.
            Refused(Get("M_DeleteMobileInfo?id=" + id), "已绑定用户");
            // An empty userIds removes the device's links, after which deletion succeeds.
            Ok(Post("M_EditConnectUser", "{\"id\":\"" + id + "\",\"userIds\":\"\"}"));
            Ok(Get("M_DeleteMobileInfo?id=" + id));
            Assert.That(Get("M_GetMobileInfos")["root"].Any(d => (string)d["id"] == id), Is.False);
        }
    }
}
