/*
 * Drives the security service over HTTP and checks its XML answers against rows that are set up
 * directly in the workflow database. Each test starts from the SetUp's single user linked to a
 * single department, both with id 18341, so sign-in, password change, contacts and messages all
 * act on that user. Responses are parsed into XElement and read by local name, so namespaces in
 * the service's XML do not affect the lookups. A password change made by one test lasts only until
 * the next SetUp rewrites the user row.
 */
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 134's security service (Services/Peldavia_MapGISCitySvr_CityServer_Security/REST/SecurityREST.svc) on 281's BLL and 283's
    /// data layer: sign-in, password change, contacts, messages and the menus' counts; and 145's case service's reachability check.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class CitySvrSecurityTests
    {
        /// <summary>
        /// Every operation name is appended to this service path.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_Security/REST/SecurityREST.svc/";
        /// <summary>
        /// The user and the department share one id, and the SQL below tells them apart by column.
        /// </summary>
        private const int User = 18341, Department = 18341;

        private static XElement Xml(string text)
        {
            return XElement.Parse(text);
        }

        /// <summary>
        /// Returns the text of the first descendant with this local name at any depth. First throws
        /// when there is none, so a missing element fails the test at that point.
        /// </summary>
        private static string Value(XElement e, string name)
        {
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        [SetUp]
        public void AUserOfADepartment()
        {
            // The link rows are deleted before the user and group rows, and all three are inserted
            // again. A rerun, or an earlier test's password change, therefore cannot leak into
            // this one.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", User);
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = @p0", User);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", Department);
            // The password is stored through SHA_EncryptHash. Signing in with plain "pw-1"
            // succeeds only if the service hashes the given password the same way.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD) VALUES (@p0, N'巡线甲', 'sec18.a', @p1)",
                User, Peldavia.MapGISCitySvr.Lawer.Base.EncryptHelper.SHA_EncryptHash("pw-1"));
            // The group code '1-18341' is the value that SYSPURVIEW.ROLECODE refers to in the menu
            // grant below.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'管网所', 1, '1-18341', 1, 1, 0)", Department);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", User, Department);
        }

        [Test]
        public void UserSignsInWithTheMenusHisDepartmentIsGrantedAndChangesHisPassword()
        {
            string login = "{\"UserName\":\"sec18.a\",\"Password\":\"pw-1\"}";
            // Valid credentials still fail here, because no menu has been granted to the
            // department yet.
            Assert.That(Value(Xml(Site.Post(Svc + "UserLogin", login)), "msg"), Is.EqualTo("获取菜单失败"), "no menu granted");
            // Menus are removed by their name prefix, so a rerun starts with none of them.
            WorkflowData.Execute("DELETE FROM SYSMENUTREE WHERE NODENAME LIKE N'安全18%'");
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, ORDERID) VALUES (N'安全18管网', -1, 1)");
            object top = WorkflowData.Scalar("SELECT NODEID FROM SYSMENUTREE WHERE NODENAME = N'安全18管网'");
            WorkflowData.Execute("INSERT INTO SYSMENUTREE (NODENAME, PARENTID, PAGEURL, ORDERID) VALUES (N'安全18巡检', @p0, 'patrol.html', 1)", top);
            // Only the child page is granted, by department code with ROLETYPE 1. The top node is
            // not granted.
            WorkflowData.Execute("INSERT INTO SYSPURVIEW (RESID, ROLECODE, ROLETYPE) SELECT NODEID, '1-18341', 1 FROM SYSMENUTREE WHERE NODENAME = N'安全18巡检'");

            XElement ok = Xml(Site.Post(Svc + "UserLogin", login));
            Assert.That(Value(ok, "success"), Is.EqualTo("true"), Value(ok, "msg"));
            Assert.That(Value(ok, "DepartName"), Is.EqualTo("管网所"));
            // The top-level MenuNode is the one whose grandparent is the response root. Its name
            // being the ungranted parent shows that the service adds a granted page's ancestors.
            XElement menu = ok.Descendants().Single(e => e.Name.LocalName == "MenuNode" && e.Parent.Parent == ok);
            Assert.That(Value(menu, "menuName"), Is.EqualTo("安全18管网"));
            Assert.That(menu.Descendants().Where(e => e.Name.LocalName == "url").Select(e => e.Value), Does.Contain("patrol.html"));
            XElement wrong = Xml(Site.Post(Svc + "UserLogin", "{\"UserName\":\"sec18.a\",\"Password\":\"pw-2\"}"));
            Assert.That(Value(wrong, "msg"), Is.EqualTo("用户名或密码错误"));

            // A wrong old password leaves the stored one unchanged. The change to pw-2 on the next
            // line is then proved by signing in with pw-2.
            Assert.That(Value(Xml(Site.Post(Svc + "UserChangePassword", "{\"UserID\":\"" + User + "\",\"OldPassWord\":\"pw-x\",\"NewPassWord\":\"pw-2\"}")), "success"), Is.EqualTo("false"));
            Assert.That(Value(Xml(Site.Post(Svc + "UserChangePassword", "{\"UserID\":\"" + User + "\",\"OldPassWord\":\"pw-1\",\"NewPassWord\":\"pw-2\"}")), "success"), Is.EqualTo("true"));
            Assert.That(Value(Xml(Site.Post(Svc + "UserLogin", "{\"UserName\":\"sec18.a\",\"Password\":\"pw-2\"}")), "success"), Is.EqualTo("true"));
        }

        [Test]
        public void ContactsListTheDepartmentsWithTheirUsers()
        {
            XElement contacts = Xml(Site.Get(Svc + "UserContactList"));
            XElement department = contacts.Descendants().First(e => e.Name.LocalName == "UserDepartment" && Value(e, "DepartCode") == "1-18341");
            Assert.That(department.Descendants().Where(e => e.Name.LocalName == "UserName").Select(e => e.Value), Does.Contain("巡线甲"));
        }

        [Test]
        public void MessageIsSentListedUnreadSignedAndKeptInTheHistory()
        {
            // Sender 18342 is not created by SetUp, and the history query below pairs it with
            // User.
            Assert.That(Value(Xml(Site.Post(Svc + "UserSendMsg", "{\"SEND\":\"18342\",\"RECEIVE\":\"" + User + "\",\"MESSAGE\":\"阀门待关\",\"COMEFROM\":\"调度\"}")), "success"), Is.EqualTo("true"));
            XElement unread = Xml(Site.Get(Svc + "UsersUnReadMsg?userID=" + User));
            XElement message = unread.Elements().Single();
            Assert.That(Value(message, "MESSAGE"), Is.EqualTo("阀门待关"));

            Assert.That(Value(Xml(Site.Post(Svc + "SignUnReadMsg", "{\"ID\":" + Value(message, "ID") + "}")), "success"), Is.EqualTo("true"));
            // Once signed, the message drops out of the unread list but still counts in the two
            // users' history.
            Assert.That(Xml(Site.Get(Svc + "UsersUnReadMsg?userID=" + User)).Elements(), Is.Empty);
            Assert.That(Xml(Site.Get(Svc + "UsersHistoryMsg?userID1=" + User + "&userID2=18342")).Elements().Count(), Is.EqualTo(1));
        }

        [Test]
        public void MenuFiguresCountWhatTheirSentencesSelect()
        {
            WorkflowData.Execute("INSERT INTO PROJECTBASEINFO (PROJECTNUM, PROJECTNAME) VALUES ('SEC18-P', N'菜单计数工程')");
            // The expected count is read from the table itself, so rows left behind by other runs
            // do not change the outcome.
            object projects = WorkflowData.Scalar("SELECT COUNT(*) FROM PROJECTBASEINFO");
            XElement figures = Xml(Site.Post(Svc + "MenuFigureList", "{\"Data\":\"\"}"));
            XElement project = figures.Elements().Single(e => Value(e, "Name") == "工程");
            Assert.That(Value(project, "Count"), Is.EqualTo(projects.ToString()));
        }

        [Test]
        public void CaseServiceAnswersItsCheck()
        {
            // Passes when the reply contains an element whose whole text is success.
            Assert.That(Site.Get("/Services/MapGISCitySvr_BRITENIX_Lordazo/REST/CaseManageREST.svc/CaseManage/test"), Does.Contain(">success<"));
        }
    }
}
