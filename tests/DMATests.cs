/*
 * Drives the district metered area web service end to end: each test writes its own rows through
 * WorkflowData, calls the service over HTTP through the Get, Post and Import helpers, and checks
 * the JSON that comes back. Area and Bind create areas and sensor bindings. Readings fills a day's
 * HIS table, and MeteredArea combines these into one area whose flows are known in advance. Unique
 * gives every area, sensor and station a fresh name, so tests can share tables without clashing.
 * The monthly tests instead clear their own year's rows and tables first, and they set again the
 * settings that take no area id, such as the night window and the month cycles.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 018_TaldaLor at rest/services/dma.svc: district metered areas, the sensors and meters bound to
    /// them, their flows and night flow, new leakage, the water balance, evaluation indexes and
    /// statistics, on rows each test puts in the database stand-in (which also holds the SCADA tables).
    /// </summary>
    [TestFixture]
    public class DMATests
    {
        /// <summary>
        /// The base path that every helper puts in front of an operation name.
        /// </summary>
        private const string Service = "/rest/services/dma.svc";

        /// <summary>
        /// Parses a GET reply as any JToken, because some operations answer with an array, others
        /// with an object, and some with null.
        /// </summary>
        private static JToken Get(string operation)
        {
            return JToken.Parse(Site.Get(Service + "/" + operation));
        }

        private static JObject Post(string operation, object body)
        {
            // A string body is sent unchanged, which the settings calls use for their
            // start=...&end=... text. Any other object is serialized to JSON. Both kinds go out
            // with text/plain as the content type.
            return JObject.Parse(Site.Post(Service + "/" + operation, body as string ?? JObject.FromObject(body).ToString(), "text/plain"));
        }

        private static string Q(string value)
        {
            // Escapes query values, which the Chinese names and the spaces and colons in
            // timestamps need.
            return Uri.EscapeDataString(value);
        }

        private static string Unique(string prefix)
        {
            // Eight hex digits of a new GUID make each name distinct, so rows left by earlier runs
            // never match a test's lookups.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static int Area(string name, int parent = -1, string geometry = null)
        {
            // A parent of -1 is sent for an area without a parent. Every area gets completion
            // status 完成, which the statistics test filters on, along with a pipe length of 1000
            // and 20 users.
            JObject added = Post("AddDMA", new { areaName = name, parentId = parent.ToString(), completionStatus = "完成", pipeLength = 1000.0, userNum = 20, geometry });
            // Fails the test at once and shows the service's errMsg, so callers can rely on the id
            // they get back.
            Assert.That((string)added["statusCode"], Is.EqualTo("0000"), (string)added["errMsg"]);
            // The new area's id comes back in info.
            return (int)added["info"];
        }

        private static string Bind(int area, string sensor, string type, string direct)
        {
            // Only the status code is returned, and callers assert on it themselves. The flow type
            // is always 瞬时 and the minimum value always 0.
            return (string)Get("DMABindSensor?dmaId=" + area + "&sensorId=" + sensor + "&type=" + Q(type) + "&meterDirect=" + Q(direct) + "&flowType=" + Q("瞬时") + "&minValue=0")["statusCode"];
        }

        /// <summary>Readings of a day in the SCADA's HISyyyyMMdd table: (sensor, time, value).</summary>
        private static void Readings(string day, params (string sensor, string time, double value)[] rows)
        {
            // Each day has its own table, so "2023-03-15" becomes HIS20230315.
            string table = "HIS" + day.Replace("-", "");
            // IF NOT EXISTS lets several calls for the same day add rows to one table, as when two
            // metered areas share 2023-03-17.
            WorkflowData.Execute("CREATE TABLE IF NOT EXISTS " + table + " (SensorID nvarchar(50), PT datetime, PV float)");
            // Each row's time is joined to the day to give a full timestamp, such as "2023-03-15
            // 02:00:00".
            foreach (var r in rows)
                WorkflowData.Execute("insert into " + table + "(SensorID,PT,PV) values(@p0,@p1,@p2)", r.sensor, day + " " + r.time, r.value);
        }

        private static (int area, string inlet, string outlet) MeteredArea(string day)
        {
            // The night window from 01:00 to 05:00 takes in the 02:00 and 04:00 readings and
            // leaves out the 12:00 one.
            Assert.That((string)Post("MnfTimeRangeSet", "start=01:00:00&end=05:00:00")["statusCode"], Is.EqualTo("0000"));
            int area = Area(Unique("流量区"));
            string inlet = Unique("I"), outlet = Unique("O");
            Assert.That(Bind(area, inlet, "流量", "入口"), Is.EqualTo("0000"));
            Assert.That(Bind(area, outlet, "流量", "出口"), Is.EqualTo("0000"));
            // Inlet less outlet gives 20 at 02:00, 13 at 04:00 and 60 at 12:00, the figures that
            // the flow and leakage tests assert.
            Readings(day, (inlet, "02:00:00", 30), (outlet, "02:00:00", 10), (inlet, "04:00:00", 25), (outlet, "04:00:00", 12),
                (inlet, "12:00:00", 80), (outlet, "12:00:00", 20));
            return (area, inlet, outlet);
        }

        [Test]
        public void AreasAreAddedEditedMovedAndDeleted()
        {
            string name = Unique("区");
            int root = Area(name), child = Area(Unique("子区"), root), other = Area(Unique("区"));
            JObject tree = (JObject)Get("GetDMAreasTree");
            // getMe holds the top-level areas, and the root must list only the child just added.
            JToken node = tree["getMe"].Single(a => (int)a["id"] == root);
            Assert.That(node["children"].Select(c => (int)c["id"]), Is.EqualTo(new[] { child }));

            // Renames the child, marks it 在建 and sets its pipe length to 5.5, while keeping the
            // same parent.
            JObject edited = Post("EditDMA", new { id = child.ToString(), areaName = name + "b", parentId = root.ToString(), completionStatus = "在建", pipeLength = 5.5 });
            Assert.That((string)edited["statusCode"], Is.EqualTo("0000"));
            JToken info = Get("QueryDMAInfo?dmaId=" + child);
            Assert.That((string)info["areaName"], Is.EqualTo(name + "b"));
            Assert.That((string)info["completionStatus"], Is.EqualTo("在建"));
            Assert.That((string)info["parentName"], Is.EqualTo(name));
            Assert.That(Get("QueryChildrenByParentID?parentid=" + root).Select(c => (double)c["pipeLength"]), Is.EqualTo(new[] { 5.5 }));

            // After the child moves under the other area, the root must have no children left.
            Assert.That((string)Get("DragDmaTree?dmaid=" + child + "&newParentID=" + other + "&dropIds=" + child)["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("QueryDMAInfo?dmaId=" + child)["parentId"], Is.EqualTo(other.ToString()));
            Assert.That(Get("QueryChildrenByParentID?parentid=" + root), Is.Empty);

            Assert.That((string)Get("DeleteDMA?dmaid=" + child)["statusCode"], Is.EqualTo("0000"));
            // A deleted area's info comes back as JSON null rather than as an error object.
            Assert.That(Get("QueryDMAInfo?dmaId=" + child).Type, Is.EqualTo(JTokenType.Null));
        }

        [Test]
        public void AreaChangesThatBreakTheTreeAreRefused()
        {
            int root = Area(Unique("区")), child = Area(Unique("子区"), root);
            // Each call is invalid in exactly one way: an empty name, a parent id that no area
            // has, an unknown id, the root moved under its own child, and the deletion of an
            // unknown area.
            Assert.That((string)Post("AddDMA", new { areaName = "" })["errMsg"], Is.EqualTo("区域名称不能为空"));
            Assert.That((string)Post("AddDMA", new { areaName = Unique("区"), parentId = "999999" })["errMsg"], Is.EqualTo("上级区域不存在"));
            Assert.That((string)Post("EditDMA", new { id = "999999", areaName = Unique("区") })["errMsg"], Is.EqualTo("区域不存在"));
            Assert.That((string)Get("DragDmaTree?dmaid=" + root + "&newParentID=" + child + "&dropIds=")["errMsg"], Is.EqualTo("不能移动到自身或下级区域下"));
            Assert.That((string)Get("DeleteDMA?dmaid=999999")["errMsg"], Is.EqualTo("区域不存在"));
        }

        [Test]
        public void SensorsAreBoundToAnAreaOnceAndShownWithTheirStation()
        {
            int area = Area(Unique("区"));
            string station = Unique("站"), sensor = Unique("S");
            // SCOPE_IDENTITY returns the new station's id in the same batch, and the sensor row
            // needs that id.
            int stationId = Convert.ToInt32(WorkflowData.Scalar("insert into station(Name,X,Y) values(@p0,1.5,2.5);select SCOPE_IDENTITY()", station));
            WorkflowData.Execute("insert into sensor(ID,Name,StationID,Unit) values(@p0,@p1,@p2,'m3/h')", sensor, "进口流量", stationId);
            // The cached hourly value 42.5 is what the monitor point must report as lastValue.
            WorkflowData.Execute("insert into hourcachedata(SensorID,PT,PV) values(@p0,'2023-01-01 08:00:00',42.5)", sensor);

            Assert.That(Bind(area, sensor, "流量", "入口"), Is.EqualTo("0000"));
            JToken bound = Get("QueryDMABindSensor?dmaId=" + area).Single();
            Assert.That((string)bound["stationName"], Is.EqualTo(station));
            Assert.That((string)bound["meterDirect"], Is.EqualTo("入口"));
            JToken point = Get("QueryDMAMonitorPoint?dmaIds=" + area).Single();
            // The monitor point carries the coordinates of the sensor's station.
            Assert.That((double)point["y"], Is.EqualTo(2.5));
            Assert.That((double)point["pSensor"][0]["lastValue"], Is.EqualTo(42.5));

            // The second binding is refused even though its other parameters are empty.
            Assert.That((string)Get("DMABindSensor?dmaId=" + area + "&sensorId=" + sensor + "&type=&meterDirect=&flowType=&minValue=")["errMsg"], Is.EqualTo("该传感器已绑定"));
            Assert.That((string)Get("DMAUnBindSensor?dmaId=" + area + "&sensorId=" + sensor)["statusCode"], Is.EqualTo("0000"));
            // Unbinding a second time finds nothing to remove.
            Assert.That((string)Get("DMAUnBindSensor?dmaId=" + area + "&sensorId=" + sensor)["errMsg"], Is.EqualTo("该传感器未绑定"));
            Assert.That(Get("QueryDMABindSensor?dmaId=" + area), Is.Empty);
        }

        [Test]
        public void AnAreasFlowIsItsInletLessItsOutlet()
        {
            var (area, _, _) = MeteredArea("2023-03-15");
            JToken day = Get("QueryDMADailyFlow?dmaid=" + area + "&from=2023-03-15&to=2023-03-16").Single();
            // maxFlow is the 60 at 12:00. mnfFlow is 13, the lower of the two night values 20 and
            // 13. avgFlow is (20 + 13 + 60) / 3 = 31.
            Assert.That((double)day["maxFlow"], Is.EqualTo(60));
            Assert.That((double)day["mnfFlow"], Is.EqualTo(13));
            Assert.That((double)day["avgFlow"], Is.EqualTo(31));
            var curve = Get("QueryDMAFlowCompareData?dmaid=" + area + "&compareDateStr=2023-03-15").Single(d => (string)d["Key"] == "2023-03-15")["Value"];
            Assert.That(curve.Select(c => (double)c["value"]), Is.EqualTo(new[] { 20.0, 13, 60 }));
            // The night minimum falls at 04:00 on the single day asked for, so that time is
            // counted once.
            Assert.That(Get("QueryDMAMnfTimeDis?dmaid=" + area + "&from=2023-03-15&to=2023-03-15").Select(d => (string)d["Key"] + "=" + (int)d["Value"]), Is.EqualTo(new[] { "04:00=1" }));
            // An area with no bound sensors yields no days at all.
            Assert.That(Get("QueryDMADailyFlow?dmaid=" + Area(Unique("区")) + "&from=2023-03-15&to=2023-03-15"), Is.Empty);
        }

        [Test]
        public void AFlowCurveOverTwoDaysReadsTheEndDaysReadings()
        {
            int area = Area(Unique("曲线区"));
            string sensor = Unique("F");
            Assert.That(Bind(area, sensor, "流量", "入口"), Is.EqualTo("0000"));
            Readings("2023-05-02", (sensor, "06:00:00", 7));
            // The range starts on 2023-05-01, but only 2023-05-02 has a table. Its single reading
            // at 06:00 lies inside the range and makes up the whole curve.
            var curve = Get("QueryDMAFlowCurve?dmaid=" + area + "&from=" + Q("2023-05-01 12:00:00") + "&to=" + Q("2023-05-02 08:00:00")).Single()["Value"];
            Assert.That(curve.Select(c => (double)c["value"]), Is.EqualTo(new[] { 7.0 }));
        }

        [Test]
        public void NightFlowAboveTheWarningLimitIsANewLeakage()
        {
            var (leaking, _, _) = MeteredArea("2023-03-17");
            var (quiet, _, _) = MeteredArea("2023-03-17");
            // Both areas have the same night flow of 13. That is above the leaking area's warning
            // value of 10 and below the quiet area's 15.
            Assert.That((string)Get("DMAMnfLimitSet?dmaid=" + leaking + "&warnValue=10&alarmValue=20")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("DMAMnfLimitSet?dmaid=" + quiet + "&warnValue=15&alarmValue=30")["statusCode"], Is.EqualTo("0000"));
            Assert.That((double)Get("GetMnfLimitValue?dmaid=" + quiet)["warnValue"], Is.EqualTo(15));

            // Runs the day's statistics before the night flow and leakage queries that follow.
            Assert.That((string)Get("DMADailyStatistics?date=2023-03-17")["statusCode"], Is.EqualTo("0000"));
            Assert.That((double)Get("QueryMnfFlowByID?dmaid=" + leaking + "&from=2023-03-17&to=2023-03-17").Single()["mnfFlow"], Is.EqualTo(13));
            var leaks = Get("QueryNewLeakageByDate?date=2023-03-17");
            JToken leak = leaks.Single(l => (string)l["id"] == leaking.ToString());
            // The night flow of 13 lies between the warning value 10 and the alarm value 20, and
            // pj is expected to be 1.
            Assert.That((int)leak["pj"], Is.EqualTo(1));
            Assert.That(leaks.Select(l => (string)l["id"]), Does.Not.Contain(quiet.ToString()));
        }

        [Test]
        public void NewLeakagesSinceADayAreListedWithoutAnEndDay()
        {
            string name = Unique("漏损区");
            int area = Area(name);
            // The alarm row is written directly, with a night flow of 25 that is over the alarm
            // value 20.
            WorkflowData.Execute("insert into CIV_DMA_MNF_ALARM(AreaID,Date,MNF,警告阈值,报警阈值) values(@p0,'2023-04-02',25,10,20)", area);
            // An empty to leaves the range open after 2023-04-01. Above the alarm limit pj is 2,
            // compared with 1 between the two limits in the test above.
            Assert.That((int)Get("QueryHisNewLeakage?name=" + Q(name) + "&from=2023-04-01&to=").Single()["pj"], Is.EqualTo(2));
        }

        [Test]
        public void EvaluationIndexLimitsAreSetAndRead()
        {
            string index = Unique("指标");
            Assert.That((string)Get("EvalIndexSet?name=" + Q(index) + "&limitAB=1&limitBC=2")["statusCode"], Is.EqualTo("0000"));
            // Setting the same name again replaces its limits.
            Assert.That((string)Get("EvalIndexSet?name=" + Q(index) + "&limitAB=3&limitBC=4.5")["statusCode"], Is.EqualTo("0000"));
            JToken read = Get("QueryEvalIndexByName?name=" + Q(index));
            Assert.That((double)read["limitAB"], Is.EqualTo(3));
            Assert.That((double)read["limitBC"], Is.EqualTo(4.5));
            // A limit that is not a number is refused.
            Assert.That((string)Get("EvalIndexSet?name=" + Q(index) + "&limitAB=x&limitBC=1")["errMsg"], Is.EqualTo("界限值无效"));
        }

        [Test]
        public void AWaterBalanceIsSavedWithItsLossWorkedOut()
        {
            int area = Area(Unique("区"));
            JObject saved = Post("SaveDMABalance", new { dmaid = area.ToString(), month = "2023-02", allSupportWater = 1000.0, meteringBillingWater = 600.0, unMeteringBillingWater = 100.0, meteringUnBillingWater = 50.0, creator = "u" });
            Assert.That((string)saved["statusCode"], Is.EqualTo("0000"), (string)saved["errMsg"]);
            JToken balance = Get("GetDMAWaterBalance?dmaid=" + area + "&queryMonth=2023-02")["getMe"].Single();
            // registerWater is 600 + 100 + 50 = 750, and lossWater is the supply less that amount:
            // 1000 - 750 = 250.
            Assert.That((double)balance["registerWater"], Is.EqualTo(750));
            Assert.That((double)balance["lossWater"], Is.EqualTo(250));
            // A save without a month is refused.
            Assert.That((string)Post("SaveDMABalance", new { dmaid = area.ToString() })["errMsg"], Is.EqualTo("区域和月份不能为空"));
        }

        [Test]
        public void MetersInsideTheAreasPolygonAreFound()
        {
            // The area is a 10 by 10 square running from 7000 to 7010 on both axes.
            int area = Area(Unique("区"), geometry: "{\"rings\":[[[7000,7000],[7010,7000],[7010,7010],[7000,7010]]]}");
            string inside = Unique("M"), outside = Unique("M");
            Assert.That((string)Get("AddLinkToGISMeterRelation?layerName=" + Q("水表") + "&deviceID=1&waterIDs=" + inside + "&x=7005&y=7005")["statusCode"], Is.EqualTo("0000"));
            // At x = 7020 this meter lies to the right of the square.
            Assert.That((string)Get("AddLinkToGISMeterRelation?layerName=" + Q("水表") + "&deviceID=2&waterIDs=" + outside + "&x=7020&y=7005")["statusCode"], Is.EqualTo("0000"));
            // Only the meter at 7005,7005 is reported.
            Assert.That((string)Get("FzPtInDMA?dmaid=" + area + "&relationTable=GISMeterRelation")["info"], Is.EqualTo(inside));
            // QueryUserNum answers with a bare number rather than JSON and is posted with an empty
            // body. One meter lies inside the area.
            Assert.That(double.Parse(Site.Post(Service + "/QueryUserNum?dmaid=" + area, "", "text/plain")), Is.EqualTo(1));
            // The area table is refused as a relation table.
            Assert.That((string)Get("FzPtInDMA?dmaid=" + area + "&relationTable=CIV_DMA_AREA")["errMsg"], Is.EqualTo("不支持的关系表"));
        }

        [Test]
        public void StatisticsCountAreasByLevelAndDescribeTheirSensors()
        {
            string name = Unique("统计区");
            int root = Area(name);
            Area(Unique("子区"), root);
            Assert.That(Bind(root, Unique("P"), "压力", "入口"), Is.EqualTo("0000"));
            var levels = Get("StatisLevelDMACount");
            // The root is a first-level area and its child a second-level one, so both labels
            // appear.
            Assert.That(levels.Select(l => (string)l["xAxis"]), Does.Contain("一级").And.Contain("二级"));
            JToken report = Get("QueryConstructReport?level=" + Q("全部") + "&buildStatus=" + Q("完成") + "&searchValue=" + Q(name) + "&userOption=&userNum=&pipeOption=&pipeLength=&filterOffice=").Single();
            // The single pressure sensor is bound as 入口 and is counted under that direction.
            Assert.That((string)report["linkPressDes"], Is.EqualTo("入口：1"));
            Assert.That((int)report["childNum"], Is.EqualTo(1));
            // The area was added as 完成, so filtering by 在建 finds nothing.
            Assert.That(Get("QueryConstructReport?level=" + Q("全部") + "&buildStatus=" + Q("在建") + "&searchValue=" + Q(name) + "&userOption=&userNum=&pipeOption=&pipeLength=&filterOffice="), Is.Empty);
        }
    

        /// <summary>The month's supply and sale cycles (BaseParam) are the natural month: the monthly jobs read them.</summary>
        private static void NaturalMonthCycles()
        {
            // Both cycles are set to run from the start to the end of the natural month.
            foreach (string cycle in new[] { "MonthSupplyCycleSet", "MonthSaleCycleSet" })
                Assert.That((string)Post(cycle, "start=" + Q("自然月开始") + "&end=" + Q("自然月结束"))["statusCode"], Is.EqualTo("0000"));
        }

        [Test]
        public void TheMonthsWaterBalanceIsWorkedOutForTheCityAndForTheAreasByTheirStationAndMeters()
        {
            NaturalMonthCycles();
            // March 2031: the plants gave 1500, the stations sold 800 (城南) and 300; the meters read 40 free (book 17D,
            // a household on the stepped tariff), 60 charged and 7 billed unmetered (ID 0).
            WorkflowData.Execute("DELETE FROM SG_PRODUCE_QSGS WHERE dTIME >= '2031-03-01' AND dTIME < '2031-04-02'");
            // The two columns CB_GS and DZ_GS together make up the city's supply.
            WorkflowData.Execute("INSERT INTO SG_PRODUCE_QSGS (dTIME, CB_GS, DZ_GS) VALUES ('2031-03-10 00:00:00', 1000, 500)");
            WorkflowData.Execute("DELETE FROM SG_WATER_SALE_STA WHERE S_ZHANGWUNY = '2031-03'");
            // The city's metered billed water is both stations together, 800 + 300 = 1100.
            WorkflowData.Execute("INSERT INTO SG_WATER_SALE_STA (S_ZHANGWUNY, S_ST, I_KAIZHANGSL) VALUES ('2031-03', N'城南站', 800), ('2031-03', N'城北站', 300)");
            WorkflowData.Execute("DELETE FROM WaterMeterInfo WHERE USERID IN (88001, 88002, 88003)");
            WorkflowData.Execute("INSERT INTO WaterMeterInfo (USERID, BOOKNO, STATIONNAME, WATERNATURE) VALUES (88001, 'A17D', N'城南', N'居民生活阶梯'), (88002, 'B01', N'城南', N'商业'), (88003, 'B01', N'城南', N'商业')");
            // Readings are kept in one WaterUseInfo table per year, here the table for 2031.
            WorkflowData.Execute("CREATE TABLE IF NOT EXISTS WaterUseInfo2031 (ID nvarchar(20), USERID float, READDATE datetime, WATERVOLUME float, ISCHARGE int)");
            WorkflowData.Execute("DELETE FROM WaterUseInfo2031");
            // ISCHARGE -1 marks the free reading and ID 0 the billed unmetered one. The reading of
            // 99 on 2031-04-06 lies outside March, and no March figure may include it.
            WorkflowData.Execute("INSERT INTO WaterUseInfo2031 (ID, USERID, READDATE, WATERVOLUME, ISCHARGE) VALUES ('1', 88001, '2031-03-05', 40, -1), ('5', 88002, '2031-03-06', 60, 1), ('0', 88003, '2031-03-07', 7, 1), ('6', 88002, '2031-04-06', 99, 1)");
            // A first-level area of the 城南 station; below it an area holding the meters 88002 and 88003.
            int south = Area(Unique("城南")), part = Area(Unique("片区"), south, "{\"rings\":[[[8000,8000],[8010,8000],[8010,8010],[8000,8010]]]}");
            WorkflowData.Execute("DELETE FROM GISMeterRelation_X WHERE 水表编号 IN ('88002', '88003')");
            // Both meters sit inside the lower area's square, which runs from 8000 to 8010 on both
            // axes.
            WorkflowData.Execute("INSERT INTO GISMeterRelation_X (图层名称, 设备编号, 水表编号, X, Y) VALUES (N'水表', '1', '88002', 8005, 8005), (N'水表', '2', '88003', 8006, 8006)");

            Assert.That((string)Get("DMAMonthStatistics?month=2031-03")["statusCode"], Is.EqualTo("0000"));
            Func<int, JToken> balance = area => Get("GetDMAWaterBalance?dmaid=" + area + "&queryMonth=2031-03")["getMe"].Single();
            // An area id of -1 asks for the whole city's balance.
            JToken city = balance(-1);
            Assert.That((double)city["allSupportWater"] + "," + (double)city["meteringBillingWater"] + "," + (double)city["meteringUnBillingWater"], Is.EqualTo("1500,1100,40"));
            // The 城南 area gets only its own station's 800, plus the free 40.
            Assert.That((double)balance(south)["meteringBillingWater"] + "," + (double)balance(south)["meteringUnBillingWater"], Is.EqualTo("800,40"));
            // The lower area counts only its two meters: the charged 60 and the billed unmetered
            // 7, but not the April 99.
            Assert.That((double)balance(part)["meteringBillingWater"] + "," + (double)balance(part)["unMeteringBillingWater"], Is.EqualTo("60,7"));
            // The work table of the area's meters is gone again.
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("select count(*) from sysobjects where name = 'UserIdTemp'")), Is.EqualTo(0));

            // Month 13 cannot be parsed as a date, and the parse error comes back with status
            // -1003.
            JToken refused = Get("DMAMonthStatistics?month=2031-13");
            Assert.That((string)refused["statusCode"], Is.EqualTo("-1003"));
            Assert.That((string)refused["errMsg"], Does.Contain("DateTime"));
        }

        private static byte[] Sheet(params object[][] rows)
        {
            // The workbook has one sheet named 水量, and the first row given becomes the header row.
            var book = new XSSFWorkbook();
            var sheet = book.CreateSheet("水量");
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                // Strings become text cells and anything else becomes a numeric cell, so numbers
                // such as 89001 and 20 are stored as doubles.
                for (int c = 0; c < rows[r].Length; c++)
                    if (rows[r][c] is string text) row.CreateCell(c).SetCellValue(text); else row.CreateCell(c).SetCellValue(Convert.ToDouble(rows[r][c]));
            }
            using (var memory = new MemoryStream())
            {
                // The whole workbook is written to memory and returned as the bytes that Import
                // sends.
                book.Write(memory);
                return memory.ToArray();
            }
        }

        private static string Import(string tableName, byte[] sheet)
        {
            // The sheet goes out as raw octet-stream bytes, unlike the text bodies of Post. The
            // target table's name travels in the query string.
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Site.Root + Service + "/talmerel/SaveDMABalanceByExecl?tableName=" + Q(tableName));
            request.Method = "POST";
            request.ContentType = "application/octet-stream";
            using (var stream = request.GetRequestStream())
                stream.Write(sheet, 0, sheet.Length);
            using (var response = (System.Net.HttpWebResponse)request.GetResponse())
                return Site.Read(response);
        }

        /// <summary>The rows of a query, each its values joined by ','.</summary>
        private static string[] Rows(string sql)
        {
            var rows = new System.Collections.Generic.List<string>();
            // Opens its own connection on WorkflowData's connection string and closes it when the
            // query is done.
            using (var conn = new System.Data.SqlClient.SqlConnection(WorkflowData.ConnectionString))
            {
                conn.Open();
                // The invariant culture keeps 12.5 printed with a dot whatever the machine's
                // locale, so strings like "89001,12.5,1" compare reliably.
                using (var reader = new System.Data.SqlClient.SqlCommand(sql, conn).ExecuteReader())
                    while (reader.Read())
                        rows.Add(string.Join(",", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader[i], System.Globalization.CultureInfo.InvariantCulture))));
            }
            return rows.ToArray();
        }

        [Test]
        public void AnImportedSheetOfTheMonthsWaterIsSyncedIntoTheYearsReadingsAndTheMonthWorkedOut()
        {
            NaturalMonthCycles();
            // Dropping the year's readings and the month's import table makes the results below
            // start from nothing.
            WorkflowData.Execute("DROP TABLE IF EXISTS WaterUseInfo2032");
            WorkflowData.Execute("DROP TABLE IF EXISTS [2032年3月水量信息表]");
            JObject imported = JObject.Parse(Import("2032年3月水量信息表", Sheet(new object[] { "给水号", "户名", "核算水量" }, new object[] { 89001, "甲", 12.5 }, new object[] { 89002, "乙", 20 })));
            // info holds the number of rows imported, which is two here.
            Assert.That((string)imported["info"], Is.EqualTo("2"), (string)imported["errMsg"]);
            Assert.That((string)Get("SyncImportInfoToWaterUserInfo?month=2032-03")["statusCode"], Is.EqualTo("0000"));
            // Reads only the March 2032 readings, ordered by user so that the joined string is
            // stable.
            Func<string> readings = () => string.Join(";", Rows("select USERID, WATERVOLUME, ISCHARGE from WaterUseInfo2032 where READDATE >= '2032-03-01' and READDATE < '2032-04-01' order by USERID"));
            // Each sheet row becomes a charged reading (ISCHARGE 1) of its 核算水量 value. The 户名
            // column does not appear among the values read back.
            Assert.That(readings(), Is.EqualTo("89001,12.5,1;89002,20,1"));

            // A new sheet replaces the month: the reading it holds is changed, the one it lacks is gone.
            Import("2032年3月水量信息表", Sheet(new object[] { "给水号", "核算水量" }, new object[] { 89001, 15 }));
            WorkflowData.Execute("DELETE FROM SG_PRODUCE_QSGS WHERE dTIME >= '2032-03-01' AND dTIME < '2032-04-02'");
            WorkflowData.Execute("INSERT INTO SG_PRODUCE_QSGS (dTIME, CB_GS) VALUES ('2032-03-10 00:00:00', 900)");
            // Called with a year and a month, SaveDMABalance brings the replaced sheet into the
            // readings and works out the balance, whose supply is the 900 just inserted.
            Assert.That((string)Get("talmerel/SaveDMABalance?year=2032&month=3")["statusCode"], Is.EqualTo("0000"));
            Assert.That(readings(), Is.EqualTo("89001,15,1"));
            Assert.That((double)Get("GetDMAWaterBalance?dmaid=-1&queryMonth=2032-03")["getMe"].Single()["allSupportWater"], Is.EqualTo(900));

            // The bare name 水量 is refused as a table name.
            Assert.That((string)JObject.Parse(Import("水量", Sheet(new object[] { "给水号", "核算水量" })))["errMsg"], Is.EqualTo("表名无效"));
            // A sheet needs both a 给水号 header and a 核算水量 header.
            Assert.That((string)JObject.Parse(Import("2032年4月水量信息表", Sheet(new object[] { "给水号", "水量" }, new object[] { 89001, 1 })))["errMsg"], Is.EqualTo("表格缺少给水号或核算水量列"));
            JToken noImport = Get("talmerel/SaveDMABalance?year=2032&month=5");
            // No sheet was imported for May, so the call answers 0001 and names the table it
            // looked for.
            Assert.That((string)noImport["statusCode"] + ":" + (string)noImport["errMsg"], Does.StartWith("0001:").And.Contain("2032年5月水量信息表"));
        }

        [Test]
        public void SyncingAMonthsSheetKeepsTheYearsOtherMonths()
        {
            // Only the year's table is dropped here, since each month's import table is dropped
            // inside the loop.
            WorkflowData.Execute("DROP TABLE IF EXISTS WaterUseInfo2034");
            foreach (int month in new[] { 2, 3 })
            {
                string table = "2034年" + month + "月水量信息表";
                WorkflowData.Execute("DROP TABLE IF EXISTS [" + table + "]");
                // User 89102 reads 10 in February and user 89103 reads 10 in March.
                Import(table, Sheet(new object[] { "给水号", "核算水量" }, new object[] { 89100 + month, 10 }));
                Assert.That((string)Get("SyncImportInfoToWaterUserInfo?month=2034-0" + month)["statusCode"], Is.EqualTo("0000"));
            }
            // Syncing March must not remove February's reading, so both users remain.
            Assert.That(Rows("select USERID from WaterUseInfo2034 order by USERID"), Is.EqualTo(new[] { "89102", "89103" }));
        }
    }
}
