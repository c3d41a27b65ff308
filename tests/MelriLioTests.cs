/*
 * Checks the hydrant service at Service through its JSON answers, each parsed by Get. The one-time
 * setup first writes the dictionary rows that set which ledger fields a scan shows and which map
 * layer counts as a hydrant. The first test fills 消防栓台账表 and the patrol and problem tables, then
 * reads them back by QR code. The second test scans beside a map hydrant, then binds a new code to
 * it and unbinds it again. Every answer carries a status code, either under "say" or at the top.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 042_CityServerMelriLio at rest/services/melrilio.svc: a smart fire hydrant scanned by its QR
    /// code (the ledger 消防栓台账表, the fields the data dictionary's 智能消防栓/消防栓微信扫描详情 names)
    /// and the patrols, upkeep and survey problems recorded on it.
    /// </summary>
    [TestFixture]
    public class MelriLioTests
    {
        private const string Service = "/rest/services/melrilio.svc/";
        /// <summary>
        /// Base NODEID of the dictionary rows this fixture owns. ScanFields clears the ten ids from
        /// Settings to Settings + 9, then inserts five of them.
        /// </summary>
        private const int Settings = 4204200;

        private static JObject Get(string path)
        {
            // Every answer of this service is a JSON object, so a non-JSON reply fails here with a
            // parse exception, not an assertion.
            return JObject.Parse(Site.Get(Service + path));
        }

        /// <summary>The fields a scan shows, the hydrant layers and the scan's radius, read once by the service when it is first used.</summary>
        [OneTimeSetUp]
        public void ScanFields()
        {
            // Deleting the whole id range first lets the insert below run again after an
            // interrupted run without a duplicate NODEID.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID BETWEEN @p0 AND @p1", Settings, Settings + 9);
            // The comma list under 消防栓微信扫描详情 names exactly the five keys the first test expects.
            // 智能感知设备's value is the layer name the second test reads back as gisLayer.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, N'智能消防栓', '', -1), (@p1, N'消防栓微信扫描详情', N'消防栓识别码,消防栓编号,所在道路,详细地址,生产厂家', @p0), " +
                "(@p2, N'智能感知设备', N'消火栓', @p0), (@p3, N'智能感知半径', '10', @p0), (@p4, N'消防栓APP扫描详情', N'消防栓识别码,消防栓编号', @p0)",
                Settings, Settings + 1, Settings + 2, Settings + 3, Settings + 4);
        }

        [Test]
        public void AScannedHydrantShowsItsLedgerAndRecordsAndAnEmptyCodeIsRefused()
        {
            // Ledger columns and answer keys differ: 位置 comes back as 所在道路, 所在位置 as 详细地址 and 厂家 as
            // 生产厂家.
            Execute("INSERT INTO 消防栓台账表 (消防栓识别码, 消防栓编号, 本点号, GIS编号, 厂家, 位置, 所在位置) VALUES ('QR0421', 'XF-0421', 'BD1', 'G0421', N'厂甲', N'长江路', N'长江路1号门前')");
            // Single() also asserts that the code matches exactly one ledger row.
            JToken hydrant = Get("getHydrantInfo?hydrantCode=QR0421")["getMe"].Single();
            Assert.That(hydrant.ToObject<System.Collections.Generic.Dictionary<string, string>>(), Is.EquivalentTo(new System.Collections.Generic.Dictionary<string, string>
                { { "消防栓识别码", "QR0421" }, { "消防栓编号", "XF-0421" }, { "所在道路", "长江路" }, { "详细地址", "长江路1号门前" }, { "生产厂家", "厂甲" } }));
            Assert.That((string)Get("getHydrantInfo?hydrantCode=XF-0421")["getMe"][0]["消防栓识别码"], Is.EqualTo("QR0421"), "found by its number too");
            // An unknown code still yields one row, with the scanned code echoed and an empty
            // number.
            JToken unknown = Get("getHydrantInfo?hydrantCode=QR0429")["getMe"].Single();
            Assert.That((string)unknown["消防栓识别码"] + "|" + (string)unknown["消防栓编号"], Is.EqualTo("QR0429|"), "a code not in the ledger yet");
            JObject refused = Get("getHydrantInfo?hydrantCode=");
            Assert.That((string)refused["say"]["statusCode"] + " " + (string)refused["say"]["errMsg"], Is.EqualTo("EX1001 未识别到消防栓二维码"));

            Execute("INSERT INTO 巡检消防栓记录表 (GIS编号, 巡检时间, 巡检人, 巡检结果) VALUES ('G0421', '2031-08-01', N'巡检甲', N'正常'), ('G0499', '2031-08-01', N'巡检甲', N'正常')");
            Execute("INSERT INTO 普查问题上报事件表 (GIS编号, 上报人名称, 上报时间, 事件类型, 事件内容, 是否删除) VALUES ('G0421', N'普查员', '2031-08-02', N'设施', N'漏水', 0)");
            JArray patrols = (JArray)Get("getHydrantOperations?hydrantCode=QR0421&operateType=1")["getMe"];
            Assert.That(patrols.Select(p => (string)p["巡检人"] + ":" + (string)p["巡检结果"]), Is.EqualTo(new[] { "巡检甲:正常" }), "the patrols of this hydrant only");
            int scans = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 小程序扫码记录表 WHERE hydrantCode = 'QR0421'"));
            JToken problem = Get("getHydrantOperations?hydrantCode=QR0421&operateType=3")["getMe"].Single();
            Assert.That((string)problem["事件类型"] + ":" + (string)problem["事件内容"] + ":" + (string)problem["上报人名称"], Is.EqualTo("设施:漏水:普查员"));
            Assert.That(Scalar("SELECT COUNT(*) FROM 小程序扫码记录表 WHERE hydrantCode = 'QR0421'"), Is.EqualTo(scans + 1), "a look at the problems is a scan");
            JObject badType = Get("getHydrantOperations?hydrantCode=QR0421&operateType=9");
            // Only a non-"0000" status is asserted, not a particular code.
            Assert.That((string)badType["say"]["statusCode"], Is.Not.EqualTo("0000"), "no record kind 9");
        }

        /// <summary>
        /// The APP scan on the map service of the MapServerName setting (mapdrawing, its hydrants H1 at 250,120 and H2 at 60,300):
        /// a new code scanned beside H1 finds it and binds to it (the ledger gets the code, the hydrant's data), then unbinds.
        /// </summary>
        [Test]
        public void AnAppScanFindsTheHydrantBesideItAndBindsAndUnbindsItsCode()
        {
            // Loads the mapdrawing map, with H1 at 250,120 and H2 at 60,300, for the scans below.
            GisMaps.Put("mapdrawing");
            // 251,121 is one unit off H1 on each axis, inside tolerance 2. hasBind is False
            // because QR0431 is not in the ledger yet.
            JObject found = Get("AppScan/GetHydrantInfo?hydrantCode=QR0431&xy=251,121&tolerance=2");
            Assert.That((string)found["say"]["statusCode"] + "|" + (string)found["getMe"][0]["gisCode"] + "|" + (string)found["getMe"][0]["gisLayer"] + "|" + (bool)found["getMe"][0]["hasBind"],
                Is.EqualTo("0000|H1|消火栓|False"), found.ToString());
            // 150,200 lies about 128 units from H1 and 134 from H2, far outside tolerance 1, so
            // status 0002 is expected.
            JObject far = Get("AppScan/GetHydrantInfo?hydrantCode=QR0432&xy=150,200&tolerance=1");
            Assert.That((string)far["say"]["statusCode"], Is.EqualTo("0002"), "no hydrant within the scan's radius");

            string fields = "[{\"FieldName\":\"管理单位\",\"FieldValue\":\"QR供水所\"},{\"FieldName\":\"压力\",\"FieldValue\":\"0.3\"}]";
            JObject bound = JObject.Parse(Site.Post(Service + "AppScan/BindHydrantInfo?hydrantCode=QR0431&gisCode=H1&userID=" + UserA, fields));
            Assert.That((string)bound["statusCode"], Is.EqualTo("0000"), bound.ToString());
            Assert.That(Scalar("SELECT 管理单位 FROM 消防栓台账表 WHERE GIS编号 = 'H1' AND 消防栓识别码 = 'QR0431'"), Is.EqualTo("QR供水所"));
            Assert.That((bool)Get("AppScan/GetHydrantInfo?hydrantCode=QR0431&xy=251,121&tolerance=2")["getMe"][0]["hasBind"], Is.True);
            // An empty gisCode gives 0001 before anything is written.
            Assert.That((string)JObject.Parse(Site.Post(Service + "AppScan/BindHydrantInfo?hydrantCode=QR0433&gisCode=&userID=" + UserA, fields))["statusCode"], Is.EqualTo("0001"), "no hydrant to bind");

            Assert.That((string)Get("AppScan/UnBindHydrantInfo?hydrantCode=QR0431&gisCode=H1")["statusCode"], Is.EqualTo("0000"));
            // Unbinding keeps H1's ledger row and sets its code to an empty string, not NULL.
            Assert.That(Scalar("SELECT 消防栓识别码 FROM 消防栓台账表 WHERE GIS编号 = 'H1'"), Is.EqualTo(""));
            // An empty hydrantCode is refused with 0002.
            Assert.That((string)Get("AppScan/UnBindHydrantInfo?hydrantCode=&gisCode=H1")["statusCode"], Is.EqualTo("0002"));
        }
    }
}
