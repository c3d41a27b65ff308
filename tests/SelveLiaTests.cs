/*
 * Drives the selvelia service end to end: each test writes rows straight into the database through
 * WorkflowData, calls a route through Site, parses the JSON reply and checks its getMe payload,
 * its status code or the rows the route wrote. The hotline, supply, dictionary, project, invoice
 * and patrol tests only read back what they seeded. The two meter tests run a meter service from
 * SmsGateway inside a using block, then check the stations, sensors, real-time values, history
 * table and cache tables that the sync routes fill. Most tests leave their rows behind, so several
 * either key them with a per-run GUID or delete them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 032's service (rest/services/selvelia.svc): the hotline reports on the hotline system's calls
    /// (SG_VW_HOTLINEINFO), the plants' water supply, the stations of the business dictionary, the pipeline
    /// projects and house connection statistics, the patrol events and repair feedback counts.
    /// </summary>
    [TestFixture]
    public class SelveLiaTests
    {
        /// <summary>
        /// Relative route prefix; every call below appends a route and its query string to it.
        /// </summary>
        private const string Service = "/rest/services/selvelia.svc/";

        /// <summary>
        /// Fetches a route under Service and parses the whole body as one JSON object, so a reply
        /// that is not an object fails the test here.
        /// </summary>
        private static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Service + path));
        }

        /// <summary>
        /// Escapes one query value, so the Chinese names and the commas inside list parameters
        /// reach the service as a single parameter.
        /// </summary>
        private static string Q(string s)
        {
            return Uri.EscapeDataString(s);
        }

        [Test]
        public void HotlineCallsAreListedCountedByMonthGroupedAndMeasured()
        {
            // One insert text serves all three calls; the trailing values are given for @p0 to
            // @p10 in order, and a null leaves that column empty.
            string sql = "INSERT INTO SG_VW_HOTLINEINFO (serial_no, task_no, fy_leibie, dl_station, jiebao_time, pq_dc_limittime, dc_time, pq_cl_limittime2, cl_time, hf_state, hf_satisfied_level) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)";
            // A complete call: it has a task, arrived two hours before its arrival limit, was
            // handled three hours before its handling limit and was visited back as satisfied, so
            // it feeds every KPI checked below.
            WorkflowData.Execute(sql, "S0321", "T0321", "水质问题", "城北分中心", "2041-03-05 08:00", "2041-03-05 12:00", "2041-03-05 10:00", "2041-03-06 12:00", "2041-03-06 09:00", "已回访", "满意");
            // A bare consulting call in another centre, with only its receive time; of the KPIs it
            // adds to 登录数 alone.
            WorkflowData.Execute(sql, "S0322", null, "咨询", "城东分中心", "2041-07-01 09:00", null, null, null, null, null, null);
            string range = "&startTime=2041-01-01&endTime=2042-01-01";

            // Both categories are asked for but only 城北分中心, so S0321 alone is listed; the assert
            // joins serial_no and totalRcdNum, which gives S0321 followed by 1.
            JObject list = Get("HotLine/GetBussinessInfo?reactType=" + Q("水质问题,咨询") + "&bussinessArea=" + Q("城北分中心") + range + "&pageSize=10&pageIndex=1");
            Assert.That((string)list["getMe"].Single()["serial_no"] + list["totalRcdNum"], Is.EqualTo("S03211"));

            // Counting 报修 still finds the 水质问题 call, so the test expects that category to be
            // folded into 报修; the reply has twelve month entries, and only month 3 is non-zero.
            JArray months = (JArray)Get("HotLine/GetBrokenlineInfo?fieldName=fy_leibie&fieldValue=" + Q("报修") + range)["getMe"];
            Assert.That(months.Count, Is.EqualTo(12));
            Assert.That(string.Join(",", months.Where(m => (int)m["count"] > 0).Select(m => (string)m["month"])), Is.EqualTo("3"));

            // An empty groupValues groups every call by FY_LEIBIE; the expected 1|1 puts the 水质问题
            // call under 报修 and the consulting call under 咨询.
            JToken groups = Get("HotLine/GetCylindricalGraphInfo?groupName=FY_LEIBIE&groupValues=" + range)["getMe"];
            Assert.That((int)groups.First(g => (string)g["typeName"] == "报修")["count"] + "|" + groups.First(g => (string)g["typeName"] == "咨询")["count"], Is.EqualTo("1|1"));

            // Substring(1) drops the range's leading ampersand so it can open the query string.
            // Both calls give 登录数=2, and the complete call alone gives 1 for each of the other
            // seven counts.
            JToken kpis = Get("HotLine/GetStatisticsInfo?" + range.Substring(1))["getMe"];
            Assert.That(string.Join(",", kpis.Select(k => k["typeName"] + "=" + k["count"])),
                Is.EqualTo("登录数=2,任务数=1,到场数=1,到场及时数=1,处理完成数=1,处理及时数=1,回访信息数=1,回访满意数=1"));

            // A column name the route does not accept is refused inside a reply that still parses
            // as JSON, with -0000 under say.statusCode.
            JObject refused = Get("HotLine/GetBrokenlineInfo?fieldName=nosuchcolumn&fieldValue=x" + range);
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("-0000"));

            // A range over two years counts a month's calls of both.
            WorkflowData.Execute(sql, "S0323", null, "水质问题", "城北分中心", "2042-03-09 08:00", null, null, null, null, null, null);
            // S0323 falls in month 3 of the second year; entries index from zero, so months[2]
            // holds month 3 and counts S0321 and S0323 together, 2.
            months = (JArray)Get("HotLine/GetBrokenlineInfo?fieldName=fy_leibie&fieldValue=" + Q("报修") + "&startTime=2041-01-01&endTime=2043-01-01")["getMe"];
            Assert.That((int)months[2]["count"], Is.EqualTo(2));
        }

        [Test]
        public void PlantsSupplyIsSummedWithEachPlantsShare()
        {
            // The four plant columns sum to 30 + 0 + 60 + 30 = 120, so a plant that supplied 30
            // has a share of 30 / 120 = 0.25.
            WorkflowData.Execute("INSERT INTO SG_PRODUCE_QSGS (dTIME, CB_GS, DZ_GS, DJ_GS, WY_GS) VALUES ('2043-02-03 10:00', 30, 0, 60, 30)");
            // The reading lies within the end day and is still summed, so the range reaches into
            // its end day.
            JToken plants = Get("GetFactoryWaterSupplyData?startTime=2043-02-02&endTime=2043-02-03")["getMe"];
            // The expected 30|0.25 is this plant's supply and its share of the 120 total.
            JToken north = plants.First(p => (string)p["stationName"] == "城北水厂");
            Assert.That((double)north["supplyWater"] + "|" + (double)north["rate"], Is.EqualTo("30|0.25"));

            JToken years = Get("GetYearSupplyWater?startYear=2043&endYear=2043")["getMe"];
            // A single-year range gives one entry, with the year as time and the year's total,
            // 120, as value.
            Assert.That((string)years.Single()["time"] + "|" + (double)years.Single()["value"], Is.EqualTo("2043|120"));

            // Send returns the response itself, so an unparseable start and an empty end can be
            // checked for a non-OK HTTP status.
            Assert.That(Site.Send("GET", Service + "GetFactoryWaterSupplyData?startTime=x&endTime=").StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void MarketStationsComeFromTheBusinessDictionaryAndItsStatisticsAreNotWritten()
        {
            // Field is the lookup key, SubType becomes the station and Type its alias, as the next
            // assert checks.
            WorkflowData.Execute("INSERT INTO SG_BUSINESS_DICT (Field, Type, SubType) VALUES (N'区域032', N'城北', N'城北分中心032')");
            JToken station = Get("Market/GetMarketStation?field=" + Q("区域032"))["getMe"].Single();
            Assert.That((string)station["station"] + "|" + station["aliasName"], Is.EqualTo("城北分中心032|城北"));
            // An unknown field gives an empty getMe array, not an error.
            Assert.That(Get("Market/GetMarketStation?field=" + Q("无此032"))["getMe"], Is.Empty);

            // The charge route is expected to answer 501 NotImplemented.
            Assert.That(Site.Send("GET", Service + "Market/GetChargeData?startTime=&endTime=").StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented));
        }

        [Test]
        public void PipelineProjectsAreListedWithTheirFlowsStateAndCountedByState()
        {
            // Clears what an earlier run left under the fixed flow ID and case number, because the
            // inserts below would otherwise add duplicates.
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = 32032; DELETE FROM FLOW_CASEINFO WHERE 案件编号 = 'GD0321'");
            // Flow 32032 is the parent that the case row below points to.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (32032, N'桂林管道内审工程', 1)");
            try
            {
                WorkflowData.Execute("INSERT INTO FLOW_CASEINFO (案件编号, 流程ID, 案件名称, 历史标志) VALUES ('GD0321', 32032, N'管道案件032', 0)");
                WorkflowData.Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_MAIN (PROJECTNAME, PROJECTNO, PROJECTTYPE, APPROVALTIME, EXIST) VALUES (N'管道工程032', 'P032', N'新建', '2042-05-01', 1)");
                // PROJECTID is not given in the insert, so it is read back for the case-flow row
                // that links project and case.
                object id = WorkflowData.Scalar("SELECT PROJECTID FROM CIV_GLGD_PIPELINEPRO_MAIN WHERE PROJECTNO = 'P032'");
                // With FinishFlag 1 on this link, the test expects the project's case status to
                // read 已完成 in both routes below.
                WorkflowData.Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_CASEFLOW (ProjectID, CaseNO, FinishFlag, CreateTime) VALUES (@p0, 'GD0321', 1, '2042-05-02')", id);

                // projectAbstract=P032 narrows the list to this project; all other filters are
                // sent empty.
                JObject list = Get("Project/GetPipeLineCaseInfo?projectAbstract=P032&projectStatus=&projectType=&pageSize=10&pageIndex=1&sortFields=PROJECTID&direction=desc&activeName=&startTime=&endTime=");
                JToken project = list["getMe"].Single();
                Assert.That((string)project["projectName"] + "|" + project["caseNO"] + "|" + project["caseName"] + "|" + project["caseStatus"], Is.EqualTo("管道工程032|GD0321|管道案件032|已完成"));

                // The project's approval time lies inside this range, so its one case is counted
                // under 已完成.
                JToken states = Get("Project/GetProjectStatusStatistics?startTime=2042-01-01&endTime=2042-12-31")["getMe"];
                Assert.That((string)states.Single()["type"] + states.Single()["count"], Is.EqualTo("已完成1"));
            }
            finally
            {
                // Runs even when an assert fails, so the next run's inserts of the same flow and
                // case do not collide.
                WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = 32032; DELETE FROM FLOW_CASEINFO WHERE 案件编号 = 'GD0321'");
            }
        }

        [Test]
        public void InvoicesAreSummedByPaymentState()
        {
            // One unpaid invoice of 100 and two paid ones of 40 + 10, so the sums per state are
            // 100 and 50.
            WorkflowData.Execute("INSERT INTO 户表_工程发票记录表 (发票金额, 状态) VALUES (100, N'未付款'), (40, N'已付款'), (10, N'已付款')");
            // Empty dates leave the range open, so every invoice row counts.
            JToken sums = Get("ProjectMange/GetInvoice?startDate=&endDate=")["getMe"];
            Assert.That(string.Join(",", sums.Select(s => s["name"] + "=" + s["value"])), Is.EqualTo("未付款=100,已付款=50"));
        }

        [Test]
        public void HouseConnectionFlowsAreCountedPerCentreWithTheirOverdueAndTimelyOrders()
        {
            // A centre name unique to this run, so its counts cannot include orders from earlier
            // runs.
            string centre = "分中心" + Guid.NewGuid().ToString("N").Substring(0, 6);
            WorkflowData.Execute("INSERT INTO 工单时限规则配置表 (流程名称, 规则名称) VALUES (N'户表报装', @p0)", centre);
            // The rule's ID ties the three deadline records below to the 户表报装 rule of this centre.
            object rule = WorkflowData.Scalar("SELECT ID FROM 工单时限规则配置表 WHERE 规则名称 = @p0", centre);
            // All three orders share one due day; one finishes two days late and two finish early,
            // giving 3 flows, 1 overdue and 2 timely.
            foreach (var order in new[] { new { No = centre + "-1", Done = "2041-01-12" }, new { No = centre + "-2", Done = "2041-01-05" }, new { No = centre + "-3", Done = "2041-01-08" } })
            {
                // The order number doubles as the event number, so the event, order, flow state
                // and deadline rows all join on one key.
                WorkflowData.Execute("INSERT INTO 户表报装事件表 (事件编号, 工单编号) VALUES (@p0, @p0)", order.No);
                WorkflowData.Execute("INSERT INTO 户表报装工单表 (工单编号, 分中心) VALUES (@p0, @p1)", order.No, centre);
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称) VALUES (@p0, @p0, N'户表报装')", order.No);
                WorkflowData.Execute("INSERT INTO 工单时限记录表 (工单编号, 规则ID, 预计完成时间, 实际完成时间) VALUES (@p0, @p1, '2041-01-10', @p2)", order.No, rule, order.Done);
            }
            JToken counts = Get("ProjectMange/GetOverdueInfo?startDate=&endDate=")["getMe"].Single(c => (string)c["areaName"] == centre);
            Assert.That(counts["flowCount"] + "|" + counts["overdueCount"] + "|" + counts["timelyCount"], Is.EqualTo("3|1|2"));
        }

        [Test]
        public void PatrolEventsAndRepairFeedbackAreCounted()
        {
            // Three events of one type: the second has a zero position and the third has EXIST 0.
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTTYPE, REPORTTIME, POSITION, EXIST) VALUES (N'漏水032', '2044-04-01', '10,20', 1), (N'漏水032', '2044-04-02', '0.0,0.0', 1), (N'漏水032', '2044-04-03', '30,40', 0)");
            string range = "&startTime=2044-01-01&endTime=2044-12-31";
            // The list also names a type with no events, and Single shows it gets no entry; the
            // count 2 is the first two events, since the third has EXIST 0.
            JToken report = Get("Manage/GetEventReportStatistic?eventTypes=" + Q("漏水032,无此032") + range)["getMe"].Single();
            Assert.That((string)report["statName"] + report["count"], Is.EqualTo("漏水0322"));
            JToken points = Get("Manage/GetEventPoints?eventTypes=" + Q("漏水032") + range)["getMe"];
            // Only the first event yields a point, as the zero position and the EXIST 0 event are
            // dropped; each point is a string whose second '|' field is the position.
            Assert.That(((string)points.Single()).Split('|')[1], Is.EqualTo("10,20"));

            WorkflowData.Execute("INSERT INTO CIV_GD_WX_FEEDBACK (维修部门, 分派时间) VALUES (N'维修032', '2044-05-01')");
            // The one feedback row, dispatched inside the range, gives 维修032 a count of 1.
            JToken cases = Get("Manage/GetCaseStatistic?stations=" + Q("维修032") + range)["getMe"].Single();
            Assert.That((string)cases["statName"] + cases["count"], Is.EqualTo("维修0321"));
        }

        [Test]
        public void LargeUsersOfTheMeterWebServiceBecomeScadaStationsWithTheirSensorsReadingsAndHistory()
        {
            // The address node of the meter service is added only when the dictionary lacks it,
            // because both meter tests need it and its node IDs are fixed.
            if (Convert.ToInt32(WorkflowData.Scalar("select count(*) from SYSDATADICTIONARY where NODENAME = '汇中Webservice接口配置'")) == 0)
            {
                string node = "insert into SYSDATADICTIONARY(NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) values(@p0, @p1, @p2, @p3, 1)";
                WorkflowData.Execute(node, 8600, "汇中Webservice接口配置", "", -1);
                WorkflowData.Execute(node, 8601, "地址", "http://127.0.0.1:8120/hzmeter/InterfaceMethods", 8600);
            }
            // A per-run meter code keeps this run's station and sensors apart; the station's
            // ExternalID and the sensor IDs carry it after hz_.
            string code = "HZ" + Guid.NewGuid().ToString("N").Substring(0, 8), hz = "hz_" + code;
            var large = new SmsGateway.WaterMeter { MeterCode = code, UserName = "大户" + code, UserAddress = "东路1号", UserType = "13000002" };
            // The resident meter, whose code adds R, is expected to create no station; only the
            // large user's meter becomes one.
            var home = new SmsGateway.WaterMeter { MeterCode = code + "R", UserName = "居民", UserAddress = "西路2号", UserType = "11000001" };
            // Each reading is given twice: Readings holds Z - 1 and Values the detail with
            // zCumFlow Z, so the one-unit gap shows which source a sensor takes.
            foreach (var r in new[] { new { At = new DateTime(2031, 7, 4, 8, 30, 0), Z = 101, Flow = "2.5" }, new { At = new DateTime(2031, 7, 4, 8, 45, 0), Z = 105, Flow = "3" } })
            {
                large.Readings.Add(new KeyValuePair<DateTime, double>(r.At, r.Z - 1));
                large.Values[r.At] = new JObject { ["timeFlow"] = r.Flow, ["zCumFlow"] = r.Z.ToString(), ["fCumFlow"] = "1", ["press"] = "0.3" };
            }
            home.Readings.Add(new KeyValuePair<DateTime, double>(new DateTime(2031, 7, 4, 8, 30, 0), 7));
            // The history table for the readings' day is rebuilt empty, so its row count reflects
            // this sync alone.
            WorkflowData.Execute("DROP TABLE IF EXISTS HIS20310704; CREATE TABLE HIS20310704 (ID int, SensorID nvarchar(50), PV float, PT datetime)");
            string real = "select LastValue from SensorRealTime where SensorID = @p0";
            // Inside this block the meter service offers both meters; readings added to the list
            // later in the block are seen by the next sync, as the second half shows.
            using (new SmsGateway("http://127.0.0.1:8120/").WaterMeterService("2", new[] { large, home }, true))
            {
                JObject synced = Get("SynHZFlowData2?days=&from=" + Q("2031-07-04 00:00:00") + "&to=" + Q("2031-07-05 00:00:00"));
                Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), synced.ToString());
                object station = WorkflowData.Scalar("select ID from station where ExternalID = @p0 and StationTypeID = 1", hz);
                Assert.That(WorkflowData.Scalar("select Name from station where ID = @p0", station), Is.EqualTo("大户" + code));
                Assert.That(WorkflowData.Scalar("select count(*) from station where ExternalID = @p0", hz + "R"), Is.EqualTo(0));
                // Each synced station gets five sensors.
                Assert.That(WorkflowData.Scalar("select count(*) from sensor where StationID = @p0", station), Is.EqualTo(5));
                // 累计流量 takes the later reading's Readings value, 105 - 1 = 104, not its zCumFlow
                // of 105; 瞬时流量 is that reading's timeFlow, 3.
                Assert.That(Convert.ToDouble(WorkflowData.Scalar(real, hz + "_累计流量")) + "|" + WorkflowData.Scalar(real, hz + "_瞬时流量"), Is.EqualTo("104|3"));
                // Two readings times five sensors give ten history rows.
                Assert.That(WorkflowData.Scalar("select count(*) from HIS20310704 where SensorID like @p0", hz + "%"), Is.EqualTo(10));

                DateTime now = new DateTime(2031, 7, 4, 9, 10, 0);
                large.Readings.Add(new KeyValuePair<DateTime, double>(now, 110));
                large.Values[now] = new JObject { ["timeFlow"] = "4", ["zCumFlow"] = "111", ["fCumFlow"] = "1", ["press"] = "0.35" };
                // The parameterless route also picks up the reading just added, without a range.
                Assert.That((string)Get("SynHZFlowData")["statusCode"], Is.EqualTo("0000"));
                // Again the Readings value, 110 rather than zCumFlow 111, and the new press 0.35.
                Assert.That(Convert.ToDouble(WorkflowData.Scalar(real, hz + "_累计流量")) + "|" + WorkflowData.Scalar(real, hz + "_压力"), Is.EqualTo("110|0.35"));
            }
            using (new SmsGateway("http://127.0.0.1:8120/").WaterMeterService("2", new[] { home }, true))
                Assert.That((string)Get("SynHZFlowData2?days=1&from=&to=")["statusCode"], Is.EqualTo("-1010"));
        }
    

        /// <summary>SynHZFlowData2: readings exactly on the hour go to the hourly cache too, and at midnight to the daily cache
        /// (the copy's (ID, SensorID, PV, PT)); a meter service with no users refused (-1012).</summary>
        [Test]
        public void LargeUsersReadingsOnTheHourGoToTheHourlyAndDailyCaches()
        {
            // Same guard as the previous test, so whichever test runs first adds the node.
            if (Convert.ToInt32(WorkflowData.Scalar("select count(*) from SYSDATADICTIONARY where NODENAME = '汇中Webservice接口配置'")) == 0)
            {
                string node = "insert into SYSDATADICTIONARY(NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) values(@p0, @p1, @p2, @p3, 1)";
                WorkflowData.Execute(node, 8600, "汇中Webservice接口配置", "", -1);
                WorkflowData.Execute(node, 8601, "地址", "http://127.0.0.1:8120/hzmeter/InterfaceMethods", 8600);
            }
            string code = "HZ" + Guid.NewGuid().ToString("N").Substring(0, 8), hz = "hz_" + code;
            var large = new SmsGateway.WaterMeter { MeterCode = code, UserName = "大户" + code, UserAddress = "东路1号", UserType = "14000002" };
            // Readings at midnight, on the hour and at half past: all three go to history, the
            // first two to the hourly cache and only the midnight one to the daily cache.
            foreach (var r in new[] { new { At = new DateTime(2031, 7, 6, 0, 0, 0), Z = 201 }, new { At = new DateTime(2031, 7, 6, 1, 0, 0), Z = 205 }, new { At = new DateTime(2031, 7, 6, 1, 30, 0), Z = 207 } })
            {
                large.Readings.Add(new KeyValuePair<DateTime, double>(r.At, r.Z - 1));
                large.Values[r.At] = new JObject { ["timeFlow"] = "2", ["zCumFlow"] = r.Z.ToString(), ["fCumFlow"] = "1", ["press"] = "0.3" };
            }
            WorkflowData.Execute("DROP TABLE IF EXISTS HIS20310706; CREATE TABLE HIS20310706 (ID int, SensorID nvarchar(50), PV float, PT datetime)");
            using (new SmsGateway("http://127.0.0.1:8120/").WaterMeterService("2", new[] { large }, true))
            {
                JObject synced = Get("SynHZFlowData2?days=&from=" + Q("2031-07-06 00:00:00") + "&to=" + Q("2031-07-07 00:00:00"));
                Assert.That((string)synced["statusCode"], Is.EqualTo("0000"), synced.ToString());
            }
            string cached = "select count(*) from {0} where SensorID like @p0";
            // Times five sensors, that is 15 history rows, 10 hourly rows and 5 daily rows.
            Assert.That(string.Join("|", WorkflowData.Scalar(string.Format(cached, "HIS20310706"), hz + "%"), WorkflowData.Scalar(string.Format(cached, "HourCacheData"), hz + "%"),
                WorkflowData.Scalar(string.Format(cached, "DayCacheData"), hz + "%")), Is.EqualTo("15|10|5"));
            // The hourly cache's highest 累计流量 is the 01:00 reading's Readings value, 205 - 1 =
            // 204; the 01:30 reading never enters it.
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("select max(PV) from HourCacheData where SensorID = @p0", hz + "_累计流量")), Is.EqualTo(204));
            using (new SmsGateway("http://127.0.0.1:8120/").WaterMeterService("2", new SmsGateway.WaterMeter[0], true))
                Assert.That((string)Get("SynHZFlowData2?days=1&from=&to=")["statusCode"], Is.EqualTo("-1012"));

            // A reading without its negative cumulative flow is synced all the same, without the cumulative flow.
            DateTime late = new DateTime(2031, 7, 6, 2, 30, 0);
            large.Readings.Add(new KeyValuePair<DateTime, double>(late, 208));
            large.Values[late] = new JObject { ["timeFlow"] = "2", ["zCumFlow"] = "209", ["fCumFlow"] = "", ["press"] = "0.3" };
            using (new SmsGateway("http://127.0.0.1:8120/").WaterMeterService("2", new[] { large }, true))
                Assert.That((string)Get("SynHZFlowData2?days=&from=" + Q("2031-07-06 02:00:00") + "&to=" + Q("2031-07-07 00:00:00"))["statusCode"], Is.EqualTo("0000"));
            // 正累计流量 takes zCumFlow, 209, while the reading's empty fCumFlow does not stop the
            // sync.
            Assert.That(Convert.ToDouble(WorkflowData.Scalar("select LastValue from SensorRealTime where SensorID = @p0", hz + "_正累计流量")), Is.EqualTo(209));
        }
}
}
