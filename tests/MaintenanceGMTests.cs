/*
 * Puts four return visits for a freshly named repair person into 管道小修事件工单表 and asks
 * GetUserSatisfactionInfo three times: once for a year, once for a month and once for a range of
 * days. Each time it checks that person's counts by result. Person is the shared check for every
 * reply: the status must be "0000", the list must end with the 总计 row, and exactly one row must
 * belong to the person. Each reply counts all four inserted rows, so any leftovers under the same
 * name are deleted before the inserts. A final request passes a dateTo that is no date and must
 * not come back as HTTP 200.
 */
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 166 MapgisCity_Maintenance_GM (Services/MapgisCity_Maintenance_GM/REST/CaseManageREST.svc): the repair men's return visits
    /// counted by their result over a year, a month or a range of days, on work orders of 管道小修事件工单表 the test puts in.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MaintenanceGMTests
    {
        private const string Svc = "/Services/MapgisCity_Maintenance_GM/REST/CaseManageREST.svc/";

        /// <summary>
        /// Fails with the reply's errMsg as the message unless statusCode is "0000". It also fails
        /// unless the last maintenancePerson is the 总计 total row. Single then demands exactly one
        /// row for the person, so duplicate or missing rows fail here.
        /// </summary>
        private static XElement Person(string query, string person)
        {
            XElement answer = Xml(Site.Get(Svc + "Statistics/GetUserSatisfactionInfo?" + query));
            Assert.That(V(answer, "statusCode"), Is.EqualTo("0000"), V(answer, "errMsg"));
            Assert.That(All(answer, "maintenancePerson").Last().Value, Is.EqualTo("总计"));
            return All(answer, "UserSatisfactionInfo").Single(p => V(p, "maintenancePerson") == person);
        }

        [Test]
        public void VisitsAreCountedByResultOverTheTimeAsked()
        {
            string person = ProjectFlowData.Unique("维修");
            // Removes rows left under this name by an earlier run, so the counts below start from
            // the four visits alone.
            WorkflowData.Execute("DELETE FROM 管道小修事件工单表 WHERE 维修人员 = @p0", person);
            foreach (var visit in new[] { new[] { "非常满意", "2031-03-05 10:00:00" }, new[] { "满意", "2031-03-31 18:00:00" },
                                          new[] { "满意", "2031-04-01 09:00:00" }, new[] { "不满意", "2032-01-02 09:00:00" } })
                WorkflowData.Execute("INSERT INTO 管道小修事件工单表 (维修人员, 回访结果, 回访时间) VALUES (@p0, @p1, @p2)", person, visit[0], visit[1]);

            // Worked example: of the four visits, three fall in 2031 (one 非常满意 and two 满意). The
            // 不满意 visit falls in the next year, so the counts read 1, 2, 0 and the sum is 3.
            XElement year = Person("year=2031&month=&dateFrom=&dateTo=", person);
            Assert.That(new[] { V(year, "verySatisfaction"), V(year, "Satisfaction"), V(year, "noSatisfaction"), V(year, "sum") },
                Is.EqualTo(new[] { "1", "2", "0", "3" }));
            // Month 03 keeps only the first two visits. The visit on the next month's first day
            // drops out, which leaves one 满意 and a sum of 2.
            XElement month = Person("year=2031&month=03&dateFrom=&dateTo=", person);
            Assert.That(new[] { V(month, "Satisfaction"), V(month, "sum") }, Is.EqualTo(new[] { "1", "2" }));
            // The range runs from the day of the evening 满意 visit to the day of the 不满意 visit. The
            // 18:00 visit on the first day and the 09:00 visit on the last day both count, so each
            // bound day must be covered whole. That gives 0, 2, 1.
            XElement days = Person("year=&month=&dateFrom=2031-03-31&dateTo=2032-01-02", person);
            Assert.That(new[] { V(days, "verySatisfaction"), V(days, "Satisfaction"), V(days, "noSatisfaction") }, Is.EqualTo(new[] { "0", "2", "1" }), "the last day counted whole");

            // The response is disposed by the using block; only its status code matters here.
            using (var response = Site.Send("GET", Svc + "Statistics/GetUserSatisfactionInfo?year=&month=&dateFrom=&dateTo=not-a-date"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK), "a day that is no date");
        }
    }
}
