/*
 * Tests sign-in and user management through the security service against the workflow tables on
 * SQL Server. SetUp runs before every test and rewrites one user who belongs to a department and a
 * role, plus a menu page granted to that role. A password changed by one test is therefore
 * restored for the next. The tests call the sign-in, password change, user search, current-user
 * and on-line operations over HTTP and check the XML replies by element local name.
 */
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 326's security service (Services/Peldavia_MapGISCitySvr_Security/REST/SecurityREST.svc) on its plug-in, 267's
    /// Security: sign-in with the department, role, menus, rights and map it gives, password change, users found by
    /// login name, the current user and the users on line.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaSecurityTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Security/REST/SecurityREST.svc/";
        /// <summary>
        /// The user and the department share the number 32601; the role is a second FLOW_GROUPS
        /// row, 32602, told apart by its 类型 and its 2- code.
        /// </summary>
        private const int User = 32601, Department = 32601, Role = 32602;

        private static string Value(XElement e, string name)
        {
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        /// <summary>
        /// Every sign-in asks for SubSystem H326, and the menu nodes SetUp writes carry the same
        /// prefix in their names.
        /// </summary>
        private static XElement Login(string loginName, string password)
        {
            return XElement.Parse(Site.Get(Svc + "UserLogin?UserName=" + loginName + "&Password=" + password + "&SubSystem=H326&DataType=0"));
        }

        [SetUp]
        public void AUserOfADepartmentWithARole()
        {
            // Link rows are cleared before the user and the groups. Both group ids are cleared
            // because the role is itself a group row.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", User);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", User);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1)", Department, Role);
            // The stored password is SHA_EncryptHash of the plain text while sign-in sends the
            // plain text, so the service must hash it the same way for the two to match.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, PHONE) VALUES (@p0, N'安全326甲', 'sec326.a', @p1, '13800032601')",
                User, Peldavia.MapGISCitySvr.Lawer.Base.EncryptHelper.SHA_EncryptHash("pw-326"));
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, 主管人) VALUES (@p0, N'管网所326', 1, '1-32601', 1, 0)", Department);
            // VISIBLE all on the role is what the user search later reports as SysType.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, 主管人, VISIBLE) VALUES (@p0, N'巡检员326', 2, '2-32602', 1, 0, 'all')", Role);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", User, Department);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", User, Role);
            // A sign-in needs a menu: the role is granted the page 巡检 under 管网.
            WorkflowData.Execute("DELETE FROM SYSMENUTREE WHERE NODENAME LIKE N'H326%'");
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, ORDERID) VALUES (N'H326管网', -1, 1)");
            // NODEID is not given in the insert, so it is read back by name to become the page's
            // PARENTID.
            object top = WorkflowData.Scalar("SELECT NODEID FROM SYSMENUTREE WHERE NODENAME = N'H326管网'");
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, PAGEURL, ORDERID) VALUES (N'H326巡检', @p0, 'patrol326.html', 1)", top);
            WorkflowData.Execute("DELETE FROM SYSPURVIEW WHERE ROLECODE = '2-32602'");
            // The grant is keyed by the role's code 2-32602 and the page's NODEID, not by the
            // role's number.
            WorkflowData.Execute("INSERT INTO SYSPURVIEW (RESID, ROLECODE) SELECT NODEID, '2-32602' FROM SYSMENUTREE WHERE NODENAME = N'H326巡检'");
        }

        [Test]
        public void UserSignsInWithHisDepartmentRoleMenusRightsAndMap()
        {
            // Function rights and the output area are keyed by the role number. They are cleared
            // first so that earlier runs add no extra entries.
            WorkflowData.Execute("DELETE FROM FUNCTIONRELATION WHERE ROLEID = @p0", Role);
            WorkflowData.Execute("INSERT INTO FUNCTIONRELATION (ROLEID, FUNCTIONNAME) VALUES (@p0, N'管网编辑326')", Role);
            WorkflowData.Execute("DELETE FROM CIV_OUTPUT_AUTHORITY WHERE ROLEID = @p0", Role);
            WorkflowData.Execute("INSERT INTO CIV_OUTPUT_AUTHORITY (ROLEID, AREA) VALUES (@p0, 2.5)", Role);

            XElement ok = Login("sec326.a", "pw-326");
            Assert.That(Value(ok, "success"), Is.EqualTo("true"), Value(ok, "msg"));
            Assert.That(Value(ok, "DepartName"), Is.EqualTo("管网所326"));
            Assert.That(Value(ok, "Role"), Is.EqualTo("巡检员326"));
            // The page must appear as a url under the top menu node named H326管网, not just
            // anywhere in the reply.
            XElement menu = ok.Descendants().First(e => e.Name.LocalName == "MenuNode" && Value(e, "menuName") == "H326管网");
            Assert.That(menu.Descendants().Where(e => e.Name.LocalName == "url").Select(e => e.Value), Does.Contain("patrol326.html"));
            Assert.That(ok.Descendants().Where(e => e.Name.LocalName == "functionPower").SelectMany(e => e.Elements()).Select(e => e.Value), Does.Contain("管网编辑326"));
            // regionPower is the AREA written above for the role.
            Assert.That(Value(ok, "regionPower"), Is.EqualTo("2.5"));
            Assert.That(Value(ok, "fullExtent"), Is.EqualTo("114.0,30.3,114.6,30.9"), "the map of ConfCenter/OMS/MapConfig.xml");

            // A wrong password gives success false with a fixed message, not an error status.
            XElement wrong = Login("sec326.a", "pw-x");
            Assert.That(Value(wrong, "success"), Is.EqualTo("false"));
            Assert.That(Value(wrong, "msg"), Is.EqualTo("用户名或密码错误"));
        }

        [Test]
        public void PasswordChangesOnlyWithTheCurrentOne()
        {
            // The wrong current password is refused and leaves pw-326 in place, which the next
            // step signs in with.
            XElement refused = XElement.Parse(Site.Get(Svc + "ChangePassword?LoginName=sec326.a&OldPassword=pw-x&NewPassword=pw-new&f=json"));
            Assert.That(Value(refused, "success"), Is.EqualTo("false"));
            Assert.That(Value(refused, "Errmsg"), Is.EqualTo("请输入正确的当前密码"));

            XElement changed = XElement.Parse(Site.Get(Svc + "ChangePassword?LoginName=sec326.a&OldPassword=pw-326&NewPassword=pw-new&f=json"));
            Assert.That(Value(changed, "success"), Is.EqualTo("true"), Value(changed, "Errmsg"));
            // RowNumber 1 matches the one user row with this login name.
            Assert.That(Value(changed, "RowNumber"), Is.EqualTo("1"));
            XElement signedIn = Login("sec326.a", "pw-new");
            Assert.That(Value(signedIn, "success"), Is.EqualTo("true"), Value(signedIn, "msg"));
            // After the change the old password no longer signs in.
            Assert.That(Value(Login("sec326.a", "pw-326"), "success"), Is.EqualTo("false"));
        }

        [Test]
        public void UsersAreFoundByTheirLoginNameWithTheirRolesSystem()
        {
            // Name sec326 is only part of the login name sec326.a; Single requires exactly one
            // user element in the reply.
            XElement found = XElement.Parse(Site.Get(Svc + "Security/User/Find?Name=sec326"));
            XElement user = found.Elements().Single();
            Assert.That(Value(user, "UserName"), Is.EqualTo("安全326甲"));
            Assert.That(Value(user, "SysType"), Is.EqualTo("all"));
            // A name that matches no one gives an empty root rather than an error.
            Assert.That(XElement.Parse(Site.Get(Svc + "Security/User/Find?Name=nobody326")).Elements(), Is.Empty);
        }

        [Test]
        public void UserIsShownWithHisDepartmentRoleAndLastSignIn()
        {
            WorkflowData.Execute("DELETE FROM SVC_LOG WHERE USERNAME = 'sec326.a'");
            // This log row supplies the IP and the last sign-in time that the on-line list reports
            // below.
            WorkflowData.Execute("INSERT INTO SVC_LOG (USERNAME, [TIME], IPADDRESS) VALUES ('sec326.a', '2026-05-04 10:20:30', '10.0.0.26')");
            // USERLOGINFO is emptied for the user, so the LINE check below shows that the
            // current-user call wrote the row.
            WorkflowData.Execute("DELETE FROM USERLOGINFO WHERE USERID = @p0", User);

            XElement current = XElement.Parse(Site.Get(Svc + "GetCurrentUserInfo?LoginName=sec326.a"));
            // This reply uses Success and Msg with capitals, unlike the sign-in reply.
            Assert.That(Value(current, "Success"), Is.EqualTo("true"), Value(current, "Msg"));
            Assert.That(Value(current, "Name") + "|" + Value(current, "OU") + "|" + Value(current, "Role"), Is.EqualTo("安全326甲|管网所326|巡检员326"));
            Assert.That(WorkflowData.Scalar("SELECT LINE FROM USERLOGINFO WHERE USERID = @p0", User), Is.EqualTo("1"), "the user is marked on line");

            XElement online = XElement.Parse(Site.Get(Svc + "GetUserOnLineInfoList?SearchKey=sec326"));
            XElement user = online.Descendants().Single(e => e.Name.LocalName == "UserOnLineInfo");
            Assert.That(Value(user, "OU") + "|" + Value(user, "Role"), Is.EqualTo("管网所326|巡检员326"));
            Assert.That(Value(user, "IP") + "|" + Value(user, "LastLoginTime"), Is.EqualTo("10.0.0.26|2026-05-04 10:20:30"));
            // A search key that matches no user gives no entries.
            Assert.That(XElement.Parse(Site.Get(Svc + "GetUserOnLineInfoList?SearchKey=nobody326")).Descendants().Where(e => e.Name.LocalName == "UserOnLineInfo"), Is.Empty);
        }
    }
}
