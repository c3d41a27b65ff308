/*
 * Checks over HTTP that the emergency REST service lists patrol departments and a department's
 * people from FLOW_GROUPS and FLOW_USER_ROLE. The test seeds one department under a fixed id and
 * one member of it, then parses both listings as XML and matches elements by local name. It also
 * checks that a department id that is not a number is refused. The seeded rows are deleted before
 * the run and again in finally.
 */
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The 501s handed on to a same-named member of another part: 306's patrol departments and their people
    /// (SOLDANIAEmergencyREST.svc, through 179's DepartUserOper on the flow's FLOW_GROUPS and FLOW_USER_ROLE).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HandOnPlugTests
    {
        private const string Emergency = "/Services/Peldavia_MapGISCitySvr_SOLDANIAEmergency/REST/SOLDANIAEmergencyREST.svc/";
        private const int Depart = 30601;

        /// <summary>
        /// Gathers the text of every descendant whose local name matches, ignoring namespaces, in
        /// document order. An element absent from the reply gives an empty array, so an assert
        /// against an expected array fails.
        /// </summary>
        private static string[] Values(XElement e, string name)
        {
            return e.Descendants().Where(d => d.Name.LocalName == name).Select(d => d.Value).ToArray();
        }

        [Test]
        public void ThePatrolDepartmentsAndTheirPeopleAreThoseOfTheFlowAndADepartmentThatIsNoNumberIsRefused()
        {
            WorkflowData.EnsureUsers();
            // Roles are cleared before groups so leftovers of an interrupted run are gone. The
            // Single lookup below would throw if two DepartmentData entries carried this id.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = @p0", Depart);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", Depart);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (@p0, N'HO-巡检部', 1, '1-30601', 1)", Depart);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", WorkflowData.UserA, Depart);
            try
            {
                XElement departs = XElement.Parse(Site.Get(Emergency + "GetPatrolDeparts"));
                Assert.That(Values(departs, "IsSuccess"), Is.EqualTo(new[] { "true" }), departs.ToString());
                XElement mine = departs.Descendants().Single(d => d.Name.LocalName == "DepartmentData" && Values(d, "ID").SequenceEqual(new[] { Depart.ToString() }));
                // NAME, TYPE and CODE are concatenated so that one assert compares all three
                // against the seeded row.
                Assert.That(Values(mine, "NAME").Concat(Values(mine, "TYPE")).Concat(Values(mine, "CODE")), Is.EqualTo(new[] { "HO-巡检部", "1", "1-30601" }));
                Assert.That(Values(departs, "NAME"), Has.No.Member("受理岗"), "a department of another kind");

                XElement users = XElement.Parse(Site.Get(Emergency + "GetPatrolUserListByDepartID?departID=" + Depart));
                Assert.That(Values(users, "userID").Zip(Values(users, "userName"), (i, n) => i + ":" + n), Is.EqualTo(new[] { WorkflowData.UserA + ":测试甲" }), users.ToString());
                // The same operation, called with a non-numeric departID, must answer IsSuccess
                // false with its message rather than fail.
                XElement refused = XElement.Parse(Site.Get(Emergency + "GetPatrolUserListByDepartID?departID=x"));
                Assert.That(Values(refused, "IsSuccess").Concat(Values(refused, "Msg")), Is.EqualTo(new[] { "false", "部门ID无效" }));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = @p0", Depart);
                WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", Depart);
            }
        }
    }
}
