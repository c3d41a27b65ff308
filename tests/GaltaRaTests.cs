/*
 * Checks the galtara project-management figures over HTTP, using the V and All helpers imported
 * from PatrolServiceTests by the static using. One test checks how a period is split into months
 * and the two period guards. The other creates a user and a patroller row, posts one trace through
 * the patrol standard service and reads that day's location back, then checks that a blank
 * patroller ID is refused.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 089's patrol figures (rest/services/galtara.svc): the months of a period, and a patroller's locations of a day
    /// (the traces 181's handset reports, through 319's trace history) on the online maps' offset grid.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class GaltaRaTests
    {
        private const string Svc = "/rest/services/galtara.svc/projectManage/";

        private static XElement Call(string query)
        {
            // Every answer is parsed as XML; a non-XML body throws here.
            return XElement.Parse(Site.Get(Svc + query));
        }

        [Test]
        public void APeriodIsReportedMonthByMonthAndOneThatEndsBeforeItStartsIsRefused()
        {
            XElement rates = Call("getTimelyRate?timeStart=2031-01-01&timeEnd=2031-02-01");
            Assert.That(V(rates, "statusCode"), Is.EqualTo("1"));
            // Each month runs from its first day to its last, so a period ending on the first of
            // February still yields the whole of that month, ending on the 28th because 2031 is
            // not a leap year.
            Assert.That(All(rates, "values").Select(v => V(v, "time")), Is.EqualTo(new[] { "2031-01-01 2031-01-31", "2031-02-01 2031-02-28" }));
            // Start after end is refused with statusCode "0" and a message, not with an exception.
            XElement refused = Call("getCaseNum?timeStart=2031-03-01&timeEnd=2031-02-01");
            Assert.That(V(refused, "statusCode"), Is.EqualTo("0"));
            Assert.That(V(refused, "errMsg"), Is.EqualTo("开始时间timeStart要小于结束时间timeEnd！"));
            // January to September spans more than seven months, so it is refused.
            Assert.That(V(Call("getCaseNum?timeStart=2031-01-01&timeEnd=2031-09-01"), "errMsg"), Is.EqualTo("查询时间最大跨度7个月！"));
        }

        [Test]
        public void APatrollersLocationsOfTheDayAreOffsetForTheOnlineMapsAndAPatrollerMustBeNamed()
        {
            // A unique name lets MAX(用户ID) below pick out this user's new row.
            string name = ProjectFlowData.Unique("位置");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p0)", name);
            int user = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(用户ID) FROM FLOW_USERS WHERE 名称 = @p0", name));
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (@p0, 0, 1)", user);
            string day = DateTime.Today.ToString("yyyy-MM-dd");
            // One trace at 08:00 today, sent with both plane X/Y and longitude/latitude.
            Site.Post("/MapGISCitySvr_Patrol_Standard.Common/PatrolStandardRest.svc/BatchReportTrace?userID=" + user + "&version=v4",
                "[{\"ReportTime\":\"" + day + " 08:00:00\",\"X\":10,\"Y\":20,\"Longitude\":120.1,\"Latitude\":30.2,\"Provider\":\"GPS\",\"Accuracy\":5}]");
            XElement located = Call("GetPatrolerLocations?patrolId=" + user + "&date=" + day);
            Assert.That(V(located, "statusCode"), Is.EqualTo("1"));
            // Single requires exactly one location for the day; its pos text is split at the comma
            // into two numbers.
            double[] pos = All(located, "PatrolLocation").Select(p => V(p, "pos")).Single().Split(',').Select(double.Parse).ToArray();
            // The offset grid moves a point near Hangzhou a few hundred metres: latitude first, as the converter answers.
            Assert.That(pos[0], Is.EqualTo(30.2).Within(0.01).And.Not.EqualTo(30.2));
            Assert.That(pos[1], Is.EqualTo(120.1).Within(0.01).And.Not.EqualTo(120.1));
            // A blank patrolId is refused with statusCode "0" and this message.
            XElement refused = Call("GetPatrolerLocations?patrolId=&date=" + day);
            Assert.That(V(refused, "statusCode"), Is.EqualTo("0"));
            Assert.That(V(refused, "errMsg"), Is.EqualTo("查找用户的patrolId不能为空！"));
        }
    }
}
