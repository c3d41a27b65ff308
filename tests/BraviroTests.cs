/*
 * Drives the braviro service over HTTP and checks its JSON against rows written straight into SQL
 * Server, through WorkflowData's Execute and Scalar, and through UserDb for the WaterUser catalog.
 * The tests cover several areas: meter links of a metered area, leakage, night-flow and sensor
 * alarms across an area tree, a sync of billing customers and readings, and hourly and daily
 * caches built from per-day HIS tables. Rows are keyed either by fixed ids that are deleted before
 * and after, by fresh SCOPE_IDENTITY values, or by tables that are dropped and recreated first.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 034_CityServerBRAVIRO at rest/services/braviro.svc: the meters of a district metered area and
    /// those not in it (the usercharge connection's WaterMeterInfo and 019's links CIV_DMA2_AREA_WATERMETER),
    /// the area alarms (019's DMA tables), and the hourly and daily caches of the SCADA readings
    /// (HISyyyyMMdd into hourcachedata and daycachedata).
    /// </summary>
    [TestFixture]
    public class BraviroTests
    {
        private const string Service = "/rest/services/braviro.svc/";

        /// <summary>
        /// Checking that the text starts with "{", with the path as the message, makes an error
        /// page or a bare array fail and name the request instead of throwing inside JObject.Parse.
        /// </summary>
        private static JObject Get(string path)
        {
            string text = Site.Get(Service + path);
            Assert.That(text, Does.StartWith("{"), path);
            return JObject.Parse(text);
        }

        [Test]
        public void TheMetersOfAnAreaAndThoseLeftToLinkArePagedAndSearched()
        {
            // The area id and OIDs 9903401 to 9903404 are fixed. The same delete therefore runs
            // before and in finally, so leftovers from an aborted run cannot skew the counts.
            const int area = 993400;
            Execute("DELETE FROM WaterMeterInfo WHERE OID BETWEEN 9903401 AND 9903404; DELETE FROM CIV_DMA2_AREA_WATERMETER WHERE AreaId IN (@p0, @p1)", area, area + 1);
            try
            {
                // Even i gets the 长江 address and odd i the 黄河 one. X is 10.5 * i, so meter 2 has X
                // = 21.
                for (int i = 1; i <= 4; i++)
                    Execute("INSERT INTO WaterMeterInfo (OID, 用户号, 用户名, 用户地址, 水表号, 水表地址, X, Y) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 20)",
                        9903400 + i, "BR340" + i, "用户" + i, i % 2 == 0 ? "BR长江路" : "BR黄河路", "M" + i, "表井" + i, 10.5 * i);
                // Meters 1 and 2 are linked with LinkState 1 and meter 3 with LinkState 0. Meter 4
                // belongs to area+1. LinkId holds the OID as text.
                Execute("INSERT INTO CIV_DMA2_AREA_WATERMETER (AreaId, LinkId, LinkState) VALUES (@p0, '9903401', 1), (@p0, '9903402', 1), (@p0, '9903403', 0), (@p1, '9903404', 1)", area, area + 1);

                JObject mounted = Get("DMAOper/GetUsersMount?areaID=" + area + "&pageIndex=&pageSize=&info=");
                Assert.That((string)mounted["say"]["statusCode"], Is.EqualTo("0000"), mounted.ToString());
                // Only LinkState 1 links count as mounted, so meter 3 is left out.
                Assert.That(mounted["getMe"].Select(u => (string)u["UserNo"]), Is.EquivalentTo(new[] { "BR3401", "BR3402" }), "linked, not unlinked");
                JToken second = mounted["getMe"].Single(u => (string)u["UserNo"] == "BR3402");
                // X is 10.5 * 2 = 21, and WMBookAddr comes from the 水表地址 value "表井2".
                Assert.That((double)second["X"] + " " + (string)second["WMBookAddr"], Is.EqualTo("21 表井2"));
                // The info filter matches the address. Of the two mounted meters, only meter 1 is
                // on 黄河路.
                Assert.That(Get("DMAOper/GetUsersMount?areaID=" + area + "&pageIndex=&pageSize=&info=" + Uri.EscapeDataString("BR黄河"))["getMe"].Select(u => (string)u["UserNo"]), Is.EqualTo(new[] { "BR3401" }));

                // The meters not linked to the area and matching BR34 are meter 3 (link state 0)
                // and meter 4 (another area), which gives a total of 2. A page size of 1 shows
                // only the first of them.
                JObject tree = Get("DMAOper/GetUsersTree?areaID=" + area + "&pageIndex=1&pageSize=1&info=BR34");
                Assert.That((int)tree["totalRcdNum"], Is.EqualTo(2), "the meters not in the area");
                // The single row on the page is BR3404, the one with the higher OID.
                Assert.That(tree["getMe"].Select(u => (string)u["UserNo"]), Is.EqualTo(new[] { "BR3404" }), "a page, the newest first");
                // Meter 2 is also on 长江路 but is linked to the area, so only meter 4 remains.
                Assert.That(Get("DMAOper/GetUsersTree?areaID=" + area + "&pageIndex=&pageSize=&info=" + Uri.EscapeDataString("BR长江"))["getMe"].Select(u => (string)u["UserNo"]), Is.EqualTo(new[] { "BR3404" }));
                // An area with no links yields an empty list rather than an error.
                Assert.That(Get("DMAOper/GetUsersMount?areaID=" + (area + 2) + "&pageIndex=&pageSize=&info=")["getMe"], Is.Empty);
            }
            finally
            {
                Execute("DELETE FROM WaterMeterInfo WHERE OID BETWEEN 9903401 AND 9903404; DELETE FROM CIV_DMA2_AREA_WATERMETER WHERE AreaId IN (@p0, @p1)", area, area + 1);
            }
        }

        [Test]
        public void TheAreaAlarmsAreTheGradeCIndexesOfTheAreaAndItsChildrenAndItsNightFlowAlarms()
        {
            // Fresh identity ids keep reruns apart. child names parent as its ParentId, while
            // other is a separate root.
            int parent = Convert.ToInt32(Scalar("INSERT INTO CIV_DMA2_AREA (AreaName, ParentId) VALUES (N'034一区', 0); SELECT SCOPE_IDENTITY()"));
            int child = Convert.ToInt32(Scalar("INSERT INTO CIV_DMA2_AREA (AreaName, ParentId) VALUES (N'034一区东', @p0); SELECT SCOPE_IDENTITY()", parent));
            int other = Convert.ToInt32(Scalar("INSERT INTO CIV_DMA2_AREA (AreaName, ParentId) VALUES (N'034二区', 0); SELECT SCOPE_IDENTITY()"));
            // The limits and State are fixed, and the grade goes into score via @p4.
            string index = "INSERT INTO CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS (AreaID, IndexName, IndexVal, IndexTime, score, ABLimit, BCLimit, State) VALUES (@p0, @p1, @p2, @p3, @p4, 0.2, 0.4, 1)";
            Execute(index, parent, "夜间最小流量/日平均流量", 0.5, new DateTime(2031, 7, 1), "C");
            Execute(index, child, "夜间最小流量/日平均流量", 0.6, new DateTime(2031, 7, 2), "C");
            Execute(index, child, "夜间最小流量/日平均流量", 0.3, new DateTime(2031, 7, 3), "B");
            Execute(index, other, "夜间最小流量/日平均流量", 0.7, new DateTime(2031, 7, 4), "C");
            Execute(index, parent, "单位管长夜间净流量", 9, new DateTime(2031, 7, 5), "C");

            JObject leakage = Get("monitorAlarm/GetStockleakage?type=1&areaId=" + parent + "&startTime=2031-07-01&endTime=2031-07-31");
            Assert.That((bool)leakage["success"], Is.True, leakage.ToString());
            // type=1 returns the grade C rows of the ratio index for the parent and its child,
            // latest first. The child's grade B row and the other root's row are excluded.
            Assert.That(leakage["list"].Select(l => (string)l["areaName"] + ":" + (double)l["value"]), Is.EqualTo(new[] { "034一区东:0.6", "034一区:0.5" }), "grade C of the area and its child, the latest first");
            // type=2 selects the other index. With empty times its single value, 9, is still
            // returned.
            Assert.That(Get("monitorAlarm/GetStockleakage?type=2&areaId=" + parent + "&startTime=&endTime=")["list"].Select(l => (double)l["value"]), Is.EqualTo(new[] { 9.0 }));

            // Only the first row counts for parent: its second row has State 0, and the third row
            // belongs to other.
            Execute("INSERT INTO CIV_DMA2_MNF_ALARM (AreaID, Date, MNF, AreaMNFMax, State) VALUES (@p0, '2031-07-01', 12.5, 10, 1), (@p0, '2031-07-02', 11, 10, 0), (@p1, '2031-07-03', 20, 10, 1)", parent, other);
            JObject minFlow = Get("monitorAlarm/GetMinFlow?areaId=" + parent + "&startTime=2031-07-01&endTime=2031-07-31");
            // value carries MNF and criticalValue carries AreaMNFMax.
            Assert.That(minFlow["list"].Select(m => (double)m["value"] + "/" + (double)m["criticalValue"]), Is.EqualTo(new[] { "12.5/10" }), "the open alarms of the area");
            Assert.That((int)minFlow["totalNum"], Is.EqualTo(1));
        }

        private static object UserDb(string sql, params object[] values)
        {
            using (var conn = new SqlConnection(new SqlConnectionStringBuilder(ConnectionString) { InitialCatalog = "WaterUser" }.ConnectionString))
            {
                conn.Open();
                using (var cmd = new SqlCommand(sql, conn))
                {
                    for (int i = 0; i < values.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// The billing system's customers and the month's latest reading of each meter (its views VIEW_CUST and
        /// VIEW_METERREAGIS through the linked server ORCLDBK, tables the test puts in the "user" connection's database,
        /// WaterUser) synced into the meters and the year's readings.
        /// </summary>
        [Test]
        public void TheBillingSystemsCustomersAndTheMonthsLatestReadingsAreSynced()
        {
            // The readings table is named after the current year, so the test follows the clock.
            string readings = "WaterUseInfo" + DateTime.Now.Year;
            // With the source views dropped, the sync must fail with an errMsg starting 获取营收数据失败.
            UserDb("DROP TABLE IF EXISTS VIEW_CUST; DROP TABLE IF EXISTS VIEW_METERREAGIS; DROP TABLE IF EXISTS WaterMeterInfo; DROP TABLE IF EXISTS " + readings);
            JObject refused = Get("ThirdParty/SyncUserData?date=");
            Assert.That((string)refused["errMsg"], Does.StartWith("获取营收数据失败"), refused.ToString());

            UserDb("CREATE TABLE VIEW_CUST (YH_ID int, YH_NAME nvarchar(50), YH_TYPE nvarchar(20), YH_STATUS nvarchar(20), YH_ADR nvarchar(100), YH_PHONE varchar(20), SB_ID int, BUILD_NAME nvarchar(100), SB_BRAND nvarchar(50), SB_STATUS nvarchar(20))");
            UserDb("CREATE TABLE VIEW_METERREAGIS (YH_ID int, SB_ID int, CB_DATE date, SB_SCODE int, SB_ECODE int, CBY nvarchar(20), CBRQ datetime)");
            UserDb("INSERT INTO VIEW_CUST VALUES (3401, N'李一', N'居民', N'正常', N'珠江路1号', '13800003401', 9401, N'一号楼', N'厂甲', N'正常'), (3402, N'李二', N'商业', N'正常', N'珠江路2号', '13800003402', 9402, N'二号楼', N'厂乙', N'正常')");
            // Customer 3401 gets two readings this month, at 08:00 on day 1 and day 2. Customer
            // 3402's only reading lies a year earlier.
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            UserDb("INSERT INTO VIEW_METERREAGIS VALUES (3401, 9401, @p0, 10, 20, N'抄表甲', @p0), (3401, 9401, @p1, 20, 32, N'抄表甲', @p1), (3402, 9402, @p2, 1, 5, N'抄表乙', @p2)",
                first.AddHours(8), first.AddDays(1).AddHours(8), first.AddYears(-1));
            JObject synced = Get("ThirdParty/SyncUserData?date=" + DateTime.Today.ToString("yyyy-MM-dd"));
            Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), synced.ToString());
            Assert.That(UserDb("SELECT 用户名 + '|' + 水表地址 + '|' + 主要联系电话 FROM WaterMeterInfo WHERE 用户号 = '3401'"), Is.EqualTo("李一|一号楼|13800003401"));
            Assert.That(Convert.ToInt32(UserDb("SELECT COUNT(*) FROM WaterMeterInfo")), Is.EqualTo(2));
            // The latest reading of meter 3401 runs from 20 to 32, so WaterVolume is 32 − 20 = 12,
            // not the earlier 20 − 10 = 10.
            Assert.That(Convert.ToDouble(UserDb("SELECT WaterVolume FROM " + readings + " WHERE UserNo = '3401'")), Is.EqualTo(12), "the month's latest reading of the meter");
            // 3402's reading from a year back is not synced into this year's table.
            Assert.That(Convert.ToInt32(UserDb("SELECT COUNT(*) FROM " + readings)), Is.EqualTo(1), "last year's reading is not this month's");
        }

        /// <summary>The open sensor alarms of the stations of an area, with the sensor's type, the station and its place.</summary>
        [Test]
        public void TheAreasEquipmentAlarmsAreItsStationsOpenSensorAlerts()
        {
            int area = Convert.ToInt32(Scalar("INSERT INTO CIV_DMA2_AREA (AreaName, ParentId) VALUES (N'034设备区', 0); SELECT SCOPE_IDENTITY()"));
            int type = Convert.ToInt32(Scalar("INSERT INTO sensortype (Name) VALUES (N'034压力'); SELECT SCOPE_IDENTITY()"));
            int station = Convert.ToInt32(Scalar("INSERT INTO station (Name, X, Y) VALUES (N'034一站', 10, 20); SELECT SCOPE_IDENTITY()"));
            int elsewhere = Convert.ToInt32(Scalar("INSERT INTO station (Name, X, Y) VALUES (N'034二站', 30, 40); SELECT SCOPE_IDENTITY()"));
            // Both stations get a sensor of the new type, but only station's sensor is linked to
            // the area below.
            Execute("INSERT INTO sensor (ID, Name, StationID, SensorTypeID) VALUES ('034-S1', N'034压力一', @p0, @p2), ('034-S2', N'034压力二', @p1, @p2)", station, elsewhere, type);
            // StationId is passed as text, hence ToString.
            Execute("INSERT INTO CIV_DMA2_AREA_SENSOR (AreaId, StationId, sensorId) VALUES (@p0, @p1, '034-S1')", area, station.ToString());
            // S1 has one alarm with Status 1 and one with Status 0. S2's alarm is open but its
            // station is outside the area.
            Execute("INSERT INTO SensorAlertHistory (SensorID, StartTime, Flag, Value, Status) VALUES ('034-S1', '2031-07-02 08:00:00', N'超上限', 0.8, 1), ('034-S1', '2031-07-01 08:00:00', N'超上限', 0.9, 0), " +
                "('034-S2', '2031-07-02 09:00:00', N'超上限', 0.7, 1)");
            JObject alarms = Get("monitorAlarm/GetEquipment?areaId=" + area + "&startTime=2031-07-01&endTime=2031-07-31");
            // areaName is the area's name, and coordinate joins the station's X and Y with a
            // comma.
            Assert.That(alarms["list"].Select(a => (string)a["sensorId"] + ":" + (string)a["type"] + ":" + (string)a["areaName"] + ":" + (string)a["coordinate"]),
                Is.EqualTo(new[] { "034-S1:034压力:034设备区:10,20" }), "the open alarm of the area's station only: " + alarms);
            Assert.That(Get("monitorAlarm/GetEquipment?areaId=" + area + "&startTime=2031-08-01&endTime=2031-08-31")["list"], Is.Empty);
        }

        [Test]
        public void TheReadingsOfADayAreCachedHourByHourAndItsSixOClockReadingDaily()
        {
            // Each HIS table is dropped and recreated, so reruns start only from the rows inserted
            // here.
            foreach (string day in new[] { "20310701", "20310702", "20310703" })
                Execute("DROP TABLE IF EXISTS HIS" + day + "; CREATE TABLE HIS" + day + " (SensorID nvarchar(50), PT datetime, PV float)");
            Execute("INSERT INTO HIS20310701 VALUES ('S034', '2031-07-01 23:00', 90)");
            Execute("INSERT INTO HIS20310702 VALUES ('S034', '2031-07-02 00:10', 100), ('S034', '2031-07-02 03:10', 130), ('S034', '2031-07-02 06:05', 160), ('S034', '2031-07-02 23:00', 330)");
            Execute("INSERT INTO HIS20310703 VALUES ('S034', '2031-07-03 00:30', 340)");

            JObject status = Get("SyncCacheData?startTime=2031-07-02&endTime=2031-07-02");
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), (string)status["errMsg"]);
            // Reads the cached value at a given hour of the synced day. Scalar returns the raw
            // column value, or null when no row exists.
            Func<string, object> hour = time => Scalar("SELECT PV FROM hourcachedata WHERE SensorID = 'S034' AND PT = @p0", DateTime.Parse("2031-07-02 " + time));
            // The readings at 00:10 and 03:10 are cached at 00:00 and 03:00, the hours they fall
            // in.
            Assert.That(hour("00:00"), Is.EqualTo(100));
            Assert.That(hour("03:00"), Is.EqualTo(130));
            // From 100 to 130 over three hours, each hour adds 10, which gives 110 at 01:00 and
            // 120 at 02:00.
            Assert.That(new[] { hour("01:00"), hour("02:00") }, Is.EqualTo(new object[] { 110.0, 120.0 }), "the hours between readings filled in evenly");
            // The 06:05 reading, 160, becomes the day's 06:00 value in daycachedata.
            Assert.That(Scalar("SELECT PV FROM daycachedata WHERE SensorID = 'S034' AND PT = '2031-07-02 06:00:00'"), Is.EqualTo(160));

            // No HIS table exists for this day, so the sync answers 0001.
            JObject refused = Get("SyncCacheData?startTime=2031-07-05&endTime=2031-07-05");
            Assert.That((string)refused["statusCode"], Is.EqualTo("0001"), "no readings of the day");
        }
    }
}
