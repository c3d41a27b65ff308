/*
 * Drives the member REST service over HTTP against rows each test writes straight into the
 * workflow user tables, and checks the XML replies. Each test draws a random department number and
 * derives the user number from it. It then seeds the department, the user and the link between
 * them before calling the service. Call is the only route to the service, and the reply helpers
 * come from the statically imported PatrolServiceTests.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 322's member service (Services/Peldavia_MapGISCitySvr_PatrolService/REST/MemberREST.svc) on the membership of the workflow
    /// engine (FLOW_USERS, FLOW_GROUPS, FLOW_USER_ROLE): the patrol client's sign-in, the users and departments, passwords.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolMemberTests
    {
        /// <summary>
        /// Operation names are appended directly after this prefix, so it must keep its trailing
        /// slash.
        /// </summary>
        private const string Member = "/Services/Peldavia_MapGISCitySvr_PatrolService/REST/MemberREST.svc/";

        private static XElement Call(string op, string body = null)
        {
            // A null body means a GET, and any other body, even an empty string, is POSTed as it
            // is. A reply that is not well-formed XML makes XElement.Parse throw before any
            // assertion runs.
            return XElement.Parse(body == null ? Site.Get(Member + op) : Site.Post(Member + op, body));
        }

        [Test]
        public void UserSignsInWithHisDepartmentsAndChangesHisPassword()
        {
            // Random.Next excludes its upper bound, and the user number is ten times the
            // department. For example, department 950417 gives user 9504170, so a rerun that draws
            // the same department reuses the same user number.
            int dept = new Random().Next(950000, 959999), user = dept * 10;
            string login = ProjectFlowData.Unique("xj"), name = ProjectFlowData.Unique("部门");
            Department(dept, name);
            // Links left by an earlier run with the same user number are cleared first, so the
            // sign-in reports exactly one department.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", user);
            // The stored password is the SHA_EncryptHash of the plain text, and both the sign-in
            // and the password change compare against it.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD) VALUES (@p0, N'巡检员', @p1, @p2)", user, login, ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash("pw"));
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, dept);

            XElement signed = Call("UserLogin", "{\"userName\":\"" + login + "\",\"passWord\":\"pw\",\"clientID\":\"127.0.0.1\"}");
            Assert.That(new[] { V(signed, "UserID"), V(signed, "LoginName"), V(signed, "TrueName") }, Is.EqualTo(new[] { user.ToString(), login, "巡检员" }));
            // The reported department code is the department number prefixed with "1-", and one
            // linked department yields a one-element list.
            Assert.That(All(All(signed, "DepartCode").Single(), "string").Select(s => s.Value), Is.EqualTo(new[] { "1-" + dept }));
            Assert.That(All(All(signed, "DepartName").Single(), "string").Select(s => s.Value), Is.EqualTo(new[] { name }));
            // A wrong password yields a reply with no UserID and a non-empty errMsg instead of a
            // failed call.
            XElement refused = Call("UserLogin", "{\"userName\":\"" + login + "\",\"passWord\":\"wrong\",\"clientID\":\"127.0.0.1\"}");
            Assert.That(V(refused, "UserID"), Is.Null);
            Assert.That(V(refused, "errMsg"), Is.Not.Empty);

            // A wrong old password is refused with the service's message, while the right one
            // returns an empty result.
            Assert.That(V(Call("ChangeUserPassword", "{\"userID\":" + user + ",\"oldPassword\":\"wrong\",\"newPassword\":\"pw2\"}"), "ChangeUserPasswordResult"), Is.EqualTo("原密码输入错误"));
            Assert.That(V(Call("ChangeUserPassword", "{\"userID\":" + user + ",\"oldPassword\":\"pw\",\"newPassword\":\"pw2\"}"), "ChangeUserPasswordResult"), Is.Empty);
            // The new password is verified through the stored hash, not by signing in again.
            Assert.That(WorkflowData.Scalar("SELECT PASSWORD FROM FLOW_USERS WHERE 用户ID = @p0", user), Is.EqualTo(ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash("pw2")));
        }

        [Test]
        public void UsersAndDepartmentsAreListed()
        {
            int dept = new Random().Next(940000, 949999), user = dept * 10;
            string login = ProjectFlowData.Unique("xj"), name = ProjectFlowData.Unique("部门");
            Department(dept, name);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0", user);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, N'巡检员', @p1)", user, login);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, dept);

            // The reply is the names and the codes as two comma lists joined by a pipe. The index
            // of the test's name among the names therefore picks its code from the second list.
            string[] departments = Call("GetDepartments").Value.Split('|');
            int at = departments[0].Split(',').ToList().IndexOf(name);
            Assert.That(at, Is.GreaterThanOrEqualTo(0));
            Assert.That(departments[1].Split(',')[at], Is.EqualTo("1-" + dept), "names and codes in the same order");
            XElement users = Call("GetAllUser");
            // Users come back as key-value pairs keyed by user number, with the value
            // login|name|0.
            Assert.That(All(users, "KeyValueOfstringstring").Where(u => V(u, "Key") == user.ToString()).Select(u => V(u, "Value")), Is.EqualTo(new[] { login + "|巡检员|0" }));
            XElement tree = Call("GetAllUserTree");
            // The department's tree node is found by a Value child equal to its code, and the user
            // must be one of its child nodes.
            XElement node = All(tree, "TreeNodeSerializable").Single(n => n.Elements().Any(e => e.Name.LocalName == "Value" && e.Value == "1-" + dept));
            Assert.That(All(node, "TreeNodeSerializable").Select(n => n.Elements().Single(e => e.Name.LocalName == "Value").Value), Does.Contain(user.ToString()));
        }
    }
}
