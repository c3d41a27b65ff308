/*
 * Checks the revenue, hotline and patrol statistics of the melvevel service against rows the
 * fixture writes itself, all keyed by an MV prefix or the MV-S1 sensor. The one-time setup first
 * runs the teardown, then seeds three meters, their billed monthly use and four hourly readings.
 * The hotline and patrol tests add their own event rows, and the shared teardown deletes all of
 * it. Every call goes through Get, which names the service once. Answers are JSON with rows under
 * getMe, and a refused query reports its statusCode under say.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 093_CityServerMelveVel at rest/services/melvevel.svc: the revenue statistics (sales of a month by the
    /// meters' classes, the meters by class, supply against sale and charges by month with the figures entered
    /// by hand), the hotline events' statistics and a patroller's reports by content, on meters, monthly use,
    /// hourly readings and events the tests put in (months of 2037, meters and events of their own).
    /// </summary>
    [TestFixture]
    public class MelveVelTests
    {
        /// <summary>
        /// Only the service's name; Get hands it with the operation path to JsonService.
        /// </summary>
        const string Svc = "melvevel";

        static JToken Get(string operation)
        {
            return JsonService.Get(Svc, operation);
        }

        [OneTimeSetUp]
        public void Revenue()
        {
            // Clearing first lets the fixture start over after a run that stopped before its
            // teardown; otherwise the inserts below would add second copies of the same meters and
            // months.
            Remove();
            // MV3 has an empty 用户性质, which is what keeps its use out of the MV机关 sales figure.
            WorkflowData.Execute("INSERT INTO WaterMeterData (GS, 用户分类, 用户性质, 交款方式, 用户状态) VALUES ('MV1', N'MV季度用户', N'MV机关', N'MV托收', N'MV销户'), ('MV2', N'MV季度用户', N'MV机关', N'MV托收', N'MV销户'), ('MV3', N'MV年度用户', '', N'MV托收', N'MV销户')");
            // Billed in the month after the use: R1 2037-04 is March's use.
            WorkflowData.Execute("INSERT INTO WaterMeterMonthUseData (GS, R1, YSL, XZJE, 滞纳金) VALUES ('MV1', '2037-04', 30, 90, 10), ('MV2', '2037-04', 20, 60, 0), ('MV3', '2037-04', 5, 15, 0), ('MV1', '2037-05', 7, 21, 1)");
            // Two readings fall inside the first month of use and two inside the next, so each
            // month has a first and a last reading of its own.
            WorkflowData.Execute("INSERT INTO HourCacheData (SensorID, PT, PV) VALUES ('MV-S1', '2037-03-01 01:00', 1000), ('MV-S1', '2037-03-31 23:00', 1080), ('MV-S1', '2037-04-02 01:00', 1100), ('MV-S1', '2037-04-30 01:00', 1110)");
        }

        [OneTimeTearDown]
        public void Remove()
        {
            // Deletes by the MV prefix and the one sensor only, so other rows in these shared
            // tables stay.
            WorkflowData.Execute("DELETE FROM WaterMeterData WHERE GS LIKE 'MV%'; DELETE FROM WaterMeterMonthUseData WHERE GS LIKE 'MV%'; DELETE FROM HourCacheData WHERE SensorID = 'MV-S1'");
            WorkflowData.Execute("DELETE FROM 热线上报事件表 WHERE 事件编号 LIKE 'MV%'; DELETE FROM 巡检上报事件表 WHERE 事件编号 LIKE 'MV%'");
            // The service makes the table of the figures entered by hand on first use.
            try { WorkflowData.Execute("DELETE FROM SupplySaleWaterVolume WHERE Date LIKE '2037-%'"); } catch (System.Data.SqlClient.SqlException) { }
        }

        /// <summary>
        /// Finds the one item of a name/value list with the given name; Single throws when the name
        /// is absent or appears twice, so the test fails rather than reading a wrong row.
        /// </summary>
        static double Value(JToken items, string name)
        {
            return (double)items.Single(i => (string)i["name"] == name)["value"];
        }

        [Test]
        public void AMonthsSalesAndTheMetersAreCountedByTheirClasses()
        {
            JToken sales = Get("melvevel/GetSaleChartAnalysisData?date=2037-03-01")["getMe"][0];
            // 30 + 20 from MV1 and MV2, the two meters of that class billed the month after; MV1's
            // 7, billed a month later still, is left out.
            Assert.That(Value(sales["saleInfoByUseType"], "MV季度用户"), Is.EqualTo(50));
            Assert.That(Value(sales["saleInfoByUseType"], "MV年度用户"), Is.EqualTo(5));
            // 50 and not 55: MV3's 5 has no 用户性质, so it is not counted under MV机关.
            Assert.That(Value(sales["saleInfoByUserproperties"], "MV机关"), Is.EqualTo(50));
            Assert.That(Value(sales["saleInfoByUseType"], "后付费用户"), Is.EqualTo(0), "the seeded classes stay");
            JToken none = Get("melvevel/GetSaleChartAnalysisData?date=2037-01-01")["getMe"][0];
            // With nothing billed, only the three built-in classes come back, in this order.
            Assert.That(none["saleInfoByUseType"].Select(i => (string)i["name"]), Is.EqualTo(new[] { "后付费用户", "预付费用户", "智能卡用户" }), "no use billed that month");

            // Counts meters, not use: all three seeded meters, whatever their months.
            JToken meters = Get("melvevel/GetMeterChartAnalysisData")["getMe"][0];
            Assert.That(Value(meters["userInfoByUseType"], "MV季度用户"), Is.EqualTo(2));
            Assert.That(Value(meters["meterInfoByPaymentMethod"], "MV托收"), Is.EqualTo(3));
            Assert.That(Value(meters["meterInfoByUserState"], "MV销户"), Is.EqualTo(3));
        }

        [Test]
        public void SupplyIsTheSensorsRiseAndTheHandEnteredFiguresTakeItsPlace()
        {
            string query = "melvevel/GetTableAnalysisData?startDate=2037-03-01&endDate=2037-04-30&supplySensorIDs=MV-S1";
            JToken months = Get(query)["getMe"];
            JToken march = months.Single(m => (string)m["date"] == "2037-03");
            // The supply is the sensor's rise within the month: 1080 - 1000 = 80; the next month's
            // readings play no part.
            Assert.That((double)march["supply"], Is.EqualTo(80));
            // 30 + 20 + 5, the three meters billed for that month of use.
            Assert.That((double)march["sale"], Is.EqualTo(55));
            // (supply - sale) / supply = (80 - 55) / 80 = 0.3125, answered as text with a percent
            // sign.
            Assert.That((string)march["waterRate"], Is.EqualTo("31.25%"));
            // 90 + 60 + 15 from the XZJE column.
            Assert.That((double)march["shouldCharge"], Is.EqualTo(165));
            // Equals the 165 less the 10 in MV1's 滞纳金 column.
            Assert.That((double)march["actualCharge"], Is.EqualTo(155));

            // Stores hand figures for the month; the second call for the same month must overwrite
            // rather than add, which the next query checks.
            Assert.That((string)Get("melvevel/UpdateSupplySaleWaterVolum?date=2037-03&supply=100&sale=60")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("melvevel/UpdateSupplySaleWaterVolum?date=2037-03&supply=110&sale=66")["statusCode"], Is.EqualTo("0000"));
            march = Get(query)["getMe"].Single(m => (string)m["date"] == "2037-03");
            // The stored pair takes the place of both the sensor's rise and the billed sale, and
            // only the later pair shows.
            Assert.That((double)march["supply"] + "/" + (double)march["sale"], Is.EqualTo("110/66"), "the month's figures replaced, once");

            // A supply that is no number is refused with -1004.
            Assert.That((string)Get("melvevel/UpdateSupplySaleWaterVolum?date=2037-03&supply=abc&sale=60")["statusCode"], Is.EqualTo("-1004"));
            // A start after the end is refused as a whole, with -1001 under say.
            JToken backwards = Get("melvevel/GetTableAnalysisData?startDate=2037-04-30&endDate=2037-03-01&supplySensorIDs=MV-S1");
            Assert.That((string)backwards["say"]["statusCode"], Is.EqualTo("-1001"));
        }

        [Test]
        public void TheHotlineEventsAreCountedByMonthTypeAndRating()
        {
            // H4 is marked deleted, while H1 has NULL in 是否删除 and is still expected to count; H2
            // at 23:00 on its month's last day still belongs to that month.
            WorkflowData.Execute("INSERT INTO 热线上报事件表 (事件编号, 上报时间, 事件类型, 反映区域, 满意度, 是否删除) VALUES ('MV-H1', '2037-02-03 08:00', N'MV漏水', N'MV东区', N'满意', NULL), ('MV-H2', '2037-02-28 23:00', N'MV漏水', N'MV西区', NULL, 0), ('MV-H3', '2037-07-01', N'MV水压', N'MV东区', N'不满意', 0), ('MV-H4', '2037-02-10', N'MV漏水', N'MV东区', N'满意', 1)");
            JToken months = Get("HotlineStatistics/GetEventNumByYear?year=2037")["getMe"];
            // One count per month, the first month first: two in the second month (H1, H2), one in
            // the seventh (H3), with H4 left out.
            Assert.That(months.Select(m => (int)m["count"]), Is.EqualTo(new[] { 0, 2, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0 }));

            // The type parameter picks the grouping; the deleted H4 is not in the 漏水 count of 2.
            JToken types = Get("HotlineStatistics/GetHotlineTypeNum?type=" + JsonService.Q("事件类别") + "&startDate=2037-01-01&endDate=2037-12-31")["getMe"];
            Assert.That(types.Select(t => (string)t["name"] + "=" + (int)t["count"]), Is.EqualTo(new[] { "MV水压=1", "MV漏水=2" }));
            JToken areas = Get("HotlineStatistics/GetHotlineTypeNum?type=" + JsonService.Q("区域") + "&startDate=2037-01-01&endDate=2037-12-31")["getMe"];
            Assert.That(areas.Select(t => (string)t["name"] + "=" + (int)t["count"]), Is.EqualTo(new[] { "MV东区=2", "MV西区=1" }));

            JToken rated = Get("HotlineStatistics/GetSatisfactionNum?startDate=2037-01-01&endDate=2037-12-31")["getMe"][0];
            // 2 matches the rows that carry a rating (H1, H3), and 3 all undeleted rows, the
            // unrated H2 included.
            Assert.That((int)rated["count"] + "/" + (int)rated["totalNum"], Is.EqualTo("2/3"));
        }

        [Test]
        public void APatrollersReportsAreCountedByTheirContent()
        {
            // MV-P2 has empty content and NULL in 是否删除, and the four rows differ in status.
            WorkflowData.Execute("INSERT INTO 巡检上报事件表 (事件编号, 上报人名称, 上报时间, 事件内容, 事件状态, 是否删除) VALUES ('MV-P1', N'MV巡线员', '2037-06-01 09:00', N'井盖缺失', N'处理中', 0), ('MV-P2', N'MV巡线员', '2037-06-02 09:00', '', N'处理中', NULL), ('MV-P3', N'MV巡线员', '2037-06-02 10:00', N'井盖缺失', N'无效', 0), ('MV-P4', N'MV巡线员', '2037-06-02 11:00', N'井盖缺失', N'已处理', 0)");
            JToken answer = Get("StatisticManage/QueryOnePersonDetailEventInfo?userName=" + JsonService.Q("MV巡线员") + "&dateFrom=2037-06-01&dateTo=2037-06-02");
            // Empty content is counted under 无, and of the three 井盖缺失 rows only two are expected
            // in the count; the lines are sorted because the service's order is not asserted.
            Assert.That(answer["getMe"].Select(e => (string)e["EventType"] + "=" + (string)e["StatNum"]).OrderBy(s => s), Is.EqualTo(new[] { "井盖缺失=2", "无=1" }));
            JToken none = Get("StatisticManage/QueryOnePersonDetailEventInfo?userName=" + JsonService.Q("MV无此人") + "&dateFrom=2037-06-01&dateTo=2037-06-02");
            // A user with no reports gets statusCode 2002 under say instead of an empty list.
            Assert.That((string)none["say"]["statusCode"], Is.EqualTo("2002"));
        }
    }
}
