/*
 * Runs the common service's sync operations against fake sources served by SmsGateway, then checks
 * each status answer and the rows the operation writes. Every scenario builds the source data and
 * keeps a gateway up for a using block. It calls operations through Get or Post, then reads
 * SensorRealTime, Station and other tables to see what landed. A sync reports its result in info,
 * often as a count or as synced/total, and a rejected call gives statusCode 0001 with a message.
 * Each source is also run with wrong credentials to check the token or login error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CityInterface.Stubs;
using CityServer.CommonDbMethods;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.CommonTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 012_CityServerCommon's sync jobs from the other kinds of source (the stand-in's routes on
    /// 127.0.0.1:8120): monitoring-object and partition platforms, device platforms, water quality
    /// and the flow meter interface, user and water use platforms, the document service.
    /// </summary>
    [TestFixture]
    public class CommonPlatformTests
    {
        /// <summary>
        /// Base URL handed to every SmsGateway built below.
        /// </summary>
        private const string Gateway = "http://127.0.0.1:8120/";

        /// <summary>
        /// Shared across tests, and every use is under lock because Random is not safe for
        /// concurrent calls.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// Sensor ids take the form station number, underscore, then a field key or name, for
        /// example seq + "_PRESS".
        /// </summary>
        private static double Value(string sensorID)
        {
            return Convert.ToDouble(Scalar("select LastValue from SensorRealTime where SensorID = @p0", sensorID));
        }

        /// <summary>
        /// Asserts success code 0000, puts the service's errMsg into the failure text and returns
        /// info, which holds the sync's count.
        /// </summary>
        private static string Info(string operation)
        {
            JToken status = Get(operation);
            Assert.That((string)status["statusCode"], Is.EqualTo("0000"), operation + "：" + status["errMsg"]);
            return (string)status["info"];
        }

        /// <summary>
        /// Asserts rejection code 0001 and returns errMsg so the caller can compare it.
        /// </summary>
        private static string Refused(string operation)
        {
            JToken status = Get(operation);
            Assert.That((string)status["statusCode"], Is.EqualTo("0001"), operation);
            return (string)status["errMsg"];
        }

        [Test]
        public void MonitoringObjectAndPartitionPlatformsAreSynced()
        {
            int seq;
            // A random six-digit station number keeps reruns from colliding with stations already
            // stored.
            lock (random) seq = random.Next(100000, 999999);
            var station = new SmsGateway.MonStation { Seq = seq, TypeSeq = 7, Name = "测点" + seq, Location = "东湖", X = 1.5, Y = 2.5 };
            station.Fields["PRESS"] = new SmsGateway.MonField { Name = "压力", Unit = "MPa" };
            station.Fields["PRESS"].Values.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 6, 1, 8, 0, 0), 0.3));
            station.Fields["PRESS"].Values.Add(new KeyValuePair<DateTime, double>(new DateTime(2026, 6, 1, 9, 0, 0), 0.31));
            // Type 7 is the one synced. Type 8 exists only so that the platform lists more than
            // one type.
            using (new SmsGateway(Gateway).MonPlatform("city", "city", new Dictionary<int, string> { { 7, "管网监测" }, { 8, "水厂" } }, new[] { station }))
            {
                // "1/1" means one of one station synced, and the next line finds its X coordinate
                // stored.
                Assert.That(Info("galnebex/SyncStationData?monTypeSeq=7"), Is.EqualTo("1/1"));
                Assert.That(Convert.ToDouble(Scalar("select X from Station where StationNo = @p0", seq.ToString())), Is.EqualTo(1.5));
                Assert.That(Info("galnebex/SyncSensorRealTimeData?monTypeSeq=7"), Is.EqualTo("1/1"));
                // PRESS has two readings, and the later one, 0.31, becomes the real-time value.
                Assert.That(Value(seq + "_PRESS"), Is.EqualTo(0.31));
                // An unknown type number is rejected, with the number in the message.
                Assert.That(Refused("galnebex/SyncStationData?monTypeSeq=99"), Is.EqualTo("站点类型不存在：99"));
                // Both readings fall inside the requested range, giving "2/2". The next line finds
                // both in the history table named after that day.
                Assert.That(Info("jingzhou/SyncHistoryData?startTime=2026-06-01&endTime=" + Q("2026-06-01 23:00:00")), Is.EqualTo("2/2"));
                Assert.That(Convert.ToInt32(Scalar("select count(*) from HIS20260601 where SensorID = @p0", seq + "_PRESS")), Is.EqualTo(2));
            }
            // The same user with a wrong password makes the token request fail, so the sync stops
            // there.
            using (new SmsGateway(Gateway).MonPlatform("city", "other", new Dictionary<int, string>(), new SmsGateway.MonStation[0]))
                Assert.That(Refused("jingzhou/SyncStationData"), Is.EqualTo("取令牌失败：用户名或密码错误"));

            string point = Unique("PT");
            int partition;
            lock (random) partition = random.Next(100000, 999999);
            var data = new SmsGateway.PartitionData { UserName = "city", Password = "city" };
            data.Points.Add(new JObject { ["pointId"] = point, ["pointtype"] = "流量计", ["pointName"] = "1#", ["latitude"] = "30.5", ["longitude"] = "114.3" });
            data.Readings[point] = new List<JObject> { new JObject { ["collectedTime"] = "2026-06-02 10:00:00", ["instantFlow"] = "12.5", ["cumulativeFlow"] = "1000", ["pressure"] = "0.28" } };
            data.Partitions.Add(new JObject { ["id"] = partition, ["geom"] = "{\"rings\":[]}", ["name"] = "一区" + partition, ["flagid"] = 0, ["colour"] = 255, ["dasharray"] = 2 });
            data.PartitionInfos.Add(new JObject { ["piId"] = partition, ["entityId"] = 3, ["tenantId"] = 1, ["piValue"] = 9, ["priReviseTime"] = "2026-06-01", ["staticList"] = new JArray(new JObject { ["esaName"] = "面积", ["infoValue"] = "12" }) });
            data.MonthSums["2026-06"] = new List<JObject> { new JObject { ["meterCode"] = point, ["cumulativeFlow"] = "1000", ["positiveCumulativeFlow"] = "1000", ["negativeCumulativeFlow"] = "0" } };
            using (new SmsGateway(Gateway).PartitionPlatform(data))
            {
                Assert.That(Info("zalnovio/SyncStationData"), Is.EqualTo("1"));
                // The one reading carries instant flow, cumulative flow and pressure, so three
                // sensors are written. The pressure sensor is checked next.
                Assert.That(Info("zalnovio/SyncSensorRealTimeData"), Is.EqualTo("3"));
                Assert.That(Value(point + "_压力"), Is.EqualTo(0.28));
                Assert.That(Info("zalnovio/SyncSensorRealData"), Is.EqualTo("3"));
                // The two infos are concatenated: "13" means 1 from the point info and 3 from the
                // readings.
                Assert.That(Info("GetGisMapPointInfo") + Info("GetGisMapRealDate"), Is.EqualTo("13"));
                Assert.That(Info("zalnovio/SyncPartitionTree"), Is.EqualTo("1"));
                Assert.That(Convert.ToInt32(Scalar("select DASHARRAY from StationDivision where ID = @p0", partition)), Is.EqualTo(2));
                // The month must be in yyyy-MM form, so the single-digit month on the next line is
                // refused.
                Assert.That(Info("zalnovio/SyncPmusum?searchMonth=2026-06"), Is.EqualTo("1"));
                Assert.That(Refused("zalnovio/SyncPmusum?searchMonth=2026-6"), Is.EqualTo("月份应为 yyyy-MM"));
                Assert.That(Info("melvevel/SyncBaseData_melvevel"), Is.EqualTo("1"));
                // staticList entries are stored as a JSON object keyed by esaName, with infoValue
                // as the value.
                Assert.That(JObject.Parse((string)Scalar("select ATTRIBUTES from PARTITION_INFO where PIID = @p0", partition))["面积"].ToString(), Is.EqualTo("12"));
            }
            string stationID = Convert.ToString(Scalar("select ID from Station where StationNo = @p0", point));
            // Posted as a form body, with one area id paired to one station id, the request sets
            // the station's DivisionID to the partition.
            Assert.That((bool)Post("UpdateDivisionID", "areaTableName=StationDivision&areaIds=" + partition + "&stationIds=" + stationID)["success"], Is.True);
            Assert.That(Convert.ToInt32(Scalar("select DivisionID from Station where ID = @p0", int.Parse(stationID))), Is.EqualTo(partition));
            // Two area ids for one station are rejected. The ids must pair up one to one, or a
            // single area id must serve every station.
            Assert.That(Fault(Get("UpdateDivisionID?areaTableName=StationDivision&areaIds=" + partition + ",1&stationIds=" + stationID)), Is.EqualTo("分区ID与站点ID应一一对应，或只给一个分区ID"));
            // Area 1 is not in StationDivision, so the update is refused.
            Assert.That(Fault(Get("UpdateDivisionID?areaTableName=StationDivision&areaIds=1&stationIds=" + stationID)), Is.EqualTo("分区不存在：1"));
            // The same data object is reused with a new password, so only the token step differs.
            data.Password = "changed";
            using (new SmsGateway(Gateway).PartitionPlatform(data))
                Assert.That(Refused("zalnovio/SyncStationData"), Is.EqualTo("取令牌失败"));
        }

        [Test]
        public void DevicePlatformsDevicesAndReadingsAreSynced()
        {
            string device = Unique("NB"), hydrant = Unique("XF");
            var nb = new SmsGateway.OneNetDevice { Id = device, Title = "户表_" + device };
            // Stream key "105" becomes the sensor suffix, giving device + "_105".
            nb.Streams["105"] = new KeyValuePair<DateTime, string>(new DateTime(2026, 7, 1, 8, 0, 0), "4140.5");
            // Both sources are chained onto one gateway and served together inside the block.
            using (new SmsGateway(Gateway).OneNet("city", new[] { nb }).Hydrant("city", "city", new[] { new JObject { ["assetid"] = "栓1", ["deviceid"] = hydrant, ["uploadTime"] = "2026-07-01 09:00:00", ["flowValue"] = "1.2", ["waterPress"] = "0.35", ["voltage"] = "3.6", ["signal"] = "x" } }))
            {
                Assert.That(Info("normeno/GetSensorRealTimeData?stationIDs=" + device), Is.EqualTo("1"));
                Assert.That(Value(device + "_105"), Is.EqualTo(4140.5));
                // One unknown device rejects the whole call, naming the missing id, instead of
                // syncing only the known device.
                Assert.That(Refused("normeno/GetSensorRealTimeData?stationIDs=" + device + ",nosuch"), Is.EqualTo("设备nosuch：not found"));
                Assert.That(Refused("normeno/GetSensorRealTimeData?stationIDs="), Is.EqualTo("设备ID不能为空"));
                // One hydrant record yields three sensors, and its pressure sensor is checked
                // next. The later steps reuse this hydrant's 流量 and 电压 sensors.
                Assert.That(Info("renmevex/SyncHydrantData"), Is.EqualTo("3"));
                Assert.That(Value(hydrant + "_压力"), Is.EqualTo(0.35));
            }
            using (new SmsGateway(Gateway).Hydrant("city", "other", new JObject[0]))
                Assert.That(Refused("renmevex/SyncHydrantData"), Is.EqualTo("取令牌失败：invalid_grant"));

            string meter = Unique("FH"), user = Unique("孙");
            using (new SmsGateway(Gateway).PhonePlatform("13800000000", "city", new[] { new JObject { ["meterCode"] = meter, ["userName"] = user, ["userAddress"] = "北路" }, new JObject { ["meterCode"] = Unique("FH"), ["userName"] = "别人" } }, null))
            {
                // Two users are served, but the userNames filter selects one, so exactly one
                // station is written along with its address.
                Assert.That(Info("zalnorix/SyncSunCunData?userNames=" + Q(user)), Is.EqualTo("1"));
                Assert.That(Convert.ToString(Scalar("select Address from Station where StationNo = @p0", meter)), Is.EqualTo("北路"));
            }
            using (new SmsGateway(Gateway).PhonePlatform("13800000000", "city", null, new[] { new JObject { ["sensor_id"] = hydrant + "_流量", ["data"] = "1.8", ["time"] = "2026-07-01 10:00:00" }, new JObject { ["sensor_id"] = "nosuch", ["data"] = "1" } }))
            {
                // The result is "1/2" because the hydrant's 流量 sensor from above exists and is
                // updated, while the nosuch row matches no sensor.
                Assert.That(Info("peldavex/SyncSensorRealData"), Is.EqualTo("1/2"));
                Assert.That(Value(hydrant + "_流量"), Is.EqualTo(1.8));
            }
            using (new SmsGateway(Gateway).PhonePlatform("13800000000", "changed", null, new JObject[0]))
                Assert.That(Refused("peldavex/SyncSensorRealData"), Is.EqualTo("取令牌失败"));

            string division = Unique("区"), yyStation = Unique("Y");
            var yy = new[] { new JObject { ["DivisionId"] = "1", ["DivisionName"] = division, ["StationId"] = yyStation, ["StationName"] = "一站", ["SensorId"] = yyStation + "_f", ["SensorName"] = "流量", ["DataType"] = "流量", ["Time"] = "2026-07-02 08:00:00", ["Value"] = "8.8", ["State"] = "1" } };
            using (new SmsGateway(Gateway).DivisionScada("city", yy))
            {
                // The division's name becomes a StationType row, and its id drives the by-type
                // call below.
                Assert.That(Info("torrotia/SyncScada_ys"), Is.EqualTo("1"));
                string type = Convert.ToString(Scalar("select ID from StationType where Name = @p0", division));
                // The JObject is changed in place while the gateway is still up. The 9.9 read back
                // shows that the second call fetched the changed reading.
                yy[0]["Value"] = "9.9";
                yy[0]["Time"] = "2026-07-02 09:00:00";
                Assert.That(Info("torrotia/GetSensorRealTimeData?stationTypeID=" + type), Is.EqualTo("1"));
                Assert.That(Value(yyStation + "_f"), Is.EqualTo(9.9));
                Assert.That(Refused("torrotia/GetSensorRealTimeData?stationTypeID=999999"), Is.EqualTo("站点类型不存在：999999"));
            }
            // With a different first argument, the same data is refused with the token message.
            using (new SmsGateway(Gateway).DivisionScada("other", yy))
                Assert.That(Refused("torrotia/SyncScada_ys"), Is.EqualTo("token错误"));

            string site = Unique("DY");
            using (new SmsGateway(Gateway).LargeUsers(new[] { new JObject { ["ID"] = site, ["Name"] = "大用户" + site, ["address"] = "厂区" } },
                new[] { new JObject { ["ID"] = site, ["HDD_InstantFlux"] = "5", ["HDD_CumFlux"] = "500", ["time"] = "2026-07-03 08:00:00", ["errCode"] = "0" }, new JObject { ["ID"] = Unique("DY"), ["HDD_InstantFlux"] = "1", ["HDD_CumFlux"] = "1", ["time"] = "2026-07-03 08:00:00" } })
                .ThemeData(new[] { Tuple.Create(hydrant + "_电压", 3.7, new DateTime(2026, 7, 3, 9, 0, 0)), Tuple.Create("nosuch", 1.0, new DateTime(2026, 7, 3, 9, 0, 0)) }))
            {
                Assert.That(Info("LargeUserSite"), Is.EqualTo("1"));
                Assert.That(Info("SyncLargeUserData"), Is.EqualTo("2"));
                Assert.That(Value(site + "_累计流量"), Is.EqualTo(500));
                // Of the two theme tags, only the hydrant's 电压 sensor exists, giving "1/2".
                Assert.That(Info("GetXmlData"), Is.EqualTo("1/2"));
                Assert.That(Value(hydrant + "_电压"), Is.EqualTo(3.7));
            }

            // The JSON file goes into the DataSync folder, and the _zc operations below are given
            // only its file name.
            string folder = Path.Combine(CityTemp, "DataSync"), file = Unique("zc") + ".json", zc = Unique("ZC");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, file), new JObject
            {
                ["Code"] = 0,
                ["Response"] = new JObject { ["data"] = new JObject { ["rows"] = new JArray(new JObject { ["zdbh"] = zc, ["station"] = "转存站", ["type"] = "转存", ["position"] = "3,4", ["fq"] = "一区", ["pq"] = "A片", ["id"] = zc + "_p", ["name"] = "压力", ["sensor"] = "压力" }) } }
            }.ToString());
            // The station sync and the sensor sync each report 1 for the single row, concatenated
            // as "11".
            Assert.That(Info("SyncStation_zc?fileName=" + file) + Info("SyncSensor_zc?fileName=" + file), Is.EqualTo("11"));
            // The stored address is fq and pq joined by a space.
            Assert.That(Convert.ToString(Scalar("select Address from Station where StationNo = @p0", zc)), Is.EqualTo("一区 A片"));
            // A name that climbs out of the folder is answered as a missing file.
            Assert.That(Refused("SyncStation_zc?fileName=" + Q("../x.json")), Is.EqualTo("文件不存在：../x.json"));
            var forwarded = new Dictionary<string, List<KeyValuePair<DateTime, double>>> { { zc + "_p", new List<KeyValuePair<DateTime, double>> { new KeyValuePair<DateTime, double>(new DateTime(2026, 7, 4, 8, 0, 0), 0.29) } } };
            using (new SmsGateway(Gateway).Forwarder(forwarded))
            {
                // Only the synced count before the slash is checked. The total after it is left
                // open.
                Assert.That(Info("GetSensorRealTimeData_zc?ip=127.0.0.1&port=8120"), Does.StartWith("1/"));
                Assert.That(Value(zc + "_p"), Is.EqualTo(0.29));
                // An ip that is not an address is refused with the address-or-port message.
                Assert.That(Refused("GetSensorRealTimeData_zc?ip=abc&port=8120"), Is.EqualTo("转发服务的地址或端口不正确"));
            }
        }

        [Test]
        public void WaterQualityFlowMetersAndDeviceStatesAreSyncedAndAbnormalStatesPushedToWeChat()
        {
            string code = Unique("SZ"), point = Unique("采样");
            var online = new List<JObject> { new JObject { ["stationCode"] = code, ["stationName"] = "水质站" + code, ["itemCode"] = "PH", ["itemName"] = "pH", ["value"] = "7.1", ["unit"] = "", ["time"] = "2026-08-01 08:00:00" } };
            // Sample lists exist for three kinds, but only one row is served, carrying two items.
            var samples = new Dictionary<string, List<JObject>> { { "chuchangshui", new List<JObject> { new JObject { ["采样点"] = point, ["采样时间"] = "2026-08-01 08:00", ["浊度"] = "0.2", ["余氯"] = "0.5" } } }, { "guanwangshui", new List<JObject>() }, { "yuanshui", new List<JObject>() } };
            using (new SmsGateway(Gateway).WaterQuality(online, samples))
            {
                Assert.That(Info("SyncWaterQualitySensorData"), Is.EqualTo("1"));
                Assert.That(Value(code + "_PH"), Is.EqualTo(7.1));
                // ShuiZhiMonitorProduct returns a list, and the synced station's ph field holds
                // the value as text.
                Assert.That((string)Get("ShuiZhiMonitorProduct").First(s => (string)s["stationName"] == "水质站" + code)["ph"], Is.EqualTo("7.1"));
                Assert.That(Info("SyncWaterQualityOnlineData"), Is.EqualTo("1"));
                // Each sample item is stored as its own row, keyed by point and item.
                Assert.That(Convert.ToString(Scalar("select VALUE from WATERQUALITY_SAMPLE where POINT = @p0 and ITEM = '余氯'", point)), Is.EqualTo("0.5"));
                Assert.That(Info("zalnorix/SyncWaterQualityData"), Is.EqualTo("1"));
            }
            // With no online rows, the sync is refused instead of reporting zero.
            using (new SmsGateway(Gateway).WaterQuality(new JObject[0], samples))
                Assert.That(Refused("SyncWaterQualitySensorData"), Is.EqualTo("水质接口没有返回数据"));

            string meter = Unique("GPRS"), broken = Unique("tz"), openID = Unique("wx");
            var tz = new SmsGateway.TongZhouData();
            // This is the same PH sensor as above, now fed from this source, so its value moves to
            // 7.3.
            tz.Tags[code + "_PH"] = new List<KeyValuePair<DateTime, double>> { new KeyValuePair<DateTime, double>(new DateTime(2026, 8, 1, 9, 0, 0), 7.3) };
            tz.States.Add(new JObject { ["sensorID"] = broken, ["state"] = "9" });
            tz.States.Add(new JObject { ["sensorID"] = Unique("tz"), ["state"] = "1" });
            // Two rows for one meter produce three sensors: instant flow and the forward and
            // reverse totals. The later row's forward total, 103, is the real-time value.
            tz.FlowRows.Add(new JObject { ["StationName"] = "流量计1", ["GPRSNo"] = meter, ["DataTime"] = "2026-08-02 08:00:00", ["InstantFlow"] = "3", ["TotalFlowF"] = "100", ["TotalFlowR"] = "0" });
            tz.FlowRows.Add(new JObject { ["StationName"] = "流量计1", ["GPRSNo"] = meter, ["DataTime"] = "2026-08-02 09:00:00", ["InstantFlow"] = "4", ["TotalFlowF"] = "103", ["TotalFlowR"] = "0" });
            var revenue = new SmsGateway.RevenueData { UserName = "city", Password = "city" };
            revenue.OpenIDs["G0"] = openID;
            using (new SmsGateway(Gateway).TongZhouScada(tz).Revenue(revenue))
            {
                Assert.That(Info("zalnorix/SyncSensorRealTimeData"), Is.EqualTo("1/1"));
                Assert.That(Value(code + "_PH"), Is.EqualTo(7.3));
                Assert.That(Info("zalnorix/SyncFlowMeterData"), Is.EqualTo("3"));
                Assert.That(Value(meter + "_正向累计"), Is.EqualTo(103));
                // The call is limited by meter number and time window, and it still reports three
                // sensors written.
                Assert.That(Info("zalnorix/SyncNewFlowMeterData?stationNo=" + meter + "&startTime=2026-08-02&endTime=" + Q("2026-08-02 08:30:00")), Is.EqualTo("3"));
                Assert.That(Refused("zalnorix/SyncNewFlowMeterData?stationNo=&startTime=2026-08-02&endTime=2026-08-03"), Is.EqualTo("流量计编号或起止时间不正确"));

                // Of the two states, state 9 gives the one push sent to the single openID. Its
                // text names the broken sensor as 通讯中断.
                Assert.That(Info("zalnorix/SendMonitorData?openIDs=" + openID), Is.EqualTo("1/1"));
                Assert.That((string)revenue.WeChatSent.Single()["TuiSongMS"], Does.Contain(broken + "：通讯中断"));
                // An empty recipient list is refused.
                Assert.That(Refused("zalnorix/SendMonitorData?openIDs="), Is.EqualTo("接收人不能为空"));
            }
        }

        [Test]
        public void UsersAndWaterUseAreSyncedFromTheRevenueAndLoginPlatforms()
        {
            // The aux table is created only when sysobjects has no object of that name, so later
            // runs reuse it.
            if (Convert.ToInt32(Scalar("select count(*) from sysobjects where name = 'YH_AUX'")) == 0)
                Execute("CREATE TABLE YH_AUX(GS nvarchar(50), HM nvarchar(100), MP nvarchar(255))");
            string gs = Unique("G");
            var revenue = new SmsGateway.RevenueData { UserName = "city", Password = "city" };
            revenue.Meters.Add(new JObject { ["GS"] = gs, ["HM"] = "周", ["MP"] = "西路5号", ["KJ"] = 15, ["isDeleted"] = false });
            revenue.Readings.Add(new JObject { ["ChaoBiaoHM"] = gs, ["Zhidu"] = 100, ["ChaobiaoSJ"] = "2026-05-10 09:00:00" });
            revenue.Readings.Add(new JObject { ["ChaoBiaoHM"] = gs, ["Zhidu"] = 120, ["ChaobiaoSJ"] = "2026-06-10 09:00:00" });
            using (new SmsGateway(Gateway).Revenue(revenue))
            {
                Assert.That(Info("torrotia/GetUserInfo?auxTableName=YH_AUX"), Is.EqualTo("1"));
                Assert.That(Convert.ToString(Scalar("select MP from YH_AUX where GS = @p0", gs)), Is.EqualTo("西路5号"));
                // An aux table that is not in the database is refused, with its name in the
                // message.
                Assert.That(Refused("torrotia/GetUserInfo?auxTableName=NOSUCH"), Is.EqualTo("辅助表不存在：NOSUCH"));
                // Each date syncs one reading, concatenated as "11". The second reading's volume
                // is its end mark minus the earlier one: 120 - 100 = 20.
                Assert.That(Info("torrotia/GetWaterUseData?date=2026-05-10") + Info("torrotia/GetWaterUseData?date=2026-06-10"), Is.EqualTo("11"));
                Assert.That(Convert.ToDouble(Scalar("select WATERVOLUME from YS2026 where USERID = @p0 and ENDMARK = 120", gs)), Is.EqualTo(20));
                Assert.That(Refused("torrotia/GetWaterUseData?date=x"), Is.EqualTo("日期不正确"));
            }

            string number = Unique("N"), name = Unique("吴");
            var login = new SmsGateway.LoginData { UserName = "city", Password = "city" };
            login.Users.Add(new JObject { ["userNumber"] = number, ["userName"] = name, ["userAddress"] = "南路", ["meterCode"] = "M" + number });
            login.Uses.Add(new JObject { ["userNumber"] = number, ["userName"] = name, ["readDate"] = "2026-07-05 10:00:00", ["waterVolume"] = "8", ["reader"] = "r", ["startMark"] = "10", ["endMark"] = "18" });
            login.Pages["level1"] = new JObject { ["level"] = "2.35", ["time"] = "2026-07-06 08:00:00" };
            // The water-level station type id is looked up so that the level sync below targets
            // it.
            int levelType = int.Parse(new ScadaDbOper(ConnectionString).GetStationTypeID("水位站"));
            using (new SmsGateway(Gateway).LoginPlatform(login))
            {
                Assert.That(Info("normeno/GetWaterUserData?name=" + Q(name)), Is.EqualTo("1"));
                Assert.That(Convert.ToString(Scalar("select BM from YHXX where GS = @p0", number)), Is.EqualTo("M" + number));
                Assert.That(Info("normeno/GetWaterUseData?name=" + Q(name) + "&year=2026&month=7"), Is.EqualTo("1"));
                Assert.That(Convert.ToDouble(Scalar("select WATERVOLUME from YS2026 where USERID = @p0", number)), Is.EqualTo(8));
                // Month 13 is out of range and is refused.
                Assert.That(Refused("normeno/GetWaterUseData?name=x&year=2026&month=13"), Is.EqualTo("年份或月份不正确"));
                Assert.That(Info("dongxihu/SyncShuiWeiData?stationTypeID=" + levelType), Is.EqualTo("1"));
                // The level page's value lands in sensor SW001_level.
                Assert.That(Value("SW001_level"), Is.EqualTo(2.35));
            }
            // Changing only the password makes the login step fail.
            login.Password = "changed";
            using (new SmsGateway(Gateway).LoginPlatform(login))
                Assert.That(Refused("normeno/GetWaterUserData?name=x"), Is.EqualTo("登录失败：用户名或密码错误"));
        }

        [Test]
        public void CurveFilesAreListedFromTheDocumentService()
        {
            string number = Unique("QX");
            // Each entry is number, title and object id, and only the first carries this number.
            using (new SmsGateway(Gateway).Documents(new[] { new[] { number, "压力曲线", "0901" }, new[] { "other", "x", "0902" } }))
            {
                JToken files = Get("GetFileEntityList?number=" + number);
                // Title, object id and number are joined for each file, so one string checks all
                // three fields and that only the matching file is listed.
                Assert.That(files.Select(f => (string)f["c_title"] + f["r_object_id"] + f["c_doc_numbe"]), Is.EqualTo(new[] { "压力曲线0901" + number }));
            }
            // After the using block the gateway is down, so the same call faults with connection
            // refused, showing that the list is fetched live.
            Assert.That(Fault(Get("GetFileEntityList?number=" + number)), Does.Contain("Connection refused"));
        }
    }
}
