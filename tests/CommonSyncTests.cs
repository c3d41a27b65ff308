/*
 * Tests the common service's jobs that call external web APIs or copy data between databases. Each
 * test sets up its own data, then checks both the JSON answers and the rows the jobs wrote. An
 * SmsGateway built on the Gateway address is given the data each external API should return:
 * weather, SMS, revenue, hotline, station platform or meter service. It is disposed at the end of
 * its using block, so every call that reaches out must sit inside that block. Requests, unique
 * names and fault reading come from the statically imported CommonTests helpers, so both fixtures
 * share one service path and naming scheme.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CityInterface.Stubs;
using CityServer.CommonDbMethods;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NUnit.Framework;
using static CityInterface.Tests.CommonTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 012_CityServerCommon's jobs that reach outside: weather, SMS, the revenue system's WeChat
    /// messages, the hotline (and the big screen and KPIs over its cases), and the data sync jobs
    /// (from a remote database, pushes and a station tree platform) with the monitoring products read
    /// from what they wrote. The outside web APIs are routes of the stand-in on 127.0.0.1:8120.
    /// </summary>
    [TestFixture]
    public class CommonSyncTests
    {
        /// <summary>
        /// Base address given to every SmsGateway. The routes set up on it are what the service's
        /// outbound calls reach during a test. The meter-service test also stores a route under it
        /// as the configured service address.
        /// </summary>
        private const string Gateway = "http://127.0.0.1:8120/";

        /// <summary>
        /// Returns a new ScadaDbOper on the test connection string each time it is read, so tests
        /// that make several calls keep it in a local variable.
        /// </summary>
        private static ScadaDbOper Scada
        {
            get { return new ScadaDbOper(ConnectionString); }
        }

        /// <summary>
        /// Forwards to the shared Scalar helper; it only gives this fixture's read queries their
        /// own name.
        /// </summary>
        private static object ScalarValue(string sql, params object[] values)
        {
            return Scalar(sql, values);
        }

        [Test]
        public void WeatherIsReadFromTheForecastServiceAndKeptAsHistory()
        {
            // Seven days starting today. On day i the low is 10+i and the high is 20+i, and only
            // day 1 has rain, so every expected number below traces back to a day index.
            var wuhan = new SmsGateway.WeatherCity { Id = "101200101", Weaid = "1", Name = "武汉", Province = "湖北" };
            for (int i = 0; i < 7; i++)
                wuhan.Days.Add(new SmsGateway.WeatherDay { Date = DateTime.Today.AddDays(i), Weather = i == 1 ? "小雨" : "晴", NightWeather = "多云", WindDirect = "东风", WindPower = i + "级", High = 20 + i, Low = 10 + i });
            // The second city reuses the first city's day list, so both answer with the same
            // forecast.
            var other = new SmsGateway.WeatherCity { Id = "101010100", Weaid = "2", Name = "北京", Province = "北京", Days = wuhan.Days };
            // The gateway serves these two cities until disposed, so every weather call that
            // reaches out must happen inside this block.
            using (var gateway = new SmsGateway(Gateway).Weather(new[] { wuhan, other }))
            {
                // Today's entry comes from day 0: low 10 and high 20 give 10℃/20℃. The second
                // forecast line ends with day 1's rain.
                JToken today = Get("GetWeather");
                Assert.That((string)today["cityName"], Is.EqualTo("武汉"));
                Assert.That((string)today["temperatureFirst"], Is.EqualTo("10℃/20℃"));
                Assert.That((string)today["forcastSecond"], Does.EndWith("小雨"));

                // Day 3 has high 20+3 = 23. The newer week format splits each of the 7 days into a
                // day and a night period, giving 14 periods. Period 1 is the night of day 0, with
                // its low of 10.
                JToken week = Get("GetOneWeekWeather?cityid=101200101");
                Assert.That(week.Count(), Is.EqualTo(7));
                Assert.That((string)week[3]["day"]["temphigh"], Is.EqualTo("23"));
                JToken periods = Get("GetOneWeekWeatherNew?cityid=101010100")["periods"];
                Assert.That(periods.Count(), Is.EqualTo(14));
                Assert.That((string)periods[1]["period"] + periods[1]["temperature"], Is.EqualTo("夜间10"));
                Assert.That((string)Get("GetTotalWeekWeather?cityName=" + Q("武汉"))["city"], Is.EqualTo("武汉"));

                // The history window runs from tomorrow to the day after, which picks days 1 and 2
                // in date order: rain with high 21, then sunny with high 22.
                JToken history = Get("GetWeatherHistory?cityName=" + Q("武汉") + "&startDate=" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "&endDate=" + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"));
                Assert.That(history.Select(h => (string)h["dayWeather"] + h["temphigh"]), Is.EqualTo(new[] { "小雨21", "晴22" }));
                // The export is read as an old-format Excel workbook, and the test expects the
                // second city at row index 2, column index 1.
                using (var stream = new MemoryStream(Site.GetBytes(Service + "/ExportCitysToExcel")))
                    Assert.That(new HSSFWorkbook(stream).GetSheetAt(0).GetRow(2).GetCell(1).StringCellValue, Is.EqualTo("北京"));

                // Unknown cities are answered with an error message rather than an empty result,
                // both by name and by city id.
                Assert.That(Fault(Get("GetTotalWeekWeather?cityName=" + Q("火星"))), Is.EqualTo("城市不存在"));
                Assert.That(Fault(Get("GetOneWeekWeatherNew?cityid=999")), Is.EqualTo("没有该城市：999"));
            }
        }

        [Test]
        public void SmsDraftsAreKeptAndMessagesSentToTheUsersOfTheirNumbers()
        {
            // Three numbers on one road. The first has its phone in LXDH, the second only in LXDH1
            // with LXDH empty, and the third has none, so the send below must reach exactly two
            // phones.
            string road = Unique("路"), gs1 = Unique("G"), gs2 = Unique("G"), gs3 = Unique("G");
            string user = "insert into YHXX(GS, HM, MP, LXDH, LXDH1) values(@p0, @p1, @p2, @p3, @p4)";
            Execute(user, gs1, "张", road + "1号", "13900000001", null);
            Execute(user, gs2, "李", road + "2号", "", "13900000002");
            Execute(user, gs3, "王", road + "3号", null, null);
            // The number list is expected in ordinal string order, whatever the insertion order.
            Assert.That(Get("GetGSList?road=" + Q(road)).Select(g => (string)g), Is.EqualTo(new[] { gs1, gs2, gs3 }.OrderBy(g => g, StringComparer.Ordinal)));
            // Three users at two per page leave one row on page 2. Page index 0 is refused rather
            // than treated as the first page.
            Assert.That(Get("GetYHXX?road=" + Q(road) + "&pageSize=2&pageIndex=2")["rows"].Count(), Is.EqualTo(1));
            Assert.That(Fault(Get("GetYHXX?road=" + Q(road) + "&pageSize=2&pageIndex=0")), Is.EqualTo("分页参数无效"));

            string title = Unique("停水");
            // The draft id comes back as a string in info and is parsed so the edit and the send
            // below can name it. The edit replaces the content, and the draft list then shows the
            // new text.
            int draft = int.Parse((string)Post("InsertSMSDraft", "title=" + title + "&oper=op&operDepart=d&smsContent=" + Q("明日停水") + "&gsNum=3")["info"]);
            Post("EditSMSDraft", "id=" + draft + "&title=" + title + "&smsContent=" + Q("后日停水") + "&gsNum=3");
            Assert.That((string)Get("GetSMSDraftList")["getMe"].First(d => (string)d["title"] == title)["smsContent"], Is.EqualTo("后日停水"));
            // An empty SMS body is refused when saving a draft.
            Assert.That((string)Post("InsertSMSDraft", "title=x&smsContent=")["errMsg"], Is.EqualTo("短信内容不能为空"));

            using (var gateway = new SmsGateway(Gateway).ManualSms("city", "city-key"))
            {
                // Sending to all three numbers yields 2/2: the third has no phone and is skipped.
                // The other two get the title in 【】 ahead of the content. The draft named in
                // draftIds then disappears from the list.
                JToken sent = Get("renmevex/SendMessage?draftIds=" + draft + "&title=" + Q("通知") + "&systemName=" + Q("产销差") + "&sender=s&content=" + Q("后日停水") + "&gsList=" + gs1 + "," + gs2 + "," + gs3);
                Assert.That((string)sent["info"], Is.EqualTo("2/2"));
                Assert.That(gateway.ManualSmsReceived.Select(m => m.Phone + m.Msg), Is.EquivalentTo(new[] { "13900000001【通知】后日停水", "13900000002【通知】后日停水" }));
                Assert.That(Get("GetSMSDraftList")["getMe"].Any(d => (string)d["title"] == title), Is.False);
                // Empty content is refused on the POST variant too. A list whose numbers have no
                // phone at all is refused rather than reported as 0/0.
                Assert.That((string)Post("renmevex/SendMessagePost", "content=&gsList=" + gs1)["errMsg"], Is.EqualTo("短信内容不能为空"));
                Assert.That((string)Get("renmevex/SendMessage?content=x&gsList=" + gs3)["errMsg"], Is.EqualTo("这些户号都没有电话"));

                // A queued SMSDATA row with an invalid number and send status 0 is picked up by
                // the parameterless SendMessage, which reports a sent/total count. Afterwards the
                // test expects that row's status to be 2.
                Execute("insert into SMSDATA(电话号码, 短信内容, 系统名称, 发送人, 发送状态) values(@p0, @p1, 's', 's', 0)", "1390000000x", "bad number");
                Assert.That((string)Get("SendMessage")["info"], Does.Match(@"^\d+/\d+$"));
                Assert.That(Convert.ToInt32(ScalarValue("select 发送状态 from SMSDATA where 短信内容 = 'bad number'")), Is.EqualTo(2));
            }
        }

        [Test]
        public void RevenueMetersAreSyncedAndWeChatMessagesSentToTheirSubscribers()
        {
            string gs = Unique("G"), openID = Unique("wx");
            // Caliber 5 maps to a size of 20. The meter synced with KJ 5 must therefore be stored
            // in YHXX with KJ 20, which shows the sync translates caliber ids rather than copying
            // them.
            var revenue = new SmsGateway.RevenueData { UserName = "city", Password = "city" };
            revenue.Calibers.Add(new JObject { ["ID"] = 5, ["KouJing"] = 20, ["isDeleted"] = false });
            revenue.Meters.Add(new JObject { ["GS"] = gs, ["HM"] = "赵", ["MP"] = "南路8号", ["KJ"] = 5, ["LXDH"] = "13900000009", ["isDeleted"] = false });
            revenue.MonthUses.Add(new JObject { ["GS"] = gs, ["R1"] = "05", ["XZSL"] = 12.5, ["XZJE"] = 40.0, ["XZRQ"] = "2019-05-31", ["KJ"] = 20 });
            // The subscription map ties the account number to an openID; sending by account number
            // below depends on it.
            revenue.OpenIDs[gs] = openID;
            revenue.Readings.Add(new JObject { ["ChaoBiaoHM"] = gs, ["Zhidu"] = 55.5, ["ChaobiaoSJ"] = "2019-06-01 08:00:00", ["Yali"] = 0.3 });
            using (var gateway = new SmsGateway(Gateway).Revenue(revenue))
            {
                // statusCode 0000 marks success on these routes, and 0001 marks a refusal.
                Assert.That((string)Get("zalnorix/GetWaterMeterData")["statusCode"], Is.EqualTo("0000"));
                Assert.That(Convert.ToInt32(ScalarValue("select KJ from YHXX where GS = @p0", gs)), Is.EqualTo(20));
                // The reading's Zhidu of 55.5 ends up as WATERMETER_USE.ZHIDU for the account.
                Assert.That((string)Get("zalnorix/GetWaterMeterUseData")["info"], Is.EqualTo("1"));
                Assert.That(Convert.ToDouble(ScalarValue("select ZHIDU from WATERMETER_USE where GS = @p0", gs)), Is.EqualTo(55.5));
                // A four-digit year is accepted and a two-digit one is refused.
                Assert.That((string)Get("zalnorix/GetWaterMeterMonthUseData?year=2019")["info"], Is.EqualTo("1"));
                Assert.That((string)Get("zalnorix/GetWaterMeterMonthUseData?year=19")["errMsg"], Is.EqualTo("年份不正确"));

                // With openIDs empty, the recipient is found from gsList through the subscription
                // map, so exactly one message reaches that openID with the pushed text.
                JToken sent = Get("zalnorix/SendWXTempleMsg?gsList=" + gs + "&openIDs=&tuiSongContent=" + Q("工单已派发") + "&type=4");
                Assert.That((string)sent["statusCode"], Is.EqualTo("0000"));
                Assert.That(revenue.WeChatSent.Select(m => (string)m["JieShouZheID"] + m["TuiSongMS"]), Is.EqualTo(new[] { openID + "工单已派发" }));
                // An openID the revenue system does not know is refused with 0001, and the error
                // names the user as not subscribed.
                JToken refused = Get("zalnorix/SendWXTempleMsg?gsList=&openIDs=" + Unique("wx") + "&tuiSongContent=x&type=4");
                Assert.That((string)refused["statusCode"], Is.EqualTo("0001"));
                Assert.That((string)refused["errMsg"], Does.Contain("该用户未关注公众号"));
            }
        }

        [Test]
        public void HotlineCasesAreSyncedForTheBigScreenAndCallsAndKpisCounted()
        {
            // A random day between 2001 and mid-2014 keeps this run's cases, readings and HIS
            // table apart from earlier runs. All case times fall on that day.
            DateTime day = new DateTime(2001, 1, 1).AddDays(new Random().Next(0, 5000));
            string d = day.ToString("yyyy-MM-dd");
            // Call figures chosen so the daily answer is easy to trace: calls in rose from 100 to
            // 120, a 20 percent rise, and missed calls fell from 6 to 3.
            var hotline = new SmsGateway.HotLineData { CallInToday = 120, CallInYesterday = 100, MissedToday = 3, MissedYesterday = 6, Agents = 4, Waiting = 2, Served = 90 };
            // Builds a case reported at 08:00 on the chosen day. A null finish time makes it open
            // (在办), and null times leave the limit and finish empty.
            Func<string, string, string, string, string, JObject> kase = (no, type, region, finish, limit) => new JObject
            {
                ["caseNo"] = no, ["source"] = "电话", ["region"] = region, ["caseType"] = type, ["address"] = "a", ["x"] = 1.5, ["y"] = 2.5,
                ["reportTime"] = d + " 08:00:00", ["limitTime"] = limit == null ? null : d + " " + limit, ["finishTime"] = finish == null ? null : d + " " + finish, ["state"] = finish == null ? "在办" : "办结"
            };
            // Case mix: an east leak finished at 10:00, before its 12:00 limit; a west leak
            // finished at 14:00, after its limit; and an open east pressure case. That gives two
            // leaks of three cases, two finished, and one of the two finished on time.
            hotline.Cases.Add(kase(Unique("H"), "漏水", "东区", "10:00:00", "12:00:00"));
            hotline.Cases.Add(kase(Unique("H"), "漏水", "西区", "14:00:00", "12:00:00"));
            hotline.Cases.Add(kase(Unique("H"), "水压", "东区", null, null));
            hotline.Trend.Add(new JObject { ["legend"] = "2001-01", ["orgcallout"] = 5, ["outsideline"] = 7 });
            string cy = Unique("CY");
            var db = Scada;
            // Only this sensor exists in the monitoring database. The second reading's sensor does
            // not, and the third reading falls three days later.
            db.SaveSensor(cy, "测压点", db.SaveStation(cy, "测压站", "测压点", 0, 0, ""), "压力", "MPa");
            hotline.Readings.Add(new JObject { ["sensorID"] = cy, ["value"] = 0.26, ["time"] = day.AddHours(8) });
            hotline.Readings.Add(new JObject { ["sensorID"] = Unique("CY"), ["value"] = 0.3, ["time"] = day.AddHours(8) });
            hotline.Readings.Add(new JObject { ["sensorID"] = cy, ["value"] = 0.4, ["time"] = day.AddDays(3) });
            using (var gateway = new SmsGateway(Gateway).HotLine(hotline))
            {
                // All three cases of the day are synced; an unparseable date is refused.
                Assert.That((string)Get("peltatra/SyncHotLineData?date=" + d)["info"], Is.EqualTo("3"));
                Assert.That((string)Get("peltatra/SyncHotLineData?date=x")["errMsg"], Is.EqualTo("日期不正确"));
                JToken daily = Get("peltatra/callServiceDaily");
                // Three values are concatenated: rate 20 from (120-100)/100, arrow down because
                // missed calls fell from 6 to 3, and 4 agents in service.
                Assert.That((string)daily["daily"]["callInTimes"]["rate"] + daily["daily"]["misscallTimes"]["arrow"] + daily["account"]["inServiceAgentAccount"], Is.EqualTo("20down4"));
                Assert.That((int)Get("peltatra/callServiceTrend?time=2001")[0]["outsideline"], Is.EqualTo(7));
                // Of the two readings on that day, only the known sensor's is saved, giving 1/2.
                // The value lands in the day table named HIS plus yyyyMMdd.
                Assert.That((string)Get("peltatra/SyncCYHistoryData?startDate=" + d + "&endDate=" + d)["info"], Is.EqualTo("1/2"));
                Assert.That(Convert.ToDouble(ScalarValue("select PV from HIS" + day.ToString("yyyyMMdd") + " where SensorID = @p0", cy)), Is.EqualTo(0.26));
                // An end date before the start date is refused.
                Assert.That((string)Get("peltatra/SyncCYHistoryData?startDate=" + d + "&endDate=2000-01-01")["errMsg"], Is.EqualTo("起止日期不正确"));
            }
            // The case statistics below read what the sync stored and run after the gateway is
            // disposed. The range covers the whole chosen day.
            string range = "?startTime=" + d + "&endTime=" + Q(d + " 23:59:59");
            // Type shares are rounded to two decimals: 2/3 gives 66.67 and 1/3 gives 33.33.
            Assert.That(Get("GetCaseTypeInfo" + range)["getMe"].Select(t => (string)t["type"] + t["count"] + "/" + t["rate"]), Is.EqualTo(new[] { "漏水2/66.67", "水压1/33.33" }));
            Assert.That(Get("GetRegionalDistribution" + range)["getMe"].Select(r => (string)r["region"] + r["count"]), Is.EqualTo(new[] { "东区2", "西区1" }));
            // One of the two finished cases met its limit, so the timely rate is 50.
            Assert.That((string)Get("GetCaseTimelyRate" + range)["getMe"][0]["timelyRate"], Is.EqualTo("50"));
            // The first four values follow from the cases: 3 in total, 2 finished, 1 open, and a
            // timely rate of 50.
            Assert.That(Get("GetKeyIndicators" + range)["getMe"].Select(k => (string)k["value"]), Is.EqualTo(new[] { "3", "2", "1", "50", "4" }));
            Assert.That((int)Get("GetAggregateTrendData" + range)["getMe"][0]["finished"], Is.EqualTo(2));
            Assert.That((int)Get("GetCaseTypeCount" + range)["getMe"].First(t => (string)t["type"] == "水压")["unfinished"], Is.EqualTo(1));
            // Three lists are summed, so only their total of 7 is fixed by this check.
            Assert.That(Get("GetPointCases" + range)["getMe"].Count() + Get("GetCaseLocations" + range)["getMe"].Count() + Get("GetSourceDistribution" + range)["getMe"].Count(), Is.EqualTo(7));
            // A reversed range is reported here under say.statusCode as 0001.
            Assert.That((string)Get("GetCaseTypeInfo?startTime=" + d + "&endTime=2000-01-01")["say"]["statusCode"], Is.EqualTo("0001"));

            string month = day.ToString("yyyy-MM");
            // A KPI of 45 against a target of 50 in the chosen month gives a rate of 90, which is
            // 45/50 as a percentage.
            Execute("insert into COMPANY_KPI(KPI_MONTH, KPI_NAME, UNIT, KPI_VALUE, TARGET_VALUE, ORDERID) values(@p0, '供水量', '万吨', 45.0, 50.0, 1)", month);
            Assert.That((string)Get("GetCompanyKpiData?date=" + d)["getMe"].Single()["rate"], Is.EqualTo("90"));
            Assert.That((string)Get("GetCompanyKpiData?date=x")["say"]["errMsg"], Is.EqualTo("日期不正确"));
        }

        /// <summary>
        /// Creates the table only when sysobjects has no object of that name, so the fixtures can
        /// run repeatedly against one database. Rows from earlier runs stay, which is why each test
        /// uses unique keys.
        /// </summary>
        private static void RemoteTable(string name, string columns)
        {
            if (Convert.ToInt32(Scalar("select count(*) from sysobjects where name = @p0", name)) == 0)
                Execute("CREATE TABLE " + name + "(" + columns + ")");
        }

        [Test]
        public void StationsSensorsAndReadingsAreSyncedFromTheRemoteDatabaseAndPushes()
        {
            // The source tables are created in the same database the test writes to, and the sync
            // jobs are expected to read them from there.
            RemoteTable("REMOTE_STATION", "StationNo nvarchar(50), Name nvarchar(100), StationType nvarchar(50), X float, Y float, Address nvarchar(100)");
            RemoteTable("REMOTE_SENSOR", "SensorID nvarchar(50), StationNo nvarchar(50), Name nvarchar(100), SensorType nvarchar(50), Unit nvarchar(20)");
            RemoteTable("REMOTE_FORWARDER_DATA", "SensorID nvarchar(50), Value float, Time datetime");
            string station = Unique("RS"), sensor = Unique("rs"), stray = Unique("rs");
            Execute("insert into REMOTE_STATION values(@p0, '远程站', '转发器站', 10.5, 20.5, '北路')", station);
            Execute("insert into REMOTE_SENSOR values(@p0, @p1, '出口压力', '压力', 'MPa')", sensor, station);
            Execute("insert into REMOTE_FORWARDER_DATA values(@p0, 0.31, '2026-02-01 08:00:00')", sensor);
            // The stray reading belongs to a sensor that is never added to REMOTE_SENSOR.
            Execute("insert into REMOTE_FORWARDER_DATA values(@p0, 0.5, '2026-02-01 08:00:00')", stray);

            // Stations and sensors are synced before the readings. The realtime sync leaves out
            // readings of sensors the monitoring database lacks, as the stray reading shows.
            Assert.That((string)Get("SyncStationInfo")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToDouble(ScalarValue("select X from Station where StationNo = @p0", station)), Is.EqualTo(10.5));
            Assert.That((string)Get("SyncSensorID")["statusCode"], Is.EqualTo("0000"));
            // info is saved/total, so the two halves differ when the stray reading is dropped. The
            // kept reading updates both SensorRealTime and the day table HIS20260201.
            string saved = (string)Get("SyncSensorRealTimeData")["info"];
            Assert.That(saved.Split('/')[0], Is.Not.EqualTo(saved.Split('/')[1]), "the reading of a sensor the monitoring database lacks is left out");
            Assert.That(Convert.ToDouble(ScalarValue("select LastValue from SensorRealTime where SensorID = @p0", sensor)), Is.EqualTo(0.31));
            Assert.That(Convert.ToDouble(ScalarValue("select PV from HIS20260201 where SensorID = @p0", sensor)), Is.EqualTo(0.31));
            // DataWarehousing copies stations into WH_STATION, address included.
            Assert.That((string)Get("DataWarehousing")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Convert.ToString(ScalarValue("select Address from WH_STATION where StationNo = @p0", station)), Is.EqualTo("北路"));
            // REMOTE_MASTER_DATA is never created here, so this job fails and names that table in
            // errMsg.
            Assert.That((string)Get("SyncEndSensorData")["errMsg"], Does.Contain("REMOTE_MASTER_DATA"));

            // The older source has its own station and realtime tables. Its 10:00 reading for the
            // same sensor replaces the 08:00 value as the latest one.
            RemoteTable("OLD_STATION", "StationNo nvarchar(50), Name nvarchar(100), StationType nvarchar(50), X float, Y float, Address nvarchar(100)");
            RemoteTable("OLD_REALTIME", "SensorID nvarchar(50), Value float, Time datetime");
            string old = Unique("OS"), oldType = Unique("旧站");
            Execute("insert into OLD_STATION values(@p0, '旧站', @p1, 114.3, 30.5, '')", old, oldType);
            Execute("insert into OLD_REALTIME values(@p0, 0.35, '2026-02-01 10:00:00')", sensor);
            // Both jobs must succeed, which shows as 00000000 once their status codes are
            // concatenated.
            Assert.That((string)Get("dongxihu/SyncOldStationData")["statusCode"] + Get("dongxihu/SyncOldScadaRealTimeData")["statusCode"], Is.EqualTo("00000000"));
            Assert.That(Convert.ToDouble(ScalarValue("select LastValue from SensorRealTime where SensorID = @p0", sensor)), Is.EqualTo(0.35));
            Assert.That((string)Get("SensorDataWarehousing")["statusCode"], Is.EqualTo("0000"));
            // The day statistics average the sensor's two readings on 2026-02-01: (0.31 + 0.35) /
            // 2 = 0.33, compared with a tolerance for floating-point error.
            Assert.That(Convert.ToDouble(ScalarValue("select AVGVALUE from SENSOR_DAY_STAT where SENSORID = @p0 and STATDATE = '2026-02-01'", sensor)), Is.EqualTo(0.33).Within(1e-9));
            // The station type added under its unique name by the old-station sync is looked up,
            // so the coordinate conversion can be limited to that type.
            string typeID = Convert.ToString(ScalarValue("select ID from StationType where Name = @p0", oldType));
            // The conversion moves the station's X slightly: X must change, yet stay within 0.01
            // of 114.3.
            Assert.That((string)Get("torveza/GaoDeToWGS84?stationTypeID=" + typeID)["info"], Is.EqualTo("1"));
            double x = Convert.ToDouble(ScalarValue("select X from Station where StationNo = @p0", old));
            Assert.That(x, Is.Not.EqualTo(114.3).And.EqualTo(114.3).Within(0.01));
            // An unknown station type id is refused, and the message includes its value.
            Assert.That((string)Get("torveza/GaoDeToWGS84?stationTypeID=x")["errMsg"], Is.EqualTo("站点类型不存在：x"));

            string device = Unique("D");
            // A device must be registered before its pushes are accepted. A pushed reading is
            // stored under the sensor id formed from the deviceId, an underscore and the value's s
            // field.
            JToken registered = JToken.Parse(Site.Post(Service + "/DeviceInfo", new JObject { ["deviceId"] = device, ["assetid"] = "消火栓1", ["position"] = "114.1,30.5", ["address"] = "西路" }.ToString()));
            Assert.That((bool)registered["success"], Is.True);
            var pushed = JToken.Parse(Site.Post(Service + "/DataPush", new JObject { ["deviceId"] = device, ["real"] = new JArray(new JObject { ["s"] = "压力", ["v"] = 0.27, ["t"] = "2026-02-01 09:00:00" }) }.ToString()));
            Assert.That((string)pushed["data"], Is.EqualTo("1"));
            Assert.That(Convert.ToDouble(ScalarValue("select LastValue from SensorRealTime where SensorID = @p0", device + "_压力")), Is.EqualTo(0.27));
            // An unregistered device is refused, even with an empty reading list.
            Assert.That(Fault(JToken.Parse(Site.Post(Service + "/DataPush", new JObject { ["deviceId"] = Unique("D"), ["real"] = new JArray() }.ToString()))), Does.StartWith("设备未登记"));
        }

        [Test]
        public void AStationTreePlatformsStationsAndReadingsAreSyncedAndItsAccountChecked()
        {
            string no = Unique("TS");
            // Sensor values are time-value pairs; the latest one is what the realtime sync must
            // store.
            var pressure = new SmsGateway.ScadaSensor { Id = no + "_p", Name = "压力", Type = "压力", Unit = "MPa" };
            pressure.Values.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 3, 1, 8, 0, 0), 0.28));
            pressure.Values.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 3, 1, 9, 0, 0), 0.3));
            // One station with one pressure sensor, whose two readings end at 09:00 with 0.3.
            var stations = new List<SmsGateway.ScadaStation> { new SmsGateway.ScadaStation { StationNo = no, Name = "南站", StationType = "二次加压泵站", Lng = 114.2, Lat = 30.4, Sensors = { pressure } } };
            // The platform account here is city/city; the second block below changes the password
            // to show a failed login.
            using (var gateway = new SmsGateway(Gateway).ScadaPlatform("city", "city", stations))
            {
                Assert.That((string)Get("jinna/SyncStationData")["statusCode"], Is.EqualTo("0000"));
                Assert.That(Convert.ToDouble(ScalarValue("select LastValue from SensorRealTime where SensorID = @p0", no + "_p")), Is.EqualTo(0.3));
                // A 10:00 reading added after the first sync must be picked up by the next
                // realtime call, which moves LastValue to 0.33.
                pressure.Values.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 3, 1, 10, 0, 0), 0.33));
                Assert.That((string)Get("GetSensorRealTimeData")["statusCode"], Is.EqualTo("0000"));
                Assert.That(Convert.ToDouble(ScalarValue("select LastValue from SensorRealTime where SensorID = @p0", no + "_p")), Is.EqualTo(0.33));

                // A reading at 08:00 yesterday is what the history sync stores, in the HIS table
                // named after yesterday's date.
                pressure.Values.Add(new KeyValuePair<DateTime, double>(DateTime.Today.AddDays(-1).AddHours(8), 0.25));
                Assert.That((string)Get("jiaozhou/SyncHistoryData")["info"], Is.EqualTo("1"));
                Assert.That(Convert.ToDouble(ScalarValue("select PV from HIS" + DateTime.Today.AddDays(-1).ToString("yyyyMMdd") + " where SensorID = @p0", no + "_p")), Is.EqualTo(0.25));
                // The id of a station type under a unique name scopes the monitor and noise syncs
                // below.
                string monitorType = new ScadaDbOper(ConnectionString).GetStationTypeID(Unique("监测"));
                Assert.That((string)Get("torveza/SyncMonitorStationData?stationTypeID=" + monitorType)["info"], Is.EqualTo("1/1"));
                Assert.That((string)Get("torveza/SyncMonitorSensorRealTimeData?stationTypeID=" + monitorType)["info"], Is.EqualTo("1"));
                // The two noise jobs each report 1, which concatenates to 11.
                Assert.That((string)Get("torveza/SyncNoiseStationData?stationTypeID=" + monitorType)["info"] + Get("torveza/SyncNoiseSensorRealTimeData")["info"], Is.EqualTo("11"));
                // Type id 0 is refused as an unknown station type.
                Assert.That((string)Get("torveza/SyncMonitorStationData?stationTypeID=0")["errMsg"], Is.EqualTo("站点类型不存在：0"));
            }
            // Same stations, but the platform now expects another password. Getting the token
            // fails, so the sync answers 0001 with the reason.
            using (var gateway = new SmsGateway(Gateway).ScadaPlatform("city", "changed", stations))
            {
                JToken refused = Get("SyncStationData");
                Assert.That((string)refused["statusCode"] + refused["errMsg"], Is.EqualTo("0001取令牌失败：用户名或密码错误"));
            }
        }

        [Test]
        public void WaterMetersOfTheMeterWebServiceAreSyncedThroughTheProxyMadeFromItsDescription()
        {
            // The meter service address is read from the data dictionary. The node and its address
            // child are inserted only when missing, pointing at a route under Gateway; a node left
            // by an earlier run is reused as it stands.
            if (Convert.ToInt32(Scalar("select count(*) from SYSDATADICTIONARY where NODENAME = '汇中Webservice接口配置'")) == 0)
            {
                string node = "insert into SYSDATADICTIONARY(NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) values(@p0, @p1, @p2, @p3, 1)";
                Execute(node, 8600, "汇中Webservice接口配置", "", -1);
                Execute(node, 8601, "地址", Gateway + "hzmeter/InterfaceMethods", 8600);
            }
            // One meter with two readings on May 1 and one on May 2. The latest, 12.0, is the
            // cumulative flow the realtime sync must store.
            var meter = new SmsGateway.WaterMeter { MeterCode = Unique("M"), UserName = "钱", UserAddress = "中路3号" };
            meter.Readings.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 5, 1, 8, 0, 0), 10.5));
            meter.Readings.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 5, 1, 9, 0, 0), 11.0));
            meter.Readings.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 5, 2, 9, 0, 0), 12.0));
            // Only the first argument differs from the last block. With 9 instead of 2, the sync
            // answers 机构不存在.
            using (var gateway = new SmsGateway(Gateway).WaterMeterService("2", new[] { meter }))
            {
                // One meter of one is synced, stored under the sensor id MeterCode plus _累计流量.
                Assert.That((string)Get("selvelia/SyncHZData?startTime=2026-05-01&endTime=2026-05-03")["info"], Is.EqualTo("1/1"));
                Assert.That(Convert.ToDouble(ScalarValue("select LastValue from SensorRealTime where SensorID = @p0", meter.MeterCode + "_累计流量")), Is.EqualTo(12.0));
                // The history sync for May 1 alone writes that day's two readings into
                // HIS20260501.
                Assert.That((string)Get("selvelia/SyncHZDataFromHis?startTime=2026-05-01&endTime=" + Q("2026-05-01 23:59:59"))["info"], Is.EqualTo("2"));
                Assert.That(Convert.ToInt32(ScalarValue("select count(*) from HIS20260501 where SensorID = @p0", meter.MeterCode + "_累计流量")), Is.EqualTo(2));
                // A start time after the end time is refused.
                Assert.That((string)Get("selvelia/SyncHZData?startTime=2026-05-03&endTime=2026-05-01")["errMsg"], Is.EqualTo("起止时间不正确"));
            }
            using (var gateway = new SmsGateway(Gateway).WaterMeterService("9", new[] { meter }))
                Assert.That((string)Get("selvelia/SyncHZData?startTime=2026-05-01&endTime=2026-05-03")["errMsg"], Is.EqualTo("机构不存在"));
        }

        [Test]
        public void MonitoringProductsBoostersAlarmsAndPressureContoursAreReadFromTheMonitoringDatabase()
        {
            var db = Scada;
            // Sets up a booster station in a unique area. Its outlet pressure sensor has limits of
            // 0.2 to 0.5 and two readings, the later one 0.36. A water quality station gets one pH
            // sensor reading 7.2.
            string area = Unique("区"), no = Unique("B"), quality = Unique("Q");
            string booster = db.SaveStation(no, "加压站" + no, "二次加压泵站", 114.3, 30.5, "东路");
            // SaveStation returns the station id as a string; it is parsed for the areaName
            // update.
            Execute("update Station set areaName = @p0 where ID = @p1", area, int.Parse(booster));
            db.SaveSensor(no + "_p", "出口压力", booster, "压力", "MPa");
            Execute("update Sensor set Uplimit = 0.5, Lowlimit = 0.2 where ID = @p0", no + "_p");
            db.SaveValue(no + "_p", 0.345, DateTime.Now);
            db.SaveValue(no + "_p", 0.36, DateTime.Now.AddMinutes(1));
            string qs = db.SaveStation(quality, "水质站" + quality, "水质监测站", 1, 2, "");
            db.SaveSensor(quality + "_ph", "pH值", qs, "PH", "");
            db.SaveValue(quality + "_ph", 7.2, DateTime.Now);

            // Read raw through Site.Get. The booster entry shows the latest reading, 0.36, with
            // the sensor's upper limit of 0.5.
            JToken boosters = JToken.Parse(Site.Get(Service + "/GetBoosterList?area=" + Q(area) + "&name=&pageSize=10&pageIndex=1&type=booster"));
            Assert.That((string)boosters["boosterList"][0]["value"] + "|" + boosters["boosterList"][0]["uplimit"], Is.EqualTo("0.36|0.5"));
            Assert.That(Get("GetBoosterAreaList").Select(a => (string)a), Does.Contain(area));
            Execute("insert into BOOSTER_PROPERTY(BOOSTERID, NAME, STATE) values(@p0, '1#泵', '运行')", booster);
            // type=property lists the booster's equipment from BOOSTER_PROPERTY. Here pageSize 0
            // with pageIndex 0 is accepted, while a negative pageSize yields an empty booster
            // list.
            Assert.That((string)Get("GetBoosterList?area=" + Q(area) + "&name=&pageSize=0&pageIndex=0&type=property")["propertyList"][0]["name"], Is.EqualTo("1#泵"));
            Assert.That(Get("GetBoosterList?area=" + Q(area) + "&name=&pageSize=-1&pageIndex=1&type=booster")["boosterList"].Count(), Is.EqualTo(0));

            JToken ph = Get("ShuiZhiMonitorProduct?waterQualityIndex=ph").First(s => (string)s["stationID"] == qs);
            // Concatenates the pH value 7.2, one pH sensor and zero sensors in yulvSensor, giving
            // 7.210.
            Assert.That((string)ph["ph"] + ph["phSensor"].Count() + ph["yulvSensor"].Count(), Is.EqualTo("7.210"));
            // Only ph, zhuodu and yulv are accepted as quality indexes.
            Assert.That(Fault(Get("ShuiZhiMonitorProduct?waterQualityIndex=xyz")), Is.EqualTo("水质指标应为 ph、zhuodu 或 yulv"));
            Assert.That(Get("CompressorStationMonitor").Any(s => (string)s["stationID"] == booster), Is.True);
            Assert.That((string)Get("ShuiYaMonitorProduct").First(s => (string)s["stationID"] == booster)["sensors"][0]["lastValue"], Is.EqualTo("0.36"));

            // An empty vtime returns the pressure points the contours are built from, which must
            // include the latest 0.36 reading.
            JToken isoline = Get("sample/GetIsolinePressure?vtime=");
            Assert.That(isoline["points"].Any(p => (string)p["sensorID"] == no + "_p" && (double)p["value"] == 0.36), Is.True);
            // A time five minutes ahead still yields contours. There is one color per isovalue,
            // and the lowest isovalue does not exceed 0.36.
            JToken contour = Get("sample/GetContourInfo?vtime=" + Q(DateTime.Now.AddMinutes(5).ToString("yyyy-MM-dd HH:mm:ss")));
            Assert.That(contour["colors"].Count(), Is.EqualTo(contour["isovalues"].Count()));
            Assert.That((double)contour["isovalues"].First(), Is.LessThanOrEqualTo(0.36));
            // The first path segment names the data service; an unknown one is refused with its
            // name.
            Assert.That(Fault(Get("nosuch/GetIsolinePressure?vtime=")), Is.EqualTo("数据服务不存在：nosuch"));

            // An alarm record on 2026-04-01 for the booster's sensor, with Flag 2 and value 0.62.
            Execute("insert into SensorAlertHistory(SensorID, StartTime, EndTime, Value, FirstValue, Flag) values(@p0, '2026-04-01 10:00:00', '2026-04-01 11:00:00', 0.62, 0.4, 2)", no + "_p");
            JToken alarm = Get("GetAlarmList?stationTypeName=" + Q("二次加压泵站") + "&startTime=2026-04-01&endTime=2026-04-02&sensorID=" + no + "_p")["getMe"].Single();
            // Station name, alarm and value are concatenated: the expected text is the station
            // name followed by 2 and 0.62.
            Assert.That((string)alarm["stationName"] + alarm["alarm"] + alarm["value"], Is.EqualTo("加压站" + no + "20.62"));
            // An unparseable start time is refused under say.errMsg.
            Assert.That((string)Get("GetAlarmList?startTime=x")["say"]["errMsg"], Is.EqualTo("时间不正确"));
        }
    }
}
