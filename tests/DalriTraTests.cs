/*
 * Drives the plant, SCADA and statistics service over HTTP and checks its JSON, its refusals and
 * its Excel downloads. Get, Refused and Export wrap Site.Send for those three kinds of answer.
 * Station, SensorType, Sensor, His, EquRun, PumpHour, RealTime, Hour, District and Event write the
 * rows each test reads, through WorkflowData. Station, SensorType, Sensor and RealTime delete
 * their fixed IDs first, so reruns replace rather than duplicate; the history and report helpers
 * only append, and the tests each use their own dates and IDs. PlantSensors runs once before all
 * tests, and the tests near the end seed nothing and check rows the database already holds.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 083_CityServerDalriTra at rest/services/dalritra.svc: the sewage plant's process, equipment
    /// and pump reports and their Excel exports, SCADA real-time and history, water-use statistics,
    /// reclaimed-water users, water-quality checks and customer-service events, on rows each test puts
    /// in the database stand-in (the scada, patrol and wsReport connections) itself.
    /// </summary>
    [TestFixture]
    public class DalriTraTests
    {
        private const string Service = "/rest/services/dalritra.svc/";

        /// <summary>
        /// The body is read before the status is checked, so a non-200 answer shows its body as the
        /// failure message. JToken is returned because operations answer with arrays, objects or
        /// bare booleans alike.
        /// </summary>
        internal static JToken Get(string operation)
        {
            using (var response = Site.Send("GET", Service + operation))
            {
                string body = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), body);
                return JToken.Parse(body);
            }
        }

        /// <summary>The status of a request the service refuses, and its message.</summary>
        internal static HttpStatusCode Refused(string operation, out string message)
        {
            // Nothing is asserted here: the caller compares the status, and the body (the
            // service's error text) comes back through message.
            using (var response = Site.Send("GET", Service + operation))
            {
                message = Site.Read(response);
                return response.StatusCode;
            }
        }

        /// <summary>An export's workbook (first sheet), after checking it comes as an Excel download named so.</summary>
        internal static ISheet Export(string operation, string fileName)
        {
            using (var response = Site.Send("GET", Service + operation))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK));
                Assert.That(response.ContentType, Is.EqualTo("application/ms-excel"));
                // The header carries the file name percent-encoded after UTF-8'', so it is
                // URL-decoded before being compared with the readable name.
                Assert.That(WebUtility.UrlDecode(response.Headers["Content-Disposition"]), Is.EqualTo("attachment;filename*=UTF-8''" + fileName));
                var memory = new MemoryStream();
                response.GetResponseStream().CopyTo(memory);
                // CopyTo leaves the stream at its end, so rewinding to 0 lets HSSFWorkbook read
                // the .xls from its start. Because the workbook is built from memory, the sheet
                // stays usable after the response is disposed.
                memory.Position = 0;
                return new HSSFWorkbook(memory).GetSheetAt(0);
            }
        }

        internal static string Cell(ISheet sheet, int row, int column)
        {
            // Row and column are zero-based, so row 7 is the sheet's eighth line. NPOI returns
            // null for an absent row or cell, so a missing value fails with a null reference
            // rather than an empty string.
            return sheet.GetRow(row).GetCell(column).ToString();
        }

        internal static string Q(string value)
        {
            // Escapes every character outside the unreserved set, such as spaces, colons, quotes
            // and Chinese text, for use as one query value.
            return Uri.EscapeDataString(value);
        }

        /// <summary>A station of a type, and its sensors (id, type id, name, short name) with limits and a delay.</summary>
        internal static void Station(int id, int typeId, string typeName, string name)
        {
            // Both deletes run before the inserts. Calling this for two stations of one type (as
            // 8310 and 8311) rewrites the type row and keeps the first station. Coordinates are
            // fixed, and StationNO is NO plus the ID.
            WorkflowData.Execute("DELETE FROM StationType WHERE ID = @p0; DELETE FROM Station WHERE ID = @p1", typeId, id);
            WorkflowData.Execute("INSERT INTO StationType (ID, Name) VALUES (@p0, @p1)", typeId, typeName);
            WorkflowData.Execute("INSERT INTO Station (ID, Name, StationNO, StationTypeID, X, Y) VALUES (@p0, @p1, @p2, @p3, 146000.5, 299000.25)", id, name, "NO" + id, typeId);
        }

        internal static void SensorType(int id, string name, string unit)
        {
            WorkflowData.Execute("DELETE FROM SensorType WHERE ID = @p0", id);
            // OrderIndex takes the type's own ID through the reused @p0.
            WorkflowData.Execute("INSERT INTO SensorType (ID, Name, Unit, Style, Format, OrderIndex) VALUES (@p0, @p1, @p2, '标签', '', @p0)", id, name, unit);
        }

        internal static void Sensor(int id, int stationId, int typeId, string name, string shortName, object low = null, object up = null)
        {
            WorkflowData.Execute("DELETE FROM Sensor WHERE ID = @p0", id);
            // Limits default to null. TipVisible is always 1, and Delay is not set here; the
            // real-time test sets it with its own UPDATE.
            WorkflowData.Execute("INSERT INTO Sensor (ID, Name, ShortName, StationID, SensorTypeID, LowLimit, UpLimit, TipVisible) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 1)",
                id, name, shortName, stationId, typeId, low, up);
        }

        internal static void His(int sensor, string time, double value)
        {
            // History rows are only appended, never deleted. The time string goes through
            // DateTime.Parse with the current culture.
            WorkflowData.Execute("INSERT INTO HIS (SensorID, ValueTime, Value) VALUES (@p0, @p1, @p2)", sensor, DateTime.Parse(time), value);
        }

        /// <summary>
        /// Plant is both the plant station's ID and its type ID. The two sensor types separate flow
        /// totalizers from averaged quality readings.
        /// </summary>
        private const int Plant = 8300, FlowType = 8301, QualityType = 8302;

        [OneTimeSetUp]
        public void PlantSensors()
        {
            // Runs once per fixture; sensors that later tests add to Plant (8330, 8341, 34, 262)
            // hang on this station.
            Station(Plant, Plant, "污水厂8300", "污水厂");
            SensorType(FlowType, "累计流量", "m³");
            SensorType(QualityType, "水质", "mg/L");
            // The sensors the process parameter reports name: a totalizer (1) and one averaged sensor of each report.
            Sensor(1, Plant, FlowType, "进厂累计流量", "LJLL");
            // Sensors 11, 241, 261 and 272 are the ones the four process-report test cases read,
            // one per report.
            foreach (int id in new[] { 11, 241, 261, 272 })
                Sensor(id, Plant, QualityType, "测点" + id, "S" + id);
        }

        [Test]
        public void ProcessParamReport1TakesTheHourlyFlowFromTheTotalizer()
        {
            // Worked example: readings of 1000 at 00:10, 3500 at 01:10 and 7000 just after the
            // next midnight. Hour 0 gives (3500 − 1000) / 1000 = 2.5, hour 1 gives (7000 − 3500) /
            // 1000 = 3.5, and the day totals 6.
            His(1, "2031-01-05 00:10", 1000);
            His(1, "2031-01-05 01:10", 3500);
            His(1, "2031-01-06 00:05", 7000);
            JArray day = (JArray)Get("ProcessParamDailyReport1Query?queryDate=2031-01-05");
            // Only hours holding a reading get a row, and the summary row 平均/累计 comes last.
            Assert.That(day.Select(r => (string)r["time"]), Is.EqualTo(new[] { "0:00", "1:00", "平均/累计" }));
            // Each hour's flow is the next hour's start reading less its own (in thousands), the last
            // hour's from the next day's midnight reading; the running total and the day's sum follow.
            Assert.That(day.Select(r => (string)r["jc_ll"]), Is.EqualTo(new[] { "2.5", "3.5", "6" }));
            // The summary row leaves the running total empty.
            Assert.That(day.Select(r => (string)r["jc_ljll"]), Is.EqualTo(new[] { "2.5", "6", "" }));
            // The month's days and the year's months take the totalizer's rise within them.
            JArray month = (JArray)Get("ProcessParamMonthReport1Query?queryMonth=2031-01");
            // Within the 5th the totalizer rises from 1000 to 3500, so day 5 shows 2.5. Within
            // January it rises from 1000 to 7000, so month 1 shows 6.
            Assert.That((string)month[0]["time"], Is.EqualTo("5"));
            Assert.That((string)month[0]["jc_ll"], Is.EqualTo("2.5"));
            JArray year = (JArray)Get("ProcessParamYearReport1Query?queryYear=2031");
            Assert.That((string)year[0]["time"], Is.EqualTo("1"));
            Assert.That((string)year[0]["jc_ll"], Is.EqualTo("6"));
        }

        /// <summary>Each process parameter report: an averaged sensor's hour, day and month, and the day's export.</summary>
        [TestCase(1, 11, "jc_ph", 5, "示例污水处理厂工艺参数报表-1")]
        [TestCase(2, 241, "yhg_ss1", 4, "天津生态城污水处理厂工艺参数报表-2")]
        [TestCase(3, 261, "jyj_yw1", 4, "示例厂工艺参数报表-3")]
        [TestCase(4, 272, "swc_ado", 2, "示范新区污水处理厂工艺参数报表-4")]
        public void ProcessParamReportsAverageTheirSensorsAndExportTheDay(int report, int sensor, string field, int column, string file)
        {
            // Each case uses month n of one year, so one report's rows cannot land in another
            // case's month; the day is the 5th.
            string month = "2032-" + report.ToString("00"), date = month + "-05";
            // Readings of 7 and 8 fall in hour 1 of the 5th, and 9.5 falls at 03:00 on the 6th.
            His(sensor, date + " 01:10", 7);
            His(sensor, date + " 01:40", 8);
            His(sensor, month + "-06 03:00", 9.5);
            JArray day = (JArray)Get("ProcessParamDailyReport" + report + "Query?queryDate=" + date);
            Assert.That((string)day[0]["time"], Is.EqualTo("1:00"));
            // Hour 1 is the mean of its readings: (7 + 8) / 2 = 7.5.
            Assert.That((string)day[0][field], Is.EqualTo("7.5"));
            Assert.That((string)day.Last["time"], Is.EqualTo("平均/累计"));
            JArray days = (JArray)Get("ProcessParamMonthReport" + report + "Query?queryMonth=" + month);
            // The month averages the days' values: day 5 is 7.5, day 6 is 9.5, and (7.5 + 9.5) / 2
            // = 8.5.
            Assert.That(days.Select(r => (string)r["time"] + "=" + (string)r[field]), Is.EqualTo(new[] { "5=7.5", "6=9.5", "平均/累计=8.5" }));
            JArray months = (JArray)Get("ProcessParamYearReport" + report + "Query?queryYear=2032");
            Assert.That((string)months[0]["time"], Is.EqualTo(report.ToString()));
            // The year's month averages the readings themselves: (7 + 8 + 9.5) / 3 = 8.1666…,
            // shown as 8.17 rather than the 8.5 of the days.
            Assert.That((string)months[0][field], Is.EqualTo("8.17"));

            // The download name is the title, an underscore, the date and .xls. Row 7 is the day
            // export's first hour row, and the field's column differs by report.
            ISheet sheet = Export("ExportProcessParam" + report + "Report?reportType=day&time=" + date, file + "_" + date + ".xls");
            Assert.That(Cell(sheet, 2, 1), Is.EqualTo("查询日期：" + date));
            Assert.That(Cell(sheet, 7, 1), Is.EqualTo("1:00"));
            Assert.That(Cell(sheet, 7, column), Is.EqualTo("7.5"));
        }

        [Test]
        public void ProcessParamReportsRefuseADateTheyCannotRead()
        {
            string message;
            // An unreadable date or year makes the service answer with status 500. message is
            // overwritten by each call, so only the year report's text is checked for format.
            Assert.That(Refused("ProcessParamDailyReport1Query?queryDate=" + Q("5th of May"), out message), Is.EqualTo(HttpStatusCode.InternalServerError));
            Assert.That(Refused("ProcessParamYearReport3Query?queryYear=20x1", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
            Assert.That(message, Does.Contain("format"));
        }

        [Test]
        public void WaterQualityReportComparesTheWellWithTheOutletPoolHourByHour()
        {
            // Both stations share type 8310; the second Station call rewrites that type and leaves
            // station 8310 in place.
            Station(8310, 8310, "水质站8310", "集水井");
            Station(8311, 8310, "水质站8310", "出水池");
            Sensor(8312, 8310, QualityType, "集水井COD", "COD");
            // Only the pool's COD sensor has limits, and its upper limit 50 is what the report
            // shows as the standard bz_cod.
            Sensor(8313, 8311, QualityType, "出水池COD", "COD", 0, 50);
            Sensor(8314, 8311, FlowType, "出水池流量", "FLOW");
            // Well COD readings of 40 and 44 in hour 2 average to 42, and the pool's single 20
            // stays 20. The pool's flow totalizer goes from 100 to 160, a rise of 60. No TOC
            // sensor exists, so js_toc is 0.
            His(8312, "2033-07-08 02:10", 40);
            His(8312, "2033-07-08 02:50", 44);
            His(8313, "2033-07-08 02:30", 20);
            His(8314, "2033-07-08 02:00", 100);
            His(8314, "2033-07-08 02:40", 160);
            JArray rows = (JArray)Get("WaterQualityReportQuery?queryDate=2033-07-08");
            // There is one row, because only hour 2 has readings.
            Assert.That(rows.Count, Is.EqualTo(1));
            // The well's and the pool's hour averages, the pool's flow over the hour, its limit as the standard.
            Assert.That(new[] { "time", "js_cod", "cs_cod", "bz_cod", "cs_flow", "js_toc" }.Select(f => (string)rows[0][f]),
                Is.EqualTo(new[] { "2:00", "42", "20", "50", "60", "0" }));

            ISheet sheet = Export("ExportWaterQualityReport?queryDate=2033-07-08", "实时数据对比分析报表_2033-07-08.xls");
            Assert.That(Cell(sheet, 3, 1), Is.EqualTo("日期：2033-07-08"));
            // Row 8 holds the hour, standard, well COD, pool COD and flow in columns 1, 3, 11, 19
            // and 25, and row 3 holds the date.
            Assert.That(new[] { 1, 3, 11, 19, 25 }.Select(c => Cell(sheet, 8, c)), Is.EqualTo(new[] { "2:00", "50", "42", "20", "60" }));

            string message;
            // Month 13, day 40 cannot be parsed, so the query answers with status 500.
            Assert.That(Refused("WaterQualityReportQuery?queryDate=2033-13-40", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        /// <summary>A machine's run hours in one hour of a day of equipment report n.</summary>
        private static void EquRun(int report, string day, int hour, params object[] columnValues)
        {
            // columnValues alternate column name and value. For (col13, 0.75, col20, 0.5) the loop
            // builds ", col13, col20" and ", @p3, @p4", numbering after the three fixed
            // parameters.
            string columns = "", values = "";
            for (int i = 0; i < columnValues.Length; i += 2)
            {
                columns += ", " + columnValues[i];
                values += ", @p" + (3 + i / 2);
            }
            // The arguments are report, date and hour, followed by only the odd-position items
            // (the values), matching @p3 onward. The column names themselves are spliced into the
            // SQL text.
            WorkflowData.Execute("INSERT INTO EquRunReport (ReportNo, RunDate, RunHour" + columns + ") VALUES (@p0, @p1, @p2" + values + ")",
                new object[] { report, DateTime.Parse(day), hour }.Concat(columnValues.Where((v, i) => i % 2 == 1)).ToArray());
        }

        /// <summary>Each equipment report: a machine's hours by hour of the day, by day of the month,
        /// by month of the year (the report's procedures), and in the day's export.</summary>
        [TestCase(1, "col16", "chenShaJi1", 17, "示例水厂设备运行日报表-1")]
        [TestCase(2, "col25", "yangHuaGouTuiJinQi13", 26, "示例水厂设备运行日报表-2")]
        [TestCase(3, "col15", "yangHuaGouZhouLiuFengJi1", 16, "示范园区污水处理厂设备运行日报表-3")]
        [TestCase(4, "col02", "wuNiLuoGanBeng1", 3, "示范园区污水处理厂设备运行日报表-4")]
        [TestCase(5, "col04", "dGuFengJi1", 5, "天津生态城污水处理厂设备运行日报表-5")]
        public void EquipmentReportsSumTheRunHoursAndExportTheDay(int report, string column, string field, int cell, string title)
        {
            // The date is built as 2033-0n-03, which holds for report numbers one through nine.
            string day = "2033-0" + report + "-03";
            // Day 3 gets 1.0 at hour 0 and 0.5 at hour 5, and day 4 gets 0.25 at hour 1. Day
            // report: 1 and 0.5, total 1.5. Month: 1.5 and 0.25, total 1.75. Year: month n with
            // 1.75.
            EquRun(report, day, 0, column, 1.0);
            EquRun(report, day, 5, column, 0.5);
            EquRun(report, "2033-0" + report + "-04", 1, column, 0.25);
            JArray hours = (JArray)Get("EquRunDayReport" + report + "?queryDate=" + day);
            Assert.That(hours.Select(r => (string)r["time"] + "=" + (string)r[field]), Is.EqualTo(new[] { "00:00=1", "05:00=0.5", "合计=1.5" }));
            JArray days = (JArray)Get("EquRunMonthReport" + report + "?queryMonth=2033-0" + report);
            Assert.That(days.Select(r => (string)r["time"] + "=" + (string)r[field]), Is.EqualTo(new[] { "3=1.5", "4=0.25", "合计=1.75" }));
            JArray months = (JArray)Get("EquRunYearReport" + report + "?queryYear=2033");
            Assert.That(months.Select(r => (string)r["time"] + "=" + (string)r[field]), Is.EqualTo(new[] { report + "=1.75", "合计=1.75" }));

            // The title is on row 1, the date on row 3 and hour 00:00 on row 9. Across the cases,
            // the cell column is the col number plus one.
            ISheet sheet = Export("ExportEquRunReport" + report + "?reportType=day&time=" + day, title + "_" + day + ".xls");
            Assert.That(Cell(sheet, 1, 1), Is.EqualTo(title));
            Assert.That(Cell(sheet, 3, 1), Is.EqualTo("查询日期：" + day));
            Assert.That(Cell(sheet, 9, 1) + "=" + Cell(sheet, 9, cell), Is.EqualTo("00:00=1"));
        }

        [Test]
        public void EquipmentReportsKeepEachMachineInItsOwnField()
        {
            // Report 1's single row fills col13, col20 and col21, and report 2's fills col12 and
            // col13, so each value can turn up only in its own field or column.
            EquRun(1, "2034-01-02", 0, "col13", 0.75, "col20", 0.5, "col21", 0.25);
            EquRun(2, "2034-01-02", 0, "col12", 0.4, "col13", 0.6);
            // The year report's col20 and col21 are the two vortex blowers.
            JObject year = (JObject)Get("EquRunYearReport1?queryYear=2034")[0];
            Assert.That(new[] { (string)year["xuanGuFengJi1"], (string)year["xuanGuFengJi2"] }, Is.EqualTo(new[] { "0.5", "0.25" }));
            // The exports write the X conveyor (report 1) and the twelfth aerator (report 2) in their columns.
            ISheet sheet = Export("ExportEquRunReport1?reportType=day&time=2034-01-02", "示例水厂设备运行日报表-1_2034-01-02.xls");
            // col13 of report 1 lands in column 14, following the col-number-plus-one layout.
            Assert.That(Cell(sheet, 9, 14), Is.EqualTo("0.75"));
            // The month export takes the 月报表 file name and puts report 2's col12 and col13 in
            // columns 13 and 14 of row 9.
            sheet = Export("ExportEquRunReport2?reportType=month&time=2034-01", "示例水厂设备运行月报表-2_2034-01.xls");
            Assert.That(new[] { Cell(sheet, 9, 13), Cell(sheet, 9, 14) }, Is.EqualTo(new[] { "0.4", "0.6" }));

            string message;
            // A year that is not a number and a month without its month part are both refused with
            // 500.
            Assert.That(Refused("EquRunYearReport1?queryYear=next", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
            Assert.That(Refused("EquRunMonthReport1?queryMonth=2034", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        [Test]
        public void EquipmentRunParametersFillTheTemplatesPlaceholders()
        {
            // Labels and values are stored as text against one date; 其它 is not among the template
            // cells checked below.
            foreach (var p in new[] { new[] { "进水流量", "123.5" }, new[] { "耗电量", "88" }, new[] { "其它", "1" } })
                WorkflowData.Execute("INSERT INTO EquRunParam (QueryDate, colName, colValue) VALUES (@p0, @p1, @p2)", new DateTime(2034, 5, 6), p[0], p[1]);
            JArray items = (JArray)Get("EquRunParamReport?queryDate=2034-05-06");
            // The items are expected in insertion order, each as lablName and lablValue.
            Assert.That(items.Select(i => (string)i["lablName"] + "=" + (string)i["lablValue"]), Is.EqualTo(new[] { "进水流量=123.5", "耗电量=88", "其它=1" }));
            ISheet sheet = Export("ExportEquRunParam?queryDate=2034-05-06", "污水厂设备运行参数报表_2034-05-06.xls");
            // {进水流量} and {耗电量} take their values, {出水流量} (no such value) is left blank; the date goes in L2.
            Assert.That(new[] { Cell(sheet, 3, 2), Cell(sheet, 6, 2), Cell(sheet, 3, 4), Cell(sheet, 1, 11) }, Is.EqualTo(new[] { "123.5", "88", "", "2034-05-06" }));

            string message;
            // someday cannot be parsed as a date.
            Assert.That(Refused("EquRunParamReport?queryDate=someday", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        private static void PumpHour(string type, string day, int hour, double pump1, double pump2, double drain, double power)
        {
            // col01 and col02 take the two pumps' run hours, col03 to col05 are 0, col06 is water
            // drained and col07 is power. The reports show them as b1, b2, csl and bgl.
            WorkflowData.Execute("INSERT INTO PumpRunReport (PumpType, RunDate, RunHour, col01, col02, col03, col04, col05, col06, col07) VALUES (@p0, @p1, @p2, @p3, @p4, 0, 0, 0, @p5, @p6)",
                type, DateTime.Parse(day), hour, pump1, pump2, drain, power);
        }

        [Test]
        public void PumpRunReportsSumTheStationsHoursByDayMonthAndYear()
        {
            // Hours 0 to 2 of the 7th have pumps at 1 and 0.5, 30 drained and 12 power. One hour
            // of the next month has 0.5, 0, 10 and 5. Day: b1 is 1 per hour (3 in all) and csl is
            // 30 (90). Month: b2 = 3 × 0.5 = 1.5 and bgl = 3 × 12 = 36. Year: 90 in June, 10 in
            // July, 100 together.
            for (int h = 0; h < 3; h++)
                PumpHour("bx8", "2034-06-07", h, 1, 0.5, 30, 12);
            PumpHour("bx8", "2034-07-01", 4, 0.5, 0, 10, 5);
            JArray day = (JArray)Get("PumpRunDailyReportQuery?pumpType=bx8&queryDate=2034-06-07");
            Assert.That(day.Select(r => (string)r["time"] + ":" + (string)r["b1"] + "/" + (string)r["csl"]), Is.EqualTo(new[] { "00:00:1/30", "01:00:1/30", "02:00:1/30", "合计:3/90" }));
            JArray month = (JArray)Get("PumpRunMonthReportQuery?pumpType=bx8&queryMonth=2034-06");
            Assert.That(month.Select(r => (string)r["time"] + ":" + (string)r["b2"] + "/" + (string)r["bgl"]), Is.EqualTo(new[] { "7:1.5/36", "合计:1.5/36" }));
            JArray year = (JArray)Get("PumpRunYearReportQuery?pumpType=bx8&queryYear=2034");
            Assert.That(year.Select(r => (string)r["time"] + ":" + (string)r["csl"]), Is.EqualTo(new[] { "6:90", "7:10", "合计:100" }));

            // Row 8 holds month 7 and its drained 10 in column 7.
            ISheet sheet = Export("ExportPumpRunReport?pumpType=bx8&reportType=year&time=2034", "bx8泵站年运行报表_2034.xls");
            Assert.That(new[] { Cell(sheet, 1, 1), Cell(sheet, 3, 1), Cell(sheet, 8, 1), Cell(sheet, 8, 7) }, Is.EqualTo(new[] { "bx8泵站年运行报表", "查询年份：2034", "7", "10" }));

            string message;
            // A month given without its month part is refused.
            Assert.That(Refused("PumpRunMonthReportQuery?pumpType=bx8&queryMonth=2034", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        [Test]
        public void PumpStartsAndStopsCountEachPumpAndWorkOutARunThatHasNotStopped()
        {
            // Pump 1 has a complete run with stored hours, drain and power. Pump 2 has only a
            // start at 01:00 and no stop.
            WorkflowData.Execute("INSERT INTO PumpState (PumpType, PumpNo, StartTime, StartLevel, StopTime, StopLevel, RunHours, Drain, Power) VALUES ('bx9', 1, @p0, 2.5, @p1, 1.0, 2, 60, 24)",
                new DateTime(2034, 8, 1, 0, 0, 0), new DateTime(2034, 8, 1, 2, 0, 0));
            WorkflowData.Execute("INSERT INTO PumpState (PumpType, PumpNo, StartTime, StartLevel) VALUES ('bx9', 2, @p0, 2.1)", new DateTime(2034, 8, 1, 1, 0, 0));
            // Pump 2's open run covers hours 1 and 2: 0.5 + 0.5 = 1.0 hours. Each of those hours'
            // 30 drained is split by run hours, 0.5 / 1.5 of 30 = 10, so pump 2's share is 20 in
            // all.
            for (int h = 0; h < 3; h++)
                PumpHour("bx9", "2034-08-01", h, 1, 0.5, 30, 12);
            JArray rows = (JArray)Get("PumpOpenToStopReportQuery?pumpType=bx9&begin=2034-08-01&end=2034-08-01");
            // Each pump gets a summary row (empty times, with count, hours and drain as text in
            // bcts) followed by its runs. A stored run is shown as stored, and a computed one as
            // 1.0 and 20.000.
            Assert.That(rows.Select(r => (string)r["bh"] + "|" + (string)r["kbsj"] + "|" + (string)r["tbsj"] + "|" + (string)r["bcts"] + "|" + (string)r["bcpsl"]), Is.EqualTo(new[]
            {
                "1号泵||当前1次，2小时，60Km³||",
                "1号泵|2034-08-01 00:00:00|2034-08-01 02:00:00|2|60",
                // Pump 2 has not stopped: its hours and its share of the water pumped since 01:00 come from the day report.
                "2号泵||当前1次，1.0小时，20.000Km³||",
                "2号泵|2034-08-01 01:00:00||1.0|20.000",
            }));
            // The file name carries no date. Row 2 holds the range, and row 7 holds pump 1's run,
            // with its start in column 2 and drain 60 in column 7.
            ISheet sheet = Export("ExportPumpOpenToStopReport?pumpType=bx9&begin=2034-08-01&end=2034-08-01", "bx9泵站开停泵状态一览.xls");
            Assert.That(new[] { Cell(sheet, 1, 1), Cell(sheet, 2, 1), Cell(sheet, 7, 2), Cell(sheet, 7, 7) }, Is.EqualTo(new[] { "bx9泵站开停泵状态一览", "2034-08-01到2034-08-01", "2034-08-01 00:00:00", "60" }));

            string message;
            // A begin date that cannot be parsed is refused.
            Assert.That(Refused("PumpOpenToStopReportQuery?pumpType=bx9&begin=first&end=2034-08-01", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        private static void RealTime(int sensor, DateTime time, double value)
        {
            // Deleting before inserting keeps a single current value per sensor.
            WorkflowData.Execute("DELETE FROM SensorRealTime WHERE SensorID = @p0", sensor);
            WorkflowData.Execute("INSERT INTO SensorRealTime (SensorID, LastTime, LastValue) VALUES (@p0, @p1, @p2)", sensor, time, value);
        }

        [Test]
        public void RealTimeScadaFlagsReadingsOutOfLimitsAndLateOnes()
        {
            Station(8320, 8320, "泵站8320", "一号站");
            Station(8321, 8320, "泵站8320", "二号站");
            SensorType(8320, "压力", "MPa");
            Sensor(8320, 8320, 8320, "1#压力", "P1", 0.2, 0.5);
            Sensor(8321, 8320, 8320, "2#压力", "P2", 0.2, 0.5);
            Sensor(8322, 8321, 8320, "3#压力", "P3", 0.2, 0.5);
            // Only 2#压力 gets a Delay. Its last reading is two hours old and is expected to fall
            // outside that delay, while the other two readings are fresh.
            WorkflowData.Execute("UPDATE Sensor SET Delay = 10 WHERE ID = 8321");
            // All three sensors share limits of 0.2 to 0.5: 0.1 is under, 0.3 is within but late,
            // and 0.8 is over.
            RealTime(8320, DateTime.Now, 0.1);
            RealTime(8321, DateTime.Now.AddHours(-2), 0.3);
            RealTime(8322, DateTime.Now, 0.8);
            // Below the low limit 1, above the high limit 2, not heard from within its delay 3.
            JObject all = (JObject)Get("GetRealTimeScada?category=" + Q("泵站8320"));
            Assert.That(all["stationItemList"].Select(st => (string)st["stationName"] + ":" + string.Join(",", st["sensorItemList"].Select(x => (string)x["sensorName"] + "=" + (int)x["alarm"]))),
                Is.EqualTo(new[] { "一号站:1#压力=1,2#压力=3", "二号站:3#压力=2" }));
            JObject one = (JObject)Get("GetRealTimeScadaByStationids?stationids=8321");
            Assert.That((string)one["stationItemList"].Single()["stationName"], Is.EqualTo("二号站"));
            // This variant returns key/value pairs whose order is not fixed, hence the equivalence
            // check.
            JObject ex = (JObject)Get("GetRealtimeScadaDataExByStationTypeName?stationTypeName=" + Q("泵站8320"));
            Assert.That(ex["stationList"].Select(kv => (string)kv["Key"]["stationName"] + ":" + string.Join(",", kv["Value"].Select(x => (string)x["sensorName"] + "=" + (int)x["alarm"]))),
                Is.EquivalentTo(new[] { "一号站:1#压力=1,2#压力=3", "二号站:3#压力=2" }));
            // All three sensors share one type, so the category yields one class with three
            // sensors.
            JArray classes = (JArray)Get("GetClassByCategory?categorys=" + Q("泵站8320"))["sensorClassResult"];
            Assert.That(classes[0]["list"].Select(c => (string)c["sensorType"] + ":" + c["sensorList"].Count()), Is.EqualTo(new[] { "压力:3" }));

            // An unknown category and an empty type name are not HTTP errors; each answers 200
            // with a message.
            Assert.That((string)Get("GetRealTimeScada?category=" + Q("无此类8320"))["message"], Is.EqualTo("查询结果为空"));
            Assert.That((string)Get("GetRealtimeScadaDataExByStationTypeName?stationTypeName=")["message"], Is.EqualTo("站点类型不能为空"));
        }

        [Test]
        public void WaterLevelsAreTheWaterBodiesLevelReadings()
        {
            // The station type is named 水体, and the station's name is expected back as sensorName.
            Station(8325, 8325, "水体", "静湖8325");
            SensorType(8325, "液位", "m");
            Sensor(8325, 8325, 8325, "静湖液位", "YW");
            RealTime(8325, new DateTime(2035, 1, 2, 3, 4, 5), 2.75);
            JToken level = ((JArray)Get("GetWaterLevels")).Single(l => (string)l["sensorName"] == "静湖8325");
            Assert.That((double)level["lastValue"], Is.EqualTo(2.75));
        }

        [Test]
        public void ScadaHistoryIsRawWithinADayAndHourlyOverLonger()
        {
            // Two readings fall inside hour 10 of the first day, and one falls two days later.
            Sensor(8330, Plant, QualityType, "历史测点", "H");
            His(8330, "2035-01-01 10:10", 1);
            His(8330, "2035-01-01 10:50", 2);
            His(8330, "2035-01-03 09:00", 5);
            // A range within one day returns raw readings with minPeriod mm; the later reading
            // lies outside.
            JObject day = (JObject)Get("GetHistoryScada?sensorID=8330&from=" + Q("2035-01-01 00:00:00") + "&to=" + Q("2035-01-01 23:59:59"));
            Assert.That((string)day["minPeriod"], Is.EqualTo("mm"));
            Assert.That(day["itemList"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 1.0, 2.0 }));
            // Over about three weeks, readings are averaged per hour with minPeriod hh, so hour 10
            // gives (1 + 2) / 2 = 1.5. valueTime is parsed with the invariant culture.
            JObject month = (JObject)Get("GetHistoryScada?sensorID=8330&from=2035-01-01&to=2035-01-20");
            Assert.That((string)month["minPeriod"], Is.EqualTo("hh"));
            Assert.That(month["itemList"].Select(i => DateTime.Parse((string)i["valueTime"], System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH") + "=" + (double)i["value"]),
                Is.EqualTo(new[] { "2035-01-01 10=1.5", "2035-01-03 09=5" }));
            // Unparsable dates answer 200 with success false rather than status 500.
            Assert.That((bool)Get("GetHistoryScada?sensorID=8330&from=yesterday&to=today")["success"], Is.False);
        }

        [Test]
        public void PressureAndQualityHistoriesReadTheMonitorStation()
        {
            // This is station 9 of type 8335. The pressure sensor has limits 0.1 to 0.6, and the
            // pH sensor has 6 to 9.
            Station(9, 8335, "监测站8335", "监测站9");
            SensorType(8335, "压力", "MPa");
            SensorType(8336, "pH", "");
            Sensor(8335, 9, 8335, "压力", "YL", 0.1, 0.6);
            Sensor(8336, 9, 8336, "pH", "PH", 6, 9);
            His(8335, "2035-02-01 08:15", 0.3);
            His(8335, "2035-02-01 09:15", 0.5);
            His(8335, "2035-02-02 08:15", 0.4);
            His(8336, "2035-02-01 08:15", 7.2);
            JObject pressure = (JObject)Get("GetHistoryYaLiMonitor?stationID=9&from=2035-02-01&to=2035-02-10");
            // Three pressure readings fall within the ten days, and unit and upper limit come from
            // the type and the sensor.
            Assert.That(new object[] { (string)pressure["unit"], (double)pressure["upLimit"], pressure["itemList"].Count() }, Is.EqualTo(new object[] { "MPa", 0.6, 3 }));
            // The same hour (8:00) of each day.
            JObject contrast = (JObject)Get("GetHistoryContrastYaLiMonitor?stationID=9&timePoint=8&from=2035-02-01&to=2035-02-10");
            // Only readings in hour 8 count: 0.3 on the 1st and 0.4 on the 2nd. The 0.5 at 09:15
            // is left out.
            Assert.That(contrast["itemList"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 0.3, 0.4 }));
            JObject quality = (JObject)Get("GetHistoryShuiZhiMonitor?stationID=9&zhibiao=pH&from=" + Q("2035-02-01 00:00") + "&to=" + Q("2035-02-01 23:00"));
            // Within one day the pH history is raw (mm), and the low limit 6 comes back with it.
            Assert.That(new object[] { (string)quality["minPeriod"], (double)quality["lowLimit"], (double)quality["itemList"].Single()["value"] }, Is.EqualTo(new object[] { "mm", 6.0, 7.2 }));

            // A missing station ID, a non-numeric time point and a missing start date each answer
            // 200 with their own message.
            Assert.That((string)Get("GetHistoryYaLiMonitor?stationID=&from=2035-02-01&to=2035-02-10")["message"], Is.EqualTo("没有传递站点ID"));
            Assert.That((string)Get("GetHistoryContrastYaLiMonitor?stationID=9&timePoint=noon&from=2035-02-01&to=2035-02-10")["message"], Is.EqualTo("时间点参数错误"));
            Assert.That((string)Get("GetHistoryShuiZhiMonitor?stationID=9&zhibiao=pH&from=&to=2035-02-10")["message"], Is.EqualTo("时间参数缺失"));
        }

        private static void Hour(int sensor, string time, double value, string table = "HourCacheData")
        {
            // Writes PT/PV rows to the hour cache by default, or to a named table such as one
            // day's HIS table.
            WorkflowData.Execute("INSERT INTO " + table + " (SensorID, PT, PV) VALUES (@p0, @p1, @p2)", sensor, DateTime.Parse(time), value);
        }

        /// <summary>District A840 (东区840) with a big meter (station 8340, 工业) on sensor 8340, the meter of
        /// green project G840, and the district's inlet flow meter (sensor 8341).</summary>
        private static void District()
        {
            // Clears the district's rows in all four tables before inserting, so every test that
            // needs the district can call this.
            WorkflowData.Execute("DELETE FROM 分区表 WHERE 分区编码 = 'A840'; DELETE FROM 绿化项目表 WHERE 编号 = 'G840'; DELETE FROM 绿化项目与大表关系表 WHERE 编号 = 'G840'; DELETE FROM 分区传感器对应表 WHERE 分区编码 = 'A840'");
            WorkflowData.Execute("INSERT INTO 分区表 (分区编码, 分区名称, 分区面积, 管道长度, 小区数量) VALUES ('A840', '东区840', 12.5, 30, 4)");
            // The district's OID is read back and stored, as text, as the big meter station's
            // DivisionID. With SubType 工业, that link is how the statistics below are expected to
            // find the meter under 工业 and 东区840.
            int oid = Convert.ToInt32(WorkflowData.Scalar("SELECT OID FROM 分区表 WHERE 分区编码 = 'A840'"));
            Station(8340, 8340, "大表", "大表8340");
            // StationNO M840 matches 水表编号 in the green-project relation, whose sensorid 8340 is
            // the meter's totalizer.
            WorkflowData.Execute("UPDATE Station SET SubType = '工业', DivisionID = @p0, StationNO = 'M840' WHERE ID = 8340", oid.ToString());
            Sensor(8340, 8340, FlowType, "累计流量", "LJ");
            // The inlet flow meter sits on the plant station, and the district knows it only
            // through 分区传感器对应表 as an inlet cumulative meter.
            Sensor(8341, Plant, FlowType, "东区进水", "JS");
            WorkflowData.Execute("INSERT INTO 绿化项目表 (编号, 项目名称, 分区编码, 绿化面积) VALUES ('G840', '绿化840', 'A840', 6.5)");
            WorkflowData.Execute("INSERT INTO 绿化项目与大表关系表 (编号, 水表编号, sensorid) VALUES ('G840', 'M840', 8340)");
            WorkflowData.Execute("INSERT INTO 分区传感器对应表 (分区编码, sensorID, sensorType, FlowType, 计量方位) VALUES ('A840', 8341, '流量计', '累计', '入口')");
        }

        [Test]
        public void WaterUseIsTheMetersRiseByUserTypeDistrictAndProject()
        {
            District();
            // Meter 8340 reads 100, 130 and 180 in the first three hours of the 1st and 200 at
            // midnight of the 2nd. The inlet reads 1000 and 1250 at the two midnights.
            Hour(8340, "2036-03-01 00:00", 100);
            Hour(8340, "2036-03-01 01:00", 130);
            Hour(8340, "2036-03-01 02:00", 180);
            Hour(8340, "2036-03-02 00:00", 200);
            Hour(8341, "2036-03-01 00:00", 1000);
            Hour(8341, "2036-03-02 00:00", 1250);
            Func<JToken, string> item = i => (string)i["statisName"] + ":" + (string)i["valueTime"] + "=" + (double)i["value"];
            // By user type and by district, a day's use is its last reading less its first. That
            // gives 180 − 100 = 80 on the 1st, and 0 on the 2nd, which has one reading.
            Assert.That(Get("GetUserWaterStatis?type=" + Q("用户类型") + "&from=2036-03-01&to=2036-03-03")["list"].Select(item), Is.EqualTo(new[] { "工业:2036/03/01=80", "工业:2036/03/02=0" }));
            Assert.That(Get("GetUserWaterStatis?type=" + Q("分区") + "&from=2036-03-01&to=2036-03-03")["list"].Select(item), Is.EqualTo(new[] { "东区840:2036/03/01=80", "东区840:2036/03/02=0" }));
            // The property and area totals take the rise over the whole range instead: 200 − 100 =
            // 100.
            Assert.That(((JArray)Get("GetBigMeterProperStatis?from=2036-03-01&to=2036-03-03")).Select(i => (string)i["statisName"] + "=" + (double)i["value"]), Is.EqualTo(new[] { "工业=100" }));
            Assert.That(((JArray)Get("GetAreaUseWaterStatis?from=2036-03-01&to=2036-03-03")).Select(i => (string)i["statisName"] + "=" + (double)i["value"]), Is.EqualTo(new[] { "东区840=100" }));
            Assert.That(((JArray)Get("GetAreaList")).Any(a => (string)a["areaCode"] == "A840" && (string)a["areaName"] == "东区840"));
            // Day by day over a month: each day's first reading less the next day's.
            JObject area = (JObject)Get("GetAreaWaterStatis?areaCode=A840&from=2036-03-01&to=2036-03-03");
            // The 1st's use is the 2nd's first reading less the 1st's first: 200 − 100 = 100. The
            // 2nd has no following day, so each list has one value, and the inlet gives 1250 −
            // 1000 = 250.
            Assert.That(area["pData"].Select(d => (string)d["statisName"] + ":" + string.Join(",", d["list"].Select(i => (double)i["value"]))), Is.EqualTo(new[] { "进水量:250", "用水量:100" }));
            JObject project = (JObject)Get("GetGreenProjectWaterStatis?areaCode=A840&from=2036-03-01&to=2036-03-03");
            Assert.That(project["pData"].Select(d => (string)d["statisName"] + ":" + string.Join(",", d["list"].Select(i => (string)i["valueTime"] + "=" + (double)i["value"]))),
                Is.EqualTo(new[] { "绿化840:2036-03-01 00:00:00=100" }));
            // Leakage: what went in less what the projects used.
            JToken leak = ((JArray)Get("GetLeakStatisticByRegion?startTime=2036-03-01&endTime=2036-03-03")).Single(r => (string)r["region"] == "东区840");
            // The rate is (250 − 100) / 250 × 100 = 60.
            Assert.That(new[] { (double)leak["supply"], (double)leak["usage"], (double)leak["rate"] }, Is.EqualTo(new[] { 250.0, 100, 60 }));

            string message;
            // An unparsable from date is refused with 500.
            Assert.That(Refused("GetAreaUseWaterStatis?from=soon&to=2036-03-03", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        [Test]
        public void BigMeterHoursComeFromTheDaysHistoryTables()
        {
            District();
            // The day's history table is HIS plus the date and is rebuilt on each run.
            WorkflowData.Execute("DROP TABLE IF EXISTS HIS20360405; CREATE TABLE HIS20360405 (SensorID int, PT datetime, PV float)");
            // Readings of 500, 520 and 560 in hours 8, 9 and 10 give the hourly differences 20 and
            // 40.
            Hour(8340, "2036-04-05 08:10", 500, "HIS20360405");
            Hour(8340, "2036-04-05 09:10", 520, "HIS20360405");
            Hour(8340, "2036-04-05 10:10", 560, "HIS20360405");
            JObject hours = (JObject)Get("GetBigMeterHourStatis?from=" + Q("2036-04-05 00:00:00") + "&to=" + Q("2036-04-05 23:00:00"));
            Assert.That((string)hours["minPeriod"], Is.EqualTo("hh"));
            Assert.That(hours["pData"].Single()["list"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 20.0, 40 }));
            // Over several days the hour cache is read instead: 25 − 10 = 15 on the 1st.
            Hour(8340, "2036-04-01 00:00", 10);
            Hour(8340, "2036-04-01 12:00", 25);
            JObject days = (JObject)Get("GetBigMeterHourStatis?from=2036-04-01&to=2036-04-03");
            Assert.That(days["pData"].Single()["list"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 15.0 }));
            // No history table for the day: no hours.
            Assert.That(Get("GetBigMeterHourStatis?from=" + Q("2036-04-09 00:00:00") + "&to=" + Q("2036-04-09 23:00:00"))["pData"], Is.Empty);
            // An unparsable end answers with success false.
            Assert.That((bool)Get("GetBigMeterHourStatis?from=2036-04-01&to=later")["success"], Is.False);
        }

        [Test]
        public void BigMeterHoursOverTwoDaysReadTheEndDaysTable()
        {
            District();
            WorkflowData.Execute("DROP TABLE IF EXISTS HIS20360407; CREATE TABLE HIS20360407 (SensorID int, PT datetime, PV float)");
            // Each day has its own table: 500 in the 7th's at 22:10 and 530 in the 8th's at 01:10.
            // The single expected value of 30 is their difference.
            WorkflowData.Execute("DROP TABLE IF EXISTS HIS20360408; CREATE TABLE HIS20360408 (SensorID int, PT datetime, PV float)");
            Hour(8340, "2036-04-07 22:10", 500, "HIS20360407");
            Hour(8340, "2036-04-08 01:10", 530, "HIS20360408");
            JObject hours = (JObject)Get("GetBigMeterHourStatis?from=" + Q("2036-04-07 22:00:00") + "&to=" + Q("2036-04-08 06:00:00"));
            Assert.That(hours["pData"].Single()["list"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 30.0 }));
        }

        [Test]
        public void AreaInformationCountsTheDistrictsMetersAndItsLastMonthsUse()
        {
            District();
            // A pressure meter is added for the district and is counted in yljCount. lljCount
            // counts inlet meter 8341, and tlyCount has none.
            WorkflowData.Execute("INSERT INTO 分区传感器对应表 (分区编码, sensorID, sensorType) VALUES ('A840', 8342, '压力计')");
            // Three midnights relative to today fall within the last month. They give 1040 − 1000
            // = 40 and 1100 − 1040 = 60, which is 100 in the 工业 water pie; the type pie counts the
            // one big meter.
            Hour(8340, DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd 00:00"), 1000);
            Hour(8340, DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd 00:00"), 1040);
            Hour(8340, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 00:00"), 1100);
            JObject info = (JObject)Get("GetAreaInformation?areaCode=A840");
            Assert.That((bool)info["success"], Is.True, (string)info["message"]);
            JToken data = info["data"];
            Assert.That(new[] { (string)data["areaName"], (string)data["lljCount"], (string)data["yljCount"], (string)data["tlyCount"] }, Is.EqualTo(new[] { "东区840", "1", "1", "0" }));
            Assert.That(data["typePieData"].Select(c => (string)c["category"] + "=" + (double)c["value"]), Is.EqualTo(new[] { "工业=1" }));
            Assert.That(data["waterPieData"].Select(c => (string)c["category"] + "=" + (double)c["value"]), Is.EqualTo(new[] { "工业=100" }));
            Assert.That(data["waterLineData"].Single()["list"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 40.0, 60 }));
        }

        [Test]
        public void GreenProjectsDayUseIsListedExportedAndSplitByHour()
        {
            District();
            // Use on the 1st is 180 − 100 = 80, and projectName 绿化 matches part of 绿化840.
            Hour(8340, "2036-05-01 00:00", 100);
            Hour(8340, "2036-05-01 01:00", 130);
            Hour(8340, "2036-05-01 02:00", 180);
            JToken use = ((JArray)Get("GetGreenProjectWaterUsage?area=A840&projectName=" + Q("绿化") + "&date=2036-05-01")).Single();
            Assert.That(new object[] { (string)use["area"], (string)use["projectName"], (double)use["greenArea"], (string)use["meterCode"], (double)use["usage"] },
                Is.EqualTo(new object[] { "东区840", "绿化840", 6.5, "M840", 80.0 }));
            Assert.That((JArray)Get("GetGreenProjectWaterUsage?area=A840&projectName=" + Q("无此项目") + "&date=2036-05-01"), Is.Empty);
            ISheet sheet = Export("ExportGreenProjectWaterUsage?area=A840&projectName=&date=2036-05-01", "非用户用水分布报表_2036-05-01.xls");
            // Row 4 is the first data row: index 1, district, project, green area, meter code and
            // use. Row 2 holds the date and the total.
            Assert.That(Enumerable.Range(0, 6).Select(c => Cell(sheet, 4, c)), Is.EqualTo(new[] { "1", "东区840", "绿化840", "6.5", "M840", "80" }));
            Assert.That(new[] { Cell(sheet, 2, 1), Cell(sheet, 2, 4) }, Is.EqualTo(new[] { "2036-05-01", "80" }));
            // The meter's use hour by hour.
            JObject hours = (JObject)Get("GetDayWaterUsage?sensorId=8340&date=2036-05-01");
            // Hour by hour the use is 130 − 100 = 30 and 180 − 130 = 50.
            Assert.That(hours["getMe"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 30.0, 50 }));
            // An empty sensorId answers with an error message under say.
            Assert.That((string)Get("GetDayWaterUsage?sensorId=&date=2036-05-01")["say"]["errMsg"], Is.EqualTo("sensorId不能为空"));
        }

        [Test]
        public void WaterCycleIsEachUserTypesDailyUseWithinTheHours()
        {
            // Station 10 of type 用户8345 carries the totalizer, with readings at 07:00, 09:00 and
            // 20:00.
            Station(10, 8345, "用户8345", "工业用户站");
            Sensor(8345, 10, FlowType, "累计流量", "LJ");
            His(8345, "2036-06-01 07:00", 10);
            His(8345, "2036-06-01 09:00", 16);
            His(8345, "2036-06-01 20:00", 40);
            // Only readings inside 06:00–10:00 count: 16 − 10 = 6. The 20:00 reading of 40 is
            // outside.
            JObject cycle = (JObject)Get("GetWaterCycleData?type=" + Q("用户类型") + "&dateFrom=2036-06-01&dateTo=2036-06-01&startTime=06:00&endTime=10:00");
            Assert.That(cycle["list"].Select(i => (string)i["statName"] + ":" + (string)i["category"] + "=" + (double)i["value"]), Is.EqualTo(new[] { "工业用户:2036/06/01=6" }));
        }

        [Test]
        public void ReclaimedWaterUseIsTheDailyRiseOfEachUsersMeter()
        {
            // Removes users whose codes start with XQ850- and the community row before reinserting
            // them.
            WorkflowData.Execute("DELETE FROM MA29 WHERE 用户编号 LIKE 'XQ850-%'; DELETE FROM 小区编码对应表 WHERE 小区编号 = 'XQ850'");
            // The users' codes begin with community number XQ850, through which xqName 小区850 is
            // expected to find them; one user is open and one is not.
            WorkflowData.Execute("INSERT INTO MA29 (用户编号, 用户名称, 使用状态) VALUES ('XQ850-0101', '用户850', '已开通'), ('XQ850-0102', '用户851', '未开通')");
            WorkflowData.Execute("INSERT INTO 小区编码对应表 (小区编号, 小区名称) VALUES ('XQ850', '小区850')");
            // User 0101's first readings are 100, 110 and 125 on the 1st to the 3rd; the 103 at
            // 20:00 is not a day's first. User 0102's are 50, 51 and 53.
            foreach (var r in new[] { new object[] { "XQ850-0101", 100, "2036-07-01 08:00" }, new object[] { "XQ850-0101", 103, "2036-07-01 20:00" },
                new object[] { "XQ850-0101", 110, "2036-07-02 08:00" }, new object[] { "XQ850-0101", 125, "2036-07-03 09:00" },
                new object[] { "XQ850-0102", 50, "2036-07-01 08:00" }, new object[] { "XQ850-0102", 51, "2036-07-02 08:00" }, new object[] { "XQ850-0102", 53, "2036-07-03 08:00" } })
                WorkflowData.Execute("INSERT INTO WASTEWATER_HB (用户编号, 累计流量, 采集时间) VALUES (@p0, @p1, @p2)", r[0], r[1], DateTime.Parse((string)r[2]));
            // Each day's use is the next day's first reading less the day's first.
            JArray open = (JArray)Get("GetWaterUsageAlarm?state=" + Q("已开通") + "&xqName=" + Q("小区850") + "&start=2036-07-01&end=2036-07-10");
            // For the open user: 110 − 100 = 10 and 125 − 110 = 15. The 3rd has no following day,
            // so it has no entry.
            Assert.That(open.Select(a => (string)a["userName"] + ":" + (string)a["date"] + "=" + (double)a["usage"]), Is.EqualTo(new[] { "用户850:2036-07-01=10", "用户850:2036-07-02=15" }));
            // Users not yet open are compared with their day before.
            JArray closed = (JArray)Get("GetWaterUsageAlarm?state=" + Q("未开通") + "&xqName=" + Q("小区850") + "&start=2036-07-01&end=2036-07-10");
            // For the closed user: 51 − 50 = 1 and 53 − 51 = 2. hisusage is the previous day's
            // use: 1 for the 2nd, and −1 for the 1st, which has no day before.
            Assert.That(closed.Select(a => (string)a["date"] + "=" + (double)a["usage"] + "/" + (double)a["hisusage"]), Is.EqualTo(new[] { "2036-07-01=1/-1", "2036-07-02=2/1" }));
            Assert.That(((JArray)Get("GetCommunityNameList")).Select(n => (string)n), Does.Contain("小区850"));
        }

        [Test]
        public void FinishedReclaimedWaterOrdersSetTheUsersState()
        {
            string message;
            // Nothing to update: the job says so.
            Assert.That(Refused("UpdateUserStateByKFGD", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
            // Users link to service events by 房间编号, and events link to flows by 事件编号 in 工单流程状态表.
            WorkflowData.Execute("INSERT INTO MA29 (用户编号, 用户名称, 使用状态) VALUES ('XQ860-0101', '用户860', '未开通'), ('XQ860-0102', '用户861', '已开通'), ('XQ860-0103', '用户862', '未开通')");
            WorkflowData.Execute("INSERT INTO 客服事件表 (事件编号, 房间编号, 事件状态) VALUES ('E860', 'XQ860-0101', '已处理'), ('E861', 'XQ860-0102', '已处理'), ('E862', 'XQ860-0103', '处理中')");
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称) VALUES ('E860', 'W860', '再生水开通'), ('E861', 'W861', '再生水关停'), ('E862', 'W862', '再生水开通')");
            using (var response = Site.Send("GET", Service + "UpdateUserStateByKFGD"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK));
            // A handled 再生水开通 event opens user 0101, and a handled 再生水关停 event closes 0102. User
            // 0103's event is still 处理中, so it stays 未开通.
            Assert.That(Enumerable.Range(1, 3).Select(i => (string)WorkflowData.Scalar("SELECT 使用状态 FROM MA29 WHERE 用户编号 = @p0", "XQ860-010" + i)), Is.EqualTo(new[] { "已开通", "未开通", "未开通" }));
        }

        [Test]
        public void WaterQualityChecksGiveEachPointsLatestCheckAndCountTheExceedances()
        {
            // The manual query lists PointType 0, and the online query lists PointType 1.
            WorkflowData.Execute("INSERT INTO WaterMonitorPoint (GisCode, Name, WaterBody, X, Y, PointType) VALUES ('G870', '手测点870', '静湖', 1, 2, 0), ('G871', '在线点871', '静湖', 3, 4, 1)");
            // IDs are assigned by the table and read back by GIS code.
            int manual = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM WaterMonitorPoint WHERE GisCode = 'G870'"));
            int online = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM WaterMonitorPoint WHERE GisCode = 'G871'"));
            WorkflowData.Execute("INSERT INTO WaterMonitorData (PointID, CheckTime, PH, UDO, COD, BOD5, NH3) VALUES (@p0, @p1, 7, 5, 10, 1, 0.5)", manual, new DateTime(2036, 8, 1));
            // The latest check: pH, dissolved oxygen, COD and ammonia out of their limits, BOD5 within.
            WorkflowData.Execute("INSERT INTO WaterMonitorData (PointID, CheckTime, PH, UDO, COD, BOD5, NH3) VALUES (@p0, @p1, 5.5, 2, 40, 5, 2)", manual, new DateTime(2036, 8, 2));
            WorkflowData.Execute("INSERT INTO WaterMonitorData (PointID, CheckTime, TOC, SS, 硝氮) VALUES (@p0, @p1, 12.5, 8, 0.7)", online, new DateTime(2036, 8, 2, 10, 30, 0));
            JToken m = ((JArray)Get("QueryManualTestWaterData")).Single(p => (string)p["gisCode"] == "G870");
            // Only the latest check is shown. Its date comes without time, and ph comes as the
            // text 5.5.
            Assert.That(new object[] { (string)m["checkTime"], (string)m["ph"], (int)m["level"] }, Is.EqualTo(new object[] { "2036-08-02", "5.5", 4 }));
            JToken o = ((JArray)Get("QueryRealMonitorWaterData")).Single(p => (string)p["gisCode"] == "G871");
            // Online points show their time to the second, and 硝氮 comes out as xd.
            Assert.That(new[] { (string)o["checkTime"], (string)o["toc"], (string)o["ss"], (string)o["xd"] }, Is.EqualTo(new[] { "2036-08-02 10:30:00", "12.5", "8", "0.7" }));
        }

        private static void Event(string no, string address, string coordinates, string kind, string state, DateTime time)
        {
            // One time serves as both call time and report time, through @p5 used twice.
            WorkflowData.Execute("INSERT INTO 客服事件表 (事件编号, 地址, 坐标, 工单类别, 事件状态, 来电时间, 上报时间) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p5)", no, address, coordinates, kind, state, time);
        }

        [Test]
        public void HotlineEventsAreCountedByKindOrState()
        {
            Event("E870", "东路1号", null, "漏水870", "已处理", new DateTime(2037, 1, 5));
            Event("E871", "东路2号", null, "漏水870", "处理中", new DateTime(2037, 1, 6));
            Event("E872", "东路3号", null, "咨询870", "已处理", new DateTime(2037, 1, 7));
            Event("E873", "东路4号", null, "咨询870", "已处理", new DateTime(2037, 3, 1));
            Func<JToken, string> item = i => (string)i["statisName"] + "=" + (int)i["value"];
            // Only January's three events count; the March one is outside. Equivalence, because
            // group order is not fixed.
            Assert.That(Get("GetHotlineStatisResult?type=" + Q("事件类型") + "&from=2037-01-01&to=2037-02-01")["list"].Select(item), Is.EquivalentTo(new[] { "漏水870=2", "咨询870=1" }));
            Assert.That(Get("GetHotlineStatisResult?type=" + Q("事件状态") + "&from=2037-01-01&to=2037-02-01")["list"].Select(item), Is.EquivalentTo(new[] { "已处理=2", "处理中=1" }));
            string message;
            // A from value containing quotes is refused with 500 and a message naming illegal
            // characters (非法字符).
            Assert.That(Refused("GetHotlineStatisResult?type=x&from=" + Q("2037-01-01' or '1'='1") + "&to=2037-02-01", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
            Assert.That(message, Does.Contain("非法字符"));
        }

        [Test]
        public void PatrolEventsOfTheHotlinesFlowsCarryTheirFormsKindAndMatter()
        {
            // The form tables are rebuilt each run. The configuration rows tie both flows to event
            // 客服事件 and to their form tables.
            WorkflowData.Execute("DROP TABLE IF EXISTS 维修单875; CREATE TABLE 维修单875 (工单编号 nvarchar(50), 具体类别 nvarchar(50), 具体事项 nvarchar(50))");
            WorkflowData.Execute("DROP TABLE IF EXISTS 咨询单875; CREATE TABLE 咨询单875 (工单编号 nvarchar(50))");
            WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES ('客服事件', '维修875'), ('客服事件', '咨询875')");
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 表名) VALUES ('维修875', '维修单875'), ('咨询875', '咨询单875')");
            // The two repair forms share category 管道, with matters 漏水 and 爆管; the consult form has
            // neither column.
            WorkflowData.Execute("INSERT INTO 维修单875 (工单编号, 具体类别, 具体事项) VALUES ('W875', '管道', '漏水'), ('W876', '管道', '爆管')");
            WorkflowData.Execute("INSERT INTO 咨询单875 (工单编号) VALUES ('W877')");
            Event("E875", "西路1号", "100.5,200.25", "维修", "已处理", new DateTime(2037, 4, 5));
            Event("E876", "西路2号", null, "维修", "已处理", new DateTime(2037, 4, 6));
            Event("E877", "西路3号", "300,400", "咨询", "已处理", new DateTime(2037, 4, 7));
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称) VALUES ('E875', 'W875', '维修875'), ('E876', 'W876', '维修875'), ('E877', 'W877', '咨询875')");
            JArray types = (JArray)Get("GetPatrolEventsType");
            // Only names ending in 875 are compared, since other configured flows are listed too.
            // Categories and matters are joined with commas and are empty for the consult flow.
            Assert.That(types.Where(t => ((string)t["eventType"]).EndsWith("875")).Select(t => (string)t["eventType"] + ":" + string.Join(",", t["specificType"]) + ":" + string.Join(",", t["specificMatter"])),
                Is.EquivalentTo(new[] { "维修875:管道:漏水,爆管", "咨询875::" }));
            // Events with a place: the one without coordinates is left out.
            JArray events = (JArray)Get("GetPatrolEvents?startTime=2037-04-01&endTime=2037-05-01&eventType=" + Q("维修875") + "&specificType=" + Q("管道") + "&specificMatter=");
            // The coordinate text 100.5,200.25 becomes geometry x and y.
            Assert.That(events.Select(e => (string)e["id"] + ":" + (string)e["specificMatter"] + "@" + (double)e["geometry"]["x"] + "," + (double)e["geometry"]["y"]), Is.EqualTo(new[] { "E875:漏水@100.5,200.25" }));
            // 爆管 belongs only to E876, which has no coordinates, so nothing is returned.
            Assert.That((JArray)Get("GetPatrolEvents?startTime=2037-04-01&endTime=2037-05-01&eventType=&specificType=&specificMatter=" + Q("爆管")), Is.Empty);
        }

        [Test]
        public void ComplaintAddressesWithoutCoordinatesAreGeocodedThroughTheProxy()
        {
            // The address's BD-09 place as the map API gives it, and where the solution's transform puts it.
            double bdLon = 114.0065, bdLat = 30.006, lon, lat, y, x;
            // The expected place is worked out with the same conversion classes, BD-09 to WGS84
            // and then the forward projection, which gives y before x.
            CityServer.Lawer.CivCoorTrans.supportClasses.WGS84Convert.FromBaidu09(bdLon, bdLat, out lon, out lat);
            CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(lat, lon, out y, out x);
            Event("E880", "示例路880号", null, "漏水", "已处理", new DateTime(2037, 6, 1));
            Event("E881", "无名路881号", null, "漏水", "已处理", new DateTime(2037, 6, 2));
            Event("E882", "示例路880号", "1,2", "漏水", "已处理", new DateTime(2037, 6, 3));
            // A local stub answers geocoding requests from the dictionary, so only 示例路880号 is
            // known.
            using (var gateway = new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/"))
            {
                gateway.BaiduGeocoder(new System.Collections.Generic.Dictionary<string, System.Collections.Generic.KeyValuePair<double, double>>
                {
                    ["示例路880号"] = new System.Collections.Generic.KeyValuePair<double, double>(bdLon, bdLat),
                });
                using (var response = Site.Send("GET", Service + "KFEventXYFix?isAll=1"))
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK));
                // The stub records each request's query, which must carry the address, the key
                // parameter and the city.
                Assert.That(gateway.Received.Any(r => r["address"] == "示例路880号" && r["ak"] == "citykey" && r["city"] == "天津市"));
            }
            // The stored text is x then y, parsed with the invariant culture and compared within
            // 1e-6.
            double[] fixedAt = ((string)WorkflowData.Scalar("SELECT 坐标 FROM 客服事件表 WHERE 事件编号 = 'E880'")).Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Assert.That(fixedAt[0], Is.EqualTo(x).Within(1e-6));
            Assert.That(fixedAt[1], Is.EqualTo(y).Within(1e-6));
            // An address the map does not know stays without; one that had coordinates keeps them.
            Assert.That(WorkflowData.Scalar("SELECT 坐标 FROM 客服事件表 WHERE 事件编号 = 'E881'"), Is.EqualTo(DBNull.Value));
            Assert.That(WorkflowData.Scalar("SELECT 坐标 FROM 客服事件表 WHERE 事件编号 = 'E882'"), Is.EqualTo("1,2"));

            string message;
            // isAll must be numeric, so all is refused.
            Assert.That(Refused("KFEventXYFix?isAll=all", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        [Test]
        public void ArrearsAndUserListsFilterByTheKey()
        {
            // The remaining tests seed nothing and read rows already in the database; startRcd and
            // endRcd ask for records 0 through 9.
            JObject owing = (JObject)Get("GetArrearsUserListResult?key=" + Q("生态") + "&from=&to=&startRcd=0&endRcd=9");
            Assert.That(owing["list"].Select(u => (string)u["userCode"]), Is.EqualTo(new[] { "HXPQ0007", "XNPQ0001", "XNPQ0004" }));
            Assert.That((int)owing["total"], Is.EqualTo(3));
            // The districts' arrears are the sums of the users' in them.
            var sums = Get("GetArrearsUserListResult?key=&from=&to=&startRcd=0&endRcd=9")["list"]
                .GroupBy(u => (string)u["region"]).ToDictionary(g => g.Key, g => g.Sum(u => double.Parse((string)u["oweAmount"], System.Globalization.CultureInfo.InvariantCulture)));
            // Each district's sum of oweAmount, parsed with the invariant culture, must equal its
            // value in the statistics.
            Assert.That(Get("GetArrearsStatis?key=&from=&to=")["list"].ToDictionary(i => (string)i["statisName"], i => (double)i["value"]), Is.EquivalentTo(sums));
            JObject users = (JObject)Get("GetQueryUserListResult?key=" + Q("工业") + "&startRcd=0&endRcd=9");
            Assert.That(users["list"].Select(u => (string)u["userName"]), Is.EqualTo(new[] { "示例用户己" }));

            string message;
            // Leaving out key is refused with 500. A non-numeric startRcd is only required not to
            // answer 200.
            Assert.That(Refused("GetArrearsUserListResult?from=&to=&startRcd=0&endRcd=9", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
            Assert.That(Refused("GetQueryUserListResult?key=a&startRcd=first&endRcd=9", out message), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void DeviceHealthFiltersByMaintenanceAndGradesTheScore()
        {
            // Builds the query from the maintenance and level parts and maps each device to
            // code:level.
            Func<string, string[]> codes = query => Get("GetDeviceHealthInfo?deviceCode=&supplier=&" + query + "&startRcd=0&endRcd=9")["deviceHealthInfoList"].Select(d => (string)d["deviceCode"] + ":" + (string)d["level"]).ToArray();
            // More than one maintenance and at most two.
            Assert.That(codes("minMaintenance=1&maxMaintenance=2&level="), Is.EqualTo(new[] { "BH1001:一般" }));
            Assert.That(codes("minMaintenance=-1&maxMaintenance=-1&level=" + Q("良")), Is.EqualTo(new[] { "BH1007:良" }));
            Assert.That(codes("minMaintenance=-1&maxMaintenance=0&level="), Is.EqualTo(new[] { "BH1007:良" }));
            string message;
            Assert.That(Refused("GetDeviceHealthInfo?deviceCode=&supplier=&minMaintenance=some&maxMaintenance=2&level=&startRcd=0&endRcd=9", out message), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void ProductionLogFiltersByTypeReporterContentAndDates()
        {
            // Log types are expected in this order.
            Assert.That(Get("GetLogTypeList")["logTypeList"].Select(t => (string)t), Is.EqualTo(new[] { "巡查日志", "值班日志" }));
            Func<string, string[]> log = query => Get("GetProductionLog?" + query + "&startRcd=0&endRcd=9")["logList"].Select(l => (string)l["reporter"]).ToArray();
            Assert.That(log("logType=" + Q("巡查日志") + "&reporter=&key=&dateFrom=&dateTo="), Is.EqualTo(new[] { "测试员甲", "测试员丙" }));
            Assert.That(log("logType=&reporter=" + Q("丁") + "&key=&dateFrom=&dateTo="), Is.EqualTo(new[] { "测试员丁" }));
            Assert.That(log("logType=&reporter=&key=" + Q("阀门") + "&dateFrom=&dateTo="), Is.EqualTo(new[] { "测试员丙" }));
            // After the start (the entry at 10:00 itself is left out) up to the whole end day.
            Assert.That(log("logType=&reporter=&key=&dateFrom=" + Q("2016-8-1 10:00:00") + "&dateTo=2016-8-4"), Is.EqualTo(new[] { "测试员乙", "测试员丙", "测试员丁" }));
            string message;
            // A non-numeric endRcd is refused.
            Assert.That(Refused("GetProductionLog?logType=&reporter=&key=&dateFrom=&dateTo=&startRcd=0&endRcd=last", out message), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void AlarmsAreListedAndTheirHistoryFiltered()
        {
            JObject now = (JObject)Get("GetAlarmInfo");
            Assert.That(now["alarmInfoList"].Select(a => (string)a["monitorPoint"]), Is.EqualTo(new[] { "出厂点", "清水池", "宜和澜岸总表" }));
            // Alarm times are parsed with the current culture and must not lie in the future.
            Assert.That(now["alarmInfoList"].All(a => DateTime.Parse((string)a["alarmTime"]) <= DateTime.Now));
            // Station 宜和 matches part of 宜和澜岸总表.
            Func<string, string[]> history = query => Get("GetAlarmHistoryInfo?" + query + "&startRcd=0&endRcd=9")["alarmInfoList"].Select(a => (string)a["id"]).ToArray();
            Assert.That(history("dateFrom=&dateTo=&station=&state=" + Q("已处理")), Is.EqualTo(new[] { "1", "2" }));
            Assert.That(history("dateFrom=2016-08-01&dateTo=2016-08-03&station=&state="), Is.EqualTo(new[] { "2" }));
            Assert.That(history("dateFrom=&dateTo=&station=" + Q("宜和") + "&state="), Is.EqualTo(new[] { "3" }));
            Assert.That(Get("GetSensorInfo?key=" + Q("总表"))["sensorList"].Select(x => (string)x["sensorId"]), Is.EqualTo(new[] { "3", "4" }));
            // The set operations answer with a bare JSON true.
            Assert.That((bool)Get("SetMarkProcessed?id=1"), Is.True);
            Assert.That((bool)Get("SetAlarmValue?id=1&uplimit=2&lowlimit=1"), Is.True);
            string message;
            Assert.That(Refused("GetAlarmHistoryInfo?dateFrom=&dateTo=&station=&state=&startRcd=one&endRcd=9", out message), Is.Not.EqualTo(HttpStatusCode.OK));
        }

        [Test]
        public void LeakMonitoringListsAlarmsAndTakesSettings()
        {
            // An empty time lists the alarms of sensors 1 and 8, and the given time lists none.
            Assert.That(((JArray)Get("GetLeakAlarm?time=")).Select(a => (int)a["setting"]["sensorID"]), Is.EqualTo(new[] { 1, 8 }));
            Assert.That((JArray)Get("GetLeakAlarm?time=" + Q("2016-06-01 09:00:00")), Is.Empty);
            Assert.That(((JArray)Get("GetLeakAlarmSettings?stationID=3")).Select(a => (int)a["stationID"]), Is.EqualTo(new[] { 3, 3 }));
            JObject added = (JObject)Get("AddLeakAlarmSetting?sensorID=5&sensorName=" + Q("瞬时流量") + "&stationID=2&stationName=" + Q("中生大道") + "&compareType=" + Q("大于") + "&compareValue=150.5&startTime=00:00&endTime=08:00");
            Assert.That(new object[] { (int)added["sensorID"], (int)added["stationID"], (double)added["compareValue"], (string)added["endTime"] }, Is.EqualTo(new object[] { 5, 2, 150.5, "08:00" }));
            // && stops after a false first answer, so the delete is called only once the mark has
            // succeeded.
            Assert.That((bool)Get("SetLeakAlarmBeenRead?id=1") && (bool)Get("DeleteLeakAlarmSetting?id=1"), Is.True);
            JToken sensor = ((JArray)Get("GetLeakSensors"))[0];
            // ssll.lastValue comes as text and is parsed with the invariant culture.
            Assert.That(double.Parse((string)sensor["ssll"]["lastValue"], System.Globalization.CultureInfo.InvariantCulture), Is.InRange(120, 170));
            string message;
            // A non-numeric stationID or compareValue is refused with 500.
            Assert.That(Refused("GetLeakAlarmSettings?stationID=east", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
            Assert.That(Refused("AddLeakAlarmSetting?sensorID=5&sensorName=a&stationID=2&stationName=b&compareType=c&compareValue=high&startTime=00:00&endTime=08:00", out message), Is.EqualTo(HttpStatusCode.InternalServerError));
        }

        [Test]
        public void MonitoringPointsOfTheSampleAreListed()
        {
            // Values are compared as text, so 9 must come back without decimals.
            Assert.That(Get("ShuiZhiMonitor")["list"].Select(i => (string)i["stationName"] + "=" + (string)i["ph"]["lastValue"]), Is.EqualTo(new[] { "生态城服务区1号=9", "凤凰小区=7", "中生大道3号站=8.1", "中新大道9号=6.6" }));
            Assert.That(Get("ShuiYaMonitor")["list"].Select(i => (string)i["yali"]["fAlarm"]), Is.EqualTo(new[] { "0", "-1", "1" }));
            Assert.That(Get("ShuiLiangMonitor")["list"].Select(i => (string)i["stationName"]), Is.EqualTo(new[] { "彩虹桥", "蓝晶小区", "加压泵站" }));
            // The pressure and quality station lists together hold eight stations.
            Assert.That(Get("GetYaLiMonitorStationList")["list"].Count() + Get("GetShuiZhiMonitorStationList")["list"].Count(), Is.EqualTo(8));
            // The monitoring points' category: six kinds of sensor, two points each.
            JToken points = Get("GetClassByCategory?categorys=" + Q("监测点"))["sensorClassResult"].Single();
            Assert.That(points["list"].Select(c => (string)c["sensorType"] + ":" + c["sensorList"].Count()), Is.EqualTo(new[] { "压力:2", "瞬流:2", "PH:2", "浊度:2", "余氯:2", "液位:2" }));
            // Both monitoring stations carry all six sensors.
            Assert.That(Get("GetRealTimeScada?category=" + Q("监测点"))["stationItemList"].Select(st => st["sensorItemList"].Count()), Is.EqualTo(new[] { 6, 6 }));
        }

        [Test]
        public void PatrolRepairAndComplaintStatisticsOfTheSampleAreListed()
        {
            // Against fixed rows, each rate is given to two decimals, and the sums over all
            // regions and suppliers are 23 and 173.
            Assert.That(((JArray)Get("GetPatrolMilesStatisticByMan?startTime=&endTime=")).Select(m => (double)m["rate"]), Is.EqualTo(new[] { 81.73, 89.66, 89.69, 82.42 }));
            Assert.That(((JArray)Get("GetPatrolAreasAndEquips?startTime=&endTime=")).Count, Is.EqualTo(4));
            Assert.That(((JArray)Get("GetPatrolEventStatisticByRegion?startTime=&endTime=&eventType=")).Sum(r => (int)r["eventCount"]), Is.EqualTo(23));
            Assert.That(((JArray)Get("GetRepairStatisticBySupplier?startTime=&endTime=&equipType=")).Sum(r => (int)r["repairCount"]), Is.EqualTo(173));
            Func<string, int> complaints = type => Get("GetComplaintStatisResult?type=" + Q(type) + "&from=&to=")["list"].Count();
            // Grouping by type, district and state yields 4, 6 and 5 groups.
            Assert.That(new[] { complaints("事件类型"), complaints("所属片区"), complaints("处理状态") }, Is.EqualTo(new[] { 4, 6, 5 }));
        }

        /// <summary>Users by type (three kinds) or district (six), and the reclaimed-water rate: by month over
        /// more than a month, else every third day.</summary>
        [TestCase("GetUserStatisByType", "用户分类", 3)]
        [TestCase("GetWaterRecoverStatis", "用户类型", 3)]
        public void UserStatisticsStepByMonthOrThreeDays(string operation, string byType, int types)
        {
            // Two months stepped by month (MM) give one entry per month and type: 2 × 3.
            JObject months = (JObject)Get(operation + "?type=" + Q(byType) + "&from=2016-01-01&to=2016-03-01");
            Assert.That((string)months["minPeriod"], Is.EqualTo("MM"));
            Assert.That(months["list"].Count(), Is.EqualTo(2 * types));
            JObject days = (JObject)Get(operation + "?type=" + Q("片区") + "&from=2016-01-01&to=2016-01-10");
            Assert.That((string)days["minPeriod"], Is.EqualTo("DD"));
            // Ten days stepped every third day (DD) by district: distinct times times six must
            // equal the entry count, and that count must be 18. So there are three steps, each
            // with all six districts.
            Assert.That(days["list"].Select(i => (string)i["valueTime"]).Distinct().Count() * 6, Is.EqualTo(days["list"].Count()).And.EqualTo(18));
            // An unparsable from gives success false rather than status 500.
            Assert.That((bool)Get(operation + "?type=x&from=someday&to=2016-01-10")["success"], Is.False);
        }

        [Test]
        public void ProcessParamReport1ReadsTheTemperatureAndAveragesEachSensorOverItsOwnReadings()
        {
            // Sensor 34 is added for the temperature. Sensor 11 (jc_ph) gets 7 and 8 on the 5th
            // and 6 on the 6th.
            Sensor(34, Plant, QualityType, "进厂温度", "WD");
            His(11, "2038-03-05 01:10", 7);
            His(11, "2038-03-05 02:10", 8);
            His(34, "2038-03-05 01:20", 12.5);
            His(11, "2038-03-06 01:10", 6);
            // The temperature is sensor 34; the hour and the day without a reading are left out of its average.
            JArray day = (JArray)Get("ProcessParamDailyReport1Query?queryDate=2038-03-05");
            // For jc_t, hour 1 has 12.5, hour 2 shows 0 for no reading, and the summary is 12.5,
            // not (12.5 + 0) / 2 = 6.25. jc_ph's summary is (7 + 8) / 2 = 7.5.
            Assert.That(day.Select(r => (string)r["jc_t"]), Is.EqualTo(new[] { "12.5", "0", "12.5" }));
            Assert.That((string)day.Last["jc_ph"], Is.EqualTo("7.5"));
            JArray days = (JArray)Get("ProcessParamMonthReport1Query?queryMonth=2038-03");
            // Day 5 has 12.5, day 6 has only a pH reading and so shows 0, and the summary is 12.5.
            Assert.That(days.Select(r => (string)r["jc_t"]), Is.EqualTo(new[] { "12.5", "0", "12.5" }));
            JArray months = (JArray)Get("ProcessParamYearReport1Query?queryYear=2038");
            // March and the year summary are both 12.5.
            Assert.That(months.Select(r => (string)r["jc_t"]), Is.EqualTo(new[] { "12.5", "12.5" }));
        }

        [Test]
        public void ProcessParamReport3AveragesEachSensorOverItsOwnReadings()
        {
            // Sensor 262 is report 3's jyj_yw2. It shares a day with 261 and also has a reading in
            // March.
            Sensor(262, Plant, QualityType, "测点262", "S262");
            His(261, "2039-01-05 01:10", 2);
            His(261, "2039-01-05 02:10", 4);
            His(262, "2039-01-05 01:10", 3);
            His(262, "2039-03-05 01:10", 5);
            JArray day = (JArray)Get("ProcessParamDailyReport3Query?queryDate=2039-01-05");
            // For the day summary, 261 averages 2 and 4 to 3, and 262 has only 3.
            Assert.That(new[] { (string)day.Last["jyj_yw1"], (string)day.Last["jyj_yw2"] }, Is.EqualTo(new[] { "3", "3" }));
            JArray months = (JArray)Get("ProcessParamYearReport3Query?queryYear=2039");
            // For the year summary, 261 has only January, so 3. 262 averages January's 3 and
            // March's 5 to 4, leaving out months without readings.
            Assert.That(new[] { (string)months.Last["jyj_yw1"], (string)months.Last["jyj_yw2"] }, Is.EqualTo(new[] { "3", "4" }));
        }

        [Test]
        public void PumpThatStoppedWithoutAStartTakesItsShareFromTheHoursBeforeTheDay()
        {
            // Both pumps stop at 01:00 on the 3rd with stored hours, drain and power, but neither
            // has a start.
            WorkflowData.Execute("INSERT INTO PumpState (PumpType, PumpNo, StopTime, StopLevel, RunHours, Drain, Power) VALUES ('bx6', 1, @p0, 1.0, 5, 100, 50), ('bx6', 2, @p0, 1.0, 4, 80, 40)",
                new DateTime(2034, 10, 3, 1, 0, 0));
            // Pump 1 is at 0 at 22:00 on the 1st and at 1 afterwards; pump 2 is at 1 in all four
            // hours.
            PumpHour("bx6", "2034-10-01", 22, 0, 1, 10, 5);
            PumpHour("bx6", "2034-10-01", 23, 1, 1, 20, 10);
            PumpHour("bx6", "2034-10-02", 22, 1, 1, 30, 15);
            PumpHour("bx6", "2034-10-02", 23, 1, 1, 40, 20);
            // Walking back from the 3rd: pump 1 ran since 10-01 23:00, pump 2 since before the first day with data.
            JArray rows = (JArray)Get("PumpOpenToStopReportQuery?pumpType=bx6&begin=2034-10-03&end=2034-10-03");
            // Only the runs that stopped at 01:00 on the 3rd are checked, by pump, drain and
            // power.
            Assert.That(rows.Where(r => (string)r["tbsj"] == "2034-10-03 01:00:00").Select(r => (string)r["bh"] + "|" + (double)r["bcpsl"] + "|" + (double)r["bcgl"]),
                Is.EqualTo(new[] { "1号泵|55|27.5", "2号泵|25|12.5" }));
        }

        [Test]
        public void PressureAndQualityHistoriesReadTheStationAskedFor()
        {
            // This second station has the same sensor types but other readings, so the answers
            // must follow the station ID in the query.
            Station(8337, 8337, "监测站8337", "监测站8337");
            SensorType(8335, "压力", "MPa");
            SensorType(8336, "pH", "");
            Sensor(8337, 8337, 8335, "压力", "YL", 0.1, 0.6);
            Sensor(8338, 8337, 8336, "pH", "PH", 6, 9);
            His(8337, "2035-03-01 08:15", 0.35);
            His(8338, "2035-03-01 08:15", 7.6);
            // Each query returns only this station's single reading.
            JObject pressure = (JObject)Get("GetHistoryYaLiMonitor?stationID=8337&from=2035-03-01&to=2035-03-10");
            Assert.That(pressure["itemList"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 0.35 }));
            JObject contrast = (JObject)Get("GetHistoryContrastYaLiMonitor?stationID=8337&timePoint=8&from=2035-03-01&to=2035-03-10");
            Assert.That(contrast["itemList"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 0.35 }));
            JObject quality = (JObject)Get("GetHistoryShuiZhiMonitor?stationID=8337&zhibiao=pH&from=" + Q("2035-03-01 00:00") + "&to=" + Q("2035-03-01 23:00"));
            Assert.That(quality["itemList"].Select(i => (double)i["value"]), Is.EqualTo(new[] { 7.6 }));
        }
    }
}
