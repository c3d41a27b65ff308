/*
 * Checks the melredex service operations against data the tests seed themselves. Each test inserts
 * rows through the shared Execute and Scalar helpers, then calls an operation through Get (JSON
 * answers) or Xml (XML answers), and compares the answer with the counts, rates and lists those
 * rows imply. Station, area, device and table names carry a fresh Guid fragment, so a test only
 * ever matches its own rows. Tables and configuration rows that a test creates are removed in
 * finally blocks, while most seeded event rows are left in place. The snapshot tests also read the
 * MySQL table biz_06003160_yyzxzbrqxx directly through Snapshots to see the row the service
 * writes.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 078's services (rest/services/melredex.svc): the Asian Games figures written into the data centre's MySQL database
    /// (MariaDB, the dictionary's 亚运会MySQL数据库配置/数据中心).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class MelredexTests
    {
        /// <summary>
        /// Snapshots and the patrol-car test both use this string, and it is also handed to the
        /// dictionary wrapper in that test, so the rows checked are read from the database named in
        /// that call; CharSet=utf8mb4 keeps the Chinese text intact when it is read back.
        /// </summary>
        private const string MySqlConnection = "Server=127.0.0.1;Port=3306;Database=yayun;Uid=root;Pwd=;CharSet=utf8mb4;SslMode=none";

        /// <summary>
        /// Calls one melredex operation through JsonService and returns the parsed JSON. The
        /// operation string may carry a path such as OnePicture/... and a query string, with
        /// Chinese values passed through JsonService.Q by the caller.
        /// </summary>
        private static JToken Get(string operation)
        {
            return JsonService.Get("melredex", operation);
        }

        /// <summary>
        /// Used for operations that answer XML. The raw text from the melredex.svc path is parsed
        /// whole, so a non-XML answer throws here rather than in an assertion.
        /// </summary>
        private static XElement Xml(string operation)
        {
            return XElement.Parse(Site.Get("/rest/services/melredex.svc/" + operation));
        }

        /// <summary>
        /// Matching on LocalName makes the service's XML namespace irrelevant. It returns the first
        /// descendant of that name anywhere below e; First throws when there is none, so the test
        /// fails with that exception instead of an assertion message.
        /// </summary>
        private static string Field(XElement e, string name)
        {
            return e.Descendants().First(d => d.Name.LocalName == name).Value;
        }

        /// <summary>
        /// Counts the rows of the snapshot table. Tests compare this count before and after a call
        /// to tell whether the service wrote a row; each call opens its own connection, and the
        /// using block closes it.
        /// </summary>
        private static long Snapshots()
        {
            // The constant shares its name with the connector class: in new
            // MySqlConnection(MySqlConnection) the first is the type and the argument is the
            // connection string.
            using (var conn = new MySqlConnection(MySqlConnection))
            {
                conn.Open();
                return Convert.ToInt64(new MySqlCommand("SELECT COUNT(*) FROM biz_06003160_yyzxzbrqxx", conn).ExecuteScalar());
            }
        }

        /// <summary>The figures need the data centre's database named in the dictionary before anything is read.</summary>
        [Test]
        public void TheFiguresAreRefusedUntilTheDataCentresDatabaseIsConfigured()
        {
            // Removes the configuration node both by name and by its two node ids, so the service
            // finds no MySQL configuration whatever earlier tests left behind.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (97800, 97801) OR NODENAME = '亚运会MySQL数据库配置'");
            // Taken before the call, so the check after it proves the refusal wrote nothing.
            long before = Snapshots();
            Assert.That((string)Get("UpdateYYHData")["errMsg"], Is.EqualTo("请在数据字典中配置mysql数据库连接！"));
            Assert.That(Snapshots(), Is.EqualTo(before));
        }

        /// <summary>
        /// The districts' patrol cars (319's, on the GPS platform): on the road (status 1, 2) of all (and 3), their rate and
        /// positions, written as one row.
        /// </summary>
        [Test]
        public void TheDistrictsPatrolCarsAreWrittenAsARow()
        {
            // Row count before the call; exactly one more row is expected once the wrappers
            // return.
            long before = Snapshots();
            // The call is made, and its statusCode checked, inside both wrappers. It therefore
            // runs while the platform built for key319 and the dictionary entry (node
            // 亚运会MySQL数据库配置, key 数据中心, value this test's connection string) are in place.
            EvleVelCarTests.WithDictionary("亚运会MySQL数据库配置", () => NewPatrolCarTests.OnPlatform(NewPatrolCarTests.Platform("key319"), () =>
                Assert.That((string)Get("UpdateYYHData")["statusCode"], Is.EqualTo("1"))), "数据中心", MySqlConnection);
            // One snapshot row per successful call.
            Assert.That(Snapshots(), Is.EqualTo(before + 1));
            using (var conn = new MySqlConnection(MySqlConnection))
            {
                conn.Open();
                // ORDER BY ID DESC LIMIT 1 takes the newest row, which is the one just written
                // when IDs grow. The columns are read by position, 0 to 4, in the order of the
                // select list.
                using (var row = new MySqlCommand("SELECT ID, XJQXCCS, XJQXCLDMS, XJQXCLCCL, QXXJCLWZ FROM biz_06003160_yyzxzbrqxx ORDER BY ID DESC LIMIT 1", conn).ExecuteReader())
                {
                    row.Read();
                    // Car count, cars on the road and their rate are joined with |. With 2 cars
                    // and 1 of them on the road, the rate is 1 of 2, shown as 50%.
                    Assert.That(row[1] + "|" + row[2] + "|" + row[3], Is.EqualTo("2|1|50%"));
                    // The positions column holds JSON array text. Only its name fields are
                    // compared, and the array must hold exactly one entry, 城东巡检车319.
                    Assert.That(JArray.Parse((string)row[4]).Select(p => (string)p["name"]), Is.EqualTo(new[] { "城东巡检车319" }));
                    // before is reused to hold the new row's ID, converted to long from the boxed
                    // column value.
                    before = Convert.ToInt64(row[0]);
                }
                // The written row is deleted by its ID through a parameter, so later runs start
                // counting from the same base.
                var delete = new MySqlCommand("DELETE FROM biz_06003160_yyzxzbrqxx WHERE ID = @id", conn);
                delete.Parameters.AddWithValue("@id", before);
                delete.ExecuteNonQuery();
            }
        }

        /// <summary>The third-party construction events of a station reported in the period, and those closed in it (deleted ones left out).</summary>
        [Test]
        public void AStationsNewAndClosedEventsAreCounted()
        {
            // A fresh 8-character Guid fragment makes the station unique, so rows left by earlier
            // runs or other tests never enter the counts; the event codes are derived from it.
            string station = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string code = station + "-1";
            // Four events of the station, with the values after the SQL going to @p0..@p4 in
            // order. -1 is closed and reported in the period, -2 is open with 是否删除 0, -3 is
            // deleted (1), and -4 was reported the month after the period.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 上报时间, 处理站点, 是否删除) VALUES (@p0, '已处理', '2031-05-02 10:00:00', @p1, NULL), " +
                    "(@p2, '处理中', '2031-05-03 10:00:00', @p1, 0), (@p3, '处理中', '2031-05-03 11:00:00', @p1, 1), (@p4, '处理中', '2031-06-03 11:00:00', @p1, NULL)",
                    code, station, station + "-2", station + "-3", station + "-4");
            // Only -1 gets a workflow row, with an end time inside the period, so it is the one
            // event that can count as closed.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 结束时间) VALUES (@p0, '2031-05-04 09:00:00')", code);
            JToken counted = Get("OnePicture/GetNewEventAndCloseEvent?startTime=2031-05-01&endTime=2031-05-31&station=" + JsonService.Q(station));
            // 新增=2 is -1 and -2: NULL and 0 both count as not deleted, -3 is deleted and -4 falls
            // outside the period. 关闭=1 is -1, which ended inside the period. The keys come in this
            // order.
            Assert.That(counted["list"].Select(k => (string)k["key"] + "=" + (string)k["value"]), Is.EqualTo(new[] { "新增=2", "关闭=1" }));
        }

        /// <summary>
        /// The key points of the eastern low-pressure patrol area that lie outside its boundary are removed, those inside
        /// stay; a boundary that is no polygon is answered with the failure.
        /// </summary>
        [Test]
        public void TheKeyPointsOutsideTheEasternAreaAreRemoved()
        {
            // Removes other areas of the same name first, so the only area with that name is this
            // test's row.
            Execute("DELETE FROM CIV_PATROL_AREA WHERE NAME = '城东区域低压日常巡检'");
            // The area starts with a boundary that is not polygon JSON, so the first call must
            // fail.
            Execute("INSERT INTO CIV_PATROL_AREA (NAME, AREAPOLYGON) VALUES ('城东区域低压日常巡检', 'no polygon')");
            // MAX(ID) picks the row just inserted.
            int area = Convert.ToInt32(Scalar("SELECT MAX(ID) FROM CIV_PATROL_AREA WHERE NAME = '城东区域低压日常巡检'"));
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Three key points tagged through AreaName: 5,5 and 2,9 lie inside the later 0–10
            // square, while 15,5 lies outside because x is beyond 10.
            Execute("INSERT INTO CIV_PATROL_KEYPOINT (Geometry, AreaID, AreaName) VALUES ('5,5', @p0, @p1), ('15,5', @p0, @p1), ('2,9', @p0, @p1)", area, tag);
            // The failure comes back as an answer whose text starts with 程序异常：, not as a thrown
            // error.
            Assert.That(Get("UpdateAreaKeyPoints").ToString(), Does.StartWith("程序异常："));
            // The boundary becomes rings JSON with one closed ring: the square from 0,0 to 10,10,
            // with its first point repeated at the end.
            Execute("UPDATE CIV_PATROL_AREA SET AREAPOLYGON = @p0 WHERE ID = @p1",
                    "{\"rings\":[[[0,0],[10,0],[10,10],[0,10],[0,0]]]}", area);
            // A successful run answers empty text.
            Assert.That(Get("UpdateAreaKeyPoints").ToString(), Is.Empty);
            // Two points other than 15,5 remain: 5,5 and 2,9, the ones inside.
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_PATROL_KEYPOINT WHERE AreaName = @p0 AND Geometry <> '15,5'", tag), Is.EqualTo(2));
            // Since the total is also 2, 15,5 is the point that was removed.
            Assert.That(Scalar("SELECT COUNT(*) FROM CIV_PATROL_KEYPOINT WHERE AreaName = @p0", tag), Is.EqualTo(2));
        }

        /// <summary>
        /// A station's open third-party construction events are counted for each safety document they hold (and all of
        /// them for the electronic archive); closed and deleted ones are not.
        /// </summary>
        [Test]
        public void AStationsOpenEventsAreCountedByTheirSafetyDocuments()
        {
            string station = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // -1 is 待处理 with 专项监护方案 a.pdf, an empty 安全交底告知书 and 安全保护协议书 b.pdf. -2 is 处理中 with only
            // c.pdf. -3 is closed (已处理) and -4 is deleted, so only -1 and -2 are open and not
            // deleted.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 处理站点, 是否删除, 专项监护方案, 安全交底告知书, 安全保护协议书) VALUES " +
                    "(@p0, '待处理', @p1, NULL, 'a.pdf', '', 'b.pdf'), (@p2, '处理中', @p1, 0, 'c.pdf', NULL, NULL), " +
                    "(@p3, '已处理', @p1, NULL, 'd.pdf', 'e.pdf', NULL), (@p4, '待处理', @p1, 1, 'f.pdf', 'g.pdf', NULL)",
                    station + "-1", station, station + "-2", station + "-3", station + "-4");
            // Empty start and end times leave the period open, so events without a 上报时间 are still
            // counted.
            JToken counted = Get("OnePicture/GetThreeEventFJ?startTime=&endTime=&station=" + JsonService.Q(station));
            // 专项监护方案=2 is a.pdf and c.pdf. 安全交底告知书=0 because an empty string counts as no
            // document, just like NULL. 安全保护协议书=1 is b.pdf. The two kinds never seeded are 0, and
            // 电子安全监管档案=2 counts both open events whatever they hold.
            Assert.That(counted["list"].Select(k => (string)k["key"] + "=" + (string)k["value"]),
                Is.EqualTo(new[] { "专项监护方案=2", "安全交底告知书=0", "安全警示标识=0", "安全监护联系卡=0", "安全保护协议书=1", "电子安全监管档案=2" }));
        }

        /// <summary>
        /// A device's repairs are its fault reports and its third-party construction events, newest first (void and
        /// deleted ones left out); a request without the layer or the device is refused.
        /// </summary>
        [Test]
        public void ADevicesRepairsAreItsFaultReportsAndConstructionEvents()
        {
            // A unique device number, so only this test's rows match the GIS编号 filter.
            string device = "D" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Fault reports on layer 阀门: f1 is open with address 北门 and description 漏气, a second
            // is void (无效), and a third is deleted.
            Execute("INSERT INTO 事件故障上报表 (事件编号, 事件状态, 上报时间, GIS图层, GIS编号, 事发地址, 事件描述, 是否删除) VALUES " +
                    "(@p0, '处理中', '2031-02-01', '阀门', @p1, '北门', '漏气', NULL), (@p2, '无效', '2031-02-02', '阀门', @p1, '', '', NULL), (@p3, '处理中', '2031-02-03', '阀门', @p1, '', '', 1)",
                    device + "-f1", device, device + "-void", device + "-deleted");
            // Construction events: c1 is on 阀门 with this device. The other has the same GIS编号 but
            // layer 管线, and must not match because the layer is part of the lookup.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 上报时间, GIS图层, GIS编号) VALUES (@p0, '处理中', '2031-02-05', '阀门', @p1), (@p2, '处理中', '2031-02-06', '管线', @p1)",
                    device + "-c1", device, device + "-other");
            XElement repairs = Xml("CaseManage/GetDeviceRepair?layerName=" + JsonService.Q("阀门") + "&gisNumber=" + device);
            // Expected: f1 as 事件上报, with address and description joined by a semicolon (北门;漏气),
            // then c1 as 第三方施工记录, whose description is three empty parts, ;;. The void, deleted
            // and other-layer rows are absent.
            Assert.That(repairs.Descendants().Where(d => d.Name.LocalName == "DeviceRepairInfo").Select(r => Field(r, "eventCode") + "/" + Field(r, "eventType") + "/" + Field(r, "eventDes")),
                Is.EqualTo(new[] { device + "-f1/事件上报/北门;漏气", device + "-c1/第三方施工记录/;;" }));
            // An empty layerName is answered with errMsg 设备图层名称不能为空, even though the device number
            // is valid.
            Assert.That(Field(Xml("CaseManage/GetDeviceRepair?layerName=&gisNumber=" + device), "errMsg"), Is.EqualTo("设备图层名称不能为空"));
            // With a layer given but no device number, the other message comes back.
            Assert.That(Field(Xml("CaseManage/GetDeviceRepair?layerName=x&gisNumber="), "errMsg"), Is.EqualTo("设备编号不能为空"));
        }

        /// <summary>
        /// Flattens a board's list into key=value pairs separated by spaces, in the answer's order,
        /// so a whole board compares as one string.
        /// </summary>
        private static string Pairs(JToken board)
        {
            return string.Join(" ", board["list"].Select(k => (string)k["key"] + "=" + (string)k["value"]));
        }

        /// <summary>
        /// A station's open construction events counted in a period, and by their pressure level and by their latest
        /// grading (ungraded ones under an empty key); a kind the board does not know is refused.
        /// </summary>
        [Test]
        public void AStationsOpenEventsAreCountedInAPeriodAndByKind()
        {
            string station = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // -1 and -2 are open 中压 events inside the period. -3 is a closed 低压 event, and -4 is
            // an open 低压 event reported a month later.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 上报时间, 处理站点, 压力级别) VALUES (@p0, '处理中', '2043-09-02 10:00:00', @p1, '中压'), " +
                    "(@p2, '待处理', '2043-09-03 10:00:00', @p1, '中压'), (@p3, '已处理', '2043-09-03 11:00:00', @p1, '低压'), (@p4, '处理中', '2043-10-03 11:00:00', @p1, '低压')",
                    station + "-1", station, station + "-2", station + "-3", station + "-4");
            // Only -1 gets a work order (o1), so only it can carry a grading.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES (@p0, @p1)", station + "-1", station + "-o1");
            // Two gradings for o1: 一般 first, then 重要 two days later. Only the later one is
            // expected to count.
            Execute("INSERT INTO 第三方施工分级管理 (工单编号, 重要程度, 上报时间) VALUES (@p0, '一般', '2043-09-02 11:00:00'), (@p0, '重要', '2043-09-04 11:00:00')", station + "-o1");
            // With empty times, the by-kind counts below span all dates, so -4 joins them.
            string q = "startTime=&endTime=&station=" + JsonService.Q(station);
            // Inside the period, -1 and -2 are open; -3 is closed and -4 falls outside, which
            // gives 2.
            Assert.That(Get("OnePicture/GetThreeSum?startTime=2043-09-01&endTime=2043-09-30&station=" + JsonService.Q(station)).ToString(), Is.EqualTo("2"));
            // Open events by pressure over all dates: -1 and -2 are 中压, -4 is 低压.
            Assert.That(Pairs(Get("OnePicture/GetEventNumByType?" + q + "&type=" + JsonService.Q("管段压力"))), Is.EqualTo("中压=2 低压=1"));
            // By latest grading, -1 counts under 重要. -2 and -4 have no grading and fall under the
            // empty key, hence =2 comes first.
            Assert.That(Pairs(Get("OnePicture/GetEventNumByType?" + q + "&type=" + JsonService.Q("分级管理"))), Is.EqualTo("=2 重要=1"));
            // An unknown type is answered with a message field rather than a list.
            JToken refused = Get("OnePicture/GetEventNumByType?" + q + "&type=x");
            Assert.That((string)refused["message"], Is.EqualTo("传入的类型不正确，请检查！"));
        }

        /// <summary>
        /// The week's supervision rate of a station ends on the day asked: each day the open events supervised that day
        /// over those reported up to it, in percent; two different days are refused, as is the patrol rate's week.
        /// </summary>
        [Test]
        public void AStationsWeekOfSupervisionEndsOnTheDayAsked()
        {
            string station = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Two open events: -1 reported on the week's second day and -2 on its fifth.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 上报时间, 处理站点) VALUES (@p0, '处理中', '2043-09-02 10:00:00', @p1), (@p2, '处理中', '2043-09-05 10:00:00', @p1)",
                    station + "-1", station, station + "-2");
            // Only -1 gets a work order, so only it can be supervised.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES (@p0, @p1)", station + "-1", station + "-o1");
            // o1 is supervised on the week's fourth and seventh days.
            Execute("INSERT INTO 第三方施工监管表 (工单编号, 上报时间) VALUES (@p0, '2043-09-04 09:00:00'), (@p0, '2043-09-07 09:00:00')", station + "-o1");
            string q = "station=" + JsonService.Q(station);
            // The week is the seven days ending on the day asked; each day's value is events
            // supervised that day over open events reported up to it. Day 1: 0/0 gives NaN. Days
            // 2–3: 0/1 = 0. Day 4: 1/1 = 100. Days 5–6: 0/2 = 0. Day 7: 1/2 = 50.
            Assert.That(Pairs(Get("OnePicture/GetJGRateByWeek?startTime=2043-09-07&endTime=2043-09-07&" + q)),
                Is.EqualTo("2043-09-01=NaN 2043-09-02=0 2043-09-03=0 2043-09-04=100 2043-09-05=0 2043-09-06=0 2043-09-07=50"));
            // Start and end must be one day; a two-day range is refused with a message.
            Assert.That((string)Get("OnePicture/GetJGRateByWeek?startTime=2043-09-06&endTime=2043-09-07&" + q)["message"], Is.EqualTo("起止时间应该为同一天"));
            // The patrol rate's week keeps the same one-day rule.
            Assert.That((string)Get("OnePicture/GetPatrolRateByWeek?startTime=2043-09-06&endTime=2043-09-07&" + q)["message"], Is.EqualTo("起止时间应该为同一天"));
            // The station has no patrol tasks, so each of the seven days reports arrive 0, with
            // time as that day's date.
            Assert.That(Get("OnePicture/GetPatrolRateByWeek?startTime=2043-09-07&endTime=2043-09-07&" + q)["list"].Select(d => (string)d["time"] + "/" + (int)d["arrive"]),
                Is.EqualTo(Enumerable.Range(1, 7).Select(d => "2043-09-0" + d + "/0")));
        }

        /// <summary>The maintenance areas in use are listed by name; first-level areas (type 0) and those not in use are not.</summary>
        [Test]
        public void TheMaintenanceAreasInUseAreListed()
        {
            string area = "区域" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // -1 has type 1 and is in use, -2 is first-level (type 0), and -3 is not in use
            // (IsExist 0).
            Execute("INSERT INTO 设备养护区域表 (区域名称, 区域类型, IsExist) VALUES (@p0, 1, 1), (@p1, 0, 1), (@p2, 1, 0)", area + "-1", area + "-2", area + "-3");
            // The answer is a plain array of all area names; filtering by this test's prefix
            // leaves -1 alone.
            Assert.That(Get("Maintenance/GetAreaList").Select(a => (string)a).Where(a => a.StartsWith(area)), Is.EqualTo(new[] { area + "-1" }));
        }

        /// <summary>
        /// The patrollers of a station walked, in the period, the sum of their valid online mileage (kilometres); a station
        /// without patrollers has none.
        /// </summary>
        [Test]
        public void AStationsPatrollersMileageIsSummed()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), station = "站点_078" + tag;
            // The patroller is created first, because the following steps look up its id by name.
            Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p0)", "巡线" + tag);
            // MAX(用户ID) of that name picks the user just inserted.
            int user = Convert.ToInt32(Scalar("SELECT MAX(用户ID) FROM FLOW_USERS WHERE 名称 = @p0", "巡线" + tag));
            // A group of type 2 named after the station; the role row below finds its 机构ID by that
            // name.
            Execute("INSERT INTO FLOW_GROUPS (名称, 编码, 类型) VALUES (@p0, @p0, 2)", station);
            // A PATROLMAN row (STATE 0, EXIST 1) and a user-role row tie the patroller to the
            // station group.
            Execute("INSERT INTO PATROLMAN (USERID, STATE, EXIST) VALUES (@p0, 0, 1); INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT @p0, 机构ID FROM FLOW_GROUPS WHERE 名称 = @p1", user, station);
            // Valid mileage: two rows inside the period (1500000 and 1000000) and one a month
            // later (7000000) that must not count.
            Execute("INSERT INTO PATROLSTATISTICS (用户编号, 在线日期, 登录时间, 有效里程) VALUES (@p0, '2043-09-02', '2043-09-02 08:00', 1500000), " +
                    "(@p0, '2043-09-03', '2043-09-03 08:00', 1000000), (@p0, '2043-10-03', '2043-10-03 08:00', 7000000)", user);
            // The patrollers' work is read with their reported events: an event type that is reported, this test's own.
            Execute("CREATE TABLE S078_" + tag + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 上报人名称 nvarchar(50), 上报时间 datetime)");
            // Registers the test's table as a reported (是否上报 1) event type of business S078, under
            // a name of its own.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否上报, 是否发起) VALUES (@p0, N'S078', @p0, 1, 0)", "S078_" + tag);
            // Everything from here on is undone in finally, whatever the assertions do.
            try
            {
                // 1500000 + 1000000 = 2500000 is answered as 2.5公里, and the later 7000000 is left
                // out.
                Assert.That(Get("OnePicture/GetAllUserPatrolLine?startTime=2043-09-01&endTime=2043-09-30&station=" + JsonService.Q(station)).ToString(), Is.EqualTo("2.5公里"));
                // A station name that matches no group has no patrollers and answers 0公里.
                Assert.That(Get("OnePicture/GetAllUserPatrolLine?startTime=2043-09-01&endTime=2043-09-30&station=" + JsonService.Q(station + "无")).ToString(), Is.EqualTo("0公里"));
            }
            finally
            {
                // The configuration row is removed before its table is dropped, so no configured
                // type points at a missing table.
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", "S078_" + tag);
                Execute("DROP TABLE S078_" + tag);
            }
        }

        /// <summary>
        /// The events' overview, page and state counts over an event type of this test's own (its own table): a station's
        /// events not deleted, by state; a type that is not configured is refused. The closed list is of the station's third-party
        /// construction events closed (已处理) in the period.
        /// </summary>
        [Test]
        public void TheEventsOverviewListsAndCountsAStationsEvents()
        {
            // Table, event type and station all carry the tag; the type name is what gets looked
            // up in 工单事件配置表.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), table = "S078E_" + tag, type = "S078事件" + tag, station = "站点" + tag;
            // IDENTITY numbering gives -1, -2 and -3 ascending IDs, which the descending sort
            // below relies on.
            Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), " +
                    "上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 nvarchar(50), 是否置顶 int, 是否删除 int)");
            // 事件主表 points the new type at this test's table; 事件权限 is ,业务系统.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否上报, 是否发起, 事件权限) VALUES (@p0, N'S078', @p1, 1, 0, N',业务系统')", type, table);
            // -1 is open and not deleted (NULL), -2 is closed with 是否删除 0, and -3 is open but
            // deleted.
            Execute("INSERT INTO " + table + " (事件名称, 事件编号, 事件状态, 上报时间, 处理站点, 是否删除) VALUES (@p0, @p1, '处理中', '2043-09-02', @p2, NULL), " +
                    "(@p0, @p3, '已处理', '2043-09-03', @p2, 0), (@p0, @p4, '处理中', '2043-09-04', @p2, 1)", type, tag + "-1", station, tag + "-2", tag + "-3");
            try
            {
                // Shared query: userID 1, this station and event type, every other filter empty.
                string q = "userID=1&station=" + JsonService.Q(station) + "&businessType=&eventName=" + JsonService.Q(type) + "&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=&gradManage=";
                // {0} takes the operation name, so both overview operations share the paging, sort
                // and state parameters.
                string page = "EventManage/{0}?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventState=&" + q;
                JToken listed = Get(string.Format(page, "GetEventOverviewWithPaging"));
                // Sorted by ID descending: -2 then -1, with -3 left out because it is deleted.
                Assert.That(listed["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { tag + "-2", tag + "-1" }));
                JToken counted = Get("EventManage/GetEventOverviewStateNum?eventState=&" + q);
                // Zero counts are dropped before comparing. 全部=2 covers -1 and -2, which are one
                // 处理中 and one 已处理.
                Assert.That(counted["getMe"].Where(c => (int)c["Num"] > 0).Select(c => (string)c["Status"] + "=" + (int)c["Num"]), Is.EqualTo(new[] { "全部=2", "处理中=1", "已处理=1" }));
                // Swapping in an event name that is not configured gets a refusal with statusCode
                // 1003 under say.
                JToken refused = Get(string.Format(page, "GetEventOverviewWithPaging").Replace(JsonService.Q(type), JsonService.Q(type + "无")));
                Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1003"));
                // A second type, type+施工, whose main table is 第三方施工事件表 itself.
                Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否上报, 是否发起, 事件权限) VALUES (@p0, N'S078', N'第三方施工事件表', 1, 0, N',业务系统')", type + "施工");
                // @p4 is the type name, the fifth value. c1 and c2 are closed, c3 is open, and all
                // belong to the station.
                Execute("INSERT INTO 第三方施工事件表 (事件名称, 事件编号, 事件状态, 处理站点) VALUES (@p4, @p0, '已处理', @p1), (@p4, @p2, '已处理', @p1), (@p4, @p3, '处理中', @p1)", tag + "-c1", station, tag + "-c2", tag + "-c3", type + "施工");
                // Workflow end times: c1 inside the period, c2 the month after, and c3 inside the
                // period but still open.
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 结束时间) VALUES (@p0, @p0, '2043-09-05'), (@p1, @p1, '2043-10-05'), (@p2, @p2, '2043-09-05')", tag + "-c1", tag + "-c2", tag + "-c3");
                // The paging URL is rewritten in three places: the second type, a one-month
                // period, and state 已处理.
                JToken closed = Get(string.Format(page, "GetEventOverviewWithPagingUpdate").Replace(JsonService.Q(type), JsonService.Q(type + "施工")).Replace("dateFrom=&dateTo=", "dateFrom=2043-09-01&dateTo=2043-09-30").Replace("eventState=&", "eventState=" + JsonService.Q("已处理") + "&"));
                // Only c1 is both closed and ended inside the period; the answer text serves as
                // the failure message.
                Assert.That(closed["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { tag + "-c1" }), closed.ToString());
                // The total record count agrees with the single row returned.
                Assert.That((int)closed["totalRcdNum"], Is.EqualTo(1));
            }
            finally
            {
                // Both configuration rows are removed before the table is dropped.
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 IN (@p0, @p1)", type, type + "施工");
                Execute("DROP TABLE " + table);
            }
        }

        /// <summary>The service's check answers the first user's name; the day's supervision board counts a station's open events.</summary>
        [Test]
        public void TheCheckNamesAUserAndTheDaysBoardCountsAStationsOpenEvents()
        {
            // The check must answer the name of the FLOW_USERS row that SELECT TOP 1 returns, and
            // that name must also be non-empty.
            Assert.That((string)Get("CaseManage/test"), Is.EqualTo((string)Scalar("SELECT TOP 1 名称 FROM FLOW_USERS")).And.Not.Empty);
            string station = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // -1 is open and reported in the month, -2 is open and reported the month before, and
            // -3 is closed and reported in the month.
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 上报时间, 处理站点) VALUES (@p0, '处理中', '2043-09-02', @p1), (@p2, '待处理', '2043-08-02', @p1), (@p3, '已处理', '2043-09-02', @p1)",
                    station + "-1", station, station + "-2", station + "-3");
            JToken board = Get("OnePicture/GetDayJG?startTime=2043-09-01&endTime=2043-09-30&station=" + JsonService.Q(station));
            // 总=2 is the two open events, including the one reported before the period; the closed
            // one is not counted.
            Assert.That(board["list"].Single(k => (string)k["key"] == "总")["value"].ToString(), Is.EqualTo("2"));
        }

        /// <summary>
        /// The bellows compensators' report lists the finished tasks of both pressures with their ledger's lengths (the
        /// device's count on its first row); a task is marked read in its pressure's table, an unknown task is refused.
        /// </summary>
        [Test]
        public void TheBellowsTasksAreReportedAndMarkedRead()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Low-pressure ledger row with a bare length of 120. The area name is the tag, so the
            // report's area filter finds only these rows.
            Execute("INSERT INTO 波纹补偿器台账表 (GIS编号, 波纹补偿器编号, 原始补偿器长度, 区域名称) VALUES (@p0, 'B1', '120', @p1)", tag + "-L", tag);
            // Medium-pressure ledger row whose length already ends in cm.
            Execute("INSERT INTO 波纹补偿器台账表_中压 (GIS编号, 波纹补偿器编号, 原始补偿器长度, 区域名称) VALUES (@p0, 'B2', '90cm', @p1)", tag + "-M", tag);
            // Tasks t1 and t2 point at the low-pressure row through 计划ID, which INSERT ... SELECT
            // takes from that row's ID.
            Execute("INSERT INTO 波纹补偿器任务表 (任务编号, 计划ID, 养护任务名称, 完成时间) SELECT @p0, ID, '低压养护', '2043-09-05' FROM 波纹补偿器台账表 WHERE GIS编号 = @p2 UNION ALL " +
                    "SELECT @p1, ID, '低压养护', '2043-09-06' FROM 波纹补偿器台账表 WHERE GIS编号 = @p2", tag + "-t1", tag + "-t2", tag + "-L");
            // t3 points the same way at the medium-pressure row.
            Execute("INSERT INTO 波纹补偿器任务表_中压 (任务编号, 计划ID, 养护任务名称, 完成时间) SELECT @p0, ID, '中压养护', '2043-09-07' FROM 波纹补偿器台账表_中压 WHERE GIS编号 = @p1", tag + "-t3", tag + "-M");
            // Feedback lengths per task; t3's bottom length already carries cm.
            Execute("INSERT INTO 波纹补偿器养护反馈表 (任务编号, 现状补偿器上口长度, 现状补偿器下口长度) VALUES (@p0, '118', '117'), (@p1, '116', '115'), (@p2, '88', '87cm')", tag + "-t1", tag + "-t2", tag + "-t3");
            JToken report = Get("Maintenance/BWBCQReport?dateFrom=2043-09-01&dateTo=2043-09-30&area=" + tag + "&searchInfo=");
            // Each row reads gisCode/oldLength/top/bottom/count. Bare numbers get cm added, and
            // values already in cm keep a single cm. count is the device's task count on its first
            // row (2 for L) and 0 on later rows; M has one task, so 1.
            Assert.That(report.Select(r => (string)r["gisCode"] + "/" + (string)r["oldLength"] + "/" + (string)r["newLengthTop"] + "/" + (string)r["newLengthBottom"] + "/" + (int)r["count"]),
                Is.EqualTo(new[] { tag + "-L/120cm/118cm/117cm/2", tag + "-L/120cm/116cm/115cm/0", tag + "-M/90cm/88cm/87cm/1" }));
            // Marking a task read answers an empty string. The business name chooses the table:
            // 波纹补偿器 the low-pressure one, 中压波纹补偿器 the _中压 one.
            Assert.That((string)Get("Maintenance/ReadAccountTask?bizName=" + JsonService.Q("波纹补偿器") + "&taskCode=" + tag + "-t1"), Is.Empty);
            Assert.That((string)Get("Maintenance/ReadAccountTask?bizName=" + JsonService.Q("中压波纹补偿器") + "&taskCode=" + tag + "-t3"), Is.Empty);
            // 已读 of both tasks is read back and concatenated: 1 and 1 give 11.
            Assert.That(Scalar("SELECT 已读 FROM 波纹补偿器任务表 WHERE 任务编号 = @p0", tag + "-t1").ToString() + Scalar("SELECT 已读 FROM 波纹补偿器任务表_中压 WHERE 任务编号 = @p0", tag + "-t3"), Is.EqualTo("11"));
            // t3 exists only in the medium-pressure table, so asking for it under 波纹补偿器 updates
            // nothing and is refused.
            Assert.That((string)Get("Maintenance/ReadAccountTask?bizName=" + JsonService.Q("波纹补偿器") + "&taskCode=" + tag + "-t3"), Is.EqualTo("更新数据失败"));
        }

        /// <summary>
        /// The maintenance report form joins a business's tasks (its 设备养护配置表 ledger and task tables, this test's own) to
        /// the hidden dangers reported on them; void and deleted reports are left out.
        /// </summary>
        [Test]
        public void TheMaintenanceReportFormJoinsTheTasksAndTheirDangers()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), biz = "S078养护" + tag;
            // The ledger and task tables are this test's own, named with the tag.
            Execute("CREATE TABLE S078A_" + tag + " (ID int IDENTITY(1,1) PRIMARY KEY, GIS编号 nvarchar(50), 区域名称 nvarchar(50))");
            Execute("CREATE TABLE S078T_" + tag + " (ID int IDENTITY(1,1) PRIMARY KEY, 计划ID int, 任务编号 nvarchar(50), 养护任务名称 nvarchar(50), 开始时间 datetime, 结束时间 datetime, 完成时间 datetime)");
            // The configuration row links the business name to the two tables; the service is
            // expected to find them through it.
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表) VALUES (@p0, @p1, @p2)", biz, "S078A_" + tag, "S078T_" + tag);
            // From here on, the configuration row and both tables are removed in finally.
            try
            {
                // This is the first row of the new ledger, so its IDENTITY ID is 1.
                Execute("INSERT INTO S078A_" + tag + " (GIS编号, 区域名称) VALUES ('G1', '东区')");
                // 计划ID 1 ties the task to G1. The task spans the month and has no 完成时间.
                Execute("INSERT INTO S078T_" + tag + " (计划ID, 任务编号, 养护任务名称, 开始时间, 结束时间) VALUES (1, @p0, '九月', '2043-09-01', '2043-09-30')", tag + "-t");
                // Three hazard reports on the task: e1 is open, e2 is void (无效), and e3 is
                // deleted.
                Execute("INSERT INTO 养护隐患上报表 (事件编号, 事件内容, 业务名称, 任务编号, 上报类型, 事件状态, 是否删除) VALUES (@p0, '井盖破损', @p3, @p1, '隐患', '处理中', NULL), " +
                        "(@p2, '无效的', @p3, @p1, '隐患', '无效', NULL), (@p4, '删除的', @p3, @p1, '隐患', '处理中', 1)", tag + "-e1", tag + "-t", tag + "-e2", biz, tag + "-e3");
                // Every filter is empty except bizType.
                JToken form = Get("Maintenance/YHReportForm?dateFrom=&dateTo=&area=&searchInfo=&reportTimeFrom=&reportTimeTo=&bizType=" + JsonService.Q(biz) + "&flishTimeFrom=&flishTimeTo=");
                // Only e1 joins through, showing G1 and area 东区 from the ledger and its own
                // content.
                Assert.That(form.Select(r => (string)r["gisCode"] + "/" + (string)r["area"] + "/" + (string)r["eventInfo"]), Is.EqualTo(new[] { "G1/东区/井盖破损" }), form.ToString());
            }
            finally
            {
                // The configuration row goes before its tables are dropped.
                Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", biz);
                Execute("DROP TABLE S078A_" + tag);
                Execute("DROP TABLE S078T_" + tag);
            }
        }

        /// <summary>
        /// The valve wells' form lists an area's valve-well updates whose switch state changed (old => new); one that kept
        /// its state, or is not yet applied, is left out; the point or well number narrows the list, not its count.
        /// </summary>
        [Test]
        public void TheValveWellsChangedSwitchStatesAreListed()
        {
            string area = "区" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Old attributes as comma-separated name:value pairs. The variants below change the
            // point and well numbers and the switch state by string replacement.
            string old = "本点号:P1,阀井编号:W1,所属区域:" + area + ",压力级别:中压,开关状态:开";
            // Four rows: P1 switched 开 to 关; P2/W2 switched 开 to 关; P1 with old equal to new; and
            // a 开 to 关 change with IsUpdate 0.
            Execute("INSERT INTO CIV_PATROL_ATT_REPORT (LayerName, IsUpdate, 上报时间, OldAtt, NewAtt) VALUES ('阀井', 1, '2043-09-02', @p0, @p1), ('阀井', 1, '2043-09-03', @p2, @p3), " +
                    "('阀井', 1, '2043-09-04', @p0, @p0), ('阀井', 0, '2043-09-05', @p0, @p1)",
                    old, old.Replace("开关状态:开", "开关状态:关"), old.Replace("P1", "P2").Replace("W1", "W2"), old.Replace("P1", "P2").Replace("W1", "W2").Replace("开关状态:开", "开关状态:关"));
            // fields is left last so a narrowing value can be appended to it.
            string q = "FMFormsInfo?dateFrom=2043-09-01&dateTo=2043-09-30&area=" + JsonService.Q(area) + "&press=" + JsonService.Q("中压") + "&fields=";
            JToken form = Get(q);
            // Only the two changed and applied rows appear, each shown as old->new.
            Assert.That(form["getMe"].Select(r => (string)r["本点号"] + "/" + (string)r["开关状态"]), Is.EqualTo(new[] { "P1/开->关", "P2/开->关" }));
            JToken narrowed = Get(q + "W2");
            // fields=W2 narrows the rows to W2.
            Assert.That(narrowed["getMe"].Select(r => (string)r["阀井编号"]), Is.EqualTo(new[] { "W2" }));
            // totalRcdNum stays 2, the count before narrowing.
            Assert.That((int)narrowed["totalRcdNum"], Is.EqualTo(2));
        }

        /// <summary>
        /// The valves' change forms: an area's dispatch orders (by default) with their execution by the local branch, and
        /// its opening/closing requests of a kind; deleted ones are left out.
        /// </summary>
        [Test]
        public void TheValvesDispatchOrdersAndRequestsAreListed()
        {
            string area = "区" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Two dispatch orders: e1 with work order c1 on F1, and e2 (its own code as order
            // number) on F2.
            Execute("INSERT INTO 阀门调度指令报表 (事件编号, 工单编号, 所属区域, 上报时间, 调度人名称, 阀门编号, GIS开关状态, 目标开关状态) VALUES (@p0, @p1, @p2, '2043-09-02', '调度员', 'F1', '开', '关'), " +
                    "(@p3, @p3, @p2, '2043-09-02', '调度员', 'F2', '开', '关')", area + "-e1", area + "-c1", area, area + "-e2");
            // e2 is marked deleted afterwards.
            Execute("UPDATE 阀门调度指令报表 SET 是否删除 = 1 WHERE 事件编号 = @p0", area + "-e2");
            // c1's operation history: two 属地分公司执行 steps, 甲 and then 乙 a day later, plus an audit
            // step by 丙.
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 操作人名称, 操作时间) VALUES (@p0, '属地分公司执行', '甲', '2043-09-03'), (@p0, '属地分公司执行', '乙', '2043-09-04'), (@p0, '审核', '丙', '2043-09-05')", area + "-c1");
            // Two requests: F3 of kind 临时 and F4 of kind 长期.
            Execute("INSERT INTO 阀门启闭申请报表 (事件编号, 工单编号, 所属区域, 上报时间, 上报人名称, 申请启闭类型, 阀门编号) VALUES (@p0, @p0, @p1, '2043-09-02', '申请人', '临时', 'F3'), (@p2, @p2, @p1, '2043-09-02', '申请人', '长期', 'F4')",
                    area + "-r1", area, area + "-r2");
            // fields ends the base query so the type parameters can follow.
            string q = "FMChangeFormsInfo?dateFrom=2043-09-01&dateTo=2043-09-30&area=" + JsonService.Q(area) + "&press=&fields=";
            JToken orders = Get(q + "&type=&requestType=");
            // An empty type gives the dispatch orders: F1 only, shown as 开 => 关, with 执行人 乙 (the
            // later of the two execution steps, not the auditor 丙) and the dispatcher as reporter.
            Assert.That(orders["getMe"].Select(r => (string)r["阀井编号"] + "/" + (string)r["开关状态"] + "/" + (string)r["执行人"] + "/" + (string)r["上报人"]), Is.EqualTo(new[] { "F1/开 => 关/乙/调度员" }));
            // Type 阀门启闭申请 with kind 临时 lists F3 only, since F4 is 长期.
            JToken requests = Get(q + "&type=" + JsonService.Q("阀门启闭申请") + "&requestType=" + JsonService.Q("临时"));
            Assert.That(requests["getMe"].Select(r => (string)r["阀井编号"] + "/" + (string)r["上报人"]), Is.EqualTo(new[] { "F3/申请人" }));
        }

        /// <summary>
        /// A maintenance business's ledger (its 设备养护配置表 row and tables, this test's own) lists the devices in a state, not
        /// deleted, of no station or of the user's; an unknown business is refused.
        /// </summary>
        [Test]
        public void AMaintenanceLedgerListsItsDevicesInAState()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), biz = "S078台账" + tag, account = "S078L_" + tag, tasks = "S078K_" + tag;
            // Ledger table with the columns the schedule list reads, including station, deletion
            // flag and state.
            Execute("CREATE TABLE " + account + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), GIS编号 varchar(50), GIS图层 nvarchar(50), 坐标位置 varchar(100), 所属站点 nvarchar(50), 是否删除 int, 设备状态 nvarchar(20))");
            // Task table, linked to ledger rows through 计划ID.
            Execute("CREATE TABLE " + tasks + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int)");
            // Configuration row: display and field sets, task code prefix S78, no automatic
            // dispatch, monthly check type.
            Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 台账显示字段, 台账字段集, 任务字段集, 任务显示字段集, 任务编码前缀, 是否自动派发, 添加到停气列表, 计划养护类型) " +
                    "VALUES (@p0, @p1, @p2, N'设备名称,设备状态', N'设备名称,GIS编号,设备状态', N'任务编号', N'任务编号', 'S78', 0, 0, N'月检')", biz, account, tasks);
            // Each ledger field is described in 工单表字段配置表 under group 台账.
            foreach (string field in new[] { "设备名称", "GIS编号", "设备状态" })
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p1, N'台账', N'文本', N'文本框', 0, '', 1, 1)", account, field);
            // V1 is normal with no station. V2 is damaged. V3 belongs to another station. V4 is
            // deleted. V5 has an empty station, a NULL deletion flag and a NULL state.
            Execute("INSERT INTO " + account + " (设备名称, GIS编号, GIS图层, 坐标位置, 所属站点, 是否删除, 设备状态) VALUES ('V1', 'G1', '阀门', '1,1', NULL, 0, '正常'), ('V2', 'G2', '阀门', '1,1', NULL, 0, '损坏'), " +
                    "('V3', 'G3', '阀门', '1,1', '站点_S078他处', 0, '正常'), ('V4', 'G4', '阀门', '1,1', NULL, 1, '正常'), ('V5', 'G5', '阀门', '1,1', '', NULL, NULL)");
            try
            {
                // {0} takes the business name; equipStatus 正常 is the state asked for.
                string q = "Maintenance/97830/ScheduleList?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&bizName={0}&dateFrom=&dateTo=&station=&area=&planStatus=&useStatus=&taskInfo=&typeValve=&filter=&equipStatus=" + JsonService.Q("正常");
                XElement listed = Xml(string.Format(q, JsonService.Q(biz)));
                // Expected G1 and G5 in ascending ID order. V1 matches plainly, and V5 with its
                // empty station and NULL flags is listed too; V2, V3 and V4 are not.
                Assert.That(listed.Descendants().Where(d => d.Name.LocalName == "GisCode").Select(d => d.Value), Is.EqualTo(new[] { "G1", "G5" }), listed.ToString());
                // An unknown business gets statusCode 1003.
                Assert.That(Field(Xml(string.Format(q, JsonService.Q(biz + "无"))), "statusCode"), Is.EqualTo("1003"));
            }
            finally
            {
                // Configuration rows go first, then the two tables.
                Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", biz);
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", account);
                Execute("DROP TABLE " + account);
                Execute("DROP TABLE " + tasks);
            }
        }

        /// <summary>
        /// The board's case list: a station's open construction events (the event type 第三方施工记录) of a pressure level; the
        /// new ones asked for without a period are refused.
        /// </summary>
        [Test]
        public void TheBoardsCaseListTakesAStationsOpenEventsOfAKind()
        {
            string station = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Registers 第三方施工记录 under business S078, giving the case list an event type over
            // 第三方施工事件表; finally removes only that name and business pair.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否上报, 是否发起, 事件权限) VALUES (N'第三方施工记录', N'S078', N'第三方施工事件表', 1, 0, N',业务系统')");
            try
            {
                // -1 is open 中压, -2 is open 低压, and -3 is closed 中压.
                Execute("INSERT INTO 第三方施工事件表 (事件名称, 事件编号, 事件状态, 处理站点, 压力级别) VALUES ('第三方施工记录', @p0, '处理中', @p1, '中压'), ('第三方施工记录', @p2, '处理中', @p1, '低压'), " +
                        "('第三方施工记录', @p3, '已处理', @p1, '中压')", station + "-1", station, station + "-2", station + "-3");
                // {0} and {1} take the board's key and value; isAll is 1 and the times are empty.
                string q = "OnePicture/GetThreeCaseList?startTime=&endTime=&station=" + JsonService.Q(station) + "&key={0}&value={1}&isAll=1&eventState=&eventInfo=";
                JToken listed = Get(string.Format(q, JsonService.Q("管段压力"), JsonService.Q("中压")));
                // 管段压力=中压 gives -1 only: -2 is 低压 and -3 is closed.
                Assert.That(listed["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { station + "-1" }), listed.ToString());
                // 新增 asked without a period answers statusCode 1000 under say.
                Assert.That((string)Get(string.Format(q, JsonService.Q("新增"), ""))["say"]["statusCode"], Is.EqualTo("1000"));
            }
            finally
            {
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'第三方施工记录' AND 业务类型 = N'S078'");
            }
        }

        /// <summary>
        /// A station's sent patrol tasks of the period (its patroller's, of this test's own): the daily tasks' arrival and
        /// feedback rates, the walked medium- and low-pressure pipe, the week's rates, the task statistics and the tasks'
        /// arrivals of a cycle, with their workbooks; a station or cycle without tasks has none.
        /// </summary>
        [Test]
        public void AStationsPatrolTasksAreReckoned()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), station = "站点_078" + tag, man = "巡线" + tag;
            Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p0)", man);
            Execute("INSERT INTO FLOW_GROUPS (名称, 编码, 类型) VALUES (@p0, @p0, 2)", station);
            // The nested SELECT finds the new user by name, tying it to the station group.
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT (SELECT MAX(用户ID) FROM FLOW_USERS WHERE 名称 = @p0), 机构ID FROM FLOW_GROUPS WHERE 名称 = @p1", man, station);
            // 日巡 covers one day, cycle 一日一次, medium pipe: arrivals 3 of 4, feedback 2 of 4, 500 of
            // 1000 walked. 周巡 covers the whole week on low pipe: 0 of 2, 1000 of 2000. UserNames
            // and Station are wrapped in commas.
            Execute("INSERT INTO CIV_PATROL_TASK (Name, UserNames, Station, IsExist, CheckState, StartTime, EndTime, CycleName, FilterName, TotalSum, ArriveSum, FeedbackSum, TotalFBSum, TotalLenth, PipeLenth) VALUES " +
                    "('日巡', @p0, @p1, 1, '已派发', '2043-09-02 00:00:00', '2043-09-02 23:59:59', '一日一次', ',中压管线,', 4, 3, 2, 4, 1000, 500), " +
                    "('周巡', @p0, @p1, 1, '已派发', '2043-09-01 00:00:00', '2043-09-07 23:59:59', '一周一次', ',低压管线,', 2, 0, 0, 2, 2000, 1000)", "," + man + ",", "," + station + ",");
            string day = "startTime=2043-09-02&endTime=2043-09-02&station=" + JsonService.Q(station);
            // The day's figures are 日巡's own: 到位率 3/4 = 75 and 反馈率 2/4 = 50; the weekly task's 0
            // of 2 does not enter them.
            Assert.That(Pairs(Get("OnePicture/GetPatrolFilish?" + day)), Is.EqualTo("完成率=0 到位率=75 反馈率=50 到位数=3 反馈数=2"));
            JToken pipe = Get("OnePicture/GetPatrolPip?" + day);
            // Only 中压 and the keys starting with 低压 are compared. 中压 0.5 is 日巡's 500 walked; 低压 1
            // is 周巡's 1000; 低压总 2 is its 2000; 低压覆盖率 50 is 1000 of 2000.
            Assert.That(string.Join(" ", pipe["list"].Where(k => ((string)k["key"]).StartsWith("低压") || (string)k["key"] == "中压").Select(k => (string)k["key"] + "=" + (string)k["value"])),
                Is.EqualTo("中压=0.5 低压=1 低压覆盖率=50 低压总=2"));
            // The week's last entry, the day asked, carries 日巡's 3 of 4 arrivals and 2 of 4
            // feedbacks; compact formatting lets the fragment match.
            Assert.That(Get("OnePicture/GetPatrolRateByWeek?" + day)["list"].Last().ToString(Newtonsoft.Json.Formatting.None), Does.Contain("\"arrive\":3,\"arriveSum\":4,\"feedback\":2,\"feedbackSum\":4"));
            string report = "dept=&taskType=&station={0}&dateFrom=2043-09-01&dateTo=2043-09-30&userName=&cycle=&sysType=";
            // Single: the period yields one summary block.
            JToken sums = Get("TaskStatisticalReport?" + string.Format(report, JsonService.Q(station)) + "&UserID=")["getMe"].Single();
            // 日巡 at 75% and 周巡 at 0%, both by the same patroller.
            Assert.That(sums["infos"].Select(t => (string)t["taskName"] + "/" + (string)t["arriveRate"] + "/" + (string)t["userName"]), Is.EqualTo(new[] { "日巡/75%/" + man, "周巡/0%/" + man }));
            // A station without tasks gets an empty infos list.
            Assert.That(Get("TaskStatisticalReport?" + string.Format(report, JsonService.Q(station + "无")) + "&UserID=")["getMe"].Single()["infos"], Is.Empty);
            JToken book = Get("ExportTaskStatisticalReport?" + string.Format(report, JsonService.Q(station)));
            // The export answers the workbook's path, ending in its file name, with statusCode
            // 0000.
            Assert.That((string)book["getMe"].Single(), Does.EndWith("任务统计报表.xlsx"));
            Assert.That((string)book["say"]["statusCode"], Is.EqualTo("0000"));
            // LifeCycle is last so the cycle can be appended.
            string arrivals = "taskType=&userID=&station=" + JsonService.Q(station) + "&userName=&planCreator=&dateFrom=2043-09-01&dateTo=2043-09-30&name=&isExist=&showUserStation=&LifeCycle=";
            JToken daily = Get("GetPatrolAndKeyPointArriveStaticReport?" + arrivals + JsonService.Q("一日一次"));
            // 日巡's 50% cover line is 500 of 1000 walked.
            Assert.That(daily["getMe"].Select(t => (string)t["TaskName"] + "/" + (string)t["ArriveRate"] + "/" + (string)t["FeedbackRate"] + "/" + (string)t["CoverLineRate"]), Is.EqualTo(new[] { "日巡/75%/50%/50%" }), daily.ToString());
            // No task has cycle 一月一次.
            Assert.That(Get("GetPatrolAndKeyPointArriveStaticReport?" + arrivals + JsonService.Q("一月一次"))["getMe"], Is.Empty);
            Assert.That((string)Get("ExportPatrolAndKeyPointArriveStaticReport?" + arrivals + JsonService.Q("一日一次"))["getMe"].Single(), Does.EndWith(".xlsx"));
        }

        /// <summary>
        /// The walked pipe's medium-pressure total: the 管长 of the 管段 of pressure 中压A or 中压B, summed by 管径 in the class table of
        /// the layer 管段 of the map MapServerName names (mapdrawing, published for the run from the document melredex) in the GIS
        /// database (the gdb connection: MPDB_FCLS, MA97801 here; 1200 and 800 of 管径 200, 1000 of 300, its 低压 5000 left out),
        /// and the daily tasks' walked 500 m its rate.
        /// </summary>
        [Test]
        public void TheWalkedMediumPressurePipeIsRatedAgainstTheMapsTotal()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), station = "站点_078" + tag, man = "巡线" + tag;
            Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p0)", man);
            Execute("INSERT INTO FLOW_GROUPS (名称, 编码, 类型) VALUES (@p0, @p0, 2)", station);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT (SELECT MAX(用户ID) FROM FLOW_USERS WHERE 名称 = @p0), 机构ID FROM FLOW_GROUPS WHERE 名称 = @p1", man, station);
            // One daily task on medium pipe with 500 of 1000 walked and no arrival counts.
            Execute("INSERT INTO CIV_PATROL_TASK (Name, UserNames, Station, IsExist, CheckState, StartTime, EndTime, CycleName, FilterName, TotalLenth, PipeLenth) VALUES " +
                    "('日巡', @p0, @p1, 1, '已派发', '2043-10-02 00:00:00', '2043-10-02 23:59:59', '一日一次', ',中压管线,', 1000, 500)", "," + man + ",", "," + station + ",");
            // Any class row or table left behind is removed first, so the inserts and creates
            // below do not collide.
            Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 97801");
            Execute("DROP TABLE IF EXISTS MA97801");
            // Class table whose name ends in the same 97801 as the class row registered below as
            // 管段.
            Execute("CREATE TABLE MA97801 (OID int, 压力级别 nvarchar(20), 管径 float, 管长 float)");
            // 中压A 1200 + 中压B 800 + 中压B 1000 = 3000; the 低压 5000 is left out.
            Execute("INSERT INTO MA97801 (OID, 压力级别, 管径, 管长) VALUES (1, N'中压A', 200, 1200), (2, N'中压B', 200, 800), (3, N'中压B', 300, 1000), (4, N'低压', 100, 5000)");
            Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (97801, N'管段')");
            try
            {
                PatrolStandardRestTests.OnTheMap(() =>
                {
                    JToken pipe = Get("OnePicture/GetPatrolPip?startTime=2043-10-02&endTime=2043-10-02&station=" + JsonService.Q(station));
                    // 中压=0.5 is the 500 walked and 中压总=3 is the map's 3000; 500/3000 is 16.67
                    // percent after rounding to two places.
                    Assert.That(string.Join(" ", pipe["list"].Where(k => ((string)k["key"]).StartsWith("中压")).Select(k => (string)k["key"] + "=" + (string)k["value"])),
                        Is.EqualTo("中压=0.5 中压覆盖率=16.67 中压总=3"));
                }, "melredex");
            }
            finally
            {
                // The cleanup removes the map class and table, the task, and then the ties: roles
                // before groups before users, since the role rows are found through the group.
                Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 97801");
                Execute("DROP TABLE MA97801");
                Execute("DELETE FROM CIV_PATROL_TASK WHERE Station = @p0", "," + station + ",");
                Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID IN (SELECT 机构ID FROM FLOW_GROUPS WHERE 名称 = @p0)", station);
                Execute("DELETE FROM FLOW_GROUPS WHERE 名称 = @p0", station);
                Execute("DELETE FROM FLOW_USERS WHERE 名称 = @p0", man);
            }
        }

        /// <summary>A report form asked for a business that has no configured tables is empty.</summary>
        [Test]
        public void TheMaintenanceReportFormOfAnUnconfiguredBusinessIsEmpty()
        {
            // A tagged business name with no 设备养护配置表 row; the form answers an empty array rather
            // than an error.
            JToken form = Get("Maintenance/YHReportForm?dateFrom=&dateTo=&area=&searchInfo=&reportTimeFrom=&reportTimeTo=&bizType=" + JsonService.Q("S078无" + Guid.NewGuid().ToString("N").Substring(0, 8)) + "&flishTimeFrom=&flishTimeTo=");
            Assert.That(form, Is.Empty);
        }

        /// <summary>The board's case list clicked on the side-watch figure takes the station's open events watched so.</summary>
        [Test]
        public void TheBoardsCaseListTakesTheEventsOfASideWatch()
        {
            string station = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否上报, 是否发起, 事件权限) VALUES (N'第三方施工记录', N'S078', N'第三方施工事件表', 1, 0, N',业务系统')");
            try
            {
                // Two open construction events of the station.
                Execute("INSERT INTO 第三方施工事件表 (事件名称, 事件编号, 事件状态, 处理站点) VALUES ('第三方施工记录', @p0, '处理中', @p1), ('第三方施工记录', @p2, '处理中', @p1)", station + "-1", station, station + "-2");
                // Each event gets its own work order, o1 and o2.
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES (@p0, @p1), (@p2, @p3)", station + "-1", station + "-o1", station + "-2", station + "-o2");
                // o1 has 否 and then 是 a day later; o2 has only 否.
                Execute("INSERT INTO 第三方施工旁站人员表 (工单编号, 是否旁站, 上报时间) VALUES (@p0, '否', '2043-09-01'), (@p0, '是', '2043-09-02'), (@p1, '否', '2043-09-02')", station + "-o1", station + "-o2");
                JToken listed = Get("OnePicture/GetThreeCaseList?startTime=&endTime=&station=" + JsonService.Q(station) + "&key=" + JsonService.Q("旁站情况") + "&value=" + JsonService.Q("是") + "&isAll=1&eventState=&eventInfo=");
                // Value 是 gives -1 only: its latest record is 是, and o2 never was.
                Assert.That(listed["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { station + "-1" }), listed.ToString());
            }
            finally
            {
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'第三方施工记录' AND 业务类型 = N'S078'");
            }
        }

        /// <summary>
        /// A station's supervision rates count only its own events supervised: the week's rate and the day's board leave out
        /// another station's supervised on the same day.
        /// </summary>
        [Test]
        public void AStationsSupervisionRatesLeaveOutOtherStations()
        {
            // Two unique stations, one open event each.
            string station = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8), other = "站点" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件状态, 上报时间, 处理站点) VALUES (@p0, '处理中', '2044-03-02 10:00:00', @p1), (@p2, '处理中', '2044-03-02 10:00:00', @p3)",
                    station + "-1", station, other + "-1", other);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES (@p0, @p1), (@p2, @p3)", station + "-1", station + "-o1", other + "-1", other + "-o1");
            // Both events are supervised on the same day.
            Execute("INSERT INTO 第三方施工监管表 (工单编号, 上报时间) VALUES (@p0, '2044-03-04 09:00:00'), (@p1, '2044-03-04 09:00:00')", station + "-o1", other + "-o1");
            string q = "station=" + JsonService.Q(station);
            // 1 of 1 gives 100 for that day; counting the other station's supervision would give 2
            // over 1.
            Assert.That(Pairs(Get("OnePicture/GetJGRateByWeek?startTime=2044-03-04&endTime=2044-03-04&" + q)), Does.EndWith("2044-03-04=100"));
            JToken board = Get("OnePicture/GetDayJG?startTime=2044-03-01&endTime=2044-03-31&" + q);
            // 到位数 is 1, the station's own event.
            Assert.That(board["list"].Single(k => (string)k["key"] == "到位数")["value"].ToString(), Is.EqualTo("1"));
        }

        /// <summary>
        /// A station's patrol task whose pipe is 75 percent or more covered is in the task statistics; a removed task is
        /// listed among the tasks' arrivals asked for removed ones.
        /// </summary>
        [Test]
        public void AWellCoveredOrRemovedPatrolTaskIsReported()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), station = "站点_078" + tag, man = "巡线" + tag;
            Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (@p0, @p0)", man);
            Execute("INSERT INTO FLOW_GROUPS (名称, 编码, 类型) VALUES (@p0, @p0, 2)", station);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT (SELECT MAX(用户ID) FROM FLOW_USERS WHERE 名称 = @p0), 机构ID FROM FLOW_GROUPS WHERE 名称 = @p1", man, station);
            // 足巡 is present with 800 of 1000 walked; 撤巡 is removed (IsExist 0) with 100 of 1000.
            Execute("INSERT INTO CIV_PATROL_TASK (Name, UserNames, Station, IsExist, CheckState, StartTime, EndTime, CycleName, FilterName, TotalSum, ArriveSum, FeedbackSum, TotalFBSum, TotalLenth, PipeLenth) VALUES " +
                    "('足巡', @p0, @p1, 1, '已派发', '2044-04-02 00:00:00', '2044-04-02 23:59:59', '一日一次', ',中压管线,', 4, 4, 4, 4, 1000, 800), " +
                    "('撤巡', @p0, @p1, 0, '已派发', '2044-04-03 00:00:00', '2044-04-03 23:59:59', '一日一次', ',中压管线,', 2, 1, 1, 2, 1000, 100)", "," + man + ",", "," + station + ",");
            JToken sums = Get("TaskStatisticalReport?dept=&taskType=&station=" + JsonService.Q(station) + "&dateFrom=2044-04-01&dateTo=2044-04-30&userName=&cycle=&sysType=&UserID=")["getMe"].Single();
            // 800/1000 = 80%; Does.Contain lets other rows stand beside it.
            Assert.That(sums["infos"].Select(t => (string)t["taskName"] + "/" + (string)t["coverRate"]), Does.Contain("足巡/80%"));
            // isExist=0 asks for removed tasks of cycle 一日一次.
            string arrivals = "taskType=&userID=&station=" + JsonService.Q(station) + "&userName=&planCreator=&dateFrom=2044-04-01&dateTo=2044-04-30&name=&isExist=0&showUserStation=&LifeCycle=" + JsonService.Q("一日一次");
            // Only 撤巡 is listed, since 足巡 is present.
            Assert.That(Get("GetPatrolAndKeyPointArriveStaticReport?" + arrivals)["getMe"].Select(t => (string)t["TaskName"]), Is.EqualTo(new[] { "撤巡" }));
        }
    }
}
