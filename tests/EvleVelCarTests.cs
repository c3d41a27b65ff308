/*
 * Tests the vehicle queries of the gas service against a VehiclePlatform object that SmsGateway
 * serves over HTTP while a using block is open. Each test runs inside OnPlatform, which first
 * writes the 车辆配置信息 node and its children through WithDictionary and only then starts the gateway,
 * so the settings exist before any call and outlive it. Tests fill the platform's Vehicles,
 * Locations and Tracks, call the service through Call, and read back the platform's Tokens and the
 * 记录 row to see when a token was asked for. NewPatrolCarTests uses WithDictionary the same way for
 * its own node.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CityInterface.Stubs;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 162's vehicles (EvleVel/GasManageREST.svc GetAllPatrolCarInfo, GetSingleCarTrace): CarOper asks the vehicle platform
    /// at the dictionary's 车辆配置信息/baseUrl (the HTTP stand-in's /v1/ route) for a token, kept in the node 记录, the
    /// vehicles of its carList with their last positions, and a vehicle's track. CarOper reads the dictionary once, so every
    /// test gives it the same settings.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class EvleVelCarTests
    {
        private const string Svc = "/EvleVel/GasManageREST.svc/";

        /// <summary>
        /// Sends a GET to the service path plus the query and parses the reply as XML; a reply that
        /// is not XML makes XElement.Parse throw and fails the test.
        /// </summary>
        private static XElement Call(string query)
        {
            return XElement.Parse(Site.Get(Svc + query));
        }

        /// <summary>
        /// The top node's settings for the test (a top node already there is set aside and put back after it).
        /// </summary>
        internal static void WithDictionary(string top, Action test, params string[] children)
        {
            // Parks any existing root node of this name under PARENTID -9162, so the INSERT below
            // leaves exactly one root node with the name. The subqueries on NODENAME and PARENTID
            // -1 then find a single NODEID. The finally block moves the parked node back.
            WorkflowData.Execute("UPDATE SYSDATADICTIONARY SET PARENTID = -9162 WHERE NODENAME = @p0 AND PARENTID = -1", top);
            try
            {
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, '', -1)", top);
                // children holds name/value pairs, so it must have an even length. i steps by 2
                // and is also used as ORDERID, so OnPlatform's four pairs get ORDERIDs 0, 2, 4 and
                // 6 in the order given.
                for (int i = 0; i < children.Length; i += 2)
                    WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) SELECT @p1, @p2, NODEID, @p3 FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1", top, children[i], children[i + 1], i);
                test();
            }
            finally
            {
                // Runs even when the inserts or the test throw. Children are deleted before their
                // root, and only the node at PARENTID -1 is touched, so the parked node survives.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1); DELETE FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1", top);
                // If no node was parked, this matches no row and changes nothing.
                WorkflowData.Execute("UPDATE SYSDATADICTIONARY SET PARENTID = -1 WHERE NODENAME = @p0 AND PARENTID = -9162", top);
            }
        }

        private static void OnPlatform(Action<VehiclePlatform> test)
        {
            // User matches the dictionary's userName, car162, so the platform hands out a token.
            // The first test later changes User so that the two no longer match.
            var platform = new VehiclePlatform { User = "car162", AppKey = "YOUR_APP_KEY", Secret = "YOUR_APP_SECRET" };
            WithDictionary("车辆配置信息", () =>
            {
                // The gateway is disposed at the end of this using, which is still inside
                // WithDictionary, before the dictionary rows are removed.
                using (new SmsGateway("http://127.0.0.1:8120/").VehiclePlatform(platform))
                    test(platform);
            }, "baseUrl", "http://127.0.0.1:8120", "userName", "car162", "carList", "浙A16201,浙A16202", "记录", "");
        }

        /// <summary>
        /// Writes the 记录 child of the root 车辆配置信息 node, which holds the token and the time it was
        /// taken. An empty value leaves no token to reuse.
        /// </summary>
        private static void Record(string value)
        {
            WorkflowData.Execute("UPDATE SYSDATADICTIONARY SET NODEVALUE = @p0 WHERE NODENAME = '记录' AND PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '车辆配置信息' AND PARENTID = -1)", value);
        }

        private static void Vehicle(VehiclePlatform platform, string imei, string plate, int status, int speed, double lat)
        {
            // vehicleTypeId is "T" plus the imei, which the tests expect back as keyForCar, e.g.
            // T86201.
            platform.Vehicles.Add(new JObject { ["imei"] = imei, ["licensePlate"] = plate, ["vehicleTypeId"] = "T" + imei });
            // Positions are keyed by imei; every vehicle gets the same lng and gpsTime, so only
            // status, speed and lat tell them apart.
            platform.Locations[imei] = new JObject { ["imei"] = imei, ["status"] = status, ["speed"] = speed, ["lat"] = lat, ["lng"] = 120.1, ["gpsTime"] = "2031-01-01 08:00:00" };
        }

        [Test]
        public void TheVehiclesOfTheCarListAreReadWithTheirPositionsAndAnUnknownUserGetsNoToken()
        {
            OnPlatform(platform =>
            {
                Vehicle(platform, "86201", "浙A16201", 1, 30, 30.1);
                Vehicle(platform, "86202", "浙A16202", 0, 0, 30.2);
                // The third plate is not in the dictionary's carList, so this vehicle is expected
                // to be left out of the answer.
                Vehicle(platform, "86203", "浙A16203", 1, 0, 30.3);
                XElement cars = Call("GetAllPatrolCarInfo");
                Assert.That(V(cars, "ret"), Is.EqualTo("1"), cars.ToString());
                // Moving (a speed): 2; offline (status 0): 3; a plate outside carList left out.
                Assert.That(All(cars, "CarInfo").Select(c => V(c, "name") + "|" + V(c, "imei") + "|" + V(c, "keyForCar") + "|" + V(c, "carStatus") + "|" + V(c, "lat")),
                    Is.EqualTo(new[] { "浙A16201|86201|T86201|2|30.1", "浙A16202|86202|T86202|3|30.2" }));
                // The first car has a position, so its x is expected to hold something other than
                // 0.
                Assert.That(V(All(cars, "CarInfo")[0], "x"), Is.Not.EqualTo("0"));

                // Clearing 记录 forces a new token request. Because the platform's User no longer
                // matches the configured userName, that request fails.
                Record("");
                platform.User = "other";
                Assert.That(V(Call("GetAllPatrolCarInfo"), "msg"), Is.EqualTo("获取token失败"));
            });
        }

        [Test]
        public void AVehicleThePlatformHasNoPositionForIsListedWithoutOne()
        {
            OnPlatform(platform =>
            {
                Vehicle(platform, "86201", "浙A16201", 1, 30, 30.1);
                // This vehicle gets no Locations entry, so the platform knows it but has no
                // position for it.
                platform.Vehicles.Add(new JObject { ["imei"] = "86202", ["licensePlate"] = "浙A16202", ["vehicleTypeId"] = "T86202" });
                XElement cars = Call("GetAllPatrolCarInfo");
                Assert.That(V(cars, "ret"), Is.EqualTo("1"), cars.ToString());
                // The trailing "|" shows an empty carStatus for the vehicle without a position.
                Assert.That(All(cars, "CarInfo").Select(c => V(c, "name") + "|" + V(c, "carStatus")), Is.EqualTo(new[] { "浙A16201|2", "浙A16202|" }));
            });
        }

        [Test]
        public void AVehiclesTrackIsReadBetweenTwoTimesAndOneStartingOverThreeMonthsAgoIsRefused()
        {
            OnPlatform(platform =>
            {
                // day is yesterday and before is the day ahead of it. Of the three track points,
                // two fall on day and one on before.
                string day = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), before = DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd");
                platform.Tracks["86201"] = new[] { day + " 08:00:00|30.11|20", day + " 09:00:00|30.12|25", before + " 08:00:00|30.13|5" }.Select(t => t.Split('|'))
                    .Select(t => new JObject { ["gpsTime"] = t[0], ["lat"] = double.Parse(t[1]), ["lng"] = 120.1, ["gpsSpeed"] = int.Parse(t[2]) }).ToList();
                // The window spans only day, so the 08:00 point of before is expected to be
                // dropped. Two points remain, in platform order.
                XElement track = Call("GetSingleCarTrace?code=86201&startTime=" + Q(day + " 00:00:00") + "&endTime=" + Q(day + " 23:59:59"));
                Assert.That(V(track, "ret"), Is.EqualTo("1"), track.ToString());
                Assert.That(All(track, "CarHistoryPoint").Select(t => V(t, "time") + "|" + V(t, "lat") + "|" + V(t, "speed")),
                    Is.EqualTo(new[] { day + " 08:00:00|30.11|20", day + " 09:00:00|30.12|25" }));

                // A start four months back is beyond the three-month limit, so the call is refused
                // with ret 0 and no track is read.
                XElement refused = Call("GetSingleCarTrace?code=86201&startTime=" + Q(DateTime.Now.AddMonths(-4).ToString("yyyy-MM-dd HH:mm:ss")) + "&endTime=" + Q(day + " 23:59:59"));
                Assert.That(V(refused, "ret") + "|" + V(refused, "msg"), Is.EqualTo("0|只允许查近3个月内的轨迹数据"));
            });
        }

        /// <summary>The token is kept in 记录 ("token,time") and used for ten minutes; then a new one is asked for.</summary>
        [Test]
        public void TheTokenIsKeptTenMinutesAndOneThePlatformDoesNotKnowIsRefused()
        {
            OnPlatform(platform =>
            {
                Vehicle(platform, "86201", "浙A16201", 1, 0, 30.1);
                Call("GetAllPatrolCarInfo");
                // The second call finds the fresh token in 记录, so the platform is asked only once,
                // as Tokens.Count of 1 shows.
                Call("GetAllPatrolCarInfo");
                Assert.That(platform.Tokens.Count, Is.EqualTo(1));
                // 记录 holds the token, then a comma, then the time it was taken.
                Assert.That(Convert.ToString(WorkflowData.Scalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = '记录' AND PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '车辆配置信息' AND PARENTID = -1)")),
                    Does.StartWith(platform.Tokens[0] + ","));

                // A time 11 minutes back is past the ten-minute window, so the next call asks for
                // a second token.
                Record(platform.Tokens[0] + "," + DateTime.Now.AddMinutes(-11).ToString("yyyy-MM-dd HH:mm:ss"));
                Assert.That(V(Call("GetAllPatrolCarInfo"), "ret"), Is.EqualTo("1"));
                Assert.That(platform.Tokens.Count, Is.EqualTo(2));

                // An unknown token stamped now is still inside the window, so it is sent without
                // asking for a new one. The platform then rejects it.
                Record("unknown," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                Assert.That(V(Call("GetAllPatrolCarInfo"), "msg"), Is.EqualTo("token无效"));
            });
        }
    }

    /// <summary>
    /// 319's vehicles (Services/Peldavia_MapGISCitySvr_NewPatrol/REST/NewPatrolREST.svc GetAllPatrolCarInfo, GetSingleCarTrace):
    /// 026's CarPatrolOper on the vehicle GPS platform of the dictionary's 车辆轨迹配置信息 (the HTTP stand-in's CarGps route).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class NewPatrolCarTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_NewPatrol/REST/NewPatrolREST.svc/";

        /// <summary>
        /// Builds two cars for the GPS platform. State "5" is expected as carStatus 2 and state "1"
        /// as 3. Only C319 has a track. key is what the platform expects; the dictionary always
        /// holds key319, so any other value makes the two differ.
        /// </summary>
        internal static CarGpsPlatform Platform(string key)
        {
            var platform = new CarGpsPlatform { User = "car319", Key = key };
            platform.Cars.Add(new JObject { ["carId"] = "C319", ["carName"] = "城东巡检车319", ["carPlate"] = "浙D319", ["teamId"] = 3, ["teamName"] = "城东班", ["time"] = "2031-01-01 08:00:00", ["speed"] = "0", ["state"] = "5", ["lat"] = 29.9, ["lng"] = 120.5 });
            platform.Cars.Add(new JObject { ["carId"] = "C320", ["carName"] = "城西巡检车320", ["carPlate"] = "浙D320", ["teamId"] = 3, ["teamName"] = "城西班", ["time"] = "2031-01-01 08:00:00", ["speed"] = "0", ["state"] = "1", ["lat"] = 29.8, ["lng"] = 120.4 });
            platform.Tracks["C319"] = new System.Collections.Generic.List<JObject> { new JObject { ["time"] = "2031-01-01 07:00:00", ["lat"] = 29.91, ["lng"] = 120.51 } };
            return platform;
        }

        internal static void OnPlatform(CarGpsPlatform platform, Action test)
        {
            EvleVelCarTests.WithDictionary("车辆轨迹配置信息", () =>
            {
                // The gateway stays up only for the test action and is disposed before
                // WithDictionary removes the 车辆轨迹配置信息 rows.
                using (new SmsGateway("http://127.0.0.1:8120/").CarGps(platform))
                    test();
            }, "请求IP", "http://127.0.0.1:8120", "用户名", "car319", "key", "key319");
        }

        [Test]
        public void ThePatrolCarsAndATrackAreReadFromTheGpsPlatformAndABadKeyIsRefused()
        {
            OnPlatform(Platform("key319"), () =>
            {
                XElement cars = XElement.Parse(Site.Get(Svc + "GetAllPatrolCarInfo"));
                Assert.That(All(cars, "CarInfo").Select(c => V(c, "name") + "|" + V(c, "imei") + "|" + V(c, "group_name") + "|" + V(c, "carStatus")),
                    Is.EqualTo(new[] { "城东巡检车319|浙D319|城东班|2", "城西巡检车320|浙D320|城西班|3" }), cars.ToString());
                // This service takes the car as carCode and reads it by carId, not by plate. The
                // one track point of C319 lies inside the window.
                XElement track = XElement.Parse(Site.Get(Svc + "GetSingleCarTrace?carCode=C319&startTime=" + Q("2031-01-01 00:00:00") + "&endTime=" + Q("2031-01-01 23:59:59")));
                Assert.That(All(track, "CarHistoryPoint").Select(t => V(t, "lat")), Is.EqualTo(new[] { "29.91" }));
                // The using disposes the response. The endpoint is expected to answer 501 rather
                // than perform the request.
                using (HttpWebResponse pending = Site.Send("GET", Svc + "EmergencyRequisition?type=0&tripId=C319&xy=1"))
                    Assert.That(pending.StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented));
            });
            // A second OnPlatform writes the dictionary afresh. Only the platform's key differs
            // from the configured key319, and that is enough for the session request to fail.
            OnPlatform(Platform("other"), () =>
                Assert.That(V(XElement.Parse(Site.Get(Svc + "GetAllPatrolCarInfo")), "msg"), Is.EqualTo("获取sessionID失败，用户名或密码错误")));
        }
    }
}
