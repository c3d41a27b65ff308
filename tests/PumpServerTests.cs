/*
 * Calls the pump-station service through Site and checks the JSON it returns against rows each
 * test writes straight into SQL Server with Insert. Names, users and DTU codes get a random suffix
 * from Unique, so tests share one database without clashing and never need to delete their rows.
 * Station builds the common fixture: a watched station with a low-zone unit and a high-zone unit.
 * Reading adds meter readings, and the statistics operations sum the differences between them.
 * Most answers carry data in getMe and errors in say.errMsg; statistics answers use pData, success
 * and msg.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 070_CityServerPumpServer at rest/services/pumpserver.svc: stations, units, files and video
    /// equipment, the units' readings (real-time data, run log, statistics) and alarms, on rows each
    /// test puts in the database stand-in itself.
    /// </summary>
    [TestFixture]
    public class PumpServerTests
    {
        private const string Service = "/rest/services/pumpserver.svc";
        private const string ConnectionString = "Data Source=127.0.0.1,1433;Initial Catalog=CityInterface;User ID=sa;Password=city";

        private static string Unique(string prefix)
        {
            // Takes the first 10 hex digits of a new GUID, enough to keep test data apart when it
            // is never cleaned up.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>Inserts one row (column = property name) and answers its identity.</summary>
        private static int Insert(string table, object row)
        {
            // The anonymous object's property names become both the column names and the parameter
            // names, so they must match the table's columns, including the Chinese ones of
            // PandaDTU.
            var props = row.GetType().GetProperties();
            using (var conn = new SqlConnection(ConnectionString))
            using (var cmd = conn.CreateCommand())
            {
                conn.Open();
                // SCOPE_IDENTITY gives the identity made by this INSERT in the same batch;
                // ExecuteScalar returns it as a decimal, which Convert turns into an int.
                cmd.CommandText = "INSERT INTO " + table + "(" + string.Join(",", props.Select(p => p.Name)) + ") VALUES(" + string.Join(",", props.Select(p => "@" + p.Name)) + ");SELECT SCOPE_IDENTITY()";
                // Null properties, such as Station's default dtu, become DBNull so the parameter
                // still binds.
                foreach (var p in props) cmd.Parameters.AddWithValue("@" + p.Name, p.GetValue(row) ?? DBNull.Value);
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        private static JObject Get(string operation)
        {
            // The answer is parsed as one JSON object; any other text makes JObject.Parse throw
            // and fails the test.
            return JObject.Parse(Site.Get(Service + "/" + operation));
        }

        private static JObject Post(string operation, object body)
        {
            // The anonymous body is serialized with its property names as JSON keys.
            return JObject.Parse(Site.Post(Service + "/" + operation, JObject.FromObject(body).ToString()));
        }

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>A station watched by user, with two units (低区, 高区).</summary>
        private static (int pump, int low, int high) Station(string user, string name, string dtu = null)
        {
            // isFocusMonitor = 1 lets the focus-only filters of the station and alarm queries find
            // this station.
            int pump = Insert("PUMP_INFO", new { pumpName = name, pumpType = "二次供水", dtuCode = dtu, isFocusMonitor = 1 });
            Insert("PUMP_USER", new { pumpID = pump, userID = user });
            // Low is inserted first; the real-time test expects low's entry before high's.
            int low = Insert("PUMP_JZ", new { pumpID = pump, jzName = "1#", jzArea = "低区", pumpNum = 3, bianPinQiNum = 2 });
            int high = Insert("PUMP_JZ", new { pumpID = pump, jzName = "2#", jzArea = "高区", pumpNum = 2, bianPinQiNum = 2 });
            return (pump, low, high);
        }

        private static void Reading(int jz, DateTime time, double inLJLL, double outLJLL, double ljDL, double yl = 0)
        {
            // Statistics take the difference between a unit's successive readings of these
            // columns, as the worked numbers in the tests below show.
            Insert("PUMP_JZ_DATA", new { pumpJZID = jz, cjTime = time, inLJLL, outLJLL, ljDL, yl });
        }

        [Test]
        public void StationsAreAddedFoundUpdatedAndDeleted()
        {
            string name = Unique("站"), dtu = Unique("D");
            // Success carries statusCode "0000" and echoes the saved row with its new id and a
            // createOn stamped with today's date.
            JObject added = Post("AddPump", new { pumpName = name, pumpType = "二次供水", address = "东路1号", x = 10.5, y = 20.25, dtuCode = dtu, isFocusMonitor = true, createBy = "admin" });
            Assert.That((string)added["say"]["statusCode"], Is.EqualTo("0000"));
            int id = (int)added["getMe"][0]["id"];
            Assert.That((string)added["getMe"][0]["createOn"], Does.StartWith(DateTime.Now.ToString("yyyy-MM-dd")));

            JObject found = Get("GetPumps?keyWord=" + Q(name) + "&isOnlyFocusMonitor=1&pageIndex=1&pageSize=10");
            Assert.That((int)found["totalRcdNum"], Is.EqualTo(1));
            // 20.25 is exact in binary, so the equality check cannot fail on rounding.
            Assert.That((double)found["getMe"][0]["y"], Is.EqualTo(20.25));

            JObject updated = Post("UpdatePump", new { id, pumpName = name + "b", pumpType = "加压", dtuCode = dtu, isFocusMonitor = false, updateBy = "u" });
            Assert.That((string)updated["getMe"][0]["pumpName"], Is.EqualTo(name + "b"));
            // name + "b" still contains name, so this count falls to zero because isFocusMonitor
            // is now false, not because the keyword stops matching.
            Assert.That((int)Get("GetPumps?keyWord=" + Q(name) + "&isOnlyFocusMonitor=1&pageIndex=1&pageSize=10")["totalRcdNum"], Is.EqualTo(0));

            Assert.That((string)Get("DeletePump?pumpIDS=" + id)["getMe"][0], Is.EqualTo("1"));
            // Without the focus filter the keyword still matches, so zero here shows that the row
            // was deleted.
            Assert.That((int)Get("GetPumps?keyWord=" + Q(name) + "&pageIndex=1&pageSize=10")["totalRcdNum"], Is.EqualTo(0));
        }

        [Test]
        public void AStationNeedsAFreeNameAndDtuAndAnExistingId()
        {
            string name = Unique("站"), dtu = Unique("D");
            // This first station reserves both name and dtu for the checks below.
            Post("AddPump", new { pumpName = name, dtuCode = dtu });
            Assert.That((string)Post("AddPump", new { pumpName = "" })["say"]["errMsg"], Is.EqualTo("泵站名称不能为空"));
            Assert.That((string)Post("AddPump", new { pumpName = name })["say"]["errMsg"], Is.EqualTo("泵站名称已存在"));
            JObject taken = Post("AddPump", new { pumpName = Unique("站"), dtuCode = dtu });
            // Failures answer statusCode "0001" with the reason in errMsg.
            Assert.That((string)taken["say"]["statusCode"], Is.EqualTo("0001"));
            Assert.That((string)taken["say"]["errMsg"], Is.EqualTo("该DTU已被其他泵站使用"));
            Assert.That((string)Post("UpdatePump", new { id = 999999, pumpName = Unique("站") })["say"]["errMsg"], Is.EqualTo("泵站不存在"));
            // One bad item makes the whole id list invalid.
            Assert.That((string)Get("DeletePump?pumpIDS=1,x")["say"]["errMsg"], Is.EqualTo("泵站ID无效"));
        }

        [Test]
        public void FreeDtusAreTheUsedOnesNoOtherStationHolds()
        {
            string own = Unique("D"), other = Unique("D"), free = Unique("D"), unused = Unique("D");
            Insert("PandaDTU", new { 终端登录号码 = own, DTU厂家 = "厂A", DTU型号 = "M1", DTU工作方式 = "TCP", 是否在线 = 1, 是否使用 = 1 });
            Insert("PandaDTU", new { 终端登录号码 = other, 是否在线 = 0, 是否使用 = 1 });
            Insert("PandaDTU", new { 终端登录号码 = free, 是否在线 = 0, 是否使用 = 1 });
            Insert("PandaDTU", new { 终端登录号码 = unused, 是否在线 = 0, 是否使用 = 0 });
            int pump = Insert("PUMP_INFO", new { pumpName = Unique("站"), dtuCode = own });
            Insert("PUMP_INFO", new { pumpName = Unique("站"), dtuCode = other });

            // With pumpID given, that station's own DTU counts as free; other, held by another
            // station, and unused, with 是否使用 = 0, are left out.
            var codes = Get("GetFreeDTUs?pumpID=" + pump)["getMe"].Select(d => (string)d["dtuCode"]).ToList();
            Assert.That(codes, Does.Contain(own).And.Contain(free).And.No.Contain(other).And.No.Contain(unused));
            // With an empty pumpID, every code a station holds is excluded, own included.
            Assert.That(Get("GetFreeDTUs?pumpID=")["getMe"].Select(d => (string)d["dtuCode"]), Does.Not.Contain(own));
            Assert.That((string)Get("GetFreeDTUs?pumpID=x")["say"]["errMsg"], Is.EqualTo("泵站ID无效"));

            string lib = Unique("库");
            Insert("PUMP_PROLIB", new { libName = lib, mark = "v1" });
            Assert.That(Get("GetPumpLibs")["getMe"].Select(l => (string)l["libName"]), Does.Contain(lib));
        }

        [Test]
        public void UnitsAreAddedPagedUpdatedAndDeletedWithSixPumpsAtMost()
        {
            int pump = Insert("PUMP_INFO", new { pumpName = Unique("站") });
            JObject added = Post("AddPumpJZ", new { pumpID = pump, jzName = "1#", jzArea = "低区", pumpNum = 3, bianPinQiNum = 2 });
            int jz = (int)added["getMe"][0]["id"];
            Post("AddPumpJZ", new { pumpID = pump, jzName = "2#", jzArea = "高区", pumpNum = 2 });

            // Page 2 with one row per page is the second unit, so "1#" comes back before "2#".
            JObject page = Get("GetPumpJZs?pumpID=" + pump + "&pageIndex=2&pageSize=1");
            Assert.That((int)page["totalRcdNum"], Is.EqualTo(2));
            Assert.That((string)page["getMe"][0]["jzName"], Is.EqualTo("2#"));

            // pumpNum and bianPinQiNum of 6 are accepted and 7 is refused on the next line, so the
            // bounds are 0 to 6 inclusive.
            Assert.That((int)Post("UpdatePumpJZ", new { id = jz, pumpID = pump, jzName = "1#", jzArea = "中区", pumpNum = 6, bianPinQiNum = 6 })["getMe"][0]["pumpNum"], Is.EqualTo(6));
            Assert.That((string)Post("AddPumpJZ", new { pumpID = pump, jzName = "3#", pumpNum = 7 })["say"]["errMsg"], Is.EqualTo("水泵和变频器数量须在0到6之间"));
            Assert.That((string)Post("AddPumpJZ", new { pumpID = 999999, jzName = "3#" })["say"]["errMsg"], Is.EqualTo("泵站不存在"));

            Assert.That((string)Get("DeletePumpJZ?pumpJZID=" + jz)["getMe"][0], Is.EqualTo("1"));
            // Deleting one of the two units leaves a count of 1.
            Assert.That((int)Get("GetPumpJZs?pumpID=" + pump + "&pageIndex=1&pageSize=10")["totalRcdNum"], Is.EqualTo(1));
        }

        [Test]
        public void FilesAreKeptForAStationAndItsOwnUnits()
        {
            var s = Station(Unique("u"), Unique("站"));
            // A unit of a different station, used to show that a file cannot pair a station with
            // another station's unit.
            int otherUnit = Station(Unique("u"), Unique("站")).low;
            JObject added = Post("AddPumpFile", new { pumpID = s.pump, pumpJZID = s.high, fileName = "图纸.pdf", fileType = "pdf", filePath = "/files/a.pdf" });
            int id = (int)added["getMe"][0]["id"];
            Post("AddPumpFile", new { pumpID = s.pump, fileName = "说明.doc" });

            // Filtering by unit returns only the file tied to s.high; the station-wide file with
            // no unit is left out, while GetPumpFiles below counts both.
            Assert.That(Get("GetPumpFile?pumpID=" + s.pump + "&pumpJZID=" + s.high)["getMe"].Select(f => (string)f["fileName"]), Is.EqualTo(new[] { "图纸.pdf" }));
            Assert.That((int)Get("GetPumpFiles?pumpID=" + s.pump + "&pageIndex=1&pageSize=10")["totalRcdNum"], Is.EqualTo(2));
            Assert.That((string)Post("AddPumpFile", new { pumpID = s.pump, pumpJZID = otherUnit, fileName = "x" })["say"]["errMsg"], Is.EqualTo("该泵站下没有此机组"));
            Assert.That((string)Post("AddPumpFile", new { pumpID = s.pump, fileName = "" })["say"]["errMsg"], Is.EqualTo("文件名不能为空"));

            Assert.That((int)Get("DeletePumpFile?fileID=" + id)["getMe"][0], Is.EqualTo(1));
            // A second delete of the same id is refused.
            Assert.That((string)Get("DeletePumpFile?fileID=" + id)["say"]["errMsg"], Is.EqualTo("文件不存在"));
        }

        [Test]
        public void VideoEquipmentIsListedByStationInItsOrder()
        {
            string user = Unique("u"), name = Unique("站");
            var s = Station(user, name);
            // fOrderBy is a string; the row added second has "1" and is expected first, so the
            // order follows fOrderBy, not insertion.
            Insert("PUMP_VQ", new { pumpID = s.pump, quipmentType = "枪机", ip = "10.0.0.1", fOrderBy = "2", isActive = 1 });
            Insert("PUMP_VQ", new { pumpID = s.pump, quipmentType = "球机", ip = "10.0.0.2", fOrderBy = "1", isActive = 1 });

            JObject page = Get("GetPumpVideoQuipments?pumpID=" + s.pump + "&pageIndex=1&pageSize=1");
            Assert.That((int)page["totalRcdNum"], Is.EqualTo(2));
            Assert.That((string)page["getMe"][0]["ip"], Is.EqualTo("10.0.0.2"));

            // Lists the user's matching stations, each with its pump row and its vqList in
            // fOrderBy order.
            JObject all = Get("GetPumpVQListResult?userID=" + user + "&keyWord=" + Q(name));
            Assert.That((string)all["getMe"][0]["pump"]["pumpName"], Is.EqualTo(name));
            Assert.That(all["getMe"][0]["vqList"].Select(v => (string)v["quipmentType"]), Is.EqualTo(new[] { "球机", "枪机" }));
            // An empty userID is refused rather than listing every station.
            Assert.That((string)Get("GetPumpVQListResult?userID=&keyWord=")["say"]["errMsg"], Is.EqualTo("用户ID不能为空"));
        }

        [Test]
        public void RealTimeDataIsEachUnitsNewestReadingOfTheUsersStations()
        {
            string user = Unique("u"), dtu = Unique("D");
            // 是否在线 = 1 on the station's DTU is what isOnLine reports below.
            Insert("PandaDTU", new { 终端登录号码 = dtu, 是否在线 = 1, 是否使用 = 1 });
            var s = Station(user, Unique("站"), dtu);
            // A station of another user, which every user-scoped answer here must leave out.
            Station(Unique("u"), Unique("站"));
            Reading(s.low, new DateTime(2024, 5, 1, 8, 0, 0), 1, 2, 3, 0.30);
            Reading(s.low, new DateTime(2024, 5, 1, 9, 0, 0), 1, 2, 3, 0.35);
            Reading(s.high, new DateTime(2024, 5, 1, 7, 0, 0), 1, 2, 3, 0.50);

            JObject pumps = Get("GetBasePumpList?userID=" + user);
            Assert.That(pumps["getMe"].Select(p => (int)p["id"]), Is.EqualTo(new[] { s.pump }));
            Assert.That((bool)pumps["getMe"][0]["isOnLine"], Is.True);

            JObject map = Get("GetMapRealData?userID=" + user);
            var units = map["getMe"][0]["jzRealData"];
            // Each unit gives only its newest reading: low's 9:00 beats its 8:00, and high has
            // only its 7:00.
            Assert.That(units.Select(u => (string)u["cjTime"]), Is.EqualTo(new[] { "2024-05-01 09:00:00", "2024-05-01 07:00:00" }));
            Assert.That((double)units[0]["yl"], Is.EqualTo(0.35));
            Assert.That((string)units[1]["pumpJZArea"], Is.EqualTo("高区"));

            // With pumpJZID the answer narrows to that one unit, so Single holds.
            Assert.That((double)Get("GetPumpRealTimeData?pumpID=" + s.pump + "&pumpJZID=" + s.high)["getMe"][0]["jzRealData"].Single()["yl"], Is.EqualTo(0.50));
            JObject detail = Get("GetPumpJZDetail?pumpID=" + s.pump + "&pumpJZID=" + s.low);
            Assert.That((int)detail["getMe"][0]["jz"]["pumpNum"], Is.EqualTo(3));
            Assert.That((string)detail["getMe"][0]["realData"]["cjTime"], Is.EqualTo("2024-05-01 09:00:00"));
            Assert.That((string)Get("GetPumpJZDetail?pumpID=" + s.pump + "&pumpJZID=999999")["say"]["errMsg"], Is.EqualTo("该泵站下没有此机组"));

            JObject list = Get("GetPagePumpRunListRealData?userID=" + user + "&pumpName=&pumpType=" + Q("二次供水") + "&pageIndex=1&pageSize=5");
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(1));
            Assert.That(list["getMe"][0]["jzRealData"].Count(), Is.EqualTo(2));
            // An unknown id such as 999999 is dropped silently, not refused.
            Assert.That(Get("GetPumpRunListRealDataByID?userID=" + user + "&pumpIds=" + s.pump + ",999999")["getMe"].Select(p => (int)p["pump"]["id"]), Is.EqualTo(new[] { s.pump }));

            JObject count = Get("GetPumpNumStatic?userId=" + user);
            // total and onLine count the user's stations; the online one is the DTU marked above.
            Assert.That((int)count["getMe"][0]["total"], Is.EqualTo(1));
            Assert.That((int)count["getMe"][0]["onLine"], Is.EqualTo(1));
        }

        [Test]
        public void TheRunLogPagesAUsersStationsReadingsNewestFirst()
        {
            string user = Unique("u");
            var s = Station(user, Unique("站"));
            // Low gets readings at 0:00, 1:00 and 2:00 on the first day and high one at 5:00;
            // low's reading two days later falls outside the range.
            for (int hour = 0; hour < 3; hour++) Reading(s.low, new DateTime(2024, 5, 1, hour, 0, 0), hour, hour, hour);
            Reading(s.high, new DateTime(2024, 5, 1, 5, 0, 0), 9, 9, 9);
            Reading(s.low, new DateTime(2024, 5, 3, 0, 0, 0), 9, 9, 9);

            // jzName keeps only low's rows, the range keeps its three first-day readings, and page
            // 1 of size 2 holds the newest two.
            JObject page = Get("GetPumpRunLogData?userId=" + user + "&pumpID=" + s.pump + "&jzName=" + Q("1#") + "&pageIndex=1&pageSize=2&startDate=2024-05-01&endDate=2024-05-02");
            Assert.That((int)page["totalRcdNum"], Is.EqualTo(3));
            Assert.That(page["getMe"].Select(r => (string)r["cjTime"]), Is.EqualTo(new[] { "2024-05-01 02:00:00", "2024-05-01 01:00:00" }));

            // A user who does not watch the station is refused.
            Assert.That((string)Get("GetPumpRunLogData?userId=" + Unique("u") + "&pumpID=" + s.pump + "&pageIndex=1&pageSize=2&startDate=2024-05-01&endDate=2024-05-02")["say"]["errMsg"], Is.EqualTo("无权查看该泵站"));
            // A start after the end is refused.
            Assert.That((string)Get("GetPumpRunLogData?userId=" + user + "&pumpID=" + s.pump + "&pageIndex=1&pageSize=2&startDate=2024-05-03&endDate=2024-05-01")["say"]["errMsg"], Is.EqualTo("时间范围无效"));
        }

        [Test]
        public void AStationsUseIsWhatEachUnitsMeterAdvancedPerDayHourOrInterval()
        {
            var s = Station(Unique("u"), Unique("站"));
            // Low's outLJLL goes 200, 230, 260 and its ljDL 50, 55, 61; high's go 20, 28 and 5, 9.
            Reading(s.low, new DateTime(2024, 5, 1, 0, 0, 0), 0, 200, 50);
            Reading(s.low, new DateTime(2024, 5, 1, 12, 0, 0), 0, 230, 55);
            Reading(s.low, new DateTime(2024, 5, 2, 6, 0, 0), 0, 260, 61);
            Reading(s.high, new DateTime(2024, 5, 1, 1, 0, 0), 0, 20, 5);
            Reading(s.high, new DateTime(2024, 5, 2, 1, 0, 0), 0, 28, 9);
            string range = "pumpID=" + s.pump + "&from=2024-05-01&to=2024-05-02";

            JObject daily = Get("GetDailyWaterUseStatis?" + range);
            Assert.That(daily["jzAreaList"].Select(a => (string)a), Is.EqualTo(new[] { "低区", "高区" }));
            // Each reading adds its advance over the unit's previous reading to its own day. Day 1
            // is low 230−200=30 and high 0, since its first reading has nothing before it. Day 2
            // is low 260−230=30 and high 28−20=8, so value is 38; FirstValue is low and
            // SecondValue high.
            Assert.That(daily["pData"].Select(d => (double)d["FirstValue"] + "/" + (double)d["SecondValue"] + "/" + (double)d["value"]), Is.EqualTo(new[] { "30/0/30", "30/8/38" }));
            // The daily values as a running total: 30, then 30+38=68.
            Assert.That(Get("GetDailyWaterAddUpUseStatis?" + range)["pData"].Select(d => (double)d["value"]), Is.EqualTo(new[] { 30.0, 68.0 }));
            JObject hourly = Get("GetHourlyEleUseStatis?" + range);
            Assert.That((string)hourly["unit"], Is.EqualTo("kW·h"));
            // Hourly points gather each hour of the day across the range: index 1 is 01:00, where
            // high's 5→9 gives 4; index 12 is 12:00, where low's 50→55 gives 5.
            Assert.That((double)hourly["pData"][1]["SecondValue"], Is.EqualTo(4.0));
            Assert.That((double)hourly["pData"][12]["FirstValue"], Is.EqualTo(5.0));
            // 720-minute buckets: the first holds only first readings, so 0; the afternoon gets
            // low's 5; the next morning gets low's 55→61 at 6:00 plus high's 4, so 10; the last
            // bucket is empty.
            Assert.That(Get("GetTimeIntervalEleUseStatis?" + range + "&interval=720")["pData"].Select(d => (string)d["xAxisValue"] + "=" + (double)d["value"]),
                Is.EqualTo(new[] { "2024-05-01 00:00=0", "2024-05-01 12:00=5", "2024-05-02 00:00=10", "2024-05-02 12:00=0" }));

            // A zero interval is refused; these statistics answers report failure in success and
            // msg, not in say.errMsg.
            JObject refused = Get("GetTimeIntervalWaterUseStatis?" + range + "&interval=0");
            Assert.That((bool)refused["success"], Is.False);
            Assert.That((string)refused["msg"], Is.EqualTo("时间间隔无效"));

            JObject units = Get("GetSinglePumpEleAndWaterStatis?" + range);
            // Per unit over the range: low's ljDL 61−50=11 and outLJLL 260−200=60; high's 9−5=4
            // and 28−20=8.
            Assert.That(units["pData"].Select(d => (string)d["xAxisValue"] + ":" + (double)d["FirstValue"] + "/" + (double)d["SecondValue"]), Is.EqualTo(new[] { "低区:11/60", "高区:4/8" }));
        }

        [Test]
        public void AUsersStationsAddUpToDailyWaterElectricityAndAlarmCounts()
        {
            string user = Unique("u");
            var s = Station(user, Unique("站"));
            // Another user's station, whose large readings must not reach this user's sums.
            var other = Station(Unique("u"), Unique("站"));
            Reading(s.low, new DateTime(2024, 6, 1, 0, 0, 0), 100, 200, 50);
            Reading(s.low, new DateTime(2024, 6, 1, 12, 0, 0), 110, 230, 55);
            Reading(other.low, new DateTime(2024, 6, 1, 0, 0, 0), 0, 0, 0);
            Reading(other.low, new DateTime(2024, 6, 1, 12, 0, 0), 99, 99, 99);
            Insert("PUMP_ALARM", new { pumpID = s.pump, pumpJZID = s.low, alarmTime = new DateTime(2024, 6, 2, 8, 0, 0), alarmContent = "出水压力低", status = 0 });
            string range = "userID=" + user + "&from=2024-06-01&to=2024-06-02";

            JObject water = Get("GetPumpWaterUseStatis?" + range);
            // Day 1 gives inLJLL 110−100=10 and outLJLL 230−200=30 from the user's station only;
            // day 2 has no readings, so zeros.
            Assert.That(water["pData"].Select(d => (double)d["inValue"] + "/" + (double)d["outValue"]), Is.EqualTo(new[] { "10/30", "0/0" }));
            Assert.That(Get("GetPumpEleUseStatis?" + range)["pData"].Select(d => (double)d["value"]), Is.EqualTo(new[] { 5.0, 0.0 }));
            // The one alarm falls on the second day; an empty pumpID does not filter it out.
            Assert.That(Get("GetPumpAlarmNumberStatis?" + range + "&pumpID=")["pData"].Select(d => (int)d["countValue"]), Is.EqualTo(new[] { 0, 1 }));
            // A from that is not a date is refused through msg.
            Assert.That((string)Get("GetPumpEleUseStatis?userID=" + user + "&from=x&to=2024-06-02")["msg"], Is.EqualTo("时间范围无效"));
        }

        [Test]
        public void TodaysFlowAndPressureAreHourly()
        {
            var s = Station(Unique("u"), Unique("站"));
            // Two readings one second apart, both inside today's first hour.
            Reading(s.low, DateTime.Today, 100, 200, 0, 0.30);
            Reading(s.low, DateTime.Today.AddSeconds(1), 103, 207, 0, 0.40);

            JObject flow = Get("GetTodayFlowStatisByJZID?pumpJZID=" + s.low);
            // One point per hour from 00:00 through the current hour, so the count depends on the
            // clock when the test runs.
            Assert.That(flow["pData"].Count(), Is.EqualTo(DateTime.Now.Hour + 1));
            Assert.That((string)flow["pData"][0]["xAxisValue"], Is.EqualTo("00:00"));
            // Hour 0 gets inLJLL 103−100=3 and outLJLL 207−200=7.
            Assert.That((double)flow["pData"][0]["inValue"], Is.EqualTo(3.0));
            Assert.That((double)flow["pData"][0]["outValue"], Is.EqualTo(7.0));
            // Pressure is the hour's average: (0.30 + 0.40) / 2 = 0.35.
            Assert.That((double)Get("GetTodayPressStatisByJZID?pumpJZID=" + s.low)["pData"][0]["outValue"], Is.EqualTo(0.35));
            Assert.That((string)Get("GetTodayPressStatisByJZID?pumpJZID=x")["msg"], Is.EqualTo("机组ID无效"));
        }

        [Test]
        public void AlarmsAreShownUntilMarkedDealt()
        {
            string user = Unique("u"), content = Unique("液位高");
            var s = Station(user, Unique("站"));
            int alarm = Insert("PUMP_ALARM", new { pumpID = s.pump, pumpJZID = s.high, alarmTime = new DateTime(2024, 7, 1, 9, 0, 0), alarmContent = content, status = 0 });

            // The alarm with status 0 on the user's station is listed as timely.
            Assert.That(Get("GetAlarmTimely?userID=" + user)["getMe"].Select(a => (int)a["id"]), Is.EqualTo(new[] { alarm }));
            // Answers how many alarms were marked, here 1.
            Assert.That((int)Get("MarkAlarmDeal?alarmIds=" + alarm)["getMe"][0], Is.EqualTo(1));
            Assert.That(Get("GetAlarmTimely?userID=" + user)["getMe"], Is.Empty);

            // Marking gave status 1 and a dealTime of today; isOnlyFocusMonitor=1 still finds it
            // because Station sets the focus flag.
            JObject history = Get("GetHisAlarm?key=" + Q(content) + "&from=2024-07-01&to=2024-07-01&status=1&isOnlyFocusMonitor=1");
            Assert.That((string)history["getMe"].Single()["pumpName"], Does.StartWith("站"));
            Assert.That((string)history["getMe"].Single()["dealTime"], Does.StartWith(DateTime.Now.ToString("yyyy-MM-dd")));
            // status=0 no longer matches once the alarm is marked dealt.
            Assert.That(Get("GetHisAlarm?key=" + Q(content) + "&from=2024-07-01&to=2024-07-01&status=0&isOnlyFocusMonitor=")["getMe"], Is.Empty);
            // An empty id list is refused.
            Assert.That((string)Get("MarkAlarmDeal?alarmIds=")["say"]["errMsg"], Is.EqualTo("报警ID无效"));
        }
    }
}
