/*
 * Tests the galnebex REST service: queries, statistics and equipment counts on the mapdrawing map
 * service, each valve's latest operation, map marks, and SMS sending. Get joins a path to Service
 * and parses the answer as JSON. Database rows are seeded through the statically imported Execute
 * and Scalar, under a random prefix that keeps earlier runs' rows out of keyword filters.
 * GisMaps.Put publishes the map before the map test queries it. The SMS test runs against a
 * gateway stub on port 8121 that records each phone and message and checks the signature against
 * the value it was built with.
 */
using System;
using System.Linq;
using System.Net;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 011_CityServerGalneBex at rest/services/galnebex.svc: the map service jobs (059's) on the map
    /// service mapdrawing (see MapServerMapTests), the latest valve operations (阀门开关信息表), the map
    /// marks of WebMapMarkTBL and the messages sent to the SMS platform (the HTTP stand-in's route
    /// /api/SmsSend/zd/, reached through the proxy on 127.0.0.1:8121).
    /// </summary>
    [TestFixture]
    public class GalneBexTests
    {
        private const string Service = "/rest/services/galnebex.svc/";
        /// <summary>
        /// Map requests are resolved under the service path, so a layer query reads Map +
        /// "/1/query".
        /// </summary>
        private const string Map = Service + "mapdrawing";
        /// <summary>
        /// Given to the gateway stub; a stub built with another value answers 签名错误, as the last
        /// block of the SMS test shows.
        /// </summary>
        private const string Secret = "YOUR_SMS_SECRET";
        /// <summary>
        /// One Random shared by all tests, so that prefixes within a run come from one sequence.
        /// </summary>
        private static readonly Random random = new Random();

        private static string Q(string value)
        {
            // Percent-encodes Chinese field names, conditions and JSON geometry for use in a query
            // string or form body.
            return Uri.EscapeDataString(value);
        }

        private static JToken Get(string path)
        {
            // Parses the answer as JSON of any shape, so an answer that is not JSON throws here.
            return JToken.Parse(Site.Get(Service + path));
        }

        [Test]
        public void TheMapServiceJobsQueryCountAndCollectOnTheMapAndRefuseAnUnknownField()
        {
            GisMaps.Put("mapdrawing");
            Assert.That((string)Get("CaseManage/test"), Is.EqualTo("测试成功"));
            // The condition 口径>250 is escaped; among the pipes on layer 1 only P2 meets it.
            JObject pipes = JObject.Parse(Site.Get(Map + "/1/query?f=json&outFields=编号&where=" + Q("口径>250")));
            Assert.That(pipes["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P2" }));
            // The same query operation by POST form, on layer 0, by object id 2.
            JObject posted = JObject.Parse(Site.Post(Map + "/0/query", "f=json&outFields=" + Q("编号") + "&objectIds=2", "application/x-www-form-urlencoded"));
            Assert.That(posted["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "V2" }));
            // A like search for 铸铁 in 管材 matches 球墨铸铁, so P2 is returned again.
            JObject like = JObject.Parse(Site.Get(Map + "/1/queryBy1LikeCondition?fieldName=管材&text=" + Q("铸铁")));
            Assert.That(like["features"].Select(f => (string)f["attributes"]["编号"]), Is.EqualTo(new[] { "P2" }));
            // An envelope from 0 to 400 on both axes; both the statistics and the collect calls
            // below reuse it.
            string all = "geometryType=civGeometryEnvelope&geometry=" + Q("{\"xmin\":0,\"ymin\":0,\"xmax\":400,\"ymax\":400}");
            JObject sums = JObject.Parse(Site.Post(Map + "/1/simpleStatistics", "statisticField=" + Q("口径") + "&statisticType=sum&groupField=" + Q("管材") + "&" + all, "application/x-www-form-urlencoded"));
            // The sum appears under the field name plus _求和; EquivalentTo is used because the
            // order of the groups is not fixed.
            Assert.That(sums["features"].Select(f => (string)f["attributes"]["管材"] + ":" + (string)f["attributes"]["口径_求和"]), Is.EquivalentTo(new[] { "PE:200", "球墨铸铁:300" }));
            JObject collected = JObject.Parse(Site.Get(Map + "/0/equipmentCollect?" + all));
            // Equipment is counted per layer inside the envelope: layer 0 gives 阀门 with 2.
            Assert.That(collected["features"].Select(f => (string)f["attributes"]["图层名称"] + ":" + (string)f["attributes"]["统计结果"]), Is.EqualTo(new[] { "阀门:2" }));
            // A field the layer lacks: the GIS server refuses it and the query answers nothing.
            Assert.That(Site.Get(Map + "/1/queryBy1LikeCondition?fieldName=埋深&text=1"), Is.Empty);
        }

        [Test]
        public void TheValveRecordsAreEachValvesLatestOperationByKeywordUserAndStation()
        {
            // Valve numbers are prefix-1 and prefix-2, so a keyword search by the prefix sees only
            // this run's valves.
            string prefix = "GB" + random.Next(100000, 999999);
            string worker = "阀门工" + prefix, other = "巡检员" + prefix;
            foreach (string name in new[] { worker, other })
                Execute("insert into FLOW_USERS (名称, 工号) values (@p0, @p0)", name);
            Execute("insert into FLOW_GROUPS (名称, 类型, 编码) values (@p0, 1, @p1)", "管网所" + prefix, prefix + "-1");
            Execute("insert into FLOW_GROUPS (名称, 类型, 编码) values (@p0, 2, @p1)", "站点_" + prefix, prefix + "-2");
            // Only the worker joins both groups, the type-1 管网所 group and the type-2 站点_ group;
            // the other user has no group at all.
            Execute("insert into FLOW_USER_ROLE (用户ID, 机构ID) select u.用户ID, g.机构ID from FLOW_USERS u, FLOW_GROUPS g where u.名称 = @p0 and g.名称 in (@p1, @p2)", worker, "管网所" + prefix, "站点_" + prefix);
            // Adds one operation for the given valve, with a fixed layer, caliber and coordinate
            // and the given type, person and time.
            Action<string, string, string, DateTime> operate = (valve, oper, person, time) =>
                Execute("insert into 阀门开关信息表 (编号, GIS图层, 口径, 坐标位置, 操作类型, 操作人, 操作时间) values (@p0, N'阀门', '300', '100,200', @p1, @p2, @p3)", valve, oper, person, time);
            // Valve -1 is closed and then opened a day later; valve -2 is closed after both by the
            // other user.
            operate(prefix + "-1", "关阀", worker, new DateTime(2024, 3, 1, 8, 0, 0));
            operate(prefix + "-1", "开阀", worker, new DateTime(2024, 3, 2, 8, 0, 0));
            operate(prefix + "-2", "关阀", other, new DateTime(2024, 3, 3, 8, 0, 0));

            JObject all = (JObject)Get("ValveSwitch/getValveSwitchRecord?valveNoSearchKeyword=" + prefix + "&userName=&station=");
            Assert.That((string)all["say"]["statusCode"], Is.EqualTo("0000"));
            // One entry per valve, holding its latest operation, newest first: valve -2, then
            // valve -1 with 开阀 and not its earlier 关阀.
            Assert.That(all["getMe"].Select(v => (string)v["valveNo"] + ":" + (string)v["valveOper"] + ":" + (string)v["operPerson"]),
                Is.EqualTo(new[] { prefix + "-2:关阀:" + other, prefix + "-1:开阀:" + worker }));
            JToken latest = all["getMe"][1];
            // operPersonDept gives the worker's 管网所 group, not the station group the worker also
            // belongs to.
            Assert.That((string)latest["layerName"] + "|" + (string)latest["valveCaliber"] + "|" + (string)latest["valveCoordinate"] + "|" + (string)latest["operPersonDept"],
                Is.EqualTo("阀门|300|100,200|管网所" + prefix));
            Assert.That(DateTime.Parse((string)latest["operTime"]), Is.EqualTo(new DateTime(2024, 3, 2, 8, 0, 0)));

            // The query is appended directly after the prefix, so a query starting with "-3" turns
            // the keyword into prefix-3.
            Func<string, string> valves = query => string.Join(",", Get("ValveSwitch/getValveSwitchRecord?valveNoSearchKeyword=" + prefix + query)["getMe"].Select(v => (string)v["valveNo"]));
            Assert.That(valves("&userName=" + Q(other) + "&station="), Is.EqualTo(prefix + "-2"));
            // Filtering the station by the prefix keeps only valve -1, whose operator is in a
            // group carrying it; the other user is in none.
            Assert.That(valves("&userName=&station=" + prefix), Is.EqualTo(prefix + "-1"));
            // No valve prefix-3 exists, so the list is empty.
            Assert.That(valves("-3&userName=&station="), Is.Empty);
        }

        [Test]
        public void MapMarksAreAddedAndListedByOwnerPermissionKeywordAndAreaAndAMarkWithoutANameIsRefused()
        {
            // The owner is used as 工号; the viewer has no user row and is identified only by name.
            string owner = "MK" + random.Next(100000, 999999), viewer = owner + "v";
            Execute("insert into FLOW_USERS (名称, 工号) values (@p0, @p1)", "标记人" + owner, owner);
            JObject added = (JObject)Get("AddMapMark2?gonghao=" + owner + "&markName=" + Q(owner + "公有点") + "&geometry=" + Q("{\"x\":100,\"y\":100}")
                + "&geometryType=civGeometryPoint&symbol=s1&permission=" + Q("公有"));
            Assert.That((string)added["success"]["message"], Is.EqualTo("添加成功"), added.ToString());
            // The private polyline is added by POST and its answer is not read; the listings below
            // show it was stored.
            Site.Post(Service + "AddMapMark2", "gonghao=" + owner + "&markName=" + Q(owner + "私有线") + "&geometry=" + Q("{\"paths\":[[[300,300],[350,350]]]}")
                + "&geometryType=civGeometryPolyline&symbol=s2&permission=" + Q("私有"), "application/x-www-form-urlencoded");

            // Joins the returned mark names in answer order.
            Func<string, string> names = query => string.Join(",", ((JArray)Get("GetMapMarkList2?gonghao=" + owner + query)).Select(m => (string)m["name"]));
            // The owner sees both marks, in the order they were added.
            Assert.That(names("&userName=" + owner + "&keyWords=&geometry=&geometryType="), Is.EqualTo(owner + "公有点," + owner + "私有线"));
            // Another user sees the public ones only; admin sees all.
            Assert.That(names("&userName=" + viewer + "&keyWords=&geometry=&geometryType="), Is.EqualTo(owner + "公有点"));
            // The keyword 私有 leaves only the polyline, whose name contains it.
            Assert.That(names("&userName=admin&keyWords=" + Q("私有") + "&geometry=&geometryType="), Is.EqualTo(owner + "私有线"));
            // This envelope, from 200 to 400, contains the polyline from (300,300) to (350,350)
            // but not the point at (100,100).
            string north = Q("{\"xmin\":200,\"ymin\":200,\"xmax\":400,\"ymax\":400}");
            Assert.That(names("&userName=admin&keyWords=&geometry=" + north + "&geometryType=civGeometryEnvelope"), Is.EqualTo(owner + "私有线"));
            JToken mark = ((JArray)Get("GetMapMarkList2?gonghao=" + owner + "&userName=admin&keyWords=" + Q("公有") + "&geometry=&geometryType="))[0];
            // author is the owner's user name, not the 工号, and geometry comes back as an object
            // whose x is 100.
            Assert.That((string)mark["author"] + ":" + (string)mark["symbol"] + ":" + (double)mark["geometry"]["x"], Is.EqualTo("标记人" + owner + ":s1:100"));

            // With every field empty, the mark is refused with an error message instead of a
            // success message.
            JObject refused = (JObject)Get("AddMapMark2?gonghao=" + owner + "&markName=&geometry=&geometryType=&symbol=&permission=");
            Assert.That((string)refused["error"]["message"], Is.EqualTo("添加失败，信息不完整"));
        }

        [Test]
        public void MapMarkMoveShiftsTheMarksMadeBeforeTheCutOffEastward()
        {
            string owner = "MV" + random.Next(100000, 999999);
            // Creation times are milliseconds since the Unix epoch; old falls before the move's
            // cut-off and recent after it.
            long old = (long)(new DateTime(2022, 1, 1) - new DateTime(1970, 1, 1)).TotalMilliseconds;
            long recent = (long)(new DateTime(2023, 1, 1) - new DateTime(1970, 1, 1)).TotalMilliseconds;
            Execute("insert into WebMapMarkTBL (markName, geometry, geometryType, gonghao, ctreateTime) values (N'旧点', '{\"x\":10,\"y\":20}', 'civGeometryPoint', @p0, @p1)", owner, old);
            Execute("insert into WebMapMarkTBL (markName, geometry, geometryType, gonghao, ctreateTime) values (N'旧面', '{\"rings\":[[[1,2],[3,4],[5,6]]]}', 'civGeometryPolygon', @p0, @p1)", owner, old);
            Execute("insert into WebMapMarkTBL (markName, geometry, geometryType, gonghao, ctreateTime) values (N'新点', '{\"x\":10,\"y\":20}', 'civGeometryPoint', @p0, @p1)", owner, recent);
            // MapMarkMove takes no parameters; its errMsg is shown when it does not answer 0000.
            JObject status = (JObject)Get("MapMarkMove");
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), (string)status["errMsg"]);
            Func<string, JObject> geometry = name => JObject.Parse((string)Scalar("select geometry from WebMapMarkTBL where gonghao = @p0 and markName = @p1", owner, name));
            // The old point's x moves from 10 to 500010, 500000 eastward.
            Assert.That((double)geometry("旧点")["x"], Is.EqualTo(500010));
            // Every vertex of the old polygon's ring moves the same way: x values 1, 3 and 5
            // become 500001, 500003 and 500005.
            Assert.That(geometry("旧面")["rings"][0].Select(p => (double)p[0]), Is.EqualTo(new[] { 500001.0, 500003.0, 500005.0 }));
            // The recent point keeps x at 10.
            Assert.That((double)geometry("新点")["x"], Is.EqualTo(10));
        }

        [Test]
        public void MessagesGoToThePlatformSignedAndAWrongNumberIsReported()
        {
            using (var gateway = new SmsGateway("http://*:8121/").SmsSendZd(Secret))
            {
                // SendOutMessage takes phones and message.
                JObject sent = (JObject)Get("SendOutMessage?phones=13800138011&message=" + Q("停水通知"));
                Assert.That((string)sent["statusCode"], Is.EqualTo("0000"), (string)sent["errMsg"]);
                // SendMessage takes name-phone pairs separated by commas, and each phone gets its
                // own message.
                JObject posted = JObject.Parse(Site.Post(Service + "SendMessage", "userInfos=" + Q("张三-13800138012,李四-13800138013") + "&content=" + Q("爆管影响"), "application/x-www-form-urlencoded"));
                Assert.That((string)posted["statusCode"], Is.EqualTo("0000"), (string)posted["errMsg"]);
                // The stub records one phone:message pair per message, in arrival order.
                Assert.That(gateway.SmsSendZdReceived.Select(m => m.Key + ":" + m.Value),
                    Is.EqualTo(new[] { "13800138011:停水通知", "13800138012:爆管影响", "13800138013:爆管影响" }));

                // A list that mixes a malformed number, 12345, with a valid one.
                JObject wrong = (JObject)Get("SendMessage?userInfos=" + Q("王五-12345,赵六-13800138014") + "&content=" + Q("爆管影响"));
                Assert.That((string)wrong["statusCode"], Is.EqualTo("EX1001"));
                // The error names both the user and the number and ends with a semicolon.
                Assert.That((string)wrong["errMsg"], Is.EqualTo("用户：王五,电话：12345 短信发送失败，错误原因：手机号码格式错误;"));
                // The valid number in the same call was still sent.
                Assert.That(gateway.SmsSendZdReceived.Last().Key, Is.EqualTo("13800138014"));
            }
            // The first stub was disposed when its using block ended, so this stub can listen on
            // the same port; its different value makes the platform answer 签名错误, which the service
            // passes on as errMsg.
            using (new SmsGateway("http://*:8121/").SmsSendZd("another secret"))
                Assert.That((string)((JObject)Get("SendOutMessage?phones=13800138011&message=x"))["errMsg"], Is.EqualTo("签名错误"));
        }
    }
}
