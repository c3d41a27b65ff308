/*
 * Tests the project plan REST service and also holds the XML helpers V, All and Xml, which the
 * other fixtures import with using static. Plans wraps the list query with fixed paging and checks
 * that totalRcdNum equals the number of rows returned, and Handle posts create and edit bodies.
 * One test registers a plan as a project on the flow that ProjectFlowData.Ensure sets up.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 110's project plans (Services/Peldavia_MapGISCitySvr_CityServer_ProjectPlan/REST/ProjectPlanREST.svc) through 279's
    /// ProjectPlan: plans made and edited, listed by their filters, their kinds from the dictionary, and a plan registered as a
    /// project of the flow 工程管理 (ProjectFlowData's).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectPlanTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_ProjectPlan/REST/ProjectPlanREST.svc/";

        /// <summary>
        /// Finds the first descendant at any depth whose local name matches, ignoring namespaces;
        /// First() throws if there is none, so a missing field fails the test.
        /// </summary>
        internal static string V(XElement e, string name)
        {
            return e.Descendants().First(c => c.Name.LocalName == name).Value;
        }

        /// <summary>
        /// Matches the same way as V but returns every match, or an empty array.
        /// </summary>
        internal static XElement[] All(XElement e, string name)
        {
            return e.Descendants().Where(c => c.Name.LocalName == name).ToArray();
        }

        /// <summary>
        /// XElement.Parse throws on text that is not well-formed XML, so a non-XML answer fails the
        /// test.
        /// </summary>
        internal static XElement Xml(string text)
        {
            return XElement.Parse(text);
        }

        /// <summary>
        /// The query comes first, then page 1 of size 10, newest ID first.
        /// </summary>
        private static XElement[] Plans(string query)
        {
            XElement answer = Xml(Site.Get(Svc + "ProjectPlan/?" + query + "&pageIndex=1&pageSize=10&sortFields=ID&direction=desc"));
            XElement[] plans = All(answer, "ProjectPlan");
            // This equality holds only while the filter matches at most 10 plans, so callers
            // filter by a unique name.
            Assert.That(V(answer, "totalRcdNum"), Is.EqualTo(plans.Length.ToString()));
            return plans;
        }

        private static string Handle(string body)
        {
            return Site.Post(Svc + "HandleProjectPlan", body);
        }

        [Test]
        public void PlansAreMadeEditedAndFoundByTheirFilters()
        {
            // Six hex characters of a GUID keep this plan's name apart from plans left by earlier
            // runs.
            string name = "计划" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.That(Handle("{\"Handle\":\"create\",\"PLANNAME\":\"" + name + "\",\"PLANYEAR\":\"2031\",\"PROJECTADDRESS\":\"东湖路\",\"COST\":\"12.5\"}"), Does.Contain("计划创建成功"));
            XElement plan = Plans("PlanName=" + Uri.EscapeDataString(name)).Single();
            // A new plan reads as not migrated, carries a "not yet registered" text in place of a
            // project number, and shows the archived text as its step.
            Assert.That(new[] { V(plan, "PLANYEAR"), V(plan, "MOVELOG"), V(plan, "projectNum"), V(plan, "activename") },
                Is.EqualTo(new[] { "2031", "未迁移", "该计划还未进行工程登记", "已归档" }));
            string id = V(plan, "ID");

            Assert.That(Handle("{\"Handle\":\"edit\",\"ID\":\"" + id + "\",\"PLANNAME\":\"" + name + "\",\"PLANYEAR\":\"2032\",\"PROJECTADDRESS\":\"西湖路\"}"), Does.Contain("计划保存成功"));
            // Both filters must match after the edit: the name, and the address containing 西湖.
            Assert.That(Plans("PlanName=" + Uri.EscapeDataString(name) + "&PlanAddress=" + Uri.EscapeDataString("西湖")).Select(p => V(p, "PLANYEAR")), Is.EqualTo(new[] { "2032" }));
            // The old year no longer matches anything.
            Assert.That(Plans("PlanName=" + Uri.EscapeDataString(name) + "&PlanYear=2031"), Is.Empty);

            // Editing ID -1 reports a save failure.
            Assert.That(Handle("{\"Handle\":\"edit\",\"ID\":\"-1\",\"PLANNAME\":\"无此计划\"}"), Does.Contain("计划保存失败"));
            // An unknown Handle value is answered with an unknown-service message.
            Assert.That(Handle("{\"Handle\":\"remove\",\"ID\":\"" + id + "\"}"), Does.Contain("不知名的服务"));
        }

        [Test]
        public void BigTypesAreTheDictionaryEntriesUnderNode32()
        {
            string kind = "大类" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Only entries whose PARENTID is 32 count as big types; the entry under 33 checks that
            // the filter really uses the parent.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, @p0, 32)", kind);
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, @p0, 33)", kind + "外");
            string[] kinds = All(Xml(Site.Get(Svc + "ProjectPlan/GetBigType")), "Value").Select(v => v.Value).ToArray();
            Assert.That(kinds, Does.Contain(kind));
            Assert.That(kinds, Does.Not.Contain(kind + "外"));
        }

        [Test]
        public void APlanIsRegisteredAsAProjectWithItsCase()
        {
            // The flow needs a first step 受理 for the new case to start at.
            ProjectFlowData.Ensure("工程管理", "受理", "审核");
            string name = "登记计划" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Handle("{\"Handle\":\"create\",\"PLANNAME\":\"" + name + "\",\"COST\":\"30\"}");
            string id = V(Plans("PlanName=" + Uri.EscapeDataString(name)).Single(), "ID");

            // Posting to ProjectPlan/{id} registers the plan; on success, msg carries the new case
            // number.
            XElement answer = Xml(Site.Post(Svc + "ProjectPlan/" + id, "{\"ID\":\"" + id + "\",\"UserID\":\"" + WorkflowData.UserA + "\",\"PLANNAME\":\"" + name + "\",\"Initiator\":\"测试甲\",\"COST\":\"30\"}"));
            Assert.That(V(answer, "success"), Is.EqualTo("true"));
            string caseNo = V(answer, "msg");
            Assert.That(WorkflowData.Scalar("SELECT 案件名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(name));
            XElement plan = Plans("PlanName=" + Uri.EscapeDataString(name)).Single();
            // The plan now reads as migrated, linked to the case and project name, at the flow's
            // first step.
            Assert.That(new[] { V(plan, "MOVELOG"), V(plan, "caseNum"), V(plan, "projectName"), V(plan, "activename") }, Is.EqualTo(new[] { "已迁移", caseNo, name, "受理" }));
            // The project number is PRJ- followed by the two-digit current year.
            Assert.That(V(plan, "projectNum"), Does.StartWith("PRJ-" + DateTime.Now.ToString("yy")));

            // A plan that does not exist gets the case-creation failure message.
            Assert.That(V(Xml(Site.Post(Svc + "ProjectPlan/0", "{\"ID\":\"-1\",\"UserID\":\"" + WorkflowData.UserA + "\",\"PLANNAME\":\"无此计划\"}")), "msg"), Is.EqualTo("创建案卷失败"), "no such plan");
        }
    }
}
