/*
 * Posts JSON bodies to three operations of the hot-line service and checks both its answer and the
 * project rows it writes. Back posts one body and reduces the XML answer to an IsResult/ErrorMsg
 * pair, so one array equality covers a whole outcome. The acceptance test makes a project from a
 * fresh application number, then resends the same body to reach the duplicate refusal. The payment
 * test inserts a project, two payment notices and a customer row straight into the tables, then
 * drives PayCost and AllowBuilding against them.
 */
using System;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 244 CyleRo (CyleRo/GLHotLineFor3HSOAP.svc): the customer service system's calls on the meter projects, wrapped JSON bodies,
    /// handed to the new environment's web service (152's, not in this program: its call fails) and kept by 224's data layer
    /// (GLInterfaceFor3H): an application accepted as a project with its files, its payment notices paid and its customers'
    /// numbers given when building is allowed.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class CyleRoTests
    {
        /// <summary>
        /// Operation names are appended to this path, so it has to keep its trailing slash.
        /// </summary>
        private const string Svc = "/CyleRo/GLHotLineFor3HSOAP.svc/";
        /// <summary>
        /// The same escaped JSON date literal serves as OperTime in every body; it already carries
        /// its own quotes, so it is spliced in without adding any.
        /// </summary>
        private const string Time = "\"\\/Date(1924905600000)\\/\"";

        private static string[] Back(string operation, string body)
        {
            // The result is always two strings in a fixed order, IsResult then ErrorMsg, so a
            // success reads as { "true", "" }.
            XElement answer = Xml(Site.Post(Svc + operation, body));
            return new[] { V(answer, "IsResult"), V(answer, "ErrorMsg") };
        }

        [Test]
        public void AnApplicationIsAcceptedAsAProjectWithItsFiles()
        {
            // A fresh application number on each run keeps the duplicate check at the end from
            // tripping over rows that earlier runs left behind.
            string apply = ProjectFlowData.Unique("SG");
            string body = "{\"acceptedInfo\":{\"ApplyNo\":\"" + apply + "\",\"CustomerName\":\"绿城物业\",\"Address\":\"湖滨路8号\",\"SuggestType\":\"06\",\"ApplyMan\":\"受理员\"}," +
                "\"listMaterialInfo\":[{\"ApplyNo\":\"" + apply + "\",\"FileName\":\"申请表.pdf\",\"FileType\":\"申请材料\",\"URL\":\"ftp://files/a.pdf\"}],\"OperTime\":" + Time + "}";
            Assert.That(Back("AcceptProject", body), Is.EqualTo(new[] { "true", "" }));
            // The project is found by its application number, and its ID ties the name, address
            // and attachment checks to this one application.
            int project = Convert.ToInt32(Scalar("SELECT PROJECTID FROM CIV_GCGL_PROJECT_MAIN WHERE APPLYNO = @p0", apply));
            // CustomerName is stored as PROJECTNAME and Address as PROJECTADDR, joined here with a
            // slash so one comparison checks both.
            Assert.That(Scalar("SELECT PROJECTNAME + '/' + PROJECTADDR FROM CIV_GCGL_PROJECT_MAIN WHERE PROJECTID = @p0", project), Is.EqualTo("绿城物业/湖滨路8号"));
            Assert.That(Scalar("SELECT FILENAME + '/' + URL FROM CIV_GCGL_METERPRO_ATTACHMENT WHERE PROJECTID = @p0", project), Is.EqualTo("申请表.pdf/ftp://files/a.pdf"));
            // Posting the identical body a second time must be refused with the existing-number
            // error and must not create a second project.
            Assert.That(Back("AcceptProject", body), Is.EqualTo(new[] { "false", "EX53001:申请号已存在" }), "the same application again");
        }

        [Test]
        public void AProjectsNoticesArePaidAndItsCustomersNumbered()
        {
            string apply = ProjectFlowData.Unique("SG");
            // The project row is inserted directly and SCOPE_IDENTITY hands back its new ID; the
            // row's name simply reuses the application number.
            int project = Convert.ToInt32(Scalar("INSERT INTO CIV_GCGL_PROJECT_MAIN (APPLYNO, PROJECTNAME, EXIST) VALUES (@p0, @p0, 1); SELECT SCOPE_IDENTITY()", apply));
            // Two unpaid notices, numbered 1 and 2, give PayCost a choice, so the test can see
            // that only the listed notice is marked paid.
            Execute("INSERT INTO CIV_GCGL_METERPRO_PAY_DETAIL (PROJECTID, PAYNO, TOTALMONEY, ISPAY, EXIST) VALUES (@p0, '1', 500, 0, 1)", project);
            Execute("INSERT INTO CIV_GCGL_METERPRO_PAY_DETAIL (PROJECTID, PAYNO, TOTALMONEY, ISPAY, EXIST) VALUES (@p0, '2', 300, 0, 1)", project);
            string pay = "{\"AcceptNo\":\"" + apply + "\",\"Operator\":\"收费员\",\"listPayIndex\":[2],\"Remark\":\"现金\",\"OperTime\":" + Time + "}";
            Assert.That(Back("PayCost", pay)[0], Is.EqualTo("true"));
            // Only index 2 was listed, so the paid row found must be PAYNO 2.
            Assert.That(Scalar("SELECT PAYNO FROM CIV_GCGL_METERPRO_PAY_DETAIL WHERE PROJECTID = @p0 AND ISPAY = 1", project), Is.EqualTo("2"));
            // Index 9 matches none of this project's notices, so the whole call fails.
            Assert.That(Back("PayCost", pay.Replace("[2]", "[9]"))[0], Is.EqualTo("false"), "a notice the project does not have");

            int customer = Convert.ToInt32(Scalar("INSERT INTO CIV_GCGL_METERPRO_CUSTOMER_INFO (PROJECTID, S_HM, EXIST) VALUES (@p0, N'待定', 1); SELECT SCOPE_IDENTITY()", project));
            // S_ZD_TOKEN carries the customer row's own ID, which is how AllowBuilding finds the
            // row to fill in.
            string allow = "{\"ApplyNo\":\"" + apply + "\",\"listCustRelnfo\":[{\"S_CID\":\"C0099\",\"S_HM\":\"赵六;赵七\",\"S_DZ\":\"湖滨路8号1栋\",\"S_ZD_TOKEN\":\"" + customer + "\"}],\"OperTime\":" + Time + "}";
            Assert.That(Back("AllowBuilding", allow)[0], Is.EqualTo("true"));
            // S_CID is stored as given, the semicolons between the names become commas, and S_DZ
            // lands in ApplyAddr.
            Assert.That(Scalar("SELECT S_CID + '/' + S_HM + '/' + ApplyAddr FROM CIV_GCGL_METERPRO_CUSTOMER_INFO WHERE ID = @p0", customer), Is.EqualTo("C0099/赵六,赵七/湖滨路8号1栋"));

            // A suffix makes an application number with no project here, which sends the payment
            // down the other path; only a false result and a non-empty message are checked, not
            // the wording.
            string[] other = Back("PayCost", pay.Replace(apply, apply + "-新"));
            Assert.That(other[0], Is.EqualTo("false"), "a case of the new environment, whose web service is not in this program");
            Assert.That(other[1], Is.Not.Empty);
        }
    }
}
