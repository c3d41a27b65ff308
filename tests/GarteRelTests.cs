/*
 * Exercises the garterel REST service over HTTP: each test seeds or clears its own rows through
 * WorkflowData.Execute, calls endpoints through Site, and checks the JSON, the Excel workbook or
 * the status code that comes back. All tests share one database, so each keeps to its own date
 * range, tag IDs or station IDs and deletes before it inserts, which keeps reruns deterministic.
 * Bad input, such as a month of 13, a day that is not a date or a tag list that is not numeric, is
 * checked only for a non-OK status and not for any error body. Some calls go to the
 * integratedserver service instead, to read realtime data or to compare the same table from both
 * services.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 040_TaldaLor at rest/services/integratedserver/garterel.svc: the plants' production costs by day, the SCADA
    /// platform's tags (their readings, history and growth by area; 039's same operations hand on to them) and the
    /// water works' report form, the stations' alarm bounds, the check forms, the sewage plant costs and the total supply, on rows
    /// the test puts in the database stand-in itself.
    /// </summary>
    [TestFixture]
    public class GarteRelTests
    {
        /// <summary>
        /// Every endpoint name is appended to this path, so it has to keep its trailing slash.
        /// </summary>
        private const string Service = "/rest/services/integratedserver/garterel.svc/";

        [Test]
        public void PlantCostsAreListedDayByDay()
        {
            // Clearing the whole month first means a rerun cannot find a second row for the same
            // day, which could change the per-day values asserted below.
            WorkflowData.Execute("DELETE FROM 制水成本信息表 WHERE 日期 >= '1999-02-01' AND 日期 < '1999-03-01'");
            // One row for the second plant on the third day; the power of 1200.5 and the last
            // chemical's 5 are the values read back as sc2ELEC and sc2PAFC.
            WorkflowData.Execute("INSERT INTO 制水成本信息表 (日期, 耗电量, 盐酸, 亚氯酸钠, 聚合氯化铝铁, 水厂名称) VALUES ('1999-02-03', 1200.5, 3, 4, 5, '第二水厂')");

            // The answer is a JSON array with one object per calendar day of the requested month,
            // whether or not that day has a row.
            using (var response = Site.Send("GET", Service + "FactoryCostResultSelect?year=1999&month=2&perT=0"))
            {
                string body = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), body);
                JArray days = JArray.Parse(body);
                // 28 objects, because the month has 28 days that year.
                Assert.That(days, Has.Count.EqualTo(28));
                // The array is zero-based, so index 2 is the third day, the one that carries the
                // inserted row.
                Assert.That((string)days[2]["sc2ELEC"], Is.EqualTo("1200.5"));
                Assert.That((string)days[2]["sc2PAFC"], Is.EqualTo("5"));
                // The fourth day has no row, so its field comes back null or empty rather than as
                // zero.
                Assert.That((string)days[3]["sc2ELEC"], Is.Null.Or.Empty);
            }

            // Month 13 must not produce an OK answer.
            using (var response = Site.Send("GET", Service + "FactoryCostResultSelect?year=1999&month=13&perT=0"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }
        [Test]
        public void SewagePlantCostsAreSavedAndListedDayByDay()
        {
            // The month is cleared so that the read below starts from days with no saved values.
            WorkflowData.Execute("DELETE FROM 污水处理成本信息表 WHERE 日期 >= '1999-04-01' AND 日期 < '1999-05-01'");
            // Even with no rows, the read gives 30 day objects, one for each day of the month;
            // this array becomes the table that is edited and posted back.
            JArray month = JArray.Parse(Site.Get(Service + "DirtyFactoryCostSelect?year=1999&month=4"));
            Assert.That(month, Has.Count.EqualTo(30));
            // Only the second day (index 1) is changed, in its power and PAM fields; every other
            // day is posted back exactly as it was read.
            month[1]["wscELEC"] = "800";
            month[1]["wscPAM"] = "2";
            // The whole month goes as compact JSON in a URL-encoded form field named table, next
            // to year and month, because the call below posts form-urlencoded data.
            string form = "year=1999&month=4&table=" + WebUtility.UrlEncode(month.ToString(Newtonsoft.Json.Formatting.None));
            // On success the report answers with the literal text true.
            Assert.That(Site.Post(Service + "DirtyFactoryCostResultReport", form, "application/x-www-form-urlencoded"), Is.EqualTo("true"));
            // Reading the month again shows that the values were stored, not just echoed back.
            JArray saved = JArray.Parse(Site.Get(Service + "DirtyFactoryCostSelect?year=1999&month=4"));
            Assert.That((string)saved[1]["wscELEC"], Is.EqualTo("800"));
            Assert.That((string)saved[1]["wscPAM"], Is.EqualTo("2"));

            // An invalid month is refused with a non-OK status.
            using (var response = Site.Send("GET", Service + "DirtyFactoryCostSelect?year=1999&month=13"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ThirdPlantsDayReportHasEachDayOfTheMonth()
        {
            // The day names a month. Only rows whose Time starts with the unpadded year-month
            // prefix are counted, so rows without a Time are ignored and exactly 28 days must
            // remain.
            JArray days = JArray.Parse(Site.Get(Service + "GetSC3DayReport?day=2039-02-10"));
            Assert.That(days.Select(d => (string)d["Time"]).Where(t => t != null && t.StartsWith("2039-2-")), Has.Exactly(28).Items, days.ToString());
            // A day that is not a date is refused.
            using (var response = Site.Send("GET", Service + "GetSC3DayReport?day=x"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ThirdPlantsDayReportIsSavedThroughItsCommandBuilder()
        {
            // Reads the whole month that contains the given day; the row whose 日 is 4 is that
            // month's fourth day.
            JArray days = JArray.Parse(Site.Get(Service + "GetSC3DayReport?day=2038-03-10"));
            // A random three-digit turbidity makes each run write a value different from the last,
            // so the check below cannot pass on data left from an earlier run.
            string turbidity = "0." + new Random().Next(100, 999);
            days.First(d => (string)d["日"] == "4")["浑浊度_出厂水"] = turbidity;
            // SqlCommandBuilder makes the UPDATE from the select's base table and key, which the stand-in sends.
            Assert.That(Site.Post(Service + "SetSC3DayReport/2038/3", days.ToString(), "text/plain"), Is.EqualTo("{\"success\":true}"));
            // Reading back through the GET shows that the generated UPDATE reached the database.
            JArray saved = JArray.Parse(Site.Get(Service + "GetSC3DayReport?day=2038-03-10"));
            Assert.That((string)saved.First(d => (string)d["日"] == "4")["浑浊度_出厂水"], Is.EqualTo(turbidity));
            // No other day may carry the value, which shows that the update changed only the
            // edited row.
            Assert.That(saved.Where(d => (string)d["日"] != "4").Select(d => (string)d["浑浊度_出厂水"]), Has.None.EqualTo(turbidity));
            // Nothing changed: no rows to update, saved all the same.
            Assert.That(Site.Post(Service + "SetSC3DayReport/2038/3", saved.ToString(), "text/plain"), Is.EqualTo("{\"success\":true}"));
        }

        [Test]
        public void CostsAreExportedIntoTheirTemplate()
        {
            // Both cost tables are cleared for the month, because the combined export reads from
            // both.
            WorkflowData.Execute("DELETE FROM 制水成本信息表 WHERE 日期 >= '1998-02-01' AND 日期 < '1998-03-01'; DELETE FROM 污水处理成本信息表 WHERE 日期 >= '1998-02-01' AND 日期 < '1998-03-01'");
            // The third plant's power of 900.5 on the third day; the exports below read it back as
            // cell text.
            WorkflowData.Execute("INSERT INTO 制水成本信息表 (日期, 耗电量, 盐酸, 亚氯酸钠, 聚合氯化铝铁, 水厂名称) VALUES ('1998-02-03', 900.5, 3, 4, 5, '第三水厂')");
            // The sewage plant's 聚丙烯酰胺 of 6 on the same day; it appears as the PAM column of the
            // exports.
            WorkflowData.Execute("INSERT INTO 污水处理成本信息表 (日期, 耗电量, 聚合硫酸铁, 聚合氯化铝, 聚丙烯酰胺, 污水厂名称) VALUES ('1998-02-03', 300, 1, 2, 6, '污水处理厂')");

            // GetBytes returns the binary .xls file, which NPOI's HSSFWorkbook reads from the
            // stream.
            using (var stream = new System.IO.MemoryStream(Site.GetBytes(Service + "CostResultExportToExcel?year=1998&month=2")))
            {
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(stream).GetSheetAt(0);
                // Row 0 holds the template's title.
                Assert.That(sheet.GetRow(0).GetCell(0).StringCellValue, Is.EqualTo("成本运行记录表"));
                // The third day is the template's sixth row after its five header rows: the third plant's power, the sewage plant's PAM.
                Assert.That(sheet.GetRow(7).GetCell(0).StringCellValue + " " + sheet.GetRow(7).GetCell(5).StringCellValue + " " + sheet.GetRow(7).GetCell(12).StringCellValue, Is.EqualTo("1998-2-3 900.5 6"));
                // The first day sits at index 5 and the month has 28 days, so the last day is at 5
                // + 27 = 32, and nothing follows it.
                Assert.That(sheet.LastRowNum, Is.EqualTo(5 + 27));
            }
            // The plant-only export puts the third plant's power at row 5, column 5.
            using (var stream = new System.IO.MemoryStream(Site.GetBytes(Service + "ExportToExcel?year=1998&month=2")))
                Assert.That(new NPOI.HSSF.UserModel.HSSFWorkbook(stream).GetSheetAt(0).GetRow(5).GetCell(5).StringCellValue, Is.EqualTo("900.5"));
            // The sewage-only export puts the PAM value at row 5, column 4.
            using (var stream = new System.IO.MemoryStream(Site.GetBytes(Service + "DirtyFactoryExportToExcel?year=1998&month=2")))
                Assert.That(new NPOI.HSSF.UserModel.HSSFWorkbook(stream).GetSheetAt(0).GetRow(5).GetCell(4).StringCellValue, Is.EqualTo("6"));
            // An invalid month is refused for the export as well.
            using (var response = Site.Send("GET", Service + "CostResultExportToExcel?year=1998&month=13"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void TotalSupplyIsTheGrowthOfTheCitysMeters()
        {
            // Only tag 354's readings inside the window are removed, so other tags' history is
            // left alone.
            WorkflowData.Execute("DELETE FROM CIV_MONITOR_HISTORYDATA WHERE TagID = 354 AND Time >= '2041-03-01' AND Time < '2041-03-03'");
            // Two readings of a cumulative meter on the same day: 100 in the morning and 160 in
            // the evening.
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_HISTORYDATA (TagID, Time, PV) VALUES (354, '2041-03-01 09:00:00', 100), (354, '2041-03-01 20:00:00', 160)");
            JToken total = JArray.Parse(Site.Get(Service + "TotalSupplySummaryInformation?startTime=2041-03-01&endTime=2041-03-02")).Single();
            // The city's total is the meter's growth over the window: 160 − 100 = 60.
            Assert.That((double)total["city"], Is.EqualTo(60), total.ToString());
            // A window with no readings gives an empty array, not a row of zeros.
            Assert.That(JArray.Parse(Site.Get(Service + "TotalSupplySummaryInformation?startTime=2010-01-01&endTime=2010-01-02")), Is.Empty);
        }

        [Test]
        public void SecondPlantsSummaryTakesItsSupplyAndSourceFromTheirCurvesTags()
        {
            // The curves (FactorySupplyCurve): 源水量 tag 360, 供水量 tag 354; 350 is the rural outlet.
            WorkflowData.Execute("DELETE FROM CIV_MONITOR_HISTORYDATA WHERE TagID IN (350, 354, 360) AND Time >= '2041-04-01' AND Time < '2041-04-03'");
            // Tag 354 grows from 100 to 160, tag 360 from 10 to 80, and tag 350 from 1 to 6.
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_HISTORYDATA (TagID, Time, PV) VALUES (354, '2041-04-01 09:00:00', 100), (354, '2041-04-01 20:00:00', 160), (360, '2041-04-01 09:00:00', 10), (360, '2041-04-01 20:00:00', 80), (350, '2041-04-01 09:00:00', 1), (350, '2041-04-01 20:00:00', 6)");
            // The station name is escaped because it goes into the query string.
            JToken summary = JArray.Parse(Site.Get(Service + "FactorySummaryInformation?startTime=2041-04-01&endTime=2041-04-02&stationName=" + Uri.EscapeDataString("第二水厂"))).Single();
            // Supply is 160 − 100 = 60 and source is 80 − 10 = 70; tag 350's growth of 5 must
            // appear in neither figure.
            Assert.That(new[] { (double)summary["supply"], (double)summary["source"] }, Is.EqualTo(new[] { 60.0, 70.0 }), summary.ToString());
        }

        [Test]
        public void DailyCheckFormIsSavedAndReadDayByDay()
        {
            // One cell of the daily check form: station, parameter, day, value, unit and
            // threshold.
            string cell = "{\"StationName\":\"二水厂\",\"ParamName\":\"浑浊度_出厂水\",\"Time\":\"2042-01-05\",\"Value\":\"0.3\",\"Unit\":\"NTU\",\"ThresholdValue\":\"1\"}";
            // The answer is a JSON string; parsing it and calling ToString gives the bare message
            // compared here.
            Assert.That(JToken.Parse(Site.Post(Service + "SaveWaterFactoryDailyTestData", "{\"formDataList\":[" + cell + "],\"备注\":\"r\"}")).ToString(), Is.EqualTo("保存成功"));
            // The saved value must show up in a column named after its parameter on one of the
            // month's rows.
            JArray days = JArray.Parse(Site.Get(Service + "GetSecondWaterworksReportForm?dateFrom=2042-01-01&dateTo=2042-01-31"));
            Assert.That(days.Select(d => (string)d["浑浊度_出厂水"]), Has.Member("0.3"), days.ToString());
            // An empty formDataList is answered with a no-data message rather than a success.
            Assert.That(JToken.Parse(Site.Post(Service + "SaveWaterFactoryDailyTestData", "{\"formDataList\":[],\"备注\":\"r\"}")).ToString(), Is.EqualTo("无数据保存"));
        }

        [Test]
        public void ScadaTagsReadingsAndAreaGrowthAreRead()
        {
            // Stations, tags, history and realtime rows for these IDs are all cleared, so the sums
            // below see only this test's data.
            WorkflowData.Execute("DELETE FROM CIV_DIC_STATION WHERE StationID IN (4001, 4002); DELETE FROM CIV_MONITOR_TAG WHERE TagID IN (40011, 40021); DELETE FROM CIV_MONITOR_HISTORYDATA WHERE TagID IN (40011, 40021); DELETE FROM CIV_MONITOR_REALTIMEDATA WHERE TagID = 40011");
            // Both stations share one category and one area, so the area summary adds their growth
            // together.
            WorkflowData.Execute("INSERT INTO CIV_DIC_STATION (StationID, StationCategory, StationArea) VALUES (4001, '监测点4001', '东区'), (4002, '监测点4001', '东区')");
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_TAG (TagID, StationID, ParamName, ParamUnit) VALUES (40011, 4001, '累计流量', 'm3'), (40021, 4002, '累计流量', 'm3')");
            // Tag 40011 grows from 100 to 130 (30) and tag 40021 from 5 to 15 (10).
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_HISTORYDATA (TagID, Time, PV) VALUES (40011, '2039-01-01 00:00:00', 100), (40011, '2039-01-02 00:00:00', 130), (40021, '2039-01-01 00:00:00', 5), (40021, '2039-01-02 00:00:00', 15)");
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_REALTIMEDATA (TagID, Time, PV) VALUES (40011, '2039-01-02 00:00:00', 130)");

            // Both of 40011's readings fall in the window, and the second one read is 130.
            JArray history = JArray.Parse(Site.Get(Service + "ScadaHistory?tagIDs=40011&fromDate=2039-01-01&toDate=2039-01-03"));
            Assert.That(history, Has.Count.EqualTo(2));
            Assert.That((double)history[1]["PV"], Is.EqualTo(130));
            // The realtime value comes from the integratedserver service, not from garterel.
            Assert.That((double)JArray.Parse(Site.Get("/rest/services/integratedserver.svc/ScadaRealtime?tagIDs=40011"))[0]["PV"], Is.EqualTo(130));
            // Category and parameter name are escaped because they are Chinese text in the query
            // string.
            JArray areas = JArray.Parse(Site.Get(Service + "ScadaAreaSummaryDeltaByParamName?category=" + Uri.EscapeDataString("监测点4001") + "&paramName=" + Uri.EscapeDataString("累计流量") + "&fromDate=2039-01-01&toDate=2039-01-03"));
            Assert.That((string)areas[0]["StationArea"], Is.EqualTo("东区"));
            // The area's growth is the sum over its stations: 30 + 10 = 40.
            Assert.That((double)areas[0]["Delta"], Is.EqualTo(40));

            // With delta=5 the curve call returns both readings in itemList.
            JToken curve = JToken.Parse(Site.Get("/rest/services/integratedserver.svc/GetHistoryScada?sensorID=40011&from=2039-01-01&to=2039-01-03&delta=5"));
            Assert.That(curve["itemList"], Has.Count.EqualTo(2), curve.ToString());
            // The same call with delta=7 answers success false.
            Assert.That((bool)JToken.Parse(Site.Get("/rest/services/integratedserver.svc/GetHistoryScada?sensorID=40011&from=2039-01-01&to=2039-01-03&delta=7"))["success"], Is.False);

            // A tag list that is not numeric is refused.
            using (var response = Site.Send("GET", Service + "ScadaHistory?tagIDs=x&fromDate=2039-01-01&toDate=2039-01-03"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void StationBoundsAreGivenByStationAndParameter()
        {
            // The station, its tag and its bounds are all cleared, so the bound read below is the
            // only one.
            WorkflowData.Execute("DELETE FROM CIV_DIC_STATION WHERE StationID = 4011; DELETE FROM CIV_MONITOR_TAG WHERE TagID = 40111; DELETE FROM CIV_MONITOR_BOUNDARY WHERE TagID = 40111");
            WorkflowData.Execute("INSERT INTO CIV_DIC_STATION (StationID, StationCategory, StationArea) VALUES (4011, '泵站4011', '西区')");
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_TAG (TagID, StationID, ParamName, ParamUnit) VALUES (40111, 4011, '出口压力', 'MPa')");
            // Day bounds 0.2 to 0.5 and night bounds 0.1 to 0.4 for the station's one tag.
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_BOUNDARY (TagID, dLow, dHigh, nLow, nHigh, containValue) VALUES (40111, 0.2, 0.5, 0.1, 0.4, '1')");

            // Each station of the type comes as a Key of its ID and a Value listing pairs of
            // parameter name and bounds.
            JArray stations = JArray.Parse(Site.Get(Service + "GetStationBoundary?stationType=" + Uri.EscapeDataString("泵站4011")));
            Assert.That((string)stations.Single()["Key"], Is.EqualTo("4011"), stations.ToString());
            JToken bound = stations[0]["Value"].Single(p => (string)p["Key"] == "出口压力")["Value"];
            // The stored dHigh is answered as dMax, and nLow as nMin.
            Assert.That((string)bound["dMax"], Is.EqualTo("0.5"));
            Assert.That((string)bound["nMin"], Is.EqualTo("0.1"));
            // A station type with no stations gives an empty array.
            Assert.That(JArray.Parse(Site.Get(Service + "GetStationBoundary?stationType=" + Uri.EscapeDataString("无此类型4011"))), Is.Empty);
            // GetBoundaryForWQMS nests the same bounds under station ID and then parameter name,
            // with nHigh given as nMax.
            Assert.That((string)JObject.Parse(Site.Get(Service + "GetBoundaryForWQMS"))["4011"]["出口压力"]["nMax"], Is.EqualTo("0.4"));
        }

        [Test]
        public void StationBoundsAreSavedAsTheWQMSGivesThem()
        {
            WorkflowData.Execute("DELETE FROM CIV_DIC_STATION WHERE StationID = 4012; DELETE FROM CIV_MONITOR_TAG WHERE TagID = 40121; DELETE FROM CIV_MONITOR_BOUNDARY WHERE TagID = 40121");
            WorkflowData.Execute("INSERT INTO CIV_DIC_STATION (StationID, StationCategory, StationArea) VALUES (4012, '水质站4012', '西区')");
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_TAG (TagID, StationID, ParamName, ParamUnit) VALUES (40121, 4012, '浊度', 'NTU')");
            // Sends the bounds JSON in the query string and unwraps the plain string answer.
            Func<string, string> save = json => (string)JToken.Parse(Site.Get(Service + "SaveBoundaryForWQMS?value=" + Uri.EscapeDataString(json)));

            // The first save leaves nMin empty.
            Assert.That(save("{\"4012\":{\"浊度\":{\"dMin\":\"0.1\",\"dMax\":\"1\",\"nMin\":\"\",\"nMax\":\"1.5\"}}}"), Is.EqualTo("保存成功"));
            // A second save for the same station and parameter replaces the first; the read below
            // sees only its values.
            Assert.That(save("{\"4012\":{\"浊度\":{\"dMin\":\"0.2\",\"dMax\":\"0.9\",\"nMin\":\"0.1\",\"nMax\":\"1.5\"}}}"), Is.EqualTo("保存成功"));
            JToken bound = JObject.Parse(Site.Get(Service + "GetBoundaryForWQMS"))["4012"]["浊度"];
            Assert.That((string)bound["dMin"] + "/" + bound["dMax"] + "/" + bound["nMin"] + "/" + bound["nMax"], Is.EqualTo("0.2/0.9/0.1/1.5"));

            // A parameter the station has no tag for is refused, and the message names both
            // station and parameter.
            Assert.That(save("{\"4012\":{\"余氯\":{\"dMin\":\"0.3\"}}}"), Is.EqualTo("4012站点无参数余氯"));
            // An empty object is answered with a no-data message.
            Assert.That(save("{}"), Is.EqualTo("无数据保存"));
            // Text that is not a JSON object is refused with a format message.
            Assert.That(save("4012"), Does.StartWith("边界格式不正确"));
        }

        [Test]
        public void RawWaterMonthFormIsGivenFromItsTemplateAndSaved()
        {
            // Clears both the station's template rows and its saved data.
            WorkflowData.Execute("DELETE FROM CIV_REPORTFORM_INIT WHERE StationName = '水厂4021'; DELETE FROM CIV_REPORTFORM_DATA WHERE StationName = '水厂4021'");
            // The template gives the form type 原水月检表 one parameter, with its unit and a threshold
            // of 3.
            WorkflowData.Execute("INSERT INTO CIV_REPORTFORM_INIT (StationName, ParamName, FormType, Unit, ThresholdValue) VALUES ('水厂4021', '浊度', '原水月检表', 'NTU', '3')");
            string query = Service + "GetWaterBeforeHandlerMonthForm?dateFrom=2039-04-01&dateTo=2039-04-30&stationName=" + Uri.EscapeDataString("水厂4021");

            // Before any save, the form is built from the template alone.
            JToken blank = JToken.Parse(Site.Get(query));
            // The single row carries the template's threshold, and its result is still empty.
            Assert.That((string)blank["List"].Single()["标准限值"], Is.EqualTo("3"), blank.ToString());
            Assert.That((string)blank["List"][0]["检测结果"], Is.Empty);

            // 取样日期 is sent as separate year, month and day strings; the one list row carries the
            // result to save.
            string form = "{\"StationName\":\"水厂4021\",\"备注\":\"r\",\"取样日期\":[\"2039\",\"04\",\"05\"],\"List\":[{\"检测项目\":\"浊度\",\"检测结果\":\"1.2\",\"标准限值\":\"3\",\"单位\":\"NTU\"}]}";
            Assert.That(JToken.Parse(Site.Post(Service + "SaveWaterBeforeHandlerMonthForm", form)).ToString(), Is.EqualTo("保存成功"));
            // After the save, the same query still gives one row, now with the stored result.
            JToken saved = JToken.Parse(Site.Get(query))["List"].Single();
            Assert.That((string)saved["检测结果"], Is.EqualTo("1.2"));
            // The remark row the save writes first takes no number.
            Assert.That((string)saved["No"], Is.EqualTo("1"), saved.ToString());

            // A month part that is not a number is refused.
            using (var response = Site.Send("POST", Service + "SaveWaterBeforeHandlerMonthForm", form.Replace("\"04\"", "\"x\"")))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void WaterWorksReportFormIsGivenRowByTime()
        {
            WorkflowData.Execute("DELETE FROM CIV_REPORTFORM_DATA WHERE StationName = '水厂4001'");
            // Three readings of one form type: two parameters at the same time, and one parameter
            // at a second time.
            WorkflowData.Execute("INSERT INTO CIV_REPORTFORM_DATA (StationName, ParamName, Value, Time, FormType) VALUES ('水厂4001', '浊度', '0.3', '2039-02-01 08:00:00', '生产日报'), ('水厂4001', '余氯', '0.5', '2039-02-01 08:00:00', '生产日报'), ('水厂4001', '浊度', '0.4', '2039-02-02 08:00:00', '生产日报')");

            string query = "GetWaterWorksReportForm?dateFrom=2039-02-01&dateTo=2039-02-03&FormType=" + Uri.EscapeDataString("生产日报") + "&StationName=";
            JArray rows = JArray.Parse(Site.Get(Service + query + Uri.EscapeDataString("水厂4001")));
            // Rows are grouped by time, so two distinct times give two rows, each a list of
            // Key/Value pairs per parameter.
            Assert.That(rows, Has.Count.EqualTo(2));
            Assert.That((string)rows[0]["Row"].First(r => (string)r["Key"] == "余氯")["Value"], Is.EqualTo("0.5"));
            // A station with no data gives an empty array.
            Assert.That(JArray.Parse(Site.Get(Service + query + Uri.EscapeDataString("无此水厂"))), Is.Empty);
        }

        [Test]
        public void FactoryWaterMonthFormIsGivenFromItsTemplateAndSaved()
        {
            // Every template of this form type is cleared, so the blank form below lists only the
            // one parameter inserted next.
            WorkflowData.Execute("DELETE FROM CIV_REPORTFORM_INIT WHERE FormType = '出厂水月检表'; DELETE FROM CIV_REPORTFORM_DATA WHERE FormType = '出厂水月检表' AND Time >= '2036-05-01' AND Time < '2036-06-01'");
            // The template row has no station, and the plants become columns of the form.
            WorkflowData.Execute("INSERT INTO CIV_REPORTFORM_INIT (ParamName, FormType, Unit, ThresholdValue) VALUES ('浑浊度4031', '出厂水月检表', 'NTU', '1')");
            string query = Service + "GetOutFromFactoryWaterMonthForm?dateFrom=2036-05-01&dateTo=2036-05-31";
            JToken blank = JToken.Parse(Site.Get(query))["List"].Single();
            // A blank row carries the item, its threshold and an empty column for each plant; the
            // trailing space in the expected text is the empty 第三水厂 value.
            Assert.That((string)blank["项目"] + " " + (string)blank["标准限值"] + " " + (string)blank["第三水厂"], Is.EqualTo("浑浊度4031 1 "), blank.ToString());

            // Two headers, a remark, the sampling date as year, month and day, and one row with a
            // value for each plant.
            string form = "{\"表头1\":\"h1\",\"表头2\":\"h2\",\"备注\":\"r4031\",\"采样日期\":[\"2036\",\"05\",\"06\"],\"List\":[{\"项目\":\"浑浊度4031\",\"第二水厂\":\"0.2\",\"第三水厂\":\"0.3\"}]}";
            Assert.That(JToken.Parse(Site.Post(Service + "SaveOutFromFactoryWaterMonthForm", form)).ToString(), Is.EqualTo("保存成功"));
            JToken saved = JToken.Parse(Site.Get(query));
            // The saved form brings back the remark, both plants' values and the unit from the
            // template, which the posted row did not carry.
            Assert.That((string)saved["备注"] + " " + (string)saved["List"].Single()["第二水厂"] + " " + (string)saved["List"][0]["第三水厂"] + " " + (string)saved["List"][0]["单位"], Is.EqualTo("r4031 0.2 0.3 NTU"), saved.ToString());

            // A month part that is not a number is refused.
            using (var response = Site.Send("POST", Service + "SaveOutFromFactoryWaterMonthForm", form.Replace("\"05\"", "\"x\"")))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void SewagePlantsDailyFormHasEachDayAndTheAverage()
        {
            // Only the sewage plant's rows in this month are cleared.
            WorkflowData.Execute("DELETE FROM CIV_REPORTFORM_DATA WHERE StationName = '污水厂' AND Time >= '2036-06-01' AND Time < '2036-07-01'");
            // SS_进水 is 10 on the first day and 20 on the second; the remark is stored as a
            // parameter row named 备注.
            WorkflowData.Execute("INSERT INTO CIV_REPORTFORM_DATA (StationName, ParamName, Value, Time, FormType) VALUES ('污水厂', 'SS_进水', '10', '2036-06-01', '水厂日检表'), ('污水厂', 'SS_进水', '20', '2036-06-02', '水厂日检表'), ('污水厂', '备注', 'r4032', '2036-06-02', '水厂日检表')");

            // A value of the first day entered after the second day's.
            WorkflowData.Execute("INSERT INTO CIV_REPORTFORM_DATA (StationName, ParamName, Value, Time, FormType) VALUES ('污水厂', 'SS_出水', '5', '2036-06-01', '水厂日检表')");

            // The answer holds the remark and a List with one row per day plus an average row.
            JToken form = JToken.Parse(Site.Get(Service + "GetWasteWaterworksReportForm?dateFrom=2036-06-01&dateTo=2036-06-30"));
            // The remark is lifted out of the rows into its own field.
            Assert.That((string)form["备注"], Is.EqualTo("r4032"));
            // Days come in date order, so the first two rows are the first and second day.
            Assert.That(form["List"].Select(d => (string)d["SS_进水"]).Take(2), Is.EqualTo(new[] { "10", "20" }), form.ToString());
            // The first day's later insert still lands on the first day's row, because rows are
            // keyed by date and not by insert order.
            Assert.That((string)form["List"].Single(d => (string)d["Time"] == "2036-06-01")["SS_出水"], Is.EqualTo("5"), form.ToString());
            // The average covers only days that have a value: (10 + 20) / 2 = 15, written with two
            // decimals.
            Assert.That((string)form["List"].Single(d => (string)d["No"] == "平均值")["SS_进水"], Is.EqualTo("15.00"));
            // A dateTo that is not a date is refused.
            using (var response = Site.Send("GET", Service + "GetWasteWaterworksReportForm?dateFrom=2036-06-01&dateTo=x"))
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void SimpleRecordsAreThoseOfTheIntegratedService()
        {
            // The table is created only when it does not exist, so reruns reuse it; its identity
            // column numbers the records.
            WorkflowData.Execute("CREATE TABLE IF NOT EXISTS 简易记录4040 (编号 int IDENTITY(1,1) PRIMARY KEY, 资料名称 nvarchar(200), 上报人 nvarchar(50), 上报时间 datetime, 上报部门 nvarchar(50))");
            // The table is emptied first, so exactly one record matches below.
            WorkflowData.Execute("DELETE FROM 简易记录4040; INSERT INTO 简易记录4040 (资料名称, 上报人, 上报时间, 上报部门) VALUES ('r4040.txt', 'p4040', '2040-01-02', 'd4040')");
            // The record is found by a fileName that is only the start of the stored name
            // r4040.txt.
            JToken records = JToken.Parse(Site.Get(Service + "GetSimpleRecords?tableName=" + Uri.EscapeDataString("简易记录4040") + "&start=2040-01-01&end=2040-12-31&from=1&to=10&fileName=r4040"));
            // 上报人 comes back as reporter.
            Assert.That((string)records["records"].Single()["reporter"], Is.EqualTo("p4040"), records.ToString());
            // The first delete by the full file name succeeds.
            Assert.That((bool)JToken.Parse(Site.Get(Service + "DeleteSimpleRecord?tableName=" + Uri.EscapeDataString("简易记录4040") + "&fileName=r4040.txt"))["success"], Is.True);
            // A second delete of the same name finds nothing and answers success false.
            Assert.That((bool)JToken.Parse(Site.Get(Service + "DeleteSimpleRecord?tableName=" + Uri.EscapeDataString("简易记录4040") + "&fileName=r4040.txt"))["success"], Is.False);
        }

        [Test]
        public void DispatchTableShowsThePlantsLatestReadings()
        {
            // Tag 359 is the second plant's inflow in the table's own layout.
            WorkflowData.Execute("DELETE FROM CIV_DIC_STATION WHERE StationID = 4359; DELETE FROM CIV_MONITOR_TAG WHERE TagID = 359; DELETE FROM CIV_MONITOR_REALTIMEDATA WHERE TagID = 359");
            // The station and the tag give tag 359 its unit, which is shown next to the reading.
            WorkflowData.Execute("INSERT INTO CIV_DIC_STATION (StationID, StationCategory, StationArea) VALUES (4359, '水厂4359', '东区'); INSERT INTO CIV_MONITOR_TAG (TagID, StationID, ParamName, ParamUnit) VALUES (359, 4359, '进水流量', 'm3/h')");
            // The one realtime reading the table should show.
            WorkflowData.Execute("INSERT INTO CIV_MONITOR_REALTIMEDATA (TagID, Time, PV) VALUES (359, '2040-01-01 00:00:00', 123.5)");
            // The same table is read from both services, and both must show the same reading.
            foreach (string path in new[] { Service, "/rest/services/integratedserver.svc/" })
            {
                JToken table = JToken.Parse(Site.Get(path + "GetDDTableDataNew"));
                // The first factory's jinShuiLiuLiang list, first entry.
                JToken inflow = table["factory"][0]["jinShuiLiuLiang"][0];
                Assert.That((bool)table["success"], Is.True, table.ToString());
                // lastValue is written with two decimals, so 123.5 becomes 123.50, followed by the
                // tag's unit.
                Assert.That((string)inflow["lastValue"] + " " + (string)inflow["unit"], Is.EqualTo("123.50 m3/h"), inflow.ToString());
            }
        }
    }
}
