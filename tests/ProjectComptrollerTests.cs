/*
 * Checks the project audit REST service against rows the test writes straight into SQL Server. A
 * contract is made with two related projects, one under construction and one archived. The first
 * save of an audit creates it, and a second save for the same ITEMID and CONTRACTID updates it.
 * Each save adds one log entry. The per-project states and the count of unfinished projects are
 * then read for the contract.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 150's project audit (Services/Peldavia_MapGISCitySvr_CityServer_ProjectComptroller/REST/ProjectComptrollerREST.svc) through
    /// 276's ProjectComptroller: a project's audit under its contract saved, changed and read with its logged remarks, and the
    /// states of the contract's projects.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectComptrollerTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_ProjectComptroller/REST/ProjectComptrollerREST.svc/";

        /// <summary>
        /// Returns the newest ID where column equals value; table and column go into the SQL text,
        /// while the value is a parameter.
        /// </summary>
        private static int Id(string table, string column, string value)
        {
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM " + table + " WHERE " + column + " = @p0", value));
        }

        [Test]
        public void AProjectsAuditIsSavedChangedAndLoggedUnderItsContract()
        {
            // Unique("PCT-") gives a number not used before; the two projects take it with -1 and
            // -2 added.
            string contractNum = ProjectFlowData.Unique("PCT-"), open = contractNum + "-1", done = contractNum + "-2";
            WorkflowData.Execute("INSERT INTO CONTRACTBASCINFO (CONTRACTNUM, CONTRACTTYPE) VALUES (@p0, N'施工')", contractNum);
            WorkflowData.Execute("INSERT INTO PROJECTBASEINFO (PROJECTNUM, PROJECTNAME, PROJECTSTATE) VALUES (@p0, N'在建', N'施工中'), (@p1, N'归档', N'归档')", open, done);
            int contract = Id("CONTRACTBASCINFO", "CONTRACTNUM", contractNum), openId = Id("PROJECTBASEINFO", "PROJECTNUM", open);
            // @p1, the contract ID, is used for both rows, so both projects belong to the
            // contract.
            WorkflowData.Execute("INSERT INTO PROJECTCONTRACTRELATION (PROJECTID, CONTRACTID) VALUES (@p0, @p1), (@p2, @p1)", openId, contract, Id("PROJECTBASEINFO", "PROJECTNUM", done));

            Assert.That(Site.Post(Svc + "CreateOrUpdateProjectComptroller", "{\"ITEMID\":" + openId + ",\"CONTRACTID\":" + contract + ",\"OUTAPPROVALMONEY\":100,\"OUTREMARK\":\"送审\"}"), Does.Contain("创建项目管控信息成功"));
            // A second save for the same project and contract updates the audit instead of adding
            // another, and sets AUDIMONEY 90.
            Assert.That(Site.Post(Svc + "CreateOrUpdateProjectComptroller", "{\"ITEMID\":" + openId + ",\"CONTRACTID\":" + contract + ",\"OUTAPPROVALMONEY\":100,\"AUDIMONEY\":90,\"OUTREMARK\":\"审定\"}"), Does.Contain("更新项目管控信息成功"));
            // The query sends the IDs as JSON strings, not as numbers.
            XElement audit = Xml(Site.Post(Svc + "QueryProjectComptroller", "{\"ITEMID\":\"" + openId + "\",\"CONTRACTID\":\"" + contract + "\"}"));
            Assert.That(new[] { V(audit, "AUDIMONEY"), V(audit, "OUTREMARK") }, Is.EqualTo(new[] { "90", "审定" }));
            Assert.That(Xml(Site.Get(Svc + "GetProjectComptrollerLogList?id=" + V(audit, "ID"))).Elements().Count(), Is.EqualTo(2), "each save logged");
            // The archived project has no audit, so the reply holds a nil element.
            Assert.That(Site.Post(Svc + "QueryProjectComptroller", "{\"ITEMID\":\"" + Id("PROJECTBASEINFO", "PROJECTNUM", done) + "\",\"CONTRACTID\":\"" + contract + "\"}"), Does.Contain("nil=\"true\""), "no audit");

            // States come back in the order the projects were inserted.
            Assert.That(Xml(Site.Get(Svc + "GetProjectStateList?contractID=" + contract)).Descendants().Where(e => e.Name.LocalName == "ProjectState").Select(e => e.Value), Is.EqualTo(new[] { "施工中", "归档" }));
            // Only the 施工中 project counts as undone; the 归档 one does not.
            Assert.That(Xml(Site.Get(Svc + "GetContractUndoneProjectNum?contractID=" + contract)).Value, Is.EqualTo("1"));
            // A JSON body of null has nothing to query by, so the call must fail instead of
            // returning 200.
            using (var none = Site.Send("POST", Svc + "QueryProjectComptroller", "null"))
                Assert.That((int)none.StatusCode, Is.Not.EqualTo(200), "no body to query by");
        }
    }
}
