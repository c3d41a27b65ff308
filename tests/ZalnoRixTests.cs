using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 020_CityServerZalnoRix at rest/services/zalnorix.svc: the status board (supply against sale
    /// from the monitoring database's hourly readings, the revenue system's meters and monthly use,
    /// the manual month entries, the plants' flow reports, the users), the event box of an event
    /// type this fixture configures (302's case management), and the reminders of the cases at hand
    /// and the events waiting, sent through 002's SMS sending to the SMS API's stand-in on 127.0.0.1:8120.
    /// </summary>
    [TestFixture]
    public class ZalnoRixTests
    {
        private const string Service = "/rest/services/zalnorix.svc/";
        private const string BizType = "ZR维修", EventTable = "ZR_事件表", EventName = "ZR流程事件", Flow = "ZR流程";
        /// <summary>
        /// Activity IDs of the two nodes of flow 2017; the event box test grants the first to UserA
        /// and the second to UserB.
        /// </summary>
        private const int FlowId = 2017, FlowStart = 201701, FlowDeal = 201702;

        private static JObject Get(string path)
        {
            // Every answer read here is parsed as a JSON object; XML answers go through Xml or
            // XStatus instead.
            return JObject.Parse(Site.Get(Service + path));
        }

        private static string Q(string value)
        {
            // Escapes the Chinese names and other values for use in a query string.
            return Uri.EscapeDataString(value);
        }

        private static void Meter(string gs, string name, string use, string maker, string caliber, bool household)
        {
            // IsHB marks a household meter, which the charts count as 户表, the others as 总表.
            Execute("insert into WaterMeterData (GS, HM, B2, MI, KJ, IsHB) values (@p0, @p1, @p2, @p3, @p4, @p5)", gs, name, use, maker, caliber, household);
        }

        private static void MonthUse(string gs, string readingMonth, double volume, double amount, string charged)
        {
            // The parameters fill GS, R1, YSL, XZJE and isCharge in that order; the service books
            // a row's volume to the month before R1, as the January figures below show.
            Execute("insert into WaterMeterMonthUseData (GS, R1, YSL, XZJE, isCharge) values (@p0, @p1, @p2, @p3, @p4)", gs, readingMonth, volume, amount, charged);
        }

        [OneTimeSetUp]
        public void Revenue()
        {
            // Empties these tables outright, MA81 included, which the user statistics test fills
            // later, so every count below is of this fixture's rows only.
            Execute("delete from WaterMeterData; delete from WaterMeterMonthUseData; delete from MA81");
            // Four meters: two household C meters of 厂甲, one A meter of 厂乙 and one X meter with no
            // maker or caliber, which the charts file under 其他.
            Meter("ZR-1", "张一", "C", "厂甲", "15", true);
            Meter("ZR-2", "李二", "C", "厂甲", "20", true);
            Meter("ZR-3", "工厂三", "A", "厂乙", "100", false);
            Meter("ZR-4", "其他四", "X", "", "", false);
            // Read in February for January's use, in March for February's.
            MonthUse("ZR-1", "2031-02", 10, 30, "已交费");
            MonthUse("ZR-2", "2031-02", 20, 60, "未交费");
            MonthUse("ZR-3", "2031-02", 170, 510, "已交费");
            MonthUse("ZR-4", "2031-02", 5, 15, "已交费");
            MonthUse("ZR-1", "2031-03", 40, 120, "已交费");
        }

        [Test]
        public void TheSupplyAgainstSaleTableTakesTheSensorsRiseTheBilledUseAndTheMonthsEnteredByHand()
        {
            // A month's supply per sensor is its last reading minus its first: ZRS1 rises 1200 −
            // 1000 = 200 in January, ZRS2 150 − 50 = 100, and ZRS1 5400 − 5000 = 400 in February;
            // ZRX is not in supplySensorIDs and is left out.
            foreach (var reading in new[] { ("ZRS1", "2031-01-01 01:00", 1000.0), ("ZRS1", "2031-01-31 23:00", 1200.0), ("ZRS2", "2031-01-05 00:00", 50.0),
                ("ZRS2", "2031-01-20 00:00", 50.0 + 100), ("ZRS1", "2031-02-03 00:00", 5000.0), ("ZRS1", "2031-02-25 00:00", 5400.0), ("ZRX", "2031-01-10 00:00", 1.0), ("ZRX", "2031-01-11 00:00", 999.0) })
                Execute("insert into hourcachedata (SensorID, PT, PV) values (@p0, @p1, @p2)", reading.Item1, DateTime.Parse(reading.Item2), reading.Item3);
            // A delegate, so the table is fetched afresh after each manual entry.
            Func<JObject> table = () => Get("zalnorix/GetTableAnalysisData?startDate=2031-01-01&endDate=2031-03-31&supplySensorIDs=ZRS1,ZRS2");
            JObject before = table();
            // Passing the whole answer as the message shows the service's error text when the code
            // is not 0000.
            Assert.That((string)before["say"]["statusCode"], Is.EqualTo("0000"), before.ToString());
            JToken january = before["getMe"][0];
            // One row for each month from startDate to endDate, including March, which has neither
            // readings nor bills.
            Assert.That(before["getMe"].Select(m => (string)m["date"]), Is.EqualTo(new[] { "2031-01", "2031-02", "2031-03" }));
            // 200 + 100 supplied, 205 sold (the meters read in February), 555 billed of which 525 paid.
            Assert.That(new[] { (double)january["supply"], (double)january["sale"], (double)january["diff"], (double)january["shouldCharge"], (double)january["actualCharge"] },
                Is.EqualTo(new[] { 300.0, 205, 95, 615, 555 }));
            // waterRate is the difference over supply, 95 / 300 = 31.67%, and chargeRate the
            // actual over the billed charge, 555 / 615 = 90.24%, both as text with two decimals.
            Assert.That((string)january["waterRate"] + " " + (string)january["chargeRate"], Is.EqualTo("31.67% 90.24%"));
            // February: ZRS1's 400 supplied against ZR-1's 40 read in March.
            Assert.That((double)before["getMe"][1]["supply"] + "/" + (double)before["getMe"][1]["sale"], Is.EqualTo("400/40"));
            // March has no supply and no sale, and its rate reads 0% rather than failing on the
            // zero supply.
            Assert.That((string)before["getMe"][2]["waterRate"], Is.EqualTo("0%"));

            // A month entered by hand takes the place of the readings and the bills; entered again, it changes.
            Assert.That((string)Get("zalnorix/UpdateSupplySaleWaterVolum?date=2031-02&supply=500&sale=300")["statusCode"], Is.EqualTo("0000"));
            // The second entry for the same month replaces the first, so February reads 450.
            Assert.That((string)Get("zalnorix/UpdateSupplySaleWaterVolum?date=2031-02&supply=450&sale=300")["statusCode"], Is.EqualTo("0000"));
            JToken february = table()["getMe"][1];
            // (450 − 300) / 450 = 33.33%; the entered figures take the place of both the sensor
            // rise and the billed use.
            Assert.That((double)february["supply"] + "/" + (double)february["sale"] + " " + (string)february["waterRate"], Is.EqualTo("450/300 33.33%"));
            JObject refused = Get("zalnorix/UpdateSupplySaleWaterVolum?date=2031-03&supply=abc&sale=1");
            // A non-numeric supply is rejected with -1004 and nothing is stored for March; these
            // answers carry statusCode at the top level, unlike the table's say.statusCode.
            Assert.That((string)refused["statusCode"], Is.EqualTo("-1004"));
            Assert.That((double)table()["getMe"][2]["supply"], Is.EqualTo(0));
        }

        [Test]
        public void ARangeFromMidMonthHasARowForEachMonthItTouches()
        {
            // ZRS3 gives 130 − 100 = 30 in January and 170 − 150 = 20 in February; the climb from
            // 130 to 150 across the month boundary counts in neither month, and both months get a
            // row though the range starts and ends mid-month.
            foreach (var reading in new[] { ("2032-01-20 00:00", 100.0), ("2032-01-28 00:00", 130.0), ("2032-02-02 00:00", 150.0), ("2032-02-05 00:00", 170.0) })
                Execute("insert into hourcachedata (SensorID, PT, PV) values ('ZRS3', @p0, @p1)", DateTime.Parse(reading.Item1), reading.Item2);
            JObject months = Get("zalnorix/GetTableAnalysisData?startDate=2032-01-15&endDate=2032-02-10&supplySensorIDs=ZRS3");
            Assert.That(months["getMe"].Select(m => (string)m["date"] + ":" + (double)m["supply"]), Is.EqualTo(new[] { "2032-01:30", "2032-02:20" }));
        }

        [Test]
        public void TheChartsSplitTheMonthsSaleAndTheMetersByUseMakerCaliberAndKind()
        {
            // January's sale is the meters read in February: by use type, A (one meter) 170, C
            // (two meters) 10 + 20 and the X meter's 5 under 其他, with the meter count inside the
            // name.
            JToken sale = Get("zalnorix/GetSaleChartAnalysisData?date=2031-01-01")["getMe"][0];
            Assert.That(sale["saleInfoByUseType"].Select(i => (string)i["name"] + ":" + (double)i["value"]), Is.EquivalentTo(new[] { "A工业用户(1):170", "C居民用水(2):30", "其他:5" }));
            // The household meters ZR-1 and ZR-2 give 30, the others 170 + 5 = 175.
            Assert.That(sale["saleInfoByMeterType"].Select(i => (string)i["name"] + ":" + (double)i["value"]), Is.EquivalentTo(new[] { "户表(2):30", "总表(2):175" }));
            JToken meters = Get("zalnorix/GetMeterChartAnalysisData")["getMe"][0];
            Assert.That(meters["userInfoByUseType"].Select(i => (string)i["name"] + ":" + (double)i["value"]), Is.EquivalentTo(new[] { "A工业用户:1", "C居民用水:2", "其他:1" }));
            Assert.That(meters["meterInfoByMeterManufacturer"].Select(i => (string)i["name"] + ":" + (double)i["value"]), Is.EquivalentTo(new[] { "厂甲:2", "厂乙:1", "其他:1" }));
            // This list is compared in order: the calibers come sorted as text, so 100 precedes 15
            // and 20, and the empty caliber comes last as 其他.
            Assert.That(meters["meterInfoByKouJin"].Select(i => (string)i["name"] + ":" + (double)i["value"]), Is.EqualTo(new[] { "100:1", "15:1", "20:1", "其他:1" }));
            Assert.That(meters["meterInfoByMeterType"].Select(i => (string)i["name"] + ":" + (double)i["value"]), Is.EquivalentTo(new[] { "户表:2", "总表:2" }));

            JObject detail = Get("zalnorix/GetSaleAnalysisDetailData?date=2031-01-01&isHB=true");
            // isHB=true keeps only household meters, each with its January volume and its paid
            // state.
            Assert.That(detail["getMe"].Select(d => (string)d["GS"] + ":" + (string)d["name"] + ":" + (string)d["waterVolume"] + ":" + (string)d["isCharge"]),
                Is.EquivalentTo(new[] { "ZR-1:张一:10:已交费", "ZR-2:李二:20:未交费" }));
            // No meter was read in June, so May has no rows.
            Assert.That(Get("zalnorix/GetSaleAnalysisDetailData?date=2031-05-01&isHB=false")["getMe"], Is.Empty);
        }

        [Test]
        public void TheSupplyAndUserStatisticsCountTodayYesterdayThisMonthAndTheUsers()
        {
            // Empties both flow report tables so only the rows below count.
            Execute("delete from [水厂流量日报数据]; delete from [水厂流量月报数据]");
            // Today's two day-report rows sum to 3000.4, shown as 3000; the 7000 dated yesterday
            // is not what the yesterday figure uses.
            Execute("insert into [水厂流量日报数据] (时间, 总累计流量) values (@p0, 1000.4), (@p1, 2000), (@p2, 7000)", DateTime.Today.AddHours(1), DateTime.Today.AddHours(2), DateTime.Today.AddDays(-1));
            // The month report's rows are dated by day: yesterday's 5000 gives the yesterday
            // total, and the rows of this month are averaged.
            Execute("insert into [水厂流量月报数据] (日期, 总累计流量) values (@p0, 5000), (@p1, 8000)", DateTime.Today.AddDays(-1), DateTime.Today);
            JObject supply = Get("zalnorix/WaterSupplyStatistic");
            Assert.That((string)supply["say"]["statusCode"], Is.EqualTo("0000"), supply.ToString());
            // On the first of a month yesterday falls in the month before, leaving only today's
            // 8000; on any other day (5000 + 8000) / 2 = 6500.
            double average = DateTime.Today.Day == 1 ? 8000 : 6500;
            Assert.That(supply["getMe"].Select(i => (string)i["name"] + ":" + (double)i["value"]),
                Is.EqualTo(new[] { "今日供水总量:3000", "昨日供水总量:5000", "本月日均供水量:" + average }));

            // Only 已接管 rows count: two 居民 users, one 商业 user counted as 非居民, and the 未接管 商业 row
            // left out; the last two items count by 用水性质 itself.
            Execute("insert into MA81 (OID, 用水性质, 接管状态) values (1, N'居民', N'已接管'), (2, N'居民', N'已接管'), (3, N'商业', N'已接管'), (4, N'商业', N'未接管')");
            JObject users = Get("zalnorix/UserStatistic");
            Assert.That(users["getMe"].Select(i => (string)i["name"] + ":" + (double)i["value"]),
                Is.EquivalentTo(new[] { "居民用户:2", "非居民用户:1", "学校用户:0", "特种用户:0", "居民:2", "商业:1" }));
        }

        /// <summary>The SMS settings 002's LoadSmsApiConfig reads under a node of the data dictionary.</summary>
        private static void SmsSettings(int id, string name)
        {
            // Each setting is a child node of the named root (PARENTID -1), picked by NODENAME and
            // read from NODEVALUE.
            string sql = "insert into SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) values (@p0, @p1, @p2, @p3)";
            Execute(sql, id, name, "", -1);
            Execute(sql, id + 1, "accessKeyId", "key-zr", id);
            Execute(sql, id + 2, "accessSecret", "secret", id);
            Execute(sql, id + 3, "SignName", "水务", id);
            // The template code carries the node ID, so the two configurations used below differ.
            Execute(sql, id + 4, "TemplateCode", "SMS_ZR" + id, id);
        }

        /// <summary>
        /// Start of the dictionary ID range every SMS test uses; RemoveSettings clears all 100 IDs
        /// from here.
        /// </summary>
        private const int Settings = 2020000;

        private static void RemoveSettings()
        {
            Execute("delete from SYSDATADICTIONARY where NODEID between @p0 and @p1", Settings, Settings + 99);
        }

        [Test]
        public void TheCasesAtHandAreTextedToTheirHandlersOnceAndAFailedTextIsTriedAgain()
        {
            // Clears settings a failed earlier run may have left, so the inserts below leave no
            // duplicates.
            RemoveSettings();
            SmsSettings(Settings, "工单办理短信服务配置");
            // The case template hangs under the 微信推送模板 root at Settings + 10; the end of the test
            // deletes it to get the refusal.
            Execute("insert into SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) values (@p0, N'微信推送模板', '', -1), (@p1, N'工单模板', N'{0}:{2}', @p0)", Settings + 10, Settings + 11);
            int good = 2020100, bad = 2020101;
            Execute("delete from FLOW_USERS where 用户ID in (@p0, @p1)", good, bad);
            // 短信乙's number 12345 is one the SMS API refuses, so the first send of its case fails.
            Execute("insert into FLOW_USERS (用户ID, 名称, PHONE, wxid) values (@p0, N'短信甲', '13800002020', ''), (@p1, N'短信乙', '12345', '')", good, bad);
            // Both cases sit at the 处理 step with the handler's user ID in 承办人ID, through which the
            // job reaches the phone.
            Execute("insert into FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人, 承办人ID, 前承办人, 承办时间) values (@p0, 'ZR-C1', N'维修流程', N'处理', N'短信甲', @p0, N'派单员', @p1), (@p2, 'ZR-C2', N'维修流程', N'处理', N'短信乙', @p2, N'派单员', @p1)",
                good, new DateTime(2031, 1, 1, 9, 0, 0), bad);
            try
            {
                // The gateway listens only while this block runs and records every request in
                // Received.
                using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
                {
                    var status = XStatus(Site.Get(Service + "CaseInfoSendOut"));
                    Assert.That(status.Item1, Is.EqualTo("0000"), status.Item2);
                    Func<string, object> sent = caseNo => Scalar("select 短信发送状态 from 工单短信发送记录表 where 工单编号 = @p0", caseNo);
                    // 1 marks a text the SMS API accepted, 0 one it refused.
                    Assert.That(sent("ZR-C1"), Is.EqualTo(1));
                    Assert.That(sent("ZR-C2"), Is.EqualTo(0), "the SMS API refuses the number");
                    // TemplateParam is a JSON string whose caseno carries the case number.
                    List<string> texts = gateway.Received.Where(p => p["PhoneNumbers"] == "13800002020").Select(p => p["TemplateParam"]).ToList();
                    Assert.That(texts.Count, Is.EqualTo(1));
                    Assert.That((string)JObject.Parse(texts[0])["caseno"], Is.EqualTo("ZR-C1"));

                    // With a valid number the next run retries ZR-C2 only; ZR-C1 already has a
                    // record of 1 and gets no second text.
                    Execute("update FLOW_USERS set PHONE = '13800002021' where 用户ID = @p0", bad);
                    Site.Get(Service + "CaseInfoSendOut");
                    Assert.That(sent("ZR-C2"), Is.EqualTo(1));
                    Assert.That(gateway.Received.Count(p => p["PhoneNumbers"] == "13800002020"), Is.EqualTo(1), "sent once");
                }
                // Without the WeChat template the texts go, and the job is refused after them.
                Execute("delete from SYSDATADICTIONARY where NODEID = @p0", Settings + 11);
                Assert.That(XStatus(Site.Get(Service + "CaseInfoSendOut")).Item2, Is.EqualTo("请配置微信工单推送模板！"));
            }
            finally
            {
                // The settings are cleared again here so the next SMS test starts from none.
                RemoveSettings();
                Execute("delete from FLOWDOINGCASE where ID0 in (@p0, @p1)", good, bad);
            }
        }

        /// <summary>The status code and message of an XML Status answer.</summary>
        private static Tuple<string, string> XStatus(string xml)
        {
            // Elements are matched by local name, so a namespace on the answer does not matter;
            // Single throws when statusCode or errMsg is missing or repeated.
            var doc = System.Xml.Linq.XDocument.Parse(xml);
            Func<string, string> value = name => doc.Root.Elements().Single(e => e.Name.LocalName == name).Value;
            return Tuple.Create(value("statusCode"), value("errMsg"));
        }

        [Test]
        public void TheEventsWaitingAreTextedToTheConfiguredReceiversAndWithoutReceiversTheJobIsRefused()
        {
            const string table = "ZR_短信事件表";
            RemoveSettings();
            // Dropped and recreated so each run starts with only the two events below.
            Execute("DROP TABLE IF EXISTS " + table);
            Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报时间 datetime, 是否删除 int, 更新状态 nvarchar(50), 更新时间 datetime)");
            // The job reads every event type that starts no flow: others' types are set aside while it runs.
            Execute("UPDATE 工单事件配置表 SET 是否发起 = -20 WHERE 是否发起 = 0");
            // The new type starts no flow (是否发起 0), so the job reads its events from the table in
            // 事件主表.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否发起) VALUES (N'ZR短信事件', N'ZR短信', @p0, 0)", table);
            // ZR-E1 is waiting (待处理); ZR-E2 is 处理中 and must get no text.
            Execute("INSERT INTO " + table + " (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, 是否删除) VALUES ('ZR-E1', N'ZR短信事件', N'待处理', N'上报甲', @p0, 0), ('ZR-E2', N'ZR短信事件', N'处理中', N'上报乙', @p0, 0)",
                new DateTime(2031, 1, 2, 8, 0, 0));
            try
            {
                using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
                {
                    // With no receiver node the job refuses, at a point where no SMS settings
                    // exist either.
                    Assert.That(XStatus(Site.Get(Service + "EventInfoSendOut")).Item2, Is.EqualTo("请配置事件办理短信接收人"));
                    SmsSettings(Settings, "事件办理短信服务配置");
                    // Receivers are the children of 事件办理短信接收人, each NODEVALUE a phone number.
                    Execute("insert into SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) values (@p0, N'事件办理短信接收人', '', -1), (@p1, N'值班员', '13800002022', @p0)", Settings + 20, Settings + 21);
                    var status = XStatus(Site.Get(Service + "EventInfoSendOut"));
                    Assert.That(status.Item1, Is.EqualTo("0000"), status.Item2);
                    // One record per event and receiver phone, with status 1 for the accepted
                    // text.
                    Assert.That(Scalar("select 短信发送状态 from 事件短信发送记录表 where 事件编号 = 'ZR-E1' and 接收人电话 = '13800002022'"), Is.EqualTo(1));
                    Assert.That(Scalar("select count(*) from 事件短信发送记录表 where 事件编号 = 'ZR-E2'"), Is.EqualTo(0), "only the events waiting");
                    // TemplateParam carries the event code as eventcode and the reporter's name as
                    // reportr.
                    JObject text = JObject.Parse(gateway.Received.Single(p => p["PhoneNumbers"] == "13800002022" && p["TemplateParam"].Contains("ZR-E"))["TemplateParam"]);
                    Assert.That((string)text["eventcode"] + ":" + (string)text["reportr"], Is.EqualTo("ZR-E1:上报甲"));
                    // A second run finds ZR-E1 already recorded and sends nothing new.
                    Site.Get(Service + "EventInfoSendOut");
                    Assert.That(gateway.Received.Count(p => p["PhoneNumbers"] == "13800002022" && p["TemplateParam"].Contains("ZR-E")), Is.EqualTo(1), "sent once");
                }
            }
            finally
            {
                RemoveSettings();
                Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = @p0", table);
                // Restores the other types' 是否发起 only after the test type is deleted; being in
                // finally, it runs even when an assert fails.
                Execute("UPDATE 工单事件配置表 SET 是否发起 = 0 WHERE 是否发起 = -20");
                Execute("DROP TABLE IF EXISTS " + table);
            }
        }

        [Test]
        public void ARecalledEventIsTextedAgainOnceNotAtEveryRun()
        {
            const string table = "ZR_撤回事件表";
            RemoveSettings();
            Execute("DROP TABLE IF EXISTS " + table);
            // The report time is kept as text, which the record table's text column matches as it is.
            Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报时间 nvarchar(50), 是否删除 int, 更新状态 nvarchar(50), 更新时间 datetime)");
            Execute("UPDATE 工单事件配置表 SET 是否发起 = -20 WHERE 是否发起 = 0");
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否发起) VALUES (N'ZR撤回事件', N'ZR撤回', @p0, 0)", table);
            // 更新时间 starts as the report time; the recall below moves it on.
            Execute("INSERT INTO " + table + " (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, 更新时间, 是否删除) VALUES ('ZR-E3', N'ZR撤回事件', N'待处理', N'上报丙', '2031-01-02 08:00:00.000', @p0, 0)", new DateTime(2031, 1, 2, 8, 0, 0));
            try
            {
                using (var gateway = new SmsGateway("http://127.0.0.1:8120/"))
                {
                    SmsSettings(Settings, "事件办理短信服务配置");
                    Execute("insert into SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) values (@p0, N'事件办理短信接收人', '', -1), (@p1, N'值班员', '13800002023', @p0)", Settings + 20, Settings + 21);
                    // The first run texts ZR-E3 once and records it.
                    Site.Get(Service + "EventInfoSendOut");
                    // Recalled: waiting again, with a new update time; texted again on the next run, and then no more.
                    Execute("UPDATE " + table + " SET 更新状态 = N'撤回', 更新时间 = @p0 WHERE 事件编号 = 'ZR-E3'", new DateTime(2031, 1, 3, 9, 30, 15));
                    // This run sees the recall and texts again; the next finds that recall already
                    // recorded, so 13800002023 gets two texts in all.
                    Site.Get(Service + "EventInfoSendOut");
                    Site.Get(Service + "EventInfoSendOut");
                    Assert.That(gateway.Received.Count(p => p["PhoneNumbers"] == "13800002023" && p["TemplateParam"].Contains("ZR-E3")), Is.EqualTo(2));
                }
            }
            finally
            {
                RemoveSettings();
                // The record rows of ZR-E3 go too, since the next run would otherwise find the
                // event already texted.
                Execute("DELETE FROM 事件短信发送记录表 WHERE 事件编号 = 'ZR-E3'");
                Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = @p0", table);
                Execute("UPDATE 工单事件配置表 SET 是否发起 = 0 WHERE 是否发起 = -20");
                Execute("DROP TABLE IF EXISTS " + table);
            }
        }

        [Test]
        public void TheEventBoxListsCountsExportsAndChangesTheEventsOfTheTypesTheUserDispatches()
        {
            EnsureFlow();
            Execute("DROP TABLE IF EXISTS " + EventTable);
            Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 是否置顶 int, 更新状态 nvarchar(50), 更新时间 datetime, 工单编号 varchar(50), 备注 nvarchar(200))");
            Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0", BizType);
            // 事件权限 holds the value the box's sysType parameter asks for, 业务系统; 是否发起 0 marks the
            // type as starting no flow by itself.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, @p1, @p2, N'地址', N',业务系统', 1, 0)", EventName, BizType, EventTable);
            Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'case.html')", Flow);
            // Leftovers of an earlier run are removed before the flow is inserted again.
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p1, @p2)", FlowId, FlowStart, FlowDeal);
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'ZR', N'测试', 0, 1, @p2)", FlowId, Flow, DateTime.Now.Year);
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            // Node 1 上报 has 节点类型 1 and node 2 处理 0; the purview below grants the first to UserA
            // and the second to UserB, so only A may start the flow.
            Execute(node, FlowStart, FlowId, 1, "上报", 1);
            Execute(node, FlowDeal, FlowId, 2, "处理", 0);
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1), (@p2, @p3)", FlowStart, UserA, FlowDeal, UserB);
            Execute("DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p0", Flow);
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", EventName, Flow);
            // ZR-B2 is reported a day after ZR-B1, so the box sorted by 上报时间 descending lists it
            // first.
            Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES ('ZR-B1', @p0, N'待处理', N'长江路1号', N'测试甲', @p1, N'受理岗', 0), ('ZR-B2', @p0, N'处理中', N'黄河路2号', N'测试乙', @p2, N'受理岗', 0)",
                EventName, new DateTime(2031, 1, 1, 8, 0, 0), new DateTime(2031, 1, 2, 8, 0, 0));
            try
            {
                EventBox();
            }
            finally
            {
                // Runs even after a failed assert, so no flow or event type of this test is left
                // for the next run.
                Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0; DELETE FROM 工单事件流程配置表 WHERE 流程名称 = @p1; DELETE FROM 工单流程配置表 WHERE 流程名称 = @p1", BizType, Flow);
                Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p1, @p2); DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", FlowId, FlowStart, FlowDeal);
                Execute("DROP TABLE IF EXISTS " + EventTable);
            }
        }

        private static void EventBox()
        {
            // The links between events, which the box counts for each event: a table 062's case manager upgrade makes (CaseManager/Initialization.cs).
            bool madeLinks = Scalar("SELECT OBJECT_ID('工单事件关联表')") == DBNull.Value;
            // OBJECT_ID gives NULL when the table does not exist; only then is it created here and
            // dropped afterwards, and an existing one is left as it is.
            if (madeLinks)
                Execute("CREATE TABLE [工单事件关联表] ([ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY, [父事件名称] varchar(50) NULL, [父事件编号] varchar(50) NULL, [父事件主表] varchar(50) NULL, " +
                    "[子事件名称] varchar(50) NULL, [子事件编号] varchar(50) NULL, [子事件主表] varchar(50) NULL)");
            try
            {
                Box();
            }
            finally
            {
                if (madeLinks)
                    Execute("DROP TABLE IF EXISTS [工单事件关联表]");
            }
        }

        private static void Box()
        {
            // The empty filters ask for every event, and the same filter goes to all four box
            // calls, so each sees the same two events.
            string filter = "&userID=" + UserA + "&businessType=" + Q(BizType) + "&eventState=&eventName=&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=";
            // One page of 10 holds both events; totalRcdNum counts all records, not just the page.
            string box = "EventManage/GetEventBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc" + filter + "&area=&sysType=" + Q("业务系统") + "&timeType=";

            XElement events = Xml(box);
            Assert.That(Value(events, "statusCode"), Is.EqualTo("0000"), events.ToString());
            Assert.That(Values(events, "EventCode"), Is.EqualTo(new[] { "ZR-B2", "ZR-B1" }));
            Assert.That(Value(events, "totalRcdNum"), Is.EqualTo("2"));
            // TrimStart drops the leading & because here the filter opens the query string.
            XElement states = Xml("EventManage/GetEventBoxStateNum?" + filter.TrimStart('&') + "&sysType=" + Q("业务系统") + "&excludeStates=&area=&timeType=");
            // Each EventItemState gives a Status and its Num; 全部 is the total over all states.
            Dictionary<string, string> counts = states.Descendants().Where(e => e.Name.LocalName == "EventItemState").ToDictionary(e => Value(e, "Status"), e => Value(e, "Num"));
            Assert.That(new[] { counts["全部"], counts["待处理"], counts["处理中"] }, Is.EqualTo(new[] { "2", "1", "1" }));
            XElement byType = Xml("EventManage/ExportEventBoxInfoByType?sortFields=&direction=" + filter + "&sysType=" + Q("业务系统") + "&exludeStates=&area=&timeType=");
            Assert.That(Value(byType, "statusCode"), Is.EqualTo("0000"), byType.ToString());
            // One string per event type: only ZR流程事件 is configured for BizType.
            Assert.That(Values(byType, "string").Count, Is.EqualTo(1));
            XElement export = Xml("EventManage/ExportEventBoxInfo?sortFields=&direction=" + filter + "&sysType=" + Q("业务系统") + "&exludeStates=&area=&timeType=");
            Assert.That(Value(export, "statusCode"), Is.EqualTo("0000"), export.ToString());
            Assert.That(Values(export, "string").Single(), Is.Not.Empty);

            // The new state is checked in the table itself, not through the box.
            XElement edited = Xml("EventManage/EditEventState?eventMainTable=" + EventTable + "&eventCode=ZR-B1&eventState=" + Q("无效") + "&opinion=" + Q("重复上报"));
            Assert.That(Value(edited, "statusCode"), Is.EqualTo("0000"), edited.ToString());
            Assert.That(Scalar("select 事件状态 from " + EventTable + " where 事件编号 = 'ZR-B1'"), Is.EqualTo("无效"));

            // B starts no flow of the type: the box is refused.
            XElement refused = Xml(box.Replace("userID=" + UserA, "userID=" + UserB));
            // A user without the start node gets 1004 for the same request.
            Assert.That(Value(refused, "statusCode"), Is.EqualTo("1004"));
        }

        private static XElement Xml(string path)
        {
            string text = Site.Get(Service + path);
            // Checked first so a non-XML answer fails with the request path instead of a parse
            // exception.
            Assert.That(text, Does.StartWith("<"), path);
            return XDocument.Parse(text).Root;
        }

        private static List<string> Values(XElement root, string name)
        {
            // Descendants at any depth, matched by local name, in document order.
            return root.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToList();
        }

        private static string Value(XElement root, string name)
        {
            // First throws when no such element exists, failing the test at that point.
            return Values(root, name).First();
        }
    }
}
