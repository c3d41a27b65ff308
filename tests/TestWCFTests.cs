using System;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 329's test and maintenance service (Services/Peldavia_RalteTecCitySvr_TestWCF/REST/TestWCFREST.svc): whether the
    /// service runs, and the patrol data it mends (each patroller's last position, PATROLPOSITON).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TestWCFTests
    {
        private const string Svc = "/Services/Peldavia_RalteTecCitySvr_TestWCF/REST/TestWCFREST.svc/";

        [Test]
        public void TheServiceAnswersThatItRunsAndIsUp()
        {
            Assert.That(XElement.Parse(Site.Get(Svc + "TestWCF")).Value, Is.EqualTo("True"));
            Assert.That(OldMapService.Find(XElement.Parse(Site.Get(Svc + "health")), "status").Value, Is.EqualTo("UP"));
        }

        [Test]
        public void APatrollersPositionsAreMendedToTheirLatest()
        {
            WorkflowData.Execute("DELETE FROM PATROLPOSITON WHERE PATROLERID IN (93291, 93292)");
            WorkflowData.Execute("INSERT INTO PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (93291, '2024-03-01 08:00:00', '1,1'), "
                + "(93291, '2024-03-01 10:00:00', '3,3'), (93291, '2024-03-01 09:00:00', '2,2'), (93292, '2024-03-01 08:00:00', '7,7')");
            try
            {
                Assert.That(XElement.Parse(Site.Get(Svc + "CorrectPatrolPosition")).Value, Is.EqualTo("ok"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PATROLPOSITON WHERE PATROLERID = 93291"), Is.EqualTo(1));
                Assert.That(WorkflowData.Scalar("SELECT PATROLPOSITION FROM PATROLPOSITON WHERE PATROLERID = 93291"), Is.EqualTo("3,3"));
                Assert.That(WorkflowData.Scalar("SELECT PATROLPOSITION FROM PATROLPOSITON WHERE PATROLERID = 93292"), Is.EqualTo("7,7"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM PATROLPOSITON WHERE PATROLERID IN (93291, 93292)");
            }
        }
    }
}
