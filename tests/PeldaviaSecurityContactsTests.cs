/*
 * Tests the security service's contact operations against rows written straight into the Oracle
 * tables: the users of a department code and of the departments under it, and department contacts
 * added, updated, listed and deleted. Each test first deletes its own fixed ids and codes, so it
 * can run again over leftovers. Get builds the query string, calls the site and parses the reply
 * as XML. Value then reads single elements from that reply by local name.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 326's contacts (Services/Peldavia_MapGISCitySvr_Security/REST/SecurityREST.svc, on 267's Security plug-in), which
    /// it keeps on Oracle (the stand-in, stubs/Oci): the users of a department and of those under it, and the contacts
    /// of departments added, changed, listed and deleted.
    /// </summary>
    [TestFixture]
    public class PeldaviaSecurityContactsTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Security/REST/SecurityREST.svc/";

        /// <summary>
        /// Returns the text of the first descendant with this local name, ignoring namespaces;
        /// First throws when the reply has no such element, which fails the test.
        /// </summary>
        private static string Value(XElement e, string name)
        {
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        private static XElement Get(string operation, params string[] query)
        {
            // The arguments are name and value pairs, and only values are escaped: ("Code",
            // "1-32661") gives Code=1-32661, and an odd last argument is dropped by the halving.
            string q = string.Join("&", Enumerable.Range(0, query.Length / 2).Select(i => query[2 * i] + "=" + Uri.EscapeDataString(query[2 * i + 1])));
            return XElement.Parse(Site.Get(Svc + operation + "?" + q));
        }

        [Test]
        public void UsersOfADepartmentAndTheDepartmentsUnderItAreListed()
        {
            // Role links are deleted before the users and departments they point to.
            OracleData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (32661, 32662, 32663)");
            OracleData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (32661, 32662, 32663)");
            OracleData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (32661, 32662, 32663)");
            // Codes 1-32661-1 and 1-326610 both begin with 1-32661, but only the first goes on
            // with a dash; the listing below must tell them apart.
            OracleData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码) VALUES (32661, '管网所326', '1-32661')");
            OracleData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码) VALUES (32662, '东班326', '1-32661-1')");
            OracleData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码) VALUES (32663, '营业所326', '1-326610')");
            string[] users = { "32661|联系326甲|link326.a|13800032661", "32662|联系326乙|link326.b|13800032662", "32663|联系326丙|link326.c|13800032663" };
            foreach (string user in users)
            {
                string[] u = user.Split('|');
                OracleData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PHONE, EMAIL) VALUES (:p0, :p1, :p2, :p3, :p4)", u[0], u[1], u[2], u[3], u[2] + "@city.test");
                // :p0 is used twice, so each user is placed in the department with its own number:
                // user 32662 in 1-32661-1, user 32663 in 1-326610.
                OracleData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (:p0, :p0)", u[0]);
            }

            XElement list = Get("GetUserContactInfoListByCode", "Code", "1-32661");
            Assert.That(Value(list, "success"), Is.EqualTo("true"), Value(list, "ErrMsg"));
            var found = list.Descendants().Where(e => e.Name.LocalName == "UserContactInfo").ToList();
            // Only users 32661 and 32662 come back, in that order; a plain prefix match on 1-32661
            // would also take 32663 from 1-326610.
            Assert.That(found.Select(c => Value(c, "OUID") + "|" + Value(c, "Name") + "|" + Value(c, "LoginName") + "|" + Value(c, "Phone") + "|" + Value(c, "Email")),
                Is.EqualTo(new[] { "32661|联系326甲|link326.a|13800032661|link326.a@city.test", "32662|联系326乙|link326.b|13800032662|link326.b@city.test" }),
                "the department and the one under it, not 1-326610");

            // A code with no department succeeds with an empty list rather than failing.
            XElement none = Get("GetUserContactInfoListByCode", "Code", "1-32669");
            Assert.That(Value(none, "success"), Is.EqualTo("true"));
            Assert.That(none.Descendants().Where(e => e.Name.LocalName == "UserContactInfo"), Is.Empty);
        }

        [Test]
        public void ContactsOfDepartmentsAreAddedChangedListedAndDeleted()
        {
            OracleData.Execute("DELETE FROM LINKMAN WHERE OUCODE IN ('1-32671', '1-32672')");
            XElement first = Get("AddLinkMan", "Name", "外联326甲", "Phone", "13900032661", "Email", "wl326a@city.test", "OUCODE", "1-32671");
            // Add and update replies name their message element Errmsg, the list reply ErrMsg;
            // local names are matched case-sensitively.
            Assert.That(Value(first, "success"), Is.EqualTo("true"), Value(first, "Errmsg"));
            XElement second = Get("AddLinkMan", "Name", "外联326乙", "Phone", "13900032662", "Email", "wl326b@city.test", "OUCODE", "1-32672");
            int a = int.Parse(Value(first, "ID")), b = int.Parse(Value(second, "ID"));
            // IDs are given by the service and returned in the add reply; the second add must get
            // the first's ID plus one.
            Assert.That(b, Is.EqualTo(a + 1), "numbered one after another");

            // The update moves contact b to 1-32671 and changes its name and phone, which leaves
            // 1-32672 with no contacts.
            XElement changed = Get("UpdateLinkMan", "ID", b.ToString(), "Name", "外联326乙改", "Phone", "13900032663", "Email", "wl326b@city.test", "OUCODE", "1-32671");
            Assert.That(Value(changed, "success"), Is.EqualTo("true"), Value(changed, "Errmsg"));

            XElement list = Get("GetLinkManInfoByOUCODEList", "OUCODEList", "1-32671,1-32672");
            Assert.That(Value(list, "success"), Is.EqualTo("true"), Value(list, "ErrMsg"));
            // Groups the contacts by department code, and ToDictionary throws if a code comes back
            // twice. Each group is sorted ordinally, so the check does not depend on the order of
            // the rows.
            var byCode = list.Descendants().Where(e => e.Name.LocalName == "LinkMan_OUCODE")
                .ToDictionary(d => Value(d, "OUCODE"), d => d.Descendants().Where(e => e.Name.LocalName == "LinkMan").Select(l => Value(l, "Name") + "|" + Value(l, "Phone")).OrderBy(x => x, StringComparer.Ordinal).ToList());
            // Ordinal order puts 外联326乙改 first, since 乙 has a lower code point than 甲.
            Assert.That(byCode["1-32671"], Is.EqualTo(new[] { "外联326乙改|13900032663", "外联326甲|13900032661" }));
            // Indexing this key requires the emptied department to still appear in the reply, with
            // no contacts under it.
            Assert.That(byCode["1-32672"], Is.Empty, "moved to the other department");

            Assert.That(Value(Get("DeleteLinkMan", "ID", a.ToString()), "success"), Is.EqualTo("true"));
            Assert.That(Get("GetLinkManInfoByOUCODEList", "OUCODEList", "1-32671").Descendants().Where(e => e.Name.LocalName == "LinkMan").Select(l => Value(l, "Name")),
                Is.EqualTo(new[] { "外联326乙改" }));

            // An ID that is not a number is answered with success false rather than with an error
            // status.
            XElement refused = Get("UpdateLinkMan", "ID", "x326", "Name", "外联326丙", "Phone", "", "Email", "", "OUCODE", "1-32671");
            Assert.That(Value(refused, "success"), Is.EqualTo("false"), "not a contact's number");
        }
    }
}
