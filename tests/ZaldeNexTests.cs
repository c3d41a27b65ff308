/*
 * Checks the zaldenex service's patrol statistics against rows the fixture seeds itself: two
 * station companies, three patrollers with their states, daily valid-mileage records and patrol
 * tasks. The one-time setup runs the teardown first, so leftovers of an interrupted run cannot
 * double any count, and then inserts everything. The tests only read through the service, so they
 * share the seeded rows and can run in any order.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 092_CityServerZaldeNex at rest/services/zaldenex.svc: the patrol statistics of the stations' companies
    /// (站点_…公司 groups): their patrollers on line, their valid mileage (in all and by month) and their
    /// tasks' arrival rate, on users, patrollers, daily statistics and tasks the tests put in.
    /// </summary>
    [TestFixture]
    public class ZaldeNexTests
    {
        const string Svc = "zaldenex";
        const string Station = "站点_ZN甲公司", Other = "站点_ZN乙公司";
        /// <summary>
        /// User and group IDs share numbers but live in different tables; Remove deletes by exactly
        /// these IDs, so they must not clash with other fixtures' rows.
        /// </summary>
        const int UserA = 9201, UserB = 9202, UserC = 9203, GroupA = 9201, GroupB = 9202;

        static JToken Get(string operation)
        {
            return JsonService.Get(Svc, operation);
        }

        [OneTimeSetUp]
        public void Patrollers()
        {
            // Clears whatever an earlier run left, so the inserts below meet no duplicates.
            Remove();
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, @p1, 2), (@p2, @p3, 2)", GroupA, Station, GroupB, Other);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'巡线甲'), (@p1, N'巡线乙'), (@p2, N'巡线丙')", UserA, UserB, UserC);
            // @p3 and @p4 are reused: 甲 and 乙 belong to the first company and 丙 alone to the
            // second, which is how mileage and tasks reach a company.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p3), (@p1, @p3), (@p2, @p4)", UserA, UserB, UserC, GroupA, GroupB);
            WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, STATE) VALUES (@p0, 1), (@p1, 0), (@p2, 1)", UserA, UserB, UserC);
            // Valid mileage in the unit the service divides twice by a thousand.
            WorkflowData.Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 有效里程) VALUES (@p0, '2031-03-05', 2500000), (@p1, '2031-03-20', 1500000), (@p0, '2031-05-01', 1000000), (@p2, '2031-03-06', 7000000)", UserA, UserB, UserC);
            // Tasks name their patrollers by name between commas rather than by ID, and the tests
            // expect each task to count for the company of the user with that name; 丙's task has
            // IsExist 0.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK (Name, StartTime, EndTime, UserNames, ArriveSum, TotalSum, IsExist) VALUES (N'ZN任务1', '2031-03-01', '2031-03-31', N',巡线甲,', 3, 4, 1), (N'ZN任务2', '2031-03-10', '2031-03-12', N',巡线乙,', 1, 4, 1), (N'ZN任务3', '2031-03-10', '2031-03-12', N',巡线丙,', 2, 2, 0)");
        }

        [OneTimeTearDown]
        public void Remove()
        {
            // Deletes by the fixed IDs and by the ZN任务 name prefix, so running it before the
            // inserts does nothing harmful when the tables hold none of these rows.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1, @p2); DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1, @p2); DELETE FROM PATROLMAN WHERE USERID IN (@p0, @p1, @p2); DELETE FROM PATROLSTATISTICS WHERE 用户编号 IN (@p0, @p1, @p2)", UserA, UserB, UserC);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1); DELETE FROM CIV_PATROL_TASK WHERE Name LIKE N'ZN任务%'", GroupA, GroupB);
        }

        [Test]
        public void AStationsPatrollersAreCountedByTheirState()
        {
            JToken answer = Get("GetOnlineManStaticInfo?station=" + JsonService.Q(Station));
            // The first company has 甲 in state 1 and 乙 in state 0, one patroller each, and the
            // expected order puts state 1 first; an unknown station gives an empty list, not an
            // error.
            Assert.That(answer["getMe"].Select(i => (string)i["Name"] + ":" + (string)i["State"] + ":" + (int)i["Num"]), Is.EqualTo(new[] { Station + ":1:1", Station + ":0:1" }));
            Assert.That(Get("GetOnlineManStaticInfo?station=" + JsonService.Q("站点_ZN无此公司"))["getMe"], Is.Empty);
        }

        [Test]
        public void TheValidMileageIsSummedByCompanyAndByMonth()
        {
            JToken range = Get("GetRangeStaticInfo?dateFrom=2031-03-01&dateTo=2031-03-31")["getMe"];
            // March for the first company: 2500000 + 1500000 = 4000000, divided by 1000 twice,
            // gives 4.0, and 甲's May record falls outside the range; the second company's 7000000
            // gives 7.0.
            Assert.That((double)range.Single(i => (string)i["Name"] == Station)["Num"], Is.EqualTo(4.0));
            Assert.That((double)range.Single(i => (string)i["Name"] == Other)["Num"], Is.EqualTo(7.0));

            JToken months = Get("GetStationRangeStaticInfo?station=" + JsonService.Q(Station) + "&year=2031")["getMe"];
            // Months without mileage still come back as rows with 0, so only the non-zero months
            // are compared: March 4 and May 1.
            Assert.That(months.Select(i => (string)i["Name"] + "=" + (double)i["Num"]).Where(m => !m.EndsWith("=0")), Is.EqualTo(new[] { "3月=4", "5月=1" }));
            Assert.That(Get("GetStationRangeStaticInfo?station=" + JsonService.Q(Station) + "&year=2030")["getMe"].All(i => (double)i["Num"] == 0), "no mileage that year");
        }

        [Test]
        public void TheArrivalRateOfAStationsTasksLeavesOutTasksNoLongerThere()
        {
            JToken rate = Get("GetArriveStaticInfo?station=" + JsonService.Q(Station) + "&dateFrom=2031-03-01&dateTo=2031-03-31")["getMe"];
            // The first company's arrivals over totals, (3 + 1) / (4 + 4), give 50, a percentage.
            Assert.That(rate.Select(i => (string)i["Name"] + "=" + (double)i["Num"]), Is.EqualTo(new[] { Station + "=50" }));
            Assert.That(Get("GetArriveStaticInfo?station=" + JsonService.Q(Other) + "&dateFrom=2031-03-01&dateTo=2031-03-31")["getMe"], Is.Empty, "丙's task is removed");
        }
    }
}
