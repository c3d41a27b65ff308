/*
 * Drives the role, station, menu and head-image operations of patrol sub-systems, plus the
 * console's role operations. Results are checked through the service's own queries and directly in
 * the workflow tables. Each test makes a fresh sub-system value with NewSubSystem, so its roles,
 * groups and menus never collide with other tests or earlier runs. AddRole and AddMenu are shared
 * builders that return the new row's id. Departments and users come from the helpers imported from
 * OmsUsersTests, which need the top department that the one-time setup ensures.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.OmsUsersTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service: the patrol sub-systems' roles, stations, menus and heads (P_), the
    /// console's roles (C_, CP_DragRole) and the menu lists of a client, on FLOW_GROUPS,
    /// FLOW_USER_ROLE, SYSMENUTREE, SYSPURVIEW and 工单功能集成配置表.
    /// </summary>
    [TestFixture]
    public class OmsRolesTests
    {
        /// <summary>Department 1 is the top one, which new departments go under; it comes first.</summary>
        [OneTimeSetUp]
        public void TopDepartment()
        {
            // This runs once before any test, because AddOU and the tests that depend on it need
            // the top department.
            EnsureTopOU();
        }

        private static string NewSubSystem()
        {
            // The result is passed as subSystemValue. AddMenu shows that the same value ends up in
            // the VISIBLE column of SYSMENUTREE.
            return "sub" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static string AddRole(string sub, string name, string group = "组一")
        {
            // group defaults to 组一, the group that the grouping test later renames.
            JToken added = Get("P_AddRole?roleName=" + Q(name) + "&group=" + Q(group) + "&description=d&subSystemValue=" + sub);
            // The service's message is attached to the assertion, so a failed add shows its
            // reason.
            Assert.That((bool)added["success"], Is.True, (string)added["message"]);
            return (string)added["roleID"];
        }

        private static string AddMenu(string sub, string parent, string name, string page, string roles = "")
        {
            // roles is a comma-separated list of role codes (the 编码 column of FLOW_GROUPS), or
            // empty for none.
            Assert.That((bool)Get("P_AddMenu?parentID=" + parent + "&menuName=" + Q(name) + "&pageUrl=" + Q(page) + "&imageUrl=i.png&config=&subSystemValue=" + sub + "&relatedRoleList=" + roles)["success"], Is.True);
            // The add doesn't return the new id, so the id is looked up by menu name within the
            // sub-system. Two menus with the same name in one sub-system would make this lookup
            // ambiguous.
            return Convert.ToString(WorkflowData.Scalar("SELECT NODEID FROM SYSMENUTREE WHERE NODENAME = @p0 AND VISIBLE = @p1", name, sub));
        }

        [Test]
        public void PatrolRolesAreAddedEditedGroupedAndDeleted()
        {
            string sub = NewSubSystem();
            string role = AddRole(sub, "巡检员");
            // A name already used in the same sub-system is refused.
            Assert.That((string)Get("P_AddRole?roleName=" + Q("巡检员") + "&group=&description=&subSystemValue=" + sub)["message"], Is.EqualTo("角色名称已存在或不可用"));
            // Names starting with 站点_ are refused too, because stations are stored as FLOW_GROUPS
            // rows with that prefix (see the station test).
            Assert.That((string)Get("P_AddRole?roleName=" + Q("站点_东") + "&group=&description=&subSystemValue=" + sub)["message"], Is.EqualTo("角色名称已存在或不可用"));
            string other = AddRole(sub, "班长");

            Assert.That((bool)Get("P_EditRole?roleID=" + role + "&roleName=" + Q("巡查员") + "&group=" + Q("组一") + "&description=x")["success"], Is.True);
            // Renaming onto another role's name is refused with the same message as the add.
            Assert.That((string)Get("P_EditRole?roleID=" + role + "&roleName=" + Q("班长") + "&group=&description=")["message"], Is.EqualTo("角色名称已存在或不可用"));
            JToken list = Get("P_GetRoleListPlain?subSystemValue=" + sub)["list"];
            // Both roles are listed, the first under its new name. EquivalentTo ignores their
            // order.
            Assert.That(list.Select(r => (string)r["roleName"]), Is.EquivalentTo(new[] { "巡查员", "班长" }));

            // Renaming the group moves every role that had it, so only 组二 is listed afterward.
            Assert.That((bool)Get("P_SetRoleGroupName?oldName=" + Q("组一") + "&newName=" + Q("组二") + "&subSystemValue=" + sub + "&subSystemName=")["success"], Is.True);
            Assert.That(Get("P_GetRoleGroup?subSystemValue=" + sub + "&subSystemName=")["root"].Select(g => (string)g), Is.EqualTo(new[] { "组二" }));
            // An empty new group name is refused.
            Assert.That((string)Get("P_SetRoleGroupName?oldName=" + Q("组二") + "&newName=&subSystemValue=" + sub + "&subSystemName=")["message"], Is.EqualTo("角色组名称不能为空"));

            // Dragged out of its group and ordered before the other.
            Assert.That((bool)Get("CP_DragRole?roleID=" + role + "&newParentID=roleManage&roleList=" + role + "," + other)["success"], Is.True);
            // Dropping the role onto roleManage clears its group, which is stored in 备注 as an
            // empty string rather than null.
            Assert.That(WorkflowData.Scalar("SELECT 备注 FROM FLOW_GROUPS WHERE 机构ID = @p0", role), Is.EqualTo(""));
            // roleList gives the new sibling order, counted from one, so other, second in the
            // list, gets INDEXORDER 2.
            Assert.That(WorkflowData.Scalar("SELECT INDEXORDER FROM FLOW_GROUPS WHERE 机构ID = @p0", other), Is.EqualTo(2));
            Assert.That((string)Get("CP_DragRole?roleID=999999&newParentID=roleManage&roleList=")["message"], Is.EqualTo("角色不存在"));

            // select names the role to highlight, and the roleManage node holding it must come
            // back expanded.
            JToken tree = Get("P_GetPatrolModuleTree?userMode=&select=" + role + "&subSystemValue=" + sub + "&subSystemName=");
            JToken roles = tree.Single(n => (string)n["id"] == "roleManage");
            Assert.That((bool)roles["expanded"], Is.True);
            // Role items are matched at any depth by menuType, so the check holds whether or not
            // they sit inside a group.
            Assert.That(roles.SelectTokens("$..children[?(@.menuType == 'roleItem')].text").Select(t => (string)t), Is.EquivalentTo(new[] { "巡查员", "班长" }));

            // roleID accepts a comma-separated list and deletes both roles in one call.
            Assert.That((bool)Get("P_DeleteRole?roleID=" + role + "," + other)["success"], Is.True);
            Assert.That(Get("P_GetRoleListPlain?subSystemValue=" + sub)["list"], Is.Empty);
        }

        [Test]
        public void ARolesUsersSensorsAndMenusAreSet()
        {
            string sub = NewSubSystem();
            string role = AddRole(sub, "调度员");
            string ou = AddOU("角色用户部" + sub);
            string a = AddUser(ou, "a" + sub, "甲"), b = AddUser(ou, "b" + sub, "乙");

            // userList is one JSON string of comma-separated ids with a trailing comma. The empty
            // last entry is tolerated and adds no user.
            Assert.That((bool)Post("P_ChooseUserToRole", "{\"roleID\":\"" + role + "\",\"userList\":\"" + a + "," + b + ",\"}")["success"], Is.True);
            Assert.That(Get("P_GetUserByRole?roleID=" + role)["userList"].Select(u => (string)u["userID"]), Is.EquivalentTo(new[] { a, b }));
            Assert.That((string)Post("P_ChooseUserToRole", "{\"roleID\":\"999999\",\"userList\":\"" + a + "\"}")["message"], Is.EqualTo("角色不存在"));

            // Unlike the user and menu assignments, sensors are posted as form fields, not JSON.
            Assert.That((bool)Post("P_ChooseSensorToRole", "roleID=" + role + "&sensorList=S1,S2")["success"], Is.True);
            Assert.That(Get("P_GetSensorByRole?roleID=" + role)["root"].Select(s => (string)s), Is.EquivalentTo(new[] { "S1", "S2" }));

            // m1 is a top-level menu (parent -1) and m2 is its child.
            string m1 = AddMenu(sub, "-1", "地图", "map.html"), m2 = AddMenu(sub, m1, "查询", "query.html");
            Assert.That((bool)Post("P_SetMenuToRole", "{\"roleID\":\"" + role + "\",\"menuNameList\":\"" + m2 + ",\"}")["success"], Is.True);
            // Only the child was granted, and the parent comes back unchecked, so a parent isn't
            // marked checked because of its children.
            JToken menus = Get("P_GetMenuByRoleWithLevel?roleID=" + role + "&subSystemValue=" + sub + "&subSystemName=")["root"];
            Assert.That((bool)menus.Single()["checked"], Is.False);
            Assert.That((string)menus.Single()["children"].Single()["id"], Is.EqualTo(m2));
            Assert.That((bool)menus.Single()["children"].Single()["checked"], Is.True);
            Assert.That((string)Get("P_GetMenuByRoleWithLevel?roleID=999999&subSystemValue=" + sub + "&subSystemName=")["message"], Is.EqualTo("角色不存在"));
        }

        [Test]
        public void StationsAreAddedRenamedGivenUsersAndDeleted()
        {
            string sub = NewSubSystem();
            // The new station's id comes back under roleID, since stations are rows in FLOW_GROUPS
            // like roles.
            string station = (string)Get("P_AddStation?stationName=" + Q("东区") + "&description=d&subSystemValue=" + sub)["roleID"];
            // The stored name carries the 站点_ prefix. The module tree below shows the name without
            // it.
            Assert.That(WorkflowData.Scalar("SELECT 名称 FROM FLOW_GROUPS WHERE 机构ID = @p0", station), Is.EqualTo("站点_东区"));
            Assert.That((string)Get("P_AddStation?stationName=" + Q("东区") + "&description=&subSystemValue=" + sub)["message"], Is.EqualTo("驻守地名称已存在"));
            string role = AddRole(sub, "普通角色");
            // An ordinary role's id is refused by the station edit even though its FLOW_GROUPS row
            // exists.
            Assert.That((string)Get("P_EditStation?stationID=" + role + "&stationName=x&description=")["message"], Is.EqualTo("驻守地不存在"));
            Assert.That((bool)Get("P_EditStation?stationID=" + station + "&stationName=" + Q("西区") + "&description=x")["success"], Is.True);
            // A rename keeps the prefix.
            Assert.That(WorkflowData.Scalar("SELECT 名称 FROM FLOW_GROUPS WHERE 机构ID = @p0", station), Is.EqualTo("站点_西区"));

            string user = AddUser(AddOU("驻守部" + sub), "s" + sub, "驻守");
            Assert.That((bool)Post("P_ChooseUserToStation", "{\"stationID\":\"" + station + "\",\"userList\":\"" + user + "\"}")["success"], Is.True);
            Assert.That((string)Get("P_GetUserByStation?stationID=" + station)["userList"].Single()["userID"], Is.EqualTo(user));
            JToken tree = Get("P_GetPatrolModuleTree?userMode=&select=&subSystemValue=" + sub + "&subSystemName=");
            Assert.That((string)tree.Single(n => (string)n["id"] == "stationManage")["children"].Single()["text"], Is.EqualTo("西区"));

            Assert.That((bool)Get("P_DeleteStation?stationID=" + station)["success"], Is.True);
            // Deleting a station also removes its user assignments from FLOW_USER_ROLE.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 机构ID = @p0", station), Is.EqualTo(0));
            Assert.That((string)Get("P_DeleteStation?stationID=" + station)["message"], Is.EqualTo("驻守地不存在"));
        }

        [Test]
        public void MenusAndTheirFunctionBoxItemsAreAddedEditedMovedAndDeleted()
        {
            string sub = NewSubSystem();
            string role = AddRole(sub, "菜单角色");
            // AddMenu takes role codes, not ids, so the role's code is read first.
            string code = Convert.ToString(WorkflowData.Scalar("SELECT 编码 FROM FLOW_GROUPS WHERE 机构ID = @p0", role));
            string top = AddMenu(sub, "-1", "工单", "case.html", code);
            // A page URL of the FunctionBoxView path followed by "|groupName=" makes this menu a
            // function box. Its items live in 工单功能集成配置表 under that group name, which is unique per
            // test here.
            string box = AddMenu(sub, top, "功能箱", "./Product/Maintenance/baseVersion3.0/CaseTool/views/FunctionBoxView|groupName=G" + sub);
            // An unknown parent is refused.
            Assert.That((string)Get("P_AddMenu?parentID=999999&menuName=x&pageUrl=&imageUrl=&config=&subSystemValue=" + sub + "&relatedRoleList=")["message"], Is.EqualTo("上级菜单不存在"));

            JToken info = Get("P_GetMenuInfo?menuID=" + top);
            Assert.That((string)info["info"]["pageUrl"], Is.EqualTo("case.html"));
            Assert.That((string)info["roleList"].Single()["roleID"], Is.EqualTo(role));
            // An empty relatedRoleList removes the role link, as the empty roleList after the edit
            // shows.
            Assert.That((bool)Get("P_EditMenu?menuID=" + top + "&menuName=" + Q("工单管理") + "&pageUrl=c2.html&oldPageUrl=case.html&imageUrl=j.png&relatedRoleList=")["success"], Is.True);
            info = Get("P_GetMenuInfo?menuID=" + top);
            Assert.That((string)info["info"]["menuName"], Is.EqualTo("工单管理"));
            Assert.That(info["roleList"], Is.Empty);

            // Third-level items may only go under a function-box menu, so the plain top menu is
            // refused.
            Assert.That((string)Get("P_AddThirdMenu?parentID=" + top + "&menuName=x&pageUrl=v")["message"], Is.EqualTo("上级菜单不是功能集成菜单"));
            Assert.That((bool)Get("P_AddThirdMenu?parentID=" + box + "&menuName=" + Q("派单") + "&pageUrl=v1")["success"], Is.True);
            Assert.That((bool)Get("P_AddThirdMenu?parentID=" + box + "&menuName=" + Q("回访") + "&pageUrl=v2")["success"], Is.True);
            // Items are found by label and group name, because the add returns no id.
            string item = Convert.ToString(WorkflowData.Scalar("SELECT ID FROM 工单功能集成配置表 WHERE 标签名称 = N'派单' AND 组名 = @p0", "G" + sub));
            Assert.That((bool)Get("P_EditThirdMenu?menuID=" + item + "&menuName=" + Q("派单") + "&pageUrl=v3")["success"], Is.True);
            Assert.That((string)Get("P_GetThirdMenuInfo?menuID=" + item)["info"]["pageUrl"], Is.EqualTo("v3"));
            // menuNameList gives the new display order 回访, 派单, so 派单 gets 显示顺序 2.
            Assert.That((bool)Get("P_DragThirdMenu?menuName=" + Q("回访") + "&groupName=G" + sub + "&menuNameList=" + Q("回访,派单"))["success"], Is.True);
            Assert.That(WorkflowData.Scalar("SELECT 显示顺序 FROM 工单功能集成配置表 WHERE 标签名称 = N'派单' AND 组名 = @p0", "G" + sub), Is.EqualTo(2));

            // The function box moves to the top level, before the work order menu.
            Assert.That((bool)Get("P_DragMenu?menuID=" + box + "&newParentID=-1&menuList=" + box + "," + top)["success"], Is.True);
            // newParentID -1 moves the box to the top level, and menuList puts it before top,
            // which becomes ORDERID 2.
            Assert.That(WorkflowData.Scalar("SELECT PARENTID FROM SYSMENUTREE WHERE NODEID = @p0", box), Is.EqualTo(-1));
            Assert.That(WorkflowData.Scalar("SELECT ORDERID FROM SYSMENUTREE WHERE NODEID = @p0", top), Is.EqualTo(2));

            string child = AddMenu(sub, top, "子菜单", "sub.html");
            // A menu that has children can't be deleted. Once its child is deleted, the delete is
            // possible.
            Assert.That((string)Get("P_DeleteMenu?menuID=" + top + "&groupName=&subSystemValue=" + sub)["message"], Is.EqualTo("该菜单下存在子菜单，无法删除"));
            Assert.That((bool)Get("P_DeleteMenu?menuID=" + child + "&groupName=&subSystemValue=" + sub)["success"], Is.True);
            // Deleting the box with its groupName also removes all its items from 工单功能集成配置表, so
            // the count drops to 0.
            Assert.That((bool)Get("P_DeleteMenu?menuID=" + box + "&groupName=G" + sub + "&subSystemValue=" + sub)["success"], Is.True);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM 工单功能集成配置表 WHERE 组名 = @p0", "G" + sub), Is.EqualTo(0));
        }

        [Test]
        public void APlainMenuIsEditedIntoAFunctionBox()
        {
            string sub = NewSubSystem();
            string menu = AddMenu(sub, "-1", "普通页", "plain.html");
            string box = "./Product/Maintenance/baseVersion3.0/CaseTool/views/FunctionBoxView|groupName=G" + sub;
            // A plain page can be turned into a function box by editing its page URL. oldPageUrl
            // carries the URL it had before.
            Assert.That((bool)Get("P_EditMenu?menuID=" + menu + "&menuName=" + Q("功能箱") + "&pageUrl=" + Q(box) + "&oldPageUrl=plain.html&imageUrl=&relatedRoleList=")["success"], Is.True);
        }

        [Test]
        public void AClientsMenusAreListedAsATreeAndWithTheirRoles()
        {
            string sub = NewSubSystem();
            string role = AddRole(sub, "看图员");
            string code = Convert.ToString(WorkflowData.Scalar("SELECT 编码 FROM FLOW_GROUPS WHERE 机构ID = @p0", role));
            string top = AddMenu(sub, "-1", "地图", "map.html", code);
            string child = AddMenu(sub, top, "量算", "measure.html");

            // Both listings are fetched raw with Site.Get and parsed as top-level arrays, not as
            // the success/message objects the other operations return.
            JToken tree = JToken.Parse(Site.Get(Service + "MobileGetMenuList?subSystemValue=" + sub));
            // Only the top menu sits at the root. Its child is nested under it, with its page
            // given as file.
            Assert.That((string)tree.Single()["menuID"], Is.EqualTo(top));
            Assert.That((string)tree.Single()["children"].Single()["file"], Is.EqualTo("measure.html"));
            JToken menus = JToken.Parse(Site.Get(Service + "mapmenuinfo?client=" + sub));
            // mapmenuinfo flattens the tree, parent before child, and gives each entry its role
            // names and parentId.
            Assert.That(menus.Select(m => (string)m["name"]), Is.EqualTo(new[] { "地图", "量算" }));
            Assert.That((string)menus[0]["roles"].Single(), Is.EqualTo("看图员"));
            Assert.That((string)menus[1]["parentId"], Is.EqualTo(top));
            // An unknown client gets an empty array, not an error message.
            Assert.That(JToken.Parse(Site.Get(Service + "mapmenuinfo?client=none" + sub)), Is.Empty);
        }

        [Test]
        public void UsersAreGivenAHeadImage()
        {
            // NewSubSystem is used here only to make the department name unique.
            string ou = AddOU("头像部" + NewSubSystem());
            string a = AddUser(ou, "ha" + ou, "甲"), b = AddUser(ou, "hb" + ou, "乙");
            Assert.That((bool)Post("P_ChooseUserToHead", "{\"head\":\"h" + ou + ".png\",\"userList\":\"" + a + "," + b + "\"}")["success"], Is.True);
            Assert.That(Get("P_GetUserByHead?head=h" + ou + ".png")["userList"].Count(), Is.EqualTo(2));
            // Assigning the same head to b alone leaves only b with it, so each call replaces the
            // head's whole user list.
            Assert.That((bool)Post("P_ChooseUserToHead", "{\"head\":\"h" + ou + ".png\",\"userList\":\"" + b + "\"}")["success"], Is.True);
            Assert.That((string)Get("P_GetUserByHead?head=h" + ou + ".png")["userList"].Single()["userID"], Is.EqualTo(b));
            // An empty head is refused.
            Assert.That((string)Post("P_ChooseUserToHead", "{\"head\":\"\",\"userList\":\"" + b + "\"}")["message"], Is.EqualTo("请选择头像"));
        }

        [Test]
        public void MenuIconsAreListedAndServed()
        {
            // The folder parameter below is resolved under this directory, two levels above the
            // test output.
            string root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
            string folder = "omsicons" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string images = Path.Combine(root, folder, "assets", "images");
            Directory.CreateDirectory(Path.Combine(images, "menu"));
            Directory.CreateDirectory(Path.Combine(images, "arrow"));
            // The byte contents matter only as values compared after download.
            File.WriteAllBytes(Path.Combine(images, "menu", "pipe.png"), new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(images, "arrow", "up.png"), new byte[] { 137, 80, 78, 71 });
            // big.jpg (4096 bytes) and arrow/up.png are written so the listing can show that
            // they're left out. With maxLength=2, only menu/pipe.png is listed.
            File.WriteAllBytes(Path.Combine(images, "menu", "big.jpg"), new byte[4096]);
            try
            {
                // Icons are named by their path relative to the folder.
                JToken icons = Get("P_GetImageOrderByFile?maxLength=2&subSystemValue=&subSystemName=&folder=" + folder);
                Assert.That(icons["root"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "assets/images/menu/pipe.png" }));
                Assert.That((string)Get("P_GetImageOrderByFile?maxLength=2&subSystemValue=&subSystemName=&folder=none" + folder)["message"], Is.EqualTo("图标目录不存在"));

                // The served image must match the written bytes exactly.
                Assert.That(Site.GetBytes(Service + "P_GetImageForMenu2?imagePath=" + Q(folder + "/assets/images/menu/pipe.png") + "&subSystemValue=&subSystemName="),
                    Is.EqualTo(new byte[] { 137, 80, 78, 71, 1, 2, 3 }));
                // A path that climbs out of the site folder gets a 404, not content.
                using (var response = Site.Send("GET", Service + "P_GetImageForMenu2?imagePath=" + Q("../etc/passwd") + "&subSystemValue=&subSystemName="))
                    Assert.That((int)response.StatusCode, Is.EqualTo(404));
            }
            finally
            {
                Directory.Delete(Path.Combine(root, folder), true);
            }
        }

        [Test]
        public void TheConsolesRolesAreAddedEditedGivenUsersAndDeleted()
        {
            string sub = NewSubSystem();
            // region is numeric and may have a fraction.
            JToken added = Get("C_AddRole?roleName=" + Q("审核员") + "&region=12.5&description=d&subSystemValue=" + sub);
            string role = (string)added["roleID"];
            Assert.That((string)Get("C_AddRole?roleName=" + Q("审核员") + "&region=1&description=&subSystemValue=" + sub)["message"], Is.EqualTo("角色名称已存在或不可用"));
            Assert.That((bool)Get("C_EditRole?roleID=" + role + "&roleName=" + Q("复核员") + "&region=30&description=x")["success"], Is.True);
            Assert.That((string)Get("C_EditRole?roleID=999999&roleName=x&region=1&description=")["message"], Is.EqualTo("角色不存在"));

            JToken item = Get("C_GetCSModuleTree?userMode=&select=&subSystemValue=" + sub + "&subSystemName=").Single()["children"].Single();
            Assert.That((string)item["text"], Is.EqualTo("复核员"));
            // region comes back as a string and is parsed, so any text form of 30 passes.
            Assert.That(double.Parse((string)item["region"]), Is.EqualTo(30));

            string user = AddUser(AddOU("审核部" + sub), "c" + sub, "审核");
            Assert.That((bool)Post("C_ChooseUserToRole", "{\"roleID\":\"" + role + "\",\"userList\":\"" + user + "\"}")["success"], Is.True);
            Assert.That((string)Get("C_GetUserByRole?roleID=" + role)["userList"].Single()["userID"], Is.EqualTo(user));

            Assert.That((bool)Get("C_DeleteRole?roleID=" + role)["success"], Is.True);
            // Deleting a console role also removes its rows from CIV_OUTPUT_AUTHORITY.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_OUTPUT_AUTHORITY WHERE ROLEID = @p0", role), Is.EqualTo(0));
            Assert.That((string)Get("C_DeleteRole?roleID=" + role)["message"], Is.EqualTo("角色不存在"));
        }
    }
}
