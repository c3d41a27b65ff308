/*
 * Drives the DMA2 REST service over HTTP and checks its JSON answers against rows that each test
 * first writes straight into the database. Get and Post send one request, fail the test on any
 * non-200 status with the body as the message, and parse the body; Ok then requires statusCode
 * "0000". Area, Station, Meter and MeteredArea build fixtures from a mix of service calls and
 * direct inserts, mostly under Unique names so that tests sharing the database do not see each
 * other's rows. Some tests change shared settings or type names and then put them back, so the
 * restoring steps must run after the checks, even on failure.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 019_CityServerDMA2 at rest/services/dma2.svc: the metered areas and their tree, the stations and
    /// sensors mounted in them, the meters linked to them, the settings, the daily flows and night flow
    /// indexes and alarms, the water balance and its reports, on rows each test puts in the database
    /// stand-in (its dma, scada and usercharge connections) itself, each test on its own days and names.
    /// </summary>
    [TestFixture]
    public class DMA2Tests
    {
        /// <summary>
        /// Operation paths, nested ones such as HomeOper/... included, are appended to this base,
        /// so it keeps its trailing slash.
        /// </summary>
        private const string Service = "/rest/services/dma2.svc/";

        private static JToken Get(string operation)
        {
            // The response is disposed after reading, and the status is asserted before parsing,
            // so an error page shows up as the failure message and not as a JSON parse exception.
            using (var response = Site.Send("GET", Service + operation))
            {
                string body = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), operation + ": " + body);
                return JToken.Parse(body);
            }
        }

        private static JToken Post(string operation, string body)
        {
            // The body is sent as text/plain whatever it holds; the same helper carries both JSON
            // objects and form-style key=value strings, whichever one the operation reads.
            using (var response = Site.Send("POST", Service + operation, body, "text/plain"))
            {
                string text = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), operation + ": " + text);
                return JToken.Parse(text);
            }
        }

        /// <summary>A dictionary the service answers as [{Key, Value}], nested ones too, as an object.</summary>
        private static JToken Dict(JToken pairs)
        {
            // Only an array whose every item is an object with a Key is turned into an object;
            // anything else comes back unchanged, which is also what ends the recursion on leaf
            // values. An empty array passes the check and becomes an empty object. Example:
            // [{Key:"a",Value:[{Key:"b",Value:1}]}] becomes {a:{b:1}}.
            if (!(pairs is JArray array) || array.Any(p => !(p is JObject o) || o["Key"] == null)) return pairs;
            var result = new JObject();
            // Values go through the indexer, so if a key repeats, the later pair overwrites the
            // earlier one.
            foreach (var pair in array) result[(string)pair["Key"]] = Dict(pair["Value"]);
            return result;
        }

        private static string Q(string value)
        {
            // Query values holding Chinese text, colons, commas or spaces are percent-encoded
            // before they are placed in a URL.
            return Uri.EscapeDataString(value);
        }

        private static string Unique(string prefix)
        {
            // Eight hex digits of a new GUID make names that are unlikely to clash across runs
            // against the same database.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static void Ok(JToken status)
        {
            // errMsg is passed as the assertion message, so a failing call explains itself in the
            // test output.
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), (string)status["errMsg"]);
        }

        /// <summary>A new area (its ID) under parent, its boundary the square x0,y0..x1,y1 when given.</summary>
        private static int Area(string name, int parent = -1, double[] box = null, string extra = "")
        {
            // The pipe length of 2000 is the 2 km that the night-flow tests divide by; the
            // starting user count of 10 is what the meter test sees drop to 1 once a meter is
            // linked.
            var area = new JObject { ["areaName"] = name, ["parentId"] = parent.ToString(), ["areaState"] = "运行中", ["areaLineLen"] = 2000, ["areaUserCount"] = 10 };
            // The four corners run x0,y0 → x1,y0 → x1,y1 → x0,y1 as one ring. For { 100, 100, 200,
            // 200 } this gives [[100,100],[200,100],[200,200],[100,200]].
            if (box != null) area["areaPos"] = $"{{\"rings\":[[[{box[0]},{box[1]}],[{box[2]},{box[1]}],[{box[2]},{box[3]}],[{box[0]},{box[3]}]]]}}";
            // Extra fields add to the defaults or override them through Merge, as isDMAArea or
            // areaSize do in the tests.
            if (extra != "") area.Merge(JObject.Parse(extra));
            JToken added = Post("AddDMA2", area.ToString());
            Ok(added);
            // The service returns the new area's ID in info, and every later call on the area uses
            // that ID.
            return (int)added["info"];
        }

        /// <summary>
        /// A static counter appended to sensor type names, so repeated kinds within one run still
        /// get distinct names; it is never reset.
        /// </summary>
        private static int kinds;

        /// <summary>A station of a new type with one sensor of a type of the data kind given; (station ID, sensor ID, station type).</summary>
        private static (int station, string sensor, string type) Station(string kind, double x, double y)
        {
            // Each call creates a station type of its own, so a test can filter by that type, or
            // rename it, without touching stations made elsewhere.
            string type = Unique("站型");
            int typeId = Convert.ToInt32(WorkflowData.Scalar("insert into stationtype(Name) values(@p0);select SCOPE_IDENTITY()", type));
            int station = Convert.ToInt32(WorkflowData.Scalar("insert into station(Name,StationTypeID,X,Y) values(@p0,@p1,@p2,@p3);select SCOPE_IDENTITY()", Unique("站"), typeId, x, y));
            // A DataKind row is inserted under the kind name itself on every call, so several rows
            // can share that name.
            int kindId = Convert.ToInt32(WorkflowData.Scalar("insert into DataKind(Name) values(@p0);select SCOPE_IDENTITY()", kind));
            int sensorType = Convert.ToInt32(WorkflowData.Scalar("insert into sensortype(Name,DataKindID) values(@p0,@p1);select SCOPE_IDENTITY()", kind + (++kinds), kindId));
            string sensor = Unique("S");
            // The limits 1..100 are what the alarm test crosses with a reading of 150 and returns
            // within with 50.
            WorkflowData.Execute("insert into sensor(ID,Name,StationID,SensorTypeID,Uplimit,Lowlimit) values(@p0,@p1,@p2,@p3,100,1)", sensor, kind, station, sensorType);
            return (station, sensor, type);
        }

        private static JToken Mount(int area, int station, string sensor, string position, string dmaType)
        {
            // stationType and sensorType are sent empty; besides the IDs, only meterPosition and
            // DMASensorType carry values.
            return Get("BindSensorData?areaID=" + area + "&stationID=" + station + "&man=u&manID=1&stationType=&meterPosition=" + Q(position) + "&sensorID=" + sensor + "&sensorType=&DMASensorType=" + Q(dmaType));
        }

        [Test]
        public void AnAreasMetersAndThisYearsLeaksAreShown()
        {
            string name = Unique("监测区");
            int area = Area(name);
            var flow = Station("瞬时流量", 3, 4);
            var press = Station("压力", 5, 6);
            Ok(Mount(area, flow.station, flow.sensor, "入口", "瞬时流量"));
            Ok(Mount(area, press.station, press.sensor, "入口", "压力"));
            // DMA分区 holds the area name wrapped in commas. One event falls in the current year and
            // one in 2001, so the year filter has a row to leave out.
            WorkflowData.Execute("insert into 检漏_明漏事件表(确认点地址,坐标位置,上报时间,DMA分区) values(N'东街',N'7,8',@p0,@p1),(N'旧街',N'9,9','2001-01-01',@p1)", DateTime.Now.Year + "-06-01", "," + name + ",");
            // The meters are the stations of the types named 流量计 and 压力计 (the test's own types, named so for the while).
            string rename = "update stationtype set Name = @p1 where ID = (select StationTypeID from station where ID = @p0)";
            WorkflowData.Execute(rename, flow.station, "流量计");
            WorkflowData.Execute(rename, press.station, "压力计");
            // The finally puts each type's unique name back, so later lookups by type are
            // unaffected even when the assertion above fails.
            try
            {
                JToken shown = Get("HomeOper/GetSensorGJNum?areaName=" + Q(name))["data"];
                // Positions come from the stations' X,Y, that is 3,4 for flow and 5,6 for
                // pressure; only the current year's leak, 东街, is expected, which rules out the
                // 2001 row.
                Assert.That((string)shown["flow"].Single()["position"] + ";" + (string)shown["press"].Single()["position"] + ";" + (string)shown["leak"].Single()["name"], Is.EqualTo("3,4;5,6;东街"), shown.ToString());
            }
            finally
            {
                WorkflowData.Execute(rename, flow.station, flow.type);
                WorkflowData.Execute(rename, press.station, press.type);
            }
            // An area name that does not exist yields three empty lists rather than an error.
            JToken none = Get("HomeOper/GetSensorGJNum?areaName=" + Q(Unique("无此区")))["data"];
            Assert.That(none["flow"].Concat(none["press"]).Concat(none["leak"]), Is.Empty);
        }

        [Test]
        public void TheServiceAnswersWithAUsersName()
        {
            WorkflowData.EnsureUsers();
            // The answer is compared with the first name in FLOW_USERS, so both sides have to read
            // that table in the same order.
            Assert.That((string)Get("CaseManage/test"), Is.EqualTo((string)WorkflowData.Scalar("select top 1 名称 from FLOW_USERS")));
        }

        [Test]
        public void AreasAreAddedEditedMovedAndDeleted()
        {
            string name = Unique("区");
            // root and other are top-level areas, since the parent defaults to -1; child sits
            // under root and is the only one flagged as a DMA area.
            int root = Area(name), child = Area(Unique("子区"), root, extra: "{\"isDMAArea\":\"1\"}"), other = Area(Unique("区"));
            // The tree lists top-level areas with their children nested inside them, and root must
            // carry exactly child.
            JToken node = Get("GetDMA2AreasTree?roles=&noDMA=false")["getMe"].Single(a => (int)a["ID"] == root);
            Assert.That(node["children"].Select(c => (int)c["ID"]), Is.EqualTo(new[] { child }));
            // One step below a top-level area puts child at level 2.
            Assert.That((int)Get("GetAreaData?dmaid=" + child)["getMe"][0]["areaLevel"], Is.EqualTo(2));
            Assert.That(Get("GetAreaDataOnLevel?level=2&parentid=" + root + "&roles=")["getMe"].Select(a => (int)a["ID"]), Is.EqualTo(new[] { child }));
            // The DMA-only list holds child but not root, which was added without the flag.
            Assert.That(Get("GetISDMAAreaData?roles=")["getMe"].Select(a => (int)a["ID"]), Does.Contain(child).And.Not.Contain(root));
            // With noDMA=true, DMA areas are left out of the tree, so root shows no children.
            Assert.That(Get("GetDMA2AreasTree?roles=&noDMA=true")["getMe"].Single(a => (int)a["ID"] == root)["children"], Is.Empty);
            // Only a floor is checked, because areas from other tests in the same database may sit
            // deeper.
            Assert.That((int)Get("GetAreaMaxLevel")["getMe"][0], Is.GreaterThanOrEqualTo(2));

            Ok(Post("EditDMA2", "{\"ID\":" + child + ",\"areaName\":\"" + name + "b\",\"areaState\":\"在建\"}"));
            // SiteMNF sets the night-flow target and maximum; the max of 4 is read back below as
            // areaMNFMax.
            Ok(Get("SiteMNF?areaID=" + child + "&target=2.5&max=4"));
            JToken edited = Get("GetAreaData?dmaid=" + child)["getMe"][0];
            Assert.That((string)edited["areaName"] + "," + (string)edited["areaState"] + "," + (double)edited["areaMNFMax"], Is.EqualTo(name + "b,在建,4"));

            // child is dragged under other, with newLevel left empty; the parentId read afterwards
            // proves the move.
            Ok(Get("DragDmaTree?dmaid=" + child + "&newParentID=" + other + "&dropIds=" + child + "&newLevel="));
            Assert.That((string)Get("GetAreaData?dmaid=" + child)["getMe"][0]["parentId"], Is.EqualTo(other.ToString()));
            // After other is deleted, child can no longer be found either, so the delete takes the
            // moved child along with it.
            Ok(Get("DeleteDMA2?dmaid=" + other));
            Assert.That((string)Get("GetAreaData?dmaid=" + child)["say"]["errMsg"], Is.EqualTo("区域不存在"));

            Assert.That((string)Post("AddDMA2", "{\"areaName\":\"\"}")["errMsg"], Is.EqualTo("区域名称不能为空"));
            Assert.That((string)Post("AddDMA2", "{\"areaName\":\"x\",\"parentId\":\"999999\"}")["errMsg"], Is.EqualTo("上级区域不存在"));
            Assert.That((string)Post("EditDMA2", "{\"ID\":999999,\"areaName\":\"x\"}")["errMsg"], Is.EqualTo("区域不存在"));
            // below is a child of root, so moving root under it has to be refused as a move
            // beneath itself.
            int below = Area(Unique("子区"), root);
            Assert.That((string)Get("DragDmaTree?dmaid=" + root + "&newParentID=" + below + "&dropIds=&newLevel=")["errMsg"], Is.EqualTo("不能移动到自身或下级区域下"));
            Assert.That((string)Get("DeleteDMA2?dmaid=999999")["errMsg"], Is.EqualTo("区域不存在"));
            // target must parse as a number; "x" is rejected with the minimum-flow message.
            Assert.That((string)Get("SiteMNF?areaID=" + root + "&target=x&max=1")["errMsg"], Is.EqualTo("最小流量值无效"));
        }

        [Test]
        public void StationsAreMountedInAreasAndBoundToTheirDevices()
        {
            // A square from 100 to 200 on both axes: inside at 150,150 lies within it, and outside
            // at 300,150 lies to its right.
            int area = Area(Unique("区"), box: new double[] { 100, 100, 200, 200 });
            var inside = Station("瞬时流量", 150, 150);
            var outside = Station("压力", 300, 150);
            // The reading of 12.5 for the inside sensor feeds the real-time value, monitor point
            // and current-flow checks further down.
            WorkflowData.Execute("insert into SensorRealTime(SensorID,LastTime,LastValue,FirstValue) values(@p0,'2030-01-02 03:00:00',12.5,11)", inside.sensor);

            Assert.That(Get("GetStationType")["getMe"].Select(t => (string)t), Does.Contain(inside.type));
            // With diff=1 the list holds unmounted stations inside the boundary, so inside appears
            // and outside does not; once inside is mounted it drops out of the list.
            Assert.That(Get("GetUnbindStationInArea?areaID=" + area + "&stationType=&diff=1")["getMe"].Select(s => (string)s), Does.Contain(inside.station.ToString()).And.Not.Contain(outside.station.ToString()));
            // Two ways of mounting are exercised here: MountSensor by GET and BindSensorDataPost
            // by form POST. The second mounts outside even though it lies beyond the boundary.
            Ok(Get("MountSensor?areaID=" + area + "&stationID=" + inside.station + "&man=u&manID=1&stationType=&meterPosition=" + Q("入口") + "&sensorID=" + inside.sensor + "&sensorType=" + Q("瞬时流量")));
            Ok(Post("BindSensorDataPost", "areaID=" + area + "&stationID=" + outside.station + "&meterPosition=" + Q("出口") + "&sensorID=" + outside.sensor + "&DMASensorType=" + Q("压力")));
            Assert.That(Get("GetUnbindStationInArea?areaID=" + area + "&stationType=&diff=1")["getMe"].Select(s => (string)s), Does.Not.Contain(inside.station.ToString()));

            // Filtering by inside's own station type leaves a single node; isChecked 1 together
            // with the position shows that it is mounted.
            JToken tree = Get("GetStationTree?areaID=" + area + "&diff=0&stationType=" + Q(inside.type))["getMe"].Single();
            Assert.That((int)tree["isChecked"] + "," + (string)tree["meterPosition"], Is.EqualTo("1,入口"));
            Assert.That(Get("GetStationMount?areaID=" + area + "&stationType=")["getMe"].Select(m => (string)m["sensorID"] + ":" + (string)m["meterPosition"]),
                Is.EquivalentTo(new[] { inside.sensor + ":入口", outside.sensor + ":出口" }));
            Assert.That((string)Get("GetSensorRealTimeValue?sensorID=" + inside.sensor)["getMe"][0], Is.EqualTo("12.5"));
            JToken point = Get("QueryDMAMonitorPoint?IDs=" + area)["getMe"].Single(p => (string)p["ID"] == inside.station.ToString());
            Assert.That((double)point["sensor"][0]["lastValue"], Is.EqualTo(12.5));
            JToken now = Dict(Get("GetAreaNowFlow?areas=" + area))[area.ToString()];
            Assert.That((double)now["real"] + "," + (string)now["sensor"], Is.EqualTo("12.5,0"));
            // GetSensorList takes either a station ID or an area ID. By station it returns that
            // station's sensor; by area it returns both mounted sensors.
            Assert.That(Get("GetSensorList?ID=" + outside.station + "&areaID=")["getMe"].Select(s => (string)s["sensorID"]), Is.EqualTo(new[] { outside.sensor }));
            Assert.That(Get("GetSensorList?ID=&areaID=" + area)["getMe"].Select(s => (string)s["sensorID"]), Is.EquivalentTo(new[] { inside.sensor, outside.sensor }));
            Assert.That((string)Get("GetSensorListOfStationID?IDs=" + area + "&sensorTypes=&DMASensorTypes=" + Q("压力"))["getMe"].Single()["sensorID"], Is.EqualTo(outside.sensor));

            // The areas' counts of mounted flow and pressure sensors, shown by the construction report; the stations' area.
            Ok(Get("DmaOper/UpdateBindStationInfo"));
            string name = (string)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaName"];
            // This report is a bare array, not wrapped in getMe, and the search by name narrows it
            // to this area.
            JToken report = Get("QueryConstructReport?level=&buildStatus=&searchValue=" + Q(name) + "&userOption=&userNum=&pipeOption=&pipeLength=&filterOffice=").Single();
            // Each side is summed up as position：count, with a full-width colon, one 入口 flow
            // sensor and one 出口 pressure sensor.
            Assert.That((string)report["linkFlowDes"] + "|" + (string)report["linkPressDes"], Is.EqualTo("入口：1|出口：1"));
            Ok(Get("SyncAreaToSensor"));
            // SyncAreaToSensor writes the area's name into the areaName column of its mounted
            // stations.
            Assert.That((string)WorkflowData.Scalar("select areaName from station where ID=@p0", inside.station), Is.EqualTo(name));

            // Binding records the layer and moves the station to the device's X and Y, which is
            // why X reads 151 below.
            Ok(Get("BindDeviceToStation?stationID=" + inside.station + "&gisNum=G1&layerName=" + Q("流量计") + "&OID=7&X=151&Y=152"));
            JToken bound = Get("GetStationList")["getMe"].Single(s => (string)s["ID"] == inside.station.ToString());
            Assert.That((string)bound["gisLayer"] + "," + (string)bound["X"], Is.EqualTo("流量计,151"));
            // The bound stations placed at their device in the GIS database's layer (its number in the field named).
            int fcls = new Random().Next(800000, 900000);
            string layer = Unique("流量计层");
            WorkflowData.Execute("insert into MPDB_FCLS(FCLSID,Name) values(@p0,@p1)", fcls, layer);
            // 编号 is the GIS-number field named in the sync call; row G1 matches the number bound
            // above, so the station's Y becomes 170.
            WorkflowData.Execute("CREATE TABLE MA" + fcls + " (编号 nvarchar(50), 横坐标 float, 纵坐标 float)");
            WorkflowData.Execute("insert into MA" + fcls + "(编号,横坐标,纵坐标) values('G1',160,170)");
            Ok(Get("SyncStationBindInfo?dbName=&layerName=" + Q(layer) + "&gisNumField=" + Q("编号")));
            Assert.That((string)Get("GetStationList")["getMe"].Single(s => (string)s["ID"] == inside.station.ToString())["Y"], Is.EqualTo("170"));
            Assert.That((string)Get("SyncStationBindInfo?dbName=&layerName=" + Q(Unique("无此层")) + "&gisNumField=" + Q("编号"))["errMsg"], Is.EqualTo("图层不存在"));
            Ok(Get("UnbindDeviceToStation?stationID=" + inside.station));
            // Unbinding leaves gisLayer as an empty string.
            Assert.That((string)Get("GetStationList")["getMe"].Single(s => (string)s["ID"] == inside.station.ToString())["gisLayer"], Is.Empty);

            Ok(Get("UnMountSensor?areaID=" + area + "&stationID=" + outside.station));
            // A second unmount of the same station is refused, because it is no longer mounted.
            Assert.That((string)Get("UnMountSensor?areaID=" + area + "&stationID=" + outside.station)["errMsg"], Is.EqualTo("该站点未挂接"));
            Assert.That((string)Mount(999999, inside.station, inside.sensor, "入口", "瞬时流量")["errMsg"], Is.EqualTo("区域不存在"));
            Assert.That((string)Get("UnbindDeviceToStation?stationID=999999")["errMsg"], Is.EqualTo("站点不存在"));
            // A fresh area without a boundary answers with -1001 in say instead of a list.
            Assert.That((string)Get("GetUnbindStationInArea?areaID=" + Area(Unique("区")) + "&stationType=&diff=1")["say"]["statusCode"], Is.EqualTo("-1001"));
        }

        /// <summary>
        /// Starting point for meter OIDs, random on each run and raised once per meter, so meters
        /// made in one run never share an OID.
        /// </summary>
        private static int oid = new Random().Next(100000, 900000);

        /// <summary>A meter (its OID and 用户号) at x, y.</summary>
        private static (int oid, string no) Meter(double x, double y, string type = "居民")
        {
            int id = ++oid;
            string no = Unique("U");
            // 水表号 is B followed by the user number; the position sync below finds meters by that
            // value in the feature table's 备注 column.
            WorkflowData.Execute("insert into WaterMeterInfo(OID,用户号,用户名,用户地址,用户类型,水表号,X,Y) values(@p0,@p1,@p2,'路1号',@p3,@p4,@p5,@p6)", id, no, Unique("户"), type, "B" + no, x, y);
            return (id, no);
        }

        [Test]
        public void MetersAreLinkedToTheAreasTheyLieIn()
        {
            // A square from 1000 to 1100; a and b fall inside it, and far at 5000,5000 falls
            // outside.
            int area = Area(Unique("区"), box: new double[] { 1000, 1000, 1100, 1100 });
            var a = Meter(1050, 1050);
            var b = Meter(1060, 1060);
            var far = Meter(5000, 5000);

            // The unlinked meters inside the boundary are a and b, but not far.
            Assert.That(Get("GetUserNoInArea?areaID=" + area + "&diff=1")["getMe"].Select(u => (string)u), Is.EquivalentTo(new[] { a.no, b.no }));
            // info filters by user number, so the tree narrows to a single record.
            Assert.That((int)Get("GetUsersTree?areaID=" + area + "&pageIndex=1&pageSize=5&info=" + a.no)["totalRcdNum"], Is.EqualTo(1));
            Ok(Get("MountUser?areaID=" + area + "&userNo=" + a.no + "&man=u&manID=1&LinkId=" + a.oid + "&info=&isAll=false"));
            JToken mounted = Get("GetUsersMount?areaID=" + area + "&pageIndex=1&pageSize=5&info=");
            Assert.That(mounted["getMe"].Select(u => (string)u["UserNo"]), Is.EqualTo(new[] { a.no }));
            // Once a is linked, only b is left unlinked.
            Assert.That(Get("GetUserNoInArea?areaID=" + area + "&diff=1")["getMe"].Select(u => (string)u), Is.EqualTo(new[] { b.no }));
            // The user count drops from the starting 10 to 1, the number of linked meters.
            Assert.That((int)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaUserCount"], Is.EqualTo(1));
            // Linking a again by its OID fails, even though userNo is left empty.
            Assert.That((string)Get("MountUser?areaID=" + area + "&userNo=&man=u&manID=1&LinkId=" + a.oid + "&info=&isAll=false")["errMsg"], Is.EqualTo("该用户已挂接"));

            // The timed job links the meters inside the boundary.
            string name = (string)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaName"];
            // The job is run for this one area by its name.
            Ok(Get("DmaOper/UpdateUserToArea?areaName=" + Q(name)));
            Assert.That(Get("GetUsersMount?areaID=" + area + "&pageIndex=1&pageSize=5&info=")["getMe"].Select(u => (string)u["UserNo"]), Is.EquivalentTo(new[] { a.no, b.no }));
            // Both meters have the default 居民 type, so the proportion list holds a single entry
            // with a count of 2.
            Assert.That((int)Get("HomeOper/GetUserProportionList?areaName=" + Q(name))["list"].Single()["count"], Is.EqualTo(2));
            // The count is zeroed directly so that SyncAreaTotalData has something to restore, and
            // its recount gives 2.
            WorkflowData.Execute("update CIV_DMA2_AREA set AreaUserCount=0 where ID=@p0", area);
            Ok(Get("SyncAreaTotalData?areaID=" + area));
            Assert.That((int)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaUserCount"], Is.EqualTo(2));
            Assert.That((string)Get("SyncAreaTotalData?areaID=999999")["errMsg"], Is.EqualTo("区域不存在"));

            // Unlinking works by user number alone, with LinkId left empty; doing it a second time
            // is refused.
            Ok(Get("UnMountUser?areaID=" + area + "&userNo=" + a.no + "&LinkId=&info=&isAll=false"));
            Assert.That((string)Get("UnMountUser?areaID=" + area + "&userNo=" + a.no + "&LinkId=" + a.oid + "&info=&isAll=false")["errMsg"], Is.EqualTo("该用户未挂接"));
            Assert.That((string)Get("MountUser?areaID=" + area + "&userNo=&man=u&manID=1&LinkId=&info=&isAll=false")["errMsg"], Is.EqualTo("用户不能为空"));
            Assert.That((string)Get("DmaOper/UpdateUserToArea?areaName=" + Q(Unique("无")))["errMsg"], Is.EqualTo("区域不存在"));

            // The meters' places from their features in the GIS database's class table (备注 = 水表号).
            int fcls = new Random().Next(700000, 800000);
            string layer = Unique("水表层");
            WorkflowData.Execute("insert into MPDB_FCLS(FCLSID,Name) values(@p0,@p1)", fcls, layer);
            // One feature row has far's meter number at 1.5,2.5 with 30 of pipe; the row 'x'
            // matches no meter but still adds 12.25 of pipe.
            WorkflowData.Execute("CREATE TABLE MA" + fcls + " (备注 nvarchar(50), 横坐标 float, 纵坐标 float, 管长 float)");
            WorkflowData.Execute("insert into MA" + fcls + "(备注,横坐标,纵坐标,管长) values(@p0,1.5,2.5,30),('x',0,0,12.25)", "B" + far.no);
            Ok(Get("DmaOper/UpdateUserPosition?mapName=m&layerNames=" + Q(layer) + "&forceUpdatePos=1"));
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("select X from WaterMeterInfo where OID=@p0", far.oid)), Is.EqualTo(1.5));
            // The pipe length sums 管长 over every row of the named layers, and the unknown name 无
            // does not fail the call: 30 + 12.25 = 42.25.
            Assert.That((double)Get("SystemOper/GetPipLength?mapName=m&layerNames=" + Q(layer + ",无"))["data"], Is.EqualTo(42.25));
            Assert.That((string)Get("SystemOper/GetPipLength?mapName=m&layerNames=" + Q(Unique("无此层")))["errMsg"], Is.EqualTo("图层不存在"));
        }

        /// <summary>The natural month cycles, the night flow hours 01-05 and the day hours 06-22 (BaseParam's).</summary>
        private static void Settings()
        {
            // Tests that read flows, night minima or monthly balances call this first, so the
            // hours and cycles they rely on are in force.
            Ok(Post("MnfTimeRangeSet", "start=01:00:00&end=05:00:00"));
            Ok(Post("DayTimeRangeSet", "start=06:00:00&end=22:00:00"));
            // The monthly cycles are given by these labels rather than by dates.
            Ok(Post("MonthSupplyCycleSet", "start=" + Q("自然月开始") + "&end=" + Q("自然月结束")));
            Ok(Post("MonthSaleCycleSet", "start=" + Q("自然月开始") + "&end=" + Q("自然月结束")));
        }

        /// <summary>A DMA area with an inlet and an outlet flow station and their hourly flows on the day: 20 at 02h, 13 at 04h, 60 at 12h.</summary>
        private static (int area, string name) MeteredArea(string day)
        {
            Settings();
            string name = Unique("计量区");
            int area = Area(name, extra: "{\"isDMAArea\":\"1\"}");
            var inlet = Station("瞬时流量", 1, 1);
            var outlet = Station("瞬时流量", 2, 2);
            Ok(Mount(area, inlet.station, inlet.sensor, "入口", "瞬时流量"));
            Ok(Mount(area, outlet.station, outlet.sensor, "出口", "瞬时流量"));
            // The net flow each hour is inlet less outlet: 30 − 10 = 20 at 02h, 25 − 12 = 13 at
            // 04h and 80 − 20 = 60 at 12h.
            foreach (var (sensor, hour, value) in new[] { (inlet.sensor, "02", 30), (outlet.sensor, "02", 10), (inlet.sensor, "04", 25), (outlet.sensor, "04", 12), (inlet.sensor, "12", 80), (outlet.sensor, "12", 20) })
                WorkflowData.Execute("insert into hourcachedata(SensorID,PT,PV) values(@p0,@p1,@p2)", sensor, day + " " + hour + ":00:00", value);
            return (area, name);
        }

        [Test]
        public void AnAreasDailyFlowIsItsInletLessItsOutletAndItsNightFlowIsGraded()
        {
            const string day = "2011-05-14";
            var (area, name) = MeteredArea(day);
            // InsertDayHIS builds the day's history from the hourly cache; the queries below read
            // that history, so this step has to come first.
            Ok(Get("DmaOper/InsertDayHIS?day=" + day));
            // With index=1 the daily total is 744, that is 31 × 24, where 31 is the mean of 20, 13
            // and 60 spread over 24 hours.
            Assert.That(Dict(Get("GetWaterFlows?dayFrom=" + day + "&dayTo=" + day + "&areaID=" + area + "&index=1"))[name][day].Value<double>(), Is.EqualTo(744));
            Assert.That(Dict(Get("GetWaterFlows?dayFrom=" + day + "&dayTo=" + day + "&areaID=" + area + "&index=0"))[name].ToObject<System.Collections.Generic.Dictionary<string, double>>(),
                Is.EquivalentTo(new System.Collections.Generic.Dictionary<string, double> { { "02时", 20 }, { "04时", 13 }, { "12时", 60 } }));
            Assert.That((double)Dict(Get("GetAreaFlowData?areaID=" + area + "&dayFrom=" + day + "&dayTo=" + day + "&SensorId=&index=0&showDate="))["04时"][day], Is.EqualTo(13));
            // 93 is the plain sum of the three hourly nets, 20 + 13 + 60.
            Assert.That((double)Dict(Get("GetAllAreaDailyUseFlow?dayFrom=" + day + "&dayTo=" + day + "&type=day"))[day], Is.EqualTo(93));
            JToken flow = Get("EvaluationOper/GetFlowDataList?areaName=" + Q(name) + "&startTime=" + day + "&endTime=2011-05-15")["list"].Single();
            // The least hour is 04h at 13, so minFlowAmount is 13 beside the daily 744.
            Assert.That((double)flow["flowAmount"] + "," + (double)flow["minFlowAmount"], Is.EqualTo("744,13"));
            JToken daily = Get("QuerySummaryDailyReport?level=" + Q("全部") + "&queryDate=" + day + "&buildStatus=&filterOffice=").Single(r => (string)r["id"] == area.ToString());
            Assert.That((double)daily["currentSupply"] + "," + (double)daily["currentMnf"] + "," + (string)daily["appearTime"], Is.EqualTo("744,13,04时"));

            // The night indexes: 13/31 against 0.2/0.3 is C, 13 per 2 km against 5/10 is B.
            WorkflowData.Execute("insert into CIV_DMA2_AREA_STOCKLEAKAGE_INDEX(AreaId,IndexName,ABLimit,BCLimit) values(@p0,'夜间最小流量/日平均流量',0.2,0.3),(@p0,'单位管长夜间净流量',5,10)", area);
            Ok(Get("DmaOper/UpdateSTOCKLEAKAGEWithDay?day=" + day));
            JToken index = Get("EvaluationOper/GetStockLeakageList?areaName=" + Q(name) + "&startTime=" + day + "&endTime=" + day)["list"].Single();
            // minAmount is 13 / 31 = 0.41935…, rounded to four places; netflowAmount is 13 / 2 km
            // = 6.5.
            Assert.That((double)index["minAmount"] + "," + (double)index["netflowAmount"], Is.EqualTo("0.4194,6.5"));
            Assert.That(Get("HomeOper/GetIndexStatisticsList?areaName=&level=&date=" + day)["list"].Select(s => (string)s["name"] + ":" + (string)s["evaluate"] + ":" + (int)s["count"]),
                Is.EquivalentTo(new[] { "单位管长夜间净流量:B:1", "夜间最小流量/日平均流量:C:1" }));
            // The end time carries 23:59:59 so that the whole day falls within the span.
            JToken graded = Get("monitorAlarm/GetStockleakage?type=1&areaId=" + area + "&startTime=" + day + "&endTime=" + day + " 23:59:59")["list"].Single();
            Assert.That((string)graded["score"], Is.EqualTo("C"));
            // Once the C alarm is closed, it no longer shows in the list.
            Ok(Get("monitorAlarm/CloseAlarm?type=1&ID=" + (int)graded["ID"] + "&startTime="));
            Assert.That(Get("monitorAlarm/GetStockleakage?type=1&areaId=" + area + "&startTime=" + day + "&endTime=" + day + " 23:59:59")["list"], Is.Empty);

            // The night flow most from the B-C limit (10 per km × 2 km), then one set by hand that the day's 13 passes.
            Ok(Get("DmaOper/CalAreaMNFLimit"));
            Assert.That((double)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaMNFMax"], Is.EqualTo(20));
            // With the maximum at 20, the day's 13 raises no night-flow alarm.
            Ok(Get("DmaOper/UpdateMinFlowAlarmInfo?day=" + day));
            Assert.That(Get("monitorAlarm/GetMinFlow?areaId=" + area + "&startTime=&endTime=")["list"], Is.Empty);
            // A maximum of 12 puts 13 above the limit, so rerunning the job raises one alarm
            // carrying MNF 13.
            Ok(Get("SiteMNF?areaID=" + area + "&target=8&max=12"));
            Ok(Get("DmaOper/UpdateMinFlowAlarmInfo?day=" + day));
            Assert.That((string)Get("monitorAlarm/GetMinFlow?areaId=" + area + "&startTime=&endTime=")["list"].Single()["MNF"], Is.EqualTo("13"));
            // The ratio index alarm was closed above, so only the net-flow index alarm and the
            // night-flow alarm remain.
            Assert.That(Get("GetAlarmFormsInfo?areaID=" + area + "&dateFrom=" + day + "&dateTo=" + day + " 23:59:59")["getMe"].Select(a => (string)a["alarmType"]),
                Is.EquivalentTo(new[] { "单位管长夜间净流量", "夜间最小流量报警" }));

            Assert.That((string)Get("DmaOper/UpdateDayHIS?startTime=x&endTime=&isAll=true")["errMsg"], Is.EqualTo("日期无效"));
            Assert.That((string)Get("DmaOper/UpdateSTOCKLEAKAGEWithDay?day=x")["errMsg"], Is.EqualTo("日期无效"));
            // Alarm type 9 is not one the service knows, so it answers with a parameter error.
            Assert.That((string)Get("monitorAlarm/CloseAlarm?type=9&ID=1&startTime=")["errMsg"], Is.EqualTo("参数错误"));
        }

        [Test]
        public void AWaterBalanceIsSavedUpdatedFromTheFlowsAndMetersAndReported()
        {
            Settings();
            string name = Unique("平衡区");
            int area = Area(name, extra: "{\"isDMAArea\":\"1\"}");
            // February's registered water is 600 + 100 + 50 = 750, which is checked on the next
            // line.
            Ok(Post("SaveDMA2Balance", "{\"dmaid\":\"" + area + "\",\"month\":\"2043-02\",\"allSupportWater\":1000,\"meteringBillingWater\":600,\"unMeteringBillingWater\":100,\"meteringUnBillingWater\":50,\"creator\":\"u\"}"));
            JToken feb = Get("GetDMA2WaterBalance?dmaid=" + area + "&queryMonth=2043-02-01&type=month")["getMe"].Single();
            Assert.That((double)feb["allSupportWater"] + "," + (double)feb["registerWater"] + "," + (string)feb["creator"], Is.EqualTo("1000,750,u"));
            // A dmaid that is not a number answers with -1001 in say.
            Assert.That((string)Get("GetDMA2WaterBalance?dmaid=x&queryMonth=2043-02-01&type=month")["say"]["statusCode"], Is.EqualTo("-1001"));
            Assert.That((string)Post("SaveDMA2Balance", "{\"dmaid\":\"" + area + "\"}")["errMsg"], Is.EqualTo("区域和月份不能为空"));

            // March: two days of 10 m³/h supplied (480), the linked meters read 30 charged (a household) and 5 free.
            WorkflowData.Execute("insert into CIV_DMA2_Day_HIS(AreaId,DayTime,AveFlow,MNF) values(@p0,'2043-03-01',10,2),(@p0,'2043-03-02',10,3)", area);
            // The random OIDs also serve as user numbers: no is a household (居民) and no + 1 is
            // commercial (商业).
            int no = new Random().Next(10000000, 20000000);
            WorkflowData.Execute("insert into WaterMeterInfo(OID,用户号,用户类型) values(@p0,@p1,'居民'),(@p2,@p3,'商业')", no, no.ToString(), no + 1, (no + 1).ToString());
            // Both meters are linked at once through a comma-separated LinkId list.
            Ok(Get("MountUser?areaID=" + area + "&userNo=&man=u&manID=1&LinkId=" + no + "," + (no + 1) + "&info=&isAll=false"));
            WorkflowData.Execute("CREATE TABLE IF NOT EXISTS WaterUseInfo2043 (ID nvarchar(20), USERID float, READDATE datetime, WATERVOLUME float, ISCHARGE int)");
            // ISCHARGE 1 counts as charged and −1 as free; the April reading of 99 lies outside
            // March and must not be counted, which leaves 30 charged, 5 free and 35 registered.
            WorkflowData.Execute("insert into WaterUseInfo2043(USERID,READDATE,WATERVOLUME,ISCHARGE) values(@p0,'2043-03-05',30,1),(@p1,'2043-03-06',5,-1),(@p1,'2043-04-06',99,1)", no, no + 1);
            Ok(Get("DmaOper/UpdateWaterBalanceInfo?month=2043-03&areaName=" + Q(name) + "&updateSell=true"));
            JToken mar = Get("GetDMA2WaterBalance?dmaid=" + area + "&queryMonth=2043-03-01&type=month")["getMe"].Single();
            Assert.That((double)mar["allSupportWater"] + "," + (double)mar["meteringBillingWater"] + "," + (double)mar["meteringUnBillingWater"] + "," + (double)mar["registerWater"], Is.EqualTo("480,30,5,35"));
            Assert.That((string)Get("DmaOper/UpdateWaterBalanceInfo?month=2043-13&areaName=&updateSell=false")["errMsg"], Is.EqualTo("月份无效"));
            // The message names the table looked for, WaterUseInfo plus the year of the month
            // given.
            Assert.That((string)Get("DmaOper/UpdateWaterBalanceInfo?month=2039-03&areaName=" + Q(name) + "&updateSell=true")["errMsg"], Is.EqualTo("未找到用水量表WaterUseInfo2039"));

            // The year's supply adds February's 1000 to March's 480.
            Assert.That((double)Get("QuerySummaryYearReport?level=" + Q("全部") + "&queryYear=2043&buildStatus=&filterOffice=").Single(r => (string)r["id"] == area.ToString())["supply"], Is.EqualTo(1480));
            Ok(Get("DmaOper/UpdateWaterBalanceInfoOfYear?year=2043&areaName=" + Q(name)));
            Assert.That((double)Get("GetDMA2WaterBalance?dmaid=" + area + "&queryMonth=2043-06-01&type=year")["getMe"].Single()["allSupportWater"], Is.EqualTo(1480));
            Assert.That((string)Get("DmaOper/UpdateWaterBalanceInfoOfYear?year=x&areaName=")["errMsg"], Is.EqualTo("年份无效"));
            Ok(Get("DmaOper/UpdateAreaLeakageInfo"));
            // 0.9375 matches March's (480 − 30) / 480.
            Assert.That((double)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaCurProductionSaleDIff"], Is.EqualTo(0.9375));

            // The year's NRW forms and the reports of the months.
            Ok(Get("DmaOper/UpdateNrwFormsData?year=2043"));
            JToken forms = JObject.Parse((string)Get("GetSaleFormsInfo?name=" + Q(name) + "&year=2043")["getMe"][0])[name][name];
            // The columns run from January, so the first three are January's 0, February's 1000
            // and March's 480.
            Assert.That(forms["供水量(吨)"].Take(3).Select(v => (string)v) , Is.EqualTo(new[] { "0", "1000", "480" }));
            // Index 1 is February's loss share, (1000 − 700) / 1000 = 30%; index 2 is March's
            // least MNF, the 2 from the day rows.
            Assert.That((string)forms["产销差率(%)"][1] + "," + (string)forms["夜间最小流量最小值(m³/h)"][2], Is.EqualTo("30,2"));
            Assert.That((string)Get("GetSaleDepartment?name=" + Q(name) + "&year=2043")["getMe"][0]["list"][0]["sale"][1], Is.EqualTo("30%"));
            Assert.That((string)Get("GetSaleDepartmentOfJingZhou?name=" + Q(name) + "&year=2043")["getMe"][0]["list"][0]["areaName"], Is.EqualTo(name));
            JToken month = Get("QuerySummaryMonthReport?level=" + Q("全部") + "&queryMonth=2043-02&buildStatus=&filterOffice=").Single(r => (string)r["id"] == area.ToString());
            // February sold 600 + 100 = 700, which leaves 300 of the 1000 supplied as non-revenue
            // water.
            Assert.That((double)month["sellWater"] + "," + (double)month["nrw"], Is.EqualTo("700,300"));
            Assert.That((double)Get("QuerySummaryMultiMonthReport?level=" + Q("全部") + "&fromMonth=2043-02&toMonth=2043-03&buildStatus=&filterOffice=").Single(r => (string)r["id"] == area.ToString())["supply"], Is.EqualTo(1480));
            Assert.That((double)Get("EvaluationOper/GetWaterSupplyAndSaleList?areaName=" + Q(name) + "&startTime=2043-02-01&endTime=2043-02-01")["list"].Single()["salesVolume"], Is.EqualTo(700));
            JToken leak = Get("HomeOper/GetLeakageList?startTime=2043-02-01&endTime=2043-03-01&areaName=&isDMA=&onlyHasSon=")["list"].Single(l => (string)l["name"] == name);
            // Across February and March: supply 1000 + 480 = 1480, and sold 700 + 30 = 730.
            Assert.That((double)leak["sum"] + "," + (double)leak["quantitySum"], Is.EqualTo("1480,730"));
            JToken evaluated = Get("EvaluationOper/GetLeakageList?startTime=2043-02-01&endTime=2043-03-01&areaName=&isDMA=&onlyHasSon=")["list"].Single(l => (string)l["name"] == name);
            Assert.That((double)evaluated["sum"] + "," + (double)evaluated["quantitySum"], Is.EqualTo("1480,730"));
            JToken byArea = Get("EvaluationOper/GetWaterSupplyAndSaleByAreaList?areaName=" + Q(name) + "&startTime=2043-02-01&endTime=2043-02-01");
            Assert.That((double)byArea["data"]["supplySum"] + "," + (double)byArea["data"]["saleSum"], Is.EqualTo("1000,700"), byArea.ToString());
            // An empty area name is refused, and the message ends in a full-width exclamation
            // mark.
            Assert.That((string)Get("EvaluationOper/GetWaterSupplyAndSaleByAreaList?areaName=&startTime=&endTime=")["errMsg"], Is.EqualTo("区域名称不能为空！"));
            // The settings the reports read back.
            JToken night = Get("QueryMnfTimeRange");
            Assert.That((string)night["start"] + "-" + (string)night["end"] + "," + (string)Get("QueryMonthSupplyCycle")["start"], Is.EqualTo("01:00:00-05:00:00,自然月开始"));

            // The leakage rate of a month: the loss share less the corrections (R2 at its least, -0.03, with no DN75 pipes).
            JToken rate = Get("GetAreaLeakageRateAndParameter?areaID=" + area + "&time=2043-02&type=month")["data"];
            Assert.That((double)rate["R2"], Is.EqualTo(-0.03));
            // 0.25 is February's (1000 − 750) / 1000, using registered water; the rate subtracts
            // the four corrections and is rounded to four places.
            Assert.That((double)rate["漏损率"], Is.EqualTo(Math.Round(0.25 - (double)rate["R1"] - (double)rate["R2"] - (double)rate["R3"] - (double)rate["R4"], 4)));
            // Months are keyed as year and month with no separator, so February 2043 is 204302.
            Assert.That((double)Get("GetAreaLeakageRate?areaID=" + area + "&startTime=2043-02-01&endTime=2043-03-01&type=month")["data"][name]["204302"], Is.EqualTo((double)rate["漏损率"]));
            // Only supply is given, and the update writes it back into February's balance as
            // allSupportWater.
            Ok(Get("UpdateAreaLeakageRateAndParameter?areaID=" + area + "&time=2043-02&type=month&avgPress=&supply=2000&register=&maxDepth=&jmSupply=&DN75="));
            Assert.That((double)Get("GetDMA2WaterBalance?dmaid=" + area + "&queryMonth=2043-02-01&type=month")["getMe"].Single()["allSupportWater"], Is.EqualTo(2000));
            Assert.That((string)Get("GetAreaLeakageRateAndParameter?areaID=&time=2043-02&type=month")["errMsg"], Is.EqualTo("区域ID参数缺失"));
        }

        [Test]
        public void TheLeakSettingsOfAYearAreKeptInItsHistory()
        {
            // An empty year sets the current values, here 0.6.
            Ok(Post("LeakEvalParamSet", "yearAvgFacPress=0.6&maxFrozenDepth=1.2&year="));
            // A year with no values keeps the current settings as that year's history; asking
            // twice must still leave a single row, as the count below checks.
            Ok(Post("LeakEvalParamSet", "year=2044"));
            Ok(Post("LeakEvalParamSet", "year=2044"));
            // The current value changes to 0.7 only after 2044 was kept, so 2044 still reads 0.6.
            Ok(Post("LeakEvalParamSet", "yearAvgFacPress=0.7&maxFrozenDepth=1.2&year="));
            Assert.That((double)Get("QueryLeakEvalParam?year=2044")["yearAvgFacPress"], Is.EqualTo(0.6));
            Assert.That((double)Get("QueryLeakEvalParam?year=")["yearAvgFacPress"], Is.EqualTo(0.7));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("select count(*) from CIV_DMA2_SYSCONFIG_HIS where Year=2044 and ConfigName='年平均出厂压力'")), Is.EqualTo(1));
            // This job keeps the current year's settings, which now read 0.7.
            Ok(Get("DmaOper/UpdateSysConfigHIS"));
            Assert.That((double)Get("QueryLeakEvalParam?year=" + DateTime.Now.Year)["yearAvgFacPress"], Is.EqualTo(0.7));
            Ok(Post("DayTimeRangeSet", "start=06:00:00&end=22:00:00"));
            Assert.That((string)Get("QueryDayTimeRange")["end"], Is.EqualTo("22:00:00"));
            Ok(Post("MonthSaleCycleSet", "start=" + Q("上月:26") + "&end=" + Q("本月:25")));
            Assert.That((string)Get("QueryMonthSaleCycle")["start"], Is.EqualTo("上月:26"));
            // The changed sale cycle is put back to natural months so that later tests see the
            // usual settings.
            Settings();
        }

        [Test]
        public void ASensorsCurveShowsItsNightMinimumAndItsSpanTotalWithItsOffset()
        {
            Settings();
            const string day = "2045-07-08";
            string name = Unique("曲线区");
            int area = Area(name);
            var meter = Station("累计流量", 1, 1);
            Ok(Mount(area, meter.station, meter.sensor, "入口", "累计流量"));
            // Cumulative readings of 100, 110, 125 and 130 at 01, 02, 03 and 05 o'clock, with none
            // at 04.
            foreach (var (hour, value) in new[] { ("01", 100), ("02", 110), ("03", 125), ("05", 130) })
                WorkflowData.Execute("insert into hourcachedata(SensorID,PT,PV) values(@p0,@p1,@p2)", meter.sensor, day + " " + hour + ":00:00", value);

            JToken curve = Get("GetSensorValueCurve?IDs=" + meter.sensor + "&startTime=" + day + " 00:00:00&endTime=" + day + " 23:59:59")["data"].Single().First;
            // Four readings give four points, and within the night hours 01–05 the least is 100 at
            // 01:00.
            Assert.That(((JObject)curve["指标值"]).Count + "," + (double)curve["夜间最小值"][day + " 01:00:00"], Is.EqualTo("4,100"));
            const string end = "2045-07-09";
            JToken trend = Get("GetSensorValueCurveOfTrend?IDs=" + meter.sensor + "&startTime=" + day + "&endTime=" + end + "&type=day")["data"].Single().First;
            // The span total is 130 − 100 = 30, and 02:00~03:00 is 125 − 110 = 15.
            Assert.That((double)trend["合计值"] + "," + (double)trend["指标值"]["02:00~03:00"], Is.EqualTo("30,15"));
            // An offset of 5 saved over the span raises the total to 35 and is reported as the
            // deviation.
            Ok(Post("SaveDMA2SensorOffsetValue", "sensor_id=" + meter.sensor + "&start_time=" + day + "&end_time=" + end + "&offset_value=5"));
            trend = Get("GetSensorValueCurveOfTrend?IDs=" + meter.sensor + "&startTime=" + day + "&endTime=" + end + "&type=day")["data"].Single().First;
            Assert.That((double)trend["合计值"] + "," + (double)trend["偏差值"], Is.EqualTo("35,5"));
            Assert.That((string)Post("SaveDMA2SensorOffsetValue", "sensor_id=" + meter.sensor + "&offset_value=x")["errMsg"], Is.EqualTo("偏差值无效"));
            Assert.That((string)Get("GetSensorValueCurve?IDs=&startTime=&endTime=")["errMsg"], Is.EqualTo("请选择传感器！"));

            // The area's inlet volume of each hour from its cumulative meters.
            JToken hours = Get("GetAreaWaterAnalysisForms?areaName=" + Q(name) + "&type=day&time=" + day)["getMe"];
            // Day readings of 1000 on July 1 and 1040 on July 2 feed the month view.
            WorkflowData.Execute("insert into daycachedata(SensorID,PT,PV) values(@p0,'2045-07-01 00:00:00',1000),(@p0,'2045-07-02 00:00:00',1040)", meter.sensor);
            // July 1's volume is the next day's reading less its own, 1040 − 1000 = 40.
            Assert.That((string)Get("GetAreaWaterAnalysisForms?areaName=" + Q(name) + "&type=month&time=" + day)["getMe"].Single(h => (string)h["时间"] == "2045-07-01")["进水合计"], Is.EqualTo("40"));
            // 01:00~02:00 is 110 − 100 = 10; 04:00~05:00 is empty because there is no 04:00
            // reading to take a difference from.
            Assert.That((string)hours.Single(h => (string)h["时间"] == "01:00~02:00")["进水合计"] + "," + (string)hours.Single(h => (string)h["时间"] == "04:00~05:00")["进水合计"], Is.EqualTo("10,"));
        }

        [Test]
        public void ASensorsYearTrendGivesAMonthWithoutReadingsNoVolume()
        {
            var meter = Station("累计流量", 1, 1);
            // Readings exist only in March, so February has nothing to take a difference from.
            WorkflowData.Execute("insert into daycachedata(SensorID,PT,PV) values(@p0,'2049-03-01 00:00:00',1000),(@p0,'2049-03-20 00:00:00',1040)", meter.sensor);
            JToken trend = Get("GetSensorValueCurveOfTrend?IDs=" + meter.sensor + "&startTime=2049-02-01&endTime=2049-03-31&type=year")["data"].Single().First;
            // February shows 0, and the span total is 1040 − 1000 = 40.
            Assert.That((double)trend["指标值"]["2049年2月"] + "," + (double)trend["合计值"], Is.EqualTo("0,40"));
        }

        [Test]
        public void AnAreasDayReportShowsItsLeastHourWhenMidnightHasNoReading()
        {
            const string day = "2049-04-08";
            string name = Unique("日报区");
            int area = Area(name);
            var meter = Station("累计流量", 1, 1);
            Ok(Mount(area, meter.station, meter.sensor, "入口", "累计流量"));
            // No reading at 00:00, so the day has no 00:00~01:00 figure at all.
            foreach (var (hour, value) in new[] { ("01", 100), ("02", 110), ("03", 125) })
                WorkflowData.Execute("insert into hourcachedata(SensorID,PT,PV) values(@p0,@p1,@p2)", meter.sensor, day + " " + hour + ":00:00", value);
            JToken rows = Get("GetAreaWaterAnalysisForms?areaName=" + Q(name) + "&type=day&time=" + day)["getMe"];
            // The hours are 01~02 = 10 and 02~03 = 15, so the least is 10 at 01:00~02:00, found
            // even though midnight has no reading.
            Assert.That((string)rows.Single(r => (string)r["时间"] == "最小值")["进水合计"] + "," + (string)rows.Single(r => (string)r["时间"] == "最小值时间")["进水合计"], Is.EqualTo("10,01:00~02:00"));
        }

        [Test]
        public void AMountedSensorOutOfItsLimitsRaisesAnAlarmThatEndsOrIsClosed()
        {
            string name = Unique("报警区");
            int area = Area(name, extra: "{\"isDMAArea\":\"1\"}");
            var press = Station("压力", 1, 1);
            Ok(Mount(area, press.station, press.sensor, "入口", "压力"));
            // 150 lies above the upper limit of 100 that Station gave the sensor.
            WorkflowData.Execute("insert into SensorRealTime(SensorID,LastTime,LastValue) values(@p0,'2046-01-01 08:00:00',150)", press.sensor);
            Ok(Get("DmaOper/UpdateAlarmInfo"));
            JToken alarm = Get("monitorAlarm/GetRealTimeEquipment?areaId=" + area)["list"].Single();
            Assert.That((string)alarm["SensorID"] + "," + (string)alarm["Flag"] + "," + (string)alarm["Value"] + "," + (string)alarm["AreaName"], Is.EqualTo(press.sensor + ",1,150," + name));
            Assert.That((int)Get("EvaluationOper/GetAlarmDataByArea?areaName=" + Q(name) + "&startTime=&endTime=")["data"]["equipAlarmCount"], Is.EqualTo(1));

            // 50 is back within 1..100, so the alarm ends at this reading's time, 09:00.
            WorkflowData.Execute("update SensorRealTime set LastValue=50,LastTime='2046-01-01 09:00:00' where SensorID=@p0", press.sensor);
            Ok(Get("DmaOper/UpdateAlarmInfo"));
            Assert.That(Get("monitorAlarm/GetRealTimeEquipment?areaId=" + area)["list"], Is.Empty);
            JToken ended = Get("monitorAlarm/GetEquipment?areaId=" + area + "&startTime=&endTime=")["list"].Single();
            Assert.That((string)ended["endTime"], Does.Contain("2046").And.Contain("09:00:00"));
            // An equipment alarm is closed by sensor ID and start time, not by a row ID.
            Ok(Get("monitorAlarm/CloseAlarm?type=3&ID=" + press.sensor + "&startTime=" + Q("2046-01-01 08:00:00")));
            Assert.That(Get("monitorAlarm/GetEquipment?areaId=" + area + "&startTime=&endTime=")["list"], Is.Empty);
            // Closing the alarm of an unknown sensor answers with -1001 at the top level.
            Assert.That((string)Get("monitorAlarm/CloseAlarm?type=3&ID=" + Unique("S") + "&startTime=" + Q("2046-01-01 08:00:00"))["statusCode"], Is.EqualTo("-1001"));
        }

        [Test]
        public void EachRootAreaOnTheHomePageHasItsOwnLossOfAYearBefore()
        {
            // The month one month back from now, then one year earlier, formatted yyyy-MM.
            string lastYear = DateTime.Now.AddMonths(-1).AddYears(-1).ToString("yyyy-MM");
            string first = Unique("首页甲"), second = Unique("首页乙");
            foreach (var (name, billed) in new[] { (first, 750), (second, 500) })
                Ok(Post("SaveDMA2Balance", "{\"dmaid\":\"" + Area(name) + "\",\"month\":\"" + lastYear + "\",\"allSupportWater\":1000,\"meteringBillingWater\":" + billed + "}"));
            JToken list = Get("HomeOper/GetAreaBaseInfoList?areaName=")["list"];
            // Each area keeps its own share: (1000 − 750) / 1000 = 25% and (1000 − 500) / 1000 =
            // 50%.
            Assert.That(new[] { first, second }.Select(n => (double)list.Single(l => (string)l["name"] == n)["lastYearLeakageEfficiency"]), Is.EqualTo(new[] { 25.0, 50.0 }));
        }

        [Test]
        public void TheHomePageAndEvaluationReadTheAreasEventsAndFigures()
        {
            string name = Unique("首页区");
            int area = Area(name, extra: "{\"isDMAArea\":\"1\",\"areaSize\":3.5}");
            Area(Unique("子区"), area);
            // DMA分区 holds a comma-wrapped list in which the area's name appears after another
            // entry.
            string pos = ",x," + name + ",";
            WorkflowData.Execute("insert into 检漏_明漏事件表(降低漏失量,坐标位置,确认点地址,检漏公司,上报时间,DMA分区) values(2.5,'1,2','甲路','检漏队','2047-02-03 10:00:00',@p0),(1.5,'3,4','乙路','检漏队','2047-02-04 10:00:00',@p0)", pos);
            WorkflowData.Execute("insert into 检漏_暗漏事件表(降低漏失量,坐标位置,确认点地址,检漏公司,上报时间,DMA分区) values(4,'5,6','丙路','检漏队','2047-02-03 11:00:00',@p0)", pos);
            WorkflowData.Execute("insert into 维修_抢维修事件工单表(上报时间,上报人名称,详细地址,坐标位置,维修队,事件状态,DMA分区) values('2047-02-03 12:00:00','张','丁路','7,8','一队','已处理',@p0),('2047-02-05 12:00:00','李','戊路','9,9','一队','处理中',@p0)", pos);

            JToken leak = Get("EvaluationOper/GetleakageTable?station=" + Q(name) + "&type=" + Q("明漏") + "&startTime=&endTime=");
            // Two 明漏 events, and info is their reduced loss added up, 2.5 + 1.5 = 4.
            Assert.That((int)leak["totalRcdNum"] + "," + (string)leak["say"]["info"], Is.EqualTo("2,4"));
            JToken repair = Get("EvaluationOper/GetRepairTable?station=" + Q(name) + "&type=&startTime=&endTime=");
            Assert.That((int)repair["totalRcdNum"] + "," + (string)repair["say"]["info"], Is.EqualTo("2,1"));
            JToken days = Get("HomeOper/GetLDAndLSL?areaName=" + Q(name) + "&startTime=2047-02-03&endTime=2047-02-04")["list"];
            // Per day, the 3rd has two events (明漏 2.5 plus 暗漏 4 = 6.5) and the 4th has one (1.5).
            Assert.That(days.Select(d => (int)d["ldCount"] + ":" + (double)d["lsl"]), Is.EqualTo(new[] { "2:6.5", "1:1.5" }));

            // The patrol feedbacks of the area in a span (their table named, joined to the points they answer).
            string table = Unique("巡检反馈");
            WorkflowData.Execute("CREATE TABLE [" + table + "] (ID int, GIS编号 nvarchar(50), 是否完好 nvarchar(10), 拍照 nvarchar(100), GIS坐标 nvarchar(50), 状态 nvarchar(10), 备注 nvarchar(50), 反馈坐标 nvarchar(50), 反馈距离 nvarchar(20), DMA分区 nvarchar(200))");
            WorkflowData.Execute("insert into [" + table + "](ID,GIS编号,是否完好,DMA分区) values(1,'V1','是',@p0),(2,'V2','否',@p0)", pos);
            WorkflowData.Execute("insert into CIV_PATROL_TASK_POINT(FeedbackID,ArriveTime) values(1,'2047-02-03 09:00:00'),(2,'2046-01-01 09:00:00')");
            // Only feedback 1 arrived within the span; feedback 2's point arrived a year earlier,
            // so it is left out.
            Assert.That(Get("EvaluationOper/GetPartolTable?station=" + Q(name) + "&table=" + Q(table) + "&startTime=2047-02-01&endTime=2047-03-01")["list"].Select(r => (string)r["FieldValue"]), Is.EqualTo(new[] { "V1" }));

            // isDMA=true lists this area exactly once.
            Assert.That((int)Get("EvaluationOper/GetAreaList?level=&isDMA=true&userId=")["list"].Count(a => (string)a["areaName"] == name), Is.EqualTo(1));
            // A user with no configured stations gets an error instead of a list.
            Assert.That((string)Get("EvaluationOper/GetAreaList?level=1&isDMA=false&userId=999999")["errMsg"], Is.EqualTo("该用户没有配置站点！"));
            Assert.That((string)Get("GetPlanForms?name=" + Q(name))["getMe"].Single()["children1"], Does.StartWith("子区"));
            Assert.That(Get("GetFisrtLevelAreaName")["getMe"].Select(n => (string)n), Does.Contain(name));
            Assert.That((int)Get("HomeOper/GetBuildStatusList?areaName=")["list"].Where(s => (string)s["level"] == "DMA" && (string)s["status"] == "运行中").Sum(s => (int)s["count"]), Is.GreaterThanOrEqualTo(1));

            // Last month's balance makes the area's loss share on the home page.
            string lastMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
            // 200 supplied against 150 billed makes a 25% loss share.
            Ok(Post("SaveDMA2Balance", "{\"dmaid\":\"" + area + "\",\"month\":\"" + lastMonth + "\",\"allSupportWater\":200,\"meteringBillingWater\":150}"));
            JToken info = Get("HomeOper/GetAreaBaseInfoList?areaName=" + Q(name));
            Assert.That((double)info["list"].Single()["leakageEfficiency"] + "," + (double)info["list"].Single()["regionalArea"] + "," + (double)info["totalLeakageEfficiency"], Is.EqualTo("25,3.5,25"));
            // The list is indexed by month from January, so last month's entry sits at Month − 1.
            Assert.That((double)Get("HomeOper/GetMonthlyAverageLeakagList?areaName=" + Q(name) + "&onlyOneMonth=1")["list"][DateTime.Now.AddMonths(-1).Month - 1]["thisSum"], Is.EqualTo(25));
        }
    }
}
