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
        private const string Service = "/rest/services/dma2.svc/";

        private static JToken Get(string operation)
        {
            using (var response = Site.Send("GET", Service + operation))
            {
                string body = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), operation + ": " + body);
                return JToken.Parse(body);
            }
        }

        private static JToken Post(string operation, string body)
        {
            using (var response = Site.Send("POST", Service + operation, body, "text/plain"))
            {
                string text = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), operation + ": " + text);
                return JToken.Parse(text);
            }
        }

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static void Ok(JToken status)
        {
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), (string)status["errMsg"]);
        }

        /// <summary>A new area (its ID) under parent, its boundary the square x0,y0..x1,y1 when given.</summary>
        private static int Area(string name, int parent = -1, double[] box = null, string extra = "")
        {
            var area = new JObject { ["areaName"] = name, ["parentId"] = parent.ToString(), ["areaState"] = "运行中", ["areaLineLen"] = 2000, ["areaUserCount"] = 10 };
            if (box != null) area["areaPos"] = $"{{\"rings\":[[[{box[0]},{box[1]}],[{box[2]},{box[1]}],[{box[2]},{box[3]}],[{box[0]},{box[3]}]]]}}";
            if (extra != "") area.Merge(JObject.Parse(extra));
            JToken added = Post("AddDMA2", area.ToString());
            Ok(added);
            return (int)added["info"];
        }

        private static int kinds;

        /// <summary>A station of a new type with one sensor of a type of the data kind given; (station ID, sensor ID, station type).</summary>
        private static (int station, string sensor, string type) Station(string kind, double x, double y)
        {
            string type = Unique("站型");
            int typeId = Convert.ToInt32(WorkflowData.Scalar("insert into stationtype(Name) values(@p0);select SCOPE_IDENTITY()", type));
            int station = Convert.ToInt32(WorkflowData.Scalar("insert into station(Name,StationTypeID,X,Y) values(@p0,@p1,@p2,@p3);select SCOPE_IDENTITY()", Unique("站"), typeId, x, y));
            int kindId = Convert.ToInt32(WorkflowData.Scalar("insert into DataKind(Name) values(@p0);select SCOPE_IDENTITY()", kind));
            int sensorType = Convert.ToInt32(WorkflowData.Scalar("insert into sensortype(Name,DataKindID) values(@p0,@p1);select SCOPE_IDENTITY()", kind + (++kinds), kindId));
            string sensor = Unique("S");
            WorkflowData.Execute("insert into sensor(ID,Name,StationID,SensorTypeID,Uplimit,Lowlimit) values(@p0,@p1,@p2,@p3,100,1)", sensor, kind, station, sensorType);
            return (station, sensor, type);
        }

        private static JToken Mount(int area, int station, string sensor, string position, string dmaType)
        {
            return Get("BindSensorData?areaID=" + area + "&stationID=" + station + "&man=u&manID=1&stationType=&meterPosition=" + Q(position) + "&sensorID=" + sensor + "&sensorType=&DMASensorType=" + Q(dmaType));
        }

        [Test]
        public void AreasAreAddedEditedMovedAndDeleted()
        {
            string name = Unique("区");
            int root = Area(name), child = Area(Unique("子区"), root, extra: "{\"isDMAArea\":\"1\"}"), other = Area(Unique("区"));
            JToken node = Get("GetDMA2AreasTree?roles=&noDMA=false")["getMe"].Single(a => (int)a["ID"] == root);
            Assert.That(node["children"].Select(c => (int)c["ID"]), Is.EqualTo(new[] { child }));
            Assert.That((int)Get("GetAreaData?dmaid=" + child)["getMe"][0]["areaLevel"], Is.EqualTo(2));
            Assert.That(Get("GetAreaDataOnLevel?level=2&parentid=" + root + "&roles=")["getMe"].Select(a => (int)a["ID"]), Is.EqualTo(new[] { child }));
            Assert.That(Get("GetISDMAAreaData?roles=")["getMe"].Select(a => (int)a["ID"]), Does.Contain(child).And.Not.Contain(root));
            Assert.That(Get("GetDMA2AreasTree?roles=&noDMA=true")["getMe"].Single(a => (int)a["ID"] == root)["children"], Is.Empty);
            Assert.That((int)Get("GetAreaMaxLevel")["getMe"][0], Is.GreaterThanOrEqualTo(2));

            Ok(Post("EditDMA2", "{\"ID\":" + child + ",\"areaName\":\"" + name + "b\",\"areaState\":\"在建\"}"));
            Ok(Get("SiteMNF?areaID=" + child + "&target=2.5&max=4"));
            JToken edited = Get("GetAreaData?dmaid=" + child)["getMe"][0];
            Assert.That((string)edited["areaName"] + "," + (string)edited["areaState"] + "," + (double)edited["areaMNFMax"], Is.EqualTo(name + "b,在建,4"));

            Ok(Get("DragDmaTree?dmaid=" + child + "&newParentID=" + other + "&dropIds=" + child + "&newLevel="));
            Assert.That((string)Get("GetAreaData?dmaid=" + child)["getMe"][0]["parentId"], Is.EqualTo(other.ToString()));
            Ok(Get("DeleteDMA2?dmaid=" + other));
            Assert.That((string)Get("GetAreaData?dmaid=" + child)["say"]["errMsg"], Is.EqualTo("区域不存在"));

            Assert.That((string)Post("AddDMA2", "{\"areaName\":\"\"}")["errMsg"], Is.EqualTo("区域名称不能为空"));
            Assert.That((string)Post("AddDMA2", "{\"areaName\":\"x\",\"parentId\":\"999999\"}")["errMsg"], Is.EqualTo("上级区域不存在"));
            Assert.That((string)Post("EditDMA2", "{\"ID\":999999,\"areaName\":\"x\"}")["errMsg"], Is.EqualTo("区域不存在"));
            int below = Area(Unique("子区"), root);
            Assert.That((string)Get("DragDmaTree?dmaid=" + root + "&newParentID=" + below + "&dropIds=&newLevel=")["errMsg"], Is.EqualTo("不能移动到自身或下级区域下"));
            Assert.That((string)Get("DeleteDMA2?dmaid=999999")["errMsg"], Is.EqualTo("区域不存在"));
            Assert.That((string)Get("SiteMNF?areaID=" + root + "&target=x&max=1")["errMsg"], Is.EqualTo("最小流量值无效"));
        }

        [Test]
        public void StationsAreMountedInAreasAndBoundToTheirDevices()
        {
            int area = Area(Unique("区"), box: new double[] { 100, 100, 200, 200 });
            var inside = Station("瞬时流量", 150, 150);
            var outside = Station("压力", 300, 150);
            WorkflowData.Execute("insert into SensorRealTime(SensorID,LastTime,LastValue,FirstValue) values(@p0,'2030-01-02 03:00:00',12.5,11)", inside.sensor);

            Assert.That(Get("GetStationType")["getMe"].Select(t => (string)t), Does.Contain(inside.type));
            Assert.That(Get("GetUnbindStationInArea?areaID=" + area + "&stationType=&diff=1")["getMe"].Select(s => (string)s), Does.Contain(inside.station.ToString()).And.Not.Contain(outside.station.ToString()));
            Ok(Mount(area, inside.station, inside.sensor, "入口", "瞬时流量"));
            Ok(Post("BindSensorDataPost", "areaID=" + area + "&stationID=" + outside.station + "&meterPosition=" + Q("出口") + "&sensorID=" + outside.sensor + "&DMASensorType=" + Q("压力")));
            Assert.That(Get("GetUnbindStationInArea?areaID=" + area + "&stationType=&diff=1")["getMe"].Select(s => (string)s), Does.Not.Contain(inside.station.ToString()));

            JToken tree = Get("GetStationTree?areaID=" + area + "&diff=0&stationType=" + Q(inside.type))["getMe"].Single();
            Assert.That((int)tree["isChecked"] + "," + (string)tree["meterPosition"], Is.EqualTo("1,入口"));
            Assert.That(Get("GetStationMount?areaID=" + area + "&stationType=")["getMe"].Select(m => (string)m["sensorID"] + ":" + (string)m["meterPosition"]),
                Is.EquivalentTo(new[] { inside.sensor + ":入口", outside.sensor + ":出口" }));
            Assert.That((string)Get("GetSensorRealTimeValue?sensorID=" + inside.sensor)["getMe"][0], Is.EqualTo("12.5"));
            JToken point = Get("QueryDMAMonitorPoint?IDs=" + area)["getMe"].Single(p => (string)p["ID"] == inside.station.ToString());
            Assert.That((double)point["sensor"][0]["lastValue"], Is.EqualTo(12.5));
            Assert.That(Get("GetSensorList?ID=&areaID=" + area)["getMe"].Select(s => (string)s["sensorID"]), Is.EquivalentTo(new[] { inside.sensor, outside.sensor }));
            Assert.That((string)Get("GetSensorListOfStationID?IDs=" + area + "&sensorTypes=&DMASensorTypes=" + Q("压力"))["getMe"].Single()["sensorID"], Is.EqualTo(outside.sensor));

            // The areas' counts of mounted flow and pressure sensors, shown by the construction report; the stations' area.
            Ok(Get("DmaOper/UpdateBindStationInfo"));
            string name = (string)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaName"];
            JToken report = Get("QueryConstructReport?level=&buildStatus=&searchValue=" + Q(name) + "&userOption=&userNum=&pipeOption=&pipeLength=&filterOffice=").Single();
            Assert.That((string)report["linkFlowDes"] + "|" + (string)report["linkPressDes"], Is.EqualTo("入口：1|出口：1"));
            Ok(Get("SyncAreaToSensor"));
            Assert.That((string)WorkflowData.Scalar("select areaName from station where ID=@p0", inside.station), Is.EqualTo(name));

            Ok(Get("BindDeviceToStation?stationID=" + inside.station + "&gisNum=G1&layerName=" + Q("流量计") + "&OID=7&X=151&Y=152"));
            JToken bound = Get("GetStationList")["getMe"].Single(s => (string)s["ID"] == inside.station.ToString());
            Assert.That((string)bound["gisLayer"] + "," + (string)bound["X"], Is.EqualTo("流量计,151"));
            Ok(Get("UnbindDeviceToStation?stationID=" + inside.station));
            Assert.That((string)Get("GetStationList")["getMe"].Single(s => (string)s["ID"] == inside.station.ToString())["gisLayer"], Is.Empty);

            Ok(Get("UnMountSensor?areaID=" + area + "&stationID=" + outside.station));
            Assert.That((string)Get("UnMountSensor?areaID=" + area + "&stationID=" + outside.station)["errMsg"], Is.EqualTo("该站点未挂接"));
            Assert.That((string)Mount(999999, inside.station, inside.sensor, "入口", "瞬时流量")["errMsg"], Is.EqualTo("区域不存在"));
            Assert.That((string)Get("UnbindDeviceToStation?stationID=999999")["errMsg"], Is.EqualTo("站点不存在"));
            Assert.That((string)Get("GetUnbindStationInArea?areaID=" + Area(Unique("区")) + "&stationType=&diff=1")["say"]["statusCode"], Is.EqualTo("-1001"));
        }

        private static int oid = new Random().Next(100000, 900000);

        /// <summary>A meter (its OID and 用户号) at x, y.</summary>
        private static (int oid, string no) Meter(double x, double y, string type = "居民")
        {
            int id = ++oid;
            string no = Unique("U");
            WorkflowData.Execute("insert into WaterMeterInfo(OID,用户号,用户名,用户地址,用户类型,水表号,X,Y) values(@p0,@p1,@p2,'路1号',@p3,@p4,@p5,@p6)", id, no, Unique("户"), type, "B" + no, x, y);
            return (id, no);
        }

        [Test]
        public void MetersAreLinkedToTheAreasTheyLieIn()
        {
            int area = Area(Unique("区"), box: new double[] { 1000, 1000, 1100, 1100 });
            var a = Meter(1050, 1050);
            var b = Meter(1060, 1060);
            var far = Meter(5000, 5000);

            Assert.That(Get("GetUserNoInArea?areaID=" + area + "&diff=1")["getMe"].Select(u => (string)u), Is.EquivalentTo(new[] { a.no, b.no }));
            Assert.That((int)Get("GetUsersTree?areaID=" + area + "&pageIndex=1&pageSize=5&info=" + a.no)["totalRcdNum"], Is.EqualTo(1));
            Ok(Get("MountUser?areaID=" + area + "&userNo=" + a.no + "&man=u&manID=1&LinkId=" + a.oid + "&info=&isAll=false"));
            JToken mounted = Get("GetUsersMount?areaID=" + area + "&pageIndex=1&pageSize=5&info=");
            Assert.That(mounted["getMe"].Select(u => (string)u["UserNo"]), Is.EqualTo(new[] { a.no }));
            Assert.That(Get("GetUserNoInArea?areaID=" + area + "&diff=1")["getMe"].Select(u => (string)u), Is.EqualTo(new[] { b.no }));
            Assert.That((int)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaUserCount"], Is.EqualTo(1));
            Assert.That((string)Get("MountUser?areaID=" + area + "&userNo=&man=u&manID=1&LinkId=" + a.oid + "&info=&isAll=false")["errMsg"], Is.EqualTo("该用户已挂接"));

            // The timed job links the meters inside the boundary.
            string name = (string)Get("GetAreaData?dmaid=" + area)["getMe"][0]["areaName"];
            Ok(Get("DmaOper/UpdateUserToArea?areaName=" + Q(name)));
            Assert.That(Get("GetUsersMount?areaID=" + area + "&pageIndex=1&pageSize=5&info=")["getMe"].Select(u => (string)u["UserNo"]), Is.EquivalentTo(new[] { a.no, b.no }));
            Assert.That((int)Get("HomeOper/GetUserProportionList?areaName=" + Q(name))["list"].Single()["count"], Is.EqualTo(2));

            Ok(Get("UnMountUser?areaID=" + area + "&userNo=" + a.no + "&LinkId=&info=&isAll=false"));
            Assert.That((string)Get("UnMountUser?areaID=" + area + "&userNo=" + a.no + "&LinkId=" + a.oid + "&info=&isAll=false")["errMsg"], Is.EqualTo("该用户未挂接"));
            Assert.That((string)Get("MountUser?areaID=" + area + "&userNo=&man=u&manID=1&LinkId=&info=&isAll=false")["errMsg"], Is.EqualTo("用户不能为空"));
            Assert.That((string)Get("DmaOper/UpdateUserToArea?areaName=" + Q(Unique("无")))["errMsg"], Is.EqualTo("区域不存在"));

            // The meters' places from their features in the GIS database's class table (备注 = 水表号).
            int fcls = new Random().Next(700000, 800000);
            string layer = Unique("水表层");
            WorkflowData.Execute("insert into MPDB_FCLS(FCLSID,Name) values(@p0,@p1)", fcls, layer);
            WorkflowData.Execute("CREATE TABLE MA" + fcls + " (备注 nvarchar(50), 横坐标 float, 纵坐标 float, 管长 float)");
            WorkflowData.Execute("insert into MA" + fcls + "(备注,横坐标,纵坐标,管长) values(@p0,1.5,2.5,30),('x',0,0,12.25)", "B" + far.no);
            Ok(Get("DmaOper/UpdateUserPosition?mapName=m&layerNames=" + Q(layer) + "&forceUpdatePos=1"));
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("select X from WaterMeterInfo where OID=@p0", far.oid)), Is.EqualTo(1.5));
            Assert.That((double)Get("SystemOper/GetPipLength?mapName=m&layerNames=" + Q(layer + ",无"))["data"], Is.EqualTo(42.25));
            Assert.That((string)Get("SystemOper/GetPipLength?mapName=m&layerNames=" + Q(Unique("无此层")))["errMsg"], Is.EqualTo("图层不存在"));
        }
    }
}
