using System;
using System.Linq;
using Newtonsoft.Json.Linq;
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
        private const string Service = "/rest/services/dma.svc";

        private static JToken Get(string operation)
        {
            return JToken.Parse(Site.Get(Service + "/" + operation));
        }

        private static JObject Post(string operation, object body)
        {
            return JObject.Parse(Site.Post(Service + "/" + operation, body as string ?? JObject.FromObject(body).ToString(), "text/plain"));
        }

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static int Area(string name, int parent = -1, string geometry = null)
        {
            JObject added = Post("AddDMA", new { areaName = name, parentId = parent.ToString(), completionStatus = "完成", pipeLength = 1000.0, userNum = 20, geometry });
            Assert.That((string)added["statusCode"], Is.EqualTo("0000"), (string)added["errMsg"]);
            return (int)added["info"];
        }

        private static string Bind(int area, string sensor, string type, string direct)
        {
            return (string)Get("DMABindSensor?dmaId=" + area + "&sensorId=" + sensor + "&type=" + Q(type) + "&meterDirect=" + Q(direct) + "&flowType=" + Q("瞬时") + "&minValue=0")["statusCode"];
        }

        /// <summary>Readings of a day in the SCADA's HISyyyyMMdd table: (sensor, time, value).</summary>
        private static void Readings(string day, params (string sensor, string time, double value)[] rows)
        {
            string table = "HIS" + day.Replace("-", "");
            WorkflowData.Execute("CREATE TABLE IF NOT EXISTS " + table + " (SensorID nvarchar(50), PT datetime, PV float)");
            foreach (var r in rows)
                WorkflowData.Execute("insert into " + table + "(SensorID,PT,PV) values(@p0,@p1,@p2)", r.sensor, day + " " + r.time, r.value);
        }

        private static (int area, string inlet, string outlet) MeteredArea(string day)
        {
            Assert.That((string)Post("MnfTimeRangeSet", "start=01:00:00&end=05:00:00")["statusCode"], Is.EqualTo("0000"));
            int area = Area(Unique("流量区"));
            string inlet = Unique("I"), outlet = Unique("O");
            Assert.That(Bind(area, inlet, "流量", "入口"), Is.EqualTo("0000"));
            Assert.That(Bind(area, outlet, "流量", "出口"), Is.EqualTo("0000"));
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
            JToken node = tree["getMe"].Single(a => (int)a["id"] == root);
            Assert.That(node["children"].Select(c => (int)c["id"]), Is.EqualTo(new[] { child }));

            JObject edited = Post("EditDMA", new { id = child.ToString(), areaName = name + "b", parentId = root.ToString(), completionStatus = "在建", pipeLength = 5.5 });
            Assert.That((string)edited["statusCode"], Is.EqualTo("0000"));
            JToken info = Get("QueryDMAInfo?dmaId=" + child);
            Assert.That((string)info["areaName"], Is.EqualTo(name + "b"));
            Assert.That((string)info["completionStatus"], Is.EqualTo("在建"));
            Assert.That((string)info["parentName"], Is.EqualTo(name));
            Assert.That(Get("QueryChildrenByParentID?parentid=" + root).Select(c => (double)c["pipeLength"]), Is.EqualTo(new[] { 5.5 }));

            Assert.That((string)Get("DragDmaTree?dmaid=" + child + "&newParentID=" + other + "&dropIds=" + child)["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("QueryDMAInfo?dmaId=" + child)["parentId"], Is.EqualTo(other.ToString()));
            Assert.That(Get("QueryChildrenByParentID?parentid=" + root), Is.Empty);

            Assert.That((string)Get("DeleteDMA?dmaid=" + child)["statusCode"], Is.EqualTo("0000"));
            Assert.That(Get("QueryDMAInfo?dmaId=" + child).Type, Is.EqualTo(JTokenType.Null));
        }

        [Test]
        public void AreaChangesThatBreakTheTreeAreRefused()
        {
            int root = Area(Unique("区")), child = Area(Unique("子区"), root);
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
            int stationId = Convert.ToInt32(WorkflowData.Scalar("insert into station(Name,X,Y) values(@p0,1.5,2.5);select SCOPE_IDENTITY()", station));
            WorkflowData.Execute("insert into sensor(ID,Name,StationID,Unit) values(@p0,@p1,@p2,'m3/h')", sensor, "进口流量", stationId);
            WorkflowData.Execute("insert into hourcachedata(SensorID,PT,PV) values(@p0,'2023-01-01 08:00:00',42.5)", sensor);

            Assert.That(Bind(area, sensor, "流量", "入口"), Is.EqualTo("0000"));
            JToken bound = Get("QueryDMABindSensor?dmaId=" + area).Single();
            Assert.That((string)bound["stationName"], Is.EqualTo(station));
            Assert.That((string)bound["meterDirect"], Is.EqualTo("入口"));
            JToken point = Get("QueryDMAMonitorPoint?dmaIds=" + area).Single();
            Assert.That((double)point["y"], Is.EqualTo(2.5));
            Assert.That((double)point["pSensor"][0]["lastValue"], Is.EqualTo(42.5));

            Assert.That((string)Get("DMABindSensor?dmaId=" + area + "&sensorId=" + sensor + "&type=&meterDirect=&flowType=&minValue=")["errMsg"], Is.EqualTo("该传感器已绑定"));
            Assert.That((string)Get("DMAUnBindSensor?dmaId=" + area + "&sensorId=" + sensor)["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("DMAUnBindSensor?dmaId=" + area + "&sensorId=" + sensor)["errMsg"], Is.EqualTo("该传感器未绑定"));
            Assert.That(Get("QueryDMABindSensor?dmaId=" + area), Is.Empty);
        }

        [Test]
        public void AnAreasFlowIsItsInletLessItsOutlet()
        {
            var (area, _, _) = MeteredArea("2023-03-15");
            JToken day = Get("QueryDMADailyFlow?dmaid=" + area + "&from=2023-03-15&to=2023-03-16").Single();
            Assert.That((double)day["maxFlow"], Is.EqualTo(60));
            Assert.That((double)day["mnfFlow"], Is.EqualTo(13));
            Assert.That((double)day["avgFlow"], Is.EqualTo(31));
            var curve = Get("QueryDMAFlowCompareData?dmaid=" + area + "&compareDateStr=2023-03-15").Single(d => (string)d["Key"] == "2023-03-15")["Value"];
            Assert.That(curve.Select(c => (double)c["value"]), Is.EqualTo(new[] { 20.0, 13, 60 }));
            Assert.That(Get("QueryDMAMnfTimeDis?dmaid=" + area + "&from=2023-03-15&to=2023-03-15").Select(d => (string)d["Key"] + "=" + (int)d["Value"]), Is.EqualTo(new[] { "04:00=1" }));
            Assert.That(Get("QueryDMADailyFlow?dmaid=" + Area(Unique("区")) + "&from=2023-03-15&to=2023-03-15"), Is.Empty);
        }

        [Test]
        public void NightFlowAboveTheWarningLimitIsANewLeakage()
        {
            var (leaking, _, _) = MeteredArea("2023-03-17");
            var (quiet, _, _) = MeteredArea("2023-03-17");
            Assert.That((string)Get("DMAMnfLimitSet?dmaid=" + leaking + "&warnValue=10&alarmValue=20")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("DMAMnfLimitSet?dmaid=" + quiet + "&warnValue=15&alarmValue=30")["statusCode"], Is.EqualTo("0000"));
            Assert.That((double)Get("GetMnfLimitValue?dmaid=" + quiet)["warnValue"], Is.EqualTo(15));

            Assert.That((string)Get("DMADailyStatistics?date=2023-03-17")["statusCode"], Is.EqualTo("0000"));
            Assert.That((double)Get("QueryMnfFlowByID?dmaid=" + leaking + "&from=2023-03-17&to=2023-03-17").Single()["mnfFlow"], Is.EqualTo(13));
            var leaks = Get("QueryNewLeakageByDate?date=2023-03-17");
            JToken leak = leaks.Single(l => (string)l["id"] == leaking.ToString());
            Assert.That((int)leak["pj"], Is.EqualTo(1));
            Assert.That(leaks.Select(l => (string)l["id"]), Does.Not.Contain(quiet.ToString()));
        }

        [Test]
        public void EvaluationIndexLimitsAreSetAndRead()
        {
            string index = Unique("指标");
            Assert.That((string)Get("EvalIndexSet?name=" + Q(index) + "&limitAB=1&limitBC=2")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("EvalIndexSet?name=" + Q(index) + "&limitAB=3&limitBC=4.5")["statusCode"], Is.EqualTo("0000"));
            JToken read = Get("QueryEvalIndexByName?name=" + Q(index));
            Assert.That((double)read["limitAB"], Is.EqualTo(3));
            Assert.That((double)read["limitBC"], Is.EqualTo(4.5));
            Assert.That((string)Get("EvalIndexSet?name=" + Q(index) + "&limitAB=x&limitBC=1")["errMsg"], Is.EqualTo("界限值无效"));
        }

        [Test]
        public void AWaterBalanceIsSavedWithItsLossWorkedOut()
        {
            int area = Area(Unique("区"));
            JObject saved = Post("SaveDMABalance", new { dmaid = area.ToString(), month = "2023-02", allSupportWater = 1000.0, meteringBillingWater = 600.0, unMeteringBillingWater = 100.0, meteringUnBillingWater = 50.0, creator = "u" });
            Assert.That((string)saved["statusCode"], Is.EqualTo("0000"), (string)saved["errMsg"]);
            JToken balance = Get("GetDMAWaterBalance?dmaid=" + area + "&queryMonth=2023-02")["getMe"].Single();
            Assert.That((double)balance["registerWater"], Is.EqualTo(750));
            Assert.That((double)balance["lossWater"], Is.EqualTo(250));
            Assert.That((string)Post("SaveDMABalance", new { dmaid = area.ToString() })["errMsg"], Is.EqualTo("区域和月份不能为空"));
        }

        [Test]
        public void MetersInsideTheAreasPolygonAreFound()
        {
            int area = Area(Unique("区"), geometry: "{\"rings\":[[[7000,7000],[7010,7000],[7010,7010],[7000,7010]]]}");
            string inside = Unique("M"), outside = Unique("M");
            Assert.That((string)Get("AddLinkToGISMeterRelation?layerName=" + Q("水表") + "&deviceID=1&waterIDs=" + inside + "&x=7005&y=7005")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("AddLinkToGISMeterRelation?layerName=" + Q("水表") + "&deviceID=2&waterIDs=" + outside + "&x=7020&y=7005")["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)Get("FzPtInDMA?dmaid=" + area + "&relationTable=GISMeterRelation")["info"], Is.EqualTo(inside));
            Assert.That(double.Parse(Site.Post(Service + "/QueryUserNum?dmaid=" + area, "", "text/plain")), Is.EqualTo(1));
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
            Assert.That(levels.Select(l => (string)l["xAxis"]), Does.Contain("一级").And.Contain("二级"));
            JToken report = Get("QueryConstructReport?level=" + Q("全部") + "&buildStatus=" + Q("完成") + "&searchValue=" + Q(name) + "&userOption=&userNum=&pipeOption=&pipeLength=&filterOffice=").Single();
            Assert.That((string)report["linkPressDes"], Is.EqualTo("入口：1"));
            Assert.That((int)report["childNum"], Is.EqualTo(1));
            Assert.That(Get("QueryConstructReport?level=" + Q("全部") + "&buildStatus=" + Q("在建") + "&searchValue=" + Q(name) + "&userOption=&userNum=&pipeOption=&pipeLength=&filterOffice="), Is.Empty);
        }
    }
}
