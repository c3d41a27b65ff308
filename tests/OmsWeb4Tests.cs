/*
 * Drives the Web4 menu, UI-resource, role and station operations against a fresh random client
 * code, so rows left by earlier runs never collide with a test's own. Child websites, menus and UI
 * resources return their new id under roleID, which Added asserts and passes on. RoleCode adds a
 * role and looks up its code, which is the form the grant lists take. Results are read back
 * through the Web4 list operations, and deletions are confirmed directly in SYSMENUTREE.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.OmsUsersTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service: the Web4 client (W4_, W5_, Web4): a client's child websites, menus and UI
    /// resources on SYSMENUTREE and SYSPURVIEW, its roles and stations on FLOW_GROUPS.
    /// </summary>
    [TestFixture]
    public class OmsWeb4Tests
    {
        /// <summary>
        /// "c" followed by eight hex digits of a new GUID, for example c1a2b3c4d, set before each
        /// test.
        /// </summary>
        private string client;

        [SetUp]
        public void NewClient()
        {
            // Needed for the user test, which adds an OU and a user under it.
            EnsureTopOU();
            client = "c" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static void Done(JToken answer)
        {
            Assert.That((bool)answer["success"], Is.True, (string)answer["message"]);
        }

        private static string Added(JToken answer)
        {
            Done(answer);
            // The new row's id comes back under roleID whatever kind of row was added.
            return (string)answer["roleID"];
        }

        /// <summary>A role of the client; its code, which grants take.</summary>
        private string RoleCode(string name)
        {
            Added(Get("W_AddRole?roleName=" + Q(name) + "&description=d&subSystemValue=" + client));
            return (string)OmsUsersTests.Get("Web4GetRoleList?client=" + client).Single(r => (string)r["text"] == name)["code"];
        }

        [Test]
        public void ChildWebsitesAreAddedEditedAndOrdered()
        {
            string a = Added(Get("W4_AddChildWebsite?webSiteName=" + Q("管网") + "&icon=a.png&subSystemCatalog=" + Q("./pipe") + "&client=" + client));
            string b = Added(Get("W4_AddChildWebsite?webSiteName=" + Q("营收") + "&icon=b.png&subSystemCatalog=" + Q("./rev") + "&client=" + client));
            // An empty name is refused with the empty-name message.
            Assert.That((string)Get("W4_AddChildWebsite?webSiteName=&icon=&subSystemCatalog=&client=" + client)["message"], Is.EqualTo("菜单名称不能为空"));
            string code = RoleCode("调度");
            // relatedRoleList takes role codes. The info below reads the granted role back by
            // name.
            Done(Get("W4_UpdateChildWebsite?childrenWebsiteID=" + a + "&webSiteName=" + Q("管网系统") + "&icon=c.png&subSystemCatalog=" + Q("./pipe2") + "&client=" + client + "&oldPageUrl=" + Q("./pipe") + "&relatedRoleList=" + code));
            JToken info = Get("W4_GetChildrenWebsiteInfo?childrenWebsiteID=" + a)["root"];
            Assert.That((string)info["text"] + (string)info["pageUrl"] + (string)info["imageUrl"] + (string)info["roleList"][0]["roleName"], Is.EqualTo("管网系统./pipe2c.png调度"));
            // The config string carries the station's position, which W4_GetChildStationLocation
            // reports as x 10 and y 20 together with the client.
            Done(Get("W4_EditMenu?menuID=" + b + "&visible=&menuName=" + Q("营收") + "&pageUrl=" + Q("./rev") + "&oldPageUrl=&imageUrl=b.png&config=" + Q("x=10;y=20") + "&relatedRoleList="));
            JToken place = Get("W4_GetChildStationLocation")["root"].Single(s => (string)s["id"] == b);
            Assert.That((string)place["x"] + "," + (string)place["y"] + "," + (string)place["client"], Is.EqualTo("10,20," + client));
            // menuList gives the full new order, b then a.
            Done(Get("W4_DragChildWebsite?menuList=" + b + "," + a));
            Assert.That(OmsUsersTests.Get("Web4GetMenuList?client=" + client).Select(m => (string)m["text"]), Is.EqualTo(new[] { "营收", "管网系统" }));
            // One unknown id in the list makes the whole drag fail.
            Assert.That((string)Get("W4_DragChildWebsite?menuList=" + b + ",987654")["message"], Is.EqualTo("菜单不存在"));
            Assert.That((string)Get("W4_GetChildrenWebsiteInfo?childrenWebsiteID=987654")["message"], Is.EqualTo("子站点不存在"));
        }

        [Test]
        public void MenusOfAChildWebsiteAreAddedEditedGrantedAndDeleted()
        {
            string site = Added(Get("W4_AddChildWebsite?webSiteName=" + Q("管网") + "&icon=&subSystemCatalog=p&client=" + client));
            string code = RoleCode("巡检");
            string menu = Added(Get("W4_AddMenu?parentID=" + site + "&menuName=" + Q("查询") + "&pageUrl=q.html&imageUrl=q.png&config=&subSystemValue=" + client + "&relatedRoleList=" + code));
            // The JSON form adds a sub-menu under the menu just created, without roles.
            string sub = Added(Post("W5_AddMenu", "{\"parentID\":\"" + menu + "\",\"menuName\":\"统计\",\"pageUrl\":\"s.html\",\"subSystemValue\":\"" + client + "\"}"));
            // A parent id that matches no menu is refused.
            Assert.That((string)Get("W4_AddMenu?parentID=987654&menuName=a&pageUrl=&imageUrl=&config=&subSystemValue=" + client + "&relatedRoleList=")["message"], Is.EqualTo("上级菜单不存在"));

            Done(Get("W4_EditMenu?menuID=" + menu + "&visible=" + client + "&menuName=" + Q("管线查询") + "&pageUrl=q2.html&oldPageUrl=q.html&imageUrl=&config=k=v&relatedRoleList=" + code));
            // An empty relatedRoleList is accepted here.
            Done(Post("W5_EditMenu", "{\"menuID\":\"" + sub + "\",\"menuName\":\"统计2\",\"pageUrl\":\"s2.html\",\"relatedRoleList\":\"\"}"));
            JToken tree = OmsUsersTests.Get("Web4GetMenuList?client=" + client);
            JToken queried = tree[0]["children"][0];
            Assert.That((string)queried["text"] + (string)queried["pageUrl"] + (string)queried["config"], Is.EqualTo("管线查询q2.htmlk=v"));
            Assert.That((string)queried["children"][0]["text"], Is.EqualTo("统计2"));
            Assert.That((string)Post("W5_EditMenu", "{\"menuID\":\"987654\",\"menuName\":\"x\"}")["message"], Is.EqualTo("菜单不存在"));

            // This client's only role is 巡检, so the first role is the one granted to the menu.
            string role = (string)OmsUsersTests.Get("Web4GetRoleList?client=" + client)[0]["id"];
            JToken granted = Get("W4_GetMenuByRoleWithLevel?roleID=" + role + "&subSystemValue=" + client + "&subSystemName=")["root"][0];
            // Only the menu itself holds the grant. The site above it and the sub-menu below stay
            // unchecked, so a grant is not shown on parents or children.
            Assert.That((bool)granted["checked"] + "," + (bool)granted["children"][0]["checked"] + "," + (bool)granted["children"][0]["children"][0]["checked"], Is.EqualTo("False,True,False"));

            // Deleting the menu also removes its sub-menu row, and a second delete finds nothing.
            Done(Get("W4_DeleteMenu?menuID=" + menu + "&subSystemValue=" + client));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM SYSMENUTREE WHERE NODEID = @p0", sub), Is.EqualTo(0));
            Assert.That((string)Get("W4_DeleteMenu?menuID=" + menu + "&subSystemValue=" + client)["message"], Is.EqualTo("菜单不存在"));
        }

        [Test]
        public void UIResourcesAreAddedEditedListedAndDeleted()
        {
            string code = RoleCode("领导");
            // Client 1 is pc, 2 is tablet and 3 is both. Any other value is refused.
            string pc = Added(Get("W4_AddPageUI?label=" + Q("标题栏") + "&url=head.html&left=0&top=0&right=0&bottom=&client=1&config=&relatedRoleList=" + code));
            string both = Added(Post("W5_AddPageUI", "{\"label\":\"图例\",\"url\":\"legend.html\",\"left\":\"10\",\"client\":\"3\",\"imageUrl\":\"l.png\"}"));
            Added(Get("W4_AddPageUI?label=pad&url=p.html&left=&top=&right=&bottom=&client=2&config=&relatedRoleList="));
            Assert.That((string)Get("W4_AddPageUI?label=x&url=x&left=&top=&right=&bottom=&client=4&config=&relatedRoleList=")["message"], Is.EqualTo("客户端类型应为1(pc)、2(平板)或3(pc和平板)"));
            // Positions must be integers when given. Empty ones are accepted.
            Assert.That((string)Get("W4_AddPageUI?label=x&url=x&left=a&top=&right=&bottom=&client=1&config=&relatedRoleList=")["message"], Is.EqualTo("位置应为整数"));

            JToken info = Get("W4_GetPageUIInfo?menuID=" + pc)["root"];
            Assert.That((string)info["pageUrl"] + "|" + (string)info["left"] + "|" + (string)info["roleList"][0]["roleName"], Is.EqualTo("head.html|0|领导"));
            Done(Get("W4_EditPageUI?menuID=" + pc + "&label=" + Q("页头") + "&url=head2.html&left=5&top=&right=&bottom=&client=1&config=&relatedRoleList="));
            Done(Post("W5_EditPageUI", "{\"menuID\":\"" + both + "\",\"label\":\"图例2\",\"url\":\"legend.html\",\"imageUrl\":\"m.png\"}"));
            // A resource for client 3 is listed under client 1 as well. EquivalentTo leaves the
            // order open.
            Assert.That(OmsUsersTests.Get("Web4GetUIList?client=1").Where(u => (string)u["id"] == pc || (string)u["id"] == both).Select(u => (string)u["text"] + (string)u["left"] + (string)u["imageUrl"]),
                Is.EquivalentTo(new[] { "页头5", "图例2m.png" }));
            Done(Get("W4_DeletePageUI?menuID=" + pc));
            Assert.That((string)Get("W4_GetPageUIInfo?menuID=" + pc)["message"], Is.EqualTo("UI资源不存在"));
        }

        [Test]
        public void AClientsRolesStationsAndUsersRelations()
        {
            RoleCode("抄表员");
            // The client code makes the station name unique, so only the second add meets the
            // duplicate check.
            string station = "东" + client;
            Added(Get("W4_AddStation?stationName=" + Q(station) + "&description=d"));
            Assert.That((string)Get("W4_AddStation?stationName=" + Q(station) + "&description=d")["message"], Is.EqualTo("驻守地名称已存在"));
            Assert.That(OmsUsersTests.Get("Web4GetStationList?client=" + client).Select(s => (string)s["text"]), Does.Contain(station));
            Assert.That(OmsUsersTests.Get("Web4GetRoleList?client=" + client).Select(s => (string)s["text"]), Does.Contain("抄表员"));

            // A new OU and user, so their relation list is built from scratch.
            string user = AddUser(AddOU("部门" + client), "u" + client, "王" + client);
            JToken relations = Get("W4_GetUserRelationList?userID=" + user);
            // Stations are grouped, so they are flattened before searching for the new one.
            Assert.That(relations["stationList"].SelectMany(g => g["stationList"]).Select(s => (string)s["stationName"]), Does.Contain(station));
            Assert.That((string)Get("W4_GetUserRelationList?userID=987654")["message"], Is.EqualTo("用户不存在"));
            Assert.That(Get("W4_GetMuchUserRelationList")["roleList"].Select(g => (string)g["visibleValue"]), Does.Contain(client));
        }
    }
}
