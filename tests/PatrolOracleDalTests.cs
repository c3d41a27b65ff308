/*
 * Calls the patrol service's Oracle data-access class directly in the test process, with no HTTP
 * in between. Rows are seeded through OracleData, and the class's returned values and read-back
 * results are checked. One test covers listing patrol men together with their workflow user and
 * renaming them. The other covers messages, free SQL, patrol state and stored error time spans.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using OracleComOpr = Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.OracleDAL.ComOpr;

namespace CityInterface.Tests
{
    /// <summary>
    /// 296's Oracle DAL of the patrol service, which the program makes when its DBDAL setting names DatabaseOper.OracleDAL (the
    /// program runs on 297's SQL Server DAL): called in the test process on the Oracle stand-in (OracleConnectionString, CITYORA),
    /// for its jobs in plain SQL: the patrol men listed and changed, messages sent, SQL run, a patrol man's state and track gaps.
    /// </summary>
    [TestFixture]
    public class PatrolOracleDalTests
    {
        [Test]
        public void PatrolMenAreListedAndRenamedWithTheirUser()
        {
            var dal = new OracleComOpr();
            // The same random number serves as the FLOW_USERS user id and the PATROLMEN id, which
            // is how the listing pairs them and returns the login name.
            int man = new Random().Next(8900000, 8999999);
            OracleData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (:p0, :p1, :p2)", man, "巡检员", "xj" + man);
            OracleData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, PATROLDETAIL, EXIST, DEPARTMENT) VALUES (:p0, 0, :p1, 'd', 1, :p2)", man, "巡检员", "一队");
            PatrolMenMod listed = dal.GetPatrolMen().Single(m => m.PTMen_ID == man);
            Assert.That(new[] { listed.StrPTMen_Logname, listed.PTMen_Name, listed.PTMen_Dept }, Is.EqualTo(new[] { "xj" + man, "巡检员", "一队" }));

            // Only the id and the new name are set; the rename is read back through a fresh
            // listing.
            Assert.That(dal.EditPatrolMen(new PatrolMenMod { PTMen_ID = man, PTMen_Name = "巡检员改" }), Is.True);
            Assert.That(dal.GetPatrolMen().Single(m => m.PTMen_ID == man).PTMen_Name, Is.EqualTo("巡检员改"));
            // An id with no row changes nothing, and EditPatrolMen reports false.
            Assert.That(dal.EditPatrolMen(new PatrolMenMod { PTMen_ID = -1, PTMen_Name = "x" }), Is.False, "no such patrol man");
        }

        [Test]
        public void MessagesSqlStateAndTrackGapsAreKept()
        {
            var dal = new OracleComOpr();
            int man = new Random().Next(8800000, 8899999);
            string text = ProjectFlowData.Unique("到桥头");
            // SendPatrolMessage returns the count of rows written, one for a single message.
            Assert.That(dal.SendPatrolMessage(new PatrolMessage { NUserId = man, StrDetail = text }), Is.EqualTo(1));
            string select = "SELECT MSG_DETAIL FROM PATROLSHORTMESSAGE WHERE PATROLERID = " + man;
            Assert.That(XElement.Parse(dal.GetXmlDataSet(select)).Descendants("MSG_DETAIL").Single().Value, Is.EqualTo(text));
            // A query matching no rows gives an empty string rather than an empty XML document.
            Assert.That(dal.GetXmlDataSet(select + " AND 1 = 0"), Is.Empty);
            Assert.That(dal.GetOpeResult("UPDATE PATROLSHORTMESSAGE SET ISGET = 1 WHERE PATROLERID = " + man), Is.EqualTo(1));
            // A statement that fails gives 0 from GetOpeResult instead of throwing.
            Assert.That(dal.GetOpeResult("UPDATE NOSUCHTABLE SET A = 1"), Is.EqualTo(0));

            OracleData.Execute("INSERT INTO PATROLSTATE (PATROLERID, PATROLERSTATE) VALUES (:p0, 1)", man);
            // State is true for the man whose row holds 1 and false for an id with no row.
            Assert.That(new[] { dal.GetPatrolState(man), dal.GetPatrolState(-1) }, Is.EqualTo(new[] { true, false }));

            // The single :p0 fills both the error id and the patrol man column.
            OracleData.Execute("INSERT INTO PATROLERROR (PATROLERRID, PATROLERID, ERRTIMESTART, ERRTIMEEND) VALUES (:p0, :p0, :p1, :p2)",
                man, new DateTime(2030, 5, 1, 9, 0, 0), new DateTime(2030, 5, 1, 9, 30, 0));
            // Both bounds name the same day, yet the span inside it is returned, so that day is
            // searched in full. A range of later days finds nothing.
            var gaps = dal.GetHisError(man, new DateTime(2030, 5, 1), new DateTime(2030, 5, 1));
            // Each gap is a start-to-end pair, compared through the string forms of both times.
            Assert.That(gaps.Select(g => g.Key + "-" + g.Value), Is.EqualTo(new[] { new DateTime(2030, 5, 1, 9, 0, 0) + "-" + new DateTime(2030, 5, 1, 9, 30, 0) }));
            Assert.That(dal.GetHisError(man, new DateTime(2030, 5, 2), new DateTime(2030, 5, 3)), Is.Empty);
        }
    }
}
